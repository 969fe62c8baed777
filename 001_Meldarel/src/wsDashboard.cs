/*
 * Builds the JSON payload for a three-part insurance production dashboard, grouped by broker,
 * branch group, branch or insurer according to the entity code the caller sends.
 * getProducaoDashboardData checks access, then reads the date-field settings and the overdue-day
 * threshold from the controles table. It then assembles three SQL statements by concatenating
 * shared fragments chosen in one switch: the current month's net premium, today's net premium, and
 * pending policies overdue by N days. It runs each statement through commonFunctionGetData and
 * returns a positional JSON array of lists and scalars. DescendedDoubleComparer orders the
 * distinct positive monthly totals from largest to smallest.
 */
using System.Data;
using System.Web;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using Meldarel.Lib;
using Meldarel.Seguranca;
using System;
using System.Text;
using System.Drawing.Imaging;
using Newtonsoft.Json;

/// <summary>
/// Summary description for wsDashboard
/// </summary>
[WebService(Namespace = "http://www.webservice.example/")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[System.Web.Script.Services.ScriptService]

public class wsDashboard : System.Web.Services.WebService {
    
    /*DLL's*/
    [System.Runtime.InteropServices.DllImport("WBWEBREL.dll")]
    static private extern int getDashboardGraficoEmissoesXDiasAtrasosSQL(out StringBuilder sqlDashboardGraficoEmissoesXDiasAtrasos);

    [System.Runtime.InteropServices.DllImport("WBWEBREL.dll")]
    static private extern void Regra_Proposta_Sem_Efetivar_Corr(StringBuilder argCorretor, StringBuilder argTipoAtraso);

    /// <summary>
    /// Overdue-issue threshold in days. It keeps 30 only when controles returns no rows; otherwise
    /// every call overwrites it from dias_atraso_emissao before part 3 uses it.
    /// </summary>
    private int _numerioDiasAtrasoEmissao = 30;
    public wsDashboard () {
    }

    /// <summary>
    /// Returns a JSON array whose element order is the contract with the caller: [0] entity labels,
    /// [1] today's totals, [2] month totals, [3] overdue totals, [4] day threshold, [5] and [6]
    /// date labels, [7] and [8] chart maxima, [9] month percentages, [10] overdue labels, [11]
    /// distinct month totals, largest first.
    /// </summary>
    [WebMethod(EnableSession = true)]  //required for all ws that use login
    public string getProducaoDashboardData(string token, string entidadeDashboard)
    {

        // Both arguments pass through cTelveTro.protegerSqlInjection before the whitelist check,
        // so the check compares the value that comes back from that call.
        token = cTelveTro.protegerSqlInjection(token, "");
        entidadeDashboard = cTelveTro.protegerSqlInjection(entidadeDashboard, "");
        // Only the four dashboard entity constants are accepted; anything else throws before any
        // database access.
        if (!new string[] {Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR, Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_GRUPO_DE_RAMOS, Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_RAMO, Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_SEGURADORA}.Contains(entidadeDashboard)) {
            throw new Exception("Código de Entidade do Dashboard inválido.");
        }

        // The controls object is built from the application-level value stored under "CS";
        // ToString throws if that entry is absent.
        CControles varControler = new CControles(Application["CS"].ToString());
        // With a logged-in session (non-blank "unome") the token is ignored; without one, the
        // token must decrypt to the value returned by getCNPJouCPF.
        if (Session == null || Session["unome"] == null || Session["unome"].ToString().ToUpper().Trim().Equals(""))
        {
            // Spaces are turned back into '+' because form and query-string decoding turns '+'
            // into a space, which would corrupt the encrypted text before decryption.
            if (!CSeguranca.TRESDESECBDecrypt(token.Replace(" ", "+"), Constantes.CWB.palavra_seguranca_dashboard, true).Equals(varControler.getCNPJouCPF()))
            {
                throw new Exception("Acesso não autorizado!");
            }

        }

        // jsonResult is filled by Add calls and later index assignments, so the order of the Add
        // calls below fixes each element's position in the output.
        List<object> jsonResult = new List<object>();
        List<string> entidades = new List<string>();
        List<string> entidadesNome = new List<string>();

        // These three lists are aligned by position: month totals, today's totals and month
        // percentages, one entry per entity row.
        List<double> premios_corr;
        List<double> premios_corr_hoje;
        List<double> premios_corr_perc;
        
        /*DATA PRODUÇÃO*/
        string default_dt_producao = "";
        string default_dt_atraso_emissao = "";

        // If controles has several rows, the last one wins; if it has none, both date codes stay
        // "" and the threshold stays 30.
        DataTable dtTempDtPagtos = commonFunctionGetData("select default_dt_producao, default_dt_atraso_emissao, dias_atraso_emissao from controles");
        foreach (DataRow row in dtTempDtPagtos.Rows)
        {
            // int.Parse throws when dias_atraso_emissao is null or not numeric, which aborts the
            // whole request.
            _numerioDiasAtrasoEmissao = int.Parse(row["dias_atraso_emissao"].ToString());
            default_dt_producao = row["default_dt_producao"].ToString();
            default_dt_atraso_emissao = row["default_dt_atraso_emissao"].ToString();
        }

        // The one-letter codes become column names of apolices_elem that are spliced into every
        // query below as the production date and the overdue reference date.
        string campoDtProducao = traduzTipoDataParaCampoDaTabela(default_dt_producao);
        string campoDtAtrasoEmissao = traduzTipoDataParaCampoDaTabela(default_dt_atraso_emissao);

        /*1ª PARTE (GRÁFICO DE COLUNAS DO MÊS, POR ENTIDADE: PRÊMIO LÍQUIDO)*/
        string selectTopDinamico = "";
        // These fragments are shared by all three queries: joinDinamico1/2 join the grouped rows
        // to the entity table, the GroupByOrder strings supply GROUP BY and ORDER BY clauses, and
        // selectTopDinamico limits the entities ranked for G, R and S.
        string joinDinamico1 = "";
        string joinDinamico2 = "";
        string joinDinamico3 = "";
        string selectGroupByDinamico = "";
        string selectGroupByOrderDinamico1 = "";
        string selectGroupByOrderDinamico2 = "";
        string selectGroupByOrderDinamico3 = "";
        string selectGroupByOrderDinamico4 = "";
        string colunaFiltroApolice = "";
        string colunaFiltroEntidade = "";
        string sqlCorretoresDashboard = "";
        // Each case fills only the fragments it needs; unset ones stay "" and simply vanish from
        // the concatenated SQL.
        switch (entidadeDashboard)
        {
            // Broker mode takes its entity list directly from corretores flagged cor_dashboard, in
            // cor_codigo order, so no TOP is used and every flagged broker appears even with zero
            // premium.
            case "C":
                sqlCorretoresDashboard = "Select corretor, cor_codigo from corretores where cor_dashboard = " + cTelveTro.QuotedStr(Constantes.CWB.SIM) + " order by cor_codigo ";
                selectGroupByDinamico = "c.cor_codigo ";
                joinDinamico1 = "RIGHT OUTER JOIN corretores c ON (tbl.corretor = c.corretor) ";
                joinDinamico2 = "where (c.cor_dashboard = 'S') ";
                selectGroupByOrderDinamico1 = "c.cor_codigo ";
                selectGroupByOrderDinamico3 = "c.cor_codigo ";
                selectGroupByOrderDinamico2 = "c.cor_codigo ";
                break;
            // Branch-group mode joins via ramos to grupos_ramos; joinDinamico2 already opens a
            // WHERE, which is why the today query later appends its filter with AND.
            case "G":
                selectTopDinamico = Constantes.CWB.SELECT_TOP_NUMERO_INSTANCIAS_ENTIDADE_DASHBOARD;
                selectGroupByDinamico = "gr.grupo_ramo, gr.gruram_descricao ";
                // Used only by the today query, inside both halves of the union, to keep policies
                // whose branch belongs to some branch group.
                joinDinamico3 = "EXISTS ( SELECT 1 FROM RAMOS, GRUPOS_RAMOS WHERE (RAMOS.GRUPO_RAMO = GRUPOS_RAMOS.GRUPO_RAMO) AND RAMOS.RAMO = ae.ramo ) "; 
                colunaFiltroApolice = "gram.grupo_ramo";
                colunaFiltroEntidade = "gr.grupo_ramo";
                joinDinamico1 = "RIGHT OUTER JOIN ramos r ON (tbl.ramo = r.ramo), grupos_ramos gr ";
                joinDinamico2 = "where (r.grupo_ramo = gr.grupo_ramo) ";
                selectGroupByOrderDinamico1 = "gr.grupo_ramo, gr.gruram_descricao ";
                selectGroupByOrderDinamico2 = "SUM(PREMIO_LIQUIDO) DESC, ";
                selectGroupByOrderDinamico3 = "SUM(apoe_premio_liquido_orig) DESC ";
                selectGroupByOrderDinamico4 = "gruram_descricao ASC, grupo_ramo ASC ";
                break;
            // Branch and insurer modes leave joinDinamico2 empty, so the today query later starts
            // its post-join filter with WHERE.
            case "R":
                selectTopDinamico = Constantes.CWB.SELECT_TOP_NUMERO_INSTANCIAS_ENTIDADE_DASHBOARD;
                selectGroupByDinamico = "r.ramo, r.ram_fantasia ";
                colunaFiltroApolice = "ae.ramo";
                colunaFiltroEntidade = "r.ramo";
                joinDinamico1 = "RIGHT OUTER JOIN ramos r ON (tbl.ramo = r.ramo) ";
                joinDinamico2 = "";
                selectGroupByOrderDinamico1 = "r.ramo, r.ram_fantasia ";
                selectGroupByOrderDinamico2 = "SUM(PREMIO_LIQUIDO) DESC, ";
                selectGroupByOrderDinamico3 = "SUM(apoe_premio_liquido_orig) DESC ";
                selectGroupByOrderDinamico4 = "ram_fantasia ASC ";
                break;
            case "S":
                selectTopDinamico = Constantes.CWB.SELECT_TOP_NUMERO_INSTANCIAS_ENTIDADE_DASHBOARD;
                sqlCorretoresDashboard = "";
                selectGroupByDinamico = "s.seguradora, s.seg_fantasia ";
                colunaFiltroApolice = "ae.seguradora";
                colunaFiltroEntidade = "s.seguradora";
                joinDinamico1 = "RIGHT OUTER JOIN seguradoras s ON (tbl.seguradora = s.seguradora) ";
                joinDinamico2 = "";
                selectGroupByOrderDinamico1 = "s.seguradora, s.seg_fantasia ";
                selectGroupByOrderDinamico2 = "SUM(PREMIO_LIQUIDO) DESC, ";
                selectGroupByOrderDinamico3 = "SUM(apoe_premio_liquido_orig) DESC ";
                selectGroupByOrderDinamico4 = "seg_fantasia ASC ";
                break;
            default:
                break;
        }
        // strInCorretores has two roles: in broker mode it holds the quoted broker keys for the IN
        // filters; in the other modes it is refilled from the month query with the quoted codes of
        // the entities it returned.
        string strInCorretores = "";
        if (entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            DataTable dtCorretores = commonFunctionGetData(sqlCorretoresDashboard);
            foreach (DataRow row in dtCorretores.Rows)
            {
                entidades.Add(row["cor_codigo"].ToString());
                if (!strInCorretores.Equals(""))
                {
                    strInCorretores += ",";
                }
                // The IN list is built as quoted keys separated by commas, e.g. two brokers give
                // the two QuotedStr results joined by a single comma.
                strInCorretores += cTelveTro.QuotedStr(row["corretor"].ToString());
            }
            // The broker codes go into position 0 now; the other modes add a placeholder here and
            // replace it after the month query has produced the labels.
            jsonResult.Add(entidades);
        }
        else
        {
            jsonResult.Add("");
        }

        // Month range start: the current year and month with day 01, as a yyyy-MM-dd string for
        // comparison in SQL.
        string mesDataAtualInicio = DateTime.Now.ToString("yyyy-MM-") + "01";
        string mesDataAtualFim;
        int anoProximoMes;
        int mesProximoMes;
        // Finds the first day of next month: in December the year increases by one and the month
        // wraps to 1; otherwise only the month increases.
        if (DateTime.Now.Month + 1 > 12)
        {
            anoProximoMes = DateTime.Now.Year + 1;
        }
        else
        {
            anoProximoMes = DateTime.Now.Year;
        }
        if (DateTime.Now.Month + 1 > 12)
        {
            mesProximoMes = 1;
        }
        else
        {
            mesProximoMes = DateTime.Now.Month + 1;
        }
        // Stepping back one day from the first of next month gives the current month's last day,
        // whatever its length (28, 29, 30 or 31).
        DateTime enddate = new DateTime(anoProximoMes, mesProximoMes, 1);
        enddate = enddate.AddDays(-1);
        mesDataAtualFim = enddate.ToString("yyyy-MM-dd");

        string strQuery = "";

        // In non-broker modes the inner query has TOP plus ORDER BY by premium to pick the largest
        // entities, and this wrapper re-sorts that subset by name; SQL Server allows ORDER BY in a
        // derived table only together with TOP.
        if (!entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            strQuery = "SELECT * FROM ( ";
        }
        // First half of the union: single-premium documents ('E' type policy or 'E' document)
        // count their whole net premium once, dated by the production-date column. A cancelled one
        // counts only if a first-instalment entry exists in lancamentos for that proposal and
        // broker; otherwise it is multiplied by 0.
        strQuery += "SELECT " +
            selectTopDinamico +
            selectGroupByDinamico + ", IsNull(SUM(PREMIO_LIQUIDO), 0) as TOTPLMES " +
            "FROM " +
            "(SELECT 1 AS NUMQUERY, ae.apoe_num_proposta, ae.apoe_num_apolice, cor.corretor, cor.cor_codigo, ae.seguradora, ae.cliente, ae.apoe_tipo_documento, ae.ramo, " +
            "case when ae.apoe_cancelada = 'N' then ae.apoe_premio_liquido_orig else ae.apoe_premio_liquido_orig * ISNULL((select distinct 1 from lancamentos l where l.apoe_num_proposta = ae.apoe_num_proposta and l.corretor = cor.corretor and l.apoepar_num_parcela = 1), 0) end AS PREMIO_LIQUIDO, " +
            "ae.apoe_renovacao, ae.apoe_tipo_apolice, ae.apoe_num_proposta_renov, ae.apoe_renovacao_wb, " +
            "ae.apoe_cancelada, ae.apoe_num_parcelas, ae.apoe_adicfrac_valor_orig, ae.apoe_status, ae.apoe_desc_perc, case when ae.apoe_tipo_apolice = 'N' AND (ae.apoe_tipo_apolice = 'E' OR ae.apoe_tipo_documento = 'E') then 1 else 0 end AS NROPARCELAS, ae.apoe_desconto_comissao, ae.apoe_vigencia_desde, "
            + campoDtProducao +
            " AS DATA_VENC, ae.apoe_tipo_canc " +
            "FROM apolices_elem ae, corretores cor " +
            "WHERE ae.apoe_premio_liquido_orig <> 0 " +
            "AND (ae.apoe_tipo_apolice = 'E' OR ae.apoe_tipo_documento = 'E') " +
            "AND ae.corretor = cor.corretor " +
            "AND "
            + campoDtProducao + " BETWEEN " + cTelveTro.QuotedStr(mesDataAtualInicio) + " AND " + cTelveTro.QuotedStr(mesDataAtualFim) + " AND ae.apoe_status <> 'R' ";
            
        // When the production date is the effective date (code "E"), only status 'D' rows count;
        // for other date codes, rows that are not cancelled also count.
        if (default_dt_producao.Equals("E"))
        {
            strQuery += "AND (ae.apoe_status = 'D') ";
        } else {
          strQuery += "AND (ae.apoe_status = 'D' OR ae.apoe_cancelada = 'N') ";
        }
        // Broker mode filters the union's inner rows here; the other modes rely on the outer join
        // and TOP.
        if (entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            strQuery += "AND cor.corretor in (" + strInCorretores + ") ";
        }
        // Second half: instalment documents (policy type 'N', document 'A') count each instalment
        // separately. Instalment 1 is dated by the production date and later ones by their due
        // date. Each is kept only if a commission row covers that instalment number or is lifelong
        // ('S').
        strQuery += "UNION ALL " +
            "SELECT 2 as NUMQUERY, ae.apoe_num_proposta, ae.apoe_num_apolice, cor.corretor, cor_codigo, ae.seguradora, ae.cliente, ae.apoe_tipo_documento, ae.ramo, " +
            "case when ae.apoe_cancelada = 'N' then aep.apoepar_premio_liq else aep.apoepar_premio_liq * isnull((select distinct 1 from lancamentos l where l.apoe_num_proposta = ae.apoe_num_proposta and l.corretor = cor.corretor and l.apoepar_num_parcela = aep.apoepar_num_parcela), 0) end AS PREMIO_LIQUIDO, " +
            "ae.apoe_renovacao, ae.apoe_tipo_apolice, ae.apoe_num_proposta_renov, ae.apoe_renovacao_wb, " +
            "ae.apoe_cancelada, ae.apoe_num_parcelas, ae.apoe_adicfrac_valor_orig, ae.apoe_status, ae.apoe_desc_perc, aep.apoepar_num_parcela AS NROPARCELAS, ae.apoe_desconto_comissao, ae.apoe_vigencia_desde, " +
            "case when aep.apoepar_num_parcela = 1 then " + campoDtProducao +
            " else aep.apoepar_dt_vencimento end AS DATA_VENC, ae.apoe_tipo_canc " +
            "FROM apolices_elem ae, apolice_elem_parcelas aep, corretores cor " +
            "WHERE ae.apoe_num_proposta = aep.apoe_num_proposta " +
            "and exists (select 1 from comiss_corretor_perc where apoe_num_proposta = ae.apoe_num_proposta group by corretor, comcorperc_parcela_ate, vitalicio, apoe_num_proposta having MAX(comcorperc_parcela_ate) >= aep.apoepar_num_parcela or vitalicio = 'S' ) " +
            "AND ae.apoe_tipo_apolice = 'N' " +
            "AND ae.apoe_tipo_documento = 'A' " +
            "AND aep.apoepar_premio_liq <> 0 " +
            "AND ae.corretor = cor.corretor " +
            "AND case when aep.apoepar_num_parcela = 1 then "
            + campoDtProducao +
            " else aep.apoepar_dt_vencimento end BETWEEN " + cTelveTro.QuotedStr(mesDataAtualInicio) + "  AND " + cTelveTro.QuotedStr(mesDataAtualFim) + " AND ae.apoe_status <> 'R' ";
        if (default_dt_producao.Equals("E"))
        {
            strQuery += "AND (ae.apoe_status = 'D') ";
        }
        else
        {
            strQuery += "AND (ae.apoe_status = 'D' OR ae.apoe_cancelada = 'N') ";
        }
        if (entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            strQuery += "AND cor.corretor in (" + strInCorretores + ") ";
        }
        // RIGHT OUTER JOIN to the entity table keeps entities with no matching premium; SUM over
        // their null rows is turned into 0 by IsNull.
        strQuery +=
            ") as tbl " +
            joinDinamico1 +
            " " +
            joinDinamico2 +
            "group by " + 
            selectGroupByOrderDinamico1 +
            " order by " +
            selectGroupByOrderDinamico2 +
            selectGroupByOrderDinamico4;
        // In branch-group mode both ramos and grupos_ramos expose grupo_ramo, so the inner ORDER
        // BY needs the gr. prefix. This replace must run before the outer ORDER BY is appended so
        // that clause keeps the bare column of the derived table.
        if (entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_GRUPO_DE_RAMOS))
        {
            strQuery = strQuery.Replace(", grupo_ramo ASC", ", gr.grupo_ramo ASC");
        }
        if (!entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            strQuery = strQuery + ") as TBL_ORDENADA order by " + selectGroupByOrderDinamico4;
        }
        // Collapses doubled single quotes into single ones throughout the assembled SQL text.
        strQuery = strQuery.Replace("''", "'");
        premios_corr = new List<double>();
        double valorMaxPorTotalApolices = 0;
        double totalPlMes = 0;
        string colunaCod = "";
        string colunaDescr = "";
        // Result column names for label and code per mode; they must match the aliases produced by
        // selectGroupByDinamico above.
        if (!entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            switch (entidadeDashboard)
            {
                case "G":
                    colunaCod = "grupo_ramo";
                    colunaDescr = "gruram_descricao";
                    break;
                case "R":
                    colunaCod = "ramo";
                    colunaDescr = "ram_fantasia";
                    break;
                case "S":
                    colunaCod = "seguradora";
                    colunaDescr = "seg_fantasia";
                    break;
                default:
                    throw new Exception("Código de Entidade de Dashboard inválido.");
            }
        }
        // Keys double as values; with the descending comparer, Values comes out from largest to
        // smallest.
        SortedList<double, double> maioresValores = new SortedList<double, double>(new DescendedDoubleComparer());
        DataTable dtTempGraf1Mes = commonFunctionGetData(strQuery);
        
        /*percentual vai de 0 a 100*/
        premios_corr_perc = new List<double>();
        // Each row is one entity in final display order; the maximum and the grand total are
        // accumulated for the y-axis limit and the percentages.
        foreach (DataRow row in dtTempGraf1Mes.Rows)
        {
            double valorPremioLiquidoTemp = System.Convert.ToDouble(row["TOTPLMES"].ToString());
            premios_corr.Add(valorPremioLiquidoTemp);
            if (valorMaxPorTotalApolices < valorPremioLiquidoTemp)
            {
                valorMaxPorTotalApolices = valorPremioLiquidoTemp;
            }
            totalPlMes += valorPremioLiquidoTemp;
            // Non-broker modes record the label for position 0 and the code for the today query's
            // IN filter, so today's chart covers exactly the entities chosen here.
            if (!entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
            {
                entidades.Add(row[colunaDescr].ToString());
                if (!strInCorretores.Equals(""))
                {
                    strInCorretores += ",";
                }
                strInCorretores += cTelveTro.QuotedStr(row[colunaCod].ToString());
            }
            // Only positive totals are kept, and a repeated value is skipped because
            // SortedList.Add throws on a duplicate key; e.g. 500, 0, 300, 500 leaves 500 and 300.
            if (valorPremioLiquidoTemp > 0 && !maioresValores.ContainsKey(valorPremioLiquidoTemp))
                maioresValores.Add(valorPremioLiquidoTemp, valorPremioLiquidoTemp);
        }
        // Placeholder for position 1, replaced by today's totals once the second query has run.
        jsonResult.Add("");
        jsonResult.Add(premios_corr);
        if (!entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            jsonResult[0] = entidades;
        }
        // Share of the month total, rounded to 2 decimals, e.g. 200 and 600 give 25 and 75. A zero
        // grand total yields NaN for zero rows (0/0 in double) and infinity for non-zero ones.
        foreach (var text in premios_corr)
        {
            double premio_corr_perc = (double)text;
            premio_corr_perc = premio_corr_perc * 100 / totalPlMes;
            premio_corr_perc = Math.Round(premio_corr_perc, 2);
            premios_corr_perc.Add(premio_corr_perc);
        }

        /*2ª PARTE (GRÁFICO COLUNAS DO DIA: ACUMULAÇÃO DE DADOS SOMENTE DO DIA)*/
        string dtHoje = DateTime.Now.ToString("yyyy-MM-dd");
        // The today query repeats the month query with both range ends equal to today. It uses no
        // TOP and instead restricts to the entity codes the month query returned, so its rows line
        // up index by index with the month chart.
        string strQuery_Grafico_2 = "";
        if (!entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            strQuery_Grafico_2 = "SELECT * FROM ( ";
        }
        strQuery_Grafico_2 += "SELECT " + selectGroupByDinamico + ", IsNull(SUM(PREMIO_LIQUIDO), 0) as TOTPLDIA FROM " +
            "(SELECT 1 AS NUMQUERY, ae.apoe_num_proposta, ae.apoe_num_apolice, cor.corretor, cor.cor_codigo, ae.seguradora, ae.cliente, ae.apoe_tipo_documento, ae.ramo, " +
            "case when ae.apoe_cancelada = 'N' then ae.apoe_premio_liquido_orig else ae.apoe_premio_liquido_orig * ISNULL((select distinct 1 from lancamentos l where l.apoe_num_proposta = ae.apoe_num_proposta and l.corretor = cor.corretor and l.apoepar_num_parcela = 1), 0) end AS PREMIO_LIQUIDO, " +
            "ae.apoe_renovacao, ae.apoe_tipo_apolice, ae.apoe_num_proposta_renov, ae.apoe_renovacao_wb, " +
            "ae.apoe_cancelada, ae.apoe_num_parcelas, ae.apoe_adicfrac_valor_orig, ae.apoe_status, ae.apoe_desc_perc, case when ae.apoe_tipo_apolice = 'N' AND (ae.apoe_tipo_apolice = 'E' OR ae.apoe_tipo_documento = 'E') then 1 else 0 end AS NROPARCELAS, ae.apoe_desconto_comissao, ae.apoe_vigencia_desde, "
            + campoDtProducao +
            " AS DATA_VENC, ae.apoe_tipo_canc " +
            "FROM apolices_elem ae, corretores cor " +
            "WHERE ae.apoe_premio_liquido_orig <> 0 " +
            "AND (ae.apoe_tipo_apolice = 'E' OR ae.apoe_tipo_documento = 'E') " +
            "AND ae.corretor = cor.corretor " +
            "AND "
            + campoDtProducao + " BETWEEN " + cTelveTro.QuotedStr(dtHoje) + " AND " + cTelveTro.QuotedStr(dtHoje) + " AND ae.apoe_status <> 'R' ";
        if (default_dt_producao.Equals("E"))
        {
            strQuery_Grafico_2 += "AND (ae.apoe_status = 'D') ";
        }
        else
        {
            strQuery_Grafico_2 += "AND (ae.apoe_status = 'D' OR ae.apoe_cancelada = 'N') ";
        }
        // Restricts the inner union rows: by broker key in broker mode, by ramo or seguradora code
        // in those modes; branch-group mode uses the EXISTS fragment because apolices_elem carries
        // only the branch.
        if (entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            strQuery_Grafico_2 += "AND cor.corretor in (" + strInCorretores + ") ";
        }
        else if (entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_RAMO) || entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_SEGURADORA))
        {
            strQuery_Grafico_2 += "AND " + colunaFiltroApolice + " in (" + strInCorretores + ") ";
        }
        else if (entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_GRUPO_DE_RAMOS))
        {
            strQuery_Grafico_2 += "AND " + joinDinamico3;
        }
        strQuery_Grafico_2 += "UNION ALL " +
            "SELECT 2 as NUMQUERY, ae.apoe_num_proposta, ae.apoe_num_apolice, cor.corretor, cor_codigo, ae.seguradora, ae.cliente, ae.apoe_tipo_documento, ae.ramo, " +
            "case when ae.apoe_cancelada = 'N' then aep.apoepar_premio_liq else aep.apoepar_premio_liq * isnull((select distinct 1 from lancamentos l where l.apoe_num_proposta = ae.apoe_num_proposta and l.corretor = cor.corretor and l.apoepar_num_parcela = aep.apoepar_num_parcela), 0) end AS PREMIO_LIQUIDO, " +
            "ae.apoe_renovacao, ae.apoe_tipo_apolice, ae.apoe_num_proposta_renov, ae.apoe_renovacao_wb, " +
            "ae.apoe_cancelada, ae.apoe_num_parcelas, ae.apoe_adicfrac_valor_orig, ae.apoe_status, ae.apoe_desc_perc, aep.apoepar_num_parcela AS NROPARCELAS, ae.apoe_desconto_comissao, ae.apoe_vigencia_desde, " +
            "case when aep.apoepar_num_parcela = 1 then " + campoDtProducao +
            " else aep.apoepar_dt_vencimento end AS DATA_VENC, ae.apoe_tipo_canc " +
            "FROM apolices_elem ae, apolice_elem_parcelas aep, corretores cor " +
            "WHERE ae.apoe_num_proposta = aep.apoe_num_proposta " +
            "and exists (select 1 from comiss_corretor_perc where apoe_num_proposta = ae.apoe_num_proposta group by corretor, comcorperc_parcela_ate, vitalicio, apoe_num_proposta having MAX(comcorperc_parcela_ate) >= aep.apoepar_num_parcela or vitalicio = 'S' ) " +
            "AND ae.apoe_tipo_apolice = 'N' " +
            "AND ae.apoe_tipo_documento = 'A' " +
            "AND aep.apoepar_premio_liq <> 0 " +
            "AND ae.corretor = cor.corretor " +
            "AND case when aep.apoepar_num_parcela = 1 then "
            + campoDtProducao +
            " else aep.apoepar_dt_vencimento end BETWEEN " + cTelveTro.QuotedStr(dtHoje) + "  AND " + cTelveTro.QuotedStr(dtHoje) + " AND ae.apoe_status <> 'R' ";
        if (default_dt_producao.Equals("E"))
        {
            strQuery_Grafico_2 += "AND (ae.apoe_status = 'D') ";
        }
        else
        {
            strQuery_Grafico_2 += "AND (ae.apoe_status = 'D' OR ae.apoe_cancelada = 'N') ";
        }
        if (entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            strQuery_Grafico_2 += "AND cor.corretor in (" + strInCorretores + ") ";
        }
        else if (entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_RAMO) || entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_SEGURADORA))
        {
            strQuery_Grafico_2 += "AND " + colunaFiltroApolice + " in (" + strInCorretores + ") ";
        }
        else if (entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_GRUPO_DE_RAMOS))
        {
            strQuery_Grafico_2 += "AND " + joinDinamico3;
        }

        // Closes the derived table and applies the same outer join used by the month query.
        strQuery_Grafico_2 +=
            ") as tbl " + 
            joinDinamico1 +
            " " +
            joinDinamico2 +
            " " +
            "";
        // Post-join restriction to the month query's entities: branch-group mode appends AND after
        // joinDinamico2's WHERE, while branch and insurer modes start a new WHERE.
        if (!entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR) && !entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_RAMO) && !entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_SEGURADORA))
        {
            strQuery_Grafico_2 +=
                "AND " + colunaFiltroEntidade + " in (" + strInCorretores + ") ";
        } else if (entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_RAMO) || entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_SEGURADORA))
        {
            strQuery_Grafico_2 +=
                "WHERE " + colunaFiltroEntidade + " in (" + strInCorretores + ") ";
        }
        strQuery_Grafico_2 += "group by " + 
            selectGroupByOrderDinamico1 +
            " ";
        // Broker mode orders by cor_codigo, matching the month query and the label list; other
        // modes order the wrapper by the same name columns the month query used.
        if (entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            strQuery_Grafico_2 = strQuery_Grafico_2 + "order by " + selectGroupByOrderDinamico2;
        }
        if (!entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            strQuery_Grafico_2 = strQuery_Grafico_2 + ") as TBL_ORDENADA order by " + selectGroupByOrderDinamico4;
        }
        strQuery_Grafico_2 = strQuery_Grafico_2.Replace("''", "'");
        DataTable dtTempGrafico2 = commonFunctionGetData(strQuery_Grafico_2);
        
        premios_corr_hoje = new List<double>();

        // Position i here corresponds to position i in the month totals only while both queries
        // return the same entities in the same order.
        foreach (DataRow row in dtTempGrafico2.Rows)
        {
            premios_corr_hoje.Add(System.Convert.ToDouble(row["TOTPLDIA"].ToString()));
        }
        jsonResult[1] = premios_corr_hoje;
        /*3ª PARTE (GRÁFICO BARRAS HORIZONTAIS: APÓLICES PENDENTES HÁ X DIAS OU MAIS)*/
        DateTime subTrairDias = DateTime.Now;
        // Cutoff date for part 3: today minus the threshold, e.g. 30 days back by default.
        subTrairDias = subTrairDias.AddDays(-1 * _numerioDiasAtrasoEmissao);
        string dtLimiteAtrasoEmissao = subTrairDias.ToString("yyyy-MM-dd");
        
        string strQuery_Grafico_3 = "";
        if (!entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR)) {
            strQuery_Grafico_3 = "SELECT * FROM ( ";
        }
        // Part 3 sums the net premium of pending ('P'), not-cancelled policies whose overdue
        // reference date is on or before the cutoff. Its TOP and ordering by that sum are
        // independent of the month query, so its entities can differ. ndias becomes null when the
        // day difference is zero or less.
        strQuery_Grafico_3 = strQuery_Grafico_3 +
            "select " + selectTopDinamico + selectGroupByDinamico + ", isnull( sum(apoe_premio_liquido_orig) , 0) as TOTATRASOSXDIAS from (SELECT cor.corretor, cor.cor_codigo, cor.cor_fantasia, ae.seguradora, s.seg_codigo, s.seg_fantasia, r.ram_codigo, ae.apoe_num_proposta, ae.apoe_tipo_apolice, ae.apoe_num_seg, ae.apoe_vigencia_desde, cli.cli_fantasia, cli.cli_tipo, cli.cli_fis_cpf, cli.cli_jur_cgc, ae.apoe_dt_envio_seg, " +
            " r.ram_fantasia, ae.apoe_premio_liquido_orig, ae.apoe_num_proposta_orig, ae.apoe_tipo_documento, fil.fil_codigo, " +
            " 'X' as lan_status,  " +
            "  case when cast ((" + cTelveTro.QuotedStr(dtHoje) + " -  ae."  + traduzTipoDataParaCampoDaTabela(default_dt_atraso_emissao) + " ) as integer) <= 0 then null else cast ((" + cTelveTro.QuotedStr(dtHoje) + " -  ae." + traduzTipoDataParaCampoDaTabela(default_dt_atraso_emissao) + " ) as integer) end as ndias " +
            ",ae.ramo " +
            " FROM corretores cor, clientes cli, seguradoras s, ramos r, grupos_clientes gcli, apolices_elem ae, grupos_ramos gram, filiais fil  " +
            " WHERE ae.corretor = cor.corretor " +
            " AND ae.filial = fil.filial " +
            " AND ae.cliente = cli.cliente " +
            " AND ae.seguradora = s.seguradora " +
            " AND ae.ramo = r.ramo " +
            " AND r.grupo_ramo = gram.grupo_ramo " +
            " AND cli.grupo_cliente = gcli.grupo_cliente " +
            " AND ae.apoe_status = 'P' " +
            " AND ae.apoe_cancelada = 'N'  " +
            " AND ae." + traduzTipoDataParaCampoDaTabela(default_dt_atraso_emissao) + " <=  " + cTelveTro.QuotedStr(dtLimiteAtrasoEmissao) + " ";
        // Only broker mode filters by the key list here; the other modes rank by overdue total
        // instead.
        if (entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            strQuery_Grafico_3 = strQuery_Grafico_3 + "AND ae.corretor in (" + strInCorretores + ") ";
        }
        // Grouping uses selectGroupByDinamico directly, which for each mode matches the
        // GroupByOrder1 columns used by the other queries.
        strQuery_Grafico_3 = strQuery_Grafico_3 +
            " ) as tbl " +
            joinDinamico1 +
            " " +
            joinDinamico2 +
            " " +
            "" + 
            "group by " + selectGroupByDinamico +
            " order by " +
            selectGroupByOrderDinamico3;
        // Non-broker modes re-sort the TOP-ranked subset by name, as the other two queries do.
        if (!entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
        {
            strQuery_Grafico_3 = strQuery_Grafico_3 + ") AS TAB_ORDENADA ORDER BY " + selectGroupByOrderDinamico4;
        }
        double valorMaxTotatrasosxdias = 0;
        /*Digestão dos dados*/
        DataTable dtTempGraf3AtrasoEmissao = commonFunctionGetData(strQuery_Grafico_3);
        List<double> resultTempGraf3AtrasoEmissao = new List<double>();

        // The overdue totals and their maximum feed the horizontal bars; the labels are collected
        // separately because this entity set may differ from position 0.
        foreach (DataRow row in dtTempGraf3AtrasoEmissao.Rows)
        {
            resultTempGraf3AtrasoEmissao.Add(System.Convert.ToDouble(row["TOTATRASOSXDIAS"].ToString()));
            if (valorMaxTotatrasosxdias < System.Convert.ToDouble(row["TOTATRASOSXDIAS"].ToString()))
            {
                valorMaxTotatrasosxdias = System.Convert.ToDouble(row["TOTATRASOSXDIAS"].ToString());
            }
            if (!entidadeDashboard.Equals(Constantes.CWB.CODIGO_ENTIDADES_DASHBOARD_CORRETOR))
            {
                entidadesNome.Add(row[colunaDescr].ToString());
            }
        }
        // Remaining positions in order: overdue totals, day threshold, the two date labels, both
        // chart maxima, month percentages, overdue labels and the descending distinct totals.
        jsonResult.Add(resultTempGraf3AtrasoEmissao);
        jsonResult.Add(_numerioDiasAtrasoEmissao);
        jsonResult.Add(traduzTipoDataParaNomeDeAtributoDataDeNegocio(default_dt_producao));
        jsonResult.Add(traduzTipoDataParaNomeDeAtributoDataDeNegocio(default_dt_atraso_emissao));

        //dates max y - barras verticais (1a parte)
        jsonResult.Add(valorMaxPorTotalApolices);
        //dates max y - barras horizontais (3a parte)
        jsonResult.Add(valorMaxTotatrasosxdias);
        jsonResult.Add(premios_corr_perc);
        jsonResult.Add(entidadesNome);
        jsonResult.Add(maioresValores.Values.ToList<double>());

        string jsonTemp = string.Empty;
        // Json.NET serialises the mixed list as a JSON array, nesting each inner list as an array
        // and each string or number as a value.
        jsonTemp = JsonConvert.SerializeObject(jsonResult);
        return jsonTemp;
    }
    
    /// <summary>
    /// Maps a date-type code to a column of apolices_elem. Null or any unlisted code takes the
    /// default branch and returns a fixed message string instead of throwing, and callers splice
    /// that string into SQL as is.
    /// </summary>
    private string traduzTipoDataParaCampoDaTabela(string argCodigoCampoTabela)
    {
        try
        {
            switch (argCodigoCampoTabela)
            {
                case "C":
                    return "apoe_dt_criacao";
                case "E":
                    return "apoe_dt_efetivacao";
                case "M":
                    return "apoe_dt_emissao";
                case "S":
                    return "apoe_dt_envio_seg";
                case "V":
                    return "apoe_vigencia_desde";
                default:
                    return "ERRO AO IDENTIFICAR TIPO CAMPO DATA";
            }
        }
        catch
        {
            throw new Exception("Não foi possível identificar o tipo de campo data de código " + cTelveTro.QuotedStr(argCodigoCampoTabela) + ".");
        }
    }

    /// <summary>
    /// Maps the same date-type codes to the short labels sent back in positions 5 and 6; null and
    /// unknown codes return the same fixed message string.
    /// </summary>
    private string traduzTipoDataParaNomeDeAtributoDataDeNegocio(string argCodigoAtributoData)
    {
        try
        {
            switch (argCodigoAtributoData)
            {
                case "C":
                    return "Dt. Criação";
                case "E":
                    return "Dt. Efet.";
                case "M":
                    return "Dt. Emissão";
                case "S":
                    return "Dt. Env.";
                case "V":
                    return "Dt. Vig.";
                default:
                    return "ERRO AO IDENTIFICAR TIPO CAMPO DATA";
            }
        }
        catch
        {
            throw new Exception("Não foi possível identificar o tipo de atributo data de código " + cTelveTro.QuotedStr(argCodigoAtributoData) + ".");
        }
    }

    /// <summary>
    /// Runs one query and returns its first result table. The finally block closes the database
    /// even when Fill throws, and the returned DataTable stays readable after closing because it
    /// holds its own copy of the rows.
    /// </summary>
    private DataTable commonFunctionGetData(string strQuery)
    {
        CDAO dao = new CDAO();
        dao.AbrirBanco();
        try
        {
            SqlConnection con = dao.Conexao();
            SqlDataAdapter sda = new SqlDataAdapter(strQuery, con);
            DataSet ds = new DataSet();
            sda.Fill(ds);
            return ds.Tables[0];
        }
        finally
        {
            dao.FecharBanco();
        }
    }
}

/// <summary>
/// Reverses the normal order of doubles so that sorted collections put the largest value first.
/// </summary>
public class DescendedDoubleComparer : Comparer<double>
{
    /// <summary>
    /// Returns 1 when y is larger, so x sorts after y; e.g. Compare(300, 500) is 1, so 500 comes
    /// before 300.
    /// </summary>
    public override int Compare(double x, double y)
    {
        if (y > x)
            return 1;
        else if (y == x)
            return 0;
        else
            return -1;
    }
}
