using System;
using System.Collections.Generic;
using System.Linq;

namespace Meldarel.JSON
{
  /// <summary>
  /// Classe reponsável por intergração com a API Rest da Tokio Marine
  /// </summary>
  public class Integracao_API_Tokio : CJSON
  {
    public static readonly int maximoDiasConsulta = 90;
    public static readonly int timeoutEmSeg = 600;
    /// <summary>
    /// Evaluated once at type initialization, so a process running past midnight keeps the earlier
    /// cutoff.
    /// </summary>
    public static readonly DateTime dataDesdeLimite = DateTime.Today.AddDays(-maximoDiasConsulta); //Utiliza o horario 00:00:00 do dia atual (HOJE) e retorna este mesmo dia menos 90 dias

    public static readonly int itensPorPagina = 150;
    public static readonly int pagina = 1;

    public static string montarBody_inadimplencia(long timeStampEmissao) 
    {
      // Matches installments with dtVenc after the timestamp. pagina is always 1, so each body
      // asks only for the first 150 items.
      string body = "{ \"query\": { \"IParcelas.dtVenc\": { \"$gt\": " + timeStampEmissao + " } }, \"pagina\": " + pagina + ", \"itensPorPagina\": " + itensPorPagina + " }";

      return body;
    }
    
    /// <summary>
    /// Retorna dicionario onde a chave é a numeração da apólice e o valor é uma apólice deserializada
    /// Em caso de haver uma apólice já existe, ela faz merge de suas parcelas, considerando o número do título (com base na numeração da parcela) como diferencial.
    /// </summary>
    /// <param name="responseInadimplencia"></param>
    /// <returns></returns>
    public static Dictionary<string, Apolice_TokioInadimplenciaResponse> montarDicionarioApolicesInadimplentes(CJSON_Tokio_Inadimplencia_Response responseInadimplencia)
    {
      List<Apolice_TokioInadimplenciaResponse> apolicesDaResponse = responseInadimplencia.data;
      Dictionary<string, Apolice_TokioInadimplenciaResponse> apolicesInadimplentes = new Dictionary<string, Apolice_TokioInadimplenciaResponse>();

      List<string> chaves;
      foreach (var apol in apolicesDaResponse)
      {
        chaves = apolicesInadimplentes.Keys.ToList();
        if (chaves.Contains(apol.numApol))
        {
          // Merges into the first policy object stored for this number, changing its IParcelas
          // list in place.
          apolicesInadimplentes[apol.numApol].IParcelas.AddRange(apol.IParcelas);
          // The first item per numParc wins: stored parcels 1,2 merged with 2,3 give 1,2,3.
          apolicesInadimplentes[apol.numApol].IParcelas = apolicesInadimplentes[apol.numApol].IParcelas.GroupBy(x => x.numParc).Select(x => x.First()).ToList();
        }
        else
        {
          // A null numApol makes Add throw ArgumentNullException.
          apolicesInadimplentes.Add(apol.numApol, apol);
        }
      }
      return apolicesInadimplentes;
    }
  }
}
