using System.Collections.Generic;
using System.Web;
using System.Data.SqlClient;
using System.Drawing.Printing;
using System.Data.OleDb;
using System.Data.SqlTypes;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Net.Mail;
using Meldarel.Lib;


namespace JalleVio
{
    /// <summary>
    /// Classe específica para o JalleVio, com funções específicas do JalleVio.
    /// 
    /// Por enquanto, poucas de fato.
    /// </summary>
    public class CWB
    {

        public CWB()
        {
        }

        #region Pessoa Física e Jurídica

        /// <summary>
        /// Same code as PESSOA_FISICA in the Cliente region; keep both equal if either changes.
        /// </summary>
        public static readonly string valPESSOA_FISICA = "F";

        public static readonly string valPESSOA_JURIDICA = "J";

        #endregion


        #region GetIDSequencia

        /// <summary>
        /// Two single quotes, the SQL escape for one quote inside a string literal.
        /// </summary>
        public static readonly string PLIC = "''";

        public static readonly string PrintPreview = "Print Preview";
        #endregion GetIDSequencia

        #region Recibo

        public static readonly string RECIBO_SIMPLIFICADO = "S";

        public static readonly string RECIBO_FORMATADO = "F";

        public static readonly string RECIBO_PROPOSTA = "P";

        public static readonly string STR_SIMPLIFICADO = "Simplificado";

        public static readonly string STR_FORMATADO = "Formatado";

        public static readonly string STR_RECPROPOSTA = "Proposta-Recibo";

        public static readonly string ASSINATURA_CORRETOR = "C";

        public static readonly string ASSINATURA_EMPRESA = "E";

        public static readonly string STR_ASSINATURA_CORRETOR = "Assinatura do Corretor";

        public static readonly string STR_ASSINATURA_EMPRESA = "Assinatura da Empresa";

        public static readonly string STR_ENDERECO_RESIDENCIAL = "Endereço Residencial : ";

        public static readonly string STR_ENDERECO_COMERCIAL = "Endereço Comercial : ";

        public static readonly string STR_ENDERECO_OUTROS = "Endereço Outros : ";

        #endregion Recibo

        #region Backup / Restore

        /// <summary>
        /// Seconds: 900 s = 15 min, for long backup and restore commands.
        /// </summary>
        public static readonly int TIMEOUT_BACKUP_RESTORE = 900; //15min.

        public static readonly string LOG_TIPO_BACKUP = "B";

        public static readonly string LOG_TIPO_RESTORE = "R";

        #endregion

        #region Parcelas

        /// <summary>
        /// Instalment selector codes; PRIMEIRA and DEMAIS pair with APAGAR_PRIMEIRA and
        /// APAGAR_DEMAIS.
        /// </summary>
        public static readonly string PRIMEIRA = "P";

        public static readonly string DEMAIS = "D";

        /// <summary>
        /// Empty string means no filter; NENHUMLANCAMENTO has the same value, so the two cannot be
        /// told apart.
        /// </summary>
        public static readonly string QUALQUER = "";

        public static readonly string TODAS = "T";

        public static readonly string APAGAR_PRIMEIRA = "AP";

        public static readonly string APAGAR_DEMAIS = "AD";

        public static readonly string NENHUMLANCAMENTO = "";

        /// <summary>
        /// -1 works as "no broker" because real broker codes are expected not to be negative.
        /// </summary>
        public static readonly int NENHUMCORRETOR = -1;

        public static readonly string NELEM = "N";

        public static readonly string ELEM = "E";
        #endregion

        #region Documentos

        public static readonly string EndossoProposta = "P";

        public static readonly string EndossoEfetivado = "E";

        public static readonly string TpEndossoNormal = "N";

        public static readonly string TpEndossoCancelado = "C";

        /// <summary>
        /// Endorsement kinds as integers 0, 1 and 2; stored values depend on this order.
        /// </summary>
        public static readonly int ENDOSSO_INCLUSAO = 0;

        public static readonly int ENDOSSO_EXCLUSAO = 1;

        public static readonly int ENDOSSO_CANC = 2;

        #endregion

        #region Dictionary

        /// <summary>
        /// Control ID prefixes; a field's control ID is prefix plus field name, so renaming one
        /// breaks lookups by ID.
        /// </summary>
        public static readonly string PREFIXO_OBJETO_DATASOURCE = "dsCampo";
        public static readonly string PREFIXO_OBJETO_LABEL = "lblCampo";
        public static readonly string PREFIXO_OBJETO_LABEL3D = "l3dCampo";
        public static readonly string PREFIXO_OBJETO_QUERY = "qryCampo";
        public static readonly string PREFIXO_OBJETO_COMBOBOX = "cmbCampo";
        public static readonly string PREFIXO_OBJETO_CHECKBOX = "chkCampo";
        public static readonly string PREFIXO_OBJETO_EDIT = "edtCampo";
        public static readonly string PREFIXO_OBJETO_DATE = "dtpCampo";
        public static readonly string PREFIXO_OBJETO_PANEL = "pnlCampo";
        public static readonly string PREFIXO_OBJETO_CLIENTDATASET = "cdsCampo";

        /// <summary>
        /// Placeholder table name; PREFIXO_TABELA is its stem without the suffix.
        /// </summary>
        public static readonly string PREFIXO_TABELA_XXX = "tabela_XXX";

        public static readonly string PREFIXO_TABELA = "tabela_";

        public static readonly string PREFIXO_CAMPO = "campo_";

        public static readonly string CAMPO_TIPO_DATA = "D";
        public static readonly string CAMPO_TIPO_TABELA = "A";
        public static readonly string CAMPO_TIPO_TEXTO = "T";
        public static readonly string CAMPO_TIPO_MOEDA = "M";
        public static readonly string CAMPO_TIPO_SIMOUNAO = "S";
        public static readonly string CAMPO_TIPO_INTEIRO = "N";

        /// <summary>
        /// Delimiters around a question marker inside a text, such as "{%name%}".
        /// </summary>
        public static readonly string INICIO_PERGUNTA = "{%";

        public static readonly string FIM_PERGUNTA = "%}";

        #endregion Dictionary

        #region Cliente

        public static readonly string PESSOA_FISICA = "F";

        public static readonly string PESSOA_JURIDICA = "J";

        public static readonly string CLIENTE_PROSPECT = "P";

        /// <summary>
        /// DESATIVADO and INATIVO share "I", so one stored code stands for both states.
        /// </summary>
        public static readonly string ATIVO = "A";

        public static readonly string DESATIVADO = "I";

        public static readonly string INATIVO = "I";

        public static readonly string COMERCIAL = "C";

        public static readonly string RESIDENCIAL = "R";

        public static readonly string OUTROS = "O";

        /// <summary>
        /// Address or contact owner codes; PROFISSAO shares "P" with CLIENTE_PROSPECT, so the
        /// meaning comes from the column it is stored in.
        /// </summary>
        public static readonly string CLIENTE = "L";

        public static readonly string PROFISSAO = "P";

        public static readonly string SIM = "S";

        public static readonly string NAO = "N";

        /// <summary>
        /// Shares "S" with SIM and SOLTEIRO; compare only against the field it belongs to.
        /// </summary>
        public static readonly string SUCURSAL = "S";

        /// <summary>
        /// Marital status codes; each has a matching STR_ label in the Strings region.
        /// </summary>
        public static readonly string AMASIADO = "A";

        public static readonly string CASADO = "C";

        public static readonly string DESQUITADO = "Q";

        public static readonly string DIVORCIADO = "D";

        public static readonly string SOLTEIRO = "S";

        public static readonly string VIUVO = "V";

        public static readonly string SEPARADO = "P";

        public static readonly string SEPARADO_JUDICIAL = "J";

        public static readonly string NAOINFORMADO = "N";

        #endregion

        #region Pagamento no Recibo

        public static readonly string INTEGRAL = "I";

        public static readonly string VINCULADO = "V";

        #endregion


        #region Status do Lançamento

        public static readonly string STATUS_LANCAMENTO_PAGO = "P";

        public static readonly string STATUS_LANCAMENTO_ABERTO = "A";

        #endregion Status do Lançamento


        #region Tipo do Prêmio

        /// <summary>
        /// PARCELADO and PREMIO_LIQUIDO are both "P"; the field they are read from tells them
        /// apart.
        /// </summary>
        public static readonly string PARCELADO = "P";

        public static readonly string PAGTO_NO_FLUXO = "F";

        public static readonly string PREMIO_LIQUIDO = "P";

        #endregion

        #region Forma de Pagamento

        /// <summary>
        /// Payment method codes; cards use "R" and bank deposit "P", not their first letters.
        /// </summary>
        public static readonly string PGTO_CHEQUE = "C";

        public static readonly string PGTO_COBRANCA = "B";

        public static readonly string PGTO_LEASING = "L";

        public static readonly string PGTO_CARTAO = "R";

        public static readonly string PGTO_DEBITOAUTO = "A";

        public static readonly string PGTO_DINHEIRO = "D";

        public static readonly string PGTO_DEPOSITOCC = "P";

        #endregion

        #region Padrões

        /// <summary>
        /// Three-character group code for clients with no group; keep the zero padding.
        /// </summary>
        public static readonly string GRUPO_CLIENTE_INDIVIDUAL = "000";

        public static readonly string TIPO_COBERTURA = "C";

        public static readonly string TIPO_CLAUSULA = "L";

        public static readonly string TIPO_ACESSORIO = "A";

        public static readonly string TIPO_DOC_APOLICE = "A";

        public static readonly string TIPO_DOC_ENDOSSO = "E";

        public static readonly string STATUS_DOC_RASCUNHO = "R";

        public static readonly string STATUS_DOC_PROPOSTA = "P";

        public static readonly string STATUS_DOC_DOCUMENTO = "D";


        public static readonly string OBS_APOLICE_INTERNO = "I";

        public static readonly string OBS_APOLICE_OBSERVACAO = "O";

        public static readonly string PARCELAS_FIXAS = "F";

        public static readonly string PARCELAS_VARIAVEIS = "V";

        public static readonly string DEFINICAO = "D";

        public static readonly string COMISSAO_CORRETOR = "C";

        public static readonly string ITEM_TIPO_ALTERADO = "A";

        public static readonly string ITEM_TIPO_EXCLUIDO = "E";

        public static readonly string ITEM_TIPO_INCLUIDO = "I";

        public static readonly string ITEM_TIPO_NORMAL = "N";

        #endregion

        #region Decimais no documento

        /// <summary>
        /// Decimal places for the standard indicator versus all other indicators (2 vs 4).
        /// </summary>
        public static readonly int NUMDECIMAIS_INDICADOR_PADRAO = 2;

        public static readonly int NUMDECIMAIS_OUTROS_INDICADORES = 4;

        #endregion

        #region Strings

        /// <summary>
        /// Empty-string constant for comparisons and defaults.
        /// </summary>
        public static readonly string STR_NULA = "";

        public static readonly string STR_MATRIZ = "Matriz";

        public static readonly string STR_SUCURSAL = "Sucursal";

        public static readonly string STR_PESSOA_FISICA = "Física";

        public static readonly string STR_PESSOA_JURIDICA = "Jurídica";

        public static readonly string STR_ATIVO = "Ativo";

        public static readonly string STR_INATIVO = "Inativo";

        public static readonly string STR_PROSPECT = "Prospect";

        public static readonly string STR_COMERCIAL = "Comercial";

        public static readonly string STR_RESIDENCIAL = "Residencial";

        /// <summary>
        /// Name starts with a zero, not the letter O; references must use it as written.
        /// </summary>
        public static readonly string STR_0UTROS = "Outros";

        public static readonly string STR_AMASIADO = "Amasiado";

        public static readonly string STR_CASADO = "Casado";

        public static readonly string STR_DESQUITADO = "Desquitado";

        public static readonly string STR_DIVORCIADO = "Divorciado";

        public static readonly string STR_SOLTEIRO = "Solteiro";

        public static readonly string STR_VIUVO = "Viúvo";

        public static readonly string STR_NAOINFORMADO = "Não Informado";

        public static readonly string STR_SEPARADO = "Separado";

        public static readonly string STR_SEPARADO_JUDICIAL = "Separado Judicialmente";

        public static readonly string STR_CONTATOS_SEG = "Contatos - ";

        public static readonly string STR_INTEGRAL = "Integral";

        public static readonly string STR_PARCELADO = "Parcelado";

        public static readonly string STR_PREMIO_LIQUIDO = "Prêmio Líquido";

        public static readonly string STR_COMISSAO_CORRETOR = "Comissão do Corretor";

        public static readonly string STR_PGTO_CHEQUE = "Cheque";

        public static readonly string STR_PGTO_COBRANCA = "Cobrança Bancária";

        public static readonly string STR_PGTO_DEBITO_CONTA = "Débito em Conta";

        public static readonly string STR_PGTO_LEASING = "Leasing";

        public static readonly string STR_PAGTO_NO_FLUXO = "No Fluxo (esgotamento)";

        public static readonly string STR_PAGTO_NAS_PARCELAS = "Nas Parcelas";

        public static readonly string STR_PAGTO_VINCULADO = "Vinculado";

        public static readonly string STR_VALOR = "Valor";

        #endregion

        #region Edção de Apólice -> Modal Popup

        public static readonly string STR_DADOS_ORIGINAIS = " Dados Originais ";

        #endregion


        #region Descritivas no relatório

        public static readonly string STR_ENDOSSO = "Endosso";

        public static readonly string STR_APOLICE = "Apólice";

        public static readonly string STR_PROPOSTA = "Proposta";

        public static readonly string STR_RASCUNHO = "Rascunho";

        public static readonly string STR_DOCUMENTO = "Documento";

        public static readonly string STR_REL_CLIENTES = "Clientes";

        public static readonly string STR_REL_SEGURADORAS = "Seguradoras";

        public static readonly string STR_REL_CORRETORES = "Corretores";

        public static readonly string STR_REL_COMISSCORRETOR = "Corretores & Comissões";

        public static readonly string STR_REL_PRODUTORES = "Produtores";

        public static readonly string STR_REL_COMISSPRODUTOR = "Produtores & Comissões";

        public static readonly string STR_REL_RAMOS = "Ramos";

        #endregion


        #region Comissão sobre Fracionamento e Adicionais


        public static readonly string RECEBE_SOBRE_ADICFRAC = "S";

        public static readonly string TIPO_LANCAMENTO_ESTORNO = "E";

        public static readonly string TIPO_LANCAMENTO_NORMAL = "N";

        #endregion

        #region Razão

        public static readonly string TIPO_COMISPROD_COMISCORR = "C";

        public static readonly string TIPO_COMISPROD_PL = "P";

        #endregion Razão


        #region CorretorPerc

        public static readonly string CORR_PERC_ABSOLUTO = "A";

        public static readonly string CORR_PERC_DIFERENCIADO = "D";

        public static readonly string TIPO_PAGTO_PROD_SELECIONADO = "Selecionado";

        public static readonly string TIPO_PAGTO_PROD_AUTOMATICO = "Automático";

        #endregion

        #region Sinistro

        public static readonly string STATUS_EM_ABERTO = "A";
        public static readonly string STATUS_ENCERRADO = "E";

        #endregion

        #region Cliente - Prospect

        public static readonly string PERDA_TOTAL_NAO = "N";

        public static readonly string CONTATO_INICIAL_CORRETOR = "C";

        public static readonly string NAO_VIROU_CLIENTE = "N";

        public static readonly string VIROU_CLIENTE = "S";


        #endregion


        #region Caminhos de Sistema

        public static readonly string LOGO_PRINCIPAL_NAO_CADASTRADO = "~/imagens/logoprincipalncadastrado.png";

        public static readonly string LOGO_RELATORIO_INDEX_NAO_CADASTRADO = "~/imagens/logorelatorioncadastrado.png";

        public static readonly string CAMINHO_LOGOS = "~/imagens/Logo/";

        /// <summary>
        /// Backslash form of CAMINHO_LOGOS for building physical file paths instead of virtual
        /// ones.
        /// </summary>
        public static readonly string CAMINHO_LOGOS_COM_CONTRABARRA = "imagens\\Logo\\";

        #endregion

        #region Diversos

        /// <summary>
        /// Group codes 0 and 1 are fixed values compared against stored group codes.
        /// </summary>
        public static readonly int CODIGO_GRUPO_MELDAREL = 0;
        public static readonly int CODIGO_GRUPO_ADMINISTRACAO = 1;

        public static readonly int COD_INDENIZACAO_SINISTRO_SEM_COBERTURA = 0;
        #endregion

    }
}
