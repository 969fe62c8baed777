/*
 * Returns fixed System.Drawing colors (Green, Red and Navy) from three static getters, so callers
 * share one set of tab colors instead of repeating the literals.
 */
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public class CTabContainer
{
    public CTabContainer()
	{
	}

    public static System.Drawing.Color getCorPadraoAbaExisteDadosSignificativos()
    {
        return System.Drawing.Color.Green;
    }

    public static System.Drawing.Color getCorPadraoAbaNaoExisteDadosSignificativos()
    {
        return System.Drawing.Color.Red;
    }

    public static System.Drawing.Color getCorPadraoAba()
    {
        return System.Drawing.Color.Navy;
    }
}
