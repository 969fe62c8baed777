using System;
using System.Data;
using System.Web;
using System.Web.UI.WebControls;

/// <summary>
/// Ida e volta entre as consultas e os detalhes: o link com os filtros da consulta e a paginação dos grids.
/// </summary>
public class CFiltro
{
    public CFiltro()
    {
    }

    /// <summary>
    /// Troca a página do grid sobre a tabela da última pesquisa, sem consultar de novo.
    /// </summary>
    public void RetornaPaginacao(GridView grid, string pagina_atual, DataTable dt, GridViewPageEventArgs e, bool flag = false)
    {
        grid.PageIndex = e.NewPageIndex;
        grid.DataSource = dt;
        grid.DataBind();
    }

    /// <summary>
    /// Redireciona para a página com a chave de uso único da Session (cod) e os filtros da consulta, que a volta restaura;
    /// com pesquisa_rapida leva o texto pesquisado (p), e com chave_apolice a chave da apólice de origem (apo).
    /// </summary>
    public void VerificaVariaveis(string pagina, object chave_session, object fantasia, object cnpj, object status, object corretor,
                                  object tipo, object grupo, object filtro, object page_index, object forma_ordenacao, object ordenacao,
                                  object texto_pesquisa_rapida = null, bool pesquisa_rapida = false, object chave_apolice = null)
    {
        string url = pagina + "?cod=" + valor(chave_session) + "&fan=" + valor(fantasia) + "&cnpj=" + valor(cnpj) + "&st=" + valor(status) +
                     "&cor=" + valor(corretor) + "&tp=" + valor(tipo) + "&gp=" + valor(grupo) + "&fil=" + valor(filtro) +
                     "&pi=" + valor(page_index) + "&fo=" + valor(forma_ordenacao);
        if (pesquisa_rapida)
            url += "&p=" + valor(texto_pesquisa_rapida);
        if (chave_apolice != null)
            url += "&apo=" + valor(chave_apolice);
        HttpContext.Current.Response.Redirect(url);
    }

    private static string valor(object o)
    {
        return o == null ? "" : HttpUtility.UrlEncode(o.ToString());
    }
}
