public partial class TabelasDeApoioPorto
{
    protected global::System.Web.UI.WebControls.Label LblArquivoTabelaApoioPorto;
    protected global::System.Web.UI.WebControls.CheckBox ChkBaixaAutomaticaCADAUT;
    protected global::System.Web.UI.WebControls.FileUpload FuArquivoPorto;
    protected global::System.Web.UI.WebControls.Label LblInformarSucessoImportacao;
    protected global::System.Web.UI.WebControls.Label LblInformarErro;
    protected global::System.Web.UI.WebControls.Label LblPularLinha;
}
