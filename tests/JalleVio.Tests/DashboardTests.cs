/*
 * Seeds a broker, two insurers with matching ramo groups and ramos, a client and several policies
 * whose amounts are chosen so that every chart total can be worked out by hand. For each default
 * entity, the test loads Dashboard.aspx and reads the entity code the page embeds. It then posts
 * that code to the JSON web service and decodes the reply with Graficos into per-chart
 * name-to-value maps. A second test posts to the service with no session and checks that only a
 * token encrypted from the broker's own CNPJ/CPF is accepted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Meldarel.Lib.Constantes;
using Meldarel.Seguranca;
using Newtonsoft.Json.Linq;
using Xunit;

namespace JalleVio.Tests
{
    // The dashboard: Dashboard/Dashboard.aspx (007) and the wsDashboard web service (001).
    [Collection("Site")]
    public class DashboardTests
    {
        /// <summary>
        /// An ASMX method that receives and returns JSON through PostarJson.
        /// </summary>
        const string Servico = "Dashboard/wsDashboard.asmx/getProducaoDashboardData";
        readonly SiteFixture site;
        public DashboardTests(SiteFixture site) { this.site = site; }

        // Names of each chart's bars with their values: month, today, pending emission.
        static Dictionary<string, double>[] Graficos(string resposta)
        {
            // The ASMX JSON reply wraps the result in "d", which is a JSON array held as a string,
            // so it is parsed a second time.
            var r = JArray.Parse((string)JObject.Parse(resposta)["d"]);
            // The pending chart has its own list of names at index 10. When that list is empty,
            // the names at index 0 are used instead.
            var nomesPendentes = ((JArray)r[10]).Count > 0 ? r[10] : r[0];
            Func<JToken, JToken, Dictionary<string, double>> g = (nomes, valores) =>
                nomes.Zip(valores, (n, v) => new { n, v }).ToDictionary(x => (string)x.n, x => (double)x.v);
            // Gives the month chart (values at index 2), the today chart (index 1) and the pending
            // chart (index 3).
            return new[] { g(r[0], r[2]), g(r[0], r[1]), g(nomesPendentes, r[3]) };
        }

        [Fact]
        public void Dashboard_SomaAsApolicesPorEntidadeDefault()
        {
            // outroDia is the 1st of the current month, or the 2nd when today is the 1st. For
            // example, on the 15th it is the 1st, and on the 1st it is the 2nd. Either way it
            // falls in this month but is never today.
            DateTime hoje = DateTime.Today, outroDia = new DateTime(hoje.Year, hoje.Month, hoje.Day == 1 ? 2 : 1);
            // Amounts large enough to keep these rows in the charts' top entities whatever other tests imported.
            site.Executar("insert into corretores (corretor, cor_codigo, cor_nome, cor_dashboard) values (9240, 'D9240', 'CORRETOR DASH', 'S')");
            site.Executar("insert into seguradoras (seguradora, seg_fantasia) values (9241, 'SEG DASH A'), (9242, 'SEG DASH B')");
            site.Executar("insert into grupos_ramos (grupo_ramo, gruram_descricao) values (9241, 'GRUPO DASH A'), (9242, 'GRUPO DASH B')");
            site.Executar("insert into ramos (ramo, ram_fantasia, grupo_ramo) values (9241, 'RAMO DASH A', 9241), (9242, 'RAMO DASH B', 9242)");
            site.Executar("insert into clientes (cliente, cli_nome, cli_fantasia, grupo_cliente, corretor) values (9240, 'CLIENTE DASH', 'CLIENTE DASH', '000', 9240)");
            string apolice = "insert into apolices_elem (apoe_num_proposta, corretor, cliente, filial, seguradora, ramo, apoe_premio_liquido_orig, apoe_status, " +
                "apoe_tipo_documento, apoe_cancelada, apoe_tipo_apolice, apoe_dt_efetivacao, apoe_vigencia_desde) values (@p0, 9240, 9240, 1, @p1, @p1, @p2, @p3, @p4, 'N', 'N', @p5, @p6)";
            // Each policy passes @p1 as both insurer and ramo, so insurer A also means ramo A and
            // group A. This policy (1,000,000) counts in both the month and today charts.
            site.Executar(apolice, "9240D00001", 9241, 1000000, "D", "E", hoje, hoje);
            // Insurer B, dated earlier this month: 500,000 in the month chart only.
            site.Executar(apolice, "9240D00002", 9242, 500000, "D", "E", outroDia, outroDia);
            // Status P with no effective date: 300,000 in the pending chart for insurer A.
            site.Executar(apolice, "9240D00003", 9241, 300000, "P", "E", null, hoje.AddDays(-40));
            // An annual policy counts its installments by due date, only those the broker's commission covers (up to 2).
            site.Executar(apolice, "9240D00004", 9242, 1200000, "D", "A", hoje.AddMonths(-2), hoje.AddMonths(-2));
            site.Executar("insert into comiss_corretor_perc (apoe_num_proposta, corretor, comcorperc_parcela_ate, vitalicio) values ('9240D00004', 9240, 2, 'N')");
            // Installment 1 (400,000) falls two months back. Installments 2 and 3 (100,000 each)
            // fall today, but the commission covers only up to installment 2, so this policy adds
            // 100,000 to today and to the month.
            site.Executar("insert into apolice_elem_parcelas (apoe_num_proposta, apoepar_num_parcela, apoepar_dt_vencimento, apoepar_premio_liq) " +
                "values ('9240D00004', 1, @p0, 400000), ('9240D00004', 2, @p1, 100000), ('9240D00004', 3, @p1, 100000)", hoje.AddMonths(-2), hoje);
            try
            {
                foreach (var entidade in new[] { "C", "S", "G", "R" })
                {
                    site.Executar("update controles set dashb_default_inicial = @p0", entidade);
                    var n = Navegador.Entrar();
                    n.Get("Dashboard/Dashboard.aspx");
                    string escolhida = Regex.Match(n.Html, "entidadeDashboard: '(.)'").Groups[1].Value;
                    Assert.Equal(entidade, escolhida);
                    var g = Graficos(n.PostarJson(Servico, "{\"token\":\"\",\"entidadeDashboard\":\"" + escolhida + "\"}"));
                    string a = new Dictionary<string, string> { { "C", "D9240" }, { "S", "SEG DASH A" }, { "G", "GRUPO DASH A" }, { "R", "RAMO DASH A" } }[entidade];
                    if (entidade == "C")
                    {
                        // Broker total: month is 1,000,000 + 500,000 + 100,000 = 1,600,000, today
                        // is 1,000,000 + 100,000 = 1,100,000, and pending is 300,000.
                        Assert.Equal(new[] { 1600000.0, 1100000.0, 300000.0 }, g.Select(x => x[a]));
                        continue;
                    }
                    // "D9240" has no " A" in it, but the broker case never reaches this line.
                    string b = a.Replace(" A", " B");
                    Assert.Equal(new[] { 1000000.0, 1000000.0, 300000.0 }, g.Select(x => x[a]));
                    // B gets month 500,000 + 100,000 = 600,000 and today 100,000. The pending
                    // chart is skipped because B has no pending policy.
                    Assert.Equal(new[] { 600000.0, 100000.0 }, g.Take(2).Select(x => x[b]));
                }
            }
            finally
            {
                // Puts the default back to 'C' even when an assertion fails, so other tests find
                // the usual setting.
                site.Executar("update controles set dashb_default_inicial = 'C'");
            }
        }

        [Fact]
        public void Dashboard_SemSessaoOServicoSoAceitaOTokenDaCorretora()
        {
            // The broker's own CNPJ/CPF, from which the one accepted token is built.
            string cnpj = (string)site.Valor("select cnpj_cpf from controles");
            var anonimo = new Navegador();
            // A token encrypted from a different document number with the dashboard key.
            string corpo = "{\"token\":\"" + CSeguranca.TRESDESECBEncrypt("00.000.000/0000-00", CWB.palavra_seguranca_dashboard) + "\",\"entidadeDashboard\":\"C\"}";
            // PostarJson surfaces the service's error as an Exception carrying the server's
            // message.
            var erro = Assert.Throws<Exception>(() => anonimo.PostarJson(Servico, corpo));
            Assert.Contains("Acesso não autorizado!", erro.Message);
            corpo = "{\"token\":\"" + CSeguranca.TRESDESECBEncrypt(cnpj, CWB.palavra_seguranca_dashboard) + "\",\"entidadeDashboard\":\"C\"}";
            // With the broker's own token, the same anonymous client gets chart data whose first
            // chart includes the name "001".
            Assert.Contains("001", Graficos(anonimo.PostarJson(Servico, corpo))[0].Keys);
        }
    }
}
