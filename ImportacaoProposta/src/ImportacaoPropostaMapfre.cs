/*
 * Imports insurance proposals from a fixed-width text file in which the first two characters of
 * each line give its record type: 01 opens a proposal; 02, 03, 05, 07, 08 and 09 carry its
 * vehicle, coverage, discount, installment, beneficiary and insured data; and 10 ends the data.
 * abrirArquivo scans the whole file once to count the 01 lines and then reopens the reader. Each
 * later lerArquivo call reads one proposal, passing each detail line through pegaDadosProposta to
 * a parser that copies fixed columns into inherited fields. A proposal ends at the next 01 line or
 * at a 10 line, and verificaEGuarda then fills missing totals and writes the data into the base
 * datasets. The current line, the previous record code and the skip flags are kept in fields, so
 * each call resumes where the last one stopped.
 */
using System;
using System.IO;
using System.Windows.Forms;

using Meldarel.Lib;
using Meldarel.Lib.Constantes;

namespace ImportacaoProposta
{
    public class ImportacaoPropostaMapfre : ImportacaoProposta
    {
        /// <summary>
        /// Stays open across lerArquivo calls, so each call continues from the line the previous
        /// call reached; fecharArquivo closes it.
        /// </summary>
        protected System.IO.StreamReader srArquivoProposta;

        /// <summary>
        /// The line being parsed. It keeps its value between lerArquivo calls, so the 01 line that
        /// ended one proposal is the first line the next call works on.
        /// </summary>
        private string _conteudo_linha_arquivo;
        private string vTel;
        /// <summary>
        /// Set when any step rejects the current proposal. verificaEGuarda stores nothing while it
        /// is true, and lerArquivo returns its negation.
        /// </summary>
        private bool nao_importar;
        private string veiculo_codigo;

        //Coberturas
        private double item_cob_franquia;
        private double item_cob_is;
        private double item_cob_premio;

        private double coeficiente_iof;

        //Contatos
        private int contTelCom;
        private int contTelRes;

        //Parcelas
        private int _casas_decimais = 100;
        /// <summary>
        /// Counts the 07 lines of the current proposal, so pegaDadosParcela can tell the first
        /// installment from the later ones.
        /// </summary>
        private int auxContadorParcelas;

        /// <summary>
        /// Stops the coverage loop. It is cleared only by InicializaVariaisLocais, so
        /// pegaDadosCobertura consumes one run of consecutive 03 lines per proposal, and a later
        /// call within the same proposal skips its loop.
        /// </summary>
        private bool LeuRegistroFinalizadorCobertura;

        private int _sequencial_veiculo;
        /// <summary>
        /// qtdPropostaLida and numPropostasLidas both count lerArquivo calls since abrirArquivo.
        /// numPropostasLidas equal to 1 marks the first proposal, which reads each of its lines
        /// itself.
        /// </summary>
        private int qtdPropostaLida;
        private int numPropostasLidas = 0;
        /// <summary>
        /// Holds the 01 line that ended the previous proposal. It is restored when a later call
        /// starts with a null or empty current line.
        /// </summary>
        private String linhaAnterior;

        //Tratamento ndo para importar branco
        private int contadorLinhasNecessarias;
        /// <summary>
        /// Numbers the unmapped coverages of one proposal as OUTROS1, OUTROS2 and so on.
        /// </summary>
        private int contadorCoberturasOutros;
        /// <summary>
        /// Counts loop passes in the current lerArquivo call, not just 01 lines. pegaDadosProposta
        /// checks for 1 to read past a carried-over 01 line, and lerArquivo reads a fresh line only
        /// once the count is above 2.
        /// </summary>
        private int leuRegistro01 = 0;
        /// <summary>
        /// While this flag or the producer flag below is set, the next lerArquivo call skips lines
        /// until it meets a 01 or 10 record. pegaDadosFixos sets it when the 01 line has a non-zero
        /// motive field.
        /// </summary>
        private bool ultimaEndosso;

        /// <summary>
        /// Set when the producer, manager or broker steps in pegaDadosFixos fail. pegaDadosFixos
        /// clears it again before repeating those steps on the next 01 line.
        /// </summary>
        private bool flagNaoEncontrouProdutorTipoCorretorCadastrado;
        /// <summary>
        /// Two-character code of the last record consumed, starting at 00. lerArquivo compares it
        /// numerically with 01: a value above 1 means this proposal's detail lines were already
        /// read, so the 01 line now in hand starts the next proposal.
        /// </summary>
        private string _auxCodigoRegistroMapfreAnterior = "00";

        /// <summary>
        /// Runs at the start of each lerArquivo call and clears the per-proposal counters and
        /// values held in this class, along with some inherited fields.
        /// </summary>
        private void InicializaVariaisLocais()
        {
            _conteudo_linha_arquivo = "";
            // item_cob_franquia is private and only ever set to zero in this class, so every
            // coverage below is sent with a zero deductible.
            item_cob_franquia = 0;
            item_cob_is = 0;
            item_cob_premio = 0;
            coeficiente_iof = 0;
            veiculo_codigo = null;
            _sequencial_veiculo = 1;
            clausula_descricao = null;
            auxContadorParcelas = 0;
            leuRegistro01 = 0;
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
        /// The base always receives false for UmaPropostaPorArquivo, because the argument is the
        /// assignment UmaPropostaPorArquivo = false, and its value is false whatever the caller
        /// passed.
        /// </summary>
        public ImportacaoPropostaMapfre(String connectionString, Meldarel.Lib.CSeguradora seguradora, Meldarel.Lib.CRamo ramo, String mascaraArquivo, String MascaraArquivoPDF,
                                        bool UmaPropostaPorArquivo, bool ExcluirArquivo, bool criticaCancelada, String usuario, bool importarObservacao, bool importarInterno, Boolean atualizaDadosCliente = true)
            : base(connectionString, seguradora, ramo, mascaraArquivo, MascaraArquivoPDF, UmaPropostaPorArquivo = false, ExcluirArquivo, criticaCancelada, usuario, importarObservacao, importarInterno, atualizaDadosCliente)
        {
        }

        /// <summary>
        /// Makes two passes over the file. The first only counts 01 lines into totalPropostas; the
        /// file is then reopened so lerArquivo starts at the top. Any exception, including one from
        /// an empty file or a short first line, makes the method return false.
        /// </summary>
        protected override bool abrirArquivo(String NomeArquivo)
        {
            try
            {
                String tipo_registro;

                this.totalPropostas = 0;

                // Reset here because lerArquivo compares the previous record code with 01, and a
                // freshly opened file has no previous record.
                this._auxCodigoRegistroMapfreAnterior = "00";

                this.srArquivoProposta = new System.IO.StreamReader(NomeArquivo);
                _conteudo_linha_arquivo = srArquivoProposta.ReadLine();
                tipo_registro = _conteudo_linha_arquivo.Substring(0, 2);
                while (tipo_registro != null)
                {
                    if (tipo_registro == "01")
                    {
                        this.totalPropostas++;
                    }
                    tipo_registro = srArquivoProposta.ReadLine();
                    // Blank lines are skipped before a substring is taken, since they may be
                    // shorter than two characters.
                    if (tipo_registro != null && tipo_registro.Trim() == "")
                    {
                        continue;
                    }
                    if (tipo_registro != null)
                    {
                        tipo_registro = tipo_registro.Substring(0, 2);
                    }
                }
                srArquivoProposta.Close();

                this.srArquivoProposta = new System.IO.StreamReader(NomeArquivo);

                // Both counters are reset so that the first lerArquivo call sees 1 and takes the
                // first-proposal path.
                qtdPropostaLida = 0;
                numPropostasLidas = 0;
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Reads one proposal per call, one line per loop pass. A 01 line either starts this
        /// proposal or, once its data has been read, ends it. A 10 line ends the file, and any
        /// other code goes to pegaDadosProposta. When the proposal ends, verificaEGuarda stores it,
        /// and the method returns true only if nothing rejected the proposal.
        /// </summary>
        protected override bool lerArquivo(String NomeArq)
        {
            Boolean eof;
            Boolean nao_imp;
            int contador;

            try
            {
                InicializaVariaisLocais();
                qtdPropostaLida++;

                eof = false;
                nao_importar = false;
                contador = 1;

                numPropostasLidas++;
                while (!eof)
                {
                    // After an endorsement or a failed producer step, the remaining lines of that
                    // proposal are skipped up to the next 01 or 10 record, and the code of each
                    // skipped line is recorded.
                    if (ultimaEndosso || flagNaoEncontrouProdutorTipoCorretorCadastrado)
                    {
                        _conteudo_linha_arquivo = srArquivoProposta.ReadLine();

                        while (!_conteudo_linha_arquivo.Substring(0, 2).Equals("01") && !_conteudo_linha_arquivo.Substring(0, 2).Equals("10"))
                        {
                            _auxCodigoRegistroMapfreAnterior = _conteudo_linha_arquivo.Substring(0, 2);
                            this._conteudo_linha_arquivo = srArquivoProposta.ReadLine();
                        }
                    }
                    else
                    {
                        // On the first proposal each pass reads a new line here. Later proposals
                        // start from the 01 line kept in _conteudo_linha_arquivo.
                        if (numPropostasLidas == 1)
                        {
                            _conteudo_linha_arquivo = srArquivoProposta.ReadLine();
                        }
                        // linhaAnterior holds the 01 line saved when the previous proposal ended.
                        if (_conteudo_linha_arquivo == null || _conteudo_linha_arquivo.Equals(""))
                        {
                            if (numPropostasLidas > 1)
                            {
                                _conteudo_linha_arquivo = linhaAnterior; //associa conteudo final da linha anterior
                            }
                        }


                        // On later proposals the first two passes work on the carried-over 01 line
                        // and on the line pegaDadosProposta read after it, so a fresh line is read
                        // here only from the third pass on.
                        if (!_conteudo_linha_arquivo.Substring(0, 2).Equals("01") && numPropostasLidas > 1 && leuRegistro01 > 2)
                        {
                            _auxCodigoRegistroMapfreAnterior = _conteudo_linha_arquivo.Substring(0, 2);
                            this._conteudo_linha_arquivo = srArquivoProposta.ReadLine();

                        }
                    }
                    leuRegistro01++;
                    if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("01"))
                    {
                        // This 01 line closes the current proposal in two cases: outside skip mode
                        // when the previous code is above 01, or when it is the (qtdPropostaLida +
                        // 1)th 01 line seen in this call. Example on the first call with 01, 02,
                        // 09, 01: the second 01 finds contador at 2, which equals 1 + 1, so the
                        // proposal ends even though the previous code may still be 00.
                        if ((!ultimaEndosso && !flagNaoEncontrouProdutorTipoCorretorCadastrado && int.Parse(_auxCodigoRegistroMapfreAnterior) > int.Parse(_conteudo_linha_arquivo.Substring(0, 2))) || contador == (qtdPropostaLida + 1))
                        {

                            eof = true;

                            // contadorLinhasNecessarias counts the 01, 02 and 09 lines plus each
                            // run of 03 lines, and three or fewer rejects the proposal. Example:
                            // 01, 02 and 09 give 3 and fail; adding one 03 run gives 4 and passes.
                            if (contadorLinhasNecessarias <= 3)
                            {
                                nao_importar = true;
                                registrarErro(DsDataset,
                                                "A quantidade de informações (registros úteis) no arquivo não é suficiente.", "");
                                _auxCodigoRegistroMapfreAnterior = "01";
                                return !nao_importar;

                            }


                            // Kept so the next call can restore this 01 line if its own current
                            // line is null or empty.
                            linhaAnterior = _conteudo_linha_arquivo;

                            verificaEGuarda();

                            // Set to 01 so the next call does not end its proposal on this same 01
                            // line, since 1 is not above 1.
                            _auxCodigoRegistroMapfreAnterior = "01";

                            return !nao_importar;
                        }
                        contador++;
                    }
                    // A null line means the input has run out and is treated as the 10 record.
                    if (_conteudo_linha_arquivo == null)
                    {
                        _conteudo_linha_arquivo = "10";
                    }
                    // Convert.ToInt32 requires the first two characters to be numeric, or blank
                    // around digits; any other code throws.
                    int cod = Convert.ToInt32(_conteudo_linha_arquivo.Substring(0, 2).Trim()); 
                    if (cod == 10)
                    {
                        eof = true;
                        // Set before the size check, so it holds even when this last proposal is
                        // rejected.
                        FlagLeituraCompletaArq = true;

                        if (contadorLinhasNecessarias <= 3)
                        {
                            nao_importar = true;
                            registrarErro(DsDataset,
                                            "A quantidade de informação dos arquivos não é suficiente", "");
                            return !nao_importar;

                        }
                        verificaEGuarda();

                        _auxCodigoRegistroMapfreAnterior = "10";
                    }
                    else
                    {
                        // A false result comes only from pegaDadosFixos, for an endorsement or a
                        // failed producer step. The call then ends without storing anything, and a
                        // skip flag is left set for the next call.
                        nao_imp = pegaDadosProposta();
                        if (!nao_imp)
                        {
                            nao_importar = true;
                            return !nao_importar;
                        }
                    }

                }

                FlagLeituraCompletaArq = true;

                return !nao_importar;
            }
            catch (Exception e)
            {
                // Callers receive a plain Exception carrying only the original message; the
                // original exception type and stack trace are not kept.
                throw new Exception(e.Message);
            }
        }

        private void leArquivoAteAProximaLinha01ouFinalDoArquivo(StreamReader argSrArquivoDeImportacaoAlvavik, out String argConteudoDaLinha)
        {
            do
            {
                argConteudoDaLinha = argSrArquivoDeImportacaoAlvavik.ReadLine();

                this.linhaAnterior = argConteudoDaLinha;
            }
            while (argConteudoDaLinha != null && !argConteudoDaLinha.Substring(0, 2).Equals("01"));
        }

        /// <summary>
        /// Dispatches the current line by its record code. Codes other than 01, 02, 03, 05, 07, 08
        /// and 09 are ignored, and the method returns false only when pegaDadosFixos refuses the 01
        /// line.
        /// </summary>
        protected Boolean pegaDadosProposta()
        {
            try
            {
           
                    if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("01"))
                    {
                        if (!pegaDadosFixos())
                        {
                            nao_importar = true;
                            return !nao_importar;
                        }

                        // On later proposals the 01 line was carried over from the previous call,
                        // so the next line is read here. leuRegistro01 is raised to 2, which stops
                        // lerArquivo from reading yet another line on its next pass.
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
                        pegaDadosDesconto();
                    }
                    else if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("07"))
                    {
                        pegaDadosParcela();
                    }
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
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Copies the vehicle fields from fixed columns of a 02 line. The line must reach column
        /// 397, or Substring throws.
        /// </summary>
        protected void pegaDadosVeiculo()
        {
            contadorLinhasNecessarias++;

            apoeit_sequencial = _sequencial_veiculo;
            this.veiculo_codigo = _conteudo_linha_arquivo.Substring(53, 12).Trim();
            this.marca = _conteudo_linha_arquivo.Substring(379, 18).Trim();
            this.modelo = _conteudo_linha_arquivo.Substring(65, 20).Trim(); 
            campo3 = _conteudo_linha_arquivo.Substring(143, 30).Trim(); // Cod Motor
            campo5 = _conteudo_linha_arquivo.Substring(133, 10).Trim(); //vl fipe
            campo6 = _conteudo_linha_arquivo.Substring(95, 4).Trim();  //ano fab
            campo7 = _conteudo_linha_arquivo.Substring(99, 4).Trim();
            campo10 = _conteudo_linha_arquivo.Substring(103, 30).Trim(); //num chassi
            this.tipo_franq = _conteudo_linha_arquivo.Substring(236, 2).Trim();
            this.tipo_cobert = _conteudo_linha_arquivo.Substring(50, 3).Trim();
            // Leading zeros and spaces are removed before mapping, so 081 maps like 81. Codes
            // outside the table keep their digits.
            this.tipo_cobert = tipo_cobert.TrimStart(' ', '0');

            switch (this.tipo_cobert)
            {
                case "81": this.tipo_cobert = "SEM PERFIL"; break;
                case "82": this.tipo_cobert = "COM PERFIL"; break;
                case "83": this.tipo_cobert = "CASCO + RC"; break;
                case "84": this.tipo_cobert = "RC"; break;
                case "85": this.tipo_cobert = "CASCO + RC"; break;
                case "86": this.tipo_cobert = "RC"; break;
                case "100": this.tipo_cobert = "CASCO + RC"; break;
                case "101": this.tipo_cobert = "RC"; break;
            }
            
            apoeit_cod_identificacao = _conteudo_linha_arquivo.Substring(46, 2).Trim();
            apoeitcom_vistoria_num = _conteudo_linha_arquivo.Substring(342, 10).Trim();
            // Convert.ToInt32 throws on a blank deductible code. Codes other than 11, 12 and 13
            // keep their digits.
            int i = Convert.ToInt32(tipo_franq);
            switch (i)
            {
                case 11: tipo_franq = "NORMAL"; break;
                case 12: tipo_franq = "REDUZIDA"; break;
                case 13: tipo_franq = "MAJORADA"; break;
            }

            // tot_itens comes from the 01 line, so the chassis number is copied only when that
            // proposal declares exactly one item.
            if (Convert.ToInt32(tot_itens) == 1)
            {
                this.numero_chassi = campo10;
            }
            // S in either case gives SIM; any other character gives NÃO.
            if (_conteudo_linha_arquivo.Substring(173, 1).Trim().ToUpper().Equals("S"))
            {
                campo13 = "SIM";
            }
            else
            {
                campo13 = "NÃO";
            }
        }

        /// <summary>
        /// Parses a 09 line into the client fields and adds its phone as a contact. The line must
        /// reach column 462.
        /// </summary>
        protected void pegaDadosSegurado()
        {
            //Informações do Cliente
            contadorLinhasNecessarias++;

            nome = _conteudo_linha_arquivo.Substring(51, 30).Trim();
            string sobrenome = _conteudo_linha_arquivo.Substring(81, 30).Trim();
            // First name and surname are joined with a space, and the trim removes that space when
            // the surname is blank.
            nome = nome + " " + sobrenome;
            nome = nome.Trim();
            this.cliente = this.nome;

            // Only one character is taken, so 1 gives F, 2 gives J and any other value gives N.
            this.tipo = _conteudo_linha_arquivo.Substring(32, 1).Trim();
            if (tipo.Equals("01") || tipo.Equals("1"))
            {
                tipo = "F";
            }
            else if (tipo.Equals("02") || tipo.Equals("2"))
            {
                tipo = "J";
            }
            else
            {
                tipo = "N";
            }
            // Leading zeros, dashes and slashes are removed; dots and spaces stay.
            this.cpf_cnpj = _conteudo_linha_arquivo.Substring(33, 18).TrimStart('0');
            cpf_cnpj = cpf_cnpj.Replace("-", "");
            cpf_cnpj = cpf_cnpj.Replace("/", "");
            sexo = _conteudo_linha_arquivo.Substring(460, 1);
            dtnascimento = _conteudo_linha_arquivo.Substring(452, 8);

            try
            {
                // The date is ddMMyyyy, so 15031980 becomes 15 March 1980, written as a short date
                // in the current culture. All zeros, non-digits or an impossible date give an
                // empty string.
                if (!dtnascimento.Equals("00000000") && !dtnascimento.Equals(""))
                {
                    int dia = Convert.ToInt32(dtnascimento.Substring(0, 2));
                    int mes = Convert.ToInt32(dtnascimento.Substring(2, 2));
                    int ano = Convert.ToInt32(dtnascimento.Substring(4, 4));
                    DateTime teste = new DateTime(ano, mes, dia);
                    dtnascimento = teste.ToShortDateString();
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
            estadocivil = _conteudo_linha_arquivo.Substring(461, 1);
            // One character is always taken, so a blank character falls to the default branch and
            // maps to NAOINFORMADO.
            if (!estadocivil.Equals(""))
            {
                switch (estadocivil.ToUpper())
                {
                    case "S":
                        estadocivil = Meldarel.Lib.Constantes.CWB.SOLTEIRO;
                        break;
                    case "C":
                        estadocivil = Meldarel.Lib.Constantes.CWB.CASADO;
                        break;
                    case "V":
                        estadocivil = Meldarel.Lib.Constantes.CWB.VIUVO;
                        break;
                    case "D":
                        estadocivil = Meldarel.Lib.Constantes.CWB.DIVORCIADO;
                        break;
                    default:
                        estadocivil = Meldarel.Lib.Constantes.CWB.NAOINFORMADO;
                        break;
                }
            }
            else
            {
                estadocivil = "N";
            }
            endereco = _conteudo_linha_arquivo.Substring(111, 50).Trim();
            cidade = _conteudo_linha_arquivo.Substring(161, 30).Trim();
            cep = _conteudo_linha_arquivo.Substring(191, 8).Trim();
            bairro = _conteudo_linha_arquivo.Substring(224, 30).Trim();
            uf = _conteudo_linha_arquivo.Substring(254, 2).Trim();

            //Telefones
            if (!_conteudo_linha_arquivo.Substring(256, 14).Trim().Equals(""))
            {
                //Tel Residencial - quando não PJ
                if (this.tipo == "F")
                {
                    // Individuals (tipo F) get the number as a residential contact and everyone
                    // else as a commercial one; contTelCom is raised in both cases.
                    Insere_Contato_Cliente_DataTable("Tel. Res.", _conteudo_linha_arquivo.Substring(256, 14).Trim(), "");
                    this.contTelRes++;
                }
                else
                {
                    Insere_Contato_Cliente_DataTable("Tel. Com.", _conteudo_linha_arquivo.Substring(256, 14).Trim(), "");
                }

                contTelCom++;
                //Contatos importados
                vTel = _conteudo_linha_arquivo.Substring(256, 14).Trim();
            }
            else
            {
                // A blank phone field rejects the whole proposal.
                nao_importar = true;
            }
        }


        /// <summary>
        /// Parses one 07 line. Amounts carry two implied decimals, so dividing by _casas_decimais
        /// (100) turns 00000000000012345 into 123.45.
        /// </summary>
        protected void pegaDadosParcela()
        {
            auxContadorParcelas++;
            if (auxContadorParcelas == 1)
            {
                this.apoepar_valor_pri = Convert.ToDouble(_conteudo_linha_arquivo.Substring(110, 17).Trim()) / _casas_decimais;
            }
            else
            {
                // Each installment after the first overwrites apoepar_valor_segunda, so the last
                // 07 line decides its value.
                this.apoepar_valor_segunda = Convert.ToDouble(_conteudo_linha_arquivo.Substring(110, 17).Trim()) / _casas_decimais;
            }

            // Only the second installment supplies the due date, in ddMMyyyy form; an all-zero
            // date becomes a single space.
            if (auxContadorParcelas == 2)
            {
                apoepar_dt_venc = _conteudo_linha_arquivo.Substring(34, 8).Trim();
                if (apoepar_dt_venc.TrimStart('0') != "" && !apoepar_dt_venc.Equals("00000000"))
                {
                    int dia = Convert.ToInt32(_conteudo_linha_arquivo.Substring(34, 2).Trim());
                    int mes = Convert.ToInt32(_conteudo_linha_arquivo.Substring(36, 2).Trim());
                    int ano = Convert.ToInt32(_conteudo_linha_arquivo.Substring(38, 4).Trim());
                    DateTime teste = new DateTime(ano, mes, dia);
                    apoepar_dt_venc = teste.ToShortDateString();
                }
                else
                {
                    apoepar_dt_venc = " ";
                }
            }

            // The payment form is read from each installment after the first: DC, DB and TA become
            // A, BA becomes B, and other codes stay unchanged. The last such line decides the
            // value.
            if (auxContadorParcelas != 1)
            {
                this.apoe_forma_pagto = _conteudo_linha_arquivo.Substring(30, 2).Trim();
                switch (this.apoe_forma_pagto)
                {
                    case "DC":
                        this.apoe_forma_pagto = "A";
                        break;
                    case "DB":
                        this.apoe_forma_pagto = "A";
                        break;
                    case "TA":
                        this.apoe_forma_pagto = "A";
                        break;
                    case "BA":
                        this.apoe_forma_pagto = "B";
                        break;
                }

                // & does not short-circuit, so the bank field at column 453 is read on every such
                // line. For form A with a bank number, apoe_obs is replaced by the bank, agency
                // and account details, which need the line to reach column 480.
                if (apoe_forma_pagto.Equals("A") & !(_conteudo_linha_arquivo.Substring(453, 4).Trim().Equals("")))
                {
                    apoe_obs = "";
                    apoe_obs = apoe_obs + " Número do banco: " + _conteudo_linha_arquivo.Substring(453, 4).Trim();
                    apoe_obs = apoe_obs + " Número da agência: " + _conteudo_linha_arquivo.Substring(457, 4).Trim();
                    apoe_obs = apoe_obs + " Dígito da agência: " + _conteudo_linha_arquivo.Substring(461, 2).Trim();
                    apoe_obs = apoe_obs + " Número da conta corrente: " + _conteudo_linha_arquivo.Substring(463, 15).Trim();
                    apoe_obs = apoe_obs + " Dígito da conta corrente: " + _conteudo_linha_arquivo.Substring(478, 2).Trim();
                }
            }

        }
        /// <summary>
        /// Parses the 01 header line. It returns false for endorsements and for failed producer,
        /// manager or broker steps, leaving a flag that makes the next lerArquivo call skip the
        /// rest of this proposal. Otherwise it fills the dates, amounts and policy number.
        /// </summary>
        protected Boolean pegaDadosFixos()
        {
            contadorLinhasNecessarias++;

            // A non-zero value in columns 206-207 marks an endorsement, which is counted, flagged
            // and not imported. A blank value makes Convert.ToInt32 throw.
            int veiMotivo = Convert.ToInt32(_conteudo_linha_arquivo.Substring(206, 2).Trim());
            if (veiMotivo != 0)
            {
                this.nao_importar = true;
                _NaoSaoPropostasAuto++;
                _SaoEndossos++;
                this.ultimaEndosso = true;

                return false;
            }
            else
            {
            	this.ultimaEndosso = false;
            }

           
            // Leading zeros are dropped, so 00123 becomes 123 before the producer lookup.
            this.codigoDoCorretorNaSeguradora = _conteudo_linha_arquivo.Substring(23, 5).Trim().TrimStart('0');

            this.flagNaoEncontrouProdutorTipoCorretorCadastrado = false;
            this.produtorTipoCorretorAssessoria = 0;
            this.produtorTipoGerenteAssessoria = 0;

            CControles ControleWSC = new CControles(this._ConenctionString);

            // The producer and manager checks, and the automatic broker creation, run only when
            // the licensee's document number matches cnpj_cpf_EVTENEX. For all other licensees
            // the header goes straight to dates and amounts.
            if (ControleWSC.getCNPJouCPF().Replace("-", "").Replace("/", "").Replace(".", "").Equals(Constantes.CWB.cnpj_cpf_EVTENEX))
            {
                _seguradora.consultar();
#region PRODUTOR
                CProdutor prod = new CProdutor(this._ConenctionString);
                

                // _seguradora.consultar runs first, so Susep and Fantasia are read after it for
                // the lookup and the error text.
                if (!prod.consultaProdutorPeloCodigoDoProdutorTipoCorretorNaSeguradora(codigoDoCorretorNaSeguradora, _seguradora.Susep))
                {
                    registrarErro(dsDataset,
                        "Código do Produtor " + codigoDoCorretorNaSeguradora + "  Tipo Corretor na Seguradora " + _seguradora.Fantasia +
                        "(" + _seguradora.Susep + ") não cadastrado (Cadastro de Produtores - Aba 4 - Código do Produtor na Seguradora)", "");
                    this.flagNaoEncontrouProdutorTipoCorretorCadastrado = true;
                    nao_importar = true;
                    return false;
                }

                // The manager lookup is keyed on the producer's internal code read here.
                produtorTipoCorretorAssessoria = prod.CodigoInterno;
                try
                {
                    
                    if (prod.consultaProdutorResponsavelPeloCodigoInternoDoProdutorTipoCorretor(
                        produtorTipoCorretorAssessoria))
                    {
                        produtorTipoGerenteAssessoria = prod.ProdutorResponsavel.CodigoInterno;
                    }
                    else
                    {
                        registrarErro(dsDataset,
                            "Produtor " + codigoDoCorretorNaSeguradora +
                            " Tipo Corretor não possui Gerente. Atualize o respectivo Cadastro de Produtores (produtor responsávell).", "");
                        this.flagNaoEncontrouProdutorTipoCorretorCadastrado = true;
                        nao_importar = true;
                        return false;
                    }
                }
                catch (Exception ex)
                {
                    // An exception during the manager lookup is handled exactly like a missing
                    // manager, with the exception message added to the error.
                    registrarErro(dsDataset,
                        "Produtor " + codigoDoCorretorNaSeguradora +
                        " Tipo Corretor não possui Gerente. Atualize o respectivo Cadastro de Produtores (produtor responsávell).", ex.Message);
                    this.flagNaoEncontrouProdutorTipoCorretorCadastrado = true;
                    nao_importar = true;
                    return false;
                }

#endregion
                this._corretor.ConnectionString = conn.ConnectionString;

                // The broker is looked up by producer code, then by producer name, then by trade
                // name. Only when all three miss is it created from the producer, with
                // produtorTipoCorretorAssessoria + 1000 as the second argument, so internal code
                // 57 gives 1057.
                if (_corretor.verificaSeExisteCorretor(prod.Codigo) == false &&
                    !_corretor.consultaCorretorPeloNomeNaSeguradora(prod.Nome) &&
                    !_corretor.consultaCorretorPeloNomeNaSeguradora(prod.Fantasia))
                {
                    try
                    {
                        _corretor.inserirCorretorApartirDoProdutor(produtorTipoCorretorAssessoria, produtorTipoCorretorAssessoria + 1000, filial);

                        // The existence check is called again after the insert, before
                        // _corretor.CodigoInterno is read below.
                        _corretor.verificaSeExisteCorretor(prod.Codigo);
                    }
                    catch (Exception ex)
                    {
                        registrarErro(dsDataset,
                            "Não foi possível integrar/cadastrar automaticamente o corretor importado " + codigoDoCorretorNaSeguradora + " no cadastro de corretores.", ex.Message);
                        this.flagNaoEncontrouProdutorTipoCorretorCadastrado = true;
                        nao_importar = true;
                        return false;
                    }


                }

                corretor = _corretor.CodigoInterno;



            }

            // The dates are ddMMyyyy at columns 30, 38 and 46, for sending, start of cover and end
            // of cover. An all-zero field gives an empty string, and non-numeric text throws.
            if (_conteudo_linha_arquivo.Substring(30, 8).TrimStart('0') != "" && !_conteudo_linha_arquivo.Substring(30, 8).Equals("00000000"))
            {
                int dia = Convert.ToInt32(_conteudo_linha_arquivo.Substring(30, 2).Trim());
                int mes = Convert.ToInt32(_conteudo_linha_arquivo.Substring(32, 2).Trim());
                int ano = Convert.ToInt32(_conteudo_linha_arquivo.Substring(34, 4).Trim());
                DateTime teste = new DateTime(ano, mes, dia);
                apoe_dt_envio = teste.ToShortDateString();
            }
            else
            {
                apoe_dt_envio = "";
            }

            if (_conteudo_linha_arquivo.Substring(38, 8).TrimStart('0') != "" && !_conteudo_linha_arquivo.Substring(30, 8).Equals("00000000"))
            {
                int dia = Convert.ToInt32(_conteudo_linha_arquivo.Substring(38, 2).Trim());
                int mes = Convert.ToInt32(_conteudo_linha_arquivo.Substring(40, 2).Trim());
                int ano = Convert.ToInt32(_conteudo_linha_arquivo.Substring(42, 4).Trim());
                DateTime teste = new DateTime(ano, mes, dia);
                apoe_vigencia_desde = teste.ToShortDateString();
            }
            else
            {
                apoe_vigencia_desde = "";
            }

            if (_conteudo_linha_arquivo.Substring(46, 8).TrimStart('0') != "" && !_conteudo_linha_arquivo.Substring(30, 8).Equals("00000000"))
            {
                int dia = Convert.ToInt32(_conteudo_linha_arquivo.Substring(46, 2).Trim());
                int mes = Convert.ToInt32(_conteudo_linha_arquivo.Substring(48, 2).Trim());
                int ano = Convert.ToInt32(_conteudo_linha_arquivo.Substring(50, 4).Trim());
                DateTime teste = new DateTime(ano, mes, dia);
                apoe_vigencia_ate = teste.ToShortDateString();
            }
            else
            {
                apoe_vigencia_ate = "";
            }

            apoe_renovacao = _conteudo_linha_arquivo.Substring(421, 1).Trim();
            
            // The renewal flag becomes text: 1 gives N, and any other value gives S.
            if(apoe_renovacao.Equals("1"))
            {
                apoe_renovacao = "N";
            }
            else
            {
                apoe_renovacao = "S";
            }

            // Columns 200-203 feed both _sequencial_veiculo and tot_itens.
            _sequencial_veiculo = Convert.ToInt32(_conteudo_linha_arquivo.Substring(200, 4).Trim());
            tparc = Convert.ToInt32(_conteudo_linha_arquivo.Substring(204, 2).Trim());
            if (tparc == 0)
            {
                tparc = 100; //Se o código da parcela = 0, então é a única parcela.
            }

            apoe_custo_apolice_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(147, 17).Trim());

            apoe_adicfrac_valor_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(129, 17).Trim()) / 100; //Valor fracionamento das parcelas

            valor_iof = Convert.ToDouble(_conteudo_linha_arquivo.Substring(165, 17).Trim());
            // A non-zero raw value v is stored as (v − 1) / 100, so 7898 gives 78.97; zero stays
            // zero.
            if (valor_iof != 0)
            {
                valor_iof = (valor_iof - 1) / 100;
            }

            apoe_premio_total_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(183, 17).Trim()) / _casas_decimais;

            tot_itens = _conteudo_linha_arquivo.Substring(200, 4).Trim();

            // Of the 20 characters at column 213, only the last 14 are kept, those starting at
            // column 219.
            apoe_num_seg = _conteudo_linha_arquivo.Substring(213, 20);
            apoe_num_seg = apoe_num_seg.Substring(6, 14);
            
            return true;
        }

        protected void pegaDadosDesconto()
        {
            // Columns 35-42 hold the commission discount with two implied decimals, so 00001050
            // gives 10.5.
            apoe_desconto_comissao = Convert.ToDouble(_conteudo_linha_arquivo.Substring(35, 8).Trim()) / _casas_decimais;
        }

        /// <summary>
        /// Consumes a run of consecutive 03 lines, one coverage per line, with the insured sum in
        /// columns 37-53 and the premium in columns 55-71, both with two implied decimals. The
        /// index totals and tot_premio_liq_itens restart from zero here, and each accepted line
        /// adds to them.
        /// </summary>
        protected void pegaDadosCobertura()
        {
            contadorLinhasNecessarias++;

            this.apoe_idx_is = 0;
            this.apoe_idx_premio = 0;
            this.apoe_idx_franquia = 0;

            this.tot_premio_liq_itens = 0;

            while (!LeuRegistroFinalizadorCobertura)
            {
                // Codes may come with or without a leading zero, so each test checks both forms.
                string codigoCobertura = _conteudo_linha_arquivo.Substring(32, 4).Trim();

                if (codigoCobertura.Equals("119") || codigoCobertura.Equals("0119"))
                {
                    //Invalidez
                    try
                    {
                        this.item_cob_appinvalidez_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(37, 17).Trim()) / _casas_decimais;
                        this.item_cob_is = item_cob_appinvalidez_is;

                        this.item_cob_appinvalidez_premio = Convert.ToDouble(_conteudo_linha_arquivo.Substring(55, 17).Trim()) / _casas_decimais;
                        this.item_cob_premio = item_cob_appinvalidez_premio;

                    }
                    catch
                    {
                        // On a parse error the line is passed over and the next line is read.
                        goto proximaLinhaCobertura;
                    }

                    // A failed insert rejects the proposal and skips the totals for this line, but
                    // the loop still goes on to the next 03 line.
                    if (!Inclui_Coberturas_Dataset(Meldarel.Lib.Constantes.CWB.CODIGOWB_COBERTURA_APP_INVALIDEZ, "COBERTURA TEM QUE EXISTIR", "C", "31",
                        item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                    {
                        nao_importar = true;
                        goto proximaLinhaCobertura;
                    }

                    apoe_idx_is = apoe_idx_is + item_cob_is;
                    apoe_idx_premio = apoe_idx_premio + item_cob_premio;
                    apoe_premio_liquido_orig = apoe_premio_liquido_orig + item_cob_premio;

                    this.tot_premio_liq_itens += item_cob_premio;
                }
                else if (codigoCobertura.Equals("120") || codigoCobertura.Equals("0120"))
                {
                    //Morte
                    try
                    {
                        this.item_cob_appmorte_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(37, 17).Trim()) / _casas_decimais;
                        this.item_cob_is = item_cob_appmorte_is;

                        this.item_cob_appmorte_premio = Convert.ToDouble(_conteudo_linha_arquivo.Substring(55, 17).Trim()) / _casas_decimais;
                        this.item_cob_premio = item_cob_appmorte_premio;
                    }
                    catch
                    {
                        goto proximaLinhaCobertura;
                    }

                    if (!Inclui_Coberturas_Dataset(Meldarel.Lib.Constantes.CWB.CODIGOWB_COBERTURA_APP_MORTE, "COBERTURA TEM QUE EXISTIR", "C", "31",
                        item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                    {
                        nao_importar = true;
                        goto proximaLinhaCobertura;
                    }

                    apoe_idx_is = apoe_idx_is + item_cob_is;
                    apoe_idx_premio = apoe_idx_premio + item_cob_premio;
                    apoe_premio_liquido_orig = apoe_premio_liquido_orig + item_cob_premio;

                    this.tot_premio_liq_itens += item_cob_premio;
                }
                else if (codigoCobertura.Equals("201") || codigoCobertura.Equals("0201"))
                {
                    //Casco - #CASCO#
                    try
                    {
                        this.item_cob_casco_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(37, 17).Trim()) / _casas_decimais;
                        this.item_cob_is = item_cob_casco_is;

                        this.item_cob_casco_premio = Convert.ToDouble(_conteudo_linha_arquivo.Substring(55, 17).Trim()) / _casas_decimais;
                        this.item_cob_premio = item_cob_casco_premio;

                    }
                    catch
                    {
                        goto proximaLinhaCobertura;
                    }

                    if (!Inclui_Coberturas_Dataset(Meldarel.Lib.Constantes.CWB.CODIGOWB_COBERTURA_CASCO_VALOR_MERCADO, "COBERTURA TEM QUE EXISTIR", "C", "31",
                        item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                    {
                        nao_importar = true;
                        goto proximaLinhaCobertura;
                    }
                    apoe_idx_is = apoe_idx_is + item_cob_is;
                    apoe_idx_premio = apoe_idx_premio + item_cob_premio;
                    apoe_premio_liquido_orig = apoe_premio_liquido_orig + item_cob_premio;

                    this.tot_premio_liq_itens += item_cob_premio;
                }
                else if (codigoCobertura.Equals("204") || codigoCobertura.Equals("0204"))
                {
                    //RCFD-M
                    try
                    {
                        this.item_cob_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(37, 17).Trim()) / _casas_decimais;

                        this.item_cob_rcfdm_premio = Convert.ToDouble(_conteudo_linha_arquivo.Substring(55, 17).Trim()) / _casas_decimais;
                        this.item_cob_premio = item_cob_rcfdm_premio;

                    }
                    catch
                    {
                        goto proximaLinhaCobertura;
                    }

                    if (!Inclui_Coberturas_Dataset(334, "COBERTURA TEM QUE EXISTIR", "C", "31",
                        item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                    {
                        nao_importar = true;
                        goto proximaLinhaCobertura;
                    }
                    apoe_idx_is = apoe_idx_is + item_cob_is;
                    apoe_idx_premio = apoe_idx_premio + item_cob_premio;
                    apoe_premio_liquido_orig = apoe_premio_liquido_orig + item_cob_premio;

                    this.tot_premio_liq_itens += item_cob_premio;
                }
                else if (codigoCobertura.Equals("205") || codigoCobertura.Equals("0205"))
                {
                    //RCFD-C
                    try
                    {
                        this.item_cob_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(37, 17).Trim()) / _casas_decimais;

                        this.item_cob_rcfdc_premio = Convert.ToDouble(_conteudo_linha_arquivo.Substring(55, 17).Trim()) / _casas_decimais;
                        this.item_cob_premio = item_cob_rcfdc_premio;
                    }
                    catch
                    {
                        goto proximaLinhaCobertura;
                    }

                    if (!Inclui_Coberturas_Dataset(335, "COBERTURA TEM QUE EXISTIR", "C", "31",
                        item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                    {
                        nao_importar = true;
                        goto proximaLinhaCobertura;
                    }
                    apoe_idx_is = apoe_idx_is + item_cob_is;
                    apoe_idx_premio = apoe_idx_premio + item_cob_premio;
                    apoe_premio_liquido_orig = apoe_premio_liquido_orig + item_cob_premio;

                    this.tot_premio_liq_itens += item_cob_premio;
                }
                else if (codigoCobertura.Equals("116") || codigoCobertura.Equals("0116"))
                {
                    //DM
                    try
                    {
                        this.item_cob_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(37, 17).Trim()) / _casas_decimais;

                        this.item_cob_danosmorais_premio = Convert.ToDouble(_conteudo_linha_arquivo.Substring(55, 17).Trim()) / _casas_decimais;
                        this.item_cob_premio = item_cob_danosmorais_premio;
                    }
                    catch
                    {
                        goto proximaLinhaCobertura;
                    }

                    apoe_idx_is = apoe_idx_is + item_cob_is;
                    apoe_idx_premio = apoe_idx_premio + item_cob_premio;
                    apoe_premio_liquido_orig = apoe_premio_liquido_orig + item_cob_premio;
                }
                else
                {
                    // Any other code is added as OUTROS1, OUTROS2 and so on only when its premium
                    // is non-zero, but its insured sum and premium enter the totals either way.
                    try
                    {
                        this.item_cob_is = Convert.ToDouble(_conteudo_linha_arquivo.Substring(37, 17).Trim()) / _casas_decimais;

                        this.item_cob_premio = Convert.ToDouble(_conteudo_linha_arquivo.Substring(55, 17).Trim()) / _casas_decimais;
                        if (item_cob_premio != 0)
                        {
                            contadorCoberturasOutros++;
                            if (!Inclui_Coberturas_Dataset(-1, "OUTROS" + contadorCoberturasOutros, "A", "31",
                                item_cob_is, item_cob_premio, item_cob_franquia, "", 0, 0, false, ""))
                            {
                                nao_importar = true;
                                goto proximaLinhaCobertura;
                            }
                        }
                    }
                    catch
                    {
                        goto proximaLinhaCobertura;
                    }
                    this.apoe_idx_is = apoe_idx_is + item_cob_is;
                    this.apoe_idx_premio = apoe_idx_premio + item_cob_premio;
                    this.apoe_premio_liquido_orig = apoe_premio_liquido_orig + item_cob_premio;

                    this.tot_premio_liq_itens += item_cob_premio;

                }



                // Reads one line ahead. When that line is not 03, the loop stops and the last 03
                // line is put back as current, so the caller's next read moves past it and the
                // line read here is not processed.
                proximaLinhaCobertura:
                string conteudo_linha_anterior = _conteudo_linha_arquivo;

                // The code becomes 03, which lerArquivo later reads as a sign that detail lines
                // were consumed.
                this._auxCodigoRegistroMapfreAnterior = _conteudo_linha_arquivo.Substring(0, 2);
                this._conteudo_linha_arquivo = srArquivoProposta.ReadLine();
                if (!_conteudo_linha_arquivo.Substring(0, 2).Equals("03"))
                {
                    LeuRegistroFinalizadorCobertura = true;
                    _conteudo_linha_arquivo = conteudo_linha_anterior; //associa conteudo final da linha anterior
                }
            }
        }

        protected void pegaDadoBeneficiario()
        {
            // Takes 30 characters from column 33 without trimming, so any padding spaces stay.
            this.beneficiario = _conteudo_linha_arquivo.Substring(33, 30);
        }

        /// <summary>
        /// Adds the net premium, policy cost and fractioning charge, then multiplies the sum by the
        /// coefficient minus one: (1000 + 50 + 20) × (1.0738 − 1) ≈ 78.97.
        /// </summary>
        private double CalcularValorIOF_comCoeficiente(double apoe_premio_liquido_orig, double apoe_custo_apolice_orig, double apoe_adicfrac_valor_orig, double coeficiente_iof)
        {
            return ((apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) * (coeficiente_iof - 1));
        }

        /// <summary>
        /// Reports success without doing any work of its own.
        /// </summary>
        protected override bool AtualizaApolice_BD()
        {
            return true;
        }


        /// <summary>
        /// Runs when a proposal ends and acts only if nothing rejected it. It fills totals the file
        /// left at zero, then writes the client, item, template, complement and policy to the
        /// datasets in that order. A failing insert marks the proposal rejected, but the later
        /// inserts still run, and lerArquivo then returns false.
        /// </summary>
        public void verificaEGuarda()
        {
            if (!nao_importar)
            {
                // Se não veio informado no arquivo, calcula o IOF
                if (valor_iof == 0 && coeficiente_iof != 0)
                {
                    valor_iof = CalcularValorIOF_comCoeficiente(this.apoe_premio_liquido_orig, 
                                                                this.apoe_custo_apolice_orig,
                                                                this.apoe_adicfrac_valor_orig, 
                                                                coeficiente_iof);
                }

                // prêmio total
                if (apoe_premio_total_orig == 0)
                {
                    // The total is rebuilt from its parts only when the file gave zero.
                    apoe_premio_total_orig = apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig + valor_iof;
                }
                apoe_premio_liquido_orig = Math.Round(apoe_premio_liquido_orig, 2);

                // calculando o percentual do iof
                if (perc_iof == 0)
                {
                    // The IOF percentage is taken against the total without IOF: an IOF of 78.97
                    // on a total of 1148.97 gives 78.97 × 100 / 1070 ≈ 7.38.
                    perc_iof = (valor_iof * 100) / (apoe_premio_total_orig - valor_iof); 
                    perc_iof = Math.Round(perc_iof, 2);
                }

                // tot_premio_liq_itens leaves out coverage 116, so this value can differ from
                // apoe_premio_liquido_orig.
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
        }
        protected override string fecharArquivo()
        {
            // Closes the reader opened in abrirArquivo; the method always returns an empty string.
            srArquivoProposta.Close();

            return "";
        }
    }
}
