/*
 * Runs a pop-up picker in which the user ticks entries of one list, chosen by the "gid" query
 * string, and hands the choice back to the page that opened it through session. On first load the
 * grid is filled from CGridviews, and the matching GridX method re-ticks rows from an earlier
 * choice, then clears that choice from session. Rows are identified only by their 1-based position
 * in the grid, so the stored positions stay meaningful only if the list comes back in the same
 * order. Button4_Click saves the ticked positions and their names under keys chosen by gid, clears
 * them when all rows or none are ticked, reloads the opener and closes the pop-up.
 */
using System;
using System.Collections;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class Selecionar : System.Web.UI.Page
{
    /// <summary>
    /// Supplies the data source for each gid value; its queries decide the row order that the saved
    /// positions depend on.
    /// </summary>
    private CGridviews cg = new CGridviews();

    protected void Page_Load(object sender, EventArgs e)
    {
        // The list "gid" fills the grid, and the ticks saved for it come back.
        if (!IsPostBack)
        {
            // Each gid value pairs a fill method with the restore method that reads the same
            // session key Button4_Click writes for that gid, for example "1" goes with "fil" and
            // "check1".
            switch (Request.QueryString["gid"])
            {
                case "1": GridView1.DataSource = cg.PreencherGridFilial(); GridView1.DataBind(); GridFilial(); break;
                case "2": GridView1.DataSource = cg.PreencherGridCorretor(); GridView1.DataBind(); GridCorretor(); break;
                case "3": GridView1.DataSource = cg.PreencherGridGrupoClientes(); GridView1.DataBind(); GridGrupoCliente(); break;
                case "5": GridView1.DataSource = cg.PreencherGridSeguradoras(); GridView1.DataBind(); GridSeguradoras(); break;
                case "6": GridView1.DataSource = cg.PreencherGridRamos(); GridView1.DataBind(); GridRamos(); break;
                case "7": GridView1.DataSource = cg.PreencherGridGrupoRamos(); GridView1.DataBind(); GridGrupoRamos(); break;
                case "8": GridView1.DataSource = cg.PreencherGridProdutor(); GridView1.DataBind(); GridProdutor(); break;
                case "9": GridView1.DataSource = cg.PreencherGridTipoProdutor(); GridView1.DataBind(); GridTipoProdutor(); break;
                case "10": GridView1.DataSource = cg.PreencherGridGrupoProdutor(); GridView1.DataBind(); GridGrupoProdutor(); break;
            }
        }
    }
    /// <summary>
    /// Ticks every row on the current page of the grid; each row template is expected to hold a
    /// CheckBox with the ID CheckBox1.
    /// </summary>
    protected void Button3_Click(object sender, EventArgs e)
    {
        
        foreach (GridViewRow row in GridView1.Rows)
        {
            CheckBox _check = (CheckBox)row.FindControl("CheckBox1");
            _check.Checked = true;
        }
    }
    /// <summary>
    /// Clears every tick; like the tick-all button it does not touch session until the user
    /// confirms.
    /// </summary>
    protected void Button2_Click(object sender, EventArgs e)
    {
        
        foreach (GridViewRow row in GridView1.Rows)
        {
            CheckBox _check = (CheckBox)row.FindControl("CheckBox1");
            _check.Checked = false;
        }

    }
    protected void Button1_Click(object sender, EventArgs e)
    {
    }
    /// <summary>
    /// Column 1 is hidden in the header, data and footer rows alike, so the columns stay aligned
    /// while its text is still read on the server as the entry name.
    /// </summary>
    protected void GridView1_RowDataBound(object sender, GridViewRowEventArgs e)
    {
        if (e.Row.RowType == DataControlRowType.DataRow)
        {
            e.Row.Cells[1].Visible = false;
        }
        if (e.Row.RowType == DataControlRowType.Header)
        {
            e.Row.Cells[1].Visible = false;
        }
        if (e.Row.RowType == DataControlRowType.Footer)
        {
            e.Row.Cells[1].Visible = false;
        }
    }
    /// <summary>
    /// Collects the ticked rows and publishes them for the opener page in two parallel lists:
    /// 1-based row positions under one key and the names from column 1 under a "checkN" key.
    /// </summary>
    protected void Button4_Click(object sender, EventArgs e)
    {
        // Counts from 1 and ends one past the row count, so linha - 1 equals the number of rows
        // once the loop finishes.
        int linha = 1;
        ArrayList _ids = new ArrayList();
        ArrayList _nomes = new ArrayList();
        foreach (GridViewRow row in GridView1.Rows)
        {
            CheckBox _check = (CheckBox)row.FindControl("CheckBox1");

            if (_check.Checked)
            {
                // Positions are stored as boxed ints; the restore methods unbox them with (int),
                // so they must stay ints.
                _ids.Add(linha);
                // linha - 1 is the zero-based index of the current row, so this reads the hidden
                // name cell of the same row being checked.
                _nomes.Add(GridView1.Rows[linha - 1].Cells[1].Text);
            }
            linha = linha + 1;
        }
        // Session.Add replaces any earlier value under the same key, so a new confirmation
        // overwrites the previous choice.
        switch (Request.QueryString["gid"])
        {
            case "1":
                Session.Add("fil", _ids);
                Session.Add("check1", _nomes);
                break;
            case "2":
                Session.Add("cor", _ids);
                Session.Add("check2", _nomes);
                break;
            case "3":
                Session.Add("gcli", _ids);
                Session.Add("check3", _nomes);
                break;
            case "4":
                Session.Add("cli", _ids);
                Session.Add("check4", _nomes);
                break;
            case "5":
                Session.Add("seg", _ids);
                Session.Add("check5", _nomes);
                break;
            case "6":
                Session.Add("ram", _ids);
                Session.Add("check6", _nomes);
                break;
            case "7":
                Session.Add("gram", _ids);
                Session.Add("check7", _nomes);
                break;
            case "8":
                Session.Add("prod", _ids);
                Session.Add("check8", _nomes);
                break;
            case "9":
                Session.Add("tprod", _ids);
                Session.Add("check9", _nomes);
                break;
            case "10":
                Session.Add("gprod", _ids);
                Session.Add("check10", _nomes);
                // gid "10" also sets an extra flag; the clearing branch below resets it together
                // with the two lists.
                Session["fica10"] = true;
                break;
        }
        //Desmarcar
        if (_nomes.Count == linha - 1 || _nomes.Count == 0)
        {
            // Reached when every row or no row is ticked, for example 5 of 5 or 0 of 5; both cases
            // remove the saved choice, so the opener sees no selection for that list. With rows 2
            // and 4 of 5 ticked, Count is 2 and the choice is kept.
            switch (Request.QueryString["gid"])
            {
                case "1":
                    Session["fil"] = null;
                    Session["check1"] = null;
                    break;
                case "2":
                    Session["cor"] = null;
                    Session["check2"] = null;
                    break;
                case "3":
                    Session["gcli"] = null;
                    Session["check3"] = null;
                    break;
                case "4":
                    Session["cli"] = null;
                    Session["check4"] = null;
                    break;
                case "5":
                    Session["seg"] = null;
                    Session["check5"] = null;
                    break;
                case "6":
                    Session["ram"] = null;
                    Session["check6"] = null;
                    break;
                case "7":
                    Session["gram"] = null;
                    Session["check7"] = null;
                    break;
                case "8":
                    Session["prod"] = null;
                    Session["check8"] = null;
                    break;
                case "9":
                    Session["tprod"] = null;
                    Session["check9"] = null;
                    break;
                case "10":
                    Session["gprod"] = null;
                    Session["check10"] = null;
                    Session["fica10"] = null;
                    break;
            }
        }

        // Unticks the grid after saving, so nothing depends on the control state once the pop-up
        // closes.
        foreach (GridViewRow row in GridView1.Rows)
        {
            CheckBox _check = (CheckBox)row.FindControl("CheckBox1");
            
            _check.Checked = false;
        }
        // Reloads the opener page so that it reads the new session values, and then closes this
        // pop-up window.
        Response.Write("<script>window.opener.location.href = window.opener.location</script>");
        Response.Write("<script>self.close()</script>"); 
    }
    /// <summary>
    /// Restore for gid "1": ticks each row whose position appears in the saved list, then removes
    /// both keys, so a choice survives only until the picker is opened again. If the user closes
    /// the pop-up without confirming, the choice is gone.
    /// </summary>
    public void GridFilial()
    {
        if (Session["fil"] != null)
        {
            ArrayList _ids = new ArrayList();
            _ids = (ArrayList)Session["fil"];
            int linha = 1;
            foreach (GridViewRow row in GridView1.Rows)
            {
                CheckBox _check = (CheckBox)row.FindControl("CheckBox1");               
                // Scans the whole saved list for each row, checking rows against positions; a
                // position beyond the row count never matches and is ignored.
                for (int i = 0; i < _ids.Count; i++)
                {
                    if (linha == (int)_ids[i])
                    {
                        _check.Checked = true;
                    }
                }
                linha++;
            }
            // Clearing here means only a new Button4_Click can bring the choice back.
            Session["fil"] = null;
            Session["check1"] = null;
        }
    }    
    /// <summary>
    /// Restore for gid "2", using the keys "cor" and "check2".
    /// </summary>
    public void GridCorretor()
    {
        if (Session["cor"] != null)
        {
            ArrayList _ids = new ArrayList();
            _ids = (ArrayList)Session["cor"];
            int linha = 1;
            foreach (GridViewRow row in GridView1.Rows)
            {
                CheckBox _check = (CheckBox)row.FindControl("CheckBox1");
                for (int i = 0; i < _ids.Count; i++)
                {
                    if (linha == (int)_ids[i])
                    {
                        _check.Checked = true;
                    }
                }
                linha++;
            }
            Session["cor"] = null;
            Session["check2"] = null;
        }
    }
    /// <summary>
    /// Restore for gid "3", using the keys "gcli" and "check3".
    /// </summary>
    public void GridGrupoCliente()
    {
        if (Session["gcli"] != null)
        {
            ArrayList _ids = new ArrayList();
            _ids = (ArrayList)Session["gcli"];
            int linha = 1;
            foreach (GridViewRow row in GridView1.Rows)
            {
                CheckBox _check = (CheckBox)row.FindControl("CheckBox1");
                for (int i = 0; i < _ids.Count; i++)
                {
                    if (linha == (int)_ids[i])
                    {
                        _check.Checked = true;
                    }
                }
                linha++;
            }
            Session["gcli"] = null;
            Session["check3"] = null;
        }
    }
    /// <summary>
    /// Restore for the "cli" and "check4" keys, which Button4_Click writes for gid "4".
    /// </summary>
    public void GridClientes()
    {
        if (Session["cli"] != null)
        {
            ArrayList _ids = new ArrayList();
            _ids = (ArrayList)Session["cli"];
            int linha = 1;
            foreach (GridViewRow row in GridView1.Rows)
            {
                CheckBox _check = (CheckBox)row.FindControl("CheckBox1");
                for (int i = 0; i < _ids.Count; i++)
                {
                    if (linha == (int)_ids[i])
                    {
                        _check.Checked = true;
                    }
                }
                linha++;
            }
            Session["cli"] = null;
            Session["check4"] = null;
        }
    }
    /// <summary>
    /// Restore for gid "5", using the keys "seg" and "check5".
    /// </summary>
    public void GridSeguradoras()
    {
        if (Session["seg"] != null)
        {
            ArrayList _ids = new ArrayList();
            _ids = (ArrayList)Session["seg"];
            int linha = 1;
            foreach (GridViewRow row in GridView1.Rows)
            {
                CheckBox _check = (CheckBox)row.FindControl("CheckBox1");
                for (int i = 0; i < _ids.Count; i++)
                {
                    if (linha == (int)_ids[i])
                    {
                        _check.Checked = true;
                    }
                }
                linha++;
            }
            Session["seg"] = null;
            Session["check5"] = null;
        }
    }
    /// <summary>
    /// Restore for gid "6", using the keys "ram" and "check6".
    /// </summary>
    public void GridRamos()
    {
        if (Session["ram"] != null)
        {
            ArrayList _ids = new ArrayList();
            _ids = (ArrayList)Session["ram"];
            int linha = 1;
            foreach (GridViewRow row in GridView1.Rows)
            {
                CheckBox _check = (CheckBox)row.FindControl("CheckBox1");
                for (int i = 0; i < _ids.Count; i++)
                {
                    if (linha == (int)_ids[i])
                    {
                        _check.Checked = true;
                    }
                }
                linha++;
            }
            Session["ram"] = null;
            Session["check6"] = null;
        }
    }
    /// <summary>
    /// Restore for gid "7", using the keys "gram" and "check7".
    /// </summary>
    public void GridGrupoRamos()
    {
        if (Session["gram"] != null)
        {
            ArrayList _ids = new ArrayList();
            _ids = (ArrayList)Session["gram"];
            int linha = 1;
            foreach (GridViewRow row in GridView1.Rows)
            {
                CheckBox _check = (CheckBox)row.FindControl("CheckBox1");
                for (int i = 0; i < _ids.Count; i++)
                {
                    if (linha == (int)_ids[i])
                    {
                        _check.Checked = true;
                    }
                }
                linha++;
            }
            Session["gram"] = null;
            Session["check7"] = null;
        }
    }
    /// <summary>
    /// Restore for gid "8", using the keys "prod" and "check8".
    /// </summary>
    public void GridProdutor()
    {
        if (Session["prod"] != null)
        {
            ArrayList _ids = new ArrayList();
            _ids = (ArrayList)Session["prod"];
            int linha = 1;
            foreach (GridViewRow row in GridView1.Rows)
            {
                CheckBox _check = (CheckBox)row.FindControl("CheckBox1");
                for (int i = 0; i < _ids.Count; i++)
                {
                    if (linha == (int)_ids[i])
                    {
                        _check.Checked = true;
                    }
                }
                linha++;
            }
            Session["prod"] = null;
            Session["check8"] = null;
        }
    }
    /// <summary>
    /// Restore for gid "9", using the keys "tprod" and "check9".
    /// </summary>
    public void GridTipoProdutor()
    {
        if (Session["tprod"] != null)
        {
            ArrayList _ids = new ArrayList();
            _ids = (ArrayList)Session["tprod"];
            int linha = 1;
            foreach (GridViewRow row in GridView1.Rows)
            {
                CheckBox _check = (CheckBox)row.FindControl("CheckBox1");
                for (int i = 0; i < _ids.Count; i++)
                {
                    if (linha == (int)_ids[i])
                    {
                        _check.Checked = true;
                    }
                }
                linha++;
            }
            Session["tprod"] = null;
            Session["check9"] = null;
        }
    }
    /// <summary>
    /// Restore for gid "10"; it clears the two lists but leaves the "fica10" flag that
    /// Button4_Click sets for this gid.
    /// </summary>
    public void GridGrupoProdutor()
    {
        if (Session["gprod"] != null)
        {
            ArrayList _ids = new ArrayList();
            _ids = (ArrayList)Session["gprod"];
            int linha = 1;
            foreach (GridViewRow row in GridView1.Rows)
            {
                CheckBox _check = (CheckBox)row.FindControl("CheckBox1");
                for (int i = 0; i < _ids.Count; i++)
                {
                    if (linha == (int)_ids[i])
                    {
                        _check.Checked = true;
                    }
                }
                linha++;
            }
            Session["gprod"] = null;
            Session["check10"] = null;
        }
    }
}
