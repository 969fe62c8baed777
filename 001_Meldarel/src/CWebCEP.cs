using System;
using System.Configuration;
using System.Net;
using System.Text;
using System.Xml;

/// <summary>
/// Endereço de um CEP, pelo serviço web de CEP cujo endereço está na configuração "UrlWebCEP": a resposta é um XML com
/// resultado (0 quando o CEP não existe), uf, cidade, bairro, tipo_logradouro e logradouro.
/// </summary>
public class CWebCEP
{
    public string UF { get; private set; }
    public string Cidade { get; private set; }
    public string Bairro { get; private set; }
    public string TipoLagradouro { get; private set; }
    public string Lagradouro { get; private set; }

    public CWebCEP(string cep)
    {
        XmlDocument resposta = new XmlDocument();
        using (WebClient cliente = new WebClient())
        {
            cliente.Encoding = Encoding.UTF8;
            resposta.LoadXml(cliente.DownloadString(ConfigurationManager.AppSettings["UrlWebCEP"] + "?formato=xml&cep=" + Uri.EscapeDataString(cep.Replace("-", "").Trim())));
        }
        UF = campo(resposta, "uf");
        Cidade = campo(resposta, "cidade");
        Bairro = campo(resposta, "bairro");
        TipoLagradouro = campo(resposta, "tipo_logradouro");
        Lagradouro = campo(resposta, "logradouro");
    }

    private static string campo(XmlDocument resposta, string nome)
    {
        XmlNode no = resposta.DocumentElement.SelectSingleNode(nome);
        return no == null ? "" : no.InnerText.Trim();
    }
}
