public partial class resumoapolice2
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::CrystalDecisions.Web.CrystalReportViewer CrystalReportViewer1;
}
