using System;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using Meldarel.Lib.Constantes;

/// <summary>
/// Base de acesso a dados: uma conexão com a string de conexão da aplicação (Application["CS"]).
/// </summary>
[Serializable]
public class CDAO
{
    [NonSerialized]
    private SqlConnection _conexao;

    public CDAO()
    {
    }

    public SqlConnection Conexao()
    {
        if (_conexao == null)
            _conexao = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
        return _conexao;
    }

    public void AbrirBanco()
    {
        if (Conexao().State != ConnectionState.Open)
            Conexao().Open();
    }

    public void FecharBanco()
    {
        Conexao().Close();
    }

    public void destruirConn()
    {
        if (_conexao != null)
        {
            _conexao.Dispose();
            _conexao = null;
        }
    }

    /// <summary>
    /// Retorna uma parte da string de conexão; a porta é a que segue a vírgula do servidor ("" se não houver).
    /// </summary>
    public static string getParteConnectionString(CWB.ParteStringDeConexao parte, string connectionString)
    {
        string servidor = new SqlConnectionStringBuilder(connectionString).DataSource;
        switch (parte)
        {
            case CWB.ParteStringDeConexao.PORTA:
                return servidor.Contains(",") ? servidor.Substring(servidor.IndexOf(',') + 1).Trim() : "";
            default:
                throw new Exception("Parte da string de conexão desconhecida: " + parte.ToString());
        }
    }
}
