/*
 * Lets a user upload the DataTransfer.xlsx spreadsheet and passes it to
 * RaltaTec.TabelasDeApoioAllianzSeguro to refresh the Allianz support tables. On first load the
 * page places itself under the Suporte menu, clears two session keys and deletes upload folders
 * from earlier days. On click, the file name is checked and the upload is saved to its own folder
 * under temp. The file is then imported, and the folder is removed whatever the outcome. Results
 * and errors appear through the three label helpers.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.IO;

public partial class TabelasDeApoioAllianz : System.Web.UI.Page
{
    private string caminho_pasta_temporaria;
    private string vFuArquivoAllianz_Upload;
    private StreamReader excel;

    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO cusuario = new CUsuarioDAO();
        this.ViewState["acesso_total"] = cusuario.verificaUsuarioTemAcessoPagina(Path.GetFileName(HttpContext.Current.Request.FilePath));

        Page.Response.Expires = 0;
        Page.Response.AddHeader("pragma", "no-cache");
        Page.Response.AddHeader("cache-control", "private");
        Page.Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            ((Label)Page.Master.FindControl("LblTituloPagina")).Text = "Atualização das Tabelas de Apoio da Allianz";

            CMenu menu_usuario = new CMenu();
            // The menu is built for Suporte.aspx instead of this page's own file name.
            menu_usuario.montaTreeView("Suporte.aspx", ((TreeView)Page.Master.FindControl("TvMenuLateral")), false);

            Label texto_menu = (Label)Page.Master.FindControl("LblTextoMenu");
            texto_menu.Text = "Suporte";
            texto_menu.Visible = true;
            ((Panel)Page.Master.FindControl("PlAlert")).Visible = false;

            LblArquivoTabelaApoioAllianz.Text = "Selecionar Planilha DataTransfer.xlsx:";

            Session.Remove("ArquivoEnviado");
            Session.Remove("caminho_temporario");

            // Runs only when the page is first opened, not after each import.
            apagarPastasAntigas();
        }
    }

    protected void BtExecutarAtualizacao_Click(object sender, EventArgs e)
    {
        escondeMsgErro();
        escondeSucesso();



        // Both sides are uppercased, so "datatransfer.XLSX" also passes. Any other name is
        // rejected with a message.
        if (FuArquivoAllianz.FileName.ToUpper() == "DataTransfer.xlsx".ToUpper())
        {
            try
            {
                vFuArquivoAllianz_Upload = Meldarel.Lib.cTelveTro.protegerSqlInjection(FuArquivoAllianz.FileName, "");

                // The name is a 16-character timestamp ("dd-MM-yyyy" plus 12-hour "hhmmss"), then
                // the IMPTABELAALLIANZ marker, then the user name. apagarPastasAntigas relies on
                // this layout.
                string pasta_download = DateTime.Now.ToString("dd-MM-yyyyhhmmss") + "IMPTABELAALLIANZ" + Session["unome"].ToString().ToUpper();
                caminho_pasta_temporaria = Server.MapPath("~/") + "temp\\" + pasta_download + "\\";
                Directory.CreateDirectory(caminho_pasta_temporaria);

                FuArquivoAllianz.SaveAs(caminho_pasta_temporaria + vFuArquivoAllianz_Upload);

                // Any error from building the path, saving or creating the importer reaches the
                // outer catch, which shows only the exception message.
                RaltaTec.TabelasDeApoioAllianzSeguro tabelasAlianz = new RaltaTec.TabelasDeApoioAllianzSeguro(Application["CS"].ToString());
                try
                {
                    // A false result and a thrown exception are reported differently. Only the
                    // exception path adds the importer's MensagemErro.
                    if (tabelasAlianz.alimenarTabelasAllianz(caminho_pasta_temporaria + vFuArquivoAllianz_Upload))
                    {
                        LblInformarSucessoImportacao.Text = "Atualização das Tabelas de Apoio da Allianz Seguro concluída com Sucesso!";
                        LblInformarSucessoImportacao.Visible = true;
                    }
                    else
                    {
                        informarErro("Não foi possível concluir a atualização das tabelas, entre em contato com a MELDAREL");
                    }
                }
                catch (Exception erro)
                {
                    informarErro(tabelasAlianz.MensagemErro + "\n Erro -> " + erro.Message);
                }
            }
            catch (Exception erro)
            {
                informarErro(erro.Message);
            }
            finally
            {
                // Cleanup runs after success or failure. Exists covers the case where the folder
                // was never created.
                if (Directory.Exists(caminho_pasta_temporaria))
                {
                    Directory.Delete(caminho_pasta_temporaria, true);
                }
            }
        }
        else
        {
            informarErro("O Arquivo selecionado não é o DataTransfer.xlsx");
        }
    }

    /// <summary>
    /// Shows the message together with the LblPularLinha label. escondeMsgErro hides both, and the
    /// click handler calls it first so an earlier error does not remain.
    /// </summary>
    private void informarErro(string mensagem)
    {
        LblInformarErro.Text = mensagem;
        LblInformarErro.Visible = true;
        LblPularLinha.Visible = true;
    }
    private void escondeMsgErro()
    {
        LblInformarErro.Visible = false;
        LblPularLinha.Visible = false;
    }
    private void escondeSucesso()
    {
        LblInformarSucessoImportacao.Visible = false;
    }

    private void apagarPastasAntigas()
    {
        string caminho = Server.MapPath("~/") + "temp\\";

        string data_atual = DateTime.Now.ToString("dd-MM-yyyy");
        string[] subDir = Directory.GetDirectories(caminho);
        foreach (string s in subDir)
        {
            string pasta = s.Substring(caminho.Length);
            // Names of 14 characters or fewer are ignored. The marker is searched for from index
            // 14, which falls inside the timestamp.
            if (pasta.Length > 14 && pasta.Substring(14).Contains("IMPTABELAALLIANZ"))
            {
                // The first 10 characters are the dd-MM-yyyy date. Only folders dated before today
                // are deleted, so today's folders, including an import in progress, are kept.
                if (Convert.ToDateTime(pasta.Substring(0, 10)).CompareTo(Convert.ToDateTime(data_atual)) < 0)
                {
                    Directory.Delete(s, true);
                }
            }
        }
    }
}
