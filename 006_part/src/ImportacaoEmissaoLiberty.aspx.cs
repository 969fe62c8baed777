/*
 * Sets up the Liberty emission import page, keeping the user's access result in view state,
 * sending no-cache headers, and on first load labelling the master page with the Liberty code and
 * trade name.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoEmissaoLiberty : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        // Expires = 0 and the no-cache values apply on every request, so the page is refetched
        // rather than served from a cache.
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
           String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_LIBERTY;
           CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);

           String fantasia = objCSeguradora.getFantasia();

           this.Master.LabelTituloPagina.Text = "Importação de Emissão Liberty";
           this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
           this.Master.LabelFantasiaSeguradora.Text = " - " + fantasia;
           this.Master.LabelFantasiaDigitada.Text = "Liberty";
        }
    }
}
