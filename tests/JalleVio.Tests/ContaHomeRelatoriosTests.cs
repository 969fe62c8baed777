/*
 * Drives the site over HTTP with a Navegador client to check the account pages, the home page, the
 * user and role pages, the grid picker and a download. Each test either seeds rows with
 * site.Executar or works with what the shared Site fixture already holds. It then uses GET
 * requests and form posts whose field names come from n.Nome. Results are read back from the page
 * text, the e-mails the site captured (site.Emails) or the database through site.Valor.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Meldarel.Lib;
using Xunit;

namespace JalleVio.Tests
{
    // Forgotten password, request to an administrator, password change, home, Cadastrar/Alterar, pickers, downloads.
    [Collection("Site")]
    public class ContaHomeRelatoriosTests
    {
        /// <summary>
        /// Supplied by xUnit from the "Site" collection fixture, so every test here talks to the
        /// same served site and database.
        /// </summary>
        readonly SiteFixture site;
        public ContaHomeRelatoriosTests(SiteFixture site) { this.site = site; }

        [Fact]
        public void PedidoAoAdministrador_ListaOsAdministradoresERecusaUsuarioDesconhecido()
        {
            // A client that is not signed in, so the administrator request page must be reachable
            // without a session.
            var n = new Navegador();
            n.Get("recuperarsenhaADM.aspx");
            Assert.Contains("<option value=\"admin@localhost\">Administrador</option>", n.Html);
            // An unknown user name must be refused on the page itself.
            n.Postar(n.Nome("TxtUsuario"), "ninguem", n.Nome("BtEnviarNotificacao"), "Enviar");
            Assert.Contains("Usuário inexistente!", n.Texto());
            n.Postar(n.Nome("TxtUsuario"), "admin", n.Nome("BtEnviarNotificacao"), "Enviar");
            // A known user name makes the site send a reset request to the listed administrator's
            // e-mail address, and the subject names the requesting user.
            Assert.Contains(site.Emails(), m => m.Contains("To: admin@localhost") && m.Contains("Resetar Senha - admin"));
        }

        [Fact]
        public void AlterarSenha_RecusaASenhaAtualErradaEDepoisTroca()
        {
            // A fresh UserId keeps these membership rows apart from any other user the fixture
            // holds.
            string id = Guid.NewGuid().ToString();
            // The user has to exist in three places: aspnet_Users, aspnet_Membership and the
            // site's own usuarios table. Each insert selects from aspnet_Applications so that it
            // picks up the existing ApplicationId.
            site.Executar("insert into aspnet_Users (ApplicationId, UserId, UserName, LoweredUserName, IsAnonymous, LastActivityDate) select ApplicationId, @p0, 'trocasenha', 'trocasenha', 0, '2026-12-01' from aspnet_Applications", id);
            site.Executar("insert into aspnet_Membership (ApplicationId, UserId, Password, PasswordFormat, PasswordSalt, Email, IsApproved, IsLockedOut, CreateDate, LastLoginDate, LastPasswordChangedDate, LastLockoutDate, FailedPasswordAttemptCount, FailedPasswordAttemptWindowStart, FailedPasswordAnswerAttemptCount, FailedPasswordAnswerAttemptWindowStart) select ApplicationId, @p0, 'Vlh@2025x', 0, '', 'troca@localhost', 1, 0, '2026-12-01', '2026-12-01', '2026-12-01', '1754-01-01', 0, '1754-01-01', 0, '1754-01-01' from aspnet_Applications", id);
            // usuarios keeps the Cript form of the same password that Membership keeps with
            // PasswordFormat 0.
            site.Executar("insert into usuarios (nome, grupo, e_mail, nome_completo, situacao, dias_de_acesso, senha) values ('TROCASENHA', 1, 'troca@localhost', 'Troca Senha', 'A', 'T', @p0)", cTelveTro.Cript("Vlh@2025x", true, 100));
            var n = Navegador.Entrar("trocasenha");
            n.Get("alterarsenha.aspx");
            // The two new-password fields match, so only the current-password check can refuse
            // this first post.
            n.Postar(n.Nome("TxtSenhaAntiga"), "Errada@1", n.Nome("TxtSenhaNova"), "Nv@2025x", n.Nome("TxtConSenhaNova"), "Nv@2025x", n.Nome("BtOk"), "OK");
            Assert.Contains("Senha antiga incorreta!", n.Texto());
            n.Postar(n.Nome("TxtSenhaAntiga"), "Vlh@2025x", n.Nome("TxtSenhaNova"), "Nv@2025x", n.Nome("TxtConSenhaNova"), "Nv@2025x", n.Nome("BtOk"), "OK");
            Assert.Contains("Senha alterada com sucesso!", n.Texto());
            // With PasswordFormat 0 the new password is stored as given, so it can be compared
            // directly.
            Assert.Equal("Nv@2025x", site.Valor("select Password from aspnet_Membership where UserId = @p0", id));
            // The site's own table must change together with Membership: it now holds the same
            // Cript call applied to the new password.
            Assert.Equal(cTelveTro.Cript("Nv@2025x", true, 100), site.Valor("select senha from usuarios where nome = 'TROCASENHA'"));
        }

        [Fact]
        public void Home_NoMasterESinistroVoltaParaEla()
        {
            var n = Navegador.Entrar();
            // The regex allows any id prefix, because the span's id is generated from the page's
            // control naming.
            Assert.Matches("<h2><span id=\"[^\"]*LblTituloPagina\">Home</span></h2>", n.Html);
            n.Get("sinistro.aspx");
            // Endereco is the address the client ended on, so this checks that sinistro.aspx sends
            // the user to the home page.
            Assert.EndsWith("/Default.aspx", n.Endereco.AbsolutePath);
        }

        [Fact]
        public void CadastrarComRegraEAlterarARegra()
        {
            var n = Navegador.Entrar();
            n.Get("Cadastrar.aspx");
            // ConfirmPassword differs from Password, so the wizard must not create the user.
            n.Postar(n.Nome("UserName"), "regra7", n.Nome("Password"), "Rg@2025x", n.Nome("ConfirmPassword"), "Zz@1999cd",
                n.Nome("Email"), "regra7@localhost", n.Nome("DropDownList1"), "Administrador", n.Nome("StepNextButtonButton"), "Create User");
            // This relies on site.Valor returning null when the query finds no row.
            Assert.Null(site.Valor("select UserName from aspnet_Users where LoweredUserName = 'regra7'"));
            n.Postar(n.Nome("UserName"), "regra7", n.Nome("Password"), "Rg@2025x", n.Nome("ConfirmPassword"), "Rg@2025x",
                n.Nome("Email"), "regra7@localhost", n.Nome("DropDownList1"), "Administrador", n.Nome("StepNextButtonButton"), "Create User");
            // The role chosen in DropDownList1 during creation is attached to the new user.
            Assert.Equal("Administrador", Regra("regra7"));
            n.Get("Alterar.aspx");
            // Setting __EVENTTARGET to the dropdown imitates its automatic postback, which loads
            // the chosen user before the role is changed.
            n.Postar(n.Nome("DropDownList1"), "regra7", "__EVENTTARGET", n.Nome("DropDownList1"), "__EVENTARGUMENT", "");
            // After the role is changed, the page sends the user back to Default.aspx.
            n.Postar(n.Nome("DropDownList2"), "MELDAREL", n.Nome("Button1"), "Alterar");
            Assert.EndsWith("/Default.aspx", n.Endereco.AbsolutePath);
            Assert.Equal("MELDAREL", Regra("regra7"));
        }

        object Regra(string usuario)
        {
            // Joins users to roles by UserId and RoleId and matches on the lowered name, so the
            // caller passes the name in lower case. Gives the RoleName that site.Valor reads, or
            // null when the user has no role.
            return site.Valor("select r.RoleName from aspnet_UsersInRoles ur join aspnet_Roles r on r.RoleId = ur.RoleId join aspnet_Users u on u.UserId = ur.UserId where u.LoweredUserName = @p0", usuario);
        }

        [Fact]
        public void Selecionar_GuardaOsItensMarcadosEOsMostraDeNovo()
        {
            var n = Navegador.Entrar();
            // The same gid is used on both requests, so the second one sees what the first one
            // stored.
            n.Get("Selecionar.aspx?gid=5");
            n.Postar("GridView1$ctl03$CheckBox1", "on", "GridView1$ctl04$CheckBox1", "on", "Button4", "OK");
            // On success the response holds a script that reloads the window that opened the
            // picker.
            Assert.Contains("window.opener.location.href", n.Html);
            n.Get("Selecionar.aspx?gid=5");
            // Collects, in page order, the rows whose checkbox is rendered as checked. Exactly the
            // two rows that were marked must come back.
            Assert.Equal(new[] { "ctl03", "ctl04" }, Regex.Matches(n.Html, "GridView1_(ctl\\d+)_CheckBox1[^>]*checked").Cast<Match>().Select(m => m.Groups[1].Value));
        }

        [Fact]
        public void Downloads_TrazOArquivoDoSiteDeDownloads()
        {
            string pasta = Path.Combine(site.Execucao, "downloads");
            // Because the content includes the folder path, the downloaded bytes can only have
            // come from this file in the running site's downloads folder.
            File.WriteAllText(Path.Combine(pasta, "InstalarWINBONUS.exe"), "instalador " + pasta);
            var n = Navegador.Entrar();
            n.Get("DownloadsMELDAREL.aspx");
            // The download link is triggered by a postback named in __EVENTTARGET, not by a plain
            // GET.
            n.Postar("__EVENTTARGET", "ctl00$ContentPlaceHolder1$lnkDownloadInstalarWinBonus", "__EVENTARGUMENT", "");
            Assert.Equal("instalador " + pasta, Encoding.UTF8.GetString(n.Bytes));
        }
    }

    // Forgotten password. On Mono, OpenWebConfiguration(null) in its Page_Load opens the site's own Web.config (on
    // .NET, the root one) and Save() rewrites it with the SMTP settings, dropping most other sections and keeping the
    // new settings in memory: the page gets a served site of its own.
    [Collection("SiteWebConfig")]
    public class RecuperarSenhaTests
    {
        [Fact]
        public void RecuperarSenha_UsuarioDesconhecidoVaiAoPedidoAoAdministrador()
        {
            // An anonymous client, since a forgotten password is handled before any login.
            var n = new Navegador();
            n.Get("recuperarsenha.aspx");
            n.Postar(n.Nome("UserName"), "ninguem", n.Nome("SubmitButton"), "Enviar");
            // Instead of showing an error, an unknown user gets a script that opens the
            // administrator request page.
            Assert.Contains("window.open('recuperarsenhaADM.aspx'", n.Html);
        }
    }
}
