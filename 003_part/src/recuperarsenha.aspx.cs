/*
 * Drives a PasswordRecovery control that mails a new password to the user. On first load it writes
 * the SMTP host, credentials, port and SSL setting into the site's web.config, and the recovery
 * control then sends through those settings. Before sending, VerifyingUser rejects the admin login
 * and any user who is unknown, has no e-mail or is not active, and opens a separate recovery
 * window for them. SendingMail rewrites the control's default message into an HTML body with
 * station, IP and version details, and SendMailError turns a sending failure into a message on the
 * page.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;



using System.Net.Mail;
using System.Data.SqlClient;
using System.Drawing;

using System.Net.Configuration;


public partial class recuperarsenha : System.Web.UI.Page
{
    private CUsuarioDAO _dao = new CUsuarioDAO();
    private SqlDataReader reader;
    private SqlCommand cmd = new SqlCommand();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            //Carrega arquivo web.config e seta os parâmetros de smtp
            System.Configuration.Configuration smtpConfig = System.Web.Configuration.WebConfigurationManager.OpenWebConfiguration(null);
            //Carrega as definições de smtp
            MailSettingsSectionGroup mailSettings = (System.Net.Configuration.MailSettingsSectionGroup)smtpConfig.GetSectionGroup("system.net/mailSettings");
            //seta o servidor (os primeiros valores fora da criptografia são porque esse método tem que retornar string)
            mailSettings.Smtp.Network.Host = Meldarel.Lib.cTelveTro.Cript(Meldarel.Lib.Constantes.CWB.smtpAMAZON_HOST_CLOUD_MELDAREL, false, 100);
            // Host, user name and password are each passed through Cript with the same arguments
            // before being stored; only the port is used as is.
            mailSettings.Smtp.Network.UserName = Meldarel.Lib.cTelveTro.Cript(Meldarel.Lib.Constantes.CWB.smtpAMAZON_LOGIN_HOST_CLOUD_MELDAREL_NOVO, false, 100);
            mailSettings.Smtp.Network.Password = Meldarel.Lib.cTelveTro.Cript(Meldarel.Lib.Constantes.CWB.smtpAMAZON_SENHA_HOST_CLOUD_MELDAREL_NOVO, false, 100);
            mailSettings.Smtp.Network.Port = Meldarel.Lib.Constantes.CWB.smtpAMAZON_PORTA_CLOUD_MELDAREL;
            mailSettings.Smtp.Network.EnableSsl = true;
            // Saving writes these values into the web.config file on disk, so they stay in effect
            // beyond this request.
            smtpConfig.Save();

        }
    }
    /// <summary>
    /// Setting e.Cancel stops the control before any password is generated or mailed.
    /// </summary>
    protected void PasswordRecovery1_VerifyingUser(object sender, LoginCancelEventArgs e)
    {
        MembershipUser _user = null;
        // The login is cleaned the same way as other user input, then compared in upper case
        // against the admin login.
        string _login = Meldarel.Lib.cTelveTro.protegerSqlInjection(PasswordRecovery1.UserName,"");
        // The admin login is never looked up in Membership, so for it _user stays null.
        if (!_login.ToUpper().Equals(Meldarel.Lib.Constantes.CWB.strWINBONUS_LOGIN_ADMIN))
        {
            _user = Membership.GetUser(_login);
        }
        // Short-circuit order matters: the Email checks run only when _user is not null, and the
        // database check for an active user runs only after every other test has passed.
        if (_login.ToUpper().Equals(Meldarel.Lib.Constantes.CWB.strWINBONUS_LOGIN_ADMIN) || _user == null || _user.Email == null || _user.Email.Trim().Equals("") || !new CUsuarioDAO().verificaUsuarioAtivo(_login))
        {
            // Envia para alguma outra tela de "recuperarsenhaADM
            ClientScript.RegisterStartupScript(this.Page.GetType(), "",
                "window.open('recuperarsenhaADM.aspx' ,'Graph','height=230,width=330,scrollbars = no');", true);
            e.Cancel = true;
        }
     
    }
   
    /// <summary>
    /// Marking the error handled stops the exception from reaching the page; the failure message is
    /// shown through SuccessText, in red.
    /// </summary>
    protected void PasswordRecovery1_SendMailError(object sender, SendMailErrorEventArgs e)
    {
        PasswordRecovery1.SuccessText = "Erro ao enviar sua senha. Por favor, tente novamente.";
        PasswordRecovery1.SuccessTextStyle.BackColor = Color.Red;
        e.Handled = true;
    }
    /// <summary>
    /// Runs before each recovery mail is sent and changes only the message text and the success
    /// text, not the recipients.
    /// </summary>
    protected void PasswordRecovery1_SendingMail(object sender, MailMessageEventArgs e)
    {
        
        // Seta um texto de envio da mensagem.
        PasswordRecovery1.SuccessText = "Sua senha foi enviada para você.";
        PasswordRecovery1.SuccessTextStyle.BackColor = Color.White;
        PasswordRecovery1.SuccessTextStyle.ForeColor = Color.Navy;
        Meldarel.Lib.CControles controle = new Meldarel.Lib.CControles();
        string versao="";
        try
        {
            // If the version lookup fails, the exception is swallowed and versao stays empty, so
            // the mail is still sent without a version line.
            versao = controle.getVersaoAplicacao(Meldarel.Lib.cTelveTro.Aplicativo.WinBonusWEB);
        }
        catch{}        
        
        
        // The replacements below add HTML tags and entities, so the body must be sent as HTML.
        e.Message.IsBodyHtml = true;
        //Sempre take o login e a senha serão enviados para o usuário, dependendo do tipo de criptografia é possivel que 
        //esta definição tenha que mudar
        e.Message.Body = e.Message.Body.Replace("Please return to the site and log in using the following information.\nUser Name:", "\n\t<BR />Voc&ecirc; solicitou uma nova senha. Esta senha tempor&aacute;ria &eacute; v&aacute;lida por 24h. Por favor, acesse o WinB&ocirc;nus WEB e autentique-se com os dados abaixo.\n\t\n\t<BR /><BR />Usu&aacute;rio:<b>");
        // Each replacement depends on the control's default English text; if a marker is not
        // found, that part stays unchanged and the bold tags may end up unbalanced.
        e.Message.Body = e.Message.Body.Replace("\nPassword:", "</b>\n<BR />Senha:<b>");
        // The first blank line after the password closes the bold password and appends the closing
        // text plus the station name, IP and version, with "ô" in the version turned into an HTML
        // entity.
        e.Message.Body = e.Message.Body.Replace("\n\n", "</b>\n\t\n\t<BR /><BR />Depois que logar com &ecirc;xito com a senha tempor&aacute;ria, cadastre uma nova senha, seguindo as instru&ccedil;&otildees da p&aacute;gina de entrada.\n\t\n\t<BR /><BR />Caso n&atilde;o tenha solicitado a recupera&ccedil;&atilde;o da senha (esqueci minha senha), entre em contato com o Administrador do WinB&ocirc;nus da sua corretora.\n\t\n\t<BR /><BR />Atenciosamente,\n\t<BR />Suporte WinB&ocirc;nus WEB.\n\t\n\t<br /><br /><font style=\"font-family: Arial; font-size: 7.5pt\">Esta&ccedil;&atilde;o: " + Meldarel.Lib.cTelveTro.getNomeEstacao(false) 
                                                          + "<br />IP: " + Meldarel.Lib.cTelveTro.getIPEstacao(false)
                                                          + "<br />"+ versao.Replace("ô","&ocirc;")+"</font>");
    }
}
