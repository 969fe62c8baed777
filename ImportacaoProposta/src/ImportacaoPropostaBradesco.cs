/*
 * Reads a semicolon-separated proposal export one row at a time and turns each row into
 * insured-person, policy-header, installment, item and coverage records through the inherited
 * Insere_* and Inclui_* helpers. abrirArquivo must run first: it opens srAquivoProposta, counts
 * the data rows into totalPropostas and consumes the header row. Each lerArquivo call then reads
 * the next row, splits it and runs pegaDadosSegurado, pegaDadosCapaApolice and
 * pegaDadosItemApolice in that order, stopping at the first false. Values pass between these steps
 * through inherited fields and modalidadePropostaSeguro, so the order matters. Failures inside a
 * step are logged with registrarErro and reported as false, and fecharArquivo closes the reader.
 */
using System;
using System.IO;
using System.Data.Common;
using System.Data.SqlClient;
using System.Windows.Forms;
using System.Threading;
using System.Globalization;
using Meldarel.Lib;

namespace ImportacaoProposta
{
    /// <summary>
    /// One instance handles one file at a time, because the reader and the current row are held in
    /// instance fields rather than passed between calls.
    /// </summary>
    public class ImportacaoPropostaBradesco : ImportacaoProposta
    {
        /// <summary>
        /// Every constant from here to the due-date block is a zero-based index into the array
        /// produced by splitting a row on ';'. The highest index read is 361, so a row with fewer
        /// than 362 fields throws IndexOutOfRangeException inside whichever step first touches a
        /// missing column; that step logs the error and returns false.
        /// </summary>
        private const int CNRO_PPSTA_CRRTR = 3;
        private const int DEFTVC_PPSTA = 4;
        /// <summary>
        /// The value in this column is upper-cased and compared with the three MODALIDADE_* strings
        /// below, so letter case in the file does not matter.
        /// </summary>
        private const int RMODLD_PPSTA_AUTO = 5;  // "Seguro Novo", "Endosso"
        private const int NAPOLC_SEGUR = 9;
        private const int DINIC_VGCIA = 13;
        private const int DFIM_VGCIA = 14;
        /// <summary>
        /// The value read from this column is stored in apoliceAutoComSeguroResidencial exactly as
        /// it appears in the file, without trimming or validation.
        /// </summary>
        private const int CIND_SEGUR_RESID = 17;  // Indica se foi feito seguro residencial junto com seguro auto
        private const int CCIA_RENOV = 82;
        private const int NAPOLC_RENOV = 84;
        private const int CIDTFD_APOLC = 87;
        private const int IFABRT = 95;
        private const int RVEIC_SEGRD = 97;
        private const int CPLACA_VEIC = 98;
        private const int CCHASI_VEIC = 99;
        private const int NANO_FABRI_VEIC = 100;
        private const int NANO_MOD_VEIC = 101;
        private const int RCOMBS_VEIC_SEGRD = 103;
        private const int CFIPE_VEIC_SEGRD = 104;
        private const int QPORTA_VEIC = 105;
        private const int CANTI_FURTO_VEIC = 111;
        private const int RANTI_FURTO_VEIC = 112;
        /// <summary>
        /// The COPCNL/ROPCNL columns come in pairs, but only the ten ROPCNL text columns are read,
        /// by pegaDadosOpcionais, which joins them into apoe_obs.
        /// </summary>
        private const int COPCNL_VEIC_INTFC_1 = 118;
        private const int ROPCNL_VEIC_1 = 119;
        private const int COPCNL_VEIC_INTFC_2 = 120;
        private const int ROPCNL_VEIC_2 = 121;
        private const int COPCNL_VEIC_INTFC_3 = 122;
        private const int ROPCNL_VEIC_3 = 123;
        private const int COPCNL_VEIC_INTFC_4 = 124;
        private const int ROPCNL_VEIC_4 = 125;
        private const int COPCNL_VEIC_INTFC_5 = 126;
        private const int ROPCNL_VEIC_5 = 127;
        private const int COPCNL_VEIC_INTFC_6 = 128;
        private const int ROPCNL_VEIC_6 = 129;
        private const int COPCNL_VEIC_INTFC_7 = 130;
        private const int ROPCNL_VEIC_7 = 131;
        private const int COPCNL_VEIC_INTFC_8 = 132;
        private const int ROPCNL_VEIC_8 = 133;
        private const int COPCNL_VEIC_INTFC_9 = 134;
        private const int ROPCNL_VEIC_9 = 135;
        private const int COPCNL_VEIC_INTFC_10 = 136;
        private const int ROPCNL_VEIC_10 = 137;
        private const int IPROPN = 158;
        private const int RPSSOA_PROPN = 159;
        private const int NCPF_CGC_PROPN = 160;
        private const int DNASC_PROPN = 161;
        private const int RSEXO_PROPN = 162;
        private const int REST_CVIL_PROPN = 163;
        private const int REMAIL_SEGRD = 171;
        private const int NDDD_FONE_RESID = 178;
        private const int NFONE_RESID = 179;
        private const int NDDD_FONE_COML = 180;
        private const int NFONE_COML = 181;
        private const int NDDD_FONE_CLULR = 182;
        private const int NFONE_CLULR = 183;
        private const int NDDD_FONE_CNTAT = 184;
        private const int NFONE_CNTAT = 185;
        private const int IPSSOA_CNTAT = 186;
        private const int IENDER_COBR = 187;
        private const int IBAIRO_COBR = 188;
        private const int IMUN_COBR = 189;
        private const int CEST_COBR = 190;
        private const int NCEP_COBR = 191;
        /// <summary>
        /// The CCOBER/RCOBER pairs are not read anywhere in this class. Coverages are built from
        /// the VIS_*, VFRANQ_* and VPRMIO_* value columns in pegaDadosCoberturas instead.
        /// </summary>
        private const int CCOBER_1 = 192;
        private const int RCOBER_1 = 193;
        private const int CCOBER_2 = 194;
        private const int RCOBER_2 = 195;
        private const int CCOBER_3 = 196;
        private const int RCOBER_3 = 197;
        private const int CCOBER_4 = 198;
        private const int RCOBER_4 = 199;
        private const int CCOBER_5 = 200;
        private const int RCOBER_5 = 201;
        private const int CCOBER_6 = 202;
        private const int RCOBER_6 = 203;
        private const int CCOBER_7 = 204;
        private const int RCOBER_7 = 205;
        private const int CCOBER_8 = 206;
        private const int RCOBER_8 = 207;
        private const int CCOBER_9 = 208;
        private const int RCOBER_9 = 209;
        private const int CCOBER_10 = 210;
        private const int RCOBER_10 = 211;
        private const int CCOBER_11 = 212;
        private const int RCOBER_11 = 213;
        private const int CCOBER_12 = 214;
        private const int RCOBER_12 = 215;
        private const int CCOBER_13 = 216;
        private const int RCOBER_13 = 217;
        private const int CCOBER_14 = 218;
        private const int RCOBER_14 = 219;
        private const int CCOBER_15 = 220;
        private const int RCOBER_15 = 221;
        private const int CCOBER_16 = 222;
        private const int RCOBER_16 = 223;
        private const int CCOBER_17 = 224;
        private const int RCOBER_17 = 225;
        private const int CCOBER_18 = 226;
        private const int RCOBER_18 = 227;
        private const int VIS_CASCO = 228;
        private const int VIS_CRRIA = 229;
        private const int VIS_EQPMT = 230;
        private const int VIS_ACESS = 231;
        private const int VRCF_DANO_MATRL = 232;
        private const int VRCF_DANO_PSSOA = 233;
        private const int VDANO_MORAIS = 234;
        private const int VIS_GARNT_UNIC = 235;
        private const int VIS_APP_MORTE = 236;
        private const int VIS_APP_INVAL = 237;
        private const int VLMI_BLGEM = 238;
        private const int VLMI_KIT_GAS = 239;
        private const int VDIA_VEIC_PARD = 240;
        private const int VDESP_EXTRA = 241;
        private const int CTPO_FRANQ = 242;
        private const int RTPO_FRANQ = 243;
        private const int VFRANQ_VIDRO = 244;
        private const int VFRANQ_CRRIA = 245;
        private const int VFRANQ_EQPMT = 246;
        private const int VFRANQ_CASCO = 247;
        private const int VFRANQ_KIT_GAS = 248;
        private const int VPRMIO_EMTDO_AUTO = 249;
        private const int VPRMIO_DANO_MATRL = 250;
        private const int VPRMIO_DANO_CRPAL = 251;
        private const int VPRMIO_DANO_MORAIS = 252;
        private const int VPRMIO_GARNT_UNIC = 253;
        private const int VPRMIO_APP_MORTE = 254;
        private const int VPRMIO_APP_INVAL = 255;
        private const int VPRMIO_CASCO = 256;
        private const int VPRMIO_DESP_EXTRA = 257;
        private const int VPRMIO_CRRIA = 258;
        private const int VPRMIO_EQPMT = 259;
        private const int VPRMIO_ACESS = 260;
        private const int VPRMIO_DIA = 261;
        private const int VPRMIO_KIT_GAS = 262;
        private const int VPRMIO_BLGEM = 263;
        /// <summary>
        /// VTOT_PRMIO_SEGUR, VPRMIO_IOF and VADCIO_FRCTO together give the net premium and the IOF
        /// percentage computed in pegaDadosCapaApolice.
        /// </summary>
        private const int VADCIO_FRCTO = 264;
        private const int VPRMIO_IOF = 265;
        private const int VTOT_PRMIO_SEGUR = 266;
        private const int PTX_JURO = 267;
        private const int PCOMIS_AUTO = 271;
        private const int CIND_CCB = 274;
        private const int CIND_PGTO_VISTA = 275;
        /// <summary>
        /// Holds the count of installments after the first. pegaDadosCapaApolice adds one to it to
        /// get tparc.
        /// </summary>
        private const int QPREST_RSTTE = 276;
        private const int VPRIM_PREST_APOLC = 277;
        private const int NRCIBO_CCB = 278;
        private const int DPGTO_CCB = 280;
        private const int VPRMIO_BRUTO_PG = 281;
        private const int VDMAIS_PREST = 282;
        private const int CIND_CARNE = 283;
        private const int CIND_DEB = 284;
        private const int ICNDOR = 331;
        private const int CCPF_PSSOA_CNDOR = 332;
        private const int CEST_CVIL_CNDOR = 335;
        /// <summary>
        /// These twelve due-date columns sit on consecutive indexes, one per installment number.
        /// pegaDadosParcelasTodas maps installment numbers 1 to 12 to them through a switch.
        /// </summary>
        private const int DT_VENCTO_PARC_1 = 350;
        private const int DT_VENCTO_PARC_2 = 351;
        private const int DT_VENCTO_PARC_3 = 352;
        private const int DT_VENCTO_PARC_4 = 353;
        private const int DT_VENCTO_PARC_5 = 354;
        private const int DT_VENCTO_PARC_6 = 355;
        private const int DT_VENCTO_PARC_7 = 356;
        private const int DT_VENCTO_PARC_8 = 357;
        private const int DT_VENCTO_PARC_9 = 358;
        private const int DT_VENCTO_PARC_10 = 359;
        private const int DT_VENCTO_PARC_11 = 360;
        private const int DT_VENCTO_PARC_12 = 361;

        /// <summary>
        /// These are compared with the upper-cased modality column. Any other value makes
        /// pegaDadosCapaApolice throw, and ENDOSSO rows are counted and skipped.
        /// </summary>
        private const string MODALIDADE_PROPOSTA_SEGURO_BRADESCO_ENDOSSO = "ENDOSSO";
        private const string MODALIDADE_PROPOSTA_SEGURO_BRADESCO_RENOVACAO = "RENOVACAO";
        private const string MODALIDADE_PROPOSTA_SEGURO_BRADESCO_SEGURONOVO = "SEGURO NOVO";

        /// <summary>
        /// Opened by abrirArquivo, advanced one line per lerArquivo call and closed by
        /// fecharArquivo, so those three must be called in that order.
        /// </summary>
        protected StreamReader srAquivoProposta;
        /// <summary>
        /// Holds the raw text of the row being processed. It is also written while the header row
        /// is consumed.
        /// </summary>
        private string linhaDoArquivoCSV;
        /// <summary>
        /// Holds the current row split on ';'. There is no quote handling, so a field that contains
        /// ';' shifts every later column by one.
        /// </summary>
        private string[] linhaSeparadaEmColunas;
        /// <summary>
        /// Set from CIND_SEGUR_RESID for each row that reaches that point in pegaDadosCapaApolice.
        /// Nothing shown here reads it back.
        /// </summary>
        private string apoliceAutoComSeguroResidencial = "";
        /// <summary>
        /// Written by pegaDadosCapaApolice and read by pegaDadosItemApolice within the same row, so
        /// it carries the modality from the header step into the item step.
        /// </summary>
        private string modalidadePropostaSeguro = "";

        // Construtor
        public ImportacaoPropostaBradesco(string connectionString,
                                   Meldarel.Lib.CSeguradora seguradora,
                                   Meldarel.Lib.CRamo ramo,
                                   string mascaraArquivo,
                                   string MascaraArquivoPDF,
                                   bool UmaPropostaPorArquivo,
                                   bool ExcluirArquivo,
                                   bool criticaCancelada,
                                   string usuario,
                                   bool importarObservacao,
                                   bool importarInterno,
                                   bool atualizaDadosCliente = true)
            : base(connectionString, seguradora, ramo, "", MascaraArquivoPDF, UmaPropostaPorArquivo, ExcluirArquivo, criticaCancelada, usuario, importarObservacao, importarInterno, atualizaDadosCliente)
        {
        }

        /// <summary>
        /// Prepares the file for row-by-row reading and returns false on any failure, including a
        /// missing file or a file with no lines at all.
        /// </summary>
        protected override bool abrirArquivo(string NomeArquivo)
        {
            // The whole file is read once to count its lines and is then streamed again through
            // srAquivoProposta, so it is opened twice.
            try
            {
                // Abrir o arquivo.
                srAquivoProposta = new StreamReader(@NomeArquivo);
                // Subtracts the header line. For example, a file with 11 lines gives
                // totalPropostas = 10.
                totalPropostas = File.ReadAllLines(@NomeArquivo).Length - 1;

                // Pular a primeira linha que contém o nome dos campos.
                if ((linhaDoArquivoCSV = srAquivoProposta.ReadLine()) == null) throw new Exception("Arquivo de Importação de Proposta Bradesco vazio ou inválido.");
            }
            catch
            {
                // Every exception, including the one thrown for an empty file, is turned into
                // false here, so the caller gets no message explaining the failure.
                return false;
            }

            // At this point the reader is positioned on the first data row.
            return true;
        }


        /// <summary>
        /// Processes one data row per call. At end of file ReadLine returns null and the method
        /// returns true without touching any data, so true means either a row was processed or
        /// there was nothing left to read.
        /// </summary>
        protected override bool lerArquivo(string nomeArquivo)
        {
            // The per-step methods catch their own exceptions, so this try only sees failures from
            // ReadLine, Split or anything the steps rethrow.
            try
            {
                // Ler as propostas (linhas do arquivo csv a partir do registro 2)
                if ((linhaDoArquivoCSV = srAquivoProposta.ReadLine()) != null)
                {
                    // Dividir a linha em colunas.
                    linhaSeparadaEmColunas = linhaDoArquivoCSV.Split((char)';');

                    // Each step returns false after logging its own error, or after skipping an
                    // endorsement, and that false is returned unchanged. The insured person has
                    // therefore already been inserted even when a later step rejects the row.
                    if (!pegaDadosSegurado(linhaSeparadaEmColunas)) return false;  // Esta rotina tem que ser rodada antes de pegaDadosCapaApolice(), pegaDadosParcelas() e pegaDadosItemApolice() porque ela cria o CPF do segurado
                    if (!pegaDadosCapaApolice(linhaSeparadaEmColunas)) return false;
                    if (!pegaDadosItemApolice(linhaSeparadaEmColunas)) return false;
                }
            }
            catch (Exception exc)
            {
                // Rethrows with only the original message, so the exception type and stack trace
                // of the first failure are not carried to the caller.
                throw new Exception(exc.Message);
            }

            return true;
        }

        /// <summary>
        /// Clears the two per-row string fields kept by this class back to empty strings.
        /// </summary>
        private void inicializaVariaveisLocais()
        {
            apoliceAutoComSeguroResidencial = "";
            modalidadePropostaSeguro = "";
        }

        /// <summary>
        /// Fills the inherited insured-person fields from the row and registers each non-empty
        /// e-mail address and phone number as a contact before calling Insere_Cliente_DataTable.
        /// Any exception is logged through registrarErro and turned into false.
        /// </summary>
        private bool pegaDadosSegurado(string[] linhaEmColunas)
        {
            try
            {
                nome = linhaEmColunas[IPROPN];
                // When the column holds neither FISICA nor JURIDICA after trimming and
                // upper-casing, tipo keeps whatever value it already had.
                if (linhaEmColunas[RPSSOA_PROPN].Trim().ToUpper().Equals("FISICA")) tipo = "F";
                else if (linhaEmColunas[RPSSOA_PROPN].Trim().ToUpper().Equals("JURIDICA")) tipo = "J";
                // Passing true makes the "0,00" placeholder throw, so a row without a CPF/CNPJ
                // fails this step. Otherwise any ",00" substring is removed.
                cpf_cnpj = validarDado_ImpPropBradesco(linhaEmColunas[NCPF_CGC_PROPN], NCPF_CGC_PROPN, true);
                // validarData_ImpPropBradesco trims the value through its ref parameter and
                // returns it. A dummy 1900 date becomes "", and an unparsable date throws, which
                // fails this step.
                dtnascimento = linhaEmColunas[DNASC_PROPN].Trim();
                dtnascimento = validarData_ImpPropBradesco(ref dtnascimento, DNASC_PROPN);
                // Any value other than MASCULINO or FEMININO, blank included, maps to "N".
                if (linhaEmColunas[RSEXO_PROPN].Trim().ToUpper().Equals("MASCULINO")) sexo = "M";
                else if (linhaEmColunas[RSEXO_PROPN].Trim().ToUpper().Equals("FEMININO")) sexo = "F";
                else sexo = "N";
                // The civil status is always set to the NAOINFORMADO constant, whatever the file
                // holds in REST_CVIL_PROPN.
                estadocivil = Meldarel.Lib.Constantes.CWB.NAOINFORMADO;

                email = linhaEmColunas[REMAIL_SEGRD].Trim();
                // A blank e-mail column adds no e-mail contact.
                if (!email.Equals("")) Insere_Contato_Cliente_DataTable(Meldarel.Lib.Constantes.CWB.formaContatoWB_EMAIL, email);

                // Each phone is built as "(DDD)" followed by the number. The "0,00" placeholder in
                // the DDD column returns "", and in that case no contact is added for that phone.
                tel = validarDado_ImpPropBradesco(linhaEmColunas[NDDD_FONE_RESID], NDDD_FONE_RESID);
                if (!tel.Equals(""))
                {
                    tel = "(" + tel + ")";
                    tel += validarDado_ImpPropBradesco(linhaEmColunas[NFONE_RESID], NFONE_RESID);
                    // tel already starts with the bracketed DDD here, so this check passes
                    // whenever a DDD was present, even if the number column is empty.
                    if (!tel.Equals("")) Insere_Contato_Cliente_DataTable(Meldarel.Lib.Constantes.CWB.FORMACONTATOWB_TELRESID, tel);
                }
                else tel = "";

                tel = validarDado_ImpPropBradesco(linhaEmColunas[NDDD_FONE_COML], NDDD_FONE_COML);
                if (!tel.Equals(""))
                {
                    tel = "(" + tel + ")";
                    tel += validarDado_ImpPropBradesco(linhaEmColunas[NFONE_COML], NFONE_COML);
                    if (!tel.Equals("")) Insere_Contato_Cliente_DataTable(Meldarel.Lib.Constantes.CWB.FORMACONTATOWB_TELCOM, tel);
                }
                else tel = "";

                // The mobile phone keeps the DDD and the number in separate fields, celddd and
                // cel. The number is appended to cel, and the two are joined only when the contact
                // is inserted.
                celddd = validarDado_ImpPropBradesco(linhaEmColunas[NDDD_FONE_CLULR], NDDD_FONE_CLULR);
                if (!celddd.Equals(""))
                {
                    celddd = "(" + celddd + ")";
                    cel += validarDado_ImpPropBradesco(linhaEmColunas[NFONE_CLULR], NFONE_CLULR);
                    // The mobile phone is inserted with the FORMACONTATOWB_TELCOM form, the same
                    // form used for the commercial phone above.
                    if (!cel.Equals("")) Insere_Contato_Cliente_DataTable(Meldarel.Lib.Constantes.CWB.FORMACONTATOWB_TELCOM, celddd + cel);
                }
                else celddd = "";

                tel = validarDado_ImpPropBradesco(linhaEmColunas[NDDD_FONE_CNTAT], NDDD_FONE_CNTAT);
                if (!tel.Equals(""))
                {
                    tel = "(" + tel + ")";
                    tel += validarDado_ImpPropBradesco(linhaEmColunas[NFONE_CNTAT], NFONE_CNTAT);
                    // The contact phone is the only phone that passes a third argument, the
                    // trimmed contact-person name from IPSSOA_CNTAT.
                    if (!tel.Equals(""))
                        Insere_Contato_Cliente_DataTable(Meldarel.Lib.Constantes.CWB.FORMACONTATOWB_TELRESID_1, tel, linhaEmColunas[IPSSOA_CNTAT].Trim());
                }
                else tel = "";

                endereco = linhaEmColunas[IENDER_COBR].Trim();
                bairro = linhaEmColunas[IBAIRO_COBR].Trim();
                cidade = linhaEmColunas[IMUN_COBR].Trim();
                uf = linhaEmColunas[CEST_COBR].Trim();
                // The postcode goes through validarDado_ImpPropBradesco, so the "0,00" placeholder
                // becomes "" and any ",00" substring is removed.
                cep = validarDado_ImpPropBradesco(linhaEmColunas[NCEP_COBR], NCEP_COBR);

                // Insere_Cliente_DataTable reads the fields set above, so every one of them must
                // be assigned before this call.
                if (!Insere_Cliente_DataTable()) return false;
            }
            catch (Exception Exc)
            {
                // The message from the failing column, such as a bad date or a missing CPF, is
                // appended to the fixed prefix.
                registrarErro(dsDataset, "Erro ao ler os dados do segurado: " + Exc.Message, "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds the policy header for the row: proposal number, dates, modality, premiums, IOF,
        /// commission, installment count and payment form. It then loads the installments and notes
        /// and inserts the policy. It returns false for endorsements and for any logged error.
        /// </summary>
        private bool pegaDadosCapaApolice(string[] linhaEmColunas)
        {
            try
            {
                // Passing true makes the "0,00" placeholder throw, so the proposal number is
                // required.
                apoe_num_seg = validarDado_ImpPropBradesco(linhaEmColunas[CNRO_PPSTA_CRRTR], CNRO_PPSTA_CRRTR, true);
                apoe_dt_envio = linhaEmColunas[DEFTVC_PPSTA];
                apoe_dt_envio = validarData_ImpPropBradesco(ref apoe_dt_envio, DEFTVC_PPSTA);
                modalidadePropostaSeguro = linhaEmColunas[RMODLD_PPSTA_AUTO];
                // The modality must be one of the three expected strings, compared after
                // upper-casing. Anything else, blank included, throws, and the error is logged
                // below.
                if (!modalidadePropostaSeguro.ToUpper().Equals(MODALIDADE_PROPOSTA_SEGURO_BRADESCO_SEGURONOVO) &&
                    !modalidadePropostaSeguro.ToUpper().Equals(MODALIDADE_PROPOSTA_SEGURO_BRADESCO_ENDOSSO) &&
                    !modalidadePropostaSeguro.ToUpper().Equals(MODALIDADE_PROPOSTA_SEGURO_BRADESCO_RENOVACAO))
                    throw new Exception("Modalidade da Propsta de Seguro (\"RMODLD_PPSTA_AUTO\") inesperada.");
                // Endorsements are counted in both inherited counters and the row stops here
                // without an error. The insured person inserted by pegaDadosSegurado stays in
                // place.
                if (modalidadePropostaSeguro.ToUpper().Equals(MODALIDADE_PROPOSTA_SEGURO_BRADESCO_ENDOSSO)) {
                    _NaoSaoPropostasAuto++;
                    _SaoEndossos++;
                    return false; 
                }
                if (modalidadePropostaSeguro.ToUpper().Equals(MODALIDADE_PROPOSTA_SEGURO_BRADESCO_RENOVACAO))
                    apoe_renovacao = "S";
                else apoe_renovacao = "N";
                apoe_vigencia_desde = linhaEmColunas[DINIC_VGCIA];
                // Passing true makes a dummy 1900 date throw, so both coverage-period dates are
                // required.
                apoe_vigencia_desde = validarData_ImpPropBradesco(ref apoe_vigencia_desde, DINIC_VGCIA, true);
                apoe_vigencia_ate = linhaEmColunas[DFIM_VGCIA];
                apoe_vigencia_ate = validarData_ImpPropBradesco(ref apoe_vigencia_ate, DFIM_VGCIA, true);
                apoliceAutoComSeguroResidencial = linhaEmColunas[CIND_SEGUR_RESID];
                // These three values are parsed with double.Parse under the current culture. A
                // blank or non-numeric cell throws, and the error is logged below.
                apoe_premio_total_orig = Double.Parse(linhaEmColunas[VTOT_PRMIO_SEGUR].Trim());
                valor_iof = Double.Parse(linhaEmColunas[VPRMIO_IOF].Trim());
                apoe_adicfrac_valor_orig = Double.Parse(linhaEmColunas[VADCIO_FRCTO].Trim());
                // For example, a total of 1073.80 with 73.80 IOF and 0 installment surcharge gives
                // a net premium of 1000.00.
                apoe_premio_liquido_orig =  apoe_premio_total_orig - valor_iof - apoe_adicfrac_valor_orig;
                // Guards the division below against a zero denominator, which happens when the
                // total premium equals the IOF.
                if (apoe_premio_total_orig - valor_iof == 0) throw new Exception("Não foi possível calcular o percentual de IOF.");
                // Computes IOF as a percentage of the total minus the IOF. For example, 73.80 *
                // 100 / (1073.80 - 73.80) = 7.38, which is then rounded to two decimals.
                perc_iof = valor_iof * 100 / (apoe_premio_total_orig - valor_iof);
                perc_iof = Math.Round(perc_iof, 2);
                comcorperc_perc_comissao = Double.Parse(linhaEmColunas[PCOMIS_AUTO].Trim());
                // "0,00" maps to "0", which gives tparc = 1. "3,00" becomes "3" after ",00" is
                // removed, which gives tparc = 4. A value such as "3,50" keeps its comma,
                // Int32.Parse throws, and the row fails here.
                tparc = Int32.Parse(validarDado_ImpPropBradesco(linhaEmColunas[QPREST_RSTTE], QPREST_RSTTE, false, true, "0")) + 1;
                // Each row describes a single item, so the item count is always 1.
                tot_itens = "1";
                // The first indicator that is exactly "S" decides the payment form, in the order
                // CCB, cash, booklet, debit. If all four are "N" the form is "N". Any other mix,
                // such as a blank cell, leaves apoe_forma_pagto unchanged.
                if (linhaEmColunas[CIND_CCB].Equals("S")) apoe_forma_pagto = "B";
                else if (linhaEmColunas[CIND_PGTO_VISTA].Equals("S")) apoe_forma_pagto = "D";
                else if (linhaEmColunas[CIND_CARNE].Equals("S")) apoe_forma_pagto = "B";
                else if (linhaEmColunas[CIND_DEB].Equals("S")) apoe_forma_pagto = "A";
                else if (linhaEmColunas[CIND_CCB].Equals("N") &&
                         linhaEmColunas[CIND_PGTO_VISTA].Equals("N") &&
                         linhaEmColunas[CIND_CARNE].Equals("N") &&
                         linhaEmColunas[CIND_DEB].Equals("N")) apoe_forma_pagto = "N";

                // pegaDadosParcelas runs only when pegaDadosParcelasTodas returns false, so it
                // acts as the fallback when the full installment schedule cannot be built. The row
                // fails only if both return false.
                if (!pegaDadosParcelasTodas(linhaEmColunas) && !pegaDadosParcelas(linhaEmColunas)) return false;
                if (!pegaDadosOpcionais(linhaEmColunas)) return false;
                // Insere_Apolice_Dataset relies on the header fields, the installments and
                // apoe_obs, so it has to run after the two loaders above.
                if (!Insere_Apolice_Dataset()) return false;
            }
            catch (Exception Exc)
            {
                // This also catches exceptions rethrown by pegaDadosParcelasTodas, for example
                // when a due-date column is out of range.
                registrarErro(dsDataset, "Erro ao ler os dados da Capa da Apólice: " + Exc.Message, "");
                return false;
            }

            return true;
        }


        /// <summary>
        /// Tries to add one installment row per installment, 1 to tparc, using that installment's
        /// own due-date column. The first installment takes the VPRIM_PREST_APOLC value and later
        /// ones take VDMAIS_PREST. If any installment fails, it clears dtParcelas and returns
        /// false, and the caller falls back to pegaDadosParcelas.
        /// </summary>
        private bool pegaDadosParcelasTodas(string[] linhaEmColunas)
        {
            try
            {
                bool sucesso = true;
                // Counts how many installments were added, so a loop that stops early can be
                // detected after it ends.
                int totalParcelasProcessadas = 0; 
                DateTime dataConvertida = new DateTime();

                /////////////////////////////////////////
                //  PRIMEIRO INICIALIZAR "dataConvertida".

                for (int i = 1; i <= tparc; i++)
                {
                    apoepar_num_parcela = i;

                    // Installment numbers above 12 match no case, so apoepar_dt_venc keeps the
                    // date set in the previous pass.
                    switch (apoepar_num_parcela) {
                        case 1: apoepar_dt_venc = linhaEmColunas[DT_VENCTO_PARC_1]; break;
                        case 2: apoepar_dt_venc = linhaEmColunas[DT_VENCTO_PARC_2]; break;
                        case 3: apoepar_dt_venc = linhaEmColunas[DT_VENCTO_PARC_3]; break;
                        case 4: apoepar_dt_venc = linhaEmColunas[DT_VENCTO_PARC_4]; break;
                        case 5: apoepar_dt_venc = linhaEmColunas[DT_VENCTO_PARC_5]; break;
                        case 6: apoepar_dt_venc = linhaEmColunas[DT_VENCTO_PARC_6]; break;
                        case 7: apoepar_dt_venc = linhaEmColunas[DT_VENCTO_PARC_7]; break;
                        case 8: apoepar_dt_venc = linhaEmColunas[DT_VENCTO_PARC_8]; break;
                        case 9: apoepar_dt_venc = linhaEmColunas[DT_VENCTO_PARC_9]; break;
                        case 10: apoepar_dt_venc = linhaEmColunas[DT_VENCTO_PARC_10]; break;
                        case 11: apoepar_dt_venc = linhaEmColunas[DT_VENCTO_PARC_11]; break;
                        case 12: apoepar_dt_venc = linhaEmColunas[DT_VENCTO_PARC_12]; break;
                    }

                    // The first installment must have a parseable value. Every installment needs a
                    // date in exact dd/MM/yyyy form that is not the default DateTime, and a
                    // non-zero value. For later installments the value checked here is the one
                    // left by the previous pass, because the new value is read only after this
                    // check.
                    if ((i == 1 && !Double.TryParse(linhaEmColunas[VPRIM_PREST_APOLC].Trim(), out apoepar_valor)) || 
                         !DateTime.TryParseExact(apoepar_dt_venc, "dd/MM/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out dataConvertida) || 
                         dataConvertida.ToShortDateString() == "01/01/0001" || apoepar_valor == 0D)
                    {
                        // One bad installment rejects the whole schedule. Rows already added are
                        // removed in the cleanup below.
                        sucesso = false;
                        break;
                    }
                    // If VDMAIS_PREST does not parse, the later installments fall back to the
                    // first installment's value. For example, VPRIM "250,00" with a blank VDMAIS
                    // gives 250 for every installment, while VDMAIS "200,00" gives 250 for the
                    // first and 200 for the rest.
                    if (i != 1 && !Double.TryParse(linhaEmColunas[VDMAIS_PREST].Trim(), out apoepar_valor))
                        apoepar_valor = Convert.ToDouble(linhaEmColunas[VPRIM_PREST_APOLC].Trim());
                    Inclui_Parcelas_Dataset(apoepar_num_parcela, apoepar_dt_venc, apoepar_valor);
                    totalParcelasProcessadas++;
                }
                
                // Covers a loop that breaks before reaching tparc, so that a partial schedule is
                // never kept.
                if (tparc > totalParcelasProcessadas) { sucesso = false;  }
                if (!sucesso)
                {
                    // Rows already added by Inclui_Parcelas_Dataset are removed, so the fallback
                    // in pegaDadosParcelas starts from an empty table.
                    Esvazia_Datatable(dsDataset.Tables["dtParcelas"]);
                    return false;
                }
                
                return true;
            }
            catch(Exception xc)
            {
                // Any exception, including an index or conversion failure, is rethrown with this
                // method named in the message. pegaDadosCapaApolice then logs it and fails the
                // row.
                throw new Exception("Não foi possível ler os dados. Erro no método pegaDadosParcelasTodas(). " + xc.Message);
            }
        }

        /// <summary>
        /// This is the fallback when the full schedule fails. It sets only the inherited first- and
        /// second-installment date and value fields and adds no installment rows itself. Errors are
        /// logged and turned into false.
        /// </summary>
        private bool pegaDadosParcelas(string[] linhaEmColunas)
        {
            try
            {
                apoepar_dt_primeira = linhaEmColunas[DT_VENCTO_PARC_1];
                try
                {
                    // Passing true makes a dummy or invalid first due date throw, which is caught
                    // here so the coverage-period start date is used instead.
                    apoepar_dt_primeira = validarData_ImpPropBradesco(ref apoepar_dt_primeira, DT_VENCTO_PARC_1, true);
                }
                catch
                {
                    apoepar_dt_primeira = apoe_vigencia_desde;
                }
                apoepar_dt_venc = apoepar_dt_primeira;

                // This value is required. A blank or non-numeric cell throws, and the error is
                // logged below.
                apoepar_valor_pri = double.Parse(linhaEmColunas[VPRIM_PREST_APOLC].Trim());

                // Second-installment fields are set only when there is more than one installment.
                if (tparc > 1)
                {
                    apoepar_dt_segunda = linhaEmColunas[DT_VENCTO_PARC_2];
                    try
                    {
                        // Passing false returns "" for a dummy 1900 date instead of throwing, so
                        // the fallback below applies only to dates that do not parse.
                        apoepar_dt_segunda = validarData_ImpPropBradesco(ref apoepar_dt_segunda, DT_VENCTO_PARC_2, false);
                    }
                    catch
                    {
                        // Uses the first due date plus one month. DateTime.Parse uses the current
                        // culture, and the result is formatted back as dd/MM/yyyy.
                        apoepar_dt_segunda = DateTime.Parse(apoepar_dt_primeira).AddMonths(1).ToString("dd/MM/yyyy");
                    }

                    // A blank VDMAIS_PREST falls back to the first installment's value. A
                    // non-blank value that does not parse throws instead.
                    if (linhaEmColunas[VDMAIS_PREST].Trim() != "")
                        apoepar_valor_segunda = double.Parse(linhaEmColunas[VDMAIS_PREST].Trim());
                    else
                        apoepar_valor_segunda = double.Parse(linhaEmColunas[VPRIM_PREST_APOLC].Trim());
                }
            }
            catch (Exception Exc)
            {
                registrarErro(dsDataset, "Erro ao ler os dados da parcela: " + Exc.Message, "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Fills the inherited item fields from the vehicle and renewal columns, then loads the
        /// coverages and inserts the item, template and complement records in that order. Any
        /// failure is logged and returns false.
        /// </summary>
        private bool pegaDadosItemApolice(string[] linhaEmColunas)
        {
            try
            {
                // Passing false means the "0,00" placeholder returns "" instead of throwing, so
                // the previous insurer and previous policy number may be blank.
                apoeitcom_seguradora_ant = validarDado_ImpPropBradesco(linhaEmColunas[CCIA_RENOV], CCIA_RENOV, false);
                apoeitcom_num_apolice_ant = validarDado_ImpPropBradesco(linhaEmColunas[NAPOLC_RENOV], NAPOLC_RENOV, false);
                Apolice_Anterior = apoeitcom_num_apolice_ant;
                // Marks the row as a renewal when no modality was recorded but both a previous
                // insurer and a previous policy number are present.
                if (modalidadePropostaSeguro.Trim().Equals("") && !apoeitcom_seguradora_ant.Trim().Equals("") && !apoeitcom_num_apolice_ant.Trim().Equals(""))
                {
                    modalidadePropostaSeguro = MODALIDADE_PROPOSTA_SEGURO_BRADESCO_RENOVACAO;
                    apoe_renovacao = "S";
                }

                apoeit_cod_identificacao = linhaEmColunas[CIDTFD_APOLC];

                campo1 = linhaEmColunas[IFABRT];
                // A non-empty FIPE code is normalised by CTabelaFipe.formatarCodigoFIPE before it
                // is used in the brand lookup.
                campo16 = validarDado_ImpPropBradesco(linhaEmColunas[CFIPE_VEIC_SEGRD], CFIPE_VEIC_SEGRD, false);
                if (!campo16.Equals("")) campo16 = Meldarel.Lib.CTabelaFipe.formatarCodigoFIPE(campo16);
                campo7 = validarDado_ImpPropBradesco(linhaEmColunas[NANO_MOD_VEIC], NANO_MOD_VEIC, false);
                modelo = linhaEmColunas[RVEIC_SEGRD];
                // The brand is looked up only when the manufacturer column is blank and a FIPE
                // code exists. The model year from campo7 is passed along with the code.
                if (campo1.Trim().Equals("") && !campo16.Trim().Equals(""))
                {
                    try
                    {
                        // Makes at most 5 attempts and stops as soon as marca is non-empty,
                        // waiting 5 seconds before each retry. The worst case adds 20 seconds of
                        // sleep on this thread, and if marca already holds a value no call is
                        // made.
                        for (int i = 1; marca.Equals("") && i <= 5; i++)
                        {
                            if (i > 1) System.Threading.Thread.Sleep(5000);
                            marca = Meldarel.Lib.CTabelaFipe.consultarMARCA_TabelaFIPE_API_APPSOFT(campo16, campo7);
                        }
                    }
                    catch
                    {
                    }
                }
                campo2 = linhaEmColunas[RVEIC_SEGRD];
                campo5 = linhaEmColunas[CPLACA_VEIC];
                campo10 = linhaEmColunas[CCHASI_VEIC];
                campo6 = validarDado_ImpPropBradesco(linhaEmColunas[NANO_FABRI_VEIC], NANO_FABRI_VEIC, false);
                campo4 = validarDado_ImpPropBradesco(linhaEmColunas[QPORTA_VEIC], QPORTA_VEIC, false);
                // A tracker is flagged only when both anti-theft columns are non-blank and neither
                // is "0".
                FlagPossuiRastreador = !linhaEmColunas[CANTI_FURTO_VEIC].Trim().ToUpper().Equals("0") &&
                                       !linhaEmColunas[CANTI_FURTO_VEIC].Trim().ToUpper().Equals("") &&
                                       !linhaEmColunas[RANTI_FURTO_VEIC].Trim().ToUpper().Equals("0") &&
                                       !linhaEmColunas[RANTI_FURTO_VEIC].Trim().ToUpper().Equals("");
                tipo_franq = linhaEmColunas[RTPO_FRANQ].Trim().ToUpper();
                // The coverage type is always COMPREENSIVA, whatever the file contains.
                tipo_cobert = "COMPREENSIVA";

                // Coverages are loaded before Insere_Item_Dataset, which follows the order noted
                // in the file overview.
                if (!pegaDadosCoberturas(linhaSeparadaEmColunas)) return false;
                if (!Insere_Item_Dataset()) return false;
                if (!Insere_Template_Dataset()) return false;
                if (!Insere_Complemento_Dataset()) return false;
            }
            catch (Exception Exc)
            {
                registrarErro(dsDataset, "Erro ao ler os dados do Item: " + Exc.Message, "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds a generic coverage that carries the whole net premium and then one coverage for
        /// each optional guarantee whose premium column is above zero. Each of these carries only
        /// its insured amount and deductible, with a zero premium. Every column read uses
        /// double.Parse, so one blank or non-numeric cell fails the whole step and it returns
        /// false.
        /// </summary>
        private bool pegaDadosCoberturas(string[] linhaEmColunas)
        {
            try
            {
                double valorPremioCobertura = 0;
                double valorFranquiaCobertura = 0;
                double valorIS_LMICobertura = 0;

                // Only this entry passes a premium, so the premium handed to
                // Incrementa_Totais_Item over all calls equals apoe_premio_liquido_orig. For
                // example, a net premium of 1000 with a hull premium above zero gives 1000 here
                // and 0 for the hull entry.
                Inclui_Coberturas_Dataset(Meldarel.Lib.Constantes.CWB.CODIGOWB_COBERTURA_OUTROS_GENERICO,
                                          Meldarel.Lib.Constantes.CWB.DESCRICAO_WB_COBERTURA_OUTROS_GENERICO,
                                          Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                          Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                          valorIS_LMICobertura,
                                          apoe_premio_liquido_orig,
                                          valorFranquiaCobertura, "", 0.0, 0, false);
                Incrementa_Totais_Item(apoe_premio_liquido_orig, valorFranquiaCobertura, valorIS_LMICobertura);

                // The column premium only decides whether the hull coverage is added. The value
                // recorded for the coverage is the insured amount and deductible read below.
                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_CASCO].Trim());
                if (valorPremioCobertura > 0)
                {
                    valorFranquiaCobertura = double.Parse(linhaEmColunas[VFRANQ_CASCO].Trim());
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VIS_CASCO].Trim());
                    // Hull, personal-accident death and disability use named CWB coverage codes.
                    // The other guarantees pass -1 together with a description.
                    Inclui_Coberturas_Dataset(Meldarel.Lib.Constantes.CWB.CODIGOWB_COBERTURA_CASCO_VALOR_MERCADO,
                                              "COBERTURA TEM QUE EXISTIR",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura, "", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_EQPMT].Trim());
                if (valorPremioCobertura > 0)
                {
                    valorFranquiaCobertura = double.Parse(linhaEmColunas[VFRANQ_EQPMT].Trim());
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VIS_EQPMT].Trim());
                    // The guarantees are checked in a fixed order, and each block reassigns
                    // valorFranquiaCobertura and valorIS_LMICobertura before use, so no values
                    // carry over between blocks.
                    Inclui_Coberturas_Dataset(-1,
                                              "EQUIPAMENTOS",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura, "", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_ACESS].Trim());
                if (valorPremioCobertura > 0)
                {
                    // Only hull, equipment, body, gas kit and glass read a deductible from the
                    // file. The other guarantees always pass zero.
                    valorFranquiaCobertura = 0;
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VIS_ACESS].Trim());
                    Inclui_Coberturas_Dataset(-1,
                                              "ACESSÓRIOS",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura, "", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_CRRIA].Trim());
                if (valorPremioCobertura > 0)
                {
                    valorFranquiaCobertura = double.Parse(linhaEmColunas[VFRANQ_CRRIA].Trim());
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VIS_CRRIA].Trim());
                    Inclui_Coberturas_Dataset(-1,
                                              "CARROCERIA",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura, "", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_DESP_EXTRA].Trim());
                if (valorPremioCobertura > 0)
                {
                    valorFranquiaCobertura = 0;
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VDESP_EXTRA].Trim());
                    Inclui_Coberturas_Dataset(-1,
                                              "DESPESA EXTRA",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura, "", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                // The VPRMIO_DIA premium column gates this coverage, whose insured amount comes
                // from VDIA_VEIC_PARD.
                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_DIA].Trim());
                if (valorPremioCobertura > 0)
                {
                    valorFranquiaCobertura = 0;
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VDIA_VEIC_PARD].Trim());
                    Inclui_Coberturas_Dataset(-1,
                                              "PERDA DE RENDA",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura, "", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_BLGEM].Trim());
                if (valorPremioCobertura > 0)
                {
                    valorFranquiaCobertura = 0;
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VLMI_BLGEM].Trim());
                    Inclui_Coberturas_Dataset(-1,
                                              "BLINDAGEM",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura, "", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_GARNT_UNIC].Trim());
                if (valorPremioCobertura > 0)
                {
                    valorFranquiaCobertura = 0;
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VIS_GARNT_UNIC].Trim());
                    Inclui_Coberturas_Dataset(-1,
                                              "GARANTIA ÚNICA",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura, "", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_DANO_MATRL].Trim());
                if (valorPremioCobertura > 0)
                {
                    valorFranquiaCobertura = 0;
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VRCF_DANO_MATRL].Trim());
                    Inclui_Coberturas_Dataset(-1,
                                              "DANOS MATERIAIS",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura, "", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_DANO_CRPAL].Trim());
                if (valorPremioCobertura > 0)
                {
                    valorFranquiaCobertura = 0;
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VRCF_DANO_PSSOA].Trim());
                    Inclui_Coberturas_Dataset(-1,
                                              "DANOS CORPORAIS",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura, "", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_DANO_MORAIS].Trim());
                if (valorPremioCobertura > 0)
                {
                    valorFranquiaCobertura = 0;
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VDANO_MORAIS].Trim());
                    Inclui_Coberturas_Dataset(-1,
                                              "DANOS_MORAIS",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura, "", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_APP_MORTE].Trim());
                if (valorPremioCobertura > 0)
                {
                    valorFranquiaCobertura = 0;
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VIS_APP_MORTE].Trim());
                    Inclui_Coberturas_Dataset(Meldarel.Lib.Constantes.CWB.CODIGOWB_COBERTURA_APP_MORTE,
                                              "COBERTURA TEM QUE EXISTIR",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura, "", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_APP_INVAL].Trim());
                if (valorPremioCobertura > 0)
                {
                    valorFranquiaCobertura = 0;
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VIS_APP_INVAL].Trim());
                    Inclui_Coberturas_Dataset(Meldarel.Lib.Constantes.CWB.CODIGOWB_COBERTURA_APP_INVALIDEZ,
                                              "COBERTURA TEM QUE EXISTIR",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura, "", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                valorPremioCobertura = double.Parse(linhaEmColunas[VPRMIO_KIT_GAS].Trim());
                if (valorPremioCobertura > 0)
                {
                    valorFranquiaCobertura = double.Parse(linhaEmColunas[VFRANQ_KIT_GAS].Trim());
                    valorIS_LMICobertura = double.Parse(linhaEmColunas[VLMI_KIT_GAS].Trim());
                    Inclui_Coberturas_Dataset(-1,
                                              "KIT GAS",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura,"", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

                // Glass is the only coverage decided by its deductible instead of a premium. It is
                // added whenever the deductible is non-zero, with zero premium and zero insured
                // amount.
                valorFranquiaCobertura = double.Parse(linhaEmColunas[VFRANQ_VIDRO].Trim());
                if (!valorFranquiaCobertura.Equals(0))
                {
                    valorPremioCobertura = 0;
                    valorIS_LMICobertura = 0;
                    Inclui_Coberturas_Dataset(-1, 
                                              "VIDRO",
                                              Meldarel.Lib.Constantes.CWB.TIPO_COBERTURA,
                                              Meldarel.Lib.Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                                              valorIS_LMICobertura,
                                              0.0,
                                              valorFranquiaCobertura,"", 0.0, 0, false);
                    Incrementa_Totais_Item(0.0, valorFranquiaCobertura, valorIS_LMICobertura);
                }

            }
            catch (Exception Exc)
            {
                registrarErro(dsDataset, "Erro ao ler os dados das Coberturas: " + Exc.Message, "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Builds apoe_obs by joining the ten ROPCNL text columns, each trimmed, with "\n". Blank
        /// columns still add their separator, so the result always has nine line breaks; for
        /// example, a single filled first column gives that text followed by nine "\n".
        /// </summary>
        private bool pegaDadosOpcionais(string[] linhaEmColunas)
        {
            try
            {
                // Conteúdo de alguns campos
                apoe_obs = linhaEmColunas[ROPCNL_VEIC_1].Trim();
                apoe_obs = apoe_obs + "\n" + linhaEmColunas[ROPCNL_VEIC_2].Trim();
                apoe_obs = apoe_obs + "\n" + linhaEmColunas[ROPCNL_VEIC_3].Trim();
                apoe_obs = apoe_obs + "\n" + linhaEmColunas[ROPCNL_VEIC_4].Trim();
                apoe_obs = apoe_obs + "\n" + linhaEmColunas[ROPCNL_VEIC_5].Trim();
                apoe_obs = apoe_obs + "\n" + linhaEmColunas[ROPCNL_VEIC_6].Trim();
                apoe_obs = apoe_obs + "\n" + linhaEmColunas[ROPCNL_VEIC_7].Trim();
                apoe_obs = apoe_obs + "\n" + linhaEmColunas[ROPCNL_VEIC_8].Trim();
                apoe_obs = apoe_obs + "\n" + linhaEmColunas[ROPCNL_VEIC_9].Trim();
                apoe_obs = apoe_obs + "\n" + linhaEmColunas[ROPCNL_VEIC_10].Trim();
            }
            catch (Exception Exc)
            {
                registrarErro(dsDataset, "Erro ao ler os dados dos Opcionais: " + Exc.Message, "");
                return false;
            }

            return true;
        }

        /// <summary>
        /// Closes the reader opened by abrirArquivo and returns an empty string. Calling it before
        /// abrirArquivo has set the reader would throw a NullReferenceException.
        /// </summary>
        protected override string fecharArquivo()
        {
            srAquivoProposta.Close();
            return "";
        }

        /// <summary>
        /// Overrides the base database update to report success immediately without doing any work.
        /// </summary>
        protected override bool AtualizaApolice_BD()
        {
            return true;
        }

        /// <summary>
        /// Trims data in place through the ref parameter, returns "" for the dummy 1900 date unless
        /// told to throw, and otherwise returns the trimmed text once DateTime.Parse accepts it
        /// under the current culture. Any failure is rethrown with the column number in the
        /// message.
        /// </summary>
        private string validarData_ImpPropBradesco(ref string data, int colunaArqPropBradesco, bool dispararExceção = false, bool retornarBrancoSeDataDummy1900_01_01 = true)
        {
            string localizacaoErro = "(coluna " + colunaArqPropBradesco + ")";

            try
            {
                data = data.Trim();
                // With dispararExceção false and retornarBrancoSeDataDummy1900_01_01 also false,
                // the dummy date is not treated specially and goes on to DateTime.Parse like any
                // other value.
                if (data.Trim().Equals("01/01/1900"))
                {
                    // This exception is thrown inside the try, so the catch below wraps it. The
                    // caller sees "Data inválida" followed by this message.
                    if (dispararExceção) throw new Exception("Data não informada " + localizacaoErro + ".");
                    else if (retornarBrancoSeDataDummy1900_01_01) return "";
                }

                // Tentar converter a data. Se não conseguir, ele vai disparar uma exceção.
                DateTime.Parse(data);

                return data;
            }
            catch(Exception xc)
            {
                // Every failure, including the deliberate one above and a null data argument, ends
                // up here with the column number attached.
                throw new Exception("Data inválida " + localizacaoErro + "! Erro: " + xc.Message);
            }
        }

        /// <summary>
        /// Trims a cell and handles the "0,00" placeholder, either throwing or returning
        /// dadoRetornadoSeDadoDummy0_00. When removerDummy_00 is true it strips every ",00"
        /// substring. For example, "12,00" becomes "12", and "10,005" becomes "105" because the
        /// removal is not limited to the end of the string.
        /// </summary>
        private string validarDado_ImpPropBradesco(string dado, int colunaArqPropBradesco, bool dispararExceção = false, bool removerDummy_00 = true, string dadoRetornadoSeDadoDummy0_00 = "")
        {
            try
            {
                dado = dado.Trim();
                if (dado.Trim().Equals("0,00"))
                {
                    // This exception is thrown inside the try, so the catch below replaces it, and
                    // callers receive only the generic message without the column number.
                    if (dispararExceção) throw new Exception("Data não informada (coluna " + colunaArqPropBradesco + ")");
                    return dadoRetornadoSeDadoDummy0_00;
                }
                if (removerDummy_00) dado = dado.Replace(",00", "");
                return dado;
            }
            catch
            {
                // Any failure, including a null dado, is reported with this fixed message and no
                // column number.
                throw new Exception("Dado inválido!");
            }
        }

    }
}
