/*
 * Drives the client search page: the first load sets the title and side menu, fills the filter
 * lists, then rebuilds a previous search (when the session flag "botaoVoltar" is "1"), restricts
 * the grid to the logged-in client or client group, or shows only a record count. Quick and
 * advanced searches build a SELECT through obj_grid, save the WHERE parameters in
 * Session["sql_where_clientes_parameters"] and bind GridClientes. The filter values and the filter
 * kind (1 or 2) go into ViewState, so that opening a row can pass them to
 * CFiltro.VerificaVariaveis. The report buttons reuse the saved parameters, so a report covers the
 * rows of the last search.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Meldarel.Lib;
using Meldarel.Lib.Internal;
using Meldarel.Lib.Constantes;
using AjaxControlToolkit;

using System.Data.SqlClient;
using CrystalDecisions.Shared;
using xRel = crBonus;

public partial class clientes : System.Web.UI.Page
{
    /// <summary>
    /// ASP.NET builds a new page object on each request, so this grid helper and its sql and
    /// sqlParametros start empty on every postback. Anything that must outlive a request is kept in
    /// ViewState or Session.
    /// </summary>
    private CGrid obj_grid = new CGrid();
    private dsClientesPlanilha ds = new dsClientesPlanilha();

    /// <summary>
    /// These fields hold the filter and query-string values after they pass through
    /// cTelveTro.protegerSqlInjection. Each value is used only within the request that set it.
    /// </summary>
    private string vTxtPesquisaFantasia_Text;
    private string vTxtPesquisaCPFCNPJ_Text;
    private string vTxtPesquisaFantasia2_Text;
    private string vTxtPesquisaCPFCNPJ2_Text;
    private string vTxtPesquisaCorretor_Text;
    private string vDropPesquisaStatus_Drop;
    private string vDropPesquisaTipo_Drop;
    private string vDropPesquisaGrupo_Drop;
    private string vFantasia_QueryString;
    private string vFiltroOrdenacao_QueryString;
    private string vFiltroTipo_QueryString;
    private string vCPFCNPJ_QueryString;
    private string vCorretor_QueryString;
    private string vGrupo_QueryString;
    private string vTipoCliente_QueryString;
    private string vStatusCliente_QueryString;
    private string vPageIndex_QueryString;
    private DropDownList vDropOrdenarGrid_Drop;

    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuario = new CUsuarioDAO();
        // Runs on every request. The stored value is later cast to Boolean and passed to the
        // detailed client report.
        this.ViewState["acesso_total"] = usuario.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        // Applies to every request, postbacks included, and narrows the search tab and grid for
        // mobile browsers.
        if (cTelveTro.isMobileBrowser())
        {
            TabPesquisa.Attributes.Add("style", "width: 95vw; min-height: 90px; height: auto; overflow: auto;");
            GridClientes.Attributes.Add("style", "width:20em;");
        }

        if (!Page.IsPostBack)
        {
            Label lblTitulo = (Label)Page.Master.FindControl("LblTituloPagina");
            lblTitulo.Text = "Consulta Clientes";
            lblTitulo.Visible = true;

            //menu a esquerda
            CMenu c = new CMenu();
            c.montaTreeView("tabelas.aspx", (TreeView)Page.Master.FindControl("TvMenuLateral"), false);
            Label lblTextoMenu = (Label)Page.Master.FindControl("LblTextoMenu");
            lblTextoMenu.Text = "Tabelas";
            lblTextoMenu.Visible = true;

            // trocaPagina reads this value back. It is set only on the first load, and ViewState
            // keeps it across postbacks.
            this.ViewState["page_index"] = "0";

            // Must run before verificaClicouEmVoltar and montaGridUsuarioGrupoCliente. Both set
            // Selected on the result of Items.FindByValue, so the lists need their items first.
            populaDropDownLists();

            // Rebuilding a returned search takes precedence over the user-type rules. When it
            // returns true, none of the three branches below runs.
            if (!verificaClicouEmVoltar())
            {
                //se usuario eh do tipo cliente ou grupo cliente, mostra apenas dados dele
                if (CCritica.EhUsuarioCliente())
                {
                    montaGridUsuarioCliente();
                }
                else if (CCritica.EhUsuarioGrupoCliente())
                {
                    montaGridUsuarioGrupoCliente();
                }
                else
                {
                    //verifica qtd de registros existentes
                    countTabelaCliente();
                }
            }
        }
    }

    protected void montaGridUsuarioCliente()
    {
        CCliente c = new CCliente();

        // Putting the client's fantasia name in the quick-search box makes filtroRapido take its
        // non-empty branch, so the grid lists only that client.
        TxtPesquisaFantasia.Text = c.getFantasiaCliente(CCritica.getUsuarioCliente());
        filtroRapido();
    }

    protected void montaGridUsuarioGrupoCliente()
    {
        DropPesquisaGrupo.ClearSelection();
        // The user's group value must be one of the items loaded by populaDropDownLists. The
        // selection then makes filtroAvancado's non-empty check pass with the group as its only
        // filter.
        DropPesquisaGrupo.Items.FindByValue(CCritica.getUsuarioGrupoCliente()).Selected = true;
        filtroAvancado();
    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        filtroRapido();
    }

    protected void Button2_Click(object sender, EventArgs e)
    {
        filtroAvancado();
    }

    protected void DropOrdenarGrid_Click(object sender, EventArgs e)
    {
        // When the current ordering selection is rejected, the page falls back to cli_nome before
        // the grid is re-sorted. The arrow handlers and both filters repeat this fallback.
        if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, Path.GetFileName(HttpContext.Current.Request.FilePath)))
        { //padrao
            DropOrdenarGrid.SelectedValue = "cli_nome";
        }
        obj_grid.preOrdenaGrid(DropOrdenarGrid, GridClientes, ImgSetaCima, ImgSetaBaixo, GridClientes.Columns.Count);
    }

    protected void ImgSetaBaixo_Click(object sender, EventArgs e)
    {
        if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, Path.GetFileName(HttpContext.Current.Request.FilePath)))
        { //padrao
            DropOrdenarGrid.SelectedValue = "cli_nome";
        }
        // 1 records the down-arrow direction and 0 the up-arrow direction. GridClientes_RowCommand
        // forwards this value as FormaOrdenacao.
        this.ViewState["FormaOrdenacao"] = 1;
        obj_grid.inverteOrdenacaoGrid(GridClientes, DropOrdenarGrid, ImgSetaCima, ImgSetaBaixo);
    }

    protected void ImgSetaCima_Click(object sender, EventArgs e)
    {
        if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, Path.GetFileName(HttpContext.Current.Request.FilePath)))
        { //padrao
            DropOrdenarGrid.SelectedValue = "cli_nome";
        }
        this.ViewState["FormaOrdenacao"] = 0;
        obj_grid.inverteOrdenacaoGrid(GridClientes, DropOrdenarGrid, ImgSetaCima, ImgSetaBaixo);
    }

    protected void filtroRapido()
    {
        vTxtPesquisaFantasia_Text = cTelveTro.protegerSqlInjection(TxtPesquisaFantasia.Text, "");
        vTxtPesquisaCPFCNPJ_Text = cTelveTro.protegerSqlInjection(TxtPesquisaCPFCNPJ.Text, "");

        // When both boxes are empty, no query runs. The page falls back to the count view instead.
        if (vTxtPesquisaCPFCNPJ_Text != "" || vTxtPesquisaFantasia_Text != "")
        {
            // Removes the advanced-only keys so that a row opened after a quick search does not
            // carry status, broker, type or group from an earlier advanced search.
            this.ViewState.Remove("status");
            this.ViewState.Remove("corretor");
            this.ViewState.Remove("tipo");
            this.ViewState.Remove("grupo");

            // 1 marks a quick search. verificaClicouEmVoltar treats fil=="1" as quick and any
            // other value as advanced.
            this.ViewState["filtro"] = 1;
            this.ViewState["fantasia"] = vTxtPesquisaFantasia_Text;
            this.ViewState["cnpj"] = vTxtPesquisaCPFCNPJ_Text; 

            obj_grid.sql = getQueryFiltroCliente();

            // Each call receives the control and one or two column names. The CPF/CNPJ box is
            // matched against both the individual and company columns, and the name box against
            // both the fantasia and nome columns.
            obj_grid.adicionaWHEREsql(TxtPesquisaCPFCNPJ, "cli_fis_cpf", "cli_jur_cgc");
            obj_grid.adicionaWHEREsql(TxtPesquisaFantasia, "cli_fantasia", "cli_nome");

            // Captured here and read back by BtVisualizarRelatorio_Click, so the report is built
            // from the same WHERE parameters as the grid.
            Session["sql_where_clientes_parameters"] = (List<Object>)obj_grid.sqlParametros;

            obj_grid.adicionaCriticaSqlFiltraCliente();

            obj_grid.atribuiSQLemSession("");

            //padrao
            if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, Path.GetFileName(HttpContext.Current.Request.FilePath)))
            { //padrao
                DropOrdenarGrid.SelectedValue = "cli_nome";
            }

            // Binds the grid from obj_grid.sql and updates the total label, accordion, ordering
            // panel and arrows.
            obj_grid.populaGrid(LblTotalRegistros, GridClientes, Accordion1, PlOrdenarGridCliente, ImgSetaCima, ImgSetaBaixo, DropOrdenarGrid);

            exibeControlesDeOrdenacao();
        }
        else
        {
            // Resets the accordion to its first pane before the count view is shown.
            Accordion1.SelectedIndex = 0;
            countTabelaCliente();
        }
    }

    protected void filtroAvancado()
    {
        vTxtPesquisaCPFCNPJ2_Text = cTelveTro.protegerSqlInjection(TxtPesquisaCPFCNPJ2.Text, "");
        vTxtPesquisaFantasia2_Text = cTelveTro.protegerSqlInjection(TxtPesquisaFantasia2.Text, "");
        vTxtPesquisaCorretor_Text = cTelveTro.protegerSqlInjection(TxtPesquisaCorretor.Text, "");
        vDropPesquisaGrupo_Drop = cTelveTro.protegerSqlInjection(DropPesquisaGrupo.SelectedValue, "");
        vDropPesquisaStatus_Drop = cTelveTro.protegerSqlInjection(DropPesquisaStatus.SelectedValue, "");
        vDropPesquisaTipo_Drop = cTelveTro.protegerSqlInjection(DropPesquisaTipo.SelectedValue, "");

        // Any single non-empty field is enough to run the search. For example, choosing only
        // status Ativo stores empty strings for the other five keys and filters on cli_status
        // alone.
        if (vTxtPesquisaCPFCNPJ2_Text != "" || vTxtPesquisaFantasia2_Text != "" || vTxtPesquisaCorretor_Text != "" || vDropPesquisaGrupo_Drop != "" || vDropPesquisaStatus_Drop != "" || vDropPesquisaTipo_Drop != "")
        {
            this.ViewState["fantasia"] = vTxtPesquisaFantasia2_Text;
            this.ViewState["cnpj"] = vTxtPesquisaCPFCNPJ2_Text;
            this.ViewState["status"] = vDropPesquisaStatus_Drop;
            this.ViewState["corretor"] = vTxtPesquisaCorretor_Text;
            this.ViewState["tipo"] = vDropPesquisaTipo_Drop;
            this.ViewState["grupo"] = vDropPesquisaGrupo_Drop;
            // 2 marks an advanced search for the return trip and for CFiltro.VerificaVariaveis.
            this.ViewState["filtro"] = 2;

            obj_grid.sql = getQueryFiltroCliente();

            obj_grid.adicionaWHEREsql(TxtPesquisaCPFCNPJ2, "cli_fis_cpf", "cli_jur_cgc");
            obj_grid.adicionaWHEREsql(TxtPesquisaFantasia2, "cli_fantasia", "cli_nome");
            obj_grid.adicionaWHEREsql(TxtPesquisaCorretor, "cor_codigo");
            // The column is qualified with gc because clientes and grupos_clientes both have
            // grupo_cliente, as the join in getQueryFiltroCliente shows.
            obj_grid.adicionaWHEREsql(DropPesquisaGrupo, "gc.grupo_cliente");
            obj_grid.adicionaWHEREsql(DropPesquisaStatus, "cli_status");
            obj_grid.adicionaWHEREsql(DropPesquisaTipo, "cli_tipo");

            Session["sql_where_clientes_parameters"] = (List<Object>)obj_grid.sqlParametros;

            obj_grid.adicionaCriticaSqlFiltraCliente();

            obj_grid.atribuiSQLemSession("");

            //padrao
            if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, Path.GetFileName(HttpContext.Current.Request.FilePath)))
            { //padrao
                DropOrdenarGrid.SelectedValue = "cli_nome";
            }

            obj_grid.populaGrid(LblTotalRegistros, GridClientes, Accordion1, PlOrdenarGridCliente, ImgSetaCima, ImgSetaBaixo, DropOrdenarGrid);

            exibeControlesDeOrdenacao();
        }
        else
        {
            Accordion1.SelectedIndex = 0;
            countTabelaCliente();
        }
    }

    /*
     * 
     *  O bloco abaixo é utilizado para controlar os índices de página 
     *  nos filtros de consulta.
     * 
     * */
    protected void trocaPagina(object sender, GridViewPageEventArgs e)
    {
        // Missing ViewState becomes "". RetornaPaginacao pages over the DataTable kept in
        // Session["dt_grid"] rather than querying again.
        String page_index = ViewState["page_index"] != null ? ViewState["page_index"].ToString() : "";
        CFiltro obj_filtro = new CFiltro();
        obj_filtro.RetornaPaginacao(GridClientes, page_index, (DataTable)Session["dt_grid"], e, false);
    }

    protected Boolean verificaClicouEmVoltar()
    {
        // All nine query-string values are read on every first load, even when no return is in
        // progress. fo carries the sort direction, fil the filter kind, pi the page index, and the
        // rest the filter values.
        vFiltroOrdenacao_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["fo"], "");
        vFiltroTipo_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["fil"], "");
        vFantasia_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["fan"], "");
        vCPFCNPJ_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["cnpj"], "");
        vCorretor_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["cor"], "");
        vGrupo_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["gp"], "");
        vTipoCliente_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["tp"], "");
        vStatusCliente_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["st"], "");
        vPageIndex_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["pi"], "");

        // The flag is removed right away, so the rebuild happens only once per return.
        if (Session["botaoVoltar"] == (object)"1")
        {
            //apos resgatar as varaiveis de session e viewstate, remove da session
            Session.Remove("botaoVoltar");

            //Verifica se eh filtro rapido ou avançado
            String filtro = Session["ordenacaoValue"].ToString();
            // "filtro_rapido" means no ordering choice was saved. Any other value must match an
            // item of DropOrdenarGrid, because Selected is set on the FindByValue result.
            if (filtro != "filtro_rapido")
            {
                DropOrdenarGrid.Items.FindByValue(Session["ordenacaoValue"].ToString()).Selected = true;
            }
            Session.Remove("ordenacaoValue");

            //verifica qual imagem esta ativada e desativa a oposta
            if (vFiltroOrdenacao_QueryString == "1")
            {
                obj_grid.exibeOcultaSeta(ImgSetaCima, ImgSetaBaixo);
            }

            //verifica qual filtro foi ativado
            if (vFiltroTipo_QueryString == "1")
            {
                TxtPesquisaFantasia.Text = vFantasia_QueryString;
                TxtPesquisaCPFCNPJ.Text = vCPFCNPJ_QueryString;

                filtroRapido();
            }
            else
            {
                TxtPesquisaFantasia2.Text = vFantasia_QueryString;
                TxtPesquisaCPFCNPJ2.Text = vCPFCNPJ_QueryString;
                TxtPesquisaCorretor.Text = vCorretor_QueryString;
                DropPesquisaGrupo.ClearSelection();
                // Each saved value must match an item in its list. An empty gp, tp or st selects
                // the blank first item added by populaDropDownLists.
                DropPesquisaGrupo.Items.FindByValue(vGrupo_QueryString).Selected = true;
                DropPesquisaTipo.ClearSelection();
                DropPesquisaTipo.Items.FindByValue(vTipoCliente_QueryString).Selected = true;
                DropPesquisaStatus.ClearSelection();
                DropPesquisaStatus.Items.FindByValue(vStatusCliente_QueryString).Selected = true;

                filtroAvancado();
            }

            //chama a funcao de trocar pagina
            GridClientes.PageIndex = Convert.ToInt32(vPageIndex_QueryString);

            // The page index from pi is applied just above, after the filter has already bound
            // page 0. Convert.ToInt32 throws FormatException if pi holds non-numeric text. The SQL
            // is stored and the grid bound again so that the restored page is the one shown.
            obj_grid.atribuiSQLemSession("");

            //padrao
            if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, Path.GetFileName(HttpContext.Current.Request.FilePath)))
            { //padrao
                DropOrdenarGrid.SelectedValue = "cli_nome";
            }

            obj_grid.populaGrid(LblTotalRegistros, GridClientes, Accordion1, PlOrdenarGridCliente, ImgSetaCima, ImgSetaBaixo, DropOrdenarGrid);

            // Returning true tells Page_Load to skip the user-type rules and the count view.
            return true;
        }

        return false;
    }

    protected void populaDropDownLists()
    {
        //DropDownList Tipo
        DropPesquisaTipo.Items.Add(new ListItem("", ""));
        // The blank first item, with value "", means "no filter", which is the case filtroAvancado
        // checks for with != "".
        DropPesquisaTipo.Items.Add(new ListItem("Física", CWB.PESSOA_FISICA));
        DropPesquisaTipo.Items.Add(new ListItem("Jurídica", CWB.PESSOA_JURIDICA));

        //DropDownList Status
        DropPesquisaStatus.Items.Add(new ListItem("", ""));
        DropPesquisaStatus.Items.Add(new ListItem("Ativo", CWB.ATIVO));
        DropPesquisaStatus.Items.Add(new ListItem("Inativo", CWB.INATIVO));
        // Status values come from the CWB constants, so the same codes are matched against
        // cli_status.
        DropPesquisaStatus.Items.Add(new ListItem("Propsect", CWB.PROSPECT));

        //DropDownList GrupoCliente
        CGrupoCliente grupo = new CGrupoCliente();
        DropPesquisaGrupo.Items.Add(new ListItem("", ""));
        // The group list shows grucli_descricao and submits grupo_cliente, which filtroAvancado
        // compares with gc.grupo_cliente.
        DropPesquisaGrupo.DataSource = grupo.getGruposCliente(true);
        DropPesquisaGrupo.DataTextField = "grucli_descricao";
        DropPesquisaGrupo.DataValueField = "grupo_cliente";
        DropPesquisaGrupo.DataBind();
    }

    protected void ImgBtVisualizar_Click(object sender, ImageClickEventArgs e)
    {
        // The count view hides the grid, so the dialog opens only after a search has shown at
        // least one row.
        if (GridClientes.Rows.Count > 0 && GridClientes.Visible)
        {
            PlVisualizar.Visible = true;
            // Client and client-group users cannot pick option "O" of the first list or "A" of the
            // second. Both are disabled and cleared.
            if (CCritica.EhUsuarioCliente() || CCritica.EhUsuarioGrupoCliente())
            {
                CbTipoRelatorio.Items.FindByValue("O").Enabled = false;
                CbTipoRelatorio.Items.FindByValue("O").Selected = false;
                CbTipoRelatorio2.Items.FindByValue("A").Enabled = false;
                CbTipoRelatorio2.Items.FindByValue("A").Selected = false;
            }
            ModalVisualizar.Show();
        }
    }

    protected void BtVisualizarRelatorio_Click(object sender, EventArgs e)
    {
        if (GridClientes.Rows.Count > 0 && GridClientes.Visible)
        {
            //---relatório na tela---
            String queryString = "";

            bool ordena_detalhe_dia = CbTipoRelatorioOrdenaDetalhePorDia.Checked;
            // The visible arrow reflects the current sort direction, and that direction is passed
            // to the report.
            bool volta_ordenacao = ImgSetaBaixo.Visible;

            if (!CDropDownList.ChecaDropDownListOrdenacao(DropOrdenarGrid, Path.GetFileName(HttpContext.Current.Request.FilePath)))
            { //padrao
                DropOrdenarGrid.SelectedValue = "cli_nome";
            }

            CCliente cli = new CCliente();
            // "P" builds the report with populaDataTableRelatorioClientesPlanilha, which takes no
            // checkbox selections. Any other choice uses populaDataTableRelatorioClientesDetalhe
            // with both checkbox lists and acesso_total. getNomeSessionRelJalleVio writes the key
            // suffix into queryString through ref. The result is then copied to
            // Session["rdClientes"] by reading CWB.NOME_SESSION_REL_JALLEVIO plus that suffix.
            if (RbTipoRelatorio.SelectedValue == "P")
                Session[CRel.getNomeSessionRelJalleVio(ref queryString)] = cli.populaDataTableRelatorioClientesPlanilha(DropOrdenarGrid.SelectedValue, ordena_detalhe_dia, volta_ordenacao, (List<Object>)Session["sql_where_clientes_parameters"]);
            else
                Session[CRel.getNomeSessionRelJalleVio(ref queryString)] = cli.populaDataTableRelatorioClientesDetalhe(CbTipoRelatorio, CbTipoRelatorio2, DropOrdenarGrid.SelectedValue, volta_ordenacao, 0, (Boolean)this.ViewState["acesso_total"], ordena_detalhe_dia, (List<Object>)Session["sql_where_clientes_parameters"]);
            // menuRelatorioClientes.aspx exports the same report to Word and Excel.
            Session["rdClientes"] = Session[CWB.NOME_SESSION_REL_JALLEVIO + queryString];

            //PROTEGE SQL INJECTION
            queryString = cTelveTro.protegerSqlInjection(queryString, "");

            // The report opens in a new window, named by the session key that
            // getNomeSessionRelJalleVio wrote into queryString.
            ScriptManager.RegisterStartupScript(this.Page, Page.GetType(), "", "window.open('" + CWB.NOME_PAGINA_REL_JALLEVIO + "?num=" + queryString.Trim() + "' ,'Graph','height=100000,width=100000,top=0,left=0,screenX=0,screenY=0,status=yes,scrollbars=yes,toolbar=yes,resizable=yes,maximized=yes,menubar=yes,location=yes');", true);
        }
    }

    protected void CbTipoRelatorioMarcaDesmarcaTodos_CheckedChanged(object sender, EventArgs e)
    {
        // Checking the box selects every option, except that client and group users keep "O" and
        // "A" unselected. Unchecking it clears both lists for all users.
        if (CbTipoRelatorioMarcaDesmarcaTodos.Checked)
        {
            for (int i = 0; i < CbTipoRelatorio.Items.Count; i++)
            {
                if (CCritica.EhUsuarioCliente() || CCritica.EhUsuarioGrupoCliente())
                {
                    if (CbTipoRelatorio.Items[i].Value == "O")
                    {
                        CbTipoRelatorio.Items[i].Selected = false;
                        continue;
                    }
                }
                CbTipoRelatorio.Items[i].Selected = true;
            }

            for (int i = 0; i < CbTipoRelatorio2.Items.Count; i++)
            {
                if (CCritica.EhUsuarioCliente() || CCritica.EhUsuarioGrupoCliente())
                {
                    if (CbTipoRelatorio2.Items[i].Value == "A")
                    {
                        CbTipoRelatorio2.Items[i].Selected = false;
                        continue;
                    }
                }
                CbTipoRelatorio2.Items[i].Selected = true;
            }
        }
        else
        {
            for (int i = 0; i < CbTipoRelatorio.Items.Count; i++)
            {
                CbTipoRelatorio.Items[i].Selected = false;
            }
            for (int i = 0; i < CbTipoRelatorio2.Items.Count; i++)
            {
                CbTipoRelatorio2.Items[i].Selected = false;
            }
        }
        // The checkbox causes a postback, so the modal is shown again to keep the dialog open. The
        // same applies to RbTipoRelatorio_SelectedIndexChanged.
        ModalVisualizar.Show();
    }

    protected void RbTipoRelatorio_SelectedIndexChanged(object sender, EventArgs e)
    {
        // The "P" report does not receive the checkbox lists, so they and the select-all box are
        // disabled while it is chosen.
        if (RbTipoRelatorio.SelectedValue == "P")
        {
            CbTipoRelatorio.Enabled = false;
            CbTipoRelatorio2.Enabled = false;
            CbTipoRelatorioMarcaDesmarcaTodos.Enabled = false;
        }
        else
        {
            CbTipoRelatorio.Enabled = true;
            CbTipoRelatorio2.Enabled = true;
            CbTipoRelatorioMarcaDesmarcaTodos.Enabled = true;
        }
        ModalVisualizar.Show();
    }

    protected void countTabelaCliente()
    {
        CCliente c = new CCliente();

        // adicionaCriticaSqlCountCliente may leave a fragment in obj_grid.sql. An empty or null
        // result means a plain count of every client.
        obj_grid.adicionaCriticaSqlCountCliente();

        if (obj_grid.sql == "" || obj_grid.sql == null)
        { //se for usuario normal
            obj_grid.sql = "select count(*) from clientes";
        }
        else
        { //se for superUsuario
            // The fragment is appended straight after the alias c, so it must start with its own
            // leading space and refer to clientes as c.
            obj_grid.sql = "select count(*) from clientes c" + obj_grid.sql;
        }

        // The count is shown as, for example, "152 Registros".
        LblTotalRegistros.Text = c.getTotalClientes(obj_grid.sql).ToString() + " Registros";

        // Only the total stays visible. The grid, the ordering controls and both arrows stay
        // hidden until a search calls exibeControlesDeOrdenacao and populaGrid.
        LblOrdenarGrid.Visible = false;
        LblTotalRegistros.Visible = true;
        DropOrdenarGrid.Visible = false;
        GridClientes.Visible = false;
        ImgSetaBaixo.Visible = false;
        ImgSetaCima.Visible = false;
    }

    protected void exibeControlesDeOrdenacao()
    {
        LblOrdenarGrid.Visible = true;
        LblTotalRegistros.Visible = true;
        DropOrdenarGrid.Visible = true;
    }

    protected String getQueryFiltroCliente()
    {
        // The aliases c, gc and co are the ones the WHERE columns rely on. The inner joins leave
        // out any client whose group or broker row does not match.
        return "Select cli_codigo,cli_diames_aniv,c.cliente,cli_fantasia,cli_nome,cor_codigo,cli_tipo,cli_status,cli_dt_nascimento,grucli_descricao from clientes c inner join grupos_clientes gc on c.grupo_cliente = gc.grupo_cliente inner join corretores co on c.corretor = co.corretor";
    }

    protected void ImgBtLimparFiltroRapido_Click(object sender, ImageClickEventArgs e)
    {
        // Clears the quick-search fields inside PlFiltrar1.
        cTelveTro.limparCampos(PlFiltrar1);
    }

    protected void ImgBtLimparFiltroAvancado_Click(object sender, ImageClickEventArgs e)
    {
        // Clears the advanced-search fields inside PlFiltrar2.
        cTelveTro.limparCampos(PlFiltrar2);
    }

    protected void GridClientes_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        if (e.CommandName == "Cliente")
        {
            // The current page is kept in session so that it can be forwarded with the other
            // search state.
            Session["page_index"] = GridClientes.PageIndex.ToString();

            String sessionCliente = CCliente.getNomeSessionDetalhesCliente();
            // The clicked row's CommandArgument goes under the key from
            // getNomeSessionDetalhesCliente, which is also passed to VerificaVariaveis.
            Session[sessionCliente] = cTelveTro.protegerSqlInjection(e.CommandArgument.ToString(), "");

            CFiltro filtro = new CFiltro();
            // Passes the target page, the ViewState filter values, the filter kind, the page index
            // and the ordering state to CFiltro.VerificaVariaveis. These are the values that
            // filtroRapido, filtroAvancado and the arrow handlers stored.
            filtro.VerificaVariaveis("detalhescliente.aspx", sessionCliente, ViewState["fantasia"], ViewState["cnpj"], ViewState["status"], ViewState["corretor"], ViewState["tipo"], ViewState["grupo"], ViewState["filtro"], Session["page_index"], ViewState["FormaOrdenacao"], Session["ordenacao"], "", false, null);
        }
    }
}
