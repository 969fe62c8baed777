/*
 * Shows the details of one insurance policy or proposal, plus its internal notes and attachments,
 * on a Web Forms page. On the first request Page_Load takes the proposal number from a one-use
 * Session entry named by the "cod" query value. It copies the list filters from the query string
 * and Session into ViewState so that later postbacks can rebuild the way back. It then fills the
 * form through carregaDadosApolice, which in turn fills the notes and attachment grids. The shared
 * SqlCommand gets its connection on every request before any handler uses it. The click handlers
 * store values in Session and hand the saved filters to CFiltro.VerificaVariaveis to move to the
 * client details, quick search or policy list pages.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.IO;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Web.Services;
using System.Web.SessionState;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.Data;
using Meldarel.Lib;


public partial class detalhesapolice : System.Web.UI.Page, IRequiresSessionState
{
    #region "Declaracoes"

    /// <summary>
    /// Data access helper that supplies, opens and closes the connection used by every query on
    /// this page.
    /// </summary>
    private CDAO _dao = new CDAO();
    /// <summary>
    /// One command object is reused by every query method, so each method overwrites CommandText
    /// and clears Parameters before and after use.
    /// </summary>
    private SqlCommand cmd = new SqlCommand();
    /// <summary>
    /// Reader shared by carregaDadosApolice and getDadosRenovacao, each of which assigns a new one.
    /// </summary>
    private SqlDataReader reader;

    /// <summary>
    /// Static field, so a single value is shared by every instance of this page across all
    /// requests, not kept per user.
    /// </summary>
    static string auxObs;

    /// <summary>
    /// These query string values are filled only on the first request. They are copied into
    /// ViewState straight away because on postbacks these fields start out null again.
    /// </summary>
    private string vFantasia_QueryString;
    private string vFiltroOrdenacao_QueryString;
    private string vFiltroTipo_QueryString;
    private string vCPFCNPJ_QueryString;
    private string vCorretor_QueryString;
    private string vGrupo_QueryString;
    private string vTipoCliente_QueryString;
    private string vStatusClliente_QueryString;
    private string vPageIndex_QueryString;

    private string vSessionOrdenacao_Session;
    private string vSessionVoltarCliente_Session;

    #endregion

    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usu_dao = new CUsuarioDAO();
        // Runs on every request, postbacks included, and stores whether the current user may open
        // apolices.aspx.
        ViewState["acesso_total"] = usu_dao.verificaUsuarioTemAcessoPagina("apolices.aspx");

        // Users who are clients or client-group members do not see the internal creation,
        // effectiveness, renewal, commission and notes sections.
        if (CCritica.EhUsuarioCliente() || CCritica.EhUsuarioGrupoCliente())
        {
            infosProdRenovacao.Visible = false;
            infosProdRenovacao2.Visible = false;
            divInfosCriacaoApolice.Visible = false;
            divInfosEfetivacaoApolice.Visible = false;
            cbPropostaEnviada.Visible = false;
            divInfosDescontoComissao.Visible = false;
            TabInterno.Visible = false;
        }

        // On mobile browsers fixed widths and heights are set on the main containers so the layout
        // fits a narrow screen.
        if (Meldarel.Lib.cTelveTro.isMobileBrowser())
        {
            DivCapaDetalhesApolices.Attributes.Add("style", "padding:0 !important; width:50em;");
            DivVigenciaDetalhesapolice.Attributes.Add("style", "padding:0 !important; width:65vw;");
            TabDetalhesApolice.Attributes.Add("style", "width:32em; height: 25em;");
            ddCliente.Attributes.Add("style", "width:18em");
            txtComplemento.Attributes.Add("style", "width:18em");
            DropDownList2.Attributes.Add("style", "width:18em");
            DivPrincipalDetalhesApolice.Attributes.Add("style", "height:45em; width:90vw;");
            GridInterno.Attributes.Add("style", "width:30em;");
            DivAnexosGridDetalhesApolices.Attributes.Add("style", "width:23em; padding-left:0; float:left; background:white; overflow-x:scroll; min-height:30vh; height:auto; padding-top:1em;");
            DivDetalhesOriginais.Attributes.Add("style", "width:23em;padding:0;");
        }

        if (!IsPostBack)
        {
            // The query value "cod" is not the proposal itself but the name of a Session entry
            // that holds the proposal number. Without that entry the user is sent to Default.aspx.
            if (Session[Request.QueryString["cod"]] != null)
            {
                string cod = cTelveTro.protegerSqlInjection(Request.QueryString["cod"], "").Trim();
                string proposta = Session[cod].ToString();
                ViewState["apolice"] = proposta;
                // The entry is removed once read, so the same link cannot be reused to reopen the
                // page.
                Session.Remove(Request.QueryString["cod"]);

                // The list filters are only read when "fan" is present, so a link without it
                // leaves every filter null in ViewState.
                if (Request.QueryString["fan"] != null)
                {
                    vFiltroOrdenacao_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["fo"], "").Trim();
                    vFiltroTipo_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["fil"], "").Trim();
                    vFantasia_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["fan"], "").Trim();
                    vCPFCNPJ_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["cnpj"], "").Trim();
                    vCorretor_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["cor"], "").Trim();
                    vGrupo_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["gp"], "").Trim();
                    vTipoCliente_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["tp"], "").Trim();
                    vStatusClliente_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["st"], "").Trim();
                    vPageIndex_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["pi"], "").Trim();

                    vSessionOrdenacao_Session = cTelveTro.protegerSqlInjection(Session["ordenacaoValue"].ToString(), "").Trim();
                    vSessionVoltarCliente_Session = cTelveTro.protegerSqlInjection(Session["voltar_cliente"].ToString(), "").Trim();
                }
            }
            else
            {
                // Response.Redirect with just a URL ends the response, so the rest of the
                // first-load code does not run here.
                Response.Redirect("Default.aspx");
            }

            Label LblTituloPagina = (Label)this.Page.Master.FindControl("LblTituloPagina");
            LblTituloPagina.Text = "Detalhes da Apólice";
            LblTituloPagina.Visible = true;


            // Keeping the filters in ViewState lets ImgBtVoltar_Click and the navigation buttons
            // rebuild the previous list after any number of postbacks.
            ViewState["fantasia"] = vFantasia_QueryString;
            ViewState["cnpj"] = vCPFCNPJ_QueryString;
            ViewState["status"] = vStatusClliente_QueryString;
            ViewState["corretor"] = vCorretor_QueryString;
            ViewState["tipo"] = vTipoCliente_QueryString;
            ViewState["grupo"] = vGrupo_QueryString;
            ViewState["filtro"] = vFiltroTipo_QueryString;
            ViewState["ordenacaoValue"] = vSessionOrdenacao_Session;
            ViewState["page_index"] = vPageIndex_QueryString;
            ViewState["FormaOrdenacao"] = vFiltroOrdenacao_QueryString;
            ViewState["voltar_cliente"] = vSessionVoltarCliente_Session;

            // These Session values have already been copied to ViewState, so they are removed and
            // do not leak into the next page opened.
            Session.Remove("ordenacaoValue");
            Session.Remove("voltar_cliente");

            // A per-proposal Session flag hides the back button for this visit, and the flag is
            // removed so it applies only once.
            if(Session["botao_back_off_clientes_" + ViewState["apolice"]] != null)
            {
                Session.Remove("botao_back_off_clientes_" + ViewState["apolice"]);
                ImgBtVoltar.Visible = false;
            }

        }

        // Must come before any handler runs, because postback handlers such as
        // trocaPaginaGridInterno execute queries through this same command.
        cmd.Connection = _dao.Conexao();

        if (!IsPostBack)
        {
            #region Menu Lateral
            CMenu menu = new CMenu();
            // Builds the side menu on the master page with the documents entry selected.
            menu.montaTreeView("documentos.aspx", (TreeView)this.Page.Master.FindControl("TvMenuLateral"), false);
            Label LblTextoMenu = (Label)this.Page.Master.FindControl("LblTextoMenu");
            LblTextoMenu.Text = "Documentos";
            LblTextoMenu.Visible = true;
            #endregion

            // Sets the table and column names the attachments grid queries, keyed by this
            // proposal. It is called before carregaDadosApolice, whose last step fills that grid.
            GridDeAnexos.setarCamposDeConsulta(ViewState["apolice"].ToString(), "documentos_apolices_elem", "apoe_num_proposta", "dae_descricao", "dae_caminho_imagem", "dae_obs", "dae_data_arquivamento", "dae_caminho_original", "dae_kit_apolice");
            carregaDadosApolice();
            // Runs after the grids are bound, because it decides tab highlighting from their row
            // counts.
            verificaExisteItemNasAbas();


        }
    }

    /// <summary>
    /// Deletes a file of the site's temp folder for a signed-in user; any other path is left alone.
    /// </summary>
    [WebMethod(EnableSession = true)]
    public static string Escrever(string path)
    {
        // Resolves the temp folder to an absolute path ending in a separator. For example, a file
        // in a sibling folder "temp2" does not share the prefix "...\temp\" and is not matched.
        string pastaTemp = Path.GetFullPath(HttpContext.Current.Server.MapPath("~/temp")).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
        // GetFullPath removes ".." segments before the prefix test, so the test uses the real
        // target folder. A signed-in user is recognised by a non-null "unome" Session value.
        if (HttpContext.Current.Session["unome"] != null && Path.GetFullPath(path).StartsWith(pastaTemp, StringComparison.OrdinalIgnoreCase))
            File.Delete(path);

        // The same text is returned whether or not a file was deleted.
        return "Excluir o arquivo!";
    }

    /// <summary>
    /// Loads the policy header, pricing, dates and renewal data into the form controls. It then
    /// fills the internal notes grid and the attachments grid.
    /// </summary>
    protected void carregaDadosApolice()
    {
        try
        {
            // Aggregates item premiums with SUM over a left outer join, so a proposal without
            // items still returns a row, with isnull turning the sum into 0. All other selected
            // columns are repeated in GROUP BY.
            _dao.AbrirBanco();

            // busca dados do cliente --  juntar com tabela de seguradoras
            cmd.CommandText = "select ae.cliente," +
                "ae.apoe_num_proposta, ae.apoe_status, ae.apoe_num_apolice, ae.apoe_tipo_ender_mala_direta, ae.apoe_num_parcelas, " +
                "apoe_compl_cliente, ae.apoe_premio_liquido_orig," +
                "ae.apoe_usuario_efetiva,ae.apoe_forma_pagto,ae.apoe_desconto_comissao,ae.apoe_cancelada," +
                "ae.apoe_custo_apolice_orig,ae.apoe_adicfrac_valor_orig,ae.apoe_perc_iof,ae.apoe_premio_total_orig,ae.apoe_desc_perc" +
                ",ae.apoe_dt_criacao,ae.apoe_usuario,ae.apoe_dt_efetivacao" +
                ",ae.apoe_vigencia_desde,ae.apoe_vigencia_ate,ae.apoe_status,ae.apoe_dt_envio_seg" +
                ",ae.apoe_forma_envio_seg,ae.apoe_num_seg" +
                ",ae.apoe_renovacao, ae.apoe_import_proposta, ae.apoe_import_emissao, ae.apoe_import_documento" +

                ",c.cli_fantasia" +
                ",r.ram_codigo,r.ram_fantasia" +
                ", co.cor_codigo, co.cor_fantasia" +
                ",fi.fil_codigo, fi.fil_descricao" +
                ",s.seg_codigo,s.seg_fantasia" +
                ",pr.prod_codigo,pr.prod_fantasia" +
                ",isnull(SUM(ai.apoeit_idx_premio), 0) as soma_apolices " +
                "from apolices_elem ae " +
                "left outer join apolice_elem_itens ai on ae.apoe_num_proposta = ai.apoe_num_proposta " +
                "join clientes c on ae.cliente = c.cliente " +
                "join ramos r on ae.ramo = r.ramo " +
                "join corretores co on ae.corretor = co.corretor " +
                "join filiais fi on ae.filial = fi.filial " +
                "join seguradoras s on ae.seguradora = s.seguradora " +
                "left outer join produtores pr on ae.prod_renovador = pr.produtor " +
                "where ae.apoe_num_proposta = " + Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " " +
                "group by ae.cliente, ae.apoe_num_proposta, ae.apoe_status, ae.apoe_num_apolice,ae.apoe_desconto_comissao" +
                ",ae.apoe_usuario_efetiva,ae.apoe_forma_pagto,ae.apoe_cancelada" +
                ",ae.apoe_tipo_ender_mala_direta,ae.apoe_num_parcelas, ae.apoe_compl_cliente," +
                "ae.apoe_premio_liquido_orig, ae.apoe_custo_apolice_orig,ae.apoe_adicfrac_valor_orig,ae.apoe_perc_iof,ae.apoe_premio_total_orig" +
                ",ae.apoe_desc_perc,ae.apoe_dt_criacao,ae.apoe_usuario,ae.apoe_dt_efetivacao" +
                ",ae.apoe_vigencia_desde,ae.apoe_vigencia_ate,ae.apoe_status,ae.apoe_dt_envio_seg" +
                ",ae.apoe_forma_envio_seg,ae.apoe_num_seg" +
                ",ae.apoe_renovacao, ae.apoe_import_proposta, ae.apoe_import_emissao, ae.apoe_import_documento " +
                ",c.cli_fantasia" +
                ",r.ram_codigo,r.ram_fantasia" +
                ",co.cor_codigo, co.cor_fantasia" +
                ",fi.fil_codigo, fi.fil_descricao" +
                ",s.seg_fantasia,s.seg_codigo" +
                ",pr.prod_codigo,pr.prod_fantasia";
            // Parameters are cleared before adding, because the shared command may still hold
            // parameters from an earlier query.
            cmd.Parameters.Clear();
            try
            {
                cmd.Parameters.Add(Constantes.CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = ViewState["apolice"].ToString();

                reader = cmd.ExecuteReader();

                // Only the first row returned is read.
                reader.Read();
            }
            finally
            {
                // Runs even if ExecuteReader throws, leaving the shared command without parameters
                // for the next query.
                cmd.Parameters.Clear();
            }

            // An "S" flag for proposal, issue or document import shows the matching icon. Any
            // other value leaves the icon as the markup sets it.
            if(reader["apoe_import_proposta"].ToString() == "S") { imgProposta.Visible = true; }
            if(reader["apoe_import_emissao"].ToString() == "S") { imgEmissao.Visible = true; }
            if(reader["apoe_import_documento"].ToString() == "S") { imgDocumento.Visible = true; }

            // Stored in Session so btnCliente_Click and btnCliente1_Click can open this client's
            // details later.
            Session["cliente"] = reader["cliente"].ToString();
            txtPropWB.Text = reader["apoe_num_proposta"].ToString();
            string status = reader["apoe_status"].ToString();
            // Status codes map R to draft, P to proposal and D to policy. Any other code leaves
            // txtSt unchanged.
            if (status.Equals("R"))
            {
                txtSt.Text = "Rascunho";
            }
            else if (status.Equals("P"))
            {
                txtSt.Text = "Proposta";
            }
            else if (status.Equals("D"))
            {
                txtSt.Text = "Apólice";
            }

            txtApolice.Text = reader["apoe_num_apolice"].ToString();
            ddMalaDireta.SelectedItem.Value = reader["apoe_tipo_ender_mala_direta"].ToString();

            // Each read-only dropdown receives a single item holding the stored value, so it shows
            // the record's value without loading every option.
            ddCliente.Items.Add(reader["cli_fantasia"].ToString());
            ddRamo.Items.Add(reader["ram_codigo"].ToString());
            lblRamo.Text = reader["ram_fantasia"].ToString();
            txtCorrPrinc.Text = reader["cor_codigo"].ToString();
            lblCorrPrinc.Text = reader["cor_fantasia"].ToString();
            ddFilial.Items.Add(reader["fil_codigo"].ToString());
            lblFilial.Text = reader["fil_descricao"].ToString();
            txtComplemento.Text = reader["apoe_compl_cliente"].ToString();
            ddSeguradora.Items.Add(reader["seg_fantasia"].ToString());
            lblSeguradora.Text = reader["seg_codigo"].ToString();



            if (reader["apoe_cancelada"].ToString().Equals("S"))
            {
                lblCancelada.Text = "Cancelada";
            }
            else
            {
                lblCancelada.Text = string.Empty;
            }
            txtParcelas.Text = reader["apoe_num_parcelas"].ToString();

            if (reader["soma_apolices"] == null)
            {
                lblPremioItens.Text = "0.00";
            }
            else
            {
                // The item premium sum is shown with two decimals, for example 1234.5 becomes
                // "1234.50".
                lblPremioItens.Text = Convert.ToDouble(reader["soma_apolices"].ToString()).ToString("0.00"); ;
            }

            txtDesconto.Text = Convert.ToDouble(reader["apoe_desc_perc"].ToString()).ToString("0.00");
            lblPremioLiquido.Text = Convert.ToDouble(reader["apoe_premio_liquido_orig"].ToString()).ToString("0.00");
            txtCustoDeApolice.Text = Convert.ToDouble(reader["apoe_custo_apolice_orig"].ToString()).ToString("0.00");
            txtAdicFracionamento.Text = Convert.ToDouble(reader["apoe_adicfrac_valor_orig"].ToString()).ToString("0.00");
            txtIofPorcentagem.Text = Convert.ToDouble(reader["apoe_perc_iof"].ToString()).ToString("0.00");
            // IOF is computed here rather than read from the record: (policy cost + net premium +
            // installment surcharge) × IOF% / 100. For example (50 + 1000 + 20) × 7.38 / 100 =
            // 78.966, shown as "78.97".
            lblIOF.Text = ((Convert.ToDouble(txtCustoDeApolice.Text) + Convert.ToDouble(lblPremioLiquido.Text) + Convert.ToDouble(txtAdicFracionamento.Text)) * Convert.ToDouble(txtIofPorcentagem.Text) / 100).ToString("0.00");
            lblPremioTotal.Text = Convert.ToDouble(reader["apoe_premio_total_orig"].ToString()).ToString("0.00");
            txtDescontoComissao.Text = Convert.ToDouble(reader["apoe_desconto_comissao"].ToString()).ToString("0.00");

            ddFormaPagamento.SelectedValue = reader["apoe_forma_pagto"].ToString();

            lblDdtCriacao.Text = DateTime.Parse(reader["apoe_dt_criacao"].ToString()).ToString("dd/MM/yyyy");
            lblDtCriacaoPor.Text = reader["apoe_usuario"].ToString();
            // A null effectiveness date reads as an empty string, so the label stays blank instead
            // of failing to parse.
            lblDtEfetiva.Text = reader["apoe_dt_efetivacao"].ToString() != "" ? DateTime.Parse(reader["apoe_dt_efetivacao"].ToString()).ToString("dd/MM/yyyy") : "";

            lblDtEfetivaPor.Text = reader["apoe_usuario_efetiva"].ToString();
            CalendarioVigenciaDesde.SelectedDate = DateTime.Parse(reader["apoe_vigencia_desde"].ToString());
            CalendarioVigenciaAte.SelectedDate = DateTime.Parse(reader["apoe_vigencia_ate"].ToString());
            // The term length is the whole number of days between start and end. A difference of
            // 365 days and 12 hours shows 365.
            lblNumeroDias.Text = Convert.ToString((int)(DateTime.Parse(reader["apoe_vigencia_ate"].ToString()) - DateTime.Parse(reader["apoe_vigencia_desde"].ToString())).TotalDays);
            // The sent checkbox reflects only status P. It is not set from the send date.
            cbPropostaEnviada.Checked = (reader["apoe_status"].ToString().Equals("P"));
            // The send date calendar is only set when a date is stored.
            if (reader["apoe_dt_envio_seg"].ToString() != "") calendarioDataEnvio.SelectedDate = DateTime.Parse(reader["apoe_dt_envio_seg"].ToString());
            txtFormaEnvio.Text = reader["apoe_forma_envio_seg"].ToString();
            txtNPropSeg.Text = reader["apoe_num_seg"].ToString();
            cbRenovacaoCorretora.Checked = (reader["apoe_renovacao"].ToString().Equals("S"));


            // The renewal producer comes from a left outer join, so when none is linked an empty
            // item and label are shown.
            ddProdRenov.Items.Add(reader["prod_codigo"].ToString());
            lblProdRenov.Text = reader["prod_fantasia"].ToString();

            reader.Close();
        }
        catch
        {
            // The error is rethrown to the page after the finally block closes the connection.
            throw;
        }
        finally
        {
            // A finally block is guaranteed to execute
            // A catch block won't always execute (like in the "no error" scenario)
            if (_dao.Conexao().State == ConnectionState.Open)
            {
                // The connection is closed here before the grid methods below run, and those
                // methods open their own.
                _dao.FecharBanco();
            }
        }

        // puxa os dados da grid de interno
        populaGridInterno();

        // puxa os dados da grid de anexos
        GridDeAnexos.populaGridAnexos();
    }

    // pupula a grid de Interno


    public void populaGridInterno()
    {
        // Builds a three-column table of date, user and full note, newest first, and binds it to
        // GridInterno. It is called again on every page change.
        SqlDataReader rd;
        DataTable tabela = new DataTable();
        tabela.Columns.Add("int_data");
        tabela.Columns.Add("int_usuario");
        tabela.Columns.Add("int_obsinterno");

        // The shared field is reset at the start of each fill.
        auxObs = "";

        try
        {
            _dao.AbrirBanco();

            cmd.CommandText = "select int_data, int_usuario, int_obsinterno from "
                + "apolice_elem_interno aei  where aei.apoe_num_proposta = " + Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " order by int_data desc ";

            cmd.Parameters.Clear();
            try
            {
                cmd.Parameters.Add(Constantes.CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = ViewState["apolice"].ToString();

                rd = cmd.ExecuteReader();
            }
            finally
            {
                cmd.Parameters.Clear();
            }

            // Rows come ordered by int_data descending, so the newest note is on the first page.
            while (rd.Read())
            {
                auxObs = rd["int_obsinterno"].ToString();
                // A note longer than 50 characters is cut to its first 50 plus "...". A
                // 60-character note becomes 53 characters.
                if (auxObs.Length > 50)
                {
                    auxObs = auxObs.Substring(0, 50) + "...";
                }

                // The date column keeps the first ten characters of the value's text. The third
                // column keeps the whole note, which abrirModalTxt later reads from cell 2.
                tabela.Rows.Add(new string[] { rd["int_data"].ToString().Substring(0, 10), rd["int_usuario"].ToString(), rd["int_obsinterno"].ToString() });

            }
            rd.Close();
        }
        catch (Exception ex)
        {
            // Errors are caught and only their message is kept locally, so the grid is still bound
            // with whatever rows were read.
            string a = ex.Message;
        }
        finally
        {
            // A finally block is guaranteed to execute
            // A catch block won't always execute (like in the "no error" scenario)
            if (_dao.Conexao().State == ConnectionState.Open)
            {
                _dao.FecharBanco();
            }
        }

        // Runs even after a failed query, binding an empty or partial table.
        GridInterno.DataSource = tabela;
        GridInterno.DataBind();
    }

    protected void abrirModalTxt(object sender, CommandEventArgs e)
    {
        // The command argument is treated as an index across all pages. Ten rows per page are
        // subtracted to get the row on the current page, so argument 23 on page index 2 gives row
        // 3.
        int rowIndex = Convert.ToInt32(e.CommandArgument);
        rowIndex = rowIndex - (10 * GridInterno.PageIndex);
        String text = GridInterno.Rows[rowIndex].Cells[2].Text;
        // The cell text is HTML-decoded before it is shown in the modal.
        ModalText.Texto = Server.HtmlDecode(text);
        ModalText.Show();
    }

    public void trocaPaginaGridInterno(object sender, GridViewPageEventArgs e)
    {
        // The grid keeps no data between requests, so after changing page the table is rebuilt
        // from the database.
        GridInterno.PageIndex = e.NewPageIndex;
        populaGridInterno();
    }

    /// <summary>
    /// Re-reads the current proposal and stores its number in ViewState["apolice_anterior"]. Any
    /// error is ignored, and in that case the value is not set.
    /// </summary>
    protected void getDadosRenovacao()
    {
        try
        {
            _dao.AbrirBanco();

            cmd.CommandText = "select apoe_num_proposta,apoe_num_apolice from apolices_elem where apoe_num_proposta = " + Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA;

            cmd.Parameters.Clear();
            try
            {
                cmd.Parameters.Add(Constantes.CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = ViewState["apolice"].ToString();

                reader = cmd.ExecuteReader();

                reader.Read();
                ViewState["apolice_anterior"] = reader["apoe_num_proposta"].ToString();
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }
        catch
        {
        }
        finally
        {
            // A finally block is guaranteed to execute
            // A catch block won't always execute (like in the "no error" scenario)
            if (_dao.Conexao().State == ConnectionState.Open)
            {
                _dao.FecharBanco();
            }
        }
    }

    protected void verificaExisteItemNasAbas()
    {
        // A tab is highlighted when its grid has rows. For GridInterno this counts only the rows
        // on the current page.
        if (GridDeAnexos.AcessarDataGrid().Rows.Count > 0)
        {
            colocaCorDiferenciada(LblAnexos, ImgTickAnexos);
        }

        if (GridInterno.Rows.Count > 0)
        {
            colocaCorDiferenciada(LblInterno, ImgTickInterno);
        }
    }

    /// <summary>
    /// Marks a tab as holding data with the highlight colour, bold text and a visible tick.
    /// </summary>
    protected void colocaCorDiferenciada(Label label_aba, Image tick)
    {
        label_aba.ForeColor = CTabContainer.getCorPadraoAbaExisteDadosSignificativos();
        label_aba.Font.Bold = true;
        tick.Visible = true;
    }

    /// <summary>
    /// Sets a tab back to the default colour, normal weight and a hidden tick.
    /// </summary>
    protected void colocaCorPadrao(Label label_aba, Image tick)
    {
        label_aba.ForeColor = CTabContainer.getCorPadraoAba();
        label_aba.Font.Bold = false;
        tick.Visible = false;
    }

    protected void ImgBtVisualizar_Click(object sender, ImageClickEventArgs e)
    {
        // Shows the current-portfolio report for this proposal through CRel, passing "Graph" as
        // its last argument.
        CRel.exibirRelatorioCarteiraVigente((System.Web.UI.Page)this, ViewState["apolice"].ToString(), "Graph");
    }

    protected void btnAnteriorRenovou_Click(object sender, EventArgs e)
    {
        string url;

        if (((Button)sender).ID == "btnAnterior")
        {
            // ViewState["anterior_renovou"] is read as a list in which index 0 serves the
            // btnAnterior button and index 2 serves the other button.
            url = ((List<string>)ViewState["anterior_renovou"])[0];
        }
        else
        {
            url = ((List<string>)ViewState["anterior_renovou"])[2];
        }

        // The chosen value is passed as "cod", and the target's Page_Load looks up Session under
        // that value. The saved filters are appended so the back button still works on the new
        // page.
        Response.Redirect("detalhesapolice.aspx?cod=" + url + "&fan=" + ViewState["fantasia"] + "&cnpj=" + ViewState["cnpj"] + "&st=" + ViewState["status"] + "&cor=" + ViewState["corretor"] + "&tp=" + ViewState["tipo"] + "&gp=" + ViewState["grupo"] + "&fil=" + ViewState["filtro"] + "&pi=" + ViewState["page_index"] + "&fo=" + ViewState["FormaOrdenacao"]);

        carregaDadosApolice();
    }

    protected void btnRenovacaoCorretora_Click(object sender, EventArgs e)
    {
        // Only flips the checkbox on the form.
        cbRenovacaoCorretora.Checked = !cbRenovacaoCorretora.Checked;
    }

    /// <summary>
    /// Opens the client details page and saves what that page needs to return here. The client code
    /// goes under a Session name from CCliente, and the proposal goes under the same name plus "1".
    /// </summary>
    protected void btnCliente_Click(object sender, ImageClickEventArgs e)
    {
        // popula o nome da session
        string voltar_cliente = CCliente.getNomeSessionDetalhesCliente();
        // acessa a session que guarda o nome do cliente 
        Session[voltar_cliente] = Session["cliente"].ToString();


        // name_btnCliente1 -- é o id do botao
        string voltar_cliente1 = CCliente.getNomeSessionDetalhesCliente() + "1";
        // acessa a session que guarda o codigo da proposta
        Session[voltar_cliente1] = ViewState["apolice"];

        // modifica o ordenacaoValue como apolices para q no voltar retorne para a tela de apolices
        Session["ordenacaoValue"] = "apolices";
        // redireciona a pagina de detalhesCliente
        CFiltro classefiltro = new CFiltro();
        // ordenacaoValue is set to "apolices" just before this call, so the client page's back
        // action returns to this policy list flow.
        classefiltro.VerificaVariaveis("detalhescliente.aspx", voltar_cliente, ViewState["fantasia"], ViewState["cnpj"], ViewState["status"], ViewState["corretor"], ViewState["tipo"], ViewState["grupo"], ViewState["filtro"], Session["page_index"], ViewState["FormaOrdenacao"], Session["ordenacaoValue"], "", false, voltar_cliente1);
    }

    protected void btnSeguradora_Click(object sender, EventArgs e)
    {
    }

    /// <summary>
    /// Does the same as btnCliente_Click for the plain button version of the client link.
    /// </summary>
    protected void btnCliente1_Click(object sender, EventArgs e)
    {
        // popula o nome da session
        string voltar_cliente = CCliente.getNomeSessionDetalhesCliente();
        // acessa a session que guarda o nome do cliente 
        Session[voltar_cliente] = Session["cliente"].ToString();


        // name_btnCliente1 -- é o id do botao
        string voltar_cliente1 = CCliente.getNomeSessionDetalhesCliente() + "1";
        // acessa a session que guarda o codigo da proposta
        Session[voltar_cliente1] = ViewState["apolice"];

        // modifica o ordenacaoValue como apolices para q no voltar retorne para a tela de apolices
        Session["ordenacaoValue"] = "apolices";
        // redireciona a pagina de detalhesCliente
        CFiltro classefiltro = new CFiltro();
        // Passes the same saved filters and Session names as btnCliente_Click.
        classefiltro.VerificaVariaveis("detalhescliente.aspx", voltar_cliente, ViewState["fantasia"], ViewState["cnpj"], ViewState["status"], ViewState["corretor"], ViewState["tipo"], ViewState["grupo"], ViewState["filtro"], Session["page_index"], ViewState["FormaOrdenacao"], Session["ordenacaoValue"], "", false, voltar_cliente1);
    }

    /// <summary>
    /// Returns to the page that opened this one, chosen by the saved voltar_cliente value. A value
    /// of "1" goes to client details, "2" goes to quick search, and anything else goes to the
    /// policy list.
    /// </summary>
    protected void ImgBtVoltar_Click(object sender, ImageClickEventArgs e)
    {
        CFiltro classefiltro;

        Session["ordenacaoValue"] = ViewState["ordenacaoValue"];
        // "1" opens the destination on its filters tab. The client details route below changes it
        // to "0".
        Session["botaoVoltar"] = "1"; // significa que será aberto na aba de filtros
        string codigo_aleatorio = "";

        // numero da pagina do datagrid q deve voltar
        Session["page_index"] = ViewState["page_index"];

        // verifica se na session guarda o codigo
        if (Session["codigo_aleatorio"] != null)
        {
            // codigo gravado na session -- codigo de volta
            codigo_aleatorio = Session["codigo_aleatorio"].ToString();
            // reescreve o codigo com o cod_cliente para no voltar retornar pra na tela correta
            Session[codigo_aleatorio] = Session["cod_cliente"];
        }

        // When a return code is kept in Session, the client code is written under it first, so
        // client details can find which client to reopen.
        if (ViewState["voltar_cliente"] != null && ViewState["voltar_cliente"].ToString() == "1")
        {
            Session["botaoVoltar"] = "0"; // significa que será aberto normalmente 
            classefiltro = new CFiltro();
            // Goes back to client details using the return code written above, with the saved
            // filters.
            classefiltro.VerificaVariaveis("detalhescliente.aspx", codigo_aleatorio, ViewState["fantasia"], ViewState["cnpj"], ViewState["status"], ViewState["corretor"],
                ViewState["tipo"], ViewState["grupo"], ViewState["filtro"], Session["page_index"], ViewState["FormaOrdenacao"], Session["ordenacao"], "", false, null);
        }

        else if (ViewState["voltar_cliente"] != null && ViewState["voltar_cliente"].ToString() == "2")
        {
            Session["page_index"] = ViewState["page_index"];
            // The quick search route passes only the page index, the sort marker "filtro_rapido"
            // and the last quick search text.
            Session["ordenacao"] = "filtro_rapido";
            CFiltro filtroRapido = new CFiltro();
            filtroRapido.VerificaVariaveis("PesquisaRapida.aspx", "", "", "", "", "", "", "", "", Session["page_index"], "", Session["ordenacao"], Session["txt_filtro_rapido"], true, null);
        }

        else
        {
            // número da pagina do datagrid q deve voltar
            classefiltro = new CFiltro();
            Session["page_index"] = ViewState["page_index"];
            // This overrides the sort value restored at the top of the method, so the policy list
            // reopens sorted by client name.
            Session["ordenacaoValue"] = "cli_fantasia";
            // Goes back to apolices.aspx with the saved filters and page index.
            classefiltro.VerificaVariaveis("apolices.aspx", "", ViewState["fantasia"], ViewState["cnpj"], ViewState["status"], ViewState["corretor"], ViewState["tipo"], ViewState["grupo"], ViewState["filtro"], Session["page_index"], ViewState["FormaOrdenacao"], Session["ordenacao"], "", false, null);
        }
    }
}
