/*
 * On every load, stores in view state whether the user may access apolices.aspx, then binds the
 * viewer to the report kept in session under rdCarteiraVigenteCorrPlan.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Meldarel.Lib;

public partial class resumoapolice2 : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO daousuario = new CUsuarioDAO();
        this.ViewState["acesso_total"] = daousuario.verificaUsuarioTemAcessoPagina("apolices.aspx");
        CrystalReportViewer1.ReportSource = Session["rdCarteiraVigenteCorrPlan"];
    }
}
