using System;
using System.Linq;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Collections;

/// <summary>
/// Summary description for CCritica
/// </summary>
public class CCritica
{
    public CCritica()
    {
        
    }
    

    /// <summary>
    /// Builds the row filter for client queries by chaining each session-based restriction; each
    /// piece starts with " and ", so the result is appended after an existing WHERE condition. An
    /// empty string means no restriction applies.
    /// </summary>
    public string getCriticaCliente(string alias_corretor = "c", string alias_produtor = "p", string alias_usu_cliente = "c", string alias_usu_grupo_cliente = "c")
    {
        string _critica = "";
        // The producer filter goes first and uses plain assignment, so this call starts the
        // string; the later pieces only append.
        _critica = getCriticaProdutor(alias_produtor);
        _critica += getCriticaCorretor(alias_corretor);
        _critica += getCriticaUsuarioCliente(alias_usu_cliente);
        _critica += getCriticaUsuarioGrupoCliente(alias_usu_grupo_cliente);
        return _critica;
    }

    public string getCriticaApolice(string alias_corretor, string alias_produtor, string alias_grupo_produtor, string alias_filial, string alias_usu_cliente = "ae", string alias_usu_grupo_cliente = "ae")
    {
        // A new instance is used here instead of this one, but every piece reads only HttpContext
        // session state, so the result is the same.
        CCritica critica = new CCritica();
        string _critica = "";
        _critica = critica.getCriticaGrupoProdutores(alias_grupo_produtor);
        _critica += critica.getCriticaCorretor(alias_corretor);
        // Passing true switches the producer filter to match by proposal number through
        // comiss_produtor instead of by client.
        _critica += critica.getCriticaProdutor(alias_produtor, true);
        _critica += critica.getCriticaFilial(alias_filial);
        _critica += critica.getCriticaUsuarioCliente(alias_usu_cliente);
        _critica += critica.getCriticaUsuarioGrupoCliente(alias_usu_grupo_cliente);
        return _critica;
    }

    /// <param name="alias_tabela_sql">necessita informar esse parametro quando o SQL estiver apelidando essa tabela produtores
    /// como não é SQL, mude apenas esse parametro. retorna o WHERE da sql caso nescessite de outros parametros, apenas concatene a sua string com essa
    /// </param>
    public string getCriticaProdutor(string alias_tabela_sql = "c", bool eh_apolice = false)
    {
        string parampro = "";
        // A missing or empty session entry means the user is not limited to producers, and no
        // filter is added.
        if (HttpContext.Current.Session["QualProdutor"] != null && HttpContext.Current.Session["QualProdutor"].ToString() != "")
        {
            // The cast assumes the session stores an ArrayList of strings; montaINcritica
            // enumerates the items as strings.
            ArrayList aux = (ArrayList)HttpContext.Current.Session["QualProdutor"];

            // Producer codes are placed in the list without quotes, so each one must be a numeric
            // literal for the SQL to parse.
            montaINcritica(aux, ref parampro, false);

            if (!eh_apolice)
                return " and " + alias_tabela_sql + ".cliente in (select cliente from clientes_produtores where produtor in " + parampro + ")";
            else
                return " and " + alias_tabela_sql + ".apoe_num_proposta in (select apoe_num_proposta from comiss_produtor where produtor in " + parampro + ")";
        }
        else
        {
            return "";
        }
    }

    public string getCriticaUsuarioCliente(string alias_tabela_sql = "c")
    {
        string parampro = "";
        if (HttpContext.Current.Session["QualCliente"] != null && HttpContext.Current.Session["QualCliente"].ToString() != "")
        {
            ArrayList aux = (ArrayList)HttpContext.Current.Session["QualCliente"];

            montaINcritica(aux, ref parampro, false);

            // A client user sees only the clients held in the session list, for example (12,40).
            return " and " + alias_tabela_sql + ".cliente in " + parampro;
        }
        else
        {
            return "";
        }
    }

    public string getCriticaUsuarioGrupoCliente(string alias_tabela_sql = "c")
    {
        string parampro = "";
        if (HttpContext.Current.Session["QualGrupoCliente"] != null && HttpContext.Current.Session["QualGrupoCliente"].ToString() != "")
        {
            ArrayList aux = (ArrayList)HttpContext.Current.Session["QualGrupoCliente"];

            // Group codes are quoted, with embedded single quotes doubled, so text codes can be
            // compared as SQL strings.
            montaINcritica(aux, ref parampro, true);

            return " and " + alias_tabela_sql + ".cliente in (select cliente from clientes where grupo_cliente in " + parampro + ")";
        }
        else
        {
            return "";
        }
    }

    public static bool EhUsuarioCliente()
    {
        if (HttpContext.Current.Session["QualCliente"] != null && HttpContext.Current.Session["QualCliente"].ToString() != "")
            return true;
        else
            return false;
    }

    public static bool EhUsuarioProdutor()
    {
        if (HttpContext.Current.Session["QualProdutor"] != null && HttpContext.Current.Session["QualProdutor"].ToString() != "")
            return true;
        else
            return false;
    }
    public static bool EhUsuarioGrupoCliente()
    {
        if (HttpContext.Current.Session["QualGrupoCliente"] != null && HttpContext.Current.Session["QualGrupoCliente"].ToString() != "")
            return true;
        else
            return false;
    }
    //Usuario de cliente e usuario de grupo de cliente, nao pode ver colunas de comissao de corretor nem comissao de produtor.
    public static bool visualizaComissaoCorretor()
    {
        // Client users and client-group users both lose commission columns; every other user keeps
        // them.
        if (
            (HttpContext.Current.Session["QualCliente"] != null && HttpContext.Current.Session["QualCliente"].ToString() != "")||
            (HttpContext.Current.Session["QualGrupoCliente"] != null && HttpContext.Current.Session["QualGrupoCliente"].ToString() != "")
            )
            return false;
        else
            return true;
    }

    /// <summary>
    /// Uses the same rule as the broker commission check, so both kinds of commission are hidden or
    /// shown together.
    /// </summary>
    public static bool visualizaComissaoProdutor()
    {
        if (
            (HttpContext.Current.Session["QualCliente"] != null && HttpContext.Current.Session["QualCliente"].ToString() != "") ||
            (HttpContext.Current.Session["QualGrupoCliente"] != null && HttpContext.Current.Session["QualGrupoCliente"].ToString() != "")
            )
            return false;
        else
            return true;
    }
    public static int getUsuarioCliente()
    {
        if (HttpContext.Current.Session["QualCliente"] != null && HttpContext.Current.Session["QualCliente"].ToString() != "")
        {
            ArrayList aux = (ArrayList)HttpContext.Current.Session["QualCliente"];

            // Only the first client in the list is returned, and it must parse as Int32 or Convert
            // throws.
            return Convert.ToInt32(aux[0].ToString());
        }
        else
        {
            // Callers are expected to check EhUsuarioCliente first; otherwise this throws.
            throw (new Exception("O usuário atual não é do tipo 'Usuário Cliente'."));
        }
    }

    public static string getUsuarioGrupoCliente()
    {
        if (HttpContext.Current.Session["QualGrupoCliente"] != null && HttpContext.Current.Session["QualGrupoCliente"].ToString() != "")
        {
            ArrayList aux = (ArrayList)HttpContext.Current.Session["QualGrupoCliente"];

            return aux[0].ToString();
        }
        else
        {
            throw (new Exception("O usuário atual não é do tipo 'Usuário Grupo Cliente'."));
        }
    }

    /// <param name="alias_tabela_sql">necessita informar esse parametro quando o SQL estiver apelidando essa tabela corretor
    /// como não é SQL, mude apenas esse parametro. retorna o WHERE da sql caso nescessite de outros parametros, apenas concatene a sua string com essa
    /// </param>
    public string getCriticaCorretor(string alias_tabela_sql = "co")
    {
        string parampro = "";
        // A value of "0" or an empty list means all brokers. The Count check also keeps
        // montaINcritica from receiving an empty list.
        if (HttpContext.Current.Session["QualCorretor"] != null && HttpContext.Current.Session["QualCorretor"].ToString() != "" && HttpContext.Current.Session["QualCorretor"].ToString() != "0" && ((ArrayList)HttpContext.Current.Session["QualCorretor"]).Count > 0)
        {
            ArrayList aux = (ArrayList)HttpContext.Current.Session["QualCorretor"];

            montaINcritica(aux, ref parampro, false);

            return " and " + alias_tabela_sql + ".corretor in " + parampro;
        }
        else
        {
            return "";
        }
    }

    /// <param name="alias_tabela_sql">necessita informar esse parametro quando o SQL estiver apelidando essa tabela cliente
    /// como não é SQL, mude apenas esse parametro. retorna o WHERE da sql caso nescessite de outros parametros, apenas concatene a sua string com essa
    /// </param>
    public string getCriticaGrupoProdutores(string alias_tabela_sql = "c")
    {
        string parampro = "";
        // A value of "0" means all producer groups, and no filter is added.
        if (HttpContext.Current.Session["QualGrupoProdutor"] != null && HttpContext.Current.Session["QualGrupoProdutor"].ToString() != "" && HttpContext.Current.Session["QualGrupoProdutor"].ToString() != "0")
        {
            ArrayList aux = (ArrayList)HttpContext.Current.Session["QualGrupoProdutor"];

            montaINcritica(aux, ref parampro, false);

            // Restricts rows to clients linked to any producer in the allowed groups, joining
            // through the produtores table.
            return " and " + alias_tabela_sql + ".cliente in (select cliente from clientes_produtores cp inner join produtores p on cp.produtor = p.produtor where grupo_produtor in " + parampro + ")";
        }
        else
        {
            return "";
        }
    }

    /// <param name="alias_tabela_sql">necessita informar esse parametro quando o SQL estiver apelidando essa tabela filial
    /// como não é SQL, mude apenas esse parametro. retorna o WHERE da sql caso nescessite de outros parametros, apenas concatene a sua string com essa
    /// </param>
    public string getCriticaFilial(string alias_tabela_sql = "f")
    {
        string parampro = "";
        // A value of "0" means all branches.
        if (HttpContext.Current.Session["QualFilial"] != null && HttpContext.Current.Session["QualFilial"].ToString() != "" && HttpContext.Current.Session["QualFilial"].ToString() != "0")
        {
            ArrayList aux = (ArrayList)HttpContext.Current.Session["QualFilial"];

            montaINcritica(aux, ref parampro, false);

            return " and " + alias_tabela_sql + ".filial in " + parampro;
        }
        else
        {
            return "";
        }
    }

    /// <summary>
    /// Turns the list into a SQL IN list. For example, ["3","7"] becomes (3,7), and with quotes it
    /// becomes ('3','7'). The result is appended to _itens_IN.
    /// </summary>
    protected void montaINcritica(ArrayList list, ref string _itens_IN, bool EntreAspasSimples = false)
    {
        string aspas = "";
        if (EntreAspasSimples)
            aspas = "'";
        foreach (string item in list)
        {
            _itens_IN += aspas + (EntreAspasSimples && item != null ? item.Replace("'", "''") : item) + aspas + ",";
        }
        // The Substring call drops the trailing comma. An empty list with no starting text makes
        // the length -1, so Substring throws.
        _itens_IN = "(" + _itens_IN.Substring(0, _itens_IN.Length - 1) + ")";
    }
}
