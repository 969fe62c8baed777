public partial class ImportacaoEmissaoHDI
{
    public new ImportacaoEmissaoWEB Master
    {
        get { return (ImportacaoEmissaoWEB)base.Master; }
    }
}
