public partial class error_Erro
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.Image ImgErro500;
    protected global::System.Web.UI.WebControls.Image ImgErro404;
    protected global::System.Web.UI.WebControls.Image ImgErro403;
}
