using RestSharp;
using System;
using System.Collections.Generic;
using System.Xml;

namespace Meldarel.XML
{
  /// <summary>
  /// Classe reponsável por intergração com serviços SOAP/XML
  /// </summary>
  public class Integracao_WebService
  {
    /// <summary>
    /// Faz uma chamada em uma rest api e retorna a resposta da chamada
    /// </summary>
    /// <param name="uri">Endereço da API</param>
    /// <param name="metodo">Método a ser utilizado</param>
    /// <param name="headers">Dicionario de headers necessarios para consumo da API</param>
    /// <param name="objetoXml">XMLDocument a ser enviado no corpo da requisição</param>
    /// <param name="xml">XML em formato string a ser enviado no corpo da requisição</param>
    /// <returns>Retorna a resposta da api em um IRestResponse</returns>
    public static IRestResponse consumirAPI(
      string uri,
      Method metodo,
      Dictionary<string, string> headers = null,
      XmlDocument objetoXml = null,
      string xml = null,
      int timeoutEmSeg = 100)
    {
      try
      {
        RestClient client = new RestClient(uri);
        RestRequest request = new RestRequest();
        request.Method = metodo;
        request.Parameters.Clear();
        // Converts seconds to milliseconds: the default 100 becomes 100000.
        request.Timeout = timeoutEmSeg * 1000;

        if (objetoXml != null || !string.IsNullOrEmpty(xml))
        {
          object obj;
          // When both are given, objetoXml wins and xml is ignored.
          if (objetoXml != null)
          {
            obj = objetoXml;
          }
          else
          {
            obj = xml;
          }
          // Sent as the raw request body with content type application/xml.
          request.AddParameter("application/xml", obj, ParameterType.RequestBody);
        }
        if (headers != null)
        {
          foreach (var header in headers)
          {
            request.AddHeader(header.Key, header.Value);
          }
        }
        // Execute reports transport failures in the response instead of throwing, so callers check
        // its status.
        return client.Execute(request);
      }
      catch (Exception Erro)
      {
        // Only the message is kept; the inner exception and its stack trace are not attached.
        throw new Exception("Erro ao tentar consumir a API com o seguinte endpoint \"" + uri + "\". Erro Técnico: " + Erro.Message);
      }
    }
  }
}
