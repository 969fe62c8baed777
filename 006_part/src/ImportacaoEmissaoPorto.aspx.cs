/*
 * Sets up the emission import page that serves both VelbeRel and Itaú: access result into view
 * state, no-cache headers, and labels on first load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoEmissaoPorto : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            // VelbeRel's code is the main one: it drives the insurer lookup and the code label,
            // while Itaú's code appears only in label text.
            String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_VELBEREL;
            CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);
            String fantasia = objCSeguradora.getFantasia();

            this.Master.LabelTituloPagina.Text = "Importação de Emissão VelbeRel / Itaú";
            this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
            this.Master.LabelFantasiaDigitada.Text = "VelbeRel";
            // The suffix is built from fixed text and the Itaú constant, giving " - PORTO / " then
            // the Itaú code then " - ITAÚ".
            this.Master.LabelFantasiaSeguradora.Text = " - PORTO / " + Constantes.CWB.imp_SEG_COD_SUSEP_ITAU + " - ITAÚ";
        }
    }
}
