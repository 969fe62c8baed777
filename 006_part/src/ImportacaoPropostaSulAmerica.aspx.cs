/*
 * Sul América proposal import page for proposals from CotaFácil, per its labels: it saves access,
 * disables caching and, on first load, fills title, name with code, code, trade name and corner
 * note.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoPropostaSulAmerica : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        // Only the file name, e.g. "ImportacaoPropostaSulAmerica.aspx", is checked; the result
        // overwrites "acesso_total" on every request.
        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
           String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_SULAMERICA;
           // Throws if the application "CS" entry is missing.
           CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);

           String fantasia = objCSeguradora.getFantasia();

           this.Master.LabelTituloPagina.Text = "Importação de Propostas Sul América pelo CotaFácil";
           this.Master.LabelTituloNomeSeguradora.Text = "Sul América (" + codigoSeguradora + ")";
           this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
           this.Master.LabelFantasiaSeguradora.Text = " - " + fantasia;
           this.Master.LabelTituloCantoDireito.Text = "ORIUNDAS DO COTAFÁCIL";
        }
    }
}
