/*
 * Runs the support page. Page_Load has the master page run geraTokenUsuario and then redirects the
 * browser to another site. After that it holds the usual setup: an access check kept in ViewState,
 * no-cache headers, and on the first request the title, the side menu and the Gráficos caption.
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

public partial class AFazer : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Master.geraTokenUsuario();
        // A one-argument Redirect ends the response by throwing ThreadAbortException inside
        // Page_Load.
        Response.Redirect("http://newclient.example/");
        CUsuarioDAO cusuario = new CUsuarioDAO();
        // The key is only the file name of the request path, for example "/app/AFazer.aspx" gives
        // "AFazer.aspx".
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
