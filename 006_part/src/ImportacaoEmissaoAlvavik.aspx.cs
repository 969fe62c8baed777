/*
 * Sets up the Alvavik emission import page: it stores the user's access result, turns off caching,
 * and on first load fills the master page labels with the insurer code and trade name.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoEmissaoAlvavik : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        // The access check is given only the file name of the request path, e.g.
        // "ImportacaoEmissaoAlvavik.aspx", and it runs on postbacks too.
        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_ALVAVIK;
            // Throws if the application has no "CS" entry, because ToString is called on it
            // directly.
            CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);

            String fantasia = objCSeguradora.getFantasia();

            this.Master.LabelTituloPagina.Text = "Importação de Emissão Alvavik";
            this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
            this.Master.LabelFantasiaSeguradora.Text = " - " + fantasia;
            this.Master.LabelFantasiaDigitada.Text = "Alvavik";
        }
    }
}
