public partial class clientes
{
    protected global::AjaxControlToolkit.TabContainer TabPesquisa;
    protected global::System.Web.UI.WebControls.Panel PlFiltrar1;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaFantasia;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaCPFCNPJ;
    protected global::System.Web.UI.WebControls.Panel PlFiltrar2;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaFantasia2;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaCPFCNPJ2;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaCorretor;
    protected global::System.Web.UI.WebControls.DropDownList DropPesquisaGrupo;
    protected global::System.Web.UI.WebControls.DropDownList DropPesquisaStatus;
    protected global::System.Web.UI.WebControls.DropDownList DropPesquisaTipo;
    protected global::AjaxControlToolkit.Accordion Accordion1;
    protected global::System.Web.UI.WebControls.Label LblTotalRegistros;
    protected global::System.Web.UI.WebControls.Panel PlOrdenarGridCliente;
    protected global::System.Web.UI.WebControls.Label LblOrdenarGrid;
    protected global::System.Web.UI.WebControls.DropDownList DropOrdenarGrid;
    protected global::System.Web.UI.WebControls.ImageButton ImgSetaCima;
    protected global::System.Web.UI.WebControls.ImageButton ImgSetaBaixo;
    protected global::System.Web.UI.WebControls.GridView GridClientes;
    protected global::System.Web.UI.WebControls.Panel PlVisualizar;
    protected global::System.Web.UI.WebControls.RadioButtonList RbTipoRelatorio;
    protected global::System.Web.UI.WebControls.CheckBox CbTipoRelatorioMarcaDesmarcaTodos;
    protected global::System.Web.UI.WebControls.CheckBoxList CbTipoRelatorio;
    protected global::System.Web.UI.WebControls.CheckBoxList CbTipoRelatorio2;
    protected global::System.Web.UI.WebControls.CheckBox CbTipoRelatorioOrdenaDetalhePorDia;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalVisualizar;
}
