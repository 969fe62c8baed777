using System;
using System.Data.SqlClient;
using Meldarel.Lib;
using Meldarel.Lib.Constantes;

namespace Meldarel.Lib
{
	/// <summary>
	/// Hands out numbers from a sequence table whose rows hold a name, an initial value, the
	/// current value and an increment. Except for getProximoInt and getMenorSeqLivre, every method
	/// runs on the connection and optional transaction given to the constructor, so the caller owns
	/// opening, committing and closing them.
	/// </summary>
	public class CSequencias
	{
		SqlConnection conn;
		SqlTransaction transacao;
		SqlCommand cmdSequence;
		SqlDataReader drSequence;
		string _TableName;
		int CodigoProdutor;
		int SequenciaContaCorrente;
		int NumContaCorrente;
		int NumBordero;
		string _connectionString;

		#region CSequencia
		/// <summary>
		/// Inicializa o objeto com nome da tabela de sequencias e uma transacao , caso desejado participar de uma transacao existente
		/// </summary>
		/// <param name="conn">conexão com o banco</param>
		/// <param name="tableName">tabela de sequencias a ser utilizada, caso não seja indicada utilizará a dbo.sequencias</param>
		/// <param name="transacao">transacao ativa caso deseje participar de uma transacao. opcional</param>
		public CSequencias(SqlConnection conn, SqlTransaction transacao = null, string tableName = "sequencias")
		{

			// conn must not be null, because its connection string is read before any check runs.
			this._TableName = tableName;
			this._connectionString = conn.ConnectionString;
			this.conn = conn;
			if (transacao != null)
				this.transacao = transacao;
			if (string.IsNullOrEmpty(tableName))
				throw new Exception("Tabela da Sequencia não definida...");

		}
		#endregion

		#region criaSequencia
		/// <summary>
		/// Inserts a row whose current value equals initialValue, so the next read of that row
		/// starts from there. The name is lower-cased and cut at the first dot, so "Clientes.x" is
		/// stored as "clientes". The insert targets the table name the constructor got. Any
		/// failure is rethrown with a fixed message and the original
		/// error is dropped.
		/// </summary>
		public bool criaSequencia(string sequenceName, int initialValue, int Increment, SqlConnection conn) // fizer isso pois estava dando erro de ja exisitir uma propriedade criada (cmdSequence)
		{
			SqlCommand cmdSequence;
			sequenceName = sequenceName.ToLower(); // converter nome da sequence para minusculo
			if (sequenceName.IndexOf('.') > -1)
				sequenceName = sequenceName.Substring(0, sequenceName.IndexOf('.'));

			try
			{
				cmdSequence = new SqlCommand("insert into " + this._TableName + " (sequencia,seq_val_inicial,seq_val_sequencia,seq_val_incremento) values  (@sequencia," + initialValue + "," + initialValue + "," + Increment + ")", conn);
				using (cmdSequence)
				{
					// When called from getProximoInt, this field holds the transaction begun
					// there, so the new row commits or rolls back together with it.
					cmdSequence.Transaction = this.transacao;
					cmdSequence.Parameters.AddWithValue("@sequencia", sequenceName);
					cmdSequence.ExecuteNonQuery();
				}
				return true;
			}
			catch
			{
				throw new Exception("Erro ao Inserir na Nova Sequence");
			}
		}
		#endregion criaSequencia

		#region GetNextInteger
		/// <summary>
		/// utiliza a tabela sequencias para criar multiplas sequenciais no banco
		/// </summary>
		/// <param name="sequenceName">Nome da sequencia</param>
		/// <returns>Retorno como INT</returns>
		public int getProximoInt(string sequenceName)
		{
			// Opens its own connection from the stored connection string and its own transaction,
			// so the number is committed apart from any caller transaction. It keeps that
			// transaction in this.transacao only while it runs and then restores the previous one.
			// When the read or update fails, the inner catch rolls back and rethrows.
			int Retorno = -1;
			SqlTransaction transacaoAnterior = this.transacao;

			using (SqlConnection conn = new SqlConnection(this.conn.ConnectionString))
			{
				string _sequencename = sequenceName.ToLower(); // converter nome da sequence para minusculo
				if (_sequencename.IndexOf(".") > -1)
					_sequencename = _sequencename.Substring(0, _sequencename.IndexOf("."));

				try
				{
					if (conn != null)
					{
						this.cmdSequence = new SqlCommand();
						conn.Open();

						try
						{
							using (cmdSequence)
							{

								transacao = conn.BeginTransaction(System.Data.IsolationLevel.ReadCommitted);
								cmdSequence.Connection = conn;
								cmdSequence.Transaction = transacao;
								cmdSequence.CommandTimeout = CWB.TIMEOUT_SQLCOMMAND;
								try
								{
									// Reads the whole table with an exclusive table lock that is
									// held until commit. Concurrent callers wait here and cannot
									// read the same current value. The reader is closed at once
									// because only the lock matters.
									cmdSequence.CommandText = "SELECT seq_val_sequencia   FROM " + this._TableName + "  WITH (tablockx)";
									drSequence = cmdSequence.ExecuteReader();
									drSequence.Dispose();
									cmdSequence.CommandText = "SELECT seq_val_sequencia   FROM " + this._TableName + " WHERE sequencia = @sequencia";
									cmdSequence.Parameters.AddWithValue("@sequencia", _sequencename);
									drSequence = cmdSequence.ExecuteReader();

									// A missing sequence is created with start 1 and increment 1,
									// and 1 is returned.
									if (!drSequence.HasRows)                    // se sequencia não existe cria ela
									{
										drSequence.Close();
										if (this.criaSequencia(sequenceName, 1, 1, conn))
											Retorno = 1;
									}
									else
									{
										drSequence.Read();

										// The next value is always the current value plus one, and
										// the stored increment is not used. For example, a stored
										// 41 returns 42 and writes 42 back.
										Retorno = (int)drSequence["seq_val_sequencia"] + 1;
										drSequence.Close();
										cmdSequence.Connection = conn;
										cmdSequence.Transaction = transacao;
										cmdSequence.CommandText = "UPDATE " + this._TableName + "   SET seq_val_sequencia = " + Retorno + " WHERE sequencia = @sequencia";

										cmdSequence.ExecuteNonQuery();
									}
									drSequence.Close();
									transacao.Commit();
								}
								catch
								{
									transacao.Rollback();
									throw;
								}
							}
						}
						finally
						{
							this.transacao = transacaoAnterior;
							drSequence.Dispose();
							conn.Dispose();
						}
						return Retorno;
					}

				}
				catch (Exception ex)
				{
					throw new Exception("Erro na geração da nova Sequencia: \n" + ex.Message);
				}
			}
			return Retorno;
		}
		#endregion GetNextInteger

		#region GetNextString
		/// <summary>
		/// Left-pads the number with zeros to tamanho characters, so 42 with tamanho 6 gives
		/// "000042". Substring throws ArgumentOutOfRangeException when tamanho is shorter than the
		/// number or needs more than 23 zeros.
		/// </summary>
		public string getProximoStr(string sequenceName, int tamanho)
		{
			string Retorno = getProximoInt(sequenceName).ToString();
			Retorno = "00000000000000000000000".Substring(0, tamanho - Retorno.Length) + Retorno;
			return Retorno;
		}
		#endregion GetNextString

		#region getMenorSeqLivre
		/// <summary>
		/// Reserves the lowest free number in clientes_seq_livres by stamping it with
		/// chaveAleatoria. A row whose key is "0" counts as free. When no row carries the key, a
		/// new number comes from getProximoInt(nomeSequencia) and is stored with that key.
		/// </summary>
		public int getMenorSeqLivre(string chaveAleatoria, string nomeSequencia)
		{
			int Retorno;
			SqlConnection sqlConnection = new SqlConnection(this._connectionString);
			SqlCommand command;
			SqlDataReader dr;
			int proximoInt;
			try
			{
				sqlConnection.Open();
				command = new SqlCommand();
				command.Connection = sqlConnection;
				// Free rows whose number already belongs to a client in clientes are removed
				// first, so they are never handed out again.
				command.CommandText = "DELETE clientes_seq_livres " +
									  " FROM clientes_seq_livres cl, clientes c " +
									  " WHERE cl.csl_seq = c.cliente " +
									  " and        cl.csl_chave_aleatoria = " + cTelveTro.QuotedStr("0");
				command.ExecuteNonQuery();
				command.Dispose();
				command = new SqlCommand();
				command.Connection = sqlConnection;
				// Each call claims at most one row, the MIN of the free ones. The key then finds
				// that row in the SELECT that follows.
				command.CommandText = "UPDATE clientes_seq_livres " +
									  "   SET csl_chave_aleatoria = @chave" +
									  " WHERE csl_seq = (SELECT MIN(csl_seq) " +
									  "                    FROM clientes_seq_livres " +
									  "                    WHERE csl_chave_aleatoria = " + cTelveTro.QuotedStr("0") + ")";
				command.Parameters.AddWithValue("@chave", chaveAleatoria);
				command.ExecuteNonQuery();
				command.Dispose();
				command = new SqlCommand();
				command.Connection = sqlConnection;
				command.CommandText = "SELECT csl_seq " +
									  "  FROM clientes_seq_livres " +
									  " WHERE csl_chave_aleatoria = @chave";
				command.Parameters.AddWithValue("@chave", chaveAleatoria);
				dr = command.ExecuteReader();
				using (dr)
				{
					if (dr.Read())
					{
						#region Sequencial Menor nao existente
						Retorno = (int)dr["csl_seq"];
						#endregion Sequencial Menor nao existente
					}
					else
					{
						#region Chave Aleatoria nao existente
						dr.Close();
						proximoInt = this.getProximoInt(nomeSequencia);
						command = new SqlCommand();
						command.Connection = sqlConnection;
						command.CommandText = "INSERT INTO clientes_seq_livres values (" +
											  proximoInt + "," +
											  "@chave)";
						command.Parameters.AddWithValue("@chave", chaveAleatoria);
						command.ExecuteNonQuery();
						Retorno = proximoInt;
						#endregion Chave Aleatoria nao existente
					}
				}
				command.Dispose();
			}
			catch
			{
				throw new Exception("Erro ao buscar sequencial.");
			}
			finally
			{
				sqlConnection.Dispose();
			}
			return Retorno;
		}
		#endregion getMenorSeqLivre

		#region insereSeqExcluido
		public void insereSeqExcluido(int Seq)
		{
			throw new Exception("Implementar método");
		}
		#endregion insereSeqExcluido

		#region GetProximoCodigoProdutor
		/// <summary>
		/// Reads the 'produtores' row and writes back that value plus one, returning the new value
		/// (stored 41 gives 42). The select takes an update lock on the row that the caller's
		/// transaction holds to its end, so a concurrent caller waits for the written value and
		/// never reads the same one. A missing row makes Read return false,
		/// and the indexer throws inside the lookup catch.
		/// </summary>
		public int getProximoProdutor()
		{
			SqlCommand command = new SqlCommand();
			{

				try
				{
					command.Connection = conn;
					command.Transaction = transacao;

					// pesquisa o proximo codigo
					command.CommandText = "select seq_val_sequencia from sequencias with (updlock) where sequencia = 'produtores'";
					SqlDataReader dr = command.ExecuteReader();

					dr.Read();
					CodigoProdutor = Convert.ToInt32(dr["seq_val_sequencia"].ToString());
					dr.Close();
					dr.Dispose();


				}
				catch (Exception err)
				{
					throw new Exception("Nao foi possivel buscar o proximo codigo do Produtor. Erro: " + err.Message);
				}

				try
				{
					// incrementa a sequencia
					command.CommandText = "update sequencias set seq_val_sequencia = @sequencia where sequencia = 'produtores'";
					// The parameter goes on the same command that ran the select. That select had
					// no parameters, so @sequencia is the only one.
					command.Parameters.AddWithValue("@sequencia", (CodigoProdutor + 1));
					command.ExecuteNonQuery();
				}
				catch (Exception err)
				{
					throw new Exception("Nao foi possivel incrementar a sequencia de Produtor. Erro: " + err.Message);
				}
				finally
				{
					command.Dispose();
				}
			}
			return (CodigoProdutor + 1);
		}
		#endregion

		#region GetProximoSeqContaCorrente
		/// <summary>
		/// Same read-then-increment rule as getProximoProdutor, applied to the 'seq_cc' row.
		/// </summary>
		public int getProximoSeqContaCorrente()
		{
			SqlCommand command = new SqlCommand();

			try
			{
				command.Connection = conn;
				command.Transaction = transacao;

				// pesquisa o proximo codigo
				command.CommandText = "select seq_val_sequencia from sequencias with (updlock) where sequencia = 'seq_cc'";
				SqlDataReader dr = command.ExecuteReader();

				dr.Read();
				SequenciaContaCorrente = Convert.ToInt32(dr["seq_val_sequencia"].ToString());
				dr.Close();
				dr.Dispose();

			}
			catch (Exception err)
			{
				throw new Exception("Nao foi possivel buscar o proximo sequencial do Conta Corrente. Erro: " + err.Message);
			}

			try
			{
				// incrementa a sequencia
				command.CommandText = "update sequencias set seq_val_sequencia = @sequencia where sequencia = 'seq_cc'";
				command.Parameters.AddWithValue("@sequencia", (SequenciaContaCorrente + 1));
				command.ExecuteNonQuery();
			}
			catch (Exception err)
			{
				throw new Exception("Nao foi possivel incrementar a sequencia do Seq Conta Corrente. Erro: " + err.Message);
			}
			finally
			{
				command.Dispose();
			}

			return (SequenciaContaCorrente + 1);
		}
		#endregion

		#region GetProximoNumContaCorrente
		/// <summary>
		/// Keeps one sequence per calendar year, taken from the local clock, in the row
		/// 'seq_num_cc' followed by the four-digit year. Nothing here creates that row, so it must
		/// already exist for each new year.
		/// </summary>
		public string getProximoNumContaCorrente()
		{
			string ano = System.DateTime.Now.ToString("yyyy");
			SqlCommand command = new SqlCommand();

			try
			{
				command.Connection = conn;
				command.Transaction = transacao;

				// pesquisa o proximo codigo
				command.CommandText = "select seq_val_sequencia from sequencias with (updlock) where sequencia = 'seq_num_cc" + ano + "'";
				SqlDataReader dr = command.ExecuteReader();

				dr.Read();
				NumContaCorrente = Convert.ToInt32(dr["seq_val_sequencia"].ToString());
				dr.Close();
				dr.Dispose();

			}
			catch (Exception err)
			{
				throw new Exception("Nao foi possivel buscar o proximo codigo do Conta Corrente. Erro: " + err.Message);
			}

			try
			{
				// incrementa a sequencia
				command.CommandText = "update sequencias set seq_val_sequencia = @sequencia where sequencia = 'seq_num_cc" + ano + "'";
				command.Parameters.AddWithValue("@sequencia", (NumContaCorrente + 1));
				command.ExecuteNonQuery();
			}
			catch (Exception err)
			{
				throw new Exception("Nao foi possivel incrementar a sequencia do Conta Corrente. Erro: " + err.Message);
			}
			finally
			{
				command.Dispose();
			}

			// A stored 6 yields the year followed by "C00007". PadLeft only adds zeros, so values
			// past 99999 come out longer.
			return ano + "C" + (NumContaCorrente + 1).ToString().PadLeft(5, '0');
		}
		#endregion

		#region GetProximoBordero
		/// <summary>
		/// Keeps one sequence per year in the row 'bordero' followed by the four-digit year. A
		/// stored 6 yields the year followed by "-00007".
		/// </summary>
		public string getProximoBordero()
		{
			string ano = System.DateTime.Now.ToString("yyyy");
			SqlCommand command = new SqlCommand();

			try
			{
				command.Connection = conn;
				command.Transaction = transacao;

				// pesquisa o proximo codigo
				command.CommandText = "select seq_val_sequencia from sequencias with (updlock) where sequencia = 'bordero" + ano + "'";
				SqlDataReader dr = command.ExecuteReader();

				dr.Read();
				NumBordero = Convert.ToInt32(dr["seq_val_sequencia"].ToString());
				dr.Close();
				dr.Dispose();


			}
			catch (Exception err)
			{
				throw new Exception("Nao foi possivel buscar o proximo codigo do Bordero. Erro: " + err.Message);
			}

			try
			{
				// incrementa a sequencia
				command.CommandText = "update sequencias set seq_val_sequencia = @sequencia where sequencia = 'bordero" + ano + "'";
				command.Parameters.AddWithValue("@sequencia", (NumBordero + 1));
				command.ExecuteNonQuery();
			}
			catch (Exception err)
			{
				throw new Exception("Nao foi possivel incrementar a sequencia do Bordero. Erro: " + err.Message);
			}
			finally
			{
				command.Dispose();
			}

			return ano + "-" + (NumBordero + 1).ToString().PadLeft(5, '0');
		}
		#endregion

		#region GetProximoSeqDocumentoOLE
		/// <summary>
		/// Same read-then-increment rule, applied to the 'seq_doc_dae' row.
		/// </summary>
		public int getProximoSeqDocumentoOLE()
		{
			SqlCommand command = new SqlCommand();
			int sequenceInt;
			try
			{
				command.Connection = conn;
				command.Transaction = transacao;
				command.CommandText = "select seq_val_sequencia from sequencias with (updlock) where sequencia = 'seq_doc_dae'";
				SqlDataReader dr = command.ExecuteReader();

				dr.Read();
				sequenceInt = Convert.ToInt32(dr["seq_val_sequencia"].ToString());
				dr.Close();
				dr.Dispose();
			}
			catch
			{
				throw new Exception("Nao foi possivel buscar o próxima sequencial de Documento");
			}

			try
			{
				command.CommandText = "UPDATE sequencias SET seq_val_sequencia = @seq where sequencia = 'seq_doc_dae'";
				command.Parameters.AddWithValue("@seq", (sequenceInt + 1));
				command.ExecuteNonQuery();
			}
			catch (Exception err)
			{
				throw new Exception("Nao foi possivel atualizar a tabela de Sequencias. Erro: " + err.Message);
			}
			finally
			{
				command.Dispose();
			}

			return (sequenceInt + 1);
		}
		#endregion
	}
}
