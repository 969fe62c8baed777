/*
 * Prepares the Tables page. Each load stores in ViewState whether the user may open this file and
 * marks the response as not cacheable. On the first request it also sets the master title, builds
 * the side menu for this page and shows the Tabelas caption.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

public partial class tabelas : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO cusuario = new CUsuarioDAO();
        // Path.GetFileName drops the folders, so "/app/Tabelas.aspx" is looked up as
        // "Tabelas.aspx".
        this.ViewState["acesso_total"] = cusuario.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        Page.Response.Expires = 0;
        Page.Response.AddHeader("pragma", "no-cache");
        Page.Response.AddHeader("cache-control", "private");
        Page.Response.CacheControl = "no-cache";

        // The master controls are filled only on the first request.
        if (!IsPostBack)
        {
            ((Label)Page.Master.FindControl("LblTituloPagina")).Text = "Tabelas";
            CMenu menu_usuario = new CMenu();
            menu_usuario.montaTreeView(Path.GetFileName(HttpContext.Current.Request.FilePath), ((TreeView)Page.Master.FindControl("TvMenuLateral")), false);

            Label texto_menu = (Label)Page.Master.FindControl("LblTextoMenu");
            texto_menu.Text = "Tabelas";
            texto_menu.Visible = true;
        }
    }
}
