/*
 * Imports HDI emissions from a fixed-width text file in which each record starts with a
 * two-character type code; "01" opens a proposal and "02", "03" and other types follow it.
 * abrirArquivo loads the whole file into _conteudo_total_arquivo and sets totalEmissoes to 1. Each
 * pass of lerArquivo maps the proposal at the front of that string, and passaParaProximaProposta
 * then cuts it off, raising totalEmissoes when another "01" follows. When the record after "02" is
 * "03", pegaDadosItens and the coverage readers move the shared cursor _conteudo_cortado_arquivo
 * and sum item premiums into _pL_contado.
 */
using System;
using System.IO;
namespace ImportacaoEmissao
{
    public class ImportacaoEmissaoHDI  : ImportacaoEmissao
    {
        #region VARIÁVEIS
        /// <summary>
        /// Used only while abrirArquivo loads the text, and that method closes it at once.
        /// </summary>
        protected StreamReader srAquivoProposta;

        /// <summary>
        /// Working cursor inside the current proposal. pegaDadosEmissaoHDI and the item and
        /// coverage readers each reassign it as they move forward.
        /// </summary>
        private string _conteudo_cortado_arquivo;
        /// <summary>
        /// Unprocessed file text, which starts at the current proposal's "01" record while that
        /// proposal is mapped. passaParaProximaProposta trims it, or pegaDadosEmissaoHDI jumps it
        /// to the next "01".
        /// </summary>
        private string _conteudo_total_arquivo;
        /// <summary>
        /// Premium summed from the "04", "05" and "06" records of the current proposal; it is used
        /// only when the "01" premium is zero.
        /// </summary>
        private double _pL_contado;
        /// <summary>
        /// Sequence of the item being summed. pegaDadosItens sets it and each coverage reader
        /// compares against it.
        /// </summary>
        private int apoeit_sequencial;
        /// <summary>
        /// True when pegaDadosEmissaoHDI has already moved to the next proposal, so
        /// passaParaProximaProposta must not trim again.
        /// </summary>
        private bool _passou_proxima_proposta;
        #endregion
        #region CONSTRUTOR DA CLASSE
        public ImportacaoEmissaoHDI(string connectionString, Meldarel.Lib.CSeguradora seguradora, bool _ProcuraArquivoPorExtensao
                                     , string mascaraArquivos, string ExtensaoArquivo1, string ExtensaoArquivo2
                                     , string ExtensaoArquivo3, bool ProcuraArquivoDigitalPorExtensao, string mascaraArquivosApolicesDigitais
                                     , bool UmaPropostaPorArquivo, bool calcularPremioTotal, bool semInfoParcelas, Premio validaPremioTotalOuPremioLiq, string usuario
                                     , string ExtensaoArquivoDigital1 = "", string ExtensaoArquivoDigital2 = "")
            : base(connectionString, seguradora, _ProcuraArquivoPorExtensao
                   , mascaraArquivos, ExtensaoArquivo1, ExtensaoArquivo2, ExtensaoArquivo3
                   , ProcuraArquivoDigitalPorExtensao, mascaraArquivosApolicesDigitais
                   , UmaPropostaPorArquivo, calcularPremioTotal, semInfoParcelas, validaPremioTotalOuPremioLiq, usuario, ExtensaoArquivoDigital1, ExtensaoArquivoDigital2, "")
        {
            if (!_ProcuraArquivoPorExtensao && mascaraArquivos.Equals(""))
            {
                throw new Exception("Máscara de arquivos de emissão a serem importados não informada.");
            }
        }
        #endregion
        #region FUNCOES IMPORTAÇÃO
        #region CONVERSAO
        public override bool converterArquivos()
        {
            return true;
        }
        protected override bool Converter_Apolices_Digitais()
        {
            return true;
        }
        #endregion
        /// <summary>
        /// Nomenclatura: XX X(3) N(3) N(6) N(6)
        /// onde X(2) numérico = Ramo;
        /// N(3) = Sucursal;
        /// N(3) = Subramo;
        /// N(6) = número da apólice;
        /// N(6) = número do endosso sequencial.
        /// </summary>
        /// <param name="NomeArq"></param>
        protected override bool Valida_Nomenclatura_ArquivoApoliceDigital(string NomeArq)
        {
            if (!Ignora_Nomenclatura_ArquivosDigitaisEDIWEB(NomeArq))
            {
                return false;
            }
            try
            {
                // Characters 12-13, 15-17, 19-21, 23-28 and 30-35 must form one integer; the
                // positions skipped separate the groups. A name shorter than 36 characters also
                // throws here and is logged the same way.
                Convert.ToInt64(NomeArq.Substring(12, 2) + NomeArq.Substring(15, 3) + NomeArq.Substring(19, 3) + NomeArq.Substring(23, 6) + NomeArq.Substring(30, 6));
            }
            catch
            {
                registrarErro(dsDataset, "Nomenclatura " + NomeArq + " inválida: os 20 dígitos não são númeors inteiros.", "");
                return false;
            }
            try
            {
                // An endorsement group of zero means a policy. The 20 digits pass through
                // trataNumeroSeguradoraHDI and become the document number, with type "A".
                if (Convert.ToInt32(NomeArq.Substring(30, 6)) == 0)
                {
                    this.apoe_num_documento_apolice = NomeArq.Substring(12, 2) + NomeArq.Substring(15, 3) + NomeArq.Substring(19, 3) + NomeArq.Substring(23, 6) + NomeArq.Substring(30, 6);
                    this.apoe_num_documento_apolice = Meldarel.Lib.cTelveTro.trataNumeroSeguradoraHDI(this.apoe_num_documento_apolice);
                    this.apoe_num_documento = this.apoe_num_documento_apolice;
                    this.apoe_tipo_documento = "A";
                }
                else
                {
                    // Otherwise the name is an endorsement, with type "E". The group is appended
                    // as an integer without leading zeros ("000012" adds "12"), and the result
                    // does not pass through trataNumeroSeguradoraHDI.
                    this.apoe_num_documento_endosso = NomeArq.Substring(12, 2) + NomeArq.Substring(15, 3) + NomeArq.Substring(19, 3) + NomeArq.Substring(23, 6) + Convert.ToInt32(NomeArq.Substring(30, 6));
                    this.apoe_num_documento = this.apoe_num_documento_endosso;
                    this.apoe_tipo_documento = "E";
                }
            }
            catch(Exception excp)
            {
                registrarErro(dsDataset, "Erro ao Validar a Nomenclatura da Apólice Digital.", excp.Message);
                return false;
            }
            return true;
        }
        protected override bool abrirArquivo(string NomeArquivo)
        {
            try
            {
                this.srAquivoProposta = new StreamReader(NomeArquivo);
                // The whole file is kept in memory and the reader is closed; all later parsing
                // works on this string.
                _conteudo_total_arquivo = this.srAquivoProposta.ReadToEnd();
                this.srAquivoProposta.Close();
                // A starting value only. Each proposal followed by another "01" raises it, and
                // since lerArquivo re-reads it on every pass, the loop grows.
                totalEmissoes = 1;
            }
            catch
            {
                return false;
            }
            return true;
        }
        protected override bool lerArquivo(string NomeArq)
        {
            for (int i = 0; i < totalEmissoes; i++)
            {
                try
                {
                    Inicializa_variaveis();
                    pegaDadosEmissaoHDI();
                }
                catch (Exception excp)
                {
                    // Only exceptions that escape pegaDadosEmissaoHDI arrive here. The loop goes
                    // on, and the bool result of that method is not used.
                    registrarErro(dsDataset, "Não foi possível ler a apólice " + apoe_num_apolice + ".", excp.Message);
                }

            }
            this.FlagLeituraCompletaArq = true; 
            return true;
        }
        /// <summary>
        /// Maps the proposal at the front of _conteudo_total_arquivo. It then advances past that
        /// proposal whether it was inserted, skipped as an endorsement or failed with an exception.
        /// </summary>
        protected bool pegaDadosEmissaoHDI()
        {
            try
            {
                _passou_proxima_proposta = false;
                // Offset 274 is the length of the "01" record, so the cursor lands on the "02"
                // record, which holds the insured's document and name.
                _conteudo_cortado_arquivo = _conteudo_total_arquivo.Substring(274);
                // Takes the 18-character document at offset 225 with leading zeros stripped. The
                // letter at 223 then chooses the format: "F" pads to 11 digits, as in
                // "123456789-01"; any other letter pads to 15 digits with "/" and "-".
                cpf_cnpj = _conteudo_cortado_arquivo.Substring(225, 18).Trim().TrimStart(new char[] { '0' });
                if (_conteudo_cortado_arquivo.Substring(223, 1).ToUpper() == "F")//CPF, completar com zeros e formar 999999999-99
                {
                    cpf_cnpj = cpf_cnpj.PadLeft(11, '0');
                    cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 2) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
                }
                else//CNPJ
                {
                    cpf_cnpj = cpf_cnpj.PadLeft(15, '0');
                    cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 6) + "/" + cpf_cnpj.Substring(cpf_cnpj.Length - 6, 4) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
                }
                cliente = _conteudo_cortado_arquivo.Substring(25, 40).Trim();
                nome = cliente;

                // Goes back to the "01" record for the endorsement flag, proposal number, dates
                // and premium.
                _conteudo_cortado_arquivo = _conteudo_total_arquivo;
                // A "3" at position 245 marks an endorsement, which is skipped without an insert.
                this.FlagEhEndosso = (_conteudo_cortado_arquivo.Substring(245, 1).Trim().Equals("3"));
                if (FlagEhEndosso)
                {
                    //ignora o endosso em questão
                    passaParaProximaProposta();
                    return false;
                }
                apoe_num_seg = _conteudo_cortado_arquivo.Substring(3, 21).Trim();
                try
                {
                    apoe_num_seg = Meldarel.Lib.cTelveTro.trataNumeroSeguradoraHDI(apoe_num_seg);
                }
                catch(Exception excp)
                {
                    // When trataNumeroSeguradoraHDI reports "Endosso", the proposal is skipped
                    // without a log entry; any other failure is logged first.
                    if (excp.Message != "Endosso")
                    {
                        registrarErro(dsDataset, "Não foi possível ler o Número da Proposta Seguradora", excp.Message);
                    }
                    passaParaProximaProposta();
                    return false;
                }
                proposta_porto_codigo_interno = apoe_num_seg;
                apoe_num_apolice = apoe_num_seg;
                // Dates are copied as the file's 10-character text and are not reordered.
                apoe_dt_emissao = _conteudo_cortado_arquivo.Substring(62, 10).Trim();
                apoe_vigencia_desde = _conteudo_cortado_arquivo.Substring(73, 10).Trim();
                apoe_vigencia_ate = _conteudo_cortado_arquivo.Substring(84, 10).Trim();

                apoe_idx_premio = Convert.ToDouble(_conteudo_cortado_arquivo.Substring(129, 18).Trim());
                tparc = Convert.ToInt32(_conteudo_cortado_arquivo.Substring(95, 3).Trim());

                #region PEGAR DADOS ITEM E COBERTURAS
                // The first "03" record is expected after the 274-character "01" record and the
                // "02" record, which is 343 characters with its line break or runs to the next one.
                _conteudo_cortado_arquivo = _conteudo_total_arquivo.Substring(inicioRegistro03());
                // Auto is decided by whether the record after "02" is "03"; those two characters
                // also become ramoLidoDoArquivo.
                this.FlagEhRamoAuto = (_conteudo_cortado_arquivo.Substring(0, 2).Trim().Equals("03"));
                ramoLidoDoArquivo = _conteudo_cortado_arquivo.Substring(0, 2).Trim();
                if (this.FlagEhRamoAuto)
                {
                    // Chassis text: 20 characters at offset 133 of the first "03" record.
                    campo10 = _conteudo_cortado_arquivo.Substring(133, 20).Trim();
                    _pL_contado = 0;
                    if (!pegaDadosItens())
                    {
                        return false;
                    }
                }

                // The cursor left by pegaDadosItens decides this. A following "01" counts one more
                // proposal, moves the content to it and marks the skip as done.
                if (FlagEhRamoAuto && _conteudo_cortado_arquivo.Substring(0, 2).Trim().Equals("01"))
                {//quando for Auto, pode haver várias propostas em um único arquivo
                    totalEmissoes++;
                    _conteudo_total_arquivo = _conteudo_cortado_arquivo;
                    _passou_proxima_proposta = true;
                }

                // The summed premium replaces the "01" premium only when that one is zero. For
                // example, 0 in "01" and 150.00 over the matching coverages gives 150.00.
                if (apoe_idx_premio == 0 && _pL_contado > 0)
                {
                    apoe_idx_premio = _pL_contado;
                }
                #endregion

                Insere_Apolices_DataTable();
                if (_calcularPremioTotal)
                {
                    Atualiza_Apolices_DataTable();
                }

                // Does nothing when the block above has already moved _conteudo_total_arquivo to
                // the next "01".
                passaParaProximaProposta();
            }
            catch (Exception excp)
            {
                // Any failure logs the proposal and skips it, so one bad proposal does not block
                // the rest of the file.
                registrarErro(dsDataset, "Não foi possível ler os dados da Emissão", excp.Message);
                passaParaProximaProposta();
                return false;
            }

            return true;
        }
      
        protected override bool Trata_Diferenca_Especifica_Seguradora()
        {
            return true;
        }
        protected override string fecharArquivo()
        {
            srAquivoProposta.Close();
            srAquivoProposta.Dispose();
            return "Importação de Emissão HDI - Fechar Arq: " + MascaraArquivos;
        }

        /// <summary>
        /// Como um arquivo de proposta pode ter mais de uma proposta (e seus itens e coberturas,
        /// caso exista um ramo específico, passa para próxima proposta)
        /// </summary>
        private void passaParaProximaProposta()
        {
            // Consumes the current proposal's records in a fixed order, each type by its own fixed
            // length. A record type that appears out of this order stops the trimming at that
            // point.
            if (!_passou_proxima_proposta)
            {
                // "01" takes 274 characters. "02" takes 343 when character 342 is a newline;
                // otherwise it runs to the first newline.
                if (_conteudo_total_arquivo.Substring(0, 2) == "01")
                {
                    _conteudo_total_arquivo = _conteudo_total_arquivo.Substring(274);
                }

                if (_conteudo_total_arquivo.Substring(0, 2) == "02")
                {
                    if (_conteudo_total_arquivo.Substring(342, 1).Equals("\n"))
                    {
                        _conteudo_total_arquivo = _conteudo_total_arquivo.Substring(343);
                    }
                    else
                        _conteudo_total_arquivo = _conteudo_total_arquivo.Substring(_conteudo_total_arquivo.IndexOf('\n') + 1);
                }

                // Runs of "03" to "08" records are dropped at 350, 131, 116, 157, 208 and 148
                // characters each.
                while (_conteudo_total_arquivo.Substring(0, 2) == "03")
                {
                    _conteudo_total_arquivo = _conteudo_total_arquivo.Substring(350);
                }

                while (_conteudo_total_arquivo.Substring(0, 2) == "04")
                {
                    _conteudo_total_arquivo = _conteudo_total_arquivo.Substring(131);
                }

                while (_conteudo_total_arquivo.Substring(0, 2) == "05")
                {
                    _conteudo_total_arquivo = _conteudo_total_arquivo.Substring(116);
                }

                while (_conteudo_total_arquivo.Substring(0, 2) == "06")
                {
                    _conteudo_total_arquivo = _conteudo_total_arquivo.Substring(157);
                }

                while (_conteudo_total_arquivo.Substring(0, 2) == "07")
                {
                    _conteudo_total_arquivo = _conteudo_total_arquivo.Substring(208);
                }
                while (_conteudo_total_arquivo.Substring(0, 2) == "08")
                {
                    _conteudo_total_arquivo = _conteudo_total_arquivo.Substring(148);
                }

                // Types "12", "13" and "14" can end the file: exactly 86 characters left is taken
                // as the last record and empties the text. Otherwise "12" steps 87 characters,
                // "13" 449 and "14" 367.
                while (!(_conteudo_total_arquivo == ""))
                {
                    if (_conteudo_total_arquivo.Substring(0, 2) == "12")
                    {
                        if (_conteudo_total_arquivo.Length == 86)
                        {
                            _conteudo_total_arquivo = "";
                            break;
                        }
                        _conteudo_total_arquivo = _conteudo_total_arquivo.Substring(87);
                    }
                    else
                    {
                        break;
                    }
                }

                while (!(_conteudo_total_arquivo == ""))
                {
                    if (_conteudo_total_arquivo.Substring(0, 2) == "13")
                    {
                        if (_conteudo_total_arquivo.Length == 86)
                        {
                            _conteudo_total_arquivo = "";
                            break;
                        }
                        _conteudo_total_arquivo = _conteudo_total_arquivo.Substring(449);
                    }
                    else
                    {
                        break;
                    }
                }

                while (!(_conteudo_total_arquivo == "") && _conteudo_total_arquivo.Substring(0, 2) == "14")
                {
                    if (_conteudo_total_arquivo.Length == 86)
                    {
                        _conteudo_total_arquivo = "";
                        break;
                    }
                    _conteudo_total_arquivo = _conteudo_total_arquivo.Substring(367);
                }
                // Another proposal follows, so lerArquivo is allowed one more pass.
                if (!(_conteudo_total_arquivo == "") && _conteudo_total_arquivo.Substring(0, 2) == "01")
                {
                    totalEmissoes++;
                }
            }
        }
        /// <summary>
        /// Adds the value at offset 77 of each consecutive "05" record whose sequence at 25 matches
        /// apoeit_sequencial, stepping 116 characters per record. It stops at the first record of
        /// another type and rethrows any failure with a wrapped message.
        /// </summary>
        private bool pegaDadosCoberturasBasicas()
        {
            try
            {
                while (_conteudo_cortado_arquivo.Substring(0, 2).Trim() == "05")
                {
                    if (apoeit_sequencial == Convert.ToInt32(_conteudo_cortado_arquivo.Substring(25, 6).Trim()))
                    {
                        _pL_contado += Convert.ToDouble(_conteudo_cortado_arquivo.Substring(77, 18).Trim());
                    }
                    _conteudo_cortado_arquivo = _conteudo_cortado_arquivo.Substring(116);
                }
                return true;
            }
            catch (Exception excp)
            {
                throw new Exception("Não foi possível ler os dados das Coberturas Básicas. Erro: " + excp.Message);
            }
        }
        /// <summary>
        /// Same pattern for "06" records: the value is at 118 and the step is 157.
        /// </summary>
        private bool pegaDadosCoberturasAdicionais()
        {
            try
            {
                while (_conteudo_cortado_arquivo.Substring(0, 2).Trim() == "06")
                {
                    if (apoeit_sequencial == Convert.ToInt32(_conteudo_cortado_arquivo.Substring(25, 6).Trim()))
                    {
                        _pL_contado += Convert.ToDouble(_conteudo_cortado_arquivo.Substring(118, 18).Trim());
                    }
                    _conteudo_cortado_arquivo = _conteudo_cortado_arquivo.Substring(157);
                }
                return true;
            }
            catch (Exception excp)
            {
                throw new Exception("Não foi possível ler os dados das Coberturas Adicionais. Erro: " + excp.Message);
            }
        }
        /// <summary>
        /// Same pattern for "04" records: the value is at 92 and the step is 131.
        /// </summary>
        private bool pegaDadosAcessorios()
        {
            try
            {
                while (_conteudo_cortado_arquivo.Substring(0, 2).Trim() == "04")
                {
                    if (apoeit_sequencial == Convert.ToInt32(_conteudo_cortado_arquivo.Substring(25, 6).Trim()))
                    {
                        _pL_contado += Convert.ToDouble(_conteudo_cortado_arquivo.Substring(92, 18).Trim());
                    }
                    _conteudo_cortado_arquivo = _conteudo_cortado_arquivo.Substring(131);
                }
                return true;
            }
            catch (Exception excp)
            {
                throw new Exception("Não foi possível ler os dados dos Acessórios. Erro: " + excp.Message);
            }
        }

        /// <summary>
        /// Returns the offset of the first "03" record; _conteudo_total_arquivo must still start at
        /// the current "01". A newline at 616 gives 617.
        /// </summary>
        private int inicioRegistro03()
        {
            if (_conteudo_total_arquivo.Substring(274 + 342, 1).Equals("\n"))
            {
                return 617;
            }
            return _conteudo_total_arquivo.IndexOf('\n', 274) + 1;
        }

        /// <summary>
        /// Counts the "03" records as items. For each item it scans the "04", "05" and "06" records
        /// that follow the whole "03" block and adds those carrying the item's sequence to
        /// _pL_contado.
        /// </summary>
        private bool pegaDadosItens()
        {
            try
            {
                int itens = 0;
                string inicio;
                int total = 1;

                // Always restarts at the first "03" record, whatever the caller's cursor was.
                _conteudo_cortado_arquivo = _conteudo_total_arquivo.Substring(inicioRegistro03());
                if (_conteudo_cortado_arquivo.Substring(0, 2).Trim() != "03")
                {
                    registrarErro(DsDataset, "Não existe dados do item na Proposta.", "");
                    return false;
                }
                // Each pass handles one "03" item and reads the blocks in the order "04", "05",
                // "06". For example, items with sequences 1 and 2 and one "05" record of 100 for
                // sequence 2: the first pass adds nothing, the second adds 100, and tot_itens
                // becomes "2".
                while (_conteudo_cortado_arquivo.Substring(0, 2).Trim() == "03")
                {
                    inicio = _conteudo_cortado_arquivo;
                    itens++;
                    apoeit_sequencial = Convert.ToInt32(_conteudo_cortado_arquivo.Substring(25, 6).Trim());
                    while (_conteudo_cortado_arquivo.Substring(0, 2).Trim() == "03")
                    {
                        _conteudo_cortado_arquivo = _conteudo_cortado_arquivo.Substring(350);
                    }
                    if (!pegaDadosAcessorios())
                    {
                        return false;
                    }
                    if (!pegaDadosCoberturasBasicas())
                    {
                        return false;
                    }
                    if (!pegaDadosCoberturasAdicionais())
                    {
                        return false;
                    }
                    total++;
                    // Moves to the next "03" record. After the last one, the cursor sits just past
                    // the "03" block, and the caller tests that position for a following "01".
                    _conteudo_cortado_arquivo = inicio;
                    _conteudo_cortado_arquivo = _conteudo_cortado_arquivo.Substring(350);
                }
                tot_itens = itens.ToString();
                return true;
            }
            catch (Exception excp)
            {

                // The wrapped failure reaches pegaDadosEmissaoHDI's catch, which logs the proposal
                // and skips it.
                throw new Exception("Não foi possível ler os dados dos Itens. Erro: " + excp.Message);
            }
        }
        #endregion
    }
}
