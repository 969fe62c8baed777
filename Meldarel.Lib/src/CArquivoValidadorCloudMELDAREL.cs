/*
 * Holds the settings for a cloud connection check: the broker's login, the broker's encrypted
 * password, the SQL Server login, server and port, and a flag marking the cloud case. All values
 * are kept exactly as given and exposed through read/write properties, with no validation or
 * derived state.
 */
using System.Windows;
using System.Data.SqlClient;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

namespace Meldarel.Lib
{
    public class  CArquivoValidadorCloudMELDAREL
    {
        private string login_corretora;
        private string senha_corretora_criptografada;
        private string login_mssql;
        private string servidor_mssql;
        private int porta_mssql;        
        private bool ehCloudMELDAREL;        

        /// <summary>
        /// All fields keep their defaults here (null strings, port 0, flag false), so every value
        /// must be assigned through the properties before use.
        /// </summary>
        public CArquivoValidadorCloudMELDAREL() { }

        /// <summary>
        /// EhCloudMELDAREL is not set here. It stays false until it is assigned through its
        /// property.
        /// </summary>
        public CArquivoValidadorCloudMELDAREL(string login_corretora, string senha_corretora_criptografada, string login_mssql, string servidor_mssql, int porta_mssql)
        {
            this.login_corretora = login_corretora;
            this.senha_corretora_criptografada = senha_corretora_criptografada;
            this.login_mssql = login_mssql;
            this.servidor_mssql = servidor_mssql;
            this.porta_mssql = porta_mssql;
        }

        public int Porta_Mssql { get => porta_mssql; set => porta_mssql = value; }
        public string Servidor_Mssql { get => servidor_mssql; set => servidor_mssql = value; }
        public string Login_Mssql { get => login_mssql; set => login_mssql = value; }
        /// <summary>
        /// The value is stored as passed, and no encryption or decryption happens in this class.
        /// </summary>
        public string Senha_Corretora_Criptografada { get => senha_corretora_criptografada; set => senha_corretora_criptografada = value; }
        public string Login_Corretora { get => login_corretora; set => login_corretora = value; }
        public bool EhCloudMELDAREL { get => ehCloudMELDAREL; set => ehCloudMELDAREL = value; }
    }
}
