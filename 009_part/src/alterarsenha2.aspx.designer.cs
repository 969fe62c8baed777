public partial class alterarsenha2
{
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    protected global::System.Web.UI.WebControls.Panel PlNotificacao;
    protected global::System.Web.UI.WebControls.Button BtContinuar;
    protected global::System.Web.UI.WebControls.Panel PlCadastraSenha;
    protected global::System.Web.UI.WebControls.TextBox TxtSenha;
    protected global::System.Web.UI.WebControls.TextBox TxtConfirmaSenha;
    protected global::System.Web.UI.WebControls.Button BtCadastrarNovaSenha;
}
