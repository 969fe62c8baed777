/*
 * Drives a modal pick-from-grid popup and writes the chosen item back to a link button and labels.
 * The constructor picks the table, the unfiltered and filtered SQL, the LIKE parameter names and
 * the sort order from a kind string. Click handlers store the SQL to run in session and call
 * exibirSelecionaModal, which queries, rebinds, re-ticks saved choices, applies read-only state
 * and shows the popup. Single kinds track one row through session keys; MULTIFILIAL and
 * MULTICORRETOR keep a code list per kind, with an undo copy for Cancel, and limpaSessao clears
 * the working keys when OK or Cancel closes the popup.
 */
using Meldarel.Lib;
using System;
using System.Collections;
using System.Data;
using System.Data.SqlClient;
using System.Web.UI.WebControls;
using AjaxControlToolkit;

public class CSelecionaComModal : System.Web.UI.Page
{
    private TextBox txtPesquisa;
    private Label lblInforma;
    private Label lblPulaLinha;
    private ModalPopupExtender modal;
    private Panel panel;
    private GridView grid;
    private LinkButton lkEscolhido;
    private Label lblEscolhido;
    private Label lblCodigoInterno;
    /// <summary>
    /// Codes ticked in the MULTI kinds, compared with the text of grid cell 1.
    /// </summary>
    private ArrayList listaSelecionados;

    private CDAO dao;
    private String sql_padrao;
    private String sql_pesquisa;
    private String parameter1;
    private String parameter2;
    /// <summary>
    /// Starts empty and is set only for CLIENTE; populaGrid adds a third LIKE parameter only when
    /// it is non-blank.
    /// </summary>
    private String parameter3 = "";
    private String order_by;

    /// <summary>
    /// ID of the selection control in each grid row, found with FindControl. The casts below treat
    /// it as a RadioButton for single kinds and a CheckBox for MULTI kinds.
    /// </summary>
    private String rb;
    /// <summary>
    /// Upper-cased kind string, compared with the case labels and the MULTI names throughout.
    /// </summary>
    private String monta_de_quem;
    private bool somenteLeitura;
   
    /// <summary>
    /// Assigns through the public properties, so the controls land in the private fields the
    /// handlers use. The kind is upper-cased, so "cliente" and "CLIENTE" behave alike; a kind with
    /// no matching case leaves the SQL, parameter and order fields unset.
    /// </summary>
    public CSelecionaComModal(
        TextBox TxtPesquisa,
        Label LblInforma,
        Label LblPulaLinha,
        Label LblEscolhido,
        LinkButton LkEscolhido,
        Label LblCodigoInterno,
        ModalPopupExtender Modal,
        Panel Panel,
        GridView Grid,
        String IdRadioButtonGrid,
        String monta_seleciona_de_quem,
        bool somenteLeitura = false
    )
    {

        this.TxtPesquisa = TxtPesquisa;
        this.LblInforma = LblInforma;
        this.LblPulaLinha = LblPulaLinha;
        this.LblEscolhido = LblEscolhido;
        this.LkEscolhido = LkEscolhido;
        this.LblCodigoInterno = LblCodigoInterno;
        this.Modal = Modal;
        this.Panel = Panel;
        this.Grid = Grid;
        this.Grid.Visible = true;
        this.rb = IdRadioButtonGrid;
        this.SomenteLeitura = somenteLeitura;
        this.Monta_de_quem = monta_seleciona_de_quem.ToUpper();
        
        // Each MULTI kind shares the query of its single counterpart; only the selection handling
        // differs later.
        switch (monta_seleciona_de_quem.ToUpper())
        {

            case "CLIENTE":
                // CPF_CNPJ shows cli_fis_cpf when cli_tipo equals Constantes.CWB.valPESSOA_FISICA
                // and cli_jur_cgc otherwise; the search query repeats that case expression so
                // @CPF_CNPJ matches whichever value is shown.
                this.Sql_padrao = "select cliente, cli_codigo, cli_fantasia, case when cli_tipo = "+ cTelveTro.QuotedStr(Constantes.CWB.valPESSOA_FISICA) + " then cli_fis_cpf else cli_jur_cgc  end AS CPF_CNPJ from clientes ";
                this.Sql_pesquisa = "select cliente, cli_codigo, cli_fantasia, case when cli_tipo = " + cTelveTro.QuotedStr(Constantes.CWB.valPESSOA_FISICA) + " then cli_fis_cpf else cli_jur_cgc  end AS CPF_CNPJ from clientes where cli_codigo like @cli_codigo or cli_fantasia like @cli_fantasia or case when cli_tipo = " + cTelveTro.QuotedStr(Constantes.CWB.valPESSOA_FISICA) + " then cli_fis_cpf else cli_jur_cgc  end like @CPF_CNPJ ";
                this.Parameter1 = "@cli_codigo";
                this.Parameter2 = "@cli_fantasia";
                this.Parameter3 = "@CPF_CNPJ";
                this.order_by = " order by cli_fantasia ";
                break;

            case "MULTICORRETOR":
            case "CORRETOR":
                this.Sql_padrao = "select corretor, cor_codigo, cor_fantasia from corretores ";
                this.Sql_pesquisa = "select corretor, cor_codigo, cor_fantasia from corretores where cor_codigo like @cor_codigo or cor_fantasia like @cor_fantasia ";
                this.Parameter1 = "@cor_codigo";
                this.Parameter2 = "@cor_fantasia";
                this.order_by = " order by cor_codigo ";
                break;

            case "MULTIFILIAL":
            case "FILIAL":
                this.Sql_padrao = "select filial, fil_codigo, fil_descricao from filiais ";
                this.Sql_pesquisa = "select filial, fil_codigo, fil_descricao from filiais where fil_codigo like @fil_codigo or fil_descricao like @fil_descricao ";
                this.Parameter1 = "@fil_codigo";
                this.Parameter2 = "@fil_descricao";
                this.order_by = " order by fil_codigo ";
                break;

            case "GRUPOCLIENTES":
                // The group key is selected twice, filling both of the first two result columns;
                // for group kinds getCodigoInterno returns the selected code unchanged.
                this.Sql_padrao = "select grupo_cliente, grupo_cliente, grucli_descricao from grupos_clientes ";
                this.Sql_pesquisa = "select grupo_cliente, grupo_cliente, grucli_descricao from grupos_clientes where grupo_cliente like @grupo_cliente or grucli_descricao like @grucli_descricao ";
                this.Parameter1 = "@grupo_cliente";
                this.Parameter2 = "@grucli_descricao";
                this.order_by = " order by grupo_cliente ";
                break;

            case "GRUPOPRODUTORES":
                this.Sql_padrao = "select grupo_produtor, grupo_produtor, grpprod_descricao from grupos_produtores ";
                this.Sql_pesquisa = "select grupo_produtor, grupo_produtor, grpprod_descricao from grupos_produtores where grupo_produtor like @grupo_produtor or grpprod_descricao like @grpprod_descricao ";
                this.Parameter1 = "@grupo_produtor";
                this.Parameter2 = "@grpprod_descricao";
                this.order_by = " order by grupo_produtor ";
                break;

            case "GRUPORAMOS":
                this.Sql_padrao = "select grupo_ramo, grupo_ramo, gruram_descricao from grupos_ramos ";
                this.Sql_pesquisa = "select grupo_ramo, grupo_ramo, gruram_descricao from grupos_ramos where grupo_ramo like @grupo_ramo or gruram_descricao like @gruram_descricao ";
                this.Parameter1 = "@grupo_ramo";
                this.Parameter2 = "@gruram_descricao";
                this.order_by = " order by grupo_ramo ";
                break;

            case "PRODUTOR":
                this.Sql_padrao = "select produtor, prod_codigo, prod_fantasia from produtores ";
                this.Sql_pesquisa = "select produtor, prod_codigo, prod_fantasia from produtores where prod_codigo like @prod_codigo or prod_fantasia like @prod_fantasia ";
                this.Parameter1 = "@prod_codigo";
                this.Parameter2 = "@prod_fantasia";
                this.order_by = " order by prod_codigo ";
                break;
        }
    }

    /// <summary>
    /// Turns Session["Cod_Selecionado"] into the value shown in lblCodigoInterno. CLIENTE, CORRETOR
    /// and FILIAL ask their lookup class (the last two built with Application["CS"]), and PRODUTOR
    /// goes through CCliente.getCodInternoProdutor. Group kinds return the code itself, and any
    /// other kind, the MULTI ones included, gets an empty string.
    /// </summary>
    private String getCodigoInterno()
    {
        if (monta_de_quem == "CLIENTE")
        {
            CCliente cliente = new CCliente();
            int codigoInterno = cliente.getCodigoInterno(Session["Cod_Selecionado"].ToString());
            return codigoInterno.ToString();
        }
        else if (monta_de_quem == "CORRETOR")
        {
            CCorretor cor = new CCorretor(System.Web.HttpContext.Current.Application["CS"].ToString());
            int codigoInterno = cor.getCodigoInterno(Session["Cod_Selecionado"].ToString());
            return codigoInterno.ToString();
        }
        else if (monta_de_quem == "FILIAL")
        {
            CFilial filial = new CFilial(System.Web.HttpContext.Current.Application["CS"].ToString());
            int codigoInterno = filial.getCodigoInterno(Session["Cod_Selecionado"].ToString());
            return codigoInterno.ToString();
        }
        else if (monta_de_quem == "GRUPOCLIENTES")
        {
            return Session["Cod_Selecionado"].ToString();
        }
        else if (monta_de_quem == "GRUPOPRODUTORES")
        {
            return Session["Cod_Selecionado"].ToString();
        }
        else if (monta_de_quem == "GRUPORAMOS")
        {
            return Session["Cod_Selecionado"].ToString();
        }
        else if(monta_de_quem == "PRODUTOR")
        {
            CCliente cliente = new CCliente();
            return cliente.getCodInternoProdutor(Session["Cod_Selecionado"].ToString()).ToString();
        }
        return "";
    }

    public bool SomenteLeitura
    {
        get { return somenteLeitura; }
        set { this.somenteLeitura = value; }
    }

    public String Monta_de_quem
    {
        get { return monta_de_quem; }
        set { this.monta_de_quem = value; }
    }

    public String Rb
    {
        get { return rb; }
        set { this.rb = value; }
    }

    public Label LblCodigoInterno
    {
        get { return lblCodigoInterno; }
        set { lblCodigoInterno = value; }
    }

    public ArrayList ListaSelecionados
    {
        get { return listaSelecionados; }
        set { this.listaSelecionados = value; }
    }

    /// <summary>
    /// Opens the popup fresh: clears the search box and messages, queues the unfiltered query, and
    /// drops any undo copy so checaSelecionadosGrid snapshots the saved list for this opening.
    /// </summary>
    public void LkEscolhido_Click()
    {
        this.txtPesquisa.Text = String.Empty;
        this.lblInforma.Visible = false;
        this.lblPulaLinha.Visible = false;

        // The SQL lives in session, so later paging postbacks rerun the same query.
        Session["sql_selecionaComModal"] = this.sql_padrao + this.order_by;
        Session.Remove("auxListaSelecionados");
        this.exibirSelecionaModal();
        // The panel is made visible after the grid is bound; OK and Cancel hide it again.
        this.panel.Visible = true;
    }

    /// <summary>
    /// Runs whatever SQL the last click handler stored in session and binds the result to the grid.
    /// The search text is wrapped in % on both sides for substring matching, so "12" becomes
    /// "%12%". That one value feeds every parameter, so a single term matches code, name or
    /// CPF_CNPJ.
    /// </summary>
    protected void populaGrid(String texto_pesquisa = "")
    {
        SqlDataAdapter adapter = new SqlDataAdapter();
        DataTable table = new DataTable();

        this.dao = new CDAO();
        this.dao.AbrirBanco();

        // Any error in the query is discarded, and the grid then binds whatever the table holds,
        // possibly no rows.
        try
        {
            SqlCommand command = new SqlCommand((String)Session["sql_selecionaComModal"], this.dao.Conexao());
            command.Parameters.AddWithValue(this.parameter1, "%" + texto_pesquisa + "%");
            command.Parameters.AddWithValue(this.parameter2, "%" + texto_pesquisa + "%");

            // Only CLIENTE sets parameter3; for other kinds it stays empty and no third parameter
            // is added.
            if (!parameter3.Trim().Equals(""))
            {
                command.Parameters.AddWithValue(this.parameter3, "%" + texto_pesquisa + "%");
            }


            adapter.SelectCommand = command;
            adapter.Fill(table);
        }
        catch
        {
        }
        finally
        {
            // The connection is closed even when the query fails, and before the grid is bound.
            this.dao.FecharBanco();
        }

        this.grid.DataSource = table;
        this.grid.DataBind();
    }


    /// <summary>
    /// Acts only for MULTI kinds. It loads the saved list for that kind and ticks each row whose
    /// cell 1 text is in it. On the first call of an opening it takes an undo copy, then makes the
    /// saved list the working list. Any failure is rethrown as a new exception carrying only a
    /// fixed message.
    /// </summary>
    protected void checaSelecionadosGrid()
    {
        try
        {
            if (monta_de_quem.ToUpper().Equals("MULTIFILIAL") || monta_de_quem.ToUpper().Equals("MULTICORRETOR"))
            {
                if (monta_de_quem.ToUpper().Equals("MULTIFILIAL"))
                {
                    listaSelecionados = (ArrayList)Session["listaFiliaisSelecionadas"];
                }

                else if (monta_de_quem.ToUpper().Equals("MULTICORRETOR"))
                {
                    listaSelecionados = (ArrayList)Session["listaCorretoresSelecionados"];
                }
                // A saved list that was never stored leaves every box unticked.
                if (listaSelecionados != null && listaSelecionados.Count > 0)
                {
                    foreach (GridViewRow row in grid.Rows)
                    {

                        ((CheckBox)row.Cells[0].FindControl(rb)).Checked = listaSelecionados.Contains((string)row.Cells[1].Text);
                    }
                }

                // The undo copy is a separate ArrayList taken once per opening, so later
                // Add/Remove calls on the working list do not change what Cancel restores.
                if (Session["auxListaSelecionados"] == null)
                {
                    Session["auxListaSelecionados"] = listaSelecionados == null ? null : new ArrayList(listaSelecionados);
                }
                // Points the working key at the saved list, so chkSeleciona_CheckedChanged and
                // BtOK_Click start from it.
                Session["listaSelecionados"] = listaSelecionados;
            }
        }
        catch
        {
            throw new Exception("Não foi possível marcar os itens selecionados no grid.");
        }
    }

    /// <summary>
    /// Order matters: the grid must be bound before rows can be ticked or disabled, and the popup
    /// is shown last. Every refresh, paging included, goes through here.
    /// </summary>
    private void exibirSelecionaModal(String argFiltroPesquisa = "")
    {
        populaGrid(argFiltroPesquisa);
        checaSelecionadosGrid();
        formataInterface();
        this.modal.Show();

    }

    /// <summary>
    /// Switches to the filtered query; it stays in session, so later paging reruns the same search
    /// with the text box contents.
    /// </summary>
    public void BtPesquisar_Click()
    {
        this.lblInforma.Visible = false;
        this.lblPulaLinha.Visible = false;

        Session["sql_selecionaComModal"] = this.sql_pesquisa + this.order_by;
        exibirSelecionaModal(this.txtPesquisa.Text);
    }

    /// <summary>
    /// Counts the selection, publishes MULTI lists to their saved keys, and fills the display
    /// controls. One item shows its code and text, several show the Constantes.CWB strings, and
    /// none keeps the popup open with a message.
    /// </summary>
    public void BtOK_Click()
    {
        int totalSelecionados = 0;

        // A single kind counts 1 when RbSeleciona_CheckedChanged has stored
        // Session["Selecionado"], otherwise 0.
        if (!monta_de_quem.Equals("MULTIFILIAL") && !monta_de_quem.Equals("MULTICORRETOR"))
        {
            if (Session["Selecionado"] != null)
            {
                totalSelecionados = 1;
            }
        }

        else
        {
            // MULTI kinds count ticked boxes on every page, since only the current page's rows
            // exist. With 3 pages and the user on page 1, it visits pages 0, 1 and 2, rerunning
            // the query each time. The finally block returns to page 1 even if a step throws.
            int paginaAtiva = grid.PageIndex;
            try
            {
                for (int i = 0; i < grid.PageCount; i++)
                {
                    GridViewPageEventArgs e = new GridViewPageEventArgs(i);
                    trocaPagina(e);

                    foreach (GridViewRow row in grid.Rows)
                    {
                        if (((CheckBox)row.FindControl(rb)).Checked)
                        {
                            ++totalSelecionados;
                        }
                    }
                }
            }
            finally
            {
                GridViewPageEventArgs e = new GridViewPageEventArgs(paginaAtiva);
                trocaPagina(e);
            }
        }

        // Saved lists are replaced only when something is ticked, so an empty OK leaves them as
        // they were.
        if (totalSelecionados > 0)
        {
            if (monta_de_quem.ToUpper().Equals("MULTIFILIAL"))
            {
                Session["listaFiliaisSelecionadas"] = Session["listaSelecionados"];
            }

            else if (monta_de_quem.ToUpper().Equals("MULTICORRETOR"))
            {
                Session["listaCorretoresSelecionados"] = Session["listaSelecionados"];
            }
        }
        //quando somente 1 item foi selecionado
        if (totalSelecionados == 1)
        {
            this.panel.Visible = false;

            if (!monta_de_quem.Equals("MULTIFILIAL") && !monta_de_quem.Equals("MULTICORRETOR")) //recuperando seleções dos campos com somente 1 item permitido de seleção
            {
                lkEscolhido.Text = (String)(Session["Cod_Selecionado"]);
                lblEscolhido.Text = (String)(Session["Selecionado"]);
                lblCodigoInterno.Text = getCodigoInterno();
            }
            else //campos que permitem multi seleção
            {
                // For MULTI kinds the single item is the first entry of the working list, used as
                // both code and text; getCodigoInterno gives an empty string here.
                lkEscolhido.Text = (Session["listaSelecionados"] as System.Collections.ArrayList)[0].ToString();
                lblEscolhido.Text = (Session["listaSelecionados"] as System.Collections.ArrayList)[0].ToString();
                lblCodigoInterno.Text = getCodigoInterno();
            }

            // Clearing the working keys after closing means the next opening starts from the saved
            // lists only.
            limpaSessao();
        }
        else if (totalSelecionados > 1)
        {
            this.panel.Visible = false;
            lkEscolhido.Text = Constantes.CWB.strVARIOS;
            lblEscolhido.Text = Constantes.CWB.strSELECIONADOS;

            limpaSessao();
        }
        else
        {
            this.lblInforma.Text = "Nenhum registro foi selecionado";
            this.lblInforma.Visible = true;
            this.lblPulaLinha.Visible = true;

            // Re-showing the popup keeps it open so the user can still pick a row.
            this.modal.Show();
        }
    }

    /// <summary>
    /// Hides the popup and, for MULTI kinds, puts back the snapshot taken at opening; if no list
    /// existed then, the saved key becomes null again.
    /// </summary>
    public void BtCancelar_Click()
    {
        this.panel.Visible = false;

        if (monta_de_quem.ToUpper().Equals("MULTIFILIAL"))
        {
            Session["listaFiliaisSelecionadas"] = (ArrayList)Session["auxListaSelecionados"];
        }
        else if (monta_de_quem.ToUpper().Equals("MULTICORRETOR"))
        {
            Session["listaCorretoresSelecionados"] = (ArrayList)Session["auxListaSelecionados"];
        }

        limpaSessao();
    }

    /// <summary>
    /// Makes radios in separate rows act as one group: every radio on the current page is cleared,
    /// then the sender's row is ticked. Its cell 1 goes to Cod_Selecionado and cell 2 to
    /// Selecionado for BtOK_Click.
    /// </summary>
    public void RbSeleciona_CheckedChanged(object sender)
    {

        foreach (GridViewRow row in grid.Rows)
        {
            ((RadioButton)row.FindControl(rb)).Checked = false;
        }

        RadioButton rb_sender = (RadioButton)sender;
        // The naming container of a control inside a grid row is that GridViewRow, which gives
        // access to its cells.
        GridViewRow gvRow = (GridViewRow)rb_sender.NamingContainer;
        ((RadioButton)gvRow.FindControl(rb)).Checked = true;

        this.lblPulaLinha.Visible = false;
        this.lblInforma.Visible = false;

        Session["Selecionado"] = gvRow.Cells[2].Text;
        Session["Cod_Selecionado"] = gvRow.Cells[1].Text;

        this.modal.Show();
    }

    /// <summary>
    /// Keeps the working list in step with one checkbox. It reuses the field if set, else the
    /// session list, else a new empty list. Checking adds the row's cell 1 text, unchecking removes
    /// its first occurrence, and the list is written back to session.
    /// </summary>
    public void chkSeleciona_CheckedChanged(object sender)
    {
        CheckBox checkBox = (CheckBox)sender;
        GridViewRow gridViewRow = (GridViewRow)checkBox.NamingContainer;

        if (listaSelecionados == null)
        {
            listaSelecionados = (ArrayList)Session["listaSelecionados"];
        }

        if (listaSelecionados == null)
        {
            listaSelecionados = new ArrayList();
        }

        if (checkBox.Checked)
        {
            if (listaSelecionados.Count > 0)
            {
                listaSelecionados.Contains(gridViewRow.Cells[1].Text);
            }

            listaSelecionados.Add(gridViewRow.Cells[1].Text);
        }
        else if (checkBox.Checked == false)
        {
            listaSelecionados.Remove(gridViewRow.Cells[1].Text);
        }

        Session["listaSelecionados"] = listaSelecionados;
        this.lblPulaLinha.Visible = false;
        this.lblInforma.Visible = false;

        // Shown again so the popup stays open after this postback.
        this.modal.Show();
    }

    /// <summary>
    /// Changes the page and rebuilds the popup with the current search text; BtOK_Click also calls
    /// it to walk every page.
    /// </summary>
    public void trocaPagina(GridViewPageEventArgs e)
    {
        this.grid.PageIndex = e.NewPageIndex;
        exibirSelecionaModal(TxtPesquisa.Text);
    }

    /// <summary>
    /// Fills the three display controls directly, leaving session untouched.
    /// </summary>
    public void setEscolhido(String codigo, String fantasia, String codigo_interno)
    {
        lkEscolhido.Text = codigo;
        lblEscolhido.Text = fantasia;
        lblCodigoInterno.Text = codigo_interno;
    }

    /// <summary>
    /// Disables the MULTI checkboxes when somenteLeitura is true; it reruns after each bind because
    /// the rows are recreated. Single-kind radios stay enabled.
    /// </summary>
    public void formataInterface()
    {
        if (this.monta_de_quem.Equals("MULTIFILIAL") || this.monta_de_quem.Equals("MULTICORRETOR"))
        {
            foreach (GridViewRow row in grid.Rows)
            {
                ((CheckBox)row.Cells[0].FindControl(rb)).Enabled = !somenteLeitura;
            }
        }

    }

    /// <summary>
    /// Removes only the per-opening keys; the saved lists under listaFiliaisSelecionadas and
    /// listaCorretoresSelecionados remain for the next opening.
    /// </summary>
    protected void limpaSessao()
    {
        Session.Remove("sql_selecionaComModal");
        Session.Remove("Cod_Selecionado");
        Session.Remove("Selecionado");
        Session.Remove("listaSelecionados");
        Session.Remove("auxListaSelecionados");
    }

    public TextBox TxtPesquisa 
    {
        get { return txtPesquisa; }
        set { this.txtPesquisa = value; }
    }

    public Label LblInforma
    {
        get { return lblInforma; }
        set { this.lblInforma = value; }
    }

    public Label LblPulaLinha
    {
        get { return lblPulaLinha; }
        set { this.lblPulaLinha = value; }
    }

    public ModalPopupExtender Modal
    {
        get { return modal; }
        set { this.modal = value; }
    }

    public Panel Panel
    {
        get { return panel; }
        set { this.panel = value; }
    }

    public GridView Grid
    {
        get { return grid; }
        set { this.grid = value; }
    }

    public LinkButton LkEscolhido
    {
        get { return lkEscolhido; }
        set { this.lkEscolhido = value; }
    }

    public Label LblEscolhido
    {
        get { return lblEscolhido; }
        set { this.lblEscolhido = value; }
    }

    public String Sql_padrao
    {
        get { return sql_padrao; }
        set { this.sql_padrao = value; }
    }

    public String Sql_pesquisa
    {
        get { return sql_pesquisa; }
        set { this.sql_pesquisa = value; }
    }

    public String Parameter1
    {
        get { return parameter1; }
        set { this.parameter1 = value; }
    }

    public String Parameter2
    {
        get { return parameter2; }
        set { this.parameter2 = value; }
    }

    public String Parameter3
    {
        get { return parameter3; }
        set { this.parameter3 = value; }
    }

    public String Order_by
    {
        get { return order_by; }
        set { this.order_by = value; }
    }
}
