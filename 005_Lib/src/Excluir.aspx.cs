/*
 * Lists user names from CUsuarioDAO in a dropdown and deletes the chosen one by its display text.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class Excluir : System.Web.UI.Page
{
    protected DropDownList DropDownList1;
    protected Button Button1;
    protected Label Label1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Disables caching so the browser refetches the current list after a delete.
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";
        CUsuarioDAO Cusuario = new CUsuarioDAO();
        // Fill only on the first request; on postback the items are kept by view state, and
        // refilling would duplicate them.
        if (!IsPostBack)
        {
            ArrayList pega = new ArrayList();
            pega = Cusuario.PreencherDropDownListUsuario();
            for (int i = 0; i < pega.Count; i++)
            {
                DropDownList1.Items.Add(pega[i].ToString());
            }
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string nome = DropDownList1.SelectedItem.Text;
        CUsuarioDAO Cusuario = new CUsuarioDAO();
        Cusuario.ExcluirUsuario(nome);
        Label1.Text = "Excluído com sucesso!";
        // Redirecting starts a fresh request, so Page_Load rebuilds the list from CUsuarioDAO.
        Response.Redirect("Excluir.aspx");
    }
}
