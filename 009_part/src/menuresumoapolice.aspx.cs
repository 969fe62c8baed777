/*
 * Exports a Crystal report document kept in session state. On load, the page stores in ViewState
 * whether the user may access apolices.aspx. The PDF and report buttons open resumoapolice2.aspx
 * in the top window through a startup script. The report button also sets a session flag asking
 * for Crystal display first. The Word and Excel buttons write the session report straight into the
 * response as a download.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System.IO;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;

public partial class menuresumoapolice : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuDAO = new CUsuarioDAO();
        // This runs on every request, postbacks included, so the flag is refreshed each time.
        ViewState["acesso_total"] = usuDAO.verificaUsuarioTemAcessoPagina("apolices.aspx");
    }

    protected void ImgBtPDF_Click(object sender, ImageClickEventArgs e)
    {
        // Unlike ImgRelatorio_Click, this leaves the "tipo_exibir_relatorio" session flag
        // unchanged.
        ScriptManager.RegisterStartupScript(Page, GetType(), "redireciona", "window.open('resumoapolice2.aspx', '_top');", true); 
    }

    protected void ImgBtWORD_Click(object sender, ImageClickEventArgs e)
    {
        montaWord();
    }

    protected void ImgBtBtExcel_Click(object sender, ImageClickEventArgs e)
    {
        montaExcel();
    }

    protected void ImgRelatorio_Click(object sender, ImageClickEventArgs e)
    {
        Session["tipo_exibir_relatorio"] = "crystal";
        ScriptManager.RegisterStartupScript(Page, GetType(), "redireciona", "window.open('resumoapolice2.aspx', '_top');", true); 
    }

    #region Exportar.
    protected void montaWord()
    {
        // If the session entry is absent, relatorio is null and the export call below throws.
        ReportDocument relatorio = (ReportDocument)Session["rdCarteiraVigenteCorrPlan"]; 
        // The cast requires the returned stream to be a MemoryStream so that ToArray can copy its
        // bytes.
        MemoryStream pdfStream = (MemoryStream)relatorio.ExportToStream(CrystalDecisions.Shared.ExportFormatType.WordForWindows);

        // Clear drops buffered page output, so only the file bytes reach the client.
        Response.Clear();
        Response.Buffer = true;
        Response.AddHeader("content-disposition",
        "attachment;filename=ResumoApolice.doc");
        Response.ContentType = "application/msword";

        Response.BinaryWrite(pdfStream.ToArray());
        // End stops page processing, so no page markup is appended after the file.
        Response.End();
    }

    protected void montaExcel()
    {
        // Same steps as montaWord; only the export format, file name and content type differ.
        ReportDocument relatorio = (ReportDocument)Session["rdCarteiraVigenteCorrPlan"];
        MemoryStream pdfStream = (MemoryStream)relatorio.ExportToStream(CrystalDecisions.Shared.ExportFormatType.Excel);

        Response.Clear();
        Response.Buffer = true;
        Response.AddHeader("content-disposition",
        "attachment;filename=ResumoApolice.xls");
        Response.ContentType = "application/vnd.ms-excel";

        Response.BinaryWrite(pdfStream.ToArray());
        Response.End();
    }
    #endregion
}
