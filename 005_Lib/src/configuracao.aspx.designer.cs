public partial class configuracao
{
    protected global::System.Web.UI.WebControls.Literal ErrorMessage;
    protected global::System.Web.UI.WebControls.TextBox TxtNomeFantasia;
    protected global::System.Web.UI.WebControls.TextBox TxtCodigoWeb;
    protected global::System.Web.UI.WebControls.TextBox TxtWebPage;
    protected global::System.Web.UI.WebControls.TextBox TxtTelComercial;
    protected global::System.Web.UI.WebControls.TextBox TxtFax;
    protected global::System.Web.UI.WebControls.TextBox TxtEmailComercial;
    protected global::System.Web.UI.WebControls.TextBox TxtLogadouro;
    protected global::System.Web.UI.WebControls.TextBox TxtBairro;
    protected global::System.Web.UI.WebControls.TextBox TxtCidade;
    protected global::System.Web.UI.WebControls.TextBox TxtCep;
    protected global::System.Web.UI.WebControls.TextBox TxtUf;
    protected global::System.Web.UI.WebControls.DropDownList ddlDashboardEntidadeDefaultInicial;
    protected global::System.Web.UI.WebControls.FileUpload FuPaginaPrincipal;
    protected global::System.Web.UI.WebControls.Image ImgLogoPrincipal;
    protected global::System.Web.UI.WebControls.ImageButton ImgBtExcluirLogoPrincipal;
    protected global::System.Web.UI.WebControls.FileUpload FuRelatorios;
    protected global::System.Web.UI.WebControls.Image ImgLogoRelatorio;
    protected global::System.Web.UI.WebControls.ImageButton ImgBtExcluirLogoRelatorio;
    protected global::System.Web.UI.WebControls.Button BtSalvar;
    protected global::System.Web.UI.WebControls.Button BtDesfazer;
    protected global::System.Web.UI.WebControls.Button btnExecutarWebEmiAuto;
    protected global::System.Web.UI.WebControls.Button btnExecutarWebPropAuto;
    protected global::System.Web.UI.WebControls.Button btnExecutarWebMalaDireta;
    protected global::AlertaModal AlertaModalUtilitarioDeAgendamentoExecutado;
}
