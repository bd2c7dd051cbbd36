// Stand-in for SQL Server: a small TDS server for System.Data.SqlClient. It listens on 127.0.0.1
// at the given port, answers the pre-login (no encryption) and the login (any user), and runs each
// SQL batch on a SQLite database, answering with the columns (typed from each column's declared
// type as float, int, bit, datetime or nvarchar), the rows and the done token; SQLite's errors
// come back as SQL errors. Other requests (such as RPC calls) are answered with an error.
// Usage: sqlserver PORT [SQLITE_FILE]   (without a file: a database in memory)
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using Microsoft.Data.Sqlite;

static class SqlServerStandIn
{
	const int PacketSize = 4096;
	static string database;

	static void Main(string[] args)
	{
		int port = int.Parse(args[0]);
		database = args.Length > 1 ? "Data Source=" + args[1] : "Data Source=sqlserver;Mode=Memory;Cache=Shared";
		using var keep = new SqliteConnection(database);
		keep.Open();
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("listening on 127.0.0.1:" + port);
		while (true) {
			var client = listener.AcceptTcpClient();
			Task.Run(() => Serve(client));
		}
	}

	static void Serve(TcpClient client)
	{
		using (client)
		using (var db = new SqliteConnection(database)) {
			db.Open();
			var stream = client.GetStream();
			try {
				while (true) {
					byte type;
					byte[] payload = Read(stream, out type);
					if (payload == null) return;
					var w = new Tokens();
					switch (type) {
						case 0x12: PreLogin(w); break;
						case 0x10: Login(w, payload); break;
						case 0x01: Batch(w, db, payload); break;
						// SqlClient's BeginTransaction sends a transaction-manager request, so it
						// lands here and gets an error, where SQL Server would start a
						// transaction.
						default: w.Error("This stand-in runs SQL batches only."); w.Done(0x02, 0, 0); break;
					}
					Send(stream, w.ToArray());
				}
			}
			catch (IOException) {
			}
		}
	}

	/// <summary>
	/// One message: the packets up to the one marked end of message.
	/// </summary>
	static byte[] Read(Stream s, out byte type)
	{
		var message = new MemoryStream();
		var header = new byte[8];
		type = 0;
		while (true) {
			if (!Fill(s, header)) return null;
			type = header[0];
			var body = new byte[(header[2] << 8 | header[3]) - 8];
			if (!Fill(s, body)) return null;
			message.Write(body, 0, body.Length);
			if ((header[1] & 1) != 0) return message.ToArray();
		}
	}

	static bool Fill(Stream s, byte[] b)
	{
		for (int n = 0, r; n < b.Length; n += r)
			if ((r = s.Read(b, n, b.Length - n)) == 0) return false;
		return true;
	}

	static void Send(Stream s, byte[] data)
	{
		byte id = 1;
		int at = 0;
		do {
			int n = Math.Min(PacketSize - 8, data.Length - at);
			bool last = at + n >= data.Length;
			var packet = new byte[n + 8];
			packet[0] = 0x04;
			packet[1] = (byte)(last ? 1 : 0);
			packet[2] = (byte)((n + 8) >> 8);
			packet[3] = (byte)(n + 8);
			packet[6] = id++;
			Array.Copy(data, at, packet, 8, n);
			s.Write(packet, 0, packet.Length);
			at += n;
		} while (at < data.Length);
	}

	static void PreLogin(Tokens w)
	{
		// options: version, encryption (2 = not supported), instance, thread id, MARS
		byte[][] data = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[4], new byte[] { 0 } };
		int offset = data.Length * 5 + 1;
		for (int k = 0; k < data.Length; k++) {
			w.Byte(k);
			w.BigEndian16(offset);
			w.BigEndian16(data[k].Length);
			offset += data[k].Length;
		}
		w.Byte(0xFF);
		foreach (var d in data) w.Bytes(d);
	}

	static void Login(Tokens w, byte[] login)
	{
		string db = Encoding.Unicode.GetString(login, BitConverter.ToUInt16(login, 68), 2 * BitConverter.ToUInt16(login, 70));
		// The new database is whatever name the login carried, taken unchecked, and the old one is
		// always master; SQL Server rejects a login to a database that does not exist.
		w.EnvChange(1, db.Length > 0 ? db : "master", "master");
		w.Byte(0xE3); w.Int16(8); w.Byte(7); w.Byte(5); w.Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); w.Byte(0);
		w.EnvChange(4, PacketSize.ToString(), PacketSize.ToString());
		var ack = new Tokens();
		ack.Byte(1);
		ack.Bytes(new byte[] { 0x74, 0, 0, 4 });
		ack.BVarChar("sqlserver stand-in");
		ack.Bytes(new byte[] { 15, 0, 0x07, 0xD0 });
		w.Byte(0xAD);
		w.Int16(ack.Length);
		w.Bytes(ack.ToArray());
		w.Done(0, 0, 0);
	}

	enum Kind { Int, Float, Bit, DateTime, NVarChar }

	static Kind KindOf(string declared)
	{
		declared = (declared ?? "").ToUpperInvariant();
		if (declared.Contains("BIT") || declared.Contains("BOOL")) return Kind.Bit;
		if (declared.Contains("INT")) return Kind.Int;
		if (declared.Contains("FLOA") || declared.Contains("REAL") || declared.Contains("DOUB")) return Kind.Float;
		if (declared.Contains("DATE") || declared.Contains("TIME")) return Kind.DateTime;
		return Kind.NVarChar;
	}

	static void Batch(Tokens w, SqliteConnection db, byte[] payload)
	{
		int headers = BitConverter.ToInt32(payload, 0);
		string sql = Encoding.Unicode.GetString(payload, headers, payload.Length - headers);
		try {
			using var cmd = db.CreateCommand();
			cmd.CommandText = sql;
			using var rd = cmd.ExecuteReader();
			bool results = false;
			do {
				if (rd.FieldCount == 0) continue;
				results = true;
				var kinds = Columns(w, rd);
				long count = 0;
				while (rd.Read()) {
					w.Byte(0xD1);
					for (int j = 0; j < kinds.Length; j++) Value(w, kinds[j], rd.GetValue(j));
					count++;
				}
				w.Done(0x11, 0xC1, count);
			} while (rd.NextResult());
			w.Done(0x10, results ? 0xC1 : 0xC3, Math.Max(rd.RecordsAffected, 0));
		}
		catch (SqliteException e) {
			w.Error(e.Message);
			w.Done(0x02, 0xC1, 0);
		}
	}

	static Kind[] Columns(Tokens w, SqliteDataReader rd)
	{
		var kinds = new Kind[rd.FieldCount];
		w.Byte(0x81);
		w.Int16(kinds.Length);
		for (int j = 0; j < kinds.Length; j++) {
			kinds[j] = KindOf(rd.GetDataTypeName(j));
			w.Int32(0);
			w.Int16(1);
			switch (kinds[j]) {
				case Kind.Int: w.Byte(0x26); w.Byte(4); break;
				case Kind.Float: w.Byte(0x6D); w.Byte(8); break;
				case Kind.Bit: w.Byte(0x68); w.Byte(1); break;
				case Kind.DateTime: w.Byte(0x6F); w.Byte(8); break;
				// Text columns are always declared as nvarchar of 8000 bytes with one fixed
				// collation, where SQL Server reports each column's real length and collation.
				default: w.Byte(0xE7); w.Int16(8000); w.Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
			}
			w.BVarChar(rd.GetName(j));
		}
		return kinds;
	}

	static void Value(Tokens w, Kind kind, object v)
	{
		if (v is DBNull) {
			if (kind == Kind.NVarChar) w.Int16(0xFFFF); else w.Byte(0);
			return;
		}
		switch (kind) {
			case Kind.Int: w.Byte(4); w.Int32(Convert.ToInt32(v, CultureInfo.InvariantCulture)); break;
			case Kind.Float: w.Byte(8); w.Bytes(BitConverter.GetBytes(Convert.ToDouble(v, CultureInfo.InvariantCulture))); break;
			case Kind.Bit: w.Byte(1); w.Byte(Convert.ToInt64(v, CultureInfo.InvariantCulture) != 0 ? 1 : 0); break;
			case Kind.DateTime:
				var d = DateTime.Parse(Convert.ToString(v, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
				w.Byte(8);
				w.Int32((d.Date - new DateTime(1900, 1, 1)).Days);
				w.Int32((int)Math.Round(d.TimeOfDay.TotalMilliseconds * 0.3));
				break;
			default:
				var b = Encoding.Unicode.GetBytes(Convert.ToString(v, CultureInfo.InvariantCulture));
				w.Int16(b.Length);
				w.Bytes(b);
				break;
		}
	}

	/// <summary>
	/// The tokens of one answer, little-endian unless named otherwise.
	/// </summary>
	class Tokens
	{
		readonly List<byte> b = new List<byte>();

		public int Length => b.Count;
		public byte[] ToArray() => b.ToArray();
		public void Byte(int v) => b.Add((byte)v);
		public void Bytes(byte[] v) => b.AddRange(v);
		public void Int16(int v) => b.AddRange(BitConverter.GetBytes((ushort)v));
		public void Int32(int v) => b.AddRange(BitConverter.GetBytes(v));
		public void BigEndian16(int v) { Byte(v >> 8); Byte(v); }

		public void BVarChar(string s)
		{
			Byte(s.Length);
			Bytes(Encoding.Unicode.GetBytes(s));
		}

		public void EnvChange(int type, string now, string before)
		{
			Byte(0xE3);
			Int16(3 + 2 * (now.Length + before.Length));
			Byte(type);
			BVarChar(now);
			BVarChar(before);
		}

		public void Error(string message)
		{
			var e = new Tokens();
			e.Int32(50000);
			e.Byte(1);
			e.Byte(16);
			e.Int16(message.Length);
			e.Bytes(Encoding.Unicode.GetBytes(message));
			e.BVarChar("sqlserver");
			e.BVarChar("");
			e.Int32(1);
			Byte(0xAA);
			Int16(e.Length);
			Bytes(e.ToArray());
		}

		public void Done(int status, int command, long rows)
		{
			Byte(0xFD);
			Int16(status);
			Int16(command);
			Bytes(BitConverter.GetBytes(rows));
		}
	}
}
