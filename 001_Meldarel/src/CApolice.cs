using System;
using System.Web;
using System.Data.SqlClient;
using Meldarel.Lib.Constantes;

/// <summary>
/// Apólices: restrição de visibilidade do usuário e totais.
/// </summary>
public class CApolice
{
    public CApolice()
    {
    }

    /// <summary>
    /// Restrição do usuário logado para o histórico de apólices (apolices_elem com apelido "ae"), começando por " and ".
    /// </summary>
    public string adicionaCriticaHistApolice()
    {
        return new CCritica().getCriticaApolice("ae", "ae", "ae", "ae");
    }

    /// <summary>
    /// Executa o count de apólices (apelido "a") sem os rascunhos, na situação escolhida: "Vi" vigentes, "Ve" vencidas, "C" canceladas; outra, todas.
    /// </summary>
    public int getTotalApolicesSemRascunho(string sql, string ordenacaoSituacao)
    {
        sql += " and a.apoe_status <> @status_rascunho";
        if (ordenacaoSituacao == "Vi")
            sql += " and a.apoe_vigencia_ate >= @hoje and a.apoe_cancelada = 'N'";
        else if (ordenacaoSituacao == "Ve")
            sql += " and a.apoe_vigencia_ate < @hoje and a.apoe_cancelada = 'N'";
        else if (ordenacaoSituacao == "C")
            sql += " and a.apoe_cancelada = 'S'";

        using (SqlConnection con = new SqlConnection(HttpContext.Current.Application["CS"].ToString()))
        using (SqlCommand cmd = new SqlCommand(sql, con))
        {
            cmd.Parameters.AddWithValue("@status_rascunho", CWB.STATUS_DOC_RASCUNHO);
            cmd.Parameters.AddWithValue("@hoje", DateTime.Today);
            con.Open();
            return Convert.ToInt32(cmd.ExecuteScalar());
        }
    }
}
