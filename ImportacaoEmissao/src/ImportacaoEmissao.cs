/*
 * Imports one insurer's issuance files into the policy database. Each policy read from a file is
 * matched to a single proposal and, inside one transaction, marked as issued, with its premiums,
 * parcels and sub-branch premiums brought in line with the file. Importar forces the regional
 * settings and runs the subclass conversion. importarArquivos then checks the standard coverages
 * and resolves the folders, and the file loop calls the subclass hooks to open, parse and close
 * each file. The parsers can use the protected Insere_* and Atualiza_* helpers to add rows to the
 * header and parcel tables of dsDataset, and each header row then goes through Existe_Proposta and
 * Efetiva_Apolice. Digital policy documents are handled afterwards: ProcuraDocumento matches them
 * and Anexar_Apolices_Digitais attaches them, and every rejection becomes a dtErros row that
 * visualizarRelatorioErros renders with the counters.
 */
using System;
using System.IO;
using System.Data;
using System.Data.SqlClient;
using System.Windows.Forms;
using Meldarel.Lib;
using Meldarel.Lib.Logo;
using System.Web;
using System.Collections.Generic;
using CrystalDecisions.CrystalReports.Engine;
using System.Linq;

namespace ImportacaoEmissao
{
    /// <summary>
    /// Base importer for one insurer's issuance files. Each insurer subclass supplies the file
    /// handling: abrirArquivo, lerArquivo, fecharArquivo, converterArquivos,
    /// Converter_Apolices_Digitais, Valida_Nomenclatura_ArquivoApoliceDigital and
    /// Trata_Diferenca_Especifica_Seguradora. The base versions of all of these throw. The class
    /// holds per-record state in fields, so one instance must process one record at a time.
    /// </summary>
    public class ImportacaoEmissao
    {
        /// <summary>
        /// Tolerance in currency units, not a percentage. It is used for the total premium, the net
        /// premium and the fallback proposal search. Example: a proposal with net premium 1000.00
        /// matches file values from 975.00 to 1025.00.
        /// </summary>
        private const double imp_EMISSAO_MARGEM_PREMIO_LIQUIDO = 25;
        /// <summary>
        /// Chooses which premium Existe_Proposta compares with the file within the ±25 margin.
        /// PremioTotal checks the total premium and PremioLiquido checks the net premium. With
        /// Comissao, neither comparison runs. Liquido is an alias and has the same value as
        /// PremioLiquido, so the two are interchangeable in the Equals tests.
        /// </summary>
        public enum Premio { PremioLiquido, PremioTotal, Comissao, Liquido = PremioLiquido };
        /// <summary>
        /// File lists built during one run. arquivos holds the issuance files found by the insurer
        /// masks, and arquivosDigitais holds the digital files found by the digital mask. Each run
        /// assigns a new array to both, so neither keeps entries from an earlier run.
        /// </summary>
        private string[] arquivos, arquivosDigitais;
        protected bool _ProcuraArquivoPorExtensao;
        /// <summary>
        /// When true, the digital-document search keeps only names that end in
        /// _ExtensaoArquivoDigital1 or _ExtensaoArquivoDigital2. When false, every name that
        /// matches the digital mask is kept.
        /// </summary>
        private bool _ProcuraArquivoDigitalPorExtensao;
        private string _ExtensaoArquivo1, _ExtensaoArquivo2, _ExtensaoArquivo3;
        private string _ExtensaoArquivoDigital1, _ExtensaoArquivoDigital2;
        /// <summary>
        /// Every connection in this class is built from this string. That includes the one-off
        /// connection for the coverage checks, the per-row connection of the issuance loop and the
        /// per-file connection of the digital loop.
        /// </summary>
        protected string _connectionString;
        /// <summary>
        /// When true, the file loop breaks once qtdPropostaLida reaches 1. The per-file error count
        /// conttxterro is reset before each file only when this is false.
        /// </summary>
        private bool _UmaPropostaPorArquivo;
        private string _usuario;
        /// <summary>
        /// The insurer being imported. Its Susep code filters every proposal and document query.
        /// Its Fantasia appears in messages and notes. Its folder, mask and extension lists drive
        /// the issuance-file search.
        /// </summary>
        protected CSeguradora _seguradora;
        /// <summary>
        /// _mascaraArquivos2 is the mask for the secondary folder path2. In cloud mode,
        /// importarArquivos may fill it from the main mask and prefix it with the first code. An
        /// empty _mascaraArquivosApolicesDigitais turns the whole digital-document phase off.
        /// </summary>
        private string _mascaraArquivos, _mascaraArquivos2, _mascaraArquivosApolicesDigitais, _mascaraArquivosApolicesDigitaisEdiwebBaixadasAutomaticamente;
        /// <summary>
        /// When true, Importar skips both folder checks. The file loop also skips the issuance
        /// phase and the digital mask search, so only automatically downloaded digital documents
        /// are matched and attached.
        /// </summary>
        private bool _importarSomenteArquivosDeApolicesDigitaisBaixadosAutomaticamentePeloEdiweb;
        /// <summary>
        /// Set by Existe_Proposta when the net premium matches only after the fixed discount is
        /// applied. Efetiva_Apolice then writes the file's net premium and a 5% discount in its
        /// second branch.
        /// </summary>
        private bool diferencaDesconto;
        /// <summary>
        /// Enables the premium overwrite in Efetiva_Apolice, the item and coverage rounding, the
        /// fee tolerance check, and the detailed difference checks in Existe_Proposta.
        /// </summary>
        protected bool _calcularPremioTotal;
        /// <summary>
        /// When true, Efetiva_Apolice leaves the stored parcels untouched instead of calling
        /// GerarDemaisParcelas.
        /// </summary>
        private bool _semInfoParcelas;
        private ImportacaoEmissao.Premio _validaPremioTotalOuPremioLiq;
        /// <summary>
        /// Either "F" or "W". It decides the cursor handling, the log folder, the report path, the
        /// image folder and the app_utilizado value passed to notifications.
        /// </summary>
        private string _applicationType;
        /// <summary>
        /// Selects the cloud folders for the file search and for path2. In registrarErro it also
        /// shortens displayed paths so that the installation folder is hidden.
        /// </summary>
        private bool _EhCloudMELDAREL;
        /// <summary>
        /// Prefix of the download URL in error rows. The short file name is appended with no
        /// separator, so the prefix must already end with whatever the URL needs before the name.
        /// </summary>
        private string url_dominio_corretora;
        /// <summary>
        /// Short file name, set by registrarErro from nome_arquivo. It becomes the name of the log
        /// copy, the report's short name and the URL suffix.
        /// </summary>
        private string arquivo;

        /// <summary>
        /// A null or empty value leaves the URL column of every error row empty.
        /// </summary>
        public string UrlDominioCorretora
        {
            get 
            {
                return url_dominio_corretora;
            }
            set
            {
                url_dominio_corretora = value;
            }
        }

        /// <summary>
        /// Automatically downloaded digital files collected for each code. The attach loop
        /// processes them after the mask files, using the shared file-name parser instead of the
        /// subclass one.
        /// </summary>
        private List<string> listaArquivosDigitaisEdiweb = new List<string>();

        #region Métodos Contrutor e Destrutor
        /// <summary>
        /// Only stores the settings and prepares the document-sequence descriptor. No file or
        /// database access happens here. ApplicationType starts as "W", so a Windows Forms caller
        /// must set it to "F" before importing.
        /// </summary>
        public ImportacaoEmissao(string connectionString, CSeguradora seguradora, bool _ProcuraArquivoPorExtensao, string mascaraArquivos, string ExtensaoArquivo1,
                                  string ExtensaoArquivo2, string ExtensaoArquivo3, bool ProcuraArquivoDigitalPorExtensao, string mascaraArquivosApolicesDigitais,
                                  bool UmaPropostaPorArquivo, bool calcularPremioTotal, bool semInfoParcelas, Premio validaPremioTotalOuPremioLiq, string usuario, string ExtensaoArquivoDigital1,
                                  string ExtensaoArquivoDigital2, string mascaraArquivos2 = "")
        {
            // The dataset is created first, because every parse, match, update and error method
            // writes into its tables.
            dsDataset = new dsImportaEmissao();
            this._ProcuraArquivoPorExtensao = _ProcuraArquivoPorExtensao;
            this._ExtensaoArquivo1 = ExtensaoArquivo1;
            this._ExtensaoArquivo2 = ExtensaoArquivo2;
            this._ExtensaoArquivo3 = ExtensaoArquivo3;
            this._connectionString = connectionString;
            this._seguradora = seguradora;
            this._mascaraArquivos = mascaraArquivos;
            this._mascaraArquivos2 = mascaraArquivos2;
            this._mascaraArquivosApolicesDigitais = mascaraArquivosApolicesDigitais;
            this._UmaPropostaPorArquivo = UmaPropostaPorArquivo;
            this._calcularPremioTotal = calcularPremioTotal;
            this._semInfoParcelas = semInfoParcelas;
            this._validaPremioTotalOuPremioLiq = validaPremioTotalOuPremioLiq;
            this._usuario = usuario;
            this._ProcuraArquivoDigitalPorExtensao = ProcuraArquivoDigitalPorExtensao;
            this._ExtensaoArquivoDigital1 = ExtensaoArquivoDigital1;
            this._ExtensaoArquivoDigital2 = ExtensaoArquivoDigital2;
            this._applicationType = "W"; //"W" = WEB APP "F" = WIN FORM

            // The sequence name and prefix set here build the attached file name in
            // Anexar_Apolices_Digitais. For example, sequence value 123 gives "123dae.ole".
            this.lgdMaster = new CLDAGerDoc();
            this.lgdMaster.NomeSequencia = "seq_doc_dae";
            this.lgdMaster.Prefixo = "dae";
            this.lgdMaster.SGBD = SGBD.Sqlserver;
            this.lgdMaster.TabelaSequencia = "sequencias";
        }

        /// <summary>
        /// The dataset also feeds the error report, so it lives as long as this object.
        /// </summary>
        ~ImportacaoEmissao()
        {
            dsDataset.Dispose();
        }

        /// <summary>
        /// Recorded as the efetivating user on the policy update and on every internal note, and
        /// shown on the error report.
        /// </summary>
        public string Usuario
        {
            get { return _usuario; }
            set { _usuario = value; }
        }

        public string ApplicationType
        {
            get { return _applicationType; }
            // Only "F" and "W" are accepted. Both the log folder and the report path are chosen
            // from this value, so any other value would leave them unset.
            set
            {
                if (value != "F" && value != "W")
                {
                    throw new Exception("Informe tipo 'F' (Windows Form Application) ou 'W' (ASP.NET Web Application).");
                }
                this._applicationType = value;
            }
        }


        public string MascaraArquivos
        {
            get { return _mascaraArquivos; }
            set { _mascaraArquivos = value; }
        }

        protected bool UmaPropostaPorArquivo
        {
            get { return _UmaPropostaPorArquivo; }
            set { _UmaPropostaPorArquivo = value; }
        }

        private int _QtdEmissoesLidas;
        /// <summary>
        /// Reset to 0 when the file loop finds files. Each file then adds its header row count, and
        /// the count may be raised further so that the report totals agree.
        /// </summary>
        public int QtdEmissoesLidas
        {
            get { return _QtdEmissoesLidas; }
            set { _QtdEmissoesLidas = value; }
        }

        private int _QtdEmissoesImportadas;
        /// <summary>
        /// Counts rows whose transaction committed, one per policy.
        /// </summary>
        public int QtdEmissoesImportadas
        {
            get { return _QtdEmissoesImportadas; }
            set { _QtdEmissoesImportadas = value; }
        }

        private int _QtdEmissoesNaoImportadas;
        /// <summary>
        /// Existe_Proposta also decrements it for proposals that are no longer pending, so that the
        /// caller's increment cancels out. The report shows it as the total of errors and warnings.
        /// </summary>
        public int QtdEmissoesNaoImportadas
        {
            get { return _QtdEmissoesNaoImportadas; }
            set { _QtdEmissoesNaoImportadas = value; }
        }

        private int _QtdEmissoesJaExiste;
        /// <summary>
        /// Incremented when the matched proposal already has status "D". The file loop subtracts it
        /// when checking the totals.
        /// </summary>
        public int QtdEmissoesJaExiste
        {
            get { return _QtdEmissoesJaExiste; }
            set { _QtdEmissoesJaExiste = value; }
        }

        private int _ArquivosHoje;
        /// <summary>
        /// Counts issuance files for which cTelveTro.dataArquivoEhRecente returns "hoje".
        /// </summary>
        public int ArquivosHoje
        {
            get { return _ArquivosHoje; }
            set { _ArquivosHoje = value; }
        }

        private int _QtdEmissoesDigitaisHoje;
        /// <summary>
        /// Counts digital files for which cTelveTro.dataArquivoEhRecente returns "hoje". The mask
        /// loop counts only matched files, while the automatic-download loop counts every file
        /// before it is validated.
        /// </summary>
        public int EmissoesDigitaisHoje
        {
            get { return _QtdEmissoesDigitaisHoje; }
            set { _QtdEmissoesDigitaisHoje = value; }
        }

        /// <summary>
        /// Holds dtApolices, dtParcelas and dtErros, plus the temporary lookup tables
        /// ExisteProposta, ExisteDocumento, ExisteAnexo and apoeit_coberturas. The parse, match,
        /// update and report steps all share it.
        /// </summary>
        protected dsImportaEmissao dsDataset;
        public dsImportaEmissao DsDataset
        {
            get { return dsDataset; }
            set { dsDataset = value; }
        }

        protected int _NaoSaoArquivosImportacao;
        protected int _NaoSaoEmissoesAuto;
        protected int _EmissoesImportadas;

        private int _QtdEmissoesDigitaisLidas;
        /// <summary>
        /// Set from contarq_apo_digital after the search.
        /// Ignora_Nomenclatura_ArquivosDigitaisEDIWEB lowers it by one for each name it ignores.
        /// </summary>
        public int QtdEmissoesDigitaisLidas
        {
            get { return _QtdEmissoesDigitaisLidas; }
            set { _QtdEmissoesDigitaisLidas = value; }
        }

        private int _QtdEmissoesDigitaisImportadas;
        /// <summary>
        /// Counts digital files whose attach committed.
        /// </summary>
        public int QtdEmissoesDigitaisImportadas
        {
            get { return _QtdEmissoesDigitaisImportadas; }
            set { _QtdEmissoesDigitaisImportadas = value; }
        }

        private int _QtdEmissoesDigitaisNaoImportadas;
        /// <summary>
        /// Counts digital files rejected at validation, lookup or attach. ProcuraDocumento lowers
        /// it for a file that is already attached, which cancels the caller's increment.
        /// </summary>
        public int QtdEmissoesDigitaisNaoImportadas
        {
            get { return _QtdEmissoesDigitaisNaoImportadas; }
            set { _QtdEmissoesDigitaisNaoImportadas = value; }
        }

        public bool EhCloudMELDAREL
        {
            get { return _EhCloudMELDAREL; }
            set { _EhCloudMELDAREL = value; }
        }
  
        /// <summary>
        /// Set by Anexar_Apolices_Digitais from ApplicationType and passed to notificarDBA. Until
        /// the first attach, it holds the enum's default value, which registrarErro also passes on.
        /// </summary>
        Meldarel.Lib.cTelveTro.Aplicativo app_utilizado;

        internal CSeguradora Seguradora
        {
            get { return _seguradora; }
            set { _seguradora = value; }
        }

        /// <summary>
        /// Exposes path, which importarArquivos overwrites from _caminhoImportacao on each call.
        /// </summary>
        public string PathArq
        {
            get { return path; }
            set { path = value; }
        }

        public bool ImportarSomenteArquivosDeApolicesDigitaisBaixadosAutomaticamentePeloEdiweb
        {
            get { return _importarSomenteArquivosDeApolicesDigitaisBaixadosAutomaticamentePeloEdiweb; }
            set { _importarSomenteArquivosDeApolicesDigitaisBaixadosAutomaticamentePeloEdiweb = value; }
        }

        /// <summary>
        /// Set by Importar from protegerSqlInjection's result. importarArquivos copies it into
        /// path.
        /// </summary>
        protected string _caminhoImportacao;
        /// <summary>
        /// In cloud mode, a non-empty value is appended to the cloud folders to build path2. An
        /// empty value leaves path2 empty when codes exist.
        /// </summary>
        protected string _subpastaSeguradoraPathEDIWEB;
        /// <summary>
        /// Passed to cTelveTro.getCaminhoImagens when Anexar_Apolices_Digitais builds the image
        /// file path.
        /// </summary>
        protected string _pathWinbonus;

        /// <summary>
        /// An extra not-imported count that a subclass can set. The file loop adds it only when no
        /// other row of the run failed, and clears it after raising the read count.
        /// </summary>
        protected int _AuxQtdEmissoesNaoImportadas;

        /// <summary>
        /// Reassigned for each policy row and each digital file. The helper methods open and close
        /// it themselves, so they must run while the current instance is live.
        /// </summary>
        protected SqlConnection conn;
        /// <summary>
        /// Open only around Efetiva_Apolice or one attach. GerarInterno attaches it only when it is
        /// not null, and the other helpers always attach it to their commands.
        /// </summary>
        protected SqlTransaction transacao;
        /// <summary>
        /// Shared command, reader and adapter fields. Each method creates a fresh object before
        /// using one, so nothing carries over between calls except the last reference.
        /// </summary>
        protected SqlCommand cmdConsultaCampos;
        protected SqlDataReader drConsultaCampos;
        protected SqlDataAdapter daConsultaCampos;
        protected SqlCommand cmdInsereCampos;

        private CLDAGerDoc lgdMaster;
        #endregion

        #region Variáveis utilizadas nos métodos de importação

        /// <summary>
        /// Per-row flags. Existe_Proposta sets RecebeuPagouComiss and most Existe* flags, and
        /// Efetiva_Apolice reads them to choose which premium columns to rewrite.
        /// FlagLeituraCompletaArq, set by the subclass, decides whether a file may be moved.
        /// </summary>
        protected bool FlagLeituraCompletaArq, FlagImportandoApolices, FlagImportandoApolicesDigitais, RecebeuPagouComiss, ExisteDifCustoApolice, ExisteDifAdicFrac, ExisteDifPremioTotal,
                         ExisteDifPercIOF, ExisteDifPremioLiq, ExisteDifDescPerc, apoe_prim_parc_antec, flag_nc,  apoe_forma_pagto_cc_porto, FlagCobAssist24h,
                         FlagEhEndosso;

        protected System.Xml.XmlDocument Arquivo_XML;
        protected System.Xml.XmlNodeList campos;

        protected string NoDocumentoXml;
        /// <summary>
        /// ramo starts as the id of branch '31' from importarArquivos. Existe_Proposta then
        /// overwrites it with the matched proposal's branch, and GerarPremioSubRamo uses that
        /// value.
        /// </summary>
        protected int cob_seq, ramoaux, ramo, RAMO_AUTO;

        /// <summary>
        /// Copied into the "ramo_auto" column, which decides the chassis fallback search and the
        /// complementary-note note.
        /// </summary>
        protected bool FlagEhRamoAuto = true;
        /// <summary>
        /// conttxterro counts row errors in the current file. A value of 0 at the end of a fully
        /// read file lets the file be moved.
        /// </summary>
        protected int contArqErroTotal, seguradora, conttxterro;
        protected int contArqErroTotal_apo_digital, contprog_apo_digital, contarq_apo_digital, conttxt_apo_digital, conttxterro_apo_digital;
        /// <summary>
        /// tparc is the parcel count from the file. It is copied into the header row, multiplied in
        /// Atualiza_Apolices_DataTable, and checked against the stored count in Existe_Proposta.
        /// </summary>
        protected int tparc, apoepar_num_parcela, cont_cob_app;

        /// <summary>
        /// Per-coverage values filled by the subclass while it parses. Inicializa_variaveis zeroes
        /// them before each record.
        /// </summary>
        protected double item_cob_casco_premio,
            item_cob_casco_franquia,
            item_cob_acessorios_premio,
            item_cob_acessorios_franquia,
            item_cob_acessorios_is,
            item_cob_equipamentos_premio,
            item_cob_equipamentos_franquia,
            item_cob_equipamentos_is,
            item_cob_carroceria_franquia,
            item_cob_rcfdc_premio,
            item_cob_rcfdm_premio,
            item_cob_dmh_premio,
            item_cob_appmorte_premio,
            item_cob_appinvalidez_premio,
            item_cob_app_is,
            item_cob_vidros_premio,
            item_cob_vidros_franquia,
            item_cob_assist24hs_premio,
            item_cob_binc_premio,
            item_cob_blindagem_premio,
            item_cob_carroceria_premio,
            item_cob_carroreserva_premio,
            item_cob_despextra_premio,
            item_cob_diariaindisp_premio,
            item_cob_danosmorais_premio,
            item_cob_lanternas_premio,
            item_cob_lanternas_franquia,
            item_cob_valornovo_premio,
            item_cob_vida_premio,
            item_clausulas_premio;

        /// <summary>
        /// Each difference is the file value minus the stored value. DifPremioLiq is what
        /// AtualizaPremioItens and AtualizaPremioCobOutras add to item 1 and coverage 1.
        /// </summary>
        protected double DifPremioTotal, DifAdicFrac, DifCustoApolice, DifPremioLiq;
        /// <summary>
        /// These fields hold the parsed file values while a record is built. Existe_Proposta
        /// overwrites them with the stored proposal values during matching, so afterwards the
        /// DataRow, not these fields, carries the file values.
        /// </summary>
        protected double apoe_premio_total_orig, apoe_adicfrac_valor_orig, apoe_custo_apolice_orig, perc_iof, apoe_premio_liquido_orig;
        protected double apoe_desconto_comissao;
        protected double comcorperc_perc_comissao;
        protected double apoepar_valor, apoepar_adicfrac_valor_orig, apoepar_custo_apolice_orig, apoepar_premio_liquido_orig;
        /// <summary>
        /// apoe_idx_premio is the file's net premium while parsing, and Existe_Proposta then
        /// replaces it with the stored net premium. apoe_desc_perc holds the stored discount that
        /// GerarPremioSubRamo applies.
        /// </summary>
        protected double apoepar_nc_num_valor, apoepar_nc_pl_casco, apoepar_nc_pl_acessorios, apoepar_nc_pl_rcfdm,
                            apoepar_nc_pl_rcfdp, apoepar_nc_pl_app, apoepar_nc_adic_frac, apoepar_nc_custo_apolice,
                            apoepar_nc_valor_iof, apoepar_valor_iof, apoe_idx_franquia, apoe_idx_is, apoe_idx_premio, apoe_desc_perc;

        /// <summary>
        /// totalEmissoes is reset before each file. qtdPropostaLida is read by the
        /// one-proposal-per-file stop.
        /// </summary>
        protected int totalEmissoes, qtdPropostaLida;

        /// <summary>
        /// nome_arquivo is the current file for the parsers, the error rows and the move.
        /// apoe_num_proposta is the internal key of the matched proposal, used by every update.
        /// proposta_porto_codigo_interno links a header row to its parcel rows.
        /// </summary>
        protected string ano, path, pathArquivosDigitaisEdiwebBaixadosAutomaticamente, path2, nome_arquivo, cpf_cnpj, nome, apoe_num_proposta, apoe_num_seg,
                            apoe_num_apolice, apoe_num_documento, apoe_status,
                            cliente, apoe_tipo_documento, apoe_num_documento_apolice, apoe_num_documento_endosso,
                            apoe_num_seg_old, Apolice_Anterior, apoe_vigencia_desde,
                            apoe_vigencia_ate, apoe_dt_emissao, apoe_dt_efetivacao, apoe_forma_pagto,
                            apoepar_dt_vencimento, FlagCobCarroReserva, campo10, proposta_porto_codigo_interno, tot_itens, proposta_porto;

        /// <summary>
        /// Codes read from CControles.getCodigosEDIWEB. When the list is empty, cloud mode uses the
        /// main folder for the secondary files, and the automatic-download searches add nothing.
        /// </summary>
        List<string> codigoEDIWEB;

        /// <summary>
        /// "E" requires the file's parcel count to equal the stored one, while any other type
        /// accepts only 0 or 1 parcels.
        /// </summary>
        protected string apoe_tipo_apolice;
        /// <summary>
        /// Text of the branch from the file. It is shown in error rows only, and matching uses the
        /// stored ramo.
        /// </summary>
        protected string ramoLidoDoArquivo;

        #endregion

        /// <summary>
        /// Resets every per-record field before the next policy is parsed. Fields left over from
        /// the previous record would otherwise leak into the DataRow that Insere_Apolices_DataTable
        /// builds.
        /// </summary>
        protected void Inicializa_variaveis()
        {
            // Four difference flags are cleared here. ExisteDifPercIOF, ExisteDifPremioLiq and
            // diferencaDesconto are reset for each row in Existe_Proposta instead.
            this.ExisteDifCustoApolice = false;
            this.ExisteDifAdicFrac = false;
            this.ExisteDifPremioTotal = false;
            this.ExisteDifDescPerc = false;
            this.flag_nc = false;
            // Clearing this makes registrarErro use the policy layout for errors raised while the
            // record is parsed.
            this.FlagImportandoApolicesDigitais = false;
            // Records are assumed to be auto-branch unless the subclass says otherwise.
            // Existe_Proposta reads this back through the "ramo_auto" column.
            this.FlagEhRamoAuto = true;
            this.FlagEhEndosso = false;

            this.DifPremioTotal = 0.0;
            this.DifAdicFrac = 0.0;
            this.DifCustoApolice = 0.0;

            // Strings are reset to empty, not null, because registrarErro reads nome.Length and
            // other code compares these fields with "".
            this.cpf_cnpj = "";
            this.nome = "";
            this.cliente = "";
            this.apoe_num_seg = "";
            this.apoe_num_seg_old = "";
            this.apoe_num_proposta = "";
            this.apoe_num_apolice = "";
            this.Apolice_Anterior = "";

            // Amounts start at 0, so a value the subclass does not fill is stored as 0 in the
            // header row.
            this.apoepar_valor_iof = 0.0;
            this.perc_iof = 0.0;
            this.apoe_custo_apolice_orig = 0.0;
            this.apoe_adicfrac_valor_orig = 0.0;
            this.apoe_premio_total_orig = 0.0;
            this.apoe_premio_liquido_orig = 0.0;
            this.apoe_desc_perc = 0.0;

            this.apoe_vigencia_desde = "";
            this.apoe_vigencia_ate = "";
            this.apoe_dt_emissao = "";
            this.apoe_dt_efetivacao = "";
            this.apoe_forma_pagto = "";
            this.apoepar_valor = 0.0;
            this.tparc = 0;
            this.apoe_forma_pagto_cc_porto = false;
            this.ramoLidoDoArquivo = "";

            this.apoe_desconto_comissao = 0.0;
            this.comcorperc_perc_comissao = 0.0;

            // Parcel fields are reset once per record. A parser that adds several parcels must set
            // each value before each call to Insere_Parcelas_Dataset.
            this.apoepar_num_parcela = 0;
            this.apoepar_dt_vencimento = "";
            this.apoepar_valor = 0.0;
            this.apoepar_adicfrac_valor_orig = 0.0;
            this.apoepar_custo_apolice_orig = 0.0;
            this.apoepar_premio_liquido_orig = 0.0;
            this.apoepar_valor_iof = 0.0;

            // Cleared so that the complementary-note value of one record does not carry into the
            // next.
            this.apoepar_nc_num_valor = 0.0;
            this.apoepar_nc_num_valor = 0.0;
            this.apoepar_nc_pl_casco = 0.0;
            this.apoepar_nc_pl_acessorios = 0.0;
            this.apoepar_nc_pl_rcfdm = 0.0;
            this.apoepar_nc_pl_rcfdp = 0.0;
            this.apoepar_nc_pl_app = 0.0;
            this.apoepar_nc_adic_frac = 0.0;
            this.apoepar_nc_custo_apolice = 0.0;
            this.apoepar_nc_valor_iof = 0.0;
            this.apoe_idx_franquia = 0.0;
            this.apoe_idx_is = 0.0;
            this.apoe_idx_premio = 0.0;
            this.cont_cob_app = 0;

            this.item_cob_casco_premio = 0.0;
            this.item_cob_casco_franquia = 0.0;
            this.item_cob_casco_franquia = 0.0;
            this.item_cob_acessorios_premio = 0.0;
            this.item_cob_acessorios_franquia = 0.0;
            this.item_cob_acessorios_is = 0.0;
            this.item_cob_equipamentos_premio = 0.0;
            this.item_cob_equipamentos_franquia = 0.0;
            this.item_cob_equipamentos_is = 0.0;
            this.item_cob_carroceria_franquia = 0.0;
            this.item_cob_rcfdc_premio = 0.0;
            this.item_cob_rcfdm_premio = 0.0;
            this.item_cob_dmh_premio = 0.0;
            this.item_cob_appmorte_premio = 0.0;
            this.item_cob_appinvalidez_premio = 0.0;
            this.item_cob_app_is = 0.0;
            this.item_cob_vidros_premio = 0.0;
            this.item_cob_vidros_franquia = 0.0;
            this.item_cob_vidros_premio = 0.0;
            this.item_cob_assist24hs_premio = 0.0;
            this.item_cob_binc_premio = 0.0;
            this.item_cob_blindagem_premio = 0.0;
            this.item_cob_carroceria_premio = 0.0;
            this.item_cob_carroreserva_premio = 0.0;
            this.item_cob_despextra_premio = 0.0;
            this.item_cob_diariaindisp_premio = 0.0;
            this.item_cob_danosmorais_premio = 0.0;
            this.item_cob_lanternas_premio = 0.0;
            this.item_cob_lanternas_franquia = 0.0;
            this.item_cob_valornovo_premio = 0.0;
            // Coverage flags are cleared along with the coverage values.
            this.FlagCobAssist24h = false;
            this.FlagCobCarroReserva = "";
            // campo10 becomes the "chassi" column. When it is empty, Existe_Proposta skips the
            // chassis fallback search.
            this.campo10 = "";
        }

        /// <summary>
        /// Switches registrarErro to the digital-document layout and clears the document number
        /// fields that the file-name parsers fill.
        /// </summary>
        protected void Inicializa_variaveis_Apolices_Digitais()
        {
            this.FlagImportandoApolicesDigitais = true;

            // Counters are reset here, and ProcuraArquivosApolicesDigitais_MULTICODIGO_EDIWEB sets
            // them again on entry.
            this.contprog_apo_digital = 0;
            this.contarq_apo_digital = 0;
            this.conttxt_apo_digital = 0;
            this.conttxterro_apo_digital = 0;

            // Cleared once before the digital phase, not before each file. Each file-name parser
            // overwrites only the parts it reads.
            this.apoe_num_documento = "";
            this.apoe_num_documento_apolice = "";
            this.apoe_num_documento_endosso = "";
            this.apoe_tipo_documento = "";
            this.nome_arquivo = "";
        }

        /// <summary>
        /// Subclass hook that opens the named file. Returning false skips reading and moving the
        /// file, and the file is then counted neither as imported nor as failed.
        /// </summary>
        protected virtual bool abrirArquivo(string nomeArquivo)
        {
            throw new Exception("Este método deve ser reescrito nos descendentes (especializações das seguradoras).");
        }

        /// <summary>
        /// Método principal da classe que executa a importação dos arquivos de emissão/complemento da Seguradora especificada.
        /// </summary>
        /// <param name="caminhoImportacao"></param>
        /// <returns></returns>
        public bool Importar(string caminhoImportacao, string subpastaSeguradoraPathEDIWEB = "")
        {
            // Every failure, whether from the checks or from any step, is wrapped with one message
            // prefix, so callers receive a plain Exception.
            try
            {  
                // When only EDIWEB digital files are imported, the folder argument is not needed,
                // so both checks are skipped.
                if (!this._importarSomenteArquivosDeApolicesDigitaisBaixadosAutomaticamentePeloEdiweb && caminhoImportacao.Trim().Equals(""))
                {
                    throw new Exception("Informe o caminho dos arquivos de importação.");
                }
                if (!this._importarSomenteArquivosDeApolicesDigitaisBaixadosAutomaticamentePeloEdiweb && !(Directory.Exists(caminhoImportacao)))
                {
                    throw new Exception("O caminho dos arquivos não é válido para importação da " + this._seguradora.Fantasia + ". ");
                }

                // The cleaned path is stored here. importarArquivos copies it into path later.
                this._caminhoImportacao = cTelveTro.protegerSqlInjection(caminhoImportacao, "");
                this._subpastaSeguradoraPathEDIWEB = subpastaSeguradoraPathEDIWEB;

                try
                {
                    // Must run before converterArquivos, because subclasses parse amounts and
                    // dates under these settings.
                    cTelveTro.alterarConfguracoesRegionais("dd/MM/yyyy", ",", "/", ".");

                    // The cursor is changed only when ApplicationType is "F". A web run leaves it
                    // untouched.
                    if (this._applicationType == "F") Cursor.Current = Cursors.WaitCursor;

                    // converterArquivos runs before importarArquivos, so whatever it leaves in the
                    // folders takes part in the search.
                    converterArquivos();
                    importarArquivos();
                }
                finally
                {
                    // Restored in finally, so the process settings go back even when conversion or
                    // import throws.
                    cTelveTro.restaurarConfiguracoesRegionais();

                    if (this._applicationType == "F") Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Não foi possível realizar a importação de apólices. Erro: " + e.Message);
            }

            // The return value of importarArquivos is not read here, so this method returns true
            // whenever nothing throws.
            return true;
        }

        /// <summary>
        /// Public subclass hook, called before the import by both Importar and
        /// ImportarSomenteApolicesDigitaisEdiweb.
        /// </summary>
        public virtual bool converterArquivos()
        {
            throw new Exception("Implemetar método no descendente.");
        }

        /// <summary>
        /// Loads the auto-branch id, checks that the standard coverages exist, resolves the
        /// folders, then searches and imports. If any coverage check fails, the method returns
        /// false before any file is touched.
        /// </summary>
        public bool importarArquivos()
        {
            // Current year as text, refreshed on every call.
            ano = Convert.ToString(DateTime.Now.Year);
            string bar;

            // A short-lived connection, separate from conn, used only for the branch lookup and
            // the coverage checks. The using block disposes it.
            using (SqlConnection wbCon = new SqlConnection(this._connectionString))
            {
                wbCon.Open();
                try
                {
                    // ram_codigo '31' identifies the branch whose id becomes both ramo and
                    // RAMO_AUTO. When no row exists, both keep their previous values.
                    SqlCommand cmd1 = new SqlCommand("Select * from ramos where ram_codigo='31'", wbCon);
                    SqlDataReader dr1 = cmd1.ExecuteReader();
                    try
                    {
                        if (dr1.Read())
                        {
                            // The cast requires "ramo" to be an int column with no NULL.
                            ramo = (int)dr1["ramo"];
                            RAMO_AUTO = ramo;
                        }
                    }
                    finally
                    {
                        dr1.Close();
                        dr1.Dispose();
                        cmd1.Dispose();
                    }

                    // Built from the same connection string. Setting it to null in finally only
                    // drops the reference.
                    cTelveTro cf = new cTelveTro(this._connectionString);
                    try
                    {
                        // Every coverage check must succeed. The first failure stops the import
                        // with false. No transaction is open yet, so transacao is passed as-is.
                        if (!cf.Checa_Coberturas_Padrao(1, "31", ramo, cob_seq, ramoaux, wbCon, transacao))
                        {
                            return false;
                        }
                        if (!cf.Checa_Coberturas_Padrao(331, "31", ramo, cob_seq, ramoaux, wbCon, transacao))
                        {
                            return false;
                        }
                        if (!cf.Checa_Coberturas_Padrao(332, "31", ramo, cob_seq, ramoaux, wbCon, transacao))
                        {
                            return false;
                        }
                        if (!cf.Checa_Coberturas_Padrao(333, "31", ramo, cob_seq, ramoaux, wbCon, transacao))
                        {
                            return false;
                        }
                        if (!cf.Checa_Coberturas_Padrao(334, "53", ramo, cob_seq, ramoaux, wbCon, transacao))
                        {
                            return false;
                        }
                        if (!cf.Checa_Coberturas_Padrao(335, "53", ramo, cob_seq, ramoaux, wbCon, transacao))
                        {
                            return false;
                        }
                        if (!cf.Checa_Coberturas_Padrao(336, "81", ramo, cob_seq, ramoaux, wbCon, transacao))
                        {
                            return false;
                        }
                        if (!cf.Checa_Coberturas_Padrao(337, "81", ramo, cob_seq, ramoaux, wbCon, transacao))
                        {
                            return false;
                        }
                        if (!cf.Checa_Coberturas_Padrao(341, "31", ramo, cob_seq, ramoaux, wbCon, transacao))
                        {
                            return false;
                        }
                    }
                    finally
                    {
                        cf = null;
                    }
                }
                finally
                {
                    wbCon.Close();
                }
            }

            // path is reassigned on each call from the value that Importar stored.
            path = this._caminhoImportacao;

            // The code list decides both the secondary folder and mask here and the
            // automatic-download search for digital documents later.
            CControles controle = new CControles(this._connectionString);
            codigoEDIWEB = controle.getCodigosEDIWEB();

            // The local install reads the secondary files from the same folder. The cloud install
            // reads them from the EDIWEB folder of the insurer's subfolder, or from none when no
            // subfolder is given.
            if (!this._EhCloudMELDAREL)
            {
                path2 = path;
            }
            else
            {
                // Only the first code forms the mask prefix. For example, code "12" with mask
                // "*.TXT" gives "12_*.TXT".
                string codigosEdiwebMascara = "";
                if (codigoEDIWEB.Count > 0)
                {
                    codigosEdiwebMascara = codigoEDIWEB[0] + "_";
                    if (!this._subpastaSeguradoraPathEDIWEB.Equals(""))
                    {
                        path2 = Constantes.CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + Constantes.CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL + Constantes.CWB.vPATH_EDIWEB_CLOUD_MELDAREL + this._subpastaSeguradoraPathEDIWEB;
                    }
                    else
                    {
                        // With no subfolder, path2 is empty and stays empty through the separator
                        // step below.
                        path2 = "";
                    }

                    // The secondary mask falls back to the main mask before the EDIWEB prefix is
                    // added.
                    if (this._mascaraArquivos2.Trim().Equals(""))
                    {
                        this._mascaraArquivos2 = this._mascaraArquivos;
                    }
                }
                else
                {
                    // Without codes, the cloud install also reads the secondary files from the
                    // main folder, and the secondary mask keeps its value.
                    path2 = path;
                }

                if (codigoEDIWEB.Count > 0)
                {
                    this._mascaraArquivos2 = codigosEdiwebMascara + this._mascaraArquivos2;
                }
            }

            // Both paths end with a directory separator afterwards, because file names are appended to them
            // directly. An empty path is left empty.
            if (!path.Trim().Equals(""))
            {
                bar = path.Substring(path.Length - 1, 1);

                if (bar != Path.DirectorySeparatorChar.ToString())
                    path = path + Path.DirectorySeparatorChar;   // Verifica caminho selecionado e ajusta se necessário!!!
            }

            // An empty path2 skips this step. Substring on an empty string would throw here.
            if (!path2.Trim().Equals(""))
            {
                bar = path2.Substring(path2.Length - 1, 1);

                if (bar != Path.DirectorySeparatorChar.ToString())
                    path2 = path2 + Path.DirectorySeparatorChar;   // Verifica caminho selecionado e ajusta se necessário!!!
            }

            // Runs the issuance phase and then the digital phase. Both phases leave their counters
            // and errors in the fields that visualizarRelatorioErros reads.
            ProcuraArquivos_MULTICODIGO_EDIWEB(path, this._mascaraArquivos, path2, this._mascaraArquivos2);

            // Reaching this line means every coverage check passed. Failures in individual files
            // or rows do not change this result.
            return true;
        }

        /// <summary>
        /// Registra qualquer erro da aplicação.
        /// </summary>
        /// <param name="argDtmImportaPropostas">Tabela de memória em que há a coluna "Erro"</param>
        /// <param name="argMsg">Mensagem de erro a ser exibida para o usuário</param>
        /// <param name="argMsgTecnica">Mensagem de erro de exceção técnica, caso exista uma exceção</param>
        /// <param name="argRow">Linha do datatable contendo as informações da linha do erro que deve ser registrada.
        /// Caso nenhuma linha seja especificada, serão utilizadas as variáveis do contexto (this) </param>
        public void registrarErro(DataSet argDtmImportaPropostas, string argMsg = "", string argMsgTecnica = "", DataRow argRow = null)
        {
            // Any failure while building the row becomes one exception carrying both messages, so
            // the caller still learns what was being logged.
            try
            {
                // NewRow only creates the row. It is added to dtErros at the end, after the
                // notification and copy attempts.
                DataRow linha = dsDataset.Tables["dtErros"].NewRow();

                int posicaoPath;
                // auxNomeArquivo is the displayed path, while nome_arquivo keeps the full path for
                // FileInfo and File.Copy.
                string auxNomeArquivo = this.nome_arquivo;
                // arquivo holds only the file name. It becomes the report's short name and the
                // suffix of the download URL.
                this.arquivo = Path.GetFileName(nome_arquivo);

                CControles controle;
                try
                {
                    // conn can be null or disposed here. A failure falls back to the stored
                    // connection string instead of stopping the error from being logged.
                    if (this.conn.ConnectionString != null && !(this.conn.ConnectionString == ""))
                    {
                        controle = new CControles(this.conn.ConnectionString);
                    }
                    else
                    {
                        controle = new CControles(this._connectionString);
                    }
                }
                catch
                {
                    controle = new CControles(this._connectionString);
                }
                
                string caminhoLogImp = "";

                // Stored as "true" or "false" in lower case.
                linha[Constantes.CWB.fldEhCloud] = Convert.ToString(this.EhCloudMELDAREL).ToLower();

                if (this.EhCloudMELDAREL.Equals("True") || this.EhCloudMELDAREL.Equals(true))
                {
                    // A name that already starts with "..." is left alone, so the path is not cut
                    // twice.
                    if (auxNomeArquivo.StartsWith("...").Equals(false))
                    {
                        // Hides the installation path in cloud mode. The 12 skips "SEGURADORAS\"
                        // itself. For example, "D:\X\SEGURADORAS\ABC\f.txt" becomes
                        // "...\ABC\f.txt".
                        posicaoPath = auxNomeArquivo.IndexOf("SEGURADORAS\\");
                        // When the folder name is absent, IndexOf returns -1, and the Substring
                        // call drops the first 11 characters instead.
                        auxNomeArquivo = "...\\" + auxNomeArquivo.Substring(posicaoPath + 12);
                    }
                }

                // The desktop log folder is joined with a backslash and the web one with a forward
                // slash. Each is appended to the folder that getCaminhoJALLEVIO returns.
                if (this._applicationType == "F")
                {
                    caminhoLogImp = Meldarel.Lib.cTelveTro.getCaminhoJALLEVIO(true) + "TempLogImp\\";
                }

                if (this._applicationType == "W")
                {
                    caminhoLogImp = Meldarel.Lib.cTelveTro.getCaminhoJALLEVIO(false) + "/TempLogImp/";
                }

                // The log folder is created on first use, so the File.Copy below has a target.
                if (!Directory.Exists(caminhoLogImp))
                {
                    Directory.CreateDirectory(caminhoLogImp);
                }

                // There are three row layouts: a policy row passed from the import loop, a policy
                // error built from the context fields, and a digital-document error.
                if (this.FlagImportandoApolicesDigitais == false)
                {
                    // While policy rows are being imported, the data comes from argRow. Calls that
                    // pass no row use the context fields instead.
                    if (this.FlagImportandoApolices && argRow != null)
                    {
                        // A DBNull value becomes an empty string through ToString.
                        auxNomeArquivo = argRow["nome_arquivo"] != null ? argRow["nome_arquivo"].ToString() : "";
                        if (auxNomeArquivo != null && auxNomeArquivo.StartsWith("...").Equals(false))
                        {
                            posicaoPath = auxNomeArquivo.IndexOf("SEGURADORAS\\");
                            auxNomeArquivo = "...\\" + auxNomeArquivo.Substring(posicaoPath + 12);
                        }

                        linha[Constantes.CWB.fldNome_arq] = auxNomeArquivo;
                        linha[Constantes.CWB.fldCPF_CGC] = argRow != null ? argRow["cpf_cnpj"] : "";
                        // The file's policy number goes into the proposal column, and its
                        // apoe_idx_premio into the net premium column.
                        linha[Constantes.CWB.fldPropostaSeg] = argRow != null ? argRow["apoe_num_apolice"] : "";
                        linha[Constantes.CWB.fldnome_cliente] = argRow != null ? argRow["cli_nome"] : "";
                        linha[Constantes.CWB.fldParcelas] = argRow != null ? argRow["tparc"] : "";
                        linha[Constantes.CWB.fldPremioLiquido] = argRow != null ? argRow["apoe_idx_premio"] : "";
                        linha[Constantes.CWB.fldPremioTotal] = argRow != null ? argRow["apoe_premio_total_orig"] : "";
                        linha[Constantes.CWB.fldRamo] = argRow != null ? argRow["ramo"] : "";

                        linha[Constantes.CWB.fldErro] = argMsg;
                        linha[Constantes.CWB.fldErroTecnico] = argMsgTecnica;
                        // The short name shown in the report. It is also appended to the URL
                        // below.
                        linha[Constantes.CWB.fldNomeArqRecortado] = arquivo;

                        if (url_dominio_corretora == null || url_dominio_corretora == "")
                        {
                            linha[Constantes.CWB.fldUrl] = "";
                        }
                        else
                        {
                            linha[Constantes.CWB.fldUrl] = url_dominio_corretora + arquivo;
                        }
                    }
                    else
                    {
                        // Truncated to 49 characters to fit the report column.
                        if (nome.Length >= 50)
                        {
                            linha[Constantes.CWB.fldnome_cliente] = nome.Substring(0, 49);
                        }
                        else
                        {
                            linha[Constantes.CWB.fldnome_cliente] = nome;
                        }

                        // The context fields come from the record being parsed, so this layout
                        // suits errors raised before the row reaches dtApolices or outside the row
                        // loop.
                        linha[Constantes.CWB.fldNome_arq] = auxNomeArquivo;
                        linha[Constantes.CWB.fldCPF_CGC] = cpf_cnpj;
                        linha[Constantes.CWB.fldPropostaSeg] = apoe_num_apolice;
                        linha[Constantes.CWB.fldParcelas] = tparc;
                        // In this layout, apoe_premio_liquido_orig, not apoe_idx_premio, is shown
                        // as the net premium.
                        linha[Constantes.CWB.fldPremioLiquido] = apoe_premio_liquido_orig;
                        linha[Constantes.CWB.fldPremioTotal] = apoe_premio_total_orig;
                        linha[Constantes.CWB.fldRamo] = ramoLidoDoArquivo;
                        linha[Constantes.CWB.fldErro] = argMsg;
                        linha[Constantes.CWB.fldErroTecnico] = argMsgTecnica;
                        linha[Constantes.CWB.fldNomeArqRecortado] = arquivo;

                        if (url_dominio_corretora == null || url_dominio_corretora == "")
                        {
                            linha[Constantes.CWB.fldUrl] = "";
                        }
                        else
                        {
                            linha[Constantes.CWB.fldUrl] = url_dominio_corretora + arquivo;
                        }

                    }

                    // Both policy layouts take the start of coverage from the context field, even
                    // when a row was passed.
                    linha[Constantes.CWB.fldData_Vigencia_Ini] = this.apoe_vigencia_desde != null ? this.apoe_vigencia_desde : "";
                }
                else
                {
                    // Digital-document errors show the document number parsed from the file name
                    // and leave the client fields empty.
                    linha[Constantes.CWB.fldNome_arq] = auxNomeArquivo;
                    linha[Constantes.CWB.fldCPF_CGC] = "";
                    linha[Constantes.CWB.fldPropostaSeg] = apoe_num_documento;
                    linha[Constantes.CWB.fldnome_cliente] = "";
                    linha[Constantes.CWB.fldErro] = argMsg;
                    linha[Constantes.CWB.fldErroTecnico] = argMsgTecnica;
                    linha[Constantes.CWB.fldData_Vigencia_Ini] = "";
                    linha[Constantes.CWB.fldNomeArqRecortado] = arquivo;

                    if (url_dominio_corretora == null || url_dominio_corretora == "")
                    {
                        linha[Constantes.CWB.fldUrl] = "";
                    }
                    else
                    {
                        linha[Constantes.CWB.fldUrl] = url_dominio_corretora + arquivo;
                    }
                }

                // With no current file name, the date column is empty, and the notification date
                // below becomes DateTime.MinValue.
                FileInfo file = (!string.IsNullOrEmpty(nome_arquivo) ? new FileInfo(nome_arquivo) : null);
                // The column uses the last access time, while the notification uses the creation
                // time.
                linha[Constantes.CWB.fldData_arq] = (file != null ? file.LastAccessTime.ToShortDateString() : "");

                try
                {
                    // E-mail notification is skipped when there is no technical message, for
                    // missing billing data, and for that one insurer. Any failure of the
                    // notification is swallowed so that the error row is still added.
                    if (!argMsgTecnica.Equals("") && !argMsgTecnica.Contains("SEM DADOS COBRANÇA") && !_seguradora.Fantasia.ToUpper().Equals("TOKIO MARINE"))
                    {
                        DateTime data;
                        data = (file != null ? file.CreationTime : DateTime.MinValue);

                        // Formatted with an explicit pattern, so the text does not depend on the
                        // regional settings in force.
                        string dataArquivoGerado = data.ToString("dd/MM/yyyy");

                        string VersaoAplicacao_ou_JALLEVIO = "";
                        
                        // For "F" the desktop application version is reported, and for any other
                        // value the web version.
                        if (ApplicationType.Equals("F"))
                        {
                            VersaoAplicacao_ou_JALLEVIO = "Versão Aplicação: " + controle.getVersaoAplicacao(cTelveTro.Aplicativo.Emissao);
                        }
                        else
                        {
                            VersaoAplicacao_ou_JALLEVIO = "Versão JalleVio: " + controle.getVersaoAplicacao(cTelveTro.Aplicativo.JalleVio);
                        }

                        // The body uses <BR /> tags for line breaks. It shows the context fields,
                        // even when the error came with a row.
                        cTelveTro.notificarDBA(
                        "", "WebEmiAuto - Erro técnico",
                            "\n<BR />" + "Seguradora: " + this._seguradora.Fantasia + " (" + this._seguradora.Susep + ").\n<BR />" + "Corretora: " +
                            controle.getFantasia() + "\n<BR />" +
                            "CNPJ/CPF corretora: " + this.cpf_cnpj + "\n<BR />" +
                            "Cliente: " + this.nome + "\n<BR />" +
                            "Nome do arquivo: " + auxNomeArquivo + "\n<BR />" +
                            "Apólice: " + this.apoe_num_apolice + "\n<BR />" +
                            "Data vigência início: " + this.apoe_vigencia_desde + "\n<BR />" +
                            "Data de criação: " + dataArquivoGerado + "\n<BR />" + VersaoAplicacao_ou_JALLEVIO +
                            " \n<BR />" +
                            "\n<BR />" + "Mensagem de erro: " + argMsg + "\n<BR />" +
                            "Erro técnico: " + argMsgTecnica + "\n<BR />",
                            Constantes.CWB.EMAIL_WINBONUS, "", "", cTelveTro.getCaminhoAplicacaoWINBONUS(true), this.app_utilizado, this.EhCloudMELDAREL, false, "", null, false, "", true
                        );
                    }
                }
                catch (Exception)
                {
                }


                try
                {
                    // Copies each file at most once, even when it produces several errors.
                    if (!File.Exists(caminhoLogImp + arquivo))
                    {
                        // A failing copy, for example with an empty name or a missing source, is
                        // ignored by the empty catch, so the error row is still added.
                        File.Copy(nome_arquivo, caminhoLogImp + arquivo);
                    }
                }
                catch (Exception)
                { 
                    
                }
                // Added last, so a row is stored only when every assignment above succeeded.
                dsDataset.Tables["dtErros"].Rows.Add(linha);
            }
            catch
            {
                throw new Exception("Não foi possível registrar o erro abaixo no log: \n" + argMsg + "\n" + argMsgTecnica);
            }
        }

        /* Método que verifica se um arquivo tem a sua extensão contida em uma lista de extensões especificadas. Ou seja, o método retorna "true" caso o arquivo possua uma extensão contida na lista de extensões especificadas como parâmetro.
         * Além da Lista de extensões, o método também recebe o nome do arquivo.
        */
        private bool arquivoEhDaExtensao(List<string> argListaDeExtensoesDeArquivos, string argNomeDoArquivo)
        {
            // A null list or name throws inside the try and is rewrapped with the file name.
            try
            {
                // An empty list means no extension filter, so every file passes.
                if (argListaDeExtensoesDeArquivos.Count > 0)
                {
                    return testarCriterioCompracaoExtensaoDoArquivoImportacaoProposta(argListaDeExtensoesDeArquivos, argNomeDoArquivo);
                }
            }
            catch
            {
                throw new Exception("Não foi possível validar a extensão do arquivo '" + argNomeDoArquivo + "'.");
            }

            // Reached only when the list is empty.
            return true;
        }

    
        /* Método que verifica se a extensão do arquivo contida no nome do mesmo encontra-se em uma lista de extensões de arquivos passada como parâmetro. Caso o arquivo tenha a sua extensão contida na lista da extensão de arquivos, o mesmo é importado, caso contrário o mesmo é ignorado. 
       */
        protected virtual bool testarCriterioCompracaoExtensaoDoArquivoImportacaoProposta(List<string> argListaDeExtensoesDeArquivos, string argNomeDoArquivo)
        {
            // The name is upper-cased before GetExtension. List entries must therefore be upper
            // case with the dot, such as ".TXT", to match.
            if (!argListaDeExtensoesDeArquivos.Contains(Path.GetExtension(argNomeDoArquivo.ToUpper())))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Collects the issuance files from the insurer folders, then imports each policy row in
        /// its own connection and transaction. Afterwards it handles digital documents when a
        /// digital mask is configured. The counters updated here feed the report totals.
        /// </summary>
        private void ProcuraArquivos_MULTICODIGO_EDIWEB(string PathArquivos, string MascaraArquivos, string PathArquivos2="", string MascaraArquivos2="")
        {
            // cont counts the processed files. json is the write index while the found names are
            // copied into arquivos, and afterwards it equals their count.
            int cont = 1;
            int contArqErroTotal = 0;
            int json = 0;

            if (!this._importarSomenteArquivosDeApolicesDigitaisBaixadosAutomaticamentePeloEdiweb)
            {
                // Names are collected across all masks and folders. A file matched by two masks
                // appears twice.
                List<string> listaArquivosImpEmissao = new List<string>();

                try
                {
                    // Each mask of the insurer is searched in the top folder only, never in
                    // subfolders.
                    foreach (string mascaraImportEmiss in _seguradora.ListaMascarasArquivosImportacaoEmissao)
                    {
                        if (!this._EhCloudMELDAREL)
                        {
                            // The local install searches the insurer's own import folder from
                            // _seguradora, not the PathArquivos argument.
                            foreach (string arquivo in Directory.GetFiles(_seguradora.CaminhoImportacaoEmissao, mascaraImportEmiss, SearchOption.TopDirectoryOnly))
                            {
                                // Names are upper-cased before the extension test.
                                if (this.arquivoEhDaExtensao(_seguradora.ListaExtensoesArquivosImportacaoEmissao, arquivo.ToUpper()))
                                {
                                    // For that one insurer, files whose names look suspicious for
                                    // the mask are skipped.
                                    if (!_seguradora.Susep.Equals(Constantes.CWB.imp_SEG_COD_SUSEP_AZUL) || !cTelveTro.VerificaMascaraArqSuspeito(arquivo, mascaraImportEmiss))
                                    {
                                        listaArquivosImpEmissao.Add(arquivo);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // The cloud install first searches the insurer's cloud folder with the
                            // plain mask, then the code-prefixed masks below.
                            foreach (string arquivo in Directory.GetFiles(_seguradora.PathImportacaoEmissao_CloudMELDAREL_Nuvem, mascaraImportEmiss, SearchOption.TopDirectoryOnly))
                            {
                                if (this.arquivoEhDaExtensao(_seguradora.ListaExtensoesArquivosImportacaoEmissao, arquivo.ToUpper()))
                                {
                                    if (!_seguradora.Susep.Equals(Constantes.CWB.imp_SEG_COD_SUSEP_AZUL) || !cTelveTro.VerificaMascaraArqSuspeito(arquivo, mascaraImportEmiss))
                                    {
                                        listaArquivosImpEmissao.Add(arquivo);
                                    }
                                }
                            }

                            if (codigoEDIWEB.Count > 0)
                            {
                                foreach (string codEdiweb in codigoEDIWEB)
                                {
                                    foreach (string pathEdiwebMultiplos in this._seguradora.PathImportacaoEDIWEB_CloudMeldarel_Nuvem)
                                    {
                                        // The EDIWEB file name is the code, an underscore, and
                                        // then the mask. Replace collapses a doubled wildcard. For
                                        // example, code "12" with mask "*.TXT" becomes "12_*.TXT".
                                        string ediwebMascara = (codEdiweb + "_*" + mascaraImportEmiss).Replace("**", "*");

                                        foreach (string arquivo in Directory.GetFiles(pathEdiwebMultiplos, ediwebMascara, SearchOption.TopDirectoryOnly))
                                        {
                                            if (this.arquivoEhDaExtensao(_seguradora.ListaExtensoesArquivosImportacaoEmissao, arquivo.ToUpper()))
                                            {
                                                if (!_seguradora.Susep.Equals(Constantes.CWB.imp_SEG_COD_SUSEP_AZUL) || !cTelveTro.VerificaMascaraArqSuspeito(arquivo, mascaraImportEmiss))
                                                {
                                                    listaArquivosImpEmissao.Add(arquivo);
                                                }
                                            }
                                        }  
                                    }
                                }
                            }
                        }
                    }

                    json = 0;
                    // The array gets exactly the number of names collected.
                    arquivos = new string[listaArquivosImpEmissao.Count];

                    foreach (string arquivo in listaArquivosImpEmissao)
                    {
                        arquivos[json] = arquivo;
                        json++;
                    }
                }
                catch
                {

                }

                // If any folder search threw, the empty catch left json at 0, so no issuance file
                // is processed.
                if (json > 0)
                {
                    contArqErroTotal = 0;

                    
                    // The counters are reset only when files exist. With none, the previous values
                    // remain.
                    _ArquivosHoje = 0;
                    _QtdEmissoesLidas = 0;
                    _QtdEmissoesNaoImportadas = 0;
                    _QtdEmissoesImportadas = 0;
                    
                    // Files are processed in the order they were found. One file may hold many
                    // policies.
                    for (int h = 0; h < arquivos.Length; h++)
                    {
                        // Reset before each file for the subclass parser.
                        this.totalEmissoes = 0;
                        try
                        {
                            // nome_arquivo holds protegerSqlInjection's result for the path, and
                            // every later step for this file uses it instead of arquivos[h].
                            this.nome_arquivo = cTelveTro.protegerSqlInjection(arquivos[h], "xml; txt");

                            if (cTelveTro.dataArquivoEhRecente(arquivos[h]) == "hoje")
                            {
                                _ArquivosHoje++;
                            }

                            // In multi-proposal mode the error count is per file, and it decides
                            // below whether the file is moved.
                            if (!this._UmaPropostaPorArquivo)
                            {
                                conttxterro = 0;
                            }
                            // Stays false until rows are found, so errors raised while opening or
                            // reading use the context layout in registrarErro.
                            this.FlagImportandoApolices = false;
                            if (this.abrirArquivo(this.nome_arquivo))
                            {
                                try
                                {
                                    // In one-proposal-per-file mode the loop ends once a proposal
                                    // has been read.
                                    if (UmaPropostaPorArquivo && qtdPropostaLida == 1)
                                    {
                                        // The break leaves the whole file loop, and the finally
                                        // below still closes this file.
                                        break;  // é o arquivo que contém a ultima proposta/apólice !
                                    }

                                    // Rows that lerArquivo leaves in dtApolices are matched. A
                                    // false result counts the whole file as one failure.
                                    if (this.lerArquivo(this.nome_arquivo))
                                    {
                                        if (dsDataset.Tables["dtApolices"].Rows.Count > 0)
                                        {
                                            this.FlagImportandoApolices = true;
                                            // Every header row counts as read, whatever its
                                            // outcome.
                                            this._QtdEmissoesLidas += dsDataset.Tables["dtApolices"].Rows.Count;

                                            // Existe_Proposta may change values such as
                                            // row["tparc"] while this loop runs, but it never adds
                                            // or removes rows.
                                            foreach (DataRow row in dsDataset.Tables["dtApolices"].Rows)
                                            {
                                                // Each row gets a fresh connection. Existe_Proposta
                                                // closes it after matching, and it is reopened for
                                                // the transaction, so a failed row never affects the
                                                // others.
                                                this.conn = new SqlConnection(this._connectionString);
                                                try
                                                {
                                                    if (Existe_Proposta(row))
                                                    {
                                                        // Existe_Proposta leaves conn closed, so it is
                                                        // reopened for the transaction.
                                                        if (this.conn.State == ConnectionState.Closed)
                                                            this.conn.Open();
                                                        try
                                                        {
                                                            // Efetiva_Apolice and everything it calls share this
                                                            // transaction. Either the whole update of one policy
                                                            // commits, or none of it does.
                                                            this.transacao = this.conn.BeginTransaction(IsolationLevel.ReadCommitted);
                                                            try
                                                            {
                                                                this.Efetiva_Apolice(row);

                                                                this.transacao.Commit();

                                                                contArqErroTotal++;
                                                                this._QtdEmissoesImportadas++;
                                                            }
                                                            catch (Exception z)
                                                            {
                                                                try
                                                                {
                                                                    this.transacao.Rollback();
                                                                }
                                                                catch { }
                                                                // Rethrown after the rollback, so the outer catch
                                                                // counts the row as not imported.
                                                                throw z;
                                                            }
                                                        }
                                                        finally
                                                        {
                                                            if (this.conn.State == ConnectionState.Open)
                                                                this.conn.Close();
                                                        }
                                                    }
                                                    else
                                                    {
                                                        // Existe_Proposta returning false counts as not
                                                        // imported. For a policy already issued,
                                                        // Existe_Proposta has decremented both counters
                                                        // first, so the net change is zero.
                                                        this.conttxterro++;
                                                        this._QtdEmissoesNaoImportadas++;
                                                    }
                                                }
                                                catch
                                                {
                                                    // Any exception from matching, opening or the
                                                    // transaction counts as one row error, and the loop
                                                    // continues with the next row.
                                                    this.conttxterro++;
                                                    this._QtdEmissoesNaoImportadas++;
                                                }
                                                finally
                                                {
                                                    // The connection is disposed in every case before
                                                    // the next row creates its own.
                                                    this.conn.Dispose();
                                                }
                                            }
                                        }
                                        // The work tables are cleared before the next file so that
                                        // its rows are not matched again. dtErros is kept for the
                                        // report.
                                        this.Esvazia_Dataset(this.dsDataset);
                                    }
                                    else
                                    {
                                        // A read failure counts once for the whole file, not once
                                        // per record.
                                        this.conttxterro++;
                                        this.QtdEmissoesNaoImportadas++;
                                        // Cleared here too, so rows parsed before the failure are
                                        // not matched with the next file.
                                        this.Esvazia_Dataset(this.dsDataset);
                                    }

                                    // Adds the subclass's extra not-imported count only when no
                                    // other rows failed.
                                    if (this._QtdEmissoesNaoImportadas == 0 && this._AuxQtdEmissoesNaoImportadas != 0)
                                    {
                                        this._QtdEmissoesNaoImportadas += this._AuxQtdEmissoesNaoImportadas;
                                    }

                                    // When the sum of outcomes exceeds the rows read, the read
                                    // count is raised so the report totals agree. For example, 10
                                    // read with 8 imported, 3 not imported and 0 existing gives
                                    // -1, so 11 are reported as read.
                                    int qtlid = this.QtdEmissoesLidas - (this._QtdEmissoesImportadas + this._QtdEmissoesNaoImportadas + this._QtdEmissoesJaExiste);
                                    if (qtlid < 0 && this._AuxQtdEmissoesNaoImportadas != 0)
                                    {
                                        this.QtdEmissoesLidas += qtlid * (-1);
                                        this._AuxQtdEmissoesNaoImportadas = 0;
                                    }
                                }
                                finally
                                {
                                    // fecharArquivo runs even when matching threw.
                                    this.fecharArquivo();

                                    // A file is moved to IMPORTADAS only when it was read to the
                                    // end with no row errors. Any other file stays in place for
                                    // the next run.
                                    if (this.FlagLeituraCompletaArq && this.conttxterro == 0)
                                    {
                                        // fecharArquivo is called a second time before the move,
                                        // so a subclass must accept a repeated close.
                                        this.fecharArquivo();
                                        try
                                        {
                                            // When this fails, an error row is added and the loop
                                            // continues with the next file.
                                            cTelveTro.moverOuExcluirArquivoDeImportacaoParaSubpastaIMPORTADAS(this.nome_arquivo);
                                        }
                                        catch (Exception ex)
                                        {
                                            this.registrarErro(this.dsDataset, "Não foi possível excluir o Arquivo. Erro: " + ex.Message.ToString());
                                        }    
                                    }
                                }
                                // A partial read is reported even when some of its rows were
                                // imported.
                                if (!this.FlagLeituraCompletaArq)
                                {
                                    this.registrarErro(this.dsDataset, "Não foi possível realizar a leitura completa do arquivo.");
                                }
                            }
                        }
                        catch
                        {
                            // Any exception for the file, including one from abrirArquivo or from
                            // registrarErro, counts as one error.
                            conttxterro++;
                            this.QtdEmissoesNaoImportadas++;
                        }
                        // In multi-proposal mode, the file's errors are added to the local total.
                        if (!this._UmaPropostaPorArquivo)
                        {
                            contArqErroTotal += conttxterro;
                        }
                        cont++;
                    }
                }
                else
                {
                    // With no issuance file and no digital mask, the method ends here. Otherwise
                    // the digital phase still runs below.
                    if (this._mascaraArquivosApolicesDigitais.Equals(""))
                    {
                        return;
                    }
                }
            }

            // Digital documents run after the issuance files. A proposal issued in this run can
            // therefore already receive its document.
            if (this._mascaraArquivosApolicesDigitais != "")
            {
                // Without codes, the automatic-download path and mask are both empty, and the loop
                // over codigoEDIWEB later adds nothing.
                if (codigoEDIWEB.Count > 0)
                {
                    if (_EhCloudMELDAREL)
                    {
                        // The cloud install reads automatically downloaded PDFs from the EDIWEB
                        // folder of the insurer. The local install reads them from the import
                        // folder.
                        this.pathArquivosDigitaisEdiwebBaixadosAutomaticamente = CEdiweb.consultaPathEDIWEB(this._seguradora.Susep)
                                                                            + CEdiweb.consultaSubPastaEDIWEBporSeguradora(this._seguradora.Susep);
                    }
                    else
                    {
                        this.pathArquivosDigitaisEdiwebBaixadosAutomaticamente = this.path;
                    }
                }
                else
                {
                    this._mascaraArquivosApolicesDigitaisEdiwebBaixadasAutomaticamente = "";
                    this.pathArquivosDigitaisEdiwebBaixadosAutomaticamente = "";
                }

                // From here on, registrarErro uses the digital-document layout until
                // Inicializa_variaveis clears the flag.
                this.FlagImportandoApolicesDigitais = true;
                this.Inicializa_variaveis_Apolices_Digitais();
                // Subclass hook. The base version throws, the exception leaves importarArquivos,
                // and Importar rewraps it.
                this.Converter_Apolices_Digitais();


                    
                    // this.path is passed as the folder, so the mask search runs in the main
                    // import folder resolved by importarArquivos.
                    ProcuraArquivosApolicesDigitais_MULTICODIGO_EDIWEB(this.path, this._mascaraArquivosApolicesDigitais, this.pathArquivosDigitaisEdiwebBaixadosAutomaticamente);
            }
        }

        /// <summary>
        /// Returns false instead of throwing, so that a failed clear does not stop the file loop.
        /// </summary>
        private bool Esvazia_Dataset(DataSet ds)
        {
            try
            {
                foreach (DataTable dt in ds.Tables)
                {
                    // Clearing the rows keeps each table's columns, so the next file's parser and
                    // the report find the same structure.
                    if (dt.TableName != "dtErros")
                    {
                        dt.Rows.Clear();
                    }
                }
            }
            catch
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Subclass hook that parses the open file. The caller matches the rows it leaves in
        /// dtApolices, and a false result counts the file as one failure.
        /// </summary>
        protected virtual bool lerArquivo(string NomeArq)
        {
            throw new Exception("O método lerArquivo, responsável pela leitura do arquivo de emissão da seguradora, deve ser reescrito nas classes descendentes de ImportacaoEmissao.");
        }

        #region Importação dos Arquivos dos Documentos/Apólices Digitais

        /// <summary>
        /// Called once before the digital search. The base version throws, so a subclass with a
        /// digital mask must override it.
        /// </summary>
        protected virtual bool Converter_Apolices_Digitais()
        {
            throw new Exception("Reescrever método no descendente.");
        }

        /// <summary>
        /// Attaches digital policy files, first those matched by the insurer mask and then those
        /// downloaded by EDIWEB. Each file must name a document found exactly once, and it is
        /// skipped when it is already attached.
        /// </summary>
        private void ProcuraArquivosApolicesDigitais_MULTICODIGO_EDIWEB(string PathArquivos, string MascaraArquivos, string PathArquivosEdiwebBaixadosAutomaticamente)
        {
            // contprog_apo_digital counts progress from 1, contarq_apo_digital counts the files
            // found, and conttxterro_apo_digital counts the failures in this phase.
            this.contprog_apo_digital = 1;
            this.contarq_apo_digital = 0;
            this.conttxterro_apo_digital = 0;

            try
            {
                // Starts empty, so when only automatic downloads are imported, the mask loop below
                // does nothing.
                arquivosDigitais = new string[0];

                if (!_importarSomenteArquivosDeApolicesDigitaisBaixadosAutomaticamentePeloEdiweb)
                {
                    if (this._ProcuraArquivoDigitalPorExtensao == false)
                    {
                        // Searches the import folder with the digital mask, top level only.
                        arquivosDigitais = Directory.GetFiles(PathArquivos, MascaraArquivos, SearchOption.TopDirectoryOnly);
                    }
                    else
                    {
                        int indice = 0;
                        // When searching by extension, only names ending in one of the two digital
                        // extensions are kept. The comparison is case-sensitive.
                        var list = Directory.GetFiles(PathArquivos, MascaraArquivos, SearchOption.TopDirectoryOnly)
                          .Where(file => file.EndsWith(_ExtensaoArquivoDigital1) || file.EndsWith(_ExtensaoArquivoDigital2)).ToList();

                        arquivosDigitais = new string[list.Count];

                        foreach (string arquivo in list)
                        {
                            arquivosDigitais[indice] = arquivo;
                            indice++;
                        }
                    }

                    // Counts only the mask files here. The automatic downloads are added below.
                    this.contarq_apo_digital = arquivosDigitais.Length;
                }

                // Both EDIWEB name variants, with and without a hyphen, are collected for each
                // code. The list is a field, so it keeps growing if the method runs again on the
                // same instance.
                foreach (string codEdiweb in codigoEDIWEB)
                {
                    _mascaraArquivosApolicesDigitaisEdiwebBaixadasAutomaticamente = codEdiweb + "_" + Constantes.CWB.vMASCARA_ARQ_APO_DIGITAL_EDIWEB_CONSULTA_APOLICES_FORMATO_PDF;
                    foreach (string arquivo in Directory.GetFiles(PathArquivosEdiwebBaixadosAutomaticamente, _mascaraArquivosApolicesDigitaisEdiwebBaixadasAutomaticamente, SearchOption.TopDirectoryOnly))
                    {
                        listaArquivosDigitaisEdiweb.Add(arquivo);
                    }

                    _mascaraArquivosApolicesDigitaisEdiwebBaixadasAutomaticamente = codEdiweb + "_" + Constantes.CWB.vMASCARA_ARQ_APO_DIGITAL_EDIWEB_CONSULTA_HIFEN_APOLICES_FORMATO_PDF;
                    foreach (string arquivo in Directory.GetFiles(PathArquivosEdiwebBaixadosAutomaticamente, _mascaraArquivosApolicesDigitaisEdiwebBaixadasAutomaticamente, SearchOption.TopDirectoryOnly))
                    {
                        listaArquivosDigitaisEdiweb.Add(arquivo);
                    }
                }

                this.contarq_apo_digital += listaArquivosDigitaisEdiweb.Count;
            }
            catch
            {
                // Any search failure ends the digital phase before any file is attached.
                throw new Exception("Erro ao ler os arquivos de documentos digitais. Contate a MELDAREL para maiores informações.");
            }

            // The total read covers both the mask files and the EDIWEB files.
            this._QtdEmissoesDigitaisLidas = this.contarq_apo_digital;
            // Reset before both attach loops.
            _QtdEmissoesDigitaisHoje = 0;


            if (arquivosDigitais.Length > 0)
            {
                this.contprog_apo_digital = 1;
                this.contArqErroTotal_apo_digital = 0;
                this.conttxt_apo_digital = 0;

                for (int i = 0; i < arquivosDigitais.Length; i++)
                {
                    try
                    {
                        // nome_arquivo is set before validation, so error rows and the move refer
                        // to this file.
                        this.nome_arquivo = arquivosDigitais[i];
                        // Status "D" makes ProcuraDocumento match on the policy number instead of
                        // the proposal number.
                        this.apoe_status = "D";

                        // Each file gets its own connection. The called methods open and close it
                        // through this field.
                        using (this.conn = new SqlConnection(this._connectionString))
                        {
                            // The subclass parser must leave the document number and type in the
                            // fields that ProcuraDocumento reads, or return false to count the
                            // file as failed.
                            if (Valida_Nomenclatura_ArquivoApoliceDigital(Path.GetFileName(nome_arquivo)))
                            {
                                // False covers not found, more than one match, and already
                                // attached. In the already-attached case, ProcuraDocumento has
                                // decremented the counters first.
                                if (ProcuraDocumento(this.apoe_num_documento, this.apoe_status))
                                {
                                    // In this loop, only files that matched one document count
                                    // toward today's total.
                                    if (cTelveTro.dataArquivoEhRecente(arquivosDigitais[i]) == "hoje")
                                    {
                                        _QtdEmissoesDigitaisHoje++;
                                    }

                                    try
                                    {
                                        // Anexar_Apolices_Digitais rolls back and returns false on
                                        // its own failures instead of throwing.
                                        if (this.Anexar_Apolices_Digitais(this.nome_arquivo))
                                        {
                                            this.conttxt_apo_digital++;
                                            this._QtdEmissoesDigitaisImportadas++;

                                            // The file is moved only after a successful commit.
                                            cTelveTro.moverOuExcluirArquivoDeImportacaoParaSubpastaIMPORTADAS(this.nome_arquivo);
                                        }
                                        else
                                        {
                                            this.conttxterro_apo_digital++;
                                            this._QtdEmissoesDigitaisNaoImportadas++;
                                        }
                                    }
                                    catch
                                    {
                                        this.conttxterro_apo_digital++;
                                        this._QtdEmissoesDigitaisNaoImportadas++;
                                    }
                                }
                                else
                                {
                                    this.conttxterro_apo_digital++;
                                    this._QtdEmissoesDigitaisNaoImportadas++;
                                }
                            }
                            else
                            {
                                this.conttxterro_apo_digital++;
                                this._QtdEmissoesDigitaisNaoImportadas++;
                            }
                        }
                    }
                    catch
                    {
                        // Failures outside the attach, such as a throwing validator or lookup, are
                        // logged with the file name. conttxterro_apo_digital is not raised on this
                        // path.
                        this._QtdEmissoesDigitaisNaoImportadas++;
                        this.registrarErro(this.dsDataset, "Não foi possível anexar a apólice digital '" + this.nome_arquivo + "' no sistema Winbônus.");
                    }
                    this.contprog_apo_digital++;
                }
            }

            #region importação dos arquivos de documentos digitais baixados automaticamente da EDIWEB

            if (this.listaArquivosDigitaisEdiweb.Count > 0)
            {
                foreach (string arquivo in this.listaArquivosDigitaisEdiweb)
                {
                    try
                    {
                        this.nome_arquivo = arquivo;

                        // Unlike the mask loop, automatic downloads count toward today's total
                        // before validation.
                        if (cTelveTro.dataArquivoEhRecente(nome_arquivo) == "hoje")
                        {
                            _QtdEmissoesDigitaisHoje++;
                        }

                        this.apoe_status = "D";

                        using (this.conn = new SqlConnection(this._connectionString))
                        {
                            // Uses the shared parser for automatically downloaded names instead of
                            // the subclass one.
                            if (Valida_Nomenclatura_ArquivoApoliceDigital_EDIWEB(Path.GetFileName(nome_arquivo)))
                            {
                                if (ProcuraDocumento(this.apoe_num_documento, this.apoe_status))
                                {
                                    try
                                    {
                                        if (this.Anexar_Apolices_Digitais(this.nome_arquivo))
                                        {
                                            this.conttxt_apo_digital++;
                                            this._QtdEmissoesDigitaisImportadas++;

                                            cTelveTro.moverOuExcluirArquivoDeImportacaoParaSubpastaIMPORTADAS(this.nome_arquivo);

                                        }
                                        else
                                        {
                                            this.conttxterro_apo_digital++;
                                            this._QtdEmissoesDigitaisNaoImportadas++;
                                        }
                                    }
                                    catch
                                    {
                                        this.conttxterro_apo_digital++;
                                        this._QtdEmissoesDigitaisNaoImportadas++;
                                    }
                                }
                                else
                                {
                                    this.conttxterro_apo_digital++;
                                    this._QtdEmissoesDigitaisNaoImportadas++;
                                }
                            }
                            else
                            {
                                this.conttxterro_apo_digital++;
                                this._QtdEmissoesDigitaisNaoImportadas++;
                            }
                        }
                    }
                    catch
                    {
                        this._QtdEmissoesDigitaisNaoImportadas++;
                        // As in the mask loop, the file name goes into the message, and the
                        // digital layout is used.
                        this.registrarErro(this.dsDataset, "Não foi possível anexar a apólice digital EDIWEB '" + this.nome_arquivo + "' no sistema Winbônus.");
                    }

                    this.contprog_apo_digital++;
                }
            }

            #endregion
        }

        /// <summary>
        /// Copies the file into the image folder under a sequence-based name, then records it in
        /// documentos_apolices_elem and flags the proposal, all in one transaction. On any failure
        /// the copied file is deleted and the transaction is rolled back, and false is returned.
        /// </summary>
        private bool Anexar_Apolices_Digitais(string Nome_Arquivo)
        {
            // app_utilizado is set on each call and passed to the failure notifications below.
            if (this._applicationType == "W")
                this.app_utilizado = cTelveTro.Aplicativo.JalleVio;
            else if (this._applicationType == "F")
                this.app_utilizado = cTelveTro.Aplicativo.Emissao;

            int DAE_SEQ;
            string Nome_Caminho_Imagem = "";

            // conn is the per-file connection, which ProcuraDocumento closed before returning.
            if (this.conn.State == ConnectionState.Closed)
                this.conn.Open();
            // The transaction covers only the two database writes. The file copy cannot be rolled
            // back, so the catch deletes it instead.
            this.transacao = this.conn.BeginTransaction(IsolationLevel.ReadCommitted);
            
            try
            {
                CSequencias Seq = new CSequencias(this.conn, null, "sequencias");
                // The sequence value is taken on the connection without the transaction. A
                // rollback therefore does not give the number back.
                DAE_SEQ = Seq.getProximoInt(this.lgdMaster.NomeSequencia);

                // The folder comes from getCaminhoImagens, and the name from the sequence value
                // and the prefix. The full path is completed below.
                Nome_Caminho_Imagem = cTelveTro.getCaminhoImagens(this._connectionString, this._pathWinbonus) +
                                            DAE_SEQ.ToString() + this.lgdMaster.Prefixo + ".ole";

                // Only this bare name is stored in the database, not the folder.
                string Nome_Caminho_Imagem_Sem_Path = DAE_SEQ.ToString() + this.lgdMaster.Prefixo + ".ole";

                if (cTelveTro.ProcuraArray(this.lgdMaster.ExtensaoDoc, Nome_Caminho_Imagem.Substring(Nome_Caminho_Imagem.Length - 3, 3).ToUpper()))
                {
                    throw new Exception("Tentou-se anexar um arquivo digital de apólice com a extensão DOC, XLS ou PPS.");
                }

                try
                {
                    // The web and desktop folders differ only in the flag passed to
                    // getCaminhoAplicacaoWINBONUS.
                    if (this._applicationType == "W")
                    {
                        Nome_Caminho_Imagem = cTelveTro.getCaminhoAplicacaoWINBONUS() + Nome_Caminho_Imagem;
                    }
                    else if (this._applicationType == "F")
                    {
                        Nome_Caminho_Imagem = cTelveTro.getCaminhoAplicacaoWINBONUS(true) + Nome_Caminho_Imagem;
                    }

                    // The copy overwrites an existing file with the same name.
                    File.Copy(Nome_Arquivo, Nome_Caminho_Imagem, true);
                }
                catch (Exception erroCopiaFile)
                {
                    // A failed copy triggers a notification. When the notification itself fails,
                    // the copy error is rethrown. Otherwise the flow continues to the File.Exists
                    // check, which then takes the not-found branch unless an older file with that
                    // name exists.
                    try
                    {
                        Meldarel.Lib.CControles controle = new CControles(this.conn.ConnectionString);

                        cTelveTro.notificarDBA(
                            this.conn.ConnectionString, "FALHA - " + this.app_utilizado.ToString() + " - ERRO NA CÓPIA DE ANEXO",
                            "\n<BR />" + "ERRO ao copiar a apólice digital '" + Nome_Arquivo + "' da seguradora " + this._seguradora.Fantasia +
                            "<BR />" + "<BR />" + "Arquivo de imagem '" + Nome_Caminho_Imagem + "' não foi criado na pasta de destino." +
                            "<BR />" + "<BR />" + "<BR />" + "Erro: " + erroCopiaFile.Message + "<BR />",
                            Constantes.CWB.EMAIL_DANIEL_MELDAREL, controle.getFantasia(), "", cTelveTro.getCaminhoAplicacaoWINBONUS(true), this.app_utilizado, this.EhCloudMELDAREL, false, "", null, false, "", true
                        );
                    }
                    catch { throw erroCopiaFile; }
                }
                // The existence check, not the copy result, decides whether the database rows are
                // written.
                if (File.Exists(Nome_Caminho_Imagem))
                {
                    try
                    {
                        // For example, status "D" with type "A" gives "Documento de Apólice", and
                        // status "P" with type "E" gives "Proposta de Endosso".
                        string descricao = (!this.apoe_status.Equals("P") ? "Documento " : "Proposta ") +
                                                                    (this.apoe_tipo_documento.Equals("A") ? "de Apólice" : "de Endosso");

                        // All values are bound as parameters, and the text contains none of them.
                        this.cmdInsereCampos = new SqlCommand("insert into documentos_apolices_elem" +
                                                        "(DAE_SEQ, APOE_NUM_PROPOSTA, dae_descricao, dae_caminho_imagem, dae_arq_extensao, dae_obs, dae_data_arquivamento, dae_caminho_original, dae_kit_apolice) " +
                                                        "values (@DAE_SEQ, @APOE_NUM_PROPOSTA, @dae_descricao, @dae_caminho_imagem, @dae_arq_extensao, @dae_obs, @dae_data_arquivamento, @dae_caminho_original, @dae_kit_apolice)", this.conn);

                        this.cmdInsereCampos.Transaction = this.transacao;
                        try
                        {
                            this.cmdInsereCampos.Parameters.AddWithValue("@DAE_SEQ", DAE_SEQ);
                            // apoe_num_proposta comes from ProcuraDocumento for this file.
                            this.cmdInsereCampos.Parameters.AddWithValue("@APOE_NUM_PROPOSTA", this.apoe_num_proposta);
                            this.cmdInsereCampos.Parameters.AddWithValue("@dae_descricao", descricao);
                            this.cmdInsereCampos.Parameters.AddWithValue("@dae_caminho_imagem", Nome_Caminho_Imagem_Sem_Path);
                            // The extension stored is the last three characters of the source
                            // name, so ".pdf" is stored as "pdf".
                            this.cmdInsereCampos.Parameters.AddWithValue("@dae_arq_extensao", Nome_Arquivo.Substring(Nome_Arquivo.Length - 3, 3));

                            // The observation repeats the description and adds the insurer and the
                            // document number: the policy number for type "A", and the endorsement
                            // number otherwise.
                            string observacao = descricao;

                            if (this.apoe_tipo_documento.Equals("A"))
                                observacao += " da " + this._seguradora.Fantasia + " Nº " + this.apoe_num_documento_apolice + " importado automaticamente.";
                            else
                                observacao += " da " + this._seguradora.Fantasia + " Nº " + this.apoe_num_documento_endosso + " importado automaticamente ";

                            this.cmdInsereCampos.Parameters.AddWithValue("@dae_obs", observacao);
                            // Stores today's date with no time part.
                            this.cmdInsereCampos.Parameters.AddWithValue("@dae_data_arquivamento", DateTime.Parse(DateTime.Now.ToString("dd/MM/yyyy")));
                            // The full source path is stored. ProcuraDocumento later matches its
                            // ending to detect that a file was already attached.
                            this.cmdInsereCampos.Parameters.AddWithValue("@dae_caminho_original", Nome_Arquivo);

                            // Only an issued policy document, not a proposal or an endorsement, is
                            // marked as part of the policy kit.
                            if (this.apoe_tipo_documento.Equals("A") && !this.apoe_status.Equals("P"))
                                this.cmdInsereCampos.Parameters.AddWithValue("@dae_kit_apolice", "S");
                            else
                                this.cmdInsereCampos.Parameters.AddWithValue("@dae_kit_apolice", "N");

                            this.cmdInsereCampos.ExecuteNonQuery();

                            // Flags the proposal so that its document shows as imported.
                            this.cmdInsereCampos = new SqlCommand("update apolices_elem set apoe_import_documento = 'S' where apoe_num_proposta = @APOE_NUM_PROPOSTA", this.conn);
                            this.cmdInsereCampos.Parameters.AddWithValue("@APOE_NUM_PROPOSTA", this.apoe_num_proposta);
                            this.cmdInsereCampos.Transaction = this.transacao;
                            this.cmdInsereCampos.ExecuteNonQuery();
                        }
                        finally
                        {
                            this.cmdInsereCampos.Dispose();
                        }
                    }
                    catch (Exception z)
                    {
                        // The error is logged here, and a plain exception follows, so the outer
                        // catch deletes the copy and rolls back.
                        registrarErro(this.dsDataset, "Anexar_Apolices_Digitais - Não foi possível incluir o documento." + "\nErro: " + z.Message);
                        throw new Exception("Anexar_Apolices_Digitais - Não foi possível incluir o documento.");
                    }
                }
                else
                {   
                    try
                    {
                        Meldarel.Lib.CControles controle = new CControles(this.conn.ConnectionString);

                        cTelveTro.notificarDBA(
                          this.conn.ConnectionString, "FALHA - " + this.app_utilizado.ToString() + " - ERRO ANEXO",
                          "" + "\n<BR />" + "ERRO ao anexar a apólice digital '" + Nome_Arquivo + "' da seguradora " + this._seguradora.Fantasia +
                          "<BR />" + "<BR />" + "Arquivo de imagem '" + Nome_Caminho_Imagem + "' não foi encontrada na pasta de destino." +
                          "<BR />",
                          Constantes.CWB.EMAIL_WINBONUS, controle.getFantasia(), "", cTelveTro.getCaminhoAplicacaoWINBONUS(true), this.app_utilizado, this.EhCloudMELDAREL, false, "", null, false, "", true
                        );
                    }
                    catch
                    {
                    }
                    // Thrown after the notification attempt, so the outer catch rolls back.
                    throw new Exception("ERRO ao anexar a apólice digital.");
                }

                // The commit comes only after both writes, and the finally closes the connection.
                this.transacao.Commit();
                return true;
            }
            catch
            {
                // The copied image is deleted, so no file is left without its database row.
                if (File.Exists(Nome_Caminho_Imagem))
                {
                    File.Delete(Nome_Caminho_Imagem);
                }
                try
                {
                    this.transacao.Rollback();
                    // Both paths return false, and a failed rollback is not reported further.
                    return false;
                }
                catch
                {
                    return false;
                }
            }
            finally
            {
                if (this.conn.State == ConnectionState.Open)
                    this.conn.Close();
            }
        }

        #endregion

        #region Inclui no Dataset a Capa da Apólice e as Parcelas
        /// <summary>
        /// Stores the parsed policy header as one row of dtApolices. The amounts are rounded to 2
        /// decimals, and the client name is cut to 50 characters. perc_iof starts at 0 and is
        /// calculated by Atualiza_Apolices_DataTable when a subclass calls it.
        /// </summary>
        protected void Insere_Apolices_DataTable()
        {
            try
            {
                // Each call adds one header row. A parser that reads several policies from one
                // file adds one row per policy.
                DataRow row = dsDataset.Tables["dtApolices"].NewRow();

                // nome_arquivo and proposta_porto_codigo_interno tie this row to its parcels.
                // GerarDemaisParcelas filters the parcels by the internal code.
                row["nome_arquivo"] = nome_arquivo;


                row["proposta_porto_codigo_interno"] = proposta_porto_codigo_interno;
                row["apoe_vigencia_desde"] = apoe_vigencia_desde;
                row["apoe_vigencia_ate"] = apoe_vigencia_ate;
                row["proposta_porto"] = proposta_porto;
                row["apoe_dt_emissao"] = apoe_dt_emissao;
                row["apoe_dt_efetivacao"] = apoe_dt_efetivacao;
                // The file's policy number, written to the proposal by Efetiva_Apolice.
                row["apoe_num_apolice"] = apoe_num_apolice;
                // Existe_Proposta reads this column back with an (int) cast, so it must hold an
                // int.
                row["tparc"] = tparc;
                // apoe_num_seg and apoe_num_seg_old are the insurer proposal numbers that
                // Existe_Proposta searches by.
                row["apoe_num_seg"] = apoe_num_seg;
                row["apoe_num_seg_old"] = apoe_num_seg_old;
                // Compared as text with the stored CPF or CNPJ, so both must use the same format.
                row["cpf_cnpj"] = cpf_cnpj;
                row["apoe_idx_is"] = Math.Round(apoe_idx_is, 2);
                row["apoe_idx_premio"] = Math.Round(apoe_idx_premio, 2);
                row["apoe_idx_franquia"] = Math.Round(apoe_idx_franquia, 2);
                row["chassi"] = campo10;

                if (cliente.Length <= 50)
                {
                    row["cli_nome"] = cliente; 
                }
                else
                {
                    row["cli_nome"] = cliente.Substring(0, 50);
                }

                row["apoe_desconto_comissao"] = apoe_desconto_comissao;
                row["comcorperc_perc_comissao"] = comcorperc_perc_comissao;
                row["apoe_forma_pagto_cc_porto"] = apoe_forma_pagto_cc_porto;
                row["apoe_adicfrac_orig"] = Math.Round(apoe_adicfrac_valor_orig, 2);
                row["apoe_custo_apolice_orig"] = Math.Round(apoe_custo_apolice_orig, 2);
                row["apoe_premio_total_orig"] = Math.Round(apoe_premio_total_orig, 2);
                row["perc_iof"] = 0;
                row["ramo_auto"] = FlagEhRamoAuto;
                // The branch text is shown only in error rows, and matching uses the stored ramo.
                row["ramo"] = ramoLidoDoArquivo.ToString();

                dsDataset.Tables["dtApolices"].Rows.Add(row);
            }
            catch
            {
                throw new Exception("Não foi possível gravar temporariamente as informações da Capa da Apólice.");
            }
        }

        /// <summary>
        /// apoepar_dt_vencimento must parse under the current regional settings. During Importar
        /// these are dd/MM/yyyy.
        /// </summary>
        protected void Insere_Parcelas_Dataset()
        {
            // Unlike the header method, failures here are not rewrapped. A bad due date throws
            // FormatException to the subclass parser.
            DataRow row = dsDataset.Tables["dtParcelas"].NewRow();

            row["nome_arquivo"] = nome_arquivo;
            // Links this parcel to its header row for GerarDemaisParcelas.
            row["proposta_porto_codigo_interno"] = proposta_porto_codigo_interno;
            row["apoepar_dt_vencimento"] = DateTime.Parse(apoepar_dt_vencimento);
            // GerarDemaisParcelas matches this number with apoepar_num_parcela in the database.
            row["apoepar_num_parcela"] = apoepar_num_parcela;
            row["apoepar_valor"] = Math.Round(apoepar_valor, 2);
            row["apoepar_premio_liquido_orig"] = Math.Round(apoepar_premio_liquido_orig, 2);
            row["apoepar_custo_apolice_orig"] = Math.Round(apoepar_custo_apolice_orig, 2);
            row["apoepar_adicfrac_valor_orig"] = Math.Round(apoepar_adicfrac_valor_orig, 2);
            row["apoepar_valor_iof"] = Math.Round(apoepar_valor_iof, 2);

            dsDataset.Tables["dtParcelas"].Rows.Add(row);
        }
        #endregion

        #region Atualiza o campo apoe_idx_premio quando TODAS AS PARCELAS SÃO IGUAIS(tribel)
        /// <summary>
        /// TANTO A TRIBEL QUANTO A BB INFORMA O CAMPO "apoe_idx_premio" SOMENTE PARA A 1A PARCELA, FAZEMOS ISSO DEVIDO A UMA 
        /// LIMITAÇÃO DA MELDAREL QUE SÓ TESTA SE O CAMPO ESTÁ PREENCHIDO PARA SABER SE EXISTE UMA PARCELA. 
        /// </summary>
        protected void Atualiza_Apolices_DataTable()
        {
            // Works on the last header row and takes the parcel row at the same index. The two
            // tables must therefore stay aligned row for row.
            int i = dsDataset.Tables["dtApolices"].Rows.Count - 1;
            // The record's net premium overwrites the value in the header row.
            dsDataset.Tables["dtApolices"].Rows[i]["apoe_idx_premio"] = this.apoe_idx_premio;
            // Per-parcel amounts are multiplied by the number of parcels. For example, a fee of
            // 10.00 per parcel over 4 parcels is 40.00.
            dsDataset.Tables["dtApolices"].Rows[i]["apoe_adicfrac_orig"] = Math.Round((double.Parse(dsDataset.Tables["dtParcelas"].Rows[i]["apoepar_adicfrac_valor_orig"].ToString()) * this.tparc), 2);
            dsDataset.Tables["dtApolices"].Rows[i]["apoe_custo_apolice_orig"] = Math.Round((double.Parse(dsDataset.Tables["dtParcelas"].Rows[i]["apoepar_custo_apolice_orig"].ToString()) * this.tparc), 2);
            // Total = net + fee×n + cost×n + IOF×n. For example, net 1000, fee 10, cost 0 and IOF
            // 16.77 with 4 parcels give 1000 + 40 + 0 + 67.08 = 1107.08.
            dsDataset.Tables["dtApolices"].Rows[i]["apoe_premio_total_orig"] = Math.Round(this.apoe_idx_premio + (double.Parse(dsDataset.Tables["dtParcelas"].Rows[i]["apoepar_adicfrac_valor_orig"].ToString()) * this.tparc) + (double.Parse(dsDataset.Tables["dtParcelas"].Rows[i]["apoepar_custo_apolice_orig"].ToString()) * this.tparc) + (double.Parse(dsDataset.Tables["dtParcelas"].Rows[i]["apoepar_valor_iof"].ToString()) * this.tparc), 2);
            // The field is updated too, so later code that reads apoe_premio_total_orig sees the
            // recomputed total.
            this.apoe_premio_total_orig = double.Parse(dsDataset.Tables["dtApolices"].Rows[i]["apoe_premio_total_orig"].ToString());

            // A zero base would divide by zero, so the method throws instead. What happens to the
            // file is then up to the subclass parser.
            if ((double.Parse(dsDataset.Tables["dtApolices"].Rows[i]["apoe_idx_premio"].ToString()) +
                double.Parse(dsDataset.Tables["dtApolices"].Rows[i]["apoe_adicfrac_orig"].ToString()) +
                double.Parse(dsDataset.Tables["dtApolices"].Rows[i]["apoe_custo_apolice_orig"].ToString())) != 0)
            {
                // The IOF percentage is derived from the total over net + fees + policy cost.
                // Example: net 1000, fees 40, cost 0, IOF 67.08 gives total 1107.08, and (1107.08
                // / 1040 − 1) × 100 = 6.45.
                dsDataset.Tables["dtApolices"].Rows[i]["perc_iof"] =
                    Math.Round(
                            ((double.Parse(dsDataset.Tables["dtApolices"].Rows[i]["apoe_premio_total_orig"].ToString()) /
                            (double.Parse(dsDataset.Tables["dtApolices"].Rows[i]["apoe_idx_premio"].ToString()) +
                            double.Parse(dsDataset.Tables["dtApolices"].Rows[i]["apoe_adicfrac_orig"].ToString()) +
                            double.Parse(dsDataset.Tables["dtApolices"].Rows[i]["apoe_custo_apolice_orig"].ToString()))) - 1) * 100, 2);
            }
            else
                throw new Exception("Não foi possível calcular o prêmio total da apólice " + this._seguradora.Fantasia + " Nº '" + this.proposta_porto + "'.");
        }
        #endregion

        #region Inclui os dados da Nota Complementar no Dataset da Capa da Apólice (colunas criadas para a Porto Seguros)
        /// <summary>
        /// Writes the complementary-note value and its flag onto the last header row.
        /// Efetiva_Apolice then logs it as an internal note.
        /// </summary>
        protected void Atualiza_Nota_Complementar_Dataset()
        {
            // Works on the last header row, so call it after Insere_Apolices_DataTable for the
            // same record.
            int i = dsDataset.Tables["dtApolices"].Rows.Count - 1;
            dsDataset.Tables["dtApolices"].Rows[i]["apoe_valor_nc_porto"] = Math.Round(apoepar_nc_num_valor, 2);
            dsDataset.Tables["dtApolices"].Rows[i]["flag_nc_porto"] = flag_nc;
        }

        #endregion

        #region efetivar apolices   

        /// <summary>
        /// Queues the proposal for MySeg only when an authorization key is configured. It runs
        /// inside the caller's transaction.
        /// </summary>
        private bool Insere_ApoliceMysegNaoIntegrada_BD()
        {
            // Reads the key through a separate CControles built from the connection string,
            // outside the transaction.
            CControles ctrl = new CControles(this._connectionString);
            string auth_key = ctrl.getMyseg_authorization_key();
            
            // A null, empty or blank key skips the queue and returns false. Efetiva_Apolice does
            // not act on that result.
            if (auth_key != null && auth_key != "" && auth_key.Trim()!= "")
            {
                try
                {
                    this.cmdInsereCampos = new SqlCommand("insereEmApolicesMySegNaoIntegradas", this.conn);
                    this.cmdInsereCampos.Transaction = this.transacao;
                    this.cmdInsereCampos.CommandType = CommandType.StoredProcedure;

                    this.cmdInsereCampos.Parameters.Add("@apoe_num_proposta", SqlDbType.VarChar).Value = apoe_num_proposta;
                    this.cmdInsereCampos.Parameters.Add("@operacao", SqlDbType.Char).Value = "I";
                    this.cmdInsereCampos.ExecuteNonQuery();
                    this.cmdInsereCampos.Dispose();
                }
                catch (Exception) 
                {
                    registrarErro(this.dsDataset, "Não foi possível chamar a stored procedure insereEmApolicesMySegNaoIntegradas.");
                    // Rethrown, so the caller of Efetiva_Apolice rolls back the whole policy.
                    throw;
                }
            }
            else
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Marks the matched proposal as issued. It optionally overwrites premiums with the file
        /// values, spreads the net-premium difference, updates the parcels and the sub-branch
        /// premiums, and queues for MySeg. It relies on the fields that Existe_Proposta filled for
        /// this row. Any failure is logged and rethrown so that the caller rolls back.
        /// </summary>
        private bool Efetiva_Apolice(DataRow row)
        {
            try
            {
                // One command builds up the SET list, and each optional column is appended to its
                // text.
                this.cmdInsereCampos = new SqlCommand();
                this.cmdInsereCampos.Connection = this.conn;
                this.cmdInsereCampos.Transaction = this.transacao;

                // The issue date is reformatted as yyyy-MM-dd, so the literal does not depend on
                // the server's date format.
                this.cmdInsereCampos.CommandText =
                                "update apolices_elem set apoe_status = " + cTelveTro.QuotedStr(Constantes.CWB.STATUS_DOC_DOCUMENTO) + ", " +
                                "apoe_num_apolice = @apoe_num_apolice, " +
                                "apoe_dt_efetivacao = " + cTelveTro.QuotedStr(DateTime.Now.ToString("yyyy-MM-dd")) + ", " +
                                "apoe_dt_emissao = " + cTelveTro.QuotedStr(DateTime.Parse(row["apoe_dt_emissao"].ToString()).ToString("yyyy-MM-dd")) + ", " +
                                "apoe_usuario_efetiva = @apoe_usuario_efetiva, " +
                                "apoe_import_emissao = " + cTelveTro.QuotedStr("S");

                // Alteração do prêmio líquido para bater o premio total do arquivo recebido da seguradora SÓ PODE SER CHAMADO COM PREMIO TOTAL ATIVO
                if (this._calcularPremioTotal && (this.ExisteDifPremioTotal || this.ExisteDifDescPerc) && !this.RecebeuPagouComiss)
                {
                    // string.Format with "{0:0.00}" on a string leaves it unchanged. The value
                    // goes in exactly as the row holds it, with the comma turned into a dot for
                    // SQL.
                    this.cmdInsereCampos.CommandText = this.cmdInsereCampos.CommandText + ", apoe_premio_total_orig = " +
                                                       string.Format("{0:0.00}", row["apoe_premio_total_orig"].ToString()).Replace(',', '.') + " ";

                    if (this.ExisteDifAdicFrac)
                        this.cmdInsereCampos.CommandText = this.cmdInsereCampos.CommandText + ", apoe_adicfrac_valor_orig = " + string.Format("{0:0.00}", row["apoe_adicfrac_orig"].ToString()).Replace(',', '.') + " ";

                    if (this.ExisteDifCustoApolice)
                        this.cmdInsereCampos.CommandText = this.cmdInsereCampos.CommandText + ", apoe_custo_apolice_orig = " + string.Format("{0:0.00}", row["apoe_custo_apolice_orig"].ToString()).Replace(',', '.') + " ";

                    // perc_iof in the row is 0 unless Atualiza_Apolices_DataTable computed it.
                    if (this.ExisteDifPercIOF)
                        this.cmdInsereCampos.CommandText = this.cmdInsereCampos.CommandText + ", apoe_perc_iof = " + string.Format("{0:0.00}", row["perc_iof"].ToString()).Replace(',', '.') + " ";

                    // When the net premium changes, the coverage total is brought in line with it
                    // by AtualizaPremioItens and AtualizaPremioCobOutras below.
                    if (this.ExisteDifPremioLiq || this.ExisteDifDescPerc)
                        this.cmdInsereCampos.CommandText = this.cmdInsereCampos.CommandText + ", apoe_premio_liquido_orig = " + string.Format("{0:0.00}", row["apoe_idx_premio"].ToString()).Replace(',', '.') + " ";

                    // The constant discount is written as a literal. The same flag also wrote the
                    // net premium just above.
                    if (this.ExisteDifDescPerc)
                        this.cmdInsereCampos.CommandText = this.cmdInsereCampos.CommandText + ", apoe_desc_perc = " + Constantes.CWB.CONST_DESC_PORTO_SEGUROS_CC + " ";
                }
                // Caso exista uma diferença de 2% na informação do desconto e de prêmio líquido. O sistema desconsidera o desconto existente no WinBonus e atribui
                // 5% de desconto para o cliente
                else if (this.ExisteDifPremioLiq && this.diferencaDesconto == true)
                {
                    // This branch runs only when the first did not, for example when
                    // _calcularPremioTotal is false or commission has already moved.
                    this.cmdInsereCampos.CommandText = this.cmdInsereCampos.CommandText + ", apoe_premio_liquido_orig = " + string.Format("{0:0.00}", row["apoe_idx_premio"].ToString()).Replace(',', '.') + " ";
                    this.cmdInsereCampos.CommandText = this.cmdInsereCampos.CommandText + ", apoe_desc_perc = 5 ";
                }


                this.cmdInsereCampos.CommandText = cmdInsereCampos.CommandText + "where apoe_num_proposta = @apoe_num_proposta";
                this.cmdInsereCampos.Parameters.AddWithValue("@apoe_num_apolice", row["apoe_num_apolice"].ToString());
                this.cmdInsereCampos.Parameters.AddWithValue("@apoe_usuario_efetiva", this._usuario);
                // apoe_num_proposta comes from Existe_Proposta, not from the row.
                this.cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", this.apoe_num_proposta);
                this.cmdInsereCampos.ExecuteNonQuery();

                try
                {
                    // Alteração do prêmio líquido para bater o premio total do arquivo recebido da seguradora SÓ PODE SER CHAMADO COM PREMIO TOTAL ATIVO
                    if (this._calcularPremioTotal && this.ExisteDifPremioLiq && !this.RecebeuPagouComiss)
                    {
                        // Adds the difference (file net minus stored net) to item 1 and to
                        // coverage 1. For example, stored 1000.00 and file 1003.50 add 3.50 to
                        // each.
                        this.AtualizaPremioItens(DifPremioLiq);
                        this.AtualizaPremioCobOutras(DifPremioLiq);
                    }
                }
                finally
                {
                    cmdInsereCampos.Dispose();
                }

                cTelveTro cf = new cTelveTro();
                try
                {
                    if (this.RecebeuPagouComiss && this.ExisteDifPremioTotal)
                    {
                        cf.GerarInterno(apoe_num_proposta, "Proposta de Apólice " + this._seguradora.Fantasia + " Nº " + row["apoe_num_seg"].ToString() +
                                        " efetivada automaticamente pela <Importação de Apólice>, apesar de haver comissão recebida ou paga e existir diferença no prêmio total. O Prêmio total " +
                                        string.Format("{0:0.00}", this.apoe_premio_total_orig) + " desta proposta foi alterado para " + string.Format("{0:0.00}", row["apoe_premio_total_orig"].ToString()) +
                                        ", de acordo com a informação importada a partir do arquivo gerado pela " + this._seguradora.Fantasia + ".", this._usuario, this.conn, this.transacao);
                    }

                    // Logged only for auto-branch rows whose complementary-note flag was set.
                    if (bool.Parse(row["ramo_auto"].ToString()) && row["flag_nc_porto"] != DBNull.Value && bool.Parse(row["flag_nc_porto"].ToString()))
                    {
                        cf.GerarInterno(apoe_num_proposta, "Nota complementar no valor de R$ " + string.Format("{0:0.00}", row["apoe_valor_nc_porto"].ToString()), this._usuario, this.conn, this.transacao);
                    }
                }
                finally
                {
                    cf = null;
                }

                // The file's instalments replace the stored ones only when the insurer sends
                // instalment data.
                if (!this._semInfoParcelas)
                {
                    // tparc is parsed as a byte, so a count above 255 throws, and the policy rolls
                    // back.
                    this.GerarDemaisParcelas(apoe_num_proposta, Byte.Parse(row["tparc"].ToString()), row["proposta_porto_codigo_interno"].ToString());
                }
                // Must come after the coverage update, because the sub-branch premiums are summed
                // from apoeit_coberturas.
                this.GerarPremioSubRamo(apoe_num_proposta, this.ramo);

                // Returns false when no key is configured, which does not stop the efetivation.
                this.Insere_ApoliceMysegNaoIntegrada_BD();
            }
            catch (Exception z)
            {
                this.registrarErro(this.dsDataset, "Não foi possível efetivar a proposta " + this._seguradora.Fantasia + ": " + this.apoe_num_seg + "(proposta wb: " + this.apoe_num_proposta + ").", z.Message);
                throw;
            }
            // Runs outside the catch, so a failure here is not logged by this method. The caller
            // still rolls back.
            if (!this.GerarInterno(apoe_num_proposta, "Emissão de Apólice " + this._seguradora.Fantasia + " Nº " + row["apoe_num_apolice"].ToString() + " importada automaticamente.\n" + this.nome_arquivo))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds the difference to the premium of item 1 only.
        /// </summary>
        protected bool AtualizaPremioItens(double DifPremioLiq)
        {
            try
            {
                // The connection is opened only when closed. Inside the policy transaction it is
                // already open.
                if (this.conn.State == ConnectionState.Closed)
                    this.conn.Open();

                // The difference is inserted as a literal with a dot decimal. A negative
                // difference lowers the premium.
                this.cmdInsereCampos = new SqlCommand("update apolice_elem_itens set apoeit_idx_premio = apoeit_idx_premio + " +
                    string.Format("{0:0.00}", DifPremioLiq).Replace(',', '.') + " where apoe_num_proposta = @apoe_num_proposta and apoeit_sequencial = 1", this.conn);
                try
                {
                    this.cmdInsereCampos.Transaction = this.transacao;
                    this.cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", this.apoe_num_proposta);
                    this.cmdInsereCampos.ExecuteNonQuery();
                }
                finally
                {
                    cmdInsereCampos.Dispose();
                }
            }
            catch (Exception z)
            {
                throw z;
            }
            return true;
        }

        /// <summary>
        /// Puts the net-premium difference on coverage 1 of item 1. The coverage row is inserted
        /// when it does not exist, and otherwise increased, with a note added to its observation.
        /// </summary>
        protected bool AtualizaPremioCobOutras(double DifPremioLiq)
        {
            bool ExisteCobrancaOutras;
            string apoeitcob_obs = "";
            try
            {
                if (this.conn.State == ConnectionState.Closed)
                    this.conn.Open();

                // Runs inside the transaction, so it sees this policy's earlier changes.
                this.cmdConsultaCampos = new SqlCommand("select apoeitcob_obs from apoeit_coberturas where apoe_num_proposta = @apoe_num_proposta and cob_sequencial = 1 ", this.conn);

                try
                {
                    this.cmdConsultaCampos.Transaction = this.transacao;
                    this.cmdConsultaCampos.Parameters.AddWithValue("@apoe_num_proposta", this.apoe_num_proposta);
                    this.daConsultaCampos = new SqlDataAdapter(this.cmdConsultaCampos);

                    try
                    {
                        // The lookup fills a table named like the database table. Disposing the
                        // dataset does not clear that table, so it stays in dsDataset.
                        if (this.dsDataset.Tables["apoeit_coberturas"] != null)
                        {
                            this.dsDataset.Tables["apoeit_coberturas"].Clear();
                        }
                        this.daConsultaCampos.Fill(this.dsDataset, "apoeit_coberturas");

                        try
                        {
                            // Only exactly one matching row counts as existing. With none, a new
                            // coverage row is inserted.
                            ExisteCobrancaOutras = (this.dsDataset.Tables["apoeit_coberturas"].Rows.Count == 1);
                            if (ExisteCobrancaOutras)
                            {
                                // The old observation is read so that the update can append a line
                                // to it.
                                apoeitcob_obs = this.dsDataset.Tables["apoeit_coberturas"].Rows[0]["apoeitcob_obs"].ToString();
                            }
                        }
                        finally
                        {
                            dsDataset.Dispose();
                        }
                    }
                    finally
                    {
                        this.daConsultaCampos.Dispose();
                    }
                }
                finally
                {
                    this.cmdConsultaCampos.Dispose();
                }

                this.cmdInsereCampos = new SqlCommand();

                try
                {
                    this.cmdInsereCampos.Connection = this.conn;
                    this.cmdInsereCampos.Transaction = this.transacao;
                    if (!ExisteCobrancaOutras)
                    {
                        // A new row gets item 1, coverage 1, zero insured sum and deductible, a
                        // premium equal to the difference, and excluded set to 'N'.
                        this.cmdInsereCampos.CommandText = "insert into apoeit_coberturas (apoe_num_proposta, apoeit_sequencial, apoeitcob_is, cob_sequencial, apoeitcob_premio, apoeitcob_franquia, apoeitcob_obs, apoeitcob_excluida, apoeitcob_perc_franquia) values(" +
                            "@apoe_num_proposta, 1, 0, 1, " +
                            string.Format("{0:0.00}", DifPremioLiq).Replace(',', '.') + ", 0, " + cTelveTro.QuotedStr("Arredondamento da diferença de prêmio líquido na importação.") + ", 'N', 0)";
                    }
                    else
                    {
                        // An existing row gets its premium raised by the difference, and a
                        // char(13) line break plus a fixed note appended to its observation.
                        this.cmdInsereCampos.CommandText = "update apoeit_coberturas set apoeitcob_premio = apoeitcob_premio + " +
                            string.Format("{0:0.00}", DifPremioLiq).Replace(',', '.') + ", apoeitcob_obs = @apoeitcob_obs + char(13) + " +
                            cTelveTro.QuotedStr("Arredondamento da diferença de prêmio líquido na importação.") + " where apoe_num_proposta = @apoe_num_proposta and apoeit_sequencial = 1 and cob_sequencial = 1 ";
                    }
                    this.cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", this.apoe_num_proposta);
                    this.cmdInsereCampos.Parameters.AddWithValue("@apoeitcob_obs", apoeitcob_obs);
                    this.cmdInsereCampos.ExecuteNonQuery();
                }
                finally
                {
                    cmdInsereCampos.Dispose();
                }
            }
            catch (Exception z)
            {
                throw z;
            }
            return true;
        }

        /// <summary>
        /// Subclass hook, called from Existe_Proposta only when no commission has moved. The base
        /// version throws, and that rejects the row.
        /// </summary>
        protected virtual bool Trata_Diferenca_Especifica_Seguradora()
        {
            throw new Exception("Reescrever este método no descendente, caso encessário.");
        }

        /// <summary>
        /// Finds the single pending proposal for a file row and checks it against the file. On
        /// success the fields used by Efetiva_Apolice are filled, and the method returns true.
        /// Every rejection is logged and returns false.
        /// </summary>
        private bool Existe_Proposta(DataRow row)
        {
            bool Inconsistente = false;
            // While the queries are built, ErroMsg holds the SQL text, not a message.
            string ErroMsg = "", Nums_Seg = "", Proposta_Obs = "";
            int apoe_num_parcelas = 0;
            DateTime vigencia_desde_wb = DateTime.MinValue;
            // Per-row difference flags are reset here. ExisteDifAdicFrac and ExisteDifDescPerc are
            // reset by Inicializa_variaveis instead.
            ExisteDifPremioTotal = false;
            ExisteDifCustoApolice = false;
            ExisteDifCustoApolice = false;
            DifCustoApolice = 0;
            ExisteDifPercIOF = false;
            ExisteDifPremioLiq = false;
            ExisteDifPremioLiq = false;
            DifPremioLiq = 0;
            diferencaDesconto = false;

            try
            {
                // Opens the per-row connection. The finally below closes it, whatever the result.
                if (conn.State == System.Data.ConnectionState.Closed)
                    conn.Open();
                try
                {
                    // First query: active type-A documents of this insurer, joined to the client
                    // for the CPF or CNPJ. Status is not filtered, so issued proposals and drafts
                    // are found too and are judged further down.
                    ErroMsg = "select apoe_num_proposta, apoe_status, apoe_num_parcelas, apoe_vigencia_desde, " +
                                        "apoe_premio_total_orig, apoe_premio_liquido_orig, apoe_adicfrac_valor_orig, apoe_custo_apolice_orig, " +
                                        "apoe_perc_iof, apoe_desc_perc, apoe_prim_parc_antec, apoe_tipo_apolice, cli_tipo, case when cli_tipo = 'F' then " +
                                        "cli_fis_cpf else cli_jur_cgc end as cpf_cnpj, ae.ramo, ae.apoe_num_apolice from apolices_elem ae, clientes c where ae.cliente = c.cliente " +
                                        "and apoe_tipo_documento = 'A' and apoe_cancelada = 'N' and seguradora in (select seguradora from seguradoras where seg_codigo = " +
                                        cTelveTro.QuotedStr(this._seguradora.Susep) + ") ";

                    Nums_Seg = "";

                    // The number conditions are added only for non-empty numbers. When both are
                    // empty, the query matches every active policy of the insurer, and the count
                    // check decides.
                    if (row["apoe_num_seg"].ToString() != "")
                    {
                        Nums_Seg = " and (";
                        // The stored number is compared through cTelveTro.UIC_Tira_Separadores
                        // applied to the column.
                        Nums_Seg += cTelveTro.UIC_Tira_Separadores("apoe_num_seg") + " = @num_seg";
                    }

                    if (row["apoe_num_seg_old"].ToString() != "")
                    {
                        if (Nums_Seg.Equals(""))
                            Nums_Seg = " and (";
                        else
                            Nums_Seg += " OR ";

                        // The old number is matched against the same column, apoe_num_seg.
                        Nums_Seg += cTelveTro.UIC_Tira_Separadores("apoe_num_seg") + " = @num_seg_old";
                    }

                    if (Nums_Seg != "")
                    {
                        Nums_Seg += " )";
                        ErroMsg += Nums_Seg;
                    }

                    this.daConsultaCampos = new System.Data.SqlClient.SqlDataAdapter(ErroMsg, this.conn);
                    // Both parameters are always added, and the server ignores one that the text
                    // does not use.
                    this.daConsultaCampos.SelectCommand.Parameters.AddWithValue("@num_seg", row["apoe_num_seg"].ToString());
                    this.daConsultaCampos.SelectCommand.Parameters.AddWithValue("@num_seg_old", row["apoe_num_seg_old"].ToString());
                    this.daConsultaCampos.SelectCommand.CommandTimeout = Constantes.CWB.TIMEOUT_SQLCOMMAND;
                    // A table left over from an earlier row is cleared so that Fill does not
                    // append to it.
                    if (this.dsDataset.Tables["ExisteProposta"] != null)
                    {
                        this.dsDataset.Tables["ExisteProposta"].Clear();
                    }
                    this.daConsultaCampos.Fill(this.dsDataset, "ExisteProposta");

                    int xNum_seg = 9;
                    int inicio_num_seg = 0;
                    string numSegBusca = "", numSegOldBusca = "";
                    // The fallbacks run in order: shortened numbers, then CPF or CNPJ with start
                    // date and net premium, then chassis with start date.
                    if (this.dsDataset.Tables["ExisteProposta"].Rows.Count != 1)
                    {
                        // The table is removed, not cleared, so each fallback Fill builds it anew.
                        this.dsDataset.Tables.Remove(this.dsDataset.Tables["ExisteProposta"]);
                        this.daConsultaCampos.Dispose();

                        ErroMsg = "select apoe_num_proposta, apoe_status, apoe_num_parcelas, apoe_vigencia_desde, " +
                                        "apoe_premio_total_orig, apoe_premio_liquido_orig, apoe_adicfrac_valor_orig, apoe_custo_apolice_orig, " +
                                        "apoe_perc_iof, apoe_desc_perc, apoe_prim_parc_antec, apoe_tipo_apolice, cli_tipo, case when cli_tipo = 'F' then " +
                                        "cli_fis_cpf else cli_jur_cgc end as cpf_cnpj, ae.ramo, ae.apoe_num_apolice from apolices_elem ae, clientes c where ae.cliente = c.cliente " +
                                        "and apoe_tipo_documento = 'A' and apoe_cancelada = 'N' and seguradora in (select seguradora from seguradoras where seg_codigo = " +
                                        cTelveTro.QuotedStr(this._seguradora.Susep) + ") ";

                        Nums_Seg = "";
                        if (row["apoe_num_seg"].ToString() != "")
                        {
                            Nums_Seg = " and (";
                            // Numbers shorter than 10 characters are used whole. Longer ones keep
                            // their last 9. For example, "1234567890123" becomes "567890123".
                            if (row["apoe_num_seg"].ToString().Length < 10)
                            {
                                inicio_num_seg = 0;
                                xNum_seg = row["apoe_num_seg"].ToString().Length;
                            }
                            else
                            {
                                xNum_seg = 9;
                                inicio_num_seg = row["apoe_num_seg"].ToString().Length - xNum_seg;
                            }

                            // numSegBusca is the shortened number, while the column side is still
                            // the whole stripped column.
                            numSegBusca = row["apoe_num_seg"].ToString().Substring(inicio_num_seg, xNum_seg);
                            Nums_Seg += cTelveTro.UIC_Tira_Separadores("apoe_num_seg") + " = @num_seg";
                        }

                        if (row["apoe_num_seg_old"].ToString() != "")
                        {
                            if (Nums_Seg == "")
                                Nums_Seg = " and (";
                            else
                                Nums_Seg += " OR ";

                            if (row["apoe_num_seg_old"].ToString().Length < 10)
                            {
                                inicio_num_seg = 0;
                                xNum_seg = row["apoe_num_seg_old"].ToString().Length;
                            }
                            else
                            {
                                xNum_seg = 9;
                                inicio_num_seg = row["apoe_num_seg_old"].ToString().Length - xNum_seg;
                            }

                            numSegOldBusca = row["apoe_num_seg_old"].ToString().Substring(inicio_num_seg, xNum_seg);
                            Nums_Seg += cTelveTro.UIC_Tira_Separadores("apoe_num_seg") + " = @num_seg_old";
                        }

                        if (Nums_Seg != "")
                        {
                            Nums_Seg += " )";
                            ErroMsg += Nums_Seg;
                        }

                        this.daConsultaCampos = new System.Data.SqlClient.SqlDataAdapter(ErroMsg, this.conn);
                        this.daConsultaCampos.SelectCommand.Parameters.AddWithValue("@num_seg", numSegBusca);
                        this.daConsultaCampos.SelectCommand.Parameters.AddWithValue("@num_seg_old", numSegOldBusca);
                        this.daConsultaCampos.SelectCommand.CommandTimeout = Constantes.CWB.TIMEOUT_SQLCOMMAND;
                        this.daConsultaCampos.Fill(this.dsDataset, "ExisteProposta");

                        if (this.dsDataset.Tables["ExisteProposta"].Rows.Count != 1)
                        {
                            this.dsDataset.Tables.Remove(this.dsDataset.Tables["ExisteProposta"]);
                            this.daConsultaCampos.Dispose();

                            // Third query: the same client document, a stored start within one
                            // month of the file date either way, and a stored net premium within
                            // ±25 of the file. For example, file start 15/03 matches stored starts
                            // from 15/02 to 15/04.
                            ErroMsg = "select apoe_num_proposta, apoe_status, apoe_num_parcelas, apoe_vigencia_desde, " +
                                            "apoe_premio_total_orig, apoe_premio_liquido_orig, apoe_adicfrac_valor_orig, apoe_custo_apolice_orig, " +
                                            "apoe_perc_iof, apoe_desc_perc, apoe_prim_parc_antec, apoe_tipo_apolice, cli_tipo, case when cli_tipo = 'F' then " +
                                            "cli_fis_cpf else cli_jur_cgc end as cpf_cnpj, ae.ramo, ae.apoe_num_apolice from apolices_elem ae, clientes c where ae.cliente = c.cliente " +
                                            "and apoe_tipo_documento = 'A' and apoe_cancelada = 'N' and seguradora in (select seguradora from seguradoras where seg_codigo = " +
                                            cTelveTro.QuotedStr(this._seguradora.Susep) + ") and case when cli_tipo = 'F' then cli_fis_cpf else cli_jur_cgc end = " +
                                            "@cpf_cnpj" +
                                            " and    ( " +
                                            "	   (apoe_vigencia_desde <= DateAdd(mm, 1, " + cTelveTro.QuotedStr(DateTime.Parse(row["apoe_vigencia_desde"].ToString()).ToString("yyyy-MM-dd")) + "        )) and " +
                                            "       (apoe_vigencia_desde >= DateAdd(mm, -1, " + cTelveTro.QuotedStr(DateTime.Parse(row["apoe_vigencia_desde"].ToString()).ToString("yyyy-MM-dd")) + "))" +
                                            "  and    ( " +
                                            "	   (apoe_premio_liquido_orig <= " + (double.Parse(row["apoe_idx_premio"].ToString()) + imp_EMISSAO_MARGEM_PREMIO_LIQUIDO).ToString().Replace(',', '.') + "        ) and " +
                                            "       (apoe_premio_liquido_orig >= " + (double.Parse(row["apoe_idx_premio"].ToString()) - imp_EMISSAO_MARGEM_PREMIO_LIQUIDO).ToString().Replace(',', '.') + ")    ) )";

                            this.daConsultaCampos = new System.Data.SqlClient.SqlDataAdapter(ErroMsg, this.conn);
                            this.daConsultaCampos.SelectCommand.Parameters.AddWithValue("@cpf_cnpj", row["cpf_cnpj"].ToString());
                            this.daConsultaCampos.SelectCommand.CommandTimeout = Constantes.CWB.TIMEOUT_SQLCOMMAND;
                            this.daConsultaCampos.Fill(this.dsDataset, "ExisteProposta");

                            // The chassis step runs only for auto rows that have a chassis.
                            if (bool.Parse(row["ramo_auto"].ToString()) && this.dsDataset.Tables["ExisteProposta"].Rows.Count != 1 && !row["chassi"].ToString().Equals(""))
                            {
                                this.dsDataset.Tables.Remove(this.dsDataset.Tables["ExisteProposta"]);
                                this.daConsultaCampos.Dispose();

                                // Fourth query: start within one month, plus a tpl_1 row for the
                                // proposal whose campo_00010 equals the chassis. The client is not
                                // filtered here but is compared after the match.
                                ErroMsg = "select apoe_num_proposta, apoe_status, apoe_num_parcelas, apoe_vigencia_desde, " +
                                                "apoe_premio_total_orig, apoe_premio_liquido_orig, apoe_adicfrac_valor_orig, apoe_custo_apolice_orig, " +
                                                "apoe_perc_iof, apoe_desc_perc, apoe_prim_parc_antec, apoe_tipo_apolice, cli_tipo, case when cli_tipo = 'F' then " +
                                                "cli_fis_cpf else cli_jur_cgc end as cpf_cnpj, ae.ramo, ae.apoe_num_apolice from apolices_elem ae, clientes c where ae.cliente = c.cliente " +
                                                "and apoe_tipo_documento = 'A' and apoe_cancelada = 'N' and seguradora in (select seguradora from seguradoras where seg_codigo = " +
                                                cTelveTro.QuotedStr(this._seguradora.Susep) + ") " +
                                                   "and    ( " +
                                                   "	   (apoe_vigencia_desde <= DateAdd(mm, 1, " + cTelveTro.QuotedStr(DateTime.Parse(row["apoe_vigencia_desde"].ToString()).ToString("yyyy-MM-dd")) + ")) and " +
                                                   "       (apoe_vigencia_desde >= DateAdd(mm, -1, " + cTelveTro.QuotedStr(DateTime.Parse(row["apoe_vigencia_desde"].ToString()).ToString("yyyy-MM-dd")) + "))" +
                                                  "		and 		EXISTS (SELECT 1 FROM tpl_1 t WHERE t.APOE_NUM_PROPOSTA = ae.apoe_num_proposta and campo_00010 = @chassi)    ) ";

                                this.daConsultaCampos = new System.Data.SqlClient.SqlDataAdapter(ErroMsg, this.conn);
                                this.daConsultaCampos.SelectCommand.Parameters.AddWithValue("@chassi", row["chassi"].ToString());
                                try
                                {
                                    this.daConsultaCampos.SelectCommand.CommandTimeout = Constantes.CWB.TIMEOUT_SQLCOMMAND;
                                    this.daConsultaCampos.Fill(this.dsDataset, "ExisteProposta");
                                }
                                finally
                                {
                                    this.daConsultaCampos.Dispose();
                                }
                            }
                        }
                    }

                    // A single row at this point, from whichever query ran last, is the match.
                    if (this.dsDataset.Tables["ExisteProposta"].Rows.Count == 1)
                    {
                        try
                        {
                            // From here on, the fields hold the stored proposal values in place of
                            // the ones parsed from the file.
                            this.apoe_num_proposta = this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_num_proposta"].ToString();

                            if (this.dsDataset.Tables["ExisteProposta"].Rows[0]["cpf_cnpj"] != DBNull.Value)
                                this.cpf_cnpj = this.dsDataset.Tables["ExisteProposta"].Rows[0]["cpf_cnpj"].ToString();
                            else
                                this.cpf_cnpj = "";

                            this.apoe_status = this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_status"].ToString();
                            // A direct cast. apoe_num_parcelas and ramo must be int columns with
                            // no NULL, or matching fails and the catch below logs the proposal as
                            // not found.
                            apoe_num_parcelas = (int)this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_num_parcelas"];
                            vigencia_desde_wb = Convert.ToDateTime(this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_vigencia_desde"]);
                            this.apoe_adicfrac_valor_orig = Math.Round(double.Parse(this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_adicfrac_valor_orig"].ToString()), 2);
                            this.apoe_premio_total_orig = Math.Round(double.Parse(this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_premio_total_orig"].ToString()), 2);
                            // The stored net premium goes into apoe_idx_premio, the same field
                            // that held the file's net premium while parsing.
                            this.apoe_idx_premio = Math.Round(double.Parse(this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_premio_liquido_orig"].ToString()), 2);
                            this.apoe_custo_apolice_orig = Math.Round(double.Parse(this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_custo_apolice_orig"].ToString()), 2);
                            this.perc_iof = Math.Round(double.Parse(this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_perc_iof"].ToString()), 2);
                            this.apoe_desc_perc = Math.Round(double.Parse(this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_desc_perc"].ToString()), 2);
                            // Only "S" counts as true.
                            this.apoe_prim_parc_antec = this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_prim_parc_antec"].ToString().Equals("S");
                            // ramo now holds the proposal's branch, which GerarPremioSubRamo uses.
                            this.ramo = (int)this.dsDataset.Tables["ExisteProposta"].Rows[0]["ramo"];
                            this.apoe_tipo_apolice = this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_tipo_apolice"].ToString();

                            if (this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_num_apolice"] != DBNull.Value)
                                this.apoe_num_apolice = this.dsDataset.Tables["ExisteProposta"].Rows[0]["apoe_num_apolice"].ToString();
                            else
                                this.apoe_num_apolice = "";


                        }
                        finally
                        {
                            // Removed in finally even when a cast throws, so the next row starts
                            // without the table.
                            this.dsDataset.Tables.Remove(this.dsDataset.Tables["ExisteProposta"]);
                        }
                    }
                    else if (this.dsDataset.Tables["ExisteProposta"].Rows.Count > 1)
                    {
                        // With several matches the row is rejected. The message names both file
                        // numbers, and the chassis when there is one.
                        if (row["chassi"].ToString() != "")
                            Proposta_Obs = "Mais de uma Proposta " + this._seguradora.Fantasia + " Nº '" + row["apoe_num_seg"].ToString() + "' ou '" + row["apoe_num_seg_old"].ToString() + "' a ser efetivada, encontrada. " +
                                          " Chassi: " + row["chassi"].ToString();
                        else
                            Proposta_Obs = "Mais de uma Proposta " + this._seguradora.Fantasia + " Nº '" + row["apoe_num_seg"].ToString() + "' ou '" + row["apoe_num_seg_old"].ToString() + "' a ser efetivada, encontrada. ";

                        registrarErro(this.dsDataset, Proposta_Obs, "", row);

                        return false;
                    }
                    else
                    {
                        // With no match, the message uses the current number, or the old one when
                        // the current is empty.
                        if (row["apoe_num_seg"].ToString() != string.Empty)
                            Nums_Seg = row["apoe_num_seg"].ToString();
                        else
                            Nums_Seg = row["apoe_num_seg_old"].ToString();
                        
                        if (row["chassi"].ToString() != "")
                            Proposta_Obs = "Proposta " + this._seguradora.Fantasia + " Nº '" + Nums_Seg + "' a ser efetivada, não foi encontrada." +
                                           " Chassi: " + row["chassi"].ToString();
                        else
                            Proposta_Obs = "Proposta " + this._seguradora.Fantasia + " Nº '" + Nums_Seg + "' a ser efetivada, não foi encontrada.";
                        
                        registrarErro(this.dsDataset, Proposta_Obs, "", row);
                        return false;
                    }

                    // The matched proposal must belong to the same client document. A match by
                    // number with a different CPF/CNPJ is rejected.
                    if (this.cpf_cnpj != row["cpf_cnpj"].ToString())
                    {
                        // The message shows the stored document, not the file's.
                        this.registrarErro(this.dsDataset, "Proposta " + this._seguradora.Fantasia + " Nº '" + row["apoe_num_seg"].ToString() +
                            "' não pertence ao cliente de CPF/CNPJ " + this.cpf_cnpj + ".", "", row);
                        return false;
                    }

                    // Only pending proposals ("P") are issued. A draft ("R") is logged as an
                    // error. Any other status ends with both counters decremented, which cancels
                    // the increment the caller makes for a false return, so an already-issued
                    // policy is not counted as a failure. "D" is also counted as already existing.
                    if (this.apoe_status != "P")
                    {
                        if (this.apoe_status.Equals("R"))
                        {
                            this.registrarErro(this.dsDataset, "Proposta " + this._seguradora.Fantasia + " Nº '" + row["apoe_num_seg"].ToString() + "' é um rascunho no sistema WinBônus.", "", row);
                        }
                        else
                        {
                            if (this.apoe_status.Equals("D"))
                            {
                                // Counted as already existing, on top of the counter offset below.
                                this.QtdEmissoesJaExiste += 1;

                                // Separators are stripped, and the last digits, up to 9, are
                                // compared. Only a real mismatch is reported, as a warning.
                                string apoeNumApolice_WB = this.apoe_num_apolice.Replace("/", "").Replace(".", "").Replace("-", "");
                                if (!apoeNumApolice_WB.Equals("") && !apoeNumApolice_WB.Equals(row["apoe_num_apolice"].ToString()))
                                {
                                    // xNum is at most 9 and at most the file number's length. For
                                    // example, stored "12.345.678-9" strips to "123456789", which
                                    // differs from file "0123456789" as a whole but equals its
                                    // last 9, so no warning is logged.
                                    int xNum = Math.Min(9, row["apoe_num_apolice"].ToString().Length);
                                    if ((apoeNumApolice_WB.Length >= xNum) && (!apoeNumApolice_WB.Substring(apoeNumApolice_WB.Length - xNum, xNum).Equals(row["apoe_num_apolice"].ToString().Substring(row["apoe_num_apolice"].ToString().Length - xNum, xNum))))
                                    {
                                        this.registrarErro(this.dsDataset, "AVISO: Proposta " + this._seguradora.Fantasia + " Nº '" + row["apoe_num_seg"].ToString() + "' já efetivada no sistema WinBônus com o Nº de apólice '" + this.apoe_num_apolice +
                                                                           "'. Atenção: no arquivo de importação foi informado o Nº de apólice '" + row["apoe_num_apolice"].ToString() + "'.", "", row);
                                    }
                                }
                            }
                            this.conttxterro--;
                            this._QtdEmissoesNaoImportadas--;
                        }
                        return false;
                    }

                    // For an "E" policy, a positive parcel count must equal the stored one. A
                    // count of 0 means not informed: the stored count is kept and a warning is
                    // logged once the match succeeds. Other policy types accept only 0 or 1
                    // parcels.
                    if (this.apoe_tipo_apolice.Equals("E"))
                    {
                        // The (int) cast needs the column to hold an int, as
                        // Insere_Apolices_DataTable stores it.
                        if ((int)row["tparc"] > 0)
                        {
                            if (apoe_num_parcelas != (int)row["tparc"])
                            {
                                this.registrarErro(this.dsDataset, "A Proposta " + this._seguradora.Fantasia + " Nº '" + row["apoe_num_seg"].ToString() + "' possui " + apoe_num_parcelas + " parcela(s) no sistema WinBônus, enquanto na proposta importada consta(m) " + row["tparc"].ToString() + " parcela(s).", "", row);
                                return false;
                            }
                        }
                        else
                        {
                            // The row is changed in place, so Efetiva_Apolice later passes the
                            // stored count to GerarDemaisParcelas.
                            row["tparc"] = apoe_num_parcelas;
                            Inconsistente = true;
                        }
                    }
                    else if ((int)row["tparc"] < 0 || (int)row["tparc"] > 1)
                    {
                        // For example, a proposal of another type with 3 parcels in the file is
                        // rejected here.
                        this.registrarErro(this.dsDataset, "A Proposta " + this._seguradora.Fantasia + " Nº '" + row["apoe_num_seg"].ToString() + "' a ser importada possui " + row["tparc"].ToString() + " parcela(s). Apenas propostas não elementares com 0 (zero) ou 1 (uma) parcela serão efetivadas automaticamente.", "", row);
                        return false;
                    }

                    // Tolerância de um mês para a vigência desde
                    if (vigencia_desde_wb.CompareTo(Convert.ToDateTime(row["apoe_vigencia_desde"]).AddMonths(-1)) < 0)
                    {
                        // For example, file start 15/03 with stored start 10/02 is rejected,
                        // because 10/02 is before 15/02 and not after 15/04.
                        if (vigencia_desde_wb.CompareTo(Convert.ToDateTime(row["apoe_vigencia_desde"]).AddMonths(1)) <= 0)
                        {
                            this.registrarErro(this.dsDataset, "A vigência desde (" + vigencia_desde_wb +
                                ") da Proposta " + this._seguradora.Fantasia + " Nº '" + row["apoe_num_seg"].ToString() +
                                "' no sistema Winbônus diverge da vigência desde (" +
                                Convert.ToDateTime(row["apoe_vigencia_desde"]).ToString("dd/MM/yyyy") + ") da proposta importada.", "", row);
                            return false;
                        }
                    }

                    // When commission has been received or paid, insurer-specific adjustments are
                    // skipped and Efetiva_Apolice does not overwrite the premiums.
                    this.RecebeuPagouComiss = this.Recebeu_Pagou_Comiss();

                    if (!this.RecebeuPagouComiss)
                    {
                        // The subclass may change the fields and flags used below. Its base
                        // version throws, and the outer catch turns that into a rejection.
                        this.Trata_Diferenca_Especifica_Seguradora();
                    }

                    // Only one of the two premium checks applies, chosen by the constructor
                    // argument.
                    if (this._validaPremioTotalOuPremioLiq.Equals(Premio.PremioTotal))
                    {
                        // Within ±25 the proposal is accepted, and any exact difference is flagged
                        // for update. For example, stored 1000 and file 1010 is accepted with
                        // ExisteDifPremioTotal = true.
                        if (this.apoe_premio_total_orig >= (double.Parse(row["apoe_premio_total_orig"].ToString()) - imp_EMISSAO_MARGEM_PREMIO_LIQUIDO) && this.apoe_premio_total_orig <= (double.Parse(row["apoe_premio_total_orig"].ToString()) + imp_EMISSAO_MARGEM_PREMIO_LIQUIDO))
                            this.ExisteDifPremioTotal = (this.apoe_premio_total_orig != double.Parse(row["apoe_premio_total_orig"].ToString()));
                        else
                        {
                            this.registrarErro(this.dsDataset, "O prêmio total (" + string.Format("{0:0.00}", this.apoe_premio_total_orig) +
                                                                ") da Proposta " + this._seguradora.Fantasia + " Nº '" + row["apoe_num_seg"].ToString() +
                                                                       "' no sistema Winbônus diverge do prêmio total (" +
                                                                       string.Format("{0:0.00}", row["apoe_premio_total_orig"]) +
                                                                       ") da apólice a ser importada em mais de R$ " +
                                                                       cTelveTro.QuotedStr(imp_EMISSAO_MARGEM_PREMIO_LIQUIDO.ToString()) + ",00.", "", row);
                            return false;
                        }
                    }

                    if (this._validaPremioTotalOuPremioLiq.Equals(Premio.PremioLiquido))
                    {
                        // Within ±25 of the file net premium the proposal is accepted, and an
                        // exact difference sets ExisteDifPremioLiq. For example, stored 1000 and
                        // file 1020 is accepted with the flag set.
                        if (this.apoe_idx_premio >= (double.Parse(row["apoe_idx_premio"].ToString()) - imp_EMISSAO_MARGEM_PREMIO_LIQUIDO) && this.apoe_idx_premio <= (double.Parse(row["apoe_idx_premio"].ToString()) + imp_EMISSAO_MARGEM_PREMIO_LIQUIDO))
                            this.ExisteDifPremioLiq = (this.apoe_idx_premio != double.Parse(row["apoe_idx_premio"].ToString()));

                        else if (this.verificaDiferenca(this.apoe_idx_premio, double.Parse(row["apoe_idx_premio"].ToString()), this.apoe_desc_perc) && this._seguradora.Fantasia.ToUpper().Contains("VELBEREL"))
                        {
                            // Outside the margin, the insurer whose name contains the tested text
                            // gets a second test through verificaDiferenca. On success,
                            // Efetiva_Apolice writes the file premium and a 5% discount.
                            this.ExisteDifPremioLiq = true;
                            this.diferencaDesconto = true;
                            this.apoe_desc_perc = 5;
                        }

                        else
                        {
                            this.registrarErro(this.dsDataset, "O prêmio líquido (" +
                                                                string.Format("{0:0.00}", this.apoe_idx_premio) +
                                                                ") da Proposta " + this._seguradora.Fantasia + " Nº '" +
                                                                       row["apoe_num_seg"].ToString() +
                                                                       "' no sistema Winbônus diverge do prêmio líquido (" +
                                                                       string.Format("{0:0.00}", row["apoe_idx_premio"]) +
                                                                       ") da apólice a ser importada em mais de R$ " +
                                                                       cTelveTro.QuotedStr(imp_EMISSAO_MARGEM_PREMIO_LIQUIDO.ToString()) + ",00.", "", row);
                            return false;
                        }
                    }

                    // The instalment fee has its own ±2.00 tolerance, checked only when commission
                    // has moved and the total is recalculated.
                    if (this.RecebeuPagouComiss && _calcularPremioTotal)
                    {
                        if (this.apoe_adicfrac_valor_orig >= double.Parse(row["apoe_adicfrac_orig"].ToString()) - 2 &&
                           this.apoe_adicfrac_valor_orig <= double.Parse(row["apoe_adicfrac_orig"].ToString()) + 2)
                        {
                            // For example, stored 40.00 and file 41.50 is accepted with
                            // DifAdicFrac = 1.50.
                            this.ExisteDifAdicFrac = (this.apoe_adicfrac_valor_orig != double.Parse(row["apoe_adicfrac_orig"].ToString()));
                            if (this.ExisteDifAdicFrac)
                                this.DifAdicFrac = double.Parse(row["apoe_adicfrac_orig"].ToString()) - this.apoe_adicfrac_valor_orig;
                        }
                        else
                        {
                            this.registrarErro(this.dsDataset, "O adicional de fracionamento (" + string.Format("{0:0.00}", this.apoe_adicfrac_valor_orig) + "') da Proposta " + this._seguradora.Fantasia + " Nº '" + row["apoe_num_seg"].ToString() +
                                                                        "' no sistema Winbônus diverge do adicional de fracionamento (" +
                                                                        string.Format("{0:0.00}", row["apoe_adicfrac_orig"]) +
                                                                        ") da apólice a ser importada em mais de R$ 2,00.", "", row);
                            return false;
                        }
                    }

                    // The detailed differences are taken only when the total premium differs. They
                    // decide which columns Efetiva_Apolice rewrites.
                    if (this.ExisteDifPremioTotal && _calcularPremioTotal)
                    {
                        // The cost difference is the file value minus the stored value. For
                        // example, stored 0 and file 5.00 give 5.00.
                        this.ExisteDifCustoApolice = (this.apoe_custo_apolice_orig != double.Parse(row["apoe_custo_apolice_orig"].ToString()));
                        if (this.ExisteDifCustoApolice)
                            this.DifCustoApolice = double.Parse(row["apoe_custo_apolice_orig"].ToString()) - this.apoe_custo_apolice_orig;

                        // perc_iof in the row is 0 unless Atualiza_Apolices_DataTable ran, so in
                        // that case any non-zero stored percentage counts as a difference.
                        this.ExisteDifPercIOF = (this.perc_iof != double.Parse(row["perc_iof"].ToString()));

                        // Recomputed here from the values, which replaces the result of the net
                        // premium check above.
                        this.ExisteDifPremioLiq = (this.apoe_idx_premio != double.Parse(row["apoe_idx_premio"].ToString()));
                        if (this.ExisteDifPremioLiq)
                            this.DifPremioLiq = double.Parse(row["apoe_idx_premio"].ToString()) - this.apoe_idx_premio;
                    }
                }

                finally
                {
                    if (this.conn.State == System.Data.ConnectionState.Open)
                        this.conn.Close();
                }
                if (Inconsistente)
                {
                    this.registrarErro(this.dsDataset, "AVISO: Nº de Parcelas não informado. Proposta efetivada: mantido o número de parcelas cadastrado previamente no sistema.", "", row);
                }
            }
            catch (Exception z)
            {
                // Any query or parse failure rejects the row instead of stopping the file.
                this.registrarErro(this.dsDataset, "Não foi possível pesquisar a Proposta Nº '" + row["apoe_num_seg"].ToString() + "'.", z.Message, row);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Appends an internal note with the next sequence for the proposal. For example, existing
        /// notes 1 to 3 give 4, and none gives 1. It uses the transaction when one is open.
        /// </summary>
        public bool GerarInterno(string Apolice, string Msg)
        {
            int Seq;
            bool Resultado = false;
            try
            {
                // isnull turns an empty set into 0, so the query returns one row, with 1 for a
                // proposal without notes.
                this.cmdConsultaCampos = new SqlCommand("select 1 + isnull (max (apoe_seq), 0) as maior " +
                                                        "from apolice_elem_interno " + 
                                                        "where apoe_num_proposta = @apoe_num_proposta", this.conn);

                try
                {
                    this.cmdConsultaCampos.Parameters.AddWithValue("@apoe_num_proposta", Apolice);
                    if (this.transacao != null)
                        this.cmdConsultaCampos.Transaction = transacao;

                    this.drConsultaCampos = this.cmdConsultaCampos.ExecuteReader();
                    if (!this.drConsultaCampos.HasRows)
                    {
                        Seq = 1;
                    }
                    else
                    {
                        this.drConsultaCampos.Read();
                        // The cast needs the expression to come back as an int.
                        Seq = (int)this.drConsultaCampos["maior"];
                    }
                }
                finally
                {
                    this.fecharDataObjects(this.drConsultaCampos, this.cmdConsultaCampos);
                }

                // Seq is placed into the text as a number, while the other values are parameters.
                this.cmdInsereCampos = new SqlCommand("insert into apolice_elem_interno (" +
                                                     "apoe_num_proposta, apoe_seq, int_usuario, int_data, int_obsinterno, int_log_sistema) " +
                                                     "select " +
                                                     "@apoe_num_proposta, " +
                                                     Seq + ", " +
                                                     "@int_usuario, " +
                                                     "getdate (), " +
                                                     "@int_obsinterno, " +
                                                     cTelveTro.QuotedStr(Constantes.CWB.SIM), this.conn);

                try
                {
                    this.cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", Apolice);
                    this.cmdInsereCampos.Parameters.AddWithValue("@int_usuario", this._usuario);
                    this.cmdInsereCampos.Parameters.AddWithValue("@int_obsinterno", Msg);
                    if (this.transacao != null)
                        this.cmdInsereCampos.Transaction = transacao;

                    this.cmdInsereCampos.ExecuteNonQuery();
                }
                finally
                {
                    cmdInsereCampos.Dispose();
                }
            }
            catch (Exception z)
            {
                throw z;
            }
            Resultado = true;
            return Resultado;
        }

        /// <summary>
        /// Checks whether the file premium equals the stored premium less the fixed discount
        /// percentage, within the margin, and only when the file value is lower and no discount is
        /// stored. Example with premiumJaImportado 1000 and a constant p: the target is 1000 − 10p,
        /// and any file value within ±25 of it returns true.
        /// </summary>
        public bool verificaDiferenca(double premioJaImportado, double premioNaEmissao, double desconto)
        {

            double vlrParaUsuario     = premioJaImportado - ((premioJaImportado / 100) * Constantes.CWB.CONST_DESC_PORTO_SEGUROS_CC);

            if ((premioNaEmissao < premioJaImportado && desconto == 0)){              
                // Together, the two tests mean |file − target| ≤ 25. For example, with a target of
                // 950, file values from 925 to 975 return true.
                if ((premioNaEmissao + imp_EMISSAO_MARGEM_PREMIO_LIQUIDO >= vlrParaUsuario && premioNaEmissao - imp_EMISSAO_MARGEM_PREMIO_LIQUIDO <= vlrParaUsuario))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True when the proposal has any settled ("P") entry in lancamentos or lancamentos_prod.
        /// It closes the connection before returning.
        /// </summary>
        private bool Recebeu_Pagou_Comiss()
        {
            bool RecebeuPagouComiss = false;

            try
            {
                if (this.conn.State == ConnectionState.Closed)
                    this.conn.Open();

                try
                {
                    // The union removes duplicates, and only whether any row exists matters.
                    this.cmdConsultaCampos = new SqlCommand("select 1 from lancamentos where apoe_num_proposta = @apoe_num_proposta and lan_status = 'P' " +
                        "union select 1 from lancamentos_prod where apoe_num_proposta = @apoe_num_proposta and lanprod_status = 'P' ", this.conn);

                    try
                    {
                        this.cmdConsultaCampos.Parameters.AddWithValue("@apoe_num_proposta", this.apoe_num_proposta);
                        this.drConsultaCampos = this.cmdConsultaCampos.ExecuteReader();
                        // The early return still passes through both finally blocks, so the reader
                        // and the connection are closed.
                        if (!this.drConsultaCampos.HasRows)
                            return RecebeuPagouComiss;
                        else
                            RecebeuPagouComiss = true;
                    }
                    finally
                    {
                        this.fecharDataObjects(this.drConsultaCampos, this.cmdConsultaCampos);
                    }
                }
                finally
                {
                    if (conn.State == ConnectionState.Open)
                        this.conn.Close();
                }
            }
            catch
            {
                throw;
            }
            return RecebeuPagouComiss;
        }

        /// <summary>
        /// Rewrites the due date, amount and net premium of each stored parcel whose number matches
        /// a file parcel of the same internal code. Parcels absent from the file are left
        /// unchanged.
        /// </summary>
        private void GerarDemaisParcelas(string Apolice, byte NumParcelas, string CodigoInterno)
        {
            try
            {
                if (this.conn.State == ConnectionState.Closed)
                    this.conn.Open();

                // Scans every parcel parsed from the current file, and the internal code picks the
                // ones of this policy.
                foreach (DataRow row in this.dsDataset.Tables["dtParcelas"].Rows)
                {
                    if (CodigoInterno == row["proposta_porto_codigo_interno"].ToString())
                    {
                        // Only existing parcels are updated. A file parcel whose number the
                        // database lacks changes nothing.
                        this.cmdInsereCampos = new SqlCommand("update apolice_elem_parcelas set " +
                                                             "apoepar_dt_vencimento = @DtParcela , " +
                                                             "apoepar_valor = @ValorParcela , " +
                                                             "apoepar_premio_liq = @apoepar_premio_liq " +
                                                             "where apoe_num_proposta = @apoe_num_proposta and apoepar_num_parcela = @NumParcela ", this.conn);
                        try
                        {
                            this.cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", this.apoe_num_proposta);
                            this.cmdInsereCampos.Parameters.AddWithValue("@NumParcela", row["apoepar_num_parcela"]);
                            this.cmdInsereCampos.Parameters.AddWithValue("@DtParcela", row["apoepar_dt_vencimento"]);

                            this.cmdInsereCampos.Parameters.AddWithValue("@ValorParcela", row["apoepar_valor"]);
                            this.cmdInsereCampos.Parameters.AddWithValue("@apoepar_premio_liq", row["apoepar_premio_liquido_orig"]);

                            // Runs inside the policy transaction.
                            this.cmdInsereCampos.Transaction = this.transacao;

                            this.cmdInsereCampos.ExecuteNonQuery();
                        }
                        finally
                        {
                            this.cmdInsereCampos.Dispose();
                        }
                    }
                }

            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the sub-branch premiums from scratch: the rows are deleted, then each
        /// sub-branch's coverage premiums are summed and multiplied by (1 − discount/100). For
        /// example, a 5% discount gives a factor of 0.95.
        /// </summary>
        private void GerarPremioSubRamo(string Apolice, int Ramo)
        {
            try
            {
                cTelveTro.alterarConfguracoesRegionais("dd/MM/yyyy", ",", "/", ".");
            }
            catch
            {
                throw new Exception("Erro ao alterar as Configuracoes Regionais");
            }

            // Formatted under forced settings and then given a dot, because the factor is placed
            // into the SQL as a literal.
            string Desconto = string.Format("{0:0.00}", (1 - (this.apoe_desc_perc / 100))).Replace(',', '.');

            try
            {
                cTelveTro.restaurarConfiguracoesRegionais();
            }
            catch
            {
                throw new Exception("Erro ao alterar as Configuracoes Regionais");
            }

            try
            {
                if (this.conn.State == ConnectionState.Closed)
                    this.conn.Open();

                string sqlAux = "";
                // Delete and insert run as one batch in the policy transaction, so after a
                // rollback the old rows remain.
                sqlAux = "delete from apoe_premio_subramo where apoe_num_proposta = @NumApolice ";
                sqlAux += "insert into apoe_premio_subramo ( apoe_num_proposta, ramo, sub_ramo, apoepremio_premio ) ";
                // For example, coverages of one sub-branch with premiums 600 and 400 and a 5%
                // discount give 1000 × 0.95 = 950.
                sqlAux += "select ac.apoe_num_proposta, rc.ramo, rc.sub_ramo, " +
                        "      ( sum(ac.apoeitcob_premio) * " + Desconto + " ) as premio from ramos_coberturas rc, apoeit_coberturas ac where " +
                        "	   (ac.apoe_num_proposta = @NumApolice) and " +
                        "	   (rc.ramo = @Ramo) and " +
                        "       (ac.cob_sequencial = rc.cob_sequencial) group by ac.apoe_num_proposta, rc.ramo, rc.sub_ramo order by ac.apoe_num_proposta, rc.ramo, rc.sub_ramo ";

                this.cmdInsereCampos = new SqlCommand(sqlAux, this.conn);
                try
                {
                    this.cmdInsereCampos.Parameters.AddWithValue("@NumApolice", Apolice);
                    this.cmdInsereCampos.Parameters.AddWithValue("@Ramo", Ramo);
                    this.cmdInsereCampos.Transaction = this.transacao;

                    this.cmdInsereCampos.ExecuteNonQuery();
                }
                finally
                {
                    this.cmdInsereCampos.Dispose();
                }
            }
            catch
            {
                throw;
            }
        }
        #endregion

        /// <summary>
        /// Subclass hook for digital file names. It must fill the document number, type and policy
        /// or endorsement numbers that ProcuraDocumento reads, and return false for a name it does
        /// not accept.
        /// </summary>
        protected virtual bool Valida_Nomenclatura_ArquivoApoliceDigital(string NomeArq)
        {
            throw new Exception("Reescrever método no ancestral.");
        }

        //EDIWEB
        protected bool Valida_Nomenclatura_ArquivoApoliceDigital_EDIWEB(string NomeArq)
        {
            // Splits the name at underscores. Part 2 must equal the insurer code, part 4 is the
            // policy number and part 5 the endorsement number. For example, with code "S",
            // "C_S_T_123_7_x.pdf" gives type "E" and number "7", while part 5 "0" keeps type "A"
            // and number "123".
            string prefixo = "";
            // A marker found at position 0 counts as absent, since the test is <= 0.
            if (NomeArq.IndexOf(Constantes.CWB.vTIPO_DOCUMENTO_APOLICE_EDIWEB) <= 0 && NomeArq.IndexOf(Constantes.CWB.vTIPO_DOCUMENTO_APOLICE_COM_HIFEN_EDIWEB) <= 0)
            {
                return false;
            }

            int indiceBuscaUnderline = 0, indiceInicioBuscaUnderline = 0, registroBuscaUnderline = 0;
            // The loop ends when no underscore follows the current position. A part is read only
            // when an underscore follows it.
            while (NomeArq.IndexOf("_", indiceBuscaUnderline) > 0)
            {
                //encontrar a posicao filtrando caracteres underline
                indiceBuscaUnderline = NomeArq.IndexOf("_", indiceBuscaUnderline);

                registroBuscaUnderline++;
                if (registroBuscaUnderline == 1)
                {
                    //CONSULTA
                    NomeArq.Substring(0, indiceBuscaUnderline);
                }
                else if (registroBuscaUnderline == 2)
                {
                    //SUSEP
                    prefixo = NomeArq.Substring(indiceInicioBuscaUnderline, indiceBuscaUnderline - indiceInicioBuscaUnderline);

                    // Any other code rejects the file at once, and the later parts are not read.
                    if(prefixo != this._seguradora.Susep)
                    {
                        return false;
                    }
                }
                else if (registroBuscaUnderline == 3)
                {
                    //CODIGO TIPO IMPORTACAO EDIWEB
                    NomeArq.Substring(indiceInicioBuscaUnderline, indiceBuscaUnderline - indiceInicioBuscaUnderline);
                }
                else if (registroBuscaUnderline == 4)
                {
                    this.apoe_num_documento_apolice = NomeArq.Substring(indiceInicioBuscaUnderline, indiceBuscaUnderline - indiceInicioBuscaUnderline);
                    this.apoe_num_documento = this.apoe_num_documento_apolice;
                    this.apoe_tipo_documento = "A";
                }
                else if (registroBuscaUnderline == 5)
                {
                    this.apoe_num_documento_endosso = NomeArq.Substring(indiceInicioBuscaUnderline, indiceBuscaUnderline - indiceInicioBuscaUnderline);

                    int numerico = 0;
                    // A non-numeric part parses as 0 and keeps the document as a policy.
                    int.TryParse(this.apoe_num_documento_endosso, out numerico);

                    if (numerico != 0)
                    {
                        // For this prefix, part 5 never makes an endorsement, so the file stays a
                        // policy document.
                        if (prefixo != "6238")
                        {
                            this.apoe_num_documento = this.apoe_num_documento_endosso;
                            this.apoe_tipo_documento = "E";
                        }
                    }
                }
                // The search restarts one character after the underscore, which is also where the
                // next part begins.
                indiceBuscaUnderline++;
                indiceInicioBuscaUnderline = indiceBuscaUnderline;
            }

            return true;
        }

        /// <summary>
        /// Counts active documents of the insurer and type whose number matches in its last
        /// ArgTamBusca characters, after separators are stripped. Issued status compares the policy
        /// number, and any other status compares the proposal number. The rows stay in
        /// "ExisteDocumento" for the caller.
        /// </summary>
        private int Quantos_Documentos_Tamanho(int ArgTamBusca, string ArgStatus, string numero_documento)
        {
            string Campo;
            int iqtd = 0;

            try
            {
                // The insurer subquery is left open, so that the second code can be added with
                // "or" before it is closed.
                string comandoSql = "select apoe_num_proposta, apoe_tipo_documento from apolices_elem ae where  apoe_cancelada = 'N' and " +
                                    "seguradora in (select seguradora from seguradoras where seg_codigo = " +
                                    cTelveTro.QuotedStr(this._seguradora.Susep);

                // This insurer also matches documents registered under the second code.
                if (this._seguradora.Susep == Constantes.CWB.imp_SEG_COD_SUSEP_VELBEREL)
                {
                    comandoSql += "or seg_codigo =" + cTelveTro.QuotedStr(Constantes.CWB.imp_SEG_COD_SUSEP_ITAU);
                }
                comandoSql += ") and  apoe_tipo_documento = @apoe_tipo_documento and ";

                if (ArgStatus.Equals("D"))
                {
                    Campo = "apoe_num_apolice";
                }
                else
                {
                    Campo = "apoe_num_seg";
                }

                // right(..., n) with n = 40 compares whole numbers up to 40 characters, and n = 6
                // compares the last 6. For example, stored "0001234567" and file "234567" match at
                // 6 but not at 40.
                comandoSql = comandoSql + " right(" + cTelveTro.UIC_Tira_Separadores(Campo) + ", "
                        + ArgTamBusca.ToString() + ") =  right(" +
                        cTelveTro.UIC_Tira_Separadores("@numero_documento") + ", "
                        + ArgTamBusca.ToString() + ") ";

                // An endorsement must also belong to an issued policy whose number matches the one
                // taken from the file name.
                if (this.apoe_tipo_documento.Equals("E"))
                {
                    comandoSql = comandoSql + " and apoe_num_proposta_orig in (select apoe_num_proposta from apolices_elem ae2 " +
                                " where apoe_status = 'D' and seguradora in (select seguradora from seguradoras where seg_codigo = " +
                                cTelveTro.QuotedStr(this._seguradora.Susep) + ") and right(" + cTelveTro.UIC_Tira_Separadores("apoe_num_apolice") +
                                ", " + ArgTamBusca.ToString() + ") = right(" +
                                cTelveTro.UIC_Tira_Separadores("@apoe_num_documento_apolice") + ", "
                                + ArgTamBusca.ToString() + ")) ";
                }

                // The numbers are bound as parameters and never enter the SQL text.
                System.Data.SqlClient.SqlDataAdapter cmdSql = new System.Data.SqlClient.SqlDataAdapter(comandoSql, this.conn);
                cmdSql.SelectCommand.Parameters.AddWithValue("@apoe_tipo_documento", apoe_tipo_documento);
                cmdSql.SelectCommand.Parameters.AddWithValue("@numero_documento", numero_documento);
                cmdSql.SelectCommand.Parameters.AddWithValue("@apoe_num_documento_apolice", this.apoe_num_documento_apolice);
                try
                {
                    if (this.dsDataset.Tables["ExisteDocumento"] != null)
                    {
                        this.dsDataset.Tables["ExisteDocumento"].Clear();
                    }

                    cmdSql.Fill(this.dsDataset, "ExisteDocumento");
                    // Read back as "Existedocumento". The DataSet finds the table without regard
                    // to case when only one name matches.
                    iqtd = this.dsDataset.Tables["Existedocumento"].Rows.Count;

                    // When nothing matches, it retries once with an adjusted number. Short numbers
                    // are left-padded to 6 digits. For that insurer, 7 characters keep the last 6
                    // and longer ones keep the last 7. For example, "123" becomes "000123". Every
                    // retry shortens or pads the number toward 6 characters, so the recursion
                    // ends.
                    if (iqtd == 0)
                    {
                        if ((numero_documento.Length < 6) || (numero_documento.Length == 7 && this._seguradora.Susep == Constantes.CWB.imp_SEG_COD_SUSEP_ALLIANZ) || (numero_documento.Length > 7 && this._seguradora.Susep == Constantes.CWB.imp_SEG_COD_SUSEP_ALLIANZ))
                        {
                            string num_doc = numero_documento;

                            if (numero_documento.Length < 6)
                            {
                                while (num_doc.Length < 6)
                                    num_doc = "0" + num_doc;
                            }

                            if (numero_documento.Length == 7)
                            {
                                num_doc = numero_documento.Substring(numero_documento.Length - 6);
                            }

                            if (numero_documento.Length > 7)
                            {
                                num_doc = numero_documento.Substring(numero_documento.Length - 7);
                            }

                            // The retry clears and fills "ExisteDocumento" again, so the caller
                            // reads the rows of the last query.
                            iqtd = Quantos_Documentos_Tamanho(ArgTamBusca, ArgStatus, num_doc);
                        }
                    }
                }
                finally
                {
                    cmdSql.Dispose();
                }
            }
            catch
            {
                throw;
            }

            return iqtd;
        }

        /// <summary>
        /// Resolves the proposal for a digital document: first by the whole number (40 characters),
        /// then by the last 6. It also rejects a file that is already attached. It returns true
        /// only when exactly one document matches and no attachment with this file name exists.
        /// </summary>
        private bool ProcuraDocumento(string numero_documento, string ArgStatus)
        {
            string ErroMsg;
            int iqtd;
            bool Result = false;

            try
            {
                if (this.conn.State == ConnectionState.Closed)
                    this.conn.Open();

                try
                {
                    iqtd = Quantos_Documentos_Tamanho(40, ArgStatus, numero_documento);

                    if (iqtd != 1)
                    {
                        iqtd = Quantos_Documentos_Tamanho(6, ArgStatus, numero_documento);
                    }

                    try
                    {
                        if (iqtd == 1)
                        {
                            // The proposal found becomes apoe_num_proposta, which
                            // Anexar_Apolices_Digitais writes.
                            this.apoe_num_proposta = this.dsDataset.Tables["ExisteDocumento"].Rows[0]["apoe_num_proposta"].ToString();
                        }
                        else
                        {
                            if (ArgStatus.Equals("D"))
                            {
                                ErroMsg = "Documento de ";
                            }
                            else if (ArgStatus.Equals("P"))
                            {
                                ErroMsg = "Proposta de ";
                            }
                            else
                            {
                                // Any status other than "D" or "P" gives a placeholder text in the
                                // message.
                                ErroMsg = "??? (Status) de ";
                            }
                            if (this.apoe_tipo_documento.Equals("A"))
                            {
                                ErroMsg = ErroMsg + "Apólice ";
                            }
                            else
                            {
                                ErroMsg = ErroMsg + "Endosso ";
                            }
                            ErroMsg = ErroMsg + this._seguradora.Fantasia + " Nº " + numero_documento;

                            if (this.apoe_tipo_documento.Equals("E"))
                            {
                                // Endorsement messages also name the policy taken from the file.
                                ErroMsg = ErroMsg + " da Apólice Nº " + this.apoe_num_documento_apolice + " ";
                            }
                            if (iqtd > 1)
                            {
                                ErroMsg = ErroMsg + " encontrado mais de 1 registro.";
                            }
                            else
                            {
                                ErroMsg = ErroMsg + " não foi encontrado.";
                            }
                            // Uses the digital layout of registrarErro, since the flag is set for
                            // this phase.
                            this.registrarErro(this.dsDataset, ErroMsg);

                            return false;
                        }
                    }
                    finally
                    {
                        // Removed whatever the outcome, so the next document query builds the
                        // table anew.
                        this.dsDataset.Tables.Remove(this.dsDataset.Tables["ExisteDocumento"]);
                    }

                    string sqlAux = "";
                    string nomeArqSemExtencaoPdfTxt = "";

                    //VERIFICA SE O ARQUIVO FOI BAIXADO AUTOMATICAMENTE
                    if (codigoEDIWEB.Count > 0)
                    {
                        // For an automatic EDIWEB download, any earlier attachment whose original
                        // path contains the same prefix counts as already attached.
                        int pos = Path.GetFileName(this.nome_arquivo).IndexOf("_consulta-apolices_", 0);

                        if (pos > 0)
                        {
                            // The prefix is everything before the marker. For example,
                            // "12_x_consulta-apolices_y.pdf" gives "12_x", and a marker at
                            // position 0 is ignored.
                            nomeArqSemExtencaoPdfTxt = Path.GetFileName(this.nome_arquivo).Substring(0, pos);

                            sqlAux = " OR CHARINDEX(@prefixoArquivo, dae_caminho_original) > 0 ";
                        }
                    }

                    //VERIFICA SE O ARQUIVO NÃO FOI MOVIDO
                    string ComandoSql = "select 1 from apolices_elem ae where  apoe_num_proposta = @apoe_num_proposta" +
                        " and  EXISTS ( " +
                        " SELECT 1 FROM DOCUMENTOS_APOLICES_ELEM DAE WHERE  DAE.APOE_NUM_PROPOSTA =  AE.APOE_NUM_PROPOSTA AND " +
                        " ( DAE_CAMINHO_ORIGINAL LIKE @nomeArquivo " + sqlAux + " ) ) ";    // sufixo atua no modo Cloud MELDAREL


                    System.Data.SqlClient.SqlDataAdapter cmdSql = new System.Data.SqlClient.SqlDataAdapter(ComandoSql, this.conn);
                    // The pattern "%\" plus the name matches any stored path that ends with a
                    // backslash and this file name.
                    cmdSql.SelectCommand.Parameters.AddWithValue("@nomeArquivo", "%\\" + Path.GetFileName(this.nome_arquivo));
                    cmdSql.SelectCommand.Parameters.AddWithValue("@apoe_num_proposta", this.apoe_num_proposta);
                    if (sqlAux != "")
                    {
                        cmdSql.SelectCommand.Parameters.AddWithValue("@prefixoArquivo", nomeArqSemExtencaoPdfTxt);
                    }

                    try
                    {
                        cmdSql.Fill(this.dsDataset, "ExisteAnexo");

                        try
                        {

                            // An already attached file is moved to IMPORTADAS, and both counters
                            // are decremented. The caller's increment for false then cancels out,
                            // so it is not reported as an error.
                            if (this.dsDataset.Tables["ExisteAnexo"].Rows.Count == 1)
                            {
                                this.conttxterro_apo_digital--;
                                this._QtdEmissoesDigitaisNaoImportadas--;

                                try
                                {
                                    cTelveTro.moverOuExcluirArquivoDeImportacaoParaSubpastaIMPORTADAS(this.nome_arquivo);
                             
                                }
                                catch (Exception)
                                {
                                    // If the move fails, the decrement is undone, and the
                                    // exception goes to the caller's catch.
                                    this.conttxterro_apo_digital++;
                                    this._QtdEmissoesDigitaisNaoImportadas++;
                                    throw;
                                }

                                return false;
                            }
                        }
                        finally
                        {
                            this.dsDataset.Tables.Remove(this.dsDataset.Tables["ExisteAnexo"]);
                        }
                    }
                    finally
                    {
                        cmdSql.Dispose();
                    }
                }
                finally
                {
                    if (this.conn.State == ConnectionState.Open)
                        this.conn.Close();
                }
            }
            catch
            {
                throw;
            }


            // Reached only when exactly one document matched and no attachment exists for this
            // file.
            Result = true;

            return Result;
        }

        #region Fecha os DataSets do WinBônus
        /// <summary>
        /// Subclass hook. It is called in the file loop's finally, and a second time when the file
        /// is moved.
        /// </summary>
        protected virtual string fecharArquivo()
        {
            throw new Exception("O método fecharArquivo deve ser reescrito na classe descendente.");
        }

        /// <summary>
        /// Closes the reader before disposing it. Null arguments are ignored.
        /// </summary>
        public void fecharDataObjects(SqlDataReader dr, SqlCommand cmd = null)
        {
            if (dr != null && !dr.IsClosed)
                dr.Close();
            if (dr != null)
                dr.Dispose();
            if (cmd != null)
                cmd.Dispose();
        }

        #endregion



        /// <summary>
        /// Builds the Crystal error report from dsDataset. The logos are loaded into the dataset
        /// first, and the parameters come from the run counters.
        /// </summary>
        public ReportDocument visualizarRelatorioErros(string versao, string razaoSocialCorretora, string pathAplicaoWinbous, string relPath = "")
        {
            // Carrega os logotipos da Seguradora e Corretora
            Meldarel.Lib.Logo.CLogo lgComandoLogoSeg = new CLogo(this._connectionString, pathAplicaoWinbous, this._applicationType);
            // Logos are loaded into dsDataset itself, so the report reads them from the same data
            // source as the errors.
            lgComandoLogoSeg.carregaLogosNoRelatorio(this.dsDataset);

            ReportDocument objReport = new ReportDocument();

            // A non-blank relPath overrides both default locations.
            if (relPath.Trim() == "")
            {
                if (this._applicationType == "W")
                {
                    // The web path resolves the report under the application root through the
                    // current HTTP request, so it needs a request context.
                    objReport.Load(HttpContext.Current.Server.MapPath("~/rImportaEmissoesErros.rpt"));
                }
                else if (this._applicationType == "F")
                {
                    // "bin\Debug" has 9 characters. When run from the debug folder, the report is
                    // loaded from the project folder above it.
                    if (Application.StartupPath.Substring(Application.StartupPath.Length - 9) == "bin\\Debug")
                        objReport.Load(Application.StartupPath.Substring(0, Application.StartupPath.Length - 9) + "rImportaEmissoesErros.rpt");
                    else
                        objReport.Load(Application.StartupPath + "\\rImportaEmissoesErros.rpt");
                }
            }
            else
            {
                objReport.Load(relPath);
            }

            // Keeps the report from storing the data with the report file.
            objReport.ReportOptions.EnableSaveDataWithReport = false;
            objReport.SetDataSource(dsDataset);

            objReport.SetParameterValue("seg_codigo", this._seguradora.Susep);


            // Some insurer codes have no name of their own and borrow the name of a related
            // insurer. Any other missing name is notified, and the code is shown instead.
            if (this._seguradora.Fantasia == null)
            {
                if (this._seguradora.Susep == Constantes.CWB.imp_SEG_COD_SUSEP_INDIANA || this._seguradora.Susep == Constantes.CWB.imp_SEG_COD_SUSEP_ALIRO)
                {
                    // The borrowed name is written into _seguradora, so later messages of this
                    // instance use it too.
                    CSeguradora segCons = new CSeguradora(this._connectionString, Constantes.CWB.imp_SEG_COD_SUSEP_LIBERTY, null);
                    segCons.consultar();
                    _seguradora.Fantasia = segCons.Fantasia;
                }
                else if (this._seguradora.Susep == Constantes.CWB.imp_SEG_COD_SUSEP_ITAU)
                {
                    CSeguradora segCons = new CSeguradora(this._connectionString, Constantes.CWB.imp_SEG_COD_SUSEP_VELBEREL, null);
                    segCons.consultar();
                    _seguradora.Fantasia = segCons.Fantasia;
                }
                else
                {
                    try
                    {
                        CControles controle = new CControles(this._connectionString);
                        cTelveTro.notificarDBA(
                            "", "Importação de Emissão - Erro ",
                            "\n<BR />" + "Seguradora: (" + this._seguradora.Susep + ").\n<BR />" + "Corretora: " +
                            controle.getFantasia() + "\n<BR />" +
                            "CNPJ/CPF corretora: " + controle.Cnpj_cpf + "\n<BR />" +
                            " \n<BR />Erro : Seguradora não cadastrada\n<BR />",
                            Constantes.CWB.EMAIL_WINBONUS, "", "", cTelveTro.getCaminhoAplicacaoWINBONUS(true), cTelveTro.Aplicativo.Emissao, this.EhCloudMELDAREL, false, "", null, false, "", true
                        );
                    }
                    catch
                    {

                    }
                }
            }

            if (this._seguradora.Fantasia != null)
            {
                objReport.SetParameterValue("seg_fantasia", this._seguradora.Fantasia);
            }
            else
            {
                objReport.SetParameterValue("seg_fantasia", this._seguradora.Susep);
            }


            objReport.SetParameterValue("usuario", this.Usuario);
            objReport.SetParameterValue("versao", versao);
            objReport.SetParameterValue("RazaoSocialCorretora", razaoSocialCorretora);
            // The total is QtdEmissoesNaoImportadas after all the decrements that cancel
            // already-issued rows.
            objReport.SetParameterValue("total_erros_avisos", this.QtdEmissoesNaoImportadas);
            objReport.SetParameterValue("total_apolices_digitais_lidas", this.QtdEmissoesDigitaisLidas);
            objReport.SetParameterValue("total_apolices_digitais_importadas", this.QtdEmissoesDigitaisImportadas);

            objReport.SetParameterValue("total_apolices_digitais_nao_importadas", this.QtdEmissoesDigitaisNaoImportadas);

            return objReport;        
        }


        // EDIWEB
        public bool ImportarSomenteApolicesDigitaisEdiweb(string caminhoImportacao, string subpastaSeguradoraPathEDIWEB = "")
        {
            try
            {
                // Same sequence as Importar without the folder checks. Whether issuance files are
                // skipped depends on the automatic-download-only flag, which this method does not
                // set.
                this._caminhoImportacao = cTelveTro.protegerSqlInjection(caminhoImportacao, "");
                this._subpastaSeguradoraPathEDIWEB = subpastaSeguradoraPathEDIWEB;

                try
                {
                    cTelveTro.alterarConfguracoesRegionais("dd/MM/yyyy", ",", "/", ".");

                    if (this._applicationType == "F") Cursor.Current = Cursors.WaitCursor;

                    converterArquivos();
                    importarArquivos();
                }
                finally
                {
                    cTelveTro.restaurarConfiguracoesRegionais();

                    if (this._applicationType == "F") Cursor.Current = Cursors.Default;
                }
            }
            catch (Exception e)
            {
                throw new Exception("Não foi possível realizar a importação de apólices. Erro: " + e.Message);
            }

            return true;
        }

        // EDIWEB
        public bool Ignora_Nomenclatura_ArquivosDigitaisEDIWEB(string NomeArq)
        {
            // Any listed marker, at any position including 0, ignores the file: the read and
            // not-imported digital counters each drop by one, and false is returned.
            if (NomeArq.IndexOf(Constantes.CWB.vTIPO_DOCUMENTO_APOLICE_EDIWEB) > -1 ||
                NomeArq.IndexOf(Constantes.CWB.vTIPO_DOCUMENTO_APOLICE_COM_HIFEN_EDIWEB) > -1 ||
                NomeArq.IndexOf(Constantes.CWB.vTIPO_DOCUMENTO_EXTRATO_COMISSOES_EDIWEB) > -1 ||
                NomeArq.IndexOf(Constantes.CWB.vTIPO_DOCUMENTO_EXTRATO_COMISSOES_2_EDIWEB) > -1 ||
                NomeArq.IndexOf(Constantes.CWB.vTIPO_DOCUMENTO_PARCELAS_PENDENTES_EDIWEB) > -1 ||
                NomeArq.IndexOf(Constantes.CWB.vTIPO_DOCUMENTO_DOCUMENTOS_EMITIDOS_EDIWEB) > -1 ||
                NomeArq.IndexOf(Constantes.CWB.vTIPO_DOCUMENTO_RENOV_APOLICES_EDIWEB) > -1 ||
                NomeArq.IndexOf(Constantes.CWB.vTIPO_DOCUMENTO_CRITICADOS_EDIWEB) > -1)
            {
                _QtdEmissoesDigitaisLidas--;
                _QtdEmissoesDigitaisNaoImportadas--;
                return false;
            }

            // True means the name contains none of the markers.
            return true;
        }
    }
}
