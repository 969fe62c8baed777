/*
 * Searches the apolices_tex_nao_importadas log table, shows the matches in a grid and prints them
 * through Crystal Reports. On first load the page shows only the table's total row count.
 * BtFiltrar_Click builds a SELECT on obj_grid from the filter fields after passing them through
 * cTelveTro.protegerSqlInjection, keeps the name parameter in Session and lets obj_grid fill the
 * grid. The sort arrows, sort list and pager then act on that grid, and paging reads from
 * Session["dt_grid"]. ImgBtVisualizar_Click reruns the query text held in Session["sql"] with the
 * stored parameters, sorts the rows like the grid, stores the report in Session and opens the
 * viewer in a new window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data;
using Meldarel.Lib;
using System.Web.SessionState;
using Meldarel.Lib.Constantes;
using CrystalDecisions.CrystalReports.Engine;
using System.Data.SqlClient;
using System.IO;
using Meldarel.Lib.Logo;

public partial class LogIntegracaoMultiCalculo : System.Web.UI.Page, IRequiresSessionState
{
    /// <summary>
    /// A new instance is created for each request, so every filter click rebuilds the query; later
    /// postbacks reach the query and its parameters through Session.
    /// </summary>
    private CGrid obj_grid = new CGrid();
    /// <summary>
    /// A timestamp in day, month, year, hour, minute and second order, fixed when the page object
    /// is created. It suffixes the report's Session key and is sent as the num value of the window
    /// that opens the report.
    /// </summary>
    string Identificador_Session = DateTime.Now.ToString("ddMMyyyyhhmmss");
    private string Nome_Session_Rel;
    /// <summary>
    /// Sanitized copies of the filter boxes, filled at the start of BtFiltrar_Click. That handler
    /// uses them for the empty check, the name clause and ViewState.
    /// </summary>
    private string vTxtDataIntegracaoAte_Text;
    private string vtxtDataIntegracaoDesde_Text;
    private string vTxtIdCotacao_Text;
    private string vTxtTentativas_Text;
    private string vTxtErro_Text;
    private string vTxtErroTecnico_Text;
    private string vTxtNome_Text;

    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO obj_usuario_dao = new CUsuarioDAO();
        // Recomputed on every request, postbacks included, from the current file name.
        ViewState["acesso_total"] = obj_usuario_dao.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));
        if (!IsPostBack)
        {
            //Atribui Titulo da Pagina somente no primeiro load.
            Label LblTituloPagina = (Label)Page.Master.FindControl("LblTituloPagina");
            LblTituloPagina.Text = "Consulta Log de erros integração MultiCálculo";
            LblTituloPagina.Visible = true;
            CMenu obj_menu = new CMenu();
            obj_menu.montaTreeView("Relatorios.aspx", (TreeView)Page.Master.FindControl("TvMenuLateral"), false);
            Label LblTextoMenu = (Label)Page.Master.FindControl("LblTextoMenu");
            LblTextoMenu.Text = "Relatórios";
            LblTextoMenu.Visible = true;
            CTextBox.desabilitaTextBox(TxtErroTecnico);
            CLabel.desabilitaLabel(Label5);

            // Shows the total row count and hides the grid and sorting controls until a filter is
            // run.
            countTabela();
        }
    }
    protected void ImgBtLimparFiltroRapido_Click(object sender, ImageClickEventArgs e)
    {
        //Limpar Campos do Filtro Rapido.
        cTelveTro.limparCampos(PlFiltrar1);
    }

    /// <summary>
    /// Runs a search only if at least one box has text or one type box is checked. Otherwise it
    /// reopens the first accordion pane and falls back to the total count.
    /// </summary>
    protected void BtFiltrar_Click(object sender, EventArgs e)
    {
        string tipoConsulta = "";
        int tipoSelecao = 0;
        vTxtDataIntegracaoAte_Text = cTelveTro.protegerSqlInjection(TxtDataIntegracaoAte.Text);
        vtxtDataIntegracaoDesde_Text = cTelveTro.protegerSqlInjection(TxtDataIntegracaoDesde.Text);
        vTxtErro_Text = cTelveTro.protegerSqlInjection(TxtErro.Text);
        vTxtErroTecnico_Text = cTelveTro.protegerSqlInjection(TxtErroTecnico.Text);
        vTxtIdCotacao_Text = cTelveTro.protegerSqlInjection(TxtIdCotacao.Text);
        vTxtNome_Text = cTelveTro.protegerSqlInjection(TxtNome.Text);
        vTxtTentativas_Text = cTelveTro.protegerSqlInjection(TxtTentativas.Text);

        //Metodos de validação do filtro aqui
        if (vTxtDataIntegracaoAte_Text != "" || vtxtDataIntegracaoDesde_Text != "" || vTxtIdCotacao_Text != "" || vTxtTentativas_Text != "" || vTxtErro_Text != "" || vTxtErroTecnico_Text != "" || vTxtNome_Text != "" || CheckTipoAviso.Checked || CheckTipoErro.Checked || CheckTipoTecnico.Checked)
        {
            // The technical error column and its sort choice are offered only when technical
            // entries are requested.
            if (CheckTipoTecnico.Checked)
            {
                GridLogErrosTEx.Columns[6].Visible = true;
                DropOrdenarGrid.Items.FindByValue("apoetni_erro_tecnico").Enabled = true;
            }
            else
            {
                GridLogErrosTEx.Columns[6].Visible = false;
                DropOrdenarGrid.Items.FindByValue("apoetni_erro_tecnico").Enabled = false;
            }

            ViewState["filtro"] = 1;

            ViewState["ate"] = vTxtDataIntegracaoAte_Text;
            ViewState["desde"] = vtxtDataIntegracaoDesde_Text;
            ViewState["cotacao"] = vTxtIdCotacao_Text;

            //Iniciando a sql
            obj_grid.sql = "SET ARITHABORT ON " +
            "SELECT apoetni_xml.value('(/Propostas//PropostaApoliceCotacao//DadosSegurado//nome/node())[1]', 'nvarchar(max)') as nome, apoe_id_cotacao_tex, apoetni_data, apoetni_erro, apoetni_erro_tecnico, apoetni_tipo, apoetni_num_tentativas from apolices_tex_nao_importadas";


            // Each call adds a condition for its box to obj_grid.sql. Both date boxes target
            // apoetni_data and differ only in the last argument.
            obj_grid.adicionaWHEREsql(TxtDataIntegracaoAte, "apoetni_data", false);
            obj_grid.adicionaWHEREsql(TxtDataIntegracaoDesde, "apoetni_data", true);
            obj_grid.adicionaWHEREsql(TxtIdCotacao, "apoe_id_cotacao_tex");
            obj_grid.adicionaWHEREsql(TxtTentativas, "apoetni_num_tentativas");
            obj_grid.adicionaWHEREsql(TxtErro, "apoetni_erro");
            obj_grid.adicionaWHEREsql(TxtErroTecnico, "apoetni_erro_tecnico");

            // Contador tells whether a WHERE already exists, so this branch relies on the calls
            // above having counted the clauses they wrote.
            if (vTxtNome_Text.Trim() != "")
            {
                if (obj_grid.Contador == 0)
                    obj_grid.sql += " WHERE ";
                else
                    obj_grid.sql += " and ";

                // The name is stored inside the XML column, so the filter repeats the XPath from
                // the select list. SQL Server's xml methods are why the query starts with SET
                // ARITHABORT ON.
                obj_grid.sql += "apoetni_xml.value('(/Propostas//PropostaApoliceCotacao//DadosSegurado//nome/node())[1]', 'nvarchar(max)') like @txtNome ";

                SqlParameter parametroNome = new SqlParameter("@txtNome", SqlDbType.VarChar);
                // The % wrapping turns this into a contains search: typing abc gives the pattern
                // %abc%, which matches any name with abc anywhere in it.
                parametroNome.Value = "%" + vTxtNome_Text.Trim() + "%";

                if (!obj_grid.sqlParametros.Contains(parametroNome))
                {
                    obj_grid.sqlParametros.Add(parametroNome);
                }

                // Counting this clause makes the type clause below join with and instead of
                // opening a second WHERE.
                obj_grid.Contador++;
            }

            // Kept in Session because ImgBtVisualizar_Click runs on a later request, where it must
            // bind the same @txtNome value to the stored query.
            Session["sql_where_log_int_multicalculo_parameters"] = obj_grid.sqlParametros;

            // Each checked box adds a quoted code, and the A and E codes carry a trailing comma.
            if (CheckTipoAviso.Checked)
            {
                tipoConsulta = "'A',";
                tipoSelecao++;
            }
            if (CheckTipoErro.Checked)
            {
                tipoConsulta += "'E',";
                tipoSelecao++;
            }
            if (CheckTipoTecnico.Checked)
            {
                tipoConsulta += "'T'";
                tipoSelecao++;
            }

            if (tipoSelecao > 0) // se marcou alguma opção de tipo
            {
                // Worked example: with Aviso and Erro checked the text is 'A','E', which loses its
                // last comma and becomes " WHERE apoetni_tipo IN('A','E')" when no other clause
                // exists. With Tecnico alone it is 'T', which has nothing to strip.
                if (tipoConsulta.Substring(tipoConsulta.Length - 1, 1) == ",")  // se a ultima letra for virgula, retira ela
                {
                    tipoConsulta = tipoConsulta.Substring(0, tipoConsulta.Length - 1);
                }
                tipoConsulta += ")";
                if (obj_grid.Contador == 0)  // primeiro where
                {
                    tipoConsulta = " WHERE apoetni_tipo IN(" + tipoConsulta;
                }
                else
                {
                    tipoConsulta = " and apoetni_tipo IN(" + tipoConsulta;
                }

                // This clause is appended last, so Contador is not updated after it.
                obj_grid.sql += tipoConsulta;
            }

            // Runs once the query text is complete. ImgBtVisualizar_Click later reads the query
            // text from Session["sql"].
            obj_grid.atribuiSQLemSession("");

            // If the check on the selected sort value fails, the cotation id column becomes the
            // sort order.
            if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, Path.GetFileName(HttpContext.Current.Request.FilePath)))
            {
                DropOrdenarGrid.SelectedValue = "apoe_id_cotacao_tex";
            }
            obj_grid.populaGrid(LblTotalRegistros, GridLogErrosTEx, Accordion1,
                                PlOrdenarGridCliente, ImgSetaCima, ImgSetaBaixo, DropOrdenarGrid);

            exibeControlesDeOrdenacao();

        }
        else
        {
            // With no filter given, the page shows the unfiltered total instead of running the
            // full query.
            Accordion1.SelectedIndex = 0;
            countTabela();

        }
    }

    /// <summary>
    /// Shown only after a filtered search; countTabela hides these controls again.
    /// </summary>
    protected void exibeControlesDeOrdenacao()
    {
        LblOrdenarGrid.Visible = true;
        LblTotalRegistros.Visible = true;
        DropOrdenarGrid.Visible = true;
    }

    /// <summary>
    /// Reuses obj_grid.sql for a plain count, which replaces any query text set earlier on the same
    /// object.
    /// </summary>
    protected void countTabela()
    {
        CCliente obj_cliente = new CCliente();
        obj_grid.sql = "select count(*) from apolices_tex_nao_importadas";
        LblTotalRegistros.Text = obj_cliente.getTotalClientes(obj_grid.sql) + " Registros";

        LblOrdenarGrid.Visible = false;
        LblTotalRegistros.Visible = true;
        DropOrdenarGrid.Visible = false;
        GridLogErrosTEx.Visible = false;
        ImgSetaBaixo.Visible = false;
        ImgSetaCima.Visible = false;
    }

    /// <summary>
    /// ImgSetaBaixo stores 1 and ImgSetaCima stores 0 in FormaOrdenacao. Both then hand the flip to
    /// inverteOrdenacaoGrid, after the same fallback to the cotation id sort.
    /// </summary>
    protected void ImgSetaBaixo_Click(object sender, EventArgs e)
    {
        if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, Path.GetFileName(HttpContext.Current.Request.FilePath)))
        {
            DropOrdenarGrid.SelectedValue = "apoe_id_cotacao_tex";
        }
        ViewState["FormaOrdenacao"] = 1;
        obj_grid.inverteOrdenacaoGrid(GridLogErrosTEx, DropOrdenarGrid, ImgSetaCima, ImgSetaBaixo);
    }
    protected void ImgSetaCima_Click(object sender, EventArgs e)
    {
        if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, Path.GetFileName(HttpContext.Current.Request.FilePath)))
        {
            DropOrdenarGrid.SelectedValue = "apoe_id_cotacao_tex";
        }

        ViewState["FormaOrdenacao"] = 0;
        obj_grid.inverteOrdenacaoGrid(GridLogErrosTEx, DropOrdenarGrid, ImgSetaCima, ImgSetaBaixo);
    }
    /// <summary>
    /// Rebinds from the DataTable cached in Session["dt_grid"] rather than querying again, so the
    /// pages show the rows of the last search.
    /// </summary>
    protected void trocaPagina(object sender, GridViewPageEventArgs e)
    {
        GridLogErrosTEx.PageIndex = e.NewPageIndex;
        ViewState["page_index"] = GridLogErrosTEx.PageIndex.ToString();
        GridLogErrosTEx.DataSource = (DataTable)Session["dt_grid"];
        GridLogErrosTEx.DataBind();
    }

    protected void DropOrdenarGrid_Click(object sender, EventArgs e)
    {
        if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, Path.GetFileName(HttpContext.Current.Request.FilePath)))
        {
            DropOrdenarGrid.SelectedValue = "apoe_id_cotacao_tex";
        }
        obj_grid.preOrdenaGrid(DropOrdenarGrid, GridLogErrosTEx, ImgSetaCima, ImgSetaBaixo, GridLogErrosTEx.Columns.Count);

    }
    /// <summary>
    /// Acts only when the grid is visible with rows, which happens once a filter has filled it.
    /// </summary>
    protected void ImgBtVisualizar_Click(object sender, ImageClickEventArgs e)
    {
        if (GridLogErrosTEx.Rows.Count > 0)
        {
            if (GridLogErrosTEx.Visible)
            {
                List<object> parametrosSqlConsulta = (List<object>)Session["sql_where_log_int_multicalculo_parameters"];

                // A visible down arrow means ascending order, so the report rows follow the grid's
                // direction.
                bool orderCres = ImgSetaBaixo.Visible;
                // Used as a column name in DataView.Sort below.
                string ordem = cTelveTro.protegerSqlInjection(DropOrdenarGrid.SelectedValue);
                // The timestamp suffix gives each request its own Session key for the report.
                Nome_Session_Rel = CWB.NOME_SESSION_REL_JALLEVIO + Identificador_Session;
                string Nome_Session_Rel_Inj = cTelveTro.protegerSqlInjection(Nome_Session_Rel);

                CUsuarioDAO obj_usuarioDAO = new CUsuarioDAO();

                CControles obj_controles = new CControles(HttpContext.Current.Application["CS"].ToString());
                ReportDocument rptConsulta = new ReportDocument();
                dsLogErrosIntMultiCalculo objRelatorio = new dsLogErrosIntMultiCalculo();


                SqlDataAdapter Consulta_SqlDataAdapter = new SqlDataAdapter();
                SqlConnection Conexao_SqlConnection = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
                CLogo obj_logo = new CLogo(Conexao_SqlConnection.ConnectionString, CWinbonus.getCaminhoAplicacaoWINBONUS(), "W");
                try
                {
                    // *** ABRE CONEXÃO
                    Conexao_SqlConnection.Open();

                    // Runs the query text kept in Session, not the rows already shown in the grid.
                    using (SqlCommand Consulta_SqlCommand = new SqlCommand(HttpContext.Current.Session["sql"].ToString(), Conexao_SqlConnection))
                    {
                        // An ADO.NET SqlParameter can belong to only one parameter collection at a
                        // time. Clearing the collection again in finally detaches the Session-held
                        // parameters so a later report click can add the same objects to a new
                        // command.
                        Consulta_SqlCommand.Parameters.Clear();
                        try
                        {
                            // With no parameter list in Session the table is never filled, and the
                            // report is built with no rows.
                            if (parametrosSqlConsulta != null)
                            {
                                foreach (SqlParameter parametroSql in parametrosSqlConsulta)
                                {
                                    Consulta_SqlCommand.Parameters.Add(parametroSql);
                                }

                                Consulta_SqlDataAdapter.SelectCommand = Consulta_SqlCommand;

                                Consulta_SqlDataAdapter.Fill(objRelatorio.Tables["apolices_tex_nao_importadas"]);
                            }
                        }
                        finally
                        {
                            Consulta_SqlCommand.Parameters.Clear();
                        }

                        // Sorts a view by the grid's chosen column, then swaps the unsorted table
                        // for a sorted copy so the report reads the rows in grid order.
                        DataView dv = objRelatorio.Tables["apolices_tex_nao_importadas"].DefaultView;
                        if (orderCres)
                            dv.Sort = ordem + " ASC";
                        else
                            dv.Sort = ordem + " DESC";

                        objRelatorio.Tables.Remove("apolices_tex_nao_importadas");
                        objRelatorio.Tables.Add(dv.ToTable());

                        obj_logo.carregaLogosNoRelatorio(objRelatorio);
                        // The report's tables must already hold data and logos before
                        // SetDataSource binds them.
                        rptConsulta.Load(HttpContext.Current.Server.MapPath("~/Relatorios/RLogErrosIntMultCalculo.rpt"));
                        rptConsulta.SetDataSource(objRelatorio);
                        rptConsulta.SetParameterValue("RazaoSocialCorretora", obj_controles.getRazaoSocial());
                        rptConsulta.SetParameterValue("Versao", "v" + obj_controles.getVersaoJalleVio());
                        rptConsulta.SetParameterValue("Usuario", "(" + HttpContext.Current.Session["unome"].ToString().ToUpper() + ")");

                        if (GridLogErrosTEx.Columns[5].Visible)
                            rptConsulta.SetParameterValue("ErroTecnico", "Técnico:");
                        else
                            rptConsulta.SetParameterValue("ErroTecnico", "");

                        // The report is stored under both the timestamped key and a fixed key; the
                        // opened window carries the timestamp as num.
                        HttpContext.Current.Session[Nome_Session_Rel_Inj] = rptConsulta;
                        HttpContext.Current.Session["rdLogErrosIntMultiCalculo"] = rptConsulta;

                        //envia para pagina nova onde chama o relatorio
                        Page objpage = this.Page;
                        Type cstype = this.Page.GetType();
                        string nomeScript = "";
                        ScriptManager.RegisterStartupScript(objpage, cstype, nomeScript, "window.open('" + CWB.NOME_PAGINA_REL_JALLEVIO + "?num=" + cTelveTro.protegerSqlInjection(Identificador_Session) + "' ," +
                        "'Graph','height=100000,width=100000,top=0,left=0,screenX=0,screenY=0,status=yes,scrollbars=yes,toolbar=yes,resizable=yes,maximized=yes,menubar=yes,location=yes');", true);
                    }
                }
                catch
                {
                }
                finally
                {
                    //executa apos try
                    if (Conexao_SqlConnection.State == ConnectionState.Open)
                        Conexao_SqlConnection.Close();
                    // Closes and disposes the connection and adapter whether the report was built
                    // or an exception stopped it.
                    Conexao_SqlConnection.Dispose();
                    Consulta_SqlDataAdapter.Dispose();
                }
            }
        }
    }
    /// <summary>
    /// The technical error box and its label are usable only while technical entries are selected;
    /// Page_Load disables them on first load.
    /// </summary>
    protected void CheckTipoTecnico_CheckedChanged(object sender, EventArgs e)
    {
        if (CheckTipoTecnico.Checked)
        {
            CTextBox.habilitaTextBox(TxtErroTecnico);
            CLabel.habilitaLabel(Label5);
        }
        else
        {
            CTextBox.desabilitaTextBox(TxtErroTecnico);
            CLabel.desabilitaLabel(Label5);
        }
    }
}
