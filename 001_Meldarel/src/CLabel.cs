using System.Web;
using System.Drawing;

/// <summary>
/// Habilita e desabilita labels: o estado e a cor mudam juntos, como em CLinkButton.
/// </summary>
public class CLabel
{
	public CLabel()
	{}

    public static void desabilitaLabel(System.Web.UI.WebControls.Label _label)
    {
        _label.Enabled = false;
        _label.ForeColor = ColorTranslator.FromHtml("#5f5f5f");
    }

    public static void habilitaLabel(System.Web.UI.WebControls.Label _label)
    {
        _label.Enabled = true;
        _label.ForeColor = Color.Black;
    }
}
