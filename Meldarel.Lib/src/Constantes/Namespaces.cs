// Caminho, Classes, Internal and crBonus are namespaces that pages import and draw nothing from; a namespace only
// exists in an assembly through a type.
namespace Meldarel.Lib.Constantes.Caminho
{
    internal static class CCaminho
    {
    }
}

namespace Meldarel.Lib.Constantes.Classes
{
    internal static class CClasses
    {
    }
}

namespace Meldarel.Lib.Internal
{
    internal static class CInternal
    {
    }
}

namespace crBonus
{
    internal static class CCrBonus
    {
    }
}
