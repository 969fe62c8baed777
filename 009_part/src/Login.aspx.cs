/*
 * Drives a login page: the first GET clears any previous sign-in and session and fills the page
 * with version and company data. Each later postback authenticates through Login1_Authenticate.
 * That handler runs cTelveTro.checaValidacaoInicial first, counts attempts per user name in a
 * DataTable kept in session, checks the password against both Membership and the usuarios table,
 * and then applies access-type, IP and time-of-day rules before carregaDadosSessao fills the
 * session. When the two password stores disagree, it either copies the usuarios password into
 * Membership or opens the modal where BtCadastrarNovaSenha_Click registers a new password in both.
 * Authenticate stores the sanitized user name and the stripped company document number in page
 * fields that carregaDadosSessao later reads, so that method must run after them within the same
 * request. An exception whose message announces a new version opens the update modal, which
 * ButtonAtualizarJalleVio_Click handles in two clicks.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

public partial class Login : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Transaction begun in atualizaUltimoAcessoUsuario for its update; that method's commit and
    /// rollback both use it.
    /// </summary>
    SqlTransaction transacao;

    /// <summary>
    /// A new table is created for each request, and Page_Load adds its columns. Only the instance
    /// from the first request that finds no table in session is kept there. Login1_Authenticate
    /// replaces this reference with that session table.
    /// </summary>
    DataTable dt = new DataTable();

    /// <summary>
    /// Attempt count for the current user in this request. It is set only when the session table is
    /// empty or already has a row for the user; if the table has rows but none for this name, no
    /// row is added and the value stays 0.
    /// </summary>
    int _tentativas;

    /// <summary>
    /// Filled in Login1_Authenticate from the initial validation with dots, dashes and slashes
    /// removed; carregaDadosSessao compares it with CWB constants to set two session flags.
    /// </summary>
    string _cpfCNPJ_Corretora;

    /// <summary>
    /// Sanitized copies of the typed credentials. The user name is reused by every later step of
    /// the request, including carregaDadosSessao and BtCadastrarNovaSenha_Click, which sets it
    /// again.
    /// </summary>
    string vLogin1_UserName_Protegido = "";
    string vLogin1_Password_Protegido = "";

    public bool SucessoAtualizacaoJallevio = false;

    public string nomePaginaAtual;
    public bool usarPrefixoMsgLog = true;
    public bool naoUsarPrefixoMsgLog = false;

    /// <summary>
    /// Runs on every request. The sign-out and session reset happen only on the first GET, while
    /// the attempt table is seeded whenever the session lacks it.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {

        inicializaValoresNomePagina();


        // A fresh GET signs the browser out and empties the session, so nothing from an earlier
        // login survives into the new attempt.
        if (!IsPostBack)
        {
            registraLogAberturaPagina();

            FormsAuthentication.SignOut();
            Roles.DeleteCookie();

            Session.Clear();

            // The session is cleared above, so this flag and the next one must be added afterwards
            // or they would be lost.
            Session.Add(CWB.SESSION_KEY_ISMOBILEDEVICE, cTelveTro.isMobileBrowser());

            // The flag records whether the validator file exists under the application path.
            // Login1_Authenticate, carregaDadosSessao and the update handler read it back from
            // session, and carregaDadosSessao casts it straight to bool.
            bool achouCloudMELDAREL = false;
            cTelveTro.existeArquivoValidadorCloudMELDAREL(cTelveTro.getCaminhoAplicacaoWINBONUS(), out achouCloudMELDAREL);
            Session.Add(CWB.SESSION_KEY_EHCLOUDLDA, achouCloudMELDAREL);

            // Application["CS"] holds the connection string used throughout this page.
            CControles cont = new CControles(HttpContext.Current.Application["CS"].ToString());

            // The version text differs only in the flag passed to getVersaoReleaseJalleVio.
            if (achouCloudMELDAREL)
                LblVersao.Text = CWB.APPLICATIONNAME_JALLEVIO + " " + cont.getVersaoReleaseJalleVio(true);
            else
                LblVersao.Text = CWB.APPLICATIONNAME_JALLEVIO + " " + cont.getVersaoReleaseJalleVio(false);

            buscaDadosCorretora();

            SqlConnection.ClearAllPools();
        }

        // Runs on every request because dt is a new, empty table on each page instance; without
        // the columns the row arrays added in Login1_Authenticate would not fit.
        dt.Columns.Add("Usuario");
        dt.Columns.Add("Tentativas");

        // The table is stored only when missing, so counts built on earlier postbacks survive;
        // Login1_Authenticate removes the key to restart counting.
        if (Session["numero_tentativas_login"] == null)
        {
            Session["numero_tentativas_login"] = dt;
        }

        // Makes pressing Enter anywhere in the form submit the Login control's own button.
        Form.DefaultButton = ((Button)Login1.FindControl("LoginButton")).UniqueID;
    }

    private void inicializaValoresNomePagina()
    {
    }

    private void registraLogAberturaPagina()
    {
    }

    /// <summary>
    /// Returns null when no user name is stored in session, for example before a successful login.
    /// </summary>
    private string getUsuario()
    {
        string usuario = null;

        if (Session[CWB.SESSION_KEY_UNOME] != null)
            usuario = Session[CWB.SESSION_KEY_UNOME].ToString();

        return usuario;
    }

    /// <summary>
    /// Reports the same test as isMobile, as the text "true" or "false" instead of a bool.
    /// </summary>
    [WebMethod]
    public string EhMobile()
    {
        if (cTelveTro.isMobileBrowser())
        {
            return ("true");
        }

        return ("false");
    }

    /// <summary>
    /// Handles the Login control's Authenticate event. Every branch leaves e.Authenticated false
    /// except the two success paths. Failures usually log, reset the attempt table, hide the
    /// control's failure text and show a modal message, so the user sees one message.
    /// </summary>
    protected void Login1_Authenticate(object sender, AuthenticateEventArgs e)
    {
        // The user name and the password are cleaned with different second arguments; the same
        // cleaned password is then compared with both password stores.
        vLogin1_UserName_Protegido = cTelveTro.protegerSqlInjection(Login1.UserName, "");

        TextBox senha = (TextBox) Login1.FindControl("Password");

        vLogin1_Password_Protegido = cTelveTro.protegerSqlInjection(Login1.Password, "@@+/**/;<>/");

        CWinbonus win = new CWinbonus();

        CUsuarioDAO ud = new CUsuarioDAO();

        string caminhoAplicacao = CWinbonus.getCaminhoAplicacaoWINBONUS();

        _cpfCNPJ_Corretora = "";

        CValidacaoInicial validacaoInicial = new CValidacaoInicial();

        try
        {
            CSms sms = null;

            bool ehCloudMELDAREL = false;

            // If the session has lost the flag, the cloud setting falls back to false.
            if (Session[CWB.SESSION_KEY_EHCLOUDLDA] != null)
                ehCloudMELDAREL = Convert.ToBoolean(Session[CWB.SESSION_KEY_EHCLOUDLDA]);

            // The initial-validation messages are suppressed when the upper-cased user name equals
            // the value cTelveTro.Cript returns for CWB.strWINBONUS_LOGIN_ADMIN, and when
            // ud.ehTipoCliente reports a client-type user.
            bool mostrarCriticasValidacaoInicial = !vLogin1_UserName_Protegido.ToUpper().Equals(cTelveTro.Cript(CWB.strWINBONUS_LOGIN_ADMIN, false, 100)) && (!ud.ehTipoCliente(vLogin1_UserName_Protegido));

            // Only when this validation returns true does any attempt counting or password check
            // run; otherwise the method falls through with e.Authenticated left false.
            if (cTelveTro.checaValidacaoInicial(cTelveTro.Aplicativo.JALLEVIO, caminhoAplicacao,
                                                 ud.Conexao().ConnectionString,
                                                 CDAO.getParteConnectionString(CWB.ParteStringDeConexao.PORTA, ud.Conexao().ConnectionString),
                                                 validacaoInicial, ref sms, ehCloudMELDAREL, false, mostrarCriticasValidacaoInicial, true, true))
            {
                _cpfCNPJ_Corretora = validacaoInicial.CpfCNPJ_Corretora;

                // Strips punctuation from the document number so it can be compared with the CWB
                // constants in carregaDadosSessao, e.g. "12.345/6-7" becomes "1234567".
                _cpfCNPJ_Corretora = _cpfCNPJ_Corretora.Replace(".", "");
                _cpfCNPJ_Corretora = _cpfCNPJ_Corretora.Replace("-", "");
                _cpfCNPJ_Corretora = _cpfCNPJ_Corretora.Replace("/", "");

                try
                {
                    dt = (DataTable)Session["numero_tentativas_login"];

                    // The first attempt in an empty table creates the row with count 1.
                    if (dt.Rows.Count == 0)
                    {
                        dt.Rows.Add(new string[] { vLogin1_UserName_Protegido, "1" });
                        _tentativas = 1;
                    }
                    else
                    {
                        int counter;

                        // Rows hold strings, so the count is parsed, incremented and written back
                        // as a replacement row. For example, row ("ANA","2") becomes ("ANA","3")
                        // and _tentativas becomes 3. Setting counter to Rows.Count ends the loop
                        // after the first match.
                        for (counter = 0; counter < dt.Rows.Count; counter++)
                        {

                            if (dt.Rows[counter]["Usuario"].ToString() == vLogin1_UserName_Protegido)
                            {
                                int tentativas_cadastro;

                                tentativas_cadastro = int.Parse(dt.Rows[counter]["Tentativas"].ToString()) + 1;

                                // Rows added through Rows.Add are still in the Added state, so
                                // Delete removes them from the collection, and the re-added row
                                // keeps Rows.Count unchanged.
                                dt.Rows[counter].Delete();

                                dt.Rows.Add(new string[] { vLogin1_UserName_Protegido, tentativas_cadastro.ToString() });

                                _tentativas = tentativas_cadastro;

                                counter = dt.Rows.Count;
                            }
                        }
                    }

                    Session["numero_tentativas_login"] = dt;

                    // Deactivation here happens on the fourth counted submission for the same name
                    // in one session: count 4 is greater than 3, so no password check is made at
                    // all.
                    if (_tentativas > 3)
                    {
                        ud.desativaUsuario(vLogin1_UserName_Protegido);

                        Session.Remove("numero_tentativas_login");

                        desativaLoginOuSenhaIncorreto();

                        exibeModalAlert("Usuário foi desativado.");
                    }
                    else
                    {
                        // Success on this branch needs Membership to accept the password and the
                        // usuarios password to equal the same cleaned text.
                        bool autenticado = Membership.ValidateUser(vLogin1_UserName_Protegido, vLogin1_Password_Protegido);


                        if ((autenticado == true) && (ud.getSenhaUsuarioWinbonus(vLogin1_UserName_Protegido) == vLogin1_Password_Protegido))
                        {
                            if (ud.verificaUsuarioAtivo(vLogin1_UserName_Protegido))
                            {
                                if (!ud.verificaSenhaExpirou(vLogin1_UserName_Protegido, ehCloudMELDAREL))
                                {
                                    ud.AbrirBanco();
                                    try
                                    {
                                        // Loads the access rules for the user; the name parameter
                                        // is upper-cased before the query runs.
                                        SqlCommand cm = new SqlCommand("select tipo_acesso, prefixo_rede, lista_ip, horario_inicio, horario_fim, dias_de_acesso, e_mail from usuarios where nome = " + CWB.strPARAM_WB_USUARIOS_NOME, ud.Conexao());
                                        try
                                        {
                                            cm.Parameters.Clear();
                                            cm.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = vLogin1_UserName_Protegido.ToUpper();
                                            SqlDataReader dr = cm.ExecuteReader();

                                            // CWB.paramWB_USUARIOS_NOME is a shared parameter
                                            // object. A SqlParameter can belong to only one
                                            // collection at a time, so it is detached right after
                                            // execution for later commands to reuse.
                                            cm.Parameters.Clear();

                                            // When no row comes back, nothing is shown and
                                            // e.Authenticated stays false.
                                            if (dr.HasRows)
                                            {
                                                dr.Read();

                                                if (VerificaAcessoIP_Usuario((string)dr["tipo_acesso"], dr["lista_ip"].ToString(), dr["prefixo_rede"].ToString()))
                                                {
                                                    if (ud.verificaHorarioDeAcesso_Usuario(dr["horario_inicio"].ToString(), dr["horario_fim"].ToString(), dr["dias_de_acesso"].ToString()))
                                                    {
                                                        // carregaDadosSessao stores the user name under
                                                        // CWB.SESSION_KEY_UNOME, and
                                                        // criticaExisteEmailFaleConosco reads it back from
                                                        // there, so session loading must come before the
                                                        // later calls.
                                                        Session.Add("e_mail", dr["e_mail"].ToString());

                                                        carregaDadosSessao(dr["horario_inicio"].ToString(), dr["horario_fim"].ToString(), dr["dias_de_acesso"].ToString());

                                                        e.Authenticated = true;

                                                        atualizaUltimoAcessoUsuario();

                                                        criticaExisteEmailFaleConosco();

                                                        loginEfetuadoComSucesso();
                                                    }
                                                    else
                                                    {
                                                        registraLogFalhaLogin();

                                                        // Every refusal after a correct password removes the
                                                        // attempt table, so counting restarts for the next
                                                        // try.
                                                        Session.Remove("numero_tentativas_login");

                                                        desativaLoginOuSenhaIncorreto();

                                                        exibeModalAlert("Acesso não autorizado.");
                                                    }
                                                }
                                                else
                                                {

                                                    registraLogFalhaLogin();

                                                    Session.Remove("numero_tentativas_login");

                                                    desativaLoginOuSenhaIncorreto();

                                                    exibeModalAlert("Acesso não autorizdo.");
                                                }

                                            }

                                            dr.Close();
                                        }
                                        finally
                                        {
                                            if (cm != null) cm.Dispose();
                                        }
                                    }
                                    catch { }
                                    finally
                                    {
                                        ud.FecharBanco();
                                    }
                                }
                                else
                                {
                                    // An expired password shows the alert and then opens the
                                    // password-registration modal instead of logging in.
                                    registraLogFalhaLogin();

                                    Session.Remove("numero_tentativas_login");

                                    exibeModalAlert("Sua senha expirou!");

                                    desativaLoginOuSenhaIncorreto();

                                    exibePanelCadastrarSenha();
                                }
                            }
                            else
                            {
                                registraLogFalhaLogin();

                                Session.Remove("numero_tentativas_login");

                                desativaLoginOuSenhaIncorreto();

                                exibeModalAlert("Usuário Inativo!");
                            }
                        }
                        else
                        {
                            // Reached when either Membership or the usuarios password rejected the
                            // typed password. This branch decides whether to force a new password,
                            // copy the usuarios password into Membership, or deactivate the user.
                            ud.AbrirBanco();
                            try
                            {
                                SqlCommand cm = new SqlCommand("select senha from usuarios where nome = " + CWB.strPARAM_WB_USUARIOS_NOME, ud.Conexao());
                                cm.Parameters.Clear();
                                cm.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = vLogin1_UserName_Protegido.ToUpper();
                                SqlDataReader dr = cm.ExecuteReader();

                                cm.Parameters.Clear();

                                if (dr.HasRows)
                                {
                                    dr.Read();

                                    MembershipUser user = Membership.GetUser(vLogin1_UserName_Protegido);

                                    // True when Membership shows a recent password change for this
                                    // user; see solicitouAlteracaoSenhaJalleVioRecentemente for
                                    // the 24-hour rule.
                                    bool solSenhaWB = solicitouAlteracaoSenhaJalleVioRecentemente(vLogin1_UserName_Protegido, ud.Conexao());

                                    //EM CASO DE SENHA NULA OU EM BRANCO DENTRO DO WB (CPROBONUS), EXIBIR TELA REDEFINIR SENHA
                                    //SE O USUÁRIO POSSUI SENHA ORIGINAL MEMBERSHIP VÁLIDA, MAS OPTOU POR REDEFINIR A SENHA (SOMENTE WINBONUS), EXIBIR TELA REDEFINIR SENHA TAMBÉM

                                    if (dr["senha"] == null || dr["senha"].ToString() == "" || (autenticado == true && solSenhaWB != false))
                                    {
                                        // Unless a recent change is flagged, the Membership
                                        // password is first set to
                                        // CWB.SENHA_PADRAO_EM_BRANCO_MEMBERSHIP through
                                        // ResetPassword, whose generated value serves as the old
                                        // password for ChangePassword.
                                        if(solSenhaWB == false)
                                        {
                                            user.ChangePassword(user.ResetPassword(), CWB.SENHA_PADRAO_EM_BRANCO_MEMBERSHIP);
                                        }

                                        desativaLoginOuSenhaIncorreto();

                                        Session.Remove("numero_tentativas_login");

                                        LblMsgCadastrarSenha.Text = "Você precisa cadastrar uma senha.";

                                        exibePanelCadastrarSenha();
                                    }
                                    else
                                    {
                                        // The typed password matches usuarios but Membership
                                        // rejected it. Membership is overwritten with the usuarios
                                        // password and then validated again, so both stores agree
                                        // before the access checks repeat.
                                        if (ud.getSenhaUsuarioWinbonus(vLogin1_UserName_Protegido) == vLogin1_Password_Protegido)
                                        {
                                            MembershipUser u = Membership.GetUser(vLogin1_UserName_Protegido);

                                            try
                                            {
                                                u.ChangePassword(u.ResetPassword(), ud.getSenhaUsuarioWinbonus(vLogin1_UserName_Protegido));

                                                if (Membership.ValidateUser(vLogin1_UserName_Protegido, vLogin1_Password_Protegido))
                                                {
                                                    if (ud.verificaUsuarioAtivo(vLogin1_UserName_Protegido))
                                                    {
                                                        if (!ud.verificaSenhaExpirou(vLogin1_UserName_Protegido, ehCloudMELDAREL))
                                                        {
                                                            try
                                                            {
                                                                SqlCommand cm2 = new SqlCommand("select tipo_acesso, prefixo_rede, lista_ip, lista_macaddress, horario_inicio, horario_fim, dias_de_acesso, e_mail from usuarios where nome = " + CWB.strPARAM_WB_USUARIOS_NOME, ud.Conexao());
                                                                try
                                                                {
                                                                    cm2.Parameters.Clear();
                                                                    cm2.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = vLogin1_UserName_Protegido.ToUpper();
                                                                    SqlDataReader dr2 = cm2.ExecuteReader();

                                                                    cm2.Parameters.Clear();

                                                                    // Unlike the first success path, this query also
                                                                    // reads lista_macaddress. Any non-empty value sets
                                                                    // this flag, and the flag alone makes the check
                                                                    // below refuse access.
                                                                    bool verificouMacAddress = false;

                                                                    if (dr2.HasRows)
                                                                    {
                                                                        dr2.Read();

                                                                        Session.Add("e_mail", dr2["e_mail"].ToString());

                                                                        try
                                                                        {
                                                                            if ((dr2["lista_macaddress"] != null) && (dr2["lista_macaddress"].ToString() != ""))
                                                                            {
                                                                                verificouMacAddress = true;
                                                                            }
                                                                        }
                                                                        catch (Exception erroMacAddress)
                                                                        {

                                                                        }

                                                                        if (VerificaAcessoIP_Usuario((string)dr2["tipo_acesso"], dr2["lista_ip"].ToString(), dr2["prefixo_rede"].ToString()))
                                                                        {
                                                                            // Example: a user whose lista_macaddress holds any
                                                                            // text gets "Acesso não autorizado." here even when
                                                                            // the IP rule passes.
                                                                            if (!verificouMacAddress)
                                                                            {


                                                                                if (ud.verificaHorarioDeAcesso_Usuario(dr2["horario_inicio"].ToString(), dr2["horario_fim"].ToString(), dr2["dias_de_acesso"].ToString()))
                                                                                {

                                                                                    carregaDadosSessao(dr2["horario_inicio"].ToString(), dr2["horario_fim"].ToString(), dr2["dias_de_acesso"].ToString());

                                                                                    e.Authenticated = true;

                                                                                    atualizaUltimoAcessoUsuario();

                                                                                    loginEfetuadoComSucesso();
                                                                                }
                                                                                else
                                                                                {
                                                                                    registraLogFalhaLogin();

                                                                                    Session.Remove("numero_tentativas_login");

                                                                                    exibeModalAlert("Acesso não autorizado.");

                                                                                    desativaLoginOuSenhaIncorreto();
                                                                                }
                                                                            }
                                                                            else
                                                                            {
                                                                                registraLogFalhaLogin();

                                                                                Session.Remove("numero_tentativas_login");

                                                                                exibeModalAlert("Acesso não autorizado.");

                                                                                desativaLoginOuSenhaIncorreto();
                                                                            }
                                                                        }
                                                                        else
                                                                        {

                                                                            registraLogFalhaLogin();

                                                                            Session.Remove(CWB.SESSION_KEY_NUMERO_TENTATIVAS_LOGIN);

                                                                            desativaLoginOuSenhaIncorreto();

                                                                            exibeModalAlert("Acesso não autorizado.");
                                                                        }
                                                                    }

                                                                    dr2.Close();
                                                                    dr2.Dispose();
                                                                }
                                                                finally
                                                                {
                                                                    if (cm2 != null) cm2.Dispose();
                                                                }
                                                            }
                                                            catch
                                                            {

                                                            }
                                                        }
                                                        else
                                                        {
                                                            // On this path an expired password opens the
                                                            // registration modal with its own message, and the
                                                            // attempt table is kept.
                                                            LblMsgCadastrarSenha.Text = "Sua senha expirou! Você precisa cadastrar uma Nova Senha.";

                                                            desativaLoginOuSenhaIncorreto();

                                                            exibePanelCadastrarSenha();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        registraLogFalhaLogin();

                                                        Session.Remove("numero_tentativas_login");

                                                        desativaLoginOuSenhaIncorreto();

                                                        exibeModalAlert("Usuário Inativo!");
                                                    }
                                                }
                                            }
                                            catch (MembershipPasswordException ex)
                                            {
                                                // ResetPassword and ChangePassword raise this
                                                // exception type; only the exact lock-out message
                                                // leads to deactivation. Any other message is
                                                // swallowed with no feedback.
                                                if (ex.Message.Equals("The user account has been locked out."))
                                                {
                                                    registraLogFalhaLogin();

                                                    ud.desativaUsuario(vLogin1_UserName_Protegido);

                                                    Session.Remove("numero_tentativas_login");

                                                    desativaLoginOuSenhaIncorreto();

                                                    exibeModalAlert("Usuário foi desativado.");
                                                }
                                            }

                                        }
                                        else if (_tentativas >= 3 && ud.getSenhaUsuarioWinbonus(vLogin1_UserName_Protegido) != vLogin1_Password_Protegido)
                                        {
                                            registraLogFalhaLogin();

                                            ud.desativaUsuario(vLogin1_UserName_Protegido);

                                            Session.Remove("numero_tentativas_login");

                                            desativaLoginOuSenhaIncorreto();

                                            exibeModalAlert("Usuário foi desativado.");
                                        }
                                    }

                                }

                                dr.Close();
                                dr.Dispose();
                            }
                            catch
                            {

                            }
                            finally
                            {
                                ud.FecharBanco();
                            }                               
                        }
                    }


                }
                finally
                {
                    // Runs whether or not authentication got this far, releasing the DAO
                    // connection and emptying every pool.
                    ud.destruirConn();

                    SqlConnection.ClearAllPools();
                }
            }

            // A login that succeeded is reversed when validation asked for an update; throwing
            // sends the update message to the catch below.
            if ((e.Authenticated) && (validacaoInicial.AtualizarJallevio))
            {
                e.Authenticated = false;

                throw new Exception(validacaoInicial.MensagemAtualizacaoJallevio);
            }


        }
        catch (Exception ex)
        {
            // The message is compared in upper case with the two version-announcement phrases. On
            // a match the update modal opens; any other error is shown in the alert modal.
            if (ex.Message.ToUpper().Contains(("Existe uma versão do " + CWB.APPLICATIONNAME_JALLEVIO).ToUpper())
                                             || (ex.Message.ToUpper().Contains(("Existe uma nova versão do " + CWB.APPLICATIONNAME_JALLEVIO).ToUpper())))
            {
                atualizarSistema(ex.Message + " Clique em 'Atualizar' para que seja feito automaticamente. Por favor, aguarde.");
            }
            else
                exibeModalAlert(ex.Message);
        }
    }

    private void criaLogAberturaPaginaDefault()
    {
    }

    /// <summary>
    /// Returns a value in [minimo, maximo) by reducing four random bytes modulo the span. For
    /// example, with 100000 and 10000000 the span is 9900000, so results run from 100000 to
    /// 9999999. If maximo equals minimo, the span is zero and the modulo throws
    /// DivideByZeroException.
    /// </summary>
    private static int geraNumeroAleatorioSeguro(int minimo, int maximo)
    {
        byte[] bytes = new byte[4];

        using (RandomNumberGenerator rng = RandomNumberGenerator.Create())
        {
            rng.GetBytes(bytes);
        }

        uint valor = BitConverter.ToUInt32(bytes, 0);

        return minimo + (int)(valor % (uint)(maximo - minimo));
    }

    /// <summary>
    /// Draws random ids until one is absent from login_usuarios_whatsapp. The caller must have
    /// opened the DAO connection first, as logaNoWhatsAppWeb does.
    /// </summary>
    private int defineNovoIdWhatsAppWeb(CUsuarioDAO ud)
    {
        bool novoIdEncontrado = true;
        int novoId = 0;

        while (novoIdEncontrado)
        {
            novoId = geraNumeroAleatorioSeguro(100000, 10000000);

            SqlParameter paramWB_LOGIN_USUARIOS_WHATSAPP_ID = new SqlParameter("@id", novoId.ToString());


            SqlCommand cmTabLogUsu = new SqlCommand("select * from login_usuarios_whatsapp where id = @id", ud.Conexao());
            cmTabLogUsu.Parameters.Add(paramWB_LOGIN_USUARIOS_WHATSAPP_ID);

            SqlDataReader drLoginUsuWhatsApp = cmTabLogUsu.ExecuteReader();

            if (drLoginUsuWhatsApp.HasRows)
            {
                drLoginUsuWhatsApp.Read();
            }
            else
                novoIdEncontrado = false;
        }

        if (novoId == 0)
            throw new Exception("Não foi possível gerar um novo id para definir o login do whatsapp.");


        return novoId;

    }

    /// <summary>
    /// Gives the session user a fresh id in login_usuarios_whatsapp, updating the existing row for
    /// that user or inserting one. Errors are swallowed, and the connection is closed only if it is
    /// still open.
    /// </summary>
    private void logaNoWhatsAppWeb()
    {
        CUsuarioDAO ud = new CUsuarioDAO();

        try
        {
            string strUsuario = getUsuario();

            ud.AbrirBanco();

            int novoId = defineNovoIdWhatsAppWeb(ud);

            // This id parameter is not added to the lookup command below, so it is still free to
            // join the update or insert command.
            SqlParameter paramWB_LOGIN_USUARIOS_WHATSAPP_ID = new SqlParameter("@id", novoId.ToString());

            SqlParameter paramWB_USUARIOS_NOME = new SqlParameter("@usuario", strUsuario);

            SqlCommand cmTabLogUsu = new SqlCommand("select * from login_usuarios_whatsapp where usuario = @usuario", ud.Conexao());
            cmTabLogUsu.Parameters.Add(paramWB_USUARIOS_NOME);

            SqlDataReader drLoginUsuWhatsApp = cmTabLogUsu.ExecuteReader();

            drLoginUsuWhatsApp.Read();

            SqlCommand cmLoginWhatsApp;

            if (drLoginUsuWhatsApp.HasRows)
            {
                cmLoginWhatsApp = new SqlCommand("update login_usuarios_whatsapp set id = @id where usuario = @usuario", ud.Conexao());
            }
            else
            {
                cmLoginWhatsApp = new SqlCommand("insert login_usuarios_whatsapp values (@usuario, @id)", ud.Conexao());
            }

            // A new user parameter is needed because the first one already belongs to the lookup
            // command's collection, and a SqlParameter cannot join a second collection.
            paramWB_USUARIOS_NOME = new SqlParameter("@usuario", strUsuario);

            cmLoginWhatsApp.Parameters.Add(paramWB_LOGIN_USUARIOS_WHATSAPP_ID);
            cmLoginWhatsApp.Parameters.Add(paramWB_USUARIOS_NOME);

            cmLoginWhatsApp.ExecuteNonQuery();
        }
        catch (Exception)
        {

        }
        finally
        {
            if (ud.Conexao().State == ConnectionState.Open)
                ud.FecharBanco();

            ud.destruirConn();
        }


    }

    private void loginEfetuadoComSucesso()
    {
        registraLogSucessoLogin();
    }

    private void registraLogSucessoLogin()
    {
    }

    private void registraLogFalhaLogin()
    {
        getUsuario();
    }

    /// <summary>
    /// Sends the same client or client-group notification that carregaDadosSessao sends. It needs
    /// CWB.SESSION_KEY_UNOME and CWB.SESSION_KEY_EHCLOUDLDA already in session.
    /// </summary>
    private void alertaAcessoUsuarioTipoClienteOuTipoGrupoCliente()
    {
        CControles ctrl = new CControles(Application["CS"].ToString());


        CUsuarioDAO ud = new CUsuarioDAO();

        ud.AbrirBanco();
        ud.getUsuario(Session[CWB.SESSION_KEY_UNOME].ToString());

        if (CCritica.EhUsuarioCliente())
        {
            cTelveTro.notificarDBA(Application["CS"].ToString(),
                                    CWB.APPLICATIONNAME_JALLEVIO + " - ACESSO USUÁRIO TIPO CLIENTE",
                                    "\n<BR />Um usuário do tipo cliente se autenticou." +
                                        "<BR /><BR />" +
                                        "Login: " + Session[CWB.SESSION_KEY_UNOME].ToString() + "<BR /><BR /><BR />" +
                                        "Nome: " + ud.Nome_completo +
                                        "<BR />",
                                        "notificacao@empresa.example",
                                        ctrl.getFantasia(), "",
                                        cTelveTro.getCaminhoAplicacaoWINBONUS(true), cTelveTro.Aplicativo.JALLEVIO, (bool)Session[CWB.SESSION_KEY_EHCLOUDLDA],
                                        false, "", null, false, "", true);
        }
        else if (CCritica.EhUsuarioGrupoCliente())
        {
            cTelveTro.notificarDBA(Application["CS"].ToString(),
                                    CWB.APPLICATIONNAME_JALLEVIO + " - ACESSO USUÁRIO TIPO GRUPO DE CLIENTE",
                                    "\n<BR />Um usuário do tipo grupo de cliente se autenticou." +
                                        "<BR /><BR />" +
                                        "Login: " + Session[CWB.SESSION_KEY_UNOME].ToString() + "<BR /><BR /><BR />" +
                                        "Nome: " + ud.Nome_completo +
                                        "<BR />",
                                        "notificacao@empresa.example",
                                        ctrl.getFantasia(), "",
                                        cTelveTro.getCaminhoAplicacaoWINBONUS(true), cTelveTro.Aplicativo.JALLEVIO, (bool)Session[CWB.SESSION_KEY_EHCLOUDLDA],
                                        false, "", null, false, "", true);
        }
    }

    /// <summary>
    /// Returns true when the user's Membership row has a non-empty Email and a password change
    /// within the last 24 hours by SQL Server UTC time. For example, a change 10 hours ago gives
    /// datediff 10, which is at most 24, so the flag is 1 and the method returns true. A blank
    /// email or an older change gives false, no matching row gives true, and any exception gives
    /// false.
    /// </summary>
    private bool solicitouAlteracaoSenhaJalleVioRecentemente(string argLoginJalleVioProtegido, SqlConnection argConn)
    {
        try
        {
            string strSQL = @"select am.Email, am.IsLockedOut, am.LastPasswordChangedDate, au.UserName,

                              case when datediff(HOUR, LastPasswordChangedDate, GETUTCDATE()) <= 24
                              then 1 ELSE 0 END AS SOLICITOUALTERACAOSENHAJALLEVIO

                              from aspnet_Users au, aspnet_Membership am
                              where(am.ApplicationId = au.ApplicationId and am.UserId = au.UserId)
                              and Upper(UserName) = " + CWB.strPARAM_WB_ASPNET_USERS_USERNAME;



            using (SqlCommand cmTabAspNetUsers = new SqlCommand(strSQL, argConn))
            {
                SqlDataReader drAspNetUsers = null;

                // Clearing in the finally detaches the shared CWB parameter even when execution
                // fails; the reader already returned stays usable.
                cmTabAspNetUsers.Parameters.Clear();

                try
                {
                    cmTabAspNetUsers.Parameters.Add(CWB.paramWB_ASPNET_USERS_USERNAME).Value = argLoginJalleVioProtegido.ToUpper();

                    drAspNetUsers = cmTabAspNetUsers.ExecuteReader();
                }
                finally
                {
                    cmTabAspNetUsers.Parameters.Clear();
                }


                if (drAspNetUsers.Read())
                {
                    if (drAspNetUsers["Email"] != System.DBNull.Value && !(drAspNetUsers["Email"].ToString().Trim().Equals("")))
                    {
                        if (!drAspNetUsers["SOLICITOUALTERACAOSENHAJALLEVIO"].ToString().Equals("0"))
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }

            }

            return true;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Opens the password-recovery page in a small pop-up window through a startup script.
    /// </summary>
    protected void LkEsqueciSenha_Click(object sender, EventArgs e)
    {
        ClientScript.RegisterStartupScript(this.Page.GetType(), "", "window.open('recuperarsenha.aspx' ,'Graph','height=230,width=350,scrollbars = no');", true);
    }

    /// <summary>
    /// Fills the company labels and logo from the first row of controles. Any error is swallowed,
    /// which leaves the remaining labels as they were rendered.
    /// </summary>
    protected void buscaDadosCorretora()
    {

        CUsuarioDAO ud = new CUsuarioDAO();
        try
        {
            ud.AbrirBanco();

            SqlCommand cm = new SqlCommand("Select fantasia,url,logradouro,cidade,bairro,cep,uf,telefone,e_mail,fax,logo_mdi,logo from controles", ud.Conexao());
            SqlDataReader dr = cm.ExecuteReader();

            dr.Read();

            LblNomeFantasia.Text = dr["fantasia"].ToString();
            LblTelComercial.Text = dr["telefone"].ToString();
            LblUf.Text = dr["uf"].ToString();
            LblLogradouro.Text = dr["logradouro"].ToString();
            LblEmail.Text = dr["e_mail"].ToString();
            LblCidade.Text = dr["cidade"].ToString();
            LblCep.Text = dr["cep"].ToString();
            LblBairro.Text = dr["bairro"].ToString();
            LblFax.Text = dr["fax"].ToString();

            if (dr["url"].ToString() != "")
            {
                if (dr["url"].ToString().Substring(0, 4) == "http")
                {
                    LblHomePage.Text = dr["url"].ToString();
                }
                else
                    LblHomePage.Text = "http://" + dr["url"].ToString();
            }

            if (dr["logo_mdi"].ToString() == "")
            {
                this.ImgCorretora.ImageUrl = CWB.LOGO_PRINCIPAL_NAO_CADASTRADO;
            }
            else
            {
                // The logo file is copied into the application first so that the relative
                // "~/imagens/Logo/" URL below can resolve it.
                CWinbonus.copiaLogoParaDiretorionaAplicacao(dr["logo_mdi"].ToString());

                ImgCorretora.ImageUrl = "~/imagens/Logo/" + dr["logo_mdi"].ToString();
            }

            dr.Close();
        }
        catch
        {
        }
        finally
        {
            if (ud.Conexao().State == ConnectionState.Open)
                ud.FecharBanco();

            ud.destruirConn();
        }
    }

    /// <summary>
    /// Sets the session value "existe_email_fale_conosco" to "True" only for client or client-group
    /// users when a contact email is registered, and to "False" in every other case, including
    /// errors. For client users without one, it also sends a notification. It reads application and
    /// session state through new WebService instances, which expose the current request's state.
    /// </summary>
    public void criticaExisteEmailFaleConosco()
    {
        System.Web.HttpApplicationState aplc = new WebService().Application;
        object session_unome = new WebService().Session[CWB.SESSION_KEY_UNOME];
        bool ehCloudMELDAREL = (bool)new WebService().Session[CWB.SESSION_KEY_EHCLOUDLDA];

        try
        {


            CControles ctrl = null;



            ctrl = new CControles(aplc["CS"].ToString());



            if (CCritica.EhUsuarioCliente() || CCritica.EhUsuarioGrupoCliente())
            {
                if (ctrl.emailFaleConoscoCadastrado())
                {
                    Session.Add("existe_email_fale_conosco", "True");
                }
                else
                {
                    if (CCritica.EhUsuarioCliente() || CCritica.EhUsuarioGrupoCliente())
                    {
                        try
                        {
                            CControles ctrlErros = new CControles(aplc["CS"].ToString());
                            CUsuarioDAO ud = new CUsuarioDAO();

                            ud.AbrirBanco();
                            ud.getUsuario(session_unome.ToString());

                            if (CCritica.EhUsuarioCliente())
                            {
                                cTelveTro.notificarDBA(aplc["CS"].ToString(),
                                            CWB.APPLICATIONNAME_JALLEVIO + " - E-MAIL FALE CONOSCO NÃO CADASTRADO",
                                            "\n<BR />E-mail fale conosco não cadastrado e um usuário do tipo cliente se autenticou." +
                                                "<BR /><BR />" +
                                                "Login: " + session_unome.ToString() + "<BR /><BR /><BR />" +
                                                "Nome: " + ud.Nome_completo +
                                                "<BR />",
                                                CWB.EMAIL_WINBONUS,
                                                ctrlErros.getFantasia(), "",
                                                cTelveTro.getCaminhoAplicacaoWINBONUS(true), cTelveTro.Aplicativo.JALLEVIO, ehCloudMELDAREL,
                                                false, "", null, false, "", true);
                            }
                            else
                            {
                                if (CCritica.EhUsuarioGrupoCliente())
                                {
                                    cTelveTro.notificarDBA(aplc["CS"].ToString(),
                                            CWB.APPLICATIONNAME_JALLEVIO + " - E-MAIL FALE CONOSCO NÃO CADASTRADO",
                                            "\n<BR />E-mail fale conosco não cadastrado e um usuário do tipo grupo de cliente se autenticou." +
                                                "<BR /><BR />" +
                                                "Login: " + session_unome.ToString() + "<BR /><BR /><BR />" +
                                                "Nome: " + ud.Nome_completo +
                                                "<BR />",
                                                CWB.EMAIL_WINBONUS,
                                                ctrlErros.getFantasia(), "",
                                                cTelveTro.getCaminhoAplicacaoWINBONUS(true), cTelveTro.Aplicativo.JALLEVIO, ehCloudMELDAREL,
                                                false, "", null, false, "", true);
                                }
                            }
                        }
                        catch
                        {

                        }
                    }

                    Session.Add("existe_email_fale_conosco", "False");


                }
            }
            else
                Session.Add("existe_email_fale_conosco", "False");




        }
        catch
        {
            Session.Add("existe_email_fale_conosco", "False");
        }
    }

    /// <summary>
    /// Copies the previous ultimo_acesso into session before overwriting it with getDate(), so
    /// later pages see the last login before this one. The update runs in a Serializable
    /// transaction on its own connection opened from Application["CS"].
    /// </summary>
    protected void atualizaUltimoAcessoUsuario()
    {
        SqlConnection conn = new SqlConnection(Application["CS"].ToString());
        SqlCommand cm = new SqlCommand();

        try
        {

            conn.Open();

            cm.Connection = conn;
            // The user name is read from Session["unome"] here, while carregaDadosSessao stores it
            // under CWB.SESSION_KEY_UNOME.
            cm.CommandText = "select ultimo_acesso from usuarios where nome = " + CWB.strPARAM_WB_USUARIOS_NOME + " ";
            cm.Parameters.Clear();
            cm.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = Session["unome"].ToString().ToUpper();

            try
            {

                SqlDataReader dr = cm.ExecuteReader();

                try
                {
                    dr.Read();
                    Session["ultimo_acesso"] = dr["ultimo_acesso"].ToString();
                }
                finally
                {
                    dr.Close();
                    dr.Dispose();
                }
            }
            finally
            {
                cm.Parameters.Clear();
            }

            transacao = conn.BeginTransaction(IsolationLevel.Serializable);

            cm.Transaction = transacao;
            cm.Parameters.Clear();

            cm.CommandText = "update usuarios set ultimo_acesso = getDate() where nome = " + CWB.strPARAM_WB_USUARIOS_NOME + " ";

            cm.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = Session["unome"].ToString().ToUpper();

            try
            {
                cm.ExecuteNonQuery();

                transacao.Commit();
            }
            finally
            {
                cm.Parameters.Clear();
            }
        }
        catch
        {
            transacao.Rollback();
        }
        finally
        {
            cm.Dispose();

            if (conn.State == ConnectionState.Open)
                conn.Close();

            conn.Dispose();
        }

    }

    protected bool VerificaAcessoIP_Usuario(string Tipo_Acesso, string Lista_IP, string Prefixo_Rede)
    {
        IPHostEntry IpEntry = Dns.GetHostByName(Dns.GetHostName());

        IPAddress[] IpMaquinaMetrics = IpEntry.AddressList;

        if (Tipo_Acesso == "T")
            return true;
        else if (Tipo_Acesso == "R")
        {
            if (IpMaquinaMetrics[0].ToString().Substring(0, Prefixo_Rede.Length) != Prefixo_Rede)
                return false;
            else
                return true;
        }
        else if (Tipo_Acesso == "L")
        {
            return IpPertenceLista(Lista_IP);
        }
        else
            return false;
    }

    protected bool IpPertenceLista(string Lista)
    {
        System.String IP_SubString;
        bool Achou_IP = false;
        IPHostEntry IpEntry = Dns.GetHostByName(Dns.GetHostName());
        IPAddress[] IpMaquinaMetrics = IpEntry.AddressList;
        System.String endereco_ip = getEnderecoIP();

        while (Lista.IndexOf(";") > -1)
        {
            IP_SubString = Lista.Substring(0, Lista.IndexOf(";"));

            if (IP_SubString == endereco_ip)
            {
                Achou_IP = true;
                break;
            }

            Lista = Lista.Remove(0, Lista.IndexOf(";") + 1);
        }

        return Achou_IP;

    }

    /// <summary>
    /// Creates a Membership user for every usuarios row. A stored password whose Cript result is
    /// shorter than 6 characters is set to null in usuarios, and an empty one is replaced by
    /// CWB.SENHA_PADRAO_EM_BRANCO_MEMBERSHIP. The first exception ends the loop silently.
    /// </summary>
    public void importaDadosUsuariosToAspnetUseus()
    {

        string senha;

        SqlConnection conn = new SqlConnection(Application["CS"].ToString());

        try
        {
            conn.Open();

            SqlCommand cm = new SqlCommand("select nome, senha from usuarios", conn);

            SqlDataReader dr = cm.ExecuteReader();

            while (dr.Read())
            {

                if ((dr["senha"].ToString() != "") && (dr["senha"].ToString() != null))
                {
                    senha = cTelveTro.Cript(dr["senha"].ToString(), false, 100);

                    if (senha.Length < 6)
                    {
                        SqlCommand cm2 = new SqlCommand("update usuarios set senha = null where nome = " + CWB.strPARAM_WB_USUARIOS_NOME, conn);
                        cm2.Parameters.Clear();
                        cm2.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = dr["nome"].ToString();
                        try
                        {
                            cm2.ExecuteNonQuery();

                            senha = CWB.SENHA_PADRAO_EM_BRANCO_MEMBERSHIP;
                        }
                        finally
                        {
                            cm2.Parameters.Clear();
                        }
                    }
                }
                else
                    senha = CWB.SENHA_PADRAO_EM_BRANCO_MEMBERSHIP;


                Membership.CreateUser((string)dr["nome"], senha);

                SqlCommand cm3 = new SqlCommand("update aspnet_users set nome = " + CWB.strPARAM_WB_USUARIOS_NOME + " where UserName = " + CWB.strPARAM_WB_USUARIOS_NOME);

                cm3.Parameters.Clear();
                cm3.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = dr["nome"].ToString();

                try
                {
                    cm3.ExecuteReader();
                }
                finally
                {
                    cm3.Parameters.Clear();
                }

            }

        }
        catch
        {
        }
        finally
        {
            if (conn.State == ConnectionState.Open)
                conn.Close();

            conn.Dispose();
        }
    }

    /// <summary>
    /// Hides the Login control's failure text so that only the modal message explains the refusal.
    /// </summary>
    protected void desativaLoginOuSenhaIncorreto()
    {
        Literal FailureText = (Literal)Login1.FindControl("FailureText");

        FailureText.Visible = false;
    }

    /// <summary>
    /// Second step of the password modal: hides the notice and shows the fields for the new
    /// password.
    /// </summary>
    protected void BtContinuar_Click(object sender, EventArgs e)
    {
        PlNotificacao.Visible = false;
        PlCadastraSenha.Visible = true;
        ModalCadastrarSenha.Show();
    }

    /// <summary>
    /// The new password must pass ud.verificaSenhaOK and equal its confirmation. Membership is
    /// changed first; if it rejects the password, the exception keeps the modal open with the
    /// message and usuarios is not updated, so the two stores stay in step.
    /// </summary>
    protected void BtCadastrarNovaSenha_Click(object sender, EventArgs e)
    {
        vLogin1_UserName_Protegido = cTelveTro.protegerSqlInjection(Login1.UserName, "");

        string senhaSite = cTelveTro.protegerSqlInjection(TxtSenha.Text, "");
        string confirmaSenha = cTelveTro.protegerSqlInjection(TxtConfirmaSenha.Text, "");

        CUsuarioDAO ud = new CUsuarioDAO();

        try
        {
            if (ud.verificaSenhaOK(senhaSite))
            {
                if (confirmaSenha == senhaSite)
                {
                    try
                    {
                        MembershipUser u = Membership.GetUser(vLogin1_UserName_Protegido);
                        if (!u.ChangePassword(u.ResetPassword(), senhaSite))
                        {
                            throw new Exception("A nova senha não atende às regras de senha do sistema.");
                        }
                        ud.setSenhaUsuarioWinbonus(senhaSite, vLogin1_UserName_Protegido, true);

                        PlCadastrarSenha.Visible = false;

                        exibeModalAlert("Senha cadastrada com sucesso!");
                    }
                    catch (Exception ex)
                    {
                        LblInformaErroSenha.Text = ex.Message;
                        LblInformaErroSenha.Visible = true;
                        LblPulaLinhaErroSenha.Visible = true;

                        ModalCadastrarSenha.Show();
                    }
                }
                else
                {

                    LblInformaErroSenha.Text = "As senhas devem ser iguais";
                    LblInformaErroSenha.Visible = true;
                    LblPulaLinhaErroSenha.Visible = true;

                    ModalCadastrarSenha.Show();
                }
            }
            else
            {
                LblInformaErroSenha.Text = "A senha deve ter no mínimo 6 e no máximo 20 caracteres.\nDeverá conter um número, caracter especial (símbolo), consoantes minúscula e maiúscula.\nNão pode conter &, trema, vogal ou caractere em branco.";
                LblInformaErroSenha.Visible = true;
                LblPulaLinhaErroSenha.Visible = true;

                ModalCadastrarSenha.Show();
            }
        }
        finally
        {
            ud.destruirConn();
        }
    }

    /// <summary>
    /// Opens the modal on its notice panel with the password fields hidden and old error labels
    /// cleared; BtContinuar_Click then reveals the fields.
    /// </summary>
    protected void exibePanelCadastrarSenha()
    {
        LblPulaLinhaErroSenha.Visible = false;

        PlNotificacao.Visible = true;

        PlCadastraSenha.Visible = false;

        LblInformaErroSenha.Visible = false;

        ModalCadastrarSenha.Show();

        PlCadastrarSenha.Visible = true;
    }

    /// <summary>
    /// Registers the user in ListaDeUsuariosAutenticadosNoJalleVio by session id, except for
    /// crawler requests. It then stores name, group permissions, user type and the user object in
    /// session, notifies for client and client-group users, and sets flags by comparing
    /// _cpfCNPJ_Corretora with CWB constants. It removes the attempt table under
    /// CWB.SESSION_KEY_NUMERO_TENTATIVAS_LOGIN.
    /// </summary>
    protected void carregaDadosSessao(string horario_Inicio, string horario_Fim, string dias_De_Acesso)
    {
        CUsuarioDAO ud = new CUsuarioDAO();
        CGrupo g = new CGrupo();

        HttpContext context = HttpContext.Current;

        if ((context != null) && (!context.Request.Browser.Crawler))
        {
            CUsuariosAutenticadosJalleVio usuarioAutenticado = new CUsuariosAutenticadosJalleVio(context);
            usuarioAutenticado.AuthUser = vLogin1_UserName_Protegido;

            ListaDeUsuariosAutenticadosNoJalleVio.Visitors[usuarioAutenticado.SessionId] = usuarioAutenticado;
        }

        Application["Primeiro_Acesso"] = false;

        Session.Remove(CWB.SESSION_KEY_NUMERO_TENTATIVAS_LOGIN);

        Session.Add(CWB.SESSION_KEY_UNOME, vLogin1_UserName_Protegido);
        Session[CWB.SESSION_KEY_1ACESSO] = true;

        g.atribuiPermissaoGrupoEmSession(vLogin1_UserName_Protegido);

        ud.atribuiSessionTipoUsuario(vLogin1_UserName_Protegido);

        ud.getUsuario(vLogin1_UserName_Protegido);

        // ud.getUsuario runs just above, before the type checks and the Nome_completo used in the
        // notification text are read.
        bool ehTipoClienteOuTipoGrupoCliente = (ud.ehTipoCliente() || ud.ehTipoGrupoCliente());

        if (ehTipoClienteOuTipoGrupoCliente)
        {
            if (CCritica.EhUsuarioCliente())
            {
                cTelveTro.notificarDBA(Application["CS"].ToString(),
                                        CWB.APPLICATIONNAME_JALLEVIO + " - ACESSO USUÁRIO TIPO CLIENTE",
                                        "\n<BR />Um usuário do tipo cliente se autenticou." +
                                            "<BR /><BR />" +
                                            "Login: " + Session[CWB.SESSION_KEY_UNOME].ToString() + "<BR /><BR /><BR />" +
                                            "Nome: " + ud.Nome_completo +
                                            "<BR />",
                                            CWB.EMAIL_WINBONUS,
                                            LblNomeFantasia.Text, "",
                                            cTelveTro.getCaminhoAplicacaoWINBONUS(true), cTelveTro.Aplicativo.JALLEVIO, (bool)Session[CWB.SESSION_KEY_EHCLOUDLDA],
                                            false, "", null, false, "", true);
            }
            else if (CCritica.EhUsuarioGrupoCliente())
            {
                cTelveTro.notificarDBA(Application["CS"].ToString(),
                                        CWB.APPLICATIONNAME_JALLEVIO + " - ACESSO USUÁRIO TIPO GRUPO DE CLIENTE",
                                        "\n<BR />Um usuário do tipo grupo de cliente se autenticou." +
                                            "<BR /><BR />" +
                                            "Login: " + Session[CWB.SESSION_KEY_UNOME].ToString() + "<BR /><BR /><BR />" +
                                            "Nome: " + ud.Nome_completo +
                                            "<BR />",
                                            CWB.EMAIL_WINBONUS,
                                            LblNomeFantasia.Text, "",
                                            cTelveTro.getCaminhoAplicacaoWINBONUS(true), cTelveTro.Aplicativo.JALLEVIO, (bool)Session[CWB.SESSION_KEY_EHCLOUDLDA],
                                            false, "", null, false, "", true);
            }

        }

        // Application["Usuarios_Logados"] must already hold an int for this cast. It is
        // incremented only for users who are neither the encrypted admin login nor client or
        // client-group users.
        if (!vLogin1_UserName_Protegido.ToUpper().Equals(cTelveTro.Cript(CWB.strWINBONUS_LOGIN_ADMIN, false, 100)) && (!ehTipoClienteOuTipoGrupoCliente))
        {
            Application["Usuarios_Logados"] = (int)Application["Usuarios_Logados"] + 1;
        }

        ud.Grupo = g.getGrupoByGrupoCodigo(ud.getGrupoByUsuarioNome(vLogin1_UserName_Protegido));

        Session.Add(CWB.SESSION_KEY_USUARIO, ud);
        // Example: when the stripped number equals CWB.cnpj_cpf_MELDAREL, SESSION_KEY_EHLDA
        // becomes true and SESSION_KEY_EHCIPA false, unless both constants are equal.
        Session[CWB.SESSION_KEY_EHLDA] = _cpfCNPJ_Corretora.Equals(CWB.cnpj_cpf_MELDAREL);
        Session[CWB.SESSION_KEY_EHCIPA] = _cpfCNPJ_Corretora.Equals(CWB.cnpj_cpf_CIPA);
        Session.Add("Session_Horario_Inicio", horario_Inicio);
        Session.Add("Session_Horario_Fim", horario_Fim);
        Session.Add("Session_Dias_De_Acesso", dias_De_Acesso);
    }

    protected void exibeModalAlert(string texto)
    {
        LblTextoAlert.Text = texto;

        ModalAlert.Show();
    }

    // Metodo para exibir caixa de alerta quando há uma versão nova do WB
    protected void alertaAtualizarSistema(string mensagem)
    {
        // Besides showing the alert, this disables the Login control's button so no login can be
        // submitted.
        LblTextoAlert.Text = mensagem;

        ModalAlert.Show();

        CBotao.desabilitaBotao((Button)Login1.FindControl("LoginButton"));
    }

    /// <summary>
    /// Opens the update modal whose button starts out labelled for ButtonAtualizarJalleVio_Click's
    /// first step.
    /// </summary>
    protected void atualizarSistema(string mensagem)
    {
        LblTextoInformativo.Text = mensagem;
        ModalAtualizaJalleVio.Show();
    }

    /// <summary>
    /// Uses REMOTE_ADDR and falls back to Request.UserHostAddress only when that server variable is
    /// null.
    /// </summary>
    protected string getEnderecoIP()
    {
        string VisitorIPAddress = Request.ServerVariables["REMOTE_ADDR"];

        if (VisitorIPAddress == null)
        {
            VisitorIPAddress = Request.UserHostAddress;
        }

        return VisitorIPAddress;
    }

    /// <summary>
    /// The same button serves both steps, chosen by its text. On "Atualizar" it saves the listed
    /// subfolders, runs cTelveTro.atualizarJalleVio, restores the saved subfolders and relabels
    /// itself "OK". Any other text reloads Login.aspx.
    /// </summary>
    protected void ButtonAtualizarJalleVio_Click(object sender, EventArgs e)
    {

        if (((Button)sender).Text.Equals("Atualizar"))
        {

            CJalleVio binarios = new CJalleVio(Application, Session);

            binarios.copiarSubpastasJalleVioImportantes();
            Meldarel.Lib.cTelveTro.atualizarJalleVio(Meldarel.Lib.cTelveTro.Aplicativo.JALLEVIO, CWinbonus.getCaminhoAplicacaoWINBONUS(), Application["CS"].ToString(), Convert.ToBoolean(Session[CWB.SESSION_KEY_EHCLOUDLDA]), CWB.APPLICATIONNAME_JALLEVIO, "");

            binarios.restaurarSubpastasJalleVioImportantes();

            LblTextoInformativo.Text = "Sistema atualizado com sucesso! Ao clicar em 'OK', aguarde até que a tela de Login fique disponível novamente.";

            ButtonAtualizarJalleVio.Text = "OK";

            ModalAtualizaJalleVio.Show();

        }
        else
            Response.Redirect("~/Login.aspx");

        
    }

    /// <summary>
    /// Static so that client script can call it as a page method; it returns the same test as
    /// EhMobile as a bool.
    /// </summary>
    [WebMethod]
    public static bool isMobile()
    {
        return cTelveTro.isMobileBrowser();
    }
    
    /// <summary>
    /// Toggles the password box between hidden and plain text. A TextBox in Password mode does not
    /// render its text after a postback, so the typed value is copied into the value attribute each
    /// time to keep it in the box.
    /// </summary>
    protected void showPassword_Click1(object sender, EventArgs e)
    {

        TextBox pass = (TextBox)(Login1.FindControl("Password"));

        ImageButton btn = (ImageButton)(Login1.FindControl("showPassword"));

        string mostrarSenha = "~/imagens/nao-olho.png";
        string esconderSenha = "~/imagens/olho.png";

        if (pass.TextMode == TextBoxMode.SingleLine)
        {
            btn.ImageUrl = mostrarSenha;

            pass.TextMode = TextBoxMode.Password;
            pass.Attributes["value"] = pass.Text;
            btn.Attributes["Text"] = "Ocultar";
        }
        else if (pass.TextMode == TextBoxMode.Password)
        {
            btn.ImageUrl = esconderSenha;
            pass.TextMode = TextBoxMode.SingleLine;
            pass.Attributes["value"] = pass.Text;
            btn.Attributes["Text"] = "Mostrar";
        }

    }

    /// <summary>
    /// Starts the download of HelpWB.exe through cTelveTro.tryDownloadsWB, writing to this
    /// response.
    /// </summary>
    public void lnkHelpWB_OnClick(System.Object sender, System.EventArgs e)
    {
        //inicio download
        cTelveTro.tryDownloadsWB(Response, "HelpWB.exe", true);

    }

    //parte desenvolvida para suporte remoto AnyDesk
    public void lnkSuporteRemotoAnyDesk_OnClick(System.Object sender, System.EventArgs e)
    {
        //inicio download
        cTelveTro.tryDownloadsSuporteRemoto(Response); //download de programa no servidor
    }

}
