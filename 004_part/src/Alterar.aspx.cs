/*
 * Lets a user reassign a membership user's role. On the first request it fills DropDownList1 with
 * user names and DropDownList2 with role names from CUsuarioDAO. buscaRoleUsuario moves the role
 * list to the selected user's first role. Button1_Click replaces all of that user's roles with the
 * chosen one and returns to Default.aspx.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Alterar : System.Web.UI.Page
{
    /// <summary>
    /// Set by buscaRoleUsuario to the selected user's roles and read only there, together with
    /// usuario.
    /// </summary>
    private string[] _role;
    private string usuario;

    protected void Page_Load(object sender, EventArgs e)
    {
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";


        CUsuarioDAO vpesquisarUsuario = new CUsuarioDAO();

        // Items are added only on the first request, so a postback does not append the same names
        // again.
        if (!IsPostBack)
        {

            ArrayList vArrayUsuario = new ArrayList();
            ArrayList vArrayRegras = new ArrayList();


            vArrayUsuario = vpesquisarUsuario.PreencherDropDownListUsuario();
            vArrayRegras = vpesquisarUsuario.PreencherDropDownListRegras();


            for (int i = 0; i < vArrayUsuario.Count; i++)
            {
                DropDownList1.Items.Add(vArrayUsuario[i].ToString());
            }


            for (int a = 0; a < vArrayRegras.Count; a++)
            {
                DropDownList2.Items.Add(vArrayRegras[a].ToString());
            }

        }


    }



    protected void Button1_Click(object sender, EventArgs e)
    {
        // Every current role is removed before the chosen one is added, so the user ends with
        // exactly one role. The length check skips the removal for a user with no roles, because
        // Roles rejects an empty role array.
        string[] rolesAtuais = Roles.GetRolesForUser(DropDownList1.SelectedItem.Text);
        if (rolesAtuais.Length > 0)
            Roles.RemoveUserFromRoles(DropDownList1.SelectedItem.Text, rolesAtuais);

        Roles.AddUserToRole(DropDownList1.SelectedItem.Text, DropDownList2.SelectedItem.Text);

        Response.Redirect("Default.aspx");

    }

    public void buscaRoleUsuario(object sender, System.EventArgs e)
    {
        usuario = DropDownList1.SelectedItem.Text;
        _role = Roles.GetRolesForUser(usuario);

        string role = DropDownList2.SelectedItem.Text;

        // A DropDownList allows only one selected item, so the current selection is cleared before
        // the user's first role is selected. A user with no roles leaves nothing selected.
        DropDownList2.Items.FindByText(role).Selected = false;

        if (_role.Length > 0)
            DropDownList2.Items.FindByText(_role[0]).Selected = true;



    }

}
