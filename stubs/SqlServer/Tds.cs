// SQL Server stand-in (stubs/SqlServer): the TDS 7.4 protocol (PRELOGIN without encryption, LOGIN7,
// SQL batches, RPC with typed parameters, transaction-manager requests, attention) and the SMP layer
// that SqlClient puts under MARS connections.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Sockets;
using System.Numerics;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
	/// <summary>Builds a stream of TDS tokens.</summary>
	sealed class Escritor
	{
		public static readonly byte[] Colacao = { 0x09, 0x04, 0xD0, 0x00, 0x34 }; // SQL_Latin1_General_CP1_CI_AS
		readonly MemoryStream ms = new MemoryStream();
		readonly BinaryWriter w;
		public Escritor() { w = new BinaryWriter(ms, Encoding.Unicode); }
		public byte[] Bytes { get { return ms.ToArray(); } }

		public void U8(int v) { w.Write((byte)v); }
		public void U16(int v) { w.Write((ushort)v); }
		public void I32(int v) { w.Write(v); }
		public void I64(long v) { w.Write(v); }
		public void Raw(byte[] b) { w.Write(b); }
		public void BVarChar(string s) { s ??= ""; if (s.Length > 255) s = s.Substring(0, 255); U8(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }
		public void UsVarChar(string s) { U16(s.Length); Raw(Encoding.Unicode.GetBytes(s)); }

		/// <summary>A token with a USHORT length: writes what corpo writes after the length.</summary>
		void Token(int token, Action<Escritor> corpo)
		{
			var t = new Escritor();
			corpo(t);
			byte[] b = t.Bytes;
			U8(token);
			U16(b.Length);
			Raw(b);
		}

		public void EnvChange(int tipo, string novo, string velho) { Token(0xE3, t => { t.U8(tipo); t.BVarChar(novo); t.BVarChar(velho); }); }
		public void EnvChange(int tipo, byte[] novo, byte[] velho) { Token(0xE3, t => { t.U8(tipo); t.U8(novo.Length); t.Raw(novo); t.U8(velho.Length); t.Raw(velho); }); }

		public void LoginAck()
		{
			Token(0xAD, t =>
			{
				t.U8(1);
				t.Raw(new byte[] { 0x74, 0x00, 0x00, 0x04 });
				t.BVarChar("Microsoft SQL Server");
				t.Raw(new byte[] { 15, 0, 0x07, 0xD0 });
			});
		}

		public void Done(int token, int status, int comando, long linhas)
		{
			U8(token);
			U16(status);
			U16(comando);
			I64(Math.Max(0, linhas));
		}

		public void Erro(int numero, string msg, int classe = 16)
		{
			Token(classe > 10 ? 0xAA : 0xAB, t =>
			{
				t.I32(numero);
				t.U8(1);
				t.U8(classe);
				t.UsVarChar(msg);
				t.BVarChar("SQLSTANDIN");
				t.BVarChar("");
				t.I32(1);
			});
		}

		public void ReturnStatus(int v) { U8(0x79); I32(v); }

		public void ReturnValue(int ordinal, string nome, TipoSql tipo, object valor)
		{
			U8(0xAC);
			U16(ordinal);
			BVarChar(nome);
			U8(1);
			I32(0);
			U16(0);
			var c = new Coluna(nome, tipo);
			int tam = TipoInfo(c, new List<object[]> { new[] { valor } }, 0);
			Valor(c, tam, valor);
		}

		public void Linhas(Resultado r)
		{
			U8(0x81);
			U16(r.Colunas.Count);
			var tams = new int[r.Colunas.Count];
			for (int i = 0; i < r.Colunas.Count; i++)
			{
				I32(0);
				U16(0x0009);
				tams[i] = TipoInfo(r.Colunas[i], r.Linhas, i);
				BVarChar(r.Colunas[i].Nome);
			}
			foreach (var l in r.Linhas)
			{
				U8(0xD1);
				for (int i = 0; i < r.Colunas.Count; i++) Valor(r.Colunas[i], tams[i], l[i]);
			}
		}

		/// <summary>TYPE_INFO of a column; returns the length used for character and binary columns (-1 = PLP).</summary>
		int TipoInfo(Coluna c, List<object[]> linhas, int i)
		{
			TipoSql t = c.Tipo;
			switch (t.Nome)
			{
				case "int": U8(0x26); U8(4); return 0;
				case "bigint": U8(0x26); U8(8); return 0;
				case "smallint": U8(0x26); U8(2); return 0;
				case "tinyint": U8(0x26); U8(1); return 0;
				case "bit": U8(0x68); U8(1); return 0;
				case "decimal": U8(0x6C); U8(17); U8(Math.Clamp(t.Prec, Math.Max(1, t.Escala), 38)); U8(t.Escala); return 0;
				case "money": U8(0x6E); U8(8); return 0;
				case "float": U8(0x6D); U8(8); return 0;
				case "real": U8(0x6D); U8(4); return 0;
				case "datetime": U8(0x6F); U8(8); return 0;
				case "time": U8(0x29); U8(7); return 0;
				case "uniqueidentifier": U8(0x24); U8(16); return 0;
				case "varbinary":
					int nb = Math.Max(t.Tam, linhas.Select(l => l[i] is byte[] b ? b.Length : 0).DefaultIfEmpty(0).Max());
					nb = t.Tam < 0 || nb > 8000 ? -1 : Math.Max(nb, 1);
					U8(0xA5); U16(nb < 0 ? 0xFFFF : nb);
					return nb;
				// Every column not named above, char and varchar included, goes out as nvarchar,
				// sized by the declared length or the longest value, while SQL Server sends each
				// column with its declared type and length.
				default:
					int n = Math.Max(t.Tam, linhas.Select(l => Conv.Str(l[i])?.Length ?? 0).DefaultIfEmpty(0).Max());
					n = t.Tam < 0 || n > 4000 ? -1 : Math.Max(n, 1);
					U8(0xE7); U16(n < 0 ? 0xFFFF : n * 2); Raw(Colacao);
					return n;
			}
		}

		void Valor(Coluna c, int tam, object v)
		{
			TipoSql t = c.Tipo;
			bool nulo = v == null || v is DBNull;
			try
			{
				switch (t.Nome)
				{
					case "int": if (nulo) U8(0); else { U8(4); I32((int)Conv.Long(v)); } return;
					case "bigint": if (nulo) U8(0); else { U8(8); I64(Conv.Long(v)); } return;
					case "smallint": if (nulo) U8(0); else { U8(2); w.Write((short)Conv.Long(v)); } return;
					case "tinyint": if (nulo) U8(0); else { U8(1); U8((byte)Conv.Long(v)); } return;
					case "bit": if (nulo) U8(0); else { U8(1); U8(Conv.Bool(v) ? 1 : 0); } return;
					case "float": if (nulo) U8(0); else { U8(8); w.Write(Conv.Dbl(v)); } return;
					case "real": if (nulo) U8(0); else { U8(4); w.Write((float)Conv.Dbl(v)); } return;
					case "uniqueidentifier": if (nulo) U8(0); else { U8(16); Raw(Conv.Guid(v).ToByteArray()); } return;
					case "money":
						if (nulo) { U8(0); return; }
						long m = (long)Math.Round(Conv.Dec(v) * 10000m);
						U8(8); I32((int)(m >> 32)); w.Write((uint)m);
						return;
					case "decimal":
						if (nulo) { U8(0); return; }
						decimal d = Math.Round(Conv.Dec(v), t.Escala, MidpointRounding.AwayFromZero);
						int[] bits = decimal.GetBits(d);
						var baixo = new byte[13];
						Buffer.BlockCopy(bits, 0, baixo, 0, 12);
						var mag = new BigInteger(baixo);
						mag *= BigInteger.Pow(10, t.Escala - ((bits[3] >> 16) & 0xFF));
						byte[] mb = mag.ToByteArray();
						U8(17); U8(d < 0 ? 0 : 1);
						Raw(mb.Concat(new byte[16]).Take(16).ToArray());
						return;
					case "datetime":
						DateTime? dt = nulo ? null : Conv.Data(v);
						if (dt == null) { U8(0); return; }
						int dias = (int)(dt.Value.Date - new DateTime(1900, 1, 1)).TotalDays;
						long ticks = (long)Math.Round(dt.Value.TimeOfDay.TotalMilliseconds * 0.3);
						if (ticks >= 25920000) { dias++; ticks = 0; }
						U8(8); I32(dias); w.Write((uint)ticks);
						return;
					case "time":
						if (nulo) { U8(0); return; }
						long tk = TimeSpan.Parse(Conv.Str(v)).Ticks;
						U8(5); Raw(BitConverter.GetBytes(tk).Take(5).ToArray());
						return;
					case "varbinary":
						Bloco(tam, nulo ? null : v as byte[] ?? Encoding.UTF8.GetBytes(Conv.Str(v)));
						return;
					default:
						string s = nulo ? null : Conv.Str(v);
						if (s != null && t.Nome == "char" && t.Tam > s.Length) s = s.PadRight(t.Tam);
						Bloco(tam, s == null ? null : Encoding.Unicode.GetBytes(s));
						return;
				}
			}
			catch (Exception) when (!nulo)
			{
				// A value that fails to convert is sent as NULL here, where SQL Server would end
				// the statement with a conversion error.
				Valor(c, tam, null);
			}
		}

		/// <summary>USHORT-length value, or PLP chunks when tam is -1.</summary>
		void Bloco(int tam, byte[] b)
		{
			if (tam >= 0)
			{
				U16(b == null ? 0xFFFF : b.Length);
				if (b != null) Raw(b);
				return;
			}
			if (b == null) { I64(-1); return; }
			I64(b.Length);
			if (b.Length > 0) { I32(b.Length); Raw(b); }
			I32(0);
		}
	}

	/// <summary>Reads a request payload (little-endian).</summary>
	sealed class Leitor
	{
		static readonly Encoding Ansi;
		static Leitor() { Encoding.RegisterProvider(CodePagesEncodingProvider.Instance); Ansi = Encoding.GetEncoding(1252); }
		readonly byte[] d;
		public int P;
		public Leitor(byte[] dados, int p = 0) { d = dados; P = p; }
		public bool Fim { get { return P >= d.Length; } }
		public int U8() { return d[P++]; }
		public int U16() { int v = BitConverter.ToUInt16(d, P); P += 2; return v; }
		public int I32() { int v = BitConverter.ToInt32(d, P); P += 4; return v; }
		public long I64() { long v = BitConverter.ToInt64(d, P); P += 8; return v; }
		public byte[] Bytes(int n) { var b = new byte[n]; Array.Copy(d, P, b, 0, n); P += n; return b; }
		public string Uni(int chars) { string s = Encoding.Unicode.GetString(d, P, chars * 2); P += chars * 2; return s; }
		public string BVarChar() { return Uni(U8()); }

		public void PularCabecalhos()
		{
			if (d.Length >= 4 && BitConverter.ToInt32(d, 0) >= 4 && BitConverter.ToInt32(d, 0) <= d.Length) P = BitConverter.ToInt32(d, 0);
		}

		/// <summary>TYPE_INFO and value of an RPC parameter, as a .NET value.</summary>
		public object Parametro(out TipoSql tipo)
		{
			int t = U8();
			int tam = 0, escala = 0, prec = 0;
			bool plp = false, ansi = false;
			switch (t)
			{
				case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: tam = U8(); break;
				case 0x6A: case 0x6C: tam = U8(); prec = U8(); escala = U8(); break;
				case 0x29: case 0x2A: case 0x2B: escala = U8(); break;
				// The collation bytes are skipped and varchar, char and text data are always
				// decoded as code page 1252, while SQL Server decodes them with the code page of
				// the collation the client sent.
				case 0xA7: case 0xAF: case 0xE7: case 0xEF: tam = U16(); Bytes(5); plp = tam == 0xFFFF; ansi = t == 0xA7 || t == 0xAF; break;
				case 0xA5: case 0xAD: tam = U16(); plp = tam == 0xFFFF; break;
				case 0x23: case 0x63: I32(); Bytes(5); break;
				case 0x22: I32(); break;
				case 0xF1: if (U8() == 1) { BVarChar(); BVarChar(); Uni(U16()); } plp = true; break;
				case 0x30: tam = 1; break;
				case 0x32: tam = 1; break;
				case 0x34: tam = 2; break;
				case 0x38: case 0x3B: case 0x7A: case 0x3A: tam = 4; break;
				case 0x7F: case 0x3E: case 0x3C: case 0x3D: tam = 8; break;
				case 0x28: case 0x1F: break;
				// Any type not listed, table-valued and sql_variant parameters among them, is
				// refused with error 8016, though SQL Server accepts them.
				default: throw new ErroSql(8016, "The stand-in does not read parameters of TDS type 0x" + t.ToString("X2") + ".");
			}
			tipo = Tipo(t, tam, prec, escala);
			bool fixo = t == 0x30 || t == 0x32 || t == 0x34 || t == 0x38 || t == 0x7F || t == 0x3B || t == 0x3E || t == 0x3C || t == 0x7A || t == 0x3D || t == 0x3A;
			int n;
			if (t == 0x1F) return null;
			if (t == 0xA7 || t == 0xAF || t == 0xE7 || t == 0xEF || t == 0xA5 || t == 0xAD || t == 0xF1)
			{
				byte[] b = plp ? Plp() : (n = U16()) == 0xFFFF ? null : Bytes(n);
				if (b == null) return null;
				if (t == 0xA5 || t == 0xAD) return b;
				return ansi ? Ansi.GetString(b) : Encoding.Unicode.GetString(b);
			}
			if (t == 0x23 || t == 0x63 || t == 0x22)
			{
				n = I32();
				if (n < 0) return null;
				byte[] b = Bytes(n);
				return t == 0x22 ? b : t == 0x23 ? Ansi.GetString(b) : (object)Encoding.Unicode.GetString(b);
			}
			n = fixo ? tam : U8();
			if (n == 0) return null;
			switch (t)
			{
				case 0x26: case 0x30: case 0x34: case 0x38: case 0x7F:
					return n == 1 ? d[P++] : n == 2 ? (short)U16() : n == 4 ? I32() : (object)I64();
				case 0x68: case 0x32: return U8() != 0;
				case 0x6D: case 0x3B: case 0x3E: { object r = n == 4 ? BitConverter.ToSingle(d, P) : (object)BitConverter.ToDouble(d, P); P += n; return r; }
				case 0x6E: case 0x3C: case 0x7A:
					return n == 4 ? I32() / 10000m : (((long)I32() << 32) | (uint)I32()) / 10000m;
				case 0x6F: case 0x3D: case 0x3A:
					if (n == 4) return new DateTime(1900, 1, 1).AddDays(U16()).AddMinutes(U16());
					int dias = I32();
					return new DateTime(1900, 1, 1).AddDays(dias).AddMilliseconds(Math.Round((uint)I32() / 0.3));
				case 0x6A: case 0x6C:
					int sinal = U8();
					var mag = new BigInteger(Bytes(n - 1).Concat(new byte[] { 0 }).ToArray());
					decimal v = (decimal)mag / (decimal)Math.Pow(10, escala);
					return sinal == 1 ? v : -v;
				case 0x24: return new Guid(Bytes(16));
				case 0x28: return Data3();
				case 0x29: return new TimeSpan(Tempo(n, escala));
				case 0x2A: { long tk = Tempo(n - 3, escala); return Data3().AddTicks(tk); }
				case 0x2B: { long tk = Tempo(n - 5, escala); DateTime x = Data3().AddTicks(tk); int off = (short)U16(); return x.AddMinutes(off); }
			}
			return null;
		}

		DateTime Data3() { int dias = d[P] | d[P + 1] << 8 | d[P + 2] << 16; P += 3; return new DateTime(1, 1, 1).AddDays(dias); }
		long Tempo(int n, int escala) { var b = Bytes(n).Concat(new byte[8]).Take(8).ToArray(); return BitConverter.ToInt64(b, 0) * (long)Math.Pow(10, 7 - escala); }

		byte[] Plp()
		{
			long total = I64();
			if (total == -1) return null;
			var ms = new MemoryStream();
			int n;
			while ((n = I32()) > 0) ms.Write(Bytes(n), 0, n);
			return ms.ToArray();
		}

		static TipoSql Tipo(int t, int tam, int prec, int escala)
		{
			switch (t)
			{
				case 0x26: return tam == 8 ? TipoSql.BigInt : tam == 2 ? new TipoSql("smallint") : tam == 1 ? new TipoSql("tinyint") : TipoSql.Int;
				case 0x38: return TipoSql.Int;
				case 0x7F: return TipoSql.BigInt;
				case 0x34: return new TipoSql("smallint");
				case 0x30: return new TipoSql("tinyint");
				case 0x68: case 0x32: return TipoSql.Bit;
				case 0x6D: case 0x3B: case 0x3E: return tam == 4 ? new TipoSql("real") : TipoSql.Float;
				case 0x6E: case 0x3C: case 0x7A: return new TipoSql("money", 0, 19, 4);
				case 0x6A: case 0x6C: return new TipoSql("decimal", 0, prec, escala);
				// Date, datetime2 and datetimeoffset parameters all become datetime here, and a
				// datetimeoffset keeps only its time shifted by the offset, while SQL Server keeps
				// the offset and the declared type.
				case 0x6F: case 0x3D: case 0x3A: case 0x28: case 0x2A: case 0x2B: return TipoSql.DateTime;
				case 0x29: return new TipoSql("time");
				case 0x24: return TipoSql.Guid;
				case 0xA5: case 0xAD: case 0x22: return TipoSql.VarBinary;
				default: return TipoSql.NVarChar;
			}
		}
	}

	/// <summary>A MARS (SMP) session of a connection.</summary>
	sealed class Canal
	{
		public ushort Id;
		public uint Seq, JanelaPeer, Recebidos;
		public bool Fechado;
		public MemoryStream Parcial = new MemoryStream();
		public int TipoParcial, StatusParcial;
		public readonly BlockingCollection<(int tipo, int status, byte[] dados)> Fila = new BlockingCollection<(int, int, byte[])>();
	}

	/// <summary>One client connection.</summary>
	sealed class ConexaoTds
	{
		static int proximoSpid = 50;
		readonly TcpClient cliente;
		readonly NetworkStream ns;
		readonly Banco banco;
		readonly Sessao sessao = new Sessao();
		readonly object travaEnvio = new object();
		readonly Dictionary<ushort, Canal> canais = new Dictionary<ushort, Canal>();
		int tamPacote = 4096;
		string bancoLogin = "master";

		public ConexaoTds(TcpClient c, Banco b)
		{
			cliente = c;
			ns = c.GetStream();
			banco = b;
			sessao.Spid = Interlocked.Increment(ref proximoSpid);
		}

		public void Rodar()
		{
			try
			{
				var (tipo, _, dados) = LerMensagem();
				if (tipo == 0x12)
				{
					Enviar(null, PreLogin(dados));
					(tipo, _, dados) = LerMensagem();
				}
				if (tipo != 0x10) return;
				Enviar(null, Login(dados));
				lock (banco.Sessoes) banco.Sessoes.Add(sessao);
				var cab = new byte[8];
				while (Ler(cab, 8))
				{
					if (cab[0] == 0x53) Smp(cab);
					else
					{
						var (t, s, d) = LerMensagem(cab);
						Enviar(null, Processar(t, s, d));
					}
				}
			}
			catch (IOException) { }
			catch (ObjectDisposedException) { }
			catch (Exception e) { Console.Error.WriteLine("connection " + sessao.Spid + ": " + e); }
			finally
			{
				lock (banco.Sessoes) banco.Sessoes.Remove(sessao);
				lock (canais) foreach (var c in canais.Values) Fechar(c);
				if (sessao.Savepoint != null) lock (banco.Trava) banco.Terminar(sessao, false);
				cliente.Close();
			}
		}

		bool Ler(byte[] b, int n, int p = 0)
		{
			while (p < n)
			{
				int r = ns.Read(b, p, n - p);
				if (r <= 0) return false;
				p += r;
			}
			return true;
		}

		/// <summary>Reads TDS packets (not under SMP) up to the end of a message.</summary>
		(int tipo, int status, byte[] dados) LerMensagem(byte[] cab = null)
		{
			var ms = new MemoryStream();
			int tipo = 0, status = 0, primeiro = -1;
			while (true)
			{
				if (cab == null) { cab = new byte[8]; if (!Ler(cab, 8)) throw new IOException(); }
				tipo = cab[0];
				status = cab[1];
				if (primeiro < 0) primeiro = status;
				int tam = cab[2] << 8 | cab[3];
				var corpo = new byte[tam - 8];
				if (!Ler(corpo, corpo.Length)) throw new IOException();
				ms.Write(corpo, 0, corpo.Length);
				cab = null;
				if ((status & 1) != 0) return (tipo, primeiro, ms.ToArray());
			}
		}

		/// <summary>An SMP packet: SYN opens a session, ACK moves the send window, DATA carries one TDS packet.</summary>
		void Smp(byte[] cab8)
		{
			var cab = new byte[16];
			Array.Copy(cab8, cab, 8);
			if (!Ler(cab, 16, 8)) throw new IOException();
			int flags = cab[1];
			ushort sid = BitConverter.ToUInt16(cab, 2);
			int tam = BitConverter.ToInt32(cab, 4);
			uint janela = BitConverter.ToUInt32(cab, 12);
			var corpo = new byte[tam - 16];
			if (!Ler(corpo, corpo.Length)) throw new IOException();
			Canal c;
			lock (canais)
			{
				if ((flags & 0x01) != 0 && !canais.ContainsKey(sid))
				{
					c = new Canal { Id = sid };
					canais[sid] = c;
					new Thread(() => Trabalhar(c)) { IsBackground = true }.Start();
				}
				if (!canais.TryGetValue(sid, out c)) return;
			}
			lock (c)
			{
				c.JanelaPeer = janela;
				Monitor.PulseAll(c);
			}
			if ((flags & 0x04) != 0)
			{
				lock (canais) canais.Remove(sid);
				Fechar(c);
				return;
			}
			if ((flags & 0x08) == 0 || corpo.Length < 8) return;
			lock (c) c.Recebidos++;
			if (c.Parcial.Length == 0) { c.TipoParcial = corpo[0]; c.StatusParcial = corpo[1]; }
			c.Parcial.Write(corpo, 8, corpo.Length - 8);
			if ((corpo[1] & 1) == 0)
			{
				EnviarSmp(c, 0x02, null);
				return;
			}
			c.Fila.Add((c.TipoParcial, c.StatusParcial, c.Parcial.ToArray()));
			c.Parcial = new MemoryStream();
		}

		static void Fechar(Canal c)
		{
			c.Fila.CompleteAdding();
			lock (c)
			{
				c.Fechado = true;
				Monitor.PulseAll(c);
			}
		}

		void Trabalhar(Canal c)
		{
			try
			{
				foreach (var (t, s, d) in c.Fila.GetConsumingEnumerable()) Enviar(c, Processar(t, s, d));
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException) { }
		}

		/// <summary>Sends a message of type 4 (tabular result) in packets, under SMP when c is not null.</summary>
		void Enviar(Canal c, byte[] dados)
		{
			int max = tamPacote - 8, id = 1;
			for (int p = 0; p == 0 || p < dados.Length; p += max, id++)
			{
				int n = Math.Min(max, dados.Length - p);
				var pk = new byte[n + 8];
				pk[0] = 4;
				pk[1] = (byte)(p + n >= dados.Length ? 1 : 0);
				pk[2] = (byte)((n + 8) >> 8);
				pk[3] = (byte)(n + 8);
				pk[4] = (byte)(sessao.Spid >> 8);
				pk[5] = (byte)sessao.Spid;
				pk[6] = (byte)id;
				Array.Copy(dados, p, pk, 8, n);
				if (c == null) lock (travaEnvio) ns.Write(pk, 0, pk.Length);
				else EnviarSmp(c, 0x08, pk);
				if (dados.Length == 0) break;
			}
		}

		void EnviarSmp(Canal c, int flags, byte[] pk)
		{
			var cab = new byte[16 + (pk?.Length ?? 0)];
			lock (c)
			{
				if (flags == 0x08)
				{
					while (c.Seq >= c.JanelaPeer)
					{
						if (c.Fechado) throw new IOException("SMP session closed");
						Monitor.Wait(c);
					}
					c.Seq++;
				}
				cab[0] = 0x53;
				cab[1] = (byte)flags;
				BitConverter.GetBytes(c.Id).CopyTo(cab, 2);
				BitConverter.GetBytes(cab.Length).CopyTo(cab, 4);
				BitConverter.GetBytes(c.Seq).CopyTo(cab, 8);
				BitConverter.GetBytes(c.Recebidos + 16).CopyTo(cab, 12);
			}
			pk?.CopyTo(cab, 16);
			lock (travaEnvio) ns.Write(cab, 0, cab.Length);
		}

		// ---------------------------------------------------------------- login

		static byte[] PreLogin(byte[] d)
		{
			byte mars = 0;
			for (int i = 0; i < d.Length && d[i] != 0xFF; i += 5)
				if (d[i] == 4) mars = d[(d[i + 1] << 8) | d[i + 2]];
			var opcoes = new List<(int, byte[])> { (0, new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }), (1, new byte[] { 2 }), (2, new byte[] { 0 }), (3, new byte[0]), (4, new[] { mars }) };
			var ms = new MemoryStream();
			int off = opcoes.Count * 5 + 1;
			foreach (var (o, v) in opcoes)
			{
				ms.WriteByte((byte)o);
				ms.WriteByte((byte)(off >> 8)); ms.WriteByte((byte)off);
				ms.WriteByte((byte)(v.Length >> 8)); ms.WriteByte((byte)v.Length);
				off += v.Length;
			}
			ms.WriteByte(0xFF);
			foreach (var (_, v) in opcoes) ms.Write(v, 0, v.Length);
			return ms.ToArray();
		}

		/// <summary>
		/// Only host, user, program and database are read from the login record, so any password is
		/// ignored and every login succeeds, where SQL Server authenticates the user.
		/// </summary>
		byte[] Login(byte[] d)
		{
			tamPacote = Math.Clamp(BitConverter.ToInt32(d, 8), 512, 32767);
			string Campo(int pos) { int o = BitConverter.ToUInt16(d, pos), n = BitConverter.ToUInt16(d, pos + 2); return Encoding.Unicode.GetString(d, o, n * 2); }
			sessao.Host = Campo(36);
			sessao.Usuario = Campo(40);
			sessao.Programa = Campo(48);
			string db = Campo(68);
			bancoLogin = sessao.Banco = db.Length > 0 ? db : "master";
			var w = new Escritor();
			w.EnvChange(1, sessao.Banco, "master");
			w.EnvChange(2, "us_english", "");
			w.EnvChange(7, Escritor.Colacao, new byte[0]);
			w.EnvChange(4, tamPacote.ToString(), tamPacote.ToString());
			w.LoginAck();
			w.Done(0xFD, 0, 0, 0);
			return w.Bytes;
		}

		// ---------------------------------------------------------------- requests

		byte[] Processar(int tipo, int status, byte[] d)
		{
			var w = new Escritor();
			if ((status & 0x18) != 0)
			{
				if ((status & 0x08) != 0 && sessao.Savepoint != null) lock (banco.Trava) banco.Terminar(sessao, false);
				sessao.Banco = bancoLogin;
				w.EnvChange(18, new byte[0], new byte[0]);
			}
			var l = new Leitor(d);
			switch (tipo)
			{
				case 1:
					l.PularCabecalhos();
					Lote(w, l.Uni((d.Length - l.P) / 2), new Dictionary<string, object>(), new Dictionary<string, TipoSql>(), false);
					w.Done(0xFD, 0, 0, 0);
					break;
				case 3:
					l.PularCabecalhos();
					while (!l.Fim)
					{
						Rpc(w, l);
						if (!l.Fim) l.U8();
					}
					break;
				case 14:
					l.PularCabecalhos();
					Transacao(w, l);
					break;
				// An attention is only acknowledged: requests of a connection or MARS session are
				// handled to the end in order, so nothing is cancelled, unlike SQL Server, which
				// stops the running request.
				case 6:
					w.Done(0xFD, 0x20, 0, 0);
					break;
				default:
					w.Erro(102, "Unsupported TDS message type " + tipo + ".");
					w.Done(0xFD, 0x02, 0, 0);
					break;
			}
			return w.Bytes;
		}

		/// <summary>Runs statements; each gives a DONE (or DONEINPROC) token with DONE_MORE; an error ends the batch.</summary>
		bool Lote(Escritor w, string sql, Dictionary<string, object> pars, Dictionary<string, TipoSql> tipos, bool proc)
		{
			var saida = new List<Resultado>();
			ErroSql erro = null;
			lock (banco.Trava)
			{
				try { banco.Lote(sql, pars, tipos, sessao, saida); }
				catch (ErroSql e) { erro = e; }
				catch (Exception e) { erro = new ErroSql(50000, e.Message); }
			}
			Escrever(w, saida, proc ? 0xFF : 0xFD);
			if (erro != null)
			{
				Console.Error.WriteLine("error " + erro.Numero + ": " + erro.Message + "\n  in: " + sql);
				w.Erro(erro.Numero, erro.Message);
				w.Done(proc ? 0xFF : 0xFD, 0x03, 0, 0);
			}
			return erro == null;
		}

		void Escrever(Escritor w, List<Resultado> saida, int token)
		{
			foreach (var r in saida)
			{
				if (r.Transacao == 8) w.EnvChange(8, BitConverter.GetBytes(sessao.TransacaoId), new byte[0]);
				else if (r.Transacao != 0) w.EnvChange(r.Transacao, new byte[0], BitConverter.GetBytes(sessao.TransacaoId));
				if (r.Retorno != null) { w.ReturnStatus(r.Retorno.Value); continue; }
				if (r.Colunas != null) w.Linhas(r);
				w.Done(token, 0x01 | (r.Afetadas >= 0 ? 0x10 : 0), r.Comando, r.Afetadas);
			}
		}

		void Rpc(Escritor w, Leitor l)
		{
			int n = l.U16();
			// A procedure sent by number runs as sp_executesql only when the number is 10; every
			// other number, sp_prepare and sp_prepexec among them, is handed on as sp_unsupported,
			// while SQL Server runs each of these.
			string nome = n == 0xFFFF ? (l.U16() == 10 ? "sp_executesql" : "sp_unsupported") : l.Uni(n);
			l.U16();
			var pars = new List<(string nome, bool saida, TipoSql tipo, object valor)>();
			while (!l.Fim)
			{
				int b = l.U8();
				l.P--;
				if (b == 0x80 || b == 0xFF) break;
				string pn = l.BVarChar();
				if (pn.Length > 0 && !pn.StartsWith("@")) pn = "@" + pn;
				int st = l.U8();
				object v = l.Parametro(out TipoSql tp);
				pars.Add((pn, (st & 1) != 0, tp, v));
			}
			var args = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			foreach (var p in pars) args[p.nome] = p.valor;
			var saidas = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			bool ok = true;
			int retorno = 0;
			if (nome.Equals("sp_executesql", StringComparison.OrdinalIgnoreCase))
			{
				var sqlPars = new Dictionary<string, object>();
				var tipos = new Dictionary<string, TipoSql>();
				foreach (var p in pars.Skip(2))
				{
					string k = p.nome.ToLowerInvariant();
					sqlPars[k] = Conv.Armazenar(p.valor);
					tipos[k] = p.tipo;
				}
				ok = Lote(w, Conv.Str(pars.Count > 0 ? pars[0].valor : ""), sqlPars, tipos, true);
			}
			else
			{
				var saida = new List<Resultado>();
				ErroSql erro = null;
				lock (banco.Trava)
				{
					try { saida = banco.Procedimento(nome, args, saidas, sessao); }
					catch (ErroSql e) { erro = e; }
					catch (Exception e) { erro = new ErroSql(50000, e.Message); }
				}
				retorno = saida.Where(r => r.Retorno != null).Select(r => r.Retorno.Value).LastOrDefault();
				Escrever(w, saida.Where(r => r.Retorno == null).ToList(), 0xFF);
				if (erro != null)
				{
					Console.Error.WriteLine("error " + erro.Numero + ": " + erro.Message + "\n  in procedure: " + nome);
					w.Erro(erro.Numero, erro.Message);
					ok = false;
				}
			}
			w.ReturnStatus(retorno);
			int ordinal = 0;
			foreach (var p in pars)
			{
				if (p.saida)
				{
					object v = saidas.TryGetValue(p.nome, out object sv) ? sv : p.valor;
					w.ReturnValue(ordinal, p.nome, p.tipo, Conv.Armazenar(v));
				}
				ordinal++;
			}
			w.Done(0xFE, ok ? 0 : 0x02, 0, 0);
		}

		void Transacao(Escritor w, Leitor l)
		{
			int tipo = l.U16();
			var saida = new List<Resultado>();
			lock (banco.Trava)
			{
				// Only begin, commit and rollback are handled; savepoint, promote and
				// distributed-transaction requests get a bare DONE and change nothing, though SQL
				// Server acts on them.
				if (tipo == 5) saida.Add(banco.Iniciar(sessao));
				else if (tipo == 7 || tipo == 8)
				{
					// The transaction name is read and ignored, so a rollback naming a savepoint
					// rolls back the whole transaction, unlike SQL Server, which rolls back only
					// to that savepoint.
					l.BVarChar();
					bool reabrir = !l.Fim && (l.U8() & 1) != 0;
					saida.Add(banco.Terminar(sessao, tipo == 7));
					if (reabrir) saida.Add(banco.Iniciar(sessao));
				}
			}
			foreach (var r in saida)
			{
				if (r.Transacao == 8) w.EnvChange(8, BitConverter.GetBytes(sessao.TransacaoId), new byte[0]);
				else w.EnvChange(r.Transacao, new byte[0], BitConverter.GetBytes(sessao.TransacaoId));
			}
			w.Done(0xFD, 0, 0, 0);
		}
	}
}
