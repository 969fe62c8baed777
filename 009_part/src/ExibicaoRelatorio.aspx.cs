using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using CrystalDecisions.Web;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;
using System.IO;


public partial class ExibicaoRelatorio : System.Web.UI.Page
{
    private String Identificador_Session;
    private bool isMobileDevice;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            this.Identificador_Session = Request.QueryString["num"].ToString();
            // The cleaned value is appended to the session key name, so it must match the suffix
            // used when the path was stored.
            this.Identificador_Session = cTelveTro.protegerSqlInjection(this.Identificador_Session, "").Trim();

            String pathArqWBIntegrado = (String)Session[CWB.NOME_SESSION_REL_JALLEVIO + Identificador_Session];
            // Removing the entry before the null check makes each stored path usable once, so
            // reloading with the same num redirects to Default.aspx?id=01.
            Session.Remove(CWB.NOME_SESSION_REL_JALLEVIO + Identificador_Session);
            if (pathArqWBIntegrado == null)
            {
                Response.Redirect("Default.aspx?id=01");
                return;
            }

            CRotinaInicioDia.ApagarArquivosTemporarios(".");
            this.exibirRelWBIntegradoPDF(pathArqWBIntegrado);
        }
    }

    protected void CrystalReportViewer1_Navigate(Object source, CrystalDecisions.Web.NavigateEventArgs e)
    {

    }

    public void exibirRelWBIntegradoPDF(String pathArqWBIntegrado)
    {
        MemoryStream oStream = new MemoryStream();
        FileStream sourceFile = new FileStream(pathArqWBIntegrado, FileMode.Open);
        // The whole file is buffered in memory, and both streams are released in the finally
        // block.
        sourceFile.CopyTo(oStream);

        try
        {
            Response.Clear();
            Response.Buffer = true;

            String tipo_conteudo = getContentType(pathArqWBIntegrado);
            // Only unrecognised extensions get "attachment", which prompts a download; known types
            // send just a filename.
            if (tipo_conteudo.Equals("application/octet-stream"))
            {
                Response.AddHeader("content-disposition", "attachment; filename=" + pathArqWBIntegrado);
            }
            else
            {
                Response.AddHeader("content-disposition", " filename=" + pathArqWBIntegrado);
            }

            Response.ContentType = tipo_conteudo;
            Response.BinaryWrite(oStream.ToArray());

            this.isMobileDevice = Convert.ToBoolean(Session[CWB.SESSION_KEY_ISMOBILEDEVICE]);
            HttpBrowserCapabilities browser = Request.Browser;
            if (isMobileDevice)
            {
                String pathArquivoGerado = String.Empty;
                String cabecalho = Response.Headers["content-disposition"];
                if (!string.IsNullOrEmpty(cabecalho))
                {
                    string PROCURAR_EXIBIR = "filename=rassdk://";
                    int iPos = cabecalho.IndexOf(PROCURAR_EXIBIR, StringComparison.CurrentCultureIgnoreCase);
                    if (iPos >= 0)
                    {
                        pathArquivoGerado = cabecalho.Substring(iPos + PROCURAR_EXIBIR.Length);//busca o caminho do arquivo no cabeçalho do pdf criado pelo winbonus
                    }
                }
                if (pathArquivoGerado.Length > 0)
                {
                    // Example: "C:\Site\Relatorios\a.pdf" gives "\Relatorios\a.pdf", then
                    // "\temp\a.pdf", then "/temp/a.pdf". A match at position 0 falls to the else
                    // branch.
                    int posRelatorios = pathArquivoGerado.IndexOf("\\Relatorios", StringComparison.CurrentCultureIgnoreCase);
                    if (posRelatorios > 0)
                    {
                        pathArquivoGerado = pathArquivoGerado.Substring(posRelatorios).Replace("Relatorios", "temp");
                        pathArquivoGerado = pathArquivoGerado.Replace(@"\", @"/");
                    }
                    else
                    {
                        // Backslashes are not converted on this branch.
                        pathArquivoGerado = @"/temp" + pathArquivoGerado.Replace(@"JalleVio(4.0)", "").Replace(@"JalleVio", "");
                    }

                    // The copy is written below the web root so the "~" URL in the redirect serves
                    // it.
                    File.WriteAllBytes(System.Web.HttpContext.Current.Server.MapPath("~" + pathArquivoGerado), oStream.ToArray());
                    Response.Redirect("~" + pathArquivoGerado);
                }
            }
            Response.End();
        }
        finally
        {
            sourceFile.Dispose();
            oStream.Dispose();
        }
    }

    private String getContentType(String path)
    {
        String tipo_conteudo = "application/octet-stream";
        // Takes the last four characters and drops dots, e.g. "a.pdf" gives "pdf" and "b.docx"
        // gives "docx", which matches Contains("doc"). Matching is case-sensitive, so "PDF" stays
        // octet-stream. Paths shorter than four characters make Substring throw.
        String extensao = path.Substring(path.Length - 4).Replace(".", String.Empty);
        if (extensao.Equals("jpg") || extensao.Equals("jpeg") || extensao.Equals("png"))
        {
            tipo_conteudo = "image/" + extensao;
        }
        else if (extensao.Equals("pdf"))
        {
            tipo_conteudo = "application/pdf";
        }
        else if (extensao.Equals("txt"))
        {
            tipo_conteudo = "text/plain";
        }
        else if (extensao.Contains("doc") || extensao.Equals("rtf"))
        {
            tipo_conteudo = "Application/msword";
        }
        else if (extensao.Contains("xls"))
        {
            tipo_conteudo = "Application/vnd.ms-excel";
        }
        return tipo_conteudo;
    }
}
