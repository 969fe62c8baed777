/*
 * Imports issued insurance policies from a fixed-width text file in which the first character of
 * each line is the record type: 0 header, 1 policy, 2 detail and 8 trailer. abrirArquivo counts
 * the type 1 records into totalEmissoes and then reopens the reader at the start, so it must run
 * before lerArquivo. lerArquivo reads lines from that same reader up to the trailer and hands each
 * policy line to pegaDadosCapaEmissao. The header picks the company record used for the file, and
 * a policy's product code can switch it for that policy alone. Parsed values go into inherited
 * fields and then into the base class's data table, and fecharArquivo releases the reader.
 */
using Meldarel.Lib;
using System;
using System.IO;
using System.Text.RegularExpressions;

namespace ImportacaoEmissao
{
    /// <summary>
    /// Supplies the base class's open, read, parse and close overrides for this one-character
    /// record layout.
    /// </summary>
    public class ImportacaoEmissaoLiberty : ImportacaoEmissao
    {

        /// <summary>
        /// Reader shared by abrirArquivo, lerArquivo and fecharArquivo; abrirArquivo replaces it
        /// with a fresh reader after counting, so reading starts again at the first line.
        /// </summary>
        protected StreamReader srAquivoEmissao;
        /// <summary>
        /// Line being parsed. lerArquivo sets it and pegaDadosCapaEmissao reads fixed offsets from
        /// it; for the new layout it holds the shortened copy.
        /// </summary>
        private string _conteudo_linha_arquivo = "";
        /// <summary>
        /// Divisor for monetary fields, which carry four implied decimals: the digits 1234500
        /// become 123.45.
        /// </summary>
        private int _casas_decimais = 10000;
        /// <summary>
        /// When not empty, lerArquivo takes its next line from here instead of the reader and then
        /// clears it.
        /// </summary>
        private string aux_conteudo = "";
        /// <summary>
        /// Three-character code from the header record that chooses between the two header company
        /// records.
        /// </summary>
        private string codigoLibertyouIndiana;
        /// <summary>
        /// Product code from the policy record, compared with the four codes that switch the
        /// company.
        /// </summary>
        private string codProdutoAliro;
        /// <summary>
        /// Company chosen from the header. It is restored on each policy whose product code does
        /// not switch company, so a switch never carries into the next policy.
        /// </summary>
        private CSeguradora seguradoraCabecalho;
        /// <summary>
        /// True when the current policy record uses the longer layout; it stays set for the type 2
        /// records that follow it.
        /// </summary>
        private bool layoutNovo;
        private string _NoDocumento;

        /// <summary>
        /// Set to "Apolice" by the constructor.
        /// </summary>
        protected string NoDocumento
        {
            get { return _NoDocumento; }
            set { _NoDocumento = value; }
        }

        /// <summary>
        /// Passes every setting to the base class, with an empty string as the last argument, and
        /// then checks the file mask.
        /// </summary>
        public ImportacaoEmissaoLiberty(string connectionString, CSeguradora seguradora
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
            , string ExtensaoArquivoDigital2 = ""
            ) : base(connectionString, seguradora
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
            // an empty mask stops construction with an exception.
            if (!_ProcuraArquivoPorExtensao && mascaraArquivos.Equals(""))
            {
                throw new Exception("Máscara de arquivos de emissão a serem importados não informada.");
            }

            NoDocumento = "Apolice";

        }

        public override bool converterArquivos()
        {
            return true;
        }

        protected override bool Converter_Apolices_Digitais()
        {
            return true;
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
        /// Counts the policies in the file, then reopens it so lerArquivo starts at the first line.
        /// Any failure returns false.
        /// </summary>
        protected override bool abrirArquivo(string NomeArquivo)
        {
            try
            {
                totalEmissoes = 0;

                srAquivoEmissao = new StreamReader(NomeArquivo);
                _conteudo_linha_arquivo = srAquivoEmissao.ReadLine();
                // A file with no lines, or with a blank first line, makes this throw, and the
                // catch turns that into false.
                string tipo_registro = _conteudo_linha_arquivo.Substring(0, 1);

                while (tipo_registro != null)
                {
                    if (tipo_registro == "1")
                    {
                        totalEmissoes++;
                    }
                    tipo_registro = srAquivoEmissao.ReadLine();
                    // Blank lines skip the one-character cut, which would throw on them, and the
                    // loop goes on to read the next line.
                    if (tipo_registro != null && tipo_registro.Trim() == "")
                    {
                        continue;
                    }

                    if (tipo_registro != null)
                    {
                        tipo_registro = tipo_registro.Substring(0, 1);
                    }
                }
                // Counting needed a full pass, so the reader is closed and reopened to rewind it.
                srAquivoEmissao.Close();
                srAquivoEmissao = new StreamReader(NomeArquivo);

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Reads lines up to the type 8 trailer and dispatches on the first character. It stops
        /// early when a policy fails to parse. Any exception returns false, and that includes
        /// reaching the end of the file without a trailer, because Substring then runs on a null
        /// line.
        /// </summary>
        protected override bool lerArquivo(string NomeArq)
        {
            try
            {
                bool break_arquivo = false;
                bool ok = true;

                while (!break_arquivo && ok != false)
                {
                    if (aux_conteudo == "")
                    {
                        _conteudo_linha_arquivo = srAquivoEmissao.ReadLine();
                    }
                    else
                    {
                        _conteudo_linha_arquivo = aux_conteudo;
                        aux_conteudo = "";
                    }

                    // Record types other than 0, 1, 2 and 8 fall through the switch and are
                    // ignored; a first character that is not a digit throws.
                    switch (Convert.ToInt32(_conteudo_linha_arquivo.Substring(0, 1).Trim()))
                    {
                        case (0):

                            codigoLibertyouIndiana = _conteudo_linha_arquivo.Substring(39, 3).Trim();

                            // Code "518" selects one company record and any other code selects the
                            // second. Each is loaded with consultar and becomes both Seguradora
                            // and seguradora for the policies that follow.
                            if (codigoLibertyouIndiana.Equals("518"))
                            {
                                CSeguradora seguradoraLiberty = new CSeguradora(_connectionString, Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_LIBERTY);
                                seguradoraLiberty.consultar();
                                Seguradora = seguradoraLiberty;
                                Seguradora.consultar();
                                seguradora = Seguradora.seguradora;
                            }
                            else
                            {
                                CSeguradora seguradoraIndiana = new CSeguradora(_connectionString, Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_INDIANA);
                                seguradoraIndiana.consultar();
                                Seguradora = seguradoraIndiana;
                                Seguradora.consultar();
                                seguradora = Seguradora.seguradora;
                            }
                            // Remembered so that a policy switched to another company by its
                            // product code does not leave the next policy on that company.
                            seguradoraCabecalho = Seguradora;

                            break;
                        case (1):

                            // The layout is detected per policy: five digits at offset 161 mean
                            // the new layout, in which the policy number takes 15 characters
                            // instead of 10.
                            if (Regex.IsMatch(_conteudo_linha_arquivo.Substring(161, 5), "^\\d+$"))
                            {
                                layoutNovo = true;
                            }
                            else
                            {
                                layoutNovo = false;
                            }

                            if (layoutNovo)
                            {
                                apoe_num_apolice = _conteudo_linha_arquivo.Substring(20, 15).Trim();
                                // Cutting five characters at offset 20 moves every later field
                                // back to its old-layout offset, so the branch code at 35 moves to
                                // 30 and pegaDadosCapaEmissao can use one set of offsets for both
                                // layouts. The policy number is read before the cut.
                                _conteudo_linha_arquivo = _conteudo_linha_arquivo.Remove(20, 5);
                            }

                            // Read after the cut, so offset 351 is in old-layout terms.
                            codProdutoAliro = _conteudo_linha_arquivo.Substring(351, 5).Trim();

                            // These product codes move the policy to a third company. This
                            // overrides the choice made from the header for that policy only.
                            if (
                                codProdutoAliro.Equals("31040") ||
                                codProdutoAliro.Equals("31041") ||
                                codProdutoAliro.Equals("31042") ||
                                codProdutoAliro.Equals("31043")
                            )
                            {
                                CSeguradora seguradoraAliro = new CSeguradora(_connectionString, Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_ALIRO);
                                seguradoraAliro.consultar();
                                Seguradora = seguradoraAliro;
                                Seguradora.consultar();
                                seguradora = Seguradora.seguradora;
                            }
                            else if (seguradoraCabecalho != null)
                            {
                                Seguradora = seguradoraCabecalho;
                                seguradora = Seguradora.seguradora;
                            }

                            // A failed parse sets ok to false, which ends the read loop and makes
                            // lerArquivo return false.
                            if (!pegaDadosCapaEmissao())
                            {
                                ok = false;
                            }
                            else
                            {
                                ok = true;
                            }
                            break;
                        case (2):

                            // Type 2 lines get the same five-character cut as their policy line,
                            // but no values are taken from them.
                            if (layoutNovo)
                            {
                                _conteudo_linha_arquivo = _conteudo_linha_arquivo.Remove(20, 5);
                            }

                            break;
                        case (8):

                            // The trailer ends the loop, so lines after it are never read.
                            break_arquivo = true;
                            FlagLeituraCompletaArq = true;

                            break;
                    }
                }

                // The flag is set whether the loop ended at the trailer or on a failed policy.
                FlagLeituraCompletaArq = true;
                return ok;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Parses a type 1 line into the inherited policy fields and stores it in the data table.
        /// Other record types are left alone and still return true, and any conversion error
        /// returns false.
        /// </summary>
        protected bool pegaDadosCapaEmissao()
        {
            DateTime data_temp; // para formatar a da da apólice
            DateTime data_temp2;
            DateTime data_temp3;

            try
            {
                if (Convert.ToInt32(_conteudo_linha_arquivo.Substring(0, 1).Trim()) == 1)
                {
                    apoe_num_seg = _conteudo_linha_arquivo.Substring(34, 10);
                    // Leading zeros are dropped, and the same value also serves as the internal
                    // proposal code.
                    apoe_num_seg = apoe_num_seg.TrimStart(new Char[] { '0' });

                    // A princípio estamos usando o mesmo campo do número de seguro
                    proposta_porto_codigo_interno = apoe_num_seg;

                    cpf_cnpj = _conteudo_linha_arquivo.Substring(5, 15).TrimStart(new Char[] { '0' });

                    // After leading zeros are removed from the 15-digit document field, 11 digits
                    // or fewer are formatted as a CPF and more as a CNPJ. For example 12345678901
                    // becomes 123456789-01, and 12345678000195 is padded to 012345678000195 and
                    // becomes 012345678/0001-95. An all-zero field becomes 000000000-00.
                    if (cpf_cnpj.Length <= 11)
                    {
                        cpf_cnpj = cpf_cnpj.PadLeft(11, '0');
                        cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 2) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
                    }
                    else if (cpf_cnpj.Length > 11)
                    {
                        cpf_cnpj = cpf_cnpj.PadLeft(15, '0');
                        cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 6) + "/" + cpf_cnpj.Substring(cpf_cnpj.Length - 6, 4) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
                    }

                    if (!layoutNovo)
                    {
                        // In the old layout the policy number is the 10 characters at offset 20;
                        // in the new layout it was already read before the cut.
                        apoe_num_apolice = _conteudo_linha_arquivo.Substring(20, 10).Trim();
                    }

                    ramo = Convert.ToInt32(_conteudo_linha_arquivo.Substring(30, 2).Trim());
                    ramoLidoDoArquivo = _conteudo_linha_arquivo.Substring(30, 2).Trim();

                    // Dates are stored as yyyyMMdd. An all-zero field leaves the date empty
                    // instead of reaching the DateTime constructor, and any other value is
                    // formatted as the current culture's short date.
                    if (_conteudo_linha_arquivo.Substring(44, 8).TrimStart(new Char[] { '0' }) != "")
                    {

                        data_temp = new DateTime(Convert.ToInt32(_conteudo_linha_arquivo.Substring(44, 4).Trim()),
                            Convert.ToInt32(_conteudo_linha_arquivo.Substring(48, 2).Trim()),
                            Convert.ToInt32(_conteudo_linha_arquivo.Substring(50, 2).Trim()));

                        apoe_dt_emissao = data_temp.ToShortDateString();
                    }
                    else
                    {
                        apoe_dt_emissao = "";
                    }

                    if (_conteudo_linha_arquivo.Substring(52, 8).TrimStart(new Char[] { '0' }) != "")
                    {
                        data_temp2 = new DateTime(Convert.ToInt32(_conteudo_linha_arquivo.Substring(52, 4).Trim()),
                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(56, 2).Trim()),
                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(58, 2).Trim()));

                        apoe_vigencia_desde = data_temp2.ToShortDateString();
                    }
                    else
                    {
                        apoe_vigencia_desde = "";
                    }

                    if (_conteudo_linha_arquivo.Substring(60, 8).TrimStart(new Char[] { '0' }) != "")
                    {
                        data_temp3 = new DateTime(Convert.ToInt32(_conteudo_linha_arquivo.Substring(60, 4).Trim()),
                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(64, 2).Trim()),
                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(66, 2).Trim()));

                        apoe_vigencia_ate = data_temp3.ToShortDateString();
                    }
                    else
                    {
                        apoe_vigencia_ate = "";
                    }

                    //Busca os valores
                    apoe_premio_total_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(70, 15).Trim()) / _casas_decimais;
                    // Total premium at 70, net premium at 85, policy cost at 100 and the
                    // fractioning charge at 131 are each 15 digits divided by 10000.
                    apoe_premio_liquido_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(85, 15).Trim()) / _casas_decimais;

                    apoe_idx_premio = apoe_premio_liquido_orig;

                    // Installment count, three digits at offset 128.
                    tparc = Convert.ToInt32(_conteudo_linha_arquivo.Substring(128, 3).Trim());
                    apoe_adicfrac_valor_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(131, 15).Trim()) / _casas_decimais;
                    apoe_custo_apolice_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(100, 15).Trim()) / _casas_decimais;
                    // Offset 161 is read from the line after any new-layout cut.
                    nome = _conteudo_linha_arquivo.Substring(161, 45).Trim();
                    cliente = nome;

                    // The tax rate is derived only while perc_iof is zero and the base is
                    // positive, as the percentage by which the total exceeds net premium plus cost
                    // plus fractioning charge. For example, a total of 107.38 on a base of 100.00
                    // gives 7.38. The positive-base check also prevents a division by zero.
                    if (perc_iof == 0 && (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) > 0)
                    {
                        perc_iof = (((apoe_premio_total_orig / (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig)) - 1)) * 100;

                        perc_iof = Math.Round(perc_iof, 2);
                    }

                    // With _calcularPremioTotal set, the base class updates the table before the
                    // policy is inserted.
                    if (_calcularPremioTotal)
                    {
                        Atualiza_Apolices_DataTable();
                    }

                    Insere_Apolices_DataTable();
                }

                return true;
            }
            catch
            {
                return false;
            }

        }

        protected override bool Trata_Diferenca_Especifica_Seguradora()
        {
            return true;
        }

        /// <summary>
        /// Closes the reader opened by abrirArquivo and returns a log message that names the file
        /// mask.
        /// </summary>
        protected override string fecharArquivo()
        {
            srAquivoEmissao.Close();
            srAquivoEmissao.Dispose();

            return "Importação de Emissão Liberty - Fechar Arq: " + MascaraArquivos;
        }
    }
}
