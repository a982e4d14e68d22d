/*
 * Bundles a SqlConnection with an optional SqlTransaction so the pair can be passed around and
 * disposed together. Constructors either create a new connection from a string, which can be
 * opened with a transaction started at once, or wrap a connection and transaction built elsewhere.
 * Setting ConnectionString also derives ConnectionUser from the connection's Application Name.
 * Dispose closes the connection and disposes both the transaction and the connection, including
 * ones the caller passed in.
 */
using System;
using System.Data;
using System.Data.SqlClient;

namespace symeNex.Models
{
    public class SqlConnectionTransaction : IDisposable
    {
        private bool _disposed;
        private String _ConnectionString;
        public String ConnectionString
        {
            get { return _ConnectionString; }
            set
            {
                // A null or whitespace value is stored but leaves ConnectionUser as it was.
                _ConnectionString = value;
                // Read APPNAME=quadaLin | Terminal
                if (!string.IsNullOrWhiteSpace(_ConnectionString))
                {
                    var cs = new SqlConnectionStringBuilder(_ConnectionString);
                    {
                        // Application Name is split on '|', and the trimmed second piece becomes
                        // ConnectionUser: "App | T1" gives "T1", and a name without '|' gives "".
                        // An invalid connection string makes SqlConnectionStringBuilder throw.
                        String[] appnameparts = cs.ApplicationName.Split('|');
                        this.ConnectionUser = (appnameparts.Length > 1 ? appnameparts[1].Trim() : "");
                    };
                }
            }
        }
        public SqlConnection Connection { get; set; }
        public SqlTransaction Transaction { get; set; }

        public String ConnectionUser { get; set; }
        public SqlConnectionTransaction() : base()
        {

        }
        /// <summary>
        /// A call with only a connection string binds to this overload rather than to those with an
        /// optional second parameter, so the connection stays closed and no transaction starts.
        /// </summary>
        public SqlConnectionTransaction(String connectionString) : base()
        {
            this.ConnectionString = connectionString;
            this.Connection = new SqlConnection(connectionString);
            this.Transaction = null;
        }
        /// <summary>
        /// With beginTransaction true the connection is opened and a transaction begun at once.
        /// Otherwise Transaction stays null and the connection stays closed.
        /// </summary>
        public SqlConnectionTransaction(String connectionString, Boolean beginTransaction = false) : base()
        {
            this.ConnectionString = connectionString;
            this.Connection = new SqlConnection(connectionString);
            if (beginTransaction)
            {
                this.Connection.Open();
                this.Transaction = this.Connection.BeginTransaction();
            }
        }
        /// <summary>
        /// A non-null transactionName opens the connection and begins a transaction under that
        /// name.
        /// </summary>
        public SqlConnectionTransaction(String connectionString, String transactionName = null) : base()
        {
            this.ConnectionString = connectionString;
            this.Connection = new SqlConnection(connectionString);
            if (transactionName != null)
            {
                this.Connection.Open();
                this.Transaction = this.Connection.BeginTransaction(transactionName);
            }
        }
        /// <summary>
        /// Wraps an existing connection without opening it; Dispose will still close and dispose
        /// it.
        /// </summary>
        public SqlConnectionTransaction(SqlConnection connection) : base()
        {
            this.ConnectionString = connection.ConnectionString;
            this.Connection = connection;
            this.Transaction = null;
        }
        public SqlConnectionTransaction(SqlConnection connection, SqlTransaction transaction) : base()
        {
            this.ConnectionString = connection.ConnectionString;
            this.Connection = connection;
            this.Transaction = transaction;
        }
        /// <summary>
        /// Copies only the connection string, so the new object gets its own separate connection
        /// and does not share the other object's connection or transaction.
        /// </summary>
        public SqlConnectionTransaction(SqlConnectionTransaction connectionTransaction, Boolean beginTransaction = false) : base()
        {
            this.ConnectionString = connectionTransaction.ConnectionString;
            this.Connection = new SqlConnection(connectionTransaction.ConnectionString);
            if (beginTransaction)
            {
                this.Connection.Open();
                this.Transaction = this.Connection.BeginTransaction();
            }
        }
        /// <summary>
        /// Open and Close check State first, so calling either again in the same state does
        /// nothing. Both throw after Dispose, because Dispose sets Connection to null.
        /// </summary>
        public void Open()
        {
            if (this.Connection.State != ConnectionState.Open)
            {
                this.Connection.Open();
            }
        }
        public void Close()
        {
            if (this.Connection.State != ConnectionState.Closed)
            {
                this.Connection.Close();
            }

        }
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }
        /// <summary>
        /// The _disposed flag lets this run only once. The connection is closed before the
        /// transaction is disposed, and all three references are cleared afterwards. On the
        /// finalizer path (disposing_ false), managed objects are left alone and only the flag is
        /// set.
        /// </summary>
        public virtual void Dispose(bool disposing_)
        {
            if (!this._disposed)
            {
                if (disposing_)
                {
                    this.Connection?.Close();
                    if (this.Transaction != null)
                    {
                        this.Transaction.Dispose();
                    }
                    if (this.Connection != null)
                    {
                        this.Connection.Dispose();
                    }
                    this.Transaction = null;
                    this.Connection = null;
                    this.ConnectionString = null;
                }
                this._disposed = true;
            }
        }
        /// <summary>
        /// Not run after an explicit Dispose, because Dispose calls GC.SuppressFinalize.
        /// </summary>
        ~SqlConnectionTransaction() // finalizer
        {
            Dispose(false);
        }
    }
}
