using System;
using System.Web;
using System.Web.UI;
using CrystalDecisions.CrystalReports.Engine;
using Meldarel.Lib.Constantes;

/// <summary>
/// Relatórios exibidos por ExibicaoRelatorio.aspx, que lê o relatório da Session pelo número recebido em "num".
/// </summary>
public class CRel
{
    /// <summary>
    /// Gera um número novo em num e devolve a chave da Session em que o relatório desse número fica.
    /// </summary>
    public static string getNomeSessionRelJalleVio(ref string num)
    {
        num = CCliente.getNomeSessionDetalhesCliente();
        return CWB.NOME_SESSION_REL_JALLEVIO + num;
    }

    /// <summary>
    /// Resumo da apólice (carteira vigente): abre o relatório na janela nomeJanela; fica também para as exportações de menuresumoapolice.aspx.
    /// </summary>
    public static void exibirRelatorioCarteiraVigente(Page page, string proposta, string nomeJanela)
    {
        string num = "";
        ReportDocument relatorio = new CResumoApolice(HttpContext.Current.Application["CS"].ToString(), proposta).geraRelatorio();
        page.Session[getNomeSessionRelJalleVio(ref num)] = relatorio;
        page.Session["rdCarteiraVigenteCorrPlan"] = relatorio;
        ScriptManager.RegisterStartupScript(page, page.GetType(), "", "window.open('" + CWB.NOME_PAGINA_REL_JALLEVIO + "?num=" + num + "' ,'" + nomeJanela + "','height=100000,width=100000,top=0,left=0,screenX=0,screenY=0,status=yes,scrollbars=yes,toolbar=yes,resizable=yes,maximized=yes,menubar=yes,location=yes');", true);
    }
}
