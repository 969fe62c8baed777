public partial class LogIntegracaoMultiCalculo
{
    protected global::AjaxControlToolkit.Accordion Accordion1;
    protected global::AjaxControlToolkit.AccordionPane PaneFiltro;
    protected global::System.Web.UI.WebControls.Panel PlFiltrar1;
    protected global::System.Web.UI.WebControls.TextBox TxtDataIntegracaoDesde;
    protected global::System.Web.UI.WebControls.TextBox TxtDataIntegracaoAte;
    protected global::System.Web.UI.WebControls.TextBox TxtIdCotacao;
    protected global::System.Web.UI.WebControls.TextBox TxtTentativas;
    protected global::System.Web.UI.WebControls.TextBox TxtNome;
    protected global::System.Web.UI.WebControls.TextBox TxtErro;
    protected global::System.Web.UI.WebControls.Label Label5;
    protected global::System.Web.UI.WebControls.TextBox TxtErroTecnico;
    protected global::System.Web.UI.WebControls.CheckBox CheckTipoAviso;
    protected global::System.Web.UI.WebControls.CheckBox CheckTipoErro;
    protected global::System.Web.UI.WebControls.CheckBox CheckTipoTecnico;
    protected global::System.Web.UI.WebControls.Button BtFiltrar;
    protected global::System.Web.UI.WebControls.ImageButton ImgBtLimparFiltroRapido;
    protected global::System.Web.UI.WebControls.Label LblTotalRegistros;
    protected global::System.Web.UI.WebControls.Panel PlOrdenarGridCliente;
    protected global::System.Web.UI.WebControls.Label LblOrdenarGrid;
    protected global::System.Web.UI.WebControls.DropDownList DropOrdenarGrid;
    protected global::System.Web.UI.WebControls.ImageButton ImgSetaCima;
    protected global::System.Web.UI.WebControls.ImageButton ImgSetaBaixo;
    protected global::System.Web.UI.WebControls.ImageButton ImgBtVisualizar;
    protected global::System.Web.UI.WebControls.GridView GridLogErrosTEx;
}
