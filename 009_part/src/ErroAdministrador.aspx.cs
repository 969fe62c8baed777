/*
 * Error page that discards any buffered output and writes the last server error's message inside
 * an h1 heading, HTML-encoded, taking the inner exception's message when there is one. It then
 * clears the error.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class ErroAdministrador : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        Exception errorInfo = Server.GetLastError();
        Response.Clear();
        if (errorInfo != null)
        {
            Response.Write("<h1>" + HttpUtility.HtmlEncode((errorInfo.InnerException ?? errorInfo).Message) + "</h1>");
        }
        Server.ClearError();
    }
}
