/*
 * Keeps login state in ASP.NET session and application storage: a missing session user name
 * triggers Logout, which ends the forms sign-in and the session and then redirects to the login
 * page, while carregaConexaoBanco caches the connection string once.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Autenticacao
{
    public class CLogin
    {
        public CLogin()
        {
        }


        public static void verificaUsuarioEstaLogado()
        {
            if (HttpContext.Current.Session["unome"] == null)
            {
                // Application state is shared by all sessions, so this flag is set for every user.
                HttpContext.Current.Application["Primeiro_Acesso"] = true;
                Logout();
            }
        }

        /// <summary>
        /// Carrega String de acesso ao Banco de Dados SQL.
        /// </summary>
        public static void carregaConexaoBanco()
        {
            // Only the first call loads the string; later calls reuse the cached value.
            if (HttpContext.Current.Application["CS"] == null)
            {
                string _err = "";
                Boolean _IniNaNuvem = false;
                Meldarel.Lib.CArquivoValidadorCloudMELDAREL _ArquivoValidador = new Meldarel.Lib.CArquivoValidadorCloudMELDAREL();
                HttpContext.Current.Application["CS"] = Meldarel.Lib.cTelveTro.getConnectionString_From_Validador_Ou_Ini(CWinbonus.getCaminhoAplicacaoWINBONUS(), out _err, out _IniNaNuvem, _ArquivoValidador);
                if (_IniNaNuvem)
                {
                    HttpContext.Current.Application["ALIASdaCorretoraNaNuvemMELDAREL"] = _ArquivoValidador.Login_Corretora;
                }
            }
        }

        public static void Logout()
        {
            System.Web.Security.FormsAuthentication.SignOut();
            System.Web.Security.Roles.DeleteCookie();
            HttpContext.Current.Session.Clear();
            HttpContext.Current.Session.Abandon();
            System.Web.Security.FormsAuthentication.RedirectToLoginPage("Login.aspx");
            // The one-argument Redirect ends the response, so caller code after Logout does not
            // run.
            HttpContext.Current.Response.Redirect("~/Login.aspx");
        }
    }
}
