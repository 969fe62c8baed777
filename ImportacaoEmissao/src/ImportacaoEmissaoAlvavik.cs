/*
 * Reads one insurer's fixed-width emission file and queues each policy it finds into the base
 * importer's data table. abrirArquivo counts the type 01 records and opens a reader. lerArquivo
 * then walks every record, filling the inherited policy fields, and queues a policy when the next
 * 01 or 02 record or the end of file arrives. fecharArquivo releases the reader. The reader, the
 * current line and the pending flag are shared between these calls, so they must run in that order
 * for each file.
 */
using Meldarel.Lib;
using System;
using System.IO;

namespace ImportacaoEmissao
{
    /// <summary>
    /// Importer for the insurer's fixed-width file, the same layout its proposal importer reads
    /// (ImportacaoPropostaAlvavik). Record type is the first two characters: 01 a policy, 02 an
    /// endorsement (skipped), 20 the insured, 04 the vehicle, 99 the trailer. Amounts are an
    /// integer part and its decimals, joined with the decimal separator.
    /// </summary>
    public class ImportacaoEmissaoAlvavik : ImportacaoEmissao
    {
        protected StreamReader srAquivoEmissao;
        private string _conteudo_linha_arquivo = "";
        private string DecimalSeparator = ",";
        /// <summary>
        /// True from a type 01 record until its policy is queued, so a type 02 endorsement and
        /// its records are not queued.
        /// </summary>
        private bool apolicePendente;

        public ImportacaoEmissaoAlvavik(string connectionString, CSeguradora seguradora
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
            // When files are not picked by extension the mask is the only way to pick them, so an
            // empty mask makes construction throw.
            if (!_ProcuraArquivoPorExtensao && mascaraArquivos.Equals(""))
            {
                throw new Exception("Máscara de arquivos de emissão a serem importados não informada.");
            }
        }

        /// <summary>
        /// The file is read as it is, so there is no conversion step; the digital-policy conversion
        /// below is likewise a no-op.
        /// </summary>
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
            // The result is simply that of Ignora_Nomenclatura_ArquivosDigitaisEDIWEB.
            if (!Ignora_Nomenclatura_ArquivosDigitaisEDIWEB(NomeArq))
            {
                return false;
            }
            return true;
        }

        protected override bool abrirArquivo(string NomeArquivo)
        {
            try
            {
                // Counts the type 01 records, then reopens the file for lerArquivo.
                totalEmissoes = 0;
                foreach (string linha in File.ReadAllLines(NomeArquivo))
                {
                    if (linha.StartsWith("01"))
                    {
                        totalEmissoes++;
                    }
                }
                // Resetting the flags for each file keeps a policy left pending, or a trailer
                // seen, in an earlier file from carrying into this one.
                srAquivoEmissao = new StreamReader(NomeArquivo);
                apolicePendente = false;
                FlagLeituraCompletaArq = false;
                return true;
            }
            catch
            {
                // Any failure, such as a missing or locked file, is reported only as false.
                return false;
            }
        }

        protected override bool lerArquivo(string NomeArq)
        {
            try
            {
                // One call consumes the whole rest of the file, so every policy in it is queued
                // within this loop.
                while ((_conteudo_linha_arquivo = srAquivoEmissao.ReadLine()) != null)
                {
                    // A non-blank line shorter than two characters still makes Substring throw,
                    // which lands in the catch below.
                    if (_conteudo_linha_arquivo.Trim() == "")
                    {
                        continue;
                    }

                    switch (_conteudo_linha_arquivo.Substring(0, 2))
                    {
                        case "01":
                            // The previous policy must be queued before Inicializa_variaveis
                            // clears the fields, so this order has to stay.
                            guardaApolicePendente();
                            Inicializa_variaveis();
                            pegaDadosApolice();
                            apolicePendente = true;
                            break;
                        case "02":
                            // Queues the policy that came before the endorsement and clears the
                            // flag. Records after it still run pegaDadosSegurado, but the next 01
                            // clears those fields before anything else is queued.
                            guardaApolicePendente();
                            break;
                        case "20":
                            pegaDadosSegurado();
                            break;
                        case "04":
                            // Only a pending policy takes this value, and only while campo10 is
                            // empty, so the first such record wins.
                            if (apolicePendente && campo10 == "")
                            {
                                campo10 = _conteudo_linha_arquivo.Substring(107, 20).Trim();
                            }
                            break;
                        case "99":
                            // Marks the trailer as seen; reading still goes on to the end of the
                            // file.
                            FlagLeituraCompletaArq = true;
                            break;
                    }
                }
                // The last policy has no following 01 or 02 record to queue it.
                guardaApolicePendente();
                return true;
            }
            catch (Exception e)
            {
                // The message names whatever policy number was last parsed when the failure
                // happened.
                registrarErro(dsDataset, "Não foi possível ler a apólice " + apoe_num_apolice + ".", e.Message, null);
                return false;
            }
        }

        private void guardaApolicePendente()
        {
            if (apolicePendente)
            {
                Insere_Apolices_DataTable();
                apolicePendente = false;
            }
        }

        /// <summary>
        /// Type 01: branch "31" is auto. Dates are yyyyMMdd; the sending date stands for the issue
        /// date.
        /// </summary>
        private void pegaDadosApolice()
        {
            ramoLidoDoArquivo = _conteudo_linha_arquivo.Substring(2, 2);
            FlagEhRamoAuto = ramoLidoDoArquivo.Equals("31");
            // Leading zeros are dropped, so "000000000012345" becomes "12345".
            apoe_num_apolice = _conteudo_linha_arquivo.Substring(4, 15).TrimStart('0');
            apoe_dt_emissao = dataDoArquivo(19);
            apoe_vigencia_desde = dataDoArquivo(27);
            apoe_vigencia_ate = dataDoArquivo(35);
            tparc = Convert.ToInt32(_conteudo_linha_arquivo.Substring(43, 3));
            // For example, "000000001234" and "56789" give "000000001234,56789", parsed as
            // 1234.56789 and rounded to 1234.57.
            apoe_premio_liquido_orig = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(56, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(68, 5)), 2);
            apoe_idx_premio = apoe_premio_liquido_orig;
            apoe_premio_total_orig = Math.Round(Convert.ToDouble(_conteudo_linha_arquivo.Substring(112, 12) + DecimalSeparator + _conteudo_linha_arquivo.Substring(124, 2)), 2);
            apoe_num_seg = _conteudo_linha_arquivo.Substring(211, 10).Trim();
            // If the 10 characters at 211 are blank, the 7 at 172 are used instead; the result is
            // also copied to proposta_porto_codigo_interno.
            if (apoe_num_seg.Equals(""))
            {
                apoe_num_seg = _conteudo_linha_arquivo.Substring(172, 7).Trim();
            }
            proposta_porto_codigo_interno = apoe_num_seg;
        }

        private string dataDoArquivo(int inicio)
        {
            // Rearranges eight characters laid out as YYYYMMDD from inicio into DD/MM/YYYY.
            return _conteudo_linha_arquivo.Substring(inicio + 6, 2) + "/" + _conteudo_linha_arquivo.Substring(inicio + 4, 2) + "/" + _conteudo_linha_arquivo.Substring(inicio, 4);
        }

        /// <summary>
        /// Type 20: a CPF is 9 + 2 digits at 164, a CNPJ 9 + 4 + 2 digits at 160, formatted as
        /// "123456789-09" or "012345678/0001-95".
        /// </summary>
        private void pegaDadosSegurado()
        {
            nome = _conteudo_linha_arquivo.Substring(39, 30).Trim();
            cliente = nome;
            // Only "F" at 159 selects the CPF form; any other value gives the CNPJ form.
            if (_conteudo_linha_arquivo.Substring(159, 1).Equals("F"))
            {
                cpf_cnpj = _conteudo_linha_arquivo.Substring(164, 9) + "-" + _conteudo_linha_arquivo.Substring(173, 2);
            }
            else
            {
                cpf_cnpj = _conteudo_linha_arquivo.Substring(160, 9) + "/" + _conteudo_linha_arquivo.Substring(169, 4) + "-" + _conteudo_linha_arquivo.Substring(173, 2);
            }
        }

        protected override bool Trata_Diferenca_Especifica_Seguradora()
        {
            // No insurer-specific adjustment is made here.
            return true;
        }

        protected override string fecharArquivo()
        {
            // The returned label names the mask rather than the file just read.
            srAquivoEmissao.Close();
            srAquivoEmissao.Dispose();

            return "Importação de Emissão Alvavik - Fechar Arq: " + MascaraArquivos;
        }
    }
}
