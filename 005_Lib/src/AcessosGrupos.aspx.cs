/*
 * Web Forms page for viewing, editing and copying the access rights of a user group. It covers
 * per-menu access in acessos_grupos, per-option access for the Apolice, Endosso and Sinistro
 * screens in acessos_opcoes, the branch and broker multi-selections in grupos_filiais and
 * grupos_corretores, and further flags on grupos. carregarPermissoesAcessosGrupos reads everything
 * for the group chosen in DropGrupos and keeps the editable state in ViewState: one key per
 * cod_menu, one "opcoes"+op_cod key per option and one key per advanced flag. The branch and
 * broker code lists go into Session. The tree, radio-list and checkbox handlers only rewrite those
 * entries, and ImgBtSalvar_Click writes them back in one transaction, while
 * BtIniciarCopiaGrupo_Click copies a source group's stored rows straight onto another group. The
 * vDropGrupos_* fields live for a single request, so any method reading them relies on an earlier
 * call in the same request having filled them.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Collections;
using AjaxControlToolkit;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

public partial class AcessosGrupos : System.Web.UI.Page
{
    #region Variáveis
    //Variáveis e objetos específicos para TIPO DE ACESSO das TELASAS SUPORTADAS: Apólice, Endosso e Sinistro
    private string tipo_acesso_ant_apoe = "";
    /// <summary>
    /// Like the Apolice field above, holds the ao_tipo_acesso of the last row montaOpcoes compared
    /// for that screen; the montaOpcoes* methods reset it to an empty string, so a screen's first
    /// row is always compared against an empty value.
    /// </summary>
    private string tipo_acesso_ant_end = "";
    private string tipo_acesso_ant_sin = "";
    /// <summary>
    /// Each flag lets montaOpcoes keep choosing the default of its screen's access radio list; it
    /// turns false once two different types have been seen after a non-empty previous value, and
    /// the radio list then stays at "P".
    /// </summary>
    private bool flag_definir_tipo_acesso_apoe = true;
    private bool flag_definir_tipo_acesso_end = true;
    private bool flag_definir_tipo_acesso_sin = true;

    //Variáveis para MultiSelações
    private string vDropGrupos_SelectedValue = "";
    /// <summary>
    /// These fields hold copies of control values taken during one request; the page object is
    /// rebuilt on every request, so they start empty each time and must be set again before they
    /// are read.
    /// </summary>
    private string vDropGrupos_SelectedItem_Text = "";    
    private string vSelecionaModalFILIAL_LinkButtonEscolhido_Text = "";
    private string vSelecionaModalCORRETOR_LinkButtonEscolhido_Text = "";
    private string vSelecionaModalFILIAL_LabelCodigoInterno_Text = "";
    private string vSelecionaModalCORRETOR_LabelCodigoInterno_Text = "";
    private string vSelecionaModalGrupoProdutor_LabelCodigoInterno_Text = "";
    private string vSelecionaModalGrupoRamo_LabelCodigoInterno_Text = "";
    /// <summary>
    /// Branch and broker code lists for the save; ImgBtSalvar_Click loads them from Session, where
    /// montaOpcoesAvancado stored the Codigo of each entry.
    /// </summary>
    private ArrayList listaFiliaisSelecionadas = null;
    private ArrayList listaCorretoresSelecionados = null;
    #endregion

    /// <summary>
    /// Runs on every request: it records in ViewState whether the current user has full access to
    /// this page, looked up by the page's file name, and sends no-cache headers. Only the first
    /// request builds the side menu, the group list and the permissions; postbacks rely on
    /// ViewState and Session for that state.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO objUsuarioAcesso = new CUsuarioDAO();
        ViewState["acesso_total"] = objUsuarioAcesso.verificaUsuarioTemAcessoPagina(System.IO.Path.GetFileName(Context.Request.FilePath));

        // Expires 0 together with the no-cache headers keeps browsers and proxies from reusing an
        // earlier copy of the permissions.
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            ((Label)Page.Master.FindControl("LblTituloPagina")).Text = "Acessos de Grupos de Usuários";
            CMenu objMenu = new CMenu();
            objMenu.montaTreeView("suporte.aspx",
                                    (TreeView)Page.Master.FindControl("TvMenuLateral"),
                                    false
                                    );
            //
            Label lblTextoMenu = (Label)Page.Master.FindControl("LblTextoMenu");
            lblTextoMenu.Text = "Suporte";
            lblTextoMenu.Visible = true;

            // The group drop-down has to be filled before the permissions are loaded, because the
            // load methods read DropGrupos.SelectedValue.
            montaDropDownGrupos();
            //Inicializa objetos e variáveis de Session e ViewState
            inicializaObjetosVariaveisSessionViewState();
            //Formata e apresenta as mensagens de sucesso e erro
            apresentarMensagensFeedback(false);
            // Loads the tree, the option lists and the advanced options for the first group and
            // leaves every control read-only.
            carregarPermissoesAcessosGrupos();
        }
        // The view button is turned off on every request, postbacks included.
        CBotao.desabilitaImageButton(ImgBtVisualizar);
    }


    #region TIPO DE ACESSO E OPÇÕES

    /// <summary>
    /// Resets the Apolice default-detection state once and then fills three checkbox lists with the
    /// option types DG, CC and CP. The state is not reset between the three montaOpcoes calls, so
    /// RadioButtonListApoliceAcessos ends up reflecting the rows of all three lists together, in
    /// the order they are read.
    /// </summary>
    protected void montaOpcoesApolice()
    {
        flag_definir_tipo_acesso_apoe = true;
        tipo_acesso_ant_apoe = "";
        DataTable dr = getDtOpcoesEAcessos("A", "DG");
        montaOpcoes(dr, CheckBoxListApoliceDadosGerais);
        dr = getDtOpcoesEAcessos("A", "CC");
        montaOpcoes(dr, CheckBoxListApoliceComissionamentoCorretor);
        dr = getDtOpcoesEAcessos("A", "CP");
        montaOpcoes(dr, CheckBoxListApoliceComissionamentoProdutor);
    }

    /// <summary>
    /// Same as montaOpcoesApolice for the Endosso screen; one shared detection state covers its
    /// three lists.
    /// </summary>
    protected void montaOpcoesEndosso()
    {
        flag_definir_tipo_acesso_end = true;
        tipo_acesso_ant_end = "";
        DataTable dr = getDtOpcoesEAcessos("E", "DG");
        montaOpcoes(dr, CheckBoxListEndossoDadosGerais);
        dr = getDtOpcoesEAcessos("E", "CC");
        montaOpcoes(dr, CheckBoxListEndessoComissionamentoCorretor);
        dr = getDtOpcoesEAcessos("E", "CP");
        montaOpcoes(dr, CheckBoxListEndossoComissionamentoProdutor);
    }

    /// <summary>
    /// Sinistro has a single list of type DG, so its radio default comes from those rows alone.
    /// </summary>
    protected void montaOpcoesSinistro()
    {
        flag_definir_tipo_acesso_sin = true;
        tipo_acesso_ant_sin = "";
        DataTable dr = getDtOpcoesEAcessos("S", "DG");
        montaOpcoes(dr, CheckBoxListSinistroDadosGerais);
    }

    /// <summary>
    /// Loads the group's branch and broker multi-selections and then its advanced flags. For each
    /// list, the shown default depends on the count: none shows the "_____" placeholder, one shows
    /// that entry's code and description, more than one shows the CWB various-selected texts. The
    /// lists arrive as internal codes, are rewritten in place to Codigo values and stored in
    /// Session; ImgBtSalvar_Click reads them there and converts them back with getCodigoInterno.
    /// </summary>
    protected void montaOpcoesAvancado()
    {
        // Sets the per-request group field that getDtOpcoesEAcessos also reads.
        vDropGrupos_SelectedValue = cTelveTro.protegerSqlInjection(DropGrupos.SelectedValue);

        //Monta a MultiSeleção de Filiais
        ArrayList listaFiliais = CGrupo.getListFiliaisGrupo(usuario: "", grupo: vDropGrupos_SelectedValue);
        if (listaFiliais.Count == 0)
        {
            //Não possui filiais cadastradas para este grupo
            SelecionaModalMULTIFILIAL.setDefault("_____", "", "");
        }
        else if (listaFiliais.Count == 1)
        {
            CFilial objFilial = new CFilial(Application["CS"].ToString());
            // Convert.ToInt32 requires each list entry to be numeric; a non-numeric entry throws
            // and the load of the page fails with it.
            objFilial.buscaDadosFilialByCodigoInterno(Convert.ToInt32(listaFiliais[0]));
            SelecionaModalMULTIFILIAL.setDefault(objFilial.Codigo, objFilial.Descricao, objFilial.CodigoInterno.ToString());
        }
        else if (listaFiliais.Count > 1)
        {
            //Possui mais de um registro cadastrado para este grupo, seta o default "Varios Selecionados"
            SelecionaModalMULTIFILIAL.setDefault(CWB.strVARIOS, CWB.strSELECIONADOS, "");
        }
        // Example: for internal codes 12 and 15 the default shows the various-selected texts, then
        // each entry is replaced by the Codigo loaded by buscaDadosFilialByCodigoInterno, with one
        // lookup per entry.
        for (int i = 0; i < listaFiliais.Count; i++)
        {
            CFilial objFilial = new CFilial(Application["CS"].ToString());
            objFilial.buscaDadosFilialByCodigoInterno(Convert.ToInt32(listaFiliais[i]));
            listaFiliais[i] = objFilial.Codigo;
        }
        // Session.Add replaces any earlier list under the same key; the save handler and
        // camposObrigatoriosPreenchidos work on the list stored here.
        Session.Add(CWB.SESSION_KEY_LISTA_FILIAIS_SELECIONADAS, listaFiliais);

        //Monta a MultiSeleção de Corretores
        ArrayList listaCorretores = CGrupo.getListCorretoresGrupo(usuario: "", grupo: vDropGrupos_SelectedValue);
        if (listaCorretores.Count == 0)
        {
            //Não possui corretores cadastrados para este grupo
            SelecionaModalMULTICORRETOR.setDefault("_____", "", "");
        }
        else if (listaCorretores.Count == 1)
        {
            CCorretor objCorretor = new CCorretor(Application["CS"].ToString());
            objCorretor.buscaCodigoEfantasia(Convert.ToInt32(listaCorretores[0]));
            SelecionaModalMULTICORRETOR.setDefault(objCorretor.Codigo, objCorretor.Fantasia, objCorretor.CodigoInterno.ToString());
        }
        else if (listaCorretores.Count > 1)
        {
            //Possui mais de um registro cadastrado para este grupo, seta o default "Varios Selecionados"
            SelecionaModalMULTICORRETOR.setDefault(CWB.strVARIOS, CWB.strSELECIONADOS, "");
        }
        // Same in-place conversion for brokers, using buscaCodigoEfantasia to load each Codigo.
        for (int i = 0; i < listaCorretores.Count; i++)
        {
            CCorretor objCorretor = new CCorretor(Application["CS"].ToString());
            objCorretor.buscaCodigoEfantasia(Convert.ToInt32(listaCorretores[i]));
            listaCorretores[i] = objCorretor.Codigo;
        }
        Session.Add(CWB.SESSION_KEY_LISTA_CORRETORES_SELECIONADOS, listaCorretores);

        // The advanced flags come back as a DataTable whose first row exibeOpcoesAvancadas reads.
        DataTable drPermissoesGrupo = CGrupo.getPermissoesAvancadasGrupos(usuario: "", grupo: vDropGrupos_SelectedValue);
        exibeOpcoesAvancadas(drPermissoesGrupo);
    }

    /// <summary>
    /// Fills one checkbox list from option rows, with op_nome as text and op_cod as value, checking
    /// items whose ao_tipo_acesso is "T". Each row's access type is stored in ViewState under
    /// "opcoes"+op_cod, which is the value the save writes back. While walking the rows it also
    /// chooses the default of the screen's access radio list by comparing each row's type with the
    /// previous one.
    /// </summary>
    protected void montaOpcoes(DataTable opcoes, CheckBoxList chech)
    {
        // Clearing first keeps items of a previously shown group out of the list when the
        // permissions are reloaded.
        chech.Items.Clear();
        foreach (DataRow d in opcoes.Rows)
        {
            ListItem item = new ListItem(d["op_nome"].ToString(), d["op_cod"].ToString());
            if (d["ao_tipo_acesso"].ToString() == "T")
            {
                item.Selected = true;
            }

            //VERIFICA E DEFINE O TIPO DE ACESSO PADRÃO COM BASE NOS TIPOS DAS OPÇÕES
            //APOLICE
            if (flag_definir_tipo_acesso_apoe && d["op_tela"].ToString().Equals("A"))
            {
                // Worked example with three Apolice rows typed T, T, N and no "Somente" names: row
                // 1 differs from the empty previous value, so the radio becomes "P" but the flag
                // stays on; row 2 equals T and sets "T"; row 3 differs from a non-empty previous
                // value, sets "P" and turns the flag off. Rows whose name contains "Somente"
                // always take the else branch and set the radio to their own type when it is N, T
                // or C.
                if (d["ao_tipo_acesso"].ToString() != tipo_acesso_ant_apoe && (!d["op_nome"].ToString().Contains("Somente")))
                {
                    RadioButtonListApoliceAcessos.SelectedValue = "P"; //O padrão deverá ser o PERSONALIZADO caso hajam tipos de acessos diferentes
                    // Only a mismatch after a real previous value ends the detection, so the first
                    // row alone never fixes the result.
                    if (!tipo_acesso_ant_apoe.Equals(""))
                    {
                        flag_definir_tipo_acesso_apoe = false;
                    }
                }
                else
                {
                    // A screen whose rows all share one type ends on that type once a second equal
                    // row is read; a screen with a single row stays at "P".
                    if (d["ao_tipo_acesso"].ToString().Equals("N"))
                    {
                        RadioButtonListApoliceAcessos.SelectedValue = "N";
                    }
                    if (d["ao_tipo_acesso"].ToString().Equals("T"))
                    {
                        RadioButtonListApoliceAcessos.SelectedValue = "T";
                    }
                    if (d["ao_tipo_acesso"].ToString().Equals("C"))
                    {
                        RadioButtonListApoliceAcessos.SelectedValue = "C";
                    }
                }
                // Rows named with "Somente" never become the previous value, so they do not affect
                // how later rows compare.
                if (!d["op_nome"].ToString().Contains("Somente"))
                {
                    tipo_acesso_ant_apoe = d["ao_tipo_acesso"].ToString();
                }
            }
            //ENDOSSO
            if (flag_definir_tipo_acesso_end && d["op_tela"].ToString().Equals("E"))
            {
                if (d["ao_tipo_acesso"].ToString() != tipo_acesso_ant_end && (!d["op_nome"].ToString().Contains("Somente")))
                {
                    RadioButtonListEndessoAcessos.SelectedValue = "P"; //O padrão deverá ser o PERSONALIZADO caso hajam tipos de acessos diferentes
                    if (!tipo_acesso_ant_end.Equals(""))
                    {
                        flag_definir_tipo_acesso_end = false;
                    }
                }
                else
                {
                    if (d["ao_tipo_acesso"].ToString().Equals("N"))
                    {
                        RadioButtonListEndessoAcessos.SelectedValue = "N";
                    }
                    if (d["ao_tipo_acesso"].ToString().Equals("T"))
                    {
                        RadioButtonListEndessoAcessos.SelectedValue = "T";
                    }
                    if (d["ao_tipo_acesso"].ToString().Equals("C"))
                    {
                        RadioButtonListEndessoAcessos.SelectedValue = "C";
                    }
                }
                if (!d["op_nome"].ToString().Contains("Somente"))
                {
                    tipo_acesso_ant_end = d["ao_tipo_acesso"].ToString();
                }
            }
            //SINISTRO
            if (flag_definir_tipo_acesso_sin && d["op_tela"].ToString().Equals("S"))
            {
                // Unlike the Apolice and Endosso branches, Sinistro rows are compared without the
                // "Somente" exception, and every row updates the previous value.
                if (d["ao_tipo_acesso"].ToString() != tipo_acesso_ant_sin)
                {
                    RadioButtonListSinsitroAcessos.SelectedValue = "P"; //O padrão deverá ser o PERSONALIZADO caso hajam tipos de acessos diferentes
                    if (!tipo_acesso_ant_sin.Equals(""))
                    {
                        flag_definir_tipo_acesso_sin = false;
                    }
                }
                else
                {
                    if (d["ao_tipo_acesso"].ToString().Equals("N"))
                    {
                        RadioButtonListSinsitroAcessos.SelectedValue = "N";
                    }
                    if (d["ao_tipo_acesso"].ToString().Equals("T"))
                    {
                        RadioButtonListSinsitroAcessos.SelectedValue = "T";
                    }
                    if (d["ao_tipo_acesso"].ToString().Equals("C"))
                    {
                        RadioButtonListSinsitroAcessos.SelectedValue = "C";
                    }
                }
                tipo_acesso_ant_sin = d["ao_tipo_acesso"].ToString();
            }
            
            // The item and its ViewState entry share the op_cod key, which
            // atualizaTipoAcessoListaItens later uses to overwrite the entry before saving.
            chech.Items.Add(item);
            ViewState["opcoes" + d["op_cod"].ToString()] = d["ao_tipo_acesso"].ToString();
        }
    }

    protected void exibeOpcoesAvancadas(DataTable drPermissoesGrupo)
    {
        try
        {
            limpaOpcoesAvancadas();
            //todos_filial
            ckbAvancadoTodosFilial.Checked = drPermissoesGrupo.Rows[0]["todos_filial"].ToString().Equals("S");
            ViewState["todos_filial"] = drPermissoesGrupo.Rows[0]["todos_filial"].ToString();
            SelecionaModalMULTIFILIAL.Visible = !ckbAvancadoTodosFilial.Checked;
            lblMultiSelecaoFiliais.Visible = SelecionaModalMULTIFILIAL.Visible;
            //filial            
            if (lblAvancadoFilialDefault.Visible) 
            {
                // The default branch is only loaded while its label is visible; a DBNull or empty
                // column shows the "_____" placeholder, and ViewState receives the raw column text
                // in both cases.
                if (drPermissoesGrupo.Rows[0]["filial"] != DBNull.Value && drPermissoesGrupo.Rows[0]["filial"].ToString() != "")
                {
                    CFilial objFilial = new CFilial(HttpContext.Current.Application["CS"].ToString());
                    objFilial.buscaDadosFilialByCodigoInterno(Convert.ToInt32(drPermissoesGrupo.Rows[0]["filial"]));
                    SelecionaModalFILIAL.setDefault(objFilial.Codigo, objFilial.Descricao, objFilial.CodigoInterno.ToString());
                }
                else 
                {
                    SelecionaModalFILIAL.setDefault("_____", "", "");
                }
                ViewState["filial"] = drPermissoesGrupo.Rows[0]["filial"].ToString();
            }
            //todos_corretor
            ckbAvancadoTodosCorretor.Checked = drPermissoesGrupo.Rows[0]["todos_corretor"].ToString().Equals("S");
            ViewState["todos_corretor"] = drPermissoesGrupo.Rows[0]["todos_corretor"].ToString();
            // The broker multi-selection and its label are hidden while "all brokers" is checked,
            // mirroring the branch handling above.
            SelecionaModalMULTICORRETOR.Visible = !ckbAvancadoTodosCorretor.Checked;
            lblMultiSelecaoCorretores.Visible = SelecionaModalMULTICORRETOR.Visible;
            //corretor
            if (lblAvancadoCorretorDefault.Visible)
            {
                if (drPermissoesGrupo.Rows[0]["corretor"] != DBNull.Value && drPermissoesGrupo.Rows[0]["corretor"].ToString() != "")
                {
                    CCorretor objCorretor = new CCorretor(HttpContext.Current.Application["CS"].ToString());
                    objCorretor.buscaCodigoEfantasia(Convert.ToInt32(drPermissoesGrupo.Rows[0]["corretor"]));
                    SelecionaModalCORRETOR.setDefault(objCorretor.Codigo, objCorretor.Fantasia, objCorretor.CodigoInterno.ToString());
                }
                else
                {
                    SelecionaModalCORRETOR.setDefault("_____", "", "");
                }
                ViewState["corretor"] = drPermissoesGrupo.Rows[0]["corretor"].ToString();
            }
            //todos_grupo_produtor
            ckbAvancadoTodosGrupoProdutor.Checked = drPermissoesGrupo.Rows[0]["todos_grupo_produtor"].ToString().Equals("S");
            ViewState["todos_grupo_produtor"] = drPermissoesGrupo.Rows[0]["todos_grupo_produtor"].ToString();
            SelecionaModalGrupoProdutor.Visible = !ckbAvancadoTodosGrupoProdutor.Checked;
            //grupo_produtor
            if (SelecionaModalGrupoProdutor.Visible)
            {
                // grupo_produtor is looked up by its code string, not converted to an integer as
                // filial and corretor are.
                if (drPermissoesGrupo.Rows[0]["grupo_produtor"] != DBNull.Value && !drPermissoesGrupo.Rows[0]["grupo_produtor"].ToString().Equals(""))
                {
                    CGrupoProdutor objGrupoProdutor = new CGrupoProdutor(HttpContext.Current.Application["CS"].ToString());
                    objGrupoProdutor.buscaDadosGrupoProdutorByCodigo(drPermissoesGrupo.Rows[0]["grupo_produtor"].ToString());
                    SelecionaModalGrupoProdutor.setDefault(objGrupoProdutor.Descricao, objGrupoProdutor.Codigo);
                }
                else
                {
                    SelecionaModalGrupoProdutor.setDefault("_____", "", "");
                }
                ViewState["grupo_produtor"] = drPermissoesGrupo.Rows[0]["grupo_produtor"].ToString();
            }
            //comissao_corretor
            ckbAvancadoComissaoCorretor.Checked = drPermissoesGrupo.Rows[0]["comissao_corretor"].ToString().Equals("S");
            ViewState["comissao_corretor"] = drPermissoesGrupo.Rows[0]["comissao_corretor"].ToString();
            //pagto_tipo_prod
            rdbAvancadoPagtoTipoProd.SelectedIndex = rdbAvancadoPagtoTipoProd.Items.IndexOf(rdbAvancadoPagtoTipoProd.Items.FindByValue(drPermissoesGrupo.Rows[0]["pagto_tipo_prod"].ToString()));
            ViewState["pagto_tipo_prod"] = drPermissoesGrupo.Rows[0]["pagto_tipo_prod"].ToString();
            //todos_grupo_ramo
            ckbAvancadoTodosGrupoRamo.Checked = drPermissoesGrupo.Rows[0]["todos_grupo_ramo"].ToString().Equals("S");
            ViewState["todos_grupo_ramo"] = drPermissoesGrupo.Rows[0]["todos_grupo_ramo"].ToString();
            SelecionaModalGrupoRamo.Visible = !ckbAvancadoTodosGrupoRamo.Checked;
            //grupo_ramo
            if (SelecionaModalGrupoRamo.Visible)
            {
                // This test is against null rather than DBNull, but a DBNull converts to an empty
                // string and so still reaches the placeholder branch.
                if (drPermissoesGrupo.Rows[0]["grupo_ramo"] != null && !drPermissoesGrupo.Rows[0]["grupo_ramo"].ToString().Equals(""))
                {
                    CGrupoRamo objGrupoRamo = new CGrupoRamo(HttpContext.Current.Application["CS"].ToString());
                    objGrupoRamo.buscaDadosGrupoRamoByCodigo(drPermissoesGrupo.Rows[0]["grupo_ramo"].ToString());
                    SelecionaModalGrupoRamo.setDefault(objGrupoRamo.Descricao, objGrupoRamo.Codigo);
                }
                else
                {
                    SelecionaModalGrupoRamo.setDefault("_____", "", "");
                }
                ViewState["grupo_ramo"] = drPermissoesGrupo.Rows[0]["grupo_ramo"].ToString();
            }
            //acessa_cliente_filial
            ckbAvancadoAcessaClienteFilial.Checked = drPermissoesGrupo.Rows[0]["acessa_cliente_filial"].ToString().Equals("S");
            ViewState["acessa_cliente_filial"] = drPermissoesGrupo.Rows[0]["acessa_cliente_filial"].ToString();
            //critica_dias_vig_apol
            ckbAvancadoCriticaDiasVigApol.Checked = drPermissoesGrupo.Rows[0]["critica_dias_vig_apol"].ToString().Equals("S");
            ViewState["critica_dias_vig_apol"] = drPermissoesGrupo.Rows[0]["critica_dias_vig_apol"].ToString();
            //pode_exportar_dados
            ckbAvancadoPodeExportarDados.Checked = drPermissoesGrupo.Rows[0]["pode_exportar_dados"].ToString().Equals("S");
            ViewState["pode_exportar_dados"] = drPermissoesGrupo.Rows[0]["pode_exportar_dados"].ToString();
            //altera_comiss_corr_dt_efetiva
            ckbAvancadoAlteraComissCorrDtEfetiva.Checked = drPermissoesGrupo.Rows[0]["altera_comiss_corr_dt_efetiva"].ToString().Equals("S");
            ViewState["altera_comiss_corr_dt_efetiva"] = drPermissoesGrupo.Rows[0]["altera_comiss_corr_dt_efetiva"].ToString();
            //altera_comiss_prod_dt_efetiva
            ckbAvancadoAlteraComissProdDtEfetiva.Checked = drPermissoesGrupo.Rows[0]["altera_comiss_prod_dt_efetiva"].ToString().Equals("S");
            ViewState["altera_comiss_prod_dt_efetiva"] = drPermissoesGrupo.Rows[0]["altera_comiss_prod_dt_efetiva"].ToString();
        }
        catch (Exception Ex)
        {
            throw new Exception("Não foi possível exibir as opções avançadas. Erro: " + Ex.Message);
        }
    }

    /// <summary>
    /// Inicializa os objetos e variáveis de Session e ViewState
    /// </summary>
    protected void inicializaObjetosVariaveisSessionViewState()
    {
        //Limpa as variáveis e objetos de Session
        Session.Remove(CWB.SESSION_KEY_LISTA_FILIAIS_SELECIONADAS);
        // Removing both Session lists leaves the next montaOpcoesAvancado call as the only source
        // of branch and broker codes for the newly selected group.
        Session.Remove(CWB.SESSION_KEY_LISTA_CORRETORES_SELECIONADOS);

        //Limpa as variáveis de ViewState        
        listaFiliaisSelecionadas = null;
        listaCorretoresSelecionados = null;
    }

    /// <summary>
    /// Blanks only the producer-group and branch-group values, in ViewState and in the selectors
    /// through the two-argument setDefault overload; the other advanced keys are overwritten by
    /// exibeOpcoesAvancadas right after this call.
    /// </summary>
    protected void limpaOpcoesAvancadas()
    {
        try
        {
            //Tela de Demais Opções
            //grupo_produtor
            ViewState["grupo_produtor"] = "";
            SelecionaModalGrupoProdutor.setDefault("", "_____");
            //grupo_ramo
            ViewState["grupo_ramo"] = "";
            SelecionaModalGrupoRamo.setDefault("", "_____");
        }
        catch (Exception Ex)
        {
            throw new Exception("Não foi possível limpar as opções avançadas. Erro: " + Ex.Message);
        }
    }

    /// <summary>
    /// Binds all groups from CGrupo.getGrupos, showing RoleName and using the grupo column as
    /// value, then selects the first item; an empty source makes Items[0] throw. The first group
    /// therefore drives the initial load in Page_Load.
    /// </summary>
    protected void montaDropDownGrupos()
    {
        DropGrupos.DataSource = CGrupo.getGrupos();
        DropGrupos.DataTextField = "RoleName";
        DropGrupos.DataValueField = "grupo";
        DropGrupos.DataBind();
        DropGrupos.Items[0].Selected = true;
    }    

    #endregion
    
    #region Cópia de Permissões de Acesso
    /// <summary>
    /// Prepares the copy dialog: the source list holds only the group chosen in DropGrupos, and the
    /// destination list holds the other groups minus the administrator, plus a blank entry with
    /// value "N" that starts selected. BtIniciarCopiaGrupo_Click treats "N" as no destination
    /// chosen. Any failure shows the page-level error message instead of the dialog.
    /// </summary>
    protected void ImgBtCopiarGrupo_Click(object sender, ImageClickEventArgs e)
    {
        try
        {
            vDropGrupos_SelectedItem_Text = cTelveTro.protegerSqlInjection(DropGrupos.SelectedItem.Text);
            vDropGrupos_SelectedValue = cTelveTro.protegerSqlInjection(DropGrupos.SelectedValue);

            apresentarMensagensFeedback(false);//Limpa e oculta as mensagens de sucesso e erro

            DropCopiaAcessoDoGrupo.Items.Clear();
            // The copy therefore always starts from the group currently being viewed.
            DropCopiaAcessoDoGrupo.Items.Add(new ListItem(vDropGrupos_SelectedItem_Text, vDropGrupos_SelectedValue));

            //Usa a mesma lista criada para o DropGrupos para o DropCopiaAcessoParaGrupo
            DropCopiaAcessoParaGrupo.DataSource = CGrupo.getGrupos();
            DropCopiaAcessoParaGrupo.DataTextField = "RoleName";
            DropCopiaAcessoParaGrupo.DataValueField = "grupo";
            DropCopiaAcessoParaGrupo.DataBind();
            // This blank item is the sentinel tested at the start of the copy handler.
            DropCopiaAcessoParaGrupo.Items.Add(new ListItem("", "N"));
            DropCopiaAcessoParaGrupo.Items.Remove(CWB.GRUPO_ADMINISTRADOR);
            // Remove with a ListItem takes out the entry equal to it in both text and value, so
            // the source group cannot be picked as its own destination.
            DropCopiaAcessoParaGrupo.Items.Remove(new ListItem(vDropGrupos_SelectedItem_Text, vDropGrupos_SelectedValue));
            DropCopiaAcessoParaGrupo.Items.FindByValue("N").Selected = true;

            ModalCopiarGrupo.Show();
        }
        catch
        {
            apresentarMensagensFeedback(true, false, "Erro ao carregar a popup de cópia de permissões de acesso.");
        }
    }    

    /// <summary>
    /// Copies the source group's access settings onto the destination inside one serializable
    /// transaction: menu access rows are updated, option, branch and broker rows are deleted and
    /// re-inserted from the source, and the flags on grupos are overwritten. A failure rolls back
    /// all of these writes. The dialog is shown again in finally, so the result message appears
    /// inside it on success and on failure.
    /// </summary>
    protected void BtIniciarCopiaGrupo_Click(object sender, EventArgs e)
    {
        UpdateProgressCopiarGrupo.Visible = false;
        apresentarMensagensFeedbackCopiaAcessos(false);//Limpa e oculta as mensagens de sucesso e erro
        string gruposSelecionados_Destino = cTelveTro.protegerSqlInjection(DropCopiaAcessoParaGrupo.SelectedValue);
        string gruposSelecionados_Copiado = cTelveTro.protegerSqlInjection(DropCopiaAcessoDoGrupo.SelectedValue);

        // Value "N" is the blank sentinel; the dialog is reopened so a destination can still be
        // picked.
        if (gruposSelecionados_Destino.Equals("N"))
        {
            apresentarMensagensFeedbackCopiaAcessos(true, false, "Selecione um grupo para o qual as permissões de acesso serão copiadas.");
            ModalCopiarGrupo.Show();
            return;
        }

        //INÍCIO COPIA - ACESSOS AOS MENUS DE CADA GRUPO SELECIONADO
        SqlConnection cn = new SqlConnection();
        SqlTransaction trn = null;
        DataTable dtMenus = new DataTable();
        string sql = "";
        UpdateProgressCopiarGrupo.Visible = true;

        try
        {
            // getDtMenus reads the menu rows of the group selected in DropGrupos, which is also
            // the only entry of the source list, so it returns the source group's access types.
            dtMenus = getDtMenus();
                
            cn.ConnectionString = Application["CS"].ToString();
            cn.Open();
            trn = cn.BeginTransaction(IsolationLevel.Serializable);
            using (SqlCommand cmd = new SqlCommand("", cn))
            {
                cmd.Transaction = trn;
                // Only UPDATE is used here, so a menu is copied only when the destination already
                // has an acessos_grupos row with that cod_menu and sistema 1; missing rows are not
                // created.
                foreach (DataRow r in dtMenus.Rows) //Copia os menus com o mesmo tipo de acesso do grupo destino em cada registro de destino
                {
                    cmd.CommandText = "UPDATE acessos_grupos set tipo_acesso = @pTipoAcesso" 
                                                            + " WHERE cod_menu = @pCodMenu" 
                                                            + " and grupo = " + CWB.strPARAM_WB_ACESSOS_GRUPOS_GRUPO_DESTINO + " and sistema = 1";
                    // Clearing before each pass lets one command serve every row; clearing in
                    // finally also detaches the CWB parameter, since ADO.NET lets a SqlParameter
                    // belong to only one command's collection at a time.
                    cmd.Parameters.Clear();
                    cmd.Parameters.Add(CWB.paramWB_ACESSOS_GRUPOS_GRUPO_DESTINO).Value = gruposSelecionados_Destino;
                    cmd.Parameters.AddWithValue("@pTipoAcesso", r["tipo_acesso"].ToString());
                    cmd.Parameters.AddWithValue("@pCodMenu", r["cod_menu"].ToString());
                    try
                    {
                        cmd.ExecuteNonQuery();
                    }
                    finally
                    {
                        cmd.Parameters.Clear();
                    }
                }
            }

            // The delete here and the insert below replace the destination's option rows as a
            // whole; both run in the same transaction, so a failed insert also restores the
            // deleted rows on rollback.
            using (SqlCommand cmd_i_acessos_opcoes = new SqlCommand(@"delete from acessos_opcoes where codigo_sistema = 1 and grupo = " + CWB.strPARAM_WB_ACESSOS_OPCOES_GRUPO_GRUPO_DESTINO, cn))
            {
                cmd_i_acessos_opcoes.Parameters.Clear();
                cmd_i_acessos_opcoes.Parameters.Add(CWB.paramWB_ACESSOS_OPCOES_GRUPO_GRUPO_DESTINO).Value = gruposSelecionados_Destino;
                try
                {
                    cmd_i_acessos_opcoes.Transaction = trn;
                    cmd_i_acessos_opcoes.ExecuteNonQuery();
                }
                finally
                {
                    cmd_i_acessos_opcoes.Parameters.Clear();
                }
            }
            // INSERT ... SELECT copies each source row with the destination group passed as a
            // parameter in the select list in place of the source's grupo column.
            sql = "insert into acessos_opcoes " +
                    " select codigo_sistema, op_cod, " + CWB.strPARAM_WB_ACESSOS_OPCOES_GRUPO_GRUPO_DESTINO + ", ao_tipo_acesso " +
                    " from acessos_opcoes where codigo_sistema = 1 and grupo = " + CWB.strPARAM_WB_ACESSOS_OPCOES_GRUPO_GRUPO_COPIADO;
            using (SqlCommand cmd_i_acessos_opcoes = new SqlCommand(sql, cn))
            {
                cmd_i_acessos_opcoes.Parameters.Clear();
                cmd_i_acessos_opcoes.Parameters.Add(CWB.paramWB_ACESSOS_OPCOES_GRUPO_GRUPO_DESTINO).Value = gruposSelecionados_Destino;
                try
                {
                    cmd_i_acessos_opcoes.Parameters.Add(CWB.paramWB_ACESSOS_OPCOES_GRUPO_GRUPO_COPIADO).Value = gruposSelecionados_Copiado;
                    cmd_i_acessos_opcoes.Transaction = trn;
                    cmd_i_acessos_opcoes.ExecuteNonQuery();
                }
                finally
                {
                    cmd_i_acessos_opcoes.Parameters.Clear();
                }
            }        

            //INÍCIO MULTISELEÇÕES - MULTIFILIAL/MULTICORRETOR
            using (SqlCommand cmd = new SqlCommand(@"delete from grupos_filiais where grupo = " + CWB.strPARAM_WB_GRUPOS_FILIAIS_GRUPO_DESTINO, cn))
            {
                cmd.Parameters.Clear();
                cmd.Parameters.Add(CWB.paramWB_GRUPOS_FILIAIS_GRUPO_DESTINO).Value = gruposSelecionados_Destino;
                try
                {
                    cmd.Transaction = trn;
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Parameters.Clear();
                }
            }
            // Branch rows follow the same delete-then-copy pattern, keyed only by grupo; broker
            // rows below do the same.
            sql = "insert into grupos_filiais " +
                    " select filial, " + CWB.strPARAM_WB_GRUPOS_FILIAIS_GRUPO_DESTINO + "  from grupos_filiais where grupo = " + CWB.strPARAM_WB_GRUPOS_FILIAIS_GRUPO_COPIADO + " ";
            using (SqlCommand cmd = new SqlCommand(sql, cn))
            {
                cmd.Parameters.Clear();
                cmd.Parameters.Add(CWB.paramWB_GRUPOS_FILIAIS_GRUPO_DESTINO).Value = gruposSelecionados_Destino;
                try
                {
                    cmd.Parameters.Add(CWB.paramWB_GRUPOS_FILIAIS_GRUPO_COPIADO).Value = gruposSelecionados_Copiado;
                    cmd.Transaction = trn;
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Parameters.Clear();
                }
            }
            using (SqlCommand cmd = new SqlCommand(@"delete from grupos_corretores where grupo = " + CWB.strPARAM_WB_ACESSOS_OPCOES_GRUPO_GRUPO_DESTINO, cn))
            {
                cmd.Parameters.Clear();
                cmd.Parameters.Add(CWB.paramWB_ACESSOS_OPCOES_GRUPO_GRUPO_DESTINO).Value = gruposSelecionados_Destino;
                try
                {
                    cmd.Transaction = trn;
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Parameters.Clear();
                }
            }
            sql = "insert into grupos_corretores " +
                    " select corretor, " + CWB.strPARAM_WB_GRUPOS_CORRETORES_GRUPO_DESTINO + "  from grupos_corretores where grupo = " + CWB.strPARAM_WB_GRUPOS_CORRETORES_GRUPO_COPIADO + " ";
            using (SqlCommand cmd = new SqlCommand(sql, cn))
            {
                cmd.Parameters.Clear();
                cmd.Parameters.Add(CWB.paramWB_GRUPOS_CORRETORES_GRUPO_DESTINO).Value = gruposSelecionados_Destino;
                try
                {
                    cmd.Parameters.Add(CWB.paramWB_GRUPOS_CORRETORES_GRUPO_COPIADO).Value = gruposSelecionados_Copiado;
                    cmd.Transaction = trn;
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Parameters.Clear();
                }
            }
            //FIM - MULTISELEÇÕES - MULTIFILIAL/MULTICORRETOR

            //INÍCIO DEMAIS OPÇÕES
            DataTable drPermissoesGrupo = CGrupo.getPermissoesAvancadasGrupos(usuario: "", grupo: gruposSelecionados_Copiado);

            // The source's advanced flags are read through CGrupo and written to the destination's
            // grupos row with one UPDATE; empty filial, corretor, grupo_produtor and grupo_ramo
            // values are sent as DBNull, so those columns become NULL rather than empty strings.
            using (SqlCommand cmd = new SqlCommand("", cn))
            {
                cmd.CommandText = "UPDATE grupos SET " +
                                " todos_filial = " + CWB.strPARAM_WB_GRUPOS_TODOS_FILIAL + ", " +
                                " filial = " + CWB.strPARAM_WB_GRUPOS_FILIAL + ", " +
                                " todos_corretor = " + CWB.strPARAM_WB_GRUPOS_TODOS_CORRETOR + ", " +
                                " corretor = " + CWB.strPARAM_WB_GRUPOS_CORRETOR + ", " +
                                " todos_grupo_produtor = " + CWB.strPARAM_WB_GRUPOS_TODOS_GRUPO_PRODUTOR + ", " +
                                " grupo_produtor = " + CWB.strPARAM_WB_GRUPOS_GRUPO_PRODUTOR + ", " +
                                " acessa_cliente_filial = " + CWB.strPARAM_WB_GRUPOS_ACESSA_CLIENTE_FILIAL + ", " +
                                " comissao_corretor = " + CWB.strPARAM_WB_GRUPOS_COMISSAO_CORRETOR + ", " +
                                " pagto_tipo_prod = " + CWB.strPARAM_WB_GRUPOS_PAGTO_TIPO_PROD + ", " +
                                " critica_dias_vig_apol = " + CWB.strPARAM_WB_GRUPOS_CRITICA_DIAS_VIG_APOL + ", " +
                                " pode_exportar_dados = " + CWB.strPARAM_WB_GRUPOS_PODE_EXPORTAR_DADOS + ", " +
                                " grupo_ramo = " + CWB.strPARAM_WB_GRUPOS_GRUPO_RAMO + ", " +
                                " todos_grupo_ramo = " + CWB.strPARAM_WB_GRUPOS_TODOS_GRUPO_RAMO + ", " +
                                " altera_comiss_corr_dt_efetiva = " + CWB.strPARAM_WB_GRUPOS_ALTERA_COMISS_CORR_DT_EFETIVA + ", " +
                                " altera_comiss_prod_dt_efetiva = " + CWB.strPARAM_WB_GRUPOS_ALTERA_COMISS_PROD_DT_EFETIVA + "  " +
                                  " WHERE grupo = " + CWB.strPARAM_WB_GRUPOS_GRUPO_DESTINO + " ";
                cmd.Parameters.Clear();
                cmd.Parameters.Add(CWB.paramWB_GRUPOS_TODOS_FILIAL).Value = drPermissoesGrupo.Rows[0]["todos_filial"].ToString();
                try
                {
                    if (!drPermissoesGrupo.Rows[0]["filial"].ToString().Equals(""))
                    {
                        cmd.Parameters.Add(CWB.paramWB_GRUPOS_FILIAL).Value = drPermissoesGrupo.Rows[0]["filial"].ToString();
                    }
                    else 
                    {
                        cmd.Parameters.Add(CWB.paramWB_GRUPOS_FILIAL).Value = DBNull.Value;
                    }
                    cmd.Parameters.Add(CWB.paramWB_GRUPOS_TODOS_CORRETOR).Value = drPermissoesGrupo.Rows[0]["todos_corretor"].ToString();
                    if (!drPermissoesGrupo.Rows[0]["corretor"].ToString().Equals(""))
                    {
                        cmd.Parameters.Add(CWB.paramWB_GRUPOS_CORRETOR).Value = drPermissoesGrupo.Rows[0]["corretor"].ToString();
                    }
                    else
                    {
                        cmd.Parameters.Add(CWB.paramWB_GRUPOS_CORRETOR).Value = DBNull.Value;
                    }
                    cmd.Parameters.Add(CWB.paramWB_GRUPOS_TODOS_GRUPO_PRODUTOR).Value = drPermissoesGrupo.Rows[0]["todos_grupo_produtor"].ToString();
                    if (!drPermissoesGrupo.Rows[0]["grupo_produtor"].ToString().Equals(""))
                    {
                        cmd.Parameters.Add(CWB.paramWB_GRUPOS_GRUPO_PRODUTOR).Value = drPermissoesGrupo.Rows[0]["grupo_produtor"].ToString();
                    }
                    else
                    {
                        cmd.Parameters.Add(CWB.paramWB_GRUPOS_GRUPO_PRODUTOR).Value = DBNull.Value;
                    }
                    cmd.Parameters.Add(CWB.paramWB_GRUPOS_ACESSA_CLIENTE_FILIAL).Value = drPermissoesGrupo.Rows[0]["acessa_cliente_filial"].ToString();
                    cmd.Parameters.Add(CWB.paramWB_GRUPOS_COMISSAO_CORRETOR).Value = drPermissoesGrupo.Rows[0]["comissao_corretor"].ToString();
                    cmd.Parameters.Add(CWB.paramWB_GRUPOS_PAGTO_TIPO_PROD).Value = drPermissoesGrupo.Rows[0]["pagto_tipo_prod"].ToString();
                    cmd.Parameters.Add(CWB.paramWB_GRUPOS_CRITICA_DIAS_VIG_APOL).Value = drPermissoesGrupo.Rows[0]["critica_dias_vig_apol"].ToString();
                    cmd.Parameters.Add(CWB.paramWB_GRUPOS_PODE_EXPORTAR_DADOS).Value = drPermissoesGrupo.Rows[0]["pode_exportar_dados"].ToString();
                    if (!drPermissoesGrupo.Rows[0]["grupo_ramo"].ToString().Equals(""))
                    {
                        cmd.Parameters.Add(CWB.paramWB_GRUPOS_GRUPO_RAMO).Value = drPermissoesGrupo.Rows[0]["grupo_ramo"].ToString();
                    }
                    else
                    {
                        cmd.Parameters.Add(CWB.paramWB_GRUPOS_GRUPO_RAMO).Value = DBNull.Value;
                    }
                    cmd.Parameters.Add(CWB.paramWB_GRUPOS_TODOS_GRUPO_RAMO).Value = drPermissoesGrupo.Rows[0]["todos_grupo_ramo"].ToString();
                    cmd.Parameters.Add(CWB.paramWB_GRUPOS_ALTERA_COMISS_CORR_DT_EFETIVA).Value = drPermissoesGrupo.Rows[0]["altera_comiss_corr_dt_efetiva"].ToString();
                    cmd.Parameters.Add(CWB.paramWB_GRUPOS_ALTERA_COMISS_PROD_DT_EFETIVA).Value = drPermissoesGrupo.Rows[0]["altera_comiss_prod_dt_efetiva"].ToString();
                    cmd.Parameters.Add(CWB.paramWB_GRUPOS_GRUPO_DESTINO).Value = gruposSelecionados_Destino;
                    cmd.Transaction = trn;
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Parameters.Clear();
                }
            }

            // Commit runs only after every step above has succeeded; the success text names both
            // groups taken from the dialog's drop-downs.
            trn.Commit();
            apresentarMensagensFeedbackCopiaAcessos(true, true, "Permissões de acesso do grupo " + DropCopiaAcessoDoGrupo.SelectedItem.Text + " copiados para o grupo " + DropCopiaAcessoParaGrupo.SelectedItem.Text + " com sucesso.");
        }
        catch
        {
            // Any exception from the steps above undoes every change made in this transaction.
            trn.Rollback();
            apresentarMensagensFeedbackCopiaAcessos(true, false, "Não foi possível copiar as permissões de acesso do grupo " + DropCopiaAcessoDoGrupo.SelectedItem.Text + " para o grupo " + DropCopiaAcessoParaGrupo.SelectedItem.Text + ".");
        }
        finally
        {
            UpdateProgressCopiarGrupo.Visible = false;
            cn.Close();
            cn.Dispose();
            // Reopening the modal in finally keeps the dialog on screen after the postback
            // whatever the outcome.
            ModalCopiarGrupo.Show();
        }
        //FIM COPIA
    }
    #endregion

    #region Visualizar Lista de Permissões de Acesso
    /// <summary>
    /// The administrator group, recognised by its display text, gets an alert instead of the
    /// permissions list dialog.
    /// </summary>
    protected void ImgBtVisualizar_Click(object sender, ImageClickEventArgs e)
    {
        apresentarMensagensFeedback(false);//Limpa e oculta as mensagens de sucesso e erro
        vDropGrupos_SelectedItem_Text = cTelveTro.protegerSqlInjection(DropGrupos.SelectedItem.Text);

        if (vDropGrupos_SelectedItem_Text.Equals(CWB.GRUPO_ADMINISTRADOR)) 
        {
            exibirMsgModalPopUp("O grupo Administrador possui acesso a todas as opções.");
            return;
        }

        ModalListarPermissoes.Show();
    }     

    protected void BtVisualizarListaPermissoes_Click(object sender, EventArgs e)
    { 
        System.Threading.Thread.Sleep(3000);
    }

    #endregion

    #region VISUALIZAÇÃO DA PÁGINA

    /// <summary>
    /// Builds the menu tree from the flat rows of getDtMenus: root rows have an empty cod_pai, and
    /// each level below is found with DataTable.Select on cod_pai, nested up to seven levels under
    /// a root. For each node it sets an icon from tipo_acesso and stores in ViewState, keyed by
    /// cod_menu, which radio list edits the node plus its current access letter. The save later
    /// reads one such entry for every menu row.
    /// </summary>
    protected void montaTreeViewMenu()
    {
        //Barra de Menus principal
        
        TreeViewMenus.Nodes.Clear();
        DataTable dtMenus = getDtMenus();

        //Menus principais
        foreach (DataRow rowPrincipal in dtMenus.Rows)
        {
            // getDtMenus stores every column as a string, so a NULL cod_pai arrives as an empty
            // string and marks a root menu.
            if (rowPrincipal["cod_pai"].ToString() == "")
            {
                TreeNode nodePrincipal = new TreeNode(rowPrincipal["descricao"].ToString(), rowPrincipal["cod_menu"].ToString());
                padraoNode(nodePrincipal);
                bool permite_consulta = rowPrincipal["permite_consulta"].ToString() == "S";

                // Root nodes only get an icon for "E" or "N" and always use the enable/disable
                // radio list, prefix "1".
                if (rowPrincipal["tipo_acesso"].ToString() == "E")
                {
                    colocaImagemHabilitadoNode(nodePrincipal);
                }
                else if (rowPrincipal["tipo_acesso"].ToString() == "N")
                {
                    colocaImagemDesabilitadoNode(nodePrincipal);
                }
                
                criaRadioButtonListHabilitaDesabilita(rowPrincipal["cod_menu"].ToString(), rowPrincipal["tipo_acesso"].ToString());

                // The filter compares text columns, so cod_menu values are quoted; each node's
                // children are found by scanning the whole table again.
                DataRow[] rows_filhos_1 = dtMenus.Select("cod_pai = '" + rowPrincipal["cod_menu"].ToString() + "'");
                foreach (DataRow row_filho1 in rows_filhos_1)
                {
                    TreeNode node_filho1 = new TreeNode(row_filho1["descricao"].ToString(), row_filho1["cod_menu"].ToString());
                    padraoNode(node_filho1);

                    // Below the root, "E" and "T" both show the enabled icon, "C" the query-only
                    // icon and "N" the disabled icon.
                    if (row_filho1["tipo_acesso"].ToString() == "E" || row_filho1["tipo_acesso"].ToString() == "T")
                    {
                        colocaImagemHabilitadoNode(node_filho1);
                    }
                    else if (row_filho1["tipo_acesso"].ToString() == "C")
                    {
                        colocaImagemConsultaNode(node_filho1);
                    }
                    else if (row_filho1["tipo_acesso"].ToString() == "N")
                    {
                        colocaImagemDesabilitadoNode(node_filho1);
                    }

                    DataRow[] rows_filhos_2 = dtMenus.Select("cod_pai = '" + row_filho1["cod_menu"].ToString() + "'");

                    // Nodes with children are edited through the enable/disable list; leaves get
                    // the total/none list, or the one that also offers query-only when
                    // permite_consulta is "S".
                    verificaQualRadioButtonListCria(rows_filhos_2, row_filho1);

                    foreach (DataRow row_filho2 in rows_filhos_2)
                    {
                        TreeNode node_filho2 = new TreeNode(row_filho2["descricao"].ToString(), row_filho2["cod_menu"].ToString());
                        padraoNode(node_filho2);

                        if (row_filho2["tipo_acesso"].ToString() == "E" || row_filho2["tipo_acesso"].ToString() == "T")
                        {
                            colocaImagemHabilitadoNode(node_filho2);
                        }
                        else if (row_filho2["tipo_acesso"].ToString() == "C")
                        {
                            colocaImagemConsultaNode(node_filho2);
                        }
                        else if (row_filho2["tipo_acesso"].ToString() == "N")
                        {
                            colocaImagemDesabilitadoNode(node_filho2);
                        }

                        DataRow[] rows_filhos_3 = dtMenus.Select("cod_pai = '" + row_filho2["cod_menu"].ToString() + "'");

                        verificaQualRadioButtonListCria(rows_filhos_3, row_filho2);

                        foreach (DataRow row_filho3 in rows_filhos_3)
                        {
                            TreeNode node_filho3 = new TreeNode(row_filho3["descricao"].ToString(), row_filho3["cod_menu"].ToString());
                            padraoNode(node_filho3);

                            if (row_filho3["tipo_acesso"].ToString() == "E" || row_filho3["tipo_acesso"].ToString() == "T")
                            {
                                colocaImagemHabilitadoNode(node_filho3);
                            }
                            else if (row_filho3["tipo_acesso"].ToString() == "C")
                            {
                                colocaImagemConsultaNode(node_filho3);
                            }
                            else if (row_filho3["tipo_acesso"].ToString() == "N")
                            {
                                colocaImagemDesabilitadoNode(node_filho3);
                            }

                            DataRow[] rows_filhos_4 = dtMenus.Select("cod_pai = '" + row_filho3["cod_menu"].ToString() + "'");

                            verificaQualRadioButtonListCria(rows_filhos_4, row_filho3);

                            foreach (DataRow row_filho4 in rows_filhos_4)
                            {
                                TreeNode node_filho4 = new TreeNode(row_filho4["descricao"].ToString(), row_filho4["cod_menu"].ToString());
                                padraoNode(node_filho4);
                                
                                if (row_filho4["tipo_acesso"].ToString() == "E" || row_filho4["tipo_acesso"].ToString() == "T")
                                {
                                    colocaImagemHabilitadoNode(node_filho4);
                                }
                                else if (row_filho4["tipo_acesso"].ToString() == "C")
                                {
                                    colocaImagemConsultaNode(node_filho4);
                                }
                                else if (row_filho4["tipo_acesso"].ToString() == "N")
                                {
                                    colocaImagemDesabilitadoNode(node_filho4);
                                }

                                DataRow[] rows_filhos_5 = dtMenus.Select("cod_pai = '" + row_filho4["cod_menu"].ToString() + "'");

                                verificaQualRadioButtonListCria(rows_filhos_5, row_filho4);

                                foreach (DataRow row_filho5 in rows_filhos_5)
                                {
                                    TreeNode node_filho5 = new TreeNode(row_filho5["descricao"].ToString(), row_filho5["cod_menu"].ToString());
                                    padraoNode(node_filho5);

                                    if (row_filho5["tipo_acesso"].ToString() == "E" || row_filho5["tipo_acesso"].ToString() == "T")
                                    {
                                        colocaImagemHabilitadoNode(node_filho5);
                                    }
                                    else if (row_filho5["tipo_acesso"].ToString() == "C")
                                    {
                                        colocaImagemConsultaNode(node_filho5);
                                    }
                                    else if (row_filho5["tipo_acesso"].ToString() == "N")
                                    {
                                        colocaImagemDesabilitadoNode(node_filho5);
                                    }

                                    DataRow[] rows_filhos_6 = dtMenus.Select("cod_pai = '" + row_filho5["cod_menu"].ToString() + "'");

                                    verificaQualRadioButtonListCria(rows_filhos_6, row_filho5);

                                    foreach (DataRow row_filho6 in rows_filhos_6)
                                    {
                                        TreeNode node_filho6 = new TreeNode(row_filho6["descricao"].ToString(), row_filho6["cod_menu"].ToString());
                                        padraoNode(node_filho6);

                                        if (row_filho6["tipo_acesso"].ToString() == "E" || row_filho6["tipo_acesso"].ToString() == "T")
                                        {
                                            colocaImagemHabilitadoNode(node_filho6);
                                        }
                                        else if (row_filho6["tipo_acesso"].ToString() == "C")
                                        {
                                            colocaImagemConsultaNode(node_filho6);
                                        }
                                        else if (row_filho6["tipo_acesso"].ToString() == "N")
                                        {
                                            colocaImagemDesabilitadoNode(node_filho6);
                                        }

                                        DataRow[] rows_filhos_7 = dtMenus.Select("cod_pai = '" + row_filho6["cod_menu"].ToString() + "'");

                                        verificaQualRadioButtonListCria(rows_filhos_7, row_filho6);

                                        foreach (DataRow row_filho7 in rows_filhos_7)
                                        {
                                            TreeNode node_filho7 = new TreeNode(row_filho7["descricao"].ToString(), row_filho7["cod_menu"].ToString());
                                            padraoNode(node_filho7);

                                            // At the deepest level no children are looked up, so
                                            // these nodes are always handled as leaves.
                                            permite_consulta = row_filho7["permite_consulta"].ToString() == "S";

                                            if (row_filho7["tipo_acesso"].ToString() == "E" || row_filho7["tipo_acesso"].ToString() == "T")
                                            {
                                                colocaImagemHabilitadoNode(node_filho7);
                                            }
                                            else if (row_filho7["tipo_acesso"].ToString() == "C")
                                            {
                                                colocaImagemConsultaNode(node_filho7);
                                            }
                                            else if (row_filho7["tipo_acesso"].ToString() == "N")
                                            {
                                                colocaImagemDesabilitadoNode(node_filho7);
                                            }

                                            criaRadioButtonListTotalNenhum(row_filho7["cod_menu"].ToString(), permite_consulta, row_filho7["tipo_acesso"].ToString());

                                            node_filho6.ChildNodes.Add(node_filho7);
                                        }
                                        node_filho5.ChildNodes.Add(node_filho6);
                                    }
                                    node_filho4.ChildNodes.Add(node_filho5);
                                }
                                node_filho3.ChildNodes.Add(node_filho4);
                            }
                            node_filho2.ChildNodes.Add(node_filho3);
                        }
                        node_filho1.ChildNodes.Add(node_filho2);
                    }
                    nodePrincipal.ChildNodes.Add(node_filho1);
                }
                TreeViewMenus.Nodes.Add(nodePrincipal);
            }
        }

        // The first root is selected in code and the selection handler is called directly, so the
        // label, icon and radio list match it in the same request; an empty tree makes Nodes[0]
        // throw.
        rblTelasAcessos1.Visible = true;
        TreeViewMenus.Nodes[0].Select();
        TreeViewMenus_SelectedNodeChanged(TreeViewMenus, new EventArgs());
    }
    
    /// <summary>
    /// Example: a node with cod_menu 40, tipo_acesso "T", no children and permite_consulta "S" gets
    /// ViewState["40"] = "3T"; with children it would get "1T".
    /// </summary>
    protected void verificaQualRadioButtonListCria(DataRow[] row_filhos, DataRow row)
    {
        bool permite_consulta = row["permite_consulta"].ToString() == "S";

        if (row_filhos.Count() > 0)
        {
            criaRadioButtonListHabilitaDesabilita(row["cod_menu"].ToString(), row["tipo_acesso"].ToString());
        }
        else 
        {
            criaRadioButtonListTotalNenhum(row["cod_menu"].ToString(), permite_consulta, row["tipo_acesso"].ToString());
        }
    }

    /// <summary>
    /// Nodes select on click, which raises SelectedNodeChanged, and start collapsed.
    /// </summary>
    protected void padraoNode(TreeNode node)
    {
        node.SelectAction = TreeNodeSelectAction.Select;
        node.Collapse();
    }

    protected void colocaImagemHabilitadoNode(TreeNode node)
    {
        node.ImageUrl = "~/Imagens/ok2.png";
    }

    protected void colocaImagemDesabilitadoNode(TreeNode node)
    {
        node.ImageUrl = "~/Imagens/cancela_pq.png";
    }

    protected void colocaImagemConsultaNode(TreeNode node)
    {
        node.ImageUrl = "~/Imagens/search_pq.png";
    }

    /// <summary>
    /// ViewState value format: one digit naming the radio list (1 enable/disable, 2 total/none, 3
    /// total/none/query) followed by the access letter. TreeViewMenus_SelectedNodeChanged splits it
    /// again, and ImgBtSalvar_Click saves only the part after the digit.
    /// </summary>
    protected void criaRadioButtonListHabilitaDesabilita(string id, string permissao)
    {
        ViewState[id] = "1" + permissao;
    }

    /// <summary>
    /// Leaves get "3" when query-only access is allowed for the menu and "2" otherwise.
    /// </summary>
    protected void criaRadioButtonListTotalNenhum(string id, bool tem_consulta, string permissao)
    {
        if (!tem_consulta)
        {
            ViewState[id] = "2" + permissao;
        }
        else
        {
            ViewState[id] = "3" + permissao;
        }
    }

    /// <summary>
    /// Shows the selected node's text and icon, then reads its ViewState entry: the first character
    /// picks which rblTelasAcessos list becomes the only visible control in PanelTelasAcessos, and
    /// the rest picks the item to select. Example: "3C" shows rblTelasAcessos3 with "C" selected,
    /// and "1T" shows rblTelasAcessos1 with "H" selected. Combinations not listed, such as "2C",
    /// leave that list's previous selection as it was.
    /// </summary>
    protected void TreeViewMenus_SelectedNodeChanged(object sender, EventArgs e)
    {
        TreeView treeViewMenus = sender as TreeView;

        LblTelasMenuSelecionado.Text = treeViewMenus.SelectedNode.Text;
        ImgTelasMenuSelecionado.ImageUrl = treeViewMenus.SelectedNode.ImageUrl;

        // The ViewState key comes from the TreeViewMenus field while text and icon come from
        // sender; montaTreeViewMenu passes that same tree as sender.
        string permissao = ViewState[TreeViewMenus.SelectedValue].ToString().Substring(1);
        string vRadioButtonSelecionado = ViewState[TreeViewMenus.SelectedValue].ToString().Substring(0, 1);

        // All child controls are hidden first so exactly one radio list stays visible; FindControl
        // returns null for a digit without a matching list, and the next line would then throw.
        foreach (Control i in PanelTelasAcessos.Controls)
        {
            i.Visible = false;
        }
        RadioButtonList vrblTelasAcessos = (RadioButtonList)PanelTelasAcessos.FindControl("rblTelasAcessos" + vRadioButtonSelecionado);
        vrblTelasAcessos.Visible = true;

        if ((vRadioButtonSelecionado == "1") && (permissao == "T" || permissao == "E"))
        {
            vrblTelasAcessos.ClearSelection();
            vrblTelasAcessos.Items.FindByValue("H").Selected = true;
        }
        else if ((vRadioButtonSelecionado == "1") && (permissao == "N"))
        {
            vrblTelasAcessos.ClearSelection();
            vrblTelasAcessos.Items.FindByValue("D").Selected = true;
        }
        else if ((vRadioButtonSelecionado == "2") && (permissao == "T" || permissao == "E"))
        {
            vrblTelasAcessos.ClearSelection();
            vrblTelasAcessos.Items.FindByValue("T").Selected = true;
        }
        else if ((vRadioButtonSelecionado == "2") && (permissao == "N"))
        {
            vrblTelasAcessos.ClearSelection();
            vrblTelasAcessos.Items.FindByValue("N").Selected = true;
        }
        else if ((vRadioButtonSelecionado == "3") && (permissao == "T" || permissao == "E"))
        {
            vrblTelasAcessos.ClearSelection();
            vrblTelasAcessos.Items.FindByValue("T").Selected = true;
        }
        else if ((vRadioButtonSelecionado == "3") && (permissao == "N"))
        {
            vrblTelasAcessos.ClearSelection();
            vrblTelasAcessos.Items.FindByValue("N").Selected = true;
        }
        else if ((vRadioButtonSelecionado == "3") && (permissao == "C"))
        {
            vrblTelasAcessos.ClearSelection();
            vrblTelasAcessos.Items.FindByValue("C").Selected = true;
        }
    }

    /// <summary>
    /// Reloads every permission for the newly selected group after clearing the Session lists,
    /// dropping any unsaved ViewState values of the previous group. The confirm extender on the
    /// copy button is enabled only while the administrator group is selected.
    /// </summary>
    protected void DropGrupos_SelectedIndexChanged(object sender, EventArgs e)
    {
        apresentarMensagensFeedback(false);//Limpa e oculta as mensagens de sucesso e erro
        vDropGrupos_SelectedItem_Text = cTelveTro.protegerSqlInjection(this.DropGrupos.SelectedItem.Text);
        //Inicializa objetos e variáveis de Session e ViewState
        inicializaObjetosVariaveisSessionViewState();
        carregarPermissoesAcessosGrupos();

        if (vDropGrupos_SelectedItem_Text.Equals(CWB.GRUPO_ADMINISTRADOR))
        {
            ConfirmButtonExtenderCopiarGrupoADM.Enabled = true;
        }
        else 
        {
            ConfirmButtonExtenderCopiarGrupoADM.Enabled = false; 
        }
    }
    
    /// <summary>
    /// Enabling stores "1E"; disabling stores "1N", collapses the node and cascades "N" to all its
    /// descendants, keeping each descendant's radio-list digit. Enabling does not change the
    /// descendants.
    /// </summary>
    protected void rblTelasAcessos1_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (rblTelasAcessos1.SelectedValue == "H")
        {
            TreeView arvore = TreeViewMenus;
            TreeNode noSelecionado = TreeViewMenus.SelectedNode;

            colocaImagemHabilitadoNode(noSelecionado);
            ViewState[arvore.SelectedValue] = "1E";
        }
        else
        {
            TreeView arvore = TreeViewMenus;
            TreeNode noSelecionado = TreeViewMenus.SelectedNode;

            colocaImagemDesabilitadoNode(noSelecionado);
            ViewState[arvore.SelectedValue] = "1N";

            noSelecionado.CollapseAll();
            // Example: disabling a parent whose children hold "3T" and "2T" leaves them as "3N"
            // and "2N".
            desabilitaAcessosNosFilhos(noSelecionado);
        }
    }

    /// <summary>
    /// Total stores "2T" and anything else "2N"; no cascade is needed because nodes with prefix 2
    /// have no children in the tree.
    /// </summary>
    protected void rblTelasAcessos2_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (rblTelasAcessos2.SelectedValue == "T")
        {
            TreeView arvore = TreeViewMenus;
            TreeNode noSelecionado = TreeViewMenus.SelectedNode;

            colocaImagemHabilitadoNode(noSelecionado);
            ViewState[arvore.SelectedValue] = "2T";
        }
        else
        {
            TreeView arvore = TreeViewMenus;
            TreeNode noSelecionado = TreeViewMenus.SelectedNode;

            colocaImagemDesabilitadoNode(noSelecionado);
            ViewState[arvore.SelectedValue] = "2N";
        }
    }

    /// <summary>
    /// Three-way choice: "T", "N", or otherwise query-only, stored as "3C" with the search icon.
    /// </summary>
    protected void rblTelasAcessos3_SelectedIndexChanged(object sender, EventArgs e)
    {
        if (rblTelasAcessos3.SelectedValue == "T")
        {
            TreeView arvore = TreeViewMenus;
            TreeNode noSelecionado = TreeViewMenus.SelectedNode;

            colocaImagemHabilitadoNode(noSelecionado);
            ViewState[arvore.SelectedValue] = "3T";
        }
        else if (rblTelasAcessos3.SelectedValue == "N")
        {
            TreeView arvore = TreeViewMenus;
            TreeNode noSelecionado = TreeViewMenus.SelectedNode;

            colocaImagemDesabilitadoNode(noSelecionado);
            ViewState[arvore.SelectedValue] = "3N";
        }
        else
        {
            TreeView arvore = TreeViewMenus;
            TreeNode noSelecionado = TreeViewMenus.SelectedNode;

            colocaImagemConsultaNode(noSelecionado);
            ViewState[arvore.SelectedValue] = "3C";
        }
    }

    /// <summary>
    /// Depth-first walk over the tree's child nodes that sets the disabled icon and replaces the
    /// access letter of each node's ViewState entry with "N". Returns true when it completes; any
    /// failure, such as a node with no ViewState entry, is rethrown with the message prefix.
    /// </summary>
    private bool desabilitaAcessosNosFilhos(TreeNode noPai)
    {
        try 
        {
            if (noPai.ChildNodes.Count > 0) 
            {
                foreach (TreeNode noFilho in noPai.ChildNodes)
                {
                    colocaImagemDesabilitadoNode(noFilho);
                    ViewState[noFilho.Value] = ViewState[noFilho.Value].ToString().Substring(0, 1) + "N";
                    desabilitaAcessosNosFilhos(noFilho);
                }
            }
            return true;
        }
        catch (Exception Ex)
        {
            throw new Exception("Não foi possível desabilitar os nós filhos. Erro: " + Ex.Message);
        }
    } 

    /// <summary>
    /// Group value "1" is treated as the administrator and cannot be edited; any other group
    /// switches the page to edit mode.
    /// </summary>
    protected void ImgBtAlterar_Click(object sender, ImageClickEventArgs e)
    {
        apresentarMensagensFeedback(false);//Limpa e oculta as mensagens de sucesso e erro
        vDropGrupos_SelectedValue = cTelveTro.protegerSqlInjection(DropGrupos.SelectedValue);

        if (vDropGrupos_SelectedValue == "1")
        {
            ModalPopupExtender ModalAlert = (ModalPopupExtender)Page.Master.FindControl("ModalAlert");
            Panel PlAlert = (Panel)Page.Master.FindControl("PlAlert");
            Label LblTextoAlert = (Label)Page.Master.FindControl("LblTextoAlert");
            LblTextoAlert.Text = "O Grupo Administrador não pode ser alterado!";
            PlAlert.Style.Add("opacity", "1.0");
            ModalAlert.Show();
        }
        else 
        {
            formataPaginaConformeStatus(true);
        }        
    }
    
    /// <summary>
    /// Saves the edited state of the selected group. It validates the branch and broker selections
    /// and then, in one ReadCommitted transaction, updates acessos_grupos from the menu ViewState
    /// entries, refreshes and saves the option entries, replaces grupos_filiais and
    /// grupos_corretores from the Session lists, and saves the advanced flags through
    /// CGrupo.setGruposPermissoes. On any error it shows a failure message and reloads the stored
    /// permissions; the page returns to read-only mode in every case.
    /// </summary>
    protected void ImgBtSalvar_Click(object sender, ImageClickEventArgs e)
    {
        try
        {
            #region Captura dos valores selecionados na MultiSeleção e ViewState
            vSelecionaModalFILIAL_LinkButtonEscolhido_Text = cTelveTro.protegerSqlInjection(SelecionaModalFILIAL.LinkButtonEscolhido.Text);
            vSelecionaModalCORRETOR_LinkButtonEscolhido_Text = cTelveTro.protegerSqlInjection(SelecionaModalCORRETOR.LinkButtonEscolhido.Text);
            
            // These casts read the Codigo lists built by montaOpcoesAvancado; a Session key that
            // was removed and not rebuilt gives null.
            listaFiliaisSelecionadas = (ArrayList)Session[CWB.SESSION_KEY_LISTA_FILIAIS_SELECIONADAS];
            listaCorretoresSelecionados = (ArrayList)Session[CWB.SESSION_KEY_LISTA_CORRETORES_SELECIONADOS];
            #endregion

            if (!camposObrigatoriosPreenchidos())
                return;

            // A chosen default branch must be one of the selected branches while "all branches" is
            // off; the link text carries the branch Codigo, the same form kept in the Session
            // list. Returning here still runs the outer finally, so a failed check also leaves
            // edit mode.
            if (!vSelecionaModalFILIAL_LinkButtonEscolhido_Text.Equals("_____"))
            {
                if ((this.ViewState["todos_filial"].ToString().Equals("N")) &&(!listaFiliaisSelecionadas.Contains(vSelecionaModalFILIAL_LinkButtonEscolhido_Text)))
                {
                    ModalPopupExtender ModalAlert = (ModalPopupExtender)Page.Master.FindControl("ModalAlert");
                    Label LblTextoAlert = (Label)Page.Master.FindControl("LblTextoAlert");
                    LblTextoAlert.Text = "A Filial Default " + SelecionaModalFILIAL.LabelEscolhido.Text + " não foi previamente selecionada.";
                    ModalAlert.Show();
                    return;
                }
            }

            // Same rule for the default broker against the selected broker codes.
            if (!vSelecionaModalCORRETOR_LinkButtonEscolhido_Text.Equals("_____"))
            {
                if ((this.ViewState["todos_corretor"].ToString().Equals("N")) && (!listaCorretoresSelecionados.Contains(vSelecionaModalCORRETOR_LinkButtonEscolhido_Text)))
                {
                    ModalPopupExtender ModalAlert = (ModalPopupExtender)Page.Master.FindControl("ModalAlert");
                    Label LblTextoAlert = (Label)Page.Master.FindControl("LblTextoAlert");
                    LblTextoAlert.Text = "O Corretor Default "+ SelecionaModalCORRETOR.LabelEscolhido.Text + " não foi previamente selecionado.";
                    ModalAlert.Show();
                    return;
                }
            }

            // This connection is opened once and passed with the transaction to every
            // atualizaTipoAcesso call, so all writes share it.
            SqlConnection cn = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
            try
            {
                cn.Open();
                string sql;
                // getDtMenus runs before the transaction begins and uses its own connection.
                DataTable dt = getDtMenus();

                SqlTransaction trn = cn.BeginTransaction(IsolationLevel.ReadCommitted);
                try
                {
                    //INICIO - CONFIGURA ACESSOS DE CADA MENU
                    SqlParameter parm = null;
                    List<SqlParameter> lsParams = new List<SqlParameter>();

                    vDropGrupos_SelectedValue = cTelveTro.protegerSqlInjection(DropGrupos.SelectedValue);
                    foreach (DataRow r in dt.Rows)
                    {
                        // Substring(1) drops the radio-list digit, so "3C" saves "C"; every menu
                        // row needs the ViewState entry written by montaTreeViewMenu.
                        string tipoAcessoMenu = this.ViewState[r["cod_menu"].ToString()].ToString().Substring(1);
                        sql = "UPDATE acessos_grupos set tipo_acesso = @pTipoAcesso" +
                                        " WHERE cod_menu = @pCodMenu" + 
                                        " and grupo = " + CWB.strPARAM_WB_ACESSOS_GRUPOS_GRUPO;
                        // The CWB group parameter is added again for each row; atualizaTipoAcesso
                        // clears the command's parameters in its finally, which frees the
                        // parameter for the next command.
                        parm = CWB.paramWB_ACESSOS_GRUPOS_GRUPO;
                        parm.Value = vDropGrupos_SelectedValue; 
                        lsParams.Add(parm);
                        lsParams.Add(new SqlParameter("@pTipoAcesso", tipoAcessoMenu));
                        lsParams.Add(new SqlParameter("@pCodMenu", r["cod_menu"].ToString()));
                        try
                        {
                            atualizaTipoAcesso(sql, lsParams, cn, trn);
                        }
                        finally 
                        {
                            lsParams.Clear();
                            parm = null;
                        }
                    }
                    //FIM - CONFIGURA ACESSOS DE CADA MENU

                    //INÍCIO - CONFIGURA ACESOS AS OPÇÕES
                    atualizaTipoAcessoTelasOpcoes();

                    // The option entries were refreshed from the checkbox and radio lists just
                    // above; with no filters getDtOpcoesEAcessos returns every option of the
                    // group, and each needs an "opcoes" entry.
                    dt = getDtOpcoesEAcessos();
                    foreach (DataRow r in dt.Rows)
                    {
                        string tipoAcessoOpcao = this.ViewState["opcoes" + r["op_cod"].ToString()].ToString();
                        sql = "UPDATE acessos_opcoes set ao_tipo_acesso = @pTipoAcesso" +
                                        " WHERE op_cod = @pOpCod" + 
                                        " and grupo = " + CWB.strPARAM_WB_ACESSOS_OPCOES_GRUPO + " and codigo_sistema = 1 ";
                        lsParams.Clear();
                        parm = CWB.paramWB_ACESSOS_OPCOES_GRUPO;
                        parm.Value = vDropGrupos_SelectedValue;
                        lsParams.Add(parm);
                        lsParams.Add(new SqlParameter("@pTipoAcesso", tipoAcessoOpcao));
                        lsParams.Add(new SqlParameter("@pOpCod", r["op_cod"].ToString()));
                        try
                        {
                            atualizaTipoAcesso(sql, lsParams, cn, trn);
                        }
                        finally
                        {
                            lsParams.Clear();
                            parm = null;
                        }
                    }
                    //FIM - - CONFIGURA ACESOS AS OPÇÕES

                    //INÍCIO - DEMAIS OPÇÕES
                    #region Decidindo o que fazer com as informações da multi-seleção
                    sql = "DELETE FROM grupos_filiais where grupo = " + CWB.strPARAM_WB_GRUPOS_FILIAIS_GRUPO + " ";
                    // The group's branch rows are always deleted; new rows are inserted only while
                    // "all branches" is off, so with it on the group keeps no branch rows.
                    lsParams.Clear();
                    parm = CWB.paramWB_GRUPOS_FILIAIS_GRUPO;
                    parm.Value = vDropGrupos_SelectedValue;
                    lsParams.Add(parm);
                    try
                    {
                        atualizaTipoAcesso(sql, lsParams, cn, trn);
                    }
                    finally
                    {
                        lsParams.Clear();
                        parm = null;
                    }
                    if (this.ViewState["todos_filial"].ToString().Equals("N"))
                    {
                        foreach (String s in listaFiliaisSelecionadas)
                        {
                            CFilial objFilial = new CFilial(Application["CS"].ToString());
                            sql = "INSERT INTO grupos_filiais (filial, grupo) VALUES (" + CWB.strPARAM_WB_GRUPOS_FILIAIS_FILIAL + " , " + CWB.strPARAM_WB_GRUPOS_FILIAIS_GRUPO + ")";
                            lsParams.Clear();
                            parm = CWB.paramWB_GRUPOS_FILIAIS_GRUPO;
                            parm.Value = vDropGrupos_SelectedValue;
                            lsParams.Add(parm);
                            try
                            {
                                parm = CWB.paramWB_GRUPOS_FILIAIS_FILIAL;
                                // The Session list holds Codigo values, so each is converted back
                                // to its internal code before the insert.
                                parm.Value = objFilial.getCodigoInterno(cTelveTro.protegerSqlInjection(s));
                                lsParams.Add(parm);
                                atualizaTipoAcesso(sql, lsParams, cn, trn);
                            }
                            finally 
                            {
                                lsParams.Clear();
                                parm = null;
                            }
                        }
                    }
                    vSelecionaModalFILIAL_LabelCodigoInterno_Text = cTelveTro.protegerSqlInjection(SelecionaModalFILIAL.LabelCodigoInterno.Text);

                    sql = "DELETE FROM grupos_corretores where grupo = " + CWB.strPARAM_WB_GRUPOS_CORRETORES_GRUPO + " ";
                    lsParams.Clear();
                    parm = CWB.paramWB_GRUPOS_CORRETORES_GRUPO;
                    parm.Value = vDropGrupos_SelectedValue;
                    lsParams.Add(parm);
                    try
                    {
                        atualizaTipoAcesso(sql, lsParams, cn, trn);
                    }
                    finally 
                    {
                        lsParams.Clear();
                        parm = null;
                    }
                    if (this.ViewState["todos_corretor"].ToString().Equals("N"))
                    {
                        foreach (String s in listaCorretoresSelecionados)
                        {
                            CCorretor objCorretor = new CCorretor(Application["CS"].ToString());
                            sql = "INSERT INTO grupos_corretores (corretor, grupo) VALUES (" + CWB.strPARAM_WB_GRUPOS_CORRETORES_CORRETOR + " , " + CWB.strPARAM_WB_GRUPOS_CORRETORES_GRUPO + ")";
                            lsParams.Clear();
                            parm = CWB.paramWB_GRUPOS_CORRETORES_GRUPO;
                            parm.Value = vDropGrupos_SelectedValue;
                            lsParams.Add(parm);
                            try
                            {
                                parm = CWB.paramWB_GRUPOS_CORRETORES_CORRETOR;
                                parm.Value = objCorretor.getCodigoInterno(cTelveTro.protegerSqlInjection(s));
                                lsParams.Add(parm);
                                atualizaTipoAcesso(sql, lsParams, cn, trn);
                            }
                            finally
                            {
                                lsParams.Clear();
                                parm = null;
                            }
                        }
                    }
                    vSelecionaModalCORRETOR_LabelCodigoInterno_Text = cTelveTro.protegerSqlInjection(SelecionaModalCORRETOR.LabelCodigoInterno.Text);              
                    #endregion
                    vSelecionaModalGrupoProdutor_LabelCodigoInterno_Text = cTelveTro.protegerSqlInjection(SelecionaModalGrupoProdutor.LabelCodigoInterno.Text);
                    vSelecionaModalGrupoRamo_LabelCodigoInterno_Text = cTelveTro.protegerSqlInjection(SelecionaModalGrupoRamo.LabelCodigoInterno.Text);
                    // A "_____" placeholder in the producer-group or branch-group label is sent as
                    // an empty string; the call receives the open connection and transaction, so
                    // it commits or rolls back with the rest.
                    CGrupo.setGruposPermissoes(Convert.ToInt32(vDropGrupos_SelectedValue),
                                                this.ViewState["todos_filial"].ToString(),
                                                vSelecionaModalFILIAL_LabelCodigoInterno_Text,
                                                this.ViewState["todos_corretor"].ToString(),
                                                vSelecionaModalCORRETOR_LabelCodigoInterno_Text,
                                                this.ViewState["todos_grupo_produtor"].ToString(),
                                                (!SelecionaModalGrupoProdutor.LabelCodigoInterno.Text.Equals("_____")) ? vSelecionaModalGrupoProdutor_LabelCodigoInterno_Text : "",
                                                this.ViewState["pagto_tipo_prod"].ToString(),
                                                this.ViewState["comissao_corretor"].ToString(),
                                                (!SelecionaModalGrupoRamo.LabelCodigoInterno.Text.Equals("_____")) ? vSelecionaModalGrupoRamo_LabelCodigoInterno_Text : "",
                                                this.ViewState["todos_grupo_ramo"].ToString(),                                            
                                                this.ViewState["acessa_cliente_filial"].ToString(),
                                                this.ViewState["critica_dias_vig_apol"].ToString(),
                                                this.ViewState["pode_exportar_dados"].ToString(),
                                                this.ViewState["altera_comiss_corr_dt_efetiva"].ToString(),   
                                                this.ViewState["altera_comiss_prod_dt_efetiva"].ToString(),                                             
                                                cn,
                                                trn);
                    //FIM - - DEMAIS OPÇÕES

                    trn.Commit();
                }
                catch (Exception Ex)
                {
                    // Rolling back undoes the menu, option, branch, broker and flag writes
                    // together; the rethrow reaches the outer catch, which shows the error.
                    trn.Rollback();
                    throw Ex;
                }
            }
            finally
            {
                cn.Close();
                cn.Dispose();
            }
            apresentarMensagensFeedback(true, true, "Os acessos do grupo " + DropGrupos.SelectedItem.Text + " foram alteradas com sucesso.");
        }
        catch
        {
            // Reloading replaces the unsaved ViewState and Session state with what is stored for
            // the group.
            apresentarMensagensFeedback(true, false, "Não foi possível alterar as permissões de acesso do grupo " + DropGrupos.SelectedItem.Text);
            carregarPermissoesAcessosGrupos();
        }
        finally
        {
            // Runs after success, after failure and after the early returns of validation.
            formataPaginaConformeStatus(false);
        }
    }

    /// <summary>
    /// Switches between read-only (false) and edit (true) mode: it swaps Alterar and Copiar for
    /// Salvar and Cancelar, enables the radio lists and all permission controls, and locks
    /// DropGrupos while editing so the group cannot change under unsaved values. Read-only mode
    /// also hides rblTelasAcessos2 and 3, leaving rblTelasAcessos1 visible.
    /// </summary>
    protected void formataPaginaConformeStatus(bool argStatusEdicao)
    {
        if (argStatusEdicao == false)
        {
            CBotao.habilitaImageButton(ImgBtAlterar);
            CBotao.habilitaImageButton(ImgBtCopiarGrupo);
            CBotao.desabilitaImageButton(ImgBtSalvar);
            CBotao.desabilitaImageButton(ImgBtCancelar);
            rblTelasAcessos2.Visible = false;
            rblTelasAcessos3.Visible = false;
        }
        else
        {
            CBotao.desabilitaImageButton(ImgBtAlterar);
            CBotao.desabilitaImageButton(ImgBtCopiarGrupo);
            CBotao.habilitaImageButton(ImgBtSalvar);
            CBotao.habilitaImageButton(ImgBtCancelar);
        }

        rblTelasAcessos1.Visible = true;
        rblTelasAcessos1.Enabled = argStatusEdicao;
        rblTelasAcessos2.Enabled = argStatusEdicao;
        rblTelasAcessos3.Enabled = argStatusEdicao;
        habilitaDesabilitaControles(argStatusEdicao);
        DropGrupos.Enabled = !argStatusEdicao;
    }
    
    /// <summary>
    /// Discards edits by reloading the stored permissions; the notice is shown in the success
    /// label.
    /// </summary>
    protected void ImgBtCancelar_Click(object sender, ImageClickEventArgs e)
    {
        //Exibe mensagem de sucesso
        apresentarMensagensFeedback(true, true, "Permissões de acesso do grupo " + DropGrupos.SelectedItem.Text + " não foram alterados.");

        formataPaginaConformeStatus(false);
        carregarPermissoesAcessosGrupos();     
    }
    #endregion

    #region BASES DE DADOS

    #region update e query

    /// <summary>
    /// Runs one non-query command with the given parameters. With a connection passed in, it uses
    /// that connection and the transaction if given, and leaves the connection open; otherwise it
    /// opens its own and closes it in finally. Parameters are cleared in finally so the
    /// SqlParameter objects can join the next command. Any error is rethrown with a menu access
    /// message, whatever table the statement touches.
    /// </summary>
    public bool atualizaTipoAcesso(string sql, List<SqlParameter> argParametros = null, SqlConnection conexao = null, SqlTransaction transacao = null)
    {
        SqlConnection cn = new SqlConnection(Application["CS"].ToString());
        try
        {
            if (conexao != null)
            {
                cn = conexao;
            }
            else
            {
                cn.Open();
            }
            using (SqlCommand cmd = new SqlCommand(sql, cn))
            {
                try
                {
                    if (argParametros != null)
                    {
                        cmd.Parameters.Clear();
                        foreach (SqlParameter p in argParametros)
                        {
                            cmd.Parameters.Add(p);
                        }
                    }
                    if (transacao != null)
                    {
                        cmd.Transaction = transacao;
                    }
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Parameters.Clear();
                }
            }
            return true;
        }
        catch (Exception Ex)
        {
            throw new Exception("Não foi possível alterar o tipo de acesso do menu. Erro: " + Ex.Message);
        }
        finally
        {
            // Only a connection opened here is closed; the caller's connection stays open for the
            // rest of its transaction.
            if (conexao == null)
            {
                if (cn.State == ConnectionState.Open)
                {
                    cn.Close();
                }
                cn.Dispose();
            }
        }
    }
        
    /// <summary>
    /// Returns the menu rows of system 1 joined with the access of the group selected in
    /// DropGrupos, minus a fixed list of window and help entries and whatever
    /// CMenu.filtrarMenusCustomizados adds, ordered by cod_menu, cod_pai and sequencia. Every
    /// column is copied as a string, so NULLs become empty strings. It also sets
    /// vDropGrupos_SelectedValue, which getDtOpcoesEAcessos reads later in the same request.
    /// </summary>
    public DataTable getDtMenus() 
    {
        DataTable dt = new DataTable();
        SqlConnection cn = new SqlConnection();
        try
        {
            cn.ConnectionString = Application["CS"].ToString();
            // Columns added without a type are string columns, which is why montaTreeViewMenu
            // quotes values in its Select filters.
            dt.Columns.Add("cod_menu");
            dt.Columns.Add("descricao");
            dt.Columns.Add("cod_pai");
            dt.Columns.Add("permite_consulta");
            dt.Columns.Add("tipo_acesso");
            CMenu vCMenu = new CMenu();
            cn.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = cn;
                cmd.CommandText = "select am.cod_menu, descricao, cod_pai, permite_consulta, tipo_acesso from arvore_menu am " +
                                    "inner join acessos_grupos ag on am.cod_menu = ag.cod_menu " +
                                    "where am.sistema = 1 " +
                                    "and descricao not in ('?', 'Janelas', 'Cascata', 'About', 'Atualização de Acesso') " +
                                    "and grupo = " + CWB.strPARAM_WB_ACESSOS_GRUPOS_GRUPO + " " + vCMenu.filtrarMenusCustomizados("am") + 
                                     " order by am.cod_menu, cod_pai, sequencia ";
                cmd.Parameters.Clear();
                try
                {
                    vDropGrupos_SelectedValue = cTelveTro.protegerSqlInjection(DropGrupos.SelectedValue);
                    cmd.Parameters.Add(CWB.paramWB_ACESSOS_GRUPOS_GRUPO).Value = vDropGrupos_SelectedValue;

                    using (SqlDataReader dtr = cmd.ExecuteReader())
                    {
                        while (dtr.Read())
                        {
                            dt.Rows.Add(dtr["cod_menu"].ToString(),
                                         dtr["descricao"].ToString(),
                                         dtr["cod_pai"].ToString(),
                                         dtr["permite_consulta"].ToString(),
                                         dtr["tipo_acesso"].ToString());
                        }
                    }
                }
                finally
                {
                    cmd.Parameters.Clear();
                }
            }
            return dt;
        }
        catch
        {
            // Any error, a failed open included, is replaced by this generic message without the
            // original exception text.
            throw new Exception("Não foi possível montar o DataTable dos Menus");
        }
        finally
        {
            cn.Close();
            cn.Dispose();
        }

    }

    /// <summary>
    /// Returns the options of system 1 with this group's access type, optionally filtered by
    /// op_tipo and op_tela; blank filters are left out, so a call without arguments returns all
    /// options of the group. The group comes from the vDropGrupos_SelectedValue field rather than
    /// the drop-down, so a caller must have set it earlier in the same request, as getDtMenus and
    /// ImgBtSalvar_Click do.
    /// </summary>
    public DataTable getDtOpcoesEAcessos(string tela = "", string tipo = "")
    {
        DataTable dt = new DataTable();
        SqlConnection cn = new SqlConnection();
        try
        {
            cn.ConnectionString = Application["CS"].ToString();

            dt.Columns.Add("op_cod");
            dt.Columns.Add("op_nome");
            dt.Columns.Add("ao_tipo_acesso");
            dt.Columns.Add("op_tela");
            cn.Open();

            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = cn;
                string sql = "select o.op_cod, op_nome, ao_tipo_acesso, op_tela from opcoes o inner join acessos_opcoes ao ON o.op_cod = ao.op_cod " + 
                                     " and o.codigo_sistema = ao.codigo_sistema where grupo = " + CWB.strPARAM_WB_ACESSOS_OPCOES_GRUPO +
                                     "  and o.codigo_sistema = 1 ";

                cmd.Parameters.Clear();
                try
                {
                    cmd.Parameters.Add(CWB.paramWB_ACESSOS_OPCOES_GRUPO).Value = vDropGrupos_SelectedValue;
                    //se o parametro tipo foi informado, utiliza como filtro
                    if (!tipo.Trim().Equals(""))
                    {
                        // Conditions are appended before CommandText is assigned. Example: tela
                        // "A" and tipo "CC" add both conditions and both parameters.
                        sql = sql + " and op_tipo = @pOpTipo ";
                        cmd.Parameters.AddWithValue("@pOpTipo", tipo);
                    }
                    //se o parametro tela foi informado, utiliza como filtro
                    if (!tela.Trim().Equals(""))
                    {
                        sql = sql + " and op_tela = @pOpTela ";
                        cmd.Parameters.AddWithValue("@pOpTela", tela);
                    }

                    cmd.CommandText = sql;
                    using (SqlDataReader dtr = cmd.ExecuteReader())
                    {
                        while (dtr.Read())
                        {
                            dt.Rows.Add(dtr["op_cod"].ToString(),
                                        dtr["op_nome"].ToString(),
                                        dtr["ao_tipo_acesso"].ToString(),
                                        dtr["op_tela"].ToString());
                        }
                    }
                }
                finally 
                {
                    cmd.Parameters.Clear();
                }
            }
            return dt;
        }
        catch
        {
            throw new Exception("Não foi possível montar o DataTable das Opçoes");
        }
        finally
        {
            cn.Close();
            cn.Dispose();
        }
    }
    #endregion
    #endregion

    #region Métodos de apoio - Demais opções
    /// <summary>
    /// Shared by the two clear buttons; the sender's upper-cased ID decides whether the branch or
    /// the broker default goes back to the "_____" placeholder.
    /// </summary>
    protected void btnLimpaDefaultClick(object sender, EventArgs e) 
    {
        if ((sender as Button).ID.ToUpper().Contains("FILIAL"))
            SelecionaModalFILIAL.setDefault("_____", "", "");
        else if ((sender as Button).ID.ToUpper().Contains("CORRETOR"))
            SelecionaModalCORRETOR.setDefault("_____", "", "");
    }

    protected void ckbAvancadoDemaisOpcoesCheckBoxCheckedChanged(object sender, EventArgs e)
    {
        bool isChecked = (sender as CheckBox).Checked;

        switch ((sender as CheckBox).ID)
        {
            case "ckbAvancadoTodosFilial":
                this.ViewState["todos_filial"] = (isChecked) ? "S" : "N";
                SelecionaModalMULTIFILIAL.Visible = !isChecked;
                lblMultiSelecaoFiliais.Visible = SelecionaModalMULTIFILIAL.Visible;
                if (!isChecked)
                {
                    // Opening the multi-selection at once matches camposObrigatoriosPreenchidos,
                    // which needs at least one branch while "all branches" is unchecked.
                    SelecionaModalMULTIFILIAL.Show();
                }
                break;
            case "ckbAvancadoTodosCorretor":
                this.ViewState["todos_corretor"] = (isChecked) ? "S" : "N";
                SelecionaModalMULTICORRETOR.Visible = !isChecked;
                lblMultiSelecaoCorretores.Visible = SelecionaModalMULTICORRETOR.Visible;
                if (!isChecked)
                {
                    SelecionaModalMULTICORRETOR.Show();
                }
                break;
            case "ckbAvancadoComissaoCorretor":
                this.ViewState["comissao_corretor"] = (isChecked) ? "S" : "N";
                break;
            case "ckbAvancadoTodosGrupoProdutor":
                this.ViewState["todos_grupo_produtor"] = (isChecked) ? "S" : "N";
                SelecionaModalGrupoProdutor.Visible = !isChecked;
                if (!isChecked)
                {
                    SelecionaModalGrupoProdutor.Show();
                }
                break;
            case "ckbAvancadoTodosGrupoRamo":
                this.ViewState["todos_grupo_ramo"] = (isChecked) ? "S" : "N";
                SelecionaModalGrupoRamo.Visible = !isChecked;
                if (!isChecked)
                {
                    SelecionaModalGrupoRamo.Show();
                }
                break;
            case "ckbAvancadoAcessaClienteFilial":
                this.ViewState["acessa_cliente_filial"] = (isChecked) ? "S" : "N";
                break;
            case "ckbAvancadoCriticaDiasVigApol":
                this.ViewState["critica_dias_vig_apol"] = (isChecked) ? "S" : "N";
                break;
            case "ckbAvancadoPodeExportarDados":
                this.ViewState["pode_exportar_dados"] = (isChecked) ? "S" : "N";
                break;
            case "ckbAvancadoAlteraComissCorrDtEfetiva":
                this.ViewState["altera_comiss_corr_dt_efetiva"] = (isChecked) ? "S" : "N";
                break;
            case "ckbAvancadoAlteraComissProdDtEfetiva":
                this.ViewState["altera_comiss_prod_dt_efetiva"] = (isChecked) ? "S" : "N";
                break;
        }
    }

    /// <summary>
    /// Stores the chosen radio value as is; that value is what ends up in pagto_tipo_prod on save.
    /// </summary>
    protected void rdbAvancadoPagtoTipoProdSelectedIndexChanged(object sender, EventArgs e) 
    {
        string valor = (sender as RadioButtonList).SelectedValue;
        this.ViewState["pagto_tipo_prod"] = valor;
    }

    #endregion
    
    #region TIPO DE ACESSO E OPÇÕES

    /// <summary>
    /// Enables or disables every permission panel and advanced control together, then reapplies the
    /// query-only look of the option lists. The two multi-selection selectors are enabled in both
    /// modes; their read-only state goes only into the Session key set below.
    /// </summary>
    private void habilitaDesabilitaControles(bool argHabilitar)
    {
        PanelTelasAcessos.Enabled = argHabilitar;
        PanelApoliceDadosGerais.Enabled = argHabilitar;
        PanelApoliceAcessos.Enabled = argHabilitar;
        PanelApoliceComissionamentoCorretor.Enabled = argHabilitar;
        PanelApoliceComissionamentoProdutor.Enabled = argHabilitar;
        PanelEndessoDadosGerais.Enabled = argHabilitar;
        PanelEndossoAcessos.Enabled = argHabilitar;
        PanelEndossoComissionamentoCorretor.Enabled = argHabilitar;
        PanelEndossoComissionamentoProdutor.Enabled = argHabilitar;
        PanelSinistroDadosGerais.Enabled = argHabilitar;
        PanelSinistroAcessos.Enabled = argHabilitar;       
        //
        formataInterfaceConformeTipoAcesso();

        //Demais opções
        ckbAvancadoTodosFilial.Enabled = argHabilitar;
        if (argHabilitar)
        {
            SelecionaModalFILIAL.Enable();
        }
        else 
        {
            SelecionaModalFILIAL.Disable();
        }
        btnLimpaFilialDefault.Enabled = argHabilitar;
        SelecionaModalMULTIFILIAL.Enable();
        ckbAvancadoTodosCorretor.Enabled = argHabilitar;
        if (argHabilitar)
        {
            SelecionaModalCORRETOR.Enable();
        }
        else 
        {
            SelecionaModalCORRETOR.Disable();
        }
        btnLimpaCorretorDefault.Enabled = argHabilitar;
        ckbAvancadoComissaoCorretor.Enabled = argHabilitar;
        SelecionaModalMULTICORRETOR.Enable();
        #region
        // Stored as a boolean that is true while the page is read-only.
        Session["AcessosGruposConsultarMultiSelecoesSomenteLeitura"] = !argHabilitar;
        #endregion
        PanelAvancadoGrupoProdutores.Enabled = argHabilitar;
        PanelAvancadoPagtoTipoProd.Enabled = argHabilitar;
        PanelAvancadoGrupoRamos.Enabled = argHabilitar;
        PanelAvancadoPermissaoCadastroClientesPorFilialSemApolices.Enabled = argHabilitar;
        PanelAvancadoToleranciaVigenciaApolice.Enabled = argHabilitar;
        PanelAvancadoPermissaoExportarDados.Enabled = argHabilitar;
        PanelAvancadoRegraProducaoDataEfetiva.Enabled = argHabilitar;
        if (argHabilitar)
        {
            CBotao.habilitaBotao(btnLimpaFilialDefault);
            CBotao.habilitaBotao(btnLimpaCorretorDefault);
        }
        else
        {
            CBotao.desabilitaBotao(btnLimpaFilialDefault);
            CBotao.desabilitaBotao(btnLimpaCorretorDefault);
        }
    }

    /// <summary>
    /// The order matters: montaTreeViewMenu goes first because its getDtMenus call sets
    /// vDropGrupos_SelectedValue, which the option queries read; the option lists set the radio
    /// defaults before habilitaDesabilitaControles formats them, and the Telas tab is activated
    /// last.
    /// </summary>
    private void carregarPermissoesAcessosGrupos()
    {
        try
        {
            montaTreeViewMenu();
            montaOpcoesApolice();
            montaOpcoesEndosso();
            montaOpcoesSinistro();
            montaOpcoesAvancado();
            habilitaDesabilitaControles(false);
            TabAcessos.ActiveTab = TabPanelTelas;
        }
        catch (Exception Ex)
        {
            throw new Exception("Não foi possível carregar as permissões de acesso do grupo. Erro: " + Ex.Message);
        }
    }

    /// <summary>
    /// Applies a screen-level access choice to one checkbox list. Total checks every item except
    /// those whose text contains "Somente"; any other value unchecks all items. Items stay enabled
    /// only for Total and Parcial, and Consulta grays the items and disables the whole list.
    /// </summary>
    private void habilitaDesabilitaAcessosOpcoes(string acesso, CheckBoxList controleContainer)
    {
        foreach (ListItem currentCheckBoxList in controleContainer.Items)
        {
            currentCheckBoxList.Selected = (acesso == CWB.ACESSO_GRUPO_OPCOES_TOTAL && (!currentCheckBoxList.Text.Contains("Somente")));//Total (Poderá ser definido em 'Apenas Consulta' as opções específicas)
            currentCheckBoxList.Enabled = (acesso == CWB.ACESSO_GRUPO_OPCOES_TOTAL) || (acesso == CWB.ACESSO_GRUPO_OPCOES_PARCIAL);//Total ou Personalizado (Apenas_Consulta não é permitido em Personalizado)
            if (acesso == CWB.ACESSO_GRUPO_OPCOES_TOTAL ||
                acesso == CWB.ACESSO_GRUPO_OPCOES_PARCIAL ||
                acesso == CWB.ACESSO_GRUPO_OPCOES_NENHUM)
            {
                currentCheckBoxList.Attributes.Add("style", "color:navy");
            }
            else if (acesso == CWB.ACESSO_GRUPO_OPCOES_CONSULTA)
            {
                currentCheckBoxList.Attributes.Add("style", "color:gray");
            }
        }

        controleContainer.Enabled = !(acesso == CWB.ACESSO_GRUPO_OPCOES_CONSULTA);//Consulta
    }

    /// <summary>
    /// One handler for the three screen radio lists, dispatched by the sender's ID; the checkbox
    /// states it changes reach ViewState only when saving.
    /// </summary>
    protected void RadioButtonListOpcoesAcessosSelectedIndexChanged(object sender, EventArgs e)
    {
        #region ControlID - RadioButtonList é que controla a tela completa – ApoliceAcessos
        if ((sender as Control).ID == "RadioButtonListApoliceAcessos")
        {
            habilitaDesabilitaAcessosOpcoes((sender as RadioButtonList).SelectedValue, this.CheckBoxListApoliceDadosGerais);
            habilitaDesabilitaAcessosOpcoes((sender as RadioButtonList).SelectedValue, this.CheckBoxListApoliceComissionamentoCorretor);
            habilitaDesabilitaAcessosOpcoes((sender as RadioButtonList).SelectedValue, this.CheckBoxListApoliceComissionamentoProdutor);
        }
        #endregion
        #region ControlID - RadioButtonList é que controla a tela completa – EndessoDadosGerais
        if ((sender as Control).ID == "RadioButtonListEndessoAcessos")
        {
            habilitaDesabilitaAcessosOpcoes((sender as RadioButtonList).SelectedValue, this.CheckBoxListEndossoDadosGerais);
            habilitaDesabilitaAcessosOpcoes((sender as RadioButtonList).SelectedValue, this.CheckBoxListEndessoComissionamentoCorretor);
            habilitaDesabilitaAcessosOpcoes((sender as RadioButtonList).SelectedValue, this.CheckBoxListEndossoComissionamentoProdutor);
        }
        #endregion
        #region ControlID - RadioButtonList é que controla a tela completa – SinsitroDadosGerais
        if ((sender as Control).ID == "RadioButtonListSinsitroAcessos")
        {
            habilitaDesabilitaAcessosOpcoes((sender as RadioButtonList).SelectedValue, this.CheckBoxListSinistroDadosGerais);
        }
        #endregion
    }

    /// <summary>
    /// Called by ImgBtSalvar_Click just before the options are written, so ViewState matches the
    /// checkboxes at save time.
    /// </summary>
    protected void atualizaTipoAcessoTelasOpcoes()
    {
        atualizaTipoAcessoListaItens(this.CheckBoxListApoliceDadosGerais, RadioButtonListApoliceAcessos);
        atualizaTipoAcessoListaItens(this.CheckBoxListApoliceComissionamentoCorretor, RadioButtonListApoliceAcessos);
        atualizaTipoAcessoListaItens(this.CheckBoxListApoliceComissionamentoProdutor, RadioButtonListApoliceAcessos);
        //Endosso
        atualizaTipoAcessoListaItens(this.CheckBoxListEndossoDadosGerais, RadioButtonListEndessoAcessos);
        atualizaTipoAcessoListaItens(this.CheckBoxListEndessoComissionamentoCorretor, RadioButtonListEndessoAcessos);
        atualizaTipoAcessoListaItens(this.CheckBoxListEndossoComissionamentoProdutor, RadioButtonListEndessoAcessos);
        //Sinistro
        atualizaTipoAcessoListaItens(this.CheckBoxListSinistroDadosGerais, RadioButtonListSinsitroAcessos);
    }

    /// <summary>
    /// For Total or Parcial each item's checked state becomes "T" or "N", Consulta makes every item
    /// "C" and Nenhum every item "N"; any other radio value leaves the loaded entries unchanged.
    /// Example: Parcial with item 7 checked and item 8 unchecked stores opcoes7 = "T" and opcoes8 =
    /// "N".
    /// </summary>
    protected void atualizaTipoAcessoListaItens(CheckBoxList containerCheckBoxList, RadioButtonList rblTipoAcesso)
    {
        try
        {
            foreach (ListItem li in containerCheckBoxList.Items)
            {
                if ((rblTipoAcesso.SelectedValue.Equals(CWB.ACESSO_GRUPO_OPCOES_TOTAL)) || 
                    (rblTipoAcesso.SelectedValue.Equals(CWB.ACESSO_GRUPO_OPCOES_PARCIAL)))//Total ou Personalizado - Pode alterar a partir das configurações definidas anteriormente
                {
                    if (li.Selected)//Selecionado
                    {
                        this.ViewState["opcoes" + li.Value] = "T";
                    }
                    else 
                    {
                        this.ViewState["opcoes" + li.Value] = "N";
                    }
                }
                else if (rblTipoAcesso.SelectedValue.Equals(CWB.ACESSO_GRUPO_OPCOES_CONSULTA))
                {
                    this.ViewState["opcoes" + li.Value] = "C";
                }
                else if (rblTipoAcesso.SelectedValue.Equals(CWB.ACESSO_GRUPO_OPCOES_NENHUM))
                {
                    this.ViewState["opcoes" + li.Value] = "N";
                }
            }
        }
        catch (Exception Ex)
        {
            throw new Exception("Não foi possível consultar os acessos das opções das telas. Erro: " + Ex.Message);
        }
    }

    /// <summary>
    /// The colour is set on each item through its style attribute, which is how
    /// habilitaDesabilitaAcessosOpcoes colours items too.
    /// </summary>
    protected void alterarCorListItem(string cor, CheckBoxList containerCheckBoxList)
    {
        foreach (ListItem li in containerCheckBoxList.Items)
        {
            li.Attributes.Add("style", "color:" + cor);
        }
    }

    /// <summary>
    /// Uses the literal "C" of the screen radio lists: "C" disables that screen's lists and grays
    /// their items, any other value enables them in navy. Apolice and Endosso each cover three
    /// lists, Sinistro one.
    /// </summary>
    protected void formataInterfaceConformeTipoAcesso()
    {
        try
        {
            #region Apolice
            this.CheckBoxListApoliceDadosGerais.Enabled = !RadioButtonListApoliceAcessos.SelectedValue.Equals("C");
            this.CheckBoxListApoliceComissionamentoCorretor.Enabled = !RadioButtonListApoliceAcessos.SelectedValue.Equals("C");
            this.CheckBoxListApoliceComissionamentoProdutor.Enabled = !RadioButtonListApoliceAcessos.SelectedValue.Equals("C");
            //
            if (!RadioButtonListApoliceAcessos.SelectedValue.Equals("C"))
            {
                alterarCorListItem("navy", this.CheckBoxListApoliceDadosGerais);
                alterarCorListItem("navy", this.CheckBoxListApoliceComissionamentoCorretor);
                alterarCorListItem("navy", this.CheckBoxListApoliceComissionamentoProdutor);
            }
            else if (RadioButtonListApoliceAcessos.SelectedValue.Equals("C"))
            {
                alterarCorListItem("gray", this.CheckBoxListApoliceDadosGerais);
                alterarCorListItem("gray", this.CheckBoxListApoliceComissionamentoCorretor);
                alterarCorListItem("gray", this.CheckBoxListApoliceComissionamentoProdutor);
            }
            #endregion
            #region Endosso
            this.CheckBoxListEndossoDadosGerais.Enabled = !RadioButtonListEndessoAcessos.SelectedValue.Equals("C");
            this.CheckBoxListEndessoComissionamentoCorretor.Enabled = !RadioButtonListEndessoAcessos.SelectedValue.Equals("C");
            this.CheckBoxListEndossoComissionamentoProdutor.Enabled = !RadioButtonListEndessoAcessos.SelectedValue.Equals("C");
            //
            if (!RadioButtonListEndessoAcessos.SelectedValue.Equals("C"))
            {
                alterarCorListItem("navy", this.CheckBoxListEndossoDadosGerais);
                alterarCorListItem("navy", this.CheckBoxListEndessoComissionamentoCorretor);
                alterarCorListItem("navy", this.CheckBoxListEndossoComissionamentoProdutor);
            }
            else if (RadioButtonListEndessoAcessos.SelectedValue.Equals("C"))
            {
                alterarCorListItem("gray", this.CheckBoxListEndossoDadosGerais);
                alterarCorListItem("gray", this.CheckBoxListEndessoComissionamentoCorretor);
                alterarCorListItem("gray", this.CheckBoxListEndossoComissionamentoProdutor);
            }
            #endregion
            #region Sinistro
            this.CheckBoxListSinistroDadosGerais.Enabled = !RadioButtonListSinsitroAcessos.SelectedValue.Equals("C");
            //
            if (!RadioButtonListSinsitroAcessos.SelectedValue.Equals("C"))
            {
                alterarCorListItem("navy", this.CheckBoxListSinistroDadosGerais);
            }
            else if (RadioButtonListSinsitroAcessos.SelectedValue.Equals("C"))
            {
                alterarCorListItem("gray", this.CheckBoxListSinistroDadosGerais);
            }
            #endregion
        }
        catch (Exception Ex)
        {
            throw new Exception("Não foi possível formatar a interface de acordo com o Tipo de Acesso selecionado. Erro: " + Ex.Message);
        }
    }
    #endregion

    #region Métodos de Apoio - EXIBIÇÃO
    /// <summary>
    /// Shows either the success label or the error label with the text, or hides both when
    /// exibirMensagens is false. Example: (true, false, "x") shows ErrorMessage with "x" and hides
    /// LblInformarSucesso, while (false) hides both. Only an explicit empty text with
    /// exibirMensagens true throws.
    /// </summary>
    protected void apresentarMensagensFeedback(bool exibirMensagens, bool mensagemDeSucesso = false, string mensagem = "Erro na parametrização do método 'apresentarMensagensFeedback'.") 
    {
        if ((exibirMensagens) && (mensagem.Equals("")))
        {
            throw new Exception("Erro na parametrização do método 'apresentarMensagensFeedback'.");
        }

        ErrorMessage.Visible = ((mensagemDeSucesso)) ? false : exibirMensagens;
        LblInformarSucesso.Visible = ((!mensagemDeSucesso)) ? false : exibirMensagens;

        if (exibirMensagens)
        {
            if (mensagemDeSucesso)
            {
                this.LblInformarSucesso.Text = mensagem;
            }
            else
            {
                this.ErrorMessage.Text = mensagem;
            }
        }
    }

    /// <summary>
    /// Same logic for the two labels inside the copy dialog.
    /// </summary>
    protected void apresentarMensagensFeedbackCopiaAcessos(bool exibirMensagens, bool mensagemDeSucesso = false, string mensagem = "Erro na parametrização do método 'apresentarMensagensFeedback'.")
    {
        if ((exibirMensagens) && (mensagem.Equals("")))
        {
            throw new Exception("Erro na parametrização do método 'apresentarMensagensFeedbackCopiaAcessos'.");
        }

        lblErroCopiaAcessos.Visible = ((mensagemDeSucesso)) ? false : exibirMensagens;
        lblSucessoCopiaAcessos.Visible = ((!mensagemDeSucesso)) ? false : exibirMensagens;

        if (exibirMensagens)
        {
            if (mensagemDeSucesso)
            {
                this.lblSucessoCopiaAcessos.Text = mensagem;
            }
            else
            {
                this.lblErroCopiaAcessos.Text = mensagem;
            }
        }
    }

    #endregion

    #region Métodos de Apoio            
    protected bool camposObrigatoriosPreenchidos()
    {
        try
        {
            if (!ckbAvancadoTodosFilial.Checked)//Não está marcado como todos            
            {
                if (listaFiliaisSelecionadas.Count <= 0) //Não selecionou o mínimo de 1 filial na multi-seleção
                {
                    exibirMsgModalPopUp("Nenhuma filial informada: marque Todas ou selecione filiais na multi-seleção.");                    
                    return false;
                }
            }
            if (!ckbAvancadoTodosCorretor.Checked)
            {
                if (listaCorretoresSelecionados.Count <= 0) //Não selecionou o mínimo de 1 corretor na multi-seleção
                {
                    exibirMsgModalPopUp("Nenhum corretor informado: marque Todos ou selecione Corretores na multi-seleção");                    
                    return false;
                }
            }
            if (!ckbAvancadoTodosGrupoProdutor.Checked)
            {
                if (SelecionaModalGrupoProdutor.LabelEscolhido.Text.Equals("")) //Não selecionou o grupo de produtores
                {
                    exibirMsgModalPopUp("Nenhum grupo de produtor informado: marque Todos ou selecione um grupo de produtor.");
                    return false;
                }
            }
            if (!ckbAvancadoTodosGrupoRamo.Checked)
            {
                if (SelecionaModalGrupoRamo.LabelEscolhido.Text.Equals("")) //Não selecionou o gurpo de ramos
                {
                    exibirMsgModalPopUp("Nenhum grupo de ramo informado: marque Todos ou selecione um grupo ramo.");
                    return false;
                }
            }
            return true;
        }
        catch
        {
            throw new Exception("Não foi possível validar se os campos obrigatórios estão preenchidos.");
        }
    }
    
    /// <summary>
    /// Uses the alert modal of the master page, which must contain ModalAlert and LblTextoAlert.
    /// </summary>
    private void exibirMsgModalPopUp(String mensagem) 
    {
        ModalPopupExtender ModalAlert = (ModalPopupExtender)Page.Master.FindControl("ModalAlert");
        Label LblTextoAlert = (Label)Page.Master.FindControl("LblTextoAlert");
        LblTextoAlert.Text = mensagem;
        ModalAlert.Show();
    }

    /// <summary>
    /// A postback from the destination list would leave the dialog closed, so it is shown again
    /// with the old error hidden.
    /// </summary>
    protected void DropCopiaAcessoParaGrupo_SelectedIndexChanged(object sender, EventArgs e)
    {
        this.lblErroCopiaAcessos.Visible = false;
        ModalCopiarGrupo.Show();
    }

    /// <summary>
    /// Runs on each load of the dialog control and writes the selected group's name into the "GS"
    /// option; FindByValue must find that item.
    /// </summary>
    protected void ModalListarPermissoes_Load(object sender, EventArgs e)
    {
        vDropGrupos_SelectedItem_Text = cTelveTro.protegerSqlInjection(this.DropGrupos.SelectedItem.Text);
        RadioButtonListaPermissoes.Items.FindByValue("GS").Text = "Grupo Selecionado (" + vDropGrupos_SelectedItem_Text + ")";
    }
    #endregion    
}
