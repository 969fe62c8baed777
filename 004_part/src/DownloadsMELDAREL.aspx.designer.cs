public partial class DownloadsMELDAREL
{
    protected global::System.Web.UI.WebControls.LinkButton lnkDownloadAnyDesk;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_ajudawb;
    protected global::System.Web.UI.WebControls.LinkButton lnkDownloadAjudaWB;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_client_cloud;
    protected global::System.Web.UI.WebControls.LinkButton lnkDownloadInstalarCloudClient;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_winbonus;
    protected global::System.Web.UI.WebControls.LinkButton lnkDownloadInstalarWinBonus;
    protected global::System.Web.UI.WebControls.LinkButton LnkAtualizarJalleVio;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl div_agendamento;
    protected global::System.Web.UI.WebControls.LinkButton lnkDownloadUtilitariosDeAgendamento;
    protected global::System.Web.UI.WebControls.LinkButton LnkAtualizacaoAutomaticaUtilitariosDeAgendamento;
    protected global::System.Web.UI.HtmlControls.HtmlGenericControl divWebServiceIntegracaoTEx;
    protected global::System.Web.UI.UpdatePanel UpdatePanelAtualizacaoWebServiceIntegracaoTEx;
    protected global::System.Web.UI.WebControls.LinkButton LnkAtualizacaoAutomaticaWebServiceIntegracaoTEx;
}
