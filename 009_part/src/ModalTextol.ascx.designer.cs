public partial class ModalTextol
{
    protected global::System.Web.UI.WebControls.TextBox txtArea;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalText;
}
