public partial class ImportacaoPropostaTokio
{
    public new ImportacaoPropostas Master
    {
        get { return (ImportacaoPropostas)base.Master; }
    }
}
