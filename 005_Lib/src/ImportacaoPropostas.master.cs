/*
 * Drives a master page that imports insurer proposal files. On first load it checks that the
 * insurer code in LblCodigoSeguradora is registered, loads the default broker, branch and import
 * folder, and either validates the server folder or prepares a per-code cloud folder; any failed
 * check disables the import controls through desabilitaImportacao. BtImportar_Click resolves the
 * folder, confirms there are files, saves any posted uploads, picks one importer class by insurer
 * code and runs Importar_MULTICODIGO_EDIWEB. The importer's counters become an on-screen summary
 * and an HTML e-mail body built up in _body_email, and its error rows become a Crystal Reports
 * document that is kept in Session for the report link and exported to PDF. A new instance serves
 * each request, so fields hold state only within one postback, while ViewState, Session and
 * control state carry it between postbacks.
 */
using System;
using System.Collections.Generic;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Meldarel.Lib;
using System.IO;
using System.Diagnostics;
using System.Net.Mail;
using System.Data.SqlClient;
using ImportacaoProposta;


using System.Web.UI.HtmlControls;
using Meldarel.Lib.Constantes;

using CrystalDecisions.CrystalReports.Engine;
using System.Web.Profile;

public partial class ImportacaoPropostas : System.Web.UI.MasterPage
{
    #region Declaração de Variáveis

    /// <summary>
    /// True once BtImportar_Click finds something to import: a posted file in file-selection mode,
    /// or any file in the scanned folders. It gates the whole import block. It starts false on
    /// every request because each postback gets a fresh page instance.
    /// </summary>
    private bool _existe_arquivo;
    /// <summary>
    /// Number of files found in the import folders during BtImportar_Click, summed across the
    /// folders scanned there. qtdArqTotal takes a copy once counting ends.
    /// </summary>
    private int qtdArq;
    private int qtdArqTotal;

    /// <summary>
    /// Per-instance suffix built in the constructor. It is joined to NOME_SESSION_REL_JALLEVIO to
    /// name the Session slot for the error report, and it is saved in ViewState so the report link
    /// on a later postback reuses the same suffix.
    /// </summary>
    private string Identificador_Session;
    /// <summary>
    /// Session key under which the current import's error report document is stored. It is built
    /// from a constant plus Identificador_Session just before the importer runs.
    /// </summary>
    private string Nome_Session_Rel;

    /// <summary>
    /// Application folder returned by CWinbonus.getCaminhoAplicacaoWINBONUS in the constructor.
    /// VerificaSeEhNuvem prefixes it to each per-code cloud folder, and caminhoDentroDaAplicacao
    /// uses it as the root that every cloud path must lie under.
    /// </summary>
    private string pathWinbonus;
    /// <summary>
    /// Import folder resolved on each click. In cloud mode it comes from the Aux_Imp_Cloud hidden
    /// field after caminhoDentroDaAplicacao; otherwise it comes from TxtCaminho. Uploaded file
    /// names are appended straight to it, so it needs a trailing separator.
    /// </summary>
    private string CaminhoImp;

    /// <summary>
    /// Cloud-mode flag, read from Session with Convert.ToBoolean in each handler that needs it,
    /// because field values don't survive to the next request. A missing Session value converts to
    /// false, so it reads as non-cloud.
    /// </summary>
    private bool ehCloudMELDAREL;

    /// <summary>
    /// Copies of control text passed through cTelveTro.protegerSqlInjection before use. The
    /// corretor and filial copies are filled at the start of BtImportar_Click and feed both the
    /// "nothing selected" checks and the CCorretor and CFilial constructors.
    /// </summary>
    private string vLblCodigoSeguradora_Text;
    private string vSelecionaModalCorretor_LabelEscolhido_Text;
    private string vSelecionaModalFilial_LabelEscolhido_Text;
    private string vSelecionaModalCorretor_LabelCodigoInterno_Text;
    private string vSelecionaModalFilial_LabelCodigoInterno_Text;
    private string vSelecionaModalCorretor_LinkButton_Text;
    private string vSelecionaModalFilial_LinkButton_Text;

    /// <summary>
    /// Recipient of the completion notice. It comes from CControles.getEmailDBA, and falls back to
    /// the user's Session e-mail or a constant only when that call throws.
    /// </summary>
    private string email_dba;
    /// <summary>
    /// Passed to the completion notice in the argument slot after the domain. It is reset on each
    /// import and set to EMAIL_WINBONUS only in the fallback where the user's own e-mail becomes
    /// the recipient.
    /// </summary>
    private string host_smtp;
    /// <summary>
    /// HTML body of the completion notice. Importer summaries and the error-report link are
    /// appended during the import, and a header with times and user is then put in front of it.
    /// </summary>
    private string _body_email;
    /// <summary>
    /// Row count of the importer's dtErros table. When it is above zero, the error report in rd is
    /// exported to PDF after the import. It stays 0 when the importer throws before the count is
    /// read.
    /// </summary>
    private int erros;

    /// <summary>
    /// Subfolder name, stamped with the date and time of construction, under which this import's
    /// error PDF is saved. It ends with "//" so the file name can be appended directly.
    /// </summary>
    private string _nome_pasta_erro;
    /// <summary>
    /// Wall-clock start and end of BtImportar_Click, printed in the e-mail header as HH:mm:ss. The
    /// elapsed time printed there comes from a Stopwatch, not from these two values.
    /// </summary>
    private DateTime HoraInicio;
    private DateTime HoraFim;

    /// <summary>
    /// Full paths of exported error PDFs to attach to the completion notice.
    /// AcrescentarAnexoListaPDF fills it, and only outside cloud mode.
    /// </summary>
    private List<string> ArquivosPDFs;
    /// <summary>
    /// Error report returned by the selected importer's visualizarRelatorioErros.
    /// salvarRelatorioDeErros reads it when erros is above zero.
    /// </summary>
    private ReportDocument rd;
    /// <summary>
    /// Domain alias used in cloud mode. Whichever importer branch runs in cloud mode sets it from
    /// Application["ALIASdaCorretoraNaNuvemMELDAREL"]; it is then used in the cloud error-report
    /// link and passed to both notifications.
    /// </summary>
    private string _url_dominio_corretora;

    #endregion

    /// <summary>
    /// Typed access to the outer master page. The cast throws InvalidCastException if this master
    /// is nested in a master of another type.
    /// </summary>
    public Inicial Master
    {
        get { return (Inicial)base.Master; }
    }
    public string Url_dominio_corretora { get => _url_dominio_corretora; set => _url_dominio_corretora = value; }

    #region Controle de Eventos

    /// <summary>
    /// Initial setup runs only on the first GET, and postbacks keep the control state it produced
    /// through ViewState. Order matters here: the cloud flag must be read before the permission
    /// check and VerificaSeEhNuvem, which both read the field, and the insurer check decides
    /// whether the defaults and the path check run at all.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            CMenu menu = new CMenu();
            menu.montaTreeView("suporte.aspx", Master.TreeViewMenuLateral, false);
            Master.LabelTextoMenu.Text = "Suporte";
            Master.LabelTextoMenu.Visible = true;

            // Drops any report held under the rdErroImportacao key, so a fresh visit starts
            // without one.
            Session.Remove("rdErroImportacao");

            // Both path boxes start read-only. BtAlterarCaminho_Click re-enables TxtCaminho for
            // editing.
            CTextBox.desabilitaTextBox(TxtCaminho);
            CTextBox.desabilitaTextBox(TxtCaminhoCloud);
            
            // Removes the per-user temp upload folder, with everything inside it (recursive
            // delete); ChecksSelecionarArquivos_CheckedChanged creates it again. Session["unome"]
            // must be set, since ToString on a missing key throws.
            if (Directory.Exists(Server.MapPath("~/temp/importacao/" + Session["unome"].ToString())))
            {
                Directory.Delete(Server.MapPath("~/temp/importacao/" + Session["unome"].ToString()), true);
            }

            // Convert.ToBoolean returns false for a null Session value and throws FormatException
            // for a string other than "True" or "False". This line is not inside a try, so such a
            // value ends the load.
            ehCloudMELDAREL = Convert.ToBoolean(Session[Meldarel.Lib.Constantes.CWB.SESSION_KEY_EHCLOUDLDA]);
            // If the insurer code isn't registered, verificaSeSeguradoraEstaCadastrada has already
            // disabled the import, and the permission check, defaults and path validation are
            // skipped. VerificaSeEhNuvem still runs afterwards.
            if (verificaSeSeguradoraEstaCadastrada())
            {
                verificaTemPermissaoPorto();
                atribuiDadosDefault();
                try
                {
                    // The TxtCaminho folder is validated only outside cloud mode, because cloud
                    // mode uses the per-code folder that VerificaSeEhNuvem prepares. Any exception
                    // from the check disables the import with the message below.
                    if (!ehCloudMELDAREL.Equals(true) && !ehCloudMELDAREL.Equals("True"))
                    {
                        verificaSeExisteCaminhoCadastrado();
                    }
                }
                catch
                {
                    desabilitaImportacao("Não foi possível checar se é Cloud MELDAREL, por favor, entre em contato com a MELDAREL.");
                }

            }
            // Runs on every first load, whatever the insurer check returned. It shows the cloud
            // path controls and fills Aux_Imp_Cloud, which BtImportar_Click and BtUpload_Click
            // read later.
            VerificaSeEhNuvem();

            // Runs after the cloud setup, on first load only, using the application connection
            // string and the cloud flag read above.
            Meldarel.Lib.cTelveTro.ApagarArquivosDeImportacao(Application["CS"].ToString(), ehCloudMELDAREL);
        }

        #region Timeout
        // Set on every request, postbacks included. Session.Timeout is in minutes, so the constant
        // sets how long this user's session may stay idle.
        System.Web.HttpContext.Current.Session.Timeout = Meldarel.Lib.Constantes.CWB.TEMPO_DA_SESSION_IMPORTACOES;
        #endregion
    }
    #region Métodos de Ações
    /// <summary>
    /// Applies only when the insurer code equals imp_SEG_COD_SUSEP_VELBEREL. checaValidacaoInicial
    /// fills the CValidacaoInicial object, and its contract flag decides whether the import stays
    /// enabled. When the flag is false, the import controls are disabled and Wait.waitTimer is
    /// called with 6. Needs ehCloudMELDAREL set first, as Page_Load does.
    /// </summary>
    private void verificaTemPermissaoPorto()
    {
        if (LblCodigoSeguradora.Text == Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_VELBEREL)
        {
            CWinbonus winbonus = new CWinbonus();
            CSms sms = null;
            CValidacaoInicial ValidaInicial = new CValidacaoInicial();
            // sms starts as null and is passed by ref, so the call may replace it. The validation
            // result lives in ValidaInicial rather than in a return value.
            cTelveTro.checaValidacaoInicial(cTelveTro.Aplicativo.JALLEVIO, CWinbonus.getCaminhoAplicacaoWINBONUS(), Application["CS"].ToString(), winbonus.getDBFileName(), ValidaInicial, ref sms, ehCloudMELDAREL, false, true, true, true);
            if (!ValidaInicial.Imp_porto_contratada)
            {
                desabilitaImportacao("A Corretora não tem permissão para realizar a Importação de Proposta da VelbeRel");
                Wait Counter = new Wait();
                Counter.waitTimer(6);
            }
        } 
    }
    /// <summary>
    /// Lets the user type a different server folder. Later import and upload clicks read the edited
    /// text as it is, because the existence check and the trailing-backslash step in
    /// verificaSeExisteCaminhoCadastrado run on first load only.
    /// </summary>
    protected void BtAlterarCaminho_Click(object sender, EventArgs e)
    {
        CTextBox.habilitaTextBox(TxtCaminho);
        TxtCaminho.ReadOnly = false;
    }
    /// <summary>
    /// Fills the form from the insurer's stored defaults: the import folder into TxtCaminho, the
    /// default broker and branch into the two selection modals, and the update-client checkbox from
    /// CControles. It must run before verificaSeExisteCaminhoCadastrado, which validates the
    /// TxtCaminho text set here.
    /// </summary>
    private void atribuiDadosDefault()
    {
        CControles controles = new CControles(Application["CS"].ToString());
        controles.getConfiguraçõesControles(CWinbonus.getCaminhoAplicacaoWINBONUS());

        // The sanitized code is kept in the field as well as used here.
        // verificaSeSeguradoraEstaCadastrada sets the same field from the same label.
        vLblCodigoSeguradora_Text = cTelveTro.protegerSqlInjection(LblCodigoSeguradora.Text);

        CSeguradora seguradora = new CSeguradora(Application["CS"].ToString(), vLblCodigoSeguradora_Text);
        seguradora.buscaDadosDefaultProposta(false, true);

        TxtCaminho.Text             = seguradora.CaminhoImportacaoProposta;
        
        CCorretor corretor;
        CFilial filial;
        CEdiweb cEdiweb = new CEdiweb(Application["CS"].ToString());
        bool ehClienteEdiweb = cEdiweb.ehClienteEdiweb();

        // The condition reduces to: not an ehClienteEdiweb client, or one whose
        // ImportarAsPropostasApartirDoCadastroDe setting is APARTIR_CADASTRO_DO_CORRETOR_PADRAO.
        // An ehClienteEdiweb client set to import from its own client registration gets no default
        // broker or branch. This matches BtImportar_Click, which then doesn't require one.
        if (!ehClienteEdiweb || (ehClienteEdiweb && controles.ImportarAsPropostasApartirDoCadastroDe == Meldarel.Lib.Constantes.CWB.ImportarPropostasApartirDoCadastroDe.APARTIR_CADASTRO_DO_CORRETOR_PADRAO))
        {
            // A stored default of 0 means none, so the modal is left empty. Otherwise the code and
            // name are looked up by internal code and shown, with the internal code kept as the
            // third argument of setDefault.
            if (seguradora.Corretor_default != 0)
            {
                corretor = new CCorretor(System.Web.HttpContext.Current.Application["CS"].ToString());
                corretor.buscaCodigoEfantasia(seguradora.Corretor_default);

                SelecionaModalCorretor.setDefault(corretor.Codigo,
                                                  corretor.Fantasia,
                                                  seguradora.Corretor_default.ToString());
            }
            if (seguradora.Filial_default != 0)
            {
                filial = new CFilial(Application["CS"].ToString());
                filial.buscaDadosFilialByCodigoInterno(seguradora.Filial_default);

                SelecionaModalFilial.setDefault(filial.Codigo,
                                                filial.Descricao,
                                                seguradora.Filial_default.ToString());
            }
        }

        // The checkbox takes its state from the controls configuration on each first load. On
        // postbacks the user's choice persists through ViewState.
        CheckAtualizaDadosCliente.Checked = controles.getAtualizarClienteImportacaoApolice();

    }
    /// <summary>
    /// Checks the TxtCaminho folder in three steps: empty text disables the import, a folder
    /// missing on the server disables the import, and an existing folder gets a trailing backslash.
    /// Each failure returns early, so later steps never see a bad path.
    /// </summary>
    private void verificaSeExisteCaminhoCadastrado()
    {
        #region Verificação de Existência de Caminho Cadastradop
        if (TxtCaminho.Text.Trim() == Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA)
        {
            desabilitaImportacao("Não existe nenhum caminho cadastrado. Para realizar a importação, é necessário que o mesmo esteja cadastrado no sistema.");
            return;
        }

        // Directory.Exists is evaluated on the web server, so the folder must be reachable by the
        // server process, not by the user's machine.
        if (!Directory.Exists(TxtCaminho.Text))
        {
            desabilitaImportacao("O caminho cadastrado não é válido no servidor. Por favor, cadastre um novo caminho");
            return;
        }
        else if (TxtCaminho.Text.Substring((TxtCaminho.Text.Length - 1), 1) != "\\")
        {
            // Uploaded file names are later appended straight to this text. So X:\imp becomes
            // X:\imp\ and a saved file lands at X:\imp\file.xml rather than X:\impfile.xml. The
            // changed text persists across postbacks in ViewState.
            TxtCaminho.Text = TxtCaminho.Text + "\\";
        }
        #endregion
    }
    /// <summary>
    /// Runs one import: it checks the selections and path, counts and lists files in the import
    /// folders, saves any posted files, runs the importer chosen by insurer code, then builds and
    /// sends the summary e-mail. A failed validation returns early through informarErro, with
    /// nothing imported and no notice sent. Failures inside an importer are caught per branch, so
    /// the completion notice is still sent and carries the error text.
    /// </summary>
    protected void BtImportar_Click(object sender, EventArgs e)
    {
        // Start time for the e-mail header. The Stopwatch started below measures the elapsed time
        // printed there.
        HoraInicio = System.DateTime.Now;
        string erro_importacao = "";
        string vConnectionString;

        CDAO dao = new CDAO();
        vConnectionString = dao.Conexao().ConnectionString;

        // This instance feeds the folder counting and the automatic download below. The importers
        // get a second instance, built later from the sanitized code.
        CSeguradora seguradora = CSeguradora.instanciarSeguradora(dao.Conexao().ConnectionString, LblCodigoSeguradora.Text, CWinbonus.getCaminhoAplicacaoWINBONUS());

        Stopwatch cronometro = new Stopwatch();
        cronometro.Start();

        // Clears the labels left by the previous postback. At the end, LblInforma's text is added
        // to the e-mail as an Obs line, so clearing it here limits that line to messages from this
        // import.
        limparFeedbacks();
        
        // Control text is sanitized once into fields. The validation below and the CCorretor and
        // CFilial constructors use these fields.
        vSelecionaModalCorretor_LabelEscolhido_Text = cTelveTro.protegerSqlInjection(SelecionaModalCorretor.LabelEscolhido.Text);
        vSelecionaModalFilial_LabelEscolhido_Text = cTelveTro.protegerSqlInjection(SelecionaModalFilial.LabelEscolhido.Text);
        vSelecionaModalCorretor_LabelCodigoInterno_Text = cTelveTro.protegerSqlInjection(SelecionaModalCorretor.LabelCodigoInterno.Text);
        vSelecionaModalFilial_LabelCodigoInterno_Text = cTelveTro.protegerSqlInjection(SelecionaModalFilial.LabelCodigoInterno.Text);
        vSelecionaModalCorretor_LinkButton_Text = cTelveTro.protegerSqlInjection(SelecionaModalCorretor.LinkButtonEscolhido.Text);
        vSelecionaModalFilial_LinkButton_Text = cTelveTro.protegerSqlInjection(SelecionaModalFilial.LinkButtonEscolhido.Text);


        // Re-read from Session because this is a new page instance, and the value set in Page_Load
        // is gone.
        ehCloudMELDAREL = Convert.ToBoolean(Session[Meldarel.Lib.Constantes.CWB.SESSION_KEY_EHCLOUDLDA]);
        // The second argument is false in cloud mode. The PathImportacaoEDIWEB_CloudMeldarel_Nuvem
        // list and the PathImportacaoCloudMELDAREL_Nuvem folder read below come from this
        // instance.
        seguradora.buscaDadosDefaultProposta(true, !ehCloudMELDAREL);

        CEdiweb cEdiweb = new CEdiweb(Application["CS"].ToString());
        bool ehClienteEdiweb = cEdiweb.ehClienteEdiweb();

        // The body starts empty. Importer summaries and the report link are appended, and the
        // header is prepended near the end.
        _body_email = Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA;

        string CaminhoImp_EDIWEB = Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA;
        

        // Cloud mode takes the folder from the Aux_Imp_Cloud hidden field.
        // caminhoDentroDaAplicacao turns any value outside the application folder into
        // OP_STRING_VAZIA, which then fails the path check below unless file-selection mode is on.
        if (ehCloudMELDAREL.Equals(true) || ehCloudMELDAREL.Equals("True"))
        {
            // For an ehClienteEdiweb client, the CEdiweb folder becomes CaminhoImp_EDIWEB;
            // otherwise both names point at the same folder. The count adds the own folder only
            // when it differs from that folder and both are set: 3 files in the CEdiweb folder
            // plus 2 in the own folder give qtdArq = 5, and a single shared folder is counted
            // once. GetFiles counts only top-level files, not subfolders.
            CaminhoImp = caminhoDentroDaAplicacao(Aux_Imp_Cloud.Value);

            /* prioriza sempre a pasta do edi */
            if (ehClienteEdiweb)
                CaminhoImp_EDIWEB = CEdiweb.consultaPathEDIWEB(LblCodigoSeguradora.Text) + CEdiweb.consultaSubPastaEDIWEBporSeguradora(LblCodigoSeguradora.Text);
            else
                CaminhoImp_EDIWEB = CaminhoImp;
            /* ******************************************** */

            /* conta os arquivos das duas pastas */
            if (CaminhoImp_EDIWEB != CaminhoImp && CaminhoImp_EDIWEB != Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA && CaminhoImp != Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA) 
                qtdArq = (System.IO.Directory.Exists(CaminhoImp_EDIWEB) ? System.IO.Directory.GetFiles(CaminhoImp_EDIWEB).Length : 0) + (System.IO.Directory.Exists(CaminhoImp) ? System.IO.Directory.GetFiles(CaminhoImp).Length : 0); // lista os arquivos dentro do determinado caminho
            else if (CaminhoImp_EDIWEB != Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA && System.IO.Directory.Exists(CaminhoImp_EDIWEB))
                qtdArq = System.IO.Directory.GetFiles(CaminhoImp_EDIWEB).Length; // lista os arquivos dentro do determinado caminho

            /* pega tambem os arquivos que são da nuvem, em outras pastas */
            if (ehClienteEdiweb)
            {
                // Extra cloud folders of an ehClienteEdiweb client are added unless they are
                // blank, missing, or equal by name to one of the two folders already counted.
                foreach (string Pasta in seguradora.PathImportacaoEDIWEB_CloudMeldarel_Nuvem)
                {
                    if (Pasta != CaminhoImp && Pasta != CaminhoImp_EDIWEB && Pasta != Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA && System.IO.Directory.Exists(Pasta))
                        qtdArq += System.IO.Directory.GetFiles(Pasta).Length;
                }
            }

            // The folder from PathImportacaoCloudMELDAREL_Nuvem is added without comparing it to
            // the folders already counted.
            if (seguradora.PathImportacaoCloudMELDAREL_Nuvem != Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA)
                if(System.IO.Directory.Exists(seguradora.PathImportacaoCloudMELDAREL_Nuvem))
                    qtdArq += System.IO.Directory.GetFiles(seguradora.PathImportacaoCloudMELDAREL_Nuvem).Length;
            /* ********************************************************* */
        }
        else
        {
            // Server mode takes the folder from TxtCaminho. Both folder names are the same, so
            // each file is counted once.
            CaminhoImp = cTelveTro.protegerSqlInjection(TxtCaminho.Text);
            CaminhoImp_EDIWEB = CaminhoImp;
            if (System.IO.Directory.Exists(CaminhoImp_EDIWEB))
                qtdArq = System.IO.Directory.GetFiles(CaminhoImp_EDIWEB).Length; // lista os arquivos dentro do determinado caminho
        }

        // Snapshot of the count once every folder has been added.
        qtdArqTotal = qtdArq;

        CControles controles = new CControles(Application["CS"].ToString());
        controles.getConfiguraçõesControles(CWinbonus.getCaminhoAplicacaoWINBONUS());
        // True only for an ehClienteEdiweb client set to import from its own client registration.
        // In that case broker and branch are not required, and no CCorretor or CFilial is built,
        // so the importers receive null for both.
        bool importaPeloCadastroEdiweb = ehClienteEdiweb && controles.ImportarAsPropostasApartirDoCadastroDe == Meldarel.Lib.Constantes.CWB.ImportarPropostasApartirDoCadastroDe.APARTIR_CADASTRO_DO_CLIENTE_EDIWEB;

        // Each of these checks stops the click with a visible message before anything is uploaded,
        // downloaded or imported.
        if (vSelecionaModalCorretor_LabelEscolhido_Text.Trim() == string.Empty && !importaPeloCadastroEdiweb)
        {
            informarErro("Nenhum corretor foi selecionado");
            return;
        }

        if (vSelecionaModalFilial_LabelEscolhido_Text.Trim() == string.Empty && !importaPeloCadastroEdiweb)
        {
            informarErro("Nenhuma filial selecionada");
            return;
        }

        // An empty path is allowed only in file-selection mode. In cloud mode, an
        // out-of-application path has already become OP_STRING_VAZIA at this point.
        if (CaminhoImp.Trim() == string.Empty && !ChecksSelecionarArquivos.Checked)
        {
            informarErro("Caminho não foi informado");
            return;
        }

        #region CERTIFICA.SE DE ARQUIVO SELECIONADO PARA DEPOIS INICIAR A IMPORTAÇÃO
        // valida se possui algum arquivo (nessa pasta) para que seja realizada a importação
        if (ChecksSelecionarArquivos.Checked)
        {
            // In file-selection mode only the upload control is checked; folder contents don't
            // count. A missing file leaves _existe_arquivo false, so the message set here is shown
            // by the else branch at the end of the method.
            if (!FuUploadArquivos.HasFile)
            {
                LblInforma.Text = "Não existe arquivo adicionado para upload";
            }
            else
            {
                _existe_arquivo = true;
            }
        }
        else
        {

            // Runs before the folders are listed, so any files it adds are seen by the check
            // below. Exceptions are swallowed, so the import continues with whatever files are
            // already present.
            try
            {
                seguradora.baixarPropostasAutomaticamente();
            }
            catch
            {

            }


            #region Certfica-se de que exista arquivos para importação

            // path próprio corretora
            string[] ArquivosProprio = CaminhoImp != null && CaminhoImp != "" && System.IO.Directory.Exists(CaminhoImp)
                                          ? System.IO.Directory.GetFiles(CaminhoImp)
                                          : new string[] {}; // lista os arquivos dentro do determinado caminho

            //path edi
            string[] ArquivosEdiweb = CaminhoImp_EDIWEB != null && CaminhoImp_EDIWEB != "" && CaminhoImp_EDIWEB != CaminhoImp && System.IO.Directory.Exists(CaminhoImp_EDIWEB)
                                          ? System.IO.Directory.GetFiles(CaminhoImp_EDIWEB)
                                          : new string[] { }; // lista os arquivos dentro do determinado caminho

            //path de outras pastas no edi
            List<string> outrasPastasArquivosEdiweb = new List<string>();
            // The four lists mirror the counting above: the own folder, the CEdiweb folder when it
            // differs, other CEdiweb cloud folders, and the cloud folder. The last two are filled
            // only in cloud mode.
            string[] ArquivosPastaCloudMeldarel = new string[] { };

            if (ehCloudMELDAREL)
            {
                if(ehClienteEdiweb)
                    foreach (string Pasta in seguradora.PathImportacaoEDIWEB_CloudMeldarel_Nuvem)
                    {
                        // Same skipping rule as the count: blank, missing and already-listed
                        // folders are ignored.
                        if (Pasta != CaminhoImp && Pasta != CaminhoImp_EDIWEB && Pasta != Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA && System.IO.Directory.Exists(Pasta))
                        {
                            foreach (string ArquivoOutrasPastasEdi in System.IO.Directory.GetFiles(Pasta))
                            {
                                outrasPastasArquivosEdiweb.Add(ArquivoOutrasPastasEdi);
                            }
                        }
                    }


                if (seguradora.PathImportacaoCloudMELDAREL_Nuvem != Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA)
                    if (System.IO.Directory.Exists(seguradora.PathImportacaoCloudMELDAREL_Nuvem))
                        ArquivosPastaCloudMeldarel = System.IO.Directory.GetFiles(seguradora.PathImportacaoCloudMELDAREL_Nuvem);

            }

            // The import proceeds when at least one of the four lists has a file. For example, an
            // empty own folder with 1 file in the cloud folder is enough.
            if (ArquivosProprio.Length == 0 && ArquivosEdiweb.Length == 0 && outrasPastasArquivosEdiweb.Count == 0 && ArquivosPastaCloudMeldarel.Length == 0)
            {
                LblInforma.Text = "Não existe(m) arquivo(s) no diretório de importação no servidor.";
            }
            else
                _existe_arquivo = true;

            #endregion
            
        }

        #endregion ////// -- Fim -- CERTIFICA.SE DE ARQUIVO SELECIONADO PARA DEPOIS INICIAR A IMPORTAÇÃO

        // Everything below runs only when files were found. Otherwise the message prepared above
        // is shown, and nothing is imported or sent.
        if (_existe_arquivo)
        {
            // informa que foi uma importação WEB
            try
            {
                string banco = vConnectionString;
                string mensagem = Meldarel.Lib.Constantes.CWB.APPLICATIONNAME_JALLEVIO + " - Importação manual de propostas iniciada";
                string body = "<br>Iniciada importação manual da seguradora " + seguradora.getFantasia()
                            + " às " + System.DateTime.Now.ToString(Meldarel.Lib.Constantes.CWB.horaMinuto)
                            + "<br>Usuário: " + Session["unome"].ToString().ToUpper();

                // Start notice. It is wrapped in an empty catch, so a failed notification doesn't
                // stop the import.
                cTelveTro.notificarDBA(banco, mensagem, body, "notificacoes@fornecedor.example", _url_dominio_corretora, "monitor@fornecedor.example", Meldarel.Lib.Constantes.CWB.VPATH_WINBONUS, cTelveTro.Aplicativo.JALLEVIO, ehCloudMELDAREL, false, "", null, false, "", true);
            }
            catch
            {
            }

            // In file-selection mode, the posted files are saved to CaminhoImp here, before the
            // importer reads that folder. Every posted file with content is saved, not just the
            // first.
            string path = CaminhoImp;

            // salva o arquivo no path indicado
            HttpFileCollection hfc = Request.Files;
            for (int i = 0; i < hfc.Count; i++)
            {
                HttpPostedFile hpf = hfc[i];
                if (hpf.ContentLength > 0)
                {
                    // Path.GetFileName drops any client-side directory part of the posted name
                    // before it is joined to the folder. A save failure here is not caught and
                    // ends the click.
                    string File_name = cTelveTro.protegerSqlInjection((Path.GetFileName(hpf.FileName)), "xml; txt");
                    hpf.SaveAs(path + File_name);
                }
            }

            // Hides the result controls of an earlier run. LblInforma keeps its text, which the
            // e-mail's Obs line reads later.
            LblInforma.Visible = false;
            LblPularLinha.Visible = false;
            LkVisualizarRelatorio.Visible = false;

            bool naoImportarExistePropostaCancelada = CheckNaoImportarExistePropostaCancelada.Checked;
            bool rcheckBoxRenovacoesOriginais = CheckRenovacoes.Items.FindByValue("O").Selected;
            bool rcheckBoxRenovacoesIndividuais = CheckRenovacoes.Items.FindByValue("I").Selected;
            bool rcheckBoxAtualizaCliente = CheckAtualizaDadosCliente.Checked;
            string Login = Session["unome"].ToString();

            string rcaminho_jallevio = CWinbonus.getCaminhoAplicacaoWINBONUS();
            string vTitulo_Rel = "CORRETORA IMPORTAÇÃO DE PROPOSTAS";

            CDAO dAO = new CDAO();

            #region montagem das configurações para o relatório
            // A separate CControles, loaded from the application path, is passed to the importer.
            // Its release version and the connection string go into the error report.
            CControles controle = new CControles(HttpContext.Current.Application["CS"].ToString());

            controle.getConfiguraçõesControles(rcaminho_jallevio);

            string vRelatorio_VersaoRelease = controle.getVersaoReleaseJalleVio();
            string vRelatorio_Conexao = dAO.Conexao().ConnectionString;
            // Nome_Session_Rel and the ViewState copy share Identificador_Session. The report
            // stored under Session[Nome_Session_Rel] therefore matches the num value that
            // LkVisualizarRelatorio_Click sends to the viewer page.
            Nome_Session_Rel = Meldarel.Lib.Constantes.CWB.NOME_SESSION_REL_JALLEVIO + Identificador_Session;
            #endregion

            #region monta e guarda em ViewState o Identificador_Session que estava antes na página de rel (controle_visualizador_de_relatorios)
            // ViewState is needed because the report link is clicked on a later postback, when a
            // new page instance has a new Identificador_Session from its constructor.
            ViewState["Identificador_Session"] = Identificador_Session;
            #endregion

            vLblCodigoSeguradora_Text = cTelveTro.protegerSqlInjection(LblCodigoSeguradora.Text);
            // The importers get this second instance, built from the sanitized code and loaded by
            // consultar and by buscaDadosDefaultProposta(true, true).
            seguradora = CSeguradora.instanciarSeguradora(dAO.Conexao().ConnectionString, vLblCodigoSeguradora_Text, rcaminho_jallevio);
            seguradora.consultar();
            seguradora.buscaDadosDefaultProposta(true,true);
            CCorretor corretor = null;
            CFilial filial = null;
            // importaPeloCadastroEdiweb implies ehClienteEdiweb, so this test equals
            // !importaPeloCadastroEdiweb; when it fails, corretor and filial stay null.
            // Convert.ToInt32 throws on a non-numeric internal code, and this runs outside any
            // try.
            if (!ehClienteEdiweb || !importaPeloCadastroEdiweb)
            {
                corretor = new CCorretor(Convert.ToInt32(vSelecionaModalCorretor_LabelCodigoInterno_Text),
                                                               vSelecionaModalCorretor_LinkButton_Text
                                                           );

                filial = new CFilial(Convert.ToInt32(vSelecionaModalFilial_LabelCodigoInterno_Text),
                                                      vSelecionaModalFilial_LinkButton_Text,
                                                      vSelecionaModalFilial_LabelEscolhido_Text);
            }

            CRamo ramo = new CRamo(dAO.Conexao().ConnectionString, "31");
            ramo.Consultar();


            #region Importação por tipo de seguradora
            // Exactly one branch runs, chosen by the insurer code label, and every code not
            // matched by an earlier test goes to the final else. Each branch follows one pattern:
            // build the importer, copy the cloud flag and, in cloud mode, the domain alias, run
            // Importar_MULTICODIGO_EDIWEB with a per-code folder constant, then read the dtErros
            // rows and append the summary.
            if (LblCodigoSeguradora.Text == CWB.imp_SEG_COD_SUSEP_ALLIANZ)
            {
                try
                {
                    ImportacaoPropostaPorApoliceAllianz propostaAllianz = new ImportacaoPropostaPorApoliceAllianz(vConnectionString,
                                                                                                                      seguradora,
                                                                                                                      ramo,
                                                                                                                      Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA,
                                                                                                                      Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA,
                                                                                                                      false,
                                                                                                                      false,
                                                                                                                      naoImportarExistePropostaCancelada,
                                                                                                                      Login,
                                                                                                                      rcheckBoxRenovacoesOriginais,
                                                                                                                      rcheckBoxRenovacoesIndividuais,
                                                                                                                      rcheckBoxAtualizaCliente);

                    propostaAllianz.EhCloudMELDAREL = ehCloudMELDAREL;
                    if(propostaAllianz.EhCloudMELDAREL)
                    {
                        // In cloud mode, the alias from Application state is kept in
                        // _url_dominio_corretora for the report link and the notification. The
                        // importer gets it through cTelveTro.insereUrl.
                        this._url_dominio_corretora = HttpContext.Current.Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        propostaAllianz.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    // Runs the import against path, the CaminhoImp folder. The last argument is
                    // the folder constant for this insurer code; some branches pass
                    // OP_STRING_VAZIA there instead.
                    propostaAllianz.Importar_MULTICODIGO_EDIWEB(controle, 
                                                                corretor, 
                                                                filial, 
                                                                path, 
                                                                CWB.vPATH_EDIWEB_RALTATEC);
                    try
                    {
                        // The inner try keeps a failure while reading errors or building the
                        // report from counting as an import failure; it only shows the report-view
                        // message. erros is set first, so salvarRelatorioDeErros later knows to
                        // export rd.
                        erros = propostaAllianz.DsDataset.Tables["dtErros"].Rows.Count;
                        if (propostaAllianz.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            // rd feeds the PDF export after the import. Session[Nome_Session_Rel]
                            // feeds the viewer opened by the link made visible here.
                            rd = propostaAllianz.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            Session[Nome_Session_Rel] = propostaAllianz.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            LkVisualizarRelatorio.Visible = true;
                        }

                        // The counters become the on-screen summary and an HTML fragment appended
                        // to the e-mail body. The zero-proposal case is handled inside
                        // feedBackUsuarioPropostasImportadas.
                        _body_email += feedBackUsuarioPropostasImportadas(propostaAllianz.QtdPropostasLidas,
                                                                          propostaAllianz.QtdPropostasImportadas,
                                                                          propostaAllianz.QtdPropostasNaoImportadas,
                                                                          propostaAllianz.QtdPropostasJaExiste,
                                                                          propostaAllianz.QtdPropostasAntiga,
                                                                          propostaAllianz,
                                                                          propostaAllianz.QtdEndossos,
                                                                          propostaAllianz.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }

                }
                catch
                {
                    // An exception from construction or import lands here. erroNaImportacao shows
                    // the message and returns it for the e-mail's Erro line. erros keeps its
                    // previous value, so no error PDF is exported.
                    erro_importacao = erroNaImportacao();
                }
            }
            else if (LblCodigoSeguradora.Text == CWB.imp_SEG_COD_SUSEP_BRADESCO)
            {
                try
                {
                    ImportacaoPropostaBradesco propostaBradesco = new ImportacaoPropostaBradesco(vConnectionString,
                                                                                                   seguradora,
                                                                                                   ramo,
                                                                                                   Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA,
                                                                                                   Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA,
                                                                                                   false,
                                                                                                   true,
                                                                                                   naoImportarExistePropostaCancelada,
                                                                                                   Login,
                                                                                                   rcheckBoxRenovacoesOriginais,
                                                                                                   rcheckBoxRenovacoesIndividuais,
                                                                                                   rcheckBoxAtualizaCliente);

                    propostaBradesco.EhCloudMELDAREL = ehCloudMELDAREL;
                    if (propostaBradesco.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = HttpContext.Current.Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        propostaBradesco.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    propostaBradesco.Importar_MULTICODIGO_EDIWEB(controle, 
                                                                 corretor, 
                                                                 filial, 
                                                                 path, 
                                                                 CWB.vPATH_EDIWEB_BRADESCO_SEGUROS);

                    try
                    {
                        erros = propostaBradesco.DsDataset.Tables["dtErros"].Rows.Count;
                        if (propostaBradesco.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = propostaBradesco.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            Session[Nome_Session_Rel] = propostaBradesco.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            LkVisualizarRelatorio.Visible = true;
                        }

                        _body_email += feedBackUsuarioPropostasImportadas(propostaBradesco.QtdPropostasLidas,
                                                                          propostaBradesco.QtdPropostasImportadas,
                                                                          propostaBradesco.QtdPropostasNaoImportadas,
                                                                          propostaBradesco.QtdPropostasJaExiste,
                                                                          propostaBradesco.QtdPropostasAntiga,
                                                                          propostaBradesco,
                                                                          propostaBradesco.QtdEndossos,
                                                                          propostaBradesco.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }

                }
                catch
                {
                    erro_importacao = erroNaImportacao();
                }
            }
            else if (LblCodigoSeguradora.Text == CWB.imp_SEG_COD_SUSEP_VELBEREL)
            {
                try
                {
                    // The mask passed is "*.*", which matches every file name. The two search
                    // flags are set right after construction, before the import call.
                    ImportacaoPropostaPorto proposta = new ImportacaoPropostaPorto(vConnectionString,
                                                                                     seguradora,
                                                                                     ramo,
                                                                                     "*.*",
                                                                                     false,
                                                                                     true,
                                                                                     naoImportarExistePropostaCancelada,
                                                                                     Login,
                                                                                     rcheckBoxRenovacoesOriginais,
                                                                                     rcheckBoxRenovacoesIndividuais,
                                                                                     rcheckBoxAtualizaCliente);
                    proposta.ProcurarPorMascaraEextensao = true;
                    proposta.ProcuraArquivoPorMascara = false;

                    proposta.EhCloudMELDAREL = ehCloudMELDAREL;
                    if (proposta.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = HttpContext.Current.Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        proposta.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    proposta.Importar_MULTICODIGO_EDIWEB(controle, 
                                                         corretor, 
                                                         filial, 
                                                         path, 
                                                         CWB.vPATH_EDIWEB_VELBEREL);

                    try
                    {
                        erros = proposta.DsDataset.Tables["dtErros"].Rows.Count;
                        if (proposta.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);

                            // This branch stores the same rd object in Session, where the other
                            // branches call visualizarRelatorioErros a second time for the Session
                            // copy.
                            Session[Nome_Session_Rel] = rd;
                            LkVisualizarRelatorio.Visible = true;
                        }

                        _body_email += feedBackUsuarioPropostasImportadas(proposta.QtdPropostasLidas,
                                                                          proposta.QtdPropostasImportadas,
                                                                          proposta.QtdPropostasNaoImportadas,
                                                                          proposta.QtdPropostasJaExiste,
                                                                          proposta.QtdPropostasAntiga,
                                                                          proposta,
                                                                          proposta.QtdEndossos,
                                                                          proposta.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }

                }
                catch
                {
                    erro_importacao = erroNaImportacao();
                }

            }
            else if (LblCodigoSeguradora.Text == CWB.imp_SEG_COD_SUSEP_MAPFRE)
            {
                try
                {
                    ImportacaoPropostaMapfre proposta = new ImportacaoPropostaMapfre(vConnectionString,
                                                                                                      seguradora,
                                                                                                      ramo,
                                                                                                      Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA,
                                                                                                      Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA,
                                                                                                       false,
                                                                                                       false,
                                                                                                       naoImportarExistePropostaCancelada,
                                                                                                       Login,
                                                                                                       rcheckBoxRenovacoesOriginais,
                                                                                                       rcheckBoxRenovacoesIndividuais,
                                                                                                       rcheckBoxAtualizaCliente);
                    proposta.ProcurarPorMascaraEextensao = true;
                    proposta.ProcuraArquivoPorMascara = false;

                    proposta.EhCloudMELDAREL = ehCloudMELDAREL;
                    if (proposta.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = HttpContext.Current.Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        proposta.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    proposta.Importar_MULTICODIGO_EDIWEB(controle, 
                                                         corretor, 
                                                         filial, 
                                                         path, 
                                                         CWB.vPATH_EDIWEB_MAPFRE_SEGUROS);
                    try
                    {
                        erros = proposta.DsDataset.Tables["dtErros"].Rows.Count;
                        if (proposta.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            Session[Nome_Session_Rel] = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            LkVisualizarRelatorio.Visible = true;
                        }

                        _body_email += feedBackUsuarioPropostasImportadas(proposta.QtdPropostasLidas,
                                                                          proposta.QtdPropostasImportadas,
                                                                          proposta.QtdPropostasNaoImportadas,
                                                                          proposta.QtdPropostasJaExiste,
                                                                          proposta.QtdPropostasAntiga,
                                                                          proposta,
                                                                          proposta.QtdEndossos,
                                                                          proposta.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }


                }
                catch
                {
                    erro_importacao = erroNaImportacao();
                }
            }
            else if (LblCodigoSeguradora.Text == CWB.imp_SEG_COD_SUSEP_TOKIOMARINE)
            {
                try
                {
                    ImportacaoPropostaTokio proposta = new ImportacaoPropostaTokio(vConnectionString,
                                                                                     seguradora,
                                                                                     ramo,
                                                                                     Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA,
                                                                                     Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA,
                                                                                     false,
                                                                                     false,
                                                                                     naoImportarExistePropostaCancelada,
                                                                                     Login,
                                                                                     rcheckBoxRenovacoesOriginais,
                                                                                     rcheckBoxRenovacoesIndividuais,
                                                                                     rcheckBoxAtualizaCliente);


                    proposta.EhCloudMELDAREL = ehCloudMELDAREL;
                    if (proposta.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = HttpContext.Current.Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        proposta.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    // This branch passes OP_STRING_VAZIA as the folder constant instead of a
                    // per-code vPATH_EDIWEB value; one other branch below does the same.
                    proposta.Importar_MULTICODIGO_EDIWEB(controle, 
                                                         corretor, 
                                                         filial, 
                                                         path, 
                                                         Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA);
                    try
                    {
                        erros = proposta.DsDataset.Tables["dtErros"].Rows.Count;
                        if (proposta.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            Session[Nome_Session_Rel] = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            LkVisualizarRelatorio.Visible = true;
                        }

                        _body_email += feedBackUsuarioPropostasImportadas(proposta.QtdPropostasLidas,
                                                                          proposta.QtdPropostasImportadas,
                                                                          proposta.QtdPropostasNaoImportadas,
                                                                          proposta.QtdPropostasJaExiste,
                                                                          proposta.QtdPropostasAntiga,
                                                                          proposta,
                                                                          proposta.QtdEndossos,
                                                                          proposta.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch
                {
                    erro_importacao = erroNaImportacao();
                }
            }
            else if (LblCodigoSeguradora.Text == CWB.imp_SEG_COD_SUSEP_HDI)
            {
                try
                {
                    ImportacaoPropostaHDI proposta = new ImportacaoPropostaHDI(vConnectionString,
                                                                                 seguradora,
                                                                                 ramo,
                                                                                 CWB.vMASCARA_ARQ_IMP_PROP_HDI,
                                                                                 Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA,
                                                                                 false,
                                                                                 true,
                                                                                 naoImportarExistePropostaCancelada,
                                                                                 Login,
                                                                                 rcheckBoxRenovacoesOriginais,
                                                                                 rcheckBoxRenovacoesIndividuais,
                                                                                 rcheckBoxAtualizaCliente);
                    proposta.EhCloudMELDAREL = ehCloudMELDAREL;
                    if (proposta.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = HttpContext.Current.Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        proposta.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    proposta.Importar_MULTICODIGO_EDIWEB(controle, 
                                                         corretor, 
                                                         filial, 
                                                         path, 
                                                         CWB.vPATH_EDIWEB_HDI_SEGUROS);
                    try
                    {
                        erros = proposta.DsDataset.Tables["dtErros"].Rows.Count;
                        if (proposta.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            Session[Nome_Session_Rel] = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            LkVisualizarRelatorio.Visible = true;
                        }

                        _body_email += feedBackUsuarioPropostasImportadas(proposta.QtdPropostasLidas,
                                                                          proposta.QtdPropostasImportadas,
                                                                          proposta.QtdPropostasNaoImportadas,
                                                                          proposta.QtdPropostasJaExiste,
                                                                          proposta.QtdPropostasAntiga,
                                                                          proposta,
                                                                          proposta.QtdEndossos,
                                                                          proposta.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }


                }
                catch
                {
                    erro_importacao = erroNaImportacao();
                }
            }
            else if (LblCodigoSeguradora.Text == CWB.imp_SEG_COD_SUSEP_AZUL)
            {
                try
                {
                    // Besides the file mask, this importer takes two-digit years: the current one
                    // and the previous one. A year ending in 05 gives "05" and "04", and a year
                    // ending in 00 gives "00" and "99", because AddYears crosses the century.
                    ImportacaoPropostaAzul proposta = new ImportacaoPropostaAzul(vConnectionString,
                                                                                   seguradora,
                                                                                   ramo,
                                                                                   CWB.vMASCARA_ARQ_IMP_PROP_AZUL,
                                                                                   DateTime.Now.ToString("yy"),
                                                                                   DateTime.Now.AddYears(-1).ToString("yy"),
                                                                                   Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA,
                                                                                   Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA,
                                                                                   false,
                                                                                   false,
                                                                                   naoImportarExistePropostaCancelada,
                                                                                   Login,
                                                                                   rcheckBoxRenovacoesOriginais,
                                                                                   rcheckBoxRenovacoesIndividuais,
                                                                                   rcheckBoxAtualizaCliente);

                    proposta.EhCloudMELDAREL = ehCloudMELDAREL;
                    proposta.ProcuraArquivoPorMascara = false;
                    proposta.ProcurarPorMascaraEextensao = true;
                    if (proposta.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = HttpContext.Current.Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        proposta.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    proposta.Importar_MULTICODIGO_EDIWEB(controle, 
                                                         corretor, 
                                                         filial, 
                                                         path, 
                                                         CWB.vPATH_EDIWEB_AZUL_SEGUROS);
                    try
                    {
                        erros = proposta.DsDataset.Tables["dtErros"].Rows.Count;
                     
                        if (proposta.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            Session[Nome_Session_Rel] = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            LkVisualizarRelatorio.Visible = true;
                        }

                        _body_email += feedBackUsuarioPropostasImportadas(proposta.QtdPropostasLidas,
                                                                          proposta.QtdPropostasImportadas,
                                                                          proposta.QtdPropostasNaoImportadas,
                                                                          proposta.QtdPropostasJaExiste,
                                                                          proposta.QtdPropostasAntiga,
                                                                          proposta,
                                                                          proposta.QtdEndossos,
                                                                          proposta.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }

                }
                catch
                {
                    erro_importacao = erroNaImportacao();
                }
            }
            else if (LblCodigoSeguradora.Text == CWB.imp_SEG_COD_SUSEP_LIBERTY)
            {
                try
                {
                    // The fifth argument is a single space, where the other branches pass the
                    // OP_STRING_VAZIA constant in that position.
                    ImportacaoPropostaPorApoliceLiberty proposta = new ImportacaoPropostaPorApoliceLiberty(vConnectionString,
                                                                                                             seguradora,
                                                                                                             ramo,
                                                                                                             CWB.vMASCARA_ARQ_IMP_PROPeAPO_LIBERTY,
                                                                                                             " ",
                                                                                                             false,
                                                                                                             false,
                                                                                                             naoImportarExistePropostaCancelada,
                                                                                                             Login,
                                                                                                             rcheckBoxRenovacoesOriginais,
                                                                                                             rcheckBoxRenovacoesIndividuais,
                                                                                                             rcheckBoxAtualizaCliente);

                    proposta.EhCloudMELDAREL = ehCloudMELDAREL;
                    if (proposta.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = HttpContext.Current.Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        proposta.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    proposta.Importar_MULTICODIGO_EDIWEB(controle, 
                                                         corretor, 
                                                         filial, 
                                                         path, 
                                                         Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA);
                    try
                    {
                        erros = proposta.DsDataset.Tables["dtErros"].Rows.Count;
                        if (proposta.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            Session[Nome_Session_Rel] = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            LkVisualizarRelatorio.Visible = true;
                        }

                        _body_email += feedBackUsuarioPropostasImportadas(proposta.QtdPropostasLidas,
                                                                          proposta.QtdPropostasImportadas,
                                                                          proposta.QtdPropostasNaoImportadas,
                                                                          proposta.QtdPropostasJaExiste,
                                                                          proposta.QtdPropostasAntiga,
                                                                          proposta,
                                                                          proposta.QtdEndossos,
                                                                          proposta.ArquivosHoje);
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch
                {
                    erro_importacao = erroNaImportacao();
                }
            }
            else if (LblCodigoSeguradora.Text == CWB.imp_SEG_COD_SUSEP_ALVAVIK)
            {
                try
                {
                    ImportacaoPropostaAlvavik proposta = new ImportacaoPropostaAlvavik(vConnectionString,
                                                                                     seguradora,
                                                                                     ramo,
                                                                                     CWB.vMASCARA_ARQ_IMP_PROPeAPO_ALVAVIK,
                                                                                     Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA,
                                                                                     false,
                                                                                     false,
                                                                                     naoImportarExistePropostaCancelada,
                                                                                     Login,
                                                                                     rcheckBoxRenovacoesOriginais,
                                                                                     rcheckBoxRenovacoesIndividuais,
                                                                                     rcheckBoxAtualizaCliente);
                    proposta.EhCloudMELDAREL = ehCloudMELDAREL;
                    if (proposta.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = HttpContext.Current.Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        proposta.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    proposta.Importar_MULTICODIGO_EDIWEB(controle,
                                                         corretor, 
                                                         filial, 
                                                         path, 
                                                         CWB.vPATH_EDIWEB_ALVAVIK_SEGUROS);
                    try
                    {
                        erros = proposta.DsDataset.Tables["dtErros"].Rows.Count;
                        if (proposta.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            Session[Nome_Session_Rel] = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            LkVisualizarRelatorio.Visible = true;
                        }

                        // This summary, and the one in the last branch, gets a trailing HTML line
                        // break before joining the e-mail body.
                        _body_email += feedBackUsuarioPropostasImportadas(proposta.QtdPropostasLidas,
                                                                   proposta.QtdPropostasImportadas,
                                                                   proposta.QtdPropostasNaoImportadas,
                                                                   proposta.QtdPropostasJaExiste,
                                                                   proposta.QtdPropostasAntiga,
                                                                   proposta,
                                                                   proposta.QtdEndossos,
                                                                   proposta.ArquivosHoje) + "<br>";
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch (Exception exception)
                {
                    // This branch and the final one pass the exception message on, so the screen
                    // and the e-mail show it after the generic text.
                    erro_importacao = erroNaImportacao(exception.Message);
                }
            }
            else // SulAmerica
            {
                // Fallback for every insurer code not matched above, including codes that have no
                // dedicated branch.
                try
                {
                    ImportacaoPropostaSulAmerica proposta = new ImportacaoPropostaSulAmerica(vConnectionString,
                                                                                               seguradora,
                                                                                               ramo,
                                                                                               CWB.vMASCARA_ARQ_IMP_PROP_SULAMERICA,
                                                                                               Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA,
                                                                                               true,
                                                                                               true,
                                                                                               naoImportarExistePropostaCancelada,
                                                                                               Login,
                                                                                               rcheckBoxRenovacoesOriginais,
                                                                                               rcheckBoxRenovacoesIndividuais,
                                                                                               rcheckBoxAtualizaCliente);
                    proposta.EhCloudMELDAREL = ehCloudMELDAREL;
                    if (proposta.EhCloudMELDAREL)
                    {
                        _url_dominio_corretora = HttpContext.Current.Application["ALIASdaCorretoraNaNuvemMELDAREL"].ToString();
                        proposta.UrlDominioCorretora = cTelveTro.insereUrl(_url_dominio_corretora);
                    }

                    proposta.Importar_MULTICODIGO_EDIWEB(controle, 
                                                         corretor, 
                                                         filial, 
                                                         path, 
                                                         CWB.vPATH_EDIWEB_SUL_AMERICA_SEGUROS);

                    try
                    {
                        erros = proposta.DsDataset.Tables["dtErros"].Rows.Count;
                        if (proposta.DsDataset.Tables["dtErros"].Rows.Count > 0)
                        {
                            rd = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            Session[Nome_Session_Rel] = proposta.visualizarRelatorioErros(vRelatorio_VersaoRelease, vTitulo_Rel, rcaminho_jallevio);
                            LkVisualizarRelatorio.Visible = true;
                        }

                        _body_email += feedBackUsuarioPropostasImportadas(proposta.QtdPropostasLidas,
                                                                   proposta.QtdPropostasImportadas,
                                                                   proposta.QtdPropostasNaoImportadas,
                                                                   proposta.QtdPropostasJaExiste,
                                                                   proposta.QtdPropostasAntiga,
                                                                   proposta,
                                                                   proposta.QtdEndossos,
                                                                   proposta.ArquivosHoje) + "<br>";
                    }
                    catch
                    {
                        erroNaoFoiPossivelVisualizarRelatorio(seguradora.Fantasia);
                    }
                }
                catch (Exception exception)
                {
                    erro_importacao = erroNaImportacao(exception.Message);
                }
            } 
            #endregion

            // End time is taken once the importer returns, before the DBA address lookup and the
            // PDF export. The Stopwatch keeps running, though, so the processing time printed
            // later includes those steps.
            HoraFim = System.DateTime.Now;

            vConnectionString = dAO.Conexao().ConnectionString;

            CControles cControles = new CControles(vConnectionString);

            // Defaults for the normal case: no copy to the user and an empty host_smtp. Only the
            // fallback below changes them.
            bool enviarCopiaUsuario = false;
            host_smtp = "";

            // pega email do dba no jallevio
            try
            {
                // Only an exception triggers the fallback. An empty address returned without an
                // exception is used as it is.
                email_dba = cControles.getEmailDBA();
            }
            catch
            {
                // On a fresh instance email_dba is still null here, so the fallback always runs
                // once entered. The user's Session e-mail becomes the recipient, EMAIL_WINBONUS
                // goes into host_smtp, and a copy goes to the user. If the user has no e-mail,
                // EMAIL_WINBONUS itself becomes the recipient. A missing Session["e_mail"] throws
                // from inside this catch.
                if (email_dba == null || email_dba.Trim() == Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA)
                {
                    email_dba = Session["e_mail"].ToString();
                    if (email_dba.Trim() == Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA)
                    {
                        email_dba = Meldarel.Lib.Constantes.CWB.EMAIL_WINBONUS;
                    }
                    else
                    {
                        host_smtp = Meldarel.Lib.Constantes.CWB.EMAIL_WINBONUS;
                        enviarCopiaUsuario = true;
                    }
                }
            }
            
            // Salva o relatório de erros no diretório de aplicação jallevio
            if (erros > 0)
            {
                // Exports rd to PDF and appends its link to _body_email. This call isn't wrapped,
                // so any failure that salvarRelatorioDeErros throws ends the click without sending
                // the completion notice.
                salvarRelatorioDeErros(rd, seguradora.getFantasia());
            }

            // The header is put in front of what has built up, so the final order is header,
            // importer summary, report link, then the Obs and Erro lines. Elapsed time is rounded
            // to whole seconds before conversion; for example, 125.6 s becomes 126.
            _body_email = "<br><div align='center'><b>Importação de Propostas executada em " + DateTime.Now.ToString("dd/MM/yyyy")
                            + "</b></div><br><br>Seguradora: " + seguradora.getFantasia()
                            + "<br><font color=\"blue\"> Início da Importaçãö: " + HoraInicio.ToString("HH:mm:ss")
                            + "<br>Término da Importaçãö: " + HoraFim.ToString("HH:mm:ss")
                            + "<br>Tempo de Processamento: " + cTelveTro.converterTotalDeSegundosEmHoraMinutoSegundos(Math.Round(cronometro.Elapsed.TotalSeconds))
                            + " </font> <br><br>Usuário: " + Session["unome"].ToString().ToUpper()
                            + "<br><br>" + _body_email;


            // Any message left in LblInforma during this import, such as the report-view failure,
            // is carried into the e-mail.
            if (LblInforma.Text != Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA)
            {
                _body_email += "<br>Obs: " + LblInforma.Text + "<br>";
            }

            if (erro_importacao != Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA)
            {
                _body_email += "<br>Erro: " + erro_importacao + "<br>";
            }

            // informa que foi uma importação WEB, via PORTAL
            try
            {
                string banco = vConnectionString;
                string mensagem = Meldarel.Lib.Constantes.CWB.APPLICATIONNAME_JALLEVIO + " - Importação manual de propostas finalizada";
                

                // Completion notice to email_dba. It carries the PDF list as attachments
                // (non-empty only outside cloud mode) and the user's Session e-mail for the
                // optional copy. Failures are swallowed.
                cTelveTro.notificarDBA(banco, mensagem, _body_email, email_dba, _url_dominio_corretora, host_smtp, Meldarel.Lib.Constantes.CWB.VPATH_WINBONUS, cTelveTro.Aplicativo.JALLEVIO, ehCloudMELDAREL, false, "", ArquivosPDFs, enviarCopiaUsuario, Session["e_mail"].ToString(), true);
            }
            catch
            {
            }
        }
        else
        {
            // No files were found, so this shows the message set by the upload or folder check
            // above.
            LblInforma.Visible = true;
        }
    }
    /// <summary>
    /// Exports the error report as a PDF into this import's own error folder under the application,
    /// and appends a link to it to _body_email. Outside cloud mode, the link points at the current
    /// request's host and the file is also queued as an e-mail attachment. In cloud mode, the link
    /// uses the domain alias and nothing is attached. Any failure is thrown again with the original
    /// message.
    /// </summary>
    private void salvarRelatorioDeErros(ReportDocument rd, string fantasia)
    {
        try
        {
            // The relative folder is two path constants plus _nome_pasta_erro, so each import gets
            // its own timestamped subfolder. The full path adds the getCaminhoJALLEVIO root in
            // front.
            string pastaLocalServidorParaSalvarRelatorio = CWB.vPATH_WEB_PROP_AUTO + CWB.vPATH_WEB_PROP_AUTO_ERRO + _nome_pasta_erro;
            string pathFullServidorParaSalvarRelatorio = cTelveTro.getCaminhoJALLEVIO(false) + pastaLocalServidorParaSalvarRelatorio;

            CArquivoValidadorCloudMELDAREL anexarPDF = new CArquivoValidadorCloudMELDAREL();
            // The folder is created on first use. CreateDirectory also creates any missing parent
            // folders.
            if (!Directory.Exists(pathFullServidorParaSalvarRelatorio))
                Directory.CreateDirectory(pathFullServidorParaSalvarRelatorio);

            // Characters Windows forbids in file names, plus the curly quote and the space, become
            // underscores. For example, "Foo: Bar/X" becomes "Foo__Bar_X", giving the file name
            // "Erro_Foo__Bar_X_PRO.pdf".
            fantasia = fantasia.Replace('\\', '_');
            fantasia = fantasia.Replace('/', '_');
            fantasia = fantasia.Replace('|', '_');
            fantasia = fantasia.Replace('<', '_');
            fantasia = fantasia.Replace('>', '_');
            fantasia = fantasia.Replace('*', '_');
            fantasia = fantasia.Replace(':', '_');
            fantasia = fantasia.Replace('"', '_');
            fantasia = fantasia.Replace('“', '_');
            fantasia = fantasia.Replace(' ', '_');

            // ExportToDisk then writes rd in PDF format to the full folder path plus this name.
            string nomeArquivoGeradoPdfServidor = "Erro_" + fantasia + "_PRO.pdf";

            // path completo (server) + nome do arquivo gerado
            rd.ExportToDisk(CrystalDecisions.Shared.ExportFormatType.PortableDocFormat, pathFullServidorParaSalvarRelatorio + nomeArquivoGeradoPdfServidor);

            string linkRelatorio_EMail = Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA;
            // Both slash kinds become %2F for the link. A relative folder a\b\c// becomes
            // a%2Fb%2Fc%2F%2F, followed by the PDF name.
            string pastaLocalServidorParaSalvarRelatorioEncoded = pastaLocalServidorParaSalvarRelatorio.Replace("\\", "%2F").Replace("/", "%2F");
            // Outside cloud mode, the link reuses this request's host and adds a colon and the
            // port only when the port isn't the scheme default; 8080 is appended, 80 is not. The
            // PDF is also queued for attachment.
            if (!ehCloudMELDAREL)
            {
                linkRelatorio_EMail = "http://" +
                                             Request.Url.Host + 
                                             (Request.Url.IsDefaultPort ? Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA : ":" + Request.Url.Port) +
                                             "/jallevio/" + pastaLocalServidorParaSalvarRelatorioEncoded +
                                             nomeArquivoGeradoPdfServidor;

                // Anexa o relatório de erro na lista para envio no email
                AcrescentarAnexoListaPDF(nomeArquivoGeradoPdfServidor, pathFullServidorParaSalvarRelatorio);

            }
            else
            {
                // Cloud mode builds the link from _url_dominio_corretora, which the importer
                // branch set from Application state.
                linkRelatorio_EMail = "http://" + 
                                             _url_dominio_corretora +
                                             ".portal-corretora.example/" + pastaLocalServidorParaSalvarRelatorioEncoded +
                                             nomeArquivoGeradoPdfServidor;
            }

            // Appended after the importer summary, and before BtImportar_Click prepends the
            // header.
            _body_email += "Relatório de Erros: <a href=\"" + linkRelatorio_EMail + "\">Clique Aqui</a><br><br>";
        }
        catch (Exception ex)
        {
            // The new exception keeps only the message text of the original failure.
            throw new Exception(ex.Message);
        }
    }
    /// <summary>
    /// Joins folder and name by plain concatenation, so the folder must end with a separator; the
    /// _nome_pasta_erro suffix ensures it does.
    /// </summary>
    private void AcrescentarAnexoListaPDF(string nome, string diretorio)
    {
        string caminho = diretorio + nome;
        ArquivosPDFs.Add(caminho);
    }

    #region Mensagens de Aviso
    /// <summary>
    /// Shows a validation message together with the spacer label. Callers return right after it, so
    /// no import runs.
    /// </summary>
    protected void informarErro(string erro)
    {
        LblInforma.Text = erro;
        LblInforma.Visible = true;
        LblPularLinha.Visible = true;
    }

    #endregion

    #endregion

    #region ELEMENTOS DO TOPO DA PÁGINA
    /// <summary>
    /// Content pages reach the header labels through these properties. The title is forwarded to
    /// the outer master's label rather than to a control of this page.
    /// </summary>
    public Label LabelTituloPagina
    {
        get { return Master.LabelTituloPagina; }
        set { Master.LabelTituloPagina = value; }
    }

    public Label LabelTituloNomeSeguradora
    {
        get { return LblTituloNomeSeguradora; }
        set { LblTituloNomeSeguradora = value; }
    }

    public Label LabelFantasiaSeguradora
    {
        get { return LblFantasiaSeguradora; }
        set { LblFantasiaSeguradora = value; }
    }

    /// <summary>
    /// The registration checks, the importer branch and the cloud folder switch all compare this
    /// label's text, so it must hold the insurer code when they run.
    /// </summary>
    public Label LabelCodigoSeguradora
    {
        get { return LblCodigoSeguradora; }
        set { LblCodigoSeguradora = value; }
    }

    public Label LabelTituloCantoDireito
    {
        get { return LblTituloCantoDireito; }
        set { LblTituloCantoDireito = value; }
    }
    #endregion

    #region Upload
    /// <summary>
    /// File-selection mode creates the per-user temp folder that Page_Load deletes on first load.
    /// It also greys out the server-path labels, since the path isn't required in that mode.
    /// Clearing the box re-enables the labels but leaves the folder in place.
    /// </summary>
    protected void ChecksSelecionarArquivos_CheckedChanged(object sender, EventArgs e)
    {
        if (ChecksSelecionarArquivos.Checked)
        {
            Directory.CreateDirectory(this.Server.MapPath("~/temp/importacao/" + Session["unome"].ToString()));

            CLabel.desabilitaLabel(Caminho);
            CLabel.desabilitaLabel(LblTituloCaminhoImportacao);
        }
        else
        {
            CLabel.habilitaLabel(Caminho);
            CLabel.habilitaLabel(LblTituloCaminhoImportacao);
        }
    }
    /// <summary>
    /// Hides the link, then opens the report viewer with num set to the Identificador_Session saved
    /// in ViewState by the import, not this instance's value. ViewState holds that key only after
    /// an import in which files were found, and ToString on a missing key throws.
    /// </summary>
    protected void LkVisualizarRelatorio_Click(object sender, EventArgs e)
    {
        LkVisualizarRelatorio.Visible = false;

        // Passing true makes ScriptManager wrap the text in script tags. The fixed window name
        // Graph means repeated clicks reuse the same browser window.
        ScriptManager.RegisterStartupScript(this.Page, this.Page.GetType(), Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA, "window.open('" + Meldarel.Lib.Constantes.CWB.NOME_PAGINA_REL_JALLEVIO
                                                                                                                                                                              + "?num="
                                                                                                                                                                              + ViewState["Identificador_Session"]
                                                                                                                                                                              .ToString()
                                                                                                                                                                              + "' ,'Graph','height=100000,width=100000,top=0,left=0,screenX=0,screenY=0,status=yes,scrollbars=yes,toolbar=yes,resizable=yes,maximized=yes,menubar=yes,location=yes');", true);
    }

    /// <summary>
    /// Saves the posted files into the import folder without importing them, resolving the folder
    /// the same way BtImportar_Click does. The folder must exist on the server; otherwise an
    /// invalid-path message is shown.
    /// </summary>
    protected void BtUpload_Click(object sender, EventArgs e)
    {
        if (FuUploadArquivos.HasFile)
        {
            LblInforma.Visible = false;
            LblPularLinha.Visible = false;

            // se é cloud MELDAREL ou não
            ehCloudMELDAREL = Convert.ToBoolean(Session[Meldarel.Lib.Constantes.CWB.SESSION_KEY_EHCLOUDLDA]);
            // Re-read from Session, since field values don't survive between requests. In cloud
            // mode, a hidden-field value outside the application folder becomes OP_STRING_VAZIA
            // and then fails the Directory.Exists check below.
            if (ehCloudMELDAREL.Equals(true) || ehCloudMELDAREL.Equals("True"))
            {
                CaminhoImp = caminhoDentroDaAplicacao(cTelveTro.protegerSqlInjection(Aux_Imp_Cloud.Value));
            }
            else
            {
                CaminhoImp = cTelveTro.protegerSqlInjection(TxtCaminho.Text);
            }

            if (System.IO.Directory.Exists(CaminhoImp))
            {
                string path = CaminhoImp;

                // salva o arquivo no path indicado
                HttpFileCollection hfc = Request.Files;
                for (int i = 0; i < hfc.Count; i++)
                {
                    HttpPostedFile hpf = hfc[i];
                    if (hpf.ContentLength > 0)
                    {
                        // Path.GetFileName keeps only the file-name part of the client's name
                        // before it is joined to the folder. Each save has its own try, so one
                        // failure doesn't stop the remaining files.
                        string File_name = cTelveTro.protegerSqlInjection((Path.GetFileName(hpf.FileName)), "xml; txt");

                        try
                        {
                            hpf.SaveAs(path + File_name);
                        }
                        catch
                        {
                            LblInformaUploadRealizado.Text = hpf.FileName + " não foi adicionado ao servidor.";
                        }
                    }
                }

                // With one posted entry, the message uses FuUploadArquivos.FileName. With more, it
                // reports hfc.Count; for example, 3 entries give "3 arquivos foram adicionados".
                if (hfc.Count > 1)
                {
                    LblInformaUploadRealizado.Text = hfc.Count.ToString() + " arquivos foram adicionados na pasta de importação do servidor.";
                }
                else
                {
                    LblInformaUploadRealizado.Text = FuUploadArquivos.FileName + " foi adicionado na pasta de importação do servidor.";
                }
                LblInformaUploadRealizado.Visible = true;
            }
            else
            {
                // Reached when the resolved folder is empty or missing on the server. No file is
                // saved in that case.
                LblInforma.Text = "Caminho para Upload inválido no servidor.";
                LblInforma.Visible = true;
                LblInformaUploadRealizado.Visible = false;
            }
        }
        else
        {
            // No file in the upload control, so nothing is resolved or saved.
            LblInforma.Text = "Nenhum arquivo foi adicionado para a realização do upload.";
            LblInforma.Visible = true;
            LblPularLinha.Visible = true;
            LblInformaUploadRealizado.Visible = false;
        }
    }

    #endregion
    #region Metodos auxiliares
    /// <summary>
    /// Returns caminho unchanged when its full path lies inside pathWinbonus, or inside the
    /// process's current directory when pathWinbonus is empty; otherwise it returns
    /// OP_STRING_VAZIA. Null or empty input is returned as given. Any exception from path
    /// resolution, such as one caused by illegal characters, also gives OP_STRING_VAZIA.
    /// </summary>
    private string caminhoDentroDaAplicacao(string caminho)
    {
        if (string.IsNullOrEmpty(caminho))
            return caminho;
        try
        {
            // The root always ends in exactly one separator, which keeps out sibling folders
            // sharing the prefix. With root X:\base\, X:\base\imp\a passes but X:\based\a fails.
            string raiz = Path.GetFullPath(string.IsNullOrEmpty(pathWinbonus) ? "." : pathWinbonus)
                              .TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            // GetFullPath resolves relative and .. segments before the comparison, so
            // X:\base\..\other is compared as X:\other and fails.
            string completo = Path.GetFullPath(caminho);
            // The comparison ignores case, as Windows paths do. On a match the original string is
            // returned, not the normalized one.
            if (completo.StartsWith(raiz, StringComparison.OrdinalIgnoreCase))
                return caminho;
        }
        catch
        {
        }
        return Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA;
    }
    /// <summary>
    /// Shows the message in the modal and turns off the import and upload buttons, the file upload
    /// and the selection checkbox. Enabled state is kept in ViewState, so the controls stay off on
    /// later postbacks. When called twice, the second text replaces the first in the modal.
    /// </summary>
    private void desabilitaImportacao(string texto)
    {
        AlertaModalCaminhoNaoCadastrado.Texto = texto;
        AlertaModalCaminhoNaoCadastrado.Show();
        
        CBotao.desabilitaBotao(BtImportar);
        CBotao.desabilitaBotao(BtUpload);
        CFileUpload.desabilitaFileUpload(FuUploadArquivos);
        ChecksSelecionarArquivos.Enabled = false;
    }
    /// <summary>
    /// Sets the on-screen summary and returns the e-mail fragment for one import. With zero
    /// proposals read, the label says nothing was read in importacao_proposta.Path, adding
    /// endorsements when any exist, and the e-mail gets the same text. Otherwise the label lists
    /// every counter on its own line, and the e-mail lists them on one line.
    /// </summary>
    private string feedBackUsuarioPropostasImportadas(int propostas_lidas, int propostas_importadas, int propostas_nao_importadas, int propostas_ja_existem, int proposta_antiga, ImportacaoProposta.ImportacaoProposta importacao_proposta, int endossos = 0, int arquivosHoje = 0)
    {
        string email_body = "";
        if (propostas_lidas == 0)
        {
            if (ehCloudMELDAREL)
            {
                // In cloud mode, only the part of Path from vPATH_IMP_SEGURADORAS onward is shown,
                // after ..\. Path must contain that constant; otherwise IndexOf returns -1 and
                // Substring throws, which the caller's inner catch turns into the report-view
                // message.
                if (endossos > 0) LblInformarSucessoImportacao.Text = "Não existem propostas a serem lidas nos arquivos em <br>..\\" + importacao_proposta.Path.Substring(importacao_proposta.Path.IndexOf(Meldarel.Lib.Constantes.CWB.vPATH_IMP_SEGURADORAS), (importacao_proposta.Path.Length - importacao_proposta.Path.IndexOf(Meldarel.Lib.Constantes.CWB.vPATH_IMP_SEGURADORAS))) + ". <br>Endossos: " + endossos;
                else
                    LblInformarSucessoImportacao.Text = "Não existem propostas a serem lidas nos arquivos em <br>..\\" + importacao_proposta.Path.Substring(importacao_proposta.Path.IndexOf(Meldarel.Lib.Constantes.CWB.vPATH_IMP_SEGURADORAS), (importacao_proposta.Path.Length - importacao_proposta.Path.IndexOf(Meldarel.Lib.Constantes.CWB.vPATH_IMP_SEGURADORAS))) + ".";
            }
            else
            {
                // Outside cloud mode, the full importer path is shown as it is.
                if (endossos > 0) LblInformarSucessoImportacao.Text = "Não existem propostas a serem lidas nos arquivos em <br>" + importacao_proposta.Path + ". <br>Endossos: " + endossos;
                else
                    LblInformarSucessoImportacao.Text = "Não existem propostas a serem lidas nos arquivos em <br>" + importacao_proposta.Path + ".";
               }


            // The e-mail gets exactly the label text in this case, including its HTML line breaks.
            email_body += LblInformarSucessoImportacao.Text;
            LblInformarSucessoImportacao.Visible = true;
        }
        else
        {
            // arquivosHoje and endossos default to 0 when not passed. The label always lists
            // Endossos, while the e-mail line adds it only when above 0.
            LblInformarSucessoImportacao.Text = "Importação concluída com sucesso!<br>" +
                                                "Arquivos da data: " + arquivosHoje.ToString() + "<br>" +
                                                "Lidas: " + propostas_lidas.ToString() + "<br>" +
                                                "Importadas: " + propostas_importadas.ToString() + "<br>" +
                                                "Não Importadas: " + propostas_nao_importadas.ToString() + "<br>" +
                                                "Já Existem: " + propostas_ja_existem.ToString() + "<br>" +
                                                "Antigas: " + proposta_antiga.ToString() + "<br>" +
                                                "Endossos: " + endossos.ToString();

            LblInformarSucessoImportacao.Visible = true;

            // Counters are separated by three HTML non-breaking spaces so they stay on one line in
            // the e-mail. Lidas 10 and Importadas 8 appear side by side.
            email_body = email_body + "Arquivos da data: " + arquivosHoje + "&nbsp;&nbsp;&nbsp;";
            email_body = email_body + "Lidas: " + propostas_lidas + "&nbsp;&nbsp;&nbsp;";
            email_body = email_body + "Importadas: " + propostas_importadas + "&nbsp;&nbsp;&nbsp;";
            email_body = email_body + "Não Importadas: " + propostas_nao_importadas + "&nbsp;&nbsp;&nbsp;";
            email_body = email_body + "Já Existem: " + propostas_ja_existem + "&nbsp;&nbsp;&nbsp;";
            email_body = email_body + "Antigas: " + proposta_antiga + "&nbsp;&nbsp;&nbsp;";
            if (endossos > 0)
                email_body = email_body + "Endossos: " + endossos + "&nbsp;&nbsp;&nbsp;";
        }

        return email_body;
    }
    /// <summary>
    /// Used when reading dtErros, building the report or building the summary fails after an
    /// import. The import itself is not treated as failed.
    /// </summary>
    private void erroNaoFoiPossivelVisualizarRelatorio(string fantasia_seguradora)
    {
        LblInforma.Text = "Não foi possível visualizar o relatório de avisos/erros da importação de propostas da seguradora " + fantasia_seguradora + ".";
        LblInforma.Visible = true;
        LblPularLinha.Visible = true;
    }
    /// <summary>
    /// Shows the generic failure text plus, when msgErro isn't blank, a newline and the trimmed
    /// message. It returns the full text so BtImportar_Click can add it to the e-mail as the Erro
    /// line.
    /// </summary>
    private string erroNaImportacao(string msgErro = "")
    {
        LblInforma.Text = "Não foi possível continuar a importação, ocorreu um erro no arquivo de Importacão. Contate o Administrador do Sistema.";

        if (!msgErro.Trim().Equals(Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA))
        {
            LblInforma.Text += "\nErro: " + msgErro.Trim();
        }
        
        LblInforma.Visible = true;
        LblPularLinha.Visible = true;

        return LblInforma.Text;
    }
    /// <summary>
    /// Verifica se a seguradora está cadastrada no jallevio
    /// </summary>
    private bool  verificaSeSeguradoraEstaCadastrada()
    {
        // Checks the label's insurer code and, for the imp_SEG_COD_SUSEP_VELBEREL code, a second
        // registration code as well. Either one missing returns false and disables the import. The
        // sanitized code is also left in vLblCodigoSeguradora_Text.
        vLblCodigoSeguradora_Text = cTelveTro.protegerSqlInjection(LblCodigoSeguradora.Text);

        bool segurdoraCadastrada = true;

        CSeguradora seguradora = new CSeguradora(Application["CS"].ToString(), vLblCodigoSeguradora_Text);

        if (!seguradora.verificaSeguradoraEstaCadastrada())
        {
            segurdoraCadastrada = false;

            desabilitaImportacao("A Seguradora " + LblTituloNomeSeguradora.Text + " não está cadastrada no Sistema ou está com o SUSEP incorreto.");
        }

        // Compreensão de que a porto que faz as importações de propostas da itaú
        if (vLblCodigoSeguradora_Text.Equals(Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_VELBEREL)) // se é velberel, verificará se a seguradora itaú está cadastrada
        {
            // Runs even when the first check failed, so both messages can be raised; the modal
            // ends up with the second one.
            seguradora = new CSeguradora(Application["CS"].ToString(), Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_ITAU);

            if (!seguradora.verificaSeguradoraEstaCadastrada())
            {
                segurdoraCadastrada = false;

                desabilitaImportacao("A Seguradora Itaú (código susep: " + Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_ITAU + ") não está cadastrada no Sistema ou está com o SUSEP incorreto.");
            }
        }

        // True only when every check that ran found its insurer registered.
        return segurdoraCadastrada;
    }
    /// <summary>
    /// Verifica se é cloud MELDAREL e muda o nome do path de Caminho
    /// </summary>
    private void VerificaSeEhNuvem()
    {
        // Reads ehCloudMELDAREL as set by Page_Load, so it must be called after that assignment.
        // In cloud mode it shows the cloud path box, maps the insurer code to its folder constant,
        // creates that folder under pathWinbonus if needed, and stores the full path in
        // Aux_Imp_Cloud. A code not listed leaves Aux_Imp_Cloud as it was.
        try
        {
            
            if (ehCloudMELDAREL.Equals(true) ||
                ehCloudMELDAREL.Equals("True")
                )
            {


                // The cloud path box only displays a shortened path. The click handlers read the
                // hidden field instead.
                CaminhoCloud.Visible = true;
                TxtCaminhoCloud.Visible = true;

                Caminho.Text = "Caminho Local: ";

                
                // Each case repeats one pattern with a different vPATH_IMP_PROP_E_APOE constant,
                // so adding a code means adding a case with its constant. Codes are compared as
                // exact text against the label, so extra spaces won't match any case.
                switch(LabelCodigoSeguradora.Text)
                {
                    case "5177":
                        // A creation failure disables the import, but the path fields are still
                        // filled below.
                        if (!Directory.Exists(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_ALLIANZ))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_ALLIANZ);
                            }
                            catch
                            {
                                desabilitaImportacao("Não foi possível criar o diretório de importação do sevidor cloud. Entre em contato com a MELDAREL.");
                            }
                        }

                        // The text box shows ...\ plus the constant without its first 12
                        // characters, while the hidden field keeps the full path for the click
                        // handlers. A constant shorter than 12 characters would make Substring
                        // throw, ending in the outer catch message.
                        TxtCaminhoCloud.Text = "...\\" + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_ALLIANZ.Substring(12);
                        Aux_Imp_Cloud.Value = pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_ALLIANZ;

                        break;
                    case "5355":
                        if (!Directory.Exists(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_AZUL))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_AZUL);
                            }
                            catch
                            {
                                desabilitaImportacao("Não foi possível criar o diretório de importação do sevidor cloud. Entre em contato com a MELDAREL.");
                            }
                        }

                        TxtCaminhoCloud.Text = "...\\" + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_AZUL.Substring(12);
                        Aux_Imp_Cloud.Value = pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_AZUL;

                        break;
                    case "5444":
                        if (!Directory.Exists(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_BRADESCO))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_BRADESCO);
                            }
                            catch
                            {
                                desabilitaImportacao("Não foi possível criar o diretório de importação do sevidor cloud. Entre em contato com a MELDAREL.");
                            }
                        }

                        TxtCaminhoCloud.Text = "...\\" + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_BRADESCO.Substring(12);
                        Aux_Imp_Cloud.Value = pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_BRADESCO;

                        break;
                    case "6572":
                        if (!Directory.Exists(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_HDI))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_HDI);
                            }
                            catch
                            {
                                desabilitaImportacao("Não foi possível criar o diretório de importação do sevidor cloud. Entre em contato com a MELDAREL.");
                            }
                        }

                        TxtCaminhoCloud.Text = "...\\" + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_HDI.Substring(12);
                        Aux_Imp_Cloud.Value = pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_HDI;

                        break;
                    case "5185":
                        if (!Directory.Exists(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_LIBERTY))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_LIBERTY);
                            }
                            catch
                            {
                                desabilitaImportacao("Não foi possível criar o diretório de importação do sevidor cloud. Entre em contato com a MELDAREL.");
                            }
                        }

                        TxtCaminhoCloud.Text = "...\\" + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_LIBERTY.Substring(12);
                        Aux_Imp_Cloud.Value = pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_LIBERTY;

                        break;
                    case "6238":
                        if (!Directory.Exists(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_MAPFRE))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_MAPFRE);
                            }
                            catch
                            {
                                desabilitaImportacao("Não foi possível criar o diretório de importação do sevidor cloud. Entre em contato com a MELDAREL.");
                            }
                        }

                        TxtCaminhoCloud.Text = "...\\" + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_MAPFRE.Substring(12);
                        Aux_Imp_Cloud.Value = pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_MAPFRE;

                        break;
                    case "5886":
                        if (!Directory.Exists(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_PORTO))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_PORTO);
                            }
                            catch
                            {
                                desabilitaImportacao("Não foi possível criar o diretório de importação do sevidor cloud. Entre em contato com a MELDAREL.");
                            }
                        }

                        TxtCaminhoCloud.Text = "...\\" + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_PORTO.Substring(12);
                        Aux_Imp_Cloud.Value = pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_PORTO;

                        break;
                    case "5720":
                        if (!Directory.Exists(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_ALVAVIK))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_ALVAVIK);
                            }
                            catch
                            {
                                desabilitaImportacao("Não foi possível criar o diretório de importação do sevidor cloud. Entre em contato com a MELDAREL.");
                            }
                        }

                        TxtCaminhoCloud.Text = "...\\" + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_ALVAVIK.Substring(12);
                        Aux_Imp_Cloud.Value = pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_ALVAVIK;

                        break;
                    case "5118":
                        if (!Directory.Exists(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_SAS))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_SAS);
                            }
                            catch
                            {
                                desabilitaImportacao("Não foi possível criar o diretório de importação do sevidor cloud. Entre em contato com a MELDAREL.");
                            }
                        }

                        TxtCaminhoCloud.Text = "...\\" + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_SAS.Substring(12);
                        Aux_Imp_Cloud.Value = pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_SAS;

                        break;
                    case "5916":
                        if (!Directory.Exists(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_TOKIO))
                        {
                            try
                            {
                                Directory.CreateDirectory(pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_TOKIO);
                            }
                            catch
                            {
                                desabilitaImportacao("Não foi possível criar o diretório de importação do sevidor cloud. Entre em contato com a MELDAREL.");
                            }
                        }

                        TxtCaminhoCloud.Text = "...\\" + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_TOKIO.Substring(12);
                        Aux_Imp_Cloud.Value = pathWinbonus + Meldarel.Lib.Constantes.CWB.vPATH_IMP_PROP_E_APOE_TOKIO;

                        break;
                    // Any other code gets no cloud folder, so a click in cloud mode would resolve
                    // CaminhoImp from whatever Aux_Imp_Cloud already holds.
                    default: break;
                }

                    // Integration status text for the same insurer code, looked up in cloud mode
                    // only.
                    CEdiweb cEdiweb = new CEdiweb(Application["CS"].ToString());
                    LabelStatusIntegracaoEdiweb.Text = cEdiweb.consultaStatusClienteEdiweb_PorSusepSeguradora(LabelCodigoSeguradora.Text);
                }
            else if (ehCloudMELDAREL.Equals(false) ||
                        ehCloudMELDAREL.Equals("False"))
            {
                // Non-cloud mode only relabels the path caption; verificaSeExisteCaminhoCadastrado
                // has already checked the folder.
                Caminho.Text = "Caminho no Servidor:";
            }
            else if (ehCloudMELDAREL.Equals(null) ||
                        ehCloudMELDAREL.Equals(""))
            {
                desabilitaImportacao("Não foi possível checar se é Cloud MELDAREL, por favor, entre em contato com a MELDAREL.");
            }
        }
        catch
        {
            // Any exception during setup, including one from a case's Substring or from the
            // CEdiweb lookup, disables the import with this message.
            desabilitaImportacao("Não foi possível checar se é Cloud MELDAREL, por favor, entre em contato com a MELDAREL.");
        }
    }
    /// <summary>
    /// Resets the result controls so a click starts without messages from a previous postback. The
    /// report link stays hidden until new dtErros rows show it again.
    /// </summary>
    private void limparFeedbacks()
    {
        LblInformaUploadRealizado.Text          = Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA;
        LblInformaUploadRealizado.Visible       = false;

        LblInformarSucessoImportacao.Text       = Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA;
        LblInformarSucessoImportacao.Visible    = false;

        LkVisualizarRelatorio.Visible           = false;

        LblInforma.Text                         = Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA;
        LblInforma.Visible                      = false;
    }
    #endregion

    #endregion /// ----- ////// Controle de Eventos


    /// <summary>
    /// Runs on every request, since ASP.NET builds a new master page instance each time. The
    /// timestamp fields and the PDF list are therefore per request, and only ViewState or Session
    /// carries values further.
    /// </summary>
    public ImportacaoPropostas()
    {
        // Day, month, four-digit year, then the hour on the 12-hour clock (hh), minutes and
        // seconds. This text becomes both the Session key suffix and the num value of the report
        // link.
        Identificador_Session = DateTime.Now.ToString("ddMMyyyyhhmmss");
        // Read once per request; the cloud folder cases and the root check in
        // caminhoDentroDaAplicacao both depend on it.
        pathWinbonus = CWinbonus.getCaminhoAplicacaoWINBONUS();

        _body_email = Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA;
        // Date and time use hyphens, so the folder name holds no characters that Windows paths
        // forbid. The trailing // lets the PDF name be appended directly.
        _nome_pasta_erro = "Importacao_" + System.DateTime.Now.ToString("dd-MM-yyyy") + "_" + System.DateTime.Now.ToString("HH-mm-ss") + "//";

        // Created empty here so AcrescentarAnexoListaPDF can add to it without a null check. It is
        // passed to the completion notice even when empty.
        ArquivosPDFs = new List<string>();

        _url_dominio_corretora = Meldarel.Lib.Constantes.CWB.OP_STRING_VAZIA;
    }
}
