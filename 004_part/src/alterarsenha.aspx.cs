/*
 * Lets the signed-in user, named by Session["unome"], change their password. The old password is
 * checked against the application's own store through CUsuarioDAO. The new one must match its
 * confirmation and pass verificaSenhaOK. It is then written to ASP.NET Membership first, and to
 * the application store only if Membership accepts it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Meldarel.Lib.Constantes.Classes;

public partial class alterarsenha : System.Web.UI.Page
{
    /// <summary>
    /// These hold the three inputs after cTelveTro.protegerSqlInjection. The same processed values
    /// are used for every comparison and for the stored password.
    /// </summary>
    private string vTxtSenhaAntiga_Text = "";
    private string vTxtSenhaNova_Text = "";
    private string vTxtConSenhaNova_Text = "";

    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO user = new CUsuarioDAO();
        ViewState["acesso_total"] = user.verificaUsuarioTemAcessoPagina(System.IO.Path.GetFileName(Context.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            Label lbTitulo = (Label)this.Page.Master.FindControl("LblTituloPagina");
            lbTitulo.Text = "Alterar Senha";

            CMenu classeMenu = new CMenu();
            classeMenu.montaTreeView("suporte.aspx", (TreeView)(this.Page.Master.FindControl("TvMenuLateral")), false);

            Label lbTextoMenu = (Label)(this.Page.Master.FindControl("LblTextoMenu"));
            lbTextoMenu.Text = "Suporte";
            lbTextoMenu.Visible = true;
        }
    }

    protected void BtOk_Click(object sender, EventArgs e)
    {

        CUsuarioDAO compara = new CUsuarioDAO();

        PlInforma.Visible = true;

        vTxtSenhaAntiga_Text = Meldarel.Lib.cTelveTro.protegerSqlInjection(TxtSenhaAntiga.Text, "");
        vTxtSenhaNova_Text = Meldarel.Lib.cTelveTro.protegerSqlInjection(TxtSenhaNova.Text, "");
        vTxtConSenhaNova_Text = Meldarel.Lib.cTelveTro.protegerSqlInjection(TxtConSenhaNova.Text, "");

        // The checks run in order: all fields filled, old password correct, new password equal to
        // its confirmation, then verificaSenhaOK. The first failure sets LblErro and hides
        // LblInforma.
        if (vTxtConSenhaNova_Text.Trim() != "" && vTxtSenhaAntiga_Text.Trim() != "" && vTxtSenhaNova_Text.Trim() != "")
        {
            if (vTxtSenhaAntiga_Text == compara.getSenhaUsuarioWinbonus(Session["unome"].ToString()))
            {
                if (vTxtSenhaNova_Text == vTxtConSenhaNova_Text)
                {
                    if (!compara.verificaSenhaOK(vTxtSenhaNova_Text))
                    {
                        LblErro.Text = "Senha nao pode conter &, trema, vogal e tem que ter no mínimo 6 e no máximo 20 caracteres";
                        LblErro.Visible = true;
                        LblInforma.Visible = false;
                        return;
                    }

                    String user = Session["unome"].ToString();
                    // ChangePassword needs the current Membership password, which this page does
                    // not ask the user for. ResetPassword therefore first sets a generated
                    // password and returns it, so it can be passed as the old value.
                    MembershipUser usuario = Membership.GetUser(user);
                    String randPass = usuario.ResetPassword();
                    bool alterou;
                    try
                    {
                        alterou = usuario.ChangePassword(randPass, vTxtSenhaNova_Text);
                    }
                    catch (ArgumentException)
                    {
                        alterou = false;
                    }
                    if (!alterou)
                    {
                        // Sets Membership back to the old password the user typed, so a rejected
                        // new password leaves the user with a password they know instead of the
                        // generated one.
                        usuario.ChangePassword(randPass, vTxtSenhaAntiga_Text);
                        LblErro.Text = "Senha nao atende as regras de senha do sistema";
                        LblErro.Visible = true;
                        LblInforma.Visible = false;
                        return;
                    }

                    // This runs only after Membership accepted the new password, so a rejection
                    // leaves the application store unchanged.
                    compara.setSenhaUsuarioWinbonus(vTxtSenhaNova_Text, Session["unome"].ToString(), true);

                    LblErro.Visible = false;
                    LblInforma.Visible = true;
                    LblInforma.Text = "Senha alterada com sucesso!";
                }
                else
                {
                    LblErro.Text = "Senha e Confirmaçao da senha, devem ser iguais";
                    LblErro.Visible = true;
                    LblInforma.Visible = false;
                }
            }
            else
            {
                LblErro.Text = "Senha antiga incorreta!";
                LblErro.Visible = true;
                LblInforma.Visible = false;
            }

        }
        else
        {
            LblErro.Text = "Todos os campos devem ser preenchidos";
            LblErro.Visible = true;
            LblInforma.Visible = false;
        }
    }
}
