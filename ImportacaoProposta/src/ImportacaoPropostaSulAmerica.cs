/*
 * Imports one insurer proposal per file, either an XML document whose root must be the element
 * named by NoDocumento or a JSON file deserialized into CJSON_SAS_PROPOSTA, and copies its values
 * into the fields and dataset-building methods of the ImportacaoProposta base class. abrirArquivo
 * must run before lerArquivo: it loads xdDocArquivo or propostaSAS, and lerArquivo reads whichever
 * one the file extension points to. For XML, lerArquivo drops endorsements and files of other
 * branches and maps payment and renewal data. It calls pegaDadosSegurado, pegaDadosParcelas,
 * pegaDadosCoberturas and pegaDadosVeiculos in that order before inserting the policy, item,
 * template and complement rows. For JSON, pegaDadosPropostaJSON does the whole mapping and
 * insertion in one pass, adding a generic coverage when the listed premiums fall short of the net
 * premium. Problems are reported through registrarErro, a false return or a rewrapped exception,
 * and failing JSON files may be moved to an error subfolder.
 */
using System;
using System.Linq;
using System.Xml;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;
using System.IO;
using System.Web.Hosting;
using Meldarel.JSON;
using System.Data.SqlClient;
using System.Globalization;

namespace ImportacaoProposta
{
    //*****SulAmérica******
    public class ImportacaoPropostaSulAmerica : ImportacaoProposta
    {
        /// <summary>
        /// Holds the parsed XML document from abrirArquivo until fecharArquivo clears it. Every XML
        /// reader method indexes into it from the NoDocumento root, so a missing child element
        /// yields null and the next indexer on it throws.
        /// </summary>
        private XmlDocument xdDocArquivo;
        /// <summary>
        /// Holds the deserialized JSON proposal set by abrirArquivo. lerArquivo and
        /// pegaDadosPropostaJSON read it without reloading, so it has to come from the same file
        /// that is being read.
        /// </summary>
        private CJSON_SAS_PROPOSTA propostaSAS;
        
        /// <summary>
        /// Root element name required of XML files, set in the constructor. abrirArquivo and
        /// lerArquivo both reject documents whose root differs, and every XML lookup starts from
        /// this element.
        /// </summary>
        String NoDocumento;

        /// <summary>
        /// Per-item values kept in this class instead of the base. pegaDadosVeiculos and
        /// pegaDadosPropostaJSON set all six to 0 at their start.
        /// </summary>
        double item_cob_cartaverde_premio;
        double item_cob_dmo_premio;
        double item_cob_dmo_is;
        double item_cob_extensaoperimetro_premio;
        /// <summary>
        /// The bodily-damage limit also feeds the JSON material-damage fallback. Because
        /// pegaDadosPropostaJSON zeroes it first, the fallback sees 0 when bodily damage was not
        /// contracted in the current file.
        /// </summary>
        double item_cob_rcfdc_is;
        double item_cob_rcfdm_is;

        /// <summary>
        /// Hands the connection, insurer, branch, PDF mask and import flags to the base
        /// constructor. atualizaDadosCliente defaults to true when the caller omits it.
        /// </summary>
        public ImportacaoPropostaSulAmerica(string connectionString,
                                            CSeguradora seguradora,
                                            CRamo ramo,
                                            string mascaraArquivo,
                                            string MascaraArquivoPDF,
                                            bool UmaPropostaPorArquivo,
                                            bool ExcluirArquivo,
                                            bool criticaCancelada,
                                            string usuario,
                                            bool importarObservacao,
                                            bool importarInterno,
                                            bool atualizaDadosCliente = true)
            : base(connectionString,
                   seguradora,
                   ramo,
                   "",
                   MascaraArquivoPDF,
                   UmaPropostaPorArquivo,
                   ExcluirArquivo,
                   criticaCancelada,
                   usuario,
                   importarObservacao,
                   importarInterno
                   , atualizaDadosCliente)
        {
            // Every XML lookup in the class is keyed on this name, so changing it changes both
            // which root abrirArquivo accepts and where all element paths begin.
            NoDocumento = "Calculo";
        }

        //Abrir arquivo
        protected override bool abrirArquivo(string NomeArquivo)
        {
            // Picks the loader by extension, compared upper-cased. A name ending in .xml in any
            // case is parsed as XML, and every other name goes down the JSON branch.
            if (NomeArquivo.ToUpper().EndsWith(".XML"))
            {
                // Load errors and a missing root element both end in the catch below, which
                // returns false without logging.
                try
                {
                    // A fresh document replaces the previous one before loading, so after a failed
                    // Load the field holds an empty document rather than the last file's nodes.
                    xdDocArquivo = new XmlDocument();
                    xdDocArquivo.Load(NomeArquivo);

                    // A well-formed XML file with another root is refused here with no error
                    // logged and totalPropostas unchanged.
                    if (xdDocArquivo.DocumentElement.Name != NoDocumento)
                    {
                        return false;
                    }

                    // An XML file carries exactly one proposal, so the counter is set to 1 rather
                    // than incremented as in the JSON branch.
                    totalPropostas = 1;
                }
                catch
                {
                    // Any exception while loading, including a null DocumentElement, only returns
                    // false. Nothing is logged and the file stays where it is, unlike the JSON
                    // branch.
                    return false;
                }
            }
            else
            {
                // Failures in this branch are logged and the file is moved to the error subfolder
                // before returning false.
                try
                {
                    // Counted before deserialization, so a JSON file that then fails to load still
                    // adds one to totalPropostas.
                    totalPropostas++;
                    // Deserializes the whole file into the proposal model. lerArquivo and
                    // pegaDadosPropostaJSON later read propostaSAS directly.
                    propostaSAS = CJSON._deserialized_json_data_from_file<CJSON_SAS_PROPOSTA>(NomeArquivo);

                    // A null result, such as from an empty file, is handled as a failure rather
                    // than read later.
                    if (propostaSAS == null)
                    {
                        // Before failing, the text in front of the first underscore of the file
                        // name is taken as apoe_num_seg so the logged error can be tied to a
                        // document number; for example, 12345_x.json gives 12345. A name without
                        // an underscore makes Substring throw, and the catch below handles that in
                        // the same way.
                        apoe_num_seg = System.IO.Path.GetFileName(nome_arquivo).Substring(0, System.IO.Path.GetFileName(nome_arquivo).IndexOf("_"));
                        // Sends the empty result down the same path as a deserialization error.
                        throw new Exception("Arquivo vazio.");
                    }

                }
                catch (Exception erro)
                {
                    // Logs into dsDataset with the exception text as the detail, so the message
                    // for an empty file reads Arquivo vazio.
                    registrarErro(dsDataset, "Falha no serviço Sul América de recuperação de proposta. Não foi possível abrir o arquivo.", erro.Message);
                    // Moving the file is best effort. If the move throws, the error stays logged
                    // and the method still returns false.
                    try
                    {
                        cTelveTro.moverArquivoDeImportacaoParaSubpastaERROS_DOWNLOADS(NomeArquivo);
                    }
                    catch { }
                    // A false return tells the caller that there is nothing to read from this
                    // file.
                    return false;
                }
            }
            // Reached only when the chosen branch loaded without an exception.
            return true;
        }

        //Fechar Arquivo
        protected override string fecharArquivo()
        {
            // Only the XML document is released here. propostaSAS stays set until the next JSON
            // file replaces it.
            xdDocArquivo = null;
            // Returns a log line that names the file mask held by the base.
            return "Importação de Proposta Sul America - Fechar Arq: " + MascaraArquivos;
        }

        //Ler arquivo
        protected override bool lerArquivo(string nomeArquivo)
        {
            // The JSON branch relies on propostaSAS from abrirArquivo. Any other extension is read
            // from xdDocArquivo.
            if (nomeArquivo.ToUpper().EndsWith(".JSON"))
            {
                // Exceptions from the checks below, including a null propostaSAS or a null
                // tipoDocumento, are caught at the end of this branch and rethrown with a
                // JSON-specific message.
                try
                {
                    // Verifica se existe tag de error na proposta
                    if (propostaSAS.Errors != null)
                    {
                        // Only the first entry of Errors is reported, then the file is moved to
                        // the error subfolder on a best-effort basis and the proposal is skipped.
                        // An empty but non-null Errors list makes the index throw, which the outer
                        // catch rewraps.
                        registrarErro(dsDataset, "Falha no serviço Sul América de recuperação de proposta. Não foi possível ler o arquivo.", propostaSAS.Errors[0].ToString());
                        try
                        {
                            cTelveTro.moverArquivoDeImportacaoParaSubpastaERROS_DOWNLOADS(nomeArquivo);
                        }
                        catch { }
                        return false;
                    }

                    // Endorsements are counted both as non-auto files and as endorsements, and
                    // then skipped. Upper-casing the file's value makes the comparison with the
                    // CWB constant case-insensitive on that side.
                    if (propostaSAS.tipoDocumento.ToUpper() == CWB.valSAS_TIPODOCUMENTO_ENDOSSO)
                    {
                        _NaoSaoPropostasAuto++;
                        _SaoEndossos++;
                        return false;   
                    }

                    // Verifica se faz sentido importar a proposta: Só interessa a importação dos arquivo referentes a ramos básicos de automóvel
                    if (!propostaSAS.CodigoRamo.Contains(CWB.valSAS_CODIGO_RAMO_AUTO))
                    {
                        // Only files whose CodigoRamo contains the CWB auto-branch constant
                        // continue. Because this is a Contains check, a longer code that includes
                        // the constant also passes.
                        _NaoSaoPropostasAuto++;
                        return false;
                    }

                    // All mapping and dataset insertion for JSON happens inside
                    // pegaDadosPropostaJSON, and a false return from it skips the proposal.
                    try
                    {
                        if (!pegaDadosPropostaJSON())
                            return false;
                    }
                    finally
                    {
                        // The finally block runs whether pegaDadosPropostaJSON returned true,
                        // returned false or threw, so unexpected values it collected are reported
                        // in every case. A failure of the notification itself is swallowed.
                        try
                        {
                            // pegaDadosPropostaJSON appends to camposNaoEsperados for an unlisted
                            // marital status or payment type, so a non-empty value means at least
                            // one such value was met.
                            if (camposNaoEsperados != "")
                            {
                                // Created only to read the brokerage trade name for the message
                                // body.
                                CControles controleLib = new CControles(conn.ConnectionString);
                                // Sends a notification listing the unexpected fields, the file,
                                // the client name and the brokerage. The text states that these
                                // values did not stop the import.
                                cTelveTro.notificarDBA("", "Importação Proposta Sul América - dados não esperados",
                                    "Dados diferentes do esperado: " + camposNaoEsperados + "\n<BR />" +
                                    "Arquivo: " + nomeArquivo + "\n<BR />" +
                                    "Cliente: " + nome + "\n<BR />" +
                                    "Corretora: " + controleLib.getFantasia() + "\n<BR />" +
                                    "\n<BR />OBS: O(s) dado(s) não esperado(s) não impede(m) a importação \n<BR />",
                                    CWB.EMAIL_DESENV_MELDAREL, "", CWB.EMAIL_DANIEL_MELDAREL, cTelveTro.getCaminhoAplicacaoWINBONUS(true), app_utilizado, EhCloudMELDAREL);
                            }
                        }
                        catch { }
                    }
                }
                catch (Exception erro)
                {
                    // Any exception from the JSON branch reaches the caller as a new exception
                    // naming the format, not as a false return.
                    throw new Exception("Não foi possível ler o arquivo de importação (formato JSON). Erro: " + erro.Message);
                }
            }
            else
            {
                // This branch reads the document loaded by abrirArquivo, and each missing element
                // surfaces as an exception rewrapped at the end.
                try
                {
                    // Repeats the root check. Here a mismatch is counted in
                    // _NaoSaoArquivosImportacao before the file is skipped.
                    if (xdDocArquivo.DocumentElement.Name != NoDocumento)
                    {
                        _NaoSaoArquivosImportacao++;
                        return false;
                    }

                    // Verifica se faz sentido importar a proposta: somente serão importadas as propostas Novas,
                    // Renovação WIINBONUS e Renovação Normal nosso cálculo
                    if (xdDocArquivo[NoDocumento]["idcTipoOperSeg"].InnerText == "2")
                    {
                        // An idcTipoOperSeg of 2 is counted both as a non-auto file and as an
                        // endorsement, and the file is skipped.
                        _NaoSaoPropostasAuto++;
                        _SaoEndossos++;
                        return false;
                    }

                    // Verifica se faz sentido importar a proposta:
                    // Só interessa a importação dos arquivo referentes a ramos básicos de automóvel
                    if (xdDocArquivo[NoDocumento]["codRamo"].InnerText != "310")
                    {
                        // Only a codRamo of exactly 310 continues. Any other value is counted as
                        // non-auto and skipped.
                        _NaoSaoPropostasAuto++;
                        return false;
                    }

                    // Reads the commission payment mode code. The switch then overwrites the same
                    // variable with a letter.
                    comcor_tipo_pagto = xdDocArquivo[NoDocumento]["Proposta"]["idcModoPagtoCom"].InnerText;
                    // Code 1 becomes I, and codes 2 and 3 both become P.
                    switch (comcor_tipo_pagto)
                    {
                        case "1":
                            comcor_tipo_pagto = "I";
                            break;
                        case "2":
                            comcor_tipo_pagto = "P";
                            break;
                        case "3":
                            comcor_tipo_pagto = "P";
                            break;
                        default:
                            // An unknown code counts a file error, logs it in DsDataset and stops
                            // before any client or policy data is built.
                            contArqErro++;
                            registrarErro(DsDataset, "Forma de Recebimento '" + comcor_tipo_pagto + "' não cadastrada.", "");
                            return false;
                    }

                    // Only idcTipoOperSeg 3 marks the proposal as a renewal. Every other value
                    // that passed the endorsement check is imported as not a renewal.
                    EhRenovacao = xdDocArquivo[NoDocumento]["idcTipoOperSeg"].InnerText == "3";
                    // Dates arrive split into dia, mes and ano elements and are joined as
                    // dd/MM/yyyy, with day and month padded to two digits. For example, dia 5 and
                    // mes 3 give 05/03/ followed by the year as sent.
                    apoe_vigencia_desde = xdDocArquivo[NoDocumento]["DatInicVigencia"]["dia"].InnerText.PadLeft(2, '0') + "/" +
                                          xdDocArquivo[NoDocumento]["DatInicVigencia"]["mes"].InnerText.PadLeft(2, '0') + "/" +
                                          xdDocArquivo[NoDocumento]["DatInicVigencia"]["ano"].InnerText;
                    apoe_vigencia_ate = xdDocArquivo[NoDocumento]["DatFimVigencia"]["dia"].InnerText.PadLeft(2, '0') + "/" +
                                        xdDocArquivo[NoDocumento]["DatFimVigencia"]["mes"].InnerText.PadLeft(2, '0') + "/" +
                                        xdDocArquivo[NoDocumento]["DatFimVigencia"]["ano"].InnerText;
                    // XML numbers use a dot as decimal separator. Replacing it with a comma before
                    // Double.Parse relies on the current culture reading a comma as the decimal
                    // point, so 1234.56 is parsed as 1234,56.
                    xml_apoe_premio_liquido_orig = Double.Parse(xdDocArquivo[NoDocumento]["valPremioLiq"].InnerText.ToString().Replace('.', ','));
                    apoe_num_seg = xdDocArquivo[NoDocumento]["Proposta"]["numDocSeguro"].InnerText;
                    // The calculation date becomes the send date, in the same dd/MM/yyyy form.
                    apoe_dt_envio = xdDocArquivo[NoDocumento]["DatCalculo"]["dia"].InnerText.PadLeft(2, '0') + "/" +
                                    xdDocArquivo[NoDocumento]["DatCalculo"]["mes"].InnerText.PadLeft(2, '0') + "/" +
                                    xdDocArquivo[NoDocumento]["DatCalculo"]["ano"].InnerText;
                    // An empty flgPagtoAntec leaves every advance-payment field as it was.
                    // Otherwise Convert.ToBoolean accepts true or false in any case and throws on
                    // other text, which the outer catch rewraps.
                    if (!xdDocArquivo[NoDocumento]["flgPagtoAntec"].InnerText.Equals(""))
                    {
                        apoe_prim_parc_antec = Convert.ToBoolean(xdDocArquivo[NoDocumento]["flgPagtoAntec"].InnerText) ? "true" : "false";
                        // Bank, agency, account and due date are read only when the first
                        // installment is paid in advance.
                        if (apoe_prim_parc_antec.Equals("true"))
                        {
                            // An empty value and 0 both count as not informed and leave the target
                            // field unchanged.
                            if (!xdDocArquivo[NoDocumento]["Cobranca"]["codBancoCobr"].InnerText.Equals("") && !xdDocArquivo[NoDocumento]["Cobranca"]["codBancoCobr"].InnerText.Equals("0"))
                            {
                                apoe_prim_parc_antec_banco = xdDocArquivo[NoDocumento]["Cobranca"]["codBancoCobr"].InnerText;
                            }
                            if (!xdDocArquivo[NoDocumento]["Cobranca"]["codAgenciaCobr"].InnerText.Equals("") && !xdDocArquivo[NoDocumento]["Cobranca"]["codAgenciaCobr"].InnerText.Equals("0"))
                            {
                                apoe_prim_parc_antec_agencia = xdDocArquivo[NoDocumento]["Cobranca"]["codAgenciaCobr"].InnerText;
                            }
                            if (!xdDocArquivo[NoDocumento]["Cobranca"]["numContaCorrCobr"].InnerText.Equals("") && !xdDocArquivo[NoDocumento]["Cobranca"]["numContaCorrCobr"].InnerText.Equals("0"))
                            {
                                apoe_prim_parc_antec_cheque = xdDocArquivo[NoDocumento]["Cobranca"]["numContaCorrCobr"].InnerText;
                            }
                            // Check digits are attached differently. The agency digit is appended
                            // directly, so 1234 and 5 give 12345, while the account digit follows
                            // a hyphen, so 6789 and 0 give 6789-0.
                            if (!xdDocArquivo[NoDocumento]["Cobranca"]["codDVAgenciaCobr"].InnerText.Equals(""))
                            {
                                apoe_prim_parc_antec_agencia = apoe_prim_parc_antec_agencia + xdDocArquivo[NoDocumento]["Cobranca"]["codDVAgenciaCobr"].InnerText;
                            }
                            if (!xdDocArquivo[NoDocumento]["Cobranca"]["codDVContaCorrCobr"].InnerText.Equals(""))
                            {
                                apoe_prim_parc_antec_cheque = apoe_prim_parc_antec_cheque + "-" + xdDocArquivo[NoDocumento]["Cobranca"]["codDVContaCorrCobr"].InnerText;
                            }

                            // The advance-payment date is used only when day, month and year are
                            // all present and non-zero.
                            if (!xdDocArquivo[NoDocumento]["Cobranca"]["DatPagtoAntec"]["dia"].InnerText.Equals("") &&
                                !xdDocArquivo[NoDocumento]["Cobranca"]["DatPagtoAntec"]["mes"].InnerText.Equals("") &&
                                !xdDocArquivo[NoDocumento]["Cobranca"]["DatPagtoAntec"]["ano"].InnerText.Equals("") &&
                                !xdDocArquivo[NoDocumento]["Cobranca"]["DatPagtoAntec"]["dia"].InnerText.Equals("0") &&
                                !xdDocArquivo[NoDocumento]["Cobranca"]["DatPagtoAntec"]["mes"].InnerText.Equals("0") &&
                                !xdDocArquivo[NoDocumento]["Cobranca"]["DatPagtoAntec"]["ano"].InnerText.Equals("0")
                                )
                            {
                                // The same date is stored twice: apoe_data_boleta as yyyy-MM-dd
                                // and apoepar_dt_venc as dd/MM/yyyy, both with two-digit day and
                                // month.
                                apoe_data_boleta = xdDocArquivo[NoDocumento]["Cobranca"]["DatPagtoAntec"]["ano"].InnerText + "-" +
                                                   xdDocArquivo[NoDocumento]["Cobranca"]["DatPagtoAntec"]["mes"].InnerText.PadLeft(2, '0') + "-" +
                                                   xdDocArquivo[NoDocumento]["Cobranca"]["DatPagtoAntec"]["dia"].InnerText.PadLeft(2, '0');
                                apoepar_dt_venc = xdDocArquivo[NoDocumento]["Cobranca"]["DatPagtoAntec"]["dia"].InnerText.PadLeft(2, '0') + "/" +
                                                  xdDocArquivo[NoDocumento]["Cobranca"]["DatPagtoAntec"]["mes"].InnerText.PadLeft(2, '0') + "/" +
                                                  xdDocArquivo[NoDocumento]["Cobranca"]["DatPagtoAntec"]["ano"].InnerText;
                            }
                        }
                    }
                    // For the collection document type, DCC maps to A and FCP to B. An empty code
                    // or any other code leaves apoe_forma_pagto unchanged.
                    string _SigTipoDocCobr = xdDocArquivo[NoDocumento]["Cobranca"]["sigTipoDocCobr"].InnerText;
                    if (!_SigTipoDocCobr.Equals(""))
                    {
                        switch (_SigTipoDocCobr)
                        {
                            case "DCC": // Debito Conta Corrente
                                apoe_forma_pagto = "A";
                                break;
                            case "FCP": // Carnê
                                apoe_forma_pagto = "B";
                                break;
                            default: // Boleto vinculado
                                break;
                        }
                    }

                    // Fills the client fields and inserts the contact rows before the client row
                    // itself. It only ever returns true, so only its exceptions can stop the
                    // import here.
                    pegaDadosSegurado();
                    // The rest of the proposal is built only when the client row is accepted.
                    // Otherwise the file is skipped with false.
                    if (Insere_Cliente_DataTable())
                    {
                        // The producer commission discount must parse or the XML read fails. The
                        // broker commission below falls back to 0 on any parse error or missing
                        // element.
                        apoe_desconto_comissao = Double.Parse(xdDocArquivo[NoDocumento]["Corretor"]["pctDescComProdr"].InnerText.ToString().Replace('.', ','));
                        try
                        {
                            comcorperc_perc_comissao = Double.Parse(xdDocArquivo[NoDocumento]["Corretor"]["pctComisCorretor"].InnerText.ToString().Replace('.', ','));
                        }
                        catch
                        {
                            comcorperc_perc_comissao = 0;
                        }

                        // Order matters. Installments set policy cost, interest and IOF for the
                        // recalculation below, and coverages run before vehicles so
                        // pegaDadosVeiculos can see item_cob_casco_franquia when it checks the
                        // deductible type.
                        if (!pegaDadosParcelas())
                            return false;

                        Inicializa_variaveis_item();

                        if (!pegaDadosCoberturas())
                            return false;

                        if (!pegaDadosVeiculos())
                            return false;

                        //Recalcula o prêmio e alíquota de IOF (As vezes o IOF não é enviado pela SulAmerica"
                        apoe_premio_total_orig = apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig + valor_iof;                        
                        // The total premium is rebuilt from net premium, policy cost, installment
                        // interest and the IOF summed in pegaDadosParcelas, replacing
                        // valPremioTotal. When no IOF rate is known yet and the base is positive,
                        // the rate is derived: net 1000, cost 0, interest 0 and IOF 73.80 give a
                        // total of 1073.80 and a rate of (1073.80/1000 - 1) * 100 = 7.38.
                        if (perc_iof == 0 && (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) > 0)
                        {
                            // Recomputes interest as what the total leaves after IOF, net premium
                            // and policy cost, rounded to cents. That is the interest already
                            // read, up to rounding.
                            apoe_adicfrac_valor_orig = Math.Round(apoe_premio_total_orig - valor_iof - apoe_premio_liquido_orig - apoe_custo_apolice_orig, 2);

                            // Interest of 1.00 or less is dropped from the divisor while the total
                            // still contains it. With interest 0.50 in the example above, the rate
                            // becomes (1074.30/1000 - 1) * 100 = 7.43.
                            if (apoe_adicfrac_valor_orig <= 1) apoe_adicfrac_valor_orig = 0;

                            perc_iof = ((apoe_premio_total_orig / (apoe_premio_liquido_orig + 
                                                                   apoe_custo_apolice_orig +
                                                                   apoe_adicfrac_valor_orig)) - 1) * 100;
                            // The rate is kept with two decimals.
                            perc_iof = Math.Round(perc_iof, 2);
                        }

                        //Cobrança
                        if (!xdDocArquivo[NoDocumento]["Cobranca"]["numNossoNumeroFCA"].InnerText.Trim().Equals("") &&
                            !xdDocArquivo[NoDocumento]["Cobranca"]["numNossoNumeroFCA"].InnerText.Equals("0"))
                        {
                            // The bank slip number is stored only when it is present, not blank
                            // and not 0.
                            apoe_num_boleta = xdDocArquivo[NoDocumento]["Cobranca"]["numNossoNumeroFCA"].InnerText;
                        }

                        // Policy, item and template rows are inserted in this order, and the first
                        // one that fails ends the import with false.
                        if (!Insere_Apolice_Dataset())
                            return false;

                        if (!Insere_Item_Dataset())
                            return false;

                        if (!Insere_Template_Dataset())
                            return false;

                        // When the previous insurer code is 0, no previous-policy fields are
                        // copied and no complement row is inserted. Otherwise the previous policy
                        // number, which also goes to Apolice_Anterior, and its end date in
                        // dd/MM/yyyy are set before Insere_Complemento_Dataset.
                        apoeitcom_seguradora_ant = xdDocArquivo[NoDocumento]["Renovacao"]["codSegraAnterior"].InnerText;
                        if (apoeitcom_seguradora_ant != "0")
                        {
                            apoeitcom_num_apolice_ant = xdDocArquivo[NoDocumento]["Renovacao"]["numApoliceAnterior"].InnerText;
                            Apolice_Anterior = apoeitcom_num_apolice_ant;
                            apoeitcom_dt_vencimento_ant = xdDocArquivo[NoDocumento]["Renovacao"]["DatFimVigenciaAnt"]["dia"].InnerText.PadLeft(2, '0') + "/" +
                                                          xdDocArquivo[NoDocumento]["Renovacao"]["DatFimVigenciaAnt"]["mes"].InnerText.PadLeft(2, '0') + "/" +
                                                          xdDocArquivo[NoDocumento]["Renovacao"]["DatFimVigenciaAnt"]["ano"].InnerText;
                            if (!Insere_Complemento_Dataset())
                                return false;
                        }
                    }
                    else
                    {
                        // A client row that was not accepted skips the whole proposal.
                        return false;
                    }

                }
                catch (Exception erro)
                {
                    // Any exception in the XML path, such as a missing element that leaves an
                    // indexer with null or a number that does not parse, is rethrown with the
                    // format named in the message.
                    throw new Exception("Não foi possível ler o arquivo de importação (formato XML). Erro: " + erro.Message);
                }
            }
            return true;
        }

        /// <summary>
        /// Finds the payment option matching the selected number of installments and copies its
        /// cost, interest, IOF, total and installment amounts into the base fields.
        /// </summary>
        private bool pegaDadosParcelas()
        {
            // int.Parse throws on an empty or non-numeric count, and the exception reaches
            // lerArquivo's catch.
            tparc = int.Parse(xdDocArquivo[NoDocumento]["FormasPagto"]["qtdParcelasSelecionada"].InnerText);
            int i = 0;
            // Scans the FormasPagto children in document order until one has a qtdParcelas equal
            // to tparc, so the first match wins. If nothing matches, the index runs past the
            // children, ChildNodes[i] returns null and the next indexer throws.
            while (tparc != Convert.ToInt32(xdDocArquivo[NoDocumento]["FormasPagto"].ChildNodes[i]["qtdParcelas"].InnerText.ToString()))
            {
                i++;
            }

            apoe_custo_apolice_orig = Double.Parse(xdDocArquivo[NoDocumento]["FormasPagto"].ChildNodes[i]["valCapolPrimeiraParcela"].InnerText.ToString().Replace('.', ','));
            apoe_adicfrac_valor_orig = Double.Parse(xdDocArquivo[NoDocumento]["FormasPagto"].ChildNodes[i]["valJurosTotal"].InnerText.ToString().Replace('.', ','));
            // Total IOF is the first installment's IOF plus the other installments' IOF times
            // their count. For example, 4 installments with first-installment IOF 20.00 and later
            // ones 18.00 give 3 * 18.00 + 20.00 = 74.00.
            double iof = (tparc - 1) * Double.Parse(xdDocArquivo[NoDocumento]["FormasPagto"].ChildNodes[i]["valIOFDemaisParcelas"].InnerText.ToString().Replace('.', ',')) + 
                             Double.Parse(xdDocArquivo[NoDocumento]["FormasPagto"].ChildNodes[i]["valIOFPrimeiraParcela"].InnerText.ToString().Replace('.', ','));
            valor_iof = iof;
            // lerArquivo overwrites this total afterwards with the sum it rebuilds.
            apoe_premio_total_orig = Double.Parse(xdDocArquivo[NoDocumento]["FormasPagto"].ChildNodes[i]["valPremioTotal"].InnerText.ToString().Replace('.', ','));
            // One value covers the first installment and another covers every installment after
            // it.
            apoepar_valor_pri = Double.Parse(xdDocArquivo[NoDocumento]["FormasPagto"].ChildNodes[i]["valPrimeiraParcela"].InnerText.ToString().Replace('.', ','));
            apoepar_valor_segunda = Double.Parse(xdDocArquivo[NoDocumento]["FormasPagto"].ChildNodes[i]["valDemaisParcelas"].InnerText.ToString().Replace('.', ','));
            // Always true here. Any problem above surfaces only as an exception.
            return true;
        }

        /// <summary>
        /// Copies the insured's identity, address and contacts from Proposta/Segurado into the base
        /// fields and adds one contact row for each phone or e-mail found. It always returns true
        /// and fails only by exception.
        /// </summary>
        private bool pegaDadosSegurado()
        {
            //Segurado
            cpf_cnpj = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["numCpfCnpj"].InnerText;
            tipo = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["idcTipoPessoa"].InnerText;
            nome = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["nmeSegurado"].InnerText;
            // Birth date, sex, marital status and identity document are read only when
            // idcTipoPessoa is F. For any other type those fields keep their previous values.
            if (tipo.Equals("F"))
            {
                dtnascimento = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["DatNascSegdo"]["dia"].InnerText.PadLeft(2, '0') + "/" +
                               xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["DatNascSegdo"]["mes"].InnerText.PadLeft(2, '0') + "/" +
                               xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["DatNascSegdo"]["ano"].InnerText;
                sexo = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["idcSexoSegdo"].InnerText;
                estadocivil = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["idcEstadoCivil"].InnerText;

                // Marital status O is stored as N, and every other code passes through unchanged.
                if (estadocivil == "O") estadocivil = "N";

                rg_num = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["numIdentidade"].InnerText;
                rg_orgao_expedidor = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["nmeOrgaoEmitIdent"].InnerText;
                // The identity issue date is joined into dd/MM/yyyy like the other split dates.
                rg_dt_expedicao = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["DatEmissaoIdent"]["dia"].InnerText.PadLeft(2, '0') + "/" +
                                xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["DatEmissaoIdent"]["mes"].InnerText.PadLeft(2, '0') + "/" +
                                xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["DatEmissaoIdent"]["ano"].InnerText;
            }
            //Endereço
            endereco = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["Endereco"]["dscLograEndereco"].InnerText;
            // The complement is appended only when the street text does not already contain it. An
            // empty complement is always contained, so nothing is appended in that case.
            if (!endereco.Contains(xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["Endereco"]["dscComplEndereco"].InnerText))
                endereco = endereco + " " + xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["Endereco"]["dscComplEndereco"].InnerText;
            bairro = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["Endereco"]["nmeBairroEndereco"].InnerText;
            cidade = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["Endereco"]["nmeCidadeEndereco"].InnerText;
            uf = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["Endereco"]["sigUfEndereco"].InnerText;
            // The postal code is the main part left-padded with zeros to five digits, a hyphen,
            // and the complement as sent. For example, main part 1310 and complement 100 give
            // 01310-100.
            cep = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["Endereco"]["numCepEndereco"].InnerText.ToString().PadLeft(5, '0') + "-" +
                  xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["Endereco"]["numComplCepEndereco"].InnerText;
            //Contatos
            if (xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscTelSegdo"] != null &&
                xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscTelSegdo"].InnerText != "0" &&
                xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscTelSegdo"].InnerText != "")
            {
                // A phone is used only when its element exists and is neither empty nor 0. An area
                // code is put in front in parentheses and an extension appended as ' ramal ' plus
                // the number, each only under the same exists, non-empty and non-0 rule.
                string strTel = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscTelSegdo"].InnerText;
                if (xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["codDDDSegdo"] != null &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["codDDDSegdo"].InnerText != "0" &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["codDDDSegdo"].InnerText != "")
                    strTel = "(" + xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["codDDDSegdo"].InnerText + ") " + strTel;

                if (xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["numRamalSegdo"] != null &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["numRamalSegdo"].InnerText != "0" &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["numRamalSegdo"].InnerText != "")
                    strTel = strTel + " ramal " + xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["numRamalSegdo"].InnerText;

                // Stored under the residential phone label.
                Insere_Contato_Cliente_DataTable("Tel. Res.", strTel, "");
            }

            // Unlike the phone elements, dscEmailSegdo is read without a null check, so its
            // absence throws. An empty e-mail adds no row.
            if (xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscEmailSegdo"].InnerText != "")
                Insere_Contato_Cliente_DataTable("E-mail", xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscEmailSegdo"].InnerText, "");

            // The business phone uses its own area-code and extension elements under the same
            // rules as the residential one.
            if (xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscTelComSegdo"] != null &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscTelComSegdo"].InnerText != "0" &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscTelComSegdo"].InnerText != "")
            {
                string strTel = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscTelComSegdo"].InnerText;
                if (xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["codDDDComSegdo"] != null &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["codDDDComSegdo"].InnerText != "0" &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["codDDDComSegdo"].InnerText != "")
                    strTel = "(" + xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["codDDDComSegdo"].InnerText + ") " + strTel;

                if (xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["numRamalComSegdo"] != null &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["numRamalComSegdo"].InnerText != "0" &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["numRamalComSegdo"].InnerText != "")
                    strTel = strTel + " ramal " + xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["numRamalComSegdo"].InnerText;

                Insere_Contato_Cliente_DataTable("Tel. Com.", strTel, "");
            }

            // The mobile number gets an area code but never an extension.
            if (xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscCelularSegdo"] != null &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscCelularSegdo"].InnerText != "0" &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscCelularSegdo"].InnerText != "")
            {
                string strCel = xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["dscCelularSegdo"].InnerText;
                if (xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["codDDDCelSegdo"] != null &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["codDDDCelSegdo"].InnerText != "0" &&
                    xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["codDDDCelSegdo"].InnerText != "")
                    strCel = "(" + xdDocArquivo[NoDocumento]["Proposta"]["Segurado"]["codDDDCelSegdo"].InnerText + ") " + strCel;

                // Stored under the mobile label, so each file adds at most four contact rows.
                Insere_Contato_Cliente_DataTable("Celular", strCel, "");
            }

            return true;
        }

        /// <summary>
        /// Fills the vehicle fields, maps fuel and deductible codes to text and adds
        /// apoe_idx_premio to the net premium. Every exception is rewrapped with a vehicle-specific
        /// message.
        /// </summary>
        private bool pegaDadosVeiculos()
        {
            try
            {
                // Resets the item sequence to 1 and zeroes this class's per-item fields before
                // reading. tot_itens is fixed at one vehicle per file.
                apoeit_sequencial = 1;
                item_cob_cartaverde_premio = 0;
                item_cob_dmo_premio = 0;
                item_cob_dmo_is = 0;
                item_cob_extensaoperimetro_premio = 0;
                item_cob_rcfdc_is = 0;
                item_cob_rcfdm_is = 0;
                tot_itens = "1";

                //Veiculo
                marca = xdDocArquivo[NoDocumento]["Veiculo"]["sigFabric"].InnerText;
                modelo = xdDocArquivo[NoDocumento]["Veiculo"]["dscMarcaTipo"].InnerText;
                campo10 = xdDocArquivo[NoDocumento]["Veiculo"]["sigChassi"].InnerText;
                // The plate is the letter part followed directly by the number part, with no
                // separator.
                campo5 = xdDocArquivo[NoDocumento]["Veiculo"]["sigPlaca"].InnerText +
                         xdDocArquivo[NoDocumento]["Veiculo"]["numPlaca"].InnerText;
                campo7 = xdDocArquivo[NoDocumento]["Veiculo"]["numAnoModelo"].InnerText;
                combustivel = xdDocArquivo[NoDocumento]["Veiculo"]["codTipoCombust"].InnerText;

                // Fuel codes become fixed texts. An unlisted code counts a file error and is
                // logged, but the raw code is kept and the import continues.
                switch (combustivel)
                {
                    case "1":
                        combustivel = "GASOLINA";
                        break;
                    case "2":
                        combustivel = "ÁLCOOL";
                        break;
                    case "3":
                        combustivel = "DIESEL";
                        break;
                    case "5":
                        combustivel = "ELÉTRICO";
                        break;
                    case "8":
                        combustivel = "GASOLINA E ÁLCOOL";
                        break;
                    case "9":
                        combustivel = "GAS E ADAPTADO A GÁS";
                        break;
                    case "10":
                        combustivel = "ÁLCOOL E ADAPT A GÁS";
                        break;
                    case "11":
                        combustivel = "GAS/ÁLCOOL E GÁS";
                        break;
                    case "12":
                        combustivel = "GAS/ÁLCOOL ADAPT GÁS";
                        break;
                    case "13":
                        combustivel = "SEM COMBUSTÍVEL";
                        break;
                    case "14":
                        combustivel = "GÁS (FÁBRICA)";
                        break;
                    case "16":
                        combustivel = "GASOLINA E ELÉTRICO";
                        break;
                    default:
                        contArqErro++;
                        registrarErro(DsDataset, "Novo combustível selecionado: código " + combustivel + ".", "");
                        break;
                }

                // Only the exact text false marks the vehicle as used. Any other value, including
                // empty or False, yields SIM.
                if (xdDocArquivo[NoDocumento]["Veiculo"]["flgVeiculoNovo"].InnerText == "false")
                {
                    campo13 = "NÃO";
                }
                else
                {
                    campo13 = "SIM";
                }
                // fatAjusteLmi is a factor scaled to a percentage, so 1.1 gives about 110. It is
                // parsed with the same dot-to-comma replacement as the other numbers.
                campo14 = (double.Parse((xdDocArquivo[NoDocumento]["TipoContratacao"]["fatAjusteLmi"].InnerText).Replace(@".", ","))) * 100;

                //Franquia
                string t_franq = xdDocArquivo[NoDocumento]["Franquia"]["idcFranquia"].InnerText;
                // F and O both map to OBRIGATÓRIA. An unknown code is fatal only when a positive
                // hull deductible was read, which pegaDadosCoberturas sets before this method
                // runs. With no positive deductible the type is left empty.
                switch (t_franq)
                {
                    case "R":
                        tipo_franq = "REDUZIDA";
                        break;
                    case "F":
                    case "O":
                        tipo_franq = "OBRIGATÓRIA";
                        break;
                    case "N":
                        tipo_franq = "NORMAL";
                        break;
                    case "M":
                        tipo_franq = "MAJORADA";
                        break;
                    default:
                        if (item_cob_casco_franquia > 0)
                        {
                            contArqErro++;
                            throw new Exception("Tipo de Franquia Sul América de código '" + t_franq + "' desconhecida. Entre em contato com a MELDAREL e informe o novo código de tipo de franquia.");
                        }
                        else
                        {
                            tipo_franq = "";
                        }
                        break;
                }
                // The FIPE model code is copied as text.
                campo16 = xdDocArquivo[NoDocumento]["Veiculo"]["codModeloFipe"].InnerText;
                // Adds apoe_idx_premio to both the net premium and tot_premio_liq_itens, using
                // whatever value it holds after the coverage step.
                apoe_premio_liquido_orig = apoe_premio_liquido_orig + apoe_idx_premio;
                tot_premio_liq_itens = tot_premio_liq_itens + apoe_idx_premio;
            }
            catch (Exception erro)
            {
                // Any failure here, including the unknown-deductible exception above, becomes one
                // exception whose message lerArquivo wraps once more.
                throw new Exception("Não foi possível ler os dados do veículo no arquivo. Erro: " + erro.Message);
            }
            return true;
        }

        /// <summary>
        /// Reads the coverage type, the bonus data and the hull coverage, then each optional
        /// guarantee whose flgContratada is exactly true, adding a coverage row and item totals for
        /// each. The first rejected row returns false, and missing elements or bad numbers throw.
        /// </summary>
        private bool pegaDadosCoberturas()
        {

            // The code is overwritten in place with its text form.
            tipo_cobert = xdDocArquivo[NoDocumento]["Cobertura"]["codTipoCobertura"].InnerText;
            // An unknown coverage type code counts a file error and is logged, but the raw code is
            // kept and processing continues.
            switch (tipo_cobert)
            {
                case "0":
                    tipo_cobert = "NÃO INFORMADO";
                    break;
                case "1":
                    tipo_cobert = "COMPREENSIVA";
                    break;
                case "2":
                    tipo_cobert = "INCÊNDIO E ROUBO";
                    break;
                case "3":
                    tipo_cobert = "RCF";
                    break;
                case "4":
                    tipo_cobert = "INDENIZAÇÃO INTEGRAL";
                    break;
                case "5":
                    tipo_cobert = "COLISÃO E INCÊNDIO";
                    break;
                default:
                    contArqErro++;
                    registrarErro(DsDataset, "Tipo da Cobertura inválido: " + tipo_cobert + ".", "");
                    break;
            }
            // Bonus percent and class stay strings here and are parsed in the hull call.
            // Non-numeric text there throws.
            apoeitcob_bonus_perc = xdDocArquivo[NoDocumento]["Renovacao"]["pctDescBonus"].InnerText;
            apoeitcob_bonus_anos = xdDocArquivo[NoDocumento]["Renovacao"]["codClasseBonus"].InnerText;
            //Casco
            item_cob_casco_premio = Double.Parse(xdDocArquivo[NoDocumento]["valPremioCasco"].InnerText.ToString().Replace('.', ','));
            // Insured amounts use the same dot-to-comma parse as premiums.
            item_cob_casco_is = Double.Parse(xdDocArquivo[NoDocumento]["Veiculo"]["valCotacao"].InnerText.ToString().Replace('.', ','));
            item_cob_casco_franquia = Double.Parse(xdDocArquivo[NoDocumento]["Franquia"]["valFranquiaCasco"].InnerText.ToString().Replace('.', ','));

            // The hull row is the only one in this method that carries bonus percent and class.
            // Every guarantee below passes 0 for both.
            if (!Inclui_Coberturas_Dataset(331, "CASCO", "C", "31", item_cob_casco_is, item_cob_casco_premio, item_cob_casco_franquia, "", double.Parse(apoeitcob_bonus_perc), int.Parse(apoeitcob_bonus_anos), false, ""))
                return false;

            // Incrementa_Totais_Item takes premium, deductible and insured amount in that order,
            // and all calls below follow the same order.
            Incrementa_Totais_Item(item_cob_casco_premio, item_cob_casco_franquia, item_cob_casco_is);

            // Each optional guarantee is added only when its flag text is exactly true. The
            // element itself must exist, or the indexer throws.
            if (xdDocArquivo[NoDocumento]["Vidros"]["flgContratada"].InnerText == "true")
            {
                item_cob_vidros_premio = Double.Parse(xdDocArquivo[NoDocumento]["Vidros"]["valPremio"].InnerText.ToString().Replace('.', ','));
                item_cob_vidros_franquia = Double.Parse(xdDocArquivo[NoDocumento]["Vidros"]["valFranquiaVidros"].InnerText.ToString().Replace('.', ','));

                // Glass passes category A while most other guarantees pass C; ValorNovo also
                // passes A.
                if (!Inclui_Coberturas_Dataset(-1, "VIDROS", "A", "31", 0, item_cob_vidros_premio, item_cob_vidros_franquia, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_vidros_premio, item_cob_vidros_franquia, 0);
            }

            if (xdDocArquivo[NoDocumento]["CartaVerde"]["flgContratada"].InnerText == "true")
            {
                // Green card has only a premium, with no deductible or insured amount.
                item_cob_cartaverde_premio = Double.Parse(xdDocArquivo[NoDocumento]["CartaVerde"]["valPremio"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "CARTA VERDE", "C", "31", 0, item_cob_cartaverde_premio, 0, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_cartaverde_premio, 0, 0);
            }

            if (xdDocArquivo[NoDocumento]["CarroReserva"]["flgContratada"].InnerText == "true")
            {
                // Replacement car is added with premium only.
                item_cob_carroreserva_premio = Double.Parse(xdDocArquivo[NoDocumento]["CarroReserva"]["valPremio"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "CARRO RESERVA", "C", "31", 0, item_cob_carroreserva_premio, 0, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_carroreserva_premio, 0, 0);
            }

            if (xdDocArquivo[NoDocumento]["DMO"]["flgContratada"].InnerText == "true")
            {
                // DMO here carries only a premium, and item_cob_dmo_is stays at 0 in the XML path.
                item_cob_dmo_premio = Double.Parse(xdDocArquivo[NoDocumento]["DMO"]["valPremio"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "DMO", "C", "31", 0, item_cob_dmo_premio, 0, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_dmo_premio, 0, 0);
            }


            if (xdDocArquivo[NoDocumento]["ValorNovo"]["flgContratada"].InnerText == "true")
            {
                // Value-of-new is added with premium only and category A.
                item_cob_valornovo_premio = Double.Parse(xdDocArquivo[NoDocumento]["ValorNovo"]["valPremio"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "VALOR NOVO", "A", "31", 0, item_cob_valornovo_premio, 0, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_valornovo_premio, 0, 0);
            }

            if (xdDocArquivo[NoDocumento]["LanternasFarois"]["flgContratada"].InnerText == "true")
            {
                // One premium covers headlights, tail-lights and mirrors, and each part has its
                // own deductible.
                item_cob_lanternas_premio = Double.Parse(xdDocArquivo[NoDocumento]["LanternasFarois"]["valPremio"].InnerText.ToString().Replace('.', ','));
                item_cob_lanternas_franquia = Double.Parse(xdDocArquivo[NoDocumento]["LanternasFarois"]["valFranquiaLanterna"].InnerText.ToString().Replace('.', ','));
                item_cob_farol_franquia = Double.Parse(xdDocArquivo[NoDocumento]["LanternasFarois"]["valFranquiaFarol"].InnerText.ToString().Replace('.', ','));
                item_cob_retrovisores_franquia = Double.Parse(xdDocArquivo[NoDocumento]["LanternasFarois"]["valFranquiaRetrovisor"].InnerText.ToString().Replace('.', ','));

                // The headlight row carries the premium and its deductible. The tail-light and
                // mirror rows carry zero premium and only their deductibles.
                if (!Inclui_Coberturas_Dataset(-1, "FARÓIS", "C", "31", 0, item_cob_lanternas_premio, item_cob_farol_franquia, "", 0, 0, false, ""))
                    return false;

                if (!Inclui_Coberturas_Dataset(-1, "LANTERNAS", "C", "31", 0, 0, item_cob_lanternas_franquia, "", 0, 0, false, ""))
                    return false;

                if (!Inclui_Coberturas_Dataset(-1, "RETROVISORES", "C", "31", 0, 0, item_cob_retrovisores_franquia, "", 0, 0, false, ""))
                    return false;

                // The totals add the shared premium once, together with the tail-light deductible.
                Incrementa_Totais_Item(item_cob_lanternas_premio, item_cob_lanternas_franquia, 0);
            }

            if (xdDocArquivo[NoDocumento]["Carroceria"]["flgContratada"].InnerText == "true")
            {
                // Bodywork carries premium and deductible, both added to the totals.
                item_cob_carroceria_premio = Double.Parse(xdDocArquivo[NoDocumento]["Carroceria"]["valPremio"].InnerText.ToString().Replace('.', ','));
                item_cob_carroceria_franquia = Double.Parse(xdDocArquivo[NoDocumento]["Carroceria"]["valFranquia"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "CARROCERIA", "C", "31", 0, item_cob_carroceria_premio, item_cob_carroceria_franquia, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_carroceria_premio, item_cob_carroceria_franquia, 0);
            }

            if (xdDocArquivo[NoDocumento]["DiariasIndisp"]["flgContratada"].InnerText == "true")
            {
                // Unavailability daily payments are added with premium only.
                item_cob_diariaindisp_premio = Double.Parse(xdDocArquivo[NoDocumento]["DiariasIndisp"]["valPremio"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "Diárias Indisponíveis", "C", "31", 0, item_cob_diariaindisp_premio, 0, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_diariaindisp_premio, 0, 0);
            }

            if (xdDocArquivo[NoDocumento]["Assist24h"]["flgContratada"].InnerText == "true")
            {
                // Assistance is parsed without the ToString call the others use, but with the same
                // dot-to-comma replacement.
                item_cob_assist24hs_premio = Double.Parse(xdDocArquivo[NoDocumento]["Assist24h"]["valPremio"].InnerText.Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "ASSISTÊNCIA 24 HORAS", "C", "31", 0, item_cob_assist24hs_premio, 0, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_assist24hs_premio, 0, 0);
            }

            if (xdDocArquivo[NoDocumento]["DespesasExtra"]["flgContratada"].InnerText == "true")
            {
                // Extra expenses are added with premium only.
                item_cob_despextra_premio = Double.Parse(xdDocArquivo[NoDocumento]["DespesasExtra"]["valPremio"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "DespesasExtra", "C", "31", 0, item_cob_despextra_premio, 0, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_despextra_premio, 0, 0);
            }

            if (xdDocArquivo[NoDocumento]["BINC"]["flgContratada"].InnerText == "true")
            {
                // BINC is added with premium only.
                item_cob_binc_premio = Double.Parse(xdDocArquivo[NoDocumento]["BINC"]["valPremio"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "Binc", "C", "31", 0, item_cob_binc_premio, 0, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_binc_premio, 0, 0);
            }

            if (xdDocArquivo[NoDocumento]["App"]["flgContratada"].InnerText == "true")
            {
                // Death and disability get separate rows with codes 336 and 337. The disability
                // premium is read only after the death row has been accepted.
                item_cob_appmorte_premio = Double.Parse(xdDocArquivo[NoDocumento]["App"]["valPremioAppMorte"].InnerText.ToString().Replace('.', ','));
                item_cob_appmorte_is = Double.Parse(xdDocArquivo[NoDocumento]["App"]["valSaldoLMRAppMorte"].InnerText.ToString().Replace('.', ','));
                item_cob_appinvalidez_is = Double.Parse(xdDocArquivo[NoDocumento]["App"]["valSaldoLMRAppIP"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(336, "APP MORTE", "C", "31", item_cob_appmorte_is, item_cob_appmorte_premio, 0, "", 0, 0, false, ""))
                    return false;

                item_cob_appinvalidez_premio = Double.Parse(xdDocArquivo[NoDocumento]["App"]["valPremioAppIP"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(337, "APP INVALIDEZ", "C", "31", item_cob_appinvalidez_is, item_cob_appinvalidez_premio, 0, "", 0, 0, false, ""))
                    return false;

                // The totals add both premiums in one call, with item_cob_app_is as the insured
                // amount.
                Incrementa_Totais_Item(item_cob_appmorte_premio + item_cob_appinvalidez_premio, 0, item_cob_app_is);
            }

            if (xdDocArquivo[NoDocumento]["ExtPerimetro"]["flgContratada"].InnerText == "true")
            {
                // Perimeter extension is added with premium only.
                item_cob_extensaoperimetro_premio = Double.Parse(xdDocArquivo[NoDocumento]["ExtPerimetro"]["valPremio"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "ExtPerimetro", "C", "31", 0, item_cob_extensaoperimetro_premio, 0, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_extensaoperimetro_premio, 0, 0);
            }

            if (xdDocArquivo[NoDocumento]["Blindagem"]["flgContratada"].InnerText == "true")
            {
                // Armouring is added with premium only.
                item_cob_blindagem_premio = Double.Parse(xdDocArquivo[NoDocumento]["Blindagem"]["valPremio"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "Blindagem", "C", "31", 0, item_cob_blindagem_premio, 0, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_blindagem_premio, 0, 0);
            }

            if (xdDocArquivo[NoDocumento]["RCFDC"]["flgContratada"].InnerText == "true")
            {
                // Third-party bodily damage carries its limit as the insured amount in both the
                // row and the totals.
                item_cob_rcfdc_premio = Double.Parse(xdDocArquivo[NoDocumento]["RCFDC"]["valPremio"].InnerText.ToString().Replace('.', ','));
                item_cob_rcfdc_is = Double.Parse(xdDocArquivo[NoDocumento]["RCFDC"]["valLmrRCFDC"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "DANOS CORPORAIS", "C", "31", item_cob_rcfdc_is, item_cob_rcfdc_premio, 0, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_rcfdc_premio, 0, item_cob_rcfdc_is);
            }

            if (xdDocArquivo[NoDocumento]["RCFDM"]["flgContratada"].InnerText == "true")
            {
                // Third-party material damage also carries its limit as the insured amount in both
                // the row and the totals.
                item_cob_rcfdm_premio = Double.Parse(xdDocArquivo[NoDocumento]["RCFDM"]["valPremio"].InnerText.ToString().Replace('.', ','));
                item_cob_rcfdm_is = Double.Parse(xdDocArquivo[NoDocumento]["RCFDM"]["valLmrRCFDM"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "DANOS MATERIAIS", "C", "31", item_cob_rcfdm_is, item_cob_rcfdm_premio, 0, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_rcfdm_premio, 0, item_cob_rcfdm_is);
            }

            if (xdDocArquivo[NoDocumento]["AppDMH"]["flgContratada"].InnerText == "true")
            {
                // Medical and hospital expenses are added with premium only.
                item_cob_dmh_premio = Double.Parse(xdDocArquivo[NoDocumento]["AppDMH"]["valPremio"].InnerText.ToString().Replace('.', ','));

                if (!Inclui_Coberturas_Dataset(-1, "Despesas Médicas Hospitalares", "C", "31", 0, item_cob_dmh_premio, 0, "", 0, 0, false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_dmh_premio, 0, 0);
            }

            // Reached only when every contracted guarantee was accepted.
            return true;
        }


        /// <summary>
        /// Overrides the base hook by reporting success without doing any work in this class.
        /// </summary>
        protected override Boolean AtualizaApolice_BD()
        {
            return true;
        }

        //************************************************************************************************************
        private bool pegaDadosPropostaJSON()
        {

            // Maps the whole JSON proposal in a fixed sequence: client and contacts, dates,
            // renewal, vehicle, payment, then coverages and item rows, inserting each dataset as
            // it goes. The per-item fields are zeroed first, so the material-damage fallback below
            // sees 0 when bodily damage was not contracted.
            apoeit_sequencial = 1;
            item_cob_cartaverde_premio = 0;
            item_cob_dmo_premio = 0;
            item_cob_dmo_is = 0;
            item_cob_extensaoperimetro_premio = 0;
            item_cob_rcfdc_is = 0;
            item_cob_rcfdm_is = 0;

            try
            {
                // A calculation on or after a fixed cutoff date switches the importer to the
                // insurer loaded from a CWB constant. It replaces Seguradora and copies its code
                // into seguradora before any row is built.
                if (propostaSAS.datCalculo >= new DateTime(2021, 2, 13))
                {
                    CSeguradora seg = new CSeguradora(_ConenctionString, CWB.imp_SEG_COD_SUSEP_ALLIANZ);
                    seg.consultar();
                    this.Seguradora = seg;
                    Seguradora.consultar();
                    seguradora = Seguradora.seguradora;
                }

                nome = propostaSAS.Segurado.Nome;
                cpf_cnpj = propostaSAS.Segurado.CpfCnpj;
                tipo = propostaSAS.Segurado.TipoPessoa;
                sexo = propostaSAS.Segurado.Sexo;
                // Marital status is matched after trimming and upper-casing. An unlisted value is
                // recorded in camposNaoEsperados and stored as not informed, while an empty one is
                // stored as not informed without being recorded.
                if (!propostaSAS.Segurado.EstadoCivil.Trim().Equals(""))
                {
                    switch (propostaSAS.Segurado.EstadoCivil.Trim().ToUpper())
                    {
                        case "SOLTEIRO":
                            estadocivil = CWB.SOLTEIRO;
                            break;
                        case "CASADO/COMPANHEIRO":
                            estadocivil = CWB.CASADO;
                            break;
                        case "DIVORCIADO/SEPARADO":
                            estadocivil = CWB.DIVORCIADO;
                            break;
                        case "VIUVO":
                            estadocivil = CWB.VIUVO;
                            break;
                        default:
                            camposNaoEsperados = camposNaoEsperados + "Campo estado civil: " + propostaSAS.Segurado.EstadoCivil.Trim().ToUpper() + " ";
                            estadocivil = CWB.NAOINFORMADO;
                            break;
                    }
                }
                else
                {
                    estadocivil = CWB.NAOINFORMADO;
                }
                // The birth date is copied as sent, with no reformatting.
                dtnascimento = propostaSAS.Segurado.DataDeNascimento;
                rg_num = propostaSAS.Segurado.Identidade;
                rg_orgao_expedidor = propostaSAS.Segurado.Orgao;
                // JSON dates are strings that start with yyyy-MM-dd, and characters are picked by
                // position to form dd/MM/yyyy. A string shorter than ten characters makes
                // Substring throw, which ends in this method's catch.
                rg_dt_expedicao = propostaSAS.Segurado.DataExpedicao.Substring(8, 2) + "/" +
                                  propostaSAS.Segurado.DataExpedicao.Substring(5, 2) + "/" +
                                  propostaSAS.Segurado.DataExpedicao.Substring(0, 4);
                // The address is the street, a comma and the number, with the complement added
                // after a space only when it is non-empty.
                endereco = propostaSAS.Segurado.Endereco.Logradouro;
                endereco = endereco + ", " + propostaSAS.Segurado.Endereco.NumeroEndereco;
                if (!propostaSAS.Segurado.Endereco.Complemento.Equals(""))
                    endereco = endereco + " " + propostaSAS.Segurado.Endereco.Complemento;
                bairro = propostaSAS.Segurado.Endereco.Bairro;
                cidade = propostaSAS.Segurado.Endereco.Municipio;
                uf = propostaSAS.Segurado.Endereco.UF;
                cep = propostaSAS.Segurado.Endereco.CEP;
                // Unlike the XML path, the client row is inserted here before the contacts.
                if (!Insere_Cliente_DataTable())
                    return false;
                // Contatos
                if (!propostaSAS.Segurado.Celular.Numero.Equals(""))
                {
                    // Phones are stored as area code and number joined after trimming, with no
                    // separator.
                    celddd = propostaSAS.Segurado.Celular.DDD;
                    cel = propostaSAS.Segurado.Celular.Numero;
                    Insere_Contato_Cliente_DataTable(CWB.FORMACONTATOWB_CELULAR, celddd.Trim() + cel.Trim(), "");
                }

                if (!propostaSAS.Segurado.TelComercial.Numero.Equals(""))
                {
                    ddd = propostaSAS.Segurado.TelComercial.DDD;
                    tel = propostaSAS.Segurado.TelComercial.Numero;
                    ramal = propostaSAS.Segurado.TelComercial.Ramal;
                    // The business phone's extension goes in the third argument as 'Ramal: ' plus
                    // its trimmed text, even when that text is empty.
                    Insere_Contato_Cliente_DataTable(CWB.FORMACONTATOWB_TELCOM, ddd.Trim() + tel.Trim(), "Ramal: " + ramal.Trim());
                }

                if (!propostaSAS.Segurado.TelResidencial.Numero.Equals(""))
                {
                    ddd = propostaSAS.Segurado.TelResidencial.DDD;
                    tel = propostaSAS.Segurado.TelResidencial.Numero;
                    Insere_Contato_Cliente_DataTable(CWB.FORMACONTATOWB_TELRESID, ddd.Trim() + tel.Trim(), "");
                }

                email = propostaSAS.Segurado.EMailSegurado;
                // The e-mail row is inserted unconditionally, even when the address is blank.
                Insere_Contato_Cliente_DataTable(CWB.formaContatoWB_EMAIL, email.Trim(), "");

                // The proposal number is the file name up to its first underscore, so 12345_x.json
                // gives 12345. A name with no underscore makes Substring throw, which ends in this
                // method's catch.
                apoe_num_seg = System.IO.Path.GetFileName(nome_arquivo).Substring(0, System.IO.Path.GetFileName(nome_arquivo).IndexOf("_"));
                // The calculation date is a DateTime here and is formatted directly as dd/MM/yyyy.
                apoe_dt_envio = propostaSAS.datCalculo.ToString("dd/MM/yyyy");
                apoe_vigencia_desde = propostaSAS.datInicVigencia.Substring(8, 2) + "/" +
                                      propostaSAS.datInicVigencia.Substring(5, 2) + "/" +
                                      propostaSAS.datInicVigencia.Substring(0, 4);
                apoe_vigencia_ate = propostaSAS.datFimVigencia.Substring(8, 2) + "/" +
                                      propostaSAS.datFimVigencia.Substring(5, 2) + "/" +
                                      propostaSAS.datFimVigencia.Substring(0, 4);

                // Only renewals copy the bonus class, previous insurer, previous policy number and
                // previous end date. apoe_renovacao is S or N accordingly.
                if (propostaSAS.tipoDocumento.ToUpper() == CWB.valSAS_TIPODOCUMENTO_RENOVACAO)
                {
                    apoe_renovacao = "S";
                    apoeitcob_bonus_anos = propostaSAS.Renovacao.CodClasseBonus.ToString();
                    apoeitcom_seguradora_ant = propostaSAS.Renovacao.CodSeguradoraAnterior.ToString();
                    apoeitcom_num_apolice_ant = propostaSAS.Renovacao.NumApoliceAnterior.ToString();
                    Apolice_Anterior = apoeitcom_num_apolice_ant;
                    apoeitcom_dt_vencimento_ant = propostaSAS.Renovacao.DatFimVigenciaAnterior.Substring(8, 2) + "/" +
                                      propostaSAS.Renovacao.DatFimVigenciaAnterior.Substring(5, 2) + "/" +
                                      propostaSAS.Renovacao.DatFimVigenciaAnterior.Substring(0, 4);
                }
                else
                    apoe_renovacao = "N";

                campo10 = propostaSAS.VeiculoSeg.Chassi;
                // Plates longer than seven characters are cut to their first seven.
                if (propostaSAS.VeiculoSeg.Placa.Length > 7)
                {
                    campo5 = propostaSAS.VeiculoSeg.Placa.Substring(0, 7);
                }
                else
                {
                    campo5 = propostaSAS.VeiculoSeg.Placa;
                }
                marca = propostaSAS.VeiculoSeg.Fabricante;
                modelo = propostaSAS.VeiculoSeg.Modelo;
                campo7 = (propostaSAS.VeiculoSeg.AnoModelo).ToString();
                // The manufacture year is set equal to the model year.
                campo6 = campo7;
                campo16 = propostaSAS.VeiculoSeg.CodigoFipe;
                combustivel = propostaSAS.VeiculoSeg.Combustivel;
                // Only the text false, in any case, marks the car as used. Anything else,
                // including empty, yields SIM.
                if (propostaSAS.VeiculoSeg.ZeroKM.ToUpper().Equals("FALSE"))
                {
                    campo13 = "NÃO";
                }
                else
                {
                    campo13 = "SIM";
                }
                // Without a Cobertura object the type defaults to COMPREENSIVA, and further down
                // the hull premium defaults to 0.
                if (propostaSAS.Cotacao.Cobertura != null)
                    tipo_cobert = propostaSAS.Cotacao.Cobertura.Tipo;
                else
                    tipo_cobert = "COMPREENSIVA";
                comcorperc_perc_comissao = propostaSAS.Corretor.PercentualDeComissao;
                // The hull coverage code defaults to market value, and the contracting option is
                // inspected only when it is present and non-empty.
                int CodCobertura = CWB.CODIGOWB_COBERTURA_CASCO_VALOR_MERCADO;
                if (propostaSAS.Cotacao.OpcaoDeContratacao != null &&
                   !propostaSAS.Cotacao.OpcaoDeContratacao.Equals(""))
                {
                    // For a guaranteed-replacement option, the percentage is parsed from position
                    // 20 up to the % sign, so 'Reposição Garantida 110%' puts 110 in campo14. Any
                    // other option switches the hull code to determined value.
                    if (propostaSAS.Cotacao.OpcaoDeContratacao.ToUpper().Contains("REPOSIÇÃO GARANTIDA"))
                    {
                        campo14 = Int32.Parse(propostaSAS.Cotacao.OpcaoDeContratacao.Substring(20, propostaSAS.Cotacao.OpcaoDeContratacao.IndexOf("%") - 20));
                        CodCobertura = CWB.CODIGOWB_COBERTURA_CASCO_VALOR_MERCADO;
                    }
                    else
                    {
                        propostaSAS.Cotacao.OpcaoDeContratacao.Substring(20, propostaSAS.Cotacao.OpcaoDeContratacao.Length - 20).Trim();
                        CodCobertura = CWB.CODIGOWB_COBERTURA_CASCO_VALOR_DETERMINADO;
                    }
                }

                // INICIO DAS COBERTURAS 
                if (propostaSAS.Cotacao.Garantia == null)
                {
                    // Without guarantees the proposal is rejected before any payment data or
                    // policy row is written, and the file is moved to the error subfolder on a
                    // best-effort basis.
                    registrarErro(dsDataset, "Falha no serviço Sul América de recuperação de propostas: dados das coberturas não contidos no arquivo.", "");
                    try
                    {
                        cTelveTro.moverArquivoDeImportacaoParaSubpastaERROS_DOWNLOADS(nome_arquivo);
                    }
                    catch { }
                    return false;
                }

                // FORMA DE PAGAMENTO
                string _SigTipoDocCobr = propostaSAS.FormaDePagamento.Tipo;
                // Payment type CAR maps to R, DCC to A and FCP to B. Any other non-empty code is
                // recorded in camposNaoEsperados and leaves apoe_forma_pagto unchanged.
                if (!_SigTipoDocCobr.Equals(""))
                {
                    switch (_SigTipoDocCobr)
                    {
                        case "CAR": // Cartão de Crédito
                            apoe_forma_pagto = "R";
                            break;
                        case "DCC": // Debito Conta Corrente
                            apoe_forma_pagto = "A";
                            break;
                        case "FCP": // Carnê
                            apoe_forma_pagto = "B";
                            break;
                        default: // Boleto vinculado
                            camposNaoEsperados = camposNaoEsperados + "Campo forma de pagamento: " + _SigTipoDocCobr + " ";
                            break;
                    }
                }

                // The first payment date uses the same positional yyyy-MM-dd to dd/MM/yyyy
                // rearrangement.
                apoepar_dt_primeira = propostaSAS.FormaDePagamento.DataPrimeiroPagamento.Substring(8, 2) + "/" +
                                      propostaSAS.FormaDePagamento.DataPrimeiroPagamento.Substring(5, 2) + "/" +
                                      propostaSAS.FormaDePagamento.DataPrimeiroPagamento.Substring(0, 4);
                // An empty installment list is rejected like missing guarantees: the problem is
                // logged, the file is moved and false is returned.
                if (propostaSAS.FormaDePagamento.Parcela.Count == 0)
                {
                    registrarErro(dsDataset, "Falha no serviço Sul América de recuperação de propostas: dados das parcelas não contidos no arquivo.", "");
                    try
                    {
                        cTelveTro.moverArquivoDeImportacaoParaSubpastaERROS_DOWNLOADS(nome_arquivo);
                    }
                    catch { }
                    return false;
                }
                // IOF, net premium and total premium are taken as sent, with none of the
                // recomputation done in the XML path.
                valor_iof = propostaSAS.FormaDePagamento.ValorTotalIOF;
                apoe_premio_liquido_orig = propostaSAS.FormaDePagamento.ValorLiquido;
                apoe_premio_total_orig = propostaSAS.FormaDePagamento.ValorTotal;

                // The style and culture set below are shared by every TryParse in this method.
                NumberStyles style;
                CultureInfo provider;
                // Define the style to convert a from a string to a double
                style = NumberStyles.Number;
                // Installment interest and several guarantee premiums arrive as strings with a dot
                // decimal point, so they are parsed with en-US number rules. TryParse leaves the
                // target at 0 when the text does not parse.
                provider = CultureInfo.CreateSpecificCulture("en-US");
                // Every option marked Escolhida overwrites the count, interest and amounts, so
                // when several are marked the last one wins.
                foreach (Parcela p in propostaSAS.FormaDePagamento.Parcela)
                {
                    if (p.Escolhida)
                    {
                        tparc = p.Quantidade;
                        Double.TryParse(p.Juros, style, provider, out apoe_adicfrac_valor_orig);
                        apoepar_valor_pri = p.PrimeiraParcela;
                        apoepar_valor_segunda = p.DemaisParcelas;
                    }
                }

                // tparc keeps its earlier value when no option is marked, and only a value of 0 is
                // reported as missing installment data.
                if (tparc == 0)
                {
                    registrarErro(dsDataset, "Dados do parcelamento não informados: quantidade de parcelas, juros, prêmio total, parcelamento escolhido.", "");
                    return false;
                }

                // The IOF rate is derived from the total IOF and the total premium.
                perc_iof = calcularPercentualDeIOF(valor_iof, apoe_premio_total_orig);

                // One item per file, and the deductible type is left empty for JSON.
                tot_itens = "1";
                tipo_franq = "";

                // The policy row is inserted before any coverage here, whereas the XML path adds
                // coverages first.
                if (!Insere_Apolice_Dataset())
                    return false;

                // The hull premium is 0 when the file has no Cobertura object.
                item_cob_casco_premio = propostaSAS.Cotacao.Cobertura != null ? propostaSAS.Cotacao.Cobertura.Valor : 0;
                if (propostaSAS.Cotacao.Franquia != null)
                {
                    // The hull deductible is read only when Franquia is present.
                    item_cob_casco_franquia = propostaSAS.Cotacao.Franquia.valFranquiaCasco;
                }
                // The hull row uses the code chosen above, the bonus class converted from
                // apoeitcob_bonus_anos, and a bonus percent of 0.
                if (!Inclui_Coberturas_Dataset(CodCobertura, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_casco_is, item_cob_casco_premio, item_cob_casco_franquia, "", 0, Convert.ToInt32(apoeitcob_bonus_anos), false, ""))
                    return false;

                Incrementa_Totais_Item(item_cob_casco_premio, item_cob_casco_franquia, item_cob_casco_is);


                // EQUIPAMENTO
                if (propostaSAS.Equipamento != null)
                {
                    // Only the first equipment entry is read, and its premium must parse to more
                    // than 0 for a row to be added.
                    Double.TryParse(propostaSAS.Equipamento[0].valorPremioEquip, style, provider, out item_cob_equipamentos_premio);
                    if (item_cob_equipamentos_premio > 0)
                    {
                        Double.TryParse(propostaSAS.Equipamento[0].valorFranquia, style, provider, out item_cob_equipamentos_franquia);
                        if (!Inclui_Coberturas_Dataset(-1, "EQUIPAMENTOS", "C", "31", 0, item_cob_equipamentos_premio, item_cob_equipamentos_franquia, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_equipamentos_premio, item_cob_equipamentos_franquia, 0);
                    }
                }
                if (propostaSAS.Cotacao.Garantia != null)
                {
                    // APP, DMH and assistance values are copied before their flags are checked, so
                    // these fields hold the file's values even when the guarantee is not
                    // contracted.
                    item_cob_appinvalidez_premio = propostaSAS.Cotacao.Garantia.APP.ValPremioAppIP;
                    item_cob_appmorte_premio = propostaSAS.Cotacao.Garantia.APP.ValPremioAppMorte;
                    item_cob_appinvalidez_is = propostaSAS.Cotacao.Garantia.APP.ValLMRPassageiroInvalidez;
                    item_cob_appmorte_is = propostaSAS.Cotacao.Garantia.APP.ValLMRPassageiroMorte;
                    item_cob_dmh_premio = propostaSAS.Cotacao.Garantia.APPDmh.ValPremio;
                    item_cob_assist24hs_premio = propostaSAS.Cotacao.Garantia.Assist24h.ValPremio;

                    // APP
                    if (propostaSAS.Cotacao.Garantia.APP.FlgContratada)
                    {
                        // Death and disability are separate rows with codes 336 and 337, and each
                        // adds its own premium and limit to the totals.
                        item_cob_appmorte_is = propostaSAS.Cotacao.Garantia.APP.ValLMRPassageiroMorte;
                        item_cob_appmorte_premio = propostaSAS.Cotacao.Garantia.APP.ValPremioAppMorte;

                        if (!Inclui_Coberturas_Dataset(336, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_appmorte_is, item_cob_appmorte_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_appmorte_premio, 0, item_cob_appmorte_is);

                        item_cob_appinvalidez_is = propostaSAS.Cotacao.Garantia.APP.ValLMRPassageiroInvalidez;
                        item_cob_appinvalidez_premio = propostaSAS.Cotacao.Garantia.APP.ValPremioAppIP;

                        if (!Inclui_Coberturas_Dataset(337, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_appinvalidez_is, item_cob_appinvalidez_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_appinvalidez_premio, 0, item_cob_appinvalidez_is);
                    }

                    // DMH
                    if (propostaSAS.Cotacao.Garantia.APPDmh.FlgContratada)
                    {
                        // Medical expenses use code 339, with the remaining DMH limit as the
                        // insured amount.
                        dmh_is = propostaSAS.Cotacao.Garantia.APPDmh.ValSaldoIsAppDMH;
                        item_cob_dmh_premio = propostaSAS.Cotacao.Garantia.APPDmh.ValPremio;

                        if (!Inclui_Coberturas_Dataset(339, "COBERTURA TEM QUE EXISTIR", "C", "31", dmh_is, item_cob_dmh_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_dmh_premio, 0, dmh_is);
                    }

                    // ASSIST24
                    if (propostaSAS.Cotacao.Garantia.Assist24h.FlgContratada)
                    {
                        item_cob_assist24hs_premio = propostaSAS.Cotacao.Garantia.Assist24h.ValPremio;

                        // Guarantees without a specific code pass -1 together with their own
                        // description, and most of the blocks below follow the same pattern.
                        if (!Inclui_Coberturas_Dataset(-1, "Assistência 24h", "C", "31", 0, item_cob_assist24hs_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_assist24hs_premio, 0, 0);
                    }

                    // BLINDAGEM
                    if (propostaSAS.Cotacao.Garantia.Blindagem.FlgContratada)
                    {
                        // Armouring carries its limit as the insured amount.
                        item_cob_blindagem_is = propostaSAS.Cotacao.Garantia.Blindagem.ValLMRBlindagem;
                        item_cob_blindagem_premio = propostaSAS.Cotacao.Garantia.Blindagem.ValPremio;

                        if (!Inclui_Coberturas_Dataset(-1, "Blindagem", "C", "31", item_cob_blindagem_is, item_cob_blindagem_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_blindagem_premio, 0, item_cob_blindagem_is);
                    }

                    // CARROCERIA
                    if (propostaSAS.Cotacao.Garantia.Carroceria.FlgContratada)
                    {
                        // Bodywork carries its limit as the insured amount but no deductible.
                        item_cob_carroceria_is = propostaSAS.Cotacao.Garantia.Carroceria.ValLMRCarroc;
                        item_cob_carroceria_premio = propostaSAS.Cotacao.Garantia.Carroceria.ValPremio;

                        if (!Inclui_Coberturas_Dataset(-1, "CARROCERIA", "C", "31", item_cob_carroceria_is, item_cob_carroceria_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_carroceria_premio, 0, item_cob_carroceria_is);
                    }

                    // CARRO RESERVA
                    if (propostaSAS.Cotacao.Garantia.CarroReserva.FlgContratada && propostaSAS.Cotacao.Garantia.CarroReserva != null)
                    {
                        item_cob_carroreserva_premio = propostaSAS.Cotacao.Garantia.CarroReserva.ValPremio;

                        if (!Inclui_Coberturas_Dataset(-1, "CARRO RESERVA", "C", "31", 0, item_cob_carroreserva_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_carroreserva_premio, 0, 0);
                    }

                    //DespesasExtra
                    if (propostaSAS.Cotacao.Garantia.DespesaExtra.FlgContratada)
                    {
                        item_cob_despextra_premio = propostaSAS.Cotacao.Garantia.DespesaExtra.ValPremio;
                        // Extra expenses carry their limit as the insured amount.
                        despextra_is = propostaSAS.Cotacao.Garantia.DespesaExtra.ValLMRExtra;

                        if (!Inclui_Coberturas_Dataset(-1, "DespesasExtra", "C", "31", despextra_is, item_cob_despextra_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_despextra_premio, 0, despextra_is);
                    }

                    // DIARIAS   
                    if (propostaSAS.Cotacao.Garantia.DiariasIndisp.FlgContratada)
                    {
                        // Unavailability daily payments are added with premium only.
                        item_cob_diariaindisp_premio = propostaSAS.Cotacao.Garantia.DiariasIndisp.ValPremio;

                        if (!Inclui_Coberturas_Dataset(-1, "Diárias Indisponíveis", "C", "31", 0, item_cob_diariaindisp_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_diariaindisp_premio, 0, 0);
                    }

                    // ESTEPE
                    if (propostaSAS.Cotacao.Garantia.Estepe.FlgContratada)
                    {
                        // The spare tyre carries its limit as the insured amount.
                        item_cob_estepe_is = propostaSAS.Cotacao.Garantia.Estepe.ValLmrEstepe;
                        item_cob_estepe_premio = propostaSAS.Cotacao.Garantia.Estepe.ValPremio;

                        if (!Inclui_Coberturas_Dataset(-1, "Estepe", "C", "31", item_cob_estepe_is, item_cob_estepe_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_estepe_premio, 0, item_cob_estepe_is);
                    }

                    // VIDROS
                    if (propostaSAS.Cotacao.Garantia.Vidro.FlgContratada)
                    {
                        item_cob_vidros_premio = propostaSAS.Cotacao.Garantia.Vidro.valPremio;

                        string franquiasVidro = "";
                        bool inicio = true;
                        // Glass deductibles per part are joined into one note: 'Franquias por
                        // peças: ' followed by each part name and its deductible with two decimals
                        // in the current culture, separated by ' - '. An empty part list leaves
                        // the note empty.
                        foreach (Peca p in propostaSAS.Cotacao.Garantia.Vidro.Pecas)
                        {
                            if (inicio)
                            {
                                franquiasVidro = "Franquias por peças: ";
                                inicio = false;
                            }
                            else
                            {
                                franquiasVidro += " - ";
                            }
                            franquiasVidro = franquiasVidro + p.NomePeca + " " + p.ValFranquia.ToString("0.00");
                        }

                        // The note goes in the description argument, while the deductible argument
                        // stays 0.
                        if (!Inclui_Coberturas_Dataset(-1, "Vidros", "C", "31", 0, item_cob_vidros_premio, 0, franquiasVidro, 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_vidros_premio, 0, 0);
                    }

                    // SALDO FINANCIAMENTO
                    if (propostaSAS.Cotacao.Garantia.SaldoFinanc.FlgContratada)
                    {
                        // Financing balance is added with premium only.
                        item_cob_saldofinanciamento_premio = propostaSAS.Cotacao.Garantia.SaldoFinanc.valPremio;

                        if (!Inclui_Coberturas_Dataset(-1, "Saldo do Financiamento", "C", "31", 0, item_cob_saldofinanciamento_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_saldofinanciamento_premio, 0, 0);
                    }

                    // VALOR DO NOVO
                    if (propostaSAS.Cotacao.Garantia.ValorNovo.FlgContratada)
                    {
                        // Value-of-new and sunroof premiums arrive as text and are parsed with
                        // en-US rules, falling back to 0.
                        Double.TryParse(propostaSAS.Cotacao.Garantia.ValorNovo.valPremio, style, provider, out item_cob_valornovo_premio);
                        if (!Inclui_Coberturas_Dataset(-1, "Valor do Novo", "C", "31", 0, item_cob_valornovo_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_valornovo_premio, 0, 0);
                    }

                    // TETO SOLAR
                    if (propostaSAS.Cotacao.Garantia.TetoSolar.FlgContratada)
                    {
                        Double.TryParse(propostaSAS.Cotacao.Garantia.TetoSolar.valPremio, style, provider, out item_cob_tetosolar_premio);
                        item_cob_tetosolar_franquia = propostaSAS.Cotacao.Garantia.TetoSolar.valFranquia;

                        if (!Inclui_Coberturas_Dataset(-1, "Teto Solar", "C", "31", 0, item_cob_tetosolar_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_tetosolar_premio, 0, 0);
                    }

                    // FAROL AUXILIAR
                    if (propostaSAS.Cotacao.Garantia.FarolAuxiliar.FlgContratada)
                    {
                        // Auxiliary headlight and bumper rows carry their single deductible
                        // directly.
                        item_cob_farolauxiliar_premio = propostaSAS.Cotacao.Garantia.FarolAuxiliar.valPremio;
                        item_cob_farolauxiliar_franquia = propostaSAS.Cotacao.Garantia.FarolAuxiliar.valFranquia;

                        if (!Inclui_Coberturas_Dataset(-1, "Farol Auxiliar", "C", "31", 0, item_cob_farolauxiliar_premio, item_cob_farolauxiliar_franquia, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_farolauxiliar_premio, item_cob_farolauxiliar_franquia, 0);
                    }

                    // PARA-CHOQUE

                    if (propostaSAS.Cotacao.Garantia.ParaChoque.FlgContratada)
                    {
                        item_cob_parachoque_premio = propostaSAS.Cotacao.Garantia.ParaChoque.valPremio;
                        item_cob_parachoque_franquia = propostaSAS.Cotacao.Garantia.ParaChoque.valFranquia;

                        if (!Inclui_Coberturas_Dataset(-1, "Para-choque", "C", "31", 0, item_cob_parachoque_premio, item_cob_parachoque_franquia, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_parachoque_premio, item_cob_parachoque_franquia, 0);
                    }

                    // LANTERNAS, FAROIS e RETROVISORES

                    if (propostaSAS.Cotacao.Garantia.LanternasFaroisRetrovisor.FlgContratada)
                    {
                        // Lights and mirrors build the same per-part deductible note as glass and
                        // pass 0 as the deductible.
                        item_cob_lanternas_premio = propostaSAS.Cotacao.Garantia.LanternasFaroisRetrovisor.valPremio;
                        string franquiasLanternas = "";
                        bool inicio = true;
                        foreach (ListaPeca p in propostaSAS.Cotacao.Garantia.LanternasFaroisRetrovisor.ListaPecas)
                        {
                            if (inicio)
                            {
                                franquiasLanternas = "Franquias por peças: ";
                                inicio = false;
                            }
                            else
                            {
                                franquiasLanternas += " - ";
                            }
                            franquiasLanternas = franquiasLanternas + p.NomePeca + " " + p.ValFranquia.ToString("0.00");
                        }

                        if (!Inclui_Coberturas_Dataset(-1, "Lanternas, faróis e retrovisores", "C", "31", 0, item_cob_lanternas_premio, 0, franquiasLanternas, 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_lanternas_premio, 0, 0);
                    }

                    // RCF-DC
                    if (propostaSAS.Cotacao.Garantia.RCFDanosCorporais.FlgContratada)
                    {
                        // Bodily damage uses code 335, with its limit as the insured amount.
                        item_cob_rcfdc_premio = propostaSAS.Cotacao.Garantia.RCFDanosCorporais.ValPremioDanosCorporais;
                        item_cob_rcfdc_is = propostaSAS.Cotacao.Garantia.RCFDanosCorporais.ValLMRDanosCorporais;

                        if (!Inclui_Coberturas_Dataset(335, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_rcfdc_is, item_cob_rcfdc_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_rcfdc_premio, 0, item_cob_rcfdc_is);
                    }

                    // RCF-DM
                    if (propostaSAS.Cotacao.Garantia.RCFDanosMateriais.FlgContratada)
                    {
                        item_cob_rcfdm_premio = propostaSAS.Cotacao.Garantia.RCFDanosMateriais.ValPremioDanosMateriais;
                        item_cob_rcfdm_is = propostaSAS.Cotacao.Garantia.RCFDanosMateriais.ValLMRDanosMateriais;
                        // A material-damage limit of 0 falls back to the bodily-damage limit,
                        // which is also 0 when bodily damage was not contracted. Limits of 0 and
                        // 100000 therefore give 100000.
                        if (item_cob_rcfdm_is == 0)
                        {
                            item_cob_rcfdm_is = item_cob_rcfdc_is;
                        }

                        if (!Inclui_Coberturas_Dataset(334, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_rcfdm_is, item_cob_rcfdm_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_rcfdm_premio, 0, item_cob_rcfdm_is);
                    }

                    // DMO
                    if (propostaSAS.Cotacao.Garantia.DMO.FlgContratada)
                    {
                        // DMO carries its limit as the insured amount here, unlike the XML path.
                        item_cob_dmo_premio = propostaSAS.Cotacao.Garantia.DMO.ValPremio;
                        item_cob_dmo_is = propostaSAS.Cotacao.Garantia.DMO.ValLmrDMO;

                        if (!Inclui_Coberturas_Dataset(-1, "DMO", "C", "31", item_cob_dmo_is, item_cob_dmo_premio, 0, "", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(item_cob_dmo_premio, 0, item_cob_dmo_is);
                    }
                }
                // SE NÃO CONSEGUIU PREENCHER AS COBERTURAS
                if (apoe_premio_liquido_orig > apoe_idx_premio + 0.05)
                {
                    try
                    {
                        // When the net premium exceeds apoe_idx_premio by more than 0.05, the
                        // difference becomes one generic coverage with an explanatory note. A net
                        // of 1500.00 against 1400.00 adds 100.00, while a gap of 0.04 adds
                        // nothing.
                        if (!Inclui_Coberturas_Dataset(CWB.CODIGOWB_COBERTURA_OUTROS_GENERICO, CWB.DESCRICAO_WB_COBERTURA_OUTROS_GENERICO, "C", "31", 0, apoe_premio_liquido_orig - apoe_idx_premio, 0, "O prêmio desta cobertura equivale ao somatório dos prêmios das coberturas não enviadas pela SulAmérica no respectivo arquivo de importação desta proposta.", 0, 0, false, ""))
                            return false;

                        Incrementa_Totais_Item(apoe_premio_liquido_orig - apoe_idx_premio, 0, 0);
                    }
                    catch
                    {
                        // If adding the generic row throws, the mismatch is logged with both
                        // amounts and the file is moved to the error subfolder before returning
                        // false.
                        registrarErro(this.dsDataset, "Falha no serviço SulAmérica de recuperação de documento: "
                            + "prêmio líquido da apólice (" + apoe_premio_liquido_orig + ") é maior do que o somatório dos prêmios "
                            + "das coberturas e garantias (" + apoe_idx_premio + ") informados no arquivo de importação.",
                            "Possivelmente não foi informada alguma cobertura/garantia no arquivo da proposta em questão.");
                        try
                        {
                            cTelveTro.moverArquivoDeImportacaoParaSubpastaERROS_DOWNLOADS(nome_arquivo);
                        }
                        catch { }
                        return false;
                    }
                }

                // Item, template and complement rows close the proposal, and the complement is
                // inserted for every JSON proposal, renewal or not.
                if (!Insere_Item_Dataset())
                    return false;

                if (!Insere_Template_Dataset())
                    return false;

                if (!Insere_Complemento_Dataset())
                    return false;

            }
            catch (Exception erro)
            {
                // Any exception in the JSON mapping stops here: it is logged and the proposal
                // skipped with false instead of reaching lerArquivo's catch, and the file is not
                // moved.
                registrarErro(dsDataset, "Não foi possível ler os dados da proposta (formato JSON) baixada automaticamente. Erro: " + erro.Message, "");
                return false;
            }
            return true;
        }


    }
}
