/*
 * Imports this insurer's proposals both from files and from a REST API called through RestSharp.
 * The constructor sets the SUSEP code, a local folder under the application path and per-broker
 * cloud folders, while the mask overrides register two proposal masks and one emission mask. For
 * each day in a range, baixarGravarEmDiscoArquivosDePropostasAutomaticamente fetches a token into
 * _tokenDeAcesso and lets consumirServicoDeDownloadAutomaticoDePropostasDaSeguradora page through
 * the document list, fetching every proposal into listaPropostasBaixadasAutomaticamente. It then
 * writes each proposal as a JSON file. The token must be fetched before listing, and the list is
 * rebuilt on every call, so its files are written before the next day replaces it.
 */
using System;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Windows.Forms;
using System.Data.SqlClient;
using Meldarel.Lib.Constantes;

using Meldarel.JSON;
using RestSharp;
using System.Threading;

namespace Meldarel.Lib
{
    public class CSeguradoraSulAmerica : CSeguradora
    {
        /// <summary>
        /// Header and query-string names shared by the requests. The list and retrieve calls both
        /// send the same four headers and the same two query parameters.
        /// </summary>
        private const string HTTP_HEADER_NAME_AUTHORIZATION = "Authorization";
        private const string HTTP_HEADER_NAME_ACCESS_TOKEN = "access_token";
        private const string HTTP_HEADER_NAME_TIPO_OPERACAO = "tipo_operacao";
        private const string HTTP_HEADER_NAME_CLIENT_ID = "client_id";
        /// <summary>
        /// Sent as the Authorization header on the token, list and retrieve requests alike.
        /// </summary>
        private const string HTTP_HEADER_VALUE_AUTHORIZATION_SUL_AMERICA_SENSEDIA_BASIC_AUTHORIZATION_KEY = "Basic <BASIC_AUTHORIZATION_KEY>";
        private const string HTTP_HEADER_VALUE_CLIENT_ID = "<CLIENT_ID>";
        private const string HTTP_HEADER_VALUE_TIPO_OPERACAO = "1";
        private const string HTTP_QUERYSTRING_PARAMETER_NAME_DATA_DOCUMENTO = "data_documento";
        private const string HTTP_QUERYSTRING_PARAMETER_NAME_PAGINA = "pagina";
        /// <summary>
        /// Filled by obterTokenDeAcesso and read by every list and retrieve request. It starts
        /// empty and keeps its previous value when a token response mentions an error.
        /// </summary>
        private string _tokenDeAcesso = "";
        public CSeguradoraSulAmerica(string ConnectionString, string caminhoAplicaoWB, SqlTransaction transacao = null)
            : base(ConnectionString, transacao)
        {
            _susep = CWB.imp_SEG_COD_SUSEP_SULAMERICA;
            // Unlike the cloud paths, this local path hangs off the application folder passed in
            // as caminhoAplicaoWB.
            _pathLocalImportacaoProposta = caminhoAplicaoWB + CWB.vPATH_IMP_PROP_E_APOE_SAS;

            try
            {
                CControles c = new CControles(ConnectionString);
                c.getCNPJouCPF();
                // The broker document without '-' and '/' becomes a folder level, e.g.
                // AA.BBB.CCC/DDDD-EE gives AA.BBB.CCCDDDDEE. The proposal and emission paths are
                // built identically.
                _pathImportacaoCloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL +
                                                c.Cnpj_cpf.Replace("-", "").Replace("/", "") +
                                                "\\" +
                                                CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_IMP_PROP_E_APOE_SAS;
                _pathImportacaoEmissao_CloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL +
                                                c.Cnpj_cpf.Replace("-", "").Replace("/", "") +
                                                "\\" +
                                                CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_IMP_PROP_E_APOE_SAS;

                // The same endpoints are also set by
                // carregarConfiguracoesServicosDownloadAutomaticoDePropostas. The retrieve address
                // keeps the literal {numero calculo} template token, which is replaced per
                // proposal before each request.
                _urlServicoDownloadAutomaticoDePropostas_MetodoObterToken = "https://api-sulamericaauto.sensedia.com/auto/cotacao/api/v1/oauth/access-token";
                _urlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos = "https://api-sulamericaauto.sensedia.com/auto/cotacao/api/v1/documentos";
                _urlServicoDownloadAutomaticoDePropostas_MetodoRecuperarDocumento = "https://api-sulamericaauto.sensedia.com/auto/cotacao/api/v1/documentos/{numero calculo}";
            }
            catch
            {
                // Any failure in the lookup, path building or endpoint setup surfaces only as this
                // message.
                throw new Exception("Não foi possível consultar o cpf/cnpj da corretora nas configurações do sistema.");
            }


            // Reached only if the whole try above succeeded.
            _pathImportacaoEDIWEB_CloudMeldarel_Nuvem.Add(CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL +
                                                CWB.vPATH_EDIWEB_CLOUD_MELDAREL +
                                                CWB.vPATH_EDIWEB_SUL_AMERICA_SEGUROS);
        }
        /// <summary>
        /// Two masks are registered for proposals, against a single one for emissions.
        /// </summary>
        protected override bool carregarListaMascarasArquivosImportacoesProposta()
        {
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROP_SULAMERICA);
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROP_SULAMERICA_2);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesProposta()
        {
            return true;
        }
        protected override bool carregarListaMascarasArquivosImportacoesEmissao()
        {
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_APO_SULAMERICA);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesEmissao()
        {
            return true;
        }


        #region DOWNLOAD AUTOMÁTICO DE ARQUIVOS DA API.
        /// <summary>
        /// Sets the same three endpoints as the constructor, so calling it again leaves them
        /// unchanged; it always returns true.
        /// </summary>
        protected override bool carregarConfiguracoesServicosDownloadAutomaticoDePropostas()
        {
            _urlServicoDownloadAutomaticoDePropostas_MetodoObterToken = "https://api-sulamericaauto.sensedia.com/auto/cotacao/api/v1/oauth/access-token";
            _urlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos = "https://api-sulamericaauto.sensedia.com/auto/cotacao/api/v1/documentos";
            _urlServicoDownloadAutomaticoDePropostas_MetodoRecuperarDocumento = "https://api-sulamericaauto.sensedia.com/auto/cotacao/api/v1/documentos/{numero calculo}";

            return true;
        }

        /// <summary>
        /// Both arguments are read positionally as dd/MM/yyyy, with the day at index 0, the month
        /// at 3 and the year at 6. A differently shaped string fails in int.Parse or in DateTime,
        /// and the exception propagates. The range is inclusive and walked one day at a time, and a
        /// start after the end runs no day and returns true.
        /// </summary>
        public override bool baixarGravarEmDiscoArquivosDePropostasAutomaticamente(string argDataDesde, string argDataAte)
        {
            DateTime dataInicio;
            DateTime dataFim;
            string caminhoImportacaoCloudMELDAREL_Nuvem;
            try
            {

                for (dataInicio = new DateTime(int.Parse(argDataDesde.Substring(6, 4)), int.Parse(argDataDesde.Substring(3, 2)), int.Parse(argDataDesde.Substring(0, 2))),
                     dataFim = new DateTime(int.Parse(argDataAte.Substring(6, 4)), int.Parse(argDataAte.Substring(3, 2)), int.Parse(argDataAte.Substring(0, 2)));
                     dataInicio <= dataFim;
                     dataInicio = dataInicio.AddDays(1))
                {
                    // A fresh token is requested for every day before listing, because the list
                    // and retrieve calls read _tokenDeAcesso.
                    obterTokenDeAcesso(_urlServicoDownloadAutomaticoDePropostas_MetodoObterToken, _loginServicoDownloadAutomaticoDePropostas, _senhaServicoDownloadAutomaticoDePropostas);

                    // Rebuilds listaPropostasBaixadasAutomaticamente for this single day, with the
                    // date formatted by CWB.formatoDATA.
                    consumirServicoDeDownloadAutomaticoDePropostasDaSeguradora(_urlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos,
                                                                                _urlServicoDownloadAutomaticoDePropostas_MetodoRecuperarDocumento,
                                                                                _loginServicoDownloadAutomaticoDePropostas,
                                                                                _senhaServicoDownloadAutomaticoDePropostas,
                                                                                dataInicio.ToString(CWB.formatoDATA));
                    if (listaPropostasBaixadasAutomaticamente != null && listaPropostasBaixadasAutomaticamente.Count > 0)
                    {
                        // Cloud installs write to the per-broker cloud folder, and other installs
                        // to the proposal folder plus a backslash. The write method relies on the
                        // trailing separator because it appends subfolder names directly.
                        caminhoImportacaoCloudMELDAREL_Nuvem = CSeguradora.EhCloudMELDAREL ? _pathImportacaoCloudMELDAREL_Nuvem : _CaminhoImportacaoProposta + "\\";
                        foreach (CPropostaBaixadaAutomaticamente p in listaPropostasBaixadasAutomaticamente)
                        {
                            // A body containing a quoted ERRORS key, matched case-insensitively,
                            // is saved with the error flag. That sends it to the ERROS_DOWNLOADS
                            // subfolder and forces an overwrite.
                            if (!gravarPropostaBaixadaAutomaticamenteEmArquivoEmDisco(p.ConteudoArquivoBaixadoAutomaticamente,
                                                                                       _loginServicoDownloadAutomaticoDePropostas,
                                                                                       p.NumeroDaProposta,
                                                                                       dataInicio.ToString(CWB.formatoDATA),
                                                                                       caminhoImportacaoCloudMELDAREL_Nuvem,
                                                                                       _susep,
                                                                                       p.ConteudoArquivoBaixadoAutomaticamente.ToUpper().Contains("\"ERRORS\"")
                                                                                       )
                                )
                            {
                                throw new Exception("Não foi possível gravar o arquivo de proposta baixado automaticamente.");
                            }

                            // Counts every proposal handed to the write method, including those
                            // skipped because the file already existed.
                            ContArquivosDePropostaBaixadosAutomaticamente += 1;
                        }
                    }
                }
                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Saves one downloaded proposal as JSON. A normal body is not written again if it is
        /// already in IMPORTADAS or in the target folder. An error body is always rewritten, and a
        /// good download removes any older copy left in ERROS_DOWNLOADS.
        /// </summary>
        protected override bool  gravarPropostaBaixadaAutomaticamenteEmArquivoEmDisco(string argConteudo,
                                                                                      string argNAC,
                                                                                      string argNumeroProposta,
                                                                                      string argData,
                                                                                      string argCaminhoImportacaoPropostaDaSeguradora,
                                                                                      string argSusepdaSeguradora,
                                                                                      bool argArquivoContemErro = false
            )
        {
            string pathDefault;
            string nomeArquivo;
            string pathFileNormal;
            string pathFileErroDownload;
            StreamWriter writePropostaDownload;

            try
            {
                // Taken before the error subfolder is appended, so the already-imported check
                // always looks in the base folder's IMPORTADAS.
                pathDefault = argCaminhoImportacaoPropostaDaSeguradora + "IMPORTADAS\\";

                // Error bodies go to the base folder's ERROS_DOWNLOADS subfolder instead of the
                // base folder.
                if (argArquivoContemErro)
                    argCaminhoImportacaoPropostaDaSeguradora += "ERROS_DOWNLOADS\\";

                if (!Directory.Exists(argCaminhoImportacaoPropostaDaSeguradora))
                    Directory.CreateDirectory(argCaminhoImportacaoPropostaDaSeguradora);

                // E.g. proposal 123, NAC abc, SUSEP code s and date dd/MM/yyyy give
                // 123_SAS_Proposta_abc_s_dd-MM-yyyy.json. The slashes are replaced so the date
                // cannot create folder levels.
                nomeArquivo = argNumeroProposta + "_SAS_Proposta_" + argNAC + "_" + argSusepdaSeguradora + "_" + argData.Replace("/", "-") + ".json";
                pathFileNormal = pathDefault + nomeArquivo;
                pathFileErroDownload = argCaminhoImportacaoPropostaDaSeguradora + nomeArquivo;

                // Normal content is written only when neither copy exists, while error content is
                // always written so the latest error is kept.
                if ((!File.Exists(pathFileErroDownload)
                        && !File.Exists(pathFileNormal)) 
                    || argArquivoContemErro)
                {
                    // Append is false, so any existing file at this path is overwritten.
                    using (writePropostaDownload = new StreamWriter(pathFileErroDownload, false))
                    {
                        writePropostaDownload.WriteLine(argConteudo);
                    }

                    // For a good download, this is the copy a previous failed attempt may have
                    // left. For an error download, the condition below keeps it from being
                    // touched.
                    string fullPathCopia = argCaminhoImportacaoPropostaDaSeguradora + "ERROS_DOWNLOADS\\" + nomeArquivo;

                    if (!argArquivoContemErro && File.Exists(fullPathCopia))
                    {
                        try
                        {
                            // A failed delete is ignored, so the successful save still returns
                            // true.
                            File.Delete(fullPathCopia);
                        }
                        catch
                        {
                        }
                    }
                }

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Fetches one proposal's JSON by its number and returns the body as-is. Any exception
        /// yields null, and the caller treats null or blank content as a failed attempt and
        /// retries.
        /// </summary>
        private string recuperarProposta_WEBAPI_SAS_MetodoRecuperarDocumento(string argUrlServicoDownloadAutomaticoPropostasRecuperarDocumento,
                                                                              string argLoginServicoDownloadAutomaticoDePropostas,
                                                                              string argSenhaServicoDownloadAutomaticoDePropostas,
                                                                              string argData,
                                                                              string argNumPropostaAuto,
                                                                              int argNumeroDaPagina)
        {
            try
            {
                // Inserts the proposal number into the {numero calculo} template token of the
                // address.
                RestClient restClient = new RestClient(argUrlServicoDownloadAutomaticoPropostasRecuperarDocumento.Replace("{numero calculo}", argNumPropostaAuto));
                restClient.Timeout = 30000;
                RestRequest restRequest = new RestRequest(Method.GET);
                restRequest.Timeout = 30000;
                restRequest.AddHeader(HTTP_HEADER_NAME_ACCESS_TOKEN, _tokenDeAcesso);
                restRequest.AddHeader(HTTP_HEADER_NAME_AUTHORIZATION, HTTP_HEADER_VALUE_AUTHORIZATION_SUL_AMERICA_SENSEDIA_BASIC_AUTHORIZATION_KEY);
                restRequest.AddHeader(HTTP_HEADER_NAME_TIPO_OPERACAO, HTTP_HEADER_VALUE_TIPO_OPERACAO);
                restRequest.AddHeader(HTTP_HEADER_NAME_CLIENT_ID, HTTP_HEADER_VALUE_CLIENT_ID);
                // data_documento and pagina go in the query string of this GET, carrying the same
                // day and page as the list request that named this proposal.
                restRequest.AddParameter(HTTP_QUERYSTRING_PARAMETER_NAME_DATA_DOCUMENTO, argData);
                restRequest.AddParameter(HTTP_QUERYSTRING_PARAMETER_NAME_PAGINA, argNumeroDaPagina.ToString());


                IRestResponse response = restClient.Execute(restRequest);
                // The HTTP status is not checked. An error body is returned as content and saved
                // with the error flag if it contains an "errors" field.
                return response.Content;
            }
            catch
            {
                return null;
            }
        }

        protected override bool obterTokenDeAcesso(string argUrlServicoDownloadAutomaticoPropostasObterTokenAcesso,
                                                    string usuario,
                                                    string senha)
        {
            try
            {
                // Requests a token, sending the login and password in the codigonac and senha
                // headers.
                RestClient restClient = new RestClient(argUrlServicoDownloadAutomaticoPropostasObterTokenAcesso);
                restClient.Timeout = 30000;
                RestRequest restRequest = new RestRequest(Method.POST);
                restRequest.Timeout = 30000;
                restRequest.AddHeader("codigonac", usuario);
                restRequest.AddHeader("senha", senha);
                restRequest.AddHeader(HTTP_HEADER_NAME_AUTHORIZATION, HTTP_HEADER_VALUE_AUTHORIZATION_SUL_AMERICA_SENSEDIA_BASIC_AUTHORIZATION_KEY);
                restRequest.AddHeader("estruturavenda", "0");
                RestResponse<CJSON_SAS_TOKENDEACESSO> response = (RestResponse<CJSON_SAS_TOKENDEACESSO>)restClient.Execute<CJSON_SAS_TOKENDEACESSO>(restRequest);
                // A null body is the only case that throws here. The exception propagates out of
                // the day loop and stops the whole download.
                if (response.Content == null)
                    throw new Exception("Não foi possível obter o token de acesso Sul América.");

                // Any body containing ERROR in any case leaves _tokenDeAcesso unchanged, so later
                // requests use the previous token or the initial empty string. The method still
                // returns true.
                if (!response.Content.ToUpper().Contains("ERROR"))
                    _tokenDeAcesso = response.Data.access_token;

                return true;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lists one day's documents page by page and fetches every listed proposal into
        /// listaPropostasBaixadasAutomaticamente, which is replaced with an empty list on entry.
        /// </summary>
        protected override bool consumirServicoDeDownloadAutomaticoDePropostasDaSeguradora(string argUrlServicoDownloadAutomaticoPropostasListarDocumentos,
                                                                                            string argUrlServicoDownloadAutomaticoPropostasRecuperarDocumento,
                                                                                            string usuario,
                                                                                            string senha,
                                                                                            string argData)
        {
            // Both retry loops try up to three times and wait 10 s times the attempt number after
            // each failure: 10, 20, then 30 seconds. A page or proposal that fails every time
            // therefore costs 60 seconds of waiting.
            const int cteQTD_TENTATIVAS_RECUPERAR_PROPOSTA_POR_NUMERO = 3;
            const int cteQTD_TENTATIVAS_CONSUMIR_SERVICO = 3;
            const int cteTEMPO_ESPERA_ENTRE_TENTATIVAS_SERVICO = 10000;
            const int cteTEMPO_ESPERA_RECUPERAR_PROPOSTA_POR_NUMERO = 10000;
            int numeroPaginaRequest;
            RestResponse<CJSON_SAS_ITEMCALCULO> response;
            RestClient restClient;
            int i;
            RestRequest restRequest;
            int j;
            int k;
            string conteudoArquivoBaixadoAutomaticamente;

            try
            {
                numeroPaginaRequest = 1;
                response = null;

                listaPropostasBaixadasAutomaticamente = new List<CPropostaBaixadaAutomaticamente>();
                // One client serves every page with a 90-second timeout, while each request sets
                // its own 30 seconds.
                restClient = new RestClient(argUrlServicoDownloadAutomaticoPropostasListarDocumentos);
                restClient.Timeout = 90000;

                do
                {
                    // Up to three attempts per page. A new request is built on each attempt, so
                    // headers and parameters are not added twice.
                    for (i = 1; i <= cteQTD_TENTATIVAS_CONSUMIR_SERVICO; i++)
                    {
                        restRequest = new RestRequest(Method.GET);
                        restRequest.Timeout = 30000;
                        restRequest.AddHeader(HTTP_HEADER_NAME_ACCESS_TOKEN, _tokenDeAcesso);
                        restRequest.AddHeader(HTTP_HEADER_NAME_AUTHORIZATION, HTTP_HEADER_VALUE_AUTHORIZATION_SUL_AMERICA_SENSEDIA_BASIC_AUTHORIZATION_KEY);
                        restRequest.AddHeader(HTTP_HEADER_NAME_TIPO_OPERACAO, HTTP_HEADER_VALUE_TIPO_OPERACAO);
                        restRequest.AddHeader(HTTP_HEADER_NAME_CLIENT_ID, HTTP_HEADER_VALUE_CLIENT_ID);

                        restRequest.AddParameter(HTTP_QUERYSTRING_PARAMETER_NAME_DATA_DOCUMENTO, argData);
                        restRequest.AddParameter(HTTP_QUERYSTRING_PARAMETER_NAME_PAGINA, numeroPaginaRequest.ToString());


                        response = (RestResponse<CJSON_SAS_ITEMCALCULO>)restClient.Execute<CJSON_SAS_ITEMCALCULO>(restRequest);

                        // A page counts as usable only if its body has no ERRORS text, it
                        // deserialized, and QtdItensSelecionados is not exactly 0; a null count is
                        // accepted.
                        if (!response.Content.ToUpper().Contains("ERRORS") && response.Data != null &&
                            !(response.Data.QtdItensSelecionados != null && response.Data.QtdItensSelecionados == 0)
                            )
                        {
                            for (j = 0; j < response.Data.ItemCalculo.Count; j++)
                            {
                                // Items whose proposal number prints as empty or 0 have nothing to
                                // fetch and are skipped.
                                if (!response.Data.ItemCalculo[j].NumPropostaAuto.ToString().Equals("")
                                     && !response.Data.ItemCalculo[j].NumPropostaAuto.ToString().Equals("0"))
                                {
                                    for (k = 1; k <= cteQTD_TENTATIVAS_RECUPERAR_PROPOSTA_POR_NUMERO; k++)
                                    {
                                        conteudoArquivoBaixadoAutomaticamente = recuperarProposta_WEBAPI_SAS_MetodoRecuperarDocumento(argUrlServicoDownloadAutomaticoPropostasRecuperarDocumento,
                                                                                                                                   usuario,
                                                                                                                                   senha,
                                                                                                                                   argData,
                                                                                                                                   response.Data.ItemCalculo[j].NumPropostaAuto.ToString(),
                                                                                                                                   numeroPaginaRequest);
                                        // Null or blank content counts as a failed attempt. The
                                        // first non-blank body is kept even if it is an error
                                        // body, which the caller later flags.
                                        if (conteudoArquivoBaixadoAutomaticamente != null && !conteudoArquivoBaixadoAutomaticamente.Trim().Equals(""))
                                        {
                                            listaPropostasBaixadasAutomaticamente.Add(new CPropostaBaixadaAutomaticamente(response.Data.ItemCalculo[j].NumPropostaAuto.ToString(),
                                                                                                                           conteudoArquivoBaixadoAutomaticamente
                                                                                                                            ));
                                            break;
                                        }
                                        // This wait also runs after the third failed attempt,
                                        // before moving on to the next item.
                                        Thread.Sleep(cteTEMPO_ESPERA_RECUPERAR_PROPOSTA_POR_NUMERO * k);
                                    }
                                }
                            }
                            // Leaves the attempt loop once a page is usable, even if some of its
                            // proposals could not be fetched.
                            break;
                        }
                        else
                        {
                            // The body did not deserialize, so the loop waits and retries the same
                            // page.
                            if (response.Data == null)
                            {
                                Thread.Sleep(cteTEMPO_ESPERA_ENTRE_TENTATIVAS_SERVICO * i);
                                continue;
                            }

                            // Zero selected items ends the attempt loop without waiting.
                            if (response.Data.QtdItensSelecionados != null && response.Data.QtdItensSelecionados == 0)
                                break;

                            // An authentication error is fatal: it names the login and propagates
                            // out, stopping the whole date range.
                            if (response.Data.Errors[0].ToUpper().Contains("ERRO NA AUTENTICAÇÃO"))
                            {
                                throw new Exception(response.Data.Errors[0] + " - Login: " + usuario);
                            }

                            // "No documents" for the day ends the attempt loop, the same way an
                            // empty page does.
                            if (response.Data.Errors[0].ToUpper().Contains("NÃO EXISTEM DOCUMENTOS"))
                                break;
                            
                            

                            // Any other reported error is retried after the growing wait. After
                            // the third attempt, the loop simply ends.
                            Thread.Sleep(cteTEMPO_ESPERA_ENTRE_TENTATIVAS_SERVICO * i);
                            continue;
                        }
                    }


                    // The page number advances whether or not the page succeeded. The do loop
                    // continues only while the last response deserialized and reports a following
                    // page, so a last attempt that fails to deserialize ends the day.
                    numeroPaginaRequest++;

                } while (response != null && response.Data != null && response.Data.TemPaginaSequinte);

                return true;
            }
            catch
            {
                throw;
            }
        }
        #endregion
    }

}
