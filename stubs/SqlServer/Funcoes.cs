// SQL Server stand-in (stubs/SqlServer): the T-SQL functions, LIKE and the case-insensitive collation,
// registered on the SQLite connection.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.XPath;
using Microsoft.Data.Sqlite;

namespace SqlServerStandIn
{
	static class Funcoes
	{
		static readonly CompareInfo Cmp = CultureInfo.InvariantCulture.CompareInfo;
		static readonly ConcurrentDictionary<string, Regex> Padroes = new ConcurrentDictionary<string, Regex>();

		public static void Registrar(SqliteConnection c)
		{
			c.CreateCollation("NOCASE", (a, b) => Cmp.Compare(a.TrimEnd(' '), b.TrimEnd(' '), CompareOptions.IgnoreCase));
			c.CreateFunction("getdate", () => Datas.Canonica(DateTime.Now));
			c.CreateFunction("getutcdate", () => Datas.Canonica(DateTime.UtcNow));
			c.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant());
			c.CreateFunction<string, object, object, object>("dateadd", (p, n, d) => Nulo(n, d) ? null : Datas.Canonica(Somar(p, Conv.Long(n), Dt(d))), true);
			c.CreateFunction<string, object, object, object>("datediff", (p, a, b) => Nulo(a, b) ? null : (object)Diferenca(p, Dt(a), Dt(b)), true);
			c.CreateFunction<object, object>("year", d => Nulo(d) ? null : (object)(long)Dt(d).Year, true);
			c.CreateFunction<object, object>("month", d => Nulo(d) ? null : (object)(long)Dt(d).Month, true);
			c.CreateFunction<object, object>("day", d => Nulo(d) ? null : (object)(long)Dt(d).Day, true);
			c.CreateFunction("tcast", (object[] a) => Cast(a[0], (string)a[1], a.Length > 2 && a[2] != null ? Conv.Long(a[2]) : -1), true);
			c.CreateFunction<object, object, object>("tplus", Mais, true);
			c.CreateFunction<object, object, object>("tminus", Menos, true);
			c.CreateFunction<object, object, object>("tleft", (s, n) => Nulo(s, n) ? null : Esq(Conv.Str(s), (int)Conv.Long(n)), true);
			c.CreateFunction<object, object, object>("tright", (s, n) => Nulo(s, n) ? null : Dir(Conv.Str(s), (int)Conv.Long(n)), true);
			c.CreateFunction("charindex", (object[] a) => Nulo(a[0], a[1]) ? null : (object)(long)(Conv.Str(a[1]).IndexOf(Conv.Str(a[0]),
				Math.Min(Conv.Str(a[1]).Length, Math.Max(0, a.Length > 2 ? (int)Conv.Long(a[2]) - 1 : 0)), StringComparison.OrdinalIgnoreCase) + 1), true);
			c.CreateFunction<object, object>("len", s => Nulo(s) ? null : (object)(long)Conv.Str(s).TrimEnd(' ').Length, true);
			c.CreateFunction<object, object, object, object>("replace", (s, a, b) => Nulo(s, a, b) ? null : Trocar(Conv.Str(s), Conv.Str(a), Conv.Str(b)), true);
			c.CreateFunction<object, object>("upper", s => Nulo(s) ? null : Conv.Str(s).ToUpperInvariant(), true);
			c.CreateFunction<object, object>("lower", s => Nulo(s) ? null : Conv.Str(s).ToLowerInvariant(), true);
			c.CreateFunction<object, object>("tdate", d => d is string s && Datas.Ler(s) is DateTime x ? Datas.Canonica(x) : d, true);
			c.CreateFunction<object, string, object>("xmlvalue", (x, p) => Nulo(x) ? null : Xml(Conv.Str(x), "string(" + p + ")"), true);
			c.CreateFunction<object, object, object>("like", (p, s) => Nulo(p, s) ? null : (object)(Como(Conv.Str(p), null).IsMatch(Conv.Str(s)) ? 1L : 0L), true);
			c.CreateFunction<object, object, object, object>("like", (p, s, e) => Nulo(p, s) ? null : (object)(Como(Conv.Str(p), Conv.Str(e)).IsMatch(Conv.Str(s)) ? 1L : 0L), true);
		}

		static bool Nulo(params object[] v) { foreach (object x in v) if (x == null || x is DBNull) return true; return false; }

		static DateTime Dt(object v)
		{
			return Conv.Data(v) ?? throw new ErroSql(241, "Conversion failed when converting date and/or time from character string.");
		}

		static bool PareceData(object v) { return v is string s && s.Length >= 10 && Tradutor.DataIso.IsMatch(s) && Datas.Ler(s) != null; }

		static string Parte(string p)
		{
			switch (p.ToLowerInvariant())
			{
				case "yy": case "yyyy": return "year";
				case "qq": case "q": return "quarter";
				case "mm": case "m": return "month";
				case "dy": case "y": return "dayofyear";
				case "dd": case "d": return "day";
				case "wk": case "ww": return "week";
				case "dw": case "w": return "weekday";
				case "hh": return "hour";
				case "mi": case "n": return "minute";
				case "ss": case "s": return "second";
				case "ms": return "millisecond";
				default: return p.ToLowerInvariant();
			}
		}

		static DateTime Somar(string p, long n, DateTime d)
		{
			switch (Parte(p))
			{
				case "year": return d.AddYears((int)n);
				case "quarter": return d.AddMonths((int)n * 3);
				case "month": return d.AddMonths((int)n);
				case "week": return d.AddDays(n * 7);
				case "hour": return d.AddHours(n);
				case "minute": return d.AddMinutes(n);
				case "second": return d.AddSeconds(n);
				case "millisecond": return d.AddMilliseconds(n);
				// Day, dayofyear and weekday add days as in SQL Server, but so does any part not
				// named in the cases above, microsecond and nanosecond included, which SQL Server
				// never counts as days.
				default: return d.AddDays(n);
			}
		}

		/// <summary>DATEDIFF counts the boundaries crossed, as SQL Server does.</summary>
		static long Diferenca(string p, DateTime a, DateTime b)
		{
			switch (Parte(p))
			{
				case "year": return b.Year - a.Year;
				case "quarter": return (b.Year - a.Year) * 4 + (b.Month - 1) / 3 - (a.Month - 1) / 3;
				case "month": return (b.Year - a.Year) * 12 + b.Month - a.Month;
				case "week": return ((b.Date - a.Date).Days + (int)a.DayOfWeek - (int)b.DayOfWeek) / 7;
				case "hour": return (long)Math.Floor((b - a.Date).TotalHours) - (long)Math.Floor((a - a.Date).TotalHours);
				case "minute": return (Trunc(b, TimeSpan.TicksPerMinute) - Trunc(a, TimeSpan.TicksPerMinute)) / TimeSpan.TicksPerMinute;
				case "second": return (Trunc(b, TimeSpan.TicksPerSecond) - Trunc(a, TimeSpan.TicksPerSecond)) / TimeSpan.TicksPerSecond;
				case "millisecond": return (long)(b - a).TotalMilliseconds;
				// Here too any part not named above counts days.
				default: return (b.Date - a.Date).Days;
			}
		}

		static long Trunc(DateTime d, long unidade) { return d.Ticks - d.Ticks % unidade; }

		/// <summary>CAST / CONVERT to a T-SQL type.</summary>
		public static object Cast(object v, string tipo, long estilo)
		{
			if (Nulo(v)) return null;
			TipoSql t = TipoSql.De(tipo) ?? throw new ErroSql(243, "Type " + tipo + " is not a defined system type.");
			string nome = tipo.Trim().ToLowerInvariant();
			switch (t.Nome)
			{
				case "nvarchar":
				case "char":
					string s = Conv.Str(v);
					if (v is double d && !nome.StartsWith("n")) s = d.ToString("0.######", CultureInfo.InvariantCulture);
					return t.Tam > 0 && s.Length > t.Tam ? s.Substring(0, t.Tam) : s;
				case "int":
				case "bigint":
				case "smallint":
				case "tinyint":
					if (PareceData(v)) return (long)Math.Floor((Dt(v) - new DateTime(1900, 1, 1)).TotalDays + 0.5);
					return Conv.Long(v);
				case "bit": return Conv.Bool(v) ? 1L : 0L;
				case "decimal":
				case "money":
					// Decimal and money come back as a double rounded to the type's scale, so
					// values past about 15 significant digits lose precision, where SQL Server
					// keeps an exact decimal.
					return (double)Math.Round(Conv.Dec(v), t.Escala, MidpointRounding.AwayFromZero);
				case "float":
				case "real":
					return PareceData(v) ? (Dt(v) - new DateTime(1900, 1, 1)).TotalDays : Conv.Dbl(v);
				case "datetime":
					DateTime? x = v is string ds ? Datas.Estilo(ds, estilo) : Conv.Data(v);
					if (x == null) throw new ErroSql(241, "Conversion failed when converting date and/or time from character string.");
					return Datas.Canonica(nome == "date" ? x.Value.Date : x.Value);
				case "uniqueidentifier": return Conv.Guid(v).ToString().ToUpperInvariant();
				// Text becomes its UTF-8 bytes here, whereas SQL Server casts nvarchar to its
				// UTF-16 bytes and varchar to bytes in the collation's code page.
				case "varbinary": return v is byte[] ? v : Encoding.UTF8.GetBytes(Conv.Str(v));
			}
			return v;
		}

		/// <summary>T-SQL '+': text + text concatenates, date + number adds days, otherwise numbers add.</summary>
		static object Mais(object a, object b)
		{
			if (Nulo(a, b)) return null;
			if (a is string sa && b is string sb) return sa + sb;
			if (a is byte[] ba && b is byte[] bb) { var r = new byte[ba.Length + bb.Length]; ba.CopyTo(r, 0); bb.CopyTo(r, ba.Length); return r; }
			if (PareceData(a) && !(b is string)) return Datas.Canonica(Dt(a).AddDays(Conv.Dbl(b)));
			if (PareceData(b) && !(a is string)) return Datas.Canonica(Dt(b).AddDays(Conv.Dbl(a)));
			// Non-numeric text plus a number is joined as text here, where SQL Server would try to
			// convert the text to the number's type and fail with a conversion error.
			if (!Numero(a) || !Numero(b)) return Conv.Str(a) + Conv.Str(b);
			return Aritmetica(a, b, false);
		}

		static object Menos(object a, object b)
		{
			if (Nulo(a, b)) return null;
			if (PareceData(a) && PareceData(b)) return Datas.Canonica(new DateTime(1900, 1, 1) + (Dt(a) - Dt(b)));
			if (PareceData(a)) return Datas.Canonica(Dt(a).AddDays(-Conv.Dbl(b)));
			return Aritmetica(a, b, true);
		}

		static bool Numero(object v) { return v is long || v is double || (v is string s && double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out _)); }

		static object Aritmetica(object a, object b, bool menos)
		{
			if (a is string sa) a = long.TryParse(sa, out long la) ? la : Conv.Dbl(sa);
			if (b is string sb) b = long.TryParse(sb, out long lb) ? lb : Conv.Dbl(sb);
			if (a is long x && b is long y) return menos ? x - y : x + y;
			return menos ? Conv.Dbl(a) - Conv.Dbl(b) : Conv.Dbl(a) + Conv.Dbl(b);
		}

		static string Esq(string s, int n) { return n >= s.Length ? s : s.Substring(0, Math.Max(0, n)); }
		static string Dir(string s, int n) { return n >= s.Length ? s : s.Substring(s.Length - Math.Max(0, n)); }

		static string Trocar(string s, string a, string b)
		{
			if (a.Length == 0) return s;
			var sb = new StringBuilder();
			int i = 0, j;
			while ((j = s.IndexOf(a, i, StringComparison.OrdinalIgnoreCase)) >= 0)
			{
				sb.Append(s, i, j - i).Append(b);
				i = j + a.Length;
			}
			return sb.Append(s, i, s.Length - i).ToString();
		}

		static string Xml(string x, string expr)
		{
			try
			{
				var nav = new XPathDocument(new StringReader(x)).CreateNavigator();
				return Convert.ToString(nav.Evaluate(expr), CultureInfo.InvariantCulture);
			}
			catch (Exception) { return null; }
		}

		/// <summary>SQL Server LIKE (%, _, [abc], [^a-z], ESCAPE), case-insensitive, as a regex.</summary>
		static Regex Como(string p, string esc)
		{
			return Padroes.GetOrAdd(p + "\0" + esc, _ =>
			{
				var sb = new StringBuilder("^");
				for (int i = 0; i < p.Length; i++)
				{
					char c = p[i];
					if (esc != null && esc.Length > 0 && c == esc[0] && i + 1 < p.Length) { sb.Append(Regex.Escape(p[++i].ToString())); continue; }
					if (c == '%') sb.Append(".*");
					else if (c == '_') sb.Append('.');
					else if (c == '[' && p.IndexOf(']', i + 1) > i + 1)
					{
						int f = p.IndexOf(']', i + 1);
						string cl = p.Substring(i + 1, f - i - 1);
						bool neg = cl.StartsWith("^");
						if (neg) cl = cl.Substring(1);
						sb.Append(neg ? "[^" : "[").Append(cl.Replace("\\", "\\\\").Replace("[", "\\[")).Append(']');
						i = f;
					}
					else sb.Append(Regex.Escape(c.ToString()));
				}
				return new Regex(sb.Append("$").ToString(), RegexOptions.IgnoreCase | RegexOptions.CultureInvariant | RegexOptions.Singleline);
			});
		}
	}
}
