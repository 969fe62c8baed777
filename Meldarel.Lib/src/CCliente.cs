/*
 * Recomputes every client's status in the clientes table from its documents in apolices_elem, then
 * stamps the refresh time in controles. The four updates run in order inside a single
 * ReadCommitted transaction, and each later step overrides the earlier ones. Any failure rolls
 * back all of them, and the caller receives a new exception holding the error text.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Meldarel.Lib.Constantes;
using Meldarel.Lib;
namespace Meldarel.Lib
{
    public class CCliente
    {
        
        private string _connectionString;

        public CCliente(string connectionString) { 
            _connectionString = connectionString;
        }

        public bool atualizarStatusClientes(string argStrMesesInativo)
        {
            try
            {
                bool retorno;

                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    conn.Open();
                    // One transaction keeps the four updates all-or-nothing, so no partial status
                    // reset is ever committed.
                    var transaction = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                    try
                    {
                        using (SqlCommand comando = new SqlCommand("update clientes set cli_status = " + cTelveTro.QuotedStr("I") + " where cli_status <> " + cTelveTro.QuotedStr("P"), conn))
                        {
                            // A command on a connection with an open transaction must be enlisted
                            // in it, or SqlCommand throws when executed.
                            comando.Transaction = transaction;
                            comando.CommandTimeout = Meldarel.Lib.Constantes.CWB.valTIMEOUT_BACKUP_RESTORE;
                            comando.ExecuteNonQuery();
                        }
                        // After the first step every non-P row is I, so this marks as P each such
                        // client that has no type-A document with status P or D.
                        using (SqlCommand comando = new SqlCommand("update clientes set cli_status = " + cTelveTro.QuotedStr("P") + " where cli_status <> " + cTelveTro.QuotedStr("P") + " AND NOT EXISTS (select distinct cliente from apolices_elem " +
                                " where apoe_tipo_documento = " + cTelveTro.QuotedStr("A") + " and " +
                                " apoe_status in (" + cTelveTro.QuotedStr("P") + ", " + cTelveTro.QuotedStr("D") + ") and " +
                                " cliente = clientes.cliente)", conn))
                        {
                            comando.Transaction = transaction;
                            comando.CommandTimeout = Meldarel.Lib.Constantes.CWB.valTIMEOUT_BACKUP_RESTORE;
                            comando.ExecuteNonQuery();
                        }


                        // This has no cli_status filter, so it sets A even on rows that were P. A
                        // client qualifies through a type-A document whose status is not R and
                        // that either is not cancelled with vigencia_ate on or after the cutoff,
                        // or is cancelled, not P, and cancelled on or after the cutoff.
                        using (SqlCommand comando = new SqlCommand("update clientes set cli_status = " + cTelveTro.QuotedStr("A") + " where cliente in (select distinct cliente from apolices_elem, controles " +
                            " where apoe_tipo_documento = " + cTelveTro.QuotedStr("A") + " and " +
                            "        apoe_status <> " + cTelveTro.QuotedStr("R") + " and " +
                            "        (((apoe_vigencia_ate >= dateadd (month, -1 * @mesesInativo, getdate ()) ) and " +
                            "          (apoe_cancelada = " + cTelveTro.QuotedStr("N") + ")) or " +
                            "         ((apoe_cancelada = " + cTelveTro.QuotedStr("S") + ") and " +
                            "          (apoe_status <> " + cTelveTro.QuotedStr("P") + ") and " +
                            "          (apoe_dt_canc >= dateadd (month, -1 * @mesesInativo, getdate ()) ))))", conn))
                        {
                            // The string is converted by SQL Server in -1 * @mesesInativo; for
                            // example "6" sets the cutoff six months before now. A null becomes
                            // DBNull, so the cutoff is NULL and no client is set to A.
                            comando.Parameters.AddWithValue("@mesesInativo", (object)argStrMesesInativo ?? DBNull.Value);
                            comando.Transaction = transaction;
                            comando.CommandTimeout = Meldarel.Lib.Constantes.CWB.valTIMEOUT_BACKUP_RESTORE;
                            comando.ExecuteNonQuery();
                        }
                        // There is no WHERE clause, so every row in controles receives the current
                        // time.
                        using (SqlCommand comando = new SqlCommand("UPDATE controles SET data_atualizacao_inativo = (select getdate())", conn))
                        {
                            comando.Transaction = transaction;
                            comando.CommandTimeout = Meldarel.Lib.Constantes.CWB.valTIMEOUT_BACKUP_RESTORE;
                            comando.ExecuteNonQuery();
                        }

                        transaction.Commit();
                    }
                    catch
                    {
                        // The rollback undoes all earlier steps, and the rethrow passes the error
                        // to the outer catch.
                        transaction.Rollback();
                        throw;
                    }
                    finally
                    {
                        conn.Close();
                        conn.Dispose();
                    }
                }

                // This is reached only after a successful commit, and failures throw instead of
                // returning false.
                retorno = true;

                return retorno;
            }
            catch (Exception e)
            {
                // Only the message text of the original exception is carried into the new one.
                throw new Exception("Não foi possível atualizar previamente os dados da mala direta. \nErro: " + e.Message);
            }
                       
        }

    }
}
