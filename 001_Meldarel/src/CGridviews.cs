/*
 * Reads lookup tables into DataViews for grids, pages and filters the client list, and turns a
 * single key or name into its description. Each query method runs between AbrirBanco and
 * FecharBanco from CDAO, using the connection returned by Conexao(). The grid methods return a
 * view whose first column is the unaliased row key; the other columns carry display aliases, and
 * one of them is marked with ▲. PreencherGridClientes and testePaginacaoFinal build the same
 * filter text from three optional name criteria and the same ordering, so a change to one must be
 * repeated in the other.
 */
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public class CGridviews : CDAO
{

    /// <summary>
    /// Lists all branches ordered by description. The raw filial key stays as the first column so
    /// callers can read it, while the aliased columns are shown.
    /// </summary>
    public DataView PreencherGridFilial()
    {
        string sql;

        sql = ("select filial, fil_descricao 'Descrição ▲', fil_codigo 'Código' from filiais order by fil_descricao");

        AbrirBanco();
        SqlDataAdapter da = new SqlDataAdapter(sql, Conexao());
        DataView dv = new DataView();
        DataSet ds = new DataSet();
        da.Fill(ds, "filial");

        // The table's default view has no sort or filter of its own, so it keeps the ORDER BY of
        // the query. The DataSet is disconnected, so its rows stay readable after FecharBanco.
        dv = ds.Tables["filial"].DefaultView;
        FecharBanco();

        return dv;
    }

    public DataView PreencherGridCorretor()
    {
        string sql;

        sql = ("select corretor, cor_codigo 'Código ▲', cor_fantasia 'Fantasia', cor_nome 'Nome'  from corretores order by cor_codigo");

        AbrirBanco();
        SqlDataAdapter da = new SqlDataAdapter(sql, Conexao());
        DataView dv = new DataView();
        DataSet ds = new DataSet();
        da.Fill(ds, "corretor");

        dv = ds.Tables["corretor"].DefaultView;
        FecharBanco();

        return dv;
    }

    public DataView PreencherGridGrupoClientes()
    {
        string sql;

        // grupo_cliente is selected twice: once unaliased as the row key, and once under the
        // Código alias for display.
        sql = ("select grupo_cliente, grucli_descricao 'Descrição ▲' ,grupo_cliente 'Código' from grupos_clientes order by grucli_descricao");

        AbrirBanco();
        SqlDataAdapter da = new SqlDataAdapter(sql, Conexao());
        DataView dv = new DataView();
        DataSet ds = new DataSet();
        da.Fill(ds, "grupocli");

        dv = ds.Tables["grupocli"].DefaultView;
        FecharBanco();

        return dv;
    }

    /// <summary>
    /// Binds the three filter texts to the placeholders that the client filters may reference. All
    /// three are always added, even when a filter was skipped, and a null becomes an empty string,
    /// so the command never names a parameter that has no value.
    /// </summary>
    private void AdicionarParametrosFiltro(SqlCommand cmd, string t5, string t6, string t7)
    {
        cmd.Parameters.AddWithValue("@t5", t5 ?? "");
        cmd.Parameters.AddWithValue("@t6", t6 ?? "");
        cmd.Parameters.AddWithValue("@t7", t7 ?? "");
    }

    /// <summary>
    /// Returns one page of at most 10 clients. The inner TOP num subquery takes the first num
    /// matching ids in the radio order, and the outer query takes the next 10 matching rows not
    /// among them. For num = 20 the subquery holds rows 1 to 20, and the page shows rows 21 to 30.
    /// d5, d6 and d7 choose how t5, t6 and t7 match cli_fantasia: "0" exact, "1" starts with, "2"
    /// contains. radio is placed as-is after each ORDER BY, so it must be valid ORDER BY text.
    /// </summary>
    public DataView PreencherGridClientes(int num, string d5, string d6, string d7, string t5, string t6, string t7, string radio)
    {
        // The offset of the following page, used by the second command built below.
        int num2 = num + 10;
        string sql1 = "";

        AbrirBanco();

        // An empty text skips its criterion. A null text is not skipped: it adds the condition,
        // which then binds to an empty string through AdicionarParametrosFiltro.
        if (t5 != "")
        {
            if (d5 == "0") { sql1 = sql1 + " and cli_fantasia=@t5"; }
            if (d5 == "1") { sql1 = sql1 + " and (cli_fantasia like @t5 + '%')"; }
            if (d5 == "2") { sql1 = sql1 + " and (cli_fantasia like '%' + @t5 + '%')"; }
        }

        if (t6 != "")
        {
            if (d6 == "0") { sql1 = sql1 + " and cli_fantasia=@t6"; }
            if (d6 == "1") { sql1 = sql1 + " and (cli_fantasia like @t6 + '%')"; }
            if (d6 == "2") { sql1 = sql1 + " and (cli_fantasia like '%' + @t6 + '%')"; }
        }

        if (t7 != "")
        {
            if (d7 == "0") { sql1 = sql1 + " and cli_fantasia=@t7"; }
            if (d7 == "1") { sql1 = sql1 + " and (cli_fantasia like @t7 + '%')"; }
            if (d7 == "2") { sql1 = sql1 + " and (cli_fantasia like '%' + @t7 + '%')"; }
        }

        // Each criterion starts with " and", so removing the first four characters lets the list
        // follow WHERE in the subquery. For example, " and cli_fantasia=@t5" becomes "
        // cli_fantasia=@t5". With no criteria, "1=1" keeps the WHERE valid.
        string sqlnovo = sql1.Length > 0 ? sql1.Remove(0, 4) : "1=1";

        // The outer query appends sql1 with its leading " and" intact, joining the same criteria
        // to the NOT IN test. Both levels therefore count only matching rows, and the offset stays
        // consistent.
        string sql = "select top 10 cliente, cli_fantasia 'Fantasia ▲' from clientes WHERE cliente not in " +
        "(SELECT TOP " + num + " cliente FROM clientes where " + sqlnovo + " order by " + radio + ") " + sql1;

        string sql22 = "select top 10 cliente, cli_fantasia 'Fantasia ▲' from clientes WHERE cliente not in " + "(SELECT TOP " + num2 + " cliente FROM clientes where " + sqlnovo + " order by " + radio + ") " + sql1;

        sql = sql + " order by " + radio;
        sql22 = sql22 + " order by " + radio;

        // Each command gets its own parameter set, because a SqlParameter can belong to only one
        // command's parameter collection.
        SqlDataAdapter da = new SqlDataAdapter(sql, Conexao());
        SqlCommand cmd = new SqlCommand(sql22, Conexao());
        AdicionarParametrosFiltro(da.SelectCommand, t5, t6, t7);
        AdicionarParametrosFiltro(cmd, t5, t6, t7);

        DataView dv = new DataView();
        DataSet ds = new DataSet();
        da.Fill(ds, "clientes");

        dv = ds.Tables["clientes"].DefaultView;
        cmd.ExecuteReader();
        FecharBanco();

        return dv;
    }

    public DataView PreencherGridSeguradoras()
    {
        string sql;

        sql = ("select seguradora, seg_fantasia 'Fantasia ▲', seg_codigo 'Código', seg_nome 'Nome' from seguradoras order by seg_fantasia");

        AbrirBanco();
        SqlDataAdapter da = new SqlDataAdapter(sql, Conexao());
        DataView dv = new DataView();
        DataSet ds = new DataSet();
        da.Fill(ds, "seguradora");

        dv = ds.Tables["seguradora"].DefaultView;
        FecharBanco();

        return dv;
    }

    public DataView PreencherGridRamos()
    {
        string sql;

        // Only rows with ramo greater than 0 are listed. The DataSet table name is used only to
        // fetch the view a few lines below.
        sql = ("select ramo, ram_codigo 'Código ▲', ram_fantasia 'Fantasia', ram_descricao 'Descrição' , ram_elementar 'Ramo Elementar' from ramos where ramo > 0 order by ram_codigo");

        AbrirBanco();
        SqlDataAdapter da = new SqlDataAdapter(sql, Conexao());
        DataView dv = new DataView();
        DataSet ds = new DataSet();
        da.Fill(ds, "filial");

        dv = ds.Tables["filial"].DefaultView;
        FecharBanco();

        return dv;
    }

    public DataView PreencherGridGrupoRamos()
    {
        string sql;

        sql = ("select grupo_ramo, grupo_ramo 'Código ▲', gruram_descricao 'Descrição' from grupos_ramos order by grupo_ramo");

        AbrirBanco();
        SqlDataAdapter da = new SqlDataAdapter(sql, Conexao());
        DataView dv = new DataView();
        DataSet ds = new DataSet();
        da.Fill(ds, "gruporamo");

        dv = ds.Tables["gruporamo"].DefaultView;
        FecharBanco();

        return dv;
    }

    public DataView PreencherGridProdutor()
    {
        string sql;

        sql = ("select produtor, prod_fantasia 'Fantasia ▲', prod_codigo 'Código', prod_nome 'Nome' from produtores order by prod_fantasia");

        AbrirBanco();
        SqlDataAdapter da = new SqlDataAdapter(sql, Conexao());
        DataView dv = new DataView();
        DataSet ds = new DataSet();
        da.Fill(ds, "produtor");

        dv = ds.Tables["produtor"].DefaultView;
        FecharBanco();

        return dv;
    }

    public DataView PreencherGridTipoProdutor()
    {
        string sql;

        // As in the other group lists, the key column appears twice: unaliased as the row key and
        // aliased as Código for display.
        sql = ("select tipo_produtor,  tipo_produtor 'Código ▲', tprod_descricao 'Descrição' from tipos_produtor order by tipo_produtor");

        AbrirBanco();
        SqlDataAdapter da = new SqlDataAdapter(sql, Conexao());
        DataView dv = new DataView();
        DataSet ds = new DataSet();
        da.Fill(ds, "tipoprodutor");

        dv = ds.Tables["tipoprodutor"].DefaultView;
        FecharBanco();

        return dv;
    }

    public DataView PreencherGridGrupoProdutor()
    {
        string sql;

        sql = ("select grupo_produtor, grupo_produtor 'Código ▲', grpprod_descricao 'Descrição' from grupos_produtores order by grupo_produtor");

        AbrirBanco();
        SqlDataAdapter da = new SqlDataAdapter(sql, Conexao());
        DataView dv = new DataView();
        DataSet ds = new DataSet();
        da.Fill(ds, "grupoprodutor");

        dv = ds.Tables["grupoprodutor"].DefaultView;
        FecharBanco();

        return dv;
    }

    public DataView PreencherTipoPendencia()
    {

        string sql;

        sql = ("select tp_seq, tp_tipo_pendencia 'Tipo Pendência ▲', tp_descricao 'Descrição' from tipos_pendencia order by tp_tipo_pendencia");

        AbrirBanco();
        SqlDataAdapter da = new SqlDataAdapter(sql, Conexao());
        DataView dv = new DataView();
        DataSet ds = new DataSet();
        da.Fill(ds, "tipopend");

        dv = ds.Tables["tipopend"].DefaultView;
        FecharBanco();

        return dv;

    }

    public DataView PreencherGridUsuario()
    {
        string sql;

        // The comma join keeps only users whose grupo matches a row in grupos, so a user without a
        // matching group is left out. Rows are sorted by nome_completo.
        sql = ("select u.nome, u.nome 'Usuário ▲', u.nome_completo 'Nome', g.descricao 'Grupo Usuários' from usuarios u, grupos g where u.grupo=g.grupo order by u.nome_completo");

        AbrirBanco();
        SqlDataAdapter da = new SqlDataAdapter(sql, Conexao());
        DataView dv = new DataView();
        DataSet ds = new DataSet();
        da.Fill(ds, "usu");

        dv = ds.Tables["usu"].DefaultView;
        FecharBanco();

        return dv;
    }

    /// <summary>
    /// Returns true only for 0, and testeButton returns the opposite for the same input. For
    /// example, 3 gives false here and true there.
    /// </summary>
    public bool testeCheck(int list)
    {

        if (list == 0)
        {
            return true;
        }
        else
        {
            return false;
        }

    }
    public bool testeButton(int list)
    {

        if (list == 0)
        {
            return false;
        }
        else
        {
            return true;
        }

    }

    /// <summary>
    /// Reports whether a page exists after the one PreencherGridClientes shows for the same
    /// arguments: it skips num + 10 matching rows and checks whether any remain. For num = 0 with
    /// 15 matches, rows 11 to 15 remain, so it returns true. With exactly 10 matches it returns
    /// false. The arguments must equal those passed to PreencherGridClientes, or the answer
    /// describes a different list.
    /// </summary>
    public bool testePaginacaoFinal(int num, string d5, string d6, string d7, string t5, string t6, string t7, string radio)
    {

        int num2 = num + 10;
        string sql1 = "";

        AbrirBanco();

        if (t5 != "")
        {
            if (d5 == "0") { sql1 = sql1 + " and cli_fantasia=@t5"; }
            if (d5 == "1") { sql1 = sql1 + " and (cli_fantasia like @t5 + '%')"; }
            if (d5 == "2") { sql1 = sql1 + " and (cli_fantasia like '%' + @t5 + '%')"; }
        }

        if (t6 != "")
        {
            if (d6 == "0") { sql1 = sql1 + " and cli_fantasia=@t6"; }
            if (d6 == "1") { sql1 = sql1 + " and (cli_fantasia like @t6 + '%')"; }
            if (d6 == "2") { sql1 = sql1 + " and (cli_fantasia like '%' + @t6 + '%')"; }
        }

        if (t7 != "")
        {
            if (d7 == "0") { sql1 = sql1 + " and cli_fantasia=@t7"; }
            if (d7 == "1") { sql1 = sql1 + " and (cli_fantasia like @t7 + '%')"; }
            if (d7 == "2") { sql1 = sql1 + " and (cli_fantasia like '%' + @t7 + '%')"; }
        }

        string sqlnovo = sql1.Length > 0 ? sql1.Remove(0, 4) : "1=1";

        string sql = "select top 10 cliente, cli_fantasia 'Fantasia' from clientes WHERE cliente not in " +
        "(SELECT TOP " + num2 + " cliente FROM clientes where " + sqlnovo + " order by " + radio + ") " + sql1;

        // The ordering must match the paging query, or the skipped set of ids would differ from
        // the one the grid used.
        sql = sql + " order by " + radio;

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        AdicionarParametrosFiltro(cmd, t5, t6, t7);
        SqlDataReader leitura = cmd.ExecuteReader();

        bool teste = true;

        // Only HasRows is consulted; no row is read.
        if (!leitura.HasRows)
        {
            teste = false;
        }
        else
        {
            teste = true;
        }

        // The reader is closed before FecharBanco so the connection is not left with an open
        // result set.
        leitura.Close();

        FecharBanco();

        return teste;

    }

    /// <summary>
    /// Returns false only when num is 0, the first page's offset. Any other value, negatives
    /// included, returns true.
    /// </summary>
    public bool testePaginacaoInicial(int num)
    {

        bool teste = true;

        if (num == 0)
        {
            teste = false;
        }
        else
        {
            teste = true;
        }

        return teste;

    }
    /// <summary>
    /// ExecuteScalar reads the first column of the first row and ignores any further rows.
    /// Convert.ToString turns both no row (null) and a NULL value (DBNull) into an empty string, so
    /// callers get "" rather than null.
    /// </summary>
    public string retornaFilial(string fil)
    {

        string x = "";

        string sql = "select fil_descricao from filiais WHERE Filial = @fil";

        AbrirBanco();

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        cmd.Parameters.AddWithValue("@fil", fil ?? "");
        x = System.Convert.ToString(cmd.ExecuteScalar());

        FecharBanco();

        return x;

    }
    /// <summary>
    /// Same pattern as retornaFilial: the broker key in fil maps to its trade name.
    /// </summary>
    public string retornaCorretor(string fil)
    {

        string x = "";

        string sql = "select cor_fantasia from corretores WHERE corretor = @fil";

        AbrirBanco();

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        cmd.Parameters.AddWithValue("@fil", fil ?? "");
        x = System.Convert.ToString(cmd.ExecuteScalar());

        FecharBanco();

        return x;

    }
    public string retornaGrupoCliente(string fil)
    {

        string x = "";

        string sql = "select grucli_descricao from grupos_clientes WHERE grupo_cliente = @fil";

        AbrirBanco();

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        cmd.Parameters.AddWithValue("@fil", fil ?? "");
        x = System.Convert.ToString(cmd.ExecuteScalar());

        FecharBanco();

        return x;

    }
    /// <summary>
    /// Maps a client key to its trade name; retornaClientes2 does the reverse lookup.
    /// </summary>
    public string retornaClientes(string fil)
    {

        string x = "";

        string sql = "select cli_fantasia from clientes WHERE cliente = @fil";

        AbrirBanco();

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        cmd.Parameters.AddWithValue("@fil", fil ?? "");
        x = System.Convert.ToString(cmd.ExecuteScalar());

        FecharBanco();

        return x;

    }
    public string retornaSeguradoras(string fil)
    {

        string x = "";

        string sql = "select seg_fantasia from seguradoras WHERE seguradora = @fil";

        AbrirBanco();

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        cmd.Parameters.AddWithValue("@fil", fil ?? "");
        x = System.Convert.ToString(cmd.ExecuteScalar());

        FecharBanco();

        return x;

    }
    /// <summary>
    /// Maps a ramo key to its description. Unlike PreencherGridRamos, it does not exclude keys of 0
    /// or below.
    /// </summary>
    public string retornaRamos(string fil)
    {

        string x = "";

        string sql = "select ram_descricao from ramos WHERE ramo = @fil";

        AbrirBanco();

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        cmd.Parameters.AddWithValue("@fil", fil ?? "");
        x = System.Convert.ToString(cmd.ExecuteScalar());

        FecharBanco();

        return x;

    }
    public string retornaGrupoRamos(string fil)
    {

        string x = "";

        string sql = "select gruram_descricao from grupos_ramos WHERE grupo_ramo = @fil";

        AbrirBanco();

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        cmd.Parameters.AddWithValue("@fil", fil ?? "");
        x = System.Convert.ToString(cmd.ExecuteScalar());

        FecharBanco();

        return x;

    }
    public string retornaProdutor(string fil)
    {

        string x = "";

        string sql = "select prod_fantasia from produtores WHERE produtor = @fil";

        AbrirBanco();

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        cmd.Parameters.AddWithValue("@fil", fil ?? "");
        x = System.Convert.ToString(cmd.ExecuteScalar());

        FecharBanco();

        return x;

    }
    public string retornaTipoProdutor(string fil)
    {

        string x = "";

        string sql = "select tprod_descricao from tipos_produtor WHERE tipo_produtor = @fil";

        AbrirBanco();

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        cmd.Parameters.AddWithValue("@fil", fil ?? "");
        x = System.Convert.ToString(cmd.ExecuteScalar());

        FecharBanco();

        return x;

    }
    /// <summary>
    /// Maps a producer group key to its description, or to an empty string when there is no match.
    /// </summary>
    public string retornaGrupoProdutor(string fil)
    {

        string x = "";

        string sql = "select grpprod_descricao from grupos_produtores WHERE grupo_produtor = @fil";

        AbrirBanco();

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        cmd.Parameters.AddWithValue("@fil", fil ?? "");
        x = System.Convert.ToString(cmd.ExecuteScalar());

        FecharBanco();

        return x;

    }
    /// <summary>
    /// Returns the client key for the exact trade name in fil. If several clients share that name,
    /// the first row the database returns wins. No match yields an empty string.
    /// </summary>
    public string retornaClientes2(string fil)
    {

        string x = "";

        string sql = "select cliente from clientes WHERE cli_fantasia = @fil";

        AbrirBanco();

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        cmd.Parameters.AddWithValue("@fil", fil ?? "");
        SqlDataReader dr = cmd.ExecuteReader();

        if (dr.HasRows)
        {
            // The reader must be closed before the same command runs again on this connection,
            // because a connection allows only one open reader unless multiple active result sets
            // are enabled. The scalar call then runs the query a second time to fetch the value.
            dr.Close();
            x = System.Convert.ToString(cmd.ExecuteScalar());
        }

        FecharBanco();

        return x;

    }
    /// <summary>
    /// Maps a tp_seq value to its pending-item type text, using the same check-then-scalar sequence
    /// as retornaClientes2.
    /// </summary>
    public string retornaTipoPendencia(string pend)
    {

        string x = "";

        string sql = "select tp_tipo_pendencia from tipos_pendencia WHERE tp_seq = @pend";

        AbrirBanco();

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        cmd.Parameters.AddWithValue("@pend", pend ?? "");

        SqlDataReader dr = cmd.ExecuteReader();

        if (dr.HasRows)
        {
            dr.Close();
            x = System.Convert.ToString(cmd.ExecuteScalar());
        }

        FecharBanco();

        return x;

    }
    /// <summary>
    /// Returns the stored nome equal to usuario under the database's comparison rules, or an empty
    /// string when no such user exists. A non-empty result therefore means the user exists.
    /// </summary>
    public string retornaUsuario(string usuario)
    {

        string x = "";

        string sql = "select nome from usuarios WHERE nome = @usuario";

        AbrirBanco();

        SqlCommand cmd = new SqlCommand(sql, Conexao());
        cmd.Parameters.AddWithValue("@usuario", usuario ?? "");
        SqlDataReader dr = cmd.ExecuteReader();

        if (dr.HasRows)
        {
            dr.Close();
            x = System.Convert.ToString(cmd.ExecuteScalar());
        }

        FecharBanco();

        return x;

    }
}
