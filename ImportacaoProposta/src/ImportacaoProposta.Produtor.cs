/*
 * Stages imported proposal data as rows in the in-memory tables of dsDataset (template,
 * installments, coverages, complement, producers, TEx and TEx attachments) and writes producers,
 * commissions, internal notes and attachments to SQL Server through the shared connection conn and
 * transaction transacao. The Dataset methods fill one new row from fields or arguments; on failure
 * they log through registrarErro and return false. The BD methods read staged rows and run
 * commands inside transacao; on failure they log and rethrow. The shared fields cmdConsultaCampos,
 * drConsultaCampos and cmdInsereCampos are reused by several methods, so these calls must not
 * overlap. Associa_Produtor_BD needs every staged producer code to exist in produtores already,
 * and Insere_Produtor_BD is the member that creates missing ones.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using System.Windows.Forms;
using Meldarel.Lib;

namespace ImportacaoProposta
{
    public partial class ImportacaoProposta
    {
        // Guarda uma proposta/apólice básica (capa + item com complemento).
        public virtual bool Insere_Template_Dataset()
        {
            DataRow drNew;

            // This returns false in two cases: a chassis that is already registered, or an
            // exception while filling the row. Only the duplicate case sets _Tipo_Erro_TEx to "A"
            // and _Auxiliador to "1", so the two failures can be told apart.
            try
            {
                // Verifica se o parâmetro para TEx está selecionado e se o chassi que está chegando já existe no sistema.
                if (_VerificaPropostaApoliceChassiCadastrado && Existe_Chassi_Cadastrado(false, "", "A", apoe_vigencia_desde, true, campo10, false, true))
                {
                    // In a TEx import the duplicate record is saved in its own short transaction
                    // opened here, so it is committed even though the template row is rejected.
                    // After the commit the connection is closed if it is open.
                    if (EhImportacaoTEx)
                    {
                        // Se chegou aqui, então a Proposta/Apólice com Chassi existe, e deverá ser incluída na TABELA TEx para ser cancelada mais tarde.
                        if (conn.State == ConnectionState.Closed)
                            conn.Open();

                        // The transaction is assigned to the shared field transacao, which is the
                        // transaction that database members of this class attach their commands
                        // to.
                        transacao = conn.BeginTransaction(IsolationLevel.ReadCommitted);
                        if (!Insere_Dados_TEx_BD(false))
                        {
                            // This early return comes before the _Tipo_Erro_TEx and registrarErro
                            // steps below, so a failed TEx save leaves no "already exists" message
                            // and no marker.
                            transacao.Rollback();
                            return false;
                        }
                        else
                            transacao.Commit();

                        if (conn.State == ConnectionState.Open)
                            conn.Close();
                    }

                    // The chassis check runs only when _VerificaPropostaApoliceChassiCadastrado is
                    // set. When it finds a duplicate, the row is rejected whether or not this is a
                    // TEx import.
                    _Tipo_Erro_TEx = "A";
                    registrarErro(dsDataset, "Chassi " + campo10 + " já existe no sistema.", "");
                    _Auxiliador = "1";
                    return false;
                }

                // An empty campo4 is stored as "0" instead of an empty string. An exact ""
                // comparison is used, so a value made only of spaces passes through unchanged.
                if (campo4.Equals(""))
                    campo4 = "0";

                // Cria um registro em branco.
                drNew = dsDataset.Tables["dtTemplate"].NewRow();

                // Preenche os campos do template (capa).
                drNew["num_item"] = apoeit_sequencial;
                drNew["marca"] = marca;

                // TRUNCA O MODELO PARA 50 CARACTERES PORQUE ELE SUPORTA ESSE TAMANHO
                if (modelo.Length > 50)
                    modelo = modelo.Substring(0, 50);

                // modelo was reassigned above, so the truncated value stays in the field after
                // this call. For example, a 63-character model keeps its first 50 characters.
                drNew["modelo"] = modelo;
                drNew["campo3"] = campo3;
                drNew["campo4"] = campo4;
                drNew["campo5"] = campo5;
                drNew["campo6"] = campo6;
                drNew["campo7"] = campo7;
                drNew["campo8"] = combustivel;
                drNew["campo9"] = campo9;
                drNew["campo10"] = campo10;
                drNew["campo11"] = tipo_cobert;
                drNew["campo12"] = tipo_franq;
                drNew["campo13"] = campo13;
                drNew["campo14"] = campo14;
                drNew["campo15"] = campo15;
                drNew["campo16"] = campo16;
                drNew["campo17"] = campo17;
                // The chassis value campo10 is written to two columns: campo10 and numero_chassi.
                drNew["numero_chassi"] = campo10;
                drNew["beneficiario"] = beneficiario;

                // The row is added only after every column has been set. An unknown column name or
                // a value the column type rejects throws before Add, so a partly filled row never
                // reaches the table.
                dsDataset.Tables["dtTemplate"].Rows.Add(drNew);
            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Não foi possível gravar temporariamente a template (capa).", e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Adds one installment row. The due date is kept as the string it was given and is not
        /// checked. Installment numbers are not checked for duplicates, so adding the same number
        /// twice gives two rows.
        /// </summary>
        public bool Inclui_Parcelas_Dataset(int argApoepar_num_parcela, string argApoepar_dt_vencimento, double argApoepar_valor)
        {
            DataRow drNew;

            try
            {
                // Cria um registro em branco.
                drNew = dsDataset.Tables["dtParcelas"].NewRow();

                // Preenche os campos.
                drNew["apoepar_num_parcela"] = argApoepar_num_parcela;
                drNew["apoepar_dt_vencimento"] = argApoepar_dt_vencimento;
                drNew["apoepar_valor"] = argApoepar_valor;

                dsDataset.Tables["dtParcelas"].Rows.Add(drNew);
            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Não foi possível gravar temporariamente as parcelas.", e.Message);
                return false;
            }

            return true;
        }

        // para velberel os seguintes campos devem ser obrigatorios
        public bool Inclui_Coberturas_Dataset(int ArgCobSeq, string ArgCobDesc, string ArgCobTipo, string ArgSubRamo, double ArgIS, double ArgPremio = 0, double ArgFranquia = 0, string ArgCobObs = "", double ArgBonusPerc = 0, int ArgBonusAnos = 0, bool ehPorto = false, string codPorto = "")
        {
            DataRow drNew;

            // Each coverage row is tied to the current item through apoeit_sequencial. The
            // optional amounts default to 0 and the note defaults to empty when the caller omits
            // them.
            try
            {
                // Cria um registro em branco.
                drNew = dsDataset.Tables["dtCoberturas"].NewRow();

                // Description disambiguation runs only when ehPorto is true and codPorto is not
                // empty. In every other case the description is stored as given.
                if (ehPorto && codPorto != "")
                {
                    // The scan covers every staged coverage row, including rows of other items,
                    // because the loop does not filter on num_item.
                    foreach (DataRow row in dsDataset.Tables["dtCoberturas"].Rows)
                    {
                        // Descriptions longer than 20 characters match on their first 20
                        // characters only; shorter descriptions must match exactly. For example,
                        // two different 30-character descriptions that share their first 20
                        // characters count as a match.
                        if ((row["descricao"].ToString().Length > 20 && ArgCobDesc.Length > 20 && row["descricao"].ToString().Substring(0, 20).Equals(ArgCobDesc.Substring(0, 20))) || (ArgCobDesc.Length <= 20 && row["descricao"].ToString().Equals(ArgCobDesc)))
                        {
                            // codPorto is appended once for each matching row, and the changed
                            // description is used in the comparisons that follow. So if two staged
                            // rows match, codPorto is appended twice.
                            ArgCobDesc = ArgCobDesc + codPorto;
                        }
                    }
                }

                // Preenche os campos.
                drNew["num_item"] = apoeit_sequencial;
                drNew["CobSeq"] = ArgCobSeq;
                drNew["Descricao"] = ArgCobDesc;
                drNew["CobTipo"] = ArgCobTipo;
                drNew["SubRamo"] = ArgSubRamo;
                drNew["IS"] = ArgIS;
                drNew["Premio"] = ArgPremio;
                drNew["Franquia"] = ArgFranquia;
                drNew["CobObs"] = ArgCobObs;
                drNew["BonusPerc"] = ArgBonusPerc;
                drNew["BonusAnos"] = ArgBonusAnos;

                dsDataset.Tables["dtCoberturas"].Rows.Add(drNew);
            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Não foi possível gravar temporariamente a template (cobertura).", e.Message);
                return false;
            }

            return true;
        }

        // Guarda uma proposta/apólice básica (complemento).
        public bool Insere_Complemento_Dataset()
        {
            DataRow drNew;

            // This adds the previous-policy and inspection data for the current item. Fields left
            // empty leave their column unset rather than writing an empty string.
            try
            {
                // Cria um registro em branco.
                drNew = dsDataset.Tables["dtComplemento"].NewRow();

                // Preenche os campos do template (capa).
                drNew["num_item"] = apoeit_sequencial;
                drNew["apoeitcom_seguradora_ant"] = apoeitcom_seguradora_ant;
                drNew["apoeitcom_num_apolice_ant"] = apoeitcom_num_apolice_ant;

                // The previous expiry date is parsed with DateTime.Parse under the current
                // culture. A string it cannot parse throws here and the method returns false
                // through the catch below.
                if (apoeitcom_dt_vencimento_ant != "")
                    drNew["apoeitcom_dt_vencimento_ant"] = DateTime.Parse(apoeitcom_dt_vencimento_ant);

                drNew["apoeitcom_vistoria"] = apoeitcom_vistoria;

                // Unlike the previous expiry date, the inspection date is stored as the raw
                // string.
                if (apoeitcom_vistoria_data != "")
                    drNew["apoeitcom_vistoria_data"] = apoeitcom_vistoria_data;

                drNew["apoeitcom_vistoria_num"] = apoeitcom_vistoria_num;
                // Inspection notes are always staged as an empty string.
                drNew["apoeitcom_vistoria_obs"] = "";

                dsDataset.Tables["dtComplemento"].Rows.Add(drNew);
            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Não foi possível gravar temporariamente a template (complemento).", e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns true when at least one orgao_emissor_rg row has exactly this sigla. The query
        /// runs on conn inside transacao through the shared command field.
        /// </summary>
        public bool existeOrgao(string orgao)
        {
            using (cmdConsultaCampos = new SqlCommand())
            {
                cmdConsultaCampos.Connection = conn;
                cmdConsultaCampos.Transaction = transacao;
                cmdConsultaCampos.CommandText = "select oer_sigla from orgao_emissor_rg where oer_sigla=@oer_sigla";
                cmdConsultaCampos.Parameters.AddWithValue("@oer_sigla", orgao);

                drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                try
                {
                    // HasRows is evaluated before the finally block runs, so the result is taken
                    // while the reader is still open. Only then is the reader handed to
                    // cTelveTro.fecharDataObjects.
                    return drConsultaCampos.HasRows;
                }
                finally
                {
                    cTelveTro.fecharDataObjects(drConsultaCampos, null);
                }
            }

        }

        /// <summary>
        /// This uses the same pattern as existeOrgao, but against the ufs table: it returns true
        /// when the given UF exists, and the lookup runs inside transacao.
        /// </summary>
        public bool Existe_UF(string uf)
        {
            using (cmdConsultaCampos = new SqlCommand())
            {
                cmdConsultaCampos.Connection = conn;
                cmdConsultaCampos.Transaction = transacao;
                cmdConsultaCampos.CommandText = "select uf from ufs where uf=@uf";
                cmdConsultaCampos.Parameters.AddWithValue("@uf", uf);

                drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                try
                {
                    return drConsultaCampos.HasRows;
                }
                finally
                {
                    cTelveTro.fecharDataObjects(drConsultaCampos, null);
                }
            }

        }

        /// <summary>
        /// Looks up or creates a code/description entry in the table named by ArgTabela, and
        /// returns the code through ArgCodigo. An existing exact description reuses the codigo of
        /// the first row read. Otherwise a new code is taken from a sequence and inserted with the
        /// description and codigo_rel. The method returns true or throws; it never returns false. A
        /// null description is treated as an empty string for both the lookup and the insert.
        /// </summary>
        public bool Checa_Insere_Tabela(string ArgTabela, ref string ArgCodigo, string ArgDescr, string ArgCod_Rel = "")
        {
            CSequencias _clsSequencia;
            object codigoRel;

            try
            {
                // An empty or null related code is written as DBNull, so codigo_rel is stored as
                // SQL NULL rather than an empty string.
                if (String.IsNullOrEmpty(ArgCod_Rel))
                    codigoRel = DBNull.Value;
                else
                    codigoRel = ArgCod_Rel;


                using (cmdConsultaCampos = new SqlCommand("select codigo, descricao, codigo_rel from " + ArgTabela + " where descricao = @descricao", conn))
                {
                    cmdConsultaCampos.Transaction = transacao;
                    cmdConsultaCampos.Parameters.AddWithValue("@descricao", ArgDescr ?? "");
                    drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                    try
                    {
                        // When several rows share the description, only the first one the reader
                        // returns supplies the code.
                        if (drConsultaCampos.HasRows)
                        {
                            drConsultaCampos.Read();
                            ArgCodigo = drConsultaCampos["codigo"].ToString();
                        }
                        else
                        {
                            _clsSequencia = new CSequencias(conn, null, "sequencias");
                            // The next sequence value is left-padded with zeros to TAM_COD_TAB
                            // digits. For example, 42 with TAM_COD_TAB "4" becomes "0042".
                            // TAM_COD_TAB must parse as an integer, or int.Parse throws and the
                            // error is logged and rethrown.
                            ArgCodigo = _clsSequencia.getProximoInt(Constantes.CWB.seqTAB_COD_AUTO).ToString().PadLeft(int.Parse(TAM_COD_TAB), '0');

                            cmdInsereCampos.CommandText = "insert into " + ArgTabela + " (codigo, descricao, codigo_rel) values (@codigo, @descricao, @codigo_rel)";
                            // cmdInsereCampos is a shared field, so its parameters are cleared
                            // before the three parameters of this insert are added.
                            cmdInsereCampos.Parameters.Clear();
                            cmdInsereCampos.Parameters.AddWithValue("@codigo", ArgCodigo);
                            cmdInsereCampos.Parameters.AddWithValue("@descricao", ArgDescr ?? "");
                            cmdInsereCampos.Parameters.AddWithValue("@codigo_rel", codigoRel);
                            cmdInsereCampos.Connection = conn;
                            cmdInsereCampos.Transaction = transacao;
                            cmdInsereCampos.ExecuteNonQuery();
                            cmdInsereCampos.Dispose();
                        }
                    }
                    finally
                    {
                        cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
                    }
                }
            }
            catch (Exception e)
            {
                // The table name is part of the logged message, and the exception is rethrown so
                // the caller sees the failure instead of a false result.
                registrarErro(dsDataset, "Inclusão Item - " + ArgTabela, e.Message);
                throw e;
            }

            return true;
        }

        /// <summary>
        /// Computes the producer's commission percentage from the standard percentage and a
        /// discount, rounded to two decimals. The result is 0 unless the standard is positive,
        /// greater than the discount, and the discount is not exactly 100.
        /// </summary>
        public double recalcula_Perc_Comissao(double ArgComissPadrao, double ArgDescontoComiss, string ArgDifer_Absoluto)
        {
            double varPerc = 0;

            if (ArgComissPadrao > 0 && ArgComissPadrao > ArgDescontoComiss && ArgDescontoComiss != 100)
            {
                //perc. parametrizado - perc. desconto => diferenca absoluta
                if (ArgDifer_Absoluto.Equals("D"))
                {
                    // "D" scales the remaining share instead of subtracting. For example, standard
                    // 20 and discount 10 give 100 - (80 / 90) * 100 = 11.111…, which rounds to
                    // 11.11.
                    varPerc = 100 - (100 - ArgComissPadrao) / (100 - ArgDescontoComiss) * 100;
                }
                else
                {
                    // Any mode other than "D" is a plain difference. For example, 20 and 10 give
                    // 10.
                    varPerc = ArgComissPadrao - ArgDescontoComiss;
                }
            }

            // Negative results are clamped to 0. This can happen in the "D" formula when both
            // inputs exceed 100; for example, 120 and 110 give 100 - 200 = -100.
            if (varPerc < 0)
                varPerc = 0;
            // Rounds to two decimals through Math.Round, which uses its default to-even rule for
            // exact midpoints.
            return Math.Round(varPerc * 100) / 100;

        }

        /// <summary>
        /// Installment due dates count forward from one base date, one month per installment.
        /// </summary>
        private string calcularDataParcela(int parcela)
        {
            /* VELBEREL MANDA O ANO MÊS DIA DE VENCIMENTO
             * INCREMENTA 1 POR PARCELA
             * */
            int iParcela = parcela;
            // The base due date comes from apoepar_dt_venc in the first row of dtCapaApolice,
            // parsed with the current culture. An empty table or a value that cannot be parsed
            // throws.
            DateTime parc = DateTime.Parse(dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_dt_venc"].ToString());
            // Installment 1 gets the base date itself. AddMonths clamps to the end of the month,
            // so a base on the 31st with installment 2 gives the last day of the following month.
            // The date is returned as yyyy-MM-dd.
            return parc.AddMonths(iParcela - 1).ToString("yyyy-MM-dd");
        }

        /// <summary>
        /// Adds one coverage's franchise, insured sum and premium to the running item totals. It
        /// only adds and never zeroes the totals, and it always returns true.
        /// </summary>
        protected bool Incrementa_Totais_Item(double argPremio, double argFranquia, double argIS)
        {
            apoe_idx_franquia += argFranquia;
            apoe_idx_is += argIS;
            apoe_idx_premio += argPremio;

            return true;
        }

        // Método para incluir na tabela de interno a mensagem de "cadastro automático" Atividade 107988
        public bool GerarInterno(string Apolice, string Msg, bool argInternoDosistema = true)
        {
            // Appends an internal note to apolice_elem_interno for the given proposal, using the
            // next sequence number for that proposal. It joins transacao when one exists, and
            // otherwise each command runs on its own. It returns true or throws.
            int numSeq;
            string flag = "S";
            bool retorno = false;
            try
            {
                // The sequence is one more than the proposal's highest apoe_seq, and isnull makes
                // it 1 when there are no notes. For example, existing notes 1, 2 and 3 give 4.
                cmdConsultaCampos = new SqlCommand("select 1 + isnull (max (apoe_seq), 0) as maior from apolice_elem_interno where apoe_num_proposta = @proposta", conn);

                try
                {
                    cmdConsultaCampos.Parameters.AddWithValue("@proposta", Apolice ?? "");
                    if (transacao != null) cmdConsultaCampos.Transaction = transacao;
                    drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                    // The max aggregate always returns exactly one row, so the reader normally has
                    // rows and the value comes from the query. The 1 here is only a fallback.
                    if (!drConsultaCampos.HasRows)
                        numSeq = 1;
                    else
                    {
                        drConsultaCampos.Read();
                        numSeq = (int)drConsultaCampos["maior"];
                    }
                }
                finally
                {
                    cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
                }
                // int_log_sistema is "S" by default and "N" when the caller marks the note as not
                // system-generated.
                if (!argInternoDosistema)
                {
                    flag = "N";
                }

                // The insert takes its date from getdate() on the server, so the stored time is
                // the database server's clock.
                cmdInsereCampos = new SqlCommand("insert into apolice_elem_interno (apoe_num_proposta, apoe_seq, int_usuario, int_data, int_obsinterno, int_log_sistema) " +
                    "select @proposta, @seq, @usuario, getdate (), @obs, @log_sistema", conn);

                try
                {
                    cmdInsereCampos.Parameters.AddWithValue("@proposta", Apolice ?? "");
                    cmdInsereCampos.Parameters.AddWithValue("@seq", numSeq);
                    cmdInsereCampos.Parameters.AddWithValue("@usuario", _usuario ?? "");
                    cmdInsereCampos.Parameters.AddWithValue("@obs", Msg ?? "");
                    cmdInsereCampos.Parameters.AddWithValue("@log_sistema", flag);
                    if (transacao != null) cmdInsereCampos.Transaction = transacao;
                    cmdInsereCampos.ExecuteNonQuery();
                }
                finally
                {
                    cmdInsereCampos.Dispose();
                }
            }
            catch (Exception e)
            {
                throw e;
            }
            retorno = true;
            return retorno;
        }

        /// <summary>
        /// Returns SQL text, not a cleaned value. The column or expression name is wrapped in
        /// nested replace calls that remove '.', ',', '-' and '/'.
        /// </summary>
        public string UIC_Tira_Separadores(string ArgCampo)
        {
            // ArgCampo is inserted verbatim. For example, "cpf" becomes " replace (replace
            // (replace (replace (cpf, '.', ''), ',', ''), '-', ''), '/', '') ", with surrounding
            // spaces so it can be concatenated into a larger query.
            return " replace (replace (replace (replace (" + ArgCampo + ", '.', ''), ',', ''), '-', ''), '/', '') ";
        }

        // Exclui a Proposta/Apólice através do ID da cotação.
        protected bool excluirPropostaByIdCotacao_TEx(string id_cotacao_tex)
        {
            // Deletes, inside transacao, every apolices_elem row whose proposal number appears in
            // apolices_tex with the given quotation ID. It returns true even when nothing matched.
            cmdInsereCampos = new SqlCommand();

            try
            {
                cmdInsereCampos.Connection = conn;
                cmdInsereCampos.Transaction = transacao;
                cmdInsereCampos.Parameters.AddWithValue("@id_cotacao", id_cotacao_tex);
                cmdInsereCampos.CommandText = "delete apolices_elem from apolices_elem ae inner join apolices_tex at on ae.apoe_num_proposta = at.apoe_num_proposta where apoe_id_cotacao_tex = @id_cotacao";
                cmdInsereCampos.ExecuteNonQuery();

                return true;
            }
            catch (Exception e)
            {
                // A failure surfaces as a plain Exception that carries only the original message.
                throw new Exception(e.Message);
            }
            finally
            {
                cmdInsereCampos.Dispose();
            }
        }

        /// <summary>
        /// For each staged producer, this looks up the internal producer number and records
        /// commission settings for apoe_num_proposta. If comiss_prod_pad has a row for the insurer
        /// (or generic insurer 0) and ramo, its values are used, plus the matching
        /// comiss_prod_perc_pad row or a 0% row covering installment 1 only. Without a
        /// comiss_prod_pad row, fixed defaults are written: type "C", payment "V", base 100, mode
        /// "D", and a 0% row. It returns true or logs and rethrows.
        /// </summary>
        public bool Associa_Produtor_BD()
        {
            int codigoProdutor, seg_generica = 0;
            SqlDataReader drConsultaCampos;
            bool blnProdCom = false;
            string tipoComis;
            bool blnProdPerc = false;

            try
            {
                codigoProdutor = 0;
                // seg_generica stays 0, so each lookup accepts either the proposal's insurer or
                // the generic insurer 0.
                seg_generica = 0;

                cmdConsultaCampos = new SqlCommand();

                //CADA PRODUTOR QUE VEIO
                foreach (DataRow row in dsDataset.Tables["dtProdutores"].Rows)
                {
                    cmdConsultaCampos.Connection = conn;
                    cmdConsultaCampos.Transaction = transacao;
                    cmdConsultaCampos.CommandText = "select produtor from produtores where prod_codigo = @codigo";
                    // The parameter value comes from prod_codigo. Its parameters are cleared after
                    // each query so the next query starts with only its own.
                    cmdConsultaCampos.Parameters.AddWithValue("@codigo", row["prod_codigo"].ToString());

                    drConsultaCampos = cmdConsultaCampos.ExecuteReader();
                    // The result of Read is not checked. If the code is missing from produtores,
                    // reading the column throws, and the catch logs and rethrows the error.
                    drConsultaCampos.Read();

                    codigoProdutor = Convert.ToInt32(drConsultaCampos["produtor"].ToString());

                    drConsultaCampos.Close();

                    cmdConsultaCampos.Parameters.Clear();

                    //COMISS_PROD_PAD_SISTEMA
                    cmdConsultaCampos.CommandText = "select * from comiss_prod_pad where (seguradora = @seguradora or seguradora = @seg_generica) and ramo = @ramo and produtor = @produtor order by seguradora desc";
                    // Ordering by seguradora descending puts a row for a positive insurer code
                    // ahead of the generic row 0, and only that first row is read.
                    cmdConsultaCampos.Parameters.AddWithValue("@seguradora", dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_SEGURADORA]);
                    cmdConsultaCampos.Parameters.AddWithValue("@ramo", _ramo.ramo);
                    cmdConsultaCampos.Parameters.AddWithValue("@produtor", codigoProdutor);
                    cmdConsultaCampos.Parameters.AddWithValue("@seg_generica", seg_generica);
                    drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                    // HasRows is captured before Read, and it alone decides between the configured
                    // branch and the fixed-defaults branch.
                    blnProdCom = drConsultaCampos.HasRows;

                    cmdConsultaCampos.Parameters.Clear();

                    if (blnProdCom)
                    {
                        drConsultaCampos.Read();
                        tipoComis = drConsultaCampos["comprodp_tipo_pagto"].ToString();
                        if ((tipoComis == "P" || tipoComis == "F"))
                        {

                            // verifica se data final de pagamento antecipado é menor que número de parcelas
                            if (drConsultaCampos["comprodp_antec_ate_parcelas"].ToString() != "" &&
                                Convert.ToInt32(drConsultaCampos["comprodp_antec_ate_parcelas"].ToString()) <= Convert.ToInt32(dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_TPARC].ToString()))
                            {
                                // Payment types "P" and "F" become "I" when the advance limit is
                                // set and does not exceed the proposal's total installments. For
                                // example, limit 3 with 5 installments gives "I", while limit 6
                                // keeps the original type.
                                tipoComis = "I";
                            }
                        }

                        // The reader is still positioned on the comiss_prod_pad row, so every
                        // argument here comes from that row.
                        insereDadosComissProdutor(apoe_num_proposta, // numero da proposta
                                codigoProdutor, // produtor
                                drConsultaCampos["comprodp_tipo_comissao"].ToString(), // %, L ou F
                                tipoComis, // A, O ou P
                                drConsultaCampos["comprodp_incide_adic_frac"].ToString(), // Incide ADIC ou FRAC no percentual, S ou G
                                drConsultaCampos["comprodp_antec_ate_parcelas"].ToString(), // ate parcela
                                drConsultaCampos["comprodp_vinc_rec_corretora"].ToString(), // vincular recebimento corretora, N ou S
                                Convert.ToDouble(drConsultaCampos["comprodp_base_comis"].ToString()), // base da comissao, 0 PP, 1 Liq, 2 TT, 3 IOF
                                drConsultaCampos["comprodp_difer_absoluto"].ToString(), // diferenca absoluta, D para desconto e A para acrÃ©scimo
                                "N", // desconto comissão segurado
                                drConsultaCampos["comprodp_lim_perc_corr"].ToString(), // limite corretora
                                drConsultaCampos["comprodp_valor_corretora"].ToString()); // permitido em corretora, N ou S

                        // The reader must be closed before the shared command runs the next query
                        // on the same connection.
                        drConsultaCampos.Close();

                        //COMISS PROD PERC PAD
                        cmdConsultaCampos.CommandText = "select * from comiss_prod_perc_pad " +
                            "where (seguradora = @seguradora or seguradora = @seg_generica) " +
                            "and sub_ramo = @sub_ramo and ramo = @ramo and produtor = @produtor " +
                            "order by seguradora desc";
                        cmdConsultaCampos.Parameters.AddWithValue("@seguradora", dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_SEGURADORA]);
                        cmdConsultaCampos.Parameters.AddWithValue("@ramo", Convert.ToInt32(_ramo.ramo));
                        cmdConsultaCampos.Parameters.AddWithValue("@sub_ramo", Convert.ToInt32(_ramo.Ram_codigo));
                        cmdConsultaCampos.Parameters.AddWithValue("@produtor", codigoProdutor);
                        cmdConsultaCampos.Parameters.AddWithValue("@seg_generica", seg_generica);
                        drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                        blnProdPerc = drConsultaCampos.HasRows;
                        cmdConsultaCampos.Parameters.Clear();

                        // The percentage row is taken from the first comiss_prod_perc_pad match,
                        // with the same insurer-before-generic ordering as above.
                        if (blnProdPerc)
                        {
                            drConsultaCampos.Read();

                            insereDadosComissPercProdutor(apoe_num_proposta, // numero da proposta
                                        codigoProdutor, // produtor
                                        Convert.ToInt32(drConsultaCampos["ramo"].ToString()), // ramo
                                        drConsultaCampos["sub_ramo"].ToString(), // subramo
                                        Convert.ToInt32(drConsultaCampos["comprodpercp_parcela_de"].ToString()), // parcela de
                                        Convert.ToDouble(drConsultaCampos["comprodpercp_perc_comissao"].ToString()), // % comissao
                                        Convert.ToInt32(drConsultaCampos["comprodpercp_parcela_ate"].ToString()), // parcela ate
                                        drConsultaCampos["vitalicio"].ToString()); // N OU S

                        }
                        else
                        {
                            // With no percentage row configured, 0% is recorded for installments 1
                            // to 1, so the producer still gets a percentage entry.
                            insereDadosComissPercProdutor(apoe_num_proposta, // numero da proposta
                                        codigoProdutor, // produtor
                                        Convert.ToInt32(_ramo.ramo), // ramo
                                        _ramo.Ram_codigo, // subramo
                                        1, // parcela de
                                        0, // % comissao
                                        1, // parcela ate
                                        "N"); // nunca N OU S
                        }
                    }
                    else
                    {
                        //COMISS PROD PAD
                        insereDadosComissProdutor(apoe_num_proposta, // numero da proposta
                                codigoProdutor, // produtor
                                "C", // %, L ou F
                                "V", // A, O ou P
                                "N", // Incide ADIC ou FRAC no percentual, S ou G
                                "", // antecipado ate parcela
                                "S", // vincular recebimento corretora, N ou S
                                100, // base da comissao, 0 PP, 1 Liq, 2 TT, 3 IOF
                                "D", // diferenca absoluta, D para desconto e A para acrÃ©scimo
                                "N", // desconto comissão segurado
                                "", // limite corretora
                                "N"); // permitido em corretora, N ou S

                        //COMISS PROD PERC PAD
                        insereDadosComissPercProdutor(apoe_num_proposta, // numero da proposta
                                codigoProdutor, // produtor
                                Convert.ToInt32(_ramo.ramo), // ramo
                                _ramo.Ram_codigo, // subramo
                                1, // parcela de
                                0, // % comissao
                                1, // parcela ate
                                "N"); // N OU S

                    }
                    
                    // In the fixed-defaults branch, the reader opened for comiss_prod_pad is still
                    // open at this point and is closed here.
                    drConsultaCampos.Close();
                    drConsultaCampos.Dispose();
                }
                return true;
            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Erro ao associar o Produtor no BD. Erro: " + e.Message, e.Message);
                throw e;
            }
            finally
            {
                // The shared command is disposed whether the loop finished or threw.
                cmdConsultaCampos.Dispose();
            }
        }

        /// <summary>
        /// Stages one producer by its external code and trade name. There is no duplicate check: a
        /// code added twice is processed twice later, and the second pass of Insere_Produtor_BD
        /// finds it already created.
        /// </summary>
        public bool Insere_Produtor_Dataset(string argFantasiaProdutor, string argCodigoProdutor)
        {
            DataRow drNew;

            try
            {
                // Cria um registro em branco.
                drNew = dsDataset.Tables["dtProdutores"].NewRow();

                // Preenche os campos do Produtor.
                drNew["prod_codigo"] = argCodigoProdutor;
                drNew["prod_fantasia"] = argFantasiaProdutor;

                dsDataset.Tables["dtProdutores"].Rows.Add(drNew);
            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Não foi possível gravar temporariamente o Produtor.", e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Creates, inside transacao, each staged producer whose prod_codigo is not yet in
        /// produtores. Producers that already exist are left unchanged. It returns true or logs and
        /// rethrows.
        /// </summary>
        public bool Insere_Produtor_BD()
        {
            bool existe;
            int codigo;
            string nome, fantasia;
            CControles clsControles;
            SqlDataReader drConsultaCampos;
            CSequencias clsSeq;
            SqlCommand cmd;

            try
            {
                cmdConsultaCampos = new SqlCommand();
                clsControles = new CControles(conn.ConnectionString);

                // The UF is read once from CControles and applied to every producer inserted in
                // this call.
                string _ufCorretora = clsControles.getUF();

                //CADA PRODUTOR QUE VEIO
                foreach (DataRow row in dsDataset.Tables["dtProdutores"].Rows)
                {
                    nome = "";
                    fantasia = "";
                    // The full name is uppercased for prod_nome, and the trade name is its first
                    // 20 characters. For example, a 25-character name keeps its first 20 as
                    // prod_fantasia.
                    nome = row["prod_fantasia"].ToString().ToUpper();

                    if (nome.Length > 20)
                        fantasia = nome.Substring(0, 20);
                    else
                        fantasia = nome;

                    cmdConsultaCampos.Connection = conn;
                    cmdConsultaCampos.Transaction = transacao;
                    cmdConsultaCampos.CommandText = "select produtor from produtores where prod_codigo = @codigo";
                    cmdConsultaCampos.Parameters.AddWithValue("@codigo", row["prod_codigo"].ToString());

                    drConsultaCampos = cmdConsultaCampos.ExecuteReader();
                    // Only the existence of a row is checked. The reader is closed at once so the
                    // insert can run on the same connection.
                    existe = drConsultaCampos.HasRows;
                    drConsultaCampos.Close();

                    cmdConsultaCampos.Parameters.Clear();

                    if (!existe)
                    {
                        // The new internal producer number comes from CSequencias, which is given
                        // transacao so it uses the same transaction as the insert.
                        clsSeq = new CSequencias(conn, transacao, "sequencias");
                        codigo = clsSeq.getProximoProdutor();

                        cmd = new SqlCommand();

                        try
                        {
                            cmd.Connection = conn;
                            cmd.Transaction = transacao;
                            // New producers get "A/C" as address, district and city, the constant
                            // producer type and group, and "F" as prod_tipo.
                            cmd.CommandText = "INSERT INTO produtores (produtor, prod_nome, prod_codigo, prod_fantasia, tipo_produtor, prod_endereco, prod_bairro, grupo_produtor, prod_cidade, uf, prod_tipo) VALUES (@produtor, @nome, @codigo, @fantasia, @tipo_produtor, @endereco, @bairro, @grupo, @cidade, @uf, @tipo)";
                            cmd.Parameters.AddWithValue("@produtor", codigo);
                            cmd.Parameters.AddWithValue("@nome", nome);
                            cmd.Parameters.AddWithValue("@codigo", row["prod_codigo"].ToString());
                            cmd.Parameters.AddWithValue("@fantasia", fantasia);
                            cmd.Parameters.AddWithValue("@tipo_produtor", Constantes.CWB.TIPO_PRODUTOR_A_CADASTRAR);
                            cmd.Parameters.AddWithValue("@endereco", "A/C");
                            cmd.Parameters.AddWithValue("@bairro", "A/C");
                            cmd.Parameters.AddWithValue("@grupo", Constantes.CWB.GRUPO_PRODUTOR_A_CADASTRAR);
                            cmd.Parameters.AddWithValue("@cidade", "A/C");
                            cmd.Parameters.AddWithValue("@uf", _ufCorretora);
                            cmd.Parameters.AddWithValue("@tipo", "F");

                            cmd.ExecuteNonQuery();
                        }
                        finally
                        {
                            cmd.Dispose();
                        }
                    }

                    // The reader was already closed after the existence check; here it is also
                    // disposed at the end of each loop pass.
                    drConsultaCampos.Dispose();
                }
                return true;
            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Não foi possível gravar os dados do Produtor no BD.", e.Message);
                throw e;
            }
            finally
            {
                cmdConsultaCampos.Dispose();
            }
        }

        /// <summary>
        /// Stages one TEx record made of the quotation ID and its XML content as text, with no
        /// check of either value.
        /// </summary>
        public bool Insere_Dados_TEx_Dataset(string argIdCotacao, string argConteudoXml)
        {
            DataRow drNew;

            try
            {
                // Cria um registro em branco.
                drNew = dsDataset.Tables["dtTEx"].NewRow();

                drNew["apoe_id_cotacao_tex"] = argIdCotacao;
                drNew["apoe_xml_tex"] = argConteudoXml;

                dsDataset.Tables["dtTEx"].Rows.Add(drNew);
            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Não foi possível gravar temporariamente os dados da TEx.", e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stages one TEx attachment with its name, type and FTP URL, to be written later by
        /// Insere_Dados_Anexos_TEx_BD.
        /// </summary>
        public bool Insere_Dados_Anexos_TEx_Dataset(string argNome, string argTipo, string argUrlFtp)
        {
            DataRow drNew;

            try
            {
                // Cria um registro em branco.
                drNew = dsDataset.Tables["dtAnexosTEx"].NewRow();

                drNew["apoeat_nome"] = argNome;
                drNew["apoeat_tipo"] = argTipo;
                drNew["apoeat_url_ftp"] = argUrlFtp;

                dsDataset.Tables["dtAnexosTEx"].Rows.Add(drNew);
            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Não foi possível gravar temporariamente os dados dos Anexos da TEx.", e.Message);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Inserts each staged attachment for apoe_num_proposta inside transacao, so that field
        /// must hold the proposal number before this runs. An empty table inserts nothing and still
        /// returns true.
        /// </summary>
        public bool Insere_Dados_Anexos_TEx_BD()
        {
            SqlCommand cmd;

            try
            {
                foreach (DataRow row in dsDataset.Tables["dtAnexosTEx"].Rows)
                {
                    cmd = new SqlCommand();
                    cmd.Connection = conn;
                    cmd.Transaction = transacao;
                    cmd.CommandText = "INSERT INTO apolice_anexos_tex (apoe_num_proposta, apoeat_nome, apoeat_tipo, apoeat_url_ftp, apoeat_status_download, apoeat_dt_download) VALUES (@proposta, @nome, @tipo, @url_ftp, @status_download, @dt_download)";
                    // Every attachment starts with download status "N" and a NULL download date.
                    cmd.Parameters.AddWithValue("@proposta", apoe_num_proposta);
                    cmd.Parameters.AddWithValue("@nome", row["apoeat_nome"].ToString());
                    cmd.Parameters.AddWithValue("@tipo", row["apoeat_tipo"].ToString());
                    cmd.Parameters.AddWithValue("@url_ftp", row["apoeat_url_ftp"].ToString());
                    cmd.Parameters.AddWithValue("@status_download", "N");
                    cmd.Parameters.AddWithValue("@dt_download", DBNull.Value);
                    cmd.ExecuteNonQuery();
                    cmd.Dispose();
                }
            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Não foi possível gravar os dados dos Anexos da TEx no BD.", e.Message);
                // The error is logged and then rethrown with the original message prefixed by
                // "Insere_Dados_Anexos_BD - ".
                throw new Exception("Insere_Dados_Anexos_BD - " + e.Message + "");
            }

            return true;
        }
    }
}
