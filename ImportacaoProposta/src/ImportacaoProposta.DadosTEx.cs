/*
 * Records which proposal a TEx quotation belongs to, using the open connection and transaction the
 * partial class holds, and provides a few related insert and check helpers. Insere_Dados_TEx_BD
 * checks whether the quotation id is already stored. For manual integrations it first tries to
 * match an existing policy by endorsement number, then by chassis within a date window, before it
 * writes the apolices_tex row. ExistePropostaApolicesTEx is its duplicate check; on a conflict it
 * records an error through registrarErro and sets _Tipo_Erro_TEx and _Auxiliador as markers. The
 * other methods store commission rows, pass a failed import to a library routine, and compare the
 * policy start with a configured day limit.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Xml;
using Meldarel.Lib.Constantes;
using TelveTro;

namespace ImportacaoProposta
{
    public partial class ImportacaoProposta
    {
        #region vars

        // Funcoes
        public static string auxAllianz = "";

        #endregion

        #region funcoes e procedimentos
        //importação de proposta Tradisyon Express - INÍCIO
        public bool Insere_Dados_TEx_BD(bool argIntegradaAutomaticamente = true)
        {
            // auxApolicesTEx turns true only when the endorsement search finds a policy, and it
            // decides whether the chassis search runs. The method returns true when the step
            // finishes, which includes the cases where dtTEx is empty or the quotation id was
            // already stored. It returns false when a conflicting proposal was found and recorded
            // as an error.
            bool auxApolicesTEx = false;
            bool temTex;
            string auxSPFJ = "";
            string auxCpfCnpjWhere = "";


            try
            {

                // Only the first row of dtTEx is read; with no rows nothing is queried and the
                // method returns true.
                if (dsDataset.Tables["dtTEx"].Rows.Count > 0)
                {
                    string auxIntegradaAutomaticamente;
                    // The flag is stored as "S" or "N" in apoe_integrado_auto by the insert at the
                    // end.
                    if (argIntegradaAutomaticamente)
                    {
                        auxIntegradaAutomaticamente = "S";
                    }
                    else
                    {
                        auxIntegradaAutomaticamente = "N";
                    }

                    // This one command is reused for every query below, and its parameters pile up
                    // until they are explicitly cleared.
                    SqlCommand SQLCommandGravaProposta = new SqlCommand();
                    SQLCommandGravaProposta.Connection = conn;
                    SQLCommandGravaProposta.Transaction = transacao;
                    SQLCommandGravaProposta.CommandTimeout = CWB.TIMEOUT_SQLCOMMAND;
                    // temTex comes from this query. A quotation id already in apolices_tex means
                    // the final insert is skipped, although the matching below still runs for
                    // manual integrations.
                    SQLCommandGravaProposta.CommandText = "SELECT apoe_num_proposta from apolices_tex where apoe_id_cotacao_tex = @id_cotacao";
                    SQLCommandGravaProposta.Parameters.AddWithValue("@id_cotacao", dsDataset.Tables["dtTEx"].Rows[0]["apoe_id_cotacao_tex"].ToString());

                    SqlDataReader SQLReaderGravaProposta = SQLCommandGravaProposta.ExecuteReader();
                    //Se já existir id de cotação não grava novamente.
                    temTex = SQLReaderGravaProposta.HasRows;
                    SQLReaderGravaProposta.Close();

                    // Manual integrations must resolve apoe_num_proposta against existing
                    // policies; automatic ones go straight to the insert with the proposal number
                    // the class already holds.
                    if (!argIntegradaAutomaticamente)
                    {

                        //Verificar se já tinha sido integrado com outro identificador
                        if (cpf_cnpj.Length == 12)
                            auxSPFJ = "c.cli_fis_cpf";
                        else
                            auxSPFJ = "c.cli_jur_cgc";
                        // The client column is chosen by length: a cpf_cnpj of length 12 is
                        // compared with c.cli_fis_cpf, and any other length with c.cli_jur_cgc.
                        // Only the column name is concatenated; the value stays a parameter.
                        auxCpfCnpjWhere = "and " + auxSPFJ + " = @cpf_cnpj";

                        // These parameters stay on the shared command and serve both the
                        // endorsement query and the first chassis query. DateTime.Parse throws on
                        // an unreadable start or end date, and the catch below logs that.
                        SQLCommandGravaProposta.Parameters.AddWithValue("@vigencia_desde", DateTime.Parse(apoe_vigencia_desde));
                        SQLCommandGravaProposta.Parameters.AddWithValue("@vigencia_ate", DateTime.Parse(apoe_vigencia_ate));
                        if (EhImportacaoTEx == false)
                        {
                            // The insurer comes from the first dtCapaApolice row unless
                            // EhImportacaoTEx is set, in which case the seguradora field is used.
                            SQLCommandGravaProposta.Parameters.AddWithValue("@seguradora", dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_SEGURADORA]);
                        }
                        else
                        {
                            SQLCommandGravaProposta.Parameters.AddWithValue("@seguradora", seguradora);
                        }
                        SQLCommandGravaProposta.Parameters.AddWithValue("@ramo", ramo);
                        SQLCommandGravaProposta.Parameters.AddWithValue("@cancelada", "N");
                        SQLCommandGravaProposta.Parameters.AddWithValue("@cpf_cnpj", cpf_cnpj);

                        //Vai pelo endosso
                        if (apoe_num_seg != "0" && apoe_num_seg != "")
                        {
                            // Only the last 20 characters are kept; for example, a 25-character
                            // number loses its first 5.
                            if (apoe_num_seg.Length > 20)
                            {
                                apoe_num_seg = apoe_num_seg.Substring((apoe_num_seg.Length - 20));
                            }

                            #region

                            // Exact match on endorsement number, both validity dates, insurer,
                            // line, client and non-cancelled documents of type 'A'.
                            SQLCommandGravaProposta.CommandText = "select apoe_num_proposta from apolices_elem ae" +
                                                                   " inner join clientes c on ae.cliente = c.cliente" +
                                                                   " where apoe_num_seg = @num_seg " +
                                                                   "and ae.apoe_vigencia_desde = @vigencia_desde " +
                                                                   "and apoe_vigencia_ate = @vigencia_ate " +
                                                                   "and ae.seguradora = @seguradora " +
                                                                   "and ae.ramo = @ramo " +
                                                                   "and ae.apoe_cancelada = @cancelada " +
                                                                   "and ae.apoe_tipo_documento = 'A' " +
                                                                   auxCpfCnpjWhere;
                            #endregion
                            SQLCommandGravaProposta.Parameters.AddWithValue("@num_seg", apoe_num_seg);

                            SQLReaderGravaProposta = SQLCommandGravaProposta.ExecuteReader();

                            if (SQLReaderGravaProposta.HasRows)
                            {
                                // Only the first matching row is read, and its proposal number
                                // replaces apoe_num_proposta.
                                SQLReaderGravaProposta.Read();
                                apoe_num_proposta = SQLReaderGravaProposta[CONST_FLD_APOE_NUM_PROPOSTA].ToString();
                                auxApolicesTEx = true;
                            }
                            SQLReaderGravaProposta.Close();

                            // Runs whether or not a row was found and checks whatever
                            // apoe_num_proposta now holds. If that proposal already has an
                            // apolices_tex row, the method ends with false after the error is
                            // recorded.
                            if (ExistePropostaApolicesTEx())
                            {
                                return false;
                            }

                        }

                        //se não tiver endosso, vai pelo chassi
                        if (!auxApolicesTEx)
                        {
                            string auxDataVigenciaMax, auxDataVigenciaMin, auxApoeNumProposta, auxSeguradora7, auxApoeNumSeg;
                            // auxMax gets the earlier bound and feeds auxDataVigenciaMin, while
                            // auxMin's later bound feeds auxDataVigenciaMax, so the window is one
                            // month on each side of the start. A start on the 10th of a month
                            // spans the 10th of the previous month to the 10th of the next.
                            // AddMonths clamps to the last valid day, so the 31st minus one month
                            // can land on the 30th.
                            string auxMax = Convert.ToDateTime(apoe_vigencia_desde).AddMonths(-1).ToString("yyyy-MM-dd");
                            auxDataVigenciaMin = auxMax;
                            string auxMin = Convert.ToDateTime(apoe_vigencia_desde).AddMonths(1).ToString("yyyy-MM-dd");
                            auxDataVigenciaMax = auxMin;

                            //chassi
                            SQLCommandGravaProposta.CommandText = "select ae.apoe_num_proposta from apolices_elem ae " +
                                                                "inner join tpl_1 tp on ae.apoe_num_proposta = tp.apoe_num_proposta" +
                                                                " inner join clientes c on ae.cliente = c.cliente" +
                                                                " where tp.campo_00010 = @chassi" +
                                                                " and ae.apoe_vigencia_desde >= @min_1" +
                                                                " and apoe_vigencia_desde <= @max_1" +
                                                                " and ae.seguradora = @seguradora" +
                                                                " and ae.ramo = @ramo" +
                                                                " and ae.apoe_cancelada = @cancelada" +
                                                                " and ae.apoe_tipo_documento = 'A' " +
                                                                auxCpfCnpjWhere;

                            // The chassis is matched against tpl_1.campo_00010, still filtered by
                            // insurer, line, client and non-cancelled status; the bounds are
                            // passed as yyyy-MM-dd strings.
                            SQLCommandGravaProposta.Parameters.AddWithValue("@chassi", campo10);
                            SQLCommandGravaProposta.Parameters.AddWithValue("@max_1", auxDataVigenciaMax);
                            SQLCommandGravaProposta.Parameters.AddWithValue("@min_1", auxDataVigenciaMin);
                            SQLReaderGravaProposta = SQLCommandGravaProposta.ExecuteReader();

                            // A hit adopts that proposal and fails only if it is already in
                            // apolices_tex; otherwise execution falls through to the attachments
                            // check.
                            if (SQLReaderGravaProposta.HasRows)
                            {
                                SQLReaderGravaProposta.Read();
                                apoe_num_proposta = SQLReaderGravaProposta[CONST_FLD_APOE_NUM_PROPOSTA].ToString();
                                if (ExistePropostaApolicesTEx())
                                {
                                    return false;
                                }
                            }
                            else
                            {
                                // Any chassis miss inside the narrow, filtered window counts as a
                                // conflict; the search below only gathers details for the error
                                // message.
                                auxSeguradora7 = "";
                                auxApoeNumProposta = "";
                                auxApoeNumSeg = "";

                                // The window widens to three months on each side; a start on the
                                // 10th spans the 10th three months earlier to the 10th three
                                // months later.
                                auxMax = Convert.ToDateTime(apoe_vigencia_desde).AddMonths(-3).ToString("yyyy-MM-dd");
                                auxDataVigenciaMin = auxMax;
                                auxMin = Convert.ToDateTime(apoe_vigencia_desde).AddMonths(3).ToString("yyyy-MM-dd");
                                auxDataVigenciaMax = auxMin;

                                SQLReaderGravaProposta.Close();

                                // Clearing is needed because @chassi is added again below. This
                                // query drops the insurer, line and client filters, so it finds a
                                // chassis held under another insurer or client.
                                SQLCommandGravaProposta.Parameters.Clear();
                                SQLCommandGravaProposta.CommandText =
                                    "select seg_fantasia, ae.apoe_num_proposta, ae.apoe_num_seg from apolices_elem ae " +
                                    "inner join tpl_1 t on ae.apoe_num_proposta = t.apoe_num_proposta " +
                                    "inner join seguradoras s on ae.seguradora = s.seguradora " +
                                    "where ae.apoe_tipo_documento = 'A'" +
                                    " and ae.apoe_vigencia_desde >= @min" +
                                    " and ae.apoe_vigencia_desde <= @max" +
                                    " and campo_00010 <> ''" +
                                    " and campo_00010 is not null " +
                                    " and campo_00010 = @chassi" +
                                    " and ae.apoe_cancelada = 'N'" +
                                    " and ae.apoe_tipo_documento = 'A'";

                                SQLCommandGravaProposta.Parameters.AddWithValue("@chassi", campo10);
                                SQLCommandGravaProposta.Parameters.AddWithValue("@min", DateTime.Parse(auxDataVigenciaMin));
                                SQLCommandGravaProposta.Parameters.AddWithValue("@max", DateTime.Parse(auxDataVigenciaMax));
                                SQLReaderGravaProposta = SQLCommandGravaProposta.ExecuteReader();

                                // With no row the three values stay empty, and the message below
                                // is still recorded with a blank insurer and blank numbers.
                                if (SQLReaderGravaProposta.HasRows)
                                {
                                    SQLReaderGravaProposta.Read();
                                    auxApoeNumProposta = SQLReaderGravaProposta[CONST_FLD_APOE_NUM_PROPOSTA].ToString();
                                    auxSeguradora7 = SQLReaderGravaProposta["seg_fantasia"].ToString();
                                    auxApoeNumSeg = SQLReaderGravaProposta["apoe_num_seg"].ToString();
                                }

                                SQLReaderGravaProposta.Close();
                                SQLCommandGravaProposta.Dispose();
                                // "A" and _Auxiliador "1" are the same markers
                                // ExistePropostaApolicesTEx sets, so callers see both kinds of
                                // conflict the same way; this branch always returns false.
                                _Tipo_Erro_TEx = "A";
                                registrarErro(dsDataset, "Chassi " + campo10 + " encontrado em outra proposta: seguradora " + auxSeguradora7 + " Nº " + auxApoeNumSeg + " (" + auxApoeNumProposta + ")", "");
                                _Auxiliador = "1";
                                return false;
                            }
                            SQLReaderGravaProposta.Close();
                        }

                        // Attachments are inserted only when the matched proposal has none, so
                        // repeated manual integrations do not add them twice.
                        SQLCommandGravaProposta.CommandText = @"select apoe_num_proposta from apolice_anexos_tex where apoe_num_proposta = @proposta";
                        SQLCommandGravaProposta.Parameters.AddWithValue("@proposta", apoe_num_proposta);

                        SQLReaderGravaProposta = SQLCommandGravaProposta.ExecuteReader();
                        if (!SQLReaderGravaProposta.HasRows)
                        {
                            Insere_Dados_Anexos_TEx_BD();
                        }
                        SQLReaderGravaProposta.Close();

                    }
                    // Skipped when the quotation id was already present, so each quotation is
                    // stored once.
                    if (!temTex)
                    {
                        // Clearing removes @proposta and @id_cotacao left over from earlier
                        // queries, which would otherwise be declared twice.
                        SQLCommandGravaProposta.Parameters.Clear();
                        SQLCommandGravaProposta.CommandText = "INSERT INTO apolices_tex (apoe_num_proposta, apoe_id_cotacao_tex, apoe_xml_tex, apoe_integrado_auto, apoe_data) " +
                                                              "VALUES (@proposta, @id_cotacao, @xml, @int_auto, getDate())";
                        SQLCommandGravaProposta.Parameters.AddWithValue("@proposta", apoe_num_proposta);
                        SQLCommandGravaProposta.Parameters.AddWithValue("@id_cotacao", dsDataset.Tables["dtTEx"].Rows[0]["apoe_id_cotacao_tex"].ToString());
                        // The full XML of the quotation is kept with the row, and apoe_data takes
                        // the database server's clock through getDate().
                        SQLCommandGravaProposta.Parameters.AddWithValue("@xml", dsDataset.Tables["dtTEx"].Rows[0]["apoe_xml_tex"].ToString());
                        SQLCommandGravaProposta.Parameters.AddWithValue("@int_auto", auxIntegradaAutomaticamente);
                        SQLCommandGravaProposta.ExecuteNonQuery();
                    }

                    SQLCommandGravaProposta.Dispose();
                }
                return true;
            }
            catch (Exception e)
            {
                // Any failure, including the date parse errors above, is recorded through
                // registrarErro and then rethrown with the prefix "Insere_Dados_Integração_BD - "
                // and the original message.
                registrarErro(dsDataset, "Não foi possível gravar os dados da TEx no BD.", e.Message);
                throw new Exception("Insere_Dados_Integração_BD - " + e.Message);
            }
        }

        /// <summary>
        /// Reads the quotation id from StringXml_TEx and passes it to the library routine that
        /// records non-imported proposals, together with the messages, the error type set by the
        /// matching code, the retry count and the cloud flag; that routine's result is returned
        /// unchanged. Malformed XML throws from LoadXml. If the
        /// Propostas/PropostaApoliceCotacao/DadosSeguro/IdCotacao path is missing, the indexer
        /// chain yields null and throws NullReferenceException.
        /// </summary>
        public bool Insere_Dados_TEx_Proposta_Nao_Importada(string argMsg, string argMsgTecnica = "")
        {
            XmlDocument XmlDocTex = new XmlDocument();
            //carrega o xml em string_xml, convert em xmlDoc e verifica a estrutura
            XmlDocTex.LoadXml(StringXml_TEx);
            //nodeList do cod 
            string auxStringCotacao = XmlDocTex["Propostas"]["PropostaApoliceCotacao"]["DadosSeguro"]["IdCotacao"].InnerText;
            // Only the id is needed, so the document is released before the call. The routine
            // receives the connection string, not conn or transacao.
            XmlDocTex = null;

            //retorna true ou false
            return Meldarel.Lib.cTelveTro.Insere_Dados_Propostas_TEx_Nao_Importadas(conn.ConnectionString, auxStringCotacao, argMsg, StringXml_TEx, _Tipo_Erro_TEx, _Num_Tentativas_Int_TEx, argMsgTecnica, EhCloudMELDAREL);

        }


        /// <summary>
        /// Inserts one comiss_produtor row by position, so the arguments must follow the table's
        /// column order. An empty antec_ate_parcelas or lim_perc_corr becomes a SQL null literal.
        /// Other values are converted to int and double, and non-numeric text throws
        /// FormatException. The caller receives that as a plain Exception with the same message.
        /// </summary>
        private void insereDadosComissProdutor(string proposta, int produtor, string tipo_comissao, string tipo_pagto, string incide_adic_frac, string antec_ate_parcelas, string vinc_rec_corretora, double base_comiss, string difer_absoluto, string desconta_prim_custoap, string lim_perc_corr, string valor_corretora)
        {
            try
            {
                SqlCommand SQLCommandInsereDadosComissaoProdutor = new SqlCommand();
                //verifica se está vazio o antecipação
                string auxAntecAtParcelas;
                // The parameter is added only when its placeholder appears in the SQL text; for
                // example, "" writes null and "3" writes 3.
                if (antec_ate_parcelas == "")
                {
                    auxAntecAtParcelas = "null";
                }
                else
                {
                    auxAntecAtParcelas = "@antec_ate_parcelas";
                    SQLCommandInsereDadosComissaoProdutor.Parameters.AddWithValue("@antec_ate_parcelas", Convert.ToInt32(antec_ate_parcelas));
                }

                //verifica lim_perc_correto
                string auxLimPercCorr;
                if (lim_perc_corr == "")
                {
                    auxLimPercCorr = "null";
                }
                else
                {
                    auxLimPercCorr = "@lim_perc_corr";
                    SQLCommandInsereDadosComissaoProdutor.Parameters.AddWithValue("@lim_perc_corr", Convert.ToDouble(lim_perc_corr));
                }
                SQLCommandInsereDadosComissaoProdutor.Connection = conn;
                SQLCommandInsereDadosComissaoProdutor.Transaction = transacao;
                // The placeholders chosen above are joined into the positional VALUES list; only
                // the word null or a parameter name can end up there.
                SQLCommandInsereDadosComissaoProdutor.CommandText = "INSERT INTO comiss_produtor VALUES(@proposta, @produtor, @tipo_comissao, @tipo_pagto, @incide_adic_frac, " +
                                                                     auxAntecAtParcelas + ", @vinc_rec_corretora, @base_comiss, @difer_absoluto, @desconta_prim_custoap, " +
                                                                     auxLimPercCorr + ", @valor_corretora)";

                SQLCommandInsereDadosComissaoProdutor.Parameters.AddWithValue("@proposta", proposta);
                SQLCommandInsereDadosComissaoProdutor.Parameters.AddWithValue("@produtor", produtor);
                SQLCommandInsereDadosComissaoProdutor.Parameters.AddWithValue("@tipo_comissao", tipo_comissao);
                SQLCommandInsereDadosComissaoProdutor.Parameters.AddWithValue("@tipo_pagto", tipo_pagto);
                SQLCommandInsereDadosComissaoProdutor.Parameters.AddWithValue("@incide_adic_frac", incide_adic_frac);
                SQLCommandInsereDadosComissaoProdutor.Parameters.AddWithValue("@vinc_rec_corretora", vinc_rec_corretora);
                SQLCommandInsereDadosComissaoProdutor.Parameters.AddWithValue("@base_comiss", base_comiss);
                SQLCommandInsereDadosComissaoProdutor.Parameters.AddWithValue("@difer_absoluto", difer_absoluto);
                SQLCommandInsereDadosComissaoProdutor.Parameters.AddWithValue("@desconta_prim_custoap", desconta_prim_custoap);
                SQLCommandInsereDadosComissaoProdutor.Parameters.AddWithValue("@valor_corretora", valor_corretora);
                SQLCommandInsereDadosComissaoProdutor.ExecuteNonQuery();
                SQLCommandInsereDadosComissaoProdutor.Dispose();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Inserts a single comiss_produtor_perc row on conn and transacao. VALUES has no column
        /// list, so the eight arguments must follow the table's column order. Errors are rethrown
        /// as a plain Exception with the same message.
        /// </summary>
        private void insereDadosComissPercProdutor(string proposta, int produtor, int ramo, string sub_ramo, int parcela_de, double perc_comissao, int parcela_ate, string vitalicio)
        {
            try
            {
                SqlCommand SQLCommandCorretoras = new SqlCommand();
                SQLCommandCorretoras.Connection = conn;
                SQLCommandCorretoras.Transaction = transacao;

                SQLCommandCorretoras.CommandText = "INSERT INTO comiss_produtor_perc VALUES(@proposta, @produtor, @ramo, @sub_ramo, @parcela_de, @perc_comissao, @parcela_ate, @vitalicio)";

                SQLCommandCorretoras.Parameters.AddWithValue("@proposta", proposta);
                SQLCommandCorretoras.Parameters.AddWithValue("@produtor", produtor);
                SQLCommandCorretoras.Parameters.AddWithValue("@ramo", ramo);
                SQLCommandCorretoras.Parameters.AddWithValue("@sub_ramo", sub_ramo);
                SQLCommandCorretoras.Parameters.AddWithValue("@parcela_de", parcela_de);
                SQLCommandCorretoras.Parameters.AddWithValue("@perc_comissao", perc_comissao);
                SQLCommandCorretoras.Parameters.AddWithValue("@parcela_ate", parcela_ate);
                SQLCommandCorretoras.Parameters.AddWithValue("@vitalicio", vitalicio);
                SQLCommandCorretoras.ExecuteNonQuery();

                SQLCommandCorretoras.Dispose();
            }
            catch (Exception e)
            {
                throw new Exception(e.Message);
            }
        }

        /// <summary>
        /// Checks whether the proposal now in apoe_num_proposta is already in apolices_tex. If it
        /// is, it records a conflict through registrarErro, sets _Tipo_Erro_TEx to "A" and
        /// _Auxiliador to "1", and returns true; Insere_Dados_TEx_BD then returns false.
        /// </summary>
        private bool ExistePropostaApolicesTEx()
        {
            SqlCommand SQLCommandverificaExistePropostaApolicesTEx = new SqlCommand();
            SQLCommandverificaExistePropostaApolicesTEx.Connection = conn;
            SQLCommandverificaExistePropostaApolicesTEx.Transaction = transacao;
            SQLCommandverificaExistePropostaApolicesTEx.CommandTimeout = CWB.TIMEOUT_SQLCOMMAND;
            SQLCommandverificaExistePropostaApolicesTEx.CommandText = "Select 1 from apolices_tex where apoe_num_proposta = @apoe_num_proposta";

            SQLCommandverificaExistePropostaApolicesTEx.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);
            // The reader opens before the try, so the finally block closes it and disposes the
            // command on both return paths and when registrarErro throws.
            SqlDataReader SQLReaderverificaExistePropostaApolicesTEx = SQLCommandverificaExistePropostaApolicesTEx.ExecuteReader();
            try
            {
                if (SQLReaderverificaExistePropostaApolicesTEx.HasRows)
                {
                    _Tipo_Erro_TEx = "A";
                    registrarErro(dsDataset, "Retransmissão de proposta integrada anteriormente, porém existe proposta similar não cancelada no sistema.", "");
                    _Auxiliador = "1";
                    return true;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                SQLReaderverificaExistePropostaApolicesTEx.Close();
                SQLCommandverificaExistePropostaApolicesTEx.Dispose();
            }

        }


        /// <summary>
        /// Relizar a comparacação de vigencia para identificar se será enviado no e-mail de documentos antigos.
        /// </summary>
        /// <returns></returns>
        public bool VerificaVigencia()
        {
            // A null start date gives false; otherwise DateTime.Parse throws on text it cannot
            // read.
            if (apoe_vigencia_desde != null)
            {
                // This is the time elapsed from the start date to now. A future start gives
                // negative days, which passes the check below whenever the limit is zero or more.
                TimeSpan diasEsperados = (DateTime.Now - (DateTime.Parse(apoe_vigencia_desde)));

                // The limit is loaded again on every call, through a new CControles built on
                // _ConenctionString.
                Meldarel.Lib.CControles newControle = new Meldarel.Lib.CControles(_ConenctionString);
                newControle.getNumeroDiasDocumentosVigenciaAntiga();

                // The limit is inclusive: with a limit of 30, a start 10 days ago gives true and
                // one 45 days ago gives false.
                if (diasEsperados.TotalDays <= newControle.NumeroDiasDocumentosVigenciaAntiga)
                {
                    return true;
                }
                return false;
            }
            else
            {
                return false;
            }
        }

        #endregion

    }
}
