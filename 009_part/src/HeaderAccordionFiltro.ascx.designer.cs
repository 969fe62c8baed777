public partial class HeaderAccordionFiltro
{
}
