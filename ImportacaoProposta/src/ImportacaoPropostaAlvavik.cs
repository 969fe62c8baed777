/*
 * Imports motor insurance proposals from a fixed-width text file in which the first two characters
 * of each line give the record type. abrirArquivo first counts the 01 and 02 lines into
 * totalPropostas and then reopens the reader at the start. Each later lerArquivo call resets
 * per-emission state and lets pegaDadosPropostaAlvavik read lines until a 99 trailer, end of file
 * or an early return. Along the way each record goes to a pegaDados method that fills base fields
 * and dataset tables. The reader, the current line and flags such as nao_importar and
 * EstaInicioNovaEmissao are shared by these methods and survive between calls, so one call can
 * stop on the first line of the next emission and the next call can resume from it. Installment
 * lines are also kept so the policy header can be rebuilt once a block of 10 lines ends.
 */
using System;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using Meldarel.Lib.Constantes;
using Meldarel.Lib;

namespace ImportacaoProposta
{
    /// <summary>
    /// Specialises the base importer for this layout: all parsing reads _conteudo_linha_arquivo at
    /// hard-coded Substring offsets, so a layout change means adjusting the positions in the method
    /// that handles that record type.
    /// </summary>
    public class ImportacaoPropostaAlvavik : ImportacaoProposta
    {
        /// <summary>
        /// Owned by this class: opened twice in abrirArquivo (a counting pass, then a fresh reader
        /// at line one), consumed line by line by pegaDadosPropostaAlvavik across several
        /// lerArquivo calls, and closed in fecharArquivo.
        /// </summary>
        protected StreamReader srAquivoProposta;

        /// <summary>
        /// Only read by pegaRegistroTrailer, which closes the emission only while this is false;
        /// every assignment in this class sets it to false.
        /// </summary>
        private bool GravouApoliceTemporariamente;
        /// <summary>
        /// Guards the 91 trailer so an item's item, template and complement rows are written once;
        /// case 4 clears it when a new item starts, and InicializaVariaveisAlvavik clears it for
        /// each emission.
        /// </summary>
        private bool vGravouItemTemporariamente;        
        /// <summary>
        /// nao_importar puts the main loop into skip mode until the next 01 or 02 header; it is set
        /// whenever a record handler returns false, on producer lookup errors and on every
        /// endorsement header.
        /// </summary>
        private bool nao_importar, nao_importar_arquivoInteiro;
        /// <summary>
        /// Set when a skipped emission runs into the header of the next one. That header is then
        /// already in _conteudo_linha_arquivo, and the next pass uses it instead of reading a new
        /// line. InicializaVariaveisAlvavik does not reset it, so it carries into the following
        /// lerArquivo call.
        /// </summary>
        private bool EstaInicioNovaEmissao;
        /// <summary>
        /// Loop condition of pegaDadosPropostaAlvavik: once true, the current read ends, whether by
        /// the 99 trailer, end of file or a fatal producer error.
        /// </summary>
        private bool LeuRegistroFinalizador;
        int contParcelas;      

        string DecimalSeparator = ",";

        /// <summary>
        /// Line currently being handled; every pegaDados method reads its columns from here, so it
        /// must hold the record whose type was just dispatched.
        /// </summary>
        private string _conteudo_linha_arquivo;

        /// <summary>
        /// Per-item IS and franchise values, plus two premiums, for coverages parsed in
        /// pegaDadosCobertura; InicializaVariaveisAlvavik zeroes all of them at the start of each
        /// call and at each 01 header.
        /// </summary>
        protected double
            item_cob_perdafatura_premio, item_cob_vida_premio,

            item_cob_carroreserva_is,
            item_cob_carroreserva_franquia,

            item_cob_dmo_is,
            item_cob_dmo_franquia,

            item_cob_assist24hs_is,
            item_cob_assist24hs_franquia,

            item_cob_despextra_is,
            item_cob_despextra_franquia,

            item_cob_appmorte_franquia,
            item_cob_appinvalidez_franquia,

            item_cob_dmh_is,
            item_cob_dmh_franquia,

            item_cob_rcfdm_is,
            item_cob_rcfdm_franquia,

            item_cob_rcfdc_is,
            item_cob_rcfdc_franquia,


            item_cob_perdafatura_is,
            item_cob_perdafatura_franquia,

            item_cob_vida_is,
            item_cob_vida_franquia,

            item_cob_vidros_is;

        /// <summary>
        /// Raw text of the lines for installments 1 and 2, kept so pegaDadosParcelas can re-derive
        /// their values and due dates after the installment tables have been emptied; an empty
        /// string means that line was not seen.
        /// </summary>
        private string _linha_prim_parcela;
        private string _linha_seg_parcela;

        /// <summary>
        /// lendoParcelas is true while consecutive 10 lines are being read; parcelasArmazenadas
        /// counts those that parsed and were added to dtParcelas, and is compared with tparc when
        /// the block ends.
        /// </summary>
        private bool lendoParcelas;
        private int parcelasArmazenadas;

        /// <summary>
        /// Codes matched against the five characters at offset 39 of a 07 line; each selects one
        /// branch in pegaDadosCobertura, and a code not listed here leads to the notification
        /// branch.
        /// </summary>
        private string cob_alvavik_auto = "31001",
                    cob_alvavik_carroreserva = "31011",
                    cob_alvavik_assist24hs = "31010",
                    cob_alvavik_vidros = "31014",
                    cob_alvavik_dmo = "53003",
                    cob_alvavik_despextra = "31013",
                    cob_alvavik_appmorte = "81001",
                    cob_alvavik_appinvalidez = "81002",
                    cob_alvavik_dmh = "81003",
                    cob_alvavik_rcfdm = "53001",
                    cob_alvavik_rcfdp = "53002",
                    cob_alvavik_perdafatura = "31012",
                    cob_alvavik_vida = "93001";

        /// <summary>
        /// Divisor for installment amounts, which carry two implied decimals: 00000000012345 / 100
        /// = 123.45.
        /// </summary>
        private int _casas_decimais = 100;

        /// <summary>
        /// Passes an empty string to the base in place of mascaraArquivo; MascaraArquivoPDF and the
        /// remaining flags are forwarded unchanged.
        /// </summary>
        public ImportacaoPropostaAlvavik(string connectionString, CSeguradora seguradora, CRamo ramo, string mascaraArquivo, string MascaraArquivoPDF, bool UmaPropostaPorArquivo, bool ExcluirArquivo, bool criticaCancelada, string usuario, bool importarObservacao, bool importarInterno, bool atualizaDadosCliente = true)
            : base(connectionString, seguradora, ramo, "", MascaraArquivoPDF, UmaPropostaPorArquivo, ExcluirArquivo, criticaCancelada, usuario, importarObservacao, importarInterno, atualizaDadosCliente)
        {
        }

        /// <summary>
        /// Resets the per-emission state this class keeps on top of the base. EstaInicioNovaEmissao
        /// and GravouApoliceTemporariamente are left alone, so a next-header line carried over from
        /// a skipped emission survives. Called at the start of each lerArquivo and again on every
        /// 01 header.
        /// </summary>
        private void InicializaVariaveisAlvavik()
        {
            vGravouItemTemporariamente = false;            
            LeuRegistroFinalizador = false;
            nao_importar = false;
            nao_importar_arquivoInteiro = false;

            item_cob_perdafatura_premio = 0;
            item_cob_vida_premio = 0;

            item_cob_vidros_is = 0;

            item_cob_carroreserva_is = 0;
            item_cob_carroreserva_franquia = 0;
            item_cob_dmo_is = 0;
            item_cob_dmo_franquia = 0;
            item_cob_assist24hs_is = 0;
            item_cob_assist24hs_franquia = 0;
            item_cob_despextra_is = 0;
            item_cob_despextra_franquia = 0;
            item_cob_appmorte_franquia = 0;
            item_cob_appinvalidez_franquia = 0;

            item_cob_dmh_is = 0;
            item_cob_dmh_franquia = 0;

            item_cob_rcfdm_is = 0;
            item_cob_rcfdm_franquia = 0;

            item_cob_rcfdc_is = 0;
            item_cob_rcfdc_franquia = 0;

            item_cob_perdafatura_is = 0;
            item_cob_perdafatura_franquia = 0;

            item_cob_vida_is = 0;
            item_cob_vida_franquia = 0;

            contParcelas = 0;

            // Clearing the saved lines makes pegaDadosParcelas skip installments that this
            // emission has not delivered.
            _linha_prim_parcela = "";
            _linha_seg_parcela = "";

            lendoParcelas = false;

            parcelasArmazenadas = 0;
        }

        /// <summary>
        /// Counts proposals in a first pass: each line whose first two characters are 01 or 02 adds
        /// one to totalPropostas, which case 91 checks later. A blank line is kept whole and not
        /// counted. On an empty file ReadLine gives null and the first Substring throws, so it ends
        /// in the catch and returns false, as does an unreadable file or a non-blank line shorter
        /// than two characters.
        /// </summary>
        protected override bool abrirArquivo(string NomeArquivo)
        {
            try
            {
                totalPropostas = 0;
                srAquivoProposta = new StreamReader(NomeArquivo);

                _conteudo_linha_arquivo = srAquivoProposta.ReadLine();
                string tipoRegistro = _conteudo_linha_arquivo.Substring(0, 2);

                while (tipoRegistro != null)
                {
                    if (tipoRegistro == "01" || tipoRegistro == "02")
                        totalPropostas++;

                    tipoRegistro = srAquivoProposta.ReadLine();

                    if (tipoRegistro != null && tipoRegistro.Trim() != "") tipoRegistro = tipoRegistro.Substring(0, 2);
                }

                // Closing and reopening rewinds to the first line, since the main loop must see
                // every record again from the top.
                srAquivoProposta.Close();
                srAquivoProposta = new StreamReader(NomeArquivo);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Releases the reader opened by abrirArquivo and returns a log message built from the base
        /// file mask.
        /// </summary>
        protected override string fecharArquivo()
        {
            srAquivoProposta.Close();
            srAquivoProposta.Dispose();

            return "Importação de Proposta Alvavik - Fechar Arq: " + MascaraArquivos;
        }

        /// <summary>
        /// Each call produces at most one emission: base and local state are reset, then lines are
        /// read until the emission ends. The result is whether dtCapaApolice holds rows, so the
        /// caller sees success only when a policy header row is present, even if the read loop
        /// itself returned true.
        /// </summary>
        protected override bool lerArquivo(string nomeArquivo)
        {
            try
            {
                InicializarVariaveis();

                InicializaVariaveisAlvavik();

                nao_importar = false;
                if (!pegaDadosPropostaAlvavik())
                    return false;
            }
            catch (Exception e)
            {
                // Only exceptions from the initialisers reach this catch, since
                // pegaDadosPropostaAlvavik catches and logs its own.
                registrarErro(dsDataset, "Não foi possível ler a apólice " + apoe_num_apolice + ".", e.Message);
                return false;
            }

            return dsDataset.Tables["dtCapaApolice"].Rows.Count > 0;
        }

        /// <summary>
        /// Returns true without reading any column of the current line.
        /// </summary>
        protected bool pegaRegistroHeader()
        {
            return true;
        }

        /// <summary>
        /// Parses a 01 policy header. Only lines whose characters at offsets 2-3 are 31 are taken;
        /// any other line is counted in _NaoSaoPropostasAuto and returns false, which makes the
        /// loop skip to the next 01 or 02.
        /// </summary>
        protected bool pegaDadosApolice()
        {
            /* Dados da Apólice*/
            if (!_conteudo_linha_arquivo.Substring(2, 2).Equals("31"))
            {
                _NaoSaoPropostasAuto += 1;
                return false;
            }
            // The policy number is 15 characters with leading zeros stripped, so 000000000012345
            // becomes 12345.
            apoe_num_apolice = Convert.ToString(_conteudo_linha_arquivo.Substring(4, 15)).TrimStart('0');
            // Dates arrive as YYYYMMDD and are reordered to DD/MM/YYYY by picking the day, month
            // and year substrings.
            apoe_dt_envio = Convert.ToString(_conteudo_linha_arquivo.Substring(25, 2) + "/" + _conteudo_linha_arquivo.Substring(23, 2) + "/" + _conteudo_linha_arquivo.Substring(19, 4));
            apoe_vigencia_desde = Convert.ToString(_conteudo_linha_arquivo.Substring(33, 2) + "/" + _conteudo_linha_arquivo.Substring(31, 2) + "/" + _conteudo_linha_arquivo.Substring(27, 4));
            apoe_vigencia_ate = Convert.ToString(_conteudo_linha_arquivo.Substring(41, 2) + "/" + _conteudo_linha_arquivo.Substring(39, 2) + "/" + _conteudo_linha_arquivo.Substring(35, 4));
            // tparc is the declared installment count; the loop compares it with
            // parcelasArmazenadas to decide whether the header must be rebuilt from the saved
            // installment lines.
            tparc = Convert.ToInt32(_conteudo_linha_arquivo.Substring(43, 3));
            apoepar_dt_primeira = Convert.ToString(_conteudo_linha_arquivo.Substring(52, 2) + "/" + _conteudo_linha_arquivo.Substring(50, 2) + "/" + _conteudo_linha_arquivo.Substring(46, 4));
            // Money fields are integer digits and fraction digits joined by the comma; for example
            // 000000001234 and 56789 give 1234.56789, which is rounded to 1234.57.
            apoe_premio_liquido_orig = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(56, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(68, 5)), 2);
            apoe_idx_premio = apoe_premio_liquido_orig;
            apoe_adicfrac_valor_orig = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(70, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(82, 2)), 2);
            apoe_custo_apolice_orig = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(84, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(96, 2)), 2);
            valor_iof = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(98, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(110, 2)), 2);
            apoe_premio_total_orig = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(112, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(124, 2)), 2);
            // Commission has 3 integer and 4 fraction digits: 015 and 5000 give 15.5 percent.
            comcorperc_perc_comissao = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(126, 3) + DecimalSeparator + _conteudo_linha_arquivo.Substring(129, 4)), 4);
            apoeitcom_num_apolice_ant = Convert.ToString(_conteudo_linha_arquivo.Substring(152, 15)).TrimStart('0');
            apoeitcom_seguradora_ant = Convert.ToString(_conteudo_linha_arquivo.Substring(167, 5));
            apoe_num_seg = Convert.ToString(_conteudo_linha_arquivo.Substring(211, 10)).Trim();

            // Fallback: when the 10-character field at offset 211 is blank, the 7-character field
            // at offset 172 is used instead.
            if (apoe_num_seg.Equals(""))
                apoe_num_seg = Convert.ToString(_conteudo_linha_arquivo.Substring(172, 7)).Trim();

            apoe_renovacao = Convert.ToString(_conteudo_linha_arquivo.Substring(179, 1)).Trim(); // Identificador do processo (R=Renovação, N=Nova, E=Endoss);
            // A blank process flag is treated as a new policy.
            if (apoe_renovacao.Equals(""))
                apoe_renovacao = "N";

            // The IOF rate is derived only while perc_iof is still zero and there is a positive
            // base to divide by. The fractioning surcharge is recomputed as whatever is left of
            // the total after IOF, net premium and policy cost, and a remainder of 1 or less
            // becomes zero. Example: total 1137.00, IOF 80.00, net 1000.00 and cost 50.00 give a
            // surcharge of 7.00 and a rate of (1137 / 1057 - 1) * 100 = 7.57.
            if (perc_iof == 0 && (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) > 0)
            {
                apoe_adicfrac_valor_orig = Math.Round(apoe_premio_total_orig - valor_iof - apoe_premio_liquido_orig - apoe_custo_apolice_orig, 2);
                if (apoe_adicfrac_valor_orig <= 1)
                    apoe_adicfrac_valor_orig = 0;
                perc_iof = (apoe_premio_total_orig / (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) - 1) * 100;
                perc_iof = Math.Round(perc_iof, 2);
            }
            // tot_itens is set to "1" here, whatever number of 04 lines follows.
            tot_itens = "1";

            /* Fim Dados da Apólice*/
            return true;
        }

        /// <summary>
        /// Counts an endorsement header and returns true; case 2 treats that true as a reason to
        /// set nao_importar, so every endorsement is skipped up to the next 01 or 02.
        /// </summary>
        protected bool pegaDadosEndosso()
        {
            _NaoSaoPropostasAuto += 1;
            _SaoEndossos++;

            return true;
        }

        /// <summary>
        /// Parses the 20 insured record, then writes the client row and the policy header row.
        /// Insere_Apolice_Dataset here works from the header fields set by the preceding 01 line.
        /// </summary>
        protected bool pegaDadosSegurado()
        {
            endereco = Convert.ToString(_conteudo_linha_arquivo.Substring(69, 40)).Trim();
            bairro = Convert.ToString(_conteudo_linha_arquivo.Substring(109, 20)).Trim();
            cidade = Convert.ToString(_conteudo_linha_arquivo.Substring(129, 20)).Trim();
            uf = Convert.ToString(_conteudo_linha_arquivo.Substring(149, 2));
            cep = Convert.ToString(_conteudo_linha_arquivo.Substring(151, 8));
            tipo = Convert.ToString(_conteudo_linha_arquivo.Substring(159, 1));
            // Document and name are taken from the file only while cpf_cnpj is still blank;
            // otherwise the values already set are kept. Type F takes 9 digits at offset 164 plus
            // 2 at 173; any other type takes 9 at 160, 4 at 169 and 2 at 173.
            if (cpf_cnpj.Trim() == "")
            {
                if (tipo == "F")
                    cpf_cnpj = (_conteudo_linha_arquivo.Substring(164, 9) + _conteudo_linha_arquivo.Substring(173, 2));
                else
                    cpf_cnpj = (_conteudo_linha_arquivo.Substring(160, 9) + _conteudo_linha_arquivo.Substring(169, 4) + _conteudo_linha_arquivo.Substring(173, 2));
                // A blank document is logged but does not stop the import.
                if (cpf_cnpj.Trim() == "")
                {
                    registrarErro(dsDataset, "CPF/CNPJ do cliente em branco", "");
                }
                cliente = _conteudo_linha_arquivo.Substring(39, 30).Trim();
                nome = cliente;
            }
            // If either insert fails, the method returns false, and the caller sets nao_importar
            // for the rest of the emission.
            if (!Insere_Cliente_DataTable())
                return false;

            if (!Insere_Apolice_Dataset())
                return false;

            return true;
        }

        /// <summary>
        /// Parses a 04 vehicle item into base fields. Unknown fuel or coverage-type codes are
        /// logged and counted in contArqErro but keep their raw code and do not make the method
        /// fail, so it returns true unless a Substring or conversion throws.
        /// </summary>
        protected bool pegaDadosItemAuto()
        {
            /*Dados do Item INICIO*/
            marca = Convert.ToString(_conteudo_linha_arquivo.Substring(46, 15)).Trim();
            modelo = Convert.ToString(_conteudo_linha_arquivo.Substring(61, 30)).Trim();
            campo6 = Convert.ToString(_conteudo_linha_arquivo.Substring(91, 4));
            campo7 = Convert.ToString(_conteudo_linha_arquivo.Substring(95, 4));
            campo5 = Convert.ToString(_conteudo_linha_arquivo.Substring(99, 8)).Trim();
            campo10 = Convert.ToString(_conteudo_linha_arquivo.Substring(107, 20)).Trim();
            combustivel = Convert.ToString(_conteudo_linha_arquivo.Substring(127, 1));

            // Fuel codes 1 to 3 are replaced by their labels; anything else, including a blank,
            // stays as the raw code after being logged.
            switch (combustivel)
            {
                case "1": combustivel = "Gasolina"; break;
                case "2": combustivel = "Álcool"; break;
                case "3": combustivel = "Diesel"; break;
                default:
                    contArqErro += 1;
                    registrarErro(DsDataset, "Novo combustível selecionado: código " + combustivel + ".", "");
                    break;
            }

            campo3 = Convert.ToString(_conteudo_linha_arquivo.Substring(128, 15)).Trim();

            tipo_cobert = Convert.ToString(_conteudo_linha_arquivo.Substring(149, 1));
            switch (tipo_cobert)
            {
                case "1": tipo_cobert = "Compreensiva"; break;
                case "2": tipo_cobert = "Incêndio/Roubo"; break;
                case "3": tipo_cobert = "Colisão/Incêndio"; break;
                case "4": tipo_cobert = "RCF"; break;
                case "5": tipo_cobert = "APP"; break;
                default:
                    contArqErro += 1;
                    registrarErro(DsDataset, "Tipo da Cobertura inválido: " + tipo_cobert + ".", "");
                    break;
            }

            // The bonus class is kept as the raw two characters at offset 152.
            apoeitcob_bonus_perc = Convert.ToString(_conteudo_linha_arquivo.Substring(152, 2));
            tipo_cobert = Convert.ToString(_conteudo_linha_arquivo.Substring(149, 1));
            switch (tipo_cobert)
            {
                case "1": tipo_cobert = "Compreensiva"; break;
                case "2": tipo_cobert = "Incêndio/Roubo"; break;
                case "3": tipo_cobert = "Colisão/Incêndio"; break;
                case "4": tipo_cobert = "RCF"; break;
                case "5": tipo_cobert = "APP"; break;
                default:
                    contArqErro += 1;
                    registrarErro(DsDataset, "Tipo da Cobertura inválido: " + tipo_cobert + ".", "");
                    break;
            }

            campo16 = Convert.ToString(_conteudo_linha_arquivo.Substring(192, 9));
            // 3 integer and 2 fraction digits: 012 and 50 give 12.5.
            campo14 = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(201, 3) + DecimalSeparator + _conteudo_linha_arquivo.Substring(204, 2)), 2);
            apoeitcob_bonus_anos = Convert.ToString(_conteudo_linha_arquivo.Substring(206, 5)).Trim();
            /*Dados do Item FIM*/

            return true;
        }

        /// <summary>
        /// Parses a 05 accessory line. A line whose description equals the client name, ignoring
        /// case, is skipped entirely. Otherwise its IS and franchise are read, and a coverage row
        /// with zero premium is added only when one of them is positive.
        /// </summary>
        protected bool pegaDadosAcessorio()
        {
            acessorio_descricao = Convert.ToString(_conteudo_linha_arquivo.Substring(39, 40)).Trim();

            if(acessorio_descricao.Trim().Equals(""))
                acessorio_descricao = "ACESSÓRIO SEM DESCRIÇÃO";

            if (!acessorio_descricao.ToUpper().Equals(cliente.ToUpper()))
            {
                item_cob_acessorios_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(79, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(91, 2)), 2);
                item_cob_acessorios_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(93, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(105, 2)), 2);

                if (item_cob_acessorios_is > 0 || item_cob_acessorios_franquia > 0)
                {
                    if (!Inclui_Coberturas_Dataset(-1, acessorio_descricao, "A", "31", item_cob_acessorios_is, 0, item_cob_acessorios_franquia, "", 0, 0, false))
                        return false;
                }

                // Totals are updated even when both values are zero, which then adds nothing.
                Incrementa_Totais_Item(0, item_cob_acessorios_franquia, item_cob_acessorios_is);
            }
            return true;
        } 

        /// <summary>
        /// Parses a 07 coverage line. The code at offset 39 picks a branch. Every branch reads IS
        /// from offset 64, premium from 86 and franchise from 101 (12 integer plus 2 fraction
        /// digits each), adds one coverage row and adds the values to the item totals. A failed
        /// insert returns false and the emission is skipped.
        /// </summary>
        protected bool pegaDadosCobertura()
        {
            // This branch and the two APP branches pass a fixed CWB coverage id with placeholder
            // text; the other branches pass -1 together with a description.
            if (_conteudo_linha_arquivo.Substring(39, 5).Equals(cob_alvavik_auto))
            {
                item_cob_casco_premio = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(86, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(98, 2)), 2);
                item_cob_casco_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(64, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(76, 2)), 2);
                item_cob_casco_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(113, 2)), 2);

                //grava dados casco dentro dados item + casco
                if (!Inclui_Coberturas_Dataset(CWB.CODIGOWB_COBERTURA_CASCO_VALOR_MERCADO, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_casco_is, item_cob_casco_premio, item_cob_casco_franquia, "", 0, 0, false))
                    return false;

                Incrementa_Totais_Item(item_cob_casco_premio, item_cob_casco_franquia, item_cob_casco_is);
            }

            else if (_conteudo_linha_arquivo.Substring(39, 5).Equals(cob_alvavik_vidros))
            {
                item_cob_vidros_premio = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(86, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(98, 2)), 2);
                item_cob_vidros_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(64, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(76, 2)), 2);
                item_cob_vidros_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(113, 2)), 2);

                if (!Inclui_Coberturas_Dataset(-1, "Danos aos Vidros", "A", "31", item_cob_vidros_is, item_cob_vidros_premio, item_cob_vidros_franquia, "", 0, 0, false))
                    return false;

                Incrementa_Totais_Item(item_cob_vidros_premio, item_cob_vidros_franquia, item_cob_vidros_is);
            }
            else if (_conteudo_linha_arquivo.Substring(39, 5).Equals(cob_alvavik_carroreserva))
            {
                // The premium is forced to zero for this coverage; only IS and franchise come from
                // the line.
                item_cob_carroreserva_premio = 0;
                item_cob_carroreserva_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(64, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(76, 2)), 2);
                item_cob_carroreserva_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(113, 2)), 2);

                if (!Inclui_Coberturas_Dataset(-1, "Carro Reserva", "C", "31", item_cob_carroreserva_is, item_cob_carroreserva_premio, item_cob_carroreserva_franquia, "", 0, 0, false))
                    return false;

                Incrementa_Totais_Item(item_cob_carroreserva_premio, item_cob_carroreserva_franquia, item_cob_carroreserva_is);
            }
            else if (_conteudo_linha_arquivo.Substring(39, 5).Equals(cob_alvavik_dmo))
            {
                item_cob_danosmorais_premio = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(86, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(98, 2)), 2);
                item_cob_dmo_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(64, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(76, 2)), 2);
                item_cob_dmo_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(113, 2)), 2);

                if (!Inclui_Coberturas_Dataset(-1, "RCF DMO", "C", "31", item_cob_dmo_is, item_cob_danosmorais_premio, item_cob_dmo_franquia, "", 0, 0, false))
                    return false;

                Incrementa_Totais_Item(item_cob_danosmorais_premio, item_cob_dmo_franquia, item_cob_dmo_is);
            }
            else if (_conteudo_linha_arquivo.Substring(39, 5).Equals(cob_alvavik_assist24hs))
            {
                // As with the reserve car, the premium is forced to zero and only IS and franchise
                // are read.
                item_cob_assist24hs_premio = 0;
                item_cob_assist24hs_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(64, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(76, 2)), 2);
                item_cob_assist24hs_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(113, 2)), 2);

                if (!Inclui_Coberturas_Dataset(-1, "Assistência", "C", "31", item_cob_assist24hs_is, item_cob_assist24hs_premio, item_cob_assist24hs_franquia, "", 0, 0, false))
                    return false;

                Incrementa_Totais_Item(item_cob_assist24hs_premio, item_cob_assist24hs_franquia, item_cob_assist24hs_is);
            }
            else if (_conteudo_linha_arquivo.Substring(39, 5).Equals(cob_alvavik_despextra))
            {
                item_cob_despextra_premio = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(86, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(98, 2)), 2);
                item_cob_despextra_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(64, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(76, 2)), 2);
                item_cob_despextra_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(113, 2)), 2);

                if (!Inclui_Coberturas_Dataset(-1, "Desp.Extraordinária", "C", "31", item_cob_despextra_is, item_cob_despextra_premio, item_cob_despextra_franquia, "", 0, 0, false))
                    return false;

                Incrementa_Totais_Item(item_cob_despextra_premio, item_cob_despextra_franquia, item_cob_despextra_is);
            }
            else if (_conteudo_linha_arquivo.Substring(39, 5).Equals(cob_alvavik_appmorte))
            {
                item_cob_appmorte_premio = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(86, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(98, 2)), 2);
                item_cob_appmorte_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(64, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(76, 2)), 2);
                item_cob_appmorte_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(113, 2)), 2);

                if (!Inclui_Coberturas_Dataset(CWB.CODIGOWB_COBERTURA_APP_MORTE, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_appmorte_is, item_cob_appmorte_premio, item_cob_appmorte_franquia, "", 0, 0, false))
                    return false;

                Incrementa_Totais_Item(item_cob_appmorte_premio, item_cob_appmorte_franquia, item_cob_appmorte_is);
            }
            else if (_conteudo_linha_arquivo.Substring(39, 5).Equals(cob_alvavik_appinvalidez))
            {
                item_cob_appinvalidez_premio = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(86, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(98, 2)), 2);
                item_cob_appinvalidez_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(64, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(76, 2)), 2);
                item_cob_appinvalidez_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(113, 2)), 2);

                if (!Inclui_Coberturas_Dataset(CWB.CODIGOWB_COBERTURA_APP_INVALIDEZ, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_appinvalidez_is, item_cob_appinvalidez_premio, item_cob_appinvalidez_franquia, "", 0, 0, false))
                    return false;

                Incrementa_Totais_Item(item_cob_appinvalidez_premio, item_cob_appinvalidez_franquia, item_cob_appinvalidez_is);
            }
            else if (_conteudo_linha_arquivo.Substring(39, 5).Equals(cob_alvavik_dmh))
            {
                item_cob_dmh_premio = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(86, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(98, 2)), 2);
                item_cob_dmh_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(64, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(76, 2)), 2);
                item_cob_dmh_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(113, 2)), 2);

                // DMH has no fixed internal ID, so it is registered by description.
                if (!Inclui_Coberturas_Dataset(-1, "DMH", "C", "31", item_cob_dmh_is, item_cob_dmh_premio, item_cob_dmh_franquia, "", 0, 0, false))
                    return false;

                Incrementa_Totais_Item(item_cob_dmh_premio, item_cob_dmh_franquia, item_cob_dmh_is);
            }
            else if (_conteudo_linha_arquivo.Substring(39, 5).Equals(cob_alvavik_rcfdm))
            {
                item_cob_rcfdm_premio = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(86, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(98, 2)), 2);
                item_cob_rcfdm_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(64, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(76, 2)), 2);
                item_cob_rcfdm_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(113, 2)), 2);

                if (!Inclui_Coberturas_Dataset(-1, "RCF DM", "C", "31", item_cob_rcfdm_is, item_cob_rcfdm_premio, item_cob_rcfdm_franquia, "", 0, 0, false))
                    return false;

                Incrementa_Totais_Item(item_cob_rcfdm_premio, item_cob_rcfdm_franquia, item_cob_rcfdm_is);
            }
            else if (_conteudo_linha_arquivo.Substring(39, 5).Equals(cob_alvavik_rcfdp))
            {
                item_cob_rcfdc_premio = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(86, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(98, 2)), 2);
                item_cob_rcfdc_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(64, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(76, 2)), 2);
                item_cob_rcfdc_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(113, 2)), 2);

                if (!Inclui_Coberturas_Dataset(-1, "RCF DP", "C", "31", item_cob_rcfdc_is, item_cob_rcfdc_premio, item_cob_rcfdc_franquia, "", 0, 0, false))
                    return false;

                Incrementa_Totais_Item(item_cob_rcfdc_premio, item_cob_rcfdc_franquia, item_cob_rcfdc_is);
            }
            else if (_conteudo_linha_arquivo.Substring(39, 5).Equals(cob_alvavik_perdafatura))
            {
                item_cob_perdafatura_premio = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(86, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(98, 2)), 2);
                item_cob_perdafatura_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(64, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(76, 2)), 2);
                item_cob_perdafatura_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(113, 2)), 2);

                if (!Inclui_Coberturas_Dataset(-1, "Perda Faturamento", "C", "31", item_cob_perdafatura_is, item_cob_perdafatura_premio, item_cob_perdafatura_franquia, "", 0, 0, false))
                    return false;

                Incrementa_Totais_Item(item_cob_perdafatura_premio, item_cob_perdafatura_franquia, item_cob_perdafatura_is);
            }
            else if (_conteudo_linha_arquivo.Substring(39, 5).Equals(cob_alvavik_vida))
            {
                item_cob_vida_premio = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(86, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(98, 2)), 2);
                item_cob_vida_is = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(64, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(76, 2)), 2);
                item_cob_vida_franquia = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(101, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(113, 2)), 2);

                if (!Inclui_Coberturas_Dataset(-1, "Vida", "C", "31", item_cob_vida_is, item_cob_vida_premio, item_cob_vida_franquia, "", 0, 0, false))
                    return false;

                Incrementa_Totais_Item(item_cob_vida_premio, item_cob_vida_franquia, item_cob_vida_is);
            }
            else
            {
                // An unlisted code is reported by e-mail through notificarDBA and otherwise
                // ignored: no row is added, any error while notifying is swallowed, and parsing
                // continues with the franchise type below.
                try
                {
                    CControles cControles = new CControles(conn.ConnectionString);
                    string email = "suporte@desenvolvimento.example", assunto = "Importação Proposta Alvavik - dados não esperados",
                            msg = "Dados diferentes do esperado\n<BR />Cobertura Alvavik: " + _conteudo_linha_arquivo.Substring(39, 5) + "\n<BR />Arquivo: " + nome_arquivo + "\n<BR />Cliente: " + nome + "\n<BR />Corretora: " + cControles.getFantasia() + "\n<BR />\n<BR />OBS: O(s) dado(s) não esperado(s) não impede(m) a importação \n<BR />";

                    cTelveTro.notificarDBA(email, assunto, msg, CWB.EMAIL_DESENV_MELDAREL, "", CWB.EMAIL_DANIEL_MELDAREL, cTelveTro.getCaminhoAplicacaoWINBONUS(true), app_utilizado, EhCloudMELDAREL);
                }
                catch { }
            }

            if (tipo_franq == null) //apenas na primeira vez vai ter nullo assim ele vai considerar esse valor para todas as próximas coberturas                            
            {
                // The single character at offset 100, just before the franchise amount, holds the
                // franchise type code.
                tipo_franq = Convert.ToString(_conteudo_linha_arquivo.Substring(100, 1));

                switch (tipo_franq)
                {
                    case "1": tipo_franq = "Obrigatória"; break;
                    case "2": tipo_franq = "Facultativa I"; break;
                    case "3": tipo_franq = "Facultativa II"; break;
                    case "4": tipo_franq = "Reduzida"; break;
                    case "5": tipo_franq = "Especial"; break;
                    default:
                        // An unknown code aborts only when a positive casco franchise has already
                        // been read; the exception is caught in pegaDadosPropostaAlvavik, which
                        // logs it and returns false. Otherwise the type becomes blank, which still
                        // counts as set for the check in case 91.
                        if(item_cob_casco_franquia > 0)
                        {
                            contArqErro += 1;
                            throw new Exception("Tipo de Franquia Alvavik de código '" + tipo_franq + "' desconhecida. Entre em contato com a MELDAREL e informe o novo código de tipo de franquia.");
                        }
                        else
                            tipo_franq = "";
                        break;
                }
            }
            return true;
        }

        /// <summary>
        /// Parses one 10 installment line. The number (offset 34, 3 digits), the amount (offset 93,
        /// 14 digits with two implied decimals) and the due date (offset 107, yyyyMMdd) must all
        /// parse, and the number and amount must be non-zero. The row is then added and counted.
        /// Any failure empties dtParcelas and dtCapaApolice and returns false, and case 10 then
        /// rebuilds the header from the saved lines.
        /// </summary>
        protected bool pegaDadosParcelasTodas()
        {
            try
            {
                bool ValoresSãoNumericos = true;
                DateTime aux = new DateTime();

                // TryParseExact with yyyyMMdd rejects 00000000 and impossible dates such as month
                // 13.
                if (!(
                     int.TryParse(_conteudo_linha_arquivo.Substring(34, 3).Trim(), out apoepar_num_parcela)
                    && double.TryParse(_conteudo_linha_arquivo.Substring(93, 14).Trim(), out apoepar_valor)
                    && DateTime.TryParseExact(_conteudo_linha_arquivo.Substring(107, 8).Trim(), "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out aux)
                    && aux.ToShortDateString() != "01/01/0001"
                    && apoepar_num_parcela != 0
                    && apoepar_valor != 0))
                    ValoresSãoNumericos = false;
                else
                {
                    apoepar_dt_venc = aux.ToShortDateString();
                    // An amount of 00000000012345 parses as 12345 and becomes 123.45.
                    apoepar_valor /= _casas_decimais;

                    // The lines for installments 1 and 2 are kept even when they parse, so a later
                    // failure can still rebuild the header from them.
                    if (apoepar_num_parcela == 1)
                        _linha_prim_parcela = _conteudo_linha_arquivo;
                    else if (apoepar_num_parcela == 2)
                        _linha_seg_parcela = _conteudo_linha_arquivo;

                    Inclui_Parcelas_Dataset(apoepar_num_parcela, apoepar_dt_venc, apoepar_valor);
                    parcelasArmazenadas++;
                }

                if (!ValoresSãoNumericos)
                {
                    if (apoepar_num_parcela == 1)
                        _linha_prim_parcela = _conteudo_linha_arquivo;
                    else if (apoepar_num_parcela == 2)
                        _linha_seg_parcela = _conteudo_linha_arquivo;

                    Esvazia_Datatable(dsDataset.Tables["dtParcelas"]);
                    Esvazia_Datatable(dsDataset.Tables["dtCapaApolice"]);

                    return false;
                }

                return true;
            }
            catch (Exception e)
            {
                // Exceptions, such as Substring on a short line, are rethrown with the method name
                // in the message; the caller's catch logs them.
                throw new Exception("Não foi possível ler os dados. Erro no método pegaDadosParcelasTodas(). " + e.Message);
            }
        }

        /// <summary>
        /// Rebuilds the first and second installment values and due dates from the two saved lines,
        /// then writes the policy header again. A line that has not been saved yet is skipped.
        /// </summary>
        protected bool pegaDadosParcelas() // parcelas com prem liq diferente da prim parc
        {
            string linha_parcela = "";
            int i = 0;

            DateTime data;
            while (i < 2)
            {
                i++;
                if (i == 1)
                    linha_parcela = _linha_prim_parcela;
                else
                    linha_parcela = _linha_seg_parcela;

                // A line not seen leaves the first or second installment fields as they were.
                if (linha_parcela == "")
                    continue;

                if (i == 1)
                    apoepar_valor_pri = Convert.ToDouble(linha_parcela.Substring(93, 14).Trim()) / _casas_decimais;
                else if (i == 2)
                    apoepar_valor_segunda = Convert.ToDouble(linha_parcela.Substring(93, 14).Trim()) / _casas_decimais;

                // An all-zero date clears the due date; any other value must form a valid date, or
                // the DateTime constructor throws.
                if (linha_parcela.Substring(107, 8).Trim() != "00000000")
                {
                    data = new DateTime(Convert.ToInt32(linha_parcela.Substring(107, 4).Trim()), Convert.ToInt32(linha_parcela.Substring(111, 2).Trim()), Convert.ToInt32(linha_parcela.Substring(113, 2).Trim()));

                    if (i == 1)
                        apoepar_dt_venc = data.ToShortDateString();
                    else if (i == 2)
                        apoepar_dt_segunda = data.ToShortDateString();
                }
                else if (i == 1)
                    apoepar_dt_venc = "";
                else if (i == 2)
                    apoepar_dt_segunda = "";
            }

            return Insere_Apolice_Dataset();
        }

        /// <summary>
        /// Handles the 99 trailer: it ends the loop of pegaDadosPropostaAlvavik and clears
        /// nao_importar. It acts only while GravouApoliceTemporariamente is false and no trailer
        /// has been read in this call, and it returns true in every case.
        /// </summary>
        protected bool pegaRegistroTrailer()
        {
            if (!GravouApoliceTemporariamente && !LeuRegistroFinalizador)
            {
                LeuRegistroFinalizador = true;
                GravouApoliceTemporariamente = false;
                nao_importar = false;
            }
            return true;
        }

        /// <summary>
        /// Main read loop for one emission. Each pass takes the next line, or the carried-over
        /// header, and first closes an installment block when earlier lines were 10s and this one
        /// is not. It then dispatches on the two-digit type. The loop stops on a 99 trailer, at end
        /// of file, on a fatal producer error, when a skipped emission reaches the next 01 or 02,
        /// or at a 91 trailer coded 81 in a multi-proposal file.
        /// </summary>
        protected bool pegaDadosPropostaAlvavik()
        {
            try
            {
                while (!LeuRegistroFinalizador)
                {
                    if (!EstaInicioNovaEmissao)
                    {
                        _conteudo_linha_arquivo = srAquivoProposta.ReadLine();

                        // A null or empty line bypasses the installment bookkeeping; null is
                        // handled as end of file just below.
                        if(_conteudo_linha_arquivo != "" && _conteudo_linha_arquivo != null)
                        {
                            if (_conteudo_linha_arquivo.Substring(0, 2).Equals("10"))
                                lendoParcelas = true;

                            // The first non-10 line after a 10 block ends it. If fewer
                            // installments were stored than tparc declares, for example tparc 4
                            // with 3 valid lines, the header and installment tables are emptied
                            // and the header is rebuilt from the saved lines. This runs before the
                            // current line is dispatched.
                            if (lendoParcelas && !_conteudo_linha_arquivo.Substring(0, 2).Equals("10"))
                            {
                                lendoParcelas = false;
                                if(!nao_importar)
                                {
                                    if (tparc > parcelasArmazenadas)
                                    {
                                        Esvazia_Datatable(dsDataset.Tables["dtCapaApolice"]);
                                        Esvazia_Datatable(dsDataset.Tables["dtParcelas"]); // esvaziar os anterio

                                        pegaDadosParcelas();
                                    }

                                    // Reset so the next block counts from zero; while nao_importar
                                    // is set, the count stays as it is until
                                    // InicializaVariaveisAlvavik runs.
                                    parcelasArmazenadas = 0;
                                }
                            }
                        }
                    }
                    else
                    {
                        // The carried-over header is already in _conteudo_linha_arquivo, so no
                        // line is read on this pass.
                        EstaInicioNovaEmissao = false;
                    }

                    if (_conteudo_linha_arquivo == null)
                    {
                        LeuRegistroFinalizador = true;
                        break;
                    }
                    if (_conteudo_linha_arquivo.Trim() == "")
                        continue;
                    // In skip mode every line is dropped until a 01 or 02 header. That header is
                    // kept for the next call through EstaInicioNovaEmissao, the dataset is emptied
                    // and the loop exits. A non-numeric type makes Convert.ToInt32 throw, which
                    // lands in the catch.
                    if (nao_importar)
                    {
                        int tipoRegistro_proximaApolice = Convert.ToInt32(_conteudo_linha_arquivo.Substring(0, 2).Trim());
                        if(tipoRegistro_proximaApolice == 1 || tipoRegistro_proximaApolice == 2)
                        {
                            LeuRegistroFinalizador = false;
                            EstaInicioNovaEmissao = true;
                            GravouApoliceTemporariamente = false;
                            nao_importar = false;
                            Esvazia_Dataset(dsDataset);
                            break;
                        }
                        continue;
                    }

                    // Each case below sets nao_importar when its handler returns false, which
                    // starts skip mode from the next line on.
                    nao_importar = false;
                    switch (Convert.ToInt32(_conteudo_linha_arquivo.Substring(0, 2).Trim()))
                    {
                        //Cabeçalho 0
                        case 0:
                            // The broker code is 5 characters with leading zeros stripped, so
                            // 00123 becomes 123.
                            codigoDoCorretorNaSeguradora = Convert.ToString(_conteudo_linha_arquivo.Substring(29, 5).Trim()).TrimStart('0');
                            nomeDoCorretorNaSeguradora = Convert.ToString(_conteudo_linha_arquivo.Substring(41, 35).Trim());
                            produtorTipoCorretorAssessoria = 0;
                            produtorTipoGerenteAssessoria = 0;

                            CControles mControle = new CControles(_ConenctionString);

                            // Producer and broker resolution runs only when the installation's
                            // CNPJ/CPF, with dots, dashes and slashes removed, equals a fixed
                            // constant in CWB; otherwise the 00 header only records the broker
                            // code and name.
                            if (mControle.getCNPJouCPF().Replace("-", "").Replace("/", "").Replace(".", "").Equals(CWB.cnpj_cpf_EVTENEX))
                            {
                                _seguradora.consultar();

                                CProdutor mProdutor = new CProdutor(_ConenctionString);
                                // Lookup order: the producer by its code at this insurer, then by
                                // name, then by name among broker-type producers. A producer found
                                // by name but lacking this code gets the file's code attached and
                                // is queried again; one already holding a different code is an
                                // error.
                                if (!mProdutor.consultaProdutorPeloCodigoDoProdutorTipoCorretorNaSeguradora(codigoDoCorretorNaSeguradora, _seguradora.Susep))
                                {
                                    if (nomeDoCorretorNaSeguradora != null && !nomeDoCorretorNaSeguradora.Equals(""))
                                    {
                                        if (mProdutor.consultaProdutorPeloNomeNaSeguradora(nomeDoCorretorNaSeguradora))
                                        {
                                            try
                                            {
                                                if (!mProdutor.consultaProdutorPeloNomeDoProdutorTipoCorretorNaSeguradora(nomeDoCorretorNaSeguradora, _seguradora.Susep))
                                                {
                                                    mProdutor.inserirCodigoDoProdutorNaSeguradora(codigoDoCorretorNaSeguradora, _seguradora.seguradora, mProdutor.CodigoInterno);
                                                    mProdutor.consultaProdutorPeloCodigoDoProdutorTipoCorretorNaSeguradora(codigoDoCorretorNaSeguradora, _seguradora.Susep);
                                                }
                                                else
                                                {
                                                    registrarErro(dsDataset, "Código do Produtor " + (mProdutor.CodigoDoProdutorTipoCorretorNaSeguradoraImportada + " " + nomeDoCorretorNaSeguradora).Trim() + "  Tipo Corretor na Seguradora " + _seguradora.Fantasia + "(" + _seguradora.Susep + ") cadastrado é diferente do código " + codigoDoCorretorNaSeguradora + " informado no arquivo (Cadastro de Produtores - Aba 4 - Código do Produtor na Seguradora).", "");
                                                    // Every fatal branch here logs, reads the rest of
                                                    // the file with leArquivoAteOFinal_UltimaLinha, ends
                                                    // the loop and sets nao_importar. The break leaves
                                                    // the switch, and the while condition then stops the
                                                    // loop.
                                                    leArquivoAteOFinal_UltimaLinha(srAquivoProposta, out _conteudo_linha_arquivo);
                                                    LeuRegistroFinalizador = true;
                                                    nao_importar = true;
                                                    break;
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                registrarErro(dsDataset, "Código do Produtor " + (codigoDoCorretorNaSeguradora + " " + nomeDoCorretorNaSeguradora).Trim() + "  Tipo Corretor na Seguradora " + _seguradora.Fantasia + "(" + _seguradora.Susep + ") não cadastrado (Cadastro de Produtores - Aba 4 - Código do Produtor na Seguradora)", ex.Message);
                                                leArquivoAteOFinal_UltimaLinha(srAquivoProposta, out _conteudo_linha_arquivo);
                                                LeuRegistroFinalizador = true;
                                                nao_importar = true;
                                                break;
                                            }
                                        }
                                        else
                                        {
                                            registrarErro(dsDataset, "Código do Produtor " + (codigoDoCorretorNaSeguradora + " " + nomeDoCorretorNaSeguradora).Trim() + "  Tipo Corretor na Seguradora " + _seguradora.Fantasia + "(" + _seguradora.Susep + ") não cadastrado (Cadastro de Produtores - Aba 4 - Código do Produtor na Seguradora)", "");
                                            leArquivoAteOFinal_UltimaLinha(srAquivoProposta, out _conteudo_linha_arquivo);
                                            LeuRegistroFinalizador = true;
                                            nao_importar = true;
                                            break;
                                        }
                                    }
                                    else
                                    {
                                        registrarErro(dsDataset, "Código do Produtor " + (codigoDoCorretorNaSeguradora + " " + nomeDoCorretorNaSeguradora).Trim() + "  Tipo Corretor na Seguradora " + _seguradora.Fantasia + "(" + _seguradora.Susep + ") não cadastrado (Cadastro de Produtores - Aba 4 - Código do Produtor na Seguradora)", "");
                                        leArquivoAteOFinal_UltimaLinha(srAquivoProposta, out _conteudo_linha_arquivo);
                                        LeuRegistroFinalizador = true;
                                        nao_importar = true;
                                        break;
                                    }
                                }
                                // The producer's internal code becomes the broker-type assessor,
                                // and its responsible producer supplies the manager code; a
                                // producer without one stops the file in the same way.
                                produtorTipoCorretorAssessoria = mProdutor.CodigoInterno;
                                try
                                {
                                    if (mProdutor.consultaProdutorResponsavelPeloCodigoInternoDoProdutorTipoCorretor(produtorTipoCorretorAssessoria))
                                        produtorTipoGerenteAssessoria = mProdutor.ProdutorResponsavel.CodigoInterno;
                                    else
                                    {
                                        registrarErro(dsDataset, "Produtor " + (codigoDoCorretorNaSeguradora + " " + nomeDoCorretorNaSeguradora).Trim() + " Tipo Corretor não possui Gerente. Atualize o respectivo Cadastro de Produtores (produtor responsávell).", "");
                                        leArquivoAteOFinal_UltimaLinha(srAquivoProposta, out _conteudo_linha_arquivo);
                                        LeuRegistroFinalizador = true;
                                        nao_importar = true;
                                        break;
                                    }
                                }
                                catch (Exception ex)
                                {
                                    registrarErro(dsDataset, "Produtor " + (codigoDoCorretorNaSeguradora + " " + nomeDoCorretorNaSeguradora).Trim() + " Tipo Corretor não possui Gerente. Atualize o respectivo Cadastro de Produtores (produtor responsávell).", ex.Message);
                                    leArquivoAteOFinal_UltimaLinha(srAquivoProposta, out _conteudo_linha_arquivo);
                                    LeuRegistroFinalizador = true;
                                    nao_importar = true;
                                    break;
                                }

                                // The broker record is looked up by producer code, then by
                                // producer name, then by trade name. If none matches, one is
                                // created from the producer, passing its internal code and that
                                // code plus 1000 (57 and 1057), and it is queried again.
                                _corretor.ConnectionString = conn.ConnectionString;

                                if (!_corretor.verificaSeExisteCorretor(mProdutor.Codigo))
                                {
                                    if (!_corretor.consultaCorretorPeloNomeNaSeguradora(mProdutor.Nome))
                                    {
                                        if (!_corretor.consultaCorretorPeloNomeNaSeguradora(mProdutor.Fantasia))
                                        {
                                            try
                                            {
                                                _corretor.inserirCorretorApartirDoProdutor(produtorTipoCorretorAssessoria, produtorTipoCorretorAssessoria + 1000, filial);
                                                _corretor.verificaSeExisteCorretor(mProdutor.Codigo);
                                            }
                                            catch (Exception ex)
                                            {
                                                registrarErro(dsDataset, "Não foi possível integrar/cadastrar automaticamente o corretor importado " + (codigoDoCorretorNaSeguradora + " " + nomeDoCorretorNaSeguradora).Trim() + " no cadastro de corretores.", ex.Message);
                                                leArquivoAteOFinal_UltimaLinha(srAquivoProposta, out _conteudo_linha_arquivo);
                                                LeuRegistroFinalizador = true;
                                                nao_importar = true;
                                                break;
                                            }
                                        }
                                    }
                                }
                                // corretor takes the internal code of whichever broker record the
                                // lookups above left loaded.
                                corretor = _corretor.CodigoInterno;
                            }
                            break;
                        //Header apólice 1
                        case 1:
                            // A 01 header starts a fresh emission, so base and local state are
                            // reset before it is parsed.
                            InicializarVariaveis();
                            InicializaVariaveisAlvavik();
                            if (!pegaDadosApolice()) { nao_importar = true; }
                            break;
                        //Header endosso 2
                        case 2:
                            if (pegaDadosEndosso()) { nao_importar = true; }
                            break;
                        //Segurado 20
                        case 20:
                            if (!pegaDadosSegurado()) { nao_importar = true; }
                            break;
                        //ItemAuto 4
                        case 4:
                            // The item sequence number is saved around Inicializa_variaveis_item
                            // so numbering continues across items; clearing
                            // vGravouItemTemporariamente lets this item be written at its 91
                            // trailer.
                            vGravouItemTemporariamente = false;
                            int sequencial = apoeit_sequencial;
                            Inicializa_variaveis_item();
                            apoeit_sequencial = sequencial;
                            if (!pegaDadosItemAuto()) { nao_importar = true; }
                            break;
                        case 5:
                            if (!pegaDadosAcessorio()) { nao_importar = true; }
                                break;
                        //Cobertura 7
                        case 7:
                            if (!pegaDadosCobertura()) { nao_importar = true; }
                            break;
                        //Parcelas 10
                        case 10:
                            if(!pegaDadosParcelasTodas()) //pega todas as parcelas caso tenha até as duas primeiras já quer dizer que possue todas
                                if (!pegaDadosParcelas()) { nao_importar = true; }
                            break;
                        //TrailerItem 91
                        case 91:
                            // An item is written only after a 07 line has set tipo_franq, and only
                            // once; apoeit_sequencial then advances for the next 04. Any insert
                            // that returns false ends the call with false, and nothing is logged
                            // here.
                            if (tipo_franq != null && !vGravouItemTemporariamente)
                            {
                                if (!Insere_Item_Dataset()) { return false; }

                                if (!Insere_Template_Dataset()) { return false; }

                                if (!Insere_Complemento_Dataset()) { return false; }

                                vGravouItemTemporariamente = true;                                

                                ///Novo Item
                                apoeit_sequencial++;
                            }

                            if (totalPropostas > 1 && _conteudo_linha_arquivo.Substring(34,2).Trim().Equals("81")) // 91 - cod de trailler item + 81 - sigla das cob de RH da ALVAVIK
                            {
                                // Returning here ends this call without a 99 trailer; the next
                                // lerArquivo call resets the local flags and continues from the
                                // following line.
                                return true;
                            }
                            break;
                        //Trailler apólice 99
                        case 99:
                            // The loop is inside its while condition here, so
                            // pegaDadosRegistroTrailer's conditions hold and it ends the loop; it
                            // returns true, so nao_importar is not set.
                            if (!pegaRegistroTrailer()) { nao_importar = true; }
                            break;
                    }
                }
                // The loop ended normally; lerArquivo decides success from the header table.
                return true;
            }
            catch (Exception ex)
            {
                // Any exception while parsing, including an unknown franchise type or a short
                // line, is logged with a proposal-level message, and the emission fails.
                registrarErro(dsDataset, "Não foi possível ler os dados da Proposta", ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Reports success without doing any update; nothing in this class writes to the database
        /// at this step.
        /// </summary>
        protected override bool AtualizaApolice_BD()
        {
            return true;
        }
    }
}
