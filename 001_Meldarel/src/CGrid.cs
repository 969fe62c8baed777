/*
 * Builds a filtered SELECT for a search page and shows the results in a GridView. A caller puts
 * the base query in sql. Each adicionaWHEREsql call then appends a condition with a matching
 * SqlParameter, and the critica methods append fixed restriction text. populaGrid,
 * populaGridApolice or getDataTable runs the query through the one shared SqlCommand and keeps the
 * resulting DataTable in Session["dt_grid"]. Sorting, arrow toggling and paging read that session
 * table back, so they only work after one of the loading methods has stored it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using AjaxControlToolkit;
using Meldarel.Lib;
using System.Drawing;

public class CGrid
{
    /// <summary>
    /// Query text under construction: the caller sets the base SELECT and the filter methods append
    /// to it. If the base text already has its own WHERE, set Contador to a nonzero value first so
    /// filters join with and.
    /// </summary>
    public string sql;
    /// <summary>
    /// Each item is cast to SqlParameter when the query runs, so anything else placed here throws
    /// InvalidCastException.
    /// </summary>
    public List<object> sqlParametros;
    /// <summary>
    /// 0 means no WHERE has been written yet. The first filter raises it to 1 and it goes no
    /// higher, so every later filter uses and.
    /// </summary>
    private int contador;
    public int Contador
    {
        get { return contador; }
        set { contador = value; }
    }
    private CDAO _dao = new CDAO();
    /// <summary>
    /// One command is reused for every query, and its connection is bound once in the constructor.
    /// </summary>
    private SqlCommand cmd = new SqlCommand(); 
    public CGrid()
    {

        // A failure getting the connection is swallowed. Because the list is created after that
        // call, sqlParametros then stays null, which the query methods check for.
        try
        {
            this.cmd.Connection = _dao.Conexao();
            this.sqlParametros = new List<object>();
            
        }
        catch
        {
        }
    }
    public void adicionaWHEREsql(TextBox txt, string coluna_tabela)
    {
        string comp;
        string texto_pesquisa = cTelveTro.protegerSqlInjection(txt.Text, "");
        if (texto_pesquisa.Trim() != "")
        {
            if (this.contador == 0)
            {
                this.contador++;
                comp = " where ";
            }
            else
            {
                comp = " and ";
            }
            this.sql += comp + coluna_tabela + " like @" + coluna_tabela.Replace(".", "_") + " ";
            SqlParameter param = new SqlParameter("@" + coluna_tabela.Replace(".", "_"), SqlDbType.VarChar);
            param.Value = "%" + texto_pesquisa + "%";
            if (!this.sqlParametros.Contains(param))
            {
                this.sqlParametros.Add(param);
            }
        }
    }

    /// <summary>
    /// Adds an exact match on valor when the box is checked, with no wildcards. An unchecked box
    /// adds nothing, whatever valor holds.
    /// </summary>
    public void adicionaWHEREsql(CheckBox check, string coluna_tabela,string valor)
    {
        valor = cTelveTro.protegerSqlInjection(valor, "");  
      
        if (check.Checked == true)
        {
            string comp;
            if (this.contador == 0)
            {
                this.contador++;
                comp = " where ";
            }
            else
            {
                comp = " and ";
            }
            this.sql += comp + coluna_tabela + " = @" + coluna_tabela.Replace(".", "_") + " ";
            SqlParameter param = new SqlParameter("@" + coluna_tabela.Replace(".", "_"), SqlDbType.VarChar);
            param.Value = valor;
            if (!this.sqlParametros.Contains(param))
            {
                this.sqlParametros.Add(param);
            }
        }
         
    }
    /// <summary>
    /// Works like the text version but reads SelectedValue, so an item whose value is empty acts as
    /// no filter. It still matches with like and wildcards, so a selected value of 1 also matches
    /// 10 or 21.
    /// </summary>
    public void adicionaWHEREsql(DropDownList drop, string coluna_tabela)
    {
        string comp;
        string texto_pesquisa = cTelveTro.protegerSqlInjection(drop.SelectedValue, "");
        if (texto_pesquisa.Trim() != "")
        {
            if (this.contador == 0)
            {
                this.contador++;
                comp = " where ";
            }
            else
            {
                comp = " and ";
            }
            this.sql += comp + coluna_tabela + " like @" + coluna_tabela.Replace(".", "_") + " ";
            SqlParameter param = new SqlParameter("@" + coluna_tabela.Replace(".", "_"), SqlDbType.VarChar);
            param.Value = "%" + texto_pesquisa + "%";
            if (!this.sqlParametros.Contains(param))
            {
                this.sqlParametros.Add(param);
            }
        }
    }

    /// <summary>
    /// Matches the same text against either of two columns. The pair is wrapped in parentheses so
    /// the or stays inside this condition when joined by and, and both parameters carry the same
    /// %text% value.
    /// </summary>
    public void adicionaWHEREsql(TextBox txt, string coluna_tabela, string coluna_tabela2)
    {
        string comp;
        string texto_pesquisa = cTelveTro.protegerSqlInjection(txt.Text, "");
        if (texto_pesquisa.Trim() != "")
        {
            if (this.contador == 0)
            {
                this.contador++;
                comp = " where ";
            }
            else
            {
                comp = " and ";
            }
            this.sql += comp + "(" + coluna_tabela + " like @" + coluna_tabela.Replace(".", "_") + " or " + coluna_tabela2 + " like @" + coluna_tabela2.Replace(".", "_") + ")";
            SqlParameter param = new SqlParameter("@" + coluna_tabela.Replace(".", "_"), SqlDbType.VarChar);
            param.Value = "%" + texto_pesquisa + "%";
            if (!this.sqlParametros.Contains(param))
            {
                this.sqlParametros.Add(param);
            }
            SqlParameter param2 = new SqlParameter("@" + coluna_tabela2.Replace(".", "_"), SqlDbType.VarChar);
            param2.Value = "%" + texto_pesquisa + "%";
            if (!this.sqlParametros.Contains(param2))
            {
                this.sqlParametros.Add(param2);
            }
        }

    }
    /// <summary>
    /// Date-range bound. When filtra_data_desde is true the column must be on or after the typed
    /// date; otherwise on or before it. The text goes to the server unparsed, and CONVERT style 103
    /// reads it as day/month/year. Each bound has a parameter of its own, so both may filter one column.
    /// </summary>
    public void adicionaWHEREsql(TextBox txt, string coluna_tabela, bool filtra_data_desde)
    {
        string comp;
        string texto_pesquisa = cTelveTro.protegerSqlInjection(txt.Text, "");
        // For column p.data this gives @p_data_desde when filtra_data_desde is true and
        // @p_data_ate when false.
        string nome_parametro = "@" + coluna_tabela.Replace(".", "_") + (filtra_data_desde ? "_desde" : "_ate");
        if (texto_pesquisa.Trim() != "")
        {
            if (this.contador == 0)
            {
                this.contador++;
                comp = " where ";
            }
            else
            {
                comp = " and ";
            }
            if (filtra_data_desde)
            {
                this.sql += comp + coluna_tabela + " >= CONVERT(DateTime," + nome_parametro + ",103)";
            }
            else
            {
                this.sql += comp + coluna_tabela + " <= CONVERT(DateTime," + nome_parametro + ",103)";
            }
            SqlParameter param = new SqlParameter(nome_parametro, SqlDbType.VarChar);
            param.Value = texto_pesquisa;
            if (!this.sqlParametros.Contains(param))
            {
                this.sqlParametros.Add(param);
            }
        }
    }
    /// <summary>
    /// Shows the first button and hides the second, so callers pass the arrow to show first.
    /// </summary>
    public void exibeOcultaSeta(ImageButton imgExibir, ImageButton imgOcultar)
    {
        imgExibir.Visible = true;
        imgOcultar.Visible = false;
    }

    /// <summary>
    /// Runs sql with the collected parameters, returns the rows and stores them in
    /// Session["dt_grid"]. Any error is swallowed: the table is returned as it stood, usually
    /// empty, and the session keeps its earlier value.
    /// </summary>
    public System.Data.DataTable getDataTable()
    {
        System.Data.DataTable dt = new System.Data.DataTable();
        try
        {
             _dao.AbrirBanco();
            cmd.CommandText = this.sql;
            // Cleared here and again in the finally below because a SqlParameter can belong to
            // only one parameter collection at a time. Leaving them attached would make the next
            // run's Add of the same objects fail.
            cmd.Parameters.Clear();
            try
            {
                if (this.sqlParametros != null)
                {
                    foreach (SqlParameter item in this.sqlParametros)
                    {
                        cmd.Parameters.Add(item);
                    }
                }
                System.Data.SqlClient.SqlDataAdapter adp = new System.Data.SqlClient.SqlDataAdapter();
                adp.SelectCommand = cmd;
                adp.Fill(dt);
                HttpContext.Current.Session["dt_grid"] = dt;
            }
            finally
            {
                cmd.Parameters.Clear();
            }

        }
        catch
        {
        }
        finally
        {
            // Closes only when open, so a connection that never opened does not cause a second
            // error here.
            if (this._dao.Conexao().State == ConnectionState.Open)
            {
                this._dao.FecharBanco();
            }
        }

        return dt;
    }

    /// <summary>
    /// Highlights one header and resets the rest. With coluna 2 and totalcolunas 4, column 2 turns
    /// navy and columns 0, 1 and 3 get the #3289b4 blue. totalcolunas must not exceed
    /// grid.Columns.Count.
    /// </summary>
    public void colocaBackColorColunaGrid(int coluna, int totalcolunas, GridView grid)
    {
        for (int j = 0; j < totalcolunas; j++)
        {
            if (j == coluna)
            {
                grid.Columns[j].HeaderStyle.BackColor = Color.Navy;
            }
            else
            {
                grid.Columns[j].HeaderStyle.BackColor = ColorTranslator.FromHtml("#3289b4");
            }
        }

    }
    /// <summary>
    /// Records the sort column in Session["ordenacaoValue"] and binds the view, which the callers
    /// have already sorted.
    /// </summary>
    public void ordenaGrid(System.Data.DataView dv, GridView grid, DropDownList drop)
    {
        string ordenacao = cTelveTro.protegerSqlInjection(drop.SelectedItem.Value, "");
        HttpContext.Current.Session["ordenacaoValue"] = ordenacao.ToString();
        grid.DataSource = dv;
        grid.DataBind();
    }

    /// <summary>
    /// Re-sorts the session table by the column chosen in drop while keeping the current direction:
    /// a visible up arrow means descending and a visible down arrow ascending. The dropdown's
    /// SelectedIndex also picks the header to highlight, so its items must follow the grid's column
    /// order. Session["dt_grid"] must already hold a table, or dt is null and the next line throws.
    /// </summary>
    public void preOrdenaGrid(DropDownList drop, GridView grid, ImageButton setaCima, ImageButton setaBaixo, int total_colunas)
    {
        System.Data.DataTable dt = (System.Data.DataTable)HttpContext.Current.Session["dt_grid"];
        System.Data.DataView dv = dt.DefaultView;
        string ordenacao = cTelveTro.protegerSqlInjection(drop.SelectedItem.Value, "");
        if (setaCima.Visible)
        {
            dv.Sort = ordenacao + " DESC";
            exibeOcultaSeta(setaCima, setaBaixo);
        }
        else
        {
            dv.Sort = ordenacao + " ASC";
            exibeOcultaSeta(setaBaixo, setaCima);
        }
        colocaBackColorColunaGrid(Convert.ToInt32(drop.SelectedIndex.ToString()), total_colunas, grid);
        ordenaGrid(dv, grid, drop);
    }
    /// <summary>
    /// Flips the direction for the same column. If the down arrow (ascending) is showing, it
    /// switches to the up arrow and DESC; otherwise it switches to the down arrow and ASC. Header
    /// colors are left as they are.
    /// </summary>
    public void inverteOrdenacaoGrid(GridView grid, DropDownList drop, ImageButton imgSetaCima, ImageButton imgSetaBaixo)
    {
        string ordenacao = cTelveTro.protegerSqlInjection(drop.SelectedItem.Value, "");
        System.Data.DataTable dt = (System.Data.DataTable)HttpContext.Current.Session["dt_grid"];
        System.Data.DataView dv = dt.DefaultView;
        if (imgSetaBaixo.Visible)
        {
            exibeOcultaSeta(imgSetaCima, imgSetaBaixo);
            dv.Sort = ordenacao + " DESC";
        }
        else
        {
            exibeOcultaSeta(imgSetaBaixo, imgSetaCima);
            dv.Sort = ordenacao + " ASC";
        }
        ordenaGrid(dv, grid, drop);

    }

    /// <summary>
    /// Loads the query like getDataTable but lets errors propagate, then updates the page: record
    /// count text, first accordion pane and sort panel. With no rows the grid and both arrows are
    /// hidden. Otherwise preOrdenaGrid sorts and binds the new table, reading it from the session
    /// entry just stored.
    /// </summary>
    public void populaGrid(Label totalregistros, GridView grid, Accordion ajax, Panel panel_ordenargrid, ImageButton imgSetaCima, ImageButton imgSetaBaixo, DropDownList drop)
    {
        System.Data.DataTable dt = new System.Data.DataTable();
        try
        {
            _dao.AbrirBanco();
            cmd.CommandText = sql;
            cmd.Parameters.Clear();
            try
            {
                if (sqlParametros != null)
                {
                    foreach (SqlParameter item in sqlParametros)
                    {
                        cmd.Parameters.Add(item);
                    }
                }
                System.Data.SqlClient.SqlDataAdapter adp = new System.Data.SqlClient.SqlDataAdapter();
                adp.SelectCommand = cmd;
                adp.Fill(dt);
                HttpContext.Current.Session["dt_grid"] = dt;
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }
        catch
        {
            // The exception reaches the caller after the finally below has closed the connection.
            throw;
        }
        finally
        {
            if (this._dao.Conexao().State == ConnectionState.Open)
            {
                this._dao.FecharBanco();
            }
        }

        totalregistros.Text = Convert.ToString(dt.Rows.Count) + " Registros";
        totalregistros.Visible = true;
        ajax.SelectedIndex = 0;
        panel_ordenargrid.Visible = true;
        if (dt.Rows.Count == 0)
        {
            imgSetaBaixo.Visible = false;
            imgSetaCima.Visible = false;
            grid.Visible = false;
        }
        else
        {
            grid.Visible = true;
            preOrdenaGrid(drop, grid, imgSetaCima, imgSetaBaixo, grid.Columns.Count);
        }
    }
    
    /// <summary>
    /// Parameters are saved only when a key is given. With the default empty key, only the text
    /// goes to Session["sql"].
    /// </summary>
    public void atribuiSQLemSession(string argSessionKey = "")
    {
        HttpContext.Current.Session["sql"] = this.sql;
        if (!argSessionKey.Equals(""))
        {
            HttpContext.Current.Session[argSessionKey] = this.sqlParametros;
        }
    }

    /// <summary>
    /// NewPageIndex is zero-based, so moving to the third page returns "2". Binding a DataTable
    /// goes through its DefaultView, so a sort set earlier on that view of this same table still
    /// applies.
    /// </summary>
    public string trocaPaginaGrid(object sender, GridViewPageEventArgs e, GridView grid)
    {
        grid.PageIndex = e.NewPageIndex;
        string pagina_atual = grid.PageIndex.ToString();
        grid.DataSource = (System.Data.DataTable)HttpContext.Current.Session["dt_grid"];
        grid.DataBind();
        return pagina_atual;
    }


    /// <summary>
    /// Loads policies, keeps only the rows that match the radio choice, then shows them the way
    /// populaGrid does. The query must return the ten columns of dt_provisoria plus apoe_cancelada,
    /// because the reader reads them by name.
    /// </summary>
    public void populaGridApolice(Label totalregistros, GridView grid, Accordion ajax, Panel panel_ordenargrid, ImageButton imgSetaCima, ImageButton imgSetaBaixo, DropDownList drop, RadioButtonList radio)
    {
        SqlConnection conne = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        cTelveTro cFunc = new cTelveTro(conne.ConnectionString);
        string hj;
        hj = DateTime.Now.ToString("dd/MM/yyyy");
        System.Data.DataTable dt_provisoria = new System.Data.DataTable();
        System.Data.DataColumn column;
        column = new System.Data.DataColumn();
        column.DataType = System.Type.GetType("System.String");
        column.ColumnName = "cliente";
        column.ReadOnly = false;
        dt_provisoria.Columns.Add(column);
        column = new System.Data.DataColumn();
        column.DataType = System.Type.GetType("System.String");
        column.ColumnName = "cli_fantasia";
        column.ReadOnly = false;
        dt_provisoria.Columns.Add(column);
        column = new System.Data.DataColumn();
        column.DataType = System.Type.GetType("System.String");
        column.ColumnName = "apoe_num_apolice";
        column.ReadOnly = false;
        dt_provisoria.Columns.Add(column);
        column = new System.Data.DataColumn();
        column.DataType = System.Type.GetType("System.DateTime");
        column.ColumnName = "apoe_vigencia_ate";
        column.ReadOnly = false;
        dt_provisoria.Columns.Add(column);
        column = new System.Data.DataColumn();
        column.DataType = System.Type.GetType("System.String");
        column.ColumnName = "apoe_status";
        column.ReadOnly = false;
        dt_provisoria.Columns.Add(column);
        column = new System.Data.DataColumn();
        column.DataType = System.Type.GetType("System.String");
        column.ColumnName = "seg_fantasia";
        column.ReadOnly = false;
        dt_provisoria.Columns.Add(column);
        column = new System.Data.DataColumn();
        column.DataType = System.Type.GetType("System.String");
        column.ColumnName = "ram_codigo";
        column.ReadOnly = false;
        dt_provisoria.Columns.Add(column);
        column = new System.Data.DataColumn();
        column.DataType = System.Type.GetType("System.String");
        column.ColumnName = "apoeit_objeto_seguro";
        column.ReadOnly = false;
        dt_provisoria.Columns.Add(column);
        column = new System.Data.DataColumn();
        column.DataType = System.Type.GetType("System.Decimal");
        column.ColumnName = "apoe_premio_liquido_orig";
        column.ReadOnly = false;
        dt_provisoria.Columns.Add(column); 
        column = new System.Data.DataColumn();
        column.DataType = System.Type.GetType("System.String");
        column.ColumnName = "apoe_num_proposta";
        column.ReadOnly = false;
        dt_provisoria.Columns.Add(column);

        try
        {
            this._dao.AbrirBanco();
            cmd.CommandText = this.sql;
            cmd.Parameters.Clear();
            SqlDataReader reader;
            try
            {
                if (this.sqlParametros != null)
                {
                    foreach (SqlParameter item in this.sqlParametros)
                    {
                        cmd.Parameters.Add(item);
                    }
                }
               // Parameters are sent when the reader opens, so clearing them in the finally does
               // not affect the rows read below.
               reader = cmd.ExecuteReader();
            }
            finally
            {
                cmd.Parameters.Clear();
            }


            // Vi keeps uncancelled policies whose apoe_vigencia_ate is today or later. CompareTo
            // returns 0 for a policy ending today, so that policy counts here.
            if (radio.SelectedValue == "Vi")
            {
                while (reader.Read())
                {
                    DateTime dt1;
                    DateTime dt2;
                    dt1 = Convert.ToDateTime(hj);
                    dt2 = Convert.ToDateTime(reader["apoe_vigencia_ate"].ToString());

                    if ((dt1).CompareTo(dt2) <= 0 && reader["apoe_cancelada"].ToString() == "N")
                    {
                        adicionaDadosApoliceNoDataTable(reader, dt_provisoria);
                    }
                }
            }
            else if (radio.SelectedValue == "Ve")
            {
                // Ve keeps uncancelled policies whose apoe_vigencia_ate is before today.
                while (reader.Read())
                {
                    DateTime dt1;
                    DateTime dt2;
                    dt1 = Convert.ToDateTime(hj);
                    dt2 = Convert.ToDateTime(reader["apoe_vigencia_ate"].ToString());
                    if ((dt1).CompareTo(dt2) > 0 && reader["apoe_cancelada"].ToString() == "N")
                    {
                        adicionaDadosApoliceNoDataTable(reader, dt_provisoria);
                    }
                }
            }
            else if (radio.SelectedValue == "C")
            {
                // C keeps only cancelled policies, whatever their dates.
                while (reader.Read())
                {
                    if (reader["apoe_cancelada"].ToString() == "S")
                    {
                        adicionaDadosApoliceNoDataTable(reader, dt_provisoria);
                    }
                }
            }
            else
            {
                // Any other radio value keeps every row the query returned.
                while (reader.Read())
                {
                    adicionaDadosApoliceNoDataTable(reader, dt_provisoria);
                }
            }
            reader.Close();
        }
        catch
        {
        }
        finally
        {
            // Any error above was swallowed, so rows read before it stay in dt_provisoria and are
            // shown.
            if (this._dao.Conexao().State == ConnectionState.Open)
            {
                this._dao.FecharBanco();
            }
        }

        // Stored whatever happened above, replacing any earlier result that sorting and paging
        // would otherwise read.
        HttpContext.Current.Session["dt_grid"] = dt_provisoria;
        totalregistros.Text = Convert.ToString(dt_provisoria.Rows.Count) + " Registros";
        totalregistros.Visible = true;
        ajax.SelectedIndex = 0;
        panel_ordenargrid.Visible = true;
        if (dt_provisoria.Rows.Count == 0)
        {
            imgSetaBaixo.Visible = false;
            imgSetaCima.Visible = false;
            // Clearing DataSource and rebinding removes rows left from an earlier search before
            // the grid is hidden.
            grid.DataSource = null;
            grid.DataBind();
            grid.Visible = false;
        }
        else
        {
            grid.Visible = true;
            preOrdenaGrid(drop, grid, imgSetaCima, imgSetaBaixo, grid.Columns.Count);
        }
    }

    public string getSql()
    {
        return this.sql;
    }

    /// <summary>
    /// Passes co as alias_corretor, while adicionaCriticaSqlCountCliente passes c.
    /// </summary>
    public void adicionaCriticaSqlFiltraCliente()
    {
        this.criticaCliente("co", "c");
    }

    public void adicionaCriticaSqlCountCliente()
    {
        this.criticaCliente("c", "c");
    }


    /// <summary>
    /// Appends the client restriction text from CCritica. When no WHERE exists yet, the first three
    /// characters of the trimmed fragment are replaced by where, so the fragment must open with a
    /// three-character connector. An empty fragment appends nothing.
    /// </summary>
    private void criticaCliente(string alias_corretor, string alias_produtor = "c")
    {
        CCritica objCritica = new CCritica();
        string sqlCritica = "";

        sqlCritica = objCritica.getCriticaCliente(alias_corretor, alias_produtor, "c", "c");

        if (sqlCritica.Trim() != "" && this.contador == 0)
        {
            sqlCritica = " where " + sqlCritica.Trim().Substring(3);
        }

        this.sql += sqlCritica;
    }

    /// <summary>
    /// Uses the same WHERE handling as criticaCliente, with alias a for all six arguments.
    /// </summary>
    public void adicionaCriticaSqlFiltraApolice()
    {
        CCritica objCritica = new CCritica();
        string sqlCritica = "";
        sqlCritica = objCritica.getCriticaApolice("a", "a", "a", "a", "a", "a");

        if (sqlCritica.Trim() != "" && this.contador == 0)
        {
            sqlCritica = " where " + sqlCritica.Trim().Substring(3);
        }

        this.sql += sqlCritica;
    }
    


    /// <summary>
    /// Values go in the same order as the columns built in populaGridApolice. The DataTable
    /// converts each string to its column's type, so a date or amount it cannot convert throws, and
    /// the caller's catch swallows it.
    /// </summary>
    protected void adicionaDadosApoliceNoDataTable(SqlDataReader reader, System.Data.DataTable dt)
    {
        dt.Rows.Add(new string[] { reader["cliente"].ToString(),
                                       reader["cli_fantasia"].ToString(),                                       
                                       reader["apoe_num_apolice"].ToString(),                                                                        
                                       reader["apoe_vigencia_ate"].ToString(),
                                       reader["apoe_status"].ToString(),
                                       reader["seg_fantasia"].ToString(),
                                       reader["ram_codigo"].ToString(),
                                       reader["apoeit_objeto_seguro"].ToString(),
                                       reader["apoe_premio_liquido_orig"].ToString(),
                                       reader["apoe_num_proposta"].ToString()
        });
    }
}
