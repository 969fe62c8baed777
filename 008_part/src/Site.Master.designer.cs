public partial class Inicial
{
    protected global::System.Web.UI.Timer Timer1;
    protected global::System.Web.UI.WebControls.Image ImgLogoCorretora;
    protected global::System.Web.UI.WebControls.Menu Menu2;
    protected global::System.Web.UI.WebControls.LoginStatus LoginStatus1;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivContentInicial;
    protected global::System.Web.UI.WebControls.Label LblTextoMenu;
    protected global::System.Web.UI.WebControls.TreeView TvMenuLateral;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivConteudoPageInicial;
    protected global::System.Web.UI.WebControls.Label LblTituloPagina;
    protected global::System.Web.UI.WebControls.Label LblTextoFooterJalleVio;
    protected global::System.Web.UI.WebControls.Panel PlAlert;
    protected global::System.Web.UI.WebControls.Label LblTextoAlert;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalAlert;
    protected global::System.Web.UI.WebControls.Panel PlCadastrarSenha;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl DivInformaErroESenha;
    protected global::System.Web.UI.WebControls.Label LblInformaErroSenha;
    protected global::System.Web.UI.WebControls.Label LblPulaLinhaErroSenha;
    protected global::System.Web.UI.HtmlControls.HtmlTable tabCadastrarSenha;
    protected global::System.Web.UI.WebControls.Panel PlNotificacao;
    protected global::System.Web.UI.WebControls.Label LblDiasParaExpirar;
    protected global::System.Web.UI.WebControls.Button BtContinuar;
    protected global::System.Web.UI.WebControls.Panel PlCadastraSenha;
    protected global::System.Web.UI.WebControls.TextBox TxtSenha;
    protected global::System.Web.UI.WebControls.TextBox TxtConfirmaSenha;
    protected global::System.Web.UI.WebControls.Button BtCadastrarNovaSenha;
    protected global::AjaxControlToolkit.ModalPopupExtender ModalCadastrarSenha;
}
