using System.IO;
using System.Web;
using System.Data.SqlClient;
using Meldarel.Lib;
using Meldarel.Lib.Logo;

/// <summary>
/// Dados da instalação WinBônus ao lado da aplicação web (pasta WINBONUS, banco, logos).
/// </summary>
public class CWinbonus
{
    public CWinbonus()
    {
    }

    public static string getCaminhoAplicacaoWINBONUS()
    {
        return cTelveTro.getCaminhoAplicacaoWINBONUS();
    }

    /// <summary>
    /// Copia a logo (nome do arquivo, ou caminho que termina nele) da pasta de logos para ~/imagens/Logo/, de onde é servida.
    /// </summary>
    public static void copiaLogoParaDiretorionaAplicacao(string caminhoLogo)
    {
        string nomeLogo = Path.GetFileName(caminhoLogo);
        string origem = new CLogo(HttpContext.Current.Application["CS"].ToString(), getCaminhoAplicacaoWINBONUS(), "W").getCaminhoLogos(false) + nomeLogo;
        string destino = HttpContext.Current.Server.MapPath("~/imagens/Logo/");

        if (File.Exists(origem))
        {
            Directory.CreateDirectory(destino);
            File.Copy(origem, Path.Combine(destino, nomeLogo), true);
        }
    }

    /// <summary>
    /// Nome do banco de dados (Initial Catalog) da conexão da aplicação.
    /// </summary>
    public string getDBFileName()
    {
        return new SqlConnectionStringBuilder(HttpContext.Current.Application["CS"].ToString()).InitialCatalog;
    }
}
