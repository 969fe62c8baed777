using Meldarel.Lib;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class detalhescliente : Page, IRequiresSessionState {
    /// <summary>
    /// One command and one reader are shared by every query on the page. Each method sets its own
    /// text and parameters before executing.
    /// </summary>
    CDAO _dao = new CDAO();
    private SqlCommand cmd = new SqlCommand();
    private SqlDataReader reader;

    private string _tipo_usuario_acao;
    private string vFantasia_QueryString;
    private string vFiltroOrdenacao_QueryString;
    private string vFiltroTipo_QueryString;
    private string vCPFCNPJ_QueryString;
    private string vCorretor_QueryString;
    private string vGrupo_QueryString;
    private string vTipoCliente_QueryString;
    private string vStatusClliente_QueryString;
    private string vPageIndex_QueryString;
    private string vCodCliente_QueryString;
    private string vSessionOrdenacao_Session = "";
    private string vNum_Proposta_Grid;
    private string vP_Num_Acao_Grid;
    private string num_aleatorio;
    private string vApolice_Cliente;
    private string vClassificacao_QueryString;
    /// <summary>
    /// Filled by reference in populaGridApolicesCliente and used only for the totals row.
    /// </summary>
    private double vpl_a, vpl_e, vtot_a, vtot_e, vpla, vpl, vtot, vinden, vtxsin;

    protected void Page_Load(object sender, EventArgs e) {
        CUsuarioDAO uu = new CUsuarioDAO();
        this.ViewState["acesso_total"] = uu.verificaUsuarioTemAcessoPagina("clientes.aspx");

        if (cTelveTro.isMobileBrowser())
            AdequandoAoMobile();

        if (!Page.IsPostBack) {
            string cliente_session_name;
            //Verifica se há um código enviado pelo QueryString e através do mesmo pesquisa o objeto correspondente na Session
            //Caso haja sucesso, um novo ViewState será criado para amazenar o objeto. Com isso a lista será recuperado sem que haja a necessidade de rebuscar a Session, 
            //bastando apenas consultar o ViewState
            if (Session[Request.QueryString["cod"]] != null) {
                // The query string "cod" is a session key, not the client code itself. The client
                // code is read from Session under that key and then removed, so the key works only
                // once. ViewState carries the client code through later postbacks.
                this.vCodCliente_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["cod"], "").Trim();
                cliente_session_name = Session[this.vCodCliente_QueryString].ToString();
                this.ViewState["cliente"] = cliente_session_name;
                Session.Remove(Request.QueryString["cod"]);

                // The list filters are present only when the page was opened from the client list.
                // They are kept so the Back button can rebuild that list.
                if (Request.QueryString["fan"] != null) {
                    this.vFiltroOrdenacao_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["fo"], "").Trim();
                    this.vFiltroTipo_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["fil"], "").Trim();
                    this.vFantasia_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["fan"], "").Trim();
                    this.vCPFCNPJ_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["cnpj"], "").Trim();
                    this.vCorretor_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["cor"], "").Trim();
                    this.vGrupo_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["gp"], "").Trim();
                    this.vTipoCliente_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["tp"], "").Trim();
                    this.vStatusClliente_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["st"], "").Trim();
                    this.vPageIndex_QueryString = cTelveTro.protegerSqlInjection(Request.QueryString["pi"], "").Trim();
                    this.vSessionOrdenacao_Session = Session["ordenacaoValue"] != null ? cTelveTro.protegerSqlInjection(Session["ordenacaoValue"].ToString(), "").Trim() : "";
                    this.vApolice_Cliente = Request.QueryString["apo"] != null ? cTelveTro.protegerSqlInjection(Request.QueryString["apo"], "").Trim() : "";
                }
            } else {
                // Redirect ends the response here, so a missing or already-used key never reaches
                // the loading code below.
                Response.Redirect("Default.aspx?id=01");
            }
            //Define o título da página
            ((Label)Page.Master.FindControl("LblTituloPagina")).Text = "Detalhes Cliente";
            ((Label)Page.Master.FindControl("LblTituloPagina")).Visible = true;

            //Coloca os o cod do clietne, Fantasia, CPFCNPJ, Corretor, Tipo e Grupo na ViewState
            this.ViewState["cod_cliente"] = this.vCodCliente_QueryString;
            this.ViewState["fantasia"] = this.vFantasia_QueryString;
            this.ViewState["cnpj"] = this.vCPFCNPJ_QueryString;
            this.ViewState["status"] = this.vStatusClliente_QueryString;
            this.ViewState["corretor"] = this.vCorretor_QueryString;
            this.ViewState["tipo"] = this.vTipoCliente_QueryString;
            this.ViewState["grupo"] = this.vGrupo_QueryString;
            this.ViewState["filtro"] = this.vFiltroTipo_QueryString;
            this.ViewState["ordenacaoValue"] = this.vSessionOrdenacao_Session;
            this.ViewState["page_index"] = this.vPageIndex_QueryString;
            this.ViewState["FormaOrdenacao"] = this.vFiltroOrdenacao_QueryString;
            // "apo" is also a session key. The policy it refers to is copied into ViewState for
            // the return trip to the policy page.
            this.ViewState["apolice"] = Session[vApolice_Cliente] != null ? Session[vApolice_Cliente].ToString() : "";
            this.ViewState["apolice_aleatorio"] = this.vApolice_Cliente;
            // The ordering is removed from Session once it is in ViewState. It is put back only
            // when leaving the page.
            Session.Remove("ordenacaoValue");
        }

        // cmd is created anew on each request, so it needs its connection on every request,
        // postbacks included, before any handler runs a query.
        cmd.Connection = _dao.Conexao();

        if (!IsPostBack) {
            //Coloca o treeview na página
            CMenu arvore = new CMenu();
            arvore.montaTreeView("tabelas.aspx", (TreeView)Page.Master.FindControl("TvMenuLateral"), false);
            Label lbl_menu = (Label)Page.Master.FindControl("LblTextoMenu");
            lbl_menu.Text = "Tabelas";
            lbl_menu.Visible = true;

            //Preenche os dropdownlist
            this.preencheDropDownList(DropGrupo, "grupo_cliente", "grucli_descricao", "grupos_clientes");
            this.preencheDropDownList(DropUF, "uf", "uf", "ufs");
            this.preencheDropDownList(DropClassificacao, "clfcli_seq", "clfcli_descricao", "classifclientes");

            //Informações da Grid antes da chamada do método para popular a mesma
            this.GridDeAnexos.setarCamposDeConsulta(this.ViewState["cliente"].ToString(), "documentos_clientes", "cliente", "dc_descricao", "dc_caminho_imagem", "dc_obs", "dc_data_arquivamento", "dc_caminho_original", "");

            //Carrega dados do cliente selecionado
            this.carregaDadosCliente();
            //Altera o painel da Pessoa de acordo com o Radiobuttonlist
            this.selecionadoTipoPessoa();
            // Mostra o endereco a ser usado na mala direta
            this.enderecoMalaDireta();
            //popula a grd de Produtores
            this.populaGridProdutores();
            //popula a grd de Bancos
            this.populaGridBancos();
            //popula a grid de Perfil
            this.populaGridPerfil();
            //popula a grid de Protocolos
            this.populaGridProtocolos();


            //Pega os endereços e passa para os ImagemButtons referentes ao Google Maps
            this.ImgBtGoogleMaps1.Attributes.Add("onclick", "window.open('" + montaUrlMapa(TxtLogradouro.Text, TxtBairro.Text, TxtCidade.Text, TxtEnderecoUF.Text, TxtCEP.Text) + "'); return false;");
            // The map links are wired on the client side with return false, so clicking them does
            // not cause a postback.
            this.ImgBtGoogleMaps2.Attributes.Add("onclick", "window.open('" + montaUrlMapa(TxtLogradouro2.Text, TxtBairro2.Text, TxtCidade2.Text, TxtEnderecoUF2.Text, TxtCEP2.Text) + "'); return false;");
            this.ImgBtGoogleMaps3.Attributes.Add("onclick", "window.open('" + montaUrlMapa(TxtLogradouro3.Text, TxtBairro3.Text, TxtCidade3.Text, TxtEnderecoUF3.Text, TxtCEP3.Text) + "'); return false;");

            // This must run after every grid is bound, because it checks their row counts.
            this.verificaExisteItemNasAbas();
        }

        // This runs on every request, postbacks included, so client and client-group users never
        // get these tabs back after a postback.
        if (CCritica.EhUsuarioCliente() || CCritica.EhUsuarioGrupoCliente()) {
            this.divLabelGrupoClientes.Visible = false;
            this.divLabelClassificacaoCliente.Visible = false;
            this.DropGrupo.Visible = false;
            this.DropClassificacao.Visible = false;
            this.TabAnexos.Visible = false;
            this.TabObs.Visible = false;
            this.TabProdutor.Visible = false;
            this.TabPerfil.Visible = false;
            this.TabAcoes.Visible = false;
            this.TabProtocolos.Visible = false;
        }
    }

    /// <summary>
    /// Monta o endereço do Google Maps como texto literal de JavaScript
    /// </summary>
    private static string montaUrlMapa(params string[] partes) {
        // The address parts are joined with %20 between them. For example, "Rua A" and "Centro"
        // become "Rua A%20Centro". The whole URL is then JavaScript-string-encoded, so a quote in
        // an address cannot close the window.open('...') literal it is placed into.
        return HttpUtility.JavaScriptStringEncode("http://maps.google.com/maps?q=" + string.Join("%20", partes));
    }

    /// <summary>
    /// Adequa a página quando a página está sendo acessado por Dispositivos Mobile
    /// </summary>
    public void AdequandoAoMobile() {
        // Mobile browsers get fixed inline widths and heights instead of the desktop layout,
        // applied on every request.
        this.TxtContato.Attributes.Add("style", "width:65em; max-width:150px;");
        this.DivPrincipalConteudo.Attributes.Add("style", "padding: 0 0 3em 0 !important; width:70vw;height:60em;");
        this.DivDadosDetalhesClient.Attributes.Add("style", "width:60vw; height:36em;");
        this.DivCarteiraHabilitacaoDetalhesCliente.Attributes.Add("style", "height:20em; padding:0;");
        this.TxtNome.Attributes.Add("style", "width:15em;");
        this.TxtChamarPor.Attributes.Add("style", "width:15em;");
        this.TxtFantasia.Attributes.Add("style", "width:15em;");
        this.TxtIndicacao.Attributes.Add("style", "width:15em;");
        this.DivDtNascimento.Attributes.Add("style", "padding-top:2em;");
        this.DivInformacaoDoTopo.Attributes.Add("style", "padding-top:1em;padding-bottom:1.5em;");
        this.DivTabConcainerInfoClienteDetalhesClientes.Attributes.Add("style", "width:100vw; height:100vh;");
        this.TxtNomeConjuge.Attributes.Add("style", "width:13em; ");
        this.TxtNascimentoConjuge.Attributes.Add("style", "width:13em;");
        this.TxtCPFConjuge.Attributes.Add("style", "width:13em;");
        this.DropSexoConjuge.Attributes.Add("style", "width:13em;");
        this.DivTabelaHistoricoDetalhesCliente.Attributes.Add("style", "width:90vw; float:left; background:white; overflow-x:scroll; min-height:30vh; height:auto; padding-top:1em;");
        this.TxtJuridicaCNPJ.Attributes.Add("style", "width:15em;");
        this.TxtJuridicaContato.Attributes.Add("style", "width:15em;");
        this.TxtJuridicaRamo.Attributes.Add("style", "width:15em;");
        this.DivDadosConjugueDetalhesClientes.Attributes.Add("style", "max-width:65em; height:20em;  padding-top:3em;");
        this.DivObsDetalhesClientes.Attributes.Add("style", "width:25em; float:left; background:white; overflow-x:scroll; height:28vh; max-height:350px; padding-top:1em; padding-bottom:1em;");
        this.DivProdutorDetalhesClientes.Attributes.Add("style", "width:25em; float:left; background:white; overflow-x:scroll; min-height:30vh; height:auto; padding-top:1em;");
        this.DivAcoesDetalhesClientes.Attributes.Add("style", "width:25em; float:left; background:white; overflow-x:scroll; min-height:30vh; height:auto; padding-top:1em;");
        this.DivProtocolosDetalhesCliente.Attributes.Add("style", "width:25em; float:left; background:white; overflow-x:scroll; min-height:30vh; height:auto; padding-top:1em;");
        this.DivEnderecoIDetalhesClientes.Attributes.Add("style", "max-width:65em; width:80vw; height:23em; padding-top:0.5em;paddin-bottom:0;");
        this.DivEnderecoIIDetalhesClientes.Attributes.Add("style", "max-width:65em; width:80vw; height:23em; padding-top:0.5em;paddin-bottom:0;");
        this.DivEnderecoIIIDetalhesClientes.Attributes.Add("style", "max-width:65em; width:80vw; height:23em; padding-top:0.5em;paddin-bottom:0;");
        this.GridContatosCliente.Attributes.Add("style", "width:35em;");
        this.GridBancos.Attributes.Add("style", "width:37em;");
        this.DivAnexosGridDetalhesClientes.Attributes.Add("style", "width:24em; padding-left:0; float:left; background:white; overflow-x:scroll; min-height:30vh; height:auto; padding-top:1em;");
    }

    /// <summary>
    /// The button text is the toggle state. "Mais ..." shows the policy tabs and "Menos ..." hides
    /// them.
    /// </summary>
    protected void buttonClick(object sender, EventArgs e) {
        if (BtApolice.Text.Equals("Mais ...")) {
            BtApolice.Text = "Menos ...";
            TabContainer1.Visible = true;
        } else if (BtApolice.Text.Equals("Menos ...")) {
            BtApolice.Text = "Mais ...";
            TabContainer1.Visible = false;
        }
    }

    #region Métodos

    /// <summary>
    /// Preenche um DropDownList passando parâmetros de codigo e nome da tabela correspondente
    /// </summary>
    /// <param name="drop">DropDownList que será preenchido</param>
    /// <param name="campocod">Codigo da tabela</param>
    /// <param name="camponome">Nome da tabela</param>
    /// <param name="tabela">Nome da tabela do banco de dados</param>
    protected void preencheDropDownList(DropDownList drop, string campocod, string camponome, string tabela) {
        try {
            this._dao.AbrirBanco();
            // The table and column names are concatenated into the SQL text. Callers pass fixed
            // names only.
            this.cmd.CommandText = "select " + campocod + "," + camponome + " from " + tabela;
            this.reader = this.cmd.ExecuteReader();
            // Items are appended without clearing first, so this is meant for the first load only.
            while (reader.Read()) {
                ListItem item = new ListItem();
                item.Text = reader[camponome].ToString();
                item.Value = reader[campocod].ToString();
                drop.Items.Add(item);
            }
            this.reader.Close();
        } catch {

        } finally {
            //Verifica se o Banco de Dados esta aberto, se estiver a conexão é fechada 
            if (this._dao.Conexao().State == ConnectionState.Open) {
                this._dao.FecharBanco();
            }
        }
    }

    /// <summary>
    /// Carrega as informações de um determinado cliente da base de dados
    /// </summary>
    protected void carregaDadosCliente() {
        CCliente ucli = new CCliente();
        DataTable dt = new DataTable();
        CUsuarioDAO autoriz_usu = new CUsuarioDAO();

        try {
            this._dao.AbrirBanco();
            this.cmd.CommandText = "select * from clientes where cliente=" + Constantes.CWB.strPARAM_WB_CLIENTES_CLIENTE;
            // cmd is shared by every query on the page, so parameters are cleared before binding
            // and again in finally. A parameter left behind would collide with the next query that
            // adds the same name.
            this.cmd.Parameters.Clear();
            try {
                this.cmd.Parameters.Add(Constantes.CWB.paramWB_CLIENTES_CLIENTE).Value = this.ViewState["cliente"];
                this.reader = this.cmd.ExecuteReader();
                // Only the first matching row is read. The client code is expected to identify a
                // single row.
                this.reader.Read();
            } finally {
                this.cmd.Parameters.Clear();
            }

            this.TxtNome.Text = this.reader["cli_nome"].ToString();
            this.TxtFantasia.Text = this.reader["cli_fantasia"].ToString();
            this.TxtCodigoAlteravel.Text = this.reader["cli_codigo"].ToString();
            this.LblCodigo.Text = this.reader["cliente"].ToString();
            this.TxtIndicacao.Text = this.reader["cli_indicacao"].ToString();
            this.TxtChamarPor.Text = this.reader["cli_chamado_por"].ToString();
            this.TxtCPF.Text = this.reader["cli_fis_cpf"].ToString();
            this.TxtEmpresa.Text = this.reader["cli_fis_empresa_trabalha"].ToString();
            this.TxtNumeroHabilitacao.Text = this.reader["cli_fis_num_habilit"].ToString();
            this.TxtRegistro.Text = this.reader["cli_fis_num_registro"].ToString();
            this.TxtIdentidade.Text = this.reader["cli_fis_rg_num"].ToString();
            this.TxtCategoria.Text = this.reader["cli_fis_categoria_habilit"].ToString();
            this.TxtContato.Text = this.reader["cli_fis_contato"].ToString();
            this.TxtCEP.Text = this.reader["cli_res_cep"].ToString();
            this.TxtLogradouro.Text = this.reader["cli_res_endereco"].ToString();
            this.TxtBairro.Text = this.reader["cli_res_bairro"].ToString();
            this.TxtCidade.Text = this.reader["cli_res_cidade"].ToString();
            this.TxtEnderecoUF.Text = this.reader["cli_res_uf"].ToString();
            this.TxtCEP2.Text = this.reader["cli_com_cep"].ToString();
            this.TxtLogradouro2.Text = this.reader["cli_com_endereco"].ToString();
            this.TxtBairro2.Text = this.reader["cli_com_bairro"].ToString();
            this.TxtCidade2.Text = this.reader["cli_com_cidade"].ToString();
            this.TxtEnderecoUF2.Text = this.reader["cli_com_uf"].ToString();
            this.TxtCEP3.Text = this.reader["cli_out_cep"].ToString();
            this.TxtLogradouro3.Text = this.reader["cli_out_endereco"].ToString();
            this.TxtBairro3.Text = this.reader["cli_out_bairro"].ToString();
            this.TxtCidade3.Text = this.reader["cli_out_cidade"].ToString();
            this.TxtEnderecoUF3.Text = this.reader["cli_out_uf"].ToString();
            this.TxtJuridicaCNPJ.Text = this.reader["cli_jur_cgc"].ToString();
            this.TxtJuridicaContato.Text = this.reader["cli_jur_contato"].ToString();
            this.TxtJuridicaRamo.Text = this.reader["cli_jur_ramo_atuacao"].ToString();
            this.LblUsuarioCriacao.Text = this.reader["cli_usu_criacao"].ToString();
            this.LblUsuarioUltimaAlteracao.Text = this.reader["cli_usu_edicao"].ToString();
            // Creation and edit dates are parsed without an empty check, unlike the optional dates
            // below.
            this.LblDataCriacao.Text = DateTime.Parse(this.reader["cli_dt_criacao"].ToString()).ToString("dd/MM/yyyy");
            this.LblDataUltimaAlteracao.Text = DateTime.Parse(this.reader["cli_dt_edicao"].ToString()).ToString("dd/MM/yyyy");
            this.TxtNomeConjuge.Text = this.reader["cli_fis_conjuge_nome"].ToString();
            this.TxtCPFConjuge.Text = this.reader["cli_fis_conjuge_cpf"].ToString();
            this.TxtNumeroFilhos.Text = this.reader["cli_fis_num_filho"].ToString();
            this.TxtNumeroDependentes.Text = this.reader["cli_fis_num_dependente"].ToString();

            if (this.reader["cli_fis_conjuge_dt_nasc"].ToString() != null && this.reader["cli_fis_conjuge_dt_nasc"].ToString() != "") {
                this.TxtNascimentoConjuge.Text = DateTime.Parse(this.reader["cli_fis_conjuge_dt_nasc"].ToString()).ToString("dd/MM/yyyy");
            }
            if (this.reader["cli_fis_dt_prim_habilit"].ToString() != null && this.reader["cli_fis_dt_prim_habilit"].ToString() != "") {
                this.Txt1Emissao.Text = Convert.ToDateTime(this.reader["cli_fis_dt_prim_habilit"].ToString()).ToString("dd/MM/yyyy");
            }
            if (this.reader["cli_dt_nascimento"].ToString() != null && this.reader["cli_dt_nascimento"].ToString() != "") {
                this.TxtNascimento.Text = Convert.ToDateTime(this.reader["cli_dt_nascimento"].ToString()).ToString("dd/MM/yyyy");
            }
            if (this.reader["cli_fis_validade_habilit"].ToString() != null && this.reader["cli_fis_validade_habilit"].ToString() != "") {
                this.TxtValidade.Text = Convert.ToDateTime(this.reader["cli_fis_validade_habilit"].ToString()).ToString("dd/MM/yyyy");
            }
            if (this.reader["cli_fis_rg_dt_emissao"].ToString() != null && this.reader["cli_fis_rg_dt_emissao"].ToString() != "") {
                this.TxtDataEmissao.Text = Convert.ToDateTime(this.reader["cli_fis_rg_dt_emissao"].ToString()).ToString("dd/MM/yyyy");
            }

            //Litigio
            if (this.reader["cli_litigio"].ToString() == "N") {
                this.CheckLitigio.Checked = false;
            } else {
                this.CheckLitigio.Checked = true;
            }

            //SMS
            if (this.reader["cli_enviar_sms"].ToString() == "N") {
                this.CheckSMS.Checked = false;
            } else {
                this.CheckSMS.Checked = true;
            }

            //Status
            if (this.reader["cli_status"].ToString() == "P") {
                this.TxtStatus.Text = "Prospect";
            } else if (this.reader["cli_status"].ToString() == "A") {
                this.TxtStatus.Text = "Ativo";
            } else {
                this.TxtStatus.Text = "Inativo";
            }

            //Código e Nome Fantasiado do Corretor
            this.LbCorretor.Text = ucli.getCodCorretor(int.Parse(this.reader["corretor"].ToString()));
            this.LblCorretor.Text = ucli.getFantasiaCorretor(int.Parse(this.reader["corretor"].ToString()));

            //Busca grupo de cliente e classificação para setar e desabilitar os outros itens do dropdownlist
            this.desabilitaItensDrop(this.DropGrupo, this.reader["grupo_cliente"].ToString());
            this.desabilitaItensDrop(this.DropClassificacao, this.reader["clfcli_seq"].ToString());

            //Busca sexo e desabilita o restante para fazer com que só apareça o setado no banco
            this.desabilitaItensDrop(this.DropSexo, this.reader["cli_fis_sexo"].ToString());
            this.desabilitaItensDrop(this.DropSexoConjuge, this.reader["cli_fis_conjuge_sexo"].ToString());

            //Vefica se o cliente tem esses dados ou não, caso não tenha deixa o valor em branco
            if (this.reader["cli_fis_rg_emissor"].ToString() != null && this.reader["cli_fis_rg_emissor"].ToString() != "") {
                this.LbOrgaoEmissor.Text = this.reader["cli_fis_rg_emissor"].ToString();
                this.LblOrgaoEmissor.Text = ucli.getNomeOrgaoEmissor(this.reader["cli_fis_rg_emissor"].ToString());
            } else {
                this.LbOrgaoEmissor.Text = Constantes.CWB.PADRAO_LINKBUTTON_EM_BRANCO;
            }

            if (this.reader["profissao"].ToString() != null && this.reader["profissao"].ToString() != "") {
                this.LbProfissao.Text = ucli.getProfissao(this.reader["profissao"].ToString());
            } else {
                this.LbProfissao.Text = Constantes.CWB.PADRAO_LINKBUTTON_EM_BRANCO;
            }

            //Verifica a UF se tiver algo preenchido seta o item e deixa só o item coincidente
            if (this.reader["cli_fis_rg_uf"].ToString() != null && this.reader["cli_fis_rg_uf"].ToString() != "") {
                this.desabilitaItensDrop(this.DropUF, this.reader["cli_fis_rg_uf"].ToString());
                this.LblUF.Text = ucli.getDescricaoUF(this.reader["cli_fis_rg_uf"].ToString());
            }
            //Caso não tenha faz com que todos fiquem desabilitados para não ser possível nenhuma mudança ao ser clicado
            else {
                // A value matching no item disables every entry, so an empty UF shows nothing
                // selectable.
                this.desabilitaItensDrop(this.DropUF, "jfjfhetro");
            }

            //Estado Civil
            if (this.reader["cli_fis_estado_civil"].ToString() != null && this.reader["cli_fis_estado_civil"].ToString() != "") {
                this.desabilitaItensDrop(this.DropEstadoCivil, this.reader["cli_fis_estado_civil"].ToString());
            }

            //Verifica se é Pessoa Fisica ou Juridica e secta o radiobutton correspondente
            this.RadioTipoPessoa.Items.FindByValue(this.reader["cli_tipo"].ToString()).Selected = true;
            // Family data makes no sense for a company, so that tab is dropped.
            if (this.reader["cli_tipo"].ToString() == Constantes.CWB.PESSOA_JURIDICA) {
                this.TabFamiliares.Visible = false;
            }


            //Tipo de endereço Mala Direta
            if (this.reader["cli_tipo_ender_mala_direta"].ToString() != null && this.reader["cli_tipo_ender_mala_direta"].ToString() != "") {
                this.desabilitaItensDrop(this.DropMalaDireta, this.reader["cli_tipo_ender_mala_direta"].ToString());
                // The stored mail-address type is also selected, so enderecoMalaDireta can show
                // its name.
                this.DropMalaDireta.Items.FindByValue(this.reader["cli_tipo_ender_mala_direta"].ToString()).Selected = true;
            }

            //Tipo de usuário
            string nome = HttpContext.Current.Session["usuario"].ToString();
            if (autoriz_usu.ehTipoCliente(nome)) {
                this.LblUsuarioCriacao.Visible = false;
                this.LblDataCriacao.Visible = false;
                this.TxtDataCriacaoAcao.Visible = false;
                this.LblDataUltimaAlteracao.Visible = false;
                this.DropClassificacao.Visible = false;
                this.LblUsuarioUltimaAlteracao.Visible = false;
            }

            this.reader.Close();

        } catch {

        } finally {
            //Verifica se o Banco de Dados esta aberto, se estiver a conexão é fechada 
            if (this._dao.Conexao().State == ConnectionState.Open) {
                this._dao.FecharBanco();
            }
        }

        // Each of these opens and closes the connection on its own, so they run only after this
        // method's own connection has been closed.
        this.populaGridApolicesCliente();
        this.populaGridContatosCliente();
        this.populaGridAcoes(false);
        this.GridDeAnexos.populaGridAnexos();

        // Observations are loaded only for staff users, matching the hidden Obs tab for clients.
        if (!CCritica.EhUsuarioCliente()
             && !CCritica.EhUsuarioGrupoCliente()) {

            this.carregaObsCliente();
        }

    }

    /// <summary>
    /// Popula a Grid de Contatos do Cliente
    /// </summary>
    public void populaGridContatosCliente() {
        DataTable dt = new DataTable();
        //Informa as colunas que terá a DataTable
        dt.Columns.Add("forma_contato");
        dt.Columns.Add("clicon_tel");
        dt.Columns.Add("clicon_contato");

        //Come ao banco de dados para buscar os dados da Grid de Contatos
        try {
            _dao.AbrirBanco();
            string forma_contato;
            cmd.CommandText = "select forma_contato, clicon_tel, clicon_contato from cliente_contatos cc inner join clientes c on cc.cliente = c.cliente where cc.cliente=" + Constantes.CWB.strPARAM_WB_CLIENTES_CLIENTE;
            cmd.Parameters.Clear();
            try {
                cmd.Parameters.Add(Constantes.CWB.paramWB_CLIENTES_CLIENTE).Value = this.ViewState["cliente"];
                SqlDataReader _reader = cmd.ExecuteReader();
                while (_reader.Read()) {
                    // The first four characters of the contact kind pick the link type: "E-ma" for
                    // e-mail and "HTTP" for web; a shorter kind is padded so that it takes neither.
                    forma_contato = _reader["forma_contato"].ToString().PadRight(4).Substring(0, 4);
                    //Constroe uma tag <a href> caso a forma de contato seja Email
                    if (forma_contato == "E-ma") {
                        // The grid renders this column as HTML, so the value is HTML-encoded both
                        // inside the href and in the link text.
                        dt.Rows.Add(_reader["forma_contato"].ToString(), "<a href='mailto:" + HttpUtility.HtmlEncode(_reader["clicon_tel"].ToString()) + "' style='text-decoration:none; color:#3364ca;'>" + HttpUtility.HtmlEncode(_reader["clicon_tel"].ToString()) + "</a>", _reader["clicon_contato"].ToString());
                    }
                    //Constroe uma tag <a href> caso a forma de contato seja HHTP
                    else if (forma_contato == "HTTP") {
                        dt.Rows.Add(_reader["forma_contato"].ToString(), "<a href='http://" + HttpUtility.HtmlEncode(_reader["clicon_tel"].ToString()) + "' style='text-decoration:none; color:#3364ca;'>" + HttpUtility.HtmlEncode(_reader["clicon_tel"].ToString()) + "</a>", _reader["clicon_contato"].ToString());
                    }
                    //Constrói a tabela caso não seja nem emial ou http
                    else {
                        dt.Rows.Add(_reader["forma_contato"].ToString(), HttpUtility.HtmlEncode(_reader["clicon_tel"].ToString()), _reader["clicon_contato"].ToString());
                    }
                }
                _reader.Close();
            } finally {
                cmd.Parameters.Clear();
            }
        } catch (Exception exc) {
            string teste = exc.Message;
        } finally {
            //Verifica se o Banco de Dados esta aberto, se estiver a conexão é fechada 
            if (_dao.Conexao().State == ConnectionState.Open) {
                _dao.FecharBanco();
            }
        }

        //Coloca a Datatable como DataSource da Grid de Contatos do Cliente
        this.GridContatosCliente.DataSource = dt;
        this.GridContatosCliente.DataBind();

    }

    /// <summary>
    /// Carrega o a Observação do Cliente, sendo chamado do PageLoad caso o usuário não seja CLIENTE
    /// </summary>
    public void carregaObsCliente() {
        //Come ao banco de dados para buscar a OBS do cliente
        try {
            _dao.AbrirBanco();
            cmd.CommandText = "select cliobs_obs from cliente_observacoes where cliente = " + Constantes.CWB.strPARAM_WB_CLIENTES_CLIENTE;
            cmd.Parameters.Clear();
            try {
                cmd.Parameters.Add(Constantes.CWB.paramWB_CLIENTES_CLIENTE).Value = this.ViewState["cliente"];
                SqlDataReader _reader = cmd.ExecuteReader();
                _reader.Read();
                //Coloca o campo em OBS na caixa de texto
                if (_reader.HasRows) {
                    this.TxtObs.Text = _reader["cliobs_obs"].ToString();

                    //Verifica se a observação está vazia
                    if (_reader["cliobs_obs"].ToString() == null || _reader["cliobs_obs"].ToString() == "") {
                        this.TxtObs.Visible = false;
                    } else {
                        this.TxtObs.Visible = true;
                    }
                } else {
                    this.TxtObs.Visible = false;
                }
                _reader.Close();
            } finally {
                cmd.Parameters.Clear();
            }
        } catch {

        } finally {
            //Verifica se o Banco de Dados esta aberto, se estiver a conexão é fechada 
            if (_dao.Conexao().State == ConnectionState.Open) {
                _dao.FecharBanco();
            }
        }



    }

    /// <summary>
    /// Popula a grid de Apólices do cliente
    /// </summary>
    public void populaGridApolicesCliente() {
        CApolice apo = new CApolice();
        cTelveTro telvetro = new cTelveTro(Application["CS"].ToString());
        SqlDataReader _reader;
        DataTable dt = new DataTable();
        ArrayList RowContemCinco = new ArrayList();

        DataColumn auxcol = new DataColumn();
        auxcol.DataType = System.Type.GetType("System.String");
        auxcol.ColumnName = "Apolice";
        auxcol.ReadOnly = false;
        dt.Columns.Add(auxcol);

        auxcol = new DataColumn();
        auxcol.DataType = System.Type.GetType("System.String");
        auxcol.ColumnName = "St";
        auxcol.ReadOnly = false;
        dt.Columns.Add(auxcol);

        auxcol = new DataColumn();
        auxcol.DataType = System.Type.GetType("System.String");
        auxcol.ColumnName = "Seguradora";
        auxcol.ReadOnly = false;
        dt.Columns.Add(auxcol);

        auxcol = new DataColumn();
        auxcol.DataType = System.Type.GetType("System.String");
        auxcol.ColumnName = "Rm";
        auxcol.ReadOnly = false;
        dt.Columns.Add(auxcol);

        auxcol = new DataColumn();
        auxcol.DataType = System.Type.GetType("System.DateTime");
        auxcol.ColumnName = "Vigencia";
        auxcol.ReadOnly = false;
        dt.Columns.Add(auxcol);

        auxcol = new DataColumn();
        auxcol.DataType = System.Type.GetType("System.String");
        auxcol.ColumnName = "Parcs";
        auxcol.ReadOnly = false;
        dt.Columns.Add(auxcol);

        auxcol = new DataColumn();
        auxcol.DataType = System.Type.GetType("System.Decimal");
        auxcol.ColumnName = "P_Liq_Apolice";
        auxcol.ReadOnly = false;
        dt.Columns.Add(auxcol);

        auxcol = new DataColumn();
        auxcol.DataType = System.Type.GetType("System.Decimal");
        auxcol.ColumnName = "Premio_Liq";
        auxcol.ReadOnly = false;
        dt.Columns.Add(auxcol);

        auxcol = new DataColumn();
        auxcol.DataType = System.Type.GetType("System.Decimal");
        auxcol.ColumnName = "Premio_Total";
        auxcol.ReadOnly = false;
        dt.Columns.Add(auxcol);

        auxcol = new DataColumn();
        auxcol.DataType = System.Type.GetType("System.Decimal");
        auxcol.ColumnName = "Indenizacoes";
        auxcol.ReadOnly = false;
        dt.Columns.Add(auxcol);

        auxcol = new DataColumn();
        auxcol.DataType = System.Type.GetType("System.Decimal");
        auxcol.ColumnName = "PorcentagemIndenizacoes";
        auxcol.ReadOnly = false;
        dt.Columns.Add(auxcol);

        auxcol = new DataColumn();
        auxcol.DataType = System.Type.GetType("System.String");
        auxcol.ColumnName = "Canc";
        auxcol.ReadOnly = false;
        dt.Columns.Add(auxcol);

        auxcol = new DataColumn();
        auxcol.DataType = System.Type.GetType("System.String");
        auxcol.ColumnName = "Proposta";
        auxcol.ReadOnly = false;
        dt.Columns.Add(auxcol);

        //Come ao banco de dados para buscar os dados da Grid de Apólices
        try {
            _dao.AbrirBanco();
            // Per-proposal totals are built in the inner UNION ALL. Proposals of type 'E'
            // contribute their own net and total premium. Proposals of type 'N' contribute the sum
            // of their installments. Non-cancelled endorsements ('E' documents) add to the
            // proposal they point to through apoe_num_proposta_orig. Claims add indemnities
            // through sinistros_elem and indenizacoes. tx_sin is indemnities as a percentage of
            // net premium, and it is forced to 0 when net premium is 0 so the division never runs
            // on zero. For example, pliq 2000 and indeniz 500 give 25. The same parameter appears
            // four times and is bound once by name.
            cmd.CommandText = "select nprop, apoe_status, apoe_tipo_apolice, ae.apoe_premio_liquido_orig as P_Liq_Apolice, r.ram_codigo, apoe_vigencia_ate, pliq, ptot, indeniz, apoe_num_apolice, apoe_num_parcelas, apoe_cancelada, seg_fantasia, case when pliq = 0 then 0 else indeniz/pliq * 100 end as tx_sin, filial, corretor from apolices_elem ae, ramos r, seguradoras s, (select nprop, sum (pliq) as pliq, sum (ptot) as ptot, sum (indeniz) as indeniz from (select apoe_num_proposta as nprop, apoe_premio_liquido_orig as pliq, apoe_premio_total_orig as ptot, 0 as indeniz from apolices_elem ae where cliente = " + Constantes.CWB.strPARAM_WB_CLIENTES_CLIENTE + " and apoe_tipo_documento = 'A' and apoe_tipo_apolice = 'E' UNION ALL select ae.apoe_num_proposta as nprop, apoepar_premio_liq as pliq, apoepar_valor as ptot, 0 as indeniz from apolices_elem ae, apolice_elem_parcelas aep where ae.apoe_num_proposta = aep.apoe_num_proposta and cliente = " + Constantes.CWB.strPARAM_WB_CLIENTES_CLIENTE + " and apoe_tipo_documento = 'A' and apoe_tipo_apolice = 'N' UNION ALL select ae.apoe_num_proposta_orig as nprop, ae.apoe_premio_liquido_orig as pliq, ae.apoe_premio_total_orig as ptot, 0 as indeniz from apolices_elem ae, apolices_elem ae1 where ae1.cliente = " + Constantes.CWB.strPARAM_WB_CLIENTES_CLIENTE + " and ae.apoe_num_proposta_orig = ae1.apoe_num_proposta and ae.apoe_tipo_documento = 'E' and ae.apoe_cancelada = 'N' UNION ALL select ae.apoe_num_proposta as nprop, 0 as pliq, 0 as ptot, sum (ind_valor) as indeniz from apolices_elem ae, sinistros_elem se, indenizacoes ind where ae.apoe_num_proposta = se.apoe_num_proposta and cliente = " + Constantes.CWB.strPARAM_WB_CLIENTES_CLIENTE + " and se.sin_num_proposta = ind.sin_num_proposta group by ae.apoe_num_proposta) as tabela group by nprop) as tabela1 where nprop = ae.apoe_num_proposta and ae.ramo = r.ramo and ae.seguradora = s.seguradora " + apo.adicionaCriticaHistApolice() + " order by apoe_vigencia_ate desc ";
            cmd.Parameters.Clear();
            try {
                cmd.Parameters.Add(Constantes.CWB.paramWB_CLIENTES_CLIENTE).Value = this.ViewState["cliente"];
                _reader = cmd.ExecuteReader();
                while (_reader.Read()) {
                    // A branch filter applies only when QualFilial is set, non-empty and not "0".
                    // In that case only rows of that branch are added. Otherwise every row
                    // returned by the query is shown.
                    if (Session["QualFilial"] != null && Session["QualFilial"].ToString() != "" && Session["QualFilial"].ToString() != "0") {
                        if (Session["QualFilial"].ToString() == _reader["filial"].ToString())
                            dt.Rows.Add(_reader["apoe_num_apolice"].ToString(), _reader["apoe_status"].ToString(), _reader["seg_fantasia"].ToString(), _reader["ram_codigo"].ToString(), _reader["apoe_vigencia_ate"].ToString(), _reader["apoe_num_parcelas"].ToString(), _reader["P_Liq_Apolice"].ToString(), _reader["pliq"].ToString(), _reader["ptot"].ToString(), _reader["indeniz"].ToString(), Math.Round(Convert.ToDecimal(_reader["tx_sin"].ToString()), 2).ToString(), _reader["apoe_cancelada"].ToString(), _reader["nprop"].ToString());
                    } else {
                        dt.Rows.Add(_reader["apoe_num_apolice"].ToString(), _reader["apoe_status"].ToString(), _reader["seg_fantasia"].ToString(), _reader["ram_codigo"].ToString(), _reader["apoe_vigencia_ate"].ToString(), _reader["apoe_num_parcelas"].ToString(), _reader["P_Liq_Apolice"].ToString(), _reader["pliq"].ToString(), _reader["ptot"].ToString(), _reader["indeniz"].ToString(), Math.Round(Convert.ToDecimal(_reader["tx_sin"].ToString()), 2).ToString(), _reader["apoe_cancelada"].ToString(), _reader["nprop"].ToString());
                    }
                }
                _reader.Close();
            } finally {
                cmd.Parameters.Clear();
            }
        } catch {

        } finally {
            //Verifica se o Banco de Dados esta aberto, se estiver a conexão é fechada 
            if (_dao.Conexao().State == ConnectionState.Open) {
                _dao.FecharBanco();
            }
        }



        //Coloca a Datatable como DataSource da Grid de Apolices do Cliente
        this.GridApoliceCliente.DataSource = dt;
        this.GridApoliceCliente.DataBind();

        // The cell indexes follow the column order of the grid markup: 1 is status, 4 is vigência,
        // 6 is the policy's net premium and 11 is the cancelled flag. Reordering the grid columns
        // changes what these checks read.
        for (int i = 0; i < GridApoliceCliente.Rows.Count; i++) {
            if (GridApoliceCliente.Rows[i].Cells[1].Text != "R") {
                LinkButton lkApolice = (LinkButton)GridApoliceCliente.Rows[i].FindControl("LbApolice");
                Color corAzul = System.Drawing.ColorTranslator.FromHtml("#3364ca");
                lkApolice.ForeColor = corAzul;
            }
            LinkButton lkApolice2 = (LinkButton)GridApoliceCliente.Rows[i].FindControl("LbApolice");
            lkApolice2.Attributes.Add("onmouseover", "ExibeOBJseguro('" + cTelveTro.TrataContraBarraParaJavaScript(telvetro.Define_Objeto_Seguro_ADO(cTelveTro.protegerSqlInjection(lkApolice2.CommandArgument, ""), true)) + "');");
            lkApolice2.Attributes.Add("onmouseout", "EscondeOBJseguro();");
            // Any cancelled value other than "N" paints the row red. Otherwise the row is blue
            // while the policy's end date is today or later, and black once it has passed.
            if (GridApoliceCliente.Rows[i].Cells[11].Text != "N") {
                GridApoliceCliente.Rows[i].ForeColor = Color.Red;

            } else {
                // Today is reduced to its date through a dd/MM/yyyy round-trip, so a policy ending
                // today still counts as in force. Parsing the cell text relies on the current
                // culture reading the bound date format.
                if (DateTime.Parse(GridApoliceCliente.Rows[i].Cells[4].Text).CompareTo(DateTime.Parse(DateTime.Now.ToString("dd/MM/yyyy"))) >= 0) {
                    GridApoliceCliente.Rows[i].ForeColor = Color.Blue;
                } else {
                    GridApoliceCliente.Rows[i].ForeColor = Color.Black;
                }
            }
        }

        // When there are no policies, the totals grid is hidden instead of showing a row of zeros.
        if (dt.Rows.Count == 0) {
            GridTotalApoliceCliente.Visible = false;
        } else {
            GridTotalApoliceCliente.Visible = true;
            dt.Clear();
            dt = new DataTable();

            auxcol = new DataColumn();
            auxcol.DataType = System.Type.GetType("System.String");
            auxcol.ColumnName = "Obj_Seguro";
            auxcol.ReadOnly = false;
            dt.Columns.Add(auxcol);

            auxcol = new DataColumn();
            auxcol.DataType = System.Type.GetType("System.Decimal");
            auxcol.ColumnName = "Total_Pla";
            auxcol.ReadOnly = false;
            dt.Columns.Add(auxcol);

            auxcol = new DataColumn();
            auxcol.DataType = System.Type.GetType("System.Decimal");
            auxcol.ColumnName = "Total_Pl";
            auxcol.ReadOnly = false;
            dt.Columns.Add(auxcol);

            auxcol = new DataColumn();
            auxcol.DataType = System.Type.GetType("System.Decimal");
            auxcol.ColumnName = "Total_Pt";
            auxcol.ReadOnly = false;
            dt.Columns.Add(auxcol);

            auxcol = new DataColumn();
            auxcol.DataType = System.Type.GetType("System.Decimal");
            auxcol.ColumnName = "Total_Ind";
            auxcol.ReadOnly = false;
            dt.Columns.Add(auxcol);

            auxcol = new DataColumn();
            auxcol.DataType = System.Type.GetType("System.Decimal");
            auxcol.ColumnName = "Total_IndPl";
            auxcol.ReadOnly = false;
            dt.Columns.Add(auxcol);

            auxcol = new DataColumn();
            auxcol.DataType = System.Type.GetType("System.String");
            auxcol.ColumnName = "Nada";
            auxcol.ReadOnly = false;
            dt.Columns.Add(auxcol);

            // Premium, indemnity and loss-ratio totals come back through the ref fields of this
            // class. Only the net premium per policy (vpla) is summed here.
            telvetro.Calcula_Sinistralidade_Cliente_Apolice(Convert.ToInt32(this.ViewState["cliente"]), true, "", ref vpl_a, ref vpl_e, ref vtot_a, ref vtot_e, ref vpl, ref vtot, ref vinden, ref vtxsin);
            vpla = 0;
            // vpla adds column 6 over the grid's Rows. With paging on, Rows holds only the rows
            // rendered on the current page.
            for (int i = 0; i < GridApoliceCliente.Rows.Count; i++) {
                vpla = vpla + Convert.ToDouble(GridApoliceCliente.Rows[i].Cells[6].Text);
            }
            try {
                // The totals table always holds a single row. The first and last columns are left
                // empty to line up with the policy grid.
                dt.Rows.Add("", Convert.ToString(vpla), Convert.ToString(vpl), Convert.ToString(vtot), Convert.ToString(vinden), Convert.ToString(vtxsin), "");
            } catch { }

            this.GridTotalApoliceCliente.DataSource = dt;
            this.GridTotalApoliceCliente.DataBind();
        }
    }

    /// <summary>
    /// Popula a Grid de Produtores do Cliente
    /// </summary>
    public void populaGridProdutores() {
        CCritica ccritica = new CCritica();
        DataTable dt = new DataTable();
        SqlDataAdapter da = new SqlDataAdapter();

        try {
            _dao.AbrirBanco();
            this.cmd.CommandText = "select cp.produtor, p.prod_codigo, p.prod_fantasia, t.tprod_descricao, p.tipo_produtor, p.grupo_produtor, g.grpprod_descricao from clientes_produtores cp inner join produtores p on cp.produtor = p.produtor inner join grupos_produtores g on p.grupo_produtor = g.grupo_produtor inner join tipos_produtor t on p.tipo_produtor = t.tipo_produtor where cp.cliente = " + Constantes.CWB.strPARAM_WB_CLIENTES_CLIENTE;
            //Filtra os produtores pelo que o usuário tem acesso
            this.cmd.CommandText += ccritica.getCriticaProdutor("cp", false);
            this.cmd.Parameters.Clear();
            try {
                this.cmd.Parameters.Add(Constantes.CWB.paramWB_CLIENTES_CLIENTE).Value = this.ViewState["cliente"];
                da.SelectCommand = this.cmd;
                da.Fill(dt);
            } finally {
                this.cmd.Parameters.Clear();
            }

        } catch {

        } finally {
            //Verifica se o Banco de Dados esta aberto, se estiver a conexão é fechada 
            if (this._dao.Conexao().State == ConnectionState.Open) {
                this._dao.FecharBanco();
            }
        }

        //Coloca a Datatable como DataSource da Grid de Produtores do Cliente
        this.GridProdutores.DataSource = dt;
        this.GridProdutores.DataBind();
    }

    /// <summary>
    /// Popula a Grid de Bancos do Cliente
    /// </summary>
    public void populaGridBancos() {
        DataTable dt = new DataTable();
        SqlDataAdapter da = new SqlDataAdapter();

        try {
            _dao.AbrirBanco();
            this.cmd.CommandText = "select b.banco, ban_descricao, cliban_agencia, cliban_cc from clientes_bancos cb inner join bancos b on cb.banco = b.banco where cliente = " + Constantes.CWB.strPARAM_WB_CLIENTES_CLIENTE;
            this.cmd.Parameters.Clear();
            try {
                this.cmd.Parameters.Add(Constantes.CWB.paramWB_CLIENTES_CLIENTE).Value = this.ViewState["cliente"];
                da.SelectCommand = this.cmd;
                da.Fill(dt);
            } finally {
                this.cmd.Parameters.Clear();
            }
        } catch {

        } finally {
            //Verifica se o Banco de Dados esta aberto, se estiver a conexão é fechada 
            if (this._dao.Conexao().State == ConnectionState.Open) {
                this._dao.FecharBanco();
            }
        }

        //Coloca a Datatable como DataSource da Grid de Bancos do Cliente
        this.GridBancos.DataSource = dt;
        this.GridBancos.DataBind();
    }

    /// <summary>
    /// Popula a Grid de Perfil do Cliente
    /// </summary>
    public void populaGridPerfil() {
        DataTable dt = new DataTable();
        SqlDataAdapter da = new SqlDataAdapter();

        try {
            _dao.AbrirBanco();
            this.cmd.CommandText = "select autxtcli_resposta, autxt_descricao, autxtperg_pergunta from autxt_clientes c inner join auto_textos t on c.autxt_codigo = t.autxt_codigo inner join auto_texto_perguntas p on c.autxtperg_sequencial = p.autxtperg_sequencial where cliente = " + Constantes.CWB.strPARAM_WB_CLIENTES_CLIENTE;
            this.cmd.Parameters.Clear();
            try {
                this.cmd.Parameters.Add(Constantes.CWB.paramWB_CLIENTES_CLIENTE).Value = this.ViewState["cliente"];
                da.SelectCommand = this.cmd;
                da.Fill(dt);
            } finally {
                this.cmd.Parameters.Clear();
            }
        } catch {

        } finally {
            //Verifica se o Banco de Dados esta aberto, se estiver a conexão é fechada 
            if (this._dao.Conexao().State == ConnectionState.Open) {
                this._dao.FecharBanco();
            }
        }

        //Coloca a Datatable como DataSource da Grid de Perfil do Cliente
        this.GridPerfil.DataSource = dt;
        this.GridPerfil.DataBind();
    }

    /// <summary>
    /// Popula a Grid de Protocolos do Cliente
    /// </summary>
    public void populaGridProtocolos() {
        DataTable dt = new DataTable();
        SqlDataAdapter da = new SqlDataAdapter();

        try {
            _dao.AbrirBanco();
            this.cmd.CommandText = "select p_usu_criacao, p_num_protocolo, p_tipo, p_dt_protocolo, fe_descricao, p_dt_prev_chegada, p_dt_recebimento, tpdoc_descricao from protocolos p inner join tipos_documentos td on p.tpdoc_seq = td.tpdoc_seq inner join forma_envio fe on p.fe_seq = fe.fe_seq where cliente = " + Constantes.CWB.strPARAM_WB_CLIENTES_CLIENTE;
            this.cmd.Parameters.Clear();
            try {
                this.cmd.Parameters.Add(Constantes.CWB.paramWB_CLIENTES_CLIENTE).Value = this.ViewState["cliente"];
                da.SelectCommand = this.cmd;
                da.Fill(dt);
            } finally {
                this.cmd.Parameters.Clear();
            }

        } catch {

        } finally {
            //Verifica se o Banco de Dados esta aberto, se estiver a conexão é fechada 
            if (this._dao.Conexao().State == ConnectionState.Open) {
                this._dao.FecharBanco();
            }
        }

        //Coloca a Datatable como DataSource da Grid de Protocolos do Cliente
        this.GridProtocolos.DataSource = dt;
        this.GridProtocolos.DataBind();
    }

    /// <summary>
    /// Evento de troca do Dropdownlist da Mala Direta. Executa o método que decide o endereço respectivo.
    /// </summary>
    protected void DropMalaDireta_SelectedIndexChanged(Object sender, EventArgs e) {

        enderecoMalaDireta();
    }

    /// <summary>
    /// Método que seta o tipo de endereço colocado no Dropdownlist
    /// </summary>
    public void enderecoMalaDireta() {

        // R, C and O map to residential, commercial and other. Any other value clears the label.
        if (this.DropMalaDireta.SelectedItem.Value == "R") {
            this.LblMalaDireta.Text = "Residencial";
        } else if (this.DropMalaDireta.SelectedItem.Value == "C") {
            this.LblMalaDireta.Text = "Comecial";
        } else if (this.DropMalaDireta.SelectedItem.Value == "O") {
            this.LblMalaDireta.Text = "Outros";
        } else {
            this.LblMalaDireta.Text = "";
        }
    }

    /// <summary>
    /// Evento ao ser adicionado um texto na text box de CEP e sair do foco
    /// </summary>
    protected void TxtCEP_TextChanged(object sender, EventArgs e) {
        //Verifica se checkbox de busca de CEP está marcado
        if (this.CheckBuscaCEP.Checked == true) {
            this.buscaCEP(this.TxtLogradouro, this.TxtCidade, this.TxtBairro, this.TxtEnderecoUF, this.TxtCEP);
        }
    }

    /// <summary>
    /// Evento que quando alterado a textbox de CEP2 realiza a busca dos demais dados
    /// </summary>
    protected void TxtCep2_TextChanged(object sender, EventArgs e) {
        //Verifica se checkbox de busca de CEP está marcado
        if (this.CheckBuscaCEP.Checked == true) {
            this.buscaCEP(this.TxtLogradouro2, this.TxtCidade2, this.TxtBairro2, this.TxtEnderecoUF2, this.TxtCEP2);
        }
    }

    /// <summary>
    /// Evento que quando alterado a textbox de CEP3 realiza a busca dos demais dados
    /// </summary>
    protected void TxtCep3_TextChanged(object sender, EventArgs e) {
        //Verifica se checkbox de busca de CEP está marcado
        if (this.CheckBuscaCEP.Checked == true) {
            this.buscaCEP(this.TxtLogradouro3, this.TxtCidade3, this.TxtBairro3, this.TxtEnderecoUF3, this.TxtCEP3);
        }

    }

    /// <summary>
    /// Método que verifica se a pessoa em questão é pessoa Física ou Jurídica
    /// </summary>
    public void selecionadoTipoPessoa() {
        //Caso selecionado Pessoa Física
        if (this.RadioTipoPessoa.SelectedItem.Value == "F") {
            this.PlPessoaFisica.Visible = true;
            this.PlCarteiraHabilitacao.Visible = true;
            this.PlPessoaJuridica.Visible = false;
        }
        //Caso selecionado Pessoa Jurídica
        else {
            this.PlPessoaFisica.Visible = false;
            this.PlCarteiraHabilitacao.Visible = false;
            this.PlPessoaJuridica.Visible = true;
        }
    }

    /// <summary>
    /// Método que realiza a busca do endereço através do CEP setando os dados nos campos.
    /// </summary>
    /// <param name="logradouro">TextBox do Logradouro</param>
    /// <param name="cidade">TextBox da Cidade</param>
    /// <param name="bairro">TextBox do Bairro</param>
    /// <param name="uf">TextBox da UF</param>
    /// <param name="__cep">TextBox do CEP</param>
    public void buscaCEP(TextBox logradouro, TextBox cidade, TextBox bairro, TextBox uf, TextBox __cep) {
        //Passa do CEP para o objeto buscaendereco
        CWebCEP buscaendereco = new CWebCEP(__cep.Text);

        //Coloca os dados nos campos correspondentes
        logradouro.Text = buscaendereco.TipoLagradouro + " " + buscaendereco.Lagradouro;
        cidade.Text = buscaendereco.Cidade;
        bairro.Text = buscaendereco.Bairro;
        uf.Text = buscaendereco.UF;
    }

    #endregion

    /// <summary>
    /// Evento de alteração do index no RadioButtonList de Tipo de Pessoa (Física ou Jurídica)
    /// </summary>
    protected void RadioTipoPessoa_SelectedIndexChanged(object sender, EventArgs e) {
        this.selecionadoTipoPessoa();
    }

    /// <summary>
    /// Evento Click do Button que acessa o Google Maps do Endereco 2
    /// </summary>
    protected void ImgBtGoogleMaps2_Click(object sender, EventArgs e) {
        ClientScript.RegisterStartupScript(this.Page.GetType(), "", "window.open('" + montaUrlMapa(TxtLogradouro2.Text, TxtBairro2.Text, TxtCidade2.Text, TxtCEP2.Text) + "');", true);
    }

    /// <summary>
    /// Evento Click do Button do Endereco 1
    /// </summary>
    protected void ImgBtGoogleMaps1_Click(object sender, EventArgs e) {
        ClientScript.RegisterStartupScript(this.Page.GetType(), "", "window.open('teste.aspx' ,'Graph','height=212,width=330,scrollbars = yes');", true);
    }

    /// <summary>
    /// Evento Click do Button que acessa o Google Maps do Endereco 3
    /// </summary>
    protected void ImgBtGoogleMaps3_Click(object sender, EventArgs e) {
        ClientScript.RegisterStartupScript(this.Page.GetType(), "", "window.open('" + montaUrlMapa(TxtLogradouro3.Text, TxtBairro3.Text, TxtCidade3.Text, TxtCEP3.Text) + "');", true);
    }

    /// <summary>
    /// Evento de troca de página na grid de Apolices do Cliente
    /// </summary>
    public void trocaPagina(object sender, GridViewPageEventArgs e) {
        // Each paging handler sets the new index before rebinding, because DataBind uses PageIndex
        // to choose the rows.
        this.GridApoliceCliente.PageIndex = e.NewPageIndex;
        populaGridApolicesCliente();
    }

    /// <summary>
    /// Evento de troca de página na grid de Contatos do Cliente
    /// </summary>
    public void trocaPagina2(object sender, GridViewPageEventArgs e) {
        this.GridContatosCliente.PageIndex = e.NewPageIndex;
        populaGridContatosCliente();
    }

    /// <summary>
    /// Evento de troca de página na grid de Ações
    /// </summary>
    public void trocaPaginaGridAcao(object sender, GridViewPageEventArgs e) {
        this.GridAcoes.PageIndex = e.NewPageIndex;
        populaGridAcoes(false);
    }

    /// <summary>
    /// Evento de troca de página na grid de Produtores
    /// </summary>
    public void trocaPaginaGridProdutor(object sender, GridViewPageEventArgs e) {
        this.GridProdutores.PageIndex = e.NewPageIndex;
        populaGridProdutores();
    }

    /// <summary>
    /// Evento de troca de página na grid de Historico das Ações
    /// </summary>
    public void trocaPaginaHistAcao(object sender, GridViewPageEventArgs e) {
        this.GridHistoricoAcao.PageIndex = e.NewPageIndex;
        this.populaGridHistAcoes();
        // A postback closes the modal popup, so it is shown again after the history page changes.
        this.ModalAcao.Show();
    }

    /// <summary>
    /// Evento de troca de página na grid de Bancos
    /// </summary>
    public void trocaPaginaGridBancos(object sender, GridViewPageEventArgs e) {
        this.GridBancos.PageIndex = e.NewPageIndex;
        populaGridBancos();
    }

    /// <summary>
    /// Evento de troca de página na grid de Perfil
    /// </summary>
    public void trocaPaginaGridPerfil(object sender, GridViewPageEventArgs e) {
        this.GridPerfil.PageIndex = e.NewPageIndex;
        populaGridPerfil();
    }

    /// <summary>
    /// Evento de troca de página na grid de Protocolos
    /// </summary>
    public void trocaPaginaGridProtocolos(object sender, GridViewPageEventArgs e) {
        this.GridProtocolos.PageIndex = e.NewPageIndex;
        populaGridProtocolos();
    }

    #region Formatação de Visualização da Informação

    /// <summary>
    /// Desabilita os itens de um determinado dropdownlist
    /// </summary>
    /// <param name="drop">Dropdownlist que será desabilitado os itens</param>
    /// <param name="_value">Valor que não será desabilitado</param>
    protected void desabilitaItensDrop(DropDownList drop, string _value) {
        // An item is disabled only when its value differs from _value. Nothing here changes which
        // item is selected.
        for (int i = 0; i < drop.Items.Count; i++) {
            if (drop.Items[i].Value != _value) {
                drop.Items[i].Enabled = false;
            }
        }
    }

    protected void GridApoliceCliente_RowCommand(object sender, GridViewCommandEventArgs e) {
        if (e.CommandName == "ResumoApolice") {
            // Everything the policy page needs to come back here is put in Session first. That
            // includes a fresh one-time key holding the policy.
            Session["page_index"] = this.ViewState["page_index"];
            this.num_aleatorio = CCliente.getNomeSessionDetalhesCliente();
            Session[this.num_aleatorio] = cTelveTro.protegerSqlInjection(e.CommandArgument.ToString(), "");
            Session["codigo_aleatorio"] = num_aleatorio;
            Session["voltar_cliente"] = 1;
            Session["ordenacaoValue"] = this.ViewState["ordenacaoValue"];
            Session["cod_cliente"] = this.ViewState["cliente"];
            CFiltro cfiltro = new CFiltro();
            // VerificaVariaveis takes the target page and the list filters. The positional order
            // of the arguments must match its signature.
            cfiltro.VerificaVariaveis("detalhesapolice.aspx", num_aleatorio, this.ViewState["fantasia"], this.ViewState["cnpj"], this.ViewState["status"], this.ViewState["corretor"], this.ViewState["tipo"], this.ViewState["grupo"], this.ViewState["filtro"], Session["page_index"], this.ViewState["FormaOrdenacao"], Session["ordenacao"]);



        }
    }

    protected void GridAcoes_RowCommand(object sender, GridViewCommandEventArgs e) {
        DataTable dt = new DataTable();
        SqlDataAdapter da = new SqlDataAdapter();
        // The command argument is the action number. It is kept so the history grid can be
        // reloaded when its page changes.
        vP_Num_Acao_Grid = cTelveTro.protegerSqlInjection(e.CommandArgument.ToString(), "");
        if (e.CommandName == "Selecionar") {
            try {
                this._dao.AbrirBanco();
                this.cmd.CommandText = "select p_num_acao, clia_dt_acao, clia_dt_criacao, clia_usu_acao, clia_usu_criacao, clia_titulo, ta_codigo, ta_descricao,  clia_status from clientes_acoes ca inner join tipos_acoes ta on ca.ta_seq = ta.ta_seq where p_num_acao = " + Constantes.CWB.strPARAM_WB_CLIENTES_ACOES_P_NUM_ACAO;
                this.cmd.Parameters.Clear();
                try {
                    this.cmd.Parameters.Add(Constantes.CWB.paramWB_CLIENTES_ACOES_P_NUM_ACAO).Value = vP_Num_Acao_Grid;
                    reader = this.cmd.ExecuteReader();
                } finally {
                    this.cmd.Parameters.Clear();
                }

                // When the action is not found, the modal still opens with its fields as they were
                // before.
                if (reader.HasRows) {
                    reader.Read();
                    //1 Atribuição de Valores
                    this.TxtAcao.Text = reader["p_num_acao"].ToString();
                    this.TxtUsuario.Text = reader["clia_usu_criacao"].ToString();
                    this.LblTipoAcaoDescricao.Text = reader["ta_descricao"].ToString();
                    // The read-only dropdowns are cleared and given just the stored value, so the
                    // action modal shows values without offering choices.
                    this.DropResponsavelAcao.Items.Clear();
                    this.DropResponsavelAcao.Items.Add(reader["clia_usu_acao"].ToString());
                    this.TxtDataAcao.Text = DateTime.Parse(reader["clia_dt_acao"].ToString()).ToString("dd/MM/yyyy");
                    this.TxtDataCriacaoAcao.Text = DateTime.Parse(reader["clia_dt_criacao"].ToString()).ToString("dd/MM/yyyy");
                    this.DropTipoAcao.Items.Clear();
                    this.DropTipoAcao.Items.Add(reader["ta_codigo"].ToString());
                    this.TxtTituloAcao.Text = reader["clia_titulo"].ToString();
                    this.DropStatusAcao.Items.Clear();
                    // C is completed and N is not completed. Any other status is shown as
                    // cancelled.
                    if (reader["clia_status"].ToString() == "C") {
                        this.DropStatusAcao.Items.Add("CONCLUÍDA");
                    } else if (reader["clia_status"].ToString() == "N") {
                        this.DropStatusAcao.Items.Add("NÃO CONCLUÍDA");
                    } else {
                        this.DropStatusAcao.Items.Add("CANCELADA");
                    }

                }
                reader.Close();
            } catch {

            } finally {
                //Verifica se o Banco de Dados esta aberto, se estiver a conexão é fechada 
                if (this._dao.Conexao().State == ConnectionState.Open) {
                    this._dao.FecharBanco();
                }
            }
            // Stored in ViewState because populaGridHistAcoes reads the action number from there,
            // including on history paging.
            this.ViewState["p_num_acao"] = vP_Num_Acao_Grid;
            this.populaGridHistAcoes();
            this.ModalAcao.Show();
            this.PlAcao.Visible = true;

        }
    }

    protected void populaGridHistAcoes() {
        DataTable dt = new DataTable();
        SqlDataAdapter da = new SqlDataAdapter();

        try {
            _dao.AbrirBanco();

            this.cmd.CommandText = "select clia_seq, int_usuario, int_data, int_obsinterno from clientes_acoes_interno where p_num_acao = " + Constantes.CWB.strPARAM_WB_CLIENTES_ACOES_P_NUM_ACAO + " order by int_data DESC";
            this.cmd.Parameters.Clear();
            try {
                this.cmd.Parameters.Add(Constantes.CWB.paramWB_CLIENTES_ACOES_P_NUM_ACAO).Value = this.ViewState["p_num_acao"].ToString();
                da.SelectCommand = this.cmd;
                da.Fill(dt);
            } finally {
                this.cmd.Parameters.Clear();
            }
        } catch {

        } finally {
            //Verifica se o Banco de Dados esta aberto, se estiver a conexão é fechada 
            if (this._dao.Conexao().State == ConnectionState.Open) {
                this._dao.FecharBanco();
            }
        }

        GridHistoricoAcao.DataSource = dt;
        GridHistoricoAcao.DataBind();

        for (int i = 0; i < GridHistoricoAcao.Rows.Count; i++) {
            Label label_historico = (Label)GridHistoricoAcao.Rows[i].FindControl("LblHistorico");
            Label label_continua = (Label)((AjaxControlToolkit.Accordion)GridHistoricoAcao.Rows[i].FindControl("Accordion1")).FindControl("LblContinuacaoHistorico");
            TreeView trajetoria = (TreeView)((AjaxControlToolkit.Accordion)GridHistoricoAcao.Rows[i].FindControl("Accordion1")).FindControl("TvHistAcoes");
            // History text longer than 300 characters is split. The label keeps the first 300
            // characters plus "...", and the accordion gets "..." plus the rest. For example, 450
            // characters give 300 in the label and 150 in the continuation. The tree is shown only
            // when a split happens.
            if (label_historico.Text.Length > 300) {
                label_continua.Text = "..." + label_historico.Text.Substring(300);
                label_historico.Text = label_historico.Text.Substring(0, 300) + "...";
                trajetoria.Visible = true;
            }
        }

    }

    /// <summary>
    /// Método que verifica se exite dados nas grids que estão em abas diferentes para que deixe a aba com fonte diferente dos demais 
    /// </summary>
    protected void verificaExisteItemNasAbas() {

        //Verifica se há algum Contato registrado
        if (this.GridContatosCliente.Rows.Count > 0) {
            this.colocaCorDiferenciada(this.LblContatos, this.ImgTickContatos);
        }

        //Verifica se há algum Anexos registrada
        if (this.GridDeAnexos.AcessarDataGrid().Rows.Count > 0) {
            this.colocaCorDiferenciada(this.LblAnexos, this.ImgTickAnexos);
        }

        //Verifica se há registros na observação do cliente
        if (this.TxtObs.Text.Trim() != "") {
            this.colocaCorDiferenciada(this.LblOBS, this.ImgTickOBS);
        }

        //Verificar se existe historico de Apolices
        if (this.GridApoliceCliente.Rows.Count > 0) {
            this.colocaCorDiferenciada(this.LblHistApolice, this.ImgTickHistApolice);
        }

        //Verifica se existe alguma Ação cadastrada
        if (this.GridAcoes.Rows.Count > 0) {
            this.colocaCorDiferenciada(this.LblAcoes, this.ImgTickAcoes);
        }

        //Verifica se há algum Produtor Registrado
        if (this.GridProdutores.Rows.Count > 0) {
            this.colocaCorDiferenciada(this.LblProdutor, this.ImgTickProdutor);
        }

        //Verifica se há Banco Registrado
        if (this.GridBancos.Rows.Count > 0) {
            this.colocaCorDiferenciada(this.LblBanco, this.ImgTickbanco);
        }

        //Verifica se há registrado algum Questionário de Perfil
        if (this.GridPerfil.Rows.Count > 0) {
            this.colocaCorDiferenciada(this.LblPerfil, this.ImgTickPerfil);
        }

        //Verifica se há algum protocolo registrado
        if (this.GridProtocolos.Rows.Count > 0) {
            this.colocaCorDiferenciada(this.LblProtocolos, this.ImgTickProtocolos);
        }

    }

    /// <summary>
    /// Método que coloca uma cor diferenciada na aba(Texto e Imagem)
    /// </summary>
    /// <param name="label_aba">Label da aba em questão</param>
    /// <param name="tick">Imagem da aba em questão</param>
    protected void colocaCorDiferenciada(Label label_aba, System.Web.UI.WebControls.Image tick) {
        // Bold text and the tick mark flag tabs that hold data. colocaCorPadrao undoes both.
        label_aba.ForeColor = CTabContainer.getCorPadraoAbaExisteDadosSignificativos();
        label_aba.Font.Bold = true;
        tick.Visible = true;
    }

    /// <summary>
    /// Método que coloca a cor padrão de uma aba (Texto e Imagem)
    /// </summary>
    /// <param name="label_aba">Label da aba em questão</param>
    /// <param name="tick">Imagem da aba em questão</param>
    protected void colocaCorPadrao(Label label_aba, System.Web.UI.WebControls.Image tick) {
        label_aba.ForeColor = CTabContainer.getCorPadraoAba();
        label_aba.Font.Bold = false;
        tick.Visible = false;
    }

    #endregion

    #region POPULA_GRID_ACOES

    /// <summary>
    /// Método que popular a Grid de Ações do Cliente
    /// </summary>
    /// <param name="suas_acoes">Boolean para informar se é sua ações (Assuntos) ou todas as Ações do Cliente</param>
    protected void populaGridAcoes(bool suas_acoes = false) {
        // Client and client-group users get no action grid at all, and the tab colours are left
        // untouched.
        if (!CCritica.EhUsuarioCliente() && !CCritica.EhUsuarioGrupoCliente()) {
            DataTable dt = new DataTable();
            CCliente uCliente = new CCliente();
            //Habilita a opção de "Ações do Usuário"
            this.LkMinhasAcoes.Visible = true;

            //Constroi a Data Table
            dt.Columns.Add("p_num_acao", typeof(string));
            dt.Columns.Add("clia_dt_acao", typeof(string));
            dt.Columns.Add("clia_usu_acao", typeof(string));
            dt.Columns.Add("ta_codigo", typeof(string));
            dt.Columns.Add("ta_descricao", typeof(string));
            dt.Columns.Add("clia_titulo", typeof(string));
            dt.Columns.Add("historico", typeof(string));
            dt.Columns.Add("clia_status", typeof(string));

            //Prepara a variável query para receber o SQL
            string query;
            query = "select p_num_acao, clia_dt_acao, clia_usu_acao, clia_titulo, ta_codigo, ta_descricao, ca.ta_seq, clia_status from clientes_acoes ca inner join tipos_acoes ta on ca.ta_seq = ta.ta_seq where cliente =  " + Constantes.CWB.strPARAM_WB_CLIENTES_CLIENTE;
            //Caso suas_acoes seja true o SQL pega somente as açõs que estão destinadas ao usuário da Sessão
            if (suas_acoes) {
                query = query + " and clia_usu_acao = @usuario_acao";
                this.LkMinhasAcoes.Text = "Todas as ações";
            }
            //Caso suas_acoes seja falso o usuário pega somente as ações conforme os privilégios do mesmo
            else {
                this.LkMinhasAcoes.Text = "As suas ações.";
                //Busca o perfil de usuário (G, V ou P)
                this._tipo_usuario_acao = uCliente.getTipoUsuarioAcao(Session["unome"].ToString());
                //Se o usuário for perfil Pessoal pega as suas ações
                if (this._tipo_usuario_acao == "P") {
                    query = query + " and clia_usu_acao = @usuario_acao";
                    this.LkMinhasAcoes.Visible = false;
                }
                //Se o usuário for perfil Grupo pega as ações do Grupo
                else if (this._tipo_usuario_acao == "G") {
                    query = query + " and clia_usu_acao in" +
                        "(select nome from usuarios where grupo = " +
                        "(select grupo from usuarios where nome = @usuario_acao))";
                }
                //Se tiver perfil Visão, será listado todas as Ações na Grid
            }

            //Faz a conexão com o Banco de Dados
            try {
                _dao.AbrirBanco();
                this.cmd.CommandText = query;
                this.cmd.Parameters.Clear();
                try {
                    this.cmd.Parameters.Add(Constantes.CWB.paramWB_CLIENTES_CLIENTE).Value = this.ViewState["cliente"];
                    // The user parameter is always added, but the query only references it when
                    // one of the filters above was appended. The name is upper-cased before it is
                    // compared with clia_usu_acao.
                    this.cmd.Parameters.AddWithValue("@usuario_acao", Session["unome"].ToString().ToUpper());
                    reader = this.cmd.ExecuteReader();
                } finally {
                    this.cmd.Parameters.Clear();
                }
                //Trata os dados de acordo com os privélegios do usuário logado
                if (reader.HasRows) {
                    while (reader.Read()) {
                        // Each row costs one extra history-count lookup through
                        // getTotalHistoricoAcao.
                        dt.Rows.Add(reader["p_num_acao"].ToString(), DateTime.Parse(reader["clia_dt_acao"].ToString()).ToString("dd/MM/yyyy").ToString(), reader["clia_usu_acao"].ToString(), reader["ta_codigo"].ToString(), reader["ta_descricao"].ToString(), reader["clia_titulo"].ToString(), uCliente.getTotalHistoricoAcao(reader["p_num_acao"].ToString()).ToString(), reader["clia_status"].ToString());
                    }
                }

            } catch {

            } finally {
                //Verifica se o Banco de Dados esta aberto, se estiver a conexão é fechada 
                if (this._dao.Conexao().State == ConnectionState.Open) {
                    this._dao.FecharBanco();
                }
            }

            this.GridAcoes.DataSource = dt;
            this.GridAcoes.DataBind();
            //Muda a cor da fonte das datas na grid conforme a data esteja atrasada ou em dia
            for (int i = 0; i < GridAcoes.Rows.Count; i++) {
                if (GridAcoes.Rows[i].Cells[7].Text == "C") {
                    GridAcoes.Rows[i].ForeColor = Color.Black;
                }
                else if (GridAcoes.Rows[i].Cells[7].Text == "N") {
                    // Open actions ("N") are coloured by their date against today: yellow when due
                    // today, red when overdue, blue when in the future. Completed actions ("C")
                    // are black, and any other status is olive.
                    if (DateTime.Parse(GridAcoes.Rows[i].Cells[1].Text).CompareTo(DateTime.Parse(DateTime.Now.ToString("dd/MM/yyyy"))) == 0) {
                        GridAcoes.Rows[i].ForeColor = Color.Yellow;
                    } else {
                        if (DateTime.Parse(GridAcoes.Rows[i].Cells[1].Text).CompareTo(DateTime.Parse(DateTime.Now.ToString("dd/MM/yyyy"))) < 0) {
                            GridAcoes.Rows[i].ForeColor = Color.Red;
                        } else {
                            GridAcoes.Rows[i].ForeColor = Color.Blue;
                        }
                    }
                }
                else {
                    GridAcoes.Rows[i].ForeColor = System.Drawing.ColorTranslator.FromHtml("#808000");
                }


            }





            //Se suas_acoes for falso (ele exibe todas as ações destinadas ao usuário) e a grid não tiver dados não aparece o LinkButton de "Ações do Usuário"
            if (suas_acoes == false && dt.Rows.Count == 0) {
                this.LkMinhasAcoes.Visible = false;
            }

            //Adequando as cores da Abas conforme os campos se tem itens selecionados ou não
            if (dt.Rows.Count == 0) {
                this.colocaCorPadrao(this.LblAcoes, this.ImgTickAcoes);
            } else {
                this.colocaCorDiferenciada(this.LblAcoes, this.ImgTickAcoes);
            }
        }
    }

    /// <summary>
    /// No Link Button de "Ações do Usuário" sempre que clicado muda o label para "Todas as Ações" 
    /// </summary>
    protected void LkMinhasAcoes_Click(object sender, EventArgs e) {
        // The link text doubles as the state of the toggle. "As suas ações." means the full list
        // is showing, and the next click narrows it. Changing these texts here or in
        // populaGridAcoes breaks the toggle.
        if (this.LkMinhasAcoes.Text == "As suas ações.") {
            populaGridAcoes(true);
        } else {
            populaGridAcoes(false);
        }
    }

    #endregion

    #region BOTÕES_DA_PÁGINA
    /// <summary>
    /// Evento do botão de Voltar que retorna para a página de Clientes, pois um cliente só se chega nessa página através da mesma.
    /// </summary>
    protected void ImgBtVoltar_Click(object sender, ImageClickEventArgs e) {
        // botaoVoltar and the saved filters let the target page restore the list the user came
        // from.
        Session["botaoVoltar"] = "1";
        Session["ordenacaoValue"] = this.ViewState["ordenacaoValue"];
        Session["page_index"] = this.ViewState["page_index"];
        CFiltro cfiltro = new CFiltro();
        //Se o acesso for Filtro rápido
        if (Session["ordenacaoValue"].ToString() == "filtro_rapido") {
            cfiltro.VerificaVariaveis("PesquisaRapida.aspx", "", "", "", "", "", "", "", "", Session["page_index"], "", Session["ordenacaoValue"], Session["txt_filtro_rapido"], true);
        }
        //Se o acesso for Apólices
        if (Session["ordenacaoValue"].ToString() == "apolices") {
            // Set to "0" so the policy page knows the return is not a further trip back to this
            // client.
            Session["voltar_cliente"] = "0";
            cfiltro.VerificaVariaveis("detalhesapolice.aspx", this.ViewState["apolice_aleatorio"], this.ViewState["fantasia"], this.ViewState["cnpj"], this.ViewState["status"], this.ViewState["corretor"], this.ViewState["tipo"], this.ViewState["grupo"], this.ViewState["filtro"], Session["page_index"], this.ViewState["FormaOrdenacao"], Session["ordenacao"], "", true);
        } else {
            cfiltro.VerificaVariaveis("clientes.aspx", "", this.ViewState["fantasia"], this.ViewState["cnpj"], this.ViewState["status"], this.ViewState["corretor"], this.ViewState["tipo"], this.ViewState["grupo"], this.ViewState["filtro"], Session["page_index"], this.ViewState["FormaOrdenacao"], Session["ordenacao"]);
        }
    }

    /// <summary>
    /// Evento do botão de Visualizar. Exibe uma mensagem avisando que ao clicar em OK uma pagina será aberta com a informação desejada.
    /// </summary>
    protected void ImgBtVisualizar_Click(object sender, ImageClickEventArgs e) {
        PlVisualizar.Visible = true;

        if (CCritica.EhUsuarioCliente()
            || CCritica.EhUsuarioGrupoCliente()) {
            // Client users may not pick report option O in the first list nor A in the second.
            // Those options are disabled and unselected before the modal opens.
            CbTipoRelatorio.Items.FindByValue("O").Enabled = false;
            CbTipoRelatorio.Items.FindByValue("O").Selected = false;

            CbTipoRelatorio2.Items.FindByValue("A").Enabled = false;
            CbTipoRelatorio2.Items.FindByValue("A").Selected = false;
        }

        this.ModalVisualizar.Show();
    }

    /// <summary>
    /// Evento click do Botão Ok no Modal pop-up de Visualizar Relatório
    /// </summary>
    protected void BtVisualizarRelatorio_Click(object sender, EventArgs e) {
        //String que indica o nome do Relatório que foi gerado
        string num = null;

        //Declara objeto que gera o relatório e retorna um DataTable com os dados corretos a serem apresentados
        CCliente RelGera = new CCliente();

        //Coloca na sessão o nome do Relatório
        Session[CRel.getNomeSessionRelJalleVio(ref num)] =
            RelGera.populaDataTableRelatorioClientesDetalhe(this.CbTipoRelatorio, this.CbTipoRelatorio2, "cliente",
            true, int.Parse(ViewState["cliente"].ToString()), (bool)ViewState["acesso_total"]);

        num = cTelveTro.protegerSqlInjection(num, "");

        //Renderiza o script para abrir em outra página o Relatório
        ScriptManager.RegisterStartupScript(
               this.Page,
               this.Page.GetType(),
               "",
               "window.open('" + Constantes.CWB.NOME_PAGINA_REL_JALLEVIO + "?num=" + num + "' ,'Graph','height=100000,width=100000,top=0,left=0,screenX=0,screenY=0,status=yes,scrollbars=yes,toolbar=yes,resizable=yes,maximized=yes,menubar=yes,location=yes');",
                true);

    }

    /// <summary>
    /// Evento da chekagem do ChekcBox de Marcar Desmarcar Tudo 
    /// </summary>
    protected void
        CbTipoRelatorioMarcaDesmarcaTodos_CheckedChanged(object sender, EventArgs e) {
        //Caso checado, marca todos ou caso não checado desmarca todos
        if (this.CbTipoRelatorioMarcaDesmarcaTodos.Checked) {
            // "Select all" still skips O and A for client users, so the options disabled in
            // ImgBtVisualizar_Click are not re-selected.
            for (int cb1 = 0; cb1 < this.CbTipoRelatorio.Items.Count; cb1++) {
                //Não marca caso seja um Cliente ou um Grupo de Cliente comum para o caso de Apólice
                if (CCritica.EhUsuarioCliente()
                    || CCritica.EhUsuarioGrupoCliente()) {
                    if (this.CbTipoRelatorio.Items[cb1].Value == "O") {
                        this.CbTipoRelatorio.Items[cb1].Selected = false;
                        continue;
                    }
                }

                this.CbTipoRelatorio.Items[cb1].Selected = true;
            }

            for (int cb2 = 0; cb2 < this.CbTipoRelatorio2.Items.Count; cb2++) {
                //Não marca caso seja um Cliente ou um Grupo de Cliente comum para o caso de Apólice
                if (CCritica.EhUsuarioCliente()
                    || CCritica.EhUsuarioGrupoCliente()) {
                    if (this.CbTipoRelatorio2.Items[cb2].Value == "A") {
                        this.CbTipoRelatorio2.Items[cb2].Selected = false;
                        continue;
                    }
                }

                this.CbTipoRelatorio2.Items[cb2].Selected = true;
            }
        } else {
            for (int i = 0; i < this.CbTipoRelatorio.Items.Count; i++) {
                this.CbTipoRelatorio.Items[i].Selected = false;
            }

            for (int i = 0; i < this.CbTipoRelatorio2.Items.Count; i++) {
                this.CbTipoRelatorio2.Items[i].Selected = false;
            }
        }

        // The checkbox causes a postback, which closes the modal, so it is shown again.
        this.ModalVisualizar.Show();
    }

    #endregion
}
