/*
 * Shows the master page's side menu and labels it Janelas, with no-cache headers so browsers
 * always request a fresh copy.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class janelas : System.Web.UI.Page
{

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";
        
        if (!IsPostBack)
        {
            // Done only on first load; the menu's visibility then persists through view state on
            // postbacks.
            TreeView TreeView8 = (TreeView) this.Page.Master.FindControl("TvMenuLateral");
            TreeView8.Visible = true;


            Label texto = (Label)this.Page.Master.FindControl("LblTextoMenu");
            texto.Text = "Janelas";
            texto.Visible = true;
        }



    }
}
