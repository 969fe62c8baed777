/*
 * Alvavik proposal import page: saves the access result, sends no-cache headers, and on first load
 * sets the master page title, name with code, code and trade name.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoPropostaAlvavik : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        // Runs on every request, overwriting "acesso_total" each time.
        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
           String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_ALVAVIK;
           CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);

           String fantasia = objCSeguradora.getFantasia();

           this.Master.LabelTituloPagina.Text = "Importação de Propostas Alvavik";
           this.Master.LabelTituloNomeSeguradora.Text = "Alvavik (" + codigoSeguradora + ")";
           this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
           this.Master.LabelFantasiaSeguradora.Text = " - " + fantasia;
           // The right-corner label is explicitly emptied, so Alvavik shows no corner note on
           // first load.
           this.Master.LabelTituloCantoDireito.Text = "";
        }
    }
}
