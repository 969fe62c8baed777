/*
 * Web Forms page that builds a Crystal Reports log of SMS sends for a date range and opens it in a
 * popup window. On the Visualizar click, the two date boxes are cleaned and checked for content,
 * then populaDataTableLogEnvioSMS builds the WHERE clause from the send-type and status
 * selections, runs the query and loads the report. The report is stored in Session, and a startup
 * script opens the viewer page with its id. The fields below carry values from the click handler
 * into the query-building methods during a single request.
 */
using System;
using AjaxControlToolkit;
using System.Web;
using System.Data;
using System.Web.UI;
using System.Collections.Generic;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Linq;
using System.Data.SqlClient;
using System.IO;
using CrystalDecisions.CrystalReports.Engine;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;
using Meldarel.Lib.Logo;


/// <summary>
/// Filters are read from the form controls each time a report is asked for; nothing from the
/// filters is kept between postbacks except control state.
/// </summary>
public class LogEnvioSMS : System.Web.UI.Page
{
    #region Controles da tela

    protected ImageButton ImgBtVisualizar;
    protected Literal ErrorMessage;
    protected Label lblDatanvio;
    protected TextBox txtDataEnvioDesde;
    protected CalendarExtender CalendarDataDesde;
    protected TextBox txtDataEnvioAte;
    protected CalendarExtender CalendarDataAte;
    protected Panel PanelDataEnvio;
    protected RadioButtonList rblStatusEnvio;
    protected Panel PanelStatusEnvio;
    protected CheckBoxList cbTipoEnvio;
    protected CheckBox cbMarcaDesmarcaTodos;
    protected Panel PanelTipoEnvio;
    protected TabPanel TabPanelFiltro;
    protected TabContainer TabRelatorios;
    protected UpdatePanel painel;

    #endregion

    #region Variáveis da classe

    /// <summary>
    /// Cleaned date texts from the click handler, later parsed by Convert.ToDateTime and also
    /// passed as report parameters.
    /// </summary>
    private string vTxtDataEnvioDesde_Text;
    private string vTxtDataEnvioAte_Text;
    /// <summary>
    /// SQL fragment of OR-ed send types wrapped in " and(...)", or empty when no send-type filter
    /// applies.
    /// </summary>
    private string whereTipoEnvio;
    /// <summary>
    /// SQL fragment for the send-status filter, or empty.
    /// </summary>
    private string whereTipoStatus;

    #endregion

    #region Eventos da tela

    protected void Page_Load(object sender, EventArgs e)
    {

        CUsuarioDAO vcplDAO = new CUsuarioDAO();
        // The access flag is recomputed on every request, postbacks included, from the requested
        // page's file name.
        ViewState["acesso_total"] = vcplDAO.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        // Se for a primeira vez que carregou a tela
        if (!IsPostBack)
        {
            ((Label)Page.Master.FindControl("LblTituloPagina")).Text = "Consulta Log de envio SMS Mala Direta";
            ((Label)Page.Master.FindControl("LblTituloPagina")).Visible = true;

            // The side menu and titles are set only on the first load, since ViewState keeps them
            // across postbacks.
            CMenu c = new CMenu();
            // Monta o menu de ordem paginas para navegacao para ordens do aplicativo
            c.montaTreeView("Relatorios.aspx", (TreeView)Page.Master.FindControl("TvMenuLateral"), false);
            Label lblTextoMenu = (Label)Page.Master.FindControl("LblTextoMenu");
            lblTextoMenu.Text = "Relatórios";
            lblTextoMenu.Visible = true;
        }

    }

    protected void ImgBtVisualizar_Click(object sender, ImageClickEventArgs e)
    {
        // Both texts go through cTelveTro.protegerSqlInjection before the empty check, so the
        // check applies to the cleaned values.
        vTxtDataEnvioDesde_Text = cTelveTro.protegerSqlInjection(txtDataEnvioDesde.Text, "");
        vTxtDataEnvioAte_Text = cTelveTro.protegerSqlInjection(txtDataEnvioAte.Text, "");

        string vIDRelatorioJalleVio = null;
        try
        {
            // Both dates are required; if either is blank, no query runs and only the message is
            // shown.
            if (vTxtDataEnvioDesde_Text != "" && vTxtDataEnvioAte_Text != "")
            {
                // Passa o relatório populado pelo método para variável de sessão
                Session[CRel.getNomeSessionRelJalleVio(ref vIDRelatorioJalleVio)] = populaDataTableLogEnvioSMS();

                // The report is read back under CWB.NOME_SESSION_REL_JALLEVIO plus the id that
                // getNomeSessionRelJalleVio filled through ref. populaDataTableLogEnvioSMS returns
                // null on any failure, so a null here means its message is already on screen and
                // no popup opens.
                ReportDocument vRel = (ReportDocument)Session[CWB.NOME_SESSION_REL_JALLEVIO + vIDRelatorioJalleVio];
                if (vRel != null)
                {
                    // Abre uma janela popup para gerar a impressão no ambiente Browser/apresentação/emissão
                    ScriptManager.RegisterStartupScript(this.Page,
                                                        this.Page.GetType(),
                                                        "", "window.open('" + CWB.NOME_PAGINA_REL_JALLEVIO + "?num=" + vIDRelatorioJalleVio + "' ,'Graph','height=100000,width=100000,top=0,left=0,screenX=0,screenY=0,status=yes,scrollbars=yes,toolbar=yes,resizable=yes,maximized=yes,menubar=yes,location=yes');", true);
                }
            }
            else
            {
                ErrorMessage.Text = "Informe uma data, início e término para filtro.";
                ErrorMessage.Visible = true;
            }
        }
        catch (Exception ex)
        {
            // Errors thrown here, outside the report builder, also appear in the ErrorMessage
            // literal.
            ErrorMessage.Text = ex.Message;
            ErrorMessage.Visible = true;
        }
    }
    #endregion

    #region Métodos

    /// <summary>
    /// Returns a loaded ReportDocument, or null after writing the error to ErrorMessage. The caller
    /// must have set the two date fields first. Parse errors, SQL errors, an empty result and a
    /// missing "unome" session value all end in the catch below.
    /// </summary>
    protected ReportDocument populaDataTableLogEnvioSMS()
    {
        CUsuarioDAO vcplDAO = new CUsuarioDAO();

        // The same Application["CS"] connection string feeds the controls helper, the query
        // connection and the logo loader.
        CControles cplControles = new CControles(HttpContext.Current.Application["CS"].ToString());

        ReportDocument tbRelatorio = new ReportDocument();
        dsLogEnvioSMS dataSet = new dsLogEnvioSMS();
        SqlDataAdapter dataAdapter = new SqlDataAdapter();

        SqlConnection sqlDBConnection = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        // Variáveis de logo
        CLogo cLogo = new CLogo(sqlDBConnection.ConnectionString, CWinbonus.getCaminhoAplicacaoWINBONUS(), "W");

        try
        {
            // The filter fragments are rebuilt right before the query text is put together, so
            // both reflect the current selections.
            sqlDBConnection.Open();

            // Monta clasula where 1
            AddWhereTipoEnvio();

            // Monta clasula where 2
            AddWhereStatus();

            // The dates travel as SqlParameters named by the CWB constants, while the type and
            // status filters are added to the text as fixed literals chosen in code.
            SqlCommand dCmd = new SqlCommand("select lg.cliente, cli_fantasia, les_cel_cliente, les_data_envio, les_texto_sms, les_resposta_envio, les_tipo_envio, les_erro " +
                                             "from clientes c inner join log_envio_sms lg on c.cliente = lg.cliente " +
                                             "where (les_data_envio >= " + CWB.strPARAM_WB_LOG_ENVIO_SMS_LES_DATA_ENVIO_DESDE + " and les_data_envio <= " + CWB.strPARAM_WB_LOG_ENVIO_SMS_LES_DATA_ENVIO_ATE + ") " + whereTipoEnvio + whereTipoStatus +
                                             "order by les_data_envio asc", sqlDBConnection);
            try
            {
                // Define commands e params a serem usados
                dCmd.Parameters.Clear();
                // Convert.ToDateTime uses the current culture, and a text it cannot parse throws
                // FormatException, which reaches the outer catch.
                dCmd.Parameters.Add(CWB.paramWB_LOG_ENVIO_SMS_LES_DATA_ENVIO_DESDE).Value = Convert.ToDateTime(this.vTxtDataEnvioDesde_Text);
                dCmd.Parameters.Add(CWB.paramWB_LOG_ENVIO_SMS_LES_DATA_ENVIO_ATE).Value = Convert.ToDateTime(this.vTxtDataEnvioAte_Text);

                // Define o command de seleção para o adapter
                dataAdapter.SelectCommand = dCmd;

                // Popula os dados no DataSet com os dados do relatório
                dataAdapter.Fill(dataSet.Tables["Log_sms"]);

                // The rows are replaced by a new table built from the default view, using the
                // table's own name, before the logos and report are loaded.
                if (dataSet.Tables["Log_sms"].Rows.Count > 0)
                {
                    DataView aux = dataSet.Tables["Log_sms"].DefaultView;
                    dataSet.Tables.Remove("Log_sms");
                    dataSet.Tables.Add(aux.ToTable());

                    // Chamada do método genérico de carregamento das logos
                    cLogo.carregaLogosNoRelatorio(dataSet);

                    // Carrega o arquivo do relatório
                    tbRelatorio.Load(HttpContext.Current.Server.MapPath("~/Relatorios/rLogEnvioSMS.rpt"));

                    // Inicia conteúdo do relatório e transfere o data set para o relatório
                    tbRelatorio.SetDataSource(dataSet);
                    // Report parameter names must match the ones defined in rLogEnvioSMS.rpt, or
                    // SetParameterValue fails.
                    tbRelatorio.SetParameterValue("RazaoSocialCorretora", cplControles.getRazaoSocial());
                    tbRelatorio.SetParameterValue("Versao", "v" + cplControles.getVersaoJalleVio());
                    // The user name appears upper-cased inside parentheses, for example "ana"
                    // becomes "(ANA)".
                    tbRelatorio.SetParameterValue("Usuario", "(" + HttpContext.Current.Session["unome"].ToString().ToUpper() + ")");
                    tbRelatorio.SetParameterValue("DataDesde", this.vTxtDataEnvioDesde_Text);
                    tbRelatorio.SetParameterValue("DataAte", this.vTxtDataEnvioAte_Text);

                    return tbRelatorio;
                }

                // With no rows the exception is thrown, the inner finally disposes the command,
                // and the outer catch turns it into the on-screen message and a null result.
                throw new Exception("Não existem logs para o filtro realizado.");
            }
            finally
            {
                dCmd.Parameters.Clear();
                dCmd.Dispose();
            }
        }

        catch (Exception ex)
        {
            ErrorMessage.Text = ex.Message;
            ErrorMessage.Visible = true;
            return null;
        }

        finally
        {
            // Fecha DBConnection para banco de dados
            if (sqlDBConnection.State == ConnectionState.Open)
            {
                // The connection is closed only when Open succeeded, but it is disposed in every
                // case, together with the adapter.
                sqlDBConnection.Close();
            }
            sqlDBConnection.Dispose();
            dataAdapter.Dispose();
        }
    }

    #endregion

    #region Evento dos checks

    /// <summary>
    /// Selects or clears every send-type item to match the "all" checkbox. AddWhereTipoEnvio skips
    /// the items entirely while that checkbox is on.
    /// </summary>
    protected void CbMarcaDesmarcaTodos_CheckedChanged(object sender, EventArgs e)
    {
        if (this.cbMarcaDesmarcaTodos.Checked)
        {
            for (int i = 0; i < cbTipoEnvio.Items.Count; i++)
            {
                cbTipoEnvio.Items[i].Selected = true;
            }
        }
        else
        {
            for (int i = 0; i < cbTipoEnvio.Items.Count; i++)
            {
                cbTipoEnvio.Items[i].Selected = false;
            }
        }
    }

    /// <summary>
    /// Builds the send-type filter: the first selected item opens with " and(" and each later one
    /// adds " or". Example: with ANIV and REN selected, the result is " and( les_tipo_envio =
    /// 'Aniversário' or les_tipo_envio = 'Renovação')".
    /// </summary>
    protected void AddWhereTipoEnvio()
    {
        string operador;
        // Works as a flag: it goes from 0 to 1 once, at the first selected item, so only that item
        // gets the opening parenthesis.
        int vContaOperador = 0;

        if (cbMarcaDesmarcaTodos.Checked != true)
        {
            //Aniv
            if (cbTipoEnvio.Items.FindByValue("ANIV").Selected == true)
            {
                if (vContaOperador == 0)
                {
                    vContaOperador++;
                    operador = " and(";
                }
                else
                {
                    operador = " or";
                }

                whereTipoEnvio = whereTipoEnvio + operador + " les_tipo_envio = 'Aniversário'";
            }
            
            //EMI
            if (cbTipoEnvio.Items.FindByValue("EMI").Selected == true)
            {
                if (vContaOperador == 0)
                {
                    vContaOperador++;
                    operador = " and(";
                }
                else
                {
                    operador = " or";
                }

                whereTipoEnvio = whereTipoEnvio + operador + " les_tipo_envio = 'Efetivação'";
            }
            
            //CNH
            if (cbTipoEnvio.Items.FindByValue("VCNH").Selected == true)
            {
                if (vContaOperador == 0)
                {
                    vContaOperador++;
                    operador = " and(";
                }
                else
                {
                    operador = " or";
                }

                whereTipoEnvio = whereTipoEnvio + operador + " les_tipo_envio = 'Vencimento de CNH'";
            }

            //REN
            if (cbTipoEnvio.Items.FindByValue("REN").Selected == true)
            {
                if (vContaOperador == 0)
                {
                    vContaOperador++;
                    operador = " and(";
                }
                else
                {
                    operador = " or";
                }

                whereTipoEnvio = whereTipoEnvio + operador + " les_tipo_envio = 'Renovação'";
            }

            // If no item is selected, the filter is dropped instead of leaving a lone parenthesis,
            // so all types are listed, the same as with "all" checked.
            if (vContaOperador == 0)
            {
                whereTipoEnvio = "";
            }
            else
            {
                whereTipoEnvio = whereTipoEnvio + ")";
            }
        }
        else
        {
            whereTipoEnvio = "";
        }
    }

    /// <summary>
    /// Radio values other than OK and ERRO leave the status filter empty, so every status is
    /// listed.
    /// </summary>
    protected void AddWhereStatus()
    {
        whereTipoStatus = "";

        if (rblStatusEnvio.Items.FindByValue("OK").Selected == true)
        {
            whereTipoStatus = " and les_resposta_envio = 'OK'";
        }

        if (rblStatusEnvio.Items.FindByValue("ERRO").Selected == true)
        {
            // A failed send is one whose response contains ERRO or NOK, or is exactly NA.
            whereTipoStatus = " and (les_resposta_envio like '%ERRO%' or les_resposta_envio like '%NOK%' or les_resposta_envio = 'NA')";
        }
    }

    #endregion
}
