/*
 * Reports landing page. Each request stores the page-access flag in ViewState and disables
 * caching. The first load sets the title and menu text to "Relatórios" and builds the side menu
 * tree.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Meldarel.Lib.Constantes.Caminho;


public partial class RelatoriosJalleVio : System.Web.UI.Page
{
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
            lbTitulo.Text = "Relatórios";

            CMenu classeMenu = new CMenu();
            // The tree is built from this page's own file name, unlike the support pages, which
            // pass Suporte.aspx.
            classeMenu.montaTreeView(System.IO.Path.GetFileName(Context.Request.FilePath), (TreeView)(this.Page.Master.FindControl("TvMenuLateral")), false);

            Label lbTextoMenu = (Label)(this.Page.Master.FindControl("LblTextoMenu"));
            lbTextoMenu.Text = "Relatórios";
            lbTextoMenu.Visible = true;
        }
    }
}
