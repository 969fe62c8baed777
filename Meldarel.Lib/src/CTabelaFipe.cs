using System;
using System.Collections.Generic;
using System.Linq;
using RestSharp;
using Meldarel.JSON;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Meldarel.Lib
{
	/// <summary>
	/// Métodos auxiliares para consumo da API da Tabela FIPE.
	/// </summary>
	public class CTabelaFipe
	{
		/// <summary>
		/// Static and shared by all callers, it holds the last vehicle type tried by the lookup.
		/// </summary>
		private static string tipoVeiculoTabelaFipe;

		#region Formatar e Validar Código FIPE
		/// <summary>
		/// Formata código FIPE para envio ao Web Service.
		/// </summary>
		public static string formatarCodigoFIPE(string codigoFIPE)
		{
			// Inserts a hyphen before the last character when there is none, then left-pads with
			// zeros to 8 characters. For example, "12345" becomes "1234-5" and then "001234-5".
			// Codes of 8 or more characters are left as they are. Empty or null input throws
			// inside the try and is reported with the formatting message.
			try
			{
				codigoFIPE = codigoFIPE.Trim();

				//Se não tiver o '-' insere.
				if (!codigoFIPE.Contains("-"))
					codigoFIPE = codigoFIPE.Insert(codigoFIPE.Length - 1, "-");

				if (codigoFIPE.Contains("-"))
				{
					//Acrescentar 6 digitos e o -1 no final do código FIPE formatado, caso não tenha.
					if (!codigoFIPE[codigoFIPE.Length - 1].Equals('-'))
						codigoFIPE = codigoFIPE.PadLeft(8, '0');
				}

				return codigoFIPE;
			}
			catch
			{
				throw new Exception("Erro ao formatar(NNNNNN-N) o código fipe '" + codigoFIPE + "'.");
			}
		}

		/// <summary>
		/// Valida o formato do código FIPE.
		/// </summary>
		public static bool validarCodigoFIPE(string codigoFIPE)
		{
			// Accepts exactly six digits, a hyphen and one digit. Null input throws on Equals and
			// is rethrown as "not informed or invalid".
			try
			{
				//Verifica do Código FIPE obedece ao formato NNNNNN-N.
				if (codigoFIPE.Equals("") || !System.Text.RegularExpressions.Regex.IsMatch(codigoFIPE, @"^\d{6}-\d{1}$"))
					return false;
				else
					return true;
			}
			catch
			{
				throw new Exception("Código FIPE não informado ou inválido (NNNNNN-N): '" + codigoFIPE + "'.");
			}
		}

		/// <summary>
		/// Formata e Valida o formato do código FIPE (NNNNNN-N).
		/// </summary>
		public static bool validarFormatarCodigoFIPE(ref string codigoFIPE)
		{
			// Through ref, the caller's variable gets the formatted code even when validation then
			// returns false.
			codigoFIPE = formatarCodigoFIPE(codigoFIPE);

			return validarCodigoFIPE(codigoFIPE);
		}
		#endregion

		#region Consumo API da Tabela FIPE (ApiApp Soft)
		private static List<CJSON_TabelaFIPE_TabelaReferencia> getListaTabelaReferencia()
		{
			try
			{
				IRestResponse response = CJSON.consumirAPI(CWB.URL_FIPE_CONSULTA_TABELA_REFERENCIA, Method.POST, null, null, null, 100);
				return JsonConvert.DeserializeObject<List<CJSON_TabelaFIPE_TabelaReferencia>>(response.Content);

			}
			catch (Exception e)
			{
				throw new Exception("Erro ao tentar recuperar as informações da tabela de referência da FIPE. Descrição erro: " + e.Message);
			}
		}

		private static CJSON_TabelaFipe_Response getTabelaFipe(string codigoFIPE, string anoModelo, int codigoTabelaReferencia)
		{
			try
			{
				// anoModelo must be integer text. Otherwise int.Parse throws FormatException,
				// which is reported through the catch below.
				CJSON_TabelaFIPE_Request request = new CJSON_TabelaFIPE_Request(codigoTabelaReferencia, 1, int.Parse(anoModelo), codigoFIPE, "codigo");
				IRestResponse response = CJSON.consumirAPI(CWB.URL_FIPE_CONSULTA_VALORES_POR_CODIGO, Method.POST, null, request, null, 100);
				CJSON_TabelaFipe_Response tabelaFipe = JsonConvert.DeserializeObject<CJSON_TabelaFipe_Response>(response.Content);

				//Se o objeto da classe "CJSON_TabelaFipe_Response" foi preenchido com algum valor.
				if (objetoTabelaFipeFoiPreenchido(tabelaFipe))
					return tabelaFipe;
				else
					throw new Exception("Objeto da classe \"CJSON_TabelaFipe_Response\" foi preenchido com valores nulos.");
			}
			catch (Exception e)
			{
				string msgErro = "Erro ao tentar recuperar as informações do automóvel a partir do código FIPE.";
				//1 - Incluir descrição do erro ocorrido na API, caso haja.
				if (e.Message != null && e.Message != "")
					msgErro += " Descrição erro: " + e.Message;

				throw new Exception(msgErro);
			}
		}

		/// <summary>
		/// Verifica se o objeto da classe "CJSON_TabelaFipe_Response" foi preenchido com algum valor.
		/// </summary>
		private static bool objetoTabelaFipeFoiPreenchido(CJSON_TabelaFipe_Response tabelaFipe)
		{
			return tabelaFipe.marca != null && tabelaFipe.modelo != null;
		}

		/// <summary>
		/// Realiza pesquisa da Marca e Modelo na Tabela Fipe por meio da API da ApiApp Soft.
		/// </summary>
		public static CJSON_TabelaFipe_Response consultarMARCA_MODELO_TabelaFIPE_API_APPSOFT(string codigoFIPE, string anoModelo)
		{
			try
			{
				//1 - Formata e Valida o Código FIPE.
				if (!validarFormatarCodigoFIPE(ref codigoFIPE))
					throw new Exception("Código FIPE '" + codigoFIPE + "' inválido.");

				//2 - Obtém lista de tabelas de referências da FIPE (passo necessário para que a API da Tabela FIPE que recupera os valores de referência, calculando o preço dos automóveis e caminhões com base no código FIPE).
				List<CJSON_TabelaFIPE_TabelaReferencia> listaTabelaReferencia = getListaTabelaReferencia();

				//Sempre utiliza a primeira linha da Tabela de Referência (Atualizado em 13/08/18).
				int codigoTabelaReferencia = listaTabelaReferencia[0].codigo;

				//3 - Obtém dados do automóvel.
				return getTabelaFipe(codigoFIPE, anoModelo, codigoTabelaReferencia);
			}
			catch (Exception e)
			{
				throw new Exception("Erro ao consultar Marca e modelo a partir da Tabela FIPE: " + e.Message);
			}
		}

		/// <summary>
		/// Realiza pesquisa da Marca na Tabela Fipe por meio da API da ApiApp Soft.
		/// </summary>
		public static string consultarMARCA_TabelaFIPE_API_APPSOFT(string codigoFIPE, string anoModelo)
		{
			try
			{
				CJSON_TabelaFipe_Response tabelaFipe = consultarMARCA_MODELO_TabelaFIPE_API_APPSOFT(codigoFIPE, anoModelo);

				return tabelaFipe.marca;
			}
			catch (Exception e)
			{
				throw new Exception("Erro ao consultar Marca a partir da Tabela FIPE: " + e.Message);
			}
		}
		#endregion

		#region Consumo API da Tabela FIPE (FIPEAPI Appspot)
		/// <summary>
		/// Tries the car path, then the truck path, then the motorcycle path, and stops at the
		/// first result whose Property1 is not null. If none matches, the motorcycle result is
		/// returned with Property1 still null. Each Replace depends on the segment set by the step
		/// before it.
		/// </summary>
		private static CJSON_MarcaAnoModelo_FIPEAPIAPPSPOT consultarAnoCombustivel_TabelaFipe_FIPEAPI_APPSPOT(string codigoFIPE)
		{
			try
			{
				//Formata e Valida o Código FIPE.
				if (!validarFormatarCodigoFIPE(ref codigoFIPE))
					throw new Exception("Código FIPE '" + codigoFIPE + "' inválido.");

				//sempre procura por veículos do tipo carro primeiramente(21-outubro-2019)
				tipoVeiculoTabelaFipe = "carros";

				string url = @"http://fipeapi.appspot.com/api/1/carros/veiculo/21/[CODIGO_FIPE].json";
				url = url.Replace("[CODIGO_FIPE]", codigoFIPE);

				CJSON_MarcaAnoModelo_FIPEAPIAPPSPOT marcaAnoModelo = CJSON._download_serialized_json_data<CJSON_MarcaAnoModelo_FIPEAPIAPPSPOT>(url);

				//Faz uma nova pesquisa caso não encontre o veículo como um carro.
				if(marcaAnoModelo.Property1 == null)
				{
					tipoVeiculoTabelaFipe = "caminhoes";
					url = url.Replace("carros", tipoVeiculoTabelaFipe);
					marcaAnoModelo = CJSON._download_serialized_json_data<CJSON_MarcaAnoModelo_FIPEAPIAPPSPOT>(url);
				}

				//Faz uma nova pesquisa caso não encontre o veículo como um caminhão
				if (marcaAnoModelo.Property1 == null)
				{
					tipoVeiculoTabelaFipe = "motos";
					url = url.Replace("caminhoes", tipoVeiculoTabelaFipe);
					marcaAnoModelo = CJSON._download_serialized_json_data<CJSON_MarcaAnoModelo_FIPEAPIAPPSPOT>(url);
				}

				return marcaAnoModelo;
			}
			catch (Exception e)
			{
				throw new Exception("Erro ao consultar lista de Anos/Combustíveis da Tabela FIPE (1º passo) a partir do código FIPE " + codigoFIPE + ".\n" + e.Message);
			}
		}

		/// <summary>
		/// Same car, truck, motorcycle fallback, keyed on marca. The code is not formatted here, so
		/// callers must pass it already in NNNNNN-N form. A null argument throws in Trim and is
		/// wrapped by the catch.
		/// </summary>
		private static CJSON_TabelaFIPE_FIPEAPIAPPSPOT consultarTabelaFIPE_FIPEAPI_APPSOFT(string codigoFIPE, string idAnoModelo_Combustivel)
		{
			try
			{
				if (codigoFIPE.Trim().Equals(""))
					throw new Exception("Falha ao consultar a Tabela FIPE: código FIPE não informado.");

				if (idAnoModelo_Combustivel.Trim().Equals(""))
					throw new Exception("Falha ao consultar a Tabela FIPE: ano modelo/Combustível não informado.");

				//sempre procura por veiculos do tipo carro primeiramente (21-outubro-2019)
				string url = @"http://fipeapi.appspot.com/api/1/carros/veiculo/21/[CODIGO_FIPE]/[ID_ANOMODELO_COMBUSTIVEL].json";
				url = url.Replace("[CODIGO_FIPE]", codigoFIPE);
				url = url.Replace("[ID_ANOMODELO_COMBUSTIVEL]", idAnoModelo_Combustivel);

				CJSON_TabelaFIPE_FIPEAPIAPPSPOT tabelaFIPE = CJSON._download_serialized_json_data<CJSON_TabelaFIPE_FIPEAPIAPPSPOT>(url);

				if (tabelaFIPE.marca == null) // Faz uma nova pesquisa caso não encontre o veículo como um carro.
				{
					url = url.Replace("carros", "caminhoes");

					tabelaFIPE = CJSON._download_serialized_json_data<CJSON_TabelaFIPE_FIPEAPIAPPSPOT>(url);
				}

				if (tabelaFIPE.marca == null) // Faz uma nova pesquisa caso não encontre o veículo como caminhão.
				{
					url = url.Replace("caminhoes", "motos");

					tabelaFIPE = CJSON._download_serialized_json_data<CJSON_TabelaFIPE_FIPEAPIAPPSPOT>(url);
				}

				return tabelaFIPE; // Retorna informações obtidas ao consumir a API
			}
			catch (Exception e)
			{
				throw new Exception("Erro ao consultar a tabela FIPE (2º passo) a partir do código FIPE (" + codigoFIPE + ") e um ano/combustível(" + idAnoModelo_Combustivel + ").\n" + e.Message);
			}
		}
		#endregion Consumo API da Tabela FIPE (FIPEAPI Appspot)
	}
}
