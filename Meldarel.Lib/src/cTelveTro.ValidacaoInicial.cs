/*
 * Resolves a SQL Server connection string and runs the startup licence and version checks for the
 * library's web applications. The connection string comes either from the cloud validator file or
 * from the local ini file. The cloud path first connects to a central database using Cript-decoded
 * constants and reads per-customer credentials from it. Both paths finish in
 * montarConnectionString. checaValidacaoInicial then uses that connection string to compare
 * version dates and numbers, and reads the encrypted configuration file to check the CPF/CNPJ,
 * expiry date and connection quota. It fills the caller's CValidacaoInicial and CSms objects, and
 * it can start the external installer and kill the current process.
 */
using System;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Management;
using System.Net;
using Ini;
using System.IO;
using System.Security.Cryptography.X509Certificates;
using System.Data;
using System.Windows.Forms;
using RestSharp;
using Newtonsoft.Json;
namespace Meldarel.Lib
{
    using System;
    using Newtonsoft.Json;

    public partial class cTelveTro
    {
        /// <summary>
        /// Retorna o caminho das imagens com "\" do final de acordo com a tabela de controles.
        /// </summary>
        /// <param name="argConnectionString">string de conexão do jallevio</param>
        /// <param name="argCaminhoAplicacao">caminho da aplicação</param>
        /// <returns>caminho das imagens com "\" do final</returns>
        public static string getCaminhoImagens(string argConnectionString, string argCaminhoAplicacao)
        {
            // fnRetorno stays empty when controles has no rows, so the result is then just
            // "Imagens\" with no base folder; argCaminhoAplicacao is used only when a row exists
            // but the column is empty.
            string fnRetorno = "";

            // The connection is opened outside the try, so a failure to open reaches the caller
            // unwrapped, without the "caminho das Imagens" prefix.
            SqlConnection cn = new SqlConnection(argConnectionString);
            cn.Open();

            try
            {
                SqlCommand comando = new SqlCommand("select path_bkp_img_mala from controles", cn);
                SqlDataReader rdr = comando.ExecuteReader();

                if (rdr.HasRows)
                {
                    // Only the first row of controles is read; any further rows are ignored.
                    rdr.Read();

                    if (rdr["path_bkp_img_mala"].ToString() == "" || rdr["path_bkp_img_mala"] == null)
                    {
                        // In this branch WINBONUS is not appended and no trailing backslash is
                        // added, so argCaminhoAplicacao must already end with a separator for the
                        // final "Imagens\" to form a subfolder.
                        fnRetorno = argCaminhoAplicacao;
                    }
                    else
                    {
                        fnRetorno = rdr["path_bkp_img_mala"].ToString();

                        // The column is known to be non-empty here, so Substring cannot go out of
                        // range. Example: "D:\Bkp" becomes "D:\Bkp\WINBONUS\", and the return adds
                        // "Imagens\".
                        if (fnRetorno.Substring(fnRetorno.Length - 1, 1) != "\\")
                            fnRetorno += "\\";

                        fnRetorno += "WINBONUS\\";
                    }
                }

                rdr.Close();
            }
            catch (Exception ex)
            {
                // Only the message text of the original exception survives; it is not kept as the
                // inner exception.
                throw new Exception("Não foi possível buscar o caminho das Imagens. Erro: " + ex.Message);
            }
            finally
            {
                cn.Close();
            }

            return fnRetorno + @"Imagens\";
        }

        /// <summary>
        /// Obtém as informações para a criação da ConnectionString da aplicação Webbnus (Jallevio_e, WebEmiAuto, WebpropAuto, corretora) a partir do arquivo .ini ou do .validador
        /// </summary>
        /// <param name="pathWinbonus"> path do Winbonus onde se encontra o arquivo .ini ou o .validador </param>
        /// <param name="dbFileName"> out - nome da base de dados da corretora </param>
        /// <param name="ehCloudMELDAREL">out - informa se a ConnectionString está sendo construída a partir da CLOUD da MELDAREL ou não</param>
        /// <returns>ConnectionString do Jallevio</returns>
        public static string getConnectionString_From_Validador_Ou_Ini(string pathWinbonus, out string dbFileName, out bool ehCloudMELDAREL, Meldarel.Lib.CArquivoValidadorCloudMELDAREL dadosValidacaoCloudMELDAREL)
        {
            string connectionString = "";
            // Set before the try so the out value is defined whichever branch runs.
            ehCloudMELDAREL = false;
            try
            {
                // When the cloud validator file is present it always takes precedence, and the ini
                // file is not consulted at all.
                existeArquivoValidadorCloudMELDAREL(pathWinbonus, out ehCloudMELDAREL);

                if (ehCloudMELDAREL)
                {
                    connectionString = cTelveTro.getConnectionString_From_Validador(pathWinbonus, out dbFileName, dadosValidacaoCloudMELDAREL);
                }
                else
                {
                    // The path here is concatenated directly, while getConnectionString_From_Ini
                    // inserts its own backslash before the file name.
                    if (File.Exists(pathWinbonus + Meldarel.Lib.Constantes.CWB.ARQUIVO_INICIALIZACAO))
                    {
                        connectionString = cTelveTro.getConnectionString_From_Ini(pathWinbonus, out dbFileName);
                    }
                    else
                        throw new Exception("Nenhum arquivo de configuração encontrado.");
                }
            }
            catch (Exception ex)
            {
                // Every failure, including the "no configuration file" case and the messages from
                // the called methods, is rethrown with this prefix, so callers see a doubled
                // message chain.
                throw new Exception("Não foi possível consultar a configuração de acesso ao sistema: " + ex.Message + ".");
            }

            return connectionString;
        }

        /// <summary>
        /// Obtem as informações para a criação da ConnectionString a partir da Tabela da Cloud (Validador)
        /// </summary>
        /// <param name="pathWinbonus"> path do Winbonus onde se encontra o arquivo .ini </param>
        /// <param name="dbFileName"> out - nome da base de dados do wb </param>
        /// <returns>ConnectionString do Jallevio</returns>
        public static string getConnectionString_From_Validador(string pathWinbonus, out string dbFileName, Meldarel.Lib.CArquivoValidadorCloudMELDAREL dadosValidacaoCloudMELDAREL)
        {
            try
            {
                // The validator file is read as an ini file with CIniFile, from the same folder
                // that holds the application.
                CIniFile IniValidador = new CIniFile(pathWinbonus + Meldarel.Lib.Constantes.CWB.ARQUIVO_VALIDADOR_NUVEM);

                // strIp is the raw INFO4 value; despite its name it is stored as the encrypted
                // broker password and bound as the C filter value below.
                string strIp = IniValidador.IniReadValue(Meldarel.Lib.Constantes.CWB.ARQ_VALIDADOR_CFG_SECAO_GERAL, Meldarel.Lib.Constantes.CWB.ARQ_VALIDADOR_CFG_SECAO_GERAL_CHAVE_INFO4);
                // The INFO8 value is passed through Cript before use and becomes the broker login
                // and the B filter value.
                string strCrp = Cript(IniValidador.IniReadValue(Meldarel.Lib.Constantes.CWB.ARQ_VALIDADOR_CFG_SECAO_GERAL, Meldarel.Lib.Constantes.CWB.ARQ_VALIDADOR_CFG_SECAO_GERAL_CHAVE_INFO8), false, 100);
                string setting_Login_Mssql = "";

                // The central server's address and port come from constants run through Cript;
                // int.Parse throws if the decoded port is not numeric, and the outer catch then
                // reports the generic failure.
                string setting_Servidor_Mssql_Original = Cript(Meldarel.Lib.Constantes.CWB.SERVIDOR_CLOUD_MELDAREL_IP, false, 100);
                int setting_Porta_Mssql = int.Parse(Cript(Meldarel.Lib.Constantes.CWB.SERVIDOR_CLOUD_MELDAREL_PORTA, false, 100));

                // These fields receive the central-server values and the still-empty Login_Mssql.
                // They are not updated with the per-customer values read from TABELA, so after the
                // call they describe the lookup server.
                dadosValidacaoCloudMELDAREL.Senha_Corretora_Criptografada = strIp;
                dadosValidacaoCloudMELDAREL.Login_Corretora = strCrp;
                dadosValidacaoCloudMELDAREL.Login_Mssql = setting_Login_Mssql;
                dadosValidacaoCloudMELDAREL.Servidor_Mssql = setting_Servidor_Mssql_Original;
                dadosValidacaoCloudMELDAREL.Porta_Mssql = setting_Porta_Mssql;

                // Server and port are joined as "host,port", the form SQL Server accepts for an
                // explicit TCP port.
                string conStr = montarConnectionString(setting_Servidor_Mssql_Original + "," + setting_Porta_Mssql, Cript(Meldarel.Lib.Constantes.CWB.SERVIDOR_CLOUD_MELDAREL_BD, false, 100), Cript(Meldarel.Lib.Constantes.CWB.SERVIDOR_CLOUD_MELDAREL_LOGIN, false, 100), Cript(Meldarel.Lib.Constantes.CWB.SERVIDOR_CLOUD_MELDAREL_SENHA, false, 100));
                using (SqlConnection conn = new SqlConnection(conStr))
                {
                    conn.Open();
                    try
                    {

                        // The filter values are not concatenated into the text; they are bound
                        // through the two parameter objects added below.
                        SqlCommand cmd = new SqlCommand("SELECT A as LOGIN, D as SENHA, E as SERVIDOR, F as PORTA FROM TABELA WHERE B = " + Meldarel.Lib.Constantes.CWB.strPARAM_MELDAREL_TABELA_B + " AND C = " + Meldarel.Lib.Constantes.CWB.strPARAM_MELDAREL_TABELA_C + " ", conn);
                        // The collection is cleared before and after use because a SqlParameter
                        // can belong to only one collection at a time, and these parameter objects
                        // come from the constants class rather than being created per call.
                        cmd.Parameters.Clear();

                        try
                        {
                            cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramMELDAREL_TABELA_B).Value = strCrp;
                            cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramMELDAREL_TABELA_C).Value = strIp;

                            // CloseConnection makes closing the reader also close conn, so the
                            // later conn.Close is only a fallback.
                            SqlDataReader dataReader = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                            try
                            {
                                // Only the first matching row is used. With no match the exception
                                // raised here is replaced by the generic message of the outer
                                // catch.
                                if (dataReader.Read())
                                {
                                    setting_Login_Mssql = dataReader["LOGIN"].ToString();
                                    // strIp is reused to hold the SENHA column, which is passed
                                    // through Cript when the final connection string is built.
                                    strIp = dataReader["SENHA"].ToString();
                                    // Server and port are Cript-decoded per row; the login column
                                    // is used as read.
                                    setting_Servidor_Mssql_Original = Cript(dataReader["SERVIDOR"].ToString(), false, 100);
                                    setting_Porta_Mssql = int.Parse(Cript(dataReader["PORTA"].ToString(), false, 100));
                                }
                                else
                                {
                                    throw new Exception("Não foi possível consultar os dados de autenticação da corretora " + strCrp);
                                }
                            }
                            finally
                            {
                                dataReader.Close();
                                dataReader.Dispose();
                            }
                        }
                        finally
                        {
                            cmd.Parameters.Clear();
                        }
                    }
                    finally
                    {
                        conn.Close();
                    }
                }

                // The database name is the cloud prefix constant followed by the login, so a login
                // "corr01" gives PREFIXO_NOME_BD_WB_CLOUD_MELDAREL + "corr01". The same login also
                // authenticates.
                dbFileName = Meldarel.Lib.Constantes.CWB.PREFIXO_NOME_BD_WB_CLOUD_MELDAREL + setting_Login_Mssql;
                string strCon = montarConnectionString(setting_Servidor_Mssql_Original + "," + setting_Porta_Mssql.ToString(), dbFileName, setting_Login_Mssql, Cript(strIp, false, 100));

                return strCon;
            }
            catch
            {
                // The bare catch discards the original exception, so every failure in this method,
                // from file reading to the lookup query, yields this single message.
                throw new Exception("Não foi possível montar a connection string a partir do arquivo VALIDADOR CLOUD MELDAREL.");
            }
        }

        /// <summary>
        /// Obtem as informações para a criação da ConnectionString a partir do arquivo .ini
        /// </summary>
        /// <param name="pathWinbonus"> path do Winbonus onde se encontra o arquivo .ini </param>
        /// <param name="dbFileName"> out - nome da base de dados do wb </param>
        /// <returns>ConnectionString do Jallevio</returns>
        public static string getConnectionString_From_Ini(string pathWinbonus, out string dbFileName)
        {
            // A backslash is always added, so a pathWinbonus that already ends with one produces a
            // doubled separator.
            string path = pathWinbonus + @"\";
            // These defaults apply only when the ini keys UserName or Pwd are missing or empty.
            string userName = "MELDAREL";
            string pwd = "<SENHA_PADRAO>";

            if (File.Exists(path + Meldarel.Lib.Constantes.CWB.ARQUIVO_INICIALIZACAO))
            {
                // DBFileName and ServerName are taken as read, even when empty; only the
                // credentials have fallbacks.
                string dbFileNameLoc = INIGetKeyValue("Geral", "DBFileName", path + Meldarel.Lib.Constantes.CWB.ARQUIVO_INICIALIZACAO);
                dbFileName = dbFileNameLoc;
                string serverName = INIGetKeyValue("Geral", "ServerName", path + Meldarel.Lib.Constantes.CWB.ARQUIVO_INICIALIZACAO);

                // Each override key is read twice, once for the emptiness test and once for the
                // value.
                if (INIGetKeyValue("Geral", "UserName", path + Meldarel.Lib.Constantes.CWB.ARQUIVO_INICIALIZACAO) != "")
                    userName = INIGetKeyValue("Geral", "UserName", path + Meldarel.Lib.Constantes.CWB.ARQUIVO_INICIALIZACAO);

                if (INIGetKeyValue("Geral", "Pwd", path + Meldarel.Lib.Constantes.CWB.ARQUIVO_INICIALIZACAO) != "")
                    pwd = INIGetKeyValue("Geral", "Pwd", path + Meldarel.Lib.Constantes.CWB.ARQUIVO_INICIALIZACAO);

                string connectionString = montarConnectionString(serverName, dbFileNameLoc, userName, pwd);

                return connectionString;
            }

            // Reached only when the ini file is missing.
            throw new Exception("Arquivo " + path + Meldarel.Lib.Constantes.CWB.ARQUIVO_INICIALIZACAO + " não encontrado.");
        }

        /// <summary>
        /// Monta a ConnectionString de acordo com os parâmetros
        /// </summary>
        /// <param name="servidor"> servidor do banco </param>
        /// <param name="dbFileName"> nome da base de dados </param>
        /// <param name="userName"> login de autenticação no banco </param>
        /// <param name="senha"> senha de autenticação no banco </param>
        /// <returns> retora a string de conexão montada pela função </returns>
        public static string montarConnectionString(string servidor, string dbFileName, string userName, string senha)
        {
            try
            {
                string connectionString = "";

                // The template's #ServerName#, #DBFileName#, #UserName# and #Pwd# placeholders are
                // replaced literally and at every occurrence. Values are inserted unescaped, so
                // the caller's text goes straight into the connection string.
                connectionString = Meldarel.Lib.Constantes.CWB.FORMATO_CONNECTION_STRING;
                connectionString = connectionString.Replace("#ServerName#", servidor);
                connectionString = connectionString.Replace("#DBFileName#", dbFileName);
                connectionString = connectionString.Replace("#UserName#", userName);
                connectionString = connectionString.Replace("#Pwd#", senha);

                return connectionString;
            }
            catch
            {
                throw new Exception("Não foi possível montar a string de conexão.");
            }
        }

        

        /// <summary>
        /// Grava o Log de erro em arquivo
        /// </summary>
        /// <param name="arqLogErro">Caminho do arqivo a ser gravado</param>
        /// <param name="msgErro">Erro a ser gravado</param>
        /// <returns>bool</returns>
        public static bool gravarLogErro(string arqLogErro, string msgErro)
        {
            try
            {
                StreamWriter swVerifica;

                // A missing file is created and an existing one is appended to; both branches
                // write msgErro as a single line.
                if (!File.Exists(arqLogErro))
                {
                    swVerifica = new StreamWriter(arqLogErro);
                }
                else
                {
                    swVerifica = File.AppendText(arqLogErro);
                }

                swVerifica.WriteLine(msgErro);
                swVerifica.Close();
            }
            catch (Exception ex)
            {
                // Any I/O failure is rethrown, so the method either returns true or throws and
                // never returns false.
                throw new Exception("Não foi possível gravar o log de erro da mala direta.\nErro: " + ex.Message);
            }

            return true;
        }

        /// <summary>
        /// Returns true when a version is considered out of date. The version date plus three
        /// months is turned into a yyyyMM number and compared with the current month. Because the
        /// year leads the number, the comparison also orders correctly across a year change.
        /// </summary>
        public static bool atualizarNovaVersao(DateTime dtVersao)
        {
            int dtUltAtualizacao;
            int dtMesAtual;

            bool bFlag;

            // calcula data a ser utilizada
            DateTime dtAtual = dtVersao;
            // Example: a version dated in month 1 gives month 4. In month 4 the result is true
            // only from day 16, from month 5 onward it is always true, and before month 4 it is
            // false.
            DateTime dtNova = dtAtual.AddMonths(3);

            // converte para numero
            dtUltAtualizacao = Convert.ToInt32(dtNova.ToString("yyyyMM"));

            dtAtual = DateTime.Now;

            // converte para numero
            dtMesAtual = Convert.ToInt32(dtAtual.ToString("yyyyMM"));

            // default
            bFlag = false;
            if (dtUltAtualizacao < dtMesAtual)
            {
                bFlag = true;
            }
            else if (dtUltAtualizacao.Equals(dtMesAtual))
            {
                // se for o mesmo mês compara dia maior que 15
                bFlag = (Convert.ToInt32(DateTime.Now.ToString("dd")) > 15);
            }
            else
            {
                bFlag = false;
            }

            return bFlag;
        }

        public static bool arquivoVazio(string argPathArquivo)
        {
            // The whole file is read with Encoding.Default. The result is true only when no
            // characters remain, so a file holding just spaces or line breaks counts as not empty.
            StreamReader streamReader = new StreamReader(argPathArquivo, Encoding.Default);

            try
            {
                return streamReader.ReadToEnd().Equals("");
            }
            finally
            {
                // Closing in finally releases the file even when reading throws, so the file can
                // be truncated or rewritten later.
                streamReader.Close();
                streamReader.Dispose();
            }
        }
           
        /// <summary>
        /// Returns true when all checks pass and otherwise throws, so it never returns false. The
        /// version-update path can also end the process before returning. validacaoInicial and sms
        /// are filled as side effects even when an exception follows.
        /// </summary>
        public static bool checaValidacaoInicial(Aplicativo aplicativoUtilizado, string pathWinBonus, string connectionString, string dbFileName, Meldarel.Lib.CValidacaoInicial validacaoInicial, ref Meldarel.Lib.CSms sms, bool ehCloudMELDAREL, bool enviarEmailNotificando, bool checarNumConexoes = true, bool checarDataVersao = true, bool checarVersaoIgualBanco = true)
        {
            string aplicativo_utilizado = "";

            // The output fields are reset first, so values from an earlier call cannot leak into
            // this one if a check throws midway.
            validacaoInicial.CpfCNPJ_Corretora = "";

            string emails_notificacao = "";

            bool validado = false;

            validacaoInicial.Web_mala_contratada = false;
            validacaoInicial.Imp_porto_contratada = false;

            // sms is passed by ref, so a caller that passes null receives the newly created
            // object.
            if (sms == null)
                sms = new Meldarel.Lib.CSms();

            Meldarel.Lib.CControles Controles = new Meldarel.Lib.CControles(connectionString);

            if (enviarEmailNotificando)
            {
                try
                {
                    // The notification address is fetched only when notifications are on; if
                    // getEmailDBA fails, the EMAIL_WINBONUS constant is used instead.
                    emails_notificacao = Controles.getEmailDBA();
                }
                catch
                {
                    emails_notificacao = Meldarel.Lib.Constantes.CWB.EMAIL_WINBONUS;
                }
            }


            // Descobre qual é o aplicativo Utilizado e o mensagem de acesso dele.
            if (aplicativoUtilizado == cTelveTro.Aplicativo.WebPropAuto)
                aplicativo_utilizado = "WebPropAuto";
            else if (aplicativoUtilizado == cTelveTro.Aplicativo.JalleVio)
                aplicativo_utilizado = "WinBônus WEB";
            else if (aplicativoUtilizado == cTelveTro.Aplicativo.WebDownloadAnexo)
                aplicativo_utilizado = "WebDownloadAnexos";
            else if (aplicativoUtilizado == cTelveTro.Aplicativo.WebEmiAuto)
                aplicativo_utilizado = "WebEmiAuto";
            else if (aplicativoUtilizado == cTelveTro.Aplicativo.WebMalaDireta)
                aplicativo_utilizado = "WebMalaDireta";
            else if (aplicativoUtilizado == cTelveTro.Aplicativo.WebServiceMELDAREL)
                aplicativo_utilizado = "WebServiceMELDAREL";
            else if (aplicativoUtilizado == cTelveTro.Aplicativo.WebNovoDigito9)
                aplicativo_utilizado = "WebNovoDigito9";
            else if (aplicativoUtilizado == cTelveTro.Aplicativo.WebServiceMELDAREL_WOSI)
                aplicativo_utilizado = "WebServiceWOSI";

            //CHECA NOVA VERSÃO
            bool ehUtilitarioAgendamento = ((aplicativoUtilizado == cTelveTro.Aplicativo.WebMalaDireta) || (aplicativoUtilizado == cTelveTro.Aplicativo.WebServiceMELDAREL) || (aplicativoUtilizado == cTelveTro.Aplicativo.WebDownloadAnexo) || (aplicativoUtilizado == cTelveTro.Aplicativo.WebPropAuto) || (aplicativoUtilizado == cTelveTro.Aplicativo.WebEmiAuto) || (aplicativoUtilizado == cTelveTro.Aplicativo.WebSMS) || (aplicativoUtilizado == cTelveTro.Aplicativo.WebNovoDigito9));
            // Scheduling utilities skip the date-based check. It runs for JalleVio,
            // WebServiceMELDAREL_WOSI and any value outside that list. WebSMS has no label above,
            // so its messages carry an empty application name.
            if (!ehUtilitarioAgendamento)
            {
                if (checarDataVersao)
                    if (atualizarNovaVersao(Controles.getDataVersao()))
                    {
                        if (enviarEmailNotificando)
                        {
                            notificarDBA(connectionString, "[" + aplicativo_utilizado + "] Nova versão disponível para download", "Existe uma nova versão do " + aplicativo_utilizado + " disponível para download no site " + Meldarel.Lib.Constantes.CWB.SITE_JALLEVIO + ". Por favor, realize a atualização.", emails_notificacao, "", "", pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL, true);
                        }

                        // The date check only flags an update and sets the message; execution
                        // continues and does not block startup.
                        validacaoInicial.AtualizarJallevio = true;
                        validacaoInicial.MensagemAtualizacaoJallevio = "Existe uma nova versão do " + aplicativo_utilizado + " disponível para download no site " + Meldarel.Lib.Constantes.CWB.SITE_JALLEVIO + ". Por favor, realize a atualização.";
                    }
            }

            //CHECA VERSÃO IGUAL DO BANCO
            if (checarVersaoIgualBanco)
            {
                // Both versions are parsed to double and compared as numbers. A non-numeric value
                // throws here, before the try block below.
                string versao_server = Controles.getVersaoBanco();
                double versao_server_d = Convert.ToDouble(versao_server);
                double versao_aplicativo = Convert.ToDouble(Meldarel.Lib.Constantes.CWB.VERSAO_WEB);

                if (versao_aplicativo < versao_server_d)
                {
                    if (enviarEmailNotificando)
                    {
                        // WebServiceMELDAREL gets manual update instructions, while the other
                        // applications are told an automatic update is under way.
                        if (aplicativoUtilizado != cTelveTro.Aplicativo.WebServiceMELDAREL)
                        {
                            notificarDBA(connectionString, "[" + aplicativo_utilizado + "] Nova versão disponível para download - Atualização Automática", "Existe uma versão do " + aplicativo_utilizado + " disponível em nosso site. Aguarde a conclusão da Atualização Automática dos Utilitários de Agendamento.", emails_notificacao, "", "", pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL, true);
                        }
                        else
                        {
                            notificarDBA(connectionString, "[" + aplicativo_utilizado + "] Nova versão disponível para download", "<BR>Existe uma versão do " + aplicativo_utilizado + " disponível para download.<BR><BR>Para atualização do web service de integração, siga as intruções abaixo:<BR><BR>1 - Acesse o Winbônus WEB (WebBônus) e autentique-se.<BR>2 - Em seguida, clique no menu Downloads para acessar a página 'WinBônus WEB MELDAREL Download Center'.<BR>3 - Clique no link 'WS_MELDAREL_TEx.zip' para atualização do 'Web Service de Integração com o Multicálculo'.<BR>4 - Aguarde o término da atualização.<BR><BR>", emails_notificacao, "", "", pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL, true);
                        }
                    }

                    validacaoInicial.AtualizarJallevio = true;
                    validacaoInicial.MensagemAtualizacaoJallevio = "Existe uma versão do " + aplicativo_utilizado + " disponível em nosso site. Por favor, baixe a nova versão para utilizar o Sistema.";

                    // Automatic update runs for every application except JalleVio and
                    // WebServiceMELDAREL. On success it starts the installer and kills this
                    // process, so the method does not return.
                    if ((aplicativoUtilizado != cTelveTro.Aplicativo.JalleVio) && (aplicativoUtilizado != cTelveTro.Aplicativo.WebServiceMELDAREL))
                    {
                        //------ [INICIO] ATUALIZAÇÃO AUTOMÁTICA ------//
                        try
                        {
                            Process processCurrent = Process.GetCurrentProcess();
                            string nomeProcess = processCurrent.ProcessName;

                            // Example: ProcessName "Servico.vshost" becomes "SERVICO.EXE", and
                            // "Servico" also becomes "SERVICO.EXE", because ProcessName normally
                            // carries no extension.
                            nomeProcess = nomeProcess.ToUpper().Replace(".VSHOST", ".EXE");
                            if (!(nomeProcess.ToUpper().Contains(".EXE")))
                                nomeProcess += ".EXE";

                            // Here the installer is downloaded only when it is not already in the
                            // folder, unlike the two update methods further below, which always
                            // download it.
                            if (!File.Exists(pathWinBonus + "WB_InstallAPP.exe"))
                            {
                                try
                                {
                                    WebClient clientDownload = new WebClient();
                                    clientDownload.DownloadFile(Meldarel.Lib.Constantes.CWB.URL_DOWNLOADS_WINBONUS + "WB_InstallAPP.exe", pathWinBonus + "WB_InstallAPP.exe");
                                }
                                catch (Exception exDownload)
                                {
                                    throw new Exception("Não foi possível baixar o atualizador 'WB_InstallAPP.exe'.\nErro: " + exDownload.Message);
                                }
                            }

                            if (File.Exists(pathWinBonus + "WB_InstallAPP.exe"))
                            {
                                try
                                {
                                    // The installer receives pathWinBonus, the mode letter U, the
                                    // executable name and S, and this process is killed right
                                    // after it starts.
                                    Process.Start(pathWinBonus + "WB_InstallAPP.exe", pathWinBonus + " U " + nomeProcess + " S");
                                    processCurrent.Kill();
                                }
                                catch
                                {
                                    throw new Exception("Atualização automática dos Utilitários de Agendamento (WB_InstallAPP.exe) falhou.");
                                }
                            }
                            else
                                throw new Exception("Atualizador Automático dos Utilitários de Agendamento (WB_InstallAPP.exe) não encontrado.");
                        }
                        catch (System.Exception exe)
                        {
                            // Any update failure, including download and start errors, is notified
                            // and then rethrown to the caller.
                            if (enviarEmailNotificando)
                            {
                                notificarDBA(connectionString, "[" + aplicativo_utilizado + "] Erro na Atualização Automática dos Utilitários de Agendamento - Nova versão disponível", "Erro na atualização automática: " + exe.Message + "\n\nExiste uma versão do " + aplicativo_utilizado + " disponível em nosso site, porém não foi possível realizar a atualização automática.\n\nPor favor, baixe a nova versão para utilizar o Sistema", emails_notificacao, "", "", pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL, true);
                            }
                            throw exe;
                        }
                        //------ [FIM] ATUALIZAÇÃO AUTOMÁTICA ------//
                    }
                }
                else if (versao_aplicativo > versao_server_d)
                {
                    // An application newer than the database version blocks startup outright.
                    if (enviarEmailNotificando)
                    {
                        notificarDBA(connectionString, "[" + aplicativo_utilizado + "] Nova versão do Winbônus disponível para download", "Por favor, baixe a versão mais atual do sistema WinBonus para poder utilizar o " + aplicativo_utilizado + ".", emails_notificacao, "", "", pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL, true);
                    }
                    throw new Exception("Por favor, baixe a versão mais atual do sistema WinBonus para poder utilizar o " + aplicativo_utilizado + ".");
                }
            }

            //CHECA SE O CNPJ / CPF E MALA / PORTO ESTÃO LIBERADOS

            cTelveTro TelveTro = new cTelveTro(connectionString);
            try
            {
                validacaoInicial.CpfCNPJ_Corretora = Controles.getCNPJouCPF();

                // The configuration file is mandatory. An empty file means the key was cleared
                // after expiry, as done further down.
                if (File.Exists(pathWinBonus + Meldarel.Lib.Constantes.CWB.ARQUIVO_CONFIGURACAO))
                {
                    if (arquivoVazio(pathWinBonus + Meldarel.Lib.Constantes.CWB.ARQUIVO_CONFIGURACAO))
                    {
                        throw new Exception("ATENÇÃO!!! Sua chave de acesso expirou.\nÉ necessário realizar a atualização de acesso \na partir do sistema WinBônus.");
                    }

                    string cpfCorretora;
                    string dataValidaStr;
                    int chaveQuantitativo;

                    // Each data line drops its first 6 characters and is passed through Cript. The
                    // mandatory order is CPF/CNPJ, validity date, a blank line, key count and
                    // another blank line. Optional lines follow: mail CNPJ, SMS login and SMS
                    // password. A missing mandatory line makes ReadLine return null, and the
                    // Substring call then throws.
                    StreamReader st = new StreamReader(pathWinBonus + Meldarel.Lib.Constantes.CWB.ARQUIVO_CONFIGURACAO, Encoding.Default);
                    try
                    {
                        // LE CPF / CNPJ
                        cpfCorretora = Cript(st.ReadLine().Substring(6), false, 100);
                        // LE DATA
                        dataValidaStr = Cript(st.ReadLine().Substring(6), false, 100);
                        // LE LINHA BRANCA
                        st.ReadLine();
                        // LE NUMERO DE CHAVES
                        chaveQuantitativo = int.Parse(Cript(st.ReadLine().Substring(6), false, 100));
                        // LE LINHA BRANCA
                        st.Peek();
                        // This ReadLine consumes the second blank line; the Peek before it does
                        // not change the reader's position.
                        st.ReadLine();

                        // Imp_porto_contratada becomes true as soon as the mandatory lines have
                        // been read without error.
                        validacaoInicial.Imp_porto_contratada = true;

                        // LE CNPJ / MALA
                        string cpfCnpjCorretora;
                        // Peek returns -1 at end of file, so each optional line is read only when
                        // data remains.
                        if (st.Peek() >= 0)
                        {
                            cpfCnpjCorretora = cTelveTro.Desembaralha_CPFCNPJ(Cript(st.ReadLine().Substring(6), false, 100), 2);

                            // Mail is enabled when the unscrambled CNPJ matches the database's
                            // CPF/CNPJ, or when the first line holds the unlimited-access
                            // constant.
                            validacaoInicial.Web_mala_contratada = ((cpfCnpjCorretora == validacaoInicial.CpfCNPJ_Corretora) || (cpfCorretora == Meldarel.Lib.Constantes.CWB.ACESSO_ILIMITADO_JALLEVIO));
                        }

                        // CABEÇALHO SMS
                        sms.LoginTWW = "";
                        if (st.Peek() >= 0)
                        {
                            sms.LoginTWW = Cript(st.ReadLine().Substring(6), false, 100);
                        }

                        // Failures while reading the SMS password are swallowed and leave it
                        // empty; they do not block validation.
                        try
                        {
                            sms.SenhaTWW = "";
                            if (st.Peek() >= 0)
                            {
                                sms.SenhaTWW = Cript(st.ReadLine().Substring(6), false, 100);
                            }
                        }
                        catch { sms.SenhaTWW = ""; }
                    }
                    finally
                    {
                        st.Close();
                    }

                    // The key must belong to the CPF/CNPJ stored in the database, unless it is the
                    // unlimited-access key.
                    if ((cpfCorretora == validacaoInicial.CpfCNPJ_Corretora) || (cpfCorretora == Meldarel.Lib.Constantes.CWB.ACESSO_ILIMITADO_JALLEVIO))
                    {

                        //CHECA VALIDADE
                        if (!ehUtilitarioAgendamento)
                        {
                            // DateTime.Parse uses the current culture. Today is reduced to
                            // midnight by formatting and reparsing, so a key that expires today
                            // still passes and only strictly earlier dates fail.
                            DateTime dataDeValidade = DateTime.Parse(dataValidaStr);
                            if ((dataDeValidade.CompareTo(DateTime.Parse(DateTime.Now.ToString("dd/MM/yyyy")))) < 0 && (cpfCorretora != Meldarel.Lib.Constantes.CWB.ACESSO_ILIMITADO_JALLEVIO))
                            {
                                // FileMode.Create truncates the file to zero length, so the next
                                // startup fails earlier with the "chave de acesso expirou"
                                // message.
                                FileStream fs1 = new FileStream(pathWinBonus + Meldarel.Lib.Constantes.CWB.ARQUIVO_CONFIGURACAO, FileMode.Create);
                                fs1.Close();

                                if (enviarEmailNotificando)
                                {
                                    notificarDBA(connectionString, "[" + aplicativo_utilizado + "] Chave de acesso expirou", "Sua chave de Acesso Expirou. Entre no WinBônus e faça o Download da nova Chave", emails_notificacao, "", "", pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL, true);
                                }
                                throw new Exception("Sua chave de Acesso Expirou. Entre no WinBônus e faça o Download da nova Chave");
                            }
                        }

                        //CHECA NUMERO DE CONEXÕES
                        if (((checarNumConexoes) && ((TelveTro.Checa_Conexoes(dbFileName, chaveQuantitativo)) || (cpfCorretora == Meldarel.Lib.Constantes.CWB.ACESSO_ILIMITADO_JALLEVIO))) || (!checarNumConexoes))
                        {
                            validado = true;
                        }
                        else
                        {
                            if (enviarEmailNotificando)
                            {
                                notificarDBA(connectionString, "[" + aplicativo_utilizado + "] Número de Conexões Simultâneas atingiu Limite Máximo", "Número de Conexões Simultâneas atingiu Limite Máximo no Aplicativo " + aplicativo_utilizado + "", emails_notificacao, "", "", pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL, true);
                            }
                            throw new Exception("Número de Conexões Simultâneas atingiu Limite Máximo.");
                        }
                    }
                    else
                    {
                        if (enviarEmailNotificando)
                        {
                            notificarDBA(connectionString, "[" + aplicativo_utilizado + "] Erro 001 ver.cfg", "Erro 001 ver.cfg - Contate à MELDAREL!", emails_notificacao, "", "", pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL, true);
                        }
                        // Raised when the key's CPF/CNPJ differs from the database's and is not
                        // the unlimited key.
                        throw new Exception("Erro 001 ver.cfg - Contate à MELDAREL!");
                    }
                }
                else
                {
                    if (enviarEmailNotificando)
                    {
                        notificarDBA(connectionString, "[" + aplicativo_utilizado + "] Não foi encontrado o arquivo de versão VER.CFG", "Não foi encontrado o arquivo de Versão VER.CFG. O Sistema não pode ser executado, entre em contato com a MELDAREL.", emails_notificacao, "", "", pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL, true);
                    }
                    throw new Exception("Não foi encontrado o arquivo de Versão VER.CFG. O Sistema não pode ser executado, entre em contato com a MELDAREL.");
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }

            // Only the path through the connection check sets validado, and every other path
            // throws, so the returned value is always true.
            return validado;
        }
       
        /// <summary>
        /// Notifies the fixed EMAIL_WINBONUS address rather than the DBA list. For
        /// WebServiceMELDAREL only that notification happens. Otherwise the installer is
        /// downloaded, overwriting any existing copy, and started in U mode.
        /// </summary>
        public static bool atualizarUtilitariosDeAgendamentoAutomaticamenteViaWB_INSTALL_APP_EXE(Aplicativo aplicativoUtilizado, string pathWinBonus, string connectionString, bool ehCloudMELDAREL, bool enviarEmailNotificando, string aplicativo_utilizado)
        {
            if (enviarEmailNotificando)
            {
                notificarDBA(connectionString, "[" + aplicativo_utilizado + "] Download para Atualização Automática", "Aguarde a conclusão do Download e Atualização Automática dos Utilitários de Agendamento.", Meldarel.Lib.Constantes.CWB.EMAIL_WINBONUS, "", "", pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL, true);
            }

            if (aplicativoUtilizado != cTelveTro.Aplicativo.WebServiceMELDAREL)
            {
                try
                {
                    Process processCurrent = null;

                    // For JalleVio the name stays the literal two quotes and the process is not
                    // killed, so the installer runs alongside the web application.
                    string nomeProcess = "''";
                    if (aplicativoUtilizado != cTelveTro.Aplicativo.JalleVio)
                    {
                        processCurrent = Process.GetCurrentProcess();
                        nomeProcess = processCurrent.ProcessName;
                    }

                    try
                    {
                        WebClient clientDownload = new WebClient();
                        clientDownload.DownloadFile(Meldarel.Lib.Constantes.CWB.URL_DOWNLOADS_WINBONUS + "WB_InstallAPP.exe", pathWinBonus + Meldarel.Lib.Constantes.CWB.EXECUTAVEL_WB_INSTALLAPP);
                    }
                    catch (Exception exDownload)
                    {
                        throw new Exception("Não foi possível baixar o atualizador 'WB_InstallAPP.exe'.\nErro: " + exDownload.Message);
                    }

                    if (File.Exists(pathWinBonus + Meldarel.Lib.Constantes.CWB.EXECUTAVEL_WB_INSTALLAPP))
                    {
                        try
                        {
                            Process.Start(pathWinBonus + Meldarel.Lib.Constantes.CWB.EXECUTAVEL_WB_INSTALLAPP, pathWinBonus + " U " + nomeProcess + " S");

                            if (aplicativoUtilizado != cTelveTro.Aplicativo.JalleVio)
                            {
                                // Killing the current process means that, on success, this method
                                // returns only for JalleVio.
                                processCurrent.Kill();
                            }
                        }
                        catch
                        {
                            throw new Exception("Download e Atualização automática dos Utilitários de Agendamento a partir do WebBônus (" + Meldarel.Lib.Constantes.CWB.EXECUTAVEL_WB_INSTALLAPP + ") falhou.");
                        }
                    }
                    else
                        throw new Exception("Atualizador Automático dos Utilitários de Agendamento (" + Meldarel.Lib.Constantes.CWB.EXECUTAVEL_WB_INSTALLAPP + ") não encontrado na pasta '" + pathWinBonus + "'.");
                }
                catch (System.Exception exe)
                {
                    // Download and start failures alike are notified to the fixed address and
                    // rethrown.
                    if (enviarEmailNotificando)
                    {
                        notificarDBA(connectionString, "[" + aplicativo_utilizado + "] ERRO no Download e/ou Atualização Automática", "Erro no download e/ou atualização automática dos Utilitários de Agendamento a partir do WinBônus WEB: " + exe.Message + ".\n\nPor favor, realize o download e a atualização manualmente a partir do site WinBônus ou entre em contato com a MELDAREL.", Meldarel.Lib.Constantes.CWB.EMAIL_WINBONUS, "", "", pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL, true);
                    }
                    throw exe;
                }
            }

            return true;
        }

        /// <summary>
        /// Follows the same flow as the utilities updater but starts the installer in S mode
        /// instead of U. It also does nothing for WebServiceMELDAREL beyond the initial
        /// notification.
        /// </summary>
        public static bool atualizarWebServiceLDATExAutomaticamenteViaWB_INSTALL_APP_EXE(Aplicativo aplicativoUtilizado, string pathWinBonus, string connectionString, bool ehCloudMELDAREL, bool enviarEmailNotificando, string aplicativo_utilizado)
        {
            if (enviarEmailNotificando)
            {
                notificarDBA(connectionString, "[" + aplicativo_utilizado + "] Download para Atualização Automática", "Aguarde a conclusão do Download e Atualização Automática do Web Service de Integração com o multicálculo.", Meldarel.Lib.Constantes.CWB.EMAIL_WINBONUS, "", "", pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL, true);
            }

            if (aplicativoUtilizado != cTelveTro.Aplicativo.WebServiceMELDAREL)
            {
                try
                {
                    Process processCurrent = null;

                    string nomeProcess = "''";
                    if (aplicativoUtilizado != cTelveTro.Aplicativo.JalleVio)
                    {
                        processCurrent = Process.GetCurrentProcess();
                        nomeProcess = processCurrent.ProcessName;
                    }

                    try
                    {
                        WebClient clientDownload = new WebClient();
                        clientDownload.DownloadFile(Meldarel.Lib.Constantes.CWB.URL_DOWNLOADS_WINBONUS + "WB_InstallAPP.exe", pathWinBonus + Meldarel.Lib.Constantes.CWB.EXECUTAVEL_WB_INSTALLAPP);

                    }
                    catch (Exception exDownload)
                    {
                        throw new Exception("Não foi possível baixar o atualizador 'WB_InstallAPP.exe'.\nErro: " + exDownload.Message);
                    }

                    if (File.Exists(pathWinBonus + Meldarel.Lib.Constantes.CWB.EXECUTAVEL_WB_INSTALLAPP))
                    {
                        try
                        {
                            // The first mode argument is S here, where the utilities updater
                            // passes U; the rest of the arguments are built the same way.
                            Process.Start(pathWinBonus + Meldarel.Lib.Constantes.CWB.EXECUTAVEL_WB_INSTALLAPP, pathWinBonus + " S " + nomeProcess + " S");

                            if (aplicativoUtilizado != cTelveTro.Aplicativo.JalleVio)
                            {
                                processCurrent.Kill();
                            }
                        }
                        catch
                        {
                            throw new Exception("Download e Atualização automática do Web Service de Integração com o multicálculo a partir do WebBônus (" + Meldarel.Lib.Constantes.CWB.EXECUTAVEL_WB_INSTALLAPP + ") falhou.");
                        }
                    }
                    else
                        throw new Exception("Atualizador Automático do Web Service de Integração com o multicálculo (" + Meldarel.Lib.Constantes.CWB.EXECUTAVEL_WB_INSTALLAPP + ") não encontrado na pasta '" + pathWinBonus + "'.");
                }
                catch (System.Exception exe)
                {
                    if (enviarEmailNotificando)
                    {
                        notificarDBA(connectionString, "[" + aplicativo_utilizado + "] ERRO no Download e/ou Atualização Automática", "Erro no download e/ou atualização automática do Web Service de Integração com o multicálculo a partir do WinBônus WEB: " + exe.Message + ".\n\nPor favor, realize o download e a atualização manualmente a partir do site WinBônus ou entre em contato com a MELDAREL.", Meldarel.Lib.Constantes.CWB.EMAIL_WINBONUS, "", "", pathWinBonus, aplicativoUtilizado, ehCloudMELDAREL, true);
                    }
                    // Rethrown after the notification, so the caller sees the same message text
                    // that was sent.
                    throw exe;
                }
            }
            return true;
        }
    }
}
