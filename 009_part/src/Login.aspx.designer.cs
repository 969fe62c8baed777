public partial class Login
{
    protected global::System.Web.UI.WebControls.Image ImgCorretora;
    protected global::System.Web.UI.WebControls.Label LblNomeFantasia;
    protected global::System.Web.UI.WebControls.Label LblLogradouro;
    protected global::System.Web.UI.WebControls.Label LblBairro;
    protected global::System.Web.UI.WebControls.Label LblCidade;
    protected global::System.Web.UI.WebControls.Label LblUf;
    protected global::System.Web.UI.WebControls.Label LblCep;
    protected global::System.Web.UI.WebControls.Label LblTelComercial;
    protected global::System.Web.UI.WebControls.Label LblFax;
    protected global::System.Web.UI.WebControls.Label LblEmail;
    protected global::System.Web.UI.WebControls.Label LblHomePage;
    protected global::System.Web.UI.WebControls.Login Login1;
    protected global::System.Web.UI.WebControls.LinkButton LkEsqueciSenha;
    protected global::System.Web.UI.WebControls.LinkButton lnkHelpWB;
    protected global::System.Web.UI.WebControls.LinkButton lnkSuporteRemotoAnyDesk;
    protected global::System.Web.UI.WebControls.Label LblVersao;
    protected global::System.Web.UI.WebControls.Label LblTextoAlert;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalAlert;
    protected global::System.Web.UI.WebControls.Panel PlCadastrarSenha;
    protected global::System.Web.UI.WebControls.Panel PlNotificacao;
    protected global::System.Web.UI.WebControls.Label LblMsgCadastrarSenha;
    protected global::System.Web.UI.WebControls.Button BtContinuar;
    protected global::System.Web.UI.WebControls.Panel PlCadastraSenha;
    protected global::System.Web.UI.WebControls.TextBox TxtSenha;
    protected global::System.Web.UI.WebControls.TextBox TxtConfirmaSenha;
    protected global::System.Web.UI.WebControls.Label LblInformaErroSenha;
    protected global::System.Web.UI.WebControls.Label LblPulaLinhaErroSenha;
    protected global::System.Web.UI.WebControls.Button BtCadastrarNovaSenha;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalCadastrarSenha;
    protected global::System.Web.UI.WebControls.Label LblTextoInformativo;
    protected global::System.Web.UI.WebControls.Button ButtonAtualizarJalleVio;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalAtualizaJalleVio;
}
