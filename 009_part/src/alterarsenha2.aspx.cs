/*
 * Lets the user named in the session set a new password. The page opens only when a query-string
 * value matches a fixed string. A continue button swaps panels. The final button changes the
 * membership password away from a fixed current value, updates that user's table row, clears the
 * session key and redirects.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Data.SqlClient;

public partial class alterarsenha2 : System.Web.UI.Page
{
    private CUsuarioDAO _dao = new CUsuarioDAO();

    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing key or any other value sends the request to the login page.
        if (Request.QueryString["aIajdaiUqwh"] != "<RESET_PAGE_ACCESS_TOKEN>")
        {
            Response.Redirect("Login.aspx");
        }
    }
    protected void BtContinuar_Click(object sender, EventArgs e)
    {
        // Only switches the visible panel to the password form; nothing is validated here.
        PlNotificacao.Visible = false;
        PlCadastraSenha.Visible = true;
    }
    protected void BtCadastrarNovaSenha_Click(object sender, EventArgs e)
    {
        // When the two entries differ, nothing happens and no message is shown.
        if (TxtConfirmaSenha.Text == TxtSenha.Text)
        {
            MembershipUser u = Membership.GetUser(Session["usuarioMudaSenha"].ToString());

            // If ChangePassword returns false, the method stops before the table update and
            // redirect.
            if (!u.ChangePassword("<TEMPORARY_PASSWORD>", TxtSenha.Text))
            {
                return;
            }

            this._dao.AbrirBanco();
            
            try
            {
                // Clears the change-required flag and stores an encoded copy of the new password,
                // matching LoweredUserName against the session value as given.
                SqlCommand comando  = new SqlCommand("update aspnet_users set altera_senha = 'N', senha = @senha where LoweredUserName = @usuario", this._dao.Conexao());
                comando.Parameters.AddWithValue("@senha", Meldarel.Lib.cTelveTro.Cript(TxtSenha.Text, true, 100));
                comando.Parameters.AddWithValue("@usuario", Session["usuarioMudaSenha"].ToString());
                comando.ExecuteNonQuery();
            }
            catch { }
            finally{ this._dao.FecharBanco(); }
           

            // Removing the key ends the change flow for this session before the confirmation page.
            Session.Remove("usuarioMudaSenha");
            
            Response.Redirect("senhacadastrada.aspx");
        }
    }
}
