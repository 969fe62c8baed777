/*
 * Sul América emission import page: each request saves the access result and sends no-cache
 * headers; the first load also labels the master page with the insurer code and trade name.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoEmissaoSulAmerica : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        // Access is checked against the page's file name alone, e.g.
        // "ImportacaoEmissaoSulAmerica.aspx", not the full path.
        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));


        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_SULAMERICA;
            // Throws if the application "CS" entry is absent.
            CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);

            String fantasia = objCSeguradora.getFantasia();

            this.Master.LabelTituloPagina.Text = "Importação de Emissão Sul América";
            this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
            this.Master.LabelFantasiaSeguradora.Text = " - " + fantasia;
            this.Master.LabelFantasiaDigitada.Text = "Sul América";
        }
    }
}
