/*
 * Azul proposal import page setup: access result into view state, no-cache headers, and first-load
 * labels, including a corner note that proposal and emission files are identical and imported as
 * proposals.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Meldarel.Lib;

public partial class ImportacaoPropostaAzul : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        // The path type is fully qualified here; only the file name, e.g.
        // "ImportacaoPropostaAzul.aspx", reaches the check.
        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(System.IO.Path.GetFileName(HttpContext.Current.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
           String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_AZUL;
           // A missing application "CS" entry throws on ToString before any label is set.
           CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);

           String fantasia = objCSeguradora.getFantasia();

           this.Master.LabelTituloPagina.Text = "Importação de Propostas Azul";
           this.Master.LabelTituloNomeSeguradora.Text = "Azul (" + codigoSeguradora + ")";
           this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
           this.Master.LabelFantasiaSeguradora.Text = " - " + fantasia;
           this.Master.LabelTituloCantoDireito.Text = "ARQUIVOS IDÊNTICOS, IMPORTA PROPOSTA / EMISSÃO COMO PROPOSTA";
        }
    }
}
