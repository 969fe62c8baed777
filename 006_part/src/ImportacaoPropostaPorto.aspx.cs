using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoPropostaPorto : System.Web.UI.Page
{
    /// <summary>
    /// The access check and the no-cache headers run before the IsPostBack test, so every round
    /// trip gets them.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        // This one page handles two insurers: VelbeRel is the main code, and Itaú's code
        // appears only in the labels.
        if (!IsPostBack)
        {
            String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_VELBEREL;
            CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);
            String fantasia = objCSeguradora.getFantasia();

            this.Master.LabelTituloPagina.Text = "Importação de Propostas VelbeRel / Itaú";
            // The title shows both insurers, for example "VelbeRel (porto code) / Itaú (itau
            // code)".
            this.Master.LabelTituloNomeSeguradora.Text = "VelbeRel (" + codigoSeguradora + ") / Itaú (" + Constantes.CWB.imp_SEG_COD_SUSEP_ITAU + ")";
            this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
            // The suffix is fixed text plus Itaú's code, so the looked-up trade name does not
            // appear in this label.
            this.Master.LabelFantasiaSeguradora.Text = " - PORTO / " + Constantes.CWB.imp_SEG_COD_SUSEP_ITAU + " - ITAÚ";
        }
    }
}
