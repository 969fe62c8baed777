public partial class Cadastrar
{
    protected global::System.Web.UI.WebControls.CreateUserWizard CreateUserWizard1;
    protected global::System.Web.UI.WebControls.CreateUserWizardStep CreateUserWizardStep1;
    protected global::System.Web.UI.WebControls.CompleteWizardStep CompleteWizardStep1;
}
