/*
 * Imports an Allianz issuance file as XML. abrirArquivo loads the document, checks that the root's
 * first child is a policy element and counts all policy elements. lerArquivo then walks those
 * elements and hands each one to Atualiza_Variaveis_Capa_Apolice_ALLIANZXML, which skips
 * endorsements, fills the inherited policy fields, formats the insured's CPF or CNPJ and inserts
 * one row per policy. xdDocArquivo carries the parsed document from abrirArquivo to lerArquivo, so
 * abrirArquivo must succeed first, and fecharArquivo drops it. Digital policy file names are
 * checked against a fixed-position pattern that also sets the document number and type.
 */
#region Usings
using System;
using System.Xml;
#endregion

namespace ImportacaoEmissao
{
	#region ImportacaoEmissaoAllianz
	/// <summary>
	/// Reads an Allianz XML issuance file in which each element named by NoDocumentoXml is one policy; only new
	/// policies (no endorsement number) become rows.
	/// </summary>
	public class ImportacaoEmissaoAllianz : ImportacaoEmissao
	{
		#region Propriedades Específicas da classe
		protected XmlDocument xdDocArquivo = null;
		protected XmlNodeList xnList = null;
		#endregion

		#region Construtor
		/// <summary>
		/// Only the file mask is checked here, and an exception is thrown when neither extension
		/// search nor a mask is given; the base receives empty strings for the mask and the three
		/// extensions.
		/// </summary>
		public ImportacaoEmissaoAllianz(string connectionString, Meldarel.Lib.CSeguradora seguradora, bool _ProcuraArquivoPorExtensao, string mascaraArquivos, 
										string ExtensaoArquivo1, string ExtensaoArquivo2, string ExtensaoArquivo3, bool ProcuraArquivoDigitalPorExtensao, 
										string mascaraArquivosApolicesDigitais, bool UmaPropostaPorArquivo, bool calcularPremioTotal, bool semInfoParcelas, 
										ImportacaoEmissao.Premio validaPremioTotalOuPremioLiq, string usuario, 
										string ExtensaoArquivoDigital1 = "", string ExtensaoArquivoDigital2 = "") :
			base(connectionString, seguradora, _ProcuraArquivoPorExtensao, "", "", "", "", ProcuraArquivoDigitalPorExtensao, mascaraArquivosApolicesDigitais, UmaPropostaPorArquivo,
										calcularPremioTotal, semInfoParcelas, validaPremioTotalOuPremioLiq, usuario, ExtensaoArquivoDigital1, ExtensaoArquivoDigital2, "")
		{
			if (_ProcuraArquivoPorExtensao == false && mascaraArquivos.Equals(""))
			{
				throw new Exception("Máscara de arquivos de emissão a serem importados não informada.");
			}

			// NoDocumentoXml is the element name used both to check the first child of the root and to list
			// every policy in the file.
			NoDocumentoXml = "Apolice";
		}
		#endregion

		#region Converter...
		/// <summary>
		/// Both conversion hooks do nothing and report success.
		/// </summary>
		public override bool converterArquivos()
		{
			return (true);
		}
		protected override bool Converter_Apolices_Digitais()
		{
			return (true);
		}
		#endregion

		#region Valida Nomenclatura
		/// <summary>
		/// Expects digits at positions 0-1 and 3-4, a seven-digit policy number at 6-12, a
		/// six-digit endorsement number at 14-19 and "AP" at 21-22. For example,
		/// "01_02_1234567_000000_AP" yields policy number 1234567, and because its endorsement is
		/// zero the type stays "A".
		/// </summary>
		protected override bool Valida_Nomenclatura_ArquivoApoliceDigital(string NomeArq)
		{
			if (!Ignora_Nomenclatura_ArquivosDigitaisEDIWEB(NomeArq))
			{
				return false;
			}

            #region Valida nomenclatura dos dois primeiros dígitos
            try
			{
				Convert.ToInt32(NomeArq.Substring(0, 2));
			}
			catch
			{
				registrarErro(dsDataset, "Nomenclatura " + NomeArq + " inválida: os dois primeiros dígitos não são números inteiros.", "", null);
				return false;
			}
			#endregion

			#region Valida nomenclatura do quarto e quinto dígitos
			try
			{
				Convert.ToInt32(NomeArq.Substring(3, 2));
			}
			catch
			{
				registrarErro(dsDataset, "Nomenclatura " + NomeArq + " inválida: os dois primeiros dígitos não são números inteiros.", "", null);
				return false;
			}
			#endregion

			#region Valida nomenclatura do Número do Apólice/endosso
			try
			{
				Convert.ToInt32(NomeArq.Substring(6, 7));
                apoe_num_documento_apolice = NomeArq.Substring(6, 7);
                apoe_num_documento = apoe_num_documento_apolice;
                apoe_tipo_documento = "A";
            }
			catch
			{
				registrarErro(dsDataset, "Nomenclatura " + NomeArq + " inválida: os sete dígitos identificadores do número da apólice não são números inteiros.", "", null);
				return false;
			}
			try
			{
                // A positive endorsement number overrides the policy values set above, so the
                // document number becomes the endorsement and the type becomes "E"; zero leaves
                // the document as type "A".
                if (Convert.ToInt32(NomeArq.Substring(14, 6)) > 0)
                {
                    apoe_num_documento_endosso = NomeArq.Substring(14, 6);
                    apoe_num_documento = apoe_num_documento_endosso;
                    apoe_tipo_documento = "E";
                }
            }
			catch
			{
				registrarErro(dsDataset, "Nomenclatura " + NomeArq + " inválida: os seis dígitosdo número do endosso não são números inteiros.", "", null);
				return false;
			}
			#endregion

			#region Valida nomenclatura da sigla 'AP'
			// This check is outside any try, so a name shorter than 23 characters throws here
			// instead of being logged.
			if (NomeArq.Substring(21, 2) != "AP")
			{
				registrarErro(dsDataset, "Nomenclatura " + NomeArq + " inválida: sigla 'AP' não encontrada.", "", null);
				return false;
			}
			#endregion

			return true;
		}
		#endregion

		#region Implementações de Classes-Mãe
		/// <summary>
		/// Any load failure, including a root with no children, returns false rather than throwing.
		/// totalEmissoes counts every policy element in the document, not only direct children of
		/// the root.
		/// </summary>
		protected override bool abrirArquivo(string NomeArquivo)
		{
			try
			{
				xdDocArquivo = new XmlDocument();
				xdDocArquivo.Load(NomeArquivo);
				if (xdDocArquivo.DocumentElement.ChildNodes[0].Name != NoDocumentoXml)
				{
					return (false);
				}
				xnList = xdDocArquivo.GetElementsByTagName(NoDocumentoXml);
				totalEmissoes = xnList.Count;
			}
			catch
			{
				return (false);
			}
			return (true);
		}
		protected override bool lerArquivo(string NomeArq)
		{
			#region Lê Emissões
			// A failure in one policy is logged and the loop moves on, so one bad policy does not
			// stop the file; the completion flag is set after the whole list is walked.
			foreach (XmlNode xnApolice in xdDocArquivo.GetElementsByTagName(NoDocumentoXml))
			{
				try
				{
					Inicializa_variaveis();
					if (!Atualiza_Variaveis_Capa_Apolice_ALLIANZXML(xnApolice))
					{
						continue;
					}

				}
				catch (Exception e)
				{
					registrarErro(dsDataset, "Não foi possível ler a apólice " + apoe_num_apolice + ".", e.Message, null);
				}
			}
			#endregion

			FlagLeituraCompletaArq = true;
			return true;
		}
		/// <summary>
		/// Returns false both for skipped endorsements and for read errors, which it logs itself. A
		/// row is inserted only when every field read before the insert succeeded.
		/// </summary>
		private bool Atualiza_Variaveis_Capa_Apolice_ALLIANZXML(XmlNode xnApolice)
		{
            try
            {
                #region Validações
                // A policy is new when nr_endosso is empty or "0"; any other value skips it
                // without logging. A missing dadosEndosso element throws and is logged by the
                // catch below.
                if ((xnApolice["dadosEndosso"]["nr_endosso"].InnerText != "" && xnApolice["dadosEndosso"]["nr_endosso"].InnerText != "0"))
                {
                    return false;
                }
                #endregion

                FlagEhRamoAuto = (xnApolice["dadosApolice"]["cd_ramo"].InnerText == "1211" || xnApolice["dadosApolice"]["cd_ramo"].InnerText == "1231" || xnApolice["dadosApolice"]["cd_ramo"].InnerText == "1212" || xnApolice["dadosApolice"]["cd_ramo"].InnerText == "1213");
                ramoLidoDoArquivo = xnApolice["dadosApolice"]["cd_ramo"].InnerText;

                #region Garantia Cobre Dados do Contratante
                // The first 12 characters of the numero attribute are dropped. When the attribute
                // is empty, the number keeps whatever Inicializa_variaveis left.
                if (xnApolice.Attributes.GetNamedItem("numero").Value != "")
                {
                    apoe_num_apolice = xnApolice.Attributes.GetNamedItem("numero").Value;
                    apoe_num_apolice = apoe_num_apolice.Substring(12);
                }
                apoe_num_seg = xnApolice["dadosApolice"]["nr_proposta"].InnerText;
                //Guarda campo para Finesse
                proposta_porto_codigo_interno = apoe_num_seg; 
                apoe_dt_emissao = xnApolice["dadosApolice"]["dt_emissao"].InnerText;
                apoe_vigencia_desde = xnApolice["dadosApolice"]["dt_inicio_vigencia"].InnerText;
                apoe_vigencia_ate = xnApolice["dadosApolice"]["dt_fim_vigencia"].InnerText;
                // Items are counted only under this policy.
                XmlNodeList xnlListItens = ((XmlElement)xnApolice).GetElementsByTagName("Item");
                tot_itens = xnlListItens.Count.ToString();
                apoe_idx_premio = Convert.ToDouble(xnApolice["dadosApolice"]["vl_premio_liquido"].InnerText);
                cliente = xnApolice["dadosSegurado"]["ds_nome"].InnerText;
                nome = cliente;
                // Leading zeros are dropped first; the insured's type decides between CPF and CNPJ,
                // as in the proposal import.
                cpf_cnpj = xnApolice["dadosSegurado"]["nr_cpf_cnpj_segurado"].InnerText.TrimStart('0');
                // For type "F", "12345678909" becomes "123456789-09"; any other type is padded to
                // 15 digits and split like "012345678/0001-95".
                if (xnApolice["dadosSegurado"]["tp_segurado"].InnerText == "F")
                {
                    cpf_cnpj = cpf_cnpj.PadLeft(11, '0');
                    cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 2) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
                }
                else
                {
                    cpf_cnpj = cpf_cnpj.PadLeft(15, '0');
                    cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 6) + "/" + cpf_cnpj.Substring(cpf_cnpj.Length - 6, 4) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
                }
                // A count of all zeros trims to an empty string, which Convert.ToInt32 rejects, so
                // that policy is logged as unreadable.
                tparc = Convert.ToInt32(xnApolice["dadosApolice"]["nr_qtd_parcelas"].InnerText.TrimStart('0'));
                #endregion

                #region Pega campo do chassi para ramo Auto
                if (FlagEhRamoAuto)
                {
                    // Only the chassis of the first Item under ListaItens is kept, even when
                    // tot_itens is larger.
                    campo10 = xnApolice["ListaItens"]["Item"]["dados_risco_item"]["cd_chassi"].InnerText.Trim();
                }
                #endregion

                // The row is inserted first and then updated with the computed total premium when
                // the constructor asked for it.
                Insere_Apolices_DataTable();
                if (_calcularPremioTotal)
                    Atualiza_Apolices_DataTable();

                return true;
            }
            catch (Exception e)
            {
                registrarErro(dsDataset, "Não foi possível ler os dados da Emissão", e.Message, null);
                return false;
            }
		}

		protected override bool Trata_Diferenca_Especifica_Seguradora()
		{
			return (true);
		}

		protected override string fecharArquivo()
		{
			xdDocArquivo = null;
			return ("Importação de Emissão Allianz - Fechar Arq: " + MascaraArquivos);
		}
		#endregion
	}
	#endregion
}
