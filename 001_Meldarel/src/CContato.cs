using System.Web;

using Meldarel.Lib;
using Meldarel.Lib.Constantes;
using System.Data.SqlClient;


/// <summary>
/// Summary description for CContato
/// </summary>
public class CContato
{
    /// <summary>
    /// Holds no state or behaviour; the constructor does nothing.
    /// </summary>
    public CContato()
	{
        
	}
}
