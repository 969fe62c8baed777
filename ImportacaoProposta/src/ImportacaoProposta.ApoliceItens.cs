/*
 * Writes an imported proposal into the database through the shared connection conn and transaction
 * transacao: client contact rows, the policy header in apolices_elem, and item rows in
 * apolice_elem_itens. Values come from the tables of dsDataset, mostly row 0 of dtCapaApolice and
 * dtClientes. The methods share the fields cmdInsereCampos, seq_cliente, ramo and
 * apoe_num_proposta. IncluiApolice_BD must run before IncluiItens_BD, because it creates the
 * proposal number that item rows reference, and it sends queued alerts once the header insert
 * succeeds. Header and item failures are logged through registrarErro and rethrown, while contact
 * failures are swallowed.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;
using static Meldarel.Lib.cTelveTro;

namespace ImportacaoProposta
{
    public partial class ImportacaoProposta
    {

        /// <summary>
        /// Inserts the contact at row linha of dtCliContatos for client seq_cliente. It returns
        /// true on every path, including skipped, duplicate and failed inserts, because the catch
        /// below swallows all exceptions, so callers cannot detect a failure from the result.
        /// </summary>
        private bool Insere_Contato_Cliente_BD(int linha, bool deleta_antes = false)
        {
            string SQL_DEL = "";
            try
            {
                if ( deleta_antes )
                {
                    // When deleta_antes is set, this DELETE is prefixed to the INSERT text so that
                    // both run as one batch with the same @cliente and @forma_contato values. The
                    // old contact of that type is therefore replaced only when the new one is
                    // actually inserted.
                    SQL_DEL = "DELETE FROM cliente_contatos where forma_contato = @forma_contato and cliente = @cliente ";
                }

                // Only descriptions longer than six characters after trimming are stored. For
                // example, "1234567" (7) is kept and "123456" (6) is skipped silently. The insert
                // below stores the untrimmed value.
                if( dsDataset.Tables["dtCliContatos"].Rows[linha]["Descricao"].ToString().Trim().Length > 6)
                {
                    using (var cmd = new SqlCommand())
                    {
                        // The connection is opened only when it is closed, and the command joins
                        // transacao so that it sees rows written earlier in the same import.
                        if (conn.State == ConnectionState.Closed) conn.Open();
                        cmd.Connection = conn;
                        cmd.Transaction = transacao;
                        // The duplicate check matches on client and number only, not on
                        // forma_contato. A number that already exists under another contact type
                        // still counts as existing.
                        cmd.CommandText = "select 1 as [ContatoJaExiste] from cliente_contatos WHERE cliente = @cliente and clicon_tel = @clicon_tel ";
                        cmd.Parameters.AddWithValue("@cliente", seq_cliente);
                        cmd.Parameters.AddWithValue("@clicon_tel", dsDataset.Tables["dtCliContatos"].Rows[linha]["Descricao"]);

                        using (SqlDataReader reader = cmd.ExecuteReader())
                        {
                            if (reader.Read())
                            {
                                // Returning here also skips the optional DELETE, so an existing
                                // number leaves that client's contacts unchanged.
                                return true;
                            }
                        }
                    }  
                    if (conn.State == ConnectionState.Closed) conn.Open();
                    cmdInsereCampos = new SqlCommand();
                    cmdInsereCampos.Connection = conn;
                    cmdInsereCampos.Transaction = transacao;
                    // The parameters are added after the text is built. @forma_contato is used by
                    // both the DELETE and the INSERT when they are combined.
                    cmdInsereCampos.CommandText = SQL_DEL + "INSERT INTO cliente_contatos (cliente, forma_contato, clicon_tel) VALUES (@cliente, @forma_contato, @clicon_tel)";
                    cmdInsereCampos.Parameters.AddWithValue("@cliente", seq_cliente);
                    cmdInsereCampos.Parameters.AddWithValue("@forma_contato", dsDataset.Tables["dtCliContatos"].Rows[linha]["tipo"]);
                    cmdInsereCampos.Parameters.AddWithValue("@clicon_tel", dsDataset.Tables["dtCliContatos"].Rows[linha]["Descricao"]);
                    cmdInsereCampos.ExecuteNonQuery();
                    cmdInsereCampos.Dispose();
                }
            }
            catch { }

            return true;
        }

        /// <summary>
        /// Builds and runs one parameterised INSERT into apolices_elem for the header in row 0 of
        /// dtCapaApolice, then sends pending alerts. On failure it logs the error with the client's
        /// name and document and throws a new exception prefixed "Inclusão Apólice BD - ". It never
        /// returns false.
        /// </summary>
        private bool IncluiApolice_BD()
        {
            string apoeNumSeg = "";
            // The status starts as "P" and becomes "R" (draft) when the configuration below asks
            // for draft imports.
            string apoeStatus = "P";
            // The sequence object is given conn and null rather than transacao. It is created
            // before the try block, so a failure here is not reported through registrarErro.
            CSequencias sequenciasDBA = new CSequencias(this.conn, null, "sequencias");
            // The proposal number is ano, then "A", then the next string from the per-year
            // sequence key "apolice"+ano, requested with width 5. The same value is also stored as
            // apoe_num_apolice below.
            apoe_num_proposta = ano + "A" + sequenciasDBA.getProximoStr("apolice" + ano, 5);
            try
            {
                apoeNumSeg = dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_num_seg"].ToString();

                // A TEx import whose insurer number is "0" gets a generated number instead: the
                // first three characters of the insurer's trade name, trimmed, followed by the
                // proposal number. This requires a trade name of at least three characters.
                if (EhImportacaoTEx && apoeNumSeg == "0")
                {
                    apoeNumSeg = this.Seguradora.Fantasia.Substring(0, 3).Trim() + apoe_num_proposta;
                }

                if (!this.VerificaPropostaApoliceChassiCadastrado)
                {
                    Deletar_Existe_Proposta_Seg_Cadastrada();
                }

                CControles configuracoesWinBonus = new CControles(conn.ConnectionString);
                // && binds tighter than ||, so TEx imports consult ImportaComoRascunho and every
                // other import consults importarArquivoDePropostaDasSeguradorasComoRascunho.
                if (EhImportacaoTEx && configuracoesWinBonus.ImportaComoRascunho() ||
                    !EhImportacaoTEx && configuracoesWinBonus.importarArquivoDePropostaDasSeguradorasComoRascunho())
                {
                    apoeStatus = "R";
                }

                cmdInsereCampos = new SqlCommand();
                try
                {
                    cmdInsereCampos.Connection = conn;
                    cmdInsereCampos.Transaction = transacao;
                    cmdInsereCampos.CommandTimeout = Meldarel.Lib.Constantes.CWB.TIMEOUT_SQLCOMMAND;
	
                    // The column list and the VALUES list are built in two separate passes. Every
                    // optional column appended here must be appended under the identical condition
                    // and in the same order in the VALUES pass, or the column and value counts
                    // will not match.
                    cmdInsereCampos.CommandText = "INSERT INTO apolices_elem (apoe_num_proposta, seq_indicador, corretor, apoe_num_apolice, apoe_status, seguradora, ramo, cliente, apoe_premio_liquido_orig, " +
                        "apoe_premio_total_orig, apoe_desc_perc, apoe_custo_apolice_orig, apoe_adicfrac_valor_orig, apoe_idx_adic_liq_endosso, " +
                        "apoe_vigencia_desde, apoe_vigencia_ate, apoe_num_parcelas, apoe_tipo_parcelas, ";

                    // The send date is omitted only for a TEx import configured as draft, or when
                    // the source value is DBNull. A non-TEx draft still records it.
                    if (!EhImportacaoTEx || !configuracoesWinBonus.ImportaComoRascunho())
                    {
                        if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_dt_envio"] != DBNull.Value)
                        {
                            cmdInsereCampos.CommandText += "apoe_dt_envio_seg, ";
                        }
                    }

                    if (apoeNumSeg != "")
                    {
                        cmdInsereCampos.CommandText += "apoe_num_seg, ";
                    }

                    // filial and apoe_tipo_ender_mala_direta have no parameters. Their values are
                    // written directly into the VALUES text further down.
                    cmdInsereCampos.CommandText += "apoe_renovacao, apoe_desc_altera_comissao, apoe_forma_pagto, apoe_prim_parc_antec, apoe_perc_iof, apoe_cancelada, " +
                        "apoe_tipo_documento, apoe_tipo_apolice, apoe_renovacao_wb, apoe_gera_fat_mensal, apoe_dt_criacao, apoe_usuario, " +
                        "apoe_num_itens, apoe_desconto_comissao, apoe_end_cancelamento, filial, apoe_tipo_ender_mala_direta,apoe_import_proposta";

                    // ToString() of DBNull is an empty string, so these optional columns are
                    // skipped both when the source value is null and when it is empty.
                    if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_obs"].ToString() != "")
                    {
                        cmdInsereCampos.CommandText += ", apoe_obs ";
                    }
                    if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_prim_parc_antec_banco"].ToString() != "")
                    {
                        cmdInsereCampos.CommandText += ", apoe_prim_parc_antec_banco ";
                    }
                    if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_prim_parc_antec_agencia"].ToString() != "")
                    {
                        cmdInsereCampos.CommandText += ", apoe_prim_parc_antec_agencia ";
                    }
                    if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_prim_parc_antec_cheque"].ToString() != "")
                    {
                        cmdInsereCampos.CommandText += ", apoe_prim_parc_antec_cheque ";
                    }
                    if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_num_boleta"].ToString() != "")
                    {
                        cmdInsereCampos.CommandText += ", apoe_num_boleta ";
                    }
                    if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_data_boleta"].ToString() != "")
                    {
                        cmdInsereCampos.CommandText += ", apoe_data_boleta ";
                    }

                    // prod_renovador is written only when the configured broker document, with its
                    // punctuation stripped, equals cnpj_cpf_EVTENEX and the insurer is one of the
                    // three listed. This test uses the _configuracoesWinBonus field, not the local
                    // configuracoesWinBonus, so a null field skips the column in both passes.
                    if (this._configuracoesWinBonus != null)
                    {
                        if (_configuracoesWinBonus.getCNPJouCPF().Replace("-", "").Replace("/", "").Replace(".", "").Equals(Meldarel.Lib.Constantes.CWB.cnpj_cpf_EVTENEX))
                        {
                            if (_seguradora.Susep.Equals(Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_LIBERTY) ||
                                _seguradora.Susep.Equals(Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_MAPFRE) ||
                                _seguradora.Susep.Equals(Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_ALVAVIK))
                            {
                                cmdInsereCampos.CommandText += ", prod_renovador ";
                            }
                        }
                    }

                    // Closes the column list; the VALUES pass that follows mirrors the conditions
                    // above one by one.
                    cmdInsereCampos.CommandText += ") ";

                    cmdInsereCampos.CommandText += "VALUES (@apoe_num_proposta, @seq_indicador, @corretor, @apoe_num_apolice, @apoe_status, @seguradora, @ramo, @cliente, " +
                        "@apoe_premio_liquido_orig, @apoe_premio_total_orig, @apoe_desc_perc, @apoe_custo_apolice_orig, @apoe_adicfrac_valor_orig, @apoe_idx_adic_liq_endosso, " +
                        "@apoe_vigencia_desde, @apoe_vigencia_ate, @apoe_num_parcelas, @apoe_tipo_parcelas, ";

                    if (!EhImportacaoTEx || !configuracoesWinBonus.ImportaComoRascunho())
                    {
                        if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_dt_envio"] != DBNull.Value)
                        {
                            cmdInsereCampos.CommandText += "@apoe_dt_envio_seg, ";
                            cmdInsereCampos.Parameters.AddWithValue("@apoe_dt_envio_seg",
                                DateTime.Parse(dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_dt_envio"].ToString()).ToString("yyyy-MM-dd"));
                        }
                    }

                    if (apoeNumSeg != "")
                    {
                        cmdInsereCampos.CommandText += "@apoe_num_seg, ";
                        cmdInsereCampos.Parameters.AddWithValue("@apoe_num_seg", apoeNumSeg);
                    }

                    cmdInsereCampos.CommandText += "@apoe_renovacao, @apoe_desc_altera_comissao, @apoe_forma_pagto, @apoe_prim_parc_antec, @apoe_perc_iof, @apoe_cancelada, " +
                        "@apoe_tipo_documento, @apoe_tipo_apolice, @apoe_renovacao_wb, @apoe_gera_fat_mensal, @apoe_dt_criacao, @apoe_usuario," +
                        "@apoe_num_itens, @apoe_desconto_comissao, @apoe_end_cancelamento, " + _filial.CodigoInterno + ", " + QuotedStr("L") +
                        ", @apoe_import_proposta";

                    if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_obs"].ToString() != "")
                    {
                        cmdInsereCampos.CommandText += ", @apoe_obs ";
                        cmdInsereCampos.Parameters.AddWithValue("@apoe_obs", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_obs"]);
                    }
                    if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_prim_parc_antec_banco"].ToString() != "")
                    {
                        cmdInsereCampos.CommandText += ", @apoe_prim_parc_antec_banco ";
                        cmdInsereCampos.Parameters.AddWithValue("@apoe_prim_parc_antec_banco", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_prim_parc_antec_banco"]);
                    }
                    if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_prim_parc_antec_agencia"].ToString() != "")
                    {
                        cmdInsereCampos.CommandText += ", @apoe_prim_parc_antec_agencia ";
                        cmdInsereCampos.Parameters.AddWithValue("@apoe_prim_parc_antec_agencia", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_prim_parc_antec_agencia"]);
                    }
                    if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_prim_parc_antec_cheque"].ToString() != "")
                    {
                        cmdInsereCampos.CommandText += ", @apoe_prim_parc_antec_cheque ";
                        cmdInsereCampos.Parameters.AddWithValue("@apoe_prim_parc_antec_cheque", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_prim_parc_antec_cheque"]);
                    }
                    if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_num_boleta"].ToString() != "")
                    {
                        cmdInsereCampos.CommandText += ", @apoe_num_boleta ";
                        cmdInsereCampos.Parameters.AddWithValue("@apoe_num_boleta", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_num_boleta"]);
                    }
                    if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_data_boleta"].ToString() != "")
                    {
                        cmdInsereCampos.CommandText += ", @apoe_data_boleta ";
                        cmdInsereCampos.Parameters.AddWithValue("@apoe_data_boleta", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_data_boleta"]);
                    }
                    if (this._configuracoesWinBonus != null)
                    {
                        if (_configuracoesWinBonus.getCNPJouCPF().Replace("-", "").Replace("/", "").Replace(".", "").Equals(Meldarel.Lib.Constantes.CWB.cnpj_cpf_EVTENEX))
                        {
                            if (_seguradora.Susep.Equals(Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_LIBERTY) ||
                                _seguradora.Susep.Equals(Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_MAPFRE) ||
                                _seguradora.Susep.Equals(Meldarel.Lib.Constantes.CWB.imp_SEG_COD_SUSEP_ALVAVIK))
                            {
                                cmdInsereCampos.CommandText += ", @prod_renovador ";
                                // The renovating producer comes from the field
                                // produtorTipoGerenteAssessoria, under the same three nested
                                // conditions as the column pass.
                                cmdInsereCampos.Parameters.AddWithValue("@prod_renovador", produtorTipoGerenteAssessoria);
                            }
                        }
                    }
                    cmdInsereCampos.CommandText += ")";
	
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);
                    cmdInsereCampos.Parameters.AddWithValue("@seq_indicador", 1);
                    cmdInsereCampos.Parameters.AddWithValue("@corretor", corretor);
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_num_apolice", apoe_num_proposta);
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_status", apoeStatus);
                    cmdInsereCampos.Parameters.AddWithValue("@seguradora", dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_SEGURADORA]);
                    cmdInsereCampos.Parameters.AddWithValue("@ramo", ramo);
                    cmdInsereCampos.Parameters.AddWithValue("@cliente", seq_cliente);
                    // Monetary fields are passed as strings with a comma decimal separator turned
                    // into a dot. For example, "1234,56" becomes "1234.56".
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_premio_liquido_orig", dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_APOE_PREMIO_LIQUIDO_ORIG].ToString().Replace(',','.'));
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_premio_total_orig", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_premio_total_orig"].ToString().Replace(',', '.'));
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_desc_perc", apoe_desc_perc);
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_custo_apolice_orig", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_custo_apolice_orig"].ToString().Replace(',', '.'));
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_adicfrac_valor_orig", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_adicfrac_valor_orig"].ToString().Replace(',', '.'));
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_idx_adic_liq_endosso", 0);
                    // Dates are parsed with DateTime.Parse using the current culture and sent as
                    // "yyyy-MM-dd" strings. An unparsable or empty value throws and lands in the
                    // outer catch.
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_vigencia_desde", DateTime.Parse(dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_vigencia_desde"].ToString()).ToString("yyyy-MM-dd"));
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_vigencia_ate", DateTime.Parse(dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_vigencia_ate"].ToString()).ToString("yyyy-MM-dd"));
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_num_parcelas", dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_TPARC]);
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_tipo_parcelas", "F");
                    // An empty renewal flag defaults to "N"; any other value is copied unchanged.
                    if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_renovacao"].ToString().Equals(""))
                    {
                        cmdInsereCampos.Parameters.AddWithValue("@apoe_renovacao", "N");
                    }
                    else 
                    { 
                        cmdInsereCampos.Parameters.AddWithValue("@apoe_renovacao", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_renovacao"]);
                    }
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_desc_altera_comissao", "N");
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_forma_pagto", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_forma_pagto"]);
                    // Convert.ToBoolean turns the source value into "S" or "N". A DBNull source
                    // converts to false and gives "N".
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_prim_parc_antec", Convert.ToBoolean(dsDataset.Tables["dtCapaApolice"].Rows[0]["apoe_prim_parc_antec"]) ? "S" : "N");
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_perc_iof", dsDataset.Tables["dtCapaApolice"].Rows[0]["perc_iof"].ToString().Replace(',', '.'));
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_cancelada", "N");
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_tipo_documento", "A");
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_tipo_apolice", "E");
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_renovacao_wb", "N");
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_gera_fat_mensal", "N");
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_dt_criacao", DateTime.Now.ToString("yyyy-MM-dd"));
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_usuario", _usuario);
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_num_itens", dsDataset.Tables["dtCapaApolice"].Rows[0]["tot_itens"]);
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_desconto_comissao", dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_APOE_DESCONTO_COMISSAO].ToString().Replace(',', '.'));
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_end_cancelamento", "N");
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_import_proposta", "S");
                    cmdInsereCampos.ExecuteNonQuery();
                    // Alerts are sent only after the header row has been inserted within the
                    // transaction, so the proposal number that addInfosFromApoliceInBody reads is
                    // already assigned.
                    verificaAlertas();
                }
                finally
                {
                    // The finally disposes the shared command field whether or not the insert
                    // succeeded, before the outer catch runs.
                    cmdInsereCampos.Dispose();
                }
            }
            catch (System.Exception excpt)
            {
                this.registrarErro(dsDataset, "Inclui Apolice cliente " + nome + " (" + dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"].ToString() + "). ", excpt.Message);
                // Rethrowing keeps only the message of the original exception, with a prefix
                // added, so callers see failures of this method under that text.
                throw new System.Exception("Inclusão Apólice BD - " + excpt.Message);
            }
            return true;
        }

        /// <summary>
        /// Sends each queued alert by email through notificarDBA and removes only those that were
        /// sent. Failed alerts stay in alertas for a later call. A null alertas does nothing, and
        /// every exception is swallowed.
        /// </summary>
        private void verificaAlertas()
        {
            if (alertas != null)
            {
                List<string> alertasToRemove = new List<string>();

                try
                {
                    foreach (KeyValuePair<string, string> alerta in alertas)
                    {
                        string titulo = "WebPropAuto(Alerta) - " + alerta.Key;
                        string body = alerta.Value;
                        // This call runs outside the inner try. If it throws, the outer catch ends
                        // the loop before any removal, and every alert stays queued, including
                        // ones already sent.
                        body = addInfosFromApoliceInBody(body);

                        try
                        {
                            notificarDBA("", titulo, body, CWB.EMAIL_WINBONUS, "", "", cTelveTro.getCaminhoAplicacaoWINBONUS(true), cTelveTro.Aplicativo.WebPropAuto, EhCloudMELDAREL, false, "", null, false, "", true);
                            // The key is recorded only after notificarDBA returns without
                            // throwing.
                            alertasToRemove.Add(alerta.Key);
                        }
                        catch (Exception) { }
                    }


                    // Removal happens after the loop because changing the collection while foreach
                    // enumerates it would throw.
                    foreach (string toRemover in alertasToRemove) { alertas.Remove(toRemover); }

                }
                catch (Exception) { }
            }
        }

        /// <summary>
        /// Appends client name, branch of insurance, policy and proposal numbers and coverage dates
        /// to an HTML alert body, separated by "&lt;/br&gt;" breaks. The values come from
        /// dtClientes row 0 and from the class fields.
        /// </summary>
        private string addInfosFromApoliceInBody(string body)
        {

            //pega informacoes adicionais para enviar no corpo do email
            string cliente = (string)dsDataset.Tables["dtClientes"].Rows[0]["nome"];
            string ramoDescricao = _ramo.Descricao;
            string filialNome = _filial.Nome;

            // The policy number and coverage dates come from the fields apoe_num_apolice,
            // apoe_vigencia_desde and apoe_vigencia_ate, not from the header row that
            // IncluiApolice_BD inserted.
            return body + "</br></br>Cliente: " + cliente + "</br>Ramo: " + ramoDescricao + "</br>Número apólice: " + apoe_num_apolice + 
                "</br>Número proposta: " + apoe_num_proposta + "</br>Vigência desde: " + apoe_vigencia_desde + 
                "</br>Vigência até: " + apoe_vigencia_ate + "</br>";
        }

        /// <summary>
        /// Inserts one item row for the current proposal, using rowItem only for its identification
        /// code. Before that it makes sure a "CONVENCIONAL" modality exists for ramo. On failure it
        /// logs and rethrows like IncluiApolice_BD; it never returns false.
        /// </summary>
        private bool IncluiItens_BD(DataRow rowItem)
        {
            try
            {
                // The lookup compares upper(modalidade) with "CONVENCIONAL", so a modality stored
                // in another letter case already counts as existing.
                cmdConsultaCampos = new SqlCommand("select modalidade from modalidades where ramo = " + ramo + " and upper (modalidade) = " + QuotedStr("CONVENCIONAL"), conn);
                string modalidade;
                try
                {
                    cmdConsultaCampos.Transaction = transacao;
                    cmdConsultaCampos.CommandTimeout = Meldarel.Lib.Constantes.CWB.TIMEOUT_SQLCOMMAND;
                    drConsultaCampos = cmdConsultaCampos.ExecuteReader();
                    if (!drConsultaCampos.HasRows)
                    {
                        // The reader is closed before the insert because the connection cannot run
                        // another command while this reader is open.
                        fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
                        cmdConsultaCampos = new SqlCommand("insert into modalidades(ramo, modalidade, modal_descricao) values (" + ramo + ", " + QuotedStr("CONVENCIONAL") + ", " + QuotedStr("CONVENCIONAL") + ")", conn);
                        cmdConsultaCampos.Transaction = transacao;
                        cmdConsultaCampos.ExecuteNonQuery();
                    }
                    // The item always uses the literal "CONVENCIONAL", whether the modality was
                    // found or has just been created.
                    modalidade = "CONVENCIONAL";
                }
                finally
                {
                    // The finally closes whichever reader and command are current, on both the
                    // found and the created paths.
                    fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
                }

                // apoeit_seq grows by one per call, so successive items of the same proposal get
                // consecutive sequence numbers. It is incremented before the insert, so a failed
                // insert still consumes a number.
                apoeit_seq++;
                // The row starts with object "A Preencher", the client's name as owner, zero
                // indexes and flags "N". It references apoe_num_proposta, which IncluiApolice_BD
                // must already have set.
                cmdInsereCampos = new SqlCommand("INSERT INTO apolice_elem_itens(apoe_num_proposta, apoeit_sequencial, " +
                    "apoeit_objeto_seguro, apoeit_proprietario, ramo, modalidade, apoeit_alienado, " +
                    "apoeit_idx_is, apoeit_idx_premio, apoeit_idx_franquia, apoeit_tipo, apoeit_obs, apoeit_cod_identificacao, tpmod_sequencial) " +
                    "VALUES (" + QuotedStr(apoe_num_proposta) + ", " + apoeit_seq + ", " + QuotedStr("A Preencher") + ", @nome, " + ramo + ", " + QuotedStr(modalidade) + ", " + QuotedStr("N") + ", " +
                    "0, 0, 0, " + QuotedStr("N") + ", NULL, @apoeit_cod_identificacao, NULL)", conn);

                try
                {
                    cmdInsereCampos.Transaction = transacao;
                    cmdInsereCampos.CommandTimeout = Meldarel.Lib.Constantes.CWB.TIMEOUT_SQLCOMMAND;
                    cmdInsereCampos.Parameters.AddWithValue("@nome", dsDataset.Tables["dtClientes"].Rows[0]["nome"]);
                    cmdInsereCampos.Parameters.AddWithValue("@apoeit_cod_identificacao", rowItem["apoeit_cod_identificacao"]);
                    cmdInsereCampos.ExecuteNonQuery();
                }
                finally
                {
                    cmdInsereCampos.Dispose();
                }
            }
            catch (System.Exception excpt)
            {
                // The error text reads the client's name and document from dtClientes row 0, so
                // that row must exist for the report itself to succeed.
                this.registrarErro(dsDataset, "Inclui Item cliente " + dsDataset.Tables["dtClientes"].Rows[0]["nome"] + " (" + dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"] + ") no banco de dados.", excpt.Message);
                throw new System.Exception("Inclusão Itens BD - " + excpt.Message);
            }
            return true;
        }
    }
}
