/*
 * Reads and writes broker rows in the corretores table, together with their links to insurers
 * (corretores_seguradoras) and to branches (corretores_filiais), through SQL Server. Each database
 * method opens its own connection from ConnectionString, runs its statements and closes the
 * connection before returning. The lookup methods copy the first matching row into the instance
 * fields. The branch checks then filter by _codigo_interno, so a lookup, or an assignment to
 * CodigoInterno, has to happen before them. Most methods catch any failure and throw a plain
 * Exception carrying only the original message. getCodigoInterno and buscaCodigoEfantasia instead
 * swallow errors silently.
 */
using System;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;

namespace Meldarel.Lib
{
    public class CCorretor
    {
        private string _susep;
        private string _nome;
        /// <summary>
        /// Every query method builds its connection from this public field. An instance created
        /// with the (int, string) constructor has it null until it is assigned.
        /// </summary>
        public string ConnectionString;
        private int _codigo_interno;
        private string _codigo;
        private string _fantasia;
        /// <summary>
        /// Filled by consultaCodigoDoCorretorNaSeguradora and by
        /// consultaCorretorPeloCodigoDoCorretorNaSeguradora; no other method writes it.
        /// </summary>
        private string _codigoDoCorretorNaSeguradoraImportada;
       
        /// <summary>
        /// Builds an in-memory broker from its internal id and code only. ConnectionString stays
        /// null here.
        /// </summary>
        public CCorretor(int corretor,string cor_codigo)
        {
            _codigo_interno = corretor;
            _codigo = cor_codigo;
        }

        public CCorretor(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }


        /// <summary>
        /// Looks the broker up by cor_codigo. On a match it loads corretor, cor_codigo and
        /// cor_fantasia from the first row into this instance and returns true. With no match the
        /// fields keep their previous values and the result is false.
        /// </summary>
        public bool verificaSeExisteCorretor(string codigo_corretor)
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand("select corretor, cor_codigo, cor_fantasia from corretores where cor_codigo = @codigo", conn))
                {
                    cmd.Parameters.AddWithValue("@codigo", codigo_corretor);
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        dr.Read();
                        // The id is parsed from its text form. A null corretor column gives an
                        // empty string, which Convert.ToInt32 rejects with a FormatException.
                        this._codigo_interno = Convert.ToInt32(dr["corretor"].ToString());
                        this._codigo = dr["cor_codigo"].ToString();
                        this._fantasia = dr["cor_fantasia"].ToString();
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            catch (Exception ex)
            {
                // Callers receive a new plain Exception with the same message, so the original
                // exception type (for example SqlException) and its inner details are not passed
                // on.
                throw new Exception(ex.Message);
            }
            finally
            {
                // Runs on both the return paths and the exception path, so the connection is
                // released in every case.
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Returns the code stored for the pair (seguradora, corretor) and caches it in
        /// _codigoDoCorretorNaSeguradoraImportada. A missing pair is an error here, not an empty
        /// result. For example, seguradora 3 with corretor 12 and no row throws "Corretora não
        /// possui código na seguradora".
        /// </summary>
        public string consultaCodigoDoCorretorNaSeguradora(int codigoSeguradora,int codigoCorretor)
        {
            //** consulta o codigo do corretor na seguradora a partir do código da autoridade do corretor e da seguradora
            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
              conn.Open();
                using (SqlCommand cmd = new SqlCommand("SELECT corseg_cod_corretor FROM corretores_seguradoras WHERE seguradora = @codigoSeguradora AND corretor = @codigoCorretor", conn))
                {
                    cmd.Parameters.AddWithValue("@codigoSeguradora", codigoSeguradora);
                    cmd.Parameters.AddWithValue("@codigoCorretor",codigoCorretor);
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (!dr.HasRows)
                    {
                        // This exception is caught by the method's own catch and rethrown with the
                        // identical message.
                        throw new Exception("Corretora não possui código na seguradora");
                    }
                    else
                    {
                        dr.Read();
                        //** guarda o codigo de autoridade do corretor na seguradora para ser usado no codigo_autoridade da proposta 
                        _codigoDoCorretorNaSeguradoraImportada = dr["corseg_cod_corretor"].ToString();
                        return _codigoDoCorretorNaSeguradoraImportada;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Reverse lookup. The query finds the insurer by its seg_codigo, follows
        /// corretores_seguradoras by the broker's code at that insurer, and reaches the broker in
        /// corretores. On a match it loads four fields, including the insurer-side code, and
        /// returns true.
        /// </summary>
        public bool consultaCorretorPeloCodigoDoCorretorNaSeguradora(string codigoDoCorretorNaSeguradora, string codigoSusepDaSeguradora)
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand("select c.corretor, c.cor_codigo, c.cor_fantasia, cs.corseg_cod_corretor from corretores_seguradoras cs inner join corretores c on (cs.corretor = c.corretor) inner join seguradoras s on (cs.seguradora = s.seguradora) where s.seg_codigo = @codigoSusepDaSeguradora and cs.corseg_cod_corretor = @codigoDoCorretorNaSeguradora", conn))
                {
                    cmd.Parameters.AddWithValue("@codigoDoCorretorNaSeguradora", codigoDoCorretorNaSeguradora);
                    cmd.Parameters.AddWithValue("@codigoSusepDaSeguradora", codigoSusepDaSeguradora);
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        dr.Read();
                        this._codigo_interno = Convert.ToInt32(dr["corretor"].ToString());
                        this._codigo = dr["cor_codigo"].ToString();
                        this._fantasia = dr["cor_fantasia"].ToString();
                        this._codigoDoCorretorNaSeguradoraImportada = dr["corseg_cod_corretor"].ToString();
                        return true;
                    }
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Matches the given text exactly against either cor_nome or cor_fantasia. When several
        /// brokers match, only the first row returned is loaded. No match returns false and leaves
        /// the fields unchanged.
        /// </summary>
        public bool consultaCorretorPeloNomeNaSeguradora(string nomeDoCorretorNaSeguradora)
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand("select c.corretor, c.cor_codigo, c.cor_fantasia from corretores c where c.cor_nome = @nomeDoCorretorNaSeguradora or cor_fantasia = @nomeDoCorretorNaSeguradora ", conn))
                {
                    cmd.Parameters.AddWithValue("@nomeDoCorretorNaSeguradora", nomeDoCorretorNaSeguradora);
                    SqlDataReader dr = cmd.ExecuteReader();
                    if (dr.HasRows)
                    {
                        dr.Read();
                        this._codigo_interno = Convert.ToInt32(dr["corretor"].ToString());
                        this._codigo = dr["cor_codigo"].ToString();
                        this._fantasia = dr["cor_fantasia"].ToString();
                        return true;
                    }
                    else return false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Runs two inserts inside one ReadCommitted transaction. The first copies the produtores
        /// row into corretores with corretor = produtor + 1000; for example, produtor 25 becomes
        /// corretor 1025. It also sets cor_fantasia to the first 20 characters of prod_nome, the
        /// produtor column to produtor_pai, zeros for cor_susep and both percentages, null contact
        /// fields and cor_dashboard 'N'. The second insert links codigoInternoDoCorretorImportado,
        /// used exactly as passed, to the branch.
        /// </summary>
        public bool inserirCorretorApartirDoProdutor(int codigoInternoDoProdutorNoWinBonus, int codigoInternoDoCorretorImportado, int codigoInternoDaFilialImportada)
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            // Opening happens before the try, so a connection failure reaches the caller as the
            // original exception, without the rewrap or the rollback.
            conn.Open();
            SqlTransaction transaction = conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
            try
            {
                using (SqlCommand cmd = new SqlCommand("insert into corretores (corretor, cor_nome, cor_codigo, cor_fantasia, cor_susep, iss_perc, ir_perc,produtor, cor_endereco, cor_bairro, cor_cidade, cor_cep, uf,cor_telefone, cor_fax, cor_email, cor_celular,cor_dashboard) select produtor+1000, prod_nome, prod_codigo, substring(prod_nome,1,20), 0, 0, 0,produtor_pai, prod_endereco, prod_bairro, prod_cidade, prod_cep, uf,null, null, null, null, 'N' from produtores where produtor = @codigoInternoDoProdutorNoWinBonus", conn, transaction))
                {
                    cmd.Parameters.AddWithValue("@codigoInternoDoProdutorNoWinBonus", codigoInternoDoProdutorNoWinBonus);
                    // If no produtores row matches, this inserts zero rows and the method still
                    // goes on to the branch link.
                    cmd.ExecuteNonQuery();
                }
                using (SqlCommand cmd = new SqlCommand("insert into corretores_filiais (corretor, filial, corfil_codigo_ediweb) VALUES (@codigoInternoDoCorretor, @codigoInternoDaFilial, NULL) ", conn, transaction))
                { 
                    cmd.Parameters.AddWithValue("@codigoInternoDoCorretor", codigoInternoDoCorretorImportado );
                    cmd.Parameters.AddWithValue("@codigoInternoDaFilial", codigoInternoDaFilialImportada);
                    cmd.ExecuteNonQuery();
                }
                transaction.Commit();
                return true;
            }
            catch (Exception ex)
            {
                // Undoes the first insert when the second one fails, so the two rows are committed
                // together or not at all.
                transaction.Rollback();
                throw new Exception(ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Inserts one broker/branch link with a null ediweb code and no transaction. The method
        /// returns true whenever the insert does not throw.
        /// </summary>
        public bool associarCorretorAFilialImportada(int codigoInternoDoCorretorImportado, int codigoInternoDaFilialImportada)
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand("insert into corretores_filiais (corretor, filial, corfil_codigo_ediweb) VALUES (@codigoInternoDoCorretor, @codigoInternoDaFilial, NULL) ", conn))
                {
                    cmd.Parameters.AddWithValue("@codigoInternoDoCorretor", codigoInternoDoCorretorImportado);
                    cmd.Parameters.AddWithValue("@codigoInternoDaFilial", codigoInternoDaFilialImportada);
                    cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch(Exception ex)
            {
                throw new Exception (ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// The parameters arrive in the order (code, insurer, broker), but they are written to the
        /// columns in the order corretor, seguradora, corseg_cod_corretor.
        /// </summary>
        public bool inserirCodigoDoCorretorNaSeguradora(string codigoDoCorretorNaSeguradora, int codigoInternoDaSeguradoraNoWinBonus, int codigoInternoDoCorretorNoWinBonus)
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand("insert into corretores_seguradoras (corretor, seguradora, corseg_cod_corretor) values ( @codigoInternoDoCorretorNoWinBonus, @codigoInternoDaSeguradoraNoWinBonus, @codigoDoCorretorNaSeguradora) ", conn))
                {
                    cmd.Parameters.AddWithValue("@codigoInternoDoCorretorNoWinBonus", codigoInternoDoCorretorNoWinBonus);
                    cmd.Parameters.AddWithValue("@codigoInternoDaSeguradoraNoWinBonus", codigoInternoDaSeguradoraNoWinBonus );
                    cmd.Parameters.AddWithValue("@codigoDoCorretorNaSeguradora", codigoDoCorretorNaSeguradora);
                    cmd.ExecuteNonQuery();
                    return true;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Reads every branch linked to _codigo_interno and counts them. filial keeps the last id
        /// read. The result is true only when exactly one row exists. For example, rows 4 and 7
        /// give a count of 2, filial 7 and false. No rows give filial 0 and false.
        /// </summary>
        public bool verificaExisteUnicaFilialAssociada(out int filial)
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            filial = 0; //** O método deve inicialmente igualar a 0, de modo a evitar variáveis não atribuídas em caso de retornos false
            int ct = 0;
            try
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand("select filial from corretores_filiais where corretor = " + _codigo_interno, conn))
                {
                    SqlDataReader dr = cmd.ExecuteReader();
                    while (dr.Read())
                    {
                         ct ++;
                         filial = Convert.ToInt32( dr["filial"].ToString());
                    }
                    dr.Close();
                    dr.Dispose();
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }

            return ct == 1;
        }

        /// <summary>
        /// Returns true when the current broker (_codigo_interno) is linked to a branch whose
        /// fil_codigo equals the argument.
        /// </summary>
        public bool consultarFilialAssociada(string fil_codigo)
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            try
            {
                conn.Open();
                using (SqlCommand cmd = new SqlCommand("select cf.filial from corretores_filiais cf, filiais f where (cf.filial = f.filial)  and cf.corretor = " + _codigo_interno.ToString() + " and f.fil_codigo = @fil_codigo ", conn))
                {
                    // A null value would leave the parameter unsent and make the query fail, so
                    // null is sent as an empty string instead.
                    cmd.Parameters.AddWithValue("@fil_codigo", fil_codigo ?? "");
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        return dr.HasRows;
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }        

        /// <summary>
        /// Loads cor_codigo and cor_fantasia for the given internal id. The id is stored only when
        /// a row is found. The SQL text takes its parameter name from
        /// strPARAM_WB_CORRETORES_CORRETOR and the parameter object from
        /// paramWB_CORRETORES_CORRETOR, so the two must name the same parameter. Any error is
        /// swallowed and the fields keep their previous values.
        /// </summary>
        public void buscaCodigoEfantasia(int codigo_interno)
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            SqlCommand cmd = null;
            try
            {
                conn.Open();
                cmd = new SqlCommand("select cor_codigo, cor_fantasia from corretores where corretor = "+Constantes.CWB.strPARAM_WB_CORRETORES_CORRETOR, conn);
                // An SqlParameter can belong to only one command's collection at a time. Clearing
                // before Add here, and again in the finally block, detaches the object taken from
                // Constantes.CWB so that a later command can add it again.
                cmd.Parameters.Clear();
                cmd.Parameters.Add(Constantes.CWB.paramWB_CORRETORES_CORRETOR).Value = codigo_interno;
                SqlDataReader dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    this._codigo = dr["cor_codigo"].ToString();
                    this._fantasia = dr["cor_fantasia"].ToString();
                    this._codigo_interno = codigo_interno;
                }
                dr.Close();
                dr.Dispose();
            }
            catch { }
            finally
            {
                if (cmd != null)
                {
                    cmd.Parameters.Clear();
                    cmd.Dispose();
                }
                if (conn.State == System.Data.ConnectionState.Open) conn.Close();
            }
        }

        /// <summary>
        /// Returns the internal id for a cor_codigo without changing this instance. It returns 0
        /// both when nothing matches and when any error occurs.
        /// </summary>
        public int getCodigoInterno(string cor_codigo)
        {
            int i = 0;
            SqlConnection conn = new SqlConnection(ConnectionString);
            SqlCommand cmd = null;
            try
            {
                conn.Open();
                cmd = new SqlCommand("select corretor from corretores where cor_codigo = @corretor",conn);
                cmd.Parameters.AddWithValue("@corretor", cor_codigo);
                SqlDataReader dr = cmd.ExecuteReader();
                if (dr.HasRows)
                {
                    dr.Read();
                    // The direct (int) cast requires the column to come back as an int.
                    i = (int)dr["corretor"];
                }
                dr.Close();
                dr.Dispose();
            }
            catch { }
            finally
            {
                if (cmd != null) cmd.Dispose();
                if (conn.State == System.Data.ConnectionState.Open) conn.Close();
            }

            return i;
        }


        public string Susep
        {
            get { return _susep; }
            set { this._susep = value; }
        }

        public string Nome
        {
            get { return _nome; }
            set { this._nome = value; }
        }

        public string Fantasia
        {
            get { return this._fantasia; }
            set { this._fantasia = value; }
        }

        public string Codigo
        {
            get { return this._codigo; }
            set { this._codigo = value; }
        }

        /// <summary>
        /// Setting this lets verificaExisteUnicaFilialAssociada and consultarFilialAssociada filter
        /// by a known id without running a lookup first.
        /// </summary>
        public int CodigoInterno
        {
            get { return this._codigo_interno; }
            set { this._codigo_interno = value; }
        }


        public string CodigoDoCorretorNaSeguradoraImportada
        {
            get { return _codigoDoCorretorNaSeguradoraImportada; }
            set { this._codigoDoCorretorNaSeguradoraImportada = value; }
        }

    }
}
