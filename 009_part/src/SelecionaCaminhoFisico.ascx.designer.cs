public partial class SelecionaCaminhoFisico
{
    protected global::System.Web.UI.WebControls.TextBox TxtCaminho;
    protected global::System.Web.UI.WebControls.Button BtSelecionarCaminho;
    protected global::System.Web.UI.WebControls.Panel PlSelecionarCaminho;
    protected global::System.Web.UI.WebControls.DropDownList DropEscolheUnidade;
    protected global::System.Web.UI.WebControls.TreeView TreeView1;
    protected global::System.Web.UI.WebControls.TextBox _browseTextBox;
    protected global::System.Web.UI.WebControls.ImageButton _selectButton;
    protected global::System.Web.UI.WebControls.Label error;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
}
