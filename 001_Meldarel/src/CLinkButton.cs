/*
 * Static helpers that enable or disable a LinkButton and set its text color to a matching gray or
 * blue, given as HTML hex.
 */
using System.Web;
using System.Drawing;


/// <summary>
/// Summary description for ClassLinkButton
/// </summary>
public class CLinkButton
{
	public CLinkButton()
	{}

    public static void desabilitaLinkButton(System.Web.UI.WebControls.LinkButton _link)
    {
        _link.Enabled = false;
        _link.ForeColor = ColorTranslator.FromHtml("#5f5f5f");
    }

    public static void habilitaLinkButton(System.Web.UI.WebControls.LinkButton _link)
    {
        _link.Enabled = true;
        _link.ForeColor = ColorTranslator.FromHtml("#3364ca");
    }
}
