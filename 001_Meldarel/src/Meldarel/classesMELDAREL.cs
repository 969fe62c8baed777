/*
 * Reads customer groups from the grupos_clientes table and declares the contracts that
 * registration screens and report contexts implement. The connection string comes from application
 * state under "CS". CGrupoCliente has a list query that fills a two-column DataTable and a
 * single-record query that loads its own fields. Each method opens its own connection and closes
 * it in a finally block, so no connection is shared between calls. ICadastro hands out an
 * IRelatorioPlanilhaContexto from its export method, which ties the registration grid to the
 * spreadsheet export contract.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Collections.Generic;
using System.Web;

public class CGrupoCliente
{
	#region ( Fields )

	int _grupo_cliente;
	string _grupoClienteDescricao = null;

	public int Grupo_cliente {
		get { return _grupo_cliente; }
		set { _grupo_cliente = value; }
	}

	public string GrupoClienteDescricao {
		get { return _grupoClienteDescricao; }
		set { _grupoClienteDescricao = value; }
	}

	#endregion

	#region Methods

    /// <summary>
    /// Builds a table of group code and description. The columns are added without a type, so both
    /// hold strings. Any database error is swallowed, and the method returns whatever rows were
    /// added so far, which may be only the blank row or none at all.
    /// </summary>
    public DataTable getGruposCliente(bool com_item_em_branco = false)
    {
        SqlConnection conn = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
		SqlCommand comand = new SqlCommand("", conn);
        DataTable tableGrupos = new DataTable();
        tableGrupos.Columns.Add("grupo_cliente");
        tableGrupos.Columns.Add("grucli_descricao");

        // Passing true puts a row of two empty strings at index 0, ahead of every group row.
        if (com_item_em_branco) tableGrupos.Rows.Add("", "");

        try {
            conn.Open();
            comand.CommandText = "select grucli_descricao, grupo_cliente from grupos_clientes";
            SqlDataReader drGrupo = comand.ExecuteReader();
            while(drGrupo.Read())
            {
                // Values are read by column name, so the select list naming the description first
                // does not change the table's column order.
                tableGrupos.Rows.Add(drGrupo["grupo_cliente"].ToString(), drGrupo["grucli_descricao"].ToString());
            }
        } 
        catch {}
        finally {
            if (conn.State == ConnectionState.Open) { conn.Close(); }
        }
        return tableGrupos;
    }
	
	/// <summary>
	/// populate the instance of the class with the data of a record
	/// </summary>
	/// <returns></returns>
	public bool getDados(int argGrupoClienteCodigo)
	{
		try
		{
			 SqlConnection conn = new SqlConnection(HttpContext.Current.Application["CS"].ToString());
			 SqlCommand comand = null;
			 try
			 {
				conn.Open();
				comand = new SqlCommand("select grupo_cliente, grucli_descricao from grupos_clientes where grupo_cliente = @grupo_cliente " , conn);
				comand.Parameters.AddWithValue("@grupo_cliente", argGrupoClienteCodigo);
				
				SqlDataReader dr = comand.ExecuteReader();
			
				 // Only the first matching row is read.
				 if (dr.Read()) {
					 _grupo_cliente = Convert.ToInt32(dr["grupo_cliente"]);
					 _grupoClienteDescricao = dr["grucli_descricao"].ToString();
				 }
	   
				dr.Close();
				dr.Dispose();
			 }
			 finally
			 {
				comand.Dispose();
				if (conn.State == ConnectionState.Open) { conn.Close(); }
			 }
			
			return true;
		}
		catch { 
			return false;
		}
	}
    #endregion
}

internal class StaticVars
{
	/// <summary>
	/// Being static, one dictionary is shared by every request in the application domain.
	/// </summary>
	internal static Dictionary<string, int> valoresPorNome;
}

#region Interfaces

#region ICadastro
public interface ICadastro
{   

    DataTable getPlanilhaDataTable(string argFiltroWhere);
    void montaGrid(System.Web.UI.WebControls.GridView gridCadastro);
    void esconderColunasGrid();

    #region Para contexto de classe, popup de exportar para excel
    /// <summary>
    /// Returns the context used for the spreadsheet export and the report title through out
    /// parameters.
    /// </summary>
    void exportarPlanilhaParaExcel_Click(out Meldarel.Lib.Relatorios.IRelatorioPlanilhaContexto classeContexto, out string tituloRelatorio);
    #endregion

}
#endregion

#region IViewCadastro
public interface IViewCadastro
{
    void buscaDados(object argDadoPesquisa);
    object getDadoPesquisa();
    void habilitaControlesDetalhe(bool argInclusao = false);
    void desabilitaControlesDetalhe();
    void salvarInclusao();
    void salvarAlteracao();
    void incluir_Click();
    void excluir_Click();
    string filtrarRapido_Click();
    string filtrarAvancado_Click();
    void alterar_Click();
    void visualizar_Click();
    bool camposObrigatoriosPreenchidos();
    void carregarDropOrdenarGridCadastro(System.Web.UI.WebControls.DropDownList dropDownList);
}
#endregion

namespace Meldarel
{
	namespace Lib
	{
		namespace Relatorios
		{
			#region IRelatorioGridContexto
            public interface IRelatorioGridContexto
            {
                void esconderColunasGrid();
                System.Data.DataTable getDadosPlanilha(string argFiltroWhere = "", List<object> argSqlParametros = null);
            }
			#endregion
            
			#region IRelatorioPlanilhaContexto
            public interface IRelatorioPlanilhaContexto
            {
                System.Data.DataTable getDadosRelatorioPlanilha(string argFiltro = "", List<object> argSqlParametros = null);
                void exibirColunasEscondidasParaExportacao(System.Web.UI.WebControls.GridView argGV, bool exibirColunasEscondidas = true);
            }
			#endregion
		}
	}
}
#endregion
