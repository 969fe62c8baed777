/*
 * Loads the configuration record from the controles table into the page's text boxes, drop-down
 * and logo images, and writes edits back with a parameterized UPDATE on save. Logo uploads are
 * checked by montarCaminhoArquivoLogo and saved to the folder given by CLogo. The delete buttons
 * only hide the images. On save, hidden logos are cleared in the table and removed from disk. A
 * shared SqlCommand and SqlDataReader serve every query, and Page_Load binds the command's
 * connection on each request before any click handler runs. Members of the administrator or
 * Meldarel group also get three buttons that start scheduling utilities.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Meldarel.Lib;


public partial class configuracao : System.Web.UI.Page
{

    /// <summary>
    /// DAO whose connection backs cmd; AbrirBanco and FecharBanco bracket every query on this page.
    /// </summary>
    CUsuarioDAO ud = new CUsuarioDAO();
    /// <summary>
    /// One command object reused by every query here; each method overwrites CommandText, and
    /// BtSalvar_Click clears Parameters before and after use so none carry into another query.
    /// </summary>
    SqlCommand cmd = new SqlCommand();
    /// <summary>
    /// Reader held in a field while buscaDadosConfiguracao or atualizaLogo passes it to
    /// verificaLogoExiste, which reads the logo columns from it.
    /// </summary>
    SqlDataReader reader;

    /// <summary>
    /// Set only on first load from the user's group; on postbacks it stays false, and the buttons
    /// keep their visibility through view state.
    /// </summary>
    private bool _exibirBotoesEspeciaisDeExecucaoDosUtiltariosdeAgendamento = false;

    protected void Page_Load(object sender, EventArgs e)
    {

        CUsuarioDAO usuarioDAO = new CUsuarioDAO();

        // Stores the access check for the current page's file name, e.g. "configuracao.aspx" taken
        // from the request path.
        this.ViewState["acesso_total"] = usuarioDAO.verificaUsuarioTemAcessoPagina(System.IO.Path.GetFileName(System.Web.HttpContext.Current.Request.FilePath));

        // An expiry of zero plus the no-cache headers keep browsers from showing a stale copy when
        // the save redirects here.
        Response.Expires = 0;
        Response.AddHeader("pragma", "no-cache");
        Response.AddHeader("cache-control", "private");
        Response.CacheControl = "no-cache";

        // Bound on every request, postbacks included, because cmd is a new instance each time and
        // the click handlers run after Page_Load.
        cmd.Connection = ud.Conexao();

        if (!IsPostBack)
        {

            ((Label)this.Page.Master.FindControl("LblTituloPagina")).Text = "Configurações do Sistema";

            // Filling the controls only on first load keeps the user's edits across postbacks;
            // BtDesfazer_Click calls it again to discard them.
            buscaDadosConfiguracao();

            // Monta o menu

            CMenu menu = new CMenu();
            // Builds the side menu as for suporte.aspx, so this page appears under the Suporte
            // section labelled below.
            menu.montaTreeView("suporte.aspx", (TreeView)this.Page.Master.FindControl("TvMenuLateral"), false);

            Label texto = (Label)this.Page.Master.FindControl("LblTextoMenu");
            texto.Text = "Suporte";
            texto.Visible = true;

            // Requires Session["unome"] to be set, because a missing entry throws here; the name
            // is upper-cased before the group lookup.
            usuarioDAO.getGrupoByUsuarioNome(Session["unome"].ToString().ToUpper());

            // True for either the administrator or the Meldarel group description; any other group
            // hides the three utility buttons.
            _exibirBotoesEspeciaisDeExecucaoDosUtiltariosdeAgendamento = usuarioDAO.Grupo.Descricao.Equals(Meldarel.Lib.Constantes.CWB.GRUPO_ADMINISTRADOR) ||
                                                                         usuarioDAO.Grupo.Descricao.Equals(Meldarel.Lib.Constantes.CWB.GRUPO_MELDAREL);
            exibirBotoesEspeciaisDeExecucaoDosUtiltariosdeAgendamento(_exibirBotoesEspeciaisDeExecucaoDosUtiltariosdeAgendamento);

        }

    }

    /// <summary>
    /// Save flow: resolve the logo folder, decide per logo whether to set a new name, clear it or
    /// leave it, run one UPDATE, then redirect so the page reloads from the database.
    /// </summary>
    protected void BtSalvar_Click(object sender, EventArgs e)
    {


        // Folder where uploaded logo files are written; it is used both for saving new files and
        // deleting old ones.
        Meldarel.Lib.Logo.CLogo logo = new Meldarel.Lib.Logo.CLogo(Application["CS"].ToString(), CWinbonus.getCaminhoAplicacaoWINBONUS(), "W");
        string caminhoLogo = logo.getCaminhoLogos(false);

        string strLogoW = "";
        string strLogoE = "";
        string nomeLogoW = null;
        string nomeLogoE = null;

        // Every field passes through protegerSqlInjection and is then bound as a parameter rather
        // than concatenated into the SQL.
        string fantasia = cTelveTro.protegerSqlInjection(TxtNomeFantasia.Text, "");
        string codigoediweb = cTelveTro.protegerSqlInjection(TxtCodigoWeb.Text, "");
        string url = cTelveTro.protegerSqlInjection(TxtWebPage.Text, "");
        string telefone = cTelveTro.protegerSqlInjection(TxtTelComercial.Text, "");
        string fax = cTelveTro.protegerSqlInjection(TxtFax.Text, "");
        string email = cTelveTro.protegerSqlInjection(TxtEmailComercial.Text, "");
        string logradouro = cTelveTro.protegerSqlInjection(TxtLogadouro.Text, "");
        string bairro = cTelveTro.protegerSqlInjection(TxtBairro.Text, "");
        string cidade = cTelveTro.protegerSqlInjection(TxtCidade.Text, "");
        string cep = cTelveTro.protegerSqlInjection(TxtCep.Text, "");
        string uf = cTelveTro.protegerSqlInjection(TxtUf.Text, "");

        string dashboard_entidade_default_inicial = cTelveTro.protegerSqlInjection(ddlDashboardEntidadeDefaultInicial.SelectedValue, "");

        // Three outcomes per logo: a new upload adds a parameter, a hidden image clears the column
        // to '', and otherwise the SET fragment stays empty so the column is untouched.
        if (FuPaginaPrincipal.HasFile)
        {
            // GetFileName strips any directory part sent with the upload, leaving just the name
            // for the folder check.
            string nomeArquivoPaginaInicial = System.IO.Path.GetFileName(cTelveTro.protegerSqlInjection(FuPaginaPrincipal.FileName, ""));

            string caminhoArquivoPaginaInicial;
            try
            {
                // An invalid name or extension aborts the whole save before this file is written
                // and before the UPDATE runs.
                caminhoArquivoPaginaInicial = montarCaminhoArquivoLogo(caminhoLogo, nomeArquivoPaginaInicial);
            }
            catch (ArgumentException ex)
            {
                exibirMensagemDeErro(ex.Message);
                return;
            }
            FuPaginaPrincipal.SaveAs(caminhoArquivoPaginaInicial);

            // Leading comma because the fragment is appended after the last fixed column in the
            // SET list.
            strLogoW = ",logo_mdi=@logo_mdi";
            nomeLogoW = nomeArquivoPaginaInicial;
        }
        else
        {
            // Hidden means the user clicked the delete button; the stored name kept in ViewState
            // since the last load locates the old file.
            if (ImgLogoPrincipal.Visible == false)
            {
                strLogoW = ", logo_mdi = ''";

                if (System.IO.File.Exists(caminhoLogo + ViewState["logoprincipal"].ToString()))
                {
                    System.IO.File.Delete(caminhoLogo + ViewState["logoprincipal"].ToString());
                }
            }

        }

        // Same three-way handling as the main logo, applied to the report logo column logo.
        if (FuRelatorios.HasFile)
        {

            string nomeArquivoRelatorios = System.IO.Path.GetFileName(cTelveTro.protegerSqlInjection(FuRelatorios.FileName, ""));

            string caminhoArquivoRelatorios;
            try
            {
                caminhoArquivoRelatorios = montarCaminhoArquivoLogo(caminhoLogo, nomeArquivoRelatorios);
            }
            catch (ArgumentException ex)
            {
                exibirMensagemDeErro(ex.Message);
                return;
            }
            FuRelatorios.SaveAs(caminhoArquivoRelatorios);
            strLogoE = ",logo=@logo";
            nomeLogoE = nomeArquivoRelatorios;
        }
        else
        {
            if (ImgLogoRelatorio.Visible == false)
            {
                strLogoE = ", logo = ''";

                if (System.IO.File.Exists(caminhoLogo + ViewState["logorelatorio"].ToString()))
                {
                    System.IO.File.Delete(caminhoLogo + ViewState["logorelatorio"].ToString());
                }
            }

        }



        try
        {
            ud.AbrirBanco();
            // Column names are literal, and values come from the named parameters in
            // Constantes.CWB; with no WHERE clause the statement applies to every row of
            // controles. Example: if only a new report logo is uploaded, the SET list ends in
            // ",logo=@logo".
            cmd.CommandText = "update controles set fantasia="
                + Meldarel.Lib.Constantes.CWB.strPARAM_WB_CONTROLES_FANTASIA
                + ",url=" 
                + Meldarel.Lib.Constantes.CWB.strPARAM_WB_CONTROLES_URL
                + ",codigo_ediweb=" 
                + Meldarel.Lib.Constantes.CWB.strPARAM_WB_CONTROLES_CODIGOEDIWEB
                + ",e_mail=" 
                + Meldarel.Lib.Constantes.CWB.strPARAM_WB_CONTROLES_EMAIL
                + ",telefone=" 
                + Meldarel.Lib.Constantes.CWB.strPARAM_WB_CONTROLES_TELEFONE
                + ",fax=" 
                + Meldarel.Lib.Constantes.CWB.strPARAM_WB_CONTROLES_FAX
                + ",logradouro=" 
                + Meldarel.Lib.Constantes.CWB.strPARAM_WB_CONTROLES_LOGRADOURO
                + ",cidade=" 
                + Meldarel.Lib.Constantes.CWB.strPARAM_WB_CONTROLES_CIDADE
                + ",bairro=" 
                + Meldarel.Lib.Constantes.CWB.strPARAM_WB_CONTROLES_BAIRRO
                + ",cep=" 
                + Meldarel.Lib.Constantes.CWB.strPARAM_WB_CONTROLES_CEP
                + ",uf=" 
                + Meldarel.Lib.Constantes.CWB.strPARAM_WB_CONTROLES_UF
                + ",dashb_default_inicial="
                + Meldarel.Lib.Constantes.CWB.strPARAM_WB_CONTROLES_DASHB_DEFAULT_INICIAL
                + strLogoW + strLogoE;
            // Cleared first because the command is shared; leftover parameters from an earlier use
            // would otherwise be sent too.
            cmd.Parameters.Clear();
            try
            {
               
                cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_CONTROLES_FANTASIA).Value = fantasia;
                cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_CONTROLES_CODIGOEDIWEB).Value = codigoediweb;
                cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_CONTROLES_URL).Value = url;
                cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_CONTROLES_EMAIL).Value = email;
                cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_CONTROLES_TELEFONE).Value = telefone;
                cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_CONTROLES_FAX).Value = fax;
                cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_CONTROLES_LOGRADOURO).Value = logradouro;
                cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_CONTROLES_CIDADE).Value = cidade;
                cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_CONTROLES_BAIRRO).Value = bairro;
                cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_CONTROLES_CEP).Value = cep;
                cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_CONTROLES_UF).Value = uf;
                cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramwb_CONTROLES_DASHB_DEFAULT_INICIAL).Value = dashboard_entidade_default_inicial;

                // Added only when the matching ",logo_mdi=@logo_mdi" fragment was appended, so the
                // SQL text and the parameters always agree.
                if (nomeLogoW != null)
                {
                    cmd.Parameters.AddWithValue("@logo_mdi", nomeLogoW);
                }
                if (nomeLogoE != null)
                {
                    cmd.Parameters.AddWithValue("@logo", nomeLogoE);
                }

                cmd.ExecuteNonQuery();
            }
            finally
            {
                // Runs even when the query fails, leaving the shared command without parameters.
                cmd.Parameters.Clear();
            }

        }
        catch (Exception ex)
        {
            // Any error is shown and the redirect is skipped, so the page keeps the values the
            // user typed.
            exibirMensagemDeErro(ex.Message);
            return;
        }
        finally
        {
            // Closed only when open, so FecharBanco is not called if the failure left the
            // connection closed.
            if (ud.Conexao().State == ConnectionState.Open)
            {
                ud.FecharBanco();
            }
        }
  
        // The redirect issues a fresh GET, so Page_Load reloads the saved values and logos from
        // the table.
        Response.Redirect("~/configuracao.aspx");
    }

    /// <summary>
    /// Reads the first row of controles into the form and records the stored logo file names in
    /// ViewState for deletion on a later save.
    /// </summary>
    public void buscaDadosConfiguracao()
    {

        try
        {
            ud.AbrirBanco();
            cmd.CommandText = "Select * from controles";
            reader = cmd.ExecuteReader();
            // The result of Read is not checked; with no rows, the column access below throws and
            // the empty catch leaves the controls unchanged.
            reader.Read();

            TxtNomeFantasia.Text = reader["fantasia"].ToString();
            TxtCodigoWeb.Text = reader["codigo_ediweb"].ToString();
            TxtWebPage.Text = reader["url"].ToString();
            TxtEmailComercial.Text = reader["e_mail"].ToString();
            TxtTelComercial.Text = reader["telefone"].ToString();
            TxtFax.Text = reader["fax"].ToString();
            TxtLogadouro.Text = reader["logradouro"].ToString();
            TxtCidade.Text = reader["cidade"].ToString();
            TxtBairro.Text = reader["bairro"].ToString();
            TxtCep.Text = reader["cep"].ToString();
            TxtUf.Text = reader["uf"].ToString();
            // If the stored value is not an item of the drop-down, this assignment throws and the
            // logo lines below are skipped.
            ddlDashboardEntidadeDefaultInicial.SelectedValue = reader["dashb_default_inicial"].ToString();
            this.ViewState["logoprincipal"] = reader["logo_mdi"].ToString();
            this.ViewState["logorelatorio"] = reader["logo"].ToString();
            verificaLogoExiste(reader);


            reader.Close();
        }
        catch
        {
        }
        finally
        {
            if (ud.Conexao().State == ConnectionState.Open)
            {
                ud.FecharBanco();
            }
        }
        
    }
    /// <summary>
    /// Reloads from the database, which also restores any logo the user hid with a delete button
    /// but has not yet saved.
    /// </summary>
    protected void BtDesfazer_Click(object sender, EventArgs e)
    {
        buscaDadosConfiguracao();
    }
    /// <summary>
    /// Only hides the image and its button; BtSalvar_Click reads this visibility and then clears
    /// the column and deletes the file.
    /// </summary>
    protected void ImgBtExcluirLogoRelatorio_Click(object sender, EventArgs e)
    {
        ImgBtExcluirLogoRelatorio.Visible = false;
        ImgLogoRelatorio.Visible = false;

    }
    protected void ImgBtExcluirLogoPrincipal_Click(object sender, EventArgs e)
    {
        ImgBtExcluirLogoPrincipal.Visible = false;
        ImgLogoPrincipal.Visible = false;
    }

    /// <summary>
    /// Refreshes only the logo images, reading just the two columns that verificaLogoExiste needs.
    /// </summary>
    protected void atualizaLogo()
    {
        try
        {
            ud.AbrirBanco();
            cmd.CommandText = "Select logo,logo_mdi from controles";
            reader = cmd.ExecuteReader();
            reader.Read();
            verificaLogoExiste(reader);
            reader.Close();
        }
        catch
        {
        }
        finally
        {
            if (ud.Conexao().State == ConnectionState.Open)
            {
                ud.FecharBanco();
            }
        }        
    }

    /// <summary>
    /// An empty stored name hides the image and its delete button. Otherwise the image URL is the
    /// virtual folder plus the stored name, e.g. "~/imagens/Logo/" + "marca.png".
    /// </summary>
    protected void verificaLogoExiste(SqlDataReader reader)
    {
        string caminho = "~/imagens/Logo/";

        if (reader["logo_mdi"].Equals(""))
        {
            ImgLogoPrincipal.Visible = false;
            ImgBtExcluirLogoPrincipal.Visible = false;
        }
        else
        {
            ImgLogoPrincipal.ImageUrl = caminho + reader["logo_mdi"];
            ImgLogoPrincipal.Visible = true;
            ImgBtExcluirLogoPrincipal.Visible = true;
        }


        //Imagem logo..
        if (reader["logo"].Equals(""))
        {
            ImgLogoRelatorio.Visible = false;
            ImgBtExcluirLogoRelatorio.Visible = false;

        }
        else
        {
            ImgLogoRelatorio.ImageUrl = caminho + reader["logo"];
            ImgLogoRelatorio.Visible = true;
            ImgBtExcluirLogoRelatorio.Visible = true;
        }
    
    
    }

    /// <summary>
    /// Hides any earlier error, then starts the WebEmiAuto utility; the three utility handlers
    /// differ only in the executable constant and the alert text.
    /// </summary>
    protected void btnExecutarWebEmiAuto_Click(Object Sender, EventArgs e)
    {
        ErrorMessage.Visible = false;

            try
            {
                // The cloud flag comes from the session; a missing session value converts to
                // false.
                Meldarel.Lib.cTelveTro.executarUtilitarioDeAgendamento(Meldarel.Lib.cTelveTro.Aplicativo.EASYWEB,
                                                                  CWinbonus.getCaminhoAplicacaoWINBONUS(),
                                                                  Application["CS"].ToString(),
                                                                  Convert.ToBoolean(Session[Meldarel.Lib.Constantes.CWB.SESSION_KEY_EHCLOUDLDA]),
                                                                  true,
                                                                  "WinBônus WEB",
                                                                  Meldarel.Lib.Constantes.CWB.EXECUTAVEL_WEBEMIAUTO);
                AlertaModalUtilitarioDeAgendamentoExecutado.Texto = "Execução do WebEmiAuto inciada.";
                AlertaModalUtilitarioDeAgendamentoExecutado.Show();
            }
            catch (Exception ex)
            {
                exibirMensagemDeErro(ex.Message);
            }

    }

    protected void btnExecutarWebPropAuto_Click(Object Sender, EventArgs e)
    {
        ErrorMessage.Visible = false;

            try
            {
                Meldarel.Lib.cTelveTro.executarUtilitarioDeAgendamento(Meldarel.Lib.cTelveTro.Aplicativo.EASYWEB,
                                                                  CWinbonus.getCaminhoAplicacaoWINBONUS(),
                                                                  Application["CS"].ToString(),
                                                                  Convert.ToBoolean(Session[Meldarel.Lib.Constantes.CWB.SESSION_KEY_EHCLOUDLDA]),
                                                                  true,
                                                                  "WinBônus WEB",
                                                                  Meldarel.Lib.Constantes.CWB.EXECUTAVEL_WEBPROPAUTO);
                AlertaModalUtilitarioDeAgendamentoExecutado.Texto = "Execução do WebPropAuto iniciada.";
                AlertaModalUtilitarioDeAgendamentoExecutado.Show();

            }
            catch (Exception ex)
            {
                exibirMensagemDeErro(ex.Message);
            }

          
    }

    protected void btnExecutarWebMalaDireta_Click(Object Sender, EventArgs e)
    {
        ErrorMessage.Visible = false;

        try
        {
            Meldarel.Lib.cTelveTro.executarUtilitarioDeAgendamento(Meldarel.Lib.cTelveTro.Aplicativo.EASYWEB,
                                                              CWinbonus.getCaminhoAplicacaoWINBONUS(),
                                                              Application["CS"].ToString(),
                                                              Convert.ToBoolean(Session[Meldarel.Lib.Constantes.CWB.SESSION_KEY_EHCLOUDLDA]),
                                                              true,
                                                              "WinBônus WEB",
                                                              Meldarel.Lib.Constantes.CWB.EXECUTAVEL_WEBMALADIRETA);
            AlertaModalUtilitarioDeAgendamentoExecutado.Texto = "Execução do Web_MalaDireta iniciada.";
            AlertaModalUtilitarioDeAgendamentoExecutado.Show();

        }
        catch (Exception ex)
        {
            exibirMensagemDeErro(ex.Message);
        }


    }

    /// <summary>
    /// Validates an uploaded name and returns its full path. It throws ArgumentException when the
    /// name is empty, the extension is not one of five image types, or the resolved path falls
    /// outside the logo folder. Extensions are compared in lower case, so ".PNG" passes.
    /// </summary>
    private static string montarCaminhoArquivoLogo(string caminhoLogo, string nomeArquivo)
    {
        string caminhoCompleto = System.IO.Path.GetFullPath(caminhoLogo + nomeArquivo);
        // With caminhoLogo ending in a separator, e.g. C:\Logo\, appending "_" gives C:\Logo\_,
        // whose directory C:\Logo is the folder the upload must resolve into.
        string pastaLogos = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(caminhoLogo + "_"));

        if (String.IsNullOrEmpty(nomeArquivo) ||
            Array.IndexOf(new string[] { ".png", ".jpg", ".jpeg", ".gif", ".bmp" }, System.IO.Path.GetExtension(nomeArquivo).ToLowerInvariant()) < 0 ||
            !String.Equals(System.IO.Path.GetDirectoryName(caminhoCompleto), pastaLogos, StringComparison.OrdinalIgnoreCase))
        {
            throw new ArgumentException("Nome de arquivo inválido.");
        }

        return caminhoCompleto;
    }

    /// <summary>
    /// Shows the message prefixed with "Erro: "; the callers return or finish without redirecting,
    /// so the label stays visible.
    /// </summary>
    private void exibirMensagemDeErro(String argMsgErro)
    {
        ErrorMessage.Text = "Erro: " + argMsgErro;
        ErrorMessage.Visible = true;
    }

    /// <summary>
    /// Toggles all three scheduling-utility buttons together.
    /// </summary>
    private void exibirBotoesEspeciaisDeExecucaoDosUtiltariosdeAgendamento(bool argExibir)
    {
        btnExecutarWebEmiAuto.Visible = argExibir;
        btnExecutarWebPropAuto.Visible = argExibir;
        btnExecutarWebMalaDireta.Visible = argExibir;
    }
}
