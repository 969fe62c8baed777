/*
 * Wraps RestSharp, WebClient and Newtonsoft.Json to call HTTP APIs and to turn JSON text into
 * typed objects and back. consumirAPI builds and sends one RestSharp request. The download method
 * and the string-deserialize method both pass their text to a private helper that feeds it to
 * RestSharp's JsonDeserializer, while the file reader and the uploader use Newtonsoft. For the
 * generic readers with a new() constraint, empty input gives default(T) for value types and a
 * fresh new T() for reference types instead of null.
 */
using System;
using System.Collections.Generic;
using RestSharp;
using Newtonsoft;
using JsonDeserializer = RestSharp.Serialization.Json.JsonDeserializer;
using System.IO;
using System.Net;
using Newtonsoft.Json;

namespace Meldarel.JSON
{
    public class CJSON
    {
        public static IRestResponse consumirAPI(string uri, Method metodo, Dictionary<string, string> headers = null, object objetoJson = null, string json = null, int timeoutEmSeg = 100)
        {
            try
            {
                var client = new RestClient(uri);
                var request = new RestRequest();
                request.Method = metodo;
                request.Parameters.Clear();
                // The timeout is given in seconds but RestSharp expects milliseconds, so the
                // default 100 becomes 100000.
                request.Timeout = timeoutEmSeg * 1000;



                // When both objetoJson and json are absent, no body parameter is added and the
                // request goes out without a body.
                if ((objetoJson != null) || (!string.IsNullOrEmpty(json)))
                {
                    // Define se o objeto Json/Raw será usado
                    string _json = objetoJson != null ? Newtonsoft.Json.JsonConvert.SerializeObject(objetoJson) : json;

                    //Informa que o conteúdo que trafegará entre o Cliente/Servidor e vice-versa é um JSON
                    request.AddParameter("application/json", _json, ParameterType.RequestBody);
                }

                // Informa os cabeçalhos da requisição
                if (headers != null)
                {
                    foreach (var row in headers)
                    {
                        request.AddHeader(row.Key, row.Value);
                    }
                }

                // Sobe a requisição
                return client.Execute(request);
            }
            catch (Exception ex)
            {
                // Only the inner message is copied into the new exception; the original exception
                // and its stack trace are not attached.
                throw new Exception("Erro ao tentar consumir a API com o seguinte endpoint \"" + uri + "\". Erro Técnico: " + ex.Message);
            }
        }
        public static T _download_serialized_json_data<T>(string url) where T : new()
        {
            using (var w = new WebClient())
            {
                string result = string.Empty;
                try
                {
                    result = w.DownloadString(url);

                    if (result.IndexOf("\"erro\"") >= 0 || result.IndexOf("\"ERROR\"") >= 0 || result.Equals("[]"))
                        throw new Exception("Erro na consulta JSON ao site");

                    // Text that does not start with {" is wrapped, so a top-level array such as
                    // [{...}] becomes {"Property1":[{...}]} and can deserialize into a class with
                    // a Property1 member, as CJSON_MarcaAnoModelo_FIPEAPIAPPSPOT has.
                    if (!result.Substring(0, 2).Equals("{\""))
                        result = "{\"Property1\":" + result + "}";
                }
                catch
                {

                }
                // With an empty result, T = int yields 0 and a class yields new T(); any other
                // text goes through the RestSharp helper below.
                return string.IsNullOrEmpty(result) ? (default(T) != null ? default(T) : new T()) : _deserializandoJsonResponseComRestSharp<T>(result);
            }
        }

        private static T _deserializandoJsonResponseComRestSharp<T>(string jsonData) where T : new()
        {
            // RestSharp's JsonDeserializer reads from a response object, so the text is placed in
            // a synthetic RestResponse only to carry Content.
            var raw = new RestResponse();
            raw.Content = jsonData;
            raw.ContentLength = jsonData.Length;
            raw.ContentType = "text/json";
            var cnv = new JsonDeserializer();
            return string.IsNullOrEmpty(jsonData) ? (default(T) != null ? default(T) : new T()) : cnv.Deserialize<T>(raw);

        }

        /// <summary>
        /// This uses RestSharp's serializer, unlike consumirAPI and the upload method, which
        /// serialize with Newtonsoft's JsonConvert.
        /// </summary>
        public static string _serializandoObjectToJsonComRestSharp<T>(T objeto)
        {
            return new RestSharp.Serialization.Json.JsonSerializer().Serialize(objeto);
        }

        public static T _deserialized_json_data<T>(string jsonData) where T : new()
        {
            // Applies the same empty-input rule and the same RestSharp path as the download
            // method, for callers that already hold the JSON text.
            return string.IsNullOrEmpty(jsonData) ? (default(T) != null ? default(T) : new T()) : _deserializandoJsonResponseComRestSharp<T>(jsonData);
        }

        public static bool _upload_serialized_json_data(string url, object data, string httpMethod = "POST")
        {
            using (var w = new WebClient())
            {
                // Null data skips the request entirely and reaches the exception at the end of the
                // method.
                if (data != null)
                {
                    string json_data = string.Empty;

                    try
                    {
                        // Serializa o objeto acima em JSON.
                        json_data = JsonConvert.SerializeObject(data);

                        // Informa qual será a codificação do conteúdo que será enviado para o web service
                        w.Headers.Add("Content-Type", "application/json");

                        // Faz a chamada para o Web Service
                        string retorno = w.UploadString(url, httpMethod, json_data);

                        throw new Exception("Retorno UploadString - " + retorno);

                    }
                    catch (WebException)
                    {
                        // Failures raised as WebException, such as network errors or HTTP error
                        // statuses, are reported as false instead of propagating.
                        return false;
                    }
                }

                throw new Exception("Dado nulo e/ou inválido.");
            }
        }

        public static T _deserialized_json_data_from_file<T>(string argFilePath)
        {
            try
            {
                // The using block closes the reader even when deserialization throws, and any
                // failure is rewrapped keeping only its message.
                using (StreamReader sr = System.IO.File.OpenText(argFilePath))
                {
                    JsonSerializer js = new JsonSerializer();
                    // Unlike the other readers, this one has no new() constraint and no fallback
                    // for empty input; whatever Newtonsoft produces is cast directly to T.
                    return (T)js.Deserialize(sr, typeof(T));
                }
            }
            catch (Exception ex)
            {
                throw new Exception("Não foi possível deserializar o conteúdo JSON a partir do arquivo. Erro: " + ex.Message);
            }
        }


    }

}
