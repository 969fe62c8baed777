/*
 * Azul emission import page: each request records page access and sends no-cache headers, and only
 * the first, non-postback load looks up the insurer and labels the master page.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoEmissaoAzul : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        // These headers are set on every request, postbacks included, so the browser is told not
        // to reuse a stored copy of the page.
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_AZUL;
            CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);

            String fantasia = objCSeguradora.getFantasia();

            this.Master.LabelTituloPagina.Text = "Importação de Emissão Azul";
            this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
            this.Master.LabelFantasiaSeguradora.Text = " - " + fantasia;
            this.Master.LabelFantasiaDigitada.Text = "Azul";
        }
    }
}
