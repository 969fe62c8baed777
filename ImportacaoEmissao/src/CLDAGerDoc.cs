namespace ImportacaoEmissao
{
    public enum SGBD { Sqlserver };

    /// <summary>
    /// Describes where attached documents go: the sequence that numbers them, the prefix of their
    /// file name, and the extensions that may not be attached.
    /// </summary>
    public class CLDAGerDoc
    {
        public string NomeSequencia;
        public string Prefixo;
        public SGBD SGBD;
        public string TabelaSequencia;
        public string[] ExtensaoDoc = { "DOC", "XLS", "PPS" };
    }
}
