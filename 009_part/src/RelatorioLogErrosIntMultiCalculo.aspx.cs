/*
 * Shows the report object kept in session under rdLogErrosIntMultiCalculo in its viewer.
 */
using System;

public partial class RelatorioLogErrosIntMultiCalculo : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CrystalReportViewer1.ReportSource = Session["rdLogErrosIntMultiCalculo"];
    }
}
