/*
 * Download and update center. Each request records in ViewState whether the user may fully access
 * this page. The first load sets the labels, hides the desktop download blocks on mobile browsers
 * and shows the integration web service section only for two CNPJ/CPF values. The link handlers
 * stream installers through cTelveTro.tryDownloadsWB or start automatic updates through cTelveTro,
 * using the connection string in Application["CS"] and the session flag SESSION_KEY_EHCLOUDLDA.
 */
using System;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Meldarel.Lib;
using Meldarel.Lib.Constantes.Caminho;

public partial class DownloadsMELDAREL : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO user = new CUsuarioDAO();
        // The check is keyed by this page's file name, DownloadsMELDAREL.aspx. It runs before the
        // IsPostBack test, so the flag is refreshed on postbacks too.
        ViewState["acesso_total"] = user.verificaUsuarioTemAcessoPagina(System.IO.Path.GetFileName(Context.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            Label lbTitulo = (Label)this.Page.Master.FindControl("LblTituloPagina");
            lbTitulo.Text = "WinBônus WEB MELDAREL Download Center";
            lbTitulo.Visible = true;
            Label lbTextoMenu = (Label)(this.Page.Master.FindControl("LblTextoMenu"));
            lbTextoMenu.Text = "Downloads";
            lbTextoMenu.Visible = true;

            if (cTelveTro.isMobileBrowser())
            {
                div_ajudawb.Visible = false;
                div_client_cloud.Visible = false;
                div_winbonus.Visible = false;
                div_agendamento.Visible = false;
            }


            CControles Controles = new CControles(Application["CS"].ToString());
            // Only '-' and '/' are stripped before comparing, so a stored "12/34-5" is compared as
            // "12345". Any other punctuation stays and must also appear in the constant for a
            // match. Both constants must differ from the value for the section to be hidden.
            if (!Controles.getCNPJouCPF().Replace("-", "").Replace("/", "").Equals(Meldarel.Lib.Constantes.CWB.cnpj_cpf_PRIBEBEX) &&
                !Controles.getCNPJouCPF().Replace("-", "").Replace("/", "").Equals(Meldarel.Lib.Constantes.CWB.cnpj_cpf_WBDESENV))
            {
                divWebServiceIntegracaoTEx.Visible = false;
                UpdatePanelAtualizacaoWebServiceIntegracaoTEx.Visible = false;
            }
        }
    }

    public void lnkDownloadAnyDesk_OnClick(object sender, EventArgs e)
    {
        cTelveTro.tryDownloadsSuporteRemoto(Response);
    }

    public void lnkDownloadAjudaWB_OnClick(object sender, EventArgs e)
    {
        cTelveTro.tryDownloadsWB(Response, "AJUDAWB.EXE", true);
    }

    public void lnkDownloadInstalarCloudClient_OnClick(object sender, EventArgs e)
    {
        cTelveTro.tryDownloadsWB(Response, "InstalarCloudClient.exe", false);
    }

    public void lnkDownloadInstalarWinBonus_OnClick(object sender, EventArgs e)
    {
        cTelveTro.tryDownloadsWB(Response, "InstalarWINBONUS.exe", false);
    }

    protected void LnkAtualizarJalleVio_Click(object sender, EventArgs e)
    {
        // The update runs between copying and restoring the listed subfolders, so whatever
        // copiarSubpastasJalleVioImportantes saved is put back after it. The user is then sent to
        // the login page.
        CJalleVio cwb = new CJalleVio(Application, Session);
        cwb.copiarSubpastasJalleVioImportantes();

        cTelveTro.atualizarJalleVio(cTelveTro.Aplicativo.Winbonus, CWinbonus.getCaminhoAplicacaoWINBONUS(), Application["CS"].ToString(),
            Convert.ToBoolean(Session[Meldarel.Lib.Constantes.CWB.SESSION_KEY_EHCLOUDLDA]), Meldarel.Lib.Constantes.CWB.APPLICATIONNAME_JALLEVIO, "");
        cwb.restaurarSubpastasJalleVioImportantes();

        Response.Redirect("~/Login.aspx");
    }

    public void lnkDownloadUtilitariosDeAgendamento_OnClick(object sender, EventArgs e)
    {
        cTelveTro.tryDownloadsWB(Response, "UtilitariosDeAgendamento.zip", false);
    }

    public void LnkAtualizacaoAutomaticaUtilitariosDeAgendamento_Click(object sender, EventArgs e)
    {
        CControles Controles = new CControles(Application["CS"].ToString());
        // Convert.ToBoolean returns false for a missing session entry, so a session without the
        // cloud key runs this update as non-cloud. The same holds for the other two update
        // handlers.
        cTelveTro.atualizarUtilitariosDeAgendamentoAutomaticamenteViaWB_INSTALL_APP_EXE(cTelveTro.Aplicativo.Winbonus, CWinbonus.getCaminhoAplicacaoWINBONUS(), Application["CS"].ToString(),
            Convert.ToBoolean(Session[Meldarel.Lib.Constantes.CWB.SESSION_KEY_EHCLOUDLDA]), true, "WinBônus WEB");
    }  
    
    public void LnkAtualizacaoAutomaticaWebServiceIntegracaoTEx_Click(object sender, EventArgs e)
    {
        CControles Controles = new CControles(Application["CS"].ToString());
        cTelveTro.atualizarWebServiceLDATExAutomaticamenteViaWB_INSTALL_APP_EXE(cTelveTro.Aplicativo.Winbonus, CWinbonus.getCaminhoAplicacaoWINBONUS(), Application["CS"].ToString(),
            Convert.ToBoolean(Session[Meldarel.Lib.Constantes.CWB.SESSION_KEY_EHCLOUDLDA]), true, "WinBônus WEB");
    }
}
