// SQL Server stand-in (stubs/SqlServer): T-SQL types, value conversions and dates in the one text form
// the stand-in stores them in ('yyyy-MM-dd' at midnight, else 'yyyy-MM-dd HH:mm:ss[.fff]').
using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace SqlServerStandIn
{
	sealed class TipoSql
	{
		public string Nome;     // int, bigint, smallint, tinyint, bit, decimal, money, float, real, datetime, time, nvarchar, char, uniqueidentifier, varbinary
		public int Tam;         // characters or bytes; -1 = max; 0 = unknown
		public int Prec = 18, Escala;

		public TipoSql(string nome, int tam = 0, int prec = 18, int escala = 0) { Nome = nome; Tam = tam; Prec = prec; Escala = escala; }

		public static readonly TipoSql Int = new TipoSql("int"), BigInt = new TipoSql("bigint"), Float = new TipoSql("float"),
			NVarChar = new TipoSql("nvarchar"), DateTime = new TipoSql("datetime"), Guid = new TipoSql("uniqueidentifier"),
			Bit = new TipoSql("bit"), VarBinary = new TipoSql("varbinary");

		public bool Inteiro { get { return Nome == "int" || Nome == "bigint" || Nome == "smallint" || Nome == "tinyint"; } }
		public bool Texto { get { return Nome == "nvarchar" || Nome == "char"; } }
		public bool Numerico { get { return Inteiro || Nome == "decimal" || Nome == "money" || Nome == "float" || Nome == "real" || Nome == "bit"; } }

		/// <summary>Reads a declared type: "varchar_60", "numeric_15_2_real", "nvarchar_max", "varchar(10)", "DateTime".</summary>
		public static TipoSql De(string decl)
		{
			if (string.IsNullOrEmpty(decl) || decl == "INTEGER" || decl == "REAL" || decl == "TEXT" || decl == "BLOB" || decl == "NUMERIC") return null;
			var p = decl.ToLowerInvariant().Split(new[] { '_', '(', ')', ',', ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (p.Length == 0) return null;
			if (p.Length > 1 && p[p.Length - 1] == "real") p = p.Take(p.Length - 1).ToArray();   // decimal kinds stored with REAL affinity
			int a1 = p.Length > 1 ? (p[1] == "max" ? -1 : int.TryParse(p[1], out int x) ? x : 0) : 0;
			int a2 = p.Length > 2 && int.TryParse(p[2], out int y) ? y : 0;
			switch (p[0])
			{
				case "int": case "integer": return new TipoSql("int");
				case "bigint": case "smallint": case "tinyint": case "bit": case "float": case "real": return new TipoSql(p[0]);
				case "money": case "smallmoney": return new TipoSql("money", 0, 19, 4);
				case "decimal": case "numeric": case "dec": return new TipoSql("decimal", 0, p.Length > 1 ? a1 : 18, a2);
				// All five date types collapse into one datetime here, unlike SQL Server, where
				// each stays a distinct type with its own range and precision.
				case "datetime": case "smalldatetime": case "date": case "datetime2": case "datetimeoffset": return new TipoSql("datetime");
				case "time": return new TipoSql("time");
				case "char": case "nchar": return new TipoSql(a1 > 0 ? "char" : "nvarchar", a1 == 0 ? 1 : a1);
				case "varchar": case "nvarchar": case "sysname": return new TipoSql("nvarchar", p.Length > 1 ? a1 : 30);
				case "text": case "ntext": case "xml": return new TipoSql("nvarchar", -1);
				case "uniqueidentifier": return new TipoSql("uniqueidentifier");
				case "binary": case "varbinary": case "image": case "timestamp": case "rowversion": return new TipoSql("varbinary", p[0] == "image" ? -1 : a1);
			}
			return null;
		}

		/// <summary>Whether v converts to this type.</summary>
		public bool Aceita(object v)
		{
			if (v == null || v is DBNull) return true;
			try
			{
				switch (Nome)
				{
					// A double with a fractional part is refused here, while SQL Server,
					// converting float to int, truncates the fraction.
					case "int": long i = Conv.Long(v); return i >= int.MinValue && i <= int.MaxValue && !(v is double d && d != Math.Floor(d));
					case "smallint": long s = Conv.Long(v); return s >= short.MinValue && s <= short.MaxValue;
					case "tinyint": long b = Conv.Long(v); return b >= 0 && b <= 255;
					case "bigint": Conv.Long(v); return true;
					case "bit": Conv.Bool(v); return true;
					case "decimal": case "money": Conv.Dec(v); return true;
					case "float": case "real": Conv.Dbl(v); return true;
					case "datetime": return Conv.Data(v) != null;
					case "time": return v is string ts && TimeSpan.TryParse(ts, CultureInfo.InvariantCulture, out _);
					case "uniqueidentifier": Conv.Guid(v); return true;
					case "varbinary": return v is byte[];
					// Text is accepted at any length, with Tam unchecked, while SQL Server, with
					// its default ANSI_WARNINGS on, fails an insert or update whose text is longer
					// than the column.
					default: return true;
				}
			}
			catch (Exception) { return false; }
		}
	}

	static class Conv
	{
		static readonly CultureInfo Inv = CultureInfo.InvariantCulture;

		public static long Long(object v)
		{
			switch (v)
			{
				case long l: return l;
				case double d: return (long)d;
				case string s:
					s = s.Trim();
					if (long.TryParse(s, NumberStyles.Integer, Inv, out long r)) return r;
					return (long)decimal.Parse(s, NumberStyles.Float, Inv);
				case bool b: return b ? 1 : 0;
				case IConvertible c: return Convert.ToInt64(c, Inv);
			}
			throw new FormatException();
		}

		public static double Dbl(object v)
		{
			switch (v)
			{
				case long l: return l;
				case double d: return d;
				case string s: return double.Parse(s.Trim(), NumberStyles.Float, Inv);
				case IConvertible c: return Convert.ToDouble(c, Inv);
			}
			throw new FormatException();
		}

		public static decimal Dec(object v)
		{
			switch (v)
			{
				case long l: return l;
				case double d: return (decimal)d;
				case string s: return decimal.Parse(s.Trim(), NumberStyles.Float, Inv);
				case IConvertible c: return Convert.ToDecimal(c, Inv);
			}
			throw new FormatException();
		}

		public static bool Bool(object v)
		{
			if (v is string s)
			{
				if (s.Equals("true", StringComparison.OrdinalIgnoreCase)) return true;
				if (s.Equals("false", StringComparison.OrdinalIgnoreCase)) return false;
			}
			return Long(v) != 0;
		}

		public static DateTime? Data(object v)
		{
			switch (v)
			{
				case string s: return Datas.Ler(s);
				case long l: return new DateTime(1900, 1, 1).AddDays(l);
				case double d: return new DateTime(1900, 1, 1).AddDays(d);
			}
			return null;
		}

		public static Guid Guid(object v)
		{
			if (v is byte[] b && b.Length == 16) return new Guid(b);
			return System.Guid.Parse((string)v);
		}

		public static string Str(object v)
		{
			switch (v)
			{
				case null: return null;
				case DBNull _: return null;
				case string s: return s;
				case double d: return d.ToString("R", Inv);
				case byte[] b: return "0x" + string.Concat(b.Select(x => x.ToString("X2")));
				default: return Convert.ToString(v, Inv);
			}
		}

		/// <summary>A .NET value from a parameter, in the form the stand-in stores.</summary>
		public static object Armazenar(object v)
		{
			switch (v)
			{
				case null: return DBNull.Value;
				case DateTime d: return Datas.Canonica(d);
				case Guid g: return g.ToString().ToUpperInvariant();
				case bool b: return b ? 1L : 0L;
				// Decimal parameters are kept as double here, so digits beyond double precision
				// are lost, where SQL Server's decimal keeps up to 38 exact digits.
				case decimal m: return (double)m;
				case float f: return (double)f;
				case int i: return (long)i;
				case short s: return (long)s;
				case byte y: return (long)y;
				case TimeSpan t: return t.ToString();
				case string s: return Tradutor.DataIso.IsMatch(s) && Datas.Ler(s) is DateTime dd ? Datas.Canonica(dd) : s;
			}
			return v;
		}
	}

	static class Datas
	{
		static readonly string[] Formatos = {
			"yyyy-MM-dd", "yyyy-MM-dd HH:mm", "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm:ss.FFFFFFF", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.FFFFFFF",
			"yyyyMMdd", "yyyyMMdd HH:mm:ss", "M/d/yyyy", "M/d/yyyy H:mm", "M/d/yyyy H:mm:ss", "M/d/yyyy h:mm:ss tt", "M-d-yyyy", "M.d.yyyy", "MMM d yyyy", "MMM d yyyy h:mmtt" };

		/// <summary>Reads a date the way SQL Server does under us_english (DATEFORMAT mdy).</summary>
		public static DateTime? Ler(string s)
		{
			if (s == null) return null;
			s = s.Trim();
			if (DateTime.TryParseExact(s, Formatos, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime d)) return d;
			return null;
		}

		public static string Canonica(DateTime d)
		{
			if (d.TimeOfDay == TimeSpan.Zero) return d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
			// Milliseconds are kept exactly here, while SQL Server's datetime rounds them to steps
			// of .000, .003 or .007 seconds.
			return d.ToString(d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : "yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
		}

		/// <summary>CONVERT(datetime, text, style): 103 dd/MM/yyyy, else as Ler.</summary>
		public static DateTime? Estilo(string s, long estilo)
		{
			string[] f = { "d/M/yyyy", "d/M/yy", "d/M/yyyy H:mm:ss", "d/M/yyyy H:mm" };
			if (estilo == 103 && DateTime.TryParseExact(s.Trim(), f, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime d)) return d;
			return Ler(s);
		}
	}
}
