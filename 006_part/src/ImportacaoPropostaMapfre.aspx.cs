/*
 * Sets up the Mapfre proposal import page, whose corner note says it imports from the emission
 * file: access result in view state, no-cache headers, and labels filled on first load.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoPropostaMapfre : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        // Set on each request so a cached copy of the page is not reused.
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            // The Mapfre code drives both the insurer lookup and the code labels.
            String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_MAPFRE;
            CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);

            String fantasia = objCSeguradora.getFantasia();

            this.Master.LabelTituloPagina.Text = "Importação de Propostas Mapre";
            // Built as fixed text plus the code in parentheses.
            this.Master.LabelTituloNomeSeguradora.Text = "Mapre (" + codigoSeguradora + ")";
            this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
            this.Master.LabelFantasiaSeguradora.Text = "-" + fantasia;
            this.Master.LabelTituloCantoDireito.Text = "IMPORTAÇÃO PELO ARQUIVO DE EMISSÃO";
        }
    }
}
