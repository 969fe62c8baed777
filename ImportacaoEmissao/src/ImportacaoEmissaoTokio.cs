/*
 * Imports insurer policy issuance records from XML files, or from JSON files whose name contains
 * "DOC_", into the base class's policy tables. For each file, abrirArquivo loads it into shared
 * state: Arquivo_XML, campos and totalEmissoes for XML, or emissaoTOK for JSON. lerArquivo must
 * run after it on the same file. It resets the per-policy variables and calls the XML or JSON
 * header reader. Each reader skips endorsement records, derives the net premium, formats CPF/CNPJ
 * and the chassis, and then inserts the policy row. The second class overrides every hook to
 * return true or an empty string, so it reads no files itself.
 */
using System;
using System.Linq;
using System.Xml;
using Meldarel.Lib;
using System.Data.SqlClient;
using Meldarel.JSON;
using System.IO;


namespace ImportacaoEmissao
{
    /// <summary>
    /// Tokio reader; it accepts two input formats, chosen by file extension in abrirArquivo and
    /// again in lerArquivo.
    /// </summary>
    public class ImportacaoEmissaoTokio : ImportacaoEmissao
    {

        /// <summary>
        /// Holds the JSON document that abrirArquivo deserialized, for lerArquivo and the JSON
        /// readers to use. fecharArquivo does not clear it; it is replaced when the next JSON file
        /// opens.
        /// </summary>
        private Apolice_TokioApolicesResponse emissaoTOK;

        public ImportacaoEmissaoTokio
        (
            string connectionString,
            CSeguradora seguradora,
            bool _ProcuraArquivoPorExtensao,
            string mascaraArquivos,
            string ExtensaoArquivo1,
            string ExtensaoArquivo2,
            string ExtensaoArquivo3,
            bool ProcuraArquivoDigitalPorExtensao,
            string mascaraArquivosApolicesDigitais,
            bool UmaPropostaPorArquivo,
            bool calcularPremioTotal,
            bool semInfoParcelas,
            ImportacaoEmissao.Premio validaPremioTotalOuPremioLiq,
            string usuario,
            string ExtensaoArquivoDigital1 = "",
            string ExtensaoArquivoDigital2 = ""
        )
            : 
            base(
                connectionString, seguradora, _ProcuraArquivoPorExtensao,
                mascaraArquivos, ExtensaoArquivo1, ExtensaoArquivo2, ExtensaoArquivo3,
                ProcuraArquivoDigitalPorExtensao, mascaraArquivosApolicesDigitais,
                UmaPropostaPorArquivo, calcularPremioTotal, semInfoParcelas,
                validaPremioTotalOuPremioLiq, usuario,
                ExtensaoArquivoDigital1, ExtensaoArquivoDigital2
                , ""
                )
        {
            // Without an extension search the mask is the only way to find files, so an empty mask
            // stops construction.
            if (!_ProcuraArquivoPorExtensao && mascaraArquivos.Equals(""))
            {
                throw new Exception("Máscara de arquivos de emissão a serem importados não informada.");

            }
            // Element that wraps each policy: abrirArquivo requires it as the root's first child,
            // and lerArquivo iterates every element with this name.
            NoDocumentoXml = "PropostaApoliceEndosso";
            
        }


        /// <summary>
        /// No conversion step; files are read as they arrive.
        /// </summary>
        public override bool converterArquivos()
        {
            return true;
        }


        protected override bool Converter_Apolices_Digitais()
        {
            return true;
        }

        /// <summary>
        /// A digital policy file name is accepted only when
        /// Ignora_Nomenclatura_ArquivosDigitaisEDIWEB returns true for it.
        /// </summary>
        protected override bool Valida_Nomenclatura_ArquivoApoliceDigital(string NomeArq)
        {
            if (!Ignora_Nomenclatura_ArquivosDigitaisEDIWEB(NomeArq))
            {
                return false;
            }
            return true;

        }
        protected override bool abrirArquivo(string NomeArquivo)
        {
                       
            // Upper-casing makes the extension check case-insensitive, so "a.xml" and "A.XML" both
            // match.
            if (NomeArquivo.ToUpper().EndsWith(".XML"))
            {
                
                try
                {
                    Arquivo_XML = new XmlDocument();
                    // With no resolver, external entities and DTD references are not fetched while
                    // loading.
                    Arquivo_XML.XmlResolver = null;
                    Arquivo_XML.Load(NomeArquivo);
                    // Only the first child is checked, so a file that starts with another element
                    // is refused. A root with no children makes ChildNodes[0] null, which throws
                    // and is caught below as a refusal.
                    if (Arquivo_XML.DocumentElement.ChildNodes[0].Name != NoDocumentoXml)
                    {
                        return false;
                    }
                    campos = Arquivo_XML.GetElementsByTagName(NoDocumentoXml);
                    // For XML the count is assigned from the matching nodes; for JSON it is
                    // incremented once per file.
                    totalEmissoes = campos.Count;
                }
                catch
                {
                    return false;
                }
            }
            else if (NomeArquivo.ToUpper().Contains("DOC_") && NomeArquivo.ToUpper().EndsWith(".JSON"))
            {
                try
                {
                    // Counted before deserialization, so a JSON file that fails to open still adds
                    // one emission.
                    totalEmissoes++;

                    emissaoTOK = CJSON._deserialized_json_data_from_file<Apolice_TokioApolicesResponse>(NomeArquivo);
                    if (emissaoTOK == null)
                    {
                        // Takes the text before the first underscore of the file name in
                        // nome_arquivo as the proposal number for the error log. A name with no
                        // underscore makes Substring throw, and the catch below handles it the
                        // same way.
                        apoe_num_seg = Path.GetFileName(nome_arquivo).Substring(0, Path.GetFileName(nome_arquivo).IndexOf("_"));
                        throw new Exception("Arquivo vazio.");
                    }

                }
                catch (Exception ex)
                {
                    // Every open failure is logged, then the file is moved to the download-errors
                    // subfolder. A failed move is swallowed so the method still returns false.
                    registrarErro(dsDataset, "Falha no serviço Tokio de recuperação de emissão. Não foi possível abrir o arquivo."
                    , ex.Message
                    , null);
                    try{
                        cTelveTro.moverArquivoDeImportacaoParaSubpastaERROS_DOWNLOADS(NomeArquivo);
                    }
                    catch{
                    }

                    return false;
                }

            }
            else
            {
                // Any other extension, and JSON files without "DOC_" in the name, are refused.
                return false;
            }
            

            return true;
        }



        protected override bool lerArquivo(string NomeArq)
        {
            // Counter of policies not imported, reset for each file.
            _AuxQtdEmissoesNaoImportadas = 0;

            if (NomeArq.ToUpper().EndsWith(".XML"))
            {
                // Each policy node is handled on its own; an exception from one is logged with the
                // policy number reached so far, and the loop goes on.
                foreach (XmlNode n in Arquivo_XML.GetElementsByTagName(NoDocumentoXml))
                {
                    try
                    {
                        Inicializa_variaveis();
                        Atualiza_Variaveis_Capa_Apolice_TOKIOXML(n);
                    }
                    catch (Exception e)
                    {
                        registrarErro(dsDataset, "Não foi possível ler a apólice " + apoe_num_apolice + ".", e.Message, null);
                    }
                }
            }
            else if (NomeArq.ToUpper().EndsWith(".JSON"))
            {
                // A JSON document with no policy number is skipped silently but still marked as
                // fully read.
                if (emissaoTOK.numApol != null && emissaoTOK.numApol != "")
                {

                    // The reader uses only DadosGerais[0], so several entries are refused. An
                    // empty list passes this check and then fails on the index inside the reader,
                    // which logs it.
                    if (emissaoTOK.DadosGerais.Count() > 1)
                    {
                        registrarErro(dsDataset, "Existe mais de um item na lista DadosGerais.", "", null);
                        return false;
                    }
                    try
                    {
                        Inicializa_variaveis();
                        Atualiza_Variaveis_Capa_Apolice_TOKIOJSON();
                    }
                    catch (Exception e)
                    {
                        registrarErro(dsDataset, "Não foi possível ler a apólice " + apoe_num_apolice + ".", e.Message, null);
                    }
                }

            }

            // Set and returned true even when individual policies failed; the only false result
            // comes from the multi-DadosGerais check.
            FlagLeituraCompletaArq = true;
            return true;
        }

        /// <summary>
        /// Records that are not issued, are endorsements or are cancelled return false without
        /// logging and are not counted. A missing element throws, reaches the final catch, and is
        /// logged and counted.
        /// </summary>
        private bool Atualiza_Variaveis_Capa_Apolice_TOKIOXML(XmlNode xnApolice)
        {
            try
            {
                if (xnApolice["DadosSeguro"] == null)
                {
                    registrarErro(dsDataset, "Nó <DadosSeguro> não existe, logo não é possível checar informações como ramo, status do documento, cancelamento, endosso...", "", null);
                    return false;
                }

                // Ramo "312" or "31" counts as auto, and the raw code is kept in
                // ramoLidoDoArquivo.
                FlagEhRamoAuto = (xnApolice["DadosSeguro"]["Ramo"].InnerText == "312" || xnApolice["DadosSeguro"]["Ramo"].InnerText == "31");
                
                ramoLidoDoArquivo = xnApolice["DadosSeguro"]["Ramo"].InnerText;

                if (xnApolice["DadosSeguro"]["StatusProposta"].InnerText.ToUpper() != "EMITIDA")
                {
                    return false;
                }

                if (xnApolice["DadosSeguro"]["numEndosso"].InnerText != "")
                {
                    return false;
                }

                // StatusProposta is already EMITIDA here, so the record is dropped only when
                // StatusApoliceEndosso is exactly "CANCELADA"; unlike the status check above, this
                // comparison is case-sensitive.
                if (xnApolice["DadosSeguro"]["StatusProposta"].InnerText.ToUpper() == "EMITIDA" && xnApolice["DadosSeguro"]["StatusApoliceEndosso"].InnerText == "CANCELADA")
                {
                    return false;
                }

                apoe_num_apolice = xnApolice["DadosSeguro"]["numApoIice"].InnerText.Trim();
                cliente = xnApolice["DadosSegurado"]["nome"].InnerText.Trim();
                // Longer names are cut to their first 49 characters: a 60-character name becomes
                // 49, while a name of exactly 50 is kept whole.
                if (cliente.Length > 50)
                {
                    cliente = cliente.Substring(0, 49);
                }
                nome = cliente;
                // The proposal number doubles as proposta_porto_codigo_interno.
                apoe_num_seg = xnApolice["DadosSeguro"]["NumProposta"].InnerText.Trim();
                proposta_porto_codigo_interno = apoe_num_seg;

                apoe_dt_emissao = xnApolice["DadosSeguro"]["dtEmissaoApolice"].InnerText; // lido de forma "normalizada"
                apoe_vigencia_desde = xnApolice["DadosSeguro"]["dtInicioVigenciaApolice"].InnerText; // lido de forma "normalizada"
                apoe_vigencia_ate = xnApolice["DadosSeguro"]["dtFimVigenciaApolice"].InnerText; // lido de forma "normalizada"

                XmlNodeList nItens = xnApolice["Itens"].GetElementsByTagName("Item");
                tot_itens = nItens.Count.ToString();

                // Billing text containing "SEM DADOS" in any case switches the source to the
                // Parcelas element. If Parcelas is missing or empty, tparc and the premium keep
                // the values from Inicializa_variaveis, and the cover fallback below may still
                // fill the premium.
                if (xnApolice["Cobranca"].InnerText.Trim().ToUpper().Contains("SEM DADOS"))
                {
                    //se Cobranca for Sem dados pegar no xml "Parcelas"
                    if (xnApolice["Parcelas"] != null && xnApolice["Parcelas"].HasChildNodes)
                    {
                        // The installment count is the number of child nodes of Parcelas.
                        tparc = xnApolice["Parcelas"].ChildNodes.Count;
                        if (!atualiza_Variaveis_Cobranca_a_partir_DadosParcelas_Apolice_TOKIOXML(xnApolice["Parcelas"]))
                        {
                            registrarErro(dsDataset,"Não há dados de cobrança na apólice, como o prêmio líquido e quantidade de parcelas.", "", null);
                            _AuxQtdEmissoesNaoImportadas++;
                            return false;
                        }
                    }
                }
                else
                {
                    tparc = Int32.Parse(xnApolice["Cobranca"]["qtdeParcelas"].InnerText.Trim());
                    apoe_idx_premio = xnApolice["Cobranca"]["vlrPremioLiquidoTotal"].InnerText.Trim() != "" ? Convert.ToDouble(xnApolice["Cobranca"]["vlrPremioLiquidoTotal"].InnerText.Trim()) - Convert.ToDouble(xnApolice["Cobranca"]["vlrJuros"].InnerText.Trim()) : Convert.ToDouble(0);
                }

                
                // Indexing by name picks the first Item element, so this fallback sums
                // vlrPremioLiquido from that item's covers only.
                if (apoe_idx_premio == 0 && xnApolice["Itens"]["Item"]["Coberturas"] != null)
                {
                    //Obtem das coberturas do primeiro item caso o premio continue 0
                    XmlNodeList nCoberturas = xnApolice["Itens"]["Item"]["Coberturas"].GetElementsByTagName("Cobertura");
                    foreach (XmlNode n in nCoberturas)
                    {
                        apoe_idx_premio += Convert.ToDouble(n["vlrPremioLiquido"].InnerText);
                    }
                }

                
                // Leading zeros are stripped first, but the CPF/CNPJ choice rests on the length of
                // the value as given. For example, "00012345678" becomes "12345678" and is padded back to
                // "000123456-78". A 14-digit "12345678000199" pads to 15 and becomes
                // "012345678/0001-99".
                cpf_cnpj = xnApolice["DadosSegurado"]["CPFCnpj"].InnerText.Trim().TrimStart('0');
                if (xnApolice["DadosSegurado"]["CPFCnpj"].InnerText.Trim().Length <= 11)
                {
                    cpf_cnpj = cpf_cnpj.PadLeft(11, '0');
                    cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 2) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
                }
                else
                {
                    cpf_cnpj = cpf_cnpj.PadLeft(15, '0');
                    this.cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 6) + "/" + cpf_cnpj.Substring(cpf_cnpj.Length - 6, 4) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
                }


                //caso seja auto pegar chassi
                if (FlagEhRamoAuto && xnApolice["Itens"]["Item"]["DadosSeguroAutomovel"] != null)
                {
                    // A missing chassi element makes InnerText throw, and campo10 falls back to
                    // empty.
                    try
                    {
                        campo10 = xnApolice["Itens"]["Item"]["DadosSeguroAutomovel"]["chassi"].InnerText.Trim();
                    }
                    catch
                    {
                        campo10 = "";
                    }
                    
                }



                // Atualiza_Apolices_DataTable runs only after the row is inserted, and only when
                // _calcularPremioTotal is set.
                Insere_Apolices_DataTable();
                if (_calcularPremioTotal)
                {
                    Atualiza_Apolices_DataTable();
                }

            }
            catch (Exception e)
            {
                // Any unexpected error, such as a missing element or unparsable number, is logged
                // and counted as not imported.
                registrarErro(dsDataset, "Não foi possível ler os dados da Emissão", e.Message, null);
                _AuxQtdEmissoesNaoImportadas++;
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds each installment's vlrPremioLiquido to apoe_idx_premio rather than resetting it;
        /// e.g. 100, 100 and 100.5 add 300.5. A missing element or bad number returns false, with
        /// the partial sum already added.
        /// </summary>
        private bool atualiza_Variaveis_Cobranca_a_partir_DadosParcelas_Apolice_TOKIOXML(XmlNode xnParcelas)
        {
            try
            {
                foreach (XmlNode n in xnParcelas.ChildNodes)
                {
                    apoe_idx_premio += Convert.ToDouble(n["vlrPremioLiquido"].InnerText);
                }
                return true;
            }
            catch
            {
                return false;
            }
            
            

        }


        /// <summary>
        /// Reads only DadosGerais[0]. Here only branch 312 counts as auto, and endorsements are the
        /// only records filtered.
        /// </summary>
        private bool Atualiza_Variaveis_Capa_Apolice_TOKIOJSON()
        {
            try
            {

                FlagEhRamoAuto = (emissaoTOK.ramoPrincipal == 312);

                ramoLidoDoArquivo = emissaoTOK.ramoPrincipal.ToString();

                if (emissaoTOK.DadosGerais[0].tpProp == "ENDOSSO")
                {
                    return false;
                }

    
                apoe_num_apolice = emissaoTOK.numApol;
                cliente = emissaoTOK.DadosSegurado.nome;
                if (cliente.Length > 50)
                {
                    cliente = cliente.Substring(0, 49);
                }
                nome = cliente;
                apoe_num_seg = emissaoTOK.numProp.ToString();
                proposta_porto_codigo_interno = apoe_num_seg;

                // Timestamps are converted by cTelveTro and formatted day/month/year;
                // DateTime.ToString swaps "/" for the culture's date separator.
                apoe_dt_emissao = cTelveTro.converteTimestampParaDateTime(emissaoTOK.DadosGerais[0].dtEmis).ToString("dd/MM/yyyy");
                apoe_vigencia_desde = cTelveTro.converteTimestampParaDateTime(emissaoTOK.DadosGerais[0].dtInicioVig).ToString("dd/MM/yyyy");
                apoe_vigencia_ate = cTelveTro.converteTimestampParaDateTime(emissaoTOK.DadosGerais[0].dtTeminoVig).ToString("dd/MM/yyyy");

                // A null Auto list throws here and is caught as a read failure.
                tot_itens = emissaoTOK.Auto.Count().ToString();

                // All three of qtdParc, premioLiq and premioTot must be non-zero. If they are, the
                // premium is premioLiq rounded to cents minus the unrounded interest: 1234.567 and
                // 34.5 give 1234.57 - 34.5 = 1200.07.
                if ((emissaoTOK.DadosGerais[0].qtdParc != 0) && (emissaoTOK.DadosGerais[0].premioLiq != 0) && (emissaoTOK.DadosGerais[0].premioTot != 0))
                {
                    tparc = emissaoTOK.DadosGerais[0].qtdParc;
                    if (emissaoTOK.DadosGerais[0].premioLiq != 0)
                    {
                        apoe_idx_premio = Math.Round(emissaoTOK.DadosGerais[0].premioLiq, 2) - emissaoTOK.DadosGerais[0].juros;
                    }
                }
                else if ((emissaoTOK.IDadosParcelaPremioEComissao != null) && (emissaoTOK.IDadosParcelaPremioEComissao.Count() > 0))
                {
                    
                    // The installment count is the number of installment entries.
                    tparc = emissaoTOK.IDadosParcelaPremioEComissao.Count();

                    if (!atualiza_Variaveis_Cobranca_a_partir_DadosParcelas_Apolice_TOKIOJSON())
                    {
                        registrarErro(dsDataset, "Não há dados de cobrança na apólice, como o prêmio líquido e quantidade de parcelas.", "", null);
                        _AuxQtdEmissoesNaoImportadas++;
                        return false;
                    }
                }


                

                // The gate looks at the first Auto's first DadosRamo, but the sum adds
                // premioCobertura over every Auto, every DadosRamo and every cover. A null cover
                // list in a later DadosRamo throws and is caught by the outer handler.
                if (apoe_idx_premio == 0 && emissaoTOK.Auto[0].DadosRamo[0].IDadosCoberturasRamoItem != null)
                {
                    //Soma o premio das coberturas caso o premio continue 0
                    foreach (Auto_TokioApolicesResponse auto in emissaoTOK.Auto)
                    {
                        foreach (DadosRamo_TokioApolicesResponse ramo in auto.DadosRamo)
                        {
                            foreach (DadosCoberturasRamoItem_TokioApolicesResponse cobertura in ramo.IDadosCoberturasRamoItem)
                            {
                                apoe_idx_premio += cobertura.premioCobertura;
                            }
                        }
                    }
                }
                 

                // The insured's person type decides between CPF and CNPJ, as in the proposal import.
                cpf_cnpj = emissaoTOK.DadosSegurado.CNPJCPF.ToString();
                // Unlike the XML path, leading zeros are not stripped. For example, 12345678901
                // with type "F" becomes "123456789-01"; any other type pads to 15 digits and takes
                // the CNPJ layout.
                if (emissaoTOK.DadosSegurado.tpPessoa == "F")
                {
                    cpf_cnpj = cpf_cnpj.PadLeft(11, '0');
                    cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 2) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
                }
                else
                {
                    cpf_cnpj = cpf_cnpj.PadLeft(15, '0');
                    this.cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 6) + "/" + cpf_cnpj.Substring(cpf_cnpj.Length - 6, 4) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
                }


                //caso seja auto pegar chassi
                if (FlagEhRamoAuto && emissaoTOK.Auto != null)
                {
                    try
                    {
                        // An empty Auto list makes the index throw, and campo10 is left empty.
                        campo10 = emissaoTOK.Auto[0].chassi;
                    }
                    catch
                    {
                        campo10 = "";
                    }

                }


                Insere_Apolices_DataTable();
                if (_calcularPremioTotal)
                {
                    Atualiza_Apolices_DataTable();
                }

            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Não foi possível ler os dados da Emissão", e.Message, null);
                _AuxQtdEmissoesNaoImportadas++;
                return false;
            }

            return true;
        }


        /// <summary>
        /// Adds each installment's premioLiq to apoe_idx_premio; a conversion failure returns
        /// false, with the partial sum already added.
        /// </summary>
        private bool atualiza_Variaveis_Cobranca_a_partir_DadosParcelas_Apolice_TOKIOJSON()
        {
            try
            {
                
                foreach (var n in emissaoTOK.IDadosParcelaPremioEComissao)
                {
                    apoe_idx_premio += Convert.ToDouble(n.premioLiq);
                }
                return true;
            }
            catch
            {
                return false;
            }
            
            

        }

        /// <summary>
        /// No insurer-specific adjustment is applied.
        /// </summary>
        protected override bool Trata_Diferenca_Especifica_Seguradora()
        {

            return true;
        }
        /// <summary>
        /// Only the XML document is released; the returned text names the file mask.
        /// </summary>
        protected override string fecharArquivo()
        {
            Arquivo_XML = null;
            return "Importação de Emissão Tókio - Fechar Arq: " + MascaraArquivos;
        }

    }

    /// <summary>
    /// Every override returns true or an empty string, so this class adds no file reading or
    /// conversion of its own. Its constructor also skips the empty-mask check.
    /// </summary>
    public class ImportacaoSomenteApolicesDigitaisEdiweb : ImportacaoEmissao
    {

        public ImportacaoSomenteApolicesDigitaisEdiweb
        (
            string connectionString,
            CSeguradora seguradora,
            bool _ProcuraArquivoPorExtensao,
            string mascaraArquivos,
            string ExtensaoArquivo1,
            string ExtensaoArquivo2,
            string ExtensaoArquivo3,
            bool ProcuraArquivoDigitalPorExtensao,
            string mascaraArquivosApolicesDigitais,
            bool UmaPropostaPorArquivo,
            bool calcularPremioTotal,
            bool semInfoParcelas,
            ImportacaoEmissao.Premio validaPremioTotalOuPremioLiq,
            string usuario,
            string ExtensaoArquivoDigital1,
            string ExtensaoArquivoDigital2
            )
            : 
            base(
                connectionString, seguradora, _ProcuraArquivoPorExtensao,
                mascaraArquivos, ExtensaoArquivo1, ExtensaoArquivo2, ExtensaoArquivo3,
                ProcuraArquivoDigitalPorExtensao, mascaraArquivosApolicesDigitais,
                UmaPropostaPorArquivo, calcularPremioTotal, semInfoParcelas,
                validaPremioTotalOuPremioLiq, usuario,
                ExtensaoArquivoDigital1, ExtensaoArquivoDigital2
                , ""
                )
        {
        }


        public override bool converterArquivos()
        {
            return true;
        }


        protected override bool Converter_Apolices_Digitais()
        {
            return true;
        }


        /// <summary>
        /// Accepts every digital policy file name, with no call to
        /// Ignora_Nomenclatura_ArquivosDigitaisEDIWEB.
        /// </summary>
        protected override bool Valida_Nomenclatura_ArquivoApoliceDigital(string NomeArq)
        {
            return true;
        }
        protected override bool abrirArquivo(string NomeArquivo)
        {
            return true;
        }



        /// <summary>
        /// Nothing is read, so no policy rows are inserted here.
        /// </summary>
        protected override bool lerArquivo(string NomeArq)
        {
            return true;
        }
       


        protected override bool Trata_Diferenca_Especifica_Seguradora()
        {

            return true;
        }
        /// <summary>
        /// Returns an empty close message because no file is held open.
        /// </summary>
        protected override string fecharArquivo()
        {

            return "";
        }

    }
}
