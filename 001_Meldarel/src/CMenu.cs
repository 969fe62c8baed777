/*
 * Builds two navigation controls from the arvore_menu table, joined to acessos_grupos through the
 * group of the session's "unome" user. montaTreeView fills a TreeView with the entries below a
 * given page's entry. Each of those entries passes through adicionaItemTreeView, which queries its
 * children and hands them to adicionaItemFilhoTreeView, which adds one more level as plain leaves,
 * so a connection is opened for every node above the leaves. montaMenuSuperior fills the top Menu
 * from root entries, which are cached in Session["dt_menu"], plus fixed icon items. The entry
 * methods set the shared new-window flag that the add methods read, and entries without a page are
 * greyed out through one label pattern.
 */
using System;
using System.Web;
using System.Data.SqlClient;
using System.Data;

using Meldarel.Lib;

public class CMenu
{
    /// <summary>
    /// Set by montaTreeView and montaMenuSuperior, and read by the add methods to give items the
    /// "_BLANK" target. Calling an add method directly uses whatever value the last entry call
    /// left.
    /// </summary>
    private bool _abrir_em_pagina_nova;

    /// <summary>
    /// Reset at the start of adicionaItemTreeView and set true in adicionaItemFilhoTreeView when a
    /// row one level further down has a page, whatever its access type. adicionaItemTreeView reads
    /// it after its loop.
    /// </summary>
    private bool _existe_menu_filho;

    /// <summary>
    /// Grey-text pattern for entries with no page to open; {0} takes the description.
    /// </summary>
    private string _padrao_cor_n_existe_menu = "<label style=\"color:#c0c0c0;\">{0}</label>";

    public CMenu()
    {
    }

    /// <summary>
    /// Lists the entries whose parent is the entry with page_aspx equal to pagina. A null pagina is
    /// sent as an empty string.
    /// </summary>
    public void montaTreeView(string pagina, System.Web.UI.WebControls.TreeView _treeview, bool abrir_em_paginanova = false)
    {
        _abrir_em_pagina_nova = abrir_em_paginanova;
        // Cleared first, so if the query fails, the tree holds none of the previous page's items.
        _treeview.Nodes.Clear();

        // Conecta
        SqlConnection cn_menu = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            cn_menu.Open();

            // The subquery must return a single cod_menu; if several entries share that page_aspx,
            // SQL Server raises an error, which the empty catch swallows.
            // filtrarMenusCustomizados("am") appends extra AND conditions, or nothing.
            String strsql = "Select descricao,page_aspx,am.cod_menu" + 
                            ",ag.tipo_acesso from arvore_menu am " +
                            "inner join acessos_grupos ag " +
                            "on am.cod_menu = ag.cod_menu " +
                            "where cod_pai = (select cod_menu from arvore_menu " +
                            "where page_aspx = @pagina) " + filtrarMenusCustomizados("am") +
                            " and grupo =  (Select grupo from usuarios where nome = @unome) " +
                            " and sequencia is not null order by sequencia";

            // Executa
            SqlCommand cmd = new SqlCommand(strsql, cn_menu);
            cmd.Parameters.AddWithValue("@pagina", pagina ?? "");
            // Matched upper-cased against usuarios.nome. A missing "unome" session value throws
            // here, and that error is swallowed too.
            cmd.Parameters.AddWithValue("@unome", HttpContext.Current.Session["unome"].ToString().ToUpper());

            SqlDataReader dr = cmd.ExecuteReader();

            while (dr.Read())
            {
                // Only access types T, C and E produce a node; any other value, such as N, hides
                // the entry together with its whole branch.
                if (dr["tipo_acesso"].ToString() == "T" || dr["tipo_acesso"].ToString() == "C" || dr["tipo_acesso"].ToString() == "E")
                {
                    adicionaItemTreeView(dr["descricao"].ToString(), dr["page_aspx"].ToString(),dr["cod_menu"].ToString(), _treeview);
                }
            }
            dr.Close();
            dr.Dispose();
            cmd.Dispose();
        }
        catch
        {
        }
        finally
        {
            // State is checked because Open itself may be the call that failed.
            if (cn_menu.State == ConnectionState.Open) cn_menu.Close();
            cn_menu.Dispose();
        }

    }

    /// <summary>
    /// Adds one top-level node, with the menu code as its value, once its visible children are in
    /// place. Its look depends on whether any child row exists, how many child rows have a page,
    /// and the shared _existe_menu_filho.
    /// </summary>
    public void adicionaItemTreeView(string nome, string aspx, string _cod, System.Web.UI.WebControls.TreeView _treeview)
    {
        int menus_filhos_com_url = 0;
        bool menu_pai_sem_url = false;
        _existe_menu_filho = false;

        // Cria o item principal/pai
        System.Web.UI.WebControls.TreeNode item = new System.Web.UI.WebControls.TreeNode(nome, _cod);

        // Conecta
        SqlConnection cn_menu = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            cn_menu.Open();

            // Executa
            String strsql = "Select descricao,page_aspx,am.cod_menu" +
                            ",ag.tipo_acesso from arvore_menu am " +
                            "inner join acessos_grupos ag " +
                            "on am.cod_menu = ag.cod_menu " +
                            "where cod_pai = @cod " +
                            "and grupo = (Select grupo from usuarios where nome = @unome) " +
                            " and sequencia is not null order by sequencia";
            SqlCommand cmd = new SqlCommand(strsql, cn_menu);
            cmd.Parameters.AddWithValue("@cod", _cod ?? "");
            cmd.Parameters.AddWithValue("@unome", HttpContext.Current.Session["unome"].ToString().ToUpper());

            SqlDataReader dr = cmd.ExecuteReader();

            while (dr.Read())
            {
                // Set for any child row, whether visible or not.
                menu_pai_sem_url = true;

                if (dr["page_aspx"].ToString() != "")
                {
                    // Counts child rows that have a page, including rows that the access filter
                    // hides.
                    menus_filhos_com_url++;
                }
                if (dr["tipo_acesso"].ToString() == "T" || dr["tipo_acesso"].ToString() == "C" || dr["tipo_acesso"].ToString() == "E")
                {
                    adicionaItemFilhoTreeView(dr["cod_menu"].ToString(), dr["descricao"].ToString(), dr["page_aspx"].ToString(), item);
                }
            }
            dr.Close();
            dr.Dispose();
            cmd.Dispose();
        }
        catch
        {
        }
        finally
        {
            if (cn_menu.State == ConnectionState.Open) cn_menu.Close();
            cn_menu.Dispose();
        }

        // Verifica se existe alguma URL cadastrada
        if (aspx != "" && aspx != null)
        {
            item.NavigateUrl = aspx;
        }

        // Se nao foi incluso filhos
        if (item.ChildNodes.Count == 0)
        {
            // Verifica se foi informado a URL para que nao de erro de Null Pointer
            item.SelectAction = System.Web.UI.WebControls.TreeNodeSelectAction.Select;
        }
        else
        {
            // Se nao o selecionar prende a executar o expand caso tenha selecionado somente 1 nó
            item.SelectAction = System.Web.UI.WebControls.TreeNodeSelectAction.Expand;
            item.Expanded = false;
        }

        // Verifica se tem que abrir em uma nova pagina
        if (_abrir_em_pagina_nova) item.Target = "_BLANK";

        // Concertando a apresentação da arvore para que todas as paginas apareçam no mesmo estilo / com os mesmos tamanhos 
        if ((menus_filhos_com_url == 0 && menu_pai_sem_url != false && _existe_menu_filho == false) || (aspx == string.Empty && item.SelectAction == System.Web.UI.WebControls.TreeNodeSelectAction.Select))
        {
            item.Text = string.Format(_padrao_cor_n_existe_menu, nome);
        }

        // Adiciona o item na lista do TreeView
        _treeview.Nodes.Add(item);
    }

    /// <summary>
    /// Builds a second-level node whose value is its description, not its code. Its children are
    /// added as leaves, so nothing below them is queried.
    /// </summary>
    public void adicionaItemFilhoTreeView(string _cod, string nome, string _page, System.Web.UI.WebControls.TreeNode item)
    {
        bool menu_pai_sem_url = false;
        int menus_filhos_com_url = 0;

        // Conecta
        SqlConnection cn_menu = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        // Cria o item principal/pai
        System.Web.UI.WebControls.TreeNode _item_filho = new System.Web.UI.WebControls.TreeNode(nome, nome);

        _item_filho.NavigateUrl = _page;

        try
        {
            cn_menu.Open();

            // Executa
            String strsql = "Select descricao,page_aspx,am.cod_menu" +
                            ",ag.tipo_acesso from arvore_menu am " +
                            "inner join acessos_grupos ag " +
                            "on am.cod_menu = ag.cod_menu " +
                            "where cod_pai = @cod " +
                            "and grupo = (Select grupo from usuarios where nome = @unome) " +
                            " and sequencia is not null order by sequencia";
            SqlCommand cmd = new SqlCommand(strsql, cn_menu);
            cmd.Parameters.AddWithValue("@cod", _cod ?? "");
            cmd.Parameters.AddWithValue("@unome", HttpContext.Current.Session["unome"].ToString().ToUpper());

            SqlDataReader dr = cmd.ExecuteReader();

            while (dr.Read())
            {
                // Variáveis para ir tratando se o item tem URL ou não
                menu_pai_sem_url = true;
                // Lets a row without a page be added with grey text.
                bool item_atual_tem_url = false;

                if (dr["page_aspx"].ToString() != "")
                {
                    menus_filhos_com_url++;
                    item_atual_tem_url = true;
                    // Reaches adicionaItemTreeView through the field, which reads it after this
                    // call returns.
                    _existe_menu_filho = true;
                }
                if (dr["tipo_acesso"].ToString() == "T" || dr["tipo_acesso"].ToString() == "C" || dr["tipo_acesso"].ToString() == "E")
                {
                    // Tratamento de abertura em paginas novas
                    if (!_abrir_em_pagina_nova)
                    {
                        // Condição que verifica se o item atual tem página web
                        if (!item_atual_tem_url)
                        {
                            // The leaf constructor takes text, value, image URL, navigate URL and
                            // target; the value and image are left empty here, and the target is
                            // empty in this branch.
                            _item_filho.ChildNodes.Add(new System.Web.UI.WebControls.TreeNode(string.Format(_padrao_cor_n_existe_menu, dr["descricao"].ToString()),
                                                                                               "",
                                                                                               "",
                                                                                               dr["page_aspx"].ToString(),
                                                                                               ""));
                        }
                        else
                        {
                            _item_filho.ChildNodes.Add(new System.Web.UI.WebControls.TreeNode(dr["descricao"].ToString(),
                                                                                               "",
                                                                                               "",
                                                                                               dr["page_aspx"].ToString(),
                                                                                               ""));
                        }
                    }
                    else
                    {
                        // Condição que verifica se o item atual tem página web
                        if (!item_atual_tem_url)
                        {
                            // Same two cases as above, but with the "_BLANK" target.
                            _item_filho.ChildNodes.Add(new System.Web.UI.WebControls.TreeNode(string.Format(_padrao_cor_n_existe_menu, dr["descricao"].ToString()),
                                                                                               "",
                                                                                               "",
                                                                                               dr["page_aspx"].ToString(),
                                                                                               "_BLANK"));
                        }
                        else
                        {
                            _item_filho.ChildNodes.Add(new System.Web.UI.WebControls.TreeNode(dr["descricao"].ToString(),
                                                                                               "",
                                                                                               "",
                                                                                               dr["page_aspx"].ToString(),
                                                                                               "_BLANK"));
                        }
                    }
                }
            }
            dr.Close();
            dr.Dispose();
            cmd.Dispose();
        }
        catch
        {
        }
        finally
        {
            if (cn_menu.State == ConnectionState.Open) cn_menu.Close();
            cn_menu.Dispose();
        }

        // Se nao foi incluso filhos
        if (_item_filho.ChildNodes.Count == 0)
        {
            _item_filho.SelectAction = System.Web.UI.WebControls.TreeNodeSelectAction.Select;
        }
        else
        {
            // Se nao o selecionar prende a executar o expand caso tenha selecionado somente 1 nó
            _item_filho.SelectAction = System.Web.UI.WebControls.TreeNodeSelectAction.Expand;
            _item_filho.Expanded = false;
        }

        // Verifica se tem que abrir em uma nova pagina
        if (_abrir_em_pagina_nova) _item_filho.Target = "_BLANK";

        // Concertando a apresentação da arvore para que todas as paginas apareçam no mesmo estilo / com os mesmos tamanhos 
        if ((menus_filhos_com_url == 0 && menu_pai_sem_url != false) || (_page == string.Empty && _item_filho.SelectAction == System.Web.UI.WebControls.TreeNodeSelectAction.Select)) _item_filho.Text = string.Format(_padrao_cor_n_existe_menu, nome);

        // Adiciona o item na lista do TreeView
        item.ChildNodes.Add(_item_filho);
    }

    #region Funções do Menu Superior
    /// <summary>
    /// Rebuilds the Menu in a fixed order: Home, the permitted root entries, Downloads or a contact
    /// icon, then the user, search and logout icons.
    /// </summary>
    public void montaMenuSuperior(System.Web.UI.WebControls.Menu menu, string userName, bool abri_em_nova_pagina = false)
    {
        // DataTable que conterá todo as informations do menu
        DataTable dt_menu = new DataTable();

        _abrir_em_pagina_nova = abri_em_nova_pagina;

        // Apaga tudo
        menu.Items.Clear();

        // Primeiro item, HOME
        adicionaItemMenu("<i class=\" fa fa-home\" style=\"font-size:24px; color: White;\" title=\"Home\"></i>", "default.aspx", true, menu);

        // Verificar se ja foi executado os códigos abaixo para aproveitar os nos acessos    
        if (HttpContext.Current.Session["dt_menu"] != null)
        {
            dt_menu = (DataTable)HttpContext.Current.Session["dt_menu"];

        }
        else
        {
            // Conecta
            var cn_menu = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
            SqlDataAdapter adap_menu = new SqlDataAdapter();

            try
            {
                cn_menu.Open();

                // Monta SQL
                String strsql = "Select descricao,page_aspx,ag.tipo_acesso,am.cod_menu" +
                                " from arvore_menu am " +
                                "inner join acessos_grupos ag " +
                                "on am.cod_menu = ag.cod_menu " +
                                "where cod_pai is null and descricao <> '?' " +
                                "and grupo = (Select grupo from usuarios where nome = @unome) " +
                                "and sequencia is not null order by sequencia";

                SqlCommand cmd = new SqlCommand(strsql, cn_menu);
                cmd.Parameters.AddWithValue("@unome", HttpContext.Current.Session["unome"].ToString().ToUpper());
 
                adap_menu.SelectCommand = cmd;
                adap_menu.Fill(dt_menu);


                // Atribui a Session
                HttpContext.Current.Session["dt_menu"] = dt_menu;

                cmd.Dispose();
            }
            catch
            {
            }
            finally
            {
                adap_menu.Dispose();

                if (cn_menu.State == ConnectionState.Open) cn_menu.Close();
                cn_menu.Dispose();
            }
        }

        // For para preenchimento dos menus
        for (int i = 0; i < dt_menu.Rows.Count; i++)
        {
            // CODIGO_MENU_SUPERIOR_GERENCIAL is never shown. Client users get no root entries at
            // all, and client-group users lose every code in the list below.
            if (!dt_menu.Rows[i]["cod_menu"].ToString().Equals(Constantes.CWB.CODIGO_MENU_SUPERIOR_GERENCIAL))            
                if (!CCritica.EhUsuarioCliente())                
                    if (!(CCritica.EhUsuarioGrupoCliente() &&                        
                        (dt_menu.Rows[i]["cod_menu"].ToString().Equals(Constantes.CWB.CODIGO_MENU_SUPERIOR_SUPORTE) ||
                        dt_menu.Rows[i]["cod_menu"].ToString().Equals(Constantes.CWB.CODIGO_MENU_SUPERIOR_TABELAS) ||
                        dt_menu.Rows[i]["cod_menu"].ToString().Equals(Constantes.CWB.CODIGO_MENU_SUPERIOR_APOLICES) ||
                        dt_menu.Rows[i]["cod_menu"].ToString().Equals(Constantes.CWB.CODIGO_MENU_SUPERIOR_SINISTRO) ||
                        dt_menu.Rows[i]["cod_menu"].ToString().Equals(Constantes.CWB.CODIGO_MENU_SUPERIOR_COMISSAO) ||
                        dt_menu.Rows[i]["cod_menu"].ToString().Equals(Constantes.CWB.CODIGO_MENU_SUPERIOR_RELATORIO) ||
                        dt_menu.Rows[i]["cod_menu"].ToString().Equals(Constantes.CWB.CODIGO_MENU_SUPERIOR_GRAFICOS) ||
                        dt_menu.Rows[i]["cod_menu"].ToString().Equals(Constantes.CWB.CODIGO_MENU_SUPERIOR_GERENCIAL) ||
                        dt_menu.Rows[i]["cod_menu"].ToString().Equals(Constantes.CWB.CODIGO_MENU_SUPERIOR_AFAZER)))) 
                    {
                        adicionaItemMenu(dt_menu.Rows[i]["descricao"].ToString(), dt_menu.Rows[i]["page_aspx"].ToString(), dt_menu.Rows[i]["tipo_acesso"].ToString(),dt_menu.Rows[i]["cod_menu"].ToString(), menu);
                    }
        }

        // Downloads
        if (!CCritica.EhUsuarioCliente() && !CCritica.EhUsuarioGrupoCliente())
        {
            adicionaItemMenu("Downloads", "DownloadsMELDAREL.aspx", true, menu);
        }
        else
        {
            adicionaItemMenu("<i ID=\"bntFaleConosco\" class=\" glyphicon glyphicon-envelope\" title=\"Fale Conosco\" style=\"font-size:20px;color: White;\"></i>", "FaleConosco.aspx", true, menu);
        }
        
        // User Informations
        adicionaItemMenuUserInformation("<i ID=\"bntUser\" class=\"glyphicon glyphicon-user\" style=\"font-size:20px;color: White;\" title=\"Informações do Usuário\"  \"></i>", userName, true, menu);
        // Pesquisar
        adicionaItemMenu("<i ID=\"bntPesquisar\" class=\"glyphicon glyphicon-search btn\" style=\"font-size:20px;color: White;\" title=\"Pesquisar\"  \"> </i>", true, menu);

        // Logout
        adicionaItemMenu("<i ID=\"bntLogout\" class=\"glyphicon glyphicon-log-out\" style=\"font-size:20px;color: White;\" title=\"Logout\" onclick=\"ExecLogout()\" \"></i>", true, menu);
    }

    /// <summary>
    /// Adds an icon item with two child entries: the upper-cased login, and a last-access label
    /// with no value after it.
    /// </summary>
    protected void adicionaItemMenuUserInformation(string nomePagina, string userName, bool permissao, System.Web.UI.WebControls.Menu menu)
    {
        System.Web.UI.WebControls.MenuItem[] _itemMenu = new System.Web.UI.WebControls.MenuItem[2];

        _itemMenu[0] = new System.Web.UI.WebControls.MenuItem("<a ID=\"textLogin\" class=\"dropdown-item\" href=\"#\" >Login: " + userName.ToUpper() + "</a>");
        _itemMenu[1] = new System.Web.UI.WebControls.MenuItem("<a ID=\"textUltAcess\" class=\"dropdown-item\" href=\"#\" >Último Acesso: </a>");

        System.Web.UI.WebControls.MenuItem _item = new System.Web.UI.WebControls.MenuItem(nomePagina, nomePagina);

        if (!permissao) _item.Enabled = false;
        if (_abrir_em_pagina_nova) _item.Target = "_BLANK";

        for (int i = 0; i < _itemMenu.Length; i++)
        {
            _item.ChildItems.Add(_itemMenu[i]);
        }

        menu.Items.Add(_item);
    }

    /// <summary>
    /// For items without a page: text and value are both nomePagina, and no NavigateUrl is set.
    /// </summary>
    public void adicionaItemMenu(string nomePagina, bool permissao, System.Web.UI.WebControls.Menu menu)
    {
        // Verifica se deve ser inserido o menu
        System.Web.UI.WebControls.MenuItem _item = new System.Web.UI.WebControls.MenuItem(nomePagina, nomePagina);

        if (!permissao) _item.Enabled = false;
        if (_abrir_em_pagina_nova) _item.Target = "_BLANK";

        menu.Items.Add(_item);
    }

    /// <summary>
    /// Only the exact permission string "N" disables the item; any other value, including an empty
    /// one, leaves it enabled.
    /// </summary>
    public void adicionaItemMenu(string nomePagina, string nomeUrlPagina, string permissao, string cod,System.Web.UI.WebControls.Menu menu)
    {
        System.Web.UI.WebControls.MenuItem _item = new System.Web.UI.WebControls.MenuItem(nomePagina, nomePagina);
        _item.NavigateUrl = nomeUrlPagina;

        if (permissao == "N") _item.Enabled = false;
        if (_abrir_em_pagina_nova) _item.Target = "_BLANK";
        
        menu.Items.Add(_item);
    }

    public void adicionaItemMenu(string nomePagina, string nomeUrlPagina, bool permissao,System.Web.UI.WebControls.Menu menu)
    {
        System.Web.UI.WebControls.MenuItem _item = new System.Web.UI.WebControls.MenuItem(nomePagina, nomePagina);
        _item.NavigateUrl = nomeUrlPagina;

        if (!permissao) _item.Enabled = false;
        if (_abrir_em_pagina_nova) _item.Target = "_BLANK";

        menu.Items.Add(_item);
    }

    /// <summary>
    /// Returns SQL to append after a where clause: either empty, or one or two conditions that each
    /// start with " AND ". Example: alias "am", for a user outside the MELDAREL group who is
    /// neither CIPA nor flagged MELDAREL, gives " AND am.cod_menu not in (...)" followed by " AND
    /// am.cod_menu &lt;&gt; '...'".
    /// </summary>
    public string filtrarMenusCustomizados(string aliasTabelaArvoreMenu) {
        try
        {
            string sqlComandoCondicaoOpcoesMenuCustomizados = "";

            bool ehMELDAREL = Convert.ToBoolean(HttpContext.Current.Session[Constantes.CWB.SESSION_KEY_EHLDA]);
            bool ehCIPA = Convert.ToBoolean(HttpContext.Current.Session[Constantes.CWB.SESSION_KEY_EHCIPA]);
            // The as cast yields null when the session holds no CUsuarioDAO; the Grupo access then
            // throws, and the catch below replaces that error.
            CUsuarioDAO usrLogado = HttpContext.Current.Session[Constantes.CWB.SESSION_KEY_USUARIO] as CUsuarioDAO;

            // A non-blank alias gains a dot, so "am" gives "am.cod_menu"; a blank alias leaves the
            // column unqualified.
            if (aliasTabelaArvoreMenu.Trim() != "")
                aliasTabelaArvoreMenu += ".";

            if (!usrLogado.Grupo.Grupo.ToString().Equals(Constantes.CWB.GRUPO_MELDAREL_CODIGO) && !ehCIPA)
            {
                // Users outside the MELDAREL group who are not CIPA lose the system menus whose
                // code starts with the special CIPA suppport prefix.
                sqlComandoCondicaoOpcoesMenuCustomizados = " AND " + aliasTabelaArvoreMenu + "cod_menu not in " +
                                                                   "    (select cod_menu from arvore_menu " +
                                                                   "     WHERE sistema = 1 and " +
                                                                   "           cod_menu like " + 
                                                                   cTelveTro.QuotedStr(Constantes.CWB.CODIGO_MENU_LATERAL_SUPORTE_ESPECIALCIPABOOK + "%") + ") ";
            }

            // A session flag that is missing converts to false, so such sessions lose this report
            // entry as well.
            if (!ehMELDAREL)
            {
                sqlComandoCondicaoOpcoesMenuCustomizados += " AND " + aliasTabelaArvoreMenu + "cod_menu <> " +
                                                            cTelveTro.QuotedStr(Constantes.CWB.CODIGO_MENU_LATERAL_RELATORIO_NOTASFISCAISLDA) + " ";
            }

            return sqlComandoCondicaoOpcoesMenuCustomizados;
        }
        catch
        {
            // Every failure becomes a plain Exception with no message or inner exception.
            // montaTreeView's empty catch absorbs it, so its query never runs and the tree stays
            // empty.
            throw new System.Exception();
        }
    }
    #endregion
}
