/*
 * Computes a broker's commission on a proposal, and counts the claims on a proposal, by building
 * SQL text and running it on the shared connection conn, reading results through the shared
 * readers drReader3 and drReader. Calcula_Comiss_Corretor may first get the policy-cost commission
 * from Calcula_Comiss_Cor_Custo_Apolice. It then either reverses the commission received on parcel
 * 1 for an endorsement, or builds one of three commission queries: endorsed policies valued by
 * coverage, endorsed policies valued by sub-branch, or new policies valued by parcel. The Usa_
 * flags decide whether each value in those queries is a caller-supplied literal or a table column.
 * Retorna_QtdSinistrosADO sums two claim counts and turns them into one code. Both methods open
 * conn on entry and close it in finally, so it must be closed when either is called.
 */
using Newtonsoft.Json;
using System;
using System.Linq;
using System.Security;
using Meldarel.Lib.Constantes;
using System.Windows.Forms;
using System.Data;
using System.Xml.Serialization;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Data.SqlClient;

namespace Meldarel.Lib
{
    public partial class cTelveTro
    {
        /*********************************** CALCULA COMISSAO DE CORRETOR ***********************************/
        public double Calcula_Comiss_Corretor(ref bool temprod, string proposta, string status, string
            tipo_apolice, Boolean Usa_Num_Parcelas, Boolean Usa_Valor_PLiq, Boolean Usa_Valor_AdFrac,
            Boolean Usa_Desc_Perc, Boolean Usa_Perc_Comiss, int Numero_Parcelas, double Valor_PLiq,
            double Valor_AdFrac, double Valor_Desc_Perc, double Valor_Perc_Comiss, int corretor,
            int parcela, int tipo_mov, String tipo_lanc = "", string sub_ramo = "", Boolean argIntegral = false,
            string argCancelada = "", bool ArgConsidCustAp = true)
        {
            // The finally block at the end closes drReader3, disposes this local command and
            // closes conn on every exit, including the early returns.
            conn.Open();
            SqlCommand cmd = new SqlCommand();
            cmd.Connection = conn;
            // The proposal number passes through protegerSqlInjection and is later bound as the
            // CWB proposal parameter; corretor, parcela and the numeric literals are written
            // straight into the SQL text.
            proposta = protegerSqlInjection(proposta);

            double Comiss_Corretor, Comissao, Comissao_Aux;
            double VustoAp = 0;

            try
            {
                // temprod is reset so that a caller sees false unless a commission row is actually
                // read below.
                Comiss_Corretor = 0;
                temprod = false;

                // BuscaAdic is true only for an integral calculation on a status D proposal whose
                // cancellation flag was not supplied. It makes each query also select
                // apoe_cancelada, so the flag can be read from the first result row.
                Boolean BuscaAdic = argIntegral && (argCancelada == "") && (status == "D");

                VustoAp = 0;


                // && binds tighter than ||. The policy-cost commission is therefore computed when
                // the call is integral with ArgConsidCustAp set, when tipo_mov is 0, or when the
                // call is not integral and tipo_mov is -1.
                if (argIntegral && ArgConsidCustAp || (tipo_mov == 0) || ((!argIntegral) && (tipo_mov == -1)))
                {
                    // Exceptions from this call are not caught by the inner catch blocks; they
                    // pass through the outer finally to the caller.
                    VustoAp = Calcula_Comiss_Cor_Custo_Apolice(proposta, corretor, parcela, tipo_lanc, argIntegral);

                    if (tipo_mov == 0 && !argIntegral)
                    {
                        // For a non-integral call with tipo_mov 0, the result starts from the cost
                        // commission and later amounts are added to it. Integral calls add the
                        // cost commission after the aggregated total instead.
                        Comiss_Corretor = VustoAp;
                    }
                }

                // The shared connection is reopened if it is closed at this point, so the
                // commission queries can run after the cost step.
                if (conn.State == System.Data.ConnectionState.Closed)
                {
                    conn.Open();
                }

                //Ajuste feito para calcular o cancelamento de endosso de cancelamento
                if (!argIntegral && tipo_lanc == "E" && parcela == 1)
                {
                    try
                    {
                        string aux_cmdText;
                        string mSubRamo;
                        // An empty sub_ramo adds no sub-branch predicate, but @sub_ramo is still
                        // bound below.
                        if (sub_ramo == "")
                        {
                            mSubRamo = "";
                        }
                        else
                        {
                            mSubRamo = " and sub_ramo = @sub_ramo ";
                        }

                        if (status != "D")  //somar valores em coberturas
                        {
                            // The derived table tabela yields the proposal's total premium, summed
                            // over item coverages joined to their branch. It is cross-joined into
                            // the main query and appears in its GROUP BY.
                            aux_cmdText = "(select sum (apoeitcob_premio) as tot_premio " +
                                " from apoeit_coberturas aec, ramos_coberturas rc, apolice_elem_itens aei" +
                                " where aei.apoe_num_proposta = aec.apoe_num_proposta and " +
                                "       aec.cob_sequencial = rc.cob_sequencial and " +
                                "       rc.ramo = aei.ramo " +
                                mSubRamo +
                                " and " +
                                "       aec.apoe_num_proposta = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + ") as tabela ";
                        }
                        else   //somar valores em subramos
                        {
                            // For status D the total premium comes from the per-sub-branch premium
                            // rows instead of from the coverages.
                            aux_cmdText = "(select sum (apoepremio_premio) as tot_premio " +
                                " from apoe_premio_subramo " +
                                " where apoe_num_proposta = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " " +
                                mSubRamo + ") as tabela ";
                        }

                        // Sums what this broker has already received on parcel 1 of normal
                        // launches (lan_status 'P', tipo_lancamento 'N'), grouped by total premium
                        // and payment type. Only the first row is read.
                        cmd.CommandText = "select sum (lan_valor_recebido) as comissao, comcor_tipo_pagto, max (lan_perc_comiss_recebido) as comcorperc_perc_comissao, tot_premio " +
                                            "from lancamentos l, comiss_corretor cc, " + aux_cmdText + "where l.apoe_num_proposta = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " " + mSubRamo +
                                            " and l.apoe_num_proposta = cc.apoe_num_proposta and cc.corretor = l.corretor and lan_status = 'P' and l.corretor = " + corretor +
                                            " and apoepar_num_parcela = 1 and tipo_lancamento = 'N' group by tot_premio, comcor_tipo_pagto";

                        // Parameters are cleared before binding and again in finally, because cmd
                        // is reused for later statements.
                        cmd.Parameters.Clear();
                        try
                        {
                            cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = proposta;
                            cmd.Parameters.AddWithValue("@sub_ramo", sub_ramo ?? "");
                            drReader3 = cmd.ExecuteReader();
                        }
                        finally { cmd.Parameters.Clear(); };
                        drReader3.Read();
                        Comiss_Corretor = (-1 * Convert.ToDouble(drReader3["comissao"].ToString()));
                        if (!Usa_Perc_Comiss)
                        {
                            Convert.ToDouble(drReader3["comcorperc_perc_comissao"].ToString());
                        }
                        drReader3["comcor_tipo_pagto"].ToString();
                        drReader3.Close();
                        // This path returns the value unrounded; the main path rounds it to two
                        // decimals.
                        return Comiss_Corretor;
                    }
                    catch
                    {
                        return 0;
                    }

                }
                else
                {
                    String aux_cmd;
                    string aux_Tab;
                    string aux_sub_ramo;
                    string aux_cmd_From;
                    String aux_Perc_Desc;
                    string aux_Group;
                    string aux_Campos;
                    string aux_Premio_Liq;
                    string aux_Adic_Frac;

                    // Every fragment starts empty, so a fragment that is not needed adds nothing
                    // to the SQL text.
                    aux_Tab = "";
                    aux_cmd = "";
                    aux_cmd_From = "";
                    aux_sub_ramo = "";
                    aux_Perc_Desc = "";
                    aux_Group = "";
                    aux_Campos = "";

                    // For endorsed policies ('E'), apolices_elem is joined only when a Usa_ flag
                    // is false or BuscaAdic needs apoe_cancelada. Each table column pulled in is
                    // appended to aux_Group, because it appears outside aggregates in the SELECT.
                    // aux_sub_ramo collects the same extra columns for the outer GROUP BY of the
                    // integral query.
                    if (tipo_apolice == "E")
                    {
                        if (!Usa_Valor_PLiq || !Usa_Valor_AdFrac || !Usa_Desc_Perc || !Usa_Num_Parcelas || BuscaAdic)
                        {
                            aux_Tab = " apolices_elem ae,  ";
                            aux_cmd = " aec.apoe_num_proposta = ae.apoe_num_proposta and ";

                            if (!Usa_Valor_PLiq)
                            {
                                aux_Group = " , apoe_premio_liquido_orig";
                            }

                            if (!Usa_Valor_AdFrac)
                            {
                                aux_Group = aux_Group + " , apoe_adicfrac_valor_orig";
                            }

                            if (!Usa_Num_Parcelas)
                            {
                                aux_Group = aux_Group + ", apoe_num_parcelas ";
                                aux_sub_ramo = ", apoe_num_parcelas";
                            }

                            // The discount column is grouped and selected only for the coverage
                            // query (status other than D); the sub-branch query applies no
                            // discount.
                            if (!Usa_Desc_Perc && status != "D")
                            {
                                aux_Group = aux_Group + ", apoe_desc_perc";
                                aux_sub_ramo = aux_sub_ramo + ", apoe_desc_perc";
                                aux_Campos = " apoe_desc_perc, ";
                            }
                        }

                        // Each value below becomes either a literal written in the invariant
                        // culture, or the name of the stored column. With the invariant culture, a
                        // premium of 1234.5 is written as 1234.5 instead of a comma form under
                        // another culture.
                        if (Usa_Valor_PLiq)
                        {
                            aux_Premio_Liq = Valor_PLiq.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            aux_Premio_Liq = "apoe_premio_liquido_orig";
                        }

                        if (Usa_Valor_AdFrac)
                        {
                            aux_Adic_Frac = Valor_AdFrac.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            aux_Adic_Frac = "apoe_adicfrac_valor_orig";
                        }

                        if (Usa_Desc_Perc)
                        {
                            // aux_Field_Desc_Perc feeds the discount factor that the coverage
                            // query builds.
                            aux_Field_Desc_Perc = Valor_Desc_Perc.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            aux_Field_Desc_Perc = "apoe_desc_perc";
                        }

                        // If the caller supplies the parcel count, no column is selected.
                        // Otherwise "apoe_num_parcelas, " (with its trailing comma) goes into the
                        // select and group lists and is read back into Numero_Parcelas.
                        if (Usa_Num_Parcelas)
                        {
                            aux_Field_Num_Parc = "";
                        }
                        else
                        {
                            aux_Field_Num_Parc = "apoe_num_parcelas, ";
                        }

                    }
                    else  //apolices novas
                    {
                        // For new policies, literals are used only when a premium is supplied for
                        // one specific parcel. Parcela -1, or no supplied premium, switches to the
                        // per-parcel rows of apolice_elem_parcelas: apoepar_num_parcela becomes
                        // the parcel expression and the premium column joins the select list for
                        // the outer sum.
                        if (Usa_Valor_PLiq && parcela != -1)
                        {
                            aux_Field_Parcela = parcela.ToString();
                            aux_Premio_Liq = Valor_PLiq.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            aux_Premio_Liq = "apoepar_premio_liq";
                            aux_Field_Parcela = "apoepar_num_parcela";
                            aux_Campos = " apoepar_premio_liq, ";
                            aux_Tab = " apolice_elem_parcelas ae,  ";
                            aux_cmd = " aec.apoe_num_proposta = ae.apoe_num_proposta and ";
                        }

                        if (Usa_Valor_AdFrac)
                        {
                            aux_Adic_Frac = Valor_AdFrac.ToString(System.Globalization.CultureInfo.InvariantCulture);
                        }
                        else
                        {
                            aux_Adic_Frac = "apoe_adicfrac_valor_orig";
                        }

                        // apolices_elem is appended to aux_Tab, not put in its place, when the
                        // fractioning addition must come from it or apoe_cancelada is needed.
                        if (!Usa_Valor_AdFrac || BuscaAdic)
                        {
                            aux_Tab = aux_Tab + " apolices_elem a, ";
                            aux_cmd = aux_cmd + "cc.apoe_num_proposta = a.apoe_num_proposta and ";
                        }

                    }

                    // The commission percentage is a literal when Usa_Perc_Comiss is set.
                    // Otherwise the per-sub-branch column is used, and it must also join the GROUP
                    // BY.
                    if (Usa_Perc_Comiss)
                    {
                        aux_Perc_Desc = Valor_Perc_Comiss.ToString(System.Globalization.CultureInfo.InvariantCulture);
                    }
                    else
                    {
                        aux_Perc_Desc = "comcorperc_perc_comissao";
                        aux_Group = aux_Group + ", comcorperc_perc_comissao";
                    }

                    try
                    {
                        cmd.Connection = conn;
                        if (tipo_apolice == "E")
                        {
                            if (status != "D")
                            {
                                // aux_cmd_From holds the discount factor applied to both premium
                                // and commission: a discount of 10 gives * ((100.0 - 10) / 100.0),
                                // that is 0.9.
                                aux_cmd_From = " * ((100.0 - " + aux_Field_Desc_Perc + ") / 100.0) ";
                                // In integral mode the per-sub-branch query becomes a derived
                                // table, and this outer select totals commission and premium per
                                // incidence flag and payment type. Otherwise CommandText is still
                                // empty on the new command, so the appends below start the
                                // statement.
                                if (argIntegral)
                                {
                                    cmd.CommandText = "select sum (comissao) as total_comissao, incide_adic, " + aux_Field_Num_Parc + " comcor_tipo_pagto, sum (premio_liq) as PLIQ " + " from (";
                                }

                                // Per sub-branch, premium is the coverage sum, plus its share of
                                // the fractioning addition (sum / net premium * addition) when
                                // comcor_incide_adic_frac is 'S' and the addition is positive,
                                // then discounted. Commission applies perc * comcor_base_comis /
                                // 100 percent to each part. Example: coverage 500, net 1000,
                                // addition 40, perc 20, base 100, discount 10 gives premium (500 +
                                // 20) * 0.9 = 468 and commission (100 + 4) * 0.9 = 93.6. A zero
                                // net premium yields 0, so nothing is divided by it.
                                cmd.CommandText = cmd.CommandText.ToString() + "SELECT distinct (rc.sub_ramo), " +
                                                    aux_Perc_Desc + " as comcorperc_perc_comissao, " + aux_Field_Num_Parc + "comcor_tipo_pagto, comcor_incide_adic_frac incide_adic, " + aux_Campos +
                                                    "cast (case when " + aux_Premio_Liq +
                                                    " = 0 then 0 " +
                                                    "     when (comcor_incide_adic_frac = 'S') and (" + aux_Adic_Frac + " > 0) then " +
                                                    "         (sum (apoeitcob_premio) + ((sum (apoeitcob_premio) / " + aux_Premio_Liq + " * " + aux_Adic_Frac + "))) " + aux_cmd_From +
                                                    "     else " +
                                                    "         (sum (apoeitcob_premio)) " + aux_cmd_From + " end as numeric (20, 5)) as premio_liq," +
                                                    " cast (case when " + aux_Premio_Liq + " = 0 then 0" +
                                                    "     when (comcor_incide_adic_frac = 'S') and (" + aux_Adic_Frac + " > 0) then" +
                                                    "         ((sum (apoeitcob_premio) * (" + aux_Perc_Desc + " * comcor_base_comis/100) / 100) +" +
                                                    "             ((sum (apoeitcob_premio) / " + aux_Premio_Liq + " * " + aux_Adic_Frac + ") * ("
                                                                + aux_Perc_Desc + " * comcor_base_comis/100) / 100)) " + aux_cmd_From +
                                                    "     else" +
                                                    "         ((sum (apoeitcob_premio) * (" + aux_Perc_Desc + " * comcor_base_comis/100) / 100)) " + aux_cmd_From +
                                                    " end as numeric (20, 5)) as comissao" +
                                                    "   from " + aux_Tab +
                                                    "       apoeit_coberturas aec, ramos_coberturas rc, " +
                                                    "       comiss_corretor_perc as ccor, comiss_corretor as cc where " + aux_cmd +
                                                    "       aec.apoe_num_proposta = ccor.apoe_num_proposta and aec.apoe_num_proposta = cc.apoe_num_proposta and cc.corretor = ccor.corretor and rc.ramo = ccor.ramo and rc.sub_ramo = ccor.sub_ramo and aec.cob_sequencial = rc.cob_sequencial " +
                                                    "  AND aec.apoe_num_proposta = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " ";

                                // The sub-branch filter is added only when sub_ramo is not empty;
                                // @sub_ramo is bound either way.
                                if (sub_ramo != "")
                                {
                                    cmd.CommandText = cmd.CommandText.ToString() + " AND rc.sub_ramo = @sub_ramo ";
                                }

                                cmd.CommandText = cmd.CommandText.ToString() + " AND ccor.corretor = " + corretor + " ";
                                cmd.CommandText = cmd.CommandText.ToString() + "group by rc.sub_ramo, comcor_incide_adic_frac, comcor_tipo_pagto, comcor_base_comis, comcor_incide_adic_frac " + aux_Group;

                                // Integral mode closes the derived table and groups the totals;
                                // aux_sub_ramo starts with a comma, so it extends that GROUP BY
                                // list. Non-integral mode keeps one row per sub-branch, in
                                // sub-branch order, for the loop further down.
                                if (argIntegral)
                                {
                                    cmd.CommandText = cmd.CommandText.ToString() + ") as tabela group by incide_adic, comcor_tipo_pagto " + aux_sub_ramo;
                                }
                                else
                                {
                                    cmd.CommandText = cmd.CommandText.ToString() + " order by rc.sub_ramo";
                                }
                            }
                            else //Valor em Subramo
                            {
                                // The sub-branch variant takes each row's premium from
                                // apoe_premio_subramo. It uses the same addition share and
                                // commission formula, with no discount factor. BuscaAdic adds
                                // apoe_cancelada to the inner select, the outer select and the
                                // outer GROUP BY together, so all three stay consistent.
                                if (argIntegral)
                                {
                                    cmd.CommandText = cmd.CommandText.ToString() + "select sum (comissao) as total_comissao, incide_adic, " + aux_Field_Num_Parc;
                                    if (BuscaAdic)
                                    {
                                        cmd.CommandText = cmd.CommandText.ToString() + "apoe_cancelada, ";
                                    }

                                    cmd.CommandText = cmd.CommandText.ToString() + "comcor_tipo_pagto, sum (premio_liq) as PLIQ " + " from (";
                                }

                                cmd.CommandText = cmd.CommandText.ToString() + "SELECT aec.sub_ramo, " +
                                                    aux_Perc_Desc + " as comcorperc_perc_comissao, comcor_incide_adic_frac incide_adic, ";
                                if (BuscaAdic)
                                {
                                    cmd.CommandText = cmd.CommandText.ToString() + "apoe_cancelada, ";
                                }


                                cmd.CommandText = cmd.CommandText.ToString() + aux_Field_Num_Parc + " comcor_tipo_pagto, cast (case when " + aux_Premio_Liq +
                                                    " = 0 then 0 " +
                                                    "     when (comcor_incide_adic_frac = 'S') and (" + aux_Adic_Frac + " > 0) then " +
                                                    "         apoepremio_premio + (apoepremio_premio / " + aux_Premio_Liq + " * " + aux_Adic_Frac + ") " +
                                                    "     else apoepremio_premio end as numeric (20, 5)) as premio_liq," +
                                                    " cast (case when " + aux_Premio_Liq + " = 0 then 0" +
                                                    "     when (comcor_incide_adic_frac = 'S') and (" + aux_Adic_Frac + " > 0) then" +
                                                    "         (apoepremio_premio * (" + aux_Perc_Desc + " * comcor_base_comis/100) / 100) +" +
                                                    "             ((apoepremio_premio / " + aux_Premio_Liq + " * " + aux_Adic_Frac + ") * ("
                                                                + aux_Perc_Desc + " * comcor_base_comis/100) / 100)" +
                                                    "     else (apoepremio_premio * (" + aux_Perc_Desc + " * comcor_base_comis/100) / 100)" +
                                                    " end as numeric (20, 5)) as comissao" +
                                                    "   from " + aux_Tab +
                                                    "       apoe_premio_subramo aec, " +
                                                    "       comiss_corretor_perc as ccor, comiss_corretor as cc where " + aux_cmd +
                                                    "       aec.apoe_num_proposta = ccor.apoe_num_proposta and aec.apoe_num_proposta = cc.apoe_num_proposta and cc.corretor = ccor.corretor and aec.sub_ramo = ccor.sub_ramo " +
                                                    " and aec.apoe_num_proposta = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " ";

                                if (sub_ramo != "")
                                {
                                    cmd.CommandText = cmd.CommandText.ToString() + " AND aec.sub_ramo = @sub_ramo ";
                                }

                                cmd.CommandText = cmd.CommandText.ToString() + " AND ccor.corretor = '" + corretor + "' ";

                                if (argIntegral)
                                {
                                    // aux_Field_Num_Parc is either empty or ends with a comma, so
                                    // the group list is valid in both cases.
                                    cmd.CommandText = cmd.CommandText.ToString() + ") as tabela group by incide_adic, " + aux_Field_Num_Parc + " comcor_tipo_pagto";
                                    if (BuscaAdic)
                                    {
                                        cmd.CommandText = cmd.CommandText.ToString() + ", apoe_cancelada";
                                    }
                                }
                                else
                                {
                                    cmd.CommandText = cmd.CommandText.ToString() + "order by aec.sub_ramo";
                                }


                            } //FIM Valor em Subramo
                        }

                        else  //apolices novas
                        {
                            // For new policies, the outer sum pays commission on a parcel only if
                            // its number is within comcorperc_parcela_ate or the rate is vitalicio
                            // 'S'. The formula is (premium + vfrac) * (comiss * comcor_base_comis
                            // / 100) / 100. Example: premium 300, addition 12 with incidence 'S',
                            // comiss 10 and base 100 give 312 * 0.1 = 31.2.
                            cmd.CommandText = cmd.CommandText.ToString() + "select sum (cast (case when (nparc <= ate) or vitalicio = 'S' then (" + aux_Premio_Liq + " + vfrac) * (comiss * comcor_base_comis / 100) / 100 else 0 end as numeric (20, 5)) ) as total_comissao, ";
                            if (parcela != -1)
                            {
                                // max(comiss) is returned only when one specific parcel is
                                // requested.
                                cmd.CommandText = cmd.CommandText.ToString() + "max (comiss) as comcorperc_perc_comissao, ";
                            }

                            if (BuscaAdic)
                            {
                                cmd.CommandText = cmd.CommandText.ToString() + "apoe_cancelada, ";
                            }

                            // The parcela argument itself comes back as apoe_num_parcelas. So when
                            // Usa_Num_Parcelas is false, Numero_Parcelas is read back as that
                            // value, for example -1.
                            cmd.CommandText = cmd.CommandText.ToString() + "incide_adic, comcor_tipo_pagto, " + parcela.ToString() + " as apoe_num_parcelas,  sum (premio_liq) as PLIQ " + " from (";

                            // Each inner row covers one percentage band, and one parcel when
                            // reading apolice_elem_parcelas. It carries the parcel number as nparc
                            // and the band end as ate, and its premio_liq already includes the
                            // addition when that applies.
                            cmd.CommandText = cmd.CommandText.ToString() + @"select " + aux_Campos + aux_Field_Parcela + " nparc, comcorperc_parcela_ate ate, comcor_incide_adic_frac as incide_adic, comcor_tipo_pagto, ";
                            if (BuscaAdic)
                            {
                                cmd.CommandText = cmd.CommandText.ToString() + "apoe_cancelada, ";
                            }

                            cmd.CommandText = cmd.CommandText.ToString() + aux_Perc_Desc + @" as comiss, vitalicio, comcor_base_comis, cast (case when comcor_incide_adic_frac = 'S' then " + aux_Premio_Liq + " + " + aux_Adic_Frac + @" else " + aux_Premio_Liq + @" end as numeric (20, 5)) as premio_liq, cast (case when comcor_incide_adic_frac = 'S' then " + aux_Adic_Frac + @" else 0 end as numeric (20, 5)) as vfrac from " + aux_Tab + @" comiss_corretor_perc aec, comiss_corretor cc where 
                                                    " + aux_cmd + @"
                                                    aec.apoe_num_proposta = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + @"
                                                    and aec.apoe_num_proposta = cc.apoe_num_proposta and cc.corretor = aec.corretor ";

                            cmd.CommandText = cmd.CommandText.ToString() + " AND aec.corretor = " + corretor + " ";

                            // A specific parcel limits the rows to that parcel; -1 keeps every
                            // parcel.
                            if (parcela != -1)
                            {
                                cmd.CommandText = cmd.CommandText.ToString() + " AND " + aux_Field_Parcela + " = " + parcela + " ";
                            }

                            // A band applies when comcorperc_parcela_de <= parcel <=
                            // comcorperc_parcela_ate. A vitalicio 'S' band also applies to any
                            // parcel after its end, and the outer case accepts those rows through
                            // vitalicio.
                            cmd.CommandText = cmd.CommandText.ToString() + " AND (((comcorperc_parcela_de <= " + aux_Field_Parcela + ")  AND comcorperc_parcela_ate >= " +
                                                                            aux_Field_Parcela + ") or ((vitalicio = 'S') and (comcorperc_parcela_ate < " +
                                                                            aux_Field_Parcela + ")))" +
                                                                            ") as tabela1 group by incide_adic, comcor_tipo_pagto";
                            if (BuscaAdic)
                            {
                                cmd.CommandText = cmd.CommandText.ToString() + ", apoe_cancelada";
                            }
                        } //fim apolices novas


                        // Same binding pattern as above; clearing in finally means a failed
                        // ExecuteReader leaves no parameters behind for the next statement.
                        cmd.Parameters.Clear();
                        try
                        {
                            cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = proposta;
                            cmd.Parameters.AddWithValue("@sub_ramo", sub_ramo ?? "");
                            drReader3 = cmd.ExecuteReader();
                        }
                        finally { cmd.Parameters.Clear(); };
                        // Only the first row is read here. An empty result makes the first column
                        // access throw, and the catch returns 0.
                        drReader3.Read();
                        if (BuscaAdic)
                        {
                            // In the BuscaAdic case the cancellation flag is read from the query,
                            // and the launch checks below use it.
                            argCancelada = drReader3["apoe_cancelada"].ToString();
                        }

                        // temprod is set once a row exists; for new policies it is revised from
                        // total_comissao below.
                        temprod = true;
                        if (!argIntegral && !Usa_Perc_Comiss && (tipo_apolice == "E" || parcela != -1))
                        {
                            Convert.ToDouble(drReader3["comcorperc_perc_comissao"].ToString());
                        }

                        if (temprod)
                        {
                            drReader3["incide_adic"].ToString();
                        }

                        var aux_tipo_pagto = drReader3["comcor_tipo_pagto"].ToString();
                        // If the caller did not supply a parcel count, it is read from the first
                        // row.
                        if (!Usa_Num_Parcelas)
                        {
                            Numero_Parcelas = Convert.ToInt32(drReader3["apoe_num_parcelas"].ToString());
                        }

                        // Integral calls and new-policy calls produce one aggregated row, so its
                        // total_comissao is the whole result.
                        if (argIntegral || tipo_apolice == "N")
                        {
                            if (tipo_apolice == "E")
                            {
                                temprod = true;
                            }
                            else
                            {
                                if (drReader3["total_comissao"].ToString() == "")
                                {
                                    temprod = false;
                                }
                                else
                                {
                                    temprod = true;
                                }
                            }

                            Comiss_Corretor = Comiss_Corretor + Convert.ToDouble(drReader3["total_comissao"].ToString());
                            if (argIntegral)
                            {
                                // In integral mode the policy-cost commission computed at the
                                // start is added to the total.
                                Comiss_Corretor = Comiss_Corretor + VustoAp;
                            }

                            // For an integral new-policy parcel of a cancelled proposal, the
                            // commission stands only if a normal launch (tipo_lancamento 'N')
                            // exists for that parcel and broker; otherwise 0 is returned. The
                            // reader is closed first because cmd is reused for this query. An
                            // empty result throws on the column read, and the catch also yields 0.
                            if (((argIntegral) && (tipo_apolice == "N")) && ((parcela != -1) && (argCancelada == "S")))
                            {
                                if (drReader3.IsClosed == false)
                                {
                                    drReader3.Close();
                                }

                                cmd.CommandText = "select distinct (apoe_num_proposta) from lancamentos where apoe_num_proposta = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " and apoepar_num_parcela = " + parcela.ToString() + " and corretor = " + corretor.ToString() + " and tipo_lancamento = 'N'";
                                cmd.Parameters.Clear();
                                try
                                {
                                    cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = proposta;
                                    drReader3 = cmd.ExecuteReader();
                                }
                                finally { cmd.Parameters.Clear(); };
                                drReader3.Read();
                                if (drReader3["apoe_num_proposta"].ToString() == "")
                                {
                                    temprod = false;
                                    drReader3.Close();
                                    return 0;
                                }
                            }

                            // The endorsed-policy check accepts any normal launch of this broker
                            // on the proposal, whatever its parcel.
                            if (((argIntegral) && (tipo_apolice == "E")) && (argCancelada == "S"))
                            {
                                if (drReader3.IsClosed == false)
                                {
                                    drReader3.Close();
                                }

                                cmd.CommandText = "select distinct (apoe_num_proposta) from lancamentos where apoe_num_proposta = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA + " and tipo_lancamento = 'N'";
                                cmd.CommandText = cmd.CommandText.ToString() + " and corretor = " + corretor;
                                cmd.Parameters.Clear();
                                try
                                {
                                    cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = proposta;
                                    drReader3 = cmd.ExecuteReader();
                                }
                                finally { cmd.Parameters.Clear(); };
                                drReader3.Read();
                                if (drReader3["apoe_num_proposta"].ToString() == "")
                                {
                                    temprod = false;
                                    drReader3.Close();
                                    return 0;
                                }

                            }
                        }

                        else
                        {
                            // For non-integral endorsed policies with payment type 'I' outside an
                            // endorsement, only parcel 1 gets commission; other parcels leave the
                            // result at its starting value. The payment type tested here is the
                            // first row's.
                            if ((parcela == 1) || (drReader3["comcor_tipo_pagto"].ToString() != "I") || (tipo_lanc == "E"))
                            {
                                // The loop starts with the row already read and adds each
                                // sub-branch row's share for this parcel.
                                do
                                {
                                    Comissao = Convert.ToDouble(drReader3["comissao"].ToString());
                                    // A zero commission, or a single-parcel policy, is added
                                    // unchanged.
                                    if ((Comissao != 0) && (Numero_Parcelas > 1))
                                    {
                                        if (!argIntegral || tipo_lanc == "E")
                                        {
                                            // Type 'P' splits the commission evenly: 300 over 4
                                            // parcels gives 75 per parcel.
                                            if (drReader3["comcor_tipo_pagto"].ToString() == "P")
                                            {
                                                Comissao = Comissao / Numero_Parcelas;
                                            }
                                            else
                                            {
                                                if ((drReader3["comcor_tipo_pagto"].ToString() == "I") && (tipo_lanc == "E"))
                                                {
                                                    // Type 'I' in an endorsement gives the negated even
                                                    // share: 300 over 4 parcels gives -75.
                                                    Comissao = (((-1) * Comissao) / Numero_Parcelas);
                                                }
                                                else if (drReader3["comcor_tipo_pagto"].ToString() == "F")
                                                {
                                                    // Type 'F' pays the commission up front, capped at
                                                    // each parcel's premium share. With commission 300,
                                                    // premium 1000 and 4 parcels the share is 250.
                                                    // Parcel 1 gets min(300, 250) = 250, parcel 2 gets
                                                    // 300 - 250 = 50, and parcel 3 gets 300 - 500,
                                                    // clamped to 0.
                                                    Comissao_Aux = (Comissao / Numero_Parcelas);
                                                    Comissao = Comissao - ((Convert.ToDouble(drReader3["premio_liq"].ToString()) / Numero_Parcelas) * (parcela - 1));
                                                    if (Comissao <= 0)
                                                    {
                                                        Comissao = 0;
                                                    }
                                                    else
                                                    {
                                                        if (Comissao > (Convert.ToDouble(drReader3["premio_liq"].ToString()) / Numero_Parcelas))
                                                        {
                                                            Comissao = Convert.ToDouble(drReader3["premio_liq"].ToString()) / Numero_Parcelas;
                                                        }
                                                    }
                                                    // In an endorsement the even share (75 in the
                                                    // example) is subtracted from that amount.
                                                    if (tipo_lanc == "E")
                                                    {
                                                        Comissao = Comissao - Comissao_Aux;
                                                    }
                                                }
                                            }
                                        }
                                    }

                                    Comiss_Corretor = Comiss_Corretor + Comissao;
                                }
                                while (drReader3.Read());
                            }
                        }
                    }
                    catch
                    {
                        // Any failure while running or reading these queries yields 0; temprod
                        // keeps whatever value it had reached.
                        return 0;
                    }


                    // The main path returns the total rounded to two decimals.
                    return Math.Round(Comiss_Corretor, 2);
                }
            }
            finally
            {
                // These steps run on every exit of the method, including the early returns.
                drReader3.Close();
                cmd.Dispose();
                conn.Close();
            }
        }

        /*********************************** RETORNA QUANTIDADE DE SINISTROS ***********************************/
        public int Retorna_QtdSinistrosADO(string Proposta, int Sequencial = -1)
        {
            // The proposal passes through protegerSqlInjection and is bound as the CWB parameter.
            // conn must be closed on entry, since it is opened here.
            Proposta = protegerSqlInjection(Proposta);
            conn.Open();

            try
            {
                // cmd here is the shared command member, replaced on each call and disposed in
                // finally.
                cmd = new SqlCommand();
                cmd.Connection = conn;

                // The outer query sums the two inner counts into a single row.
                cmd.CommandText = "SELECT sum (abertos_ou_valor) as abertos_ou_valor," +
                                    "  sum (enc_sem_valor) as enc_sem_valor from (";

                // The first part groups per claim, so each count(DISTINCT) is 1 and there is one
                // row per claim with positive indemnities or status 'A'.
                cmd.CommandText = cmd.CommandText + "SELECT count (DISTINCT se.sin_num_proposta) as abertos_ou_valor, " +
                                    "0 as enc_sem_valor " +
                                    "FROM sinistros_elem se " +
                                    "LEFT OUTER JOIN indenizacoes ind ON " +
                                    "(se.sin_num_proposta = ind.sin_num_proposta) " +
                                    "WHERE se.apoe_num_proposta = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA;

                if (Sequencial != -1)
                {
                    // A Sequencial other than -1 limits both parts to one policy item.
                    cmd.CommandText = cmd.CommandText + " AND se.apoeit_sequencial = " + Sequencial;
                }

                cmd.CommandText = cmd.CommandText + " GROUP BY se.sin_num_proposta, se.sin_status " +
                                    " HAVING SUM (isnull (ind_valor, 0)) > 0 or se.sin_status = " + QuotedStr("A");

                cmd.CommandText = cmd.CommandText + "  UNION ALL  ";

                // The second part counts claims with status 'E' and no indemnity; null indemnity
                // values count as 0.
                cmd.CommandText = cmd.CommandText + "SELECT 0 as abertos_ou_valor, count (DISTINCT se.sin_num_proposta) as enc_sem_valor " +
                                    "FROM sinistros_elem se " +
                                    "LEFT OUTER JOIN indenizacoes ind ON " +
                                    "(se.sin_num_proposta = ind.sin_num_proposta) " +
                                    "WHERE se.apoe_num_proposta = " + Meldarel.Lib.Constantes.CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA;

                if (Sequencial != -1)
                {
                    cmd.CommandText = cmd.CommandText + " AND se.apoeit_sequencial = " + Sequencial;
                }

                cmd.CommandText = cmd.CommandText + " GROUP BY se.sin_num_proposta, se.sin_status " +
                                    " HAVING SUM (isnull (ind_valor, 0)) = 0 and se.sin_status = " + QuotedStr("E");

                cmd.CommandText = cmd.CommandText + ") as tab";

                cmd.Parameters.Clear();
                try
                {
                    cmd.Parameters.Add(Meldarel.Lib.Constantes.CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = Proposta;
                    drReader = cmd.ExecuteReader();
                }
                finally { cmd.Parameters.Clear(); };

                // The result is the number of claims that are open or have indemnity, if that is
                // positive. Otherwise it is -1 when a closed claim without value exists, and 0 if
                // not. Example: one paid, one open and one closed-without-value claim gives 2;
                // only the last claim gives -1. When neither part matches, the sums are null and
                // the result is 0.
                if (drReader.HasRows)
                {
                    drReader.Read();
                    if (drReader["abertos_ou_valor"].ToString() != "")
                    {
                        if (int.Parse(drReader["abertos_ou_valor"].ToString()) > 0)
                        {
                            Result = int.Parse(drReader["abertos_ou_valor"].ToString());
                        }
                        else
                        {
                            if (int.Parse(drReader["enc_sem_valor"].ToString()) > 0)
                            {
                                Result = -1;
                            }
                            else
                            {
                                Result = 0;
                            }
                        }
                    }
                    else
                    {
                        Result = 0;
                    }
                }
                // The reader is closed before returning; any exception, including a parse failure,
                // returns 0 through the catch.
                drReader.Close();
                return Result;
            }
            catch
            {
                return 0;
            }
            finally
            {
                // The finally block closes conn and disposes cmd on every exit.
                conn.Close();
                cmd.Dispose();
            }
        }
    }
}
