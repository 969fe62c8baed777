public partial class HeaderAccordionFiltroExpandido
{
}
