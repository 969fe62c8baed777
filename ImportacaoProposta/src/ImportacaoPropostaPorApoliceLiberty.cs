/*
 * Imports auto-insurance policies from a fixed-width text file, one policy per call to lerArquivo,
 * choosing how to parse each line from its first character (0 header, 1 policy, 2 installment, 3
 * vehicle, 6 commission, 8 trailer). abrirArquivo counts the policy lines, then reopens the stream
 * so reading starts again at the first line. lerArquivo fills inherited fields and datasets
 * through helper methods that slice _conteudo_linha_arquivo at fixed offsets. A policy line read
 * past the end of one policy is parked in aux_conteudo and consumed by the next call, so calls
 * must run in order on the same open stream. When the file is closed, fecharArquivo releases the
 * reader.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Meldarel.Lib;


namespace ImportacaoProposta
{

    /// <summary>
    /// Herda da classe de importação de proposta por apolice.
    /// </summary>
    public class ImportacaoPropostaPorApoliceLiberty : ImportacaoProposta
    {
        /// <summary>
        /// Set by a trailer record or by an abort that drains the file; together with
        /// cond_importacao it ends the read loop and, after an abort, makes later calls return
        /// false at the top of lerArquivo.
        /// </summary>
        bool LeuRegistroFinalizador;
        /// <summary>
        /// Makes pegaDadosCobertura add its coverage row only once per policy;
        /// InicializaVariaisLocais clears it at the start of each lerArquivo call.
        /// </summary>
        bool cob_item_feito;
        /// <summary>
        /// Besides marking errors it also stops the read loop at a policy or trailer boundary, and
        /// lerArquivo turns it back to true after such a stop.
        /// </summary>
        bool cond_importacao; // False é erro de importação.
        /// <summary>
        /// True once a policy record has been parsed in the current call; a second policy record
        /// seen while it is true marks the start of the next policy, not part of this one.
        /// </summary>
        bool inicio_proposta;
        private string _NoDocumento;
        /// <summary>
        /// Opened in abrirArquivo, shared by lerArquivo and the installment parser (which peeks and
        /// reads ahead), and closed in fecharArquivo.
        /// </summary>
        protected StreamReader srArquivoProposta;
        /// <summary>
        /// Set when a vehicle record is met; a policy without one is rejected after the read loop,
        /// and it also gates the final return value.
        /// </summary>
        bool existeItem;
        /// <summary>
        /// Divisor for implied decimals: premiums, installment values and commission percentages
        /// are all stored as integers with four implied decimal places.
        /// </summary>
        private int _casas_decimais = 10000;
        /// <summary>
        /// Counts the two passes (first and second installment) made by pegaDadosParcelas; reset to
        /// 0 at the start of each call.
        /// </summary>
        int linhas_parcelas;
        /// <summary>
        /// The line being parsed; the helper methods read it directly, and under the new layout
        /// five characters are removed from policy and installment lines before the helpers see
        /// them.
        /// </summary>
        private string _conteudo_linha_arquivo;
        /// <summary>
        /// Holds a policy line read ahead by one call so that the next call parses it instead of
        /// reading a new line; empty when nothing is carried over.
        /// </summary>
        private string aux_conteudo;
        /// <summary>
        /// Copied into tot_itens for each policy, so every imported policy reports this single item
        /// count.
        /// </summary>
        private string total_itens = "1";
        /// <summary>
        /// Three characters at offset 39 of the header; "518" selects one insurer constant and any
        /// other value selects a second one.
        /// </summary>
        private string codigoLibertyouIndiana;
        /// <summary>
        /// Five characters at offset 351 of the policy record, read after any layout shift.
        /// </summary>
        private string codAliro;
        /// <summary>
        /// Insurer chosen from the header; restored for each policy that does not override it, so
        /// an override lasts for that policy only.
        /// </summary>
        private CSeguradora seguradoraCabecalho;
        /// <summary>
        /// First and second installment lines kept by pegaDadosParcelasTodas, so pegaDadosParcelas
        /// can reread them if the full installment read fails.
        /// </summary>
        private string _linha_prim_parcela;
        private string _linha_seg_parcela;
        /// <summary>
        /// Decided per policy record: true when the five characters at offset 161 are all digits;
        /// installment lines of that policy are then shifted the same way.
        /// </summary>
        bool layoutNovo;

        /// <summary>
        /// Resets per-policy state at the start of each lerArquivo call; aux_conteudo,
        /// seguradoraCabecalho and the producer codes are left untouched, so a read-ahead line and
        /// header data survive from one policy to the next.
        /// </summary>
        private void InicializaVariaisLocais()
        {
            LeuRegistroFinalizador = false;
            cob_item_feito = false;
            existeItem = false;
            linhas_parcelas = 0;
            codigoLibertyouIndiana = "";
            _linha_prim_parcela = "";
            _linha_seg_parcela = "";
            layoutNovo = false;
        }

        /// <summary>
        /// Set to "Apolice" by the constructor.
        /// </summary>
        protected string NoDocumento
        {
            get
            {
                return _NoDocumento;
            }
            set
            {
                _NoDocumento = value;
            }
        }


        /// <summary>
        /// Passes its arguments on to the base class; the expression UmaPropostaPorArquivo = false
        /// assigns to the parameter and passes its new value, so the base always receives false
        /// whatever the caller gave.
        /// </summary>
        public ImportacaoPropostaPorApoliceLiberty(
                                                   string connectionString,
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
                                                   bool atualizaDadosCliente = true) : base(
                                                                                            connectionString,
                                                                                            seguradora,
                                                                                            ramo,
                                                                                            mascaraArquivo,
                                                                                MascaraArquivoPDF,
                                                                                UmaPropostaPorArquivo = false,
                                                                                ExcluirArquivo             ,
                                                                                criticaCancelada                ,
                                                                                usuario         ,
                                                                                importarObservacao,
                                                                                importarInterno,
                                                                                atualizaDadosCliente)
        {
            NoDocumento = "Apolice";
        }

        /// <summary>
        /// Counts the lines whose first character is "1" into totalPropostas, then closes and
        /// reopens the file so lerArquivo starts from the header; any exception, including one
        /// raised by an empty first line, makes it return false.
        /// </summary>
        protected override bool abrirArquivo(string nomeArquivo)
        {

            try
            {
                totalPropostas = 0;
                srArquivoProposta = new StreamReader(nomeArquivo);
                _conteudo_linha_arquivo = srArquivoProposta.ReadLine();

                // o holds just the first character of each line; a blank or whitespace-only line
                // keeps its full text, which never equals "1" and so is not counted.
                string o = _conteudo_linha_arquivo.Substring(0, 1);
                while (o != null)
                {
                    if (o == "1")
                    {
                        totalPropostas++;
                    }

                    // The loop ends when ReadLine returns null at end of file.
                    o = srArquivoProposta.ReadLine();
                    if (o != null && o.Trim() != "")
                    {
                        o = o.Substring(0, 1);
                    }
                }
                srArquivoProposta.Close();
                // The counting pass has consumed the stream, so a fresh reader is needed to read
                // the policies from the top.
                srArquivoProposta = new StreamReader(nomeArquivo);
                LeuRegistroFinalizador = false;
                cond_importacao = true;

            }
            catch
            {
                return false;
            }

            return true;

        }

        /// <summary>
        /// Reads one policy per call: it loops over lines (starting with any carried-over line),
        /// dispatching each by record type, until cond_importacao turns false at the next policy,
        /// at the trailer or on a parsing failure. It then validates the vehicle data, turns a
        /// boundary stop back into success, requires an item, and inserts the client, item, policy
        /// and template rows. It returns true only when the import condition holds and a vehicle
        /// record was seen.
        /// </summary>
        protected override bool lerArquivo(string nomeArquivo)
        {
            try
            {
                CControles _controles = new CControles(_ConenctionString);
                // The CNPJ/CPF of the installation, with "-", "/" and "." removed, is compared
                // against a configured constant; only on that match do the producer and broker
                // checks run, here and at the policy record below.
                if (_controles.getCNPJouCPF().Replace("-", "").Replace("/", "").Replace(".", "").Equals(Constantes.CWB.cnpj_cpf_EVTENEX))
                {
                    // Only the early-abort paths further down return with LeuRegistroFinalizador
                    // true and cond_importacao false, because the normal end of this method turns
                    // cond_importacao back to true after a trailer; this check stops further calls
                    // after such an abort.
                    if (LeuRegistroFinalizador && cond_importacao == false)
                    {
                        return false;
                    }
                }

                InicializaVariaisLocais();
                bool TerminouLeituraItens = false;
                bool leuInformacoesParcelas = false;
                // Cleared so the first policy record in this call is parsed rather than taken as
                // the start of the next policy.
                inicio_proposta = false;
                cond_importacao = true;
                // Every path that sets TerminouLeituraItens or LeuRegistroFinalizador also clears
                // cond_importacao, so in practice cond_importacao decides when the loop stops.
                while ((TerminouLeituraItens == false || LeuRegistroFinalizador == false) && cond_importacao)
                {
                    // A line parked by the previous call is used before anything new is read from
                    // the stream.
                    if (string.IsNullOrEmpty(aux_conteudo))
                    {
                        //leu Linha do arquivo
                      
                            _conteudo_linha_arquivo = srArquivoProposta.ReadLine();
                        
                    }
                    else
                    {
                        _conteudo_linha_arquivo = aux_conteudo;
                        aux_conteudo = "";
                    }

                    // The record type is the first character converted to an integer; a non-digit,
                    // an empty line or a null at end of file throws and the outer catch returns
                    // false, while unlisted types such as 4, 5 or 7 are ignored.
                    switch (Convert.ToInt32(_conteudo_linha_arquivo.Substring(0, 1).Trim()))
                    {
                        case 0:
                            // Header record: the three characters at offset 39 select the insurer
                            // for the policies that follow.
                            codigoLibertyouIndiana = _conteudo_linha_arquivo.Substring(39, 3).Trim();
                            if (codigoLibertyouIndiana.Equals("518"))
                            {
                                CSeguradora _objSeg = new CSeguradora(_ConenctionString, Constantes.CWB.imp_SEG_COD_SUSEP_LIBERTY);
                                _objSeg.consultar();
                                Seguradora = _objSeg;

                                Seguradora.consultar();
                                seguradora = Seguradora.seguradora;
                            }
                            else
                            {
                                CSeguradora _objSeg = new CSeguradora(_ConenctionString, Constantes.CWB.imp_SEG_COD_SUSEP_INDIANA);
                                _objSeg.consultar();
                                Seguradora = _objSeg;

                                Seguradora.consultar();
                                seguradora = Seguradora.seguradora;

                            }

                            // The broker code is the ten characters at offset 42 with leading
                            // zeros removed, e.g. "0000012345" becomes "12345"; the producer codes
                            // are reset so the lookup at the next policy record runs again for
                            // this header.
                            this.codigoDoCorretorNaSeguradora = _conteudo_linha_arquivo.Substring(42, 10).Trim().TrimStart('0');
                            produtorTipoCorretorAssessoria = 0;
                            produtorTipoGerenteAssessoria = 0;
                            seguradoraCabecalho = Seguradora;

                            break;

                        case 1:

                            // A second policy record in one call belongs to the next policy: it is
                            // parked in aux_conteudo and the loop stops, leaving this policy to be
                            // validated and inserted.
                            if (inicio_proposta)
                            {
                                aux_conteudo = _conteudo_linha_arquivo;
                                TerminouLeituraItens = true;
                                cond_importacao = false;
                                break;
                            }

                            // Five digits here, e.g. "00123", select the new layout; letters or
                            // spaces select the old one.
                            if (Regex.IsMatch(_conteudo_linha_arquivo.Substring(161, 5), @"^\d+$"))
                            {
                                layoutNovo = true;
                            }
                            else
                            {
                                layoutNovo = false;
                            }

                            if (layoutNovo)
                            {
                                // In the new layout the policy number takes 15 characters at
                                // offset 20; removing five of them afterwards makes the remaining
                                // fields line up with the old-layout offsets used by
                                // pegaDadosSegurado, which reads only a 10-character number there
                                // for old-layout lines.
                                apoe_num_apolice = _conteudo_linha_arquivo.Substring(20, 15).Trim();
                                _conteudo_linha_arquivo = _conteudo_linha_arquivo.Remove(20, 5);
                            }

                            // These four codes at offset 351 switch the insurer to a third one,
                            // overriding the choice made from the header for that policy only.
                            codAliro = _conteudo_linha_arquivo.Substring(351, 5).Trim();
                            if (codAliro.Equals("31040") || codAliro.Equals("31041")
                                || codAliro.Equals("31042") || codAliro.Equals("31043"))
                            {
                                //ALIRO

                                CSeguradora _objSeg = new CSeguradora(_ConenctionString, Constantes.CWB.imp_SEG_COD_SUSEP_ALIRO);
                                _objSeg.consultar();
                                Seguradora = _objSeg;
                                Seguradora.consultar();
                                seguradora = Seguradora.seguradora;
                            }
                            else if (seguradoraCabecalho != null)
                            {
                                // With no override, the header insurer is restored, undoing an
                                // override left by an earlier policy in the same file.
                                Seguradora = seguradoraCabecalho;
                                seguradora = Seguradora.seguradora;
                            }



                            // Runs only for the matching CNPJ/CPF and only while no producer has
                            // been resolved since the last header, so the lookup is done once per
                            // header and reused for the policies after it.
                            if (_controles.getCNPJouCPF().Replace("-", "").Replace("/", "").Replace(".", "").Equals(Constantes.CWB.cnpj_cpf_EVTENEX) && produtorTipoCorretorAssessoria == 0)
                            {
                                _seguradora.consultar();
                                CProdutor _objProd = new CProdutor(_ConenctionString);
                                // The producer is looked up by the broker code and the insurer's
                                // SUSEP code; when none is found an error is recorded, the rest of
                                // the file is handed to leArquivoAteOFinal_UltimaLinha and both
                                // flags are set so the next call stops at the top.
                                if (!_objProd.consultaProdutorPeloCodigoDoProdutorTipoCorretorNaSeguradora(this.codigoDoCorretorNaSeguradora, _seguradora.Susep))
                                {
                                    registrarErro(dsDataset, "Código do Produtor " + this.codigoDoCorretorNaSeguradora + "  Tipo Corretor na Seguradora " + _seguradora.Fantasia + "(" + _seguradora.Susep + ") não cadastrado (Cadastro de Produtores - Aba 4 - Código do Produtor na Seguradora)", "");

                                    leArquivoAteOFinal_UltimaLinha(srArquivoProposta, out _conteudo_linha_arquivo);
                                    LeuRegistroFinalizador = true;
                                    cond_importacao = false;
                                    return false;
                                }

                                produtorTipoCorretorAssessoria = _objProd.CodigoInterno;


                                try
                                {
                                    // A false result and an exception lead to the same error text;
                                    // only the exception path stores its message as detail.
                                    if (_objProd.consultaProdutorResponsavelPeloCodigoInternoDoProdutorTipoCorretor(produtorTipoCorretorAssessoria))
                                    {
                                        produtorTipoGerenteAssessoria = _objProd.ProdutorResponsavel.CodigoInterno;
                                    }
                                    else
                                    {
                                        registrarErro(dsDataset, "Produtor " + this.codigoDoCorretorNaSeguradora + " Tipo Corretor não possui Gerente. Atualize o respectivo Cadastro de Produtores (produtor responsávell).", "");
                                        leArquivoAteOFinal_UltimaLinha(srArquivoProposta, out _conteudo_linha_arquivo);
                                        LeuRegistroFinalizador = true;
                                        cond_importacao = false;
                                        return false;
                                    }
                                }
                                catch (Exception _ex)
                                {
                                    registrarErro(dsDataset, "Produtor " + this.codigoDoCorretorNaSeguradora + " Tipo Corretor não possui Gerente. Atualize o respectivo Cadastro de Produtores (produtor responsávell).", _ex.Message);
                                    leArquivoAteOFinal_UltimaLinha(srArquivoProposta, out _conteudo_linha_arquivo);
                                    LeuRegistroFinalizador = true;
                                    cond_importacao = false;
                                    return false;
                                }

                                _corretor.ConnectionString = this.conn.ConnectionString;

                                // A broker record is created only when none is found by producer
                                // code, by name or by trade name; the checks short-circuit,
                                // stopping at the first match.
                                if (!_corretor.verificaSeExisteCorretor(_objProd.Codigo) && !_corretor.consultaCorretorPeloNomeNaSeguradora(_objProd.Nome) && !_corretor.consultaCorretorPeloNomeNaSeguradora(_objProd.Fantasia))
                                {
                                    try
                                    {
                                        // The second argument is the producer's internal code plus
                                        // 1000, e.g. 57 becomes 1057.
                                        _corretor.inserirCorretorApartirDoProdutor(produtorTipoCorretorAssessoria, (produtorTipoCorretorAssessoria + 1000), this.filial);

                                        // The lookup is repeated after the insert, before
                                        // CodigoInterno is read below.
                                        _corretor.verificaSeExisteCorretor(_objProd.Codigo);

                                    }
                                    catch (Exception _ex)
                                    {
                                        registrarErro(dsDataset, "Não foi possível integrar/cadastrar automaticamente o corretor importado " + this.codigoDoCorretorNaSeguradora + " no cadastro de corretores.", _ex.Message);
                                        leArquivoAteOFinal_UltimaLinha(srArquivoProposta, out _conteudo_linha_arquivo);
                                        LeuRegistroFinalizador = true;
                                        cond_importacao = false;
                                        return false;
                                    }
                                }

                                corretor = _corretor.CodigoInterno;
                            }


                            if (!pegaDadosSegurado())
                            {
                                // Neither TerminouLeituraItens nor LeuRegistroFinalizador is set
                                // on this path, so cond_importacao stays false after the loop and
                                // the call returns false without inserting; the skip below stops
                                // at the character codes 48, 49 and 56, which are '0', '1' and
                                // '8'.
                                cond_importacao = false;
                                inicio_proposta = false;
                                // The remaining lines of this policy are passed over, up to the
                                // next header, policy or trailer record.
                                while (srArquivoProposta.Peek() >= 0 && srArquivoProposta.Peek() != 48
                                    && srArquivoProposta.Peek() != 49 && srArquivoProposta.Peek() != 56)
                                {
                                    srArquivoProposta.ReadLine();
                                }
                            }
                            else
                            {
                                inicio_proposta = true;
                            }

                            break;
                        case 2:

                            // Installment lines of a new-layout policy lose the same five
                            // characters as its policy line, so both parsers see old-layout
                            // offsets.
                            if (layoutNovo)
                            {
                                _conteudo_linha_arquivo = _conteudo_linha_arquivo.Remove(20, 5);

                            }

                            // The full reader consumes every installment line of the policy; only
                            // when it fails (and has cleared dtParcelas) does the fallback run on
                            // the first and second installment lines it stored.
                            if (pegaDadosParcelasTodas())
                            {
                                leuInformacoesParcelas = true;
                                break;
                            }

                            // If the full reader stored no first installment line, the fallback
                            // gets an empty string, throws inside its try, returns false, and the
                            // policy is not imported.
                            if (!pegaDadosParcelas())
                            {
                                cond_importacao = false;
                                leuInformacoesParcelas = false;
                            }

                            break;
                        case 3:
                            // Set before parsing, so a vehicle line that fails to parse still
                            // counts as an item, though cond_importacao then rejects the policy.
                            existeItem = true;
                            // The coverage row is added only after the vehicle line parses.
                            if (!pegaDadosVeiculo())
                            {
                                cond_importacao = false;
                            }
                            else // Pega Dados Cobertura
                            {
                                if (!pegaDadosCobertura())
                                {
                                    cond_importacao = false;
                                }
                            }

                            break;
                        case 6:

                            if (!pegaDadosComissao())
                            {
                                cond_importacao = false;
                            }
                            break;
                        case 8:
                            // The trailer ends the loop; after it cond_importacao is turned back
                            // to true, so a policy read before the trailer is still imported.
                            LeuRegistroFinalizador = true;
                            cond_importacao = false;
                            break;
                    }

                } // while

                // When no first-installment value was set, the second one is used; the fallback
                // parser sets both to the same premium share.
                if (apoepar_valor_pri == 0)
                {
                    apoepar_valor_pri = apoepar_valor_segunda;
                }

                if (inicio_proposta)
                {
                    // Runs only when a policy started, every installment was read and both marca
                    // and modelo are empty; the vehicle is then rejected if campo5, campo6, campo7
                    // and campo10 are all empty or zeros.
                    if (leuInformacoesParcelas && marca == "" && modelo == "")
                    {
                        if (campo5.TrimStart('0') == "" && campo6.TrimStart('0') == "" && campo7.TrimStart('0') == "" && campo10.TrimStart('0') == "" && existeItem)
                        {
                            registrarErro(dsDataset, "Erro ao importar proposta de AUTO, marca, modelo, placa, ano modelo, ano fabricação e número do chassi não foram informados.", "");
                            cond_importacao = false;
                        }
                    }
                }

                // A stop at a policy or trailer boundary cleared cond_importacao only to end the
                // loop, so it is set back to true here.
                if (TerminouLeituraItens || LeuRegistroFinalizador)
                {
                    if (cond_importacao == false)
                    {
                        cond_importacao = true;
                    }
                }

                // A policy with no vehicle record (type 3) is rejected with an error even when
                // everything else parsed.
                if (existeItem == false && cond_importacao == true) // Linha TC 7 não foi carregado... ou arquivo mal formado
                {
                    cond_importacao = false;
                    registrarErro(dsDataset, "Não existe dado do item", "");
                }


                if (cond_importacao)
                {
                    // The rows are added in this order and the first failure returns false; rows
                    // added before it are not removed here.
                    if (!Insere_Cliente_DataTable())
                    {
                        return false;
                    }


                    if (!Insere_Item_Dataset())
                    {
                        return false;
                    }

                    if (!Insere_Apolice_Dataset())
                    {
                        return false;
                    }

                    if (!Insere_Template_Dataset())
                    {
                        return false;
                    }
                }

                // Uses the non-short-circuit &, so both flags are evaluated; the result is true
                // only when both are true.
                return cond_importacao & existeItem;

            }
            catch
            {
                // Any exception ends the call with false, leaving the stream and flags where the
                // failure happened.
                return false;
            }

        }

        /// <summary>
        /// Parses a policy record into the inherited client and policy fields. It returns false for
        /// a product code other than 31 or 53 and for a nonzero base number at offset 117, counting
        /// these in _NaoSaoPropostasAuto (and _SaoEndossos for the latter), for an all-zero CPF,
        /// and for any parsing exception such as an invalid date. Lines of other types leave every
        /// field as it was and return true.
        /// </summary>
        private bool pegaDadosSegurado()
        {
            try
            {
                if (Convert.ToInt32(_conteudo_linha_arquivo.Substring(0, 1).Trim()) == 1)
                {
                    if (Convert.ToInt32(_conteudo_linha_arquivo.Substring(30, 2).Trim()) != 31
                        && Convert.ToInt32(_conteudo_linha_arquivo.Substring(30, 2).Trim()) != 53)
                    {
                        _NaoSaoPropostasAuto++;
                        return false;
                    }

                    /* campo 20 - base */
                    string numBase = _conteudo_linha_arquivo.Substring(117, 10).Trim();
                    // A base number of, e.g., "0000000042" counts the record as both a non-auto
                    // policy and an endorsement; only all zeros or spaces let it through.
                    if (numBase.TrimStart('0') != string.Empty)
                    {
                        _NaoSaoPropostasAuto++;
                        _SaoEndossos++;
                        return false;
                    }

                    #region Layout WB

                    apoe_num_seg = _conteudo_linha_arquivo.Substring(34, 10);
                    apoe_num_seg = apoe_num_seg.TrimStart('0');

                    // The 15-character document loses leading zeros; up to 11 digits means a
                    // natural person padded to 11, e.g. "000001234567890" becomes "1234567890" and
                    // then "01234567890"; 12 to 15 digits means a legal entity padded to 15.
                    cpf_cnpj = _conteudo_linha_arquivo.Substring(5, 15).Trim();
                    cpf_cnpj = cpf_cnpj.TrimStart('0');

                    if (cpf_cnpj.Count() <= 11)
                    {
                        cpf_cnpj = cpf_cnpj.PadLeft(11, '0');

                        // An all-zero or blank field trims to an empty string, falls into this
                        // branch and becomes eleven zeros, which is rejected here.
                        if (cpf_cnpj == "00000000000")
                        {
                            registrarErro(dsDataset, "CPF inválido: " + cpf_cnpj, "");
                            return false;
                        }
                        tipo = Constantes.CWB.PESSOA_FISICA;
                    }
                    if (cpf_cnpj.Count() >= 12 && cpf_cnpj.Count() <= 15)
                    {
                        cpf_cnpj = cpf_cnpj.PadLeft(15, '0');
                        tipo = Constantes.CWB.PESSOA_JURIDICA;
                        if (cpf_cnpj == "000000000000000")
                        {
                            registrarErro(dsDataset, "CNPJ inválido:" + cpf_cnpj, "");
                            return false ;
                        }
                    }


                    if (!layoutNovo)
                    {
                        apoe_num_apolice = _conteudo_linha_arquivo.Substring(20, 10).Trim();
                    }
                    // Uses the same slice as apoe_num_seg, but keeps the leading zeros.
                    apoe_num_proposta = _conteudo_linha_arquivo.Substring(34, 10).Trim();

                    // Dates are eight digits in year, month, day order; all zeros or blanks give
                    // an empty string, and an impossible month or day throws, making the method
                    // return false; the result is formatted with the current culture's short date
                    // pattern.
                    if (_conteudo_linha_arquivo.Substring(44, 8).TrimStart('0') != "")
                    {
                        DateTime dtemissao = new DateTime(
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(44, 4).Trim()),
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(48, 2).Trim()),
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(50, 2).Trim())
                                                    );
                        apoe_dt_envio = dtemissao.ToShortDateString();
                    }
                    else
                    {
                        apoe_dt_envio = "";
                    }

                    if (_conteudo_linha_arquivo.Substring(52, 8).TrimStart('0') != "")
                    {
                        DateTime dtvigenciini = new DateTime(
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(52, 4).Trim()),
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(56, 2).Trim()),
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(58, 2).Trim())
                                                    );
                        apoe_vigencia_desde = dtvigenciini.ToShortDateString();
                    }
                    else
                    {
                        apoe_vigencia_desde = "";
                    }

                    if (_conteudo_linha_arquivo.Substring(60, 8).TrimStart('0') != "")
                    {
                        DateTime dtvigenciaFim = new DateTime(
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(60, 4).Trim()),
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(64, 2).Trim()),
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(66, 2).Trim())
                                                    );
                        apoe_vigencia_ate = dtvigenciaFim.ToShortDateString();
                    }
                    else
                    {
                        apoe_vigencia_ate = "";
                    }

                    tot_itens = total_itens;
                    // Amounts are implied-decimal integers divided by _casas_decimais. For
                    // example, "000000001234500" becomes 123.45.
                    apoe_premio_total_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(70, 15).Trim()) / _casas_decimais;
                    apoe_premio_liquido_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(85, 15).Trim()) / _casas_decimais;
                    apoe_custo_apolice_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(100, 15).Trim()) / _casas_decimais;

                    // Number of installments (three digits at offset 128); both installment
                    // parsers rely on it.
                    tparc = Convert.ToInt32(_conteudo_linha_arquivo.Substring(128, 3).Trim());

                    apoe_adicfrac_valor_orig = Convert.ToDouble(_conteudo_linha_arquivo.Substring(131, 15).Trim()) / _casas_decimais;
                    valor_iof = Convert.ToDouble(_conteudo_linha_arquivo.Substring(146, 15).Trim()) / _casas_decimais;

                    // The layout test in lerArquivo reads this same offset before any removal,
                    // where old-layout lines carry this name.
                    nome = _conteudo_linha_arquivo.Substring(161, 45).Trim();
                    // Only fills an empty beneficiary; pegaDadosVeiculo later overwrites it with
                    // nome in any case.
                    if (beneficiario == "")
                    {
                        beneficiario = nome;
                    }
                    // Street (60 characters) and number (8 characters) joined by a space.
                    endereco = _conteudo_linha_arquivo.Substring(356, 60).Trim() + " " + _conteudo_linha_arquivo.Substring(416, 8).Trim();
                    uf = _conteudo_linha_arquivo.Substring(508, 2).Trim();
                    bairro = _conteudo_linha_arquivo.Substring(440, 30).Trim();
                    cidade = _conteudo_linha_arquivo.Substring(470, 30).Trim();
                    cep = _conteudo_linha_arquivo.Substring(500, 8).Trim();
                    ramal = _conteudo_linha_arquivo.Substring(522, 4).Trim();
                    rg_num = _conteudo_linha_arquivo.Substring(526, 15).Trim();
                    rg_orgao_expedidor = _conteudo_linha_arquivo.Substring(541, 5).Trim();

                    if (_conteudo_linha_arquivo.Substring(548, 8).TrimStart('0') != "")
                    {
                        DateTime dtrg = new DateTime(
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(548, 4).Trim()),
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(552, 2).Trim()),
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(554, 2).Trim())
                                                    );
                        rg_dt_expedicao = dtrg.ToShortDateString();
                    }
                    else
                    {
                        rg_dt_expedicao = "";
                    }

                    // A single digit selects the marital status; a digit outside 0 to 5 leaves
                    // estadocivil unchanged, and a non-digit throws, so the method returns false.
                    switch (Convert.ToInt32(_conteudo_linha_arquivo.Substring(556, 1).Trim()))
                    {
                        case 0:
                            estadocivil = Constantes.CWB.NAOINFORMADO;
                            break;
                        case 1:
                            estadocivil = Constantes.CWB.SOLTEIRO;
                            break;
                        case 2:
                            estadocivil = Constantes.CWB.CASADO;
                            break;
                        case 3:
                            estadocivil = Constantes.CWB.VIUVO;
                            break;
                        case 4:
                            estadocivil = Constantes.CWB.DIVORCIADO;
                            break;
                        case 5:
                            estadocivil = Constantes.CWB.OUTROS;
                            break;
                    }

                    if (_conteudo_linha_arquivo.Substring(657, 8).TrimStart('0') != "")
                    {
                        DateTime dtdaNASCTO = new DateTime(
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(657, 4).Trim()),
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(661, 2).Trim()),
                                                    Convert.ToInt32(_conteudo_linha_arquivo.Substring(663, 2).Trim())
                                                    );
                        dtnascimento = dtdaNASCTO.ToShortDateString();
                    }
                    else
                    {
                        dtnascimento = "";
                    }
                    sexo = _conteudo_linha_arquivo.Substring(682, 1).Trim();
                    #endregion
                    // Derives the tax percentage from total premium over the sum of net premium,
                    // policy cost and installment surcharge: a total of 1073.80 over a sum of 1000
                    // gives (1.0738 - 1) * 100 = 7.38; it runs only while perc_iof is 0 and the
                    // sum is positive, so there is no division by zero.
                    if (perc_iof == 0 && (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) > 0)
                    {
                        perc_iof = (((apoe_premio_total_orig / (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig)) - 1) * 100);
                        perc_iof = Math.Round(perc_iof, 2);
                    }

                    if (_conteudo_linha_arquivo.Substring(514, 8).Trim() != "")
                    {
                        // Area code in parentheses followed by two four-character parts, e.g. "
                        // 11", "1234", "5678" gives "(11)12345678".
                        Insere_Contato_Cliente_DataTable("Tel. Res.", "(" + _conteudo_linha_arquivo.Substring(510, 4).Trim() + ")" + _conteudo_linha_arquivo.Substring(514, 4).Trim() + _conteudo_linha_arquivo.Substring(518, 4).Trim(), "");
                    }

                    if (_conteudo_linha_arquivo.Substring(557, 100).Trim() != "")
                    {
                        // The e-mail is the 100 characters at offset 557, added only when not
                        // blank.
                        Insere_Contato_Cliente_DataTable("E-mail", _conteudo_linha_arquivo.Substring(557, 100).Trim(), "");
                    }


                }
                return true;


            }
            catch
            {

                return false;
            }

        }

        /// <summary>
        /// Reads every installment of the policy, starting with the current line and reading
        /// further lines while the next one starts with '2' (character code 50). Each installment
        /// needs a nonzero number, a nonzero value and a valid year-month-day date; values are
        /// divided by _casas_decimais and added to dtParcelas, and the lines of installments 1 and
        /// 2 are kept for the fallback. Any bad installment, or fewer lines than tparc, empties
        /// dtParcelas and returns false.
        /// </summary>
        private bool pegaDadosParcelasTodas()
        {
            try
            {
                int par_aux = 0;
                bool leuandoParc = true;

                // The two-letter payment code at offset 151 maps to a payment-form letter; an
                // unlisted code leaves apoe_forma_pagto unchanged.
                switch (_conteudo_linha_arquivo.Substring(151, 2))
                {
                    case "CC":
                        apoe_forma_pagto = "R";
                        break;
                    case "CP":
                        apoe_forma_pagto = "C";
                        break;
                    case "CR":
                        apoe_forma_pagto = "P";
                        break;
                    case "DC":
                        apoe_forma_pagto = "A";
                        break;
                    case "DF":
                        apoe_forma_pagto = "P";
                        break;
                    case "FB":
                        apoe_forma_pagto = "B";
                        break;
                    case "FS":
                        apoe_forma_pagto = "B";
                        break;
                }

                DateTime dt = default(DateTime);
                for (int i = 1; i <= this.tparc; i++)
                {
                    if (i != 1)
                    {
                        // Stops before reading when the next line is not an installment, leaving
                        // it for the main loop; lines already read stay consumed even if the
                        // method later fails.
                        if (srArquivoProposta.Peek() != 50)
                        {
                            break;
                        }
                        this._conteudo_linha_arquivo = srArquivoProposta.ReadLine();
                        if (layoutNovo)
                        {
                            // Later installment lines get the same five-character removal that
                            // lerArquivo applies to the first one.
                            _conteudo_linha_arquivo = _conteudo_linha_arquivo.Remove(20, 5);
                        }
                    }
                    if (!Int32.TryParse(_conteudo_linha_arquivo.Substring(44, 2).Trim(), out apoepar_num_parcela) ||
                        !Double.TryParse(_conteudo_linha_arquivo.Substring(79, 15).Trim(), out apoepar_valor) ||
                        !DateTime.TryParseExact(_conteudo_linha_arquivo.Substring(54, 8).Trim(),
                                    "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None, out dt) ||
                                    dt.ToShortDateString() == "01/01/0001" ||
                                    apoepar_num_parcela == 0 ||
                                    apoepar_valor == 0
                        )
                    {
                        leuandoParc = false;
                        break;
                    }

                    apoepar_dt_venc = dt.ToShortDateString();
                    // E.g. a raw value of 1500000 becomes 150.
                    apoepar_valor = apoepar_valor / _casas_decimais;
                    if (apoepar_num_parcela == 1)
                    {
                        _linha_prim_parcela = _conteudo_linha_arquivo;
                    }
                    else if (apoepar_num_parcela == 2)
                    {
                        _linha_seg_parcela = _conteudo_linha_arquivo;
                    }

                    Inclui_Parcelas_Dataset(apoepar_num_parcela,
                                            apoepar_dt_venc,
                                            apoepar_valor);
                    par_aux += 1;
                }

                // A file that holds fewer installment lines than tparc is treated as a failure,
                // e.g. 3 lines read for tparc 4.
                if (this.tparc > par_aux)
                {
                    leuandoParc = false;
                }

                if (!leuandoParc)
                {
                    // Clears the rows already added so the fallback starts from an empty table.
                    this.Esvazia_Datatable(this.dsDataset.Tables["dtParcelas"]);
                    return false;
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }

        }

        /// <summary>
        /// Fallback used when the full installment read fails: it reuses the stored first and
        /// second installment lines instead of reading the stream. It sets the payment form from
        /// the first line, gives both installments an equal share of the total premium, and takes
        /// their due dates from offset 54. An empty stored line makes Substring throw, and the
        /// method returns false.
        /// </summary>
        private bool pegaDadosParcelas()
        {
            linhas_parcelas = 0;
            string conteudolinhaparcela = "";
            DateTime dt;
            try
            {
                if (Convert.ToInt32(_linha_prim_parcela.Substring(0, 1).Trim()) == 2)
                {

                    switch (_linha_prim_parcela.Substring(151, 2))
                    {
                        case "CC":
                            apoe_forma_pagto = "R";
                            break;
                        case "CP":
                            apoe_forma_pagto = "C";
                            break;
                        case "CR":
                            apoe_forma_pagto = "P";
                            break;
                        case "DC":
                            apoe_forma_pagto = "A";
                            break;
                        case "DF":
                            apoe_forma_pagto = "P";
                            break;
                        case "FB":
                            apoe_forma_pagto = "B";
                            break;
                        case "FS":
                            apoe_forma_pagto = "B";
                            break;
                    }
                    // Ainda Tem parcela (com pagamento a vista)
                    if (apoe_premio_total_orig / this.tparc >= 0)
                    {
                        this.apoepar_valor_pri = (apoe_premio_total_orig / this.tparc);
                        this.apoepar_valor_segunda = (apoe_premio_total_orig / this.tparc);
                    }

                    // Runs exactly twice: the first pass reads the first installment line, the
                    // second pass the second installment line.
                    while (linhas_parcelas < 2) // repetir ate achar uma linha
                    {
                        linhas_parcelas++;
                        if (linhas_parcelas == 1) // prim parcela
                        {
                            conteudolinhaparcela = _linha_prim_parcela;
                        }
                        else // segunda parcela
                        {
                            conteudolinhaparcela = _linha_seg_parcela;
                        }
                        if (Convert.ToInt32(conteudolinhaparcela.Substring(0, 1).Trim()) == 2) // register
                        {
                            // The stored lines were already shifted for the new layout, so the
                            // same offset 54 serves both layouts; an all-zero date gives an empty
                            // string.
                            if (conteudolinhaparcela.Substring(54, 8).TrimStart('0') != "")
                            {
                                dt = new DateTime(
                                                            Convert.ToInt32(conteudolinhaparcela.Substring(54, 4).Trim()),
                                                            Convert.ToInt32(conteudolinhaparcela.Substring(58, 2).Trim()),
                                                            Convert.ToInt32(conteudolinhaparcela.Substring(60, 2).Trim())
                                                            );
                                if (linhas_parcelas == 1)
                                {
                                    apoepar_dt_venc = dt.ToShortDateString();
                                }
                                else if (linhas_parcelas == 2)
                                {
                                    apoepar_dt_segunda = dt.ToShortDateString();
                                }
                            }
                            else // Vencimento zero
                            {
                                if (linhas_parcelas == 1)
                                {
                                    apoepar_dt_venc = "";
                                }
                                else if (linhas_parcelas == 2)
                                {
                                    apoepar_dt_segunda = "";
                                }
                            }
                        }
                    }
                }

                return true;

            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Adds one coverage row per policy, using the net premium as its amount together with
        /// fixed coverage and sub-branch constants; further vehicle lines in the same call add
        /// nothing because cob_item_feito is then true.
        /// </summary>
        private bool pegaDadosCobertura()
        {
            try
            {
                if (!cob_item_feito)
                {



                    tipo_cobert = "COMPREENSIVA";
                    tipo_franq = "OBRIGATORIA";

                    Inclui_Coberturas_Dataset(Constantes.CWB.CODIGOWB_COBERTURA_CASCO_VALOR_MERCADO,
                        "COBERTURA TEM QUE EXISTIR",
                        Constantes.CWB.TIPO_COBERTURA,
                        Constantes.CWB.CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO,
                        0,
                        apoe_premio_liquido_orig,
                        0,
                        "",
                        0,
                        0,
                        false,
                        "");

                    cob_item_feito = true;
                }


                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Parses a vehicle record into the item fields at fixed offsets; the sequence number is
        /// always 0, and any parsing exception, such as non-numeric text at offset 179 or 197,
        /// returns false. The brand comes from offset 120 when it holds a non-zero value, otherwise
        /// from CTabelaFipe using campo16 and campo7, with an empty brand if that call throws.
        /// </summary>
        private bool pegaDadosVeiculo()
        {
            int n_seq_veiculo;
            bool ok;
            try
            {
                n_seq_veiculo = 0;

                beneficiario = nome;

                apoeit_seq = n_seq_veiculo;
                modelo = _conteudo_linha_arquivo.Substring(16, 25).Trim();
                campo5 = _conteudo_linha_arquivo.Substring(49, 10).Trim();
                campo6 = _conteudo_linha_arquivo.Substring(41, 4).Trim();
                campo7 = _conteudo_linha_arquivo.Substring(45, 4).Trim();
                campo10 = _conteudo_linha_arquivo.Substring(59, 19).Trim();
                campo14 = Convert.ToDouble(_conteudo_linha_arquivo.Substring(179, 3).Trim());
                campo16 = _conteudo_linha_arquivo.Substring(113, 7).Trim();

                if (_conteudo_linha_arquivo.Substring(120, 10).Trim().TrimStart('0') != "")
                {
                    marca = _conteudo_linha_arquivo.Substring(120, 10).Trim();
                }
                else
                {
                    try
                    {
                        marca = CTabelaFipe.consultarMARCA_TabelaFIPE_API_APPSOFT(campo16, campo7).Trim();
                    }
                    catch
                    {
                        marca = "";
                    }

                }

                // Six characters at offset 197 greater than zero give "NÃO", zero gives "SIM".
                if (Convert.ToDouble(_conteudo_linha_arquivo.Substring(197, 6)) > 0)
                {

                    campo13 = "NÃO";
                }
                else
                {
                    campo13 = "SIM";

                }

                apoeit_cod_identificacao = _conteudo_linha_arquivo.Substring(164, 15).Trim();
                // The item premium is the net premium read from the policy record, so the policy
                // record must come before the vehicle record.
                apoe_idx_premio = apoe_premio_liquido_orig;
                ok = true;
            }
            catch
            {
                ok = false;
            }
            return ok;
        }

        /// <summary>
        /// Accepts only commission type "CO" at offset 11; the seven characters at offset 13 are
        /// divided by _casas_decimais, e.g. "0125000" becomes 12.5. Any other type records an error
        /// and returns false, and a non-numeric value throws and returns false.
        /// </summary>
        private bool pegaDadosComissao()
        {
            try
            {
                if (_conteudo_linha_arquivo.Substring(11, 2).Trim() == "CO")
                {
                    comcorperc_perc_comissao = Convert.ToDouble(_conteudo_linha_arquivo.Substring(13, 7).Trim()) / _casas_decimais;
                    return true;
                }
                else
                {
                    registrarErro(dsDataset, "ERRO no tipo de comissionamento da proposta.", "");
                    return false;
                }

            }
            catch
            {
                return false;

            }
        }

        /// <summary>
        /// Returns true and does no database work.
        /// </summary>
        protected override bool AtualizaApolice_BD()
        {
            return true;
        }

        /// <summary>
        /// Closes the reader opened in abrirArquivo and returns an empty string.
        /// </summary>
        protected override string fecharArquivo()
        {
            this.srArquivoProposta.Close();
            return "";
        }
    }
}
