/*
 * Imports issued policies from a fixed-width text file keyed by a two-digit record type: 01 opens
 * a policy, 07 carries installment values, 09 the insured party and 10 ends the file. abrirArquivo
 * counts the 01 records into totalEmissoes and reopens the reader. lerArquivo then makes one pass
 * per counted policy, reading records until the next 01 or the 10 closes the current one.
 * _conteudo_linha_arquivo, linhaAnterior, primeiraPassada and _auxCodigoRegistroMapfreAnterior
 * carry the line already read and the previous record type from one pass to the next. Policies
 * whose 01 record sets _ehEndosso are skipped, and the rest are stored through verificaEGuarda.
 */
using System;
using System.IO;
using System.Data.SqlClient;

namespace ImportacaoEmissao
{
    /// <summary>
    /// Supplies the base class's open, read, parse and close overrides for the two-digit record
    /// layout.
    /// </summary>
    public class ImportacaoEmissaoMapfre : ImportacaoEmissao
    {
        /// <summary>
        /// Reader shared by abrirArquivo, lerArquivo and pegaDadosEmissao, which all advance it.
        /// </summary>
        protected StreamReader srArquivoEmissao;
        /// <summary>
        /// Line being parsed. Between passes of lerArquivo it holds the 01 record that closed the
        /// previous policy.
        /// </summary>
        private string _conteudo_linha_arquivo;
        /// <summary>
        /// Set for a policy flagged by _ehEndosso; while it is set, verificaEGuarda stores nothing.
        /// </summary>
        private bool nao_importar;
        /// <summary>
        /// Set by pegaDadosEmissao when the value at offset 206 is non-zero, so that the next step
        /// of lerArquivo skips ahead to the next 01 or 10 record.
        /// </summary>
        private bool _ehEndosso = false;
        /// <summary>
        /// Policies begun in the current file; while it is 1, lerArquivo always reads a fresh line.
        /// </summary>
        private int numEmissoesLidas;
        /// <summary>
        /// Divisor for monetary fields with two implied decimals: 12345 becomes 123.45.
        /// </summary>
        private int _casas_decimais = 100;
        /// <summary>
        /// Copy of the 01 line that closed the last policy, used when the next read returns
        /// nothing.
        /// </summary>
        private string linhaAnterior;
        private int leuRegistro01;
        /// <summary>
        /// True when the current line is a 01 record already read, which the next step must parse
        /// instead of reading past it.
        /// </summary>
        private bool primeiraPassada;
        /// <summary>
        /// Type of the record before the current line; a 01 that follows a higher type marks the
        /// start of the next policy.
        /// </summary>
        private string _auxCodigoRegistroMapfreAnterior = "00";

        public ImportacaoEmissaoMapfre(string connectionString, Meldarel.Lib.CSeguradora seguradora
            , bool _ProcuraArquivoPorExtensao
            , string mascaraArquivos
            , string ExtensaoArquivo1
            , string ExtensaoArquivo2
            , string ExtensaoArquivo3
            , bool ProcuraArquivoDigitalPorExtensao
            , string mascaraArquivosApolicesDigitais
            , bool UmaPropostaPorArquivo
            , bool calcularPremioTotal
            , bool semInfoParcelas
            , Premio validaPremioTotalOuPremioLiq
            , string usuario
            , string ExtensaoArquivoDigital1 = ""
            , string ExtensaoArquivoDigital2 = "")
            : base(connectionString, seguradora
            , _ProcuraArquivoPorExtensao
            , mascaraArquivos
            , ExtensaoArquivo1
            , ExtensaoArquivo2
            , ExtensaoArquivo3
            , ProcuraArquivoDigitalPorExtensao
            , mascaraArquivosApolicesDigitais
            , UmaPropostaPorArquivo
            , calcularPremioTotal
            , semInfoParcelas
            , validaPremioTotalOuPremioLiq
            , usuario
            , ExtensaoArquivoDigital1
            , ExtensaoArquivoDigital2
            , "")
        {

            // When files are not searched by extension, the mask is the only way to find them, so
            // an empty mask stops construction.
            if (!_ProcuraArquivoPorExtensao && mascaraArquivos.Equals(""))
            {
                throw new Exception("Máscara de arquivos de emissão a serem importados não informada.");
            }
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
        /// Counts the 01 records and reopens the file so lerArquivo starts at the first line. It
        /// also resets the previous record type and the policy counter, so each file starts from
        /// the same state. Any failure returns false.
        /// </summary>
        protected override bool abrirArquivo(string NomeArquivo)
        {
            try
            {
                totalEmissoes = 0;
                _auxCodigoRegistroMapfreAnterior = "00";
                srArquivoEmissao = new StreamReader(NomeArquivo);
                _conteudo_linha_arquivo = srArquivoEmissao.ReadLine();
                string tipo_registro = _conteudo_linha_arquivo.Substring(0, 2);

                while (tipo_registro != null)
                {
                    if (tipo_registro == "01")
                    {
                        totalEmissoes++;
                    }
                    tipo_registro = srArquivoEmissao.ReadLine();
                    // Blank lines skip the two-character cut and the loop reads the next line.
                    if (tipo_registro != null && tipo_registro.Trim() == "")
                    {
                        continue;
                    }

                    if (tipo_registro != null)
                    {
                        tipo_registro = tipo_registro.Substring(0, 2);
                    }
                }
                srArquivoEmissao.Close();
                srArquivoEmissao = new StreamReader(NomeArquivo);
                numEmissoesLidas = 0;
                return true;
            }
            catch
            {
                return false;
            }
        }

        protected override string fecharArquivo()
        {
            // Closes the reader opened by abrirArquivo; the returned text names the file mask for
            // the log.
            srArquivoEmissao.Close();
            srArquivoEmissao.Dispose();

            return "Importação de Emissão Mapfre - Fechar Arq: " + MascaraArquivos;
        }

        protected override bool Valida_Nomenclatura_ArquivoApoliceDigital(string NomeArq)
        {
            // Accepts the file name exactly when Ignora_Nomenclatura_ArquivosDigitaisEDIWEB
            // returns true.
            if (!Ignora_Nomenclatura_ArquivosDigitaisEDIWEB(NomeArq))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Makes one pass per counted policy. Each pass resets the policy fields and reads records
        /// into them until a 01 that follows detail records, or the 10 trailer, closes the policy,
        /// which verificaEGuarda then stores. An exception anywhere returns false, and that
        /// includes reaching the end of the file while skipping.
        /// </summary>
        protected override bool lerArquivo(string NomeArq)
        {
            primeiraPassada = false;
            _ehEndosso = false;
            for (int i = 0; i < totalEmissoes; i++)
            {
                try
                {
                    // From the second pass on, the line left over from the previous pass is the
                    // next policy's 01 record, so it is parsed without a new read.
                    if (i > 0)
                    {
                        primeiraPassada = true;
                    }

                    Inicializa_variaveis();
                    bool break_arquivo = false;
                    bool ok = true;
                    nao_importar = false;
                    int qtdApolice = 1;

                    numEmissoesLidas++;
                    qtdPropostaLida++;

                    while (!break_arquivo)
                    {
                        // After a flagged 01 record, lines are discarded up to the next 01 or 10.
                        // The i++ uses up the skipped policy's place in the count, and
                        // primeiraPassada makes the next step parse the line that was found
                        // instead of reading past it.
                        if (_ehEndosso)
                        {
                            if (_conteudo_linha_arquivo != null)
                            {
                                _auxCodigoRegistroMapfreAnterior = _conteudo_linha_arquivo.Substring(0, 2);
                            }

                            _conteudo_linha_arquivo = srArquivoEmissao.ReadLine();

                            while (!_conteudo_linha_arquivo.Substring(0, 2).Equals("01") && !_conteudo_linha_arquivo.Substring(0, 2).Equals("10"))
                            {
                                _auxCodigoRegistroMapfreAnterior = _conteudo_linha_arquivo.Substring(0, 2);
                                _conteudo_linha_arquivo = srArquivoEmissao.ReadLine();
                            }

                            i++;
                            break_arquivo = false;
                            ok = true;
                            qtdApolice = 1;
                            numEmissoesLidas++;
                            qtdPropostaLida++;
                            _ehEndosso = false;
                            _auxCodigoRegistroMapfreAnterior = "01";

                            // nao_importar is cleared only when a 01 was found. If the skip
                            // stopped at the 10 trailer it stays set, and the trailer's
                            // verificaEGuarda stores nothing.
                            if (_conteudo_linha_arquivo.Substring(0, 2).Equals("01"))
                            {
                                nao_importar = false;
                            }

                            primeiraPassada = true;
                        }
                        else
                        {
                            // The first pass always reads. Later passes read only after the held
                            // 01 line has been parsed, which clears primeiraPassada.
                            if (numEmissoesLidas == 1)
                            {
                                if (_conteudo_linha_arquivo != null)
                                {
                                    _auxCodigoRegistroMapfreAnterior = _conteudo_linha_arquivo.Substring(0, 2);
                                }
                                _conteudo_linha_arquivo = srArquivoEmissao.ReadLine();
                            }
                            else if (!primeiraPassada)
                            {
                                if (_conteudo_linha_arquivo != null)
                                {
                                    _auxCodigoRegistroMapfreAnterior = _conteudo_linha_arquivo.Substring(0, 2);
                                }
                                _conteudo_linha_arquivo = srArquivoEmissao.ReadLine();
                            }

                            // In a later pass, an empty or missing line falls back to the 01 line
                            // saved at the end of the previous pass.
                            if ((_conteudo_linha_arquivo == null || _conteudo_linha_arquivo.Equals("")) && numEmissoesLidas > 1)
                            {
                                _conteudo_linha_arquivo = linhaAnterior;
                            }

                            leuRegistro01++;

                            if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("01"))
                            {
                                if (ok)
                                {
                                    // A 01 closes the current policy when the previous record type
                                    // is greater than 01, or when qtdApolice has reached
                                    // qtdPropostaLida + 1. The line stays in
                                    // _conteudo_linha_arquivo and linhaAnterior for the next pass.
                                    // For example, with records 01, 07, 09, 01, the previous type
                                    // at the second 01 is 9, and 9 > 1, so the first policy is
                                    // stored.
                                    if ((int.Parse(_auxCodigoRegistroMapfreAnterior) > int.Parse(_conteudo_linha_arquivo.Substring(0, 2).Trim())) || (qtdApolice == qtdPropostaLida + 1))
                                    {
                                        break_arquivo = true;
                                        linhaAnterior = _conteudo_linha_arquivo;
                                        verificaEGuarda();
                                        _auxCodigoRegistroMapfreAnterior = "01";
                                        qtdApolice++;
                                        nao_importar = false;
                                        continue;
                                    }
                                    else
                                    {
                                        // The first 01 of a pass is only counted here; it is
                                        // parsed below.
                                        qtdApolice++;
                                    }
                                }
                            }

                            int regEspecial = Convert.ToInt32(_conteudo_linha_arquivo.Substring(0, 2).Trim());

                            // The trailer stores the policy in progress and ends the whole read,
                            // even if fewer passes were made than were counted.
                            if (regEspecial == 10)
                            {
                                break_arquivo = true;
                                FlagLeituraCompletaArq = true;
                                verificaEGuarda();
                                _auxCodigoRegistroMapfreAnterior = "10";
                                return ok;
                            }

                            // A false result also comes from a flagged 01 record, which starts the
                            // skip without leaving the loop.
                            if (!pegaDadosEmissao())
                            {
                                ok = false;
                            }
                            else
                            {
                                ok = true;
                            }
                        }
                    }
                }
                catch
                {
                    return false;
                }
            }

            // Reached when every counted pass finishes without meeting a 10 record.
            FlagLeituraCompletaArq = true;
            return true;
        }

        /// <summary>
        /// Dispatches the current line by record type; types other than 01, 07 and 09 are ignored.
        /// Any conversion error returns false.
        /// </summary>
        protected bool pegaDadosEmissao()
        {
            try
            {
                if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("01"))
                {
                    // Parsing the held 01 line ends the no-read state, so the next step reads from
                    // the file again.
                    primeiraPassada = false;
                    pegaDadosFixos();

                    // A non-zero value in the two digits at offset 206 clears the fields and flags
                    // the policy, so it is neither stored nor parsed further; non-digits there
                    // throw and return false.
                    if ((Convert.ToInt32(_conteudo_linha_arquivo.Substring(206, 2).Trim()) != 0))
                    {
                        _ehEndosso = true;
                        nao_importar = true;
                        Inicializa_variaveis();
                        return false;
                    }
                    else if (_ehEndosso)
                    {
                        _auxCodigoRegistroMapfreAnterior = _conteudo_linha_arquivo.Substring(0, 2);

                        _conteudo_linha_arquivo = srArquivoEmissao.ReadLine();
                        pegaDadosEmissao();
                    }

                    _ehEndosso = false;
                }
                else if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("07"))
                {
                    pegaDadosParcela();
                }
                else if (_conteudo_linha_arquivo.Substring(0, 2).Trim().Equals("09"))
                {
                    pegaDadosSegurado();
                }

                // This runs after every record, so with _calcularPremioTotal set the table is
                // updated as each 01, 07 or 09 record adds its values.
                if (_calcularPremioTotal)
                {
                    Atualiza_Apolices_DataTable();
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads the fixed fields of the 01 record: branch, three dates, total premium, item and
        /// installment counts and the identifiers. The flag check in pegaDadosEmissao runs after
        /// this method.
        /// </summary>
        protected void pegaDadosFixos()
        {
            int dia;
            int mes;
            int ano;
            DateTime data;

            ramo = Convert.ToInt32(_conteudo_linha_arquivo.Substring(418, 3).Trim());
            ramoLidoDoArquivo = _conteudo_linha_arquivo.Substring(418, 3).Trim();

            // Dates are stored as ddMMyyyy. An all-zero field leaves the date empty; any other
            // value is formatted as the current culture's short date.
            if (_conteudo_linha_arquivo.Substring(30, 8).TrimStart(new Char[] { '0' }) != "")
            {
                dia = Convert.ToInt32(_conteudo_linha_arquivo.Substring(30, 2).Trim());
                mes = Convert.ToInt32(_conteudo_linha_arquivo.Substring(32, 2).Trim());
                ano = Convert.ToInt32(_conteudo_linha_arquivo.Substring(34, 4).Trim());
                data = new DateTime(ano, mes, dia);

                apoe_dt_emissao = data.ToShortDateString();
            }
            else
            {
                apoe_dt_emissao = "";
            }

            if (_conteudo_linha_arquivo.Substring(38, 8).TrimStart(new Char[] { '0' }) != "")
            {
                dia = Convert.ToInt32(_conteudo_linha_arquivo.Substring(38, 2).Trim());
                mes = Convert.ToInt32(_conteudo_linha_arquivo.Substring(40, 2).Trim());
                ano = Convert.ToInt32(_conteudo_linha_arquivo.Substring(42, 4).Trim());
                data = new DateTime(ano, mes, dia);

                apoe_vigencia_desde = data.ToShortDateString();
            }
            else
            {
                apoe_vigencia_desde = "";
            }

            if (_conteudo_linha_arquivo.Substring(46, 8).TrimStart(new Char[] { '0' }) != "")
            {
                dia = Convert.ToInt32(_conteudo_linha_arquivo.Substring(46, 2).Trim());
                mes = Convert.ToInt32(_conteudo_linha_arquivo.Substring(48, 2).Trim());
                ano = Convert.ToInt32(_conteudo_linha_arquivo.Substring(50, 4).Trim());
                data = new DateTime(ano, mes, dia);

                apoe_vigencia_ate = data.ToShortDateString();
            }
            else
            {
                apoe_vigencia_ate = "";
            }

            // The rate is computed before this line's total premium is read, so it uses the
            // premium, cost and fractioning values the fields hold at this point. It is computed
            // only while perc_iof is zero and the base is positive.
            if (perc_iof == 0 && (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) > 0)
            {
                perc_iof = (((apoe_premio_total_orig / (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig)) - 1)) * 100;

                perc_iof = Math.Round(perc_iof, 2);
            }
            // 17 digits at offset 183 divided by 100, so 00000000000012345 gives 123.45.
            apoe_premio_total_orig = (Convert.ToDouble(_conteudo_linha_arquivo.Substring(183, 17).Trim())) / _casas_decimais;

            if (apoe_premio_liquido_orig != 0)
            {
                apoe_idx_premio = apoe_premio_liquido_orig;
            }
            // pegaDadosParcela later uses this tparc to scale the installment value, so 07 records
            // depend on the 01 record read before them.
            tot_itens = _conteudo_linha_arquivo.Substring(200, 2).Trim();
            tparc = Convert.ToInt32(_conteudo_linha_arquivo.Substring(204, 2).Trim());
            // The 20-character number is kept whole in apoe_num_seg_old. The value used is its
            // last 14 characters, which also serve as the internal proposal code.
            apoe_num_seg = _conteudo_linha_arquivo.Substring(213, 20);
            apoe_num_seg_old = apoe_num_seg;
            apoe_num_seg = apoe_num_seg.Substring(6, 14);

            proposta_porto_codigo_interno = apoe_num_seg;

            apoe_num_apolice = _conteudo_linha_arquivo.Substring(5, 13).Trim();
        }

        /// <summary>
        /// Reads a 09 record. The name comes in two 30-character halves joined by a space and
        /// trimmed, and the flag at offset 32 chooses the document format.
        /// </summary>
        protected void pegaDadosSegurado()
        {
            nome = _conteudo_linha_arquivo.Substring(51, 30).Trim();
            string nomeAux = _conteudo_linha_arquivo.Substring(81, 30).Trim();

            nome = nome + " " + nomeAux;
            nome = nome.Trim();

            cliente = nome;

            cpf_cnpj = _conteudo_linha_arquivo.Substring(33, 18).TrimStart(new Char[] { '0' });

            // Flag 1 formats a CPF, so 12345678901 becomes 123456789-01. Any other flag pads to 15
            // digits as a CNPJ, so 12345678000195 becomes 012345678/0001-95.
            if (_conteudo_linha_arquivo.Substring(32, 1).Trim() == "1")
            {
                cpf_cnpj = cpf_cnpj.PadLeft(11, '0');
                cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 2) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
            }
            else
            {
                cpf_cnpj = cpf_cnpj.PadLeft(15, '0');
                cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 6) + "/" + cpf_cnpj.Substring(cpf_cnpj.Length - 6, 4) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
            }
        }

        /// <summary>
        /// Reads a 07 record. The fractioning charge and policy cost are 17-digit values divided by
        /// 100. The per-installment net premium is multiplied by tparc from the 01 record, so
        /// 100.00 over four installments gives 400.00, which also becomes the premium index.
        /// </summary>
        protected void pegaDadosParcela()
        {
            apoe_adicfrac_valor_orig = (Convert.ToDouble(_conteudo_linha_arquivo.Substring(59, 17).Trim())) / _casas_decimais;
            apoe_custo_apolice_orig = (Convert.ToDouble(_conteudo_linha_arquivo.Substring(76, 17).Trim())) / _casas_decimais;
            apoepar_premio_liquido_orig = (Convert.ToDouble(_conteudo_linha_arquivo.Substring(43, 17).Trim()) / _casas_decimais) * tparc;

            apoe_idx_premio = apoepar_premio_liquido_orig;
        }

        protected override bool Trata_Diferenca_Especifica_Seguradora()
        {
            return true;
        }

        /// <summary>
        /// Stores the parsed policy unless it is flagged. The net premium is rounded to two
        /// decimals, the row is inserted and the fields are reset for the next policy. For a
        /// flagged policy the fields are left as they are.
        /// </summary>
        public void verificaEGuarda()
        {
            if (!nao_importar)
            {
                this.apoe_premio_liquido_orig = Math.Round(this.apoe_premio_liquido_orig, 2);
                Insere_Apolices_DataTable();
                Inicializa_variaveis();
            }
        }
    }
}
