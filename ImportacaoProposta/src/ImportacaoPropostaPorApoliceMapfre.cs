/*
 * Reads an insurer's fixed-width proposal text file, where the first two characters of each line
 * give a record code, and turns each proposal into base-class fields and dataset rows.
 * abrirArquivo counts the 01 records into totalPropostas and reopens the reader at the top. Each
 * later lerArquivo call then reads one proposal, sending every line through pegaDadosProposta to a
 * handler that slices fixed columns. A new proposal's 01 or the 10 trailer ends the proposal, and
 * verificaEGuarda then stores what was collected. File position carries over between calls through
 * the shared reader, linhaAnterior, linhaJaLida, the previous record code and the endorsement and
 * producer flags, so abrirArquivo must run first and fecharArquivo last.
 */
using System;
using System.IO;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

namespace ImportacaoProposta
{
    /// <summary>
    /// Overrides the open, read, update and close steps of ImportacaoProposta. Each record handler
    /// below writes into fields the base class declares, such as nome, tparc or
    /// apoe_premio_total_orig.
    /// </summary>
    public class ImportacaoPropostaPorApoliceMapfre : ImportacaoProposta
    {
        #region Declaração de Variáveis
        /// <summary>
        /// Opened twice by abrirArquivo, once to count and once to read. lerArquivo and
        /// pegaDadosCobertura advance it across calls, and fecharArquivo closes it.
        /// </summary>
        protected StreamReader srArquivoProposta;
        
        /// <summary>
        /// The line in hand: every handler reads its columns from here, and its first two
        /// characters pick the handler.
        /// </summary>
        private string _conteudo_linha_arquivo;
        
        /// <summary>
        /// Last phone number taken from a 09 record.
        /// </summary>
        private string vTel;
        /// <summary>
        /// Set by any handler that rejects the proposal. lerArquivo returns its negation, and
        /// verificaEGuarda does nothing while it is true.
        /// </summary>
        private bool nao_importar;
        /// <summary>
        /// Vehicle code from columns 53-64 of a 02 record.
        /// </summary>
        private string veiculo_codigo;

        /// <summary>
        /// Values of the coverage line being handled. The franchise value is reset to zero for each
        /// proposal and passed to every coverage insert.
        /// </summary>
        double item_cob_franquia;
        double item_cob_is;
        double item_cob_premio;

        /// <summary>
        /// When this is non-zero and valor_iof is zero, verificaEGuarda derives IOF from it. It is
        /// reset to zero for each proposal.
        /// </summary>
        double coeficiente_iof;

        /// <summary>
        /// Phone counters for 09 records: contTelRes counts only person type F, and contTelCom
        /// counts every phone found.
        /// </summary>
        private int contTelCom;
        private int contTelRes;
        /// <summary>
        /// Divisor applied to the amounts from 05 and 07 records, to coverage values, to the total
        /// premium and to the commission percentage.
        /// </summary>
        private int _casas_decimais;
        
        private int auxContadorParcelas;
        /// <summary>
        /// Set once pegaDadosCobertura reaches the first line after a run of 03 records. Only
        /// InicializaVariaisLocais clears it, so the coverage loop runs for the first run of 03
        /// lines in a proposal.
        /// </summary>
        bool LeuRegistroFinalizadorCobertura;
        /// <summary>
        /// Taken from columns 200-203 of the 01 record; the 02 handler copies it into
        /// apoeit_sequencial.
        /// </summary>
        private int _sequencial_veiculo;
        /// <summary>
        /// Both counters count lerArquivo calls since abrirArquivo. umaProposta is compared with
        /// qtdPropostaLida + 1, and numPropostasLidas == 1 marks the first proposal, the only one
        /// that reads the file's opening line itself.
        /// </summary>
        private int qtdPropostaLida;
        private int numPropostasLidas;

        /// <summary>
        /// The 01 line that ended the previous proposal. The next lerArquivo call starts from it,
        /// because the current line has been reset to empty.
        /// </summary>
        private string linhaAnterior;
        /// <summary>
        /// Counts the 01, 02 and 09 records and each run of 03 records handled for this proposal. A
        /// count of three or fewer rejects the proposal as too little data.
        /// </summary>
        private int contadorLinhasNecessarias;
        /// <summary>
        /// Numbers the unknown coverages within one proposal as OUTROS1, OUTROS2 and so on.
        /// </summary>
        private int contadorCoberturasOutros;


        /// <summary>
        /// Passes through the lerArquivo loop in this call. At 2 or less, the line in hand has not
        /// been handled yet, so lerArquivo does not read a new one.
        /// </summary>
        private int leuRegistro01;
        /// <summary>
        /// Set when the last 01 record was an endorsement. Together with the next flag, it makes
        /// the next lerArquivo call skip ahead to the next 01 or 10 line instead of handling the
        /// rejected proposal's remaining records.
        /// </summary>
        private bool ultimaEndosso;
        bool flagNaoEncontrouProdutorTipoCorretorCadastrado;
        /// <summary>
        /// Two-digit code of the line handled just before. A 01 line that follows a higher code
        /// marks the start of the next proposal. The starting value 00 keeps the file's first 01
        /// from counting as a boundary.
        /// </summary>
        private string _auxCodigoRegistroMapfreAnterior;

        /// <summary>
        /// Raw 07 lines for instalments 1 and 2, kept for the pegaDadosParcelas fallback.
        /// </summary>
        private string _linha_prim_parcela;
        private string _linha_seg_parcela;
        /// <summary>
        /// True while consecutive 07 lines are being read; lerArquivo checks it to notice when the
        /// run ends.
        /// </summary>
        private bool lendoParcelas;
        /// <summary>
        /// Valid instalments added to dtParcelas for this proposal. If this is below tparc when the
        /// 07 run ends, the fallback runs.
        /// </summary>
        private int parcelasArmazenadas;
        /// <summary>
        /// Set when pegaDadosCobertura has already read the line after the coverage run. lerArquivo
        /// then handles the held line instead of reading another, and clears the mark after that
        /// one check.
        /// </summary>
        private bool linhaJaLida;
        
        #endregion

        /// <summary>
        /// Resets per-proposal state at the start of each lerArquivo call. The fields that carry
        /// file position between proposals are left alone here: linhaAnterior, linhaJaLida, the
        /// skip flags, the previous code and the proposal counters.
        /// </summary>
        private void InicializaVariaisLocais()
        {
            // Emptying the line makes every proposal after the first resume from linhaAnterior in
            // lerArquivo.
            _conteudo_linha_arquivo = "";

            item_cob_franquia  = 0;
            item_cob_is        = 0;
            item_cob_premio    = 0;

            coeficiente_iof = 0;
            veiculo_codigo = null;

            // Default used until a 01 record overwrites it from columns 200-203.
            _sequencial_veiculo = 1;
            clausula_descricao = null;
            auxContadorParcelas = 0;
            leuRegistro01 = 0;
            _linha_prim_parcela = "";
            _linha_seg_parcela = "";
            lendoParcelas = false;
            parcelasArmazenadas = 0;


            apoeitcom_vistoria_data = "";

            apoe_desc_perc = 0;
            vTel = null;
            bi = 0;

            nao_importar = false;
            contTelCom = 0;
            contTelRes = 0;
            LeuRegistroFinalizadorCobertura = false;

            contadorLinhasNecessarias = 0;
            contadorCoberturasOutros = 0;
        }

        /// <summary>
        /// Construtor
        /// </summary>
        /// <param name="connectionString">Connection String</param>
        /// <param name="seguradora">Seguradora</param>
        /// <param name="ramo">Ramo</param>
        /// <param name="mascaraArquivo">Máscara para Importar os Arquivos TXT</param>
        /// <param name="MascaraArquivoPDF">Máscara para Importar os Arquivos PDF</param>
        /// <param name="UmaPropostaPorArquivo">Uma Proposta por Arquivo</param>
        public ImportacaoPropostaPorApoliceMapfre(String connectionString, CSeguradora seguradora, CRamo ramo, String mascaraArquivo, String MascaraArquivoPDF, Boolean UmaPropostaPorArquivo, bool ExcluirArquivo, bool criticaCancelada, string usuario, bool importarObservacao, bool importarInterno, bool atualizaDadosCliente = true) :
            base(connectionString, seguradora, ramo, mascaraArquivo, MascaraArquivoPDF, UmaPropostaPorArquivo = false, ExcluirArquivo, criticaCancelada, usuario, importarObservacao, importarInterno, atualizaDadosCliente)
        {
        }

        /// <summary>
        /// Abre o arquivo TXT proveniente de emissoras para importacao dos valores
        /// </summary>
        /// <param name="NomeArquivo">Nome do arquivo TXT</param>
        /// <returns>Retorna true se o arquivo foi aberto com sucesso. false em caso de erro.</returns>
        protected override bool abrirArquivo(string NomeArquivo)
        {
            // Any failure returns false, including an empty file, where the first ReadLine gives
            // null to Substring.
            try
            {
                // Counts every 01 line, endorsements included.
                totalPropostas = 0;
                // 00 keeps the first 01 line from being read as a proposal boundary, since 0 is
                // not greater than 1.
                _auxCodigoRegistroMapfreAnterior = "00";

                //Contando o numero de propostas
                srArquivoProposta = new StreamReader(NomeArquivo);
                _conteudo_linha_arquivo = srArquivoProposta.ReadLine();
                string codigoRegistro = _conteudo_linha_arquivo.Substring(0, 2);
                // Blank lines skip the Substring and keep their whitespace text, which matches no
                // code, so they are not counted.
                while (codigoRegistro != null)
                {
                    if (codigoRegistro == "01")
                    {
                        totalPropostas++;
                    }
                    codigoRegistro = srArquivoProposta.ReadLine();

                    if (codigoRegistro != null && codigoRegistro.Trim() == "")
                    {
                        continue;
                    }
                    
                    if (codigoRegistro != null)
                        codigoRegistro = codigoRegistro.Substring(0, 2);
                }
                srArquivoProposta.Close();
                // Reopened so that lerArquivo starts again from the first line.
                srArquivoProposta = new StreamReader(NomeArquivo);

                // Both counters restart, so the next lerArquivo call is treated as the first
                // proposal.
                qtdPropostaLida = 0;
                numPropostasLidas = 0;
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Lê o arquivo TXT e armazena em datatable
        /// </summary>
        /// <param name="NomeArq">nome do arquivo</param>
        /// <returns>Retorna true se o método executa com sucesso. False se vai abortar processo</returns>
        protected override bool lerArquivo(string NomeArq)
        {
            bool acabou;
            int umaProposta;

            // Reads one proposal per call. Each pass takes the line in hand, tracks 07 runs and
            // counts itself in leuRegistro01. It then ends the proposal on a boundary 01 or the 10
            // trailer, or sends the line through pegaDadosProposta. Returns false when the
            // proposal must not be imported.
            try
            {
                InicializaVariaisLocais();
                qtdPropostaLida++;
                acabou = false;
                nao_importar = false;
                // Counts the 01 lines met in this call. Starting it at 1 means that in the first
                // call (qtdPropostaLida 1), the second 01 met ends the proposal even when the code
                // before it is also 01.
                umaProposta = 1;

                numPropostasLidas++;

                while (!acabou)
                {
                    // After a rejected endorsement or a producer failure, the rest of that
                    // proposal is skipped, which needs a 01 or 10 line before the end of the file.
                    // While either flag is set, the 01 found is not treated as a boundary, so it
                    // is handled as this call's own 01 record.
                    if(ultimaEndosso || flagNaoEncontrouProdutorTipoCorretorCadastrado)
                    {
                        _conteudo_linha_arquivo = srArquivoProposta.ReadLine();
                        while (!_conteudo_linha_arquivo.Substring(0, 2).Equals("01") && !_conteudo_linha_arquivo.Substring(0, 2).Equals("10"))
                        {
                            _auxCodigoRegistroMapfreAnterior = _conteudo_linha_arquivo.Substring(0,2);
                            _conteudo_linha_arquivo = srArquivoProposta.ReadLine();
                        }
                    }
                    else
                    {
                        // Only the first proposal reads its opening line here; later ones start
                        // from linhaAnterior. A held look-ahead line is never overwritten.
                        if (numPropostasLidas == 1 && !linhaJaLida)
                        {
                            _conteudo_linha_arquivo = srArquivoProposta.ReadLine();
                        }

                        if ((_conteudo_linha_arquivo != "") && (_conteudo_linha_arquivo != null))
                        {
                            if (_conteudo_linha_arquivo.Substring(0, 2).Equals("07"))
                            {
                                lendoParcelas = true;
                            }

                            // The first non-07 line after a run of 07 lines closes the run. If
                            // fewer valid instalments were stored than tparc from the 01 record,
                            // the rows are dropped and rebuilt from the saved first and second
                            // instalment lines. For example, tparc 4 with 3 valid 07 lines
                            // triggers this fallback.
                            if (lendoParcelas && (!_conteudo_linha_arquivo.Substring(0, 2).Equals("07")))
                            {
                                lendoParcelas = false;
                                if (this.tparc > this.parcelasArmazenadas)
                                {
                                    Esvazia_Datatable(dsDataset.Tables["dtParcelas"]);
                                    pegaDadosParcelas();
                                }
                                parcelasArmazenadas = 0;
                            }
                        }
                        
                        //Linha anterior
                        //Por algum motivo que não sei explicar o arquivo da Mapfre termina com uma linha em branco (esse teste serve para isso)
                        if(_conteudo_linha_arquivo == null || _conteudo_linha_arquivo.Equals(""))
                        {
                            // In a later proposal, a blank or missing line is replaced by the 01
                            // line that ended the previous proposal. For the first proposal
                            // nothing is replaced.
                            if (numPropostasLidas > 1)
                            {
                                _conteudo_linha_arquivo = linhaAnterior;
                            }
                        }

                        // In later proposals this reads a new line only from the third pass on.
                        // Pass one handles the 01 from linhaAnterior, whose handler reads the next
                        // line itself, and pass two handles that line. A line starting with 01
                        // never causes a read here.
                        bool naoEhRegistro01 = !_conteudo_linha_arquivo.Substring(0, 2).Equals("01") && numPropostasLidas > 1;
                        if (naoEhRegistro01 && leuRegistro01 > 2 && !linhaJaLida)
                        {
                            _auxCodigoRegistroMapfreAnterior = _conteudo_linha_arquivo.Substring(0, 2);
                            _conteudo_linha_arquivo = srArquivoProposta.ReadLine();
                        }
                        // The look-ahead mark applies to one pass only.
                        linhaJaLida = false;
                    }
                    leuRegistro01++;

                    if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("01"))
                    {
                        // Operator precedence makes this (no skip flag and previous code above 01)
                        // or (umaProposta == qtdPropostaLida + 1). For example, a 01 after a 09
                        // line ends the current proposal: the line is kept in linhaAnterior for
                        // the next call, and the collected data is stored.
                        if (!ultimaEndosso && !flagNaoEncontrouProdutorTipoCorretorCadastrado && Int32.Parse(_auxCodigoRegistroMapfreAnterior) > Int32.Parse(_conteudo_linha_arquivo.Substring(0, 2)) || umaProposta == qtdPropostaLida + 1)
                        {
                            acabou = true;

                            // Three or fewer counted records, for example only 01, 02 and 09,
                            // reject the proposal with an error.
                            if (contadorLinhasNecessarias <= 3)
                            {
                                nao_importar = true;
                                base.registrarErro(DsDataset, "A quantidade de informações (registros úteis) no arquivo não é suficiente.", "");
                                return !nao_importar;
                            }
                            else
                            {
                                linhaAnterior = _conteudo_linha_arquivo;
                                verificaEGuarda();
                                // Setting 01 as the previous code stops the next call from
                                // treating its own starting line as a boundary, since 1 is not
                                // greater than 1.
                                _auxCodigoRegistroMapfreAnterior = "01";
                                return !nao_importar;
                            }                          
                        }

                        umaProposta++;
                    }

                    // A null line is treated as the 10 trailer.
                    if (_conteudo_linha_arquivo == null)
                    {
                        _conteudo_linha_arquivo = "10";
                    }

                    // Record codes must be numeric; otherwise Convert.ToInt32 throws and the catch
                    // rethrows.
                    int codigoRegistro = System.Convert.ToInt32(_conteudo_linha_arquivo.Substring(0, 2).Trim());
                    if (codigoRegistro == 10)
                    {
                        acabou = true;

                        // Set before the size check, so reaching the trailer marks the file as
                        // fully read even when this last proposal is rejected.
                        FlagLeituraCompletaArq = true;

                        if (contadorLinhasNecessarias <= 3)
                        {
                            nao_importar = true;
                            base.registrarErro(DsDataset, "A quantidade de informação dos arquivos não é suficiente", "");
                            return !nao_importar;
                        }
                        else
                        {
                            verificaEGuarda();
                            _auxCodigoRegistroMapfreAnterior = "10";
                        }
                    }
                    else
                    {
                        // A false result ends this call at once; only the 01 handler returns
                        // false, for an endorsement or a producer lookup failure. The flags set at
                        // that point make the next call skip that proposal's other lines.
                        if(!pegaDadosProposta())
                        {
                            nao_importar = true;
                            return !nao_importar;
                        }
                    }                    
                }
                FlagLeituraCompletaArq = true;
                return !nao_importar;
            }
            catch (Exception ex)
            {
                // Wraps any failure in a plain Exception that holds only the message.
                throw new Exception(ex.Message);
            }
        }

        //Use this if you want to skip until the last register (not important to client code) of a given proposta
        private void leArquivoAteAProximaLinha01ouFinalDoArquivo(StreamReader argSrArquivoDeImportacaoAlvavik, out string argConteudoDaLinha)
        {
            // Reads until a line starts with 01 or the file ends. linhaAnterior follows every
            // read, so it ends up holding that 01 line or null. A line shorter than two characters
            // makes Substring throw.
            do
            {
                argConteudoDaLinha = argSrArquivoDeImportacaoAlvavik.ReadLine();
                linhaAnterior = argConteudoDaLinha;
            } while (argConteudoDaLinha != null && !argConteudoDaLinha.Substring(0, 2).Equals("01"));
        }

        /// <summary>
        /// Pega os campos nas posições indicadas do arquivo TXT
        /// </summary>
        protected bool pegaDadosProposta()
        {
            // Sends the line in hand to a handler by its record code. Codes not listed here, such
            // as 04 or 06, are ignored and still count as success.
            try
            {
                //test if is "01"
                if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("01"))
                {
                    if (!pegaDadosFixos())
                    {
                        nao_importar = true;
                        return !nao_importar;
                    }

                    // In later proposals the 01 line comes from linhaAnterior on the first pass.
                    // So the next line is read here, and leuRegistro01 is moved to 2 so lerArquivo
                    // does not read again before that line is handled.
                    if (numPropostasLidas > 1 && leuRegistro01 == 1)
                    {
                        leuRegistro01 = 2;
                        _auxCodigoRegistroMapfreAnterior = _conteudo_linha_arquivo.Substring(0, 2);
                        _conteudo_linha_arquivo = srArquivoProposta.ReadLine();
                    }
                }
                else if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("02"))
                {
                    pegaDadosVeiculo();
                }
                else if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("03"))
                {
                    pegaDadosCobertura();
                }
                else if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("05"))
                {
                    // Commission discount from columns 35-42 of a 05 record.
                    this.apoe_desconto_comissao = (Convert.ToDouble((_conteudo_linha_arquivo.Substring(35, 8)).Trim()) / _casas_decimais); 
                }
                //PARCELAS
                else if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("07"))
                {
                    pegaDadosParcelasTodas();
                }
                //BANCO (beneficiário)
                else if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("08"))
                {
                    pegaDadoBeneficiario();
                }
                else if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("09"))
                {
                    pegaDadosSegurado();
                }

                return true;

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }

        /// <summary>
        /// Reads a 02 (vehicle) record, which must reach column 396 or Substring throws. It uses
        /// tot_itens from the 01 record, so the 01 record must be read first.
        /// </summary>
        protected void pegaDadosVeiculo()
        {
            contadorLinhasNecessarias++;

            apoeit_sequencial = _sequencial_veiculo;
            veiculo_codigo = _conteudo_linha_arquivo.Substring(53, 12).Trim();
            marca = _conteudo_linha_arquivo.Substring(379, 18).Trim();
            modelo = _conteudo_linha_arquivo.Substring(65, 20).Trim();
            campo3 = _conteudo_linha_arquivo.Substring(143, 30).Trim();
            campo5 = _conteudo_linha_arquivo.Substring(133, 10).Trim();
            campo6 = _conteudo_linha_arquivo.Substring(95, 4).Trim();
            campo7 = _conteudo_linha_arquivo.Substring(99, 4).Trim();
            campo10 = _conteudo_linha_arquivo.Substring(103, 30).Trim();
            tipo_franq = _conteudo_linha_arquivo.Substring(236, 2).Trim();
            // Leading spaces and zeros are removed before mapping, so "083" becomes "83" and then
            // "CASCO + RC". Codes not listed keep their numeric text.
            tipo_cobert = (_conteudo_linha_arquivo.Substring(50, 3).Trim()).TrimStart(' ', '0');
            switch (tipo_cobert)
            {
                case "81":
                    this.tipo_cobert = "SEM PERFIL";
                    break;
                case "82":
                    this.tipo_cobert = "COM PERFIL";
                    break;

                //CASCO + RC
                case "83":
                    this.tipo_cobert = "CASCO + RC";
                    break;

                //RC
                case "84":
                    this.tipo_cobert = "RC";
                    break;

                case "85":
                    this.tipo_cobert = "CASCO + RC";
                    break;
                case "86":
                    this.tipo_cobert = "RC";
                    break;
                case "100":
                    this.tipo_cobert = "CASCO + RC";
                    break;
                case "101":
                    this.tipo_cobert = "RC";
                    break;
            }
            apoeit_cod_identificacao = _conteudo_linha_arquivo.Substring(46, 2).Trim();
            apoeitcom_vistoria_num = _conteudo_linha_arquivo.Substring(342, 10).Trim();

            // A blank or non-numeric franchise type makes Convert.ToInt32 throw. Types other than
            // 11, 12 and 13 keep their two-digit text.
            int temptipo_franq = Convert.ToInt32(tipo_franq);
            switch (temptipo_franq)
            {
                case 11:
                    tipo_franq = "NORMAL";
                    break;
                case 12:
                    tipo_franq = "REDUZIDA";
                    break;
                case 13:
                    tipo_franq = "MAJORADA";
                    break;
            }

            // The chassis is copied only for single-item proposals, for example tot_itens "0001".
            if (Convert.ToInt32(tot_itens) == 1)
            {
                this.numero_chassi = campo10;
            }
            if (_conteudo_linha_arquivo.Substring(173, 1).Trim().ToUpper().Equals("S"))
            {
                this.campo13 = "SIM";
            }
            else
            {
                this.campo13 = "NÃO";
            }
        }

        /// <summary>
        /// Reads a 09 (insured) record: name, person type, document, birth date, marital status,
        /// address and first phone. The line must reach column 461.
        /// </summary>
        protected void pegaDadosSegurado()
        {
            contadorLinhasNecessarias++;

            nome = _conteudo_linha_arquivo.Substring(51, 30).Trim();
            string sobrenome = _conteudo_linha_arquivo.Substring(81, 30).Trim();
            // First name (columns 51-80) and surname (81-110) are joined; the final Trim drops the
            // space when the surname is blank.
            nome = nome + " " + sobrenome;
            nome = nome.Trim();
            this.cliente = nome;
            // A single character, so "1" gives F, "2" gives J and anything else gives N.
            tipo = _conteudo_linha_arquivo.Substring(32,1).Trim();
            if (tipo.Equals("01") || tipo.Equals("1"))
            {
                tipo = "F";
            }
            else
                if (tipo.Equals("02") || tipo.Equals("2"))
                {
                    tipo = "J";
                }
                else
                {
                    tipo = "N";
                }
            this.cpf_cnpj = (_conteudo_linha_arquivo.Substring(33,18)).TrimStart('0');
            cpf_cnpj.Replace("-", "");
            cpf_cnpj.Replace("/", "");
            sexo = _conteudo_linha_arquivo.Substring(460, 1);

            // The birth date is in ddMMyyyy form. All zeros, or a value that is not a valid date,
            // leaves it empty; otherwise it is rewritten in the current culture's short date form.
            dtnascimento = _conteudo_linha_arquivo.Substring(452, 8);
            try
            {
                if (dtnascimento != "00000000" && dtnascimento != "")
                {
                    int dia = Convert.ToInt32(dtnascimento.Substring(0, 2));
                    int mes = Convert.ToInt32(dtnascimento.Substring(2, 2));
                    int ano = Convert.ToInt32(dtnascimento.Substring(4, 4));
                    DateTime f = new DateTime(ano, mes, dia);
                    dtnascimento = f.ToShortDateString();
                }
                else
                {
                    dtnascimento = "";
                }


            }
            catch (Exception)
            {
                dtnascimento = "";
            }
            // A single character, so never empty. A blank or unknown letter maps to
            // CWB.NAOINFORMADO.
            estadocivil = _conteudo_linha_arquivo.Substring(461, 1);
            if (estadocivil != "")
            {
                switch (estadocivil.ToUpper())
                {
                    case "S":
                        estadocivil = CWB.SOLTEIRO;
                        break;
                    case "C":
                        estadocivil = CWB.CASADO;
                        break;
                    case "V":
                        estadocivil = CWB.VIUVO;
                        break;
                    case "D":
                        estadocivil = CWB.DIVORCIADO;
                        break;
                    default:
                        estadocivil = CWB.NAOINFORMADO;
                        break;
                }
            }
            else
            {
                estadocivil = "N";
            }
            this.endereco = _conteudo_linha_arquivo.Substring(111, 50).Trim();
            this.cidade = _conteudo_linha_arquivo.Substring(161, 30).Trim();
            this.cep = _conteudo_linha_arquivo.Substring(191, 8).Trim();
            this.bairro = _conteudo_linha_arquivo.Substring(224, 30).Trim();
            this.uf = _conteudo_linha_arquivo.Substring(254, 2).Trim();

            //TELEFONE 1
            if (_conteudo_linha_arquivo.Substring(256, 14).Trim() != "")
            {
                if (tipo.Equals("F"))
                {
                    contTelRes++;
                }
                else
                {
                    Insere_Contato_Cliente_DataTable("Tel. Com.", _conteudo_linha_arquivo.Substring(256, 14).Trim(), "");
                }
                contTelCom++;
                vTel = _conteudo_linha_arquivo.Substring(256, 14).Trim();
            }
            else
            {
                nao_importar = true;
            }
        }

        /// <summary>
        /// Pega as parcelas nas posições indicadas do arquivo TXT
        /// </summary>
        protected void pegaDadosParcelasTodas()
        {
            // Handles one 07 (instalment) record. A valid line is added to dtParcelas, and
            // instalments 1 and 2 are also saved for the fallback. An invalid line drops all
            // stored rows and rebuilds them from the saved lines instead.
            try
            {
                bool parcelasValidas = true;

                DateTime dataVencimentoParcela = new DateTime();
                //Chequar se é débito em conta corrente
                    switch (_conteudo_linha_arquivo.Substring(30, 2).Trim())
                    {
                    //Débito em conta corrente
                    case "DC":
                        apoe_forma_pagto = "A";
                        break;
                    case "DB":
                        apoe_forma_pagto = "A";
                        break;
                    case "TA":
                        apoe_forma_pagto = "A";
                        break;
                    case "BA":
                        apoe_forma_pagto = "B";
                        break;
                    }
                //verifica se tem dados bancários
                if((this.apoe_forma_pagto.Equals("A")) & !((_conteudo_linha_arquivo.Substring(453, 4)).Trim().Equals("")))
                    {
                        apoe_obs = "";
                        apoe_obs = apoe_obs + " Número do banco: " + _conteudo_linha_arquivo.Substring(453, 4).Trim();
                        apoe_obs = apoe_obs + " Número da agência: " + _conteudo_linha_arquivo.Substring(457, 4).Trim();
                        apoe_obs = apoe_obs + " Dígito da agência: " + _conteudo_linha_arquivo.Substring(461, 2).Trim();
                        apoe_obs = apoe_obs + " Número da conta corrente: " + _conteudo_linha_arquivo.Substring(463, 15).Trim();
                        apoe_obs = apoe_obs + " Dígito da conta corrente: " + _conteudo_linha_arquivo.Substring(478, 2).Trim();
                    }

                // The line is invalid when the number (columns 32-33), value (110-126) or due date
                // (34-41, ddMMyyyy) fails to parse, or when any of them is zero or the default
                // date. The value parse uses the current culture.
                if (
                    //If it is not possible to convert the variable into a number, it has a parctial value or incorrect date
                    (
                         !int.TryParse((_conteudo_linha_arquivo.Substring(32, 2)).Trim(), out apoepar_num_parcela)
                    || !Double.TryParse((_conteudo_linha_arquivo.Substring(110, 17).Trim()), out apoepar_valor)
                    || !DateTime.TryParseExact((_conteudo_linha_arquivo.Substring(34, 8)).Trim(), "ddMMyyyy", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out dataVencimentoParcela)
                    || dataVencimentoParcela.ToShortDateString() == "01/01/0001"
                    || apoepar_num_parcela == 0
                    || apoepar_valor == 0                        
                    )
                  )
                {
                    parcelasValidas = false;
                }
                else
                {
                    apoepar_dt_venc = dataVencimentoParcela.ToShortDateString();
                    apoepar_valor = (apoepar_valor / (double)_casas_decimais);

                    if (apoepar_num_parcela == 1)
                    {
                        _linha_prim_parcela = _conteudo_linha_arquivo;
                    }
                    else if (apoepar_num_parcela == 2)
                    {
                        _linha_seg_parcela = _conteudo_linha_arquivo;
                    }

                    Inclui_Parcelas_Dataset(apoepar_num_parcela, apoepar_dt_venc, apoepar_valor);
                    parcelasArmazenadas++;
                }
                    
                if(!parcelasValidas)
                {
                    Esvazia_Datatable(dsDataset.Tables["dtParcelas"]);
                    pegaDadosParcelas();
                }

            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível ler os dados. Erro no método pegaDadosParcelasTodas(). " + ex.Message);
            }
        }

        /// <summary>
        /// Takes the first and second instalment amounts and due dates from the saved lines. An
        /// empty saved line is skipped.
        /// </summary>
        protected void pegaDadosParcelas()
        {
            string qualParcelaSegunda = "";

            int pegando_qual_parcela = 0;

            while (pegando_qual_parcela < 2)
            {
                pegando_qual_parcela++;

                if (pegando_qual_parcela == 1)
                {
                    qualParcelaSegunda = _linha_prim_parcela;
                }
                else
                {
                    qualParcelaSegunda = _linha_seg_parcela;
                }
                if (qualParcelaSegunda == "")
                {
                    continue;
                }
                //Chequar se é débito em conta corrente
                switch (qualParcelaSegunda.Substring(30, 2).Trim())
                {
                    //Débito em conta corrente
                    case "DC":
                        apoe_forma_pagto = "A";
                        break;
                    case "DB":
                        apoe_forma_pagto = "A";
                        break;
                    case "TA":
                        apoe_forma_pagto = "A";
                        break;
                    case "BA":
                        apoe_forma_pagto = "B";
                        break;
                }
                // Same payment-form and bank-detail handling as the 07 handler, so the second
                // saved line can overwrite what the first one set.
                if ((this.apoe_forma_pagto.Equals("A")) & !((qualParcelaSegunda.Substring(453, 4)).Trim().Equals("")))
                {
                    apoe_obs = "";
                    apoe_obs = apoe_obs + " Número do banco: " + qualParcelaSegunda.Substring(453, 4).Trim();
                    apoe_obs = apoe_obs + " Número da agência: " + qualParcelaSegunda.Substring(457, 4).Trim();
                    apoe_obs = apoe_obs + " Dígito da agência: " + qualParcelaSegunda.Substring(461, 2).Trim();
                    apoe_obs = apoe_obs + " Número da conta corrente: " + qualParcelaSegunda.Substring(463, 15).Trim();
                    apoe_obs = apoe_obs + " Dígito da conta corrente: " + qualParcelaSegunda.Substring(478, 2).Trim();
                }
                
                if (pegando_qual_parcela == 1)
                {
                    // The values go to apoepar_valor_pri and apoepar_valor_segunda. A non-numeric
                    // value throws, and nothing in this method catches it.
                    apoepar_valor_pri = (Convert.ToDouble((qualParcelaSegunda.Substring(110, 17)).Trim()) / (double)_casas_decimais);
                }
                else if (pegando_qual_parcela == 2)
                {
                    apoepar_valor_segunda = (Convert.ToDouble((qualParcelaSegunda.Substring(110, 17)).Trim()) / (double)_casas_decimais);
                }

                if (qualParcelaSegunda.Substring(34, 8).Trim() != "00000000")
                {
                    // Built from the day in columns 34-35, the month in 36-37 and the year in
                    // 38-41; an impossible date throws. An all-zero field leaves the date empty
                    // instead.
                    DateTime diferenca = new DateTime(Convert.ToInt32(qualParcelaSegunda.Substring(38, 4).Trim()), Convert.ToInt32(qualParcelaSegunda.Substring(36, 2).Trim()), Convert.ToInt32(qualParcelaSegunda.Substring(34, 2).Trim()));
                    if (pegando_qual_parcela == 1)
                    {
                        apoepar_dt_venc = diferenca.ToShortDateString();
                    }
                    else if (pegando_qual_parcela == 2)
                    {
                        apoepar_dt_segunda = diferenca.ToShortDateString();
                    }
                }
                else
                {
                    if (pegando_qual_parcela == 1)
                    {
                        apoepar_dt_venc = "";
                    }
                    else if (pegando_qual_parcela == 2)
                    {
                        apoepar_dt_segunda = "";
                    }
                }
            }

        }

        /// <summary>
        /// Calcula valor do IOF através do coeficiente
        /// </summary>
        private double CalcularValorIOF_comCoeficiente(double apoe_premio_liquido_orig, double apoe_custo_apolice_orig, double apoe_adicfrac_valor_orig, double coeficiente_iof)
        {
            // Works out IOF from a gross-up coefficient, e.g. (1000 + 50 + 20) * (1.0738 - 1) =
            // 78.97. verificaEGuarda calls this only when coeficiente_iof is not zero.
            return (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) * (coeficiente_iof - 1);
        }

        /// <summary>
        /// Pega Dados Fixos
        /// </summary>
        protected bool pegaDadosFixos()
        {
            // Reads the 01 (policy) record. Returns false, with nao_importar set, for an
            // endorsement or for a failed producer, manager or broker step. These cases set
            // ultimaEndosso or flagNaoEncontrouProdutorTipoCorretorCadastrado, which make
            // lerArquivo skip the rest of that proposal.
            contadorLinhasNecessarias++;

            //Verifica se eh um Endosso
            int endosso = Convert.ToInt32(_conteudo_linha_arquivo.Substring(206, 2).Trim());

            // Any non-zero endorsement number, such as "01", rejects the proposal and is counted
            // in _NaoSaoPropostasAuto and _SaoEndossos. A blank field makes Convert.ToInt32 throw.
            if (endosso != 0)
            {
                nao_importar = true;
                _NaoSaoPropostasAuto++;
                _SaoEndossos++;
                ultimaEndosso = true;
                return false;
            }
            // Both flags are cleared once a 01 record passes, ending any skipping started by the
            // previous proposal.
            ultimaEndosso = false;
            flagNaoEncontrouProdutorTipoCorretorCadastrado = false;

            // Leading zeros are dropped, so "00123" becomes "123".
            codigoDoCorretorNaSeguradora = _conteudo_linha_arquivo.Substring(23, 5).Trim().TrimStart('0');

            produtorTipoCorretorAssessoria = 0;
            produtorTipoGerenteAssessoria = 0;
            CControles cbase = new CControles(_ConenctionString);

            // The producer, manager and broker lookups run only when the company's document, with
            // punctuation removed, equals CWB.cnpj_cpf_EVTENEX. Otherwise corretor is left as it
            // was.
            if (cbase.getCNPJouCPF().Replace("-", "").Replace("/", "").Replace(".", "").Equals(CWB.cnpj_cpf_EVTENEX))
            {
                _seguradora.consultar();

                //vincular esse produtor tipo corretor com o funcionario que está importando
                CProdutor produtor = new CProdutor(_ConenctionString);

                if (!produtor.consultaProdutorPeloCodigoDoProdutorTipoCorretorNaSeguradora(this.codigoDoCorretorNaSeguradora, _seguradora.Susep))
                {
                    registrarErro(dsDataset, "Código do Produtor " + this.codigoDoCorretorNaSeguradora + "  Tipo Corretor na Seguradora " + _seguradora.Fantasia + "(" + _seguradora.Susep + ") não cadastrado (Cadastro de Produtores - Aba 4 - Código do Produtor na Seguradora)", "");
                    flagNaoEncontrouProdutorTipoCorretorCadastrado = true;
                    nao_importar = true;
                    return false;
                }
                produtorTipoCorretorAssessoria = produtor.CodigoInterno;
                try
                {
                    //PRODUTOR GERENTE
                    if (produtor.consultaProdutorResponsavelPeloCodigoInternoDoProdutorTipoCorretor(produtorTipoCorretorAssessoria))
                    {
                        produtorTipoGerenteAssessoria = produtor.ProdutorResponsavel.CodigoInterno;
                    }
                    else
                    {
                        registrarErro(dsDataset, "Produtor " + this.codigoDoCorretorNaSeguradora + " Tipo Corretor não possui Gerente. Atualize o respectivo Cadastro de Produtores (produtor responsávell).", "");
                        flagNaoEncontrouProdutorTipoCorretorCadastrado = true;
                        nao_importar = true;
                        return false;
                    }
                }
                catch (Exception exc)
                {
                    registrarErro(dsDataset, "Produtor " + this.codigoDoCorretorNaSeguradora + " Tipo Corretor não possui Gerente. Atualize o respectivo Cadastro de Produtores (produtor responsávell).", exc.Message);
                    flagNaoEncontrouProdutorTipoCorretorCadastrado = true;
                    nao_importar = true;
                    return false;
                }

                //CORRETOR
                _corretor.ConnectionString = conn.ConnectionString;
                // With short-circuit evaluation, each name search runs only if the searches before
                // it failed. If none finds the broker, one is created from the producer with code
                // CodigoInterno + 1000 and then reloaded.
                if (!_corretor.verificaSeExisteCorretor(produtor.Codigo) &&
                    !_corretor.consultaCorretorPeloNomeNaSeguradora(produtor.Nome) &&
                    !_corretor.consultaCorretorPeloNomeNaSeguradora(produtor.Fantasia))
                {
                    try
                    {
                        _corretor.inserirCorretorApartirDoProdutor(produtorTipoCorretorAssessoria, produtorTipoCorretorAssessoria + 1000, filial);
                        _corretor.verificaSeExisteCorretor(produtor.Codigo);//Só pra recarregar os dados do correto
                    }
                    catch (Exception exc)
                    {
                        registrarErro(dsDataset, "Não foi possível integrar/cadastrar automaticamente o corretor importado " + this.codigoDoCorretorNaSeguradora + " no cadastro de corretores.", exc.Message);
                        flagNaoEncontrouProdutorTipoCorretorCadastrado = true;
                        nao_importar = true;
                        return false;
                    }
                }
                this.corretor = _corretor.CodigoInterno;
            }

            //Datas
            if ((_conteudo_linha_arquivo.Substring(30, 8)).TrimStart('0') != "" && (_conteudo_linha_arquivo.Substring(30, 8)) != "00000000")
            {
                int dia = Convert.ToInt32(_conteudo_linha_arquivo.Substring(30, 2).Trim());
                int mes = Convert.ToInt32(_conteudo_linha_arquivo.Substring(32, 2).Trim());
                int ano = Convert.ToInt32(_conteudo_linha_arquivo.Substring(34, 4).Trim());
                DateTime data = new DateTime(ano, mes, dia);
                this.apoe_dt_envio = data.ToShortDateString();
            }
            else
            {
                this.apoe_dt_envio = "";
            }

            if ((_conteudo_linha_arquivo.Substring(38, 8)).TrimStart('0') != "" && (_conteudo_linha_arquivo.Substring(38, 8)) != "00000000")
            {
                int dia = Convert.ToInt32(_conteudo_linha_arquivo.Substring(38, 2).Trim());
                int mes = Convert.ToInt32(_conteudo_linha_arquivo.Substring(40, 2).Trim());
                int ano = Convert.ToInt32(_conteudo_linha_arquivo.Substring(42, 4).Trim());
                DateTime data = new DateTime(ano, mes, dia);
                this.apoe_vigencia_desde = data.ToShortDateString();
            }
            else
            {
                this.apoe_vigencia_desde = "";
            }

            if ((_conteudo_linha_arquivo.Substring(46, 8)).TrimStart('0') != "" && (_conteudo_linha_arquivo.Substring(46, 8)) != "00000000")
            {
                int dia = Convert.ToInt32(_conteudo_linha_arquivo.Substring(46, 2).Trim());
                int mes = Convert.ToInt32(_conteudo_linha_arquivo.Substring(48, 2).Trim());
                int ano = Convert.ToInt32(_conteudo_linha_arquivo.Substring(50, 4).Trim());
                DateTime data = new DateTime(ano, mes, dia);
                this.apoe_vigencia_ate = data.ToShortDateString();
            }
            else
            {
                this.apoe_vigencia_ate = "";
            }

            apoe_renovacao = _conteudo_linha_arquivo.Substring(421, 1).Trim();
            // Maps 1 to N, and any other value, blank included, to S.
            if (apoe_renovacao.Equals("1"))
            {
                apoe_renovacao = "N";
            }
            else
            {
                apoe_renovacao = "S";
            }

            // Columns 200-203 feed both _sequencial_veiculo and tot_itens.
            this._sequencial_veiculo = Convert.ToInt32(_conteudo_linha_arquivo.Substring(200, 4).Trim());
            this.tparc = Convert.ToInt32(_conteudo_linha_arquivo.Substring(204, 2).Trim());
            // A zero instalment count becomes 100. The 07 run then falls short, and the
            // pegaDadosParcelas fallback runs, unless a hundred valid 07 lines are stored.
            if (tparc == 0)
            {
                tparc = 100;
            }

            this.apoe_custo_apolice_orig = Convert.ToDouble((_conteudo_linha_arquivo.Substring(147, 17)).Trim());
            // Only this value is divided by 100; the policy cost and the IOF value are taken as
            // written.
            this.apoe_adicfrac_valor_orig = Convert.ToDouble((_conteudo_linha_arquivo.Substring(129, 17)).Trim()) / 100;
            this.valor_iof = Convert.ToDouble((_conteudo_linha_arquivo.Substring(165, 17)).Trim());
            // A coefficient-style value is turned into a percentage, e.g. 107.38 becomes (107.38 -
            // 1) / 100 = 1.0638. A zero value is left at 0; with no coefficient read, verificaEGuarda leaves it at 0.
            if (valor_iof != 0)
            {
                valor_iof = (valor_iof - 1) / 100;
            }

            this.apoe_premio_total_orig = (Convert.ToDouble((_conteudo_linha_arquivo.Substring(183, 17)).Trim())) / _casas_decimais;

            tot_itens = _conteudo_linha_arquivo.Substring(200, 4).Trim();
            // Takes 20 columns from 213 and keeps the last 14 of them, which are columns 219-232.
            this.apoe_num_seg = _conteudo_linha_arquivo.Substring(213, 20);
            this.apoe_num_seg = apoe_num_seg.Substring(6, 14);

            // An all-zero number is replaced by A PREENCHER, and an alert is raised.
            if(apoe_num_seg == "00000000000000")
            {
                this.apoe_num_seg = "A PREENCHER";
                int numAlertas = 1;
                string msgAlerta = "Proposta Mapfre importada sem número de proposta";
                string descAlerta = "Proposta Mapfre com número de proposta da seguradora zerado. O número de proposta deve ser preenchido para que a emissão automática ocorra com sucesso.";

                // Each key is made unique by adding a counter to the text already extended. So the
                // third such alert gets the key "... (2) (3)".
                while (alertas.ContainsKey(msgAlerta))
                {
                    numAlertas++;
                    msgAlerta = msgAlerta + " (" + numAlertas + ")";
                }

                alertas.Add(msgAlerta, descAlerta);
            }

            this.comcorperc_perc_comissao = (Convert.ToDouble((_conteudo_linha_arquivo.Substring(85, 7)).Trim()) / _casas_decimais);

            return true;
        }
        protected void pegaDadosPercComissao()
        {
        }

        /// <summary>
        /// Pega Coberturas
        /// </summary>
        protected void pegaDadosCobertura()
        {
            // Consumes a whole run of consecutive 03 (coverage) lines in one call, reading ahead
            // itself. It leaves the first line after the run in _conteudo_linha_arquivo for
            // lerArquivo. The run counts once in contadorLinhasNecessarias.
            contadorLinhasNecessarias++;

            apoe_idx_is = 0;
            apoe_idx_premio = 0;
            apoe_idx_franquia = 0;

            // tot_premio_liq_itens starts over for each run, while apoe_premio_liquido_orig is
            // only ever added to here.
            tot_premio_liq_itens = 0;

            while (!LeuRegistroFinalizadorCobertura)
            {
                try
                {
                    // Coverage code from columns 32-35, matched with or without a leading zero.
                    string linhaParaCheckar = _conteudo_linha_arquivo.Substring(32, 4).Trim();
                    //119 APP invalidez com IPI ou MDI
                    //120 APP morte
                    //201 CASCO
                    //204 RCF
                    //205 RCF CARRO DE CHEFIA
                    //116 Danos morais
                    if (linhaParaCheckar.Equals("119") ||linhaParaCheckar.Equals("0119"))
                    {
                        try
                        {
                            item_cob_appinvalidez_is = Convert.ToDouble((_conteudo_linha_arquivo.Substring(37, 17).Trim())) / _casas_decimais;
                            item_cob_is = item_cob_appinvalidez_is;
                            item_cob_appinvalidez_premio = Convert.ToDouble((_conteudo_linha_arquivo.Substring(55, 17).Trim())) / _casas_decimais;
                            item_cob_premio = item_cob_appinvalidez_premio;
                        }
                        catch{                    
                            // A continue inside try still runs the finally block. So an unparsable
                            // line is skipped and the next one is read, instead of the loop
                            // returning to the same line.
                            continue;
                        }
                        // A failed insert rejects the proposal and keeps this coverage out of the
                        // totals.
                        if (!Inclui_Coberturas_Dataset(337, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                            continue;
                        }
                        apoe_idx_is += item_cob_is;
                        apoe_idx_premio += item_cob_premio;
                        apoe_premio_liquido_orig += item_cob_premio;
                        tot_premio_liq_itens += item_cob_premio;
                    }
                    else if (linhaParaCheckar.Equals("120") ||linhaParaCheckar.Equals("0120"))
                    {
                        try
                        {
                            item_cob_appmorte_is = Convert.ToDouble((_conteudo_linha_arquivo.Substring(37, 17).Trim())) / _casas_decimais;
                            item_cob_is = item_cob_appmorte_is;
                            item_cob_appmorte_premio = Convert.ToDouble((_conteudo_linha_arquivo.Substring(55, 17).Trim())) / _casas_decimais;
                            item_cob_premio = item_cob_appmorte_premio;
                        }
                        catch
                        {                    
                            continue;
                        }
                        if (!Inclui_Coberturas_Dataset(336, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                            continue;
                        }
                        apoe_idx_is += item_cob_is;
                        apoe_idx_premio += item_cob_premio;
                        apoe_premio_liquido_orig += item_cob_premio;
                        tot_premio_liq_itens += item_cob_premio;
                    }
                    else if (linhaParaCheckar.Equals("201") || linhaParaCheckar.Equals("0201"))
                    {
                        try
                        {
                            item_cob_casco_is = Convert.ToDouble((_conteudo_linha_arquivo.Substring(37, 17).Trim())) / _casas_decimais;
                            item_cob_is = item_cob_casco_is;
                            item_cob_casco_premio = Convert.ToDouble((_conteudo_linha_arquivo.Substring(55, 17).Trim())) / _casas_decimais;
                            item_cob_premio = item_cob_casco_premio;
                        }
                        catch
                        {                    
                            continue;
                        }
                        if (!Inclui_Coberturas_Dataset(CWB.CODIGOWB_COBERTURA_CASCO_VALOR_MERCADO, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                            continue;
                        }
                        apoe_idx_is += item_cob_is;
                        apoe_idx_premio += item_cob_premio;
                        apoe_premio_liquido_orig += item_cob_premio;
                        tot_premio_liq_itens += item_cob_premio;
                    }
                    else if (linhaParaCheckar.Equals("204") || linhaParaCheckar.Equals("0204"))
                    {
                        try
                        {
                            item_cob_is = Convert.ToDouble((_conteudo_linha_arquivo.Substring(37, 17).Trim())) / _casas_decimais;
                            item_cob_rcfdm_premio = Convert.ToDouble((_conteudo_linha_arquivo.Substring(55, 17).Trim())) / _casas_decimais;
                            item_cob_premio = item_cob_rcfdm_premio;
                        }
                        catch
                        {                    
                            continue;
                        }
                        if (!Inclui_Coberturas_Dataset(334, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                            continue;
                        }
                        apoe_idx_is += item_cob_is;
                        apoe_idx_premio += item_cob_premio;
                        apoe_premio_liquido_orig += item_cob_premio;
                        tot_premio_liq_itens += item_cob_premio;
                    }
                    else if (linhaParaCheckar.Equals("205") || linhaParaCheckar.Equals("0205"))
                    {
                        try
                        {
                            item_cob_is = Convert.ToDouble((_conteudo_linha_arquivo.Substring(37, 17).Trim())) / _casas_decimais;
                            item_cob_rcfdc_premio = Convert.ToDouble((_conteudo_linha_arquivo.Substring(55, 17).Trim())) / _casas_decimais;
                            item_cob_premio = item_cob_rcfdc_premio;
                        }
                        catch
                        {
                            continue;
                        }
                        if (!Inclui_Coberturas_Dataset(335, "COBERTURA TEM QUE EXISTIR", "C", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                        {
                            nao_importar = true;
                            continue;
                        }
                        apoe_idx_is += item_cob_is;
                        apoe_idx_premio += item_cob_premio;
                        apoe_premio_liquido_orig += item_cob_premio;
                        tot_premio_liq_itens += item_cob_premio;
                    }
                    else if (linhaParaCheckar.Equals("116") || linhaParaCheckar.Equals("0116"))
                    {
                        // Code 116 adds to the insured-sum and premium totals, but it is not
                        // inserted as a coverage and is not added to tot_premio_liq_itens.
                        try
                        {
                            item_cob_is = Convert.ToDouble((_conteudo_linha_arquivo.Substring(37, 17).Trim())) / _casas_decimais;
                            item_cob_danosmorais_premio = Convert.ToDouble((_conteudo_linha_arquivo.Substring(55, 17).Trim())) / _casas_decimais;
                            item_cob_premio = item_cob_danosmorais_premio;
                        }
                        catch
                        {
                            continue;
                        }
                        apoe_idx_is += item_cob_is;
                        apoe_idx_premio += item_cob_premio;
                        apoe_premio_liquido_orig += item_cob_premio;
                    }
                    else
                    {
                        try
                        {
                            item_cob_is = Convert.ToDouble((_conteudo_linha_arquivo.Substring(37, 17).Trim())) / _casas_decimais;
                            item_cob_premio = Convert.ToDouble((_conteudo_linha_arquivo.Substring(55, 17).Trim())) / _casas_decimais;
                            // Unknown codes with zero premium are not inserted, but their insured
                            // sum still goes into apoe_idx_is.
                            if (item_cob_premio != 0)
                            {
                                contadorCoberturasOutros++;
                                if (!Inclui_Coberturas_Dataset(-1, "OUTROS" + contadorCoberturasOutros, "A", "31", item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                                {
                                    nao_importar = true;
                                    continue;
                                }
                            }
                        }
                        catch
                        {
                            continue;
                        }
                        apoe_idx_is += item_cob_is;
                        apoe_idx_premio += item_cob_premio;
                        apoe_premio_liquido_orig += item_cob_premio;
                        tot_premio_liq_itens += item_cob_premio;
                    }
                }
                finally
                {
                    string aux = _conteudo_linha_arquivo;
                    // The read-ahead happens on every pass, whether or not the line was accepted.
                    _auxCodigoRegistroMapfreAnterior = _conteudo_linha_arquivo.Substring(0, 2);
                    _conteudo_linha_arquivo = srArquivoProposta.ReadLine();

                    // The first non-"03" line is kept in _conteudo_linha_arquivo and marked as
                    // already read, so the main loop in lerArquivo handles it without reading on.
                    if (!_conteudo_linha_arquivo.Substring(0, 2).Equals("03"))
                    {
                        LeuRegistroFinalizadorCobertura = true;
                        linhaJaLida = true;
                    }
                }
            }//End while
        }//End pegaDadosCobertura

        /// <summary>
        /// Beneficiary text from columns 33-62 of an 08 record, kept untrimmed.
        /// </summary>
        protected void pegaDadoBeneficiario()
        {
            beneficiario = _conteudo_linha_arquivo.Substring(33, 30);
        }

        /// <summary>
        /// Returns success without touching the database.
        /// </summary>
        protected override bool AtualizaApolice_BD()
        {
            return true;
        }

        /// <summary>
        /// Completes the proposal's derived values and writes everything into the datasets; does
        /// nothing when nao_importar is already set. lerArquivo calls it when a boundary 01 or the
        /// 10 trailer ends a proposal.
        /// </summary>
        public void verificaEGuarda()
        {
            if (!nao_importar)
            {
                if (valor_iof == 0 && coeficiente_iof != 0)
                {
                    valor_iof = CalcularValorIOF_comCoeficiente(apoe_premio_liquido_orig, apoe_custo_apolice_orig, apoe_adicfrac_valor_orig, coeficiente_iof);
                }
                // A missing total is rebuilt from its parts, for example 1000 + 50 + 20 + 78.97 =
                // 1148.97.
                if (apoe_premio_total_orig == 0)
                {
                    apoe_premio_total_orig = apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig + valor_iof;
                }
                apoe_premio_liquido_orig = Math.Round(apoe_premio_liquido_orig,2);
                // IOF as a percentage of the total without IOF, for example 78.97 * 100 / (1148.97
                // - 78.97) = 7.38 after rounding.
                if (perc_iof == 0)
                {
                    perc_iof = (valor_iof * 100) / (apoe_premio_total_orig - valor_iof);
                    perc_iof = Math.Round(perc_iof, 2);
                }

                // Takes the net premium of the last coverage run only, because that sum starts
                // over for each run.
                xml_apoe_premio_liquido_orig = tot_premio_liq_itens;

                //Cliente
                if (!Insere_Cliente_DataTable())
                {
                    // Each insert below runs even after an earlier one fails. Any failure makes
                    // lerArquivo return false for this proposal.
                    nao_importar = true;
                }

                //Item da proposta
                if (!Insere_Item_Dataset())
                {
                    nao_importar = true;
                }

                //Template
                if (!Insere_Template_Dataset())
                {
                    nao_importar = true;
                }
                //Complemento
                if (!Insere_Complemento_Dataset())
                {
                    nao_importar = true;
                }
                //Apólice
                if (!Insere_Apolice_Dataset())
                {
                    nao_importar = true;
                }
            }
        }

        /// <summary>
        /// Fecha o arquivo TXT com as propostas impportadas
        /// </summary>
        protected override string fecharArquivo()
        {
            // Closes the reader opened by abrirArquivo; the empty string is what the caller
            // receives.
            srArquivoProposta.Close();

            return "";
        }
    }
}
