/*
 * Sets up application-wide state when the site starts: it loads the database connection, starts
 * two counters, records whether the cloud validator file exists, and maps two page routes. Later
 * session events update those counters. When a session ends, its visitor entry is removed and the
 * logged-in count is lowered, unless that visitor is the admin login.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.SessionState;
using Autenticacao;
using Meldarel.Lib;

// Global.asax.cs in web projects
namespace ASP
{
    public class Global : HttpApplication
    {
        void Application_Start(object sender, EventArgs e)
        {
            CLogin.carregaConexaoBanco();
            // The session handlers cast these values straight to int, so they must be set here
            // before any session starts.
            Application["Acessos_No_JalleVio"] = 0;
            Application["Usuarios_Logados"] = 0;

            // If the cloud check throws, the error is swallowed and the cloud flag is never
            // stored.
            try
            {
                //Verifica se é MELDAREL Cloud e guarda essa informação na aplicação
                bool ehCloudMELDAREL = false;
                Meldarel.Lib.cTelveTro.existeArquivoValidadorCloudMELDAREL(cTelveTro.getCaminhoAplicacaoWINBONUS(), out ehCloudMELDAREL);
                Application[Constantes.CWB.SESSION_KEY_EHCLOUDLDA] = ehCloudMELDAREL;
            }catch{}
            
            
            System.Web.Routing.RouteTable.Routes.MapPageRoute("GravaCotacao", "api/{controller}/{id}", "~/MulticalculoGravarCotacao.aspx");
            System.Web.Routing.RouteTable.Routes.MapPageRoute("GravaCalculoResposta", "api/{controller}/{id}", "~/MulticalculoGravarResposta.aspx");

        }

        void Application_End(object sender, EventArgs e)
        {
            //  Code that runs on application shutdown

        }

        void Application_Error(object sender, EventArgs e)
        {
            // Code that runs when an unhandled error occurs

        }

        void Session_Start(object sender, EventArgs e)
        {
            //  Impede que novas sessions no jallevio sejam limpas antes do tempo desejado
            HttpContext.Current.Session.Timeout = Constantes.CWB.TEMPO_DA_SESSION;
            Application["Acessos_No_JalleVio"] = (int)Application["Acessos_No_JalleVio"] + 1;
        }

        void Session_End(object sender, EventArgs e)
        {
            CUsuariosAutenticadosJalleVio user;
            // The access counter goes down for every ending session, whether or not the session
            // was logged in.
            Application["Acessos_No_JalleVio"] = (int)Application["Acessos_No_JalleVio"] - 1;
            if (Session != null)
            {
                ListaDeUsuariosAutenticadosNoJalleVio.Visitors.TryRemove(Session.SessionID ,out user);
                // Admin sessions return early, so they never lower the logged-in count.
                if (user != null && user.AuthUser != null && user.AuthUser.ToUpper().Equals(cTelveTro.Cript(Constantes.CWB.strWINBONUS_LOGIN_ADMIN,false,100)))
                {
                    //  Ignora 
                    return;
                }
            }
            decrementarNumeroDeUsuariosLogados();
        }

        private void decrementarNumeroDeUsuariosLogados()
        {
            // The count only goes down while it is above zero and Primeiro_Acesso is false, so
            // this path never makes it negative.
            if ((int)Application["Usuarios_Logados"] > 0 && (bool)Application["Primeiro_Acesso"] == false)
            {
                Application["Usuarios_Logados"] = (int)Application["Usuarios_Logados"] - 1;
            }
        }
    }
}
