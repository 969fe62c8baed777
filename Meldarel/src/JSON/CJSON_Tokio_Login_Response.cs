/*
 * Receives the login reply, where the token sits at data.auth_token, so data stays null when the
 * reply lacks that object.
 */
using Newtonsoft.Json;

namespace Meldarel.JSON
{
  public class CJSON_Tokio_Login_Response
  {
    private Data dados;

    public Data data
    {
      get => this.dados;
      set => this.dados = value;
    }
    public CJSON_Tokio_Login_Response()
    {
    }

  }
  public class Data
  {
    private string token;

    public string auth_token 
    {

      get => this.token;
      set => this.token = value;
    }
  }

}
