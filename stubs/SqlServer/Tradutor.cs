// SQL Server stand-in (stubs/SqlServer): tokenizes the T-SQL the project sends and rewrites it into
// SQLite SQL (functions, TOP, alias = expr, DELETE/UPDATE ... FROM, string +, hints, brackets, types).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace SqlServerStandIn
{
	enum TT { Ident, QIdent, Str, Num, Param, Var, Op, Hex }

	sealed class Tok
	{
		public TT K;
		public string T;
		public Tok(TT k, string t) { K = k; T = t; }
		public bool Is(string s) { return (K == TT.Ident || K == TT.Op) && string.Equals(T, s, StringComparison.OrdinalIgnoreCase); }
		public bool IsAny(params string[] s) { foreach (string x in s) if (Is(x)) return true; return false; }
		public string Up { get { return T.ToUpperInvariant(); } }
		public string Sql()
		{
			switch (K)
			{
				case TT.QIdent: return "\"" + T.Replace("\"", "\"\"") + "\"";
				case TT.Str: return "'" + T.Replace("'", "''") + "'";
				case TT.Hex: return "X'" + T + "'";
				default: return T;
			}
		}
		public override string ToString() { return Sql(); }
	}

	/// <summary>One statement of a batch, translated.</summary>
	sealed class Instrucao
	{
		public string Tipo;               // SELECT, INSERT, UPDATE, DELETE, DDL, NOOP, BEGIN, COMMIT, ROLLBACK, EXEC
		public string Sql;                // SQLite text
		public List<List<Tok>> Itens;     // top-level select list (T-SQL), for result types
		public List<string> Alias;        // alias given to each item, or null
		public Dictionary<string, string> Tabelas = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase); // alias -> table
		public List<Tok> Toks;            // for EXEC
	}

	static class Tradutor
	{
		static readonly HashSet<string> Chaves = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
			"SELECT", "FROM", "WHERE", "AND", "OR", "NOT", "AS", "ON", "JOIN", "INNER", "LEFT", "RIGHT", "OUTER", "FULL", "CROSS",
			"GROUP", "BY", "ORDER", "HAVING", "UNION", "ALL", "DISTINCT", "TOP", "INTO", "VALUES", "SET", "UPDATE", "DELETE",
			"INSERT", "CASE", "WHEN", "THEN", "ELSE", "END", "IS", "IN", "LIKE", "BETWEEN", "EXISTS", "ASC", "DESC", "WITH",
			"EXCEPT", "INTERSECT", "ESCAPE", "COLLATE", "LIMIT", "IF", "BEGIN", "COMMIT", "ROLLBACK", "EXEC", "EXECUTE", "DECLARE",
			"CREATE", "DROP", "ALTER", "USE", "TRUNCATE", "PRINT", "RETURN", "OPTION" };

		static readonly HashSet<string> Inicios = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
			"SELECT", "INSERT", "UPDATE", "DELETE", "SET", "DECLARE", "CREATE", "DROP", "ALTER", "EXEC", "EXECUTE",
			"BEGIN", "COMMIT", "ROLLBACK", "TRUNCATE", "PRINT", "RETURN" };

		static readonly HashSet<string> Dicas = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
			"NOLOCK", "TABLOCK", "TABLOCKX", "UPDLOCK", "ROWLOCK", "HOLDLOCK", "READPAST", "PAGLOCK", "XLOCK", "READUNCOMMITTED",
			"READCOMMITTED", "REPEATABLEREAD", "SERIALIZABLE", "NOWAIT" };

		public static readonly Regex DataIso = new Regex(@"^\d{4}-\d{2}-\d{2}([ T]\d{2}:\d{2}(:\d{2}(\.\d{1,7})?)?)?$");

		// ---------------------------------------------------------------- tokens

		public static List<Tok> Tokens(string s)
		{
			var r = new List<Tok>();
			int i = 0, n = s.Length;
			while (i < n)
			{
				char c = s[i];
				if (char.IsWhiteSpace(c)) { i++; continue; }
				if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
				if (c == '/' && i + 1 < n && s[i + 1] == '*')
				{
					int d = 0;
					while (i < n)
					{
						if (i + 1 < n && s[i] == '/' && s[i + 1] == '*') { d++; i += 2; }
						else if (i + 1 < n && s[i] == '*' && s[i + 1] == '/') { d--; i += 2; if (d == 0) break; }
						else i++;
					}
					continue;
				}
				if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
				if (c == '\'' || c == '[' || c == '"')
				{
					char fim = c == '[' ? ']' : c;
					var sb = new StringBuilder();
					i++;
					while (i < n)
					{
						if (s[i] == fim) { if (i + 1 < n && s[i + 1] == fim) { sb.Append(fim); i += 2; continue; } break; }
						sb.Append(s[i++]);
					}
					i++;
					r.Add(new Tok(c == '\'' ? TT.Str : TT.QIdent, sb.ToString()));
					continue;
				}
				if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
				{
					int j = i + 2;
					while (j < n && Uri.IsHexDigit(s[j])) j++;
					string h = s.Substring(i + 2, j - i - 2);
					r.Add(new Tok(TT.Hex, h.Length % 2 == 1 ? "0" + h : h));
					i = j;
					continue;
				}
				if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
				{
					int j = i;
					while (j < n && (char.IsDigit(s[j]) || s[j] == '.')) j++;
					if (j < n && (s[j] == 'e' || s[j] == 'E') && j + 1 < n && (char.IsDigit(s[j + 1]) || ((s[j + 1] == '-' || s[j + 1] == '+') && j + 2 < n && char.IsDigit(s[j + 2]))))
					{
						j += 2;
						while (j < n && char.IsDigit(s[j])) j++;
					}
					r.Add(new Tok(TT.Num, s.Substring(i, j - i)));
					i = j;
					continue;
				}
				if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
				{
					int j = i + 1;
					if (c == '@' && j < n && s[j] == '@') j++;
					while (j < n && (char.IsLetterOrDigit(s[j]) || s[j] == '_' || s[j] == '#' || s[j] == '$' || s[j] == '@')) j++;
					string w = s.Substring(i, j - i);
					if (w.StartsWith("@@")) r.Add(new Tok(TT.Var, w.ToUpperInvariant()));
					else if (c == '@') r.Add(new Tok(TT.Param, w.ToLowerInvariant()));
					else if (c == '#') r.Add(new Tok(TT.QIdent, w));
					else r.Add(new Tok(TT.Ident, w));
					i = j;
					continue;
				}
				string op2 = i + 1 < n ? s.Substring(i, 2) : "";
				if (op2 == "<=" || op2 == ">=" || op2 == "<>" || op2 == "!=" || op2 == "!<" || op2 == "!>" || op2 == "||")
				{
					r.Add(new Tok(TT.Op, op2 == "!<" ? ">=" : op2 == "!>" ? "<=" : op2));
					i += 2;
					continue;
				}
				r.Add(new Tok(TT.Op, c.ToString()));
				i++;
			}
			return r;
		}

		public static string Texto(IEnumerable<Tok> t)
		{
			var sb = new StringBuilder();
			Tok ant = null;
			foreach (Tok x in t)
			{
				if (ant != null && !(x.Is(".") || ant.Is(".") || x.Is(",") || x.Is(")") || ant.Is("("))) sb.Append(' ');
				sb.Append(x.Sql());
				ant = x;
			}
			return sb.ToString();
		}

		static bool Abre(List<Tok> t, int i) { return i < t.Count && t[i].K == TT.Op && t[i].T == "("; }
		static bool Fecha(List<Tok> t, int i) { return i < t.Count && t[i].K == TT.Op && t[i].T == ")"; }

		/// <summary>Index of the ')' that closes the '(' at i.</summary>
		public static int Par(List<Tok> t, int i)
		{
			int d = 0;
			for (int j = i; j < t.Count; j++)
			{
				if (Abre(t, j)) d++;
				else if (Fecha(t, j) && --d == 0) return j;
			}
			throw new ErroSql(102, "Incorrect syntax: missing ')'.");
		}

		/// <summary>Index of the END that closes the CASE at i.</summary>
		static int FimCase(List<Tok> t, int i, int b)
		{
			int d = 0;
			for (int j = i; j < b; j++)
			{
				if (t[j].Is("CASE")) d++;
				else if (t[j].Is("END") && --d == 0) return j;
				else if (Abre(t, j)) j = Par(t, j);
			}
			throw new ErroSql(102, "Incorrect syntax near 'CASE'.");
		}

		/// <summary>Splits [a,b) at commas of depth 0.</summary>
		public static List<List<Tok>> Dividir(List<Tok> t, int a, int b, string sep = ",")
		{
			var r = new List<List<Tok>>();
			var cur = new List<Tok>();
			for (int j = a; j < b; j++)
			{
				if (Abre(t, j)) { int m = Par(t, j); cur.AddRange(t.GetRange(j, m - j + 1)); j = m; continue; }
				if (t[j].Is(sep)) { r.Add(cur); cur = new List<Tok>(); continue; }
				cur.Add(t[j]);
			}
			r.Add(cur);
			return r;
		}

		static int Achar(List<Tok> t, int a, int b, params string[] w)
		{
			for (int j = a; j < b; j++)
			{
				if (Abre(t, j)) { j = Par(t, j); continue; }
				if (t[j].K == TT.Ident && t[j].IsAny(w)) return j;
			}
			return -1;
		}

		static bool Nome(Tok x) { return x.K == TT.QIdent || (x.K == TT.Ident && !Chaves.Contains(x.T)); }

		// ---------------------------------------------------------------- batches

		/// <summary>Splits a batch into statements (';' or a statement keyword at depth 0).</summary>
		public static List<List<Tok>> Separar(List<Tok> t)
		{
			var r = new List<List<Tok>>();
			var cur = new List<Tok>();
			int cases = 0;
			for (int j = 0; j < t.Count; j++)
			{
				Tok x = t[j];
				if (x.Is("CASE")) cases++;
				else if (x.Is("END") && cases > 0) cases--;
				if (x.Is(";")) { if (cur.Count > 0) r.Add(cur); cur = new List<Tok>(); cases = 0; continue; }
				if (Abre(t, j)) { int m = Par(t, j); cur.AddRange(t.GetRange(j, m - j + 1)); j = m; continue; }
				bool novo = cur.Count > 0 && cases == 0 && x.K == TT.Ident && Inicios.Contains(x.T);
				if (novo)
				{
					string p = cur[0].Up;
					Tok ant = cur[cur.Count - 1];
					if (x.Is("SELECT") && (ant.IsAny("UNION", "ALL", "EXCEPT", "INTERSECT", "AS")
						|| (p == "INSERT" && Achar(cur, 0, cur.Count, "VALUES", "SELECT") < 0)))
						novo = false;
					else if (x.Is("SET") && p == "UPDATE" && Achar(cur, 0, cur.Count, "SET") < 0) novo = false;
					else if (p == "BEGIN" && cur.Count == 1 && x.IsAny("TRAN", "TRANSACTION")) novo = false;
					else if (p == "SET" && cur.Count == 2 && cur[1].Is("TRANSACTION")) novo = false;
				}
				if (novo)
				{
					r.Add(cur);
					cur = new List<Tok>();
				}
				cur.Add(x);
			}
			if (cur.Count > 0) r.Add(cur);
			return r;
		}

		// ---------------------------------------------------------------- statements

		public static Instrucao Traduzir(List<Tok> t)
		{
			var ins = new Instrucao();
			t = Normalizar(t);
			if (t.Count == 0) { ins.Tipo = "NOOP"; return ins; }
			string p = t[0].Up;
			ins.Tipo = p;
			switch (p)
			{
				case "SET":
				case "PRINT":
				case "DECLARE":
					// SET options such as NOCOUNT or DATEFORMAT, PRINT and DECLARE do nothing
					// here, while SQL Server applies the option, sends the message or declares the
					// variable.
					ins.Tipo = "NOOP";
					return ins;
				case "BEGIN":
					if (t.Count > 1 && t[1].IsAny("TRAN", "TRANSACTION")) return ins;
					// SQL Server runs BEGIN ... END blocks, but here any BEGIN not followed by
					// TRAN or TRANSACTION raises error 156.
					throw new ErroSql(156, "BEGIN ... END blocks are not supported by the stand-in.");
				case "COMMIT":
				case "ROLLBACK":
					return ins;
				case "EXEC":
				case "EXECUTE":
					ins.Tipo = "EXEC";
					ins.Toks = t.GetRange(1, t.Count - 1);
					return ins;
				case "TRUNCATE":
					// TRUNCATE TABLE runs here as an ordinary DELETE, while in SQL Server it also
					// resets the seed of an identity column.
					t = new List<Tok> { new Tok(TT.Ident, "DELETE"), new Tok(TT.Ident, "FROM") }.Concat(t.Skip(2)).ToList();
					ins.Tipo = "DELETE";
					break;
				case "CREATE":
				case "ALTER":
				case "DROP":
					ins.Tipo = "DDL";
					ins.Sql = Ddl(t);
					return ins;
				case "DELETE":
					t = Delete(t);
					break;
				case "UPDATE":
					t = Update(t);
					break;
				case "INSERT":
					if (t.Count > 1 && !t[1].Is("INTO")) t.Insert(1, new Tok(TT.Ident, "INTO"));
					break;
				case "SELECT":
					break;
				default:
					if (t[0].K == TT.Ident || t[0].K == TT.QIdent)
					{
						ins.Tipo = "EXEC";
						ins.Toks = t;
						return ins;
					}
					throw new ErroSql(102, "Incorrect syntax near '" + t[0].T + "'.");
			}
			Mapear(t, ins);
			if (ins.Tipo == "SELECT") ItensSelect(t, ins);
			ins.Sql = Texto(Expressoes(t));
			return ins;
		}

		/// <summary>Drops dbo., table hints and COLLATE clauses.</summary>
		static List<Tok> Normalizar(List<Tok> t)
		{
			var r = new List<Tok>();
			for (int j = 0; j < t.Count; j++)
			{
				Tok x = t[j];
				if ((x.K == TT.Ident || x.K == TT.QIdent) && x.T.Equals("dbo", StringComparison.OrdinalIgnoreCase) && j + 1 < t.Count && t[j + 1].Is(".")) { j++; continue; }
				// The COLLATE keyword and the collation name after it are dropped, so a comparison
				// keeps the column's own collation, where SQL Server would use the named one, for
				// example a case-sensitive one.
				if (x.Is("COLLATE") && j + 1 < t.Count) { j++; continue; }
				if (Abre(t, j))
				{
					int m = Par(t, j);
					bool dica = m > j + 1;
					for (int k = j + 1; k < m; k++) if (!(t[k].Is(",") || (t[k].K == TT.Ident && Dicas.Contains(t[k].T)))) dica = false;
					// Table hints are removed and have no effect here, so NOLOCK and the locking
					// hints change nothing, unlike in SQL Server's locking.
					if (dica)
					{
						if (r.Count > 0 && r[r.Count - 1].Is("WITH")) r.RemoveAt(r.Count - 1);
						j = m;
						continue;
					}
				}
				r.Add(x);
			}
			return r;
		}

		/// <summary>Collects "table [AS] alias" pairs of the statement.</summary>
		static void Mapear(List<Tok> t, Instrucao ins)
		{
			for (int j = 1; j < t.Count; j++)
			{
				if (!Nome(t[j]) || !t[j - 1].IsAny("FROM", "JOIN", ",", "UPDATE", "INTO", "(") || (j + 1 < t.Count && (t[j + 1].Is("(") || t[j + 1].Is(".")))) continue;
				int k = j + 1;
				if (k < t.Count && t[k].Is("AS")) k++;
				if (k < t.Count && Nome(t[k])) ins.Tabelas[t[k].T] = t[j].T;
				ins.Tabelas[t[j].T] = t[j].T;
			}
		}

		static void ItensSelect(List<Tok> t, Instrucao ins)
		{
			int a = 1;
			while (a < t.Count && t[a].IsAny("ALL", "DISTINCT")) a++;
			if (a < t.Count && t[a].Is("TOP")) a = FimTop(t, a);
			int b = FimLista(t, a);
			ins.Itens = new List<List<Tok>>();
			ins.Alias = new List<string>();
			foreach (var it in Dividir(t, a, b))
			{
				string alias = null;
				var e = it;
				if (it.Count > 2 && (it[0].K == TT.Ident || it[0].K == TT.QIdent || it[0].K == TT.Str) && it[1].Is("="))
				{
					alias = it[0].T;
					e = it.GetRange(2, it.Count - 2);
				}
				else if (FimExpr(it) < it.Count)
				{
					alias = it[it.Count - 1].T;
					e = it.GetRange(0, FimExpr(it));
				}
				ins.Itens.Add(e);
				ins.Alias.Add(alias);
			}
		}

		/// <summary>Length of a select item without its trailing "[AS] alias".</summary>
		static int FimExpr(List<Tok> it)
		{
			int n = it.Count;
			if (n < 2) return n;
			Tok u = it[n - 1], a = it[n - 2];
			if (!(u.K == TT.Str || u.K == TT.QIdent || Nome(u))) return n;
			if (a.Is("AS")) return n - 2;
			return a.K == TT.Op && a.T != ")" ? n : n - 1;
		}

		static string Referencia(Instrucao ins, string nome, out string tabela)
		{
			tabela = ins.Tabelas.TryGetValue(nome, out string tb) ? tb : nome;
			if (!tabela.Equals(nome, StringComparison.OrdinalIgnoreCase)) return nome;
			string t = tabela;
			return ins.Tabelas.Where(p => p.Value.Equals(t, StringComparison.OrdinalIgnoreCase) && !p.Key.Equals(t, StringComparison.OrdinalIgnoreCase)).Select(p => p.Key).FirstOrDefault() ?? nome;
		}

		static int FimTop(List<Tok> t, int i)
		{
			int j = i + 1;
			j = Abre(t, j) ? Par(t, j) + 1 : j + 1;
			if (j < t.Count && t[j].Is("PERCENT")) j++;
			if (j + 1 < t.Count && t[j].Is("WITH") && t[j + 1].Is("TIES")) j += 2;
			return j;
		}

		static int FimLista(List<Tok> t, int a)
		{
			int b = a;
			while (b < t.Count && !Fecha(t, b) && !(t[b].K == TT.Ident && t[b].IsAny("FROM", "INTO", "WHERE", "GROUP", "HAVING", "ORDER", "UNION", "EXCEPT", "INTERSECT", "LIMIT")))
			{
				if (Abre(t, b)) b = Par(t, b);
				b++;
			}
			return b;
		}

		static int FimSelect(List<Tok> t, int a)
		{
			int b = a;
			while (b < t.Count && !Fecha(t, b) && !t[b].IsAny("UNION", "EXCEPT", "INTERSECT"))
			{
				if (Abre(t, b)) b = Par(t, b);
				b++;
			}
			return b;
		}

		/// <summary>DELETE t WHERE .. / DELETE t FROM t a JOIN .. WHERE ..</summary>
		static List<Tok> Delete(List<Tok> t)
		{
			int j = 1;
			if (t[j].Is("FROM")) j++;
			int k = j + 1;
			while (k + 1 < t.Count && t[k].Is(".")) k += 2;
			if (k < t.Count && t[k].Is("FROM"))
			{
				var from = t.GetRange(k + 1, t.Count - k - 1);
				string nome = t[k - 1].T;
				var ins = new Instrucao();
				Mapear(t, ins);
				string refe = Referencia(ins, nome, out string tabela);
				var r = Tokens("DELETE FROM \"" + tabela.Replace("\"", "\"\"") + "\" WHERE rowid IN (SELECT \"" + refe.Replace("\"", "\"\"") + "\".rowid FROM");
				r.AddRange(from);
				r.Add(new Tok(TT.Op, ")"));
				return r;
			}
			if (!t[1].Is("FROM")) t.Insert(1, new Tok(TT.Ident, "FROM"));
			return t;
		}

		/// <summary>UPDATE x SET .. FROM t x JOIN .. WHERE .. becomes SQLite's UPDATE .. FROM with a rowid self-join.</summary>
		static List<Tok> Update(List<Tok> t)
		{
			int set = Achar(t, 1, t.Count, "SET");
			if (set < 0) return t;
			int from = Achar(t, set + 1, t.Count, "FROM");
			int where = Achar(t, set + 1, t.Count, "WHERE");
			int fimSet = from >= 0 ? from : where >= 0 ? where : t.Count;
			var r = from >= 0 ? null : t.GetRange(0, set + 1);
			string refe = null;
			if (from >= 0)
			{
				var ins = new Instrucao();
				Mapear(t, ins);
				refe = Referencia(ins, t[set - 1].T, out string tabela);
				r = Tokens("UPDATE \"" + tabela.Replace("\"", "\"\"") + "\" AS __alvo SET");
			}
			foreach (var s in Dividir(t, set + 1, fimSet))
			{
				if (!r[r.Count - 1].Is("SET")) r.Add(new Tok(TT.Op, ","));
				int eq = s.FindIndex(x => x.Is("="));
				r.Add(s[eq - 1]);
				r.AddRange(s.Skip(eq));
			}
			if (from < 0)
			{
				r.AddRange(t.Skip(fimSet));
				return r;
			}
			r.Add(new Tok(TT.Ident, "FROM"));
			r.AddRange(t.GetRange(from + 1, (where < 0 ? t.Count : where) - from - 1));
			r.AddRange(Tokens("WHERE __alvo.rowid = \"" + refe.Replace("\"", "\"\"") + "\".rowid"));
			if (where >= 0)
			{
				r.AddRange(Tokens("AND ("));
				r.AddRange(t.GetRange(where + 1, t.Count - where - 1));
				r.Add(new Tok(TT.Op, ")"));
			}
			return r;
		}

		// ---------------------------------------------------------------- DDL

		static readonly HashSet<string> TiposTexto = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
			"char", "varchar", "nchar", "nvarchar", "text", "ntext", "uniqueidentifier", "sysname" };
		public static readonly HashSet<string> TiposData = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
			"datetime", "smalldatetime", "date", "datetime2" };
		// Declared "<type>_real", SQLite gives them REAL affinity: kept as floating point, they divide as SQL Server's
		// decimals do (indeniz/pliq*100 with 320 and 1600 gives 20), where NUMERIC affinity keeps whole amounts as integers.
		static readonly HashSet<string> TiposDecimais = new HashSet<string>(StringComparer.OrdinalIgnoreCase) {
			"numeric", "decimal", "dec", "money", "smallmoney" };

		static string Ddl(List<Tok> t)
		{
			if (t.Count > 2 && t[0].Is("CREATE") && t[1].Is("TABLE")) return CriarTabela(t);
			var r = new List<Tok>();
			for (int j = 0; j < t.Count; j++)
			{
				if (t[j].IsAny("CLUSTERED", "NONCLUSTERED")) continue;
				if (t[j].IsAny("INCLUDE", "WITH") && Abre(t, j + 1)) { j = Par(t, j + 1); continue; }
				if (t[j].Is("ON") && j + 1 < t.Count && (t[j + 1].T.Equals("PRIMARY", StringComparison.OrdinalIgnoreCase)) && j + 2 == t.Count) break;
				if (t[j].IsAny("PROCEDURE", "PROC", "FUNCTION", "TRIGGER") && t[0].IsAny("CREATE", "ALTER"))
					throw new ErroSql(2812, "CREATE " + t[j].Up + " is not supported by the stand-in.");
				r.Add(t[j]);
			}
			return Texto(r);
		}

		static string CriarTabela(List<Tok> t)
		{
			int a = 3;
			while (!Abre(t, a)) a++;
			int b = Par(t, a);
			var cols = new List<string>();
			var datas = new List<string>();
			foreach (var el in Dividir(t, a + 1, b))
			{
				if (el.Count == 0) continue;
				if (el[0].IsAny("CONSTRAINT", "PRIMARY", "UNIQUE", "FOREIGN", "CHECK", "INDEX"))
				{
					if (el[0].Is("INDEX")) continue;
					cols.Add(Texto(Restricoes(el)));
					continue;
				}
				cols.Add(Coluna(el, datas));
			}
			string nome = Texto(t.GetRange(2, a - 2));
			// A name starting with '#' becomes a SQLite TEMP table, visible only to its own
			// connection, so a '##' table is also per connection here, where SQL Server makes it
			// visible to all sessions.
			string sql = (t[2].T.StartsWith("#") ? "CREATE TEMP TABLE " : "CREATE TABLE ") + nome + " (" + string.Join(", ", cols) + ")";
			if (datas.Count > 0)
			{
				string upd = "UPDATE " + nome + " SET " + string.Join(", ", datas.Select(c => c + " = tdate(" + c + ")")) + " WHERE rowid = NEW.rowid; END";
				string tn = t[t.Count > 2 ? 2 : 0].T.Replace("\"", "");
				sql += ";\nCREATE TRIGGER \"tdate_i_" + tn + "\" AFTER INSERT ON " + nome + " BEGIN " + upd;
				sql += ";\nCREATE TRIGGER \"tdate_u_" + tn + "\" AFTER UPDATE OF " + string.Join(", ", datas) + " ON " + nome + " BEGIN " + upd;
			}
			return sql;
		}

		static List<Tok> Restricoes(List<Tok> el)
		{
			var r = new List<Tok>();
			for (int j = 0; j < el.Count; j++)
			{
				if (el[j].IsAny("CLUSTERED", "NONCLUSTERED", "ROWGUIDCOL", "SPARSE")) continue;
				if (el[j].Is("WITH") && Abre(el, j + 1)) { j = Par(el, j + 1); continue; }
				if (el[j].Is("ON") && j + 1 < el.Count && el[j + 1].T.Equals("PRIMARY", StringComparison.OrdinalIgnoreCase)) { j++; continue; }
				if (el[j].Is("DEFAULT") && j + 1 < el.Count)
				{
					int e = Abre(el, j + 1) ? Par(el, j + 1) + 1 : j + 2;
					if (j + 2 < el.Count && el[j + 1].Is("-")) e = j + 3;
					r.Add(el[j]);
					r.Add(new Tok(TT.Op, "("));
					r.AddRange(Expressoes(el.GetRange(j + 1, e - j - 1)));
					r.Add(new Tok(TT.Op, ")"));
					j = e - 1;
					continue;
				}
				r.Add(el[j]);
			}
			return r;
		}

		/// <summary>"nome tipo(n,m) ..." to SQLite with the T-SQL type kept as the declared type (varchar_60, numeric_15_2).</summary>
		static string Coluna(List<Tok> el, List<string> datas)
		{
			string nome = el[0].Sql();
			string tipo = el[1].T.ToLowerInvariant();
			int j = 2;
			var args = new List<string>();
			if (Abre(el, j))
			{
				int m = Par(el, j);
				for (int k = j + 1; k < m; k++) if (!el[k].Is(",")) args.Add(el[k].T.ToLowerInvariant());
				j = m + 1;
			}
			// SQLite upper-cases INT, INTEGER, REAL, TEXT, BLOB and ANY, which then read like storage classes
			string decl = args.Count > 0 ? tipo + "_" + string.Join("_", args) : tipo is "int" or "integer" or "real" or "text" or "blob" or "any" ? tipo + "_" : tipo;
			// Decimal and money columns hold floating point here, so a sum such as 0.1 + 0.2 need
			// not equal 0.3 exactly, unlike SQL Server's exact decimal arithmetic.
			if (TiposDecimais.Contains(tipo)) decl += "_real";
			var resto = Restricoes(el.GetRange(j, el.Count - j));
			if (TiposData.Contains(tipo)) datas.Add(nome);
			// SQLite's NOCASE folds only ASCII letters, so 'É' and 'é' differ here, where a
			// case-insensitive SQL Server collation treats them as equal.
			return nome + " " + decl + (TiposTexto.Contains(tipo) ? " COLLATE NOCASE" : "") + (resto.Count > 0 ? " " + Texto(resto) : "");
		}

		// ---------------------------------------------------------------- expressions

		/// <summary>Function, TOP, alias, HAVING, '+'/'-' and date-literal rewrites of a token list.</summary>
		public static List<Tok> Expressoes(List<Tok> t)
		{
			t = Funcoes(t, 0, t.Count);
			Selects(t);
			t = Aditivos(t, 0, t.Count);
			foreach (Tok x in t)
				if (x.K == TT.Str && DataIso.IsMatch(x.T) && Datas.Ler(x.T) != null) x.T = Datas.Canonica(Datas.Ler(x.T) ?? default);
			return t;
		}

		static List<Tok> Funcoes(List<Tok> t, int a, int b)
		{
			var r = new List<Tok>();
			for (int j = a; j < b; j++)
			{
				Tok x = t[j];
				if (Abre(t, j))
				{
					int m = Par(t, j);
					r.Add(x);
					r.AddRange(Funcoes(t, j + 1, m));
					r.Add(t[m]);
					j = m;
					continue;
				}
				if (x.K == TT.Var)
				{
					// Apart from @@ROWCOUNT, @@IDENTITY and @@VERSION, every @@ variable reads 0
					// here, so @@TRANCOUNT stays 0 inside an open transaction, unlike SQL Server.
					// @@VERSION is a fixed text.
					string v = x.T == "@@ROWCOUNT" ? "changes()" : x.T == "@@IDENTITY" ? "last_insert_rowid()" : x.T == "@@VERSION" ? "'Microsoft SQL Server stand-in'" : "0";
					r.AddRange(Tokens(v));
					continue;
				}
				if (x.K == TT.Ident && j + 1 < b && Abre(t, j + 1))
				{
					int m = Par(t, j + 1);
					string f = x.Up;
					var args = Dividir(t, j + 2, m).Select(g => Funcoes(g, 0, g.Count)).ToList();
					if (j > 0 && t[j - 1].Is(".") && (f == "VALUE" || f == "QUERY"))
					{
						// xml method: col.value('xpath', 'type')
						r.RemoveAt(r.Count - 1);
						int k = r.Count - 1;
						while (k >= 2 && r[k - 1].Is(".")) k -= 2;
						var col = r.GetRange(k, r.Count - k);
						r.RemoveRange(k, r.Count - k);
						r.Add(new Tok(TT.Ident, "xml" + f.ToLowerInvariant()));
						r.Add(new Tok(TT.Op, "("));
						r.AddRange(col);
						r.Add(new Tok(TT.Op, ","));
						r.AddRange(args[0]);
						r.Add(new Tok(TT.Op, ")"));
						j = m;
						continue;
					}
					if (f == "CAST" || f == "TRY_CAST")
					{
						var g = t.GetRange(j + 2, m - j - 2);
						int asx = -1;
						for (int k = 0; k < g.Count; k++) { if (Abre(g, k)) { k = Par(g, k); continue; } if (g[k].Is("AS")) asx = k; }
						args = new List<List<Tok>> { Funcoes(g, 0, asx), new List<Tok> { new Tok(TT.Str, Texto(g.Skip(asx + 1))) } };
						f = "tcast";
					}
					else if (f == "CONVERT" || f == "TRY_CONVERT")
					{
						var tipo = Dividir(t, j + 2, m)[0];
						args[0] = args[1];
						args[1] = new List<Tok> { new Tok(TT.Str, Texto(tipo)) };
						f = "tcast";
					}
					else if ((f == "DATEADD" || f == "DATEDIFF" || f == "DATENAME") && args[0].Count == 1 && args[0][0].K == TT.Ident)
						args[0] = new List<Tok> { new Tok(TT.Str, args[0][0].T.ToLowerInvariant()) };
					else if (f == "ISNULL") f = "ifnull";
					else if (f == "LEFT" || f == "RIGHT") f = "t" + f.ToLowerInvariant();
					else f = x.T;
					r.Add(new Tok(TT.Ident, f));
					r.Add(new Tok(TT.Op, "("));
					for (int k = 0; k < args.Count; k++)
					{
						if (k > 0) r.Add(new Tok(TT.Op, ","));
						r.AddRange(args[k]);
					}
					r.Add(new Tok(TT.Op, ")"));
					j = m;
					continue;
				}
				r.Add(x);
			}
			return r;
		}

		/// <summary>TOP n -> LIMIT n, alias = expr -> expr AS alias, HAVING without GROUP BY, for every SELECT (innermost first).</summary>
		static void Selects(List<Tok> t)
		{
			for (int s = t.Count - 1; s >= 0; s--)
			{
				if (!t[s].Is("SELECT")) continue;
				int a = s + 1;
				while (a < t.Count && t[a].IsAny("ALL", "DISTINCT")) a++;
				if (a < t.Count && t[a].Is("TOP"))
				{
					int e = FimTop(t, a);
					// PERCENT and WITH TIES are dropped and only the number is kept, so TOP 10
					// PERCENT gives at most 10 rows and tied rows past n are left out, where SQL
					// Server returns 10 percent of the rows or includes the ties.
					var n = t.GetRange(a + 1, e - a - 1).TakeWhile(x => !x.IsAny("PERCENT", "WITH")).ToList();
					t.RemoveRange(a, e - a);
					int fim = FimSelect(t, a);
					t.Insert(fim, new Tok(TT.Ident, "LIMIT"));
					t.InsertRange(fim + 1, n);
				}
				int b = FimLista(t, a);
				var itens = Dividir(t, a, b);
				int fs = FimSelect(t, b);
				bool having = Achar(t, b, fs, "HAVING") >= 0 && Achar(t, b, fs, "GROUP") < 0
					&& !itens.Any(it => it.Where((x, k) => x.K == TT.Ident && x.IsAny("COUNT", "SUM", "MAX", "MIN", "AVG") && k + 1 < it.Count && it[k + 1].Is("(")).Any());
				var novo = new List<Tok>();
				foreach (var it in itens)
				{
					if (novo.Count > 0) novo.Add(new Tok(TT.Op, ","));
					var e = it;
					List<Tok> alias = null;
					if (it.Count > 2 && (it[0].K == TT.Ident || it[0].K == TT.QIdent || it[0].K == TT.Str) && it[1].Is("="))
					{
						alias = new List<Tok> { new Tok(TT.Ident, "AS"), new Tok(TT.QIdent, it[0].T) };
						e = it.GetRange(2, it.Count - 2);
					}
					if (having)
					{
						if (e.Count == 1 && e[0].Is("*")) e = Tokens("count(*)");
						else
						{
							int fimE = FimExpr(e);
							var ex = e.GetRange(0, fimE);
							var w = new List<Tok>(Tokens("coalesce(max("));
							w.AddRange(ex); w.AddRange(Tokens("),")); w.AddRange(ex); w.Add(new Tok(TT.Op, ")"));
							w.AddRange(e.Skip(fimE));
							e = w;
						}
					}
					novo.AddRange(e);
					if (alias != null) novo.AddRange(alias);
				}
				t.RemoveRange(a, b - a);
				t.InsertRange(a, novo);
			}
		}

		/// <summary>a + b - c -> tminus(tplus(a, b), c): T-SQL '+' concatenates text and adds numbers and dates.</summary>
		static List<Tok> Aditivos(List<Tok> t, int a, int b)
		{
			var r = new List<Tok>();
			int i = a;
			while (i < b)
			{
				int e = Termo(t, i, b);
				if (e < 0)
				{
					if (Abre(t, i)) { int m = Par(t, i); r.Add(t[i]); r.AddRange(Aditivos(t, i + 1, m)); r.Add(t[m]); i = m + 1; }
					else r.Add(t[i++]);
					continue;
				}
				var acc = Interior(t, i, e);
				int k = e;
				while (k < b && t[k].K == TT.Op && (t[k].T == "+" || t[k].T == "-"))
				{
					int e2 = Termo(t, k + 1, b);
					if (e2 < 0) break;
					var n = new List<Tok> { new Tok(TT.Ident, t[k].T == "+" ? "tplus" : "tminus"), new Tok(TT.Op, "(") };
					n.AddRange(acc);
					n.Add(new Tok(TT.Op, ","));
					n.AddRange(Interior(t, k + 1, e2));
					n.Add(new Tok(TT.Op, ")"));
					acc = n;
					k = e2;
				}
				r.AddRange(acc);
				i = k;
			}
			return r;
		}

		static List<Tok> Interior(List<Tok> t, int a, int e)
		{
			var r = new List<Tok>();
			for (int j = a; j < e; j++)
			{
				if (Abre(t, j)) { int m = Par(t, j); r.Add(t[j]); r.AddRange(Aditivos(t, j + 1, m)); r.Add(t[m]); j = m; }
				else if (t[j].Is("CASE")) { int m = FimCase(t, j, e); r.Add(t[j]); r.AddRange(Aditivos(t, j + 1, m)); r.Add(t[m]); j = m; }
				else r.Add(t[j]);
			}
			return r;
		}

		/// <summary>End of "unary* primary (mulop unary* primary)*" starting at i, or -1.</summary>
		static int Termo(List<Tok> t, int i, int b)
		{
			int j = i, fim = -1;
			while (true)
			{
				while (j < b && t[j].K == TT.Op && (t[j].T == "-" || t[j].T == "+" || t[j].T == "~")) j++;
				int e = Primario(t, j, b);
				if (e < 0) return fim;
				fim = j = e;
				if (!(j < b && t[j].K == TT.Op && (t[j].T == "*" || t[j].T == "/" || t[j].T == "%"))) return fim;
				j++;
			}
		}

		static int Primario(List<Tok> t, int j, int b)
		{
			if (j >= b) return -1;
			Tok x = t[j];
			switch (x.K)
			{
				case TT.Num:
				case TT.Str:
				case TT.Param:
				case TT.Var:
				case TT.Hex:
					return j + 1;
				case TT.Op:
					return Abre(t, j) ? Par(t, j) + 1 : -1;
			}
			if (x.Is("NULL")) return j + 1;
			if (x.Is("CASE")) return FimCase(t, j, b) + 1;
			if (!Nome(x)) return -1;
			j++;
			while (j + 1 < b && t[j].Is(".") && (t[j + 1].K == TT.Ident || t[j + 1].K == TT.QIdent || t[j + 1].Is("*"))) j += 2;
			if (j < b && Abre(t, j)) j = Par(t, j) + 1;
			return j;
		}
	}

	sealed class ErroSql : Exception
	{
		public int Numero;
		public ErroSql(int numero, string msg) : base(msg) { Numero = numero; }
	}
}
