/*
 * Tokio Marine proposal import page: records access, sends no-cache headers, and on first load
 * labels the master page, with a corner note that proposal and emission files are identical and
 * imported as proposals.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoPropostaTokio : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        // Postbacks skip this block, so the insurer lookup and labelling happen once per visit.
        if (!IsPostBack)
        {
           String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_TOKIOMARINE;
           CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);

           String fantasia = objCSeguradora.getFantasia();

           this.Master.LabelTituloPagina.Text = "Importação de Propostas Tokio Marine";
           // Gives text such as "Tokio Marine (" + code + ")".
           this.Master.LabelTituloNomeSeguradora.Text = "Tokio Marine (" + codigoSeguradora + ")";
           this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
           this.Master.LabelFantasiaSeguradora.Text = " - " + fantasia;
           this.Master.LabelTituloCantoDireito.Text = "ARQUIVOS IDÊNTICOS, IMPORTA PROPOSTA / EMISSÃO COMO PROPOSTA";
        }
    }
}
