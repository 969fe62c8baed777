/*
 * Shared helpers of the partial class cTelveTro. Some query and clean up rows for imported quotes
 * and proposals, each on a connection it opens and closes itself. Others reopen a producer's paid
 * commission by reversing its entries and posting a compensating current-account line, always on
 * the caller's connection and transaction, so commit or rollback stays with the caller. The rest
 * are standalone utilities: homonym name generation, adding the mobile ninth digit, station name
 * and IP lookup, old-file cleanup, path building and text or time formatting.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Management;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;

namespace Meldarel.Lib
{
    public partial class cTelveTro
    {
        #region Dados erro Tabela apolices_tex_nao_importadas

        /// <summary>
        /// Returns the error text and retry count stored for a quote. Only the first row is read;
        /// with no row the out values stay "" and 0. It returns true whenever no exception occurs.
        /// Any failure is rethrown as a new Exception that carries only the original message text,
        /// and the connection is closed in finally either way.
        /// </summary>
        public static bool Busca_Dados_Erro_Cotacao_Proposta_TEx_Nao_Importadas(string argConnectionString, string argIdCotacao, out string argMensagemErro, out int argTentativas)
        {
            argMensagemErro = "";
            argTentativas = 0;
            SqlConnection lConn = new SqlConnection(argConnectionString);

            try 
            {
                lConn.Open();
                SqlCommand lCmd = new SqlCommand();
                lCmd.Connection = lConn;
                lCmd.CommandTimeout = Constantes.CWB.TIMEOUT_SQLCOMMAND;
                lCmd.CommandText = "SELECT apoetni_erro, apoetni_num_tentativas from apolices_tex_nao_importadas where apoe_id_cotacao_tex = @idcotacao";
                lCmd.Parameters.AddWithValue("@idcotacao", argIdCotacao);
                SqlDataReader lDr = lCmd.ExecuteReader();

                if (lDr.HasRows)
                {
                    lDr.Read();
                    argMensagemErro = lDr["apoetni_erro"].ToString();
                    // The cast needs the column to hold a non-null int; a NULL or another type
                    // makes the cast throw, and the catch below wraps that.
                    argTentativas = (int)lDr["apoetni_num_tentativas"];
                }
                // The reader is closed and the command disposed here only on success; on failure
                // only the connection is released in finally.
                lDr.Close();
                lDr.Dispose();
                lCmd.Dispose();

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível buscar a mensagem de erro da cotação na tabela apolices_tex_nao_importadas no BD. IdCotacao: " + argIdCotacao + ". Erro: " + ex.Message);
            }
            finally
            {
                lConn.Close();
                lConn.Dispose();
            }



        }



        /// <summary>
        /// Removes every row for the quote id and returns true even when no row matched. It uses
        /// the larger command timeout, unlike the read above.
        /// </summary>
        public static bool Delete_Dados_Propostas_TEx_Nao_Importadas(string argConnectionString, string argIdCotacao)
        {
            SqlConnection lConn = new SqlConnection(argConnectionString);

            try
            {
                lConn.Open();
                SqlCommand lCmd = new SqlCommand();
                lCmd.Connection = lConn;
                lCmd.CommandTimeout = Constantes.CWB.TIMEOUT_MAIOR_SQLCOMMAND;
                lCmd.CommandText = "DELETE FROM apolices_tex_nao_importadas where apoe_id_cotacao_tex = @idcotacao";
                lCmd.Parameters.AddWithValue("@idcotacao", argIdCotacao);
                lCmd.ExecuteNonQuery();
                lCmd.Dispose();
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível deletar a linha da tabela apolices_tex_nao_importadas no BD. IdCotacao: " + argIdCotacao + ". Erro: " + ex.Message);
            }
            finally
            {
                lConn.Close();
                lConn.Dispose();
            }

            return true;
        }

        #endregion

        #region Busca Proposta Emitida na seguradora Tex para atualizar a tabela apolices_elem
        /// <summary>
        /// Looks up the policy row whose proposal number is linked to the quote in apolices_tex and
        /// copies five columns into the out strings, or "" for each when nothing matches. Open runs
        /// before the try, so a connection failure reaches the caller without the
        /// "Busca_Proposta_Tex: " prefix.
        /// </summary>
        public static bool Busca_Proposta_Tex(string argConnectionstring, string argIdCotacao, out string argApoe_Num_Proposta, out string argApoe_Status, out string argApoe_Num_Seg, out string argApoe_Num_Apolice, out string argApoe_Cancelada)
        {

            SqlConnection lConn = new SqlConnection(argConnectionstring);
            lConn.Open();

            try
            {
                SqlCommand lCmd = new SqlCommand();
                try
                {
                    lCmd.Connection = lConn;
                    lCmd.CommandTimeout = Constantes.CWB.TIMEOUT_SQLCOMMAND;
                    // If the subquery yields several proposal numbers, several rows can come back;
                    // only the first one read is used, and with no ORDER BY which row that is is
                    // not fixed.
                    lCmd.CommandText = "select ae.apoe_num_proposta, ae.apoe_status, ae.apoe_num_seg, ae.apoe_num_apolice, ae.apoe_cancelada from apolices_elem ae where ae.apoe_num_proposta in (select apoe_num_proposta from apolices_tex at  where apoe_id_cotacao_tex = @idCotacao) ";
                    lCmd.Parameters.AddWithValue("@idCotacao", argIdCotacao);
                    SqlDataReader lDr = lCmd.ExecuteReader();

                    try
                    {
                        // Each column goes through ToString, so a NULL column yields "" rather
                        // than an exception.
                        if (lDr.Read())
                        {
                            argApoe_Num_Proposta = lDr["apoe_num_proposta"].ToString();
                            argApoe_Status = lDr["apoe_status"].ToString();
                            argApoe_Num_Seg = lDr["apoe_num_seg"].ToString();
                            argApoe_Num_Apolice = lDr["apoe_num_apolice"].ToString();
                            argApoe_Cancelada = lDr["apoe_cancelada"].ToString();

                        }
                        else
                        {
                            argApoe_Num_Proposta = "";
                            argApoe_Status = "";
                            argApoe_Num_Seg = "";
                            argApoe_Num_Apolice = "";
                            argApoe_Cancelada = "";
                        }
                    }
                    finally
                    {
                        lDr.Close();
                    }
                }
                finally
                {
                    lCmd.Dispose();
                }
            }
            catch (Exception ex)
            {

                throw new Exception("Busca_Proposta_Tex: " + ex.Message);
            }
            finally
            {
                lConn.Close();
                lConn.Dispose();
            }
            return true;
        }
        #endregion

        /// <summary>
        /// Reverses one paid commission for a producer on a proposal. It reads the branch (filial)
        /// of the proposal. It then either deletes the installment-zero entries (PZero) or returns
        /// the entries of the given bordero to status "A" with zeroed received values. Finally it
        /// inserts a new bordero header and a current-account line for the amount net of discount.
        /// All statements share cmd1, the caller's connection and transaction. It returns true or
        /// throws.
        /// </summary>
        public bool ReabreLan_GeraCC(SqlConnection conn, string nprop, int corret, int prod, double totpg, string nbord, double desct, DateTime dtrec, string nusu, DateTime dtusu, string ArgMotivo, SqlTransaction transacao, bool PZero = false)
        {
            bool result = false;
            string vdata = DateTime.Now.ToString("yyyy");
            SqlCommand cmd1 = new SqlCommand();
            // The sequence helper is built on the same connection and transaction, so the numbers
            // it hands out come from that same context.
            CSequencias Seqs = new CSequencias(conn, transacao, "sequencias");
            SqlDataReader dr;

            try
            {
                cmd1.Connection = conn;
                cmd1.Transaction = transacao;

                // Captura filial para colocarmos no CC
                cmd1.CommandText = "select filial from apolices_elem where apoe_num_proposta=@nprop";
                cmd1.Parameters.AddWithValue("@nprop", nprop);

                dr = cmd1.ExecuteReader();
                // The result of Read is not checked; if the proposal has no row, reading "filial"
                // throws and the catch turns it into the generic message.
                dr.Read();
                object filial = dr["filial"];
                // cmd1 and the connection are reused by every later statement, which requires this
                // reader to be closed first.
                dr.Close();

                // With PZero the installment-zero entries are removed outright, whereas the other
                // branch only resets the entries tied to bordero nbord.
                if (PZero)
                {
                    cmd1.Parameters.Clear();
                    cmd1.CommandText = "delete from lancamentos_prod where apoepar_num_parcela = 0" +
                                       " and       apoe_num_proposta = @nprop" +
                                       " and       produtor = @produtor";
                    cmd1.Parameters.AddWithValue("@nprop", nprop);
                    cmd1.Parameters.AddWithValue("@produtor", prod);

                    cmd1.ExecuteNonQuery();
                }
                else
                {
                    cmd1.Parameters.Clear();
                    // Only rows of the given bordero, proposal and producer are reset: status back
                    // to "A", received value and percentage zeroed, bordero link cleared so they
                    // can be paid again.
                    cmd1.CommandText = "update lancamentos_prod set lanprod_status = " + QuotedStr("A") +
                                       ",     lanprod_valor_recebido = 0" +
                                       ",     lanprod_perc_comiss_recebido = 0" +
                                       ",     clp_num_bordero = NULL where clp_num_bordero = @nbord" +
                                       " and       apoe_num_proposta = @nprop" +
                                       " and       produtor = @produtor";
                    cmd1.Parameters.AddWithValue("@nbord", nbord);
                    cmd1.Parameters.AddWithValue("@nprop", nprop);
                    cmd1.Parameters.AddWithValue("@produtor", prod);

                    cmd1.ExecuteNonQuery();
                }
                // The reason line is added to the header note only when a reason was given.
                if (ArgMotivo != "")
                {
                    ArgMotivo = "Motivo: " + ArgMotivo + "\n";
                }
                string vobs;
                string vtipoCC;
                // The sign chooses credit or debit, and a negative amount is flipped so the stored
                // value is positive. Example: totpg = -150 gives type "D" and totpg 150. Zero
                // counts as a credit.
                if (totpg >= 0)
                {
                    vobs = "Crédito de Comissão já Paga devido à Novos Valores Recalculados";
                    vtipoCC = "C";
                }
                else
                {
                    vobs = "Débito de Comissão Devolvida (Negativa) devido à Novos Valores Recalculados";
                    vtipoCC = "D";
                    totpg = -1 * totpg;
                }

                int vIdSequencia;
                string vIdNumero;
                double vValor;

                // A fresh bordero number identifies the compensating header and is reused in the
                // current-account line below.
                string vIdBordero = Seqs.getProximoBordero();

                cmd1.Parameters.Clear();
                cmd1.CommandText = "INSERT INTO cabec_lancamentos_prod (clp_num_bordero, clp_dt_recebido, clp_num_doc_cor, clp_perc_desconto," +
                                                        "  clp_limite_perc_prod, clp_usuario, clp_data_hora, clp_obs)" +
                                                        " values (@bordero, @dtrec," +
                                                        QuotedStr("CRÉD. COMISSÃO PAGA") + ", 0, NULL, " + QuotedStr("MELDAREL") + ", getdate() , @obs)";
                cmd1.Parameters.AddWithValue("@bordero", vIdBordero);
                // The receipt date is sent as a MM/dd/yyyy string, so the server has to convert it
                // back to a date.
                cmd1.Parameters.AddWithValue("@dtrec", dtrec.ToString("MM/dd/yyyy"));
                // The note records the original bordero, the absolute paid amount, the discount
                // percentage, and the user and timestamp of the original payment.
                cmd1.Parameters.AddWithValue("@obs", vobs + "\n" + ArgMotivo +
                                                     "Borderô: " + nbord + " - Comissão Paga: " + totpg + " - Desconto = " + desct + "%\n" +
                                                     "Usuário: " + nusu + " - Em: " + dtusu);
                cmd1.ExecuteNonQuery();

                vIdSequencia = Seqs.getProximoSeqContaCorrente();
                vIdNumero = Seqs.getProximoNumContaCorrente();
                // The entry is net of the bordero discount. Example: totpg 200 and desct 10 give
                // 200 * 90 / 100 = 180.
                vValor = totpg * (100 - desct) / 100;

                cmd1.Parameters.Clear();
                // The line is tied to the new bordero, the broker, the producer and the branch
                // read at the start, and it is marked as an original entry ("O").
                cmd1.CommandText = "insert into conta_corrente (cc_num, cc_seq, tipo_lancamento_cc," +
                                                    "                             clp_num_bordero, corretor, produtor," +
                                                    "                             cc_debito_credito, lancamento_original," +
                                                    "                             cc_valor, apoe_num_proposta, filial) values (@ccnum, @ccseq, -2, " +
                                                             "@bordero, @corretor, @produtor, @debcred" +
                                                             ", " + QuotedStr("O") + ", @valor, @nprop, @filial)";
                cmd1.Parameters.AddWithValue("@ccnum", vIdNumero);
                cmd1.Parameters.AddWithValue("@ccseq", vIdSequencia);
                cmd1.Parameters.AddWithValue("@bordero", vIdBordero);
                cmd1.Parameters.AddWithValue("@corretor", corret);
                cmd1.Parameters.AddWithValue("@produtor", prod);
                cmd1.Parameters.AddWithValue("@debcred", vtipoCC);
                cmd1.Parameters.AddWithValue("@valor", vValor);
                cmd1.Parameters.AddWithValue("@nprop", nprop);
                cmd1.Parameters.AddWithValue("@filial", filial);
                cmd1.ExecuteNonQuery();

                result = true;
            }
            catch
            {
                // The catch discards the cause, so any failing step, from the branch read to the
                // final insert, surfaces with this same message.
                throw new Exception("Reabrindo Comissão Produtor: Não foi possível gravar !!!");
            }
            finally
            {
                cmd1.Dispose();
            }
            return result;
        }

        /// <summary>
        /// Releases a reader and an optional command while tolerating nulls. It closes the reader
        /// only if it is still open, so the same objects can pass through here more than once, as
        /// Checa_Cadastra_Homonimo does in its loop and again in its finally.
        /// </summary>
        public static void fecharDataObjects(SqlDataReader dr, SqlCommand cmd = null)
        {
            if (dr != null && !dr.IsClosed)
                dr.Close();
            if (dr != null)
                dr.Dispose();
            if (cmd != null)
                cmd.Dispose();
        }

        public static string Checa_Cadastra_Homonimo(string ArgSqlWhere, string ArgNome, int ArgTamMaxNome, string ArgSeparador, SqlConnection conn, SqlTransaction transacao)
        {

            bool chegouFim;
            SqlCommand cmd;
            SqlDataReader dr = null;
            string retorno = "";

            // Only the first character of the separator is used; an empty separator stays empty
            // and the suffix becomes just the digit or letter.
            if (ArgSeparador.Length > 1)
            {
                ArgSeparador = ArgSeparador.Substring(0, 1);
            }

            cmd = new SqlCommand();

            try
            {
                cmd.Connection = conn;
                cmd.Transaction = transacao;
                cmd.CommandText = ArgSqlWhere + " @nome";
                cmd.Parameters.AddWithValue("@nome", ArgNome);
                dr = cmd.ExecuteReader();
                chegouFim = false;

                if (!dr.HasRows)
                {
                    chegouFim = true;
                }
                else
                {
                    // The first reader and command are released before the loop opens new ones on
                    // the same connection.
                    fecharDataObjects(dr, cmd);

                    // Truncar nome dentro do tamanho PERMITIDO
                    if (ArgNome.Length >= (ArgTamMaxNome - ArgSeparador.Length))
                    {
                        if (ArgNome.Length == ArgTamMaxNome)
                        {
                            ArgNome = ArgNome.Remove((ArgTamMaxNome - 1 - (ArgSeparador.Length)), (1 + (ArgSeparador.Length)));
                        }
                        else
                        {
                            ArgNome = ArgNome.Remove((ArgTamMaxNome - 1 - (ArgSeparador.Length)), ((ArgSeparador.Length)));
                        }
                    }

                    // Procurar nome + separador + 0 .. Z
                    for (short i = 0; i < "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ".Length; i++)
                    {
                        // Each attempt gets its own command, which the finally below disposes
                        // before the next iteration.
                        cmd = new SqlCommand();
                        cmd.Connection = conn;
                        cmd.Transaction = transacao;
                        cmd.CommandText = ArgSqlWhere + " @nome";
                        cmd.Parameters.AddWithValue("@nome", (ArgNome) + ArgSeparador + "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"[i]);
                        dr = cmd.ExecuteReader();

                        try
                        {
                            // Se não retornou linhas então nome + separador + caractere não existe ainda e pode ser usado
                            if (!dr.HasRows)
                            {
                                chegouFim = true;
                                // The loop stops at the first free suffix. Example: if "ANA",
                                // "ANA-0" exist and "ANA-1" does not, the result is "ANA-1".
                                ArgNome = (ArgNome) + ArgSeparador + "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ"[i];
                                break;
                            }
                        }
                        finally
                        {
                            fecharDataObjects(dr, cmd);
                        }

                    }
                }

                // Se chegouFim então foi encontrado um nome disponível
                if (chegouFim)
                {
                    // When every suffix is taken, chegouFim stays false and the method returns "".
                    retorno = ArgNome;
                }
            }
            catch
            {
            }
            finally
            {
                // This covers the reader and command that are current when an exception skips the
                // inner cleanup.
                fecharDataObjects(dr, cmd);
            }

            return retorno;
        }

        /// <summary>
        /// Normalizes a decimal string for dot-based parsing: "" becomes "0" and every comma
        /// becomes a dot, so "1,5" becomes "1.5".
        /// </summary>
        public static string Formata_Valor_Ponto(string valor)
        {
            if (valor.Equals(""))
                valor = "0";

            if (valor.IndexOf(',') > -1)
                valor = valor.Replace(',', '.');

            return valor;
        }

        /// <summary>
        /// Reopens paid producer commissions for a proposal. It selects entries with status "P" and
        /// launch type "N", joined to their bordero header and installment. For each row it calls
        /// ReabreLan_GeraCC on the same connection and transaction. ArgParcZero both limits the
        /// query to installment 0 and is passed on as PZero, so the delete branch there only sees
        /// installment-zero rows.
        /// </summary>
        public bool Trata_Reabertura_Comissao_Prod_ADO(SqlConnection conn, string NumProposta, string ArgMotivo, SqlTransaction transacao, bool ArgParcZero = false)
        {
            string wparcZero;
            SqlCommand cmd = new SqlCommand();
            SqlDataReader dr = null;
            bool result;

            try
            {
                if (ArgParcZero)
                    wparcZero = " and lp.apoepar_num_parcela = 0";
                else
                    wparcZero = "";

                cmd.Connection = conn;
                cmd.Transaction = transacao;
                // The ORDER BY makes the reversals run grouped by producer, then bordero,
                // installment, branch (ramo) and sub-branch.
                cmd.CommandText = "select ae.corretor, lp.produtor, lp.apoepar_num_parcela, lp.ramo, lp.sub_ramo, lanprod_valor_recebido, clp_perc_desconto, lp.clp_num_bordero, apoe_status, apoe_tipo_apolice, clp_dt_recebido, clp_usuario, clp_data_hora" +
                                    " from apolices_elem ae, lancamentos_prod lp, cabec_lancamentos_prod clp," +
                                    "      apolice_elem_parcelas aep" +
                                    " where ae.apoe_num_proposta = lp.apoe_num_proposta and" +
                                    "       ae.apoe_num_proposta = aep.apoe_num_proposta and" +
                                    "       lp.apoepar_num_parcela = aep.apoepar_num_parcela and" +
                                    "       lp.clp_num_bordero = clp.clp_num_bordero and" +
                                    "       lanprod_status = " + QuotedStr("P") +
                                    " and       tipo_lancamento = " + QuotedStr("N") +
                                    " and       lp.apoe_num_proposta = @nprop " + wparcZero +
                                    " order by lp.produtor, lp.clp_num_bordero, lp.apoepar_num_parcela, lp.ramo, lp.sub_ramo";
                cmd.Parameters.AddWithValue("@nprop", NumProposta);

                dr = cmd.ExecuteReader();
                while (dr.Read())
                {
                    // Each value goes through ToString and is parsed again, so the number and date
                    // parsing follows the current culture.
                    if (!ReabreLan_GeraCC(conn, NumProposta, Convert.ToInt32(dr["corretor"].ToString()), Convert.ToInt32(dr["produtor"].ToString()), Convert.ToDouble(dr["lanprod_valor_recebido"].ToString()), dr["clp_num_bordero"].ToString(), Convert.ToDouble(dr["clp_perc_desconto"].ToString()), DateTime.Parse(dr["clp_dt_recebido"].ToString()), dr["clp_usuario"].ToString(), DateTime.Parse(dr["clp_data_hora"].ToString()), ArgMotivo, transacao, ArgParcZero))
                        break;
                }

                // The result is true even when no paid entry exists.
                result = true;
            }
            catch (Exception e)
            {
                throw new Exception("Não foi possível buscar as comissoes pagas do Produtor. Err: " + e.Message);
            }
            finally
            {
                fecharDataObjects(dr, cmd);
            }
            return result;
        }

        /// <summary>
        /// Returns the DNS host name, falling back to Environment.MachineName. If both fail it
        /// throws or returns a placeholder text, depending on the flag.
        /// </summary>
        public static string getNomeEstacao(bool emCasoDeErroPropagarExcecao = false)
        {
            try
            {
                return Dns.GetHostName();
            }
            catch
            {
                try
                {
                    return Environment.MachineName;
                }
                catch (Exception ex)
                {
                    if (emCasoDeErroPropagarExcecao)
                        throw new Exception("Erro consultando o nome da estação: " + ex.Message);

                    return "*** não identificada ***";
                }
            }
        }

        /// <summary>
        /// Queries WMI for IP-enabled adapters and returns the first address of the first adapter
        /// enumerated, or "" when there is none. On any error it throws or returns a placeholder
        /// text, depending on the flag.
        /// </summary>
        public static string getIPEstacao(bool emCasoDeErroPropagarExcecao = false)
        {
            try
            {
                string macAddresses = "";
                ManagementObjectSearcher query = new ManagementObjectSearcher("SELECT * FROM Win32_NetworkAdapterConfiguration WHERE IPEnabled = 'TRUE'");
                ManagementObjectCollection queryCollection = query.Get();

                foreach (ManagementObject mo in queryCollection)
                {
                    string[] ip = (string[])mo["IPAddress"];
                    // Only ip[0] is taken, and the break ends the loop after the first adapter, so
                    // the variable never holds more than one address.
                    macAddresses += ip[0].ToString();
                    break;
                }

                return macAddresses;
            }
            catch (Exception ex)
            {
                if (emCasoDeErroPropagarExcecao)
                    throw new Exception("Erro consultando o IP da estação: " + ex.Message);

                return "*** não identificado ***";
            }
        }

        /// <summary>
        /// Deletes every file in the directory tree whose creation time is at least the configured
        /// number of days old. Subdirectories themselves are left in place.
        /// </summary>
        public static void ExclusaoArquivosArvoreDir(string diretorio, string conn)
        {
            DirectoryInfo ArvoreDir = new DirectoryInfo(diretorio);
            FileInfo[] FilesPDF = null;

            CControles controles = new CControles(conn);

            // Pegar número de dias para apagar os arquivos de ~arquivos
            controles.getNumeroDiasApagarArquivosImportacao();

            try
            {
                // Recupera todos os arquivos no diretório e sub-diretórios
                FilesPDF = ArvoreDir.GetFiles("*", SearchOption.AllDirectories);

                try
                {
                    DateTime CreationTime;
                    TimeSpan Diferenca;
                    // Exclui os arquivos antigos no diretório informado
                    foreach (FileInfo fileConv in FilesPDF)
                    {
                        // Antes de excluir verifica data de criação.
                        CreationTime = fileConv.CreationTime;
                        Diferenca = DateTime.Now - CreationTime;
                        // TimeSpan.Days counts whole days only. Example: a file 2 days and 23
                        // hours old gives 2, so a threshold of 3 keeps it.
                        if (Diferenca.Days >= controles.NumeroDiasApagarArquivosImportacao)
                        {
                            fileConv.Delete();
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// Método que trata a número da segurado retornado do sistema da Seguradora HDI
        /// </summary>
        /// <param name="NumSegHDI"></param>
        /// <returns></returns>
        public static string trataNumeroSeguradoraHDI(string NumSegHDI)
        {
            // Every "P" and "A" is removed, and the text from index 14 on is read as a version
            // number. Any value above 0 throws "Endosso"; otherwise the first 14 chars are
            // returned. Example: "12345678901234P000" becomes "12345678901234000", the suffix
            // "000" is 0, and the result is "12345678901234". A 14-char input leaves "" as the
            // suffix, and Convert.ToInt32 throws on it.
            NumSegHDI = NumSegHDI.Replace("P", "");
            NumSegHDI = NumSegHDI.Replace("A", "");

            var versaoLote = Convert.ToInt32(NumSegHDI.Substring(14));
            if (versaoLote > 0)
            {
                throw new Exception("Endosso");
            }
            NumSegHDI = NumSegHDI.Substring(0, 14);

            return NumSegHDI;
        }

        /// <summary>
        /// Builds the path of a WINBONUS folder beside the web application root. Example:
        /// "C:\sites\app\" becomes "C:\sites\app", then "C:\sites\", then "C:\sites\WINBONUS\",
        /// reusing the last separator character. It needs an active HttpContext.
        /// </summary>
        public static string getCaminhoAplicacaoWINBONUS()
        {
            string lCaminho = HttpContext.Current.Server.MapPath("~/");

            // Elimina a última barra
            lCaminho = lCaminho.Substring(0, lCaminho.Length - 1);

            // Eliminar tudo depois da última barra
            for (int i = (lCaminho.Length - 1); i < lCaminho.Length; i--)
            {
                if (lCaminho.Substring(i, 1) == "\\" || lCaminho.Substring(i, 1) == "/")
                {
                    lCaminho = lCaminho.Substring(0, i + 1);
                    break;
                }
            }

            // Colocar a última parte do caminho
            return lCaminho + "WINBONUS" + lCaminho.Substring(lCaminho.Length - 1);
        }

        public static string getCaminhoTemp()
        {
            // The constant is appended straight onto the base directory, so any separator between
            // them has to come from those two values.
            return getApplicationPath() + Constantes.CWB.vPATH_TEMP;
        }

        /// <summary>
        /// Método remove todos os caracteres não númericos da string original
        /// 
        /// </summary>
        /// <param name="expr"></param>
        /// <returns></returns>
        public static string SomenteNumeros(string expr)
        {
            // Splits on every non-digit and joins the pieces with nothing. Example: "(11)
            // 9876-5432" gives "1198765432".
            string[] lTemp = System.Text.RegularExpressions.Regex.Split(expr, @"[^\d]");
            return string.Join(null, lTemp);

        }
        /// <summary>
        /// Verifica se é necessário o acréscimo do 9 obrigatório em Nextel ou celular do Estado de SP.
        /// Monta o novo número de celular de 11 digitos
        /// Se o número for inválido retorna "" no novo_telefone
        /// </summary>
        /// <param name="telefone_atual"></param>
        /// <param name="novo_telefone"></param>
        /// <param name="PREFIXO_SP"></param>
        /// <returns></returns>
        public bool verificaAdicionaNonoDigitoContato(string telefone_atual, out string novo_telefone, bool PREFIXO_SP = false)
        {
            // Decides whether a mobile number needs the extra leading 9 and builds it in the
            // original text. On true, novo_telefone holds the new text; on false, it is "". There
            // are two paths: an area code from the listed SP/RJ set followed by exactly 8 digits,
            // or no such area code and exactly 8 digits. In both, the local part must start with
            // 9, 8, 7 or 5. Any exception, including one from the helpers, returns false.
            string INICIAL = "";
            string PREFIXO = "";
            string vTelefone = telefone_atual;
            novo_telefone = "";

            try
            {
                //Remove tudo que não seja número
                vTelefone = SomenteNumeros(vTelefone);
                vTelefone = vTelefone.Trim();
                // Leading zeros are stripped so a trunk prefix does not shift the area code.
                // Example: "0 11 9876-5432" becomes "1198765432".
                vTelefone = vTelefone.TrimStart('0');

                //telefone menor que 5 dígitos é inválido.
                if (vTelefone.Length <= 4)
                {
                    return false;
                }
                // testa se os 2 primeiros dígitos são prefixos válidos de 2 dígitos, para só 2 ou 3 primeiros testos serem diferentes
                PREFIXO = vTelefone.Substring(0, 2);
                if (PREFIXO == "21" || PREFIXO == "22" || PREFIXO == "24" || PREFIXO == "27" || PREFIXO == "28" || //rj
                     PREFIXO == "11" || PREFIXO == "12" || PREFIXO == "13" || PREFIXO == "14" || PREFIXO == "15" || PREFIXO == "16" || PREFIXO == "17" || PREFIXO == "18" || PREFIXO == "19") //sp
                {
                    // INICIAL holds the first two digits after the area code. Example:
                    // "1198765432" gives "98" with 8 digits remaining, so this path applies.
                    INICIAL = vTelefone.Substring(2, 2);
                    if ((INICIAL.Substring(0, 1) == "9" || INICIAL.Substring(0, 1) == "8" ||
                         INICIAL.Substring(0, 1) == "7" || INICIAL.Substring(0, 1) == "5")
                         && (vTelefone.Substring(2).Length == 8))
                    {
                        //Aplica regras de NEXTEL
                        if (!regraNextel(INICIAL))
                        {
                            return false;
                        }
                        //Aplica regras do prefixo de SP
                        if (!regraSP(PREFIXO, INICIAL.Substring(0, 1)))
                        {
                            return false;
                        }
                        // The insertion works on the original, unnormalized text, so its
                        // punctuation is kept. Example: "(11) 9876-5432" becomes "(11)
                        // 99876-5432".
                        novo_telefone = montaNovoTelefone(telefone_atual, PREFIXO, "9");
                        // Quotes are doubled here, and a result longer than 50 chars throws, which
                        // the catch below turns into false.
                        novo_telefone = regraInternaNovoDigito(novo_telefone);
                        return true;
                    }
                }
                else
                {
                    // Numbers without a listed area code are treated as a bare local number whose
                    // first two digits are checked.
                    INICIAL = vTelefone.Substring(0, 2);

                    //Se for telefone com DDD não precisa de prefixo
                    if (INICIAL.Substring(0, 1) == "9" || INICIAL.Substring(0, 1) == "8" ||
                        INICIAL.Substring(0, 1) == "7" || INICIAL.Substring(0, 1) == "5")
                    {
                        if (vTelefone.Length == 8)
                        {
                            // "00" tells montaNovoTelefone that there is no area code to match, so
                            // it inserts before the first qualifying digit pair instead.
                            PREFIXO = "00";

                            //Aplica regras de NEXTEL
                            if (!regraNextel(INICIAL))
                            {
                                return false;
                            }
                            //Se o número iniciar com "5" e não tiver DDD de São Paulo então não adiciona o 9
                            if (INICIAL.Substring(0, 1) == "5" && !PREFIXO_SP)
                            {
                                return false;
                            }
                            novo_telefone = montaNovoTelefone(telefone_atual, PREFIXO, "9");
                            novo_telefone = regraInternaNovoDigito(novo_telefone);

                            return true;
                        }
                    }
                }

                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Rejects exactly the pairs 79, 78, 77 and 70; any other two digits pass.
        /// </summary>
        private bool regraNextel(string iniciais)
        {
            if (iniciais == "79" || iniciais == "78" || iniciais == "77" || iniciais == "70")
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// A local number starting with 5 is refused under the RJ codes listed, so in the area-code
        /// path it only passes under the SP codes.
        /// </summary>
        private bool regraSP(string prefixo, string num_inicial)
        {
            if (num_inicial == "5")
            {
                if (prefixo == "21" || prefixo == "22" || prefixo == "24" || prefixo == "27" || prefixo == "28")
                {
                    return false;
                }
            }
            return true;
        }
        /// <summary>
        /// Verifica se se um arquivo foi criado na data atual. Utilizado para evitar processar várias vezes um mesmo arquivo.
        /// </summary>
        /// <param name="arquivo"></param>
        /// <returns></returns>
        public static string dataArquivoEhRecente(string arquivo)
        {

            // Returns "hoje" when the file's creation date matches today, otherwise "". It
            // compares the first 10 characters of each DateTime's default string, so it relies on
            // the current culture writing the date first in exactly 10 characters, as dd/MM/yyyy
            // does.
            FileInfo fi = new FileInfo(arquivo);
            DateTime dt = fi.CreationTime;
            string datacriacao = Convert.ToString(dt).Substring(0, 10);
            string datahoje = Convert.ToString(DateTime.Now).Substring(0, 10);

            if (datacriacao == datahoje)
            {
                return "hoje";
            }
            else
            {
                return "";
            }

        }
        /// <summary>
        /// Monta o número do telefone de 11 dígitos com o nono dígito 9, identificando a última ocorrência
        /// do prefixo antes do telefone, de forma a não afetar ocorrências em nomes dos clientes.
        /// </summary>
        /// <param name="tel_original"></param>
        /// <param name="prefixo"></param>
        /// <param name="NOVO_DIGITO"></param>
        /// <returns></returns>
        private string montaNovoTelefone(string tel_original, string prefixo, string NOVO_DIGITO)
        {
            // Scans tel_original and keeps a sliding window of the last two digits read;
            // non-digits are skipped and do not reset it. With a real prefixo, the first window
            // equal to it inserts NOVO_DIGITO before the next non-zero digit after it. Otherwise a
            // window starting with 9, 8, 7 or 5 inserts the digit at that window's start. If
            // nothing matches, the result is "".
            string num = "";
            int verificaNum;
            string novo_telefone = "";
            int posInicio = -1;
            int posFim = -1;

            //Percorre o telefone original e pega dígitos avaliando se é prefixo
            for (int i = 0; i < tel_original.Length; i++)
            {
                // Because separators are skipped, digits split by punctuation still pair up.
                // Example: "1-1" forms the window "11".
                if (int.TryParse(tel_original.Substring(i, 1), out verificaNum))
                {
                    if (num.Length < 2)
                    {
                        num = num + tel_original.Substring(i, 1);

                        if (num.Length == 1)
                        {
                            posInicio = i;
                        }
                        if (num.Length == 2)
                        {
                            posFim = i;
                        }

                        //Checa se número é prefixo
                        if (num.Length == 2)
                        {
                            //Se o prefixo é válido e coincide com os dígitos lidos
                            if (prefixo != "00" && num == prefixo)
                            {
                                bool achou = false;
                                int j = i;
                                while (!achou)
                                {
                                    //Só adiciona o nono dígito se houver mais de 8 dígitos depois do prefixo
                                    if (int.TryParse(tel_original.Substring(j + 1, 1), out verificaNum) && tel_original.Substring(j + 1, 1) != "0")
                                    {
                                        achou = true;
                                        novo_telefone = tel_original.Substring(0, j + 1) + NOVO_DIGITO + tel_original.Substring(j + 1);
                                        //Ao achar a última ocorrência, para o Foreach
                                        i = tel_original.Length;
                                    }
                                    else
                                    {
                                        j = j + 1;
                                    }
                                }
                            }
                            else
                            {
                                //Retira do nome do cliente "#Xx" inválido de telefone
                                if (num.Substring(0, 1) == "9" || num.Substring(0, 1) == "8" ||
                                    num.Substring(0, 1) == "7" || num.Substring(0, 1) == "5")
                                {
                                    // num.Substring(1) is always a single digit here, so this
                                    // parse succeeds whenever the first digit qualifies. Example:
                                    // with "00" and "9876-5432", the window "98" at position 0
                                    // gives "99876-5432".
                                    if (int.TryParse(num.Substring(1), out verificaNum) == true)
                                    {
                                        novo_telefone =
tel_original.Substring(0, posInicio) + NOVO_DIGITO + tel_original.Substring(posInicio);
                                        //Ao achar a última ocorrência, para o Foreach
                                        i = tel_original.Length;
                                        continue;
                                    }
                                }
                                // No match: the window drops its first digit, and the start
                                // position moves to the digit that remains.
                                num = num.Substring(1);
                                posInicio = posFim;
                                posFim = -1;
                            }
                        }
                    }
                }
            }
            return novo_telefone;
        }

        /// <summary>
        /// Doubles single quotes for use inside a SQL literal, then throws a bare Exception if the
        /// escaped text exceeds 50 chars.
        /// </summary>
        private string regraInternaNovoDigito(string novo_telefone)
        {
            novo_telefone = novo_telefone.Replace("'", "''");
            if (novo_telefone.Length > 50) //Campo da tabela tem 50
            {
                throw new Exception();
            }
            return novo_telefone;
        }

        /// <summary>
        /// Turns seconds into Portuguese text; the fractional part is dropped by the int casts, and
        /// 0 gives "". Example: 3725 gives 1 hour with 125 left, then 2 minutes and 5 seconds,
        /// producing "1 hora(s) 2 minuto(s)  e 5 segundo(s)". " e " goes before minutes only when
        /// hours were written and seconds are zero, and before seconds whenever text already
        /// exists.
        /// </summary>
        public static string converterTotalDeSegundosEmHoraMinutoSegundos(double totalEmSegundos)
        {
            string retornoConvertido = "";
            int horas = (int)(totalEmSegundos / (60 * 60));

            //Retorna a queção inteira
            if (horas > 0)
            {
                retornoConvertido = horas + " hora(s) ";
            }

            int minutos = (int)((totalEmSegundos - (horas * 60 * 60)) / 60);
            int segundos = (int)(totalEmSegundos - (horas * 60 * 60) - (minutos * 60));

            if (minutos > 0)
            {
                //Se já indicou tempo com hora ou se também tiver tiver segundos
                if (retornoConvertido != "" && segundos == 0)
                {
                    retornoConvertido += " e ";
                }

                retornoConvertido += minutos + " minuto(s) ";
            }

            if (segundos > 0)
            {
                //Se já indicou tempo com hora ou se também tiver tiver minutos
                if (retornoConvertido != "")
                {
                    retornoConvertido += " e ";
                }

                retornoConvertido += segundos + " segundo(s)";
            }
            return retornoConvertido;
        }


        /// <summary>
        /// Método que retorna caminho completo da aplicação
        /// </summary>
        /// <returns></returns>
        public static string getApplicationPath()
        {
            // getCaminhoTemp and getWinbonusApplicationPath both build on this base directory.
            return System.AppDomain.CurrentDomain.BaseDirectory;
        }

        /// <summary>
        /// Método que retorna o caminho completo da pasta winbonus
        /// </summary>
        /// <returns></returns>
        public static string getWinbonusApplicationPath()
        {
            string caminhoLocalWinbonus = System.AppDomain.CurrentDomain.BaseDirectory;

            // The base directory must contain "JALLEVIO" in any case. Otherwise IndexOf gives -1
            // and Substring throws. Everything from that segment on is replaced by the constant.
            int indiceFinalDireratorioJalleVio = caminhoLocalWinbonus.ToUpper().IndexOf("JALLEVIO");

            string caminhoLocalWinbonusNaMaquina = caminhoLocalWinbonus.Substring(0, indiceFinalDireratorioJalleVio) + Constantes.CWB.VPATH_WINBONUS;

            return caminhoLocalWinbonusNaMaquina;
        }


        /// <summary>
        /// -1 selects today. The list is Sunday-first, matching DayOfWeek numbering where Sunday is
        /// 0. Any value outside 0–6 makes the indexer throw ArgumentOutOfRangeException.
        /// </summary>
        public static string diaDaSemanaPorExtenso(int diaDaSemanaNumeroInteiro = -1)
        {
            if (diaDaSemanaNumeroInteiro == -1)
            {
                diaDaSemanaNumeroInteiro = (int)DateTime.Now.DayOfWeek;
            }

            List<String> diasDaSemanaPorExtenso = new List<String>();

            diasDaSemanaPorExtenso.Add("Domingo");
            diasDaSemanaPorExtenso.Add("Segunda");
            diasDaSemanaPorExtenso.Add("Terça");
            diasDaSemanaPorExtenso.Add("Quarta");
            diasDaSemanaPorExtenso.Add("Quinta");
            diasDaSemanaPorExtenso.Add("Sexta");
            diasDaSemanaPorExtenso.Add("Sábado");

            String retorno = diasDaSemanaPorExtenso[diaDaSemanaNumeroInteiro];


            return retorno;
        }

        /// <summary>
        /// Toggles the caller's color variable between the dark and light constants and returns it
        /// as an HTML bgcolor attribute fragment. Any value other than the dark one, "" included,
        /// becomes dark, so a caller that keeps one variable across rows gets alternating stripes
        /// starting with dark.
        /// </summary>
        public static string getEstiloTableRowBackgroundColor(ref string tableRowBackgroundColor)
        {
            if (tableRowBackgroundColor.Equals(Constantes.CWB.EST_COR_ESCURA_FUNDO_LINHA_TABELA))
            {
                tableRowBackgroundColor = Constantes.CWB.EST_COR_CLARA_FUNDO_LINHA_TABELA;
            }
            else
            {
                tableRowBackgroundColor = Constantes.CWB.EST_COR_ESCURA_FUNDO_LINHA_TABELA;
            }

            return " bgcolor=\"" + tableRowBackgroundColor + "\" ";
        }

        /// <summary>
        /// método que extrai o prefixo do número para processamento mas envios de SMSs
        /// </summary>
        /// <returns></returns>
        public static string extrairPrefixoTelefone(string numeroTelefone, Constantes.CWB.TipoTelefone tipoTelefone)
        {
            // Returns the area-code digits of a number, or "" when the length does not fit. Only
            // the Fixo type sets a minimum length; for other types it stays 0. That means "55" is
            // dropped from any number of 4 or more chars, yet the final check still expects DDD
            // size plus fixed-number size. Any exception is replaced by a generic message.
            try
            {
                string lRetorno = "";
                int tamanhoParaValidacao = 0;

                //verifica se o tipo do telefone selecionado é de telefone fixo
                if (tipoTelefone == Constantes.CWB.TipoTelefone.Fixo)
                {
                    tamanhoParaValidacao = Constantes.CWB.tntTAM_NUMERO_TEL_FIXO;
                }

                if (numeroTelefone.Length > tamanhoParaValidacao)
                {
                    //verifica se o número tem formatação do código de País
                    if (numeroTelefone.Length >= (tamanhoParaValidacao + 4))
                    {
                        //Faz a remoção do dígito "5" caso exista na forma código do País...
                        if (numeroTelefone.StartsWith("55"))
                            numeroTelefone = numeroTelefone.Substring(2);
                    }
                    //Remove os zeros do início do número
                    numeroTelefone = numeroTelefone.TrimStart('0');

                    //Validado tamanho para número com DDD
                    if (numeroTelefone.Length == Constantes.CWB.tntTAM_DDD + Constantes.CWB.tntTAM_NUMERO_TEL_FIXO)
                    {
                        lRetorno = numeroTelefone.Substring(0, Constantes.CWB.tntTAM_DDD);
                    }
                }
                return lRetorno;
            }
            catch
            {
                throw new Exception("Não foi possível extrair o prefixo do número de telefone.");
            }
        }

        #region Método para remoção de caracteres especiais
        /// <summary>
        /// MÉTODO.
        /// 
        ///   Remove qualquer caracter especial não aceito pelo gerador da 
        ///   documentação de seguros residenciais.
        /// 
        ///////////////////////////////////////////////////////////////////////////////////
        /// Parâmetros (entrada)         :
        /// 
        ///   string texto       : texto a tratar
        ///   boolean aceitaEspaco : flag que imforma se aceita conteúdos separados por espaço
        ///   boolean substituiAcentos : flag que imforma se há necessidade de trocar os caracteres com acentos
        ///                      
        /// </summary>
        /// <returns>
        /// 
        /// Parâmetros de Saída :
        /// 
        ///   string texto : texto sem os caracteres especiais.
        /// 
        /// </returns>
        public static string RemoveCaracteresEspeciais(string texto, bool aceitaEspaco, bool substituiAcentos)
        {
            // Optionally removes accents first, then strips characters outside the allowed set.
            // The set is digits, ASCII letters, the listed accented letters, and ! / ? , . -; null
            // or empty input is returned as is.
            string lRetorno = texto;

            //check for empty text
            if (string.IsNullOrEmpty(lRetorno))
            {
                return lRetorno;
            }

            if (substituiAcentos)
            {
                //remove os acentos
                lRetorno = RemoveAcentos(lRetorno);
            }

            //replace other strange characters with spaces
            string lExpConstruida = @"[^0-9a-zA-ZéúíóáÉÚÍÓÁèùìòàÈÙÌÒÀõãñÕÃÑêûîôâÊÛÎÔÂëÿüïöäËYÜÏÖÄçÇ!/?,.\-]+?";

            if (aceitaEspaco)
            {
                // \s is inserted just before the first ']', that is, into the character class
                // itself, so whitespace joins the allowed set.
                lExpConstruida = lExpConstruida.Insert(lExpConstruida.IndexOf(']'), @"\s");
            }

            lRetorno = Regex.Replace(lRetorno, "[^" + lExpConstruida, string.Empty);

            //return the modified text
            return lRetorno;
        }

        /// <summary>
        /// Método Remove Acentos
        /// <code>
        ///   Substitui os caracteres acentuados por sem acentuação
        /// </code>
        /// </summary>
        public static string RemoveAcentos(string text)
        {
            // Builds the result one character at a time from s_Accents looked up by each char
            // value. null text throws, but RemoveCaracteresEspeciais only calls this after its
            // empty check.
            StringBuilder lretorno = new StringBuilder();
            for (int lPosicao = 0; lPosicao < text.Length; lPosicao++)
            {
                lretorno.Append(s_Accents[text[lPosicao]]);
            }
            return lretorno.ToString();
        }
        #endregion


    }


}
