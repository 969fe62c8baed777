/*
 * Redirects every request to the site's Default.aspx. Page_Load also holds the usual charts-page
 * setup: the access check stored in ViewState, no-cache headers, and on the first request the
 * master title, the side menu and the Gráficos caption.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.IO;

public partial class graficos : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // A one-argument Redirect ends the response by throwing ThreadAbortException, so the
        // browser lands on Default.aspx.
        Response.Redirect("~/Default.aspx");

        CUsuarioDAO cusuario = new CUsuarioDAO();
        this.ViewState["acesso_total"] = cusuario.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        Page.Response.Expires = 0;
        Page.Response.AddHeader("pragma", "no-cache");
        Page.Response.AddHeader("cache-control", "private");
        Page.Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            ((Label)Page.Master.FindControl("LblTituloPagina")).Text = "Suporte";
            CMenu menu_usuario = new CMenu();
            menu_usuario.montaTreeView(Path.GetFileName(HttpContext.Current.Request.FilePath), ((TreeView)Page.Master.FindControl("TvMenuLateral")), false);

            Label texto_menu = (Label)Page.Master.FindControl("LblTextoMenu");
            texto_menu.Text = "Gráficos";
            texto_menu.Visible = true;
        }
    }
}
