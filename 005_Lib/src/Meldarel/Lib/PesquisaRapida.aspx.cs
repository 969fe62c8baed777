/*
 * Quick search results page. On first load it passes the p query value through
 * cTelveTro.protegerSqlInjection, runs CPesquisaRapida.pesquisar on it, keeps the resulting
 * DataTable in ViewState and binds it to GridPesquisaRapida. RowDataBound then highlights the
 * search text in each row and chooses that row's icons and links by its location type: client,
 * document or endorsement. Row commands save paging and sort state in Session and hand over to
 * CFiltro with the detail page to open. Paging reuses the table held in ViewState, and returning
 * from a detail page restores the grid page from the pi query value.
 */
namespace Meldarel.Lib
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Xml.Linq;
    using System.Drawing;
    using AjaxControlToolkit;

    public partial class PesquisaRapida : System.Web.UI.Page
    {

        #region Atributos
        /// <summary>
        /// Upper-cased fantasy name of the previously bound row, which RowDataBound compares
        /// against. It starts empty on every request because each request gets a new page instance.
        /// </summary>
        String FantasiaAnterior = "";
        String PesquisaEncontradaAnterior = "";
        /// <summary>
        /// Used only on the return-from-detail path, where atribuiSQLemSession is called with an
        /// empty string before the grid is rebuilt.
        /// </summary>
        private CGrid obj_grid = new CGrid();
        /// <summary>
        /// Set only on the first load; on a postback this field keeps its empty initial value.
        /// </summary>
        private String vRequestQueryString_p = "";
        private String vLblTextoPesquisado_Text = "";
        /// <summary>
        /// Row count that pesquisar returns through its out parameter; Page_Load puts it in the
        /// results label.
        /// </summary>
        private int total_linha;
        private String vPageIndex_QueryString = "";
        #endregion

        #region Eventos
        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack) return;

            ((Label)Page.Master.FindControl("LblTituloPagina")).Text = "Pesquisa Rápida";
            ((Label)Page.Master.FindControl("LblTituloPagina")).Visible = true;
            ViewState["page_index"] = "0";
            // Requires p in the query string, because ToString on a missing value throws before
            // any search runs.
            this.vRequestQueryString_p = cTelveTro.protegerSqlInjection(Request.QueryString["p"].ToString());
            // Must run before the label below, since this call fills total_linha.
            this.PopulaGridPesquisa();

            this.LblLabelPesquisa.Text = this.total_linha + " Resultado(s) encontrado(s) para: ";
            this.LblTextoPesquisado.Text = HttpUtility.HtmlEncode(this.vRequestQueryString_p);
            
            // Kept in ViewState so that a later RowCommand postback can copy it into Session for
            // the detail page.
            ViewState["ordenacaoValue"] = "filtro_rapido";
            Session["txt_filtro_rapido"] = this.vRequestQueryString_p;

            // Runs after the first bind, so on a return from a detail page the grid is bound a
            // second time at the saved page.
            verificaClicouEmVoltar();
        }

        /// <summary>
        /// Chama o GridView apos atualizar os arquivos caso usuario tenha clicado em "Voltar"
        /// </summary>
        /// <returns>Booleano informando se o botao veio de uma tentativa de voltar</returns>
        protected bool verificaClicouEmVoltar()
        {
            // pi carries the grid page index to restore; Convert.ToInt32 below needs it to be an
            // integer string whenever the back flag is set.
            this.vPageIndex_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["pi"]);

            //Consulta se no Cliente INDEX CHANGING foi ativado... caso SIM é retorno de detalhes do cliente e então retorna no GridCliente.PageIndex
            if (Session["botaoVoltar"] == "1")
            {
                // Removing the flag means the restore happens only once, so a later plain visit
                // starts on the first page.
                Session.Remove("botaoVoltar");
                //Recupera o Indice da Pagina
                this.GridPesquisaRapida.PageIndex = Convert.ToInt32(this.vPageIndex_QueryString);
                // PageIndex was set just above, before PopulaGridPesquisa binds, so the rebind
                // shows the saved page; for example, pi=3 opens the fourth page.
                this.obj_grid.atribuiSQLemSession("");
                this.PopulaGridPesquisa();
                return true;
            }
            return false;
        }

        private void PopulaGridPesquisa()
        {
            String stringPesquisa = this.vRequestQueryString_p;

            CPesquisaRapida pesquisaRapida = new CPesquisaRapida();

            // Keeping the DataTable in ViewState lets trocaPagina page through it on postbacks
            // without calling pesquisar again, so the whole table travels with the page's view
            // state.
            ViewState["dt_pesquisaRapida"] = pesquisaRapida.pesquisar(stringPesquisa, out this.total_linha);

            GridPesquisaRapida.DataSource = (DataTable) ViewState["dt_pesquisaRapida"];
            GridPesquisaRapida.DataBind();
        }

        #endregion

        /// <summary>
        /// The command name selects the target: client rows go to detalhescliente.aspx, document
        /// rows to detalhesapolice.aspx, and endorsement rows only show a message.
        /// </summary>
        protected void GridPesquisaRapida_RowCommand(object sender, GridViewCommandEventArgs e)
        {
            if (e.CommandName == "Cadastro Clientes")
            {
                // The current grid page index is kept in Session and also passed to
                // VerificaVariaveis below.
                Session["page_index"] = this.GridPesquisaRapida.PageIndex.ToString();
                String nomeSession = global::CCliente.getNomeSessionDetalhesCliente();
                // The row's CommandArgument is stored under a session key name obtained from
                // CCliente, and that key name is itself recorded under codigo_aleatorio.
                Session[nomeSession] = e.CommandArgument.ToString();
                Session["botao_back_off_clientes_" + nomeSession] = true;
                Session["codigo_aleatorio"] = nomeSession;
                Session["voltar_cliente"] = 2;

                Session["ordenacaoValue"] = this.ViewState["ordenacaoValue"];

                CFiltro filtrosPesquisaCliente = new CFiltro();
                filtrosPesquisaCliente.VerificaVariaveis("detalhescliente.aspx",
                                                        nomeSession,
                                                        this.ViewState["fantasia"],
                                                        this.ViewState["cnpj"],
                                                        this.ViewState["status"],
                                                        this.ViewState["corretor"],
                                                        this.ViewState["tipo"],
                                                        this.ViewState["grupo"],
                                                        this.ViewState["filtro"],
                                                        Session["page_index"],
                                                        this.ViewState["FormaOrdenacao"],
                                                        Session["ordenacaoValue"],
                                                        "");
            }
            else if (e.CommandName == "Cadastro de Documentos")
            {
                Session["page_index"] = this.GridPesquisaRapida.PageIndex.ToString();
                String nomeSession = global::CCliente.getNomeSessionDetalhesCliente();
                // Unlike the client branch, the argument passes through protegerSqlInjection, and
                // no botao_back_off_clientes flag is set.
                Session[nomeSession] = cTelveTro.protegerSqlInjection(e.CommandArgument.ToString());
                Session["codigo_aleatorio"] = nomeSession;
                Session["voltar_cliente"] = 2;

                Session["ordenacaoValue"] = this.ViewState["ordenacaoValue"];

                try
                {
                    CFiltro filtrosPesquisaCliente = new CFiltro();
                    filtrosPesquisaCliente.VerificaVariaveis("detalhesapolice.aspx",
                                                        nomeSession,
                                                        this.ViewState["fantasia"],
                                                        this.ViewState["cnpj"],
                                                        this.ViewState["status"],
                                                        this.ViewState["corretor"],
                                                        this.ViewState["tipo"],
                                                        this.ViewState["grupo"],
                                                        this.ViewState["filtro"],
                                                        Session["page_index"],
                                                        this.ViewState["FormaOrdenacao"],
                                                        Session["ordenacao"],
                                                        "");
                }
                catch
                {
                    throw;
                }
            }
            else if (e.CommandName == Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_ENDOSSOS)
            {
                // Endorsement rows have no detail page here, so the master page, cast to Inicial,
                // shows a modal message; the cast throws if the page runs under another master.
                Inicial mp = (Inicial)Master;
                mp.exibeModal("Não é possível visualizar o relatório de Endosso.");
            }
        }

        protected void trocaPagina(Object sender, GridViewPageEventArgs e)
        {
            // The saved index goes as a string and is empty when ViewState has none;
            // RetornaPaginacao gets the grid, that index, the stored table and the paging event.
            String vPageIndexGrid = (ViewState["page_index"] != null) ? ViewState["page_index"].ToString() : "";
            CFiltro filtros = new CFiltro();
            filtros.RetornaPaginacao(
                this.GridPesquisaRapida, vPageIndexGrid, (DataTable)ViewState["dt_pesquisaRapida"], e);
        }

        protected void RowDataBound(Object sender, GridViewRowEventArgs e)
        {
            // Only data rows are decorated; header, footer and pager rows pass through unchanged.
            if (e.Row.RowType == DataControlRowType.DataRow)
            {
                //VERIFICA se o item encontrado é o mesmo... caso SIM: Deixa visivel só o primeiro
                String textoPesquisado = this.vRequestQueryString_p.ToString().ToUpper();
                // Both texts are upper-cased so the match ignores case, which also means the
                // highlighted text is shown in upper case.
                String textoPesquisaEncontrada = ((LinkButton)e.Row.FindControl("lkBtPesquisaEncontrada")).Text.ToUpper();
                String textoFantasia = ((LinkButton)e.Row.FindControl("lkBtFantasiaCliente")).Text.ToUpper();

                // A row's location type is read from ImgBtLocalCliente's CommandName; endorsement
                // rows get a plain label instead of a clickable link.
                bool habilitarLinkPesquisaEncontrada = ((ImageButton)e.Row.FindControl("ImgBtLocalCliente")).CommandName == Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_ENDOSSOS ? false : true;

                if (habilitarLinkPesquisaEncontrada)
                {
                    // Splits the found text around the first occurrence of the search text. For
                    // search "AB" and found text "XABY", IndexOf gives 1, so "X" stays navy, "AB"
                    // is highlighted and "Y" follows. When the search text is absent, IndexOf
                    // returns -1, Substring(0, -1) throws, and the catch shows the whole text
                    // without a highlight.
                    try
                    {
                        ((LinkButton)e.Row.FindControl("lkBtPesquisaEncontrada")).Text = "<font color='Navy'>" + HttpUtility.HtmlEncode(textoPesquisaEncontrada.Substring(0, textoPesquisaEncontrada.IndexOf(textoPesquisado))) +
                                                                                        "</font><font style='background-color:#ffff99'>" + HttpUtility.HtmlEncode(textoPesquisado) + "</font><font color='Navy'>" +
                                                                                        HttpUtility.HtmlEncode(textoPesquisaEncontrada.Substring(textoPesquisaEncontrada.IndexOf(textoPesquisado) + textoPesquisado.Length)) +
                                                                                        "</font>";
                    }
                    catch
                    {
                        ((LinkButton)e.Row.FindControl("lkBtPesquisaEncontrada")).Text = "<font color='Navy'>" + HttpUtility.HtmlEncode(textoPesquisaEncontrada) + "</font>";
                    }
                    // Blanks the fantasy name when it equals the previous row's, so consecutive
                    // rows of one client show the name once: rows A, A, B, A display as A, blank,
                    // B, A.
                    if (this.FantasiaAnterior == textoFantasia)
                    {
                        ((LinkButton)e.Row.FindControl("lkBtFantasiaCliente")).Text = "";
                    }
                }
                else
                {
                    // Same highlighting as the link branch, written into the endorsement label
                    // instead.
                    try
                    {
                        ((Label)e.Row.FindControl("lblPesquisaEncontradaEndosso")).Text = "<font color='Navy'>" + HttpUtility.HtmlEncode(textoPesquisaEncontrada.Substring(0, textoPesquisaEncontrada.IndexOf(textoPesquisado))) +
                                                                                        "</font><font style='background-color:#ffff99'>" + HttpUtility.HtmlEncode(textoPesquisado) + "</font><font color='Navy'>" +
                                                                                        HttpUtility.HtmlEncode(textoPesquisaEncontrada.Substring(textoPesquisaEncontrada.IndexOf(textoPesquisado) + textoPesquisado.Length)) +
                                                                                        "</font>";
                    }
                    catch
                    {
                        ((Label)e.Row.FindControl("lblPesquisaEncontradaEndosso")).Text = "<font color='Navy'>" + HttpUtility.HtmlEncode(textoPesquisaEncontrada) + "</font>";
                    }
                    if (this.FantasiaAnterior == textoFantasia)
                    {
                        ((LinkButton)e.Row.FindControl("lkBtFantasiaCliente")).Text = "";
                    }
                }

                // Updated after the comparison, so the next row is compared with this row's name
                // whether or not it was blanked.
                this.FantasiaAnterior = textoFantasia;

                ((ImageButton)e.Row.FindControl("ImgBtLocalCliente")).Visible = ((ImageButton)e.Row.FindControl("ImgBtLocalCliente")).CommandName == Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_CLIENTES;
                ((ImageButton)e.Row.FindControl("ImgBtLocalDocumento")).Visible = ((ImageButton)e.Row.FindControl("ImgBtLocalCliente")).CommandName == Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_DOCUMENTOS;
                ((System.Web.UI.WebControls.Image)e.Row.FindControl("ImgLocalEndosso")).Visible = ((ImageButton)e.Row.FindControl("ImgBtLocalCliente")).CommandName == Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_ENDOSSOS;
                ((LinkButton)e.Row.FindControl("lkBtPesquisaEncontrada")).Visible = (((LinkButton)e.Row.FindControl("lkBtPesquisaEncontrada")).CommandName == Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_ENDOSSOS) ? false : true;
                ((Label)e.Row.FindControl("lblPesquisaEncontradaEndosso")).Visible = !habilitarLinkPesquisaEncontrada;
                ((LinkButton)e.Row.FindControl("lkBtCodigo")).Visible = ((ImageButton)e.Row.FindControl("ImgBtLocalCliente")).CommandName == Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_ENDOSSOS ? false : true;
                ((Label)e.Row.FindControl("lblEndosso")).Visible = ((ImageButton)e.Row.FindControl("ImgBtLocalCliente")).CommandName == Constantes.CWB.PESQUISA_RAPIDA_LOCAL_CADASTRO_ENDOSSOS ? true : false;
            }
        }
    }
}
