public partial class ImportacaoPropostaLiberty
{
    public new ImportacaoPropostas Master
    {
        get { return (ImportacaoPropostas)base.Master; }
    }
}
