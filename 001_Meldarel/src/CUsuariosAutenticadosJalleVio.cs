using System.Web;

/// <summary>
/// Um usuário autenticado no JalleVio: login e sessão (ver ListaDeUsuariosAutenticadosNoJalleVio).
/// </summary>
public class CUsuariosAutenticadosJalleVio
{
    private string _authUser;
    private string _sessionId;

    public CUsuariosAutenticadosJalleVio(HttpContext context)
    {
        _sessionId = context.Session.SessionID;
    }

    public string AuthUser
    {
        get { return _authUser; }
        set { _authUser = value; }
    }

    public string SessionId
    {
        get { return _sessionId; }
    }
}
