public partial class alterarsenha
{
    protected global::System.Web.UI.WebControls.Panel PlInforma;
    protected global::System.Web.UI.WebControls.TextBox TxtSenhaAntiga;
    protected global::System.Web.UI.WebControls.TextBox TxtSenhaNova;
    protected global::System.Web.UI.WebControls.TextBox TxtConSenhaNova;
    protected global::System.Web.UI.WebControls.Button BtOk;
    protected global::System.Web.UI.WebControls.Label LblErro;
    protected global::System.Web.UI.WebControls.Label LblInforma;
}
