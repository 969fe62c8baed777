/*
 * Constructing CExibeTreeView finds the TreeView02 tree and LblTextoMenu label on the master page
 * of the current request's page, shows both and sets the label text to nome.
 */
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;


public class CExibeTreeView : Page
{
    public CExibeTreeView(string numero_tree, string nome)
    {
        TreeView objTree = (TreeView)((Page)HttpContext.Current.Handler).Master.FindControl("TreeView02");
        objTree.Visible = true;
        Label objLblTextoMenu = (Label)((Page)HttpContext.Current.Handler).Master.FindControl("LblTextoMenu");
        objLblTextoMenu.Text = nome;
        objLblTextoMenu.Visible = true;
    }
}
