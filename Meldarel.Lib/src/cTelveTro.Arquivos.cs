/*
 * Static file, web and input helpers for a partial class. They extract zip archives while refusing
 * entries that resolve outside the target folder, download files, and rebuild an application
 * folder from a downloaded archive. Other helpers delete, move or copy import files and folders,
 * strip SQL and HTML fragments from input text, detect mobile browsers from request headers, and
 * translate small configuration values and dates. atualizarJalleVio chains download, folder
 * cleanup, Descompactar and a theme-file check, then reports the outcome through notificarDBA. The
 * methods keep no shared state between calls; each one works only on its arguments, the file
 * system, the database or the current request.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Security.Cryptography;
using System.Web;
using System.Web.UI;
using Meldarel.Lib.Constantes;

namespace Meldarel.Lib
{
    public partial class cTelveTro
    {
        private SqlConnection conn;

        /// <summary>
        /// Builds a 256-entry lookup table indexed by character code. Every code maps to itself
        /// except the accented Latin-1 letters, which fold to their unaccented base letter with
        /// case kept, e.g. table[231] is 'c' and table[199] is 'C'. Characters above 255 fall
        /// outside the array, so indexing with them throws.
        /// </summary>
        private static char[] GetAccents()
        {
            char[] retorno = new char[256];
            // The identity fill comes first so that any code not overwritten below keeps its own
            // character.
            for (int i = 0; i < 256; i++)
                retorno[i] = (char)i;
            // Each chained assignment gives one base letter to all of its accented variants in a
            // single statement; the lines below follow the same pattern, one line per letter and
            // case.
            retorno[225] = retorno[224] = retorno[227] = retorno[226] = retorno[228] = 'a';
            retorno[193] = retorno[192] = retorno[195] = retorno[194] = retorno[196] = 'A';
            retorno[233] = retorno[232] = retorno[234] = retorno[235] = 'e';
            retorno[201] = retorno[200] = retorno[202] = retorno[203] = 'E';
            retorno[237] = retorno[236] = retorno[238] = retorno[239] = 'i';
            retorno[205] = retorno[204] = retorno[206] = retorno[207] = 'I';
            retorno[243] = retorno[242] = retorno[244] = retorno[245] = retorno[246] = 'o';
            retorno[211] = retorno[210] = retorno[212] = retorno[213] = retorno[214] = 'O';
            retorno[250] = retorno[249] = retorno[251] = retorno[252] = 'u';
            retorno[218] = retorno[217] = retorno[219] = retorno[220] = 'U';
            retorno[231] = 'c';
            retorno[199] = 'C';
            retorno[241] = 'n';
            retorno[209] = 'N';
            // Two lowercase codes fold to 'y' but only one uppercase code folds to 'Y'.
            retorno[255] = retorno[253] = 'y';
            retorno[221] = 'Y';
            return retorno;
        }

        /// <summary>
        /// Extracts either every entry, when the name filter is empty, or only the entries whose
        /// file-name part equals the filter exactly and case-sensitively, so a name found in
        /// several archive folders is extracted once per folder. Before writing, each target path
        /// must resolve under the destination folder; the first entry that does not makes the
        /// method throw, and entries already extracted stay on disk.
        /// </summary>
        public static void Descompactar(string pathArquivoZIP, string pathDiretorioDestino, string nomeArquivoParaDescompactacao = "")
        {
            ZipStorer zip = ZipStorer.Open(pathArquivoZIP, FileAccess.Read);
            try
            {
                List<ZipStorer.ZipFileEntry> dir = zip.ReadCentralDir();

                // An empty destination means the current directory. GetFullPath resolves the base,
                // so the prefix test below compares two absolute paths.
                string diretorioBase = Path.GetFullPath(String.IsNullOrEmpty(pathDiretorioDestino) ? "." : pathDiretorioDestino);
                // The trailing separator stops a sibling folder such as "C:\dest2" from passing
                // the prefix test for the base "C:\dest".
                if (!diretorioBase.EndsWith(Path.DirectorySeparatorChar.ToString()))
                    diretorioBase += Path.DirectorySeparatorChar;

                foreach (ZipStorer.ZipFileEntry entry in dir)
                {
                    if (nomeArquivoParaDescompactacao.Equals("") || Path.GetFileName(entry.FilenameInZip).Equals(nomeArquivoParaDescompactacao))
                    {
                        // Combine keeps the entry's relative path, so folders stored inside the
                        // archive are recreated under the destination.
                        string path = Path.Combine(pathDiretorioDestino, entry.FilenameInZip);
                        // Zip entries store forward slashes. Converting them gives one separator
                        // style before the path is resolved and compared.
                        path = path.Replace('/', Path.DirectorySeparatorChar);
                        // Example: destination "C:\d" with entry "../x.txt" resolves to
                        // "C:\x.txt", which does not start with "C:\d\", so the method throws. The
                        // test ignores case, matching how Windows compares paths.
                        if (!Path.GetFullPath(path).StartsWith(diretorioBase, StringComparison.OrdinalIgnoreCase))
                            throw new Exception("Entrada do arquivo compactado fora do diretório de destino: " + entry.FilenameInZip);
                        zip.ExtractFile(entry, path);
                    }
                }
            }
            finally
            {
                // The archive is closed in finally, so the file handle is released even when an
                // entry is rejected.
                zip.Close();
            }
        }

        /// <summary>
        /// The path and the constant are joined without adding a separator, so any separator must
        /// come from the argument or the constant. The out value and the return value are always
        /// the same; on failure the exception is rewrapped and only the original message is kept.
        /// </summary>
        public static bool existeArquivoValidadorCloudMELDAREL(string pathWinbonus, out bool ehcloudMELDAREL)
        {
            try
            {
                ehcloudMELDAREL = File.Exists(pathWinbonus + Constantes.CWB.ARQUIVO_VALIDADOR_NUVEM);
                return ehcloudMELDAREL;
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível consultar a existência do arquivo VALIDADOR CLOUD MELDAREL.\nErro: " + ex.Message);
            }
        }

        /// <summary>
        /// Obtem o path da logo da corretora no cadastro de controles do WB
        /// </summary>
        /// <returns>Devolve a logo padrão caso não exista, o path (do ambiente da rede) caso exista ou string vazia em caso de erro.</returns>
        public static string buscaLogoCorretora(string strDeConexao)
        {
            // The connection is opened outside the try, so a failure to connect reaches the caller
            // instead of producing the empty-string result.
            SqlConnection sqlCon = new SqlConnection(strDeConexao);
            sqlCon.Open();
            try
            {
                using (SqlCommand sqlComando = new SqlCommand("Select logo from controles", sqlCon))
                using (SqlDataReader rowSet = sqlComando.ExecuteReader())
                {
                    // Only the first row of controles is used. A database NULL comes back as
                    // DBNull, whose ToString is empty, so it takes the default-logo branch just
                    // like an empty string. Any other value becomes an app-relative path under the
                    // logo folder.
                    rowSet.Read();
                    if ((rowSet["logo"]) == null || (rowSet["logo"] != null && rowSet["logo"].ToString() == ""))
                        return Constantes.CWB.LOGO_RELATORIO_INDEX_NAO_CADASTRADO;
                    else
                        return "~/imagens/Logo/" + rowSet["logo"].ToString();
                }
            }
            catch
            {
                // Any failure while querying or reading turns into an empty string. This includes
                // a table with no rows, because indexing the reader then throws.
                return "";
            }
            finally
            {
                // The finally block runs after the returns inside the using blocks, so the
                // connection is closed and disposed on every path once it has opened.
                if (sqlCon.State == System.Data.ConnectionState.Open)
                    sqlCon.Close();
                sqlCon.Dispose();
            }
        }

        /// <summary>
        /// Returns null or empty input unchanged. Otherwise the input is HTML-decoded, then
        /// URL-decoded, single quotes are doubled, and a fixed series of ordinal, case-sensitive
        /// Replace calls runs in order, each removing or blanking one fragment. naoCriticaExtensao
        /// is searched with Contains, and it exempts only the fragments tested against it (such as
        /// ";", "+", "@@", "&lt;", "&gt;", "txt", "xml"); every other removal always runs.
        /// </summary>
        public static string protegerSqlInjection(string str, string naoCriticaExtensao = "")
        {
            try
            {
                if (String.IsNullOrEmpty(str))
                    return str;

                string result = str;

                // Decoding comes before the removals, so an encoded fragment is handled in its
                // plain form, e.g. "a%3Bb" becomes "a;b" and then "ab" unless ";" is exempted.
                result = HttpUtility.HtmlDecode(result);
                result = HttpUtility.UrlDecode(result);

                // Quotes are doubled before anything is removed, e.g. "O'Neil" becomes "O''Neil"
                // and keeps both quotes to the end.
                result = result.Replace("'", "''");
                result = result.Replace("--", " ");
                if (!naoCriticaExtensao.Contains("/*"))
                    result = result.Replace("/*", " ");
                if (!naoCriticaExtensao.Contains("*/"))
                    result = result.Replace("*/", " ");
                // Matches are substrings, so text inside ordinary words is cut too, e.g. "updated"
                // becomes "d" at the "update" step and "curly" becomes "cy" at the "url" step.
                // Uppercase forms are untouched unless listed.
                result = result.Replace(" or ", "");
                result = result.Replace(" and ", "");
                result = result.Replace("update", "");
                result = result.Replace("-shutdown", "");
                result = result.Replace("--", "");
                result = result.Replace("'or'1'='1'", "");
                result = result.Replace("insert", "");
                result = result.Replace("drop", "");
                result = result.Replace("delete", "");
                result = result.Replace("xp_", "");
                result = result.Replace("sp_", "");
                result = result.Replace("select", "");
                result = result.Replace("1 union select", "");
                result = result.Replace("union", "");
                result = result.Replace("having", "");
                result = result.Replace("create", "");
                result = result.Replace("exec", "");
                // Example: naoCriticaExtensao ";+" keeps both semicolons and plus signs, while
                // every keyword removal still applies.
                if (!naoCriticaExtensao.Contains(";"))
                    result = result.Replace(";", "");
                if (!naoCriticaExtensao.Contains("+"))
                    result = result.Replace("+", "");
                result = result.Replace("INFORMATION_SCHEMA", "");
                result = result.Replace("TABLE_NAME", "");
                result = result.Replace("replace(", "");
                result = result.Replace("replace%28", "");
                result = result.Replace("sysobjects", "");
                result = result.Replace("syscolumns", "");
                result = result.Replace("syscomments", "");
                result = result.Replace("%20where%20", "");
                result = result.Replace("where+", "");
                result = result.Replace("dbo.", "");
                result = result.Replace("TABLE_SCHEMA", "");
                result = result.Replace("@@version", "");
                result = result.Replace("ROUTINE_", "");
                result = result.Replace("READ_ONLY", "");
                result = result.Replace("charindex", "");
                result = result.Replace("OBJECT_", "");
                result = result.Replace("select * from", "");
                result = result.Replace("nchar", "");
                result = result.Replace("varchar", "");
                result = result.Replace("nvarchar", "");
                result = result.Replace("char(", "");
                result = result.Replace("char%28", "");
                result = result.Replace("+char", "");
                result = result.Replace("%2Bchar", "");
                result = result.Replace("char+", "");
                result = result.Replace("+set", "");
                result = result.Replace("%2Bset", "");
                result = result.Replace("%20set", "");
                result = result.Replace("set+", "");
                result = result.Replace("fetch", "");
                result = result.Replace("kill", "");
                result = result.Replace("cursor", "");
                result = result.Replace("declare ", "");
                result = result.Replace("declare+", "");
                result = result.Replace("declare%20", "");
                result = result.Replace("declare%2B", "");
                result = result.Replace("delete+", "");
                result = result.Replace("drop+", "");
                result = result.Replace("drop view", "");
                result = result.Replace("backup", "");
                result = result.Replace("update%20", "");
                result = result.Replace("update+", "");
                result = result.Replace("update ", "");
                result = result.Replace("update+", "");
                result = result.Replace("primary key", "");
                result = result.Replace("foreign key", "");
                result = result.Replace("primary+key", "");
                result = result.Replace("foreign+key", "");
                result = result.Replace("foreign_key", "");
                result = result.Replace("primary_key", "");
                result = result.Replace("where+", "");
                result = result.Replace("where%2Bjoin", "");
                result = result.Replace("where%20join", "");
                result = result.Replace("where ", "");
                result = result.Replace("inner join", "");
                result = result.Replace("inner+join", "");
                result = result.Replace("inner%2Bjoin", "");
                result = result.Replace("inner%20join", "");
                result = result.Replace("exec+", "");
                result = result.Replace("exec%20", "");
                result = result.Replace("exec%2B", "");
                result = result.Replace("execute+", "");
                result = result.Replace("execute%20", "");
                result = result.Replace("execute%2B", "");
                result = result.Replace("exec ", "");
                result = result.Replace("execute ", "");
                result = result.Replace("truncate+", "");
                result = result.Replace("truncate%20", "");
                result = result.Replace("truncate%2B", "");
                result = result.Replace("truncate ", "");
                result = result.Replace("create table", "");
                result = result.Replace("create%20table", "");
                result = result.Replace("create+table", "");
                result = result.Replace("create%2Btable", "");
                result = result.Replace("create view", "");
                result = result.Replace("create%20view", "");
                result = result.Replace("create+view", "");
                result = result.Replace("create%2Bview", "");
                result = result.Replace("create trigger", "");
                result = result.Replace("create%20trigger", "");
                result = result.Replace("create+trigger", "");
                result = result.Replace("create%2Btrigger", "");
                result = result.Replace("create%20", "");
                result = result.Replace("create+", "");
                result = result.Replace("create%2B", "");
                result = result.Replace("insert into", "");
                result = result.Replace("insert%20into", "");
                result = result.Replace("insert+into", "");
                result = result.Replace("insert%2Binto", "");
                result = result.Replace("cast+", "");
                result = result.Replace("%20cast%20", "");
                result = result.Replace("%3Dcast", "");
                result = result.Replace("=cast", "");
                result = result.Replace("cast(", "");
                result = result.Replace("cast%28", "");
                result = result.Replace("alter+", "");
                result = result.Replace("alter%20", "");
                result = result.Replace("alter%28", "");
                result = result.Replace("alter%2B", "");
                result = result.Replace("alter ", "");
                result = result.Replace("alter(", "");
                result = result.Replace("alter table", "");
                result = result.Replace("alter%20table", "");
                result = result.Replace("alter view", "");
                result = result.Replace("/*", "");
                if (!naoCriticaExtensao.Contains("@@"))
                    result = result.Replace("@@", "");
                result = result.Replace("javascript", "");
                // "</" is removed before the single "<" and ">" checks, so closing tags lose their
                // opening pair even when "<" is exempted.
                result = result.Replace("</", "");
                if (!naoCriticaExtensao.Contains("<"))
                    result = result.Replace("<", "");
                if (!naoCriticaExtensao.Contains(">"))
                    result = result.Replace(">", "");
                result = result.Replace("ftp://", "");
                result = result.Replace("DOCTYPE", "");
                result = result.Replace("<head", "");
                result = result.Replace("meta", "");
                result = result.Replace("<title>", "");
                result = result.Replace("</title>", "");
                result = result.Replace("</head>", "");
                result = result.Replace("<body>", "");
                result = result.Replace("%3Cscript", "");
                result = result.Replace("<script", "");
                result = result.Replace("</script>", "");
                result = result.Replace("</body>", "");
                result = result.Replace("</html>", "");
                result = result.Replace("<form", "");
                result = result.Replace("<div", "");
                result = result.Replace("</div>", "");
                result = result.Replace("<link", "");
                result = result.Replace("<a style", "");
                result = result.Replace("</table>", "");
                result = result.Replace("<tr", "");
                result = result.Replace("</tr>", "");
                result = result.Replace("<td", "");
                result = result.Replace("</td>", "");
                result = result.Replace("<table", "");
                result = result.Replace("%3Ctable", "");
                result = result.Replace("%3C%2Ftable", "");
                result = result.Replace(".asp", "");
                result = result.Replace(".php", "");
                result = result.Replace(".jsp", "");
                result = result.Replace(".LOG", "");
                result = result.Replace(".zip", "");
                result = result.Replace(".rar", "");
                result = result.Replace(".tar", "");
                // The exemption test looks for "txt" anywhere in naoCriticaExtensao, so passing
                // ".txt" or "txt,xml" keeps both extensions listed here.
                if (!naoCriticaExtensao.Contains("txt"))
                    result = result.Replace(".txt", "");
                if (!naoCriticaExtensao.Contains("xml"))
                    result = result.Replace(".xml", "");
                result = result.Replace(".gzip", "");
                result = result.Replace("link=", "");
                result = result.Replace("url", "");
                result = result.Replace("%40%40", "");

                return result;
            } //fim do do metodo: protegerSqlInjection
            catch (Exception ex)
            {
                // Any failure is rethrown as a new exception that carries only the original
                // message.
                throw new Exception("Erro ao proteger dado de entrada:\n" + ex.Message);
            }
        }

        /// <summary>
        /// Utilizado por componentes que verificam se o device da sessão é mobile ou desktop
        /// </summary>
        public static bool isMobileBrowser()
        {
            // HttpContext.Current is only set while a request is being handled, so this method can
            // only be called from request code.
            HttpContext context = HttpContext.Current;

            // Checks run in order and the first hit returns true: browser capabilities, then a WAP
            // profile header, then an Accept header mentioning "wap", then user-agent tokens.
            if (context.Request.Browser.IsMobileDevice)
                return true;

            if (context.Request.ServerVariables["HTTP_X_WAP_PROFILE"] != null)
                return true;

            if (context.Request.ServerVariables["HTTP_ACCEPT"] != null &&
                context.Request.ServerVariables["HTTP_ACCEPT"].ToLower().Contains("wap"))
                return true;

            if (context.Request.ServerVariables["HTTP_USER_AGENT"] != null)
            {
                // Both the agent and each token are lowercased, so matching ignores case; e.g. an
                // agent containing "Android" matches "android". Short tokens such as "lg" or "pt"
                // match anywhere inside the agent string, not only as whole words.
                string[] listaUserAgents = new string[] { "midp", "j2me", "avant",
                    "docomo", "novarra", "palmos", "palmsource",
                    "240x320", "opwv", "chtml", "pda", "windows ce", "mmp/",
                    "blackberry", "mib/", "symbian", "wireless", "nokia",
                    "hand", "mobi", "phone", "cdm", "up.b", "audio",
                    "SIE-", "SEC-", "samsung", "HTC", "mot-", "mitsu",
                    "sagem", "sony", "alcatel", "lg", "eric", "vx", "NEC",
                    "philips", "mmm", "xx", "panasonic", "sharp", "wap", "sch",
                    "rover", "pocket", "benq", "java", "pt", "pg", "vox",
                    "amoi", "bird", "compal", "kg", "voda", "sany", "kdd",
                    "dbt", "sendo", "sgh", "gradi", "jb", "dddi", "moto",
                    "iphone", "android" };

                foreach (string userAgent in listaUserAgents)
                {
                    if (context.Request.ServerVariables["HTTP_USER_AGENT"].ToLower().Contains(userAgent.ToLower()))
                        return true;
                }
            }

            return false;
        } //fim do método: isMobileBrowser

        /// <summary>
        /// Atualiza o WinBônus Web no path atual do site.
        /// Baixa a versão mais recente do site WinBônus.
        /// </summary>
        public static void atualizarJalleVio(Aplicativo aplicativoUtilizado, string pathWinBonus, string argConnectionString, bool ehCloudMELDAREL, string aplicativo_utilizado, string argPathJalleVio = "")
        {
            // Replaces the contents of the target folder with a freshly downloaded archive. The
            // target is the application path unless argPathJalleVio is given, and the method
            // refuses to run when the application path contains both the development-drive and
            // work-folder constants. Success and failure are both reported by notificarDBA; errors
            // from the notification itself are ignored, and on failure the original error is
            // rethrown wrapped.
            WebClient wc = new WebClient();
            string pathPadraoPastaFontes = getApplicationPath();

            // Both sides are uppercased, so the guard ignores case.
            if (pathPadraoPastaFontes.ToUpper().Contains(Constantes.CWB.UNIDADE_AMBIENTE_DESENV.ToUpper()) &&
                pathPadraoPastaFontes.ToUpper().Contains(Constantes.CWB.PASTA_TRABALHO_FONTES_JALLEVIO.ToUpper()))
            {
                throw new Exception("Atualização do WinBônus WEB IMPEDIDA - PROTEÇÃO DO SISTEMA CONTRA ATUALIZAÇÃO DOS FONTES NA PASTA DE TRABALHO.");
            }

            if (!argPathJalleVio.Trim().Equals(""))
                pathPadraoPastaFontes = argPathJalleVio.Trim();

            // The download runs before the try, so a download failure reaches the caller directly
            // and no error notification is sent.
            wc.DownloadFile(Constantes.CWB.URL_DOWNLOADS_WINBONUS + "jallevio.zip", pathPadraoPastaFontes + "\\jallevio.zip");

            try
            {
                string[] fsEntryNames = Directory.GetDirectories(pathPadraoPastaFontes);
                foreach (string entryName in fsEntryNames)
                {
                    try
                    {
                        Directory.Delete(entryName, true);
                    }
                    catch (Exception ex)
                    {
                        // A folder that cannot be deleted is tolerated only when its uppercased
                        // path contains the theme-subfolder constant; any other failed deletion
                        // aborts the update.
                        if (entryName.ToUpper().IndexOf(Constantes.CWB.vSUBPASTA_JALLEVIO_APP_THEMES) == -1)
                            throw new Exception("Erro excluindo diretório: " + entryName.ToUpper() + " != " + Constantes.CWB.vSUBPASTA_JALLEVIO_APP_THEMES + ".\n" + ex.Message);
                    }
                }

                string[] files = Directory.GetFiles(pathPadraoPastaFontes);
                foreach (string file in files)
                {
                    // The archive is kept because it is extracted next, and it remains in the
                    // folder afterwards.
                    if (!file.Contains("jallevio.zip"))
                    {
                        File.Delete(file);
                    }
                }


                Descompactar(pathPadraoPastaFontes + "\\jallevio.zip", pathPadraoPastaFontes);

                // A missing theme skin file or folder counts as a failed extraction and goes to
                // the catch, which sends the error notification.
                if (!File.Exists(pathPadraoPastaFontes + "App_Themes\\jallevio\\jallevio.skin") || !Directory.Exists(pathPadraoPastaFontes + "App_Themes\\jallevio\\"))
                {
                    throw new Exception("Arquivo de Tema jallevio.skin e/ou a pasta que o contém não extraídos.");
                }

                try
                {
                    // This notification sits in its own empty catch, so a failure to send it does
                    // not turn a successful update into an error.
                    notificarDBA(  
                        argConnectionString,
                        "[" + aplicativo_utilizado + "] Download para autoatualização Automática do WinBônus WEB", 
                        "Autoatualização automática do WinBônus WEB realizada com SUCESSO.", 
                        Constantes.CWB.EMAIL_DANIEL_MELDAREL,
                        "",
                        "",
                        pathWinBonus,
                        aplicativoUtilizado,
                        ehCloudMELDAREL, 
                        false, 
                        "", 
                        null,
                        false,
                        "",
                        true);
                }
                catch { }
            }
            catch (Exception ex)
            {
                try
                {
                    notificarDBA(
                        argConnectionString,
                        "[" + aplicativo_utilizado + "] ERRO no Download e/ou autoatualização automática do WinBônus WEB",
                        "Erro no download e/ou autoatualização automática do WinBônus WEB: " + ex.Message + ".\n\nPor favor, realize o download e a atualização manualmente a partir do site WinBônus ou entre em contato com a MELDAREL.",
                        Constantes.CWB.EMAIL_WINBONUS, 
                        "",
                        "",
                        pathWinBonus,
                        aplicativoUtilizado,
                        ehCloudMELDAREL, 
                        false, 
                        "",
                        null,
                        false,
                        "",
                        true);
                }
                catch { }

                // The message names the login flow and wraps only the original message text.
                throw new Exception("Falha na atualização automática (Login).\n" + ex.Message);
            }
        }

        /// <summary>
        /// argPastaDestino is the full destination file path, not a folder. The method returns true
        /// on success; every failure, including a file missing after download, is rethrown with
        /// only its message.
        /// </summary>
        public static bool downloadFile(String argUrl, String argPastaDestino)
        {
            try
            {
                WebClient webClient = new WebClient();
                webClient.DownloadFile(argUrl, argPastaDestino);
                if (!File.Exists(argPastaDestino))
                    throw new Exception("Arquivo baixado não encontrado!");
                return true;
            }
            catch (Exception ex)
            {
                throw new Exception("Falha no download do arquivo.\nErro: " + ex.Message);
            }
        }

        /// <summary>
        /// The URL and the destination path are both built by plain concatenation with the file
        /// name, so argPastaDestino needs a trailing separator. Exceptions from downloadFile are
        /// turned into false.
        /// </summary>
        public static bool downloadFileFromSiteWinbônus(String argNomeArquivo, String argPastaDestino)
        {
            try
            {
                downloadFile(Constantes.CWB.URL_DOWNLOADS_WINBONUS + argNomeArquivo, argPastaDestino + argNomeArquivo);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Deletes import files in one of two ways. In the cloud case it clears the insurer path
        /// and, for EDI clients, the EDI path. In the local case it clears the proposal, issuance
        /// and commission folders of every insurer that has import parameters. Errors are reported
        /// through notificarDBA and not rethrown, so only a failure to notify reaches the caller.
        /// </summary>
        public static void ApagarArquivosDeImportacao(string conn, bool ehCloudMELDAREL, string caminhoAplicacaoWB = "")
        {
            CControles controle = new CControles();
            CEdiweb edi = new CEdiweb(conn);
            // This call runs before the try, so its errors reach the caller without a
            // notification; EhClienteEdiweb is read later in the cloud branch.
            edi.ehClienteEdiweb();
            try
            {
                if (ehCloudMELDAREL)
                {
                    string pathSeguradora = "", pathEdiWeb = "";

                    pathSeguradora = CSeguradora.buscaCaminhoSeguradora(conn);

                    if (edi.EhClienteEdiweb)
                        pathEdiWeb = CEdiweb.consultaPathEDIWEB("");

                    if (Directory.Exists(pathSeguradora))
                        ExclusaoArquivosArvoreDir(pathSeguradora, conn);
                    // pathEdiWeb stays "" for non-EDI clients, and Directory.Exists("") is false,
                    // so that branch is skipped.
                    if (Directory.Exists(pathEdiWeb))
                        ExclusaoArquivosArvoreDir(pathEdiWeb, conn);
                }
                else
                {   //local

                    string pathProposta, pathEmissao, pathComissao;
                    List<CSeguradora> lstSegurParam = new List<CSeguradora>(CSeguradora.consultaSeguradorasComParametrosImportacao(conn));
                    for (int i = 0; i < lstSegurParam.Count; i++)
                    {
                        // Each listed insurer is loaded again by its code so that consultar fills
                        // in its three import paths.
                        CSeguradora seguradora = new CSeguradora(conn, lstSegurParam[i].seguradora.ToString());
                        seguradora.consultar();

                        pathProposta = seguradora.CaminhoImportacaoProposta;
                        pathEmissao = seguradora.CaminhoImportacaoEmissao;
                        pathComissao = seguradora.CaminhoImportacaoComissao;
                        if (Directory.Exists(pathProposta))
                            ExclusaoArquivosArvoreDir(pathProposta, conn);

                        if (Directory.Exists(pathEmissao))
                            ExclusaoArquivosArvoreDir(pathEmissao, conn);

                        if (Directory.Exists(pathComissao))
                            ExclusaoArquivosArvoreDir(pathComissao, conn);
                    }
                }

            }
            catch (Exception ex)
            {
                try
                {
                    // Sends the error to the developer address; the trailing argument also lists a
                    // second address.
                    controle = new CControles();
                    Aplicativo aplicativoUtilizado = Aplicativo.JalleVio;
                    notificarDBA(conn, "ERRO AO EXCLUIR ARQUIVOS DE IMPORTAÇÃO", "Erro ao apagar os arquivos de importação. Detalhes: " + ex.Message + ".", Constantes.CWB.EMAIL_DESENV_MELDAREL, controle.Fantasia, "", "", aplicativoUtilizado, false, false, "", null, false, Constantes.CWB.EMAIL_DESENV_MELDAREL + "; " + Constantes.CWB.EMAIL_DANIEL_MELDAREL, true);
                }
                catch (Exception exc)
                {
                    throw exc;
                }
            }
        }

        /// <summary>
        /// Compares the file's creation time with the current time in whole days, truncated. With
        /// dias = 3, a file created 3 days and 23 hours ago gives Days = 3 and returns true, while
        /// one created 4 days ago returns false. For a missing file, FileInfo reports a creation
        /// time of 1601, so the result is false for any ordinary dias.
        /// </summary>
        public static bool ValidadeDoArquivo(String arquivo, int dias)
        {
            FileInfo arq = new FileInfo(arquivo);
            DateTime data = arq.CreationTime;
            TimeSpan diasVal = DateTime.Now - data;
            if (diasVal.Days <= dias)
                return true;
            return false;
        }

        /// <summary>
        /// Returns false when the file name, without its extension, contains the mask, and true
        /// when it does not; the comparison ignores case. The mask first loses its '*', '.' and '?'
        /// characters, e.g. "*RET*" becomes "RET", so "ARQRET01.txt" returns false. A mask that is
        /// empty after stripping matches every name.
        /// </summary>
        public static bool VerificaMascaraArqSuspeito(String arquivo, String mascara)
        {
            String pArquivo = Path.GetFileNameWithoutExtension(arquivo);
            mascara = mascara.Replace("*", "").Replace(".", "").Replace("?", "");
            if (pArquivo.ToUpper().Contains(mascara.ToUpper()))
                return false;
            return true;
        }

        /// <summary>
        /// Maps the one-letter codes "C", "S", "G" and "R", matched exactly and case-sensitively.
        /// Any other value, including null, throws with the received value in the message.
        /// </summary>
        public static Constantes.CWB.DashboardEntidadeDefault traduzConfiguracaoDashboardEntidadeDefaultInicial(string dadoConfiguracaoDashboardEntidadeDefaultInicial)
        {
            switch (dadoConfiguracaoDashboardEntidadeDefaultInicial)
            {
                case "C": { return Constantes.CWB.DashboardEntidadeDefault.dedCorretor; }
                case "S": { return Constantes.CWB.DashboardEntidadeDefault.dedSeguradora; }
                case "G": { return Constantes.CWB.DashboardEntidadeDefault.dedGrupoDeRamos; }
                case "R": { return Constantes.CWB.DashboardEntidadeDefault.dedRamo; }
                default:
                    throw new Exception("Configuração Entidade Default Inicial do Dashboard inesperada: '" + dadoConfiguracaoDashboardEntidadeDefaultInicial + "'");
            }
        }

        /// <summary>
        /// Both bounds are inclusive: a date equal to the minimum or the maximum constant returns
        /// true.
        /// </summary>
        public static bool dataValidaEstaDentroDoRangeDasDatasMSSQL(DateTime argData)
        {
            try
            {
                if (DateTime.Compare(argData, Constantes.CWB.DATA_MINIMA_MSSQL) < 0 || DateTime.Compare(argData, Constantes.CWB.DATA_MAXIMA_MSSQL) > 0)
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// função auxiliar acima passada a aceitar parse com DateTime.TryParse.
        /// Obs.: para usar essa função auxiliar, você teria que ter um segurança que nas funções de baixo nível que validam dados de formulários web,
        /// para ter certeza que o input retorna em formatodata válido da validação acima. Verificar função acima se quer usar essa.
        /// </summary>
        public static bool dataValidaEstaDentroDoRangeDasDatasMSSQL(string argData)
        {
            try
            {
                // TryParse uses the current culture. If the text does not parse, a stays
                // DateTime.MinValue, and that value is what gets range-checked.
                DateTime a;
                DateTime.TryParse(argData, out a);
                return dataValidaEstaDentroDoRangeDasDatasMSSQL(a);
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Copies the files of the source folder into the destination, creating it when missing and
        /// overwriting existing files, then recurses into each subfolder when copiarSubPastas is
        /// set. Recursive calls pass only the first three arguments, so nested levels use the
        /// default values of the two flags.
        /// </summary>
        public static void copiarDiretorio(string nomeDiretorio_Origem, string nomeDiretorioDestino, bool copiarSubPastas, bool dispararExcecaoSeDiretorioOrigemNaoExistir = false, bool dispararExcecaoSeDiretorioDestinoNaoExistir = true)
        {
            // Get the subdirectories for the specified directory.
            DirectoryInfo dir = new DirectoryInfo(nomeDiretorio_Origem);
            // The subfolder list is read before any file is copied.
            DirectoryInfo[] dirs = dir.GetDirectories();

            if (!dir.Exists)
            {
                if (dispararExcecaoSeDiretorioOrigemNaoExistir)
                {
                    throw new DirectoryNotFoundException(
                        "Diretório de origem '" + nomeDiretorio_Origem + "' não existe ou não encontrado.");
                }
            }

            // If the destination directory doesn't exist, create it. 
            if (!Directory.Exists(nomeDiretorioDestino))
            {
                // CreateDirectory also creates any missing parent folders of the destination.
                Directory.CreateDirectory(nomeDiretorioDestino);
            }

            // Get the files in the directory and copy them to the new location.
            FileInfo[] files = dir.GetFiles();
            foreach (FileInfo file in files)
            {
                string temppath = Path.Combine(nomeDiretorioDestino, file.Name);
                // Overwrite is on, so a file with the same name at the destination is replaced.
                file.CopyTo(temppath, true);
            }

            // If copying subdirectories, copy them and their contents to new location.
            if (!copiarSubPastas)
                return;

            foreach (DirectoryInfo subdir in dirs)
            {
                string temppath = Path.Combine(nomeDiretorioDestino, subdir.Name);
                // Each subfolder goes to a destination folder of the same name, depth-first.
                copiarDiretorio(subdir.FullName, temppath, copiarSubPastas);
            }
        }

        public static void moverOuExcluirArquivoDeImportacaoParaSubpastaIMPORTADAS(string argNomeArquivoImportacao)
        {
            // The file name is appended directly to this folder path, so the subfolder constant
            // must end with a separator for the file to land inside it.
            string pastaDestino = Path.GetDirectoryName(argNomeArquivoImportacao) + "\\" + Constantes.CWB.vPATH_IMP_IMPORTADAS;
            if (!Directory.Exists(pastaDestino))
            {
                Directory.CreateDirectory(pastaDestino);
            }

            // If a file of the same name is already in the imported folder, the source is deleted
            // and the earlier copy is kept.
            if(!File.Exists(pastaDestino + Path.GetFileName(argNomeArquivoImportacao)))
            {
                File.Move(argNomeArquivoImportacao, pastaDestino + Path.GetFileName(argNomeArquivoImportacao));
            }
            else
            {
                File.Delete(argNomeArquivoImportacao);
            }
        }

        public static void moverArquivoDeImportacaoParaSubpastaERROS_DOWNLOADS(string argNomeArquivoImportacao)
        {
            // Unlike the imported-folder move above, an existing copy is deleted first, so the
            // newest file always replaces it.
            string pastaDestino = Path.GetDirectoryName(argNomeArquivoImportacao) + "\\" + Constantes.CWB.vPATH_IMP_ERROS_DOWNLOADS;
            if (!Directory.Exists(pastaDestino))
            {
                Directory.CreateDirectory(pastaDestino);
            }

            if(File.Exists(pastaDestino + Path.GetFileName(argNomeArquivoImportacao)))
            {
                File.Delete(pastaDestino + Path.GetFileName(argNomeArquivoImportacao));
            }

            // The move runs after any older copy has been removed, so File.Move does not fail on
            // an existing target.
            File.Move(argNomeArquivoImportacao, pastaDestino + Path.GetFileName(argNomeArquivoImportacao));
        }
    }//fim da classe
} //fim do namespace
