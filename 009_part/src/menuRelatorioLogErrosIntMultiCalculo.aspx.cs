/*
 * Export menu for the multi-calculation integration error log report held in session under
 * rdLogErrosIntMultiCalculo. The PDF and report buttons open RelatorioLogErrosIntMultiCalculo.aspx
 * in the top window through a startup script. The Word and Excel buttons stream the report
 * straight back as a download. Each load stores in view state whether the user may access
 * LogIntegracaoMultiCalculo.aspx.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using CrystalDecisions.Web;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Meldarel.Lib;
using System.IO;


public partial class menuRelatorioLogErrosIntMultiCalculo : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO daousuario = new CUsuarioDAO();
        this.ViewState["acesso_total"] = daousuario.verificaUsuarioTemAcessoPagina("LogIntegracaoMultiCalculo.aspx");
    }

    protected void ImgBtPDF_Click(object sender, ImageClickEventArgs e)
    {
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "redireciona",
                                   "window.open('RelatorioLogErrosIntMultiCalculo.aspx', '_top');", true);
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
        // Unlike the PDF button, this also sets tipo_exibir_relatorio to "crystal" in session
        // before opening the same page.
        Session["tipo_exibir_relatorio"] = "crystal";
        ScriptManager.RegisterStartupScript(this.Page, this.GetType(), "redireciona",
                                   "window.open('RelatorioLogErrosIntMultiCalculo.aspx', '_top');", true);
    }

    protected void montaWord()
    {
        // The session report must be set beforehand; a missing entry leaves rd null, and the
        // export call throws.
        ReportDocument rd = (ReportDocument)Session["rdLogErrosIntMultiCalculo"];
        MemoryStream oStream = (MemoryStream)rd.ExportToStream(ExportFormatType.WordForWindows);
        // Clearing and buffering make the download contain only the exported bytes, and
        // Response.End then stops the rest of the page from writing into the response.
        Response.Clear();
        Response.Buffer = true;
        Response.AddHeader("content-disposition", "attachment;filename=LogErrosIntMultiCalculo.doc");
        Response.ContentType = "application/msword";
        Response.BinaryWrite(oStream.ToArray());
        Response.End();
    }

    protected void montaExcel()
    {
        ReportDocument rd = (ReportDocument)Session["rdLogErrosIntMultiCalculo"];
        MemoryStream oStream = (MemoryStream)rd.ExportToStream(ExportFormatType.Excel);
        Response.Clear();
        Response.Buffer = true;
        Response.AddHeader("content-disposition", "attachment;filename=LogErrosIntMultiCalculo.xls");
        Response.ContentType = "application/vnd.ms-excel";
        Response.BinaryWrite(oStream.ToArray());
        Response.End();
    }
}
