/*
 * Tests the site's administration pages by driving them through Navegador: they post forms,
 * image-button clicks and link postbacks, then check the page text, the downloaded bytes and the
 * database rows read through the shared SiteFixture. The helpers Clicar and Disparar pull control
 * names and postback targets out of the current HTML, so each one acts on the last page fetched.
 * Relatorio follows the viewer URL a report page writes into its script. CriarUsuario and
 * CriarCliente insert rows straight into the database, so a test can build a state the pages would
 * refuse to create.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Meldarel.Lib;
using Xunit;

namespace JalleVio.Tests
{
    // Users, groups, group rights, settings, automatic mailings, contact, SMS, MultiCálculo log,
    // hand-over to the new JalleVio.
    [Collection("Site")]
    public class AdministracaoTests
    {
        readonly SiteFixture site;
        public AdministracaoTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// An image button posts its name with ".x" and ".y" coordinates instead of a value, so the
        /// full rendered name ending in "$" plus id is found in the HTML and "name.x=1, name.y=1"
        /// is added after the given name/value pairs. If no button matches, the name is empty and
        /// only ".x" and ".y" are posted.
        /// </summary>
        static void Clicar(Navegador n, string id, params string[] campos)
        {
            string nome = Regex.Match(n.Html, "name=\"([^\"]*\\$" + id + ")\"").Groups[1].Value;
            n.Postar(campos.Concat(new[] { nome + ".x", "1", nome + ".y", "1" }).ToArray());
        }

        // The __doPostBack target of a link or tree node whose target ends with fim (and argument, if given).
        static void Disparar(Navegador n, string fim, string argumento = "", params string[] campos)
        {
            // The target can appear HTML-encoded with &#39; inside an attribute or with plain
            // quotes inside script, so there are two alternatives, and the group that succeeded is
            // taken. If neither matches, First throws and the test fails there.
            string alvo = Regex.Match(n.Html, "__doPostBack\\(&#39;([^&]*" + Regex.Escape(fim) + ")&#39;|__doPostBack\\('([^']*" + Regex.Escape(fim) + ")'")
                .Groups.Cast<Group>().Skip(1).First(g => g.Success).Value;
            // Posts the same two hidden fields that __doPostBack fills in the browser, after the
            // caller's own fields.
            n.Postar(campos.Concat(new[] { "__EVENTTARGET", alvo, "__EVENTARGUMENT", argumento }).ToArray());
        }

        // Opens the report the page left in the session for ExibicaoRelatorio.aspx.
        static string Relatorio(Navegador n)
        {
            // Report pages open the viewer with window.open, so the URL is read from that script,
            // asserted to be found, fetched, and its bytes are read as UTF-8.
            string url = Regex.Match(n.Html, "window.open\\('(ExibicaoRelatorio.aspx\\?num=[^']*)'").Groups[1].Value;
            Assert.NotEqual("", url);
            n.Get(url);
            return System.Text.Encoding.UTF8.GetString(n.Bytes);
        }

        // A user of the group, in usuarios and membership.
        void CriarUsuario(string nome, int grupo)
        {
            // A user is written to three tables: aspnet_Users and aspnet_Membership under a new
            // UserId, and the site's usuarios row, which is linked by name and group. For example,
            // "USUGRUPO9" gets the UserName "usugrupo9" and the email "usugrupo9@localhost".
            string id = Guid.NewGuid().ToString();
            site.Executar("insert into aspnet_Users (ApplicationId, UserId, UserName, LoweredUserName, IsAnonymous, LastActivityDate, nome) values ('7a3e1c52-9b4d-4f1e-8c2a-5d6b7e8f9a01', @p0, @p1, @p2, 0, getdate(), @p3)", id, nome.ToLower(), nome.ToLower(), nome);
            site.Executar("insert into aspnet_Membership (ApplicationId, UserId, Password, PasswordFormat, PasswordSalt, Email, LoweredEmail, IsApproved, IsLockedOut, CreateDate, LastLoginDate, LastPasswordChangedDate, LastLockoutDate, FailedPasswordAttemptCount, FailedPasswordAttemptWindowStart, FailedPasswordAnswerAttemptCount, FailedPasswordAnswerAttemptWindowStart) values ('7a3e1c52-9b4d-4f1e-8c2a-5d6b7e8f9a01', @p0, 'Senha@9', 0, '', @p1, @p1, 1, 0, getdate(), getdate(), getdate(), '1754-01-01', 0, '1754-01-01', 0, '1754-01-01')", id, nome.ToLower() + "@localhost");
            site.Executar("insert into usuarios (nome, grupo, e_mail, nome_completo, situacao, dias_renovar_senha, tipo_acesso, usuario_acao, usuario_pendencia, trocar_senha, dias_de_acesso, insucessos_login, data_criacao, data_alt_senha) values (@p0, @p1, @p2, @p0, 'A', 0, 'T', 'V', 'V', 5, 'T', 0, getdate(), getdate())", nome, grupo, nome.ToLower() + "@localhost");
        }

        void CriarCliente(int cliente, string nome)
        {
            // The number is both the key and its text code, and the name fills both cli_nome and
            // cli_fantasia.
            site.Executar("insert into clientes (cliente, cli_codigo, cli_nome, cli_fantasia, cli_status, grupo_cliente, corretor) values (@p0, @p1, @p2, @p2, 'A', '000', 1)", cliente, cliente.ToString(), nome);
        }

        [Fact]
        public void Usuarios_IncluiAlteraRestringeHorarioEExclui_NomeRepetidoRecusado()
        {
            var n = Navegador.Entrar();
            n.Get("Usuarios.aspx");
            Clicar(n, "ImgBtExportPlanilhaToExcel");
            // Only the part before ';' is compared, so a charset suffix on the content type does
            // not matter.
            Assert.Equal("application/vnd.ms-excel", n.TipoConteudo.Split(';')[0]);
            Assert.Contains("ADMIN", n.Html);
            // The export response is the spreadsheet, not the page, so the page is fetched again
            // before the next click.
            n.Get("Usuarios.aspx");
            Clicar(n, "ImgBtIncluir");
            Clicar(n, "ImgBtSalvar", n.Nome("UserName"), "USU9", n.Nome("NomeCompleto"), "Usuario Nove", n.Nome("Email"), "usu9@localhost");
            Assert.Contains("Usuário USU9 inserido com sucesso.", n.Texto());
            Assert.NotNull(site.Valor("select UserId from aspnet_Users where LoweredUserName = 'usu9'"));

            // The column is set to 30 here, so the 0 asserted after the save shows that editing
            // the user writes this column.
            site.Executar("update usuarios set dias_renovar_senha = 30 where nome = 'USU9'");
            Clicar(n, "ImgBtAlterar");
            Clicar(n, "ImgBtSalvar", n.Nome("NomeCompleto"), "Usuario Nove Alterado", n.Nome("TxtHoraInicio"), "08:00", n.Nome("TxtHoraTermino"), "18:00");
            Assert.Contains("Usuário USU9 alterado com sucesso.", n.Texto());
            Assert.Equal("08:00", site.Valor("select horario_inicio from usuarios where nome = 'USU9'"));
            Assert.Equal("Usuario Nove Alterado", site.Valor("select nome_completo from usuarios where nome = 'USU9'"));
            Assert.Equal(0, Convert.ToInt32(site.Valor("select dias_renovar_senha from usuarios where nome = 'USU9'")));

            // Deleting acts on USU9, the user the page still has selected after the edit.
            Clicar(n, "ImgBtExclusao");
            Assert.Null(site.Valor("select nome from usuarios where nome = 'USU9'"));

            // Adding a name that already exists must be refused with a message.
            Clicar(n, "ImgBtIncluir");
            Clicar(n, "ImgBtSalvar", n.Nome("UserName"), "ADMIN");
            Assert.Contains("O usuário ADMIN já existe.", n.Texto());
        }

        [Fact]
        public void Grupos_IncluiRenomeiaENaoExcluiGrupoComUsuarios()
        {
            var n = Navegador.Entrar();
            n.Get("grupos.aspx");
            Clicar(n, "ImgBtIncluir");
            Clicar(n, "ImgBtSalvar", n.Nome("TxtGrupo"), "GRUPO9");
            Assert.Contains("Grupo 'GRUPO9' inserido com sucesso!", n.Texto());
            Clicar(n, "ImgBtAlterar");
            Clicar(n, "ImgBtSalvar", n.Nome("TxtGrupo"), "GRUPO9B");
            Assert.Contains("Grupo 'GRUPO9B' alterado com sucesso!", n.Texto());
            // The group's number is read from aspnet_Roles and must find a grupos row with the new
            // description, so renaming changes both tables.
            object codigo = site.Valor("select grupo from aspnet_Roles where RoleName = 'GRUPO9B'");
            Assert.Equal("GRUPO9B", site.Valor("select descricao from grupos where grupo = @p0", codigo));

            // A user is put in the group first, so the delete is refused and the grupos row stays.
            CriarUsuario("USUGRUPO9", Convert.ToInt32(codigo));
            Clicar(n, "ImgBtExclusao");
            Assert.Contains("existem Usuários participando do grupo GRUPO9B", n.Texto());
            Assert.NotNull(site.Valor("select grupo from grupos where grupo = @p0", codigo));
            Clicar(n, "ImgBtIncluir");
            Clicar(n, "ImgBtSalvar", n.Nome("TxtGrupo"), "GRUPO9B");
            Assert.Contains("O grupo GRUPO9B já existe.", n.Texto());
        }

        [Fact]
        public void AcessosGrupos_MenuDesabilitadoSomeDoMenuDoGrupo()
        {
            // Group 90 is built by hand with a copy of group 1's access rows, so its user MENU9
            // starts with graficos.aspx in the menu.
            site.Executar("insert into aspnet_Roles (ApplicationId, RoleId, RoleName, LoweredRoleName, grupo) values ('7a3e1c52-9b4d-4f1e-8c2a-5d6b7e8f9a01', newid(), 'MENU9', 'menu9', 90)");
            site.Executar("insert into grupos (grupo, descricao, todos_filial, todos_corretor, todos_grupo_produtor, acessa_cliente_filial, comissao_corretor, pagto_tipo_prod, critica_dias_vig_apol, pode_exportar_dados, todos_grupo_ramo, altera_comiss_corr_dt_efetiva, altera_comiss_prod_dt_efetiva) values (90, 'MENU9', 'S', 'S', 'S', 'N', 'N', 'A', 'N', 'N', 'S', 'N', 'N')");
            site.Executar("insert into acessos_grupos (sistema, grupo, cod_menu, tipo_acesso) select sistema, 90, cod_menu, tipo_acesso from acessos_grupos where grupo = 1");
            CriarUsuario("MENU9", 90);
            Assert.Contains("graficos.aspx", Navegador.Entrar("MENU9").Html);

            var n = Navegador.Entrar();
            n.Get("AcessosGrupos.aspx");
            // Choosing a group is an autopostback of the drop-down, so the post names the list
            // itself as __EVENTTARGET.
            n.Postar(n.Nome("DropGrupos"), "90", "__EVENTTARGET", n.Nome("DropGrupos"));
            Clicar(n, "ImgBtAlterar");
            // The tree node is found by its link text "Gráficos", and its postback argument, taken
            // from the link, is fired with the tree's target.
            Disparar(n, "TreeViewMenus", Regex.Match(n.Html, "TreeViewMenus&#39;,&#39;([^&]*)&#39;\\)\">Gráficos<").Groups[1].Value);
            Assert.Contains("Gráficos", n.Texto());
            // The radio list posts "D", and after the save the row for cod_menu '05' must read
            // 'N', while MENU9's menu no longer links graficos.aspx.
            n.Postar(n.Nome("rblTelasAcessos1_1"), "D", "__EVENTTARGET", n.Nome("rblTelasAcessos1_1"));
            Clicar(n, "ImgBtSalvar");
            Assert.Contains("Os acessos do grupo MENU9 foram alteradas com sucesso.", n.Texto());
            Assert.Equal("N", site.Valor("select tipo_acesso from acessos_grupos where grupo = 90 and cod_menu = '05'"));
            Assert.DoesNotContain("graficos.aspx", Navegador.Entrar("MENU9").Html);
            // A page of a menu the group may not open sends its user to the login.
            site.Executar("update acessos_grupos set tipo_acesso = 'N' where grupo = 90 and cod_menu = '091003'");
            var m = Navegador.Entrar("MENU9");
            m.Get("ImportacaoPropostaAzul.aspx");
            Assert.EndsWith("/Login.aspx", m.Endereco.AbsolutePath);
        }

        [Fact]
        public void Configuracao_GravaEmControlesEMostraDeNovo()
        {
            var n = Navegador.Entrar();
            n.Get("configuracao.aspx");
            Assert.Contains("btnExecutarWebEmiAuto", n.Html);
            // The .pdf upload is refused with the file-name message and nothing reaches the logo
            // folder, while the .png upload below is saved there and shown in ImgLogoPrincipal.
            string pdf = Path.Combine(site.Pasta, "logo9.pdf");
            File.WriteAllBytes(pdf, new byte[] { 37, 80, 68, 70 });
            n.PostarArquivo(n.Nome("FuRelatorios"), pdf, n.Nome("BtSalvar"), "Salvar");
            Assert.Contains("Nome de arquivo inválido.", n.Texto());
            Assert.False(File.Exists(Path.Combine(site.Pasta, "WINBONUS", "Imagens", "Logo", "logo9.pdf")));
            string logo = Path.Combine(site.Pasta, "logo9.png");
            File.WriteAllBytes(logo, new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            // The same post saves the fax to controles, and the page shows it again together with
            // the company name it reads from there.
            n.PostarArquivo(n.Nome("FuPaginaPrincipal"), logo, n.Nome("TxtFax"), "(19) 3232-0909", n.Nome("TxtBairro"), "Cambui", n.Nome("BtSalvar"), "Salvar");
            Assert.True(File.Exists(Path.Combine(site.Pasta, "WINBONUS", "Imagens", "Logo", "logo9.png")));
            Assert.Matches("<img[^>]*ImgLogoPrincipal[^>]*logo9.png", n.Html);
            Assert.Equal("(19) 3232-0909", site.Valor("select fax from controles"));
            Assert.Contains("(19) 3232-0909", n.Html);
            Assert.Contains("CORRETORA TESTE", n.Html);
        }

        [Fact]
        public void MalaAutomatica_GravaAConfiguracaoEBaixaOArquivoDeExemplo()
        {
            var n = Navegador.Entrar();
            n.Get("ConfiguracaoMalaAutomatica.aspx");
            // "15a" is not a number, so the save is refused, and the second post with valid
            // numbers writes to both mala_renovacao and mala_vencparcelas.
            n.Postar(n.Nome("TxtNumeroDiasAntecipacaoRenovacao"), "15a", n.Nome("BtOK"), "OK");
            Assert.Contains("Dias para antecipação inválido na Mala Renovação.", n.Texto());
            n.Postar(n.Nome("TxtNumeroDiasAntecipacaoRenovacao"), "15", n.Nome("TxtAssuntoEmailRenovacao"), "Renove seu seguro",
                     n.Nome("TxtNumeroDiasAntecipacaoVencParcelas"), "5", n.Nome("BtOK"), "OK");
            Assert.Contains("Configuração realizada com sucesso!", n.Texto());
            Assert.Equal(15, Convert.ToInt32(site.Valor("select mala_dias_antec from mala_renovacao")));
            Assert.Equal(5, Convert.ToInt32(site.Valor("select mala_dias_antec from mala_vencparcelas")));
            Assert.Contains("Renove seu seguro", n.Html);

            // The sample file is generated first, and the download link's postback then returns it
            // as octet-stream, with text starting "Proposta WB;".
            n.Postar(n.Nome("BtGerarExemploRenovacao"), "Gerar arquivo de exemplo");
            Disparar(n, "LbDowbloadArquivoRenovacao");
            Assert.Equal("application/octet-stream", n.TipoConteudo);
            Assert.StartsWith("Proposta WB;", System.Text.Encoding.UTF8.GetString(n.Bytes));
        }

        [Fact]
        public void Suporte_PaginasDoMenuEFaleConoscoSoParaUsuarioCliente()
        {
            var n = Navegador.Entrar();
            n.Get("suporte.aspx");
            Assert.Contains("Usuarios.aspx", n.Html);
            n.Get("Tabelas.aspx");
            Assert.Contains("clientes.aspx", n.Html);
            n.Get("FaleConosco.aspx");
            // After posting a message the test expects the page's failure message for the e-mail
            // send.
            n.Postar(n.Nome("txtMensagem"), "Mensagem do administrador", n.Nome("btnEnviarFaleConosco"), "Enviar");
            Assert.Contains("Falha no envio do e-mail.", n.Html);
        }

        [Fact]
        public void Sms_EnviaPeloServicoTWWEOLogListaOsEnviosEOsErros()
        {
            // enviarSMS must return "OK" and append the phone and the text, separated by a tab, to
            // sms.txt in the run folder.
            Assert.Equal("OK", new CSms().enviarSMS("9", "senha9", "9031", "11999990031", "Teste JalleVio 9031"));
            Assert.Contains("11999990031\tTeste JalleVio 9031", File.ReadAllText(Path.Combine(site.Execucao, "sms.txt")));

            CriarCliente(9030, "CLIENTE SMS NOVE");
            // One client gets one OK row and one NOK row. With no status chosen the report lists
            // both, and choosing ERRO leaves only the NOK one.
            site.Executar("insert into log_envio_sms (cliente, les_cel_cliente, les_data_envio, les_texto_sms, les_resposta_envio, les_tipo_envio) values (9030, '11999990030', '2025-03-10', 'Parabens 9030', 'OK', 'Aniversário')");
            site.Executar("insert into log_envio_sms (cliente, les_cel_cliente, les_data_envio, les_texto_sms, les_resposta_envio, les_tipo_envio) values (9030, '11999990030', '2025-03-11', 'Renove 9030', 'NOK', 'Renovação')");
            var n = Navegador.Entrar();
            n.Get("LogEnvioSMS.aspx");
            Clicar(n, "ImgBtVisualizar", n.Nome("txtDataEnvioDesde"), "2025-03-01", n.Nome("txtDataEnvioAte"), "2025-03-31");
            string relatorio = Relatorio(n);
            Assert.Contains("Parabens 9030", relatorio);
            Assert.Contains("Renove 9030", relatorio);

            n.Get("LogEnvioSMS.aspx");
            Clicar(n, "ImgBtVisualizar", n.Nome("txtDataEnvioDesde"), "2025-03-01", n.Nome("txtDataEnvioAte"), "2025-03-31", n.Nome("rblStatusEnvio_1"), "ERRO");
            relatorio = Relatorio(n);
            Assert.Contains("Renove 9030", relatorio);
            Assert.DoesNotContain("Parabens 9030", relatorio);
        }

        [Fact]
        public void LogMultiCalculo_ListaOErroComONomeDoXmlEORelatorioOContem()
        {
            // The XML goes in as a parameter, and the list must show the insured name taken from
            // inside it next to the error text.
            site.Executar("insert into apolices_tex_nao_importadas (apoe_id_cotacao_tex, apoetni_data, apoetni_tipo, apoetni_num_tentativas, apoetni_erro, apoetni_xml) values ('COT9040', '2025-04-02', 'E', 3, 'Ramo nao cadastrado 9040', @p0)",
                "<Propostas><PropostaApoliceCotacao><DadosSegurado><nome>SEGURADO NOVE</nome></DadosSegurado></PropostaApoliceCotacao></Propostas>");
            var n = Navegador.Entrar();
            n.Get("LogIntegracaoMultiCalculo.aspx");
            n.Postar(n.Nome("TxtIdCotacao"), "COT9040", n.Nome("TxtDataIntegracaoDesde"), "01/04/2025", n.Nome("TxtDataIntegracaoAte"), "03/04/2025", n.Nome("BtFiltrar"), "Filtrar");
            Assert.Contains("SEGURADO NOVE", n.Texto());
            Assert.Contains("Ramo nao cadastrado 9040", n.Texto());

            Clicar(n, "ImgBtVisualizar");
            // The viewer URL is read now but opened only at the end, after the Excel menu and the
            // report page, so the report stays reachable across those requests.
            string url = Regex.Match(n.Html, "window.open\\('(ExibicaoRelatorio.aspx\\?num=[^']*)'").Groups[1].Value;
            n.Get("menuRelatorioLogErrosIntMultiCalculo.aspx");
            Clicar(n, "ImgBtBtExcel");
            Assert.Contains("SEGURADO NOVE", System.Text.Encoding.UTF8.GetString(n.Bytes));
            Assert.Contains("SEGURADO NOVE", n.Get("RelatorioLogErrosIntMultiCalculo.aspx"));
            n.Get(url);
            Assert.Contains("COT9040", System.Text.Encoding.UTF8.GetString(n.Bytes));
        }

        [Fact]
        public void AFazer_GuardaOTokenDoUsuarioEPassaAoOutroSite()
        {
            var n = Navegador.Entrar();
            // The page is fetched with the second argument false, and n.Destino, the address the
            // page sends the browser to, is checked.
            n.Get("AFazer.aspx", false);
            Assert.Equal("http://newclient.example/", n.Destino);
            // The token has three dot-separated parts. The middle part is base64url, so '-' and
            // '_' are turned back into '+' and '/' and the text is padded with '=' to a multiple
            // of 4. For example, a length of 10 gives (10+3)/4*4 = 12, which adds two '='.
            string[] token = n.Cookie("token").Split('.');
            Assert.Equal(3, token.Length);
            string dados = token[1].Replace('-', '+').Replace('_', '/');
            Assert.Contains("\"username\": \"admin\"", System.Text.Encoding.UTF8.GetString(Convert.FromBase64String(dados.PadRight((dados.Length + 3) / 4 * 4, '='))));
        }
    }
}
