using System.IO;
using System.Text.RegularExpressions;
using Xunit;

namespace JalleVio.Tests
{
    // J26 proposal import, J27 emission import, J28 support tables, J29 Azul CPF/CNPJ fix, J30 FIPE look-up.
    [Collection("Site")]
    public class ImportacoesTests
    {
        readonly SiteFixture site;
        public ImportacoesTests(SiteFixture site) { this.site = site; }

        static string Dados(string arquivo)
        {
            return Path.Combine(SiteFixture.Raiz, "tests", "JalleVio.Tests", "Dados", "Importacao", arquivo);
        }

        // An empty folder of this run, ending in "/".
        string Pasta(string nome)
        {
            string pasta = Path.Combine(site.Pasta, "importacao", nome) + "/";
            Directory.CreateDirectory(pasta);
            return pasta;
        }

        // A copy of a test file with texts replaced (pairs: text, replacement), so its numbers are this test's own.
        string Copia(string arquivo, params string[] trocas)
        {
            string texto = File.ReadAllText(Dados(arquivo)), copia = Path.Combine(Pasta("arquivos"), arquivo);
            for (int i = 0; i + 1 < trocas.Length; i += 2) texto = texto.Replace(trocas[i], trocas[i + 1]);
            File.WriteAllText(copia, texto);
            return copia;
        }

        [Fact]
        public void Proposta_UploadEImportacaoDoArquivoTextoGravaAProposta()
        {
            site.Executar("update seguradoras set seg_caminho_proposta = @p0 where seg_codigo = '5720'", Pasta("alvavik"));
            var n = Navegador.Entrar();
            n.Get("ImportacaoPropostaAlvavik.aspx");
            n.PostarArquivo(n.Nome("FuUploadArquivos"), Copia("ALVAVIK.TXT", "PROP000001", "PROP001101"), n.Nome("BtUpload"), "Upload");
            Assert.Contains("ALVAVIK.TXT foi adicionado na pasta de importação do servidor.", n.Texto());
            n.Postar(n.Nome("BtImportar"), "Importar");
            Assert.Contains("Lidas: 1 Importadas: 1", Regex.Replace(n.Texto(), "\\s+", " "));
            Assert.Equal(2, site.Valor("select seguradora from apolices_elem where apoe_num_seg = 'PROP001101'"));
        }

        [Fact]
        public void Proposta_ArquivoRecusadoMostraORelatorioDeErros()
        {
            site.Executar("update seguradoras set seg_caminho_proposta = @p0 where seg_codigo = '5720'", Pasta("alvavik-erro"));
            var n = Navegador.Entrar();
            n.Get("ImportacaoPropostaAlvavik.aspx");
            n.Postar(n.Nome("ChecksSelecionarArquivos"), "on", "__EVENTTARGET", n.Nome("ChecksSelecionarArquivos"), "__EVENTARGUMENT", "");
            n.PostarArquivo(n.Nome("FuUploadArquivos"), Copia("ALVAVIK_CPF_INVALIDO.TXT", "PROP000001", "PROP001102"), n.Nome("BtImportar"), "Importar");
            n.Postar("__EVENTTARGET", "ctl00$ctl00$ContentPlaceHolder1$LkVisualizarRelatorio", "__EVENTARGUMENT", "");
            string num = Regex.Match(n.Html, "ExibicaoRelatorio.aspx\\?num=(\\d+)").Groups[1].Value;
            n.Get("ExibicaoRelatorio.aspx?num=" + num);
            Assert.Contains("'12345678900' do cliente", n.Html);
        }

        [Fact]
        public void Emissao_ArquivoTextoEmiteAPropostaPendente()
        {
            foreach (var sql in File.ReadAllLines(Dados("PORTO_PROPOSTA_PENDENTE.sql")))
                if (sql.StartsWith("INSERT")) site.Executar(sql);
            site.Executar("update seguradoras set seg_caminho_apolice = @p0 where seg_codigo = '5886'", Pasta("porto"));
            var n = Navegador.Entrar();
            n.Get("ImportacaoEmissaoPorto.aspx");
            n.PostarArquivo(n.Nome("FuUploadArquivos"), Dados("PORTO_EMISSAO.TXT"), n.Nome("BtUpload"), "Upload");
            n.Postar(n.Nome("BtImportar"), "Importar");
            Assert.Equal("123456789", site.Valor("select apoe_num_apolice from apolices_elem where apoe_num_proposta = '2030A00001'"));
        }

        [Fact]
        public void PropostaXml_ConsultaATabelaFipePelaMarcaDoVeiculo()
        {
            File.WriteAllText(Path.Combine(site.Execucao, "fipe.tsv"), "1101\tjaneiro/2030\t001234-5\t2030\tVOLKSWAGEN\tGOL ONZE\t40000,00\tFlex\n");
            site.Executar("update seguradoras set seg_caminho_proposta = @p0 where seg_codigo = '5177'", Pasta("allianz"));
            var n = Navegador.Entrar();
            n.Get("ImportacaoPropostaAllianz.aspx");
            n.PostarArquivo(n.Nome("FuUploadArquivos"), Copia("ALLIANZ.XML", "<cd_fipe></cd_fipe>", "<cd_fipe>0012345</cd_fipe>", "987654", "981101"), n.Nome("BtUpload"), "Upload");
            n.Postar(n.Nome("BtImportar"), "Importar");
            Assert.Contains("Importadas: 1", Regex.Replace(n.Texto(), "\\s+", " "));
            Assert.Contains("GOL ONZE", (string)site.Valor("select i.apoeit_objeto_seguro from apolice_elem_itens i join apolices_elem a on a.apoe_num_proposta = i.apoe_num_proposta where a.apoe_num_seg = '981101'"));
        }

        [Fact]
        public void Proposta_BaixaAutomaticamenteDoServicoDaSeguradoraEImporta()
        {
            string pasta = Path.Combine(site.Execucao, "seguradoras", "sulamerica", System.DateTime.Now.ToString("yyyy-MM-dd"));
            Directory.CreateDirectory(pasta);
            File.Copy(Dados("SULAMERICA_DOWNLOAD.json"), Path.Combine(pasta, "1101.json"), true);
            site.Executar("update seguradoras set seg_caminho_proposta = @p0, seg_ws_login = 'NAC1101', seg_ws_senha = 'segredo' where seg_codigo = '5118'", Pasta("sulamerica"));
            var n = Navegador.Entrar();
            n.Get("ImportacaoPropostaSulAmerica.aspx");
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
            Assert.Equal("GOL 1.0", site.Valor("select pvmod_descricao from porto_veiculo_modelo"));
        }

        [Fact]
        public void CorrigirCpfCnpjAzul_PoeODocumentoDosClientesImportadosNaFormaDaImportacao()
        {
            site.Executar("INSERT INTO clientes (cliente, cli_codigo, cli_nome, cli_tipo, cli_fis_cpf, corretor, grupo_cliente, cli_status) VALUES (1101, '1101', 'AZUL ONZE', 'F', '22022022181', 1, '000', 'A')");
            site.Executar("INSERT INTO clientes (cliente, cli_codigo, cli_nome, cli_tipo, cli_jur_cgc, corretor, grupo_cliente, cli_status) VALUES (1102, '1102', 'AZUL ONZE LTDA', 'J', '11.222.333/0001-81', 1, '000', 'A')");
            foreach (var cliente in new[] { "1101", "1102" })
                site.Executar("INSERT INTO apolices_elem (apoe_num_proposta, seq_indicador, corretor, apoe_status, seguradora, ramo, cliente, apoe_import_proposta, filial) VALUES (@p0, 1, 1, 'P', 3, 31, @p1, 'S', 1)", "2030A0" + cliente, int.Parse(cliente));
            var n = Navegador.Entrar();
            n.Get("CorrigirCpfCnpjImpAzul.aspx");
            n.Postar(n.Nome("BiCorrigirImpAzul"), "Corrigir");
            Assert.Contains("Correção efetuada com sucesso!!", n.Texto());
            Assert.Equal("220220221-81", site.Valor("select cli_fis_cpf from clientes where cliente = 1101"));
            Assert.Equal("011222333/0001-81", site.Valor("select cli_jur_cgc from clientes where cliente = 1102"));
        }

        [Fact]
        public void PropostaPorto_RecusadaPelaChaveDeLicenca()
        {
            var n = Navegador.Entrar();
            var erro = Assert.ThrowsAny<System.Exception>(() => n.Get("ImportacaoPropostaPorto.aspx"));
            Assert.Contains("Não foi encontrado o arquivo de Versão VER.CFG", erro.Message);
        }
    }
}
