using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using Meldarel.Lib.Constantes;

namespace Meldarel.Lib.Logo
{
    /// <summary>
    /// The brokerage logos: the folder where they are kept (the Logo folder of the images of the
    /// WINBONUS folder, see cTelveTro.getCaminhoImagens) and the report logo (controles.logo)
    /// put into a report DataSet.
    /// </summary>
    public class CLogo
    {
        private string _connectionString;
        private string _caminhoAplicacaoWB;
        private string _applicationType;

        public CLogo(string connectionString, string caminhoAplicacaoWB, string applicationType)
        {
            _connectionString = connectionString;
            _caminhoAplicacaoWB = caminhoAplicacaoWB;
            _applicationType = applicationType;
        }

        /// <summary>
        /// Folder of the logos, ending in a separator; criarPasta creates it when missing.
        /// </summary>
        public string getCaminhoLogos(bool criarPasta)
        {
            string caminho = cTelveTro.getCaminhoImagens(_connectionString, _caminhoAplicacaoWB) + CWB.vPATH_LOGOS;
            if (criarPasta && !Directory.Exists(caminho))
                Directory.CreateDirectory(caminho);
            return caminho;
        }

        /// <summary>
        /// Puts the report logo, as the bytes of its image file, in the one row of the table
        /// "Logos" (column "logo"), which is added to the DataSet when it has none. With no logo
        /// set, or no file, the column is left empty.
        /// </summary>
        public void carregaLogosNoRelatorio(DataSet ds)
        {
            DataTable tabela = ds.Tables.Contains("Logos") ? ds.Tables["Logos"] : ds.Tables.Add("Logos");
            if (!tabela.Columns.Contains("logo"))
                tabela.Columns.Add("logo", typeof(byte[]));

            string nomeLogo = "";
            using (SqlConnection conn = new SqlConnection(_connectionString))
            using (SqlCommand cmd = new SqlCommand("select logo from controles", conn))
            {
                conn.Open();
                object valor = cmd.ExecuteScalar();
                if (valor != null && valor != DBNull.Value)
                    nomeLogo = valor.ToString().Trim();
            }

            tabela.Rows.Clear();
            DataRow linha = tabela.NewRow();
            if (nomeLogo != "" && File.Exists(getCaminhoLogos(false) + nomeLogo))
                linha["logo"] = File.ReadAllBytes(getCaminhoLogos(false) + nomeLogo);
            tabela.Rows.Add(linha);
        }
    }
}
