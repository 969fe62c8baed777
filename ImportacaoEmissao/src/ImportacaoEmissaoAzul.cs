/*
 * Imports Azul issuance files in a fixed-width text layout with one policy per line. abrirArquivo
 * opens a reader and counts lines. lerArquivo decides from the first line whether the file uses
 * the newer layout, then pegaDadosEmissaoAzul turns each qualifying line into a row, with
 * pegaDadosCoberturas summing the net premium of every coverage present. _conteudo_linha_arquivo
 * holds the current line and layoutNovo holds the layout choice for the whole file; both are
 * shared by these methods, so each line must be read and adjusted before pegaDadosEmissaoAzul
 * runs. fecharArquivo closes the reader.
 */
#region Usings
using System;
using System.IO;
using System.Collections.Generic;
#endregion

namespace ImportacaoEmissao
{
	#region ImportacaoEmissaoAzul
	public class ImportacaoEmissaoAzul : ImportacaoEmissao
	{
		#region Propriedades Específicas da classe
		/// <summary>
		/// Current line, read at fixed offsets by pegaDadosEmissaoAzul and pegaDadosCoberturas.
		/// </summary>
		string _conteudo_linha_arquivo = "";
		/// <summary>
		/// Divisor for numeric fields stored with four implied decimals: "0000000001234500" reads
		/// as 1234500 and becomes 123.45.
		/// </summary>
		int _casas_decimais = 10000; 
		protected StreamReader srAquivoProposta = null;
		/// <summary>
		/// Net premium total for the current line, reset and rebuilt by pegaDadosCoberturas.
		/// </summary>
		private double premio_liq_contado = 0;
		/// <summary>
		/// Chosen from the first line only and applied to every line of the file.
		/// </summary>
		private bool layoutNovo = false;
		#endregion

		#region Construtor
		public ImportacaoEmissaoAzul(string connectionString, Meldarel.Lib.CSeguradora seguradora, bool _ProcuraArquivoPorExtensao, 
						string mascaraArquivos, string ExtensaoArquivo1, string ExtensaoArquivo2, string ExtensaoArquivo3,
						bool ProcuraArquivoDigitalPorExtensao, string mascaraArquivosApolicesDigitais, bool UmaPropostaPorArquivo, 
						bool calcularPremioTotal, bool semInfoParcelas, ImportacaoEmissao.Premio validaPremioTotalOuPremioLiq, string usuario,
						string ExtensaoArquivoDigital1 = "", string ExtensaoArquivoDigital2 = "") :
		 base(connectionString, seguradora, _ProcuraArquivoPorExtensao, mascaraArquivos, ExtensaoArquivo1, ExtensaoArquivo2, ExtensaoArquivo3,
											ProcuraArquivoDigitalPorExtensao, mascaraArquivosApolicesDigitais, UmaPropostaPorArquivo, 
											calcularPremioTotal, semInfoParcelas, validaPremioTotalOuPremioLiq, usuario, 
											ExtensaoArquivoDigital1, ExtensaoArquivoDigital2, "")
		{
			if (_ProcuraArquivoPorExtensao == false && mascaraArquivos.Equals(""))
			{
				throw new Exception("Máscara de arquivos de emissão a serem importados não informada.");
			}
		}
		#endregion

		#region Converter...
		public override bool converterArquivos()
		{
			return true;
		}
		protected override bool Converter_Apolices_Digitais()
		{
			return true;
		}
		#endregion

		#region Valida Nomenclatura
		protected override bool Valida_Nomenclatura_ArquivoApoliceDigital(string NomeArq)
		{
			if (!Ignora_Nomenclatura_ArquivosDigitaisEDIWEB(NomeArq))
			{
				return false;
			}
			return (true);
		}
		#endregion

		#region Implementações de Classes-Mãe
		protected override bool abrirArquivo(string NomeArquivo)
		{
			try
			{
				srAquivoProposta = new StreamReader(NomeArquivo);
				// The count opens the file a second time through File.ReadAllLines and includes
				// every line, even ones later skipped as non-issuance records.
				totalEmissoes = System.IO.File.ReadAllLines(NomeArquivo).GetLength(0);
			}
			catch
			{
				return false;
			}
			return (true);
		}
		protected override bool lerArquivo(string NomeArq)
		{
            string s1;
			// An empty file makes this ReadLine return null, and the Substring below then throws
			// out of this method because it sits outside the loop's try.
			_conteudo_linha_arquivo = srAquivoProposta.ReadLine();
			s1 = _conteudo_linha_arquivo.Substring(228, 17);
			// The 17-character field, trimmed of trailing zeros, stays longer than 16 only when
			// its last character is not '0', which marks the newer layout.
			if (s1.TrimEnd('0').Length > 16)
				layoutNovo = true;
			else
				layoutNovo = false;
			if (layoutNovo)
			{
				// Removes one character at 211 and then one at 3928 of the already shortened line,
				// shifting later fields left so that the offsets read below apply to the adjusted
				// line.
				_conteudo_linha_arquivo = _conteudo_linha_arquivo.Remove(211, 1);
				_conteudo_linha_arquivo = _conteudo_linha_arquivo.Remove(3928, 1);
			}
			
			while (_conteudo_linha_arquivo != null)
			{
				try
				{
					Inicializa_variaveis();
					// The result is ignored; skipped and failed lines both move on to the next
					// ReadLine.
					pegaDadosEmissaoAzul();
					_conteudo_linha_arquivo = srAquivoProposta.ReadLine();
					if (layoutNovo && _conteudo_linha_arquivo != null)
					{
						_conteudo_linha_arquivo = _conteudo_linha_arquivo.Remove(211, 1);
						_conteudo_linha_arquivo = _conteudo_linha_arquivo.Remove(3928, 1);
					}
				}
				catch (Exception e)
				{
					registrarErro(dsDataset, "Não foi possível ler a apólice " + apoe_num_apolice + ".", e.Message, null);
				}
			}
			FlagLeituraCompletaArq = true;
			return (true);
		}
		protected bool pegaDadosEmissaoAzul()
		{
			try
			{
				// Only lines with "1" at position 44 and "E" at 431 are imported; any other line
				// returns false without logging.
				if (_conteudo_linha_arquivo.Substring(44, 1).Trim() != "1")	//Verifica se Endosso do Objeto Segurado (Atualizar) 
					return false;	//Objeto Segurado, não grava na tabela

				if (_conteudo_linha_arquivo.Substring(431, 1).Trim().ToUpper() != "E")
					return false;

				// Ramo 31 marks auto. A non-numeric ramo makes Convert.ToInt32 throw, and the
				// whole line is logged as an error.
				FlagEhRamoAuto = Convert.ToInt32(_conteudo_linha_arquivo.Substring(14, 3).Trim()) == 31;
				ramoLidoDoArquivo = _conteudo_linha_arquivo.Substring(14, 3).Trim();
				if (!layoutNovo)
				{
					apoe_num_apolice = _conteudo_linha_arquivo.Substring(4486, 14).Trim();
					// In the old layout, a 14-character number ending in 000 or 999 is cut to its
					// first 11 characters, so "12345678901000" becomes "12345678901".
					if (apoe_num_apolice.EndsWith("000") || apoe_num_apolice.EndsWith("999"))
					{
						apoe_num_apolice = apoe_num_apolice.Substring(0, 11);
					}
				}
				else
				{
					apoe_num_apolice = _conteudo_linha_arquivo.Substring(227, 17).Trim().TrimStart('0');
				}

				cliente = _conteudo_linha_arquivo.Substring(1032, 40).Trim();
				nome = cliente;
				apoe_num_seg = _conteudo_linha_arquivo.Substring(33, 11).Trim();
				//Guarda campo para Finesse
				proposta_porto_codigo_interno = apoe_num_seg; 
				// Dates arrive as yyyyMMdd and are stored as dd/MM/yyyy text; an invalid date
				// throws and the line is logged.
				apoe_dt_emissao = DateTime.ParseExact(_conteudo_linha_arquivo.Substring(61, 8).Trim(), "yyyyMMdd", null).ToString("dd/MM/yyyy");
				apoe_vigencia_desde = DateTime.ParseExact(_conteudo_linha_arquivo.Substring(1309, 8).Trim(), "yyyyMMdd", null).ToString("dd/MM/yyyy");
				apoe_vigencia_ate = DateTime.ParseExact(_conteudo_linha_arquivo.Substring(1317, 8).Trim(), "yyyyMMdd", null).ToString("dd/MM/yyyy");
				tot_itens = "1";
				// Must run before apoe_idx_premio is set, since it fills premio_liq_contado for
				// this line.
				pegaDadosCoberturas();
				apoe_idx_premio = premio_liq_contado;

				// A CPF is built from a 9-digit base plus 2 check digits, and a CNPJ from an
				// 8-digit base, a 4-digit branch and 2 check digits. A type other than F or J
				// leaves cpf_cnpj as it was, and it is then formatted as a CNPJ.
				if (_conteudo_linha_arquivo.Substring(1255, 1).ToUpper() == "F")
				{	//PESSOA FISICA - CPF (11)
					cpf_cnpj = _conteudo_linha_arquivo.Substring(1017, 9).Trim() + _conteudo_linha_arquivo.Substring(1030, 2).Trim();
				}
				else if (_conteudo_linha_arquivo.Substring(1255, 1).ToUpper() == "J")
				{	//PESSOA JURIDICA - CNPJ (14)
					cpf_cnpj = _conteudo_linha_arquivo.Substring(1018, 8).Trim() + _conteudo_linha_arquivo.Substring(1026, 4).Trim() + _conteudo_linha_arquivo.Substring(1030, 2).Trim();
				}

				cpf_cnpj = cpf_cnpj.TrimStart('0');

				// After leading zeros are dropped, a CPF like "12345678909" becomes
				// "123456789-09", and a CNPJ padded to 15 like "012345678000195" becomes
				// "012345678/0001-95".
				if (_conteudo_linha_arquivo.Substring(1255, 1).ToUpper() == "F")
				{
					cpf_cnpj = cpf_cnpj.PadLeft(11, '0');
					cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 2) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
				}
				else
				{
					cpf_cnpj = cpf_cnpj.PadLeft(15, '0');
					cpf_cnpj = cpf_cnpj.Substring(0, cpf_cnpj.Length - 6) + "/" + cpf_cnpj.Substring(cpf_cnpj.Length - 6, 4) + "-" + cpf_cnpj.Substring(cpf_cnpj.Length - 2, 2);
				}

				// Integer division drops any fraction: "0000000000040000" gives 40000 / 10000 = 4
				// installments.
				tparc = Convert.ToInt32(_conteudo_linha_arquivo.Substring(1287, 16).Trim()) / _casas_decimais;	//AZU-EMI-TOTAL-QTD-PARCE

				// campo10 is taken from this position for every line, whether or not the line is
				// auto.
				campo10 = _conteudo_linha_arquivo.Substring(400, 17).Trim();

				Insere_Apolices_DataTable();
				if (_calcularPremioTotal)
					Atualiza_Apolices_DataTable();

				return (true);
			}
			catch (Exception e)
			{
				registrarErro(dsDataset, "Erro na leitura dos dados da Emissao", e.Message, null);
				return false;
			}
		}

		/// <summary>
		/// Any read error is rethrown with its message and caught by pegaDadosEmissaoAzul, so no
		/// row is inserted for that line.
		/// </summary>
		private bool pegaDadosCoberturas()
		{
			#region Pega Dados Básicos e Frotistas
			try
			{
				premio_liq_contado = 0;
				// The total net premium is always added. The fields below are added only when they
				// are not blank, and some only when they are also non-zero.
				premio_liq_contado += (Convert.ToDouble(_conteudo_linha_arquivo.Substring(1531, 16).Trim()) / _casas_decimais);	//AZU-EMI-TOTAL-LIQUIDO
				if (_conteudo_linha_arquivo.Substring(3048, 16).Trim() != "" && Convert.ToDouble(_conteudo_linha_arquivo.Substring(3048, 16).Trim()) != 0)	//EVP invalidez
				{
					premio_liq_contado += Convert.ToDouble(_conteudo_linha_arquivo.Substring(3048, 16).Trim()) / _casas_decimais;	//AZU-EMI-CCAT-PR-LIQUIDO
				}
				if (_conteudo_linha_arquivo.Substring(1665, 16).Trim() != "")	//EAPP invalidez
				{
					premio_liq_contado += (Convert.ToDouble(_conteudo_linha_arquivo.Substring(1665, 16).Trim()) / _casas_decimais);	//AZU-EMI-CB-PR-LIQUIDO
				}

				if (_conteudo_linha_arquivo.Substring(1681, 16).Trim() != "")	//EAPP morte
				{
					premio_liq_contado += (Convert.ToDouble(_conteudo_linha_arquivo.Substring(1681, 16).Trim()) / _casas_decimais);	//AZU-EMI-CB2-PR-LIQUIDO
				}

				if (_conteudo_linha_arquivo.Substring(1793, 16).Trim() != "")	//Incapacidade Temporaria IPT
				{
					// The value is added back as two halves, one per component, so the full amount
					// enters the total: 20.00 adds 10.00 twice.
					double premio_por_2 = (Convert.ToDouble(_conteudo_linha_arquivo.Substring(1793, 16).Trim()) / _casas_decimais) / 2;
					premio_liq_contado += premio_por_2;	//AZU-EMI-DESAPAREC-PR-LIQUIDO
					premio_liq_contado += premio_por_2;	//AZU-EMI-INVALID-PR-LIQUIDO
				}
				if (_conteudo_linha_arquivo.Substring(1841, 16).Trim() != "" && Convert.ToDouble(_conteudo_linha_arquivo.Substring(1841, 16).Trim()) != 0)	//Danos Incêndio Frotista
				{
					premio_liq_contado += Convert.ToDouble(_conteudo_linha_arquivo.Substring(1841, 16).Trim()) / _casas_decimais;	//AZU-EMI-FIN2-PR-LIQUIDO
				}

				if (_conteudo_linha_arquivo.Substring(1889, 16).Trim() != "" && Convert.ToDouble(_conteudo_linha_arquivo.Substring(1889, 16).Trim()) != 0)	//Roubo ou Furto Frotista
				{
					premio_liq_contado += Convert.ToDouble(_conteudo_linha_arquivo.Substring(1889, 16).Trim()) / _casas_decimais;	//AZU-EMI-FIN1-PR-LIQUIDO
				}
				if (_conteudo_linha_arquivo.Substring(1937, 16).Trim() != "" && Convert.ToDouble(_conteudo_linha_arquivo.Substring(1937, 16).Trim()) != 0)	//Danos Causados pelo Automóvel Segurado Frotista
				{
					premio_liq_contado += Convert.ToDouble(_conteudo_linha_arquivo.Substring(1937, 16).Trim()) / _casas_decimais;	//AZU-EMI-MOR2-PR-LIQUIDO
				}

				if (_conteudo_linha_arquivo.Substring(1985, 16).Trim() != "" && Convert.ToDouble(_conteudo_linha_arquivo.Substring(1985, 16).Trim()) != 0)	//Colisão Automóvel Frotista
				{
					premio_liq_contado += Convert.ToDouble(_conteudo_linha_arquivo.Substring(1985, 16).Trim()) / _casas_decimais;	//AZU-EMI-MOR1-PR-LIQUIDO
				}
				// For flagged coverages, the one-character flag comes first and the premium sits
				// in the 16 characters right after it. Any flag other than "N" or blank counts the
				// premium.
				if (_conteudo_linha_arquivo.Substring(2017, 1).Trim().ToUpper() != "N" && _conteudo_linha_arquivo.Substring(2017, 1).Trim().ToUpper() != "")	//Cobertura de Carro Reserva
				{
					premio_liq_contado += Convert.ToDouble(_conteudo_linha_arquivo.Substring(2018, 16).Trim()) / _casas_decimais;	//AZU-EMI-MOC1-PR-LIQUIDO
				}
				if (_conteudo_linha_arquivo.Substring(2034, 1).Trim().ToUpper() != "N" && _conteudo_linha_arquivo.Substring(2034, 1).Trim().ToUpper() != "")	//Cobertura Auto para veículos emprestados, alugados ou dados em consignação
				{
					premio_liq_contado += Convert.ToDouble(_conteudo_linha_arquivo.Substring(2035, 16).Trim()) / _casas_decimais;	//AZU-EMI-MOC2-PR-LIQUIDO
				}

				if (_conteudo_linha_arquivo.Substring(2067, 16).Trim() != "" && Convert.ToDouble(_conteudo_linha_arquivo.Substring(2067, 16).Trim()) != 0)	//Despesa com Tradução
				{
					premio_liq_contado += Convert.ToDouble(_conteudo_linha_arquivo.Substring(2067, 16).Trim()) / _casas_decimais;	//AZU-EMI-MOC3-PR-LIQUIDO
				}
			
				if (_conteudo_linha_arquivo.Substring(2291, 1).Trim().ToUpper() != "N" && _conteudo_linha_arquivo.Substring(2291, 1).Trim().ToUpper() != "")	//Cobertura de Danos Materiais Geral
				{
					premio_liq_contado += Convert.ToDouble(_conteudo_linha_arquivo.Substring(2292, 16).Trim()) / _casas_decimais;	//AZU-EMI-MOR3-PR-LIQUIDO
				}
			
				if (_conteudo_linha_arquivo.Substring(2641, 16).Trim() != "" && Convert.ToDouble(_conteudo_linha_arquivo.Substring(2641, 16).Trim()) != 0)	//Adicional de Vigência
				{
					premio_liq_contado += Convert.ToDouble(_conteudo_linha_arquivo.Substring(2641, 16).Trim()) / _casas_decimais;	//AZU-EMI-ADVG-PR-LIQUIDO
				}
			
				if (_conteudo_linha_arquivo.Substring(3832, 1).Trim().ToUpper() != "N" && _conteudo_linha_arquivo.Substring(3832, 1).Trim().ToUpper() != "")	//Cobertura de Equipamentos Especiais
				{
					premio_liq_contado += Convert.ToDouble(_conteudo_linha_arquivo.Substring(3833, 16).Trim()) / _casas_decimais;	//AZU-EMI-MOR4-PR-LIQUIDO
				}

				// Here a flag of "2" or blank skips the premium, which sits in the 15 characters
				// before the flag rather than after it.
				if (_conteudo_linha_arquivo.Substring(4266, 1).Trim().ToUpper() != "2" && _conteudo_linha_arquivo.Substring(4266, 1).Trim().ToUpper() != "")	//Assistência 24 horas nacional ou ampliada
				{
					premio_liq_contado += Convert.ToDouble(_conteudo_linha_arquivo.Substring(4251, 15).Trim()) / _casas_decimais;	//AZU-EMI-ASS2-PR-LIQUIDO
				}
				return (true);
			}
			catch (Exception e)
			{
				throw new Exception("Não foi possível ler os dados das Coberturas Básicas. Erro: " + e.Message);
			}
			#endregion
		}

		protected override bool Trata_Diferenca_Especifica_Seguradora()
		{
			return true;
		}

		protected override string fecharArquivo()
		{
			// Releases the file handle held since abrirArquivo created the reader.
			srAquivoProposta.Close();
			srAquivoProposta.Dispose();
			return ("Importação de Emissão Azul - Fechar Arq: " + MascaraArquivos);
		}

        protected override bool testarCriterioCompracaoExtensaoDoArquivoImportacaoProposta(List<string> argListaDeExtensoesDeArquivos, string argNomeDoArquivo)
        {
            // Path.GetExtension includes the dot, so Substring(2, 2) takes the two characters
            // after the dot and the first extension letter: "ARQ.R12" gives "12", which must be in
            // the list. An extension shorter than three letters makes Substring throw.
            if (!argListaDeExtensoesDeArquivos.Contains(Path.GetExtension(argNomeDoArquivo.ToUpper()).Substring(2, 2)))
            {
                return false;
            }

            return true;
        }
		#endregion
	}
	#endregion
}
