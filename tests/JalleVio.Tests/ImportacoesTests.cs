/*
 * Drives each insurer's proposal and emission import pages end to end, then checks the rows the
 * import wrote. `Dados` locates a sample file, and `Copia` rewrites it with text replacements so
 * each test imports its own proposal number and chassis. `Importar` points the insurer's
 * import-folder column at a fresh per-run folder, uploads the copy and presses Import. The
 * remaining tests cover rejected files, a text emission over SQL-seeded data, a price-table
 * look-up, files picked up from a download folder, support-table loading, the document-number
 * correction and a page blocked by a missing version file.
 */
using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace JalleVio.Tests
{
    // Proposal import, emission import, support tables, Azul CPF/CNPJ fix, FIPE look-up.
    [Collection("Site")]
    public class ImportacoesTests
    {
        /// <summary>
        /// Fixture shared across the "Site" collection. It runs SQL, returns single values and
        /// exposes the run's folders.
        /// </summary>
        readonly SiteFixture site;
        public ImportacoesTests(SiteFixture site) { this.site = site; }

        /// <summary>
        /// Sample files kept in the repository under the tests' Dados/Importacao directory.
        /// </summary>
        static string Dados(string arquivo)
        {
            return Path.Combine(SiteFixture.Raiz, "tests", "JalleVio.Tests", "Dados", "Importacao", arquivo);
        }

        // An empty folder of this run, ending in "/".
        string Pasta(string nome)
        {
            // `CreateDirectory` does nothing if the folder already exists, so repeated calls with
            // the same name return the same folder.
            string pasta = Path.Combine(site.Pasta, "importacao", nome) + "/";
            Directory.CreateDirectory(pasta);
            return pasta;
        }

        // A copy of a test file with texts replaced (pairs: text, replacement), so its numbers are this test's own.
        string Copia(string arquivo, params string[] trocas)
        {
            // Copies go to this run's "arquivos" folder under the original file name, so a later
            // copy of the same file overwrites the earlier one.
            string texto = File.ReadAllText(Dados(arquivo)), copia = Path.Combine(Pasta("arquivos"), arquivo);
            // Replacements apply in order, each to the text the previous one produced. A trailing
            // unpaired element is ignored.
            for (int i = 0; i + 1 < trocas.Length; i += 2) texto = texto.Replace(trocas[i], trocas[i + 1]);
            File.WriteAllText(copia, texto);
            return copia;
        }

        // Uploads a copy of the insurer's file (texts replaced) to its import page, into this call's own folder, and imports it.
        Navegador Importar(string pagina, string susep, string arquivo, params string[] trocas)
        {
            // Proposal pages set the insurer's proposal path column and every other page sets the
            // policy path column.
            string coluna = pagina.StartsWith("ImportacaoProposta") ? "seg_caminho_proposta" : "seg_caminho_apolice", copia = Copia(arquivo, trocas);
            // The folder name combines the page with the replacement of the first pair, the test's
            // own number. A proposal import and the emission that follows therefore use different
            // folders. At least two replacement texts are needed here.
            site.Executar("update seguradoras set " + coluna + " = @p0 where seg_codigo = @p1", Pasta(pagina + trocas[1]), susep);
            // This one file is uploaded under an extension made of "X" and the two-digit current
            // year, copied next to the original.
            if (arquivo == "AZUL.TXT") File.Copy(copia, copia = Path.ChangeExtension(copia, ".X" + System.DateTime.Now.ToString("yy")), true);
            var n = Navegador.Entrar();
            n.Get(pagina + ".aspx");
            n.PostarArquivo(n.Nome("FuUploadArquivos"), copia, n.Nome("BtUpload"), "Upload");
            // Confirms the upload landed before importing. The message names the uploaded file, so
            // it follows any change of extension.
            Assert.Contains(Path.GetFileName(copia) + " foi adicionado na pasta de importação do servidor.", n.Texto());
            n.Postar(n.Nome("BtImportar"), "Importar");
            return n;
        }

        [Theory]
        [InlineData("Allianz", "5177", "ALLIANZ.XML", "987654", "983301", "529982247-25", "9BWAA05U0AP000003", "40000/2000")]
        [InlineData("Alvavik", "5720", "ALVAVIK.TXT", "PROP000001", "PROP003301", "123456789-09", "9BWZZZ377VT004251")]
        [InlineData("Azul", "5355", "AZUL.TXT", "00009876541", "00009873301", "159753486-25", "9BWAA05U0AP000009", "40000/2000")]
        [InlineData("Bradesco", "5444", "BRADESCO_PROPOSTA.TXT", "BRA123456", "BRA123301", "987654321-00", "9BWAA05U0AP000008")]
        [InlineData("HDI", "6572", "HDI.TXT", "00000031000001", "00000031003301", "844348958-85", "9BWAA05U0AP000006")]
        [InlineData("Liberty", "5185", "LIBERTY.TXT", "123456", "123301", "390533447-05", "9BWAA05U0AP000004")]
        [InlineData("Mapfre", "6238", "MAPFRE.TXT", "12345678901234", "12345678903301", "248438034-80", "9BWAA05U0AP000005")]
        [InlineData("SulAmerica", "5118", "SULAMERICA.XML", "5118000123", "5118003301", "111444777-35", "9BWAA05U0AP000002")]
        [InlineData("Tokio", "5916", "TOKIO.XML", "5916000777", "5916003301", "714602380-01", "9BWAA05U0AP000007")]
        public void Proposta_ImportaOArquivoDaSeguradora(string seguradora, string susep, string arquivo, string numero, string nosso, string cpf, string chassi, string isEFranquiaDoItem = null)
        {
            var n = Importar("ImportacaoProposta" + seguradora, susep, arquivo, numero, nosso);
            // Whitespace is collapsed because the counters are rendered across separate lines.
            Assert.Contains("Lidas: 1 Importadas: 1", Regex.Replace(n.Texto(), "\\s+", " "));
            // Every assertion reads through the same join of proposal, client, template,
            // instalment, item and insurer, filtered by the test's own number and the proposal
            // status 'P'.
            System.Func<string, object> valor = campo => site.Valor("select " + campo + " from apolices_elem a join clientes c on c.cliente = a.cliente " +
                "join tpl_1 t on t.apoe_num_proposta = a.apoe_num_proposta join apolice_elem_parcelas p on p.apoe_num_proposta = a.apoe_num_proposta " +
                "join apolice_elem_itens i on i.apoe_num_proposta = a.apoe_num_proposta join seguradoras s on s.seguradora = a.seguradora where a.apoe_num_seg = @p0 and a.apoe_status = 'P'", nosso);
            Assert.Equal(susep, valor("s.seg_codigo"));
            Assert.Equal(cpf, valor("c.cli_fis_cpf"));
            Assert.Equal(chassi, valor("t.campo_00010"));
            // The `m` suffix matters, because `Equal` compares through object equality, which also
            // compares types, and the column comes back as a decimal.
            Assert.Equal(1073.80m, valor("a.apoe_premio_total_orig"));
            Assert.Equal(1073.80m, valor("p.apoepar_valor"));
            if (isEFranquiaDoItem != null)
                Assert.Equal(isEFranquiaDoItem, System.Convert.ToDouble(valor("i.apoeit_idx_is")) + "/" + System.Convert.ToDouble(valor("i.apoeit_idx_franquia")));
        }

        [Theory]
        [InlineData("Allianz", "5177", "ALLIANZ.XML", "ALLIANZ.XML", "987654", "984401", "9BWAA05U0AP000003", "123456789")]
        [InlineData("Alvavik", "5720", "ALVAVIK.TXT", "ALVAVIK.TXT", "PROP000001", "PROP004401", "9BWZZZ377VT004251", "123456")]
        [InlineData("Azul", "5355", "AZUL.TXT", "AZUL.TXT", "00009876541", "00009874401", "9BWAA05U0AP000009", "53550000001234")]
        [InlineData("Bradesco", "5444", "BRADESCO_PROPOSTA.TXT", "BRADESCO_EMISSAO.TXT", "BRA123456", "BRA124401", "9BWAA05U0AP000008", "5444000001")]
        [InlineData("HDI", "6572", "HDI.TXT", "HDI.TXT", "00000031000001", "00000031004401", "9BWAA05U0AP000006", "00000031004401")]
        [InlineData("Liberty", "5185", "LIBERTY.TXT", "LIBERTY.TXT", "123456", "124401", "9BWAA05U0AP000004", "0098765432")]
        [InlineData("Mapfre", "6238", "MAPFRE.TXT", "MAPFRE.TXT", "12345678901234", "12345678904401", "9BWAA05U0AP000005", "6238000012345")]
        [InlineData("SulAmerica", "5118", "SULAMERICA.XML", "SULAMERICA.XML", "5118000123", "5118004401", "9BWAA05U0AP000002", "5118004401")]
        [InlineData("Tokio", "5916", "TOKIO.XML", "TOKIO.XML", "5916000777", "5916004401", "9BWAA05U0AP000007", "59160000001")]
        public void Emissao_EmiteAPropostaImportada(string seguradora, string susep, string proposta, string emissao, string numero, string nosso, string chassi, string apolice)
        {
            // Its own chassis too: the importer takes a chassis already on file for a proposal already imported.
            string[] trocas = { numero, nosso, chassi, chassi.Substring(0, 11) + "44" + chassi.Substring(13) };
            // The proposal is imported first, with the same replacements. The chassis replacement
            // keeps only the first 11 characters, then "44" and the rest from position 13, so
            // "9BWAA05U0AP000003" becomes "9BWAA05U0AP440003".
            Importar("ImportacaoProposta" + seguradora, susep, proposta, trocas);
            var n = Importar("ImportacaoEmissao" + seguradora, susep, emissao, trocas);
            Assert.Contains("Lidas: 1 Importadas: 1", Regex.Replace(n.Texto(), "\\s+", " "));
            // After emission the same number must be on a row with status 'D', carrying the policy
            // number the file assigns.
            Assert.Equal(apolice, site.Valor("select apoe_num_apolice from apolices_elem where apoe_num_seg = @p0 and apoe_status = 'D'", nosso));
        }

        [Fact]
        public void PropostaLiberty_GuardaOPercentualDeComissaoComAsDecimais()
        {
            // Besides the number and chassis, inserts an extra record line before each line that
            // begins with "8". The stored commission percentage must then be exactly 15.5,
            // decimals kept.
            var n = Importar("ImportacaoPropostaLiberty", "5185", "LIBERTY.TXT", "123456", "125501", "9BWAA05U0AP000004", "9BWAA05U0AP550004", "\r\n8", "\r\n6          CO0155000\r\n8");
            Assert.Contains("Lidas: 1 Importadas: 1", Regex.Replace(n.Texto(), "\\s+", " "));
            Assert.Equal(15.5, System.Convert.ToDouble(site.Valor("select max(c.comcorperc_perc_comissao) from comiss_corretor_perc c join apolices_elem a on a.apoe_num_proposta = c.apoe_num_proposta where a.apoe_num_seg = @p0", "125501")));
        }

        [Fact]
        public void Proposta_RecusaOPercentualDeIofForaDaMargem()
        {
            // IOF 200.00 on a net premium of 1000.00: 20%, out of 7.38% +-10%.
            var n = Importar("ImportacaoPropostaAlvavik", "5720", "ALVAVIK.TXT", "PROP000001", "PROP005501", "9BWZZZ377VT004251", "9BWZZZ377VT005501", "0000000000738000000000107380", "0000000002000000000000120000");
            // The rejected count, not an exception, marks the refusal.
            Assert.Contains("Não Importadas: 1", Regex.Replace(n.Texto(), "\\s+", " "));
            // The report link is a postback that puts the error report in the session. Its number
            // is then read from the page.
            n.Postar("__EVENTTARGET", "ctl00$ctl00$ContentPlaceHolder1$LkVisualizarRelatorio", "__EVENTARGUMENT", "");
            n.Get("ExibicaoRelatorio.aspx?num=" + Regex.Match(n.Html, "ExibicaoRelatorio.aspx\\?num=(\\d+)").Groups[1].Value);
            // Removes each `)'`-newline-`(` sequence from the report output before searching, so
            // the message reads as one run of text.
            Assert.Contains("fora da margem de mais ou menos 10% do percentual cadastrado", Regex.Replace(n.Html, "\\)'\n\\(", ""));
            // The refused proposal must leave no policy row behind.
            Assert.Null(site.Valor("select apoe_num_proposta from apolices_elem where apoe_num_seg = 'PROP005501'"));
        }

        [Fact]
        public void Proposta_ArquivoRecusadoMostraORelatorioDeErros()
        {
            // Sets the folder directly, since this test uploads without `Importar`.
            site.Executar("update seguradoras set seg_caminho_proposta = @p0 where seg_codigo = '5720'", Pasta("alvavik-erro"));
            var n = Navegador.Entrar();
            n.Get("ImportacaoPropostaAlvavik.aspx");
            // Ticks the file-selection checkbox with its own autopostback before the upload.
            n.Postar(n.Nome("ChecksSelecionarArquivos"), "on", "__EVENTTARGET", n.Nome("ChecksSelecionarArquivos"), "__EVENTARGUMENT", "");
            // The upload and the Import button go in one post here, with no separate Upload step.
            n.PostarArquivo(n.Nome("FuUploadArquivos"), Copia("ALVAVIK_CPF_INVALIDO.TXT", "PROP000001", "PROP001102"), n.Nome("BtImportar"), "Importar");
            n.Postar("__EVENTTARGET", "ctl00$ctl00$ContentPlaceHolder1$LkVisualizarRelatorio", "__EVENTARGUMENT", "");
            n.Get("ExibicaoRelatorio.aspx?num=" + Regex.Match(n.Html, "ExibicaoRelatorio.aspx\\?num=(\\d+)").Groups[1].Value);
            // The error report must quote the client's invalid document number.
            Assert.Contains("'12345678900' do cliente", n.Html);
        }

        [Fact]
        public void Emissao_ArquivoTextoEmiteAPropostaPendente()
        {
            // Runs only the INSERT lines of the seed script and skips every other line.
            foreach (var sql in File.ReadAllLines(Dados("PORTO_PROPOSTA_PENDENTE.sql")))
                if (sql.StartsWith("INSERT")) site.Executar(sql);
            site.Executar("update seguradoras set seg_caminho_apolice = @p0 where seg_codigo = '5886'", Pasta("porto"));
            var n = Navegador.Entrar();
            n.Get("ImportacaoEmissaoPorto.aspx");
            n.PostarArquivo(n.Nome("FuUploadArquivos"), Dados("PORTO_EMISSAO.TXT"), n.Nome("BtUpload"), "Upload");
            n.Postar(n.Nome("BtImportar"), "Importar");
            // The pending proposal seeded by the script now carries the policy number from the
            // emission file.
            Assert.Equal("123456789", site.Valor("select apoe_num_apolice from apolices_elem where apoe_num_proposta = '2030A00001'"));
        }

        [Fact]
        public void PropostaXml_ConsultaATabelaFipePelaMarcaDoVeiculo()
        {
            // Price-table lookup file for this run, one tab-separated row whose model text "GOL
            // ONZE" must end up in the item.
            File.WriteAllText(Path.Combine(site.Execucao, "fipe.tsv"), "1101\tjaneiro/2030\t001234-5\t2030\tVOLKSWAGEN\tGOL ONZE\t40000,00\tFlex\n");
            site.Executar("update seguradoras set seg_caminho_proposta = @p0 where seg_codigo = '5177'", Pasta("allianz"));
            var n = Navegador.Entrar();
            n.Get("ImportacaoPropostaAllianz.aspx");
            // Fills the empty vehicle-code element and gives the proposal and chassis unique
            // values for this test.
            n.PostarArquivo(n.Nome("FuUploadArquivos"), Copia("ALLIANZ.XML", "<cd_fipe></cd_fipe>", "<cd_fipe>0012345</cd_fipe>", "987654", "981101", "9BWAA05U0AP000003", "9BWAA05U0AP110003"), n.Nome("BtUpload"), "Upload");
            n.Postar(n.Nome("BtImportar"), "Importar");
            Assert.Contains("Importadas: 1", Regex.Replace(n.Texto(), "\\s+", " "));
            // The insured object is built from the looked-up model, so only containment is
            // checked.
            Assert.Contains("GOL ONZE", (string)site.Valor("select i.apoeit_objeto_seguro from apolice_elem_itens i join apolices_elem a on a.apoe_num_proposta = i.apoe_num_proposta where a.apoe_num_seg = '981101'"));
        }

        [Fact]
        public void Proposta_BaixaAutomaticamenteDoServicoDaSeguradoraEImporta()
        {
            // Download folder for the insurer, named after today's date in yyyy-MM-dd form. The
            // import page reads files from there.
            string pasta = Path.Combine(site.Execucao, "seguradoras", "sulamerica", System.DateTime.Now.ToString("yyyy-MM-dd"));
            Directory.CreateDirectory(pasta);
            // One downloaded proposal, with one text of the sample data replaced.
            File.WriteAllText(Path.Combine(pasta, "1101.json"), File.ReadAllText(Dados("SULAMERICA_DOWNLOAD.json")).Replace("\"CENTRO\"", "\"FERROVIARIOS\""));
            // Sets the proposal folder together with the web-service login fields that the
            // automatic download uses.
            site.Executar("update seguradoras set seg_caminho_proposta = @p0, seg_ws_login = 'NAC1101', seg_ws_senha = 'segredo' where seg_codigo = '5118'", Pasta("sulamerica"));
            var n = Navegador.Entrar();
            n.Get("ImportacaoPropostaSulAmerica.aspx");
            // No upload: pressing Import alone must fetch and import the downloaded proposal.
            n.Postar(n.Nome("BtImportar"), "Importar");
            Assert.Contains("Importadas: 1", Regex.Replace(n.Texto(), "\\s+", " "));
            Assert.Equal("SULAMERICA ONZE", site.Valor("select c.cli_nome from apolices_elem a join clientes c on c.cliente = a.cliente where a.apoe_num_seg = '1101'"));
        }

        [Fact]
        public void TabelasDeApoioPorto_CarregaAsTabelasDoArquivoCADAUT()
        {
            var n = Navegador.Entrar();
            n.Get("TabelasDeApoioPorto.aspx");
            n.PostarArquivo(n.Nome("FuArquivoPorto"), Dados("CADAUT.TXT"), n.Nome("BtExecutarAtualizacao"), "Executar atualização");
            Assert.Contains("concluída com Sucesso", n.Texto());
            // The vehicle-model table holds the model from the CADAUT file after loading.
            Assert.Equal("GOL 1.0", site.Valor("select pvmod_descricao from porto_veiculo_modelo"));
        }

        [Fact]
        public void CorrigirCpfCnpjAzul_PoeODocumentoDosClientesImportadosNaFormaDaImportacao()
        {
            site.Executar("INSERT INTO clientes (cliente, cli_codigo, cli_nome, cli_tipo, cli_fis_cpf, corretor, grupo_cliente, cli_status) VALUES (1101, '1101', 'AZUL ONZE', 'F', '22022022181', 1, '000', 'A')");
            site.Executar("INSERT INTO clientes (cliente, cli_codigo, cli_nome, cli_tipo, cli_jur_cgc, corretor, grupo_cliente, cli_status) VALUES (1102, '1102', 'AZUL ONZE LTDA', 'J', '11.222.333/0001-81', 1, '000', 'A')");
            // One imported proposal per client (flag 'S'), numbered "2030A0" plus the client:
            // "2030A01101" and "2030A01102".
            foreach (var cliente in new[] { "1101", "1102" })
                site.Executar("INSERT INTO apolices_elem (apoe_num_proposta, seq_indicador, corretor, apoe_status, seguradora, ramo, cliente, apoe_import_proposta, filial) VALUES (@p0, 1, 1, 'P', 3, 31, @p1, 'S', 1)", "2030A0" + cliente, int.Parse(cliente));
            var n = Navegador.Entrar();
            n.Get("CorrigirCpfCnpjImpAzul.aspx");
            n.Postar(n.Nome("BiCorrigirImpAzul"), "Corrigir");
            Assert.Contains("Correção efetuada com sucesso!!", n.Texto());
            // The bare CPF gets a dash before its last two digits: "22022022181" becomes
            // "220220221-81".
            Assert.Equal("220220221-81", site.Valor("select cli_fis_cpf from clientes where cliente = 1101"));
            // The CNPJ loses its dots and gains a leading zero: "11.222.333/0001-81" becomes
            // "011222333/0001-81".
            Assert.Equal("011222333/0001-81", site.Valor("select cli_jur_cgc from clientes where cliente = 1102"));
        }

        [Fact]
        public void PropostaPorto_RecusadaPelaChaveDeLicenca()
        {
            var n = Navegador.Entrar();
            // Opening the page fails outright, and the error message names the missing version
            // file.
            var erro = Assert.ThrowsAny<System.Exception>(() => n.Get("ImportacaoPropostaPorto.aspx"));
            Assert.Contains("Não foi encontrado o arquivo de Versão VER.CFG", erro.Message);
        }
    }
}
