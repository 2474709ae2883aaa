// Stand-in for SQL Server (System.Data.SqlClient), which these machines lack: a DbProviderFactory whose
// connection, command and transaction hand on to SQLite through Mono.Data.Sqlite. LINQ to SQL writes T-SQL;
// the command rewrites the two forms SQLite lacks: SELECT TOP (n) and the SCOPE_IDENTITY() select after an INSERT.
using System.Data;
using System.Data.Common;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServerStandIn
{
    public class Factory : DbProviderFactory
    {
        public static readonly Factory Instance = new Factory();
        /// <summary>
        /// Only connections are created here. The other Create methods keep the DbProviderFactory
        /// defaults and give null, unlike SqlClientFactory, which returns SQL Server commands,
        /// parameters and builders.
        /// </summary>
        public override DbConnection CreateConnection() => new Connection();
    }

    class Connection : DbConnection
    {
        internal readonly SqliteConnection Inner = new SqliteConnection();
        public override string ConnectionString { get => Inner.ConnectionString; set => Inner.ConnectionString = value; }
        public override string Database => Inner.Database;
        public override string DataSource => Inner.DataSource;
        public override string ServerVersion => Inner.ServerVersion;
        public override ConnectionState State => Inner.State;
        public override void ChangeDatabase(string name) => Inner.ChangeDatabase(name);
        public override void Open() => Inner.Open();
        public override void Close() => Inner.Close();
        protected override DbTransaction BeginDbTransaction(IsolationLevel level) => new Transaction(this, Inner.BeginTransaction(level));
        protected override DbCommand CreateDbCommand() => new Command { Connection = this };
    }

    class Transaction : DbTransaction
    {
        readonly Connection connection;
        internal readonly SqliteTransaction Inner;
        public Transaction(Connection connection, SqliteTransaction inner) { this.connection = connection; Inner = inner; }
        protected override DbConnection DbConnection => connection;
        public override IsolationLevel IsolationLevel => Inner.IsolationLevel;
        public override void Commit() => Inner.Commit();
        public override void Rollback() => Inner.Rollback();
    }

    class Command : DbCommand
    {
        readonly SqliteCommand inner = new SqliteCommand();
        public override string CommandText { get; set; }
        /// <summary>
        /// The timeout is stored but never given to SQLite, while SqlCommand enforces it.
        /// </summary>
        public override int CommandTimeout { get; set; }
        public override CommandType CommandType { get; set; }
        public override bool DesignTimeVisible { get; set; }
        public override UpdateRowSource UpdatedRowSource { get; set; }
        protected override DbConnection DbConnection { get; set; }
        protected override DbTransaction DbTransaction { get; set; }
        protected override DbParameterCollection DbParameterCollection => inner.Parameters;
        public override void Cancel() => inner.Cancel();
        /// <summary>
        /// Prepare does nothing here, whereas SqlCommand.Prepare builds a prepared statement on the
        /// server.
        /// </summary>
        public override void Prepare() { }
        protected override DbParameter CreateDbParameter() => inner.CreateParameter();
        public override int ExecuteNonQuery() => Ready().ExecuteNonQuery();
        public override object ExecuteScalar() => Ready().ExecuteScalar();
        protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior) => Ready().ExecuteReader(behavior);

        SqliteCommand Ready()
        {
            inner.Connection = ((Connection)DbConnection).Inner;
            inner.Transaction = (DbTransaction as Transaction)?.Inner;
            var sql = Regex.Replace(CommandText, @"^SELECT TOP \((\d+)\) (.*)$", "SELECT $2 LIMIT $1", RegexOptions.Singleline);
            inner.CommandText = Regex.Replace(sql, @"\s*SELECT CONVERT\(Int,SCOPE_IDENTITY\(\)\)", "; SELECT last_insert_rowid()");
            return inner;
        }
    }
}
