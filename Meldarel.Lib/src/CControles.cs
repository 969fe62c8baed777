/*
 * Reads the single settings row of the controles table from SQL Server and makes its values
 * available to the rest of the library. getConfiguraçõesControles loads most columns in one query,
 * while each get method opens its own connection, reads the first row, stores the value in its
 * backing field and returns it. The public properties only read or overwrite those same fields, so
 * they show whatever was loaded or set last. The WhatsApp, SMS and MySeg getters return a
 * non-empty field without querying, so running the bulk load first saves round trips. Version
 * labels come from compile-time constants and need no database.
 */
using Meldarel.Lib.Constantes;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace Meldarel.Lib
{
    /// <summary>
    /// Each instance keeps its own copy of the settings. A property read returns whatever the last
    /// getter or setter stored, and a field that was never loaded keeps its default: null for
    /// strings, false for flags, zero for numbers.
    /// </summary>
    public class CControles
    {

        /// <summary>
        /// Class-level reader used only by getVersaoBanco. Every other method declares a local
        /// reader with the same name, which hides this field.
        /// </summary>
        SqlDataReader drReader;

        string _num_versao;
        string _fantasia;
        string _rsocial;
        string _cnpj_cpf;
        string _uf;
        /// <summary>
        /// Assigned only by the constructor that takes it. Every database method builds a new
        /// connection from this string.
        /// </summary>
        string _ConnectionString;
        string _emailDBA;
        string _emailFaleConosco;
        string _mala_para_todos_emails; // E-mails para enviar a mala direta para todos os clientes

        string _nomeImgAssinatura;
        string _nomeImgLogoRel;
        string _nomeImgLogoMdi;
        string _pathImgensLogo;
        string _site;
        string _emailComercial;
        string _tel;

        /// <summary>
        /// These three flags hold the cached results of their getters. When a read fails, the field
        /// keeps its previous value and the getter returns that value.
        /// </summary>
        bool _importa_como_rascunho;
        bool _importarArquivoDePropostaDasSeguradorasComoRascunho;
        bool _atualizarClienteImportacaoApolice;
        
        // Token WhatsApp
        string _tokenWhatsApp;
        string _fromWhatsApp;
        string _enviarWhatsApp;

        // Token smssinch (SMS)
        string _smssinchUsuario;
        string _smssinchToken;
        /// <summary>
        /// Filled only by getMyseg_authorization_key. The bulk load does not select this column.
        /// </summary>
        string _myseg_authorization_key;

        #region CONFIGURAÇÕES DASHBOARD
        // Default de entidade do Dashborad
        Meldarel.Lib.Constantes.CWB.DashboardEntidadeDefault _dashb_default_inicial;
        /// <summary>
        /// The dashboard fields below are filled only by getConfiguracaoesDashboard. The bulk load
        /// does not touch them, and they are kept as the raw column strings.
        /// </summary>
        string _default_dt_producao;
        string _default_dt_atraso_emissao;
        string _dashb_mostra_ranking;
        string _dashb_mostra_pend_emissao;
        int _dias_atraso_emissao;
        /// <summary>
        /// Keeps its previous value, zero on a fresh instance, when dashb_tempo_slide is NULL.
        /// </summary>
        int dashb_tempo_slide;
        #endregion

        // Datas de Exclusão dos arquivos de importação
        int _imp_arquivos_apagar_dias;
        /// <summary>
        /// Both day counts are filled by the two getNumeroDias methods. Those methods fall back to
        /// CWB defaults when the column is NULL or the table has no row.
        /// </summary>
        int _imp_arquivos_data_antiga_dias;

        bool _enviarSms;
        /// <summary>
        /// The bulk load sets this only when tipo_imp_corfil_proposta equals one of two CWB codes.
        /// For any other value it stays as it was, which on a fresh instance is the enum's zero
        /// value.
        /// </summary>
        private Meldarel.Lib.Constantes.CWB.ImportarPropostasApartirDoCadastroDe _importarAsPropostasApartirDoCadastroDe;
        
        // Códigos que identificam a corretora na Ediweb. É buscado na tabela controles
        // e os códigos ficam separado por vírgulas.
        List<string> _codigoEdiweb;

        /// <summary>
        /// Leaves the connection string unassigned. The database methods rely on the constructor
        /// below to set it.
        /// </summary>
        public CControles()
        { }

        public CControles(string ConnectionString)
        {
            // The string is stored as given; no connection is opened until a get method runs.
            _ConnectionString = ConnectionString;
        }

        /// <summary>
        /// Written by both the bulk load and getFantasia, so it reflects whichever of them ran
        /// last, or a value set here.
        /// </summary>
        public string Fantasia
        {
            get { return _fantasia; }
            set { _fantasia = value; }
        }

        public string Cnpj_cpf
        {
            get { return _cnpj_cpf; }
            set { _cnpj_cpf = value; }
        }

        /// <summary>
        /// Filled only by the bulk load. getVersaoBanco reads the same num_versao column but
        /// returns it without storing it here.
        /// </summary>
        public string Num_Versao
        {
            get { return _num_versao; }
            set { _num_versao = value; }
        }

        public string NomeImgAssinatura
        {
            get { return _nomeImgAssinatura; }
            set { _nomeImgAssinatura = value; }
        }

        public string NomeImgLogoRel
        {
            get { return _nomeImgLogoRel; }
            set { _nomeImgLogoRel = value; }
        }

        public string NomeImgLogoMdi
        {
            get { return _nomeImgLogoMdi; }
            set { _nomeImgLogoMdi = value; }
        }

        /// <summary>
        /// Holds the path_logos value computed in the bulk load's SQL: the backup image path, or
        /// the pathWinbonus argument, followed by the CWB image and logo folder constants.
        /// </summary>
        public string PathImgensLogo
        {
            get { return _pathImgensLogo; }
            set { _pathImgensLogo = value; }
        }

        public string Site
        {
            get { return _site; }
            set { _site = value; }
        }

        public string EmailComercial
        {
            get { return _emailComercial; }
            set { _emailComercial = value; }
        }

        /// <summary>
        /// Set by the bulk load and by getTelCorretora. After getTelCorretora(true) it holds the
        /// digits-only form.
        /// </summary>
        public string Tel
        {
            get { return _tel; }
            set { _tel = value; }
        }

        /// <summary>
        /// Set by the bulk load and by getAutorizacaoEnvioSMS from enviar_sms. It is true only when
        /// the column is exactly "S".
        /// </summary>
        public bool EnviarSms
        {
            get { return _enviarSms; }
            set { _enviarSms = value; }
        }

        // Códigos que identificam a corretora na Ediweb. É buscado na tabela controles
        // e os códigos ficam separado por vírgulas.
        public List<string> CodigoEdiweb
        {
            // Null until getCodigosEDIWEB or the bulk load runs. Either of them stores an empty
            // list when the column is NULL.
            get { return _codigoEdiweb; }
            set { _codigoEdiweb = value; }
        }

        // E-mails para enviar a mala direta para todos os clientes
        public string Mala_para_todos_emails
        {
            get { return _mala_para_todos_emails; }
            set { _mala_para_todos_emails = value; }
        }

        /// <summary>
        /// Holds what cTelveTro.traduzConfiguracaoDashboardEntidadeDefaultInicial returned for the
        /// dashb_default_inicial column in getConfiguracaoesDashboard.
        /// </summary>
        public Meldarel.Lib.Constantes.CWB.DashboardEntidadeDefault Dashboard_Entidade_Default_Inicial
        {
            get { return _dashb_default_inicial; }
            set { _dashb_default_inicial = value; }
        }

        public string Dashboard_Default_Tipo_Data_Grafico_Producao
        {
            get { return _default_dt_producao; }
            set { _default_dt_producao = value; }
        }

        public string Dashboard_Tipo_Data_Default_Grafico_Atraso_Emissao
        {
            get { return _default_dt_atraso_emissao; }
            set { _default_dt_atraso_emissao = value;  }
        }

        public string Dashboard_Mostra_Rotulos_Ranking
        {
            get { return _dashb_mostra_ranking; }
            set { _dashb_mostra_ranking = value; }
        }

        public string Dashboard_Mostra_Grafico_Pendencia_Emissao
        {
            get { return _dashb_mostra_pend_emissao; }
            set { _dashb_mostra_pend_emissao = value; }
        }

        public int Dashboard_Dias_Atraso_Emissao
        {
            get { return _dias_atraso_emissao; }
            set { _dias_atraso_emissao = value; }
        }
        
        public int Dashboard_Tempo_Slide
        {
            get { return dashb_tempo_slide; }
            set { dashb_tempo_slide = value; }
        }

        /// <summary>
        /// Written by the bulk load and by getAtualizarClienteImportacaoApolice. Both set it true
        /// only for the exact value "S".
        /// </summary>
        public bool AtualizarClienteImportacaoApolice
        {
            get { return _atualizarClienteImportacaoApolice; }
            set { _atualizarClienteImportacaoApolice = value;  }
        }

        public Meldarel.Lib.Constantes.CWB.ImportarPropostasApartirDoCadastroDe ImportarAsPropostasApartirDoCadastroDe
        {
            get { return _importarAsPropostasApartirDoCadastroDe; }
            set { _importarAsPropostasApartirDoCadastroDe = value; }
        }

        /// <summary>
        /// Zero until getNumeroDiasDocumentosVigenciaAntiga runs. That method returns only true,
        /// and its actual result is read here.
        /// </summary>
        public int NumeroDiasDocumentosVigenciaAntiga
        {
            get { return _imp_arquivos_data_antiga_dias; }
            set { _imp_arquivos_data_antiga_dias = value; }
        }

        /// <summary>
        /// Zero until getNumeroDiasApagarArquivosImportacao runs. That method only returns true, so
        /// this property is where its day count is read.
        /// </summary>
        public int NumeroDiasApagarArquivosImportacao
        {
            get { return _imp_arquivos_apagar_dias; }
            set { _imp_arquivos_apagar_dias = value;  }
        }
        
        /// <summary>
        /// A non-empty value set here makes getTokenWhatsApp return it without querying. The same
        /// holds for the other WhatsApp and SMS properties and their getters.
        /// </summary>
        public string TokenWhatsApp
        {
            get { return _tokenWhatsApp; }
            set { _tokenWhatsApp = value; }
        }
        public string FromWhatsApp
        {
            get { return _fromWhatsApp; }
            set { _fromWhatsApp = value; }
        }

        public string EnviarWhatsApp
        {
            get { return _enviarWhatsApp; }
            set { _enviarWhatsApp = value; }
        }

        public string SmssinchUsuario
        {
            get { return _smssinchUsuario; }
            set { _smssinchUsuario = value; }
        }
        public string SmssinchToken
        {
            get { return _smssinchToken; }
            set { _smssinchToken = value; }
        }
        /// <summary>
        /// A non-empty value set here is returned by getMyseg_authorization_key without any
        /// database access.
        /// </summary>
        public string MysegAuthorizationKey
        {
            get { return _myseg_authorization_key; }
            set { _myseg_authorization_key = value; }
        }

        /// <summary>
        /// Reads razao_social from the first row. A NULL column converts to an empty string. Any
        /// failure, including an empty table where reading a column with no current row throws, is
        /// replaced by a fixed message that drops the original cause. The value is cached in
        /// _rsocial, which has no property.
        /// </summary>
        public string getRazaoSocial()
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select razao_social from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _rsocial = drReader["razao_social"].ToString();
                drReader.Close();
            }
            catch
            {
                throw (new Exception("Não foi possível buscar a Razão Social da Corretora"));
            }
            finally
            {
                // The command is disposed first. The connection is closed only if Open succeeded,
                // then disposed in every case, on success or failure.
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _rsocial;
        }

        /// <summary>
        /// Same pattern as getRazaoSocial for the fantasia column. The result overwrites the
        /// Fantasia property, including any value the bulk load stored.
        /// </summary>
        public string getFantasia()
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select fantasia from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _fantasia = drReader["fantasia"].ToString();
                drReader.Close();
            }
            catch (Exception)
            {
                throw (new Exception("Não foi possível buscar a Fantasia da Corretora"));
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _fantasia;
        }

        /// <summary>
        /// Parses the string form of dt_versao with DateTime.Parse under the current culture. A
        /// NULL column becomes an empty string and fails to parse. Every error is rewrapped, with
        /// the original message appended.
        /// </summary>
        public DateTime getDataVersao()
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();

                objCmd.CommandText = "select dt_versao from controles";

                using (SqlDataReader drReader = objCmd.ExecuteReader())
                {
                    drReader.Read();
                    // Retorna pois já encerra o bloco using
                    return DateTime.Parse(drReader["dt_versao"].ToString());
                }
            }
            catch (Exception erro)
            {
                throw (new Exception("Não foi possível buscar a data da versão na Controles. Erro: " + erro.Message));
            }
            finally
            {
                // This block still runs after the return inside the using block. The reader is
                // disposed first, then the command and the connection.
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }
        }

        /// <summary>
        /// Same pattern as getRazaoSocial for the uf column, cached in _uf. Errors surface only as
        /// the fixed UF message.
        /// </summary>
        public string getUF()
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select uf from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _uf = drReader["uf"].ToString();
                drReader.Close();
            }
            catch
            {
                throw (new Exception("Não foi possível buscar a UF da Corretora"));
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _uf;
        }

        /// <summary>
        /// Same pattern for cnpj_cpf. The result overwrites the Cnpj_cpf property.
        /// </summary>
        public string getCNPJouCPF()
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select cnpj_cpf from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _cnpj_cpf = drReader["cnpj_cpf"].ToString();
                drReader.Close();
            }
            catch
            {
                throw (new Exception("Não foi possível buscar o CNPJ/CPF da Corretora"));
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _cnpj_cpf;
        }

        /// <summary>
        /// Unlike the other getters, this one has no catch, so database exceptions reach the caller
        /// unchanged. An empty table yields an empty string instead of an error. It uses the
        /// class-level reader field rather than a local one.
        /// </summary>
        public string getVersaoBanco()
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select num_versao from controles";
                
                drReader = objCmd.ExecuteReader();
                if (drReader.HasRows)
                {
                    drReader.Read();
                    return drReader["num_versao"].ToString();
                }
                else
                {
                    return "";
                }
            }
            finally
            {
                // Runs after either return statement and closes the reader, command and connection
                // in that order.
                drReader.Close();
                drReader.Dispose();
                objCmd.Dispose();
                conn.Close();
                conn.Dispose();
            }
        }

        /// <summary>
        /// Splits VERSAO_WEB at its first dot and keeps every character before it, not only the
        /// first. Then it strips only the leading zeros of the text after the dot. Example: "3.05"
        /// becomes "3" and "05", giving "3.5". "12.0105" gives "12.105". A tail made only of zeros,
        /// as in "3.00", leaves "3.". A constant without a dot makes IndexOf return -1, and
        /// Substring throws.
        /// </summary>
        public string getVersaoJalleVio()
        {
            // Pega malores que 1.2.0.0, ex. 1.2.1.1
            string vVersao = Meldarel.Lib.Constantes.CWB.VERSAO_WEB;

            // Pego o primeiro caracter antes do ponto
            string vMaior =  vVersao.Substring(0, vVersao.IndexOf("."));

            // E monto a string novamente agora sem o 0 à esquerda
            return (vMaior + ".") + vVersao.Substring(vVersao.IndexOf(".")+1).TrimStart('0');
        }

        /// <summary>
        /// Returns the release constant as is, without the trimming that is applied to the version.
        /// </summary>
        public string getReleaseJalleVio()
        {
            return Meldarel.Lib.Constantes.CWB.RELEASE_JALLEVIO;
        }

        /// <summary>
        /// Applies the same trimming as getVersaoJalleVio, prefixed with "v" and followed by "
        /// Release: " and the release constant. For a version of "1.02", the version part reads
        /// "v1.2". The cloud suffix is appended only when ehCloudMELDAREL is true.
        /// </summary>
        public string getVersaoReleaseJalleVio(bool ehCloudMELDAREL = false)
        {
            string versaoCloud = "";
            string vVersao = Meldarel.Lib.Constantes.CWB.VERSAO_WEB;

            if (ehCloudMELDAREL) versaoCloud = " (CLOUD MELDAREL)";

            // Repeats the split-and-trim of getVersaoJalleVio inline, so a change to one
            // formatting has to be mirrored in the other.
            return "v" + vVersao.Substring(0, vVersao.IndexOf(".")) + "." + vVersao.Substring(vVersao.IndexOf(".") + 1).TrimStart('0') + " Release: " +
                            Meldarel.Lib.Constantes.CWB.RELEASE_JALLEVIO + versaoCloud;
        }

        /// <summary>
        /// Maps each listed application to a label made of a fixed name, the shared trimmed web
        /// version and that application's own release constant. An enum value without a case
        /// reaches the default and throws.
        /// </summary>
        public string getVersaoAplicacao(cTelveTro.Aplicativo aplicacao)
        {
            string vRelease = " Release: ";

            switch (aplicacao)
            {
                case cTelveTro.Aplicativo.JalleVio:
                    // The JalleVio label goes through getVersaoReleaseJalleVio with its default
                    // argument, so this label never carries the cloud suffix.
                    return Meldarel.Lib.Constantes.CWB.APPLICATIONNAME_JALLEVIO + " " + this.getVersaoReleaseJalleVio();

                // The remaining cases share one shape: name, " v", the getVersaoJalleVio text, "
                // Release: " and the application's release constant.
                case cTelveTro.Aplicativo.WebDownloadAnexo:
                    return "WebDownloadAnexos v" + this.getVersaoJalleVio() + vRelease + Meldarel.Lib.Constantes.CWB.RELEASE_WEB_DOWNLOADSANEXOS;

                case cTelveTro.Aplicativo.WebEmiAuto:
                    return "WebEmiAuto v" + this.getVersaoJalleVio() + vRelease + Meldarel.Lib.Constantes.CWB.RELEASE_WEB_EMIAUTO;

                case cTelveTro.Aplicativo.WebMalaDireta:
                    return "Web Mala Direta v" + this.getVersaoJalleVio() + vRelease + Meldarel.Lib.Constantes.CWB.RELEASE_WEB_MALADIRETA;

                case cTelveTro.Aplicativo.WebNovoDigito9:
                    return "NovoDigito9Celular v" + this.getVersaoJalleVio() + vRelease + Meldarel.Lib.Constantes.CWB.RELEASE_WEB_NOVODIGITO9;

                case cTelveTro.Aplicativo.WebPropAuto:
                    return "WebPropAuto v" + this.getVersaoJalleVio() + vRelease + Meldarel.Lib.Constantes.CWB.RELEASE_WEB_PROPAUTO;

                case cTelveTro.Aplicativo.WebServiceMELDAREL:
                    return "WS_MELDAREL_Tex v" + this.getVersaoJalleVio() + vRelease + Meldarel.Lib.Constantes.CWB.RELEASE_WS_INTEGRACAO_TEX;

                // WebSMS uses the same release constant as WebMalaDireta, so both labels show the
                // same release.
                case cTelveTro.Aplicativo.WebSMS:
                    return "Web Mala Direta (SMS) v" + this.getVersaoJalleVio() + vRelease + Meldarel.Lib.Constantes.CWB.RELEASE_WEB_MALADIRETA;

                case cTelveTro.Aplicativo.ApiIntegracaoWinbonusMySeg:
                    return "API Integração Winbônus Myseg v" + this.getVersaoJalleVio() + vRelease + Meldarel.Lib.Constantes.CWB.RELEASE_API_INTEGRACAO_WINBONUS_MYSEG;

                case cTelveTro.Aplicativo.RoboIntegracaoWbMySeg:
                    return "Robô de integração Winbônus Myseg v" + this.getVersaoJalleVio() + vRelease + Meldarel.Lib.Constantes.CWB.RELEASE_ROBO_INTEGRACAO_WINBONUS_MYSEG;

                default:
                    throw new Exception("Não foi possível determinar a versão e o release do aplicativo");
            }
        }

        /// <summary>
        /// Reads the TEx FTP host, user and password. The method either returns true with all three
        /// values non-empty or throws, so a caller never works with blank values. The password
        /// column is passed through cTelveTro.Cript before the check, so the emptiness test
        /// applies to the value Cript returns.
        /// </summary>
        public bool getDadosFtpTEx(out string argFtp, out string argLogin, out string argPwd)
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select ip_ftp_tex, usuario_ftp_tex, senha_ftp_tex from controles";

                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();
                argFtp = drReader["ip_ftp_tex"].ToString();
                argLogin = drReader["usuario_ftp_tex"].ToString();
                argPwd = cTelveTro.Cript(drReader["senha_ftp_tex"].ToString(), false, 100);

                if (string.IsNullOrEmpty(argFtp) || string.IsNullOrEmpty(argLogin) || string.IsNullOrEmpty(argPwd))
                {
                    // This throw is caught by the catch below, so the caller sees "Dados Ftp da
                    // TEx incompletos" appended to the general FTP message.
                    throw new Exception("Dados Ftp da TEx incompletos");
                }

                drReader.Close();

                // True is the only value returned. Failure is reported solely through exceptions,
                // and the out values reach the caller only on this path.
                return true;
            }
            catch (Exception erro)
            {
                throw (new Exception("Não foi possível buscar os dados do Ftp da TEx. Erro: " + erro.Message));
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }
        }

        /// <summary>
        /// Database errors are rewrapped with their message appended. The blank check runs after
        /// cleanup, outside the try, so its "not registered" exception reaches the caller
        /// unwrapped. A NULL column converts to an empty string, and a whitespace-only value trims
        /// to empty, so both end in that exception.
        /// </summary>
        public string getEmailDBA()
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select e_mail_dba from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _emailDBA = drReader["e_mail_dba"].ToString();
                drReader.Close();
            }
            catch (Exception erro)
            {
                throw (new Exception("Não foi possivel buscar o e-mail do DBA no BD. Erro: " + erro.Message));
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }
            
            if (_emailDBA.Trim() != "")
            {
                return _emailDBA;
            }
            else
            {
                throw (new Exception("E-mail do DBA não cadastrado no BD."));
            }
        }

        /// <summary>
        /// Unlike getEmailDBA, this method tests for DBNull before converting. The outcome is the
        /// same: NULL, empty or blank all end in the "não cadastrado" exception, thrown after the
        /// connection is released.
        /// </summary>
        public string getEmailFaleConosco()
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select e_mail_fale_conosco from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                if (drReader["e_mail_fale_conosco"] != DBNull.Value)
                    _emailFaleConosco = drReader["e_mail_fale_conosco"].ToString();
                else
                    _emailFaleConosco = "";

                drReader.Close();
            }
            catch (Exception erro)
            {
                throw (new Exception("Não foi possivel buscar o e-mail Fale Conosco da corretora no BD. Erro: " + erro.Message));
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            if (_emailFaleConosco.Trim() != "")
            {
                return _emailFaleConosco;
            }
            else
            {
                throw (new Exception("E-mail Fale Conosco da corretora não cadastrado no BD."));
            }
        }

        /// <summary>
        /// Turns every exception from getEmailFaleConosco into false, so a database failure and a
        /// missing address look the same to the caller. True means a non-blank address was read.
        /// </summary>
        public bool emailFaleConoscoCadastrado()
        {
            try
            {
                string email = getEmailFaleConosco();

                if (email.Trim().Equals(""))
                {
                    return false;
                }

                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// True only when status_import_teleport is exactly "R". The comparison is ordinal and
        /// case-sensitive, so NULL, "r" or any other text gives false. A failure is swallowed and
        /// the method returns the field's current value: false on a fresh instance, or the result
        /// of an earlier successful call.
        /// </summary>
        public bool ImportaComoRascunho()
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();

                objCmd.CommandText = "select status_import_teleport from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _importa_como_rascunho = (drReader["status_import_teleport"].ToString()) == "R";
                
                drReader.Close();
            }
            catch
            {
                // Na dúvida, retorna false
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _importa_como_rascunho;
        }

        /// <summary>
        /// Same rule as ImportaComoRascunho, applied to status_import_propostas. The result is
        /// cached in its own field, which no other method writes.
        /// </summary>
        public bool importarArquivoDePropostaDasSeguradorasComoRascunho()
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();

                objCmd.CommandText = "select status_import_propostas from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _importarArquivoDePropostaDasSeguradorasComoRascunho = (drReader["status_import_propostas"].ToString()) == "R";

                drReader.Close();
            }
            catch
            {
                // Na dúvida, retorna false
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _importarArquivoDePropostaDasSeguradorasComoRascunho;
        }

        /// <summary>
        /// True only for the exact value "S". Because the bulk load and the property also write
        /// this field, a failed read returns whichever of them stored a value last.
        /// </summary>
        public bool getAtualizarClienteImportacaoApolice()
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();

                objCmd.CommandText = "select atualiza_cliente_imp_apolice from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _atualizarClienteImportacaoApolice = (drReader["atualiza_cliente_imp_apolice"].ToString()) == "S";

                drReader.Close();
            }
            catch
            {
                // Na dúvida, retorna false
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _atualizarClienteImportacaoApolice;
        }

        /// <summary>
        /// Same rule for enviar_sms. The field is shared with EnviarSms and the bulk load, so a
        /// swallowed failure returns their last value.
        /// </summary>
        public bool getAutorizacaoEnvioSMS()
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();

                objCmd.CommandText = "select enviar_sms from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _enviarSms = (drReader["enviar_sms"].ToString()) == "S";

                drReader.Close();
            }
            catch
            {
                // Na dúvida, retorna false
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _enviarSms;
        }

        /// <summary>
        /// A failed read is swallowed and the previous _tel is kept. That value is null on a fresh
        /// instance unless the bulk load or the Tel setter ran first, and the digits-only step
        /// applies to it as well.
        /// </summary>
        public string getTelCorretora(bool somenteNumeros = false)
        {
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();

                objCmd.CommandText = "select telefone from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _tel = (drReader["telefone"].ToString());

                drReader.Close();
            }
            catch
            {
                // Na dúvida, carrega em branco
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            if (somenteNumeros)
            {
                // Overwrites the field, so after a call with true the Tel property also returns
                // the digits-only form.
                _tel = cTelveTro.SomenteNumeros(_tel);
            }
                        
            return _tel;
        }

        /// <summary>
        /// Compares the length of the digits-only phone with the sum of the fixed-line and
        /// area-code length constants. Any extra or missing digit gives false. The call also
        /// rewrites Tel with the digits-only value.
        /// </summary>
        public bool existeTelfixoCorretoraCadastradoValido()
        {
            string telcelular = getTelCorretora(true);

            return telcelular.Length == CWB.tntTAM_NUMERO_TEL_FIXO + CWB.tntTAM_DDD;
        }

        // Códigos que identificam a corretora na Ediweb. É buscado na tabela controles
        // e os códigos ficam separado por vírgulas.
        public List<string> getCodigosEDIWEB()
        {
            // A NULL column gives an empty list, and a non-NULL one is split by
            // CEdiweb.splitCodigosEdiweb. A failure is swallowed and the previous list is
            // returned, which is null on a fresh instance.
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select codigo_ediweb from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                if (drReader["codigo_ediweb"] != DBNull.Value)
                    _codigoEdiweb = CEdiweb.splitCodigosEdiweb(drReader["codigo_ediweb"].ToString());
                else
                    _codigoEdiweb = new List<string>();

                drReader.Close();
            }
            catch
            {
                // Na dúvida, carrega em branco
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _codigoEdiweb;
        }

        // E-mails para enviar a mala direta para todos os clientes
        public string getMala_para_todos_emails()
        {
            // Returns the raw column string without splitting it, and NULL becomes an empty
            // string. The return sits inside the try, and the finally block still disposes the
            // command and connection afterwards.
            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select mala_para_todos_emails from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _mala_para_todos_emails = drReader["mala_para_todos_emails"].ToString();
                drReader.Close();

                return _mala_para_todos_emails;
            }
            catch (Exception erro)
            {
                throw (new Exception("Não foi possivel buscar a configuração dos e-mails. Erro: " + erro.Message));
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }
        }

        /// <summary>
        /// Loads most settings in one query. When conn is given, the method runs on it, inside
        /// transacao if one is passed, and leaves it open for the caller. Otherwise it opens and
        /// disposes its own connection. Only the first row is read. Any failure, including an empty
        /// table, surfaces as one fixed exception without the original message.
        /// </summary>
        public void getConfiguraçõesControles(string pathWinbonus, SqlConnection conn = null, SqlTransaction transacao = null)
        {
            SqlConnection conexao = null;
            SqlDataReader drreader = null;
            try
            {
                if (conn == null)
                {
                    conexao = new SqlConnection(_ConnectionString);
                    conexao.Open();
                }
                else
                {
                    conexao = conn;
                }

                // path_logos uses path_bkp_img_mala, or the parameter when that column is NULL,
                // and then appends the CWB image and logo folder constants. Example: with the
                // column NULL and pathWinbonus "C:\W\", the value is "C:\W\" followed by the two
                // constants.
                string sql = " select fantasia, cnpj_cpf, telefone, e_mail, url, logo, " +
                                  " isnull(path_bkp_img_mala, @pathWinbonus) + '" + CWB.vPATH_IMAGENS + CWB.vPATH_LOGOS + "'  as path_logos, " +
                                  " logo_assinatura, logo_mdi,  num_versao, enviar_sms, mala_para_todos_emails, codigo_ediweb, " +
                                  " atualiza_cliente_imp_apolice, tipo_imp_corfil_proposta, " +
                                  " token_whatsapp, from_whatsapp, enviar_whatsapp, " + 
                                  " smssinch_usuario, smssinch_token " +
                                  " from controles ";

                SqlCommand objCmd = new SqlCommand(sql, conexao, transacao);
                // A null pathWinbonus is sent as an empty string. In SQL Server, a NULL
                // concatenated with a string normally yields NULL. Sending an empty string keeps
                // the folder constants in path_logos even when the column is also NULL.
                objCmd.Parameters.AddWithValue("@pathWinbonus", pathWinbonus ?? "");
                drreader = objCmd.ExecuteReader();

                if (drreader.Read())
                {
                    // Fields are assigned one by one. An exception partway leaves the earlier
                    // fields updated and the later ones at their previous values.
                    _fantasia = drreader["fantasia"].ToString();
                    _cnpj_cpf = drreader["cnpj_cpf"].ToString();
                    _pathImgensLogo = drreader["path_logos"].ToString();
                    if (drreader["logo_assinatura"] != DBNull.Value)
                        _nomeImgAssinatura = drreader["logo_assinatura"].ToString();
                    else
                        _nomeImgAssinatura = "";

                    if (drreader["logo"] != DBNull.Value)
                        _nomeImgLogoRel = drreader["logo"].ToString();
                    else
                        _nomeImgLogoRel = "";

                    if (drreader["logo_mdi"] != DBNull.Value)
                        _nomeImgLogoMdi = drreader["logo_mdi"].ToString();
                    else
                        _nomeImgLogoMdi = "";

                    if (drreader["url"] != DBNull.Value)
                        _site = drreader["url"].ToString();
                    else
                        _site = "";

                    if (drreader["e_mail"] != DBNull.Value)
                        _emailComercial = drreader["e_mail"].ToString();
                    else
                        _emailComercial = "";

                    if (drreader["telefone"] != DBNull.Value)
                        _tel = drreader["telefone"].ToString();
                    else
                        _tel = "";

                    if (drreader["num_versao"] != DBNull.Value)
                        _num_versao = drreader["num_versao"].ToString();
                    else
                        _num_versao = "";

                    // Exact, case-sensitive match against "S". A NULL column converts to an empty
                    // string and gives false.
                    _enviarSms = (drreader["enviar_sms"].ToString().Equals("S"));

                    if (drreader["codigo_ediweb"] != DBNull.Value)
                        _codigoEdiweb = CEdiweb.splitCodigosEdiweb(drreader["codigo_ediweb"].ToString());
                    else
                        _codigoEdiweb = new List<string>();

                    _mala_para_todos_emails = drreader["mala_para_todos_emails"].ToString();

                    _atualizarClienteImportacaoApolice = (drreader["atualiza_cliente_imp_apolice"].ToString() == "S");

                    // Trouxe aqui apenas para diminuir as execuções e já pegar essa info trazida pelo Controles
                    if (drreader["tipo_imp_corfil_proposta"].ToString().Equals(CWB.ipacdSEGURADORAS))
                    {
                        _importarAsPropostasApartirDoCadastroDe = CWB.ImportarPropostasApartirDoCadastroDe.ipapdcdSeguradoras;
                    }
                    else if (drreader["tipo_imp_corfil_proposta"].ToString().Equals(CWB.ipacdCORRETORES_FILIAIS))
                    {
                        _importarAsPropostasApartirDoCadastroDe = CWB.ImportarPropostasApartirDoCadastroDe.ipapdcdCorretoresFiliais;
                    }

                    if (drreader["token_whatsapp"] != DBNull.Value)
                        _tokenWhatsApp = drreader["token_whatsapp"].ToString();
                    else
                        _tokenWhatsApp = "";

                    if (drreader["from_whatsapp"] != DBNull.Value)
                        _fromWhatsApp = drreader["from_whatsapp"].ToString();
                    else
                        _fromWhatsApp = "";

                    if (drreader["enviar_whatsapp"] != DBNull.Value)
                        _enviarWhatsApp = drreader["enviar_whatsapp"].ToString();
                    else
                        _enviarWhatsApp = "";

                    if (drreader["smssinch_usuario"] != DBNull.Value)
                        _smssinchUsuario = drreader["smssinch_usuario"].ToString();
                    else
                        _smssinchUsuario = "";

                    if (drreader["smssinch_token"] != DBNull.Value)
                        _smssinchToken = drreader["smssinch_token"].ToString();
                    else
                        _smssinchToken = "";
                }
                else
                {
                    // The catch below replaces this message too, so callers cannot tell an empty
                    // table from a connection or SQL error.
                    throw new Exception("Tabela controles vazia.");
                }
            }
            catch
            {
                throw (
                    new Exception(
                        "Não foi possível consultar as configurações na tabela Controles."));
            }
            finally
            {
                // Closing the reader leaves a caller-supplied connection open. Only a connection
                // this method created is disposed here.
                if (drreader != null)
                    drreader.Close();
                if (conn == null && conexao != null)
                    conexao.Dispose();
            }
        }

        /// <summary>
        /// Opens its own connection and reads the dashboard columns from the first row. The inner
        /// finally closes the connection whether reading succeeds or throws. The outer catch
        /// prefixes every error, including the not-found one, with the dashboard message.
        /// </summary>
        public void getConfiguracaoesDashboard()
        {
            try
            {
                SqlConnection conexao = new SqlConnection(_ConnectionString);

                string sql = "select default_dt_producao, default_dt_atraso_emissao, dias_atraso_emissao, " +
                             "dashb_default_inicial, dashb_tempo_slide, dashb_mostra_ranking, dashb_mostra_pend_emissao " +
                             "from controles";

                // If Open throws, the inner try is never entered and the outer catch wraps the
                // error directly.
                conexao.Open();

                try
                {
                    using (SqlCommand objCmd = new SqlCommand(sql, conexao))
                    {

                        SqlDataReader drReader = objCmd.ExecuteReader();

                        if (drReader.Read())
                        {
                            _default_dt_producao = drReader["default_dt_producao"].ToString();
                            _default_dt_atraso_emissao = drReader["default_dt_atraso_emissao"].ToString();
                            // int.Parse works on the string form. A NULL column becomes an empty
                            // string and throws FormatException, so the remaining fields are not
                            // assigned.
                            _dias_atraso_emissao = int.Parse(drReader["dias_atraso_emissao"].ToString());
                            _dashb_default_inicial = cTelveTro.traduzConfiguracaoDashboardEntidadeDefaultInicial(drReader["dashb_default_inicial"].ToString());
                            // Unlike the other columns, a NULL here is skipped, so the slide time
                            // keeps its previous value instead of failing.
                            if (drReader["dashb_tempo_slide"] != DBNull.Value)
                                dashb_tempo_slide = Convert.ToInt32(drReader["dashb_tempo_slide"]);
                            _dashb_mostra_ranking = drReader["dashb_mostra_ranking"].ToString();
                            _dashb_mostra_pend_emissao = drReader["dashb_mostra_pend_emissao"].ToString();
                        }
                        else
                        {
                            throw new Exception("Configurações não encontradas. Entre em contato com a MELDAREL.");
                        }
                    }
                }
                finally
                {
                    conexao.Close();
                }
            }
            catch (Exception erro)
            {
                throw (
                    new Exception(
                        "Não foi possível consultar as configurações do Dashboard. \nErro: " + erro.Message));
            }
        }

        /// <summary>
        /// Returns true whenever it does not throw; the useful result is the field behind
        /// NumeroDiasApagarArquivosImportacao. An empty table or a NULL column stores
        /// CWB.vDIAS_IMP_EXCLUSAO instead.
        /// </summary>
        public bool getNumeroDiasApagarArquivosImportacao()
        {
            try
            {
                SqlConnection conexao = new SqlConnection(_ConnectionString);

                string sql = "select imp_arquivos_apagar_dias from controles";

                conexao.Open();

                try
                {
                    using (SqlCommand objCmd = new SqlCommand(sql, conexao))
                    {
                        SqlDataReader drReader = objCmd.ExecuteReader();

                        if ((drReader.Read()) && (drReader["imp_arquivos_apagar_dias"] != DBNull.Value))
                        {
                                // The cast unboxes the column value, so the column must arrive as
                                // a 32-bit integer. Any other numeric type throws
                                // InvalidCastException, which the outer catch wraps.
                                _imp_arquivos_apagar_dias = (int) drReader["imp_arquivos_apagar_dias"];
                        }
                        else
                        {
                            _imp_arquivos_apagar_dias = CWB.vDIAS_IMP_EXCLUSAO;
                        }

                        return true;
                    }
                }
                finally
                {
                    conexao.Close();
                }
            }
            catch (Exception erro)
            {
                throw (
                    new Exception(
                        "Não foi possível consultar o número de dias para exclusão de arquivos de importação. \nErro: " + erro.Message));
            }
        }

        /// <summary>
        /// Same shape as getNumeroDiasApagarArquivosImportacao. It falls back to
        /// CWB.vDIAS_VERIFICA_VIGENCIA and stores the count behind
        /// NumeroDiasDocumentosVigenciaAntiga.
        /// </summary>
        public bool getNumeroDiasDocumentosVigenciaAntiga()
        {
            try
            {
                SqlConnection conexao = new SqlConnection(_ConnectionString);

                string sql = "select imp_arquivos_data_antiga_dias from controles";

                conexao.Open();

                try
                {
                    using (SqlCommand objCmd = new SqlCommand(sql, conexao))
                    {
                        SqlDataReader drReader = objCmd.ExecuteReader();

                        if ((drReader.Read()) && (drReader["imp_arquivos_data_antiga_dias"] != DBNull.Value))
                        {
                            // The same unboxing rule applies: only a 32-bit integer column value
                            // passes this cast.
                            _imp_arquivos_data_antiga_dias = (int)drReader["imp_arquivos_data_antiga_dias"];
                        }
                        else
                        {
                            _imp_arquivos_data_antiga_dias = CWB.vDIAS_VERIFICA_VIGENCIA;
                        }

                        return true;
                    }
                }
                finally
                {
                    conexao.Close();
                }
            }
            catch (Exception erro)
            {
                throw (
                    new Exception(
                        "Não foi possível consultar o número de dias que determinam documentos com vigênca antiga para importação. \nErro: " + erro.Message));
            }
        }

        /// <summary>
        /// Returns the cached token when it is non-empty, which the bulk load or the setter may
        /// already have filled. Otherwise it queries. A NULL or empty column is stored as an empty
        /// string, so every later call queries again.
        /// </summary>
        public string getTokenWhatsApp()
        {
            if (_tokenWhatsApp != null && _tokenWhatsApp != string.Empty)
            {
                return _tokenWhatsApp;
            }

            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select token_whatsapp from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _tokenWhatsApp = drReader["token_whatsapp"].ToString();
                drReader.Close();
            }
            catch
            {
                throw (new Exception("Não foi possível buscar o token de envio de whatsapp da Corretora"));
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _tokenWhatsApp;
        }

        /// <summary>
        /// Same caching rule as getTokenWhatsApp, applied to from_whatsapp. Errors surface only as
        /// the fixed message.
        /// </summary>
        public string getFromWhatsApp()
        {
            if (_fromWhatsApp != null && _fromWhatsApp != string.Empty)
            {
                return _fromWhatsApp;
            }

            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select from_whatsapp from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _fromWhatsApp = drReader["from_whatsapp"].ToString();
                drReader.Close();
            }
            catch
            {
                throw (new Exception("Não foi possível buscar o token de envio de whatsapp da Corretora"));
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _fromWhatsApp;
        }

        /// <summary>
        /// Same caching rule for enviar_whatsapp. The value is returned as the raw column string,
        /// not converted to a flag.
        /// </summary>
        public string getEnviarWhatsApp()
        {
            if (_enviarWhatsApp != null && _enviarWhatsApp != string.Empty)
            {
                return _enviarWhatsApp;
            }

            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select enviar_whatsapp from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _enviarWhatsApp = drReader["enviar_whatsapp"].ToString();
                drReader.Close();
            }
            catch
            {
                throw (new Exception("Não foi possível buscar o token de envio de whatsapp da Corretora"));
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _enviarWhatsApp;
        }

        /// <summary>
        /// Same caching rule for smssinch_usuario, which the bulk load may already have filled.
        /// </summary>
        public string getSmssinchUsuario()
        {
            if (_smssinchUsuario != null && _smssinchUsuario != string.Empty)
            {
                return _smssinchUsuario;
            }

            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select smssinch_usuario from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _smssinchUsuario = drReader["smssinch_usuario"].ToString();
                drReader.Close();
            }
            catch
            {
                throw (new Exception("Não foi possível buscar o token de envio de whatsapp da Corretora"));
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _smssinchUsuario;
        }

        /// <summary>
        /// Same caching rule for smssinch_token.
        /// </summary>
        public string getSmssinchToken()
        {
            if (_smssinchToken != null && _smssinchToken != string.Empty)
            {
                return _smssinchToken;
            }

            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select smssinch_token from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _smssinchToken = drReader["smssinch_token"].ToString();
                drReader.Close();
            }
            catch
            {
                throw (new Exception("Não foi possível buscar o token de envio de whatsapp da Corretora"));
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _smssinchToken;
        }

        /// <summary>
        /// Same caching rule, but this column is read only here. No other method fills the field,
        /// so the first call always queries unless the setter was used.
        /// </summary>
        public string getMyseg_authorization_key()
        {
            if (_myseg_authorization_key != null && _myseg_authorization_key != string.Empty)
            {
                return _myseg_authorization_key;
            }

            SqlConnection conn = new SqlConnection(_ConnectionString);
            SqlCommand objCmd = new SqlCommand();
            objCmd.Connection = conn;

            try
            {
                conn.Open();
                objCmd.CommandText = "select myseg_authorization_key from controles";
                SqlDataReader drReader = objCmd.ExecuteReader();
                drReader.Read();

                _myseg_authorization_key = drReader["myseg_authorization_key"].ToString();
                drReader.Close();
            }
            catch
            {
                throw (new Exception("Não foi possível buscar a chave de autorização MySeg"));
            }
            finally
            {
                objCmd.Dispose();
                if (conn.State == ConnectionState.Open)
                {
                    conn.Close();
                }
                conn.Dispose();
            }

            return _myseg_authorization_key;
        }

    }
}
//Finaliza classe
