using System.Web;
using System.Drawing;


/// <summary>
/// Summary description for ClassLinkButton
/// </summary>
public class CLinkButton
{
	public CLinkButton()
	{}

    /// <summary>
    /// Enable and disable change both state and colour, so each link's look follows its enabled
    /// state.
    /// </summary>
    public static void desabilitaLinkButton(System.Web.UI.WebControls.LinkButton _link)
    {
        System.Drawing.Color beigeColor = ColorTranslator.FromHtml("#5f5f5f");
        _link.Enabled = false;
        _link.ForeColor = beigeColor;
    }

    public static void habilitaLinkButton(System.Web.UI.WebControls.LinkButton _link)
    {
        System.Drawing.Color beigeColor = ColorTranslator.FromHtml("#3364ca");
        _link.Enabled = true;
        _link.ForeColor = beigeColor;
    }
}
