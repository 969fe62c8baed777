/*
 * Configures each insurer-specific subclass of CSeguradora: the constructor sets the _susep code,
 * a local import folder and cloud folders built from the broker's CNPJ/CPF, and the overridden
 * hooks fill the base lists of file-name masks and extensions for proposal and emission imports.
 * One subclass also downloads documents from a SOAP service.
 * baixarGravarEmDiscoArquivosDePropostasAutomaticamente fixes a date window,
 * consumirServicoDeDownloadAutomaticoDePropostasDaSeguradora lists files in chunks and fetches
 * each one, and gravarPropostaBaixadaAutomaticamenteEmArquivoEmDisco decodes, unzips, parses and
 * renames each file into place. CRamo loads one row of the ramos table by code, and
 * CRotinaInicioDia deletes old matching files from the application temp folder.
 */
using Meldarel.Lib.Constantes;
using Meldarel.XML;
using Newtonsoft.Json;
using RestSharp;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Xml;

namespace Meldarel.Lib
{
    /// <summary>
    /// Subclass whose proposal and emission imports share one folder and one file mask, and which
    /// registers no extensions.
    /// </summary>
    public class CSeguradoraAllianz:CSeguradora
    {

        /// <summary>
        /// Only the cloud paths need the database. The constructor looks up the broker's CNPJ/CPF
        /// through CControles, so the connection string must work at construction time.
        /// </summary>
        public CSeguradoraAllianz(string ConnectionString, string caminhoAplicaoWB, SqlTransaction transacao = null) 
            :base(ConnectionString,transacao)
        {

            _susep = CWB.imp_SEG_COD_SUSEP_ALLIANZ;
            _pathLocalImportacaoProposta = caminhoAplicaoWB + CWB.vPATH_IMP_PROP_E_APOE_ALLIANZ;


            #region Constructor para recuperar os caminhos de importações do cofigurações

            try
            {
                CControles vCtrl = new CControles(ConnectionString);
                vCtrl.getCNPJouCPF();
                // The document number is stripped of '-' and '/' so it can serve as a single
                // folder name, giving drive + base folder + digits + "\" + subfolder + insurer
                // folder.
                _pathImportacaoCloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL  + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + vCtrl.Cnpj_cpf.Replace("-", "").Replace("/", "") + "\\" + CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_IMP_PROP_E_APOE_ALLIANZ;
                // The emission cloud path is built from the same parts as the proposal path, so
                // both point to the same folder.
                _pathImportacaoEmissao_CloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL  + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + vCtrl.Cnpj_cpf.Replace("-","").Replace("/","") + "\\" + CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_IMP_PROP_E_APOE_ALLIANZ;
            }
            catch
            {
                // Any failure in the lookup, including a null Cnpj_cpf, is replaced by this
                // generic exception, so the original error and stack are lost.
                throw new Exception("Não foi possível consultar o cpf/cnpj da corretora nas configurações do sistema.");
            }            


            #endregion

            // Appends to the base list instead of replacing it, so each constructor adds one
            // EDIWEB folder to whatever the base class already holds.
            _pathImportacaoEDIWEB_CloudMeldarel_Nuvem.Add(CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_RALTATEC);



        }

        protected override bool carregarListaMascarasArquivosImportacoesProposta()
        {
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROP_ALLIANZ);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesProposta()
        {
            // Adds nothing and still reports success, so no extension is registered for proposals.
            return true;
        }
        protected override bool carregarListaMascarasArquivosImportacoesEmissao()
        {
            // Emission files are matched with the same mask as proposals, so one file pattern
            // serves both import types.
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_PROP_ALLIANZ);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesEmissao()
        {
            // Adds nothing and reports success, as with proposals.
            return true;
        }

    }


    /// <summary>
    /// Subclass with two masks per import type, a regular one and a daily-movement one, plus two
    /// extensions for each.
    /// </summary>
    public class CSeguradoraAzul : CSeguradora
    {

        public CSeguradoraAzul(string ConnectionString, string caminhoAplicaoWB, SqlTransaction transacao = null) : base(ConnectionString, transacao)
        {
            _susep = CWB.imp_SEG_COD_SUSEP_AZUL;
            _pathLocalImportacaoProposta = caminhoAplicaoWB + CWB.vPATH_IMP_PROP_E_APOE_AZUL;

            #region Constructor para recuperar os caminhos de importações do cofigurações

            try
            {
                CControles vCtrl = new CControles(ConnectionString);
                vCtrl.getCNPJouCPF();

                _pathImportacaoCloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + vCtrl.Cnpj_cpf.Replace("-", "").Replace("/", "") + "\\" + CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_IMP_PROP_E_APOE_AZUL;
                _pathImportacaoEmissao_CloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + vCtrl.Cnpj_cpf.Replace("-", "").Replace("/", "") + "\\" + CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_IMP_PROP_E_APOE_AZUL;
            }
            catch
            {
                throw new Exception("Não foi possível consultar o cpf/cnpj da corretora nas configurações do sistema.");
            }
            #endregion

            _pathImportacaoEDIWEB_CloudMeldarel_Nuvem.Add(CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_AZUL_SEGUROS);

        }

        protected override bool carregarListaMascarasArquivosImportacoesProposta()
        {
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROP_AZUL);
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROP_AZUL_MOVIMENTACAO_DIARIA);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesProposta()
        {
            // The two extension constants are named for the current and the previous year, so
            // files from both years are accepted.
            ListaExtensoesArquivosImportacaoProposta.Add(CWB.vEXTENSAO_ARQ_IMP_PROPeEMI_AZUL_ANO_ATUAL);
            ListaExtensoesArquivosImportacaoProposta.Add(CWB.vEXTENSAO_ARQ_IMP_PROPeEMI_AZUL_ANO_PASSADO);
            return true;
        }
        protected override bool carregarListaMascarasArquivosImportacoesEmissao()
        {
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_APO_AZUL);
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_APO_AZUL_MOVIMENTACAO_DIARIA);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesEmissao()
        {
            ListaExtensoesArquivosImportacaoEmissao.Add(CWB.vEXTENSAO_ARQ_IMP_PROPeEMI_AZUL_ANO_ATUAL);
            ListaExtensoesArquivosImportacaoEmissao.Add(CWB.vEXTENSAO_ARQ_IMP_PROPeEMI_AZUL_ANO_PASSADO);
            return true;
        }


    }

    /// <summary>
    /// Subclass that accepts several file layouts (plain, new, XML, XPI, XPP) and can also pull
    /// proposal and emission files from a SOAP web service.
    /// </summary>
    public class CSeguradoraPortoItau : CSeguradora
    {


        #region Variaveis globais atributos/propriedades

        /// <summary>
        /// Created by obterCredenciaisDeAcesso before any request. It builds the SOAP bodies,
        /// checks responses for errors and files, and holds the XML namespaces.
        /// </summary>
        private Integracao_WebService_Porto integracao;
        /// <summary>
        /// Start and end of the download window. Both are set by
        /// baixarGravarEmDiscoArquivosDePropostasAutomaticamente and read when requests are split.
        /// </summary>
        private DateTime dataDesde;
        private DateTime dataAte;
        /// <summary>
        /// Inclusive number of days in the window, and the number of listing requests needed to
        /// cover it.
        /// </summary>
        private int qtdDias_listarArquivos;
        private int qtdRequisicoes_listarArquivos;

        /// <summary>
        /// Starts empty and gains an Authorization entry once, in defineHeadersPadrao. The same
        /// dictionary is sent with every request.
        /// </summary>
        private Dictionary<string, string> headers = new Dictionary<string, string>();
        /// <summary>
        /// Both documents are reused across requests. Each LoadXml call replaces the previous
        /// content.
        /// </summary>
        private XmlDocument documento_recuperarConteudo = new XmlDocument();
        private XmlDocument documento_listarArquivos = new XmlDocument();

        #endregion

        public CSeguradoraPortoItau(string ConnectionString, string caminhoAplicaoWB, SqlTransaction transacao = null)
            : base(ConnectionString, transacao)
        {
            _susep = CWB.imp_SEG_COD_SUSEP_VELBEREL;
            _pathLocalImportacaoProposta = caminhoAplicaoWB + CWB.vPATH_IMP_PROP_E_APOE_PORTO;

            #region Constructor para recuperar os caminhos de importações do cofigurações

            try
            {
                CControles vCtrl = new CControles(ConnectionString);
                vCtrl.getCNPJouCPF();
                _pathImportacaoCloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + vCtrl.Cnpj_cpf.Replace("-", "").Replace("/", "") + "\\" + CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_IMP_PROP_E_APOE_PORTO;
                // Proposal and emission imports share one cloud folder here.
                _pathImportacaoEmissao_CloudMELDAREL_Nuvem = _pathImportacaoCloudMELDAREL_Nuvem;
            }
            catch
            {
                throw new Exception("Não foi possível consultar o cpf/cnpj da corretora nas configurações do sistema.");
            }
            #endregion

            _pathImportacaoEDIWEB_CloudMeldarel_Nuvem.Add(CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_VELBEREL);
        }
        protected override bool carregarListaMascarasArquivosImportacoesProposta()
        {
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROP_PORTO);
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROP_PORTO_NOVA);
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROP_ITAU_VIA_PORTO);
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROP_PORTO_ITAU_XML);
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROP_ITAU_XPI);
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROP_PORTO_XPP);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesProposta()
        {
            ListaExtensoesArquivosImportacaoProposta.Add(CWB.vEXTENSAO_ARQ_IMP_PROP_PORTO);
            ListaExtensoesArquivosImportacaoProposta.Add(CWB.vEXTENSAO_ARQ_IMP_PROP_PORTO_NOVA);
            ListaExtensoesArquivosImportacaoProposta.Add(CWB.vEXTENSAO_ARQ_IMP_PROP_ITAU_VIA_PORTO);
            ListaExtensoesArquivosImportacaoProposta.Add(CWB.vEXTENSAO_ARQ_IMP_PROP_PORTO_ITAU_XML);
            ListaExtensoesArquivosImportacaoProposta.Add(CWB.vEXTENSAO_ARQ_IMP_PROP_ITAU_XPI);
            ListaExtensoesArquivosImportacaoProposta.Add(CWB.vEXTENSAO_ARQ_IMP_PROP_PORTO_XPP);
            return true;
        }

        protected override bool carregarListaMascarasArquivosImportacoesEmissao()
        {
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_EMI_PORTO_NOVA);
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_EMI_ITAU_VIA_PORTO);
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_APO_PORTO);
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_PROP_PORTO_ITAU_XML);
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vEXTENSAO_ARQ_IMP_PROP_ITAU_XPI);
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vEXTENSAO_ARQ_IMP_PROP_PORTO_XPP);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesEmissao()
        {
            ListaExtensoesArquivosImportacaoEmissao.Add(CWB.vEXTENSAO_ARQ_IMP_EMI_PORTO);
            ListaExtensoesArquivosImportacaoEmissao.Add(CWB.vEXTENSAO_ARQ_IMP_EMI_PORTO_NOVA);
            ListaExtensoesArquivosImportacaoEmissao.Add(CWB.vEXTENSAO_ARQ_IMP_EMI_ITAU_VIA_PORTO);
            ListaExtensoesArquivosImportacaoEmissao.Add(CWB.vEXTENSAO_ARQ_IMP_PROP_PORTO_ITAU_XML);
            ListaExtensoesArquivosImportacaoEmissao.Add(CWB.vEXTENSAO_ARQ_IMP_PROP_ITAU_XPI);
            ListaExtensoesArquivosImportacaoEmissao.Add(CWB.vEXTENSAO_ARQ_IMP_PROP_PORTO_XPP);
            return true;
        }
        #region Metodos publicos da classe


        protected override bool carregarConfiguracoesServicosDownloadAutomaticoDePropostas()
        {
            // Listing and retrieval use the same endpoint. The request body chooses the operation.
            _urlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos = "https://wwws.velberel.com.br/CentralDownloadsIntegrationService/Proxy_Services/ArquivoRetornoIntegrationServiceSoap11_V1_0?wsdl";
            _urlServicoDownloadAutomaticoDePropostas_MetodoRecuperarDocumento = "https://wwws.velberel.com.br/CentralDownloadsIntegrationService/Proxy_Services/ArquivoRetornoIntegrationServiceSoap11_V1_0?wsdl";
            _urlServicoDownloadAutomaticoDePropostas_MetodoObterToken = "Não possui"; // URL não disponibilizada pela Porto
            return true;
        }

        /// <summary>
        /// The window ignores the arguments. It runs from today minus the configured retention days
        /// up to today, and then the whole download is started.
        /// </summary>
        public override bool baixarGravarEmDiscoArquivosDePropostasAutomaticamente(string argDataDesde, string argDataAte)
        {
            CControles vCtrl = new CControles(ConnectionString);
            vCtrl.getNumeroDiasApagarArquivosImportacao();

            // For example, with 20 configured days the window starts 20 days before today.
            this.dataDesde = DateTime.Today.AddDays(-vCtrl.NumeroDiasApagarArquivosImportacao);
            this.dataAte = DateTime.Today;

            // The start is clamped so it never falls before the earliest date the service accepts.
            if (dataDesde.Date < Integracao_WebService_Porto.dataDesdeMinima)
            {
                dataDesde = Integracao_WebService_Porto.dataDesdeMinima;
            }

            // Counts both ends of the window: 20 days back to today gives 21 days.
            qtdDias_listarArquivos = ((dataAte - dataDesde).Days) + 1;
            // Rounds up so the last partial chunk still gets its own request. For example, 45 days
            // with a 30-day maximum gives 2 requests.
            qtdRequisicoes_listarArquivos = (int)Math.Ceiling(((double)qtdDias_listarArquivos / (double)Integracao_WebService_Porto.periodoDiasMaximoPorRequisicao));
            consumirServicoDeDownloadAutomaticoDePropostasDaSeguradora();
            return true;
        }

        #endregion

        #region Metodos privados da classe

        /// <summary>
        /// Builds the Authorization header once. It returns false when no token is available or
        /// when anything throws, which stops the download.
        /// </summary>
        private bool defineHeadersPadrao()
        {
            try
            {
                // An existing Authorization entry short-circuits the method, so repeated downloads
                // reuse the first token.
                if (headers != null && headers.Keys.Contains("Authorization"))
                {
                    return true;
                }
                headers = new Dictionary<string, string>();
                string token = Integracao_WebService_Porto.headerAuthorization;

                // The dictionary has already been replaced here, so a missing token leaves the
                // headers empty.
                if (token == null || token == String.Empty)
                {
                    return false;
                }
                headers.Add("Authorization", token);
                return true;
            }
            catch (Exception) { return false; }
        }

        protected bool obterCredenciaisDeAcesso()
        {
            this.Corretor = new CCorretor(ConnectionString);
            // The integration object gets the stored login and password and the broker's code at
            // this insurer, looked up for this.seguradora and Corretor_default.
            integracao = new Integracao_WebService_Porto(_loginServicoDownloadAutomaticoDePropostas, _senhaServicoDownloadAutomaticoDePropostas, this.Corretor.consultaCodigoDoCorretorNaSeguradora(this.seguradora, this.Corretor_default));
            return true;
        }

        /// <summary>
        /// Runs in two phases. It first collects file codes and names over every date chunk, then
        /// fetches and saves each file. It returns false only when the headers or credentials fail,
        /// or when every listing request counted as an error.
        /// </summary>
        protected bool consumirServicoDeDownloadAutomaticoDePropostasDaSeguradora()
        {
            string bodyListarArquivos = "";
            string bodyRecuperarConteudo = "";

            if (!defineHeadersPadrao()) { return false; }
            if (!obterCredenciaisDeAcesso()) { return false; }

            int contadorDeDias = qtdDias_listarArquivos;
            DateTime dataDesdeConsulta = dataDesde;
            DateTime dataAteConsulta = this.dataAte;

            string dataDesdeFormatada = "";
            string dataAteFormatada = "";

            int contadorDeErrosNaSeguradora = 0;

            string responseListarArquivos = "";
            string responseRecuperarConteudo = "";

            Dictionary<string, string> dicionarioCodigosNomeArquivo = new Dictionary<string, string>();
            // Splits the window into consecutive chunks. With 45 days and a 30-day maximum:
            // request 1 covers days 1 to 30 and leaves the counter at 15, and request 2 starts the
            // day after and ends 14 days later, on day 45.
            for (int numeroRequisicao = 1; numeroRequisicao <= qtdRequisicoes_listarArquivos; numeroRequisicao++)
            {
                // Only the first request sees the counter at its initial value. Its chunk starts
                // at dataDesde and always spans the full maximum.
                if (contadorDeDias == qtdDias_listarArquivos)
                {
                    dataAteConsulta = dataDesdeConsulta.AddDays(Integracao_WebService_Porto.periodoDiasMaximoPorRequisicao-1);
                }
                else
                {
                    // Later chunks start the day after the previous end. They take the full
                    // maximum while enough days remain, otherwise only the remaining days.
                    dataDesdeConsulta = dataAteConsulta.AddDays(1);

                    if (contadorDeDias >= Integracao_WebService_Porto.periodoDiasMaximoPorRequisicao)
                    {
                        dataAteConsulta = dataDesdeConsulta.AddDays(Integracao_WebService_Porto.periodoDiasMaximoPorRequisicao - 1);
                    }
                    else
                    {
                        dataAteConsulta = dataDesdeConsulta.AddDays(contadorDeDias-1);
                    }
                }

                // The counter is reduced after the dates are computed, so the branch above sees
                // the days left before this chunk.
                if (contadorDeDias >= 0)
                {
                    contadorDeDias -= Integracao_WebService_Porto.periodoDiasMaximoPorRequisicao;
                }
                else
                {
                    contadorDeDias = 0;
                }

                dataDesdeFormatada = dataDesdeConsulta.ToString("yyyy-MM-dd");
                dataAteFormatada = dataAteConsulta.ToString("yyyy-MM-dd");

                bodyListarArquivos = integracao.montarBody_listarArquivos(dataDesdeFormatada, dataAteFormatada);
                responseListarArquivos = Integracao_WebService.consumirAPI(_urlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos, Method.POST, headers, null, bodyListarArquivos, 100).Content;

                if (responseListarArquivos != "" && responseListarArquivos != null)
                {
                    documento_listarArquivos.LoadXml(responseListarArquivos);
                    // A response that reports an error or lists no files counts toward the error
                    // tally. An empty response counts toward neither.
                    if (integracao.responseContemErro(documento_listarArquivos) || !integracao.responseContemArquivos(documento_listarArquivos))
                    {
                        contadorDeErrosNaSeguradora++;
                    }
                    else
                    {
                        // Codes from every chunk are merged into one dictionary keyed by file
                        // code.
                        cTelveTro.Dictionary_AddRange(dicionarioCodigosNomeArquivo, integracao.armazenarCodigosENomesArquivos(documento_listarArquivos));
                    }
                }
            }

            // Gives up only if every listing request failed. Partial failures still download what
            // was found.
            if (contadorDeErrosNaSeguradora == qtdRequisicoes_listarArquivos)
            {
                return false;
            }

            string codigoArquivo = "";
            string nomeOriginalArquivoDescompactado = "";
            string conteudoArquivo = "";
            bool arquivoContemErro = false;
            foreach (var item in dicionarioCodigosNomeArquivo)
            {
                codigoArquivo = item.Key;
                nomeOriginalArquivoDescompactado = item.Value;

                bodyRecuperarConteudo = integracao.montarBody_recuperarConteudo(codigoArquivo);
                responseRecuperarConteudo = Integracao_WebService.consumirAPI(_urlServicoDownloadAutomaticoDePropostas_MetodoRecuperarDocumento, Method.POST, headers, null, bodyRecuperarConteudo, 100).Content;

                if (responseRecuperarConteudo != "" && responseRecuperarConteudo != null)
                {
                    // Error responses are not skipped. The flag makes the save step route the file
                    // to an ERROS_DOWNLOADS folder.
                    documento_recuperarConteudo.LoadXml(responseRecuperarConteudo);
                    if (integracao.responseContemErro(documento_recuperarConteudo))
                    {
                        arquivoContemErro = true;
                    }
                    else
                    {
                        arquivoContemErro = false;
                    }
                    // If the content node is missing, SelectSingleNode returns null and InnerText
                    // throws, which stops the remaining downloads.
                    conteudoArquivo = documento_recuperarConteudo.SelectSingleNode("/soapenv:Envelope/soapenv:Body/ns2:recuperarConteudoArquivoResponse/ns2:retornoRecuperarConteudoArquivo/conteudoArquivo/conteudo", integracao.namespaces).InnerText;
                    gravarPropostaBaixadaAutomaticamenteEmArquivoEmDisco(conteudoArquivo, nomeOriginalArquivoDescompactado,codigoArquivo, arquivoContemErro);
                }
            }
            return true;
        }


        /// <summary>
        /// Accepts only a non-empty single file name that is not "." or ".." and has no character
        /// invalid in file names (path separators among them), so it cannot point into another
        /// folder.
        /// </summary>
        private static bool ehNomeDeArquivoSimples(string nome)
        {
            return !string.IsNullOrEmpty(nome) && nome != "." && nome != ".." && nome.IndexOfAny(Path.GetInvalidFileNameChars()) < 0;
        }

        /// <summary>
        /// Decodes the Base64 zip, unzips the named entry, and reads the proposal or policy number,
        /// endorsement type and extraction date from it. It then renames the file to a name built
        /// from those values inside the target folder.
        /// </summary>
        protected override bool gravarPropostaBaixadaAutomaticamenteEmArquivoEmDisco(string argConteudo, string nomeOriginalArquivoDescompactado, string codigoArquivo, bool argArquivoContemErro = false)
        {
            // The downloaded name is used in paths below, so anything other than a plain file name
            // is rejected before any disk write.
            if (!ehNomeDeArquivoSimples(nomeOriginalArquivoDescompactado))
            {
                return false;
            }

            CControles vCtrl = new CControles(ConnectionString);
            string faCorretor = vCtrl.getFantasia();
            string siglaCorretor = faCorretor.Split(' ').FirstOrDefault();

            string caminhoCompletoArqPropOuEmi = "";

            string numeroProposta = "";
            string numeroApolice = "";
            string tipoEndosso = "";
            string dtExtracao = "";

            // The match is case-sensitive. Names containing ".XPP" go to the proposal folder and
            // ".APP" to the emission folder. Any other name leaves the prefix empty.
            if (nomeOriginalArquivoDescompactado.Contains(".XPP"))
            {
                caminhoCompletoArqPropOuEmi = _CaminhoImportacaoProposta + @"\";
            }
            else if (nomeOriginalArquivoDescompactado.Contains(".APP"))
            {
                caminhoCompletoArqPropOuEmi = _CaminhoImportacaoEmissao + @"\";
            }

            // In cloud mode the shared cloud folder replaces whichever local folder was chosen
            // above.
            if (CSeguradora.EhCloudMELDAREL)
            {
                caminhoCompletoArqPropOuEmi = _pathImportacaoCloudMELDAREL_Nuvem;
            }

            // The zip always uses this fixed name in the target folder, so each download
            // overwrites the previous temporary zip.
            string nomeArqZip = "documentoCompactado.zip";
            string caminhoCompletoArqZip = caminhoCompletoArqPropOuEmi + nomeArqZip;
            string caminhoCompletoArqDescompactado = caminhoCompletoArqPropOuEmi + nomeOriginalArquivoDescompactado;

            // Throws FormatException if the content is not valid Base64.
            byte[] vetorDeBytes = Convert.FromBase64String(argConteudo);
            File.WriteAllBytes(caminhoCompletoArqZip, vetorDeBytes);

            cTelveTro.Descompactar(caminhoCompletoArqZip, caminhoCompletoArqPropOuEmi, nomeOriginalArquivoDescompactado);
            // The zip is removed once extracted, leaving only the named file.
            if (File.Exists(caminhoCompletoArqZip)) { File.Delete(caminhoCompletoArqZip); }
            if (nomeOriginalArquivoDescompactado.Contains(".XPP"))
            {
                XmlDocument documento = new XmlDocument();
                documento.Load(caminhoCompletoArqDescompactado);

                // Reads the XML proposal. A missing node makes InnerText throw on null.
                numeroProposta = documento.SelectSingleNode("/transmissoes/trasmissao/propostaVO/numeroPropostaPrincipal").InnerText;
                tipoEndosso = documento.SelectSingleNode("/transmissoes/trasmissao/propostaVO/codigoTipoEndosso").InnerText;
                dtExtracao = documento.SelectSingleNode("/transmissoes/trasmissao/propostaVO/transmissao/dataExtracao").InnerText;
            }
            else if (nomeOriginalArquivoDescompactado.Contains(".APP"))
            {
                // Reads the fixed-width emission file line by line until all four values are found
                // or the file ends.
                StreamReader arqEmi = new StreamReader(caminhoCompletoArqDescompactado);
                string linhaArqEmi = "";
                while (linhaArqEmi != null)
                {
                    linhaArqEmi = arqEmi.ReadLine();
                    if (linhaArqEmi == null)
                    {
                        break;
                    }

                    // Offset 19 holds a two-character record type. Type 0 carries the extraction
                    // date at offset 28, ten characters long. A line that is too short or not
                    // numeric here throws.
                    if (Convert.ToInt32(linhaArqEmi.Substring(0+3+16, 2).Trim()) == 0)
                    {
                        dtExtracao = linhaArqEmi.Substring(28, 10);
                    }

                    if (Convert.ToInt32(linhaArqEmi.Substring(0+3+16, 2).Trim()) == 10)
                    {
                        // For type 10, the character at offset 21 is a subtype. Subtype 1 gives
                        // the policy number (8 characters at offset 4) and the endorsement type (2
                        // characters at offset 37). Subtype 3 gives the proposal number.
                        if (Convert.ToInt32(linhaArqEmi.Substring(0+3+18, 1)) == 1)
                        {
                            numeroApolice = linhaArqEmi.Substring(4, 8);
                            tipoEndosso = linhaArqEmi.Substring(37, 2);
                            // One leading zero is dropped from the endorsement type, so "05"
                            // becomes "5" while "10" stays.
                            if (tipoEndosso.Substring(0, 1) == "0")
                            {
                                tipoEndosso = tipoEndosso.Remove(0, 1);
                            }
                        }

                        if (Convert.ToInt32(linhaArqEmi.Substring(0+3+18, 1)) == 3)
                        {
                            // Leading zeros are trimmed, so "000123456" becomes "123456".
                            numeroProposta = linhaArqEmi.Substring(28, 9).TrimStart('0');
                        }

                    }

                    // Stops early once every value is filled. If any value never appears, the
                    // whole file is read and that part of the name stays empty.
                    if (dtExtracao != "" && numeroApolice != "" && tipoEndosso != "" && numeroProposta != "")
                    {
                        break;
                    }
                }
                arqEmi.Close();
            }

            try
            {
                // Taken from the base folder before the error subfolder is appended, so the
                // duplicate check always looks in the base folder's IMPORTADAS.
                string pathLocalImportados = caminhoCompletoArqPropOuEmi + "IMPORTADAS" + @"\";
                if (argArquivoContemErro)
                {
                    // Error files go to a subfolder, which is created below if needed.
                    caminhoCompletoArqPropOuEmi = caminhoCompletoArqPropOuEmi + "ERROS_DOWNLOADS" + @"\";
                }

                if (!Directory.Exists(caminhoCompletoArqPropOuEmi)) { Directory.CreateDirectory(caminhoCompletoArqPropOuEmi); }

                string nomeArqPropostaOuEmissao = "";

                if (nomeOriginalArquivoDescompactado.Contains(".XPP"))
                {
                    // The name combines a fixed prefix, the first word of the broker's trade name,
                    // the parsed values and the date with '/' turned into '-', so "dd/mm/yyyy"
                    // becomes "dd-mm-yyyy".
                    nomeArqPropostaOuEmissao = "Doc_PORTO_" + siglaCorretor + "_" + numeroProposta + "_" + tipoEndosso + "_" + dtExtracao.Replace("/", "-") + ".xpp";
                }
                else
                {
                    nomeArqPropostaOuEmissao = "Doc_PORTO_" + siglaCorretor + "_" + numeroApolice + "_" + numeroProposta + "_" + tipoEndosso + "_" + dtExtracao.Replace("/", "-") + ".app";
                }
                // Checked again because the parsed values come from the file's contents and could
                // contain characters not allowed in names.
                if (!ehNomeDeArquivoSimples(nomeArqPropostaOuEmissao))
                {
                    return false;
                }
                string pathFilePastaImportados = pathLocalImportados + nomeArqPropostaOuEmissao;
                string caminhoPastaEFileArqPropostaOuEmissao = caminhoCompletoArqPropOuEmi + nomeArqPropostaOuEmissao;
                // && binds before ||. The file is moved when it is in neither the target folder
                // nor IMPORTADAS, or whenever it is an error file. Otherwise the extracted file
                // stays under its original name.
                if (!File.Exists(caminhoPastaEFileArqPropostaOuEmissao) && !File.Exists(pathFilePastaImportados) || argArquivoContemErro)
                {
                    // File.Move throws if the destination already exists, which an error file of
                    // the same name would cause.
                    File.Move(caminhoCompletoArqDescompactado, caminhoPastaEFileArqPropostaOuEmissao);
                    string pathFileErroDowload = caminhoCompletoArqPropOuEmi + "ERROS_DOWNLOADS" + @"\" + nomeArqPropostaOuEmissao;
                    // After a clean download, an earlier copy in ERROS_DOWNLOADS is removed. A
                    // failure to delete it is ignored.
                    if (!argArquivoContemErro && File.Exists(pathFileErroDowload))
                    {
                        try
                        {
                            File.Delete(pathFileErroDowload);
                        }
                        catch{}
                    }
                }

                return true;
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }

    /// <summary>
    /// Holds one row of the ramos table. Ram_codigo is the lookup key, and the other properties are
    /// filled by Consultar.
    /// </summary>
    public class CRamo
    {
        private string _ramo;
        string ram_codigo;
        private string _Descricao;
        private string _Fantasia;
        private Double _PercentualIOF;

        public string Ram_codigo
        {
            get { return ram_codigo; }
            set { ram_codigo = value; }
        }

        public string ramo
        {
            get { return _ramo; }
            set { _ramo = value; }
        }


        public string Descricao
        {
            get
            {
                return _Descricao;
            }
            set
            {
                _Descricao = value;
            }
        }
        public string Fantasia
        {
            get
            {
                return _Fantasia;
            }
            set
            {
                _Fantasia = value;
            }
        }

        public Double PercentualIOF
        {
            get { return _PercentualIOF; }
            set
            {
                _PercentualIOF = value;
            }
        }

        /// <summary>
        /// The connection is only created here. Consultar opens and closes it for each call.
        /// </summary>
        public CRamo(string connectionString, string ramo, SqlTransaction transacao = null)
        {
            conn = new SqlConnection(connectionString);
            this.transacao = transacao;
            this.ram_codigo = ramo;
        }

        SqlConnection conn;
        SqlTransaction transacao;

        /// <summary>
        /// Loads description, trade name, ramo and IOF percentage for ram_codigo. If no row
        /// matches, the properties keep their previous values.
        /// </summary>
        public void Consultar()
        {
            try
            {
                conn.Open();
                // The code is passed as a parameter, not concatenated into the SQL text.
                SqlCommand Vcomm = new SqlCommand("select ramo, ram_descricao, ram_fantasia, ram_perc_iof from ramos where ram_codigo = @ramo", conn);

                if (transacao != null)
                {
                    transacao = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                    Vcomm.Transaction = transacao;
                }

                Vcomm.Parameters.AddWithValue("@ramo", ram_codigo);

                SqlDataReader Vrec = Vcomm.ExecuteReader();

                // Only the first row is read, even if the code matches several.
                if (Vrec.HasRows)
                {
                    Vrec.Read();
                    this._Descricao = Vrec["ram_descricao"].ToString();
                    this._Fantasia = Vrec["ram_fantasia"].ToString();
                    this._ramo = Vrec["ramo"].ToString();
                    this._PercentualIOF = Convert.ToDouble(Vrec["ram_perc_iof"]);
                }

                Vrec.Close();
                Vrec.Dispose();
            }
            catch
            {

            }
            finally
            {
                // The finally block closes the connection whether the query succeeded or failed.
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
            }

        }
    }


    

    /// <summary>
    /// Housekeeping for the application temp folder.
    /// </summary>
    public class CRotinaInicioDia
    {
        /// <summary>
        /// Deletes temp files created more than 15 days ago whose name contains the given mask. It
        /// returns false on the first exception, leaving files already deleted gone and later ones
        /// untouched.
        /// </summary>
        public static bool ApagarArquivosTemporarios(string mascaraArquivo)
        {
            try
            {
                string[] filePaths = Directory.GetFiles(cTelveTro.getApplicationPath() + CWB.vPATH_TEMP);

                foreach (string vPath in filePaths)
                {
                    // Moves past "temp\" so the mask is compared with the file name only, not with
                    // the folder path. The search is case-sensitive.
                    int arrayTam = vPath.IndexOf("temp\\");
                    arrayTam += 5;

                    FileInfo fi = new FileInfo(vPath);

                    if (fi.CreationTime < DateTime.Now.AddDays(-15))
                    {
                        // 360 hours equals the 15 days tested above, so the age check repeats. The
                        // mask test decides which old files are removed.
                        if ((fi.CreationTime < DateTime.Now.AddHours(-360)) && (vPath.Substring(arrayTam).Contains(mascaraArquivo)))
                        {
                            File.Delete(vPath);
                        }
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

    }
}
