/*
 * Shows one error image chosen by the "er" query value: "1", or any other value, shows the 500
 * image, "2" shows the 404 image and "3" shows the 403 image.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Data.SqlClient;
using System.Net.Mail;

public partial class error_Erro : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // A missing "er" parameter reads as null, matches no branch and falls through to the 500
        // image.
        if (Request.QueryString["er"] == "1")
        {
            ImgErro500.Visible = true;
        }
        else if (Request.QueryString["er"] == "2")
        {
            ImgErro500.Visible = false;
            ImgErro404.Visible = true;
        }
        else if (Request.QueryString["er"] == "3")
        {
            ImgErro500.Visible = false;
            ImgErro403.Visible = true;
        }
        else
        {
            ImgErro500.Visible = true;
        }
    }
}
