/*
 * Links a newly imported proposal to the earlier policy it renews, then copies data from that
 * earlier policy onto the new records, all on the shared connection `conn` and transaction
 * `transacao`. The earlier policy is looked up first by its normalised policy number and, failing
 * that, by the single-item template value `campo10`. Once a match is found, the new proposal is
 * marked as a renewal and the match is flagged as renewed. For single-item policies, item notes,
 * the identification code and template fields are then filled from the earlier item, with `Stats`
 * deciding whether that copy happens. Any failure is recorded through `registrarErro` and
 * rethrown, so the caller's transaction can be abandoned; two helpers also empty the dataset's
 * tables between imports.
 */
using System;
using System.Linq;
using System.Data;
using System.Data.SqlClient;


using Meldarel.Lib;

namespace ImportacaoProposta
{
    public partial class ImportacaoProposta
    {

       /// <summary>
       /// Returns true on success and never returns false: every failure ends in the exception
       /// thrown from the catch block. It reads the current proposal from `apoe_num_proposta`,
       /// `apoe_vigencia_desde`, `seq_cliente`, `ramo` and the first row of `dtCapaApolice`. As a
       /// side effect it overwrites the `apoe_obs` field and may overwrite the `campo` fields.
       /// </summary>
       protected virtual bool Finaliza_Capa_Apolice_BD()
        {

            string vigencia_desde_anterior;
            string vigencia_ate_anterior;
            string wb_renov = "";
            string apolice_anterior;
            // Note and identification code of the earlier item; each is copied only when non-empty
            // after trimming.
            string obs_orig = "";
            string cod_identificacao_orig = "";
            string vtipo_ender_mala_direta = "";
            string vpcd_id;
            // Flags that decide which of the closing updates run. `Stats` stays false unless the
            // item query finds a row whose `chassi_igual` is 1.
            bool Atualiza_Templates = false;
            bool Atualiza_Desc_Obs = false;
            bool Atualiza_Cod_Ident = false;
            bool Stats = false;


            try
            {
                // When the commission discount was recalculated, the value held in `dtCapaApolice`
                // is written back first, before any renewal search runs.
                if (this.Recalculado_Desconto_Comissao)
                {
                    // The double is formatted with the current culture and any comma is turned
                    // into a dot, so that SQL reads it as a decimal literal. For example, 12,5
                    // under a comma culture becomes `12.5`.
                    this.cmdInsereCampos = new SqlCommand("update apolices_elem set " + CONST_FLD_APOE_DESCONTO_COMISSAO + " = " + Convert.ToDouble(dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_APOE_DESCONTO_COMISSAO]).ToString().Replace(",", ".") +
													 " where apoe_num_proposta = @apoe_num_proposta", conn);
                    try
                    {
                        this.cmdInsereCampos.Transaction = transacao;
                        this.cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);

                        this.cmdInsereCampos.ExecuteNonQuery();
                    }
                    finally
                    {
                        this.cmdInsereCampos.Dispose();
					}
                }

                // Normalises the earlier policy number so that it can be compared with stored
                // numbers whatever their punctuation. For example, `001.234/56-7` loses its
                // separators to become `001234567`, then its leading zeros to become `1234567`.
                apolice_anterior = this.Apolice_Anterior;
                apolice_anterior = apolice_anterior.Replace(".", "");
                apolice_anterior = apolice_anterior.Replace(",", "");
                apolice_anterior = apolice_anterior.Replace("-", "");
                apolice_anterior = apolice_anterior.Replace("/", "");
                apolice_anterior = apolice_anterior.TrimStart('0');
                apolice_anterior = apolice_anterior.Trim();
                // The earlier policy must end within one month either side of the new start date.
                // `AddMonths` clamps to the month's last day, so a start on day 31 gives a window
                // edge on the last day of a shorter month.
                vigencia_desde_anterior = Convert.ToDateTime(apoe_vigencia_desde).AddMonths(-1).ToString("yyyy-MM-dd");
                vigencia_ate_anterior = Convert.ToDateTime(apoe_vigencia_desde).AddMonths(1).ToString("yyyy-MM-dd");

                // `apoe_obs` is a field, so it is cleared here to stop a note from a previous call
                // reaching the update below.
                wb_renov = "";
                apoe_obs = "";

                // An empty number after normalisation skips the number search and leaves the
                // `campo10` search as the only way to find a match.
                if (apolice_anterior != "")
                {
                    // Only documents not yet taken by another renewal (`apoe_renovacao_wb` 'N')
                    // qualify, and they must be uncancelled, of the same client and `ramo`, and
                    // end inside the window. The number match compares only the last six
                    // characters on each side. For example, `1234567` matches any stored number
                    // whose stripped form ends in `234567`.
                    this.cmdConsultaCampos = new SqlCommand("select apoe_num_proposta, apoe_obs, apoe_tipo_ender_mala_direta " +
                                                        " from apolices_elem " +
                                                        " where  apoe_renovacao_wb  = " + cTelveTro.QuotedStr("N") +
                                                        " and  apoe_tipo_documento = " + cTelveTro.QuotedStr("A") +
                                                        " and  apoe_status = " + cTelveTro.QuotedStr("D") +
                                                        " and  apoe_cancelada =  " + cTelveTro.QuotedStr("N") +
                                                       " and  right (@apolice_anterior, 6) = right (" + UIC_Tira_Separadores("apoe_num_apolice") + ", 6)" +
                                                        " and  apoe_vigencia_ate >= " + cTelveTro.QuotedStr(vigencia_desde_anterior) +
                                                        " and  apoe_vigencia_ate <= " + cTelveTro.QuotedStr(vigencia_ate_anterior) +
                                                        " and  cliente = " + seq_cliente.ToString() + " and " + "ramo = " + ramo.ToString(), conn);

                    try
                    {
                        this.cmdConsultaCampos.Transaction = transacao;
                        this.cmdConsultaCampos.Parameters.AddWithValue("@apolice_anterior", apolice_anterior);
                        this.drConsultaCampos = cmdConsultaCampos.ExecuteReader();
                        // If several rows qualify, only the first one returned is used. `wb_renov`
                        // and `vpcd_id` both take its proposal number.
                        if (this.drConsultaCampos.HasRows == true)
                        {
                            this.drConsultaCampos.Read();
                            vpcd_id = this.drConsultaCampos[CONST_FLD_APOE_NUM_PROPOSTA].ToString();
                            wb_renov = this.drConsultaCampos[CONST_FLD_APOE_NUM_PROPOSTA].ToString();
                            vtipo_ender_mala_direta = this.drConsultaCampos["apoe_tipo_ender_mala_direta"].ToString();
                            // The earlier note is carried over only when observation import is
                            // enabled and the note is non-empty; otherwise `apoe_obs` stays "".
                            if (this._importarObservacao && ((this.drConsultaCampos["apoe_obs"]).ToString()) != "")
                            {
                                apoe_obs = this.drConsultaCampos["apoe_obs"].ToString();
                            }
                        }
                    }
                    finally
                    {
                        // The reader and command are closed here whether or not a row was found,
                        // before any later command runs on the same connection.
                        cTelveTro.fecharDataObjects(this.drConsultaCampos, this.cmdConsultaCampos);
					}
                }

                // The fallback search runs only when the number search found nothing or was
                // skipped.
                if (wb_renov.Equals(""))
                {

                    // The fallback needs a single-item policy and a non-empty `campo10` in the
                    // first template row. A DBNull cell turns into "" through `ToString`, so it
                    // fails the second test.
                    if (Convert.ToInt32(dsDataset.Tables["dtCapaApolice"].Rows[0]["tot_itens"]) == 1 && dsDataset.Tables["dtTemplate"].Rows.Count > 0 &&
                        dsDataset.Tables["dtTemplate"].Rows[0]["campo10"] != null && dsDataset.Tables["dtTemplate"].Rows[0]["campo10"].ToString() != "")
                    {
                        // Same eligibility filters as the number search, but the match comes from
                        // the template table on `campo_00010`, and both sides must be single-item.
                        this.cmdConsultaCampos = new SqlCommand("select ae.apoe_num_proposta, apoe_obs, apoe_tipo_ender_mala_direta " +
                                                                " from apolices_elem ae, tpl_1 tp " +
                                                                " where ae.apoe_num_proposta = tp.apoe_num_proposta and " +
                                                                " apoe_renovacao_wb  = " + cTelveTro.QuotedStr("N") +  
                                                                " and  apoe_tipo_documento = " + cTelveTro.QuotedStr("A") +
                                                                " and  apoe_status = " + cTelveTro.QuotedStr("D") +
                                                                " and  apoe_cancelada =  " + cTelveTro.QuotedStr("N") +
                                                                " and  apoe_num_itens = 1 " +
                                                                " and  campo_00010 = @campo10" +
                                                                " and  apoe_vigencia_ate >= " + cTelveTro.QuotedStr(vigencia_desde_anterior) +
                                                                " and  apoe_vigencia_ate <= " + cTelveTro.QuotedStr(vigencia_ate_anterior) +
                                                                " and  cliente = " + seq_cliente.ToString() + " and " + " ae.ramo = " + ramo.ToString(), conn);

                        try
                        {
                            this.cmdConsultaCampos.Transaction = transacao;
                            this.cmdConsultaCampos.Parameters.AddWithValue("@campo10", dsDataset.Tables["dtTemplate"].Rows[0]["campo10"].ToString());
                            this.drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                            if (drConsultaCampos.HasRows == true)
                            {
                                drConsultaCampos.Read();
                                vpcd_id = drConsultaCampos[CONST_FLD_APOE_NUM_PROPOSTA].ToString();
                                wb_renov = drConsultaCampos[CONST_FLD_APOE_NUM_PROPOSTA].ToString();
                                vtipo_ender_mala_direta = drConsultaCampos["apoe_tipo_ender_mala_direta"].ToString();
                                // This branch checks the `ImportarObservacao` property, whereas
                                // the number search reads the `_importarObservacao` field.
                                if (this.ImportarObservacao && ((drConsultaCampos["apoe_obs"]).ToString()) != "")
                                {
                                    apoe_obs = drConsultaCampos["apoe_obs"].ToString();
                                }
                            }
                        }
                        finally
                        {
                            cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
						}
                    }
                }

                // Everything below runs only once an earlier policy has been found, and `wb_renov`
                // then holds its proposal number.
                if (!wb_renov.Equals(""))
                {
                    this.cmdInsereCampos = new SqlCommand();
                    try
                    {
                        this.cmdInsereCampos.Connection = conn;
                        this.cmdInsereCampos.Transaction = transacao;
                        // The SQL is built in pieces so that `apoe_obs` is set only when a note
                        // was found. Without a note, the new proposal's existing note stays
                        // untouched.
                        this.cmdInsereCampos.CommandText = "update apolices_elem set apoe_num_proposta_renov = @wb_renov, ";

                        if (apoe_obs != "")
                        {
                            this.cmdInsereCampos.CommandText += "apoe_obs = @apoe_obs, ";
                        }

                        this.cmdInsereCampos.CommandText += "apoe_renovacao = @apoe_renovacao, " +
                                                            "apoe_tipo_ender_mala_direta = @apoe_tipo_ender_mala_direta " +
                                                            "where " + CONST_FLD_APOE_NUM_PROPOSTA + " = @apoe_num_proposta";

                        this.cmdInsereCampos.Parameters.AddWithValue("@wb_renov", wb_renov);
                        // Each parameter is added under the same condition as its placeholder, so
                        // the command's parameter list always matches its text.
                        if (apoe_obs != "")
                        { this.cmdInsereCampos.Parameters.AddWithValue("@apoe_obs", apoe_obs); }
                        // Marks the new proposal as a renewal and copies the earlier mailing
                        // address type onto it.
                        this.cmdInsereCampos.Parameters.AddWithValue("@apoe_renovacao", "S");
                        this.cmdInsereCampos.Parameters.AddWithValue("@apoe_tipo_ender_mala_direta", vtipo_ender_mala_direta);
                        this.cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);


                        this.cmdInsereCampos.ExecuteNonQuery();
                    }
                    finally
                    {
                        this.cmdInsereCampos.Dispose();
					}

                    // With internal import enabled, the internal note rows of the earlier proposal
                    // are duplicated under the new proposal number. Their `apoe_seq`, user, date
                    // and text are kept.
                    if (this._importarInterno)
                    {
                        this.cmdInsereCampos = new SqlCommand();
                        try
                        {
                            this.cmdInsereCampos.Connection = conn;
                            this.cmdInsereCampos.Transaction = transacao;
                            this.cmdInsereCampos.CommandText = "INSERT INTO apolice_elem_interno (apoe_num_proposta, apoe_seq, ";
                            this.cmdInsereCampos.CommandText += "int_usuario, int_data, int_obsinterno, int_log_sistema) ";
                            this.cmdInsereCampos.CommandText += "SELECT @apoe_num_proposta, apoe_seq, ";
                            this.cmdInsereCampos.CommandText += "int_usuario, int_data, int_obsinterno, int_log_sistema from apolice_elem_interno ";
                            this.cmdInsereCampos.CommandText += "WHERE apoe_num_proposta = @wb_renov ";
                            // Rows that carry a system log value are left behind; only rows with a
                            // null `int_log_sistema` are copied.
                            this.cmdInsereCampos.CommandText += "and int_log_sistema IS NULL ";

                            this.cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);
                            this.cmdInsereCampos.Parameters.AddWithValue("@wb_renov", wb_renov);

                            this.cmdInsereCampos.ExecuteNonQuery();
                        }
                        finally
                        {
                            this.cmdInsereCampos.Dispose();
						}
                    }

                    // Flags the earlier proposal as renewed. Both searches above require
                    // `apoe_renovacao_wb` 'N', so it can no longer be chosen by a later import.
                    this.cmdInsereCampos = new SqlCommand();

                    try
                    {
                        this.cmdInsereCampos.Connection = conn;
                        this.cmdInsereCampos.Transaction = transacao;
                        this.cmdInsereCampos.CommandText = "update apolices_elem set apoe_renovacao_wb" +
																	" = " + cTelveTro.QuotedStr("S") + " where " + CONST_FLD_APOE_NUM_PROPOSTA + " = @wb_renov";


                        this.cmdInsereCampos.Parameters.AddWithValue("@wb_renov", wb_renov);
                        this.cmdInsereCampos.ExecuteNonQuery();
                    }
                    finally
                    {
                        this.cmdInsereCampos.Dispose();
					}

                    // Item and template data are copied only for single-item policies, so each
                    // query below reads at most one item per proposal.
                    if (Convert.ToInt32(dsDataset.Tables["dtCapaApolice"].Rows[0]["tot_itens"]) == 1)
                    {

                        this.cmdConsultaCampos = new SqlCommand();
                        this.cmdConsultaCampos.Connection = conn;
                        this.cmdConsultaCampos.Transaction = transacao;

                        // Looks first at a document whose `apoe_num_proposta_orig` is the earlier
                        // proposal, pairing its item with the earlier item of the same sequence.
                        // Both documents must be single-item. `chassi_igual` is 1 when the last
                        // six characters of the template's `campo_00010` equal those of the
                        // `campo10` field.
                        this.cmdConsultaCampos.CommandText = "select aei.apoeit_obs, aei.apoeit_cod_identificacao, t.*, case when right (campo_00010, 6) = right (@campo10, 6)  then 1 else 0 end as chassi_igual " +
                                                             "from tpl_1 t, apolices_elem ae, apolices_elem aea, apolice_elem_itens aei, apolice_elem_itens aeia " +
                                                             "where ae.apoe_num_proposta_orig = @wb_renov" +
                                                             " and ae.apoe_num_proposta = aei.apoe_num_proposta" +
                                                             " and aea.apoe_num_proposta = @wb_renov" +
                                                             " and aea.apoe_num_proposta = aeia.apoe_num_proposta" +
                                                             " and aei.apoeit_sequencial = aeia.apoeit_sequencial" +
                                                             " and ae.apoe_num_itens = 1 and aea.apoe_num_itens = 1" +
                                                             " and aei.apoe_num_proposta = t.apoe_num_proposta" +
                                                             " and aei.apoeit_sequencial = t.apoeit_sequencial";
                        // A null `campo10` is sent as "", so the `chassi_igual` comparison still
                        // gets a value.
                        this.cmdConsultaCampos.Parameters.AddWithValue("@campo10", campo10 ?? "");
                        this.cmdConsultaCampos.Parameters.AddWithValue("@wb_renov", wb_renov);

                        this.drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                        // The reader is left open on a found row, because the `Stats` block below
                        // reads its columns.
                        if (this.drConsultaCampos.HasRows == true)
                        {
                            drConsultaCampos.Read();
                            // `Stats` is set only when the row's proposal column is non-empty; it
                            // then depends solely on the chassis comparison.
                            if (this.drConsultaCampos[CONST_FLD_APOE_NUM_PROPOSTA].ToString() != "")
                            {
                                Stats = (Convert.ToInt32(this.drConsultaCampos["chassi_igual"]) == 1);
                            }
                        }
                        else
                        {
                            // With no derived document, the reader is closed before a new one is
                            // opened on the same connection. The query then falls back to the
                            // earlier proposal's own item and template row.
                            cTelveTro.fecharDataObjects(this.drConsultaCampos, cmdConsultaCampos);
                            cmdConsultaCampos = new SqlCommand();
                            this.cmdConsultaCampos.Connection = conn;
                            this.cmdConsultaCampos.Transaction = transacao;

                            // Same columns and `chassi_igual` test as the first query, but read
                            // directly from the earlier proposal's item.
                            this.cmdConsultaCampos.CommandText = "select aei.apoeit_obs, aei.apoeit_cod_identificacao, t.*, case when right (campo_00010, 6) = right (@campo10, 6)  then 1 else 0 end as chassi_igual " +
                                                                 "from tpl_1 t, apolices_elem ae, apolice_elem_itens aei " +
                                                                 "where ae.apoe_num_proposta = @wb_renov" +
                                                                 " and ae.apoe_num_proposta = aei.apoe_num_proposta" +
                                                                 " and ae.apoe_num_itens = 1" +
                                                                 " and aei.apoe_num_proposta = t.apoe_num_proposta" +
                                                                 " and aei.apoeit_sequencial = t.apoeit_sequencial";
                            this.cmdConsultaCampos.Parameters.AddWithValue("@campo10", campo10 ?? "");
                            this.cmdConsultaCampos.Parameters.AddWithValue("@wb_renov", wb_renov);

                            this.drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                            if (this.drConsultaCampos.HasRows == true)
                            {
                                drConsultaCampos.Read();
                                if (this.drConsultaCampos[CONST_FLD_APOE_NUM_PROPOSTA].ToString() != "")
                                {
                                    Stats = (Convert.ToInt32(this.drConsultaCampos["chassi_igual"]) == 1);
                                }
                            }
                        }

                        // Data is copied only from an item whose chassis suffix matches. Otherwise
                        // all three update flags stay false and nothing below writes.
                        if (Stats)
                        {
                            // Each value is trimmed, and it is queued for update only when
                            // something remains after trimming.
                            obs_orig = this.drConsultaCampos["apoeit_obs"].ToString().Trim();
                            Atualiza_Desc_Obs = (obs_orig != "");

                            cod_identificacao_orig = this.drConsultaCampos["apoeit_cod_identificacao"].ToString().Trim();
                            Atualiza_Cod_Ident = (cod_identificacao_orig != "");

                            Atualiza_Templates = false;

                            // Template fields 3, 6, 8, 15, 16, 4, 5 and 7 are filled from the
                            // earlier item only when the imported value is null, empty or a single
                            // space. Any fill marks the template for update.
                            if (this.campo3 == " " || this.campo3 == "" || this.campo3 == null)
                            {
                                Atualiza_Templates = true;
                                this.campo3 = drConsultaCampos["campo_00003"].ToString();
                            }
                            if (this.campo6 == " " || this.campo6 == "" || this.campo6 == null)
                            {
                                Atualiza_Templates = true;
                                this.campo6 = drConsultaCampos["campo_00006"].ToString();
                            }

                            if (this.campo8 == " " || this.campo8 == "" || this.campo8 == null)
                            {
                                Atualiza_Templates = true;
                                this.campo8 = drConsultaCampos["campo_00008"].ToString();
                            }

                            if (this.campo15 == " " || this.campo15 == "" || this.campo15 == null)
                            {
                                Atualiza_Templates = true;
                                this.campo15 = drConsultaCampos["campo_00015"].ToString();
                            }
                            if (this.campo16 == " " || this.campo16 == "" || this.campo16 == null)
                            {
                                Atualiza_Templates = true;
                                this.campo16 = drConsultaCampos["campo_00016"].ToString();
                            }
                            if (this.campo4 == " " || this.campo4 == "" || this.campo4 == null)
                            {
                                Atualiza_Templates = true;
                                this.campo4 = drConsultaCampos["campo_00004"].ToString();
                            }
                            if (this.campo5 == " " || this.campo5 == "" || this.campo5 == null)
                            {
                                Atualiza_Templates = true;
                                this.campo5 = drConsultaCampos["campo_00005"].ToString();
                            }
                            if (this.campo7 == " " || this.campo7 == "" || this.campo7 == null)
                            {
                                Atualiza_Templates = true;
                                this.campo7 = drConsultaCampos["campo_00007"].ToString();
                            }
                            // Fields 9 and 17 are handled differently: they take the earlier value
                            // whenever it differs from the imported one, even if the imported
                            // value was filled. Calling `Equals` here requires `campo9` and
                            // `campo17` to be non-null.
                            if (!this.campo9.Equals(drConsultaCampos["campo_00009"].ToString()))
                            {
                                Atualiza_Templates = true;
                                this.campo9 = drConsultaCampos["campo_00009"].ToString();
                            }
                            if (!this.campo17.Equals(drConsultaCampos["campo_00017"].ToString()))
                            {
                                Atualiza_Templates = true;
                                this.campo17 = drConsultaCampos["campo_00017"].ToString();
                            }
                        }

                        // The open reader is closed here so that the update commands below can run
                        // on the connection.
                        cTelveTro.fecharDataObjects(this.drConsultaCampos, cmdConsultaCampos);

                        if (Atualiza_Desc_Obs || Atualiza_Cod_Ident)
                        {
                            this.cmdInsereCampos = new SqlCommand();
                            try
                            {
                                cmdInsereCampos.Connection = conn;
                                cmdInsereCampos.Transaction = transacao;

                                // Builds a SET list with one or both columns. For example, both
                                // flags give `apoeit_obs = @apoeit_obs , apoeit_cod_identificacao
                                // = @apoeit_cod_identificacao`.
                                cmdInsereCampos.CommandText = "update apolice_elem_itens set ";

                                if (Atualiza_Desc_Obs)
                                {
                                    cmdInsereCampos.CommandText += " apoeit_obs = @apoeit_obs";
                                    cmdInsereCampos.Parameters.AddWithValue("@apoeit_obs", obs_orig);
                                }

                                // The comma is written only when both columns are present, so a
                                // single column never leaves a stray separator.
                                if (Atualiza_Desc_Obs)
                                {
                                    if (Atualiza_Cod_Ident)
                                    {
                                        cmdInsereCampos.CommandText += " , ";
                                    }
                                }

                                if (Atualiza_Cod_Ident)
                                {
                                    this.cmdInsereCampos.CommandText += " apoeit_cod_identificacao = @apoeit_cod_identificacao";
                                    this.cmdInsereCampos.Parameters.AddWithValue("@apoeit_cod_identificacao", cod_identificacao_orig);
                                }

                                // The filter is on proposal number only, so every item row of the
                                // new proposal is updated; for a single-item policy that is one
                                // row.
                                this.cmdInsereCampos.CommandText += " where apoe_num_proposta = @apoe_num_proposta";
                                this.cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);

                                cmdInsereCampos.ExecuteNonQuery();
                            }
                            finally
                            {
                                this.cmdInsereCampos.Dispose();
							}
                        }

                        // Writes the merged template values back to the new proposal's template
                        // row.
                        if (Atualiza_Templates)
                        {

                            this.cmdInsereCampos = new SqlCommand();
                            try
                            {
                                this.cmdInsereCampos.Connection = conn;
                                this.cmdInsereCampos.Transaction = transacao;

                                // `campo_00006` is always written, even when empty, which keeps
                                // the SET list non-empty so the later columns can each start with
                                // a comma.
                                cmdInsereCampos.CommandText = "update tpl_1 set campo_00006  = @campo_00006 ";

                                // Every other column is added only when its value is non-empty, so
                                // an empty field keeps what the row already holds. For example,
                                // `campo3` "" with `campo8` "X" gives `SET campo_00006 =
                                // @campo_00006 , campo_00008 = @campo_00008`.
                                if (!campo3.Equals(""))
                                {
                                    cmdInsereCampos.CommandText += ",campo_00003 = @campo_00003 ";
                                }

                                // Unlike the other columns, `campo8` gets its parameter added
                                // here, next to its placeholder. That is why it is absent from the
                                // parameter pass below.
                                if (!campo8.Equals(""))
                                {
                                    cmdInsereCampos.CommandText += ", campo_00008 = @campo_00008 ";
                                    this.cmdInsereCampos.Parameters.AddWithValue("@campo_00008", campo8);
                                }

                                if (!campo15.Equals(""))
                                {
                                    cmdInsereCampos.CommandText += ", campo_00015 = @campo_00015 ";
                                }
                                if (!campo16.Equals(""))
                                {
                                    cmdInsereCampos.CommandText += ", campo_00016 = @campo_00016 ";
                                }
                                if (!campo5.Equals(""))
                                {
                                    cmdInsereCampos.CommandText += ", campo_00005 = @campo_00005 ";
                                }
                                if (!campo7.Equals(""))
                                {
                                    cmdInsereCampos.CommandText += ", campo_00007 = @campo_00007 ";
                                }
                                if (!campo9.Equals(""))
                                {
                                    cmdInsereCampos.CommandText += ", campo_00009 = @campo_00009 ";
                                }
                                if (!campo4.Equals(""))
                                {
                                    cmdInsereCampos.CommandText += ", campo_00004 = @campo_00004 ";
                                }
                                if (!campo17.Equals(""))
                                {
                                    cmdInsereCampos.CommandText += ", campo_00017 = @campo_00017 ";
                                }

                                cmdInsereCampos.CommandText += "where apoe_num_proposta = @apoe_num_proposta ";

                                // The parameter pass repeats the placeholder conditions, so each
                                // `@campo_000nn` in the text has exactly one matching parameter.
                                if (!campo3.Equals(""))
                                {
                                    cmdInsereCampos.Parameters.AddWithValue("@campo_00003", campo3);
                                }
                                this.cmdInsereCampos.Parameters.AddWithValue("@campo_00006", campo6);
                                if (!campo15.Equals(""))
                                {
                                    cmdInsereCampos.Parameters.AddWithValue("@campo_00015", campo15);
                                }
                                if (!campo16.Equals(""))
                                {
                                    cmdInsereCampos.Parameters.AddWithValue("@campo_00016", campo16);
                                }
                                if (!campo5.Equals(""))
                        {
                            cmdInsereCampos.Parameters.AddWithValue("@campo_00005", campo5);
                        }
                        if (!campo7.Equals(""))
                        {
                            cmdInsereCampos.Parameters.AddWithValue("@campo_00007", campo7);
                        }
                        if (!campo9.Equals(""))
                        {
                            cmdInsereCampos.Parameters.AddWithValue("@campo_00009", campo9);
                        }
                        if (!campo4.Equals(""))
                        {
                            cmdInsereCampos.Parameters.AddWithValue("@campo_00004", campo4);
                        }
                        if (!campo17.Equals(""))
                        {
                            cmdInsereCampos.Parameters.AddWithValue("@campo_00017", campo17);
                        }

                        this.cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);
                        cmdInsereCampos.ExecuteNonQuery();
                    }
                    finally
                    {
                        this.cmdInsereCampos.Dispose();
					}
				}
                    }
                }
            }
            catch (Exception e)
            {
                // The error is recorded against the dataset under a fixed step name before the
                // exception leaves the method.
                registrarErro(this.dsDataset, "Finaliza Capa Apolice e Item", e.Message);

                // The exception is rethrown with the step name prefixed to the original message,
                // so no caller continues on a partial renewal link.
                throw new Exception("Finaliza Capa apolice BD - " + e.Message);
            }

            // Reached only after every command has run without throwing.
            return true;

        }

        /// <summary>
        /// Clears rows from every table except `dtErros`, whose rows survive the reset. Columns and
        /// table definitions are kept, so the dataset can be refilled for the next import.
        /// </summary>
        protected bool Esvazia_Dataset(DataSet ds)
        {

            try
            {
                // Tables are cleared in order. If one throws, the tables already cleared stay
                // empty and the rest keep their rows.
                foreach (DataTable dt in ds.Tables)
                {
                    if (dt.TableName != "dtErros")
                    {
                        dt.Rows.Clear();
                    }
                }
            }
            catch
            {
                // Any exception, including one from a null `ds`, is turned into a false result
                // rather than being rethrown.
                return false;
            }
            return true;
        }

        /// <summary>
        /// Empties one table's rows but keeps its columns. It returns false instead of throwing,
        /// including when `dt` is null.
        /// </summary>
        protected bool Esvazia_Datatable(DataTable dt)
        {
            try
            {
                dt.Rows.Clear();
            }
            catch
            {
                return false;
            }
            return true;
        }
    }
}
