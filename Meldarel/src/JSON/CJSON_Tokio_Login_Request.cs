/*
 * Carries the user and password for the Tokio login call; the constructor assigns both through the
 * properties, whose names become the serialized keys.
 */
namespace Meldarel.JSON
{
  public class CJSON_Tokio_Login_Request
  {
    private string login;
    private string senha;

    public string user
    {
      get => this.login;
      set => this.login = value;
    }

    public string password
    {
      get => this.senha;
      set => this.senha = value;
    }

    public CJSON_Tokio_Login_Request(string user, string password)
    {
      this.user = user;
      this.password = password;
    }
  }
}
