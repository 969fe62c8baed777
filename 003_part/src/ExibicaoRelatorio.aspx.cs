/*
 * Streams a report that another page has left in session to the browser as a PDF, looked up by the
 * request number in the "num" query string. Page_Load takes the report out of session, so each
 * report can be shown only once; with no report it sends the user to the home page. It then passes
 * the report to montaPDF, which exports it to PDF in memory and writes it as the response. When
 * the session marks the user as on a mobile device, montaPDF also saves a copy under ~/temp and
 * redirects the browser to that file, but only if EstaDentroDaPasta confirms the path stays inside
 * that folder.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;

using Meldarel.Lib;
using CrystalDecisions.CrystalReports;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Web;
using System.IO;
using System.IO.Compression;
using System.Data.OleDb;

using System.Data.SqlClient;
using AjaxControlToolkit;

public partial class ExibicaoRelatorio : System.Web.UI.Page
{
    /// <summary>
    /// Set only on the first load, from the cleaned and trimmed "num" value; montaPDF relies on it
    /// being set first because it becomes part of the downloaded file name.
    /// </summary>
    private string Identificador_Session;
    private bool isMobileDevice;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            Identificador_Session = Request.QueryString["num"].ToString();
            Identificador_Session = Meldarel.Lib.cTelveTro.protegerSqlInjection(Identificador_Session,"").Trim();

            // The report is taken from session under a key suffixed with the request number, then
            // removed so a second request for the same number finds null and goes to the home page.
            ReportDocument rdoc = (ReportDocument)Session[Constantes.CWB.NOME_SESSION_REL_JALLEVIO + Identificador_Session];
            Session.Remove(Constantes.CWB.NOME_SESSION_REL_JALLEVIO + Identificador_Session);
            if (rdoc == null)
            {
                Response.Redirect("Default.aspx?id=01");
                return;
            }
            CRotinaInicioDia.ApagarArquivosTemporarios(".");
            // montaPDF writes the PDF bytes and ends the response itself.
            montaPDF(rdoc);
            rdoc.Dispose();
        }
        HttpContext.Current.Session.Timeout = Constantes.CWB.TEMPO_DA_SESSION;
    }

    protected void CrystalReportViewer1_Navigate(object source, NavigateEventArgs e)
    {
    }

    /// <summary>
    /// Exports to PDF through a MemoryStream so that the same bytes can be sent to the browser and,
    /// for mobile devices, also written to a temporary file.
    /// </summary>
    public void montaPDF(ReportDocument rd)
    {
        MemoryStream oStream = new MemoryStream();
        Stream stream = null;       

        //criar o arquivo
        stream = rd.ExportToStream(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat);
       
        // Copying the export into a MemoryStream lets ToArray be called twice below, once for the
        // response and once for the temp file.
        stream.CopyTo(oStream);
       
        try
        {

            Response.Clear();
            Response.Buffer = true;
            // If "JalleVio" is not in the file name, pos is -1 and Substring throws.
            int pos = rd.FileName.IndexOf("JalleVio", StringComparison.CurrentCultureIgnoreCase);
            // This overwrites rd.FileName itself, keeping only the part from "JalleVio" on, so
            // "D:\app\JalleVio\Rel.rpt" becomes "JalleVio\Rel.rpt".
            rd.FileName = rd.FileName.Substring(pos);
            // The ".rpt" extension is replaced by the request number, so "JalleVio\Rel.rpt" with
            // number 42 gives "JalleVio\Rel42.pdf".
            Response.AddHeader("content-disposition", " filename=" + rd.FileName.Replace(".rpt",Identificador_Session) + ".pdf");
            Response.ContentType = "application/pdf";
            Response.BinaryWrite(oStream.ToArray());
            // A missing session value converts to false, so such users get the plain download.
            isMobileDevice = Convert.ToBoolean(Session[Meldarel.Lib.Constantes.CWB.SESSION_KEY_ISMOBILEDEVICE]);
            if (isMobileDevice)
            {
                string path = string.Empty;
                // Reads back the header added above; the text after "filename=" is the relative
                // report name ending in ".pdf".
                string cabecalho = Response.Headers["content-disposition"];
                if (!string.IsNullOrEmpty(cabecalho))
                {
                    string token = "filename=";
                    int pos1 = cabecalho.IndexOf(token, StringComparison.CurrentCultureIgnoreCase);
                    if (pos1 >= 0)
                    {
                        path = cabecalho.Substring(pos1 + token.Length);
                        
                    }
                }
                if (path.Length > 0) {
                    // For "JalleVio\Relatorios\R42.pdf", pos is 8; the tail "\Relatorios\R42.pdf"
                    // becomes "/temp/R42.pdf".
                    pos = path.IndexOf("\\Relatorios", StringComparison.CurrentCultureIgnoreCase);
                    if (pos > 0)
                    {
                        path = path.Substring(pos).Replace("Relatorios", "temp");
                        path = path.Replace(@"\", @"/");
                    }
                    else {
                        // Without a Relatorios folder, "JalleVio\Rel42.pdf" becomes
                        // "/temp\Rel42.pdf".
                        path = "/temp"+ path.Replace("JalleVio(4.0)","").Replace("JalleVio","");
                    }
                    string arquivoDestino = HttpContext.Current.Server.MapPath("~" + path);
                    string pastaTemp = HttpContext.Current.Server.MapPath("~/temp");
                    // The file is written and the browser redirected only when the mapped path
                    // resolves inside ~/temp; otherwise the PDF already written to the response is
                    // all the user gets.
                    if (EstaDentroDaPasta(arquivoDestino, pastaTemp))
                    {
                        File.WriteAllBytes(arquivoDestino, oStream.ToArray());
                        // Redirect ends the request, so the Response.End below is skipped on this
                        // path.
                        Response.Redirect("~" + path);
                    }
                }
            }
            Response.End();           
           
        }
        finally
        {
            // Runs even when Redirect or Response.End aborts the request, so both streams are
            // always released.
            stream.Dispose();
            oStream.Dispose();
        }
    }

    /// <summary>
    /// Adds exactly one trailing separator to the folder before comparing, so with folder
    /// "C:\site\temp" the path "C:\site\temp\a.pdf" passes but "C:\site\tempX\a.pdf" does not;
    /// GetFullPath resolves ".." segments before the check.
    /// </summary>
    private static bool EstaDentroDaPasta(string caminho, string pasta)
    {
        string basePasta = Path.GetFullPath(pasta).TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
        return Path.GetFullPath(caminho).StartsWith(basePasta, StringComparison.OrdinalIgnoreCase);
    }
}
