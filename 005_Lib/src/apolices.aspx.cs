/*
 * Code-behind for a policy search page that lists policies in a grid built from a query assembled
 * at run time. A quick filter and an advanced filter each read the search boxes, rebuild the SQL
 * through the shared CGrid and save it in Session. They then fill the grid, so later sort,
 * status-radio and paging postbacks can reuse that saved query. On first load the page shows only
 * a record count, unless the user is a client or is coming back from the details page, in which
 * case it restores and runs the earlier search. Filter state kept in ViewState is handed on when a
 * row is opened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using System.Web.Profile;

using System.IO;
using Meldarel.Lib;

public partial class apolices : System.Web.UI.Page {
    /// <summary>
    /// A new CGrid is created with each page instance, so the SQL it builds starts empty on every
    /// request. Anything that must survive a postback is copied to Session or ViewState.
    /// </summary>
    private CGrid obj_grid = new CGrid();

    /// <summary>
    /// Cleaned copies of the advanced-filter inputs, taken through cTelveTro.protegerSqlInjection
    /// before they are checked for emptiness and stored in ViewState.
    /// </summary>
    string vTxtPesquisaDocumento_Text = "", vTxtPesquisaRamo_Text = "", vTxtPesquisaSeguradora_Text = "", vDropPesquisaStatus_SelectedValue = "",
        vTxtPesquisaVigenciaDesde_Text = "", vTxtPesquisaVigenciaAte_Text = "";

    /// <summary>
    /// Cleaned copies of the name, CPF/CNPJ and broker boxes of both filter panels, filled by
    /// filtroRapido and filtroAvancado.
    /// </summary>
    string vTxtPesquisaFantasia_Text, vTxtPesquisaCPFCNPJ_Text, vTxtPesquisaFantasia2_Text, vTxtPesquisaCPFCNPJ2_Text, vTxtPesquisaCorretor_Text,
       vDropPesquisaStatus_Drop, vDropPesquisaTipo_Drop, vDropPesquisaGrupo_Drop;

    /// <summary>
    /// Values read from the query string by VerificaClicouEmVoltar when the user returns from the
    /// details page: "fo", "fil", "fan", "cnpj", "cor", "gp", "tp", "st" and "pi".
    /// </summary>
    string vFantasia_QueryString, vFiltroOrdenacao_QueryString, vFiltroTipo_QueryString, vCPFCNPJ_QueryString, vCorretor_QueryString,vGrupo_QueryString, vTipoCliente_QueryString, vStatusCliente_QueryString, vPageIndex_QueryString;

    DropDownList vDropOrdenarGrid_Drop;

    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO obj_usuario = new CUsuarioDAO();
        // The access check is keyed on the bare file name of the requested path and is kept in
        // ViewState under "acesso_total".
        ViewState["acesso_total"] = obj_usuario.verificaUsuarioTemAcessoPagina(System.IO.Path.GetFileName(Request.FilePath));

        // Expiry zero plus the no-cache headers make the browser request the page again instead of
        // reusing a stored copy.
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        // Mobile browsers get viewport-relative widths for the search tab, the grid and the
        // options area. Desktop browsers only get the spacing class on the status radio list.
        if (cTelveTro.isMobileBrowser())
        {
            TabPesquisa.Attributes.Add("style", "width: 90vw; min-height: 90px; height: auto; overflow: auto;");
            GridApolices.Attributes.Add("style", "width:100%; max-width: 85em;");
            DivOpcoesTabelaResultado.Attributes.Add("style", "text-align:left; width:90vw; max-width:50em;");
        }
        else
        {
            RadioOrdenaSituacao.Attributes.Add("class", "EspacoFilhos");
        }

        if (!IsPostBack) {
            ((Label)Page.Master.FindControl("LblTituloPagina")).Text = "Consulta Apólices";

            //ativa o TreeView do Menu Lateral correspondente a esta página
            CMenu obj_menu = new CMenu();
            obj_menu.montaTreeView("documentos.aspx", (TreeView)Page.Master.FindControl("TvMenuLateral"), false);
            Label vLabelMenu = ((Label)Page.Master.FindControl("LblTextoMenu"));
            vLabelMenu.Text = "Documentos";
            vLabelMenu.Visible = true;

            // The status radio list starts on "Vi". The same value is the fallback when restoring
            // a search without a saved status.
            RadioOrdenaSituacao.Items.FindByValue("Vi").Selected = true;

            // Runs only on the first load, because the status items added here are not added again
            // on postbacks.
            populaDropDownLists();
            ViewState["page_index"] = "0";

            // When the back-navigation restore runs, it has already filled the grid, so the
            // default load is skipped.
            if (!VerificaClicouEmVoltar()){
                //verificando se o usuario eh um cliente
                if (CCritica.EhUsuarioCliente()){
                    // A client user sees only their own policies through the quick filter. Other
                    // users get just the total count, and the grid controls stay as they are,
                    // because false is passed.
                    montaGridUsuarioCliente();
                }
                else{
                    countTabelaApolice(false);
                }
            }
            
        }

    }


   



    protected void montaGridUsuarioCliente(){
            CCliente vCliente = new CCliente();
            // The client's fantasy name is written into the quick-filter box and then used as the
            // search term. If that name is empty, filtroRapido falls back to showing only the
            // count.
            TxtPesquisaFantasia.Text = vCliente.getFantasiaCliente(CCritica.getUsuarioCliente());
            filtroRapido();
    }


    //eventos relacionados a ordenação do grid (grid_apolice)
    protected void DropOrdenarGrid_Click(object sender, EventArgs e){
        // If the selected sort option fails CDropDownList's check for this page, the sort falls
        // back to "cli_fantasia" before the grid is reordered.
        if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, System.IO.Path.GetFileName(Request.FilePath)))
            DropOrdenarGrid.SelectedValue = "cli_fantasia";

        obj_grid.preOrdenaGrid(DropOrdenarGrid, GridApolices, ImgSetaCima, ImgSetaBaixo, GridApolices.Columns.Count);
    }

    /// <summary>
    /// The down-arrow and up-arrow handlers do the same thing: both invert the current sort
    /// direction through CGrid.
    /// </summary>
    protected void ImgSetaBaixo_Click(object sender, EventArgs e){
        if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, System.IO.Path.GetFileName(Request.FilePath)))
            DropOrdenarGrid.SelectedValue = "cli_fantasia";

        obj_grid.inverteOrdenacaoGrid(GridApolices, DropOrdenarGrid, ImgSetaCima, ImgSetaBaixo);
    }

    protected void ImgSetaCima_Click(object sender, EventArgs e){
        if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, System.IO.Path.GetFileName(Request.FilePath)))
            DropOrdenarGrid.SelectedValue = "cli_fantasia";

        obj_grid.inverteOrdenacaoGrid(GridApolices, DropOrdenarGrid, ImgSetaCima, ImgSetaBaixo);
    }

    protected void BtFiltrar2_Click(object sender, EventArgs e){
        filtroAvancado();
    }

    protected void BtFiltar1_Click(object sender, EventArgs e){
        filtroRapido();
    }

    protected void RadioOrdenaSituacao_Click(object sender, EventArgs e){
        // The grid is refilled only when a search was shown or a filter box has text. Otherwise
        // only the total count is recalculated for the newly chosen status.
        if (GridApolices.Visible || filtroPreenchido()){
            // The request starts with an empty CGrid, so the query and its parameter list saved by
            // the last filter are reloaded from Session under "sql" and
            // "sql_where_apolice_parameters".
            obj_grid.sql = (String)Session["sql"];
            obj_grid.sqlParametros = (List<object>)Session["sql_where_apolice_parameters"];

            if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, System.IO.Path.GetFileName(Request.FilePath)))
                DropOrdenarGrid.SelectedValue = "cli_fantasia";

            obj_grid.populaGridApolice(LblTotalRegistros, GridApolices, Accordion1, PlOrdenarGridApolice, ImgSetaCima, ImgSetaBaixo, DropOrdenarGrid, RadioOrdenaSituacao);
        }
        else countTabelaApolice(false);
    }



    /// <summary>
    /// Returns true as soon as any TextBox placed directly in either filter panel has non-blank
    /// text. Drop-down lists and controls nested deeper are not checked, so a status chosen alone
    /// counts as no filter.
    /// </summary>
    private bool filtroPreenchido(){
        bool filtro_preenchido = false;
        foreach (Control campo in PlFiltrar1.Controls) {
            if (campo is TextBox && ((TextBox)campo).Text.Trim() != "") {
                filtro_preenchido = true;
                break;
            }
        }
        if (!filtro_preenchido){
            foreach (Control campo in PlFiltrar2.Controls){
                if (campo is TextBox && ((TextBox)campo).Text.Trim() != ""){
                    filtro_preenchido = true;
                    break;
                }
            }
        }
        return filtro_preenchido;
    }

    protected void trocaPagina(object sender, GridViewPageEventArgs e){
        // The page index comes from ViewState and becomes "" when absent. The grid is paged over
        // the DataTable cached in Session["dt_grid"] instead of querying again.
        string vPageIndex = ViewState["page_index"] != null ? ViewState["page_index"].ToString() : "";
        CFiltro vFiltro = new CFiltro();
        vFiltro.RetornaPaginacao(GridApolices, vPageIndex, (DataTable)Session["dt_grid"], e, false);
    }


    public void filtroRapido()
    {
        // Both inputs are cleaned before the emptiness test, so text that cleans down to blank is
        // treated as no filter.
        vTxtPesquisaFantasia_Text = cTelveTro.protegerSqlInjection(TxtPesquisaFantasia.Text, "");
        vTxtPesquisaCPFCNPJ_Text = cTelveTro.protegerSqlInjection(TxtPesquisaCPFCNPJ.Text, "");


        if (vTxtPesquisaFantasia_Text.Trim() != "" || vTxtPesquisaCPFCNPJ_Text.Trim() != "") {
            // A quick search clears the status, broker, type and group kept from an earlier
            // advanced search, so only the name and CPF/CNPJ follow the user to the details page.
            // Mode 1 marks a quick search.
            ViewState.Remove("status");
            ViewState.Remove("corretor");
            ViewState.Remove("tipo");
            ViewState.Remove("grupo");
            ViewState["filtro"] = 1;
            ViewState["fantasia"] = vTxtPesquisaFantasia_Text;
            ViewState["cnpj"] = vTxtPesquisaCPFCNPJ_Text;

            // The WHERE conditions are added in a fixed order: the base SELECT, the CPF/CNPJ and
            // name conditions (each matched against two columns), the CGrid restriction, then the
            // fixed type/status conditions with GROUP BY and ORDER BY, which must come last.
            obj_grid.sql = getQueryFiltroApolice();
  
            obj_grid.adicionaWHEREsql(TxtPesquisaCPFCNPJ, "cli_fis_cpf", "cli_jur_cgc");
            obj_grid.adicionaWHEREsql(TxtPesquisaFantasia, "cli_fantasia", "cli_nome");
            obj_grid.adicionaCriticaSqlFiltraApolice();
            adicionaWhereFiltroApolice();

            // Saves the finished query and its parameters in Session so sorting, status changes
            // and paging can reuse them.
            obj_grid.atribuiSQLemSession("sql_where_apolice_parameters");

            if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, System.IO.Path.GetFileName(Request.FilePath)))
                DropOrdenarGrid.SelectedValue = "cli_fantasia";

            obj_grid.populaGridApolice(LblTotalRegistros, GridApolices, Accordion1, PlOrdenarGridApolice, ImgSetaCima, ImgSetaBaixo, DropOrdenarGrid, RadioOrdenaSituacao);
            exibeOsControlesDeOrdenacao();

            GridApolices.Visible = true;
        }
        else {
            // With both boxes blank the grid is hidden and the page goes back to showing the
            // count, with the sort controls hidden too.
            GridApolices.Visible = false;
            countTabelaApolice(true);
        }
    }






    public void filtroAvancado()
    {
        vTxtPesquisaCPFCNPJ2_Text = cTelveTro.protegerSqlInjection(TxtPesquisaCPFCNPJ2.Text, "");
        vTxtPesquisaFantasia2_Text = cTelveTro.protegerSqlInjection(TxtPesquisaFantasia2.Text, "");
        vTxtPesquisaCorretor_Text = cTelveTro.protegerSqlInjection(TxtPesquisaCorretor.Text, "");
        vTxtPesquisaDocumento_Text = cTelveTro.protegerSqlInjection(TxtPesquisaDocumento.Text, "");
        vTxtPesquisaRamo_Text = cTelveTro.protegerSqlInjection(TxtPesquisaRamo.Text, "");
        vTxtPesquisaSeguradora_Text = cTelveTro.protegerSqlInjection(TxtPesquisaSeguradora.Text, "");
        vDropPesquisaStatus_SelectedValue = cTelveTro.protegerSqlInjection(DropPesquisaStatus.SelectedValue, "");
        vTxtPesquisaVigenciaDesde_Text = cTelveTro.protegerSqlInjection(TxtPesquisaVigenciaDesde.Text, "");
        vTxtPesquisaVigenciaAte_Text = cTelveTro.protegerSqlInjection(TxtPesquisaVigenciaAte.Text, "");

        // A status is counted as a filter only when it is not the blank first item added by
        // populaDropDownLists.
        if (vTxtPesquisaCPFCNPJ2_Text.Trim() != "" || vTxtPesquisaFantasia2_Text.Trim() != "" || vTxtPesquisaCorretor_Text.Trim() != "" ||
            vTxtPesquisaDocumento_Text.Trim() != "" || vTxtPesquisaRamo_Text.Trim() != "" || vTxtPesquisaSeguradora_Text.Trim() != "" ||
            vDropPesquisaStatus_SelectedValue != "" || vTxtPesquisaVigenciaDesde_Text.Trim() != "" || vTxtPesquisaVigenciaAte_Text.Trim() != "")
        {
            // Mode 2 marks an advanced search. The type and group entries are not cleared here,
            // unlike in filtroRapido.
            ViewState["filtro"] = 2;
            ViewState["fantasia"] = vTxtPesquisaFantasia2_Text;
            ViewState["cnpj"] = vTxtPesquisaCPFCNPJ2_Text;
            ViewState["status"] = vDropPesquisaStatus_SelectedValue;
            ViewState["corretor"] = vTxtPesquisaCorretor_Text;

            obj_grid.sql = getQueryFiltroApolice();
            obj_grid.adicionaWHEREsql(TxtPesquisaCPFCNPJ2, "cli_fis_cpf", "cli_jur_cgc");
            obj_grid.adicionaWHEREsql(TxtPesquisaFantasia2, "cli_fantasia", "cli_nome");
            obj_grid.adicionaWHEREsql(TxtPesquisaCorretor, "cor_codigo");
            obj_grid.adicionaWHEREsql(TxtPesquisaDocumento, "apoe_num_apolice");
            obj_grid.adicionaWHEREsql(TxtPesquisaRamo, "ram_codigo");
            obj_grid.adicionaWHEREsql(TxtPesquisaSeguradora, "seg_codigo");
            obj_grid.adicionaWHEREsql(DropPesquisaStatus, "apoe_status");
            // The start date and end date of the validity period go through the same overload,
            // which differs only in its third argument.
            obj_grid.adicionaWHEREsql(TxtPesquisaVigenciaDesde, "apoe_vigencia_desde", true);
            obj_grid.adicionaWHEREsql(TxtPesquisaVigenciaAte, "apoe_vigencia_ate", false);
            obj_grid.adicionaCriticaSqlFiltraApolice();
            

            adicionaWhereFiltroApolice();
            

            obj_grid.atribuiSQLemSession("sql_where_apolice_parameters");

            if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, System.IO.Path.GetFileName(Request.FilePath)))
                DropOrdenarGrid.SelectedValue = "cli_fantasia";

            obj_grid.populaGridApolice(LblTotalRegistros, GridApolices, Accordion1, PlOrdenarGridApolice, ImgSetaCima, ImgSetaBaixo, DropOrdenarGrid, RadioOrdenaSituacao);
            exibeOsControlesDeOrdenacao();
            
        }
        else{
            GridApolices.Visible = false;
            countTabelaApolice(true);
        }
    }


    protected void GridApoliceCliente_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        // Opening a row saves the grid page, the status radio value and a zeroed "voltar_cliente"
        // flag in Session. The row's command argument, after cleaning, is stored under the session
        // key CCliente provides.
        if (e.CommandName == "ResumoApolice")
        {
            Session["page_index"] = GridApolices.PageIndex.ToString();
            Session["filtro_apolice"] = RadioOrdenaSituacao.SelectedValue;
            Session["voltar_cliente"] = 0;
            string vSessionNomeDetalhesCliente = CCliente.getNomeSessionDetalhesCliente();
            Session[vSessionNomeDetalhesCliente] = cTelveTro.protegerSqlInjection(e.CommandArgument.ToString(), "");

            CFiltro obj_filtro = new CFiltro();
            // The current filter mode, terms, page index and ordering are passed to CFiltro
            // together with the target page "detalhesapolice.aspx".
            obj_filtro.VerificaVariaveis("detalhesapolice.aspx", vSessionNomeDetalhesCliente, ViewState["fantasia"], ViewState["cnpj"], ViewState["status"], ViewState["corretor"], ViewState["tipo"], ViewState["grupo"], ViewState["filtro"], Session["page_index"], ViewState["FormaOrdenacao"], Session["ordenacao"], "", false, null);

        }

    }

    protected void populaDropDownLists() {
        // The blank first item lets the advanced filter run without a status condition.
        DropPesquisaStatus.Items.Add(new ListItem("", ""));
        DropPesquisaStatus.Items.Add(new ListItem("Proposta", "P"));
        DropPesquisaStatus.Items.Add(new ListItem("Documento", "D"));
    }

    protected void countTabelaApolice(bool mexe_nos_controles_da_pagina = true) {
        CApolice obj_apolice = new CApolice();
        // The CGrid restriction is applied first. The result decides between the plain count query
        // and the count query extended with whatever SQL CGrid now holds.
        obj_grid.adicionaCriticaSqlFiltraApolice();
        string query_count_apolice = "select count(apoe_num_proposta) from apolices_elem a where upper(apoe_tipo_documento) = 'A'";
        if (obj_grid.sql == "" || obj_grid.sql == null) {
            obj_grid.sql = query_count_apolice;
        } else {
            // When the held SQL contains WHERE, its first six characters are dropped and " and "
            // is put in front. This assumes the text starts with "where ": for "where x = 1" the
            // result is " and x = 1", which then follows the count query's own WHERE.
            if (obj_grid.sql.Trim().ToUpper().Contains("WHERE")) {
                obj_grid.sql = " and " + obj_grid.sql.Substring(6);
            }
            obj_grid.sql = query_count_apolice + obj_grid.sql;
        }

        // The status radio value is passed separately, so the count follows the chosen status
        // without it being part of the SQL text.
        LblTotalRegistros.Text = LblTotalRegistros.Text = obj_apolice.getTotalApolicesSemRascunho(obj_grid.sql, RadioOrdenaSituacao.SelectedValue) + " Registros";

        LblTotalRegistros.Visible = true;
        RadioOrdenaSituacao.Visible = true;
        // Called with false from Page_Load and the radio handler, so only the label and radio list
        // are shown. Called with true after an empty filter, it also collapses the accordion to
        // the first pane and hides the grid and sort controls.
        if (mexe_nos_controles_da_pagina) {

            Accordion1.SelectedIndex = 0;

            DropOrdenarGrid.Visible = false;
            GridApolices.Visible = false;
            LblOrdenarGrid.Visible = false;
            ImgSetaBaixo.Visible = false;
            ImgSetaCima.Visible = false;
        }
    }

    /// <summary>
    /// Returns the SELECT with joins but no WHERE, so a condition has to be added after it. MIN on
    /// product code and insured object collapses the extra rows from the item and commission outer
    /// joins into one row per policy. When there is more than one item, for example three, the
    /// object column shows "VÁRIOS - " followed by the line-of-business fantasy name. The 'X', null
    /// and 0 columns are constant values.
    /// </summary>
    protected string getQueryFiltroApolice()
    {
        return "SELECT a.apoe_num_proposta, a.apoe_num_apolice, a.apoe_status, a.apoe_cancelada, a.apoe_vigencia_desde, a.apoe_vigencia_ate, a.apoe_dt_envio_seg, cli.cli_fantasia, cli.cli_codigo, cli.grupo_cliente,  cor.cor_codigo, r.ram_codigo, s.seg_fantasia, a.apoe_tipo_documento, a.apoe_tipo_apolice, a.apoe_compl_cliente, cli_tipo, cli_fis_cpf, cli_fis_sexo, cli_jur_cgc, a.apoe_num_seg, a.apoe_dt_emissao, 0  nitens_atual, a.cliente, a.apoe_dt_efetivacao, apoe_usuario_efetiva, CAST(Min(p.prod_codigo) AS VARCHAR(8)) as prod_codigo, case when a.apoe_num_itens > 1 then upper ('vários - ') + r.ram_fantasia else CAST(Min(i.apoeit_objeto_seguro) AS VARCHAR(60)) end AS apoeit_objeto_seguro, a.apoe_num_itens, 'X'as viewproprietario, 'X' as viewchassi, 'X' as viewgrupoprod, 'X' as viewpendencia, cast(null as datetime) as viewprotocolo, 'X' as viewbenef, a.apoe_premio_liquido_orig FROM seguradoras AS s INNER JOIN (clientes AS cli INNER JOIN (corretores AS cor INNER JOIN (ramos AS r INNER JOIN (produtores AS p RIGHT JOIN ((apolices_elem AS a LEFT JOIN apolice_elem_itens AS i ON a.apoe_num_proposta = i.apoe_num_proposta) LEFT JOIN comiss_produtor AS cp ON a.apoe_num_proposta = cp.apoe_num_proposta) ON p.produtor = cp.produtor) ON r.ramo = a.ramo) ON cor.corretor = a.corretor) ON cli.cliente = a.cliente) ON s.seguradora = a.seguradora ";
    }

    protected void adicionaWhereFiltroApolice()
    {
        // Starts with "and", so the query must already contain a WHERE condition. Only documents
        // of type 'A' are kept, and status 'R' is excluded.
        obj_grid.sql += " and upper(a.apoe_tipo_documento) = 'A' and a.apoe_status <> 'R' ";
        // The GROUP BY lists every column that is not aggregated, which the MIN columns of the
        // SELECT require. The ORDER BY gives the default order by fantasy name and then proposal
        // number.
        obj_grid.sql += " GROUP BY cli.cli_fantasia, cli.cli_codigo, a.apoe_num_proposta, a.apoe_num_apolice, a.apoe_compl_cliente, a.apoe_status, a.apoe_cancelada, a.apoe_vigencia_desde, a.apoe_vigencia_ate, a.apoe_num_seg, cli_tipo, cli_fis_cpf, cli_fis_sexo, cli_jur_cgc, a.apoe_premio_liquido_orig, r.ram_fantasia, a.apoe_dt_envio_seg, cli.grupo_cliente, cor.cor_codigo, r.ram_codigo, s.seg_fantasia, a.apoe_dt_emissao, a.apoe_tipo_documento, a.apoe_tipo_apolice, a.cliente, a.apoe_dt_efetivacao, apoe_usuario_efetiva, a.apoe_num_itens ORDER BY cli.cli_fantasia, a.apoe_num_proposta";
    }

    protected void adicionaGroupByFiltroApolice()
    {
        // Appends the same GROUP BY as adicionaWhereFiltroApolice, without the type/status
        // conditions or ORDER BY.
        obj_grid.sql += " GROUP BY cli.cli_fantasia, cli.cli_codigo, a.apoe_num_proposta, a.apoe_num_apolice, a.apoe_compl_cliente, a.apoe_status, a.apoe_cancelada, a.apoe_vigencia_desde, a.apoe_vigencia_ate, a.apoe_num_seg, cli_tipo, cli_fis_cpf, cli_fis_sexo, cli_jur_cgc, a.apoe_premio_liquido_orig, r.ram_fantasia, a.apoe_dt_envio_seg, cli.grupo_cliente, cor.cor_codigo, r.ram_codigo, s.seg_fantasia, a.apoe_dt_emissao, a.apoe_tipo_documento, a.apoe_tipo_apolice, a.cliente, a.apoe_dt_efetivacao, apoe_usuario_efetiva, a.apoe_num_itens ";
    }

    protected void adicionaOrderByFiltroApolice()
    {
        // Appends the same ORDER BY used at the end of adicionaWhereFiltroApolice.
        obj_grid.sql += " ORDER BY cli.cli_fantasia, a.apoe_num_proposta ";
    }

    //Método responsável por exibir os RadioButtons e os DropDownLIsts de ordenacao do grid
    protected void exibeOsControlesDeOrdenacao()
    {
        RadioOrdenaSituacao.Visible = true;
        PlOrdenarGridApolice.Visible = true;
        LblOrdenarGrid.Visible = true;
        DropOrdenarGrid.Visible = true;
    }

    protected void setaRadioOrdenaSituacaoComoVigente()
    {
        // The current choice is cleared before "Vi" is selected, so only one item ends up
        // selected.
        RadioOrdenaSituacao.Items.FindByValue(RadioOrdenaSituacao.SelectedValue).Selected = false;
        RadioOrdenaSituacao.Items.FindByValue("Vi").Selected = true;
    }

    protected void ImgBtLimparFiltroRapido_Click(object sender, ImageClickEventArgs e)
    {
        // Empties the quick-filter panel's fields through cTelveTro. No new search runs until a
        // filter button is clicked.
        cTelveTro.limparCampos(PlFiltrar1);
    }

    protected void ImgBtLimparFiltroAvancado_Click(object sender, ImageClickEventArgs e)
    {
        cTelveTro.limparCampos(PlFiltrar2);
    }

    protected bool VerificaClicouEmVoltar() {

        vFiltroOrdenacao_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["fo"], "");
        vFiltroTipo_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["fil"], "");
        vFantasia_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["fan"], "");
        vCPFCNPJ_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["cnpj"], "");
        vCorretor_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["cor"], "");
        vGrupo_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["gp"], "");
        vTipoCliente_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["tp"], "");
        vStatusCliente_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["st"], "");
        vPageIndex_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["pi"], "");

        // The "botaoVoltar" flag is used once: it is removed at once, so a later load or refresh
        // goes through the normal first-load path.
        if (Session["botaoVoltar"] == "1") {
            Session.Remove("botaoVoltar");

            // Restores the sort option saved in Session["ordenacaoValue"], then removes it.
            DropOrdenarGrid.Items.FindByValue(Session["ordenacaoValue"].ToString()).Selected = true;
            Session.Remove("ordenacaoValue");
           
            // "fo" equal to "1" flips the arrow images so they show the saved sort direction.
            if (vFiltroOrdenacao_QueryString == "1") {
                obj_grid.exibeOcultaSeta(ImgSetaCima, ImgSetaBaixo);
            }
            // "fil" equal to "1" restores a quick search. The saved status radio value is used, or
            // "Vi" when none was saved. Any other value restores the advanced name, CPF/CNPJ,
            // broker and status fields.
            if (vFiltroTipo_QueryString == "1"){
                TxtPesquisaFantasia.Text = vFantasia_QueryString;
                TxtPesquisaCPFCNPJ.Text = vCPFCNPJ_QueryString;
                if (Session["filtro_apolice"] != null)
                    RadioOrdenaSituacao.SelectedValue = Session["filtro_apolice"].ToString();
                else
                    RadioOrdenaSituacao.SelectedValue = "Vi";
                filtroRapido();
            }else{
                TxtPesquisaFantasia2.Text = vFantasia_QueryString;
                TxtPesquisaCPFCNPJ2.Text = vCPFCNPJ_QueryString;
                TxtPesquisaCorretor.Text = vCorretor_QueryString;
                DropPesquisaStatus.ClearSelection();
                DropPesquisaStatus.Items.FindByValue(vStatusCliente_QueryString).Selected = true;
                filtroAvancado();
            }

            // The saved grid page is applied after the filter has run, so the refill below opens
            // on the page the user left.
            GridApolices.PageIndex = Convert.ToInt32(vPageIndex_QueryString);

            obj_grid.atribuiSQLemSession("");

            if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, System.IO.Path.GetFileName(Request.FilePath)))
                DropOrdenarGrid.SelectedValue = "cli_nome";
            obj_grid.populaGridApolice(LblTotalRegistros, GridApolices, Accordion1, PlOrdenarGridApolice, ImgSetaCima, ImgSetaBaixo, DropOrdenarGrid, RadioOrdenaSituacao);
            // Returning true tells Page_Load the grid is already filled.
            return true;
        }
        else return false;
    }
}
