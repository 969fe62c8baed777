/*
 * Imports the single client held in row 0 of the dtClientes table into the clientes table, using
 * the class's open connection conn and transaction transacao. Insere_Cliente_BD first looks the
 * client up by CPF or CNPJ and fills the shared fields seq_cliente, cidade and tem_cpf_cnpj. For
 * an existing client it copies the linked producers into dtProdutores and, if
 * _atualizaDadosCliente is set, rewrites the stored record and its contacts. For a new client it
 * draws a new number, builds a column-by-column INSERT and adds any observation. The CEP in the
 * dataset is normalized in place, and any failure is logged through registrarErro and rethrown
 * with a prefix.
 */
using CrystalDecisions.CrystalReports.Engine;
using CrystalDecisions.Shared;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Windows.Forms;
using Meldarel.Lib;

namespace ImportacaoProposta
{
    public partial class ImportacaoProposta
    {
        /// <summary>
        /// Returns true on both paths and never returns false, because every failure ends in an
        /// exception. As side effects it writes the class fields cliente, seq_cliente, cidade and
        /// tem_cpf_cnpj, may append rows to dtProdutores, and may rewrite the cep column of
        /// dtClientes row 0. The caller must have opened conn and begun transacao first, because
        /// every command here is bound to both.
        /// </summary>
        private bool Insere_Cliente_BD()
        {
            // Every exception raised below ends in the outer catch at the bottom, including the
            // ones thrown on purpose. That catch logs the error with the client name and document,
            // then rethrows it as a new Exception that keeps only the message text.
            try
            {
                // Set to true only just before the early return on the existing-client path. The
                // new-client path reaches the final return true instead.
                bool retorno = false;
                // Holds the RG issuing body while it is trimmed during validation. The trimmed
                // text that passes existeOrgao is the value stored.
                string Orgao = "";
                // Stays empty unless the issuer needed trimming. It is then filled from the last
                // two characters of the class field rg_orgao_expedidor. On the insert path a
                // non-empty value that passes Existe_UF is stored as cli_fis_rg_uf.
                string _estado = "";
                // Short name stored in cli_fantasia, capped at 30 characters.
                // Checa_Cadastra_Homonimo may replace it below.
                string _fantasia = "";

                /////////////////////// Cliente //////////////////////////////

                if (dsDataset.Tables["dtClientes"].Rows.Count <= 0)
                {
                    // An empty dtClientes table is logged against the dataset before throwing. The
                    // outer catch then logs the same failure a second time with the client prefix.
                    registrarErro(dsDataset, "Não existem informações de cliente.", "");
                    throw new Exception("Não existem informações de cliente.");
                }

                _fantasia = "";

                // The full name goes into the class field cliente. Only the short name derived
                // next is capped: a 42-character name keeps its first 30 characters, and a
                // 20-character name is kept whole.
                cliente = dsDataset.Tables["dtClientes"].Rows[0]["nome"].ToString();

                if (cliente.Length > 30)
                {
                    _fantasia = cliente.Substring(0, 30);
                }
                else
                {
                    _fantasia = cliente;
                }

                // One command serves both lookups. It must name the open transaction, because
                // SqlClient rejects a command on a connection with a pending local transaction
                // when the command does not carry it.
                cmdConsultaCampos = new SqlCommand();
                cmdConsultaCampos.Connection = conn;
                cmdConsultaCampos.Transaction = transacao;


                // Only the exact value "F" takes the individual (CPF) path. Any other tipopessoa,
                // including empty or lowercase text, is treated as a company and searched by CNPJ.
                if (dsDataset.Tables["dtClientes"].Rows[0]["tipopessoa"].ToString().Equals("F"))
                {
                    // The document value is bound as a parameter. The stored city and the internal
                    // client key come back with the CPF.
                    cmdConsultaCampos.CommandText = "Select cli_fis_cpf, cli_res_cidade, cliente from clientes where cli_fis_cpf= @cli_fis_cpf";
                    cmdConsultaCampos.Parameters.Add(new SqlParameter("@cli_fis_cpf", dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"]));

                    // On this branch Read runs before HasRows is tested. When several clients
                    // share the CPF, only the first row returned is used.
                    drConsultaCampos = cmdConsultaCampos.ExecuteReader();
                    drConsultaCampos.Read();
                    if (drConsultaCampos.HasRows)
                    {
                        // The (int) cast requires the cliente column to come back as an int.
                        // seq_cliente then keys every later query, update and contact insert in
                        // this method.
                        seq_cliente = (int)drConsultaCampos["cliente"];
                        cidade = drConsultaCampos["cli_res_cidade"].ToString();
                        // object Equals compares the dataset value with the stored CPF by both
                        // type and value. A match therefore needs both sides to be of the same
                        // runtime type, for example two strings with equal text.
                        tem_cpf_cnpj = dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"].Equals(drConsultaCampos["cli_fis_cpf"]);
                    }
                    else
                    {
                        // A missing CPF sends the flow to the homonym check and, unless
                        // tem_fantasia is set, to the new-client insert.
                        tem_cpf_cnpj = false;
                    }
                }
                else
                {
                    // Companies are matched on cli_jur_cgc and bring back their commercial city
                    // instead of the residential one.
                    cmdConsultaCampos.CommandText = "Select cli_jur_cgc, cli_com_cidade, cliente from clientes where cli_jur_cgc=@cli_jur_cgc";
                    cmdConsultaCampos.Parameters.Add(new SqlParameter("@cli_jur_cgc", dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"]));

                    drConsultaCampos = cmdConsultaCampos.ExecuteReader();
                    if (drConsultaCampos.HasRows)
                    {
                        drConsultaCampos.Read();
                        seq_cliente = (int)drConsultaCampos["cliente"];
                        cidade = drConsultaCampos["cli_com_cidade"].ToString();
                        // On this branch both sides are converted to strings before comparing, so
                        // the boxed types of the dataset and database values do not affect the
                        // match.
                        tem_cpf_cnpj = dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"].ToString().Equals(drConsultaCampos["cli_jur_cgc"].ToString());
                    }
                    else
                    {
                        tem_cpf_cnpj = false;
                    }
                }

                // The reader and command are released before the next command runs on conn.
                // Without MARS a SqlConnection allows only one open reader at a time.
                drConsultaCampos.Close();
                drConsultaCampos.Dispose();
                cmdConsultaCampos.Dispose();


                // When the document gave no match, the short name goes to Checa_Cadastra_Homonimo
                // with the cli_fantasia lookup, a 30-character limit and "." as arguments. Its
                // result replaces _fantasia. An empty result aborts the import, and the message is
                // built from the name as it was before the call.
                if (!tem_cpf_cnpj)
                {
                    string _fantasiaOriginal;
                    _fantasiaOriginal = _fantasia;
                    _fantasia = cTelveTro.Checa_Cadastra_Homonimo("select cliente from clientes where cli_fantasia = ", _fantasia, 30, ".", conn, transacao);
                    if (_fantasia.Equals(""))
                    {
                        throw new Exception("Já existem 36 homônimos de " + _fantasiaOriginal + ".");
                    }
                }
                drConsultaCampos.Close();


                // The existing-client branch runs when the document matched or when the class flag
                // tem_fantasia is true. This method reads tem_fantasia but never sets it, so its
                // value comes from elsewhere in the class.
                if (tem_cpf_cnpj || tem_fantasia)
                {
                    // This inner try only rethrows. It wraps the producer load, the update and the
                    // contact loop.
                    try
                    {
                        // Linked producers are copied into dtProdutores only when EhImportacaoTEx
                        // is false. Rows are appended, so any rows already in that table stay.
                        if (!EhImportacaoTEx)
                        {
                            // Buscar Cód. produtor deste cliente
                            SqlCommand CommandConsulta = new SqlCommand();
                            SqlDataReader DataReaderConsulta = null;

                            try
                            {
                                CommandConsulta.Connection = conn;
                                CommandConsulta.Transaction = transacao;
                                // Joins the client-producer link table to PRODUTORES, using the
                                // key found by the lookup above.
                                CommandConsulta.CommandText = "select P.PROD_CODIGO, P.PROD_FANTASIA from clientes_produtores CP, PRODUTORES P WHERE CP.produtor = P.produtor AND CP.cliente = @cliente ";
                                CommandConsulta.Parameters.Add(new SqlParameter("@cliente", seq_cliente));
                                DataReaderConsulta = CommandConsulta.ExecuteReader();
                                while (DataReaderConsulta.Read())
                                {
                                    // Each new row gets only prod_codigo and prod_fantasia. Other
                                    // columns of dtProdutores keep their defaults, so that table
                                    // must accept them unset.
                                    DataRow newRow = dsDataset.Tables["dtProdutores"].NewRow();

                                    newRow["prod_codigo"] = DataReaderConsulta["prod_codigo"];
                                    newRow["prod_fantasia"] = DataReaderConsulta["prod_fantasia"];

                                    dsDataset.Tables["dtProdutores"].Rows.Add(newRow);
                                }
                            } finally
                            {
                                // The reader may still be null if ExecuteReader threw, which is
                                // why it is checked before closing. The command is disposed in
                                // either case.
                                if (DataReaderConsulta != null)
                                {
                                    DataReaderConsulta.Close();
                                    DataReaderConsulta.Dispose();
                                }

                                CommandConsulta.Dispose();
                            }
                        }

                        // If _atualizaDadosCliente is false, the stored record and the contacts
                        // are left untouched, and the method still returns true.
                        if (_atualizaDadosCliente)
                        {
                            SqlCommand sqlCommand = new SqlCommand();
                            try
                            {
                                sqlCommand.Connection = conn;
                                sqlCommand.Transaction = transacao;

                                // The UPDATE starts with cli_fantasia and grows one ", column =
                                // value" piece at a time. Each @name appended must get its
                                // parameter added in the same branch. @cliente is registered here
                                // because the WHERE clause is only appended at the end.
                                sqlCommand.CommandText = @"update clientes set cli_fantasia = @fantasia";
                                sqlCommand.Parameters.Add(new SqlParameter("@fantasia", _fantasia));
                                sqlCommand.Parameters.Add(new SqlParameter("@cliente", seq_cliente));

                                // Individuals update the residential (cli_res_*) address and their
                                // personal data. Companies update only the commercial (cli_com_*)
                                // address.
                                if (dsDataset.Tables["dtClientes"].Rows[0]["tipopessoa"].ToString().Equals("F"))
                                {
                                    // The address block is rewritten only when endereco or cep is
                                    // present. Inside the block, every missing part is set to null
                                    // on purpose, so a partial address clears the stored parts
                                    // instead of keeping them.
                                    if (dsDataset.Tables["dtClientes"].Rows[0]["endereco"] != DBNull.Value || dsDataset.Tables["dtClientes"].Rows[0]["cep"] != DBNull.Value)
                                    {
                                        if (dsDataset.Tables["dtClientes"].Rows[0]["endereco"] != DBNull.Value)
                                        {
                                            sqlCommand.CommandText += @", cli_res_endereco = @endereco";
                                            sqlCommand.Parameters.Add(new SqlParameter("@endereco", dsDataset.Tables["dtClientes"].Rows[0]["endereco"]));
                                        }
                                        else
                                        {
                                            sqlCommand.CommandText += @", cli_res_endereco = null";
                                        }

                                        if (dsDataset.Tables["dtClientes"].Rows[0]["bairro"] != DBNull.Value)
                                        {
                                            sqlCommand.CommandText += @", cli_res_bairro = @bairro";
                                            sqlCommand.Parameters.Add(new SqlParameter("@bairro", dsDataset.Tables["dtClientes"].Rows[0]["bairro"]));
                                        }
                                        else
                                        {
                                            sqlCommand.CommandText += @", cli_res_bairro = null";
                                        }

                                        if (dsDataset.Tables["dtClientes"].Rows[0]["cidade"] != DBNull.Value)
                                        {
                                            sqlCommand.CommandText += @", cli_res_cidade = @cidade";
                                            sqlCommand.Parameters.Add(new SqlParameter("@cidade", dsDataset.Tables["dtClientes"].Rows[0]["cidade"]));
                                        }
                                        else
                                        {
                                            sqlCommand.CommandText += @", cli_res_cidade = null";
                                        }

                                        // CEP normalization: a 7-character value gets a leading
                                        // zero, then an 8-character value gets a hyphen after the
                                        // fifth character. For example, 1234567 becomes 01234567
                                        // and then 01234-567. The result is written back into
                                        // dtClientes, and values of any other length pass
                                        // unchanged.
                                        if (dsDataset.Tables["dtClientes"].Rows[0]["cep"].ToString().Length == 7)
                                        {
                                            dsDataset.Tables["dtClientes"].Rows[0]["cep"] = "0" + dsDataset.Tables["dtClientes"].Rows[0]["cep"];
                                        }

                                        if (dsDataset.Tables["dtClientes"].Rows[0]["cep"].ToString().Length == 8)
                                        {
                                            dsDataset.Tables["dtClientes"].Rows[0]["cep"] = dsDataset.Tables["dtClientes"].Rows[0]["cep"].ToString().Substring(0, 5) + "-" + dsDataset.Tables["dtClientes"].Rows[0]["cep"].ToString().Substring(5, 3);
                                        }

                                        // This check runs after normalization. A DBNull cep has
                                        // empty ToString text, so the length rules above leave it
                                        // as DBNull and it becomes null here.
                                        if (dsDataset.Tables["dtClientes"].Rows[0]["cep"] != DBNull.Value)
                                        {
                                            sqlCommand.CommandText += @", cli_res_cep = @cep";
                                            sqlCommand.Parameters.Add(new SqlParameter("@cep", dsDataset.Tables["dtClientes"].Rows[0]["cep"]));
                                        }
                                        else
                                        {
                                            sqlCommand.CommandText += @", cli_res_cep = null";
                                        }

                                        if (dsDataset.Tables["dtClientes"].Rows[0]["uf"] != DBNull.Value)
                                        {
                                            sqlCommand.CommandText += @", cli_res_uf = @uf";
                                            sqlCommand.Parameters.Add(new SqlParameter("@uf", dsDataset.Tables["dtClientes"].Rows[0]["uf"]));
                                        }
                                        else
                                        {
                                            sqlCommand.CommandText += @", cli_res_uf = null";
                                        }
                                    }

                                    // Personal fields below are only set when present. Unlike the
                                    // residential address, a missing value keeps whatever is
                                    // already stored.
                                    if (dsDataset.Tables["dtClientes"].Rows[0]["sexo"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_fis_sexo = @sexo";
                                        sqlCommand.Parameters.Add(new SqlParameter("@sexo", dsDataset.Tables["dtClientes"].Rows[0]["sexo"]));
                                    }

                                    if (dsDataset.Tables["dtClientes"].Rows[0]["estadocivil"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_fis_estado_civil = @estadocivil";
                                        sqlCommand.Parameters.Add(new SqlParameter("@estadocivil", dsDataset.Tables["dtClientes"].Rows[0]["estadocivil"]));
                                    }

                                    if (dsDataset.Tables["dtClientes"].Rows[0]["dtnascimento"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_dt_nascimento = @dtnascimento";
                                        // Dates are parsed from the text form of the dataset value
                                        // with DateTime.Parse under the current culture. Text that
                                        // does not parse throws and aborts the whole import.
                                        sqlCommand.Parameters.Add(new SqlParameter("@dtnascimento", DateTime.Parse(dsDataset.Tables["dtClientes"].Rows[0]["dtnascimento"].ToString())));
                                    }

                                    if (dsDataset.Tables["dtClientes"].Rows[0]["rg_num"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_fis_rg_num = @rgnum";
                                        sqlCommand.Parameters.Add(new SqlParameter("@rgnum", dsDataset.Tables["dtClientes"].Rows[0]["rg_num"]));
                                    }

                                    if (dsDataset.Tables["dtClientes"].Rows[0]["rg_dt_expedicao"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_fis_rg_dt_emissao = @rgdtemissao";
                                        sqlCommand.Parameters.Add(new SqlParameter("@rgdtemissao", DateTime.Parse(dsDataset.Tables["dtClientes"].Rows[0]["rg_dt_expedicao"].ToString())));
                                    }


                                    // Issuer validation runs in steps, each tested with
                                    // existeOrgao. The raw text is tried first. If it is longer
                                    // than two characters, its last two characters are dropped.
                                    // Then one trailing separator (- / . _ \ * +) is dropped. For
                                    // example, "ABC-XY" fails, then "ABC-" fails, then "ABC" is
                                    // tried. The first text that passes is stored. If none passes,
                                    // OrgaoOriginal gets a message and the column is skipped.
                                    Orgao = dsDataset.Tables["dtClientes"].Rows[0]["rg_orgao_expedidor"].ToString();
                                    string OrgaoOriginal = "";

                                    if (!existeOrgao(Orgao))
                                    {
                                        // Caso não tenha órgão válido, reduzir do final as duas letras que identificam o estado para verificação de orgão.
                                        if (Orgao.Length <= 2)
                                        {
                                            // An issuer of two characters or fewer cannot lose a
                                            // suffix, so failing the first test ends validation
                                            // here.
                                            OrgaoOriginal = "Órgão Emissor não encontrado: " + Orgao;
                                        }
                                        else
                                        {
                                            // The state suffix is read from the class field
                                            // rg_orgao_expedidor, while the trimming below works
                                            // on the local Orgao.
                                            _estado = rg_orgao_expedidor.Substring(rg_orgao_expedidor.Length - 2, 2);
                                            // Reduzir estado do órgão.
                                            Orgao = Orgao.Remove(Orgao.Length - 2, 2);
                                            // Caso ainda assim não seja um orgão válido.
                                            if (!existeOrgao(Orgao))
                                            {
                                                // Verificar se órgão emissor termina com separador.
                                                if (Orgao[Orgao.Length - 1] == '-' || Orgao[Orgao.Length - 1] == '/' || Orgao[Orgao.Length - 1] == '.' || Orgao[Orgao.Length - 1] == '_' || Orgao[Orgao.Length - 1] == '\\' || Orgao[Orgao.Length - 1] == '*' || Orgao[Orgao.Length - 1] == '+')
                                                {
                                                    // Caso verdadeiro, reduzir separador.
                                                    Orgao = Orgao.Remove(Orgao.Length - 1, 1);
                                                    if (!existeOrgao(Orgao))
                                                    {
                                                        // The message serves only as a non-empty flag. This
                                                        // method neither logs nor shows it.
                                                        OrgaoOriginal = "Órgao Emissor não encontrado: " + cTelveTro.QuotedStr(dsDataset.Tables["dtClientes"].Rows[0]["rg_orgao_expedidor"].ToString()) + " ou " + cTelveTro.QuotedStr(Orgao);
                                                    }
                                                }
                                                else
                                                {
                                                    OrgaoOriginal = "Órgao Emissor não encontrado: " + cTelveTro.QuotedStr(dsDataset.Tables["dtClientes"].Rows[0]["rg_orgao_expedidor"].ToString()) + " ou " + cTelveTro.QuotedStr(Orgao);
                                                }
                                            }
                                        }
                                    }

                                    // An empty OrgaoOriginal means one of the tests passed, so the
                                    // trimmed Orgao is written.
                                    if (OrgaoOriginal.Equals(""))
                                    {
                                        sqlCommand.CommandText += @", cli_fis_rg_emissor = @rgemissor";
                                        sqlCommand.Parameters.Add(new SqlParameter("@rgemissor", Orgao));
                                    }

                                    // On the update path the RG state comes straight from the
                                    // dataset's rg_uf field, not from the suffix trimmed off the
                                    // issuer.
                                    if (dsDataset.Tables["dtClientes"].Rows[0]["rg_uf"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_fis_rg_uf = @rguf";
                                        sqlCommand.Parameters.Add(new SqlParameter("@rguf", dsDataset.Tables["dtClientes"].Rows[0]["rg_uf"]));
                                    }

                                    // Driver licence number, dates, registration and category
                                    // follow the same rule: each is written only when present.
                                    if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_num_habilit"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_fis_num_habilit = @numhabilit";
                                        sqlCommand.Parameters.Add(new SqlParameter("@numhabilit", dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_num_habilit"]));
                                    }

                                    if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_dt_prim_habilit"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_fis_dt_prim_habilit = @dtprimhabilit";
                                        sqlCommand.Parameters.Add(new SqlParameter("@dtprimhabilit", DateTime.Parse(dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_dt_prim_habilit"].ToString())));
                                    }

                                    if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_validade_habilit"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_fis_validade_habilit = @validadehabilit";
                                        sqlCommand.Parameters.Add(new SqlParameter("@validadehabilit", DateTime.Parse(dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_validade_habilit"].ToString())));
                                    }

                                    if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_num_registro"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_fis_num_registro = @numregistrohabilit";
                                        sqlCommand.Parameters.Add(new SqlParameter("@numregistrohabilit", dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_num_registro"]));
                                    }

                                    if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_categoria_habilit"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_fis_categoria_habilit = @categoria";
                                        sqlCommand.Parameters.Add(new SqlParameter("@categoria", dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_categoria_habilit"]));
                                    }

                                }
                                else
                                {
                                    // Company fields are set only when present, so absent ones
                                    // keep the stored values. Unlike individuals, the CEP here is
                                    // sent as it came, with no padding or hyphen.
                                    if (dsDataset.Tables["dtClientes"].Rows[0]["endereco"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_com_endereco = @endereco";
                                        sqlCommand.Parameters.Add(new SqlParameter("@endereco", dsDataset.Tables["dtClientes"].Rows[0]["endereco"]));
                                    }

                                    if (dsDataset.Tables["dtClientes"].Rows[0]["bairro"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_com_bairro = @bairro";
                                        sqlCommand.Parameters.Add(new SqlParameter("@bairro", dsDataset.Tables["dtClientes"].Rows[0]["bairro"]));
                                    }

                                    if (dsDataset.Tables["dtClientes"].Rows[0]["cidade"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_com_cidade = @cidade";
                                        sqlCommand.Parameters.Add(new SqlParameter("@cidade", dsDataset.Tables["dtClientes"].Rows[0]["cidade"]));
                                    }

                                    if (dsDataset.Tables["dtClientes"].Rows[0]["cep"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_com_cep = @cep";
                                        sqlCommand.Parameters.Add(new SqlParameter("@cep", dsDataset.Tables["dtClientes"].Rows[0]["cep"]));
                                    }

                                    if (dsDataset.Tables["dtClientes"].Rows[0]["uf"] != DBNull.Value)
                                    {
                                        sqlCommand.CommandText += @", cli_com_uf = @uf";
                                        sqlCommand.Parameters.Add(new SqlParameter("@uf", dsDataset.Tables["dtClientes"].Rows[0]["uf"]));
                                    }
                                }

                                // @cliente was added when the command was created, so the filter
                                // always has its value whichever optional pieces were appended.
                                sqlCommand.CommandText += @" WHERE cliente = @cliente";

                                // The number of affected rows is not checked.
                                sqlCommand.ExecuteNonQuery();
                            } finally
                            {
                                sqlCommand.Dispose();
                            }

                            // Telefones
                            for (int i = 0; i < dsDataset.Tables["dtCliContatos"].Rows.Count; i++)
                            {
                                // Each row of dtCliContatos is passed by index to
                                // Insere_Contato_Cliente_BD with true as the second argument. A
                                // failure on any row stops the loop and propagates through both
                                // catches.
                                Insere_Contato_Cliente_BD(i, true);
                            }
                        }
                    // Returning here skips the new-client code and the trailing Dispose below.
                    retorno = true;
                    return retorno;
                    } catch 
                    {
                        // Any exception while loading producers, updating the record or writing
                        // contacts is passed on to the outer catch, which logs and rethrows it.
                        throw;
                    }


                }
                else
                {
                    // The new-client path runs the same CEP normalization first, so both the
                    // individual and the company INSERT store the formatted value.
                    if (dsDataset.Tables["dtClientes"].Rows[0]["cep"].ToString().Length == 7)
                    {
                        dsDataset.Tables["dtClientes"].Rows[0]["cep"] = "0" + dsDataset.Tables["dtClientes"].Rows[0]["cep"];
                    }

                    if (dsDataset.Tables["dtClientes"].Rows[0]["cep"].ToString().Length == 8)
                    {
                        dsDataset.Tables["dtClientes"].Rows[0]["cep"] = dsDataset.Tables["dtClientes"].Rows[0]["cep"].ToString().Substring(0, 5) + "-" + dsDataset.Tables["dtClientes"].Rows[0]["cep"].ToString().Substring(5, 3);
                    }

                    // Buscar próximo código de cliente.
                    Meldarel.Lib.CSequencias Seq = new Meldarel.Lib.CSequencias(conn, (SqlTransaction)null, "sequencias");
                    // The next client number comes from the sequence helper over the sequencias
                    // table. The helper is constructed with a null transaction, not with
                    // transacao.
                    seq_cliente = Seq.getProximoInt(Meldarel.Lib.Constantes.CWB.seqCLI);
                    // The number's text is passed to Checa_Cadastra_Homonimo against cli_codigo,
                    // with a 10-character limit. Its result becomes cli_codigo, while seq_cliente
                    // stays the row key. An empty result aborts the import.
                    string _codigo = cTelveTro.Checa_Cadastra_Homonimo("select cliente from clientes where cli_codigo = ", seq_cliente.ToString(), 10, ".", conn, transacao);
                    if (_codigo.Equals(""))
                    {
                        throw new Exception("Já existem 36 Códigos de Cliente de " + seq_cliente + ".");
                    }

                    // As in the lookup, only "F" inserts an individual. Every other tipopessoa
                    // inserts a company.
                    if (dsDataset.Tables["dtClientes"].Rows[0]["tipopessoa"].ToString().Equals("F"))
                    {
                        using (cmdInsereCampos = new SqlCommand())
                        {
                            cmdInsereCampos.Connection = conn;
                            cmdInsereCampos.Transaction = transacao;
                            // The column list and the VALUES list are built in two passes that
                            // must stay in step. Each optional column added in the first pass
                            // needs its @parameter added in the second pass, under the same
                            // condition and at the same relative position.
                            cmdInsereCampos.CommandText = "INSERT INTO clientes (cliente, cli_codigo, cli_nome, cli_enviar_sms, clfcli_seq, ";

                            // UF validity is decided once into temUF so that both passes agree on
                            // whether cli_res_uf is included.
                            bool temUF = Existe_UF(dsDataset.Tables["dtClientes"].Rows[0]["uf"].ToString());

                            if (temUF)
                                cmdInsereCampos.CommandText += "cli_res_uf, ";

                            cmdInsereCampos.CommandText += "cli_tipo, cli_fantasia, grupo_cliente,  corretor, cli_status, cli_tipo_ender_mala_direta, cli_fis_cpf, cli_fis_sexo, cli_fis_estado_civil, cli_res_endereco, cli_res_bairro, cli_res_cidade, cli_res_cep, ";

                            // The birth date is included only when it is neither DBNull nor empty
                            // text. It also feeds cli_diames_aniv, so both columns are added
                            // together.
                            if (dsDataset.Tables["dtClientes"].Rows[0]["dtnascimento"] != DBNull.Value && !String.IsNullOrEmpty(dsDataset.Tables["dtClientes"].Rows[0]["dtnascimento"].ToString()))
                            {
                                cmdInsereCampos.CommandText += "cli_dt_nascimento, cli_diames_aniv, ";
                            }

                            // rg_num is tested by its text, so both DBNull and an empty string
                            // leave the column out.
                            if (!String.IsNullOrEmpty(dsDataset.Tables["dtClientes"].Rows[0]["rg_num"].ToString()))
                            {
                                cmdInsereCampos.CommandText += "cli_fis_rg_num, ";
                            }

                            // The same stepwise issuer validation as on the update path, with its
                            // own flag OrgaoOriginal2.
                            Orgao = dsDataset.Tables["dtClientes"].Rows[0]["rg_orgao_expedidor"].ToString();
                            string OrgaoOriginal2 = "";

                            if (!existeOrgao(Orgao))
                            {
                                // Caso não tenha órgão válido, reduzir do final as duas letras que identificam o estado para verificação de orgão.
                                if (Orgao.Length <= 2)
                                {
                                    OrgaoOriginal2 = "Órgão Emissor não encontrado: " + Orgao;
                                }
                                else
                                { 
                                    // As in the update path, the suffix comes from the class field
                                    // rg_orgao_expedidor. It is kept in _estado for the
                                    // cli_fis_rg_uf column.
                                    _estado = rg_orgao_expedidor.Substring(rg_orgao_expedidor.Length - 2, 2);
                                    // Reduzir estado do órgão.
                                    Orgao = Orgao.Remove(Orgao.Length - 2, 2);
                                    // Caso ainda assim não seja um orgão válido.
                                    if (!existeOrgao(Orgao))
                                    {
                                        // Verificar se órgão emissor termina com separador.
                                        if (Orgao[Orgao.Length - 1] == '-' || Orgao[Orgao.Length - 1] == '/' || Orgao[Orgao.Length - 1] == '.' || Orgao[Orgao.Length - 1] == '_' || Orgao[Orgao.Length - 1] == '\\' || Orgao[Orgao.Length - 1] == '*' || Orgao[Orgao.Length - 1] == '+')
                                        {
                                            // Caso verdadeiro, reduzir separador.
                                            Orgao = Orgao.Remove(Orgao.Length - 1, 1);
                                            if (!existeOrgao(Orgao))
                                            {
                                                OrgaoOriginal2 = "Órgao Emissor não encontrado: " + cTelveTro.QuotedStr(dsDataset.Tables["dtClientes"].Rows[0]["rg_orgao_expedidor"].ToString()) + " ou " + cTelveTro.QuotedStr(Orgao);
                                            }
                                        }
                                        else
                                        {
                                            OrgaoOriginal2 = "Órgao Emissor não encontrado: " + cTelveTro.QuotedStr(dsDataset.Tables["dtClientes"].Rows[0]["rg_orgao_expedidor"].ToString()) + " ou " + cTelveTro.QuotedStr(Orgao);
                                        }
                                    }
                                }
                            }
                            // An empty OrgaoOriginal2 means the issuer passed, and the matching
                            // parameter is added under the same test further down.
                            if (OrgaoOriginal2.Equals(""))
                            {
                                cmdInsereCampos.CommandText += "cli_fis_rg_emissor, ";
                            }

                            if (dsDataset.Tables["dtClientes"].Rows[0]["rg_dt_expedicao"] != DBNull.Value)
                            {
                                cmdInsereCampos.CommandText += "cli_fis_rg_dt_emissao, ";
                            }

                            // _estado is non-empty only when the issuer needed trimming, and the
                            // column is added only if Existe_UF accepts it. The dataset's rg_uf
                            // field is not used on this path.
                            if (!String.IsNullOrEmpty(_estado))
                            {
                                if (Existe_UF(_estado))
                                    cmdInsereCampos.CommandText += "cli_fis_rg_uf, ";
                            }

                            if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_num_habilit"] != DBNull.Value)
                            {
                                cmdInsereCampos.CommandText += "cli_fis_num_habilit, ";
                            }

                            if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_dt_prim_habilit"] != DBNull.Value)
                            {
                                cmdInsereCampos.CommandText += "cli_fis_dt_prim_habilit, ";
                            }

                            if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_validade_habilit"] != DBNull.Value)
                            {
                                cmdInsereCampos.CommandText += "cli_fis_validade_habilit, ";
                            }

                            if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_num_registro"] != DBNull.Value)
                            {
                                cmdInsereCampos.CommandText += "cli_fis_num_registro, ";
                            }

                            if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_categoria_habilit"] != DBNull.Value)
                            {
                                cmdInsereCampos.CommandText += "cli_fis_categoria_habilit, ";
                            }

                            // This fixed tail closes the column list and opens VALUES with the
                            // first five fixed parameters, matching the first five columns.
                            cmdInsereCampos.CommandText += "cli_litigio, cli_fis_conjuge_sexo, cli_usu_criacao, cli_dt_criacao, cli_usu_edicao, cli_dt_edicao, cli_nome_endereco_1, cli_nome_endereco_2, cli_nome_endereco_3, cli_chamado_por, cli_especial) VALUES (@cliente, @cli_codigo, @cli_nome, @cli_enviar_sms, @clfcli_seq, ";

                            if (temUF)
                            {
                                cmdInsereCampos.CommandText += "@cli_res_uf, ";
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_res_uf", dsDataset.Tables["dtClientes"].Rows[0]["uf"]));
                            }

                            cmdInsereCampos.CommandText += "@cli_tipo, @cli_fantasia, @grupo_cliente, @corretor, @cli_status, @cli_tipo_ender_mala_direta, @cli_fis_cpf, @cli_fis_sexo, @cli_fis_estado_civil, @cli_res_endereco, @cli_res_bairro, @cli_res_cidade, @cli_res_cep, ";

                            if (dsDataset.Tables["dtClientes"].Rows[0]["dtnascimento"] != DBNull.Value && !String.IsNullOrEmpty(dsDataset.Tables["dtClientes"].Rows[0]["dtnascimento"].ToString()))
                            {
                                cmdInsereCampos.CommandText += "@cli_dt_nascimento, @cli_diames_aniv, ";

                                string dataNascimento = dsDataset.Tables["dtClientes"].Rows[0]["dtnascimento"].ToString();

                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_dt_nascimento", DateTime.Parse(dataNascimento)));
                                // cli_diames_aniv slices the birth-date text at positions 3–4 and
                                // 0–1 and joins them with "/". For example, "25/12/1990" gives
                                // "12/25". The text must be at least five characters long, or
                                // Substring throws.
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_diames_aniv", ((dataNascimento.Substring(3, 2)) + "/" + (dataNascimento.Substring(0, 2)))));
                            }

                            if (!String.IsNullOrEmpty(dsDataset.Tables["dtClientes"].Rows[0]["rg_num"].ToString()))
                            {
                                cmdInsereCampos.CommandText += "@cli_fis_rg_num, ";
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_rg_num", dsDataset.Tables["dtClientes"].Rows[0]["rg_num"]));
                            }

                            if (OrgaoOriginal2.Equals(""))
                            {
                                cmdInsereCampos.CommandText += "@cli_fis_rg_emissor, ";
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_rg_emissor", Orgao));
                            }

                            if (dsDataset.Tables["dtClientes"].Rows[0]["rg_dt_expedicao"] != DBNull.Value)
                            {
                                DateTime wRg_Dt_Expedicao = new DateTime();
                                cmdInsereCampos.CommandText += "@cli_fis_rg_dt_emissao, ";
                                // The expedition date is cast straight to DateTime, so the column
                                // must hold DateTime values. A date outside the SQL Server
                                // datetime range is stored as NULL instead of making the insert
                                // fail.
                                if ((DateTime)dsDataset.Tables["dtClientes"].Rows[0]["rg_dt_expedicao"] > new DateTime(9999, 12, 31) || (DateTime)dsDataset.Tables["dtClientes"].Rows[0]["rg_dt_expedicao"] < new DateTime(1753, 1, 1))
                                {
                                    cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_rg_dt_emissao", DBNull.Value));
                                }
                                else
                                {
                                    wRg_Dt_Expedicao = DateTime.Parse(dsDataset.Tables["dtClientes"].Rows[0]["rg_dt_expedicao"].ToString());
                                    cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_rg_dt_emissao", wRg_Dt_Expedicao));
                                }
                            }

                            // Uses the same condition as the column pass, so the cli_fis_rg_uf
                            // value lines up with its column.
                            if (_estado != "")
                            {
                                if (Existe_UF(_estado))
                                {
                                    cmdInsereCampos.CommandText += "@cli_fis_rg_uf, ";
                                    cmdInsereCampos.Parameters.Add(new SqlParameter("cli_fis_rg_uf", _estado));
                                }
                            }

                            if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_num_habilit"] != DBNull.Value)
                            {
                                cmdInsereCampos.CommandText += "@cli_fis_num_habilit, ";
                                // Licence number, registration and category are sent as text
                                // through ToString. The two licence dates are parsed into
                                // DateTime.
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_num_habilit", dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_num_habilit"].ToString()));
                            }

                            if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_dt_prim_habilit"] != DBNull.Value)
                            {
                                cmdInsereCampos.CommandText += "@cli_fis_dt_prim_habilit, ";
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_dt_prim_habilit", DateTime.Parse(dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_dt_prim_habilit"].ToString())));
                            }

                            if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_validade_habilit"] != DBNull.Value)
                            {
                                cmdInsereCampos.CommandText += "@cli_fis_validade_habilit, ";
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_validade_habilit", DateTime.Parse(dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_validade_habilit"].ToString())));
                            }

                            if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_num_registro"] != DBNull.Value)
                            {
                                cmdInsereCampos.CommandText += "@cli_fis_num_registro, ";
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_num_registro", dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_num_registro"].ToString()));
                            }

                            if (dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_categoria_habilit"] != DBNull.Value)
                            {
                                cmdInsereCampos.CommandText += "@cli_fis_categoria_habilit, ";
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_categoria_habilit", dsDataset.Tables["dtClientes"].Rows[0]["cli_fis_categoria_habilit"].ToString()));
                            }

                            // The fixed closing values line up one-to-one with the fixed closing
                            // columns added in the first pass.
                            cmdInsereCampos.CommandText += "@cli_litigio, @cli_fis_conjuge_sexo, @cli_usu_criacao, @cli_dt_criacao, @cli_usu_edicao, @cli_dt_edicao, @cli_nome_endereco_1, @cli_nome_endereco_2, @cli_nome_endereco_3, @cli_chamado_por, @cli_especial) ";

                            // SqlClient matches parameters by name, so the order in which they are
                            // added does not need to follow the VALUES list.
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cliente", seq_cliente));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_codigo", _codigo));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_nome", dsDataset.Tables["dtClientes"].Rows[0]["nome"]));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_enviar_sms", "S"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@clfcli_seq", 1));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_tipo", "F"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fantasia", _fantasia));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@grupo_cliente", "000"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@corretor", corretor));
                            // cli_status comes from the class field and is upper-cased. If that
                            // field is null, ToUpper throws and the import aborts.
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_status", cli_status.ToUpper()));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_tipo_ender_mala_direta", "R"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_cpf", dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"]));
                            // Empty or whitespace-only sex is stored as "N". Empty marital status
                            // is likewise stored as "N".
                            if (dsDataset.Tables["dtClientes"].Rows[0]["sexo"].ToString().Trim().Equals(""))
                            {
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_sexo", "N"));
                            }
                            else
                            {
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_sexo", dsDataset.Tables["dtClientes"].Rows[0]["sexo"]));
                            }

                            if (dsDataset.Tables["dtClientes"].Rows[0]["estadocivil"].ToString() != "")
                            {
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_estado_civil", dsDataset.Tables["dtClientes"].Rows[0]["estadocivil"]));
                            }
                            else
                            {
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_estado_civil", "N"));
                            }
                            // The residential fields are passed as raw dataset values, so DBNull
                            // reaches the database as SQL NULL.
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_res_endereco", dsDataset.Tables["dtClientes"].Rows[0]["endereco"]));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_res_bairro", dsDataset.Tables["dtClientes"].Rows[0]["bairro"]));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_res_cidade", dsDataset.Tables["dtClientes"].Rows[0]["cidade"]));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_res_cep", dsDataset.Tables["dtClientes"].Rows[0]["cep"]));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_litigio", "N"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_conjuge_sexo", "N"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_usu_criacao", _usuario));
                            // Creation and edit dates are sent as yyyy-MM-dd text with no time
                            // part, and SQL Server converts them on insert.
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_dt_criacao", DateTime.Now.ToString("yyyy-MM-dd")));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_usu_edicao", _usuario));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_dt_edicao", DateTime.Now.ToString("yyyy-MM-dd")));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_nome_endereco_1", "Residencial"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_nome_endereco_2", "Comercial"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_nome_endereco_3", "Outros"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_chamado_por", dsDataset.Tables["dtClientes"].Rows[0]["nome"]));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_especial", "N"));
                            cmdInsereCampos.Transaction = transacao;
                            cmdInsereCampos.ExecuteNonQuery();
                            cmdInsereCampos.Dispose();

                            // An observation row is inserted only when the obs text is non-empty.
                            // The same command object is reused after clearing its parameters. Any
                            // error from this insert is ignored, so it does not abort the import.
                            if (dsDataset.Tables["dtClientes"].Rows[0]["obs"].ToString() != "")
                            {
                                cmdInsereCampos.CommandText = "INSERT INTO cliente_observacoes (cliente, cliobs_obs) VALUES (@cliente, @cliobs_obs)";
                                cmdInsereCampos.Parameters.Clear();
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cliente", seq_cliente));
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cliobs_obs", dsDataset.Tables["dtClientes"].Rows[0]["obs"]));
                                cmdInsereCampos.Transaction = transacao;
                                try
                                {
                                    cmdInsereCampos.ExecuteNonQuery();
                                }
                                catch
                                {
                                }
                            }
                        }
                    }
                    else
                    {
                        // The company insert has a fixed column list except for cli_com_uf.
                        // Personal fields are filled with "N".
                        using (cmdInsereCampos = new SqlCommand())
                        {
                            cmdInsereCampos.Connection = conn;
                            cmdInsereCampos.Transaction = transacao;

                            cmdInsereCampos.CommandText = "INSERT INTO clientes (cliente, cli_codigo, cli_nome, cli_enviar_sms, clfcli_seq, ";

                            bool temUF = Existe_UF(dsDataset.Tables["dtClientes"].Rows[0]["uf"].ToString());

                            if (temUF)
                                cmdInsereCampos.CommandText += "cli_com_uf, ";

                            cmdInsereCampos.CommandText += "cli_tipo, cli_fantasia, grupo_cliente, corretor, cli_status, cli_tipo_ender_mala_direta, cli_jur_cgc, cli_com_endereco, cli_com_bairro, cli_com_cidade, cli_com_cep, cli_fis_sexo, cli_fis_estado_civil, cli_litigio, cli_fis_conjuge_sexo, cli_usu_criacao, cli_dt_criacao, cli_usu_edicao, cli_dt_edicao, cli_nome_endereco_1, cli_nome_endereco_2, cli_nome_endereco_3, cli_chamado_por, cli_especial) VALUES (@cliente, @cli_codigo, @cli_nome, @cli_enviar_sms, @clfcli_seq, ";

                            if (temUF)
                            {
                                cmdInsereCampos.CommandText += "@cli_com_uf, ";
                                cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_com_uf", dsDataset.Tables["dtClientes"].Rows[0]["uf"]));
                            }

                            cmdInsereCampos.CommandText += "@cli_tipo, @cli_fantasia, @grupo_cliente, @corretor, @cli_status, @cli_tipo_ender_mala_direta, @cli_jur_cgc, @cli_com_endereco, @cli_com_bairro, @cli_com_cidade, @cli_com_cep, @cli_fis_sexo, @cli_fis_estado_civil, @cli_litigio, @cli_fis_conjuge_sexo, @cli_usu_criacao, @cli_dt_criacao, @cli_usu_edicao, @cli_dt_edicao, @cli_nome_endereco_1, @cli_nome_endereco_2, @cli_nome_endereco_3, @cli_chamado_por, @cli_especial) ";


                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cliente", seq_cliente));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_codigo", _codigo));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_nome", dsDataset.Tables["dtClientes"].Rows[0]["nome"].ToString()));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_enviar_sms", "S"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@clfcli_seq", 1));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_tipo", "J"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fantasia", _fantasia));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@grupo_cliente", "000"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@corretor", corretor));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_status", cli_status.ToUpper()));
                            // Companies use "C" for the mailing address type, where individuals
                            // use "R". This matches which address block each of them fills.
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_tipo_ender_mala_direta", "C"));
                            // The document and the address parts are sent as ToString text, so
                            // missing values become empty strings rather than NULL.
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_jur_cgc", dsDataset.Tables["dtClientes"].Rows[0]["cpf_cnpj"].ToString()));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_com_endereco", dsDataset.Tables["dtClientes"].Rows[0]["endereco"].ToString()));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_com_bairro", dsDataset.Tables["dtClientes"].Rows[0]["bairro"].ToString()));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_com_cidade", dsDataset.Tables["dtClientes"].Rows[0]["cidade"].ToString()));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_com_cep", dsDataset.Tables["dtClientes"].Rows[0]["cep"].ToString()));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_sexo", "N"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_estado_civil", "N"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_litigio", "N"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_fis_conjuge_sexo", "N"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_usu_criacao", _usuario));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_dt_criacao", DateTime.Now.ToString("yyyy-MM-dd")));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_usu_edicao", _usuario));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_dt_edicao", DateTime.Now.ToString("yyyy-MM-dd")));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_nome_endereco_1", "Residencial"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_nome_endereco_2", "Comercial"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_nome_endereco_3", "Outros"));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_chamado_por", dsDataset.Tables["dtClientes"].Rows[0]["nome"].ToString()));
                            cmdInsereCampos.Parameters.Add(new SqlParameter("@cli_especial", "N"));

                            // The using block disposes the command when it ends, whether or not
                            // the insert succeeds.
                            cmdInsereCampos.ExecuteNonQuery();
                        }
                    }
                }

                cmdInsereCampos.Dispose();

            }
            catch (Exception ex)
            {
                // The log text uses the class fields nome and cpf_cnpj, not the values in the
                // dataset row. The rethrown exception keeps only ex.Message, so the original stack
                // trace is not carried along.
                registrarErro(dsDataset, "Inclusão Cliente: " + nome + " (" + cpf_cnpj + "). ", ex.Message);
                throw new Exception("Inclusão Cliente BD - " + ex.Message);
            }

            // This return is reached only by the new-client path, because the existing-client path
            // returns earlier.
            return true;
        }
    }
}
