using System.Threading;

/// <summary>
/// Espera na requisição, para a mensagem ser lida antes de seguir.
/// </summary>
public class Wait
{
    public Wait()
    {}

    public void waitTimer(int segundos)
    {
        Thread.Sleep(segundos * 1000);
    }
}
