public partial class ImportacaoPropostaAllianz
{
    public new ImportacaoPropostas Master
    {
        get { return (ImportacaoPropostas)base.Master; }
    }
}
