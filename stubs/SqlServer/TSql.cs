// Stand-in for Microsoft SQL Server: runs the T-SQL that the project sends on SQLite (Microsoft.Data.Sqlite).
// Declared SQL Server column types are kept in the table __cols of each file, procedures and functions in __procs.
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.Data.Sqlite;

/// <summary>
/// Translates the T-SQL a client sends into SQLite and runs it. Lex tokenises a batch and StmtEnd
/// cuts it into statements. IF, BEGIN/END, SET, DECLARE, EXEC and DDL are carried out here.
/// Everything else is rewritten (names, TOP, OUTPUT, known functions, + as ||) and run on the
/// database's shared SQLite connection. Declared column types kept in __cols, and procedure and
/// function texts kept in __procs, take the place of SQL Server's catalog. Result columns are typed
/// from __cols or guessed from their values. SqlErr carries an SQL Server error number, and From
/// maps SQLite messages onto such numbers.
/// </summary>
class SqlErr : Exception
{
    public int Number; public byte Class;
    public SqlErr(int n, string m, byte c = 16) : base(m) { Number = n; Class = c; }

    public static (int, string, byte) From(Exception e)
    {
        if (e is SqlErr s) return (s.Number, s.Message, s.Class);
        string m = e.Message;
        Match x;
        if ((x = Regex.Match(m, "no such table: (?:\\w+\\.)?([^\\s']+)")).Success) return (208, $"Invalid object name '{x.Groups[1].Value}'.", 16);
        if ((x = Regex.Match(m, "no such column: ([^\\s']+)")).Success) return (207, $"Invalid column name '{x.Groups[1].Value}'.", 16);
        // Every SQLite UNIQUE failure, whether from a primary key, a UNIQUE column or a unique
        // index, is reported as primary key violation 2627. SQL Server names a UNIQUE KEY
        // constraint, or gives 2601 for a unique index.
        if ((x = Regex.Match(m, "UNIQUE constraint failed: (\\w+)")).Success) return (2627, $"Violation of PRIMARY KEY constraint. Cannot insert duplicate key in object 'dbo.{x.Groups[1].Value}'.", 14);
        if ((x = Regex.Match(m, "NOT NULL constraint failed: (\\w+)\\.(\\w+)")).Success) return (515, $"Cannot insert the value NULL into column '{x.Groups[2].Value}', table '{x.Groups[1].Value}'; column does not allow nulls.", 16);
        if ((x = Regex.Match(m, "table \"?(\\w+)\"? already exists")).Success) return (2714, $"There is already an object named '{x.Groups[1].Value}' in the database.", 16);
        // Any other SQLite error, including one raised while running rather than parsing, becomes
        // error 102 "Incorrect syntax" at class 15.
        if (e is SqliteException) return (102, m.Replace("SQLite Error", "Incorrect syntax").Trim(), 15);
        return (50000, m, 16);
    }
}

enum K { Word, QId, Str, Num, Var, Op }

readonly record struct Tok(K K, string T)
{
    public bool Is(string w) => K == K.Word && string.Equals(T, w, StringComparison.OrdinalIgnoreCase);
    public bool IsOp(string o) => K == K.Op && T == o;
    public bool IsId => K == K.Word || K == K.QId;
    public string Up => T.ToUpperInvariant();
    public string Sql => K switch { K.QId => "`" + T.Replace("`", "``") + "`", K.Str => "'" + T.Replace("'", "''") + "'", _ => T };
}

static class Lex
{
    public static List<Tok> Tokens(string s)
    {
        var r = new List<Tok>();
        int i = 0, n = s.Length;
        while (i < n)
        {
            char c = s[i];
            if (char.IsWhiteSpace(c)) { i++; continue; }
            if (c == '-' && i + 1 < n && s[i + 1] == '-') { while (i < n && s[i] != '\n') i++; continue; }
            if (c == '/' && i + 1 < n && s[i + 1] == '*') { int e = s.IndexOf("*/", i + 2); i = e < 0 ? n : e + 2; continue; }
            if ((c == 'N' || c == 'n') && i + 1 < n && s[i + 1] == '\'') { i++; c = '\''; }
            if (c == '\'' || c == '[' || c == '"' || c == '`')
            {
                char close = c == '[' ? ']' : c;
                var sb = new StringBuilder();
                i++;
                while (i < n)
                {
                    if (s[i] == close) { if (i + 1 < n && s[i + 1] == close) { sb.Append(close); i += 2; continue; } i++; break; }
                    sb.Append(s[i++]);
                }
                r.Add(new Tok(c == '\'' ? K.Str : K.QId, sb.ToString()));
                continue;
            }
            if (c == '0' && i + 1 < n && (s[i + 1] == 'x' || s[i + 1] == 'X'))
            {
                int st = i + 2; i = st;
                while (i < n && Uri.IsHexDigit(s[i])) i++;
                string hex = s.Substring(st, i - st);
                if (hex.Length % 2 == 1) hex = "0" + hex;
                r.Add(new Tok(K.Word, "X'" + hex + "'"));
                continue;
            }
            if (char.IsDigit(c) || (c == '.' && i + 1 < n && char.IsDigit(s[i + 1])))
            {
                int st = i;
                while (i < n && (char.IsDigit(s[i]) || s[i] == '.')) i++;
                if (i < n && (s[i] == 'e' || s[i] == 'E') && i + 1 < n && (char.IsDigit(s[i + 1]) || s[i + 1] == '-' || s[i + 1] == '+')) { i += 2; while (i < n && char.IsDigit(s[i])) i++; }
                bool word = i < n && (char.IsLetter(s[i]) || s[i] == '_') && s.IndexOf('.', st, i - st) < 0; // a year table such as 26doccab
                while (word && i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_')) i++;
                r.Add(new Tok(word ? K.QId : K.Num, s.Substring(st, i - st)));
                continue;
            }
            if (c == '@' || char.IsLetter(c) || c == '_' || c == '#')
            {
                int st = i; i++;
                if (c == '@' && i < n && s[i] == '@') i++;
                while (i < n && (char.IsLetterOrDigit(s[i]) || s[i] == '_' || s[i] == '$' || s[i] == '#' || s[i] == '@')) i++;
                r.Add(new Tok(c == '@' ? K.Var : K.Word, s.Substring(st, i - st)));
                continue;
            }
            string two = i + 1 < n ? s.Substring(i, 2) : "";
            if (two is "<>" or "!=" or ">=" or "<=" or "||" or "!<" or "!>") { r.Add(new Tok(K.Op, two)); i += 2; continue; }
            r.Add(new Tok(K.Op, c.ToString()));
            i++;
        }
        return r;
    }

    public static string Text(IEnumerable<Tok> t) => string.Join(" ", t.Select(x => x.Sql));

    public static int Close(List<Tok> t, int open)
    {
        int d = 0;
        for (int j = open; j < t.Count; j++)
        {
            if (t[j].IsOp("(")) d++;
            else if (t[j].IsOp(")") && --d == 0) return j;
        }
        return t.Count - 1;
    }

    /// <summary>Splits t[from..to) at commas of depth 0.</summary>
    public static List<List<Tok>> Split(List<Tok> t, int from, int to)
    {
        var r = new List<List<Tok>> { new() };
        int d = 0;
        for (int j = from; j < to; j++)
        {
            if (t[j].IsOp("(")) d++;
            else if (t[j].IsOp(")")) d--;
            if (d == 0 && t[j].IsOp(",")) { r.Add(new()); continue; }
            r[^1].Add(t[j]);
        }
        return r;
    }
}

class Ctx
{
    public Dictionary<string, object> Vars = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, SqlT> Types = new(StringComparer.OrdinalIgnoreCase);
    public bool InProc;
}

static class Db
{
    public static readonly object Lock = new();
    public static string PathOf(string name) => Path.Combine(Program.Folder, name + ".mdf");

    public static List<string> Names() =>
        Directory.GetFiles(Program.Folder, "*.mdf").Select(Path.GetFileNameWithoutExtension).OrderBy(x => x == "master" ? "" : x).ToList();

    public static string Find(string name) => Names().FirstOrDefault(x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase));

    public static void Create(string name, bool failIfExists)
    {
        lock (Lock)
        {
            if (Find(name) != null)
            {
                if (failIfExists) throw new SqlErr(1801, $"Database '{name}' already exists. Choose a different database name.");
                return;
            }
            using var c = new SqliteConnection("Data Source=" + PathOf(name));
            c.Open();
            using var cmd = c.CreateCommand();
            cmd.CommandText = "PRAGMA journal_mode=WAL;" +
                "CREATE TABLE IF NOT EXISTS __cols(tbl TEXT COLLATE NOCASE, col TEXT COLLATE NOCASE, type TEXT, PRIMARY KEY(tbl, col));" +
                "CREATE TABLE IF NOT EXISTS __procs(name TEXT COLLATE NOCASE PRIMARY KEY, kind TEXT, body TEXT);";
            cmd.ExecuteNonQuery();
        }
    }

    // Declared column types per database, dropped when a session changes that database's tables.
    public static readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> Cols = new(StringComparer.OrdinalIgnoreCase);
    public static void Changed(string db) { lock (Cols) Cols.Remove(db); }
}

partial class Session
{
    /// <summary>One SQLite connection per database, shared by all sessions; requests run one at a time (Program.Gate),
    /// and a transaction begun while another is open on the same database nests in it as a savepoint.</summary>
    class Shared { public SqliteConnection C; public string Name; public HashSet<string> Attached = new(StringComparer.OrdinalIgnoreCase); }
    static readonly Dictionary<string, Shared> shared = new(StringComparer.OrdinalIgnoreCase);
    static Session current;
    Shared sh;
    SqliteConnection db => sh.C;
    bool tran, tranPending;
    string tranSp;

    void Open(string name)
    {
        DbName = name;
        if (shared.TryGetValue(name, out sh)) return;
        var c = new SqliteConnection($"Data Source={Db.PathOf(name)};Default Timeout=10;Pooling=False");
        c.Open();
        sh = shared[name] = new Shared { C = c, Name = name };
        c.CreateCollation("CI", (a, b) => Conv.Inv.CompareInfo.Compare(a, b, System.Globalization.CompareOptions.IgnoreCase | System.Globalization.CompareOptions.IgnoreWidth));
        c.CreateCollation("DT", DateCompare);
        // A negative length gives an empty string here, where SQL Server's LEFT and RIGHT raise an
        // invalid length error.
        c.CreateFunction("sqlleft", (string s, long n) => s == null ? null : s.Substring(0, (int)Math.Min(Math.Max(n, 0), s.Length)));
        c.CreateFunction("sqlright", (string s, long n) => s == null ? null : s.Substring(s.Length - (int)Math.Min(Math.Max(n, 0), s.Length)));
        c.CreateFunction("charindex", (object[] a) => a[0] == null || a[1] == null ? 0L :
            (long)(Conv.ToStr(a[1]).IndexOf(Conv.ToStr(a[0]), a.Length > 2 ? (int)Math.Max(0, Conv.ToLong(a[2]) - 1) : 0, StringComparison.OrdinalIgnoreCase) + 1));
        c.CreateFunction("getdate", () => Conv.Date(DateTime.Now), false);
        c.CreateFunction("newid", () => Guid.NewGuid().ToString().ToUpperInvariant(), false);
        c.CreateFunction("year", (object d) => d == null ? (long?)null : Conv.ToDate(d).Year);
        // Any argument is ignored: DB_NAME(id) gives this connection's database, where SQL Server
        // gives the database with that id.
        c.CreateFunction("db_name", (object[] a) => name);
        c.CreateFunction("suser_sname", (object[] a) => current?.User);
        c.CreateFunction("app_name", () => current?.App);
        // Only the two-argument form is replaced. A LIKE with an ESCAPE clause falls back to
        // SQLite's own three-argument like(), which knows no [set] classes.
        c.CreateFunction("like", (string p, string v) => p != null && v != null && Like(p).IsMatch(v));
        // Only dbo is known: SCHEMA_ID of any other name, sys included, is null here, unlike SQL
        // Server.
        c.CreateFunction("schema_id", (object[] a) => a.Length == 0 || "dbo".Equals(a[0] as string, StringComparison.OrdinalIgnoreCase) ? 1L : (long?)null);
        // A string counts only when it parses as an invariant-culture number, exponent allowed.
        // SQL Server's ISNUMERIC also accepts forms such as a lone currency sign.
        c.CreateFunction("isnumeric", (object v) => v is long || v is double || v is string x && decimal.TryParse(x.Trim(), System.Globalization.NumberStyles.Float, Conv.Inv, out _) ? 1L : 0L);
        // Gives the object's name rather than an integer id, and looks it up in the current
        // database only, dropping any database or schema prefix. A table or view matches a type of
        // null, 'U' or 'V' alike, so OBJECT_ID of a view with 'U' is not null here.
        c.CreateFunction("object_id", (string n) => current?.ObjectId(n), false);
        c.CreateFunction("object_id", (string n, string t) => current?.ObjectId(n, t), false);
        if (!name.Equals("master", StringComparison.OrdinalIgnoreCase)) Attach("master");
    }

    /// <summary>Datetime columns compare as dates, so that '2024-03-01' equals '2024-03-01 00:00:00'.</summary>
    static int DateCompare(string a, string b)
    {
        try { return Conv.ToDate(a).CompareTo(Conv.ToDate(b)); }
        catch (FormatException) { return string.CompareOrdinal(a, b); }
    }

    static readonly Dictionary<string, Regex> likes = new();

    /// <summary>LIKE as SQL Server has it: case-insensitive, with [set] and [^set] classes.</summary>
    static Regex Like(string p)
    {
        if (likes.TryGetValue(p, out var r)) return r;
        var sb = new StringBuilder("^");
        for (int i = 0; i < p.Length; i++)
        {
            char ch = p[i];
            int close = ch == '[' ? p.IndexOf(']', i + 1) : -1;
            if (ch == '%') sb.Append(".*");
            else if (ch == '_') sb.Append('.');
            else if (close > i + 1) { sb.Append('[').Append(p, i + 1, close - i - 1).Append(']'); i = close; }
            else sb.Append(Regex.Escape(ch.ToString()));
        }
        return likes[p] = new Regex(sb.Append('$').ToString(), RegexOptions.IgnoreCase | RegexOptions.Singleline | RegexOptions.CultureInvariant);
    }

    string Attach(string name)
    {
        string f = Db.Find(name) ?? throw new SqlErr(911, $"Database '{name}' does not exist. Make sure that the name is entered correctly.");
        if (f.Equals(DbName, StringComparison.OrdinalIgnoreCase)) return "main";
        if (sh.Attached.Add(f)) Sql($"ATTACH DATABASE '{Db.PathOf(f).Replace("'", "''")}' AS \"{f}\"");
        return f;
    }

    string ObjectId(string n, string type = null)
    {
        if (n == null) return null;
        var parts = Lex.Tokens(n).Where(x => x.IsId).Select(x => x.T).ToList();
        if (parts.Count == 0) return null;
        string name = parts[^1];
        using var cmd = db.CreateCommand();
        cmd.CommandText = "SELECT name FROM sqlite_master WHERE name = $n COLLATE NOCASE AND ifnull($t, 'U') IN ('U', 'V') UNION ALL SELECT name FROM __procs WHERE name = $n AND kind = ifnull($t, kind)";
        cmd.Parameters.AddWithValue("$n", name);
        cmd.Parameters.AddWithValue("$t", (object)type?.Trim().ToUpperInvariant() ?? DBNull.Value);
        return cmd.ExecuteScalar() as string;
    }

    void Sql(string sql)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = sql;
        cmd.ExecuteNonQuery();
    }

    // ---------------------------------------------------------------- statements

    static readonly HashSet<string> Starts = new(StringComparer.OrdinalIgnoreCase)
    { "SELECT","INSERT","UPDATE","DELETE","CREATE","ALTER","DROP","EXEC","EXECUTE","SET","DECLARE","IF","ELSE","BEGIN","END","GO" };

    void ExecBatch(string sql, Ctx c) => ExecTokens(Lex.Tokens(sql), c);

    void ExecTokens(List<Tok> t, Ctx c)
    {
        for (int i = 0; i < t.Count;) i = ExecStmt(t, i, c, true);
    }

    int StmtEnd(List<Tok> t, int i)
    {
        string kind = t[i].Up;
        if (kind is "CREATE" or "ALTER")
        {
            int k = i + 1;
            if (k < t.Count && (t[k].Is("PROC") || t[k].Is("PROCEDURE") || t[k].Is("FUNCTION") || t[k].Is("VIEW"))) return t.Count;
        }
        int depth = 0, cases = 0;
        bool values = false, sel = kind == "SELECT";
        for (int j = i + 1; j < t.Count; j++)
        {
            var x = t[j];
            if (x.IsOp("(")) depth++;
            else if (x.IsOp(")")) depth--;
            else if (depth == 0 && x.IsOp(";")) return j;
            else if (depth == 0 && x.K == K.Word)
            {
                string u = x.Up;
                if (u == "CASE") cases++;
                else if (u == "END" && cases > 0) cases--;
                else if (u == "ELSE" && cases > 0) { }
                else if (u == "VALUES") values = true;
                else if (Starts.Contains(u))
                {
                    var p = t[j - 1];
                    if (u == "SELECT" && (p.Is("UNION") || p.Is("ALL") || p.Is("EXCEPT") || p.Is("INTERSECT"))) continue;
                    if (u == "SELECT" && kind == "INSERT" && !values && !sel) { sel = true; continue; }
                    if (u == "SET" && (kind == "UPDATE" || kind == "ALTER")) continue;
                    if ((u == "ALTER" || u == "DROP") && kind == "ALTER") continue;
                    if (kind == "IF" && j == i + 1) continue;
                    return j;
                }
            }
        }
        return t.Count;
    }

    int ExecStmt(List<Tok> t, int i, Ctx c, bool run)
    {
        var x = t[i];
        if (x.IsOp(";") || x.Is("GO")) return i + 1;
        if (x.Is("BEGIN"))
        {
            int j = i + 1;
            while (j < t.Count && !t[j].Is("END")) j = ExecStmt(t, j, c, run);
            return j + 1;
        }
        if (x.Is("IF"))
        {
            int e = StmtEnd(t, i);
            bool cond = run && Truth(Eval(t.GetRange(i + 1, e - i - 1), c, true));
            int j = ExecStmt(t, e, c, run && cond);
            while (j < t.Count && t[j].IsOp(";")) j++;
            if (j < t.Count && t[j].Is("ELSE")) j = ExecStmt(t, j + 1, c, run && !cond);
            return j;
        }
        int end = StmtEnd(t, i);
        if (run) Exec1(t.GetRange(i, end - i), c);
        return end;
    }

    static bool Truth(object v) => v != null && Conv.ToLong(v) != 0;

    void Exec1(List<Tok> s, Ctx c)
    {
        string k = s[0].Up;
        switch (k)
        {
            case "SET":
                if (s.Count > 1 && s[1].K == K.Var)
                {
                    int eq = s.FindIndex(x => x.IsOp("="));
                    SetVar(c, s[1].T, Eval(s.GetRange(eq + 1, s.Count - eq - 1), c));
                }
                // Only SET @variable is carried out. Any other SET, such as SET NOCOUNT ON or SET
                // XACT_ABORT ON, is accepted without effect, so row counts are still sent.
                return;
            case "DECLARE":
                foreach (var d in Lex.Split(s, 1, s.Count))
                {
                    if (d.Count == 0 || d[0].K != K.Var) continue;
                    int eq = d.FindIndex(x => x.IsOp("="));
                    var typeToks = d.GetRange(1, (eq < 0 ? d.Count : eq) - 1).Where(x => !x.Is("AS"));
                    c.Types[d[0].T] = SqlT.Parse(string.Concat(typeToks.Select(x => x.T)));
                    c.Vars[d[0].T] = eq < 0 ? null : Eval(d.GetRange(eq + 1, d.Count - eq - 1), c);
                }
                return;
            case "EXEC": case "EXECUTE": Exec(s, c); return;
            case "CREATE": case "ALTER": case "DROP":
                if (Ddl(s, c)) return;
                break;
            case "SELECT":
                if (s.Count > 2 && s[1].K == K.Var && s[2].IsOp("=")) { SelectAssign(s, c); return; }
                break;
        }
        Run(s, c);
    }

    void SetVar(Ctx c, string name, object v)
    {
        if (!c.Vars.ContainsKey(name)) throw new SqlErr(137, $"Must declare the scalar variable \"{name}\".", 15);
        c.Vars[name] = v;
    }

    void SelectAssign(List<Tok> s, Ctx c)
    {
        int from = s.Count, d = 0;
        for (int j = 1; j < s.Count; j++)
        {
            if (s[j].IsOp("(")) d++; else if (s[j].IsOp(")")) d--;
            else if (d == 0 && (s[j].Is("FROM") || s[j].Is("WHERE") || s[j].Is("ORDER"))) { from = j; break; }
        }
        var items = Lex.Split(s, 1, from);
        var q = new List<Tok> { s[0] };
        foreach (var it in items) { if (q.Count > 1) q.Add(new Tok(K.Op, ",")); q.AddRange(it.Skip(2)); }
        q.AddRange(s.Skip(from));
        var rows = Query(q, c);
        if (rows.Count == 0) return;
        for (int i = 0; i < items.Count; i++) SetVar(c, items[i][0].T, rows[^1][i]);
    }

    object Eval(List<Tok> expr, Ctx c, bool condition = false)
    {
        if (expr.Count == 0) return null;
        var q = Lex.Tokens("SELECT");
        if (condition) q.AddRange(Lex.Tokens("CASE WHEN"));
        q.AddRange(expr);
        if (condition) q.AddRange(Lex.Tokens("THEN 1 ELSE 0 END"));
        var rows = Query(q, c);
        return rows.Count == 0 ? null : rows[0][0];
    }

    List<object[]> Query(List<Tok> q, Ctx c)
    {
        var rw = Rewrite(q, c);
        using var cmd = Command(rw, c);
        using var rd = cmd.ExecuteReader();
        var rows = new List<object[]>();
        while (rd.Read())
        {
            var r = new object[rd.FieldCount];
            for (int i = 0; i < r.Length; i++) r[i] = rd.IsDBNull(i) ? null : rd.GetValue(i);
            rows.Add(r);
        }
        return rows;
    }

    SqliteCommand Command(Rw rw, Ctx c)
    {
        var cmd = db.CreateCommand();
        cmd.CommandText = rw.Sql;
        if (Program.Log) Console.WriteLine($"[{DbName}] {rw.Sql}");
        foreach (var v in rw.Vars)
        {
            if (!c.Vars.TryGetValue(v, out var val)) throw new SqlErr(137, $"Must declare the scalar variable \"{v}\".", 15);
            cmd.Parameters.AddWithValue(v, Conv.ToDb(val));
        }
        return cmd;
    }

    /// <summary>Runs one plain statement and sends its rows or its row count.</summary>
    void Run(List<Tok> s, Ctx c)
    {
        var rw = Rewrite(s, c);
        string k = s[0].Up;
        int cur = k switch { "SELECT" => 0xC1, "INSERT" => 0xC3, "DELETE" => 0xC4, "UPDATE" => 0xC5, _ => 0 };
        byte done = c.InProc ? (byte)0xFF : (byte)0xFD;
        using var cmd = Command(rw, c);
        using var rd = cmd.ExecuteReader();
        if (rd.FieldCount == 0)
        {
            int n = rd.RecordsAffected;
            // Only INSERT, UPDATE and DELETE send a DONE here. Any other statement that returns no
            // rows sends none, while SQL Server ends each statement with its own DONE.
            if (cur != 0 && cur != 0xC1) { w.Done(done, 0x11, cur, Math.Max(n, 0)); }
            return;
        }
        int cols = rd.FieldCount;
        var schema = rd.GetSchemaTable();
        var rows = new List<object[]>();
        while (rd.Read())
        {
            var r = new object[cols];
            for (int i = 0; i < cols; i++) r[i] = rd.IsDBNull(i) ? null : rd.GetValue(i);
            rows.Add(r);
        }
        var types = new SqlT[cols];
        for (int i = 0; i < cols; i++)
        {
            string bt = schema.Rows[i]["BaseTableName"] as string, bc = schema.Rows[i]["BaseColumnName"] as string;
            string cat = schema.Columns.Contains("BaseCatalogName") ? schema.Rows[i]["BaseCatalogName"] as string : null;
            if (rw.Out != null && i < rw.Out.Count) { bt = rw.Out[i].Item1; bc = rw.Out[i].Item2; }
            string decl = bt != null && bc != null ? ColType(cat, bt, bc) : null;
            types[i] = decl != null ? SqlT.Parse(decl) : Infer(rows, i);
            var hint = decl == null && rw.Items != null && i < rw.Items.Count ? rw.Items[i] : null;
            if (hint != null && (types[i].Tds is 0x26 or 0x6A || hint.Tds == 0x6F)) types[i] = hint;
        }
        var main = w;
        w = new TdsWriter();
        try
        {
        w.B(0x81); w.U16(cols);
        for (int i = 0; i < cols; i++)
        {
            w.I32(0); w.U16(1); w.TypeInfo(types[i]);
            string name = rd.GetName(i);
            if (schema.Rows[i]["BaseColumnName"] is DBNull && !Regex.IsMatch(name, @"^[\p{L}_@#][\p{L}\d_@#$]*$")) name = "";
            w.BVar(name.Length > 128 ? name.Substring(0, 128) : name);
        }
        foreach (var r in rows)
        {
            w.B(0xD1);
            for (int i = 0; i < cols; i++) w.Value(types[i], r[i]);
        }
        long rowcount = cur == 0xC1 ? rows.Count : Math.Max(rd.RecordsAffected, rows.Count);
        w.Done(done, 0x11, cur == 0 ? 0xC1 : cur, rowcount);
        main.Bytes(w.Ms.ToArray());
        }
        finally { w = main; }
    }

    static readonly Regex DateLike = new(@"^\d{4}-\d\d-\d\d \d\d:\d\d:\d\d(\.\d{1,3})?$");

    static SqlT Infer(List<object[]> rows, int i)
    {
        bool str = false, bin = false, dbl = false, big = false, any = false, date = true;
        int scale = 0;
        foreach (var r in rows)
        {
            switch (r[i])
            {
                case string v: str = true; date &= DateLike.IsMatch(v); break;
                case byte[]: bin = true; break;
                case double d:
                    dbl = true;
                    var m = (decimal)d;
                    scale = Math.Min(10, Math.Max(scale, (decimal.GetBits(m)[3] >> 16) & 0xFF));
                    break;
                case long l: any = true; if (l > int.MaxValue || l < int.MinValue) big = true; break;
            }
        }
        // Without a declared type, the wire type is guessed from the values. If every string
        // matches the yyyy-MM-dd HH:mm:ss form, the column goes out as datetime; any other string
        // makes it nvarchar(max).
        if (str) return SqlT.Parse(date ? "datetime" : "nvarchar");
        if (bin) return SqlT.Parse("varbinary");
        // Any double makes the column decimal(38, s), where s is the largest scale seen, capped at
        // 10. For example, 2.5 and 0.125 give decimal(38,3). A computed float thus reaches the
        // client as decimal, not float.
        if (dbl) return SqlT.Dec(38, scale);
        // With no rows, or only NULLs, the column goes out as nvarchar(max). Integers go out as
        // int unless one falls outside int's range, which makes the column bigint.
        return SqlT.Parse(big ? "bigint" : any ? "int" : "nvarchar");
    }

    Dictionary<string, Dictionary<string, string>> ColsOf(string dbName)
    {
        lock (Db.Cols)
        {
            if (Db.Cols.TryGetValue(dbName, out var m)) return m;
            m = new(StringComparer.OrdinalIgnoreCase);
            string schema = dbName.Equals(DbName, StringComparison.OrdinalIgnoreCase) ? "main" : Attach(dbName);
            using var cmd = db.CreateCommand();
            cmd.CommandText = $"SELECT tbl, col, type FROM \"{schema}\".__cols";
            using var rd = cmd.ExecuteReader();
            while (rd.Read())
            {
                if (!m.TryGetValue(rd.GetString(0), out var t)) m[rd.GetString(0)] = t = new(StringComparer.OrdinalIgnoreCase);
                t[rd.GetString(1)] = rd.GetString(2);
            }
            Db.Cols[dbName] = m;
            return m;
        }
    }

    string ColType(string cat, string table, string col)
    {
        var dbs = cat != null && cat != "main" ? new[] { cat } : new[] { DbName, "master" };
        foreach (var d in dbs)
            if (ColsOf(d).TryGetValue(table, out var t) && t.TryGetValue(col, out var decl)) return decl;
        return null;
    }

    /// <summary>SQL Server types of select items that aggregate a declared column: SUM/ISNULL/... of a decimal column
    /// stay decimal with its scale, MAX/MIN keep the column's type.</summary>
    static readonly HashSet<string> AggItem = new(StringComparer.OrdinalIgnoreCase) { "sum", "avg", "max", "min", "ifnull", "coalesce", "case" };

    List<SqlT> ItemTypes(List<Tok> t)
    {
        int from = t.Count, d = 0;
        for (int j = 1; j < t.Count; j++)
        {
            if (t[j].IsOp("(")) d++; else if (t[j].IsOp(")")) d--;
            else if (d == 0 && (t[j].Is("FROM") || t[j].Is("UNION") || t[j].Is("ORDER") || t[j].Is("LIMIT"))) { from = j; break; }
        }
        var r = new List<SqlT>();
        foreach (var item in Lex.Split(t, t[1].Is("DISTINCT") ? 2 : 1, from))
        {
            SqlT hint = null;
            // ISNULL/COALESCE of a column (or of a scalar subquery's column) have that column's type: ISNULL((SELECT [bitcol] ...), 0)
            int cl = item.Count > 2 && (item[0].Is("ifnull") || item[0].Is("coalesce")) && item[1].IsOp("(") ? Lex.Close(item, 1) : -1;
            var arg = cl > 0 && item.Skip(cl + 1).All(x => x.IsId) ? Lex.Split(item, 2, cl)[0] : new List<Tok>();
            int f = arg.Count > 1 && arg[1].Is("SELECT") ? arg.FindIndex(x => x.Is("FROM")) : -1;
            var tbl = f > 0 && f + 1 < arg.Count ? ColsOf(DbName).GetValueOrDefault(arg[f + 1].T) : null;
            if (f > 0) arg = arg.GetRange(2, f - 2);
            bool col = arg.Count == 1 && arg[0].IsId || arg.Count == 3 && arg[1].IsOp(".");
            var scan = col ? arg : item;
            if (item.Count > 1 && (item[0].IsOp("(") || item[0].K == K.Word && AggItem.Contains(item[0].T)))
                foreach (var x in scan.Where((x, k) => x.IsId && (k + 1 == scan.Count || !scan[k + 1].IsOp("(") && !scan[k + 1].IsOp("."))))
                {
                    string decl = tbl?.GetValueOrDefault(x.T) ?? ColsOf(DbName).Values.Select(c => c.GetValueOrDefault(x.T)).FirstOrDefault(v => v != null);
                    var st = decl == null ? null : SqlT.Parse(decl);
                    if (st?.Tds == 0x6A) { hint = SqlT.Dec(38, st.Scale); break; }
                    if (st != null && (col || st.Tds is 0x26 or 0x68 or 0x6F && (item[0].Is("max") || item[0].Is("min")))) { hint = st; break; }
                }
            r.Add(hint);
        }
        return r;
    }

    bool StringCol(string col)
    {
        bool seen = false;
        foreach (var t in ColsOf(DbName).Values)
            if (t.TryGetValue(col, out var decl)) { if (!SqlT.Parse(decl).IsString) return false; seen = true; }
        return seen;
    }

    // ---------------------------------------------------------------- procedures

    void Exec(List<Tok> s, Ctx c)
    {
        if (s.Count > 1 && s[1].IsOp("("))
        {
            var dyn = Conv.ToStr(Eval(s.GetRange(2, Lex.Close(s, 1) - 2), c));
            ExecBatch(dyn, new Ctx { InProc = c.InProc });
            return;
        }
        int i = 1;
        while (i + 1 < s.Count && s[i + 1].IsOp(".")) i += 2;
        if (i < s.Count && s[i].IsOp(".")) i++;
        string name = s[i].T;
        var ps = new List<Param>();
        var outVars = new Dictionary<int, string>();
        foreach (var a in i + 1 < s.Count ? Lex.Split(s, i + 1, s.Count) : new())
        {
            if (a.Count == 0) continue;
            var p = new Param();
            int st = 0;
            if (a.Count > 2 && a[0].K == K.Var && a[1].IsOp("=")) { p.Name = a[0].T; st = 2; }
            int en = a.Count;
            if (a[^1].Is("OUTPUT") || a[^1].Is("OUT")) { p.Out = true; en--; }
            var val = a.GetRange(st, en - st);
            if (p.Out && val.Count == 1 && val[0].K == K.Var) outVars[ps.Count] = val[0].T;
            p.Value = Eval(val, c);
            ps.Add(p);
        }
        CallProc(name, ps, new Ctx { InProc = true });
        foreach (var o in outVars) SetVar(c, o.Value, ps[o.Key].Value);
    }

    /// <summary>Runs a procedure (system or stored) with its parameters; output values are written back into ps.</summary>
    void CallProc(string name, List<Param> ps, Ctx c)
    {
        // Only the last part of a qualified name is kept, so otherdb.dbo.p runs the current
        // database's p.
        name = Lex.Tokens(name).Where(x => x.IsId).Select(x => x.T).LastOrDefault() ?? name;
        string n = name.ToLowerInvariant();
        object Arg(int i) => i < ps.Count ? ps[i].Value : null;
        switch (n)
        {
            case "sp_executesql":
                {
                    var decl = Lex.Tokens(Conv.ToStr(Arg(1)) ?? "");
                    var declared = Lex.Split(decl, 0, decl.Count).Where(d => d.Count > 1 && d[0].K == K.Var).ToList();
                    for (int i = 2; i < ps.Count; i++)
                    {
                        var dp = i - 2 < declared.Count ? declared[i - 2] : null;
                        if (string.IsNullOrEmpty(ps[i].Name)) ps[i].Name = dp?[0].T ?? throw new SqlErr(8178, "The parameterized query expects a parameter which was not supplied.");
                        if (ps[i].Default) throw new SqlErr(8178, $"The parameterized query '({Conv.ToStr(Arg(1))}){Conv.ToStr(Arg(0))}' expects the parameter '{ps[i].Name}', which was not supplied.");
                        c.Vars[ps[i].Name] = ps[i].Value;
                        if (ps[i].Type != null) c.Types[ps[i].Name] = ps[i].Type;
                        else if (dp != null) c.Types[ps[i].Name] = SqlT.Parse(string.Concat(dp.Skip(1).TakeWhile(x => !x.Is("OUTPUT") && !x.Is("OUT")).Select(x => x.T)));
                    }
                    ExecBatch(Conv.ToStr(Arg(0)), c);
                    for (int i = 2; i < ps.Count; i++) if (ps[i].Out) ps[i].Value = c.Vars[ps[i].Name];
                    return;
                }
            case "sp_configure":
                {
                    string opt = Conv.ToStr(Arg(0));
                    lock (Program.Config)
                    {
                        string key = Program.Config.Keys.FirstOrDefault(x => x.StartsWith(opt, StringComparison.OrdinalIgnoreCase)) ?? opt;
                        // The value shows in sys.configurations at once, with no RECONFIGURE,
                        // where SQL Server needs RECONFIGURE before value_in_use changes. A name
                        // matching no known prefix is stored as a new option instead of being
                        // rejected. A call with only a name returns no result set.
                        if (ps.Count > 1) Program.Config[key] = Conv.ToLong(Arg(1));
                    }
                    return;
                }
            case "sp_rename":
                {
                    var from = Lex.Tokens(Conv.ToStr(Arg(0))).Where(x => x.IsId).Select(x => x.T).ToList();
                    string to = Conv.ToStr(Arg(1));
                    // Whatever the first argument names is renamed as a table, taken from the last
                    // part of that name. The type argument that SQL Server uses to rename a column
                    // or index is ignored.
                    Sql($"ALTER TABLE \"{from[^1]}\" RENAME TO \"{to}\"");
                    Sql($"UPDATE __cols SET tbl = '{to.Replace("'", "''")}' WHERE tbl = '{from[^1].Replace("'", "''")}'");
                    Db.Changed(DbName);
                    return;
                }
        }
        var body = Proc(name, "P") ?? throw new SqlErr(2812, $"Could not find stored procedure '{name}'.");
        var t = Lex.Tokens(body);
        int k = t.FindIndex(x => x.Is("PROC") || x.Is("PROCEDURE")) + 2;
        while (k < t.Count && t[k].IsOp(".")) k += 2;
        int asAt = k, d = 0;
        for (; asAt < t.Count; asAt++)
        {
            if (t[asAt].IsOp("(")) d++; else if (t[asAt].IsOp(")")) d--;
            else if (d == 0 && t[asAt].Is("AS")) break;
        }
        int pe = t.FindIndex(k, asAt - k, x => x.Is("WITH"));
        if (pe < 0) pe = asAt;
        if (t[k].IsOp("(") && Lex.Close(t, k) == pe - 1) { k++; pe--; }
        var decls = new List<(string name, bool output)>();
        foreach (var q in Lex.Split(t, k, pe))
        {
            if (q.Count == 0 || q[0].K != K.Var) continue;
            int eq = q.FindIndex(x => x.IsOp("="));
            bool output = q.Any(x => x.Is("OUTPUT") || x.Is("OUT"));
            int typeEnd = eq >= 0 ? eq : q.FindIndex(x => x.Is("OUTPUT") || x.Is("OUT") || x.Is("READONLY"));
            if (typeEnd < 0) typeEnd = q.Count;
            c.Types[q[0].T] = SqlT.Parse(string.Concat(q.GetRange(1, typeEnd - 1).Select(x => x.T)));
            object def = null;
            if (eq >= 0)
            {
                var dv = q.GetRange(eq + 1, q.Count - eq - 1).Where(x => !(x.Is("OUTPUT") || x.Is("OUT"))).ToList();
                def = Eval(dv, c);
            }
            c.Vars[q[0].T] = def;
            decls.Add((q[0].T, output));
        }
        for (int i = 0; i < ps.Count; i++)
        {
            string pn = string.IsNullOrEmpty(ps[i].Name) ? (i < decls.Count ? decls[i].name : null) : ps[i].Name;
            if (pn == null || !c.Vars.ContainsKey(pn)) throw new SqlErr(8145, $"{ps[i].Name} is not a parameter for procedure {name}.");
            c.Vars[pn] = ps[i].Value;
            ps[i].Name = pn;
        }
        ExecTokens(t.GetRange(asAt + 1, t.Count - asAt - 1), c);
        foreach (var p in ps) if (p.Out) p.Value = c.Vars[p.Name];
    }

    string Proc(string name, string kind)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = "SELECT body FROM __procs WHERE name = $n AND kind = $k";
        cmd.Parameters.AddWithValue("$n", name);
        cmd.Parameters.AddWithValue("$k", kind);
        return cmd.ExecuteScalar() as string;
    }

    // ---------------------------------------------------------------- DDL

    bool Ddl(List<Tok> s, Ctx c)
    {
        string k = s[0].Up;
        int i = 1;
        string what = s[i].Up;
        if (what is "PROC" or "PROCEDURE" or "FUNCTION")
        {
            string kind = what == "FUNCTION" ? "FN" : "P";
            var (name, _) = ObjName(s, i + 1);
            if (k == "DROP")
            {
                using var cmd = db.CreateCommand();
                // Deletes by name whatever kind is stored, so DROP FUNCTION also removes a
                // procedure of that name; SQL Server checks the object type.
                cmd.CommandText = "DELETE FROM __procs WHERE name = $n";
                cmd.Parameters.AddWithValue("$n", name);
                if (cmd.ExecuteNonQuery() == 0)
                    throw new SqlErr(3701, $"Cannot drop the {what.ToLowerInvariant()} '{name}', because it does not exist or you do not have permission.", 11);
                return true;
            }
            // ALTER of a missing procedure or function creates it, where SQL Server raises an
            // error. CREATE fails only when the same kind exists, and since __procs keys on name
            // alone, CREATE FUNCTION over a procedure of that name replaces the procedure.
            if (k == "CREATE" && Proc(name, kind) != null)
                throw new SqlErr(2714, $"There is already an object named '{name}' in the database.");
            using (var cmd = db.CreateCommand())
            {
                cmd.CommandText = "INSERT OR REPLACE INTO __procs(name, kind, body) VALUES ($n, $k, $b)";
                cmd.Parameters.AddWithValue("$n", name);
                cmd.Parameters.AddWithValue("$k", kind);
                cmd.Parameters.AddWithValue("$b", Lex.Text(s));
                cmd.ExecuteNonQuery();
            }
            return true;
        }
        // Only the name is used; file, size and collation options are ignored.
        if (what == "DATABASE" && k == "CREATE") { Db.Create(s[i + 1].T, true); return true; }
        if (what == "TABLE" && k == "CREATE") { CreateTable(s, c); return true; }
        if (what == "TABLE" && k == "ALTER") { AlterTable(s, c); return true; }
        if (what == "VIEW" && k == "CREATE")
        {
            var (name, _) = ObjName(s, i + 1);
            int asAt = s.FindIndex(x => x.Is("AS"));
            var rw = Rewrite(s.GetRange(asAt + 1, s.Count - asAt - 1), c);
            Sql($"CREATE VIEW \"{name}\" AS {rw.Sql}");
            return true;
        }
        return false;
    }

    /// <summary>Name of an object at t[i] ([db].[dbo].[name], dbo.name, name) and the SQLite schema that holds it.</summary>
    (string name, string schema) ObjName(List<Tok> t, int i)
    {
        var parts = new List<string> { t[i].T };
        int j = i + 1;
        while (j < t.Count && t[j].IsOp("."))
        {
            if (j + 1 < t.Count && t[j + 1].IsOp(".")) { parts.Add(""); j++; continue; }
            parts.Add(t[j + 1].T); j += 2;
        }
        string schema = parts.Count == 3 ? Attach(parts[0]) : "main";
        return (parts[^1], schema);
    }

    static readonly HashSet<string> ColKw = new(StringComparer.OrdinalIgnoreCase)
    { "NOT", "NULL", "CONSTRAINT", "PRIMARY", "UNIQUE", "CHECK", "REFERENCES", "IDENTITY", "COLLATE", "DEFAULT", "ROWGUIDCOL", "FOREIGN" };

    void CreateTable(List<Tok> s, Ctx c)
    {
        var (name, schema) = ObjName(s, 2);
        int open = s.FindIndex(x => x.IsOp("("));
        int close = Lex.Close(s, open);
        var defs = Lex.Split(s, open + 1, close);
        var cols = new List<(string col, string decl)>();
        var outDefs = new List<string>();
        string identity = null;
        var pkCols = new List<string>();
        foreach (var d in defs)
        {
            if (d.Count == 0) continue;
            if (d[0].Is("CONSTRAINT") || d[0].Is("PRIMARY") || d[0].Is("UNIQUE") || d[0].Is("FOREIGN") || d[0].Is("CHECK") || d[0].Is("INDEX"))
            {
                var q = d.SkipWhile(x => x.Is("CONSTRAINT")).ToList();
                if (d[0].Is("CONSTRAINT")) q.RemoveAt(0);
                if (q[0].Is("INDEX")) continue;
                if (q[0].Is("PRIMARY"))
                {
                    int o = q.FindIndex(x => x.IsOp("("));
                    pkCols = Lex.Split(q, o + 1, Lex.Close(q, o)).Select(x => x[0].T).ToList();
                }
                outDefs.Add(Clean(q, c));
                continue;
            }
            string col = d[0].T;
            int j = 1;
            var type = new StringBuilder();
            if (j < d.Count && d[j].IsId && !ColKw.Contains(d[j].T))
            {
                type.Append(d[j].T); j++;
                if (j < d.Count && d[j].IsOp("("))
                {
                    int cl = Lex.Close(d, j);
                    type.Append('(').Append(string.Join(",", d.GetRange(j + 1, cl - j - 1).Where(x => !x.IsOp(",")).Select(x => x.T))).Append(')');
                    j = cl + 1;
                }
            }
            string decl = type.Length > 0 ? type.ToString() : "sql_variant";
            var rest = new List<Tok>();
            bool isIdentity = false;
            string tail = null;
            for (; j < d.Count; j++)
            {
                var x = d[j];
                // PRIMARY KEY [CLUSTERED] (cols) after a column: a table constraint written without its comma, as SQL Server accepts
                if (x.Is("PRIMARY") && d.Skip(j + 2).SkipWhile(t => t.Is("CLUSTERED") || t.Is("NONCLUSTERED")).FirstOrDefault().IsOp("("))
                {
                    var q = d.GetRange(j, d.Count - j);
                    int o = q.FindIndex(t => t.IsOp("("));
                    pkCols = Lex.Split(q, o + 1, Lex.Close(q, o)).Select(t => t[0].T).ToList();
                    tail = Clean(q, c);
                    break;
                }
                if (x.Is("IDENTITY")) { isIdentity = true; if (j + 1 < d.Count && d[j + 1].IsOp("(")) j = Lex.Close(d, j + 1); continue; }
                if (x.Is("CONSTRAINT")) { j++; continue; }
                if (x.Is("COLLATE")) { j++; continue; }
                if (x.Is("ROWGUIDCOL") || x.Is("CLUSTERED") || x.Is("NONCLUSTERED") || x.Is("SPARSE")) continue;
                if (x.Is("DEFAULT"))
                {
                    int st = j + 1, en = st + 1;
                    if (d[st].IsOp("(")) en = Lex.Close(d, st) + 1;
                    else if (d[st].IsOp("-")) en = st + 2;
                    else if (st + 1 < d.Count && d[st + 1].IsOp("(")) en = Lex.Close(d, st + 1) + 1;
                    string dv = Lex.Text(d.GetRange(st, en - st));
                    dv = Regex.Replace(dv, @"\bgetdate\s*\(\s*\)", "strftime('%Y-%m-%d %H:%M:%f','now','localtime')", RegexOptions.IgnoreCase);
                    dv = Regex.Replace(dv, @"\bsuser_sname\s*\(\s*\)", "'" + User.Replace("'", "''") + "'", RegexOptions.IgnoreCase);
                    rest.Add(new Tok(K.Word, "DEFAULT (" + dv + ")"));
                    j = en - 1;
                    continue;
                }
                rest.Add(x);
            }
            if (isIdentity)
            {
                identity = col;
                // IDENTITY becomes an AUTOINCREMENT rowid numbered from 1 in steps of 1, whatever
                // seed and increment are written. The column is typed INTEGER here whatever type
                // was declared.
                outDefs.Add($"\"{col}\" INTEGER PRIMARY KEY AUTOINCREMENT");
            }
            else
            {
                // Only the type name reaches SQLite, so lengths are not enforced. A value longer
                // than nvarchar(10) is stored whole, where SQL Server would reject it as
                // truncated.
                string aff = Regex.Replace(decl, @"\(.*", "");
                var st = SqlT.Parse(decl);
                bool str = st.IsString || st.Tds == 0x24;
                outDefs.Add($"\"{col}\" {(st.Tds == 0x6F ? "TEXT COLLATE DT" : aff)}{(str ? " COLLATE CI" : "")} {Lex.Text(rest)}");
            }
            cols.Add((col, decl));
            if (tail != null) outDefs.Add(tail);
        }
        if (identity != null)
        {
            for (int i = 0; i < outDefs.Count; i++)
                if (!outDefs[i].StartsWith("\"" + identity + "\""))
                    outDefs[i] = Regex.Replace(outDefs[i], @"\bPRIMARY\s+KEY\b", "UNIQUE", RegexOptions.IgnoreCase);
        }
        Sql($"CREATE TABLE \"{schema}\".\"{name}\" ({string.Join(", ", outDefs)})");
        using (var cmd = db.CreateCommand())
        {
            cmd.CommandText = $"DELETE FROM \"{schema}\".__cols WHERE tbl = $t";
            cmd.Parameters.AddWithValue("$t", name);
            cmd.ExecuteNonQuery();
            foreach (var (col, decl) in cols) AddCol(schema, name, col, decl);
        }
        Db.Changed(schema == "main" ? DbName : schema);
    }

    void AddCol(string schema, string table, string col, string decl)
    {
        using var cmd = db.CreateCommand();
        cmd.CommandText = $"INSERT OR REPLACE INTO \"{schema}\".__cols(tbl, col, type) VALUES ($t, $c, $d)";
        cmd.Parameters.AddWithValue("$t", table);
        cmd.Parameters.AddWithValue("$c", col);
        cmd.Parameters.AddWithValue("$d", decl);
        cmd.ExecuteNonQuery();
    }

    /// <summary>A table constraint without the SQL Server storage options.</summary>
    string Clean(List<Tok> q, Ctx c)
    {
        var r = new List<Tok>();
        for (int j = 0; j < q.Count; j++)
        {
            if (q[j].Is("CLUSTERED") || q[j].Is("NONCLUSTERED")) continue;
            if (q[j].Is("WITH") && j + 1 < q.Count && q[j + 1].IsOp("(")) { j = Lex.Close(q, j + 1); continue; }
            if (q[j].Is("ON") && j + 1 < q.Count && !q[j + 1].Is("DELETE") && !q[j + 1].Is("UPDATE")) { j++; continue; }
            r.Add(q[j]);
        }
        return q[0].Is("CHECK") ? Rewrite(r, c).Sql : Lex.Text(r);
    }

    void AlterTable(List<Tok> s, Ctx c)
    {
        var (name, schema) = ObjName(s, 2);
        int i = s.FindIndex(3, x => x.Is("ADD"));
        foreach (var d in Lex.Split(s, i + 1, s.Count))
        {
            var tmp = new List<Tok>(Lex.Tokens("CREATE TABLE __t ("));
            tmp.AddRange(d); tmp.Add(new Tok(K.Op, ")"));
            string def = CreateTableDef(tmp, c, out string decl);
            Sql($"ALTER TABLE \"{schema}\".\"{name}\" ADD COLUMN {def}");
            AddCol(schema, name, d[0].T, decl);
        }
        Db.Changed(schema == "main" ? DbName : schema);
    }

    /// <summary>The SQLite column definition of a one-column CREATE TABLE, built in a throwaway in-memory table.</summary>
    string CreateTableDef(List<Tok> tmp, Ctx c, out string decl)
    {
        var saved = sh;
        var mem = new SqliteConnection("Data Source=:memory:");
        mem.Open();
        mem.CreateCollation("CI", (a, b) => string.Compare(a, b, StringComparison.OrdinalIgnoreCase));
        mem.CreateCollation("DT", DateCompare);
        try
        {
            using (var cmd = mem.CreateCommand())
            {
                cmd.CommandText = "CREATE TABLE __cols(tbl TEXT, col TEXT, type TEXT, PRIMARY KEY(tbl, col))";
                cmd.ExecuteNonQuery();
            }
            sh = new Shared { C = mem, Name = "__t" };
            CreateTable(tmp, c);
            using var q = mem.CreateCommand();
            q.CommandText = "SELECT (SELECT sql FROM sqlite_master WHERE name = '__t'), (SELECT type FROM __cols WHERE tbl = '__t')";
            using var rd = q.ExecuteReader();
            rd.Read();
            string sql = rd.GetString(0);
            decl = rd.GetString(1);
            int o = sql.IndexOf('(');
            return sql.Substring(o + 1, sql.LastIndexOf(')') - o - 1);
        }
        finally { sh = saved; mem.Dispose(); Db.Changed("__t"); }
    }
}

class Rw { public string Sql; public List<string> Vars = new(); public List<(string, string)> Out; public List<SqlT> Items; }

/// <summary>T-SQL to SQLite rewriting of one statement.</summary>
partial class Session
{
    static readonly HashSet<string> Hints = new(StringComparer.OrdinalIgnoreCase)
    { "NOLOCK", "UPDLOCK", "ROWLOCK", "HOLDLOCK", "READPAST", "TABLOCK", "TABLOCKX", "XLOCK", "PAGLOCK", "READUNCOMMITTED",
      "READCOMMITTED", "REPEATABLEREAD", "SERIALIZABLE", "NOWAIT", "INDEX", "FORCESEEK" };
    static readonly HashSet<string> Kw = new(StringComparer.OrdinalIgnoreCase)
    { "WHERE", "JOIN", "INNER", "LEFT", "RIGHT", "OUTER", "CROSS", "FULL", "ON", "ORDER", "GROUP", "HAVING", "UNION", "EXCEPT",
      "INTERSECT", "LIMIT", "SET", "VALUES", "AND", "OR", "SELECT", "FROM", "INTO", "WITH", "RETURNING" };
    static readonly HashSet<string> StrFuncs = new(StringComparer.OrdinalIgnoreCase)
    { "sqlleft", "sqlright", "ltrim", "rtrim", "trim", "substr", "substring", "replace", "upper", "lower", "db_name", "suser_sname",
      "newid", "char", "nchar", "concat" };

    Rw Rewrite(List<Tok> src, Ctx c)
    {
        var t = new List<Tok>(src);
        var rw = new Rw();
        OutputClause(t, rw);
        TopClause(t);
        Names(t, c, rw);
        // A + becomes concatenation only when a neighbouring token is recognised as a string
        // (literal, string variable, string column or string function). Otherwise SQLite adds
        // numerically, turning text operands into numbers, where SQL Server would pick by type.
        for (int i = 1; i + 1 < t.Count; i++)
            if (t[i].IsOp("+") && (Stringy(t, i - 1, true, c) || Stringy(t, i + 1, false, c))) t[i] = new Tok(K.Op, "||");
        rw.Sql = Lex.Text(t);
        if (t.Count > 1 && t[0].Is("SELECT")) rw.Items = ItemTypes(t);
        return rw;
    }

    static Tok W(string s) => new(K.Word, s);

    static void OutputClause(List<Tok> t, Rw rw)
    {
        int d = 0;
        for (int j = 0; j < t.Count; j++)
        {
            if (t[j].IsOp("(")) d++; else if (t[j].IsOp(")")) d--;
            if (d != 0 || !t[j].Is("OUTPUT")) continue;
            int e = j + 1, dd = 0;
            for (; e < t.Count; e++)
            {
                if (t[e].IsOp("(")) dd++; else if (t[e].IsOp(")")) dd--;
                if (dd == 0 && (t[e].Is("VALUES") || t[e].Is("WHERE") || t[e].Is("FROM") || t[e].Is("SELECT") || t[e].Is("DEFAULT") || t[e].IsOp(";"))) break;
            }
            int ti = t[0].Is("INSERT") ? t.FindIndex(x => x.Is("INTO")) + 1 : 1;
            if (ti <= 0) ti = 1;
            while (ti + 2 < t.Count && t[ti + 1].IsOp(".")) ti += 2;
            string table = t[ti].T;
            var ret = new List<Tok> { W("RETURNING") };
            rw.Out = new();
            foreach (var item in Lex.Split(t, j + 1, e))
            {
                var it = new List<Tok>(item);
                if (it.Count > 2 && it[0].Is("INSERTED") && it[1].IsOp(".")) it.RemoveRange(0, 2);
                if (ret.Count > 1) ret.Add(new Tok(K.Op, ","));
                ret.AddRange(it);
                rw.Out.Add((table, it[0].T));
            }
            t.RemoveRange(j, e - j);
            int end = t.Count > 0 && t[^1].IsOp(";") ? t.Count - 1 : t.Count;
            t.InsertRange(end, ret);
            return;
        }
    }

    static void TopClause(List<Tok> t)
    {
        for (int j = 1; j < t.Count; j++)
        {
            if (!t[j].Is("TOP")) continue;
            var p = t[j - 1];
            if (!(p.Is("SELECT") || p.Is("DISTINCT") || p.Is("ALL"))) continue;
            List<Tok> n; int e;
            if (t[j + 1].IsOp("(")) { int cl = Lex.Close(t, j + 1); n = t.GetRange(j + 2, cl - j - 2); e = cl + 1; }
            else { n = new List<Tok> { t[j + 1] }; e = j + 2; }
            t.RemoveRange(j, e - j);
            int d = 0, k = j;
            for (; k < t.Count; k++)
            {
                if (t[k].IsOp("(")) d++;
                else if (t[k].IsOp(")")) { if (d == 0) break; d--; }
                else if (d == 0 && (t[k].Is("UNION") || t[k].Is("EXCEPT") || t[k].Is("INTERSECT") || t[k].IsOp(";"))) break;
            }
            var lim = new List<Tok> { W("LIMIT"), new Tok(K.Op, "(") };
            lim.AddRange(n); lim.Add(new Tok(K.Op, ")"));
            t.InsertRange(k, lim);
        }
    }

    void Names(List<Tok> t, Ctx c, Rw rw)
    {
        if (t.Count > 1 && t[0].Is("INSERT") && !t[1].Is("INTO")) t.Insert(1, W("INTO"));
        if (t.Count > 1 && t[0].Is("DELETE") && !t[1].Is("FROM")) t.Insert(1, W("FROM"));
        for (int i = 0; i < t.Count; i++)
        {
            var x = t[i];
            if (x.K == K.Var)
            {
                if (x.T.StartsWith("@@"))
                {
                    // @@IDENTITY is the only global known here; any other, such as @@ROWCOUNT or
                    // @@TRANCOUNT, raises error 137. It reads last_insert_rowid of the shared
                    // connection, so it can show another session's insert or the rowid of a table
                    // without IDENTITY.
                    string g = x.Up switch
                    {
                        "@@IDENTITY" => "CAST ( last_insert_rowid ( ) AS REAL )",
                        _ => throw new SqlErr(137, $"Must declare the scalar variable \"{x.T}\".", 15)
                    };
                    t.RemoveAt(i); t.InsertRange(i, Lex.Tokens(g)); i--;
                }
                else if (!rw.Vars.Contains(x.T, StringComparer.OrdinalIgnoreCase)) rw.Vars.Add(x.T);
                continue;
            }
            bool fromCtx = i > 0 && (t[i - 1].Is("FROM") || t[i - 1].Is("JOIN"));
            if (x.IsId && i + 1 < t.Count && t[i + 1].IsOp("."))
            {
                var parts = new List<string> { x.T };
                int e = i + 1;
                while (e < t.Count && t[e].IsOp("."))
                {
                    if (e + 1 < t.Count && t[e + 1].IsOp(".")) { parts.Add(""); e++; continue; }
                    if (e + 1 < t.Count && t[e + 1].IsId) { parts.Add(t[e + 1].T); e += 2; } else break;
                }
                if (e < t.Count && t[e].IsOp("("))
                {
                    t.RemoveRange(i, e - i); t.Insert(i, new Tok(x.K, parts[^1])); x = t[i];
                }
                else
                {
                    var cat = Catalog(parts, fromCtx);
                    if (cat != null) { Alias(t, e, cat, parts[^1]); Replace(t, i, e, cat); continue; }
                    var rep = new List<Tok>();
                    if (parts.Count >= 3)
                    {
                        string schema = parts[0] == "" ? "main" : Attach(parts[0]);
                        if (schema != "main") { rep.Add(new Tok(K.QId, schema)); rep.Add(new Tok(K.Op, ".")); }
                        rep.Add(new Tok(K.QId, parts[^1]));
                    }
                    else if (parts[0].Equals("dbo", StringComparison.OrdinalIgnoreCase) || parts[0].Equals("sys", StringComparison.OrdinalIgnoreCase))
                        rep.Add(new Tok(K.QId, parts[^1]));
                    else { i = e - 1; continue; }
                    t.RemoveRange(i, e - i); t.InsertRange(i, rep);
                    i += rep.Count - 1;
                    continue;
                }
            }
            if (x.IsId && fromCtx)
            {
                var cat = Catalog(new List<string> { x.T }, true);
                if (cat != null) { Alias(t, i + 1, cat, x.T); Replace(t, i, i + 1, cat); continue; }
            }
            // Table hints are removed, so locking hints such as UPDLOCK or HOLDLOCK take no locks
            // here.
            if (x.Is("WITH") && i + 2 < t.Count && t[i + 1].IsOp("(") && Hints.Contains(t[i + 2].T))
            {
                t.RemoveRange(i, Lex.Close(t, i + 1) - i + 1); i--; continue;
            }
            bool call = i + 1 < t.Count && t[i + 1].IsOp("(");
            if (call && x.IsId && (!Kw.Contains(x.T) || x.Is("LEFT") || x.Is("RIGHT")))
            {
                int cl = Lex.Close(t, i + 1);
                switch (x.K == K.Word ? x.Up : "")
                {
                    case "ISNULL": t[i] = W("ifnull"); continue;
                    case "LEFT": t[i] = W("sqlleft"); continue;
                    case "RIGHT": t[i] = W("sqlright"); continue;
                    case "CAST":
                        {
                            int asAt = -1, d = 0;
                            for (int j = i + 2; j < cl; j++)
                            {
                                if (t[j].IsOp("(")) d++; else if (t[j].IsOp(")")) d--;
                                else if (d == 0 && t[j].Is("AS")) asAt = j;
                            }
                            if (asAt < 0) continue;
                            string type = string.Concat(t.GetRange(asAt + 1, cl - asAt - 1).Select(y => y.T));
                            t.RemoveRange(asAt + 1, cl - asAt - 1);
                            t.Insert(asAt + 1, W(Aff(type)));
                            var st = SqlT.Parse(type);
                            // decimal and numeric casts become round(CAST(x AS REAL), scale). The
                            // result is a binary double, so digits beyond about 15 significant
                            // ones are lost, unlike SQL Server's exact decimal. money casts are
                            // left unrounded.
                            if (st.Tds == 0x6A && !type.StartsWith("money", StringComparison.OrdinalIgnoreCase))
                            {
                                t.InsertRange(asAt + 3, Lex.Tokens($", {st.Scale} )"));
                                t.InsertRange(i, Lex.Tokens("round ("));
                            }
                            else if (type.Equals("date", StringComparison.OrdinalIgnoreCase))
                            {
                                t.InsertRange(asAt + 3, Lex.Tokens(", 1 , 10 )"));
                                t.InsertRange(i, Lex.Tokens("substr ("));
                            }
                            continue;
                        }
                    case "CONVERT":
                        {
                            // The optional style argument is dropped, so CONVERT(varchar, d, 103)
                            // gives the value in its stored text form, not style 103.
                            var a = Lex.Split(t, i + 2, cl);
                            var rep = Lex.Tokens("CAST (");
                            rep.AddRange(a[1]); rep.Add(W("AS")); rep.AddRange(a[0]); rep.Add(new Tok(K.Op, ")"));
                            t.RemoveRange(i, cl - i + 1); t.InsertRange(i, rep); i--;
                            continue;
                        }
                }
                if (Known.Contains(x.T)) continue;
                var fn = Proc(x.T, "FN");
                if (fn != null) { Inline(t, i, cl, fn, x.T); i--; continue; }
                continue;
            }
            if (x.Is("SYSTEM_USER")) { t[i] = W("suser_sname ( )"); continue; }
            if (x.IsOp("(") && i > 0 && t[i - 1].IsId && i + 2 < t.Count && Hints.Contains(t[i + 1].T) && (t[i + 2].IsOp(")") || t[i + 2].IsOp(",")))
            {
                t.RemoveRange(i, Lex.Close(t, i) - i + 1); i--; continue;
            }
        }
    }

    static readonly HashSet<string> Known = new(StringComparer.OrdinalIgnoreCase)
    { "ifnull", "sqlleft", "sqlright", "count", "sum", "min", "max", "avg", "abs", "round", "upper", "lower", "ltrim", "rtrim", "trim",
      "replace", "substring", "substr", "charindex", "getdate", "newid", "year", "coalesce",
      "nullif", "object_id", "db_name", "suser_sname", "row_number", "rank", "dense_rank", "exists", "in", "iif", "concat",
      "app_name", "schema_id", "isnumeric", "last_insert_rowid", "strftime", "over", "values", "not", "and", "or",
      "as", "when", "then", "else", "case", "is", "like", "between", "default", "check", "primary", "key", "unique", "references" };

    static void Alias(List<Tok> t, int next, List<Tok> cat, string name)
    {
        if (next < t.Count && (t[next].Is("AS") || t[next].IsId && !Kw.Contains(t[next].T))) return;
        cat.Add(W("AS")); cat.Add(new Tok(K.QId, name));
    }

    static void Replace(List<Tok> t, int from, int to, List<Tok> rep)
    {
        t.RemoveRange(from, to - from);
        t.InsertRange(from, rep);
    }

    /// <summary>Expands a scalar function whose body is RETURN expr into the calling expression.</summary>
    void Inline(List<Tok> t, int i, int cl, string body, string name)
    {
        var b = Lex.Tokens(body);
        int open = b.FindIndex(x => x.IsOp("("));
        var ps = Lex.Split(b, open + 1, Lex.Close(b, open)).Where(p => p.Count > 0).Select(p => p[0].T).ToList();
        int ret = b.FindIndex(Lex.Close(b, open), x => x.Is("RETURN"));
        int asAt = b.FindIndex(Lex.Close(b, open), x => x.Is("AS"));
        if (ret < 0 || (b[asAt + 1].Is("BEGIN") && ret != asAt + 2)) throw new SqlErr(50000, $"função {name}: só é suportado o corpo RETURN expressão");
        int end = b.Count;
        while (end > ret && (b[end - 1].IsOp(";") || b[end - 1].Is("GO"))) end--;
        if (b[asAt + 1].Is("BEGIN")) end--;
        var args = Lex.Split(t, i + 2, cl);
        var rep = new List<Tok> { new Tok(K.Op, "(") };
        foreach (var x in b.GetRange(ret + 1, end - ret - 1))
        {
            int k = x.K == K.Var ? ps.FindIndex(p => p.Equals(x.T, StringComparison.OrdinalIgnoreCase)) : -1;
            if (k < 0) { rep.Add(x); continue; }
            rep.Add(new Tok(K.Op, "(")); rep.AddRange(args[k]); rep.Add(new Tok(K.Op, ")"));
        }
        rep.Add(new Tok(K.Op, ")"));
        Replace(t, i, cl + 1, rep);
    }

    static string Aff(string type)
    {
        var n = Regex.Replace(type.ToLowerInvariant(), @"\(.*", "").Trim();
        return n switch
        {
            "int" or "integer" or "smallint" or "tinyint" or "bigint" or "bit" => "INTEGER",
            "decimal" or "numeric" or "money" or "smallmoney" or "float" or "real" => "REAL",
            "varbinary" or "binary" or "image" => "BLOB",
            _ => "TEXT"
        };
    }

    bool Stringy(List<Tok> t, int i, bool left, Ctx c)
    {
        var x = t[i];
        if (x.K == K.Str) return true;
        if (x.K == K.Var) return c.Vars.TryGetValue(x.T, out var v) && v is string || c.Types.TryGetValue(x.T, out var ty) && ty.IsString;
        if (left && x.IsOp(")"))
        {
            int d = 0, o = i;
            for (; o >= 0; o--) { if (t[o].IsOp(")")) d++; else if (t[o].IsOp("(") && --d == 0) break; }
            return o >= 0 && StringyCall(t, o, i);
        }
        if (!left && x.IsOp("(")) return StringyCall(t, i, Lex.Close(t, i));
        if (left && x.Is("END") || !left && x.Is("CASE"))
        {
            int d = 0, j = i, step = left ? -1 : 1;
            for (; j >= 0 && j < t.Count; j += step)
            {
                if (t[j].Is(left ? "END" : "CASE")) d++;
                else if (t[j].Is(left ? "CASE" : "END") && --d == 0) break;
                else if (d == 1 && t[j].K == K.Str && (t[j - 1].Is("THEN") || t[j - 1].Is("ELSE"))) return true;
            }
            return false;
        }
        if (x.IsId && !left && i + 1 < t.Count && t[i + 1].IsOp("(")) return StringyCall(t, i + 1, Lex.Close(t, i + 1));
        if (x.IsId && !left && i + 2 < t.Count && t[i + 1].IsOp(".")) return StringCol(t[i + 2].T);
        return x.IsId && !Kw.Contains(x.T) && !x.Is("END") && StringCol(x.T);
    }

    /// <summary>Whether the parenthesis t[o]..t[cl] (a call when preceded by a name) gives a string.</summary>
    static bool StringyCall(List<Tok> t, int o, int cl)
    {
        string fn = o > 0 && t[o - 1].K == K.Word ? t[o - 1].T.ToLowerInvariant() : "";
        if (StrFuncs.Contains(fn)) return true;
        if (fn == "cast") return t[cl - 1].Is("TEXT");
        if (fn is not ("" or "ifnull" or "coalesce" or "nullif" or "iif")) return false;
        int d = 0;
        for (int j = o; j <= cl; j++)
        {
            if (t[j].IsOp("(")) d++; else if (t[j].IsOp(")")) d--;
            else if (d == 1 && t[j].IsOp("||")) return true;
            else if (d == 1 && t[j].K == K.Str)
            {
                var p = t[j - 1]; var n = t[j + 1];
                if ((p.IsOp("(") || p.IsOp(",") || p.IsOp("+") || p.Is("THEN") || p.Is("ELSE")) &&
                    (n.IsOp(")") || n.IsOp(",") || n.IsOp("+") || n.Is("END") || n.Is("WHEN") || n.Is("ELSE"))) return true;
            }
        }
        return false;
    }

    /// <summary>The catalog views that the project queries, built from the data folder, the SQLite schema and __cols/__procs.</summary>
    List<Tok> Catalog(List<string> parts, bool fromCtx)
    {
        if (!fromCtx) return null;
        var p = parts.Select(x => x.ToLowerInvariant()).ToList();
        if (p.Count == 3) p.RemoveAt(0);
        string key = string.Join(".", p.Where(x => x != "dbo" && x != ""));
        const string userObjects = "SELECT name COLLATE CI AS name, CASE type WHEN 'table' THEN 'U' ELSE 'V' END COLLATE CI AS t FROM sqlite_master WHERE type IN ('table','view') " +
            "AND name NOT LIKE 'sqlite%' AND name NOT LIKE '\\_\\_%' ESCAPE '\\' UNION ALL SELECT name COLLATE CI, kind COLLATE CI FROM __procs";
        string Lit(string s) => "'" + s.Replace("'", "''") + "'";
        string sql;
        switch (key)
        {
            case "sys.objects": case "sysobjects":
                // object_id is the object's name, and crdate is always NULL.
                sql = $"SELECT name, name AS object_id, t AS type, t AS xtype, NULL AS crdate FROM ({userObjects})";
                break;
            case "sysdatabases": case "sys.master_files": case "sysaltfiles":
                sql = string.Join(" UNION ALL ", Db.Names().Select((n, i) =>
                    $"SELECT {Lit(n)} COLLATE CI AS name, {i + 1} AS dbid, {i + 1} AS database_id, {Lit(Db.PathOf(n))} AS filename, {Lit(Db.PathOf(n))} COLLATE CI AS physical_name, " +
                    "1 AS file_id, 1 AS groupid, 'ROWS' AS type_desc, 'ONLINE' AS state_desc"));
                break;
            case "sysfilegroups": sql = "SELECT 1 AS groupid"; break;
            case "sysprocesses":
                // One row per connected session, with only dbid and program_name.
                lock (Program.Sessions)
                    sql = string.Join(" UNION ALL ", Program.Sessions.Select((s, i) =>
                        $"SELECT {Db.Names().IndexOf(s.DbName) + 1} AS dbid, {Lit(s.App)} COLLATE CI AS program_name"));
                break;
            case "sys.server_principals":
                lock (Program.Logins)
                    sql = string.Join(" UNION ALL ", Program.Logins.Keys.Select(n => $"SELECT {Lit(n)} COLLATE CI AS name, 'S' AS type"));
                break;
            case "sys.configurations":
                lock (Program.Config)
                    sql = string.Join(" UNION ALL ", Program.Config.Select(kv => $"SELECT {Lit(kv.Key)} COLLATE CI AS name, {kv.Value} AS value_in_use"));
                break;
            case "information_schema.tables":
                sql = $"SELECT name AS TABLE_NAME FROM ({userObjects}) WHERE t IN ('U','V')";
                break;
            case "information_schema.columns":
                // Lists only tables whose columns were recorded in __cols by CREATE TABLE or ALTER
                // TABLE ADD here, with just the two name columns; views do not appear.
                sql = "SELECT tbl COLLATE CI AS TABLE_NAME, col COLLATE CI AS COLUMN_NAME FROM __cols";
                break;
            default: return null;
        }
        var r = new List<Tok> { new Tok(K.Op, "(") };
        r.AddRange(Lex.Tokens(sql));
        r.Add(new Tok(K.Op, ")"));
        return r;
    }
}
