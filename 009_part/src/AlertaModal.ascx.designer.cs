public partial class AlertaModal
{
    protected global::System.Web.UI.WebControls.Label LblTextoAlert;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalAlert;
}
