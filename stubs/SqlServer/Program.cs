// Stand-in for SQL Server, so that the site runs here: it listens on 127.0.0.1:1433, speaks the part of TDS 7.4
// that the pages' SqlClient uses, accepts any login and hands every statement to SQLite.
// Usage: SqlServer <database file> <schema.sql>; the file is made from the schema when it is missing.
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

var database = "Data Source=" + args[0];
if (!File.Exists(args[0]))
{
    using var connection = new SqliteConnection(database);
    connection.Open();
    using var command = connection.CreateCommand();
    command.CommandText = Regex.Replace(File.ReadAllText(args[1]), @"int IDENTITY\(1,1\) PRIMARY KEY", "INTEGER PRIMARY KEY");
    command.ExecuteNonQuery();
}

var listener = new TcpListener(IPAddress.Loopback, 1433);
listener.Start();
while (true)
{
    var client = listener.AcceptTcpClient();
    new Thread(() => Serve(client)).Start();
}

void Serve(TcpClient client)
{
    using var stream = client.GetStream();
    using var connection = new SqliteConnection(database);
    connection.Open();
    try
    {
        while (true)
        {
            var (type, data) = Receive(stream);
            var reply = new BinaryWriter(new MemoryStream());
            try
            {
                Answer(connection, reply, type, data);
            }
            catch (Exception error)
            {
                Error(reply, error.Message);
            }
            Send(stream, ((MemoryStream)reply.BaseStream).ToArray());
        }
    }
    catch (IOException)
    {
    }
}

static void Answer(SqliteConnection connection, BinaryWriter reply, byte type, byte[] data)
{
    // Only prelogin, login, SQL batch and RPC packets get any tokens back; a packet of any other
    // type gets a reply with no tokens.
    if (type == 0x12)
        reply.Write(new byte[] { 0, 0, 11, 0, 6, 1, 0, 17, 0, 1, 0xFF, 16, 0, 0, 0, 0, 0, 2 });
    else if (type == 0x10)
        LoginAck(reply);
    else if (type == 0x01)
        Run(connection, reply, Encoding.Unicode.GetString(data.AsSpan(BitConverter.ToInt32(data))), []);
    else if (type == 0x03)
    {
        var request = new BinaryReader(new MemoryStream(data));
        request.BaseStream.Position = request.ReadInt32() + 6;
        var values = new List<(string Name, object Value)>();
        while (request.BaseStream.Position < data.Length)
        {
            var name = Encoding.Unicode.GetString(request.ReadBytes(request.ReadByte() * 2));
            request.ReadByte();
            if (request.ReadByte() == 0x26)
            {
                request.ReadByte();
                values.Add((name, request.ReadByte() == 4 ? request.ReadInt32() : null));
                continue;
            }
            var maxLength = request.ReadUInt16();
            request.ReadBytes(5);
            values.Add((name, ReadText(request, maxLength)));
        }
        Run(connection, reply, (string)values[0].Value, values.Skip(2));
    }
}

static (byte Type, byte[] Data) Receive(Stream stream)
{
    var data = new MemoryStream();
    var header = new byte[8];
    do
    {
        stream.ReadExactly(header);
        var body = new byte[(header[2] << 8 | header[3]) - 8];
        stream.ReadExactly(body);
        data.Write(body);
    } while ((header[1] & 1) == 0);
    return (header[0], data.ToArray());
}

static void Send(Stream stream, byte[] data)
{
    for (int offset = 0, id = 1; ; id++)
    {
        var size = Math.Min(4088, data.Length - offset);
        var last = offset + size == data.Length;
        stream.Write([4, (byte)(last ? 1 : 0), (byte)((size + 8) >> 8), (byte)(size + 8), 0, 0, (byte)id, 0]);
        stream.Write(data, offset, size);
        offset += size;
        if (last)
            return;
    }
}

static string ReadText(BinaryReader request, int maxLength)
{
    if (maxLength < 0xFFFF)
    {
        var length = request.ReadUInt16();
        return length == 0xFFFF ? null : Encoding.Unicode.GetString(request.ReadBytes(length));
    }
    if (request.ReadUInt64() == ulong.MaxValue)
        return null;
    var text = new MemoryStream();
    for (int chunk; (chunk = request.ReadInt32()) > 0;)
        text.Write(request.ReadBytes(chunk));
    return Encoding.Unicode.GetString(text.ToArray());
}

static void LoginAck(BinaryWriter reply)
{
    reply.Write(new byte[] { 0xAD, 28, 0, 1, 0x74, 0, 0, 4 });
    WriteName(reply, "SqlServer");
    reply.Write(new byte[] { 1, 0, 0, 0 });
    reply.Write(new byte[] { 0xE3, 8, 0, 7, 5, 0x09, 0x04, 0xD0, 0x00, 0x34, 0 });
    Done(reply, 0, 0, 0);
}

static void WriteName(BinaryWriter reply, string name)
{
    reply.Write((byte)name.Length);
    reply.Write(Encoding.Unicode.GetBytes(name));
}

static void Error(BinaryWriter reply, string message)
{
    reply.BaseStream.SetLength(0);
    reply.Write((byte)0xAA);
    reply.Write((ushort)(14 + message.Length * 2));
    // Every failure goes out as error number 50000 carrying the SQLite exception's text, unlike
    // SQL Server, whose error numbers differ with the fault.
    reply.Write(50000);
    reply.Write(new byte[] { 1, 16 });
    reply.Write((ushort)message.Length);
    reply.Write(Encoding.Unicode.GetBytes(message));
    reply.Write(new byte[6]);
    Done(reply, 2, 0, 0);
}

static void Done(BinaryWriter reply, ushort status, ushort command, long count)
{
    reply.Write((byte)0xFD);
    reply.Write(status);
    reply.Write(command);
    reply.Write(count);
}

static void Run(SqliteConnection connection, BinaryWriter reply, string sql, IEnumerable<(string Name, object Value)> values)
{
    using var command = connection.CreateCommand();
    // Only an OUTPUT Inserted clause naming one column is rewritten. All other SQL runs in
    // SQLite's dialect, so T-SQL that SQLite lacks fails here even though SQL Server would run it.
    command.CommandText = Regex.Replace(sql, @"OUTPUT Inserted\.(\w+)(.*)", "$2 RETURNING $1", RegexOptions.Singleline);
    foreach (var (name, value) in values)
        command.Parameters.AddWithValue(name, value ?? DBNull.Value);
    using var reader = command.ExecuteReader();
    var more = reader.Read();
    // Column types depend only on whether SQLite's declared type name contains BIT or INT. Every
    // other column, including dates and decimals, goes out as Unicode text made by ToString, where
    // SQL Server would send the column's own type.
    var types = Enumerable.Range(0, reader.FieldCount).Select(i => reader.GetDataTypeName(i).ToUpperInvariant()).Select(t => t.Contains("BIT") ? 0x68 : t.Contains("INT") ? 0x26 : 0xE7).ToArray();
    if (types.Length == 0)
    {
        Done(reply, 0x10, 0, reader.RecordsAffected);
        return;
    }
    reply.Write((byte)0x81);
    reply.Write((ushort)types.Length);
    for (var i = 0; i < types.Length; i++)
    {
        reply.Write(0);
        reply.Write((ushort)1);
        reply.Write((byte)types[i]);
        reply.Write(types[i] == 0x68 ? new byte[] { 1 } : types[i] == 0x26 ? new byte[] { 4 } : new byte[] { 0x40, 0x1F, 0x09, 0x04, 0xD0, 0x00, 0x34 });
        WriteName(reply, reader.GetName(i));
    }
    var rows = 0;
    for (; more; more = reader.Read(), rows++)
    {
        reply.Write((byte)0xD1);
        for (var i = 0; i < types.Length; i++)
        {
            var value = reader.GetValue(i);
            if (types[i] == 0xE7)
            {
                var text = value is DBNull ? null : Encoding.Unicode.GetBytes(value.ToString());
                reply.Write((ushort)(text?.Length ?? 0xFFFF));
                reply.Write(text ?? []);
            }
            else if (value is DBNull)
                reply.Write((byte)0);
            else if (types[i] == 0x68)
                reply.Write(new byte[] { 1, Convert.ToByte(value) });
            else
            {
                reply.Write((byte)4);
                reply.Write(Convert.ToInt32(value));
            }
        }
    }
    Done(reply, 0x10, 0xC1, rows);
}
