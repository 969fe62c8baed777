public partial class ImportacaoEmissaoWEB
{
    protected global::System.Web.UI.WebControls.Label LblInforma;
    protected global::System.Web.UI.WebControls.Label LblPularLinha;
    protected global::System.Web.UI.WebControls.Label LblCodigoSeguradora;
    protected global::System.Web.UI.WebControls.Label LblFantasiaSeguradora;
    protected global::System.Web.UI.WebControls.Label LblFantasiaDigitada;
    protected global::System.Web.UI.WebControls.Label LblIntegracaoEdiweb;
    protected global::System.Web.UI.WebControls.Label Caminho;
    protected global::System.Web.UI.WebControls.TextBox TxtCaminho;
    protected global::System.Web.UI.WebControls.Label CaminhoCloud;
    protected global::System.Web.UI.WebControls.TextBox TxtCaminhoCloud;
    protected global::System.Web.UI.WebControls.HiddenField Aux_Imp_Cloud;
    protected global::System.Web.UI.WebControls.FileUpload FuUploadArquivos;
    protected global::System.Web.UI.WebControls.Button BtUpload;
    protected global::System.Web.UI.WebControls.Label LblInformaUploadRealizado;
    protected global::System.Web.UI.WebControls.Button BtImportar;
    protected global::System.Web.UI.WebControls.Label LblInformarSucessoImportacao;
    protected global::System.Web.UI.WebControls.LinkButton LkVisualizarRelatorio;
    protected global::AlertaModal AlertaModalCaminhoNaoCadastrado;

    public new Inicial Master
    {
        get { return (Inicial)base.Master; }
    }
}
