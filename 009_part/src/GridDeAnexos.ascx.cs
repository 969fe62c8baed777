using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.UI.WebControls;

/// <summary>
/// Grid dos anexos (documentos arquivados) de um registro: a página diz a tabela, a coluna chave e as colunas a mostrar.
/// </summary>
public partial class GridDeAnexos : System.Web.UI.UserControl
{
    /// <summary>
    /// Guarda a consulta no ViewState, pois o grid é populado de novo nos postbacks. colKit vazio: a tabela não tem kit.
    /// </summary>
    public void setarCamposDeConsulta(string chave, string tabela, string colChave, string colDescricao, string colCaminhoImagem,
                                      string colObs, string colDataArquivamento, string colCaminhoOriginal, string colKit)
    {
        ViewState["chave"] = chave;
        ViewState["sql"] = "select " + colDescricao + " as Descricao, " + colObs + " as Obs, " + colDataArquivamento + " as Data, " +
                           colCaminhoImagem + " as Arquivo, " + colCaminhoOriginal + " as Original" + (colKit == "" ? "" : ", " + colKit + " as Kit") +
                           " from " + tabela + " where " + colChave + " = @chave order by " + colDataArquivamento + " desc";
    }

    public void populaGridAnexos()
    {
        DataTable dt = new DataTable();
        using (SqlConnection conn = new SqlConnection(HttpContext.Current.Application["CS"].ToString()))
        using (SqlDataAdapter da = new SqlDataAdapter(ViewState["sql"].ToString(), conn))
        {
            da.SelectCommand.Parameters.AddWithValue("@chave", ViewState["chave"].ToString());
            da.Fill(dt);
        }
        GridAnexos.DataSource = dt;
        GridAnexos.DataBind();
    }

    public GridView AcessarDataGrid()
    {
        return GridAnexos;
    }
}
