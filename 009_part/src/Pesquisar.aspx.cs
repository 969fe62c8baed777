/*
 * Search page. The button handler reads the return page from the query string and keeps it only if
 * isUrlLocal accepts it. Trimmed searches of three or more characters are transferred to
 * PesquisaRapida.aspx, and shorter non-empty ones redirect back to the return page with
 * p=RequisitandoModal.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

public partial class Pesquisar : System.Web.UI.Page
{

    private string vTxtSearch_Text;
    private string pagAtual;

    protected void Page_Load(object sender, EventArgs e)
    {
        if (cTelveTro.isMobileBrowser())
        {
            //This Style Is Applied To Fix Android stacking issue
            form1.Attributes.Add("style", @"overflow: auto;");
        }
    }

    //Method to Handle search
    public void BtSearch_Click(object sender, EventArgs e)
    {
        string filtroModal = this.PesquisarCaixaTexto.Text;
        Button pesquisar = (Button)sender;

        // If the query-string key is missing, ToString throws and the catch leaves an empty return
        // page.
        try
        {
            pagAtual = Request.QueryString[CWB.PAGINA_ATUAL].ToString();
            pagAtual = cTelveTro.protegerSqlInjection(pagAtual, "");
        }
        catch
        {
            pagAtual = "";
        }
        if (!isUrlLocal(pagAtual))
        {
            pagAtual = "";
        }
        // The comparison ignores case, so only a button whose ID is PesquisarBotao runs the
        // search. A box holding only blanks does nothing.
        if (pesquisar.ID.ToUpper().Equals("PESQUISARBOTAO")) // vendo se é a caixa de texto grande ou não
        {
            vTxtSearch_Text = cTelveTro.protegerSqlInjection(this.PesquisarCaixaTexto.Text, "");

            if (filtroModal.Trim() != "")
            {
                if (filtroModal.Trim().Length >= 3)
                {
                    Server.Transfer("PesquisaRapida.aspx?p=" + filtroModal.Trim());
                }
                else
                {
                    // Example: "ab" with an empty return page redirects to "?p=RequisitandoModal",
                    // which the browser resolves against the current page.
                    Response.Redirect(pagAtual + "?p=RequisitandoModal");    
                }
            }
        }
    }//Fecha Search Button

    private static bool isUrlLocal(string url)
    {
        if (string.IsNullOrEmpty(url))
        {
            return true;
        }
        if (url.StartsWith("//") || url.StartsWith("/\\") || url.StartsWith("\\"))
        {
            return false;
        }
        Uri uri;
        return Uri.TryCreate(url, UriKind.Relative, out uri);
    }
}
