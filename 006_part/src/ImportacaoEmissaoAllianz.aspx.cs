/*
 * Prepares the Allianz emission import page: every request stores the page-access check result in
 * ViewState under acesso_total and turns off browser caching, while the first load alone looks up
 * the insurer's trade name by its SUSEP code and fills the master page's title and insurer labels.
 */
using System;
using System.IO;
using System.Web;
using Meldarel.Lib;

public partial class ImportacaoEmissaoAllianz : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO UsuarioDAO = new CUsuarioDAO();
        // The check receives only the file name of the requested path, with no folder part.
        ViewState["acesso_total"] = UsuarioDAO.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            string codigo_susep = Constantes.CWB.imp_SEG_COD_SUSEP_ALLIANZ;
            Meldarel.Lib.CSeguradora Seg = new Meldarel.Lib.CSeguradora(Application["CS"].ToString(), codigo_susep, (System.Data.SqlClient.SqlTransaction)null);
            string fantasia = Seg.getFantasia();

            Master.LabelTituloPagina.Text = "Importação de Emissão Allianz";
            Master.LabelCodigoSeguradora.Text = codigo_susep;
            Master.LabelFantasiaSeguradora.Text = " - " + fantasia;
            Master.LabelFantasiaDigitada.Text = "Allianz";
        }
    }
}
