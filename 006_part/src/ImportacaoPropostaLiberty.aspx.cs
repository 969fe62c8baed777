/*
 * Prepares the Liberty Affinity proposal import page, which works from the emission file: every
 * request stores the page-access check result under acesso_total and turns off caching, and the
 * first load reads the insurer's trade name by SUSEP code and fills the master page's title,
 * insurer-name, code, trade-name and right-corner labels.
 */
using System;
using System.IO;
using System.Web;
using Meldarel.Lib;

public partial class ImportacaoPropostaLiberty : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO UsuarioDAO = new CUsuarioDAO();
        ViewState["acesso_total"] = UsuarioDAO.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        // Postbacks skip the database lookup and label setup.
        if (!IsPostBack)
        {
            string codigo_susep = Constantes.CWB.imp_SEG_COD_SUSEP_LIBERTY;
            // Passing a null transaction makes this lookup run outside any transaction.
            Meldarel.Lib.CSeguradora Seg = new Meldarel.Lib.CSeguradora(Application["CS"].ToString(), codigo_susep, (System.Data.SqlClient.SqlTransaction)null);
            string fantasia = Seg.getFantasia();

            Master.LabelTituloPagina.Text = "Importação de Propostas Liberty Affinity (Pelo arquivo de Emissão)";
            Master.LabelTituloNomeSeguradora.Text = "Liberty Affinity (" + codigo_susep + ")";
            Master.LabelCodigoSeguradora.Text = codigo_susep;
            Master.LabelFantasiaSeguradora.Text = "-" + fantasia;
            Master.LabelTituloCantoDireito.Text = "IMPORTAÇÃO PELO ARQUIVO DE EMISSÃO";
        }
    }
}
