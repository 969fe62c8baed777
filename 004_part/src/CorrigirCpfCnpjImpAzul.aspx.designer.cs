public partial class CorrigirCpfCnpjImpAzul
{
    protected global::System.Web.UI.WebControls.Label LblInformar;
}
