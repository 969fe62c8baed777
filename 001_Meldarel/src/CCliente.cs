/*
 * Reads client records and related lookups from SQL Server and builds two Crystal Reports
 * documents, a client spreadsheet report and a detailed client report. Every method opens its own
 * SqlConnection from the connection string held in application state under "CS" and closes it in a
 * finally block, so no connection is shared between calls. The single-value lookups either fill
 * the public properties (getDados) or store their answer in a private field and return it. Most of
 * them swallow every exception and return a default or a value left by an earlier call. The two
 * report methods start from a query kept in the session under "sql", fill a DataSet subclass, sort
 * the main table through a DataView, load logos, and then bind the data and three parameters to an
 * .rpt file under ~/Relatorios. Any failure inside their try blocks is rethrown as a new Exception
 * with a Portuguese message.
 */
using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;
using CrystalDecisions.CrystalReports.Engine;
using Meldarel.Lib.Logo;
using System.Web.UI.WebControls;
using System.Collections.Generic;
using System.Web.Caching;

/// <summary>
/// An instance carries state between calls. The lookup fields below keep their last value, so when
/// one CCliente is reused for several lookups, a later lookup that matches nothing returns what an
/// earlier one stored.
/// </summary>
public class CCliente
{
    /// <summary>
    /// _total, _profissao, _orgao_emissor, _descricao_uf, _tipo_usuario_acao, _fantasia_produtor,
    /// _cod_produtor2, _fantasia_corretor, _cod_corretor and _totalclientes each hold the last
    /// answer of one lookup method, and that method returns the field instead of a local. When its
    /// query finds no row or throws, the method returns whatever the field already held: null for
    /// strings and 0 for ints on a fresh instance.
    /// </summary>
    private int _total;
    private string _profissao;
    private string _orgao_emissor; 
    private string _descricao_uf;
    private string _tipo_usuario_acao;
    private string _fantasia_produtor;
    private string _cod_produtor2;
    private string _fantasia_corretor;
    private string _cod_corretor;
    private int _totalclientes;
    private CDAO _dao = new CDAO();
    private int _cliente;
    /// <summary>
    /// Cliente through GrupoClienteDescricao are plain backing-field properties. getDados fills all
    /// seven from one joined row; if that row is not found, they keep their defaults or earlier
    /// values.
    /// </summary>
    public int Cliente
    {
        get { return _cliente; }
        set { _cliente = value; }
    }
    private string _nome;
    public string Nome
    {
        get { return _nome; }
        set { _nome = value; }
    }
    private string _fantasia;
    public string Fantasia
    {
        get { return _fantasia; }
        set { _fantasia = value; }
    }
    private string _status;
    public string Status
    {
        get { return _status; }
        set { _status = value; }
    }
    private string _statusDescricao;
    public string StatusDescricao
    {
        get { return _statusDescricao; }
        set { _statusDescricao = value; }
    }
    private int _grupo_cliente;
    public int Grupo_cliente
    {
        get { return _grupo_cliente; }
        set { _grupo_cliente = value; }
    }
    private string _grupoClienteDescricao;
    public string GrupoClienteDescricao
    {
        get { return _grupoClienteDescricao; }
        set { _grupoClienteDescricao = value; }
    }

    /// <summary>
    /// Builds a name from the current 12-hour clock time (hhmmss), then the millisecond count
    /// without padding, then a random number from 0 to 998. For example, 03:07:09.045 with a draw
    /// of 123 gives "030709" + "45" + "123" = "03070945123". Neither the milliseconds nor the
    /// random part is padded, so the length of the result varies from call to call.
    /// </summary>
    public static string getNomeSessionDetalhesCliente()
    {
        // A new Random is created on each call, and Next(999) never returns 999 itself.
        Random vrcRandom = new Random();

        DateTime moment = DateTime.Now;

        string vr_nome = moment.ToString("hhmmss") + DateTime.Now.Millisecond.ToString() + vrcRandom.Next(999);
        return vr_nome;
    }

    #region GetDados
    /// <summary>
    /// Loads one client by internal code into the public properties. It joins grupos_clientes to
    /// get the group description, and the CASE turns cli_status 'A' into 'ATIVO' and any other
    /// value into 'INATIVO'. Because of the inner join, a client whose grupo_cliente has no match
    /// yields no row. The method returns true whenever no exception occurs, including when no row
    /// matches, so true does not prove the properties were filled. Any exception returns false.
    /// </summary>
    public bool getDados(Int32 argClienteCodigo)
    {
        try
        {
            // The connection string is read inside the try, so a missing "CS" entry in application
            // state also ends in false rather than an exception.
            SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
            SqlCommand vrSqlCommand = null;

            try
            {                
                vrConexaoWb.Open();
                vrSqlCommand = new SqlCommand(@"select cliente, cli_nome, cli_fantasia, cli_status, 
                         case when c.cli_status = 'A' then 'ATIVO' else 'INATIVO' end AS status, 
                         c.grupo_cliente, gc.grucli_descricao from clientes c 
                         inner join grupos_clientes gc on (c.grupo_cliente = gc.grupo_cliente) where cliente = @cliente ", vrConexaoWb);
                vrSqlCommand.Parameters.AddWithValue("@cliente", argClienteCodigo);
                SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
                // Only the first row is read; any further rows are ignored.
                if (vrDataReader.Read())
                {
                    // Fields are assigned one by one. An exception partway through, such as
                    // Convert.ToInt32 on a DBNull grupo_cliente, leaves the earlier properties
                    // already changed before false is returned.
                    _cliente = System.Convert.ToInt32(vrDataReader["cliente"]);
                    _nome = vrDataReader["cli_nome"].ToString();
                    _fantasia = vrDataReader["cli_fantasia"].ToString();
                    _status = vrDataReader["cli_status"].ToString();
                    _statusDescricao = vrDataReader["status"].ToString();

                    _grupo_cliente = System.Convert.ToInt32(vrDataReader["grupo_cliente"]);
                    _grupoClienteDescricao = vrDataReader["grucli_descricao"].ToString();
                }
                vrDataReader.Close();
                vrDataReader.Dispose();
            }
            finally
            {
                // This finally runs before the outer catch, so the command is disposed and the
                // connection closed on both the success and the error paths.
                if (vrSqlCommand != null)
                    vrSqlCommand.Dispose();
                if (vrConexaoWb.State == ConnectionState.Open)
                    vrConexaoWb.Close();
            }
            return true;
        }
        catch
        {
            return false;
        }
    }
    #endregion GetDados

    #region BuscaClienteCodigoInterno

    /// <summary>
    /// Maps an external client code (cli_codigo) to the internal cliente number. It returns 0 when
    /// nothing matches or when anything fails, because the empty catch swallows every exception.
    /// The direct (int) cast needs the column to come back as an int; any other type, or DBNull,
    /// throws and also yields 0.
    /// </summary>
    public int getCodigoInterno(string cli_codigo)
    {
        // Unlike in getDados, the connection is built before the try here and in the lookups
        // below. A missing "CS" entry therefore throws to the caller instead of being swallowed.
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        SqlCommand vrSqlCommand = null;
        int ivrCliente = 0;

        try
        {
            vrConexaoWb.Open();
            // cli_codigo is sent as a string parameter. A null argument gives a parameter with no
            // value, which makes execution fail, and that also ends in 0.
            vrSqlCommand = new SqlCommand("select cliente from clientes where cli_codigo = @cliente", vrConexaoWb);
            vrSqlCommand.Parameters.AddWithValue("@cliente", cli_codigo);
            SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
            // HasRows followed by a single Read takes only the first matching row, the same
            // pattern the following lookups use.
            if (vrDataReader.HasRows)
            {
                vrDataReader.Read();

                ivrCliente = (int)vrDataReader["cliente"];

            }
            vrDataReader.Close();
            vrDataReader.Dispose();
        }
        catch { }
        finally
        {
            if (vrSqlCommand != null)
                vrSqlCommand.Dispose();
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return ivrCliente;
    }
    #endregion BuscaClienteCodigoInterno

    #region BuscaClienteCodigoCliente
    /// <summary>
    /// Inverse of getCodigoInterno: returns cli_codigo for an internal number. The result is an
    /// empty string when nothing matches or on any exception. ToString also turns a DBNull column
    /// into an empty string, so the caller cannot tell a blank code from a missing client.
    /// </summary>
    public string getCodigoCliente(int cliente)
    {
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        SqlCommand vrSqlCommand = null;
        string strvrCodCliente = "";

        try
        {
            vrConexaoWb.Open();
            vrSqlCommand = new SqlCommand("select cli_codigo from clientes where cliente = @cliente", vrConexaoWb);
            vrSqlCommand.Parameters.AddWithValue("@cliente", cliente);
            SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
            if (vrDataReader.HasRows)
            {
                vrDataReader.Read();

                strvrCodCliente = vrDataReader["cli_codigo"].ToString();

            }
            vrDataReader.Close();
            vrDataReader.Dispose();
        }
        catch { }
        finally
        {
            if (vrSqlCommand != null)
                vrSqlCommand.Dispose();
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return strvrCodCliente;
    }
    #endregion BuscaClienteCodigoCliente

    #region GetFantasiaCliente
    /// <summary>
    /// Returns the client's cli_fantasia. As in getCodigoCliente, no match, DBNull and failure all
    /// give an empty string, and the local result means nothing carries over from earlier calls.
    /// </summary>
    public string getFantasiaCliente(int cliente)
    {
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        SqlCommand vrSqlCommand = null;
        string strvrFantasiaCliente = "";

        try
        {
            vrConexaoWb.Open();
            vrSqlCommand = new SqlCommand("select cli_fantasia from clientes where cliente = @cliente", vrConexaoWb);
            vrSqlCommand.Parameters.AddWithValue("@cliente", cliente);
            SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
            if (vrDataReader.HasRows)
            {
                vrDataReader.Read();

                strvrFantasiaCliente = vrDataReader["cli_fantasia"].ToString();

            }
            vrDataReader.Close();
            vrDataReader.Dispose();
        }
        catch { }
        finally
        {
            if (vrSqlCommand != null)
                vrSqlCommand.Dispose();
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return strvrFantasiaCliente;
    }
    #endregion GetFantasiaCliente

    #region BuscaDescicaoGrupoCliente
    /// <summary>
    /// Looks up a group description. The code arrives as a string and is sent as a string
    /// parameter, so SQL Server converts it when comparing against grupo_cliente. A value that
    /// cannot be converted makes the query fail, which is caught and returns an empty string, the
    /// same as a miss.
    /// </summary>
    public string getDescricaoGrupoCliente(string grupo_cliente)
    {
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        SqlCommand vrSqlCommand = null;
        string strvrDescricaoGrupoCliente = "";

        try
        {
            vrConexaoWb.Open();
            vrSqlCommand = new SqlCommand("select grucli_descricao from grupos_clientes where grupo_cliente = @grupo_cliente", vrConexaoWb);
            vrSqlCommand.Parameters.AddWithValue("@grupo_cliente", grupo_cliente);
            SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
            if (vrDataReader.HasRows)
            {
                vrDataReader.Read();

                strvrDescricaoGrupoCliente = vrDataReader["grucli_descricao"].ToString();

            }
            vrDataReader.Close();
            vrDataReader.Dispose();
        }
        catch { }
        finally
        {
            if (vrSqlCommand != null)
                vrSqlCommand.Dispose();
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return strvrDescricaoGrupoCliente;
    }
    #endregion BuscaDescricaoGrupoCliente

    #region getTipoUsuario
    /// <summary>
    /// Returns usuario_acao for the user whose nome equals the upper-cased argument, so the match
    /// depends on how names are stored and on the column's collation. The result lives in
    /// _tipo_usuario_acao, so a miss or an error returns the value from an earlier call on this
    /// instance, or null. A null usuario throws at ToUpper inside the try and is swallowed the same
    /// way.
    /// </summary>
    public string getTipoUsuarioAcao(string usuario)
    {
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            vrConexaoWb.Open();
            SqlCommand vrSqlCommand = new SqlCommand(@"select usuario_acao from usuarios where nome = @nome", vrConexaoWb);
            vrSqlCommand.Parameters.AddWithValue("@nome", usuario.ToUpper());
            SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
            if (vrDataReader.HasRows)
            {
                vrDataReader.Read();
                _tipo_usuario_acao = vrDataReader["usuario_acao"].ToString();

            }
            vrDataReader.Close();
        }
        catch { }
        finally
        {
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return _tipo_usuario_acao;
    }
    #endregion BuscaTipoAcao

    #region getTotalHistoricoAcao
    /// <summary>
    /// Counts rows in clientes_acoes_interno whose p_num_acao equals acao. COUNT(*) comes back as
    /// an int, which the direct cast relies on. On any error the method returns _total from an
    /// earlier call, or 0 on a fresh instance.
    /// </summary>
    public int getTotalHistoricoAcao(string acao)
    {
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            vrConexaoWb.Open();
            SqlCommand vrSqlCommand = new SqlCommand("select count(*) from clientes_acoes_interno where p_num_acao = @acao", vrConexaoWb);
            vrSqlCommand.Parameters.AddWithValue("@acao", acao);

            _total = (int)vrSqlCommand.ExecuteScalar();
        }
        catch { }
        finally
        {
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return _total;
    }

    #endregion getTotalHistoricoAcao

    #region BuscaDescricaoProdutor

    /// <summary>
    /// Returns prod_codigo for an internal producer number, kept in _cod_produtor2. The (string)
    /// cast throws on DBNull and the empty catch swallows it, so a null code returns the previous
    /// field value, just as a missing row does.
    /// </summary>
    public string getCodProdutor(int produtor)
    {
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        SqlCommand vrSqlCommand = new SqlCommand("select prod_codigo from produtores where produtor = " + produtor, vrConexaoWb);

        try
        {
            vrConexaoWb.Open();

            SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
            if (vrDataReader.HasRows)
            {
                vrDataReader.Read();

                _cod_produtor2 = (string)vrDataReader["prod_codigo"];

            }
            vrDataReader.Close();
        }
        catch { }
        finally
        {
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return _cod_produtor2;
    }
    #endregion BuscaDescricaoProdutor

    #region BuscaCodigoInternoProdutor

    /// <summary>
    /// Inverse of getCodProdutor: maps prod_codigo to the internal produtor number. It returns 0 on
    /// no match, on a column value that is not an int, or on any exception. It uses a local result,
    /// so unlike its neighbours it never returns a value from an earlier call.
    /// </summary>
    public int getCodInternoProdutor(string prod_codigo)
    {
        int vriProdutor = 0;

        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        SqlCommand vrSqlCommand = new SqlCommand("select produtor from produtores where prod_codigo = @prod_codigo", vrConexaoWb);
        vrSqlCommand.Parameters.AddWithValue("@prod_codigo", prod_codigo);

        try
        {
            vrConexaoWb.Open();


            SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
            if (vrDataReader.HasRows)
            {
                vrDataReader.Read();

                vriProdutor = (int)vrDataReader["produtor"];

            }
            vrDataReader.Close();
        }
        catch { }
        finally
        {
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return vriProdutor;
    }
    #endregion BuscaDescricaoProdutor

    #region BuscaFantasiaProdutor

    /// <summary>
    /// Returns prod_fantasia for a producer number through _fantasia_produtor. As in
    /// getCodProdutor, no match or DBNull returns the previous field value.
    /// </summary>
    public string getFantasiaProdutor(int produtor)
    {
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        SqlCommand vrSqlCommand = new SqlCommand("select prod_fantasia from produtores where produtor = " + produtor, vrConexaoWb);

        try
        {
            vrConexaoWb.Open();

            SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
            if (vrDataReader.HasRows)
            {
                vrDataReader.Read();

                _fantasia_produtor = (string)vrDataReader["prod_fantasia"];

            }
            vrDataReader.Close();
        }
        catch { }
        finally
        {
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return _fantasia_produtor;
    }
    #endregion BuscaFantasiaProdutor

    #region BuscaDescricaoCorretor

    /// <summary>
    /// Same shape as getCodProdutor against corretores: reads cor_codigo for a corretor number
    /// through _cod_corretor. DBNull or no match returns the earlier value.
    /// </summary>
    public string getCodCorretor(int corretor)
    {
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        SqlCommand vrSqlCommand = new SqlCommand("select cor_codigo from corretores where corretor = " + corretor, vrConexaoWb);

        try
        {
            vrConexaoWb.Open();

            SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
            if (vrDataReader.HasRows)
            {
                vrDataReader.Read();

                _cod_corretor = (string)vrDataReader["cor_codigo"];

            }
            vrDataReader.Close();
        }
        catch { }
        finally
        {
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return _cod_corretor;
    }
    #endregion BuscaDescricaoCorretor

    #region BuscaFantasiaCorretor

    /// <summary>
    /// Same shape against corretores, returning cor_fantasia through _fantasia_corretor. Like the
    /// other field-backed lookups, it can return a value left by a previous call.
    /// </summary>
    public string getFantasiaCorretor(int corretor)
    {
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        SqlCommand vrSqlCommand = new SqlCommand("select cor_fantasia from corretores where corretor = " + corretor, vrConexaoWb);

        try
        {
            vrConexaoWb.Open();

            SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
            if (vrDataReader.HasRows)
            {
                vrDataReader.Read();

                _fantasia_corretor = (string)vrDataReader["cor_fantasia"];

            }
            vrDataReader.Close();
        }
        catch { }
        finally
        {
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return _fantasia_corretor;
    }
    #endregion BuscaFantasiaCorretor

    /// <summary>
    /// Returns pro_descricao for a profissao code. ToString maps DBNull to an empty string here
    /// instead of throwing, while a miss or an error returns the previous _profissao.
    /// </summary>
    public string getProfissao(string profissao)
    {
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            vrConexaoWb.Open();
            SqlCommand vrSqlCommand = new SqlCommand(@"select pro_descricao from profissoes where profissao = @profissao", vrConexaoWb);
            vrSqlCommand.Parameters.AddWithValue("@profissao", profissao);
            SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
            if (vrDataReader.HasRows)
            {
                vrDataReader.Read();
                _profissao = vrDataReader["pro_descricao"].ToString();
            }
            vrDataReader.Close();
        }
        catch { }
        finally
        {
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return _profissao;
    }

    /// <summary>
    /// Same lookup shape on orgao_emissor_rg: matches oer_sigla and returns oer_descricao through
    /// _orgao_emissor, with the previous value kept on a miss or error.
    /// </summary>
    public string getNomeOrgaoEmissor(string orgao)
    {
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            vrConexaoWb.Open();
            SqlCommand vrSqlCommand = new SqlCommand(@"select oer_descricao from orgao_emissor_rg where oer_sigla = @orgao", vrConexaoWb);
            vrSqlCommand.Parameters.AddWithValue("@orgao", orgao);
            SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
            if (vrDataReader.HasRows)
            {
                vrDataReader.Read();
                _orgao_emissor = vrDataReader["oer_descricao"].ToString();
            }
            vrDataReader.Close();
        }
        catch { }
        finally
        {
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return _orgao_emissor;
    }

    /// <summary>
    /// Same lookup shape on ufs: matches uf and returns uf_descricao through _descricao_uf, with
    /// the previous value kept on a miss or error.
    /// </summary>
    public string getDescricaoUF(string uf)
    {
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            vrConexaoWb.Open();
            SqlCommand vrSqlCommand = new SqlCommand(@"select uf_descricao from ufs where uf = @uf", vrConexaoWb);
            vrSqlCommand.Parameters.AddWithValue("@uf", uf);
            SqlDataReader vrDataReader = vrSqlCommand.ExecuteReader();
            if (vrDataReader.HasRows)
            {
                vrDataReader.Read();
                _descricao_uf = vrDataReader["uf_descricao"].ToString();
            }
            vrDataReader.Close();
        }
        catch { }
        finally
        {
            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return _descricao_uf;
    }

    /// <summary>
    /// Builds the spreadsheet-style client report. The query text comes from Session["sql"], so its
    /// columns must fit the ClientesPlanilha table. sqlParametros must hold SqlParameter objects
    /// for any placeholders in that query; any other element type fails the cast. Sorting happens
    /// afterwards in memory: by cli_diames_aniv when ordena_por_dia_mes is true (crescente is then
    /// ignored), otherwise by ordenacao, ascending or descending. The caller receives a loaded
    /// ReportDocument and is responsible for it.
    /// </summary>
    public ReportDocument populaDataTableRelatorioClientesPlanilha(string ordenacao, bool ordena_por_dia_mes = false, bool crescente = true, List<object> sqlParametros = null)
    {
        CUsuarioDAO clsUsuarioDAO = new CUsuarioDAO();
        // CControles supplies the values for the RazaoSocialCorretora and Versao report parameters
        // set at the end.
        CControles vrCtDll = new CControles(HttpContext.Current.Application["CS"].ToString());
        ReportDocument rptDocument = new ReportDocument();
        DataSet dtSet = new dsClientesPlanilha();

        
        SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
        SqlConnection sqlConnectionWB = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        // CLogo is given the same connection string and is used after the sort to put logos into
        // the DataSet before binding.
        CLogo vrLogo = new CLogo(sqlConnectionWB.ConnectionString, CWinbonus.getCaminhoAplicacaoWINBONUS(), "W"); // Responsável pelo carregamento de logos dos Relatórios

        CGrid vrGrid = new CGrid();

        // This runs before the try, so anything cTelveTro.protegerSqlInjection throws reaches the
        // caller without the wrapping message.
        string vrOrdenacaoCampoTratado = cTelveTro.protegerSqlInjection(ordenacao);

        try
        {
            sqlConnectionWB.Open();

            // A missing "sql" session key throws at ToString inside the try, so it surfaces as the
            // wrapped report exception.
            using (SqlCommand sqlClientesCommand = new SqlCommand(HttpContext.Current.Session["sql"].ToString(), sqlConnectionWB))
            {
                // Parameters are cleared before and after use. Clearing afterwards detaches the
                // caller's SqlParameter objects, since a SqlParameter can belong to only one
                // parameter collection at a time; this lets the same objects be added to another
                // command later.
                sqlClientesCommand.Parameters.Clear();

                try
                {
                    // With no parameter list, the session query runs without parameters.
                    if (sqlParametros != null)
                    {
                        foreach (Object item in sqlParametros)
                        {
                            sqlClientesCommand.Parameters.Add((SqlParameter)item);
                        }
                    }

                    sqlDataAdapter.SelectCommand = sqlClientesCommand;
                    // The connection is already open, so Fill leaves it open and appends rows to
                    // the existing ClientesPlanilha table, whose schema must accept the query's
                    // columns.
                    sqlDataAdapter.Fill(dtSet.Tables["ClientesPlanilha"]);
                }
                finally
                {
                    sqlClientesCommand.Parameters.Clear();
                }

                DataView dv = dtSet.Tables["ClientesPlanilha"].DefaultView;
                // With ordenacao "cli_nome" and crescente false, the sort string is "cli_nome
                // DESC". A name that is not a column of the table makes DataView.Sort throw, which
                // ends in the wrapped exception.
                if (ordena_por_dia_mes) // Ordena por dia/mes aniversario.
                {
                    dv.Sort = "cli_diames_aniv ASC";
                }
                else // Ordena pelo campo informado.
                {
                    if (crescente)
                    {
                        dv.Sort = vrOrdenacaoCampoTratado + " ASC";
                    }
                    else
                    {
                        dv.Sort = vrOrdenacaoCampoTratado + " DESC";
                    }
                }
                // ToTable copies the rows in sort order under the same table name. The unsorted
                // table must be removed first because a DataSet cannot hold two tables with one
                // name, and the report then reads the sorted copy.
                dtSet.Tables.Remove("ClientesPlanilha");
                dtSet.Tables.Add(dv.ToTable());

                // Logos are added to the DataSet before SetDataSource, so the report receives them
                // together with the client rows.
                vrLogo.carregaLogosNoRelatorio(dtSet);
                // MapPath resolves the .rpt file relative to the web application root. The three
                // parameter names must match those defined in that file.
                rptDocument.Load(HttpContext.Current.Server.MapPath("~/Relatorios/RClientesPlanilha.rpt"));
                rptDocument.SetDataSource(dtSet);
                rptDocument.SetParameterValue("RazaoSocialCorretora", vrCtDll.getRazaoSocial());
                rptDocument.SetParameterValue("Versao", "v" + vrCtDll.getVersaoJalleVio());
                // Session["unome"] must be set. The user name is shown upper-cased in parentheses,
                // so "abc" becomes "(ABC)".
                rptDocument.SetParameterValue("Usuario", "(" + HttpContext.Current.Session["unome"].ToString().ToUpper() + ")");

                // The return is inside the using block, so the command is disposed once the report
                // is built. The finally below then closes and disposes the connection and the
                // adapter, but the ReportDocument is returned undisposed.
                return rptDocument;
            }
        }
        catch (Exception ex)
        {
            // Every failure inside the try, including a missing report file or session key, is
            // rethrown as a plain Exception that carries only the original message.
            throw new Exception("Não foi possível gerar o Relatório Planilha do Cliente. Erro: " + ex.Message);
        }
        finally
        {
            if (sqlConnectionWB.State == ConnectionState.Open)
                sqlConnectionWB.Close();
            sqlConnectionWB.Dispose();
            sqlDataAdapter.Dispose();
        }
    }

    /// <summary>
    /// Builds the detailed client report: the main ClientesDetalhe table plus optional sections
    /// picked by selected values in two CheckBoxLists. cb1 offers DA, E, O and C; cb2 offers P, PE,
    /// A and HA. Each of these codes must exist in its list, because FindByValue returns null for a
    /// missing value and reading Selected then throws. When cod_cliente is nonzero, every query
    /// filters on that client through the shared CWB parameter. When it is 0, the main query reuses
    /// the session query's tail and each section runs one query per loaded client.
    /// </summary>
    public ReportDocument populaDataTableRelatorioClientesDetalhe(CheckBoxList cb1, CheckBoxList cb2, string ordenacao, bool crescente = true, Int32 cod_cliente = 0, bool permissao_total = false, bool ordena_por_dia_mes = false, List<object> sqlParametros = null)
    {
        CUsuarioDAO clsUsuarioDAO = new CUsuarioDAO();
        CControles vrCtDll = new CControles(HttpContext.Current.Application["CS"].ToString());
        ReportDocument rptDocument = new ReportDocument();
        DataSet dtSet = new dsClientesDetalhe();
        SqlDataAdapter sqlDataAdapter = new SqlDataAdapter();
        CCritica vrCritica = new CCritica();
        CApolice vrClsApolice = new CApolice();

        SqlDataReader vrDataReader;
        
        SqlConnection sqlConnectionWB = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        CLogo vrLogo = new CLogo(sqlConnectionWB.ConnectionString, CWinbonus.getCaminhoAplicacaoWINBONUS(), "W"); // Responsável pelo carregamento de logos dos Relatórios

        // cod_cliente is turned into text, passed through cTelveTro.protegerSqlInjection and
        // converted back to Int32. This happens outside the try, so a conversion failure is not
        // wrapped. A result of 0 selects the multi-client path.
        Int32 vr_cod_cliente = Convert.ToInt32(cTelveTro.protegerSqlInjection(cod_cliente.ToString()));

        
        string vrOrdenacaoCampoTratado = cTelveTro.protegerSqlInjection(ordenacao);
        #region Tratamento SQL Injection nas opções

        // Option values are rewritten in place on the caller's controls before the FindByValue
        // lookups below, so those lookups see the rewritten values. This runs outside the try, so
        // errors here are not wrapped either.
        foreach (ListItem item in cb1.Items)
        {
             item.Value = cTelveTro.protegerSqlInjection(item.Value);
        }

        foreach (ListItem item in cb2.Items)
        {
             item.Value = cTelveTro.protegerSqlInjection(item.Value);
        }

        #endregion



        // Section flags, each 0 or 1. They are written to one Detalhe row after all sections have
        // run.
        int vrProfi = 0;
        int vrEnd = 0;
        int vrObs = 0;
        int vrContatos = 0;
        int vrProdutores = 0;
        int vrPerfil = 0;
        int vrAgendamentos = 0;
        int vrHistorico = 0;

        string whereControle = "";

        // Caso for informado um cliente especifico, é aplicado os parametros da tela, caso contrario os mesmos da sessão.
        if (vr_cod_cliente != 0)
        {
            // The WHERE text names the CWB placeholder, and the matching parameter is attached
            // just before Fill.
            whereControle = " cliente = " + CWB.strPARAM_WB_CLIENTES_CLIENTE;
        }
        else
        {
            // Por performance, a Sessão possui o SQL dos clientes sem o ORDER BY da tela de consulta
            // pois após a consulta inicial foi dado um ORDER BY de cliente.
            whereControle = HttpContext.Current.Session["sql"].ToString().Substring(275);
        }

        // One command object is reused for every query that follows, with CommandText and
        // Parameters replaced each time. It is disposed only in the outer finally.
        SqlCommand sqlClientesCommand = null;

        try
        {
            sqlConnectionWB.Open();

            // The query selects c.* plus group and corretor columns. Its inner joins drop clients
            // whose grupo_cliente or corretor has no match in the joined tables.
            sqlClientesCommand = new SqlCommand("Select c.*,cor_codigo,grucli_descricao, cor_nome, cor_fantasia " +
                                                            "from clientes c inner join grupos_clientes gc on c.grupo_cliente = gc.grupo_cliente " +
                                                            "inner join corretores co on c.corretor = co.corretor " +
                                                            "where " + whereControle, sqlConnectionWB);


            #region Sql clientes

            try
            {
                sqlClientesCommand.Parameters.Clear();

                // The single-client parameter takes priority: when cod_cliente is set,
                // sqlParametros is ignored even if supplied.
                if (vr_cod_cliente != 0)
                {
                    sqlClientesCommand.Parameters.Add(CWB.paramWB_CLIENTES_CLIENTE).Value = vr_cod_cliente;
                }
                else if (sqlParametros != null)
                {
                    foreach (Object item in sqlParametros)
                    {
                        sqlClientesCommand.Parameters.Add((SqlParameter)item);
                    }
                }

                sqlDataAdapter.SelectCommand = sqlClientesCommand;
                sqlDataAdapter.Fill(dtSet.Tables["ClientesDetalhe"]);
            }
            finally
            {
                // Clearing here detaches both the shared CWB parameter object and the caller's
                // parameters. Each can then be added again, to this command in the sections below
                // or to another command, without the collection rejecting it as already owned.
                sqlClientesCommand.Parameters.Clear();
            }


            #endregion Sql clientes

            #region Deta

            #region DadosAdicionais
            // DA loads the whole profissoes table, not only the professions of the loaded clients.
            // It sets vrProfi without checking whether any rows came back. Parameters were cleared
            // above, so this query must need none.
            if (cb1.Items.FindByValue("DA").Selected)
            {
                vrProfi = 1;
                sqlClientesCommand.CommandText = @"select profissao, pro_descricao from profissoes";
                sqlDataAdapter.SelectCommand = sqlClientesCommand;
                sqlDataAdapter.Fill(dtSet.Tables["ProfissaoCliente"]);
            }
            #endregion DadosAdicionais

            #region Endereco
            // E only sets vrEnd; no query runs for this section.
            if (cb1.Items.FindByValue("E").Selected)
            {
                vrEnd = 1;
            }
            #endregion Endereco

            #region Observacoes
            if (cb1.Items.FindByValue("O").Selected)
            {
                // checa se é para gerar relatorio de apenas um cliente (recebido como parametro cod_cliente), ou para gerar para o resultado de uma consulta.
                if (vr_cod_cliente == 0)
                {
                    // Multi-client path: one query per row of ClientesDetalhe, with that row's
                    // cliente value placed in the text, so 40 loaded clients mean 40 round trips
                    // for this section alone. Each reader is closed before the next ExecuteReader
                    // on the same connection; an open reader would make the next execute fail
                    // unless the connection string enables multiple active result sets.
                    for (int i = 0; i < dtSet.Tables["ClientesDetalhe"].Rows.Count; i++)
                    {
                        sqlClientesCommand.CommandText = @"select * from cliente_observacoes where cliente = " + dtSet.Tables["ClientesDetalhe"].Rows[i]["cliente"].ToString();
                        vrDataReader = sqlClientesCommand.ExecuteReader();
                        while (vrDataReader.Read())
                        {
                            // Rows.Add fills columns by position, so the array order must match
                            // the ObservacaoCliente columns: cliente, then cliobs_obs.
                            dtSet.Tables["ObservacaoCliente"].Rows.Add(new String[] { vrDataReader["cliente"].ToString(),
                            vrDataReader["cliobs_obs"].ToString()});
                        }
                        vrDataReader.Close();
                    }
                }
                else
                {

                    // Single-client path. Each section below repeats the same cycle: set the text
                    // with the CWB placeholder, add the parameter with the client number, drain
                    // the reader, and clear the parameters in finally.
                    sqlClientesCommand.CommandText = @"select * from cliente_observacoes where cliente = " + CWB.strPARAM_WB_CLIENTES_CLIENTE;
                    
                    try
                    {
                        sqlClientesCommand.Parameters.Clear();

                        sqlClientesCommand.Parameters.Add(CWB.paramWB_CLIENTES_CLIENTE).Value = vr_cod_cliente;
                        
                        vrDataReader = sqlClientesCommand.ExecuteReader();
                    
                        while (vrDataReader.Read())
                        {
                            dtSet.Tables["ObservacaoCliente"].Rows.Add(new String[] { vrDataReader["cliente"].ToString(),
                            vrDataReader["cliobs_obs"].ToString()});
                        }
                        vrDataReader.Close();
                    }
                    finally
                    {
                        sqlClientesCommand.Parameters.Clear();
                    }
                }

                // The flag looks at the whole table, so in multi-client mode one client with
                // observations is enough to set it for the report.
                if (dtSet.Tables["ObservacaoCliente"].Rows.Count > 0)
                {
                    vrObs = 1;
                }
            }
            #endregion Observacoes
            #region Contatos
            if (cb1.Items.FindByValue("C").Selected)
            {
                // checa se é para gerar relatorio de apenas um cliente (recebido como parametro cod_cliente), ou para gerar para o resultado de uma consulta.
                if (vr_cod_cliente == 0)
                {
                    for (int iii = 0; iii < dtSet.Tables["ClientesDetalhe"].Rows.Count; iii++)
                    {
                        sqlClientesCommand.CommandText = @"select * from cliente_contatos where cliente = " + dtSet.Tables["ClientesDetalhe"].Rows[iii]["cliente"].ToString();
                        vrDataReader = sqlClientesCommand.ExecuteReader();
                        while (vrDataReader.Read())
                        {
                            // ContatosCliente is filled by position: cliente, forma_contato,
                            // clicon_tel, clicon_contato.
                            dtSet.Tables["ContatosCliente"].Rows.Add(new String[] { vrDataReader["cliente"].ToString(),
                            vrDataReader["forma_contato"].ToString(),
                            vrDataReader["clicon_tel"].ToString(),
                            vrDataReader["clicon_contato"].ToString()});
                        }
                        vrDataReader.Close();
                    }
                }
                else
                {
                    sqlClientesCommand.CommandText = @"select * from cliente_contatos where cliente = " + CWB.strPARAM_WB_CLIENTES_CLIENTE;
                    
                    try
                    {
                        sqlClientesCommand.Parameters.Clear();
                        
                        sqlClientesCommand.Parameters.Add(CWB.paramWB_CLIENTES_CLIENTE).Value = vr_cod_cliente;

                        vrDataReader = sqlClientesCommand.ExecuteReader();

                        while (vrDataReader.Read())
                        {
                            dtSet.Tables["ContatosCliente"].Rows.Add(new String[] { vrDataReader["cliente"].ToString(),
                            vrDataReader["forma_contato"].ToString(),
                            vrDataReader["clicon_tel"].ToString(),
                            vrDataReader["clicon_contato"].ToString()});
                        }
                        vrDataReader.Close();

                    }
                    finally
                    {
                        sqlClientesCommand.Parameters.Clear();
                    }
                }

                if (dtSet.Tables["ContatosCliente"].Rows.Count > 0)
                {
                    vrContatos = 1;
                }
            }
            #endregion Contatos
            #endregion Deta

            #region Complemento
            #region Produtores
            if (cb2.Items.FindByValue("P").Selected)
            {
                // checa se é para gerar relatorio de apenas um cliente (recebido como parametro cod_cliente), ou para gerar para o resultado de uma consulta.
                if (vr_cod_cliente == 0)
                {
                    for (int iii = 0; iii < dtSet.Tables["ClientesDetalhe"].Rows.Count; iii++)
                    {
                        // The text returned by vrCritica.getCriticaProdutor("cp", false) is
                        // appended directly after the cliente condition. It must therefore be
                        // empty or continue the WHERE clause validly, using the cp alias.
                        sqlClientesCommand.CommandText = @"select cliente, p.prod_codigo, prod_fantasia from clientes_produtores cp
                                                             inner join produtores p on cp.produtor = p.produtor
                                                             where cliente = " + dtSet.Tables["ClientesDetalhe"].Rows[iii]["cliente"].ToString() + 
                                                             vrCritica.getCriticaProdutor("cp", false);
                        vrDataReader = sqlClientesCommand.ExecuteReader();
                        while (vrDataReader.Read())
                        {
                            // ProdutoresCliente is filled by position: cliente, prod_fantasia,
                            // prod_codigo. Note that fantasia comes before codigo here, unlike the
                            // SELECT list.
                            dtSet.Tables["ProdutoresCliente"].Rows.Add(new String[] { 
                                vrDataReader["cliente"].ToString(),
                                vrDataReader["prod_fantasia"].ToString(),
                                vrDataReader["prod_codigo"].ToString()
                            });
                        }
                        vrDataReader.Close();
                    }
                }
                else
                {
                    sqlClientesCommand.CommandText = @"select cliente, p.prod_codigo, prod_fantasia from clientes_produtores cp
                                                        inner join produtores p on cp.produtor = p.produtor
                                                        where cliente = " + CWB.strPARAM_WB_CLIENTES_CLIENTE +
                                                        vrCritica.getCriticaProdutor("cp", false);

                    try
                    {
                        sqlClientesCommand.Parameters.Clear();

                        sqlClientesCommand.Parameters.Add(CWB.paramWB_CLIENTES_CLIENTE).Value = vr_cod_cliente;

                        vrDataReader = sqlClientesCommand.ExecuteReader();
                    
                        while (vrDataReader.Read())
                        {
                            dtSet.Tables["ProdutoresCliente"].Rows.Add(new String[] { 
                                vrDataReader["cliente"].ToString(),
                                vrDataReader["prod_fantasia"].ToString(),
                                vrDataReader["prod_codigo"].ToString()
                            });
                        }
                        vrDataReader.Close();
                    }
                    finally
                    {
                        sqlClientesCommand.Parameters.Clear();
                    }
                }
                if (dtSet.Tables["ProdutoresCliente"].Rows.Count > 0)
                {
                    vrProdutores = 1;
                }
            }
            #endregion Produtores

            #region PerfilCliente
            if (cb2.Items.FindByValue("PE").Selected)
            {
                // checa se é para gerar relatorio de apenas um cliente (recebido como parametro cod_cliente), ou para gerar para o resultado de uma consulta.
                if (vr_cod_cliente == 0)
                {
                    for (int iii = 0; iii < dtSet.Tables["ClientesDetalhe"].Rows.Count; iii++)
                    {
                        // Joins the answers in autxt_clientes to auto_textos and
                        // auto_texto_perguntas. Each row gives one client response with its text
                        // description and its question.
                        sqlClientesCommand.CommandText = @"select cliente, autxtcli_resposta, autxt_descricao, autxtperg_pergunta from autxt_clientes c inner join 
                                                        auto_textos t on c.autxt_codigo = t.autxt_codigo inner join auto_texto_perguntas p on c.autxtperg_sequencial =
                                                         p.autxtperg_sequencial where cliente = " + dtSet.Tables["ClientesDetalhe"].Rows[iii]["cliente"].ToString();
                        vrDataReader = sqlClientesCommand.ExecuteReader();
                        while (vrDataReader.Read())
                        {
                            // PerfilCliente is filled by position: cliente, autxtcli_resposta,
                            // autxt_descricao, autxtperg_pergunta.
                            dtSet.Tables["PerfilCliente"].Rows.Add(new String[] { 
                                vrDataReader["cliente"].ToString(),
                                vrDataReader["autxtcli_resposta"].ToString(),
                                vrDataReader["autxt_descricao"].ToString(),
                                vrDataReader["autxtperg_pergunta"].ToString()
                            });
                        }
                        vrDataReader.Close();
                    }
                }
                else
                {
                    sqlClientesCommand.CommandText = @"select cliente, autxtcli_resposta, autxt_descricao, autxtperg_pergunta from autxt_clientes c inner join 
                                                        auto_textos t on c.autxt_codigo = t.autxt_codigo inner join auto_texto_perguntas p on c.autxtperg_sequencial =
                                                         p.autxtperg_sequencial where cliente = " + CWB.strPARAM_WB_CLIENTES_CLIENTE;

                    try
                    {
                        sqlClientesCommand.Parameters.Clear();

                        sqlClientesCommand.Parameters.Add(CWB.paramWB_CLIENTES_CLIENTE).Value = vr_cod_cliente;

                        vrDataReader = sqlClientesCommand.ExecuteReader();

                        while (vrDataReader.Read())
                        {
                            dtSet.Tables["PerfilCliente"].Rows.Add(new String[] { 
                                vrDataReader["cliente"].ToString(),
                                vrDataReader["autxtcli_resposta"].ToString(),
                                vrDataReader["autxt_descricao"].ToString(),
                                vrDataReader["autxtperg_pergunta"].ToString()
                            });
                        }
                        vrDataReader.Close();
                    }
                    finally
                    {
                        sqlClientesCommand.Parameters.Clear();
                    }
                }
                if (dtSet.Tables["PerfilCliente"].Rows.Count > 0)
                {
                    vrPerfil = 1;
                }
            }
            #endregion PerfilCliente

            #region Agenda
            if (cb2.Items.FindByValue("A").Selected)
            {
                // checa se é para gerar relatorio de apenas um cliente (recebido como parametro cod_cliente), ou para gerar para o resultado de uma consulta.
                if (vr_cod_cliente == 0)
                {
                    for (int iii = 0; iii < dtSet.Tables["ClientesDetalhe"].Rows.Count; iii++)
                    {
                        sqlClientesCommand.CommandText = @"select * from cli_agendamentos where cliente = " + dtSet.Tables["ClientesDetalhe"].Rows[iii]["cliente"].ToString();
                        vrDataReader = sqlClientesCommand.ExecuteReader();
                        while (vrDataReader.Read())
                        {
                            // AgendamentosCliente is filled by position: cliente, cliagen_data,
                            // cliagen_motivo. The date is stored as the reader value's ToString,
                            // so its format follows the current culture of the request thread.
                            dtSet.Tables["AgendamentosCliente"].Rows.Add(new String[] { 
                                vrDataReader["cliente"].ToString(),
                                vrDataReader["cliagen_data"].ToString(),
                                vrDataReader["cliagen_motivo"].ToString()
                            });
                        }
                        vrDataReader.Close();
                    }
                }
                else
                {
                    sqlClientesCommand.CommandText = @"select * from cli_agendamentos where cliente = " + CWB.strPARAM_WB_CLIENTES_CLIENTE;
                    
                    try
                    {

                        sqlClientesCommand.Parameters.Clear();

                        sqlClientesCommand.Parameters.Add(CWB.paramWB_CLIENTES_CLIENTE).Value = vr_cod_cliente;
                       
                        vrDataReader = sqlClientesCommand.ExecuteReader();

                        while (vrDataReader.Read())
                        {
                            dtSet.Tables["AgendamentosCliente"].Rows.Add(new String[] { 
                                vrDataReader["cliente"].ToString(),
                                vrDataReader["cliagen_data"].ToString(),
                                vrDataReader["cliagen_motivo"].ToString()
                            });
                        }
                        vrDataReader.Close();
                    }
                    finally
                    {
                        sqlClientesCommand.Parameters.Clear();
                    }
                }

                if (dtSet.Tables["AgendamentosCliente"].Rows.Count > 0)
                {
                    vrAgendamentos = 1;
                }
            }
            #endregion Agenda

            #region Histórico de Apolices
            if (cb2.Items.FindByValue("HA").Selected)
            {
                // checa se é para gerar relatorio de apenas um cliente (recebido como parametro cod_cliente), ou para gerar para o resultado de uma consulta.
                if (vr_cod_cliente == 0)
                {
                    for (int iii = 0; iii < dtSet.Tables["ClientesDetalhe"].Rows.Count; iii++)
                    {
                        // The inner UNION ALL collects four kinds of amounts and then sums them
                        // per nprop. First, original premiums of documents with tipo_documento 'A'
                        // and tipo_apolice 'E'. Second, installment premiums from
                        // apolice_elem_parcelas for 'A'/'N' documents. Third, premiums of 'E'
                        // documents whose apoe_num_proposta_orig is one of the client's proposals,
                        // counted under that original proposal. Fourth, indemnity totals reached
                        // through sinistros_elem and indenizacoes. The outer query joins the sums
                        // to apolices_elem, ramos and seguradoras, appends
                        // adicionaCriticaHistApolice, and orders by apoe_vigencia_ate, newest
                        // first.
                        sqlClientesCommand.CommandText = @"select cliente,nprop, apoe_status, apoe_tipo_apolice, r.ram_codigo, 
                                                            apoe_vigencia_ate, pliq, ptot, indeniz, apoe_num_apolice, 
                                                            apoe_num_parcelas, apoe_cancelada, seg_fantasia, 
                                                            case when pliq = 0 then 0 else indeniz/pliq * 100 end as tx_sin, filial, corretor
                                                            from apolices_elem ae, ramos r, seguradoras s, (select nprop, sum (pliq) as pliq, 
                                                            sum (ptot) as ptot, sum (indeniz) as indeniz from 
                                                            (select apoe_num_proposta as nprop, apoe_premio_liquido_orig as pliq, 
                                                            apoe_premio_total_orig as ptot, 0 as indeniz from apolices_elem ae 
                                                            where cliente = " + dtSet.Tables["ClientesDetalhe"].Rows[iii]["cliente"].ToString() +
                                                            @" and apoe_tipo_documento = 'A' and apoe_tipo_apolice = 'E'
                                                            UNION ALL	select ae.apoe_num_proposta as nprop, apoepar_premio_liq as pliq, apoepar_valor as ptot,
                                                            0 as indeniz from apolices_elem ae, apolice_elem_parcelas aep where cliente = " + dtSet.Tables["ClientesDetalhe"].Rows[iii]["cliente"].ToString() + 
                                                            @" and ae.apoe_num_proposta = aep.apoe_num_proposta and apoe_tipo_documento = 'A' and apoe_tipo_apolice = 'N' UNION ALL 
                                                            select ae.apoe_num_proposta_orig as nprop, ae.apoe_premio_liquido_orig as pliq, ae.apoe_premio_total_orig as ptot,
                                                            0 as indeniz from apolices_elem ae, apolices_elem ae1 where ae1.cliente = " + dtSet.Tables["ClientesDetalhe"].Rows[iii]["cliente"].ToString() + 
                                                            @" and ae.apoe_num_proposta_orig = ae1.apoe_num_proposta and ae.apoe_tipo_documento = 'E'
                                                            UNION ALL select ae.apoe_num_proposta as nprop, 0 as pliq, 0 as ptot, sum (ind_valor) as indeniz from 
                                                            apolices_elem ae, sinistros_elem se, indenizacoes ind where cliente = " + dtSet.Tables["ClientesDetalhe"].Rows[iii]["cliente"].ToString() + 
                                                            @" and ae.apoe_num_proposta = se.apoe_num_proposta and se.sin_num_proposta = ind.sin_num_proposta 
                                                            group by ae.apoe_num_proposta) as tabela group by nprop) as tabela1 where nprop = ae.apoe_num_proposta and ae.ramo = r.ramo and 
                                                            ae.seguradora = s.seguradora " + vrClsApolice.adicionaCriticaHistApolice() + @"
                                                            order by apoe_vigencia_ate desc ";
                        vrDataReader = sqlClientesCommand.ExecuteReader();

                        while (vrDataReader.Read())
                        {
                            // ApolicesCliente is filled by position in the order shown by the
                            // trailing comments, which differs from the SELECT list. Reordering
                            // either side puts values into the wrong report columns or makes a
                            // column conversion fail.
                            dtSet.Tables["ApolicesCliente"].Rows.Add(new String[] { 
                                vrDataReader["apoe_num_parcelas"].ToString(), // APOE_NUM_PARCELAS
                                vrDataReader["apoe_num_apolice"].ToString(), // APOE_NUM_APOLICE
                                vrDataReader["apoe_tipo_apolice"].ToString(), // APOE_TIPO_APOLICE
                                vrDataReader["seg_fantasia"].ToString(), // SEGURADORA
                                vrDataReader["ram_codigo"].ToString(), // RAMO
                                vrDataReader["apoe_vigencia_ate"].ToString(), // APOE_VIGENCIA_ATE
                                vrDataReader["corretor"].ToString(), // Corretor
                                vrDataReader["apoe_status"].ToString(), // STATUS
                                vrDataReader["nprop"].ToString(), // APOE_NUM_PROPOSTA
                                vrDataReader["pliq"].ToString(), // PLIQ
                                vrDataReader["ptot"].ToString(), // PTOT
                                vrDataReader["indeniz"].ToString(), // INDENIZAÇÃO
                                vrDataReader["apoe_cancelada"].ToString(), // APOE_CANCELADA
                                vrDataReader["tx_sin"].ToString(), // TAXA DE SINISTRALIDADE
                                vrDataReader["filial"].ToString(), // FILIAL
                                vrDataReader["cliente"].ToString(), // CODIGO INTERNO DO CLIENTE
                            });
                        }
                        vrDataReader.Close();
                    }
                }
                else
                {
                    // Same query as the multi-client branch, with all four cliente filters using
                    // the CWB placeholder. tx_sin is indeniz/pliq*100 and is 0 when pliq is 0;
                    // with decimal sums, indeniz 500 and pliq 2000 give 25.
                    sqlClientesCommand.CommandText = @"select cliente,nprop, apoe_status, apoe_tipo_apolice, r.ram_codigo, 
                                                        apoe_vigencia_ate, pliq, ptot, indeniz, apoe_num_apolice, 
                                                        apoe_num_parcelas, apoe_cancelada, seg_fantasia, 
                                                        case when pliq = 0 then 0 else indeniz/pliq * 100 end as tx_sin, filial, corretor
                                                        from apolices_elem ae, ramos r, seguradoras s, (select nprop, sum (pliq) as pliq, 
                                                        sum (ptot) as ptot, sum (indeniz) as indeniz from 
                                                        (select apoe_num_proposta as nprop, apoe_premio_liquido_orig as pliq, 
                                                        apoe_premio_total_orig as ptot, 0 as indeniz from apolices_elem ae 
                                                        where cliente = " + CWB.strPARAM_WB_CLIENTES_CLIENTE +
                                                        @" and apoe_tipo_documento = 'A' and apoe_tipo_apolice = 'E'
                                                        UNION ALL	select ae.apoe_num_proposta as nprop, apoepar_premio_liq as pliq, apoepar_valor as ptot,
                                                        0 as indeniz from apolices_elem ae, apolice_elem_parcelas aep where cliente = " + CWB.strPARAM_WB_CLIENTES_CLIENTE + 
                                                        @" and ae.apoe_num_proposta = aep.apoe_num_proposta and apoe_tipo_documento = 'A' and apoe_tipo_apolice = 'N' UNION ALL 
                                                        select ae.apoe_num_proposta_orig as nprop, ae.apoe_premio_liquido_orig as pliq, ae.apoe_premio_total_orig as ptot,
                                                        0 as indeniz from apolices_elem ae, apolices_elem ae1 where ae1.cliente = " + CWB.strPARAM_WB_CLIENTES_CLIENTE +
                                                        @" and ae.apoe_num_proposta_orig = ae1.apoe_num_proposta and ae.apoe_tipo_documento = 'E'
                                                        UNION ALL select ae.apoe_num_proposta as nprop, 0 as pliq, 0 as ptot, sum (ind_valor) as indeniz from 
                                                        apolices_elem ae, sinistros_elem se, indenizacoes ind where cliente = " + CWB.strPARAM_WB_CLIENTES_CLIENTE +
                                                        @" and ae.apoe_num_proposta = se.apoe_num_proposta and se.sin_num_proposta = ind.sin_num_proposta 
                                                        group by ae.apoe_num_proposta) as tabela group by nprop) as tabela1 where nprop = ae.apoe_num_proposta and ae.ramo = r.ramo and 
                                                        ae.seguradora = s.seguradora " + vrClsApolice.adicionaCriticaHistApolice() + @"
                                                        order by apoe_vigencia_ate desc ";
                    try
                    {

                        sqlClientesCommand.Parameters.Clear();

                        sqlClientesCommand.Parameters.Add(CWB.paramWB_CLIENTES_CLIENTE).Value = vr_cod_cliente;
                        
                        vrDataReader = sqlClientesCommand.ExecuteReader();

                        while (vrDataReader.Read())
                        {
                            dtSet.Tables["ApolicesCliente"].Rows.Add(new String[] { 
                                vrDataReader["apoe_num_parcelas"].ToString(), // APOE_NUM_PARCELAS
                                vrDataReader["apoe_num_apolice"].ToString(), // APOE_NUM_APOLICE
                                vrDataReader["apoe_tipo_apolice"].ToString(), // APOE_TIPO_APOLICE
                                vrDataReader["seg_fantasia"].ToString(), // SEGURADORA
                                vrDataReader["ram_codigo"].ToString(), // RAMO
                                vrDataReader["apoe_vigencia_ate"].ToString(), // APOE_VIGENCIA_ATE
                                vrDataReader["corretor"].ToString(), // Corretor
                                vrDataReader["apoe_status"].ToString(), // STATUS
                                vrDataReader["nprop"].ToString(), // APOE_NUM_PROPOSTA
                                vrDataReader["pliq"].ToString(), // PLIQ
                                vrDataReader["ptot"].ToString(), // PTOT
                                vrDataReader["indeniz"].ToString(), // INDENIZAÇÃO
                                vrDataReader["apoe_cancelada"].ToString(), // APOE_CANCELADA
                                vrDataReader["tx_sin"].ToString(), // TAXA DE SINISTRALIDADE
                                vrDataReader["filial"].ToString(), // FILIAL
                                vrDataReader["cliente"].ToString(), // CODIGO INTERNO DO CLIENTE
                            });
                        }
                        vrDataReader.Close();
                    }
                    finally
                    {
                        sqlClientesCommand.Parameters.Clear();
                    }
                }

                // As in the other sections, one policy row for any loaded client sets vrHistorico.
                if (dtSet.Tables["ApolicesCliente"].Rows.Count > 0)
                {
                    vrHistorico = 1;
                }
            }
            #endregion Historico Apolices
            #endregion Complemento

            #region AddItensTabelaControle
            // The flags go into the single Detalhe row in this order, matched by position to that
            // table's columns: vrProfi, vrEnd, vrContatos, vrObs, vrProdutores, vrPerfil,
            // vrAgendamentos, vrHistorico. For example, DA and C selected with contacts found and
            // everything else off gives 1,0,1,0,0,0,0,0.
            dtSet.Tables["Detalhe"].Rows.Add(new String[] { vrProfi.ToString(), vrEnd.ToString(), 
            vrContatos.ToString(), vrObs.ToString(), vrProdutores.ToString(), vrPerfil.ToString(),
            vrAgendamentos.ToString(), vrHistorico.ToString()});
            #endregion

            #region ordenacao
            // Sorting runs only after the section loops, which walked ClientesDetalhe in fetch
            // order. The section tables are not reordered; each of their rows carries its cliente
            // value.
            DataView dv = dtSet.Tables["ClientesDetalhe"].DefaultView;

            if (ordena_por_dia_mes) // Ordena por dia/mes aniversario.
            {
                dv.Sort = "cli_diames_aniv ASC";
            }
            else // Ordena pelo campo informado.
            {
                if (crescente)
                {
                    dv.Sort = vrOrdenacaoCampoTratado + " ASC";
                }
                else
                {
                    dv.Sort = vrOrdenacaoCampoTratado + " DESC";
                }
            }

            // Same swap as in the spreadsheet report: remove the unsorted table, then add the
            // sorted copy, which keeps the table name the report expects.
            dtSet.Tables.Remove("ClientesDetalhe");
            dtSet.Tables.Add(dv.ToTable());


            #endregion ordenacao

            // Logos must be in the DataSet before SetDataSource, since binding takes the DataSet
            // as it is at that moment.
            vrLogo.carregaLogosNoRelatorio(dtSet); // carrego as logomarcas na tabela data do relatório, passado como parametro.
           
            // Binding mirrors the spreadsheet report but uses RClientesDetalhe.rpt.
            // Session["unome"] must be present, or the wrapped exception is thrown after the data
            // has been loaded.
            rptDocument.Load(HttpContext.Current.Server.MapPath("~/Relatorios/RClientesDetalhe.rpt"));
            rptDocument.SetDataSource(dtSet);
            rptDocument.SetParameterValue("RazaoSocialCorretora", vrCtDll.getRazaoSocial());
            rptDocument.SetParameterValue("Versao", "v" + vrCtDll.getVersaoJalleVio());
            rptDocument.SetParameterValue("Usuario", "(" + HttpContext.Current.Session["unome"].ToString().ToUpper() + ")");

            return rptDocument;
        }
        catch (Exception ex)
        {
            // Failures inside the try are wrapped as in the spreadsheet report. Exceptions raised
            // before it (the cod_cliente conversion, the option rewriting and the session
            // substring) reach the caller unchanged.
            throw new Exception("Não foi possível gerar o Relatório Detalhe do Cliente. Erro:" + ex.Message);
        }
        finally
        {
            // The reused command is disposed here rather than by a using block, so it is released
            // along with the connection and the adapter on every path.
            if (sqlClientesCommand != null)
                sqlClientesCommand.Dispose();
            if (sqlConnectionWB.State == ConnectionState.Open)
                sqlConnectionWB.Close();
            sqlConnectionWB.Dispose();
            sqlDataAdapter.Dispose();
        }

    }

    /// <summary>
    /// Runs a scalar count query. The default counts all rows of clientes; a caller-supplied sql is
    /// executed as given and must return an int in the first column of the first row. A blank or
    /// empty sql falls back to the default, while a null sql throws at Trim before the try. On any
    /// error inside the try, the value from an earlier call, or 0, is returned.
    /// </summary>
    public int getTotalClientes(string sql = "")
    {
        if (sql.Trim() == "")
        {
            sql = "select count(cliente) from clientes";
        }
        
        SqlConnection vrConexaoWb = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        
        try
        {
            vrConexaoWb.Open();
            SqlCommand vrSqlCommand = new SqlCommand(sql, vrConexaoWb);
            // The (int) cast unboxes the scalar, so a query returning bigint, decimal, NULL or no
            // row at all throws, and the empty catch below swallows it.
            _totalclientes = (int)vrSqlCommand.ExecuteScalar();

        }
        catch { }
        finally
        {

            if (vrConexaoWb.State == ConnectionState.Open)
                vrConexaoWb.Close();
        }

        return _totalclientes;
    }
}
