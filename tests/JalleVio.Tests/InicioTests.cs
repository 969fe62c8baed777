/*
 * Checks the login page, the refusal of a login when the licence check fails, the empty-user
 * check, the master page's menu and assets, the 404 page and logout. Each test uses a Navegador
 * client, which is either anonymous or already signed in through Navegador.Entrar, and looks at
 * the final address, the page text or the HTTP status.
 */
using System;
using System.Text.RegularExpressions;
using Xunit;

namespace JalleVio.Tests
{
    // Start, log in, log out, the site frame (Site.Master).
    [Collection("Site")]
    public class InicioTests
    {
        readonly SiteFixture site;
        public InicioTests(SiteFixture site) { this.site = site; }

        [Fact]
        public void Inicio_LeOBancoDoArquivoIniEMostraACorretoraNoLogin()
        {
            var n = new Navegador();
            n.Get("Login.aspx");
            // The broker's name shown at login comes from the database that the site's ini file
            // points to.
            Assert.Contains("CORRETORA TESTE", n.Texto());
            Assert.Contains("WinBônus WEB v1.2", n.Texto());
        }

        [Fact]
        public void Login_RecusadoPelaChaveDeLicencaQueNaoExiste()
        {
            var n = new Navegador();
            n.Get("Login.aspx");
            // Even valid seeded credentials are refused, because the licence check fails, and the
            // message names VER.CFG.
            n.Postar(n.Nome("UserName"), "admin", n.Nome("Password"), "Admin@123", n.Nome("LoginButton"), "Entrar");
            Assert.Contains("VER.CFG", n.Texto());
            n.Get("Default.aspx");
            // The refused login left no session, so Default.aspx sends the client back to
            // Login.aspx.
            Assert.EndsWith("/Login.aspx", n.Endereco.AbsolutePath);
        }

        [Fact]
        public void Login_UsuarioVazioRecusadoPelaPagina()
        {
            var n = new Navegador();
            n.Get("Login.aspx");
            n.Postar(n.Nome("UserName"), "", n.Nome("Password"), "x", n.Nome("LoginButton"), "Entrar");
            Assert.Contains("Informe o usuário.", n.Texto());
            // The page's own validation stops an empty user before the licence check ever runs.
            Assert.DoesNotContain("VER.CFG", n.Texto());
        }

        [Fact]
        public void Master_MostraOMenuDoGrupoESemSessaoVaiAoLogin()
        {
            var n = Navegador.Entrar();
            Assert.EndsWith("/Default.aspx", n.Endereco.AbsolutePath);
            Assert.Contains("Documentos", n.Html);
            Assert.Contains("RelatoriosJalleVio.aspx", n.Html);
            Assert.Contains("window.location = '/Pesquisar.aspx'", n.Html);
            // The menu's icons: the master's stylesheets and the icon font that each one loads are served.
            var folhas = Regex.Matches(n.Html, "<link href=\"([^\"]*)\" rel=\"stylesheet\"");
            // The master page links exactly two stylesheets.
            Assert.Equal(2, folhas.Count);
            foreach (Match folha in folhas)
            {
                // Relative hrefs are resolved against the current page address.
                var css = new Uri(n.Endereco, folha.Groups[1].Value);
                // A separate anonymous client, which shows that the CSS and font files are served
                // without a login.
                var arquivo = new Navegador();
                arquivo.Get(css.PathAndQuery);
                Assert.Equal(200, arquivo.Status);
                // Takes the first .woff2 URL in the stylesheet and resolves it relative to the
                // stylesheet's own address.
                arquivo.Get(new Uri(css, Regex.Match(arquivo.Html, "url\\('?([^')]*\\.woff2[^')]*)").Groups[1].Value).PathAndQuery);
                Assert.Equal(200, arquivo.Status);
                // WOFF2 files begin with the signature "wOF2".
                Assert.StartsWith("wOF2", arquivo.Html);
            }
            n.Get("naoexiste.aspx");
            // An unknown page returns the site's error page rather than failing outright.
            Assert.Contains("ImgErro404", n.Html);
            var anonimo = new Navegador();
            anonimo.Get("Default.aspx");
            Assert.EndsWith("/Login.aspx", anonimo.Endereco.AbsolutePath);
        }

        [Fact]
        public void Sair_EncerraASessao()
        {
            var n = Navegador.Entrar();
            // The path is given in upper case, so a case-insensitive match is needed to reach the
            // logout page.
            n.Get("SAIR.ASPX");
            Assert.EndsWith("/Login.aspx", n.Endereco.AbsolutePath);
            n.Get("Default.aspx");
            // Once the session is ended, the home page sends the client back to Login.aspx.
            Assert.EndsWith("/Login.aspx", n.Endereco.AbsolutePath);
        }
    }
}
