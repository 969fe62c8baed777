/*
 * Reloads the vehicle make and model lookup tables in SQL Server from one Excel worksheet. The
 * public entry point opens the sheet through the ACE OLE DB provider and empties both tables. It
 * then reads the sheet twice: the first pass collects distinct makes in memory and inserts them,
 * and the second inserts each model whose make now exists in the database. Each database step
 * opens its own connection and serializable transaction, kept in a shared field that is reset to
 * null when the step ends. Errors are rethrown, and the entry point stores a message in
 * MensagemErro before rethrowing.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace RaltaTec
{    
    public class TabelasDeApoioAllianzSeguro
    {
        /// <summary>
        /// Shared by the three database methods. Each one sets it when it begins and sets it back
        /// to null in its finally, so the catch blocks can tell whether a transaction was started.
        /// </summary>
        SqlTransaction transacao;
        /// <summary>
        /// Rebuilt by InsereMarcas with a single Descricao column holding one row per distinct
        /// make, and exposed through Marcas.
        /// </summary>
        private DataTable _Marcas = null;
        private string ConnectionString;
        private string mensagemErro;
        /// <summary>
        /// Result of the latest duplicate lookup in InsereMarcas. It is reset to null before each
        /// pass so the first row is always added.
        /// </summary>
        private DataRow[] marca_ja_existe;

        public TabelasDeApoioAllianzSeguro(string ConnectionString)
        {
            this.ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Models are deleted before makes, since each model row stores its make's description.
        /// Both deletes commit or roll back together. The method only ever returns true, so failure
        /// is reported by the rethrown exception, which carries only the original message.
        /// </summary>
        private bool deletaInformacoesAnteriores()
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("", conn);
            try
            {
                conn.Open();
                transacao = conn.BeginTransaction(IsolationLevel.Serializable);
                sqlCmd.Transaction = transacao;
                sqlCmd.CommandText = "delete from allianz_veiculo_modelo";
                sqlCmd.ExecuteNonQuery();

                sqlCmd.CommandText = "delete from allianz_veiculo_marca";
                sqlCmd.ExecuteNonQuery();

                transacao.Commit();

            }
            catch (Exception e)
            {
                // The field is still null here when Open or BeginTransaction failed, so there is
                // nothing to roll back.
                if (transacao != null)
                {
                    transacao.Rollback();
                }
                throw new Exception(e.Message + "\n");
            }
            finally
            {
                conn.Close();
                conn.Dispose();
                sqlCmd.Dispose();
                this.transacao = null;
            }
            return true;
        }

        public bool alimenarTabelasAllianz(string path_planilha_excel)
        {
            OleDbDataReader oleDreader;
            // HDR=YES takes column names such as MARCA, MODELO, VERSÃO and CÓDIGO from the first
            // row. IMEX=1 reads mixed-type columns as text.
            OleDbConnection oledbConn = new OleDbConnection("Provider=Microsoft.ACE.OLEDB.12.0;Data Source='" + path_planilha_excel + "';Extended Properties='Excel 12.0 Xml;IMEX= 1;HDR=YES';");
            // The trailing $ in the bracketed name addresses the whole worksheet.
            OleDbCommand oledbcmd = new OleDbCommand("select * from [DOMÍNIOS - MARCA_MODELO$]", oledbConn);

            try
            {
                oledbConn.Open();
                //Inserindo marcas, primeira passada
                oleDreader = oledbcmd.ExecuteReader();
                // The delete commits in its own transaction once the spreadsheet's sheet is open,
                // so a later failure (a missing column, an insert) still leaves the tables emptied.
                this.deletaInformacoesAnteriores();
                // InsereMarcas throws on failure, like InsereModelos, so the catch below sets MensagemErro.
                if (!this.InsereMarcas(path_planilha_excel, oleDreader))
                {
                    return false;
                }
                
                // The reader is closed before the same command runs again for the second pass over
                // the sheet.
                oleDreader.Close();


                //segunda passada, insere modelos na tabela
                oleDreader = oledbcmd.ExecuteReader();
                if (!this.InsereModelos(path_planilha_excel, oleDreader))
                {
                    return false;
                }

                oleDreader.Close();

            }
            catch(Exception e)
            {
                // The message is stored before rethrowing, so a caller that catches the exception
                // can still read MensagemErro.
                this.MensagemErro = "Não foi possível concluir a atualização das tabelas. Entre em contato com a Contoso Sistemas.\n Erro -> " + e.Message;
                throw e;
            }
            finally
            {
                oledbConn.Close();
                oledbConn.Dispose();
                oledbcmd.Dispose();
            }

            return true;
        }

        private bool InsereModelos(string path_planilha_excel, OleDbDataReader oleDreader)
        {
            SqlConnection conn = new SqlConnection(ConnectionString);
            SqlCommand sqlCmd = new SqlCommand("", conn);
            SqlDataReader sqlDataReader;
            string codigoM, descricaoM, mensagemErro;
            try
            {
                
                conn.Open();
                transacao = conn.BeginTransaction(IsolationLevel.Serializable);
                sqlCmd.Transaction = transacao;
                if (oleDreader.HasRows)
                {


                    while (oleDreader.Read())
                    {
                        // CÓDIGO is the model key. A code that repeats in the sheet is inserted
                        // only once, because of the existence check below.
                        codigoM = oleDreader["CÓDIGO"].ToString();
                        // For example, MODELO "Gol" and VERSÃO "1.0 City" give "Gol 1.0 City".
                        // Longer text is cut to its first 50 characters.
                        descricaoM = oleDreader["MODELO"] + " " + oleDreader["VERSÃO"];
                        if (descricaoM.Length > 50)
                        {
                            descricaoM = descricaoM.Substring(0, 50);
                        }
                        sqlCmd.Parameters.Clear();
                        // The lookup runs inside this pass's transaction. A row whose MARCA has no
                        // match in the makes table is skipped without error.
                        sqlCmd.CommandText = "select avm_descricao from allianz_veiculo_marca where avm_descricao = @marca";
                        sqlCmd.Parameters.AddWithValue("@marca", oleDreader["MARCA"].ToString());
                        sqlDataReader = sqlCmd.ExecuteReader();
                        if (sqlDataReader.HasRows)
                        {
                            // Each reader must be closed before the command runs another query on
                            // the same connection.
                            sqlDataReader.Read();
                            mensagemErro = sqlDataReader["avm_descricao"].ToString();                            
                            sqlDataReader.Close();
                            sqlCmd.Parameters.Clear();
                            // Because this check runs in the same transaction, it also sees models
                            // inserted earlier in this pass.
                            sqlCmd.CommandText = "select 1 from allianz_veiculo_modelo where avmod_codigo_allianz = @codigo";
                            sqlCmd.Parameters.AddWithValue("@codigo", codigoM);
                            sqlDataReader = sqlCmd.ExecuteReader();
                            if (!sqlDataReader.HasRows)
                            {
                                sqlDataReader.Close();
                                //insere novo modelo aqui
                                sqlCmd.Parameters.Clear();
                                sqlCmd.CommandText = "insert into allianz_veiculo_modelo(avmod_codigo_allianz, avmod_descricao, avm_descricao) values(@codigo, @descricao, @marca)";
                                sqlCmd.Parameters.AddWithValue("@codigo", codigoM);
                                sqlCmd.Parameters.AddWithValue("@descricao", descricaoM);
                                // mensagemErro holds the make description just read back from
                                // allianz_veiculo_marca, and it is stored as the model's make.
                                sqlCmd.Parameters.AddWithValue("@marca", mensagemErro);
                                sqlCmd.ExecuteNonQuery();
                            }
                            else
                            {
                                sqlDataReader.Close();
                            }
                        }
                        else
                        {
                            sqlDataReader.Close();
                        }                     
                    }
                }

                // All model inserts commit as one unit. Any failure rolls back the whole pass,
                // while the makes from the first pass stay committed.
                transacao.Commit();

            }
            catch (Exception e)
            {
                if(transacao != null) {
                    transacao.Rollback();
                }
                throw e;
            }
            finally
            {
                conn.Close();
                conn.Dispose();
                sqlCmd.Dispose();
                transacao = null;
            }
            return true;

        }

        private bool InsereMarcas(string path_planilha_excel, OleDbDataReader oleDreader)
        {
            SqlConnection conn = new SqlConnection(this.ConnectionString);            
            SqlCommand sqlCmd = new SqlCommand("", conn);
            string descricaoM = "";
             try
            {
                // The in-memory make list is rebuilt only when the sheet has data rows.
                if (oleDreader.HasRows)
                {
                    int i = 0;
                    _Marcas = new DataTable();
                    _Marcas.Columns.Add("Descricao");
                    marca_ja_existe = null;
                    while (oleDreader.Read())
                    {
                        if (_Marcas.Rows.Count > 0)
                            marca_ja_existe = _Marcas.Select("Descricao = '" + oleDreader["MARCA"].ToString().Replace("'", "''") + "'");
                        if (marca_ja_existe == null || marca_ja_existe.Length == 0)
                        {
                            i++;
                            _Marcas.Rows.Add(oleDreader["MARCA"].ToString());
                        }
                    }

                }

                conn.Open();
                transacao = conn.BeginTransaction(IsolationLevel.Serializable);
                sqlCmd.Transaction = transacao;
                for (int i = 0; i < _Marcas.Rows.Count; i++)
                {
                    descricaoM = _Marcas.Rows[i]["Descricao"].ToString();
                    // A blank MARCA cell yields an empty string, which is kept in _Marcas but not
                    // inserted.
                    if (descricaoM != "")
                    {
                        sqlCmd.Parameters.Clear();
                        sqlCmd.CommandText = "insert into allianz_veiculo_marca (avm_descricao) values(@descricao)";
                        sqlCmd.Parameters.AddWithValue("@descricao", descricaoM);
                        sqlCmd.ExecuteNonQuery();
                    }
                }               
                // All make inserts commit together, or none do if any insert throws.
                transacao.Commit();

            }
            catch (Exception e)
            {
                if(transacao != null)
                {
                    transacao.Rollback();
                }
                throw e;
            }
            finally
            {
                conn.Close();
                conn.Dispose();
                sqlCmd.Dispose();
                transacao = null;
            }
            return true;
        }

        /// <summary>
        /// Set by alimenarTabelasAllianz when it fails and not cleared after a later success.
        /// </summary>
        public string MensagemErro
        {
            get { return this.mensagemErro; }
            set
            {
                this.mensagemErro = value;
            }

        }

        /// <summary>
        /// After a run, this holds the distinct makes from the last sheet read, including an empty
        /// entry if any MARCA cell was blank.
        /// </summary>
        public DataTable Marcas
        {
            get { return this._Marcas; }
            set { this._Marcas = value; }
        }


    }
}
