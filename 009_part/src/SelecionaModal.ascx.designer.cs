public partial class SelecionaModal
{
    protected global::System.Web.UI.WebControls.LinkButton LkEscolhido;
    protected global::System.Web.UI.WebControls.Label LblEscolhido;
    protected global::System.Web.UI.WebControls.Label LblCodigoInterno;
    protected global::System.Web.UI.WebControls.Button BtAlvo;
    protected global::System.Web.UI.WebControls.Panel Pl;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisa;
    protected global::System.Web.UI.WebControls.Button BtPesquisar;
    protected global::System.Web.UI.WebControls.Label LblInforma;
    protected global::System.Web.UI.WebControls.Label LblPularLinha;
    protected global::System.Web.UI.WebControls.GridView GridCLIENTE;
    protected global::System.Web.UI.WebControls.GridView GridMULTICORRETOR;
    protected global::System.Web.UI.WebControls.GridView GridCORRETOR;
    protected global::System.Web.UI.WebControls.GridView GridMULTIFILIAL;
    protected global::System.Web.UI.WebControls.GridView GridFILIAL;
    protected global::System.Web.UI.WebControls.GridView GridGRUPOCLIENTES;
    protected global::System.Web.UI.WebControls.GridView GridGRUPOPRODUTORES;
    protected global::System.Web.UI.WebControls.GridView GridGRUPORAMOS;
    protected global::System.Web.UI.WebControls.GridView GridPRODUTOR;
    protected global::System.Web.UI.WebControls.Button BtOK;
    protected global::System.Web.UI.WebControls.Button BtCancelar;
    protected global::System.Web.UI.WebControls.Button BtFechar;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalPopupExtender1;
}
