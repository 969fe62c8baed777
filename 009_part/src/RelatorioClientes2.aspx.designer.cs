public partial class RelatorioClientes2
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::CrystalDecisions.Web.CrystalReportViewer CrystalReportViewer1;
}
