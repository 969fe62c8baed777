public partial class MenuSuperior
{
    protected global::System.Web.UI.WebControls.Image ImgLogoCorretora;
    protected global::System.Web.UI.WebControls.Label Label1;
    protected global::System.Web.UI.WebControls.Label Label2;
    protected global::System.Web.UI.WebControls.LoginStatus LoginStatus1;
}
