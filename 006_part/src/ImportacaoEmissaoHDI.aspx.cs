/*
 * HDI emission import page setup: access result into view state, no-cache headers, then first-load
 * labelling of the master page with the HDI code and its trade name.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoEmissaoHDI : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        // Overwritten on every request, so the stored "acesso_total" value reflects the latest
        // check for this page's file name.
        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_HDI;

            // The insurer record is built from the application "CS" value and the HDI code; a
            // missing "CS" entry throws here.
            CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);

            String fantasia = objCSeguradora.getFantasia();

            this.Master.LabelTituloPagina.Text = "Importação de Emissão HDI";
            this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
            this.Master.LabelFantasiaSeguradora.Text = " - " + fantasia;
            this.Master.LabelFantasiaDigitada.Text = "HDI";
        }
    }
}
