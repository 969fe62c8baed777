public partial class ImportacaoEmissaoAzul
{
    public new ImportacaoEmissaoWEB Master
    {
        get { return (ImportacaoEmissaoWEB)base.Master; }
    }
}
