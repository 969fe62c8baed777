/*
 * Page code for a commission screen whose load handler first redirects the browser to
 * ~/Default.aspx on every request, postback or not.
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


    public partial class comissao : System.Web.UI.Page
    {
        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Redirect("~/Default.aspx");
            Response.Expires = 0;
            Response.AddHeader("pragma", "no-cache");
            Response.AddHeader("cache-control", "private");
            Response.CacheControl = "no-cache";
            if (IsPostBack) return;

            TreeView treeView = (TreeView)Page.Master.FindControl("TreeView05");
            treeView.Visible = true;

            Label LblTextoMenu = (Label)Page.Master.FindControl("LblTextoMenu");
            LblTextoMenu.Text = "Comissão";
            LblTextoMenu.Visible = true;
        }

        #endregion
    }
}
