/*
 * Writes one imported proposal's coverages, items and broker commission data into the database,
 * using the class's shared connection `conn` and transaction `transacao` for every command.
 * IncluiCoberturas_BD resolves a coverage row's sequential number, registering the coverage and
 * its link to the auto line when the row carries -1, and then inserts the proposal's coverage
 * record. AtualizaItens_BD builds the insured-object text from template columns and updates the
 * item row. Inclui_ComissCorretor_BD and Inclui_ComissCorretorPerc_BD read the broker's stored
 * defaults and insert commission rows, and the assessoria method inserts a broker producer
 * together with its manager. On failure each method calls registrarErro and rethrows a wrapped
 * exception; the commands and reader live in the shared fields cmdConsultaCampos, drConsultaCampos
 * and cmdInsereCampos, which each method reassigns as it goes.
 */
using System;
using System.Linq;
using System.Web;
using Meldarel.Lib;
using System.Data.SqlClient;
using System.Data;
using Meldarel.Lib.Constantes;

namespace ImportacaoProposta
{
    public partial class ImportacaoProposta
    {
        #region Métodos

        /// <summary>
        /// Atualiza o banco de dados com os coberturas da apólice.
        /// </summary>
        /// <param name="rowCobertura">Linha da tabela de coberturas do dataset sendo atualizado</param>
        /// <returns>True/Exceção</returns>
        private bool IncluiCoberturas_BD(DataRow rowCobertura, bool CoberturaRep = false)
        {
            ///
            ///O parâmetro cobertura repetida existe para o seguinte caso:
            ///Em Velberel a BHTE é setada como BHTE 0
            ///A utilização direta desta cobertura levaria ao corte das coberturas de BHTE +1 e +2 levando a erro BD de violação de chave primária.
            ///A alternativa é comparar agora com o nome verdadeiro da cobertura que é BHTE 0 +1 e 0 +2, ao invés do BHTE 0 que está na coluna Descricao do DataSet.
            ///

            try
            {
                #region Trata uma cobertura nova que precisa ser cadastrada, ou uma antiga que lança bônus.

                // A CobSeq of -1 marks a row whose coverage sequential is not known yet; the whole
                // registration block runs only then, and any other value goes straight to the
                // proposal insert below.
                if (Convert.ToInt32(rowCobertura["CobSeq"]) == -1)
                {
                    string cobertura = string.Empty;
                    // cobertura is the lookup key into coberturas and, apart from the suffixed
                    // case below, is never longer than 20 characters.
                    cobertura = rowCobertura["Descricao"].ToString();

                    if (CoberturaRep)
                    {
                        // repeticao_porto is a class field, so it counts repeated coverages across
                        // calls: the first repeated call only truncates to 20 characters, and from
                        // the second one on the last three characters are carried as a suffix.
                        repeticao_porto++;
                        if (repeticao_porto > 1)
                        {
                            int nomeCoberturaTamanho = cobertura.Length;
                            // Captures the description's last three characters before any
                            // truncation; a description shorter than three characters makes
                            // Substring throw, which ends in the catch at the bottom of the
                            // method.
                            string inicioTexto = cobertura.Substring(nomeCoberturaTamanho - 3, 3);
                            if (nomeCoberturaTamanho > 17)
                            {
                                // Example: a 25-character description keeps characters 0 to 16
                                // plus its last three, giving a 20-character key. At 18 or 19
                                // characters the suffix overlaps the prefix, and at 17 or fewer
                                // the key is left unchanged.
                                nomeCoberturaTamanho = 17;
                                cobertura = cobertura.Substring(0, nomeCoberturaTamanho) + inicioTexto;

                                // Replace strips every occurrence of the suffix from Descricao,
                                // not only the trailing one, so the stored description loses it
                                // while the lookup key keeps it.
                                rowCobertura["Descricao"] = rowCobertura["Descricao"].ToString().Replace(inicioTexto, "");
                            }
                        }
                        else if (cobertura.Length > 20)
                        {
                            // First repeated call: keys longer than 20 characters are cut to their
                            // first 20.
                            cobertura = cobertura.Substring(0, 20);
                        }
                    }
                    else if (cobertura.Length > 20)
                    {
                        // Non-repeated coverages are likewise cut to their first 20 characters.
                        cobertura = cobertura.Substring(0, 20);
                    }


                    //Verifica se a cobertura deve ser incluída no sistema ou se já existe.
                    cmdConsultaCampos = new SqlCommand("select cob_sequencial from coberturas where cobertura = " + cTelveTro.QuotedStr(cobertura), conn);
                    // The lookup runs inside the open transaction, so coverages inserted earlier
                    // in the same import are found and reused rather than inserted twice.
                    cmdConsultaCampos.Transaction = transacao;
                    drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                    try
                    {
                        if (drConsultaCampos.HasRows)
                        {
                            //Obtém o cobertura sequencial da cobertura que está na cadeia
                            drConsultaCampos.Read();
                            // An existing coverage lends its cob_sequencial to the row, and the
                            // dataset is updated in place for the later inserts.
                            rowCobertura["CobSeq"] = Convert.ToInt32(drConsultaCampos["cob_sequencial"]);
                        }
                        else
                        {
                            //Obtém o cobertura sequencial da cobertura que está no dataset
                            CSequencias sequencia = new CSequencias(conn, null, "sequencias");
                            // A new coverage gets the next number from the "coberturas" sequence;
                            // the sequence helper is built on conn with no transaction passed.
                            rowCobertura["CobSeq"] = sequencia.getProximoInt("coberturas");


                            // A description whose trimmed length exceeds 40 keeps its full text in
                            // CobObs, replacing any observation there, and Descricao is cut to its
                            // first 40 characters.
                            if (rowCobertura["Descricao"].ToString().Trim().Length > 40)
                            {
                                rowCobertura["CobObs"] = rowCobertura["Descricao"];
                                rowCobertura["Descricao"] = rowCobertura["Descricao"].ToString().Substring(0, 40);
                            }


                            // The reader must be closed before the insert, because a SqlConnection
                            // cannot run another command while a data reader is open on it unless
                            // MARS is enabled.
                            cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);

                            //Insere a cobertura
                            cmdInsereCampos = new SqlCommand();
                            try
                            {
                                cmdInsereCampos.Connection = conn;
                                cmdInsereCampos.Transaction = transacao;
                                cmdInsereCampos.CommandText = "insert into coberturas (cobertura, cob_sequencial, cob_descricao,  cob_tipo) VALUES (" + cTelveTro.QuotedStr(cobertura) + ", " + rowCobertura["CobSeq"].ToString() + ", " + cTelveTro.QuotedStr(rowCobertura["Descricao"].ToString()) + ", " + cTelveTro.QuotedStr(rowCobertura["CobTipo"].ToString()) + ")";

                                cmdInsereCampos.ExecuteNonQuery();
                            }
                            finally
                            {
                                cmdInsereCampos.Dispose();
                            }
                        }
                    }
                    finally
                    {
                        // Called on every path, including the insert path where the objects were
                        // already handed to it above.
                        cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
                    }


                    //Verifica se a cobertura deve ser incluída no ramo_cobertura do sistema ou se já existe.
                    cmdConsultaCampos = new SqlCommand("select ramo from ramos_coberturas where ramo = " + RAMO_AUTO + " and cob_sequencial = " + rowCobertura["CobSeq"].ToString(), conn);
                    // Links the coverage to RAMO_AUTO in ramos_coberturas when that link is
                    // missing, using the row's SubRamo.
                    try
                    {
                        cmdConsultaCampos.Transaction = transacao;
                        drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                        if (!drConsultaCampos.HasRows)
                        {
                            // Same reason as before: the reader is released before the insert on
                            // the same connection.
                            cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);

                            //monta a cobertura
                            cmdInsereCampos = new SqlCommand("insert into ramos_coberturas (cob_sequencial, ramo, sub_ramo,  ramcob_default, ramcob_beneficiario,  ramcob_permite_bonus) values (" + rowCobertura["CobSeq"].ToString() + ", " + RAMO_AUTO + ", " + cTelveTro.QuotedStr(rowCobertura["SubRamo"].ToString()) + ", " + cTelveTro.QuotedStr("N") + ", " + cTelveTro.QuotedStr("A") + ", " + cTelveTro.QuotedStr("S") + ")", conn);
                            // The new link is written with the literal flags "N", "A" and "S" for
                            // ramcob_default, ramcob_beneficiario and ramcob_permite_bonus.
                            try
                            {
                                cmdInsereCampos.Transaction = transacao;
                                cmdInsereCampos.ExecuteNonQuery();
                            }
                            finally
                            {
                                cmdInsereCampos.Dispose();
                            }
                        }
                    }
                    finally
                    {
                        cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
                    }
                }
                #endregion

                #region Tratar observação da Cobertura ( Cobertura Incluída)
                // A zero premium tags the coverage as included: the marker becomes the whole
                // observation when CobObs is empty, and is added on a new line otherwise.
                if ((Convert.ToDouble(rowCobertura["Premio"]) == 0))
                {
                    if (rowCobertura["CobObs"].ToString().Equals(""))
                    {
                        rowCobertura["CobObs"] = "<<INCLUÍDA>>";
                    }
                    else
                    {
                        rowCobertura["CobObs"] += "\n" + "<<INCLUÍDA>>";
                    }
                }
                #endregion

                //Monta a insert
                cmdInsereCampos = new SqlCommand("insert into apoeit_coberturas (apoe_num_proposta, apoeit_sequencial, cob_sequencial,  apoeitcob_is, apoeitcob_premio, apoeitcob_franquia,  apoeitcob_obs, apoeitcob_bonus_perc, apoeitcob_bonus_anos,  apoeitcob_excluida, apoeitcob_perc_franquia) VALUES (" +
                        "@apoe_num_proposta, @apoeit_sequencial, @cob_sequencial, @apoeitcob_is, @apoeitcob_premio, @apoeitcob_franquia, @apoeitcob_obs, @apoeitcob_bonus_perc, @apoeitcob_bonus_anos, @apoeitcob_excluida, 0)", conn);
                // The proposal coverage row is parameterised, with apoeitcob_excluida fixed at "N"
                // and apoeitcob_perc_franquia fixed at 0 in the command text.
                try
                {
                    cmdInsereCampos.Transaction = transacao;
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);
                    // apoeit_seq is a class field and is not assigned anywhere in this method.
                    cmdInsereCampos.Parameters.AddWithValue("@apoeit_sequencial", apoeit_seq);
                    cmdInsereCampos.Parameters.AddWithValue("@cob_sequencial", rowCobertura["CobSeq"]);
                    cmdInsereCampos.Parameters.AddWithValue("@apoeitcob_is", rowCobertura["IS"]);
                    // "premio" and "CobOBS" differ in case from Premio and CobObs used above; the
                    // DataRow column lookup falls back to a case-insensitive match, so they
                    // resolve to the same columns.
                    cmdInsereCampos.Parameters.AddWithValue("@apoeitcob_premio", rowCobertura["premio"]);
                    cmdInsereCampos.Parameters.AddWithValue("@apoeitcob_franquia", rowCobertura["Franquia"]);
                    cmdInsereCampos.Parameters.AddWithValue("@apoeitcob_obs", rowCobertura["CobOBS"].ToString());
                    cmdInsereCampos.Parameters.AddWithValue("@apoeitcob_bonus_perc", rowCobertura["BonusPerc"]);
                    cmdInsereCampos.Parameters.AddWithValue("@apoeitcob_bonus_anos", rowCobertura["BonusAnos"]);
                    cmdInsereCampos.Parameters.AddWithValue("@apoeitcob_excluida", "N");
                    cmdInsereCampos.ExecuteNonQuery();
                }
                finally
                {
                    cmdInsereCampos.Dispose();
                }
            }
            catch (Exception cb)
            {
                // Logs the failure under the first dtClientes row's name and CPF/CNPJ, then
                // rethrows with only the message, without keeping the original exception as inner
                // exception.
                registrarErro(dsDataset, "Inclusão Coberturas BD - cliente " + dsDataset.Tables["dtClientes"].Rows[0]["nome"] + " (" + dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"] + ")", cb.Message);
                throw new Exception("Inclusão Coberturas BD - " + cb.Message);
            }
            return true;
        }

        /// <summary>
        /// Atualiza o banco de dados com os valores dos itens das apólices
        /// </summary>
        /// <param name="rowItem">Linha da tabela de itens do dataset sendo atualizado</param>
        /// <returns>True/Exceção</returns>
        private bool AtualizaItens_BD(DataRow rowItem, int numero_item = -1)
        {
            // objeto_seguro is built from template columns rather than taken from rowItem.
            string objeto_seguro = "", modelo;
            int contador;

            // With the default -1 the item number comes from num_item and the template row is
            // num_item - 1, so item 3 reads dtTemplate row 2; an explicit numero_item of 2 is used
            // both as the sequential and as the template row index 2.
            if (numero_item == -1)
            {
                apoeit_sequencial = (int)rowItem["num_item"];
                contador = apoeit_sequencial- 1;
            }
            else
            {
                apoeit_sequencial = numero_item;
                contador = apoeit_sequencial;
            }


            // The template's modelo is capped at 20 characters before it goes into the object
            // text.
            if (dsDataset.Tables["dtTemplate"].Rows[contador]["modelo"].ToString().Length > 20)
                modelo = dsDataset.Tables["dtTemplate"].Rows[contador]["modelo"].ToString().Substring(0, 20);
            else
                modelo = dsDataset.Tables["dtTemplate"].Rows[contador]["modelo"].ToString();

            // Joins campo1, modelo, campo5 and campo7 with backslashes, so "A", "B", "C", "D"
            // gives A\B\C\D; empty fields still leave their separators.
            objeto_seguro = dsDataset.Tables["dtTemplate"].Rows[contador]["campo1"].ToString()
                + "\\" + modelo + "\\"
                + dsDataset.Tables["dtTemplate"].Rows[contador]["campo5"].ToString() + "\\"
                + dsDataset.Tables["dtTemplate"].Rows[contador]["campo7"].ToString();

            try
            {
                #region inclusão da cobertura genérica
                // When a generic-coverage observation is pending, its premium is added to
                // apoe_idx_premio and a coverage row carrying obs_cobertura_generica, sub_ramo_31
                // and apoe_premio_cobertura_generica is added to the dataset.
                if (obs_cobertura_generica != "")
                {
                    apoe_idx_premio += apoe_premio_cobertura_generica;
                    // A false return from the dataset helper is logged and thrown; the throw is
                    // caught by the catch below, which logs again.
                    if (!Inclui_Coberturas_Dataset(1, "COBERTUR TEM QUE EXISTIR", "C", sub_ramo_31, 0.0, apoe_premio_cobertura_generica, 0.0, obs_cobertura_generica, 0.0, 0, false, ""))
                    {
                        registrarErro(dsDataset, "Atualização Item Apolice - Inclusão de Cobertura Genérica - cliente " + dsDataset.Tables["dtClientes"].Rows[0]["nome"].ToString() + " (" + dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"] + ")", "");
                        throw new Exception("Atualização Item Apolice - Inclusão de Cobertura Genérica - cliente " + dsDataset.Tables["dtClientes"].Rows[0]["nome"].ToString() + " (" + dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"] + ")");
                    }
                }
                #endregion
                string check_apoeit_obs;

                //Tratamento para colocar o parâmetro null
                if (rowItem["apoeit_obs"].ToString() == "")
                    check_apoeit_obs = "NULL ";
                else
                    check_apoeit_obs = "@apoeit_obs ";


                cmdInsereCampos = new SqlCommand("update apolice_elem_itens set  apoeit_idx_is = @apoeit_idx_is, apoeit_objeto_seguro = @apoeit_objeto_seguro, apoeit_idx_premio = @apoeit_idx_premio, apoeit_idx_franquia = @apoeit_idx_franquia, apoeit_obs = " + check_apoeit_obs + "where apoe_num_proposta = @apoe_num_proposta and apoeit_sequencial = @apoeit_sequencial", conn);
                try
                {
                    cmdInsereCampos.Transaction = transacao;
                    // The update uses the longer timeout constant instead of the command default.
                    cmdInsereCampos.CommandTimeout = CWB.TIMEOUT_MAIOR_SQLCOMMAND;
                    cmdInsereCampos.Parameters.AddWithValue("@apoeit_idx_is", rowItem["apoeit_idx_is"]);
                    cmdInsereCampos.Parameters.AddWithValue("@apoeit_objeto_seguro", objeto_seguro);
                    cmdInsereCampos.Parameters.AddWithValue("@apoeit_idx_premio", rowItem["apoeit_idx_premio"]);
                    cmdInsereCampos.Parameters.AddWithValue("@apoeit_idx_franquia", rowItem["apoeit_idx_franquia"]);
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);
                    // The WHERE clause matches the row's num_item, not the apoeit_sequencial field
                    // set above, so an explicit numero_item changes only the template row that is
                    // read.
                    cmdInsereCampos.Parameters.AddWithValue("@apoeit_sequencial", rowItem["num_item"]);
                    // Added in both cases; when the command text inlines NULL, nothing in it
                    // refers to this parameter.
                    cmdInsereCampos.Parameters.AddWithValue("@apoeit_obs", rowItem["apoeit_obs"]);

                    cmdInsereCampos.ExecuteNonQuery();
                }
                finally
                {
                    cmdInsereCampos.Dispose();
                }
            }
            catch (Exception e)
            {
                // Same error pattern as the other methods: log with the client's name and
                // document, then rethrow only the message.
                registrarErro(dsDataset, "Atualização Item Apolice - cliente " + dsDataset.Tables["dtClientes"].Rows[0]["nome"] + " (" + dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"].ToString() + ")", e.Message);
                throw new Exception("Atualizacao Item Apólice BD - " + e.Message);
            }
            return true;
        }

        /// <summary>
        /// Atualiza o banco de dados com os valores da capa de apólices.
        /// </summary>
        /// <returns>True/Exceção.</returns>
        protected virtual bool AtualizaApolice_BD()
        {
            //Como esta função deve ser reescrita para cada cia seguradora, sempre deve lançar uma exceção.
            throw new Exception("O método AtualizaApolice_BD deve ser reescrito nos descendentes (especializações das seguradoras).");
        }

        /// <summary>
        /// Atualiza o banco de dados com os valores da comissao do corretor.
        /// </summary>
        /// <returns>True/Exceção.</returns>
        private bool Inclui_ComissCorretor_BD()
        {
            // Reads the broker's default payment setup for the current insurer and ramo and
            // inserts one comiss_corretor row for the proposal.
            try
            {
                int comcorp_antec_ate_parcelas = 0;
                // isnull turns a missing advance-parcels count into 0, so the Convert.ToInt32
                // below never sees DBNull from that column.
                cmdConsultaCampos = new SqlCommand("select comcorp_tipo_pagto, comcorp_perc_custo_apolice, comcorp_tppg_custo_apolice, isnull (comcorp_antec_ate_parcelas, 0) as comcorp_antec_ate_parcelas from comiss_corretor_pad " +
                       " where corretor = " + corretor +
                       " and       seguradora = " + dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_SEGURADORA].ToString() +
                       " and       ramo = " + ramo, conn);
                cmdConsultaCampos.Transaction = transacao;
                drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                string comcorp_perc_custo_apolice;
                try
                {
                    //Caso não seja encontrado nada, fazer a inserção de algo padrão.
                    if (!drConsultaCampos.HasRows)
                    {
                        // Without stored defaults, an empty payment type becomes "P", an empty
                        // cost payment type becomes "V", and the cost percentage is "0"; values
                        // already set on the fields are kept.
                        if (comcor_tipo_pagto == "")
                            comcor_tipo_pagto = "P";

                        if (comcor_tipo_pagto_cap == "")
                            comcor_tipo_pagto_cap = "V";

                        comcorp_perc_custo_apolice = "0";
                    }
                    else
                    {
                        drConsultaCampos.Read();

                        if (comcor_tipo_pagto == "")
                        {
                            comcor_tipo_pagto = drConsultaCampos["comcorp_tipo_pagto"].ToString();
                            // The advance-parcels count is read only when the payment type was
                            // still empty, so a caller-set payment type leaves it at 0 and the
                            // rule below cannot fire.
                            comcorp_antec_ate_parcelas = Convert.ToInt32(drConsultaCampos["comcorp_antec_ate_parcelas"].ToString());
                        }

                        if (comcor_tipo_pagto_cap == "")
                            comcor_tipo_pagto_cap = drConsultaCampos["comcorp_tppg_custo_apolice"].ToString();

                        // Only the first returned row is used.
                        comcorp_perc_custo_apolice = drConsultaCampos["comcorp_perc_custo_apolice"].ToString();
                        // Swaps a decimal comma for a dot so the value works as a SQL numeric
                        // literal, for example "12,5" becomes "12.5".
                        comcorp_perc_custo_apolice = comcorp_perc_custo_apolice.Replace(",", ".");
                    }
                }
                finally
                {
                    cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
                }
                
                // Caso o corretor tenha recebimento parcelado, mas a antecipação alcance o total de parcelas, o corretor deve receber tudo adiantado
                if (comcor_tipo_pagto != "I" && comcorp_antec_ate_parcelas >= tparc)
                    comcor_tipo_pagto = "I";
                

                //Recebimento imediato ou apólice de apenas 1 parcela não incide sobre o adicional de fracionamento.
                String incideAdicFrac;
                // A policy with a single parcel does not incur the fractioning surcharge, whatever
                // the payment type.
                if (comcor_tipo_pagto.Equals("I") || tparc == 1)
                    incideAdicFrac = "N";
                else
                    incideAdicFrac = "S";

                // Inserted as the principal broker ("S"), with comcor_antec_ate_parcelas written
                // as the literal 1, comcor_base_comis 100 and the cost percentage unquoted as a
                // number.
                cmdInsereCampos = new SqlCommand("INSERT INTO comiss_corretor(apoe_num_proposta, corretor, comcor_tipo_pagto,comcor_incide_adic_frac, comcor_corretor_principal, comcor_antec_ate_parcelas, comcor_obs_recebimento, comcor_base_comis, comcor_perc_custo_apolice, comcor_tppg_custo_apolice) VALUES (" + cTelveTro.QuotedStr(apoe_num_proposta) + "" +
                                                ", " + corretor + ", " + cTelveTro.QuotedStr(comcor_tipo_pagto) + ", " + cTelveTro.QuotedStr(incideAdicFrac) + ", " + cTelveTro.QuotedStr("S") + ", 1, NULL, 100, " + comcorp_perc_custo_apolice + ", " + cTelveTro.QuotedStr(comcor_tipo_pagto_cap) + ")", conn);

                cmdInsereCampos.Transaction = transacao;
                cmdInsereCampos.ExecuteNonQuery();
                cmdInsereCampos.Dispose();
            }
            catch (Exception e)
            {
                // Logs and rethrows with the message only, as in the other methods.
                registrarErro(dsDataset, "Inclusão Forma de Recebimento do Corretor no banco de dados.", e.Message);
                throw new Exception("Inclusão Comiss Corr BD - " + e.Message);
            }

            return true;
        }

        /// <summary>
        /// Atualiza o banco de dados com os valores da comissao (perc) do corretor.
        /// </summary>
        /// <returns>True/Exceção.</returns>
        private bool Inclui_ComissCorretorPerc_BD()
        {
            #region Specs
            //A tabela comiss_corretor_perc é similar com a comiss_corretor. Porém permite que a comissão seja quebrada para uma determinada parcela.
            //Aqui é inserida uma linha para cada sub ramo auto associado, da parcela 1 até a parcela 1, com o percentual de comissão do corretor.
            #endregion


            #region Pegando parâmetros
            double comcorpercp_perc_comissao = 0;
            // "A" is the default differential used by recalcula_Perc_Comissao when no seguradoras
            // row supplies seg_difer_absoluto.
            String SegDiferAbsoluto = "A";

            try
            {
                // A negative percentage is thrown here and ends in the catch below, so it is
                // logged like any database failure.
                if (comcorperc_perc_comissao < 0) throw new Exception("Percentual de Comissão negativo: " + comcorperc_perc_comissao.ToString() + " .");
                // The loop overwrites the field comcorperc_perc_comissao, so the incoming value is
                // saved to restore it for each sub-ramo; after the loop the field holds the value
                // computed for the last associated sub-ramo.
                double comcorperc_perc_comissao_original = comcorperc_perc_comissao;
                #endregion

                #region comcorperc_sub_ramo
                //Varre os três ramos auto e insere um registro para cada caso dele na apólice e na tabela de
                //comissão com o percentual de comissão obtido. Mantém recalculo de acordo com regra de
                //diferenciado para posterior update.
                for (int j = 1; j <= 3; j++)
                {
                    String comcorperc_sub_ramo = "";
                    // j values 1, 2 and 3 select sub_ramo_31, sub_ramo_53 and sub_ramo_81.
                    switch (j)
                    {
                        case 1: comcorperc_sub_ramo = sub_ramo_31; break;
                        case 2: comcorperc_sub_ramo = sub_ramo_53; break;
                        case 3: comcorperc_sub_ramo = sub_ramo_81; break;
                    }

                    // Only sub-ramos associated with the auto ramo get a row, so a policy can get
                    // zero to three inserts.
                    if (sub_ramoEstaAssociadoAoRamoAuto(comcorperc_sub_ramo))
                    {
                        // Percentage, default and differential are reset each pass so one
                        // sub-ramo's lookup does not carry into the next.
                        comcorperc_perc_comissao = comcorperc_perc_comissao_original;
                        comcorpercp_perc_comissao = 0;
                        SegDiferAbsoluto = "A";
                        #region Consulta
                        #region "Velberel - Não recalcular desconto, deixar como veio do XML.

                        // For the insurer with this SUSEP code the incoming percentage is inserted
                        // unchanged, with no lookup or recalculation.
                        if (_seguradora.Susep != CWB.imp_SEG_COD_SUSEP_VELBEREL)
                        {
                            // The default lookup runs only when either the incoming percentage or
                            // the proposal's commission discount is zero; when both are nonzero
                            // the incoming percentage is inserted as is.
                            if ((comcorperc_perc_comissao == 0) || (Convert.ToInt32(dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_APOE_DESCONTO_COMISSAO]) == 0))
                            {
                                // Fetches the broker's default percentage for this sub-ramo,
                                // limited to the parcel 1 to 1 band, together with the insurer's
                                // seg_difer_absoluto.
                                cmdConsultaCampos = new SqlCommand(
                                    "select comcorpercp_perc_comissao, seg_difer_absoluto from comiss_corretor_perc_pad cpp RIGHT OUTER JOIN seguradoras seg ON (cpp.seguradora = seg.seguradora) where cpp.corretor = " + corretor +
                                    " and seg.seguradora = " + dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_SEGURADORA].ToString() +
                                    " and cpp.ramo = " + RAMO_AUTO +
                                    " and cpp.sub_ramo = " + cTelveTro.QuotedStr(comcorperc_sub_ramo) +
                                    " and cpp.comcorpercp_parcela_de = 1 and cpp.comcorpercp_parcela_ate = 1", conn);
                                cmdConsultaCampos.Transaction = transacao;
                                drConsultaCampos = cmdConsultaCampos.ExecuteReader();
                                try
                                {
                                    //Caso seja encontrado, obtém o percentual padrão do corretor e o diferencial absoluto da seguradora.
                                    if (drConsultaCampos.HasRows)
                                    {
                                        drConsultaCampos.Read();

                                        // An empty stored percentage leaves the default at 0.
                                        if (drConsultaCampos["comcorpercp_perc_comissao"].ToString() != "") comcorpercp_perc_comissao = Convert.ToDouble(drConsultaCampos["comcorpercp_perc_comissao"].ToString());

                                        //A variável usada no recálculo do desconto de comissão se encontra na tabela seguradoras e se chama seg_difer_absoluto
                                        SegDiferAbsoluto = drConsultaCampos["seg_difer_absoluto"].ToString().ToUpper();
                                    }
                                }
                                finally
                                {
                                    cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
                                }

                                // Three cases: both zero uses the stored default; a nonzero
                                // incoming percentage recomputes the discount into the policy
                                // header and sets Recalculado_Desconto_Comissao; otherwise the
                                // percentage is derived from the default and the existing
                                // discount.
                                if ((comcorperc_perc_comissao == 0) && (Convert.ToDouble(dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_APOE_DESCONTO_COMISSAO]) == 0))
                                {
                                    comcorperc_perc_comissao = comcorpercp_perc_comissao;
                                }
                                else if (comcorperc_perc_comissao != 0)
                                {
                                    // With several associated sub-ramos this runs once per
                                    // sub-ramo, and the header keeps the discount computed on the
                                    // last pass.
                                    dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_APOE_DESCONTO_COMISSAO] = recalcula_Perc_Comissao(comcorpercp_perc_comissao, comcorperc_perc_comissao, SegDiferAbsoluto);
                                    Recalculado_Desconto_Comissao = true;
                                }
                                else
                                    comcorperc_perc_comissao = recalcula_Perc_Comissao(comcorpercp_perc_comissao, (double)dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_APOE_DESCONTO_COMISSAO], SegDiferAbsoluto);
                            }
                        }
                        #endregion
                        #endregion

                        #region Inserção
                        // One row per sub-ramo for parcels 1 to 1, not lifelong ("N"), with the
                        // percentage's decimal comma swapped for a dot.
                        cmdInsereCampos = new SqlCommand("INSERT INTO comiss_corretor_perc (apoe_num_proposta, corretor, ramo, sub_ramo,  comcorperc_parcela_de, comcorperc_parcela_ate,  comcorperc_perc_comissao, vitalicio) VALUES (" +
                            cTelveTro.QuotedStr(apoe_num_proposta) + ", " + corretor + ", " + RAMO_AUTO + ", " + cTelveTro.QuotedStr(comcorperc_sub_ramo) + ", 1, 1, " +
                            comcorperc_perc_comissao.ToString().Replace(",", ".") + ", " + cTelveTro.QuotedStr("N") + ")", conn);

                        cmdInsereCampos.Transaction = transacao;
                        cmdInsereCampos.ExecuteNonQuery();
                        cmdInsereCampos.Dispose();
                        #endregion
                    }
                }
            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Inclusão Percentual de Comissão Corretor no banco de dados.", e.Message);
                throw new Exception("Inclusão Comiss Corretor Perc BD - " + e.Message);
            }
            #endregion

            return true;
        }

        /// <summary>
        /// Atualiza o banco de dados com os percentuais de comissão do corretor. O objetivo deste método é inserir o produtor do Gerente de Assessoria do tipo Corretor em um determinado CASO.
        /// </summary>
        /// <param name="codigoInternoDoProdutorTipoCorretor">Código do produtor do tipo corretor na tabela o corretor dentro do importador</param>
        /// <returns>True/Exceção</returns>
        private bool Inclui_ComissProdutor_AssessoriaGerenteDoCorretor_BD(int codigoInternoDoProdutorTipoCorretor)
        {
            #region Spec
            /* Primeiro insere a linha do corretor na tabela comiss_produtor. Faz na sequencia a busca do gerente em produtores CASO o corretor seja um assessor.
             * Para este cenário de produtor em produtor é necessário sempre fazer a inserção na tabela comiss_produtores.
             */
            #endregion

            #region Try-Catch
            try
            {
                #region Inserindo o corretor
                // First row: the broker-type producer itself, with fixed values such as 2 advance
                // parcels, base 100, no percentage limit and the COMISSAO_CORRETOR, VINCULADO and
                // CORR_PERC_DIFERENCIADO constants.
                cmdInsereCampos = new SqlCommand("INSERT INTO [comiss_produtor] " +
                                            "([apoe_num_proposta],[produtor],[comprod_tipo_comissao],[comprod_tipo_pagto],[comprod_incide_adic_frac],[comprod_antec_ate_parcelas],[comprod_vinc_rec_corretora],[comprod_base_comis],[comprod_difer_absoluto],[comprod_desconta_prim_custoap],[comprod_lim_perc_corr],[comprod_valor_corretora]) " +
                                            "VALUES (" + cTelveTro.QuotedStr(apoe_num_proposta) + ", " + codigoInternoDoProdutorTipoCorretor.ToString() + "" +
                                            ", " + cTelveTro.QuotedStr(CWB.COMISSAO_CORRETOR) + ", " + cTelveTro.QuotedStr(CWB.VINCULADO) + ", " + cTelveTro.QuotedStr("N") + ", 2, " + cTelveTro.QuotedStr("S") + ", 100, " + cTelveTro.QuotedStr(CWB.CORR_PERC_DIFERENCIADO) + ", " + cTelveTro.QuotedStr("N") + ", NULL, " + cTelveTro.QuotedStr("S") + ")", conn);

                cmdInsereCampos.Transaction = transacao;
                cmdInsereCampos.ExecuteNonQuery();
                cmdInsereCampos.Dispose();
                #endregion

                #region Inserindo seu Gerente quando tipo corretor (Assessoria)
                // Looks up the broker-type producer's non-null produtor_pai, which serves as its
                // manager in the assessoria.
                cmdConsultaCampos = new SqlCommand("select produtor_pai from produtores where produtor_pai is not null and produtor = @produtorCorretorNaAssessoria ", conn);
                cmdConsultaCampos.Parameters.AddWithValue("@produtorCorretorNaAssessoria", codigoInternoDoProdutorTipoCorretor);
                cmdConsultaCampos.Transaction = transacao;
                drConsultaCampos = cmdConsultaCampos.ExecuteReader();

                int codigoInternoDoProdutorGerenteDoProdutorTipoCorretorNaAssessoria;
                try
                {
                    // Only the first returned row is used, and int.Parse expects a whole number in
                    // produtor_pai.
                    if (drConsultaCampos.HasRows)
                    {
                        drConsultaCampos.Read();
                        codigoInternoDoProdutorGerenteDoProdutorTipoCorretorNaAssessoria = int.Parse(drConsultaCampos["produtor_pai"].ToString());
                    }
                    else
                    {
                        // A producer without a parent is logged and thrown; the catch below logs a
                        // second time, and the broker row above is already written in the open
                        // transaction.
                        registrarErro(dsDataset, "Não é possível importar proposta de Corretor sem Gerente na Assessoria. Revise o cadastro de produtor tipo corretor " + _corretor.Fantasia + " de código " + _corretor.Codigo + ".", "");
                        throw new Exception("Não é possível importar proposta de Corretor sem Gerente na Assessoria. Revise o cadastro de produtor tipo corretor " + _corretor.Fantasia + " de código " + _corretor.Codigo + ".");
                    }
                }
                finally
                {
                    cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
                }

                // Second row: the manager, with exactly the same fixed values as the broker row.
                cmdInsereCampos = new SqlCommand("INSERT INTO [comiss_produtor] " +
                    "([apoe_num_proposta],[produtor],[comprod_tipo_comissao],[comprod_tipo_pagto],[comprod_incide_adic_frac],[comprod_antec_ate_parcelas],[comprod_vinc_rec_corretora],[comprod_base_comis],[comprod_difer_absoluto],[comprod_desconta_prim_custoap],[comprod_lim_perc_corr],[comprod_valor_corretora]) " +
                    "VALUES (" + cTelveTro.QuotedStr(apoe_num_proposta) + ", " + codigoInternoDoProdutorGerenteDoProdutorTipoCorretorNaAssessoria.ToString() + "" +
                    ", " + cTelveTro.QuotedStr(CWB.COMISSAO_CORRETOR) + ", " + cTelveTro.QuotedStr(CWB.VINCULADO) + ", " + cTelveTro.QuotedStr("N") + ", 2, " + cTelveTro.QuotedStr("S") + ", 100, " + cTelveTro.QuotedStr(CWB.CORR_PERC_DIFERENCIADO) + ", " + cTelveTro.QuotedStr("N") + ", NULL, " + cTelveTro.QuotedStr("S") + ")", conn);
                cmdInsereCampos.Transaction = transacao;
                cmdInsereCampos.ExecuteNonQuery();
                cmdInsereCampos.Dispose();
                #endregion
            }
            catch (Exception e)
            {
                // Wraps any failure from either insert or the parent lookup under one message
                // after logging it.
                registrarErro(dsDataset, "Inclusão Forma de Recebimento do Produtores (Gerente e Corretor Assessoria) no banco de dados.", e.Message);
                throw new Exception("Inclusão Comiss Prod Assessoria Gerente e Corretor BD - " + e.Message);
            }
            #endregion

            return true;
        }
        #endregion
    }
}
