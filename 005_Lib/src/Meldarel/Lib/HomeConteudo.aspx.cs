/*
 * Code-behind for a home content page whose load handler does nothing. A web method reports "True"
 * or "False" from three CCritica user-type checks. getIdWhatsAppWeb reads the session user name
 * through getUsuario and uses it to look up a row in login_usuarios_whatsapp.
 */
namespace Meldarel.Lib
{
    using AjaxControlToolkit;
    using System;
    using System.Linq;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Data.SqlClient;
    using System.Web.DynamicData;
    using System.Web.Services;

    public partial class HomeConteudo : System.Web.UI.Page
    {
        #region Atributos

        private string _emailFaleConoscoDaCorretora = "";

        private string idUsuario = "";

        public string nomePaginaAtual;
        public string nomePaginaAnterior;

        public bool usarPrefixoMsgLog = true;
        public bool usarPosFixoMsgLog = true;
        public bool naoUsarPrefixoMsgLog = false;
        public bool naoUsarPosFixoMsgLog = false;

        #endregion Atributos


        #region Eventos

        protected void Page_Load(object sender, EventArgs e)
        {
            if (IsPostBack) return;
        }

        [WebMethod]
        public string esconderBotaoDashboard()
        {
            try
            {
                // Returns text, not a bool: "True" as soon as one check holds, because || stops at
                // the first true, and "False" when none does.
                return (CCritica.EhUsuarioCliente() || CCritica.EhUsuarioProdutor() || CCritica.EhUsuarioGrupoCliente()) ? "True" : "False";
            }
            catch (Exception ex)
            {
                // An exception from any check also yields "False", so a failure looks the same as
                // a user who fails all three.
                return "False";
            }
        }

        /// <summary>
        /// Returns the id column of the matching login_usuarios_whatsapp row, or null when there is
        /// no row or any step throws.
        /// </summary>
        private string getIdWhatsAppWeb()
        {
            CUsuarioDAO uDAO = new CUsuarioDAO();

            try
            {
                String usuario = getUsuario();

                uDAO.AbrirBanco();

                SqlParameter parameterUsuario = new SqlParameter("@usuario", usuario);

                string sqlCommandText = "select * from login_usuarios_whatsapp where usuario = @usuario";

                SqlCommand sqlCommand = new SqlCommand(sqlCommandText, uDAO.Conexao());
                sqlCommand.Parameters.Add(parameterUsuario);

                SqlDataReader sqlDataReader = sqlCommand.ExecuteReader();
                // Read moves to the first row, and HasRows is true whenever the query returned
                // rows, so only the first row's id is used even if several match.
                sqlDataReader.Read();

                if (sqlDataReader.HasRows)
                {
                    return sqlDataReader["id"].ToString();
                }
                else
                {
                    return null;
                }

            }
            catch (Exception ex)
            {
                return null;
            }
            finally
            {
                // Runs on every path, returns included; it closes the connection only while it is
                // still open, then destroys it.
                if (uDAO.Conexao().State == System.Data.ConnectionState.Open)
                {
                    uDAO.FecharBanco();
                }
                uDAO.destruirConn();
            }
        }

        public void btAcessaWhatsAppWeb_Click(Object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Null when the session holds nothing under SESSION_KEY_UNOME; otherwise that value's
        /// string form.
        /// </summary>
        public String getUsuario()
        {
            String nomeUsuario = null;
            if (Session[Constantes.CWB.SESSION_KEY_UNOME] != null)
            {
                nomeUsuario = Session[Constantes.CWB.SESSION_KEY_UNOME].ToString();
            }
            return nomeUsuario;
        }

        #endregion Eventos
    }
}
