public partial class ImportacaoPropostaAlvavik
{
    public new ImportacaoPropostas Master
    {
        get { return (ImportacaoPropostas)base.Master; }
    }
}
