using System;
using System.Data.SqlClient;
using System.IO;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

using System.Windows.Forms;

namespace ImportacaoProposta
{
	/// <summary>
	/// Reads one insurer's fixed-width proposal file. Each line starts with a two-character record
	/// type: 01 policy header, 02 insured, 03 vehicle item, 04 accessory, 05 basic coverage, 06
	/// additional coverage, 12 broker. Field offsets are zero-based Substring positions.
	/// </summary>
	public class ImportacaoPropostaHDI : ImportacaoProposta
	{
		/// <summary>
		/// Holds the current line while counting the proposals in abrirArquivo.
		/// </summary>
		private string _conteudo_total_arquivo;
		/// <summary>
		/// Holds the current line across calls to lerArquivo. When a call returns, it still holds
		/// the 01 line of the next proposal, so the next call starts there without reading again.
		/// </summary>
		private string _conteudo_cortado_arquivo;

		// Stream pra abrir o arquivo
		protected StreamReader srAquivoProposta;

		/// <summary>
		/// Reset to true for each proposal and cleared by any item not marked "Valor de Mercado
		/// Referenciado". deParaCobertura reads it to map coverage 0001.
		/// </summary>
		private bool _valor_de_mercado;
        private string NumApoliceAnterior;
        private string SeguradoraAnterior;

		/// <summary>
		/// Set when a record of the current proposal cannot be used. The reader then skips ahead to
		/// the next 01 line, and lerArquivo returns false for this proposal.
		/// </summary>
		private bool _leProx;
		/// <summary>
		/// Counts calls to lerArquivo since the file was opened. Only the first call reads the
		/// first line; later calls reuse the line left in _conteudo_cortado_arquivo.
		/// </summary>
		private int naoEhPrimeiraProposta;
		/// <summary>
		/// Counts the 01 lines seen in one call. A second 01 line means the current proposal has
		/// ended.
		/// </summary>
		private int leuRegistro01;

		public ImportacaoPropostaHDI(string connectionString,
									 CSeguradora seguradora, CRamo ramo,
									 string mascaraArquivo, string MascaraArquivoPDF, 
									 bool UmaPropostaPorArquivo,
									 bool ExcluirArquivo, bool criticaCancelada,
									 string usuario,
									 bool importarObservacao,
									 bool importarInterno,
									 bool atualizaDadosCliente = true)
			: base(connectionString,
				   seguradora, ramo, 
				   "", MascaraArquivoPDF,
				   UmaPropostaPorArquivo, 
				   ExcluirArquivo, criticaCancelada, 
				   usuario, 
                   importarObservacao, importarInterno, atualizaDadosCliente)
		{
		}

		/// <summary>
		/// First pass over the file. It counts the 01 lines into totalPropostas, then reopens the
		/// reader at the start for the lerArquivo calls. Returns false on any error, such as a
		/// missing file or an empty first line.
		/// </summary>
		protected override bool abrirArquivo(string NomeArquivo)
        {
			Inicializa_variaveis_item();

            try
            {
				
				// Resets the counter so the next lerArquivo call reads the first line again from
				// the reopened stream.
				naoEhPrimeiraProposta = 0;

				srAquivoProposta = new StreamReader(NomeArquivo, System.Text.Encoding.GetEncoding("Windows-1252"));

				// Leitura do conteúdo completo
				_conteudo_total_arquivo = srAquivoProposta.ReadLine();

				// pega a primeira linha
				string identificador_linha = _conteudo_total_arquivo.Substring(0, 2);

				// pra cada conteúdo lido por linha -> monta o conteúdo com apenas dados pertinentes
				while (identificador_linha != null)
				{
					// primeira linha identifica nova proposta e pra acumular a frase
					if (identificador_linha == "01")
						totalPropostas++;

					// A failed ReadLine continues with the same identifier, so the loop only ends
					// when ReadLine returns null.
					try{
						// pega a próxima linha
						identificador_linha = srAquivoProposta.ReadLine();
					}catch{
						// se não tem mais conteudo, sai do laço
						continue;
					}

					// corta 2 de novo
					if (identificador_linha != null)
						identificador_linha = (identificador_linha.Substring(0, 2));
				}

				srAquivoProposta.Close();
				
				// Reopened instead of rewound, so the read position starts over at the first line.
				srAquivoProposta = new StreamReader(NomeArquivo, System.Text.Encoding.GetEncoding("Windows-1252"));

			}catch {
				return false;
			}
			return true;
		}

		/// <summary>
		/// Reads one proposal per call. It returns true once the proposal is stored. It returns
		/// false when the proposal is skipped, and then leaves the reader on the next 01 line or at
		/// the end of the file.
		/// </summary>
		protected override bool lerArquivo(string nomeArquivo)
		{
			naoEhPrimeiraProposta++;
			leuRegistro01 = 0;
			try
			{
				inicializaVariaveisLocais();

				// Only the first call reads a line itself; later calls continue from the 01 line
				// where the previous call stopped.
				if (naoEhPrimeiraProposta == 1)
					_conteudo_cortado_arquivo = srAquivoProposta.ReadLine();

				while (_conteudo_cortado_arquivo != null)
				{
					// Capa da proposta e proposta
					if (_conteudo_cortado_arquivo.Substring(0, 2) == "01")
                    {
						leuRegistro01++;
						
						// A second 01 line closes the current proposal. The line stays loaded, so
						// the next call handles it as its own header.
						if (leuRegistro01 > 1)
						{
							if (!Insere_Apolice_Dataset())
								return false;
							else
								return true;
						}
						if (!pegaDadosCapaApolice())
                        {
							// Only skips ahead when the header set _leProx. Every rejected header
							// sets it, so the next call starts on the following 01 line.
							if (_leProx)
							{
								do
								{
									_conteudo_cortado_arquivo = srAquivoProposta.ReadLine();
									// busca a próxima proposta
								} while (_conteudo_cortado_arquivo != null && _conteudo_cortado_arquivo.Substring(0, 2) != "01");
							}
							return false;
						}
					}
				   
					// Pegando dados do segurado
					if (_conteudo_cortado_arquivo.Substring(0, 2) == "02")
						if (!this.pegaDadosSegurado())
							_leProx = true;

					// Itens
					if (_conteudo_cortado_arquivo.Substring(0, 2).Trim() == "03")
					{
						if (!this.pegaDadosItens())
							_leProx = true;
						else
							continue;
					}

					// Corretor (analisa se é valor da comissão ou percentual)
					if (_conteudo_cortado_arquivo.Substring(0, 2).Trim() == "12")
					{
						// caso entre em cartao minuta, sai fora!
						if (_conteudo_cortado_arquivo.Substring(25, 2).Trim() == "14")
						{
							// A broker record with code 14 in columns 25-26 is not counted as an
							// auto proposal, and the whole proposal is skipped.
							_NaoSaoPropostasAuto++;
							_leProx = true;
						}
						else
						{

							// pega o percentual de comissao do corretor
							pegaDadosCorretor();
						}
					}

					// The skip stops on the next 01 line without reading past it, so the next call
					// starts on that header.
					if (_leProx)
                    {
						while (_conteudo_cortado_arquivo != null && _conteudo_cortado_arquivo.Substring(0, 2) != "01") // busca a próxima proposta
						{
							_conteudo_cortado_arquivo = srAquivoProposta.ReadLine();
						}
						return false;
					}

					// Vai para a próxima linha
					_conteudo_cortado_arquivo = srAquivoProposta.ReadLine();
				}
				// End of file ends the last proposal, which is stored here.
				if (!Insere_Apolice_Dataset())
					return false;
				else
					return true;
			}
			catch (Exception erro)
			{
				// Only the error message is passed on; the original exception type and stack trace
				// are lost.
				throw new Exception(erro.Message);
			}
		}

		protected override string fecharArquivo()
		{
			srAquivoProposta.Close();
			srAquivoProposta.Dispose();
			return "Arquivo fechado com sucesso!";
		}

		protected override bool AtualizaApolice_BD()
		{
			return true;
		}


		/// <summary>
		/// Fills the client fields from a 02 record and adds its phone and e-mail contacts. A
		/// person type other than F or J leaves tipo unchanged.
		/// </summary>
		private bool pegaDadosSegurado()
		{
			try
			{
				// tipo pessoa
				if (_conteudo_cortado_arquivo.Substring(223, 1).ToUpper() == "F")
					tipo = CWB.PESSOA_FISICA;
				else
					if (_conteudo_cortado_arquivo.Substring(223, 1).ToUpper() == "J")
					tipo = CWB.PESSOA_JURIDICA;

				// cpf_cnpj
				cpf_cnpj = _conteudo_cortado_arquivo.Substring(225, 18).Trim();

				// nome, endereco, bairro, cidade, uf e cep
				nome = _conteudo_cortado_arquivo.Substring(25, 40).Trim();
				// Street (40 characters) and house number (10 characters) are joined as "street,
				// number". Example: "RUA A" and "12" give "RUA A, 12".
				endereco = _conteudo_cortado_arquivo.Substring(66, 40).Trim() + ", " + _conteudo_cortado_arquivo.Substring(107, 10).Trim();
				bairro = _conteudo_cortado_arquivo.Substring(139, 30).Trim();
				cidade = _conteudo_cortado_arquivo.Substring(180, 20).Trim();
				uf = _conteudo_cortado_arquivo.Substring(201, 2).Trim();
				cep = _conteudo_cortado_arquivo.Substring(170, 9).Trim();

				// pessoais
				sexo = CWB.NAOINFORMADO;
				estadocivil = CWB.NAOINFORMADO;
				rg_num = _conteudo_cortado_arquivo.Substring(305, 18).Trim();
				rg_orgao_expedidor = _conteudo_cortado_arquivo.Substring(335, 6).Trim();
				rg_dt_expedicao = _conteudo_cortado_arquivo.Substring(324, 10).Trim();

				Insere_Contato_Cliente_DataTable("Tel. Res.", _conteudo_cortado_arquivo.Substring(204, 18).Trim(), "");
				Insere_Contato_Cliente_DataTable("E-mail", _conteudo_cortado_arquivo.Substring(244, 60).Trim(), "");

				if (!Insere_Cliente_DataTable())
					return false;
				else
					return true;
			}
			catch (Exception erro)
			{
				throw new Exception("Erro ao ler os dados do Segurado no arquivo TXT: " + erro.Message);
			}
		}

		/// <summary>
		/// Reads the 01 header. Returns false for endorsements and for product codes other than 31
		/// or 36. Parse errors are logged and also return false.
		/// </summary>
		private bool pegaDadosCapaApolice()
		{
			try
			{
				// É endosso. Então pula fora!
				if (_conteudo_cortado_arquivo.Substring(245, 1).Trim() == "3")
				{
					_NaoSaoPropostasAuto++;
					_SaoEndossos++;
					_leProx = true;
					return false;
				}

				// Não é prop nem end
				if (_conteudo_cortado_arquivo.Substring(9, 2).Trim().Equals("31") == false &&
					_conteudo_cortado_arquivo.Substring(9, 2).Trim().Equals("36") == false)
				{
					_NaoSaoPropostasAuto++;
					_leProx = true;
					return false;
				}

				// é AUTO ENTÃO...

				// dados da apolice
				apoe_vigencia_desde = _conteudo_cortado_arquivo.Substring(73, 10).Trim();
				apoe_vigencia_ate = _conteudo_cortado_arquivo.Substring(84, 10).Trim();
				// Number of installments. A zero here makes the installment split below Infinity,
				// and the error is not raised.
				tparc = Convert.ToInt32(_conteudo_cortado_arquivo.Substring(95, 3).Trim());
				xml_apoe_premio_liquido_orig = Convert.ToDouble(_conteudo_cortado_arquivo.Substring(129, 18).Trim());
				apoe_premio_total_orig = Convert.ToDouble(_conteudo_cortado_arquivo.Substring(205, 18).Trim()); // == IS
				valor_iof = Convert.ToDouble(_conteudo_cortado_arquivo.Substring(186, 18).Trim());
				apoe_custo_apolice_orig = Convert.ToDouble(_conteudo_cortado_arquivo.Substring(167, 18).Trim());
				apoe_adicfrac_valor_orig = Convert.ToDouble(_conteudo_cortado_arquivo.Substring(148, 18).Trim());
				apoe_idx_is = Convert.ToDouble(_conteudo_cortado_arquivo.Substring(110, 18).Trim());
				apoe_num_seg = _conteudo_cortado_arquivo.Substring(3, 21).Trim();

				try{
					// The helper signals an endorsement through the exception message "Endosso".
					// That case is counted and skipped; any other error is thrown again.
					apoe_num_seg = cTelveTro.trataNumeroSeguradoraHDI(apoe_num_seg);
				}catch (Exception ex){
					
					if(ex.Message == "Endosso"){
						_NaoSaoPropostasAuto++;
						_leProx = true;
						return false;
					}

					throw new Exception(ex.Message);
				}

				// data do envio da emissao
				if(_conteudo_cortado_arquivo.Substring(62, 10).Trim() != "") // endosso
					apoe_dt_envio = _conteudo_cortado_arquivo.Substring(62, 10).Trim();
				else // proposta
					apoe_dt_envio = _conteudo_cortado_arquivo.Substring(73, 10).Trim();

				// Se for renovação, tem o código da apolice anterior
				if (_conteudo_cortado_arquivo.Substring(224, 15).Trim() != "000")
				{
					// "000" in columns 224-238 means there is no previous policy; any other value
					// is copied to each item as the prior policy.
					apoe_renovacao = "S";
					NumApoliceAnterior = _conteudo_cortado_arquivo.Substring(224, 15).Trim();
					SeguradoraAnterior = _conteudo_cortado_arquivo.Substring(240, 4).Trim();
				}
				else
					apoe_renovacao = "N";

				// ---------------------------------------------------------------------------------

				double percelemento = apoe_premio_total_orig / tparc;

				// ---------------------------------------------------------------------------------
				// Parcelamento
				apoepar_dt_venc = _conteudo_cortado_arquivo.Substring(99, 10).Trim();
				// The total premium is split evenly. Example: a total of 1200.00 over 4
				// installments gives 300.00 for both the first and second installment values.
				apoepar_valor_pri = percelemento;

				if (apoepar_dt_venc != "")
					apoepar_dt_segunda = Convert.ToDateTime(apoepar_dt_venc).AddMonths(1).ToString("dd/MM/yyyy");

				apoepar_valor_segunda = percelemento;

				return true;
			}
			catch (Exception erro)
			{
				registrarErro(dsDataset, "Não foi possível ler os dados da Capa da Apólice. Erro: " + erro.Message, "");
				_leProx = true;
				return false;
			}
		}

		/// <summary>
		/// Reads every consecutive 03 item with its 04/05/06 lines, and stops on the first line of
		/// another type or at the end of the file.
		/// </summary>
		private bool pegaDadosItens()
		{
			int qtd_itens_encontrado;
			int seqCoberturaLinha;

			try
			{
				qtd_itens_encontrado = 0;

				seqCoberturaLinha = 1;

				// Laço dos itens
				while (_conteudo_cortado_arquivo != null && _conteudo_cortado_arquivo.Substring(0, 2).Trim() == "03")
				{
					qtd_itens_encontrado++;

					Inicializa_variaveis_item();

					// Dados do item
					apoeit_sequencial = Convert.ToInt32(_conteudo_cortado_arquivo.Substring(25, 6).Trim());
					marca = _conteudo_cortado_arquivo.Substring(32, 15).Trim();

					// This and the next fields sit at fixed columns of the 03 record.
					campo6 = _conteudo_cortado_arquivo.Substring(115, 4).Trim(); // modelo_ano

					// necessários
					// Tratamento consertar;
					if(_conteudo_cortado_arquivo.Substring(124,2)==";;")
						_conteudo_cortado_arquivo = _conteudo_cortado_arquivo.Insert(125, "ALTERAR"); // tratamento especial para HDI

					campo5 = _conteudo_cortado_arquivo.Substring(125, 7).Trim();	// placa
					campo10 = _conteudo_cortado_arquivo.Substring(133, 20).Trim(); // chassi

					if (campo10.Contains(";"))
						registrarErro(dsDataset, "Nº de Chässi inválido.", "Chässi lido incorretamente: dado contém caractere inválido ';'");

					// modelo codigo fipe
					campo7 = _conteudo_cortado_arquivo.Substring(120, 4).Trim();
					// num motor
					campo15 = _conteudo_cortado_arquivo.Substring(175, 11).Trim();
					// percentual tabela Fipe
					try{
						// The FIPE percentage is tried at columns 251, 252 and then 245, because
						// its position varies between lines. Only the third failure is reported.
						campo14 = Convert.ToDouble(_conteudo_cortado_arquivo.Substring(251, 9).Trim());
					}catch{
						try{
							campo14 = Convert.ToDouble(_conteudo_cortado_arquivo.Substring(252, 9).Trim());
						}catch{
							try {
								campo14 = Convert.ToDouble(_conteudo_cortado_arquivo.Substring(245, 9).Trim());
							} catch(Exception erro){
								throw new Exception("Não foi possível ler o percentual da tabela Fipe. Erro: " + erro.Message);
							}
						}
					}

					// modelo
					modelo = _conteudo_cortado_arquivo.Substring(48, 66).Trim();
					// A model text with no space is kept as it is.
					// Otherwise it rebuilds the model as the first word plus the trimmed rest.
					if (modelo.IndexOf(" ") >= 0)
					{
						string tmpString_modelo = modelo.Substring(modelo.IndexOf(" ")).Trim();
						modelo = modelo.Substring(0, modelo.IndexOf(" ")) + " " + tmpString_modelo;
					}

					// combustivel
					// G = Gasolina; A = Álcool, D = Diesel e O = Outros
					switch (_conteudo_cortado_arquivo.Substring(158, 1).Trim().ToUpper())
					{
						case "G": combustivel = "Gasolina";
							break;

						case "A": combustivel = "Alcool";
							break;

						case "D": combustivel = "Diesel";
							break;

						case "O": combustivel = "Outros";
							break;
					}

                    // Verificar se é o item "Valor de Mercado Referenciado"
					if(_conteudo_cortado_arquivo.Substring(262, 35).Trim() != "Valor de Mercado Referenciado")
						_valor_de_mercado = false;

					// Se for renovação, tem o código da apolice anterior
					if (apoe_renovacao == "S")
					{
						Apolice_Anterior = NumApoliceAnterior;
						apoeitcom_seguradora_ant = SeguradoraAnterior;
						apoeitcom_num_apolice_ant = NumApoliceAnterior;
					}

					// vai pra próxima linha
					_conteudo_cortado_arquivo = srAquivoProposta.ReadLine();

					// Laço dos acessórios, coberturas básicas e coberturas adicionais
					while (_conteudo_cortado_arquivo != null && (_conteudo_cortado_arquivo.Substring(0, 2).Trim() == "04" ||
						   _conteudo_cortado_arquivo.Substring(0, 2).Trim() == "05" ||
						   _conteudo_cortado_arquivo.Substring(0, 2).Trim() == "06"))
					{
						// acessorios
						if (_conteudo_cortado_arquivo.Substring(0, 2).Trim() == "04")
						{
							if (!pegaDadosAcessorios())
								return false;
						}

						// coberturas básicas
						if (_conteudo_cortado_arquivo.Substring(0, 2).Trim() == "05" &&
							!pegaDadosCoberturasBasicas())
							return false;

						// coberturas adicionais
						if (_conteudo_cortado_arquivo.Substring(0, 2).Trim() == "06" &&
							!pegaDadosCoberturasAdicionais())
							return false;


						// vai pra próxima linha
						_conteudo_cortado_arquivo = srAquivoProposta.ReadLine();

					} // fim laço acessórios e coberturas

					// The item, template and complement rows are written after all its coverage
					// lines, so the coverage totals are already added up.
					if (!Insere_Item_Dataset())
						return false;

					if (!Insere_Template_Dataset())
						return false;

					if (!Insere_Complemento_Dataset())
						return false;

					// completando totais da proposta
					apoe_premio_liquido_orig += apoe_idx_premio;
					tot_premio_liq_itens += apoe_idx_premio;
					
					seqCoberturaLinha++;

					if(xml_apoe_premio_liquido_orig == 0 && tot_premio_liq_itens > 0)
						xml_apoe_premio_liquido_orig = tot_premio_liq_itens;

					// The total is rebuilt after each item from the item premiums added so far, so
					// it replaces the header value.
					apoe_premio_total_orig = apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig + valor_iof;

					// calculando percentual do iof
					if (perc_iof == 0 && apoe_premio_liquido_orig  + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig > 0)
					{
						// Computed only once, from the first item. Example: a total of 1076.10
						// over a base of 1000.00 gives (1.0761 - 1) * 100 = 7.61.
						perc_iof = (apoe_premio_total_orig / (apoe_premio_liquido_orig + apoe_custo_apolice_orig + apoe_adicfrac_valor_orig) - 1) * 100;
						perc_iof = Math.Round(perc_iof, 2);
					}
				}	// fim laço itens
						
				// informando a quantidade de itens
				tot_itens = qtd_itens_encontrado.ToString();
				return true;
			}
			catch (Exception erro)
			{
				throw new Exception("Não foi possível ler os dados dos Itens. Erro: " + erro.Message);
			}
		}

		private bool pegaDadosCoberturasBasicas()
		{
			string cobertura;
			string franquia;
			int tpcob_id;
			double comissao;
			double comissaoPerc;
			

			try
			{
				// iniciando variáveis
				tipo_cobert = "COMPREENSIVA";

				// Only lines whose item number in columns 25-30 matches the current item are
				// stored; other lines are skipped.
				if (apoeit_sequencial == Convert.ToInt32(_conteudo_cortado_arquivo.Substring(25, 6).Trim()))
				{
					comissao = 0;
					comissaoPerc = 0;

					// Lendo cobertura
					cobertura = _conteudo_cortado_arquivo.Substring(32, 4).Trim();

					// Lendo a franquia
					franquia = "";

					// Pegando o valor da comissão
					comissao = Convert.ToDouble(_conteudo_cortado_arquivo.Substring(56, 18).Trim());

					// traduzir cobertura
					tpcob_id = deParaCobertura(cobertura);

					// tipo da franquia
					if(_conteudo_cortado_arquivo.Substring(75, 1).Trim() == "O")
						tipo_franq = "OBRIGATORIA";
					else
						if(_conteudo_cortado_arquivo.Substring(75, 1).Trim() == "F")
							tipo_franq = "FACULTATIVA I";
						else
							if(_conteudo_cortado_arquivo.Substring(75, 1).Trim() == "E")
								tipo_franq = "ESPECIAL";
							else
								if(_conteudo_cortado_arquivo.Substring(75, 1).Trim() == "")
									tipo_franq = "NÃO INFORMADA";

					// Here franquia is always empty, so this test never matches.
					if(franquia.Contains("Danos Morais"))
						franquia = "Danos Morais";
					
					// inclui no dataset
					if(!Inclui_Coberturas_Dataset(tpcob_id,
												  franquia,
												  "C",                      // tipo_contratacao
												  "31",                             // remessa clausula
												  Convert.ToDouble(_conteudo_cortado_arquivo.Substring(37, 18).Trim()), // Is
												  Convert.ToDouble(_conteudo_cortado_arquivo.Substring(77, 18).Trim()), // premio liquido Orig
												  comissao,
												  "",        // Valor comissao premio
												  comissaoPerc,    // Comissao Perc
												  0, false, ""))
						return false;

					// incrementando totais
					if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_cortado_arquivo.Substring(77, 18).Trim()), comissao, Convert.ToDouble(_conteudo_cortado_arquivo.Substring(37, 18).Trim())))
						return false;
				}
				return true;
			}
			catch (Exception erro)
			{
				throw new Exception("Não foi possível ler os dados das Coberturas Básicas. Erro: " + erro.Message);
			}
		}

		private bool pegaDadosCoberturasAdicionais()
		{
			string cobertura;
			string franquia;
			int tpcob_id;
			double comissao = 0.0;
			double comissaoPerc = 0.0;

			try
			{
				if (apoeit_sequencial == Convert.ToInt32(_conteudo_cortado_arquivo.Substring(25, 6).Trim()))
				{
					// Lendo cobertura
					cobertura = _conteudo_cortado_arquivo.Substring(32, 4).Trim();

					// Lendo a franquia
					franquia = _conteudo_cortado_arquivo.Substring(82, 35).Trim();

					// Pegando o valor da comissão
					comissao = Convert.ToDouble(_conteudo_cortado_arquivo.Substring(61, 18).Trim());

					// traduzir cobertura
					tpcob_id = deParaCobertura(cobertura);
					
					if (franquia.Contains("Danos Morais"))
						franquia = "Danos Morais";

					// inclui no dataset
					if(!Inclui_Coberturas_Dataset(tpcob_id,
												  franquia,
												  "C",                      // tipo_contratacao
												  "31",                             // remessa clausula
												  Convert.ToDouble(_conteudo_cortado_arquivo.Substring(42, 18).Trim()), // Is
												  Convert.ToDouble(_conteudo_cortado_arquivo.Substring(118, 18).Trim()), // premio liquido Orig
												  comissao,         // Comissao Valor
												  "",        // Valor comissao premio
												  comissaoPerc,    // Comissao Perc
												  0, false, ""))
						return false;

					// incrementando totais
					if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_cortado_arquivo.Substring(118, 18).Trim()), comissao,
						Convert.ToDouble(_conteudo_cortado_arquivo.Substring(42, 18).Trim())))
						return false;
				}

				return true;
			}
			catch (Exception erro)
			{
				throw new Exception("Não foi possível ler os dados das Coberturas Adicionais. Erro: " + erro.Message);
			}
		}

		/// <summary>
		/// Accessories have no coverage code, so -1 is stored, with the description in columns
		/// 32-71 and contract type "A".
		/// </summary>
		private bool pegaDadosAcessorios()
		{
			try
			{
				if (apoeit_sequencial == Convert.ToInt32(_conteudo_cortado_arquivo.Substring(25, 6).Trim()))
				{
					// traduzir cobertura
					int cobertura = -1; // esta seguradora não usa o código

					// inclui no dataset
					if(!Inclui_Coberturas_Dataset(cobertura,
												  _conteudo_cortado_arquivo.Substring(32, 40).Trim(),  // desc cobertura
												  "A",  // tipo contratacao
												  "31",	// remessa clausula
												  Convert.ToDouble(_conteudo_cortado_arquivo.Substring(73, 18).Trim()), // is
												  Convert.ToDouble(_conteudo_cortado_arquivo.Substring(92, 18).Trim()), // premio liquido orig
												  0,        // Comissao Valor
												  "",        // Valor comissao premio
												  0,    // Comissao Perc
												  0, false, ""))
						return false;

					// incrementando totais
					if (!Incrementa_Totais_Item(Convert.ToDouble(_conteudo_cortado_arquivo.Substring(92, 18).Trim()), 0, Convert.ToDouble(_conteudo_cortado_arquivo.Substring(73, 18).Trim())))
						return false;
				}

				return true;
			}
			catch (Exception erro)
			{
				throw new Exception("Não foi possível ler os dados dos Acessórios. Erro: " + erro.Message);
			}
		}

		private bool pegaDadosCorretor()
		{
			try
			{
				string identificador_linha = _conteudo_cortado_arquivo.Substring(0, 2);
				if (_conteudo_cortado_arquivo.Substring(25, 2).Trim() == "31")
				{
					// Only broker lines with code 31 in columns 25-26 set the commission. The
					// 6-character field is multiplied by 100. Example: 0.1500 gives 15.
					comcorperc_perc_comissao = Convert.ToDouble(_conteudo_cortado_arquivo.Substring(79, 6).Trim()) * 100;
				}
			}
			catch (Exception erro)
			{
				throw new Exception("Não foi possível ler os dados do Corretor. Erro: " + erro.Message);
			}
			return true;
		}


		/// <summary>
		/// Maps the insurer's coverage codes to internal ids; unknown codes give -1. Code 0001
		/// depends on _valor_de_mercado, which is only final once all lines of the item have been
		/// read.
		/// </summary>
		protected int deParaCobertura(string cobertura)
		{
			int tpcob_id;

			switch (cobertura)
			{
				case "0004": tpcob_id = 334;
					break;

				case "0005": tpcob_id = 335;
					break;

				case "0012":
					tpcob_id = CWB.CODIGOWB_COBERTURA_APP_INVALIDEZ;
					break;

				case "0011":
					tpcob_id = CWB.CODIGOWB_COBERTURA_APP_MORTE;
					break;

				case "0001":
					if (_valor_de_mercado)
						tpcob_id = CWB.CODIGOWB_COBERTURA_CASCO_VALOR_MERCADO;
					else
						tpcob_id = CWB.CODIGOWB_COBERTURA_CASCO_VALOR_DETERMINADO;
					break;

				default: tpcob_id = -1;
					break;
			}
			// fim do de/para

			return tpcob_id;
		}

		/// <summary>
		/// Reset at the start of every proposal so values from the previous proposal are not
		/// carried over.
		/// </summary>
		private void inicializaVariaveisLocais()
		{
			_valor_de_mercado = true;

            NumApoliceAnterior = "";
            SeguradoraAnterior = "";
			_leProx = false;
		}
	}
}
