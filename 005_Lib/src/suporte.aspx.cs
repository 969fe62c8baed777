/*
 * Support landing page: each request records in ViewState whether the user has access to this
 * file's page and disables caching, and the first load sets the master page title and menu label
 * and builds the side menu for this page.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Meldarel.Lib.Constantes;
using Meldarel.Lib;
using System.IO;


public partial class suporte : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO du = new CUsuarioDAO();
        // The access result is stored in view state and is not used to hide anything on this page.
        ViewState["acesso_total"] = du.verificaUsuarioTemAcessoPagina((System.IO.Path.GetFileName(System.Web.HttpContext.Current.Request.FilePath)));

        // Par evitar o botão voltar do browser
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {

            Label lblTitulo = (Label)this.Page.Master.FindControl("LblTituloPagina");
            lblTitulo.Text = "Suporte";

            CMenu cm = new CMenu();
            // The menu is built from the current file name, unlike the child pages, which pass
            // "suporte.aspx" directly.
            cm.montaTreeView(Path.GetFileName(System.Web.HttpContext.Current.Request.FilePath), (TreeView)this.Page.Master.FindControl("TvMenuLateral"), false);

            Label lblTextoMenu = (Label)this.Page.Master.FindControl("LblTextoMenu");
            lblTextoMenu.Text = "Suporte";
            lblTextoMenu.Visible = true;

        }

    }
}
