public partial class TabelasDeApoioAllianz
{
    protected global::System.Web.UI.WebControls.Label LblArquivoTabelaApoioAllianz;
    protected global::System.Web.UI.WebControls.FileUpload FuArquivoAllianz;
    protected global::System.Web.UI.WebControls.Label LblInformarSucessoImportacao;
    protected global::System.Web.UI.WebControls.Label LblInformarErro;
    protected global::System.Web.UI.WebControls.Label LblPularLinha;
}
