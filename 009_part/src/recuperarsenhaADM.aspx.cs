/*
 * Lets a user ask an administrator by e-mail to reset their password. On first load, the page
 * fills a dropdown with the users of the administration group: each item shows the full name and
 * carries the e-mail as its value. On click, it checks that the typed user name exists in
 * aspnet_users, then mails the chosen administrator over SMTP with SSL. Both handlers share one
 * SqlCommand and reader and open and close the connection through _dao.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Net.Security;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Meldarel.Lib;
using System.Net.Mail;
using System.Net;
using Meldarel.Lib.Constantes;

public partial class recuperarsenhaADM : System.Web.UI.Page,
                              System.Web.SessionState.IRequiresSessionState
{
    /// <summary>
    /// Supplies the connection that both handlers open and close around their queries.
    /// </summary>
    private CUsuarioDAO _dao = new CUsuarioDAO();

    /// <summary>
    /// Shared by both handlers, so its connection and parameters carry state between them within
    /// one request.
    /// </summary>
    private SqlCommand cmd = new SqlCommand();
    private SqlDataReader reader;

    protected TextBox TxtUsuario;
    protected DropDownList DropListaAdm;
    protected Button BtEnviarNotificacao;
    protected Label LblNotificar;
    protected Label LblErro;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {

        DataTable dtbUser = new DataTable();
        dtbUser.Columns.Add("Text");
        dtbUser.Columns.Add("Value");

        string texto = string.Empty;

        // Set on every request, postbacks included, so the command is bound when the click handler
        // runs later in the same request.
        cmd.Connection = _dao.Conexao();

        if (!IsPostBack)
        {
            try
            {
                _dao.AbrirBanco();

                cmd.CommandText = "select nome_completo, e_mail from usuarios where grupo = " + CWB.CODIGO_GRUPO_ADMINISTRACAO;
                reader = cmd.ExecuteReader();

                while (reader.Read())
                {
                    // An empty e-mail gets a visible marker in the item text, but the item value
                    // stays empty; the click handler relies on that empty value to refuse sending.
                    if (reader["e_mail"].ToString() == "" || reader["e_mail"].ToString() == null)
                        texto = " - (E-mail não cadastrado)";
                    DropListaAdm.Items.Add(new ListItem(reader["nome_completo"].ToString() + texto, reader["e_mail"].ToString()));

                    // Cleared after each row so the marker doesn't carry over to the next
                    // administrator.
                    texto = string.Empty;
                }

                reader.Close();

            }
            catch
            {

            }
            finally
            {
                // Closes the connection only when it is open, for example not when opening it
                // failed.
                if (_dao.Conexao().State == ConnectionState.Open)
                {
                    _dao.FecharBanco();
                }
            }

        }
    }
    protected void BtEnviarNotificacao_Click(object sender, EventArgs e)
    {
        CUsuarioDAO user = new CUsuarioDAO();

        if (TxtUsuario.Text == "")
        {
            LblErro.Visible = true;
            LblErro.Text = "Digite seu Usuário!";
            LblNotificar.Visible = false;
            return;
        }
        try
        {
            _dao.AbrirBanco();

            cmd.CommandText = "select UserName from aspnet_users where LoweredUserName=@usuario";
            cmd.Parameters.Clear();
            // Lowercased to match LoweredUserName, so a user typing "Ana" matches the stored
            // "ana".
            cmd.Parameters.AddWithValue("@usuario", TxtUsuario.Text.ToLower());
            reader = cmd.ExecuteReader();
            // HasRows reports whether the query returned any row, whatever this Read returned.
            reader.Read();

            if (reader.HasRows)
            {
                // An empty value means an administrator listed without an e-mail in Page_Load.
                if (DropListaAdm.SelectedValue == "" || DropListaAdm.SelectedValue == null)
                {
                    LblErro.Visible = true;
                    LblErro.Text = "Não foi possível enviar a notificação, pois o usuário escolhido não possui e-mail cadastrado.";
                    LblNotificar.Visible = false;
                }
                else
                {
                    LblErro.Visible = false;

                    MailMessage email = new MailMessage();
                    email.From = new MailAddress(CWB.smtpAMAZON_FROM_CLOUD_MELDAREL_NOVO);
                    email.To.Add(DropListaAdm.SelectedItem.Value.ToString());

                    email.Subject = "[WinBônus WEB] Resetar Senha - " + TxtUsuario.Text;
                    email.IsBodyHtml = true;
                    // Names are HTML-encoded because the body is sent as HTML. For example, user
                    // "joao" appears as "JOAO".
                    email.Body = HttpUtility.HtmlEncode(DropListaAdm.SelectedItem.Text) + ", <br> <br>O usuário " + HttpUtility.HtmlEncode(TxtUsuario.Text.ToUpper()) + " deseja que sua senha seja resetada. <br> <br>Att, <br>Equipe Suporte WinBônus WEB";

                    SmtpClient smtp = new SmtpClient(CWB.smtpAMAZON_HOST_CLOUD_MELDAREL);

                    smtp.Credentials = new NetworkCredential(CWB.smtpAMAZON_LOGIN_HOST_CLOUD_MELDAREL_NOVO, CWB.smtpAMAZON_SENHA_HOST_CLOUD_MELDAREL_NOVO.Cript(false, 100));

                    smtp.Port = CWB.smtpAMAZON_PORTA_CLOUD_MELDAREL;

                    smtp.EnableSsl = true;


                    smtp.Send(email);

                    // Shown only after Send returns without throwing.
                    LblNotificar.Visible = true;
                }
            }
            else
            {
                LblErro.Visible = true;
                LblErro.Text = "Usuário inexistente!";
                LblNotificar.Visible = false;

            }
            // Closed on both the found and not-found paths before the finally block closes the
            // connection.
            reader.Close();

        }
        catch
        {

        }
        finally
        {
            if (_dao.Conexao().State == ConnectionState.Open)
            {
                _dao.FecharBanco();
            }
        }
    }
}
