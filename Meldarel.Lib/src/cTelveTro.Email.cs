/*
 * Gathers static helpers and a few instance methods for a partial class: sending notification
 * e-mail, running an external scheduling executable, turning status and payment codes into text,
 * building SQL text fragments, resolving sibling install folders, and reading or writing policy
 * and quotation rows in SQL Server. Outgoing mail goes down one path: the wrappers enviaEmail,
 * notificarDba, notificarDBA_MalaDireta and Insere_Dados_Propostas_TEx_Nao_Importadas call
 * notificarDBA, which fills fixed SMTP settings and calls enviarEmail, which picks a sender class
 * by port. The instance methods Retorna_ObjetoSeguroBDE and Documento_Origem_do_Endosso open and
 * close the shared conn field themselves, so it must be closed when they are called. GerarInterno
 * instead uses the connection passed to it. Those instance methods also share the
 * cmdConsultaCampos and drConsultaCampos fields.
 */
namespace Meldarel.Lib
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Diagnostics;
    using System.Diagnostics.CodeAnalysis;
    using System.Management;
    using System.Net.Mail;
    using System.Security.Cryptography;
    using System.Text;
    using System.Web;
    using System.Windows.Forms;
    using System.Xml;

    public partial class cTelveTro
    {
        #region ATUALIZAÇÃO

        /// <summary>
        /// Starts the scheduling executable found at pathWinBonus +
        /// arquivoExecutavelUtilitarioDeAgendamento and returns true once the process has been
        /// started; it does not wait for the process to finish. On failure it can send an e-mail
        /// and then rethrows to the caller.
        /// </summary>
        public static bool executarUtilitarioDeAgendamento(
                                                     cTelveTro.Aplicativo aplicativoUtilizado, 
                                                     string pathWinBonus, 
                                                     string connectionString,
                                                     bool ehCloudMELDAREL,
                                                     bool enviarEmailNotificando,
                                                     string aplicativo_utilizado,
                                                     String arquivoExecutavelUtilitarioDeAgendamento)

        {
            bool retorno = false;

            try
            {
                // The path is built by plain concatenation, so pathWinBonus must already end with
                // a folder separator or the check looks for the wrong file.
                if (System.IO.File.Exists(pathWinBonus + arquivoExecutavelUtilitarioDeAgendamento))
                {
                    try
                    {
                        System.Diagnostics.Process.Start(pathWinBonus + arquivoExecutavelUtilitarioDeAgendamento, "");
                        retorno = true;
                    }
                    catch
                    {
                        // Any start failure is replaced by this message, so the original exception
                        // text is not passed on; the outer catch then handles it like the
                        // missing-file case.
                        throw new Exception("Execução manual do utilitário de Agendamento a partir do WebBônus (" + arquivoExecutavelUtilitarioDeAgendamento + ") falhou.");
                    }
                }
                else
                    throw new Exception("Arquivo executável do utilitário de Agendamento (" + arquivoExecutavelUtilitarioDeAgendamento + ") não encontrado na pasta '" + pathWinBonus + "'.");
            }
            catch (Exception ex)
            {
                // notificar DBA
                if (enviarEmailNotificando)
                {
                    // If this notification itself throws, its exception replaces the one about the
                    // executable, and the throw below is never reached.
                    cTelveTro.notificarDBA(connectionString, "[" + aplicativo_utilizado + "] ERRO na execução manual do utilitário de agendamento (" + arquivoExecutavelUtilitarioDeAgendamento + ")",
                                                ex.Message + "\n\nPor favor, realize o download e a atualização manualmente a partir do site WinBônus ou entre em contato com a MELDAREL.",
                                                Meldarel.Lib.Constantes.CWB.EMAIL_DANIEL_MELDAREL, ""/*to fantasia*/,"" /*cc*/, pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL,
                                                true, "", null,
                                                false, "");
                }

                // lança a exceção para a chamada (tela) executar outras providências
                throw ex;
            }

            // Only reached after a successful start; every failure path ends in a throw, not in a
            // false return.
            return retorno;
        }






        #endregion

        #region NOTIFICAR DBA

        /// <summary>
        /// Sends a message through fixed SMTP settings taken from constants, so the caller only
        /// chooses the recipients, subject, body and attachments. The caller's connectionString and
        /// pathWinbonus are passed on to the sender unchanged.
        /// </summary>
        public static void notificarDBA(string connectionString, 
                                        string assunto, string mensagem, 
                                        string to, string fantasia, string cc,
                                        string pathWinbonus,
                                        cTelveTro.Aplicativo aplicacao,
                                        bool ehCloudMELDAREL = false, bool copiarSuporteJalleVio = false, 
                                        string strPathAnexo = "", List<string> listaPathAnexos = null, 
                                        bool copiarDBA = false, string emailDBA = "", bool exibirAssinaturaSuporteJallevio = true)
        {
            // Locals start empty so that they are declared before the try; each one is overwritten
            // from constants before use.
            string host = "";
            int port = 0;
            string login = "";
            string senha = "";
            string from = "";
            string fromFantasia = "";


            try
            {
                // HOST FIXO AMAZON CLOUD
                host = Meldarel.Lib.Constantes.CWB.smtpAMAZON_HOST_CLOUD_MELDAREL;
                port = Meldarel.Lib.Constantes.CWB.smtpAMAZON_PORTA_CLOUD_MELDAREL;
                // O Login do host online é fixo para todo mundo, então, passado a partir do programa
                login = Meldarel.Lib.Constantes.CWB.smtpAMAZON_LOGIN_HOST_CLOUD_MELDAREL_NOVO;
                // The stored password constant goes through Cript before use; the arguments false
                // and 100 are passed as they stand.
                senha = cTelveTro.Cript(Meldarel.Lib.Constantes.CWB.smtpAMAZON_SENHA_HOST_CLOUD_MELDAREL_NOVO, false, 100);
                // O email de DE: está fixo no programa
                from = Meldarel.Lib.Constantes.CWB.smtpAMAZON_FROM_CLOUD_MELDAREL_NOVO;
                // Sender display name that every message from this method carries, whatever the
                // caller passes in fantasia.
                fromFantasia = "WinBônus WEB (AWS)";


                // Always sent with SSL, the MELDAREL layout and HTML. The station name and IP go in
                // the footer only when not running in the cloud.
                cTelveTro.enviarEmail(connectionString, host, port, true, login, senha, from, fromFantasia, to, "", cc,
                    "Dba", "", "", assunto, mensagem,
                    true, exibirAssinaturaSuporteJallevio, !ehCloudMELDAREL, true, pathWinbonus, aplicacao, strPathAnexo, listaPathAnexos,
                    false, "", "", 1, copiarSuporteJalleVio, "WinBônus WEB (GMail)", copiarDBA, emailDBA, "Dba");
            }
            catch (Exception ex)
            {
                // Any failure while preparing or sending is rewrapped with this prefix;
                // enviarEmail already adds the same prefix, so the final text can contain it
                // twice.
                throw new Exception("Não foi possível notificar o(s) erro(s) ao DBA.\nErro: " + ex.Message);
            }

        }


        /// <summary>
        /// Sends to the given recipients with no connection string and no path, and reports failure
        /// only as false instead of throwing.
        /// </summary>
        public static bool enviaEmail(string assunto, string corpo_msg, string destinatarios)
        {
            try
            {
                // Email para a MELDAREL
                cTelveTro.notificarDBA("", assunto, corpo_msg,
                                        destinatarios,
                                        "", "", "",
                                        Aplicativo.ApiIntegracaoWinbonusMySeg,
                                        false);
                // True means only that notificarDBA returned without throwing.
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Resolves the connection string from the current working directory, then sends the
        /// subject and message to a fixed recipient.
        /// </summary>
        public static bool notificarDba(string argAssunto, string argMensagem, bool notificarCliente, bool notificarWB)
        { 
            try
            {
                string _connectionString = "";
                string emailsDeDestino = "";
                // Uses the process's current directory, which depends on how the host was started,
                // not on where the assembly lives.
                string pathWinbonus = System.IO.Directory.GetCurrentDirectory();
                pathWinbonus.Replace(@"\", "/");
                pathWinbonus += "/";
                string dbFileName = "";
                bool ehCloudMELDAREL = false;

                // getConnectionString swallows its own errors, so _connectionString can still be
                // empty here and the send goes ahead anyway.
                cTelveTro.getConnectionString(out _connectionString, pathWinbonus, out dbFileName, out ehCloudMELDAREL);

                // E-mail(s) para onde será enviado esta notificação (hardcoded)
                emailsDeDestino = Meldarel.Lib.Constantes.CWB.EMAIL_DANIEL_MELDAREL + ";";
                emailsDeDestino = "notificacao@fornecedor.example";

                // envia o e-mail, notificando o WINBONUS (de todos os erros que deseja notificar
                cTelveTro.notificarDBA(_connectionString, argAssunto, argMensagem, emailsDeDestino, "", "", pathWinbonus, cTelveTro.Aplicativo.ApiIntegracaoWinbonusMySeg, ehCloudMELDAREL, false, "", null, false, "");

                // Both the normal path and the catch return true, so the result does not tell
                // callers whether the mail was sent.
                return true;
            }
            catch (Exception)
            {
                return true;
            }

        }

        #region email DBA

        /// <summary>
        /// Returns the DBA address read through CControles with a further address appended after a
        /// semicolon, for use as a multi-recipient list.
        /// </summary>
        public static string getEmailDba(string _connectionString)
        {
            try
            {
                CControles dadosControle = new CControles(_connectionString);

                // monta o(s) e-mail(s) do DBA vigorante no WebBônus -- acrescenta Winbonus (e-mail da empresa deve constar com CC)
                string emailDBA = dadosControle.getEmailDBA() + ";" + "winbonus@fornecedor.example";

                // Example: if getEmailDBA returns "a@x" the result is "a@x;" followed by the fixed
                // address.
                return emailDBA;
            }
            catch (Exception)
            {
                // On any failure the literal "INSUCESSO" is returned in place of an address, so
                // callers must test for it before using the value as a recipient.
                return "INSUCESSO";
            }

        }
        #endregion

        /// <summary>
        /// Fills the connection string, database file name and cloud flag from the validator or the
        /// ini file under caminho_winbonus.
        /// </summary>
        public static void getConnectionString(out string _connectionString, string caminho_winbonus, out string dbFileName, out Boolean ehCloudMELDAREL)
        {
            // Out parameters get defaults first so they are assigned even when the lookup below
            // throws.
            _connectionString = "";
            dbFileName = "";
            ehCloudMELDAREL = false;

            // Any exception is swallowed, so a failed lookup leaves _connectionString empty and
            // callers must check it before opening a connection.
            try
            {
                // CASO 0: montando conexão a partir de informações no validador
                CArquivoValidadorCloudMELDAREL validador = new CArquivoValidadorCloudMELDAREL();
                
                // método único para ler dados do validador ou do arquivo winbonus.ini
                _connectionString = getConnectionString_From_Validador_Ou_Ini(
                                                                                caminho_winbonus,
                                                                                out dbFileName,
                                                                                out ehCloudMELDAREL,
                                                                                validador
                                                                             );
            }
            catch (Exception)
            {
            }
        }
        #endregion

        /// <summary>
        /// Chooses an SMTP sender implementation by port, sets the calling application on it, and
        /// hands all other arguments through to that sender's notificarDBA.
        /// </summary>
        public static void enviarEmail(
                                 string connectionString,
                                 string host, int port,
                                 bool habilitarSSL, string login, string senha,
                                 string from, string fromFantasia,
                                 string to, string toFantasia,
                                 string cc, string fantasiaCC,
                                 string bcc, string fantasiaBCC,
                                 string assunto, string mensagem,
                                 bool usarLayoutMELDAREL, bool exibirAssinaturaSuporteJallevio, bool exibirNomeEstacao_IP_NoRodape, bool formatoHTML, 
                                 string pathWinbonus,
                                 cTelveTro.Aplicativo aplicacao,
                                 string strPathAnexo = "", List<string> listaPathAnexos = null,
                                 bool envioEmailWebMalaDireta = false, string pathImagensMala = "", string pathImagensForaPastaWB_MALA = "", 
                                 int numTentativasEnvio = 1, 
                                 bool copiarSuporteJalleVio = false, string fantasiaSuporteJallevio = "",
                                 bool copiarDBA = false, string emailDBA = "", string fantasiaDBA = "", string replyTo = ""
                                 )
        {
            // exceptions lançadas pela chamada WinBonus

            try
            {
                // Port 465 selects CMensageiroSMTP_TLS; any other port, such as 587 or 25, selects
                // CMensageiroSMTP_SSL_Ou_Simples. habilitarSSL is passed on to either one.
                Meldarel.Lib.IEnviarMensagemSMTP enviaEmail;
                if (port != 465)
                {
                    enviaEmail = new CMensageiroSMTP_SSL_Ou_Simples();
                }
                else
                {
                    enviaEmail = new CMensageiroSMTP_TLS();
                }

                (enviaEmail as CMensageiroSMTP).Aplicacao = aplicacao;
                // The "as" cast just above yields null if the chosen class does not derive from
                // CMensageiroSMTP; the resulting NullReferenceException is caught and rewrapped
                // below.
                enviaEmail.notificarDBA(connectionString, host, port, habilitarSSL, login, senha,
                                        from, fromFantasia,
                                        to, toFantasia,
                                        cc, fantasiaCC,
                                        bcc, fantasiaBCC,
                                        assunto, mensagem,
                                        usarLayoutMELDAREL, exibirAssinaturaSuporteJallevio, exibirNomeEstacao_IP_NoRodape, formatoHTML, 
                                        pathWinbonus,
                                        numTentativasEnvio,
                                        envioEmailWebMalaDireta, pathImagensMala, pathImagensForaPastaWB_MALA, 
                                        strPathAnexo, listaPathAnexos,
                                        copiarSuporteJalleVio, fantasiaSuporteJallevio, copiarDBA, emailDBA, fantasiaDBA, replyTo);

            }
            catch (Exception ex)
            {
                // Every sender error reaches callers as a plain Exception with this prefix; the
                // original exception object is not kept as InnerException.
                throw new Exception("Não foi possível notificar o(s) erro(s) ao DBA.\nErro: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps a document status code to its display text by comparing against three constants and
        /// throws on any other code.
        /// </summary>
        public static string status_Extenso(string argStatus)
        { 

            string retorno = "";

            // The argument is upper-cased before comparing, so "p" and "P" are treated alike; a
            // null argument throws NullReferenceException here.
            argStatus = argStatus.ToUpper();
            if (argStatus.Equals(Meldarel.Lib.Constantes.CWB.STATUS_DOC_DOCUMENTO))
                retorno = Meldarel.Lib.Constantes.CWB.STR_DOCUMENTO;
            else if (argStatus.Equals(Meldarel.Lib.Constantes.CWB.STATUS_DOC_PROPOSTA))
                retorno = Meldarel.Lib.Constantes.CWB.STR_PROPOSTA;
            else if (argStatus.Equals(Meldarel.Lib.Constantes.CWB.STATUS_DOC_RASCUNHO))
                retorno = Meldarel.Lib.Constantes.CWB.STR_RASCUNHO;
            else
                throw new Exception("Não foi possível determinar o extenso do status de sigla '" + argStatus + "'.");

            return retorno;
        }

        /// <summary>
        /// Maps a one-letter payment code to its Portuguese label; matching is case-sensitive, so
        /// lower-case codes throw.
        /// </summary>
        public static string formaPagamento_Extenso(string argSiglaFormaPagto)
        {
            string retorno = "";

            switch (argSiglaFormaPagto)
            {
                case "C": retorno = "Cheque"; break;
                case "B": retorno = "Bloqueto Bancário"; break;
                case "R": retorno = "Cartão de Crédito"; break;
                case "A": retorno = "Débito Automático"; break;
                case "P": retorno = "Dépósito CC"; break;
                case "D": retorno = "Dinheiro"; break;
                case "L": retorno = "Leasing"; break;
                // "N" is a known code that maps to an empty label, unlike unknown codes, which
                // throw.
                case "N": retorno = ""; break;
                // A null argument also lands here and throws with an empty code in the message.
                default:
                    throw new Exception("Não foi possível determinar o extenso da forma de pagamento de código '" + argSiglaFormaPagto + "'.");
            }

            return retorno;
        }

       
        /// <summary>
        /// Returns the insured-object text for a proposal, or "VÁRIOS - " plus the line-of-business
        /// name when several items qualify. Through TipoModItem it also returns the modification
        /// description when argEhApolice is false.
        /// </summary>
        public string Retorna_ObjetoSeguroBDE(string Apolice, out string TipoModItem, bool argEhApolice)
        {

            //VERIFICA SE EXISTE APÓLICE PARA A PROPOSTA

            string Objeto;

            // The first SELECT keeps the proposal's normal items that are not marked altered or
            // excluded by a pending ('P'), non-cancelled ('N') document of type 'E' linked through
            // apoe_num_proposta_orig, or all of them when no such document exists. The UNION ALL
            // adds altered or included items from those linked documents.
            string query_item = "SELECT apoeit_sequencial,apoeit_objeto_seguro, tpmod_descricao, r.ram_fantasia FROM apolice_elem_itens aei " +
                                    "LEFT OUTER JOIN tipo_mod_endosso tme ON (aei.tpmod_sequencial = tme.tpmod_sequencial), ramos r " +
                                    "WHERE aei.ramo = r.ramo " +
                                    "  and  (aei.apoe_num_proposta = @" + Meldarel.Lib.Constantes.CWB.parAPOE_NUM_PROPOSTA + 
                                    "  and  aei.apoeit_tipo = " + cTelveTro.QuotedStr(Meldarel.Lib.Constantes.CWB.ITEM_TIPO_NORMAL) +
                                    "   and  (NOT EXISTS (SELECT 1 FROM apolice_elem_itens aei2" +
                                    "                    WHERE apoe_num_proposta IN (SELECT ae.apoe_num_proposta " +
                                    "                                               FROM apolices_elem ae" +
                                    "                                               WHERE ae.apoe_num_proposta_orig = @" + Meldarel.Lib.Constantes.CWB.parAPOE_NUM_PROPOSTA + 
                                    "                                               AND apoe_tipo_documento = " + cTelveTro.QuotedStr("E") +
                                    "                                              AND apoe_status = " + cTelveTro.QuotedStr("P") +
                                    "                                              AND apoe_cancelada = " + cTelveTro.QuotedStr("N") + " )" +
                                    "                   AND aei2.apoeit_sequencial = aei.apoeit_sequencial" +
                                    "                   AND apoeit_tipo IN (" + cTelveTro.QuotedStr(Meldarel.Lib.Constantes.CWB.ITEM_TIPO_ALTERADO) + "," +
                                    cTelveTro.QuotedStr(Meldarel.Lib.Constantes.CWB.ITEM_TIPO_EXCLUIDO) + ") )" +

                                    "        OR EXISTS (SELECT 1 FROM apolices_elem ae" +
                                    "                   WHERE ae.apoe_num_proposta_orig = @" + Meldarel.Lib.Constantes.CWB.parAPOE_NUM_PROPOSTA + 
                                    "                   AND apoe_tipo_documento = " + cTelveTro.QuotedStr("E") +
                                    "                   AND apoe_status = " + cTelveTro.QuotedStr("P") +
                                    "                   AND apoe_cancelada = " + cTelveTro.QuotedStr("N") +
                                    "                   HAVING COUNT(apoe_num_proposta)=0)" +
                                                                "       )" +
                              " )" +
                             " UNION ALL SELECT apoeit_sequencial, apoeit_objeto_seguro, tpmod_descricao, r.ram_fantasia FROM apolice_elem_itens aei" +
                             "          LEFT OUTER JOIN tipo_mod_endosso tme ON (aei.tpmod_sequencial = tme.tpmod_sequencial), ramos r WHERE aei.ramo = r.ramo" +
                             "       and" +
                             "       apoe_num_proposta IN (SELECT apoe_num_proposta" +
                             "                             FROM apolices_elem" +
                             "                             WHERE apoe_num_proposta_orig = @" + Meldarel.Lib.Constantes.CWB.parAPOE_NUM_PROPOSTA + 
                             "                             AND apoe_tipo_documento = " + cTelveTro.QuotedStr("E") +
                             "                            AND apoe_status = " + cTelveTro.QuotedStr("P") +
                             "                            AND apoe_cancelada = " + cTelveTro.QuotedStr("N") + " )" +
                             "  AND apoeit_tipo IN (" + cTelveTro.QuotedStr(Meldarel.Lib.Constantes.CWB.ITEM_TIPO_ALTERADO) + "," +
                             cTelveTro.QuotedStr(Meldarel.Lib.Constantes.CWB.ITEM_TIPO_INCLUIDO) + ")" +
                             "  ORDER BY apoeit_sequencial ";



            // Opens the shared conn field; if it is already open, this throws before the finally
            // below can close it.
            conn.Open();

            SqlDataAdapter da_item = new SqlDataAdapter(query_item, conn);
            // Uses the longer timeout constant meant for the mail-merge run, because this query
            // has several nested subqueries.
            da_item.SelectCommand.CommandTimeout = Meldarel.Lib.Constantes.CWB.TIMEOUT_SQLCOMMAND_WEB_MALA_DIRETA;
            DataSet ds_item = new DataSet();


            try
            {
                // The same parameter appears several times in the query text and is bound once
                // here, so all uses share one value.
                da_item.SelectCommand.Parameters.AddWithValue("@" + Meldarel.Lib.Constantes.CWB.parAPOE_NUM_PROPOSTA, Apolice);
                da_item.Fill(ds_item, "Item");

                TipoModItem = "";
                // Example: three matching rows give "VÁRIOS - " plus ram_fantasia of the first
                // row, which is the lowest apoeit_sequencial because of the ORDER BY.
                if (ds_item.Tables["Item"].Rows.Count > 1)
                {
                    if (!argEhApolice)
                        TipoModItem = "Várias Modificações";

                    Objeto = "VÁRIOS - " + ds_item.Tables["Item"].Rows[0]["ram_fantasia"].ToString();
                }
                else
                {
                    // With exactly one row its fields are used directly; with zero rows Rows[0]
                    // throws IndexOutOfRangeException, and the finally still closes conn.
                    if (!argEhApolice)
                        TipoModItem = ds_item.Tables["Item"].Rows[0]["tpmod_descricao"].ToString();

                    Objeto = ds_item.Tables["Item"].Rows[0][Meldarel.Lib.Constantes.CWB.fldAPOEIT_OBJETO_SEGURO].ToString();
                }
                return Objeto;
            }
            finally
            {
                // The dataset, adapter and connection are released here whether the read succeeded
                // or threw.
                ds_item.Dispose();
                da_item.Dispose();
                conn.Close();
            }
        }

        /// <summary>
        /// Returns one column, either the proposal number or the policy number, of the
        /// apolices_elem row for the given proposal, or "" when none exists.
        /// </summary>
        public string Documento_Origem_do_Endosso(string argAPOE_NUM_PROPOSTA, string argRetorno)
        {
            // validando o que deseja retornar (no caso, um de dois campos é permitido)
            if (argRetorno.ToUpper() != Meldarel.Lib.Constantes.CWB.fldAPOE_NUM_PROPOSTA.ToUpper() &&
                argRetorno.ToUpper() != Meldarel.Lib.Constantes.CWB.fldAPOE_NUM_APOLICE.ToUpper())
            {
                // Only the two allowed field names get through this check; argRetorno is later
                // written straight into the SELECT list, so the check limits what that text can
                // be.
                throw new Exception("Passagem inválida de Parâmetros - (cTelveTro - método Documento_Origem_do_Endosso)");
            }

            // Opens the shared conn field, so it must be closed beforehand; the outer finally
            // closes it again.
            conn.Open();

            try
            {
                //para receber o parâmetro da proposta, que é também retorno
                cmdConsultaCampos = new SqlCommand();
                try
                {

                    cmdConsultaCampos.Connection = conn;
                    cmdConsultaCampos.CommandTimeout = Meldarel.Lib.Constantes.CWB.TIMEOUT_SQLCOMMAND;

                    cmdConsultaCampos.CommandText = "SELECT " + argRetorno + " FROM apolices_elem " +
                                                    "WHERE apoe_num_proposta = @apoe_num_proposta ";

                    cmdConsultaCampos.Parameters.AddWithValue("@" + Meldarel.Lib.Constantes.CWB.parAPOE_NUM_PROPOSTA, argAPOE_NUM_PROPOSTA);

                    // Only the first row is read, so when several rows share the proposal number
                    // the value comes from whichever row the server returns first.
                    drConsultaCampos = cmdConsultaCampos.ExecuteReader();
                    try
                    {
                        drConsultaCampos.Read();
                        // HasRows is tested after Read; when no row exists Read returns false and
                        // the method returns "" without touching the indexer.
                        if (drConsultaCampos.HasRows)
                            return drConsultaCampos[argRetorno].ToString();
                        else
                            return "";
                    }
                    finally
                    {
                        drConsultaCampos.Close();
                        drConsultaCampos.Dispose();
                    }
                }
                finally { cmdConsultaCampos.Dispose(); }
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Appends an internal note for a proposal under the next apoe_seq number, using the
        /// caller's connection and optional transaction. It returns true or throws.
        /// </summary>
        public bool GerarInterno(string Apolice, string Msg, string usuario, SqlConnection conn, SqlTransaction transacao = null)
        {
            

            try
            {
                // recuperando último número de interno DA PROPOSTA (apoe_seq PRIMARY KEY da tabela 'apolice_elem_interno')
                this.cmdConsultaCampos = new SqlCommand("select 1 + isnull (max (apoe_seq), 0) as maior " +
                                                        "from apolice_elem_interno " +
                                                        "where apoe_num_proposta = @apoe_num_proposta", conn);
                this.cmdConsultaCampos.Parameters.AddWithValue("@apoe_num_proposta", Apolice);
                int maiorApoeSeq;


                try
                {
                    // When the caller's connection has an open transaction, SqlCommand requires
                    // that transaction to be set on the command, so it must be passed in whenever
                    // one is active.
                    if (transacao != null)
                        this.cmdConsultaCampos.Transaction = transacao;

                    this.drConsultaCampos = this.cmdConsultaCampos.ExecuteReader();

                    if (!this.drConsultaCampos.HasRows)
                    {
                        maiorApoeSeq = 1;
                    }
                    else
                    {
                        this.drConsultaCampos.Read();
                        // The direct int cast requires the server to return the expression as an
                        // int; a bigint or decimal column would make the cast throw
                        // InvalidCastException.
                        maiorApoeSeq = (int)this.drConsultaCampos["maior"];
                    }
                }
                finally
                {
                    // fecharDataObjects receives the reader and command so the reader is closed
                    // before the insert runs on the same connection.
                    fecharDataObjects(this.drConsultaCampos, this.cmdConsultaCampos);
                }


                // The sequence number is concatenated into the SQL as a literal, while the user
                // and note text go in as parameters; int_data comes from the server clock through
                // getdate().
                this.cmdInsereCampos = new SqlCommand("insert into apolice_elem_interno " +
                                                      "(apoe_num_proposta, " +
                                                      "apoe_seq, " +
                                                      "int_usuario, " +
                                                      "int_data, " +
                                                      "int_obsinterno, " +
                                                      "int_log_sistema) " +
                                                      "select @apoe_num_proposta, " +
                                                      maiorApoeSeq + ", " +
                                                      "@int_usuario, getdate (), " +
                                                      "@int_obsinterno, " +
                                                      cTelveTro.QuotedStr(Meldarel.Lib.Constantes.CWB.SIM) + " ", conn);
                this.cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", Apolice);
                this.cmdInsereCampos.Parameters.AddWithValue("@int_usuario", usuario);
                this.cmdInsereCampos.Parameters.AddWithValue("@int_obsinterno", Msg);


                try
                {
                    // The insert needs the same transaction as the read above so that both steps
                    // commit or roll back together.
                    if (transacao != null)
                        this.cmdInsereCampos.Transaction = transacao;

                    this.cmdInsereCampos.ExecuteNonQuery();
                }
                finally
                {
                    this.cmdInsereCampos.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Rethrows to the caller; no rollback happens here, so the caller owns the
                // transaction outcome.
                throw ex;
            }

            return true;
        }


        /// <summary>
        /// Builds a mail-merge notification by choosing a subject and putting a dated heading in
        /// front of the body, then sends it through notificarDBA with the mail-merge application
        /// value.
        /// </summary>
        public static void notificarDBA_MalaDireta(string connectionString,
                                                    string assunto, string mensagem,
                                                    string to, string fantasia, string cc,
                                                    char tipoMalaDireta, int numDiasAntecipacao,
                                                    string pathWinbonus,
                                                    bool ehCloudMELDAREL = false, 
                                                    bool copiarSuporteJalleVio = false,
                                                    bool copiarDBA = false, string emailDBA = "")
        {

            // The feedback subject constant is matched after trimming both sides, and the subject
            // is replaced by one that names the recipient's fantasia.
            if (assunto.Trim().Equals(Meldarel.Lib.Constantes.CWB.strASSUNTO_EMAIL_FEEDBACK_EMAIL.Trim()))
            {
                assunto = "[Web Mala Direta] Feedback de envio - " + fantasia;
            }
            else
            {
                // Every other subject gets the fixed prefix added directly in front, with no
                // separator inserted.
                assunto = "WEB MALA DIRETA" + assunto;
                // The heading date is today plus numDiasAntecipacao as dd/MM: with 3 days on 10
                // March it reads 13/03, and a negative value gives an earlier date. Types other
                // than R, A, E, H and P leave the message unchanged.
                if (tipoMalaDireta == 'R')
                    mensagem = "<br>Segurados com avisos de Renovações enviados no dia " +
                               System.DateTime.Now.AddDays(numDiasAntecipacao).ToString("dd/MM") +
                               "<br>" + mensagem;
                else if (tipoMalaDireta == 'A')
                    mensagem = "<br>Aniversariantes do dia " + System.DateTime.Now.AddDays(numDiasAntecipacao).ToString("dd/MM") +
                               "<br>" + mensagem;
                else if (tipoMalaDireta == 'E')
                    mensagem = "<br>Documentos efetivados no dia " + System.DateTime.Now.AddDays(numDiasAntecipacao).ToString("dd/MM") +
                               "<br>" + mensagem;
                else if (tipoMalaDireta == 'H')
                    mensagem = "<br>Habilitações com vencimento no dia " + System.DateTime.Now.AddDays(numDiasAntecipacao).ToString("dd/MM") +
                               "<br>" + mensagem;
                else if (tipoMalaDireta == 'P')
                    mensagem = "<br>Parcelas a Vencer no dia " + System.DateTime.Now.AddDays(numDiasAntecipacao).ToString("dd/MM") +
                               "<br>" + mensagem;
            }

            // copiarDBA and emailDBA are passed through, while the support-copy argument is passed
            // as false here.
            cTelveTro.notificarDBA(connectionString, assunto, mensagem,
                                    to, fantasia, cc, pathWinbonus, cTelveTro.Aplicativo.WebMalaDireta, ehCloudMELDAREL, false, "", 
                                    null, copiarDBA, emailDBA);

        }

        /// <summary>
        /// Converts the string to UTF-8 bytes and returns the text produced by
        /// Base64Encoder.GetEncoded.
        /// </summary>
        public static string EncodeTo64(string toEncode)
        {
            byte[] toEncodeAsBytes = System.Text.Encoding.UTF8.GetBytes(toEncode);
            Base64Encoder encoder = new Base64Encoder(toEncodeAsBytes);
            System.Text.StringBuilder encodedData = new System.Text.StringBuilder();
            encodedData.Append(encoder.GetEncoded());
            return encodedData.ToString();
        }

        /// <summary>
        /// Reverses EncodeTo64: Base64Decoder turns the characters into bytes, which are read back
        /// as UTF-8 text.
        /// </summary>
        public static string DecodeFrom64(string encodedData)
        {
            char[] encodedDataAsBytes = encodedData.ToCharArray();
            Base64Decoder decoder = new Base64Decoder(encodedDataAsBytes);
            System.Text.StringBuilder decodedData = new System.Text.StringBuilder();
            byte[] toDecodeAsBytes = decoder.GetDecoded();
            decodedData.Append(System.Text.Encoding.UTF8.GetChars(toDecodeAsBytes));
            return decodedData.ToString();
        }


        /// <summary>
        /// Checks whether the given CPF/CNPJ matches the one stored in the controles table and
        /// returns true on a match.
        /// </summary>
        public static bool validaCpfCnpjNaControles(string argConnectionString, string argCpfCnpj)
        {
            SqlConnection conn = new SqlConnection(argConnectionString);
           
            try
            {
                // Opens its own connection from argConnectionString, separate from the instance
                // conn field; the finally disposes it.
                conn.Open();

                using (SqlCommand cmdConsultaCampos = new SqlCommand("select cnpj_cpf from controles", conn))
                {
                    SqlDataReader drConsultaCampos = cmdConsultaCampos.ExecuteReader();
                    // Only the first row of controles is compared; if the table is empty, Read
                    // returns false and the indexer below throws, which is wrapped in the catch.
                    drConsultaCampos.Read();
                    // Only slashes and hyphens are removed from the stored value, so stored dots
                    // remain and the argument must match that form.
                    string cnpj_cpf = drConsultaCampos["cnpj_cpf"].ToString().Replace("/", "").Replace("-", "");
                    drConsultaCampos.Close();
                    drConsultaCampos.Dispose();

                    // Leading zeros are ignored on both sides: "00123" and "123" compare equal.
                    if (argCpfCnpj.TrimStart('0') == cnpj_cpf.TrimStart('0'))
                        return true;
                    else
                        return false;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Erro ao validar Cnpj ou Cpf do Xml. Erro: " + ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Returns the path of a folder named WINBONUS beside the application's folder, ending with
        /// the same separator the path uses.
        /// </summary>
        public static string getCaminhoAplicacaoWINBONUS(bool argWindowsForms = false)
        {
            string retorno;

            // In web mode HttpContext.Current must exist, so this throws when called outside a
            // request.
            if (!argWindowsForms)
                retorno = HttpContext.Current.Server.MapPath("~/");
            else
                retorno = Application.StartupPath;

            // MapPath("~/") ends with a separator, so dropping the last character makes the loop
            // find the parent's separator. For example "C:\sites\app\" becomes "C:\sites\app",
            // then "C:\sites\", and the result is "C:\sites\WINBONUS\".
            retorno = retorno.Substring(0, retorno.Length - 1);

            // Walks back from the end to the last backslash or slash, which the result ends with. The
            // loop ends only through the break, so a path with neither makes Substring throw once i drops below zero.
            for (int i = retorno.Length - 1; i < retorno.Length; i--)
            {
                if (retorno.Substring(i, 1) == "\\" || retorno.Substring(i, 1) == "/")
                {
                    retorno = retorno.Substring(0, i + 1);
                    break;
                }
            }

            // The separator found last is reused, so a path using "/" yields a result ending in
            // "/".
            return retorno + "WINBONUS" + retorno.Substring(retorno.Length - 1);
        }


        /// <summary>
        /// Returns the path of a folder named JALLEVIO beside the application's folder, in web or
        /// Windows Forms mode.
        /// </summary>
        public static string getCaminhoJALLEVIO(bool argWindowsForms = false)
        {
            string retorno;

            // Application.StartupPath has no trailing separator, so the strip below only shortens
            // the last folder name and the loop still stops at its parent: "C:\prog\bin" leads to
            // "C:\prog\JALLEVIO\".
            if (!argWindowsForms)
                retorno = HttpContext.Current.Server.MapPath("~/");
            else
                retorno = Application.StartupPath;

            // Same sibling-folder rule as getCaminhoAplicacaoWINBONUS, ending in "JALLEVIO\"
            // instead.
            retorno = retorno.Substring(0, retorno.Length - 1);

            for (int i = retorno.Length - 1; i < retorno.Length; i--)
            {
                if (retorno.Substring(i, 1) == "\\" || retorno.Substring(i, 1) == "/")
                {
                    retorno = retorno.Substring(0, i + 1);
                    break;
                }
            }

            return retorno + "JALLEVIO" + retorno.Substring(retorno.Length - 1);
        }

        /// <summary>
        /// Returns SQL text, not a value: it wraps the column or expression in nested REPLACE calls
        /// that remove '.', ',', '-' and '/'.
        /// </summary>
        public static string UIC_Tira_Separadores(string ArgCampo)
        {
           
            // ArgCampo is written into the SQL unchanged, so it must be a column name or SQL
            // expression, not user-entered data.
            string result = " replace (replace (replace (replace (" + ArgCampo + ", '.', ''), ',', ''), '-', ''), '/', '') ";
            
            return result;
        }

        /// <summary>
        /// Builds nested REPLACE calls for any list of characters, one REPLACE per entry.
        /// </summary>
        public static string UIC_Tira_Separadores(string argCampo, string[] caracteresParaRemocao)
        {
            try
            {
                // An empty array throws; a null array throws NullReferenceException on Length,
                // which is rethrown by the catch.
                if (caracteresParaRemocao.Length <= 0)
                {
                    throw new Exception("Método UIC_Tira_Separadores: nenhum caracter informado para remoção.");
                }

                string strRetorno = "";
                string strComplemento = "";
                // Example with {".", "-"}: the result is " replace (  replace ( campo, '.' , '') ,
                // '-' , '') ", so the first entry is removed by the innermost call.
                foreach (string caracter in caracteresParaRemocao)
                {
                    strRetorno += " replace ( ";
                    // Each entry goes inside single quotes unescaped, so an entry that contains a
                    // quote breaks the generated SQL.
                    strComplemento += ", '" + caracter + "' , '') ";
                }

                string result = strRetorno + argCampo + strComplemento;

                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// Subtracts decremento from every character code and joins the results; "345" with
        /// decremento 2 gives "123".
        /// </summary>
        public static string Desembaralha_CPFCNPJ(string argCPFCNPJ_Embralhado, int decremento)
        {
            string strRetorno = "";

            for (int i = 0; i < argCPFCNPJ_Embralhado.Length; i++)
            {
                strRetorno = strRetorno + Convert.ToString((char)(argCPFCNPJ_Embralhado[i] - decremento));
            }


            return strRetorno;

        }

        /// <summary>
        /// Linear search for an exact, case-sensitive ordinal match; stops at the first hit.
        /// </summary>
        public static bool ProcuraArray(string[] Arr, string Texto)
        {
            bool found = false;
            for (int j = 0; j <= Arr.Length - 1; j++)
            {
                // A null element throws NullReferenceException on ToString before the comparison.
                if (Arr[j].ToString().Equals(Texto))
                {
                    found = true;
                    break;
                }
            }
            return found;
        }

        /// <summary>
        /// Optionally e-mails an integration error for a quotation, then replaces that quotation's
        /// row in apolices_tex_nao_importadas. Notification errors are ignored; database errors are
        /// thrown.
        /// </summary>
        public static bool Insere_Dados_Propostas_TEx_Nao_Importadas(string argConnectionString, string argIdCotacao, string argMsg, 
                                                                     string argXml, string argTipo, int argTentativas, string argMsgTecnica = "", bool ehCloudMELDAREL = false)
        {

            // considerando o configurado na constante referente ao limite para tentativas de integração para uma mesma cotação, notifica a MELDAREL por e-mail
            try
            {
                // Notifications stop once argTentativas exceeds the maximum-attempts constant, but
                // the row below is still written.
                if (argTentativas <= Meldarel.Lib.Constantes.CWB.NUM_MAX_TENTATIVAS_INTEGRACAO_MESMA_COTACAO)
                {
                    // Mail goes out on the first attempt and then every 20th: argTentativas 0, 19,
                    // 39 match, which are attempts 1, 20 and 40.
                    if (argTentativas == 0 || (argTentativas + 1) % 20 == 0)
                    {
                        // Apenas os erros de integração - Tipo "T" são notificados via e-mail
                        if (argTipo == "T")
                        {
                            string assunto = "Ocorreu um erro ";
                            string mensagem = "<br>Erro: " + argMsg;

                            if (!argMsgTecnica.Equals(""))
                            {
                                assunto += "Técnico ";
                                mensagem += "<br>Erro Técnico: " + argMsgTecnica;
                            }
                            assunto += "no WebServiceMELDAREL";

                            mensagem += "<br>";

                            // The attempt shown is one-based; argTentativas 19 gives "[Cotação X -
                            // Tentativa 20]".
                            assunto += " [Cotação " + argIdCotacao + " - Tentativa " + (argTentativas + 1);
                            mensagem += "<br>Cotação: " + argIdCotacao;

                            mensagem += "<br>Nº de Tentativas de Integração: " + (argTentativas + 1) + "<br>";

                            // Marked as last once the one-based attempt reaches the
                            // maximum-attempts constant.
                            if ((argTentativas + 1) >= Meldarel.Lib.Constantes.CWB.NUM_MAX_TENTATIVAS_INTEGRACAO_MESMA_COTACAO)
                            {
                                assunto += " - ÚLTIMA TENTATIVA";
                            }

                            assunto += "]";

                            // para alguns erros não copia o WINBONUS
                            bool copiarSuporteJallevio =
                                                    !mensagem.ToLower().Contains("timeout")
                                                    && !mensagem.ToLower().Contains("a network-related") //para ERRO DE REDE
                                                    && !mensagem.ToLower().Contains("deadlock");


                            // Positionally, copiarSuporteJallevio fills notificarDBA's copiarDBA
                            // argument, while copiarSuporteJalleVio there is passed as false.
                            cTelveTro.notificarDBA(argConnectionString, assunto, mensagem,
                                                    Meldarel.Lib.Constantes.CWB.EMAIL_WINBONUS, "", "", "", cTelveTro.Aplicativo.WebServiceMELDAREL, ehCloudMELDAREL,
                                                    false, "", null, copiarSuporteJallevio);

                        }
                    }
                }
            }
            catch
            {
                // Mesmo dando exception aqui, continua rotina (não trata erro - não executa commit/rollback e resultado será checado na web)
            }
                        

            // Insere no banco, apesar de erros de conexão ou programa





            SqlConnection conn = new SqlConnection(argConnectionString);
            
            try
            {
                // Both messages are cut to their first 255 characters before insertion; a null
                // argMsg or argMsgTecnica throws here and is wrapped by the catch.
                if (argMsg.Length > 255)
                {
                    argMsg = argMsg.Substring(0, 255);
                }

                if (argMsgTecnica.Length > 255)
                {
                    argMsgTecnica = argMsgTecnica.Substring(0, 255);
                }

                conn.Open();

                SqlCommand cmd = new SqlCommand();
                cmd.Connection = conn;
                cmd.CommandTimeout = Meldarel.Lib.Constantes.CWB.TIMEOUT_SQLCOMMAND;

                //antes de inserir, deleta a cotação com erro (pois é a mesma)

                cmd.CommandText =   "DELETE FROM apolices_tex_nao_importadas where apoe_id_cotacao_tex = @idcotacao" +
                                    
                                    " INSERT INTO apolices_tex_nao_importadas (apoe_id_cotacao_tex, apoetni_data, apoetni_status, apoetni_tipo, apoetni_num_tentativas, apoetni_erro, apoetni_erro_tecnico, apoetni_xml) " +
                                             "VALUES (@idcotacao, @data, @status, @tipo, @tentativas, @erro, @erro_tecnico, @xml)";
                    
                cmd.Parameters.AddWithValue("@idcotacao", argIdCotacao);
                // Formatting and parsing the current time with seconds precision drops the
                // fractional seconds from the stored date.
                cmd.Parameters.AddWithValue("@data", System.DateTime.ParseExact(System.DateTime.Now.ToString("dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture), "dd/MM/yyyy HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
                cmd.Parameters.AddWithValue("@status", "N");
                cmd.Parameters.AddWithValue("@erro", argMsg);
                cmd.Parameters.AddWithValue("@xml", argXml);
                cmd.Parameters.AddWithValue("@tipo", argTipo);
                // The stored attempt count is one-based, matching the number shown in the
                // notification.
                cmd.Parameters.AddWithValue("@tentativas", (argTentativas+1));
                // An empty technical message is stored as NULL, not as an empty string.
                if(argMsgTecnica != "")
                    cmd.Parameters.AddWithValue("@erro_tecnico", argMsgTecnica);
                else
                    cmd.Parameters.AddWithValue("@erro_tecnico", System.DBNull.Value);

                cmd.ExecuteNonQuery();
                cmd.Dispose();
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível inserir o XML da Proposta TEx não importada no BD. IdCotacao: " + argIdCotacao + ". Erro: " + ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Stores the processing duration on apolices_tex for a quotation that was imported.
        /// </summary>
        public static bool Insere_Tempo_Duracao_Proposta_TEx_Importadas(string argConnectionString, string argIdCotacao, int argDuracao)
        {
            SqlConnection conn = new SqlConnection(argConnectionString);
            
            try
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandTimeout = Meldarel.Lib.Constantes.CWB.TIMEOUT_MAIOR_SQLCOMMAND;

                    cmd.CommandText = "UPDATE apolices_tex set apoe_duracao = @duracao where apoe_id_cotacao_tex = @idcotacao";

                    cmd.Parameters.AddWithValue("@idcotacao", argIdCotacao);
                    cmd.Parameters.AddWithValue("@duracao", argDuracao);

                    // If no row has the quotation id, nothing is updated and the method still
                    // returns true.
                    cmd.ExecuteNonQuery();

                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível inserir o tempo de duração do processamento da Proposta com SUCESSO no BD. IdCotacao: " + argIdCotacao + ". Erro: " + ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Stores the processing duration on the failed-import row written by
        /// Insere_Dados_Propostas_TEx_Nao_Importadas; it only has an effect after that row exists.
        /// </summary>
        public static bool Insere_Tempo_Duracao_Proposta_TEx_Nao_Importadas(string argConnectionString, string argIdCotacao, int argDuracao)
        {
            

            SqlConnection conn = new SqlConnection(argConnectionString);

            try
            {
                conn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandTimeout = Meldarel.Lib.Constantes.CWB.TIMEOUT_MAIOR_SQLCOMMAND;

                    cmd.CommandText = "UPDATE apolices_tex_nao_importadas set apoetni_duracao = @duracao where apoe_id_cotacao_tex = @idcotacao";

                    cmd.Parameters.AddWithValue("@idcotacao", argIdCotacao);
                    cmd.Parameters.AddWithValue("@duracao", argDuracao);

                    // When no row matches, the update changes nothing and true is still returned.
                    cmd.ExecuteNonQuery();

                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível inserir o tempo de duração do processamento da Proposta com INSUCESSO no BD. IdCotacao: " + argIdCotacao + ". Erro: " + ex.Message);
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }
        }

    }
}
