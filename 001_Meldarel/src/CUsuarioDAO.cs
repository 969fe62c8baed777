/*
 * Reads and updates application users for an ASP.NET site: the `usuarios` table (with `grupos`)
 * and the ASP.NET membership tables `aspnet_Users`, `aspnet_Roles`, `aspnet_UsersInRoles` and
 * `aspnet_Membership`. It also keeps a three-deep password history, decides password expiry,
 * checks page, weekday and time-of-day access, writes client markers into the session, and feeds a
 * user grid and spreadsheet export. Some methods go through the base-class connection
 * (`AbrirBanco`, `Conexao`, `FecharBanco`) and the shared `cmd`, `reader` and `transacao` fields.
 * Others open their own `SqlConnection` from `Application["CS"]`. Several lookups leave their
 * result in a field that a later call reads, such as `_codigoCliente` for the parameterless
 * `ehTipoCliente`. `getUsuarios` expects the logged-in user's instance to already be stored in the
 * session.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text.RegularExpressions;
using System.Net.Mail;

using Meldarel.Lib.Constantes;
using Meldarel.Lib;
using Meldarel.Lib.Relatorios;
using Meldarel.Lib.Classes;

[Serializable]
public class CUsuarioDAO : CDAO, IRelatorioPlanilhaContexto, ICadastro
{

    /// <summary>
    /// The class is `[Serializable]` and an instance lives in the session, so the ADO.NET fields
    /// are excluded from serialization. A deserialized instance starts with these fields null,
    /// because field initializers do not run then.
    /// </summary>
    [NonSerialized]
    SqlDataReader reader;

    [NonSerialized]
    SqlTransaction transacao = null;
    
    [NonSerialized]
    SqlCommand cmd = new SqlCommand();

    /// <summary>
    /// Holds the last value found by `retornaRoleIdGrupo`. It survives between calls and is
    /// returned unchanged when a lookup fails.
    /// </summary>
    string _roleId;

    /// <summary>
    /// Filled by `getSenhaUsuarioWinbonus` with the stored column value before it goes through
    /// `cTelveTro.Cript`.
    /// </summary>
    string senha;
    /// <summary>
    /// These flags are the return values of the `verifica...` methods. When a query fails or finds
    /// no row, some methods return the earlier value of the field instead of recomputing it.
    /// </summary>
    bool _senha_expirada;
    bool _email_cadastrado;
    string _tipo_acesso;
    bool _usuario_existe;

    /// <summary>
    /// Set by both `getUsuario` and `getGrupoByUsuarioNome` from the `grupo` column.
    /// </summary>
    int codigoGrupo;

    /// <summary>
    /// -1 means "not linked to a client" or "not linked to a client group". `getUsuario` and the
    /// `ehTipo...(string)` overloads replace it with the column value, and the parameterless
    /// overloads test it.
    /// </summary>
    int _codigoCliente = -1;
    int _codigoGrupoCliente = -1;

    /// <summary>
    /// Only `getGrupoByUsuarioNome` or the `Grupo` setter fill this. `getUsuario` stores
    /// `codigoGrupo` and `_grupoDescricao` but leaves this object as it was, and `getUsuarios`
    /// reads `Grupo.Grupo` from the session instance.
    /// </summary>
    CGrupo _grupo;

    string _nome;
    string _nome_completo;
    string _situacao;
    string _e_mail;

    string _grupoDescricao;

    /// <summary>
    /// Loaded through `getDados` by `getUsuario`, and only when the matching column is not NULL.
    /// Otherwise they stay null.
    /// </summary>
    CCliente _cliente;
    CGrupoCliente _grupoCliente;

    public string Nome
    {
        get { return _nome; }
        set { _nome = value; }
    }

    public string Nome_completo
    {
        get { return _nome_completo; }
        set { _nome_completo = value; }
    }

    public string Situacao
    {
        get { return _situacao; }
        set { _situacao = value; }
    }

    public string E_mail
    {
        get { return _e_mail; }
        set { _e_mail = value; }
    }

    public CGrupo Grupo
    {
        get { return _grupo; }
        set { _grupo = value; }
    }

    public string GrupoDescricao
    {
        get { return _grupoDescricao; }
        set { _grupoDescricao = value; }
    }

    public CCliente Cliente
    {
        get { return _cliente; }
        set { _cliente = value; }
    }

    /// <summary>
    /// Carrega os dados do usuário a partir do seu login.
    /// </summary>
    /// <param name="argNomeUsuario">Login do usuário</param>
    /// <returns>true se o usuário foi encontrado</returns>
    public Boolean getUsuario(String argNomeUsuario)
    {
        String sql = "";
        
        // `AbrirBanco` runs before the `try`, so a failure there reaches the caller without the
        // wrapper message and without `FecharBanco`.
        AbrirBanco();

        try
        {
            sql = "select nome, nome_completo, situacao, e_mail, g.grupo, g.descricao, cliente, grupo_cliente from usuarios  u inner join grupos g on u.grupo = g.grupo ";
            // The login is bound as a parameter exactly as passed, without the upper-casing that
            // the later `usuarios` lookups apply.
            sql = sql + "WHERE nome = " + CWB.strPARAM_WB_USUARIOS_NOME;

            // The `using` assigns the shared `cmd` field, so after this block the field still
            // refers to a disposed command.
            using (cmd = new SqlCommand(sql, Conexao()))
            {
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = argNomeUsuario;
                reader = cmd.ExecuteReader();

                try
                {
                    // Only the first row is used. Every field below is overwritten, so values from
                    // an earlier call on the same instance are replaced.
                    if (reader.Read())
                    {
                        _nome = reader["nome"].ToString();
                        _nome_completo = reader["nome_completo"].ToString();
                        codigoGrupo = Convert.ToInt32(reader["grupo"]);
                        _grupoDescricao = reader["descricao"].ToString();
                        _situacao = reader["situacao"].ToString();
                        _e_mail = reader["e_mail"].ToString();

                        // A NULL `cliente` leaves `_codigoCliente` at its previous value (-1 on a
                        // fresh instance), which is what `ehTipoCliente()` later tests.
                        if (reader["cliente"] != DBNull.Value)
                        {
                            _codigoCliente = Convert.ToInt32(reader["cliente"]);
                            _cliente = new CCliente();
                            _cliente.getDados(_codigoCliente);
                        }

                        if (reader["grupo_cliente"] != DBNull.Value)
                        {
                            _codigoGrupoCliente = Convert.ToInt32(reader["grupo_cliente"]);
                            _grupoCliente = new CGrupoCliente();
                            _grupoCliente.getDados(_codigoGrupoCliente);
                        }
                    }
                    else
                    {
                        // Returning from inside the `try` still runs both `finally` blocks, which
                        // close the reader and call `FecharBanco`.
                        return false;
                    }
                }
                finally
                {
                    reader.Close();
                    reader.Dispose();
                }
            }

            return true;
        }
        catch (Exception ex)
        {
            // Any failure, including one raised inside `CCliente`/`CGrupoCliente.getDados`, is
            // rethrown as a plain `Exception` that carries only `ex.Message` and the quoted login.
            throw new Exception("Não foi possível consultar o usuário " + cTelveTro.QuotedStr(argNomeUsuario) + ". Erro: " + ex.Message);
        }
        finally
        {
            FecharBanco();
        }
    }

    /// <summary>
    /// Retorna os usuários cadastrados.
    /// </summary>
    /// <param name="argFiltroWhere">Ex: where codigo = '1'</param>
    public DataTable getUsuarios(String argFiltroWhere = "", List<Object> argParametros = null)
    {
        String sql = "";
        // The column names are fixed and match the `DataField` values used in `montaGrid`. The
        // `situacao` and `descricao` text is copied as stored.
        DataTable dtt = new DataTable();
        dtt.Columns.Add("nome");
        dtt.Columns.Add("nome_completo");
        dtt.Columns.Add("descricao");
        dtt.Columns.Add("situacao");

        AbrirBanco();

        try
        {
            sql = "select nome, nome_completo, situacao, g.descricao from usuarios  u inner join grupos g on u.grupo = g.grupo ";

            // The filter text is appended verbatim after the join, so it must be empty or start
            // with a `where` clause. Values should be passed through `argParametros`.
            sql += argFiltroWhere;

            // Se não é MELDAREL.
            if ((HttpContext.Current.Session[CWB.SESSION_KEY_USUARIO] as CUsuarioDAO).Grupo.Grupo != CWB.CODIGO_GRUPO_MELDAREL)
            {
                // Example: a filter of "where situacao = @s" already contains WHERE, so the query
                // becomes "... where situacao = @s and u.grupo <> 0". An empty filter gets " where
                // u.grupo <> 0". The base query text itself never contains WHERE, so the test only
                // detects the caller's filter.
                if (!sql.ToUpper().Contains("WHERE"))
                    sql += " where ";
                else
                    sql += " and ";

                // Não mostrar os usuários do MELDAREL.
                sql += " u.grupo <> 0 ";
            }

            using (cmd = new SqlCommand(sql, Conexao()))
            {
                try
                {
                    cmd.Parameters.Clear();

                    if (argParametros != null)
                    {
                        // Each element is cast to `SqlParameter`. Any other type throws here and
                        // surfaces as the wrapped error at the `catch` below.
                        foreach (SqlParameter paramAtual in argParametros)
                        {
                            cmd.Parameters.Add(paramAtual);
                        }
                    }

                    reader = cmd.ExecuteReader();

                }
                finally
                {
                    // The parameters are removed right after execution so that the caller's
                    // `SqlParameter` objects are free to be added to another command. ADO.NET
                    // refuses a parameter that still belongs to another collection.
                    cmd.Parameters.Clear();
                }

                // The rows are read after the parameters were removed. This works because the
                // reader was already produced by the executed command.
                using (reader)
                {
                    while (reader.Read())
                    {
                        dtt.Rows.Add(reader["nome"].ToString(), reader["nome_completo"].ToString(), reader["descricao"].ToString(), reader["situacao"].ToString());
                    }
                }
            }

            return dtt;

        }
        catch (Exception ex)
        {
            // Only the message of the original error is kept, for example when the session holds
            // no user or that user's `Grupo` is null.
            throw new Exception("Não foi possível consultar os usuários. Erro: " + ex.Message);
        }
        finally
        {
            FecharBanco();
            dtt.Dispose();
        }
    }

    /// <summary>
    /// Retorna o código do grupo do usuário a partir do seu login.
    /// </summary>
    /// <param name="nome">O nome do usuário que está logado</param>
    public int getGrupoByUsuarioNome(string nome)
    {
        try
        {
            // Proteção SQL Injection.
            nome = cTelveTro.protegerSqlInjection(nome, "");

            AbrirBanco();

            try
            {
                // Unlike the other lookups, the name is neither upper-cased nor otherwise
                // transformed here, apart from the `protegerSqlInjection` call above.
                cmd = new SqlCommand("select grupo from usuarios where nome = " + CWB.strPARAM_WB_USUARIOS_NOME, Conexao());
                cmd.Parameters.Clear();
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = nome;
                
                // With `CloseConnection`, closing `read` in the `finally` also closes the
                // connection, before `FecharBanco` runs.
                SqlDataReader read = cmd.ExecuteReader(CommandBehavior.CloseConnection);

                try
                {
                    if (read.Read())
                    {
                        codigoGrupo = Convert.ToInt32(read["grupo"]);
                        CGrupo CGrupo = new CGrupo();
                        // Besides returning the code, the method replaces the cached `_grupo` with
                        // the object that `CGrupo.getGrupoByGrupoCodigo` returns.
                        _grupo = CGrupo.getGrupoByGrupoCodigo(codigoGrupo);
                        return codigoGrupo;
                    }
                    else
                    {
                        // This is thrown inside the outer `try`, so the caller receives it
                        // wrapped: "...login do usuário. Erro: Não existe usuário com o login X."
                        throw new Exception("Não existe usuário com o login " + nome + ".");
                    }
                }
                finally
                {
                    cmd.Parameters.Clear();
                    read.Close();
                }
            }
            finally
            {
                FecharBanco();
            }
        }
        catch (Exception ex)
        {
            throw new Exception("Não foi possível consultar as informações do grupo a partir do login do usuário. Erro: " + ex.Message);
        }
    }

    public ArrayList PreencherDropDownListUsuario()
    {
        ArrayList tabela = new ArrayList();

        try
        {
            AbrirBanco();
            // This local `cmd` shadows the field, so the shared command is left untouched.
            SqlCommand cmd = new SqlCommand("select distinct UserName from aspnet_Users ", Conexao());         
            SqlDataReader read = cmd.ExecuteReader();

            // If any error occurs, the empty `catch` means the caller gets whatever names were
            // read before the failure, possibly an empty list.
            while (read.Read())
            {
                tabela.Add(read.GetString(0));
            }
        }
        catch { }
        finally
        {
            // The state check avoids calling `FecharBanco` when `AbrirBanco` itself failed.
            if (Conexao().State == System.Data.ConnectionState.Open)
            {
                FecharBanco();
            }
        }

        return tabela;
    }

    public DataTable getDataTableDropDownListRegras()
    {
        // Não retornar o grupo "0" que pertence a MELDAREL.

        DataTable tabela = new DataTable();

        try
        {
            AbrirBanco();

            tabela.Columns.Add("RoleName");
            tabela.Columns.Add("grupo");

            // The `grupo` column links each membership role to an application group. Both values
            // are returned as text for binding to a drop-down.
            SqlCommand cmd = new SqlCommand("select RoleName, grupo from aspnet_Roles where grupo <> 0", Conexao());
            SqlDataReader read = cmd.ExecuteReader();

            while (read.Read())
            {
                tabela.Rows.Add(read["RoleName"].ToString(), read["grupo"].ToString());
            }

            read.Close();
        }

        catch { }
        finally
        {
            if (Conexao().State == System.Data.ConnectionState.Open)
            {
                FecharBanco();
            }
        }

        return tabela;
    }

    public ArrayList PreencherDropDownListRegras()
    {
        ArrayList tabela = new ArrayList();

        try
        {
            AbrirBanco();
            // This list includes every role, so the group-0 role excluded by
            // `getDataTableDropDownListRegras` appears here too.
            SqlCommand cmd = new SqlCommand("select RoleName from aspnet_Roles", Conexao());
            SqlDataReader read = cmd.ExecuteReader();

            while (read.Read())
            {
                tabela.Add(read.GetString(0));
            }
        }
        catch { }
        finally
        {
            if (Conexao().State == System.Data.ConnectionState.Open)
            {
                FecharBanco();
            }
        }
        return tabela;
    }

    public void ExcluirUsuario(String usuario)
    {
        usuario = cTelveTro.protegerSqlInjection(usuario, "");

        try
        {
            AbrirBanco();
            // One `Serializable` transaction covers all four deletes, so a failure at any step
            // undoes the earlier ones.
            transacao = Conexao().BeginTransaction(IsolationLevel.Serializable);
            // The order matters. Role links and membership rows find `UserId` through a subquery
            // on `aspnet_Users`, so they must be deleted before the `aspnet_Users` row itself.
            SqlCommand cmd = new SqlCommand("delete from aspnet_UsersInRoles where UserId in (select UserId from aspnet_Users where Username=" + CWB.strPARAM_WB_ASPNET_USERS_USERNAME + ")", Conexao());
            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_ASPNET_USERS_USERNAME).Value = usuario;

            try
            {
                // The transaction is set once. The same command object is then reused for every
                // later statement by changing only `CommandText` and the parameter, so all of them
                // run inside it.
                cmd.Transaction = transacao;
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Parameters.Clear();
            }

            cmd.CommandText = "delete from aspnet_MemberShip where UserId in (select UserId from aspnet_Users where Username=" + CWB.strPARAM_WB_ASPNET_USERS_USERNAME + ")";
            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_ASPNET_USERS_USERNAME).Value = usuario;

            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Parameters.Clear();
            }

            cmd.CommandText = "delete from aspnet_Users where Username=" + CWB.strPARAM_WB_ASPNET_USERS_USERNAME + " ";
            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_ASPNET_USERS_USERNAME).Value = usuario;

            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Parameters.Clear();
            }

            // The membership tables are matched with the name as given. The application's own
            // `usuarios` row is matched by the upper-cased name, which is how the other `usuarios`
            // lookups in this class bind it.
            cmd.CommandText = "delete from usuarios where nome = " + CWB.strPARAM_WB_ASPNET_USERS_USERNAME + " ";
            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_ASPNET_USERS_USERNAME).Value = usuario.ToUpper();

            try
            {
                cmd.ExecuteNonQuery();
            }
            finally
            {
                cmd.Parameters.Clear();
            }
                        
            transacao.Commit();
        }
        catch
        {
            if (transacao != null)
            {
                // After the rollback, the original exception is rethrown unchanged.
                transacao.Rollback();
            }
            throw;
        }
        finally
        {
            if (Conexao().State == System.Data.ConnectionState.Open)
            {
                FecharBanco();
            }
            transacao = null;
        }
    }

    public string retornaRoleIdGrupo(string nome_grupo)
    {
        AtribuiConexao();

        try
        {
            AbrirBanco();
            cmd.CommandText = "Select RoleId from aspnet_Roles where RoleName = @RoleName";
            cmd.Parameters.Clear();
            cmd.Parameters.AddWithValue("@RoleName", nome_grupo);
            reader = cmd.ExecuteReader();
            reader.Read();
            _roleId = reader["RoleId"].ToString();
            reader.Close();
        }
        catch { }
        finally
        {
            if (Conexao().State == System.Data.ConnectionState.Open)
            {
                FecharBanco();
            }
        }

        return _roleId;
    }

    public void AtribuiConexao()
    {
        cmd.Connection = Conexao();
    }

    public void setSenhaUsuarioWinbonus(string senha, string usuario, bool altera_dt_senha = true)
    {
        #region Sql Injection

        usuario = cTelveTro.protegerSqlInjection(usuario, "");
        senha = cTelveTro.protegerSqlInjection(senha, ""); 

        #endregion

        // `tmp_sql` collects the SET fragments that follow `senha = ...`. It is prefixed with the
        // `update` head once the new value is known.
        string tmp_sql = "";
        string tmp_penultima = null;
        string tmp_antepenultima = null;

        try
        {
            AbrirBanco();
            SqlCommand cmd = new SqlCommand("select senha, penultima, antepenultima from usuarios where nome = " + CWB.strPARAM_WB_USUARIOS_NOME, Conexao());
            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = usuario.ToUpper();
            
            try
            {
                SqlDataReader tmp_pegaSenha = cmd.ExecuteReader();

                // An unknown user skips all history handling. The `update` below still runs and
                // simply matches no row.
                if (tmp_pegaSenha.HasRows)
                {
                    tmp_pegaSenha.Read();
                    // A null `senha` means clearing the password. The repeat check is skipped, but
                    // the history still shifts before `senha` is set to NULL.
                    if (senha != null)
                    {
                        // Example: stored A/B/C for senha/penultima/antepenultima and a new value
                        // whose `Cript` result is N. If N matches none of A, B or C, the update
                        // writes senha = N, penultima = A and antepenultima = B, and C is dropped.
                        // If N equals any of A, B or C, the rejection below is thrown.
                        if (cTelveTro.Cript(senha, true, 100) != tmp_pegaSenha["senha"].ToString() && cTelveTro.Cript(senha, true, 100) != tmp_pegaSenha["penultima"].ToString() && cTelveTro.Cript(senha, true, 100) != tmp_pegaSenha["antepenultima"].ToString())
                        {
                            // Apenas pegar a senha pura se exisir algum valor nesta coluna, pois se a senha for nula, sempre vai passar por aqui e substituir com uma senha nula o penultima ou antepenultima.                   
                            if (tmp_pegaSenha["senha"].ToString() != null && tmp_pegaSenha["senha"].ToString() != "")
                            {
                                tmp_sql = tmp_sql + ", penultima = @penultima";
                                tmp_penultima = tmp_pegaSenha["senha"].ToString();

                                // An empty `penultima` leaves `antepenultima` untouched. In that
                                // case only the current password moves down one slot.
                                if (tmp_pegaSenha["penultima"].ToString() != null && tmp_pegaSenha["penultima"].ToString() != "")
                                {
                                    tmp_sql = tmp_sql + ", antepenultima = @antepenultima";
                                    tmp_antepenultima = tmp_pegaSenha["penultima"].ToString();
                                }
                            }
                        }
                        else
                        {
                            // This is thrown before any transaction exists, so the `catch` finds
                            // `transacao` null and only rethrows.
                            throw new Exception("Entre com uma Senha Nova diferente das três últimas senhas.");
                        }
                    }
                    else if (tmp_pegaSenha["senha"].ToString() != null && tmp_pegaSenha["senha"].ToString() != "")
                    {
                        tmp_sql = tmp_sql + ", penultima = @penultima";
                        tmp_penultima = tmp_pegaSenha["senha"].ToString();

                        if (tmp_pegaSenha["penultima"].ToString() != null && tmp_pegaSenha["penultima"].ToString() != "")
                        {
                            tmp_sql = tmp_sql + ", antepenultima = @antepenultima";
                            tmp_antepenultima = tmp_pegaSenha["penultima"].ToString();
                        }
                    }
                }
                // The reader must be closed before the `update` runs on the same connection,
                // because the connection cannot execute another command while a reader is open on
                // it.
                tmp_pegaSenha.Close();
            }
            finally
            {
                cmd.Parameters.Clear();
            }

            // The transaction starts only after the read. The command must be enlisted because
            // ADO.NET rejects a command that runs on a connection with a pending local transaction
            // unless its `Transaction` is set.
            transacao = Conexao().BeginTransaction(IsolationLevel.Serializable);
            cmd.Transaction = transacao;

            // Passing `false` keeps `data_alt_senha` as it was, so `verificaSenhaExpirou` keeps
            // counting from the previous change.
            if (altera_dt_senha)
            {
                tmp_sql += ", data_alt_senha = getDate()";
            }

            // Example of the final text: "update usuarios set senha = <param> , penultima =
            // @penultima, antepenultima = @antepenultima, data_alt_senha = getDate() where nome =
            // <param>".
            tmp_sql = tmp_sql + " where nome = " + CWB.strPARAM_WB_USUARIOS_NOME + " ";
            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = usuario.ToUpper();

            if (tmp_penultima != null)
                cmd.Parameters.AddWithValue("@penultima", tmp_penultima);

            if (tmp_antepenultima != null)
                cmd.Parameters.AddWithValue("@antepenultima", tmp_antepenultima);
         
            if (senha != null)
            {
                tmp_sql = "update usuarios set senha = " + CWB.strPARAM_WB_USUARIOS_SENHA + " " + tmp_sql;
                // The stored value is the same `cTelveTro.Cript(senha, true, 100)` result that was
                // compared against the history above.
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_SENHA).Value = cTelveTro.Cript(senha, true, 100);
            }
            else
            {
                tmp_sql = "update usuarios set senha = null " + tmp_sql;
            }
                                                            
            try
            {
                cmd.CommandText = tmp_sql;
                cmd.ExecuteNonQuery();
                transacao.Commit();
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }
        catch (Exception ex)
        {
            if (transacao != null)
            {
                transacao.Rollback();
            }

            // Repassar a mensagem de senha repetida.
            if (ex.Message == "Entre com uma Senha Nova diferente das três últimas senhas.")
            {
                throw new Exception(ex.Message);
            }

            // Any other error is rethrown with its original stack. The repeated-password case
            // above is replaced by a new `Exception` with the same text.
            throw;
        }
        finally
        {
            if (Conexao().State == System.Data.ConnectionState.Open)
            {
                FecharBanco();
            }
            transacao = null;
        }
    }

    public string getSenhaUsuarioWinbonus(string usuario)
    {
        #region Sql Injection

        usuario = cTelveTro.protegerSqlInjection(usuario, "");

        #endregion

        // This method uses its own connection from `Application["CS"]`, so it does not depend on
        // `AbrirBanco`. It still assigns the shared `cmd` field and then disposes it.
        SqlConnection con = new SqlConnection(System.Web.HttpContext.Current.Application["CS"].ToString());
        
        try
        {            
            con.Open();                                  
            
            cmd = new SqlCommand("select senha from usuarios where nome = " + CWB.strPARAM_WB_USUARIOS_NOME, con);

            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = usuario.ToUpper();
            
            try
            {
                SqlDataReader read = cmd.ExecuteReader();

                try
                {

                    // The result of `Read` is not checked. For an unknown user, reading `senha`
                    // throws, and the `catch` returns null.
                    read.Read();
                    senha = read["senha"].ToString();
                }
                finally
                {
                    read.Close();
                    read.Dispose();
                }
            }
            finally
            {
                cmd.Parameters.Clear();
                cmd.Dispose();
            }
        }
        catch
        {
            // Returning from the `catch` still runs the `finally`, which closes and disposes the
            // connection.
            return null;
        }
        finally
        {
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Dispose();
        }
                
        // The column value goes through `cTelveTro.Cript` with `false`. A NULL column arrives here
        // as an empty string.
        return cTelveTro.Cript(senha, false, 100);
    }

    public string getSenhaUsuarioMembership(string usuario)
    {
        // The user must exist in the membership store. Otherwise `membership` is null.
        MembershipUser membership = Membership.GetUser(usuario);
        return membership.GetPassword(); // o método GetPassword testa se a configuração permite retornar a senha pura(funciona somente se MembershipPasswordFormat for igual a Clear). Clear = texto plano
    }

    public bool verificaUsuarioAtivo(string usuario)
    {
        #region Sql Injection

        usuario = cTelveTro.protegerSqlInjection(usuario, "");

        #endregion

        SqlConnection con = new SqlConnection(System.Web.HttpContext.Current.Application["CS"].ToString());
        // The result defaults to false, so an unknown user or any swallowed error reports the user
        // as inactive.
        bool _ativo = false;

        try
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("select situacao from usuarios where nome = " + CWB.strPARAM_WB_USUARIOS_NOME, con);
            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = usuario.ToUpper();
            
            try
            {
                SqlDataReader read = cmd.ExecuteReader();

                if (read.HasRows)
                {
                    read.Read();

                    // Only "A" counts as active; `desativaUsuario` writes "I". A NULL `situacao`
                    // fails the string cast, and that error is swallowed, giving false.
                    if ((string)read["situacao"] == "A")
                        _ativo = true;
                    else
                        _ativo = false;
                }
                read.Close();
                read.Dispose();
            }
            finally
            {
                cmd.Parameters.Clear();
                cmd.Dispose();
            }
        }
        catch { }
        finally
        {
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Dispose();
        }

        return _ativo;
    }

    public bool ehTipoCliente(string usuario)
    {
        usuario = cTelveTro.protegerSqlInjection(usuario, "");

        SqlConnection con = new SqlConnection(System.Web.HttpContext.Current.Application["CS"].ToString());
        try
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("select cliente from usuarios where nome = " + CWB.strPARAM_WB_USUARIOS_NOME, con);
            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = usuario.ToUpper();
            
            try
            {
                SqlDataReader read = cmd.ExecuteReader();
                try
                {
                    if (read.Read())
                    {
                        // `_codigoCliente` is cached for the parameterless overload, but only when
                        // the column has a value. Otherwise it keeps its previous value.
                        if (read["cliente"] != DBNull.Value && read["cliente"].ToString() != "")
                            _codigoCliente = Convert.ToInt32(read["cliente"]);

                        return (read["cliente"] != DBNull.Value && read["cliente"].ToString() != "");
                    }
                    else
                    {
                        return false;
                    }
                }
                finally
                {
                    read.Close();
                }
            }
            finally
            {
                cmd.Parameters.Clear();
            }
        }
        catch { }
        finally
        {
            if(con.State == System.Data.ConnectionState.Open )
            {
                con.Close();
            }
            con.Dispose();
        }

        // This line is reached only when an exception was swallowed, so a failed query reports the
        // user as a client.
        return true;
    }

    public bool ehTipoCliente()
    {
        // The answer depends only on the cached code, so `getUsuario` or `ehTipoCliente(string)`
        // must have found a client first. Otherwise the value is -1 and the result is false.
        return (_codigoCliente != -1 && _codigoCliente.ToString() != "");
    }

    public bool ehTipoGrupoCliente(string usuario)
    {
        usuario = cTelveTro.protegerSqlInjection(usuario, "");

        SqlConnection con = new SqlConnection(System.Web.HttpContext.Current.Application["CS"].ToString());

        try
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("select grupo_cliente from usuarios where nome = " + CWB.strPARAM_WB_USUARIOS_NOME, con);
            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = usuario.ToUpper();
            
            try
            {
                SqlDataReader read = cmd.ExecuteReader();
                try
                {
                    if (read.Read())
                    {
                        // A NULL `grupo_cliente` becomes an empty string through `ToString`, so it
                        // yields false and leaves `_codigoGrupoCliente` unchanged.
                        if (read["grupo_cliente"].ToString() != null && read["grupo_cliente"].ToString() != "")
                            _codigoGrupoCliente = Convert.ToInt32(read["grupo_cliente"]);

                        return (read["grupo_cliente"].ToString() != null && read["grupo_cliente"].ToString() != "");
                    }
                    else
                    {
                        return false;
                    }
                }
                finally
                {
                    read.Close();
                }
            }
            finally
            {
                cmd.Parameters.Clear();
            }

        }
        catch { }
        finally
        {
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Dispose();
        }

        // As in `ehTipoCliente(string)`, only a swallowed exception reaches this line, and it
        // returns true.
        return true;
    }

    public bool ehTipoGrupoCliente()
    {
        // This reads the code cached by `getUsuario` or `ehTipoGrupoCliente(string)`. It stays
        // false while that code is -1.
        return (_codigoGrupoCliente != -1 && _codigoGrupoCliente.ToString() != "");
    }

    public void desativaUsuario(string usuario)
    {
        SqlConnection con = new SqlConnection(System.Web.HttpContext.Current.Application["CS"].ToString());

        try
        {
            #region Sql Injection

            usuario = cTelveTro.protegerSqlInjection(usuario, "");

            #endregion

            con.Open();
            // Setting `situacao` to "I" makes `verificaUsuarioAtivo` return false for this user
            // from then on.
            using (SqlCommand cmd = new SqlCommand("update usuarios set situacao = 'I' where nome = " + CWB.strPARAM_WB_USUARIOS_NOME + " ", con))
            {
                cmd.Parameters.Clear();
                cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = usuario.ToUpper();
                // The transaction is begun on this method's own connection and covers the single
                // `update`. Any failure rolls it back and is rethrown.
                transacao = con.BeginTransaction(IsolationLevel.Serializable);
                cmd.Transaction = transacao;
                cmd.ExecuteNonQuery();
                transacao.Commit();
                cmd.Parameters.Clear();
            }
        }
        catch
        {
            if (transacao != null)
            {
                transacao.Rollback();
            }
            throw;
        }
        finally
        {
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }

            transacao = null;
        }
    }

    public bool verificaSenhaExpirou(string usuario, bool ehCloudMELDAREL)
    {
        usuario = cTelveTro.protegerSqlInjection(usuario, "");

        SqlConnection con = new SqlConnection(System.Web.HttpContext.Current.Application["CS"].ToString());
        // The flag starts as true, so an unknown user or any swallowed error, such as a NULL date,
        // reports the password as expired.
        _senha_expirada = true;

        try
        {
            con.Open();

            // selecionar o período de vencimento da senha que ta na tabela usuarios
            SqlCommand cmd = new SqlCommand("select dias_renovar_senha, data_alt_senha, grupo from usuarios where nome = " + CWB.strPARAM_WB_USUARIOS_NOME, con);
            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = usuario.ToUpper();
            
            try
            {
                SqlDataReader read = cmd.ExecuteReader();

                if (read.HasRows)
                {
                    read.Read();

                    // Para Usuários de MELDAREL, mantém login sempre válido.
                    if (int.Parse(read["grupo"].ToString()) == CWB.CODIGO_GRUPO_MELDAREL)
                    {
                        _senha_expirada = false;
                    }
                    else if (ehCloudMELDAREL)
                    {
                        // For the cloud case the limit is a fixed 90 days, and
                        // `dias_renovar_senha` is ignored. Both dates are cut to whole days
                        // through "yyyy-MM-dd". A change made exactly 90 days ago compares as
                        // equal (0) and counts as expired.
                        String dtNoventaDiasAtras = DateTime.Now.AddDays(-int.Parse("90")).ToString("yyyy-MM-dd");
                        String dtAltSenha = Convert.ToDateTime(read["data_alt_senha"].ToString()).ToString("yyyy-MM-dd");
                        
                        _senha_expirada = (DateTime.Parse(dtAltSenha).CompareTo(DateTime.Parse(dtNoventaDiasAtras)) <= 0);
                    }
                    else
                    {
                        String dtVencimentoSenha = DateTime.Now.AddDays(-int.Parse(read["dias_renovar_senha"].ToString())).ToString("yyyy-MM-dd");
                        String dtAltSenha = Convert.ToDateTime(read["data_alt_senha"].ToString()).ToString("yyyy-MM-dd");
                        
                        // Example: with `dias_renovar_senha` = 30, a change 30 days ago gives
                        // equal dates, so the password is expired. A change 29 days ago compares
                        // as 1, so it is not. A value of 0 or less never expires.
                        _senha_expirada = (int.Parse(read["dias_renovar_senha"].ToString()) > 0) && !(DateTime.Parse(dtAltSenha).CompareTo(DateTime.Parse(dtVencimentoSenha)) > 0);
                    }
                }

                read.Close();
                read.Dispose();
            }
            finally
            {
                cmd.Parameters.Clear();
                cmd.Dispose();
            }
        }
        catch { }
        finally
        {
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Dispose();
        }

        return _senha_expirada;
    }

    /// <summary>
    /// Verifica se a senha foi setada de acordo com os padrões aceitáveis.
    /// </summary>
    /// <param name="senha">Senha a ser testada</param>
    public bool verificaSenhaOK(string senha)
    {
        bool _ok = true;

        // The first lookahead allows 6 to 20 characters taken only from consonants, digits and
        // `!@#$%^*.,;`. The others each require a lowercase letter, an uppercase letter, a digit
        // and one of those symbols. Example: "bcD1!x" matches; "abcD1!" fails because the vowel
        // "a" is outside the allowed set. A null argument makes `IsMatch` throw.
        Regex rgx = new Regex(@"^(?=[b-df-hj-np-tv-zB-DF-HJ-NP-TV-Z0-9!@#$%^*.,;]{6,20}$)(?=.*[a-z])(?=.*[A-Z])(?=.*[0-9])(?=.*[!@#$%^*.,;]).*");

        if (!rgx.IsMatch(senha))
            _ok = false;

        return _ok;
    }

    public bool verificaEmailTaCadastrado(string usuario)
    {
        SqlConnection con = new SqlConnection(System.Web.HttpContext.Current.Application["CS"].ToString());

        try
        {
            con.Open();
            // The name is upper-cased and bound as a parameter, without the `protegerSqlInjection`
            // step used elsewhere.
            SqlCommand cmd = new SqlCommand("select e_mail from usuarios where nome = @nome", con);
            cmd.Parameters.AddWithValue("@nome", usuario.ToUpper());
            SqlDataReader read = cmd.ExecuteReader();

            if (read.HasRows)
            {
                read.Read();

                // A NULL column arrives as an empty string, so it counts as not registered.
                if (read["e_mail"].ToString() == "" || read["e_mail"].ToString() == null)
                {
                    _email_cadastrado = false;
                }
                else
                {
                    _email_cadastrado = true;
                }
            }
            read.Close();
        }
        catch { }
        finally
        {
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
        }

        // An unknown user or a swallowed error leaves the field unchanged, so the value from an
        // earlier call (false on a fresh instance) is returned.
        return _email_cadastrado;
    }

    public bool verificaUsuarioTemAcessoPagina(string pagina)
    {
        _tipo_acesso = null;
        SqlConnection con = new SqlConnection(System.Web.HttpContext.Current.Application["CS"].ToString());

        try
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("select tipo_acesso from acessos_grupos ag inner join arvore_menu am on ag.cod_menu = am.cod_menu where page_aspx = @pagina and grupo = (select grupo from usuarios where nome = @nome)", con);
            cmd.Parameters.AddWithValue("@pagina", pagina);
            // The group is taken from the logged-in user in `Session["unome"]`, not from this
            // instance. A missing key throws, the error is swallowed, and the result is false.
            cmd.Parameters.AddWithValue("@nome", System.Web.HttpContext.Current.Session["unome"].ToString());
            SqlDataReader read = cmd.ExecuteReader();

            if (read.HasRows)
            {
                read.Read();
                _tipo_acesso = read["tipo_acesso"].ToString();
            }
            read.Close();
        }
        catch { }
        finally
        {
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
        }

        // "N" signs the user out completely: it clears the authentication ticket, the role cookie
        // and the session, then redirects to the login page. "T" and "E" grant access. A missing
        // row or any other code denies access without a redirect.
        if (_tipo_acesso == "N")
        {
            FormsAuthentication.SignOut();
            Roles.DeleteCookie();
            HttpContext.Current.Session.Clear();
            FormsAuthentication.RedirectToLoginPage("Login.aspx");
            return false;
        }
        else if (_tipo_acesso == "T" || _tipo_acesso == "E")
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Verifica se o usuário atual pode acessar a página clientes.aspx. Se for um usuário cliente, não pode.
    /// </summary>
    public bool verificaTemAcessoPaginaClientes()
    {
        _tipo_acesso = null;
        SqlConnection con = new SqlConnection(System.Web.HttpContext.Current.Application["CS"].ToString());

        try
        {
            con.Open();
            // This has the same rule as `verificaUsuarioTemAcessoPagina` but with a fixed page. An
            // "N" here only returns false and does not sign the user out.
            SqlCommand cmd = new SqlCommand("select tipo_acesso from acessos_grupos ag inner join arvore_menu am on ag.cod_menu = am.cod_menu where page_aspx = 'clientes.aspx' and grupo = (select grupo from usuarios where nome = @nome)", con);
            cmd.Parameters.AddWithValue("@nome", System.Web.HttpContext.Current.Session["unome"].ToString());
            SqlDataReader read = cmd.ExecuteReader();

            if (read.HasRows)
            {
                read.Read();
                _tipo_acesso = read["tipo_acesso"].ToString();
            }
            read.Close();
        }
        catch { }
        finally
        {
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
        }

        if (_tipo_acesso != "T" && _tipo_acesso != "E")
        {
            return false;
        }

        return true;
    }

    public bool verificaUsuarioExiste(string usuario)
    {
        usuario = cTelveTro.protegerSqlInjection(usuario, "");

        SqlConnection con = new SqlConnection(System.Web.HttpContext.Current.Application["CS"].ToString());

        try
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("select nome from usuarios where nome = @nome", con);
            cmd.Parameters.AddWithValue("@nome", usuario.ToUpper());
            // Existence is decided by `HasRows` on the upper-cased name. A swallowed error returns
            // the field's previous value.
            SqlDataReader read = cmd.ExecuteReader();

            if (read.HasRows)
            {
                _usuario_existe = true;
            }
            else
            {
                _usuario_existe = false;
            }
            read.Close();
        }
        catch { }
        finally
        {
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
        }

        return _usuario_existe;
    }

    public void atribuiSessionTipoUsuario(string usuario)
    {
        // Each value is wrapped in a one-element `ArrayList` before it is stored in the session.
        ArrayList tmp_produtor = new ArrayList();
        ArrayList tmp_cliente = new ArrayList();
        ArrayList tmp_grupo_cliente = new ArrayList();

        #region Sql Injection

        usuario = cTelveTro.protegerSqlInjection(usuario, "");

        #endregion

        SqlConnection con = new SqlConnection(System.Web.HttpContext.Current.Application["CS"].ToString());

        try
        {
            con.Open();
            SqlCommand cmd = new SqlCommand("select produtor, cliente, grupo_cliente from usuarios where nome = " + CWB.strPARAM_WB_USUARIOS_NOME, con);
            cmd.Parameters.Clear();
            cmd.Parameters.Add(CWB.paramWB_USUARIOS_NOME).Value = usuario.ToUpper();
            try
            {
                SqlDataReader read = cmd.ExecuteReader();

                if (read.HasRows)
                {
                    read.Read();
                    // A session key is written only when its column has a value. Keys whose column
                    // is NULL keep whatever the session already held.
                    if (read["produtor"].ToString() != null && read["produtor"].ToString() != "")
                    {
                        tmp_produtor.Add(read["produtor"].ToString());
                        System.Web.HttpContext.Current.Session["QualProdutor"] = tmp_produtor;
                    }
                    if (read["cliente"].ToString() != null && read["cliente"].ToString() != "")
                    {
                        tmp_cliente.Add(read["cliente"].ToString());
                        System.Web.HttpContext.Current.Session["QualCliente"] = tmp_cliente;
                    }

                    if (read["grupo_cliente"].ToString() != null && read["grupo_cliente"].ToString() != "")
                    {
                        tmp_grupo_cliente.Add(read["grupo_cliente"].ToString());
                        System.Web.HttpContext.Current.Session["QualGrupoCliente"] = tmp_grupo_cliente;
                    }
                }
                read.Close();
            }
            finally
            {
                cmd.Parameters.Clear();
            }

        }
        catch { }
        finally
        {
            if (con.State == System.Data.ConnectionState.Open)
            {
                con.Close();
            }
            con.Dispose();
        }
    }

    public bool verificaHorarioDeAcesso_Usuario(String hora_inicial, String hora_fim, String dias_acesso)
    {
        // The comparison is ordinal on zero-padded "HH:mm" strings. Example: "08:30" against a
        // window of "08:00"–"18:00" falls inside, and both ends are inclusive.
        String horaAtual = DateTime.Now.ToString("HH:mm");

        // With empty bounds this test fails, because any time compares greater than "". Access is
        // then decided by the branch below.
        if (horaAtual.CompareTo(hora_inicial) > -1 && horaAtual.CompareTo(hora_fim) < 1 && checaDiasDaSemanaPermitido_Usuario(dias_acesso))
        {
            return true;
        }
        else
        {
            // Empty start and end mean no time limit, so only the weekday rule applies.
            if (hora_inicial == "" && hora_fim == "" && checaDiasDaSemanaPermitido_Usuario(dias_acesso))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    public bool checaDiasDaSemanaPermitido_Usuario(String dias_acesso)
    {
        DateTime datetime = DateTime.Now;

        // "T" or an empty value allows every day. "U" allows Monday through Friday. Any other code
        // denies access.
        if (dias_acesso == "T" || dias_acesso == "") //Todos
        {
            return true;
        }
        else if (dias_acesso == "U" && (datetime.DayOfWeek != DayOfWeek.Saturday && datetime.DayOfWeek != DayOfWeek.Sunday)) // somente dias uteis
        {
            return true;
        }

        return false;
    }

    public DataTable getDadosRelatorioPlanilha(string argFiltro, List<object> argSqlParametros = null)
    {
        // The report data comes from `getUsuarios`, so the group-0 hiding for users outside
        // MELDAREL applies to exports as well.
        return getUsuarios(argFiltro, argSqlParametros);
    }

    public void exibirColunasEscondidasParaExportacao(GridView argGV, bool exibirColunasEscondidas = true)
    {
        // There are no hidden columns to show for this report, so nothing is done.
        ;
    }

    public DataTable getPlanilhaDataTable(string argFiltroWhere)
    {
        return getUsuarios(argFiltroWhere);
    }

    /// <summary>
    /// Clearing the columns first lets the method be called repeatedly without duplicating them.
    /// Turning off auto-generation keeps the `DataTable` columns from being added a second time.
    /// </summary>
    public void montaGrid(GridView gridCadastro)
    {
        // apaga todas as colunas
        gridCadastro.Columns.Clear();

        gridCadastro.AutoGenerateColumns = false;

        TemplateField campoSigla = new TemplateField();
        campoSigla.HeaderText = "Sigla";
        campoSigla.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
        campoSigla.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
        // The first column is a link built by `CTemplateColumnLinkButton` from the `nome` field
        // with `SelecionaUsuario`, even though its header reads "Sigla".
        campoSigla.ItemTemplate = new CTemplateColumnLinkButton(ListItemType.Item,
                                                                "LkUsuário",
                                                                "nome",
                                                                "nome",
                                                                "SelecionaUsuario");
        gridCadastro.Columns.Add(campoSigla);

        BoundField campoNomeCompleto = new BoundField();
        campoNomeCompleto.HeaderText = "Nome Completo";
        campoNomeCompleto.DataField = "nome_completo";
        campoNomeCompleto.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
        campoNomeCompleto.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
        gridCadastro.Columns.Add(campoNomeCompleto);

        BoundField campoGrupo = new BoundField();
        campoGrupo.HeaderText = "Descrição do Grupo";
        campoGrupo.DataField = "descricao";
        campoGrupo.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
        campoGrupo.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
        gridCadastro.Columns.Add(campoGrupo);

        BoundField campoSituacao = new BoundField();
        campoSituacao.HeaderText = "Situação";
        campoSituacao.DataField = "situacao";
        campoSituacao.ItemStyle.HorizontalAlign = HorizontalAlign.Left;
        campoSituacao.HeaderStyle.HorizontalAlign = HorizontalAlign.Left;
        gridCadastro.Columns.Add(campoSituacao);
    }

    public void esconderColunasGrid()
    {
        ;
    }
    
    public void exportarPlanilhaParaExcel_Click(out IRelatorioPlanilhaContexto classeContexto, out string tituloRelatorio)
    {
        tituloRelatorio = "Planilha Usuários";
        // A fresh instance is handed out as the export context, so the export does not share this
        // instance's cached fields.
        classeContexto = new CUsuarioDAO();
    }
}
