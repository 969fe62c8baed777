/*
 * Exposes a text area's content through Texto and drives a modal popup. Show displays the popup,
 * and Esconder, wired as an event handler, hides it.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class ModalTextol : System.Web.UI.UserControl
{
    public string Texto
    {
        get
        {
            return this.txtArea.Text;
        }
        set
        {
            this.txtArea.Text = value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {

    }

    protected void Esconder(object sender, EventArgs e)
    {
        this.ModalText.Hide();
    }

    public void Show()
    {
        this.ModalText.Show();
    }
}
