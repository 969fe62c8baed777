using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using Meldarel.Lib.Constantes;

namespace Meldarel.Lib
{
    public partial class cTelveTro
    {
        /// <summary>
        /// The application that calls the library. JALLEVIO and WinBonusWEB are other names of
        /// JalleVio (the "WinBônus WEB"); the others name the desktop and scheduling utilities.
        /// </summary>
        public enum Aplicativo
        {
            JalleVio,
            WebPropAuto,
            WebEmiAuto,
            WebDownloadAnexo,
            WebMalaDireta,
            WebSMS,
            WebNovoDigito9,
            WebServiceMELDAREL,
            WebServiceMELDAREL_WOSI,
            ApiIntegracaoWinbonusMySeg,
            RoboIntegracaoWbMySeg,
            EASYWEB,
            Emissao,
            ImportaPropostas,
            Integracoes,
            WEB,
            WEBCOT,
            Winbonus,
            JALLEVIO = JalleVio,
            WinBonusWEB = JalleVio
        }

        // Commands and readers shared by the instance methods of the pieces.
        SqlCommand cmd;
        SqlDataReader drReader;
        SqlDataReader drReader3;
        SqlCommand cmdConsultaCampos;
        SqlDataReader drConsultaCampos;
        SqlCommand cmdInsereCampos;

        // Working values of Define_Objeto_Seguro_ADO, Calcula_Comiss_Corretor and
        // Retorna_QtdSinistrosADO.
        string Objeto;
        int itseq;
        int titens;
        string r_fant;
        string aux_endosso;
        string aux_Field_Desc_Perc;
        string aux_Field_Num_Parc;
        string aux_Field_Parcela;
        int Result;

        static CultureInfo oldConfigRegional;
        static char[] s_Accents = GetAccents();

        public cTelveTro()
        {
        }

        public cTelveTro(string connectionString)
        {
            conn = new SqlConnection(connectionString);
        }

        /// <summary>
        /// The text between single quotes, each quote doubled, as a SQL literal.
        /// </summary>
        public static string QuotedStr(string texto)
        {
            return "'" + texto.Replace("'", "''") + "'";
        }

        public static string INIGetKeyValue(string secao, string chave, string arquivoIni)
        {
            return new Ini.CIniFile(arquivoIni).IniReadValue(secao, chave);
        }

        /// <summary>
        /// Dates of the insurers' JSON are milliseconds since 01/01/1970 (UTC).
        /// </summary>
        public static DateTime converteTimestampParaDateTime(long timestamp)
        {
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(timestamp).ToLocalTime();
        }

        public static long converteDateTimeParaTimestamp(DateTime data)
        {
            return (long)(data.ToUniversalTime() - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }

        public static bool validarCPF(string cpf)
        {
            cpf = SomenteNumeros(cpf);
            if (cpf.Length != 11 || cpf.Distinct().Count() == 1)
                return false;

            return cpf.EndsWith(digitoVerificador(cpf.Substring(0, 9), new int[] { 10, 9, 8, 7, 6, 5, 4, 3, 2 }) +
                                digitoVerificador(cpf.Substring(0, 10), new int[] { 11, 10, 9, 8, 7, 6, 5, 4, 3, 2 }));
        }

        public static bool validarCNPJ(string cnpj)
        {
            cnpj = SomenteNumeros(cnpj);
            if (cnpj.Length != 14 || cnpj.Distinct().Count() == 1)
                return false;

            return cnpj.EndsWith(digitoVerificador(cnpj.Substring(0, 12), new int[] { 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }) +
                                 digitoVerificador(cnpj.Substring(0, 13), new int[] { 6, 5, 4, 3, 2, 9, 8, 7, 6, 5, 4, 3, 2 }));
        }

        // Modulo 11 check digit of CPF and CNPJ.
        private static string digitoVerificador(string numero, int[] pesos)
        {
            int soma = 0;
            for (int i = 0; i < pesos.Length; i++)
                soma += (numero[i] - '0') * pesos[i];

            int resto = soma % 11;
            return (resto < 2 ? 0 : 11 - resto).ToString();
        }

        /// <summary>
        /// Prefix of the links to the import files that the error reports copy to the TempLogImp
        /// folder of the site at the brokerage's address.
        /// </summary>
        public static string insereUrl(string enderecoCorretora)
        {
            string url = enderecoCorretora.Trim().TrimEnd('/');
            if (!url.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                url = "http://" + url;

            return url + "/TempLogImp/";
        }

        /// <summary>
        /// Sends a file to the browser: from the WINBONUS folder, or else from the WinBônus
        /// download site.
        /// </summary>
        public static void tryDownloadsWB(HttpResponse response, string arquivo, bool arquivoDaPastaWinbonus)
        {
            byte[] conteudo;
            try
            {
                if (arquivoDaPastaWinbonus)
                    conteudo = File.ReadAllBytes(getCaminhoAplicacaoWINBONUS() + arquivo);
                else
                    conteudo = new WebClient().DownloadData(CWB.URL_DOWNLOADS_WINBONUS + arquivo);
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível realizar o download do arquivo " + arquivo + ".\nErro: " + ex.Message);
            }

            response.Clear();
            response.ContentType = "application/octet-stream";
            response.AddHeader("Content-Disposition", "attachment; filename=" + arquivo);
            response.BinaryWrite(conteudo);
            response.End();
        }

        /// <summary>
        /// The remote support program (AnyDesk) from the download site.
        /// </summary>
        public static void tryDownloadsSuporteRemoto(HttpResponse response)
        {
            tryDownloadsWB(response, "AnyDesk.exe", false);
        }

        /// <summary>
        /// Adds or replaces in destino every entry of origem.
        /// </summary>
        public static void Dictionary_AddRange<TChave, TValor>(Dictionary<TChave, TValor> destino, Dictionary<TChave, TValor> origem)
        {
            foreach (KeyValuePair<TChave, TValor> item in origem)
                destino[item.Key] = item.Value;
        }

        /// <summary>
        /// Commission of the broker on the policy cost: comcor_perc_custo_apolice of the policy
        /// cost, all of it in an integral calculation or with instalment 1 when paid integrally
        /// ("I"), otherwise split evenly over the instalments. Negative for a reversal ("E").
        /// Runs on the open connection of the caller.
        /// </summary>
        private double Calcula_Comiss_Cor_Custo_Apolice(string proposta, int corretor, int parcela, string tipo_lanc, bool argIntegral)
        {
            double comissao = 0;
            using (SqlCommand cmdCusto = new SqlCommand("select ae.apoe_custo_apolice_orig, ae.apoe_num_parcelas, cc.comcor_perc_custo_apolice, cc.comcor_tppg_custo_apolice " +
                                                        "from apolices_elem ae, comiss_corretor cc " +
                                                        "where ae.apoe_num_proposta = cc.apoe_num_proposta and ae.apoe_num_proposta = " + CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA +
                                                        " and cc.corretor = " + CWB.strPARAM_WB_CORRETORES_CORRETOR, conn))
            {
                cmdCusto.Parameters.Add(CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = proposta;
                cmdCusto.Parameters.Add(CWB.paramWB_CORRETORES_CORRETOR).Value = corretor;
                using (SqlDataReader dr = cmdCusto.ExecuteReader())
                {
                    if (dr.Read() && dr["apoe_custo_apolice_orig"] != DBNull.Value && dr["comcor_perc_custo_apolice"] != DBNull.Value)
                    {
                        comissao = Convert.ToDouble(dr["apoe_custo_apolice_orig"]) * Convert.ToDouble(dr["comcor_perc_custo_apolice"]) / 100;
                        int numParcelas = dr["apoe_num_parcelas"] == DBNull.Value ? 1 : Math.Max(Convert.ToInt32(dr["apoe_num_parcelas"]), 1);

                        if (!argIntegral)
                        {
                            if (dr["comcor_tppg_custo_apolice"].ToString() == CWB.INTEGRAL)
                                comissao = (parcela == 1) ? comissao : 0;
                            else
                                comissao = comissao / numParcelas;
                        }
                    }
                }
            }

            if (tipo_lanc == CWB.TIPO_LANCAMENTO_ESTORNO)
                comissao = -comissao;

            return Math.Round(comissao, 2);
        }

        /// <summary>
        /// Premiums, indemnities and loss ratio of a client (porCliente) or of one policy with its
        /// endorsements, by the rules of the client's policy grid: policies of type "E" count their
        /// own premiums, those of type "N" their instalments, endorsements not cancelled add to
        /// their policy, and the claims add the indemnities. vtxsin is vinden / vpl in percent.
        /// </summary>
        public void Calcula_Sinistralidade_Cliente_Apolice(int cliente, bool porCliente, string proposta,
                                                           ref double vpl_a, ref double vpl_e, ref double vtot_a, ref double vtot_e,
                                                           ref double vpl, ref double vtot, ref double vinden, ref double vtxsin)
        {
            string filtro = porCliente ? "cliente = " + CWB.strPARAM_WB_CLIENTES_CLIENTE
                                       : "apoe_num_proposta = " + CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA;

            conn.Open();
            try
            {
                using (SqlCommand cmdSin = new SqlCommand())
                {
                    cmdSin.Connection = conn;
                    cmdSin.CommandText = "select isnull(sum(pliq_a), 0) as pliq_a, isnull(sum(ptot_a), 0) as ptot_a, isnull(sum(pliq_e), 0) as pliq_e, isnull(sum(ptot_e), 0) as ptot_e, isnull(sum(indeniz), 0) as indeniz from (" +
                        "select ae.apoe_premio_liquido_orig as pliq_a, ae.apoe_premio_total_orig as ptot_a, 0 as pliq_e, 0 as ptot_e, 0 as indeniz from apolices_elem ae where ae." + filtro + " and ae.apoe_tipo_documento = 'A' and ae.apoe_tipo_apolice = 'E' " +
                        "UNION ALL select aep.apoepar_premio_liq, aep.apoepar_valor, 0, 0, 0 from apolices_elem ae, apolice_elem_parcelas aep where ae.apoe_num_proposta = aep.apoe_num_proposta and ae." + filtro + " and ae.apoe_tipo_documento = 'A' and ae.apoe_tipo_apolice = 'N' " +
                        "UNION ALL select 0, 0, ae.apoe_premio_liquido_orig, ae.apoe_premio_total_orig, 0 from apolices_elem ae, apolices_elem ae1 where ae.apoe_num_proposta_orig = ae1.apoe_num_proposta and ae1." + filtro + " and ae1.apoe_tipo_documento = 'A' and ae.apoe_tipo_documento = 'E' and ae.apoe_cancelada = 'N' " +
                        "UNION ALL select 0, 0, 0, 0, ind.ind_valor from apolices_elem ae, sinistros_elem se, indenizacoes ind where ae.apoe_num_proposta = se.apoe_num_proposta and se.sin_num_proposta = ind.sin_num_proposta and ae." + filtro +
                        ") as tabela";

                    if (porCliente)
                        cmdSin.Parameters.Add(CWB.paramWB_CLIENTES_CLIENTE).Value = cliente;
                    else
                        cmdSin.Parameters.Add(CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = proposta;

                    using (SqlDataReader dr = cmdSin.ExecuteReader())
                    {
                        dr.Read();
                        vpl_a = Convert.ToDouble(dr["pliq_a"]);
                        vtot_a = Convert.ToDouble(dr["ptot_a"]);
                        vpl_e = Convert.ToDouble(dr["pliq_e"]);
                        vtot_e = Convert.ToDouble(dr["ptot_e"]);
                        vinden = Convert.ToDouble(dr["indeniz"]);
                    }
                }

                vpl = vpl_a + vpl_e;
                vtot = vtot_a + vtot_e;
                vtxsin = (vpl == 0) ? 0 : Math.Round(vinden / vpl * 100, 2);
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// Sum of the insured amounts of the coverages not excluded of the items of a policy
        /// (tipoDocumento 0: the apolices_elem tables, the only ones there are).
        /// </summary>
        public double Calcula_Total_Valores_Risco(string proposta, int tipoDocumento = 0)
        {
            if (tipoDocumento != 0)
                throw new Exception("Tipo de documento não previsto para o cálculo dos valores em risco: " + tipoDocumento);

            conn.Open();
            try
            {
                using (SqlCommand cmdRisco = new SqlCommand("select isnull(sum(aec.apoeitcob_is), 0) from apoeit_coberturas aec, coberturas cob " +
                                                            "where aec.cob_sequencial = cob.cob_sequencial and cob.cob_tipo = @cob_tipo" +
                                                            " and isnull(aec.apoeitcob_excluida, 'N') <> 'S' and aec.apoe_num_proposta = " + CWB.strPARAM_WB_APOLICES_ELEM_APOE_NUM_PROPOSTA, conn))
                {
                    cmdRisco.Parameters.Add(CWB.paramWB_APOLICES_ELEM_APOE_NUM_PROPOSTA).Value = proposta;
                    cmdRisco.Parameters.AddWithValue("@cob_tipo", CWB.TIPO_COBERTURA);
                    return Convert.ToDouble(cmdRisco.ExecuteScalar());
                }
            }
            finally
            {
                conn.Close();
            }
        }

        /// <summary>
        /// SQL condition " AND coluna IN (...)" of the values of campo in the rows selected in
        /// tabela (quoted when texto), or "" when none is selected; filtroAplicado tells which.
        /// incluirNulos also keeps the rows where the column is NULL.
        /// </summary>
        public string RelFiltroString(ref bool filtroAplicado, DataTable tabela, string campo, bool texto, string coluna, bool incluirNulos = false)
        {
            List<string> valores = new List<string>();
            if (tabela != null)
                foreach (DataRow linha in tabela.Rows)
                    valores.Add(texto ? QuotedStr(linha[campo].ToString()) : Convert.ToInt64(linha[campo]).ToString());

            filtroAplicado = valores.Count > 0;
            if (!filtroAplicado)
                return "";

            return " AND (" + coluna + " IN (" + String.Join(", ", valores) + ")" + (incluirNulos ? " OR " + coluna + " IS NULL" : "") + ") ";
        }
    }
}
