public partial class grupos
{
    protected global::System.Web.UI.WebControls.ImageButton ImgBtIncluir;
    protected global::System.Web.UI.WebControls.ImageButton ImgBtExclusao;
    protected global::System.Web.UI.WebControls.ImageButton ImgBtAlterar;
    protected global::System.Web.UI.WebControls.ImageButton ImgBtSalvar;
    protected global::System.Web.UI.WebControls.ImageButton ImgBtCancelar;
    protected global::System.Web.UI.WebControls.Panel PlInformar;
    protected global::System.Web.UI.WebControls.Label LblErro;
    protected global::System.Web.UI.WebControls.Label LblInforma;
    protected global::AjaxControlToolkit.Accordion Accordion1;
    protected global::AjaxControlToolkit.AccordionPane PaneFiltro;
    protected global::System.Web.UI.WebControls.Panel PlFiltrar1;
    protected global::System.Web.UI.WebControls.TextBox TxtPesquisaDescricao;
    protected global::System.Web.UI.WebControls.Button BtFiltrar;
    protected global::System.Web.UI.WebControls.ImageButton ImgBtLimparFiltroRapido;
    protected global::System.Web.UI.WebControls.Label LblTotalRegistros;
    protected global::System.Web.UI.WebControls.GridView GridGrupos;
    protected global::System.Web.UI.WebControls.Panel PlIncluirGrupo;
    protected global::System.Web.UI.WebControls.TextBox TxtGrupo;
    protected global::System.Web.UI.WebControls.LinkButton LbVoltarPlanilha;
}
