/*
 * Rewrites the stored CPF or CNPJ of clients with proposals imported from the Azul insurer into a
 * fixed punctuated form. It first reads each such client into a dictionary, then, on the same open
 * connection, normalizes each document. It issues one update per client whose stored text differs.
 * Any exception stops the run, stores a message in Erro and returns false, and updates already
 * executed stay applied.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

namespace AzulSeguros
{
    /// <summary>
    /// Corrige o CPF/CNPJ dos clientes das propostas importadas da Azul para a forma que a importação de propostas grava:
    /// CPF 999999999-99 e CNPJ 999999999/9999-99, completados com zeros à esquerda. Documento com dígito inválido fica como está.
    /// </summary>
    public class ConsertoCpfCnpjImportacaoPropostaAzul
    {
        private string _connectionString;

        public string Erro { get; set; }

        public ConsertoCpfCnpjImportacaoPropostaAzul(string connectionString)
        {
            _connectionString = connectionString;
        }

        public bool consertarCPFeCNPJ()
        {
            try
            {
                using (SqlConnection conn = new SqlConnection(_connectionString))
                {
                    conn.Open();
                    // Keyed by client id, so a client with several imported proposals is handled
                    // once. The reader is closed before the updates run on the same connection,
                    // which cannot run another command while a reader is open.
                    Dictionary<string, string[]> clientes = new Dictionary<string, string[]>();
                    using (SqlCommand cmd = new SqlCommand("select distinct c.cliente, c.cli_tipo, c.cli_fis_cpf, c.cli_jur_cgc from clientes c join apolices_elem a on a.cliente = c.cliente " +
                                                           "join seguradoras s on s.seguradora = a.seguradora where s.seg_codigo = @seg_codigo and a.apoe_import_proposta = 'S'", conn))
                    {
                        cmd.Parameters.AddWithValue("@seg_codigo", CWB.imp_SEG_COD_SUSEP_AZUL);
                        using (SqlDataReader dr = cmd.ExecuteReader())
                        {
                            while (dr.Read())
                            {
                                clientes[dr["cliente"].ToString()] = new string[] { dr["cli_tipo"].ToString(), dr["cli_fis_cpf"].ToString(), dr["cli_jur_cgc"].ToString() };
                            }
                        }
                    }

                    foreach (KeyValuePair<string, string[]> cliente in clientes)
                    {
                        bool fisica = cliente.Value[0].Equals(CWB.PESSOA_FISICA);
                        string atual = fisica ? cliente.Value[1] : cliente.Value[2];
                        // Keeps only the digits and pads them with zeros on the left. For example,
                        // CPF digits 12345678909 become 123456789-09 once valid. CNPJ digits
                        // 11222333000181 pad to 15 as 011222333000181, validation sees them
                        // without the first character, and they become 011222333/0001-81.
                        string numero = cTelveTro.SomenteNumeros(atual).PadLeft(fisica ? 11 : 15, '0');
                        string correto;

                        if (fisica && cTelveTro.validarCPF(numero))
                            correto = numero.Substring(0, 9) + "-" + numero.Substring(9, 2);
                        else if (!fisica && cTelveTro.validarCNPJ(numero.Substring(1)))
                            correto = numero.Substring(0, 9) + "/" + numero.Substring(9, 4) + "-" + numero.Substring(13, 2);
                        else
                            continue;

                        // A document already in the target form gets no update, so running the
                        // correction again changes nothing.
                        if (correto == atual)
                            continue;

                        // The column name comes only from the person type. The client key is
                        // converted to int, so a non-numeric key throws and ends the run through
                        // the catch.
                        using (SqlCommand cmd = new SqlCommand("update clientes set " + (fisica ? "cli_fis_cpf" : "cli_jur_cgc") + " = @documento where cliente = @cliente", conn))
                        {
                            cmd.Parameters.AddWithValue("@documento", correto);
                            cmd.Parameters.AddWithValue("@cliente", Convert.ToInt32(cliente.Key));
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Erro = "Não foi possível corrigir o CPF/CNPJ dos clientes. Erro: " + ex.Message;
                return false;
            }
        }
    }
}
