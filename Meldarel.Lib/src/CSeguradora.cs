/*
 * Loads and holds one insurer's import settings from the seguradoras table: proposal, policy and
 * commission paths, default broker and branch, web-service login and password, and file-name mask
 * lists. instanciarSeguradora picks a subclass by insurer code, and the two-argument constructor
 * runs overridable loaders that subclasses use to fill masks and service settings. The instance
 * query methods share the conn, cmd and drReader fields and open and close conn inside each call,
 * so two calls on one instance must not overlap. Static helpers build and create the cloud import
 * folders for each code. baixarPropostasAutomaticamente works out a date window and hands the
 * download to an overridable method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Meldarel.Lib.Constantes;
using System.IO;
using System.Windows.Forms;

using System.Data;
using System.Data.SqlClient;
using Microsoft.SqlServer.Server;
using Meldarel.JSON;



namespace Meldarel.Lib
{
    public class CSeguradora
    {
        
        
        /// <summary>
        /// Shared by getFantasia, buscaCaminhoImportacaoEmissao, buscaDadosDefaultProposta and
        /// verificaSeguradoraEstaCadastrada, each of which replaces it (and cmd) on every call and
        /// disposes it in its finally block.
        /// </summary>
        private SqlDataReader drReader;
        /// <summary>
        /// Created once, closed, in the constructor; the query methods open it and close it again
        /// before returning, so it is never left open between calls. Setting ConnectionString later
        /// does not rebuild this connection; only getServiceKey, which opens its own connection,
        /// picks up the new string.
        /// </summary>
        internal SqlConnection conn;
        private SqlCommand cmd;
        /// <summary>
        /// Optional caller-owned transaction; among the methods here only consultar attaches its
        /// command to it, and this class never commits, rolls back or closes it.
        /// </summary>
        internal SqlTransaction transacao;
        private string codigo;
        private int codigo_interno;
        private string fantasia;
        /// <summary>
        /// Set by buscaDadosDefaultProposta only when seg_corretor_proposta is neither NULL nor
        /// empty; otherwise it keeps its previous value, which starts at 0.
        /// </summary>
        private int corretor_default;
        private CCorretor _corretor;
        /// <summary>
        /// The insurer code used as the seg_codigo key in every per-instance lookup; the
        /// three-argument constructor sets it, the two-argument one leaves it null until Susep is
        /// assigned.
        /// </summary>
        internal string _susep;
        /// <summary>
        /// Raw text of seg_importa_wb_automatico as read by consultar, with no conversion to a
        /// boolean or number.
        /// </summary>
        private string _seg_importa_wb_automatico;

        private string _CaminhoAplicacaoWB;

        /// <summary>
        /// Protected so subclasses can read the policy import path; consultar and
        /// buscaCaminhoImportacaoEmissao overwrite it from seg_caminho_apolice.
        /// </summary>
        protected string _CaminhoImportacaoEmissao;
                private string _CaminhoImportacaoComissao;
                private string _nome;
                /// <summary>
                /// Row id from the seguradora column when filled by consultar; 0 means not yet
                /// loaded, which getServiceKey tests before querying.
                /// consultaSeguradorasComParametrosImportacao instead stores here the numeric value
                /// of seg_codigo.
                /// </summary>
                private int _seguradora;
                internal string _connectionString;

                /// <summary>
                /// consultar copies the proposal and policy table paths into these two local-path
                /// fields directly, so the trailing-backslash step in PathImportacaoLocal is
                /// skipped for those values.
                /// </summary>
                internal string _pathLocalImportacaoProposta;
                internal string _pathLocalImportacaoEmissao;
                /// <summary>
                /// Cloud paths are normalised to end in a backslash only when assigned through
                /// their properties below.
                /// </summary>
                internal string _pathImportacaoCloudMELDAREL_Nuvem;
                internal string _pathImportacaoEmissao_CloudMELDAREL_Nuvem;

                protected CControles conficuracoesControles;


                // atributos para baixar eletronicamente as propostas
                protected string _loginServicoDownloadAutomaticoDePropostas;
                /// <summary>
                /// Filled by buscaDadosDefaultProposta from seg_ws_senha, or set to "" when that
                /// column is NULL or empty, so baixarPropostasAutomaticamente can Trim it without a
                /// null check once that method has run.
                /// </summary>
                protected string _senhaServicoDownloadAutomaticoDePropostas;
                /// <summary>
                /// The three URL fields start null here; baixarPropostasAutomaticamente calls Trim
                /// on the list and retrieve URLs, so those must be set (for example by a subclass's
                /// service-configuration loader) before it runs.
                /// </summary>
                protected string _urlServicoDownloadAutomaticoDePropostas_MetodoObterToken;
                protected string _urlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos;
                protected string _urlServicoDownloadAutomaticoDePropostas_MetodoRecuperarDocumento;

                /// <summary>
                /// Protected working lists for subclasses that download proposals; the base class
                /// neither creates nor fills them.
                /// </summary>
                protected List<CPropostaBaixadaAutomaticamente> listaPropostasBaixadasAutomaticamente;
                protected List<CPaginaDePropostasBaixadaAutomaticamente> listaPaginasDePropostasBaixadasAutomaticamente;

                /// <summary>
                /// Keyed by a string chosen by whoever fills it; the base class only stores and
                /// returns the reference through the property below.
                /// </summary>
                protected Dictionary<string, Apolice_TokioInadimplenciaResponse> _listaApolicesInadimplentesBaixadasAutomaticamente;

                public Dictionary<string, Apolice_TokioInadimplenciaResponse> ListaApolicesInadimplentesBaixadasAutomaticamente
                {
                    get { return _listaApolicesInadimplentesBaixadasAutomaticamente; }
                    set { _listaApolicesInadimplentesBaixadasAutomaticamente = value; }
                }


        /// <summary>
        /// Exposed counter that the base class never changes; any counting is left to subclasses or
        /// callers.
        /// </summary>
        private int _contArquivosDePropostaBaixadosAutomaticamente;
        /// <summary>
        /// Static, so the flag is shared by every instance of every subclass in the process rather
        /// than stored per insurer.
        /// </summary>
        private static bool _ehCloudMELDAREL = false;

        public static bool EhCloudMELDAREL
        {
            get { return CSeguradora._ehCloudMELDAREL; }
            set { CSeguradora._ehCloudMELDAREL = value; }
        }


        public    int ContArquivosDePropostaBaixadosAutomaticamente
        {
            get { return _contArquivosDePropostaBaixadosAutomaticamente; }
            set { _contArquivosDePropostaBaixadosAutomaticamente = value; }
        }


        /// <summary>
        /// These lists are created by field initializers, which run before any constructor body, so
        /// the loaders called from the constructor can Add to them without null checks.
        /// </summary>
        internal List<string> listaMascarasArquivosImportacaoProposta = new List<string>();
        internal List<string> listaExtensoesArquivosImportacaoProposta = new List<string>();
        internal List<string> listaMascarasArquivosImportacaoEmissao = new List<string>();
        private List<string> listaExtensoesArquivosImportacaoEmissao = new List<string>();
        /// <summary>
        /// Always receives the same three masks from
        /// carregarListaMascarasArquivosImportacoesApolicesDigitais when the two-argument
        /// constructor runs; the three-argument constructor leaves it empty.
        /// </summary>
        internal List<string> listaMascarasArquivosImportacaoApolicesDigitais = new List<string>();
        internal List<string> listaExtensoesArquivosImportacaoApolicesDigitais = new List<string>();
        /// <summary>
        /// Holds several EDIWEB cloud folders; its property setter stores the caller's list object
        /// itself and appends backslashes to that list in place.
        /// </summary>
        internal List<string> _pathImportacaoEDIWEB_CloudMeldarel_Nuvem = new List<string>();
        /// <summary>
        /// Cache used by getServiceKey; a null or empty value makes the next call query the
        /// database again.
        /// </summary>
        protected string _serviceKey;
                        /// <summary>
                        /// Set by buscaDadosDefaultProposta from seg_filial_proposta under the same
                        /// NULL/empty rule as corretor_default.
                        /// </summary>
                        private int filial_default;
                        private CFilial _filial;
                        
                        public CCorretor Corretor
                        {
                            get { return _corretor; }
                            set { _corretor = value; }
                        }

        public CFilial Filial
        {
            get { return _filial; }
            set { _filial = value; }
        }

        public string CaminhoAplicacaoWB
        {
            get { return _CaminhoAplicacaoWB; }
            set { _CaminhoAplicacaoWB = value; }
        }

        /// <summary>
        /// The getter returns the proposal local path. The setter appends a backslash when the last
        /// character is not one, so "C:\imp" is stored as "C:\imp\" and "C:\imp\" is left as it is;
        /// null and "" are stored unchanged.
        /// </summary>
        public string PathImportacaoLocal
        {
            get { return _pathLocalImportacaoProposta; }
            set
            {

                // The empty check must come first because Substring(value.Length - 1, 1) on ""
                // would ask for index -1 and throw.
                if (value != null && !value.Equals(""))
                {
                    string ultimoCaracter = value.Substring(value.Length - 1, 1);
                    if (!ultimoCaracter.Equals(@"\"))
                    {
                        value = value + @"\";
                    }
                }
                _pathLocalImportacaoProposta = value;
            }
        }

        /// <summary>
        /// Same trailing-backslash rule as PathImportacaoLocal: a non-empty value gets exactly one
        /// backslash added if it lacks one, while null and "" pass through.
        /// </summary>
        public string PathImportacaoCloudMELDAREL_Nuvem
        {
            get { return _pathImportacaoCloudMELDAREL_Nuvem; }
            set
            {

                if (!(value == null) && !value.Equals(""))
                {
                    string ultimoCaracter = value.Substring(value.Length - 1, 1);
                    if (!ultimoCaracter.Equals(@"\"))
                    {
                        value = value + @"\";
                    }
                }
                _pathImportacaoCloudMELDAREL_Nuvem = value;
            }
        }

        /// <summary>
        /// The field is assigned before and after the check; the value left stored is the
        /// normalised one, for example "D:\emi" becomes "D:\emi\".
        /// </summary>
        public string PathImportacaoEmissao_CloudMELDAREL_Nuvem
        {
            get { return _pathImportacaoEmissao_CloudMELDAREL_Nuvem; }
            set
            {
                _pathImportacaoEmissao_CloudMELDAREL_Nuvem = value;
                if (value != null && !value.Equals(""))
                {
                    string ultimoCaracter = value.Substring(value.Length - 1, 1);
                    if (!ultimoCaracter.Equals(@"\"))
                    {
                        value = value + @"\";
                    }
                }
                _pathImportacaoEmissao_CloudMELDAREL_Nuvem = value;
            }
        }


        /// <summary>
        /// The getter returns the live list. The setter keeps the very list passed in and then
        /// edits its items in place, so the caller sees the added backslashes too. The value must
        /// not be null, because Count is read on it after it is stored.
        /// </summary>
        public List<string> PathImportacaoEDIWEB_CloudMeldarel_Nuvem
        {
            get { return _pathImportacaoEDIWEB_CloudMeldarel_Nuvem; }
            set
            {
                _pathImportacaoEDIWEB_CloudMeldarel_Nuvem = value;

                // Each non-empty entry gets a trailing backslash if missing, for example { "X:\a",
                // "X:\b\", "" } becomes { "X:\a\", "X:\b\", "" }; null and empty entries are
                // skipped.
                for (int n = 0; n < value.Count; n++)
                {
                    if (value[n] != null && !value[n].Equals(""))
                    {
                        string ultimoCaracter = value[n].Substring(value[n].Length - 1, 1);
                        if (!ultimoCaracter.Equals(@"\"))
                        {
                            value[n] = value[n] + @"\";
                        }                        
                    }
                }                
            }
        }

        public List<string> ListaMascarasArquivosImportacaoProposta
        {
            get {return listaMascarasArquivosImportacaoProposta; }
            set { listaMascarasArquivosImportacaoProposta = value; }
        }

        public List<string> ListaExtensoesArquivosImportacaoProposta
        {
            get { return listaExtensoesArquivosImportacaoProposta; }
            set { listaExtensoesArquivosImportacaoProposta = value; }
        }

        public List<string> ListaMascarasArquivosImportacaoEmissao
        {
            get { return listaMascarasArquivosImportacaoEmissao; }
            set { listaMascarasArquivosImportacaoEmissao = value; }
        }

        public List<string> ListaExtensoesArquivosImportacaoEmissao
        {
            get { return listaExtensoesArquivosImportacaoEmissao; }
            set { listaExtensoesArquivosImportacaoEmissao = value; }
        }

        public List<string> ListaMascarasArquivosImportacaoApolicesDigitais
        {
            get { return listaMascarasArquivosImportacaoApolicesDigitais; }
            set { listaMascarasArquivosImportacaoApolicesDigitais = value; }
        }

        public string UrlServicoDownloadAutomaticoDePropostas_MetodoObterToken
        {
            get { return _urlServicoDownloadAutomaticoDePropostas_MetodoObterToken; }
            set { _urlServicoDownloadAutomaticoDePropostas_MetodoObterToken = value; }
        }
        public string UrlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos
        {
            get { return _urlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos; }
            set { _urlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos = value; }
        }
        public string UrlServicoDownloadAutomaticoDePropostas_MetodoRecuperarDocumento
        {
            get { return _urlServicoDownloadAutomaticoDePropostas_MetodoRecuperarDocumento; }
            set { _urlServicoDownloadAutomaticoDePropostas_MetodoRecuperarDocumento = value; }
        }


        public string LoginServicoDownloadAutomaticoDePropostas
        {
            get { return _loginServicoDownloadAutomaticoDePropostas; }
            set { _loginServicoDownloadAutomaticoDePropostas = value; }
        }
        public string SenhaServicoDownloadAutomaticoDePropostas
        {
            get { return _senhaServicoDownloadAutomaticoDePropostas; }
            set { _senhaServicoDownloadAutomaticoDePropostas = value; }
        }

        public string ServiceKey
        {
            get { return _serviceKey; }
            set { _serviceKey = value; }
        }
                            /// <summary>
                            /// Construtor com connectionString
                            /// </summary>
                            public CSeguradora(string ConnectionString, string susep, SqlTransaction transacao = null)
                            {
                                // Unlike the two-argument constructor, this one runs none of the
                                // list or service loaders, so mask and extension lists stay empty
                                // and the service URLs stay null;
                                // consultaSeguradorasComParametrosImportacao builds its entries
                                // with it.
                                _susep = susep;
                                this._connectionString = ConnectionString;
                                // The connection is only constructed here, not opened; each query
                                // method opens it on demand.
                                this.conn = new SqlConnection(_connectionString);
                                this.transacao = transacao;
                            }
                            
                            /// <summary>
                            /// Construtor com connectionString
                            /// </summary>
                            public CSeguradora(string ConnectionString, SqlTransaction transacao = null)
                            {
                                // This constructor leaves _susep null, so Susep must be assigned
                                // before any method that looks the insurer up by seg_codigo.
                                this._connectionString = ConnectionString;
                                this.conn = new SqlConnection(_connectionString);
                                this.transacao = transacao;
                                // These are virtual calls made from the base constructor, so a
                                // subclass override runs before that subclass's constructor body;
                                // anything the body sets is not yet available inside the override,
                                // though the subclass's field initializers have already run. Their
                                // bool results are ignored.
                                carregarListaMascarasArquivosImportacoesProposta();
                                carregarListaExtensoesArquivosImportacoesProposta();
                                carregarListaMascarasArquivosImportacoesEmissao();
                                carregarListaExtensoesArquivosImportacoesEmissao();
                                // Non-virtual, so every instance built through this constructor
                                // gets the same three digital-policy masks from CWB whatever the
                                // subclass.
                                carregarListaMascarasArquivosImportacoesApolicesDigitais();
                                carregarConfiguracoesServicosDownloadAutomaticoDePropostas();
                            }
                            
                            /// <summary>
                            /// Maps the code string to the subclass that handles that insurer,
                            /// passing the connection string, application path and optional
                            /// transaction through. The match is exact, so a value with surrounding
                            /// spaces such as " 5177" falls to the default branch, which only trims
                            /// it for the error text.
                            /// </summary>
                            public static CSeguradora instanciarSeguradora(string argConnectionString, string codigoSusep, string argCaminhoAplicaoWB, SqlTransaction argTransacao = null)
                            {
                                // Any code added here also needs a case in
                                // buscaCaminhoImportacaoCloudMELDAREL and
                                // criaDiretoriosImpCloudMELDAREL to get a cloud folder.
                                switch (codigoSusep)
                                {
                                    case "5177":
                                        return new CSeguradoraAllianz(argConnectionString, argCaminhoAplicaoWB, argTransacao);
                                    case "5355":
                                        return new CSeguradoraAzul(argConnectionString, argCaminhoAplicaoWB, argTransacao);
                                    case "5444":
                                        return new CSeguradoraBradesco(argConnectionString, argCaminhoAplicaoWB, argTransacao);
                                    case "6572":
                                        return new CSeguradoraHdi(argConnectionString, argCaminhoAplicaoWB, argTransacao);
                                    case "5185":
                                        return new CSeguradoraLiberty(argConnectionString, argCaminhoAplicaoWB, argTransacao);
                                    case "5886":
                                        return new CSeguradoraPortoItau(argConnectionString, argCaminhoAplicaoWB, argTransacao);
                                    case "5916":
                                        return new CSeguradoraTokio(argConnectionString, argCaminhoAplicaoWB, argTransacao);
                                    case "5118":
                                        return new CSeguradoraSulAmerica(argConnectionString, argCaminhoAplicaoWB, argTransacao);
                                    case "5321":
                                        return new CSeguradoraItau(argConnectionString, argCaminhoAplicaoWB, argTransacao);
                                    case "6238":
                                        return new CSeguradoraMapfre(argConnectionString, argCaminhoAplicaoWB, argTransacao);
                                    case "5720":
                                        return new CSeguradoraAlvavik(argConnectionString, argCaminhoAplicaoWB, argTransacao);

                                    // An unknown code throws instead of returning a base
                                    // CSeguradora, so callers always get a type-specific instance
                                    // or an exception.
                                    default:
                                        throw new System.Exception("Seguradora de código susep " + codigoSusep.Trim() + " não implementada para importação. Por favor, entre em contato com a MELDAREL.");
                                }
                            }




        /// <summary>
        /// Base hooks do nothing and return true; a subclass overrides them to fill the matching
        /// mask or extension list.
        /// </summary>
        protected virtual bool carregarListaMascarasArquivosImportacoesProposta()
        {
            return true;
        }

        protected virtual bool carregarListaExtensoesArquivosImportacoesProposta()
        {
            return true;
        }

        protected virtual bool carregarListaMascarasArquivosImportacoesEmissao()
        {
            return true;
        }

        protected virtual bool carregarListaExtensoesArquivosImportacoesEmissao()
        {
            return true;
        }

        /// <summary>
        /// Each call adds the three masks again, so calling it twice on one instance leaves
        /// duplicates in the list.
        /// </summary>
        protected bool carregarListaMascarasArquivosImportacoesApolicesDigitais()
        {
            listaMascarasArquivosImportacaoApolicesDigitais.Add(CWB.vMASCARA_ARQ_APO_DIGITAL_FORMATO_PDF);
            listaMascarasArquivosImportacaoApolicesDigitais.Add(CWB.vMASCARA_ARQ_APO_DIGITAL_EDIWEB_CONSULTA_APOLICES_FORMATO_PDF);
            listaMascarasArquivosImportacaoApolicesDigitais.Add(CWB.vMASCARA_ARQ_APO_DIGITAL_EDIWEB_CONSULTA_HIFEN_APOLICES_FORMATO_PDF);
            return true;
        }

        /// <summary>
        /// The base does nothing; a subclass can override this to set the service login, password
        /// and URLs used by baixarPropostasAutomaticamente.
        /// </summary>
        protected virtual bool carregarConfiguracoesServicosDownloadAutomaticoDePropostas()
        {
            return true;
        }


       /// <summary>
       /// Returns seg_fantasia from the first row matching _susep, or "" when no row matches; it
       /// does not store the result in Fantasia. Any failure is rethrown as a plain Exception
       /// carrying only the original message, so the original exception type is not kept.
       /// </summary>
       public string getFantasia()
       {
           try
           {

               conn.Open();

               // Unlike the other lookups, this one binds its own @seg_codigo parameter with
               // AddWithValue rather than the shared CWB parameter object.
               cmd = new SqlCommand("select seg_fantasia from seguradoras where seg_codigo = @seg_codigo", conn);
               cmd.Parameters.AddWithValue("@seg_codigo", _susep);

               drReader = cmd.ExecuteReader();

               // Only the first matching row is read; if seg_codigo ever repeats, later rows are
               // ignored.
               if (drReader.HasRows)
               {
                   drReader.Read();
                   return drReader["seg_fantasia"].ToString();
               }
               else
               {
                   return "";
               }

           }
           catch (Exception ex)
           {
               throw new Exception("Não foi possível buscar a Fantasia da Seguradora. Erro: " + ex.Message);
           }
           finally
           {
               // The reader and command are released before the connection is closed, since an
               // open reader keeps the connection busy.
               drReader.Close();
               drReader.Dispose();
               cmd.Dispose();

               if (conn.State == System.Data.ConnectionState.Open)
               {
                   conn.Close();
               }
           }
       }

       /// <summary>
       /// Reads seg_caminho_apolice for the current code into CaminhoImportacaoEmissao and returns
       /// it. When no row matches, the property keeps whatever value it had, so the call can return
       /// a path loaded earlier or null.
       /// </summary>
       public string buscaCaminhoImportacaoEmissao()
       {
           // The code used is the Susep property, which reads the same _susep field that the other
           // lookups use directly, after passing it through cTelveTro.protegerSqlInjection.
           string susep = cTelveTro.protegerSqlInjection(Susep, "");

           try
           {
               conn.Open();

               // The SQL text takes the parameter's name from the shared CWB parameter object, so
               // the placeholder and the bound parameter always agree.
               cmd = new SqlCommand("select seg_caminho_apolice from seguradoras where seg_codigo = " + CWB.paramWB_SEGURADORAS_SEG_CODIGO.ParameterName, conn);

               // The shared SqlParameter is added here and removed again in the inner finally,
               // because ADO.NET refuses to add a parameter object that still belongs to another
               // command's collection; skipping the Clear would break the next query that reuses
               // it.
               cmd.Parameters.Clear();
               try
               {
                   cmd.Parameters.Add(CWB.paramWB_SEGURADORAS_SEG_CODIGO).Value = susep;
                   drReader = cmd.ExecuteReader();
               }
               finally { cmd.Parameters.Clear(); }

               
               // With no row the reader is just closed and the previous path is returned.
               if (drReader.HasRows)
               {
                   drReader.Read();

                   CaminhoImportacaoEmissao = drReader["seg_caminho_apolice"].ToString();

               }
               drReader.Close();


               return CaminhoImportacaoEmissao;
           }
           catch (Exception ex)
           {
               throw new Exception("Não foi possível buscar o caminho dos arquivos da Importaçao de Emissão. Erro: " + ex.Message);
           }
           finally
           {
               drReader.Dispose();
               cmd.Dispose();

               if (conn.State == System.Data.ConnectionState.Open)
               {
                   conn.Close();
               }
           }
       }

       /// <summary>
       /// Loads the default broker, branch, proposal path and service login and password for the
       /// current code. With the default arguments it returns true only when broker and branch are
       /// non-empty and not "0" and the proposal path is non-empty; for example broker "12" and
       /// branch "0" returns false even though Corretor_default becomes 12 and Filial_default 0. No
       /// matching row returns false and leaves the fields unchanged.
       /// </summary>
       public bool buscaDadosDefaultProposta(bool buscaSeForDiferenteVazioOuCodigoZero = true, bool criticarCaminhoImportacaoProposta = true)
       {
           bool retorno = false;

           // The query text names @seg_codigo literally, so binding depends on the shared CWB
           // parameter being named @seg_codigo.
           string susep = cTelveTro.protegerSqlInjection(_susep, "");

           try
           {
               conn.Open();
               // The web-service columns are aliased so the reader below can use longer names; the
               // aliases, not seg_ws_login and seg_ws_senha, are what the indexer must use.
               cmd = new SqlCommand("select seg_corretor_proposta, seg_filial_proposta, seg_caminho_proposta, seg_ws_login as seg_login_servico_download_automatico_propostas, seg_ws_senha as seg_senha_servico_download_automatico_propostas from seguradoras where seg_codigo = @seg_codigo", conn);

               cmd.Parameters.Clear();
               try
               {
                   cmd.Parameters.Add(CWB.paramWB_SEGURADORAS_SEG_CODIGO).Value = susep;
                   drReader = cmd.ExecuteReader();
               }
               finally { cmd.Parameters.Clear(); }

               if (drReader.HasRows)
               {
                   drReader.Read();


                   // A non-numeric value makes Convert.ToInt32 throw FormatException, which the
                   // catch turns into the generic error.
                   if (drReader["seg_corretor_proposta"] != DBNull.Value && drReader["seg_corretor_proposta"].ToString() != "")
                   {
                       this.corretor_default = Convert.ToInt32(drReader["seg_corretor_proposta"].ToString());
                   }

                   if (drReader["seg_filial_proposta"] != DBNull.Value && drReader["seg_filial_proposta"].ToString() != "")
                   {
                       this.filial_default = Convert.ToInt32(drReader["seg_filial_proposta"].ToString());
                   }

                   // A NULL path becomes "" through ToString, and the value is stored through the
                   // property with no trailing-backslash normalisation.
                   this.CaminhoImportacaoProposta = drReader["seg_caminho_proposta"].ToString();

                   // NULL and empty both map to "", so later Trim calls on the login and password
                   // do not hit null after this method has run.
                   if (drReader["seg_login_servico_download_automatico_propostas"] != DBNull.Value &&
                   !drReader["seg_login_servico_download_automatico_propostas"].ToString().Equals(""))
                   {
                       _loginServicoDownloadAutomaticoDePropostas = drReader["seg_login_servico_download_automatico_propostas"].ToString();
                   }
                   else
                   {
                       _loginServicoDownloadAutomaticoDePropostas = "";
                   }

                   if (drReader["seg_senha_servico_download_automatico_propostas"] != DBNull.Value &&
                       !drReader["seg_senha_servico_download_automatico_propostas"].ToString().Equals(""))
                   {
                       _senhaServicoDownloadAutomaticoDePropostas = drReader["seg_senha_servico_download_automatico_propostas"].ToString();
                   }
                   else
                   {
                       _senhaServicoDownloadAutomaticoDePropostas = "";
                   }

                   // These checks read the raw column text, so a broker stored as "00" passes as
                   // valid here while "0" does not.
                   if (buscaSeForDiferenteVazioOuCodigoZero)
                   {
                       // Setting criticarCaminhoImportacaoProposta to false drops only the path
                       // requirement; broker and branch are still checked.
                       if (drReader["seg_corretor_proposta"].ToString() != "" &&
                           drReader["seg_corretor_proposta"].ToString() != "0" &&
                           drReader["seg_filial_proposta"].ToString() != "" &&
                           drReader["seg_filial_proposta"].ToString() != "0" &&
                           (!criticarCaminhoImportacaoProposta ||
                           drReader["seg_caminho_proposta"].ToString() != ""))
                       {
                           retorno = true;
                       }
                   }
                   else
                   {
                       // With the check turned off, any matching row returns true, even one whose
                       // broker and branch are empty.
                       retorno = true;
                   }

               }
               
               drReader.Close();
           }
           catch (Exception ex)
           {
               throw new Exception("Não foi possível buscar os dados Default da Proposta. Erro: " + ex.Message);
           }
           finally
           {
               drReader.Dispose();
               cmd.Dispose();

               if (conn.State == System.Data.ConnectionState.Open)
               {
                   conn.Close();
               }
           }

           // Return happens after the finally block has disposed the reader and command and closed
           // the connection.
           return retorno;
       }

       /// <summary>
       /// Returns whether any seguradoras row has the current code; the finally block runs after
       /// HasRows has been read, so closing the reader there does not change the result.
       /// </summary>
       public bool verificaSeguradoraEstaCadastrada()
       {

           string susep = cTelveTro.protegerSqlInjection(this._susep, "");

           try
           {

               conn.Open();

               // The placeholder comes from CWB.strPARAM_WB_SEGURADORAS_SEG_CODIGO, which must
               // hold the same name as the shared parameter object bound below.
               cmd = new SqlCommand("select seg_fantasia from seguradoras where seg_codigo = " + CWB.strPARAM_WB_SEGURADORAS_SEG_CODIGO, conn);

               cmd.Parameters.Clear();
               try
               {
                   cmd.Parameters.Add(CWB.paramWB_SEGURADORAS_SEG_CODIGO).Value = susep;

                   drReader = cmd.ExecuteReader();
               }
               finally { cmd.Parameters.Clear(); }

               // Only row presence is tested; seg_fantasia is selected but never read.
               return drReader.HasRows;
           }
           catch (Exception ex)
           {
               throw new Exception("Não foi possível verificar se Seguradora está cadastrada.  Erro: " + ex.Message);


           }
           finally
           {
               drReader.Close();
               drReader.Dispose();
               cmd.Dispose();

               if (conn.State == System.Data.ConnectionState.Open)
               {
                   conn.Close();
               }
           }

       }

       /// <summary>
       /// Fills Nome, the three table paths, Fantasia, seguradora and Seg_importa_wb_automatico
       /// from the row for the current code, and copies the proposal and policy paths into the
       /// local-path fields. The connection is opened before the try, so an open failure propagates
       /// without entering finally.
       /// </summary>
       public void consultar()
       {
           string susep = cTelveTro.protegerSqlInjection(_susep, "");

           conn.Open();
           
           // A missing row leaves the properties as they were, and seguradora stays 0 if it was
           // never loaded. getServiceKey relies on that 0 to decide whether to call this method.
           // A failed query reaches the caller.
           try
           {
               SqlDataReader dr;
               // This local cmd hides the shared cmd field, so consultar leaves the field
               // untouched for the other methods.
               SqlCommand cmd = new SqlCommand("select seguradora, seg_fantasia, seg_nome, seg_caminho_proposta, seg_caminho_apolice, seg_caminho_comissao, seg_importa_wb_automatico from seguradoras where seg_codigo = " + CWB.strPARAM_WB_SEGURADORAS_SEG_CODIGO, conn);
               
               // When a transaction was passed in, the command runs on that transaction's own
               // connection, since a SqlCommand only accepts a transaction started on the
               // connection it uses.
               if (transacao != null)
               {
                   cmd.Connection = transacao.Connection;
                   cmd.Transaction = transacao;
               }
               cmd.Parameters.Clear();
               try
               {
                   cmd.Parameters.Add(CWB.paramWB_SEGURADORAS_SEG_CODIGO).Value = susep;

                   dr = cmd.ExecuteReader();
               }
               finally { cmd.Parameters.Clear(); }

               // Any error from reading or converting the row propagates unchanged through the
               // bare rethrow.
               if (dr.HasRows)
               {
                   dr.Read();
                   Nome = dr["seg_nome"].ToString();
                   CaminhoImportacaoEmissao = dr["seg_caminho_apolice"].ToString();
                   // Copied from the property that was just set, so the local and table policy
                   // paths are identical after this call.
                   this._pathLocalImportacaoEmissao = CaminhoImportacaoEmissao;
                   CaminhoImportacaoProposta = dr["seg_caminho_proposta"].ToString();
                   this._pathLocalImportacaoProposta = CaminhoImportacaoProposta;
                   CaminhoImportacaoComissao = dr["seg_caminho_comissao"].ToString();
                   Fantasia = dr["seg_fantasia"].ToString();
                   // A NULL seguradora column becomes "" and makes Convert.ToInt32 throw, which
                   // propagates to the caller.
                   seguradora = Convert.ToInt32(dr["seguradora"].ToString());
                   this._seg_importa_wb_automatico = dr["seg_importa_wb_automatico"].ToString();
               }
               dr.Close();
               dr.Dispose();
           }
           catch { throw; }
           finally
           {
               // Closes the instance connection even when the command ran on the transaction's
               // connection; that connection stays open and remains the caller's to manage.
               conn.Close();
           }
       }

       /// <summary>
       /// Busca e retorna o caminho para importação na nuvem.
       /// </summary>
       public static string buscaCaminhoImportacaoCloudMELDAREL(string susep, bool eh_imp_prop, string pathWinbonus)
       {
           // Each known code maps to one CWB subfolder that is appended to pathWinbonus by plain
           // string concatenation, creating the folder first if it is missing. An unknown code
           // returns "" and creates nothing. No separator is inserted, so pathWinbonus and the
           // constant must already fit together.
           string _pathWinbonus = "";

            switch (susep)
           {
               case "5177":     // allianz
                       // Directory.CreateDirectory creates any missing parent folders and does
                       // nothing if the folder already exists, so a race between this check and
                       // the create is harmless.
                       if (!System.IO.Directory.Exists(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_ALLIANZ))
                       {
                           CSeguradora.criaDiretoriosImpCloudMELDAREL(susep, pathWinbonus);
                       }
                       _pathWinbonus = pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_ALLIANZ; 
                       break;
                   
               case "5355":     // azul
                       if (!System.IO.Directory.Exists(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_AZUL))
                       {
                           CSeguradora.criaDiretoriosImpCloudMELDAREL(susep, pathWinbonus);
                       }
                       _pathWinbonus = pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_AZUL; 
                       break;

               case "5444":     // bradesco
                       if (!System.IO.Directory.Exists(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_BRADESCO))
                       {
                           CSeguradora.criaDiretoriosImpCloudMELDAREL(susep, pathWinbonus);
                       }
                       _pathWinbonus = pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_BRADESCO; 
                       break;

               case "6572":     // hdi
                       if (!System.IO.Directory.Exists(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_HDI))
                       {
                           CSeguradora.criaDiretoriosImpCloudMELDAREL(susep, pathWinbonus);
                       }
                       _pathWinbonus = pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_HDI; 
                       break;

               case "5185":     // liberty
                       if (!System.IO.Directory.Exists(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_LIBERTY))
                       {
                           CSeguradora.criaDiretoriosImpCloudMELDAREL(susep, pathWinbonus);
                       }
                       _pathWinbonus = pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_LIBERTY; 
                       break;

               case "6238":     // Mapfre
                       if (!System.IO.Directory.Exists(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_MAPFRE))
                       {
                           CSeguradora.criaDiretoriosImpCloudMELDAREL(susep, pathWinbonus);
                       }
                       _pathWinbonus = pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_MAPFRE; 
                       break;

               case "5886":     // porto
                       if (!System.IO.Directory.Exists(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_PORTO))
                       {
                           CSeguradora.criaDiretoriosImpCloudMELDAREL(susep, pathWinbonus);
                       }
                       _pathWinbonus = pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_PORTO; 
                       break;

               case "5118":     // sulamerica
                       if (!System.IO.Directory.Exists(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_SAS))
                       {
                           CSeguradora.criaDiretoriosImpCloudMELDAREL(susep, pathWinbonus);
                       }
                       _pathWinbonus = pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_SAS; 
                       break;

               case "5916":     // tokio 
                       if (!System.IO.Directory.Exists(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_TOKIO))
                       {
                           CSeguradora.criaDiretoriosImpCloudMELDAREL(susep, pathWinbonus);
                       }
                       _pathWinbonus = pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_TOKIO; 
                       break;

               case "5720":     // alvavik 
                       if (!System.IO.Directory.Exists(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_ALVAVIK))
                       {
                           CSeguradora.criaDiretoriosImpCloudMELDAREL(susep, pathWinbonus);
                       }
                       _pathWinbonus = pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_ALVAVIK; 
                       break;
           }

           // Returns "" for codes with no case above, so callers should treat an empty result as
           // an unsupported insurer.
           return _pathWinbonus;
       }

       /// <summary>
       /// Creates the cloud import folder for a code using the same code-to-constant mapping as
       /// buscaCaminhoImportacaoCloudMELDAREL; the two switches must list the same codes, or the
       /// lookup would return a path this method never creates.
       /// </summary>
       public static void criaDiretoriosImpCloudMELDAREL(string susep, string pathWinbonus)
       {
           switch (susep)
           {
                case "5177":     // allianz
                    System.IO.Directory.CreateDirectory(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_ALLIANZ);
                    break;

                case "5355":     // azul
                    System.IO.Directory.CreateDirectory(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_AZUL);
                    break;

                case "5444":     // bradesco
                    System.IO.Directory.CreateDirectory(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_BRADESCO);
                    break;    

                case "6572":     // hdi
                    System.IO.Directory.CreateDirectory(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_HDI);
                    break;
                    
                case "5185":     // liberty
                    System.IO.Directory.CreateDirectory(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_LIBERTY);
                    break;    

                case "6238":     // Mapfre
                    System.IO.Directory.CreateDirectory(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_MAPFRE);
                    break;    

                case "5886":     // porto
                    System.IO.Directory.CreateDirectory(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_PORTO);
                    break;    

                case "5118":     // sulamerica
                    System.IO.Directory.CreateDirectory(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_SAS);
                    break;

                case "5916":     // tokio 
                    System.IO.Directory.CreateDirectory(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_TOKIO);
                    break;

                case "5720":     // alvavik 
                    System.IO.Directory.CreateDirectory(pathWinbonus + CWB.vPATH_IMP_PROP_E_APOE_ALVAVIK);
                    break;
            }
       }

       
       /// <summary>
       /// Lists every seguradoras row that has at least one of the three import paths, building
       /// each entry with the three-argument constructor so no loaders run. Rows whose seg_codigo
       /// is not an integer are skipped. Any error stops the reading and the method returns the
       /// entries collected so far.
       /// </summary>
       public static List<CSeguradora> consultaSeguradorasComParametrosImportacao(string ConnectionString)
       {
           SqlConnection conn = new SqlConnection(ConnectionString);
           SqlTransaction transacao = null;

           List<CSeguradora> retorno = new List<CSeguradora>();

           conn.Open();

           try
           {
               SqlDataReader dr;
               // The OR conditions test only for NULL, so a row whose paths are all empty strings
               // is still listed.
               SqlCommand cmd = new SqlCommand("select seg_nome, seg_codigo,seg_caminho_proposta, seg_caminho_apolice, seg_caminho_comissao from seguradoras where seg_caminho_proposta IS NOT NULL OR seg_caminho_apolice IS NOT NULL OR seg_caminho_comissao IS NOT NULL", conn);

               if (transacao != null)
               {
                   transacao = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                   cmd.Transaction = transacao;
               }

               dr = cmd.ExecuteReader();
               if (dr.HasRows)
               {
                   while (dr.Read())
                   {
                       // The code is passed as the susep, so each entry can run the per-code
                       // lookups later.
                       CSeguradora seg = new CSeguradora(ConnectionString, dr["seg_codigo"].ToString());
                       // The out argument writes the parsed code straight into the new object's
                       // private field, which C# allows because both objects are CSeguradora; if
                       // parsing fails the row is dropped.
                       if (Int32.TryParse(dr["seg_codigo"].ToString(), out seg._seguradora))
                       {

                           seg._nome = dr["seg_nome"].ToString();
                           seg._CaminhoImportacaoEmissao = dr["seg_caminho_apolice"].ToString();
                           seg._CaminhoImportacaoProposta = dr["seg_caminho_proposta"].ToString();
                           seg._CaminhoImportacaoComissao = dr["seg_caminho_comissao"].ToString();
                           retorno.Add(seg);
                       }

                   }
               }
               // The reader is closed inside try, so on an error only the connection is closed, in
               // finally.
               dr.Close();
               dr.Dispose();
           }
           catch { }
           finally
           {
               conn.Close();
           }
           // With no matching rows, or on any error before the first row, the result is an empty
           // list, never null.
           return retorno;
       }


       /// <summary>
       /// Builds the insurers' import root on the cloud server from CWB constants around the
       /// customer's document number, read through CControles built on the given connection string.
       /// </summary>
       public static string buscaCaminhoSeguradora(string conn)
       {
           CControles conficuracoesControles =
               new CControles(conn);
           // Only "-" and "/" are removed from the document number, so "12.345.678/0001-90"
           // becomes "12.345.678000190" with its dots kept, followed by a backslash and the two
           // folder constants.
           return CWB.UNIDADE_DISCO_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_MELDAREL_SERVIDOR_CLOUD_MELDAREL +
                  conficuracoesControles.getCNPJouCPF().Replace("-", "").Replace("/", "").Trim() + @"\" +
                  CWB.vPATH_WINBONUS_SERVIDOR_CLOUD_MELDAREL + CWB.vPATH_IMP_SEGURADORAS;
       }

       /// <summary>
       /// Returns the cached service key when it is non-empty; otherwise it makes sure seguradora
       /// is loaded, then reads seg_service_key by that id on a fresh connection and caches it.
       /// </summary>
       public string getServiceKey()
       {
           // An empty key stored in the table is never cached in practice, because "" fails this
           // test and the next call queries again.
           if (this._serviceKey != null && this._serviceKey != "")
           {
               return this._serviceKey;
           }
           // Calls consultar only when seguradora is still 0, so an instance already filled with
           // an id skips the reload.
           if (this.seguradora == 0)
           {
               consultar();
           }

           // A separate connection built from _connectionString is used, so this works regardless
           // of the shared conn field's state and also picks up a later ConnectionString change.
           SqlConnection conn = new SqlConnection(this._connectionString);
           SqlCommand cmd = new SqlCommand();
           cmd.Connection = conn;

           try
           {
               conn.Open();

               cmd.CommandText = "select seg_service_key from seguradoras where seguradora = @seguradora";
               cmd.Parameters.AddWithValue("@seguradora", this.seguradora.ToString());
               SqlDataReader dr = cmd.ExecuteReader();

               // When no row matches, Read returns false and the column indexer then throws; the
               // catch below reports that the same way as a failed query.
               dr.Read();

               this._serviceKey = dr["seg_service_key"].ToString();

               dr.Close();
           }
           catch
           {
               // Every failure, including no row, becomes this one message, and the original
               // exception is not attached.
               throw new Exception("Não foi possível buscar o service key da Corretora.");
           }
           finally
           {
               cmd.Dispose();
               if (conn.State == ConnectionState.Open)
               {
                   conn.Close();
               }
               conn.Dispose();
           }
           return this._serviceKey;
       }

       public string Nome
       {
           get { return _nome; }
           set { _nome = value; }
       }

       public string CaminhoImportacaoProposta
       {
           get { return _CaminhoImportacaoProposta; }
           set { _CaminhoImportacaoProposta = value; }
       }

       /// <summary>
       /// Lower-case property over _seguradora; a value of 0 is treated by getServiceKey as not yet
       /// loaded.
       /// </summary>
       public int seguradora
       {
           get { return _seguradora; }
           set { this._seguradora = value; }
       }

       public string Susep
       {
           get { return _susep; }
           set { _susep = value; }
       }

       public string Codigo
       {
           get { return codigo; }
           set { codigo = value; }
       }

       public int Codigo_interno
       {
           get { return codigo_interno; }
           set { codigo_interno = value; }
       }

       public string Fantasia
       {
           get { return fantasia; }
           set { fantasia = value; }
       }

       public int Corretor_default
       {
           get { return corretor_default; }
           set { corretor_default = value; }
       }



       public int Filial_default
       {
           get { return filial_default; }
           set { filial_default = value; }
       }

       /// <summary>
       /// Changes only the stored string; the conn field built in the constructor keeps its
       /// original connection string.
       /// </summary>
       public string ConnectionString
       {
           get
           {
               return _connectionString;
           }
           set
           {
               _connectionString = value;
           }
       }

       /// <summary>
       /// Plain accessor with no trailing-backslash normalisation, unlike the Path properties
       /// above.
       /// </summary>
       public string CaminhoImportacaoEmissao
       {
           get { return _CaminhoImportacaoEmissao; }
           set { _CaminhoImportacaoEmissao = value; }
       }

       public string CaminhoImportacaoComissao
       {
           get { return _CaminhoImportacaoComissao; }
           set { _CaminhoImportacaoComissao = value; }
       }

       public string Seg_importa_wb_automatico
       {
           get { return _seg_importa_wb_automatico; }
           set { _seg_importa_wb_automatico = value; }
       }

                        /// <summary>
                        /// The base returns true without contacting any service; a subclass that
                        /// needs a token overrides it.
                        /// </summary>
                        virtual protected bool obterTokenDeAcesso(string argUrlServicoDownloadAutomaticoPropostasObterTokenAcesso, string usuario, string senha)
                        {
                            return true;
                        }
                        /// <summary>
                        /// Must be overridden by any subclass that downloads proposals; calling the
                        /// base version always throws.
                        /// </summary>
                        virtual protected bool consumirServicoDeDownloadAutomaticoDePropostasDaSeguradora(string argUrlServicoDownloadAutomaticoPropostasListarDocumentos, string argUrlServicoDownloadAutomaticoPropostasRecuperarDocumento, string usuario, string senha, string argData)
                        {
                            throw new Exception("O método 'consumirServicoDeDownloadAutomaticoDePropostasDaSeguradora' deve ser reescrito na classe especializada.");
                        }


                        /// <summary>
                        /// Three overloads with different parameter lists are provided so each
                        /// subclass can override the one matching its file-naming scheme; every
                        /// base version throws.
                        /// </summary>
                        virtual protected bool gravarPropostaBaixadaAutomaticamenteEmArquivoEmDisco(string argConteudo, string argNAC, string argNumeroProposta, string argData, string argCaminhoImportacaoPropostaDaSeguradora, string argSusepdaSeguradora, bool argArquivoContemErro = false)
                        {
                            throw new Exception("O método 'gravarPropostaBaixadaAutomaticamenteEmArquivoEmDisco' deve ser reescrito na classe especializada.");
                        }
                        

                        /// <summary>
                        /// Overload keyed by policy and endorsement numbers; the base always
                        /// throws.
                        /// </summary>
                        virtual protected bool gravarPropostaBaixadaAutomaticamenteEmArquivoEmDisco(string argNumeroApolice, string argNumeroEndosso, string argData, string argConteudo, string argCaminhoImportacaoPropostaDaSeguradora, bool argArquivoContemErro = false)
                        {
                            throw new Exception("O método 'gravarPropostaBaixadaAutomaticamenteEmArquivoEmDisco' deve ser reescrito na classe especializada.");
                        }


                        /// <summary>
                        /// Overload keyed by the original file name and a file code; the base
                        /// always throws.
                        /// </summary>
                        virtual protected bool gravarPropostaBaixadaAutomaticamenteEmArquivoEmDisco(string argConteudo, string argNomeOriginalArquivo, string argCodigoArquivo, bool argArquivoContemErro = false)
                        {
                            throw new Exception("O método 'gravarPropostaBaixadaAutomaticamenteEmArquivoEmDisco' deve ser reescrito na classe especializada.");
                        }
                        

                        /// <summary>
                        /// Writes a whole page of proposals rather than one; the base always
                        /// throws.
                        /// </summary>
                        virtual protected bool gravarPaginaDePropostasBaixadaAutomaticamenteEmArquivoEmDisco(string argNomeFantasiaCorretora, string argData, string argNumeroDaPagina, string argConteudo, string argCaminhoImportacaoPropostaDaSeguradora, bool argArquivoContemErro = false)
                        {
                            throw new Exception("O método 'gravarPaginaDePropostasBaixadaAutomaticamenteEmArquivoEmDisco' deve ser reescrito na classe especializada.");
                        }

                        /// <summary>
                        /// Works out the date window and starts the download only when the service
                        /// is configured. The result is always true, whether or not a download ran
                        /// and whatever the download method returned.
                        /// </summary>
                        public bool baixarPropostasAutomaticamente(string argDataDesde = null, string argDataAte = null)
                        {
                            string dataInicio = null, dataFim = null;

                            // With no start date the window begins two months before now;
                            // AddMonths clamps the day, so on the 31st of a month whose
                            // two-months-back month has 30 days it yields the 30th.
                            if (argDataDesde == null)
                            {
                                var dataInicioAux = DateTime.Now;
                                dataInicioAux = dataInicioAux.AddMonths(-2);
                                dataInicio = dataInicioAux.ToString("dd/MM/yyyy");
                            }
                            else
                            {
                                dataInicio = argDataDesde;
                            }

                            if (argDataAte == null)
                            {
                                // The "/" in the format is the current culture's date separator,
                                // so under a culture with another separator the text is not
                                // strictly dd/MM/yyyy.
                                dataFim = DateTime.Now.ToString("dd/MM/yyyy");
                            }
                            else
                            {
                                dataFim = argDataAte;
                            }

                            // All four of login, password, retrieve URL and list URL must be
                            // non-null, since Trim is called on each, and all must be non-blank
                            // for the download to run; the token URL is not checked.
                            if (!_loginServicoDownloadAutomaticoDePropostas.Trim().Equals("") &&
                                !_senhaServicoDownloadAutomaticoDePropostas.Trim().Equals("") &&
                                !_urlServicoDownloadAutomaticoDePropostas_MetodoRecuperarDocumento.Trim().Equals("") &&
                                !_urlServicoDownloadAutomaticoDePropostas_MetodoListaDocumentos.Trim().Equals(""))
                            {
                                baixarGravarEmDiscoArquivosDePropostasAutomaticamente(dataInicio, dataFim);
                            }

                            // Returns true even when the service is not configured and nothing was
                            // downloaded.
                            return true;
                        }
                        
                        /// <summary>
                        /// The base does nothing and returns true; a subclass overrides it to
                        /// download proposals for the given date window and write them to disk.
                        /// </summary>
                        virtual public bool baixarGravarEmDiscoArquivosDePropostasAutomaticamente(string argDataDesde, string argDataAte)
                        {
                            return true;
                        }


        /// <summary>
        /// Backing field for CaminhoImportacaoProposta, written through that property by consultar
        /// and buscaDadosDefaultProposta and directly by
        /// consultaSeguradorasComParametrosImportacao.
        /// </summary>
        protected string _CaminhoImportacaoProposta;
    }
}
