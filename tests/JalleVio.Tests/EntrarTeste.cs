using System.Data.SqlClient;
using System.Reflection;
using System.Web;
using System.Web.Security;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

namespace JalleVio.Tests
{
    // Test-only handler (registered only in the tests' copy of Web.config): signs a seeded user in behind the licence
    // check, the way Login1_Authenticate's success path does, through Login's own session set-up.
    public class EntrarTeste : Login
    {
        public override void ProcessRequest(HttpContext context)
        {
            // What Page.ProcessRequest does first on Mono (Application, Session, Request of this page).
            typeof(System.Web.UI.Page).GetMethod("SetContext", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(this, new object[] { context });
            string usuario = context.Request["usuario"];
            string cnpj = new CControles(Application["CS"].ToString()).getCNPJouCPF().Replace(".", "").Replace("-", "").Replace("/", "");
            typeof(Login).GetField("vLogin1_UserName_Protegido", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, usuario);
            typeof(Login).GetField("_cpfCNPJ_Corretora", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(this, cnpj);
            Session[CWB.SESSION_KEY_EHCLOUDLDA] = false;
            using (var cn = new SqlConnection(Application["CS"].ToString()))
            {
                cn.Open();
                var cm = new SqlCommand("select horario_inicio, horario_fim, dias_de_acesso, e_mail from usuarios where nome = @nome", cn);
                cm.Parameters.AddWithValue("@nome", usuario.ToUpper());
                using (var dr = cm.ExecuteReader())
                {
                    dr.Read();
                    Session.Add("e_mail", dr["e_mail"].ToString());
                    carregaDadosSessao(dr["horario_inicio"].ToString(), dr["horario_fim"].ToString(), dr["dias_de_acesso"].ToString());
                }
            }
            atualizaUltimoAcessoUsuario();
            criticaExisteEmailFaleConosco();
            FormsAuthentication.SetAuthCookie(usuario, false);
            context.Response.Redirect("~/Default.aspx");
        }
    }
}
