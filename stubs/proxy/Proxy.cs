// Stand-in for the SQL Server that the library talks to (none runs here). It sits between
// psqlODBC (registered as the "SQL Server" driver) and PostgreSQL, forwards the PostgreSQL wire
// protocol both ways and rewrites only the SQL text of the client's Query ('Q') and Parse ('P')
// messages, where it is T-SQL that PostgreSQL can't parse: a bare procedure call
// "name arg, arg" becomes "SELECT * FROM name(arg, arg)", and "[name]" becomes "\"name\"".
// Usage: Proxy.exe LISTEN_PORT POSTGRESQL_PORT (both on 127.0.0.1).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace Stubs
{
	class Proxy
	{
		const int SSL_REQUEST = 80877103;
		const int GSSENC_REQUEST = 80877104;

		static readonly Regex Bracket = new Regex(@"\[(\w+)\]");
		static readonly Regex BareCall = new Regex(
			@"^\s*(?!(?:select|insert|update|delete|with|values|table|set|show|reset|begin|start|commit|end|rollback|abort|savepoint|release|declare|fetch|move|close|prepare|execute|deallocate|discard|listen|unlisten|notify|lock|create|drop|alter|grant|revoke|truncate|copy|explain|analyze|vacuum|comment|call|do)\b)([A-Za-z_]\w*)\s*(.*?)\s*;?\s*$",
			RegexOptions.IgnoreCase | RegexOptions.Singleline);

		static void Main(string[] args)
		{
			int serverPort = int.Parse(args[1]);
			TcpListener listener = new TcpListener(IPAddress.Loopback, int.Parse(args[0]));
			listener.Start();
			while (true)
			{
				TcpClient client = listener.AcceptTcpClient();
				new Thread(() => Serve(client, serverPort)) { IsBackground = true }.Start();
			}
		}

		static string Rewrite(string sql)
		{
			sql = Bracket.Replace(sql, "\"$1\"");
			return BareCall.Replace(sql, "SELECT * FROM $1($2)");
		}

		static void Serve(TcpClient client, int serverPort)
		{
			try
			{
				using (client)
				using (TcpClient server = new TcpClient("127.0.0.1", serverPort))
				{
					Stream c = client.GetStream(), s = server.GetStream();
					byte[] startup = ReadStartup(c);
					while (Int(startup, 4) == SSL_REQUEST || Int(startup, 4) == GSSENC_REQUEST)
					{
						c.WriteByte((byte)'N');
						startup = ReadStartup(c);
					}
					s.Write(startup, 0, startup.Length);
					new Thread(() => Pump(s, c)) { IsBackground = true }.Start();

					int type;
					while ((type = c.ReadByte()) >= 0)
					{
						byte[] length = ReadFull(c, 4);
						byte[] body = ReadFull(c, Int(length, 0) - 4);
						if (type == 'Q') body = RewriteAt(body, 0);
						else if (type == 'P') body = RewriteAt(body, Array.IndexOf(body, (byte)0) + 1);
						s.WriteByte((byte)type);
						s.Write(BigEndian(body.Length + 4), 0, 4);
						s.Write(body, 0, body.Length);
					}
				}
			}
			catch (Exception e)
			{
				if (!(e is IOException)) Console.Error.WriteLine(e);
			}
		}

		// the SQL text runs from offset to the next zero byte
		static byte[] RewriteAt(byte[] body, int offset)
		{
			int end = Array.IndexOf(body, (byte)0, offset);
			byte[] sql = Encoding.UTF8.GetBytes(Rewrite(Encoding.UTF8.GetString(body, offset, end - offset)));
			byte[] result = new byte[offset + sql.Length + body.Length - end];
			Array.Copy(body, result, offset);
			Array.Copy(sql, 0, result, offset, sql.Length);
			Array.Copy(body, end, result, offset + sql.Length, body.Length - end);
			return result;
		}

		static void Pump(Stream from, Stream to)
		{
			try { from.CopyTo(to); }
			catch (Exception) { }
			to.Close();
		}

		static byte[] ReadStartup(Stream c)
		{
			byte[] length = ReadFull(c, 4);
			byte[] startup = new byte[Int(length, 0)];
			length.CopyTo(startup, 0);
			ReadFull(c, startup.Length - 4).CopyTo(startup, 4);
			return startup;
		}

		static byte[] ReadFull(Stream stream, int count)
		{
			byte[] buffer = new byte[count];
			for (int read = 0, n; read < count; read += n)
			{
				n = stream.Read(buffer, read, count - read);
				if (n == 0) throw new IOException("closed");
			}
			return buffer;
		}

		static int Int(byte[] bytes, int offset)
		{
			return IPAddress.NetworkToHostOrder(BitConverter.ToInt32(bytes, offset));
		}

		static byte[] BigEndian(int value)
		{
			return BitConverter.GetBytes(IPAddress.HostToNetworkOrder(value));
		}
	}
}
