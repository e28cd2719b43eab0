// Stand-in for Microsoft SQL Server, which no registry here serves. It speaks enough of the TDS
// protocol on a loopback TCP port for System.Data.SqlClient (prelogin without encryption, login,
// SQL batches, sp_executesql calls, transactions, attention) and hands every statement to SQLite
// (Microsoft.Data.Sqlite) in a database file, one SQLite connection per client connection. It holds
// no answers of its own: every result is what SQLite returns for the statement.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.Data.Sqlite;

namespace SqlServer
{
    public sealed class TdsServer : IDisposable
    {
        private const int PacketSize = 4096;
        private const string DateFormat = "yyyy-MM-dd HH:mm:ss.fff";
        private static readonly byte[] Collation = { 0x09, 0x04, 0xD0, 0x00, 0x34 };
        private static readonly DateTime BaseDate = new DateTime(1900, 1, 1);

        private readonly TcpListener listener;
        private readonly string connectionString;
        private long transactions;

        public TdsServer(int port, string databaseFile, string schemaScript)
        {
            connectionString = new SqliteConnectionStringBuilder { DataSource = databaseFile, ForeignKeys = true }.ToString();
            if (!File.Exists(databaseFile))
            {
                using SqliteConnection db = OpenDatabase();
                using SqliteCommand command = db.CreateCommand();
                command.CommandText = "pragma journal_mode = wal;\n" + ToSqlite(File.ReadAllText(schemaScript));
                command.ExecuteNonQuery();
            }
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = listener.AcceptTcpClient();
                        client.NoDelay = true; // each reply goes out at once, not after the client's delayed ack
                        new Thread(() => Serve(client)) { IsBackground = true }.Start();
                    }
                }
                catch (SocketException) { } // the listener was stopped
            }) { IsBackground = true }.Start();
        }

        public void Dispose() => listener.Stop();

        private SqliteConnection OpenDatabase()
        {
            var db = new SqliteConnection(connectionString);
            // In the convert function below, every style but 112 writes dd/mm/yyyy and the type
            // argument is ignored, unlike SQL Server's CONVERT, where each style has its own
            // format and the type sets the result's length.
            db.Open();
            // SCOPE_IDENTITY(): the key made by the last insert on this connection.
            db.CreateFunction("scope_identity", () => SQLitePCL.raw.sqlite3_last_insert_rowid(db.Handle));
            // CONVERT(Char(10), x, style): SQLite reads Char(10) as its char() function; style 103
            // writes a datetime as dd/mm/yyyy, style 112 as yyyymmdd, and a string is only cut to 10 characters.
            db.CreateFunction("convert", (object type, object value, long style) =>
                value is string text ? (DateTime.TryParseExact(text, DateFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date)
                    ? date.ToString(style == 112 ? "yyyyMMdd" : "dd/MM/yyyy", CultureInfo.InvariantCulture) : text.Substring(0, Math.Min(10, text.Length))) : value);
            return db;
        }

        // The T-SQL that SQLite does not take as it stands: identity keys, SQL Server's
        // case-insensitive collation on text columns, and statements with no ';' between them.
        private static string ToSqlite(string sql)
        {
            sql = Regex.Replace(sql, @"\bint\s+identity\s*\(\s*1\s*,\s*1\s*\)\s+primary\s+key", "integer primary key autoincrement", RegexOptions.IgnoreCase);
            // Text columns get SQLite's nocase collation to imitate SQL Server's case-insensitive
            // default, but nocase folds only ASCII letters, so É and é still compare as different
            // here, unlike SQL Server.
            sql = Regex.Replace(sql, @"\bn?varchar\s*\(\s*(\d+|max)\s*\)", "$0 collate nocase", RegexOptions.IgnoreCase);
            return Regex.Replace(sql, @"\)\s+(?=(select|insert|update|delete)\b)", ");\n", RegexOptions.IgnoreCase);
        }

        private void Serve(TcpClient client)
        {
            using (client)
            using (SqliteConnection db = OpenDatabase())
            {
                NetworkStream stream = client.GetStream();
                long transaction = 0;
                try
                {
                    while (ReadMessage(stream, out byte type, out byte status, out byte[] data))
                    {
                        var reader = new BinaryReader(new MemoryStream(data), Encoding.Unicode);
                        var reply = new TokenWriter();
                        try
                        {
                            // A pooled connection that is reused is reset: an open transaction ends.
                            if ((status & 0x18) != 0 && SQLitePCL.raw.sqlite3_get_autocommit(db.Handle) == 0)
                                Execute(db, "rollback", new Dictionary<string, object>(), new TokenWriter(), 0xFD);
                            switch (type)
                            {
                                case 0x12: PreloginReply(reply); break;
                                case 0x10: LoginReply(reply); break;
                                case 0x01:
                                    reader.ReadBytes(reader.ReadInt32() - 4);
                                    Execute(db, Encoding.Unicode.GetString(reader.ReadBytes(data.Length - (int)reader.BaseStream.Position)), new Dictionary<string, object>(), reply, 0xFD);
                                    reply.Done(0xFD, 0, 0);
                                    break;
                                case 0x03: Rpc(db, reader, reply); break;
                                case 0x0E: transaction = TransactionRequest(db, reader, reply, transaction); break;
                                // Attention is answered at once with a DONE. Each request has
                                // already run to its end before the next message is read, so
                                // nothing is cancelled, unlike SQL Server, which stops the running
                                // batch.
                                case 0x06: reply.Done(0xFD, 0x20, 0); break;
                                default: throw new InvalidDataException("TDS message type " + type);
                            }
                        }
                        catch (Exception ex) when (ex is not IOException)
                        {
                            // A failing statement, or a request that the stand-in does not serve: the
                            // error in place of the reply, and the connection goes on.
                            reply = new TokenWriter();
                            reply.Error(ex.Message);
                            reply.Done(0xFD, 0x02, 0);
                        }
                        Send(stream, reply.ToArray());
                    }
                }
                catch (IOException) { } // the client went away
            }
        }

        private static bool ReadMessage(Stream stream, out byte type, out byte status, out byte[] data)
        {
            var message = new MemoryStream();
            var header = new byte[8];
            type = status = 0;
            do
            {
                if (!ReadExactly(stream, header)) { data = null; return false; }
                type = header[0];
                status |= header[1];
                var body = new byte[((header[2] << 8) | header[3]) - 8];
                if (!ReadExactly(stream, body)) { data = null; return false; }
                message.Write(body);
            } while ((header[1] & 0x01) == 0);
            data = message.ToArray();
            return true;
        }

        private static bool ReadExactly(Stream stream, byte[] buffer)
        {
            try { stream.ReadExactly(buffer); return true; }
            catch (EndOfStreamException) { return false; }
        }

        private static void Send(Stream stream, byte[] data)
        {
            int offset = 0;
            byte packetId = 1;
            do
            {
                int length = Math.Min(PacketSize - 8, data.Length - offset);
                bool last = offset + length == data.Length;
                stream.Write(new byte[] { 0x04, (byte)(last ? 1 : 0), (byte)((length + 8) >> 8), (byte)(length + 8), 0, 0, packetId++, 0 });
                stream.Write(data, offset, length);
                offset += length;
            } while (offset < data.Length);
        }

        private static void PreloginReply(TokenWriter w)
        {
            // Options VERSION, ENCRYPTION (0x02: not supported), INSTOPT, THREADID (empty), MARS.
            byte[][] options = { new byte[] { 16, 0, 0, 0, 0, 0 }, new byte[] { 0x02 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
            int offset = options.Length * 5 + 1;
            for (int i = 0; i < options.Length; i++)
            {
                w.Bytes((byte)i, (byte)(offset >> 8), (byte)offset, 0, (byte)options[i].Length);
                offset += options[i].Length;
            }
            w.Bytes(0xFF);
            foreach (byte[] option in options) w.Bytes(option);
        }

        /// <summary>
        /// Every login is accepted. The login record is not read, so no user or password is checked
        /// and the client's requested packet size is ignored. The database is always agendaVirtual.
        /// </summary>
        private static void LoginReply(TokenWriter w)
        {
            const string program = "SqlServer stand-in";
            w.Bytes(0xAD);
            w.UInt16(1 + 4 + 1 + program.Length * 2 + 4);
            w.Bytes(0x01, 0x74, 0x00, 0x00, 0x04);
            w.BVarChar(program);
            w.Bytes(16, 0, 0, 0);
            w.EnvChange(1, TokenWriter.BVarCharBytes("agendaVirtual"), TokenWriter.BVarCharBytes("master"));
            w.EnvChange(7, TokenWriter.BVarByte(Collation), new byte[] { 0 });
            w.EnvChange(4, TokenWriter.BVarCharBytes(PacketSize.ToString()), TokenWriter.BVarCharBytes(PacketSize.ToString()));
            w.Done(0xFD, 0, 0);
        }

        private long TransactionRequest(SqliteConnection db, BinaryReader r, TokenWriter w, long transaction)
        {
            r.ReadBytes(r.ReadInt32() - 4);
            int request = r.ReadUInt16();
            var none = new Dictionary<string, object>();
            if (request == 5)
            {
                // The transaction starts with SQLite's write lock already taken, so no other
                // client connection can write to the database file while it is open, where SQL
                // Server locks only what the statements touch.
                Execute(db, "begin immediate", none, w, 0xFD);
                transaction = Interlocked.Increment(ref transactions);
                w.EnvChange(8, TokenWriter.BVarByte(BitConverter.GetBytes(transaction)), new byte[] { 0 });
            }
            else if (request == 7 || request == 8)
            {
                Execute(db, request == 7 ? "commit" : "rollback", none, w, 0xFD);
                w.EnvChange(request == 7 ? (byte)9 : (byte)10, new byte[] { 0 }, TokenWriter.BVarByte(BitConverter.GetBytes(transaction)));
                transaction = 0;
            }
            else throw new InvalidDataException("transaction manager request " + request);
            w.Done(0xFD, 0, 0);
            return transaction;
        }

        // An RPC of sp_executesql: the statement, its declarations, then each named parameter.
        private static void Rpc(SqliteConnection db, BinaryReader r, TokenWriter w)
        {
            r.ReadBytes(r.ReadInt32() - 4);
            int nameLength = r.ReadUInt16();
            int procedure = nameLength == 0xFFFF ? r.ReadUInt16() : -1;
            // Only sp_executesql, sent by its id, is served. Any other procedure, or one sent by
            // name, gets an error reply, where SQL Server would run it.
            if (procedure != 10)
                throw new InvalidDataException("only sp_executesql is served");
            r.ReadUInt16();
            var values = new List<(string Name, object Value)>();
            while (r.BaseStream.Position < r.BaseStream.Length)
            {
                string name = Encoding.Unicode.GetString(r.ReadBytes(r.ReadByte() * 2));
                // Status 0x02: a parameter sent with no value (null in SqlClient), which SQL Server
                // reports as not supplied: it stays unbound, and SQLite says so.
                bool noValue = (r.ReadByte() & 0x02) != 0;
                values.Add((noValue ? null : name, ReadValue(r)));
            }
            var parameters = new Dictionary<string, object>();
            for (int i = 2; i < values.Count; i++)
                if (values[i].Name != null)
                    parameters[values[i].Name] = values[i].Value;
            Execute(db, (string)values[0].Value, parameters, w, 0xFF);
            w.Done(0xFE, 0, 0);
        }

        private static object ReadValue(BinaryReader r)
        {
            byte type = r.ReadByte();
            // Only nvarchar, intn and datetimen parameters are read; any other type gives an error
            // reply, and every intn comes out as a long whatever its size.
            switch (type)
            {
                case 0xE7: // NVARCHAR
                    int max = r.ReadUInt16();
                    r.ReadBytes(5);
                    if (max == 0xFFFF)
                    {
                        if (r.ReadUInt64() == ulong.MaxValue) return null;
                        var text = new MemoryStream();
                        for (int chunk = r.ReadInt32(); chunk > 0; chunk = r.ReadInt32())
                            text.Write(r.ReadBytes(chunk));
                        return Encoding.Unicode.GetString(text.ToArray());
                    }
                    int length = r.ReadUInt16();
                    return length == 0xFFFF ? null : Encoding.Unicode.GetString(r.ReadBytes(length));
                case 0x26: // INTN
                    r.ReadByte();
                    switch (r.ReadByte())
                    {
                        case 0: return null;
                        case 1: return (long)r.ReadByte();
                        case 2: return (long)r.ReadInt16();
                        case 4: return (long)r.ReadInt32();
                        default: return r.ReadInt64();
                    }
                case 0x6F: // DATETIMEN
                    r.ReadByte();
                    if (r.ReadByte() == 0) return null;
                    int days = r.ReadInt32();
                    uint ticks = r.ReadUInt32();
                    return BaseDate.AddDays(days).AddMilliseconds(Math.Round(ticks * 10 / 3.0)).ToString(DateFormat, CultureInfo.InvariantCulture);
                default:
                    throw new InvalidDataException("parameter type 0x" + type.ToString("X2"));
            }
        }

        // Runs the statements on SQLite and writes each result set and the row count, each closed by
        // a DONE (or DONEINPROC) that says more follows: the caller writes the last.
        private static void Execute(SqliteConnection db, string sql, Dictionary<string, object> parameters, TokenWriter w, byte done)
        {
            using SqliteCommand command = db.CreateCommand();
            command.CommandText = ToSqlite(sql);
            foreach (KeyValuePair<string, object> parameter in parameters)
                command.Parameters.AddWithValue(parameter.Key, parameter.Value ?? DBNull.Value);
            using SqliteDataReader reader = command.ExecuteReader();
            do
            {
                if (reader.FieldCount > 0)
                    w.Done(done, 0x11, WriteResultSet(reader, w));
            } while (reader.NextResult());
            if (reader.RecordsAffected >= 0)
                w.Done(done, 0x11, reader.RecordsAffected);
        }

        private static int WriteResultSet(SqliteDataReader reader, TokenWriter w)
        {
            int count = reader.FieldCount;
            var kinds = new char[count];
            w.Bytes(0x81);
            w.UInt16(count);
            for (int i = 0; i < count; i++)
            {
                // The declared type of a column, or the type of an expression's first value.
                string declared = reader.GetDataTypeName(i).ToUpperInvariant();
                // Every column goes out as int, datetime or nvarchar(max), chosen by whether
                // SQLite's type name holds INT or DATE, rather than as its own type as SQL Server
                // sends it; a bit or decimal column reaches the client as text.
                kinds[i] = declared.Contains("INT") ? 'i' : declared.Contains("DATE") ? 'd' : 's';
                w.UInt32(0);
                w.UInt16(0x0001);
                if (kinds[i] == 'i') w.Bytes(0x26, 4);
                else if (kinds[i] == 'd') w.Bytes(0x6F, 8);
                else { w.Bytes(0xE7, 0xFF, 0xFF); w.Bytes(Collation); }
                w.BVarChar(reader.GetName(i));
            }
            int rows = 0;
            for (; reader.Read(); rows++)
            {
                w.Bytes(0xD1);
                for (int i = 0; i < count; i++)
                {
                    object value = reader.GetValue(i);
                    bool isNull = value is DBNull;
                    if (kinds[i] == 'i')
                    {
                        if (isNull) w.Bytes(0);
                        else { w.Bytes(4); w.UInt32((uint)Convert.ToInt32(value, CultureInfo.InvariantCulture)); }
                    }
                    else if (kinds[i] == 'd')
                    {
                        if (isNull) { w.Bytes(0); continue; }
                        DateTime date = DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
                        w.Bytes(8);
                        w.UInt32((uint)(date.Date - BaseDate).Days);
                        w.UInt32((uint)Math.Round(date.TimeOfDay.TotalMilliseconds * 3 / 10));
                    }
                    else if (isNull) w.UInt64(ulong.MaxValue);
                    else
                    {
                        // nvarchar(max) travels as PLP: total length, one chunk, a chunk of length 0.
                        byte[] text = Encoding.Unicode.GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                        w.UInt64((ulong)text.Length);
                        if (text.Length > 0) { w.UInt32((uint)text.Length); w.Bytes(text); }
                        w.UInt32(0);
                    }
                }
            }
            return rows;
        }

        private sealed class TokenWriter
        {
            private readonly MemoryStream stream = new MemoryStream();

            public byte[] ToArray() => stream.ToArray();
            public void Bytes(params byte[] bytes) => stream.Write(bytes);
            public void UInt16(int value) => Bytes((byte)value, (byte)(value >> 8));
            public void UInt32(uint value) => Bytes(BitConverter.GetBytes(value));
            public void UInt64(ulong value) => Bytes(BitConverter.GetBytes(value));
            public void BVarChar(string text) => Bytes(BVarCharBytes(text));

            public static byte[] BVarCharBytes(string text)
            {
                var bytes = new byte[1 + text.Length * 2];
                bytes[0] = (byte)text.Length;
                Encoding.Unicode.GetBytes(text, 0, text.Length, bytes, 1);
                return bytes;
            }

            public static byte[] BVarByte(byte[] value)
            {
                var bytes = new byte[1 + value.Length];
                bytes[0] = (byte)value.Length;
                value.CopyTo(bytes, 1);
                return bytes;
            }

            public void EnvChange(byte type, byte[] newValue, byte[] oldValue)
            {
                Bytes(0xE3);
                UInt16(1 + newValue.Length + oldValue.Length);
                Bytes(type);
                Bytes(newValue);
                Bytes(oldValue);
            }

            public void Done(byte token, ushort status, long count)
            {
                Bytes(token);
                UInt16(status);
                UInt16(0);
                UInt64((ulong)count);
            }

            public void Error(string message)
            {
                const string server = "SqlServer stand-in";
                Bytes(0xAA);
                UInt16(4 + 1 + 1 + 2 + message.Length * 2 + 1 + server.Length * 2 + 1 + 4);
                // Every error goes out as number 50000, state 1, class 16, carrying the
                // exception's message whatever the failure, where SQL Server gives each error its
                // own number; a caller cannot tell a key violation from a syntax error by number.
                UInt32(50000);
                Bytes(1, 16);
                UInt16(message.Length);
                Bytes(Encoding.Unicode.GetBytes(message));
                BVarChar(server);
                BVarChar("");
                UInt32(0);
            }
        }
    }
}
