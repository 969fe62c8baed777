/*
 * Loads one insurer row from the seguradoras table by its SUSEP code and exposes its name, trade
 * name, proposal and policy import paths and numeric id as properties. The constructor stores the
 * connection string, optional transaction and code, then calls consultar, so a new object is
 * already filled. With a transaction, the query runs on that transaction and its connection.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data;

namespace ImportacaoEmissao
{
    public class Seguradora
    {
        /// <summary>
        /// Connection built from the connection string; consultar opens it and closes it again on
        /// every call.
        /// </summary>
        SqlConnection conn;
        SqlTransaction transacao;
        private string _Susep, _CaminhoImportacaoEmissao, _CaminhoImportacaoProposta, _nome, _fantasia;
        private int _seguradora;

        public Seguradora(string connectionString, string susep, SqlTransaction transacao = null)
        {
            conn = new SqlConnection(connectionString);
            this.transacao = transacao;
            _Susep = susep;
            // Later calls to consultar reload the properties using the current Susep value.
            consultar();
        }

        public void consultar()
        {
            conn.Open();
            try
            {
                // Cria e prepara o comando ...
                SqlCommand cmd = new SqlCommand("select seguradora, seg_fantasia, seg_nome, seg_caminho_proposta, seg_caminho_apolice from seguradoras where seg_codigo = @susep", conn);

                if (transacao != null)
                {
                    // SqlCommand requires the command's connection to match the transaction's
                    // connection, so the command is moved onto it.
                    cmd.Connection = transacao.Connection;
                    cmd.Transaction = transacao;
                }

                cmd.Parameters.AddWithValue("@susep", _Susep);

                //Abre o datareader... 
                SqlDataReader dr = cmd.ExecuteReader();

                // With no matching row, the properties keep their previous values, which are null
                // strings and 0 on first load; with several rows, only the first is read.
                if (dr.HasRows)
                {
                    dr.Read();
                    Nome = dr["seg_nome"].ToString();
                    CaminhoImportacaoEmissao = dr["seg_caminho_apolice"].ToString();
                    CaminhoImportacaoProposta = dr["seg_caminho_proposta"].ToString();
                    Fantasia = dr["seg_fantasia"].ToString();
                    // Assigned last: if the column holds DBNull, the empty string fails to
                    // convert and the error reaches the caller.
                    seguradora = Convert.ToInt32(dr["seguradora"].ToString());
                }

                dr.Close();
                dr.Dispose();
            }
            catch
            {
                throw;
            }
            finally
            {
                // Runs on success and on failure alike, since the catch only rethrows.
                conn.Close();
            }
        }

        /// <summary>
        /// Setting this does not reload the other properties; call consultar afterwards.
        /// </summary>
        public string Susep
        {
            get { return _Susep; }
            set { _Susep = value; }
        }

        public string Fantasia
        {
            get { return _fantasia; }
            set { _fantasia = value; }
        }



        public string Nome
        {
            get { return _nome; }
            set { _nome = value; }
        }

        public string CaminhoImportacaoEmissao
        {
            get { return _CaminhoImportacaoEmissao; }
            set { _CaminhoImportacaoEmissao = value; }
        }

        public string CaminhoImportacaoProposta
        {
            get { return _CaminhoImportacaoProposta; }
            set { _CaminhoImportacaoProposta = value; }
        }
        public int seguradora
        {
            get { return _seguradora; }
            set { _seguradora = value; }
        }
    }
}
