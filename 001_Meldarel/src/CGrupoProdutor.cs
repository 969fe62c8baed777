/*
 * Loads a producer group's code and description from grupos_produtores by its key into Codigo and
 * Descricao. Each lookup opens a short-lived connection with the string passed to the constructor.
 */
using System.Data.SqlClient;

/// <summary>
/// Grupo de produtores (grupos_produtores).
/// </summary>
public class CGrupoProdutor
{
    private string _connectionString;

    public string Codigo { get; set; }
    public string Descricao { get; set; }

    public CGrupoProdutor(string connectionString)
    {
        _connectionString = connectionString;
    }

    public void buscaDadosGrupoProdutorByCodigo(string grupo_produtor)
    {
        using (SqlConnection conn = new SqlConnection(_connectionString))
        using (SqlCommand comand = new SqlCommand("select grupo_produtor, grpprod_descricao from grupos_produtores where grupo_produtor = @grupo_produtor", conn))
        {
            comand.Parameters.AddWithValue("@grupo_produtor", grupo_produtor);
            conn.Open();
            using (SqlDataReader dr = comand.ExecuteReader())
            {
                // Only the first matching row is read. When nothing matches, Codigo and Descricao
                // keep their previous values, so a fresh instance leaves them null.
                if (dr.Read())
                {
                    Codigo = dr["grupo_produtor"].ToString();
                    Descricao = dr["grpprod_descricao"].ToString();
                }
            }
        }
    }
}
