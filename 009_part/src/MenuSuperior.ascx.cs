/*
 * Top-menu user control. On the first load it shows the session user's name in upper case, the
 * last-access date when one is stored, and the logo file named in the controles table. Its logout
 * handler signs the user out, drops the roles cookie, clears the session and the pooled
 * connections, then redirects to the login page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;
using System.Data.SqlClient;
using Meldarel.Lib.Logo;

public partial class MenuSuperior : System.Web.UI.UserControl
{
    private CDAO _dao = new CDAO();

    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            if (Session["unome"] != null)
            {
                Label1.Text = Session["unome"].ToString().ToUpper();
            }
            //Logo no header
            this.buscaLogo();

            // Convert.ToString turns a missing session value into an empty string, so the label is
            // left unchanged when no last access is stored.
            if (Convert.ToString(Session["ultimo_acesso"]) != "")
            {
                Label2.Text = "seu último acesso foi em " + Session["ultimo_acesso"];
            }
           
        }
    }


    protected void LoginStatus1_LoggingOut(object sender, LoginCancelEventArgs e)
    {
        FormsAuthentication.SignOut();
        Roles.DeleteCookie();
        Session.Clear();
        // ClearAllPools empties every SQL connection pool in the process, not only the pools this
        // user's requests touched.
        SqlConnection.ClearAllPools();


        FormsAuthentication.RedirectToLoginPage("Login.aspx");
    }

    public void buscaLogo()
    {
        CLogo logoutil = new CLogo(Application["CS"].ToString(), CWinbonus.getCaminhoAplicacaoWINBONUS(), "W");
        
        _dao.AbrirBanco();
        try
        {
            SqlCommand cmd = new SqlCommand("Select logo from controles", _dao.Conexao());
            SqlDataReader oReader = cmd.ExecuteReader();

            oReader.Read();
            
            // An empty logo column selects the placeholder image constant. Otherwise the stored
            // file name is appended to the logo folder path that CLogo returns.
            if (oReader["logo"].ToString() == "")
            {

                ImgLogoCorretora.ImageUrl = CWB.LOGO_RELATORIO_INDEX_NAO_CADASTRADO;
            }
            else
            {
                ImgLogoCorretora.ImageUrl = logoutil.getCaminhoLogos(false) + oReader["logo"].ToString();

            }

            oReader.Close();
        }
        catch
        {
           
        }
        finally
        {
            _dao.FecharBanco();
        }
    }
}
