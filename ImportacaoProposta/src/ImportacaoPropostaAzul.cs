/*
 * Imports fixed-width text files of vehicle insurance proposals, where each line is one proposal
 * and every field sits at a fixed character offset. abrirArquivo opens the file and counts its
 * lines. Each lerArquivo call then reads the next line into a shared field and normalises the line
 * when it is in the newer layout. It then parses the insured person first and the policy cover
 * second; the cover step loads the single vehicle item, its coverages and the installments.
 * Results go into the base class's fields and DataTables through its Insere/Inclui helpers, and
 * fecharArquivo closes the reader.
 */
using System;
using System.Collections.Generic;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

namespace ImportacaoProposta
{
    public class ImportacaoPropostaAzul : ImportacaoProposta
    {
        #region Construtor

        /// <summary>
        /// Builds the importer without explicit extensions. The base receives an empty string in
        /// place of mascaraArquivo, so the mask argument given here does not reach it; the PDF mask
        /// and all flags are forwarded unchanged.
        /// </summary>
        public ImportacaoPropostaAzul(string connectionString,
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
            : base( connectionString,
                    seguradora,
                    ramo,
                    "",
                    MascaraArquivoPDF,
                    UmaPropostaPorArquivo,
                    ExcluirArquivo,
                    criticaCancelada,
                    usuario,
                    importarObservacao,
                    importarInterno,
                    atualizaDadosCliente)
        {

        }

        /// <summary>
        /// Overload that also accepts three extensions. The base receives empty strings for the
        /// file mask and all three extensions, so only the PDF mask, the flags, the user and
        /// atualizaDadosCliente come from the caller.
        /// </summary>
        public ImportacaoPropostaAzul(  string connectionString,
                                        CSeguradora seguradora,
                                        CRamo ramo,
                                        string mascaraArquivo,
                                        string ExtensaoArquivo1,
                                        string ExtensaoArquivo2,
                                        string ExtensaoArquivo3,
                                        string MascaraArquivoPDF,
                                        bool UmaPropostaPorArquivo,
                                        bool ExcluirArquivo,
                                        bool criticaCancelada,
                                        string usuario,
                                        bool importarObservacao,
                                        bool importarInterno,
                                        bool atualizaDadosCliente = true)
            : base( connectionString,
                    seguradora,
                    ramo,
                    "",
                    "",
                    "",
                    "",
                    MascaraArquivoPDF,
                    UmaPropostaPorArquivo,
                    ExcluirArquivo,
                    criticaCancelada,
                    usuario,
                    importarObservacao,
                    importarInterno,
                    atualizaDadosCliente)
        {

        }

        /// <summary>
        /// Reader opened by abrirArquivo, advanced one line per lerArquivo call and closed by
        /// fecharArquivo; it stays open between those calls.
        /// </summary>
        protected System.IO.StreamReader srAquivoProposta = null;
        /// <summary>
        /// Current proposal line. In the newer layout two characters have already been removed from
        /// it, and every Substring offset in the parsing methods refers to this adjusted text.
        /// </summary>
        private string _conteudo_linha_arquivo;
        /// <summary>
        /// Recomputed for every line in lerArquivo, so a file may mix both layouts line by line.
        /// </summary>
        private bool layoutNovo = false;
        /// <summary>
        /// Divisor for numeric fields that carry four implied decimal places, e.g.
        /// "0000000001234500" parses to 1234500 and becomes 123.45.
        /// </summary>
        private int _casas_decimais = 10000;
        #endregion

        #region Override dos metodos da classe base

        /// <summary>
        /// Opens the reader and, through a second independent read of the whole file, sets
        /// totalPropostas to its line count. Any exception, such as a missing file or denied
        /// access, is swallowed and reported as false.
        /// </summary>
        protected override bool abrirArquivo(string NomeArquivo)
        {
            try
            {
                // Kept open after this method returns; lerArquivo depends on it.
                srAquivoProposta = new System.IO.StreamReader(NomeArquivo);
                // One proposal per line, so the line count is used as the proposal total.
                totalPropostas = System.IO.File.ReadAllLines(NomeArquivo).GetLength(0);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Lê o arquivo a partir do nome informado, alocando em memória os dados e validando a proposta de
        /// acordo com o arquivo original.
        /// </summary>
        /// <param name="nomeArquivo">Nome do arquivo que será lido</param>
        /// <returns></returns>
        protected override bool lerArquivo(string nomeArquivo)
        {
            // Consumes the next line on every call. At end of stream ReadLine returns null, so the
            // caller must not call this past the last line.
            _conteudo_linha_arquivo = srAquivoProposta.ReadLine();

            // The 17 characters at offset 228 are tested in their raw form, before any adjustment,
            // to tell the layouts apart.
            string num_sorte = _conteudo_linha_arquivo.Substring(228, 17);

            // After trailing zeros are stripped, only a value whose 17th character is non-zero
            // keeps all 17 characters. E.g. "12345678901234567" stays at 17 and selects the new
            // layout, while "12345678901234560" trims to 16 and selects the old one.
            if (num_sorte.TrimEnd('0').Length > 16)
            {
                layoutNovo = true;
            }
            else
            {
                layoutNovo = false;
            }

            if (layoutNovo)
            {
                // Deleting one character at 211 and one at 3928 shifts the new layout back onto
                // the old offsets. The order matters: after the first Remove everything beyond 211
                // moves left by one, so 3928 is an index into the already shortened line.
                _conteudo_linha_arquivo = _conteudo_linha_arquivo.Remove(211, 1);
                _conteudo_linha_arquivo = _conteudo_linha_arquivo.Remove(3928, 1);
            }

            // Lê os dados do segurado _conteudo_linha_arquivo, popula os DataTables e valida as informações
            if (!pegaDadosSegurado())
                return false;

            // Lê os dados da proposta  _conteudo_linha_arquivo, popula os DataTables e valida as informações
            if (!pegaDadosCapaApolice())
                return false;

            return true;
        }
        #endregion

        #region Métodos auxiliares de leitura dos dados da proposta
        /// <summary>
        /// Método para ler os dados do segurado _conteudo_linha_arquivo do arquivo .txt, popular o DataTable de Clientes
        /// e validar o registro lido.
        /// </summary>
        /// <returns></returns>
        private bool pegaDadosSegurado()
        {
            string _nome_emp;

            try
            {
                // Only 'F' or 'J' (case-insensitive) sets tipo; any other character leaves tipo
                // with whatever value it already held.
                if (_conteudo_linha_arquivo.Substring(1255, 1).ToUpper() == "F")
                    tipo = CWB.PESSOA_FISICA;
                else if (_conteudo_linha_arquivo.Substring(1255, 1).ToUpper() == "J")
                    tipo = CWB.PESSOA_JURIDICA;


                // Individuals get 9 digits plus 2 check digits, 11 characters in all. Companies
                // get 8 + 4 + 2 = 14 characters from the same area, starting one position later.
                if (tipo == CWB.PESSOA_FISICA)
                    cpf_cnpj = _conteudo_linha_arquivo.Substring(1017, 9).Trim() + _conteudo_linha_arquivo.Substring(1030, 2).Trim();
                else
                    cpf_cnpj = _conteudo_linha_arquivo.Substring(1018, 8).Trim() + _conteudo_linha_arquivo.Substring(1026, 4).Trim() + _conteudo_linha_arquivo.Substring(1030, 2).Trim();

                nome = _conteudo_linha_arquivo.Substring(1032, 40).Trim();
                // Street (20), number (5) and complement (10) are joined with ", ". Blank parts
                // still leave their separators, e.g. "RUA A, , ".
                endereco = _conteudo_linha_arquivo.Substring(1073, 20).Trim() + ", " + _conteudo_linha_arquivo.Substring(1093, 5).Trim() + ", "
                          + _conteudo_linha_arquivo.Substring(1098, 10).Trim();
                bairro = _conteudo_linha_arquivo.Substring(1108, 15).Trim();
                cidade = _conteudo_linha_arquivo.Substring(1123, 15).Trim();
                uf = _conteudo_linha_arquivo.Substring(1138, 2).Trim();
                // Formats the postal code as 5 digits, a hyphen and 3 digits, e.g. "01310" and
                // "100" give "01310-100".
                cep = _conteudo_linha_arquivo.Substring(1140, 5).Trim() + "-" +  _conteudo_linha_arquivo.Substring(1145, 3).Trim();

                sexo = _conteudo_linha_arquivo.Substring(1072, 1).Trim().ToUpper();


                // Maps the one-character marital status code 1 to 7. A blank field and any unknown
                // code both fall back to NAOINFORMADO, so estadocivil is always assigned here.
                switch (_conteudo_linha_arquivo.Substring(2532, 1).Trim().ToString())
                {
                    case "1":
                        estadocivil = CWB.SOLTEIRO;
                        break;

                    case "2":
                        estadocivil = CWB.CASADO;
                        break;

                    case "3":
                        estadocivil = CWB.SEPARADO;
                        break;

                    case "4":
                        estadocivil = CWB.DIVORCIADO;
                        break;

                    case "5":
                        estadocivil = CWB.VIUVO;
                        break;
                    case "6":
                        estadocivil = CWB.NAOINFORMADO;
                        break;

                    case "7":
                        estadocivil = CWB.UNIAO_ESTAVEL;
                        break;

                    case "":
                        estadocivil = CWB.NAOINFORMADO;
                        break;

                    default:
                        estadocivil = CWB.NAOINFORMADO;
                        break;
                }

                rg_num = _conteudo_linha_arquivo.Substring(3572, 15).Trim();

                rg_orgao_expedidor = _conteudo_linha_arquivo.Substring(3595, 20).Trim();

                // The file stores the issue date as yyyy (3587), MM (3591) and dd (3593). It is
                // converted to dd/MM/yyyy only when no part is all zeros; otherwise
                // rg_dt_expedicao keeps its previous value.
                if ((_conteudo_linha_arquivo.Substring(3593, 2) != "00") && (_conteudo_linha_arquivo.Substring(3591, 2) != "00") && (_conteudo_linha_arquivo.Substring(3587, 4) != "0000"))
                    rg_dt_expedicao = _conteudo_linha_arquivo.Substring(3593, 2) + "/" + _conteudo_linha_arquivo.Substring(3591, 2) + "/" + _conteudo_linha_arquivo.Substring(3587, 4);

                // The 30-character name at offset 361 is compared with the insured name below and
                // decides whether the birth date at 2543 is taken.
                _nome_emp = _conteudo_linha_arquivo.Substring(361, 30).Trim();

                // The birth date is read as yyyy at 2543, MM at 2547 and dd at 2549, then written
                // as dd/MM/yyyy. It is assigned only when the insured name contains that trimmed
                // name; otherwise dtnascimento stays unchanged.
                if (nome.Contains(_nome_emp))
                    dtnascimento = _conteudo_linha_arquivo.Substring(2549, 2) + "/" + _conteudo_linha_arquivo.Substring(2547, 2) + "/" + _conteudo_linha_arquivo.Substring(2543, 4);

                // Area code (4), prefix (4) and suffix (4) become one string, e.g. "0011", "3333"
                // and "4444" give "(0011)33334444". A blank area code skips the phone entirely,
                // even when the number digits are present.
                if (_conteudo_linha_arquivo.Substring(1148, 4).Trim() != "")
                    Insere_Contato_Cliente_DataTable("Tel. Res.", "(" + _conteudo_linha_arquivo.Substring(1148, 4).Trim() + ")" + _conteudo_linha_arquivo.Substring(1152, 4).Trim() + _conteudo_linha_arquivo.Substring(1156, 4).Trim(), "");

                // The e-mail is stored only when its 50-character field is not blank.
                if (_conteudo_linha_arquivo.Substring(4129, 50).Trim() != "")
                    Insere_Contato_Cliente_DataTable("E-mail", _conteudo_linha_arquivo.Substring(4129, 50).Trim(), "");

                // The mobile uses a 4-character area code and a 10-character number. As with the
                // home phone, it is added only when the area code is non-blank.
                if (_conteudo_linha_arquivo.Substring(4362, 4).Trim() != "")
                    Insere_Contato_Cliente_DataTable("Celular", "(" + _conteudo_linha_arquivo.Substring(4362, 4).Trim() + ")" + _conteudo_linha_arquivo.Substring(4366, 10).Trim(), "");

                // Insere a linha com as informações do cliente
                if (!Insere_Cliente_DataTable())
                    return false;
            }
            catch (Exception e)
            {
                // Every parse failure, such as a line too short for a Substring, is rethrown as a
                // new exception carrying this prefix and only the original message.
                throw new Exception("Erro ao ler os dados do Segurado no arquivo TXT: " + e.Message);
            }

            return true;
        }

        protected override string fecharArquivo()
        {
            // Closes the reader opened in abrirArquivo. The returned empty string is the whole
            // result of this override.
            srAquivoProposta.Close();
            return "";
        }

        protected override bool AtualizaApolice_BD()
        {
            // Reports success without any work of its own, so the base flow continues past this
            // step.
            return true;
        }

        /// <summary>
        /// Será lido linha a linha toda a parte que diz sobre os dados de parcelamento da apólice. No layout o
        /// parcelamento está distribuido no arquivo a cada 16 bytes.
        /// </summary>
        /// <returns></returns>
        private bool pegaDadosParcelasTodas()
        {
            // Installment amounts sit back to back in 16-character slots starting at 2115, e.g.
            // the third one at 2115 + 2×16 = 2147. Because this uses apoe_vigencia_desde and
            // tparc, pegaDadosCapaApolice must set both before calling here.
            try
            {
                bool TemParcelas = true;
                int TotParcelasObtidas = 0;
                int PosicPgmtParc = 2115;

                // The first installment falls due on the policy start date, and each later one
                // falls one calendar month after the previous.
                apoepar_dt_venc = apoe_vigencia_desde;

                // With tparc at 0 the loop does not run and the method returns true with no
                // installments. A negative tparc behaves the same way.
                for (int count = 1; count <= (tparc); count++)
                {
                    apoepar_num_parcela = count;

                    if (count > 1)
                        apoepar_dt_venc = System.DateTime.Parse(apoepar_dt_venc).AddMonths(1).ToString("dd/MM/yyyy");

                    // Stops at the first slot that is not numeric or is zero. The slots that
                    // follow are not inspected, even if they hold values.
                    if (!double.TryParse(_conteudo_linha_arquivo.Substring(PosicPgmtParc, 16).Trim(), out apoepar_valor) || (apoepar_valor == 0))
                    {
                        TemParcelas = false;
                        break;
                    }

                    // Scales the parsed value by four implied decimals, e.g. 250000 becomes 25.00.
                    apoepar_valor = apoepar_valor / _casas_decimais;

                    Inclui_Parcelas_Dataset(apoepar_num_parcela, apoepar_dt_venc, apoepar_valor);

                    TotParcelasObtidas++;
                    PosicPgmtParc += 16;
                }

                // O total de parcelas obtidas não pode ser menor que o total de parcelas definido
                if (tparc > TotParcelasObtidas)
                    TemParcelas = false;

                if (!TemParcelas)
                {
                    // Rows already added for earlier installments are cleared, so a partial
                    // installment set never remains in the table.
                    Esvazia_Datatable(dsDataset.Tables["dtParcelas"]);
                    return false;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Não foi possível ler os dados. Erro no método pegaDadosParcelasTodas(). " + e.Message);
            }

            return true;
        }

        /// <summary>
        /// Localiza os campos do arquivo _conteudo_linha_arquivo correspondentes aos dados da capa da apólice. Então popula o DataTable
        /// de apólices e chama a validação dos dados informados
        /// </summary>
        /// <returns></returns>
        private bool pegaDadosCapaApolice()
        {
            try
            {
                // A line whose character at 44 is not "1" is counted both as an endorsement and as
                // not an auto proposal, and it is skipped without an exception.
                if (_conteudo_linha_arquivo.Substring(44, 1).Trim() != "1")
                {
                    _NaoSaoPropostasAuto++;
                    _SaoEndossos++;
                    return false;
                }

                // The 3-character code at 14 must equal 31, or the line is counted as not an auto
                // proposal and skipped. A non-numeric code throws instead, and the catch below
                // rethrows it.
                if (Convert.ToInt32(_conteudo_linha_arquivo.Substring(14, 3).Trim()) != 31)
                {
                    _NaoSaoPropostasAuto++;
                    return false;
                }

                // Dates in the file are yyyyMMdd and are stored as dd/MM/yyyy. ParseExact throws
                // on blanks or invalid dates, which aborts the line through the catch.
                apoe_vigencia_desde = System.DateTime.ParseExact(_conteudo_linha_arquivo.Substring(1309, 8).Trim(), "yyyyMMdd", null).ToString("dd/MM/yyyy");
                apoe_vigencia_ate = System.DateTime.ParseExact(_conteudo_linha_arquivo.Substring(1317, 8).Trim(), "yyyyMMdd", null).ToString("dd/MM/yyyy");
                // Integer division drops any fraction, e.g. "0000000000030000" gives 30000 / 10000
                // = 3 installments. The 16-digit field must also fit in an Int32, or Convert
                // throws.
                tparc = Convert.ToInt32(_conteudo_linha_arquivo.Substring(1287, 16).Trim()) / _casas_decimais;
                valor_iof = Convert.ToDouble(_conteudo_linha_arquivo.Substring(1339, 16).Trim()) / _casas_decimais;
                apoe_custo_apolice_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(1371, 16).Trim()) / _casas_decimais;
                apoe_adicfrac_valor_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(1403, 16).Trim()) / _casas_decimais;
                apoe_dt_envio = System.DateTime.ParseExact(_conteudo_linha_arquivo.Substring(61, 8).Trim(), "yyyyMMdd", null).ToString("dd/MM/yyyy");
                apoe_num_seg = _conteudo_linha_arquivo.Substring(33, 11).Trim();
                // This value from the file is overwritten below by the total from the items, so
                // the file's own net premium is only parsed, not kept.
                xml_apoe_premio_liquido_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(1387, 16).Trim()) / _casas_decimais;

                // The commission percentage is set only when it is non-zero. A zero field leaves
                // comcorperc_perc_comissao with its previous value.
                if ((Convert.ToDouble(_conteudo_linha_arquivo.Substring(3064, 16).Trim()) / _casas_decimais) != 0)
                    comcorperc_perc_comissao = Convert.ToDouble(_conteudo_linha_arquivo.Substring(3064, 16).Trim()) / _casas_decimais;


                // Carrega os dados referente ao item do cliente. Irá popular os DataTables de itens e coberturas
                if (!pegaDadosItem())
                    return false;

                // Como o número de itens será sempre "1", o prêmio líquido é igual ao prêmio dos itens
                xml_apoe_premio_liquido_orig = tot_premio_liq_itens;

                // Calcula o prêmio total para efeito de comparação com o arquivo original
                apoe_premio_total_orig = apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig + valor_iof;


                // Carrega os dados das parcelas da _conteudo_linha_arquivo, assim como o total da proposta.
                // Irá popular o DataTable de parcelas
                if (!pegaDadosParcelasTodas())
                {
                    // Como as parcelas não foram informadas na _conteudo_linha_arquivo, calcula o valor das parcelas
                    double _valor_parcela = apoe_premio_total_orig / tparc;

                    apoepar_valor_pri = _valor_parcela;

                    // apoepar_valor_segunda is set only when there is more than one installment.
                    if (tparc > 1)
                        apoepar_valor_segunda = _valor_parcela;
                }

                // The IOF rate is derived only when it is still zero and the base before tax is
                // positive. Example: a total of 1073.80 over a base of 1000.00 gives (1.0738 − 1)
                // × 100 = 7.38.
                if (perc_iof == 0)
                    if (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig > 0)
                    {
                        perc_iof = ((apoe_premio_total_orig / (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig)) - 1) * 100;
                        perc_iof = Math.Round(perc_iof, 2);
                    }

                // The policy row is inserted last, after the item, coverages and installments have
                // filled the fields it reads.
                if (!Insere_Apolice_Dataset())
                    return false;
            }
            catch (Exception e)
            {
                // Wraps failures here and in the nested item, coverage and installment methods, so
                // their messages arrive prefixed twice.
                throw new Exception("Não foi possível ler os dados da Capa da Apólice. Erro: " + e.Message);
            }

            return true;
        }

        /// <summary>
        /// Faz a chamada dos métodos para validação dos dados do item
        /// </summary>
        /// <returns></returns>
        private bool pegaDadosItem()
        {
            try
            {
                // A proposal line always describes exactly one vehicle, so the sequence and item
                // count are fixed at 1.
                int _item = 1;

                // Inicializa as variáveis do item
                Inicializa_variaveis_item();

                apoeit_sequencial = _item;
                marca = _conteudo_linha_arquivo.Substring(325, 2).Trim();   // Marca do veículo
                campo6 = _conteudo_linha_arquivo.Substring(1280, 4).Trim(); // Ano de fabricação
                campo10 = _conteudo_linha_arquivo.Substring(400, 17).Trim();// Chassi do veículo
                campo7 = _conteudo_linha_arquivo.Substring(357, 4).Trim();  // Ano do modelo
                campo5 = _conteudo_linha_arquivo.Substring(393, 7).Trim();  //Placa do veículo
                modelo = _conteudo_linha_arquivo.Substring(327, 30).Trim();
                campo4 = _conteudo_linha_arquivo.Substring(4081, 2).Trim(); // Codigo fipe comercial
                // campo14 is fixed at 100 for every item regardless of file content.
                campo14 = 100;

                // Only the listed numeric codes assign a colour name. Any other code, blank
                // included, leaves campo3 unchanged.
                switch (_conteudo_linha_arquivo.Substring(428, 2).Trim())
                {
                    case "1":
                        campo3 = "Branco";
                        break;
                    case "2":
                        campo3 = "Preto";
                        break;
                    case "4":
                        campo3 = "Verde";
                        break;
                    case "5":
                        campo3 = "Amarelo";
                        break;
                    case "6":
                        campo3 = "Vermelho";
                        break;
                    case "7":
                        campo3 = "Cinza";
                        break;
                    case "8":
                        campo3 = "Prata";
                        break;
                    case "9":
                        campo3 = "Marron";
                        break;
                    case "10":
                        campo3 = "Vinho";
                        break;
                    case "11":
                        campo3 = "Ouro";
                        break;
                    case "12":
                        campo3 = "Bege";
                        break;
                    case "13":
                        campo3 = "Laranja";
                        break;
                    case "14":
                        campo3 = "Roxo";
                        break;
                    case "15":
                        campo3 = "Bordo";
                        break;
                }

                // Only 'S' or 'N' set campo13; any other value leaves it unchanged.
                if (_conteudo_linha_arquivo.Substring(1284, 1).Trim().ToUpper() == "S")
                    campo13 = "Sim";
                else if (_conteudo_linha_arquivo.Substring(1284, 1).Trim().ToUpper() == "N")
                    campo13 = "Não";


                // The one-letter fuel code maps to G, A, D, B or T. Unknown letters leave
                // combustivel unchanged.
                switch (_conteudo_linha_arquivo.Substring(427, 1).Trim().ToUpper())
                {
                    case "G":
                        combustivel = "Gasolina";
                        break;

                    case "A":
                        combustivel = "Alcool";
                        break;

                    case "D":
                        combustivel = "Diesel";
                        break;

                    case "B":
                        combustivel = "Bicombustível";
                        break;

                    case "T":
                        combustivel = "Tricombustível";
                        break;
                }

                // A renewal flag of 'S' copies the 17-character previous policy number from 227
                // into both fields. The offset refers to the adjusted line, so in the new layout
                // it reads what was at 228 in the raw text.
                if (_conteudo_linha_arquivo.Substring(2275, 1).Trim().ToUpper() == "S")
                {
                    apoe_renovacao = "S";
                    Apolice_Anterior = _conteudo_linha_arquivo.Substring(227, 17).Trim();
                    apoeitcom_num_apolice_ant = _conteudo_linha_arquivo.Substring(227, 17).Trim();

                }
                else
                    apoe_renovacao = "N";

                // Carrega as coberturas
                if (!pegaDadosCoberturas())
                    return false;

                if (!Insere_Item_Dataset())
                    return false;

                if (!Insere_Template_Dataset())
                    return false;

                if (!Insere_Complemento_Dataset())
                    return false;

                // apoe_idx_premio, as left after the coverages were loaded, feeds both the
                // policy's net premium and the items' total. pegaDadosCapaApolice later copies
                // that total into xml_apoe_premio_liquido_orig.
                apoe_premio_liquido_orig += apoe_idx_premio;

                tot_premio_liq_itens += apoe_idx_premio;

                tot_itens = _item.ToString();
            }
            catch (Exception e)
            {
                throw new Exception("Não foi possível ler os dados dos Itens. Erro: " + e.Message);
            }

            return true;
        }
        /// <summary>
        /// Método para ler os dados das coberturas do arquivo _conteudo_linha_arquivo .txt, atualizar o DataTable de coberturas do item e
        /// validar o registro lido. Somente será inserida a cobertura que estiver preenchida.
        /// </summary>
        /// <returns></returns>
        private bool pegaDadosCoberturas()
        {
            try
            {
                // Every coverage of the line is loaded with the same coverage and deductible
                // types.
                tipo_cobert = "COMPREENSIVA";
                tipo_franq = "OBRIGATORIA";

                string _evento_copy;
                double DivisaoDoisQApp;
                double _is_carroceria, _is_despesas, _is_danos;
                int _idx_coberturas;


                _evento_copy = "";

                // _evento_copy is empty at this point, so this condition never holds and the coded
                // coverages below receive an empty event name.
                if (_evento_copy.Contains("Danos Morais"))
                    _evento_copy = "Danos Morais";

                // The character at 1258 picks the main coverage code: 331 for "3" or "4", 332 for
                // anything else, blank included.
                if ((_conteudo_linha_arquivo.Substring(1258, 1).Trim() == "4") || (_conteudo_linha_arquivo.Substring(1258, 1).Trim() == "3"))
                    _idx_coberturas = 331;
                else
                    _idx_coberturas = 332;

                // Main coverage: premium at 1531, insured sum at 1451 and the value at 2721. All
                // three are scaled by four decimals and passed identically to the row insert and
                // to the item totals, so the two stay consistent.
                double valor_is_morat = Convert.ToDouble(_conteudo_linha_arquivo.Substring(1531, 16).Trim()) / _casas_decimais;

                item_cob_casco_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(1451, 16).Trim()) / _casas_decimais;

                if (!Inclui_Coberturas_Dataset(_idx_coberturas, _evento_copy, "C", "31", item_cob_casco_is, valor_is_morat, Convert.ToDouble(_conteudo_linha_arquivo.Substring(2721, 16).Trim()) / _casas_decimais, "", 0, 0, false, ""))
                    return false;

                // Every coverage below follows the same pair: add the row, then add the same
                // amounts to the item totals. Either step returning false aborts the whole line.
                if (!Incrementa_Totais_Item(valor_is_morat, Convert.ToDouble(_conteudo_linha_arquivo.Substring(2721, 16).Trim()) / _casas_decimais, item_cob_casco_is))
                    return false;

                // ASSISTÊNCIA
                if (_conteudo_linha_arquivo.Substring(3048, 16).Trim() != "")
                {
                    if (!Inclui_Coberturas_Dataset(-1, "Assistência", "C", "31", 0, Convert.ToDouble(_conteudo_linha_arquivo.Substring(3048, 16).Trim()) / _casas_decimais, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(3048, 16).Trim()) / _casas_decimais, 0, 0))
                        return false;
                }

                if (_conteudo_linha_arquivo.Substring(1665, 16).Trim() != "")
                {
                    if (!Inclui_Coberturas_Dataset(334, _evento_copy, "C", "31", 0, Convert.ToDouble(_conteudo_linha_arquivo.Substring(1665, 16).Trim()) / _casas_decimais, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(1665, 16).Trim()) / _casas_decimais, 0, 0))
                        return false;
                }

                if (_conteudo_linha_arquivo.Substring(1681, 16).Trim() != "")
                {
                    if (!Inclui_Coberturas_Dataset(335, _evento_copy, "C", "31", 0, Convert.ToDouble(_conteudo_linha_arquivo.Substring(1681, 16).Trim()) / _casas_decimais, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(1681, 16).Trim()) / _casas_decimais, 0, 0))
                        return false;
                }

                //APP_death(APP MORTE)
                if (_conteudo_linha_arquivo.Substring(1793, 16).Trim() != "")
                {
                    // One premium covers both APP rows and is split evenly, e.g.
                    // "0000000000200000" → 20.00 → 10.00 each. Each row and each totals call
                    // receives the full insured sum from 1777, so that sum counts twice in the
                    // totals.
                    DivisaoDoisQApp = (Convert.ToDouble(_conteudo_linha_arquivo.Substring(1793, 16).Trim()) / _casas_decimais) / 2;

                    item_cob_app_is = (Convert.ToDouble(_conteudo_linha_arquivo.Substring(1777, 16).Trim()) / _casas_decimais);

                    if (!Inclui_Coberturas_Dataset(CWB.CODIGOWB_COBERTURA_APP_MORTE, _evento_copy, "C", "31", item_cob_app_is, DivisaoDoisQApp, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(DivisaoDoisQApp, 0, item_cob_app_is))
                        return false;

                    if (!Inclui_Coberturas_Dataset(CWB.CODIGOWB_COBERTURA_APP_INVALIDEZ, _evento_copy, "C", "31", item_cob_app_is, DivisaoDoisQApp, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(DivisaoDoisQApp, 0, item_cob_app_is))
                        return false;
                }

                // ACESSÓRIOS
                if (_conteudo_linha_arquivo.Substring(1841, 16).Trim() != "" && ((Convert.ToDouble(_conteudo_linha_arquivo.Substring(1841, 16).Trim()) != 0)))
                {
                    item_cob_acessorios_is = (Convert.ToDouble(_conteudo_linha_arquivo.Substring(1825, 16).Trim()) / _casas_decimais);

                    if (!Inclui_Coberturas_Dataset(-1, "ACESSÓRIOS", "A", "31", item_cob_acessorios_is, Convert.ToDouble(_conteudo_linha_arquivo.Substring(1841, 16).Trim()) / _casas_decimais, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(1841, 16).Trim()) / _casas_decimais, 0, item_cob_acessorios_is))
                        return false;
                }

                // EQUIPAMENTO
                if (_conteudo_linha_arquivo.Substring(1889, 16).Trim() != "" && ((Convert.ToDouble(_conteudo_linha_arquivo.Substring(1889, 16).Trim()) != 0)))
                {
                    item_cob_equipamentos_is = (Convert.ToDouble(_conteudo_linha_arquivo.Substring(1873, 16).Trim()) / _casas_decimais);

                    if (!Inclui_Coberturas_Dataset(-1, "EQUIPAMENTO", "A", "31", item_cob_equipamentos_is, Convert.ToDouble(_conteudo_linha_arquivo.Substring(1889, 16).Trim()) / _casas_decimais, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(1889, 16).Trim()) / _casas_decimais, 0, item_cob_equipamentos_is))
                        return false;
                }

                // CARROCERIA
                if (_conteudo_linha_arquivo.Substring(1937, 16).Trim() != "" && ((Convert.ToDouble(_conteudo_linha_arquivo.Substring(1937, 16).Trim()) != 0)))
                {
                    _is_carroceria = (Convert.ToDouble(_conteudo_linha_arquivo.Substring(1921, 16).Trim()) / _casas_decimais);

                    if (!Inclui_Coberturas_Dataset(-1, "CARROCERIA", "C", "31", _is_carroceria, Convert.ToDouble(_conteudo_linha_arquivo.Substring(1937, 16).Trim()) / _casas_decimais, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(1937, 16).Trim()) / _casas_decimais, 0, _is_carroceria))
                        return false;
                }

                // DESPESAS EXTRAS

                if (_conteudo_linha_arquivo.Substring(1985, 16).Trim() != "" && ((Convert.ToDouble(_conteudo_linha_arquivo.Substring(1985, 16).Trim()) != 0)))
                {
                    _is_despesas = (Convert.ToDouble(_conteudo_linha_arquivo.Substring(1969, 16).Trim()) / _casas_decimais);

                    if (!Inclui_Coberturas_Dataset(-1, "DESPESAS EXTRAS", "C", "31", _is_despesas, Convert.ToDouble(_conteudo_linha_arquivo.Substring(1985, 16).Trim()) / _casas_decimais, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(1985, 16).Trim()) / _casas_decimais, 0, _is_despesas))
                        return false;
                }

                // CARRO RESERVA

                if (_conteudo_linha_arquivo.Substring(2017, 1).Trim().ToUpper() != "N" && _conteudo_linha_arquivo.Substring(2017, 1).Trim() != "")
                {
                    if (!Inclui_Coberturas_Dataset(-1, "CARRO RESERVA", "L", "31", 0, Convert.ToDouble(_conteudo_linha_arquivo.Substring(2018, 16).Trim()) / _casas_decimais, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(2018, 16).Trim()) / _casas_decimais, 0, 0))
                        return false;
                }

                // VALOR DE NOVO

                if (_conteudo_linha_arquivo.Substring(2034, 1).Trim().ToUpper() != "N" && _conteudo_linha_arquivo.Substring(2034, 1).Trim() != "")
                {
                    if (!Inclui_Coberturas_Dataset(-1, "VALOR DE NOVO", "C", "31", 0, Convert.ToDouble(_conteudo_linha_arquivo.Substring(2035, 16).Trim()) / _casas_decimais, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(2035, 16).Trim()) / _casas_decimais, 0, 0))
                        return false;
                }

                // DANOS MORAIS

                if (_conteudo_linha_arquivo.Substring(2067, 16).Trim() != "" && ((Convert.ToDouble(_conteudo_linha_arquivo.Substring(2067, 16).Trim()) != 0)))
                {
                    // For this coverage the order is reversed: the premium sits at 2067 and the
                    // insured sum after it at 2083.
                    _is_danos = (Convert.ToDouble(_conteudo_linha_arquivo.Substring(2083, 16).Trim()) / _casas_decimais);

                    if (!Inclui_Coberturas_Dataset(-1, "DANOS MORAIS", "C", "31", _is_danos, Convert.ToDouble(_conteudo_linha_arquivo.Substring(2067, 16).Trim()) / _casas_decimais, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(2067, 16).Trim()) / _casas_decimais, 0, _is_danos))
                        return false;
                }

                //CARGA
                if (_conteudo_linha_arquivo.Substring(2291, 1).Trim().ToUpper() != "N" && _conteudo_linha_arquivo.Substring(2291, 1).Trim() != "")
                {
                    if (!Inclui_Coberturas_Dataset(-1, "CARGA", "C", "31", 0, Convert.ToDouble(_conteudo_linha_arquivo.Substring(2292, 16).Trim()) / _casas_decimais, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(2292, 16).Trim()) / _casas_decimais, 0, 0))
                        return false;
                }
                // BLINDAGEM
                if (_conteudo_linha_arquivo.Substring(2641, 16).Trim() != ""
                    && ((Convert.ToDouble(_conteudo_linha_arquivo.Substring(2641, 16).Trim()) != 0)))
                {
                    if (!Inclui_Coberturas_Dataset(-1, "BLINDAGEM", "C", "31", 0, Convert.ToDouble(_conteudo_linha_arquivo.Substring(2641, 16).Trim()) / _casas_decimais, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(2641, 16).Trim()) / _casas_decimais, 0, 0))
                        return false;
                }

                // VIDROS

                if (_conteudo_linha_arquivo.Substring(3832, 1).Trim().ToUpper() != "N" && _conteudo_linha_arquivo.Substring(3832, 1).Trim() != "")
                {
                    string _nome_vidro;
                    double _valor_vidro;

                    // Glass codes 1 to 7 select a description, and any other non-blank, non-'N'
                    // code falls back to "VIDROS".
                    switch (_conteudo_linha_arquivo.Substring(3832, 1).Trim())
                    {
                        case "1":
                            _nome_vidro = "VIDROS";
                            break;

                        case "2":
                            _nome_vidro = "FAROIS E LANTERNAS";
                            break;

                        case "3":
                            _nome_vidro = "VIDROS, FARIOS E LANTERNAS";
                            break;

                        case "4":
                            _nome_vidro = "VIDROS";
                            break;

                        case "5":
                            _nome_vidro = "FAROIS E LANTERNAS";
                            break;

                        case "6":
                            _nome_vidro = "VIDROS, RETROVISORES, FAROIS E LANTERNAS";
                            break;

                        case "7":
                            _nome_vidro = "VIDROS E RETROVISORES";
                            break;
                        default:
                            _nome_vidro = "VIDROS";
                            break;
                    }

                    // The second glass value at 3849 is optional and counts as 0 when blank. It
                    // takes the same argument position as the main coverage's value from 2721.
                    if (_conteudo_linha_arquivo.Substring(3849, 16).Trim() != "")
                        _valor_vidro = Convert.ToDouble(_conteudo_linha_arquivo.Substring(3849, 16).Trim()) / _casas_decimais;
                    else
                        _valor_vidro = 0;

                    if (!Inclui_Coberturas_Dataset(-1, _nome_vidro, "L", "31", 0, Convert.ToDouble(_conteudo_linha_arquivo.Substring(3833, 16).Trim()) / _casas_decimais, _valor_vidro, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(3833, 16).Trim()) / _casas_decimais, _valor_vidro, 0))
                        return false;
                }

                //HIGIENIZAÇÃO
                if (_conteudo_linha_arquivo.Substring(4266, 1).Trim().ToUpper() != "2" && _conteudo_linha_arquivo.Substring(4266, 1).Trim() != "")
                {
                    if (!Inclui_Coberturas_Dataset(-1, "HIGIENIZAÇÃO", "C", "31", 0, Convert.ToDouble(_conteudo_linha_arquivo.Substring(4251, 15).Trim()) / _casas_decimais, 0, "", 0, 0, false, ""))
                        return false;

                    if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_linha_arquivo.Substring(4251, 15).Trim()) / _casas_decimais, 0, 0))
                        return false;
                }
            }
            catch (Exception e)
            {
                // Any parse failure in any coverage aborts the line with this prefix. Rows already
                // added for earlier coverages of this line are not removed here.
                throw new Exception("Não foi possível ler os dados das Coberturas Básicas. Erro: " + e.Message);
            }

            return true;
        }

        #endregion



        /// <summary>
        /// Accepts a file when its upper-cased extension, dot included, has at least four
        /// characters and its third and fourth characters appear in the list. E.g. "ARQ.A31" gives
        /// ".A31" and tests "31", while ".TX" is rejected outright. List.Contains compares exactly,
        /// so the list entries must be upper case to match.
        /// </summary>
        protected override bool testarCriterioCompracaoExtensaoDoArquivoImportacaoProposta(List<string> argListaDeExtensoesDeArquivos, string argNomeDoArquivo)
        {
            if (
                System.IO.Path.GetExtension(argNomeDoArquivo.ToUpper()).Length < 4 
                ||   
                argListaDeExtensoesDeArquivos.Contains(System.IO.Path.GetExtension(argNomeDoArquivo.ToUpper()).Substring(2, 2)) == false
            )
            {
                return false;
            }

            return true;
        }
    }
}
