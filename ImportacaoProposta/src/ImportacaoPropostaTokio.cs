/*
 * Imports an insurer's automobile proposals into the base importer's dataset. The input is either
 * an XML file holding one or more PropostaApoliceEndosso elements, or a JSON file whose name
 * contains DOC_. The base class drives the cycle: abrirArquivo parses the file and sets
 * totalPropostas, lerArquivo is called once per proposal, and fecharArquivo releases the XML
 * document. Each format runs the same chain: insured party first, then the policy header. The
 * header step filters out non-auto, cancelled and endorsement entries, then reads billing, broker,
 * installments and items with their coverages. Last, it reconciles the premium totals and the IOF
 * percentage before inserting the policy row. All parsing state lives in inherited fields shared
 * by these methods, so later steps depend on values set by earlier ones.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading;
using Meldarel.JSON;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;
using System.Xml;

namespace ImportacaoProposta
{
    /// <summary>
    /// Importer for one insurer's proposal files. It overrides the base file hooks and fills the
    /// inherited client, policy, item, coverage and installment fields through the base
    /// Insere_/Inclui_ helpers.
    /// </summary>
    public class ImportacaoPropostaTokio : ImportacaoProposta
    {
        /// <summary>
        /// Parsed XML input. It is replaced on every XML open and set to null by fecharArquivo.
        /// </summary>
        protected XmlDocument xdDocArquivo;
        /// <summary>
        /// Every proposal element found in the current XML document. lerArquivo picks one of them
        /// per call through indiceProposta.
        /// </summary>
        protected XmlNodeList xnList;
        /// <summary>
        /// Deserialized JSON proposal. The JSON readers dereference it without checking, so they
        /// rely on abrirArquivo having succeeded for the same file.
        /// </summary>
        private Apolice_TokioApolicesResponse propostaTOK;
        /// <summary>
        /// Element name used both to validate the first child of the XML root and to collect the
        /// proposal nodes.
        /// </summary>
        private string _NoDocumento;
        /// <summary>
        /// Deductible of the current XML vehicle, read from vrFranquia. pegaDadosCoberturas applies
        /// it to coverages 17 and 63.
        /// </summary>
        private double _franquia_casco = 0;
        /// <summary>
        /// Renewal data read by the header methods and copied into every item by the item loops.
        /// The item loops use it only when apoe_renovacao is "S", and the same branch that sets "S"
        /// clears these two fields first.
        /// </summary>
        private string SeguradoraAnterior;
        private string NumApoliceAnterior;

        protected string NoDocumento
        {
            get { return _NoDocumento; }
            set { _NoDocumento = value; }
        }
        /// <summary>
        /// Passes every argument to the base constructor, except that a literal takes the place of
        /// the mascaraArquivo argument.
        /// </summary>
        public ImportacaoPropostaTokio(string connectionString, CSeguradora seguradora, CRamo ramo, string mascaraArquivo, string MascaraArquivoPDF, bool UmaPropostaPorArquivo, bool ExcluirArquivo, bool criticaCancelada, string usuario, bool importarObservacao, bool importarInterno, bool atualizaDadosCliente = true)
            : base(connectionString, seguradora, ramo, @"", MascaraArquivoPDF, UmaPropostaPorArquivo, ExcluirArquivo, criticaCancelada, usuario, importarObservacao, importarInterno, atualizaDadosCliente)
        {
            // Fixes the element name that abrirArquivo uses to recognize and collect proposals.
            NoDocumento = "PropostaApoliceEndosso";
        }

        /// <summary>
        /// Chooses the parser by file extension, compared case-insensitively through ToUpper.
        /// Returns false for any other file name and for any parse failure. The JSON branch also
        /// requires DOC_ in the name, so for example x.json is rejected while DOC_1.json is
        /// accepted.
        /// </summary>
        protected override bool abrirArquivo(string NomeArquivo)
        {
            if (NomeArquivo.ToUpper().EndsWith(".XML"))
            {
                try
                {
                    // A fresh document is built on every call, so nodes from a previously opened
                    // file are never indexed.
                    xdDocArquivo = new XmlDocument();
                    xdDocArquivo.Load(NomeArquivo);
                    // Only the first child of the root is checked. A root whose first child has
                    // another name is rejected even if proposal elements appear later. A root with
                    // no children makes ChildNodes[0] null; the resulting exception is caught and
                    // the method returns false.
                    if (xdDocArquivo.DocumentElement.ChildNodes[0].Name != NoDocumento)
                        return false;
                    // GetElementsByTagName searches every descendant, so proposal elements are
                    // collected at any depth below the root.
                    xnList = xdDocArquivo.GetElementsByTagName(NoDocumento);
                    // Tells the base loop how many times to call lerArquivo for this file.
                    totalPropostas = xnList.Count;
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
                    // A JSON file always counts as one proposal. The counter is incremented rather
                    // than assigned, so its value after this line depends on what it held before
                    // the call.
                    totalPropostas++;
                    propostaTOK = CJSON._deserialized_json_data_from_file<Apolice_TokioApolicesResponse>(NomeArquivo);
                    // A null deserialization result is treated as an empty file. Before throwing,
                    // apoe_num_seg is set to the part of the file name before the first underscore
                    // so the error can be tied to a proposal number. For example, 12345_DOC_a.json
                    // gives 12345. If the name has no underscore, Substring throws instead; that
                    // exception is caught here too.
                    if (propostaTOK is null)
                    {
                        apoe_num_seg = System.IO.Path.GetFileName(nome_arquivo).Substring(0, System.IO.Path.GetFileName(nome_arquivo).IndexOf("_"));
                        throw new Exception("Arquivo vazio.");
                    }
                }
                catch (Exception ex)
                {
                    // The error is recorded in the dataset and the file is moved to the error
                    // subfolder. Failures of the move are swallowed so the method still returns
                    // false.
                    registrarErro(dsDataset, "Falha no serviço Tokio de recuperação de proposta. Não foi possível abrir o arquivo.", ex.Message);
                    try
                    {
                        cTelveTro.moverArquivoDeImportacaoParaSubpastaERROS_DOWNLOADS(NomeArquivo);

                    }
                    catch { }
                    return false;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads one proposal. The insured party is loaded before the header, and a false result
        /// from either step stops the import of that proposal. Exceptions from the helpers are
        /// rethrown with their message.
        /// </summary>
        protected override bool lerArquivo(string nomeArquivo)
        {
            if (nomeArquivo.ToUpper().EndsWith(".XML"))
            {
                // Only the proposal at position indiceProposta of xnList is read on each call, and the base
                // class moves through the totalPropostas entries.
                int i = indiceProposta;

                try
                {
                    // pegaDadosSegurado inserts the client row before pegaDadosCapaApolice decides
                    // whether the proposal is accepted.
                    if (!pegaDadosSegurado(xnList[i]))
                        return false;
                    if (!pegaDadosCapaApolice(xnList[i]))
                        return false;

                    return true;
                }
                catch (Exception ex)
                {
                    throw new Exception(ex.Message);
                }
            }
            else if (nomeArquivo.ToUpper().EndsWith(".JSON"))
            {
                try
                {
                    // JSON proposals read the single deserialized object, so there is no per-index
                    // selection as in the XML branch.
                    if (!pegaDadosSeguradoJSON())
                        return false;

                    if (!pegaDadosCapaApoliceJSON())
                        return false;

                    return true;
                }
                catch (Exception ex)
                {
                    // JSON errors get a prefix naming the format, so logged messages show which
                    // parser failed.
                    throw new Exception($"Não foi possível ler o arquivo de importação (formato JSON). Erro: {ex.Message}");
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Releases only the XML document; propostaTOK keeps the last JSON proposal until the next
        /// JSON file is opened. Returns a log line built from MascaraArquivos.
        /// </summary>
        protected override string fecharArquivo()
        {
            xdDocArquivo = null;
            return "Importação de Proposta Tokio Marine - Fechar Arq: " + MascaraArquivos;
        }


        /// <summary>
        /// Returns true without doing anything, so the base's update step has no effect for this
        /// importer.
        /// </summary>
        protected override bool AtualizaApolice_BD()
        {
            return true;
        }

        /// <summary>
        /// Loads every Parcela into dtParcelas on an all-or-nothing basis. The loop stops at the
        /// first installment with an unparsable number, value or date, a 01/01/0001 date, a zero
        /// number or a zero value. The method also fails when fewer rows were read than tparc,
        /// which pegaDadosCobranca sets earlier. On failure dtParcelas is emptied and false is
        /// returned, so pegaDadosCapaApolice falls back to pegaDadosParcelas.
        /// </summary>
        private bool pegaDadosParcelasTodas(XmlNode xnClienteProposta)
        {
            bool ret;
            int itermParcelas = 0;
            DateTime dtVencimentoParcela = new DateTime();
            XmlNodeList arraynParcelas;

            try
            {
                ret = true;

                // Without a Parcelas node the count stays at 0, so any positive tparc makes the
                // method fail.
                if (xnClienteProposta["Parcelas"] != null)
                {
                    arraynParcelas = xnClienteProposta["Parcelas"].GetElementsByTagName("Parcela");
                    foreach (XmlNode DadosParcela in arraynParcelas)
                    {
                        // The due date is kept as the raw text. It is only validated, after
                        // trimming, by the dd/MM/yyyy parse below.
                        apoepar_dt_venc = DadosParcela["dtVencimento"].InnerText;

                        // numParcela and vlrPremioTotal are parsed with the current culture's
                        // number format. The date is parsed with the invariant culture.
                        if (!int.TryParse(DadosParcela["numParcela"].InnerText, out apoepar_num_parcela)
                            || !double.TryParse(DadosParcela["vlrPremioTotal"].InnerText, out apoepar_valor)
                            || !DateTime.TryParseExact(apoepar_dt_venc.Trim(), "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtVencimentoParcela)
                            || apoepar_dt_venc == "01/01/0001" || apoepar_num_parcela == 0 || apoepar_valor == 0)
                        {
                            ret = false;
                            break;
                        }

                        // Rows are added one at a time, so a later failure would leave the earlier
                        // rows behind. This is why the table is emptied when the method fails.
                        Inclui_Parcelas_Dataset(apoepar_num_parcela, apoepar_dt_venc, apoepar_valor);

                        itermParcelas++;
                    }
                }

                // More installments than tparc are accepted; fewer are not. Example: tparc = 4 and
                // three valid Parcela nodes gives 4 > 3, so the method fails and dtParcelas is
                // cleared.
                if (tparc > itermParcelas)
                {
                    ret = false;

                }
                if (!ret)
                {
                    Esvazia_Datatable(dsDataset.Tables["dtParcelas"]);
                    return false;
                }
                return true;
            }
            catch (Exception err)
            {
                throw new Exception("Não foi possível ler os dados. Erro no método pegaDadosParcelasTodas(). " + err.Message);
            }
        }


        /// <summary>
        /// Fallback used when the full installment load fails. It adds no rows; it only copies the
        /// date and vlrPremioTotal of the first two Parcela nodes into scalar fields. Later
        /// installments are skipped by the break. It returns true or throws, so the fallback
        /// condition in pegaDadosCapaApolice never returns false by itself. A missing Parcelas node
        /// surfaces as a wrapped exception.
        /// </summary>
        private bool pegaDadosParcelas(XmlNode xnClienteProposta)
        {
            int i;

            try
            {
                i = 0;
                // This local list hides the class field of the same name only inside this method.
                XmlNodeList xnList = xnClienteProposta["Parcelas"].GetElementsByTagName("Parcela");

                foreach (XmlNode xnItem in xnList)
                {
                    // i counts the nodes already handled: index 0 fills the first-installment
                    // fields, index 1 fills the second.
                    if (i == 0)
                    {
                        apoepar_dt_venc = xnItem["dtVencimento"].InnerText;
                        apoepar_valor_pri = Convert.ToDouble(xnItem["vlrPremioTotal"].InnerText);
                    }

                    else if (i == 1)
                    {
                        apoepar_dt_segunda = xnItem["dtVencimento"].InnerText;
                        apoepar_valor_segunda = Convert.ToDouble(xnItem["vlrPremioTotal"].InnerText);
                    }
                    else
                    {
                        break;
                    }

                    i++;
                }

                return true;
            }
            catch (Exception err)
            {
                throw new Exception("Não foi possível ler os dados das parcelas. Erro: " + err.Message);
            }
        }

        /// <summary>
        /// pega dados de cobertura do xml e insere na datatable dtCobertura
        /// </summary>
        protected virtual bool pegaDadosCoberturas(XmlNode xnClienteItem)
        {
            // Each Cobertura becomes a "C" row. The row carries the code mapped by
            // deParaCobertura, the insured amount, and the premium net of interest
            // (vlrPremioLiquido minus vlrJuros). The same figures are added to the item totals.
            // Example: premium 500 and interest 20 record 480. Without a Coberturas node, a single
            // placeholder row carries the whole policy net premium instead. The method is virtual,
            // so subclasses can replace this mapping.
            string CDCOB = "", DSCOB = "";
            int CODIGO_COB;
            double FRANQCOB, PCBONUS = 0;

            try
            {
                PCBONUS = 0;
                // Every item is marked comprehensive whatever its coverages are.
                tipo_cobert = "COMPREENSIVA";
                FRANQCOB = 0;

                if (xnClienteItem["Coberturas"] != null)
                {
                    XmlNodeList xnList = xnClienteItem["Coberturas"].GetElementsByTagName("Cobertura");

                    foreach (XmlNode xnItemCob in xnList)
                    {
                        CDCOB = xnItemCob["cdCobertura"].InnerText;
                        DSCOB = xnItemCob["dsCobertura"].InnerText;

                        // Coverages 17 and 63 take their deductible from the vehicle's vrFranquia.
                        // That value is read in pegaDadosItens before this method runs, so the
                        // order of those calls matters.
                        if (CDCOB == "17" || CDCOB == "63")
                        {
                            FRANQCOB = _franquia_casco;
                        }
                        else
                        {
                            FRANQCOB = 0;
                        }

                        // Codes outside the mapping table are recorded as -1.
                        CODIGO_COB = deParaCobertura(CDCOB);

                        // Any description containing Danos Morais is normalized to exactly that
                        // text. For example, RCF-V Danos Morais becomes Danos Morais.
                        if (DSCOB.Contains("Danos Morais"))
                        {
                            DSCOB = "Danos Morais";
                        }

                        // A false result from either base helper aborts the whole item, and
                        // pegaDadosItens then returns false for the proposal.
                        if (!Inclui_Coberturas_Dataset(CODIGO_COB, DSCOB, "C", "31", Convert.ToDouble(xnItemCob["vlrImportanciaSegurada"].InnerText), Convert.ToDouble(xnItemCob["vlrPremioLiquido"].InnerText) - Convert.ToDouble(xnItemCob["vlrJuros"].InnerText),
                                FRANQCOB, "", PCBONUS
                                , 0, false, ""))
                            return false;

                        if (!Incrementa_Totais_Item(
                        Convert.ToDouble(xnItemCob["vlrPremioLiquido"].InnerText) - Convert.ToDouble(xnItemCob["vlrJuros"].InnerText), FRANQCOB, Convert.ToDouble(xnItemCob["vlrImportanciaSegurada"].InnerText)))
                            return false;
                    }
                }
                else
                {
                    // In this branch FRANQCOB is still the 0 set above, so the placeholder row
                    // always carries the note about the missing deductible.
                    if (!Inclui_Coberturas_Dataset(CWB.CODIGOWB_COBERTURA_OUTROS_GENERICO, "COBERTURA TEM QUE EXISTIR", "C",
                                "31", 0, xml_apoe_premio_liquido_orig, FRANQCOB, FRANQCOB == 0 ? "Franquia não informada no arquivo de importação." : ""
                                                                                         , PCBONUS, 0, false, "")) return false;

                    if (!Incrementa_Totais_Item(xml_apoe_premio_liquido_orig, 0, 0))
                        return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados das coberturas. Erro: " + ex.Message);
            }
        }


        /// <summary>
        /// The probe call throws when the Servicos node is absent. That exception is caught and
        /// treated as an item with no services.
        /// </summary>
        private bool pegaDadosServicos(XmlNode xnClienteItem)
        {
            try
            {
                try
                {
                    xnClienteItem["Servicos"].GetElementsByTagName("Servico");
                }
                catch
                {
                    return true;
                }

                // Every service row uses -1 as its coverage code and the "L" row type.
                int SEQ = -1;
                double VALOR, IOF;
                XmlNodeList xnList = xnClienteItem["Servicos"].GetElementsByTagName("Servico");
                foreach (XmlNode xnItemServ in xnList)
                {
                    VALOR = 0;
                    IOF = 0;

                    // An empty vlrPremioLiquido counts as 0; any other text is converted with the
                    // current culture.
                    if (xnItemServ["vlrPremioLiquido"].InnerText != "")
                        VALOR = Convert.ToDouble(xnItemServ["vlrPremioLiquido"].InnerText);
                    if (xnItemServ["vlrIOF"].InnerText != "")
                        IOF = Convert.ToDouble(xnItemServ["vlrIOF"].InnerText);

                    // Service rows carry no insured amount and no deductible, only the premium.
                    if (!Inclui_Coberturas_Dataset(SEQ, xnItemServ["dsServico"].InnerText, "L", "31", 0, VALOR, 0, "", 0, 0, false, ""))
                        return false;

                    Incrementa_Totais_Item(VALOR, 0, 0);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados dos Serviços. Erro: " + ex.Message);
            }
        }



        /// <summary>
        /// Uses the same probe pattern as pegaDadosServicos: a missing Acessorios node means no
        /// accessories. Each Acessorio becomes an "A" row with its name, insured value and premium.
        /// Both values are also added to the item totals, so accessories raise the item premium and
        /// the insured amount.
        /// </summary>
        private bool pegaDadosAcessorios(XmlNode xnClienteItem)
        {
            try
            {

                try
                {
                    xnClienteItem["Acessorios"].GetElementsByTagName("Acessorio");
                }
                catch
                {
                    return true;
                }

                int SEQ = -1;//usado pelo WB para os serviços
                XmlNodeList xnList = xnClienteItem["Acessorios"].GetElementsByTagName("Acessorio");

                foreach (XmlNode xnItemServ in xnList)
                {
                    // A Acessorio node missing nome, valorSegurado or valorPremio throws, and the
                    // error is reported as an accessory failure.
                    if (!Inclui_Coberturas_Dataset(SEQ, xnItemServ["nome"].InnerText, "A", "31", Convert.ToDouble(xnItemServ["valorSegurado"].InnerText), Convert.ToDouble(xnItemServ["valorPremio"].InnerText), 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(xnItemServ["valorPremio"].InnerText), 0, Convert.ToDouble(xnItemServ["valorSegurado"].InnerText)))
                        return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados dos Acessórios. Erro: " + ex.Message);
            }
        }




        /// <summary>
        /// Appends every dsClausula, each followed by a newline, to obs_cobertura_generica. The
        /// text then goes into one generic "C" row with code 1 as its observation. Example: clauses
        /// A and B give "A\nB\n". When the ClausulasEspeciais node exists, that row is added even
        /// if it holds no Clausula element. Without the node, the probe throws and the method
        /// returns true with no row.
        /// </summary>
        private bool pegaDadosClausulasEspeciais(XmlNode xnClienteProposta)
        {
            try
            {
                try
                {
                    xnClienteProposta["ClausulasEspeciais"].GetElementsByTagName("Clausula");
                }
                catch
                {
                    return true;
                }

                XmlNodeList xnList = xnClienteProposta["ClausulasEspeciais"].GetElementsByTagName("Clausula");
                foreach (XmlNode xnItemClausulaEspecial in xnList)
                {
                    // Appends to the current value of the shared field, so any text already in it
                    // ends up in the same observation.
                    obs_cobertura_generica = obs_cobertura_generica + xnItemClausulaEspecial["dsClausula"].InnerText + "\n";
                }

                if (!Inclui_Coberturas_Dataset(1, "OUTROS-GENERICO", "C",
                                    "31", 0, 0, 0, obs_cobertura_generica, 0, 0, false, ""))
                    return false;





                // The field is shared, so it is cleared after use; otherwise the next proposal's
                // clauses would be appended to this one's.
                obs_cobertura_generica = "";
                return true;
            }
            catch (Exception err)
            {
                throw new Exception("Não foi possível ler os dados das cláusulas especiais. Erro: " + err.Message);
            }
        }

        /// <summary>
        /// Maps DadosSegurado into the inherited client fields. It then adds a phone contact when a
        /// tipo element exists, always adds an e-mail contact, and inserts the client row. Missing
        /// required elements such as CPFCnpj, nome or cidade throw and are reported as
        /// insured-party errors.
        /// </summary>
        private bool pegaDadosSegurado(XmlNode xnClienteProposta)
        {
            XmlNode xnSegurado;
            string tipo_tel;

            try
            {
                xnSegurado = xnClienteProposta["DadosSegurado"];

                cpf_cnpj = xnSegurado["CPFCnpj"].InnerText;

                // Any tpPessoa other than F is treated as a legal entity.
                if (xnSegurado["tpPessoa"].InnerText == "F")
                    tipo = CWB.PESSOA_FISICA;
                else
                    tipo = CWB.PESSOA_JURIDICA;

                nome = xnSegurado["nome"].InnerText;

                // Birth date, neighbourhood and document issue date are assigned only when
                // present. Otherwise those fields keep whatever value they already held.
                if (xnSegurado["dtNascimento"].InnerText != "")
                    dtnascimento = xnSegurado["dtNascimento"].InnerText;

                // Street and number are joined with a comma. For example, Rua A and 100 give "Rua
                // A, 100".
                endereco = xnSegurado["enderecoSegurado"].InnerText + ", " + xnSegurado["numeroLogradouro"].InnerText;

                if (xnSegurado["bairro"].InnerText != "")
                    bairro = xnSegurado["bairro"].InnerText;

                cidade = xnSegurado["cidade"].InnerText;
                uf = xnSegurado["uf"].InnerText;

                cep = xnSegurado["cep"].InnerText;

                // Only MASCULINO and FEMININO, in any case, are mapped. Any other value leaves
                // sexo unchanged.
                switch (xnSegurado["sexo"].InnerText.ToUpper())
                {
                    case "MASCULINO":
                        sexo = "M";
                        break;
                    case "FEMININO":
                        sexo = "F";
                        break;
                }

                // Unrecognized civil status values fall back to NAOINFORMADO, and AMASIADO maps to
                // UNIAO_ESTAVEL.
                switch (xnSegurado["estadoCivil"].InnerText.ToUpper())
                {
                    case "SOLTEIRO":
                        estadocivil = CWB.SOLTEIRO;
                        break;
                    case "CASADO":
                        estadocivil = CWB.CASADO;
                        break;
                    case "DIVORCIADO":
                        estadocivil = CWB.DIVORCIADO;
                        break;
                    case "VIUVO":
                        estadocivil = CWB.VIUVO;
                        break;
                    case "DESQUITADO":
                        estadocivil = CWB.DESQUITADO;
                        break;
                    case "AMASIADO":
                        estadocivil = CWB.UNIAO_ESTAVEL;
                        break;
                    default:
                        estadocivil = CWB.NAOINFORMADO;
                        break;
                }

                rg_num = xnSegurado["numeroDocumento"].InnerText;
                rg_orgao_expedidor = xnSegurado["orgaoExpedidor"].InnerText;

                if (xnSegurado["dataExpedicao"].InnerText != "")
                    rg_dt_expedicao = xnSegurado["dataExpedicao"].InnerText;

                // A phone contact is added only when the tipo element exists. An unlisted type
                // still adds the number, with the label left at its initial value.
                if (xnSegurado["tipo"] != null)
                {

                    tipo_tel = "";
                    switch (xnSegurado["tipo"].InnerText.ToUpper())
                    {
                        case "RESIDENCIAL":
                            tipo_tel = "Tel. Res.";
                            break;
                        case "CELULAR":
                            tipo_tel = "Celular";
                            break;
                        case "COMERCIAL":
                            tipo_tel = "Fax Com.";
                            break;
                    }

                    // The number is formatted as "(ddd) numero". For example, 11 and 5555 give
                    // "(11) 5555".
                    Insere_Contato_Cliente_DataTable(tipo_tel, "(" + xnSegurado["ddd"].InnerText + ") " + xnSegurado["numero"].InnerText, "");
                }

                // The e-mail contact is added even when the element text is empty. Only a missing
                // e-mail element prevents it, by throwing.
                Insere_Contato_Cliente_DataTable("E-mail", xnSegurado["e-mail"].InnerText, "");

                if (!Insere_Cliente_DataTable())
                    return false;

                return true;
            }
            catch (Exception err)
            {
                throw new Exception("Não foi possível ler os dados do Segurado. Erro: " + err.Message);
            }
        }

        /// <summary>
        /// Runs in two phases. The inner try reads and filters the DadosSeguro header. Then
        /// billing, broker, installments, clauses and items are read in that order, premiums are
        /// reconciled, IOF is derived and the policy row is inserted. The order matters:
        /// pegaDadosCobranca sets tparc, which pegaDadosParcelasTodas checks, and the renewal
        /// fields read here feed every item in pegaDadosItens.
        /// </summary>
        private bool pegaDadosCapaApolice(XmlNode xnClienteProposta)
        {
            try
            {
                XmlNode xnDadosSeguro;

                try
                {
                    xnDadosSeguro = xnClienteProposta["DadosSeguro"];
                    if (xnDadosSeguro == null)
                    {
                        // Without DadosSeguro the proposal cannot be classified, so it is logged
                        // and skipped.
                        registrarErro(dsDataset, $"Nó <DadosSeguro> não existe, logo não é possível checar informações como ramo, status da proposta, cancelamento, endosso...", "");
                        return false;
                    }

                    // Only the Ramo codes 312, 31 and 262 are accepted. Any other code is counted
                    // as a non-auto proposal and skipped.
                    if (xnDadosSeguro["Ramo"].InnerText != "312" && xnDadosSeguro["Ramo"].InnerText != "31" && xnDadosSeguro["Ramo"].InnerText != "262")
                    {
                        _NaoSaoPropostasAuto++;
                        return false;
                    }

                    // Cancelled proposals are skipped. An endorsement, meaning a non-empty
                    // numEndosso, is counted in both counters. An issued proposal is also skipped
                    // when StatusApoliceEndosso is exactly CANCELADA; that comparison is not
                    // case-converted.
                    if (xnDadosSeguro["StatusProposta"].InnerText.ToUpper() == "CANCELADA")
                    {
                        _NaoSaoPropostasAuto++;
                        return false;
                    }
                    if (xnDadosSeguro["numEndosso"].InnerText != "")
                    {
                        _NaoSaoPropostasAuto++;
                        _SaoEndossos++;
                        return false;
                    }
                    if (xnDadosSeguro["StatusProposta"].InnerText.ToUpper() == "EMITIDA" && xnDadosSeguro["StatusApoliceEndosso"].InnerText == "CANCELADA")
                    {
                        _NaoSaoPropostasAuto++;
                        return false;
                    }

                    apoe_vigencia_desde = xnDadosSeguro["dtInicioVigenciaApolice"].InnerText;
                    apoe_vigencia_ate = xnDadosSeguro["dtFimVigenciaApolice"].InnerText;

                    apoe_dt_envio = xnDadosSeguro["DataProposta"].InnerText;
                    apoe_num_seg = xnDadosSeguro["NumProposta"].InnerText;

                    // Any TipoSeguro other than SEGURO NOVO, in any case, is treated as a renewal.
                    if (xnDadosSeguro["TipoSeguro"].InnerText.ToUpper() != "SEGURO NOVO")
                    {
                        SeguradoraAnterior = "";
                        NumApoliceAnterior = "";

                        apoe_renovacao = "S";

                        // An empty previous policy number or previous insurer code leaves the
                        // field cleared.
                        if (xnDadosSeguro["NumApoliceAnterior"].InnerText != "")
                            NumApoliceAnterior = xnDadosSeguro["NumApoliceAnterior"].InnerText;

                        if (xnDadosSeguro["cdSeguradoraAnterior"].InnerText != "")
                            SeguradoraAnterior = xnDadosSeguro["cdSeguradoraAnterior"].InnerText;
                    }
                    else
                        apoe_renovacao = "N";

                    // The element name is matched exactly as spelled here. apoe_num_apolice is set
                    // only when that element has text.
                    if (xnDadosSeguro["numApoIice"].InnerText != "")
                        apoe_num_apolice = xnDadosSeguro["numApoIice"].InnerText;
                }
                catch (Exception err)
                {
                    throw new Exception("Não foi possível ler os dados da Capa da Apólice. Erro: " + err.Message);
                }

                if (!pegaDadosCobranca(xnClienteProposta))
                    return false;

                if (!pegaDadosCorretor(xnClienteProposta))
                    return false;

                // The fallback runs only when the full installment load fails. pegaDadosParcelas
                // returns true or throws, so a failure here reaches the caller as an exception.
                if (!pegaDadosParcelasTodas(xnClienteProposta) && !pegaDadosParcelas(xnClienteProposta))
                    return false;

                if (!pegaDadosClausulasEspeciais(xnClienteProposta))
                    return false;

                // Items run last because their coverages use the billing net premium as a
                // placeholder, and because the sum of item premiums is compared with the billing
                // totals just below.
                if (!pegaDadosItens(xnClienteProposta))
                    return false;

                // pegaDadosItens adds each item premium to apoe_premio_liquido_orig. This line
                // sets it back to the billing net whenever the two differ.
                if (xml_apoe_premio_liquido_orig != apoe_premio_liquido_orig)
                    apoe_premio_liquido_orig = xml_apoe_premio_liquido_orig;

                // Installment interest is removed from all three net-premium figures. Example:
                // billing net 1000 with interest 50 gives 950 in each. Item totals were also
                // reduced per coverage by vlrJuros, so the figures stay comparable.
                if (apoe_adicfrac_valor_orig > 0)
                {
                    apoe_premio_liquido_orig = apoe_premio_liquido_orig + (-apoe_adicfrac_valor_orig);
                    xml_apoe_premio_liquido_orig = xml_apoe_premio_liquido_orig + (-apoe_adicfrac_valor_orig);
                    tot_premio_liq_itens = tot_premio_liq_itens + (-apoe_adicfrac_valor_orig);
                }

                //Regra para corrigir o valor de seguro "ocultado" intencionalmente no XML
                if (xml_apoe_premio_liquido_orig != tot_premio_liq_itens)
                {
                    DataRow Item = dsDataset.Tables["dtItem"].Rows[0];
                    Item["apoeit_idx_premio"] = xml_apoe_premio_liquido_orig;
                }

                //Regra para corrigir o IOF quando o XML não trouxer a porcentagem (% de IOF) preenchida
                if (perc_iof == 0 && (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) > 0)
                {
                    perc_iof = ((apoe_premio_total_orig / (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig)) - 1) * 100;
                    perc_iof = Math.Round(perc_iof, 2);
                }


                // The policy row is inserted only after all reconciliations, so it carries the
                // adjusted premium and IOF.
                if (!Insere_Apolice_Dataset())
                    return false;

                return true;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }

        }

        /// <summary>
        /// If the Cobranca text is SEM DADOS COBRANCA, the totals are derived by summing the
        /// Parcelas children; without those children an exception is thrown. Otherwise the totals
        /// are read from the Cobranca children. A missing Cobranca element throws, and every
        /// failure is reported as a billing error.
        /// </summary>
        private bool pegaDadosCobranca(XmlNode xnClienteProposta)
        {
            try
            {
                XmlNode xnDadosCobranca = xnClienteProposta["Cobranca"];


                if (xnClienteProposta["Cobranca"].InnerText.Trim().ToUpper().Equals("SEM DADOS COBRANCA"))
                {
                    if (xnClienteProposta["Parcelas"] != null && xnClienteProposta["Parcelas"].HasChildNodes)
                    {
                        if (!pegaDadosCobranca_a_partir_DadosParcelas(xnClienteProposta["Parcelas"]))
                            throw new Exception("Nó <Cobranca> com 'SEM DADOS COBRANÇA' no conteúdo. Sem informações como valor prêmio total, quantidade de parcelas...");
                    }
                    else throw new Exception("Nó <Cobranca> com 'SEM DADOS COBRANÇA' no conteúdo e sem nó <Parcelas>, logo sem informações como valor prêmio total, quantidade de parcelas...");
                }
                else
                {
                    // These conversions use the current culture, and any empty or non-numeric
                    // value throws.
                    tparc = Convert.ToInt32(xnDadosCobranca["qtdeParcelas"].InnerText);

                    xml_apoe_premio_liquido_orig = Convert.ToDouble(xnDadosCobranca["vlrPremioLiquidoTotal"].InnerText);
                    apoe_premio_liquido_orig = xml_apoe_premio_liquido_orig;
                    apoe_premio_total_orig = Convert.ToDouble(xnDadosCobranca["vlrPremioTotal"].InnerText);
                    valor_iof = Convert.ToDouble(xnDadosCobranca["vlrIOF"].InnerText);
                    apoe_custo_apolice_orig = Convert.ToDouble(xnDadosCobranca["vlrCustoApolice"].InnerText);

                    // The payment code is uppercased before mapping, so c and C are both accepted.
                    // An unknown code throws.
                    apoe_forma_pagto = getFormaPagamento(xnDadosCobranca["dsFormaCobranca"].InnerText.ToUpper());

                    // Interest is optional. When it is absent, apoe_adicfrac_valor_orig is left
                    // unchanged.
                    if (xnDadosCobranca["vlrJuros"].InnerText != "")
                        apoe_adicfrac_valor_orig = Convert.ToDouble(xnDadosCobranca["vlrJuros"].InnerText);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados da cobrança. Erro: " + ex.Message);
            }
        }

        /// <summary>
        /// Rebuilds the billing totals from the installments. tparc becomes the number of child
        /// nodes, the payment form is set to not informed, and each installment's net, total, IOF,
        /// cost and interest are added with +=. Example: two installments of net 100 give 200.
        /// Because the sums add to the fields' existing values, they accumulate on top of whatever
        /// those fields held before the call.
        /// </summary>
        private bool pegaDadosCobranca_a_partir_DadosParcelas(XmlNode xnParcelas)
        {
            try
            {
                tparc = xnParcelas.ChildNodes.Count;
                apoe_forma_pagto = getFormaPagamento("");

                foreach (XmlNode xnItem in xnParcelas.ChildNodes)
                {
                    xml_apoe_premio_liquido_orig += Convert.ToDouble(xnItem["vlrPremioLiquido"].InnerText);
                    apoe_premio_total_orig += Convert.ToDouble(xnItem["vlrPremioTotal"].InnerText);
                    // Empty IOF and policy-cost values count as zero instead of failing the
                    // conversion.
                    if (!xnItem["vlrIOF"].InnerText.Trim().Equals(""))
                        valor_iof += Convert.ToDouble(xnItem["vlrIOF"].InnerText);
                    else
                        valor_iof += 0;
                    if (!xnItem["vlrCustoApolice"].InnerText.Trim().Equals(""))
                        apoe_custo_apolice_orig += Convert.ToDouble(xnItem["vlrCustoApolice"].InnerText);
                    else
                        apoe_custo_apolice_orig += 0;

                    if (xnItem["vlrJuros"].InnerText != "")
                        apoe_adicfrac_valor_orig += Convert.ToDouble(xnItem["vlrJuros"].InnerText);
                }
                // The net premium copy is synchronized after the loop, because only the XML-side
                // figure is summed inside it.
                apoe_premio_liquido_orig = xml_apoe_premio_liquido_orig;
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados da cobrança a partir dos dados das parcelas. Erro: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps the single-letter XML payment codes C, D and F, with an empty code meaning not
        /// informed. Any other value throws, which aborts the billing step and the proposal.
        /// </summary>
        private string getFormaPagamento(string pagamento_tokio)
        {
            if (pagamento_tokio == "C")
                return CWB.PGTO_CARTAO;
            else if (pagamento_tokio == "D")
                return CWB.PGTO_DEBITOAUTO;
            else if (pagamento_tokio == "F")
                return CWB.PGTO_COBRANCA;
            else if (pagamento_tokio == "")
                return CWB.PGTO_NAO_INFORMADO;
            else
                throw new Exception("Forma de pagamento não esperada: " + pagamento_tokio);
        }

        /// <summary>
        /// For each Item, resets the per-item fields and reads the vehicle. It then copies the
        /// renewal data and reads coverages, accessories and services. Finally it inserts the item,
        /// template and complement rows and adds the item premium to the running totals. Coverages,
        /// accessories and services all add to the item totals through Incrementa_Totais_Item
        /// before the item row is inserted. A missing Itens node throws.
        /// </summary>
        private bool pegaDadosItens(XmlNode xnClienteProposta)
        {
            int iItem;

            try
            {
                iItem = 1;

                XmlNodeList arraynItensCliente;
                arraynItensCliente = xnClienteProposta["Itens"].GetElementsByTagName("Item");

                // The item count is stored as text before the loop, so it counts every Item node,
                // including those that later fail.
                tot_itens = arraynItensCliente.Count.ToString();
                foreach (XmlNode xnItemCliente in arraynItensCliente)
                {
                    XmlNode xnDadosSeguroAutomovel = xnItemCliente["DadosSeguroAutomovel"];
                    // Resets the per-item fields first, so values from the previous item do not
                    // leak into this one.
                    Inicializa_variaveis_item();

                    // Without vehicle data, or when its text is SEM DADOS FIPE, placeholders are
                    // used: blank make and model, model year 9999 and no deductible type.
                    if (xnDadosSeguroAutomovel == null || xnDadosSeguroAutomovel.InnerText.Equals("SEM DADOS FIPE"))
                    {
                        marca = "";
                        modelo = "";
                        campo7 = "9999";
                        tipo_franq = "";
                    }
                    else
                    {
                        // Model, make and chassis are required when vehicle data exists. Each
                        // missing one throws with its own message.
                        if (xnDadosSeguroAutomovel["dsModelo"] == null)
                        {
                            throw new Exception("Modelo do veículo não informado.");
                        }

                        if (xnDadosSeguroAutomovel["fabricante"] == null)
                        {
                            throw new Exception("Marca do veículo não informado.");
                        }

                        if (xnDadosSeguroAutomovel["chassi"] == null)
                        {
                            throw new Exception("Chassi do veículo não informado.");
                        }

                        // Items are numbered from 1 in document order.
                        apoeit_sequencial = iItem;

                        marca = xnDadosSeguroAutomovel["fabricante"].InnerText;
                        modelo = xnDadosSeguroAutomovel["dsModelo"].InnerText;
                        campo6 = xnDadosSeguroAutomovel["anoFabricacao"].InnerText;
                        campo10 = xnDadosSeguroAutomovel["chassi"].InnerText;
                        campo16 = xnDadosSeguroAutomovel["cdFipe"].InnerText;//código FIPE
                        campo3 = xnDadosSeguroAutomovel["cor"].InnerText;
                        campo7 = xnDadosSeguroAutomovel["anoModelo"].InnerText;

                        combustivel = xnDadosSeguroAutomovel["combustivel"].InnerText;
                        tipo_franq = xnDadosSeguroAutomovel["tpFranquia"].InnerText;

                        // An empty contracted percentage means 100. The element name is matched
                        // exactly as spelled.
                        if (xnDadosSeguroAutomovel["percetualDeContratacacao"].InnerText == "")
                            campo14 = 100;
                        else
                            campo14 = Convert.ToDouble(xnDadosSeguroAutomovel["percetualDeContratacacao"].InnerText);

                        // Any device description counts as having a device, and only S marks a
                        // zero-kilometre vehicle.
                        if (xnDadosSeguroAutomovel["dsDispositivo"].InnerText != "")
                            campo17 = "Sim";
                        else
                            campo17 = "Não";

                        if (xnDadosSeguroAutomovel["indicadorZeroKilometro"].InnerText == "S")
                            campo13 = "Sim";
                        else
                            campo13 = "Não";

                        if (xnDadosSeguroAutomovel["cdPlaca"].InnerText != "")
                            campo5 = xnDadosSeguroAutomovel["cdPlaca"].InnerText;

                        // The deductible is reset before it is read, so a vehicle with an empty
                        // vrFranquia does not inherit the previous vehicle's value.
                        _franquia_casco = 0;
                        if (xnDadosSeguroAutomovel["vrFranquia"].InnerText != "")
                            _franquia_casco = Convert.ToDouble(xnDadosSeguroAutomovel["vrFranquia"].InnerText);
                    }

                    // For renewals the previous policy number and previous insurer are copied into
                    // each item. Values that are absent from the header are skipped.
                    if (apoe_renovacao == "S")
                    {
                        if (NumApoliceAnterior != "")
                            Apolice_Anterior = NumApoliceAnterior;

                        if (SeguradoraAnterior != "")
                            apoeitcom_seguradora_ant = SeguradoraAnterior;

                        if (NumApoliceAnterior != "")
                            apoeitcom_num_apolice_ant = NumApoliceAnterior;
                    }

                    // Coverages need _franquia_casco, which is set above for the same item. A
                    // false result from any sub-step abandons the proposal.
                    if (!pegaDadosCoberturas(xnItemCliente))
                        return false;

                    if (!pegaDadosAcessorios(xnItemCliente))
                        return false;

                    if (!pegaDadosServicos(xnItemCliente))
                        return false;

                    if (!Insere_Item_Dataset())
                        return false;

                    if (!Insere_Template_Dataset())
                        return false;

                    if (!Insere_Complemento_Dataset())
                        return false;

                    // The item premium accumulated by the coverage, accessory and service steps is
                    // added to both totals. pegaDadosCapaApolice later resets
                    // apoe_premio_liquido_orig and compares tot_premio_liq_itens with the billing
                    // net.
                    apoe_premio_liquido_orig += apoe_idx_premio;
                    tot_premio_liq_itens += apoe_idx_premio;
                    iItem++;
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados dos Itens. Erro: " + ex.Message);
            }
        }

        /// <summary>
        /// Only the first Corretor's commission percentage is read, and an empty value leaves the
        /// field unchanged. A missing Corretores node or an empty list throws, and the failure is
        /// reported as a broker error.
        /// </summary>
        private bool pegaDadosCorretor(XmlNode xnClienteProposta)
        {
            try
            {
                XmlNodeList xnCorretorArray = xnClienteProposta["Corretores"].GetElementsByTagName("Corretor");

                if (xnCorretorArray[0]["pcComissao"].InnerText != "")
                    comcorperc_perc_comissao = Convert.ToDouble(xnCorretorArray[0]["pcComissao"].InnerText);


                return true;
            }
            catch (Exception err)
            {
                throw new Exception("Não foi possível ler os dados do Corretor. Erro: " + err.Message);
            }
        }

        /// <summary>
        /// JSON counterpart of pegaDadosSegurado. Timestamps are converted through
        /// cTelveTro.converteTimestampParaDateTime and formatted as dd/MM/yyyy. A zero document
        /// number or expedition timestamp is treated as absent. The mobile and landline numbers are
        /// each added only when both their area code and number are non-null.
        /// </summary>
        private bool pegaDadosSeguradoJSON()
        {
            try
            {
                cpf_cnpj = propostaTOK.DadosSegurado.CNPJCPF.ToString();

                if (propostaTOK.DadosSegurado.tpPessoa == "F")
                    tipo = CWB.PESSOA_FISICA;
                else
                    tipo = CWB.PESSOA_JURIDICA;

                nome = propostaTOK.DadosSegurado.nome;

                if (propostaTOK.DadosSegurado.dtNascimento.ToString() != "")
                    dtnascimento = cTelveTro.converteTimestampParaDateTime(propostaTOK.DadosSegurado.dtNascimento).ToString("dd/MM/yyyy");

                // The complement is included. For example, Rua A, 100 and apto 2 give "Rua A, 100,
                // apto 2".
                endereco = $"{propostaTOK.DadosSegurado.logradouro}, {propostaTOK.DadosSegurado.numero}, {propostaTOK.DadosSegurado.complemento}";

                if (propostaTOK.DadosSegurado.bairro != "")
                    bairro = propostaTOK.DadosSegurado.bairro;

                cidade = propostaTOK.DadosSegurado.cidade;
                uf = propostaTOK.DadosSegurado.UF;

                cep = propostaTOK.DadosSegurado.CEP.ToString();

                // Sex is mapped only for natural persons, and it is cleared for legal entities.
                // Unlike the XML path, the values are compared without case conversion.
                if (tipo == CWB.PESSOA_FISICA)
                {
                    switch (propostaTOK.DadosSegurado.sexo)
                    {
                        case "MASCULINO":
                            sexo = "M";
                            break;
                        case "FEMININO":
                            sexo = "F";
                            break;
                    }
                }
                else
                    sexo = "";

                switch (propostaTOK.DadosSegurado.estadoCivil)
                {
                    case "SOLTEIRO":
                        estadocivil = CWB.SOLTEIRO;
                        break;
                    case "CASADO":
                        estadocivil = CWB.CASADO;
                        break;
                    case "DIVORCIADO":
                        estadocivil = CWB.DIVORCIADO;
                        break;
                    case "VIUVO":
                        estadocivil = CWB.VIUVO;
                        break;
                    case "DESQUITADO":
                        estadocivil = CWB.DESQUITADO;
                        break;
                    case "AMASIADO":
                        estadocivil = CWB.UNIAO_ESTAVEL;
                        break;
                    default:
                        estadocivil = CWB.NAOINFORMADO;
                        break;
                }

                // A zero document number means no document, so rg_num is cleared instead of
                // becoming "0".
                if (propostaTOK.DadosSegurado.nrDocumento != 0)
                    rg_num = propostaTOK.DadosSegurado.nrDocumento.ToString();
                else
                    rg_num = "";

                if (propostaTOK.DadosSegurado.dsOrgaoEmissor != null)
                    rg_orgao_expedidor = propostaTOK.DadosSegurado.dsOrgaoEmissor;
                else
                    rg_orgao_expedidor = "";

                if (propostaTOK.DadosSegurado.dtDoctoExpedicao != 0)
                    rg_dt_expedicao = cTelveTro.converteTimestampParaDateTime(propostaTOK.DadosSegurado.dtDoctoExpedicao).ToString("dd/MM/yyyy");
                else
                    rg_dt_expedicao = "";

                if (propostaTOK.DadosSegurado.dddCel != null && propostaTOK.DadosSegurado.nrCel != null)
                    Insere_Contato_Cliente_DataTable("Celular", $"({propostaTOK.DadosSegurado.dddCel}) {propostaTOK.DadosSegurado.nrCel}", "");

                if (propostaTOK.DadosSegurado.numDDD != null && propostaTOK.DadosSegurado.nrTel != null)
                    Insere_Contato_Cliente_DataTable("Tel. Res.", $"({propostaTOK.DadosSegurado.numDDD}) {propostaTOK.DadosSegurado.nrTel}", "");

                // The e-mail contact is added only when the address is not an empty string.
                if (propostaTOK.DadosSegurado.email != "")
                    Insere_Contato_Cliente_DataTable("E-mail", propostaTOK.DadosSegurado.email, "");

                if (!Insere_Cliente_DataTable())
                    return false;

                return true;
            }
            catch (Exception err)
            {
                throw new Exception("Não foi possível ler os dados do Segurado. Erro: " + err.Message);
            }
        }

        /// <summary>
        /// JSON counterpart of pegaDadosCapaApolice. It uses the first DadosGerais entry and the
        /// first Auto entry for header and renewal data. It calls billing, broker, installments and
        /// items in that order, with no special-clauses step. Then it reconciles premiums and
        /// recomputes IOF before inserting the policy row.
        /// </summary>
        private bool pegaDadosCapaApoliceJSON()
        {
            try
            {
                try
                {
                    if (propostaTOK.DadosGerais == null)
                    {
                        registrarErro(dsDataset, $"Objeto DadosGerais não existe, logo não é possível checar informações como ramo, status da proposta, cancelamento e endosso.", "");
                        return false;
                    }

                    // && binds tighter than ||, so the proposal is rejected when the branch code
                    // is not one of 312, 31 and 262, when the first entry is ENDOSSO, or when
                    // there is more than one DadosGerais entry. Each cause is counted or logged on
                    // its own below, so one proposal can hit several of them.
                    if (propostaTOK.ramoPrincipal != 312 && propostaTOK.ramoPrincipal != 31 && propostaTOK.ramoPrincipal != 262 || propostaTOK.DadosGerais[0].tpProp == "ENDOSSO" || propostaTOK.DadosGerais.Count() > 1)
                    {
                        if (propostaTOK.ramoPrincipal != 312 && propostaTOK.ramoPrincipal != 31 && propostaTOK.ramoPrincipal != 262)
                            _NaoSaoPropostasAuto++;

                        if (propostaTOK.DadosGerais[0].tpProp == "ENDOSSO")
                            _SaoEndossos++;

                        if (propostaTOK.DadosGerais.Count() > 1)
                            registrarErro(dsDataset, $"Existe mais de um item na lista DadosGerais.", "");

                        return false;
                    }

                    // A non-empty status is only logged; the proposal is still imported.
                    if (propostaTOK.DadosGerais[0].statusProposta != "" && propostaTOK.DadosGerais[0].statusProposta != null)
                        registrarErro(dsDataset, $"Status da proposta não é nulo nem vazio.", "");

                    apoe_vigencia_desde = cTelveTro.converteTimestampParaDateTime(propostaTOK.DadosGerais[0].dtInicioVig).ToString("dd/MM/yyyy");
                    apoe_vigencia_ate = cTelveTro.converteTimestampParaDateTime(propostaTOK.DadosGerais[0].dtTeminoVig).ToString("dd/MM/yyyy");

                    apoe_dt_envio = cTelveTro.converteTimestampParaDateTime(propostaTOK.DadosGerais[0].dtProp).ToString("dd/MM/yyyy");
                    apoe_num_seg = propostaTOK.numProp.ToString();

                    // Every tpSeguro other than SEGURO_NOVO and SEGURO_NOVO_COM_BOM_RISCO is
                    // treated as a renewal. The renewal data comes from the first Auto entry only.
                    if (!(propostaTOK.DadosGerais[0].tpSeguro is "SEGURO_NOVO") && !(propostaTOK.DadosGerais[0].tpSeguro is "SEGURO_NOVO_COM_BOM_RISCO"))
                    {
                        SeguradoraAnterior = "";
                        NumApoliceAnterior = "";

                        apoe_renovacao = "S";

                        if (propostaTOK.Auto[0].numApolRenov != "")
                            NumApoliceAnterior = propostaTOK.Auto[0].numApolRenov;

                        if (propostaTOK.Auto[0].cdSusepCiaRenov != "")
                            SeguradoraAnterior = propostaTOK.Auto[0].cdSusepCiaRenov;
                    }
                    else
                        apoe_renovacao = "N";

                    if (propostaTOK.numApol != "")
                        apoe_num_apolice = propostaTOK.numApol;
                }
                catch (Exception err)
                {
                    throw new Exception("Não foi possível ler os dados da Capa da Apólice. Erro: " + err.Message);
                }

                if (!pegaDadosCobrancaJSON())
                    return false;

                if (!pegaDadosCorretorJSON())
                    return false;

                if (!pegaDadosParcelasTodasJSON() && !pegaDadosParcelasJSON())
                    return false;

                if (!pegaDadosItensJSON())
                    return false;

                // The JSON item loop does not add item premiums to apoe_premio_liquido_orig, so
                // this usually finds the two values already equal.
                if (xml_apoe_premio_liquido_orig != apoe_premio_liquido_orig)
                    apoe_premio_liquido_orig = xml_apoe_premio_liquido_orig;

                // Interest is removed from the three net figures. Unlike the XML coverages, the
                // JSON coverage premiums are recorded without subtracting interest.
                if (apoe_adicfrac_valor_orig > 0)
                {
                    apoe_premio_liquido_orig = apoe_premio_liquido_orig + (-apoe_adicfrac_valor_orig);
                    xml_apoe_premio_liquido_orig = xml_apoe_premio_liquido_orig + (-apoe_adicfrac_valor_orig);
                    tot_premio_liq_itens = tot_premio_liq_itens + (-apoe_adicfrac_valor_orig);
                }

                //Regra para corrigir o valor de seguro "ocultado" intencionalmente no XML
                if (xml_apoe_premio_liquido_orig != tot_premio_liq_itens)
                {
                    // As in the XML path, only the first item row is overwritten when the totals
                    // disagree.
                    DataRow Item = dsDataset.Tables["dtItem"].Rows[0];
                    Item["apoeit_idx_premio"] = xml_apoe_premio_liquido_orig;
                }

                //Regra para corrigir o IOF quando o JSON não trouxer a porcentagem (% de IOF) preenchida
                perc_iof = (valor_iof * 100) / (apoe_premio_total_orig - valor_iof);
                // Unlike the XML path, the percentage is always recomputed, as IOF over total
                // minus IOF. Example: IOF 107.38 and total 1107.38 give 107.38 * 100 / 1000 =
                // 10.738, rounded to 10.74.
                perc_iof = Math.Round(perc_iof, 2);

                if (!Insere_Apolice_Dataset())
                    return false;

                return true;
            }
            catch (Exception err)
            {
                throw new Exception(err.Message);
            }
        }

        /// <summary>
        /// If the installment count, net premium or total premium is zero, the totals are rebuilt
        /// from the installment list; an exception is thrown when that list is missing or empty.
        /// Otherwise the totals come from DadosGerais, rounded to two decimals except the policy
        /// cost. The payment form comes from the first installment, or is not informed when there
        /// is none.
        /// </summary>
        private bool pegaDadosCobrancaJSON()
        {
            try
            {
                if (propostaTOK.DadosGerais[0].qtdParc == 0 || propostaTOK.DadosGerais[0].premioLiq == 0 || propostaTOK.DadosGerais[0].premioTot == 0)
                {
                    if (propostaTOK.IDadosParcelaPremioEComissao != null && propostaTOK.IDadosParcelaPremioEComissao.Count() > 0)
                    {
                        if (!pegaDadosCobranca_a_partir_DadosParcelasJSON())
                            throw new Exception("Sem informações de cobrança, como: valor prêmio total, valor prêmio líquido, quantidade de parcelas...");
                    }
                    else throw new Exception("Sem informações de cobrança nos dados gerais, nem nos dados de parcelas, logo, sem informações como valor prêmio total, quantidade de parcelas...");
                }
                else
                {
                    tparc = propostaTOK.DadosGerais[0].qtdParc;
                    xml_apoe_premio_liquido_orig = Math.Round(propostaTOK.DadosGerais[0].premioLiq, 2);
                    apoe_premio_liquido_orig = xml_apoe_premio_liquido_orig;

                    apoe_premio_total_orig = Math.Round(propostaTOK.DadosGerais[0].premioTot, 2);
                    valor_iof = Math.Round(propostaTOK.DadosGerais[0].IOF, 2);
                    apoe_custo_apolice_orig = propostaTOK.DadosGerais[0].custoApol;

                    // ElementAtOrDefault avoids an exception on an empty installment list and
                    // leads to the not-informed payment form.
                    if (propostaTOK.IDadosParcelaPremioEComissao != null && propostaTOK.IDadosParcelaPremioEComissao.ElementAtOrDefault(0) != null)
                        apoe_forma_pagto = getFormaPagamentoJSON(propostaTOK.IDadosParcelaPremioEComissao[0].dsFormaCobranca.Trim().ToUpper());
                    else
                        apoe_forma_pagto = getFormaPagamentoJSON(null);

                    // Zero interest leaves apoe_adicfrac_valor_orig unchanged.
                    if (propostaTOK.DadosGerais[0].juros != 0)
                        apoe_adicfrac_valor_orig = Math.Round(propostaTOK.DadosGerais[0].juros, 2);
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados da cobrança. Erro: " + ex.Message);
            }
        }

        /// <summary>
        /// Adds up every installment. Net premium is rounded per installment before it is added,
        /// IOF is rounded after each addition, and total, cost and interest are not rounded.
        /// Example: three installments of net 333.333 give 999.99. The payment form is taken from
        /// the first installment.
        /// </summary>
        private bool pegaDadosCobranca_a_partir_DadosParcelasJSON()
        {
            try
            {
                tparc = propostaTOK.IDadosParcelaPremioEComissao.Count();
                apoe_forma_pagto = getFormaPagamentoJSON(propostaTOK.IDadosParcelaPremioEComissao[0].dsFormaCobranca.Trim().ToUpper());

                foreach (DadosParcelaPremioEComissao_TokioApolicesResponse parcela in propostaTOK.IDadosParcelaPremioEComissao)
                {
                    xml_apoe_premio_liquido_orig += Math.Round(parcela.premioLiq, 2);
                    apoe_premio_total_orig += parcela.premioTot;
                    valor_iof += parcela.vlrIOF;
                    valor_iof = Math.Round(valor_iof, 2);
                    apoe_custo_apolice_orig += parcela.custoApol;

                    apoe_adicfrac_valor_orig += parcela.vlrJuros;
                }

                apoe_premio_liquido_orig = xml_apoe_premio_liquido_orig;
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados da cobrança a partir dos dados das parcelas. Erro: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps the JSON payment names, which callers trim and uppercase. Both FICHA spellings map
        /// to collection. Empty or null means not informed, and anything else throws, aborting
        /// billing and the proposal.
        /// </summary>
        private string getFormaPagamentoJSON(string pagamento_tokio)
        {
            if (pagamento_tokio == "CARTAO_CREDITO")
                return CWB.PGTO_CARTAO;
            else if (pagamento_tokio == "DEBITO")
                return CWB.PGTO_DEBITOAUTO;
            else if (pagamento_tokio == "FICHA" || pagamento_tokio == "FICHA DE COMPENSAÇÃO")
                return CWB.PGTO_COBRANCA;
            else if (pagamento_tokio == "" || pagamento_tokio == null)
                return CWB.PGTO_NAO_INFORMADO;
            else
                throw new Exception("Forma de pagamento não esperada: " + pagamento_tokio);
        }

        /// <summary>
        /// Commission and discount percentages come from the first DadosGerais entry. Each is set
        /// only when non-zero, so a zero leaves the field as it was.
        /// </summary>
        private bool pegaDadosCorretorJSON()
        {
            try
            {
                if (propostaTOK.DadosGerais[0].prComis != 0)
                    comcorperc_perc_comissao = propostaTOK.DadosGerais[0].prComis;

                if (propostaTOK.DadosGerais[0].prDesconto != 0)
                    apoe_desconto_comissao = propostaTOK.DadosGerais[0].prDesconto;

                return true;
            }
            catch (Exception err)
            {
                throw new Exception("Não foi possível ler os dados do Corretor. Erro: " + err.Message);
            }
        }

        /// <summary>
        /// Same all-or-nothing installment load as the XML version. The due date is formatted from
        /// a timestamp, and the value is the total premium rounded to two decimals. The load stops
        /// at the first invalid row and fails when fewer rows than tparc were read; on failure
        /// dtParcelas is emptied and the fallback runs. A null installment list reads zero rows.
        /// </summary>
        private bool pegaDadosParcelasTodasJSON()
        {
            bool ret;
            int iterParcelas = 0;
            DateTime dtVencimentoParcela = new DateTime();

            try
            {
                ret = true;

                if (propostaTOK.IDadosParcelaPremioEComissao != null)
                {
                    foreach (DadosParcelaPremioEComissao_TokioApolicesResponse parcela in propostaTOK.IDadosParcelaPremioEComissao)
                    {

                        apoepar_dt_venc = cTelveTro.converteTimestampParaDateTime(parcela.dtVencParc).ToString("dd/MM/yyyy");
                        apoepar_num_parcela = parcela.nrParc;
                        apoepar_valor = Math.Round(parcela.premioTot, 2);

                        // A zero number, zero value or 01/01/0001 due date invalidates the whole
                        // set of installments, not only that row.
                        if (!DateTime.TryParseExact(apoepar_dt_venc, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dtVencimentoParcela)
                            || apoepar_dt_venc == "01/01/0001" || apoepar_num_parcela == 0 || apoepar_valor == 0)
                        {
                            ret = false;
                            break;
                        }

                        Inclui_Parcelas_Dataset(apoepar_num_parcela, apoepar_dt_venc, apoepar_valor);

                        iterParcelas++;
                    }
                }

                if (tparc > iterParcelas)
                    ret = false;

                if (!ret)
                {
                    Esvazia_Datatable(dsDataset.Tables["dtParcelas"]);
                    return false;
                }

                return true;
            }
            catch (Exception err)
            {
                throw new Exception("Não foi possível ler os dados. Erro no método pegaDadosParcelasTodasJSON(). " + err.Message);
            }
        }

        /// <summary>
        /// Fallback that adds no rows. The first due date comes from dtVencPrimParc, and the second
        /// is the first plus 30 days. Both values are the total premium divided by the installment
        /// count, rounded. Example: 1200 over 4 installments gives 300 each. DateTime.Parse reads
        /// the formatted date back with the current culture.
        /// </summary>
        private bool pegaDadosParcelasJSON()
        {
            try
            {
                apoepar_dt_venc = cTelveTro.converteTimestampParaDateTime(propostaTOK.DadosGerais[0].dtVencPrimParc).ToString("dd/MM/yyyy");
                apoepar_dt_segunda = DateTime.Parse(apoepar_dt_venc).AddDays(30).ToString("dd/MM/yyyy");
                apoepar_valor_pri = Math.Round(propostaTOK.DadosGerais[0].premioTot / propostaTOK.DadosGerais[0].qtdParc, 2);
                apoepar_valor_segunda = apoepar_valor_pri;

                return true;
            }
            catch (Exception err)
            {
                throw new Exception("Não foi possível ler os dados. Erro no método pegaDadosParcelasJSON(). " + err.Message);
            }
        }

        /// <summary>
        /// For each Auto entry, resets the per-item fields and reads the vehicle. When a FIPE code
        /// exists, it looks up the make online. It adds up the insured amount of every DadosRamo,
        /// copies the renewal data, reads coverages and inserts the item, template and complement
        /// rows. Each item premium, rounded, is added to tot_premio_liq_itens.
        /// </summary>
        private bool pegaDadosItensJSON()
        {
            try
            {
                int iItem = 1;
                tot_itens = propostaTOK.Auto.Count().ToString();

                foreach (Auto_TokioApolicesResponse item in propostaTOK.Auto)
                {
                    Inicializa_variaveis_item();

                    // An entry whose cdFipe is SEM DADOS FIPE gets the same placeholders as the
                    // XML path: blank make and model, year 9999 and no deductible type.
                    if (propostaTOK.Auto == null || item.cdFipe.Equals("SEM DADOS FIPE"))
                    {
                        marca = "";
                        modelo = "";
                        campo7 = "9999";
                        tipo_franq = "";
                    }
                    else
                    {
                        if (item.modelVeic == null)
                        {
                            throw new Exception("Modelo do veículo não informado.");
                        }

                        if (item.chassi == null)
                        {
                            throw new Exception("Chassi do veículo não informado.");
                        }

                        apoeit_sequencial = iItem;

                        modelo = item.modelVeic;

                        // A zero manufacturing year is skipped. Otherwise the timestamp is stored
                        // as the default DateTime text, not as dd/MM/yyyy.
                        if (item.anoFabric != 0)
                            campo6 = cTelveTro.converteTimestampParaDateTime(item.anoFabric).ToString();

                        campo10 = item.chassi;
                        campo16 = item.cdFipe;//código FIPE

                        if (item.cor != null)
                            campo3 = item.cor;

                        campo7 = item.anoModel.ToString();

                        combustivel = item.tpCombust;

                        if (!campo16.Trim().Equals(""))
                        {
                            try
                            {
                                // Calls the lookup up to five times while the make is still empty,
                                // waiting 5 seconds before each retry. At most four waits happen,
                                // so 20 seconds in total. The text after the last hyphen is kept,
                                // uppercased. Example: "X - ABC" gives ABC. Any exception logs an
                                // error and sets the make to A PREENCHER.
                                for (int i = 1; marca.Equals("") && i <= 5; i++)
                                {
                                    if (i > 1)
                                        Thread.Sleep(5000);
                                    
                                    marca = CTabelaFipe.consultarMARCA_TabelaFIPE_API_APPSOFT(campo16, campo7);
                                    marca = marca.Substring(marca.LastIndexOf('-') + 1).ToUpper().Trim();
                                }
                            }
                            catch (Exception)
                            {
                                registrarErro(dsDataset, $"Não foi possível ler a marca do item segurado, a partir da consulta à tabela FIPE (código FIPE: {campo16})", "");
                                marca = "A PREENCHER";
                            }
                        }

                        if (item.renavam != null)
                            campo15 = item.renavam;

                        // The deductible type is taken from the first coverage of the first
                        // DadosRamo only.
                        tipo_franq = item.DadosRamo[0].IDadosCoberturasRamoItem[0].tpFranquia;

                        // apoe_idx_is adds up vlrISRamo across every DadosRamo of the item.
                        foreach (DadosRamo_TokioApolicesResponse dadosRamo in item.DadosRamo)
                        {
                            apoe_idx_is += Convert.ToDouble(dadosRamo.vlrISRamo);
                        }

                        if (item.prcContratacao == 0)
                            campo14 = 100;
                        else
                            campo14 = item.prcContratacao;

                        if (item.dsDispositivo != "")
                            campo17 = "Sim";
                        else
                            campo17 = "Não";

                        if (item.zeroKM == "S")
                            campo13 = "Sim";
                        else
                            campo13 = "Não";

                        if(item.placa != "")
                            campo5 = item.placa;
                    }

                    if (apoe_renovacao == "S")
                    {
                        if (NumApoliceAnterior != "")
                            Apolice_Anterior = NumApoliceAnterior;

                        if (SeguradoraAnterior != "")
                            apoeitcom_seguradora_ant = SeguradoraAnterior;

                        if (NumApoliceAnterior != "")
                            apoeitcom_num_apolice_ant = NumApoliceAnterior;
                    }

                    // JSON items have no separate accessory or service steps; everything arrives
                    // as coverages.
                    if (!pegaDadosCoberturasJSON(item))
                        return false;

                    if (!Insere_Item_Dataset())
                        return false;

                    if (!Insere_Template_Dataset())
                        return false;

                    if (!Insere_Complemento_Dataset())
                        return false;

                    // Only this total is advanced, with the item premium rounded to two decimals.
                    // apoe_premio_liquido_orig is left untouched, unlike in the XML loop.
                    tot_premio_liq_itens += Math.Round(apoe_idx_premio, 2);
                    iItem++;
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados dos Itens. Erro: " + ex.Message);
            }
        }

        protected virtual bool pegaDadosCoberturasJSON(Auto_TokioApolicesResponse item)
        {
            string CDCOB = "", DSCOB = "";
            int CODIGO_COB;
            double FRANQCOB, PCBONUS = 0;

            try
            {
                // Resets the item premium so that only this item's coverages add to it. Each
                // coverage in every DadosRamo becomes a "C" row with the mapped code, a normalized
                // description, its own deductible, insured amount and premium, and the same
                // figures are added to the item totals. The null check looks only at the first
                // DadosRamo's coverage list; when it is null, a single placeholder row carries the
                // policy net premium.
                apoe_idx_premio = 0;
                PCBONUS = 0;
                tipo_cobert = "COMPREENSIVA";
                FRANQCOB = 0;

                if (item.DadosRamo[0].IDadosCoberturasRamoItem != null)
                {
                    foreach (DadosRamo_TokioApolicesResponse dadosRamo in item.DadosRamo)
                    {
                        foreach (DadosCoberturasRamoItem_TokioApolicesResponse cob in dadosRamo.IDadosCoberturasRamoItem)
                        {
                            CDCOB = cob.cdCobertura.ToString();
                            DSCOB = formataDescricaoCobertura(cob.dcrCobertura);

                            CODIGO_COB = deParaCobertura(CDCOB);

                            FRANQCOB = cob.vlrFranquia;

                            // The bonus changes only when a coverage reports a non-zero value, so
                            // an earlier coverage's bonus carries over to later ones of the same
                            // item.
                            if (cob.pcrBonus != 0)
                                PCBONUS = cob.pcrBonus;

                            if (!Inclui_Coberturas_Dataset(CODIGO_COB, DSCOB, "C", "31", cob.vlrISCobertura, cob.premioCobertura,
                                    FRANQCOB, "", PCBONUS
                                    , 0, false, ""))
                                return false;

                            if (!Incrementa_Totais_Item(
                            cob.premioCobertura, FRANQCOB, cob.vlrISCobertura))
                                return false;
                        }
                    }
                }
                else
                {
                    // FRANQCOB is still 0 here, so the placeholder always carries the
                    // missing-deductible note.
                    if (!Inclui_Coberturas_Dataset(CWB.CODIGOWB_COBERTURA_OUTROS_GENERICO, "COBERTURA TEM QUE EXISTIR", "C",
                                "31", 0, xml_apoe_premio_liquido_orig, FRANQCOB, FRANQCOB == 0 ? "Franquia não informada no arquivo de importação." : "" 
                                                                                         , PCBONUS, 0, false, "")) return false;

                    if (!Incrementa_Totais_Item(xml_apoe_premio_liquido_orig, 0, 0))
                        return false;
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados das coberturas. Erro: " + ex.Message);
            }
        }

        /// <summary>
        /// Maps four insurer coverage codes to internal codes, and every other code to -1. Example:
        /// 24 gives 336, 99 gives -1.
        /// </summary>
        protected int deParaCobertura(string cobertura)
        {
            switch(cobertura)
            {
                case "21":
                    return 334;
                case "57":
                    return 335;
                case "27":
                    return 337;
                case "24":
                    return 336;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Normalizes coverage descriptions by exact match. The RCF-V and Carta Verde variants
        /// merge into Danos Corporais or Danos Materiais. Unmatched text, including null, is
        /// returned unchanged.
        /// </summary>
        protected string formataDescricaoCobertura(string descricaoTokio)
        {
            string descricaoCobertura = "";

            switch (descricaoTokio)
            {
                case "APP - Invalidez permanente (por passageiro)":
                    descricaoCobertura = "APP Invalidez Permanente";
                    break;
                case "APP - Morte (por passageiro)":
                    descricaoCobertura = "APP Morte";
                    break;
                case "Acessórios":
                    descricaoCobertura = "ACESSÓRIOS";
                    break;
                case "Assistência 24 horas":
                    descricaoCobertura = "Assistencia 24 Horas";
                    break;
                case "Carro reserva":
                    descricaoCobertura = "CARRO RESERVA";
                    break;
                case "Kit Gás":
                    descricaoCobertura = "KIT GAS";
                    break;
                case "RCF-V - Danos Corporais":
                case "Carta Verde - Danos Corporais":
                    descricaoCobertura = "Danos Corporais";
                    break;
                case "RCF-V - Danos Materiais":
                case "Carta Verde - Danos Materiais":
                    descricaoCobertura = "Danos Materiais";
                    break;
                case "Vidros":
                    descricaoCobertura = "VIDROS";
                    break;
                default:
                    descricaoCobertura = descricaoTokio;
                    break;
            }

            return descricaoCobertura;
        }
    }
}
