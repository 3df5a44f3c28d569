// Stand-in for SQL Server on a machine without it: listens for SqlClient on a loopback port and runs
// each database on a SQLite file in a data folder.
// Usage: SqlServerStandIn.exe PORT DATAFOLDER (both settings; the port defaults to 14330, the folder to
// "sqlserver" under the temp folder).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SqlServerStandIn
{
	static class Program
	{
		static void Main(string[] args)
		{
			int port = args.Length > 0 ? int.Parse(args[0]) : 14330;
			string dataFolder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), "sqlserver");
			Directory.CreateDirectory(dataFolder);
			TcpListener listener = new TcpListener(IPAddress.Loopback, port);
			listener.Start();
			Console.WriteLine("SQL Server stand-in on 127.0.0.1," + port + ", data in " + dataFolder);
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				Thread session = new Thread(() =>
				{
					try
					{
						using (client)
							new Session(client.GetStream(), dataFolder).Run();
					}
					catch (Exception e)
					{
						Console.Error.WriteLine("session ended: " + e.Message);
					}
				});
				session.IsBackground = true;
				session.Start();
			}
		}
	}
}
