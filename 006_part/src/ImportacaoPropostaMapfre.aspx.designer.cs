public partial class ImportacaoPropostaMapfre
{
    public new ImportacaoPropostas Master
    {
        get { return (ImportacaoPropostas)base.Master; }
    }
}
