/*
 * Switches a TextBox between an editable look (AliceBlue background, black text, enabled) and a
 * disabled look (light gray background from a hex code, darker gray text), setting color and
 * Enabled together so the look always matches the state.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class CTextBox
{
	public CTextBox()
	{
	}
    public static void habilitaTextBox(TextBox _textbox)
    {
        _textbox.BackColor = System.Drawing.Color.AliceBlue;
        _textbox.ForeColor = System.Drawing.Color.Black;
        _textbox.Enabled = true;
    }

    public static void desabilitaTextBox(TextBox _textbox)
    {
        _textbox.BackColor = System.Drawing.ColorTranslator.FromHtml("#f8f8f8");
        _textbox.ForeColor = System.Drawing.ColorTranslator.FromHtml("#5f5f5f");
        _textbox.Enabled = false;
    }
}
