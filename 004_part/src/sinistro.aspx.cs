/*
 * Sends every request for this page to the home page, ~/Default.aspx.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Meldarel.Lib.Constantes.Caminho;

    public partial class sinistro : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // Response.Redirect called with only a URL ends the response after setting the
            // redirect.
            Response.Redirect("~/Default.aspx");

            Response.Expires = 0;
            Response.AddHeader("pragma", "no-cache");
            Response.AddHeader("cache-control", "private");
            Response.CacheControl = "no-cache";

            if (!IsPostBack)
            {
                TreeView tv = (TreeView)(this.Page.Master.FindControl("TreeView04"));
                tv.Visible = true;

                Label lbTextoMenu = (Label)(this.Page.Master.FindControl("LblTextoMenu"));
                lbTextoMenu.Text = "Sinistro";
                lbTextoMenu.Visible = true;
            }
        }
    }
