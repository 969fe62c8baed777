/*
 * Sets up the Allianz proposal import page, whose labels say it imports from the emission file: it
 * stores access, disables caching, and on first load fills title, name with code, trade name and a
 * right-corner note.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Data.SqlClient;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoPropostaAllianz : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_ALLIANZ;
            CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);

            String fantasia = objCSeguradora.getFantasia();

            this.Master.LabelTituloPagina.Text = "Importação de Propostas Allianz (Pelo arquivo de Emissão)";
            // Combines fixed name and code, e.g. "Allianz (" + code + ")".
            this.Master.LabelTituloNomeSeguradora.Text = "Allianz (" + codigoSeguradora + ")";
            this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
            this.Master.LabelFantasiaSeguradora.Text = " - " + fantasia;
            // The right-corner label repeats that proposals are taken from the emission file.
            this.Master.LabelTituloCantoDireito.Text = "IMPORTAÇÃO PELO ARQUIVO DE EMISSÃO";
        }
    }
}
