/*
 * On every load, shows the report object stored in session under rdClientes in the Crystal Reports
 * viewer.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CrystalDecisions.Web;
using CrystalDecisions.CrystalReports.Engine;

public partial class RelatorioClientes2 : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CrystalReportViewer1.ReportSource = Session["rdClientes"];
    }
}
