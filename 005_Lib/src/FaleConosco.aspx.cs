/*
 * Handles a contact-form submission. The click handler reads the broker's fantasy name and contact
 * address through CControles. It then calls cTelveTro.notificarDBA with the HTML-encoded message
 * and the session user's client and login details. If the session holds a non-blank user e-mail, a
 * second call sends only the message to that address. Any exception, including an unset contact
 * address, leads to a failure notification and a browser alert.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

public class FaleConosco : System.Web.UI.Page
{
    protected TextBox txtMensagem;
    protected Button btnEnviarFaleConosco;

    protected void Page_Load(object sender, EventArgs e)
    {
        
    }

    protected void btnEnviarFaleConosco_Click(object sender, EventArgs e)
    {
        CControles controle = null;
        // Declared outside the try so the catch can put it in the failure subject; it stays empty
        // if the failure happens before getFantasia returns.
        string nomeDaCorretora = "";
        try
        {
            controle = new CControles(Application["CS"].ToString());
            nomeDaCorretora = controle.getFantasia();
            
            string Email_asCorretoras = controle.getEmailFaleConosco();

            // A blank or whitespace-only address goes to the else branch, whose exception is
            // handled by the outer catch.
            if (!Email_asCorretoras.Trim().Equals(""))
            {
                CUsuarioDAO _usuario;
                _usuario = (CUsuarioDAO)Session[CWB.SESSION_KEY_USUARIO];
                // Reloads the user by the name stored in session before its fields are read; a
                // missing session entry throws here and ends in the catch.
                _usuario.getUsuario(Session[CWB.SESSION_KEY_UNOME].ToString());

                cTelveTro.notificarDBA(Application["CS"].ToString(), "Fale Conosco  - " + nomeDaCorretora, "<BR />Mensagem: " + HttpUtility.HtmlEncode(txtMensagem.Text) + "<BR /> <BR /> Cliente: " + _usuario.Cliente.Nome + "<BR />Fantasia: " + _usuario.Cliente.Fantasia + "<BR />Status: " + _usuario.Cliente.StatusDescricao + "<BR />Grupo de cliente: " + _usuario.Cliente.GrupoClienteDescricao + "<BR />Login: " + _usuario.Nome + "<BR />E-mail: " + _usuario.E_mail + "<BR />Grupo do usuário: " + _usuario.GrupoDescricao + "<BR /> <BR />Enviado em " + DateTime.Now.ToString(), Email_asCorretoras, Email_asCorretoras, "", cTelveTro.getCaminhoAplicacaoWINBONUS(), cTelveTro.Aplicativo.WEBCOT, false, false, "", null, false, "", false);

                string _emailOperacional;
                try
                {
                    _emailOperacional = (string)Session[CWB.SESSION_KEY_E_MAIL_USUARIO];
                    if (!_emailOperacional.Trim().Equals(""))
                    {
                        cTelveTro.notificarDBA(Application["CS"].ToString(), "Fale Conosco  - " + nomeDaCorretora, "<BR />Mensagem: " + HttpUtility.HtmlEncode(txtMensagem.Text) + " <BR /> <BR /> Enviado em " + DateTime.Now.ToString(), _emailOperacional, _emailOperacional, "", cTelveTro.getCaminhoAplicacaoWINBONUS(), cTelveTro.Aplicativo.WEBCOT, false, false, "", null, false, "", false);
                    }
                }
                finally
                {
                    // Clears the box even if the second call throws, but that exception still
                    // reaches the outer catch, so the failure alert shows although the first
                    // message was already passed on.
                    txtMensagem.Text = "";
                }
                
                ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), "Fale Conosco", "alert('E-mail enviado com sucesso.');", true);
            }
            else
            {
                throw new Exception("O e-mail Fale Conosco da corretora não foi configurado.");
            }            
        }
        catch (Exception ex)
        {
            // Failures of the failure notice itself, such as the bool cast on a missing session
            // flag, are swallowed so the alert below is still registered.
            try
            {
                cTelveTro.notificarDBA("", "FALHA - Fale Conosco - " + nomeDaCorretora, "Erro: " + ex.Message + "\n<BR />Corretora: " + nomeDaCorretora, "suporte@empresa.example", "", "contato@empresa.example", cTelveTro.getCaminhoAplicacaoWINBONUS(true), cTelveTro.Aplicativo.WEBCOT, (bool)Session[CWB.SESSION_KEY_EHCLOUDLDA], false, "", null, false, "", true);
            }
            catch { }
            ScriptManager.RegisterClientScriptBlock(this.Page, this.Page.GetType(), "mensagem", "alert('Falha no envio do e-mail.');", true);
        }
    }
}
