/*
 * Downloads Tokio policy documents from a REST service and writes them as JSON files into the
 * import folder; for a mail-merge host it fetches overdue installments instead. The branch is
 * chosen by the entry assembly name. The entry method parses the end date, loads the retention
 * setting into controle and calls one of the two download methods. The policy path walks day by
 * day; for each day it logs in, pages through results into two lists and then writes one file per
 * page and one per policy. The headers dictionary keeps the service key and token between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Dynamic;
using Newtonsoft.Json;
using System.Data.SqlClient;
using Meldarel.JSON;
using System.Threading;
using Meldarel.Lib.Constantes;
using System.Text.RegularExpressions;
using System.Web;
using System.Windows.Forms;
using System.Web.UI.WebControls;
using RestSharp;
using System.IO;
using System.Reflection;

namespace Meldarel.Lib
{
    public class CSeguradoraTokio : CSeguradora
    {
        /// <summary>
        /// Set only in baixarGravarEmDiscoArquivosDePropostasAutomaticamente; both download methods
        /// read it, so that method must run first.
        /// </summary>
        CControles controle;
        /// <summary>
        /// Current day of the download loop, moved forward one day per pass.
        /// </summary>
        DateTime auxDataDesde;
        /// <summary>
        /// Inclusive last day of the loop, parsed from the caller's end date.
        /// </summary>
        DateTime auxDataAte;
        public long timeStampEmissao;

        /// <summary>
        /// Reused across requests: Service_Key is kept while present and auth_token is replaced on
        /// each login.
        /// </summary>
        private Dictionary<string, string> headers = new Dictionary<string, string>();
        /// <summary>
        /// Grows by one per policy parsed and is not reset by the code here.
        /// </summary>
        private int contApolices;
        /// <summary>
        /// Counts days with a new timestamp, using timeStampEmissao_aux as the last one seen.
        /// </summary>
        private int contRequisicoes;

        // TOKIO
        private string projetoUtilitariosAgendamento = Assembly.GetEntryAssembly()?.GetName().Name; // Retorna o valor do Assemly
        private long timeStampEmissao_aux;

        /// <summary>
        /// Proposal and emission cloud folders are built from the same expression, so they are the
        /// same folder.
        /// </summary>
        public CSeguradoraTokio(string ConnectionString, string caminhoAplicaoWB, SqlTransaction transacao = null) : base(ConnectionString, transacao)
        {
            _susep = CWB.imp_SEG_COD_SUSEP_TOKIOMARINE;
            _pathLocalImportacaoProposta = caminhoAplicaoWB + CWB.vPATH_IMP_PROP_E_APOE_TOKIO;

            try
            {
                CControles loControle = new CControles(ConnectionString);
                loControle.getCNPJouCPF();
                // Dashes and slashes are removed from the CPF/CNPJ so it forms one folder name.
                _pathImportacaoCloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + loControle.Cnpj_cpf.Replace("-", "").Replace("/", "") + "\\" + CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_IMP_PROP_E_APOE_TOKIO;
                _pathImportacaoEmissao_CloudMELDAREL_Nuvem = CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + loControle.Cnpj_cpf.Replace("-", "").Replace("/", "") + "\\" + CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_IMP_PROP_E_APOE_TOKIO;
            }

            catch { throw new Exception("Não foi possível consultar o cpf/cnpj da corretora nas configurações do sistema."); }

            // One EDIWEB folder, shared by all brokers.
            _pathImportacaoEDIWEB_CloudMeldarel_Nuvem.Add(CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_CLOUD_MELDAREL + CWB.vPATH_EDIWEB_TOKIO_MARINE_SEGUROS);
        }

        protected override bool carregarListaMascarasArquivosImportacoesProposta()
        {
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROP_TOKIO);
            // The combined mask is also in the emission list, so such files match both imports.
            listaMascarasArquivosImportacaoProposta.Add(CWB.vMASCARA_ARQ_IMP_PROPeAPO_TOKIO);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesProposta()
        {
            return true;
        }

        protected override bool carregarListaMascarasArquivosImportacoesEmissao()
        {
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_APO_TOKIO);
            listaMascarasArquivosImportacaoEmissao.Add(CWB.vMASCARA_ARQ_IMP_PROPeAPO_TOKIO);
            return true;
        }
        protected override bool carregarListaExtensoesArquivosImportacoesEmissao()
        {
            return true;
        }

        protected override bool carregarConfiguracoesServicosDownloadAutomaticoDePropostas()
        {
            #region  URLs DOS SERVIÇOS

            // The login address is the same for every host; only the list address below depends on
            // it.
            _urlServicoDownloadAutomaticoDePropostas_MetodoObterToken = "https://servicos.tokiomarine.com.br/wscorretor/rest/Corretor/login";
            _urlServicoDownloadAutomaticoDePropostas_MetodoRecuperarDocumento = "Não possui";

            // Policy listing serves the two import hosts and the overdue listing serves the
            // mail-merge host; any other name leaves the list address as the base class set it.
            if (projetoUtilitariosAgendamento == "ImportacaoProposta" || projetoUtilitariosAgendamento == "ImportacaoEmissao")
            {
                _urlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos = "https://servicos.tokiomarine.com.br/wscorretor/rest/v2/corretor/apolice";
            }
            else if (projetoUtilitariosAgendamento == "Web_MalaDireta")
            {
                _urlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos = "https://servicos.tokiomarine.com.br/wscorretor/rest/v2/corretor/inadimplencia";
            }


            #endregion

            return true;
        }
        /// <summary>
        /// argDataAte must be dd/MM/yyyy: day from characters 0-1, month from 3-4, year from 6-9.
        /// The start of the range is not taken from an argument but from the retention setting, in
        /// the methods below.
        /// </summary>
        public override bool baixarGravarEmDiscoArquivosDePropostasAutomaticamente(string argDataDesde, string argDataAte)
        {
            try
            {
                controle = new CControles(ConnectionString);
                // Loads NumeroDiasApagarArquivosImportacao, which both download methods use to
                // compute their start date.
                controle.getNumeroDiasApagarArquivosImportacao();

                auxDataAte = new DateTime(int.Parse(argDataAte.Substring(6, 4)), int.Parse(argDataAte.Substring(3, 2)), int.Parse(argDataAte.Substring(0, 2)));

                // A host name matching neither branch downloads nothing and still returns true.
                if (projetoUtilitariosAgendamento == "ImportacaoProposta" || projetoUtilitariosAgendamento == "ImportacaoEmissao")
                {
                    baixarPropostasAutomaticamente();
                } else if (projetoUtilitariosAgendamento == "Web_MalaDireta")
                {
                    baixarParcelasInadimplentesAutomaticamente();
                }

                return true;
            }
            catch (Exception)
            {
                throw;
            }
        }

        public bool baixarPropostasAutomaticamente()
        {
            // The range starts retention days plus 30 before today; with retention 10 it starts 40
            // days back. If that is after auxDataAte, the loop does not run and the method returns
            // true.
            auxDataDesde = DateTime.Today.AddDays(-(controle.NumeroDiasApagarArquivosImportacao + 30));
            // Only the first word of the trade name goes into file names; "Alfa Corretora" gives
            // "Alfa".
            string nomeFantasiaCorretora = controle.getFantasia().Split(' ').FirstOrDefault();

            // Loop Tokio
            while (auxDataDesde <= auxDataAte)
            {


                // The day's timestamp is sent as the emission-date filter, so each request fetches
                // one day.
                timeStampEmissao = cTelveTro.converteDateTimeParaTimestamp(auxDataDesde);

                // The request counter rises only when the timestamp differs from the last one.
                if (timeStampEmissao_aux != timeStampEmissao)
                {
                    timeStampEmissao_aux = timeStampEmissao;
                    this.contRequisicoes++;
                }


                //Tokio
                this.consumirServicoDeDownloadAutomaticoDePropostasDaSeguradora(timeStampEmissao);

                //Fim do Loop


                if (this.listaPropostasBaixadasAutomaticamente != null && this.listaPropostasBaixadasAutomaticamente.Count > 0)
                {

                    // Each consumir call refills both lists, so only the current day's results are
                    // written here; a day with no policies writes nothing. The target is the
                    // per-broker cloud folder in cloud mode, else the local proposal path with a
                    // backslash added.
                    string pathImportacaoPropostas = (CSeguradora.EhCloudMELDAREL) ? _pathImportacaoCloudMELDAREL_Nuvem : _CaminhoImportacaoProposta + "\\";

                    //Tokio
                    bool validacao = false;
                    CJSON_Tokio_Apolices_Response modelo_final_api;
                    // Page files are written before the per-policy files. A page goes to
                    // ERROS_DOWNLOADS if it parses with systemException set. A parse failure
                    // alone keeps it in the normal folder.
                    foreach (CPaginaDePropostasBaixadaAutomaticamente pagina in listaPaginasDePropostasBaixadasAutomaticamente)
                    {
                        validacao = false;
                        try
                        {
                            modelo_final_api = CJSON._deserialized_json_data<CJSON_Tokio_Apolices_Response>(pagina.ConteudoArquivoBaixadoAutomaticamente);
                            if (modelo_final_api != null)
                            {
                                if (modelo_final_api.systemException != null)
                                {
                                    validacao = true;
                                }
                            }
                        }
                        catch (Exception e) { }

                        // The writer returns true even when it skips a file that already exists,
                        // so the counter also counts skipped files.
                        if (!gravarPaginaDePropostasBaixadaAutomaticamenteEmArquivoEmDisco(nomeFantasiaCorretora, auxDataDesde.ToString(CWB.formatoDATA),
                                pagina.NumeroDaPagina, pagina.ConteudoArquivoBaixadoAutomaticamente, pathImportacaoPropostas, validacao))
                        {
                            throw new Exception("Não foi possível gravar o arquivo de proposta baixado automaticamente.");
                        }
                        else
                        {
                            ContArquivosDePropostaBaixadosAutomaticamente++;
                        }
                    }
                    //Fim Loop

                    foreach (CPropostaBaixadaAutomaticamente proposta in listaPropostasBaixadasAutomaticamente)
                    {
                        // Error entries added by the consumir method carry a serialized response
                        // with systemException set, so they are sent to ERROS_DOWNLOADS here.
                        validacao = false;
                        try
                        {
                            modelo_final_api = CJSON._deserialized_json_data<CJSON_Tokio_Apolices_Response>(proposta.ConteudoArquivoBaixadoAutomaticamente);
                            if (modelo_final_api != null)
                            {
                                if (modelo_final_api.systemException != null)
                                {
                                    validacao = true;
                                }
                            }
                        }
                        catch (Exception e) { }

                        // The file name comes from policy number, endorsement and the current loop
                        // day.
                        if (!gravarPropostaBaixadaAutomaticamenteEmArquivoEmDisco(nomeFantasiaCorretora, proposta.NumeroDaApolice, proposta.NumeroDoEndosso, auxDataDesde.ToString(CWB.formatoDATA),
                                proposta.ConteudoArquivoBaixadoAutomaticamente, pathImportacaoPropostas, validacao))
                        {
                            throw new Exception("Não foi possível gravar o arquivo de proposta baixado automaticamente.");
                        }
                        else
                        {
                            ContArquivosDePropostaBaixadosAutomaticamente++;
                        }
                    }
                }
                // Days advance one at a time up to and including auxDataAte.
                auxDataDesde = auxDataDesde.AddDays(1);
            }
            return true;
        }

        public bool baixarParcelasInadimplentesAutomaticamente()
        {
            // Same start rule as the policy download: retention days plus 30 before today.
            auxDataDesde = DateTime.Today.AddDays(-(controle.NumeroDiasApagarArquivosImportacao + 30));
            DateTime auxDataDesdeEnvio;

            // The earlier of the computed start and Integracao_API_Tokio.dataDesdeLimite is sent,
            // in one request with no day loop.
            if (auxDataDesde > Integracao_API_Tokio.dataDesdeLimite)
            {
                auxDataDesdeEnvio = Integracao_API_Tokio.dataDesdeLimite;
            }
            else
            {
                auxDataDesdeEnvio = auxDataDesde;
            }

            timeStampEmissao = cTelveTro.converteDateTimeParaTimestamp(auxDataDesdeEnvio);

            //Tokio
            this.consumirServicoDeDownloadAutomaticoDeParcelasInadimplentes(timeStampEmissao);

            return true;
        }

        /* Tokio */
        protected bool consumirServicoDeDownloadAutomaticoDeParcelasInadimplentes(long timeStampEmissao)
        {
            try
            {
                defineHeadersPadrao();

                string token = obterTokenDeAcesso();
                if (token == null)
                {
                    return false;
                }
                else
                {
                    // Dictionary.Add throws on a duplicate key and headers keeps the previous
                    // token, so the old entry is removed first.
                    headers.Remove("auth_token");
                    headers.Add("auth_token", token);
                }


                string body = Integracao_API_Tokio.montarBody_inadimplencia(timeStampEmissao);
                IRestResponse response = CJSON.consumirAPI(_urlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos, RestSharp.Method.POST, headers, null, body, Integracao_API_Tokio.timeoutEmSeg);
                if (!String.IsNullOrEmpty(response.Content))
                {
                    // Matches a bracketed single quoted string such as ["x"] anywhere in the
                    // content; such a reply is treated as no data.
                    var regex = new Regex("\\[\"[^\"]*\"\\]", RegexOptions.IgnoreCase);
                    if (regex.IsMatch(response.Content))
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }

                CJSON_Tokio_Inadimplencia_Response modelo_final_api = CJSON._deserialized_json_data<CJSON_Tokio_Inadimplencia_Response>(response.Content);
                Integracao_API_Tokio.montarDicionarioApolicesInadimplentes(modelo_final_api);
                ListaApolicesInadimplentesBaixadasAutomaticamente = Integracao_API_Tokio.montarDicionarioApolicesInadimplentes(modelo_final_api);

                return true;

            }
            catch (Exception)
            {
                throw;
            }

        }

        /* Tokio */
        protected override bool gravarPropostaBaixadaAutomaticamenteEmArquivoEmDisco(string argNomeFantasiaCorretora,
            string argNumeroApolice, string argNumeroEndosso, string argData, string argConteudo,
            string argCaminhoImportacaoPropostaDaSeguradora, bool argArquivoContemErro = false)
        {
            try
            {
                // IMPORTADAS is taken from the base folder before ERROS_DOWNLOADS is appended, so
                // the already-imported check always looks under the normal folder.
                string pathArquivosImportados = argCaminhoImportacaoPropostaDaSeguradora + @"IMPORTADAS\";
                
                if (argArquivoContemErro)
                    argCaminhoImportacaoPropostaDaSeguradora += "ERROS_DOWNLOADS\\";

                if (!Directory.Exists(argCaminhoImportacaoPropostaDaSeguradora))
                    Directory.CreateDirectory(argCaminhoImportacaoPropostaDaSeguradora);

                // Slashes in the date become dashes because a slash cannot appear in a Windows
                // file name; the name has the form Doc_TOKIO_<first
                // word>_<policy>_<endorsement>_<day>.json.
                string nomeArquivoDoc = "Doc_TOKIO_" + argNomeFantasiaCorretora + @"_"
                                                     + argNumeroApolice + @"_"
                                                     + argNumeroEndosso + @"_"
                                                     + argData.Replace("/", "-") + ".json";
                
                string caminhoCompletoArqDocArquivosImportados   = pathArquivosImportados                     + nomeArquivoDoc;
                string caminhoCompletoArqDocPArquivosAImportar = argCaminhoImportacaoPropostaDaSeguradora  + nomeArquivoDoc;
                
                // A valid file is written only if neither a pending nor an imported copy exists,
                // so reruns do not duplicate files; error files are always overwritten.
                if ((!File.Exists(caminhoCompletoArqDocPArquivosAImportar) && !File.Exists(caminhoCompletoArqDocArquivosImportados)) || argArquivoContemErro)
                {
                    // false opens the file for overwrite, not append.
                    using (StreamWriter o = new StreamWriter(caminhoCompletoArqDocPArquivosAImportar, false))
                    {
                        o.WriteLine(argConteudo);
                    }

                    // Used only on a valid write: a leftover error copy with the same name is
                    // removed. A failed delete is ignored, so the valid write still returns true.
                    string argCaminhoImportacaoPropostaDaSeguradoraErros = argCaminhoImportacaoPropostaDaSeguradora + @"ERROS_DOWNLOADS\" + nomeArquivoDoc;

                    if (!argArquivoContemErro && File.Exists(argCaminhoImportacaoPropostaDaSeguradoraErros)) 
                    {
                        try
                        {
                            File.Delete(argCaminhoImportacaoPropostaDaSeguradoraErros); // Apaga arquivos de erros se for Válido.
                        }
                        catch (Exception e) { }
                    }
                }

                return true;
            }
            catch
            {
                throw;
            }
        }

        /* Tokio */
        protected override bool gravarPaginaDePropostasBaixadaAutomaticamenteEmArquivoEmDisco(string argNomeFantasiaCorretora,
            string argData, string argNumeroDaPagina, string argConteudo,
            string argCaminhoImportacaoPropostaDaSeguradora, bool argArquivoContemErro = false)
        {
            try
            {
                // Same rules as the per-policy writer: the IMPORTADAS check uses the normal
                // folder, error pages go to ERROS_DOWNLOADS and are always rewritten, and valid
                // pages are written only once.
                var pathArquivosImportados = argCaminhoImportacaoPropostaDaSeguradora + @"IMPORTADAS\";

                if (argArquivoContemErro)
                    argCaminhoImportacaoPropostaDaSeguradora += "ERROS_DOWNLOADS\\";

                if (!Directory.Exists(argCaminhoImportacaoPropostaDaSeguradora))
                    Directory.CreateDirectory(argCaminhoImportacaoPropostaDaSeguradora);

                // The page number is the one reported in the response, giving Docs_TOKIO_<first
                // word>_<day>_<page>.json.
                string nomeArquivoDoc = "Docs_TOKIO_" + argNomeFantasiaCorretora + @"_" + argData.Replace("/", "-") + @"_" + argNumeroDaPagina + ".json";

                string caminhoCompletoArqDocArquivosImportados = pathArquivosImportados + nomeArquivoDoc;
                string caminhoCompletoArqDocPArquivosAImportar = argCaminhoImportacaoPropostaDaSeguradora + nomeArquivoDoc;

                if ((!File.Exists(caminhoCompletoArqDocPArquivosAImportar) && !File.Exists(caminhoCompletoArqDocArquivosImportados)) || argArquivoContemErro)
                {
                    using (StreamWriter o = new StreamWriter(caminhoCompletoArqDocPArquivosAImportar, false))
                    {
                        o.WriteLine(argConteudo);
                    }

                    string argCaminhoImportacaoPropostaDaSeguradoraErros = argCaminhoImportacaoPropostaDaSeguradora + @"ERROS_DOWNLOADS\" + nomeArquivoDoc;

                    if (!argArquivoContemErro && File.Exists(argCaminhoImportacaoPropostaDaSeguradoraErros))
                    {
                        try
                        {
                            File.Delete(argCaminhoImportacaoPropostaDaSeguradoraErros); // Apaga arquivos de erros se for Válido.
                        }
                        catch (Exception e) { }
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
        /// Fetches every page for one emission timestamp, 20 policies per page. Both lists are
        /// recreated first, so they hold only this call's results. The caller ignores the return
        /// value and writes whatever the lists hold, even after a false return.
        /// </summary>
        protected bool consumirServicoDeDownloadAutomaticoDePropostasDaSeguradora(long timeStampEmissao = -10)
        {
            try
            {
                listaPropostasBaixadasAutomaticamente = new List<CPropostaBaixadaAutomaticamente>();
                listaPaginasDePropostasBaixadasAutomaticamente = new List<CPaginaDePropostasBaixadaAutomaticamente>();

                defineHeadersPadrao();

                string token = obterTokenDeAcesso();
                if (token == null)
                {
                    return false;
                }
                else
                {
                    headers.Remove("auth_token");
                    headers.Add("auth_token", token);
                }


                int itensPorpagina = 20;
                int paginaAtual = 1;
                int totalDePaginas = 0;
                int tentativasPorTimeOut = 0;
                int tentativasPorErro = 0;

                do
                {
                    
                    CJSON_Tokio_Request body_Tokio = new CJSON_Tokio_Request(paginaAtual, itensPorpagina);
                    // The serialized body starts with a brace. When a timestamp is given, that
                    // brace is dropped and a query object prefixed, so {"a":1} becomes
                    // {"query":{"DadosGerais.dtEmis":T}, "a":1}.
                    string body_Tokio_json = CJSON._serializandoObjectToJsonComRestSharp<CJSON_Tokio_Request>(body_Tokio);

                    // -10 equivale ao nada, caso o timestamp seja igual a -10 ele pegar as 20 primeiras    
                    if (timeStampEmissao != -10)
                        body_Tokio_json = ("{\"query\":{\"DadosGerais.dtEmis\":" + timeStampEmissao + "}, " + body_Tokio_json.Substring(1));

                    IRestResponse response = CJSON.consumirAPI(_urlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos, RestSharp.Method.POST, headers, null, body_Tokio_json, 100);

                    CJSON_Tokio_Apolices_Response modelo_final_api = CJSON._deserialized_json_data<CJSON_Tokio_Apolices_Response>(response.Content);
                    // A page counts as good only if it parses, has no systemException and has
                    // data.
                    if (modelo_final_api != null && modelo_final_api.systemException == null && modelo_final_api.data != null)
                    {
                        // The page count is raised to the count reported by a successful page.
                        if (totalDePaginas < modelo_final_api.totalPaginas)
                        {
                            totalDePaginas = modelo_final_api.totalPaginas;
                        }

                        // Resseta Retorno de Geração de Erro
                        tentativasPorTimeOut = 0;
                        tentativasPorErro = 0;

                        paginaAtual++; // Só incremente após a verificação, caso contrário, ele não pegará em uma nova página caso tenha dado erro de geração de arquivo no if acima.

                        // Apolices 
                        string conteudoDocsPorPaginaJson = response.Content;
                        // The whole raw response is kept as the page file, and each policy is also
                        // stored on its own below.
                        listaPaginasDePropostasBaixadasAutomaticamente.Add(new CPaginaDePropostasBaixadaAutomaticamente(modelo_final_api.paginaAtual.ToString(), conteudoDocsPorPaginaJson));

                        foreach (Apolice_TokioApolicesResponse apolice in modelo_final_api.data)
                        {
                            // Each policy is serialized again on its own, so its file holds one
                            // policy, not the page.
                            string apoliceJson = CJSON._serializandoObjectToJsonComRestSharp<Apolice_TokioApolicesResponse>(apolice);
                            listaPropostasBaixadasAutomaticamente.Add(new CPropostaBaixadaAutomaticamente(apolice.numApol.ToString(), apolice.numEndos.ToString(), apoliceJson));
                            contApolices++;
                        }

                        // In a do-while, continue jumps to the loop condition, so a good page
                        // skips the retry count and the sleep.
                        continue;
                    }
                    else if(modelo_final_api != null && modelo_final_api.systemException != null) // Válido mesmo com erro pois, é pra gerar o erro no arquivo que indica o que houve.
                    {
                        // Gera Arquivo de Erro referente a página
                        try
                        {
                            // The error entry is named from the current time; it goes to the
                            // policy list, so the per-policy writer saves it.
                            var nomeArquivoTimeOutPagina = "ERRO_" + DateTime.Now.ToString();
                            string jsonReseponseErro = CJSON._serializandoObjectToJsonComRestSharp<CJSON_Tokio_Apolices_Response>(modelo_final_api);
                            listaPropostasBaixadasAutomaticamente.Add(new CPropostaBaixadaAutomaticamente(nomeArquivoTimeOutPagina, jsonReseponseErro));
                        }
                        catch (Exception e) { }
                    }

                    // Three failures in a row on a page move to the next page and count one skip.
                    // The third skip, reached at the ninth failure in a row, ends the call with
                    // false. A good page resets both counts.
                    tentativasPorErro++;
                    if (tentativasPorErro > 2)
                    {
                        tentativasPorErro = 0;
                        tentativasPorTimeOut++;

                        if (tentativasPorTimeOut > 2)
                        {
                            return false;
                        }
                        paginaAtual++;
                    }

                    // Before any good page totalDePaginas is 0; raising it to paginaAtual keeps
                    // the loop retrying. The sleep after this waits 3000 ms per current failure
                    // (3000, then 6000), and only 4 ms per skip once the failure count was reset.
                    if (totalDePaginas < paginaAtual)
                        totalDePaginas = paginaAtual;

                    // Tempo de espera para não excerder o limite de requisições minutos
                    Thread.Sleep(3000 * tentativasPorErro + 4 * tentativasPorTimeOut);
                } while (paginaAtual <= totalDePaginas);


                return true;

            }
            catch (Exception e)
            {
                // Any exception ends paging with false, leaving the lists as far as they were
                // filled.
                return false;
            }
        }

        private bool defineHeadersPadrao()
        {
            try
            {
                // When Service_Key is already present, the dictionary and any token in it are
                // kept.
                if (headers != null && headers.Keys.Contains("Service_Key")) // Evita sobrecarregar a memória em chamadas/clicks repetidos de download. (Na teoria, ao chamar um baixarArquivos através de outro, uma Thread limpa o dicionário.)
                {
                    return true;
                }
                else
                {
                    // A new dictionary drops any old token, which each caller then adds again
                    // after login.
                    headers = new Dictionary<string, string>();
                    string service_key     = getServiceKey(); // Service_Key configurado no arquivo de configurações
                    if (service_key == null || service_key == string.Empty)
                    {
                        // Without a service key the headers stay empty and false is returned;
                        // callers ignore this result.
                        return false;
                    }
                    headers.Add("Service_Key", service_key);

                }
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }

        private string obterTokenDeAcesso()
        {
            try
            {
                defineHeadersPadrao();
                // The stored login and password are sent as the request object, not as a raw body.
                CJSON_Tokio_Login_Request loginRequest = new CJSON_Tokio_Login_Request(_loginServicoDownloadAutomaticoDePropostas, _senhaServicoDownloadAutomaticoDePropostas);
                
                IRestResponse response = CJSON.consumirAPI(_urlServicoDownloadAutomaticoDePropostas_MetodoObterToken, RestSharp.Method.POST, headers, loginRequest, null, 100);
                CJSON_Tokio_Login_Response loginResponse = (CJSON_Tokio_Login_Response)CJSON._deserialized_json_data<CJSON_Tokio_Login_Response>(response.Content);
                // Any failure, including a reply with no data, leads to null, which callers treat
                // as "return false".
                return loginResponse.data.auth_token;
            }
            catch (Exception e)
            {
                return null;
            }
        }

    }
}
