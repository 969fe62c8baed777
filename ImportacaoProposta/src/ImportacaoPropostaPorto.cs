/*
 * Imports insurance proposals from XML files (.XML, .XPI, .XPP) or fixed-width text files into the
 * inherited dataset. abrirArquivo must run first. For XML it counts the proposal elements; for
 * text it counts lines of record type "00" and leaves srAquivoProposta open at the start of the
 * file. Each lerArquivo call then handles one proposal: it resets the per-proposal fields, reads
 * values into inherited fields, resolves codes against SQL Server tables through the Busca_*
 * helpers, and sums coverage premiums into apoe_premio_liquido_orig and the apoe_idx_* totals
 * before running the Insere_* steps. Failed vehicle, bonus, insurer and accessory lookups and
 * failed inserts set nao_importar, and lerArquivo returns its negation; fecharArquivo closes the
 * text reader afterwards.
 */
using System;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using System.Xml;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

namespace ImportacaoProposta
{
    /// <summary>
    /// Both formats fill the same inherited fields, so the insertion block at the end of lerArquivo
    /// works the same way whether the values came from XML nodes or from fixed offsets of text
    /// lines. Fields declared here keep their values from one lerArquivo call to the next unless
    /// InicializaVariaisLocais resets them.
    /// </summary>
    public class ImportacaoPropostaPorto : ImportacaoProposta
    {
        #region Constantes Internas

        private const int _casas_decimais = 100000;

        /// <summary>
        /// Joins the integer and fraction halves of fixed-width numbers before they are parsed with
        /// the "en" culture. For example "0000000123" + "." + "45000" is read as 123.45, whatever
        /// the machine's own decimal separator is.
        /// </summary>
        private const string decimalseparator = ".";

        #endregion Constantes Internas

        #region Variaveis de Importação

        /// <summary>
        /// Replaced on every Load: abrirArquivo, lerArquivo and pegaDadosCobertura each load the
        /// same file again, so nothing from an earlier load is kept in this field.
        /// </summary>
        private XmlDocument xdDocArquivo;
        /// <summary>
        /// Holds one node per proposal. The base-class index indiceProposta picks which one lerArquivo reads.
        /// </summary>
        private XmlNodeList xnList;

        /// <summary>
        /// Opened by abrirArquivo only for text files and read line by line across successive
        /// lerArquivo calls, so each proposal's reading starts exactly where the previous one
        /// stopped; fecharArquivo closes it.
        /// </summary>
        protected StreamReader srAquivoProposta;

        /// <summary>
        /// Current text line. It is a field rather than a local because case 45 may read the next
        /// proposal's first line ahead and leave it here for the following lerArquivo call.
        /// </summary>
        private String _conteudo_linha_arquivo;
        /// <summary>
        /// Last phone text built. Record 52 compares its own phone against it, so a phone identical
        /// to the one just stored is not added a second time.
        /// </summary>
        private String vTel;
        private String codigo_clausula;
        /// <summary>
        /// Set to 331 when a clause code F23, 023, F22 or 022 turns the casco values saved by
        /// record 12 into a coverage.
        /// </summary>
        private Int32 modalidade_cob_casco;
        /// <summary>
        /// Column cursor for the repeating groups scanned in records 16, 22 and 17; each of those
        /// cases sets it back to 14 before scanning.
        /// </summary>
        private Int32 col;
        /// <summary>
        /// Becomes true on the first type-07 line. After that, later type-06 and type-07 lines of
        /// the same proposal are ignored, so only the first address is kept.
        /// </summary>
        private Boolean vLeuEnderecoCli;
        /// <summary>
        /// Per-proposal failure flag. Once it is true, the text loop skips every line except types
        /// 99 and 45, the insertion steps are not run, and lerArquivo returns false.
        /// </summary>
        private Boolean nao_importar;

        /// <summary>
        /// Ends the text reading loop. Record types 45 and 99 set it, and it is reset at each new
        /// proposal by InicializaVariaisLocais and by the type-00 line.
        /// </summary>
        private Boolean LeuRegistroFinalizador;
        /// <summary>
        /// True when case 45 has already read the next proposal's type-00 line into
        /// _conteudo_linha_arquivo; the next lerArquivo call then processes that line instead of
        /// reading a new one. InicializaVariaisLocais does not reset it, which is how it survives
        /// between calls.
        /// </summary>
        private Boolean JaEstaLinhaInicioProposta;

        /// <summary>
        /// Proposal number as read: 10 characters in text, numeroPropostaCorretor in XML. It is
        /// rejected when all zeros or blank; otherwise it is copied to apoe_num_seg without leading
        /// zeros.
        /// </summary>
        private String proposta_porto;
        /// <summary>
        /// Internal code: the first 12 characters of the type-00 line, or numeroPropostaPrincipal
        /// in XML (empty when that element is absent).
        /// </summary>
        private String proposta_porto_codigo_interno;

        //contTelCom é utilizado caso o cliente venha com mais de um telefone comercial.
        private int
            contTelCom = 0,
            contTelRes = 0,
            contFaxCom = 0,
            contCelular = 0;

        /// <summary>
        /// Label suffixes for repeated contacts. While a counter is 1 to 9 the suffix is a space
        /// plus that count, so the second commercial phone is stored as "Tel. Com. 1". While the
        /// counter is 0 the suffix is null and the label stays bare.
        /// </summary>
        private String
            telcom = null,
            telres = null,
            faxcom = null,
            Celular = null;

        /// <summary>
        /// Vehicle registration number; in both formats a value of nine zeros is stored as an empty
        /// string.
        /// </summary>
        private String renavam;
        /// <summary>
        /// Vehicle code passed to Busca_Veiculo_Porto and Busca_CodigoFIPE_porto, both of which
        /// left-pad it with zeros to six characters before querying.
        /// </summary>
        private String veiculo_codigo;
        /// <summary>
        /// Name of the element expected as the first child of the XML root. It is set in the
        /// constructor and compared case-insensitively in abrirArquivo.
        /// </summary>
        private String NoDocumento;

        /// <summary>
        /// Working values of the coverage currently being added. Text records 12, 13 and 14
        /// overwrite them field by field. coeficiente_iof holds the multiplier from which perc_iof
        /// and valor_iof are derived.
        /// </summary>
        private double
                item_cob_franquia = 0,
                item_cob_is = 0,
                item_cob_premio = 0,
                coeficiente_iof = 0;

        /// <summary>
        /// Set when the type-01 installment count is zero. tparc then holds 100 as a marker: each
        /// type-41 line replaces it with its own installment number, and record 31 reports zero
        /// installments if the marker is still in place.
        /// </summary>
        private Boolean tparc_zerado = false;

        /// <summary>
        /// Brand code read from the proposal. "84" selects the insurer registered under
        /// CWB.imp_SEG_COD_SUSEP_ITAU; any other value selects the one under
        /// CWB.imp_SEG_COD_SUSEP_VELBEREL.
        /// </summary>
        private String codigoDaMarcaPortoOuItau;

        #endregion Variaveis de Importação

        #region CONSTRUTOR

        /// <summary>
        /// Passes four empty strings in fixed positions of the base constructor and forwards every
        /// other argument unchanged; atualizaDadosCliente defaults to true.
        /// </summary>
        public ImportacaoPropostaPorto(String connectionString, CSeguradora seguradora, CRamo ramo, String MascaraArquivoPDF, Boolean UmaPropostaPorArquivo, Boolean ExcluirArquivo, Boolean criticaCancelada, String usuario, Boolean importarObservacao, Boolean importarInterno, Boolean atualizaDadosCliente = true)
            : base(connectionString, seguradora, ramo, "", "", "", "", MascaraArquivoPDF, UmaPropostaPorArquivo, ExcluirArquivo, criticaCancelada, usuario, importarObservacao, importarInterno, atualizaDadosCliente)
        {
            // Fixes the element name that abrirArquivo requires as the first child of the XML
            // root.
            NoDocumento = CWB.NO_PAI_PORTO;
        }

        #endregion CONSTRUTOR

        #region Funções Internas

        /// <summary>
        /// Inicializa os atributos das propriedades da classe base que recebem valores do arquivo xml carregado
        /// Inicializa as variaveis globais
        /// </summary>
        private void InicializaVariaisLocais()
        {
            // Called at the top of lerArquivo for both formats. The same instance reads every
            // proposal in the file, so sums, contact counters, flags and phone suffixes must start
            // clean for each proposal.
            item_cob_franquia = 0;
            item_cob_is = 0;
            item_cob_premio = 0;
            coeficiente_iof = 0;
            telcom = null;
            telres = null;
            faxcom = null;
            Celular = null;
            renavam = null;
            veiculo_codigo = null;

            // clausula_descricao is inherited; clearing it keeps a description found for the
            // previous proposal from being reused.
            clausula_descricao = null;

            // apoe_desc_perc is cleared because only payment code 97 on the XML path sets it; any
            // other proposal must go back to zero.
            apoeitcom_vistoria_data = "";
            apoe_desc_perc = 0;
            vTel = null;
            proposta_porto = null;
            proposta_porto_codigo_interno = null;
            codigo_clausula = null;
            modalidade_cob_casco = 0;
            col = 0;
            // tparc_zerado must be cleared so the zero-installment check in record 31 reacts only
            // to this proposal's type-01 line.
            tparc_zerado = false;
            vLeuEnderecoCli = false;
            nao_importar = false;
            LeuRegistroFinalizador = false;
            contTelCom = 0;
            contTelRes = 0;
            contFaxCom = 0;
            contCelular = 0;
            codigoDaMarcaPortoOuItau = "";
            // Cleared so the notification sent at the end of the XML path lists only this
            // proposal's unexpected values.
            camposNaoEsperados = "";
        }

        #endregion Funções Internas

        #region Funções Base

        /// <summary>
        /// Abre o arquivo da proposta
        /// Ecrementa a quantidade de propostas
        /// Fecha o arquivo da proposta
        /// Abre novamente para leitura da proposta
        /// </summary>
        /// <param name="NomeArquivo">Nome do arquivo</param>
        /// <returns></returns>
        protected override bool abrirArquivo(string NomeArquivo)
        {
            // The file type is decided by extension only, case-insensitively. .XML, .XPI and .XPP
            // take the XML path, and any other name is read as fixed-width text.
            if (NomeArquivo.ToUpper().EndsWith(".XML") || NomeArquivo.ToUpper().EndsWith(".XPI") || NomeArquivo.ToUpper().EndsWith(".XPP"))
            {
                try
                {
                    //IMPORTANDO POR .XML
                    xdDocArquivo = new XmlDocument();
                    // A malformed file makes Load throw, and the catch below turns that into a
                    // false return.
                    xdDocArquivo.Load(NomeArquivo);
                    
                    // The file counts as a proposal file only when the root's first child is named
                    // like NoDocumento, ignoring case. A root without children throws here and
                    // also ends in a false return.
                    if (xdDocArquivo.DocumentElement.ChildNodes[0].Name.ToUpper() != NoDocumento.ToUpper())
                    {
                        //Não é xml de proposta
                        return false;
                    }

                    // The element's actual name is reused because GetElementsByTagName matches
                    // names case-sensitively.
                    String strDocumento = xdDocArquivo.DocumentElement.ChildNodes[0].Name;

                    //Faz a busca no xml pela TAG documentoNodoXML
                    xnList = xdDocArquivo.GetElementsByTagName(strDocumento);
                    // GetElementsByTagName searches every descendant, so totalPropostas counts all
                    // elements with that name anywhere in the document. lerArquivo indexes a list
                    // built the same way with indiceProposta.
                    totalPropostas = xnList.Count;
                }
                catch (Exception)
                {
                    return false;
                }
                return true;
            }

            // IMPORTANDO POR .DAT ......................................................................................................................
            try
            {
                // Text path: a first pass only counts proposals, then a second reader is left open
                // for lerArquivo.
                totalPropostas = 0;

                srAquivoProposta = new StreamReader(NomeArquivo);

                //Primeiro while para saber a quantidade de propostas
                _conteudo_linha_arquivo = srAquivoProposta.ReadLine();
                // The record type is the two characters at offset 12 of each line, and a type of
                // "00" starts a proposal.
                String wreg_tipo = _conteudo_linha_arquivo.Substring(12, 2);
                // wreg_tipo becomes null only at end of file. Trace for lines typed 00, 01, blank,
                // 00: the count reaches 2. The blank line keeps its raw blank text, which is not
                // "00", so the loop simply reads on.
                while (wreg_tipo != null)
                {
                    if (wreg_tipo == "00") totalPropostas++;//Inicio da proposta

                    // Reads the next full line and, unless it is blank or null, keeps only its
                    // two-character type for the test at the top of the loop.
                    wreg_tipo = srAquivoProposta.ReadLine();
                    if (wreg_tipo != null && wreg_tipo.Trim() == "") //Condição para desconsiderar linhas em branco
                        continue;
                    if (wreg_tipo != null)
                        wreg_tipo = wreg_tipo.Substring(12, 2);
                }

                // The counting reader is exhausted, so it is closed and a fresh reader reopens the
                // file at its first line for the reading pass.
                srAquivoProposta.Close();

                //Reabri o mesmo arquivo do inicio auxiliando no processamento dos dados das propostas no segundo loop while
                srAquivoProposta = new StreamReader(NomeArquivo);

                // At the start of a file no read-ahead line is pending.
                JaEstaLinhaInicioProposta = false;
            }
            catch (Exception)
            {
                // A missing file, an empty file (ReadLine gives null before Substring) or a first
                // line shorter than 14 characters ends here with false.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Le dados da proposta
        /// armazena os dados da proposta no datatable Proposta, ou seja, no XML sendo gravado
        /// </summary>
        /// <returns></returns>
        protected override bool lerArquivo(String nomeArquivo)
        {
            #region .XML

            // Same extension test as abrirArquivo, so both methods agree on the format of a given
            // file.
            if (nomeArquivo.ToUpper().EndsWith(".XML") || nomeArquivo.ToUpper().EndsWith(".XPI") || nomeArquivo.ToUpper().EndsWith(".XPP"))
            {
                #region [INICIALIZA VARIAVEIS
                
                // Both resets run before any node is read, since every value below lands in fields
                // shared across calls.
                InicializaVariaisLocais();
                Inicializa_variaveis_item();

                #endregion
                try
                {
                    // The document is loaded again on each call, and the proposal is picked by
                    // index from this fresh list rather than from the one built by abrirArquivo.
                    xdDocArquivo = new XmlDocument();
                    xdDocArquivo.Load(nomeArquivo);
                    String strDoc = xdDocArquivo.DocumentElement.ChildNodes[0].Name;

                    xnList = xdDocArquivo.GetElementsByTagName(strDoc);

                    #region [DADOS DA PROPOSTA

                    // indiceProposta is the base-class proposal index. It matches the order of the nodes
                    // counted in abrirArquivo.
                    int linha = indiceProposta;

                    // xnListAux points at the NO_PROPOSTA_VO child of the chosen proposal element.
                    // Later reads go through it, except a few (send date, proposal number, prior
                    // insurer) that are taken from the proposal element itself.
                    XmlElement xnListAux = (XmlElement)xnList[linha][CWB.NO_PROPOSTA_VO];

                    #region [QUANTIDADE DE ITENS]

                    // If quantidadeItensProposta is missing, the same value is looked for under
                    // envioEmissaoLinhaVerde/PropostaVO, and xnListAux moves to that nested node
                    // so every later read uses it. If neither is found, tot_itens keeps the value
                    // it had.
                    try
                    {
                        tot_itens = xnListAux["quantidadeItensProposta"].InnerText.Trim();
                    }
                    catch
                    {
                        try
                        {
                            xnListAux = (XmlElement)xnList[linha][CWB.NO_PROPOSTA_VO]["envioEmissaoLinhaVerde"]["PropostaVO"];
                            tot_itens = xnListAux["quantidadeItensProposta"].InnerText.Trim();
                        }
                        catch
                        {
                        }
                    }

                    // Only single-item proposals are imported. A count above 1 is logged and
                    // rejected before any client data is read.
                    if (Convert.ToInt32(tot_itens) > 1)
                    {
                        registrarErro(DsDataset, "Proposta contém quantidade de itens maior do que 1 - Entre em contato com a MELDAREL!", "");
                        return false;
                    }

                    #endregion

                    #region [DADOS SEGURADO E OUTROS]

                    // Fills client identity, address and contacts. It sets nao_importar when no
                    // phone is present and throws a wrapped exception when a required node is
                    // missing.
                    pegaDadosSegurado(xnListAux);

                    #endregion

                    #region [CAPA APOLICE E OUTROS]

                    // pegaDadosCapaApolice returns false only for endorsements, which it counts in
                    // _NaoSaoPropostasAuto and _SaoEndossos. Other problems either set
                    // nao_importar or throw.
                    if (!pegaDadosCapaApolice(xnListAux, linha))
                    {
                        return false;
                    }

                    #endregion

                    #region [PARCELAS]

                    // Order matters here. pegaDadosParcelasTodas compares the installment nodes
                    // against the tparc set by pegaDadosCapaApolice, and pegaDadosPgto zeroes
                    // apoe_premio_liquido_orig before pegaDadosCobertura adds each coverage
                    // premium to it.
                    pegaDadosParcelasTodas(xnListAux);
                    pegaDadosPgto(xnListAux);

                    #endregion

                    #region [COBERTURA]

                    // Adds every coverage found under itens to the dataset and builds apoe_idx_is,
                    // apoe_idx_premio, apoe_idx_franquia and apoe_premio_liquido_orig from them.
                    if (!pegaDadosCobertura(xnListAux, nomeArquivo))
                    {
                        return false;
                    }

                    #endregion

                    #region [LOG]

                    // Values that the mappings did not recognise (civil status, street type, phone
                    // type) were gathered in camposNaoEsperados and are sent as a notification.
                    // Any failure while sending is swallowed, so it never stops the import.
                    try
                    {
                        if (camposNaoEsperados != "")
                        {
                            // CControles is used here only to put the broker's trade name, from
                            // getFantasia, into the message.
                            CControles controle = new CControles(conn.ConnectionString);

                            String s_assunto_email = "Importação Proposta VelbeRel - dados não esperados";

                            // Each field ends with both a newline and an HTML <BR />, so the text
                            // reads the same whether it is shown as plain text or as HTML.
                            String s_texto_email = "Dados diferentes do esperado: " + camposNaoEsperados + '\n' + "<BR />" +
                                                     "Arquivo: " + nomeArquivo + '\n' + "<BR />" +
                                                     "Cliente: " + nome + '\n' + "<BR />" +
                                                     "Corretora: " + controle.getFantasia() + '\n' + "<BR />" +
                                                     "\n<BR />" +
                                                     "OBS: O(s) dado(s) não esperado(s) não impede(m) a importação " + '\n' + "<BR />";

                            // Sent through cTelveTro.notificarDBA to recipient constants taken
                            // from CWB, together with the application path, app_utilizado and
                            // EhCloudMELDAREL.
                            cTelveTro.notificarDBA(
                                                            "",
                                                            s_assunto_email,
                                                            s_texto_email,
                                                            CWB.EMAIL_DESENV_MELDAREL,
                                                            "",
                                                            CWB.EMAIL_DANIEL_MELDAREL,
                                                            cTelveTro.getCaminhoAplicacaoWINBONUS(true),
                                                            app_utilizado,
                                                            EhCloudMELDAREL,
                                                            false,
                                                            "",
                                                            null,
                                                            false,
                                                            "",
                                                            true);
                        }
                    }
                    catch { }

                    #endregion

                    #region calculo iof
                    // valor_iof = (apoe_premio_liquido_orig + apoe_custo_apolice_orig +
                    // apoe_adicfrac_valor_orig) × (coefficient − 1). With 1000, 50, 0 and a
                    // coefficient of 1.0738 this gives 1050 × 0.0738 = 77.49.
                    valor_iof = CalcularValorIOF_comCoeficiente(apoe_premio_liquido_orig, apoe_custo_apolice_orig, apoe_adicfrac_valor_orig, coeficiente_iof);
                    #endregion

                    #region populando premio

                    // The total premium is taken from entradaValor/valorPremio, read with a dot
                    // decimal, when that node exists. Without entradaValor at all, the total keeps
                    // whatever value it already had.
                    if (((XmlElement)xnList[linha][CWB.NO_PROPOSTA_VO])["entradaValor"] != null)
                    {
                        if (((XmlElement)xnList[linha][CWB.NO_PROPOSTA_VO])["entradaValor"]["valorPremio"] != null)
                        {
                            apoe_premio_total_orig = Convert.ToDouble(
                                ((XmlElement)xnList[linha][CWB.NO_PROPOSTA_VO])["entradaValor"]["valorPremio"].InnerText.Trim(),
                                new System.Globalization.CultureInfo("en"));
                        }
                        else
                        {
                            // With entradaValor present but no valorPremio, the total is the three
                            // bases plus valor_iof, e.g. 1000 + 50 + 0 + 77.49 = 1127.49.
                            apoe_premio_total_orig = CalcularPremioTotal(apoe_premio_liquido_orig, apoe_custo_apolice_orig, apoe_adicfrac_valor_orig, valor_iof);
                        }
                    }

                    #endregion

                    #region [COMISSÃO

                    // tot_premio_liq_itens takes the sum of coverage premiums built by
                    // pegaDadosCobertura in apoe_idx_premio.
                    tot_premio_liq_itens = apoe_idx_premio;

                    try
                    {
                        // percentualComissao is read as a fraction and stored as the percentage of
                        // its complement: 0.8 gives Math.Round(100 × 0.2, 2) = 20. double.Parse
                        // uses the current culture, and the dot is swapped for a comma to match a
                        // culture whose decimal separator is a comma.
                        comcorperc_perc_comissao = Math.Round(100.00 * (1.00 - double.Parse(((XmlElement)xnList[linha][CWB.NO_PROPOSTA_VO][CWB.NO_COMISSAO])["percentualComissao"].InnerText.ToString().Replace('.', ','))), 2);
                    }
                    catch (Exception)
                    {
                        // A missing commission node or unparsable text leaves the commission at 0
                        // instead of failing the proposal.
                        comcorperc_perc_comissao = 0;
                    }

                    #endregion

                    #endregion

                    #region Insere_Dataset

                    // Client, item, template, complement and policy rows are inserted in that
                    // order. A failed client insert ends the call at once. A later failure only
                    // sets the flag, so the remaining inserts still run.
                    if (!nao_importar)
                    {
                        // The insertion steps read the net premium from
                        // xml_apoe_premio_liquido_orig, so it must be set before them.
                        xml_apoe_premio_liquido_orig = tot_premio_liq_itens;

                        if (!Insere_Cliente_DataTable())
                        {
                            nao_importar = true;
                            return false;
                        }

                        if (!Insere_Item_Dataset())
                        {
                            nao_importar = true;
                        }

                        if (!Insere_Template_Dataset())
                        {
                            nao_importar = true;
                        }

                        if (!Insere_Complemento_Dataset())
                        {
                            nao_importar = true;
                        }

                        if (!Insere_Apolice_Dataset())
                        {
                            nao_importar = true;
                        }
                    }

                    #endregion

                    #region RETORNO

                    // True only when no step above flagged the proposal.
                    return !nao_importar;

                    #endregion
                }
                catch (Exception ex)
                {
                    // Any exception is rethrown as a new Exception that carries only the original
                    // message.
                    throw new Exception(ex.Message);
                }
            }
            #endregion

            #region .DAT

            // Text path: each call reads from the shared reader until its proposal ends at a type
            // 45 or 99 line.
            InicializaVariaisLocais();

            //Ler até achar a linha Finalizadora do registro ou a linha que indica que existe outra proposta não processada
            while (!LeuRegistroFinalizador)
            {

                // A line left by case 45 of the previous call is processed first; otherwise the
                // next line is read from the file.
                if (!JaEstaLinhaInicioProposta)
                {
                    _conteudo_linha_arquivo = srAquivoProposta.ReadLine();
                }

                // After a failure, the rest of the proposal is skipped until a type 99 or 45 line,
                // so the loop can still find where the proposal ends.
                if (nao_importar)// faz leitura até a próxima proposta
                {
                    if (_conteudo_linha_arquivo.Substring(12, 2) != "99" && _conteudo_linha_arquivo.Substring(12, 2) != "45")
                    {
                        continue;
                    }
                }

                //Identificar por meio dos códigos dos registro no arquivo Posição(12,2)...
                //Mas está variável como int32
                int wreg_tipo = Convert.ToInt32(_conteudo_linha_arquivo.Substring(12, 2).Trim());
                // The two-character type is converted to int, so "00" and "01" become 0 and 1
                // below. Every type that is not listed falls through to default and is ignored.
                switch (wreg_tipo)
                {
                    // Start of a proposal: clears the address and end flags and the read-ahead
                    // marker.
                    case 0:
                        vLeuEnderecoCli = false;
                        LeuRegistroFinalizador = false;
                        JaEstaLinhaInicioProposta = false;
                        // The internal code is taken from the first 12 characters, and the send
                        // date from 10 characters at offset 20.
                        proposta_porto_codigo_interno = _conteudo_linha_arquivo.Substring(0, 12).Trim();
                        apoe_dt_envio = _conteudo_linha_arquivo.Substring(20, 10).Trim();

                        break;
                    case 1:
                        #region [registro do tipo 01]

                        // The proposal number occupies 10 characters at offset 14. "0001234567"
                        // becomes apoe_num_seg "1234567"; all zeros or blank logs an error and
                        // stops handling this line.
                        proposta_porto = _conteudo_linha_arquivo.Substring(14, 10).Trim();
                        if (proposta_porto != "0000000000" && proposta_porto != "")
                        {
                            apoe_num_seg = proposta_porto;
                            apoe_num_seg = apoe_num_seg.TrimStart('0');
                        }
                        else
                        {
                            nao_importar = true;
                            registrarErro(DsDataset, "Número da proposta Porto é \" " + proposta_porto + " \" ", "");
                            break;
                        }

                        // Start of validity is 10 characters at offset 56, and every text proposal
                        // is marked as not a renewal.
                        apoe_vigencia_desde = _conteudo_linha_arquivo.Substring(56, 10).Trim();
                        apoe_renovacao = "N";

                        // A nonzero two-digit value at offset 35 flags the proposal and counts it
                        // in _NaoSaoPropostasAuto without logging an error.
                        int wporte_terrestre = Convert.ToInt32(_conteudo_linha_arquivo.Substring(35, 2).Trim());
                        if (wporte_terrestre != 0)
                        {
                            nao_importar = true;
                            _NaoSaoPropostasAuto++;
                            break;
                        }

                        // The 4-digit item count is normalised through int, so "0001" is stored as
                        // "1". More than one item logs an error and returns false at once.
                        tot_itens = Convert.ToInt32(_conteudo_linha_arquivo.Substring(37, 4).Trim()).ToString();

                        if (Convert.ToInt32(tot_itens) > 1)
                        {
                            registrarErro(DsDataset, "Proposta contém quantidades de itens maior do que 1 - Entre em contato com a MELDAREL!", "");
                            return false;
                        }


                        // The 2-digit payment code at offset 42 maps to one of the letters C, B, A
                        // or R; for example 11 gives C, 28 gives A and 61 gives R.
                        int wform_pagto = Convert.ToInt32(_conteudo_linha_arquivo.Substring(42, 2).Trim());

                        switch (wform_pagto)
                        {
                            case 11: apoe_forma_pagto = "C"; break;

                            case 12: apoe_forma_pagto = "B"; break;

                            case 21: apoe_forma_pagto = "B"; break;

                            case 24: apoe_forma_pagto = "B"; break;

                            case 25: apoe_forma_pagto = "B"; break;

                            case 26: apoe_forma_pagto = "C"; break;

                            case 28: apoe_forma_pagto = "A"; break;

                            case 31: apoe_forma_pagto = "B"; break;

                            case 34: apoe_forma_pagto = "B"; break;

                            case 41: apoe_forma_pagto = "B"; break;

                            case 51: apoe_forma_pagto = "B"; break;

                            case 52: apoe_forma_pagto = "A"; break;

                            case 53: apoe_forma_pagto = "A"; break;

                            case 61: apoe_forma_pagto = "R"; break;

                            case 62: apoe_forma_pagto = "R"; break;

                            case 64: apoe_forma_pagto = "A"; break;

                            case 65: apoe_forma_pagto = "A"; break;

                            case 66: apoe_forma_pagto = "B"; break;

                            case 81: apoe_forma_pagto = "B"; break;

                            case 82: apoe_forma_pagto = "B"; break;

                            case 87: apoe_forma_pagto = "B"; break;

                            case 97: apoe_forma_pagto = "R"; break;

                            case 3:

                                //Sem informações na tabela

                                nao_importar = true;
                                registrarErro(DsDataset, "Forma de Pagamento - Sem Movimento de Prêmio", "");

                                break;

                            case 0:

                                //Sem informações na tabela

                                nao_importar = true;
                                registrarErro(DsDataset, "Forma de Pagamento - Devolução de Prêmio", "");

                                break;

                            // Any code not listed, like codes 3 and 0 above, flags the proposal
                            // and logs the raw code in the message.
                            default:

                                nao_importar = true;

                                registrarErro(DsDataset, "Forma de Pagamento \"" + _conteudo_linha_arquivo.Substring(42, 2).Trim() + "\" não cadastrada.", "");

                                break;
                        }

                        // With a rejected payment code, the installment, date and insurer fields
                        // on this line are not read.
                        if (nao_importar)
                        {
                            break;
                        }
                        /**
                         * VALORES VALIDOS
                         *      11  - CC - DEBITO
                         *      12  - CHEQUE
                         *      21  - CARNÊ CEF
                         *      24  - CARNÊ
                         *      25  - CARNÊ CAIXA ECONOMICA
                         *      26  - CC - DEBITO + CHEQUE
                         *      28  - CA - DÉBITO AUTOMÁTICO
                         *      31  - CA - LOTERIA
                         *      34  - CA - SEGURO DESEMPREGO
                         *      41  - CR - DINHEIRO
                         *      51  - CR - CHEQUE
                         *      52  - CR - BANCO DO BRASIL C/C
                         *      53  - CR - CEF C/C
                         *      61  - CR - CC - OPERADO BRASIL
                         *      62  - CR - CC - OPERADO CEF
                         *      64  - CR - CC - OPERADO OUTROS BCOS
                         *      65  - CR - DÉBITO AUTOMÁTICO CC
                         *      66  - CR - CHEQUE + DINHEIRO
                         *      81, 82, 87 - FATURADO
                        */
                        #region PlanoPgto

                        tparc = Convert.ToInt32(_conteudo_linha_arquivo.Substring(44, 2).Trim());

                        // The installment count comes from 2 characters at offset 44. A zero is
                        // stored as 100 with tparc_zerado set, pending the type-41 lines.
                        tparc_zerado = tparc == 0;

                        if (tparc_zerado)
                        {
                            tparc = 100;
                        }

                        // The first due date is at offset 46 and the end of validity at offset 66,
                        // both kept as 10-character strings.
                        apoepar_dt_venc = _conteudo_linha_arquivo.Substring(46, 10).Trim();
                        apoe_vigencia_ate = _conteudo_linha_arquivo.Substring(66, 10).Trim();

                        //usado para a seguradora, pois devido os dados de Itau e porto estarem no mesmo arquivo, tem casos em que Itau venham as 2 propostas (uma de itau e uma de porto)
                        codigoDaMarcaPortoOuItau = _conteudo_linha_arquivo.Substring(99, 2).Trim();

                        // The 2-character brand code at offset 99 decides which insurer record is
                        // queried and placed in Seguradora for this proposal.
                        if (codigoDaMarcaPortoOuItau.Equals("84"))
                        {
                            //dados Itau
                            CSeguradora tempSeguradoraItau = new CSeguradora(_ConenctionString, CWB.imp_SEG_COD_SUSEP_ITAU);
                            tempSeguradoraItau.consultar();
                            // Seguradora is replaced by the freshly queried object and seguradora
                            // takes its value, so later steps read the insurer chosen by the
                            // brand.
                            Seguradora = tempSeguradoraItau;
                            Seguradora.consultar();
                            seguradora = Seguradora.seguradora;
                        }
                        else
                        {
                            //dados Porto
                            CSeguradora tempSeguradoraPorto = new CSeguradora(_ConenctionString, CWB.imp_SEG_COD_SUSEP_VELBEREL);
                            tempSeguradoraPorto.consultar();
                            Seguradora = tempSeguradoraPorto;
                            Seguradora.consultar();
                            seguradora = Seguradora.seguradora;
                        }

                        #endregion

                        #endregion
                    break;
                    case 31:
                        #region registro do tipo 31

                        // Policy cost is built from a 10-digit integer part at offset 14 and a
                        // 5-digit fraction at offset 24; "0000000050" and "00000" give 50.
                        apoe_custo_apolice_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(14, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(24, 5).Trim(), new System.Globalization.CultureInfo("en"));

                        // The coefficient is a multiplier, and perc_iof is its excess over 1 in
                        // percent rounded to two places, so 1.0738 gives 7.38.
                        coeficiente_iof = Convert.ToDouble(_conteudo_linha_arquivo.Substring(29, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(39, 5).Trim(), new System.Globalization.CultureInfo("en"));
                        perc_iof = (coeficiente_iof - 1) * 100;
                        perc_iof = Math.Round(perc_iof, 2);
                        // The first and remaining installment values use the same split layout, at
                        // offsets 69/79 and 84/94.
                        apoepar_valor_pri = Convert.ToDouble(_conteudo_linha_arquivo.Substring(69, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(79, 5).Trim(), new System.Globalization.CultureInfo("en"));
                        apoepar_valor_segunda = Convert.ToDouble(_conteudo_linha_arquivo.Substring(84, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(94, 5).Trim(), new System.Globalization.CultureInfo("en"));

                        // apoe_adicfrac_valor_orig is read from offsets 99 and 109 and enters both
                        // totals computed next.
                        apoe_adicfrac_valor_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(99, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(109, 5).Trim(), new System.Globalization.CultureInfo("en"));

                        // Both totals use apoe_premio_liquido_orig as accumulated so far. Only
                        // coverage premiums from records read before this type-31 line are
                        // included.
                        valor_iof = CalcularValorIOF_comCoeficiente(apoe_premio_liquido_orig, apoe_custo_apolice_orig, apoe_adicfrac_valor_orig, coeficiente_iof);
                        apoe_premio_total_orig = CalcularPremioTotal(apoe_premio_liquido_orig, apoe_custo_apolice_orig, apoe_adicfrac_valor_orig, valor_iof);

                        // tparc still at the marker 100 with tparc_zerado set means no type-41
                        // line has supplied a count yet, so the proposal is rejected as having
                        // zero installments.
                        if (tparc_zerado && tparc == 100)
                        {
                            nao_importar = true;
                            registrarErro(DsDataset, "Número de parcelas igual a 0(zero).", "");
                        }

                        #endregion
                        break;
                    // End of a proposal's data. Lines are consumed until a type 99 line, end of
                    // file or a type 00 line.
                    case 45:
                        //Ler até achar outro registro de inicio de proposta fazendo a leitura
                        LeuRegistroFinalizador = true;
                        // The loop stops at end of file, at a 99 line, or once a 00 line has been
                        // seen.
                        while (_conteudo_linha_arquivo != null && _conteudo_linha_arquivo.Substring(12, 2).Trim() != "99" && !JaEstaLinhaInicioProposta)
                        {
                            _conteudo_linha_arquivo = srAquivoProposta.ReadLine();
                            if (_conteudo_linha_arquivo == null)
                                break;
                            // Stopping on a 00 line sets JaEstaLinhaInicioProposta, so the next
                            // lerArquivo call starts with that line instead of reading past it.
                            JaEstaLinhaInicioProposta =
                                Convert.ToInt32(
                                _conteudo_linha_arquivo.Substring(12, 2).Trim()) == 0;
                        }
                        break;
                    // Type 99 ends the proposal without reading ahead.
                    case 99:
                        LeuRegistroFinalizador = true;
                        break;
                    case 5:
                        #region registro do tipo 05

                        // The name is 50 characters at offset 22, and tipo is one character at
                        // offset 72, checked against "F" below.
                        nome = _conteudo_linha_arquivo.Substring(22, 50).Trim();

                        tipo = _conteudo_linha_arquivo.Substring(72, 1).Trim();

                        // For "F" the document is 9 characters at offset 76 plus 2 at offset 89,
                        // 11 in all. For any other tipo, the 4 characters at offset 85 go between
                        // them, giving 15.
                        if (tipo == "F")
                        {
                            cpf_cnpj = _conteudo_linha_arquivo.Substring(76, 9).Trim() + _conteudo_linha_arquivo.Substring(89, 2).Trim();
                        }
                        else
                        {
                            cpf_cnpj = _conteudo_linha_arquivo.Substring(76, 9).Trim() + _conteudo_linha_arquivo.Substring(85, 4).Trim() + _conteudo_linha_arquivo.Substring(89, 2).Trim();
                        }

                        // Birth date is 10 characters at offset 91 and sex one character at offset
                        // 101.
                        dtnascimento = _conteudo_linha_arquivo.Substring(91, 10).Trim();
                        sexo = _conteudo_linha_arquivo.Substring(101, 1).Trim();

                        // The civil-status digit is at offset 102. Digits 1 to 4 map to CWB
                        // constants, other digits leave it empty, and a blank position gives "N".
                        estadocivil = "";
                        if (_conteudo_linha_arquivo.Substring(102, 1).Trim() != "")
                        {
                            int wcivil = Convert.ToInt32(_conteudo_linha_arquivo.Substring(102, 1).Trim());
                            switch (wcivil)
                            {
                                case 1: estadocivil = CWB.CASADO; break;

                                case 2: estadocivil = CWB.SOLTEIRO; break;

                                case 3: estadocivil = CWB.VIUVO; break;

                                case 4: estadocivil = CWB.NAOINFORMADO; break;
                            }

                        }
                        else
                        {
                            estadocivil = "N";
                        }
                        #endregion
                        break;
                    case 6:
                        #region registro 06

                        // Only the first address of the proposal is used; vLeuEnderecoCli is set
                        // by the type-07 line that follows it.
                        if (!vLeuEnderecoCli)
                        {
                            #region tipo de logradouro
                            // The street-type code, 5 characters at offset 15, is expanded to a
                            // word with a trailing space, e.g. "AV" becomes "Avenida ".
                            if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "R")
                            {
                                endereco = "Rua ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "ACAMP")
                            {
                                endereco = "Acampamento ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "AE")
                            {
                                endereco = "Área Especial ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "AL")
                            {
                                endereco = "Alameda ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "AV")
                            {
                                endereco = "Avenida ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "CAM")
                            {
                                endereco = "Caminho ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "CHAC")
                            {
                                endereco = "Chácara ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "CJ")
                            {
                                endereco = "Conjunto ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "COND")
                            {
                                endereco = "Condomínio ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "ESTR")
                            {
                                endereco = "Estrada ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "LG")
                            {
                                endereco = "Largo ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "LD")
                            {
                                endereco = "Ladeira ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "PC")
                            {
                                endereco = "Praça ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "PQ")
                            {
                                endereco = "Parque ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "PRAIA")
                            {
                                endereco = "Praia ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "Q")
                            {
                                endereco = "Quadra ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "ROD")
                            {
                                endereco = "Rodovia ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "ST")
                            {
                                endereco = "Setor ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "TRAV")
                            {
                                endereco = "Travessa ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "VIA")
                            {
                                endereco = "Via ";
                            }
                            else if (_conteudo_linha_arquivo.Substring(15, 5).Trim().ToUpper() == "VLA")
                            {
                                endereco = "Viela ";
                            }
                            #endregion

                            // Street name (40 characters at offset 20) comes next, then the number
                            // after ", " and the complement after a space when present: "AV",
                            // "PAULISTA", "100" gives "Avenida PAULISTA, 100".
                            endereco += _conteudo_linha_arquivo.Substring(20, 40).Trim();
                            if (_conteudo_linha_arquivo.Substring(60, 5).Trim() != "")
                            {
                                endereco = endereco + ", " + _conteudo_linha_arquivo.Substring(60, 5).Trim();
                            }
                            if (_conteudo_linha_arquivo.Substring(65, 15).Trim() != "")
                            {
                                endereco = endereco + " " + _conteudo_linha_arquivo.Substring(65, 15).Trim();
                            }

                            // The postal code is written as 5 digits, a hyphen and 3 digits, but
                            // only when both parts are present; otherwise cep keeps its previous
                            // value.
                            if (_conteudo_linha_arquivo.Substring(80, 5).Trim() != "" && _conteudo_linha_arquivo.Substring(85, 3).Trim() != "")
                            {
                                cep = _conteudo_linha_arquivo.Substring(80, 5).Trim() + "-" + _conteudo_linha_arquivo.Substring(85, 3).Trim();
                            }
                        }

                        #endregion
                        break;
                    case 7:
                        #region registro 07

                        if (!vLeuEnderecoCli)
                        {
                            // Neighbourhood is 20 characters at offset 15, city 20 at offset 35
                            // and state 2 at offset 55.
                            bairro = _conteudo_linha_arquivo.Substring(15, 20).Trim();
                            // Single quotes in the city name are doubled, which is the SQL
                            // string-literal escape.
                            cidade = _conteudo_linha_arquivo.Substring(35, 20).Trim().Replace("'", "''");
                            uf = _conteudo_linha_arquivo.Substring(55, 2).Trim();

                            // Set before the phone check, so a proposal without a phone still has
                            // its address locked in.
                            vLeuEnderecoCli = true;
                            // Area code is 4 characters at offset 57 and number 15 at offset 61.
                            // For tipo "F" the phone is stored as residential, otherwise as
                            // commercial, and the matching counter is raised so later phones get
                            // numbered labels.
                            if ((_conteudo_linha_arquivo.Substring(57, 4).Trim() + _conteudo_linha_arquivo.Substring(61, 15).Trim()) != "")
                            {
                                if (tipo == "F")
                                {
                                    Insere_Contato_Cliente_DataTable("Tel. Res.", _conteudo_linha_arquivo.Substring(57, 4).Trim() + ' ' + _conteudo_linha_arquivo.Substring(61, 15).Trim(), "");
                                    contTelRes++;
                                }
                                else
                                {
                                    Insere_Contato_Cliente_DataTable("Tel. Com.", _conteudo_linha_arquivo.Substring(57, 4).Trim() + ' ' + _conteudo_linha_arquivo.Substring(61, 15).Trim(), "");
                                    contTelCom++;
                                }
                                // Saved so that a type-52 line repeating this same number is
                                // skipped.
                                vTel = _conteudo_linha_arquivo.Substring(57, 4).Trim() + ' ' + _conteudo_linha_arquivo.Substring(61, 15).Trim();
                            }
                            else
                            {
                                // A type-07 line without any phone flags the proposal.
                                nao_importar = true;
                            }
                        }
                        #endregion
                        break;
                    case 32:
                        #region Registro 32

                        // Types 32, 34 and 52 are applied only when the inherited flags
                        // tem_cpf_cnpj and tem_fantasia are both false.
                        if (!this.tem_cpf_cnpj && !this.tem_fantasia)
                        {
                            // The identity number is 8 characters at offset 14, a hyphen, and a
                            // check character at offset 22. Driving-licence number and category
                            // are read only for tipo "F".
                            rg_num = _conteudo_linha_arquivo.Substring(14, 8).Trim() + "-" + _conteudo_linha_arquivo.Substring(22, 1).Trim();
                            if (tipo == "F")
                            {
                                cnh = _conteudo_linha_arquivo.Substring(24, 15).Trim();
                                cnh_categoria = _conteudo_linha_arquivo.Substring(39, 15).Trim();
                            }

                            // The e-mail starts at offset 54. Lines longer than 61 take a fixed
                            // 60-character field, and lines of 55 to 61 take whatever follows
                            // offset 54. Shorter lines throw, which ends lerArquivo with that
                            // exception.
                            int len_aux1 = 0;
                            len_aux1 = _conteudo_linha_arquivo.Length;
                            if (len_aux1 > 61)
                            {
                                if (!this.tem_cpf_cnpj && !this.tem_fantasia)
                                {
                                    if (_conteudo_linha_arquivo.Substring(54, 60).Trim() != "")
                                    {
                                        Insere_Contato_Cliente_DataTable("E-mail", _conteudo_linha_arquivo.Substring(54, 60).Trim(), "");
                                    }
                                }
                            }
                            else if (len_aux1 >= 55 && len_aux1 <= 61)
                            {
                                if (!this.tem_cpf_cnpj && !this.tem_fantasia)
                                {
                                    if (_conteudo_linha_arquivo.Substring(54, (len_aux1 - 54)).Trim() != "")
                                    {
                                        Insere_Contato_Cliente_DataTable("E-mail", _conteudo_linha_arquivo.Substring(54, (len_aux1 - 54)).Trim(), "");
                                    }
                                }
                            }
                            else
                                throw new Exception("Erro na leitura do contato de e-mail do cliente.");

                        }

                        #endregion
                        break;
                    case 34:
                        #region Registro 34

                        if (!this.tem_cpf_cnpj && !this.tem_fantasia)
                        {
                            // The issue date is at offset 45; "00/00/0000" or blank text is stored
                            // as empty.
                            rg_dt_expedicao = _conteudo_linha_arquivo.Substring(45, 10).Trim();
                            if (rg_dt_expedicao == "00/00/0000" || rg_dt_expedicao.Trim() == "")
                            { rg_dt_expedicao = ""; }
                        }

                        #endregion
                        break;
                    case 52:
                        #region Registro 52
                        if (!this.tem_cpf_cnpj && !this.tem_fantasia)
                        {
                            // The phone is built from area code (2 at offset 18), number (10 at
                            // offset 20), " ramal " plus extension (10 at offset 30) and free text
                            // (40 at offset 40): "11", "33334444", "12" gives "11 33334444 ramal
                            // 12". It is skipped when equal to vTel.
                            if (vTel != (_conteudo_linha_arquivo.Substring(18, 2).Trim() + ' ' + _conteudo_linha_arquivo.Substring(20, 10).Trim()))
                            {
                                vTel = _conteudo_linha_arquivo.Substring(18, 2).Trim() + ' ' + _conteudo_linha_arquivo.Substring(20, 10).Trim();
                                if (_conteudo_linha_arquivo.Substring(30, 10).Trim() != "")
                                {
                                    vTel = vTel + " ramal " + _conteudo_linha_arquivo.Substring(30, 10).Trim();
                                }
                                if (_conteudo_linha_arquivo.Substring(40, 40).Trim() != "")
                                {
                                    vTel = vTel + " " + _conteudo_linha_arquivo.Substring(40, 40).Trim();
                                }

                                // Phone type is 2 characters at offset 14: 2 commercial, 3
                                // residential, 8 fax, 9 pager and 11 mobile. Type 10 and any type
                                // not listed add nothing.
                                int wtipo_tel = Convert.ToInt32(_conteudo_linha_arquivo.Substring(14, 2).Trim());
                                switch (wtipo_tel)
                                {
                                    case 10: break;
                                    case 2:
                                        // With one commercial phone already stored, the label
                                        // becomes "Tel. Com. 1". Past nine, continue moves the
                                        // enclosing while loop to the next line, so this phone is
                                        // dropped.
                                        if (contTelCom > 0 && contTelCom <= 9)
                                        {
                                            telcom = " " + contTelCom.ToString();
                                        }
                                        else if (contTelCom > 9)
                                        {
                                            continue;
                                        }
                                        // Values longer than 50 characters are cut before
                                        // insertion; the same cut is applied in each phone branch.
                                        if (vTel.Length > 50)
                                        {
                                            vTel = vTel.Substring(0, 50);
                                        }
                                        Insere_Contato_Cliente_DataTable("Tel. Com." + telcom, vTel.Trim(), "");
                                        contTelCom++;
                                        break;
                                    case 3:
                                        if (contTelRes > 0 && contTelRes <= 9)
                                        {
                                            telres = " " + contTelRes.ToString();
                                        }
                                        else if (contTelRes > 9)
                                        {
                                            continue;
                                        }
                                        if (vTel.Length > 50)
                                        {
                                            vTel = vTel.Substring(0, 50);
                                        }
                                        Insere_Contato_Cliente_DataTable("Tel. Res." + telres, vTel.Trim(), "");
                                        contTelRes++;
                                        break;
                                    case 8:
                                        if (contFaxCom > 0 && contFaxCom <= 9)
                                        {
                                            faxcom = " " + contFaxCom.ToString();
                                        }
                                        else if (contFaxCom > 9)
                                        {
                                            continue;
                                        }
                                        if (vTel.Length > 50)
                                        {
                                            vTel = vTel.Substring(0, 50);
                                        }
                                        Insere_Contato_Cliente_DataTable("Fax Com." + faxcom, vTel.Trim(), "");
                                        contFaxCom++;
                                        break;
                                    case 9:
                                        if (vTel.Length > 50)
                                        {
                                            vTel = vTel.Substring(0, 50);
                                        }
                                        // Pagers get no counter or suffix, so every pager line is
                                        // stored with the same label.
                                        Insere_Contato_Cliente_DataTable("Pager", vTel.Trim(), "");
                                        break;
                                    case 11:
                                        if (contCelular > 0 && contCelular <= 9)
                                        {
                                            Celular = " " + contCelular.ToString();
                                        }
                                        else if (contCelular > 9)
                                        {
                                            continue;
                                        }
                                        if (vTel.Length > 50)
                                        {
                                            vTel = vTel.Substring(0, 50);
                                        }
                                        Insere_Contato_Cliente_DataTable("Celular" + Celular, vTel.Trim(), "");
                                        contCelular++;
                                        break;
                                }
                            }
                        }
                        #endregion
                        break;
                    case 8:
                        #region registro 08

                        // Start of an item: item-level fields are reset, then the 2-digit bonus
                        // class at offset 31 is read and also kept as apoeitcob_bonus_anos.
                        Inicializa_variaveis_item();

                        classe_bonus = _conteudo_linha_arquivo.Substring(31, 2).Trim();

                        apoeitcob_bonus_anos = classe_bonus;

                        // Busca_Bonus_porto returns false only on a database error. That flags the
                        // proposal, and continue skips the rest of this line.
                        if (!Busca_Bonus_porto(classe_bonus))
                        {
                            nao_importar = true;
                            continue;
                        }

                        // Item totals restart here, so the coverage records that follow are summed
                        // per item; apoe_premio_liquido_orig is not reset.
                        apoe_idx_is = 0;
                        apoe_idx_premio = 0;
                        apoe_idx_franquia = 0;
                        // Prior-insurance data is read only when the 4-character insurer code at
                        // offset 100 is neither blank nor "0000". The due date is read from offset
                        // 90 and the prior policy number from offset 107.
                        if (_conteudo_linha_arquivo.Substring(100, 4).Trim() != "" && _conteudo_linha_arquivo.Substring(100, 4).Trim() != "0000")
                        {
                            apoeitcom_dt_vencimento_ant = _conteudo_linha_arquivo.Substring(90, 10).Trim();
                            // For code 5886 a fixed literal is stored instead of a lookup. Any
                            // other code goes to Busca_Seguradora_Porto, which replaces
                            // apoeitcom_seguradora_ant with the description it finds, and each
                            // failed lookup flags the proposal and skips the line.
                            if (_conteudo_linha_arquivo.Substring(100, 4).Trim() != "5886")
                            {
                                apoeitcom_seguradora_ant = _conteudo_linha_arquivo.Substring(100, 4).Trim();
                                if (apoeitcom_seguradora_ant.StartsWith("0"))
                                {
                                    if (!Busca_Seguradora_Porto(_conteudo_linha_arquivo.Substring(101, 4).Trim()))
                                    {
                                        nao_importar = true;
                                        continue;
                                    }
                                    if (!Busca_Seguradora_Porto(apoeitcom_seguradora_ant))
                                    {
                                        nao_importar = true;
                                        continue;
                                    }
                                }
                                if (!Busca_Seguradora_Porto(apoeitcom_seguradora_ant))
                                {
                                    nao_importar = true;
                                    continue;
                                }
                            }
                            else
                                apoeitcom_seguradora_ant = "PORTO";
                            // The prior policy number is also copied to Apolice_Anterior.
                            apoeitcom_num_apolice_ant = _conteudo_linha_arquivo.Substring(107, 10).Trim();
                            Apolice_Anterior = apoeitcom_num_apolice_ant;
                        }
                        break;
                        #endregion
                    case 53:
                        #region registro 53

                        // The identification code is 14 characters at offset 14, and the vehicle
                        // registration number is 9 characters at offset 87, with nine zeros stored
                        // as empty.
                        apoeit_cod_identificacao = _conteudo_linha_arquivo.Substring(14, 14).Trim();
                        renavam = _conteudo_linha_arquivo.Substring(87, 9).Trim();
                        if (renavam == "000000000")
                        {
                            renavam = "";
                        }

                        break;
                        #endregion
                    case 10:
                        #region registro 10

                        // Vehicle code is 5 characters at offset 14. Busca_Veiculo_Porto fills
                        // marca and modelo, or else the proposal is flagged and the line skipped.
                        veiculo_codigo = _conteudo_linha_arquivo.Substring(14, 5).Trim();

                        if (!Busca_Veiculo_Porto(veiculo_codigo))
                        {
                            nao_importar = true;
                            continue;
                        }
                        // campo6, campo7, campo5 and campo10 come from offsets 19, 23, 27 and 34.
                        campo6 = _conteudo_linha_arquivo.Substring(19, 4).Trim();
                        campo7 = _conteudo_linha_arquivo.Substring(23, 4).Trim();
                        campo5 = _conteudo_linha_arquivo.Substring(27, 7).Trim();
                        campo10 = _conteudo_linha_arquivo.Substring(34, 20).Trim();
                        numero_chassi = "";
                        // The chassis in campo10 is copied to numero_chassi only for single-item
                        // proposals.
                        if (Convert.ToInt32(tot_itens) == 1)
                        {
                            numero_chassi = campo10;
                        }

                        // Only "N" at offset 56 gives "NÃO"; any other character, blank included,
                        // gives "SIM".
                        if (_conteudo_linha_arquivo.Substring(56, 1).Trim() == "N")
                        {
                            campo13 = "NÃO";
                        }
                        else
                        {
                            campo13 = "SIM";
                        }

                        // The fuel digit is at offset 73 and is mapped from 1 to 9 to names. Other
                        // digits leave combustivel unchanged, and a blank gives an empty string.
                        String s_combustivel = _conteudo_linha_arquivo.Substring(73, 1).Trim();
                        if (!s_combustivel.Equals(""))
                        {
                            int combustivel_aux = Convert.ToInt32(s_combustivel);
                            switch (combustivel_aux)
                            {
                                case 1: combustivel = "Álcool"; break;
                                case 2: combustivel = "Gasolina"; break;
                                case 3: combustivel = "Diesel"; break;
                                case 4: combustivel = "Gás"; break;
                                case 5: combustivel = "Eletricidade"; break;
                                case 6: combustivel = "Outros"; break;
                                case 7: combustivel = "Gás/Gasolina"; break;
                                case 8: combustivel = "Gasolina/Álcool"; break;
                                case 9: combustivel = "Tracionado"; break;
                            }
                        }
                        else
                        { combustivel = ""; }

                        campo4 = _conteudo_linha_arquivo.Substring(74, 1).Trim();
                        // An inspection date that cTelveTro does not accept as a SQL Server date
                        // is discarded, and the inspection is marked "N".
                        apoeitcom_vistoria_data = _conteudo_linha_arquivo.Substring(75, 10).Trim(); //TEM VISTORIA?
                        if (!cTelveTro.dataValidaEstaDentroDoRangeDasDatasMSSQL(apoeitcom_vistoria_data))
                        {
                            apoeitcom_vistoria = "N";
                            apoeitcom_vistoria_data = "";
                        }
                        else
                        {
                            apoeitcom_vistoria = "S";
                        }

                        #region descobre o código tabela fipe

                        // The code lookup runs only when campo16 currently holds eight zeros. It
                        // is passed the first letter of campo13 ("N" or "S"), campo4 and the raw
                        // fuel digit.
                        if (campo16 == "00000000")
                        {
                            campo16 = "";

                            Busca_CodigoFIPE_porto(veiculo_codigo, campo7, campo13.Substring(0, 1), campo4, _conteudo_linha_arquivo.Substring(73, 1).Trim());
                        }

                        #endregion


                        break;
                        #endregion
                    case 12:
                        #region registro 12

                        // Franchise class is one digit at offset 24; values 1 to 8 map to labels,
                        // and other values leave tipo_franq as it was. Cover type at offset 25 is
                        // 1 or 2, and anything else gives an empty label.
                        int wtipo_franq = Convert.ToInt32(_conteudo_linha_arquivo.Substring(24, 1).Trim());
                        switch (wtipo_franq)
                        {
                            case 1: tipo_franq = "OBRIGATORIA"; break;

                            case 2: tipo_franq = "200% DA OBRIGATORIA"; break;

                            case 3: tipo_franq = "50% DA OBRIGATORIA"; break;

                            case 4: tipo_franq = "25% DA OBRIGATORIA"; break;

                            case 5: tipo_franq = "75% DA OBRIGATORIA"; break;

                            case 6: tipo_franq = "125% DA OBRIGATORIA"; break;

                            case 7: tipo_franq = "150% DA OBRIGATORIA"; break;

                            case 8: tipo_franq = "175% DA OBRIGATORIA"; break;
                        }

                        int wtipo_cobert = Convert.ToInt32(_conteudo_linha_arquivo.Substring(25, 1).Trim());
                        switch (wtipo_cobert)
                        {
                            case 1: tipo_cobert = "COMPREENSIVA"; break;

                            case 2: tipo_cobert = "INCENDIO E ROUBO"; break;

                            default: tipo_cobert = ""; break;
                        }

                        // The casco franchise, sum insured and premium are only stored here.
                        // Record 17 or 54 adds them as coverage 331 once a matching clause code
                        // appears.
                        item_cob_casco_franquia = Convert.ToDouble(_conteudo_linha_arquivo.Substring(26, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(36, 5).Trim(), new System.Globalization.CultureInfo("en"));
                        item_cob_casco_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(41, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(51, 5).Trim(), new System.Globalization.CultureInfo("en"));
                        item_cob_casco_premio = Convert.ToDouble(_conteudo_linha_arquivo.Substring(72, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(82, 5).Trim(), new System.Globalization.CultureInfo("en"));

                        // Atualizo os campos aqui porque mais abaixo são utilizados também pra cobertura de acessórios.
                        item_cob_franquia = Convert.ToDouble(_conteudo_linha_arquivo.Substring(57, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(67, 5).Trim(), new System.Globalization.CultureInfo("en"));
                        item_cob_is = 0;
                        item_cob_premio = 0;

                        // The franchise read from offset 57 is added as a BLINDAGEM coverage with
                        // zero sum insured and zero premium. A failed insert flags the proposal
                        // and skips the rest of the line.
                        if (!this.Inclui_Coberturas_Dataset(-1, "BLINDAGEM", "C", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                            continue;
                        }
                        else
                        {
                            // Totals grow only for coverages whose insert succeeded; this holds in
                            // every coverage record below.
                            apoe_idx_franquia += item_cob_franquia;
                            apoe_idx_is += item_cob_is;
                            apoe_idx_premio += item_cob_premio;
                            apoe_premio_liquido_orig += item_cob_premio;

                            // campo14 is a signed percentage. With "+" at offset 88 it reads 2+2
                            // digits, so "+10" and "50" give 10.50. Otherwise the sign character
                            // is part of the number, so "-05" and "00" give -5.
                            if (_conteudo_linha_arquivo.Substring(88, 1).Trim() == "+")
                            {
                                campo14 = Convert.ToDouble(_conteudo_linha_arquivo.Substring(89, 2).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(91, 2).Trim(), new System.Globalization.CultureInfo("en"));
                            }
                            else
                            {
                                campo14 = Convert.ToDouble(_conteudo_linha_arquivo.Substring(88, 3).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(91, 2).Trim(), new System.Globalization.CultureInfo("en"));
                            }
                        }

                        #endregion
                        break;
                    case 13:
                        #region registro 13

                        // Atualizo os campos no registro de nr 12 onde espera receber valores de acessórios.
                        item_cob_franquia = Convert.ToDouble(_conteudo_linha_arquivo.Substring(29, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(39, 5).Trim(), new System.Globalization.CultureInfo("en"));
                        // Accessory franchise, sum insured and premium come from offsets 29/39,
                        // 44/54 and 61/71 of the type-13 line.
                        item_cob_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(44, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(54, 5).Trim(), new System.Globalization.CultureInfo("en"));
                        item_cob_premio = Convert.ToDouble(_conteudo_linha_arquivo.Substring(61, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(71, 5).Trim(), new System.Globalization.CultureInfo("en"));

                        //Valor de item_cob_premio igual a 0 está parametrizado errado no layout Porto (26/07/2016)
                        if (!this.Busca_Acessorio_Porto(_conteudo_linha_arquivo.Substring(24, 4).Trim(), "0" + _conteudo_linha_arquivo.Substring(28, 1).Trim(), item_cob_premio))
                        {
                            nao_importar = true;
                            continue;
                        }

                        // Busca_Acessorio_Porto has just been called with the 4-character
                        // reference at offset 24 and "0" plus the one-character type at offset 28.
                        // It set acessorio_descricao, which names the type "A" coverage added
                        // here.
                        if (!this.Inclui_Coberturas_Dataset(-1, acessorio_descricao, "A", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                            continue;
                        }
                        else
                        {
                            apoe_idx_franquia += item_cob_franquia;
                            apoe_idx_is += item_cob_is;
                            apoe_idx_premio += item_cob_premio;
                            apoe_premio_liquido_orig += item_cob_premio;
                        }

                        #endregion
                        break;
                    case 14:
                        #region registro 14

                        // Two coverages share this line: 334 from offsets 26, 41 and 86, then 335
                        // from offsets 56, 71 and 101. A blank integer part makes a value 0.
                        if ((_conteudo_linha_arquivo.Substring(26, 10).Trim()) != "")
                        {
                            item_cob_franquia = Convert.ToDouble(_conteudo_linha_arquivo.Substring(26, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(36, 5).Trim(), new System.Globalization.CultureInfo("en"));
                        }
                        else
                        {
                            item_cob_franquia = 0;
                        }

                        if ((_conteudo_linha_arquivo.Substring(41, 10).Trim()) != "")
                        {
                            item_cob_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(41, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(51, 5).Trim(), new System.Globalization.CultureInfo("en"));
                        }
                        else
                        {
                            item_cob_is = 0;
                        }

                        if ((_conteudo_linha_arquivo.Substring(86, 10).Trim()) != "")
                        {
                            item_cob_premio = Convert.ToDouble(_conteudo_linha_arquivo.Substring(86, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(96, 5).Trim(), new System.Globalization.CultureInfo("en"));
                        }
                        else
                        {
                            item_cob_premio = 0;
                        }

                        // 335 is read and added only when 334 was added successfully.
                        if (!Inclui_Coberturas_Dataset(334, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                        }
                        else
                        {
                            apoe_idx_franquia += item_cob_franquia;
                            apoe_idx_is += item_cob_is;
                            apoe_idx_premio += item_cob_premio;
                            apoe_premio_liquido_orig += item_cob_premio;

                            if ((_conteudo_linha_arquivo.Substring(56, 10).Trim()) != "")
                            {
                                item_cob_franquia = Convert.ToDouble(_conteudo_linha_arquivo.Substring(56, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(66, 5).Trim(), new System.Globalization.CultureInfo("en"));
                            }
                            else
                            {
                                item_cob_franquia = 0;
                            }

                            if ((_conteudo_linha_arquivo.Substring(71, 10).Trim()) != "")
                            {
                                item_cob_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(71, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(81, 5).Trim(), new System.Globalization.CultureInfo("en"));
                            }
                            else
                            {
                                item_cob_is = 0;
                            }

                            if ((_conteudo_linha_arquivo.Substring(101, 10).Trim()) != "")
                            {
                                item_cob_premio = Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(111, 5).Trim(), new System.Globalization.CultureInfo("en"));
                            }
                            else
                            {
                                item_cob_premio = 0;
                            }

                            // A failure on the second coverage flags the proposal but, unlike
                            // records 12 and 13, does not skip the rest of the line.
                            if (!Inclui_Coberturas_Dataset(335, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                            {
                                nao_importar = true;
                            }
                            else
                            {
                                apoe_idx_franquia += item_cob_franquia;
                                apoe_idx_is += item_cob_is;
                                apoe_idx_premio += item_cob_premio;
                                apoe_premio_liquido_orig += item_cob_premio;
                            }
                        }

                        #endregion
                        break;
                    case 15:
                        #region registro 15

                        // Three coverages come from one line. 337 and 339 carry only a sum
                        // insured, while 336 carries both sum insured and premium. All three sums
                        // insured go into apoe_idx_is, and each is added only if the one before
                        // succeeded.
                        item_cob_franquia = 0;
                        item_cob_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(24, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(34, 15).Trim(), new System.Globalization.CultureInfo("en"));
                        item_cob_premio = 0;

                        if (!Inclui_Coberturas_Dataset(337, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                        }
                        else
                        {
                            apoe_idx_is += item_cob_is;

                            item_cob_franquia = 0;
                            item_cob_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(39, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(49, 15).Trim(), new System.Globalization.CultureInfo("en"));
                            item_cob_premio = Convert.ToDouble(_conteudo_linha_arquivo.Substring(69, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(79, 5).Trim(), new System.Globalization.CultureInfo("en"));

                            if (!Inclui_Coberturas_Dataset(336, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                            {
                                nao_importar = true;
                            }
                            else
                            {
                                apoe_idx_is += item_cob_is;

                                apoe_idx_premio += item_cob_premio;
                                apoe_premio_liquido_orig += item_cob_premio;

                                item_cob_franquia = 0;
                                item_cob_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(54, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(64, 5).Trim(), new System.Globalization.CultureInfo("en"));
                                item_cob_premio = 0;

                                if (!Inclui_Coberturas_Dataset(339, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                                {
                                    nao_importar = true;
                                }
                                else
                                {
                                    apoe_idx_is += item_cob_is;
                                }
                            }
                        }

                        #endregion
                        break;
                    case 16:
                        #region registro 16
                        // Groups of 7 characters from offset 14 (a 2-character code, then 1 + 4
                        // digits) are scanned until a blank code or column 113. Code "12" sets
                        // apoe_desconto_comissao = (1 − value) × 100, so "0" and "9000" give 0.9,
                        // about 10.
                        col = 14;
                        while (col <= 113 && _conteudo_linha_arquivo.Substring(col, 2).Trim() != "")
                        {
                            if (_conteudo_linha_arquivo.Substring(col, 2).Trim() == "12")
                            {
                                apoe_desconto_comissao = Convert.ToDouble(_conteudo_linha_arquivo.Substring(col + 2, 1).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(col + 3, 4).Trim(), new System.Globalization.CultureInfo("en"));
                                apoe_desconto_comissao = (1 - apoe_desconto_comissao) * 100;
                                break;
                            }
                            else
                            {
                                col += 7;
                            }
                        }
                        #endregion
                        break;
                    case 22:
                        #region registro 22
                        // The same scan with 8-character groups and a 3-character code "012", up
                        // to column 111.
                        col = 14;
                        while (col <= 111 && _conteudo_linha_arquivo.Substring(col, 3).Trim() != "")
                        {
                            if (_conteudo_linha_arquivo.Substring(col, 3).Trim() == "012")
                            {
                                apoe_desconto_comissao = Convert.ToDouble(_conteudo_linha_arquivo.Substring(col + 3, 1).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(col + 4, 4).Trim(), new System.Globalization.CultureInfo("en"));
                                apoe_desconto_comissao = (1 - apoe_desconto_comissao) * 100;
                                break;
                            }
                            else
                            {
                                col += 8;
                            }
                        }
                        #endregion
                        break;
                    case 17:
                        #region registro 17

                        // Clause codes sit in 29-character groups at offsets 14, 43 and 72, so one
                        // line holds at most three.
                        col = 14;
                        while (col <= 73 && _conteudo_linha_arquivo.Substring(col, 3).Trim() != "")
                        {
                            codigo_clausula = _conteudo_linha_arquivo.Substring(col, 3).Trim();
                            // These four codes turn the casco values saved by record 12 into
                            // coverage 331. apoeitcob_bonus_perc and apoeitcob_bonus_anos are
                            // converted from text to numbers.
                            if (codigo_clausula == "F23" || codigo_clausula == "023" || codigo_clausula == "F22" || codigo_clausula == "022")
                            {
                                modalidade_cob_casco = 331;
                                if (!this.Inclui_Coberturas_Dataset(modalidade_cob_casco, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_casco_is, item_cob_casco_premio, item_cob_casco_franquia, "", Convert.ToDouble(apoeitcob_bonus_perc), Convert.ToInt32(apoeitcob_bonus_anos), false, ""))
                                {
                                    nao_importar = true;
                                    col += 29;
                                    continue;
                                }
                                else
                                {
                                    apoe_idx_franquia += item_cob_casco_franquia;
                                    apoe_idx_is += item_cob_casco_is;
                                    apoe_idx_premio += item_cob_casco_premio;
                                    apoe_premio_liquido_orig += item_cob_casco_premio;
                                }
                            }
                            else
                            {
                                item_cob_franquia = 0;
                                item_cob_is = 0;
                                item_cob_premio = 0;

                                // Other codes become zero-valued type "L" coverages named by
                                // Busca_Clausula_Porto. A code not found in the table is skipped
                                // without flagging the proposal.
                                if (!Busca_Clausula_Porto(codigo_clausula))
                                {
                                    col += 29;
                                    continue;
                                }

                                if (!this.Inclui_Coberturas_Dataset(-1, this.clausula_descricao, "L", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                                {
                                    nao_importar = true;
                                    col += 29;
                                    continue;
                                }
                            }
                            // Every path through a group advances col by 29, so the scan always
                            // reaches the next group.
                            col += 29;
                        }

                        #endregion
                        break;
                    case 54:
                        #region registro 54

                        // One clause code per line at offset 14, handled like record 17. A
                        // non-casco clause, however, carries a premium and is inserted together
                        // with its code.
                        codigo_clausula = _conteudo_linha_arquivo.Substring(14, 3).Trim();

                        if (codigo_clausula == "F23" || codigo_clausula == "023" || codigo_clausula == "F22" || codigo_clausula == "022")
                        {
                            modalidade_cob_casco = 331;
                            if (!this.Inclui_Coberturas_Dataset(modalidade_cob_casco, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_casco_is, item_cob_casco_premio, item_cob_casco_franquia, "", Convert.ToDouble(apoeitcob_bonus_perc), Convert.ToInt32(apoeitcob_bonus_anos), false, ""))
                            {
                                nao_importar = true;
                                continue;
                            }
                            else
                            {
                                apoe_idx_franquia += item_cob_casco_franquia;
                                apoe_idx_is += item_cob_casco_is;
                                apoe_idx_premio += item_cob_casco_premio;
                                apoe_premio_liquido_orig += item_cob_casco_premio;
                            }
                        }
                        else
                        {
                            item_cob_franquia = 0;
                            item_cob_is = 0;

                            // A premium is charged only when offset 22 holds "S"; it is read from
                            // offsets 43 and 53.
                            if (_conteudo_linha_arquivo.Substring(22, 1).Trim() == "S") item_cob_premio = Convert.ToDouble(_conteudo_linha_arquivo.Substring(43, 10).Trim() + decimalseparator + _conteudo_linha_arquivo.Substring(53, 5).Trim(), new System.Globalization.CultureInfo("en"));
                            else item_cob_premio = 0;

                            //Busca a descricao da clausula no framework e adicionando uma nova cobertura
                            if (Busca_Clausula_Porto(_conteudo_linha_arquivo.Substring(14, 3).Trim()))
                            {
                                if (!this.Inclui_Coberturas_Dataset(-1, this.clausula_descricao, "L", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, true, codigo_clausula))
                                {
                                    nao_importar = true;
                                    continue;
                                }
                                else
                                {
                                    apoe_idx_premio += item_cob_premio;
                                    apoe_premio_liquido_orig += item_cob_premio;
                                }
                            }
                        }

                        #endregion
                        break;
                    case 41:
                        #region registro 41

                        // While tparc_zerado is set, each type-41 line overwrites tparc, so the
                        // last line's installment number (2 digits at offset 16) becomes the
                        // count.
                        if (tparc_zerado)
                        {
                            tparc = Convert.ToInt32(_conteudo_linha_arquivo.Substring(16, 2).Trim());
                        }

                        // Installments 01 and 02 supply the first and second due dates when these
                        // are not already known. Day (offset 69), month (71) and year (73) are
                        // joined as DD/MM/YYYY.
                        if (apoepar_dt_venc == "" || apoepar_dt_venc == null)
                        {
                            if (_conteudo_linha_arquivo.Substring(16, 2).Trim() == "01")
                            {
                                if (_conteudo_linha_arquivo.Substring(69, 2).Trim() != "" && _conteudo_linha_arquivo.Substring(71, 2).Trim() != "" && _conteudo_linha_arquivo.Substring(73, 4).Trim() != "")
                                {
                                    apoepar_dt_venc = _conteudo_linha_arquivo.Substring(69, 2).Trim() + "/" + _conteudo_linha_arquivo.Substring(71, 2).Trim() + "/" + _conteudo_linha_arquivo.Substring(73, 4).Trim();
                                }
                            }
                        }

                        if (apoepar_dt_segunda == "" || apoepar_dt_segunda == null)
                        {
                            if (_conteudo_linha_arquivo.Substring(16, 2).Trim() == "02")
                            {
                                if (_conteudo_linha_arquivo.Substring(69, 2).Trim() != "" && _conteudo_linha_arquivo.Substring(71, 2).Trim() != "" && _conteudo_linha_arquivo.Substring(73, 4).Trim() != "")
                                {
                                    apoepar_dt_segunda = _conteudo_linha_arquivo.Substring(69, 2).Trim() + "/" + _conteudo_linha_arquivo.Substring(71, 2).Trim() + "/" + _conteudo_linha_arquivo.Substring(73, 4).Trim();
                                }
                            }
                        }

                        // For installment 01, the 2-digit mode at offset 14 appends payment
                        // details to apoe_obs. Mode 1 adds cheque number, place and holder
                        // document; 2 adds bank, agency, account and digit; 3 adds card number and
                        // expiry. Mode 4 and any others add nothing.
                        if (_conteudo_linha_arquivo.Substring(16, 2).Trim() == "01")
                        {
                            int wmod_pag = Convert.ToInt32(_conteudo_linha_arquivo.Substring(14, 2).Trim());
                            switch (wmod_pag)
                            {
                                case 4: break;

                                case 1: //Cheque

                                    apoe_obs = apoe_obs + " Número do cheque: " + _conteudo_linha_arquivo.Substring(88, 10).Trim();
                                    apoe_obs = apoe_obs + " Praça do cheque: " + _conteudo_linha_arquivo.Substring(98, 2).Trim();
                                    apoe_obs = apoe_obs + " CGC/CPF do correntista: " + _conteudo_linha_arquivo.Substring(100, 20).Trim();
                                    break;

                                case 2: //Débito em Conta

                                    apoe_obs = apoe_obs + " Número do banco: " + _conteudo_linha_arquivo.Substring(40, 4).Trim();
                                    apoe_obs = apoe_obs + " Número da agência: " + _conteudo_linha_arquivo.Substring(44, 5).Trim();
                                    apoe_obs = apoe_obs + " Número da conta corrente: " + _conteudo_linha_arquivo.Substring(49, 15).Trim();
                                    apoe_obs = apoe_obs + " Dígito da conta corrente: " + _conteudo_linha_arquivo.Substring(64, 5).Trim();
                                    break;

                                case 3: //Cartão de Crédito

                                    apoe_obs = apoe_obs + " Nº do cartão de crédito: " + _conteudo_linha_arquivo.Substring(18, 16).Trim();
                                    apoe_obs = apoe_obs + " Vencimento do cartão: " + _conteudo_linha_arquivo.Substring(34, 2).Trim() + "/" + _conteudo_linha_arquivo.Substring(36, 4).Trim();
                                    break;

                                default: break;
                            }
                        }

                        #endregion
                        break;
                    default:
                        break;
                }
            }

            #region Inserindo Dados

            // Same insertion sequence as the XML path, except that a failed client insert only
            // sets the flag and the later inserts still run.
            if (!nao_importar)
            {
                //A variavel xml_apoe_premio_liquido_orig esta sendo utilizada pois dentro da base de dados
                //o valor estava diferente e dava erro de diferença de prêmio, priemiro tentou pegar o valor
                //que veio do xml e agora esta pegando o valor que é utilizado, retirando o IOF.
                xml_apoe_premio_liquido_orig = tot_premio_liq_itens;

                if (!Insere_Cliente_DataTable())
                {
                    nao_importar = true;
                }

                if (!Insere_Item_Dataset())
                {
                    nao_importar = true;
                }

                if (!Insere_Template_Dataset())
                {
                    nao_importar = true;
                }

                if (!Insere_Complemento_Dataset())
                {
                    nao_importar = true;
                }

                if (!Insere_Apolice_Dataset())
                {
                    nao_importar = true;
                }
            }

            #endregion

            // True only when nothing in this proposal was flagged.
            return !nao_importar;

            #endregion
        }

        /// <summary>
        /// Fechando a StreamReader do arquivo de propostas
        /// </summary>
        /// <returns></returns>
        protected override String fecharArquivo()
        {
            // Errors are returned as text instead of being thrown, so closing never interrupts the
            // caller.
            try
            {
                srAquivoProposta.Close();
                srAquivoProposta.Dispose();
                return "Arquivo fechado com sucesso!";
            }
            catch (Exception ex)
            {
                return "Erro ao fechar o arquivo: " + ex.Message;
            }
        }

        #region [DADOS COTAÇÃO]

        /// <summary>
        /// Sempre retorna true na Porto
        /// </summary>
        /// <returns>bool</returns>
        protected override Boolean AtualizaApolice_BD()
        {
            // Reports success without any database work.
            return true;
        }

        #endregion

        #region [APOLICE_PREMIO_CALCULOS]

        /// <summary>
        /// Total premium = net premium + policy cost + the apoe_adicfrac value + valor_iof. The
        /// parameters shadow the fields with the same names, so only the arguments are used.
        /// </summary>
        private double CalcularPremioTotal(double apoe_premio_liquido_orig, double apoe_custo_apolice_orig, double apoe_adicfrac_valor_orig, double valor_iof)
        {
            return apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig + valor_iof;
        }

        /// <summary>
        /// Applies (coefficient − 1) to the sum of the three bases, so a coefficient of exactly 1
        /// yields 0.
        /// </summary>
        private double CalcularValorIOF_comCoeficiente(double apoe_premio_liquido_orig, double apoe_custo_apolice_orig, double apoe_adicfrac_valor_orig, double coeficiente_iof)
        {
            return (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) * (coeficiente_iof - 1);
        }

        #endregion

        #endregion

        #region Carrega dataset

        /// <summary>
        /// Reads policy-level data: validity, brand and insurer, endorsement type, identification
        /// code, payment form, installments, interest, coefficient, send date, proposal numbers and
        /// prior policy. It returns false only for endorsements. Other problems either set
        /// nao_importar and continue, or are rethrown with the method name.
        /// </summary>
        protected Boolean pegaDadosCapaApolice(XmlElement xnListAux, int linha)
        {
            try
            {
                //DADOS APOLICE
                apoe_vigencia_desde = xnListAux["dataInicioVigencia"].InnerText;
                apoe_vigencia_ate = xnListAux["dataFinalVigencia"].InnerText;
                apoe_renovacao = "N";

                //usado para a seguradora, pois devido os dados de Itau e porto estarem no mesmo arquivo, tem casos em que Itau venham as 2 propostas (uma de itau e uma de porto)
                codigoDaMarcaPortoOuItau = xnListAux["codigoMarcaSeguro"].InnerText;

                // Brand "84" versus any other code selects the insurer the same way as the text
                // path's type-01 line.
                if (codigoDaMarcaPortoOuItau.Equals("84"))
                {
                    //dados Itau
                    CSeguradora tempSeguradoraItau = new CSeguradora(_ConenctionString, CWB.imp_SEG_COD_SUSEP_ITAU);
                    tempSeguradoraItau.consultar();
                    Seguradora = tempSeguradoraItau;
                    Seguradora.consultar();
                    seguradora = Seguradora.seguradora;
                }
                else
                {
                    //dados Porto
                    CSeguradora tempSeguradoraPorto = new CSeguradora(_ConenctionString, CWB.imp_SEG_COD_SUSEP_VELBEREL);
                    tempSeguradoraPorto.consultar();
                    Seguradora = tempSeguradoraPorto;
                    Seguradora.consultar();
                    seguradora = Seguradora.seguradora;
                }

                // Any nonzero codigoTipoEndosso marks an endorsement. It is counted in
                // _NaoSaoPropostasAuto and _SaoEndossos, and the method returns before the payment
                // data is read.
                var tipoEndosso = Convert.ToInt32(xnListAux["codigoTipoEndosso"].InnerText);

                if (tipoEndosso != 0)
                {
                    nao_importar = true;
                    _NaoSaoPropostasAuto++;
                    _SaoEndossos++;
                    return false;
                }

                // The identification code is optional; when itens/bonus/codigoIdentificacaoApolice
                // is absent, apoeit_cod_identificacao keeps its value.
                if (xnListAux["itens"]["bonus"] != null && xnListAux["itens"]["bonus"]["codigoIdentificacaoApolice"] != null)
                {
                    apoeit_cod_identificacao = xnListAux["itens"]["bonus"]["codigoIdentificacaoApolice"].InnerText.Trim();
                }

                // The numeric code is read first, then replaced by its letter below; a non-numeric
                // code throws at the conversion.
                apoe_forma_pagto = xnListAux["formaPagamento"]["codigoFormaPagamento"].InnerText;
                /**
                         * VALORES VALIDOS
                         *      11  - CC - DEBITO
                         *      12  - CHEQUE
                         *      21  - CARNÊ CEF
                         *      24  - CARNÊ
                         *      25  - CARNÊ CAIXA ECONOMICA
                         *      26  - CC - DEBITO + CHEQUE
                         *      28  - CA - DÉBITO AUTOMÁTICO
                         *      31  - CA - LOTERIA
                         *      34  - CA - SEGURO DESEMPREGO
                         *      41  - CR - DINHEIRO
                         *      51  - CR - CHEQUE
                         *      52  - CR - BANCO DO BRASIL C/C
                         *      53  - CR - CEF C/C
                         *      61  - CR - CC - OPERADO BRASIL
                         *      62  - CR - CC - OPERADO CEF
                         *      64  - CR - CC - OPERADO OUTROS BCOS
                         *      65  - CR - DÉBITO AUTOMÁTICO CC
                         *      66  - CR - CHEQUE + DINHEIRO
                         *      81, 82, 87 - FATURADO
                        */
                int forma_pagamento = Convert.ToInt32(apoe_forma_pagto);

                // Same code-to-letter mapping as the text path, and codes 3, 0 and unknown codes
                // are rejected in the same way.
                switch (forma_pagamento)
                {
                    case 11: apoe_forma_pagto = "C"; break;

                    case 12: apoe_forma_pagto = "B"; break;

                    case 21: apoe_forma_pagto = "B"; break;

                    case 24: apoe_forma_pagto = "B"; break;

                    case 25: apoe_forma_pagto = "B"; break;

                    case 26: apoe_forma_pagto = "C"; break;

                    case 28: apoe_forma_pagto = "A"; break;

                    case 31: apoe_forma_pagto = "B"; break;

                    case 34: apoe_forma_pagto = "B"; break;

                    case 41: apoe_forma_pagto = "B"; break;

                    case 51: apoe_forma_pagto = "B"; break;

                    case 52: apoe_forma_pagto = "A"; break;

                    case 53: apoe_forma_pagto = "A"; break;

                    case 61: apoe_forma_pagto = "R"; break;

                    case 62: apoe_forma_pagto = "R"; break;

                    case 64: apoe_forma_pagto = "A"; break;

                    case 65: apoe_forma_pagto = "A"; break;

                    case 66: apoe_forma_pagto = "B"; break;

                    case 81: apoe_forma_pagto = "B"; break;

                    case 82: apoe_forma_pagto = "B"; break;

                    case 87: apoe_forma_pagto = "B"; break;

                    // Code 97 also sets apoe_desc_perc from CWB.CONST_DESC_PORTO_SEGUROS_CC.
                    case 97: apoe_forma_pagto = "R"; apoe_desc_perc = CWB.CONST_DESC_PORTO_SEGUROS_CC; break;

                    case 3:

                        //Sem informações na tabela

                        nao_importar = true;
                        registrarErro(DsDataset, "Forma de Pagamento - Sem Movimento de Prêmio", "");

                        break;

                    case 0:

                        //Sem informações na tabela

                        nao_importar = true;
                        registrarErro(DsDataset, "Forma de Pagamento - Devolução de Prêmio", "");

                        break;

                    default:

                        nao_importar = true;

                        registrarErro(DsDataset, "Forma de Pagamento \"" + apoe_forma_pagto + "\" não cadastrada.", "");

                        break;
                }

                // A zero installment count becomes 100. The XML path has no later correction, so
                // pegaDadosParcelasTodas then empties the installment table unless 100 valid nodes
                // are present.
                tparc = Convert.ToInt32(xnListAux["quantidadeParcelas"].InnerText);

                if (tparc == 0)
                {
                    tparc = 100;
                }

                #region [VALOR IOF

                // Interest and coefficient are read with a dot decimal.
                apoe_adicfrac_valor_orig = Convert.ToDouble(xnListAux["calculoParcelasPagamento"]["valorJurosParcelamento"].InnerText.Trim(), new System.Globalization.CultureInfo("en"));

                // perc_iof is derived from the coefficient the same way as in record 31, so 1.0738
                // gives 7.38.
                coeficiente_iof = Convert.ToDouble(xnListAux["calculoParcelasPagamento"]["valorIOF"].InnerText.Trim(),
                    new System.Globalization.CultureInfo("en"));
                perc_iof = (coeficiente_iof - 1) * 100;
                perc_iof = Math.Round(perc_iof, 2);
                #endregion

                //Data envio XML
                if (xnList[linha]["dataHoraTransmissao"].InnerText.Length > 10)
                {
                    // When dataHoraTransmissao is longer than 10 characters, the 10 characters
                    // starting at index 9 are taken as the send date; otherwise the whole text is
                    // used.
                    apoe_dt_envio = xnList[linha]["dataHoraTransmissao"].InnerText.Substring(9, 10);
                }
                else
                {
                    apoe_dt_envio = xnList[linha]["dataHoraTransmissao"].InnerText;
                }

                //Numero da proposta..
                if (xnListAux["numeroPropostaPrincipal"] != null)
                {
                    // numeroPropostaPrincipal is optional and becomes the internal code; it is
                    // empty when absent.
                    proposta_porto_codigo_interno = xnListAux["numeroPropostaPrincipal"].InnerText;
                }
                else
                {
                    proposta_porto_codigo_interno = "";
                }

                // The proposal number is read from the proposal element, not from xnListAux. All
                // zeros or blank logs an error and flags the proposal; otherwise leading zeros are
                // dropped.
                proposta_porto = xnList[linha]["numeroPropostaCorretor"].InnerText;
                if (proposta_porto != "0000000000" && proposta_porto != "")
                {
                    apoe_num_seg = proposta_porto;
                    apoe_num_seg = apoe_num_seg.TrimStart('0');
                }
                else
                {
                    nao_importar = true;
                    registrarErro(DsDataset, "Número da proposta Porto é \" " + proposta_porto + " \" ", "");
                }

                //--------------------- Bonus ----------------
                //campoCLasse Bonus  

                if (xnListAux["apolice"] != null && xnListAux["apolice"]["numeroDigitoApolice"] != null)
                {
                    // The prior policy number comes from apolice/numeroDigitoApolice, and is empty
                    // when that node is absent.
                    Apolice_Anterior = xnListAux["apolice"]["numeroDigitoApolice"].InnerText;
                }
                else
                {
                    Apolice_Anterior = "";
                }

                // The prior insurer code is overwritten only when
                // dadosFormataVO/CodigoSeguradoraAnterior exists under the proposal element.
                if (xnList[linha]["dadosFormataVO"] != null && xnList[linha]["dadosFormataVO"]["CodigoSeguradoraAnterior"] != null)
                {
                    apoeitcom_seguradora_ant = xnList[linha]["dadosFormataVO"]["CodigoSeguradoraAnterior"].InnerText;
                }

                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados da capa da apólice. Erro no método pegaDadosCapaApolice. " + ex.Message);
            }
        }
        /// <summary>
        /// Fills client identity, document number, address and contacts from the segurado,
        /// enderecos and telefones nodes. Unrecognised codes are appended to camposNaoEsperados for
        /// the notification, and any exception is rethrown with the method name.
        /// </summary>
        protected void pegaDadosSegurado(XmlElement xnListAux)
        {
            try
            {
                // cliente mirrors the trimmed name.
                nome = xnListAux["segurado"]["nomeSegurado"].InnerText.Trim();
                cliente = nome;

                tipo = xnListAux["segurado"]["tipoPessoaSegurado"].InnerText;
                cpf_cnpj = xnListAux["segurado"]["numeroCNPJCPF"].InnerText;

                // For "F" the document is the number plus a 2-digit check, with a single check
                // digit left-padded with 0. For "J" with numeroOrdemCNPJ, the order number is
                // padded to 4 first: "12345678", "1" and "9" give "12345678000109". "J" without
                // that node keeps the bare number.
                if (tipo.ToUpper() == "F")
                {
                    if (xnListAux["segurado"]["digitoVerificadorCNPJCPF"].InnerText.Length < 2)
                    {
                        cpf_cnpj = cpf_cnpj + "0" + xnListAux["segurado"]["digitoVerificadorCNPJCPF"].InnerText;
                    }
                    else
                    {
                        cpf_cnpj = cpf_cnpj + xnListAux["segurado"]["digitoVerificadorCNPJCPF"].InnerText;
                    }
                }
                else if (tipo.ToUpper() == "J" && xnListAux["segurado"]["numeroOrdemCNPJ"] != null)
                {
                    // The order number is left-padded with zeros until it has four characters, so
                    // "1" becomes "0001".
                    String numeroOrdemCNPJ = xnListAux["segurado"]["numeroOrdemCNPJ"].InnerText;
                    while (numeroOrdemCNPJ.Length < 4)
                        numeroOrdemCNPJ = "0" + numeroOrdemCNPJ;

                    cpf_cnpj = cpf_cnpj + numeroOrdemCNPJ;

                    if (xnListAux["segurado"]["digitoVerificadorCNPJCPF"].InnerText.Length < 2)
                    {
                        cpf_cnpj = cpf_cnpj + "0" + xnListAux["segurado"]["digitoVerificadorCNPJCPF"].InnerText;
                    }
                    else
                    {
                        cpf_cnpj = cpf_cnpj + xnListAux["segurado"]["digitoVerificadorCNPJCPF"].InnerText;
                    }
                }
                //sexo
                if (xnListAux["segurado"]["sexoSegurado"] != null)
                {
                    sexo = xnListAux["segurado"]["sexoSegurado"].InnerText;
                }
                else
                {
                    // Without sexoSegurado, "F" clients get "NI" and others an empty string.
                    sexo = (tipo.ToUpper() == "F") ? "NI" : "";
                }

                //Data nascimento
                if (xnListAux["segurado"]["dataNascimento"] != null)
                {
                    dtnascimento = xnListAux["segurado"]["dataNascimento"].InnerText;
                }
                else
                {
                    // A missing birth date is stored as "00/00/0000".
                    dtnascimento = "00/00/0000";
                }

                //Estado civil
                if (xnListAux["segurado"]["codigoEstadoCivil"] != null)
                {
                    // Codes 1 to 5 map to CWB constants. An empty value, or no node at all, gives
                    // "N".
                    estadocivil = xnListAux["segurado"]["codigoEstadoCivil"].InnerText;
                    if (estadocivil != "")
                    {
                        switch (Convert.ToInt32(estadocivil))
                        {
                            case 1: estadocivil = CWB.CASADO; break;

                            case 2: estadocivil = CWB.SOLTEIRO; break;

                            case 3: estadocivil = CWB.VIUVO; break;

                            case 4: estadocivil = CWB.NAOINFORMADO; break;

                            case 5: estadocivil = CWB.DIVORCIADO; break;

                            default:
                                // Any other number is noted in camposNaoEsperados, which later
                                // triggers the notification, and is mapped to NAOINFORMADO.
                                camposNaoEsperados = camposNaoEsperados + "Campo estado civil: " + estadocivil + " ";
                                estadocivil = CWB.NAOINFORMADO;
                                break;
                        }
                    }
                    else
                    {
                        estadocivil = "N";
                    }

                }
                else
                {
                    estadocivil = "N";
                }

                //RG
                if (xnListAux["segurado"]["numeroRGSegurado"] != null)
                {
                    rg_num = xnListAux["segurado"]["numeroRGSegurado"].InnerText.Trim();
                }
                else
                {
                    // A missing identity number is stored as nine zeros.
                    rg_num = "000000000";
                }

                //EXPEDIÇÃO
                if (xnListAux["segurado"]["dataExpedicao"] != null)
                {
                    rg_dt_expedicao = xnListAux["segurado"]["dataExpedicao"].InnerText;
                }

                // A missing node, "00/00/0000" or blank text all leave the issue date empty. The
                // null test comes first, so a missing node never reaches the string checks.
                if (xnListAux["segurado"]["dataExpedicao"] == null || rg_dt_expedicao == "00/00/0000" || rg_dt_expedicao.Trim() == "")
                { rg_dt_expedicao = ""; }

                //ÓRGÃO EXPEDIDOR
                if (xnListAux["segurado"]["orgaoExpedidor"] != null)
                {
                    rg_orgao_expedidor = xnListAux["segurado"]["orgaoExpedidor"].InnerText.Trim();
                }
                else
                {
                    rg_orgao_expedidor = "";
                }

                //COMEÇO RUA/LOTEAMENTO
                endereco = xnListAux["enderecos"]["tipoLogradouro"].InnerText.Trim();//TIPO LOGRADOURO ("RUA", "AVENIDA"
                // The street-type code is expanded to a word with a trailing space. Only "R" is
                // compared case-sensitively; the rest are compared in upper case, and several
                // accept two spellings such as "EST" and "ESTR".
                if (endereco == "R")
                {
                    endereco = "Rua ";
                }
                else if (endereco.ToUpper() == "ACAMP")
                {
                    endereco = "Acampamento ";
                }
                else if (endereco.ToUpper() == "AE")
                {
                    endereco = "Área Especial ";
                }
                else if (endereco.ToUpper() == "AV")
                {
                    endereco = "Avenida ";
                }
                else if (endereco.ToUpper() == "AV PE")
                {
                    endereco = "Avenida Padre ";
                }
                else if (endereco.ToUpper() == "AL")
                {
                    endereco = "Alameda ";
                }
                else if (endereco.ToUpper() == "BC")
                {
                    endereco = "Beco ";
                }
                else if (endereco.ToUpper() == "BVD")
                {
                    endereco = "Boulevard ";
                }
                else if (endereco.ToUpper() == "CAM")
                {
                    endereco = "Caminho ";
                }
                else if (endereco.ToUpper() == "CHAC")
                {
                    endereco = "Chácara ";
                }
                else if (endereco.ToUpper() == "CJ")
                {
                    endereco = "Conjunto ";
                }
                else if (endereco.ToUpper() == "COND")
                {
                    endereco = "Condomínio ";
                }
                else if (endereco.ToUpper() == "ESTR" || endereco.ToUpper() == "EST")
                {
                    endereco = "Estrada ";
                }
                else if (endereco.ToUpper() == "ESTR M" || endereco.ToUpper() == "EST M")
                {
                    endereco = "Estrada Municipal ";
                }
                else if (endereco.ToUpper() == "ESTR N" || endereco.ToUpper() == "EST N")
                {
                    endereco = "Estrada Nova ";
                }
                else if (endereco.ToUpper() == "ESTR V" || endereco.ToUpper() == "EST V")
                {
                    endereco = "Estrada Velha ";
                }
                else if (endereco.ToUpper() == "LG" || endereco.ToUpper() == "LRG")
                {
                    endereco = "Largo ";
                }
                else if (endereco.ToUpper() == "LD")
                {
                    endereco = "Ladeira ";
                }
                else if (endereco.ToUpper() == "LOT")
                {
                    endereco = "Loteamento ";
                }
                else if (endereco.ToUpper() == "PC")
                {
                    endereco = "Praça ";
                }
                else if (endereco.ToUpper() == "PQ")
                {
                    endereco = "Parque ";
                }
                else if (endereco.ToUpper() == "PR" || endereco.ToUpper() == "PRAIA")
                {
                    endereco = "Praia ";
                }
                else if (endereco.ToUpper() == "Q")
                {
                    endereco = "Quadra ";
                }
                else if (endereco.ToUpper() == "ROD")
                {
                    endereco = "Rodovia ";
                }
                else if (endereco.ToUpper() == "TRAV" || endereco.ToUpper() == "TV")
                {
                    endereco = "Travessa ";
                }
                else if (endereco.ToUpper() == "TRAV" || endereco.ToUpper() == "ST")
                {
                    endereco = "Setor ";
                }
                else if (endereco.ToUpper() == "VIA")
                {
                    endereco = "Via ";
                }
                else if (endereco.ToUpper() == "VLA")
                {
                    endereco = "Viela ";
                }
                else if (endereco.ToUpper() == "VL")
                {
                    endereco = "Vila ";
                }
                else
                {
                    // An unknown non-empty code is noted in camposNaoEsperados and kept as typed,
                    // followed by a space.
                    if (endereco != "")
                    {
                        camposNaoEsperados = camposNaoEsperados + "Campo endereco: " + endereco + " ";
                    }

                    endereco = endereco + " ";
                }

                // Street, number and complement follow, each only when present: "AV", "PAULISTA",
                // "100" and "APTO 1" give "Avenida PAULISTA 100 APTO 1".
                if (xnListAux["enderecos"]["descricaoLogradouro"] != null)
                {
                    endereco = endereco + xnListAux["enderecos"]["descricaoLogradouro"].InnerText.Trim() + ' ';//NOME DA RUA
                }
                if (xnListAux["enderecos"]["numero"] != null)
                {
                    endereco = endereco + xnListAux["enderecos"]["numero"].InnerText + ' '; //NÚMERO             
                }
                if (xnListAux["enderecos"]["complemento"] != null)
                {
                    endereco = endereco + xnListAux["enderecos"]["complemento"].InnerText.Trim(); //COMPLEMENTO
                }

                uf = xnListAux["enderecos"]["estado"].InnerText;//ESTADO

                bairro = xnListAux["enderecos"]["bairro"].InnerText.Trim();//BAIRRO

                cidade = xnListAux["enderecos"]["cidade"].InnerText.Trim().Replace("'", "''");//CIDADE

                // The postal code is cep and complementoCep joined with no separator, so "12345" +
                // "678" gives "12345678"; both nodes must exist.
                cep = xnListAux["enderecos"]["cep"].InnerText + xnListAux["enderecos"]["complementoCep"].InnerText;
                //CEP e COMPLEMENTO

                if ((xnListAux["telefones"]["numeroDDD"].InnerText + xnListAux["telefones"]["numeroTelefone"].InnerText) != "")
                {
                    // The first phone: for "F" only contTelRes is raised, and for other tipos it
                    // is inserted as "Tel. Com.". contTelCom is raised in both cases. With neither
                    // area code nor number, the proposal is flagged.
                    if (tipo == "F")
                    {
                        contTelRes++;
                    }
                    else
                    {
                        Insere_Contato_Cliente_DataTable("Tel. Com.", xnListAux["telefones"]["numeroDDD"].InnerText + ' ' + xnListAux["telefones"]["numeroTelefone"].InnerText, "");
                    }
                    contTelCom++;
                    vTel = xnListAux["telefones"]["numeroDDD"].InnerText + ' ' + xnListAux["telefones"]["numeroTelefone"].InnerText.Trim();
                }
                else
                {
                    nao_importar = true;
                }

                if (xnListAux["telefones"]["ramalTelefone"] != null)
                {
                    // An extension is appended as " ramal " plus its text.
                    if (xnListAux["telefones"]["ramalTelefone"].InnerText != "")
                    {
                        vTel = vTel + " ramal " + xnListAux["telefones"]["ramalTelefone"].InnerText;
                    }
                }

                // The phone is inserted again under its tipo, numbered by the counters raised
                // above. A "J" client with tipo 2 has contTelCom 1, so the label is "Tel. Com. 1";
                // an "F" client with tipo 3 gets "Tel. Res. 1". Unknown tipos are noted in
                // camposNaoEsperados.
                int tipoTel = Convert.ToInt32(xnListAux["telefones"]["tipo"].InnerText);
                switch (tipoTel)
                {
                    case 2:
                        if (contTelCom > 0 && contTelCom <= 9)
                        {
                            telcom = " " + contTelCom.ToString();
                        }
                        else if (contTelCom > 9)
                        {
                            // Here the 50-character cut applies only once a counter is past nine,
                            // and to pagers.
                            if (vTel.Length > 50)
                            {
                                vTel = vTel.Substring(0, 50);
                            }
                        }
                        Insere_Contato_Cliente_DataTable("Tel. Com." + telcom, vTel.Trim(), "");
                        contTelCom++;
                        break;
                    case 3:
                        if (contTelRes > 0 && contTelRes <= 9)
                        {
                            telres = " " + contTelRes.ToString();
                        }
                        else if (contTelRes > 9)
                        {
                            if (vTel.Length > 50)
                            {
                                vTel = vTel.Substring(0, 50);
                            }
                        }
                        Insere_Contato_Cliente_DataTable("Tel. Res." + telres, vTel.Trim(), "");
                        contTelRes++;
                        break;
                    case 8:
                        if (contFaxCom > 0 && contFaxCom <= 9)
                        {
                            faxcom = " " + contFaxCom.ToString();
                        }
                        else if (contFaxCom > 9)
                        {
                            if (vTel.Length > 50)
                            {
                                vTel = vTel.Substring(0, 50);
                            }
                        }
                        Insere_Contato_Cliente_DataTable("Fax Com." + faxcom, vTel.Trim(), "");
                        contFaxCom++;
                        break;
                    case 9:
                        if (vTel.Length > 50)
                        {
                            vTel = vTel.Substring(0, 50);
                        }
                        Insere_Contato_Cliente_DataTable("Pager", vTel.Trim(), "");
                        break;
                    case 11:
                        if (contCelular > 0 && contCelular <= 9)
                        {
                            Celular = " " + contCelular.ToString();
                        }
                        else if (contCelular > 9)
                        {
                            if (vTel.Length > 50)
                            {
                                vTel = vTel.Substring(0, 50);
                            }
                        }
                        Insere_Contato_Cliente_DataTable("Celular" + Celular, vTel.Trim(), "");
                        contCelular++;
                        break;
                    default:
                        camposNaoEsperados = camposNaoEsperados + "Campo tipo telefone: " + Convert.ToInt32(xnListAux["telefones"]["tipo"].InnerText) + " ";
                        break;
                }

                // The e-mail contact is added whenever emailSegurado exists, even if its text is
                // empty.
                if (xnListAux["segurado"]["emailSegurado"] != null)
                {
                    email = xnListAux["segurado"]["emailSegurado"].InnerText;
                    Insere_Contato_Cliente_DataTable("E-mail", email.Trim(), "");
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados. Erro no método pegaDadosSegurado. " + ex.Message);
            }
        }
        /// <summary>
        /// Adds every parcelas node as an installment row. dtParcelas is emptied if any node is
        /// invalid or if fewer valid nodes than tparc were read, so the table ends up either
        /// complete or empty.
        /// </summary>
        protected void pegaDadosParcelasTodas(XmlElement xnListAux)
        {
            try
            {
                Boolean parcelas_consistentes = true;
                Int32 qtd_parcelas = 0;
                DateTime auxData;
                auxData = new DateTime();

                if (xnListAux["parcelas"] != null)
                {
                    // SelectNodes("parcelas") returns the direct children named parcelas, in
                    // document order.
                    XmlNodeList xmlNodes_parcelas = xnListAux.SelectNodes("parcelas");
                    foreach (XmlNode xmlNode_parcela in xmlNodes_parcelas)
                    {
                        // apoepar_dt_venc is overwritten for each node before validation, so it
                        // ends with the date of the last node examined; pegaDadosPgto later resets
                        // it from the first node.
                        apoepar_dt_venc = xmlNode_parcela["dataVencimentoParcela"].InnerText;
                        // A node passes when its number is an integer, its value parses (the dot
                        // is swapped for a comma for the current culture), its date matches
                        // dd/MM/yyyy exactly, and number and value are nonzero. The first failing
                        // node stops the loop.
                        if (!Int32.TryParse(xmlNode_parcela["numeroParcela"].InnerText, out apoepar_num_parcela) ||
                            !double.TryParse(xmlNode_parcela["valorParcela"].InnerText.Replace('.', ','), out apoepar_valor) ||
                            !DateTime.TryParseExact(xmlNode_parcela["dataVencimentoParcela"].InnerText, "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out auxData) ||
                            auxData.ToShortDateString() == "01/01/0001" ||
                            apoepar_num_parcela == 0 ||
                            apoepar_valor == 0)
                        {
                            parcelas_consistentes = false;
                            break;
                        }
                        // Rows are added before later nodes are checked, which is why the whole
                        // table is emptied afterwards rather than leaving a partial list.
                        Inclui_Parcelas_Dataset(apoepar_num_parcela, apoepar_dt_venc, apoepar_valor);
                        qtd_parcelas++;
                    }
                }

                // For example, three expected installments with only two valid nodes also empties
                // the table.
                if (tparc > qtd_parcelas)
                    parcelas_consistentes = false;

                if (!parcelas_consistentes)
                    Esvazia_Datatable(dsDataset.Tables["dtParcelas"]);
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados. Erro no método pegaDadosParcelasTodas(). " + ex.Message);
            }
        }
        /// <summary>
        /// Reads first and remaining installment values, resets the net premium sum, and records
        /// first-installment payment details from the first parcelas node. Errors in each payment
        /// mode are ignored; any other exception is rethrown with the method name.
        /// </summary>
        protected void pegaDadosPgto(XmlElement xnListAux)
        {
            try
            {
                // The first installment is read with a dot decimal.
                apoepar_valor_pri = Convert.ToDouble(
                   xnListAux["calculoParcelasPagamento"]["valorPrimeiraParcela"].InnerText,
                   new System.Globalization.CultureInfo("en"));
                // Presence is checked at any depth below calculoParcelasPagamento, and the value
                // is then read from its direct child valorDemaisParcelas.
                if (xnListAux.SelectSingleNode("calculoParcelasPagamento//valorDemaisParcelas") != null)
                {
                    apoepar_valor_segunda = Convert.ToDouble(
                        xnListAux["calculoParcelasPagamento"]["valorDemaisParcelas"].InnerText,
                        new System.Globalization.CultureInfo("en"));
                }
                else if (tparc > 1)
                {
                    // Without that node and with more than one installment, both values become
                    // apoe_premio_total_orig divided by tparc.
                    apoepar_valor_pri = apoe_premio_total_orig / tparc;
                    apoepar_valor_segunda = apoe_premio_total_orig / tparc;
                }

                // Reset here so pegaDadosCobertura, which runs next, starts the net premium sum
                // from zero.
                apoe_premio_liquido_orig = 0;

                if (xnListAux["parcelas"] != null)
                {
                    // Only the first parcelas node is used here: its due date, and the payment
                    // modality when its number is "01" or "1".
                    apoepar_dt_venc = xnListAux["parcelas"]["dataVencimentoParcela"].InnerText;

                    if (xnListAux["parcelas"]["numeroParcela"].InnerText.Trim() == "01" || xnListAux["parcelas"]["numeroParcela"].InnerText.Trim() == "1")
                    {
                        // Modality 1 stores the cheque number and appends place and holder
                        // document to int_obs_interno. Modality 2 stores bank, agency and account.
                        // Modality 3 stores the card number and appends its expiry.
                        int modalidade_pgto = Convert.ToInt32(xnListAux["formaPagamento"]["codigoModalidadePagamento"].InnerText.Trim());

                        switch (modalidade_pgto)
                        {
                            case 4: break;

                            case 1: //Cheque

                                try
                                {
                                    string apoe_prim_parc_antec_cheque_aux;
                                    string int_obs_interno_aux;
                                    string int_obs_interno0_aux;

                                    if (xnListAux["parcelas"]["numeroCheque"] != null)
                                    {
                                        apoe_prim_parc_antec_cheque_aux = xnListAux["parcelas"]["numeroCheque"].InnerText.Trim();
                                    }
                                    else
                                    {
                                        apoe_prim_parc_antec_cheque_aux = "";
                                    }

                                    if (xnListAux["parcelas"]["codigoCamaraCompensacao"] != null)
                                    {
                                        int_obs_interno_aux = xnListAux["parcelas"]["codigoCamaraCompensacao"].InnerText.Trim();
                                    }
                                    else
                                    {
                                        int_obs_interno_aux = "";
                                    }

                                    if (xnListAux["formaPagamento"]["cpfCorrentista"] != null)
                                    {
                                        int_obs_interno0_aux = xnListAux["formaPagamento"]["cpfCorrentista"].InnerText.Trim();
                                    }
                                    else
                                    {
                                        int_obs_interno0_aux = "";
                                    }

                                    // Absent cheque nodes become empty strings, so the observation
                                    // lines are appended even when their values are missing.
                                    apoe_prim_parc_antec_cheque = apoe_prim_parc_antec_cheque_aux;
                                    int_obs_interno = int_obs_interno + "Praça do cheque: " + int_obs_interno_aux;
                                    int_obs_interno = int_obs_interno + "\nCGC/CPF do correntista: " + int_obs_interno0_aux;
                                }
                                catch (Exception) { }
                                break;

                            case 2:	//Débito em Conta

                                try
                                {
                                    apoe_prim_parc_antec_banco = xnListAux["formaPagamento"]["codigoBanco"].InnerText.Trim();
                                    apoe_prim_parc_antec_agencia = xnListAux["formaPagamento"]["numeroAgencia"].InnerText.Trim();
                                    // Account number and check digit are joined with a hyphen into
                                    // apoe_prim_parc_antec_cheque.
                                    apoe_prim_parc_antec_cheque = xnListAux["formaPagamento"]["numeroContaCorrenteSemDigito"].InnerText.Trim() + "-" + xnListAux["formaPagamento"]["digitoContaCorrente"].InnerText.Trim();
                                }
                                catch (Exception) { }
                                break;

                            case 3: //Cartão de Crédito

                                try
                                {
                                    // A missing card node throws inside this try and is ignored,
                                    // leaving earlier values in place.
                                    apoe_prim_parc_antec_cheque = xnListAux["formaPagamento"]["numeroCartaoCredito"].InnerText.Trim();
                                    int_obs_interno = int_obs_interno + "Vencimento do cartão: " + xnListAux["formaPagamento"]["dataVencimentoCartaoCredito"].InnerText.Trim();
                                }
                                catch (Exception) { }
                                break;

                            default: break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados.  Erro no método pegaDadosPgto. " + ex.Message);
            }
        }
        /// <summary>
        /// Resets the item totals, then walks the children of itens in document order. Each
        /// recognised coverage is added through Inclui_Coberturas_Dataset, and its values go into
        /// apoe_idx_franquia, apoe_idx_is, apoe_idx_premio and apoe_premio_liquido_orig. Failed
        /// lookups or inserts set nao_importar and the walk continues; an exception is rethrown
        /// with the method name.
        /// </summary>
        protected Boolean pegaDadosCobertura(XmlElement xnListAux, String nomeArquivo)
        {
            apoe_idx_is = 0;
            apoe_idx_premio = 0;
            apoe_idx_franquia = 0;
            try
            {
                xdDocArquivo = new XmlDocument();
                xdDocArquivo.Load(nomeArquivo);

                int it = 0;
                String tag = "";

                Boolean percorreItens = true;

                // The bonus class comes from itens/bonus/codigoClasseBonus, is empty when absent,
                // and also becomes apoeitcob_bonus_anos.
                if (xnListAux["itens"]["bonus"] != null && xnListAux["itens"]["bonus"]["codigoClasseBonus"] != null)
                {
                    classe_bonus = xnListAux["itens"]["bonus"]["codigoClasseBonus"].InnerText;
                }
                else
                {
                    classe_bonus = "";
                }
                apoeitcob_bonus_anos = classe_bonus;

                // Runs until the last child of itens has been handled.
                while (percorreItens)
                {
                    // The last-child test runs before the current child is handled, so the last
                    // child is still processed and the loop stops after it.
                    if (xnListAux["itens"].ChildNodes[it] == xnListAux["itens"].LastChild)
                    {
                        percorreItens = false;
                    }

                    // Tags are compared in upper case, so element names match regardless of case.
                    tag = xnListAux["itens"].ChildNodes[it].Name.ToUpper();

                    if (tag.Equals("VEICULO"))
                    {
                        #region VEICULO

                        // An unknown bonus class is not an error here: Busca_Bonus_porto then
                        // stores "0" and returns true.
                        if (!this.Busca_Bonus_porto(classe_bonus))
                        {
                            nao_importar = true;
                        }

                        // This branch reads the first veiculo element of itens rather than the
                        // child at the current index.
                        if (xnListAux["itens"]["veiculo"]["numeroRenavam"] == null)
                        {
                            renavam = "";
                        }
                        else
                        {
                            renavam = xnListAux["itens"]["veiculo"]["numeroRenavam"].InnerText;
                            if (renavam == "000000000")
                            {
                                renavam = "";
                            }
                        }

                        // A failed vehicle lookup flags the proposal; marca and modelo are filled
                        // only when the code is found.
                        veiculo_codigo = xnListAux["itens"]["veiculo"]["codigoVeiculo"].InnerText;

                        if (!Busca_Veiculo_Porto(veiculo_codigo))
                        {
                            nao_importar = true;
                        }

                        if (xnListAux["itens"]["veiculo"]["quantidadePortasVeiculo"] != null)
                        {
                            campo4 = xnListAux["itens"]["veiculo"]["quantidadePortasVeiculo"].InnerText;
                        }
                        else
                        {
                            campo4 = "";
                        }

                        if (xnListAux["itens"]["veiculo"]["numeroLicencaVeiculo"] != null)
                        {
                            campo5 = xnListAux["itens"]["veiculo"]["numeroLicencaVeiculo"].InnerText;
                        }
                        else
                        {
                            campo5 = "";
                        }

                        if (xnListAux["itens"]["veiculo"]["anoFabricacaoVeiculo"] != null)
                        {
                            // Years are taken as 4 characters from index 6 of a date text, so
                            // "DD/MM/YYYY" gives "YYYY".
                            campo6 = xnListAux["itens"]["veiculo"]["anoFabricacaoVeiculo"].InnerText.Substring(6, 4);
                        }
                        else
                        {
                            campo6 = "";
                        }

                        if (xnListAux["itens"]["veiculo"]["anoModeloVeiculo"] != null)
                        {
                            campo7 = xnListAux["itens"]["veiculo"]["anoModeloVeiculo"].InnerText.Substring(6, 4);
                        }
                        else
                        {
                            campo7 = "";
                        }

                        // The chassis is the two parts joined, copied to numero_chassi only for a
                        // single-item proposal.
                        campo10 = xnListAux["itens"]["veiculo"]["parteInicialNumeroChassi"].InnerText.Trim() + xnListAux["itens"]["veiculo"]["parteFinalNumeroChassi"].InnerText.Trim();
                        numero_chassi = "";
                        if (Convert.ToInt32(tot_itens) == 1)
                        {
                            numero_chassi = campo10;
                        }

                        String codigoCombustivelVeiculo = "";

                        // Errors inside this block are swallowed, so a missing node leaves the
                        // later fields (fuel, inspection, campo16) as they were.
                        try
                        {
                            // Only the text FALSE, in any case, gives "NÃO".
                            if (xnListAux["itens"]["veiculo"]["flagVeiculo0Km"].InnerText.ToUpper() == "FALSE")
                            {
                                campo13 = "NÃO";
                            }
                            else
                            {
                                campo13 = "SIM";
                            }

                            codigoCombustivelVeiculo = xnListAux["itens"]["veiculo"]["codigoCombustivelVeiculo"].InnerText;
                            if (!codigoCombustivelVeiculo.Equals("")) 
                            {
                                switch (Convert.ToInt32(codigoCombustivelVeiculo))
                                {
                                    case 1: combustivel = "Álcool"; break;
                                    case 2: combustivel = "Gasolina"; break;
                                    case 3: combustivel = "Diesel"; break;
                                    case 4: combustivel = "Gás"; break;
                                    case 5: combustivel = "Eletricidade"; break;
                                    case 6: combustivel = "Outros"; break;
                                    case 7: combustivel = "Gás/Gasolina"; break;
                                    case 8: combustivel = "Gasolina/Álcool"; break;
                                    case 9: combustivel = "Tracionado"; break;
                                }
                            }
                            else
                            { combustivel = ""; }


                            // An inspection is marked "S" when dataVistoria exists, and "N" with
                            // an empty date when it does not.
                            if (xnListAux["itens"]["veiculo"]["dataVistoria"] != null)
                            {
                                apoeitcom_vistoria_data = xnListAux["itens"]["veiculo"]["dataVistoria"].InnerText;
                                apoeitcom_vistoria = "S";
                                // An all-zero inspection date marks the inspection "N" but keeps
                                // the date text.
                                if (apoeitcom_vistoria_data == "00/00/0000")
                                {
                                    apoeitcom_vistoria = "N";
                                }
                            }
                            else
                            {
                                apoeitcom_vistoria = "N";
                                apoeitcom_vistoria_data = "";
                            }

                            // campo16 receives the inspection date, so the code lookup below runs
                            // only when that date is empty, "0" or eight zeros.
                            campo16 = apoeitcom_vistoria_data;
                        }
                        catch { }

                        if (campo16.Equals("0") || campo16.Equals("00000000") || campo16.Equals(""))
                        {
                            campo16 = "";
                            // The raw fuel code, not the mapped name, is passed to the lookup.
                            Busca_CodigoFIPE_porto(veiculo_codigo, campo7, campo13.Substring(0, 1), campo4, codigoCombustivelVeiculo);
                        }

                        #endregion
                    }
                    else if (tag.Equals("CASCO"))
                    {
                        #region casco

                        //TIPO DE FRANQUIA
                        switch (Convert.ToInt32(xnListAux["itens"].ChildNodes[it]["codigoClasseFranquia"].InnerText))
                        {
                            // Franchise class 1 to 8 maps to labels and anything else to empty;
                            // the cover code 1 or 2 is handled the same way below.
                            case 1: tipo_franq = "OBRIGATORIA"; break;

                            case 2: tipo_franq = "200% DA OBRIGATORIA"; break;

                            case 3: tipo_franq = "50% DA OBRIGATORIA"; break;

                            case 4: tipo_franq = "25% DA OBRIGATORIA"; break;

                            case 5: tipo_franq = "75% DA OBRIGATORIA"; break;

                            case 6: tipo_franq = "125% DA OBRIGATORIA"; break;

                            case 7: tipo_franq = "150% DA OBRIGATORIA"; break;

                            case 8: tipo_franq = "175% DA OBRIGATORIA"; break;

                            default: tipo_franq = ""; break;
                        }

                        //TIPO DE COBERTURA
                        switch (Convert.ToInt32(xnListAux["itens"].ChildNodes[it]["codigoCobertura"].InnerText))
                        {
                            case 1: tipo_cobert = "COMPREENSIVA"; break;

                            case 2: tipo_cobert = "INCENDIO E ROUBO"; break;

                            default: tipo_cobert = ""; break;
                        }

                        //FRANQUIA CASCO
                        try
                        {
                            // Franchise and sum insured are optional: errors here keep the
                            // previous values. The premium read next is required.
                            item_cob_casco_franquia = Convert.ToDouble(xnListAux["itens"].ChildNodes[it]["valorFranquia"].InnerText,
                                new System.Globalization.CultureInfo("en"));
                            //IMPORTANCIA SEGURADA CASCO
                            item_cob_casco_is = Convert.ToDouble(xnListAux["itens"].ChildNodes[it]["valorImportanciaSeguradaCasco"].InnerText,
                                new System.Globalization.CultureInfo("en"));
                        }
                        catch { }

                        item_cob_casco_premio = Convert.ToDouble(xnListAux["itens"].ChildNodes[it]["valorPremioFinal"].InnerText,
                            new System.Globalization.CultureInfo("en"));

                        // Coverage 331 is added with zero sum insured, the casco premium and the
                        // casco franchise.
                        item_cob_is = 0;
                        item_cob_premio = item_cob_casco_premio;

                        if (!this.Inclui_Coberturas_Dataset(331, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_is, item_cob_premio, item_cob_casco_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                        }
                        apoe_idx_franquia += item_cob_franquia;
                        apoe_idx_is += item_cob_is;
                        apoe_idx_premio += item_cob_premio;
                        apoe_premio_liquido_orig += item_cob_premio;

                        // The test looks at the current child, while the value is read from the
                        // first casco element; without the node campo14 is 0.
                        if (xnListAux["itens"].ChildNodes[it]["percentualISCasco"] != null)
                        {
                            campo14 = Convert.ToDouble(xnListAux["itens"]["casco"]["percentualISCasco"].InnerText,
                                new System.Globalization.CultureInfo("en"));
                        }
                        else
                        {
                            campo14 = 0;
                        }
                        #endregion
                    }
                    else if (tag.Equals("ACESSORIOS"))
                    {
                        #region ACESSORIOS

                        //FRANQUIA ACESSORIOS
                        item_cob_franquia = Convert.ToDouble(xnListAux["itens"]["acessorios"]["valorFranquia"].InnerText,
                            new System.Globalization.CultureInfo("en"));
                        //IMPORTANCIA SEGURADA ACESSORIOS
                        item_cob_is = Convert.ToDouble(xnListAux["itens"]["acessorios"]["valorImportaciaSegurada"].InnerText,
                            new System.Globalization.CultureInfo("en"));

                        // Accessory values come from the first acessorios element. Its premium
                        // also decides, in Busca_Acessorio_Porto, whether an accessory missing
                        // from the table is accepted.
                        item_cob_acessorios_premio = Convert.ToDouble(xnListAux["itens"]["acessorios"]["valorPremioFinal"].InnerText,
                            new System.Globalization.CultureInfo("en"));

                        item_cob_premio = item_cob_acessorios_premio;

                        String codigoDigitoAcessorio = xnListAux["itens"]["acessorios"]["codigoDigitoAcessorio"].InnerText;

                        // The accessory code is left-padded to 4 characters ("12" becomes "0012"),
                        // and the type is prefixed with "0".
                        while (codigoDigitoAcessorio.Length < 4)
                        {
                            codigoDigitoAcessorio = "0" + codigoDigitoAcessorio;
                        }

                        if (!Busca_Acessorio_Porto(codigoDigitoAcessorio, "0" + xnListAux["itens"]["acessorios"]["tipoAcessorio"].InnerText, item_cob_acessorios_premio))
                        {
                            nao_importar = true;
                        }

                        if (!Inclui_Coberturas_Dataset(-1, acessorio_descricao, "A", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                        }

                        // Totals are added even after a failed lookup or insert; only the flag
                        // records the failure.
                        apoe_idx_franquia += item_cob_franquia;
                        apoe_idx_is += item_cob_is;
                        apoe_idx_premio += item_cob_premio;
                        apoe_premio_liquido_orig += item_cob_premio;

                        #endregion
                    }
                    else if (tag.Equals("DANOMATERIAL") || tag.Equals("DANOPESSOAL") || tag.Equals("DANOCORPORAL"))
                    {
                        #region Danos

                        //FRANQUIA DANOS MATERIAIS 

                        if (xnListAux["itens"].ChildNodes[it].SelectSingleNode("valorFranquia") != null && xnListAux["itens"].ChildNodes[it]["valorFranquia"].InnerText.Trim() != "")
                        {
                            // The franchise is optional, and a blank or missing value gives 0.
                            item_cob_franquia = Convert.ToDouble(xnListAux["itens"].ChildNodes[it]["valorFranquia"].InnerText.Trim(), new System.Globalization.CultureInfo("en"));
                        }
                        else
                        {
                            item_cob_franquia = 0;
                        }

                        //IMPORTANCIA SEGURADA DANOS MATERIAIS
                        if (xnListAux["itens"].ChildNodes[it]["valorImportanciaSegurada"].InnerText.Trim() != "")
                        {
                            item_cob_is = Convert.ToDouble(xnListAux["itens"].ChildNodes[it]["valorImportanciaSegurada"].InnerText.Trim(), new System.Globalization.CultureInfo("en"));
                        }
                        else
                        {
                            item_cob_is = 0;
                        }

                        // A blank sum insured or premium also becomes 0 instead of failing the
                        // parse.
                        if (xnListAux["itens"].ChildNodes[it]["valorPremioFinal"].InnerText.Trim() != "")
                        {
                            item_cob_danosmorais_premio = Convert.ToDouble(xnListAux["itens"].ChildNodes[it]["valorPremioFinal"].InnerText.Trim(), new System.Globalization.CultureInfo("en"));
                        }
                        else
                        {
                            item_cob_danosmorais_premio = 0;
                        }

                        // DANOMATERIAL is added as coverage 334; DANOPESSOAL and DANOCORPORAL are
                        // added as 335.
                        item_cob_premio = item_cob_danosmorais_premio;

                        //MODALIDADE = DANOS MATERIAIS
                        if (tag.Equals("DANOMATERIAL") && !Inclui_Coberturas_Dataset(334, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                        }

                        //MODALIDADE = DANOS PESSOAIS / CORPORAIS
                        if (!tag.Equals("DANOMATERIAL") && !Inclui_Coberturas_Dataset(335, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                        }

                        apoe_idx_franquia += item_cob_franquia;
                        apoe_idx_is += item_cob_is;
                        apoe_idx_premio += item_cob_premio;
                        apoe_premio_liquido_orig += item_cob_premio;

                        #endregion
                    }
                    else if (tag.Equals("APP"))
                    {
                        #region app

                        //FRANQUIA
                        item_cob_franquia = 0;
                        // The three sums insured are split over coverages 337, 336 and 339, and
                        // the whole premium goes to 336 only.
                        item_cob_premio = 0;
                        //INVALIDEZ
                        item_cob_appinvalidez_is = Convert.ToDouble(xnListAux["itens"].ChildNodes[it]["valorImportanciaSeguradaInvalidez"].InnerText,
                            new System.Globalization.CultureInfo("en"));
                        //MORTE
                        item_cob_appmorte_is = Convert.ToDouble(xnListAux["itens"].ChildNodes[it]["valorImportanciaSeguradaMorte"].InnerText,
                            new System.Globalization.CultureInfo("en"));
                        //ESPECIAIS
                        item_cob_app_is = Convert.ToDouble(xnListAux["itens"].ChildNodes[it]["valorImportanciaSeguradaDespesasMedicasHospitalares"].InnerText,
                            new System.Globalization.CultureInfo("en"));

                        item_cob_premio = Convert.ToDouble(xnListAux["itens"].ChildNodes[it]["valorPremioFinal"].InnerText,
                            new System.Globalization.CultureInfo("en"));

                        // All three sums insured go into apoe_idx_is before the coverages are
                        // inserted.
                        apoe_idx_is = apoe_idx_is + item_cob_appinvalidez_is + item_cob_appmorte_is + item_cob_app_is;

                        if (!this.Inclui_Coberturas_Dataset(337, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_appinvalidez_is, 0, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                        }

                        if (!this.Inclui_Coberturas_Dataset(336, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_appmorte_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                        }

                        if (!this.Inclui_Coberturas_Dataset(339, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_app_is, 0, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                        }

                        apoe_idx_is += item_cob_is;
                        apoe_idx_premio += item_cob_premio;
                        apoe_premio_liquido_orig += item_cob_premio;
                        #endregion
                    }
                    else if (tag.Equals("AGRAVAMENTOPORSINISTRO"))
                    {
                    }
                    else if (tag.Equals("CONDICOESESPECIAIS"))
                    {
                        // TRATAMENTO PARA COMISSAO
                        if (xnListAux["itens"].ChildNodes[it]["codigoCondicaoEspecial"].InnerText == "12")
                        {
                            // Special condition 12 sets the commission discount as (1 −
                            // coefficient) × 100, so 0.85 gives 15.
                            apoe_desconto_comissao = Convert.ToDouble(xnListAux["itens"].ChildNodes[it]["coeficienteCondicaoEspecial"].InnerText,
                                    new System.Globalization.CultureInfo("en"));

                            apoe_desconto_comissao = (1 - apoe_desconto_comissao) * 100;
                        }
                    }
                    else if (tag.Equals("CLAUSULAS"))
                    {
                        #region CLAUSULAS
                        // Clauses with an empty code are skipped.
                        if (xnListAux["itens"].ChildNodes[it]["codigoClausula"].InnerText != "")
                        {
                            codigo_clausula = xnListAux["itens"].ChildNodes[it]["codigoClausula"].InnerText;

                            //CLASULA COM FRANQUIA, PREMIO E IMPORTANCIA SEGURADA
                            item_cob_franquia = 0;
                            item_cob_is = 0;
                            item_cob_premio = 0;

                            // A premium, and optionally a franchise, is carried only when
                            // flagCobrancaPremio is "S".
                            if (xnListAux["itens"].ChildNodes[it]["flagCobrancaPremio"].InnerText.ToUpper().Equals("S"))
                            {
                                item_cob_premio = Convert.ToDouble(xnListAux["itens"].ChildNodes[it]["valorPremioFinal"].InnerText, new System.Globalization.CultureInfo("en"));

                                try
                                {
                                    item_cob_franquia = Convert.ToDouble(
                                        xnListAux["itens"].ChildNodes[it]["valorFranquia"].InnerText, new System.Globalization.CultureInfo("en"));

                                }
                                catch
                                {

                                }

                            }
                            else
                            {
                                item_cob_premio = 0;
                            }

                            // The description is cleared before the lookup, so a clause missing
                            // from the table is not named after the previous clause.
                            this.clausula_descricao = "";

                            //Busca a descricao da clausula no framework e adicionando uma nova cobertura
                            if (!Busca_Clausula_Porto(codigo_clausula))
                            {
                                // A clause missing from the table still gets added, under a name
                                // built from its code.
                                if (clausula_descricao == null || clausula_descricao.Equals(""))
                                {
                                    clausula_descricao = "Clausula Porto " + codigo_clausula;
                                }
                            }

                            // Clauses are inserted with the flag set to true and their code, as in
                            // record 54 of the text path.
                            if (!this.Inclui_Coberturas_Dataset(-1,
                                this.clausula_descricao,
                                "L", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, true, codigo_clausula))
                            {
                                nao_importar = true;
                            }

                            apoe_idx_franquia += item_cob_casco_franquia;
                            apoe_idx_is += item_cob_casco_is;
                            apoe_idx_premio += item_cob_premio;
                            apoe_premio_liquido_orig += item_cob_premio;
                        }
                        #endregion
                    }

                    // The index advances by one child per pass.
                    it++;
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados. Erro no método pegaDadosCobertura " + ex.Message);
            }
            return true;
        }

        #endregion

        #region Funções auxiliares na tabela do porto...

        /// <summary>
        /// VelbeRel
        /// </summary>
        /// <param name="argVeiculoCodigo"></param>
        /// <param name="argAnoModelo"></param>
        /// <param name="argZeroKm"></param>
        /// <param name="argQtdPortas"></param>
        /// <param name="argCombustivel"></param>
        /// <returns></returns>
        private Boolean Busca_CodigoFIPE_porto(String argVeiculoCodigo, String argAnoModelo, String argZeroKm, String argQtdPortas, String argCombustivel)
        {
            // Left-pads the vehicle code to 6 characters ("1234" becomes "001234"). It then looks
            // up the first code matching vehicle, model year, zero-km letter, door count and fuel.
            // The result goes to campo16, and is empty when nothing matches.
            Boolean lRtn = false;

            while (argVeiculoCodigo.Length < 6)
                argVeiculoCodigo = "0" + argVeiculoCodigo;

            SqlConnection conn = new SqlConnection(_ConenctionString);
            try
            {
                using (SqlCommand cmd = new SqlCommand("select ptf_codigo_porto as codigo_fipe from porto_tabela_fipe where pvmod_codigo_porto = @pvmod_codigo_porto and ptf_ano_modelo = @ptf_ano_modelo and ptf_zero_km = @ptf_zero_km and ptf_num_portas = @ptf_num_portas and ptf_combustivel = @ptf_combustivel ", conn))
                {
                    cmd.Parameters.AddWithValue("@pvmod_codigo_porto", argVeiculoCodigo);
                    cmd.Parameters.AddWithValue("@ptf_ano_modelo", argAnoModelo);
                    cmd.Parameters.AddWithValue("@ptf_zero_km", argZeroKm);
                    cmd.Parameters.AddWithValue("@ptf_num_portas", argQtdPortas);
                    cmd.Parameters.AddWithValue("@ptf_combustivel", argCombustivel);

                    conn.Open();
                    SqlDataReader rs = cmd.ExecuteReader();

                    // Only the first matching row is read.
                    if (rs.HasRows)
                    {
                        rs.Read();
                        campo16 = rs["codigo_fipe"].ToString();
                    }
                    else
                    {
                        campo16 = "";
                    }
                    rs.Close();
                    rs.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Only a database error logs "not registered" and returns false; finding no match
                // still returns true.
                registrarErro(
                        DsDataset,
                        "Veículo " + argVeiculoCodigo + " / Ano " + argAnoModelo + " não cadastrado !",
                        ex.Message);
                return false;
            }
            finally
            {
                // The connection is closed in finally, so it is released on every path, early
                // returns included.
                conn.Close();
                conn.Dispose();
            }

            lRtn = true;
            return lRtn;
        }

        /// <summary>
        /// VelbeRel
        /// </summary>
        /// <param name="argRefrenciaAcessorioPorto"></param>
        /// <param name="argTipoAcessorioPorto"></param>
        /// <param name="premio"></param>
        /// <returns></returns>
        private Boolean Busca_Acessorio_Porto(String argRefrenciaAcessorioPorto, String argTipoAcessorioPorto, Double premio)
        {
            // Looks up the accessory by reference and type. With no row, a nonzero premium still
            // returns true with acessorio_descricao unchanged, for example a premium of 35.5. A
            // zero premium logs an error and returns false.
            SqlConnection conn = new SqlConnection(_ConenctionString);
            Boolean lRtn = false;
            try
            {
                using (SqlCommand cmd = new SqlCommand("select pa_referencia, pa_tipo, pa_descricao from porto_acessorios where pa_referencia = @pa_referencia and pa_tipo = @pa_tipo ", conn))
                {
                    cmd.Parameters.AddWithValue("@pa_referencia", argRefrenciaAcessorioPorto);
                    cmd.Parameters.AddWithValue("@pa_tipo", argTipoAcessorioPorto);

                    conn.Open();
                    SqlDataReader rs = cmd.ExecuteReader();

                    if (rs.HasRows)
                    {
                        rs.Read();
                        // Because the query filters on both reference and type, a returned row
                        // normally passes this test and supplies acessorio_descricao.
                        if (rs["pa_referencia"].ToString() == argRefrenciaAcessorioPorto || rs["pa_tipo"].ToString() != argTipoAcessorioPorto)
                        {
                            this.acessorio_descricao = rs["pa_descricao"].ToString();
                        }
                        else
                        {
                            // Returning from inside using still runs the finally block, which
                            // closes the connection.
                            if (premio != 0)
                            {
                                return true;
                            }
                            else
                            {
                                registrarErro(DsDataset, "Acessório " + argRefrenciaAcessorioPorto + " (tipo: " + argTipoAcessorioPorto + ") não cadastrado !", "");
                                return false;
                            }
                        }
                    }
                    else
                    {
                        if (premio != 0)
                        {
                            return true;
                        }
                        else
                        {
                            registrarErro(DsDataset, "Acessório " + argRefrenciaAcessorioPorto + " (tipo: " + argTipoAcessorioPorto + ") não cadastrado !", "");
                            return false;
                        }
                    }
                    rs.Close();
                    rs.Dispose();
                }
            }
            catch (Exception ex)
            {
                registrarErro(
                            DsDataset,
                            "Acessório " + argRefrenciaAcessorioPorto + " (tipo: " + argTipoAcessorioPorto + ") não cadastrado !",
                            ex.Message);
                return false;
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }

            lRtn = true;
            return lRtn;
        }

        /// <summary>
        /// VelbeRel
        /// </summary>
        /// <param name="argClasseBonus"></param>
        /// <returns></returns>
        private Boolean Busca_Bonus_porto(String argClasseBonus)
        {
            // Left-pads the class to 3 characters ("5" becomes "005") and stores its percentage in
            // apoeitcob_bonus_perc. It stores "0" when the class is not in the table, and only a
            // database error returns false.
            SqlConnection conn = new SqlConnection(_ConenctionString);
            Boolean lRtn = false;

            while (argClasseBonus.Length < 3)
                argClasseBonus = "0" + argClasseBonus;

            try
            {
                using (SqlCommand cmd = new SqlCommand("select pb_perc_bonus as perc_bonus from porto_bonus where pb_classe_bonus = @pb_classe_bonus ", conn))
                {
                    cmd.Parameters.AddWithValue("@pb_classe_bonus", argClasseBonus);

                    conn.Open();
                    SqlDataReader rs = cmd.ExecuteReader();

                    if (rs.HasRows)
                    {
                        rs.Read();
                        apoeitcob_bonus_perc = rs["perc_bonus"].ToString();
                    }
                    else
                    {
                        apoeitcob_bonus_perc = "0";
                    }
                    rs.Close();
                    rs.Dispose();
                }
            }
            catch (Exception ex)
            {
                registrarErro(
                    DsDataset,
                    "Percentual de bônus da classe de bônus \"" + argClasseBonus + "\" não cadastrado!",
                    ex.Message);
                return false;
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }

            lRtn = true;
            return lRtn;
        }

        /// <summary>
        /// VelbeRel
        /// </summary>
        /// <param name="argCodigoSeguradoraPorto"></param>
        /// <returns></returns>
        private Boolean Busca_Seguradora_Porto(String argCodigoSeguradoraPorto)
        {
            // Looks up the insurer by the code left-padded to 5 characters or by the code as
            // given, so "123" matches either "00123" or "123". The description found replaces
            // apoeitcom_seguradora_ant.
            SqlConnection conn = new SqlConnection(_ConenctionString);
            Boolean lRtn = false;
            // The unpadded argument is kept because the loop below pads argCodigoSeguradoraPorto
            // in place.
            String tempArgCodigoSeguradoraPorto = argCodigoSeguradoraPorto;

            while (argCodigoSeguradoraPorto.Length < 5)
                argCodigoSeguradoraPorto = "0" + argCodigoSeguradoraPorto;

            try
            {
                using (SqlCommand cmd = new SqlCommand(
                    "select ps_codigo_porto, ps_descricao from porto_seguradoras where ps_codigo_porto = @ps_codigo_porto or ps_codigo_porto = @ps_codigo_porto_sem_zero",
                    conn))
                {
                    cmd.Parameters.AddWithValue("@ps_codigo_porto", argCodigoSeguradoraPorto);
                    cmd.Parameters.AddWithValue("@ps_codigo_porto_sem_zero", tempArgCodigoSeguradoraPorto);

                    conn.Open();
                    SqlDataReader rs = cmd.ExecuteReader();

                    if (rs.HasRows)
                    {
                        rs.Read();
                        if (rs["ps_codigo_porto"].ToString() != argCodigoSeguradoraPorto || rs["ps_codigo_porto"].ToString() != tempArgCodigoSeguradoraPorto)
                        {
                            this.apoeitcom_seguradora_ant = rs["ps_descricao"].ToString();
                        }
                        else
                        {
                            registrarErro(DsDataset, "Seguradora " + argCodigoSeguradoraPorto + " não cadastrada !", "");
                            return false;
                        }
                    }
                    else
                    {
                        // No matching row logs an error naming the padded code and returns false.
                        registrarErro(DsDataset, "Seguradora " + argCodigoSeguradoraPorto + " não cadastrada !", "");
                        return false;
                    }
                    rs.Close();
                    rs.Dispose();
                }
            }
            catch (Exception ex)
            {
                registrarErro(
                        DsDataset,
                        "Seguradora " + argCodigoSeguradoraPorto + " não cadastrada !",
                        ex.Message);
                return false;
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }

            lRtn = true;
            return lRtn;
        }

        /// <summary>
        /// VelbeRel
        /// </summary>
        /// <param name="argCodigoVeiculoPorto"></param>
        /// <returns></returns>
        private Boolean Busca_Veiculo_Porto(String argCodigoVeiculoPorto)
        {
            // Left-pads the code to 6 characters and reads brand and model from the joined brand
            // and model tables. The row's code must equal the padded argument; otherwise an error
            // is logged and false is returned.
            SqlConnection conn = new SqlConnection(_ConenctionString);
            Boolean lRtn = false;

            while (argCodigoVeiculoPorto.Length < 6)
                argCodigoVeiculoPorto = "0" + argCodigoVeiculoPorto;

            try
            {
                using (SqlCommand cmd = new SqlCommand("Select pvmod.pvmod_codigo_porto as codigo, pvm_descricao as marca, pvmod_descricao as modelo from porto_veiculo_marca pvm, porto_veiculo_modelo pvmod where pvm.pvm_codigo = pvmod.pvm_codigo and pvmod.pvmod_codigo_porto = @argCodigoVeciuloPorto ", conn))
                {
                    cmd.Parameters.AddWithValue("@argCodigoVeciuloPorto", argCodigoVeiculoPorto);

                    conn.Open();
                    SqlDataReader rs = cmd.ExecuteReader();

                    if (rs.HasRows)
                    {
                        rs.Read();
                        if (rs["codigo"].ToString() == argCodigoVeiculoPorto)
                        {
                            marca = rs["marca"].ToString();
                            modelo = rs["modelo"].ToString();
                        }
                        else
                        {
                            registrarErro(DsDataset, "Veículo " + argCodigoVeiculoPorto + " não cadastrado !", "");
                            return false;
                        }
                    }
                    else
                    {
                        registrarErro(DsDataset, "Veículo " + argCodigoVeiculoPorto + " não cadastrado !", "");
                        return false;
                    }
                    rs.Close();
                    rs.Dispose();
                }
            }
            catch (Exception ex)
            {
                registrarErro(
                        DsDataset,
                        "Veículo " + argCodigoVeiculoPorto + " não cadastrado !",
                        ex.Message);
                return false;
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }

            lRtn = true;
            return lRtn;
        }

        /// <summary>
        /// VelbeRel
        /// </summary>
        /// <param name="argCodigoClausulaPorto"></param>
        /// <returns></returns>
        private Boolean Busca_Clausula_Porto(String argCodigoClausulaPorto)
        {
            // Looks up the clause by its exact code and sets clausula_descricao. Misses and
            // database errors do not call registrarErro; they append a note to apoeit_obs and
            // return false. The text records then skip the clause, and the XML path gives it a
            // name built from its code.
            SqlConnection conn = new SqlConnection(_ConenctionString);
            Boolean lRtn = false;

            try
            {
                using (SqlCommand cmd = new SqlCommand("select pc_codigo_porto, pc_descricao from porto_clausulas where pc_codigo_porto = @pc_codigo_porto ", conn))
                {
                    cmd.Parameters.AddWithValue("@pc_codigo_porto", argCodigoClausulaPorto);

                    conn.Open();
                    SqlDataReader rs = cmd.ExecuteReader();

                    if (rs.HasRows)
                    {
                        rs.Read();
                        // A row whose code differs from the argument is treated as not found.
                        if (rs["pc_codigo_porto"].ToString() != argCodigoClausulaPorto)
                        {
                            apoeit_obs = apoeit_obs + "Clausula " + argCodigoClausulaPorto + " não encontrada !";
                            return false;
                        }
                        else
                        {
                            clausula_descricao = rs["pc_descricao"].ToString();
                        }
                    }
                    else
                    {
                        apoeit_obs = apoeit_obs + "Clausula " + argCodigoClausulaPorto + " não encontrada !";
                        return false;
                    }
                    rs.Close();
                    rs.Dispose();
                }
            }
            catch (Exception)
            {
                apoeit_obs = apoeit_obs + "Clausula " + argCodigoClausulaPorto + " não encontrada !";
                return false;
            }
            finally
            {
                conn.Close();
                conn.Dispose();
            }

            lRtn = true;
            return lRtn;
        }

        #endregion
    }
}
