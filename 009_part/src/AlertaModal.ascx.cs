/*
 * Wraps a label and a modal popup so a host page can set the alert message through Texto and then
 * call Show to display it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class AlertaModal : System.Web.UI.UserControl
{
    public string Texto
    {
        get
        {
            return this.LblTextoAlert.Text;
        }
        set
        {
            this.LblTextoAlert.Text = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {

    }

    public void Show()
    {
        this.ModalAlert.Show();
    }
}
