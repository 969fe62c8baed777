/*
 * Looks up brokers in the produtores table of a SQL Server database, and links them to insurers
 * through produtores_seguradoras. Each query method opens its own connection from ConnectionString
 * and runs a parameterized command. When a row is found, it copies that row's columns into this
 * instance's fields and returns true. When none is found, it returns false and leaves the fields
 * as they were. Callers must therefore run a lookup first and then read the result through the
 * properties. Because a later lookup overwrites only the columns it selects, values from an
 * earlier call can survive.
 */
using System;
using System.Data.SqlClient;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

namespace Meldarel.Lib
{
    public class CProdutor
    {
        /// <summary>
        /// Every query method reads this connection string. Only the string constructor sets it, so
        /// instances made with the (int, string) constructor have it null.
        /// </summary>
        private string ConnectionString;
        private int _codigo_interno;
        private string _codigo;
        private string _fantasia;
        private string _nome;
        private string _codigoDoProdutorTipoCorretorNaSeguradoraImportada;
        /// <summary>
        /// Filled only by consultaProdutorResponsavelPeloCodigoInternoDoProdutorTipoCorretor. It
        /// carries just the internal id and the code of the parent broker.
        /// </summary>
        private CProdutor _produtorResponsavel;

        /// <summary>
        /// Builds a plain value holder that has no connection string. The parent-broker lookup
        /// creates its result this way.
        /// </summary>
        public CProdutor(int produtor, string prod_codigo)
        {
            _codigo_interno = produtor;
            _codigo = prod_codigo;
        }

        public CProdutor(String ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        public bool verificaSeExisteProdutor(string codigo_produtor)
        {
            SqlConnection oClientConnection = new SqlConnection(this.ConnectionString);
            try
            {
                oClientConnection.Open();
                // With no ORDER BY in the query, the row read is whichever one the server returns
                // first if several match.
                string sqlQuery = @"select produtor, prod_codigo, prod_fantasia from produtores where prod_codigo = @codigo";
                using (SqlCommand cmd = new SqlCommand(sqlQuery, oClientConnection))
                {
                    cmd.Parameters.AddWithValue("@codigo", codigo_produtor);
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        dr.Read();
                        // The value goes through ToString before conversion. A NULL column
                        // therefore becomes an empty string, and Convert.ToInt32 then throws a
                        // FormatException, which the catch below wraps.
                        _codigo_interno = Convert.ToInt32(dr["produtor"].ToString());
                        _codigo = dr["prod_codigo"].ToString();
                        _fantasia = dr["prod_fantasia"].ToString();
                        // Returning from inside try still runs the finally block, so the
                        // connection is closed before the caller sees true.
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                // The rethrown exception keeps only the message text. The original exception type,
                // such as SqlException, and its stack trace are not passed on.
                throw new Exception(e.Message);
            }
            finally
            {
                oClientConnection.Close();
                oClientConnection.Dispose();
            }
        }

        /// <summary>
        /// Matches on the broker's code at one insurer, where the insurer is chosen by seg_codigo.
        /// A second OR branch also matches rows of the insurer whose seg_codigo equals
        /// CWB.imp_SEG_COD_SUSEP_ALVAVIK, comparing only the last five characters of the stored
        /// code. That branch applies whatever codigoSusepDaSeguradora is passed.
        /// </summary>
        public bool consultaProdutorPeloCodigoDoProdutorTipoCorretorNaSeguradora(string codigoDoProdutorNaSeguradora, string codigoSusepDaSeguradora)
        {
            SqlConnection oClientConnection = new SqlConnection(this.ConnectionString);
            try
            {
                oClientConnection.Open();
                // The constant is spliced in as a quoted literal through cTelveTro.QuotedStr,
                // while the caller's values stay parameters. Example: a stored code of
                // "0001234567" gives RIGHT(...,5) = "34567", so the argument "34567" matches it.
                string sqlQuery = @"select p.produtor, p.prod_codigo, p.prod_nome, p.prod_fantasia, ps.prodseg_cod_produtor from produtores_seguradoras ps inner join produtores p on (ps.produtor = p.produtor) inner join seguradoras s on (ps.seguradora = s.seguradora) where (s.seg_codigo = @codigoSusepDaSeguradora and ps.prodseg_cod_produtor = @codigoDoProdutorNaSeguradora) or (s.seg_codigo = " + cTelveTro.QuotedStr(CWB.imp_SEG_COD_SUSEP_ALVAVIK) + " and RIGHT(ps.prodseg_cod_produtor,5) = @codigoDoProdutorNaSeguradora) ";
                using (SqlCommand cmd = new SqlCommand(sqlQuery, oClientConnection))
                {
                    cmd.Parameters.AddWithValue("@codigoDoProdutorNaSeguradora", codigoDoProdutorNaSeguradora);
                    cmd.Parameters.AddWithValue("@codigoSusepDaSeguradora", codigoSusepDaSeguradora);
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        dr.Read();
                        _codigo_interno = Convert.ToInt32(dr["produtor"].ToString());
                        _codigo = dr["prod_codigo"].ToString();
                        _nome = dr["prod_nome"].ToString();
                        _fantasia = dr["prod_fantasia"].ToString();
                        // The insurer-side code is stored exactly as found in the row. For a match
                        // through the five-character branch, this is the full stored code, not the
                        // shorter argument.
                        _codigoDoProdutorTipoCorretorNaSeguradoraImportada = dr["prodseg_cod_produtor"].ToString();
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                oClientConnection.Close();
                oClientConnection.Dispose();
            }
        }

        /// <summary>
        /// Matches the name exactly against either prod_nome or prod_fantasia, limited to brokers
        /// linked to the insurer given by seg_codigo.
        /// </summary>
        public bool consultaProdutorPeloNomeDoProdutorTipoCorretorNaSeguradora(string nomeDoProdutorNaSeguradora, string codigoSusepDaSeguradora)
        {
            SqlConnection oClientConnection = new SqlConnection(this.ConnectionString);
            try
            {
                oClientConnection.Open();
                string sqlQuery = @"select p.produtor, p.prod_codigo, p.prod_nome, p.prod_fantasia, ps.prodseg_cod_produtor from produtores_seguradoras ps inner join produtores p on (ps.produtor = p.produtor) inner join seguradoras s on (ps.seguradora = s.seguradora) where (s.seg_codigo = @codigoSusepDaSeguradora and (p.prod_nome = @nomeDoProdutorNaSeguradora or p.prod_fantasia = @nomeDoProdutorNaSeguradora)) ";
                using (SqlCommand cmd = new SqlCommand(sqlQuery, oClientConnection))
                {
                    cmd.Parameters.AddWithValue("@nomeDoProdutorNaSeguradora", nomeDoProdutorNaSeguradora);
                    cmd.Parameters.AddWithValue("@codigoSusepDaSeguradora", codigoSusepDaSeguradora);
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        dr.Read();
                        _codigo_interno = Convert.ToInt32(dr["produtor"].ToString());
                        _codigo = dr["prod_codigo"].ToString();
                        _nome = dr["prod_nome"].ToString();
                        _fantasia = dr["prod_fantasia"].ToString();
                        _codigoDoProdutorTipoCorretorNaSeguradoraImportada = dr["prodseg_cod_produtor"].ToString();
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                oClientConnection.Close();
                oClientConnection.Dispose();
            }
        }

        /// <summary>
        /// Searches all brokers with no insurer filter. It does not set _nome or the insurer-side
        /// code, so those keep whatever an earlier lookup stored.
        /// </summary>
        public bool consultaProdutorPeloNomeNaSeguradora(string nomeDoProdutorNaSeguradora)
        {
            SqlConnection oClientConnection = new SqlConnection(this.ConnectionString);
            try
            {
                oClientConnection.Open();
                string sqlQuery = @"select p.produtor, p.prod_codigo, p.prod_fantasia from produtores p where p.prod_nome = @nomeDoProdutorNaSeguradora or prod_fantasia = @nomeDoProdutorNaSeguradora ";
                using (SqlCommand cmd = new SqlCommand(sqlQuery, oClientConnection))
                {
                    cmd.Parameters.AddWithValue("@nomeDoProdutorNaSeguradora", nomeDoProdutorNaSeguradora);
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        dr.Read();
                        _codigo_interno = Convert.ToInt32(dr["produtor"].ToString());
                        _codigo = dr["prod_codigo"].ToString();
                        _fantasia = dr["prod_fantasia"].ToString();
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                oClientConnection.Close();
                oClientConnection.Dispose();
            }
        }

        /// <summary>
        /// Links a broker to an insurer by their internal ids and marks the link active with 'S'.
        /// </summary>
        public bool inserirCodigoDoProdutorNaSeguradora(string codigoDoProdutorTipoCorretorNaSeguradora, int codigoInternoDaSeguradoraNoWinBonus, int codigoInternoDoProdutorTipocorretorNoWinBonus)
        {
            SqlConnection oClientConnection = new SqlConnection(this.ConnectionString);
            try
            {
                oClientConnection.Open();
                string sqlQuery = @"insert into produtores_seguradoras (seguradora,produtor,prodseg_cod_produtor,prodseg_ativo) values ( @codigoInternoDaSeguradoraNoWinBonus, @codigoInternoDoProdutoTipoCorretorNoWinBonus, @codigoDoProdutorTipoCorretorNaSeguradora, 'S') ";
                using (SqlCommand cmd = new SqlCommand(sqlQuery, oClientConnection))
                {
                    // The parameters bind by name, so adding them in a different order from the
                    // placeholders does not matter.
                    cmd.Parameters.AddWithValue("@codigoInternoDoProdutoTipoCorretorNoWinBonus", codigoInternoDoProdutorTipocorretorNoWinBonus);
                    cmd.Parameters.AddWithValue("@codigoInternoDaSeguradoraNoWinBonus", codigoInternoDaSeguradoraNoWinBonus);
                    cmd.Parameters.AddWithValue("@codigoDoProdutorTipoCorretorNaSeguradora", codigoDoProdutorTipoCorretorNaSeguradora);
                    cmd.ExecuteNonQuery();
                    // True is the only value returned. Any failure, including a constraint
                    // rejected by the database, reaches the caller as the wrapped Exception
                    // instead.
                    return true;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                oClientConnection.Close();
                oClientConnection.Dispose();
            }
        }

        /// <summary>
        /// Returns 0 when no broker has this code. Any failure reaches the caller as a plain
        /// Exception carrying only the original message.
        /// </summary>
        public int getCodigoInterno(string prod_codigo)
        {
            int retorno = 0;
            SqlConnection oClientConnection = new SqlConnection(this.ConnectionString);
            SqlCommand ocmd = null;
            try
            {
                oClientConnection.Open();
                ocmd = new SqlCommand("select produtor from produtores where prod_codigo = @prod_codigo", oClientConnection);
                ocmd.Parameters.AddWithValue("@prod_codigo", prod_codigo);
                SqlDataReader oDataReader = ocmd.ExecuteReader();
                if (oDataReader.HasRows)
                {
                    oDataReader.Read();
                    // The column value is converted, so any numeric type is accepted.
                    retorno = Convert.ToInt32(oDataReader["produtor"]);
                }
                // The reader is closed here only on success. On failure, closing the connection in
                // finally releases it.
                oDataReader.Close();
                oDataReader.Dispose();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                if (ocmd != null)
                {
                    ocmd.Dispose();
                }
                // The connection is closed only if Open succeeded. It is not disposed in this
                // method.
                if (oClientConnection.State == System.Data.ConnectionState.Open)
                {
                    oClientConnection.Close();
                }
            }
            return retorno;
        }

        /// <summary>
        /// The subquery takes produtor_pai of the given broker, and the outer query loads that
        /// parent row. If the broker has no parent or does not exist, the subquery yields NULL and
        /// no row matches. The method then returns false and leaves ProdutorResponsavel unchanged.
        /// </summary>
        public bool consultaProdutorResponsavelPeloCodigoInternoDoProdutorTipoCorretor(int codigoInternoDoProdutorTipoCorretorNoWinBonus)
        {
            SqlConnection oClientConnection = new SqlConnection(this.ConnectionString);
            try
            {
                oClientConnection.Open();
                string sqlQuery = @"select p.produtor, p.prod_codigo from produtores p where produtor = (select produtor_pai from produtores where produtor_pai is not null and produtor = @codigoInternoDoProdutorTipoCorretorNoWinBonus)";
                using (SqlCommand cmd = new SqlCommand(sqlQuery, oClientConnection))
                {
                    cmd.Parameters.AddWithValue("@codigoInternoDoProdutorTipoCorretorNoWinBonus", codigoInternoDoProdutorTipoCorretorNoWinBonus);
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        dr.Read();
                        // The parent comes from the (int, string) constructor, so it holds only
                        // its id and code and has no connection string for further lookups.
                        this._produtorResponsavel = new CProdutor(Convert.ToInt32(dr["produtor"].ToString()), dr["prod_codigo"].ToString());
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
            finally
            {
                oClientConnection.Close();
                oClientConnection.Dispose();
            }
        }

        public String Nome
        {
            get { return this._nome; }
            set { _nome = value; }
        }

        public String Fantasia
        {
            get { return this._fantasia; }
            set { _fantasia = value; }
        }

        public String Codigo
        {
            get { return this._codigo; }
            set { _codigo = value; }
        }

        /// <summary>
        /// Stays 0 until a lookup succeeds or a value is assigned.
        /// </summary>
        public int CodigoInterno
        {
            get { return this._codigo_interno; }
            set { this._codigo_interno = value; }
        }

        /// <summary>
        /// Filled only by the two lookups that join produtores_seguradoras.
        /// </summary>
        public String CodigoDoProdutorTipoCorretorNaSeguradoraImportada
        {
            get { return this._codigoDoProdutorTipoCorretorNaSeguradoraImportada; }
            set { this._codigoDoProdutorTipoCorretorNaSeguradoraImportada = value; }
        }

        /// <summary>
        /// Null until the parent-broker lookup succeeds or a value is assigned here.
        /// </summary>
        public CProdutor ProdutorResponsavel
        {
            get { return this._produtorResponsavel; }
            set { this._produtorResponsavel = value; }
        }
    }
}
