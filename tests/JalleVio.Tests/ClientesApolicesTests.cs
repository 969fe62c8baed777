/*
 * Integration tests that drive the client and policy pages the way a browser would, through a
 * logged-in `Navegador`, and check the rendered text, form fields, downloads and session reports.
 * The constructor seeds shared rows once per test run, so every test reads the same client, the
 * same policy with its item, claim and instalment, and eleven clients used for paging. The helpers
 * pull values out of the current HTML. They find postback targets, image-button names, form field
 * values and the report number that the page hands to `ExibicaoRelatorio.aspx`. Each test logs in
 * with `Navegador.Entrar`, then chains `Get`/`Postar` calls, and each post acts on the page the
 * previous call left.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace JalleVio.Tests
{
    // Client search and reports, reports in the session, client record, policy search, policy details and summary, quick search.
    [Collection("Site")]
    public class ClientesApolicesTests
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so seeding is guarded by this static lock
        /// and flag rather than by instance state.
        /// </summary>
        static readonly object semeando = new object();
        /// <summary>
        /// Set only after every insert has run. If an insert throws, the flag stays false and the
        /// next test's constructor starts the seeding over.
        /// </summary>
        static bool semeado;
        /// <summary>
        /// Fixture shared by every class in the "Site" collection. It runs SQL against the site's
        /// database and exposes its folders.
        /// </summary>
        readonly SiteFixture site;

        /// <summary>
        /// Seeds once. Returns early under the lock when another test already did it, so concurrent
        /// constructors cannot insert twice.
        /// </summary>
        public ClientesApolicesTests(SiteFixture site)
        {
            this.site = site;
            lock (semeando)
            {
                if (semeado) return;
                // Main client 78001, with a CPF and a residential address. The CPF search, the
                // details page and the quick search all rely on it.
                site.Executar("insert into clientes (cliente, cli_codigo, cli_nome, cli_fantasia, cli_tipo, cli_status, grupo_cliente, corretor, cli_fis_cpf, cli_enviar_sms, cli_litigio, cli_tipo_ender_mala_direta, cli_res_cep, cli_res_endereco, cli_res_cidade, cli_res_uf, cli_dt_criacao, cli_dt_edicao) " +
                    "values (78001, 'T78001', 'JOAQUIM JV8 SILVA', 'JOAQUIM JV8', 'F', 'A', '000', 1, '321.654.987-00', 'N', 'N', 'R', '01000-000', 'RUA VELHA', 'SANTOS', 'SP', '2026-01-01', '2026-01-02')");
                // Eleven clients named with a two-digit suffix: i = 7 gives cliente 78107, code
                // "P7" and name "PAGINADOJV 07". Eleven rows are one more than the first grid page
                // shows in the paging test.
                for (int i = 1; i <= 11; i++)
                    site.Executar("insert into clientes (cliente, cli_codigo, cli_nome, cli_fantasia, cli_tipo, cli_status, grupo_cliente, corretor, cli_dt_criacao, cli_dt_edicao) values (@p0, @p1, @p2, @p1, 'J', 'A', '000', 1, '2026-01-01', '2026-01-01')",
                        78100 + i, "P" + i, "PAGINADOJV " + i.ToString("00"));
                // Policy for client 78001. Its dates are parameters taken relative to today (from
                // 30 days ago to 335 days ahead), so it is in force whenever the tests run.
                site.Executar("insert into apolices_elem (apoe_num_proposta, corretor, apoe_num_apolice, apoe_status, seguradora, ramo, cliente, apoe_premio_liquido_orig, apoe_premio_total_orig, apoe_desc_perc, apoe_custo_apolice_orig, apoe_adicfrac_valor_orig, apoe_vigencia_desde, apoe_vigencia_ate, apoe_num_parcelas, apoe_dt_envio_seg, apoe_perc_iof, apoe_cancelada, apoe_tipo_documento, apoe_tipo_apolice, apoe_dt_criacao, apoe_usuario, apoe_num_itens, apoe_desconto_comissao, filial, apoe_tipo_ender_mala_direta, apoe_forma_pagto, apoe_renovacao) " +
                    "values ('2026A78001', 1, 'APO-78001', 'D', 1, 31, 78001, 1000, 1073.8, 0, 0, 0, @p0, @p1, 1, @p0, 7.38, 'N', 'A', 'E', @p0, 'ADMIN', 1, 0, 1, 'R', 'B', 'N')", DateTime.Today.AddDays(-30), DateTime.Today.AddDays(335));
                // The item and modality give the policy its insured object "GOL JV8". The claim
                // and indemnity of 200 hang off item 1 of that proposal.
                site.Executar("insert into apolice_elem_itens (apoe_num_proposta, apoeit_sequencial, apoeit_objeto_seguro, ramo, modalidade, apoeit_idx_premio) values ('2026A78001', 1, 'GOL JV8', 31, 'JV8', 1000)");
                site.Executar("insert into modalidades (ramo, modalidade, modal_descricao) values (31, 'JV8', 'PASSEIO')");
                site.Executar("insert into sinistros_elem (sin_num_proposta, apoe_num_proposta, apoeit_sequencial, sin_status) values ('S78001', '2026A78001', 1, 'A')");
                site.Executar("insert into indenizacoes (sin_num_proposta, cob_sequencial, ind_valor) values ('S78001', 1, 200)");
                // A single instalment due today, worth the policy's total premium.
                site.Executar("insert into apolice_elem_parcelas (apoe_num_proposta, apoepar_num_parcela, apoepar_dt_vencimento, apoepar_valor, apoepar_premio_liq) values ('2026A78001', 1, @p0, 1073.8, 1000)", DateTime.Today);
                semeado = true;
            }
        }

        /// <summary>
        /// Returns the first `__doPostBack` target ending in `id`, read from the HTML-encoded
        /// apostrophes (`&amp;#39;`). `[^&amp;]*` stops the match before the closing quote. Returns
        /// an empty string when nothing matches.
        /// </summary>
        static string Alvo(Navegador n, string id)
        {
            return Regex.Match(n.Html, "__doPostBack\\(&#39;([^&]*" + id + ")&#39;").Groups[1].Value;
        }

        /// <summary>
        /// Image buttons post their click coordinates as name.x/name.y. Sending both at (1,1) acts
        /// as a click on the button whose name ends in `id`.
        /// </summary>
        static void Imagem(Navegador n, string id)
        {
            string nome = Regex.Match(n.Html, "name=\"([^\"]*" + id + ")\"").Groups[1].Value;
            n.Postar(nome + ".x", "1", nome + ".y", "1");
        }

        /// <summary>
        /// Reads the current value of a form control, looked up by its full generated name.
        /// </summary>
        static string Campo(Navegador n, string id)
        {
            return Navegador.CamposDoFormulario(n.Html)[n.Nome(id)];
        }

        // The report the page left in the session for the window it opens (ExibicaoRelatorio.aspx?num=), as PDF text.
        static string Relatorio(Navegador n, string num = null)
        {
            // Uses the number captured from the current page unless the caller passes one it saved
            // before navigating away.
            n.Get("ExibicaoRelatorio.aspx?num=" + (num ?? Numero(n)));
            Assert.Equal("application/pdf", n.TipoConteudo);
            // Code page 28591 (ISO-8859-1) maps each byte to exactly one character, so the raw PDF
            // bytes can be searched as a string.
            return Encoding.GetEncoding(28591).GetString(n.Bytes);
        }

        /// <summary>
        /// The page embeds the report window's URL. This captures the alphanumeric `num` from it.
        /// </summary>
        static string Numero(Navegador n)
        {
            return Regex.Match(n.Html, "ExibicaoRelatorio.aspx\\?num=(\\w+)").Groups[1].Value;
        }

        [Fact]
        public void Clientes_FiltroVazioSoContaNomePaginaECpfAcha()
        {
            var n = Navegador.Entrar();
            n.Get("clientes.aspx");
            // With an empty filter the page shows a record count but none of the seeded paging
            // clients.
            Assert.Contains("Registros", n.Texto());
            Assert.DoesNotContain("PAGINADOJV", n.Texto());
            n.Postar(n.Nome("TxtPesquisaFantasia"), "PAGINADOJV", n.Nome("Button1"), "Filtrar");
            // All eleven match, but the first grid page lists only 01 to 10.
            Assert.Contains("11 Registros", n.Texto());
            Assert.Contains("PAGINADOJV 10", n.Texto());
            Assert.DoesNotContain("PAGINADOJV 11", n.Texto());
            // Grid paging is a postback on the grid itself, with the argument "Page$2".
            n.Postar("__EVENTTARGET", "ctl00$ContentPlaceHolder1$Accordion1$GridClientes", "__EVENTARGUMENT", "Page$2");
            Assert.Contains("PAGINADOJV 11", n.Texto());
            Assert.DoesNotContain("PAGINADOJV 10", n.Texto());
            // Opens the only client on page 2. Returning with Voltar must land back on page 2, not
            // page 1.
            n.Postar("__EVENTTARGET", Alvo(n, "LbCliente"));
            Imagem(n, "ImgBtVoltar");
            Assert.Contains("PAGINADOJV 11", n.Texto());
            Assert.DoesNotContain("PAGINADOJV 01", n.Texto());
            // The name filter must be cleared in the same post, or it would combine with the CPF.
            n.Postar(n.Nome("TxtPesquisaFantasia"), "", n.Nome("TxtPesquisaCPFCNPJ"), "321.654.987-00", n.Nome("Button1"), "Filtrar");
            Assert.Contains("1 Registros", n.Texto());
            Assert.Contains("JOAQUIM JV8 SILVA", n.Texto());
            // Clearing the CPF returns to the empty-filter state, which hides the client again.
            n.Postar(n.Nome("TxtPesquisaCPFCNPJ"), "", n.Nome("Button1"), "Filtrar");
            Assert.DoesNotContain("JOAQUIM JV8 SILVA", n.Texto());
        }

        [Fact]
        public void Clientes_RelatorioPlanilhaTrazOsClientesFiltradosNaTelaENoExcel()
        {
            var n = Navegador.Entrar();
            n.Get("clientes.aspx");
            n.Postar(n.Nome("TxtPesquisaFantasia"), "PAGINADOJV", n.Nome("Button1"), "Filtrar");
            // Opens the report panel for the filtered list. The next post generates the report
            // into the session.
            Imagem(n, "ImgBtVisualizar");
            n.Postar(n.Nome("BtVisualizarRelatorio"), "OK");
            // Saved now because the following pages no longer carry the number.
            string num = Numero(n);
            n.Get("menuRelatorioClientes.aspx");
            // The Excel download comes from the report menu page, built from the same filtered
            // clients.
            n.Postar("ImgBtBtExcel.x", "1", "ImgBtBtExcel.y", "1");
            Assert.Contains("PAGINADOJV 07", Encoding.UTF8.GetString(n.Bytes));
            string pdf = Relatorio(n, num);
            // A second request for the same number ends on Default.aspx, so a session report can
            // be fetched only once.
            n.Get("ExibicaoRelatorio.aspx?num=" + num);
            Assert.EndsWith("/Default.aspx", n.Endereco.AbsolutePath);
            n.Get("RelatorioClientes2.aspx");
            Assert.Contains("PAGINADOJV 11", n.Texto());
            Assert.Contains("RClientesPlanilha.rpt", pdf);
            Assert.Contains("11 linhas", pdf);
            Assert.Contains("PAGINADOJV 11", pdf);
        }

        [Fact]
        public void RelatorioDaSessao_DetalhadoDeClientesVoltaComoPdfComOIndiceDeSinistros()
        {
            var n = Navegador.Entrar();
            n.Get("clientes.aspx");
            n.Postar(n.Nome("TxtPesquisaFantasia"), "JOAQUIM JV8", n.Nome("Button1"), "Filtrar");
            Imagem(n, "ImgBtVisualizar");
            // Selecting the second report type is an autopostback radio, so it needs its own post
            // before the options are set.
            n.Postar("__EVENTTARGET", n.Nome("RbTipoRelatorio_1"), n.Nome("RbTipoRelatorio_1"), "D");
            // Ticks option "HA" in the fourth checkbox of the second option list and generates in
            // the same post.
            n.Postar(n.Nome("CbTipoRelatorio2_3"), "HA", n.Nome("BtVisualizarRelatorio"), "OK");
            string pdf = Relatorio(n);
            Assert.Contains("JOAQUIM JV8 SILVA", pdf);
            Assert.Contains("APO-78001", pdf);
            // A row of the seeded claim figures as the PDF text lays them out.
            Assert.Contains("| 200 | N | 20 |", pdf);
        }

        [Fact]
        public void DetalhesCliente_MostraOCadastroEOCepPreencheOEndereco()
        {
            // Postal-code lookup file for this run: code, state, city, district, street type,
            // street name.
            File.WriteAllText(Path.Combine(site.Execucao, "ceps.tsv"), "01310-100\tSP\tSão Paulo\tBela Vista\tAvenida\tPaulista\n");
            // Two contacts, so the page must show both a phone number and a mailto link.
            site.Executar("insert into cliente_contatos (cliente, forma_contato, clicon_tel, clicon_contato) values (78001, 'Fax', '(13) 3222-0001', 'LOJA'), (78001, 'E-mail', 'joaquim@jv8.example', 'JOAQUIM')");
            var n = Navegador.Entrar();
            n.Get("clientes.aspx");
            n.Postar(n.Nome("TxtPesquisaFantasia"), "JOAQUIM JV8", n.Nome("Button1"), "Filtrar");
            n.Postar("__EVENTTARGET", Alvo(n, "LbCliente"));
            Assert.EndsWith("/detalhescliente.aspx", n.Endereco.AbsolutePath);
            Assert.Equal("JOAQUIM JV8 SILVA", Campo(n, "TxtNome"));
            Assert.Equal("RUA VELHA", Campo(n, "TxtLogradouro"));
            Assert.Contains("(13) 3222-0001", n.Texto());
            Assert.Contains("mailto:joaquim@jv8.example", n.Html);
            // Lists the client's policies on the same page.
            n.Postar(n.Nome("BtApolice"), "Mais ...");
            Assert.Contains("APO-78001", n.Texto());
            // Whitespace is collapsed because the grid spreads the claim figures over several
            // lines.
            Assert.Contains(" 200 20 N ", Regex.Replace(n.Texto(), "\\s+", " "));
            // Autopostback on the postal-code field with the lookup box ticked. The file row turns
            // into "Avenida" + " " + "Paulista" in the street field.
            n.Postar("__EVENTTARGET", n.Nome("TxtCEP"), n.Nome("TxtCEP"), "01310-100", n.Nome("CheckBuscaCEP"), "on");
            Assert.Equal("Avenida Paulista", Campo(n, "TxtLogradouro"));
            Assert.Equal("Bela Vista", Campo(n, "TxtBairro"));
            Assert.Equal("São Paulo", Campo(n, "TxtCidade"));
        }

        [Fact]
        public void Apolices_PesquisaMostraAVigenteSoEntreAsVigentes()
        {
            var n = Navegador.Entrar();
            n.Get("apolices.aspx");
            n.Postar(n.Nome("TxtPesquisaFantasia"), "JOAQUIM JV8", n.Nome("BtFiltar1"), "Filtrar");
            Assert.Contains("APO-78001", n.Texto());
            Assert.Contains("GOL JV8", n.Texto());
            // The situation radio list is found by its name suffix, which `n.Nome` is not used for
            // here.
            string radio = Regex.Match(n.Html, "name=\"([^\"]*RadioOrdenaSituacao)\"").Groups[1].Value;
            // Setting the situation to "C" refilters with an autopostback, and the policy that is
            // in force drops out.
            n.Postar("__EVENTTARGET", radio, radio, "C");
            Assert.DoesNotContain("APO-78001", n.Texto());
        }

        [Fact]
        public void DetalhesApolice_MostraAApoliceOResumoEVoltaAPesquisa()
        {
            var n = Navegador.Entrar();
            n.Get("apolices.aspx");
            n.Postar(n.Nome("TxtPesquisaFantasia"), "JOAQUIM JV8", n.Nome("BtFiltar1"), "Filtrar");
            n.Postar("__EVENTTARGET", Alvo(n, "LbApolice"));
            Assert.EndsWith("/detalhesapolice.aspx", n.Endereco.AbsolutePath);
            Assert.Equal("APO-78001", Campo(n, "txtApolice"));
            // The insurer's name, which the page resolves from the seeded code 1.
            Assert.Contains("ALLIANZ", n.Texto());
            // The total premium 1073.8 is shown with a comma as the decimal mark.
            Assert.Contains("1073,80", n.Texto());
            Imagem(n, "ImgBtVoltar");
            Assert.EndsWith("/apolices.aspx", n.Endereco.AbsolutePath);
            Assert.Contains("APO-78001", n.Texto());
            // Reopens the policy, because the report button used next is on the details page.
            n.Postar("__EVENTTARGET", Alvo(n, "LbApolice"));
            Imagem(n, "ImgBtVisualizar");
            string pdf = Relatorio(n);
            Assert.Contains("RCarteiraVigenteCorrPlan.rpt", pdf);
            Assert.Contains("GOL JV8", pdf);
            // `Get` also returns the body, so the summary page can be checked inline.
            Assert.Contains("GOL JV8", n.Get("resumoapolice2.aspx"));
            // A policy deleted after the search: its page reports the failure, not an empty policy.
            site.Executar("insert into clientes (cliente, cli_codigo, cli_nome, cli_fantasia, cli_tipo, cli_status, grupo_cliente, corretor, cli_dt_criacao, cli_dt_edicao) values (78002, 'T78002', 'BENTO JV8 SOUZA', 'BENTO JV8', 'F', 'A', '000', 1, '2026-01-01', '2026-01-01')");
            // Has only the columns the search needs, for client 78002.
            site.Executar("insert into apolices_elem (apoe_num_proposta, corretor, apoe_num_apolice, apoe_status, seguradora, ramo, cliente, filial, apoe_vigencia_desde, apoe_vigencia_ate, apoe_tipo_documento, apoe_tipo_apolice, apoe_cancelada, apoe_premio_liquido_orig, apoe_num_itens) " +
                "values ('2026A78002', 1, 'APO-78002', 'D', 1, 31, 78002, 1, @p0, @p1, 'A', 'E', 'N', 1000, 1)", DateTime.Today.AddDays(-30), DateTime.Today.AddDays(335));
            n.Get("apolices.aspx");
            n.Postar(n.Nome("TxtPesquisaFantasia"), "BENTO JV8", n.Nome("BtFiltar1"), "Filtrar");
            // The row disappears after the result list was rendered, so the link still exists on
            // the page.
            site.Executar("delete from apolices_elem where apoe_num_proposta = '2026A78002'");
            // The navigator throws on a server error. The test wants an HTTP 500 instead of a page
            // with empty fields.
            Assert.Contains("HTTP 500", Assert.Throws<Exception>(() => n.Postar("__EVENTTARGET", Alvo(n, "LbApolice"))).Message);
        }

        [Fact]
        public void PesquisaRapida_AchaClienteEApoliceEAbreCadaUm()
        {
            var n = Navegador.Entrar();
            n.Get("Pesquisar.aspx");
            n.Postar(n.Nome("PesquisarCaixaTexto"), "JOAQUIM JV8", n.Nome("PesquisarBotao"), "Pesquisar");
            // One hit for the client and one for its policy.
            Assert.Contains("2 Resultado(s) encontrado(s)", n.Texto());
            Assert.Contains("T78001", n.Texto());
            Assert.Contains("APO-78001", n.Texto());
            // Captured once from the result page and reused after Voltar, which assumes the result
            // links keep the same targets.
            var links = Regex.Matches(n.Html, "__doPostBack\\(&#39;([^&]*lkBtPesquisaEncontrada)&#39;");
            // The second result is the policy and the first is the client, in the order the page
            // lists them.
            n.Postar("__EVENTTARGET", links[1].Groups[1].Value);
            Assert.Equal("APO-78001", Campo(n, "txtApolice"));
            Imagem(n, "ImgBtVoltar");
            n.Postar("__EVENTTARGET", links[0].Groups[1].Value);
            Assert.Equal("JOAQUIM JV8 SILVA", Campo(n, "TxtNome"));
        }
    }
}
