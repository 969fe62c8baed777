/*
 * Page code for a management screen. On every request it records an access check for this page and
 * marks the response as not cacheable. On a first load only, it also sets the master page title
 * and menu label and builds the side tree menu for this page.
 */
namespace Meldarel.Lib
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    public partial class gerencial : System.Web.UI.Page
    { 
        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            CUsuarioDAO usuarioDAO = new CUsuarioDAO();
            // Runs on postbacks too, keyed by the file name alone, so a path ending in
            // /Lib/gerencial.aspx is checked as gerencial.aspx; the result stays in ViewState
            // under acesso_total.
            this.ViewState["acesso_total"] = usuarioDAO.verificaUsuarioTemAcessoPagina(System.IO.Path.GetFileName(HttpContext.Current.Request.FilePath));
            // These no-cache settings come before the postback return, so every response,
            // postbacks included, carries them.
            Response.Expires = 0;
            Response.AddHeader("pragma", "no-cache");
            Response.AddHeader("cache-control", "private");
            Response.CacheControl = "no-cache";
            if (IsPostBack) return;

            ((Label)Page.Master.FindControl("LblTituloPagina")).Text = "Gerencial";

            CMenu menu = new CMenu();
            // The tree menu is built from the same file name into the master's TvMenuLateral;
            // ViewState keeps it across postbacks, so it is built only here.
            menu.montaTreeView(System.IO.Path.GetFileName(HttpContext.Current.Request.FilePath), (TreeView)Page.Master.FindControl("TvMenuLateral"), true);

            Label LblTextoMenu = (Label)Page.Master.FindControl("LblTextoMenu");
            LblTextoMenu.Text = "Gerencial";
            LblTextoMenu.Visible = true;
        }
        #endregion
    }
}
