public partial class apolices
{
    protected global::AjaxControlToolkit.TabContainer TabPesquisa;
    protected global::System.Web.UI.WebControls.Panel PlFiltrar1;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaFantasia;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaCPFCNPJ;
    protected global::System.Web.UI.WebControls.Panel PlFiltrar2;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaFantasia2;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaCPFCNPJ2;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaCorretor;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaDocumento;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaRamo;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaSeguradora;
    protected global::System.Web.UI.WebControls.DropDownList DropPesquisaStatus;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaVigenciaDesde;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaVigenciaAte;
    protected global::AjaxControlToolkit.Accordion Accordion1;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivOpcoesTabelaResultado;
    protected global::System.Web.UI.WebControls.Label LblTotalRegistros;
    protected global::System.Web.UI.WebControls.RadioButtonList RadioOrdenaSituacao;
    protected global::System.Web.UI.WebControls.Panel PlOrdenarGridApolice;
    protected global::System.Web.UI.WebControls.Label LblOrdenarGrid;
    protected global::System.Web.UI.WebControls.DropDownList DropOrdenarGrid;
    protected global::System.Web.UI.WebControls.ImageButton ImgSetaCima;
    protected global::System.Web.UI.WebControls.ImageButton ImgSetaBaixo;
    protected global::System.Web.UI.WebControls.GridView GridApolices;
}
