/*
 * Writes an imported proposal's commission, installment and ledger rows to the database, each
 * command running on `conn` inside the shared `transacao`. Input comes from the `dsDataset` tables
 * `dtCapaApolice` and `dtParcelas` and from instance fields such as `apoe_num_proposta`. The
 * candidates `sub_ramo_31`, `sub_ramo_53` and `sub_ramo_81` are checked against `RAMO_AUTO` in
 * `sub_ramos`, and rows are written only for those that match. Installments are taken from
 * `dtParcelas` when every row passes validation, and are otherwise built from `dtCapaApolice`
 * fields. On failure, each insert method records the error through `registrarErro` and then throws
 * a new exception whose text carries the original message.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using Meldarel.Lib;
using System.Data.SqlTypes;
using System.Web;
using System.Windows.Forms;
using Meldarel.Lib.Constantes;
using CrystalDecisions.CrystalReports.Engine;
using System.IO;
using System.Security.Cryptography;

namespace ImportacaoProposta
{
	public partial class ImportacaoProposta
	{
		/// <summary>
		/// For each of the three candidate sub-branches linked to `RAMO_AUTO`, inserts two
		/// `comiss_produtor_perc` rows with identical values apart from the producer. The first row
		/// uses the given producer code and the second uses `produtorTipoGerenteAssessoria`.
		/// Returns true or throws; it never returns false.
		/// </summary>
		private bool Inclui_ComissProdutorPerc_AssessoriaGerenteDoCorretor_BD( int codigoInternoDoProdutorTipoCorretor)
		{
			string sub_ramo;

			try
			{
				int i;

				// i runs only from 1 to 3, so the default branch is never taken.
				for ( i = 1; i <= 3; i++)
				{
					switch (i)
					{
						case 1:
							sub_ramo = sub_ramo_31;
							break;
						case 2:
							sub_ramo = sub_ramo_53;
							break;
						case 3:
							sub_ramo = sub_ramo_81;
							break;
						default:
							sub_ramo = "";
							break;
					}

					// A sub-branch with no matching `sub_ramos` row is skipped without any
					// message.
					if (sub_ramoEstaAssociadoAoRamoAuto( sub_ramo))
					{
						// Installments from 1 to 1 at 0 percent, with `vitalicio` set to
						// `Constantes.CWB.NAO`, give a single placeholder range per producer and
						// sub-branch.
						cmdInsereCampos = new SqlCommand("INSERT INTO [comiss_produtor_perc] ([apoe_num_proposta] ,[produtor] ,[ramo],[sub_ramo],[comprodperc_parcela_de],[comprodperc_perc_comissao],[comprodperc_parcela_ate],[vitalicio]) VALUES (@apoe_num_proposta, @produtor, @ramo, @sub_ramo, 1, 0, 1, @vitalicio);", this.conn);
						cmdInsereCampos.Transaction = transacao;
						cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", this.apoe_num_proposta);
						cmdInsereCampos.Parameters.AddWithValue("@produtor", codigoInternoDoProdutorTipoCorretor);
						cmdInsereCampos.Parameters.AddWithValue("@ramo", this.RAMO_AUTO);
						cmdInsereCampos.Parameters.AddWithValue("@sub_ramo", sub_ramo);
						cmdInsereCampos.Parameters.AddWithValue("@vitalicio", Constantes.CWB.NAO);
						cmdInsereCampos.ExecuteNonQuery();
						cmdInsereCampos.Dispose();

						cmdInsereCampos = new SqlCommand("INSERT INTO [comiss_produtor_perc] ([apoe_num_proposta] ,[produtor] ,[ramo],[sub_ramo],[comprodperc_parcela_de],[comprodperc_perc_comissao],[comprodperc_parcela_ate],[vitalicio]) VALUES (@apoe_num_proposta, @produtor, @ramo, @sub_ramo, 1, 0, 1, @vitalicio);", conn);
						cmdInsereCampos.Transaction = transacao;
						cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", this.apoe_num_proposta);
						cmdInsereCampos.Parameters.AddWithValue("@produtor", produtorTipoGerenteAssessoria);
						cmdInsereCampos.Parameters.AddWithValue("@ramo", this.RAMO_AUTO);
						cmdInsereCampos.Parameters.AddWithValue("@sub_ramo", sub_ramo);
						cmdInsereCampos.Parameters.AddWithValue("@vitalicio", Constantes.CWB.NAO);
						cmdInsereCampos.ExecuteNonQuery();
						cmdInsereCampos.Dispose();
					}
				}

			}
			catch ( Exception err)
			{
				// The log text is built from `produtorTipoCorretorAssessoria`, not from the
				// parameter. The new exception keeps only the inner message, so the original stack
				// trace is lost.
				this.registrarErro( dsDataset, "Inclusão Forma de Recebimento dos Produtores Tipo Corretor (Código interno - " + this.produtorTipoCorretorAssessoria.ToString() + ") e Gerente (Código interno - " + this.produtorTipoGerenteAssessoria.ToString() + ") no banco de dados.", err.Message);
				throw new Exception( "Inclusão Comiss Prod Assessoria Gerente e Corretor BD - " + err.Message);
			}

			return true;
		}

		/// <summary>
		/// Reads and discards every remaining line. When it returns, the reader is at end of stream
		/// and the out value is always null.
		/// </summary>
		protected void leArquivoAteOFinal_UltimaLinha( StreamReader argSrArquivoDeImportacaoAlvavik, out string argConteudoDaLinha)
		{
			argConteudoDaLinha = null;

			do
			{
				argConteudoDaLinha = argSrArquivoDeImportacaoAlvavik.ReadLine();
			} while (argConteudoDaLinha != null);
		}

		/// <summary>
		/// True when the query returns at least one row for `RAMO_AUTO` and the given sub-branch.
		/// Without MARS, a `SqlConnection` allows only one open reader at a time. The finally block
		/// hands the reader and command to `cTelveTro.fecharDataObjects` even if `HasRows` throws.
		/// </summary>
		private bool sub_ramoEstaAssociadoAoRamoAuto(string sub_ramo)
		{
			bool retorno = false;
			cmdConsultaCampos = new SqlCommand("select 1 from sub_ramos where ramo = @ramo and sub_ramo = @sub_ramo", conn);
			cmdConsultaCampos.Transaction = transacao;
			cmdConsultaCampos.Parameters.AddWithValue("@ramo", this.RAMO_AUTO);
			cmdConsultaCampos.Parameters.AddWithValue("@sub_ramo", sub_ramo);
			drConsultaCampos = cmdConsultaCampos.ExecuteReader();

			try
			{
				if (drConsultaCampos.HasRows)
				{
					retorno = true;
				}
				else
					retorno = false;
			}
			finally
			{
				cTelveTro.fecharDataObjects( drConsultaCampos, cmdConsultaCampos);
			}

			return retorno;
		}

		/// <summary>
		/// Validates the first `tparc` rows of `dtParcelas`. If all of them are valid, it inserts
		/// them as they are; otherwise it hands the whole job to `ApoliceElemParcelas_BD`. If
		/// `dtParcelas` has fewer than `tparc` rows, `Rows[cont]` throws instead of falling back,
		/// and the error is logged and rethrown.
		/// </summary>
		private bool ApoliceElemParcelasTodas_BD()
		{
			int tparc;
			bool parcelas_validas = true;
			DateTime datavalida;

			try
			{
				// The cast needs the stored value to be a boxed int. Any other type throws
				// `InvalidCastException` and is reported through the catch block.
				tparc = (int)dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_TPARC];

				//Verifica se a cápsula possui todas as parcelas
				for (int cont = 0; cont <= (tparc - 1); cont++)
				{
					// A row fails if any of these holds: the number is null or not positive, the
					// due date is blank or cannot be parsed, or the value is null or not positive.
					// The first failing row stops the check. For example, with `tparc` 3 and a
					// zero value in row 2, all three installments come from the fallback.
					if (dsDataset.Tables["dtParcelas"].Rows[cont]["apoepar_num_parcela"] == DBNull.Value ||
						Convert.ToDouble(dsDataset.Tables["dtParcelas"].Rows[cont]["apoepar_num_parcela"]) <= 0 ||
						dsDataset.Tables["dtParcelas"].Rows[cont]["apoepar_dt_vencimento"].ToString().Equals("") ||
						!DateTime.TryParse(dsDataset.Tables["dtParcelas"].Rows[cont]["apoepar_dt_vencimento"].ToString(), out datavalida) ||
						dsDataset.Tables["dtParcelas"].Rows[cont]["apoepar_valor"] == DBNull.Value ||
						Convert.ToDouble(dsDataset.Tables["dtParcelas"].Rows[cont]["apoepar_valor"]) <= 0)
					{
						parcelas_validas = false;
						break;
					}
				}

				if (parcelas_validas)
				{
					// With `tparc` 0 neither loop runs, so the check passes and no installment
					// rows are written.
					for (int cont = 0; cont <= (tparc - 1); cont++)
					{
						cmdInsereCampos = new SqlCommand("INSERT INTO apolice_elem_parcelas(apoe_num_proposta, apoepar_num_parcela, apoepar_dt_vencimento, apoepar_valor, apoepar_premio_liq) VALUES (@apoe_num_proposta, @apoepar_num_parcela, @apoepar_dt_vencimento, @apoepar_valor, @apoepar_premio_liq)", conn);
						cmdInsereCampos.Transaction = transacao;
						cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);
						cmdInsereCampos.Parameters.AddWithValue("@apoepar_num_parcela", dsDataset.Tables["dtParcelas"].Rows[cont]["apoepar_num_parcela"]);
						// Each installment gets the same share of the original net premium. For
						// example, 1000.0 over 4 installments gives 250.0 each. The cast needs a
						// boxed double.
						cmdInsereCampos.Parameters.AddWithValue("@apoepar_premio_liq", ((double)dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_APOE_PREMIO_LIQUIDO_ORIG] / (int)dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_TPARC]));
						// Parsing uses the current culture, the same as the `TryParse` check
						// above, so a date that passed validation parses here.
						cmdInsereCampos.Parameters.AddWithValue("@apoepar_dt_vencimento", DateTime.Parse(dsDataset.Tables["dtParcelas"].Rows[cont]["apoepar_dt_vencimento"].ToString()));
						cmdInsereCampos.Parameters.AddWithValue("@apoepar_valor", dsDataset.Tables["dtParcelas"].Rows[cont]["apoepar_valor"]);
						cmdInsereCampos.ExecuteNonQuery();
						cmdInsereCampos.Dispose();
					}
				}
				else
				{
					// The fallback rebuilds every installment from `dtCapaApolice` and ignores
					// `dtParcelas` completely.
					ApoliceElemParcelas_BD();
				}
			}
			catch (Exception err)
			{
				this.registrarErro(dsDataset, "Insere Parcelas no banco de dados", err.Message);
				throw new Exception("Inclusão Parcelas BD - " + err.Message);
			}

			return true;
		}

		/// <summary>
		/// Builds installments numbered 1 to `tparc` from `dtCapaApolice` fields, using the same
		/// per-installment premium split as the method above.
		/// </summary>
		private bool ApoliceElemParcelas_BD()
		{
			int tparc; //contador parcelas

			try
			{
				tparc = (int)dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_TPARC];

				
				for (int cont = 1; cont <= tparc; cont++)
				{
					cmdInsereCampos = new SqlCommand("INSERT INTO apolice_elem_parcelas(apoe_num_proposta, apoepar_num_parcela, apoepar_dt_vencimento, apoepar_valor, apoepar_premio_liq) VALUES (@apoe_num_proposta, @apoepar_num_parcela, @apoepar_dt_vencimento, @apoepar_valor, @apoepar_premio_liq)", conn);
					cmdInsereCampos.Transaction = transacao;
					cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);
					cmdInsereCampos.Parameters.AddWithValue("@apoepar_num_parcela", cont);
					cmdInsereCampos.Parameters.AddWithValue("@apoepar_premio_liq", ((double)dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_APOE_PREMIO_LIQUIDO_ORIG] / (int)dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_TPARC]));

					switch(cont)
					{
						case 1:
							// A blank first due date is replaced with `apoe_vigencia_desde`, and
							// the new value is written back into the dataset row for later
							// readers.
							if(dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_dt_venc"].ToString().Equals(""))
							{
								dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_dt_venc"] = apoe_vigencia_desde;
							}
							cmdInsereCampos.Parameters.AddWithValue("@apoepar_dt_vencimento", DateTime.Parse(dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_dt_venc"].ToString()));
							// Only the first installment takes its value from
							// `apoepar_valor_primeira`.
							cmdInsereCampos.Parameters.AddWithValue("@apoepar_valor", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_valor_primeira"]);
							break;

						case 2:
							// Unlike the first date, this one is tested for `DBNull` rather than
							// an empty string. A missing value is computed as
							// `calcularDataParcela(2)` and stored back into the row.
							if (dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_dt_segunda"] == DBNull.Value)
							{
								dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_dt_segunda"] = calcularDataParcela(cont);
							}
							cmdInsereCampos.Parameters.AddWithValue("@apoepar_dt_vencimento", DateTime.Parse(dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_dt_segunda"].ToString()));
							cmdInsereCampos.Parameters.AddWithValue("@apoepar_valor", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_valor_segunda"]);
							break;
						default:
							// From the third installment on, the date is always computed, never
							// read. The value reuses `apoepar_valor_segunda`, so with `tparc` 4,
							// installments 2, 3 and 4 all get that amount.
							cmdInsereCampos.Parameters.AddWithValue("@apoepar_dt_vencimento", DateTime.Parse(calcularDataParcela(cont)));
							cmdInsereCampos.Parameters.AddWithValue("@apoepar_valor", dsDataset.Tables["dtCapaApolice"].Rows[0]["apoepar_valor_segunda"]);
							break;
					}
					

					cmdInsereCampos.ExecuteNonQuery();
					cmdInsereCampos.Dispose();
				}
			}
			catch (Exception err)
			{
				this.registrarErro(dsDataset, "Insere Parcelas no banco de dados", err.Message);
				throw new Exception("Inclusão Parcelas BD - " + err.Message);
			}

			return true;
		}

		/// <summary>
		/// Makes four passes over the sub-branches. Passes 1 to 3 use 31, 53 and 81 and write to
		/// `lancamentos`. Pass 4 uses 31 again and writes to `lancamentos_outros`. Each pass whose
		/// sub-branch belongs to `RAMO_AUTO` inserts one row per installment. Rows use the `ramo`
		/// field, not `RAMO_AUTO`.
		/// </summary>
		private bool IncluiLancamentos_BD()
		{
			int subramo_contador;
			int contador_parcela;
			string sub_ramo = "";

			subramo_contador = 1;
			try
			{
				while (subramo_contador <= 4)
				{
					switch (subramo_contador)
					{
						case 1:
							sub_ramo = sub_ramo_31; // 31
							break;
						case 2:
							sub_ramo = sub_ramo_53; // 53
							break;
						case 3:
							sub_ramo = sub_ramo_81; //81
							break;
						case 4:
							sub_ramo = sub_ramo_31; // Acerto de Contas com Subramo 31
							break;
					}

					// The counter must be advanced before `continue`, or the while loop would
					// repeat the same pass forever.
					if (!sub_ramoEstaAssociadoAoRamoAuto(sub_ramo))
					{
						subramo_contador += 1;
						continue;
					}

					
					// `TPARC` is read again on every iteration. A value of 0 inserts nothing for
					// this pass.
					for (contador_parcela = 1; contador_parcela <= (int)dsDataset.Tables["dtCapaApolice"].Rows[0][CONST_FLD_TPARC]; contador_parcela++)
					{
						cmdInsereCampos = new SqlCommand();
						cmdInsereCampos.Connection = conn;
						cmdInsereCampos.Transaction = transacao;
						if (subramo_contador <= 3)
						{
							// New entries are created open: type N, zero received amounts, status
							// A, and difference control off.
							cmdInsereCampos.CommandText = "INSERT INTO lancamentos (apoe_num_proposta, corretor, ramo, sub_ramo, apoepar_num_parcela, tipo_lancamento, lan_valor_recebido, lan_valor_rec_dif, lan_status, lan_dif_status, lan_controlar_dif) VALUES (@apoe_num_proposta, @corretor, @ramo, @sub_ramo, @apoepar_num_parcela,  @tipo_lancamento, @lan_valor_recebido, @lan_valor_rec_dif, @lan_status, @lan_dif_status,  @lan_controlar_dif)";
							cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);
							cmdInsereCampos.Parameters.AddWithValue("@corretor", corretor);
							cmdInsereCampos.Parameters.AddWithValue("@ramo", ramo);
							cmdInsereCampos.Parameters.AddWithValue("@sub_ramo", sub_ramo);
							cmdInsereCampos.Parameters.AddWithValue("@apoepar_num_parcela", contador_parcela);
							cmdInsereCampos.Parameters.AddWithValue("@tipo_lancamento", "N");
							cmdInsereCampos.Parameters.AddWithValue("@lan_valor_recebido", 0);
							cmdInsereCampos.Parameters.AddWithValue("@lan_valor_rec_dif", 0);
							cmdInsereCampos.Parameters.AddWithValue("@lan_status", "A");
							cmdInsereCampos.Parameters.AddWithValue("@lan_dif_status", "A");
							cmdInsereCampos.Parameters.AddWithValue("@lan_controlar_dif", "N");
						}
						else
						{
							// `tov_seq` and `cl_seq` are set to 0, and the installment number is
							// stored in `lan_parcela_contador` instead of `apoepar_num_parcela`.
							cmdInsereCampos.CommandText = "INSERT INTO lancamentos_outros (apoe_num_proposta, corretor, ramo, sub_ramo, tov_seq, lan_parcela_contador, tipo_lancamento, cl_seq, lan_valor_recebido, lan_status) VALUES (@apoe_num_proposta, @corretor, @ramo, @sub_ramo, @tov_seq, @lan_parcela_contador,  @tipo_lancamento, @cl_seq, @lan_valor_recebido, @lan_status)";
							cmdInsereCampos.Parameters.AddWithValue("@apoe_num_proposta", apoe_num_proposta);
							cmdInsereCampos.Parameters.AddWithValue("@corretor", corretor);
							cmdInsereCampos.Parameters.AddWithValue("@ramo", ramo);
							cmdInsereCampos.Parameters.AddWithValue("@sub_ramo", sub_ramo);
							cmdInsereCampos.Parameters.AddWithValue("@tov_seq", 0);
							cmdInsereCampos.Parameters.AddWithValue("@lan_parcela_contador", contador_parcela);
							cmdInsereCampos.Parameters.AddWithValue("@tipo_lancamento", "N");
							cmdInsereCampos.Parameters.AddWithValue("@cl_seq", 0);
							cmdInsereCampos.Parameters.AddWithValue("@lan_valor_recebido", 0);
							cmdInsereCampos.Parameters.AddWithValue("@lan_status", "A");
						}
						cmdInsereCampos.ExecuteNonQuery();
						cmdInsereCampos.Dispose();
					}

					subramo_contador += 1;
				}

			}
			catch (Exception err)
			{
				// Rows already inserted stay in the transaction, and this method does not roll
				// them back.
				this.registrarErro(dsDataset, "Insere Lançamentos no banco de dados", err.Message);
				throw new Exception("Inclusão Lançamentos BD - " + err.Message);
			}

			return true;
		}

	}
}
