/*
 * Lists, filters, creates, renames and deletes the grid's rows from aspnet_Roles, always leaving
 * out the group whose code is CWB.CODIGO_GRUPO_MELDAREL, on a page that switches between a grid
 * view and a single-group detail panel. The query text lives in the sql field, is run by montaGrid
 * and is kept in ViewState["sql"] so paging and returning to the list can run it again, while
 * filter parameters travel in Session. Selecting a row stores the role name and its code in
 * ViewState, and insert, edit, save, cancel and delete then work from those values.
 * alterarEstadoPagina and apresentarMensagensFeedbackCadastroGrupos set which buttons are enabled
 * and which feedback label shows.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using Meldarel.Lib.Constantes;
using Meldarel.Lib;
using System.IO;

public partial class grupos : System.Web.UI.Page
{


    /// <summary>
    /// DAO that supplies the connection used by montaGrid; it is opened and closed around each
    /// fill.
    /// </summary>
    private CUsuarioDAO ud = new CUsuarioDAO();
    SqlCommand cmd = new SqlCommand();

    /// <summary>
    /// These fields are set again on every request, because a new page instance handles each
    /// postback, so sql has to be reloaded from ViewState before montaGrid runs outside the first
    /// load.
    /// </summary>
    string vTxtGrupo;
    string vTxtPesquisaDescricao;
    string sql;



    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO du = new CUsuarioDAO();
        // Users without access to this file's page lose the include, delete and alter buttons but
        // can still browse the grid.
        if (!du.verificaUsuarioTemAcessoPagina((System.IO.Path.GetFileName(System.Web.HttpContext.Current.Request.FilePath)))) CBotao.escondeBotoes(ImgBtIncluir, ImgBtExclusao, ImgBtAlterar);



        // Par evitar o botão voltar do browser
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        //conexão
        cmd.Connection = ud.Conexao();
        // The title, the menu and the first grid bind happen only on the first GET; postbacks
        // rebuild the grid through their own handlers.
        if (!IsPostBack)
        {

            Label lblTitulo = (Label)this.Page.Master.FindControl("LblTituloPagina");
            lblTitulo.Text = "Gerenciar Grupos";

            CMenu cm = new CMenu();
            // The side menu is built for suporte.aspx so this page appears inside the support
            // section; the last argument is true while an insert or edit is open and false
            // otherwise.
            cm.montaTreeView("suporte.aspx", (TreeView)this.Page.Master.FindControl("TvMenuLateral"), false);

            Label lblTextoMenu = (Label)this.Page.Master.FindControl("LblTextoMenu");
            lblTextoMenu.Text = "Suporte";
            lblTextoMenu.Visible = true;

            //Monta o Grid
            sql = "select RoleName from aspnet_Roles where grupo <> " + CWB.CODIGO_GRUPO_MELDAREL;

            montaGrid();
        }
    }

    #region Métodos ------------------------------------------------------------------------------

    /// <summary>
    /// Runs whatever is in sql with the parameters stored by the last filter, binds the result to
    /// GridGrupos and shows the row count.
    /// </summary>
    public void montaGrid()
    {

        


        DataTable tabela = new DataTable();
        ud.AbrirBanco();
        
        // Parameters stored by BtFiltrar_Click; null until a filter with text has run in this
        // session.
        List<Object> pars = (List<Object>)Session["sql_where_grupos_parameters"];
        try

        {
            //conexão
            SqlDataAdapter adaptersql = new SqlDataAdapter();
            adaptersql.SelectCommand = new SqlCommand(sql, ud.Conexao());
            try
            {
                // The parameter list is cleared before and after the fill, so the same
                // SqlParameter objects can be attached to the next command.
                adaptersql.SelectCommand.Parameters.Clear();

                if (pars != null)
                {
                    foreach (var par in pars)
                    {
                        adaptersql.SelectCommand.Parameters.Add((SqlParameter)par);
                    }
                }

                // If the query fails, the empty catch below leaves tabela empty, so the grid binds
                // no rows and the label reads "0 Registro(s)".
                adaptersql.Fill(tabela);
            }
            finally
            {
                adaptersql.SelectCommand.Parameters.Clear();
            }
        }
        catch (Exception)
        {

        }
        finally
        {
            ud.FecharBanco();
        }


        // Saved so that trocaPagina and LbVoltarPlanilha_Click can run the same query again after
        // a postback.
        ViewState["sql"] = sql;

        GridGrupos.DataSource = tabela;
        GridGrupos.DataBind();
        LblTotalRegistros.Text = tabela.Rows.Count + " Registro(s)";
    }

    /// <summary>
    /// Grid paging handler: it sets the new page index and rebinds using the query saved in
    /// ViewState.
    /// </summary>
    public void trocaPagina(Object sender, GridViewPageEventArgs e)
    {
        GridGrupos.PageIndex = e.NewPageIndex;
        sql = ViewState["sql"].ToString();
        montaGrid();

    }

    #endregion ------------------------------------------------------------------------------------

    protected void GridGrupos_RowCommand(object sender, GridViewCommandEventArgs e)
    {
        CGrupo CGrupo = new CGrupo();

        if (e.CommandName == "Selecionar")
        {

            PlIncluirGrupo.Visible = true;
            GridGrupos.Visible = false;
            // The role name from the clicked row fills the text box and is also kept in
            // ViewState["grupo"], which is used as the baseline for the duplicate check and for
            // restoring the name on cancel.
            TxtGrupo.Text = cTelveTro.protegerSqlInjection(e.CommandArgument.ToString());
            vTxtGrupo = cTelveTro.protegerSqlInjection(TxtGrupo.Text);

            // The group code is looked up from the raw command argument and is needed later by
            // delete and update.
            ViewState["cod_grupo"] = CGrupo.getGrupoByRoleName(e.CommandArgument.ToString());
            
            ViewState["grupo"] = vTxtGrupo;


            alterarEstadoPagina(CWB.ESTADO_PAGINA_CONSULTA_DETALHE);
            Accordion1.Visible = false;
            Accordion1.SelectedIndex = 0;
            LblTotalRegistros.Visible = false;
        }
    }

    /// <summary>
    /// An empty or blank search restores the unfiltered query; otherwise the role-name condition is
    /// built by CGrid and its parameters are saved for montaGrid.
    /// </summary>
    protected void BtFiltrar_Click(object sender, EventArgs e)
    {
        vTxtPesquisaDescricao = cTelveTro.protegerSqlInjection(TxtPesquisaDescricao.Text);

        if (!vTxtPesquisaDescricao.Trim().Equals(""))
        {
            //montando o filtro
            CGrid c = new CGrid();

            c.sql = "select RoleName from aspnet_Roles";
            c.adicionaWHEREsql(TxtPesquisaDescricao, "RoleName");


            // The exclusion of the CODIGO_GRUPO_MELDAREL group is added after the builder's
            // condition, so filtered results still hide that group.
            sql = c.sql + " and grupo <> " + CWB.CODIGO_GRUPO_MELDAREL;
            Session["sql_where_grupos_parameters"] = (List<Object>)c.sqlParametros;
            montaGrid();
        }
        else
        {
            sql = "select RoleName from aspnet_Roles where grupo <> " + CWB.CODIGO_GRUPO_MELDAREL;
            montaGrid();
        }
    }

    /// <summary>
    /// Opens the detail panel empty in insert mode; ViewState["alteracao"] = false and a null
    /// ViewState["grupo"] make ImgBtSalvar_Click check for duplicates and call cadastrarGrupo.
    /// </summary>
    protected void ImgBtIncluir_Click(object sender, ImageClickEventArgs e)
    {
        Label lblTitulo = (Label)this.Page.Master.FindControl("LblTituloPagina");
        lblTitulo.Text = "Gerenciar Grupos - Inclusão";

        ViewState["alteracao"] = false;
        ViewState["grupo"] = null;
        PlIncluirGrupo.Visible = true;
        TxtGrupo.Text = "";

        CBotao.desabilitaImageButton(ImgBtAlterar);
        CBotao.habilitaImageButton(ImgBtCancelar);
        CBotao.habilitaImageButton(ImgBtSalvar);
        GridGrupos.Visible = false;

        apresentarMensagensFeedbackCadastroGrupos(false);
        PlIncluirGrupo.Enabled = true;

        CBotao.desabilitaImageButton(ImgBtExclusao);
        CBotao.desabilitaImageButton(ImgBtIncluir);
        Accordion1.Visible = false;
        LblTotalRegistros.Visible = false;

        CTextBox.habilitaTextBox(TxtGrupo);
        CLinkButton.desabilitaLinkButton(LbVoltarPlanilha);


        CMenu cm = new CMenu();
        cm.montaTreeView("suporte.aspx", (TreeView)this.Page.Master.FindControl("TvMenuLateral"), true);
    }

    protected void ImgBtExclusao_Click(object sender, ImageClickEventArgs e)
    {
        CGrupo CGrupo = new CGrupo();
        // Deletion goes ahead only when no user belongs to the group, and the redirect then
        // reloads the list; otherwise an error message names the group.
        if (!CGrupo.verificaExisteUsuarioPertencenteGrupo(Int32.Parse(ViewState["cod_grupo"].ToString())))
        {
            CGrupo.excluirGrupo(Int32.Parse(ViewState["cod_grupo"].ToString()));
            Response.Redirect("grupos.aspx");
        }
        else
        {
            apresentarMensagensFeedbackCadastroGrupos(true, mensagem: "Não é possível excluir, existem Usuários participando do grupo " + TxtGrupo.Text);
        }
    }

    /// <summary>
    /// Puts the selected group into edit mode, so ImgBtSalvar_Click will call atualizarGrupo with
    /// the stored cod_grupo.
    /// </summary>
    protected void ImgBtAlterar_Click(object sender, ImageClickEventArgs e)
    {

        Label lblTitulo = (Label)this.Page.Master.FindControl("LblTituloPagina");
        lblTitulo.Text = "Gerenciar Grupos - Alteração";


        ViewState["alteracao"] = true;
        PlIncluirGrupo.Enabled = true;
        CBotao.desabilitaImageButton(ImgBtAlterar);
        CBotao.desabilitaImageButton(ImgBtIncluir);
        CBotao.desabilitaImageButton(ImgBtExclusao);
        CBotao.habilitaImageButton(ImgBtSalvar);
        CBotao.habilitaImageButton(ImgBtCancelar);

        CTextBox.habilitaTextBox(TxtGrupo);
        CLinkButton.desabilitaLinkButton(LbVoltarPlanilha);

        apresentarMensagensFeedbackCadastroGrupos(false);
        CMenu cm = new CMenu();
        cm.montaTreeView("suporte.aspx", (TreeView)this.Page.Master.FindControl("TvMenuLateral"), true);
    }

    protected void ImgBtCancelar_Click(object sender, ImageClickEventArgs e)
    {
        Label lblTitulo = (Label)this.Page.Master.FindControl("LblTituloPagina");
        lblTitulo.Text = "Gerenciar Grupos";


        // When cancelling an edit, the name saved in ViewState is put back into the box; when
        // cancelling an insert, the view state is cleared and the page is reloaded fresh.
        if ((bool)ViewState["alteracao"])
        {
            TxtGrupo.Text = ViewState["grupo"].ToString();

            alterarEstadoPagina(CWB.ESTADO_PAGINA_CONSULTA_DETALHE);

            CMenu cm = new CMenu();
            cm.montaTreeView("suporte.aspx", (TreeView)this.Page.Master.FindControl("TvMenuLateral"), false);

        }
        else
        {
            ViewState.Clear();
            Response.Redirect("grupos.aspx");

        }

        apresentarMensagensFeedbackCadastroGrupos(false);
    }

    /// <summary>
    /// Validates the name, rejects duplicates, then inserts or updates depending on
    /// ViewState["alteracao"], and reports the outcome in the feedback panel.
    /// </summary>
    protected void ImgBtSalvar_Click(object sender, ImageClickEventArgs e)
    {
        vTxtGrupo = cTelveTro.protegerSqlInjection(TxtGrupo.Text);

        try
        {
            if (vTxtGrupo.Trim().Equals(""))
            {
                apresentarMensagensFeedbackCadastroGrupos(true, mensagem: "Digite a descrição do grupo.");
            }
            else
            {
                CGrupo CGrupo = new CGrupo();

                // The existence check is skipped only when the typed name matches the stored one
                // ignoring case, for example stored "Vendas" and typed "VENDAS", so a change of
                // letter case alone does not count as a duplicate.
                if (ViewState["grupo"] == null || vTxtGrupo.Trim().ToUpper() != ViewState["grupo"].ToString().ToUpper())
                {
                    if (CGrupo.verificaSeGrupoExiste(vTxtGrupo.Trim()))
                    {
                        apresentarMensagensFeedbackCadastroGrupos(true, mensagem: "O grupo " + vTxtGrupo + " já existe.");
                        return;
                    }
                }

                try
                {
                    string texto = "";
                    if (!(bool)ViewState["alteracao"])
                    {
                        CGrupo.cadastrarGrupo(vTxtGrupo);
                        texto = "inserido com sucesso!";
                        // After an insert, the new code is fetched so that later edit or delete
                        // actions on this detail view have a target.
                        ViewState["cod_grupo"] = CGrupo.getGrupoByRoleName(vTxtGrupo);
                        Label lblTitulo = (Label)this.Page.Master.FindControl("LblTituloPagina");
                        lblTitulo.Text = "Gerenciar Grupos";
                    }
                    else
                    {
                        CGrupo.atualizarGrupo(vTxtGrupo, Int32.Parse(ViewState["cod_grupo"].ToString()));
                        texto = "alterado com sucesso!";
                    }

                    // The saved name becomes the baseline for the next duplicate check and for
                    // cancel.
                    ViewState["grupo"] = vTxtGrupo;

                    apresentarMensagensFeedbackCadastroGrupos(true, true, mensagem: "Grupo '" + vTxtGrupo + "' " + texto);
                }

                finally
                {
                    // Whether or not the insert or update throws, the page returns to read-only
                    // detail mode; an exception then reaches the outer catch.
                    alterarEstadoPagina(CWB.ESTADO_PAGINA_CONSULTA_DETALHE);
                }
            }
        }
        catch (Exception ex)
        {
            string nome = "";
            // On a failed edit, the box is reset to the last saved name, which also appears in the
            // message; on a failed insert, no name is shown.
            if ((bool)ViewState["alteracao"])
            {
                nome = ViewState["grupo"].ToString();
                TxtGrupo.Text = nome;
            }
            else
            {
                nome = "";
            }

            apresentarMensagensFeedbackCadastroGrupos(true, mensagem: "Não foi possível gravar o(s) dado(s) do grupo " + nome + ". " + ex.Message);

        }
        finally
        {
            // The menu is rebuilt with false in every outcome, ending the editing menu state set
            // by the include or alter handlers.
            CMenu cm = new CMenu();
            cm.montaTreeView("suporte.aspx", (TreeView)this.Page.Master.FindControl("TvMenuLateral"), false);
        }
    }

    /// <summary>
    /// Sets the text box and button states for one of three modes; any other value leaves the
    /// controls unchanged.
    /// </summary>
    private void alterarEstadoPagina(string argModo)
    {
        if (argModo.Equals(CWB.ESTADO_PAGINA_CONSULTA_DETALHE))
        {
            CTextBox.desabilitaTextBox(TxtGrupo);
            CBotao.habilitaImageButton(ImgBtIncluir);
            CBotao.habilitaImageButton(ImgBtExclusao);
            CBotao.habilitaImageButton(ImgBtAlterar);
            CBotao.desabilitaImageButton(ImgBtSalvar);
            CBotao.desabilitaImageButton(ImgBtCancelar);
            CLinkButton.habilitaLinkButton(LbVoltarPlanilha);

        }
        else
        {
            if (argModo.Equals(CWB.ESTADO_PAGINA_EDICAO))
            {
                CTextBox.habilitaTextBox(TxtGrupo);
                CBotao.desabilitaImageButton(ImgBtIncluir);
                CBotao.desabilitaImageButton(ImgBtExclusao);
                CBotao.desabilitaImageButton(ImgBtAlterar);
                CBotao.habilitaImageButton(ImgBtSalvar);
                CBotao.habilitaImageButton(ImgBtCancelar);
                CLinkButton.desabilitaLinkButton(LbVoltarPlanilha);

            }
            else
            {
                if (argModo.Equals(CWB.ESTADO_PAGINA_CONSULTA_PLANILHA))
                {
                    CTextBox.habilitaTextBox(TxtGrupo);
                    CBotao.habilitaImageButton(ImgBtIncluir);
                    CBotao.desabilitaImageButton(ImgBtExclusao);
                    CBotao.desabilitaImageButton(ImgBtAlterar);
                    CBotao.desabilitaImageButton(ImgBtSalvar);
                    CBotao.desabilitaImageButton(ImgBtCancelar);
                    CLinkButton.desabilitaLinkButton(LbVoltarPlanilha);
                }
            }
        }
    }

    /// <summary>
    /// Hides the detail panel, shows the grid and filters again, and rebinds using the query saved
    /// in ViewState.
    /// </summary>
    protected void LbVoltarPlanilha_Click(object sender, EventArgs e)
    {
        apresentarMensagensFeedbackCadastroGrupos(false);
        PlIncluirGrupo.Visible = false;
        GridGrupos.Visible = true;
        Accordion1.Visible = true;
        Accordion1.SelectedIndex = 0;
        LblTotalRegistros.Visible = true;

        CBotao.habilitaImageButton(ImgBtIncluir);
        CBotao.desabilitaImageButton(ImgBtExclusao);
        CBotao.desabilitaImageButton(ImgBtAlterar);
        CBotao.desabilitaImageButton(ImgBtSalvar);
        CBotao.desabilitaImageButton(ImgBtCancelar);

        sql = ViewState["sql"].ToString();
        montaGrid();
    }
    protected void ImgBtLimparFiltroRapido_Click(object sender, ImageClickEventArgs e)
    {
        // Only clears the filter controls; the grid keeps its current rows until a filter is run
        // again.
        cTelveTro.limparCampos(PlFiltrar1);
    }

    /// <summary>
    /// Exibir/ocultar mensagens de feedback do cadastro de Grupos
    /// </summary>
    protected void apresentarMensagensFeedbackCadastroGrupos(bool exibirMensagens, bool mensagemDeSucesso = false, string mensagem = "Erro na parametrização do método 'apresentarMensagensFeedbackCadastroGrupos'.")
    {
        // The default message is not empty, so this throws only when a caller explicitly passes an
        // empty message while asking for it to be shown.
        if ((exibirMensagens) && (mensagem.Equals("")))
        {
            throw new Exception("Erro na parametrização do método 'apresentarMensagensFeedbackCadastroGrupos'.");
        }

        // In effect, LblErro shows only for a visible error and LblInforma only for a visible
        // success; for example, (true, false) shows LblErro and hides LblInforma, and (false, any
        // value) hides both labels and the panel.
        LblErro.Visible = (!mensagemDeSucesso) ? LblErro.Visible = exibirMensagens : false;
        LblInforma.Visible = (mensagemDeSucesso) ? LblInforma.Visible = exibirMensagens : false;
        PlInformar.Visible = exibirMensagens;

        if (exibirMensagens)
        {
            if (mensagemDeSucesso)
            {
                LblInforma.Text = mensagem;
            }
            else
            {
                LblErro.Text = mensagem;
            }
        }
    }

}
