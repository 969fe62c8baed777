/*
 * Imports automobile insurance issuances from a fixed-width text file into the inherited dataset,
 * one issuance per call of pegaDadosEmissaoPorto. abrirArquivo first counts the lines whose record
 * code at zero-based positions 19–21 is "101" and reopens the file. lerArquivo then calls
 * pegaDadosEmissaoPorto that many times, each call reading lines until the next cover record, a
 * trailer or end of file. Each line is dispatched on a two-digit record type at positions 19–20
 * and a subtype at position 21, and its fields fill inherited members that
 * Insere_Apolices_DataTable, Insere_Parcelas_Dataset and Atualiza_Apolices_DataTable then write
 * out. The reader, the current line and the flags EstaInicioNovaEmissao and nao_importar carry
 * over between calls, so a line that starts the next issuance is kept and processed again rather
 * than read twice.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;

using System.IO;

using FuncoesMELDAREL;
using Meldarel.Lib;

namespace ImportacaoEmissao
{
    /// <summary>
    /// Every Substring position below depends on this fixed-width layout. The insurer is picked for
    /// each issuance from the agreement code in its cover record, so it can differ from the
    /// seguradora given to the constructor.
    /// </summary>
    public class ImportacaoEmissaoPorto : ImportacaoEmissao
    {
        /// <summary>
        /// Opened twice by abrirArquivo, once for counting and once for reading.
        /// pegaDadosEmissaoPorto consumes it line by line across calls, and fecharArquivo closes
        /// it.
        /// </summary>
        protected StreamReader srAquivoProposta;
        /// <summary>
        /// Last line read. It survives between calls so a line that belongs to the next issuance
        /// can be handed to the following call; null means end of file.
        /// </summary>
        private string _conteudo_linha_arquivo;
        /// <summary>
        /// Set when _conteudo_linha_arquivo already holds the first line of the next issuance,
        /// either a second cover record or the "101" found while skipping. The next loop pass then
        /// uses that line instead of reading a new one.
        /// </summary>
        private bool EstaInicioNovaEmissao;
        /// <summary>
        /// Net premium of the current regular parcel: the five premium fields of a 93/1 line, each
        /// rounded to two decimals and summed.
        /// </summary>
        private double premio_liquido;
        /// <summary>
        /// True once the current call has seen its cover record (type 10, subtype 1). A second
        /// cover record therefore means the issuance has ended.
        /// </summary>
        private bool LeuCapaApolice;
        /// <summary>
        /// True after parcel 01 has inserted the policy row, so a trailer line does not insert it a
        /// second time.
        /// </summary>
        private bool GravouApoliceTemporariamente;
        /// <summary>
        /// While true, lines are skipped until the next "101" line. It is set when the cover status
        /// is not "00" or the policy number is blank or zero.
        /// </summary>
        private bool nao_importar;
        private string DecimalSeparator = ",";
        // Convênio VelbeRel ou Itaú
        private string convenio_PORTOouITAU = "";

        /// <summary>
        /// CONSTRUTOR DA CLASSE: executa as validações
        /// </summary>
        /// <param name="connectionString">Connection String onde será feita as validações e a importação</param>
        /// <param name="seguradora">CSeguradora contendo todos os dados necessários da Seguradora onde será feita as validações e a importação</param>
        /// <param name="_ProcuraArquivoPorExtensao">True-Ir procurar os arquivos a serem importados pela extensão informada(Ex:_ProcuraArquivoPorExtensao='TXT'); False-Ir procurar os arquivos a serem importados pela máscara informada(Ex:mascaraArquivos='Fenaseg VelbeRel - Automóvel')</param>
        /// <param name="mascaraArquivos">Máscara a ser procurada para busca dos arquivos(Preenchido)</param>
        /// <param name="ExtensaoArquivo1">Extensão permitida para buscar os arquivos(Ex.:'TXT')(Pode ser vazia)</param>
        /// <param name="ExtensaoArquivo2">Extensão permitida para buscar os arquivos(Ex.:'TXT')(Pode ser vazia)</param>
        /// <param name="ExtensaoArquivo3">Extensão permitida para buscar os arquivos(Ex.:'TXT')(Pode ser vazia)</param>
        /// <param name="ProcuraArquivoDigitalPorExtensao">True-Ir procurar os arquivos Digitais a serem copiados pela extensão informada(Ex:ProcuraArquivoDigitalPorExtensao='PDF'); False-Ir procurar os arquivos Digitais a serem copiados pela máscara informada(Ex:mascaraArquivosApolicesDigitais='Fenaseg VelbeRel - Automóvel')</param>        
        /// <param name="mascaraArquivosApolicesDigitais">Máscara a ser procurada para busca dos arquivos de Apólices Digitais a serem movidos e copiados(Preenchido)</param>
        /// <param name="UmaPropostaPorArquivo">1-TRUE >Se o arquivo é de proposta única a importação valida no arquivo. 0-FALSE > Faz com que sejam consideradas várias propostas no arquivo</param>
        /// <param name="calcularPremioTotal">TRUE>(Cálculo Premio Líquido)</param>
        /// <param name="semInfoParcelas">TRUE>(Sem Informações de Parcelas)</param>
        /// <param name="validaPremioTotalOuPremioLiq">Premio.Liq>(Premio Líquidlo) | Premio.Total>(Premio Total) | Premio.Nenhum>(Nenhum) | Premio.proRata>(Pró-Rata)</param>
        /// <param name="usuario">Usuário da aplicação que vai buscar a importação</param>
        /// <param name="ExtensaoArquivoDigital1">Extensão do Arquivo da Apólice Digital (Pode ser nulo)</param>
        /// <param name="ExtensaoArquivoDigital2">Extensão do Arquivo da Apólice Digital (Pode ser nulo)</param>
        public ImportacaoEmissaoPorto(
            string connectionString,
            CSeguradora seguradora,
            bool _ProcuraArquivoPorExtensao,
            string mascaraArquivos,
            string ExtensaoArquivo1,
            string ExtensaoArquivo2,
            string ExtensaoArquivo3,
            bool ProcuraArquivoDigitalPorExtensao,
            string mascaraArquivosApolicesDigitais,
            bool UmaPropostaPorArquivo,
            bool calcularPremioTotal,
            bool semInfoParcelas,
            Premio validaPremioTotalOuPremioLiq,

            string usuario,
            string ExtensaoArquivoDigital1 = "",
            string ExtensaoArquivoDigital2 = ""
            )
            :
            base(
                connectionString,
                seguradora,
                _ProcuraArquivoPorExtensao,
                mascaraArquivos,
                ExtensaoArquivo1,
                ExtensaoArquivo2,
                ExtensaoArquivo3,
                ProcuraArquivoDigitalPorExtensao,
                mascaraArquivosApolicesDigitais,
                UmaPropostaPorArquivo,
                calcularPremioTotal,
                semInfoParcelas,
                validaPremioTotalOuPremioLiq,

                usuario,
                ExtensaoArquivoDigital1,
                ExtensaoArquivoDigital2,
                ""
                )
        {
            // Without extension search, files can be found only through the mask, so an empty mask
            // stops construction here.
            if (!_ProcuraArquivoPorExtensao && mascaraArquivos.Equals(""))
            {
                throw new Exception("Máscara de arquivos de emissão a serem importados não informada.");
            }
        }

        /// <summary>
        /// Performs no conversion and reports success; abrirArquivo and lerArquivo read the text
        /// file as it is.
        /// </summary>
        public override bool converterArquivos()
        {
            return true;
        }
        /// <summary>
        /// No conversion of digital policy files is done here, and success is always reported.
        /// </summary>
        protected override bool Converter_Apolices_Digitais()
        {
            return true;
        }
        /// <summary>
        /// Counts the issuances before reading begins, because lerArquivo calls
        /// pegaDadosEmissaoPorto exactly totalEmissoes times. It opens this.nome_arquivo, not the
        /// NomeArquivo argument.
        /// </summary>
        protected override bool abrirArquivo(string NomeArquivo)
        {
            try
            {
                this.srAquivoProposta = new StreamReader(this.nome_arquivo);
                // salva a primeira linha na memória para uso óbvio posterior
                this._conteudo_linha_arquivo = this.srAquivoProposta.ReadLine();
                // The record code is the three characters at positions 19–21: two digits of record
                // type and one of subtype, so "101" is a cover record of type 10, subtype 1. An
                // empty file, or any line shorter than 22 characters, makes a Substring call
                // throw, and the catch then returns false.
                string ContSubstring = this._conteudo_linha_arquivo.Substring(19, 3);
                while (ContSubstring != null)
                {
                    if (ContSubstring == "101")
                    {                        
                        // Each cover record starts one issuance, so a file with three "101" lines
                        // adds 3 to totalEmissoes.
                        this.totalEmissoes++;
                    }
                    // The raw line is stored in ContSubstring and replaced by its code only when
                    // it is not null, so null still ends the loop at end of file.
                    ContSubstring = this.srAquivoProposta.ReadLine();
                    if (ContSubstring != null)
                    {
                        ContSubstring = ContSubstring.Substring(19, 3);
                    }
                }

                // The counting pass used up the stream, so it is reopened at the start for the
                // reading pass.
                this.srAquivoProposta.Close();
                this.srAquivoProposta = new StreamReader(this.nome_arquivo);

            }
            catch
            {
                // Any failure, such as a missing file or a short line, reports the file as not
                // openable.
                return false;
            }
            return true;
        }
        /// <summary>
        /// Reads the whole file one issuance at a time. A false from pegaDadosEmissaoPorto means
        /// that issuance was logged and skipped, and reading goes on with the next one. An
        /// exception that escapes stops the file and returns false without setting
        /// FlagLeituraCompletaArq.
        /// </summary>
        protected override bool lerArquivo(string NomeArq)
        {
            for (int ctl = 0; ctl < this.totalEmissoes; ctl++)
            {
                try
                {
                    this.Inicializa_variaveis();
                    if (!this.pegaDadosEmissaoPorto()) { continue; }
                }
                catch (Exception erro) {

                    registrarErro(this.dsDataset, "Não foi possível ler a apólice " + this.apoe_num_apolice + ".", erro.Message);
                    return false;
                }
            }
            // Reached only when every counted issuance was processed without an escaping
            // exception.
            this.FlagLeituraCompletaArq = true;
            return true;
        }
        /// <summary>
        /// Reads the lines of one issuance. It returns true when the issuance ends normally (next
        /// cover record, trailer, skip to the next "101", or end of file) and false when an error
        /// aborts it. The policy row is inserted either at parcel 01 of a 93/1 line or at a
        /// trailer, and updated at the last parcel. A call that meets the next cover record before
        /// either of those inserts nothing.
        /// </summary>
        protected bool pegaDadosEmissaoPorto()
        {
            bool retorno;
            string tipo_pessoa;
            CSeguradora csSeguradora;
            DataRow dr;
            int valor_premio_cobertura;

            try
            {
                // These flags are reset on every call. EstaInicioNovaEmissao is left as it is, so
                // a line carried over from the previous call is used first.
                retorno = false;
                this.LeuCapaApolice = false;
                this.GravouApoliceTemporariamente = false;
                this.nao_importar = false; //Se for uma proposta que não esteja com a situação válida para emissão, ele não importa e avança p a próxima
                while (! retorno)
                {
                    // Normally a new line is read. When the previous call stopped on the first
                    // line of this issuance, that line is reused once and the flag is cleared.
                    if (!this.EstaInicioNovaEmissao)
                    {
                        this._conteudo_linha_arquivo = srAquivoProposta.ReadLine();
                    }
                    else // se já foi lida uma linha, acessada por outro arquivo, leia ela novamente
                    {
                        this.EstaInicioNovaEmissao = false;
                    }

                    if (this._conteudo_linha_arquivo == null) //Fim do arquivo
                    {
                        // End of file ends the issuance with true, and no policy row is inserted
                        // here.
                        retorno = true;
                        break;
                    }

                    if (nao_importar)
                    {
                        // While skipping, only a "101" line matters: it ends this call with true
                        // and is kept for the next call. A short line or a non-numeric code throws
                        // and falls into the catch.
                        if (Convert.ToInt32(this._conteudo_linha_arquivo.Substring(19, 3).Trim()) == 101)
                        {
                            retorno = true;
                            this.EstaInicioNovaEmissao = true;
                            this.GravouApoliceTemporariamente = false;
                        }
                        continue;
                    }
                    
                    this.nao_importar = false; // torna a flag falsa, para ler a nova proposta atual, caso anterior tenha sido problemática

                    // Only the two-digit type is switched on; each case tests the subtype at
                    // position 21 itself. A blank or non-numeric type throws FormatException,
                    // which the outer catch handles.
                    switch (Convert.ToInt32(this._conteudo_linha_arquivo.Substring(19, 2).Trim()))
                    {
                        case 50: // Bloco Segurado (dados comuns ao ramo Automóvel)

                            // Only a 50/1 line that finds cpf_cnpj blank sets the document and the
                            // name. For a person ("F" at position 80), the nine digits at 84–92
                            // and the two at 97–98 give, for example, "123456789-09". Otherwise
                            // the four digits at 93–96 are added after a slash.
                            if (this._conteudo_linha_arquivo.Substring(21, 1) == "1" && this.cpf_cnpj.Trim() == "")
                            {
                                tipo_pessoa = this._conteudo_linha_arquivo.Substring(80, 1).Trim().ToUpper();

                                if (tipo_pessoa == "F")
                                {
                                    this.cpf_cnpj = this._conteudo_linha_arquivo.Substring(84, 9) + "-" + this._conteudo_linha_arquivo.Substring(97, 2);
                                }
                                else
                                {
                                    this.cpf_cnpj = this._conteudo_linha_arquivo.Substring(84, 9) + "/" + this._conteudo_linha_arquivo.Substring(93, 4) + "-" + this._conteudo_linha_arquivo.Substring(97, 2);
                                }
                                if (cpf_cnpj.Trim() == "")
                                {
                                    registrarErro(this.dsDataset, "CPF/CNPJ do cliente em branco", "");
                                    return false;
                                }
                                // The insured's name is the 50 characters from position 30, stored
                                // as both cliente and nome.
                                this.cliente = this._conteudo_linha_arquivo.Substring(30, 50).Trim();
                                this.nome = this.cliente;
                            }
                            break;

                        case 10: // Bloco Capa do Lote

                            // Subtype 1 is the policy cover and subtype 3 carries the numbers.
                            // Other subtypes of type 10 are ignored.
                            if (Convert.ToInt32(this._conteudo_linha_arquivo.Substring(21, 1)) == 1)
                            {
                                // A second cover record belongs to the next issuance. The call
                                // ends, and EstaInicioNovaEmissao makes the next call process this
                                // same line.
                                if (this.LeuCapaApolice)
                                {
                                    retorno = true;
                                    this.EstaInicioNovaEmissao = true;
                                    break;
                                }
                                this.LeuCapaApolice = true;

                                // A status other than "00" at positions 37–38 marks the issuance
                                // as not to be imported, so its remaining lines are skipped up to
                                // the next "101".
                                if (this._conteudo_linha_arquivo.Substring(37, 2) != "00")
                                {
                                    this.nao_importar = true;
                                    break;
                                }

                                // Every issuance read by this importer is treated as the
                                // automobile line, with ramo code "31".
                                this.FlagEhRamoAuto = true;
                                this.ramoLidoDoArquivo = "31";

                                // Positions 0–11 hold an internal code that is kept as read,
                                // without trimming.
                                this.proposta_porto_codigo_interno = this._conteudo_linha_arquivo.Substring(0, 12);

                                this.apoe_dt_emissao = this._conteudo_linha_arquivo.Substring(63, 10).Trim();
                                this.apoe_vigencia_desde = this._conteudo_linha_arquivo.Substring(83, 10).Trim();
                                this.apoe_vigencia_ate = this._conteudo_linha_arquivo.Substring(93, 10).Trim();

                                // tparc, the count of regular parcels at positions 75–76, decides
                                // whether later 93 records are regular parcels (number up to
                                // tparc) or complementary notes (number above it). tot_itens goes
                                // through int to drop leading zeros, so "00003" becomes "3".
                                this.tparc = Convert.ToInt32(this._conteudo_linha_arquivo.Substring(75, 2).Trim());
                                this.tot_itens = Convert.ToInt32(this._conteudo_linha_arquivo.Substring(58, 5).Trim()).ToString();

                                // Payment code "97" at positions 73–74 sets this flag, and any
                                // other code clears it.
                                this.apoe_forma_pagto_cc_porto = this._conteudo_linha_arquivo.Substring(73, 2).Trim() == "97";

                                this.apoe_num_seg_old = this._conteudo_linha_arquivo.Substring(39, 10).Trim();
                                // The previous policy number loses its leading zeros, so
                                // "0000012345" becomes "12345". An all-zero or blank field is kept
                                // as read.
                                if (this.apoe_num_seg_old != "0000000000" && this.apoe_num_seg_old.Trim() != "")
                                {
                                    this.apoe_num_seg_old = this.apoe_num_seg_old.TrimStart(new char[] { '0' });
                                }

                                this.convenio_PORTOouITAU = this._conteudo_linha_arquivo.Substring(110, 5).Trim();
                                // The agreement code selects the issuing company. An unknown code
                                // still proceeds with VelbeRel, but records an error row
                                // carrying the data read so far.
                                switch (this.convenio_PORTOouITAU)
                                {
                                    // Codes 00000 and 00105 map to the VelbeRel SUSEP code and
                                    // 00108 and 00109 to Itaú. Each case builds a CSeguradora from
                                    // the connection string and that code.
                                    case "00000":
                                        {
                                            //Isolada S-Porto
                                            csSeguradora = new CSeguradora(
                                                this._connectionString,
                                                Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_VELBEREL
                                                );
                                            break;
                                        }
                                    case "00105":
                                        {
                                            //Frota Porto S-Porto
                                            csSeguradora = new CSeguradora(
                                                this._connectionString,
                                                Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_VELBEREL
                                                );
                                            break;
                                        }
                                    case "00108":
                                        {
                                            //Isolada S-Itau
                                            csSeguradora = new CSeguradora(
                                                this._connectionString,
                                                Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_ITAU
                                                );
                                            break;
                                        }
                                    case "00109":
                                        {
                                            //Frota Itau S-Itau
                                            csSeguradora = new CSeguradora(
                                                this._connectionString,
                                                Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_ITAU
                                                );
                                            break;
                                        }
                                    default:
                                        {
                                            csSeguradora = new CSeguradora(
                                                this._connectionString,
                                                Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_VELBEREL
                                                );
                                            dr = this.dsDataset.Tables["dtApolices"].NewRow();
                                            dr["nome_arquivo"] = this.nome_arquivo;
                                            dr["cpf_cnpj"] = this.cpf_cnpj;
                                            dr["apoe_num_apolice"] = this.apoe_num_apolice;
                                            dr["cli_nome"] = this.nome;
                                            this.registrarErro
                                                (
                                                    this.dsDataset,
                                                    "Seguradora não identificada: convênio/modalidade '" + this.convenio_PORTOouITAU + "'.",
                                                    "",
                                                    dr
                                                );
                                            break;
                                        }
                                }

                                // consultar is called on the chosen insurer before it replaces
                                // _seguradora. That insurer then stays in place until the next
                                // cover record picks again.
                                csSeguradora.consultar();
                                this._seguradora = csSeguradora;
                            }
                            else if (Convert.ToInt32(this._conteudo_linha_arquivo.Substring(21, 1)) == 3) // Bloco Proposta
                            {
                                // Positions 47–56 hold the insurer's number, which becomes
                                // apoe_num_seg without leading zeros when it is present.
                                this.proposta_porto = this._conteudo_linha_arquivo.Substring(47, 10).Trim();

                                if (this.proposta_porto != "000000000" && this.proposta_porto.Trim() != "")
                                {
                                    this.apoe_num_seg = this.proposta_porto;
                                    this.apoe_num_seg = this.apoe_num_seg.TrimStart(new char[] { '0' });
                                }

                                // Positions 28–36 hold the policy number; for example, "000123456"
                                // becomes "123456". A blank or all-zero value is logged, and the
                                // rest of the issuance is skipped.
                                this.proposta_porto = this._conteudo_linha_arquivo.Substring(28, 9).Trim();
                                if (this.proposta_porto != "000000000" && this.proposta_porto.Trim() != "")
                                {
                                    this.apoe_num_apolice = this.proposta_porto;
                                    this.apoe_num_apolice = this.apoe_num_apolice.TrimStart(new char[] { '0' });
                                }
                                else 
                                {
                                    this.nao_importar = true;
                                    this.registrarErro(this.dsDataset,"Número da apólice Porto é '"+this.proposta_porto+"'", "");
                                    break;
                                }
                            }
                            break;

                        case 60: // Bloco "Riscos" - Dados da cobertura

                            // The first risk line (60/1) restarts the insured-amount, premium and
                            // deductible accumulators. It sets campo10 from the trimmed fields at
                            // 45–56 and 57–64, joined with no separator.
                            if (Convert.ToInt32(this._conteudo_linha_arquivo.Substring(21, 1)) == 1)
                            {
                                this.apoe_idx_is = 0;
                                this.apoe_idx_premio = 0;
                                this.apoe_idx_franquia = 0;

                                this.campo10 = this._conteudo_linha_arquivo.Substring(45, 12).Trim() + this._conteudo_linha_arquivo.Substring(57, 8).Trim();
                            }
                            break;

                        case 80: // Bloco Cobertura

                            if (this._conteudo_linha_arquivo.Substring(21, 1) != "1")
                            {
                                break;
                            }

                            // Scans up to 13 seven-character slots starting at positions 22, 29,
                            // …, 106. Each slot holds a two-character code, three integer digits
                            // and two decimal digits, and only the first slot with code "12" is
                            // used.
                            for (valor_premio_cobertura = 22; valor_premio_cobertura <= 112; valor_premio_cobertura += 7)
                            {
                                if (this._conteudo_linha_arquivo.Substring(valor_premio_cobertura, 2) == "")
                                {
                                    break;
                                }

                                if (this._conteudo_linha_arquivo.Substring(valor_premio_cobertura, 2) == "12")
                                {
                                    try
                                    {
                                        // The slot value is read as a percentage, and the
                                        // commission is its complement: "075" and "50" give 75.5,
                                        // so the commission is 24.5. A parse failure, or a value
                                        // above 100 that would make the commission negative,
                                        // leaves it at 0.
                                        this.comcorperc_perc_comissao = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(valor_premio_cobertura + 2, 3) + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(valor_premio_cobertura + 5, 2));

                                        this.comcorperc_perc_comissao = 100 - this.comcorperc_perc_comissao;  // transformar o valor recebido no valor correto

                                        if (this.comcorperc_perc_comissao < 0) { throw new Exception("Percentual de Comissão negativo: " + this.comcorperc_perc_comissao.ToString() + " ."); }
                                    }
                                    catch
                                    {
                                        this.comcorperc_perc_comissao = 0;
                                    }
                                    break;
                                }
                            }

                            break;

                        case 90: // Compõe o prêmio a partir das coberturas

                            // Each coverage code stores its premium in its own field and also adds
                            // it to apoe_idx_premio, the sum that the 60/1 line restarts. The
                            // amount is ten integer digits at 26–35 plus five decimal digits at
                            // 36–40, so "0000001234" and "56000" give 1234.56. Unknown codes are
                            // ignored.
                            if (this._conteudo_linha_arquivo.Substring(22, 3).Trim() == "CSC") // Cob. de Casco Compreensivo
                            {
                                this.item_cob_casco_premio = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(26, 10).Trim() + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(36, 5).Trim());
                                this.apoe_idx_premio += this.item_cob_casco_premio;
                            }
                            else if (this._conteudo_linha_arquivo.Substring(22, 3).Trim() == "ACE") // Cob. de Acessórios
                            {
                                this.item_cob_acessorios_premio = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(26, 10).Trim() + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(36, 5).Trim());
                                this.apoe_idx_premio += this.item_cob_acessorios_premio;
                            }
                            else if (this._conteudo_linha_arquivo.Substring(22, 3).Trim() == "DMT") // Cob. de RC Danos Materiais a Terceiros
                            {
                                this.item_cob_rcfdm_premio = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(26, 10).Trim() + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(36, 5).Trim());
                                this.apoe_idx_premio += item_cob_rcfdm_premio;
                            }
                            else if (this._conteudo_linha_arquivo.Substring(22, 3).Trim() == "DPS") // Cob. de RC Danos Corporais a Terceiros
                            {
                                this.item_cob_rcfdc_premio = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(26, 10).Trim() + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(36, 5).Trim());
                                this.apoe_idx_premio += item_cob_rcfdc_premio;
                            }
                            else if (this._conteudo_linha_arquivo.Substring(22, 3).Trim() == "APP") // Cob. de Acidentes Pessoais aos Passageiros
                            {
                                this.item_cob_appmorte_premio = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(26, 10).Trim() + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(36, 5).Trim());
                                this.apoe_idx_premio += item_cob_appmorte_premio;
                            }
                            else if (this._conteudo_linha_arquivo.Substring(22, 3).Trim() == "VID") // Cob. de Vida dos Passageiros
                            {
                                this.item_cob_vida_premio = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(26, 10).Trim() + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(36, 5).Trim());
                                this.apoe_idx_premio += item_cob_vida_premio;
                            }
                            else if (this._conteudo_linha_arquivo.Substring(22, 3).Trim() == "CLS") // Cob. de Clausulas
                            {
                                this.item_clausulas_premio = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(26, 10).Trim() + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(36, 5).Trim());
                                this.apoe_idx_premio += item_clausulas_premio;
                            }

                            break;

                        case 99: // Validação do arquivo

                            // A trailer line (type 99 or 09, subtype 9) closes the issuance. The
                            // policy row is inserted here only if parcel 01 has not already
                            // inserted it.
                            if (this._conteudo_linha_arquivo.Substring(21, 1) == "9")
                            {
                                if (!this.GravouApoliceTemporariamente)
                                {
                                    if (!retorno)
                                    {
                                        Insere_Apolices_DataTable();
                                    }
                                }
                                retorno = true;
                            }
                            break;

                        case 93: // Bloco Valores
                            
                            if (this._conteudo_linha_arquivo.Substring(21, 1).Trim() == "1") // Dados financeiros do prêmio = NC=0/NC=1
                            {
                                // The parcel number at 22–23 selects the layout of this line and
                                // of the following 93/2 line, which reuses apoepar_num_parcela, so
                                // a 93/1 must come before its 93/2.
                                this.apoepar_num_parcela = Convert.ToInt32(this._conteudo_linha_arquivo.Substring(22, 2).Trim());

                                // A number above tparc is a complementary note; with tparc 4,
                                // parcel 05 is a note. Each of the five amounts has a sign
                                // character just before it (positions 24, 40, 56, 72, 88) and is
                                // negated when that character is "-". apoepar_nc_num_valor totals
                                // them plus the unsigned fractioning addition at 104–118.
                                if (this.apoepar_num_parcela > this.tparc) // Dados de parcelas = NC=1
                                {
                                    this.apoepar_nc_num_valor = 0;
                                    this.apoepar_nc_pl_casco = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(25, 10).Trim() + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(35, 5).Trim());
                                    if (this._conteudo_linha_arquivo.Substring(24, 1).Trim() == "-") { this.apoepar_nc_pl_casco *= -1; }
                                    this.apoepar_nc_num_valor += this.apoepar_nc_pl_casco;
                                    this.apoepar_nc_pl_acessorios = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(41, 10) + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(51, 5));
                                    if (this._conteudo_linha_arquivo.Substring(40, 1) == "-") { this.apoepar_nc_pl_acessorios *= -1; }
                                    this.apoepar_nc_num_valor += this.apoepar_nc_pl_acessorios;
                                    this.apoepar_nc_pl_rcfdm = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(57, 10) + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(67, 5).Trim());
                                    if (this._conteudo_linha_arquivo.Substring(56, 1) == "-") { this.apoepar_nc_pl_rcfdm *= -1; }
                                    this.apoepar_nc_num_valor += this.apoepar_nc_pl_rcfdm;
                                    this.apoepar_nc_pl_rcfdp = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(73, 10).Trim() + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(83, 5).Trim());
                                    if (this._conteudo_linha_arquivo.Substring(72, 1).Trim() == "-") { this.apoepar_nc_pl_rcfdp *= -1; }
                                    this.apoepar_nc_num_valor += this.apoepar_nc_pl_rcfdp;
                                    this.apoepar_nc_pl_app = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(89, 10).Trim() + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(99, 5).Trim());
                                    if (this._conteudo_linha_arquivo.Substring(88, 1).Trim() == "-") { this.apoepar_nc_pl_app *= -1; }
                                    this.apoepar_nc_num_valor += this.apoepar_nc_pl_app;
                                    this.apoepar_nc_adic_frac = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(104, 10).Trim() + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(114, 5).Trim());
                                    this.apoepar_nc_num_valor += this.apoepar_nc_adic_frac;
                                }
                                else // Identifica se é primeira parcela do segurado para gravar dados da apólice = NC=0
                                {
                                    // Parcel 01 inserts the policy row once. apoe_idx_premio is
                                    // zeroed just before, so the coverage sums from 90 lines are
                                    // dropped and only the regular parcels' net premiums build it
                                    // up from here.
                                    if (this._conteudo_linha_arquivo.Substring(22, 2) == "01")
                                    {
                                        this.apoe_idx_premio = 0;

                                        Insere_Apolices_DataTable();

                                        this.GravouApoliceTemporariamente = true;
                                    }

                                     // The net premium is the sum of the five amount fields at
                                     // 25–39, 41–55, 57–71, 73–87 and 89–103, each rounded to two
                                     // decimals.
                                     this.premio_liquido = Math.Round(Convert.ToDouble(this._conteudo_linha_arquivo.Substring(25, 10) + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(35, 5)), 2);
                                     this.premio_liquido += Math.Round(Convert.ToDouble(this._conteudo_linha_arquivo.Substring(41, 10) + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(51, 5)), 2);
                                     this.premio_liquido += Math.Round(Convert.ToDouble(this._conteudo_linha_arquivo.Substring(57, 10) + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(67, 5)), 2);
                                     this.premio_liquido += Math.Round(Convert.ToDouble(this._conteudo_linha_arquivo.Substring(73, 10) + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(83, 5)), 2);
                                     this.premio_liquido += Math.Round(Convert.ToDouble(this._conteudo_linha_arquivo.Substring(89, 10) + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(99, 5)), 2);

                                    this.apoepar_premio_liquido_orig = this.premio_liquido;
                                    this.apoe_idx_premio += this.apoepar_premio_liquido_orig;
                                    this.apoepar_adicfrac_valor_orig = Math.Round(Convert.ToDouble(this._conteudo_linha_arquivo.Substring(104, 10) + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(114, 5)), 2);
                                }
                            }
                            else if (this._conteudo_linha_arquivo.Substring(21, 1) == "2")
                            {
                                // Uses apoepar_num_parcela from the preceding 93/1 line to choose
                                // between a note and a regular parcel.
                                if (this.apoepar_num_parcela > this.tparc) // Dados de parcelas = NC=1
                                {
                                    // For a note, the policy cost (22–36) and IOF (37–51) are
                                    // added to the note total. An "S" or "s" at position 62 sets
                                    // flag_nc before Atualiza_Nota_Complementar_Dataset writes the
                                    // note.
                                    this.apoepar_nc_custo_apolice = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(22, 10) + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(32, 5));
                                    this.apoepar_nc_num_valor += this.apoepar_nc_custo_apolice;
                                    this.apoepar_nc_valor_iof = Convert.ToDouble(this._conteudo_linha_arquivo.Substring(37, 10) + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(47, 5));
                                    this.apoepar_nc_num_valor += this.apoepar_nc_valor_iof;
                                    this.flag_nc = "S" == this._conteudo_linha_arquivo.Substring(62, 1).ToUpper();
                                    this.Atualiza_Nota_Complementar_Dataset();

                                }
                                else
                                {
                                    this.apoepar_custo_apolice_orig = Math.Round(Convert.ToDouble(this._conteudo_linha_arquivo.Substring(22, 10) + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(32, 5)), 2);
                                    this.apoepar_valor_iof = Math.Round(Convert.ToDouble(this._conteudo_linha_arquivo.Substring(37, 10) + this.DecimalSeparator + this._conteudo_linha_arquivo.Substring(47, 5)), 2);
                                    // The due date is the ten characters at 52–61, kept as text.
                                    this.apoepar_dt_vencimento = this._conteudo_linha_arquivo.Substring(52, 10);

                                    // Parcel value is net premium + fractioning addition + policy
                                    // cost + IOF, for example 100.00 + 2.50 + 10.00 + 7.57 =
                                    // 120.07.
                                    this.apoepar_valor = this.apoepar_premio_liquido_orig + this.apoepar_adicfrac_valor_orig + this.apoepar_custo_apolice_orig + this.apoepar_valor_iof;

                                    this.Insere_Parcelas_Dataset();
                                    // só navega nas apólices quando chega na ultima parcela, senão tem muito acesso
                                    if (this.apoepar_num_parcela == this.tparc)
                                    {
                                        this.Atualiza_Apolices_DataTable();
                                    } 
                                }
                            }

                            break;                       

                        case 9: // Se for a última linha do arquivo

                            // Handled the same way as the type 99 trailer.
                            if (this._conteudo_linha_arquivo.Substring(21, 1) == "9")
                            {
                                if (!this.GravouApoliceTemporariamente)
                                {
                                    if (!retorno)
                                    {
                                        Insere_Apolices_DataTable();
                                    }
                                }
                                retorno = true;
                            }
                            break;
                    }
                }
            }
            catch (Exception erro)
            {

                // Any exception aborts this issuance and logs the exception message.
                this.registrarErro(this.dsDataset, "Não foi possível ler os dados da Emissao", erro.Message);
                // Skip the rest of this issuance so the next call starts at the next "101" line.
                while ((this._conteudo_linha_arquivo = srAquivoProposta.ReadLine()) != null)
                {
                    // The length check keeps short lines from throwing inside the catch. If no
                    // "101" follows, the line ends as null, and the next call stops at once on end
                    // of file.
                    if (this._conteudo_linha_arquivo.Length >= 22 && this._conteudo_linha_arquivo.Substring(19, 3) == "101")
                    {
                        this.EstaInicioNovaEmissao = true;
                        break;
                    }
                }
                // False lets lerArquivo move on to the next issuance instead of stopping the whole
                // file.
                return false;
            }
            return retorno;
        }

        /// <summary>
        /// No insurer-specific difference handling is done, and success is reported.
        /// </summary>
        protected override bool Trata_Diferenca_Especifica_Seguradora()
        {
            return true;
        }
        /// <summary>
        /// Ends the reading pass that abrirArquivo opened. The returned text includes the file
        /// mask.
        /// </summary>
        protected override string fecharArquivo()
        {
            this.srAquivoProposta.Close();
            this.srAquivoProposta.Dispose();
            return "Importação de Emissão VelbeRel - Fechar Arq: " + this.MascaraArquivos;
        }
        //Validar nomenclatura dos endossos/apólices digitais!
        protected override bool Valida_Nomenclatura_ArquivoApoliceDigital(string NomeArq)
        {
            // Turns a digital policy file name into a document number and type. Only the part
            // after "&fileName=" is used. Without that marker new_NomeArq stays empty, a Substring
            // throws, and the outer catch logs a format error.
            try
            {
                // When the EDIWEB name check returns false, the file is rejected before any
                // parsing.
                if (!this.Ignora_Nomenclatura_ArquivosDigitaisEDIWEB(NomeArq))
                {
                    return false;
                }

                string new_NomeArq = "";
                if (NomeArq.IndexOf("&fileName=") != -1)
                {
                    new_NomeArq = NomeArq.Substring(NomeArq.IndexOf("&fileName=") + "&fileName=".Length);
                }
                
                // The 13-digit policy number comes from positions 1–3, 5–6 and 8–15, skipping the
                // characters between them. For "A123_45_12345678__0000001" it is "1234512345678".
                // Convert.ToInt64 only checks that it is numeric, and its result is discarded.
                this.apoe_num_documento_apolice = new_NomeArq.Substring(1, 3) + new_NomeArq.Substring(5, 2) + new_NomeArq.Substring(8, 8);
                try
                {
                    Convert.ToInt64(new_NomeArq.Substring(1, 3) + new_NomeArq.Substring(5, 2) + new_NomeArq.Substring(8, 8));
                }
                catch
                {
                    registrarErro(this.dsDataset, "Nomenclatura " + new_NomeArq.Substring(1, 3) + new_NomeArq.Substring(5, 2) + new_NomeArq.Substring(8, 8) + " inválida: os 13 dígitos correspondentes ao Nº da apólice não são números inteiros.");
                    return false;
                }

                // The seven characters at 18–24 are the endorsement number. It is checked as
                // numeric the same way and kept with its leading zeros, for example "0000001".
                this.apoe_num_documento_endosso = new_NomeArq.Substring(18, 7);
                try
                {
                    Convert.ToInt32(this.apoe_num_documento_endosso);
                }
                catch
                {
                    registrarErro(this.dsDataset, "Nomenclatura " + this.apoe_num_documento_endosso + " inválida: os 7 dígitos correspondentes ao Nº do endosso não são números inteiros.");
                    return false;
                }

                // An all-zero endorsement marks the file as the policy itself: type "A", numbered
                // by the policy number. Any other value makes it an endorsement: type "E",
                // numbered by the endorsement number.
                if (this.apoe_num_documento_endosso == "0000000")
                {
                    this.apoe_tipo_documento = "A";
                    this.apoe_num_documento = this.apoe_num_documento_apolice;
                }
                else
                {
                    this.apoe_tipo_documento = "E";
                    this.apoe_num_documento = this.apoe_num_documento_endosso;
                }
                return true;

            }
            catch
            {
                // Catches any index or parse failure that the inner checks did not handle.
                registrarErro(this.dsDataset, "Erro na Valida_Nomenclatura_ArquivoApoliceDigital", "Formato inválido (erro na validação do nome do arquivo, o mesmo está fora do padrão para leitura).");
                return false;
            }
        }


    }
}
