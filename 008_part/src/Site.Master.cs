/*
 * Master page that wraps the signed-in pages: it checks the login on init, then builds the shared
 * frame on each request. On the first load it also fills the footer version, the logo and the top
 * menu. It runs a once-a-day temporary-file cleanup, warns about password expiry, arms a
 * session-end logout timer and shows alerts. Session and Application state carry flags between
 * requests, such as the user name, the expiry-warning flag and the end-of-session time. The
 * password flow runs from exibeModalDeSenhaVaiExpirar through exibePanelCadastrarSenha and
 * BtContinuar_Click to BtCadastrarNovaSenha_Click. A token from a remote API is kept in the
 * "token" cookie and dropped again on logout.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Web.UI.WebControls;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;
using System.Net;
using System.Web.Profile;
using System.Web.Services;
using Autenticacao;
using TelveTro;
using System.Web.Security;
using System.IO;

public partial class Inicial : System.Web.UI.MasterPage
{
    /// <summary>
    /// DAO whose connection buscaLogo opens and tears down, and which Page_Load then hands to the
    /// shared command.
    /// </summary>
    private CDAO _dao = new CDAO();
    private CDAO _dao2 = new CDAO();
    private CUsuarioDAO ud = new CUsuarioDAO();
    private TreeNode _filho = new TreeNode();
    private TreeNode _filho2 = new TreeNode();

    private SqlDataReader reader;

    /// <summary>
    /// Command shared across the page; buscaLogo disposes it in its finally block, and Page_Load
    /// attaches it to _dao's connection afterwards.
    /// </summary>
    private SqlCommand cmd = new SqlCommand();

    private string vTxtSearch_Text = "";

    private string _tituloDaPagina;
    private int _codGrupo;
    private string __cod_pai;
    private string vLogin1_UserName_Protegido;
    private string vTxtSenha_Text_Protegido;
    private string vTxtConfirmaSenha_Text_Protegido;
    /// <summary>
    /// Set from the session in Page_Load before exibeModalDeSenhaVaiExpirar runs, which reads it to
    /// choose a fixed 90-day renewal period.
    /// </summary>
    private bool ehCloudMELDAREL;
    public string nomePaginaAtual;
    public string nomePaginaAnterior;
    public bool naoUsarPrefixoMsgLog;
    public bool naoUsarPosfixoMsgLog;
    public bool usarPrefixoMsgLog = true;
    public bool usarPosfixoMsgLog = true;

    /// <summary>
    /// Pega a tituloPagina
    /// </summary>
    public Label LabelTituloPagina
    {
        get
        {
            return LblTituloPagina;
        }
        set
        {
            this.LblTituloPagina = value;
        }
    }

    /// <summary>
    /// Pega o LblTextoMenu
    /// </summary>
    public Label LabelTextoMenu
    {
        get
        {
            return LblTextoMenu;
        }
        set
        {
            this.LblTextoMenu = value;
        }
    }

    /// <summary>
    /// Pega o TreeView_Menu_Corretora
    /// </summary>
    public TreeView TreeViewMenuLateral
    {
        get
        {
            return TvMenuLateral;
        }
        set
        {
            this.TvMenuLateral = value;
        }
    }

    /// <summary>
    /// Define o valor de exibição do titulo da página: grava no label que exibe o titulo na página
    /// </summary>
    public string TituloDaPagina
    {
        get
        {
            return _tituloDaPagina;
        }
        // Writes the label as well as the backing field, so a content page that sets a title makes
        // it visible. Otherwise Page_Load hides the label while its text is empty.
        set
        {
            _tituloDaPagina = value;
            LblTituloPagina.Text = value;
        }
    }

    /// <summary>
    /// Runs the login check before Page_Load, which relies on Session["unome"] being present when
    /// it builds the menu and the expiry warning.
    /// </summary>
    protected void Page_Init(object sender, EventArgs e)
    {
        CLogin.verificaUsuarioEstaLogado();
    }

    /// <summary>
    /// Returns the session value as-is, so the result is null when the key was never set.
    /// </summary>
    [WebMethod]
    public string existeEmailFaleConosco()
    {
        return ((string)Session["existe_email_fale_conosco"]);
    }

    /// <summary>
    /// Verifica se o item selecionado no Menu de opções é o botão para sair do sistema.
    /// Caso for então remove o token e executa o logout.
    /// </summary>
    [WebMethod]
    public void ExectLogout()
    {
        // The logout item is recognised by comparing the selected menu item's text with this exact
        // markup. Any change to how CMenu renders that item must be mirrored here, or logout stops
        // triggering.
        string logout = "<i ID=\"bntLogout\" class=\"glyphicon glyphicon-log-out\" style=\"font-size:20px;color: White;\" title=\"Logout\" onclick=\"ExecLogout()\" \"></i>";
        if (Menu2.SelectedItem != null && Menu2.SelectedItem.Text.Equals(logout))
        {
            removeTokenFromCookies();
            CLogin.Logout();
        }
    }

    /// <summary>
    /// Verifica se o usuario logado é cliente.
    /// </summary>
    /// <returns>boolean - True (se o usuário for cliente) ou False (se não for)</returns>
    [WebMethod]
    public string EhCliente()
    {
        // Returns the strings "true" or "false" rather than a bool, for callers that read the
        // text.
        if (CCritica.EhUsuarioCliente() || CCritica.EhUsuarioGrupoCliente())
        {
            return "true";
        }
        return "false";
    }

    [WebMethod]
    public string EhMobile()
    {
        if (cTelveTro.isMobileBrowser() ){ 
            return "true";
        }
        return "false";
    }

    [WebMethod]
    public string UltAcesso()
    {
        // Requires Session["ultimo_acesso"] to be set; when it is missing, ToString throws a
        // NullReferenceException.
        return this.Session["ultimo_acesso"].ToString();
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        // The mobile styles are applied on every request, postbacks included, because attribute
        // changes are not kept between requests.
        if (cTelveTro.isMobileBrowser())
        {
            DivConteudoPageInicial.Attributes.Add("style", "border:1px solid #c9deff; height:auto !important; max-height:200em; width:95vw; margin-left:-1.5vw; padding-left: 0em !important;padding-right: 0em !important; padding-top:1em; border-radius:6px;");
            DivContentInicial.Attributes.Add("style", "padding-left: 0 !important; height:125em; padding-right: 0 !important;");
        }

        // Resets the alert panel to invisible on each request; only a later call to exibeModal in
        // the same request makes it visible again.
        PlAlert.Style.Add("opacity", "0.0");
        inicializaValoresNomePagina();
        if (!IsPostBack)
        {
            registraLogAberturaPagina();

            // Se a variável LBLTituloPagina é a que foi exibida na página então esconde ela
            string vPaginaAtual;
            // Builds the footer from the application name and a release version looked up with the
            // "CS" connection string. The cloud flag read from Application state is passed along
            // to that lookup.
            CControles controles = new CControles(System.Web.HttpContext.Current.Application["CS"].ToString());
            LblTextoFooterJalleVio.Text = CWB.APPLICATIONNAME_JALLEVIO + " " + controles.getVersaoReleaseJalleVio(bool.Parse(System.Web.HttpContext.Current.Application[Meldarel.Lib.Constantes.CWB.APPLICATION_KEY_EHCLOUDLDA].ToString()));

            try
            {
                // A missing "p" query value makes ToString throw on null; the catch turns that
                // into an empty string.
                vPaginaAtual = cTelveTro.protegerSqlInjection(Request.QueryString["p"].ToString(), "");
            }
            catch
            {
                vPaginaAtual = "";
            }

            if (LblTituloPagina.Text == "")
            {
                LblTituloPagina.Visible = false;

            }

            buscaLogo();
            cmd.Connection = _dao.Conexao();

            // Needs Session[CWB.SESSION_KEY_UNOME] to be set, since AdaptandoMenuSuperior calls
            // ToString on it.
            AdaptandoMenuSuperior();

            // The "1acesso" marker is handled once: it is removed on the first load that sees it,
            // and every SqlClient connection pool is cleared at that moment.
            if (this.Session["1acesso"] != null)
            {
                this.Session.Remove("1acesso");

                System.Data.SqlClient.SqlConnection.ClearAllPools();
            }

            // Runs at most once per calendar day per application. The date is stored only when the
            // cleanup reports success, so a failed cleanup is tried again on the next first load.
            if (Application["Data_Rotina_Inicio_Dia"] == null || !Application["Data_Rotina_Inicio_Dia"].Equals(DateTime.Now.ToString("dd/MM/yyyy")))
            {
                if (CRotinaInicioDia.ApagarArquivosTemporarios(@"."))
                {
                    Application["Data_Rotina_Inicio_Dia"] = DateTime.Now.ToString("dd/MM/yyyy");
                }
            }

            if (this.Session[CWB.SESSION_KEY_EHCLOUDLDA] != null)
            {
                this.ehCloudMELDAREL = Convert.ToBoolean(this.Session[CWB.SESSION_KEY_EHCLOUDLDA]);
            }

            // The flag is set to true before the check runs, so the expiry warning is evaluated at
            // most once while the flag stays true in the session.
            if (Session["Aviso_Que_Senha_Vai_Expirar"] == null || Session["Aviso_Que_Senha_Vai_Expirar"].Equals(false))
            {
                Session.Add("Aviso_Que_Senha_Vai_Expirar", true);
                exibeModalDeSenhaVaiExpirar();
            }

            //Mondando o Timer1 independente do usuario ficar com a tela em primeiro plano ou ter o mouse nela.
            if (this.Session["Session_Horario_Fim"] != null && this.Session["Session_Horario_Fim"] != "")
            {
                // Arms the timer only when an end time exists for the session; its Tick event logs
                // the user out.
                Timer1.Enabled = true;

                Calcular_Intervalo_Timer();
            }

            // The comparison ignores case through ToUpper, so "requisitandomodal" in the query
            // string also shows the short-search alert.
            if (vPaginaAtual.ToUpper().Equals("REQUISITANDOMODAL"))
            {
                exibeModal("São necessários pelo menos 3 caracteres para realizar a Pesquisa Rápida.");
            }
        }
    }

    /// <summary>
    /// Fetches a token from the remote API and stores the response body as the "token" cookie; a
    /// failed request yields a null value.
    /// </summary>
    public void geraTokenUsuario()
    {
        string token = geraToken();
        armazenaTokenNosCookies(token);
    }

    private void armazenaTokenNosCookies(string token)
    {
        HttpCookie tokenCookie = new HttpCookie("token");
        tokenCookie.Value = token;
        Response.Cookies.Add(tokenCookie);
    }

    /// <summary>
    /// Posts a JSON body holding the session user name to the API's jwt/login endpoint and returns
    /// the whole response body as the token. Any exception, network errors included, makes it
    /// return null.
    /// </summary>
    private string geraToken()
    {
        try
        {
            // ServicePointManager is process-wide, so this affects every later outgoing request in
            // the application, not just this one.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12; // Define para que o JalleVio utilize o protocolo TLS 1.2.
            string urlComplemento = "jwt/login"; // URL que apontará para a API do NovoJalleVio.
            var request = WebRequest.Create(CWB.URL_ROOT_API_NOVO_JALLEVIO + urlComplemento); // Cria o objeto de request.
            request.Method = "POST"; // requisição do tipo POST.
            request.ContentType = "application/json"; //serializa o objeto request em modo JSON.

            using (var requestStream = new StreamWriter(request.GetRequestStream())) // Cria objeto para escrever a stream da requisição
            {
                // Built by string concatenation; when getUsuario returns null, the concatenation
                // gives an empty username in the JSON.
                string body = "{\"username\":\"" + getUsuario() + "\"}";
                requestStream.Write(body); // Escreve o corpo da requisição.
            }

            WebResponse response = request.GetResponse(); //recebe a requisição de response.

            using (Stream dataStream = response.GetResponseStream()) // Cria objeto para recuperar os dados e armazenar inicialmente dentro de um objeto Stream.
            {
                StreamReader reader = new StreamReader(dataStream); // Cria objeto para realizar a leitura da stream. 
                string responseFromServer = reader.ReadToEnd(); // realiza a leitura da stream.
                return responseFromServer; // retorna o token.
            }
        }
        catch (Exception e)
        {
            return null; // Retorna nulo caso o jwtcontroller não consiga se conectar com novajallevio.
        }
    }

    public string trataInput(string input)
    {
        // Filters the text through protegerSqlInjection and then trims the surrounding whitespace.
        return cTelveTro.protegerSqlInjection(input, "").Trim();
    }

    public string meuTeste()
    {
        return "funciona";
    }

    public void registraLogAberturaPagina()
    {
    }

    public void inicializaValoresNomePagina()
    {
    }

    // Caso a página que ocorra o postback que não está de acordo com o comportamento esperado - então desabilita o registro do admin de
    // registrar o acesso a página.
    public void naoRegistrarLogAberturaPaginaPelaMaster()
    {
        // Once set to false, registrarLogAberturaPagina returns false until
        // removeRegistrarLogAberturaPaginaFromSessao removes the key.
        this.Session["registrarLogAberturaPagina"] = false;
    }

    // Existem páginas que possuem vários acessos em postback - identificar se o usuário realmente acessou ou não (Abertura por Demanda)
    private bool registrarLogAberturaPagina()
    {
        // A missing key means the opening should be logged; only a stored false turns that off.
        if (this.Session["registrarLogAberturaPagina"] == null)
        {
            return true;
        }
        else
        {
            if ((bool)(this.Session["registrarLogAberturaPagina"]) == false)
            {
                return false;
            }
            return true;
        }
    }

    private void removeRegistrarLogAberturaPaginaFromSessao()
    {
        // After removal, registrarLogAberturaPagina goes back to its default answer of true.
        this.Session.Remove("registrarLogAberturaPagina");
    }

    public void removeLogDaSessao()
    {
        this.Session["logSistemaWb"] = null;
    }

    public void guardaObjetoEmSessao(String chave, Object objeto)
    {
        this.Session[chave] = objeto;
    }

    public Object getObjetoFromSessao(String chave)
    {
        return this.Session[chave];
    }

    /// <summary>
    /// Returns null instead of throwing when no user name is in the session.
    /// </summary>
    public string getUsuario()
    {
        string user = null;
        if (this.Session[CWB.SESSION_KEY_UNOME] != null)
        {
            user = this.Session[CWB.SESSION_KEY_UNOME].ToString();
        }
        return user;
    }

    public string getPosfixoMsgLogOrigemPagina()
    {
        // With nomePaginaAtual set to "Clientes" this yields ", na página Clientes".
        return ", na página " + nomePaginaAtual;
    }

    public string getPosFixoMsgLogErro(string msgErro)
    {
        // For "timeout" the result is ". A mensagem de erro foi a seguinte: timeout"; null or ""
        // give an empty suffix.
        if (!isStringNulaOuVazia(msgErro))
        {
            return ". A mensagem de erro foi a seguinte: " + msgErro;
        }
        else
        {
            return "";
        }
    }

    public string getCheckboxValue(CheckBox cb)
    {
        if (cb.Checked)
        {
            return "Sim";
        }
        else
        {
            return "Não";
        }
    }

    public bool isStringNulaOuVazia(String texto)
    {
        if (texto == null || texto == String.Empty)
        {
            return true;
        }
        return false;
    }

    private void removeTokenFromCookies()
    {
        try
        {
            // A cookie with the same name and an expiry in the past tells the browser to discard
            // its stored token; any error doing so is ignored.
            HttpCookie tokenCookie = new HttpCookie("token");
            tokenCookie.Expires = DateTime.Now.AddDays(-1);
            Response.Cookies.Add(tokenCookie);
        }
        catch (Exception e)
        {
        }
    }

    protected void AdaptandoMenuSuperior()
    {
        CMenu classeMenu = new CMenu();

        // Builds the menu entries for the signed-in user; the positioning below depends on those
        // items already being present.
        classeMenu.montaMenuSuperior(Menu2, this.Session[CWB.SESSION_KEY_UNOME].ToString(), false);


        Menu2.StaticHoverStyle.CssClass += " display:block;";

        // Four layouts are set from two tests, mobile or desktop and client or staff. Each one
        // sets its own padding and the offsets of the drop-down submenus.
        if (cTelveTro.isMobileBrowser() == true)
        {
            if (CCritica.EhUsuarioCliente() == true || CCritica.EhUsuarioGrupoCliente() == true)
            {
                Menu2.StaticMenuItemStyle.HorizontalPadding = Unit.Pixel(18);

                Menu2.StaticMenuItemStyle.VerticalPadding = Unit.Pixel(35);
                Menu2.DynamicVerticalOffset = 20;
                Menu2.DynamicHorizontalOffset = -160;
            }
            else
            {
                Menu2.StaticMenuItemStyle.HorizontalPadding = Unit.Pixel(13);
                Menu2.DynamicHorizontalOffset = -235;
                Menu2.DynamicVerticalOffset = -60;
            }
        }
        else
        {
            if (CCritica.EhUsuarioCliente() == true || CCritica.EhUsuarioGrupoCliente() == true)
            {

                Menu2.DynamicHorizontalOffset = -110;
                Menu2.DynamicVerticalOffset = 30;
                Menu2.StaticMenuItemStyle.HorizontalPadding = Unit.Pixel(75);

            }
            else
            {

                Menu2.DynamicHorizontalOffset = -310;
                Menu2.DynamicVerticalOffset = 30;

                Menu2.StaticMenuItemStyle.HorizontalPadding = Unit.Pixel(2);
            }
        }

    }

    /// <summary>
    /// Runs the same logout as the menu item and the session timer when the login status control
    /// signs out.
    /// </summary>
    protected void LoginStatus1_LoggingOut(Object sender, LoginCancelEventArgs e)
    {
        CLogin.Logout();
    }

    /// <summary>
    /// Método para buscar o logo da corretora, caso não tenha nenhum logo cadastradno, carrega o default.
    /// </summary>
    public void buscaLogo()
    {
        try
        {
            // Reads only the first row of the controles table; when that table is empty, the
            // reader access throws and the catch leaves the logo unchanged.
            _dao.AbrirBanco();
            SqlCommand sql = new SqlCommand("Select logo from controles", _dao.Conexao());
            SqlDataReader reader = sql.ExecuteReader();
            reader.Read();

            // An empty logo column falls back to the default image; otherwise the file is copied
            // into the application and served from ~/imagens/Logo/.
            if (reader["logo"].ToString() == "")
            {

                ImgLogoCorretora.ImageUrl = CWB.LOGO_RELATORIO_INDEX_NAO_CADASTRADO;

            }
            else
            {

                CWinbonus.copiaLogoParaDiretorionaAplicacao(reader["logo"].ToString());

                ImgLogoCorretora.ImageUrl = "~/imagens/Logo/" + reader["logo"].ToString();
            }

            reader.Close();
            reader.Dispose();
        }
        catch (Exception)
        {

        }
        finally
        {
            // Cleanup runs on success and on failure alike: the shared command is disposed, the
            // connection is closed if still open, and the DAO connection is destroyed.
            cmd.Dispose();

            if (_dao.Conexao().State == System.Data.ConnectionState.Open)
            {
                _dao.FecharBanco();
            }

            _dao.destruirConn();
        }

    }

    /// <summary>
    /// Método para exibir mensagem de alerta
    /// </summary>
    /// <param name="texto"></param>
    public void exibeModal(String texto)
    {
        // Makes the alert visible again after Page_Load set its opacity to zero, then opens the
        // popup with the given text.
        PlAlert.Style.Add("opacity", "1.0");
        this.LblTextoAlert.Text = texto;
        ModalAlert.Show();
    }

    /// <summary>
    /// Metodos para exibir o panel de Cadastrar nova senha.
    /// </summary>
    protected void exibePanelCadastrarSenha()
    {
        // First step of the two-step modal: the notice panel is shown and the password form is
        // hidden until BtContinuar_Click swaps them.
        LblPulaLinhaErroSenha.Visible = false;
        PlNotificacao.Visible = true;
        PlCadastraSenha.Visible = false;
        LblInformaErroSenha.Visible = false;
        ModalCadastrarSenha.Show();
        PlCadastrarSenha.Visible = true;
        DivInformaErroESenha.Attributes.Add("style", "margin-top:-70%");
        tabCadastrarSenha.Attributes.Add("style", "margin-top:-45%");
    }
    /// <summary>
    /// Mostrar o segundo formulário do modal.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void BtContinuar_Click(object sender, EventArgs e)
    {
        // Second step: it hides the notice, shows the form and re-shows the modal so it stays open
        // after the postback. The margin styles are cleared and set again to fit the taller form.
        PlNotificacao.Visible = false;
        PlCadastraSenha.Visible = true;
        ModalCadastrarSenha.Show();
        DivInformaErroESenha.Attributes.Remove("style");
        tabCadastrarSenha.Attributes.Remove("style");
        DivInformaErroESenha.Attributes.Add("style", "margin-top:-70%");
        tabCadastrarSenha.Attributes.Add("style", "margin-top:-66%");

    }
    /// <summary>
    /// Carrega a ação de cadastrar a nova senha do usuario no Site e no JalleVio
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void BtCadastrarNovaSenha_Click(object sender, EventArgs e)
    {
        // The user name comes from Session["unome"], not from a form field, so only the signed-in
        // user's password can be changed here.
        vLogin1_UserName_Protegido = cTelveTro.protegerSqlInjection(this.Session["unome"].ToString(), "");
        vTxtSenha_Text_Protegido = cTelveTro.protegerSqlInjection(TxtSenha.Text, "");
        vTxtConfirmaSenha_Text_Protegido = cTelveTro.protegerSqlInjection(TxtConfirmaSenha.Text, "");

        CUsuarioDAO CU = new CUsuarioDAO();

        try
        {
            // Checks run in order: strength rules first, then whether the two entries match, then
            // the membership change. Each failure writes its message and re-shows the modal.
            if (CU.verificaSenhaOK(vTxtSenha_Text_Protegido))
            {
                if (vTxtConfirmaSenha_Text_Protegido == vTxtSenha_Text_Protegido)
                {
                    try
                    {
                        //alterando a senha do usuario no membership.
                        MembershipUser user = Membership.GetUser(vLogin1_UserName_Protegido);
                        // ResetPassword makes a generated password that serves as the old one, so
                        // ChangePassword works without the user's current password. The Winbonus
                        // password is set only once the membership has taken the new one; an error
                        // is shown in the modal.
                        if (!user.ChangePassword(user.ResetPassword(), vTxtSenha_Text_Protegido))
                        {
                            throw new Exception("A nova senha não atende às regras de senha do sistema.");
                        }
                        CU.setSenhaUsuarioWinbonus(vTxtSenha_Text_Protegido, vLogin1_UserName_Protegido, true);

                        PlCadastrarSenha.Visible = false;

                        exibeModal("Senha cadastrada com sucesso!");
                    }
                    catch (Exception ex)
                    {
                        // Errors from the membership change, the rules check and the user-table
                        // update all end up in the modal label.
                        LblInformaErroSenha.Text = ex.Message;
                        LblInformaErroSenha.Visible = true;
                        LblPulaLinhaErroSenha.Visible = true;
                        ModalCadastrarSenha.Show();
                    }

                }
                else
                {
                    // Shown when the strength check passed but the confirmation text differs from
                    // the password.
                    LblInformaErroSenha.Text = "As senhas devem ser iguais";
                    LblInformaErroSenha.Visible = true;
                    LblPulaLinhaErroSenha.Visible = true;
                    ModalCadastrarSenha.Show();
                }

            }
            else
            {
                // Shown when verificaSenhaOK rejects the password.
                LblInformaErroSenha.Text = "A senha deve ter no mínimo 6 e no máximo 20 caracteres.\nDeverá conter um número, caracter especial (símbolo), consoantes minúscula e maiúscula.\nNão pode conter &, trema, vogal ou caractere em branco.";
                LblInformaErroSenha.Visible = true;
                LblPulaLinhaErroSenha.Visible = true;
                ModalCadastrarSenha.Show();
            }
        }
        finally
        {
            // The DAO connection is destroyed on every path, including the validation failures.
            CU.destruirConn();
        }
    }
    /// <summary>
    /// Método que exibe um modal avisando que a senha do usuario irá expirar.
    /// </summary>
    protected void exibeModalDeSenhaVaiExpirar()
    {
        // Looks up the signed-in user's renewal period, last change date and group, using the user
        // name in upper case.
        vLogin1_UserName_Protegido = cTelveTro.protegerSqlInjection(this.Session["unome"].ToString(), "");

        SqlConnection cn = new SqlConnection(this.Application["CS"].ToString());

        try
        {
            cn.Open();

            // The user name is bound through the CWB parameter, not concatenated into the query
            // text.
            SqlCommand cmd = new SqlCommand("select dias_renovar_senha, data_alt_senha, grupo from usuarios where nome = " + CWB.strPARAM_WB_USUARIOS_NOME, cn);

            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = vLogin1_UserName_Protegido.ToUpper();
            try
            {
                SqlDataReader dr = cmd.ExecuteReader();

                if (dr.HasRows)
                {
                    dr.Read();

                    // A dias_renovar_senha of zero turns the expiry check off. Users of group
                    // CODIGO_GRUPO_MELDAREL are never warned.
                    if (Int32.Parse(dr["dias_renovar_senha"].ToString()) > 0 && Int32.Parse(dr["grupo"].ToString()) != CWB.CODIGO_GRUPO_MELDAREL)
                    {
                        string strDataAltSenha;
                        string strDataRenovarSenha;
                        int numeroPeriodoTempoExpirarSenha;

                        // Cloud installs use a fixed 90-day period; others use the user's own
                        // dias_renovar_senha.
                        if (ehCloudMELDAREL) {
                            strDataRenovarSenha = DateTime.Now.AddDays(-Int32.Parse("90")).ToString("yyyy/MM/dd");
                        }
                        else
                        {
                            strDataRenovarSenha = DateTime.Now.AddDays(-Int32.Parse(dr["dias_renovar_senha"].ToString())).ToString("yyyy/MM/dd");
                        }
                        // Both dates are cut to yyyy/MM/dd, so the time of day drops out of the
                        // day count below.
                        strDataAltSenha = (Convert.ToDateTime(dr["data_alt_senha"].ToString())).ToString("yyyy/MM/dd");

                        // Days left equal the last change date minus (today minus the period).
                        // With a 30-day period and a change 27 days ago, that is 3 days.
                        numeroPeriodoTempoExpirarSenha = Convert.ToInt32((Convert.ToDateTime(strDataAltSenha) - Convert.ToDateTime(strDataRenovarSenha)).TotalMinutes);

                        // Integer division turns minutes into whole days: 4320 minutes becomes
                        // 4320/60/24 = 3.
                        numeroPeriodoTempoExpirarSenha = numeroPeriodoTempoExpirarSenha / 60 / 24;

                        // The warning appears only with 1 to 5 days left; a password already at or
                        // past its limit gives zero or less and is not flagged here.
                        if (numeroPeriodoTempoExpirarSenha <= 5 && numeroPeriodoTempoExpirarSenha > 0)
                        {
                            LblDiasParaExpirar.Text = "Sua senha expirará em " + numeroPeriodoTempoExpirarSenha + " dia(s). Deseja alterar agora?";

                            exibePanelCadastrarSenha();
                        }
                    }

                    dr.Close();

                    dr.Dispose();
                }
            }
            finally
            {
                cmd.Parameters.Clear();

                cmd.Dispose();
            }

        }
        catch (Exception erro)
        {

        }
        finally
        {
            // The connection is closed and disposed whether the lookup succeeded or threw; the
            // exception itself is dropped.
            if (cn.State == System.Data.ConnectionState.Open)
            {
                cn.Close();
            }

            cn.Dispose();
        }
    }

    protected void Timer1_Tick(object sender, EventArgs e)
    {
        // Fires once the interval set by Calcular_Intervalo_Timer has elapsed, and ends the
        // session.
        CLogin.Logout();
    }

    protected void Calcular_Intervalo_Timer()
    {
        // Both times are read as clock times of the current day, so an end time after midnight
        // gives a negative gap.
        string vDataLogin = DateTime.Now.ToString("HH:mm");
        string vHorarioFim;

        vHorarioFim = this.Session["Session_Horario_Fim"].ToString();

        int diferencaEmMinutos;

        // Requires Session["Session_Horario_Fim"] to parse as a time; otherwise Convert.ToDateTime
        // throws.
        TimeSpan hours = Convert.ToDateTime(vHorarioFim) - Convert.ToDateTime(vDataLogin);

        // At 14:30 with an end time of 15:00, the gap is 30 minutes, so the interval is 30*60*1000
        // = 1,800,000 ms. An end time already past makes the gap negative, Math.Max raises it to 1
        // ms, and the timer logs out almost at once.
        diferencaEmMinutos = Convert.ToInt32(hours.TotalMinutes);

        //Exemplo: Agora são 09:00 e Horario_Fim é 09:10

        Timer1.Interval = Math.Max(diferencaEmMinutos * 60 * 1000, 1);
    }
}
