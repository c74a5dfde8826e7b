// Stand-in for the EF6 provider for PostgreSQL (EntityFramework6.Npgsql), handing on to Npgsql:
// the ADO.NET factory, connection, transaction and command EF6 works through. The command takes any
// DbParameter (e.g. System.Data.SqlClient.SqlParameter from raw SQL) and turns the SQL Server
// procedure-call form "Name @a, @b" into "SELECT * FROM "Name"(@a, @b)"; other SQL passes unchanged.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Entity.Core.Common;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;

namespace Npgsql.EF6
{
    /// <summary>ADO.NET factory; registered in config as "Npgsql.EF6.ProviderFactory, Npgsql.EF6".</summary>
    public sealed class ProviderFactory : DbProviderFactory, IServiceProvider
    {
        public static readonly ProviderFactory Instance = new ProviderFactory();
        public override DbConnection CreateConnection() => new EF6Connection();
        public override DbCommand CreateCommand() => new EF6Command();
        public override DbParameter CreateParameter() => new NpgsqlParameter();
        public override DbConnectionStringBuilder CreateConnectionStringBuilder() => new NpgsqlConnectionStringBuilder();
        public object GetService(Type t) => t == typeof(DbProviderServices) ? ProviderServices.Instance : null;
    }

    public sealed class EF6Connection : DbConnection, ICloneable
    {
        internal readonly NpgsqlConnection Inner;
        public EF6Connection() : this(new NpgsqlConnection()) { }
        public EF6Connection(string connectionString) : this(new NpgsqlConnection(connectionString)) { }
        EF6Connection(NpgsqlConnection inner) { Inner = inner; Inner.StateChange += (s, e) => OnStateChange(e); }

        public override string ConnectionString { get => Inner.ConnectionString; set => Inner.ConnectionString = value; }
        public override int ConnectionTimeout => Inner.ConnectionTimeout;
        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string databaseName) => Inner.ChangeDatabase(databaseName);
        public override void Open() => Inner.Open();
        public override Task OpenAsync(CancellationToken ct) => Inner.OpenAsync(ct);
        public override void Close() => Inner.Close();
        protected override DbProviderFactory DbProviderFactory => ProviderFactory.Instance;
        protected override DbCommand CreateDbCommand() => new EF6Command { Connection = this };
        protected override DbTransaction BeginDbTransaction(IsolationLevel level) => new EF6Transaction(this, Inner.BeginTransaction(level));
        public object Clone() => new EF6Connection(Inner.ConnectionString);
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public sealed class EF6Transaction : DbTransaction
    {
        readonly EF6Connection connection;
        internal readonly NpgsqlTransaction Inner;
        internal EF6Transaction(EF6Connection c, NpgsqlTransaction t) { connection = c; Inner = t; }
        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;
        public override void Commit() => Inner.Commit();
        public override void Rollback() => Inner.Rollback();
        protected override void Dispose(bool disposing) { if (disposing) Inner.Dispose(); base.Dispose(disposing); }
    }

    public sealed class EF6Command : DbCommand, ICloneable
    {
        readonly NpgsqlCommand inner = new NpgsqlCommand();
        readonly ParameterList parameters = new ParameterList();
        public override string CommandText { get; set; }
        public override int CommandTimeout { get => inner.CommandTimeout; set => inner.CommandTimeout = value; }
        public override CommandType CommandType { get; set; } = CommandType.Text;
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }
        protected override DbParameterCollection DbParameterCollection => parameters;
        protected override DbParameter CreateDbParameter() => new NpgsqlParameter();
        public override void Cancel() => inner.Cancel();
        /// <summary>
        /// Prepare does nothing here, unlike NpgsqlCommand.Prepare, which prepares the statement on
        /// the server.
        /// </summary>
        public override void Prepare() { }

        /// <summary>Loads the Npgsql command with the connection, transaction, parameters and translated text.</summary>
        NpgsqlCommand Sync()
        {
            inner.Connection = (DbConnection as EF6Connection)?.Inner ?? (NpgsqlConnection)DbConnection;
            inner.Transaction = (DbTransaction as EF6Transaction)?.Inner ?? DbTransaction as NpgsqlTransaction;
            inner.Parameters.Clear();
            foreach (DbParameter p in parameters) inner.Parameters.Add(ToNpgsql(p));
            inner.CommandType = CommandType.Text;
            inner.CommandText = CommandType == CommandType.StoredProcedure
                ? "SELECT * FROM " + QuoteName(CommandText) + "(" + string.Join(", ",
                    parameters.Cast<DbParameter>().Where(p => p.Direction != ParameterDirection.ReturnValue)
                        .Select(p => "@" + p.ParameterName.TrimStart('@', ':'))) + ")"
                : Translate(CommandText);
            return inner;
        }

        static NpgsqlParameter ToNpgsql(DbParameter p)
        {
            if (p is NpgsqlParameter np) return np.Clone();
            // Other providers' parameters (SqlParameter): name without '@'; type from the value, and a null
            // goes untyped so that PostgreSQL infers it from where it stands (e.g. a function argument).
            var v = p.Value ?? DBNull.Value;
            return new NpgsqlParameter { ParameterName = p.ParameterName.TrimStart('@', ':'), Value = v, Direction = p.Direction };
        }

        static readonly Regex Call = new Regex(
            @"^\s*(?:EXEC(?:UTE)?\s+)?(?<name>(?:\[[^\]]+\]|""[^""]+""|[A-Za-z_][\w$]*)(?:\.(?:\[[^\]]+\]|""[^""]+""|[A-Za-z_][\w$]*))*)" +
            @"(?:\s+(?<arg>(?:@\w+\s*=\s*)?@\w+)(?:\s*,\s*(?<arg>(?:@\w+\s*=\s*)?@\w+))*)?\s*;?\s*$",
            RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);

        static readonly HashSet<string> Keywords = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "SELECT", "TABLE", "VALUES", "BEGIN", "COMMIT", "ROLLBACK", "ABORT", "END", "VACUUM", "ANALYZE", "CHECKPOINT", "DISCARD",
            "RESET", "SHOW", "SET", "DECLARE", "PRINT", "FETCH", "MOVE", "CLOSE", "DEALLOCATE", "PREPARE", "EXECUTE", "EXEC", "NOTIFY",
            "LISTEN", "UNLISTEN", "LOCK", "TRUNCATE", "REINDEX", "CLUSTER", "LOAD", "CALL", "DO"
        };

        /// <summary>SQL Server procedure call "[EXEC] Name @a, @b = @c" → "SELECT * FROM "Name"(@a, "b" => @c)".</summary>
        internal static string Translate(string sql)
        {
            var m = sql == null ? null : Call.Match(sql);
            // A bare word such as VACUUM or COMMIT also matches Call, so these keywords are left
            // as they are. NpgsqlCommand itself sends text as written, with no procedure-call
            // rewrite.
            if (m == null || !m.Success || Keywords.Contains(m.Groups["name"].Value)) return sql;
            var args = m.Groups["arg"].Captures.Cast<Capture>().Select(c =>
            {
                var parts = c.Value.Split('=');
                return parts.Length == 1 ? parts[0].Trim() : SqlGen.Q(parts[0].Trim().TrimStart('@')) + " => " + parts[1].Trim();
            });
            return "SELECT * FROM " + QuoteName(m.Groups["name"].Value) + "(" + string.Join(", ", args) + ")";
        }

        static string QuoteName(string name) =>
            string.Join(".", Regex.Matches(name, @"\[[^\]]+\]|""[^""]+""|[^.\s]+").Cast<Match>()
                .Select(x => SqlGen.Q(x.Value.Trim('[', ']', '"'))));

        public override int ExecuteNonQuery() => Sync().ExecuteNonQuery();
        public override object ExecuteScalar() => Sync().ExecuteScalar();
        /// <summary>
        /// PostgreSQL has no multiple active result sets (SQL Server's MARS) and the code lazy-loads
        /// while a result is open, so each result is read whole and the connection is free again.
        /// </summary>
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
        {
            // Dropping SequentialAccess lets every column be read in any order from the buffer.
            // Npgsql honours that flag and streams the rows instead.
            using (var reader = Sync().ExecuteReader(behavior & ~CommandBehavior.SequentialAccess)) return new BufferedReader(reader);
        }
        public override Task<int> ExecuteNonQueryAsync(CancellationToken ct) => Sync().ExecuteNonQueryAsync(ct);
        public override Task<object> ExecuteScalarAsync(CancellationToken ct) => Sync().ExecuteScalarAsync(ct);
        /// <summary>
        /// The async read runs synchronously and returns a completed task, unlike
        /// NpgsqlCommand.ExecuteReaderAsync, which reads asynchronously.
        /// </summary>
        protected override Task<DbDataReader> ExecuteDbDataReaderAsync(CommandBehavior behavior, CancellationToken ct)
            => Task.FromResult(ExecuteDbDataReader(behavior));

        public object Clone()
        {
            var c = new EF6Command { CommandText = CommandText, CommandType = CommandType, Connection = Connection, Transaction = Transaction };
            if (inner.CommandTimeout != c.inner.CommandTimeout) c.CommandTimeout = CommandTimeout;
            foreach (DbParameter p in parameters) c.parameters.Add(p is NpgsqlParameter np ? np.Clone() : p);
            return c;
        }

        protected override void Dispose(bool disposing) { if (disposing) inner.Dispose(); base.Dispose(disposing); }
    }

    /// <summary>A parameter collection that holds any DbParameter; converted to Npgsql ones at execution.</summary>
    sealed class ParameterList : DbParameterCollection
    {
        readonly List<DbParameter> items = new List<DbParameter>();
        static string Bare(string n) => n?.TrimStart('@', ':');
        public override int Count => items.Count;
        public override object SyncRoot => items;
        public override int Add(object value) { items.Add((DbParameter)value); return items.Count - 1; }
        public override void AddRange(Array values) { foreach (var v in values) Add(v); }
        public override void Clear() => items.Clear();
        public override bool Contains(object value) => items.Contains((DbParameter)value);
        public override bool Contains(string value) => IndexOf(value) >= 0;
        public override void CopyTo(Array array, int index) => ((ICollection)items).CopyTo(array, index);
        public override IEnumerator GetEnumerator() => items.GetEnumerator();
        public override int IndexOf(object value) => items.IndexOf((DbParameter)value);
        public override int IndexOf(string name) => items.FindIndex(p => string.Equals(Bare(p.ParameterName), Bare(name), StringComparison.OrdinalIgnoreCase));
        public override void Insert(int index, object value) => items.Insert(index, (DbParameter)value);
        public override void Remove(object value) => items.Remove((DbParameter)value);
        public override void RemoveAt(int index) => items.RemoveAt(index);
        public override void RemoveAt(string name) => items.RemoveAt(IndexOf(name));
        protected override DbParameter GetParameter(int index) => items[index];
        protected override DbParameter GetParameter(string name) => items[IndexOf(name)];
        protected override void SetParameter(int index, DbParameter value) => items[index] = value;
        protected override void SetParameter(string name, DbParameter value) => items[IndexOf(name)] = value;
    }
}

namespace Npgsql.EF6
{
    /// <summary>The rows of every result of a reader, held in memory.</summary>
    sealed class BufferedReader : DbDataReader
    {
        sealed class Result { public string[] Names; public Type[] Types; public string[] TypeNames; public List<object[]> Rows = new List<object[]>(); }
        readonly List<Result> results = new List<Result>();
        readonly int recordsAffected;
        int result, row = -1;
        bool closed;

        public BufferedReader(DbDataReader reader)
        {
            do
            {
                var r = new Result { Names = new string[reader.FieldCount], Types = new Type[reader.FieldCount], TypeNames = new string[reader.FieldCount] };
                for (var i = 0; i < reader.FieldCount; i++) { r.Names[i] = reader.GetName(i); r.Types[i] = reader.GetFieldType(i); r.TypeNames[i] = reader.GetDataTypeName(i); }
                while (reader.Read()) { var values = new object[reader.FieldCount]; reader.GetValues(values); r.Rows.Add(values); }
                results.Add(r);
            } while (reader.NextResult());
            recordsAffected = reader.RecordsAffected;
        }

        Result Current => results[result];
        public override object GetValue(int i) => Current.Rows[row][i];
        public override int FieldCount => Current.Names.Length;
        public override bool HasRows => Current.Rows.Count > 0;
        public override bool IsClosed => closed;
        public override int RecordsAffected => recordsAffected;
        public override int Depth => 0;
        public override object this[int i] => GetValue(i);
        public override object this[string name] => GetValue(GetOrdinal(name));
        public override bool Read() => row < Current.Rows.Count && ++row < Current.Rows.Count;
        public override bool NextResult()
        {
            if (result + 1 >= results.Count) { row = Current.Rows.Count; return false; }
            result++;
            row = -1;
            return true;
        }
        /// <summary>
        /// Close only sets a flag, because the database reader was already closed after buffering.
        /// NpgsqlDataReader.Close instead ends the read and frees the connection.
        /// </summary>
        public override void Close() => closed = true;
        public override string GetName(int i) => Current.Names[i];
        public override int GetOrdinal(string name)
        {
            var i = Array.IndexOf(Current.Names, name);
            return i >= 0 ? i : Array.FindIndex(Current.Names, x => string.Equals(x, name, StringComparison.OrdinalIgnoreCase));
        }
        public override Type GetFieldType(int i) => Current.Types[i];
        public override string GetDataTypeName(int i) => Current.TypeNames[i];
        public override bool IsDBNull(int i) => GetValue(i) is DBNull;
        public override int GetValues(object[] values) { var n = Math.Min(values.Length, FieldCount); Array.Copy(Current.Rows[row], values, n); return n; }
        public override bool GetBoolean(int i) => (bool)GetValue(i);
        public override byte GetByte(int i) => Convert.ToByte(GetValue(i));
        public override char GetChar(int i) => Convert.ToChar(GetValue(i));
        public override DateTime GetDateTime(int i) => (DateTime)GetValue(i);
        public override decimal GetDecimal(int i) => Convert.ToDecimal(GetValue(i));
        public override double GetDouble(int i) => Convert.ToDouble(GetValue(i));
        public override float GetFloat(int i) => Convert.ToSingle(GetValue(i));
        public override Guid GetGuid(int i) => (Guid)GetValue(i);
        public override short GetInt16(int i) => Convert.ToInt16(GetValue(i));
        public override int GetInt32(int i) => Convert.ToInt32(GetValue(i));
        public override long GetInt64(int i) => Convert.ToInt64(GetValue(i));
        public override string GetString(int i) => (string)GetValue(i);
        public override long GetBytes(int i, long offset, byte[] buffer, int bufferOffset, int length) => Copy((byte[])GetValue(i), offset, buffer, bufferOffset, length);
        public override long GetChars(int i, long offset, char[] buffer, int bufferOffset, int length) => Copy(GetString(i).ToCharArray(), offset, buffer, bufferOffset, length);
        public override IEnumerator GetEnumerator() => new DbEnumerator(this);

        static long Copy<T>(T[] source, long offset, T[] buffer, int bufferOffset, int length)
        {
            if (buffer == null) return source.Length;
            var n = (int)Math.Max(0, Math.Min(length, source.Length - offset));
            Array.Copy(source, offset, buffer, bufferOffset, n);
            return n;
        }
    }
}
