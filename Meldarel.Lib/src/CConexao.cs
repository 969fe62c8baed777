using Meldarel.Lib;
using Meldarel.Lib.Constantes;
namespace Meldarel.Lib
{
    /// <summary>
    /// Summary description for Conexao.
    /// </summary>
    public class CConexao
    {
        private string _servidor;

        private int _porta;

        private string _login;

        private string _senha;

        private string _dbFileName;

        /// <summary>
        /// Holds the last value built by ConnectionString.
        /// </summary>
        private string _connectionString;

        private bool _ehNuvemMELDAREL;

        public CConexao(){}

        /// <summary>
        /// Construtor da classe CConexao.
        /// </summary>
        public CConexao(string servidor, int porta, string login, string senha)
        {
            // DbFileName is not set here. ConnectionString uses it, so assign it before reading
            // ConnectionString.
            this._servidor = servidor;
            this._porta = porta;
            this._login = login;
            this._senha = senha;
        }

        /// <summary>
        /// Servidor do banco de dados.
        /// </summary>
        public string Servidor
        {
            get { return _servidor; }
            set { _servidor = value; }
        }
        /// <summary>
        /// Porta de acesso para conexão.
        /// </summary>
        public int Porta
        {
            get { return _porta; }
            set { _porta = value; }
        }
        /// <summary>
        /// Login de acesso ao banco de dados.
        /// </summary>
        public string Login
        {
            get { return _login; }
            set { _login = value; }
        }
        /// <summary>
        /// Senha de acesso ao DMBS.
        /// </summary>
        public string Senha
        {
            get { return _senha; }
            set { _senha = value; }
        }
        /// <summary>
        /// Nome físico do banco de dados no DMBS.
        /// </summary>
        public string DbFileName
        {
            get { return _dbFileName; }
            set { _dbFileName = value; }
        }

        public string ConnectionString
        {
            get 
            {
                // The string is rebuilt on every read from the current server, database name,
                // login and password, so property changes apply on the next read. The port is not
                // passed in.
                _connectionString = cTelveTro.montarConnectionString(_servidor, _dbFileName,  _login, _senha);
                return _connectionString; 
            }
        }

        /// <summary>
        /// This is only stored. Nothing in this class reads it.
        /// </summary>
        public bool EhNuvemMELDAREL { get => _ehNuvemMELDAREL; set => _ehNuvemMELDAREL = value; }
    }
}
