using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

namespace Meldarel.XML
{
  /// <summary>
  /// Classe reponsável por intergração com serviços SOAP/XML da Porto
  /// </summary>

  public class Integracao_WebService_Porto : Integracao_WebService
  {
    public XmlNamespaceManager namespaces;
    private string wlogin;
    private string wsenha;
    private string wssusep;

    public static readonly string usuario = "<USUARIO>";
    public static readonly string senha = "<SENHA>";
    /// <summary>
    /// Built once at type initialization as the Base64 of usuario:senha in UTF-8.
    /// </summary>
    public static readonly string headerAuthorization = "Basic " + Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(usuario + ":" + senha));

    public static readonly int periodoDiasMaximoPorRequisicao = 7;
    public static readonly int periodoDiasMaximoTotal = 15;
    /// <summary>
    /// Counts today as one of the days: with 15, the earliest start is today minus 14. Like the
    /// header, it is fixed at type initialization.
    /// </summary>
    public static readonly DateTime dataDesdeMinima = DateTime.Today.AddDays(-(periodoDiasMaximoTotal - 1));
    public string wsLogin
    {
      get => this.wlogin;
      set => this.wlogin = value;

    }
    public string wsSenha
    {
      get => this.wsenha;
      set => this.wsenha = value;

    }
    public string wsSusep
    {
      get => this.wssusep;
      set => this.wssusep = value;

    }

    public Integracao_WebService_Porto(
      string wsLogin,
      string wsSenha,
      string wsSusep
    )
    {
      this.wsLogin = wsLogin;
      this.wsSenha = wsSenha;
      this.wsSusep = wsSusep;

      namespaces = new XmlNamespaceManager(new NameTable());
      namespaces.AddNamespace("soapenv", "http://schemas.xmlsoap.org/soap/envelope/");
      namespaces.AddNamespace("ws", "http://ws.centraldownloadsics.pecorporativo.corporativo.porto.com/");
      // ws and ns2 share one URI. XPath matches by URI, so a response using either prefix resolves
      // through namespaces.
      namespaces.AddNamespace("ns2", "http://ws.centraldownloadsics.pecorporativo.corporativo.porto.com/");
    }

    /// <summary>
    /// Gera xml de requisição para o serviço SOAP de retorno de nome e código de arquivos por período
    /// </summary>
    public string montarBody_listarArquivos(string inicioPeriodo, string finalPeriodo)
    {
      // Values are concatenated without XML escaping, so they must not contain < or &.
      string body = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ws=\"http://ws.centraldownloadsics.pecorporativo.corporativo.porto.com/\">" +
        "<soapenv:Header>" +
          "<ws:susep>" + wsSusep + "</ws:susep>" +
          "<ws:senha>" + wsSenha + "</ws:senha>" +
          "<ws:login>" + wsLogin + "</ws:login>" +
        "</soapenv:Header>" +
        "<soapenv:Body>" +
          "<ws:listarArquivos>" +
            "<inicioPeriodo>" + inicioPeriodo + "</inicioPeriodo>" +
            "<finalPeriodo>" + finalPeriodo + "</finalPeriodo>" +
          "</ws:listarArquivos>" +
        "</soapenv:Body>" +
      "</soapenv:Envelope>";
      return body;
    }

    /// <summary>
    /// Gera xml de requisição para o serviço SOAP de reorno do conteúdo de arquivos
    /// </summary>
    public string montarBody_recuperarConteudo(string idArquivo)
    {
      // Uses the same header as montarBody_listarArquivos, and the same escaping rule applies to
      // idArquivo.
      string body = "<soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\" xmlns:ws=\"http://ws.centraldownloadsics.pecorporativo.corporativo.porto.com/\">" +
        "<soapenv:Header>" +
          "<ws:susep>" + wsSusep + "</ws:susep>" +
          "<ws:senha>" + wsSenha + "</ws:senha>" +
          "<ws:login>" + wsLogin + "</ws:login>" +
        "</soapenv:Header>" +
        "<soapenv:Body>" +
          "<ws:recuperarConteudoArquivo>" +
            "<idArquivo>" + idArquivo + "</idArquivo>" +
          "</ws:recuperarConteudoArquivo>" +
        "</soapenv:Body>" +
      "</soapenv:Envelope>";
      return body;
    }

    /// <summary>
    /// Verifica se a resposta do serviço contém nomes e codigos de arquivos
    /// </summary>
    /// <param name="documento">Resposta corrente em XML</param>
    /// <returns>true se conter ao menos um elemento, do contrario false</returns>
    public bool responseContemArquivos(XmlDocument documento)
    {
      // Returns false both when arquivos is missing and when it exists but is empty.
      if (documento.SelectSingleNode("/soapenv:Envelope/soapenv:Body/ns2:listarArquivosResponse/ns2:retornoArquivosDiarios/arquivos", namespaces) != null &&
        documento.SelectSingleNode("/soapenv:Envelope/soapenv:Body/ns2:listarArquivosResponse/ns2:retornoArquivosDiarios/arquivos", namespaces).InnerXml != string.Empty)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Verifica se a resposta do serviço contém dados de erros do consumo da api
    /// </summary>
    /// <param name="documento">Resposta corrente em XML</param>
    /// <returns>true se conter ao menos um elemento, do contrario false</returns>
    public bool responseContemErro(XmlDocument documento)
    {
      // Only a SOAP Fault counts. A reply with neither a Fault nor files gives false here and in
      // responseContemArquivos.
      if (documento.SelectSingleNode("/soapenv:Envelope/soapenv:Body/soapenv:Fault", namespaces) != null)
      {
        return true;
      }
      return false;
    }

    /// <summary>
    /// Armazena códigos e nomes de arquivos da resposta do serviço
    /// </summary>
    /// <param name="documento">Resposta corrente de listarArquivos em XML</param>
    /// <returns>Dicionario em que chave = codigo do arquivo e valor = nome do arquivo</returns>
    public Dictionary<string, string> armazenarCodigosENomesArquivos(XmlDocument documento)
    {
      XmlNodeList nosXml = documento.SelectNodes("/soapenv:Envelope/soapenv:Body/ns2:listarArquivosResponse/ns2:retornoArquivosDiarios/arquivos/arquivo", namespaces);
      Dictionary<string, string> codigoENomeArquivos = new Dictionary<string, string>();

      foreach (XmlNode no in nosXml)
      {
        // Contains is case-sensitive and matches anywhere: .xpp is skipped, while a name with .XPP
        // in the middle is kept.
        if (no["nomeArquivo"].InnerText.Contains(".XPP") || no["nomeArquivo"].InnerText.Contains(".APP"))
        {
          // A repeated codigo makes Add throw; a node lacking codigo or nomeArquivo throws
          // NullReferenceException.
          codigoENomeArquivos.Add(no["codigo"].InnerText, no["nomeArquivo"].InnerText);
        }
      }
      return codigoENomeArquivos;
    }
  }

}
