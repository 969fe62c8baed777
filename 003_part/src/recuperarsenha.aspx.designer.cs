public partial class recuperarsenha
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.PasswordRecovery PasswordRecovery1;
}
