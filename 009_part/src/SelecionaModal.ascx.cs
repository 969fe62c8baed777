/*
 * Shows a selection popup for one of several kinds of record, chosen by QualSelecionaModal, and
 * keeps the chosen item's code, name and internal code in LkEscolhido, LblEscolhido and
 * LblCodigoInterno. Every event handler and action first calls instanciaSeleciona. That call picks
 * the grid for the current kind, sets which buttons are visible and builds a new
 * CSelecionaComModal over the page controls, then the work is handed to that object. scm is a
 * plain field and keeps nothing between requests, so instanciaSeleciona must run before every scm
 * call.
 */
using System;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class SelecionaModal : System.Web.UI.UserControl
{
    CDAO dao;
    /// <summary>
    /// Null at the start of each request until instanciaSeleciona builds it.
    /// </summary>
    CSelecionaComModal scm;
    /// <summary>
    /// Compared in upper case against the grid names; it must be set before any handler runs,
    /// because instanciaSeleciona calls ToUpper on it.
    /// </summary>
    String qualSelecionaModal;

    ArrayList listaSelecionados;
    bool somenteLeitura;

    public ArrayList ListaSelecionados
    {
        get { return listaSelecionados; }
        set { listaSelecionados = value; }
    }

    public String QualSelecionaModal
    {
        get { return qualSelecionaModal; }
        set { qualSelecionaModal = value; }
    }

    public Label LabelEscolhido
    {
        set { LblEscolhido = value; }
        get { return LblEscolhido; }
    }

    public Label LabelCodigoInterno
    {
        set { LblCodigoInterno = value; }
        get { return LblCodigoInterno; }
    }

    public LinkButton LinkButtonEscolhido
    {
        set { LkEscolhido = value; }
        get { return LkEscolhido; }
    }

    public bool SomenteLeitura
    {
        get { return somenteLeitura; }
        set { somenteLeitura = value; }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        
    }
    
    /// <summary>
    /// Opens the popup the same way as clicking the chosen-item link.
    /// </summary>
    public void Show()
    {
        instanciaSeleciona();

        scm.LkEscolhido_Click();
    }

    protected void LkEscolhido_Click(object sender, EventArgs e)
    {
        instanciaSeleciona();

        scm.LkEscolhido_Click();
    }

    /*
     * Verifica se o campo ja foi preenchido
     */
    public Boolean HasItemSelected()
    {
        // Returns true only when the name label text is not empty and the code link text is not
        // blank after trimming; the Trim() != null checks always pass.
        if(this.LabelEscolhido.Text.Trim() != null && this.LabelEscolhido.Text != "" && this.LinkButtonEscolhido.Text.Trim() != null && this.LinkButtonEscolhido.Text.Trim() != "")
        {
            return true;
        }
        return false;
    }

    protected void BtPesquisar_Click(object sender, EventArgs e)
    {
        instanciaSeleciona();

        //realiza a pesquisa
        scm.BtPesquisar_Click();
    }

    protected void BtOK_Click(object sender, EventArgs e)
    {
        instanciaSeleciona();

        scm.BtOK_Click();
    }

    protected void BtCancelar_Click(object sender, EventArgs e)
    {
        instanciaSeleciona();

        scm.BtCancelar_Click();
    }

    protected void RbSeleciona_CheckedChanged(object sender, EventArgs e)
    {
        instanciaSeleciona();

        // The sender, which is the radio button that changed, is passed on to scm.
        scm.RbSeleciona_CheckedChanged(sender);
    }


    protected void chkSeleciona_CheckedChanged(object sender, EventArgs e)
    {
        instanciaSeleciona();

        scm.chkSeleciona_CheckedChanged(sender);
    }

    public void trocaPagina(object sender, GridViewPageEventArgs e)
    {
        instanciaSeleciona();

        // Only the page-change arguments, which carry the new page index, are passed on.
        scm.trocaPagina(e);
    }

    public void setDefault(string codigo, string fantasia, string codigo_interno)
    {
        this.LkEscolhido.Text = codigo;
        this.LblEscolhido.Text = fantasia;
        this.LblCodigoInterno.Text = codigo_interno;
    }

    /// <summary>
    /// There is no separate code here, so the internal code is shown both in the link and in the
    /// internal-code label.
    /// </summary>
    public void setDefault(string fantasia, string codigo_interno)
    {
        this.LkEscolhido.Text = codigo_interno;
        this.LblEscolhido.Text = fantasia;
        this.LblCodigoInterno.Text = codigo_interno;
    }

    /*
     * desabilita o campo preenchido com os dados selecionados
     */
    public void Disable()
    {
        CLabel.desabilitaLabel(this.LabelCodigoInterno);
        CLabel.desabilitaLabel(this.LabelEscolhido);
        CLinkButton.desabilitaLinkButton(this.LinkButtonEscolhido);
    }

    public void Enable()
    {
        CLabel.habilitaLabel(this.LabelCodigoInterno);
        CLinkButton.habilitaLinkButton(this.LinkButtonEscolhido);

        // The name label is enabled directly with a fixed HTML colour, not through CLabel as the
        // other controls are.
        this.LabelEscolhido.ForeColor = System.Drawing.ColorTranslator.FromHtml("#ff3c3c");
        this.LabelEscolhido.Enabled = true;
    }

    public void Clear()
    {
        // After this, HasItemSelected returns false.
        this.LabelEscolhido.Text = "";        
        this.LabelCodigoInterno.Text = "";
        this.LinkButtonEscolhido.Text = "";
    }

    public void habilitaConsulta()
    {
        // habilitaConsulta and habilitaEdicao run the same steps; any difference in the layout
        // comes from the state that instanciaSeleciona passes to scm.
        instanciaSeleciona();

        scm.formataInterface();
    }

    public void habilitaEdicao()
    {
        instanciaSeleciona();

        scm.formataInterface();
    }

    private void instanciaSeleciona()
    {
        // Stays an empty GridView when QualSelecionaModal matches no case below; for example,
        // "cliente" maps to GridCLIENTE, but an unknown name leaves this empty grid.
        GridView singleGrid = new GridView();

        switch(this.QualSelecionaModal.ToUpper())
        {
            case "CLIENTE" : singleGrid = this.GridCLIENTE;
                break;
            case "MULTICORRETOR": singleGrid = this.GridMULTICORRETOR;
                break;
            case "CORRETOR": singleGrid = this.GridCORRETOR;
                break;
            case "MULTIFILIAL": singleGrid = this.GridMULTIFILIAL;
                break;
            case "FILIAL": singleGrid = this.GridFILIAL;
                break;
            case "GRUPOCLIENTES": singleGrid = this.GridGRUPOCLIENTES;
                break;
            case "GRUPOPRODUTORES": singleGrid = this.GridGRUPOPRODUTORES;
                break;
            case "GRUPORAMOS": singleGrid = this.GridGRUPORAMOS;
                break;
            case "PRODUTOR": singleGrid = this.GridPRODUTOR;
                break;
        }

        String identificador = "";

        // Single-choice kinds show OK and Cancel, hide Fechar, and name the row controls
        // RbSeleciona plus the upper-case kind, for example "RbSelecionaCLIENTE"; scm gets false
        // as its last argument.
        if (!this.QualSelecionaModal.ToUpper().Equals("MULTICORRETOR") && !this.QualSelecionaModal.ToUpper().Equals("MULTIFILIAL"))
        {
            this.BtOK.Visible = true;
            this.BtCancelar.Visible = true;
            this.BtFechar.Visible = false;
            identificador = "RbSeleciona";

            scm = new CSelecionaComModal(TxtPesquisa, LblInforma, LblPularLinha, this.LblEscolhido, this.LkEscolhido, this.LblCodigoInterno, this.ModalPopupExtender1, Pl, singleGrid, identificador + this.QualSelecionaModal.ToUpper(), this.QualSelecionaModal, false);
        }
        else 
            if (this.QualSelecionaModal.ToUpper().Equals("MULTICORRETOR") || this.QualSelecionaModal.ToUpper().Equals("MULTIFILIAL"))
        {
            // If the session flag is missing or false, OK and Cancel are shown and Fechar is
            // hidden; if it is true, only Fechar is shown, so the multi-selection can be viewed
            // but not changed.
            BtOK.Visible = Session["AcessosGruposConsultarMultiSelecoesSomenteLeitura"] == null || !((Boolean)Session["AcessosGruposConsultarMultiSelecoesSomenteLeitura"]);
            BtCancelar.Visible = Session["AcessosGruposConsultarMultiSelecoesSomenteLeitura"] == null || !((Boolean)Session["AcessosGruposConsultarMultiSelecoesSomenteLeitura"]);
            BtFechar.Visible = Session["AcessosGruposConsultarMultiSelecoesSomenteLeitura"] != null && (Boolean)Session["AcessosGruposConsultarMultiSelecoesSomenteLeitura"];
            identificador = "chkSeleciona";

            // The same session flag becomes scm's last argument, and checkbox rows are named
            // chkSeleciona plus the kind, for example "chkSelecionaMULTIFILIAL".
            scm = new CSelecionaComModal(TxtPesquisa, LblInforma, LblPularLinha, this.LblEscolhido, this.LkEscolhido, LblCodigoInterno, this.ModalPopupExtender1, Pl, singleGrid, identificador + this.QualSelecionaModal.ToUpper(), this.QualSelecionaModal, Session["AcessosGruposConsultarMultiSelecoesSomenteLeitura"] != null && (Boolean)Session["AcessosGruposConsultarMultiSelecoesSomenteLeitura"]);
        }
    }
}
