/*
 * Builds a Crystal Reports summary of one policy proposal, with its items, endorsements,
 * coverages, claim counts, loss-ratio totals and broker commission. geraRelatorio is the entry
 * point: it creates funcoes, which visualizaRel and Calcula_Comissao_Total_AE both need, and then
 * visualizaRel fills the dataset tables, loads the report file and sets its formula fields and
 * parameters. Parametros_Comuns and Inseri_Linhas_DataTable_Sinistros add SQL text to commands
 * that visualizaRel passes in. Every query binds the proposal number through the same CWB
 * parameter object, so each command clears its parameters in a finally block to free that object
 * for the next command.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;

using Meldarel.Lib;
using Meldarel.Lib.Constantes;
using CrystalDecisions.CrystalReports.Engine;

/// <summary>
/// Summary description for ClassResumoApolice
/// </summary>
public class CResumoApolice
{
    private string connectionString;
    /// <summary>
    /// Typed dataset shared by the methods: visualizaRel and Inseri_Linhas_DataTable_Sinistros fill
    /// its tables, and it becomes the report's data source. It is created once per instance.
    /// </summary>
    private dsCarteiraVigenteCorrPlan ds = new dsCarteiraVigenteCorrPlan();
    /// <summary>
    /// Null until geraRelatorio assigns it, so the report and commission code depend on
    /// geraRelatorio running first.
    /// </summary>
    private Meldarel.Lib.cTelveTro funcoes;
    private double vcomiss;
    /// <summary>
    /// Loss-ratio values written by ref in Calcula_Sinistralidade_Cliente_Apolice; some of them are
    /// later passed to the report as parameters.
    /// </summary>
    private double vpl_a, vpl_e, vtot_a, vtot_e, vtot, vpl, vinden, vtxsin;

    /// <summary>
    /// Passed by ref to every Calcula_Comiss_Corretor call, so each call sees the value the
    /// previous one left.
    /// </summary>
    private bool vtemprod;

    /// <summary>
    /// Used only to close its connection in the finally block of Calcula_Comissao_Total_AE.
    /// </summary>
    private CDAO _dao = new CDAO();

    /// <summary>
    /// Filter flags passed by ref to RelFiltroString in the FrmRenovCorr branch of
    /// Parametros_Comuns, so that call can change them.
    /// </summary>
    private bool _ChkfilialChecked;
    private bool _ChkCorretorChecked;
    private bool _ChkSeguradoraChecked;
    private bool _ChkRamoChecked;
    private bool _ChkGrupoChecked;
    private bool _ChkGrupoRamoChecked;

    private string _NumProposta;


    public CResumoApolice(string argConnectionString, string argNumProposta)
    {
        connectionString = argConnectionString;
        // The proposal number goes through protegerSqlInjection once here and is then used as a
        // bound parameter value in the queries.
        _NumProposta = cTelveTro.protegerSqlInjection(argNumProposta);
    }

    protected ReportDocument visualizaRel()
    {

        // Application["CS"] must be set; CControles supplies the brokerage name and the version
        // passed as report parameters at the end.
        CControles controles = new CControles(System.Web.HttpContext.Current.Application["CS"].ToString());

        SqlConnection con = new SqlConnection(connectionString);
        // Built from the same connection string; it loads logo data into ds before the dataset is
        // bound to the report.
        Meldarel.Lib.Logo.CLogo logo = new Meldarel.Lib.Logo.CLogo(con.ConnectionString, CWinbonus.getCaminhoAplicacaoWINBONUS(), "W");

        CUsuarioDAO usuarioDAO = new CUsuarioDAO();

        string tp_apolice;
        int lqtdsin;
        string feComiss;
        DataTable tb;
        SqlCommand cmd, cmdCoberturas;
        SqlDataAdapter da, da3;
        SqlCommand cmdCobs;
        ReportDocument rel;
        SqlCommand cmdAPOeOGlobal;
        SqlDataReader dr;
        ReportDocument relatorio;
        DataTable tbparcelas;
        
        try
        {
            tb = new System.Data.DataTable();

            con.Open();
            
            // First half of a UNION ALL: pending ('P'), non-cancelled endorsements ('E') that are
            // not cancellation endorsements and whose original proposal is a policy ('A').
            // NUM_PROPOSTA is the original policy number, so endorsement rows carry the policy's
            // number. numseq turns a negative item sequence into a positive one, e.g. -2 becomes
            // 2000000; non-negative sequences are kept as they are.
            cmd = new SqlCommand(@"SELECT m.modal_descricao, aei.apoeit_proprietario, aei.apoeit_objeto_seguro,
                 ae1.apoe_tipo_documento, 
                 ae.apoe_num_parcelas,
                 ae1.apoe_num_proposta_orig as NUM_PROPOSTA,
                 ae1.apoe_num_proposta,
                 ae.apoe_premio_total_orig, 
                 aei.apoeit_sequencial, 
                 ae.apoe_num_apolice, 
                 ae.apoe_tipo_apolice, 
                 ae.cliente, 
                 cli.cli_fantasia, 
                 ae.seguradora,
                 s.seg_codigo,
                 s.seg_fantasia, 
                 r.ramo,
                 r.ram_fantasia,
                 r.ram_codigo,
                 ae.apoe_vigencia_desde, 
                 ae.apoe_vigencia_ate, 
                 ae.apoe_prim_parc_antec,
                 gcli.grupo_cliente,
                 gcli.grucli_descricao,
                 cor.corretor,
                 cor.cor_codigo, 
                 cor.cor_fantasia, 
                 aei.apoeit_obs, 
                 ae.apoe_obs, 
                 aei.apoeit_tipo, 
                 ae.apoe_num_proposta_orig,
                ae.apoe_status,
                apoeit_cod_identificacao,
                 case when aei.apoeit_sequencial < 0 then aei.apoeit_sequencial * (-1000000) 
                     else aei.apoeit_sequencial end as numseq
         FROM apolices_elem ae, 
              apolices_elem ae1,
              seguradoras s,
              grupos_clientes gcli,
              corretores cor,
              apolice_elem_itens aei,
              ramos r, 
              clientes cli,
              modalidades m
         WHERE
          ae1.apoe_num_proposta_orig = ae.apoe_num_proposta 
         AND ae1.apoe_num_proposta = aei.apoe_num_proposta 
         AND ae.ramo = r.ramo 
         AND m.ramo = aei.ramo 
         AND m.modalidade = aei.modalidade 
         AND ae.seguradora = s.seguradora 
         AND ae.cliente = cli.cliente 
         AND ae.corretor = cor.corretor 
         AND gcli.grupo_cliente = cli.grupo_cliente 
         AND ae1.apoe_end_cancelamento = 'N'
         AND ae1.apoe_tipo_documento ='E' 
         AND ae1.apoe_status ='P'
         AND ae1.apoe_cancelada = 'N'
         AND ae1.apoe_num_proposta_orig in (select apoe_num_proposta from apolices_elem ae where ae.apoe_tipo_documento = 'A') ", con);

            Parametros_Comuns(cmd, "", false, DateTime.Now, DateTime.Now, "", ds, true, "Apolices.aspx", _NumProposta, 0, "", "", "", "", "", "", "", "", "");
            
            //Adiciona aos endossos apolices que não tiveram alterações de premio e status na emissao
            cmd.CommandText += @" UNION ALL 
            SELECT m.modal_descricao, aei.apoeit_proprietario, aei.apoeit_objeto_seguro,
                ae.apoe_tipo_documento, 
                ae.apoe_num_parcelas,
                ae.apoe_num_proposta as NUM_PROPOSTA,
                ae.apoe_num_proposta,
                ae.apoe_premio_total_orig, 
                aei.apoeit_sequencial, 
                ae.apoe_num_apolice, 
                ae.apoe_tipo_apolice, 
                ae.cliente, 
                cli.cli_fantasia, 
                ae.seguradora,
                s.seg_codigo,
                s.seg_fantasia, 
                r.ramo,
                r.ram_fantasia,
                r.ram_codigo,
                ae.apoe_vigencia_desde, 
                ae.apoe_vigencia_ate, 
                ae.apoe_prim_parc_antec,
                gcli.grupo_cliente,
                gcli.grucli_descricao,
                cor.corretor,
                cor.cor_codigo, 
                cor.cor_fantasia, 
                aei.apoeit_obs, 
                ae.apoe_obs, 
                aei.apoeit_tipo, 
                ae.apoe_num_proposta_orig,
                ae.apoe_status,
                apoeit_cod_identificacao,
                aei.apoeit_sequencial as numseq
        FROM seguradoras s 
        INNER JOIN (grupos_clientes gcli INNER JOIN (clientes cli 
                    INNER JOIN ((corretores cor 
                    INNER JOIN apolices_elem ae 
                        ON (cor.corretor = ae.corretor) 
                        AND (cor.corretor = ae.corretor)) 
                    INNER JOIN (ramos r 
                    INNER JOIN apolice_elem_itens aei 
                        ON r.ramo = aei.ramo)
                        ON (r.ramo = ae.ramo) 
                        AND (ae.apoe_num_proposta = aei.apoe_num_proposta)) 
                        ON cli.cliente = ae.cliente) 
                        ON gcli.grupo_cliente = cli.grupo_cliente) 
                        ON s.seguradora = ae.seguradora
        inner join modalidades m
            on m.ramo = aei.ramo
            and m.modalidade = aei.modalidade
        WHERE
        aei.apoeit_sequencial not in 
            (SELECT aei2.apoeit_sequencial 
            FROM apolices_elem ae2, apolice_elem_itens aei2
            WHERE ae2.apoe_num_proposta = aei2.apoe_num_proposta
            AND ae2.apoe_num_proposta_orig = ae.apoe_num_proposta
            AND ae2.apoe_tipo_documento ='E' 
            AND ae2.apoe_end_cancelamento = 'N'
            AND ae2.apoe_cancelada = 'N'
            AND ae2.apoe_status ='P')
        AND ae.apoe_tipo_documento = 'A' ";

            Parametros_Comuns(cmd, "", false, DateTime.Now, DateTime.Now, "", ds, false, "Apolices.aspx", _NumProposta, 0, "", "", "", "", "", "", "", "", "");

            da = new SqlDataAdapter();
            // Cleared before adding so the shared parameter object is not added to this command
            // twice.
            cmd.Parameters.Clear();

            try
            {
                cmd.Parameters.Add(CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = _NumProposta;

                da.SelectCommand = cmd;
                // Turned off so the fill does not throw when the union's rows break constraints
                // declared on the typed tables.
                ds.EnforceConstraints = false;
                da.Fill(ds.Tables["CarteiraVigentePorCorretorAnalitico"]);
            }
            finally
            {
                cmd.Parameters.Clear();
            }
            
            cmdCoberturas = new SqlCommand();
            da3 = new SqlDataAdapter();
            cmdCoberturas.Connection = con;
            // Coverages of the policy's own items, kept only when some amount, percentage, bonus
            // or note is set. cob_tipo 'A' is output as 'X', and ORDER BY cob_tipo sorts on that
            // output column, so type A coverages sort where X would.
            cmdCoberturas.CommandText =
            "SELECT ae.apoeit_sequencial, ae.apoe_num_proposta, cob.cob_descricao, cob.cob_sequencial, aeicob.apoeitcob_is, aeicob.apoeitcob_premio, aeicob.apoeitcob_franquia, apoeitcob_perc_franquia, " +
            " case when cob.cob_tipo = 'A' then 'X' else cob.cob_tipo end as cob_tipo, aeicob.apoeitcob_bonus_perc, aeicob.apoeitcob_bonus_anos, aeicob.apoeitcob_obs, aeicob.apoeitcob_excluida " +
            "FROM apolice_elem_itens ae, " + 
                 "apoeit_coberturas aeicob, " +
                 "coberturas cob " +
            "WHERE (ae.apoe_num_proposta = aeicob.apoe_num_proposta " +
                "AND ae.apoeit_sequencial = aeicob.apoeit_sequencial) " +
                "AND aeicob.cob_sequencial = cob.cob_sequencial " +
                "AND ((apoeitcob_is > 0) OR (apoeitcob_premio > 0) OR (apoeitcob_franquia >0) OR (apoeitcob_perc_franquia > 0) OR (cast(apoeitcob_obs as varchar) is not null) OR (apoeitcob_bonus_perc > 0) OR (apoeitcob_bonus_anos > 0)) " +
                "AND ae.apoe_num_proposta = " + CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " " +
            "ORDER BY cob_tipo, cob.cobertura"; 

            cmdCoberturas.Parameters.Clear();
            try
            {
                cmdCoberturas.Parameters.Add(CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = _NumProposta;
                da3.SelectCommand = cmdCoberturas;
                da3.Fill(ds.Tables["Coberturas"]);
            }
            finally
            {
                cmdCoberturas.Parameters.Clear();
            }

            // Reuses cmdCoberturas and da3; the called method replaces the command text. The
            // default type 0 fills Sinistros with claims whose indemnity coverage is not
            // COD_INDENIZACAO_SINISTRO_SEM_COBERTURA, and type 1 fills Sinistros_CNC with claims
            // whose coverage is that code.
            Inseri_Linhas_DataTable_Sinistros(cmdCoberturas, da3, _NumProposta);
            Inseri_Linhas_DataTable_Sinistros(cmdCoberturas, da3, _NumProposta, 1);

            // Logo data goes into ds here, ahead of the SetDataSource call that binds ds to the
            // report.
            logo.carregaLogosNoRelatorio(ds);
            
            // No policy rows means nothing to report; the exception below reaches the caller
            // wrapped by the catch block.
            if (ds.Tables["CarteiraVigentePorCorretorAnalitico"].Rows.Count != 0)
            {
                relatorio = new ReportDocument();
                // The report path is resolved under the site root through the current HTTP
                // request, so this needs a live HttpContext.
                relatorio.Load(HttpContext.Current.Server.MapPath("~/Relatorios/RCarteiraVigenteCorrPlan.rpt"));

                relatorio.SetDataSource(ds);

                // Loss ratio is computed for the client and proposal of the first row only. The
                // ref values filled here feed the TotalApolice, Indenizacao, ValorTotalEndesso,
                // TotalGeral and IND/PL parameters.
                funcoes.Calcula_Sinistralidade_Cliente_Apolice(Convert.ToInt32(ds.Tables["CarteiraVigentePorCorretorAnalitico"].Rows[0]["cliente"].ToString()), false, Meldarel.Lib.cTelveTro.protegerSqlInjection(ds.Tables["CarteiraVigentePorCorretorAnalitico"].Rows[0]["NUM_PROPOSTA"].ToString()), ref vpl_a, ref vpl_e, ref vtot_a, ref vtot_e, ref vpl, ref vtot, ref vinden, ref vtxsin);

                cmdAPOeOGlobal = new SqlCommand();
                cmdAPOeOGlobal.Connection = con;
                // Reads the proposal's type, status and broker, needed for the commission and for
                // the installment branch.
                cmdAPOeOGlobal.CommandText = @"select apoe_tipo_apolice, apoe_status, apoe_tipo_apolice, corretor from apolices_elem where apoe_num_proposta = " + CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA;

                cmdAPOeOGlobal.Parameters.Clear();
                try
                {
                    cmdAPOeOGlobal.Parameters.Add(CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = _NumProposta;
                    // The parameters can be cleared right after ExecuteReader because the command
                    // has already been sent.
                    dr = cmdAPOeOGlobal.ExecuteReader();
                }
                finally
                {
                    cmdAPOeOGlobal.Parameters.Clear();
                }


                if (dr.HasRows)
                {
                    dr.Read();

                    tp_apolice = dr["apoe_tipo_apolice"].ToString();

                    // Called while dr is still open on con. Calcula_Comissao_Total_AE opens its
                    // own connection, because a SqlConnection without multiple active result sets
                    // allows only one open reader.
                    vcomiss = Calcula_Comissao_Total_AE(_NumProposta, dr["apoe_status"].ToString(), dr["apoe_tipo_apolice"].ToString(), Convert.ToInt32(dr["corretor"].ToString()));

                }
                else
                {
                    // A proposal with no row stops the report, so tp_apolice is assigned on every
                    // path that continues.
                    throw new Exception("Nao foi possivel consultar os parametros para a execuçao do cálculo da comissao");
                }

                // Closing the reader frees con for the next commands on it.
                dr.Close();

                //Verifica se devera exibir a coluna Total no Relatorio
                if (CCritica.visualizaComissaoCorretor())
                    feComiss = "S";
                else
                    feComiss = "N";

                // Installment fields are set only when the policy type is "E"; for other types
                // these formula fields keep whatever the report file defines.
                if (tp_apolice == "E")      //endosso
                {
                    // Loads installments 1 and 2 at most, which is enough for the first value and
                    // one value standing for the rest.
                    cmdAPOeOGlobal.CommandText = @"SELECT apoepar_num_parcela, apoepar_dt_vencimento, apoepar_valor FROM apolice_elem_parcelas WHERE apoe_num_proposta = " + CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " AND apoepar_num_parcela > 0  AND apoepar_num_parcela <= 2";

                    da = new SqlDataAdapter();
                    tbparcelas = new DataTable();

                    cmdAPOeOGlobal.Parameters.Clear();
                    try
                    {
                        cmdAPOeOGlobal.Parameters.Add(CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = _NumProposta;
                        da.SelectCommand = cmdAPOeOGlobal;
                        da.Fill(tbparcelas);
                    }
                    finally
                    {
                        cmdAPOeOGlobal.Parameters.Clear();
                    }


                    // Crystal formula text here is a string literal, hence the single quotes. For
                    // example, 150.456 rounds to 150.46 and prints in the current culture's number
                    // format. The due date prints as a two-digit day, month and year.
                    relatorio.DataDefinition.FormulaFields["ValorPrimeiraParcela"].Text = "'" + Math.Round(Convert.ToDouble(tbparcelas.Rows[0]["apoepar_valor"].ToString()), 2) + "'";
                    relatorio.DataDefinition.FormulaFields["Vencimento"].Text = "'" + DateTime.Parse(tbparcelas.Rows[0]["apoepar_dt_vencimento"].ToString()).ToString("dd/MM/yy") + "'";

                    // A single installment gets the single-installment label. Otherwise the first
                    // installment gets its own label, and the second installment's value fills
                    // ValorDemais.
                    if (tbparcelas.Rows.Count == 1)
                    {
                        relatorio.DataDefinition.FormulaFields["TValorParcela"].Text = "'V. da Parcela:'";
                    }
                    else
                    {
                        relatorio.DataDefinition.FormulaFields["TValorParcela"].Text = "'V. 1ª Parcela:'";

                        relatorio.DataDefinition.FormulaFields["TValorDemais"].Text = "'V. Demais'";
                        relatorio.DataDefinition.FormulaFields["ValorDemais"].Text = "'" + Math.Round(Convert.ToDouble(tbparcelas.Rows[1]["apoepar_valor"].ToString()), 2) + "'";
                    }
                }

                // Looks for an endorsement of the policy (NUM_PROPOSTA of the first row) that has
                // an item with sequence 0; any match sets the open cancellation endorsement
                // message.
                cmdCobs = new SqlCommand(@"SELECT aei.apoe_num_proposta, aei.apoeit_sequencial 
                                           FROM apolices_elem ae, apolice_elem_itens aei
                                           WHERE ae.apoe_num_proposta = aei.apoe_num_proposta
                                           AND ae.apoe_num_proposta_orig = " + CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + @"  
                                           AND aei.apoeit_sequencial = 0", con);

                cmdCobs.Parameters.Clear();
                try
                {
                    cmdCobs.Parameters.Add(CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = ds.Tables["CarteiraVigentePorCorretorAnalitico"].Rows[0]["NUM_PROPOSTA"].ToString();
                    dr = cmdCobs.ExecuteReader();
                }
                finally
                {
                    cmdCobs.Parameters.Clear();
                }

                if (dr.HasRows)
                {
                    dr.Read();
                    relatorio.DataDefinition.FormulaFields["EndossoCancelamento"].Text = "'Endosso de Cancelamento em Aberto'";
                }
                dr.Close();

                lqtdsin = 0;
                // Claim count for the first row's proposal and item. A positive count such as 3
                // prints "( 3 ) Sinistro(s) Cadastrado(s).", -1 selects the
                // closed-without-indemnity text, and any other value leaves an empty literal.
                lqtdsin = funcoes.Retorna_QtdSinistrosADO (ds.Tables["CarteiraVigentePorCorretorAnalitico"].Rows[0]["NUM_PROPOSTA"].ToString(),int.Parse (ds.Tables["CarteiraVigentePorCorretorAnalitico"].Rows[0]["apoeit_sequencial"].ToString()));
                if (lqtdsin > 0)
                {
                    relatorio.DataDefinition.FormulaFields["SinCadastrados"].Text = "'( " + lqtdsin.ToString() + " ) Sinistro(s) Cadastrado(s).'";
                }
                else if (lqtdsin == -1)
                {
                    relatorio.DataDefinition.FormulaFields["SinCadastrados"].Text = "'Sinistro(s) Encerr. S/Indenização.'";
                }
                else
                {
                    relatorio.DataDefinition.FormulaFields["SinCadastrados"].Text = "''";
                }

                // passando parâmetros
                relatorio.SetParameterValue("ValoresRisco", funcoes.Calcula_Total_Valores_Risco(Meldarel.Lib.cTelveTro.protegerSqlInjection(ds.Tables["CarteiraVigentePorCorretorAnalitico"].Rows[0]["NUM_PROPOSTA"].ToString()), 0)); // 0 para APOLICES_ELEM
                relatorio.SetParameterValue("TotalApolice", vtot_a);
                relatorio.SetParameterValue("Indenizacao", vinden);
                relatorio.SetParameterValue("ValorTotalEndesso", vtot_e);
                relatorio.SetParameterValue("TotalGeral", vtot);
                relatorio.SetParameterValue("IND/PL", vtxsin);
                relatorio.SetParameterValue("Comissao", vcomiss);
                relatorio.SetParameterValue("ExibeComissao", feComiss);
                relatorio.SetParameterValue("RazaoSocialCorretora", controles.getRazaoSocial());
                relatorio.SetParameterValue("Versao", "v" + controles.getVersaoJalleVio());
                // Session["unome"] must exist; the user name prints upper-cased inside
                // parentheses.
                relatorio.SetParameterValue("Usuario", "(" + HttpContext.Current.Session["unome"].ToString().ToUpper() + ")");

                rel = relatorio;
            }
            else
                throw new Exception("Nenhuma linha encontrada");

        }
        catch (Exception ex)
        {
            // Every failure, including the two exceptions thrown above, is rethrown as a plain
            // Exception whose message starts with "Mensagem: ". The original exception is not
            // attached as an inner exception.
            throw new Exception("Mensagem: " + ex.Message);
        }
        finally
        {
            
            // Runs on every path. On success, the readers on con were already closed.
            if (con.State == ConnectionState.Open)
                con.Close();

            
        }

        // rel is assigned only on the success path; every other path throws before reaching this
        // line.
        return rel;
    }


    /// <summary>
    /// Returns the broker's commission on the proposal plus the commission on each non-cancelled
    /// endorsement pointing to it. Endorsements use their own number and status but the caller's
    /// policy type and broker. For example, 100 on the policy with endorsements of 20 and -5 gives
    /// 115.
    /// </summary>
    protected double Calcula_Comissao_Total_AE(string ArgPropApolice, string ArgStatus, string ArgTpApolice, int ArgCorretor)
    {
        SqlCommand cmd2 = new SqlCommand();
        SqlConnection con = new SqlConnection(connectionString);
        SqlDataReader dr;
        double lRetorno;

        // A Princípio, apólice responsável por Status Aprovada gera comissão
        lRetorno = funcoes.Calcula_Comiss_Corretor(ref vtemprod, ArgPropApolice, ArgStatus, ArgTpApolice, false, false, false, false, false, 0, 0, 0,
                    0, 0, ArgCorretor, -1, -1, "", "", true, "", true);

        try
        {
            cmd2.Connection = con;
            con.Open();
            // Unlike the report query, this takes endorsements of any status, not only pending
            // ones; each endorsement's status is passed on to Calcula_Comiss_Corretor.
            cmd2.CommandText = "SELECT apoe_num_proposta, apoe_status FROM apolices_elem ae WHERE apoe_tipo_documento = 'E' AND"
                + "\tapoe_num_proposta_orig = " + CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " AND apoe_cancelada = 'N'";

            cmd2.Parameters.Clear();
            try
            {
                cmd2.Parameters.Add(CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = ArgPropApolice;
                dr = cmd2.ExecuteReader();

                while (dr.Read())
                {
                    lRetorno = lRetorno + funcoes.Calcula_Comiss_Corretor(ref vtemprod, dr["apoe_num_proposta"].ToString(), dr["apoe_status"].ToString(), ArgTpApolice,
                        false, false, false, false, false, 0, 0, 0, 0, 0, ArgCorretor, -1, -1, "", "", true, "", true);
                }

                dr.Close();
            }
            finally
            {
                cmd2.Parameters.Clear();
            }

        }
        finally
        {
            // Closes the CDAO connection if it is open. An error from closing this method's own
            // connection is swallowed so it cannot replace the result or an earlier exception.
            if (_dao.Conexao().State == ConnectionState.Open)
                _dao.FecharBanco();

            try
            {
                if (con.State == ConnectionState.Open)
                    con.Close();
            }
            catch (Exception) { }
        }

        return lRetorno;
    }


    /// <summary>
    /// Appends WHERE conditions as SQL text to cmd.CommandText and adds no parameters itself. For
    /// sender FrmRenovCorr it adds cancellation, validity-date and lookup-table filters. For any
    /// other sender it adds only a placeholder comparison on the proposal number: on ae1 for the
    /// first SELECT and on ae otherwise. This class calls it only with Apolices.aspx, so the second
    /// branch is the one used here.
    /// </summary>
    protected void Parametros_Comuns(SqlCommand cmd, string ArgCliTipoPessoa, bool ArgVigente, DateTime ArgDesde, DateTime ArgAte, string ArgClienteLookupVale, DataSet ds, bool Primeiro_Select, 
                                string argFormSender, string argProposta, int argRenov_NRenov_Ambas, string argVigenciaDesde, string argVigenciaAte, string argCorretor, string argCliente, string argGrupoCliente,
                                string argSeguradora, string argRamo, string argGrupoRamo, string argFilial, int argTipoPessoa = 2, int argStatus = 2)
    {

        if (argFormSender.Equals("FrmRenovCorr"))
        {

            cmd.CommandText += " AND ae.apoe_cancelada = 'N'";
            // Vigente means still in force today: vigencia_ate on or after today's date, written
            // as quoted yyyy-MM-dd. Otherwise vigencia_desde must fall between ArgDesde and
            // ArgAte, with both ends included.
            if (ArgVigente)
                cmd.CommandText += " AND ae.apoe_vigencia_ate >= " + cTelveTro.QuotedStr(DateTime.Now.ToString("yyyy-MM-dd")) + " ";
            else
            {
                cmd.CommandText += " AND ae.apoe_vigencia_desde >= " + cTelveTro.QuotedStr(ArgDesde.ToString("yyyy-MM-dd"));
                cmd.CommandText += " AND ae.apoe_vigencia_desde <= " + cTelveTro.QuotedStr(ArgAte.ToString("yyyy-MM-dd"));
            }
            // Each RelFiltroString result is appended as is. The call receives a table from the ds
            // parameter, which shadows the field of the same name.
            cmd.CommandText += funcoes.RelFiltroString(ref _ChkfilialChecked, ds.Tables["filiais"], "filial", false, "ae.filial", true);
            cmd.CommandText += funcoes.RelFiltroString(ref _ChkCorretorChecked, ds.Tables["corretores"], "corretor", false, "ae.corretor");
            // A non-blank client lookup must parse as an integer, or int.Parse throws a
            // FormatException.
            if (ArgClienteLookupVale.Trim() != "")
                cmd.CommandText += " AND ae.cliente = " + (int.Parse(ArgClienteLookupVale)).ToString();

            cmd.CommandText += funcoes.RelFiltroString(ref _ChkSeguradoraChecked, ds.Tables["seguradoras"], "seguradora", false, "ae.seguradora");
            cmd.CommandText += funcoes.RelFiltroString(ref _ChkRamoChecked, ds.Tables["ramos"], "ramo", false, "ae.ramo");
            cmd.CommandText += funcoes.RelFiltroString(ref _ChkGrupoChecked, ds.Tables["grupos"], "grupo_cliente", true, "gcli.grupo_cliente");
            cmd.CommandText += funcoes.RelFiltroString(ref _ChkGrupoRamoChecked, ds.Tables["grupo_ramos"], "grupo_ramo", true, "r.grupo_ramo");
        }
        else
        {
            // Rows of the first SELECT are filtered by their original proposal (ae1), and rows of
            // the second by the proposal itself (ae).
            if (Primeiro_Select)
                cmd.CommandText += (" AND ae1.apoe_num_proposta_orig = ");
            else
                cmd.CommandText += (" AND ae.apoe_num_proposta = ");

            cmd.CommandText += CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA;
        }
    }


    /// <summary>
    /// Counts distinct claims per proposal, item and indemnity coverage for ArgProposta, and fills
    /// the rows into one of two tables of ds. The text of cmd3 is replaced, not appended to, so any
    /// earlier text on the passed command is lost.
    /// </summary>
    public void Inseri_Linhas_DataTable_Sinistros(SqlCommand cmd3, SqlDataAdapter da2, String ArgProposta, int tipo_sinistro = 0)
    {
        cmd3.CommandText = @"select ae.apoe_num_proposta ,
                             se.apoeit_sequencial,
                             ind.cob_sequencial,
                             count(distinct se.sin_num_proposta)
                             as total_sinistro
                             from (apolices_elem ae
                             inner join sinistros_elem se on
                             (se.apoe_num_proposta = ae.apoe_num_proposta))
                             inner join indenizacoes ind
                             on ( se.sin_num_proposta = ind.sin_num_proposta) " +
                              " where ae.apoe_num_proposta =  " + CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " ";
        // Type 0 keeps indemnities whose coverage differs from
        // COD_INDENIZACAO_SINISTRO_SEM_COBERTURA; any other value keeps only that coverage code.
        // For example, tipo_sinistro 1 appends AND ind.cob_sequencial = followed by the code.
        string operador;
        // caso 0 Tabela sinistros
       
        if (tipo_sinistro != 0)
        {
            operador = "=";
        }
        else
        {
            operador = "<>";
        }

        cmd3.CommandText += " AND ind.cob_sequencial " + operador +CWB.COD_INDENIZACAO_SINISTRO_SEM_COBERTURA + " ";
        cmd3.CommandText += " Group by  ae.apoe_num_proposta, se.apoeit_sequencial, ind.cob_sequencial";

        cmd3.Parameters.Clear();
        try
        {
            cmd3.Parameters.Add(CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = ArgProposta;
            da2.SelectCommand = cmd3;
            // The target table follows the same choice: Sinistros for type 0 and Sinistros_CNC
            // otherwise.
            if (tipo_sinistro == 0)
                da2.Fill(ds.Tables["Sinistros"]);
            else
                da2.Fill(ds.Tables["Sinistros_CNC"]);
        }
        finally
        {
            cmd3.Parameters.Clear();
        }
    }

    /// <summary>
    /// Creates a new cTelveTro on each call before building the report, since visualizaRel and the
    /// commission method both use funcoes.
    /// </summary>
    public ReportDocument geraRelatorio()
    {
        funcoes = new cTelveTro(connectionString);
        
        return visualizaRel();
    }
}
