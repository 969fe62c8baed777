/*
 * Reads and writes user groups, each one a row in aspnet_Roles linked by its numeric grupo code to
 * a row in grupos that holds the group's advanced permission flags, where 'S' is read as true.
 * Instance methods load a group or its flags into fields, and create, rename or delete a group
 * inside a Serializable transaction kept in the transacao field. cadastrarGrupo hands its open
 * connection and that transaction to getCodigoGrupo, constroiArvoreMenu and constroiOpcoes so that
 * all of them run inside it. Static methods return filial, corretor and flag data for a user or a
 * group, and atribuiPermissaoGrupoEmSession copies them into the session. Connections come from
 * the "CS" application setting unless the caller passes one in.
 */
using Meldarel.Lib;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Web;

/// <summary>
/// Marked serializable so an instance can be serialized, for example into session state; fields
/// that cannot be serialized are excluded with NonSerialized.
/// </summary>
[Serializable]
public class CGrupo
{
    /// <summary>
    /// SqlTransaction is not serializable, so it is kept out of serialization. It is shared by
    /// excluirGrupo, cadastrarGrupo and atualizarGrupo, which begin it and then commit or roll it
    /// back.
    /// </summary>
    [NonSerialized]
    private SqlTransaction transacao;
    /// <summary>
    /// Set by getGrupoByGrupoCodigo and getGrupoByRoleName. When getGrupoByRoleName finds no row,
    /// it returns whatever this field already holds, which is 0 on a new instance.
    /// </summary>
    private Int32 _grupo;
    /// <summary>
    /// Holds the result of getCodigoGrupo, apart from _grupo, so looking up a code by description
    /// does not overwrite the loaded group's code. When no row is found, the previous value is
    /// returned.
    /// </summary>
    private Int32 _grupo2;
    /// <summary>
    /// Last value read by getUltimoCodigoGrupo. If that query fails, the method returns this field
    /// unchanged, which is 0 on a new instance.
    /// </summary>
    private Int32 maiorGrupoCod;

    private String _descricao;
    private Boolean _permiteAcessoCliente;
    Boolean _podeExportarDados;

    private Boolean _visualizarTodosCorretor;
    private String _qualCorretorDefault;
    private Boolean _visualizaTodasFiliais;
    private String _qualFilialDefault;
    private Boolean _visualizaTodosGruposProdutores;
    private String _qualGrupoProdutor;
    private Boolean _visualizaTodosGruposRamos;
    private String _qualGrupoRamo;
    private Boolean _visualizarCorretorComissao;

    /// <summary>
    /// These five flags are filled only by consultaOpcoesAvancadas from the grupos row. The string
    /// holds the raw pagto_tipo_prod value rather than a parsed flag.
    /// </summary>
    private Boolean _acessarClienteFilial_PermissaoAoCadastroDeClientesPorfilialSemApolices;
    private string _permitePagarComissaoParaTipoDeProdutorComCentroDeCusto;
    private Boolean _alterarComissaoProdutor_RegraDaProducaoPorDataDoEfetiva;
    private Boolean _alterarComissaoCorretor_RegraDaProducaoPorDataDoEfetiva;
    private Boolean _criticaDiasVigenciaApolice_CriticaToleranciaVigenciaDeApolice;



	public CGrupo()
	{
	}

    public Int32 Grupo
    {
        get { return this._grupo; }
        set { this._grupo = value; }
    }

    public String Descricao
    {
        get { return this._descricao; }
        set { this._descricao = value; }
    }

    public Boolean PermiteAcessoCliente
    {
        get { return this._permiteAcessoCliente; }
        set { this._permiteAcessoCliente = value; }
    }


    public Boolean PodeExportarDados
    {
        get { return this._podeExportarDados; }
        set { this._podeExportarDados = value; }
    }

    public Boolean VisualizarTodosCorretor
    {
        get { return this._visualizarTodosCorretor; }
        set { this._visualizarTodosCorretor = value; }
    }

    public String QualCorretorDefault
    {
        get { return this._qualCorretorDefault; }
        set { this._qualCorretorDefault = value; }
    }

    public Boolean VisualizaTodasFiliais
    {
        get { return this._visualizaTodasFiliais; }
        set { this._visualizaTodasFiliais = value; }
    }

    public String QualFilialDefault
    {
        get { return this._qualFilialDefault; }
        set { this._qualFilialDefault = value; }
    }

    public Boolean VisualizaTodosGruposProdutores
    {
        get { return this._visualizaTodosGruposProdutores; }
        set { this._visualizaTodosGruposProdutores = value; }
    }
    public String QualGrupoProdutor
    {
        get { return this._qualGrupoProdutor; }
        set { this._qualGrupoProdutor = value; }
    }

    public Boolean VisualizaTodosGruposRamos
    {
        get { return this._visualizaTodosGruposRamos; }
        set { this._visualizaTodosGruposRamos = value; }
    }
    public String QualGrupoRamo
    {
        get { return this._qualGrupoRamo; }
        set { this._qualGrupoRamo = value; }
    }




    public Boolean VisualizarCorretorComissao
    {
        get { return this._visualizarCorretorComissao; }
        set { this._visualizarCorretorComissao = value; }
    }

    public String PermitePagarComissaoParaTipoDeProdutorComCentroDeCusto
    {
        get { return this._permitePagarComissaoParaTipoDeProdutorComCentroDeCusto; }
        set { this._permitePagarComissaoParaTipoDeProdutorComCentroDeCusto = value; }
    }

    public Boolean AcessarClienteFilial_PermissaoAoCadastroDeClientesPorfilialSemApolices
    {
        get { return this._acessarClienteFilial_PermissaoAoCadastroDeClientesPorfilialSemApolices; }
        set { this._acessarClienteFilial_PermissaoAoCadastroDeClientesPorfilialSemApolices = value; }
    }

    public Boolean CriticaDiasVigenciaApolice_CriticaToleranciaVigenciaDeApolice
    {
        get { return this._criticaDiasVigenciaApolice_CriticaToleranciaVigenciaDeApolice; }
        set { this._criticaDiasVigenciaApolice_CriticaToleranciaVigenciaDeApolice = value; }
    }



    #region METODOS

    /// <summary>
    /// Loads the grupos row for grupoCodigo into the flag and default fields. It passes an empty
    /// usuario so getPermissoesAvancadasGrupos looks the row up by group code. Only row 0 is read.
    /// Any failure, including a missing row, arrives wrapped in an Exception carrying the inner
    /// message. It returns true only on success.
    /// </summary>
    public Boolean consultaOpcoesAvancadas(string grupoCodigo)
    {

        DataTable tb = getPermissoesAvancadasGrupos("", grupoCodigo);
        try
        {
            // Only an exact "S" becomes true, so "N", "s", or the empty string that a NULL column
            // gives after ToString all give false.
            this._visualizaTodasFiliais = tb.Rows[0]["todos_filial"].ToString().Equals("S");
            // Empty or NULL default codes are normalised to "", so callers can test the field
            // against "" without checking for null.
            if (tb.Rows[0]["filial"] != System.DBNull.Value && !tb.Rows[0]["filial"].ToString().Equals(""))
            {
                this._qualFilialDefault = tb.Rows[0]["filial"].ToString();
            }
            else { this._qualFilialDefault = "";}
            this._visualizarTodosCorretor = tb.Rows[0]["todos_corretor"].ToString().Equals("S");
            if (tb.Rows[0]["corretor"] != System.DBNull.Value && !tb.Rows[0]["corretor"].ToString().Equals(""))
            {
                this._qualCorretorDefault = tb.Rows[0]["corretor"].ToString();
            }
            else { this._qualCorretorDefault = ""; }
            this._visualizaTodosGruposProdutores = tb.Rows[0]["todos_grupo_produtor"].ToString().Equals("S");
            if (tb.Rows[0]["grupo_produtor"] != System.DBNull.Value && !tb.Rows[0]["grupo_produtor"].ToString().Equals(""))
            {
                this._qualGrupoProdutor = tb.Rows[0]["grupo_produtor"].ToString();
            }
            else { this._qualGrupoProdutor = ""; }
            this._visualizarCorretorComissao = tb.Rows[0]["comissao_corretor"].ToString().Equals("S");
            // This value is copied as text, not compared with "S", because the column is not a
            // plain S/N flag; cadastrarGrupo seeds it with 'A'.
            this._permitePagarComissaoParaTipoDeProdutorComCentroDeCusto = tb.Rows[0]["pagto_tipo_prod"].ToString();


            this._visualizaTodosGruposRamos = tb.Rows[0]["todos_grupo_ramo"].ToString().Equals("S");
            if(tb.Rows[0]["grupo_ramo"] != null && !tb.Rows[0]["grupo_ramo"].ToString().Equals(""))
            {
                this.QualGrupoRamo = tb.Rows[0]["grupo_ramo"].ToString();
            }
            else { this.QualGrupoRamo = ""; } 

            this._acessarClienteFilial_PermissaoAoCadastroDeClientesPorfilialSemApolices = tb.Rows[0]["acessa_cliente_filial"].ToString().Equals("S");
            this._criticaDiasVigenciaApolice_CriticaToleranciaVigenciaDeApolice = tb.Rows[0]["critica_dias_vig_apol"].ToString().Equals("S");


            this._podeExportarDados = tb.Rows[0]["pode_exportar_dados"].ToString().Equals("S");

            this._alterarComissaoProdutor_RegraDaProducaoPorDataDoEfetiva = tb.Rows[0]["altera_comiss_corr_dt_efetiva"].ToString().Equals("S");
            this._alterarComissaoCorretor_RegraDaProducaoPorDataDoEfetiva = tb.Rows[0]["altera_comiss_prod_dt_efetiva"].ToString().Equals("S");

            return true;
        }
        catch(Exception e)
        {
            throw new Exception("Não foi possível consultar as opções avançadas do grupo. Erro: " + e.Message);
        }
    }

    /// <summary>
    /// Fills _grupo and _descricao from the aspnet_roles row whose grupo equals grupoCodigo and
    /// returns this instance, so the call can be chained. When no row matches, it throws. Every
    /// error is rethrown with the group-lookup prefix added to the message.
    /// </summary>
    public CGrupo getGrupoByGrupoCodigo(Int32 grupoCodigo)
    {
        try
        {
            using (SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString()))
            {
                con.Open();
                SqlCommand cmd = new SqlCommand("select RoleName, grupo from aspnet_roles where grupo = " + Constantes.CWB.strPARAM_WB_ASPNET_ROLES_GRUPO, con);

                cmd.Parameters.Clear();
                cmd.Parameters.Add(Constantes.CWB.paramWB_ASPNET_ROLES_GRUPO).Value = grupoCodigo;
                // CloseConnection closes the connection when the reader is closed in the finally
                // below. The enclosing using also disposes the connection on every path.
                SqlDataReader dr = cmd.ExecuteReader(CommandBehavior.CloseConnection);
                try
                {
                    if (dr.Read())
                    {
                        this._grupo = Convert.ToInt32(dr["grupo"]);
                        this._descricao = dr["RoleName"].ToString();
                    }
                    else
                    {
                        throw new Exception("Não existe grupo com o código " + grupoCodigo);
                    }

                }
                finally
                {
                    cmd.Parameters.Clear();
                    dr.Close();
                }
            }
            return this;
        }
        catch (Exception erro)
        {
            throw new Exception("Não foi possível consultar o grupo a partir do código do grupo. Erro: " + erro.Message);
        }
    }

    /// <summary>
    /// Looks up a group code by role name without regard to case, because it compares
    /// LoweredRoleName with the lower-cased argument; "Admin" and "ADMIN" find the same row. Query
    /// failures are swallowed, so the result is either the found code or the previous value of
    /// _grupo.
    /// </summary>
    public Int32 getGrupoByRoleName(string rolename)
    {
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        try
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("select grupo from aspnet_roles where LoweredRoleName = " + Constantes.CWB.strPARAM_WB_ASPNET_ROLES_LOWEREDROLENAME + " ", con);

            cmd.Parameters.Clear();
            cmd.Parameters.Add(Constantes.CWB.paramWB_ASPNET_ROLES_LOWEREDROLENAME).Value = rolename.ToLower();
            try
            {
                SqlDataReader grupoGet = cmd.ExecuteReader();
                // HasRows is checked before Read so that an unknown name leaves _grupo as it was
                // instead of reading a missing column.
                if (grupoGet.HasRows)
                {
                    grupoGet.Read();
                    this._grupo = Int32.Parse(grupoGet["grupo"].ToString());
                }

                grupoGet.Close();
            }
            catch { }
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
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
        return this._grupo;
    }

    /// <summary>
    /// Reports whether any row in usuarios carries this group code. retorno starts as true, so if
    /// the query cannot run, the answer is true and the group is treated as still having users.
    /// </summary>
    public Boolean verificaExisteUsuarioPertencenteGrupo(int grupo)
    {
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        Boolean retorno = true;
        try
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("select grupo from usuarios where grupo = " + grupo, con);
            SqlDataReader grupoGet = cmd.ExecuteReader();
            grupoGet.Read();
            retorno = grupoGet.HasRows;
            grupoGet.Close();
        }
        catch
        {
        }
        finally
        {
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
        return retorno;
    }

    /// <summary>
    /// Deletes a group from acessos_grupos, grupos and aspnet_roles in that order, all in one
    /// Serializable transaction. Either every delete commits or every delete is rolled back. The
    /// transacao field is reset to null afterwards so a later call starts clean.
    /// </summary>
    public void excluirGrupo(int grupo)
    {
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        SqlCommand cmd = new SqlCommand("", con);
        try
        {
            con.Open();
            transacao = con.BeginTransaction(IsolationLevel.Serializable);
            cmd.Transaction = transacao;
            // The access rows that point at the group go first, then the grupos row, then the role
            // row, so each delete runs after the rows that refer to its table are gone.
            cmd.CommandText = "delete from acessos_grupos where grupo = " + grupo;
            cmd.ExecuteNonQuery();
            cmd.CommandText = "delete from grupos where grupo = " + grupo;
            cmd.ExecuteNonQuery();
            cmd.CommandText = "delete from aspnet_roles where grupo = " + grupo;
            cmd.ExecuteNonQuery();
            transacao.Commit();
        }
        catch
        {
            transacao.Rollback();
        }
        finally
        {
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
            transacao = null;
        }
    }

    /// <summary>
    /// Returns the grupo code whose grupos.descricao equals the given text. It uses the caller's
    /// connection and transaction when they are given; otherwise it opens and closes its own
    /// connection. Errors are swallowed and the previous _grupo2 is returned, which is 0 on a new
    /// instance.
    /// </summary>
    public Int32 getCodigoGrupo(string grupo, SqlConnection conexao = null, SqlTransaction transacao = null)
    {
        grupo = cTelveTro.protegerSqlInjection(grupo);
        SqlConnection con = null;
        if (conexao == null)
        {
            con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        }
        else
        {
            con = conexao;
        }
        try
        {
            // A caller-supplied connection is assumed to be open already and is left open in the
            // finally. Only a connection created here is opened and closed.
            if (conexao == null)
            {
                con.Open();
            }
            SqlCommand cmd = new SqlCommand("Select grupo from grupos where descricao = " + Constantes.CWB.strPARAM_WB_GRUPOS_DESCRICAO + " ", con);
            // On a connection with a pending local transaction, ADO.NET rejects a command that has
            // no Transaction set. So when cadastrarGrupo passes its transaction, the lookup must
            // join it, and it then also sees the group that was just inserted and is not yet
            // committed.
            if (transacao != null)
            {
               cmd.Transaction = transacao;
            }
            
            cmd.Parameters.Clear();
            cmd.Parameters.Add(Constantes.CWB.paramWB_GRUPOS_DESCRICAO).Value = grupo;
            try
            {
                SqlDataReader grupoGet = cmd.ExecuteReader();
                if (grupoGet.HasRows)
                {
                    grupoGet.Read();
                    this._grupo2 = Int32.Parse(grupoGet["grupo"].ToString());
                }

                grupoGet.Close();
            }
            catch { }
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
            if (conexao == null && con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
        return this._grupo2;
    }

    /// <summary>
    /// Checks aspnet_Roles for the name without regard to case, by lower-casing the argument and
    /// comparing it with LoweredRoleName. As in verificaExisteUsuarioPertencenteGrupo, retorno
    /// starts as true, so a failed query reports that the name already exists.
    /// </summary>
    public Boolean verificaSeGrupoExiste(string grupo)
    {
        grupo = cTelveTro.protegerSqlInjection(grupo);
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        Boolean retorno = true;
        try
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("Select RoleName from aspnet_Roles where LoweredRoleName = " + Constantes.CWB.strPARAM_WB_ASPNET_ROLES_LOWEREDROLENAME + " ", con);
            cmd.Parameters.Clear();
            cmd.Parameters.Add(Constantes.CWB.paramWB_ASPNET_ROLES_LOWEREDROLENAME).Value = grupo.ToLower();

            try
            {
                SqlDataReader grupoGet = cmd.ExecuteReader();
                retorno = grupoGet.HasRows;
                grupoGet.Close();
            }
            catch
            {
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
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
        return retorno;
    }

    /// <summary>
    /// Returns MAX(grupo) from grupos. On an empty table MAX yields DBNull, the int cast throws,
    /// the empty catch swallows it, and the method returns maiorGrupoCod unchanged, which is 0 on a
    /// new instance, so the first group would get code 1.
    /// </summary>
    public int getUltimoCodigoGrupo()
    {
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        try
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("select MAX(grupo) from grupos", con);
            maiorGrupoCod = (int)cmd.ExecuteScalar();
        }
        catch
        {
        }
        finally
        {
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
        return maiorGrupoCod;
    }

    /// <summary>
    /// Creates a group under the next code after the current maximum; for example, with a maximum
    /// of 7 the new group gets 8. It inserts the role row and the grupos row, then seeds one 'N'
    /// access row per menu and per option. All of this runs in one Serializable transaction that is
    /// rolled back and rethrown on any error.
    /// </summary>
    public void cadastrarGrupo(string grupo)
    {
        grupo = cTelveTro.protegerSqlInjection(grupo);
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        SqlCommand cmd = new SqlCommand("", con);
        // The maximum is read on its own connection before this method's transaction begins, and
        // the same tmp_grupo_cod value is used by both inserts below.
        int tmp_grupo_cod = (this.getUltimoCodigoGrupo() + 1);
        try
        {
            con.Open();
            this.transacao = con.BeginTransaction(IsolationLevel.Serializable);
            cmd.Transaction = this.transacao;

            //Criar novo grupo na tabela aspnet_roles
            cmd.CommandText = "insert into aspnet_Roles (ApplicationId, RoleId, RoleName, LoweredRoleName, grupo) VALUES ('" + Constantes.CWB.APPLICATIONID_PADRAO_MEMBERSHIP + "', NEWID(), " + Constantes.CWB.strPARAM_WB_ASPNET_ROLES_ROLENAME + ", LOWER(" + Constantes.CWB.strPARAM_WB_ASPNET_ROLES_LOWEREDROLENAME + "), @_cod_grupo)";

            cmd.Parameters.Clear();
            cmd.Parameters.Add(Constantes.CWB.paramWB_ASPNET_ROLES_ROLENAME).Value = grupo;
            try
            {
                // Both the name and the lowered-name parameters get the raw text, because the SQL
                // applies LOWER() to the second one itself.
                cmd.Parameters.Add(Constantes.CWB.paramWB_ASPNET_ROLES_LOWEREDROLENAME).Value = grupo;
                cmd.Parameters.Add(new SqlParameter("@_cod_grupo", SqlDbType.Int)).Value = tmp_grupo_cod;
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Parameters.Clear();
            }

            //Criar novo grupo na tabela grupos
            cmd.CommandText = "insert into grupos (grupo, descricao, todos_filial, todos_corretor, todos_grupo_produtor,acessa_cliente_filial, comissao_corretor, pagto_tipo_prod, critica_dias_vig_apol, pode_exportar_dados, todos_grupo_ramo, altera_comiss_corr_dt_efetiva, altera_comiss_prod_dt_efetiva) VALUES (@_cod_grupo, " + Constantes.CWB.strPARAM_WB_GRUPOS_DESCRICAO + ", 'N', 'N', 'N', 'N', 'N', 'A', 'S', 'N', 'N', 'N', 'N')";

            cmd.Parameters.Clear();
            cmd.Parameters.Add(new SqlParameter("@_cod_grupo", SqlDbType.Int)).Value = tmp_grupo_cod;
            try
            {
                cmd.Parameters.Add(Constantes.CWB.paramWB_GRUPOS_DESCRICAO).Value = grupo;
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Parameters.Clear();
            }
            //Acrescentar as opções de menus

            int codigoDoGrupo = this.getCodigoGrupo(grupo, con, this.transacao);

            this.constroiArvoreMenu(codigoDoGrupo, con, this.transacao);
            this.constroiOpcoes(codigoDoGrupo, con, this.transacao);

            this.transacao.Commit();
        }
        catch
        {
            this.transacao.Rollback();
            throw;
        }
        finally
        {
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
    }

    /// <summary>
    /// Reads every (sistema, cod_menu) pair from arvore_menu and inserts one acessos_grupos row per
    /// pair for cod_grupo with tipo_acesso 'N'. For example, 3 menu rows give 3 inserts. It uses
    /// the caller's connection and transaction when given, and otherwise opens and closes its own
    /// connection.
    /// </summary>
    public void constroiArvoreMenu(int cod_grupo, SqlConnection conexao = null, SqlTransaction transacao = null)
    {
        SqlConnection con = null;
        ArrayList arvoreMenu = new ArrayList();
        ArrayList arvoreMenuSistrema = new ArrayList();

        try
        {
            if (conexao == null)
            {
                con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
                con.Open();
            }
            else
            {
                con = conexao;
            }
            SqlCommand cmd = new SqlCommand("select sistema, cod_menu from arvore_menu", con);
            // Assigned even when transacao is null. A null transaction is fine for a connection
            // with no transaction pending, but when a transaction is pending the command must
            // carry it.
            cmd.Transaction = transacao;
            SqlDataReader menus = cmd.ExecuteReader();
            while (menus.Read())
            {
                arvoreMenu.Add(menus["cod_menu"].ToString());
                arvoreMenuSistrema.Add(menus["sistema"].ToString());
            }
            // The reader must be closed before the same connection runs the inserts below, because
            // a connection takes no second command while a reader is open on it.
            menus.Close();
            // @grupo and @tipo_acesso keep the same values for every insert, so they are added
            // once. The per-row @sistema and @cod_menu parameters are added and removed on each
            // pass so the collection never holds duplicates.
            SqlParameter paramCod = new SqlParameter("@grupo", SqlDbType.Int);
            paramCod.Value = cod_grupo;
            cmd.Parameters.Add(paramCod);
            SqlParameter paramPermissao = new SqlParameter("@tipo_acesso", SqlDbType.Char);
            paramPermissao.Value = "N";
            cmd.Parameters.Add(paramPermissao);
            SqlParameter paramSistema = new SqlParameter("@sistema", SqlDbType.Int);
            SqlParameter paramMenu = new SqlParameter("@cod_menu", SqlDbType.VarChar);
            for (int i = 0; i < arvoreMenu.Count; i++)
            {
                // The two lists were filled in step from the same reader rows, so index i pairs
                // each menu code with its own sistema value.
                paramSistema.Value = Convert.ToInt32(arvoreMenuSistrema[i]);
                paramMenu.Value = arvoreMenu[i].ToString();
                cmd.Parameters.Add(paramSistema);
                cmd.Parameters.Add(paramMenu);
                cmd.CommandText = "insert into acessos_grupos (sistema, grupo, cod_menu, tipo_acesso) values (@sistema, @grupo, @cod_menu, @tipo_acesso)";
                cmd.Transaction = transacao;
                cmd.ExecuteNonQuery();
                cmd.Parameters.Remove(paramSistema);
                cmd.Parameters.Remove(paramMenu);
            }
            cmd.Parameters.Remove(paramCod);
            cmd.Parameters.Remove(paramPermissao);
        }
        finally
        {
            if (conexao == null && con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
    }

    /// <summary>
    /// Does for the opcoes table what constroiArvoreMenu does for arvore_menu. Each
    /// (codigo_sistema, op_cod) pair becomes one acessos_opcoes row for cod_grupo with
    /// ao_tipo_acesso 'N', using the same parameter reuse and the same rules for connections and
    /// transactions.
    /// </summary>
    public void constroiOpcoes(int cod_grupo, SqlConnection conexao = null, SqlTransaction transacao = null)
    {
        SqlConnection con = null;
        ArrayList arvoreMenu = new ArrayList();
        ArrayList arvoreMenuSistrema = new ArrayList();

        try
        {
            if (conexao == null)
            {
                con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
                con.Open();
            }
            else
            {
                con = conexao;
            }
            SqlCommand cmd = new SqlCommand("select codigo_sistema, op_cod from opcoes", con);
            if (transacao != null)
            {
                cmd.Transaction = transacao;
            }
            SqlDataReader menus = cmd.ExecuteReader();
            while (menus.Read())
            {
                arvoreMenu.Add(menus["op_cod"].ToString());
                arvoreMenuSistrema.Add(menus["codigo_sistema"].ToString());
            }
            // The reader is closed before the insert loop, for the same reason as in
            // constroiArvoreMenu.
            menus.Close();
            SqlParameter paramCod = new SqlParameter("@grupo", SqlDbType.Int);
            paramCod.Value = cod_grupo;
            cmd.Parameters.Add(paramCod);
            SqlParameter paramPermissao = new SqlParameter("@ao_tipo_acesso", SqlDbType.Char);
            paramPermissao.Value = "N";
            cmd.Parameters.Add(paramPermissao);
            SqlParameter paramSistema = new SqlParameter("@sistema", SqlDbType.Int);
            SqlParameter paramMenu = new SqlParameter("@op_cod", SqlDbType.VarChar);
            for (int i = 0; i < arvoreMenu.Count; i++)
            {
                paramSistema.Value = Convert.ToInt32(arvoreMenuSistrema[i]);
                paramMenu.Value = arvoreMenu[i].ToString();
                cmd.Parameters.Add(paramSistema);
                cmd.Parameters.Add(paramMenu);
                cmd.CommandText = "insert into acessos_opcoes (codigo_sistema, grupo, op_cod, ao_tipo_acesso) values (@sistema, @grupo, @op_cod, @ao_tipo_acesso)";
                cmd.Transaction = transacao;
                cmd.ExecuteNonQuery();
                cmd.Parameters.Remove(paramSistema);
                cmd.Parameters.Remove(paramMenu);
            }
            cmd.Parameters.Remove(paramCod);
            cmd.Parameters.Remove(paramPermissao);
        }
        finally
        {
            if (conexao == null && con.State == ConnectionState.Open)
            {
                con.Close();
            }
        }
    }

    /// <summary>
    /// Renames a group in both aspnet_Roles (RoleName and LoweredRoleName) and grupos (descricao)
    /// in one Serializable transaction, so the two names stay equal. Codes 1 and below, for example
    /// 0 and 1, are refused before any connection is opened.
    /// </summary>
    public void atualizarGrupo(string novo_grupo, int grupo)
    {
        novo_grupo = cTelveTro.protegerSqlInjection(novo_grupo);
        if (grupo <= 1)
        {
            throw new Exception("Este grupo não pode ser alterado.");
        }
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        SqlCommand cmd = new SqlCommand("", con);
        try
        {
            con.Open();
            this.transacao = con.BeginTransaction(IsolationLevel.Serializable);
            cmd.Transaction = this.transacao;

            cmd.CommandText = "update aspnet_Roles set RoleName = " + Constantes.CWB.strPARAM_WB_ASPNET_ROLES_ROLENAME + ",LoweredRoleName=" + Constantes.CWB.strPARAM_WB_ASPNET_ROLES_LOWEREDROLENAME + " where grupo = " + Constantes.CWB.strPARAM_WB_ASPNET_ROLES_GRUPO;
            cmd.Parameters.Clear();
            cmd.Parameters.Add(Constantes.CWB.paramWB_ASPNET_ROLES_ROLENAME).Value = novo_grupo;
            try
            {
                // The lowered name is computed here in C#. cadastrarGrupo does the same with
                // LOWER() in SQL, so both paths store the lower-cased form that getGrupoByRoleName
                // and verificaSeGrupoExiste match against.
                cmd.Parameters.Add(Constantes.CWB.paramWB_ASPNET_ROLES_LOWEREDROLENAME).Value = novo_grupo.ToLower();
                cmd.Parameters.Add(Constantes.CWB.paramWB_ASPNET_ROLES_GRUPO).Value = grupo;
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Parameters.Clear();
            }

            cmd.CommandText = "update grupos set descricao = " + Constantes.CWB.strPARAM_WB_GRUPOS_DESCRICAO+ " where grupo = " + Constantes.CWB.strPARAM_WB_GRUPOS_GRUPO;
            cmd.Parameters.Clear();
            cmd.Parameters.Add(Constantes.CWB.paramWB_GRUPOS_DESCRICAO).Value = novo_grupo;
            try
            {
                cmd.Parameters.Add(Constantes.CWB.paramWB_GRUPOS_GRUPO).Value = grupo;
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Parameters.Clear();
            }

            this.transacao.Commit();
        }
        catch
        {
            this.transacao.Rollback();
        }
        finally
        {
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
            this.transacao = null;
        }
    }

    /// <summary>
    /// Lists every role with a group code other than 0 as a two-column string table (RoleName,
    /// grupo). Any failure is replaced by a fixed message without the inner error.
    /// </summary>
    public DataTable permissoesGrupos()
    {
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        SqlCommand cmd = new SqlCommand("", con);
        DataTable tb = new DataTable();
        try
        {
            con.Open();
            tb.Columns.Add("RoleName");
            tb.Columns.Add("grupo");
            cmd.CommandText = "select RoleName, grupo from aspnet_Roles where grupo <> 0";
            SqlDataReader grupos = cmd.ExecuteReader();
            while (grupos.Read())
            {
                tb.Rows.Add(new string[] { grupos["RoleName"].ToString(), grupos["grupo"].ToString() });
            }
            grupos.Close();
            grupos.Dispose();
        }
        catch
        {
            throw new Exception("Não foi possível mostar o DataTable de Grupos de Usuários");
        }
        finally
        {
            con.Close();
            con.Dispose();
        }
        return tb; ;
    }

    /// <summary>
    /// Like permissoesGrupos, but it keeps only roles whose code also exists in grupos, so roles
    /// without a permission row are left out.
    /// </summary>
    public static DataTable getGrupos()
    {
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        SqlCommand cmd = new SqlCommand("", con);
        DataTable tb = new DataTable();
        try
        {
            con.Open();
            tb.Columns.Add("RoleName");
            tb.Columns.Add("grupo");
            cmd.CommandText = "select RoleName, grupo from aspnet_Roles where grupo <> 0 and grupo in (select grupo from grupos)";
            SqlDataReader grupos = cmd.ExecuteReader();
            while (grupos.Read())
            {
                tb.Rows.Add(new string[] {grupos["RoleName"].ToString(), grupos["grupo"].ToString() });
            }
            grupos.Close();
            grupos.Dispose();
        }
        catch
        {
            throw new Exception("Não foi possível mostar o DataTable de Grupos de Usuários");
        }
        finally
        {
            con.Close();
            con.Dispose();
        }
        return tb;
    }

    /// <summary>
    /// Returns the filial codes from grupos_filiais for a group as strings. A non-empty usuario
    /// wins: its group is found in usuarios by the upper-cased name. Otherwise the grupo argument
    /// is used directly. usuario must not be null. Errors are rethrown with a filial-list prefix.
    /// </summary>
    public static ArrayList getListFiliaisGrupo(string usuario, string grupo = "")
    {
        ArrayList list = new ArrayList();
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());

        try
        {
            grupo = cTelveTro.protegerSqlInjection(grupo);
            con.Open();

            // The base text ends at "grupo = ", and the branch below appends either the user
            // subquery or the group placeholder together with its parameter.
            using (SqlCommand cmd = new SqlCommand("select filial from grupos_filiais where grupo = ", con))
            {
                cmd.Parameters.Clear();
                if (!usuario.Equals(""))
                {
                    cmd.CommandText = cmd.CommandText + "(select grupo from usuarios where nome = " + Constantes.CWB.strPARAM_WB_USUARIOS_NOME+")";
                    cmd.Parameters.Add(Constantes.CWB.paramWB_USUARIOS_NOME).Value = usuario.ToUpper();
                }
                else if (!grupo.Equals(""))
                {
                    cmd.CommandText = cmd.CommandText + Constantes.CWB.strPARAM_WB_USUARIOS_GRUPO;
                    cmd.Parameters.Add(Constantes.CWB.paramWB_USUARIOS_GRUPO).Value = grupo;
                }
                
                try
                {
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        while (dr.Read())
                        {
                            list.Add(dr["filial"].ToString());
                        }
                    }
                }
                finally
                {
                    cmd.Parameters.Clear();
                }
            }
            return list;
        }
        catch (Exception erro)
        {
            throw new Exception("Não foi possível montar a lista de filiais do Grupo. Erro: " + erro.Message);
        }
        finally
        {
            con.Close();
            con.Dispose();
        }
    }

    /// <summary>
    /// Joins the filial codes with commas for an SQL IN list; for example, "3" and "7" give "3,7",
    /// and no filials give "". The codes are joined as they are, without quotes.
    /// </summary>
    public static string getListFiliaisGrupo_SeparadaPorVirgulaClausulaIN(string usuario, string grupo = "")
    {
        try
        {
            ArrayList lista = getListFiliaisGrupo(usuario, grupo);
            if (lista.Count > 0)
            {
                return String.Join(",", lista.ToArray());
            }
            return "";
        }
        catch (Exception erro)
        {
            throw new Exception("Não foi possível separar a lista de filiais do Grupo por vírgula. Erro: " + erro.Message);
        }
    }


    /// <summary>
    /// Same lookup as getListFiliaisGrupo, but over grupos_corretores. The user name, upper-cased,
    /// takes precedence over the group code.
    /// </summary>
    public static ArrayList getListCorretoresGrupo(string usuario, string grupo = "")
    {
        ArrayList list = new ArrayList();
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        
        try
        {
            grupo = cTelveTro.protegerSqlInjection(grupo);
            con.Open();
            using (SqlCommand cmd = new SqlCommand("select corretor from grupos_corretores where grupo = ", con))
            {
                cmd.Parameters.Clear();
                if (!usuario.Equals(""))
                {
                    cmd.CommandText = cmd.CommandText + "(select grupo from usuarios where nome = " + Constantes.CWB.strPARAM_WB_USUARIOS_NOME + ")";
                    cmd.Parameters.Add(Constantes.CWB.paramWB_USUARIOS_NOME).Value = usuario.ToUpper();
                }
                else if (!grupo.Equals(""))
                {
                    cmd.CommandText = cmd.CommandText + Constantes.CWB.strPARAM_WB_USUARIOS_GRUPO + "";
                    cmd.Parameters.Add(Constantes.CWB.paramWB_USUARIOS_GRUPO).Value = grupo;
                }
                using (SqlDataReader dr = cmd.ExecuteReader())
                {
                    while (dr.Read())
                    {
                        list.Add(dr["corretor"].ToString());
                    }
                }
                cmd.Parameters.Clear();
            }
            return list;
        }
        catch (Exception erro)
        {
            throw new Exception("Não foi possível montar a lista de corretores do Grupo. Erro: " + erro.Message);
        }
        finally
        {
            con.Close();
            con.Dispose();
        }
    }

    /// <summary>
    /// Comma-joins the corretor codes the same way getListFiliaisGrupo_SeparadaPorVirgulaClausulaIN
    /// joins filials, returning "" for an empty list.
    /// </summary>
    public static string getListCorretoresGrupo_SeparadaPorVirgulaClausulaIN(string usuario, string grupo = "")
    {
        try
        {
            ArrayList lista = getListCorretoresGrupo(usuario, grupo);
            if (lista.Count > 0)
            {
                return String.Join(",", lista.ToArray());
            }
            return "";
        }
        catch (Exception erro)
        {
            throw new Exception("Não foi possível separar a lista de corretores do Grupo por vírgula. Erro: " + erro.Message);
        }
    }

    /// <summary>
    /// Returns a one-row table of the 15 grupos permission columns, all as strings, for the user's
    /// group or for the given group code. A NULL column becomes "" through ToString. It throws when
    /// neither usuario nor grupo is given, and when no row matches. The usuario path upper-cases
    /// the name before comparing it with usuarios.nome.
    /// </summary>
    public static DataTable getPermissoesAvancadasGrupos(string usuario, string grupo = "")
    {
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        SqlCommand cmd = new SqlCommand("", con);
        DataTable tabela = new DataTable();
        string comando_define = "";

        try
        {
            grupo = cTelveTro.protegerSqlInjection(grupo);
            con.Open();
            // The column names and their order match the string array added below. Callers such as
            // consultaOpcoesAvancadas and atribuiPermissaoGrupoEmSession read them by name, so
            // renaming a column here breaks them.
            tabela.Columns.Add("todos_filial");
            tabela.Columns.Add("filial");
            tabela.Columns.Add("todos_corretor");
            tabela.Columns.Add("corretor");
            tabela.Columns.Add("todos_grupo_produtor");
            tabela.Columns.Add("grupo_produtor");
            tabela.Columns.Add("acessa_cliente_filial");
            tabela.Columns.Add("comissao_corretor");
            tabela.Columns.Add("pagto_tipo_prod");
            tabela.Columns.Add("critica_dias_vig_apol");
            tabela.Columns.Add("pode_exportar_dados");
            tabela.Columns.Add("grupo_ramo");
            tabela.Columns.Add("todos_grupo_ramo");
            tabela.Columns.Add("altera_comiss_corr_dt_efetiva");
            tabela.Columns.Add("altera_comiss_prod_dt_efetiva");

            try
            {
                cmd.Parameters.Clear();
                comando_define = "select todos_filial, filial, todos_corretor, corretor, todos_grupo_produtor, grupo_produtor, acessa_cliente_filial, comissao_corretor, pagto_tipo_prod, critica_dias_vig_apol, pode_exportar_dados, grupo_ramo, todos_grupo_ramo, altera_comiss_corr_dt_efetiva, altera_comiss_prod_dt_efetiva from grupos where grupo = ";
                if (!usuario.Equals(""))
                {
                    comando_define = comando_define + "(select grupo from usuarios where nome = " + Constantes.CWB.strPARAM_WB_USUARIOS_NOME+ ")";
                    cmd.Parameters.Add(Constantes.CWB.paramWB_USUARIOS_NOME).Value = usuario.ToUpper();
                }
                else if (!grupo.Equals(""))
                {
                    comando_define = comando_define + " "+Constantes.CWB.strPARAM_WB_USUARIOS_GRUPO+" ";
                    cmd.Parameters.Add(Constantes.CWB.paramWB_USUARIOS_GRUPO).Value = grupo;
                }
                else
                {
                    throw new Exception("Desenvolvedor: por favor, informe um usuário ou grupo para consulta das permissões avançadas.");
                }
                cmd.CommandText = comando_define;
                SqlDataReader dr = cmd.ExecuteReader();
                // Only the first matching row is copied. The inner finally closes the reader, and
                // the outer one closes the connection once the table has been built.
                if (dr.HasRows)
                {
                    dr.Read();
                    try
                    {
                        tabela.Rows.Add(new string[] { dr["todos_filial"].ToString(), dr["filial"].ToString(), dr["todos_corretor"].ToString(), dr["corretor"].ToString(), dr["todos_grupo_produtor"].ToString(), dr["grupo_produtor"].ToString(), dr["acessa_cliente_filial"].ToString(), dr["comissao_corretor"].ToString(), dr["pagto_tipo_prod"].ToString(), dr["critica_dias_vig_apol"].ToString(), dr["pode_exportar_dados"].ToString(), dr["grupo_ramo"].ToString(), dr["todos_grupo_ramo"].ToString(), dr["altera_comiss_corr_dt_efetiva"].ToString(), dr["altera_comiss_prod_dt_efetiva"].ToString() });
                        return tabela;
                    }
                    finally
                    {
                        dr.Close();
                    }
                }
                else
                {
                    throw new Exception("Não foi possível consultar as permissões do grupo do usuário.");
                }
            }
            finally
            {
                if (con.State == ConnectionState.Open)
                {
                    con.Close();
                }
            }
        }
        catch (Exception erro)
        {
            throw erro;
        }
        finally
        {
            cmd.Parameters.Clear();
            cmd.Dispose();
            con.Dispose();
        }
    }

    public void atribuiPermissaoGrupoEmSession(string usuario)
    {
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        try
        {

            DataTable dados = getPermissoesAvancadasGrupos(usuario.ToUpper(), "");

            if (dados.Rows[0]["todos_filial"].ToString() == "S")
            {
                HttpContext.Current.Session["QualFilial"] = "0";
            }
            else
            {
                // Filials and corretores come from their own link tables, so the list may hold
                // several codes, or none.
                HttpContext.Current.Session["QualFilial"] = getListFiliaisGrupo(usuario, "");
            }


            if (dados.Rows[0]["todos_corretor"].ToString() == "S")
            {
                HttpContext.Current.Session["QualCorretor"] = "0";
            }
            else
            {
                HttpContext.Current.Session["QualCorretor"] = getListCorretoresGrupo(usuario);
            }

            if (dados.Rows[0]["todos_grupo_produtor"].ToString() == "S")
            {
                HttpContext.Current.Session["QualGrupoProdutor"] = "0";
            }
            else if(dados.Rows[0]["grupo_produtor"] != null)
            {
                ArrayList tmp_cod_grupo_produtor = new ArrayList();
                tmp_cod_grupo_produtor.Add(dados.Rows[0]["grupo_produtor"].ToString());

                HttpContext.Current.Session["QualGrupoProdutor"] = tmp_cod_grupo_produtor;
            }
            if (dados.Rows[0]["todos_grupo_ramo"].ToString() == "S")
            {
                HttpContext.Current.Session["QualGrupoRamo"] = "0";
            }
            else if(dados.Rows[0]["grupo_ramo"] != null)
            {
                ArrayList tmp_cod_grupo_ramo = new ArrayList();
                tmp_cod_grupo_ramo.Add(dados.Rows[0]["grupo_ramo"].ToString());
                HttpContext.Current.Session["QualGrupoRamo"] = tmp_cod_grupo_ramo;
            }
            
        }
        catch
        {
        }
        finally
        {
            if (con.State == ConnectionState.Open)
            {
                con.Close();
            }
            con.Dispose();
        }
    }

    /// <summary>
    /// Saves every permission column of one grupos row and returns true. The fixed flags are
    /// written from the arguments, with null turned into "". The four code columns are written as a
    /// value or as NULL according to the rules below. A caller's connection is used as it is and is
    /// never opened, closed or disposed here. The caller's transaction is attached when given.
    /// </summary>
    public static bool setGruposPermissoes(int grupo, string todos_filial, string filial, string todos_corretor, string corretor, string todos_grupo_produtor, string grupo_produtor, string pagto_tipo_prod, string comissao_corretor, string grupo_ramo, string todos_grupo_ramo, string acessa_cliente_filial, string critica_dias_vig_apol, string pode_exportar_dados, string altera_comiss_corr_dt_efetiva, string altera_comiss_prod_dt_efetiva, SqlConnection conexao = null, SqlTransaction transacao = null)
    {
        filial = cTelveTro.protegerSqlInjection(filial);
        corretor = cTelveTro.protegerSqlInjection(corretor);
        grupo_produtor = cTelveTro.protegerSqlInjection(grupo_produtor);
        grupo_ramo = cTelveTro.protegerSqlInjection(grupo_ramo);
        SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        SqlCommand cmd;

        try
        {
            if (conexao != null)
            {
                con = conexao;
            }
            else
            {
                con.Open();
            }

            try
            {
                // Each SET clause ends with ", ", so the conditional clauses appended below can
                // follow in any combination. The last clause, altera_comiss_prod_dt_efetiva,
                // closes the list before WHERE, so it must stay last.
                cmd = new SqlCommand( "UPDATE grupos SET "+
                                      " todos_filial = @p_todos_filial , "+
                                      " todos_corretor = @p_todos_corretor , "+
                                      " todos_grupo_produtor = @p_todos_grupo_produtor , "+
                                      " pagto_tipo_prod                 = @p_pagto_tipo_prod , " +
                                      " comissao_corretor               = @p_comissao_corretor , " +
                                      " todos_grupo_ramo                = @p_todos_grupo_ramo , " +
                                      " acessa_cliente_filial           = @p_acessa_cliente_filial , " +
                                      " critica_dias_vig_apol           = @p_critica_dias_vig_apol , " +
                                      " pode_exportar_dados             = @p_pode_exportar_dados , " +
                                      " altera_comiss_corr_dt_efetiva   = @p_altera_comiss_corr_dt_efetiva , ");
                cmd.Parameters.Clear();
                try
                {
                    cmd.Parameters.AddWithValue("@p_todos_filial", todos_filial ?? "");
                    cmd.Parameters.AddWithValue("@p_todos_corretor", todos_corretor ?? "");
                    cmd.Parameters.AddWithValue("@p_todos_grupo_produtor", todos_grupo_produtor ?? "");
                    cmd.Parameters.AddWithValue("@p_pagto_tipo_prod", pagto_tipo_prod ?? "");
                    cmd.Parameters.AddWithValue("@p_comissao_corretor", comissao_corretor ?? "");
                    cmd.Parameters.AddWithValue("@p_todos_grupo_ramo", todos_grupo_ramo ?? "");
                    cmd.Parameters.AddWithValue("@p_acessa_cliente_filial", acessa_cliente_filial ?? "");
                    cmd.Parameters.AddWithValue("@p_critica_dias_vig_apol", critica_dias_vig_apol ?? "");
                    cmd.Parameters.AddWithValue("@p_pode_exportar_dados", pode_exportar_dados ?? "");
                    cmd.Parameters.AddWithValue("@p_altera_comiss_corr_dt_efetiva", altera_comiss_corr_dt_efetiva ?? "");
                    cmd.Parameters.AddWithValue("@p_altera_comiss_prod_dt_efetiva", altera_comiss_prod_dt_efetiva ?? "");

                    if (!filial.Equals(""))
                    {
                        cmd.CommandText = cmd.CommandText + " filial = "+Constantes.CWB.strPARAM_WB_GRUPOS_FILIAL+" , ";
                        cmd.Parameters.Add(Constantes.CWB.paramWB_GRUPOS_FILIAL).Value = filial;
                    }
                    else
                    {
                        cmd.CommandText = cmd.CommandText + " filial = null , ";
                    }

                    if (!corretor.Equals(""))
                    {
                        cmd.CommandText = cmd.CommandText + " corretor = " + Constantes.CWB.strPARAM_WB_GRUPOS_CORRETOR + " , ";
                        cmd.Parameters.Add(Constantes.CWB.paramWB_GRUPOS_CORRETOR).Value = corretor;
                    }
                    else
                    {
                        cmd.CommandText = cmd.CommandText + " corretor = null , ";
                    }
                    if (!todos_grupo_produtor.Equals("S") && !grupo_produtor.Equals(""))
                    {
                        cmd.CommandText = cmd.CommandText + " grupo_produtor = " + Constantes.CWB.strPARAM_WB_GRUPOS_GRUPO_PRODUTOR + " , ";
                        cmd.Parameters.Add(Constantes.CWB.paramWB_GRUPOS_GRUPO_PRODUTOR).Value = grupo_produtor;
                    }
                    else
                    {
                        cmd.CommandText = cmd.CommandText + " grupo_produtor = null , ";
                    }
                    //gruporamo
                    if (!todos_grupo_ramo.Equals("S") && !grupo_ramo.Equals(""))
                    {
                        cmd.CommandText = cmd.CommandText + " grupo_ramo = " + Constantes.CWB.strPARAM_WB_GRUPOS_GRUPO_RAMO + " , ";
                        cmd.Parameters.Add(Constantes.CWB.paramWB_GRUPOS_GRUPO_RAMO).Value = grupo_ramo;
                    }
                    else 
                    {
                        cmd.CommandText = cmd.CommandText + " grupo_ramo = null , ";
                    }


                    cmd.CommandText += " altera_comiss_prod_dt_efetiva   = @p_altera_comiss_prod_dt_efetiva  WHERE grupo = " + Constantes.CWB.strPARAM_WB_GRUPOS_GRUPO;
                    // The command was built without a connection, so it is attached here, just
                    // before it runs, together with the caller's transaction when one is given.
                    cmd.Connection = con;
                    if (transacao != null)
                    {
                        cmd.Transaction = transacao;
                    }
                    cmd.Parameters.Add(Constantes.CWB.paramWB_GRUPOS_GRUPO).Value = grupo;
                    cmd.ExecuteNonQuery();
                }
                finally
                {
                    cmd.Parameters.Clear();
                }
                return true;
            }
            finally
            {
                if (conexao == null && con.State == ConnectionState.Open)
                {
                    con.Close();
                }
            }
        }
        catch
        {
            throw new Exception();
        }
        finally
        {
            if (conexao == null)
            {
                con.Dispose();
            }
        }
    }
    #endregion
}
