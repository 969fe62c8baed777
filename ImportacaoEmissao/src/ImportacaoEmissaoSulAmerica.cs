/*
 * Imports emission data from one XML document per file. abrirArquivo loads the file into
 * xdDocArquivo and accepts it only when the root element is named "Calculo". lerArquivo then
 * copies that root's policy header, insured and vehicle fields into the inherited variables and
 * adds one policy row. fecharArquivo drops the document. All three share xdDocArquivo, so they
 * must run in that order for each file. The conversion hooks and the insurer-specific difference
 * hook do nothing and report success.
 */
#region Usings
using System;
using System.Xml;
#endregion

namespace ImportacaoEmissao
{
	#region ImportacaoEmissaoSulAmerica
	/// <summary>
	/// Reads the insurer's XML document, one per file, in the layout its proposal importer reads
	/// (ImportacaoPropostaSulAmerica): root element NoDocumentoXml, the document number in
	/// Proposta/numDocSeguro, dates as dia/mes/ano elements, amounts with a "." decimal point.
	/// Endorsements (idcTipoOperSeg 2) are skipped.
	/// </summary>
	public class ImportacaoEmissaoSulAmerica : ImportacaoEmissao
	{
		#region Propriedades Específicas da classe
		/// <summary>
		/// Set by abrirArquivo, read by lerArquivo, and set back to null by fecharArquivo.
		/// </summary>
		protected XmlDocument xdDocArquivo = null;
		#endregion

		#region Construtor
		public ImportacaoEmissaoSulAmerica(string connectionString, Meldarel.Lib.CSeguradora seguradora, bool _ProcuraArquivoPorExtensao, string mascaraArquivos, 
										string ExtensaoArquivo1, string ExtensaoArquivo2, string ExtensaoArquivo3, bool ProcuraArquivoDigitalPorExtensao, 
										string mascaraArquivosApolicesDigitais, bool UmaPropostaPorArquivo, bool calcularPremioTotal, bool semInfoParcelas, 
										ImportacaoEmissao.Premio validaPremioTotalOuPremioLiq, string usuario, 
										string ExtensaoArquivoDigital1 = "", string ExtensaoArquivoDigital2 = "") :
			base(connectionString, seguradora, _ProcuraArquivoPorExtensao, mascaraArquivos, ExtensaoArquivo1, ExtensaoArquivo2, ExtensaoArquivo3, ProcuraArquivoDigitalPorExtensao, mascaraArquivosApolicesDigitais, UmaPropostaPorArquivo,
										calcularPremioTotal, semInfoParcelas, validaPremioTotalOuPremioLiq, usuario, ExtensaoArquivoDigital1, ExtensaoArquivoDigital2, "")
		{
			// When files are not found by extension, the mask is the only way to pick them, so an
			// empty mask stops construction.
			if (_ProcuraArquivoPorExtensao == false && mascaraArquivos.Equals(""))
			{
				throw new Exception("Máscara de arquivos de emissão a serem importados não informada.");
			}

			// abrirArquivo compares the root element against this name, and lerArquivo uses it to
			// index that root.
			NoDocumentoXml = "Calculo";
		}
		#endregion

		#region Converter...
		public override bool converterArquivos()
		{
			return (true);
		}
		protected override bool Converter_Apolices_Digitais()
		{
			return (true);
		}
		#endregion

		protected override bool Valida_Nomenclatura_ArquivoApoliceDigital(string NomeArq)
		{
			// Gives the same answer as the shared EDIWEB name check.
			if (!Ignora_Nomenclatura_ArquivosDigitaisEDIWEB(NomeArq))
			{
				return false;
			}
			return true;
		}

		#region Implementações de Classes-Mãe
		protected override bool abrirArquivo(string NomeArquivo)
		{
			try
			{
				xdDocArquivo = new XmlDocument();
				// With no resolver, external DTDs and entities named in the file are not fetched.
				xdDocArquivo.XmlResolver = null;
				xdDocArquivo.Load(NomeArquivo);
				if (xdDocArquivo.DocumentElement.Name != NoDocumentoXml)
				{
					return (false);
				}
				// Each file holds one document, so the count is fixed at 1.
				totalEmissoes = 1;
			}
			catch
			{
				// A load or parse failure rejects the file without writing an error row.
				return (false);
			}
			return (true);
		}
		protected override bool lerArquivo(string NomeArq)
		{
			try
			{
				Inicializa_variaveis();
				Atualiza_Variaveis_Capa_Apolice_SULAMERICAXML(xdDocArquivo[NoDocumentoXml]);
			}
			catch (Exception e)
			{
				// apoe_num_apolice holds whatever was set before the failure, so it may not belong
				// to this file.
				registrarErro(dsDataset, "Não foi possível ler a apólice " + apoe_num_apolice + ".", e.Message, null);
			}

			// Set even after an error, so this single call counts as reading the whole file.
			FlagLeituraCompletaArq = true;
			return true;
		}
		private void Atualiza_Variaveis_Capa_Apolice_SULAMERICAXML(XmlNode xnCalculo)
		{
			// Returns before Insere_Apolices_DataTable, so an endorsement adds no row.
			if (xnCalculo["idcTipoOperSeg"].InnerText == "2")
			{
				return;
			}

			ramoLidoDoArquivo = xnCalculo["codRamo"].InnerText;
			FlagEhRamoAuto = (ramoLidoDoArquivo == "310");

			// The document number is both the proposal number matched and the policy number stored.
			apoe_num_seg = xnCalculo["Proposta"]["numDocSeguro"].InnerText.Trim();
			apoe_num_apolice = apoe_num_seg;
			proposta_porto_codigo_interno = apoe_num_seg;
			apoe_dt_emissao = data(xnCalculo["DatCalculo"]);
			apoe_vigencia_desde = data(xnCalculo["DatInicVigencia"]);
			apoe_vigencia_ate = data(xnCalculo["DatFimVigencia"]);
			// Swapping the point for a comma, e.g. "1234.56" to "1234,56", lets Parse read the
			// value under a culture whose decimal separator is a comma.
			apoe_idx_premio = Double.Parse(xnCalculo["valPremioLiq"].InnerText.Replace('.', ','));
			apoe_premio_liquido_orig = apoe_idx_premio;
			tparc = int.Parse(xnCalculo["FormasPagto"]["qtdParcelasSelecionada"].InnerText);

			XmlNode xnSegurado = xnCalculo["Proposta"]["Segurado"];
			nome = xnSegurado["nmeSegurado"].InnerText.Trim();
			cliente = nome;
			// "F" gives "123456789-09"; otherwise the CNPJ is padded to 15, e.g. "012345678/0001-95".
			if (xnSegurado["idcTipoPessoa"].InnerText == "F")
			{
				cpf_cnpj = xnSegurado["numCpfCnpj"].InnerText.Trim().PadLeft(11, '0');
				cpf_cnpj = cpf_cnpj.Substring(0, 9) + "-" + cpf_cnpj.Substring(9, 2);
			}
			else
			{
				cpf_cnpj = xnSegurado["numCpfCnpj"].InnerText.Trim().PadLeft(15, '0');
				cpf_cnpj = cpf_cnpj.Substring(0, 9) + "/" + cpf_cnpj.Substring(9, 4) + "-" + cpf_cnpj.Substring(13, 2);
			}

			if (FlagEhRamoAuto)
			{
				// Only documents of branch "310" are read for a Veiculo element.
				campo10 = xnCalculo["Veiculo"]["sigChassi"].InnerText.Trim();
			}

			// Builds the row from the variables set above, so it must come last.
			Insere_Apolices_DataTable();
		}

		private string data(XmlNode xnData)
		{
			// For dia "5" and mes "3" this gives "05/03/", followed by ano unchanged.
			return xnData["dia"].InnerText.PadLeft(2, '0') + "/" + xnData["mes"].InnerText.PadLeft(2, '0') + "/" + xnData["ano"].InnerText;
		}

		protected override bool Trata_Diferenca_Especifica_Seguradora()
		{
			return (true);
		}

		protected override string fecharArquivo()
		{
			// Drops the document; the next abrirArquivo loads a new one.
			xdDocArquivo = null;
			return ("Importação de Emissão Sul America - Fechar Arq: " + MascaraArquivos);
		}
		#endregion
	}
	#endregion
}
