/*
 * Holds the settings and the per-proposal working state for importing insurance proposal files,
 * and starts an import run. The constructors record the connection string, insurer, line, file
 * masks and behaviour flags, and the second constructor also turns on search by file extension.
 * Importar checks the folder, broker and branch, then reads the auto line code from the ramos
 * table and runs a fixed series of default-coverage checks. It then switches the regional number
 * and date formats, works out the second folder and mask when cloud mode is on, and hands off to
 * ProcuraArquivos. The many protected fields are mutable scratch state for the proposal being
 * read, and Importar does not reset them between runs.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Windows.Forms;
using System.Collections.Generic;

using Meldarel.Lib.Constantes;

using Meldarel.Lib;

namespace ImportacaoProposta
{
    public partial class ImportacaoProposta
    {
        #region Constants
        private const string CONST_FLD_SEGURADORA = "seguradora";
        /// <summary>
        /// Kept as a string, not a number, so it can be spliced straight into text.
        /// </summary>
        private const string TAM_COD_TAB = "10";
        /// <summary>
        /// Sub-line codes passed to Checa_Coberturas_Padrao in Importar: 31 goes with coverages 1,
        /// 331–333 and 341, 53 with 334–335, and 81 with 336–337.
        /// </summary>
        private const string sub_ramo_31 = "31";
        private const string sub_ramo_53 = "53";
        private const string sub_ramo_81 = "81";

        /// <summary>
        /// Partial phrases rather than whole messages: a proposal-already-imported ending, a
        /// duplicate-chassis word, and a not-informed phrase.
        /// </summary>
        private const string CONST_AVISO_PROPOSTA_JA_IMPORTADA = "já foi importada.";
        private const string CONST_AVISO_CHASSI_DUPLICADO = "Chassi";
        private const string CONST_AVISO_NAO_INFORMADO = "não informado";
        /// <summary>
        /// Plain wrapper over url_dominio_corretora with no checks; it stays null until a caller
        /// assigns it.
        /// </summary>
        public string UrlDominioCorretora
        {
            get { return url_dominio_corretora; }
            set { url_dominio_corretora = value; }
        }
        /// <summary>
        /// The counter starts at 0, and the error type starts as null.
        /// </summary>
        public int Num_Tentativas_Int_TEx { get { return _Num_Tentativas_Int_TEx; } set { _Num_Tentativas_Int_TEx = value; } }
        public string Tipo_Erro_TEx { get { return _Tipo_Erro_TEx; } set { _Tipo_Erro_TEx = value; } }

        /* Fieldnames */
        private const string CONST_FLD_APOE_NUM_PROPOSTA = "apoe_num_proposta";
        /// <summary>
        /// Column names, held as constants so that lookups by name share one spelling.
        /// </summary>
        private const string CONST_FLD_TPARC = "tparc";
        private const string CONST_FLD_PERC_COMISS = "perc_comiss";
        private const string CONST_FLD_APOE_DESCONTO_COMISSAO = "apoe_desconto_comissao";
        private const string CONST_FLD_APOE_PREMIO_LIQUIDO_ORIG = "apoe_premio_liquido_orig";
        #endregion

        #region sharedVariables
        string[] arquivos;
        protected string cli_status;
        /// <summary>
        /// Reached by derived code through the protected MargemIOF property, so the default of 10
        /// can be overridden per insurer.
        /// </summary>
        private double _MargemIOF = 10; // valor padrão de divergência entre o valor de premio liquido e iof
        /// <summary>
        /// The default is search by mask only. The extension constructor sets this flag true but
        /// leaves _ProcuraArquivoPorMascara at true as well.
        /// </summary>
        private bool _ProcuraArquivoPorExtensao = false;
        private bool _ProcuraArquivoPorMascara = true;
        private bool _ProcurarPorMascaraEextensao = false;
        /// <summary>
        /// Off by default and exposed through EhEmissaoComoProposta, and Importar does not read it.
        /// </summary>
        private bool _EhEmissaoComoProposta = false;
        private bool _VerificaPropostaApoliceChassiCadastrado = false;
        private bool _Critica_Cliente;
        /// <summary>
        /// Exposed through UltimoErro. Importar records its failures with registrarErro and does
        /// not write to this field.
        /// </summary>
        private string _UltimoErro;
        private int _Num_Tentativas_Int_TEx = 0;
        private string _Tipo_Erro_TEx;


        protected bool EhImportacaoTEx = false;
        /// <summary>
        /// When true, Importar builds pathMsgErro from the import path and loads the EDIWEB codes
        /// to choose a second search folder and mask.
        /// </summary>
        private bool _EhCloudMELDAREL;

        private string url_dominio_corretora;

        private string arquivo;
        
        /// <summary>
        /// Importar reads this during the run, so it must be set before Importar is called.
        /// </summary>
        public bool EhCloudMELDAREL
        {
        get { return _EhCloudMELDAREL; }
        set { _EhCloudMELDAREL = value;}
        }

        public bool ProcurarPorMascaraEextensao
        {
        get { return _ProcurarPorMascaraEextensao; }
        set { _ProcurarPorMascaraEextensao = value; }
        }

        public bool ProcuraArquivoPorMascara
        {
        get { return _ProcuraArquivoPorMascara; }
        set { _ProcuraArquivoPorMascara = value; }
        }

        protected Meldarel.Lib.cTelveTro.Aplicativo app_utilizado;

        protected string _Auxiliador;
        
        /// <summary>
        /// Starts as an empty dictionary, never null, so callers can add entries to it directly.
        /// </summary>
        protected Dictionary<string, string> alertas = new Dictionary<string, string>();

        /// <summary>
        /// Assigned only by the extension constructor, and null when the shorter constructor is
        /// used.
        /// </summary>
        private string _ExtensaoArquivo1;
        private string _ExtensaoArquivo2;
        private string _ExtensaoArquivo3;

        protected string StringXml_TEx;

        /// <summary>
        /// Connection string. Each database step in Importar builds its own SqlConnection from it
        /// and disposes that connection afterwards.
        /// </summary>
        protected string _ConenctionString;
        /// <summary>
        /// Both masks start as empty strings. In cloud mode with at least one EDIWEB code, an empty
        /// or blank _MascaraArquivos2 falls back to _MascaraArquivos and then gets the first code
        /// plus "_" as a prefix. For example, with code "12" and mask "*.txt", the result is
        /// "12_*.txt".
        /// </summary>
        protected string _MascaraArquivos = "";
        protected string _MascaraArquivos2 = "";
        protected string _NomeArquivo;
        protected string _MascaraArquivoPDF;
        protected bool _UmaPropostaPorArquivo;
        private bool _ExcluirArquivo;
        private bool _criticaCancelada;
        private bool _importarObservacao;
        private bool _importarInterno;
        private bool _atualizaDadosCliente;
        private string _usuario;
        private string _applicationType;

        /// <summary>
        /// Private counters for the whole run, exposed through the public Qtd… and ArquivosHoje
        /// properties.
        /// </summary>
        private int _QtdPropostasLidas;
        private int _QtdPropostasImportadas;
        private int _QtdPropostasNaoImportadas;
        private int _QtdPropostasJaExiste;
        private int _QtdPropostasAntiga;
        private int _QtdEndossos;
        private int _ArquivosHoje;

        /// <summary>
        /// Protected counters, separate from the private ones above; writing to one set does not
        /// change the other.
        /// </summary>
        protected int arquivosHoje;
        protected int _NaoSaoArquivosImportacao;
        protected int _NaoSaoPropostasAuto;
        protected int _PropostasImportadas;
        protected int _SaoEndossos;

        protected Meldarel.Lib.CRamo _ramo;
        protected Meldarel.Lib.CSeguradora _seguradora;
        protected Meldarel.Lib.CFilial _filial;
        protected Meldarel.Lib.CCorretor _corretor;

        /// <summary>
        /// ADO.NET objects held as fields. Importar replaces conn twice, once for the ramo lookup
        /// and once for the coverage checks, and disposes it after each step.
        /// </summary>
        protected System.Data.SqlClient.SqlConnection conn;
        /// <summary>
        /// Importar never assigns this field and passes its current value to
        /// Checa_Coberturas_Padrao; by default that value is null.
        /// </summary>
        protected System.Data.SqlClient.SqlTransaction transacao;
        protected System.Data.SqlClient.SqlCommand cmdConsultaCampos;
        protected System.Data.SqlClient.SqlDataReader drConsultaCampos;
        protected System.Data.SqlClient.SqlCommand cmdInsereCampos;

        /// <summary>
        /// Created by the constructor. Importar records its errors here through registrarErro.
        /// </summary>
        protected dsImportaProposta dsDataset;

        /// <summary>
        /// Importar fills ramo from the ramos row whose ram_codigo is '31', then copies it into
        /// RAMO_AUTO.
        /// </summary>
        protected int ramo;
        protected int RAMO_AUTO;
        protected int qtdPropostasAuto;
        protected int totalPropostas;
        protected int indiceProposta;
        /// <summary>
        /// Set by Importar to the current four-digit year, for example "2024".
        /// </summary>
        protected string ano;
        /// <summary>
        /// _path is the validated import folder, always ending in a backslash before the search.
        /// path2 is the second folder passed to ProcuraArquivos and may be null.
        /// </summary>
        protected string _path;
        protected string path2;
        protected string pathEdiwebCloudMELDAREL;
        /// <summary>
        /// Set only in cloud mode: the part of _path from the marker CWB.vPATH_IMP_SEGURADORAS
        /// onward, prefixed with "..\".
        /// </summary>
        protected string pathMsgErro;

        protected string caminho_importacao;

        protected string nome_arquivo;
        protected string seg_codigo;
        protected string cor_codigo;
        protected string diretorio;

        protected string apoe_num_proposta;
        protected string apoe_num_apolice;
        protected string apoe_forma_pagto;
        protected string apoe_obs;
        protected string apoe_prim_parc_antec_banco;
        protected string apoe_prim_parc_antec_agencia;
        protected string apoe_prim_parc_antec_cheque;
        protected string apoe_prim_parc_antec;
        protected string apoe_num_boleta;
        protected string apoe_data_boleta;

        protected string apoeitcom_seguradora_ant;
        protected string Apolice_Anterior;
        protected string apoeitcom_num_apolice_ant;
        protected string apoeitcom_dt_vencimento_ant;
        protected string apoe_vigencia_desde;
        protected string apoe_vigencia_ate;
        protected string dia_preferencial_pagto;
        protected string apoe_num_seg;
        protected string apoe_renovacao;
        protected string apoe_dt_envio;
        protected string apoepar_dt_venc;
        protected string apoepar_dt_primeira;
        protected string apoepar_dt_segunda;

        protected string nome;
        protected string tipo;
        protected string cpf_cnpj;
        protected string sexo;
        protected string dtnascimento;
        protected string estadocivil;
        protected string endereco;
        protected string cep;
        protected string bairro;
        protected string uf;
        protected string cli_obs;
        protected string DscOutraAtiv;
        protected string num_habilit;
        protected string num_regis_habilit;
        protected string dt_val_habilit;
        protected string dt_pri_habilit;
        protected string cat_habilit;
        protected string tipo_Contato;

        protected string tel;
        protected string email;        
        protected string ddd;
        protected string ramal;

        protected string faxddd;
        protected string fax;
        protected string faxramal;

        protected string celddd;
        protected string cel;
        protected string rg_num;
        protected string rg_dt_expedicao;
        protected string rg_orgao_expedidor;
        protected string cnh;
        protected string cnh_categoria;
        protected string beneficiario;

        protected string mens_erro;

        protected string int_obs_interno;

        protected string comcor_tipo_pagto;
        protected string comcor_tipo_pagto_cap;
        protected string apoeit_obs;
        protected string codigoDoCorretorNaSeguradora;
        protected string nomeDoCorretorNaSeguradora;

        /// <summary>
        /// Passed to Checa_Coberturas_Padrao by value, with no ref, so those calls cannot change
        /// these fields.
        /// </summary>
        protected int cob_seq;
        protected int ramoaux;
        protected int contArqErro;
        protected int contArqErroTotal;
        /// <summary>
        /// Internal insurer code. Importar overwrites it from Seguradora.seguradora as its first
        /// step.
        /// </summary>
        protected int seguradora;
        /// <summary>
        /// The broker's and branch's internal codes, copied by Importar from the CCorretor and
        /// CFilial objects it is given.
        /// </summary>
        protected int corretor;

        protected int produtorTipoCorretorAssessoria;
        protected int produtorTipoGerenteAssessoria;
        protected int bi;
        protected int contProg;
        protected int contArq;
        protected int contlinha;
        protected int aux;
        protected int tot_arq_avisos_ja_importadas;
        protected int tot_arq_antigos;
        protected int filial;
        protected int apoepar_num_parcela;
        protected int seq_cliente;
        protected int apoeit_seq;
        protected int apoeit_sequencial;
        protected int tparc;
        protected int cont_cob_app;
        protected int repeticao_porto;

        protected string tot_itens;
        protected double apoe_premio_liquido_orig;
        protected double apoe_premio_total_orig;        
        protected double apoe_custo_apolice_orig;
        protected double apoe_adicfrac_valor_orig;
        protected double apoe_custo_apolice_orig_prim;
        protected double apoe_custo_apolice_orig_demais;
        protected double valor_iof;
        protected double perc_iof;
        protected double apoepar_valor_pri;
        protected double apoepar_valor_segunda;
        protected double apoepar_valor;
        protected double apoe_desconto_comissao;
        protected double tot_premio_liq_itens;
        protected double xml_apoe_premio_liquido_orig;

        protected string apoeit_cod_identificacao;

        protected string marca;
        protected string modelo;
        protected double comcorperc_perc_comissao;
        
        protected double item_cob_casco_premio;
        protected double item_cob_casco_franquia;
        protected double item_cob_casco_is;
        protected double item_cob_acessorios_premio;
        protected double item_cob_acessorios_franquia;
        protected double item_cob_acessorios_is;
        protected double item_cob_carroceria_premio;
        protected double item_cob_carroceria_is;
        protected double item_cob_carroceria_franquia;
        protected double item_cob_rcfdc_premio;
        protected double item_cob_rcfdm_premio;
        protected double item_cob_dmh_premio;
        protected double dmh_is;
        protected double item_cob_app_premio;
        protected double item_cob_app_is;
        protected double item_cob_appmorte_is;
        protected double item_cob_appinvalidez_is;
        protected double item_cob_appmorte_premio;
        protected double item_cob_appinvalidez_premio;
        protected double item_cob_vidros_premio;
        protected double item_cob_vidros_franquia;
        protected double item_cob_assist24hs_premio;
        protected double item_cob_binc_premio;
        protected double item_cob_blindagem_premio;
        protected double item_cob_blindagem_is;
        protected double item_cob_carroreserva_premio;
        protected double item_cob_despextra_premio;
        protected double despextra_is;
        protected double item_cob_diariacapotamento_premio;
        protected double item_cob_diariaindisp_premio;
        protected double item_cob_estepe_premio;
        protected double item_cob_estepe_is;
        protected double item_cob_danosmorais_premio;
        protected double item_cob_equipamentos_premio;
        protected double item_cob_equipamentos_franquia;
        protected double item_cob_equipamentos_is;
        protected double item_cob_lanternas_premio;
        protected double item_cob_lanternas_franquia;
        protected double item_cob_farol_franquia;
        protected double item_cob_retrovisores_franquia;
        protected double item_cob_valornovo_premio;
        protected double item_cob_saldofinanciamento_premio;
        protected double item_cob_tetosolar_premio;
        protected double item_cob_tetosolar_franquia;
        protected double item_cob_farolauxiliar_premio;
        protected double item_cob_farolauxiliar_franquia;
        protected double item_cob_parachoque_premio;
        protected double item_cob_parachoque_franquia;
        protected string apoeitcob_bonus_perc;
        protected string apoeitcob_bonus_anos;
        protected string apoeit_cob_obs;

        protected string apoeitcom_vistoria;
        protected string apoeitcom_vistoria_num;
        protected string apoeitcom_vistoria_obs;
        protected string apoeitcom_vistoria_data;

        protected string modeloaux;
        protected string tipo_indenizacao;
        protected string tipo_cobert;
        protected string tipo_franq;
        protected string combustivel;
        protected string clausula_descricao;
        protected string acessorio_descricao;
        protected string classe_bonus;
        protected string classe_localizacao;
        protected string CobCarroReservaTipo;
        protected double apoe_idx_is;
        protected double apoe_idx_premio;
        protected double apoe_premio_cobertura_generica;
        protected double apoepar_valor_seg;
        protected double apoe_idx_franquia;
        protected double apoe_desc_perc;

        protected string numero_chassi;
        protected string campo1;
        protected string campo2;
        protected string campo3;
        protected string campo4;
        protected string campo5;
        protected string campo6;
        protected string campo7;
        protected string campo8;
        protected string campo9;
        protected string campo10;
        protected string campo11;
        protected string campo12;
        protected string campo13;
        protected string campo15;
        protected string campo16;
        protected string campo17;
        protected double campo14;

        protected bool Recalculado_Desconto_Comissao;
        protected bool FlagCobAssist24h;
        protected bool FlagPossuiRastreador;
        protected string FlagCobCarroReserva;
        protected string cliente;
        protected string cidade;
        protected bool tem_cpf_cnpj;
        protected bool tem_fantasia;
        protected bool EhRenovacao;
        protected bool FlagLeituraCompletaArq;
        protected bool FlagPropostaJaExiste;
        protected string obs_cobertura_generica;
        protected string MsgErro;
        protected string MsgErrotecnico;

        /// <summary>
        /// Starts as an empty list. In cloud mode it is replaced by the codes read from CControles,
        /// and only the first entry is used.
        /// </summary>
        private List<string> codigoEDIWEB = new List<string>();

        private CEdiweb _ediweb;
        private Dictionary<string, CCorretorFilial> _dicCodigoEdiweb_ParCorretorFilial = new Dictionary<string, CCorretorFilial>();

        private CControles _configuracoesWinBonus;

        /// <summary>
        /// Taken from Importar's optional last argument, so it is "" when the caller leaves it out.
        /// </summary>
        protected string _subpastaSeguradoraPathEDIWEB;
        protected string camposNaoEsperados;

        #endregion
        /// <summary>
        /// Setting this before Importar has no lasting effect, because Importar overwrites the
        /// field from Seguradora.
        /// </summary>
        public int SeguradoraCodigoInternoWB
        {
            get { return seguradora; }
            set { seguradora = value; }
        }
        #region Constructors
        /// <summary>
        /// Stores the settings without touching the database. The user name is upper-cased, so a
        /// null usuario throws NullReferenceException. The application type starts as "W", so the
        /// wait cursor stays off unless ApplicationType is changed to "F".
        /// </summary>
        public ImportacaoProposta(string connectionString, Meldarel.Lib.CSeguradora seguradora, Meldarel.Lib.CRamo ramo, string MascaraArquivos, string MascaraArquivoPDF,
            bool UmaPropostaPorArquivo, bool ExcluirArquivo, bool criticaCancelada, string usuario, bool importarObservacao, bool importarInterno, bool atualizaDadosCliente = true)
        {
            dsDataset = new dsImportaProposta();
            _seguradora = seguradora;
            _ramo = ramo;
            _ConenctionString = connectionString;
            _MascaraArquivos = MascaraArquivos;
            _MascaraArquivoPDF = MascaraArquivoPDF;
            _UmaPropostaPorArquivo = UmaPropostaPorArquivo;
            _ExcluirArquivo = ExcluirArquivo;
            _criticaCancelada = criticaCancelada;
            _usuario = usuario.ToUpper();
            _importarObservacao = importarObservacao;
            _importarInterno = importarInterno;
            _atualizaDadosCliente = atualizaDadosCliente;
            _applicationType = "W";
        }
        /// <summary>
        /// Runs the full setup of the other constructor first, then switches on extension search
        /// and stores the three extensions.
        /// </summary>
        public ImportacaoProposta(string connectionString, Meldarel.Lib.CSeguradora seguradora, Meldarel.Lib.CRamo ramo, string MascaraArquivos, string ExtensaoArquivo1, string ExtensaoArquivo2, string ExtensaoArquivo3, string MascaraArquivoPDF, bool UmaPropostaPorArquivo, bool ExcluirArquivo, bool criticaCancelada, string usuario, bool importarObservacao, bool importarInterno, bool atualizaDadosCliente = true)
            : this(connectionString, seguradora, ramo, MascaraArquivos, MascaraArquivoPDF, UmaPropostaPorArquivo, ExcluirArquivo, criticaCancelada, usuario, importarObservacao, importarInterno, atualizaDadosCliente)
        {
            _ProcuraArquivoPorExtensao = true;
            _ExtensaoArquivo1 = ExtensaoArquivo1;
            _ExtensaoArquivo2 = ExtensaoArquivo2;
            _ExtensaoArquivo3 = ExtensaoArquivo3;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Read by Importar for the insurer code and Susep. It must be non-null before Importar
        /// runs.
        /// </summary>
        internal Meldarel.Lib.CSeguradora Seguradora
        {
            get { return _seguradora; }
            set { _seguradora = value; }
        }

        public string Auxiliador { get { return _Auxiliador; } set { _Auxiliador = value; } }

        protected double MargemIOF { get { return _MargemIOF; } set { _MargemIOF = value; } }
        public bool EhEmissaoComoProposta { get { return _EhEmissaoComoProposta; } set { _EhEmissaoComoProposta = value; } }

        public bool VerificaPropostaApoliceChassiCadastrado { get { return _VerificaPropostaApoliceChassiCadastrado; } set { _VerificaPropostaApoliceChassiCadastrado = value; } }

        protected string NomeArquivo { get { return _NomeArquivo; } set { _NomeArquivo = value; } }

        public string UltimoErro { get { return _UltimoErro; } set { _UltimoErro = value; } }

        public string MascaraArquivos { get { return _MascaraArquivos; } set { _MascaraArquivos = value; } }

        public string Path { get { return _path; } set { _path = value; } }

        protected string MascaraArquivoPDF { get { return _MascaraArquivoPDF; } set { _MascaraArquivoPDF = value; } }

        protected bool UmaPropostaPorArquivo { get { return _UmaPropostaPorArquivo; } set { _UmaPropostaPorArquivo = value; } }

        protected bool ExcluirArquivo { get { return _ExcluirArquivo; } set { _ExcluirArquivo = value; } }

        protected bool CriticaCancelada { get { return _criticaCancelada; } set { _criticaCancelada = value; } }

        public string Usuario { get { return _usuario; } set { _usuario = value; } }

        public dsImportaProposta DsDataset { get { return dsDataset; } set { dsDataset = value; } }

        public bool ImportarObservacao { get { return _importarObservacao; } set { _importarObservacao = value; } }

        /// <summary>
        /// Accepts only "F" or "W" and is case-sensitive, so "f" throws. "F" makes Importar show
        /// the wait cursor while it runs.
        /// </summary>
        public string ApplicationType
        {
            get { return _applicationType; }
            set
            {
                if (value != "F" && value != "W")
                {
                    throw new Exception("Informe tipo 'F' (Windows Form Application) ou 'W' (ASP.NET Web Application).");
                }

                _applicationType = value;
            }
        }

        public int QtdPropostasImportadas { get { return _QtdPropostasImportadas; } set { _QtdPropostasImportadas = value; } }

        public int QtdPropostasLidas { get { return _QtdPropostasLidas; } set { _QtdPropostasLidas = value; } }

        public int QtdPropostasNaoImportadas { get { return _QtdPropostasNaoImportadas; } set { _QtdPropostasNaoImportadas = value; } }

        public int QtdPropostasJaExiste { get { return _QtdPropostasJaExiste; } set { _QtdPropostasJaExiste = value; } }

        public int QtdPropostasAntiga { get { return _QtdPropostasAntiga; } set { _QtdPropostasAntiga = value; } }

        public int QtdEndossos { get { return _QtdEndossos; } set { _QtdEndossos = value; } }

        public int ArquivosHoje { get { return _ArquivosHoje; } set { _ArquivosHoje = value; } }
        #endregion

        #region Methods

        /// <summary>
        /// Returns true once ProcuraArquivos finishes. It returns false if any coverage check
        /// fails, or if a later step throws, in which case the message goes to dsDataset. A bad
        /// path, a null broker or a null branch throws to the caller instead of returning false.
        /// The optional EDIWEB subfolder argument is only stored.
        /// </summary>
        public bool Importar(Meldarel.Lib.CCorretor corretor, Meldarel.Lib.CFilial filial, string caminhoImportacao, string subpastaSeguradoraPathEDIWEB = "")
        {
            // Seguradora must already be set; if it is null, this line throws before any
            // validation runs.
            this.seguradora = Seguradora.seguradora;
            string lastChar = "";
            if (!string.IsNullOrEmpty(caminhoImportacao))
            {
                try
                {
                    // A missing folder throws inside the try, and the bare catch replaces that
                    // message. Callers therefore see the same "could not check" text for a missing
                    // folder, an access failure or a bad cloud path.
                    if (Directory.Exists(caminhoImportacao))
                    {
                        this._path = caminhoImportacao;

                        if (EhCloudMELDAREL)
                        {
                            // Keeps _path from the first occurrence of the marker to the end. For
                            // example, "D:\x\" + marker + "\abc" becomes "..\" + marker + "\abc".
                            // If the marker is missing, IndexOf returns -1 and Substring throws.
                            this.pathMsgErro = "..\\" + this._path.Substring(this._path.IndexOf(CWB.vPATH_IMP_SEGURADORAS),
                                                                           this._path.Length - this._path.IndexOf(CWB.vPATH_IMP_SEGURADORAS));
                        }
                    }
                    else
                    {
                        throw new Exception("Informe um caminho dos arquivos de importação de proposta válido.");
                    }
                }
                catch
                {
                    throw new Exception("Não foi possível verificar se o diretório dos arquivos existe.");
                }
            }
            else
            {
                throw new Exception("Informe o caminho dos arquivos de importação de proposta.");
            }

            this._subpastaSeguradoraPathEDIWEB = subpastaSeguradoraPathEDIWEB;

            // Validation happens one argument at a time, so with both arguments null only the
            // broker error is reported.
            if (corretor != null)
            {
                _corretor = corretor;
                this.corretor = _corretor.CodigoInterno;

                this.cor_codigo = _corretor.Codigo;
            }
            else
            {
                throw new Exception("Informe um corretor.");
            }

            if (filial != null)
            {
                _filial = filial;
                this.filial = _filial.CodigoInterno;
            }
            else
            {
                throw new Exception("Informe uma filial.");
            }

            try
            {
                this.ano = DateTime.Now.ToString("yyyy");
                try
                {
                    // The result of Read is not checked. If no ramos row matches, the column
                    // indexer throws. The cast also needs the column to hold an int. Either
                    // failure is rethrown with the ramo message.
                    conn = new SqlConnection(this._ConenctionString);
                    cmdConsultaCampos = new SqlCommand("Select ramo from ramos where ram_codigo='31'", conn);
                    using (cmdConsultaCampos)
                    {
                        if (conn.State == ConnectionState.Closed)
                        {
                            conn.Open();
                        }
                        drConsultaCampos = cmdConsultaCampos.ExecuteReader();
                        drConsultaCampos.Read();
                        ramo = (int)drConsultaCampos["ramo"];
                        drConsultaCampos.Close();

                        // The using block disposes only the command, and the finally below
                        // disposes the connection, even when the read fails.
                        if (conn.State == ConnectionState.Open)
                        {
                            conn.Close();
                        }
                    }
                }
                catch (Exception erro)
                {
                    throw new Exception("Nao foi possivel buscar o codigo do Ramo. Erro: " + erro.Message);
                }
                finally
                {
                    conn.Dispose();
                }

                this.RAMO_AUTO = this.ramo;

                try
                {
                    // A fresh connection that is not opened here. Opening and using it is left to
                    // Checa_Coberturas_Padrao.
                    conn = new SqlConnection(this._ConenctionString);
                    cTelveTro fWB = new cTelveTro();
                    {
                        // Stops at the first check that returns false. That return skips the outer
                        // catch, so nothing is recorded in dsDataset. The regional settings have
                        // not yet been changed, so there is nothing to restore.
                        if (!fWB.Checa_Coberturas_Padrao(1, sub_ramo_31, this.ramo, this.cob_seq, this.ramoaux, this.conn, this.transacao))
                            return false;
                        if (!fWB.Checa_Coberturas_Padrao(331, sub_ramo_31, this.ramo, this.cob_seq, this.ramoaux, this.conn, this.transacao))
                            return false;
                        if (!fWB.Checa_Coberturas_Padrao(332, sub_ramo_31, this.ramo, this.cob_seq, this.ramoaux, this.conn, this.transacao))
                            return false;
                        if (!fWB.Checa_Coberturas_Padrao(333, sub_ramo_31, this.ramo, this.cob_seq, this.ramoaux, this.conn, this.transacao))
                            return false;
                        if (!fWB.Checa_Coberturas_Padrao(334, sub_ramo_53, this.ramo, this.cob_seq, this.ramoaux, this.conn, this.transacao))
                            return false;
                        if (!fWB.Checa_Coberturas_Padrao(335, sub_ramo_53, this.ramo, this.cob_seq, this.ramoaux, this.conn, this.transacao))
                            return false;
                        if (!fWB.Checa_Coberturas_Padrao(336, sub_ramo_81, this.ramo, this.cob_seq, this.ramoaux, this.conn, this.transacao))
                            return false;
                        if (!fWB.Checa_Coberturas_Padrao(337, sub_ramo_81, this.ramo, this.cob_seq, this.ramoaux, this.conn, this.transacao))
                            return false;
                        if (!fWB.Checa_Coberturas_Padrao(341, sub_ramo_31, this.ramo, this.cob_seq, this.ramoaux, this.conn, this.transacao))
                            return false;
                    }
                }
                catch (Exception erro)
                {
                    throw new Exception("Nao foi possivel checar a Cobertura Padrao. Erro: " + erro.Message);
                }
                finally
                {
                    conn.Dispose();
                }

                // The wait cursor is set only for Windows Forms runs ("F"). The finally below puts
                // the default cursor back.
                if (this._applicationType == "F") Cursor.Current = Cursors.WaitCursor;
                // Switches to dd/MM/yyyy dates, comma decimals and dot grouping before files are
                // parsed. If this fails, the exception is raised outside the try below, so the
                // restore step is not run and the outer catch records the error.
                try { cTelveTro.alterarConfguracoesRegionais("dd/MM/yyyy", ",", "/", "."); }
                catch { throw new Exception("Erro ao alterar as Configuracoes Regionais"); }

                if (_EhCloudMELDAREL)
                {
                    CControles _controles = new CControles(_ConenctionString);
                    codigoEDIWEB = _controles.getCodigosEDIWEB();
                    string subpath = "";

                    // With at least one EDIWEB code, the second folder comes from the insurer's
                    // Susep and path2 is left unchanged, null by default. With no codes, path2 is
                    // simply the main folder.
                    if (codigoEDIWEB.Count > 0)
                    {
                        subpath = codigoEDIWEB[0] + "_";


                        pathEdiwebCloudMELDAREL = CEdiweb.consultaPathEDIWEB(_seguradora.Susep) +
                                                                        CEdiweb.consultaSubPastaEDIWEBporSeguradora(_seguradora.Susep);

                        // The fallback covers both null and whitespace-only masks.
                        if (_MascaraArquivos2 == null || _MascaraArquivos2.Trim().Equals(""))
                            _MascaraArquivos2 = _MascaraArquivos;
                    }
                    else
                    {
                        path2 = this._path;
                    }

                    // Prefixes the first EDIWEB code to whatever the second mask currently holds,
                    // including a mask that already carries a prefix.
                    if (codigoEDIWEB.Count > 0)
                        this._MascaraArquivos2 = subpath + this._MascaraArquivos2;
                }
                else
                {
                    path2 = this._path;
                }

                try
                {
                    // _path is known to be non-empty here, so taking its last character is safe. A
                    // missing trailing backslash is added so file names can be appended directly.
                    lastChar = this._path.Substring(this._path.Length - 1, 1);
                    if (lastChar != "\\")
                    {
                        this._path = this._path + "\\";
                    }

                    // path2 may be null in the cloud case with codes. The backslash step is then
                    // skipped, and ProcuraArquivos receives the null.
                    if (path2 != null && !path2.Equals(""))
                    {
                        lastChar = path2.Substring(path2.Length - 1, 1);
                        if (lastChar != "\\")
                        {
                            this.path2 = this.path2 + "\\";
                        }
                    }

                    // Searches the main folder with MascaraArquivos and the second folder with
                    // _MascaraArquivos2. The same search can see both files and this object's
                    // counters.
                    this.ProcuraArquivos(this._path, this.MascaraArquivos, path2, _MascaraArquivos2);
                    return true;
                }
                finally
                {
                    // Runs whether the search succeeds or fails. If the restore throws, its
                    // exception replaces any earlier result, including the true return, and the
                    // outer catch turns it into false.
                    try { Meldarel.Lib.cTelveTro.restaurarConfiguracoesRegionais(); if (this._applicationType == "F") Cursor.Current = Cursors.Default; }
                    catch { throw new Exception("Erro ao restaurar as Configuracoes Regionais"); }
                }
            }
            catch (Exception erro)
            {
                // Every failure after validation ends here. The message is recorded with an empty
                // third argument and the caller gets false, not an exception.
                this.registrarErro(this.dsDataset, erro.Message, "");
                return false;
            }
        }

        #endregion
    }
}
