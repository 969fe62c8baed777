// SQL Server stand-in (stubs/SqlServer): the SQLite database behind the TDS server. Runs translated
// statements under one lock, gives each result column its T-SQL type (declared column types kept by
// SQLite, else the type of the select expression, else the values) and keeps transactions as savepoints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
	sealed class Coluna
	{
		public string Nome;
		public TipoSql Tipo;
		public Coluna(string nome, TipoSql tipo) { Nome = nome; Tipo = tipo; }
	}

	/// <summary>What one statement or procedure gives back.</summary>
	sealed class Resultado
	{
		public List<Coluna> Colunas;                  // a result set when not null
		public List<object[]> Linhas = new List<object[]>();
		public long Afetadas = -1;                    // DONE row count
		public int Comando;                           // DONE CurCmd
		public int? Retorno;                          // RETURNSTATUS of a procedure
		public byte Transacao;                        // ENVCHANGE 8 begin, 9 commit, 10 rollback
	}

	/// <summary>State of one client connection that the database needs.</summary>
	sealed class Sessao
	{
		public int Spid;
		public string Banco = "master", Host = "", Programa = "", Usuario = "";
		public string Savepoint;
		public long TransacaoId;
		public DateTime Inicio = DateTime.Now;
	}

	sealed class Banco
	{
		public readonly object Trava = new object();
		public readonly SqliteConnection Con;
		public readonly List<Sessao> Sessoes = new List<Sessao>();
		readonly List<string> savepoints = new List<string>();
		Dictionary<string, Dictionary<string, TipoSql>> catalogo;
		long proximaTransacao;

		public Banco(string arquivo, bool novo, string[] scripts)
		{
			if (novo)
				foreach (string f in new[] { "", "-wal", "-shm", "-journal" })
					if (File.Exists(arquivo + f)) File.Delete(arquivo + f);
			bool criar = !File.Exists(arquivo);
			Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(arquivo)));
			Con = new SqliteConnection(new SqliteConnectionStringBuilder { DataSource = arquivo, Pooling = false }.ToString());
			Con.Open();
			Funcoes.Registrar(Con);
			Sql("PRAGMA journal_mode=WAL; PRAGMA synchronous=NORMAL");
			if (!criar) return;
			foreach (string s in scripts)
			{
				if (!File.Exists(s)) { Console.Error.WriteLine("warning: script not found: " + s); continue; }
				Sql("BEGIN");
				Script(File.ReadAllText(s), s);
				if (SQLitePCL.raw.sqlite3_get_autocommit(Con.Handle) == 0) Sql("COMMIT");
			}
		}

		void Sql(string sql)
		{
			using var cmd = Con.CreateCommand();
			cmd.CommandText = sql;
			cmd.ExecuteNonQuery();
		}

		/// <summary>Runs a T-SQL script statement by statement; a failing statement is reported and skipped.</summary>
		void Script(string texto, string nome)
		{
			var sessao = new Sessao();
			foreach (var st in Tradutor.Separar(Tradutor.Tokens(texto)))
			{
				try
				{
					Executar(new List<List<Tok>> { st }, new Dictionary<string, object>(), null, sessao, new List<Resultado>());
				}
				catch (Exception e)
				{
					string txt = Tradutor.Texto(st);
					Console.Error.WriteLine("warning: " + nome + ": " + e.Message + " in: " + (txt.Length > 200 ? txt.Substring(0, 200) + "..." : txt));
				}
			}
		}

		Dictionary<string, Dictionary<string, TipoSql>> Catalogo()
		{
			if (catalogo != null) return catalogo;
			var c = new Dictionary<string, Dictionary<string, TipoSql>>(StringComparer.OrdinalIgnoreCase);
			var tabelas = new List<string>();
			using (var cmd = Con.CreateCommand())
			{
				cmd.CommandText = "SELECT name FROM sqlite_master WHERE type IN ('table','view') UNION SELECT name FROM sqlite_temp_master WHERE type = 'table'";
				using var r = cmd.ExecuteReader();
				while (r.Read()) tabelas.Add(r.GetString(0));
			}
			foreach (string t in tabelas)
			{
				var cols = new Dictionary<string, TipoSql>(StringComparer.OrdinalIgnoreCase);
				using var cmd = Con.CreateCommand();
				cmd.CommandText = "SELECT name, type FROM pragma_table_info(@t)";
				cmd.Parameters.AddWithValue("@t", t);
				using var r = cmd.ExecuteReader();
				while (r.Read()) cols[r.GetString(0)] = TipoSql.De(r.GetString(1));
				c[t] = cols;
			}
			return catalogo = c;
		}

		/// <summary>SQLite query with name/value pairs, for the procedures.</summary>
		public List<object[]> Q(string sql, params object[] kv)
		{
			using var cmd = Comando(sql, kv);
			using var r = cmd.ExecuteReader();
			var l = new List<object[]>();
			while (r.Read())
			{
				var v = new object[r.FieldCount];
				r.GetValues(v);
				l.Add(v);
			}
			return l;
		}

		public int X(string sql, params object[] kv)
		{
			using var cmd = Comando(sql, kv);
			return cmd.ExecuteNonQuery();
		}

		SqliteCommand Comando(string sql, object[] kv)
		{
			var cmd = Con.CreateCommand();
			cmd.CommandText = sql;
			for (int i = 0; i + 1 < kv.Length; i += 2) cmd.Parameters.AddWithValue((string)kv[i], Conv.Armazenar(kv[i + 1]));
			return cmd;
		}

		// ---------------------------------------------------------------- batches

		/// <summary>Runs a T-SQL batch; results go to saida as they come, an error is thrown after them.</summary>
		public void Lote(string sql, Dictionary<string, object> pars, Dictionary<string, TipoSql> tipos, Sessao s, List<Resultado> saida)
		{
			Executar(Tradutor.Separar(Tradutor.Tokens(sql)), pars, tipos, s, saida);
		}

		void Executar(List<List<Tok>> instrucoes, Dictionary<string, object> pars, Dictionary<string, TipoSql> tipos, Sessao s, List<Resultado> saida)
		{
			foreach (var st in instrucoes)
			{
				Instrucao ins = Tradutor.Traduzir(st);
				switch (ins.Tipo)
				{
					case "NOOP":
						break;
					case "BEGIN":
						saida.Add(Iniciar(s));
						break;
					case "COMMIT":
						saida.Add(Terminar(s, true));
						break;
					case "ROLLBACK":
						saida.Add(Terminar(s, false));
						break;
					case "EXEC":
						Exec(ins.Toks, pars, s, saida);
						break;
					case "DDL":
						if (ins.Sql != null) Consulta(ins, pars, tipos);
						catalogo = null;
						saida.Add(new Resultado());
						break;
					default:
						saida.Add(Consulta(ins, pars, tipos));
						break;
				}
			}
		}

		/// <summary>EXEC name @a = v, ... (values are literals or parameters of the batch).</summary>
		void Exec(List<Tok> t, Dictionary<string, object> pars, Sessao s, List<Resultado> saida)
		{
			int j = 0;
			string nome = t[j++].T;
			while (j + 1 < t.Count && t[j].Is(".")) { nome = t[j + 1].T; j += 2; }
			var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			foreach (var a in Tradutor.Dividir(t, j, t.Count).Where(a => a.Count > 0))
			{
				var v = a.Count > 2 && a[1].Is("=") ? a[2] : a[0];
				object valor = v.K == TT.Param ? (pars.TryGetValue(v.T, out object p) ? p : null) : v.K == TT.Num ? Conv.Dbl(v.T) : v.K == TT.Str ? v.T : null;
				// Only arguments written as @name = value reach the procedure; a positional
				// argument is dropped. SQL Server binds positional arguments to the procedure's
				// parameters in order.
				if (a.Count > 2 && a[1].Is("=")) args[a[0].T] = valor;
			}
			var r = Procedimento(nome, args, new Dictionary<string, object>(), s);
			saida.AddRange(r);
		}

		public List<Resultado> Procedimento(string nome, Dictionary<string, object> args, Dictionary<string, object> saidas, Sessao s)
		{
			if (nome.StartsWith("dbo.", StringComparison.OrdinalIgnoreCase)) nome = nome.Substring(4);
			nome = nome.Trim('[', ']');
			// Both sp_who and sp_who2 get the same sp_who2-shaped result here. SQL Server's sp_who
			// returns its own, smaller set of columns.
			if (nome.Equals("sp_who2", StringComparison.OrdinalIgnoreCase) || nome.Equals("sp_who", StringComparison.OrdinalIgnoreCase)) return Who();
			var r = Aspnet.Chamar(this, nome, args, saidas);
			if (r == null) throw new ErroSql(2812, "Could not find stored procedure '" + nome + "'.");
			return r;
		}

		/// <summary>sp_who2: the sessions connected now.</summary>
		List<Resultado> Who()
		{
			var r = new Resultado { Comando = 0xC1 };
			r.Colunas = new[] { "SPID", "Status", "Login", "HostName", "BlkBy", "DBName", "Command", "CPUTime", "DiskIO", "LastBatch", "ProgramName", "SPID", "REQUESTID" }
				.Select(n => new Coluna(n, n == "CPUTime" || n == "DiskIO" || n == "REQUESTID" ? TipoSql.Int : TipoSql.NVarChar)).ToList();
			lock (Sessoes)
				foreach (Sessao x in Sessoes)
					r.Linhas.Add(new object[] { x.Spid.ToString(), "sleeping", x.Usuario, x.Host, "  .", x.Banco, "AWAITING COMMAND", 0L, 0L, x.Inicio.ToString("MM/dd HH:mm:ss"), x.Programa, x.Spid.ToString(), 0L });
			r.Afetadas = r.Linhas.Count;
			return new List<Resultado> { r };
		}

		// ---------------------------------------------------------------- transactions

		public Resultado Iniciar(Sessao s)
		{
			// A BEGIN while the session already has a transaction opens nothing. SQL Server raises
			// @@TRANCOUNT instead, and a later COMMIT only lowers it; here the first COMMIT ends
			// the whole transaction.
			if (s.Savepoint == null)
			{
				s.TransacaoId = ++proximaTransacao;
				s.Savepoint = "tran" + s.TransacaoId;
				Sql("SAVEPOINT " + s.Savepoint);
				savepoints.Add(s.Savepoint);
			}
			return new Resultado { Transacao = 8 };
		}

		public Resultado Terminar(Sessao s, bool confirmar)
		{
			int i = s.Savepoint == null ? -1 : savepoints.IndexOf(s.Savepoint);
			// A COMMIT or ROLLBACK with no open transaction still reports success here. SQL Server
			// raises error 3902 for the COMMIT and 3903 for the ROLLBACK.
			if (i >= 0)
			{
				// All sessions share one SQLite connection. Rolling back to this savepoint also
				// undoes changes other sessions made after it, and the RemoveRange below drops
				// their later savepoints too. In SQL Server a rollback touches only its own
				// session's work.
				if (!confirmar) Sql("ROLLBACK TO " + s.Savepoint);
				Sql("RELEASE " + s.Savepoint);
				savepoints.RemoveRange(i, savepoints.Count - i);
			}
			s.Savepoint = null;
			return new Resultado { Transacao = (byte)(confirmar ? 9 : 10) };
		}

		// ---------------------------------------------------------------- statements

		Resultado Consulta(Instrucao ins, Dictionary<string, object> pars, Dictionary<string, TipoSql> tipos)
		{
			using var cmd = Con.CreateCommand();
			cmd.CommandText = ins.Sql;
			foreach (var p in pars) cmd.Parameters.AddWithValue(p.Key, p.Value ?? DBNull.Value);
			var res = new Resultado { Comando = ins.Tipo == "SELECT" ? 0xC1 : ins.Tipo == "INSERT" ? 0xC3 : ins.Tipo == "DELETE" ? 0xC4 : ins.Tipo == "UPDATE" ? 0xC5 : 0 };
			try
			{
				using var r = cmd.ExecuteReader();
				if (r.FieldCount == 0)
				{
					res.Afetadas = ins.Tipo == "DDL" ? -1 : r.RecordsAffected;
					return res;
				}
				int n = r.FieldCount;
				var decl = new TipoSql[n];
				for (int i = 0; i < n; i++)
				{
					try { decl[i] = TipoSql.De(r.GetDataTypeName(i)); } catch (Exception) { }
				}
				while (r.Read())
				{
					var v = new object[n];
					r.GetValues(v);
					res.Linhas.Add(v);
				}
				res.Colunas = new List<Coluna>();
				bool posicional = true;
				for (int i = 0; i < n; i++)
				{
					List<Tok> item = posicional && ins.Itens != null && i < ins.Itens.Count ? ins.Itens[i] : null;
					if (item != null && item.Count > 0 && item[item.Count - 1].Is("*")) { posicional = false; item = null; }
					string nome = r.GetName(i);
					// SQLite names a column repeated inside a parenthesised join "x:1"; SQL Server keeps "x".
					int dois = nome.LastIndexOf(':');
					if (dois > 0 && nome.Substring(dois + 1).All(char.IsDigit)) nome = nome.Substring(0, dois);
					if (item != null && ins.Alias[i] == null && !Simples(item)) nome = "";
					TipoSql t = decl[i] ?? (item != null ? Inferir(item, ins, tipos) : null);
					res.Colunas.Add(new Coluna(nome, Ajustar(t, res.Linhas, i)));
				}
				res.Afetadas = res.Linhas.Count;
				return res;
			}
			catch (SqliteException e)
			{
				Console.Error.WriteLine("sqlite: " + ins.Sql);
				throw Erro(e);
			}
		}

		/// <summary>A column reference, maybe in parentheses: it keeps its name as a result column.</summary>
		static bool Simples(List<Tok> e)
		{
			while (e.Count > 2 && e[0].Is("(") && Tradutor.Par(e, 0) == e.Count - 1) e = e.GetRange(1, e.Count - 2);
			return e.Count == 1 && e[0].K != TT.Str && e[0].K != TT.Num || e.Count == 3 && e[1].Is(".");
		}

		static ErroSql Erro(SqliteException e)
		{
			string m = e.Message.Replace("SQLite Error " + e.SqliteErrorCode + ": ", "").Trim('\'', '.');
			if (e.SqliteErrorCode == 19)
			{
				if (m.Contains("NOT NULL")) return new ErroSql(515, "Cannot insert the value NULL into column '" + m.Substring(m.LastIndexOf('.') + 1) + "'; column does not allow nulls. INSERT fails.");
				// Every UNIQUE or PRIMARY KEY failure becomes error 2627 with a primary-key
				// message. SQL Server gives 2601 for a duplicate in a unique index and names the
				// constraint or index involved.
				if (m.Contains("UNIQUE") || m.Contains("PRIMARY")) return new ErroSql(2627, "Violation of PRIMARY KEY constraint. Cannot insert duplicate key (" + m + ").");
				return new ErroSql(547, "The statement conflicted with a constraint (" + m + ").");
			}
			if (m.StartsWith("no such table")) return new ErroSql(208, "Invalid object name '" + m.Substring(m.IndexOf(':') + 1).Trim() + "'.");
			if (m.StartsWith("no such column")) return new ErroSql(207, "Invalid column name '" + m.Substring(m.IndexOf(':') + 1).Trim() + "'.");
			if (m.Contains("syntax error")) return new ErroSql(102, "Incorrect syntax (" + m + ").");
			return new ErroSql(50000, m);
		}

		/// <summary>Keeps the inferred type when every value converts to it, else takes one from the values.</summary>
		static TipoSql Ajustar(TipoSql t, List<object[]> linhas, int i)
		{
			if (t != null && linhas.All(l => t.Aceita(l[i])))
			{
				if (t.Nome == "decimal")
				{
					int digitos = linhas.Select(l => l[i] is DBNull ? 0 : Math.Abs(Math.Round(Conv.Dec(l[i]), t.Escala)).ToString("0.#############").Split('.')[0].Length).DefaultIfEmpty(0).Max();
					if (digitos > t.Prec - t.Escala) t = new TipoSql("decimal", 0, 38, t.Escala);
				}
				return t;
			}
			var vals = linhas.Select(l => l[i]).Where(v => !(v is DBNull)).ToList();
			if (vals.Count == 0) return t ?? TipoSql.Int;
			if (vals.All(v => v is long)) return vals.All(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? TipoSql.Int : TipoSql.BigInt;
			if (vals.All(v => v is long || v is double)) return TipoSql.Float;
			if (vals.All(v => v is byte[])) return TipoSql.VarBinary;
			return TipoSql.NVarChar;
		}

		// ---------------------------------------------------------------- types of expressions

		TipoSql Inferir(List<Tok> e, Instrucao ins, Dictionary<string, TipoSql> tipos)
		{
			if (e.Count == 0) return null;
			if (e[0].Is("(") && Tradutor.Par(e, 0) == e.Count - 1)
			{
				var dentro = e.GetRange(1, e.Count - 2);
				if (dentro.Count > 0 && dentro[0].Is("SELECT"))
				{
					int a = 1;
					while (a < dentro.Count && dentro[a].IsAny("DISTINCT", "ALL", "TOP")) a += dentro[a].Is("TOP") ? 2 : 1;
					var sub = Tradutor.Dividir(dentro, a, dentro.Count)[0];
					int fim = sub.FindIndex(x => x.IsAny("FROM", "AS"));
					return Inferir(fim < 0 ? sub : sub.GetRange(0, fim), ins, tipos);
				}
				return Inferir(dentro, ins, tipos);
			}
			if (e.Count == 1)
			{
				Tok x = e[0];
				switch (x.K)
				{
					case TT.Num:
						if (x.T.IndexOfAny(new[] { 'e', 'E' }) >= 0) return TipoSql.Float;
						int p = x.T.IndexOf('.');
						if (p >= 0) return new TipoSql("decimal", 0, Math.Max(x.T.Length - 1, 1), x.T.Length - p - 1);
						return long.TryParse(x.T, out long l) && l <= int.MaxValue ? TipoSql.Int : new TipoSql("decimal", 0, 38, 0);
					case TT.Str: return new TipoSql("nvarchar", Math.Max(x.T.Length, 1));
					case TT.Param: return tipos != null && tipos.TryGetValue(x.T, out TipoSql tp) ? tp : null;
					case TT.Ident:
					case TT.QIdent: return Coluna(null, x.T, ins);
				}
				return null;
			}
			if (e.Count == 3 && e[1].Is(".")) return Coluna(e[0].T, e[2].T, ins);
			if (e[0].K == TT.Ident && e[1].Is("(") && Tradutor.Par(e, 1) == e.Count - 1)
			{
				var args = Tradutor.Dividir(e, 2, e.Count - 1);
				TipoSql a0 = null;
				TipoSql A0() { return a0 ??= Inferir(args[0].Where(x => !x.Is("DISTINCT")).ToList(), ins, tipos); }
				switch (e[0].Up)
				{
					case "COUNT": return TipoSql.Int;
					case "COUNT_BIG": return TipoSql.BigInt;
					case "SUM":
					case "AVG":
						if (A0() == null) return null;
						if (a0.Nome == "smallint" || a0.Nome == "tinyint") return TipoSql.Int;
						if (a0.Nome == "decimal") return new TipoSql("decimal", 0, 38, e[0].Is("AVG") ? Math.Max(a0.Escala, 6) : a0.Escala);
						return a0.Nome == "real" ? TipoSql.Float : a0;
					case "MAX":
					case "MIN":
					case "ABS":
					case "ROUND":
					case "FLOOR":
					case "CEILING":
						return A0();
					case "ISNULL":
					case "COALESCE":
					case "NULLIF":
						return A0() ?? (args.Count > 1 ? Inferir(args[1], ins, tipos) : null);
					case "CAST":
						int asx = args[0].FindLastIndex(x => x.Is("AS"));
						return asx < 0 ? null : TipoSql.De(Tradutor.Texto(args[0].Skip(asx + 1)));
					case "CONVERT": return TipoSql.De(Tradutor.Texto(args[0]));
					case "GETDATE":
					case "GETUTCDATE":
					case "DATEADD":
						return TipoSql.DateTime;
					case "DATEDIFF":
					case "YEAR":
					case "MONTH":
					case "DAY":
					case "LEN":
					case "CHARINDEX":
						return TipoSql.Int;
					case "NEWID": return TipoSql.Guid;
					case "UPPER":
					case "LOWER":
					case "SUBSTRING":
					case "REPLACE":
					case "LEFT":
					case "RIGHT":
					case "LTRIM":
					case "RTRIM":
					case "CHAR":
					case "NCHAR":
					case "STR":
					case "REPLICATE":
					case "DATENAME":
						return TipoSql.NVarChar;
				}
				return null;
			}
			if (e[0].Is("CASE"))
			{
				// SQL Server gives CASE the type of highest precedence among its THEN and ELSE results.
				var ramos = new List<TipoSql>();
				int inicio = -1, d = 0;
				for (int j = 1; j < e.Count; j++)
				{
					if (e[j].Is("(")) { j = Tradutor.Par(e, j); continue; }
					if (e[j].Is("CASE")) d++;
					else if (d > 0 && e[j].Is("END")) d--;
					else if (d == 0 && e[j].IsAny("WHEN", "ELSE", "END"))
					{
						if (inicio >= 0 && !(j == inicio + 1 && e[inicio].Is("NULL"))) ramos.Add(Inferir(e.GetRange(inicio, j - inicio), ins, tipos));
						inicio = -1;
					}
					if (d == 0 && e[j].IsAny("THEN", "ELSE")) inicio = j + 1;
				}
				return ramos.Count == 0 ? null : Precedencia(ramos, 0);
			}
			// arithmetic at depth 0
			var partes = new List<List<Tok>>();
			var ops = new List<string>();
			var cur = new List<Tok>();
			for (int j = 0; j < e.Count; j++)
			{
				if (e[j].Is("(")) { int m = Tradutor.Par(e, j); cur.AddRange(e.GetRange(j, m - j + 1)); j = m; continue; }
				if (e[j].K == TT.Op && "+-*/%".Contains(e[j].T) && cur.Count > 0 && !(cur[cur.Count - 1].K == TT.Op && cur[cur.Count - 1].T != ")"))
				{
					partes.Add(cur); ops.Add(e[j].T); cur = new List<Tok>(); continue;
				}
				if (e[j].K == TT.Op && e[j].T == "-" && cur.Count == 0) continue;
				cur.Add(e[j]);
			}
			partes.Add(cur);
			if (partes.Count == 1) return partes[0].Count < e.Count ? Inferir(partes[0], ins, tipos) : null;
			// A decimal quotient keeps at least 6 decimal places, as on SQL Server.
			return Precedencia(partes.Select(p => Inferir(p, ins, tipos)).ToList(), ops.Contains("/") ? 6 : 0);
		}

		/// <summary>The type of mixed operands by SQL Server's precedence (float, decimal, bigint, int); null when one is unknown.</summary>
		static TipoSql Precedencia(List<TipoSql> ts, int escalaMinima)
		{
			if (ts.Any(t => t == null)) return null;
			if (ts.All(t => t.Texto)) return TipoSql.NVarChar;
			ts = ts.Where(t => !t.Texto).ToList();
			if (ts.Any(t => t.Nome == "datetime")) return TipoSql.DateTime;
			if (ts.Any(t => t.Nome == "float" || t.Nome == "real")) return TipoSql.Float;
			if (ts.Any(t => t.Nome == "decimal" || t.Nome == "money")) return new TipoSql("decimal", 0, 38, Math.Max(escalaMinima, ts.Max(t => t.Nome == "decimal" || t.Nome == "money" ? t.Escala : 0)));
			if (ts.Any(t => t.Nome == "bigint")) return TipoSql.BigInt;
			return ts.All(t => t.Numerico) ? TipoSql.Int : null;
		}

		TipoSql Coluna(string qual, string nome, Instrucao ins)
		{
			var cat = Catalogo();
			if (qual != null)
			{
				string tab = ins.Tabelas.TryGetValue(qual, out string t) ? t : qual;
				return cat.TryGetValue(tab, out var cols) && cols.TryGetValue(nome, out TipoSql tp) ? tp : null;
			}
			foreach (string tab in ins.Tabelas.Values.Distinct())
				if (cat.TryGetValue(tab, out var cols) && cols.TryGetValue(nome, out TipoSql tp)) return tp;
			return null;
		}
	}
}
