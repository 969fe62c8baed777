/*
 * Registers new users with CreateUserWizard1 and puts each one into the role picked in a drop-down
 * inside the wizard's create step. That drop-down is filled with role names on the first load, and
 * users in the Basico role are sent back to Default.aspx.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.Security;

public partial class Cadastrar : System.Web.UI.Page
{
   protected void Page_Load(object sender, EventArgs e)
   {
       Response.Expires = 0;
       Response.AddHeader("pragma", "no-cache");
       Response.AddHeader("cache-control", "private");
       Response.CacheControl = "no-cache";

       CUsuarioDAO vpesquisarUsuario = new CUsuarioDAO();

       if (!IsPostBack)
       {
           ArrayList vArrayRegras = new ArrayList();
           vArrayRegras = vpesquisarUsuario.PreencherDropDownListRegras();

           for (int a = 0; a < vArrayRegras.Count; a++)
           {
               ((DropDownList)CreateUserWizard1.CreateUserStep.ContentTemplateContainer.FindControl("DropDownList1")).Items.Add(vArrayRegras[a].ToString());
           }
       }

       // This check runs on every request, postbacks included, and only after the drop-down has
       // been filled.
       if (Roles.IsUserInRole("Basico"))
       {
           Response.Redirect("Default.aspx");
       }

   }
       
    protected void CreateUserWizard1_CreatedUser1(object sender, EventArgs e)
    {
        DropDownList vddlRegra = (DropDownList)CreateUserWizard1.CreateUserStep.ContentTemplateContainer.FindControl("DropDownList1");
        // CreatedUser fires once the account exists, so the selected role can be assigned to the
        // new user name.
        Roles.AddUserToRole(CreateUserWizard1.UserName, vddlRegra.Text);
    }
    
    protected void ContinueButton_Click1(object sender, EventArgs e)
    {
        // Reloads the page empty so another user can be registered.
        Response.Redirect("Cadastrar.aspx");
    }
}
