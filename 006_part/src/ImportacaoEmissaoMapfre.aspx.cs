/*
 * Mapfre emission import page: records access, disables caching, and on first load sets the master
 * page title, code and typed name.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Meldarel.Lib;
using System.IO;

public partial class ImportacaoEmissaoMapfre : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO usuariodal = new CUsuarioDAO();

        // The path is reduced to its file name, e.g. "ImportacaoEmissaoMapfre.aspx", before the
        // access check.
        this.ViewState["acesso_total"] = usuariodal.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
           String codigoSeguradora = Constantes.CWB.imp_SEG_COD_SUSEP_MAPFRE;
           // Requires an application "CS" entry; without it the ToString call throws before any
           // label is set.
           CSeguradora objCSeguradora = new CSeguradora(Application["CS"].ToString(), codigoSeguradora);

           String fantasia = objCSeguradora.getFantasia();

           this.Master.LabelTituloPagina.Text = "Importação de Emissão Mapfre";
           this.Master.LabelCodigoSeguradora.Text = codigoSeguradora;
           this.Master.LabelFantasiaDigitada.Text = "Mapfre";
        }
    }
}
