/*
 * Runs the site under test and drives it the way a browser would. SiteFixture picks a free port
 * and stops and deletes runs left by test processes that no longer exist. It copies the site and
 * WINBONUS folders to a temporary folder, patches the copied Web.config, starts the copy on a
 * fresh database through scripts/start.sh and stops it on Dispose. It also runs SQL against that
 * database and reads the e-mails the run received. Navegador sends its requests to the port in the
 * static SiteFixture.Porta and keeps cookies between them. It records the last response and builds
 * its posts from that response's HTML, so a request must come before Postar, PostarArquivo or
 * Nome.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace JalleVio.Tests
{
    // Serves a copy of the site (JalleVio/ and WINBONUS/ beside it) through scripts/start.sh, on a fresh database;
    // the copy's Web.config also registers EntrarTeste.axd (see EntrarTeste.cs).
    public class SiteFixture : IDisposable
    {
        /// <summary>
        /// Static so that Navegador.Url can read it without a fixture reference; each new fixture
        /// overwrites it, which is why test parallelization is disabled for the whole assembly.
        /// </summary>
        public static int Porta;
        public static readonly string Raiz = AcharRaiz();
        public readonly string Pasta;
        public string Site { get { return Path.Combine(Pasta, "JalleVio"); } }
        public string Execucao { get { return Path.Combine(Pasta, "run"); } }
        public string PastaEmails { get { return Path.Combine(Execucao, "mail", "new"); } }
        public const string ConnectionString = "Data Source=127.0.0.1;Initial Catalog=WINBONUS;User ID=jallevio;Password=jallevio;MultipleActiveResultSets=True";

        public SiteFixture()
        {
            Porta = PortaLivre();
            // The folder name carries this process's id and the port; the cleanup loop below reads
            // the id back from it.
            Pasta = Path.Combine(Path.GetTempPath(), "jallevio-testes-" + Process.GetCurrentProcess().Id + "-" + Porta);
            // Runs left behind by a test process that was killed hold the database's lock: stop them first.
            foreach (var d in Directory.GetDirectories(Path.GetTempPath(), "jallevio-testes-*"))
            {
                int pid;
                // For a folder named jallevio-testes-4242-50123 the third hyphen-separated piece,
                // 4242, is taken as a process id; while that process is alive its run is left
                // alone, and this process's own folders are always skipped.
                if (int.TryParse(d.Split('-')[2], out pid) && Process.GetProcesses().Any(p => p.Id == pid)) continue;
                Script("stop.sh", Path.Combine(d, "run"));
                Directory.Delete(d, true);
            }

            Copiar(Path.Combine(Raiz, "JalleVio"), Site);
            Copiar(Path.Combine(Raiz, "WINBONUS"), Path.Combine(Pasta, "WINBONUS"));
            // Places the test assembly in the copy's bin folder so that the EntrarTeste handler
            // type registered below can be loaded by the site.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "JalleVio.Tests.dll"), Path.Combine(Site, "bin", "JalleVio.Tests.dll"), true);
            string config = Path.Combine(Site, "Web.config");
            File.WriteAllText(config, File.ReadAllText(config).Replace("127.0.0.1:8082/", "127.0.0.1:" + (Porta + 2) + "/").Replace("<system.web>",
                "<system.web><httpHandlers><add verb=\"*\" path=\"EntrarTeste.axd\" type=\"JalleVio.Tests.EntrarTeste, JalleVio.Tests\" /></httpHandlers>"));
            string saida = Script("start.sh", Execucao, true);
            if (!saida.Contains("http://")) throw new Exception("start.sh: " + saida);
        }

        public void Dispose()
        {
            // Only stops the run; the folder stays until a later fixture's cleanup finds this
            // process gone.
            Script("stop.sh", Execucao);
        }

        static int PortaLivre()
        {
            // Listening on port 0 lets the operating system choose a free port, which is read back
            // and released at once.
            var l = new System.Net.Sockets.TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int porta = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return porta;
        }

        /// <summary>
        /// The execucao argument lets stop.sh target another run's folder, as in the cleanup loop;
        /// stdout and stderr come back joined in that order.
        /// </summary>
        string Script(string nome, string execucao, bool novo = false)
        {
            var psi = new ProcessStartInfo("bash", Path.Combine(Raiz, "scripts", nome))
            { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            psi.EnvironmentVariables["JALLEVIO_SITE"] = Site;
            psi.EnvironmentVariables["JALLEVIO_RUN"] = execucao;
            psi.EnvironmentVariables["JALLEVIO_PORT"] = Porta.ToString();
            if (novo) psi.EnvironmentVariables["JALLEVIO_FRESH"] = "1";
            using (var p = Process.Start(psi))
            {
                string saida = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit();
                return saida;
            }
        }

        static string AcharRaiz()
        {
            var d = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            while (d != null && !File.Exists(Path.Combine(d.FullName, "JalleVio.slnx"))) d = d.Parent;
            return d != null ? d.FullName : Directory.GetCurrentDirectory();
        }

        static void Copiar(string de, string para)
        {
            Directory.CreateDirectory(para);
            // Files that already exist at the destination are overwritten, so repeated copies into
            // the same folder succeed.
            foreach (var f in Directory.GetFiles(de)) File.Copy(f, Path.Combine(para, Path.GetFileName(f)), true);
            foreach (var d in Directory.GetDirectories(de)) Copiar(d, Path.Combine(para, Path.GetFileName(d)));
        }

        // The e-mails the SMTP server received so far: headers (encoded words decoded) and body (base64 decoded).
        public List<string> Emails()
        {
            // No folder yet means no mail has arrived, so the result is an empty list rather than
            // an error.
            if (!Directory.Exists(PastaEmails)) return new List<string>();
            return Directory.GetFiles(PastaEmails).Select(File.ReadAllText).Select(m =>
            {
                // Decodes encoded words of the utf-8 charset only, matched without regard to case:
                // B text is base64, and Q text turns =XX into a byte and _ into a space, so
                // =?utf-8?Q?Ol=C3=A1_mundo?= becomes Olá mundo.
                m = Regex.Replace(m, "=\\?utf-8\\?([QB])\\?(.*?)\\?=", p => p.Groups[1].Value == "B" ? Encoding.UTF8.GetString(Convert.FromBase64String(p.Groups[2].Value))
                    : Encoding.UTF8.GetString(Regex.Replace(p.Groups[2].Value, "=([0-9A-F]{2})|_", c => c.Value == "_" ? " " : ((char)Convert.ToInt32(c.Groups[1].Value, 16)).ToString()).Select(c => (byte)c).ToArray()), RegexOptions.IgnoreCase);
                // The first blank line ends the headers; the body is decoded only when a base64
                // transfer-encoding header appears, and Trim drops the separating newlines before
                // decoding.
                int corpo = m.IndexOf("\n\n");
                return corpo > 0 && m.Contains("Content-Transfer-Encoding: base64")
                    ? m.Substring(0, corpo) + "\n\n" + Encoding.UTF8.GetString(Convert.FromBase64String(m.Substring(corpo).Trim())) : m;
            }).ToList();
        }

        public void Executar(string sql, params object[] valores)
        {
            using (var cn = new SqlConnection(ConnectionString))
            using (var cmd = Comando(cn, sql, valores)) cmd.ExecuteNonQuery();
        }

        public object Valor(string sql, params object[] valores)
        {
            using (var cn = new SqlConnection(ConnectionString))
            using (var cmd = Comando(cn, sql, valores)) return cmd.ExecuteScalar();
        }

        static SqlCommand Comando(SqlConnection cn, string sql, object[] valores)
        {
            cn.Open();
            var cmd = new SqlCommand(sql, cn);
            // A null value is sent as DBNull, so Valor("select count(*) from clientes where nome =
            // @p0", null) passes SQL NULL.
            for (int i = 0; i < valores.Length; i++) cmd.Parameters.AddWithValue("@p" + i, valores[i] ?? DBNull.Value);
            return cmd;
        }
    }

    // Test classes share one served site per collection; collections run one after the other (one database stand-in).
    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<SiteFixture> { }

    // A site of its own for the page that rewrites the site's Web.config on Mono (recuperarsenha.aspx).
    [CollectionDefinition("SiteWebConfig")]
    public class SiteWebConfigCollection : ICollectionFixture<SiteFixture> { }

    // A browser's part of a conversation with the site: cookies, redirects, and postbacks of the page's own form.
    public class Navegador
    {
        /// <summary>
        /// One container per Navegador, so a sign-in or session cookie set by one response goes
        /// with every later request of the same instance.
        /// </summary>
        readonly CookieContainer cookies = new CookieContainer();
        public string Html { get; private set; }
        public Uri Endereco { get; private set; }
        public string TipoConteudo { get; private set; }
        public byte[] Bytes { get; private set; }
        /// <summary>
        /// The Location header of the last response, useful when Get is called with redirects
        /// turned off.
        /// </summary>
        public string Destino { get; private set; }
        public int Status { get; private set; }

        // Signs a seeded user in, behind the licence check (EntrarTeste.axd).
        public static Navegador Entrar(string usuario = "admin")
        {
            var n = new Navegador();
            // The handler's response cookies are kept in this instance, so later requests run as
            // that user.
            n.Get("EntrarTeste.axd?usuario=" + HttpUtility.UrlEncode(usuario));
            return n;
        }

        public string Get(string caminho, bool seguirRedirecionamento = true)
        {
            var req = (HttpWebRequest)WebRequest.Create(Url(caminho));
            req.AllowAutoRedirect = seguirRedirecionamento;
            return Enviar(req, null);
        }

        public string Cookie(string nome)
        {
            // Reads the cookies the container holds for the site root.
            var c = cookies.GetCookies(Url(""))[nome];
            return c == null ? null : c.Value;
        }

        // Posts the current page's form as a browser would: its fields with their values, then the given ones
        // (a button's name with its value, or __EVENTTARGET for a LinkButton/auto-postback).
        public string Postar(params string[] camposEValores)
        {
            var campos = CamposDoFormulario(Html);
            // Arguments are read as name and value pairs that override or add fields; an odd last
            // argument is ignored.
            for (int i = 0; i + 1 < camposEValores.Length; i += 2) campos[camposEValores[i]] = camposEValores[i + 1];
            var acao = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"", RegexOptions.IgnoreCase).Groups[1].Value;
            // The form's action is HTML-decoded and resolved against the address of the last
            // response, so relative actions post back to the same page.
            var req = (HttpWebRequest)WebRequest.Create(new Uri(Endereco, HttpUtility.HtmlDecode(acao)));
            var corpo = string.Join("&", campos.Select(c => HttpUtility.UrlEncode(c.Key) + "=" + HttpUtility.UrlEncode(c.Value)));
            return Enviar(req, Encoding.UTF8.GetBytes(corpo));
        }

        // Posts the form as multipart/form-data, with a file chosen in the FileUpload whose name is given.
        public string PostarArquivo(string campoArquivo, string arquivo, params string[] camposEValores)
        {
            // CamposDoFormulario skips file inputs, so the chosen file is the only file part,
            // written after all other fields.
            var campos = CamposDoFormulario(Html);
            for (int i = 0; i + 1 < camposEValores.Length; i += 2) campos[camposEValores[i]] = camposEValores[i + 1];
            var acao = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"", RegexOptions.IgnoreCase).Groups[1].Value;
            var req = (HttpWebRequest)WebRequest.Create(new Uri(Endereco, HttpUtility.HtmlDecode(acao)));
            // The boundary includes the current ticks so that it is unlikely to occur inside the
            // posted content.
            string limite = "----jallevio" + DateTime.Now.Ticks;
            req.ContentType = "multipart/form-data; boundary=" + limite;
            var corpo = new MemoryStream();
            Action<string> escrever = t => { var b = Encoding.UTF8.GetBytes(t); corpo.Write(b, 0, b.Length); };
            foreach (var c in campos)
                escrever("--" + limite + "\r\nContent-Disposition: form-data; name=\"" + c.Key + "\"\r\n\r\n" + c.Value + "\r\n");
            escrever("--" + limite + "\r\nContent-Disposition: form-data; name=\"" + campoArquivo + "\"; filename=\"" + Path.GetFileName(arquivo) +
                     "\"\r\nContent-Type: application/octet-stream\r\n\r\n");
            var conteudo = File.ReadAllBytes(arquivo);
            corpo.Write(conteudo, 0, conteudo.Length);
            escrever("\r\n--" + limite + "--\r\n");
            return Enviar(req, corpo.ToArray());
        }

        // Calls a script service (ASMX or page method) as a page's client script does: a JSON body, a JSON answer.
        public string PostarJson(string caminho, string json)
        {
            var req = (HttpWebRequest)WebRequest.Create(Url(caminho));
            req.ContentType = "application/json; charset=utf-8";
            // With a body Enviar turns this into a POST, and the JSON content type set here is
            // kept rather than replaced by the form default.
            return Enviar(req, Encoding.UTF8.GetBytes(json));
        }

        // The name attribute of the control whose id ends with the given id (ids get container prefixes).
        public string Nome(string id)
        {
            // An id given as txtNome matches ctl00_Conteudo_txtNome as well as txtNome itself; the
            // first matching tag on the page wins.
            var m = Regex.Match(Html, "<(?:input|select|textarea)[^>]*\\bid=\"(?:[^\"]*_)?" + Regex.Escape(id) + "\"[^>]*>", RegexOptions.IgnoreCase);
            if (!m.Success) throw new Exception("controle " + id + " não está na página " + Endereco);
            return Regex.Match(m.Value, "name=\"([^\"]*)\"").Groups[1].Value;
        }

        public static Dictionary<string, string> CamposDoFormulario(string html)
        {
            var campos = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(html, "<input[^>]*>", RegexOptions.IgnoreCase))
            {
                // An input without a type counts as text.
                string tag = m.Value, nome = Atributo(tag, "name"), tipo = (Atributo(tag, "type") ?? "text").ToLower();
                if (nome == null || tipo == "submit" || tipo == "image" || tipo == "button" || tipo == "file") continue;
                // Unchecked boxes and radios are left out, as a browser leaves them out; a checked
                // checkbox with no value posts "on".
                if ((tipo == "checkbox" || tipo == "radio") && !Regex.IsMatch(tag, "\\bchecked\\b", RegexOptions.IgnoreCase)) continue;
                campos[nome] = HttpUtility.HtmlDecode(Atributo(tag, "value") ?? (tipo == "checkbox" ? "on" : ""));
            }
            foreach (Match m in Regex.Matches(html, "<select[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</select>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
            {
                var opcoes = Regex.Matches(m.Groups[2].Value, "<option[^>]*>", RegexOptions.IgnoreCase).Cast<Match>().Select(o => o.Value).ToList();
                // The first option whose tag contains "selected" wins, otherwise the first option,
                // as a browser submits a single select.
                var escolhida = opcoes.FirstOrDefault(o => o.Contains("selected")) ?? opcoes.FirstOrDefault();
                if (escolhida != null) campos[m.Groups[1].Value] = HttpUtility.HtmlDecode(Atributo(escolhida, "value"));
            }
            foreach (Match m in Regex.Matches(html, "<textarea[^>]*name=\"([^\"]*)\"[^>]*>(.*?)</textarea>", RegexOptions.IgnoreCase | RegexOptions.Singleline))
                campos[m.Groups[1].Value] = HttpUtility.HtmlDecode(m.Groups[2].Value.TrimStart('\r', '\n'));
            return campos;
        }

        static string Atributo(string tag, string nome)
        {
            // Only double-quoted attribute values are recognised; a missing attribute gives null.
            var m = Regex.Match(tag, "\\b" + nome + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }

        static Uri Url(string caminho)
        {
            // Leading slashes are trimmed, so "/x.aspx" and "x.aspx" reach the same address under
            // the site root.
            return new Uri("http://127.0.0.1:" + SiteFixture.Porta + "/" + caminho.TrimStart('/'));
        }

        string Enviar(HttpWebRequest req, byte[] corpo)
        {
            req.CookieContainer = cookies;
            // The connection and read timeouts are both five minutes, which gives slow pages time
            // to answer.
            req.Timeout = req.ReadWriteTimeout = 300000;
            if (corpo != null)
            {
                req.Method = "POST";
                // A content type set earlier, by PostarArquivo or PostarJson, is kept; otherwise
                // the body is sent as an ordinary form post.
                req.ContentType = req.ContentType ?? "application/x-www-form-urlencoded";
                using (var s = req.GetRequestStream()) s.Write(corpo, 0, corpo.Length);
            }
            HttpWebResponse resp;
            try { resp = (HttpWebResponse)req.GetResponse(); }
            catch (WebException e) when (e.Response != null) { resp = (HttpWebResponse)e.Response; }
            using (resp)
            using (var ms = new MemoryStream())
            {
                resp.GetResponseStream().CopyTo(ms);
                Bytes = ms.ToArray();
                Endereco = resp.ResponseUri;
                Destino = resp.Headers["Location"];
                TipoConteudo = resp.ContentType;
                Status = (int)resp.StatusCode;
                Html = Encoding.UTF8.GetString(Bytes);
                // Properties are filled before this check, so after a 5xx exception they still
                // describe the failing response, and the message includes its text.
                if ((int)resp.StatusCode >= 500) throw new Exception("HTTP " + (int)resp.StatusCode + " em " + Endereco + ":\n" + Texto());
                return Html;
            }
        }

        // The page's text without tags, for assertions on what the user reads.
        public string Texto()
        {
            // Script and style blocks are dropped with their contents before each remaining tag
            // becomes a space, and entities are decoded last.
            return HttpUtility.HtmlDecode(Regex.Replace(Regex.Replace(Html, "<(script|style)[^>]*>.*?</\\1>", "", RegexOptions.Singleline | RegexOptions.IgnoreCase), "<[^>]*>", " "));
        }
    }
}
