/*
 * Lets a user view and change the settings of five automatic mailings, each on its own tab:
 * Aniversario, Renovacao, Emissao, Habilitacao (the CNH objects) and Parcelas. Each mailing has
 * e-mail and SMS options. On the first request, Page_Load fills every tab from its stored
 * configuration object, colours the tab titles from the enable and SMS check boxes, and reads a
 * global SMS flag from the controles table. BtOK_Click reads the posted tabs one after another and
 * stores any uploaded template file. It validates and saves each tab on its own, and reloads the
 * page data only when all five were saved. Two sample-file buttons and their download links let
 * the user generate and fetch files from the application folder returned by
 * CWinbonus.getCaminhoAplicacaoWINBONUS.
 */
using System;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

using ASP;
using System.IO;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

public partial class ConfiguracaoMalaAutomatica : System.Web.UI.Page
{

    /// <summary>
    /// Returns the request's profile cast to DefaultProfile. The cast throws InvalidCastException
    /// if Context.Profile holds a different profile type.
    /// </summary>
    protected System.Web.Profile.DefaultProfile Profile
    {
        get { return (System.Web.Profile.DefaultProfile)Context.Profile; }
    }

    /// <summary>
    /// Returns the running HttpApplication cast to Global, from the ASP namespace imported at the
    /// top. Like Profile, it casts the existing context object and creates no new instance.
    /// </summary>
    protected Global ApplicationInstance
    {
        get { return (Global)Context.ApplicationInstance; }
    }

    /// <summary>
    /// Runs on every request. It records page access first, then does the one-time filling of the
    /// master page and the tabs only on the initial GET.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO oUsuarioDAO = new CUsuarioDAO();

        // This runs on postbacks too, so the stored result is refreshed each request. The key is
        // the page's bare file name: Path.GetFileName strips the folders from Request.FilePath,
        // leaving only the .aspx name. The result is kept in ViewState under acesso_total.
        ViewState["acesso_total"] = oUsuarioDAO.verificaUsuarioTemAcessoPagina(Path.GetFileName(System.Web.HttpContext.Current.Request.FilePath));

        // Loading is limited to the first request because, on a postback, the controls already
        // hold the posted values. Running buscaDadosMalaDireta again would overwrite what the user
        // typed before BtOK_Click reads it.
        if (!IsPostBack)
        {
            // The title label, menu tree and menu caption live on the master page and are reached
            // by ID through FindControl. Each must exist there with exactly these IDs for the
            // casts and property sets that follow to work.
            Label lblTitPag = (Label)this.Page.Master.FindControl("LblTituloPagina");
            lblTitPag.Text = "Configuração de Mala Direta Automática por E-mail";
            lblTitPag.Visible = true;

            CMenu oMenu = new CMenu();
            // Builds the side tree with suporte.aspx as the page key and false as the last
            // argument, rather than this page's own name. The caption set below is Suporte as
            // well.
            oMenu.montaTreeView("suporte.aspx", (TreeView)this.Page.Master.FindControl("TvMenuLateral"), false);
            
            Label LblTitulo = (Label)this.Page.Master.FindControl("LblTextoMenu");
            LblTitulo.Text = "Suporte";            
            LblTitulo.Visible = true;

            // Order matters here. buscaDadosMalaDireta sets the enable and SMS check boxes, and
            // colocaCorDiferenciadaAba reads those same boxes to pick each tab's colour and tick
            // image.
            buscaDadosMalaDireta();
            colocaCorDiferenciadaAba();
            // The information panel starts hidden; it is shown only by a fully successful save or
            // by a sample-file button.
            divInformar.Visible = false;
            // Shows or hides the red global-SMS warnings from the controles table. It opens its
            // own database connection.
            ChecaConfigGeraisEnviaSMS();
        }
    }

    /// <summary>
    /// Copies the stored configuration into the five tabs, one block per mailing object:
    /// Aniversario, Renovacao, Emissao, VencCNH, VencParcelas. In each block, buscaConfiguracao is
    /// called only after the row-exists check passes, and every Mala_ property read afterwards
    /// depends on that load. Called on the first request and again after a save in which all five
    /// tabs passed, so the page shows what was stored.
    /// </summary>
    private void buscaDadosMalaDireta()
    {
        CMalaAutomaticaAniversario oMalaAutomaticaAniversario = new CMalaAutomaticaAniversario();
        CMalaAutomaticaRenovacao oMalaAutomaticaRenovacao = new CMalaAutomaticaRenovacao();
        CMalaAutomaticaEmissao oMalaAutomaticaEmissao = new CMalaAutomaticaEmissao();
        CMalaAutomaticaVencCNH oMalaAutomaticaVencCNH = new CMalaAutomaticaVencCNH();
        CMalaAutomaticaVencParcelas oMalaAutomaticaVencParcelas = new CMalaAutomaticaVencParcelas();

        // Without a configuration row, the else branch only resets the model label to the red
        // placeholder and hides the two history titles. Check boxes, text boxes and lists keep
        // whatever they already hold.
        if (oMalaAutomaticaAniversario.verificaSeExisteLinhaTabelaDeConfiguracao())
        {
            oMalaAutomaticaAniversario.buscaConfiguracao();

            // Only the exact text "S" checks the box. "N", null, lower-case "s" or any other value
            // leaves it unchecked.
            if (oMalaAutomaticaAniversario.Mala_envio == "S")
                CheckHabilitarEnvioAniversario.Checked = true;
            else
                CheckHabilitarEnvioAniversario.Checked = false;


            // The subject is copied as stored, with no trimming or fallback. A null subject leaves
            // the box empty.
            TxtAssuntoEmailAniversario.Text = oMalaAutomaticaAniversario.Mala_assunto_email;

            // The date title is shown when either channel has a last-send date. Each channel
            // without a date shows Sem Envio beside the other's date. Example: an e-mail date with
            // an empty SMS date shows that date and Sem Envio. Two empty dates hide the title and
            // leave the date labels as they were.
            if ((string.IsNullOrEmpty(oMalaAutomaticaAniversario.Mala_ultimo_envio) == false || string.IsNullOrEmpty(oMalaAutomaticaAniversario.Mala_ultimo_envio_sms) == false))
            {
                LblTituloDataHoraAniversario.Visible = true;

                if (!string.IsNullOrEmpty(oMalaAutomaticaAniversario.Mala_ultimo_envio))
                    LblDataHoraUltimoEnvioAniversario.Text = oMalaAutomaticaAniversario.Mala_ultimo_envio;
                else
                    LblDataHoraUltimoEnvioAniversario.Text = "Sem Envio";

                if (!string.IsNullOrEmpty(oMalaAutomaticaAniversario.Mala_ultimo_envio_sms))
                    LblDataHoraUltimoEnvioAniversarioSMS.Text = oMalaAutomaticaAniversario.Mala_ultimo_envio_sms;
                else
                    LblDataHoraUltimoEnvioAniversarioSMS.Text = "Sem Envio";
            }
            else
                LblTituloDataHoraAniversario.Visible = false;
            
            // A stored model file name is shown in green, and an empty one shows the placeholder
            // in red. BtOK_Click reads this label back when no new file is uploaded, so the
            // placeholder text is also the marker for no model.
            if (!string.IsNullOrEmpty(oMalaAutomaticaAniversario.Mala_caminho_doc))
            {
                LblArquivoEscolhidoAniversario.Text = oMalaAutomaticaAniversario.Mala_caminho_doc;
                LblArquivoEscolhidoAniversario.ForeColor = cor_existe_modelo_selecionado;
            }
            else
            {
                LblArquivoEscolhidoAniversario.Text = _Nao_existe_modelo_escolhido;
                LblArquivoEscolhidoAniversario.ForeColor = cor_modelo_nao_selecionado;
            }

            // Totals use the same test as the dates. A channel's count is printed only when that
            // channel has a last-send date, so a stored count without a date still reads Sem
            // Envio.
            if ((string.IsNullOrEmpty(oMalaAutomaticaAniversario.Mala_ultimo_envio) == false || string.IsNullOrEmpty(oMalaAutomaticaAniversario.Mala_ultimo_envio_sms) == false))
            {
                LblTituloTotalEnviadoAniversario.Visible = true;

                if (!string.IsNullOrEmpty(oMalaAutomaticaAniversario.Mala_ultimo_envio))
                    LblTotalEnviadosAniversario.Text = oMalaAutomaticaAniversario.Mala_total_envio.ToString();
                else
                    LblTotalEnviadosAniversario.Text = "Sem Envio";

                if (!string.IsNullOrEmpty(oMalaAutomaticaAniversario.Mala_ultimo_envio_sms))
                    LblTotalEnviadosAniversarioSMS.Text = oMalaAutomaticaAniversario.Mala_total_envio_sms.ToString();
                else
                    LblTotalEnviadosAniversarioSMS.Text = "Sem Envio";
            }
            else
                LblTituloTotalEnviadoAniversario.Visible = false;

            // Clears the current radio selection before choosing the stored one. RadioButtonList
            // reports the first item whose Selected is true, so leaving the old item set would
            // hide the stored type. A stored type other than F, J or A leaves no item selected at
            // all.
            rbTipoPessoaAniversario.Items.FindByValue(rbTipoPessoaAniversario.SelectedValue).Selected = false;
            switch (oMalaAutomaticaAniversario.Mala_tipo_pessoa)
            {
                case "F":
                    rbTipoPessoaAniversario.Items.FindByValue("F").Selected = true;
                    break;
                case "J":
                    rbTipoPessoaAniversario.Items.FindByValue("J").Selected = true;
                    break;
                case "A":
                    rbTipoPessoaAniversario.Items.FindByValue("A").Selected = true;
                    break;
            }

            // Ticks each status item whose value appears anywhere in the stored text. That text is
            // the quoted, comma-separated list BtOK_Click builds, such as 'A','C', and the match
            // is a plain substring test. Items are only ever ticked here, never unticked.
            foreach (ListItem liStatusCliente in CheckListStatusClienteAniversario.Items)
            { if (oMalaAutomaticaAniversario.Mala_status_cli.Contains(liStatusCliente.Value)) CheckListStatusClienteAniversario.Items.FindByValue(liStatusCliente.Value).Selected = true; }
            #region SMS
            // The SMS flag follows the same exact-"S" rule as the enable flag.
            if (oMalaAutomaticaAniversario.Mala_enviar_sms == "S")
                CheckEnviaSMSAniversario.Checked = true;
            else
                CheckEnviaSMSAniversario.Checked = false;

            // SMS text is copied only when the stored text is neither empty nor null. Otherwise
            // the box keeps its markup default, or the posted text when called after a save.
            if (oMalaAutomaticaAniversario.Mala_texto_sms != "" && oMalaAutomaticaAniversario.Mala_texto_sms != null)
                TxtSMSAniversario.Text = oMalaAutomaticaAniversario.Mala_texto_sms.ToString();
            #endregion
        }
        else
        {
            // No configuration row: only the placeholder and the hidden titles are set. Tab
            // colours later come from whatever state the check boxes already have.
            LblArquivoEscolhidoAniversario.Text = _Nao_existe_modelo_escolhido;
            LblArquivoEscolhidoAniversario.ForeColor = cor_modelo_nao_selecionado;
            LblTituloTotalEnviadoAniversario.Visible = false;
            LblTituloDataHoraAniversario.Visible = false;
        }

        // The Renovacao block follows the same pattern, with lead days in place of person type and
        // with no status list.
        if (oMalaAutomaticaRenovacao.verificaSeExisteLinhaTabelaDeConfiguracao())
        {
            oMalaAutomaticaRenovacao.buscaConfiguracao();

            if (oMalaAutomaticaRenovacao.Mala_envio == "S")
                CheckHabilitarEnvioRenovacao.Checked = true;
            else
                CheckHabilitarEnvioRenovacao.Checked = false;

            
            // Lead days are written with ToString, so a stored 0 shows as 0 rather than an empty
            // box. BtOK_Click reads this same box back as text.
            TxtNumeroDiasAntecipacaoRenovacao.Text = oMalaAutomaticaRenovacao.Mala_dias_antec.ToString();


            TxtAssuntoEmailRenovacao.Text = oMalaAutomaticaRenovacao.Mala_assunto_email;

            if ((string.IsNullOrEmpty(oMalaAutomaticaRenovacao.Mala_ultimo_envio) == false || string.IsNullOrEmpty(oMalaAutomaticaRenovacao.Mala_ultimo_envio_sms) == false))
            {
                LblTituloDataHoraRenovacao.Visible = true;

                if (!string.IsNullOrEmpty(oMalaAutomaticaRenovacao.Mala_ultimo_envio))
                    LblDataHoraUltimoEnvioRenovacao.Text = oMalaAutomaticaRenovacao.Mala_ultimo_envio;
                else
                    LblDataHoraUltimoEnvioRenovacao.Text = "Sem Envio";

                if (!string.IsNullOrEmpty(oMalaAutomaticaRenovacao.Mala_ultimo_envio_sms))
                    LblDataHoraUltimoEnvioRenovacaoSMS.Text = oMalaAutomaticaRenovacao.Mala_ultimo_envio_sms;
                else
                    LblDataHoraUltimoEnvioRenovacaoSMS.Text = "Sem Envio";
            }
            else
                LblTituloDataHoraRenovacao.Visible = false;

            if (!string.IsNullOrEmpty(oMalaAutomaticaRenovacao.Mala_caminho_doc))
            {
                LblArquivoEscolhidoRenovacao.Text = oMalaAutomaticaRenovacao.Mala_caminho_doc;
                LblArquivoEscolhidoRenovacao.ForeColor = cor_existe_modelo_selecionado;
            }
            else
            {
                LblArquivoEscolhidoRenovacao.Text = _Nao_existe_modelo_escolhido;
                LblArquivoEscolhidoRenovacao.ForeColor = cor_modelo_nao_selecionado;
            }

            if ((string.IsNullOrEmpty(oMalaAutomaticaRenovacao.Mala_ultimo_envio) == false || string.IsNullOrEmpty(oMalaAutomaticaRenovacao.Mala_ultimo_envio_sms) == false))
            {
                LblTituloTotalEnviadoRenovacao.Visible = true;

                if (!string.IsNullOrEmpty(oMalaAutomaticaRenovacao.Mala_ultimo_envio))
                    LblTotalEnviadosRenovacao.Text = oMalaAutomaticaRenovacao.Mala_total_envio.ToString();
                else
                    LblTotalEnviadosRenovacao.Text = "Sem Envio";

                if (!string.IsNullOrEmpty(oMalaAutomaticaRenovacao.Mala_ultimo_envio_sms))
                    LblTotalEnviadosRenovacaoSMS.Text = oMalaAutomaticaRenovacao.Mala_total_envio_sms.ToString();
                else
                    LblTotalEnviadosRenovacaoSMS.Text = "Sem Envio";
            }
            else
                LblTituloTotalEnviadoRenovacao.Visible = false;

            #region SMS
            if (oMalaAutomaticaRenovacao.Mala_enviar_sms == "S")
                CheckEnviaSMSRenocacao.Checked = true;
            else
                CheckEnviaSMSRenocacao.Checked = false;

            if (oMalaAutomaticaRenovacao.Mala_texto_sms != "" && oMalaAutomaticaRenovacao.Mala_texto_sms != null)
                TxtSMSRenovacao.Text = oMalaAutomaticaRenovacao.Mala_texto_sms.ToString();
            #endregion
        }
        else
        {
            LblArquivoEscolhidoRenovacao.Text = _Nao_existe_modelo_escolhido;
            LblArquivoEscolhidoRenovacao.ForeColor = cor_modelo_nao_selecionado;
            LblTituloTotalEnviadoRenovacao.Visible = false;
            LblTituloDataHoraRenovacao.Visible = false;
        }

        // The Emissao block stores its day count in Mala_dias_apos instead of Mala_dias_antec, and
        // has neither a status list nor a person type.
        if (oMalaAutomaticaEmissao.verificaSeExisteLinhaTabelaDeConfiguracao())
        {
            oMalaAutomaticaEmissao.buscaConfiguracao();

            if (oMalaAutomaticaEmissao.Mala_envio == "S")
                CheckHabilitarEnvioEmissao.Checked = true;
            else
                CheckHabilitarEnvioEmissao.Checked = false;


            // The day count is printed as stored. On save, an empty box on a disabled tab becomes
            // 1 here, while the other day fields default to 10.
            TxtNumeroDiasAposEmissao.Text = oMalaAutomaticaEmissao.Mala_dias_apos.ToString();


            TxtAssuntoEmailEmissao.Text = oMalaAutomaticaEmissao.Mala_assunto_email;

            if ((string.IsNullOrEmpty(oMalaAutomaticaEmissao.Mala_ultimo_envio) == false || string.IsNullOrEmpty(oMalaAutomaticaEmissao.Mala_ultimo_envio_sms) == false))
            {
                LblTituloDataHoraEmissao.Visible = true;

                if (!string.IsNullOrEmpty(oMalaAutomaticaEmissao.Mala_ultimo_envio))
                    LblDataHoraUltimoEnvioEmissao.Text = oMalaAutomaticaEmissao.Mala_ultimo_envio;
                else
                    LblDataHoraUltimoEnvioEmissao.Text = "Sem Envio";

                if (!string.IsNullOrEmpty(oMalaAutomaticaEmissao.Mala_ultimo_envio_sms))
                    LbldataHoraUltimoEnvioEmissaoSMS.Text = oMalaAutomaticaEmissao.Mala_ultimo_envio_sms;
                else
                    LbldataHoraUltimoEnvioEmissaoSMS.Text = "Sem Envio";

            }
            else
                LblTituloDataHoraEmissao.Visible = false;
            
            if (!string.IsNullOrEmpty(oMalaAutomaticaEmissao.Mala_caminho_doc))
            {
                LblArquivoEscolhidoEmissao.Text = oMalaAutomaticaEmissao.Mala_caminho_doc;
                LblArquivoEscolhidoEmissao.ForeColor = cor_existe_modelo_selecionado;
            }
            else
            {
                LblArquivoEscolhidoEmissao.Text = _Nao_existe_modelo_escolhido;
                LblArquivoEscolhidoEmissao.ForeColor = cor_modelo_nao_selecionado;
            }

            if ((string.IsNullOrEmpty(oMalaAutomaticaEmissao.Mala_ultimo_envio) == false || string.IsNullOrEmpty(oMalaAutomaticaEmissao.Mala_ultimo_envio_sms) == false))
            {
                LblTituloTotalEnviadoEmissao.Visible = true;

                if (!string.IsNullOrEmpty(oMalaAutomaticaEmissao.Mala_ultimo_envio))
                    LblTotalEnviadosEmissao.Text = oMalaAutomaticaEmissao.Mala_total_envio.ToString();
                else
                    LblTotalEnviadosEmissao.Text = "Sem Envio";

                if (!string.IsNullOrEmpty(oMalaAutomaticaEmissao.Mala_ultimo_envio_sms))
                    LblTotalEnviadosEmissaoSMS.Text = oMalaAutomaticaEmissao.Mala_total_envio_sms.ToString();
                else
                    LblTotalEnviadosEmissaoSMS.Text = "Sem Envio";
            }
            else
                LblTituloTotalEnviadoEmissao.Visible = false;

            #region SMS
            if (oMalaAutomaticaEmissao.Mala_enviar_sms == "S")
                CheckEnviaSMSEmissao.Checked = true;
            else
                CheckEnviaSMSEmissao.Checked = false;

            if (oMalaAutomaticaEmissao.Mala_texto_sms != "" && oMalaAutomaticaEmissao.Mala_texto_sms != null)
                TxtSMSEmissao.Text = oMalaAutomaticaEmissao.Mala_texto_sms.ToString();
            #endregion
        }
        else
        {
            LblArquivoEscolhidoEmissao.Text = _Nao_existe_modelo_escolhido;
            LblArquivoEscolhidoEmissao.ForeColor = cor_modelo_nao_selecionado;
            LblTituloTotalEnviadoEmissao.Visible = false;
            LblTituloDataHoraEmissao.Visible = false;
        }

        // The VencCNH block fills the controls suffixed Habilitacao. It has lead days and a status
        // list but no person type.
        if (oMalaAutomaticaVencCNH.verificaSeExisteLinhaTabelaDeConfiguracao())
        {
            oMalaAutomaticaVencCNH.buscaConfiguracao();

            if (oMalaAutomaticaVencCNH.Mala_envio == "S")
                CheckHabilitarEnvioHabilitacao.Checked = true;
            else
                CheckHabilitarEnvioHabilitacao.Checked = false;


            TxtNumeroDiasAntecipacaoHabilitacao.Text = oMalaAutomaticaVencCNH.Mala_dias_antec.ToString();

            
            TxtAssuntoEmailHabilitacao.Text = oMalaAutomaticaVencCNH.Mala_assunto_email;


            if ((string.IsNullOrEmpty(oMalaAutomaticaVencCNH.Mala_ultimo_envio) == false || string.IsNullOrEmpty(oMalaAutomaticaVencCNH.Mala_ultimo_envio_sms) == false))
            {
                LblTituloDataHoraHabilitacao.Visible = true;

                if (!string.IsNullOrEmpty(oMalaAutomaticaVencCNH.Mala_ultimo_envio))
                    LblDataHoraUltimoEnvioHabilitacao.Text = oMalaAutomaticaVencCNH.Mala_ultimo_envio;
                else
                    LblDataHoraUltimoEnvioHabilitacao.Text = "Sem Envio";

                if (!string.IsNullOrEmpty(oMalaAutomaticaVencCNH.Mala_ultimo_envio_sms))
                    LblDataHoraUltimoEnvioHabilitacaoSMS.Text = oMalaAutomaticaVencCNH.Mala_ultimo_envio_sms;
                else
                    LblDataHoraUltimoEnvioHabilitacaoSMS.Text = "Sem Envio";
            }
            else
                LblTituloDataHoraHabilitacao.Visible = false;
            
            if (!string.IsNullOrEmpty(oMalaAutomaticaVencCNH.Mala_caminho_doc))
            {
                LblArquivoEscolhidoHabilitacao.Text = oMalaAutomaticaVencCNH.Mala_caminho_doc;
                LblArquivoEscolhidoHabilitacao.ForeColor = cor_existe_modelo_selecionado;
            }
            else
            {
                LblArquivoEscolhidoHabilitacao.Text = _Nao_existe_modelo_escolhido;
                LblArquivoEscolhidoHabilitacao.ForeColor = cor_modelo_nao_selecionado;
            }

            if ((string.IsNullOrEmpty(oMalaAutomaticaVencCNH.Mala_ultimo_envio) == false || string.IsNullOrEmpty(oMalaAutomaticaVencCNH.Mala_ultimo_envio_sms) == false))
            {
                LblTituloTotalEnviadoHabilitacao.Visible = true;

                if (!string.IsNullOrEmpty(oMalaAutomaticaVencCNH.Mala_ultimo_envio))
                    LblTotalEnviadosHabilitacao.Text = oMalaAutomaticaVencCNH.Mala_total_envio.ToString();
                else
                    LblTotalEnviadosHabilitacao.Text = "Sem Envio";

                if (!string.IsNullOrEmpty(oMalaAutomaticaVencCNH.Mala_ultimo_envio_sms))
                    LblTotalEnviadosHabilitacaoSMS.Text = oMalaAutomaticaVencCNH.Mala_total_envio_sms.ToString();
                else
                    LblTotalEnviadosHabilitacaoSMS.Text = "Sem Envio";
            }
            else
                LblTituloTotalEnviadoHabilitacao.Visible = false;
            
            // Uses the same substring match as the Aniversario status list, against the list
            // BtOK_Click builds for this tab.
            foreach (ListItem liStatusCliente in CheckListStatusClienteHabilitacao.Items)
            { if (oMalaAutomaticaVencCNH.Mala_status_cli.Contains(liStatusCliente.Value)) CheckListStatusClienteHabilitacao.Items.FindByValue(liStatusCliente.Value).Selected = true; }
            #region SMS
            if (oMalaAutomaticaVencCNH.Mala_enviar_sms == "S")
                CheckEnviaSMSCNH.Checked = true;
            else
                CheckEnviaSMSCNH.Checked = false;

            if (oMalaAutomaticaVencCNH.Mala_texto_sms != "" && oMalaAutomaticaVencCNH.Mala_texto_sms != null)
                TxtSMSCNH.Text = oMalaAutomaticaVencCNH.Mala_texto_sms.ToString();
            #endregion
        }
        else
        {
            LblArquivoEscolhidoHabilitacao.Text = _Nao_existe_modelo_escolhido;
            LblArquivoEscolhidoHabilitacao.ForeColor = cor_modelo_nao_selecionado;
            LblTituloTotalEnviadoHabilitacao.Visible = false;
            LblTituloDataHoraHabilitacao.Visible = false;
        }

        // The VencParcelas block has lead days, subject, model and SMS only. No status list or
        // person type is loaded.
        if (oMalaAutomaticaVencParcelas.verificaSeExisteLinhaTabelaDeConfiguracao())
        {
            oMalaAutomaticaVencParcelas.buscaConfiguracao();

            if (oMalaAutomaticaVencParcelas.Mala_envio == "S")
                CheckHabilitarEnvioParcelas.Checked = true;
            else
                CheckHabilitarEnvioParcelas.Checked = false;

            
            TxtNumeroDiasAntecipacaoVencParcelas.Text = oMalaAutomaticaVencParcelas.Mala_dias_antec.ToString();
             

            TxtAssuntoEmailParcelas.Text = oMalaAutomaticaVencParcelas.Mala_assunto_email;
            
            if ((string.IsNullOrEmpty(oMalaAutomaticaVencParcelas.Mala_ultimo_envio) == false || string.IsNullOrEmpty(oMalaAutomaticaVencParcelas.Mala_ultimo_envio_sms) == false))
            {
                LblTituloDataHoraParcelas.Visible = true;

                if (!string.IsNullOrEmpty(oMalaAutomaticaVencParcelas.Mala_ultimo_envio))
                    LblDataHoraUltimoEnvioParcelas.Text = oMalaAutomaticaVencParcelas.Mala_ultimo_envio;
                else
                    LblDataHoraUltimoEnvioParcelas.Text = "Sem Envio";

                if (!string.IsNullOrEmpty(oMalaAutomaticaVencParcelas.Mala_ultimo_envio_sms))
                    LblDataHoraUltimoEnvioParcelasSMS.Text = oMalaAutomaticaVencParcelas.Mala_ultimo_envio_sms;
                else
                    LblDataHoraUltimoEnvioParcelasSMS.Text = "Sem Envio";
            }
            else
                LblTituloDataHoraParcelas.Visible = false;

            if (!string.IsNullOrEmpty(oMalaAutomaticaVencParcelas.Mala_caminho_doc))
            {
                LblArquivoEscolhidoParcelas.Text = oMalaAutomaticaVencParcelas.Mala_caminho_doc;
                LblArquivoEscolhidoParcelas.ForeColor = cor_existe_modelo_selecionado;
            }
            else
            {
                LblArquivoEscolhidoParcelas.Text = _Nao_existe_modelo_escolhido;
                LblArquivoEscolhidoParcelas.ForeColor = cor_modelo_nao_selecionado;
            }

            if ((string.IsNullOrEmpty(oMalaAutomaticaVencParcelas.Mala_ultimo_envio) == false || string.IsNullOrEmpty(oMalaAutomaticaVencParcelas.Mala_ultimo_envio_sms) == false))
            {
                LblTituloTotalEnviadoParcelas.Visible = true;

                if (!string.IsNullOrEmpty(oMalaAutomaticaVencParcelas.Mala_ultimo_envio))
                    LblTotalEnviadosParcelas.Text = oMalaAutomaticaVencParcelas.Mala_total_envio.ToString();
                else
                    LblTotalEnviadosParcelas.Text = "Sem Envio";

                if (!string.IsNullOrEmpty(oMalaAutomaticaVencParcelas.Mala_ultimo_envio_sms))
                    LblTotalEnviadosParcelasSMS.Text = oMalaAutomaticaVencParcelas.Mala_total_envio_sms.ToString();
                else
                    LblTotalEnviadosParcelasSMS.Text = "Sem Envio";

            }
            else
                LblTituloTotalEnviadoParcelas.Visible = false;

            #region SMS
            if (oMalaAutomaticaVencParcelas.Mala_enviar_sms == "S")
                CheckEnviaSMSParcelas.Checked = true;
            else
                CheckEnviaSMSParcelas.Checked = false;

            if (oMalaAutomaticaVencParcelas.Mala_texto_sms != "" && oMalaAutomaticaVencParcelas.Mala_texto_sms != null)
                TxtSMSParcelas.Text = oMalaAutomaticaVencParcelas.Mala_texto_sms.ToString();
            #endregion
        }
        else
        {
            LblArquivoEscolhidoParcelas.Text = _Nao_existe_modelo_escolhido;
            LblArquivoEscolhidoParcelas.ForeColor = cor_modelo_nao_selecionado;
            LblTituloTotalEnviadoParcelas.Visible = false;
            LblTituloDataHoraParcelas.Visible = false;
        }
    }

    /// <summary>
    /// Colours each tab title from that tab's own enable and SMS check boxes. It must run after
    /// those boxes hold their final values, as it does after buscaDadosMalaDireta in both Page_Load
    /// and BtOK_Click.
    /// </summary>
    private void colocaCorDiferenciadaAba()
    {
        colocaCorAba(CheckHabilitarEnvioAniversario.Checked, CheckEnviaSMSAniversario.Checked, LblTituloAbaAniversario, ImgNaoTickadoAniversario, ImgTickAniversario);

        colocaCorAba(CheckHabilitarEnvioRenovacao.Checked, CheckEnviaSMSRenocacao.Checked, LblTituloAbaRenovacao, ImgNaoTickadoRenovacao, ImgTickRenovacao);

        colocaCorAba(CheckHabilitarEnvioEmissao.Checked, CheckEnviaSMSEmissao.Checked, LblTituloAbaEmissao, ImgNaoTickadoEmissao, ImgTickEmissao);

        colocaCorAba(CheckHabilitarEnvioHabilitacao.Checked, CheckEnviaSMSCNH.Checked, LblTituloAbaHabilitacao, ImgNaoTickadoHabilitacao, ImgTickHabilitacao);

        colocaCorAba(CheckHabilitarEnvioParcelas.Checked, CheckEnviaSMSParcelas.Checked, LblTituloAbaParcelas, ImgNaoTickadoParcelas, ImgTickParcelas);
    }
    
    /// <summary>
    /// Saves all five tabs in one pass. Each region filters its text, stores any upload, validates,
    /// and calls inserirConfiguracao on its own, so a passing tab is saved even when another tab
    /// fails. informarErro replaces a single label, so after several failures only the last message
    /// is visible. The page is reloaded and success reported only when all five region flags end up
    /// true.
    /// </summary>
    protected void BtOK_Click(object sender, EventArgs e)
    {
        CMalaAutomaticaAniversario oMalaAutomaticaAniversario = new CMalaAutomaticaAniversario();
        CMalaAutomaticaRenovacao oMalaAutomaticaRenovacao = new CMalaAutomaticaRenovacao();
        CMalaAutomaticaEmissao oMalaAutomaticaEmissao = new CMalaAutomaticaEmissao();
        CMalaAutomaticaVencCNH oMalaAutomaticaVencCNH = new CMalaAutomaticaVencCNH();
        CMalaAutomaticaVencParcelas oMalaAutomaticaVencParcelas = new CMalaAutomaticaVencParcelas();
        string nome_arquivo;
        // The base folder is read once and reused by every region for the template copies.
        string caminhoAplicacaoWINBONUS = CWinbonus.getCaminhoAplicacaoWINBONUS();
        // The Aniversario and Habilitacao regions each build their status list into this string.
        // Later regions reset it before using it.
        string status_cliente_selecionado = "";
        bool mala_aniv_configurada = false;
        bool mala_renov_configurada = false;
        bool mala_emissao_configurada = false;
        bool mala_venc_cnh_configurada = false;
        bool mala_venc_parcelas_configurada = false;
        // Only receives the TryParse output. The numbers actually stored come from Convert.ToInt32
        // once validation has passed.
        int dias;

        // Hides messages left by an earlier postback, so that only this save's outcome is shown.
        LblInformarErro.Visible = false;
        LblPularLinha.Visible = false;
        divInformar.Visible = false;

        #region Mala aniversário
        // The subject is trimmed, passed through cTelveTro.protegerSqlInjection, kept in a field
        // and trimmed again before it reaches the mailing object.
        vTxtAssuntoEmailAniversario_Text = cTelveTro.protegerSqlInjection(TxtAssuntoEmailAniversario.Text.Trim(),"");
        // Aniversario has no day setting, and 0 is always written for it.
        oMalaAutomaticaAniversario.Mala_dias_antec = 0;
        oMalaAutomaticaAniversario.Mala_assunto_email = vTxtAssuntoEmailAniversario_Text.Trim();
        // SelectedValue is F, J or A when a radio item is chosen, and an empty string when none
        // is.
        oMalaAutomaticaAniversario.Mala_tipo_pessoa = rbTipoPessoaAniversario.SelectedValue;

        #region SMS
        // The SMS flag is written as S or N on every save, independent of the enable box and of
        // the validation below.
        if (CheckEnviaSMSAniversario.Checked)
            oMalaAutomaticaAniversario.Mala_enviar_sms = "S";
        else
            oMalaAutomaticaAniversario.Mala_enviar_sms = "N";
        #endregion

        // Builds the list the loader searches. Ticking A and C gives 'A','C', and Substring then
        // cuts the trailing comma. With nothing ticked the string stays empty, and the enabled
        // path rejects it.
        foreach (ListItem liStatusCliente in CheckListStatusClienteAniversario.Items)
            if (liStatusCliente.Selected == true)
                status_cliente_selecionado += "'" + liStatusCliente.Value + "',";

        if (status_cliente_selecionado != String.Empty)
            status_cliente_selecionado = status_cliente_selecionado.Substring(0, status_cliente_selecionado.Length - 1);

        oMalaAutomaticaAniversario.Mala_status_cli = status_cliente_selecionado;


        // A new upload takes priority over the label. The file name is filtered and reduced to its
        // last path segment, then trimmed into Mala_caminho_doc. It is kept even when its
        // extension is refused, so the check at the end of the region reports the extension error
        // and nothing is saved.
        if (FuUploadModeloWordAniversario.HasFile)
        {
            nome_arquivo = FuUploadModeloWordAniversario.FileName;
            nome_arquivo = Path.GetFileName(cTelveTro.protegerSqlInjection(nome_arquivo, ""));
            oMalaAutomaticaAniversario.Mala_caminho_doc = nome_arquivo.Trim();

            if (verificaSeEhExtensaoPermitida(nome_arquivo))
            {
                // Only the Aniversario folder is created when missing. The upload is saved under
                // vPATH_MALA first and then copied into vPATH_MALA_ANIV with overwrite on, so both
                // folders hold the latest file under the same name.
                if (!System.IO.Directory.Exists((caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_ANIV)))
                    System.IO.Directory.CreateDirectory((caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_ANIV));

                FuUploadModeloWordAniversario.SaveAs(caminhoAplicacaoWINBONUS + CWB.vPATH_MALA + nome_arquivo);
                System.IO.File.Copy(caminhoAplicacaoWINBONUS + CWB.vPATH_MALA + nome_arquivo, caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_ANIV + nome_arquivo,true);
            }
        }
        else
        {
            // With no upload, the model shown in the label is kept. The placeholder, compared
            // case-insensitively, becomes an empty model.
            if (LblArquivoEscolhidoAniversario.Text.ToUpper() != _Nao_existe_modelo_escolhido.ToUpper())
                oMalaAutomaticaAniversario.Mala_caminho_doc = LblArquivoEscolhidoAniversario.Text;
            else
                oMalaAutomaticaAniversario.Mala_caminho_doc = "";
        }

        // An empty model passes this gate so that a disabled mailing can be saved without one. The
        // enabled path still demands a model further in.
        if (oMalaAutomaticaAniversario.Mala_caminho_doc == "" || verificaSeEhExtensaoPermitida(oMalaAutomaticaAniversario.Mala_caminho_doc))
        {
            // Enabled: the status list, subject and model are checked in that order. The first one
            // missing is reported and the row is not saved. Saving happens with Mala_envio S only
            // when all three are present.
            if (CheckHabilitarEnvioAniversario.Checked)
            {
                if (oMalaAutomaticaAniversario.Mala_status_cli != String.Empty)
                {
                    if (oMalaAutomaticaAniversario.Mala_assunto_email != String.Empty)
                    {
                        if (oMalaAutomaticaAniversario.Mala_caminho_doc != String.Empty)
                        {
                            oMalaAutomaticaAniversario.Mala_envio = "S";
                            oMalaAutomaticaAniversario.inserirConfiguracao();
                            mala_aniv_configurada = true;
                        }
                        else
                            informarErro("Nenhum modelo foi selecionado na Mala Aniversário.");
                    }
                    else
                        informarErro("Assunto do e-mail não foi definido na Mala Aniversário.");
                }
                else
                    informarErro("O Status do cliente não foi selecionado na Mala Aniversário.");
            }
            else
            {
                // Disabled: the row is saved with N and no other checks. Whatever subject, status
                // list and model were entered are stored as they are.
                oMalaAutomaticaAniversario.Mala_envio = "N";
                oMalaAutomaticaAniversario.inserirConfiguracao();
                mala_aniv_configurada = true;
            }
        }
        else
            informarErro("O Modelo da Mala Aniversário tem ser com extensão ." + _extensao_arquivo_permitido);
        #endregion

        #region Mala Renovação
        // Renewal lead days are filtered as text. They must be empty or a whole number before the conversion.
        vTxtAssuntoEmailRenovacao_Text = cTelveTro.protegerSqlInjection(TxtAssuntoEmailRenovacao.Text.Trim(), "");
        // The days text goes through the same filter as the subject before TryParse or
        // Convert.ToInt32 see it.
        vTxtNumeroDiasAntecipacaoRenovacao_Text = cTelveTro.protegerSqlInjection(TxtNumeroDiasAntecipacaoRenovacao.Text.Trim(), "");
        oMalaAutomaticaRenovacao.Mala_assunto_email = vTxtAssuntoEmailRenovacao_Text.Trim();

        #region SMS
        if (CheckEnviaSMSRenocacao.Checked)
            oMalaAutomaticaRenovacao.Mala_enviar_sms = "S";
        else
            oMalaAutomaticaRenovacao.Mala_enviar_sms = "N";
        #endregion


        // Same upload handling as Aniversario, with vPATH_MALA_RENOV as the target folder.
        if (FuUploadModeloWordRenovacao.HasFile)
        {
            nome_arquivo = FuUploadModeloWordRenovacao.FileName;
            nome_arquivo = Path.GetFileName(cTelveTro.protegerSqlInjection(nome_arquivo, ""));
            oMalaAutomaticaRenovacao.Mala_caminho_doc = nome_arquivo.Trim();

            if (verificaSeEhExtensaoPermitida(nome_arquivo))
            {
                if (!System.IO.Directory.Exists((caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_RENOV)))
                    System.IO.Directory.CreateDirectory((caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_RENOV));

                FuUploadModeloWordRenovacao.SaveAs(caminhoAplicacaoWINBONUS + CWB.vPATH_MALA + nome_arquivo);
                System.IO.File.Copy(caminhoAplicacaoWINBONUS + CWB.vPATH_MALA + nome_arquivo, caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_RENOV + nome_arquivo,true);
            }
        }
        else
        {
            if (LblArquivoEscolhidoRenovacao.Text.ToUpper() != _Nao_existe_modelo_escolhido.ToUpper())
                oMalaAutomaticaRenovacao.Mala_caminho_doc = LblArquivoEscolhidoRenovacao.Text;
            else
                oMalaAutomaticaRenovacao.Mala_caminho_doc = "";
        }

        // Non-numeric days stop the region before the model gate. Empty days get past here and are
        // handled by the enabled or disabled path. Example: "15" continues, "1,5" or "abc" reports
        // an invalid value, and "" continues.
        if (vTxtNumeroDiasAntecipacaoRenovacao_Text != String.Empty && !int.TryParse(vTxtNumeroDiasAntecipacaoRenovacao_Text, out dias))
            informarErro("Dias para antecipação inválido na Mala Renovação.");
        else if (oMalaAutomaticaRenovacao.Mala_caminho_doc == "" || verificaSeEhExtensaoPermitida(oMalaAutomaticaRenovacao.Mala_caminho_doc))
        {
            if (CheckHabilitarEnvioRenovacao.Checked)
            {
                // Enabled order: days, then subject, then model. The days are converted and stored
                // only after all three are present, so Convert.ToInt32 sees text that already
                // passed TryParse.
                if (vTxtNumeroDiasAntecipacaoRenovacao_Text != String.Empty)
                {
                    if (oMalaAutomaticaRenovacao.Mala_assunto_email != String.Empty)
                    {
                        if (oMalaAutomaticaRenovacao.Mala_caminho_doc != String.Empty)
                        {
                            oMalaAutomaticaRenovacao.Mala_dias_antec = Convert.ToInt32(vTxtNumeroDiasAntecipacaoRenovacao_Text);
                            oMalaAutomaticaRenovacao.Mala_envio = "S";
                            oMalaAutomaticaRenovacao.inserirConfiguracao();
                            mala_renov_configurada = true;
                        }
                        else
                            informarErro("Nenhum modelo foi selecionado na Mala Renovação.");
                    }
                    else
                        informarErro("Assunto do e-mail não foi definido na Mala Renovação.");
                }
                else
                    informarErro("Dias para antecipação não foi definido na Mala Renovação.");
            }
            else
            {
                // Disabled with an empty days box stores 10. Typed days are still converted and
                // kept, so they show again on the next load.
                if (vTxtNumeroDiasAntecipacaoRenovacao_Text != String.Empty)
                    oMalaAutomaticaRenovacao.Mala_dias_antec = Convert.ToInt32(vTxtNumeroDiasAntecipacaoRenovacao_Text);
                else
                    oMalaAutomaticaRenovacao.Mala_dias_antec = 10;

                oMalaAutomaticaRenovacao.Mala_envio = "N";
                oMalaAutomaticaRenovacao.inserirConfiguracao();
                mala_renov_configurada = true;
            }
        }
        else
            informarErro("O Modelo da Mala Renovação tem ser com extensão ." + _extensao_arquivo_permitido);
        #endregion

        #region Mala Emissão
        // The Emissao region reads its subject and days-after text through the same filter as the
        // earlier regions.
        vTxtAssuntoEmailEmissao_Text = cTelveTro.protegerSqlInjection(TxtAssuntoEmailEmissao.Text.Trim(), "");
        vTxtNumeroDiasAposEmissao_Text = cTelveTro.protegerSqlInjection(TxtNumeroDiasAposEmissao.Text.Trim(), "");
        oMalaAutomaticaEmissao.Mala_assunto_email = vTxtAssuntoEmailEmissao_Text.Trim();

        #region SMS
        if (CheckEnviaSMSEmissao.Checked)
            oMalaAutomaticaEmissao.Mala_enviar_sms = "S";
        else
            oMalaAutomaticaEmissao.Mala_enviar_sms = "N";
        #endregion


        // Same upload handling as the other regions, with vPATH_MALA_EMISSAO as the target folder.
        if (FuUploadModeloWordEmissao.HasFile)
        {
            nome_arquivo = FuUploadModeloWordEmissao.FileName;
            nome_arquivo = Path.GetFileName(cTelveTro.protegerSqlInjection(nome_arquivo, ""));
            oMalaAutomaticaEmissao.Mala_caminho_doc = nome_arquivo.Trim();

            if (verificaSeEhExtensaoPermitida(nome_arquivo))
            {
                if (!System.IO.Directory.Exists((caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_EMISSAO)))
                    System.IO.Directory.CreateDirectory((caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_EMISSAO));

                FuUploadModeloWordEmissao.SaveAs(caminhoAplicacaoWINBONUS + CWB.vPATH_MALA + nome_arquivo);
                System.IO.File.Copy(caminhoAplicacaoWINBONUS + CWB.vPATH_MALA + nome_arquivo, caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_EMISSAO + nome_arquivo,true);
            }
        }
        else
        {
            if (LblArquivoEscolhidoEmissao.Text.ToUpper() != _Nao_existe_modelo_escolhido.ToUpper())
                oMalaAutomaticaEmissao.Mala_caminho_doc = LblArquivoEscolhidoEmissao.Text;
            else
                oMalaAutomaticaEmissao.Mala_caminho_doc = "";
        }

        // Same numeric gate as Renovacao, applied to the days-after text.
        if (vTxtNumeroDiasAposEmissao_Text != String.Empty && !int.TryParse(vTxtNumeroDiasAposEmissao_Text, out dias))
            informarErro("Dias após emissão inválido na Mala Emissão.");
        else if (oMalaAutomaticaEmissao.Mala_caminho_doc == "" || verificaSeEhExtensaoPermitida(oMalaAutomaticaEmissao.Mala_caminho_doc))
        {
            if (CheckHabilitarEnvioEmissao.Checked)
            {
                if (vTxtNumeroDiasAposEmissao_Text != String.Empty)
                {
                    if (oMalaAutomaticaEmissao.Mala_assunto_email != String.Empty)
                    {
                        if (oMalaAutomaticaEmissao.Mala_caminho_doc != String.Empty)
                        {
                            // Mala_dias_apos is written only on this enabled-and-complete path.
                            // The disabled path below writes it separately.
                            oMalaAutomaticaEmissao.Mala_dias_apos = Convert.ToInt32(vTxtNumeroDiasAposEmissao_Text);
                            oMalaAutomaticaEmissao.Mala_envio = "S";
                            oMalaAutomaticaEmissao.inserirConfiguracao();
                            mala_emissao_configurada = true;
                        }
                        else
                            informarErro("Nenhum modelo foi selecionado na Mala Emissão.");
                    }
                    else
                        informarErro("Assunto do e-mail não foi definido na Mala Emissão.");
                }
                else
                    informarErro("Dias para antecipação não foi definido na Mala Emissão.");
            }
            else
            {
                // Disabled with an empty days box stores 1 in Mala_dias_apos. Typed text is
                // converted as entered.
                if (vTxtNumeroDiasAposEmissao_Text != String.Empty)
                    oMalaAutomaticaEmissao.Mala_dias_apos = Convert.ToInt32(vTxtNumeroDiasAposEmissao_Text);
                else
                    oMalaAutomaticaEmissao.Mala_dias_apos = 1;

                oMalaAutomaticaEmissao.Mala_envio = "N";
                oMalaAutomaticaEmissao.inserirConfiguracao();
                mala_emissao_configurada = true;
            }
        }
        else
            informarErro("O Modelo da Mala Emissão tem ser com extensão ." + _extensao_arquivo_permitido);
        #endregion

        #region Mala Vencimento de Habilitação
        // Cleared so that the Aniversario list does not carry over into this tab's list.
        status_cliente_selecionado = "";
        vTxtAssuntoEmailVencCNH_Text = cTelveTro.protegerSqlInjection(TxtAssuntoEmailHabilitacao.Text.Trim(), "");
        vTxtNumeroDiasAntecipacaoVencCNH_Text = cTelveTro.protegerSqlInjection(TxtNumeroDiasAntecipacaoHabilitacao.Text.Trim(), "");
        oMalaAutomaticaVencCNH.Mala_assunto_email = vTxtAssuntoEmailVencCNH_Text.Trim();

        #region SMS
        if (CheckEnviaSMSCNH.Checked)
            oMalaAutomaticaVencCNH.Mala_enviar_sms = "S";
        else
            oMalaAutomaticaVencCNH.Mala_enviar_sms = "N";
        #endregion


        // Builds the quoted Habilitacao status list the same way as Aniversario: ticking B alone
        // gives 'B'.
        foreach (ListItem liStatusCliente in CheckListStatusClienteHabilitacao.Items)
            if (liStatusCliente.Selected == true)
                status_cliente_selecionado += "'" + liStatusCliente.Value + "',";

        if (status_cliente_selecionado != String.Empty)
            status_cliente_selecionado = status_cliente_selecionado.Substring(0, status_cliente_selecionado.Length - 1);

        oMalaAutomaticaVencCNH.Mala_status_cli = status_cliente_selecionado;

        // Same upload handling as the other regions, with vPATH_MALA_VENCCNH as the target folder.
        if (FuUploadModeloWordHabilitacao.HasFile)
        {
            nome_arquivo = FuUploadModeloWordHabilitacao.FileName;
            nome_arquivo = Path.GetFileName(cTelveTro.protegerSqlInjection(nome_arquivo, ""));
            oMalaAutomaticaVencCNH.Mala_caminho_doc = nome_arquivo.Trim();

            if (verificaSeEhExtensaoPermitida(nome_arquivo))
            {
                if (!System.IO.Directory.Exists((caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_VENCCNH)))
                    System.IO.Directory.CreateDirectory((caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_VENCCNH));

                FuUploadModeloWordHabilitacao.SaveAs(caminhoAplicacaoWINBONUS + CWB.vPATH_MALA + nome_arquivo);
                System.IO.File.Copy(caminhoAplicacaoWINBONUS + CWB.vPATH_MALA + nome_arquivo, caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_VENCCNH + nome_arquivo,true);
            }
        }
        else
        {
            if (LblArquivoEscolhidoHabilitacao.Text.ToUpper() != _Nao_existe_modelo_escolhido.ToUpper())
                oMalaAutomaticaVencCNH.Mala_caminho_doc = LblArquivoEscolhidoHabilitacao.Text;
            else
                oMalaAutomaticaVencCNH.Mala_caminho_doc = "";
        }

        // Same numeric gate for the VencCNH lead days.
        if (vTxtNumeroDiasAntecipacaoVencCNH_Text != String.Empty && !int.TryParse(vTxtNumeroDiasAntecipacaoVencCNH_Text, out dias))
            informarErro("Dias para antecipação inválido na Mala Vencimento de Habilitação.");
        else if (oMalaAutomaticaVencCNH.Mala_caminho_doc == "" || verificaSeEhExtensaoPermitida(oMalaAutomaticaVencCNH.Mala_caminho_doc))
        {
            // Enabled order: days, status list, subject, model. Each missing item is reported in
            // that order, and the row is saved only when all four are present.
            if (CheckHabilitarEnvioHabilitacao.Checked)
            {
                if (vTxtNumeroDiasAntecipacaoVencCNH_Text != String.Empty)
                {
                    if (oMalaAutomaticaVencCNH.Mala_status_cli != String.Empty)
                    {
                        if (oMalaAutomaticaVencCNH.Mala_assunto_email != String.Empty)
                        {
                            if (oMalaAutomaticaVencCNH.Mala_caminho_doc != String.Empty)
                            {
                                oMalaAutomaticaVencCNH.Mala_dias_antec = Convert.ToInt32(vTxtNumeroDiasAntecipacaoVencCNH_Text);
                                oMalaAutomaticaVencCNH.Mala_envio = "S";
                                oMalaAutomaticaVencCNH.inserirConfiguracao();
                                mala_venc_cnh_configurada = true;
                            }
                            else
                                informarErro("Nenhum modelo foi selecionado na Mala Vencimento de Habilitação.");
                        }
                        else
                            informarErro("Assunto do e-mail não foi definido na Mala Vencimento de Habilitação.");
                    }
                    else
                        informarErro("O Status do cliente não foi selecionado na Mala Vencimento de Habilitação.");
                }
                else
                    informarErro("Dias para antecipação não foi definido na Mala Vencimento de Habilitação.");
            }
            else
            {
                // Disabled with an empty days box stores 10. Typed days are converted and kept.
                if (vTxtNumeroDiasAntecipacaoVencCNH_Text != String.Empty)
                    oMalaAutomaticaVencCNH.Mala_dias_antec = Convert.ToInt32(vTxtNumeroDiasAntecipacaoVencCNH_Text);
                else
                    oMalaAutomaticaVencCNH.Mala_dias_antec = 10;

                oMalaAutomaticaVencCNH.Mala_envio = "N";
                oMalaAutomaticaVencCNH.inserirConfiguracao();
                mala_venc_cnh_configurada = true;
            }
        }
        else
            informarErro("O Modelo da Mala Vencimento de Habilitação tem ser com extensão ." + _extensao_arquivo_permitido);
        #endregion

        #region Mala Vencimento de Parcelas
        status_cliente_selecionado = "";
        // The Parcelas region reads its subject and lead days through the same filter. It sets no
        // status list on the mailing object.
        vTxtAssuntoEmailVencParcelas_Text = cTelveTro.protegerSqlInjection(TxtAssuntoEmailParcelas.Text.Trim(), "");
        vTxtNumeroDiasAntecipacaoVencParcelas_Text = cTelveTro.protegerSqlInjection(TxtNumeroDiasAntecipacaoVencParcelas.Text.Trim(), "");
        oMalaAutomaticaVencParcelas.Mala_assunto_email = vTxtAssuntoEmailVencParcelas_Text.Trim();

        #region SMS
        if (CheckEnviaSMSParcelas.Checked)
            oMalaAutomaticaVencParcelas.Mala_enviar_sms = "S";
        else
            oMalaAutomaticaVencParcelas.Mala_enviar_sms = "N";
        #endregion

        if (status_cliente_selecionado != String.Empty)
            status_cliente_selecionado = status_cliente_selecionado.Substring(0, status_cliente_selecionado.Length - 1);

        // Same upload handling as the other regions, with vPATH_MALA_VENCPARC as the target
        // folder.
        if (FuUploadModeloWordParcelas.HasFile)
        {
            nome_arquivo = FuUploadModeloWordParcelas.FileName;
            nome_arquivo = Path.GetFileName(cTelveTro.protegerSqlInjection(nome_arquivo, ""));
            oMalaAutomaticaVencParcelas.Mala_caminho_doc = nome_arquivo.Trim();

            if (verificaSeEhExtensaoPermitida(nome_arquivo))
            {
                if (!System.IO.Directory.Exists((caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_VENCPARC)))
                    System.IO.Directory.CreateDirectory((caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_VENCPARC));

                FuUploadModeloWordParcelas.SaveAs(caminhoAplicacaoWINBONUS + CWB.vPATH_MALA + nome_arquivo);
                System.IO.File.Copy(caminhoAplicacaoWINBONUS + CWB.vPATH_MALA + nome_arquivo, caminhoAplicacaoWINBONUS + CWB.vPATH_MALA_VENCPARC + nome_arquivo,true);
            }
        }
        else
        {
            if (LblArquivoEscolhidoParcelas.Text.ToUpper() != _Nao_existe_modelo_escolhido.ToUpper())
                oMalaAutomaticaVencParcelas.Mala_caminho_doc = LblArquivoEscolhidoParcelas.Text;
            else
                oMalaAutomaticaVencParcelas.Mala_caminho_doc = "";
        }

        // Same numeric gate for the VencParcelas lead days.
        if (vTxtNumeroDiasAntecipacaoVencParcelas_Text != String.Empty && !int.TryParse(vTxtNumeroDiasAntecipacaoVencParcelas_Text, out dias))
            informarErro("Dias para antecipação inválido na Mala Vencimento de Parcelas.");
        else if (oMalaAutomaticaVencParcelas.Mala_caminho_doc == "" || verificaSeEhExtensaoPermitida(oMalaAutomaticaVencParcelas.Mala_caminho_doc))
        {
            // Enabled order: days, subject, model. No status list is required for this mailing.
            if (CheckHabilitarEnvioParcelas.Checked)
            {
                if (vTxtNumeroDiasAntecipacaoVencParcelas_Text != String.Empty)
                {
                    if (oMalaAutomaticaVencParcelas.Mala_assunto_email != String.Empty)
                    {
                        if (oMalaAutomaticaVencParcelas.Mala_caminho_doc != String.Empty)
                        {
                            oMalaAutomaticaVencParcelas.Mala_dias_antec = Convert.ToInt32(vTxtNumeroDiasAntecipacaoVencParcelas_Text);
                            oMalaAutomaticaVencParcelas.Mala_envio = "S";
                            oMalaAutomaticaVencParcelas.inserirConfiguracao();
                            mala_venc_parcelas_configurada = true;
                        }
                        else
                            informarErro("Nenhum modelo foi selecionado na Mala Vencimento de Parcelas.");
                    }
                    else
                        informarErro("Assunto do e-mail não foi definido na Mala Vencimento de Parcelas.");
                }
                else
                    informarErro("Dias para antecipação não foi definido na Mala Vencimento de Parcelas.");
            }
            else
            {
                // Disabled with an empty days box stores 10. Typed days are converted and kept.
                if (vTxtNumeroDiasAntecipacaoVencParcelas_Text != String.Empty)
                    oMalaAutomaticaVencParcelas.Mala_dias_antec = Convert.ToInt32(vTxtNumeroDiasAntecipacaoVencParcelas_Text);
                else
                    oMalaAutomaticaVencParcelas.Mala_dias_antec = 10;

                oMalaAutomaticaVencParcelas.Mala_envio = "N";
                oMalaAutomaticaVencParcelas.inserirConfiguracao();
                mala_venc_parcelas_configurada = true;
            }
        }
        else
            informarErro("O Modelo da Mala Vencimento de Parcelas tem ser com extensão ." + _extensao_arquivo_permitido);
        #endregion
        

        // Every region flag must be true. If any region failed, the page keeps the posted values
        // and the error message with no reload, even though the regions that passed are already
        // saved.
        if(mala_renov_configurada)
            if (mala_aniv_configurada)
                if (mala_emissao_configurada)
                    if (mala_venc_cnh_configurada)
                        if (mala_venc_parcelas_configurada)
                        {
                            // Reloads from storage, then recolours the tabs from the reloaded
                            // check boxes. It hides the download links from any earlier sample
                            // generation and checks the global SMS flag again.
                            buscaDadosMalaDireta();
                            colocaCorDiferenciadaAba();
                            divInformar.Visible = true;
                            LblInformar.Text = "Configuração realizada com sucesso!";
                            escondeLinksDownload();
                            ChecaConfigGeraisEnviaSMS();
                        }
    }


    /// <summary>
    /// Calls cTelveTro.Gera_Cabec_MalaAniv with true and the base folder. It then reports the path
    /// base folder plus CWB.ARQ_MALA_EMAIL_ANIV and shows only the Aniversario download link.
    /// </summary>
    protected void BtGerarExemploAniversario_Click(object sender, EventArgs e)
    {
        string caminhoAplicacaoWINBONUS = CWinbonus.getCaminhoAplicacaoWINBONUS();
        cTelveTro telveTro = new cTelveTro();

        telveTro.Gera_Cabec_MalaAniv(true, caminhoAplicacaoWINBONUS);

        divInformar.Visible = true;
        LblInformar.Text = "Arquivo gerado com sucesso em " + caminhoAplicacaoWINBONUS + CWB.ARQ_MALA_EMAIL_ANIV;
        LblInformar.Visible = true;
        LbDowbloadArquivoAniversario.Visible = true;
        LbDowbloadArquivoRenovacao.Visible = false;
    }

    /// <summary>
    /// The Renovacao counterpart: it calls Gera_Cabec_MalaRenov and reports
    /// CWB.ARQ_MALA_EMAIL_RENOV. It shows only the Renovacao link, hiding any Aniversario link from
    /// an earlier click.
    /// </summary>
    protected void BtGerarExemploRenovacao_Click(object sender, EventArgs e)
    {
        string caminhoAplicacaoWINBONUS = CWinbonus.getCaminhoAplicacaoWINBONUS();
        cTelveTro telveTro = new cTelveTro();

        telveTro.Gera_Cabec_MalaRenov(true, caminhoAplicacaoWINBONUS);

        divInformar.Visible = true;
        LblInformar.Text = "Arquivo gerado com sucesso em " + caminhoAplicacaoWINBONUS + CWB.ARQ_MALA_EMAIL_RENOV;
        LblInformar.Visible = true;
        LbDowbloadArquivoAniversario.Visible = false;
        LbDowbloadArquivoRenovacao.Visible = true;
    }

    /// <summary>
    /// Sends the file whose name is the constant CWB.ARQ_MALA_EMAIL_ANIV, taken from the base
    /// folder.
    /// </summary>
    protected void LbDowbloadArquivoAniversario_Click(object sender, EventArgs e)
    {
        downloadArquivo(CWB.ARQ_MALA_EMAIL_ANIV);
    }

    /// <summary>
    /// Sends the file whose name is the constant CWB.ARQ_MALA_EMAIL_RENOV, taken from the base
    /// folder.
    /// </summary>
    protected void LbDowbloadArquivoRenovacao_Click(object sender, EventArgs e)
    {
        downloadArquivo(CWB.ARQ_MALA_EMAIL_RENOV);
    }

    /// <summary>
    /// Builds the full path as base folder plus the given name, with no separator added, so the
    /// name must carry any needed folder part. An existing file is written to the response as an
    /// attachment. A missing one sets the message label and hides LbDowbloadArquivoAniversario.
    /// </summary>
    private void downloadArquivo(string nome_arquivo)
    {
        string caminhoAplicacaoWINBONUS = CWinbonus.getCaminhoAplicacaoWINBONUS();
        string caminho = caminhoAplicacaoWINBONUS + nome_arquivo;

        if (System.IO.File.Exists(caminho))
        {
            System.IO.FileInfo f = new System.IO.FileInfo(caminho);

            // Clear drops the page output buffered so far, so the response body holds only the
            // file.
            Response.Clear();
            Response.ContentType = "application/octet-stream";
            // The attachment name is FileInfo.Name, which is the file name without its folders.
            // Content-Length is the file size in bytes from FileInfo.Length.
            Response.AddHeader("Content-Disposition", "attachment; filename=" + f.Name);
            Response.AddHeader("Content-Length", f.Length.ToString());
            Response.Flush();
            Response.WriteFile(f.FullName);
        }
        else
        {
            LblInformar.Text = "Não foi possível realizar o download, o arquivo não existe mais no servidor";
            LbDowbloadArquivoAniversario.Visible = false;
        }
    }

    /// <summary>
    /// Replaces the error text rather than appending to it, so each call hides the message of the
    /// one before. The label and LblPularLinha are both made visible.
    /// </summary>
    private void informarErro(string mensagem)
    {
        LblInformarErro.Text = mensagem;
        LblInformarErro.Visible = true;
        LblPularLinha.Visible = true;
    }

    /// <summary>
    /// Hides both sample-file download links. It is called after a fully successful save.
    /// </summary>
    private void escondeLinksDownload()
    {
        LbDowbloadArquivoAniversario.Visible = false;
        LbDowbloadArquivoRenovacao.Visible = false;
    }

    /// <summary>
    /// Checks the text after the last dot, ignoring case, against the allowed extension and the
    /// same extension plus X. Examples: "modelo.dot" has its last dot at index 6, and Substring(7)
    /// gives DOT, so it matches. "modelo.dotx" gives DOTX, which matches. "modelo.doc" gives DOC,
    /// which fails. "modelo" has no dot, so i is -1 and the result is false.
    /// </summary>
    private bool verificaSeEhExtensaoPermitida(string arquivo)
    {
        int i;
        i = arquivo.LastIndexOf(".");
        if (i > -1)
        {
            if (arquivo.Substring(i + 1).ToUpper() == _extensao_arquivo_permitido.ToUpper() || arquivo.Substring(i + 1).ToUpper() == _extensao_arquivo_permitido.ToUpper() + "X")
                return true;
        }
        return false;
    }

    /// <summary>
    /// A tab counts as active when either e-mail sending or SMS is enabled. Active tabs get the
    /// CTabContainer colour for meaningful data and the ticked image; other tabs get the other
    /// colour and the unticked image. Exactly one of the two images is visible after the call.
    /// </summary>
    private void colocaCorAba(bool mala_habilitada, bool sms_habilitado, Label titulo, Image nao_tickado, Image tickado)
    {
        if (mala_habilitada || sms_habilitado)
        {
            titulo.ForeColor = CTabContainer.getCorPadraoAbaExisteDadosSignificativos();
            nao_tickado.Visible = false;
            tickado.Visible = true;
        }
        else
        {
            titulo.ForeColor = CTabContainer.getCorPadraoAbaNaoExisteDadosSignificativos();
            nao_tickado.Visible = true;
            tickado.Visible = false;
        }
    }

    /// <summary>
    /// Reads enviar_sms from the controles table and toggles the ten global-SMS labels, two per
    /// tab, all together.
    /// </summary>
    private void ChecaConfigGeraisEnviaSMS()
    {
        // The connection string comes from application state under the key CS. The finally block
        // closes and disposes the connection even when the query throws.
        SqlConnection conn = new SqlConnection(System.Web.HttpContext.Current.Application["CS"].ToString());
        try
        {
            conn.Open();

            using (SqlCommand command = new SqlCommand("select enviar_sms from controles", conn))
            {
                SqlDataReader rdr = command.ExecuteReader();
                // Only the first row the query returns is read.
                rdr.Read();


                // Only the exact text N shows the red warning and its title on all five tabs. Any
                // other value hides all ten labels.
                if (rdr["enviar_sms"].ToString().Equals("N"))
                {
                    LblEnviaSMSGeralAniv.Visible = true;
                    LblEnviaSMSGeralAniv.ForeColor = System.Drawing.Color.Red;
                    LblEnviaSMSGeralCNH.Visible = true;
                    LblEnviaSMSGeralCNH.ForeColor = System.Drawing.Color.Red;
                    LblEnviaSMSGeralParcelas.Visible = true;
                    LblEnviaSMSGeralParcelas.ForeColor = System.Drawing.Color.Red;
                    LblEnviaSMSGeralEmi.Visible = true;
                    LblEnviaSMSGeralEmi.ForeColor = System.Drawing.Color.Red;
                    LblEnviaSMSGeralRen.Visible = true;
                    LblEnviaSMSGeralRen.ForeColor = System.Drawing.Color.Red;

                    LblTituloEnviaSMSGeralAniv.Visible = true;
                    LblTituloEnviaSMSGeralAniv.ForeColor = System.Drawing.Color.Red;
                    LblTituloEnviaSMSGeralCNH.Visible = true;
                    LblTituloEnviaSMSGeralCNH.ForeColor = System.Drawing.Color.Red;
                    LblTituloEnviaSMSGeralParcelas.Visible = true;
                    LblTituloEnviaSMSGeralParcelas.ForeColor = System.Drawing.Color.Red;
                    LblTituloEnviaSMSGeralEmi.Visible = true;
                    LblTituloEnviaSMSGeralEmi.ForeColor = System.Drawing.Color.Red;
                    LblTituloEnviaSMSGeralRen.Visible = true;
                    LblTituloEnviaSMSGeralRen.ForeColor = System.Drawing.Color.Red;
                }
                else
                {
                    LblEnviaSMSGeralAniv.Visible = false;
                    LblEnviaSMSGeralCNH.Visible = false;
                    LblEnviaSMSGeralParcelas.Visible = false;
                    LblEnviaSMSGeralEmi.Visible = false;
                    LblEnviaSMSGeralRen.Visible = false;
                    LblTituloEnviaSMSGeralAniv.Visible = false;
                    LblTituloEnviaSMSGeralCNH.Visible = false;
                    LblTituloEnviaSMSGeralParcelas.Visible = false;
                    LblTituloEnviaSMSGeralEmi.Visible = false;
                    LblTituloEnviaSMSGeralRen.Visible = false;

                }
                // The reader is closed before the using block disposes the command and before
                // finally closes the connection.
                rdr.Close();
                rdr.Dispose();
            }
        }
        finally
        {
            conn.Close();
            conn.Dispose();
        }
    }

    /// <summary>
    /// Filtered copies of the posted subject and day texts. They are set and read within a single
    /// BtOK_Click, and a new page instance is created on each request.
    /// </summary>
    private string vTxtAssuntoEmailAniversario_Text;
    private string vTxtAssuntoEmailRenovacao_Text;
    private string vTxtNumeroDiasAntecipacaoRenovacao_Text;
    private string vTxtAssuntoEmailEmissao_Text;
    private string vTxtNumeroDiasAposEmissao_Text;
    private string vTxtAssuntoEmailVencCNH_Text;
    private string vTxtNumeroDiasAntecipacaoVencCNH_Text;
    private string vTxtAssuntoEmailVencParcelas_Text;
    private string vTxtNumeroDiasAntecipacaoVencParcelas_Text;

    /// <summary>
    /// The text shown when a tab has no model. BtOK_Click compares the label against it, ignoring
    /// case, to mean no model, so changing it changes that test too.
    /// </summary>
    private string _Nao_existe_modelo_escolhido = "Nenhum modelo configurado!";
    /// <summary>
    /// The allowed template extension without its dot. verificaSeEhExtensaoPermitida also accepts
    /// it with an X appended, and the error messages quote it after a dot.
    /// </summary>
    private string _extensao_arquivo_permitido = "dot";
    /// <summary>
    /// Green marks a tab whose model label shows a stored file name, and red marks the placeholder.
    /// </summary>
    private System.Drawing.Color cor_existe_modelo_selecionado = System.Drawing.Color.Green;
    private System.Drawing.Color cor_modelo_nao_selecionado = System.Drawing.Color.Red;
}
