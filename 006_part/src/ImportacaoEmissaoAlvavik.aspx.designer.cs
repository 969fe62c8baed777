public partial class ImportacaoEmissaoAlvavik
{
    public new ImportacaoEmissaoWEB Master
    {
        get { return (ImportacaoEmissaoWEB)base.Master; }
    }
}
