/*
 * Static helpers that switch ASP.NET buttons on and off. The Enabled flag and the fore color
 * change together: grey #5f5f5f when off, black when on. Image buttons only change Enabled, and
 * escondeBotoes hides any number of image buttons.
 */
using System.Web;
using System.Drawing;
using System.Web.UI.WebControls;

/// <summary>
/// Habilita, desabilita e esconde botões: o estado e a cor mudam juntos, como em CLinkButton e CTextBox.
/// </summary>
public class CBotao
{
	public CBotao()
	{}

    public static void desabilitaBotao(Button _botao)
    {
        _botao.Enabled = false;
        _botao.ForeColor = ColorTranslator.FromHtml("#5f5f5f");
    }

    public static void habilitaBotao(Button _botao)
    {
        _botao.Enabled = true;
        _botao.ForeColor = Color.Black;
    }

    /// <summary>
    /// The large-button variants reuse desabilitaBotao and habilitaBotao, so changing those colors
    /// changes these too.
    /// </summary>
    public static void desabilitaBotaoGrande(Button _botao)
    {
        desabilitaBotao(_botao);
    }

    public static void habilitaBotaoGrande(Button _botao)
    {
        habilitaBotao(_botao);
    }

    public static void desabilitaImageButton(ImageButton _botao)
    {
        _botao.Enabled = false;
    }

    public static void habilitaImageButton(ImageButton _botao)
    {
        _botao.Enabled = true;
    }

    /// <summary>
    /// With no arguments the loop does nothing, and a null element throws NullReferenceException.
    /// </summary>
    public static void escondeBotoes(params ImageButton[] _botoes)
    {
        foreach (ImageButton _botao in _botoes)
            _botao.Visible = false;
    }
}
