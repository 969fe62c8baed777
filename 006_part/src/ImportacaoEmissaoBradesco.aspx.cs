/*
 * Prepares the Bradesco emission import page by saving the user's access result in view state,
 * disabling caching and, on first load, showing the insurer code and trade name.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoEmissaoBradesco : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        // Postbacks skip this block, so the insurer lookup runs once per visit and the labels are
        // not reassigned on later requests.
        if (!IsPostBack)
        {
            String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_BRADESCO;
            CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);

            String fantasia = objCSeguradora.getFantasia();

            this.Master.LabelTituloPagina.Text = "Importação de Emissão Bradesco";
            this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
            // The label reads as a suffix after the code label: " - " followed by the name
            // returned by getFantasia.
            this.Master.LabelFantasiaSeguradora.Text = " - " + fantasia;
            this.Master.LabelFantasiaDigitada.Text = "Bradesco";
        }
    }
}
