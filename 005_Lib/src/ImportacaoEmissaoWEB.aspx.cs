/*
 * Code-behind for a master page that lets a user import insurer emission files by hand. On the
 * first request, Page_Load checks that the insurer in LblCodigoSeguradora is registered, shows
 * either the server path or the cloud folder, and disables the controls if a check fails.
 * BtUpload_Click only saves the posted files into the import folder. BtImportar_Click collects
 * files from the import and EDI folders, saves the posted files, runs the importer class matching
 * the insurer code, and stores the error report in session. It then saves that report as a PDF and
 * sends start and end notifications. Fields such as ehCloudMELDAREL, CaminhoImp, erros, rd and
 * _body_email live for one request only, so each handler sets them again before use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using ImportacaoEmissao;
using Meldarel.Lib;
using System.Diagnostics;
using Meldarel.Lib.Constantes;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;

/// <summary>
/// Esta página realiza a importação manual de emissões das seguradoras
/// </summary>
public partial class ImportacaoEmissaoWEB : System.Web.UI.MasterPage
{
    /// <summary>
    /// Built when each page instance is created, in day, month, year, 12-hour hour, minute and
    /// second order. Because "hh" is a 12-hour hour, 2 AM and 2 PM give the same digits.
    /// BtImportar_Click copies it into ViewState so that a later postback to
    /// LkVisualizarRelatorio_Click can rebuild the same report reference.
    /// </summary>
    string Identificador_Session = DateTime.Now.ToString("ddMMyyyyhhmmss");
    /// <summary>
    /// Session key for the error report. BtImportar_Click sets it to NOME_SESSION_REL_JALLEVIO
    /// followed by Identificador_Session, and each insurer branch writes the report under it.
    /// </summary>
    String Nome_Session_Rel;

    /// <summary>
    /// Base folder for the cloud import paths. caminhoImportacaoCloud and ConfiguraCaminho append
    /// per-insurer constants to it, so its value must end where those constants can follow
    /// directly.
    /// </summary>
    string pathWinbonus = CWinbonus.getCaminhoAplicacaoWINBONUS();
    /// <summary>
    /// Import folder for the current request, chosen from the cloud mapping or from TxtCaminho.
    /// Posted file names are concatenated straight onto it, so it must end with a separator.
    /// </summary>
    string CaminhoImp;
    /// <summary>
    /// Not kept between postbacks. Page_Load, BtUpload_Click and BtImportar_Click each read it
    /// again from the session, and salvarRelatorioDeErros and feedBackUsuarioEmissoesImportadas
    /// rely on the value BtImportar_Click just set.
    /// </summary>
    bool ehCloudMELDAREL;

    /// <summary>
    /// Stays empty unless an insurer branch runs in cloud mode and fills it from the Application
    /// alias. Both notifications and the cloud report link in salvarRelatorioDeErros use whatever
    /// it holds at that moment.
    /// </summary>
    string _url_dominio_corretora = "";

    public string Url_dominio_corretora
    {
        get { return _url_dominio_corretora; }
        set { _url_dominio_corretora = value; }
    }

    /// <summary>
    /// Passed as the company name when building the report document kept in rd.
    /// </summary>
    string _r_social_corretora = "CORRETORA IMPORTAÇÃO DE EMISSÕES";
    /// <summary>
    /// Error row count from the insurer branch that ran. It starts at 0 on each new page instance,
    /// and a value above 0 makes BtImportar_Click save the error report as a PDF.
    /// </summary>
    private int erros;
    private DateTime HoraInicio;
    private DateTime HoraFim;
    private string _body_email = "";
    /// <summary>
    /// Per-run folder name made of the date and time with hyphens, ending in "//".
    /// salvarRelatorioDeErros can therefore append the PDF file name directly to the combined path.
    /// </summary>
    private string _nome_pasta_erro = "Importacao_" + DateTime.Now.ToString("dd-MM-yyyy") + "_" + DateTime.Now.ToString("HH-mm-ss") + "//";
    /// <summary>
    /// Full paths of the PDF reports that are attached to the final notification. Only the
    /// non-cloud path in salvarRelatorioDeErros adds entries, through AcrescentarAnexoListaPDF.
    /// </summary>
    private List<string> ArquivosPDFs = new List<string>();
    /// <summary>
    /// Report document produced by the branch that found errors. salvarRelatorioDeErros exports it
    /// to disk as a PDF when erros is above 0.
    /// </summary>
    private CrystalDecisions.CrystalReports.Engine.ReportDocument rd;
    /// <summary>
    /// Insurer code after it passes through cTelveTro.protegerSqlInjection. It is rewritten before
    /// each CSeguradora lookup that uses it.
    /// </summary>
    private string vLblCodigoSeguradora_Text;

    /// <summary>
    /// Metodo que carrega a página
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected void Page_Load(object sender, EventArgs e)
    {
        // The setup below runs only on the first request. On postbacks the handlers depend on
        // control state and on values read again from the session.
        if (!IsPostBack)
        {
            CMenu cmenu = new CMenu();
            // Builds the side menu from the support page entry and labels the menu area.
            cmenu.montaTreeView("suporte.aspx", Master.TreeViewMenuLateral, false);
            Master.LabelTextoMenu.Text = "Suporte";
            Master.LabelTextoMenu.Visible = true;

            // Drops any report object left in the session under "rdErroImportacao" by an earlier
            // visit.
            Session.Remove("rdErroImportacao");
            CTextBox.desabilitaTextBox(TxtCaminho);
            CTextBox.desabilitaTextBox(TxtCaminhoCloud);

            //Apagar Arquivos de Importacao criados anteriormente pela MASTER
            if (System.IO.Directory.Exists(Server.MapPath("~/temp/importacao/" + Session["unome"].ToString())))
            {
                // Removes the user's whole temporary import folder and its contents, keyed by the
                // login name held in Session["unome"].
                System.IO.Directory.Delete(Server.MapPath("~/temp/importacao/" + Session["unome"].ToString()), true);
            }
            // Convert.ToBoolean accepts a boxed bool or a "True"/"False" string from the session.
            // A missing key (null) converts to false.
            ehCloudMELDAREL = Convert.ToBoolean(Session[Constantes.CWB.SESSION_KEY_EHCLOUDLDA]);
            // When the insurer is not registered, verificaSeSeguradoraEstaCadastrada has already
            // disabled the import, so the path check is skipped.
            if (verificaSeSeguradoraEstaCadastrada())
            {
                try
                {
                    // The registered server path is checked only for non-cloud installs. Any
                    // exception during the check disables the import with the cloud-check message.
                    if ((ehCloudMELDAREL.Equals(true) || ehCloudMELDAREL.Equals("True")) == false) verificaSeExisteCaminhoCadastrado();
                }
                catch
                {
                    desabilitaImportacao("Não foi possível checar se é Cloud MELDAREL, por favor, entre em contato com a MELDAREL.");
                }
            }
            // Runs whether or not the insurer is registered, so the path labels and cloud folder
            // are set up in every first load.
            VerificaSeEhNuvem();
            // Asks cTelveTro to clear leftover import files, passing the connection string and the
            // cloud flag.
            cTelveTro.ApagarArquivosDeImportacao(Application["CS"].ToString(), ehCloudMELDAREL,"");
        }
    }

    /// <summary>
    /// Método desabilita as funções de importação
    /// </summary>
    /// <param name="texto"></param>
    private void desabilitaImportacao(string texto)
    {
        // Shows the modal with the given text and disables the import button, the upload button
        // and the file upload control. If it is called more than once in a request, the modal
        // keeps the last text.
        AlertaModalCaminhoNaoCadastrado.Texto = texto;
        AlertaModalCaminhoNaoCadastrado.Show();

        CBotao.desabilitaBotao(BtImportar);
        CBotao.desabilitaBotao(BtUpload);
        CFileUpload.desabilitaFileUpload(FuUploadArquivos);
    }

    /// <summary>
    /// Metodo que verifica se a seguradora está cadastrada no JalleVio
    /// </summary>
    /// <returns></returns>
    private bool verificaSeSeguradoraEstaCadastrada()
    {
        // The label text is sanitised before CSeguradora uses it as the lookup key.
        vLblCodigoSeguradora_Text = cTelveTro.protegerSqlInjection(LblCodigoSeguradora.Text, "");
        bool ret = true;
        CSeguradora seg = new CSeguradora(Application["CS"].ToString(), vLblCodigoSeguradora_Text);

        // Returns true unless the lookup reports the insurer as not registered. The false case
        // also disables the import, so callers only need the return value to skip further checks.
        if (!seg.verificaSeguradoraEstaCadastrada())
        {
            ret = false;

            desabilitaImportacao("A Seguradora " + LblFantasiaDigitada.Text + " não está cadastrada no Sistema ou está com o SUSEP incorreto.");
        }
        
        return ret;
    }

    /// <summary>
    /// Método que verifica se existe caminho cadastro no sistema
    /// </summary>
    private void verificaSeExisteCaminhoCadastrado()
    {
        vLblCodigoSeguradora_Text = cTelveTro.protegerSqlInjection(LblCodigoSeguradora.Text, "");
        CSeguradora seg = new CSeguradora(Application["CS"].ToString(), vLblCodigoSeguradora_Text);

        // Loads the import path stored for this insurer and shows it in TxtCaminho. BtUpload_Click
        // and BtImportar_Click later read their server path from this box.
        seg.buscaCaminhoImportacaoEmissao();
        TxtCaminho.Text = seg.CaminhoImportacaoEmissao;

        // A blank or whitespace-only path stops here. Because of this, the Substring check further
        // down always runs on a string of at least one character.
        if (TxtCaminho.Text.Trim() == "")
        {
            desabilitaImportacao("Não existe nenhum caminho cadastrado. Para realizar a importação, é necessário que o mesmo esteja cadastrado no sistema.");
            return;
        }

        //Verifica se o caminho é válido no servidor.
        if (!System.IO.Directory.Exists(TxtCaminho.Text))
        {
            // The path must exist on the web server itself. A path that exists only on the user's
            // machine fails here.
            desabilitaImportacao("O caminho cadastrado não é válido no servidor. Por favor, cadastre um novo caminho");
            return;
        }

        //Se existe caminho, e tem caminho válido, comprova que a sua última posição é a barra invertida, que o xml precisa para ler.
        if (TxtCaminho.Text.Substring(TxtCaminho.Text.Length - 1, 1) != @"\")
        {
            // Appends the trailing backslash so that CaminhoImp + file name lands inside the
            // folder. For example, "D:\imp" becomes "D:\imp\", and a file "a.txt" is then saved as
            // "D:\imp\a.txt".
            TxtCaminho.Text += @"\";
        }
    }

    //PROPRIEDADES

    /// <summary>
    /// Property para poder alterar o Label Título da Página
    /// </summary>
    public Label LabelTituloPagina
    {
        // Passes title changes through to the parent master page's label.
        get { return Master.LabelTituloPagina; }
        set { Master.LabelTituloPagina = value; }
    }

    /// <summary>
    /// Define o label de Fantasia da Seguradora
    /// </summary>
    public Label LabelFantasiaSeguradora
    {
        // The three properties below expose this page's insurer labels. Code that hosts this
        // master can set the insurer code and names before Page_Load reads them.
        get { return this.LblFantasiaSeguradora; }
        set { this.LblFantasiaSeguradora = value; }
    }

    /// <summary>
    /// Define o label do campo Código da Seguradora
    /// </summary>
    public Label LabelCodigoSeguradora
    {
        get { return this.LblCodigoSeguradora; }
        set { this.LblCodigoSeguradora = value; }
    }

    /// <summary>
    /// Label do campo Fantasia Digitada
    /// </summary>
    public Label LabelFantasiaDigitada
    {
        get { return this.LblFantasiaDigitada; }
        set { this.LblFantasiaDigitada = value; }
    }
    //FIM DAS PROPRIEDADES

    /// <summary>
    /// Método que realiza o upload dos arquivos para parte do cliente
    /// </summary>
    protected void BtUpload_Click(object sender, EventArgs e)
    {
        // Clears any message left by an earlier action before the new result is shown.
        limparFeedbacks();

        // HasFile looks only at this upload control. The save loop below goes through every file
        // in the request.
        if (FuUploadArquivos.HasFile)
        {
            LblInforma.Visible = false;
            LblPularLinha.Visible = false;

            // Read again because fields do not survive the postback.
            ehCloudMELDAREL = Convert.ToBoolean(Session[Constantes.CWB.SESSION_KEY_EHCLOUDLDA]);
            // In cloud mode the folder comes from the insurer code mapping. An unmapped code
            // yields "", which fails the Directory.Exists test below and shows the invalid-path
            // message.
            if (ehCloudMELDAREL.Equals(true) || ehCloudMELDAREL.Equals("True")) CaminhoImp = caminhoImportacaoCloud();
            else
            {
                // In server mode the folder is the path shown in TxtCaminho, which
                // verificaSeExisteCaminhoCadastrado ended with a backslash.
                CaminhoImp = cTelveTro.protegerSqlInjection(TxtCaminho.Text, "");
            }

            if (System.IO.Directory.Exists(CaminhoImp))
            {
                HttpFileCollection hfc = Request.Files;
                // Files with zero length are skipped when saving, but they are still counted in
                // hfc.Count below.
                for (int i = 0; i < hfc.Count; i++)
                {
                    HttpPostedFile hpf = hfc[i];
                    if (hpf.ContentLength > 0)
                    {
                        // Path.GetFileName drops any client-side directory part before the name is
                        // sanitised with the "xml; txt" argument. The result is then appended to
                        // CaminhoImp.
                        string file_name = cTelveTro.protegerSqlInjection(Path.GetFileName(hpf.FileName), "xml; txt");
                        try
                        {
                            // A failed save writes a per-file message, and the loop goes on with
                            // the next file.
                            hpf.SaveAs(CaminhoImp + file_name);
                        }
                        catch
                        {
                            LblInformaUploadRealizado.Text = hpf.FileName + " não foi adicionado ao servidor.";
                        }
                    }
                }

                // The message counts every entry in the request. For example, three files in the
                // request give "3 arquivos". With one entry, the upload control's own file name is
                // shown instead.
                if (hfc.Count > 1)
                {
                    LblInformaUploadRealizado.Text = hfc.Count + " arquivos foram adicionados na pasta de importação do servidor.";
                }
                else
                {
                    LblInformaUploadRealizado.Text = FuUploadArquivos.FileName + " foi adicionado na pasta de importação do servidor.";
                }

                LblInformaUploadRealizado.Visible = true;
            }
            else
            {
                // The folder does not exist on the server, so nothing is saved.
                LblInforma.Text = "Caminho para Upload inválido no servidor.";
                LblInforma.Visible = true;
                LblInformaUploadRealizado.Visible = false;
            }
        }
        else
        {
            LblInforma.Text = "Nenhuma arquivo foi adicionado para a realização do upload.";
            LblInforma.Visible = true;
            LblPularLinha.Visible = true;
            LblInformaUploadRealizado.Visible = false;
        }
    }

    /// <summary>
    /// Método que importa as emissões que estão no caminho cadastrado no sistema.
    /// </summary>
    protected void BtImportar_Click(object sender, EventArgs e)
    {
        // Both the notification body and the start time are reset for this run. The final body is
        // built by concatenation in this order: per-insurer summary, then the report link, then
        // the header prepended.
        _body_email = "";
        HoraInicio = System.DateTime.Now;

        /* Especificamente aqui foi declarado uma nova instância de CDAO pois existiu um erro pontual no loop da importação
         * e a conexão seguia injetada de uma forma que impossibilita a continuidade do código e de queries que emitem o erro:
         * CDaoException - "No current record".
         * 
         * Tal incidente não pode ser replicado utilizando o caminho feliz aqui então estou documentando informalmente a altertação pela instabilidade
         * que resultou na criação de uma nova conexão.
         */
        string conexao_auxiliar;
        CDAO cd = new CDAO();
        conexao_auxiliar = cd.Conexao().ConnectionString;
        // This insurer object is built on the separate connection string above. It supplies the
        // extra cloud folders and the name used in the messages.
        CSeguradora seguradora = CSeguradora.instanciarSeguradora(conexao_auxiliar, LblCodigoSeguradora.Text,
            CWinbonus.getCaminhoAplicacaoWINBONUS());

        // Measures the elapsed processing time reported in the final notification. This is
        // separate from the HoraInicio/HoraFim clock times.
        Stopwatch stopwatch = new Stopwatch();
        stopwatch.Start();

        limparFeedbacks();

        // Read again because fields do not survive the postback.
        ehCloudMELDAREL = Convert.ToBoolean(Session[Constantes.CWB.SESSION_KEY_EHCLOUDLDA]);        
        CEdiweb edw = new CEdiweb(Application["CS"].ToString());
        string CaminhoImpEdiweb = "";

        // In cloud mode the main folder comes from the insurer code mapping. EDI clients get a
        // second folder built from the EDI base path plus the insurer's subfolder; other clients
        // reuse the main folder.
        if (ehCloudMELDAREL.Equals(true) || ehCloudMELDAREL.Equals("True"))
        {
            CaminhoImp = cTelveTro.protegerSqlInjection(caminhoImportacaoCloud(), "");
            if (edw.ehClienteEdiweb())
            {
                CaminhoImpEdiweb = cTelveTro.protegerSqlInjection(CEdiweb.consultaPathEDIWEB(LblCodigoSeguradora.Text) +
                                                       CEdiweb.consultaSubPastaEDIWEBporSeguradora(LblCodigoSeguradora.Text),"");
            }
            else
            {
                CaminhoImpEdiweb = CaminhoImp;
            }
            
        }
        else
        {
            // In server mode the main folder and the EDI folder are both the path in TxtCaminho.
            CaminhoImp = cTelveTro.protegerSqlInjection(TxtCaminho.Text, "");
            CaminhoImpEdiweb = CaminhoImp;
        }

        string[] Files = new string[] { };
        string[] FilesEdiweb = new string[] { };

        // CaminhoImp must name an existing folder. Directory.GetFiles throws for an empty or
        // missing path, and nothing in this handler catches that.
        Files = System.IO.Directory.GetFiles(CaminhoImp);

        // The EDI folder is listed only when it differs from the main folder, is not empty and
        // exists. This avoids counting the same files twice.
        if (CaminhoImpEdiweb != CaminhoImp && CaminhoImpEdiweb != "" && System.IO.Directory.Exists(CaminhoImpEdiweb))
        {
            FilesEdiweb = System.IO.Directory.GetFiles(CaminhoImpEdiweb);
        }

        List<string> FilesEdiwebCloudMELDAREL = new List<string>();
        string[] FilesEmissaoCloudMELDAREL = new string[] { };
        
        if (ehCloudMELDAREL.Equals(true) || ehCloudMELDAREL.Equals("True"))
        {
            if (edw.ehClienteEdiweb())
            {
                // Extra EDI folders held by the insurer object are added, skipping empty entries
                // and folders already covered by CaminhoImp or CaminhoImpEdiweb.
                foreach (string path_edw in seguradora.PathImportacaoEDIWEB_CloudMeldarel_Nuvem)
                {
                    if (path_edw != CaminhoImp && path_edw != CaminhoImpEdiweb && path_edw != "")
                    {
                        if (System.IO.Directory.Exists(path_edw))
                        {
                            string[] ArquivosDentroDirCloudMELDAREL = System.IO.Directory.GetFiles(path_edw);

                            foreach (string arquivo in ArquivosDentroDirCloudMELDAREL)
                            {
                                FilesEdiwebCloudMELDAREL.Add(arquivo);
                            }
                        }
                        
                    }
                }  
            }

            // The insurer's own cloud emission folder is listed only when it is set and exists.
            if (seguradora.PathImportacaoEmissao_CloudMELDAREL_Nuvem != "")
            {
                if(System.IO.Directory.Exists(seguradora.PathImportacaoEmissao_CloudMELDAREL_Nuvem))
                {
                    FilesEmissaoCloudMELDAREL = System.IO.Directory.GetFiles(seguradora.PathImportacaoEmissao_CloudMELDAREL_Nuvem);
                }
            }             
        }

        // These four lists serve only this emptiness check. The importers below receive path_files
        // (which equals CaminhoImp) and a per-insurer EDI constant, not these lists.
        if (Files.Length == 0 && FilesEdiweb.Length == 0 && FilesEdiwebCloudMELDAREL.Count == 0 && FilesEmissaoCloudMELDAREL.Length == 0)
        {
            LblInforma.Text = "Não existe(m) arquivo(s) no diretório de importação no servidor.";
            LblInforma.Visible = true;
            return;
        }

        try
        {
            // Start notification naming the insurer, the time and the user. Any failure while
            // sending is ignored so that the import still runs.
            cTelveTro.notificarDBA(conexao_auxiliar, Constantes.CWB.APPLICATIONNAME_JALLEVIO + " - Importação manual de emissão iniciada",
                "<br>Iniciada importação manual da seguradora " + seguradora.getFantasia() + " às " + DateTime.Now.ToString(Constantes.CWB.horaMinuto)
                + "<br>Usuário: " + Session["unome"].ToString().ToUpper(),
                "suporte@empresa.example", _url_dominio_corretora, "desenvolvimento@empresa.example", Constantes.CWB.VPATH_WINBONUS, cTelveTro.Aplicativo.Integracoes, this.ehCloudMELDAREL, false, "", null, false, "", true);
        }
        catch
        {

        }
        
        //Aqui realiza o upload, pois também é feita a importação.
        {
            // Posted files are saved into the import folder here as well, so one click can both
            // upload and import.
            string path_files = CaminhoImp;

            HttpFileCollection hfc = Request.Files;
            for (int i = 0; i < hfc.Count; i++)
            {
                HttpPostedFile hpf = hfc[i];
                if (hpf.ContentLength > 0)
                {
                    string file_name = cTelveTro.protegerSqlInjection(Path.GetFileName(hpf.FileName), "xml; txt");
                    // Unlike BtUpload_Click, a failed save here is not caught and ends the
                    // handler.
                    hpf.SaveAs(CaminhoImp + file_name);
                }
            }

            LblInforma.Visible = false;
            LblPularLinha.Visible = false;
            LkVisualizarRelatorio.Visible = false;



            // A second connection, taken from a new CDAO, is used only by the importer
            // constructors and the final notification.
            CDAO conn = new CDAO();
            CControles controle = new CControles(System.Web.HttpContext.Current.Application["CS"].ToString());
            string u_nome = Session["unome"].ToString();
            String pathWinbonus = CWinbonus.getCaminhoAplicacaoWINBONUS();
            String nomeConexao = conn.Conexao().ConnectionString;
            string r_social_corretora = "CORRETORA IMPORTAÇÃO DE APÓLICES";
            string versao = controle.getVersaoReleaseJalleVio();

            // Key under which each branch stores its error report in the session.
            // LkVisualizarRelatorio_Click later reaches the same entry through the value saved in
            // ViewState.
            Nome_Session_Rel = Constantes.CWB.NOME_SESSION_REL_JALLEVIO + Identificador_Session;

            this.ViewState["Identificador_Session"] = Identificador_Session;

            // Loads the insurer data before the branches read Fantasia and before the messages
            // read getFantasia().
            seguradora.consultar();

            #region Seguradora

            /*** ALLIANZ ***/
            if (LblCodigoSeguradora.Text == Constantes.CWB.imp_SEG_COD_SUSEP_ALLIANZ)
            {

                try
                {
                    // Arguments are passed by position: connection, insurer object, a flag, file
                    // masks, a PDF mask, further flags, the premium mode (Comissao here) and the
                    // user name.
                    ImportacaoEmissaoAllianz imp = new ImportacaoEmissaoAllianz(nomeConexao, seguradora,
                                                                false,
                                                                Constantes.CWB.vMASCARA_ARQ_IMP_APO_ALLIANZ, "", "", "",
                                                                false, Constantes.CWB.vMASCARA_ARQ_APO_DIGITAL_FORMATO_PDF, false, false, false, ImportacaoEmissao.ImportacaoEmissao.Premio.Comissao, u_nome);
                    // In cloud mode the importer also receives the cloud alias URL taken from
                    // Application, and the same alias is kept for the notification and the report
                    // link.
                    imp.EhCloudMELDAREL = this.ehCloudMELDAREL;

                    if (imp.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        imp.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    // Importar reads from path_files and from the EDI path constant for this
                    // insurer. Any exception from construction or import reaches the outer catch
                    // and shows the generic failure message.
                    imp.Importar(path_files, Constantes.CWB.vPATH_EDIWEB_RALTATEC);
                    
                    try
                    {
                        // The number of rows in the dtErros table becomes erros, and any row at
                        // all counts as a failed import for reporting.
                        erros = imp.DsDataset.Tables["dtErros"].Rows.Count;
                        if (imp.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            // Two report documents are built. rd is exported to PDF later, and the
                            // session copy is the one opened by LkVisualizarRelatorio_Click.
                            rd = imp.visualizarRelatorioErros(controle.getVersaoReleaseJalleVio(), _r_social_corretora, CWinbonus.getCaminhoAplicacaoWINBONUS(), "");

                            this.Session[Nome_Session_Rel] = imp.visualizarRelatorioErros(/*Versao*/versao, /*r_social_corretora*/r_social_corretora, /*PathWinbonus*/pathWinbonus, "");
                            LkVisualizarRelatorio.Visible = true;
                        }
                        // The summary returned here starts _body_email. If anything in this block
                        // throws first, _body_email stays empty and only the report-view message
                        // is shown.
                        _body_email = feedBackUsuarioEmissoesImportadas(imp.QtdEmissoesLidas, imp.QtdEmissoesImportadas,
                                                       imp.QtdEmissoesNaoImportadas, imp.QtdEmissoesJaExiste, imp, imp.ArquivosHoje);
                    }
                    catch
                    {
                        // This catch covers only reading the results and building the report. The
                        // import itself has already run at this point.
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch
                {
                    erroNaImportacao();
                }
            }

            /*** TOKIO MARINE ***/
            else if (LblCodigoSeguradora.Text == Constantes.CWB.imp_SEG_COD_SUSEP_TOKIOMARINE)
            {
                try
                {
                    
                    // Same steps as the branch above. This one passes a PDF mask constant whose
                    // name says it forces the EDI route.
                    ImportacaoEmissaoTokio imp = new ImportacaoEmissaoTokio(nomeConexao, seguradora,false,
                                                                Constantes.CWB.vMASCARA_ARQ_IMP_APO_TOKIO, "", "", "",
                                                                false, Constantes.CWB.vMASCARA_FAKE_ARQ_INEXISTENTE_APO_DIGITAL_FORMATO_PDF__FORCANDO_IMPORTACAO_EDIWEB, false, false, false, ImportacaoEmissao.ImportacaoEmissao.Premio.Comissao, u_nome);
                    imp.EhCloudMELDAREL = this.ehCloudMELDAREL;

                    if (imp.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        imp.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    imp.Importar(path_files,Constantes.CWB.vPATH_EDIWEB_TOKIO_MARINE_SEGUROS);

                    try
                    {
                        erros = imp.DsDataset.Tables["dtErros"].Rows.Count;
                        if (imp.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = imp.visualizarRelatorioErros(controle.getVersaoReleaseJalleVio(), _r_social_corretora, CWinbonus.getCaminhoAplicacaoWINBONUS(), "");

                            this.Session[Nome_Session_Rel] = imp.visualizarRelatorioErros(/*Versao*/versao, /*r_social_corretora*/r_social_corretora, /*PathWinbonus*/pathWinbonus, "");
                            LkVisualizarRelatorio.Visible = true;
                        }
                        _body_email = feedBackUsuarioEmissoesImportadas(imp.QtdEmissoesLidas, imp.QtdEmissoesImportadas,
                           imp.QtdEmissoesNaoImportadas, imp.QtdEmissoesJaExiste, imp, imp.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch
                {
                    erroNaImportacao();
                }
            }

            /*** AZUL ***/
            else if (LblCodigoSeguradora.Text == Constantes.CWB.imp_SEG_COD_SUSEP_AZUL)
            {
                try
                {
                    // This branch passes true as the third argument and gives the two-digit
                    // current year and the two-digit previous year as extra mask arguments.
                    ImportacaoEmissaoAzul imp = new ImportacaoEmissaoAzul(nomeConexao, seguradora,
                                                                true,
                                                                Constantes.CWB.vMASCARA_ARQ_IMP_APO_AZUL, DateTime.Now.ToString("yy"), DateTime.Now.AddYears(-1).ToString("yy"), "",
                                                                false, Constantes.CWB.vMASCARA_FAKE_ARQ_INEXISTENTE_APO_DIGITAL_FORMATO_PDF__FORCANDO_IMPORTACAO_EDIWEB, false, false, false, ImportacaoEmissao.ImportacaoEmissao.Premio.Comissao, u_nome);
                    imp.EhCloudMELDAREL = this.ehCloudMELDAREL;

                    if (imp.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        imp.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    // Same result handling as the other branches. Only the importer class and the
                    // EDI path constant differ.
                    imp.Importar(path_files, Constantes.CWB.vPATH_EDIWEB_AZUL_SEGUROS);

                    try
                    {
                        erros = imp.DsDataset.Tables["dtErros"].Rows.Count;
                        if (imp.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = imp.visualizarRelatorioErros(controle.getVersaoReleaseJalleVio(), _r_social_corretora, CWinbonus.getCaminhoAplicacaoWINBONUS(), "");

                            this.Session[Nome_Session_Rel] = imp.visualizarRelatorioErros(/*Versao*/versao, /*r_social_corretora*/r_social_corretora, /*PathWinbonus*/pathWinbonus, "");
                            LkVisualizarRelatorio.Visible = true;
                        }
                        _body_email = feedBackUsuarioEmissoesImportadas(imp.QtdEmissoesLidas, imp.QtdEmissoesImportadas,
                                                       imp.QtdEmissoesNaoImportadas, imp.QtdEmissoesJaExiste, imp, imp.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch
                {
                    erroNaImportacao();
                }
            }

            /*** HDI ***/
            else if (LblCodigoSeguradora.Text == Constantes.CWB.imp_SEG_COD_SUSEP_HDI)
            {

                try
                {
                    // Same argument layout as the first branch, with this insurer's own file mask
                    // and EDI path constant.
                    ImportacaoEmissaoHDI imp = new ImportacaoEmissaoHDI(nomeConexao, seguradora,
                                                                false,
                                                                Constantes.CWB.vMASCARA_ARQ_IMP_APO_HDI, "", "", "",
                                                                false, Constantes.CWB.vMASCARA_ARQ_APO_DIGITAL_FORMATO_PDF, false, false, false, ImportacaoEmissao.ImportacaoEmissao.Premio.Comissao, u_nome);
                    imp.EhCloudMELDAREL = this.ehCloudMELDAREL;

                    if (imp.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        imp.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    imp.Importar(path_files, Constantes.CWB.vPATH_EDIWEB_HDI_SEGUROS);

                    try
                    {
                        erros = imp.DsDataset.Tables["dtErros"].Rows.Count;
                        if (imp.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = imp.visualizarRelatorioErros(controle.getVersaoReleaseJalleVio(), _r_social_corretora, CWinbonus.getCaminhoAplicacaoWINBONUS(), "");

                            this.Session[Nome_Session_Rel] = imp.visualizarRelatorioErros(/*Versao*/versao, /*r_social_corretora*/r_social_corretora, /*PathWinbonus*/pathWinbonus, "");
                            LkVisualizarRelatorio.Visible = true;
                        }
                        _body_email = feedBackUsuarioEmissoesImportadas(imp.QtdEmissoesLidas, imp.QtdEmissoesImportadas,
                                                       imp.QtdEmissoesNaoImportadas, imp.QtdEmissoesJaExiste, imp, imp.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch
                {
                    erroNaImportacao();
                }
            }

            /*** LIBERTY ***/
            else if (LblCodigoSeguradora.Text == Constantes.CWB.imp_SEG_COD_SUSEP_LIBERTY)
            {

                try
                {
                    // Here the premium mode is Premio.Liquido instead of Comissao, and the mask
                    // constant covers both proposals and policies.
                    ImportacaoEmissaoLiberty imp = new ImportacaoEmissaoLiberty(nomeConexao, seguradora,
                                                                false,
                                                                Constantes.CWB.vMASCARA_ARQ_IMP_PROPeAPO_LIBERTY, "", "", "",
                                                                false, Constantes.CWB.vMASCARA_ARQ_APO_DIGITAL_FORMATO_PDF, false, false, false, ImportacaoEmissao.ImportacaoEmissao.Premio.Liquido, u_nome);
                    imp.EhCloudMELDAREL = this.ehCloudMELDAREL;

                    if (imp.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        imp.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    imp.Importar(path_files, Constantes.CWB.vPATH_EDIWEB_LIBERTY_SEGUROS);

                    try
                    {
                        erros = imp.DsDataset.Tables["dtErros"].Rows.Count;
                        if (imp.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = imp.visualizarRelatorioErros(controle.getVersaoReleaseJalleVio(), _r_social_corretora, CWinbonus.getCaminhoAplicacaoWINBONUS(), "");

                            this.Session[Nome_Session_Rel] = imp.visualizarRelatorioErros(/*Versao*/versao, /*r_social_corretora*/r_social_corretora, /*PathWinbonus*/pathWinbonus, "");
                            LkVisualizarRelatorio.Visible = true;
                        }
                        
                        _body_email = feedBackUsuarioEmissoesImportadas(imp.QtdEmissoesLidas, imp.QtdEmissoesImportadas,
                                                    imp.QtdEmissoesNaoImportadas, imp.QtdEmissoesJaExiste, imp, imp.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch
                {
                    erroNaImportacao();
                }
            }

            /*** SULAMERICA SEGUROS ***/
            else if (LblCodigoSeguradora.Text == Constantes.CWB.imp_SEG_COD_SUSEP_SULAMERICA)
            {

                try
                {
                    // Also uses Premio.Liquido, together with the PDF mask constant that forces
                    // the EDI route.
                    ImportacaoEmissaoSulAmerica imp = new ImportacaoEmissaoSulAmerica(nomeConexao, seguradora,
                                                                false,
                                                                Constantes.CWB.vMASCARA_ARQ_IMP_APO_SULAMERICA, "", "", "",
                                                                false, Constantes.CWB.vMASCARA_FAKE_ARQ_INEXISTENTE_APO_DIGITAL_FORMATO_PDF__FORCANDO_IMPORTACAO_EDIWEB, false, false, false, ImportacaoEmissao.ImportacaoEmissao.Premio.Liquido, u_nome);
                    imp.EhCloudMELDAREL = this.ehCloudMELDAREL;

                    if (imp.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        imp.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    imp.Importar(path_files,Constantes.CWB.vPATH_EDIWEB_SUL_AMERICA_SEGUROS);

                    try
                    {
                        erros = imp.DsDataset.Tables["dtErros"].Rows.Count;
                        if (imp.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = imp.visualizarRelatorioErros(controle.getVersaoReleaseJalleVio(), _r_social_corretora, CWinbonus.getCaminhoAplicacaoWINBONUS(), "");

                            this.Session[Nome_Session_Rel] = imp.visualizarRelatorioErros(/*Versao*/versao, /*r_social_corretora*/r_social_corretora, /*PathWinbonus*/pathWinbonus, "");
                            LkVisualizarRelatorio.Visible = true;
                        }
                        _body_email = feedBackUsuarioEmissoesImportadas(imp.QtdEmissoesLidas, imp.QtdEmissoesImportadas,
                                                       imp.QtdEmissoesNaoImportadas, imp.QtdEmissoesJaExiste, imp, imp.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch
                {
                    erroNaImportacao();
                }
            }

            /*** VELBEREL ***/
            else if (LblCodigoSeguradora.Text == Constantes.CWB.imp_SEG_COD_SUSEP_VELBEREL)
            {
                try
                {
                    // Uses "*.*" as the mask and passes three extension constants. The importer
                    // presumably separates the files itself, and the third argument is true.
                    ImportacaoEmissaoPorto imp = new ImportacaoEmissaoPorto(nomeConexao, seguradora,
                                                                true,
                                                                "*.*", Constantes.CWB.vEXTENSAO_ARQ_IMP_EMI_PORTO, Constantes.CWB.vEXTENSAO_ARQ_IMP_EMI_PORTO_NOVA, Constantes.CWB.vEXTENSAO_ARQ_IMP_EMI_ITAU_VIA_PORTO,
                                                                false, Constantes.CWB.vMASCARA_ARQ_APO_DIGITAL_FORMATO_PDF, false, false, false, ImportacaoEmissao.ImportacaoEmissao.Premio.Comissao, u_nome);
                    imp.EhCloudMELDAREL = this.ehCloudMELDAREL;

                    if (imp.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        imp.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    imp.Importar(path_files, Constantes.CWB.vPATH_EDIWEB_VELBEREL);
                    
                    try
                    {
                        erros = imp.DsDataset.Tables["dtErros"].Rows.Count;
                        if (imp.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = imp.visualizarRelatorioErros(controle.getVersaoReleaseJalleVio(), _r_social_corretora, CWinbonus.getCaminhoAplicacaoWINBONUS(), "");

                            this.Session[Nome_Session_Rel] = imp.visualizarRelatorioErros(/*Versao*/versao, /*r_social_corretora*/r_social_corretora, /*PathWinbonus*/pathWinbonus, "");
                            LkVisualizarRelatorio.Visible = true;
                        }
                        _body_email = feedBackUsuarioEmissoesImportadas(imp.QtdEmissoesLidas, imp.QtdEmissoesImportadas,
                                                       imp.QtdEmissoesNaoImportadas, imp.QtdEmissoesJaExiste, imp, imp.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch
                {
                    erroNaImportacao();
                }
            }


            /*** MAPFRE ***/
            else if (LblCodigoSeguradora.Text == Constantes.CWB.imp_SEG_COD_SUSEP_MAPFRE)
            {
                try
                {
                    // Receives the same "*.*" mask and the same three extension constants as the
                    // branch above, but through its own importer class and EDI path.
                    ImportacaoEmissaoMapfre imp = new ImportacaoEmissaoMapfre(nomeConexao, seguradora,
                                                                true,
                                                                "*.*", Constantes.CWB.vEXTENSAO_ARQ_IMP_EMI_PORTO, Constantes.CWB.vEXTENSAO_ARQ_IMP_EMI_PORTO_NOVA, Constantes.CWB.vEXTENSAO_ARQ_IMP_EMI_ITAU_VIA_PORTO,
                                                                false, Constantes.CWB.vMASCARA_ARQ_APO_DIGITAL_FORMATO_PDF, false, false, false, ImportacaoEmissao.ImportacaoEmissao.Premio.Comissao, u_nome);
                    imp.EhCloudMELDAREL = this.ehCloudMELDAREL;

                    if (imp.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        imp.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    imp.Importar(path_files, Constantes.CWB.vPATH_EDIWEB_MAPFRE_SEGUROS);

                    try
                    {
                        erros = imp.DsDataset.Tables["dtErros"].Rows.Count;
                        if (imp.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = imp.visualizarRelatorioErros(controle.getVersaoReleaseJalleVio(), _r_social_corretora, CWinbonus.getCaminhoAplicacaoWINBONUS(), "");

                            this.Session[Nome_Session_Rel] = imp.visualizarRelatorioErros(/*Versao*/versao, /*r_social_corretora*/r_social_corretora, /*PathWinbonus*/pathWinbonus, "");
                            LkVisualizarRelatorio.Visible = true;
                        }
                        _body_email = feedBackUsuarioEmissoesImportadas(imp.QtdEmissoesLidas, imp.QtdEmissoesImportadas,
                                                       imp.QtdEmissoesNaoImportadas, imp.QtdEmissoesJaExiste, imp, imp.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch
                {
                    erroNaImportacao();
                }
            }

            /*** ALVAVIK  ***/
            else if (LblCodigoSeguradora.Text == Constantes.CWB.imp_SEG_COD_SUSEP_ALVAVIK)
            {

                try
                {
                    // Uses Premio.Liquido and the EDI-forcing PDF mask, with a combined proposal
                    // and policy mask.
                    ImportacaoEmissaoAlvavik imp = new ImportacaoEmissaoAlvavik(nomeConexao, seguradora,
                                                                false,
                                                                Constantes.CWB.vMASCARA_ARQ_IMP_PROPeAPO_ALVAVIK, "", "", "",
                                                                false, Constantes.CWB.vMASCARA_FAKE_ARQ_INEXISTENTE_APO_DIGITAL_FORMATO_PDF__FORCANDO_IMPORTACAO_EDIWEB, false, false, false, ImportacaoEmissao.ImportacaoEmissao.Premio.Liquido, u_nome);
                    imp.EhCloudMELDAREL = this.ehCloudMELDAREL;

                    if (imp.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        imp.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    imp.Importar(path_files, Constantes.CWB.vPATH_EDIWEB_ALVAVIK_SEGUROS);

                    try
                    {
                        erros = imp.DsDataset.Tables["dtErros"].Rows.Count;
                        if (imp.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = imp.visualizarRelatorioErros(controle.getVersaoReleaseJalleVio(), _r_social_corretora, CWinbonus.getCaminhoAplicacaoWINBONUS(), "");

                            this.Session[Nome_Session_Rel] = imp.visualizarRelatorioErros(/*Versao*/versao, /*r_social_corretora*/r_social_corretora, /*PathWinbonus*/pathWinbonus, "");
                            LkVisualizarRelatorio.Visible = true;
                        }
                        _body_email = feedBackUsuarioEmissoesImportadas(imp.QtdEmissoesLidas, imp.QtdEmissoesImportadas,
                                                       imp.QtdEmissoesNaoImportadas, imp.QtdEmissoesJaExiste, imp, imp.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch
                {
                    erroNaImportacao();
                }
            }
            /*** BRADESCO ***/
            else
            {
                // The final else handles every code not matched by the comparisons above. Its
                // constructor takes three extra trailing arguments, the last being a second file
                // mask.
                try
                {
                    ImportacaoEmissaoBradesco imp = new ImportacaoEmissaoBradesco(nomeConexao, seguradora,
                                                                false,
                                                                Constantes.CWB.vMASCARA_ARQ_IMP_APO_BRADESCO, "", "", "",
                                                                false, Constantes.CWB.vMASCARA_ARQ_APO_DIGITAL_FORMATO_PDF, false, false, false, ImportacaoEmissao.ImportacaoEmissao.Premio.Comissao, u_nome, "", "", Constantes.CWB.vMASCARA_ARQ_IMP_APO_BRADESCO_2);
                    imp.EhCloudMELDAREL = this.ehCloudMELDAREL;

                    if (imp.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        imp.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    imp.Importar(path_files, Constantes.CWB.vPATH_EDIWEB_BRADESCO_SEGUROS);

                    try
                    {
                        erros = imp.DsDataset.Tables["dtErros"].Rows.Count;
                        if (imp.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = imp.visualizarRelatorioErros(controle.getVersaoReleaseJalleVio(), _r_social_corretora, CWinbonus.getCaminhoAplicacaoWINBONUS(), "");

                            this.Session[Nome_Session_Rel] = imp.visualizarRelatorioErros(/*Versao*/versao, /*r_social_corretora*/r_social_corretora, /*PathWinbonus*/pathWinbonus, "");
                            LkVisualizarRelatorio.Visible = true;
                        }
                        _body_email = feedBackUsuarioEmissoesImportadas(imp.QtdEmissoesLidas, imp.QtdEmissoesImportadas,
                                                       imp.QtdEmissoesNaoImportadas, imp.QtdEmissoesJaExiste, imp, imp.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch
                {
                    erroNaImportacao();
                }
            }
            #endregion

            // This CControles instance uses the separate connection string only to look up the
            // notification recipient.
            CControles c = new CControles(conexao_auxiliar);
            HoraFim = System.DateTime.Now;
            nomeConexao = conn.Conexao().ConnectionString;

            // Recipient fallback, used only when getEmailDBA throws. It falls back to the
            // logged-in user's session e-mail, and if that is blank, to the system address with an
            // empty sender.
            string e_mail_dba = "";
            string de = Constantes.CWB.EMAIL_WINBONUS;
            try
            {
                e_mail_dba = c.getEmailDBA();
            }
            catch
            {
                if (e_mail_dba == null || e_mail_dba.Trim() == "")
                {
                    e_mail_dba = Session["e_mail"].ToString();
                    if (e_mail_dba.Trim() == "")
                    {
                        e_mail_dba = Constantes.CWB.EMAIL_WINBONUS;
                        de = "";
                    }
                }
            }

            // The PDF is saved only when the branch reported errors. salvarRelatorioDeErros must
            // run before the header below is prepended, because it appends the report link to
            // _body_email.
            if (erros > 0)
            {
                salvarRelatorioDeErros(rd,seguradora.getFantasia());
                
            }
            // Prepends a header with the date, the insurer, the start and end times and the
            // elapsed time. Elapsed seconds are rounded first; for example, 125.6 seconds becomes
            // 126 before conversion.
            _body_email = "<br><div align='center'><b>Importação de Emissão executada em " + System.DateTime.Now.ToString("dd/MM/yyyy")
                   + "</b></div><br><br>Seguradora: " + seguradora.getFantasia() + "<br>"
                   + "<font color=\"blue\"> Início da Importaçãö: " + HoraInicio.ToString("HH:mm:ss") + "<br>"
                   + "Término da Importaçãö: " + HoraFim.ToString("HH:mm:ss") + "<br>"
                   + "Tempo de Processamento: " + cTelveTro.converterTotalDeSegundosEmHoraMinutoSegundos(Math.Round(stopwatch.Elapsed.TotalSeconds)) + " </font> <br>"
                   + _body_email;

            try
            {
                // Final notification with the full body and any PDF attachments. Sending failures
                // are ignored.
                cTelveTro.notificarDBA(nomeConexao, Constantes.CWB.APPLICATIONNAME_JALLEVIO + " - Importação manual de emissão finalizada", this._body_email, e_mail_dba, _url_dominio_corretora, de,Constantes.CWB.VPATH_WINBONUS, cTelveTro.Aplicativo.Integracoes, this.ehCloudMELDAREL, false, "", ArquivosPDFs, false, "", true);
            }
            catch
            {

            }
        }
    }

    /// <summary>
    /// Exports rd as a PDF into a per-run error folder and appends a link to it in _body_email.
    /// Outside cloud mode it also queues the PDF as an attachment. Any failure is rethrown with
    /// only the original message and ends BtImportar_Click.
    /// </summary>
    private void salvarRelatorioDeErros(ReportDocument rd,string fantasia)
    {
        try
        {
            // Relative path for the error folder. It is reused below to build the link, so both
            // point at the same place.
            string path_erro = Constantes.CWB.vPATH_WEB_EMI_AUTO + Constantes.CWB.vPATH_WEB_EMI_AUTO_ERRO + _nome_pasta_erro;
            string dir = cTelveTro.getCaminhoJALLEVIO(false) + path_erro;
            CArquivoValidadorCloudMELDAREL validarNuvem = new CArquivoValidadorCloudMELDAREL();
            // The per-run folder is created when missing, so the export never writes into a
            // missing directory.
            if (!Directory.Exists(dir)) Directory.CreateDirectory(dir);

            // Characters not allowed in Windows file names, plus a typographic quote and then
            // spaces, become underscores. For example, "A B/C" becomes "A_B_C", giving
            // "Erro_A_B_C_EMI.pdf".
            fantasia = fantasia.Replace('\\', '_').Replace('/', '_').Replace('|', '_').Replace('<', '_').Replace('>', '_').Replace('*', '_').Replace(':', '_').Replace('"', '_').Replace('“', '_');
            fantasia = fantasia.Replace(' ', '_');

            string nome = "Erro_" + fantasia + "_EMI.pdf";
            //Salva o relatório em PDF
            rd.ExportToDisk(ExportFormatType.PortableDocFormat, dir + nome);
            
            string href = "";
            // Every slash or backslash in the relative path is replaced with "%2F" before the file
            // name is appended.
            href = path_erro.Replace("\\", "%2F").Replace("/", "%2F");
            if (ehCloudMELDAREL == false)
            {
                href = "http://" + this.Request.Url.Host
                           + (this.Request.Url.IsDefaultPort ? "" : ":" + this.Request.Url.Port)
                           + "/jallevio/"
                       + href + nome;
                //Acrescenta o anexo na lista.
                AcrescentarAnexoListaPDF(nome, dir);
            }
            else
            {
                // Cloud-mode link built from the alias in _url_dominio_corretora. If no cloud
                // branch set the alias, the host part starts with ".clientes.example". No
                // attachment is queued in this mode.
                href = "http://" + _url_dominio_corretora + ".clientes.example/" + href + nome; 
            }
            _body_email += "Relatório de Erros: <a href=\"" + href + "\">Clique Aqui</a><br><br>";
        }
        catch (Exception ex)
        {
            throw new System.Exception(ex.Message);
        }
    }

    /// <summary>
    /// Método que acrescenta os anexos na lista que será enviada por e-mail.
    /// </summary>
    /// <param name="nome"></param>
    /// <param name="diretorio"></param>
    private void AcrescentarAnexoListaPDF(string nome,string diretorio)
    {
        // The directory is assumed to end with a separator. _nome_pasta_erro ends with "//" so the
        // file name can be appended directly.
        string anexo = diretorio + nome;
        ArquivosPDFs.Add(anexo);
    }

    /// <summary>
    /// Monta o feedback em caso de sucesso durante a importação.
    /// </summary>
    /// <param name="emissoes_lidas"></param>
    /// <param name="emissoes_importadas"></param>
    /// <param name="emissoes_nao_importadas"></param>
    /// <param name="emissoes_ja_exite"></param>
    private string feedBackUsuarioEmissoesImportadas(int emissoes_lidas, int emissoes_importadas, int emissoes_nao_importadas,
                                                      int emissoes_ja_exite, ImportacaoEmissao.ImportacaoEmissao importacao_emissao, int arquivosHoje = 0)
    {
        // Writes the result to LblInformarSucessoImportacao and returns an HTML fragment for the
        // notification, framed by "<br>" at both ends.
        string body_email = "<br>";

        // With zero emissions read, the message names the folder instead of giving counts.
        if (emissoes_lidas == 0)
        {
            if (ehCloudMELDAREL == true)
            {
                // In cloud mode only the tail of PathArq from vPATH_IMP_SEGURADORAS onward is
                // shown. PathArq must contain that text; if it does not, Substring throws, and the
                // caller's catch shows the report message.
                LblInformarSucessoImportacao.Text = "Não existem emissões a serem lidas nos arquivos em <br>..\\" + importacao_emissao.PathArq.Substring(importacao_emissao.PathArq.IndexOf(Constantes.CWB.vPATH_IMP_SEGURADORAS),importacao_emissao.PathArq.Length - importacao_emissao.PathArq.IndexOf(Constantes.CWB.vPATH_IMP_SEGURADORAS)) + ".";
            }
            else
            {
                LblInformarSucessoImportacao.Text = "Não existem emissões a serem lidas nos arquivos em <br>" + importacao_emissao.PathArq + ".";
            }
            body_email += LblInformarSucessoImportacao.Text;
            LblInformarSucessoImportacao.Visible = true;
        }
        else
        {
            // The page message puts one count on each line using "<br>". The notification version
            // below puts all counts on one line, separated by "&nbsp;" spaces.
            LblInformarSucessoImportacao.Text = "Importação concluída com sucesso!<br>Arquivos da data: " + arquivosHoje +
                                        "<br>Lidas: " + emissoes_lidas + "<br>Importadas: " + emissoes_importadas + "<br>Não Importadas: " + emissoes_nao_importadas +
                                        "<br>Já Existem: " + emissoes_ja_exite;
            LblInformarSucessoImportacao.Visible = true;
            body_email += "Arquivos da data: " + arquivosHoje + "&nbsp;&nbsp;&nbsp;" + "Lidas: " + emissoes_lidas + "&nbsp;&nbsp;&nbsp;" +
                          "Importadas: " + emissoes_importadas + "&nbsp;&nbsp;&nbsp;" + "Não Importadas: " + emissoes_nao_importadas + "&nbsp;&nbsp;&nbsp;" +
                          "Já Existem: " + emissoes_ja_exite + "&nbsp;&nbsp;&nbsp;";
        }
        
        return body_email + "<br>";
    }

    private void erroNaoFoiPossivelVisualizarRelatorio(string fantasia_seguradora)
    {
        // Shown when the import ran but its results or error report could not be read.
        LblInforma.Text = "Não foi possível visualizar o relatório de avisos/erros da importação de Emissão da seguradora " + fantasia_seguradora + ".";
        LblInforma.Visible = true;
        LblPularLinha.Visible = true;
    }

    private void erroNaImportacao()
    {
        // Shown when building the importer or running Importar threw.
        LblInforma.Text = "Não foi possível continuar, ocorreu um erro no arquivo de Importacão. Contate o Administrador do Sistema.";
        LblInforma.Visible = true;
        LblPularLinha.Visible = true;
    }

    /// <summary>
    /// Método que Exbibe o relatório de erros em ASPX
    /// </summary>
    protected void LkVisualizarRelatorio_Click(object sender, EventArgs e)
    {
        // Hides the link and opens the report page in a new window, passing as "num" the value
        // that Identificador_Session had when the import ran. ViewState must hold that value,
        // which it does only after BtImportar_Click has run on this page.
        LkVisualizarRelatorio.Visible = false;
        ScriptManager.RegisterStartupScript(Page, Page.GetType(), "",
                                   "window.open('" + Constantes.CWB.NOME_PAGINA_REL_JALLEVIO + "?num=" + this.ViewState["Identificador_Session"].ToString() + "' " +
                                   ",'Graph','height=100000,width=100000,top=0,left=0,screenX=0,screenY=0,status=yes,scrollbars=yes,toolbar=yes," +
                                   "resizable=yes,maximized=yes,menubar=yes,location=yes');", true);

    }    

    protected void informarErro(string erro)
    {
        // Shows the given text in the general message label with the spacing line.
        LblInforma.Text = erro;
        LblInforma.Visible = true;
        LblPularLinha.Visible = true;
    }

    /// <summary>
    /// Makes sure the cloud import folder pathWinbonus + const_caminho exists, creating it when
    /// missing. It shows a shortened path in TxtCaminhoCloud and keeps the full path in the
    /// Aux_Imp_Cloud hidden field.
    /// </summary>
    protected void ConfiguraCaminho(string const_caminho)
    {
        if (!Directory.Exists(pathWinbonus + const_caminho))
        {
            try
            {
                Directory.CreateDirectory(pathWinbonus + const_caminho);
                // The shown path drops the first 12 characters of the constant and puts "...\" in
                // front. The constant must therefore be longer than 12 characters, or Substring
                // throws.
                TxtCaminhoCloud.Text = @"...\" + const_caminho.Substring(12);
                Aux_Imp_Cloud.Value = pathWinbonus + const_caminho;
            }
            catch
            {
                // A folder that cannot be created disables the import instead of leaving a broken
                // path on screen.
                desabilitaImportacao("Não foi possível criar o diretório de importação do sevidor cloud. Entre em contato com a MELDAREL.");
            }
        }
        else
        {
            TxtCaminhoCloud.Text = @"...\" + const_caminho.Substring(12);
            Aux_Imp_Cloud.Value = pathWinbonus + const_caminho;
        }
    }

    /// <summary>
    /// Maps the insurer code to its cloud import folder under pathWinbonus. A code missing from the
    /// switch returns "", and callers then fail their Directory.Exists or GetFiles step.
    /// </summary>
    private string caminhoImportacaoCloud()
    {
        string const_caminho = null;
        switch (LabelCodigoSeguradora.Text)
        {
            case "5177": const_caminho = Constantes.CWB.vPATH_IMP_PROP_E_APOE_ALLIANZ; break;
            case "5355": const_caminho = Constantes.CWB.vPATH_IMP_PROP_E_APOE_AZUL; break;
            case "5444": const_caminho = Constantes.CWB.vPATH_IMP_PROP_E_APOE_BRADESCO; break;
            case "6572": const_caminho = Constantes.CWB.vPATH_IMP_PROP_E_APOE_HDI; break;
            case "5185": const_caminho = Constantes.CWB.vPATH_IMP_PROP_E_APOE_LIBERTY; break;
            case "6238": const_caminho = Constantes.CWB.vPATH_IMP_PROP_E_APOE_MAPFRE; break;
            case "5886": const_caminho = Constantes.CWB.vPATH_IMP_PROP_E_APOE_PORTO; break;
            case "5720": const_caminho = Constantes.CWB.vPATH_IMP_PROP_E_APOE_ALVAVIK; break;
            case "5118": const_caminho = Constantes.CWB.vPATH_IMP_PROP_E_APOE_SAS; break;
            case "5916": const_caminho = Constantes.CWB.vPATH_IMP_PROP_E_APOE_TOKIO; break;
        }
        return const_caminho == null ? "" : pathWinbonus + const_caminho;
    }

    /// <summary>
    /// Sets the path labels for the current mode. In cloud mode it shows the registered path and
    /// configures the insurer's cloud folder through the same code switch as
    /// caminhoImportacaoCloud.
    /// </summary>
    private void VerificaSeEhNuvem()
    {
        try
        {
            if (ehCloudMELDAREL.Equals(true) || ehCloudMELDAREL.Equals("True"))
            {
                CaminhoCloud.Visible = true;
                TxtCaminhoCloud.Visible = true;
                Caminho.Text = "Caminho Local: ";

                //Preencher o caminho
                vLblCodigoSeguradora_Text = cTelveTro.protegerSqlInjection(LabelCodigoSeguradora.Text, "");
                CSeguradora seg = new CSeguradora(Application["CS"].ToString(), vLblCodigoSeguradora_Text);
                seg.buscaCaminhoImportacaoEmissao();
                // In cloud mode the registered path is shown as stored, without the trailing
                // backslash that verificaSeExisteCaminhoCadastrado adds in server mode.
                TxtCaminho.Text = seg.CaminhoImportacaoEmissao;

                switch (LabelCodigoSeguradora.Text)
                {
                    case "5177": ConfiguraCaminho(Constantes.CWB.vPATH_IMP_PROP_E_APOE_ALLIANZ); break;
                    case "5355": ConfiguraCaminho(Constantes.CWB.vPATH_IMP_PROP_E_APOE_AZUL); break;
                    case "5444": ConfiguraCaminho(Constantes.CWB.vPATH_IMP_PROP_E_APOE_BRADESCO); break;
                    case "6572": ConfiguraCaminho(Constantes.CWB.vPATH_IMP_PROP_E_APOE_HDI); break;
                    case "5185": ConfiguraCaminho(Constantes.CWB.vPATH_IMP_PROP_E_APOE_LIBERTY); break;
                    case "6238": ConfiguraCaminho(Constantes.CWB.vPATH_IMP_PROP_E_APOE_MAPFRE); break;
                    case "5886": ConfiguraCaminho(Constantes.CWB.vPATH_IMP_PROP_E_APOE_PORTO); break;
                    case "5720": ConfiguraCaminho(Constantes.CWB.vPATH_IMP_PROP_E_APOE_ALVAVIK); break;
                    case "5118": ConfiguraCaminho(Constantes.CWB.vPATH_IMP_PROP_E_APOE_SAS); break;
                    case "5916": ConfiguraCaminho(Constantes.CWB.vPATH_IMP_PROP_E_APOE_TOKIO); break;
                }
                
                CEdiweb edw = new CEdiweb(this.Application["CS"].ToString());
                // Shows the insurer's EDI integration status text returned by CEdiweb.
                LblIntegracaoEdiweb.Text = edw.consultaStatusClienteEdiweb_PorSusepSeguradora(LabelCodigoSeguradora.Text);
            }
            else if (ehCloudMELDAREL.Equals(false) || ehCloudMELDAREL.Equals("False"))
            {
                // In server mode only the label changes, and TxtCaminho keeps the value set by
                // verificaSeExisteCaminhoCadastrado.
                Caminho.Text = "Caminho no Servidor:";
            }
            else if (ehCloudMELDAREL.Equals(null) || ehCloudMELDAREL.Equals(""))
            {
                desabilitaImportacao("Não foi possível checar se é Cloud MELDAREL, por favor, entre em contato com a MELDAREL.");
            }
        }
        catch
        {
            // Any exception while preparing the cloud fields disables the import with the same
            // message used in Page_Load.
            desabilitaImportacao("Não foi possível checar se é Cloud MELDAREL, por favor, entre em contato com a MELDAREL.");
        }
    }

    /// <summary>
    /// Hides and clears the upload, success and general messages and the report link. LblPularLinha
    /// is left as it is.
    /// </summary>
    private void limparFeedbacks()
    {
        LblInformaUploadRealizado.Text = "";
        LblInformaUploadRealizado.Visible = false;
        LblInformarSucessoImportacao.Text = "";
        LblInformarSucessoImportacao.Visible = false;
        LkVisualizarRelatorio.Visible = false;
        LblInforma.Text = "";
        LblInforma.Visible = false;
    }
} 
