/*
 * Runs a Web Forms page that lists, filters, creates, edits and deletes users, keeping each row of
 * the usuarios table paired with an ASP.NET Membership account of the same name. On first load the
 * roles list and the user grid are bound. The filter buttons build a WHERE fragment that is kept
 * in ViewState, with its parameters in Session, so paging, the back button and the spreadsheet
 * export all reapply the same filter. Choosing a grid row calls buscaDadosUsuario, which fills a
 * read-only detail form. Incluir or Alterar sets ViewState["alteracao"] and unlocks the form, and
 * Salvar then sends the form to insertTabelaUsers or updateTabelaUsers. Both of those first call
 * validarEntradaDeDados, which copies the control values into the v* fields they read, and
 * alterarEstadoPagina decides which toolbar buttons are active in each mode.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Profile;
using System.Data.SqlClient;
using System.Collections.Generic;
using AjaxControlToolkit;
using Meldarel.Lib.Constantes;
using Meldarel.Lib.Relatorios;
using System.IO;
using Meldarel.Lib;
using System.Text.RegularExpressions;
using System.Web.UI.DataVisualization.Charting;

public partial class Usuarios : System.Web.UI.Page
{
    /// <summary>
    /// dao owns the shared connection that AbrirBanco opens and FecharBanco closes. The insert, the
    /// update, getCodigoProdutor and buscaDadosUsuario all use it, and each one closes it in a
    /// finally block, but only when its State is Open.
    /// </summary>
    CDAO dao = new CDAO();
    CUsuarioDAO ud = new CUsuarioDAO();
    /// <summary>
    /// Holds the transaction for the single statement run by insertTabelaUsers or
    /// updateTabelaUsers. Their finally blocks set it back to null, so a later catch never finds a
    /// finished transaction still assigned.
    /// </summary>
    private SqlTransaction transaçao;
    /// <summary>
    /// These v* fields hold copies of control values for the current request, mostly filled by
    /// validarEntradaDeDados. Each request gets a new page instance, so the fields start empty on
    /// every postback and must be filled again before the insert or update reads them.
    /// </summary>
    String vUserName_Text = "";
    String vDropDownListLogin_SelectedValue = "";
    String vEmail_Text = "";
    String vNomeCompleto_Text = "";
    String vDropList_SelectedValue = "";
    String vTxtSenha1_Text = "";
    String vRadioButtonTipoAcesso_SelectedValue = "";
    String vRadioButtonDiasAcesso_SelectedValue = "";
    String vDropAcoesClientes_SelectedValue = "";
    String vDropPendenciasClientes_SelectedValue = "";
    String vTxtEscolheuTipoAcesso_Text= "";
    string vTxtEscolheuMacAddress_Text= "";
    string vDdlTipoUsuario_SelectedValue= "";
    string vSelecionaModalProdutor_LabelCodigoInterno_Text = "";
    string vSelecionaModalCliente_LabelCodigoInterno_Text= "";
    string vSelecionaModalGrupoClientes_LabelCodigoInterno_Text= "";
    string vDropList_SelectedItem_Value= "";
    string vTxtPesquisaGrupo_Text = "";
    string vTxtPesquisaSigla_Text = "";
    
    
    string vTxtPesquisaSigla2_Text = "";
    string vTxtPesquisaGrupo2_Text = "";
    string vTxtPesquisaNomeCompleto_Text = "";
    string vTxtPesquisaStatus_Text = "";
    string vTxtHorarioInicio_Text = "";
    string vTxtHorarioFim_Text = "";
    /// <summary>
    /// Result caches for the produtor lookups. Each lookup returns its field, so when no row is
    /// found the caller gets whatever the field already held, which is null or 0 on a fresh
    /// request.
    /// </summary>
    private string _cod_produtor2 = null;
    private int _cod_produtor;
    private string _fantasia_produtor = null;
    /// <summary>
    /// This flag is false at the start of each request, so every handler that depends on it reads
    /// Session[CWB.SESSION_KEY_EHCLOUDLDA] first. When it is true, the password-renewal checkbox
    /// stays disabled and TxtSenha1 is never shown or enabled.
    /// </summary>
    private bool ehCloudMELDAREL = false;
    protected void Page_Load(object sender, EventArgs e)
    {
        // The access check uses only the page's file name. A user without access still sees the
        // page, but the include, delete and alter buttons are hidden.
        CUsuarioDAO cUsuarioDAO = new CUsuarioDAO();
        if (!cUsuarioDAO.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath)))
        {
            CBotao.escondeBotoes(ImgBtIncluir, ImgBtExclusao, ImgBtAlterar);
        }
        // These headers and the zero expiry make the browser request the page again instead of
        // showing a cached copy, so the user data on screen is current.
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        // Setup that runs on the first request only; on postbacks the controls rebuild their state
        // from ViewState.
        if (!IsPostBack)
        {
            //Top
            Label lbl = (Label)this.Page.Master.FindControl("LblTituloPagina");
            lbl.Text = "Gerenciar Usuários";
            
            // The roles list shows RoleName and posts grupo, and that grupo value is what gets
            // saved in usuarios.grupo. Selecting Items[0] assumes the data source returned at
            // least one role.
            DropDownListLogin.DataSource = ud.getDataTableDropDownListRegras();
            DropDownListLogin.DataTextField = "RoleName";
            DropDownListLogin.DataValueField = "grupo";
            DropDownListLogin.DataBind();
            DropDownListLogin.Items[0].Selected = true;

            CMenu cMenu = new CMenu();
            cMenu.montaTreeView("suporte.aspx", (TreeView)this.Page.Master.FindControl("TvMenuLateral"), false);
            Label lblMenu = (Label)this.Page.Master.FindControl("LblTextoMenu");
            lblMenu.Text = "Suporte";
            lblMenu.Visible = true;
            LblInformaSucesso.Visible = false;
            // The session flag is read here so the field matches the session during this first
            // load.
            if (Session[CWB.SESSION_KEY_EHCLOUDLDA] != null)
            {
                ehCloudMELDAREL = Convert.ToBoolean(Session[CWB.SESSION_KEY_EHCLOUDLDA]);
            }

            // The grid starts unfiltered, with no WHERE fragment and no parameters.
            montaGridUsuario();
            // Prefills both password boxes with the same constant that insertTabelaUsers and
            // resetarSenha use as the Membership password.
            Password.Text = CWB.SENHA_PADRAO_EM_BRANCO_MEMBERSHIP;
            ConfirmPassword.Text = CWB.SENHA_PADRAO_EM_BRANCO_MEMBERSHIP;

            // Grid (planilha) mode: only Incluir and the export button are active until a user is
            // opened.
            alterarEstadoPagina(CWB.ESTADO_PAGINA_CONSULTA_PLANILHA);
        }
    }

    /// <summary>
    /// Creates a user in two steps: a Membership account, then a usuarios row inserted inside a
    /// transaction. Every validation failure returns false before the account is created. On
    /// success the new record is loaded into the read-only detail view.
    /// </summary>
    protected Boolean insertTabelaUsers()
    {
        validarEntradaDeDados();
        // Situação is read from DropList.SelectedValue here, while the update reads
        // SelectedItem.Value.
        vDropList_SelectedValue = cTelveTro.protegerSqlInjection(DropList.SelectedValue);
        
        // Removing all whitespace changes the text only if whitespace sits inside it, because Trim
        // already dropped the outer spaces. "JOAO SILVA" differs from "JOAOSILVA" and is rejected,
        // while " JOAO " passes.
        if(UserName.Text.Trim() != Regex.Replace(UserName.Text.Trim(), @"\s+", ""))
        {
            ErrorMessage.Text = "A sigla (login) do usuário '" + vUserName_Text.Trim() + "' não pode conter espaços em branco.";
            ErrorMessage.Visible = true;
            return false;
        }

        CUsuarioDAO cUsuarioDAO = new CUsuarioDAO();
        // The duplicate check runs before any account or row is created. An existing name goes
        // straight to the "já existe" message at the end of the method.
        if (!cUsuarioDAO.verificaUsuarioExiste(vUserName_Text.Trim()))
        {
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = dao.Conexao();
            string sqlInsert, sqlParametros;

            try
            {
                // The column list and the VALUES list grow side by side. Each optional block below
                // appends to sqlInsert and sqlParametros in the same order, which keeps columns
                // and values aligned.
                sqlInsert = "insert into usuarios (nome, grupo, e_mail, nome_completo, situacao, dias_renovar_senha, tipo_acesso, usuario_acao, usuario_pendencia, trocar_senha, horario_inicio, horario_fim, dias_de_acesso, insucessos_login";
                // The literal 5 in this VALUES list fills trocar_senha, the tenth column, so every
                // new user gets that value.
                sqlParametros = " VALUES (" + CWB.strPARAM_WB_USUARIOS_NOME + ", " +
                                               CWB.strPARAM_WB_USUARIOS_GRUPO + ", " +
                                               CWB.strPARAM_WB_USUARIOS_E_MAIL + ", " +
                                               CWB.strPARAM_WB_USUARIOS_NOME_COMPLETO + ", " +
                                               CWB.strPARAM_WB_USUARIOS_SITUACAO + ", " +
                                               CWB.strPARAM_WB_USUARIOS_DIAS_RENOVAR_SENHA + ", " +
                                               CWB.strPARAM_WB_USUARIOS_TIPO_ACESSO + ", " +
                                               CWB.strPARAM_WB_USUARIOS_USUARIO_ACAO + "," +
                                               CWB.strPARAM_WB_USUARIOS_USUARIO_PENDENCIA +
                              ", 5, " + CWB.strPARAM_WB_USUARIOS_HORARIO_INICIO + ", " +
                                        CWB.strPARAM_WB_USUARIOS_HORARIO_FIM + ", " +
                                        CWB.strPARAM_WB_USUARIOS_DIAS_ACESSO + ", " +
                                        CWB.strPARAM_WB_USUARIOS_INSUCESSOS_LOGIN;
                cmd.Parameters.Clear();
                // The name is stored in upper case, which matches buscaDadosUsuario looking it up
                // with ToUpper. The Membership account keeps the name as typed.
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = vUserName_Text.ToUpper();
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_GRUPO).Value = vDropDownListLogin_SelectedValue;
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_E_MAIL).Value = vEmail_Text;
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME_COMPLETO).Value = vNomeCompleto_Text;
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_SITUACAO).Value = vDropList_SelectedValue;
                // TxtSenha1 holds "0" when renewal is off. A non-numeric entry makes
                // Convert.ToInt32 throw, and the catch reports a generic failure.
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_DIAS_RENOVAR_SENHA).Value = Convert.ToInt32(vTxtSenha1_Text);
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_TIPO_ACESSO).Value = vRadioButtonTipoAcesso_SelectedValue;
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_USUARIO_ACAO).Value = vDropAcoesClientes_SelectedValue;
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_USUARIO_PENDENCIA).Value = vDropPendenciasClientes_SelectedValue;
                // New users start with zero failed logins.
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_INSUCESSOS_LOGIN).Value = 0;
                // Compares the two emptiness tests with each other, so the schedule passes when
                // both times are empty or both are filled. For example, "08:00"/"18:00" gives
                // false==false and both are stored, and ""/"" gives true==true and two empty
                // strings are stored. "08:00"/"" gives false!=true, shows the message and returns
                // false.
                if (vTxtHorarioInicio_Text.Equals("") == vTxtHorarioFim_Text.Equals(""))
                {
                    cmd.Parameters.Add(CWB.paramWB_USUARIOS_HORARIO_INICIO).Value = vTxtHorarioInicio_Text;
                    cmd.Parameters.Add(CWB.paramWB_USUARIOS_HORARIO_FIM).Value = vTxtHorarioFim_Text;
                }else
                {
                    LblInforma.Text = "Para usar o controle de horário, os horários Inicio e Fim devem ser preenchidos!";
                    LblInforma.Visible = true;
                    // An early return inside the try still runs finally. No connection has been
                    // opened and no account has been created at this point.
                    return false;
                }
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_DIAS_ACESSO).Value = vRadioButtonDiasAcesso_SelectedValue;

                // R stores a network prefix and L stores an IP list. Any other access type, such
                // as the default T, adds neither column.
                if (vRadioButtonTipoAcesso_SelectedValue == "R")
                {
                    sqlInsert += ", prefixo_rede";
                    sqlParametros += ", " + CWB.strPARAM_WB_USUARIOS_PREFIXO_REDE + " ";
                    cmd.Parameters.Add(CWB.paramWB_USUARIOS_PREFIXO_REDE).Value = vTxtEscolheuTipoAcesso_Text;
                }
                else if (vRadioButtonTipoAcesso_SelectedValue == "L")
                {
                    if (vTxtEscolheuTipoAcesso_Text != "")
                    {
                        if (vTxtEscolheuTipoAcesso_Text.Substring(vTxtEscolheuTipoAcesso_Text.Length - 1, 1) != ";")
                        {
                            vTxtEscolheuTipoAcesso_Text = vTxtEscolheuTipoAcesso_Text + ";";
                        }
                        sqlInsert += ", lista_ip";
                        sqlParametros += ", " + CWB.strPARAM_WB_USUARIOS_LISTA_IP + " ";
                        cmd.Parameters.Add(CWB.paramWB_USUARIOS_LISTA_IP).Value = vTxtEscolheuTipoAcesso_Text;
                    }
                    else
                    {
                        LblInforma.Text = "O campo IP deve ser preenchido";
                        LblInforma.Visible = true;
                        return false;
                    }
                }

                // The user type links the row to exactly one of produtor, cliente or
                // grupo_cliente, and type N adds none of them. The stored value is the
                // LabelCodigoInterno text of the chosen picker.
                if (vDdlTipoUsuario_SelectedValue == "P")
                {
                    if (SelecionaModalProdutor.HasItemSelected())
                    {
                        sqlInsert += ", produtor";
                        sqlParametros += ", " + CWB.strPARAM_WB_USUARIOS_PRODUTOR;
                        cmd.Parameters.Add(CWB.paramWB_USUARIOS_PRODUTOR).Value = vSelecionaModalProdutor_LabelCodigoInterno_Text;
                    }
                    else
                    {
                        LblInforma.Text = "Para Usuário Produtor, o Produtor deve ser selecionado!";
                        LblInforma.Visible = true;
                        return false;
                    }
                }
                else if (vDdlTipoUsuario_SelectedValue == "C")
                {
                    if (SelecionaModalCliente.HasItemSelected())
                    {
                        sqlInsert += ", cliente";
                        sqlParametros += ", " + CWB.strPARAM_WB_USUARIOS_CLIENTE;
                        cmd.Parameters.Add(CWB.paramWB_USUARIOS_CLIENTE).Value = vSelecionaModalCliente_LabelCodigoInterno_Text;
                    }
                    else
                    {
                        LblInforma.Text = "Para Usuário Cliente, o Cliente deve ser selecionado!";
                        LblInforma.Visible = true;
                        return false;
                    }
                }
                else if (vDdlTipoUsuario_SelectedValue == "GC")
                {
                    if (SelecionaModalGrupoClientes.HasItemSelected())
                    {
                        sqlInsert += ", grupo_cliente";
                        sqlParametros += ", " + CWB.strPARAM_WB_USUARIOS_GRUPO_CLIENTE + " ";
                        cmd.Parameters.Add(CWB.paramWB_USUARIOS_GRUPO_CLIENTE).Value = vSelecionaModalGrupoClientes_LabelCodigoInterno_Text;
                    }
                    else
                    {
                        LblInforma.Text = "Para Usuário Grupo de Cliente, o Grupo de Cliente deve ser selecionado!";
                        LblInforma.Visible = true;
                        return false;
                    }
                }

                // The MAC list is only added when the checkbox is ticked, an empty list is
                // rejected, and it gets the same trailing ";" rule as the IP list.
                if (CheckBoxMacAddress.Checked)
                {
                    if (vTxtEscolheuMacAddress_Text != "")
                    {
                        

                        if (vTxtEscolheuMacAddress_Text.Substring(vTxtEscolheuMacAddress_Text.Length - 1, 1) != ";")
                        {
                            vTxtEscolheuMacAddress_Text = vTxtEscolheuMacAddress_Text + ";";
                        }
                        sqlInsert += ", lista_macaddress";
                        sqlParametros += ", " + CWB.strPARAM_WB_USUARIOS_LISTA_MACADDRESS + " ";
                        cmd.Parameters.Add(CWB.paramWB_USUARIOS_LISTA_MACADDRESS).Value = vTxtEscolheuMacAddress_Text;
                    }
                    else
                    {
                        LblInforma.Text = "O campo Mac Address deve ser preenchido.";
                        LblInforma.Visible = true;
                        return false;
                    }
                }
            

                // Both dates come from the database clock (getDate) at the moment of the insert,
                // not from the web server.
                sqlInsert += ", data_criacao, data_alt_senha)";
                sqlParametros += ", getDate(), getDate())";
                // The account is created only after every validation above has passed, so a
                // rejected form never leaves an orphan Membership user behind.
                Membership.CreateUser(vUserName_Text, CWB.SENHA_PADRAO_EM_BRANCO_MEMBERSHIP);
                dao.AbrirBanco();
                cmd.CommandText = sqlInsert + sqlParametros;
                // The transaction is started on the connection that AbrirBanco just opened, so the
                // open must come first. It wraps this single insert at Serializable isolation.
                transaçao = dao.Conexao().BeginTransaction(IsolationLevel.Serializable);
                cmd.Transaction = transaçao;
                cmd.ExecuteNonQuery();
                transaçao.Commit();
                
            }
            catch(Exception ex)
            {
                // Any exception in the try removes the Membership account, so an account never
                // exists without its usuarios row. Rollback runs only if the transaction had
                // already started.
                Membership.DeleteUser(vUserName_Text);
                if (transaçao != null) transaçao.Rollback();
                ErrorMessage.Text = "Não foi possível incluir o usuário." ;
                ErrorMessage.Visible = true;
                return false;
            }
            finally
            {
                // Finally runs on every path, including the early returns. The connection is
                // closed only if it was actually opened.
                cmd.Parameters.Clear();
                if (dao.Conexao().State == ConnectionState.Open) dao.FecharBanco();
                transaçao = null;
            }
            LblInformaSucesso.Text = "Usuário " + vUserName_Text.Trim() + " inserido com sucesso.";
            LblInformaSucesso.Visible = true;
            
            // Hides the MAC box again when it was not used, so the detail view does not show an
            // empty field.
            if (!CheckBoxMacAddress.Checked)
            {
                TxtEscolheuMacAddress.Visible = false;
            }
            else
            {
                CheckBoxMacAddress.Checked = true;
            }
            
            // Reloads the saved row from the database and switches to the read-only detail view,
            // so the screen shows exactly what was stored.
            buscaDadosUsuario(vUserName_Text);

            return true;
            
        }
        else
        {
            ErrorMessage.Text = "O usuário " + vUserName_Text.Trim() + " já existe.";
            ErrorMessage.Visible = true;
            return false;
        }
    }
    /// <summary>
    /// Maps a prod_codigo text code to the integer produtor key. A null argument searches for the
    /// empty string. Errors are swallowed, and if nothing matches the method returns the previous
    /// _cod_produtor value, which is 0 on a fresh request.
    /// </summary>
    protected int getCodigoProdutor(string produtor)
    {
        try
        {

            dao.AbrirBanco();
            SqlDataReader MyReader1;
            SqlCommand Cmd = new SqlCommand("select produtor from produtores where prod_codigo = @prod_codigo", dao.Conexao());
            Cmd.Parameters.AddWithValue("@prod_codigo", produtor ?? "");
            MyReader1 = Cmd.ExecuteReader();
            if (MyReader1.HasRows)
            {
                MyReader1.Read();
                // The cast needs an integer column. Any other type throws, and the empty catch
                // swallows it.
                _cod_produtor = (int)MyReader1["produtor"];
            }
            MyReader1.Close();

        }
        catch
        {
        }
        finally
        {
            if (dao.Conexao().State == ConnectionState.Open) dao.FecharBanco();
        }

        return _cod_produtor;

    }
    /// <summary>
    /// Updates the usuarios row whose nome equals the name in the form. It builds the SET clause
    /// from a fixed set of columns, appends the optional ones, and clears the alternatives that do
    /// not apply. It returns false, with a message, on any validation failure or exception.
    /// </summary>
    protected Boolean updateTabelaUsers()
    {
        validarEntradaDeDados();
        vDropList_SelectedItem_Value = cTelveTro.protegerSqlInjection(DropList.SelectedItem.Value);
        
        string sqlCommand;

        SqlCommand cmd = new SqlCommand();
        cmd.Connection = dao.Conexao();

        try
        {
            // The name parameter is used twice: once to set nome and again in the WHERE clause
            // added at the end.
            sqlCommand = "update usuarios set nome = " + CWB.strPARAM_WB_USUARIOS_NOME + ", grupo = " + CWB.strPARAM_WB_USUARIOS_GRUPO + ", e_mail = " +
                         CWB.strPARAM_WB_USUARIOS_E_MAIL + ", nome_completo = " + CWB.strPARAM_WB_USUARIOS_NOME_COMPLETO + ",situacao = " + CWB.strPARAM_WB_USUARIOS_SITUACAO +
                         ", tipo_acesso = " + CWB.strPARAM_WB_USUARIOS_TIPO_ACESSO + ", usuario_acao = " + CWB.strPARAM_WB_USUARIOS_USUARIO_ACAO +
                         ", usuario_pendencia = " + CWB.strPARAM_WB_USUARIOS_USUARIO_PENDENCIA +
                         ", horario_inicio = " + CWB.strPARAM_WB_USUARIOS_HORARIO_INICIO +
                         ", horario_fim = " + CWB.strPARAM_WB_USUARIOS_HORARIO_FIM +
                         ", dias_de_acesso = " + CWB.strPARAM_WB_USUARIOS_DIAS_ACESSO + 
                         " ";
            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = vUserName_Text;
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_GRUPO).Value = vDropDownListLogin_SelectedValue;
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_E_MAIL).Value = vEmail_Text;
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME_COMPLETO).Value = vNomeCompleto_Text;
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_SITUACAO).Value = vDropList_SelectedItem_Value;
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_TIPO_ACESSO).Value = vRadioButtonTipoAcesso_SelectedValue;
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_USUARIO_ACAO).Value = vDropAcoesClientes_SelectedValue;
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_USUARIO_PENDENCIA).Value = vDropPendenciasClientes_SelectedValue;
            // The schedule has three cases: both times filled stores them, and both empty writes
            // NULL, which clears any existing schedule. Exactly one filled shows the message,
            // empties both boxes and returns false.
            if (!vTxtHorarioInicio_Text.Equals("") && !vTxtHorarioFim_Text.Equals(""))
            {
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_HORARIO_INICIO).Value = vTxtHorarioInicio_Text;
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_HORARIO_FIM).Value = vTxtHorarioFim_Text;
            }else if(vTxtHorarioInicio_Text.Equals("") && vTxtHorarioFim_Text.Equals(""))
            {
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_HORARIO_INICIO).Value = DBNull.Value;
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_HORARIO_FIM).Value = DBNull.Value;
            }
            else
            {
                ErrorMessage.Text = "Para usar o controle de horário, os horários Início e Fim devem ser preenchidos!";
                ErrorMessage.Visible = true;
                limparCamposHorarios();
                return false;
            }
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_DIAS_ACESSO).Value = vRadioButtonDiasAcesso_SelectedValue;
            
            // When saving with situacao "A", a Membership account that is locked out gets
            // unlocked. The save continues whether or not the unlock succeeds.
            MembershipUser usuario = Membership.GetUser(vUserName_Text);
            // caso esteja desbloqueando usuario
            if (usuario != null && vDropList_SelectedItem_Value == "A")
            {
                if (usuario.IsLockedOut)
                {
                    if (usuario.UnlockUser())
                    {
                        // usuario desbloqueado agora irá para o código salvar normalmente
                    }
                }
            }
            // Blank writes a literal 0 and a number of 0 or more is passed as a parameter. A
            // negative value adds no clause, so the stored value stays. For example, "30" stores
            // 30, "-3" leaves the column unchanged, and "abc" makes int.Parse throw into the
            // catch.
            if (vTxtSenha1_Text.Trim() == "")
            {
                sqlCommand += ", dias_renovar_senha = 0";
            }
            else if (int.Parse(vTxtSenha1_Text) >= 0)
            {
                sqlCommand += ", dias_renovar_senha = " + CWB.strPARAM_WB_USUARIOS_DIAS_RENOVAR_SENHA;
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_DIAS_RENOVAR_SENHA).Value = int.Parse(vTxtSenha1_Text.Trim()); ;
            }

            // Each access type also nulls the other column, so at most one restriction is stored.
            // R keeps prefixo_rede, L keeps lista_ip, and any other type clears both.
            if (vRadioButtonTipoAcesso_SelectedValue == "R")
            {
                sqlCommand += ", prefixo_rede = " + CWB.strPARAM_WB_USUARIOS_PREFIXO_REDE + ", lista_ip = null";
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_PREFIXO_REDE).Value = vTxtEscolheuTipoAcesso_Text;

            }
            else if (vRadioButtonTipoAcesso_SelectedValue == "L")
            {
                // An empty list makes Substring receive index -1; the exception ends in the
                // catch's failure message.
                if (vTxtEscolheuTipoAcesso_Text.Substring(vTxtEscolheuTipoAcesso_Text.Length - 1, 1) != ";")
                {
                    vTxtEscolheuTipoAcesso_Text = vTxtEscolheuTipoAcesso_Text + ";";

                }
                sqlCommand += ", lista_ip = " + CWB.strPARAM_WB_USUARIOS_LISTA_IP + ", prefixo_rede = null";
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_LISTA_IP).Value = vTxtEscolheuTipoAcesso_Text;
                // lista_macaddress is written only inside the L branch and only when the box is
                // ticked. In every other case the stored MAC list is left as it is.
                if (CheckBoxMacAddress.Checked)
                {
                    if (vTxtEscolheuMacAddress_Text.Substring(vTxtEscolheuMacAddress_Text.Length - 1, 1) != ";")
                    {
                        vTxtEscolheuMacAddress_Text = vTxtEscolheuMacAddress_Text + ";";
                    }
                    sqlCommand += ", lista_macaddress = " + CWB.strPARAM_WB_USUARIOS_LISTA_MACADDRESS;
                    cmd.Parameters.Add(CWB.paramWB_USUARIOS_LISTA_MACADDRESS).Value = vTxtEscolheuMacAddress_Text;
                }
            }
            else
            {
                sqlCommand += ", prefixo_rede = null, lista_ip = null";
            }

            // Each user type sets its own link column and nulls the other two. Type N, or any
            // other value, clears all three.
            if (vDdlTipoUsuario_SelectedValue == "P")
            {
                if (SelecionaModalProdutor.HasItemSelected())
                {
                    sqlCommand += ", produtor = " + CWB.paramWB_USUARIOS_PRODUTOR + ", cliente = null, grupo_cliente = null";
                    cmd.Parameters.Add(CWB.paramWB_USUARIOS_PRODUTOR).Value = vSelecionaModalProdutor_LabelCodigoInterno_Text;
                }
                else
                {
                    LblInforma.Text = "Para Usuário Produtor, o Produtor deve ser selecionado!";
                    LblInforma.Visible = true;
                    return false;
                }
            }
            else if (vDdlTipoUsuario_SelectedValue == "C")
            {
                if (SelecionaModalCliente.HasItemSelected())
                {
                    sqlCommand += ", cliente = " + CWB.strPARAM_WB_USUARIOS_CLIENTE + ", produtor = null, grupo_cliente = null";
                    cmd.Parameters.Add(CWB.paramWB_USUARIOS_CLIENTE).Value = vSelecionaModalCliente_LabelCodigoInterno_Text;
                }
                else
                {
                    LblInforma.Text = "Para Usuário Cliente, o Cliente deve ser selecionado!";
                    LblInforma.Visible = true;
                    return false;
                }
            }
            else if (ddlTipoUsuario.SelectedValue == "GC")
            {
                if (SelecionaModalGrupoClientes.HasItemSelected())
                {
                    sqlCommand += ", grupo_cliente = " + CWB.strPARAM_WB_USUARIOS_GRUPO_CLIENTE + ", produtor = null, cliente = null";
                    cmd.Parameters.Add(CWB.paramWB_USUARIOS_GRUPO_CLIENTE).Value = vSelecionaModalGrupoClientes_LabelCodigoInterno_Text;
                }
                else
                {
                    LblInforma.Text = "Para Usuário Grupo de Cliente, o Grupo de Cliente deve ser selecionado!";
                    LblInforma.Visible = true;
                    return false;
                }
            }
            else
            {
                sqlCommand += ", produtor = null, cliente = null, grupo_cliente = null";
            }

            // UserName is disabled while editing (see ImgBtAlterar_Click), so the name in the
            // WHERE clause is the record that was loaded.
            sqlCommand += " where nome = " + CWB.strPARAM_WB_USUARIOS_NOME + " ";
            dao.AbrirBanco();
            cmd.CommandText = sqlCommand;
            // As in the insert, the connection is opened before the transaction is started, and
            // the update commits only if ExecuteNonQuery does not throw.
            transaçao = dao.Conexao().BeginTransaction(IsolationLevel.Serializable);
            cmd.Transaction = transaçao;
            cmd.ExecuteNonQuery();
            transaçao.Commit();

        }
        catch
        {
            if (transaçao != null) transaçao.Rollback();
            ErrorMessage.Text = "Não foi possível atualizar o usuário.";
            ErrorMessage.Visible = true;
            return false;

        }
        finally
        {
            cmd.Parameters.Clear();

            if (dao.Conexao().State == ConnectionState.Open) dao.FecharBanco();
            transaçao = null;
        }

        // A reset requested by BtResetaSenha_Click is applied only after the update has committed.
        // The flag is then removed so the next save does not reset again, while a failed save
        // leaves the flag for the next successful one.
        if (ViewState["resetar_senha"] != null)
        {
            resetarSenha();
            ViewState.Remove("resetar_senha");
        }

        LblInformaSucesso.Text = "Usuário " + vUserName_Text.Trim() + " alterado com sucesso.";
        LblInformaSucesso.Visible = true;
        
        // Reloads the row and returns the form to read-only detail mode.
        buscaDadosUsuario(vUserName_Text);

        return true;
    }
    /// <summary>
    /// Redirecting reloads the page from scratch in grid mode.
    /// </summary>
    protected void ContinueButton_Click1(object sender, EventArgs e)
    {
        Response.Redirect("Usuarios.aspx");
    }

    protected void mudouTextoRadioButton(object sender, EventArgs e)
    {
        mudouTextoRadioButton();
    }

    /// <summary>
    /// Adjusts the access textbox to the selected access type: R gives one line of at most 15
    /// characters, L gives a multi-line box of 255 with the example label, and anything else hides
    /// the box. Both the radio-button event and buscaDadosUsuario call it, so the layout matches a
    /// freshly loaded record.
    /// </summary>
    public void mudouTextoRadioButton()
    {
        if (RadioButtonTipoAcesso.SelectedItem.Value == "R")
        {
            LblEscolheuTipoAcesso.Text = "Prefixo Rede:";
            LblEscolheuTipoAcesso.Visible = true;

            TxtEscolheuTipoAcesso.Height = 16;
            TxtEscolheuTipoAcesso.Width = 260;
            TxtEscolheuTipoAcesso.Visible = true;
            TxtEscolheuTipoAcesso.TextMode = TextBoxMode.SingleLine;
            TxtEscolheuTipoAcesso.MaxLength = 15;

            LblExemploIp.Visible = false;
            TxtEscolheuTipoAcesso.Focus();
        }
        else if (RadioButtonTipoAcesso.SelectedItem.Value == "L")
        {
            LblEscolheuTipoAcesso.Text = "IPs de Acesso à Aplicação:";
            LblEscolheuTipoAcesso.Visible = true;

            LblExemploIp.Visible = true;

            TxtEscolheuTipoAcesso.Height = 32;
            TxtEscolheuTipoAcesso.Width = 350;
            TxtEscolheuTipoAcesso.Visible = true;
            TxtEscolheuTipoAcesso.TextMode = TextBoxMode.MultiLine;
            TxtEscolheuTipoAcesso.MaxLength = 255;
            TxtEscolheuTipoAcesso.Focus();
        }
        else
        {
            TxtEscolheuTipoAcesso.Visible = false;
            LblEscolheuTipoAcesso.Visible = false;
            LblExemploIp.Visible = false;
        }
    }

    /// <summary>
    /// Shows or hides the renewal-days input when the checkbox changes. In cloud mode the labels
    /// appear but TxtSenha1 stays hidden.
    /// </summary>
    protected void diasAlteraSenha(object sender, EventArgs e)
    {
        if (Session[CWB.SESSION_KEY_EHCLOUDLDA] != null)
        {
            ehCloudMELDAREL = Convert.ToBoolean(Session[CWB.SESSION_KEY_EHCLOUDLDA]);
        }
        if (CbAlterarSenhaPeriodo.Checked)
        {
            LblSenha1.Visible = true;
            LblSenha2.Visible = true;
            if (!ehCloudMELDAREL)
            {
                TxtSenha1.Visible = true;
            }
        }
        else
        {
            LblSenha1.Visible = false;
            LblSenha2.Visible = false;
            TxtSenha1.Visible = false;
            // Resetting the box to "0" means a later save stores 0, which buscaDadosUsuario reads
            // back as renewal switched off.
            TxtSenha1.Text = "0";
        }
    }
    protected void abreCaixaMacAdress(object sender, EventArgs e)
    {
        abreCaixaMacAdress();
    }
    /// <summary>
    /// Shows the multi-line MAC box (255 characters) only while the checkbox is ticked. Its text is
    /// kept when the box is hidden.
    /// </summary>
    public void abreCaixaMacAdress()
    {
        if (CheckBoxMacAddress.Checked)
        {
            TxtEscolheuMacAddress.Height = 32;
            TxtEscolheuMacAddress.Width = 350;
            TxtEscolheuMacAddress.Visible = true;
            TxtEscolheuMacAddress.TextMode = TextBoxMode.MultiLine;
            TxtEscolheuMacAddress.MaxLength = 255;
        }
        else
        {
            TxtEscolheuMacAddress.Visible = false;
        }
    }
    /// <summary>
    /// With the default arguments the full list is loaded. Otherwise argFiltroWhere is a fragment
    /// built by CGrid and argParametros holds its values, and the two must match.
    /// </summary>
    public void montaGridUsuario(string argFiltroWhere ="", List<Object> argParametros = null)
    {
        CUsuarioDAO cus = new CUsuarioDAO();
        DataTable dt = cus.getUsuarios(argFiltroWhere, argParametros);

        GridUsuarios.DataSource = dt;
        GridUsuarios.DataBind();

        // The count is the number of rows the query returned, not the number on the current grid
        // page.
        LblTotalRegistros.Text = dt.Rows.Count.ToString() + " Registro(s)";
    }
    protected void BtAtualizar_Click(object sender, EventArgs e)
    {
        updateTabelaUsers();
    }
    /// <summary>
    /// Changing page rebinds the grid with the stored filter: the fragment comes from ViewState and
    /// its parameters from Session, so both must come from the same search.
    /// </summary>
    public void trocaPagina(Object sender, GridViewPageEventArgs e)
    {
        GridUsuarios.PageIndex = e.NewPageIndex;
        montaGridUsuario(this.ViewState["sql_where_usuario"] != null ? this.ViewState["sql_where_usuario"].ToString() : "", Session["sql_where_usuario_parameters"] != null ? (List<Object>)Session["sql_where_usuario_parameters"] : null);
    }
    protected void GridUsuarios_RowCommand(object sender, GridViewCommandEventArgs e)
    {

        // The row's CommandArgument is passed to buscaDadosUsuario as the user name to open.
        if (e.CommandName == "SelecionaUsuario")
        {
            
            buscaDadosUsuario(e.CommandArgument.ToString());

            // Export stays disabled while a single record is shown, and alterarEstadoPagina
            // enables it again in grid mode.
            CBotao.desabilitaImageButton(ImgBtExportPlanilhaToExcel);
        }
    }
    /// <summary>
    /// Does the reverse of getCodigoProdutor on its own connection from Application["CS"]: it maps
    /// the integer key to prod_codigo. Errors are swallowed, and the method returns the previous
    /// _cod_produtor2 value when no row is found.
    /// </summary>
    protected string getCodProdutor(int produtor)
    {
        SqlDataReader MyReader1;
        SqlConnection conn = new SqlConnection(Application["CS"].ToString());
        SqlCommand Cmd = new SqlCommand("select prod_codigo from produtores where produtor = " + produtor, conn);

        try
        {
            conn.Open();
            MyReader1 = Cmd.ExecuteReader();
            if (MyReader1.HasRows)
            {
                MyReader1.Read();
                _cod_produtor2 = (string)MyReader1["prod_codigo"];
            }
            MyReader1.Close();

        }
        catch
        {
        }
        finally
        {
            if (conn.State == ConnectionState.Open) conn.Close();
        }

        return _cod_produtor2;

    }

    /// <summary>
    /// Looks up prod_fantasia for the integer key on its own connection. It follows the same rules
    /// as getCodProdutor: errors are swallowed, and the previous value is returned when nothing is
    /// found.
    /// </summary>
    protected string getFantasiaProdutor(int produtor)
    {
        SqlDataReader MyReader1;
        SqlConnection conn = new SqlConnection(Application["CS"].ToString());
        SqlCommand Cmd = new SqlCommand("select prod_fantasia from produtores where produtor = " + produtor, conn);

        try
        {
            conn.Open();
            MyReader1 = Cmd.ExecuteReader();
            if (MyReader1.HasRows)
            {
                MyReader1.Read();
                _fantasia_produtor = (string)MyReader1["prod_fantasia"];
            }
            MyReader1.Close();

        }
        catch
        {
        }
        finally
        {
            if (conn.State == ConnectionState.Open) conn.Close();
        }

        return _fantasia_produtor;

    }

    /// <summary>
    /// Quick filter on sigla and grupo. The processed copies only decide whether anything was
    /// typed, while CGrid.adicionaWHEREsql reads the TextBox controls themselves.
    /// </summary>
    protected void BtFiltrar1_Click(object sender, EventArgs e)
    {
        vTxtPesquisaGrupo_Text = cTelveTro.protegerSqlInjection(TxtPesquisaGrupo.Text);
        vTxtPesquisaSigla_Text = cTelveTro.protegerSqlInjection(TxtPesquisaSigla.Text);
        
        if (vTxtPesquisaGrupo_Text.Trim() != "" || vTxtPesquisaSigla_Text.Trim() != "")
        {
            CGrid cGrid = new CGrid();
            cGrid.adicionaWHEREsql(TxtPesquisaSigla, "nome");
            cGrid.adicionaWHEREsql(TxtPesquisaGrupo, "descricao");

            montaGridUsuario(cGrid.sql, (List<Object>)cGrid.sqlParametros);
            // Saves the fragment and its parameters so paging, the back button and the export
            // reuse this search.
            this.ViewState["sql_where_usuario"] = cGrid.sql;
            Session["sql_where_usuario_parameters"] = (List<Object>)cGrid.sqlParametros;
        }
        else
        {
            // An empty search resets both stores, so later paging and export show every user.
            montaGridUsuario();
            this.ViewState["sql_where_usuario"] = "";
            Session["sql_where_usuario_parameters"] = null;
        }

        // Switches the accordion back to its first pane after filtering.
        Accordion1.SelectedIndex = 0;
    }
    /// <summary>
    /// Advanced filter on sigla, grupo, nome_completo and situacao, handled the same way as the
    /// quick filter: stored when any field is filled, cleared otherwise.
    /// </summary>
    protected void BtFiltrar2_Click(object sender, EventArgs e)
    {
        vTxtPesquisaSigla2_Text = cTelveTro.protegerSqlInjection(TxtPesquisaSigla2.Text);
        vTxtPesquisaGrupo2_Text = cTelveTro.protegerSqlInjection(TxtPesquisaGrupo2.Text);
        vTxtPesquisaNomeCompleto_Text = cTelveTro.protegerSqlInjection(TxtPesquisaNomeCompleto.Text);
        vTxtPesquisaStatus_Text = cTelveTro.protegerSqlInjection(TxtPesquisaStatus.Text);
        if (vTxtPesquisaSigla2_Text.Trim() != "" || vTxtPesquisaGrupo2_Text.Trim() != "" || vTxtPesquisaNomeCompleto_Text.Trim() != "" || vTxtPesquisaStatus_Text.Trim() != "")
        {
            CGrid cGrid = new CGrid();
            cGrid.adicionaWHEREsql(TxtPesquisaSigla2, "nome");
            cGrid.adicionaWHEREsql(TxtPesquisaGrupo2, "descricao");
            cGrid.adicionaWHEREsql(TxtPesquisaNomeCompleto, "nome_completo");
            cGrid.adicionaWHEREsql(TxtPesquisaStatus, "situacao");

            montaGridUsuario(cGrid.sql, (List<Object>)cGrid.sqlParametros);
            this.ViewState["sql_where_usuario"] = cGrid.sql;
            Session["sql_where_usuario_parameters"] = (List<Object>)cGrid.sqlParametros;
        }
        else
        {
            montaGridUsuario();
            this.ViewState["sql_where_usuario"] = "";
            Session["sql_where_usuario_parameters"] = null;
        }
        Accordion1.SelectedIndex = 0;
    }

    /// <summary>
    /// Only marks the reset in ViewState and shows the current time as a preview. The password
    /// actually changes after the next successful update, in resetarSenha.
    /// </summary>
    protected void BtResetaSenha_Click(object sender, EventArgs e)
    {
        LblUltimaAlteracaoSenha.Text = DateTime.Now.ToString();
        ViewState["resetar_senha"] = 1;
    }

    /// <summary>
    /// Switches to an empty insert form: user type N, access T, days T, renewal "0", and no MAC
    /// list. Setting ViewState["alteracao"] to false sends the next Salvar to insertTabelaUsers.
    /// </summary>
    protected void ImgBtIncluir_Click(object sender, ImageClickEventArgs e)
    {
        Label lbl = (Label)this.Page.Master.FindControl("LblTituloPagina");
        lbl.Text = "Gerenciar Usuários - Inclusão";
        lbl.Visible = true;
        Email.Text = "";
        NomeCompleto.Text = "";
        UserName.Text = "";
        alterarEstadoPagina(CWB.ESTADO_PAGINA_EDICAO);
        ViewState["alteracao"] = false;
        PlCadastro.Visible = true;
        LblInforma.Visible = false;
        LblInformaSucesso.Visible = false;
        
        GridUsuarios.Visible = false;
        BtResetaSenha.Enabled = false;
        btnLimpaCamposHorarios.Visible = false;
        ddlTipoUsuario.ClearSelection();
        // FindByValue returns null when no item has that value, so this line depends on the list
        // containing "N". The same holds for "T" below.
        ddlTipoUsuario.Items.FindByValue("N").Selected = true;
        SelecionaModalCliente.Visible = false;
        SelecionaModalCliente.Clear();
        SelecionaModalGrupoClientes.Clear();
        SelecionaModalGrupoClientes.Visible = false;
        SelecionaModalProdutor.Clear();
        SelecionaModalProdutor.Visible = false;
        BtResetaSenha.Visible = false;
        btnLimpaCamposHorarios.Visible = false;
        Accordion1.Visible =false;
        LblTotalRegistros.Visible = false;
        DropAcoesClientes.ClearSelection();
        DropPendenciasClientes.ClearSelection();
        DropDownListLogin.ClearSelection();
        DropList.ClearSelection();
        TxtEscolheuTipoAcesso.Text = "";
        TxtEscolheuTipoAcesso.Visible = false;
        RadioButtonTipoAcesso.ClearSelection();
        RadioButtonTipoAcesso.Items.FindByValue("T").Selected = true;
        RadioButtonDiasAcesso.ClearSelection();
        RadioButtonDiasAcesso.Items.FindByValue("T").Selected = true;
        LblEscolheuTipoAcesso.Visible = false;
        LblExemploIp.Visible = false;

        LblSenha1.Visible = false;
        LblSenha2.Visible = false;
        TxtSenha1.Text = "0";
        TxtSenha1.Visible = false;
        CbAlterarSenhaPeriodo.Checked = false;

        LblUltimaAlteracaoSenha.Text = DateTime.Now.ToString();
        LblCriacaoUsuario.Text = DateTime.Now.ToString();

        CheckBoxMacAddress.Checked = false;
        TxtEscolheuMacAddress.Visible = false;
        TxtEscolheuMacAddress.Text = "";

        // The flag is refreshed from the session so the renewal checkbox, and habilitaControles
        // later on, respect cloud mode.
        if (Session[CWB.SESSION_KEY_EHCLOUDLDA] != null)
        {
            ehCloudMELDAREL = Convert.ToBoolean(Session[CWB.SESSION_KEY_EHCLOUDLDA]);
        }

        if(ehCloudMELDAREL)
        {
            CbAlterarSenhaPeriodo.Enabled = false;
        }

        TxtHoraInicio.Text = "";
        TxtHoraTermino.Text = "";

        habilitaControles();
        CMenu cMenu = new CMenu();
        // Rebuilds the menus with the true flag while editing. Session[CWB.SESSION_KEY_UNOME] must
        // be set, because ToString is called on it.
        cMenu.montaMenuSuperior((Menu)this.Page.Master.FindControl("Menu2"), Session[CWB.SESSION_KEY_UNOME].ToString(), true);
        cMenu.montaTreeView("suporte.aspx", (TreeView)this.Page.Master.FindControl("TvMenuLateral"), true);
    }

    /// <summary>
    /// Deletes the user named in UserName through CUsuarioDAO.ExcluirUsuario, then redirects so the
    /// page reloads in grid mode.
    /// </summary>
    protected void ImgBtExclusao_Click(object sender, ImageClickEventArgs e)
    {
        vUserName_Text = cTelveTro.protegerSqlInjection(UserName.Text);
        CUsuarioDAO cUsuarioDAO = new CUsuarioDAO();
        cUsuarioDAO.ExcluirUsuario(vUserName_Text);
        Response.Redirect("usuarios.aspx");
        alterarEstadoPagina(CWB.ESTADO_PAGINA_CONSULTA_PLANILHA);
    }

    /// <summary>
    /// Unlocks the loaded record for editing. UserName stays disabled because updateTabelaUsers
    /// uses it as the key in the WHERE clause.
    /// </summary>
    protected void ImgBtAlterar_Click(object sender, ImageClickEventArgs e)
    {
        Label lbl = (Label)this.Page.Master.FindControl("LblTituloPagina");
        lbl.Text = "Gerenciar Usuários - Alteração";
        
        LblInformaSucesso.Visible = false;
        LblInforma.Visible = false;
        alterarEstadoPagina(CWB.ESTADO_PAGINA_EDICAO);
        ViewState["alteracao"] = true;
        habilitaControles();
        CTextBox.desabilitaTextBox(UserName);
        // Only edit mode shows and enables the reset and clear-schedule buttons.
        CBotao.habilitaBotaoGrande(BtResetaSenha);
        BtResetaSenha.Visible = true;
        CBotao.habilitaBotaoGrande(btnLimpaCamposHorarios);
        btnLimpaCamposHorarios.Visible = true;
        CMenu cMenu = new CMenu();
        cMenu.montaMenuSuperior((Menu)this.Page.Master.FindControl("Menu2"), Session[CWB.SESSION_KEY_UNOME].ToString(), true);
        cMenu.montaTreeView("suporte.aspx", (TreeView)this.Page.Master.FindControl("TvMenuLateral"), true);
    }
    /// <summary>
    /// The cast needs ViewState["alteracao"] to be set; Incluir and Alterar set it, and Cancel is
    /// enabled only in edit mode.
    /// </summary>
    protected void ImgBtCancelar_Click(object sender, ImageClickEventArgs e)
    {
        if ((bool)ViewState["alteracao"])
        {
            // Cancelling an edit reloads the stored record from the database, discarding what was
            // typed, and returns to read-only detail.
            vUserName_Text = cTelveTro.protegerSqlInjection(UserName.Text);
            Label lbl = (Label)this.Page.Master.FindControl("LblTituloPagina");
            lbl.Text = "Gerenciar Usuários";
            lbl.Visible = true;
            alterarEstadoPagina(CWB.ESTADO_PAGINA_CONSULTA_DETALHE);
            buscaDadosUsuario(vUserName_Text);
            CMenu cMenu = new CMenu();
            cMenu.montaMenuSuperior((Menu)this.Page.Master.FindControl("Menu2"), Session[CWB.SESSION_KEY_UNOME].ToString(), false);
            cMenu.montaTreeView("suporte.aspx", (TreeView)this.Page.Master.FindControl("TvMenuLateral"), false);
        }
        else
        {
            // Cancelling an insert clears ViewState, which drops the stored filter fragment, and
            // reloads the page.
            ViewState.Clear();
            Response.Redirect("Usuarios.aspx");
        }
    }

    /// <summary>
    /// An empty override turns off the page's check that a server control is rendered inside a
    /// runat=server form; that check would otherwise throw when a control is rendered on its own.
    /// </summary>
    public override void VerifyRenderingInServerForm(System.Web.UI.Control control)
    {
    }

    /// <summary>
    /// Exports with the grid as the data source and the same stored filter fragment and parameters
    /// as the screen.
    /// </summary>
    protected void ImgBtExportPlanilhaToExcel_Click(object sender, ImageClickEventArgs e)
    {
        CUsuarioDAO cUsuarioDAO = new CUsuarioDAO();
        CRelatorio vRelatorio = new CRelatorioPlanilhaExcel(this, cUsuarioDAO, "Planilha Usuários");
        ((CRelatorioPlanilhaExcel)vRelatorio).DataSource = GridUsuarios;
        vRelatorio.imprimir(this.ViewState["sql_where_usuario"] != null ? this.ViewState["sql_where_usuario"].ToString() : "", Session["sql_where_usuario_parameters"] != null ? (List<Object>)Session["sql_where_usuario_parameters"] : null);
    }
    /// <summary>
    /// ResetPassword produces a new random password, which ChangePassword immediately replaces with
    /// the default constant. The lower-cased name is then passed to ud.setSenhaUsuarioWinbonus. A
    /// name with no Membership account makes GetUser return null and the next line throw.
    /// </summary>
    protected void resetarSenha()
    {
        vUserName_Text = cTelveTro.protegerSqlInjection(UserName.Text);
        
        MembershipUser u = Membership.GetUser(vUserName_Text);
        u.ChangePassword(u.ResetPassword(), CWB.SENHA_PADRAO_EM_BRANCO_MEMBERSHIP);
        ud.setSenhaUsuarioWinbonus(null, vUserName_Text.ToLower(), true);
           
    }
    /// <summary>
    /// Clears the messages from the previous attempt, then uses ViewState["alteracao"] to choose
    /// between insert and update.
    /// </summary>
    protected void ImgBtSalvar_Click(object sender, ImageClickEventArgs e)
    {
        LblInforma.Text = "";
        LblInforma.Visible = false;
        LblInformaSucesso.Text = "";
        LblInformaSucesso.Visible = false;

        bool resultado = false;
        if (!(bool)ViewState["alteracao"])
        {
            resultado = insertTabelaUsers();
        }
        else
        {
            resultado = updateTabelaUsers();
        }
        // Success leaves the page in read-only detail. Failure stays in edit mode so the user can
        // correct the form without losing it.
        if (resultado)
        {
            alterarEstadoPagina(CWB.ESTADO_PAGINA_CONSULTA_DETALHE);
        }
        else
        {
            alterarEstadoPagina(CWB.ESTADO_PAGINA_EDICAO);
        }
        // Rebuilds the side menu with the false flag after the save.
        CMenu cMenu = new CMenu();       
        cMenu.montaTreeView("suporte.aspx", (TreeView)this.Page.Master.FindControl("TvMenuLateral"), false);
       
    }
    /// <summary>
    /// Loads one user by name into the detail form, switches to detail mode and locks every
    /// control. Errors are swallowed, so a missing or unreadable record leaves the form partly
    /// filled but still read-only.
    /// </summary>
    protected void buscaDadosUsuario(String usuario)
    {
        SqlDataReader MyReader1;
        CCliente CCliente = new CCliente();

        GridUsuarios.Visible = false;
        PlCadastro.Visible = true;
        Accordion1.Visible = false;
        LblTotalRegistros.Visible = false;
        CBotao.desabilitaBotaoGrande(BtResetaSenha);
        CBotao.desabilitaBotaoGrande(btnLimpaCamposHorarios);
        alterarEstadoPagina(CWB.ESTADO_PAGINA_CONSULTA_DETALHE);
        try
        {
            dao.AbrirBanco();
            // The inner join with aspnet_Roles supplies RoleName. A user whose grupo has no role
            // row returns nothing, and the form is not filled.
            SqlCommand Cmd = new SqlCommand("select produtor, data_criacao, data_aviso_wb, data_alt_senha, nome_completo, e_mail, situacao, tipo_acesso, lista_ip, lista_macaddress, prefixo_rede, RoleName, dias_renovar_senha, usuario_acao,usuario_pendencia, cliente, grupo_cliente, horario_inicio, horario_fim, dias_de_acesso from usuarios u inner join aspnet_Roles ar on u.grupo = ar.grupo where nome = " + CWB.strPARAM_WB_USUARIOS_NOME + " ", dao.Conexao());
            Cmd.Parameters.Clear();
            // Looks the name up in upper case, matching how insertTabelaUsers stores it.
            Cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = usuario.ToUpper();
            try
            {
                MyReader1 = Cmd.ExecuteReader();
            }
            finally
            {
                Cmd.Parameters.Clear();
            }
            if (MyReader1.HasRows)
            {
                MyReader1.Read();
                NomeCompleto.Text = MyReader1["nome_completo"].ToString();
                UserName.Text = usuario;
                Email.Text = MyReader1["e_mail"].ToString();
                LblCriacaoUsuario.Text = MyReader1["data_criacao"].ToString();
                LblUltimaAlteracaoSenha.Text = MyReader1["data_alt_senha"].ToString();
                DropDownListLogin.ClearSelection();
                // The role is selected by its display text, so the RoleName from the join must
                // match a list item exactly.
                DropDownListLogin.Items.FindByText((string)MyReader1["RoleName"]).Selected = true;
                ddlTipoUsuario.ClearSelection();
                ddlTipoUsuario.Items.FindByValue("N").Selected = true;

                string codigoProdutor;
                // A NULL column reads as DBNull, and its ToString is empty, so only a stored value
                // passes this test.
                if (MyReader1["produtor"].ToString() != null && MyReader1["produtor"].ToString() != "")
                {
                    SelecionaModalProdutor.Visible = true;
                    SelecionaModalGrupoClientes.Visible = false;
                    SelecionaModalCliente.Visible = false;
                    ddlTipoUsuario.ClearSelection();
                    ddlTipoUsuario.Items.FindByValue("P").Selected = true;
                    // CCliente turns the stored integer key into the code shown in the picker, the
                    // internal code label and the trading name.
                    codigoProdutor = CCliente.getCodProdutor(int.Parse(MyReader1["produtor"].ToString()));
                    SelecionaModalProdutor.LabelCodigoInterno.Text = CCliente.getCodInternoProdutor(codigoProdutor).ToString();
                    SelecionaModalProdutor.LinkButtonEscolhido.Text = codigoProdutor;
                    SelecionaModalProdutor.LabelEscolhido.Text = CCliente.getFantasiaProdutor(int.Parse(MyReader1["produtor"].ToString()));
                }
                else
                {
                    SelecionaModalProdutor.Visible = false;
                }

                string codigoCliente;
                // The columns are checked in the order produtor, cliente, grupo_cliente, and a
                // later non-empty one overrides both the visibility and the type list. For
                // example, a row with both produtor and cliente set is shown as type C.
                if (MyReader1["cliente"].ToString() != null && MyReader1["cliente"].ToString() != "")
                {
                    SelecionaModalProdutor.Visible = false;
                    SelecionaModalGrupoClientes.Visible = false;
                    SelecionaModalCliente.Visible = true;
                    ddlTipoUsuario.ClearSelection();
                    ddlTipoUsuario.Items.FindByValue("C").Selected = true;
                    codigoCliente = CCliente.getCodigoCliente(int.Parse(MyReader1["cliente"].ToString()));
                    SelecionaModalCliente.LabelCodigoInterno.Text = CCliente.getCodigoInterno(codigoCliente).ToString();
                    SelecionaModalCliente.LinkButtonEscolhido.Text = codigoCliente;
                    SelecionaModalCliente.LabelEscolhido.Text = CCliente.getFantasiaCliente(int.Parse(MyReader1["cliente"].ToString()));
                }
                else
                {
                    SelecionaModalCliente.Visible = false;
                }

                String grupoCliente;
                if (MyReader1["grupo_cliente"].ToString() != null && MyReader1["grupo_cliente"].ToString() != "")
                {
                    SelecionaModalProdutor.Visible = false;
                    SelecionaModalGrupoClientes.Visible = true;
                    SelecionaModalCliente.Visible = false;
                    ddlTipoUsuario.ClearSelection();
                    ddlTipoUsuario.Items.FindByValue("GC").Selected = true;

                    // For a client group the stored code is used both as the internal code and as
                    // the visible link text.
                    grupoCliente = MyReader1["grupo_cliente"].ToString();


                    SelecionaModalGrupoClientes.LabelCodigoInterno.Text = grupoCliente;
                    SelecionaModalGrupoClientes.LinkButtonEscolhido.Text = grupoCliente;
                    SelecionaModalGrupoClientes.LabelEscolhido.Text = CCliente.getDescricaoGrupoCliente(MyReader1["grupo_cliente"].ToString());
                }
                else
                {
                    SelecionaModalGrupoClientes.Visible = false;
                }

                // 0 means no periodic renewal, so the checkbox is ticked only for a non-zero
                // number of days.
                if (Convert.ToInt32(MyReader1["dias_renovar_senha"]) != 0)
                {
                    CbAlterarSenhaPeriodo.Checked = true;
                    LblSenha1.Visible = true;
                    TxtSenha1.Visible = true;
                    LblSenha2.Visible = true;
                    TxtSenha1.Text = MyReader1["dias_renovar_senha"].ToString();
                }
                else
                {
                    LblSenha1.Visible = false;
                    LblSenha2.Visible = false;
                    TxtSenha1.Visible = false;
                    TxtSenha1.Text = "0";
                    CbAlterarSenhaPeriodo.Checked = false;
                }

                RadioButtonTipoAcesso.ClearSelection();
                CheckBoxMacAddress.Checked = false;

                // lista_ip takes precedence over prefixo_rede, and when both are empty the access
                // type is T (no restriction).
                if (MyReader1["lista_ip"].ToString() == "" && MyReader1["prefixo_rede"].ToString() == "")
                {
                    RadioButtonTipoAcesso.Items.FindByValue("T").Selected = true;
                }
                else if (MyReader1["lista_ip"].ToString() != "")
                {
                    RadioButtonTipoAcesso.Items.FindByValue("L").Selected = true;
                    TxtEscolheuTipoAcesso.Text = MyReader1["lista_ip"].ToString();
                }
                else
                {
                    RadioButtonTipoAcesso.Items.FindByValue("R").Selected = true;
                    TxtEscolheuTipoAcesso.Text = MyReader1["prefixo_rede"].ToString();
                }

                RadioButtonDiasAcesso.ClearSelection();

                // An empty dias_de_acesso is treated the same as "T"; any other value selects "U".
                if (MyReader1["dias_de_acesso"].ToString() == "T" || MyReader1["dias_de_acesso"].ToString() == "")
                {
                    RadioButtonDiasAcesso.Items.FindByValue("T").Selected = true;
                }
                else
                {
                    RadioButtonDiasAcesso.Items.FindByValue("U").Selected = true;
                }

                TxtHoraInicio.Text = MyReader1["horario_inicio"].ToString();
                TxtHoraTermino.Text = MyReader1["horario_fim"].ToString();

                DropList.ClearSelection();
                // A stored value with no matching item makes FindByValue return null, and the
                // NullReferenceException is swallowed by the catch. The fields after it then keep
                // their earlier state.
                DropList.Items.FindByValue(MyReader1["situacao"].ToString()).Selected = true;

                DropAcoesClientes.ClearSelection();
                DropAcoesClientes.Items.FindByValue(MyReader1["usuario_acao"].ToString()).Selected = true;

                DropPendenciasClientes.ClearSelection();
                DropPendenciasClientes.Items.FindByValue(MyReader1["usuario_pendencia"].ToString()).Selected = true;
            }
            MyReader1.Close();
        }
        catch
        {
        }
        finally
        {
            // Closes the shared connection if it is open, including after a swallowed error.
            // Closing it also ends the reader if Close was skipped.
            if (dao.Conexao().State == ConnectionState.Open) dao.FecharBanco();
        }

        // Runs even after an error: it fits the access textbox to the selected type and locks
        // every control.
        mudouTextoRadioButton();
        desabilitaControles();

    }

    /// <summary>
    /// Makes the whole form read-only, including the three pickers, for the detail view.
    /// </summary>
    protected void desabilitaControles()
    {
        RadioButtonTipoAcesso.Enabled = false;
        RadioButtonDiasAcesso.Enabled = false;
        CbAlterarSenhaPeriodo.Enabled = false;
        desabilitaTextBoxs();
        desabilitaDropDownLists();
        SelecionaModalCliente.Disable();
        SelecionaModalGrupoClientes.Disable();
        SelecionaModalProdutor.Disable();
        
    }
    /// <summary>
    /// The session flag has to be read before habilitaTextBoxs runs, because that method checks the
    /// field to decide whether TxtSenha1 may be enabled.
    /// </summary>
    protected void habilitaControles()
    {
        if (Session[CWB.SESSION_KEY_EHCLOUDLDA] != null)
        {
            ehCloudMELDAREL = Convert.ToBoolean(Session[CWB.SESSION_KEY_EHCLOUDLDA]);
        }
        RadioButtonTipoAcesso.Enabled = true;
        RadioButtonDiasAcesso.Enabled = true;
        if(ehCloudMELDAREL)
        {
            CbAlterarSenhaPeriodo.Enabled = false;
        }else
        {
            CbAlterarSenhaPeriodo.Enabled = true;
        }
        habilitaTextBoxs();
        habilitaDropDownLists();
        SelecionaModalProdutor.Enable();
        SelecionaModalGrupoClientes.Enable();
        SelecionaModalCliente.Enable();
    }
    /// <summary>
    /// UserName is enabled here too. ImgBtAlterar_Click disables it again right after calling
    /// habilitaControles, so it can be typed only when inserting.
    /// </summary>
    protected void habilitaTextBoxs()
    {
        CTextBox.habilitaTextBox(NomeCompleto);
        CTextBox.habilitaTextBox(Email);
        CTextBox.habilitaTextBox(UserName);
        CTextBox.habilitaTextBox(TxtHoraInicio);
        CTextBox.habilitaTextBox(TxtHoraTermino);
        if (!ehCloudMELDAREL)
        {
            CTextBox.habilitaTextBox(TxtSenha1);
        }

        CTextBox.habilitaTextBox(TxtEscolheuTipoAcesso);
    }
    /// <summary>
    /// Locks every text input, including TxtSenha1 regardless of cloud mode.
    /// </summary>
    protected void desabilitaTextBoxs()
    {
        CTextBox.desabilitaTextBox(NomeCompleto);
        CTextBox.desabilitaTextBox(Email);
        CTextBox.desabilitaTextBox(UserName);
        CTextBox.desabilitaTextBox(TxtSenha1);
        CTextBox.desabilitaTextBox(TxtEscolheuTipoAcesso);
        CTextBox.desabilitaTextBox(TxtHoraInicio);
        CTextBox.desabilitaTextBox(TxtHoraTermino);
    }
    /// <summary>
    /// The five lists locked here are the same five that habilitaDropDownLists unlocks.
    /// </summary>
    protected void desabilitaDropDownLists()
    {
        CDropDownList.desabilitaDropDownList(DropDownListLogin);
        CDropDownList.desabilitaDropDownList(DropList);
        CDropDownList.desabilitaDropDownList(DropAcoesClientes);
        CDropDownList.desabilitaDropDownList(DropPendenciasClientes);
        CDropDownList.desabilitaDropDownList(ddlTipoUsuario);
    }
    protected void habilitaDropDownLists()
    {
        CDropDownList.habilitaDropDownList(DropDownListLogin);
        CDropDownList.habilitaDropDownList(DropList);
        CDropDownList.habilitaDropDownList(DropAcoesClientes);
        CDropDownList.habilitaDropDownList(DropPendenciasClientes);
        CDropDownList.habilitaDropDownList(ddlTipoUsuario);

    }

    /// <summary>
    /// Clears only the quick-filter inputs inside PlFiltrar1. The stored filter stays in effect
    /// until the next search.
    /// </summary>
    protected void ImgBtLimparFiltroRapido_Click(object sender, ImageClickEventArgs e)
    {
        Meldarel.Lib.cTelveTro.limparCampos(PlFiltrar1);
    }

    /// <summary>
    /// Clears only the advanced-filter inputs inside PlFiltrar2. The stored filter stays in effect
    /// until the next search.
    /// </summary>
    protected void ImgBtLimparFiltroAvancado_Click(object sender, ImageClickEventArgs e)
    {
        Meldarel.Lib.cTelveTro.limparCampos(PlFiltrar2);
    }

    /// <summary>
    /// Picking a type resets that type's picker to "Selecionar", opens it and hides the other two.
    /// The hidden pickers keep any earlier selection, but a save reads only the picker that matches
    /// the type.
    /// </summary>
    protected void ddlTipoUsuario_SelectedIndexChanged(object sender, EventArgs e)
    {
        vDdlTipoUsuario_SelectedValue = cTelveTro.protegerSqlInjection(ddlTipoUsuario.SelectedValue);
        if (vDdlTipoUsuario_SelectedValue == "C")
        {
            SelecionaModalCliente.setDefault("Selecionar", "", "");
            SelecionaModalCliente.Visible = true;
            SelecionaModalProdutor.Visible = false;
            SelecionaModalGrupoClientes.Visible = false;
            SelecionaModalCliente.Show();
        }
        else if (vDdlTipoUsuario_SelectedValue == "P")
        {
            SelecionaModalCliente.Visible = false;
            SelecionaModalGrupoClientes.Visible = false;
            SelecionaModalProdutor.setDefault("Selecionar", "", "");
            SelecionaModalProdutor.Visible = true;
            SelecionaModalProdutor.Show();
        }
        else if (vDdlTipoUsuario_SelectedValue == "GC")
        {
            SelecionaModalCliente.Visible = false;
            SelecionaModalProdutor.Visible = false;
            SelecionaModalGrupoClientes.Visible = true;
            SelecionaModalGrupoClientes.setDefault("Selecionar", "", "");
            SelecionaModalGrupoClientes.Show();
        }
        else
        {
            SelecionaModalCliente.Visible = false;
            SelecionaModalProdutor.Visible = false;
            SelecionaModalGrupoClientes.Visible = false;
        }
    }

    /// <summary>
    /// Sets the toolbar for one of three modes. Detail allows Incluir, Excluir, Alterar and Voltar;
    /// edit allows only Salvar and Cancelar; grid allows Incluir and the export. Any other mode
    /// string changes nothing.
    /// </summary>
    private void alterarEstadoPagina(String argModo)
    {

        if (argModo.Equals(CWB.ESTADO_PAGINA_CONSULTA_DETALHE))
        {

            CBotao.habilitaImageButton(ImgBtIncluir);
            CBotao.habilitaImageButton(ImgBtExclusao);
            CBotao.habilitaImageButton(ImgBtAlterar);
            CBotao.desabilitaImageButton(ImgBtSalvar);
            CBotao.desabilitaImageButton(ImgBtCancelar);
            CBotao.desabilitaImageButton(ImgBtExportPlanilhaToExcel);
            CBotao.habilitaImageButton(ImgBtVoltar);
        }
        else if (argModo.Equals(CWB.ESTADO_PAGINA_EDICAO))
        {

            CBotao.desabilitaImageButton(ImgBtIncluir);
            CBotao.desabilitaImageButton(ImgBtExclusao);
            CBotao.desabilitaImageButton(ImgBtAlterar);
            CBotao.habilitaImageButton(ImgBtSalvar);
            CBotao.habilitaImageButton(ImgBtCancelar);
            CBotao.desabilitaImageButton(ImgBtExportPlanilhaToExcel);
            CBotao.desabilitaImageButton(ImgBtVoltar);
        }
        else if (argModo.Equals(CWB.ESTADO_PAGINA_CONSULTA_PLANILHA))
        {
            CBotao.habilitaImageButton(ImgBtIncluir);
            CBotao.desabilitaImageButton(ImgBtExclusao);
            CBotao.desabilitaImageButton(ImgBtAlterar);
            CBotao.desabilitaImageButton(ImgBtSalvar);
            CBotao.desabilitaImageButton(ImgBtCancelar);
            CBotao.habilitaImageButton(ImgBtExportPlanilhaToExcel);
            CBotao.desabilitaImageButton(ImgBtVoltar);
        }
    }

    /// <summary>
    /// Goes back from the detail panel to the grid, rebinding it with the stored filter fragment
    /// and parameters.
    /// </summary>
    protected void ImgBtVoltar_Click(object sender, ImageClickEventArgs e)
    {
        GridUsuarios.Visible = true;
        PlCadastro.Visible = false;
        Accordion1.Visible = true;
        LblTotalRegistros.Visible = true;
        LblInformaSucesso.Visible = false;
        LblInforma.Visible = false;
        alterarEstadoPagina(CWB.ESTADO_PAGINA_CONSULTA_PLANILHA);
        montaGridUsuario(this.ViewState["sql_where_usuario"] != null ? this.ViewState["sql_where_usuario"].ToString() : "", Session["sql_where_usuario_parameters"] != null ? (List<Object>)Session["sql_where_usuario_parameters"] : null);
    }

    /// <summary>
    /// Rejects nothing: it passes each control value through cTelveTro.protegerSqlInjection into
    /// its v* field. insertTabelaUsers and updateTabelaUsers must call it before reading those
    /// fields.
    /// </summary>
    protected void validarEntradaDeDados()
    {
        vUserName_Text = cTelveTro.protegerSqlInjection(UserName.Text);

        vDropDownListLogin_SelectedValue = cTelveTro.protegerSqlInjection(DropDownListLogin.SelectedValue);
        
        vEmail_Text = cTelveTro.protegerSqlInjection(Email.Text);
        
        vNomeCompleto_Text = cTelveTro.protegerSqlInjection(NomeCompleto.Text);
        
        vTxtSenha1_Text = cTelveTro.protegerSqlInjection(TxtSenha1.Text);
        
        vRadioButtonTipoAcesso_SelectedValue = cTelveTro.protegerSqlInjection(RadioButtonTipoAcesso.SelectedValue);
        
        vRadioButtonDiasAcesso_SelectedValue = cTelveTro.protegerSqlInjection(RadioButtonDiasAcesso.SelectedValue);
        
        vDropAcoesClientes_SelectedValue = cTelveTro.protegerSqlInjection(DropAcoesClientes.SelectedValue);
        
        vDropPendenciasClientes_SelectedValue = cTelveTro.protegerSqlInjection(DropPendenciasClientes.SelectedValue);
        
        // The IP and MAC lists pass ";" as an extra argument, unlike the other fields.
        vTxtEscolheuTipoAcesso_Text = cTelveTro.protegerSqlInjection(TxtEscolheuTipoAcesso.Text, ";");
        
        vTxtEscolheuMacAddress_Text = cTelveTro.protegerSqlInjection(TxtEscolheuMacAddress.Text, ";");
        
        vDdlTipoUsuario_SelectedValue = cTelveTro.protegerSqlInjection(ddlTipoUsuario.SelectedValue);
        
        vSelecionaModalProdutor_LabelCodigoInterno_Text = cTelveTro.protegerSqlInjection(SelecionaModalProdutor.LabelCodigoInterno.Text);
        
        vSelecionaModalCliente_LabelCodigoInterno_Text = cTelveTro.protegerSqlInjection(SelecionaModalCliente.LabelCodigoInterno.Text);
        
        vSelecionaModalGrupoClientes_LabelCodigoInterno_Text = cTelveTro.protegerSqlInjection(SelecionaModalGrupoClientes.LabelCodigoInterno.Text);

        vTxtHorarioInicio_Text = cTelveTro.protegerSqlInjection(TxtHoraInicio.Text);

        vTxtHorarioFim_Text = cTelveTro.protegerSqlInjection(TxtHoraTermino.Text);
    }

    protected void ImgWatsApp_Click(object sender, ImageClickEventArgs e)
    {
        validarEntradaDeDados();
        Response.Redirect("whatsapp://send?text=Envie um E-mail para a funcionária: " + vEmail_Text);
    }

    protected void btnLimpaCamposHorarios_OnClick(object sender, EventArgs e)
    {
        limparCamposHorarios();
    }
    /// <summary>
    /// Empties both time boxes; the update also calls this when only one of the two times was
    /// filled.
    /// </summary>
    private void limparCamposHorarios()
    {
        TxtHoraInicio.Text = "";
        TxtHoraTermino.Text = "";
    }
}
