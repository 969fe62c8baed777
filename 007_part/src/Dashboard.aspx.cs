/*
 * Runs a dashboard page whose selected entity code is kept in the session key EntidadeDashboard,
 * which the first load, the dropdown handler and the close button all share. On first load it
 * blocks client users and shows the brokerage logo when one is registered. It then restores the
 * entity from the session, or picks a default and saves it. Dropdown changes overwrite the session
 * value, and closing removes it, so the next opening picks a default again.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

public partial class Dashboard_Dashboard : System.Web.UI.Page
{
    public string CodigoEntidadeDashboard 
    {
        get
        {
            // Reads the dropdown directly; on first load Page_Load keeps this value in step with
            // the session.
            return DropDownEntidadesDashboard.SelectedValue;
        } 
    }
    protected void Page_Load(object sender, EventArgs e)
    {
        // This check runs on every request, postbacks included, before any other work.
        if (CCritica.EhUsuarioCliente() || CCritica.EhUsuarioGrupoCliente())
        {
            Response.Redirect("~/Erro.aspx?er=3");
        }

        if (!IsPostBack)
        {
            String caminhoLogoCorretora = Meldarel.Lib.cTelveTro.buscaLogoCorretora(Application["CS"].ToString());

            if (!caminhoLogoCorretora.Equals(CWB.LOGO_RELATORIO_INDEX_NAO_CADASTRADO))
            {
                CWinbonus.copiaLogoParaDiretorionaAplicacao(caminhoLogoCorretora);
                ImgLogoCorretoraASPNET.ImageUrl = caminhoLogoCorretora;
            }



            if (Session["EntidadeDashboard"] != null)
            {
                String entidade = (String)Session["EntidadeDashboard"];

                // A session value outside the four known codes fails the page with an exception
                // instead of being assigned to the dropdown.
                if (!entidade.Equals(CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR) &&
                    !entidade.Equals(CWB.CODIGO_ENTIDADES_DASHBOARD_GRUPO_DE_RAMOS) &&
                    !entidade.Equals(CWB.CODIGO_ENTIDADES_DASHBOARD_RAMO) &&
                    !entidade.Equals(CWB.CODIGO_ENTIDADES_DASHBOARD_SEGURADORA))
                {
                    throw new Exception("Entidade de Dashboard inválida.");
                }

                DropDownEntidadesDashboard.SelectedValue = entidade;
            }
            else
            {
                CControles controles = new CControles(Application["CS"].ToString());

                // Slashes and dashes are stripped before comparing. When it matches, the
                // dropdown's markup default is kept and saved instead of the configured default.
                if (controles.getCNPJouCPF().Replace("/", "").Replace("-", "").Equals(CWB.cnpj_cpf_IXNEBEX))
                {
                    Session["EntidadeDashboard"] = DropDownEntidadesDashboard.SelectedValue;
                }
                else
                {
                    controles.getConfiguracaoesDashboard();
                    // Casting to Char and then to a one-character string lets the result match the
                    // dropdown's item values.
                    String entidade = ((Char)controles.Dashboard_Entidade_Default_Inicial).ToString();
                    DropDownEntidadesDashboard.SelectedValue = entidade;
                    Session["EntidadeDashboard"] = DropDownEntidadesDashboard.SelectedValue;
                }
            }
        }

       
        Page.DataBind();
        HttpContext.Current.Session.Timeout = 60;
    }

    protected void btnFecharClick(Object sender, System.EventArgs e)
    {
        Session.Remove("EntidadeDashboard");
        // The browser runs this startup script after the postback response loads, which closes the
        // window.
        ClientScript.RegisterStartupScript(this.GetType(), "0", "<script>window.close();</script>");
    }

    protected void DropDownEntidadesDashboardSelectedIndexChanged(object sender, System.EventArgs e)
    {
        Session.Add("EntidadeDashboard", DropDownEntidadesDashboard.SelectedValue);
    }
}
