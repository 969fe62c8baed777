/*
 * Builds a WhatsApp send payload: the two-argument constructor fixes the sender, sets the
 * recipient and wraps the message in one text Contents item.
 */
using System.Collections.Generic;

namespace Meldarel.JSON
{
  public class CJSON_WhatsApp_Envio
  {

    public string from;
    public string to;
    public List<Contents> contents;

    public CJSON_WhatsApp_Envio() { }
    public CJSON_WhatsApp_Envio(string numeroDestino, string msg)
    {
      from = "<SENDER_ID>";
      to = numeroDestino;
      contents = new List<Contents>();
      contents.Add(new Contents(msg));
    }
  }
}

/// <summary>
/// Declared outside any namespace, so it lives in the global namespace.
/// </summary>
public class Contents
{
  public string type;
  public string text;

  public Contents(string msg)
  {
    type = "text";
    text = msg;
  }

}
