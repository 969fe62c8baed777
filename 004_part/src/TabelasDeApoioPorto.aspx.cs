/*
 * Refreshes the VelbeRel support tables from the file named by ARQUIVO_TABELA_DE_APOIO_PORTO. The
 * file is either uploaded through FuArquivoPorto or, with ChkBaixaAutomaticaCADAUT checked,
 * downloaded by cTelveTro. In both cases it lands in a fresh folder under ~/temp, which
 * TabelasDeApoioVelbeRel.alimentarTabelasPorto reads and which is deleted afterwards. The first
 * load also removes such folders left over from earlier days.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Xml.Linq;
using Meldarel.Lib;
using System.Data.OleDb;
using System.IO;
using System.Data.SqlClient;
using Meldarel.Lib.Constantes.Caminho;
using VelbeRel;

public partial class TabelasDeApoioPorto : System.Web.UI.Page
{
    /// <summary>
    /// Folder of the current run, set in BtExecutarAtualizacao_Click and read again by its finally
    /// block. It stays null until that point.
    /// </summary>
    private String caminho_pasta_temporaria;
    String vFuArquivoPorto_Upload;

    protected void Page_Load(object sender, EventArgs e)
    {
        CUsuarioDAO user = new CUsuarioDAO();
        ViewState["acesso_total"] = user.verificaUsuarioTemAcessoPagina(System.IO.Path.GetFileName(Context.Request.FilePath));

        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        if (!IsPostBack)
        {
            Label lbTitulo = (Label)this.Page.Master.FindControl("LblTituloPagina");
            lbTitulo.Text = "Atualização das Tabelas de Apoio da VelbeRel";

            CMenu classeMenu = new CMenu();
            classeMenu.montaTreeView("Suporte.aspx", (TreeView)(this.Page.Master.FindControl("TvMenuLateral")), false);

            Label lbTextoMenu = (Label)(this.Page.Master.FindControl("LblTextoMenu"));
            lbTextoMenu.Text = "Suporte";
            lbTextoMenu.Visible = true;

            ((Panel)this.Page.Master.FindControl("PlAlert")).Visible = false;

            LblArquivoTabelaApoioPorto.Text = "Selecionar " + Meldarel.Lib.Constantes.CWB.ARQUIVO_TABELA_DE_APOIO_PORTO + ":";
            // Drops the session entries of any earlier upload when the page is opened fresh.
            Session.Remove("ArquivoEnviado");
            Session.Remove("caminho_temporario");

            apagarPastasAntigas();
        }
    }

    protected void BtUpload_Click(object sender, EventArgs e)
    {
    }

    protected void BtExecutarAtualizacao_Click(object sender, EventArgs e)
    {
        escondeMsgErro();
        escondeSucesso();

        // For a manual upload, the chosen file name must equal the expected one, ignoring case.
        // The automatic download skips this check because it fetches that name itself.
        if (!ChkBaixaAutomaticaCADAUT.Checked && FuArquivoPorto.FileName.ToUpper() != Meldarel.Lib.Constantes.CWB.ARQUIVO_TABELA_DE_APOIO_PORTO.ToUpper())
        {
            informarErro("O Arquivo selecionado não é o " + Meldarel.Lib.Constantes.CWB.ARQUIVO_TABELA_DE_APOIO_PORTO);
            return;
        }

        try
        {
            vFuArquivoPorto_Upload = cTelveTro.protegerSqlInjection(FuArquivoPorto.FileName, "txt");
            String vUsuario = Session["unome"].ToString().ToUpper();
            String vDataAtual = System.DateTime.Now.ToString("dd-MM-yyyyhhmmss");
            // The folder name is the timestamp (dd-MM-yyyy, then hhmmss), the marker
            // IMPTABELAPORTO and the user name. apagarPastasAntigas reads this layout, so changing
            // it needs a matching change there.
            String vNomePasta = vDataAtual + "IMPTABELAPORTO" + vUsuario;
            caminho_pasta_temporaria = Server.MapPath("~/") + "temp\\" + vNomePasta + "\\";

            Directory.CreateDirectory(caminho_pasta_temporaria);

            if (ChkBaixaAutomaticaCADAUT.Checked)
            {
                if (!cTelveTro.downloadFileFromSiteWinbônus(Meldarel.Lib.Constantes.CWB.ARQUIVO_TABELA_DE_APOIO_PORTO, caminho_pasta_temporaria))
                    throw new Exception("Não foi possível realizar o download automático do arquivo " + Meldarel.Lib.Constantes.CWB.ARQUIVO_TABELA_DE_APOIO_PORTO);
            }
            else
            {
                FuArquivoPorto.SaveAs(caminho_pasta_temporaria + vFuArquivoPorto_Upload);
            }
                
            TabelasDeApoioVelbeRel tabElasVelbeRel;
            try
            {
                tabElasVelbeRel = new TabelasDeApoioVelbeRel(Application["CS"].ToString());

                if (tabElasVelbeRel.alimentarTabelasPorto(caminho_pasta_temporaria))
                {
                    LblInformarSucessoImportacao.Text = "Atualização das Tabelas de Apoio da VelbeRel concluída com Sucesso!";
                    LblInformarSucessoImportacao.Visible = true;
                }
                else
                {
                    informarErro(tabElasVelbeRel.MensagemErro);
                }
            }
            catch (Exception ex)
            {
                // Rewraps the error with only its message, which the outer catch then shows
                // through informarErro.
                throw new Exception(ex.Message);
            }
        }
        catch (Exception ex)
        {
            informarErro(ex.Message);
        }
        finally
        {
            // Directory.Exists returns false for a null path, so an error raised before the folder
            // name is built skips the cleanup.
            if (Directory.Exists(caminho_pasta_temporaria))
            {
                try
                {
                    Directory.Delete(caminho_pasta_temporaria, true);
                }
                catch
                {
                    informarErro("Não foi possível excluir o diretório temporário.");
                }
            }
        }
    }

    private void informarErro(String mensagem)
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

    /// <summary>
    /// Scans ~/temp for earlier run folders. A name longer than 14 characters with IMPTABELAPORTO
    /// after position 14 counts as a run folder, and its first 10 characters give its date.
    /// </summary>
    private void apagarPastasAntigas()
    {
        String vCaminho = Server.MapPath("~/") + "temp\\";
        String vDataAtual, vDataPasta;
        String[] arquivos;
        String vRetirarCaminhoBase;

        vDataAtual = System.DateTime.Now.ToString("dd-MM-yyyy");

        arquivos = Directory.GetDirectories(vCaminho);

        foreach (String arquivo in arquivos)
        {
            vRetirarCaminhoBase = arquivo.Substring(vCaminho.Length);
            if (vRetirarCaminhoBase.Length > 14 && vRetirarCaminhoBase.Substring(14).Contains("IMPTABELAPORTO"))
            {
                // A folder is deleted only if its day number is below today's and its dd-MM-yyyy
                // prefix parses to an earlier date. For example, when today is day 12, a folder
                // stamped day 05 of an earlier month passes both tests.
                if (Convert.ToInt32(vRetirarCaminhoBase.Substring(0, 2)) < Convert.ToInt32(vDataAtual.Substring(0, 2)))
                {
                    if (Convert.ToDateTime(vRetirarCaminhoBase.Substring(0, 10)).CompareTo(Convert.ToDateTime(vDataAtual)) < 0)
                        Directory.Delete(arquivo, true);
                }
            }
        }
    }

    protected void ChkBaixaAutomaticaCADAUT_CheckedChanged(object sender, EventArgs e)
    {
        // Hides the upload control while automatic download is on, and shows it again when
        // unchecked.
        FuArquivoPorto.Visible = !(((CheckBox)(sender)).Checked);
    }
}
