// SQL Server stand-in (stubs/SqlServer): no SQL Server can be had here, so this small TDS server on
// 127.0.0.1 takes the project's SqlClient connections and hands the SQL on to SQLite (Microsoft.Data.Sqlite).
// It also answers SQL Server Browser (SSRP, UDP 1434) for the named instance, so "host\WB" finds the port.
// At start it creates the database file from db/schema.sql and db/seed.sql, or opens the existing file.
//
//   dotnet stubs/SqlServer/bin/Debug/SqlServerStandIn.dll [--db FILE] [--fresh]
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace SqlServerStandIn
{
	static class Program
	{
		static int Main(string[] args)
		{
			string raiz = Raiz();
			string db = Path.Combine(raiz, "stubs", "SqlServer", "bin", "jallevio.db");
			string schema = Path.Combine(raiz, "db", "schema.sql"), seed = Path.Combine(raiz, "db", "seed.sql");
			const string instancia = "WB";
			const int porta = 1433;
			bool novo = false;
			for (int i = 0; i < args.Length; i++)
			{
				switch (args[i])
				{
					case "--db": db = args[++i]; break;
					case "--fresh": novo = true; break;
					default:
						Console.Error.WriteLine("usage: SqlServerStandIn [--db FILE] [--fresh]");
						return 2;
				}
			}
			var banco = new Banco(db, novo, new[] { schema, seed });
			var escuta = new TcpListener(IPAddress.Loopback, porta);
			escuta.Start();
			new Thread(() => Browser(instancia, porta)) { IsBackground = true }.Start();
			Console.WriteLine("SqlServerStandIn ready on 127.0.0.1:" + porta + " (database " + Path.GetFullPath(db) + ")");
			while (true)
			{
				TcpClient c = escuta.AcceptTcpClient();
				c.NoDelay = true;
				new Thread(() => new ConexaoTds(c, banco).Rodar()) { IsBackground = true }.Start();
			}
		}

		/// <summary>The folder that holds JalleVio.slnx, above the program.</summary>
		static string Raiz()
		{
			for (var d = new DirectoryInfo(AppContext.BaseDirectory); d != null; d = d.Parent)
				if (File.Exists(Path.Combine(d.FullName, "JalleVio.slnx"))) return d.FullName;
			return Directory.GetCurrentDirectory();
		}

		/// <summary>SSRP: answers CLNT_UCAST_INST (and the broadcast forms) with the instance's TCP port.</summary>
		static void Browser(string instancia, int porta)
		{
			try
			{
				using var udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 1434));
				while (true)
				{
					IPEndPoint de = null;
					byte[] p = udp.Receive(ref de);
					if (p.Length == 0) continue;
					string pedido = p.Length > 1 ? Encoding.ASCII.GetString(p, 1, p.Length - 1).TrimEnd('\0') : "";
					if (p[0] == 0x04 && !pedido.Equals(instancia, StringComparison.OrdinalIgnoreCase)) continue;
					if (p[0] != 0x02 && p[0] != 0x03 && p[0] != 0x04) continue;
					byte[] texto = Encoding.ASCII.GetBytes("ServerName;" + Dns.GetHostName() + ";InstanceName;" + instancia + ";IsClustered;No;Version;15.0.2000.5;tcp;" + porta + ";;");
					var r = new byte[texto.Length + 3];
					r[0] = 0x05;
					r[1] = (byte)texto.Length;
					r[2] = (byte)(texto.Length >> 8);
					texto.CopyTo(r, 3);
					udp.Send(r, r.Length, de);
				}
			}
			catch (SocketException e)
			{
				Console.Error.WriteLine("warning: SSRP (UDP 1434) not answered: " + e.Message);
			}
		}
	}
}
