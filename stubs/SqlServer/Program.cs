// Stand-in for Microsoft SQL Server: a TDS 7.4 server on 127.0.0.1 for System.Data.SqlClient.
// Each database (Initial Catalog) is one SQLite file <name>.mdf in the data folder; "master" always exists.
// Usage: dotnet run --project stubs/SqlServer -- <port> <datafolder> <login>=<password>...  (only those logins are accepted)
// Limit: all sessions share one SQLite connection per database, so an open transaction sees the other sessions' writes,
// and its rollback undoes them too (a transaction begun meanwhile by another session nests in it as a savepoint).
using System.Net;
using System.Net.Sockets;
using System.Numerics;
using System.Text;

/// <summary>
/// Serves TDS on a loopback port. Each accepted connection gets a Session on its own background
/// thread. The Session joins packets into messages and handles PRELOGIN, LOGIN7, SQL batches, RPCs
/// and transaction requests while holding Program.Gate, so requests from all sessions run one at a
/// time. It then sends each reply split into packets of the negotiated size. SqlT, TdsReader and
/// TdsWriter convert between wire types and CLR values, and Conv converts between CLR values and
/// what SQLite stores. Logins and sp_configure options live in static dictionaries that all
/// sessions share.
/// </summary>
static class Program
{
    public static string Folder;
    public static readonly List<Session> Sessions = new();
    public static readonly object Gate = new();
    public static readonly bool Log = Environment.GetEnvironmentVariable("SQLSTANDIN_LOG") == "1";
    public static readonly Dictionary<string, string> Logins = new(StringComparer.OrdinalIgnoreCase);
    public static readonly Dictionary<string, long> Config = new(StringComparer.OrdinalIgnoreCase) { ["clr enabled"] = 0 };

    static void Main(string[] args)
    {
        int port = int.Parse(args[0]);
        Folder = Path.GetFullPath(args.Length > 1 ? args[1] : "data");
        Directory.CreateDirectory(Folder);
        foreach (var l in args.Skip(2)) { var p = l.Split('=', 2); Logins[p[0]] = p[1]; }
        Db.Create("master", false);
        var listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        Console.WriteLine($"SQL Server stand-in on 127.0.0.1:{port}, data in {Folder}");
        while (true)
        {
            var client = listener.AcceptTcpClient();
            client.NoDelay = true;
            var s = new Session(client);
            lock (Sessions) Sessions.Add(s);
            new Thread(s.Run) { IsBackground = true }.Start();
        }
    }
}

/// <summary>SQL Server column or parameter type as sent on the wire.</summary>
class SqlT
{
    public byte Tds; public int Len; public byte Prec, Scale; public string Name;
    public bool Plp => Len == 0xFFFF && (Tds == 0xE7 || Tds == 0xA7 || Tds == 0xA5);

    public static SqlT Parse(string decl)
    {
        decl = (decl ?? "").Trim().ToLowerInvariant();
        string n = decl; int p1 = -1, p2 = -1;
        int i = decl.IndexOf('(');
        if (i >= 0)
        {
            n = decl.Substring(0, i).Trim();
            var a = decl.Substring(i + 1).TrimEnd(')', ' ').Split(',');
            int.TryParse(a[0].Trim(), out p1);
            if (a.Length > 1) int.TryParse(a[1].Trim(), out p2);
        }
        switch (n)
        {
            case "int": case "integer": return new SqlT { Tds = 0x26, Len = 4, Name = "int" };
            case "smallint": return new SqlT { Tds = 0x26, Len = 2, Name = n };
            case "tinyint": return new SqlT { Tds = 0x26, Len = 1, Name = n };
            case "bigint": return new SqlT { Tds = 0x26, Len = 8, Name = n };
            case "bit": return new SqlT { Tds = 0x68, Len = 1, Name = n };
            case "decimal": case "numeric":
                return Dec(p1 > 0 ? p1 : 18, p2 > 0 ? p2 : 0);
            // money and smallmoney go out as decimal(19,4) and decimal(10,4), not as SQL Server's
            // money types.
            case "money": return Dec(19, 4);
            case "smallmoney": return Dec(10, 4);
            case "float": return new SqlT { Tds = 0x6D, Len = 8, Name = n };
            case "real": return new SqlT { Tds = 0x6D, Len = 4, Name = n };
            // date, time, datetime2 and smalldatetime all travel as datetime, so every value is
            // rounded to datetime's 1/300-second steps, where SQL Server sends each of these types
            // as itself.
            case "datetime": case "smalldatetime": case "date": case "datetime2": case "time":
                return new SqlT { Tds = 0x6F, Len = 8, Name = "datetime" };
            case "uniqueidentifier": return new SqlT { Tds = 0x24, Len = 16, Name = n };
            // binary, image, timestamp and rowversion all go out as varbinary(max), whatever
            // length is declared.
            case "varbinary": case "binary": case "image": case "timestamp": case "rowversion":
                return new SqlT { Tds = 0xA5, Len = 0xFFFF, Name = "varbinary" };
            // Every string type, whatever its declared length, and any type not listed here
            // (sql_variant, xml and the like) goes out as nvarchar(max).
            default: return new SqlT { Tds = 0xE7, Len = 0xFFFF, Name = "nvarchar" };
        }
    }
    public static SqlT Dec(int p, int s) => new SqlT { Tds = 0x6A, Len = 17, Prec = (byte)Math.Min(38, p), Scale = (byte)s, Name = "decimal" };
    public bool IsString => Tds == 0xE7 || Tds == 0xA7 || Tds == 0xEF || Tds == 0xAF;
}

/// <summary>Little-endian token writer for server responses.</summary>
class TdsWriter
{
    public readonly MemoryStream Ms = new();
    public void B(byte b) => Ms.WriteByte(b);
    public void Bytes(byte[] b) => Ms.Write(b, 0, b.Length);
    public void U16(int v) { B((byte)v); B((byte)(v >> 8)); }
    public void I32(long v) { for (int i = 0; i < 4; i++) B((byte)(v >> (8 * i))); }
    public void I64(long v) { for (int i = 0; i < 8; i++) B((byte)(v >> (8 * i))); }
    public void BVar(string s) { s ??= ""; B((byte)s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }
    public void UsVar(string s) { s ??= ""; U16(s.Length); Bytes(Encoding.Unicode.GetBytes(s)); }

    public void TypeInfo(SqlT t)
    {
        B(t.Tds);
        switch (t.Tds)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6F: case 0x24: case 0x6E: B((byte)t.Len); break;
            case 0x6A: case 0x6C: B(17); B(t.Prec); B(t.Scale); break;
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: U16(t.Len); Bytes(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }); break;
            case 0xA5: case 0xAD: U16(t.Len); break;
        }
    }

    public void Value(SqlT t, object v)
    {
        if (v is DBNull) v = null;
        switch (t.Tds)
        {
            case 0x26:
                if (v == null) { B(0); break; }
                long l = Conv.ToLong(v);
                B((byte)t.Len); for (int i = 0; i < t.Len; i++) B((byte)(l >> (8 * i)));
                break;
            case 0x68:
                if (v == null) { B(0); break; }
                B(1); B((byte)(Conv.ToLong(v) != 0 ? 1 : 0)); break;
            case 0x6D:
                if (v == null) { B(0); break; }
                double d = Convert.ToDouble(v, Conv.Inv);
                if (t.Len == 4) { B(4); Bytes(BitConverter.GetBytes((float)d)); }
                else { B(8); Bytes(BitConverter.GetBytes(d)); }
                break;
            case 0x6A: case 0x6C:
                {
                    if (v == null) { B(0); break; }
                    decimal m = Math.Round(Conv.ToDecimal(v), t.Scale, MidpointRounding.AwayFromZero);
                    var big = new BigInteger(Math.Abs(m) * (decimal)Math.Pow(10, t.Scale));
                    var mag = big.ToByteArray(true, false);
                    int n = Math.Max(t.Prec <= 9 ? 4 : t.Prec <= 19 ? 8 : t.Prec <= 28 ? 12 : 16, (mag.Length + 3) / 4 * 4); // a value beyond its precision is sent whole, not cut
                    B((byte)(n + 1)); B((byte)(m < 0 ? 0 : 1));
                    for (int i = 0; i < n; i++) B(i < mag.Length ? mag[i] : (byte)0);
                    break;
                }
            case 0x6F:
                {
                    if (v == null) { B(0); break; }
                    var dt = Conv.ToDate(v);
                    int days = (dt.Date - new DateTime(1900, 1, 1)).Days;
                    long ticks = (long)Math.Round(dt.TimeOfDay.TotalMilliseconds * 0.3);
                    if (ticks >= 25920000) { days++; ticks = 0; }
                    B(8); I32(days); I32(ticks);
                    break;
                }
            case 0x24:
                if (v == null) { B(0); break; }
                B(16); Bytes(Conv.ToGuid(v).ToByteArray()); break;
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: case 0xA5: case 0xAD:
                {
                    bool bin = t.Tds == 0xA5 || t.Tds == 0xAD;
                    byte[] data = v == null ? null : bin ? Conv.ToBytes(v)
                        : (t.Tds == 0xA7 || t.Tds == 0xAF ? Encoding.Latin1 : Encoding.Unicode).GetBytes(Conv.ToStr(v));
                    if (t.Plp)
                    {
                        if (data == null) { I64(-1); break; }
                        I64(data.Length);
                        if (data.Length > 0) { I32(data.Length); Bytes(data); }
                        I32(0);
                    }
                    else
                    {
                        if (data == null) { U16(0xFFFF); break; }
                        if (data.Length > t.Len) Array.Resize(ref data, t.Len);
                        U16(data.Length); Bytes(data);
                    }
                    break;
                }
            default: throw new Exception("tipo TDS não suportado: 0x" + t.Tds.ToString("X2"));
        }
    }

    public void Done(byte token, int status, int curCmd, long count) { B(token); U16(status); U16(curCmd); I64(count); }

    public void Error(int number, string msg, byte cls, byte state = 1, string proc = "")
    {
        var body = new TdsWriter();
        body.I32(number); body.B(state); body.B(cls); body.UsVar(msg); body.BVar("SQLSTANDIN"); body.BVar(proc); body.I32(1);
        B(0xAA); U16((int)body.Ms.Length); Bytes(body.Ms.ToArray());
    }

    public void EnvChange(byte type, byte[] newV, byte[] oldV)
    {
        B(0xE3); U16(1 + newV.Length + oldV.Length); B(type); Bytes(newV); Bytes(oldV);
    }
    public static byte[] BVarBytes(string s) { var w = new TdsWriter(); w.BVar(s); return w.Ms.ToArray(); }
    public static byte[] BVarBin(byte[] b) { var r = new byte[b.Length + 1]; r[0] = (byte)b.Length; b.CopyTo(r, 1); return r; }
}

/// <summary>Reader over a request payload.</summary>
class TdsReader
{
    public byte[] D; public int P;
    public TdsReader(byte[] d, int p = 0) { D = d; P = p; }
    public bool More => P < D.Length;
    public byte B() => D[P++];
    public int U16() { int v = D[P] | D[P + 1] << 8; P += 2; return v; }
    public int I32() { int v = BitConverter.ToInt32(D, P); P += 4; return v; }
    public long I64() { long v = BitConverter.ToInt64(D, P); P += 8; return v; }
    public byte[] Bytes(int n) { var r = new byte[n]; Array.Copy(D, P, r, 0, n); P += n; return r; }
    public string Ucs2(int chars) { var s = Encoding.Unicode.GetString(D, P, chars * 2); P += chars * 2; return s; }
    public void SkipAllHeaders() { int len = BitConverter.ToInt32(D, P); P += len; }

    /// <summary>Reads TYPE_INFO of an RPC parameter.</summary>
    public SqlT TypeInfo()
    {
        var t = new SqlT { Tds = B() };
        switch (t.Tds)
        {
            case 0x26: case 0x68: case 0x6D: case 0x6E: case 0x6F: case 0x24: t.Len = B(); break;
            case 0x6A: case 0x6C: t.Len = B(); t.Prec = B(); t.Scale = B(); break;
            case 0x28: t.Len = 3; break;
            case 0x29: case 0x2A: case 0x2B: t.Scale = B(); break;
            case 0xE7: case 0xEF: case 0xA7: case 0xAF: t.Len = U16(); P += 5; break;
            case 0xA5: case 0xAD: t.Len = U16(); break;
            case 0x63: case 0x23: P += 4; P += 5; t.Len = -1; break;
            case 0x22: P += 4; t.Len = -1; break;
            default: throw new Exception("tipo de parâmetro TDS não suportado: 0x" + t.Tds.ToString("X2"));
        }
        return t;
    }

    /// <summary>Reads a parameter value of type t as a CLR value (null for NULL).</summary>
    public object Value(SqlT t)
    {
        if (t.Len == -1) { int n = I32(); if (n == -1) return null; var b = Bytes(n); return t.Tds == 0x22 ? b : t.Tds == 0x63 ? Encoding.Unicode.GetString(b) : Encoding.Latin1.GetString(b); }
        if (t.Plp)
        {
            long total = I64();
            if (total == -1) return null;
            var ms = new MemoryStream();
            for (int n = I32(); n > 0; n = I32()) ms.Write(Bytes(n));
            return Raw(t, ms.ToArray());
        }
        if (t.Tds >= 0xA5)
        {
            int n = U16();
            return n == 0xFFFF ? null : Raw(t, Bytes(n));
        }
        int len = B();
        if (len == 0) return null;
        switch (t.Tds)
        {
            case 0x26: return len == 1 ? B() : len == 2 ? (short)U16() : len == 4 ? I32() : (object)I64();
            case 0x68: return B() != 0;
            case 0x6D: return len == 4 ? (object)(double)BitConverter.ToSingle(Bytes(4)) : BitConverter.ToDouble(Bytes(8));
            case 0x6E: return len == 4 ? (decimal)I32() / 10000m : Money8();
            case 0x6F: if (len == 4) { int days = U16(); int mins = U16(); return new DateTime(1900, 1, 1).AddDays(days).AddMinutes(mins); } return DateTime8();
            case 0x24: return new Guid(Bytes(16));
            case 0x6A: case 0x6C:
                {
                    bool pos = B() == 1;
                    var mag = new BigInteger(Bytes(len - 1), true, false);
                    decimal m = (decimal)mag / (decimal)Math.Pow(10, t.Scale);
                    return pos ? m : -m;
                }
            case 0x28: return Date3(Bytes(3), 0);
            case 0x29: case 0x2A:
                {
                    var b = Bytes(len);
                    int tl = len - (t.Tds == 0x2A ? 3 : 0);
                    long units = 0; for (int i = tl - 1; i >= 0; i--) units = units << 8 | b[i];
                    var tod = TimeSpan.FromTicks(units * (long)Math.Pow(10, 7 - t.Scale));
                    return t.Tds == 0x29 ? (object)tod : Date3(b, tl).Add(tod);
                }
        }
        throw new Exception("valor TDS não suportado: 0x" + t.Tds.ToString("X2"));
    }
    static DateTime Date3(byte[] b, int o) => new DateTime(1, 1, 1).AddDays(b[o] | b[o + 1] << 8 | b[o + 2] << 16);
    DateTime DateTime8() { int days = I32(); uint ticks = (uint)I32(); return new DateTime(1900, 1, 1).AddDays(days).AddMilliseconds(Math.Round(ticks / 0.3)); }
    decimal Money8() { long hi = (uint)I32(); long lo = (uint)I32(); return (decimal)(hi << 32 | lo) / 10000m; }
    static object Raw(SqlT t, byte[] b) => t.Tds == 0xA5 || t.Tds == 0xAD ? b : (t.Tds == 0xA7 || t.Tds == 0xAF ? Encoding.Latin1 : Encoding.Unicode).GetString(b);
}

static class Conv
{
    public static readonly System.Globalization.CultureInfo Inv = System.Globalization.CultureInfo.InvariantCulture;
    public const string DateFmt = "yyyy-MM-dd HH:mm:ss.fff";
    /// <summary>Stored form of a datetime: milliseconds only when not zero, so that it compares equal to 'yyyy-MM-dd HH:mm:ss' literals.</summary>
    public static string Date(DateTime d) => d.ToString(d.Millisecond == 0 ? "yyyy-MM-dd HH:mm:ss" : DateFmt, Inv);
    static readonly string[] DateFmts = { DateFmt, "yyyy-MM-dd HH:mm:ss", "yyyy-MM-dd HH:mm", "yyyy-MM-dd", "yyyyMMdd", "yyyyMMdd HH:mm:ss", "yyyy-MM-ddTHH:mm:ss", "yyyy-MM-ddTHH:mm:ss.fff", "yyyy-MM-dd HH:mm:ss.FFFFFFF" };

    public static long ToLong(object v) => v switch
    {
        long l => l, int i => i, short s => s, byte b => b, bool bo => bo ? 1 : 0,
        double d => (long)Math.Truncate(d), decimal m => (long)Math.Truncate(m),
        string s => s.Trim().ToLowerInvariant() switch { "true" => 1, "false" => 0, var x => (long)decimal.Parse(x, Inv) },
        _ => Convert.ToInt64(v, Inv)
    };
    public static decimal ToDecimal(object v) => v switch
    {
        double d => (decimal)d, string s => decimal.Parse(s.Trim(), System.Globalization.NumberStyles.Float, Inv), _ => Convert.ToDecimal(v, Inv)
    };
    public static DateTime ToDate(object v) => v switch
    {
        DateTime d => d,
        string s when s.Trim() == "" => new DateTime(1900, 1, 1),
        string s => DateTime.TryParseExact(s.Trim(), DateFmts, Inv, System.Globalization.DateTimeStyles.None, out var r) ? r : DateTime.Parse(s, Inv),
        _ => new DateTime(1900, 1, 1).AddDays(Convert.ToDouble(v, Inv))
    };
    public static Guid ToGuid(object v) => v is byte[] b ? new Guid(b) : v is Guid g ? g : Guid.Parse(v.ToString());
    public static byte[] ToBytes(object v) => v is byte[] b ? b : Encoding.UTF8.GetBytes(ToStr(v));
    public static string ToStr(object v) => v switch
    {
        string s => s, double d => d.ToString("0.###############", Inv), decimal m => m.ToString(Inv),
        DateTime dt => Date(dt), byte[] b => Encoding.UTF8.GetString(b), _ => Convert.ToString(v, Inv)
    };
    /// <summary>CLR value from the client as it is stored in SQLite.</summary>
    public static object ToDb(object v) => v switch
    {
        null => DBNull.Value, DBNull => DBNull.Value, bool b => b ? 1L : 0L, DateTime d => Date(d),
        TimeSpan t => t.ToString(), Guid g => g.ToString().ToUpperInvariant(), decimal m => (double)m,
        byte x => (long)x, short s => (long)s, int i => (long)i, _ => v
    };
}

/// <summary>One client connection: the TDS messages (PRELOGIN, LOGIN7, SQL batch, RPC, transaction manager).</summary>
partial class Session
{
    readonly TcpClient client;
    NetworkStream net;
    int packetSize = 4096;
    byte packetId;
    TdsWriter w;
    public string DbName = "master", App = "", User = "";
    static long tranCounter;
    byte[] tranId = new byte[8];

    public Session(TcpClient c) { client = c; }

    public void Run()
    {
        try
        {
            net = client.GetStream();
            while (true)
            {
                var (type, status, data) = ReadMessage();
                if (data == null) break;
                w = new TdsWriter();
                bool open;
                lock (Program.Gate) { current = this; open = Handle(type, status, data); }
                Send();
                if (!open) return;
            }
        }
        catch (IOException) { }
        catch (Exception e) { Console.Error.WriteLine(e); }
        finally
        {
            lock (Program.Gate) try { if (tran) TranRollback(); } catch { }
            lock (Program.Sessions) Program.Sessions.Remove(this);
            client.Close();
        }
    }

    bool Handle(byte type, byte status, byte[] data)
    {
        // The reset-connection flag only rolls back an open transaction; SQL Server also resets
        // other session state, such as SET options and temporary objects.
        if ((status & 0x08) != 0) Reset();
        switch (type)
        {
            case 0x12: PreLogin(); break;
            case 0x10: return Login(data);
            case 0x01:
                {
                    var r = new TdsReader(data); r.SkipAllHeaders();
                    string sql = Encoding.Unicode.GetString(data, r.P, data.Length - r.P);
                    Top(0xFD, () => { TranStart(); ExecBatch(sql, new Ctx()); w.Done(0xFD, 0, 0, 0); });
                    break;
                }
            case 0x03: TranStart(); Rpc(data); break;
            case 0x0E: Top(0xFD, () => { Tm(data); w.Done(0xFD, 0, 0, 0); }); break;
            // An attention is only answered with a DONE carrying the attention bit. The request it
            // would cancel has already run to its end, since each message is handled in full
            // before the next is read.
            case 0x06: w.Done(0xFD, 0x20, 0, 0); break;
            default: w.Error(50000, "pedido TDS não suportado: " + type, 16); w.Done(0xFD, 2, 0, 0); break;
        }
        return true;
    }

    (byte, byte, byte[]) ReadMessage()
    {
        var ms = new MemoryStream();
        byte type = 0, status = 0, first = 0;
        var h = new byte[8];
        bool start = true;
        do
        {
            if (!ReadFull(h, 8)) return (0, 0, null);
            type = h[0]; status = h[1];
            if (start) { first = status; start = false; }
            int len = h[2] << 8 | h[3];
            var body = new byte[len - 8];
            if (!ReadFull(body, body.Length)) return (0, 0, null);
            ms.Write(body);
        } while ((status & 0x01) == 0);
        return (type, first, ms.ToArray());
    }

    bool ReadFull(byte[] b, int n)
    {
        for (int o = 0; o < n;) { int k = net.Read(b, o, n - o); if (k <= 0) return false; o += k; }
        return true;
    }

    void Send()
    {
        var data = w.Ms.ToArray();
        int max = packetSize - 8, o = 0;
        do
        {
            int n = Math.Min(max, data.Length - o);
            var p = new byte[n + 8];
            p[0] = 0x04; p[1] = (byte)(o + n >= data.Length ? 1 : 0);
            p[2] = (byte)((n + 8) >> 8); p[3] = (byte)(n + 8); p[6] = ++packetId;
            Array.Copy(data, o, p, 8, n);
            net.Write(p, 0, p.Length);
            o += n;
        } while (o < data.Length);
    }

    /// <summary>Runs one request; an error becomes an ERROR token and a closing DONE/DONEPROC with the error flag.</summary>
    void Top(byte doneToken, Action a)
    {
        try { a(); }
        catch (Exception e)
        {
            var (num, msg, cls) = SqlErr.From(e);
            if (Program.Log) Console.WriteLine($"  error {num}: {msg}");
            w.Error(num, msg, cls);
            w.Done(doneToken, 0x02, 0, 0);
        }
    }

    void PreLogin()
    {
        // VERSION, ENCRYPTION (not supported), INSTOPT, THREADID, MARS
        byte[][] opts = { new byte[] { 15, 0, 0x07, 0xD0, 0, 0 }, new byte[] { 2 }, new byte[] { 0 }, new byte[0], new byte[] { 0 } };
        int off = opts.Length * 5 + 1;
        for (int i = 0; i < opts.Length; i++)
        {
            w.B((byte)i); w.B((byte)(off >> 8)); w.B((byte)off); w.B(0); w.B((byte)opts[i].Length);
            off += opts[i].Length;
        }
        w.B(0xFF);
        foreach (var o in opts) w.Bytes(o);
    }

    bool Login(byte[] d)
    {
        var r = new TdsReader(d);
        uint tdsVersion = BitConverter.ToUInt32(d, 4);
        int ps = BitConverter.ToInt32(d, 8);
        string Str(int at) { int ib = BitConverter.ToUInt16(d, at), cc = BitConverter.ToUInt16(d, at + 2); return Encoding.Unicode.GetString(d, ib, cc * 2); }
        User = Str(40); App = Str(48);
        // LOGIN7 password: each byte XOR 0xA5, then its two nibbles swapped
        int ibp = BitConverter.ToUInt16(d, 44), ccp = BitConverter.ToUInt16(d, 46);
        var pw = d.Skip(ibp).Take(ccp * 2).Select(b => (byte)((b ^ 0xA5) << 4 | (b ^ 0xA5) >> 4)).ToArray();
        if (!Program.Logins.TryGetValue(User, out var certa) || certa != Encoding.Unicode.GetString(pw))
        {
            w.Error(18456, $"Login failed for user '{User}'.", 14);
            w.Done(0xFD, 0x02, 0, 0);
            return false;
        }
        string dbReq = Str(68);
        if (dbReq == "") dbReq = "master";
        string found = Db.Find(dbReq);
        if (found == null)
        {
            w.Error(4060, $"Cannot open database \"{dbReq}\" requested by the login. The login failed.", 11);
            w.Error(18456, $"Login failed for user '{User}'.", 14);
            w.Done(0xFD, 0x02, 0, 0);
            return false;
        }
        Open(found);
        w.EnvChange(1, TdsWriter.BVarBytes(DbName), TdsWriter.BVarBytes("master"));
        w.EnvChange(7, TdsWriter.BVarBin(new byte[] { 0x09, 0x04, 0xD0, 0x00, 0x34 }), new byte[] { 0 });
        if (ps >= 512 && ps <= 32767) packetSize = ps;
        w.EnvChange(4, TdsWriter.BVarBytes(packetSize.ToString()), TdsWriter.BVarBytes("4096"));
        const string prog = "Microsoft SQL Server";
        w.B(0xAD); w.U16(1 + 4 + 1 + prog.Length * 2 + 4); w.B(1);
        w.B((byte)(tdsVersion >> 24)); w.B((byte)(tdsVersion >> 16)); w.B((byte)(tdsVersion >> 8)); w.B((byte)tdsVersion);
        w.BVar(prog); w.B(15); w.B(0); w.B(0x07); w.B(0xD0);
        w.Done(0xFD, 0, 0, 0);
        return true;
    }

    void Reset()
    {
        if (tran) TranRollback();
    }

    void Tm(byte[] d)
    {
        var r = new TdsReader(d); r.SkipAllHeaders();
        int req = r.U16();
        switch (req)
        {
            case 5: TranBegin(); break;
            case 7: TranCommit(); break;
            case 8: TranRollback(); break;
            // Only begin, commit and rollback requests are served, and a begin's isolation level
            // and name are not read. A save or any other transaction manager request raises error
            // 50000 here.
            default: throw new SqlErr(50000, "pedido de transação não suportado: " + req);
        }
    }

    void TranBegin()
    {
        if (tran) return;
        tran = true; tranPending = true;
        tranId = BitConverter.GetBytes(Interlocked.Increment(ref tranCounter));
        w.EnvChange(8, TdsWriter.BVarBin(tranId), new byte[] { 0 });
    }

    /// <summary>A transaction starts on the shared database at its session's first statement, so that one begun and
    /// ended without statements does not take in (and roll back) what other sessions wrote meanwhile.</summary>
    void TranStart()
    {
        if (!tranPending) return;
        tranPending = false;
        tranSp = SQLitePCL.raw.sqlite3_get_autocommit(db.Handle) != 0 ? null : "tran" + BitConverter.ToInt32(tranId, 0);
        Sql(tranSp == null ? "BEGIN" : $"SAVEPOINT {tranSp}");
    }

    void TranEnd(string sql, string spSql, byte env)
    {
        if (tranPending) { tranPending = false; tran = false; w.EnvChange(env, new byte[] { 0 }, TdsWriter.BVarBin(tranId)); return; }
        try { Sql(tranSp == null ? sql : spSql); } catch (Microsoft.Data.Sqlite.SqliteException) when (tranSp != null) { }
        tran = false;
        w.EnvChange(env, new byte[] { 0 }, TdsWriter.BVarBin(tranId));
    }

    void TranCommit()
    {
        if (!tran) throw new SqlErr(3902, "The COMMIT TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        TranEnd("COMMIT", $"RELEASE {tranSp}", 9);
    }

    void TranRollback()
    {
        if (!tran) throw new SqlErr(3903, "The ROLLBACK TRANSACTION request has no corresponding BEGIN TRANSACTION.");
        TranEnd("ROLLBACK", $"ROLLBACK TO {tranSp}; RELEASE {tranSp}", 10);
    }

    void Rpc(byte[] d)
    {
        var r = new TdsReader(d); r.SkipAllHeaders();
        while (r.More)
        {
            int nl = r.U16();
            // Of the numbered system procedures only id 10, sp_executesql, is known. Any other id
            // becomes "?", which CallProc reports as a stored procedure it cannot find, where SQL
            // Server would run, for example, sp_prepexec.
            string proc = nl == 0xFFFF ? (r.U16() == 10 ? "sp_executesql" : "?") : r.Ucs2(nl);
            r.U16();
            var ps = new List<Param>();
            while (r.More && r.D[r.P] != 0xFF && r.D[r.P] != 0xFE && r.D[r.P] != 0x80)
            {
                var p = new Param { Name = r.Ucs2(r.B()) };
                byte st = r.B();
                p.Out = (st & 1) != 0; p.Default = (st & 2) != 0; // fDefaultValue: sent without a value
                p.Type = r.TypeInfo();
                p.Value = r.Value(p.Type);
                ps.Add(p);
            }
            if (r.More) r.B();
            Top(0xFE, () =>
            {
                var c = new Ctx { InProc = true };
                CallProc(proc, ps, c);
                w.B(0x79); w.I32(0);
                for (int i = 0; i < ps.Count; i++)
                {
                    if (!ps[i].Out) continue;
                    var t = RetType(ps[i].Type);
                    w.B(0xAC); w.U16(i); w.BVar(ps[i].Name); w.B(1); w.I32(0); w.U16(1);
                    w.TypeInfo(t); w.Value(t, ps[i].Value);
                }
                w.Done(0xFE, 0, 0, 0);
            });
        }
    }

    /// <summary>
    /// Output parameters of date and time types come back as datetime and money as decimal(19,4),
    /// not in the type the client declared.
    /// </summary>
    static SqlT RetType(SqlT t) => t.Tds switch
    {
        0x28 or 0x29 or 0x2A or 0x2B or 0x6F => SqlT.Parse("datetime"),
        0x6E => SqlT.Dec(19, 4),
        0x6C => SqlT.Dec(t.Prec, t.Scale),
        _ => t
    };
}

class Param { public string Name; public bool Out, Default; public SqlT Type; public object Value; }
