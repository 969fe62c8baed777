/*
 * Loads a branch group's code and description from grupos_ramos by its key into Codigo and
 * Descricao. Each lookup opens a short-lived connection with the string passed to the constructor.
 */
using System.Data.SqlClient;

/// <summary>
/// Grupo de ramos (grupos_ramos).
/// </summary>
public class CGrupoRamo
{
    private string _connectionString;

    public string Codigo { get; set; }
    public string Descricao { get; set; }

    public CGrupoRamo(string connectionString)
    {
        _connectionString = connectionString;
    }

    public void buscaDadosGrupoRamoByCodigo(string grupo_ramo)
    {
        using (SqlConnection conn = new SqlConnection(_connectionString))
        using (SqlCommand comand = new SqlCommand("select grupo_ramo, gruram_descricao from grupos_ramos where grupo_ramo = @grupo_ramo", conn))
        {
            comand.Parameters.AddWithValue("@grupo_ramo", grupo_ramo);
            conn.Open();
            using (SqlDataReader dr = comand.ExecuteReader())
            {
                // Only the first matching row is read. When nothing matches, both properties keep
                // their previous values, which are null on a fresh instance.
                if (dr.Read())
                {
                    Codigo = dr["grupo_ramo"].ToString();
                    Descricao = dr["gruram_descricao"].ToString();
                }
            }
        }
    }
}
