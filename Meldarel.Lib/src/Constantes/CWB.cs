/*
 * Holds the fixed values the rest of the program compares against or builds with: codes stored in
 * database columns and their display labels, session keys, file names, folder fragments, file
 * masks, timeouts and SQL parameter names. Every member is static. Static fields are initialized
 * in the order they are written, so the few that copy or convert an earlier field depend on that
 * order, and the two Azul year extensions read the clock once at that moment. Many codes share a
 * letter, so a value only has meaning next to the column it was read from. The last region pairs
 * each parameter name with a property that builds a new SqlParameter on every read.
 */
using System;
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


namespace Meldarel.Lib.Constantes
{
    /// <summary>
    /// Classe específica para o JalleVio, com funções específicas do JalleVio.
    /// 
    /// Por enquanto, poucas de fato.
    /// </summary>
    public class CWB
    {

        /// <summary>
        /// An instance has no fields of its own, since every member is static, so constructing one
        /// does nothing and reading members through it is not possible.
        /// </summary>
        public CWB()
        {
        }

        #region Pessoa Física e Jurídica

        /// <summary>
        /// Same code as PESSOA_FISICA in the Cliente region; keep both equal if either changes.
        /// </summary>
        public static readonly string valPESSOA_FISICA = "F";

        /// <summary>
        /// Same code as PESSOA_JURIDICA in the Cliente region, just as valPESSOA_FISICA mirrors
        /// PESSOA_FISICA. Each pair is two separate fields, so changing one value leaves its twin
        /// unchanged.
        /// </summary>
        public static readonly string valPESSOA_JURIDICA = "J";

        #endregion


        #region GetIDSequencia

        /// <summary>
        /// Two single quotes, the SQL escape for one quote inside a string literal.
        /// </summary>
        public static readonly string PLIC = "''";

        /// <summary>
        /// Literal text compared or shown exactly as written, so a change in spelling or casing
        /// changes every match made against it.
        /// </summary>
        public static readonly string PrintPreview = "Print Preview";
        #endregion GetIDSequencia

        #region Recibo

        /// <summary>
        /// Because these are static readonly rather than const, none of the codes in this class can
        /// be a case label in a switch statement, so they are compared with if/else or Equals.
        /// RECIBO_FORMATADO is "F" like PESSOA_FISICA, so receipt codes must be read only from
        /// receipt fields.
        /// </summary>
        public static readonly string RECIBO_SIMPLIFICADO = "S";

        public static readonly string RECIBO_FORMATADO = "F";

        /// <summary>
        /// "P" is also PRIMEIRA, EndossoProposta, PROFISSAO and several other codes, each in its
        /// own field.
        /// </summary>
        public static readonly string RECIBO_PROPOSTA = "P";

        /// <summary>
        /// Display labels for the three receipt codes above, in the same order: S gives
        /// Simplificado, F gives Formatado and P gives Proposta-Recibo.
        /// </summary>
        public static readonly string STR_SIMPLIFICADO = "Simplificado";

        public static readonly string STR_FORMATADO = "Formatado";

        public static readonly string STR_RECPROPOSTA = "Proposta-Recibo";

        /// <summary>
        /// Signature codes C and E, labeled by STR_ASSINATURA_CORRETOR and STR_ASSINATURA_EMPRESA.
        /// The same two letters are also TpEndossoCancelado and EndossoEfetivado in other fields.
        /// </summary>
        public static readonly string ASSINATURA_CORRETOR = "C";

        public static readonly string ASSINATURA_EMPRESA = "E";

        public static readonly string STR_ASSINATURA_CORRETOR = "Assinatura do Corretor";

        public static readonly string STR_ASSINATURA_EMPRESA = "Assinatura da Empresa";

        /// <summary>
        /// Each address label ends in " : ", so an address appended directly follows the colon and
        /// a space. The three labels pair with the address codes RESIDENCIAL, COMERCIAL and OUTROS.
        /// </summary>
        public static readonly string STR_ENDERECO_RESIDENCIAL = "Endereço Residencial : ";

        public static readonly string STR_ENDERECO_COMERCIAL = "Endereço Comercial : ";

        public static readonly string STR_ENDERECO_OUTROS = "Endereço Outros : ";

        #endregion Recibo

        #region Backup / Restore

        /// <summary>
        /// Seconds: 900 s = 15 min, for long backup and restore commands.
        /// </summary>
        public static readonly int TIMEOUT_BACKUP_RESTORE = 900; //15min.

        /// <summary>
        /// Log type codes that tell a backup entry ("B") from a restore entry ("R").
        /// TIMEOUT_BACKUP_RESTORE, just above, sets the time allowed for the same operations.
        /// </summary>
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

        /// <summary>
        /// TODAS ("T") is a non-empty code, unlike QUALQUER, so it can be told apart from the empty
        /// no-filter value.
        /// </summary>
        public static readonly string TODAS = "T";

        /// <summary>
        /// Two letters long, so an equality test never confuses them with PRIMEIRA ("P") or DEMAIS
        /// ("D"), though each ends with its partner's letter. A test with EndsWith or Contains
        /// would not keep them apart.
        /// </summary>
        public static readonly string APAGAR_PRIMEIRA = "AP";

        public static readonly string APAGAR_DEMAIS = "AD";

        /// <summary>
        /// Equal to QUALQUER, OP_STRING_VAZIA and STR_NULA. An empty string compares equal to all
        /// of them with ==, but a null string does not.
        /// </summary>
        public static readonly string NENHUMLANCAMENTO = "";

        /// <summary>
        /// -1 works as "no broker" because real broker codes are expected not to be negative.
        /// </summary>
        public static readonly int NENHUMCORRETOR = -1;

        /// <summary>
        /// N and E are also NAO, TpEndossoNormal, NAOINFORMADO, TIPO_LANCAMENTO_NORMAL and
        /// TIPO_LANCAMENTO_ESTORNO, so read this pair only from its own field.
        /// </summary>
        public static readonly string NELEM = "N";

        public static readonly string ELEM = "E";
        #endregion

        #region Documentos

        /// <summary>
        /// Endorsement state codes P and E. They use the same letters as STATUS_DOC_PROPOSTA and
        /// TIPO_DOC_ENDOSSO, which belong to other fields.
        /// </summary>
        public static readonly string EndossoProposta = "P";

        public static readonly string EndossoEfetivado = "E";

        /// <summary>
        /// Endorsement kind letters N and C. These are separate from ENDOSSO_INCLUSAO through
        /// ENDOSSO_CANC below, which are integers and not letters.
        /// </summary>
        public static readonly string TpEndossoNormal = "N";

        public static readonly string TpEndossoCancelado = "C";

        /// <summary>
        /// Endorsement kinds as integers 0, 1 and 2; stored values depend on this order.
        /// </summary>
        public static readonly int ENDOSSO_INCLUSAO = 0;

        public static readonly int ENDOSSO_EXCLUSAO = 1;

        /// <summary>
        /// 2 is the last of the three integer kinds, so a value outside 0 to 2 matches none of
        /// them.
        /// </summary>
        public static readonly int ENDOSSO_CANC = 2;

        #endregion

        #region Dictionary

        /// <summary>
        /// Control ID prefixes; a field's control ID is prefix plus field name, so renaming one
        /// breaks lookups by ID.
        /// </summary>
        public static readonly string PREFIXO_OBJETO_DATASOURCE = "dsCampo";
        /// <summary>
        /// All the prefixes end in "Campo" and differ in what comes before it, so the start of a
        /// control's ID tells its kind.
        /// </summary>
        public static readonly string PREFIXO_OBJETO_LABEL = "lblCampo";
        public static readonly string PREFIXO_OBJETO_LABEL3D = "l3dCampo";
        public static readonly string PREFIXO_OBJETO_QUERY = "qryCampo";
        public static readonly string PREFIXO_OBJETO_COMBOBOX = "cmbCampo";
        public static readonly string PREFIXO_OBJETO_CHECKBOX = "chkCampo";
        /// <summary>
        /// Example: a field named "cliente" gets the edit control ID "edtCampo" + "cliente" =
        /// "edtCampocliente". The label for the same field would be "lblCampocliente".
        /// </summary>
        public static readonly string PREFIXO_OBJETO_EDIT = "edtCampo";
        public static readonly string PREFIXO_OBJETO_DATE = "dtpCampo";
        public static readonly string PREFIXO_OBJETO_PANEL = "pnlCampo";
        public static readonly string PREFIXO_OBJETO_CLIENTDATASET = "cdsCampo";

        /// <summary>
        /// Placeholder table name; PREFIXO_TABELA is its stem without the suffix.
        /// </summary>
        public static readonly string PREFIXO_TABELA_XXX = "tabela_XXX";

        /// <summary>
        /// Example: PREFIXO_TABELA + "XXX" rebuilds PREFIXO_TABELA_XXX, which is "tabela_XXX".
        /// </summary>
        public static readonly string PREFIXO_TABELA = "tabela_";

        public static readonly string PREFIXO_CAMPO = "campo_";

        /// <summary>
        /// Field type codes. The letters are not always initials: the table type uses "A" and the
        /// integer type uses "N", so mapping a type by its first letter would go wrong.
        /// </summary>
        public static readonly string CAMPO_TIPO_DATA = "D";
        public static readonly string CAMPO_TIPO_TABELA = "A";
        public static readonly string CAMPO_TIPO_TEXTO = "T";
        public static readonly string CAMPO_TIPO_MOEDA = "M";
        /// <summary>
        /// "S" is also SIM, but a field type and a yes/no answer are stored in different fields.
        /// </summary>
        public static readonly string CAMPO_TIPO_SIMOUNAO = "S";
        public static readonly string CAMPO_TIPO_INTEIRO = "N";

        /// <summary>
        /// Delimiters around a question marker inside a text, such as "{%name%}".
        /// </summary>
        public static readonly string INICIO_PERGUNTA = "{%";

        /// <summary>
        /// Example: INICIO_PERGUNTA + "nome" + FIM_PERGUNTA gives "{%nome%}". Both delimiters are
        /// two characters long, so the name inside starts two characters after the opening marker.
        /// </summary>
        public static readonly string FIM_PERGUNTA = "%}";

        #endregion Dictionary

        #region Cliente

        /// <summary>
        /// STR_PESSOA_FISICA and STR_PESSOA_JURIDICA are the display labels for these two codes.
        /// </summary>
        public static readonly string PESSOA_FISICA = "F";

        public static readonly string PESSOA_JURIDICA = "J";

        /// <summary>
        /// Prospect marker "P". PROSPECT in the Importações region is initialized from this field,
        /// so it always has the same value.
        /// </summary>
        public static readonly string CLIENTE_PROSPECT = "P";

        /// <summary>
        /// DESATIVADO and INATIVO share "I", so one stored code stands for both states.
        /// </summary>
        public static readonly string ATIVO = "A";

        public static readonly string DESATIVADO = "I";

        /// <summary>
        /// STR_ATIVO and STR_INATIVO label the two stored codes "A" and "I". The shared "I" shows
        /// as Inativo whichever name was used to store it.
        /// </summary>
        public static readonly string INATIVO = "I";

        /// <summary>
        /// Address type codes C, R and O. They are labeled by STR_COMERCIAL, STR_RESIDENCIAL and
        /// STR_0UTROS, and on receipts by the STR_ENDERECO_ prefixes.
        /// </summary>
        public static readonly string COMERCIAL = "C";

        public static readonly string RESIDENCIAL = "R";

        public static readonly string OUTROS = "O";

        /// <summary>
        /// Address or contact owner codes; PROFISSAO shares "P" with CLIENTE_PROSPECT, so the
        /// meaning comes from the column it is stored in.
        /// </summary>
        public static readonly string CLIENTE = "L";

        public static readonly string PROFISSAO = "P";

        /// <summary>
        /// Yes/no pair S and N. RECEBE_SOBRE_ADICFRAC, VIROU_CLIENTE and NAO_VIROU_CLIENTE reuse
        /// the same letters.
        /// </summary>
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

        /// <summary>
        /// DESQUITADO is "Q" and SEPARADO is "P", not their initials, since DIVORCIADO holds "D"
        /// and SOLTEIRO holds "S". Within this group, together with UNIAO_ESTAVEL ("U"), each
        /// letter appears only once.
        /// </summary>
        public static readonly string CASADO = "C";

        public static readonly string DESQUITADO = "Q";

        public static readonly string DIVORCIADO = "D";

        public static readonly string SOLTEIRO = "S";

        public static readonly string VIUVO = "V";

        public static readonly string SEPARADO = "P";

        public static readonly string SEPARADO_JUDICIAL = "J";

        /// <summary>
        /// NAOINFORMADO is "N", the same letter as NAO and PERDA_TOTAL_NAO. Each of these is read
        /// from its own field.
        /// </summary>
        public static readonly string NAOINFORMADO = "N";

        #endregion

        #region Pagamento no Recibo

        /// <summary>
        /// INTEGRAL shares "I" with INATIVO and DESATIVADO. STR_INTEGRAL and STR_PAGTO_VINCULADO
        /// are the labels for the two codes in this region.
        /// </summary>
        public static readonly string INTEGRAL = "I";

        public static readonly string VINCULADO = "V";

        #endregion


        #region Status do Lançamento

        /// <summary>
        /// Entry status P for paid and A for open. "P" is also PGTO_DEPOSITOCC and PARCELADO in
        /// other fields.
        /// </summary>
        public static readonly string STATUS_LANCAMENTO_PAGO = "P";

        public static readonly string STATUS_LANCAMENTO_ABERTO = "A";

        #endregion Status do Lançamento


        #region Tipo do Prêmio

        /// <summary>
        /// PARCELADO and PREMIO_LIQUIDO are both "P"; the field they are read from tells them
        /// apart.
        /// </summary>
        public static readonly string PARCELADO = "P";

        /// <summary>
        /// PAGTO_NO_FLUXO is labeled by STR_PAGTO_NO_FLUXO. PARCELADO and PREMIO_LIQUIDO have their
        /// own labels, STR_PARCELADO and STR_PREMIO_LIQUIDO, even though both store "P".
        /// </summary>
        public static readonly string PAGTO_NO_FLUXO = "F";

        public static readonly string PREMIO_LIQUIDO = "P";

        #endregion

        #region Forma de Pagamento

        /// <summary>
        /// Payment method codes; cards use "R" and bank deposit "P", not their first letters.
        /// </summary>
        public static readonly string PGTO_CHEQUE = "C";

        /// <summary>
        /// The seven payment codes C, B, L, R, A, D and P are all different, so a stored letter
        /// maps to exactly one method. PGTO_NAO_INFORMADO ("N") in the Importações region adds an
        /// eighth.
        /// </summary>
        public static readonly string PGTO_COBRANCA = "B";

        public static readonly string PGTO_LEASING = "L";

        public static readonly string PGTO_CARTAO = "R";

        /// <summary>
        /// STR_PGTO_DEBITO_CONTA labels this code. Cash, card and deposit have no STR_PGTO_ label
        /// in this class.
        /// </summary>
        public static readonly string PGTO_DEBITOAUTO = "A";

        public static readonly string PGTO_DINHEIRO = "D";

        public static readonly string PGTO_DEPOSITOCC = "P";

        #endregion

        #region Padrões

        /// <summary>
        /// Three-character group code for clients with no group; keep the zero padding.
        /// </summary>
        public static readonly string GRUPO_CLIENTE_INDIVIDUAL = "000";

        /// <summary>
        /// Item kinds C, L and A. TIPO_ACESSORIO and TIPO_DOC_APOLICE are both "A" but belong to
        /// different fields.
        /// </summary>
        public static readonly string TIPO_COBERTURA = "C";

        public static readonly string TIPO_CLAUSULA = "L";

        public static readonly string TIPO_ACESSORIO = "A";

        /// <summary>
        /// Document kinds A and E, labeled by STR_APOLICE and STR_ENDOSSO in the report region.
        /// </summary>
        public static readonly string TIPO_DOC_APOLICE = "A";

        public static readonly string TIPO_DOC_ENDOSSO = "E";

        /// <summary>
        /// Document status codes R, P and D, labeled by STR_RASCUNHO, STR_PROPOSTA and
        /// STR_DOCUMENTO.
        /// </summary>
        public static readonly string STATUS_DOC_RASCUNHO = "R";

        public static readonly string STATUS_DOC_PROPOSTA = "P";

        public static readonly string STATUS_DOC_DOCUMENTO = "D";


        public static readonly string OBS_APOLICE_INTERNO = "I";

        public static readonly string OBS_APOLICE_OBSERVACAO = "O";

        /// <summary>
        /// Instalment scheme F or V. Each letter is taken by other groups too, such as
        /// RECIBO_FORMATADO and VINCULADO.
        /// </summary>
        public static readonly string PARCELAS_FIXAS = "F";

        public static readonly string PARCELAS_VARIAVEIS = "V";

        public static readonly string DEFINICAO = "D";

        /// <summary>
        /// COMISSAO_CORRETOR ("C") is labeled by STR_COMISSAO_CORRETOR.
        /// </summary>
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

        /// <summary>
        /// STR_SUCURSAL labels SUCURSAL ("S"). STR_MATRIZ has no one-letter code in this class.
        /// </summary>
        public static readonly string STR_MATRIZ = "Matriz";

        public static readonly string STR_SUCURSAL = "Sucursal";

        /// <summary>
        /// These labels carry accents. Ordinal or culture comparisons treat "Física" and "Fisica"
        /// as different strings, so compare them only with display text and never with stored
        /// codes.
        /// </summary>
        public static readonly string STR_PESSOA_FISICA = "Física";

        public static readonly string STR_PESSOA_JURIDICA = "Jurídica";

        public static readonly string STR_ATIVO = "Ativo";

        public static readonly string STR_INATIVO = "Inativo";

        /// <summary>
        /// STR_PROSPECT is the label for CLIENTE_PROSPECT and PROSPECT.
        /// </summary>
        public static readonly string STR_PROSPECT = "Prospect";

        public static readonly string STR_COMERCIAL = "Comercial";

        public static readonly string STR_RESIDENCIAL = "Residencial";

        /// <summary>
        /// Name starts with a zero, not the letter O; references must use it as written.
        /// </summary>
        public static readonly string STR_0UTROS = "Outros";

        /// <summary>
        /// Each marital label matches the code with the same suffix: STR_CASADO for CASADO,
        /// STR_SEPARADO_JUDICIAL for SEPARADO_JUDICIAL, and so on down to STR_NAOINFORMADO.
        /// </summary>
        public static readonly string STR_AMASIADO = "Amasiado";

        public static readonly string STR_CASADO = "Casado";

        public static readonly string STR_DESQUITADO = "Desquitado";

        public static readonly string STR_DIVORCIADO = "Divorciado";

        public static readonly string STR_SOLTEIRO = "Solteiro";

        /// <summary>
        /// "Viúvo" has an accented ú, so it does not equal "Viuvo" in a plain comparison.
        /// </summary>
        public static readonly string STR_VIUVO = "Viúvo";

        public static readonly string STR_NAOINFORMADO = "Não Informado";

        public static readonly string STR_SEPARADO = "Separado";

        public static readonly string STR_SEPARADO_JUDICIAL = "Separado Judicialmente";

        /// <summary>
        /// Ends in " - ", so a name appended directly forms a title such as "Contatos - " followed
        /// by that name.
        /// </summary>
        public static readonly string STR_CONTATOS_SEG = "Contatos - ";

        public static readonly string STR_INTEGRAL = "Integral";

        public static readonly string STR_PARCELADO = "Parcelado";

        public static readonly string STR_PREMIO_LIQUIDO = "Prêmio Líquido";

        public static readonly string STR_COMISSAO_CORRETOR = "Comissão do Corretor";

        public static readonly string STR_PGTO_CHEQUE = "Cheque";

        public static readonly string STR_PGTO_COBRANCA = "Cobrança Bancária";

        public static readonly string STR_PGTO_DEBITO_CONTA = "Débito em Conta";

        public static readonly string STR_PGTO_LEASING = "Leasing";

        /// <summary>
        /// Label of PAGTO_NO_FLUXO. The parenthesized part is part of the text, so any match
        /// against it must include that part.
        /// </summary>
        public static readonly string STR_PAGTO_NO_FLUXO = "No Fluxo (esgotamento)";

        public static readonly string STR_PAGTO_NAS_PARCELAS = "Nas Parcelas";

        public static readonly string STR_PAGTO_VINCULADO = "Vinculado";

        public static readonly string STR_VALOR = "Valor";

        #endregion

        #region Edção de Apólice -> Modal Popup

        /// <summary>
        /// The spaces on both sides are part of the value, so comparing it after trimming gives a
        /// different string.
        /// </summary>
        public static readonly string STR_DADOS_ORIGINAIS = " Dados Originais ";

        #endregion


        #region Descritivas no relatório

        /// <summary>
        /// Captions that match the document kind and status codes, for example TIPO_DOC_ENDOSSO and
        /// STATUS_DOC_RASCUNHO.
        /// </summary>
        public static readonly string STR_ENDOSSO = "Endosso";

        public static readonly string STR_APOLICE = "Apólice";

        public static readonly string STR_PROPOSTA = "Proposta";

        public static readonly string STR_RASCUNHO = "Rascunho";

        public static readonly string STR_DOCUMENTO = "Documento";

        /// <summary>
        /// Report titles, one per listing. The "&amp;" in the two commission titles is part of the
        /// text.
        /// </summary>
        public static readonly string STR_REL_CLIENTES = "Clientes";

        public static readonly string STR_REL_SEGURADORAS = "Seguradoras";

        public static readonly string STR_REL_CORRETORES = "Corretores";

        public static readonly string STR_REL_COMISSCORRETOR = "Corretores & Comissões";

        public static readonly string STR_REL_PRODUTORES = "Produtores";

        public static readonly string STR_REL_COMISSPRODUTOR = "Produtores & Comissões";

        public static readonly string STR_REL_RAMOS = "Ramos";

        #endregion


        #region Comissão sobre Fracionamento e Adicionais


        /// <summary>
        /// Same letter as SIM, so a stored yes flag matches it.
        /// </summary>
        public static readonly string RECEBE_SOBRE_ADICFRAC = "S";

        /// <summary>
        /// Entry kinds E and N. The same letters mark ELEM and NELEM in a different field.
        /// </summary>
        public static readonly string TIPO_LANCAMENTO_ESTORNO = "E";

        public static readonly string TIPO_LANCAMENTO_NORMAL = "N";

        #endregion

        #region Razão

        public static readonly string TIPO_COMISPROD_COMISCORR = "C";

        public static readonly string TIPO_COMISPROD_PL = "P";

        #endregion Razão


        #region CorretorPerc

        /// <summary>
        /// Broker percent modes A and D, each with its own letter.
        /// </summary>
        public static readonly string CORR_PERC_ABSOLUTO = "A";

        public static readonly string CORR_PERC_DIFERENCIADO = "D";

        /// <summary>
        /// Unlike the codes around them, these two are whole words and are kept in full.
        /// "Automático" carries an accent, so "Automatico" would not match it.
        /// </summary>
        public static readonly string TIPO_PAGTO_PROD_SELECIONADO = "Selecionado";

        public static readonly string TIPO_PAGTO_PROD_AUTOMATICO = "Automático";

        #endregion

        #region Sinistro

        /// <summary>
        /// Claim status A for open and E for closed. "A" is also STATUS_LANCAMENTO_ABERTO in a
        /// different field.
        /// </summary>
        public static readonly string STATUS_EM_ABERTO = "A";
        public static readonly string STATUS_ENCERRADO = "E";

        #endregion

        #region Cliente - Prospect

        public static readonly string PERDA_TOTAL_NAO = "N";

        public static readonly string CONTATO_INICIAL_CORRETOR = "C";

        /// <summary>
        /// Prospect outcome flags N and S, the same letters as NAO and SIM.
        /// </summary>
        public static readonly string NAO_VIROU_CLIENTE = "N";

        public static readonly string VIROU_CLIENTE = "S";


        #endregion


        #region Caminhos de Sistema

        /// <summary>
        /// Virtual paths start with "~/", which ASP.NET resolves against the application root (for
        /// example through ResolveUrl or Server.MapPath) and not against the current page.
        /// </summary>
        public static readonly string LOGO_PRINCIPAL_NAO_CADASTRADO = "~/imagens/logoprincipalncadastrado.png";

        public static readonly string LOGO_RELATORIO_INDEX_NAO_CADASTRADO = "~/imagens/logorelatorioncadastrado.png";

        /// <summary>
        /// Ends in "/", so a file name appends directly: CAMINHO_LOGOS + "a.png" gives
        /// "~/imagens/Logo/a.png".
        /// </summary>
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
        /// <summary>
        /// Follows CODIGO_GRUPO_MELDAREL (0). GRUPO_MELDAREL_CODIGO turns that 0 into the text "0".
        /// </summary>
        public static readonly int CODIGO_GRUPO_ADMINISTRACAO = 1;

        /// <summary>
        /// 0, the same number as CODIGO_GRUPO_MELDAREL, but compared against a different field.
        /// </summary>
        public static readonly int COD_INDENIZACAO_SINISTRO_SEM_COBERTURA = 0;
        #endregion

        #region Aplicação e sessão

        /// <summary>
        /// The version is text, so ordering compares characters and not numbers. For example,
        /// "1.10" sorts before "1.9" because the character '1' is less than '9'.
        /// </summary>
        public static readonly string APPLICATIONNAME_JALLEVIO = "WinBônus WEB";
        public static readonly string VERSAO_WEB = "1.02";
        /// <summary>
        /// Each module's release is its own field, all set to "1", so one can change without
        /// affecting the others.
        /// </summary>
        public static readonly string RELEASE_JALLEVIO = "1";
        public static readonly string RELEASE_WEB_DOWNLOADSANEXOS = "1";
        public static readonly string RELEASE_WEB_EMIAUTO = "1";
        public static readonly string RELEASE_WEB_MALADIRETA = "1";
        public static readonly string RELEASE_WEB_NOVODIGITO9 = "1";
        public static readonly string RELEASE_WEB_PROPAUTO = "1";
        public static readonly string RELEASE_WS_INTEGRACAO_TEX = "1";
        public static readonly string RELEASE_API_INTEGRACAO_WINBONUS_MYSEG = "1";
        public static readonly string RELEASE_ROBO_INTEGRACAO_WINBONUS_MYSEG = "1";

        /// <summary>
        /// aspnet_Applications row of the membership and role providers.
        /// </summary>
        public static readonly string APPLICATIONID_PADRAO_MEMBERSHIP = "7a3e1c52-9b4d-4f1e-8c2a-5d6b7e8f9a01";
        public static readonly string SENHA_PADRAO_EM_BRANCO_MEMBERSHIP = "JalleVio@123";

        /// <summary>
        /// Login and CLogin share "unome" and "numero_tentativas_login" as literals; Login writes
        /// Session["e_mail"], which FaleConosco reads through SESSION_KEY_E_MAIL_USUARIO, and
        /// CSelecionaComModal fills the two selection lists read through the LISTA keys. Global.asax
        /// writes the cloud flag under the session key and Site.Master reads it under the
        /// application key, so both are one name.
        /// </summary>
        public static readonly string SESSION_KEY_UNOME = "unome";
        public static readonly string SESSION_KEY_NUMERO_TENTATIVAS_LOGIN = "numero_tentativas_login";
        public static readonly string SESSION_KEY_E_MAIL_USUARIO = "e_mail";
        public static readonly string SESSION_KEY_LISTA_CORRETORES_SELECIONADOS = "listaCorretoresSelecionados";
        public static readonly string SESSION_KEY_LISTA_FILIAIS_SELECIONADAS = "listaFiliaisSelecionadas";
        public static readonly string SESSION_KEY_EHCLOUDLDA = "EhCloudMELDAREL";
        /// <summary>
        /// Initialized from SESSION_KEY_EHCLOUDLDA just above. Static fields are set in the order
        /// written, so moving this line above that one would leave the key null.
        /// </summary>
        public static readonly string APPLICATION_KEY_EHCLOUDLDA = SESSION_KEY_EHCLOUDLDA;
        /// <summary>
        /// Session keys for the logged-in user, the first-access flag, two organization flags and
        /// the mobile-device flag. Changing a string makes writers and readers use different
        /// entries.
        /// </summary>
        public static readonly string SESSION_KEY_USUARIO = "UsuarioLogado";
        public static readonly string SESSION_KEY_1ACESSO = "PrimeiroAcesso";
        public static readonly string SESSION_KEY_EHLDA = "EhMELDAREL";
        public static readonly string SESSION_KEY_EHCIPA = "EhCIPA";
        public static readonly string SESSION_KEY_ISMOBILEDEVICE = "IsMobileDevice";

        /// <summary>
        /// Minutes.
        /// </summary>
        public static readonly int TEMPO_DA_SESSION = 20;
        /// <summary>
        /// Also minutes: 60 for import sessions against the normal 20.
        /// </summary>
        public static readonly int TEMPO_DA_SESSION_IMPORTACOES = 60;

        /// <summary>
        /// The report display page's file name and the session key that page reads the report from.
        /// </summary>
        public static readonly string NOME_PAGINA_REL_JALLEVIO = "ExibicaoRelatorio.aspx";
        public static readonly string NOME_SESSION_REL_JALLEVIO = "RelatorioJalleVio";
        public static readonly string PAGINA_ATUAL = "pagina";

        /// <summary>
        /// Page state codes P, D and E. Each is one distinct letter.
        /// </summary>
        public static readonly string ESTADO_PAGINA_CONSULTA_PLANILHA = "P";
        public static readonly string ESTADO_PAGINA_CONSULTA_DETALHE = "D";
        public static readonly string ESTADO_PAGINA_EDICAO = "E";

        public static readonly string OP_STRING_VAZIA = "";
        /// <summary>
        /// Placeholder text in parentheses for a LinkButton with no value. It is not empty, so the
        /// button still has something to click.
        /// </summary>
        public static readonly string PADRAO_LINKBUTTON_EM_BRANCO = "(não informado)";
        /// <summary>
        /// strVARIOS is upper case with an accent, while strSELECIONADOS is in title case, so a
        /// case-sensitive comparison never confuses them.
        /// </summary>
        public static readonly string strVARIOS = "VÁRIOS";
        public static readonly string strSELECIONADOS = "Selecionados";
        /// <summary>
        /// Two characters, a hyphen and a space. Removing it from an entry such as "- X" takes
        /// Substring(2), which gives "X".
        /// </summary>
        public static readonly string PREFIXO_REGISTRO_INICIALIZADOR_COMBOS_FILTROS_REL_INTEGRADOS_WBWEBREL = "- ";
        /// <summary>
        /// Format for ToString or ParseExact with a four-digit year, then MM for the month
        /// (capital, because mm means minutes), then dd. Months and days below 10 get a leading
        /// zero, such as "03" and "07".
        /// </summary>
        public static readonly string formatoDATA = "yyyy-MM-dd";
        /// <summary>
        /// HH is the 24-hour clock, so half past two in the afternoon gives "14:30". Lowercase hh
        /// would give "02:30".
        /// </summary>
        public static readonly string horaMinuto = "HH:mm";
        /// <summary>
        /// Alternating row backgrounds in HTML hex: white and a light grey.
        /// </summary>
        public static readonly string EST_COR_CLARA_FUNDO_LINHA_TABELA = "#FFFFFF";
        public static readonly string EST_COR_ESCURA_FUNDO_LINHA_TABELA = "#E8E8E8";

        #endregion

        #region Grupos, acessos e menus

        /// <summary>
        /// Group name as text. GRUPO_MELDAREL_CODIGO holds the same group's numeric code as text.
        /// </summary>
        public static readonly string GRUPO_MELDAREL = "MELDAREL";
        /// <summary>
        /// CODIGO_GRUPO_MELDAREL is set earlier, so this is "0". ToString of 0 gives "0" in every
        /// culture.
        /// </summary>
        public static readonly string GRUPO_MELDAREL_CODIGO = CODIGO_GRUPO_MELDAREL.ToString();
        public static readonly string GRUPO_ADMINISTRADOR = "Administrador";

        /// <summary>
        /// Access levels T, P, C and N are distinct letters, so one stored value gives exactly one
        /// level.
        /// </summary>
        public static readonly string ACESSO_GRUPO_OPCOES_TOTAL = "T";
        public static readonly string ACESSO_GRUPO_OPCOES_PARCIAL = "P";
        public static readonly string ACESSO_GRUPO_OPCOES_CONSULTA = "C";
        public static readonly string ACESSO_GRUPO_OPCOES_NENHUM = "N";

        /// <summary>
        /// arvore_menu.cod_menu of the top menus; the lateral codes are a prefix and a leaf.
        /// </summary>
        public static readonly string CODIGO_MENU_SUPERIOR_APOLICES = "01";
        /// <summary>
        /// Two-digit strings. Because they all have the same length, comparing them as strings puts
        /// "01" to "09" in numeric order.
        /// </summary>
        public static readonly string CODIGO_MENU_SUPERIOR_SINISTRO = "02";
        public static readonly string CODIGO_MENU_SUPERIOR_COMISSAO = "03";
        public static readonly string CODIGO_MENU_SUPERIOR_RELATORIO = "04";
        public static readonly string CODIGO_MENU_SUPERIOR_GRAFICOS = "05";
        public static readonly string CODIGO_MENU_SUPERIOR_GERENCIAL = "06";
        public static readonly string CODIGO_MENU_SUPERIOR_AFAZER = "07";
        public static readonly string CODIGO_MENU_SUPERIOR_TABELAS = "08";
        public static readonly string CODIGO_MENU_SUPERIOR_SUPORTE = "09";
        /// <summary>
        /// The first two characters of a lateral code are its top menu code. For example, "0990"
        /// starts with the support code "09" and "0490" with the report code "04", so Substring(0,
        /// 2) gives the parent.
        /// </summary>
        public static readonly string CODIGO_MENU_LATERAL_SUPORTE_ESPECIALCIPABOOK = "0990";
        public static readonly string CODIGO_MENU_LATERAL_RELATORIO_NOTASFISCAISLDA = "0490";

        /// <summary>
        /// The same one-letter codes as controles.dashb_default_inicial.
        /// </summary>
        public static readonly string CODIGO_ENTIDADES_DASHBOARD_CORRETOR = "C";
        public static readonly string CODIGO_ENTIDADES_DASHBOARD_SEGURADORA = "S";
        public static readonly string CODIGO_ENTIDADES_DASHBOARD_GRUPO_DE_RAMOS = "G";
        public static readonly string CODIGO_ENTIDADES_DASHBOARD_RAMO = "R";
        /// <summary>
        /// Ends in a space so it can sit between "SELECT " and a column list: "SELECT " + this +
        /// "x" gives "SELECT TOP 10 x", which limits the query to 10 rows.
        /// </summary>
        public static readonly string SELECT_TOP_NUMERO_INSTANCIAS_ENTIDADE_DASHBOARD = "TOP 10 ";
        public static readonly string palavra_seguranca_dashboard = "JalleVioDashboard";

        /// <summary>
        /// Char values convert to their code points, so dedCorretor is 67.
        /// (char)DashboardEntidadeDefault.dedCorretor gives 'C', which matches
        /// CODIGO_ENTIDADES_DASHBOARD_CORRETOR, but ToString() gives the member name "dedCorretor"
        /// instead.
        /// </summary>
        public enum DashboardEntidadeDefault { dedCorretor = 'C', dedSeguradora = 'S', dedGrupoDeRamos = 'G', dedRamo = 'R' }

        /// <summary>
        /// Literals of the quick search: "Cadastro Clientes" and "Cadastro de Documentos" are also
        /// written as such by CPesquisaRapida and PesquisaRapida.
        /// </summary>
        public static readonly string PESQUISA_RAPIDA_LOCAL_CADASTRO_CLIENTES = "Cadastro Clientes";
        public static readonly string PESQUISA_RAPIDA_LOCAL_CADASTRO_DOCUMENTOS = "Cadastro de Documentos";
        public static readonly string PESQUISA_RAPIDA_LOCAL_CADASTRO_ENDOSSOS = "Cadastro de Endossos";
        /// <summary>
        /// A sort expression in DataView.Sort form: column Fantasia, ascending.
        /// </summary>
        public static readonly string ORDENACAO_GRID_PESQUISA_RAPIDA_FANTASIA_CRESCENTE = "Fantasia ASC";

        #endregion

        #region Licença, conexão e arquivos do WINBONUS

        /// <summary>
        /// Bare file names with no folder. They are joined to a folder path before use.
        /// </summary>
        public static readonly string ARQUIVO_INICIALIZACAO = "winbonus.ini";
        public static readonly string ARQUIVO_CONFIGURACAO = "VER.CFG";
        public static readonly string ARQUIVO_VALIDADOR_NUVEM = "winbonus.validador";
        /// <summary>
        /// Section "Geral" and keys Info4 and Info8, in INI section/key form.
        /// </summary>
        public static readonly string ARQ_VALIDADOR_CFG_SECAO_GERAL = "Geral";
        public static readonly string ARQ_VALIDADOR_CFG_SECAO_GERAL_CHAVE_INFO4 = "Info4";
        public static readonly string ARQ_VALIDADOR_CFG_SECAO_GERAL_CHAVE_INFO8 = "Info8";
        /// <summary>
        /// CSV file names for the birthday and renewal mailings.
        /// </summary>
        public static readonly string ARQ_MALA_EMAIL_ANIV = "MalaEmailAniversario.csv";
        public static readonly string ARQ_MALA_EMAIL_RENOV = "MalaEmailRenovacao.csv";
        public static readonly string ARQUIVO_TABELA_DE_APOIO_PORTO = "CADAUT.TXT";
        /// <summary>
        /// Executable names include the ".exe" extension, so a name comparison must include it too.
        /// </summary>
        public static readonly string EXECUTAVEL_WB_INSTALLAPP = "WB_InstallAPP.exe";
        public static readonly string EXECUTAVEL_WEBEMIAUTO = "WebEmiAuto.exe";
        public static readonly string EXECUTAVEL_WEBPROPAUTO = "WebPropAuto.exe";
        public static readonly string EXECUTAVEL_WEBMALADIRETA = "WebMalaDireta.exe";

        /// <summary>
        /// SQL authentication; the code keeps two readers open on one connection.
        /// </summary>
        public static readonly string FORMATO_CONNECTION_STRING = "Data Source=#ServerName#;Initial Catalog=#DBFileName#;User ID=#UserName#;Password=#Pwd#;MultipleActiveResultSets=True";
        /// <summary>
        /// Starts with ";", so it appends directly after FORMATO_CONNECTION_STRING, whose last pair
        /// has no trailing semicolon. Connect Timeout is in seconds, so 600 allows up to 10 minutes
        /// for opening the connection.
        /// </summary>
        public static readonly string strTIMEOUT_CONNECTION = ";Connect Timeout=600";

        /// <summary>
        /// Values the code passes through Cript(..., false, ...): no plain text is given for them.
        /// </summary>
        public static readonly string SERVIDOR_CLOUD_MELDAREL_IP = "";
        public static readonly string SERVIDOR_CLOUD_MELDAREL_PORTA = "";
        public static readonly string SERVIDOR_CLOUD_MELDAREL_BD = "";
        public static readonly string SERVIDOR_CLOUD_MELDAREL_LOGIN = "";
        public static readonly string SERVIDOR_CLOUD_MELDAREL_SENHA = "";
        public static readonly string strWINBONUS_LOGIN_ADMIN = "";
        public static readonly string smtpAMAZON_HOST_CLOUD_MELDAREL = "";
        public static readonly string smtpAMAZON_LOGIN_HOST_CLOUD_MELDAREL_NOVO = "";
        public static readonly string smtpAMAZON_SENHA_HOST_CLOUD_MELDAREL_NOVO = "";

        /// <summary>
        /// 587 is the standard SMTP submission port, usually used with STARTTLS
        /// (SmtpClient.EnableSsl).
        /// </summary>
        public static readonly int smtpAMAZON_PORTA_CLOUD_MELDAREL = 587;
        public static readonly string smtpAMAZON_FROM_CLOUD_MELDAREL_NOVO = "winbonusweb@fornecedor.example";

        /// <summary>
        /// The licensee's own key carries its CPF/CNPJ; no identity of an unlimited key or of
        /// particular brokerages is known, so none matches.
        /// </summary>
        public static readonly string ACESSO_ILIMITADO_JALLEVIO = null;
        public static readonly string cnpj_cpf_MELDAREL = null;
        public static readonly string cnpj_cpf_CIPA = null;
        public static readonly string cnpj_cpf_EVTENEX = null;
        public static readonly string cnpj_cpf_IXNEBEX = null;
        public static readonly string cnpj_cpf_PRIBEBEX = null;
        public static readonly string cnpj_cpf_WBDESENV = null;

        /// <summary>
        /// Prefix of cloud database names: "WB_" + "X" gives "WB_X".
        /// </summary>
        public static readonly string PREFIXO_NOME_BD_WB_CLOUD_MELDAREL = "WB_";
        /// <summary>
        /// A name is wrapped by both parts, giving "WINBONUS_" + name + "_BDE".
        /// </summary>
        public static readonly string PREFIXO_APPLICATIONNAME_WINBONUS_CONEXAO_BDE = "WINBONUS_";
        public static readonly string SUFIXO_APPLICATIONNAME_WINBONUS_CONEXAO_BDE = "_BDE";

        /// <summary>
        /// One member, PORTA, with the value 0.
        /// </summary>
        public enum ParteStringDeConexao { PORTA }

        /// <summary>
        /// The self-update refuses to overwrite the sources of this checkout.
        /// </summary>
        public static readonly string UNIDADE_AMBIENTE_DESENV = "/work/";
        /// <summary>
        /// The same string as UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL. It uses forward slashes,
        /// unlike the backslash folder fragments further down.
        /// </summary>
        public static readonly string PASTA_TRABALHO_FONTES_JALLEVIO = "/work/main/";

        #endregion

        #region Endereços e e-mails

        /// <summary>
        /// Fixed URLs the code fetches point at stand-ins on this machine.
        /// </summary>
        public static readonly string URL_DOWNLOADS_WINBONUS = "http://127.0.0.1:8089/downloads/";
        /// <summary>
        /// Two operations under the same API root: one reads the reference table and the other
        /// reads values by code.
        /// </summary>
        public static readonly string URL_FIPE_CONSULTA_TABELA_REFERENCIA = "http://127.0.0.1:8088/api/veiculos/ConsultarTabelaDeReferencia";
        public static readonly string URL_FIPE_CONSULTA_VALORES_POR_CODIGO = "http://127.0.0.1:8088/api/veiculos/ConsultarValorComTodosParametros";
        /// <summary>
        /// Ends in "/", so a route name appends directly.
        /// </summary>
        public static readonly string URL_ROOT_API_NOVO_JALLEVIO = "http://127.0.0.1:8090/api/";
        public static readonly string SITE_JALLEVIO = "";

        public static readonly string EMAIL_WINBONUS = "winbonus@fornecedor.example";
        public static readonly string EMAIL_DANIEL_MELDAREL = "daniel@fornecedor.example";
        public static readonly string EMAIL_DESENV_MELDAREL = "desenvolvimento@fornecedor.example";
        /// <summary>
        /// Subject text for feedback e-mails.
        /// </summary>
        public static readonly string strASSUNTO_EMAIL_FEEDBACK_EMAIL = "Feedback de envio";

        #endregion

        #region Pastas e máscaras de arquivos

        /// <summary>
        /// Sub-folders of the WINBONUS folder, of the JALLEVIO folder and of the cloud server, in
        /// the backslash form the code joins them with.
        /// </summary>
        public static readonly string VPATH_WINBONUS = "WINBONUS\\";
        /// <summary>
        /// Each fragment ends in a backslash, so fragments join without separators: VPATH_WINBONUS
        /// + vPATH_MALA_ANIV gives "WINBONUS\MALA\ANIVERSARIO\".
        /// </summary>
        public static readonly string vPATH_IMAGENS = "Imagens\\";
        public static readonly string vPATH_IMAGENS_EMAIL = "Imagens\\Email\\";
        public static readonly string vPATH_LOGOS = "Logo\\";
        public static readonly string vPATH_MALA = "MALA\\";
        /// <summary>
        /// The MALA sub-folders already begin with "MALA\", so joining one after vPATH_MALA would
        /// repeat that level.
        /// </summary>
        public static readonly string vPATH_MALA_ANIV = "MALA\\ANIVERSARIO\\";
        public static readonly string vPATH_MALA_RENOV = "MALA\\RENOVACAO\\";
        public static readonly string vPATH_MALA_EMISSAO = "MALA\\EMISSAO\\";
        public static readonly string vPATH_MALA_VENCCNH = "MALA\\VENCCNH\\";
        public static readonly string vPATH_MALA_VENCPARC = "MALA\\VENCPARC\\";
        public static readonly string vPATH_TEMP = "TEMP\\";
        public static readonly string vPATH_TEMPLOGIMP = "TempLogImp\\";
        public static readonly string vPATH_WEB_EMI_AUTO = "WEBEMIAUTO\\";
        public static readonly string vPATH_WEB_PROP_AUTO = "WEBPROPAUTO\\";
        /// <summary>
        /// Both ERRO fragments are the same string. They lead to different folders only when joined
        /// after different parents, such as vPATH_WEB_EMI_AUTO and vPATH_WEB_PROP_AUTO.
        /// </summary>
        public static readonly string vPATH_WEB_EMI_AUTO_ERRO = "ERRO\\";
        public static readonly string vPATH_WEB_PROP_AUTO_ERRO = "ERRO\\";
        /// <summary>
        /// Has no trailing backslash, unlike the fragments above, so a separator must be added when
        /// joining it.
        /// </summary>
        public static readonly string vSUBPASTA_JALLEVIO_APP_THEMES = "APP_THEMES";

        /// <summary>
        /// Every insurer import folder starts with vPATH_IMP_SEGURADORAS. The field ending in SAS
        /// points to the SULAMERICA folder.
        /// </summary>
        public static readonly string vPATH_IMP_SEGURADORAS = "SEGURADORAS\\";
        public static readonly string vPATH_IMP_PROP_E_APOE_ALLIANZ = "SEGURADORAS\\ALLIANZ\\";
        public static readonly string vPATH_IMP_PROP_E_APOE_AZUL = "SEGURADORAS\\AZUL\\";
        public static readonly string vPATH_IMP_PROP_E_APOE_BRADESCO = "SEGURADORAS\\BRADESCO\\";
        public static readonly string vPATH_IMP_PROP_E_APOE_HDI = "SEGURADORAS\\HDI\\";
        public static readonly string vPATH_IMP_PROP_E_APOE_LIBERTY = "SEGURADORAS\\LIBERTY\\";
        public static readonly string vPATH_IMP_PROP_E_APOE_MAPFRE = "SEGURADORAS\\MAPFRE\\";
        public static readonly string vPATH_IMP_PROP_E_APOE_PORTO = "SEGURADORAS\\PORTO\\";
        public static readonly string vPATH_IMP_PROP_E_APOE_SAS = "SEGURADORAS\\SULAMERICA\\";
        public static readonly string vPATH_IMP_PROP_E_APOE_TOKIO = "SEGURADORAS\\TOKIO\\";
        public static readonly string vPATH_IMP_PROP_E_APOE_ALVAVIK = "SEGURADORAS\\ALVAVIK\\";
        public static readonly string vPATH_IMP_IMPORTADAS = "IMPORTADAS\\";
        public static readonly string vPATH_IMP_ERROS_DOWNLOADS = "ERROS_DOWNLOADS\\";

        /// <summary>
        /// The same string as PASTA_TRABALHO_FONTES_JALLEVIO.
        /// </summary>
        public static readonly string UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL = "/work/main/";
        public static readonly string vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL = "CLOUD\\";
        /// <summary>
        /// The same string as VPATH_WINBONUS, kept as a separate field.
        /// </summary>
        public static readonly string vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL = "WINBONUS\\";
        /// <summary>
        /// Several EDIWEB insurer fragments have the same last folder name as the SEGURADORAS ones
        /// (AZUL, BRADESCO, HDI, LIBERTY, MAPFRE, ALVAVIK, TOKIO, SULAMERICA). They reach different
        /// folders only through their parent.
        /// </summary>
        public static readonly string vPATH_EDIWEB_CLOUD_MELDAREL = "EDIWEB\\";
        public static readonly string vPATH_EDIWEB_RALTATEC = "RALTATEC\\";
        public static readonly string vPATH_EDIWEB_AZUL_SEGUROS = "AZUL\\";
        public static readonly string vPATH_EDIWEB_BRADESCO_SEGUROS = "BRADESCO\\";
        public static readonly string vPATH_EDIWEB_HDI_SEGUROS = "HDI\\";
        public static readonly string vPATH_EDIWEB_ITAU_SEGUROS = "ITAU\\";
        public static readonly string vPATH_EDIWEB_LIBERTY_SEGUROS = "LIBERTY\\";
        public static readonly string vPATH_EDIWEB_INDIANA_SEGUROS = "INDIANA\\";
        public static readonly string vPATH_EDIWEB_ALIRO_SEGUROS = "ALIRO\\";
        public static readonly string vPATH_EDIWEB_MAPFRE_SEGUROS = "MAPFRE\\";
        public static readonly string vPATH_EDIWEB_VELBEREL = "VELBEREL\\";
        public static readonly string vPATH_EDIWEB_ALVAVIK_SEGUROS = "ALVAVIK\\";
        public static readonly string vPATH_EDIWEB_SUL_AMERICA_SEGUROS = "SULAMERICA\\";
        public static readonly string vPATH_EDIWEB_TOKIO_MARINE_SEGUROS = "TOKIO\\";

        /// <summary>
        /// Masks are Directory.GetFiles patterns (the masks of one insurer must not overlap, or a
        /// file is read twice); extensions are compared upper-cased, with the dot. Azul compares
        /// the last two characters of the extension with the year.
        /// </summary>
        public static readonly string vMASCARA_ARQ_IMP_PROP_ALLIANZ = "*.XML";
        /// <summary>
        /// Both Allianz masks are "*.XML", so they select the same files.
        /// </summary>
        public static readonly string vMASCARA_ARQ_IMP_APO_ALLIANZ = "*.XML";
        /// <summary>
        /// The Azul proposal and policy masks are equal in pairs: "AZUL*.*" with "AZUL*.*", and
        /// "MOVDIA*.*" with "MOVDIA*.*".
        /// </summary>
        public static readonly string vMASCARA_ARQ_IMP_PROP_AZUL = "AZUL*.*";
        public static readonly string vMASCARA_ARQ_IMP_PROP_AZUL_MOVIMENTACAO_DIARIA = "MOVDIA*.*";
        public static readonly string vMASCARA_ARQ_IMP_APO_AZUL = "AZUL*.*";
        public static readonly string vMASCARA_ARQ_IMP_APO_AZUL_MOVIMENTACAO_DIARIA = "MOVDIA*.*";
        /// <summary>
        /// Evaluated once, when the class is first initialized, so the value stays fixed for the
        /// rest of the process. "yy" keeps the last two digits of the year, and AddYears(-1) wraps
        /// the century: a year ending in 00 gives "00" here and "99" on the next line.
        /// </summary>
        public static readonly string vEXTENSAO_ARQ_IMP_PROPeEMI_AZUL_ANO_ATUAL = DateTime.Now.ToString("yy");
        public static readonly string vEXTENSAO_ARQ_IMP_PROPeEMI_AZUL_ANO_PASSADO = DateTime.Now.AddYears(-1).ToString("yy");
        public static readonly string vMASCARA_ARQ_IMP_PROP_BRADESCO = "*.TXT";
        public static readonly string vMASCARA_ARQ_IMP_APO_BRADESCO = "*.XML";
        /// <summary>
        /// Bradesco policies have two masks, XML and TXT. The TXT mask is the same as the proposal
        /// mask.
        /// </summary>
        public static readonly string vMASCARA_ARQ_IMP_APO_BRADESCO_2 = "*.TXT";
        public static readonly string vMASCARA_ARQ_IMP_PROP_HDI = "*.TXT";
        public static readonly string vMASCARA_ARQ_IMP_APO_HDI = "*.TXT";
        public static readonly string vMASCARA_ARQ_IMP_PROPeAPO_LIBERTY = "*.TXT";
        public static readonly string vMASCARA_ARQ_IMP_PROPeAPO_ALVAVIK = "*.TXT";
        /// <summary>
        /// "*.*" matches every file in the folder. The two Mapfre extension constants that follow
        /// are both ".TXT".
        /// </summary>
        public static readonly string vMASCARA_ARQ_IMP_APO_MAPFRE = "*.*";
        public static readonly string vEXTENSAO_ARQ_IMP_PROP_MAPFRE = ".TXT";
        public static readonly string vEXTENSAO_ARQ_IMP_EMI_MAPFRE = ".TXT";
        public static readonly string vMASCARA_ARQ_IMP_PROP_SULAMERICA = "*.XML";
        /// <summary>
        /// A second SulAmérica proposal mask, for JSON files whose names contain "_SAS_Proposta_".
        /// </summary>
        public static readonly string vMASCARA_ARQ_IMP_PROP_SULAMERICA_2 = "*_SAS_Proposta_*.json";
        public static readonly string vMASCARA_ARQ_IMP_APO_SULAMERICA = "*.XML";
        public static readonly string vMASCARA_ARQ_IMP_PROP_TOKIO = "*.XML";
        public static readonly string vMASCARA_ARQ_IMP_APO_TOKIO = "*.XML";
        /// <summary>
        /// One Tokio mask covers proposals and policies in JSON files whose names start with
        /// "Doc_TOKIO_".
        /// </summary>
        public static readonly string vMASCARA_ARQ_IMP_PROPeAPO_TOKIO = "Doc_TOKIO_*.json";
        /// <summary>
        /// Porto masks and extensions come in pairs. For example, the mask "*.PRP" goes with the
        /// extension ".PRP": the mask without its leading "*" is the extension.
        /// </summary>
        public static readonly string vMASCARA_ARQ_IMP_PROP_PORTO = "*.TXT";
        public static readonly string vMASCARA_ARQ_IMP_PROP_PORTO_NOVA = "*.PRP";
        public static readonly string vMASCARA_ARQ_IMP_PROP_ITAU_VIA_PORTO = "*.ITP";
        public static readonly string vMASCARA_ARQ_IMP_PROP_PORTO_ITAU_XML = "*.XML";
        public static readonly string vMASCARA_ARQ_IMP_PROP_ITAU_XPI = "*.XPI";
        public static readonly string vMASCARA_ARQ_IMP_PROP_PORTO_XPP = "*.XPP";
        public static readonly string vMASCARA_ARQ_IMP_APO_PORTO = "*.TXT";
        public static readonly string vMASCARA_ARQ_IMP_EMI_PORTO_NOVA = "*.APP";
        public static readonly string vMASCARA_ARQ_IMP_EMI_ITAU_VIA_PORTO = "*.ITE";
        /// <summary>
        /// Extensions carry the leading dot and are upper case, matching Path.GetExtension followed
        /// by ToUpper. For example, "a.prp" gives ".PRP".
        /// </summary>
        public static readonly string vEXTENSAO_ARQ_IMP_PROP_PORTO = ".TXT";
        public static readonly string vEXTENSAO_ARQ_IMP_PROP_PORTO_NOVA = ".PRP";
        public static readonly string vEXTENSAO_ARQ_IMP_PROP_ITAU_VIA_PORTO = ".ITP";
        public static readonly string vEXTENSAO_ARQ_IMP_PROP_PORTO_ITAU_XML = ".XML";
        public static readonly string vEXTENSAO_ARQ_IMP_PROP_ITAU_XPI = ".XPI";
        public static readonly string vEXTENSAO_ARQ_IMP_PROP_PORTO_XPP = ".XPP";
        public static readonly string vEXTENSAO_ARQ_IMP_EMI_PORTO = ".TXT";
        public static readonly string vEXTENSAO_ARQ_IMP_EMI_PORTO_NOVA = ".APP";
        public static readonly string vEXTENSAO_ARQ_IMP_EMI_ITAU_VIA_PORTO = ".ITE";

        public static readonly string vMASCARA_ARQ_APO_DIGITAL_FORMATO_PDF = "*.PDF";
        /// <summary>
        /// The two EDIWEB PDF masks differ only by the hyphen, matching
        /// vTIPO_DOCUMENTO_APOLICE_EDIWEB and its hyphenated form.
        /// </summary>
        public static readonly string vMASCARA_ARQ_APO_DIGITAL_EDIWEB_CONSULTA_APOLICES_FORMATO_PDF = "*ConsultaApolices*.PDF";
        public static readonly string vMASCARA_ARQ_APO_DIGITAL_EDIWEB_CONSULTA_HIFEN_APOLICES_FORMATO_PDF = "*Consulta-Apolices*.PDF";
        /// <summary>
        /// A whole file name with no wildcard, so as a search pattern it matches only a file with
        /// exactly that name.
        /// </summary>
        public static readonly string vMASCARA_FAKE_ARQ_INEXISTENTE_APO_DIGITAL_FORMATO_PDF__FORCANDO_IMPORTACAO_EDIWEB = "ARQUIVO_INEXISTENTE_FORCANDO_IMPORTACAO_EDIWEB.PDF";

        /// <summary>
        /// Parts of the names of the files that EDIWEB downloads.
        /// </summary>
        public static readonly string vTIPO_DOCUMENTO_APOLICE_EDIWEB = "ConsultaApolices";
        /// <summary>
        /// Policies and commission statements each have two name forms, with and without a hyphen.
        /// A check for only one form misses files named the other way.
        /// </summary>
        public static readonly string vTIPO_DOCUMENTO_APOLICE_COM_HIFEN_EDIWEB = "Consulta-Apolices";
        public static readonly string vTIPO_DOCUMENTO_EXTRATO_COMISSOES_EDIWEB = "ExtratoComissoes";
        public static readonly string vTIPO_DOCUMENTO_EXTRATO_COMISSOES_2_EDIWEB = "Extrato-Comissoes";
        public static readonly string vTIPO_DOCUMENTO_PARCELAS_PENDENTES_EDIWEB = "ParcelasPendentes";
        public static readonly string vTIPO_DOCUMENTO_DOCUMENTOS_EMITIDOS_EDIWEB = "DocumentosEmitidos";
        public static readonly string vTIPO_DOCUMENTO_RENOV_APOLICES_EDIWEB = "RenovApolices";
        public static readonly string vTIPO_DOCUMENTO_CRITICADOS_EDIWEB = "Criticados";

        /// <summary>
        /// Days.
        /// </summary>
        public static readonly int vDIAS_IMP_EXCLUSAO = 30;
        /// <summary>
        /// Also days. It has the same value, 30, as vDIAS_IMP_EXCLUSAO, but is a separate field.
        /// </summary>
        public static readonly int vDIAS_VERIFICA_VIGENCIA = 30;

        #endregion

        #region Importações

        /// <summary>
        /// SUSEP codes of the insurers (instanciarSeguradora switches on the known ones).
        /// </summary>
        public static readonly string imp_SEG_COD_SUSEP_ALLIANZ = "5177";
        /// <summary>
        /// Kept as strings, so comparisons are done on text: "5177" does not equal "05177", and it
        /// does not equal the integer 5177.
        /// </summary>
        public static readonly string imp_SEG_COD_SUSEP_AZUL = "5355";
        public static readonly string imp_SEG_COD_SUSEP_BRADESCO = "5444";
        public static readonly string imp_SEG_COD_SUSEP_HDI = "6572";
        public static readonly string imp_SEG_COD_SUSEP_LIBERTY = "5185";
        public static readonly string imp_SEG_COD_SUSEP_MAPFRE = "6238";
        public static readonly string imp_SEG_COD_SUSEP_SULAMERICA = "5118";
        public static readonly string imp_SEG_COD_SUSEP_TOKIOMARINE = "5916";
        public static readonly string imp_SEG_COD_SUSEP_ITAU = "5321";
        public static readonly string imp_SEG_COD_SUSEP_ALVAVIK = "5720";
        public static readonly string imp_SEG_COD_SUSEP_VELBEREL = "5886";
        public static readonly string imp_SEG_COD_SUSEP_ALFA = "5011";
        public static readonly string imp_SEG_COD_SUSEP_ALIRO = "5029";
        public static readonly string imp_SEG_COD_SUSEP_INDIANA = "5037";
        public static readonly string imp_SEG_COD_SUSEP_MARITIMA = "5045";
        public static readonly string imp_SEG_COD_SUSEP_ROYAL = "5053";
        public static readonly string imp_SEG_COD_SUSEP_UNIBANCO = "5061";

        /// <summary>
        /// Coverage codes of the WinBônus coverage table, the same numbers the importers write as
        /// literals (331 casco, 334/335 RCF, 336/337 APP).
        /// </summary>
        public static readonly int CODIGOWB_COBERTURA_OUTROS_GENERICO = 1;
        /// <summary>
        /// 1 is the generic fallback coverage, described by DESCRICAO_WB_COBERTURA_OUTROS_GENERICO.
        /// </summary>
        public static readonly int CODIGOWB_COBERTURA_CASCO_VALOR_MERCADO = 331;
        public static readonly int CODIGOWB_COBERTURA_CASCO_VALOR_DETERMINADO = 332;
        public static readonly int CODIGOWB_COBERTURA_APP_MORTE = 336;
        public static readonly int CODIGOWB_COBERTURA_APP_INVALIDEZ = 337;
        /// <summary>
        /// Sub-branch "31" as text, the same value as valSAS_CODIGO_RAMO_AUTO.
        /// </summary>
        public static readonly string CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO = "31";
        public static readonly string DESCRICAO_WB_COBERTURA_OUTROS_GENERICO = "OUTROS-GENERICO";
        /// <summary>
        /// "CLÁUSULAS" has an accented Á, so an unaccented comparison misses it.
        /// </summary>
        public static readonly string DESCRICAO_WB_COBERTURA_CLAUSULA_GENERICA = "CLÁUSULAS";

        /// <summary>
        /// "N" means the payment method is not given. None of the PGTO_ codes use "N".
        /// </summary>
        public static readonly string PGTO_NAO_INFORMADO = "N";
        /// <summary>
        /// "U" is not used by any other marital status code in this class, so it adds a tenth
        /// status.
        /// </summary>
        public static readonly string UNIAO_ESTAVEL = "U";
        /// <summary>
        /// Copies CLIENTE_PROSPECT ("P"), which is declared far above. Static initializers run in
        /// the order written, so this line must stay below that field; moved above it, PROSPECT
        /// would be null.
        /// </summary>
        public static readonly string PROSPECT = CLIENTE_PROSPECT;

        /// <summary>
        /// Percent.
        /// </summary>
        public static readonly double CONST_DESC_PORTO_SEGUROS_CC = 5;

        /// <summary>
        /// cliente_contatos.forma_contato, as the importers also write it.
        /// </summary>
        public static readonly string formaContatoWB_EMAIL = "E-mail";
        /// <summary>
        /// Exact texts with abbreviations, dots and spaces. "Tel. Res." is a prefix of "Tel. Res.
        /// 1", so only an equality test keeps the two apart.
        /// </summary>
        public static readonly string FORMACONTATOWB_CELULAR = "Celular";
        public static readonly string FORMACONTATOWB_TELCOM = "Tel. Com.";
        public static readonly string FORMACONTATOWB_TELRESID = "Tel. Res.";
        public static readonly string FORMACONTATOWB_TELRESID_1 = "Tel. Res. 1";

        /// <summary>
        /// Both are 1, but they are separate fields: one for producer type and one for producer
        /// group.
        /// </summary>
        public static readonly int TIPO_PRODUTOR_A_CADASTRAR = 1;
        public static readonly int GRUPO_PRODUTOR_A_CADASTRAR = 1;
        /// <summary>
        /// Sequence names, each written as text.
        /// </summary>
        public static readonly string seqCLI = "clientes";
        public static readonly string seqTAB_COD_AUTO = "tabela_cod_auto";

        /// <summary>
        /// XML node names, with "proposta" as the parent. XML names are case-sensitive, so
        /// "Proposta" would not match.
        /// </summary>
        public static readonly string NO_PAI_PORTO = "proposta";
        public static readonly string NO_PROPOSTA_VO = "propostaVO";
        public static readonly string NO_COMISSAO = "comissao";

        /// <summary>
        /// SulAmérica document types in upper case without accents, compared as text.
        /// </summary>
        public static readonly string valSAS_TIPODOCUMENTO_ENDOSSO = "ENDOSSO";
        public static readonly string valSAS_TIPODOCUMENTO_RENOVACAO = "RENOVACAO";
        /// <summary>
        /// "31", the same text as CODIGOWB_SUBRAMO_PRINCIPAL_RAMO_AUTO.
        /// </summary>
        public static readonly string valSAS_CODIGO_RAMO_AUTO = "31";

        /// <summary>
        /// Bare name: callers put the "@" in front.
        /// </summary>
        public static readonly string parAPOE_NUM_PROPOSTA = "apoe_num_proposta";

        /// <summary>
        /// Columns of the item table and of the error report tables.
        /// </summary>
        public static readonly string fldAPOE_NUM_PROPOSTA = "apoe_num_proposta";
        /// <summary>
        /// fldAPOE_NUM_PROPOSTA and parAPOE_NUM_PROPOSTA hold the same text. One names the column;
        /// the other names the parameter that gets "@" in front.
        /// </summary>
        public static readonly string fldAPOE_NUM_APOLICE = "apoe_num_apolice";
        public static readonly string fldAPOEIT_OBJETO_SEGURO = "apoeit_objeto_seguro";
        /// <summary>
        /// The column names use mixed case and must match the error report table's columns as
        /// written.
        /// </summary>
        public static readonly string fldEhCloud = "EhCloud";
        public static readonly string fldNome_arq = "Nome_arq";
        public static readonly string fldNomeArqRecortado = "NomeArqRecortado";
        public static readonly string fldData_arq = "Data_arq";
        public static readonly string fldData_Vigencia_Ini = "Data_Vigencia_Ini";
        public static readonly string fldCPF_CGC = "CPF_CGC";
        public static readonly string fldPropostaSeg = "PropostaSeg";
        public static readonly string fldnome_cliente = "nome_cliente";
        public static readonly string fldErro = "Erro";
        public static readonly string fldErroTecnico = "ErroTecnico";
        public static readonly string fldRamo = "Ramo";
        public static readonly string fldParcelas = "Parcelas";
        public static readonly string fldPremioLiquido = "PremioLiquido";
        public static readonly string fldPremioTotal = "PremioTotal";
        public static readonly string fldUrl = "Url";

        /// <summary>
        /// S and C as text. The enum below holds its two modes as the numbers 0 and 1 instead.
        /// </summary>
        public static readonly string ipacdSEGURADORAS = "S";
        public static readonly string ipacdCORRETORES_FILIAIS = "C";

        /// <summary>
        /// CControles sets the two ipapdcd modes from controles.tipo_imp_corfil_proposta; the
        /// importers test them under the other names: from the insurer's default broker, or from
        /// the broker/branch pairs of the EDIWEB codes.
        /// </summary>
        public enum ImportarPropostasApartirDoCadastroDe
        {
            /// <summary>
            /// 0 is the default value of the enum, so an unset field of this type holds this mode.
            /// </summary>
            ipapdcdSeguradoras,
            /// <summary>
            /// 1. The four names below are aliases of 0 or 1 and add no new values.
            /// </summary>
            ipapdcdCorretoresFiliais,
            /// <summary>
            /// Because aliases share values, Enum.ToString on 1 may return any of its names. A
            /// switch also cannot have case labels for two aliases of the same value.
            /// </summary>
            APARTIR_CADASTRO_DO_CORRETOR_PADRAO = ipapdcdSeguradoras,
            APARTIR_CADASTRO_DO_CLIENTE_EDIWEB = ipapdcdCorretoresFiliais,
            CORRETORAS = ipapdcdCorretoresFiliais,
            COD_UMA_FILIAL_PARA_VARIOS_CORRETORES = ipapdcdCorretoresFiliais
        }

        /// <summary>
        /// At most 3 integration tries for the same quote.
        /// </summary>
        public static readonly int NUM_MAX_TENTATIVAS_INTEGRACAO_MESMA_COTACAO = 3;

        /// <summary>
        /// Seconds.
        /// </summary>
        public static readonly int TIMEOUT_SQLCOMMAND = 300;
        /// <summary>
        /// SqlCommand.CommandTimeout is in seconds: 300 is 5 minutes and 900 is 15 minutes.
        /// </summary>
        public static readonly int TIMEOUT_MAIOR_SQLCOMMAND = 900;
        public static readonly int TIMEOUT_SQLCOMMAND_WEB_MALA_DIRETA = 900;
        /// <summary>
        /// Copies TIMEOUT_BACKUP_RESTORE (900) from the Backup region. Static fields take their
        /// values in the order written, so this line must stay after that field or it reads 0.
        /// </summary>
        public static readonly int valTIMEOUT_BACKUP_RESTORE = TIMEOUT_BACKUP_RESTORE;

        /// <summary>
        /// The bounds of SQL Server's datetime type. DateTime.MinValue falls before the lower
        /// bound, and that type rejects it.
        /// </summary>
        public static readonly DateTime DATA_MINIMA_MSSQL = new DateTime(1753, 1, 1);
        /// <summary>
        /// Midnight at the start of the last day, so a value later that same day is greater than
        /// this bound while still inside datetime's range.
        /// </summary>
        public static readonly DateTime DATA_MAXIMA_MSSQL = new DateTime(9999, 12, 31);

        #endregion

        #region Telefones

        /// <summary>
        /// One member, Fixo, with the value 0.
        /// </summary>
        public enum TipoTelefone { Fixo }

        /// <summary>
        /// 2 + 8 = 10 digits for a fixed-line number together with its area code.
        /// </summary>
        public static readonly int tntTAM_DDD = 2;
        public static readonly int tntTAM_NUMERO_TEL_FIXO = 8;

        #endregion

        #region Parâmetros SQL

        /// <summary>
        /// A SqlParameter belongs to one command only, so each read gives a new one, named as its
        /// strPARAM_ placeholder.
        /// </summary>
        private static SqlParameter novoParametro(string nome)
        {
            // Only the name is set. Value stays null and Direction stays Input (SqlParameter's
            // defaults) until the caller sets them.
            return new SqlParameter() { ParameterName = nome };
        }

        /// <summary>
        /// Each name starts with "@", the SQL Server parameter marker, and must match a placeholder
        /// in the SQL text.
        /// </summary>
        public static readonly string strPARAM_MELDAREL_TABELA_B = "@meldarel_tabela_b";
        public static readonly string strPARAM_MELDAREL_TABELA_C = "@meldarel_tabela_c";
        public static readonly string strPARAM_WB_ACESSOS_GRUPOS_GRUPO = "@wb_acessos_grupos_grupo";
        public static readonly string strPARAM_WB_ACESSOS_GRUPOS_GRUPO_DESTINO = "@wb_acessos_grupos_grupo_destino";
        public static readonly string strPARAM_WB_ACESSOS_OPCOES_GRUPO = "@wb_acessos_opcoes_grupo";
        public static readonly string strPARAM_WB_ACESSOS_OPCOES_GRUPO_GRUPO_COPIADO = "@wb_acessos_opcoes_grupo_grupo_copiado";
        public static readonly string strPARAM_WB_ACESSOS_OPCOES_GRUPO_GRUPO_DESTINO = "@wb_acessos_opcoes_grupo_grupo_destino";
        public static readonly string strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA = "@wb_apolices_elem_apoe_num_proposta";
        public static readonly string strPARAM_WB_ASPNET_ROLES_GRUPO = "@wb_aspnet_roles_grupo";
        public static readonly string strPARAM_WB_ASPNET_ROLES_LOWEREDROLENAME = "@wb_aspnet_roles_loweredrolename";
        public static readonly string strPARAM_WB_ASPNET_ROLES_ROLENAME = "@wb_aspnet_roles_rolename";
        public static readonly string strPARAM_WB_ASPNET_USERS_USERNAME = "@wb_aspnet_users_username";
        public static readonly string strPARAM_WB_CLIENTES_ACOES_P_NUM_ACAO = "@wb_clientes_acoes_p_num_acao";
        public static readonly string strPARAM_WB_CLIENTES_CLIENTE = "@wb_clientes_cliente";
        public static readonly string strPARAM_WB_CONTROLES_BAIRRO = "@wb_controles_bairro";
        public static readonly string strPARAM_WB_CONTROLES_CEP = "@wb_controles_cep";
        public static readonly string strPARAM_WB_CONTROLES_CIDADE = "@wb_controles_cidade";
        public static readonly string strPARAM_WB_CONTROLES_CODIGOEDIWEB = "@wb_controles_codigoediweb";
        public static readonly string strPARAM_WB_CONTROLES_EMAIL = "@wb_controles_email";
        public static readonly string strPARAM_WB_CONTROLES_FANTASIA = "@wb_controles_fantasia";
        public static readonly string strPARAM_WB_CONTROLES_FAX = "@wb_controles_fax";
        public static readonly string strPARAM_WB_CONTROLES_LOGRADOURO = "@wb_controles_logradouro";
        public static readonly string strPARAM_WB_CONTROLES_TELEFONE = "@wb_controles_telefone";
        public static readonly string strPARAM_WB_CONTROLES_UF = "@wb_controles_uf";
        public static readonly string strPARAM_WB_CONTROLES_URL = "@wb_controles_url";
        public static readonly string strPARAM_WB_CORRETORES_CORRETOR = "@wb_corretores_corretor";
        public static readonly string strPARAM_WB_FILIAIS_FILAL = "@wb_filiais_filal";
        public static readonly string strPARAM_WB_GRUPOS_ACESSA_CLIENTE_FILIAL = "@wb_grupos_acessa_cliente_filial";
        public static readonly string strPARAM_WB_GRUPOS_ALTERA_COMISS_CORR_DT_EFETIVA = "@wb_grupos_altera_comiss_corr_dt_efetiva";
        public static readonly string strPARAM_WB_GRUPOS_ALTERA_COMISS_PROD_DT_EFETIVA = "@wb_grupos_altera_comiss_prod_dt_efetiva";
        public static readonly string strPARAM_WB_GRUPOS_COMISSAO_CORRETOR = "@wb_grupos_comissao_corretor";
        public static readonly string strPARAM_WB_GRUPOS_CORRETOR = "@wb_grupos_corretor";
        public static readonly string strPARAM_WB_GRUPOS_CORRETORES_CORRETOR = "@wb_grupos_corretores_corretor";
        public static readonly string strPARAM_WB_GRUPOS_CORRETORES_GRUPO = "@wb_grupos_corretores_grupo";
        public static readonly string strPARAM_WB_GRUPOS_CORRETORES_GRUPO_COPIADO = "@wb_grupos_corretores_grupo_copiado";
        public static readonly string strPARAM_WB_GRUPOS_CORRETORES_GRUPO_DESTINO = "@wb_grupos_corretores_grupo_destino";
        public static readonly string strPARAM_WB_GRUPOS_CRITICA_DIAS_VIG_APOL = "@wb_grupos_critica_dias_vig_apol";
        public static readonly string strPARAM_WB_GRUPOS_DESCRICAO = "@wb_grupos_descricao";
        public static readonly string strPARAM_WB_GRUPOS_FILIAIS_FILIAL = "@wb_grupos_filiais_filial";
        public static readonly string strPARAM_WB_GRUPOS_FILIAIS_GRUPO = "@wb_grupos_filiais_grupo";
        public static readonly string strPARAM_WB_GRUPOS_FILIAIS_GRUPO_COPIADO = "@wb_grupos_filiais_grupo_copiado";
        public static readonly string strPARAM_WB_GRUPOS_FILIAIS_GRUPO_DESTINO = "@wb_grupos_filiais_grupo_destino";
        public static readonly string strPARAM_WB_GRUPOS_FILIAL = "@wb_grupos_filial";
        public static readonly string strPARAM_WB_GRUPOS_GRUPO = "@wb_grupos_grupo";
        public static readonly string strPARAM_WB_GRUPOS_GRUPO_DESTINO = "@wb_grupos_grupo_destino";
        public static readonly string strPARAM_WB_GRUPOS_GRUPO_PRODUTOR = "@wb_grupos_grupo_produtor";
        public static readonly string strPARAM_WB_GRUPOS_GRUPO_RAMO = "@wb_grupos_grupo_ramo";
        public static readonly string strPARAM_WB_GRUPOS_PAGTO_TIPO_PROD = "@wb_grupos_pagto_tipo_prod";
        public static readonly string strPARAM_WB_GRUPOS_PODE_EXPORTAR_DADOS = "@wb_grupos_pode_exportar_dados";
        public static readonly string strPARAM_WB_GRUPOS_TODOS_CORRETOR = "@wb_grupos_todos_corretor";
        public static readonly string strPARAM_WB_GRUPOS_TODOS_FILIAL = "@wb_grupos_todos_filial";
        public static readonly string strPARAM_WB_GRUPOS_TODOS_GRUPO_PRODUTOR = "@wb_grupos_todos_grupo_produtor";
        public static readonly string strPARAM_WB_GRUPOS_TODOS_GRUPO_RAMO = "@wb_grupos_todos_grupo_ramo";
        public static readonly string strPARAM_WB_LOG_ENVIO_SMS_LES_DATA_ENVIO_ATE = "@wb_log_envio_sms_les_data_envio_ate";
        public static readonly string strPARAM_WB_LOG_ENVIO_SMS_LES_DATA_ENVIO_DESDE = "@wb_log_envio_sms_les_data_envio_desde";
        public static readonly string strPARAM_WB_MALA_ANIVERSARIO_MALA_ASSUNTO_EMAIL = "@wb_mala_aniversario_mala_assunto_email";
        public static readonly string strPARAM_WB_MALA_ANIVERSARIO_MALA_CAMINHO_DOC = "@wb_mala_aniversario_mala_caminho_doc";
        public static readonly string strPARAM_WB_MALA_ANIVERSARIO_MALA_DIAS_ANTEC = "@wb_mala_aniversario_mala_dias_antec";
        public static readonly string strPARAM_WB_MALA_EMISSAO_MALA_ASSUNTO_EMAIL = "@wb_mala_emissao_mala_assunto_email";
        public static readonly string strPARAM_WB_MALA_EMISSAO_MALA_CAMINHO_DOC = "@wb_mala_emissao_mala_caminho_doc";
        public static readonly string strPARAM_WB_MALA_EMISSAO_MALA_DIAS_APOS = "@wb_mala_emissao_mala_dias_apos";
        public static readonly string strPARAM_WB_MALA_VENCCNH_MALA_ASSUNTO_EMAIL = "@wb_mala_venccnh_mala_assunto_email";
        public static readonly string strPARAM_WB_MALA_VENCCNH_MALA_CAMINHO_DOC = "@wb_mala_venccnh_mala_caminho_doc";
        public static readonly string strPARAM_WB_MALA_VENCCNH_MALA_DIAS_ANTEC = "@wb_mala_venccnh_mala_dias_antec";
        public static readonly string strPARAM_WB_SEGURADORAS_SEG_CODIGO = "@seg_codigo";
        public static readonly string strPARAM_WB_USUARIOS_CLIENTE = "@wb_usuarios_cliente";
        public static readonly string strPARAM_WB_USUARIOS_DIAS_ACESSO = "@wb_usuarios_dias_acesso";
        public static readonly string strPARAM_WB_USUARIOS_DIAS_RENOVAR_SENHA = "@wb_usuarios_dias_renovar_senha";
        public static readonly string strPARAM_WB_USUARIOS_E_MAIL = "@wb_usuarios_e_mail";
        public static readonly string strPARAM_WB_USUARIOS_GRUPO = "@wb_usuarios_grupo";
        public static readonly string strPARAM_WB_USUARIOS_GRUPO_CLIENTE = "@wb_usuarios_grupo_cliente";
        public static readonly string strPARAM_WB_USUARIOS_HORARIO_FIM = "@wb_usuarios_horario_fim";
        public static readonly string strPARAM_WB_USUARIOS_HORARIO_INICIO = "@wb_usuarios_horario_inicio";
        public static readonly string strPARAM_WB_USUARIOS_INSUCESSOS_LOGIN = "@wb_usuarios_insucessos_login";
        public static readonly string strPARAM_WB_USUARIOS_LISTA_IP = "@wb_usuarios_lista_ip";
        public static readonly string strPARAM_WB_USUARIOS_LISTA_MACADDRESS = "@wb_usuarios_lista_macaddress";
        public static readonly string strPARAM_WB_USUARIOS_NOME = "@wb_usuarios_nome";
        public static readonly string strPARAM_WB_USUARIOS_NOME_COMPLETO = "@wb_usuarios_nome_completo";
        public static readonly string strPARAM_WB_USUARIOS_PREFIXO_REDE = "@wb_usuarios_prefixo_rede";
        public static readonly string strPARAM_WB_USUARIOS_PRODUTOR = "@wb_usuarios_produtor";
        public static readonly string strPARAM_WB_USUARIOS_SENHA = "@wb_usuarios_senha";
        public static readonly string strPARAM_WB_USUARIOS_SITUACAO = "@wb_usuarios_situacao";
        public static readonly string strPARAM_WB_USUARIOS_TIPO_ACESSO = "@wb_usuarios_tipo_acesso";
        public static readonly string strPARAM_WB_USUARIOS_USUARIO_ACAO = "@wb_usuarios_usuario_acao";
        public static readonly string strPARAM_WB_USUARIOS_USUARIO_PENDENCIA = "@wb_usuarios_usuario_pendencia";
        /// <summary>
        /// Its property, paramwb_CONTROLES_DASHB_DEFAULT_INICIAL, starts with a lowercase "wb".
        /// </summary>
        public static readonly string strPARAM_WB_CONTROLES_DASHB_DEFAULT_INICIAL = "@wb_controles_dashb_default_inicial";

        /// <summary>
        /// Every read returns a new object. So cmd.Parameters.Add(CWB.paramX) followed by
        /// CWB.paramX.Value = 5 sets the value on a second, unused parameter. Keep the first read
        /// in a local variable and set Value on that.
        /// </summary>
        public static SqlParameter paramMELDAREL_TABELA_B { get { return novoParametro(strPARAM_MELDAREL_TABELA_B); } }
        public static SqlParameter paramMELDAREL_TABELA_C { get { return novoParametro(strPARAM_MELDAREL_TABELA_C); } }
        public static SqlParameter paramWB_ACESSOS_GRUPOS_GRUPO { get { return novoParametro(strPARAM_WB_ACESSOS_GRUPOS_GRUPO); } }
        public static SqlParameter paramWB_ACESSOS_GRUPOS_GRUPO_DESTINO { get { return novoParametro(strPARAM_WB_ACESSOS_GRUPOS_GRUPO_DESTINO); } }
        public static SqlParameter paramWB_ACESSOS_OPCOES_GRUPO { get { return novoParametro(strPARAM_WB_ACESSOS_OPCOES_GRUPO); } }
        public static SqlParameter paramWB_ACESSOS_OPCOES_GRUPO_GRUPO_COPIADO { get { return novoParametro(strPARAM_WB_ACESSOS_OPCOES_GRUPO_GRUPO_COPIADO); } }
        public static SqlParameter paramWB_ACESSOS_OPCOES_GRUPO_GRUPO_DESTINO { get { return novoParametro(strPARAM_WB_ACESSOS_OPCOES_GRUPO_GRUPO_DESTINO); } }
        public static SqlParameter paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA { get { return novoParametro(strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA); } }
        public static SqlParameter paramWB_ASPNET_ROLES_GRUPO { get { return novoParametro(strPARAM_WB_ASPNET_ROLES_GRUPO); } }
        public static SqlParameter paramWB_ASPNET_ROLES_LOWEREDROLENAME { get { return novoParametro(strPARAM_WB_ASPNET_ROLES_LOWEREDROLENAME); } }
        public static SqlParameter paramWB_ASPNET_ROLES_ROLENAME { get { return novoParametro(strPARAM_WB_ASPNET_ROLES_ROLENAME); } }
        public static SqlParameter paramWB_ASPNET_USERS_USERNAME { get { return novoParametro(strPARAM_WB_ASPNET_USERS_USERNAME); } }
        public static SqlParameter paramWB_CLIENTES_ACOES_P_NUM_ACAO { get { return novoParametro(strPARAM_WB_CLIENTES_ACOES_P_NUM_ACAO); } }
        public static SqlParameter paramWB_CLIENTES_CLIENTE { get { return novoParametro(strPARAM_WB_CLIENTES_CLIENTE); } }
        public static SqlParameter paramWB_CONTROLES_BAIRRO { get { return novoParametro(strPARAM_WB_CONTROLES_BAIRRO); } }
        public static SqlParameter paramWB_CONTROLES_CEP { get { return novoParametro(strPARAM_WB_CONTROLES_CEP); } }
        public static SqlParameter paramWB_CONTROLES_CIDADE { get { return novoParametro(strPARAM_WB_CONTROLES_CIDADE); } }
        public static SqlParameter paramWB_CONTROLES_CODIGOEDIWEB { get { return novoParametro(strPARAM_WB_CONTROLES_CODIGOEDIWEB); } }
        public static SqlParameter paramWB_CONTROLES_EMAIL { get { return novoParametro(strPARAM_WB_CONTROLES_EMAIL); } }
        public static SqlParameter paramWB_CONTROLES_FANTASIA { get { return novoParametro(strPARAM_WB_CONTROLES_FANTASIA); } }
        public static SqlParameter paramWB_CONTROLES_FAX { get { return novoParametro(strPARAM_WB_CONTROLES_FAX); } }
        public static SqlParameter paramWB_CONTROLES_LOGRADOURO { get { return novoParametro(strPARAM_WB_CONTROLES_LOGRADOURO); } }
        public static SqlParameter paramWB_CONTROLES_TELEFONE { get { return novoParametro(strPARAM_WB_CONTROLES_TELEFONE); } }
        public static SqlParameter paramWB_CONTROLES_UF { get { return novoParametro(strPARAM_WB_CONTROLES_UF); } }
        public static SqlParameter paramWB_CONTROLES_URL { get { return novoParametro(strPARAM_WB_CONTROLES_URL); } }
        public static SqlParameter paramWB_CORFIL_CODIGO_EDIWEB { get { return novoParametro("@CORFIL_CODIGO_EDIWEB"); } }
        public static SqlParameter paramWB_CORRETORES_CORRETOR { get { return novoParametro(strPARAM_WB_CORRETORES_CORRETOR); } }
        /// <summary>
        /// Reads strPARAM_WB_FILIAIS_FILAL. The property name and the field name differ.
        /// </summary>
        public static SqlParameter paramWB_FILIAIS_FILIAL { get { return novoParametro(strPARAM_WB_FILIAIS_FILAL); } }
        public static SqlParameter paramWB_GRUPOS_ACESSA_CLIENTE_FILIAL { get { return novoParametro(strPARAM_WB_GRUPOS_ACESSA_CLIENTE_FILIAL); } }
        public static SqlParameter paramWB_GRUPOS_ALTERA_COMISS_CORR_DT_EFETIVA { get { return novoParametro(strPARAM_WB_GRUPOS_ALTERA_COMISS_CORR_DT_EFETIVA); } }
        public static SqlParameter paramWB_GRUPOS_ALTERA_COMISS_PROD_DT_EFETIVA { get { return novoParametro(strPARAM_WB_GRUPOS_ALTERA_COMISS_PROD_DT_EFETIVA); } }
        public static SqlParameter paramWB_GRUPOS_COMISSAO_CORRETOR { get { return novoParametro(strPARAM_WB_GRUPOS_COMISSAO_CORRETOR); } }
        public static SqlParameter paramWB_GRUPOS_CORRETOR { get { return novoParametro(strPARAM_WB_GRUPOS_CORRETOR); } }
        public static SqlParameter paramWB_GRUPOS_CORRETORES_CORRETOR { get { return novoParametro(strPARAM_WB_GRUPOS_CORRETORES_CORRETOR); } }
        public static SqlParameter paramWB_GRUPOS_CORRETORES_GRUPO { get { return novoParametro(strPARAM_WB_GRUPOS_CORRETORES_GRUPO); } }
        public static SqlParameter paramWB_GRUPOS_CORRETORES_GRUPO_COPIADO { get { return novoParametro(strPARAM_WB_GRUPOS_CORRETORES_GRUPO_COPIADO); } }
        public static SqlParameter paramWB_GRUPOS_CORRETORES_GRUPO_DESTINO { get { return novoParametro(strPARAM_WB_GRUPOS_CORRETORES_GRUPO_DESTINO); } }
        public static SqlParameter paramWB_GRUPOS_CRITICA_DIAS_VIG_APOL { get { return novoParametro(strPARAM_WB_GRUPOS_CRITICA_DIAS_VIG_APOL); } }
        public static SqlParameter paramWB_GRUPOS_DESCRICAO { get { return novoParametro(strPARAM_WB_GRUPOS_DESCRICAO); } }
        public static SqlParameter paramWB_GRUPOS_FILIAIS_FILIAL { get { return novoParametro(strPARAM_WB_GRUPOS_FILIAIS_FILIAL); } }
        public static SqlParameter paramWB_GRUPOS_FILIAIS_GRUPO { get { return novoParametro(strPARAM_WB_GRUPOS_FILIAIS_GRUPO); } }
        public static SqlParameter paramWB_GRUPOS_FILIAIS_GRUPO_COPIADO { get { return novoParametro(strPARAM_WB_GRUPOS_FILIAIS_GRUPO_COPIADO); } }
        public static SqlParameter paramWB_GRUPOS_FILIAIS_GRUPO_DESTINO { get { return novoParametro(strPARAM_WB_GRUPOS_FILIAIS_GRUPO_DESTINO); } }
        public static SqlParameter paramWB_GRUPOS_FILIAL { get { return novoParametro(strPARAM_WB_GRUPOS_FILIAL); } }
        public static SqlParameter paramWB_GRUPOS_GRUPO { get { return novoParametro(strPARAM_WB_GRUPOS_GRUPO); } }
        public static SqlParameter paramWB_GRUPOS_GRUPO_DESTINO { get { return novoParametro(strPARAM_WB_GRUPOS_GRUPO_DESTINO); } }
        public static SqlParameter paramWB_GRUPOS_GRUPO_PRODUTOR { get { return novoParametro(strPARAM_WB_GRUPOS_GRUPO_PRODUTOR); } }
        public static SqlParameter paramWB_GRUPOS_GRUPO_RAMO { get { return novoParametro(strPARAM_WB_GRUPOS_GRUPO_RAMO); } }
        public static SqlParameter paramWB_GRUPOS_PAGTO_TIPO_PROD { get { return novoParametro(strPARAM_WB_GRUPOS_PAGTO_TIPO_PROD); } }
        public static SqlParameter paramWB_GRUPOS_PODE_EXPORTAR_DADOS { get { return novoParametro(strPARAM_WB_GRUPOS_PODE_EXPORTAR_DADOS); } }
        public static SqlParameter paramWB_GRUPOS_TODOS_CORRETOR { get { return novoParametro(strPARAM_WB_GRUPOS_TODOS_CORRETOR); } }
        public static SqlParameter paramWB_GRUPOS_TODOS_FILIAL { get { return novoParametro(strPARAM_WB_GRUPOS_TODOS_FILIAL); } }
        public static SqlParameter paramWB_GRUPOS_TODOS_GRUPO_PRODUTOR { get { return novoParametro(strPARAM_WB_GRUPOS_TODOS_GRUPO_PRODUTOR); } }
        public static SqlParameter paramWB_GRUPOS_TODOS_GRUPO_RAMO { get { return novoParametro(strPARAM_WB_GRUPOS_TODOS_GRUPO_RAMO); } }
        public static SqlParameter paramWB_LOG_ENVIO_SMS_LES_DATA_ENVIO_ATE { get { return novoParametro(strPARAM_WB_LOG_ENVIO_SMS_LES_DATA_ENVIO_ATE); } }
        public static SqlParameter paramWB_LOG_ENVIO_SMS_LES_DATA_ENVIO_DESDE { get { return novoParametro(strPARAM_WB_LOG_ENVIO_SMS_LES_DATA_ENVIO_DESDE); } }
        public static SqlParameter paramWB_MALA_ANIVERSARIO_MALA_ASSUNTO_EMAIL { get { return novoParametro(strPARAM_WB_MALA_ANIVERSARIO_MALA_ASSUNTO_EMAIL); } }
        public static SqlParameter paramWB_MALA_ANIVERSARIO_MALA_CAMINHO_DOC { get { return novoParametro(strPARAM_WB_MALA_ANIVERSARIO_MALA_CAMINHO_DOC); } }
        public static SqlParameter paramWB_MALA_ANIVERSARIO_MALA_DIAS_ANTEC { get { return novoParametro(strPARAM_WB_MALA_ANIVERSARIO_MALA_DIAS_ANTEC); } }
        public static SqlParameter paramWB_MALA_EMISSAO_MALA_ASSUNTO_EMAIL { get { return novoParametro(strPARAM_WB_MALA_EMISSAO_MALA_ASSUNTO_EMAIL); } }
        public static SqlParameter paramWB_MALA_EMISSAO_MALA_CAMINHO_DOC { get { return novoParametro(strPARAM_WB_MALA_EMISSAO_MALA_CAMINHO_DOC); } }
        public static SqlParameter paramWB_MALA_EMISSAO_MALA_DIAS_APOS { get { return novoParametro(strPARAM_WB_MALA_EMISSAO_MALA_DIAS_APOS); } }
        public static SqlParameter paramWB_MALA_VENCCNH_MALA_ASSUNTO_EMAIL { get { return novoParametro(strPARAM_WB_MALA_VENCCNH_MALA_ASSUNTO_EMAIL); } }
        public static SqlParameter paramWB_MALA_VENCCNH_MALA_CAMINHO_DOC { get { return novoParametro(strPARAM_WB_MALA_VENCCNH_MALA_CAMINHO_DOC); } }
        public static SqlParameter paramWB_MALA_VENCCNH_MALA_DIAS_ANTEC { get { return novoParametro(strPARAM_WB_MALA_VENCCNH_MALA_DIAS_ANTEC); } }
        public static SqlParameter paramWB_SEGURADORAS_SEG_CODIGO { get { return novoParametro(strPARAM_WB_SEGURADORAS_SEG_CODIGO); } }
        public static SqlParameter paramWB_USUARIOS_CLIENTE { get { return novoParametro(strPARAM_WB_USUARIOS_CLIENTE); } }
        public static SqlParameter paramWB_USUARIOS_DIAS_ACESSO { get { return novoParametro(strPARAM_WB_USUARIOS_DIAS_ACESSO); } }
        public static SqlParameter paramWB_USUARIOS_DIAS_RENOVAR_SENHA { get { return novoParametro(strPARAM_WB_USUARIOS_DIAS_RENOVAR_SENHA); } }
        public static SqlParameter paramWB_USUARIOS_E_MAIL { get { return novoParametro(strPARAM_WB_USUARIOS_E_MAIL); } }
        public static SqlParameter paramWB_USUARIOS_GRUPO { get { return novoParametro(strPARAM_WB_USUARIOS_GRUPO); } }
        public static SqlParameter paramWB_USUARIOS_GRUPO_CLIENTE { get { return novoParametro(strPARAM_WB_USUARIOS_GRUPO_CLIENTE); } }
        public static SqlParameter paramWB_USUARIOS_HORARIO_FIM { get { return novoParametro(strPARAM_WB_USUARIOS_HORARIO_FIM); } }
        public static SqlParameter paramWB_USUARIOS_HORARIO_INICIO { get { return novoParametro(strPARAM_WB_USUARIOS_HORARIO_INICIO); } }
        public static SqlParameter paramWB_USUARIOS_INSUCESSOS_LOGIN { get { return novoParametro(strPARAM_WB_USUARIOS_INSUCESSOS_LOGIN); } }
        public static SqlParameter paramWB_USUARIOS_LISTA_IP { get { return novoParametro(strPARAM_WB_USUARIOS_LISTA_IP); } }
        public static SqlParameter paramWB_USUARIOS_LISTA_MACADDRESS { get { return novoParametro(strPARAM_WB_USUARIOS_LISTA_MACADDRESS); } }
        public static SqlParameter paramWB_USUARIOS_NOME { get { return novoParametro(strPARAM_WB_USUARIOS_NOME); } }
        public static SqlParameter paramWB_USUARIOS_NOME_COMPLETO { get { return novoParametro(strPARAM_WB_USUARIOS_NOME_COMPLETO); } }
        public static SqlParameter paramWB_USUARIOS_PREFIXO_REDE { get { return novoParametro(strPARAM_WB_USUARIOS_PREFIXO_REDE); } }
        public static SqlParameter paramWB_USUARIOS_PRODUTOR { get { return novoParametro(strPARAM_WB_USUARIOS_PRODUTOR); } }
        public static SqlParameter paramWB_USUARIOS_SENHA { get { return novoParametro(strPARAM_WB_USUARIOS_SENHA); } }
        public static SqlParameter paramWB_USUARIOS_SITUACAO { get { return novoParametro(strPARAM_WB_USUARIOS_SITUACAO); } }
        public static SqlParameter paramWB_USUARIOS_TIPO_ACESSO { get { return novoParametro(strPARAM_WB_USUARIOS_TIPO_ACESSO); } }
        public static SqlParameter paramWB_USUARIOS_USUARIO_ACAO { get { return novoParametro(strPARAM_WB_USUARIOS_USUARIO_ACAO); } }
        public static SqlParameter paramWB_USUARIOS_USUARIO_PENDENCIA { get { return novoParametro(strPARAM_WB_USUARIOS_USUARIO_PENDENCIA); } }
        /// <summary>
        /// The property name begins with a lowercase "wb", unlike the rest.
        /// </summary>
        public static SqlParameter paramwb_CONTROLES_DASHB_DEFAULT_INICIAL { get { return novoParametro(strPARAM_WB_CONTROLES_DASHB_DEFAULT_INICIAL); } }

        #endregion

    }
}
