/*
 * Home page: on the first request it sets the master page's title and menu labels to "Home", and
 * on every request it tells browsers not to cache the response.
 */
using System;
using Meldarel.Lib.Classes;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Meldarel.Lib.Constantes.Caminho;

    public partial class _Default : System.Web.UI.Page
    {
        /// <summary>
        /// Hides Page.Master with a version typed as Inicial, so code can reach that master's
        /// members without a cast. The cast throws if the page runs under any other master.
        /// </summary>
        public new Inicial Master
        {
            get { return (Inicial)base.Master; }
        }

        protected void Page_Load(object sender, EventArgs e)
        {
            Response.Expires = 0;
            Response.AddHeader("pragma", "no-cache");
            Response.AddHeader("cache-control", "private");
            Response.CacheControl = "no-cache";

            if (!IsPostBack)
            {
                Label lbTitulo = (Label)this.Page.Master.FindControl("LblTituloPagina");
                lbTitulo.Text = "Home";
                lbTitulo.Visible = true;
                Label lbTextoMenu = (Label)(this.Page.Master.FindControl("LblTextoMenu"));
                lbTextoMenu.Text = "Home";
                lbTextoMenu.Visible = true;
             }
        }
  }
