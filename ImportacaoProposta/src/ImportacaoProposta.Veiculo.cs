/*
 * Writes one vehicle item of an insurance proposal into the database, reading from the dsDataset
 * tables dtTemplate, dtClientes and dtComplemento and running every command on conn inside the
 * shared transaction transacao. IncluiTPL_1_BD works in stages on row linha of dtTemplate. First
 * it resolves the model and brand codes against tabela_0002 and tabela_0001, creating any that are
 * missing. Then it fills lookup codes through Checa_Insere_Tabela and inserts the row into tpl_1.
 * IncluiComplemento_BD inserts the matching row of dtComplemento into apoeit_complemento. Both
 * methods use apoe_num_proposta and apoeit_seq from class state, reuse the command and reader
 * fields, and log failures with registrarErro before rethrowing them as a new Exception that
 * carries the message.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using Meldarel.Lib;
using System.Windows.Forms;
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using Meldarel.Lib.Constantes;

namespace ImportacaoProposta
{
    public partial class ImportacaoProposta
    {
        /// <summary>
        /// Verifica a marca e modelo de veiculo na tabela 0001 e 0002.
        /// </summary>
        private bool IncluiTPL_1_BD(int linha)
        {
            string descr_aux = "";
            string descr_marca = "";
            string proximo_codigo = "";
            int controle = 0;
            // Becomes true once campo1 and campo2 are settled, either from an existing model or
            // from the "***" placeholder. While it stays false, the code below creates the brand
            // in tabela_0001 (if missing) and a new model in tabela_0002.
            bool modeloExistente = false;
            CSequencias seq;
            string ana_reduzido_fab;
            #region Modelo

            try
            {
                // This is an exact lookup on the row's modelo text. If a row comes back but its
                // uppercased, trimmed description differs from the row's text, modeloExistente
                // stays false and the model is created as if none had been found.
                cmdConsultaCampos = new SqlCommand("select codigo, descricao, codigo_rel from tabela_0002 where descricao = @descricao", conn);
                cmdConsultaCampos.Parameters.AddWithValue("@descricao", dsDataset.Tables["dtTemplate"].Rows[linha]["modelo"].ToString());
                using (cmdConsultaCampos)
                {
                    try
                    {
                        // transacao is assigned to each command so that it runs inside the pending
                        // transaction on conn; SqlClient rejects a command on such a connection
                        // without it.
                        cmdConsultaCampos.Transaction = transacao;
                        drConsultaCampos = cmdConsultaCampos.ExecuteReader();
                        if (drConsultaCampos.HasRows)
                        {
                            // Only the first matching row is read; any other rows with the same
                            // description are ignored.
                            drConsultaCampos.Read();
                            modeloaux = (drConsultaCampos["descricao"].ToString()).ToUpper().Trim();
                            descr_aux = (drConsultaCampos["codigo"].ToString());
                            if (dsDataset.Tables["dtTemplate"].Rows[linha]["modelo"].ToString().ToUpper().Trim().Equals(modeloaux))
                            {
                                // campo2 receives the model's own code and campo1 receives the
                                // brand code stored with it in codigo_rel.
                                dsDataset.Tables["dtTemplate"].Rows[linha]["campo2"] = descr_aux;
                                modeloExistente = true;
                                dsDataset.Tables["dtTemplate"].Rows[linha]["campo1"] = drConsultaCampos["codigo_rel"];
                            }
                        }
                        else
                        {
                            // With no model match, this branch applies only when Seguradora.Susep
                            // differs from the tested value. Otherwise modeloExistente stays false
                            // and the model is created below.
                            if (!Seguradora.Susep.Equals("5886"))
                            {
                                // This tests the class fields modelo and marca, not the dtTemplate
                                // row. If either is empty, both codes become "***" and the row's
                                // modelo is replaced by "A Preencher". If both are filled, the
                                // model is created below.
                                if (!(modelo != "" && marca != ""))
                                {
                                    modeloExistente = true;
                                    descr_aux = "***";
                                    dsDataset.Tables["dtTemplate"].Rows[linha]["campo2"] = descr_aux;
                                    dsDataset.Tables["dtTemplate"].Rows[linha]["campo1"] = descr_aux;
                                    dsDataset.Tables["dtTemplate"].Rows[linha]["modelo"] = "A Preencher";
                                }
                            }
                        }
                    }
                    finally
                    {
                        // Runs whether or not a row was found, so the reader and command are
                        // handed to fecharDataObjects before the fields are reused.
                        cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
                    }
                }
            }
            catch (Exception ex)
            {
                // Identifies the failing proposal by the name and cpf_cnpj of the first dtClientes
                // row. The rethrown exception keeps only the message, not the original exception.
                registrarErro(dsDataset, "Inclusão do Item BD - Checa Modelo Auto cliente " + dsDataset.Tables["dtClientes"].Rows[0]["nome"].ToString() + " (" + dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"].ToString() + ")", ex.Message);
                throw new Exception("Inclusão Template BD - Checa Modelo Auto - " + ex.Message);
            }
            #endregion

            if (!modeloExistente)
            {
                #region Marcas
                try
                {
                    // Looks up the brand by exact description. This reader is not inside a using
                    // block, so both branches below pass it to fecharDataObjects explicitly before
                    // running other commands.
                    cmdConsultaCampos = new SqlCommand("select codigo,descricao from tabela_0001 where descricao = @descricao", conn);
                    cmdConsultaCampos.Parameters.AddWithValue("@descricao", dsDataset.Tables["dtTemplate"].Rows[linha]["marca"].ToString());
                    cmdConsultaCampos.Transaction = transacao;
                    drConsultaCampos = cmdConsultaCampos.ExecuteReader();
                    // Each branch appends a fixed marker to auxAllianz, leaving a trail of the
                    // steps this brand path reached.
                    auxAllianz += " 2314 ";
                    if (drConsultaCampos.HasRows)
                    {
                        drConsultaCampos.Read();
                        descr_marca = (drConsultaCampos["descricao"].ToString()).ToUpper().Trim();
                        // descr_aux now holds the existing brand code; it only reaches campo1 if
                        // the normalized descriptions match.
                        descr_aux = (drConsultaCampos["codigo"].ToString());
                        // This comparison uppercases and trims the source brand. When
                        // the texts differ, campo1 keeps whatever value it had before.
                        if (dsDataset.Tables["dtTemplate"].Rows[linha]["marca"].ToString().ToUpper().Trim().Equals(descr_marca))
                        {
                            dsDataset.Tables["dtTemplate"].Rows[linha]["campo1"] = descr_aux;
                        }
                        // Closed here because the insert branch below never runs for an existing
                        // brand.
                        cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
                        auxAllianz += " 2324 ";
                    }
                    else
                    {
                        auxAllianz += " 2327 ";
                        cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
                        // Brand codes take the form "XX-NNNNN", where XX is the first two
                        // characters of marca. MAX is an aggregate, so it always returns one row,
                        // and that row is NULL when no code in the range exists. The range test
                        // compares strings.
                        using (cmdConsultaCampos = new SqlCommand("select codigo=(max(codigo)) from tabela_0001 where codigo >= @codigo_ini and codigo <= @codigo_fim", conn))
                        {
                            // Substring(0, 2) throws for a marca shorter than two characters; the
                            // catch below logs that as a "Marca Auto" failure.
                            cmdConsultaCampos.Parameters.AddWithValue("@codigo_ini", dsDataset.Tables["dtTemplate"].Rows[linha]["marca"].ToString().Substring(0, 2) + "-00001");
                            cmdConsultaCampos.Parameters.AddWithValue("@codigo_fim", dsDataset.Tables["dtTemplate"].Rows[linha]["marca"].ToString().Substring(0, 2) + "-99999");
                            cmdConsultaCampos.Transaction = transacao;
                            drConsultaCampos = cmdConsultaCampos.ExecuteReader();
                            try
                            {
                                if (drConsultaCampos.HasRows)
                                {
                                    drConsultaCampos.Read();
                                    descr_aux = drConsultaCampos["codigo"].ToString();
                                    // A NULL MAX reads back as an empty string, so this is the
                                    // first brand with this prefix. It gets "XX-00001", or keeps
                                    // "***" when the brand itself is the placeholder.
                                    if (descr_aux.Equals(""))
                                    {
                                        if (dsDataset.Tables["dtTemplate"].Rows[linha]["marca"].ToString() == "***")
                                        {
                                            dsDataset.Tables["dtTemplate"].Rows[linha]["campo1"] = dsDataset.Tables["dtTemplate"].Rows[linha]["marca"].ToString();
                                        }
                                        else
                                        {
                                            dsDataset.Tables["dtTemplate"].Rows[linha]["campo1"] = dsDataset.Tables["dtTemplate"].Rows[linha]["marca"].ToString().Substring(0, 2) + "-00001";
                                        }

                                    }
                                    else
                                    {
                                        // Characters 3 to 7 of the code are its number. For
                                        // example, a maximum of "AB-00042" gives 42 + 1 = 43, and
                                        // campo1 becomes "AB-00043". After "AB-99999" the result
                                        // is "AB-100000", because PadLeft never shortens.
                                        proximo_codigo = ((int.Parse(descr_aux.Substring(3, 5))) + 1).ToString();
                                        dsDataset.Tables["dtTemplate"].Rows[linha]["campo1"] = dsDataset.Tables["dtTemplate"].Rows[linha]["marca"].ToString().Substring(0, 2) + "-" + (int.Parse(proximo_codigo).ToString().PadLeft(5, '0'));
                                    }
                                }
                            }
                            finally
                            {
                                cTelveTro.fecharDataObjects(drConsultaCampos, cmdConsultaCampos);
                            }
                            auxAllianz += " 2354 ";
                        }
                        // Creates the brand with the code just computed in campo1 and the row's
                        // raw marca text, so the model insert below can reference it through
                        // campo1.
                        using (cmdInsereCampos = new SqlCommand("insert into tabela_0001(codigo, descricao) values (@codigo, @descricao)", conn))
                        {
                            cmdInsereCampos.Transaction = transacao;
                            cmdInsereCampos.Parameters.AddWithValue("@codigo", dsDataset.Tables["dtTemplate"].Rows[linha]["campo1"]);
                            cmdInsereCampos.Parameters.AddWithValue("@descricao", dsDataset.Tables["dtTemplate"].Rows[linha]["marca"]);
                            cmdInsereCampos.ExecuteNonQuery();
                            cmdInsereCampos.Dispose();
                            auxAllianz += " 2364 ";
                        }
                    }
                }
                catch (Exception ex)
                {
                    registrarErro(dsDataset, "Inclusão do Item BD - Inclui Marca Auto - cliente " + dsDataset.Tables["dtClientes"].Rows[0]["nome"] + " (" + dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"] + ")", ex.Message);
                    throw new Exception("Inclusao Template BD - Marca Auto - " + ex.Message);
                }
                #endregion

                #region Modelo
                if (!modeloExistente)
                {
                    try
                    {
                        // The model code comes from the CWB.seqTAB_COD_AUTO sequence padded to ten
                        // digits; for example, 37 becomes "0000000037". campo2 keeps this padded
                        // value even when the inserted code is "***".
                        seq = new CSequencias(this.conn, null, "sequencias");
                        controle = seq.getProximoInt(CWB.seqTAB_COD_AUTO);
                        dsDataset.Tables["dtTemplate"].Rows[linha]["campo2"] = controle.ToString().PadLeft(10, '0');

                        using (cmdInsereCampos = new SqlCommand("INSERT INTO tabela_0002(codigo, descricao, codigo_rel) VALUES (@codigo, @descricao, @codigo_rel)", conn))
                        {
                            cmdInsereCampos.Transaction = transacao;
                            cmdInsereCampos.CommandTimeout = CWB.TIMEOUT_SQLCOMMAND;
                            // A placeholder brand makes the model's code "***" as well. codigo_rel
                            // takes campo1, tying the new model to the brand code resolved above,
                            // and that is the link the model lookup reads back.
                            if (dsDataset.Tables["dtTemplate"].Rows[linha]["marca"].ToString() == "***")
                            {
                                cmdInsereCampos.Parameters.AddWithValue("@codigo", dsDataset.Tables["dtTemplate"].Rows[linha]["marca"]);
                            }
                            else
                            {
                                cmdInsereCampos.Parameters.AddWithValue("@codigo", dsDataset.Tables["dtTemplate"].Rows[linha]["campo2"]);
                            }
                            cmdInsereCampos.Parameters.AddWithValue("@descricao", dsDataset.Tables["dtTemplate"].Rows[linha]["modelo"]);
                            cmdInsereCampos.Parameters.AddWithValue("@codigo_rel", dsDataset.Tables["dtTemplate"].Rows[linha]["campo1"]);
                            cmdInsereCampos.ExecuteNonQuery();
                            cmdInsereCampos.Dispose();
                        }
                    }
                    catch (Exception ex)
                    {
                        registrarErro(dsDataset, "Inclusão do Item BD - Inclui Modelo Auto - cliente " + dsDataset.Tables["dtClientes"].Rows[0]["nome"].ToString() + " (" + dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"].ToString() + ")", ex.Message);
                        throw new Exception("Inclusão do Item BD - Inclui Modelo Auto - " + ex.Message);
                    }
                }
                #endregion
            }
            #region Campos
            // An empty campo5 defaults to "AA" before it is stripped of hyphens and length-checked
            // for the tpl_1 insert.
            if (String.IsNullOrEmpty(dsDataset.Tables["dtTemplate"].Rows[linha]["campo5"].ToString()))
            {
                dsDataset.Tables["dtTemplate"].Rows[linha]["campo5"] = "AA";
            }
            // The client's city is cut to its first 20 characters; for example, a 25-character
            // name keeps only characters 0 to 19.
            if (dsDataset.Tables["dtclientes"].Rows[0]["cidade"].ToString().Length <= 20)
            {
                dsDataset.Tables["dtTemplate"].Rows[linha]["campo9"] = dsDataset.Tables["dtclientes"].Rows[0]["cidade"].ToString();
            }
            else
            {
                dsDataset.Tables["dtTemplate"].Rows[linha]["campo9"] = dsDataset.Tables["dtclientes"].Rows[0]["cidade"].ToString().Substring(0, 20);
            }


            // Checa_Insere_Tabela returns the resolved code through the ref field. A false result
            // makes the method return false without inserting into tpl_1, while any brand or model
            // rows written above remain pending in transacao.
            if (!combustivel.Equals(""))
            {
                if (!Checa_Insere_Tabela("tabela_0003", ref campo8, combustivel, ""))
                {
                    return false;
                }
                dsDataset.Tables["dtTemplate"].Rows[linha]["campo8"] = campo8;
            }
            // With no tipo_franq, campo12 is set to DBNull. Its later ToString yields "", so an
            // empty string is sent, not NULL.
            if (!tipo_franq.Equals(""))
            {
                if (!Checa_Insere_Tabela("tabela_0005", ref campo12, tipo_franq, ""))
                {
                    return false;
                }
                dsDataset.Tables["dtTemplate"].Rows[linha]["campo12"] = campo12;


            }
            else
            {
                dsDataset.Tables["dtTemplate"].Rows[linha]["campo12"] = DBNull.Value;
            }



            // Unlike fuel and deductible, the coverage lookup always runs, even when tipo_cobert
            // is empty.
            if (!Checa_Insere_Tabela("tabela_0004", ref campo11, tipo_cobert, ""))
            {
                return false;
            }
            dsDataset.Tables["dtTemplate"].Rows[linha]["campo11"] = campo11;
            #endregion
            try
            {
                using (cmdInsereCampos = new SqlCommand())
                {
                    cmdInsereCampos.Connection = conn;
                    cmdInsereCampos.Transaction = transacao;
                    // The fixed column list has fourteen entries. The optional columns 3, 4, 15,
                    // 16 and 17 are appended here and their parameters below, under identical
                    // conditions and in the same order; any change must be made in both places or
                    // columns and values misalign.
                    cmdInsereCampos.CommandText = "insert into tpl_1(apoe_num_proposta, apoeit_sequencial, campo_00001, campo_00002, campo_00005, campo_00006, campo_00007, campo_00008, campo_00009, campo_00010, campo_00011, campo_00012, campo_00013, campo_00014";
                    if (!String.IsNullOrEmpty(dsDataset.Tables["dtTemplate"].Rows[linha]["campo3"].ToString()))
                    {
                        cmdInsereCampos.CommandText += ", campo_00003";
                    }
                    // The (int) unboxing cast requires campo4 to hold a boxed int. DBNull or any
                    // other type throws InvalidCastException, which is caught and logged below,
                    // and zero means the column is omitted.
                    if (((int)dsDataset.Tables["dtTemplate"].Rows[linha]["campo4"]) != 0)
                    {
                        cmdInsereCampos.CommandText += ", campo_00004";
                    }

                    // Hyphens are removed before the length check; for example, "ABC-1234" becomes
                    // "ABC1234", seven characters, which passes. The exception is caught below and
                    // logged as a "Descrição Item" failure.
                    ana_reduzido_fab = dsDataset.Tables["dtTemplate"].Rows[linha]["campo5"].ToString().Replace("-", "");
                    if (ana_reduzido_fab.Length > 7)
                    {
                        throw new Exception("Dado placa (item) com mais de 7 caracteres alfanuméricos.");
                    }

                    if (!String.IsNullOrEmpty(dsDataset.Tables["dtTemplate"].Rows[linha]["campo15"].ToString()))
                    {
                        cmdInsereCampos.CommandText += ", campo_00015";
                    }

                    if (!String.IsNullOrEmpty(dsDataset.Tables["dtTemplate"].Rows[linha]["campo16"].ToString()))
                    {
                        cmdInsereCampos.CommandText += ", campo_00016";
                    }

                    if (!String.IsNullOrEmpty(dsDataset.Tables["dtTemplate"].Rows[linha]["campo17"].ToString()))
                    {
                        cmdInsereCampos.CommandText += ", campo_00017";
                    }

                    // The value list mirrors the fixed columns one for one; optional placeholders
                    // are appended after @campo14.
                    cmdInsereCampos.CommandText += ") values (@apoe_num_proposta, @apoeit_sequencial, @campo1, @campo2, @campo5, @campo6, @campo7, @campo8, @campo9, @campo10, @campo11, @campo12, @campo13, @campo14 ";
                    cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);
                    cmdInsereCampos.Parameters.AddWithValue("@apoeit_sequencial", apoeit_seq);
                    cmdInsereCampos.Parameters.AddWithValue("@campo1", dsDataset.Tables["dtTemplate"].Rows[linha]["campo1"].ToString());
                    cmdInsereCampos.Parameters.AddWithValue("@campo2", dsDataset.Tables["dtTemplate"].Rows[linha]["campo2"].ToString());
                    cmdInsereCampos.Parameters.AddWithValue("@campo5", ana_reduzido_fab);
                    cmdInsereCampos.Parameters.AddWithValue("@campo6", dsDataset.Tables["dtTemplate"].Rows[linha]["campo6"].ToString());
                    cmdInsereCampos.Parameters.AddWithValue("@campo7", dsDataset.Tables["dtTemplate"].Rows[linha]["campo7"].ToString());
                    cmdInsereCampos.Parameters.AddWithValue("@campo8", dsDataset.Tables["dtTemplate"].Rows[linha]["campo8"].ToString());
                    cmdInsereCampos.Parameters.AddWithValue("@campo9", dsDataset.Tables["dtTemplate"].Rows[linha]["campo9"].ToString());
                    cmdInsereCampos.Parameters.AddWithValue("@campo10", dsDataset.Tables["dtTemplate"].Rows[linha]["campo10"].ToString());
                    cmdInsereCampos.Parameters.AddWithValue("@campo11", dsDataset.Tables["dtTemplate"].Rows[linha]["campo11"].ToString());
                    cmdInsereCampos.Parameters.AddWithValue("@campo12", dsDataset.Tables["dtTemplate"].Rows[linha]["campo12"].ToString());
                    cmdInsereCampos.Parameters.AddWithValue("@campo13", dsDataset.Tables["dtTemplate"].Rows[linha]["campo13"].ToString());
                    // campo14 is passed without ToString, so a DBNull reaches SQL Server as NULL,
                    // whereas the other fields turn DBNull into "".
                    cmdInsereCampos.Parameters.AddWithValue("@campo14", dsDataset.Tables["dtTemplate"].Rows[linha]["campo14"]);
                    // These conditions repeat the ones used for the column list, so each optional
                    // placeholder lines up with its column.
                    if (!String.IsNullOrEmpty(dsDataset.Tables["dtTemplate"].Rows[linha]["campo3"].ToString()))
                    {
                        cmdInsereCampos.CommandText += ", @campo3";
                        cmdInsereCampos.Parameters.AddWithValue("@campo3", dsDataset.Tables["dtTemplate"].Rows[linha]["campo3"].ToString());
                    }
                    if (((int)dsDataset.Tables["dtTemplate"].Rows[linha]["campo4"]) != 0)
                    {
                        cmdInsereCampos.CommandText += ", @campo4";
                        cmdInsereCampos.Parameters.AddWithValue("@campo4", (int)dsDataset.Tables["dtTemplate"].Rows[linha]["campo4"]);
                    }

                    if (!String.IsNullOrEmpty(dsDataset.Tables["dtTemplate"].Rows[linha]["campo15"].ToString()))
                    {
                        cmdInsereCampos.CommandText += ", @campo15";
                        cmdInsereCampos.Parameters.AddWithValue("@campo15", dsDataset.Tables["dtTemplate"].Rows[linha]["campo15"].ToString());
                    }

                    if (!String.IsNullOrEmpty(dsDataset.Tables["dtTemplate"].Rows[linha]["campo16"].ToString()))
                    {
                        cmdInsereCampos.CommandText += ", @campo16";
                        cmdInsereCampos.Parameters.AddWithValue("@campo16", dsDataset.Tables["dtTemplate"].Rows[linha]["campo16"].ToString());
                    }

                    if (!String.IsNullOrEmpty(dsDataset.Tables["dtTemplate"].Rows[linha]["campo17"].ToString()))
                    {
                        cmdInsereCampos.CommandText += ", @campo17";
                        cmdInsereCampos.Parameters.AddWithValue("@campo17", dsDataset.Tables["dtTemplate"].Rows[linha]["campo17"].ToString());
                    }

                    // Closes the value list only after every optional placeholder has been
                    // appended; the command is executed once, with all parameters added.
                    cmdInsereCampos.CommandText += ")";
                    cmdInsereCampos.ExecuteNonQuery();
                    cmdInsereCampos.Dispose();
                }
            }
            catch (Exception ex)
            {
                // Any failure in building or running the tpl_1 insert, including the plate-length
                // check, is reported here.
                registrarErro(dsDataset, "Inclusão do Item BD - Inclui Descrição Item - cliente " + dsDataset.Tables["dtClientes"].Rows[0]["nome"].ToString() + " (" + dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"].ToString() + ")", ex.Message);
                throw new Exception("Inclusao Template BD - Descrição Item - " + ex.Message);
            }
            return true;
        }

        /// <summary>
        /// Inclui o complemento do item da proposta
        /// </summary>
        /// <param name="linha"></param>
        /// <returns></returns>
        public bool IncluiComplemento_BD(int linha)
        {
            try
            {
                using (cmdInsereCampos = new SqlCommand())
                {
                    try
                    {
                        cmdInsereCampos.Connection = conn;
                        cmdInsereCampos.Transaction = transacao;
                        // A new SqlCommand starts with an empty CommandText, so appending builds
                        // the statement from scratch.
                        cmdInsereCampos.CommandText += "insert into apoeit_complemento(apoe_num_proposta, apoeit_sequencial, ";
                        // Optional columns placed before apoeitcom_vistoria carry a trailing ", ",
                        // and those after it carry a leading comma. Because apoeitcom_vistoria is
                        // always present, the commas stay valid in every combination.
                        if (dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_seguradora_ant"].ToString() != "")
                        {
                            cmdInsereCampos.CommandText += "apoeitcom_seguradora_ant, ";
                        }
                        if (dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_num_apolice_ant"].ToString() != "")
                        {
                            cmdInsereCampos.CommandText += "apoeitcom_num_apolice_ant, ";
                        }
                        cmdInsereCampos.CommandText += "apoeitcom_vistoria ";
                        // The inspection date is written only when apoeitcom_vistoria is "S" and a
                        // date is present. The value list repeats this exact condition.
                        if (dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_vistoria"].ToString().Equals("S") && dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_vistoria_data"] != DBNull.Value)
                        {
                            cmdInsereCampos.CommandText += ", apoeitcom_vistoria_data";
                        }
                        if (dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_dt_vencimento_ant"] != DBNull.Value)
                        {
                            cmdInsereCampos.CommandText += ",apoeitcom_dt_vencimento_ant ";
                        }

                        if (dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_vistoria_num"].ToString() != "")
                        {
                            cmdInsereCampos.CommandText += ",apoeitcom_vistoria_num ";
                        }

                        if (dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_vistoria_obs"].ToString() != "")
                        {
                            cmdInsereCampos.CommandText += ",apoeitcom_vistoria_obs";
                        }

                        // The value placeholders are built in the same order and under the same
                        // conditions as the column list above.
                        cmdInsereCampos.CommandText += ") values (@apoe_num_proposta, @apoeit_sequencial, ";
                        if (dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_seguradora_ant"].ToString() != "")
                        {
                            cmdInsereCampos.CommandText += "@apoeitcom_seguradora_ant, ";
                            int outInt;
                            // A numeric previous insurer is looked up through CSeguradora on the
                            // same transaction, and its Fantasia is stored when it is not null.
                            // Non-numeric text, or a lookup without a Fantasia, is stored
                            // unchanged.
                            if (int.TryParse(dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_seguradora_ant"].ToString(), out outInt))
                            {
                                CSeguradora seguradora = new CSeguradora(conn.ConnectionString, dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_seguradora_ant"].ToString(), transacao);
                                seguradora.consultar();
                                if(seguradora.Fantasia != null)
                                {
                                    cmdInsereCampos.Parameters.AddWithValue("@apoeitcom_seguradora_ant", seguradora.Fantasia);
                                }
                                else
                                {
                                    cmdInsereCampos.Parameters.AddWithValue("@apoeitcom_seguradora_ant", dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_seguradora_ant"].ToString());
                                }
                            }
                            else
                            {
                                cmdInsereCampos.Parameters.AddWithValue("@apoeitcom_seguradora_ant", dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_seguradora_ant"].ToString());
                            }
                        }

                        if (dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_num_apolice_ant"].ToString() != "")
                        {
                            cmdInsereCampos.CommandText += "@apoeitcom_num_apolice_ant, ";
                            cmdInsereCampos.Parameters.AddWithValue("@apoeitcom_num_apolice_ant", dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_num_apolice_ant"]);
                        }
                        cmdInsereCampos.CommandText += "@apoeitcom_vistoria ";
                        if (dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_vistoria"].ToString().Equals("S") && dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_vistoria_data"] != DBNull.Value)
                        {
                            cmdInsereCampos.CommandText += ", @apoeitcom_vistoria_data ";
                            // The date is converted to text and parsed back with DateTime.Parse,
                            // so the result follows the current culture's date format; a failure
                            // to parse is caught below.
                            cmdInsereCampos.Parameters.AddWithValue("@apoeitcom_vistoria_data", DateTime.Parse(dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_vistoria_data"].ToString()));
                        }
                        if (dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_dt_vencimento_ant"] != DBNull.Value)
                        {
                            cmdInsereCampos.CommandText += ", @apoeitcom_dt_vencimento_ant ";
                            cmdInsereCampos.Parameters.AddWithValue("@apoeitcom_dt_vencimento_ant", DateTime.Parse(dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_dt_vencimento_ant"].ToString()));
                        }

                        if (dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_vistoria_num"].ToString() != "")
                        {
                            cmdInsereCampos.CommandText += ", @apoeitcom_vistoria_num";
                            cmdInsereCampos.Parameters.AddWithValue("@apoeitcom_vistoria_num", dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_vistoria_num"]);
                        }

                        if (dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_vistoria_obs"].ToString() != "")
                        {
                            cmdInsereCampos.CommandText += ", @apoeitcom_vistoria_obs";
                            cmdInsereCampos.Parameters.AddWithValue("@apoeitcom_vistoria_obs", dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_vistoria_obs"]);
                        }
                        cmdInsereCampos.CommandText += ")";
                        // SqlClient binds parameters by name, so these three can be added after
                        // the text is complete, in any order.
                        cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);
                        cmdInsereCampos.Parameters.AddWithValue("@apoeit_sequencial", apoeit_seq);
                        cmdInsereCampos.Parameters.AddWithValue("@apoeitcom_vistoria", dsDataset.Tables["dtComplemento"].Rows[linha]["apoeitcom_vistoria"]);
                        cmdInsereCampos.ExecuteNonQuery();
                    }
                    finally
                    {
                        // Disposes the command whether or not the insert succeeded; the using
                        // block disposes it again on exit.
                        cmdInsereCampos.Dispose();
                    }

                }
                // The method only returns true; every failure is logged and rethrown instead of
                // producing false.
                return true;
            }
            catch (Exception ex)
            {
                // The log entry carries no client identification, unlike the messages in
                // IncluiTPL_1_BD.
                registrarErro(dsDataset, "Erro - Inclui Complemento BD.", ex.Message);
                throw new Exception("Inclusao Complemento BD - " + ex.Message);
            }
        }

    }
}
