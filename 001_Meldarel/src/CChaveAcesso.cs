/// <summary>
/// Empty public class with only a parameterless constructor and no state.
/// </summary>
public class CChaveAcesso
{
	public CChaveAcesso()
	{
	}
}
