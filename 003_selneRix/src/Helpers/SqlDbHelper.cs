/*
 * Wraps ADO.NET calls that inspect and change a SQL Server instance: checking whether a database,
 * object or column exists, locating data-file folders, creating a database, running GO-separated
 * scripts, renaming tables and reading column schemas. Read-only lookups open their own
 * short-lived SqlConnection from the SqlConnectionTransaction's ConnectionString. CreateDatabase,
 * ExecutaScript and TableRename instead call Open() on it and run their commands through its
 * Connection. CreateDatabase relies on GetDatabasePath for a folder when none is given, and
 * ExistInDatabase relies on GetObjectTypeID for the sys.objects type code.
 */
using symeNex.Models;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Text.RegularExpressions;
using symeNex.Helpers;

namespace selneRix.Helpers
{
    public static class SqlDbHelper
    {

        #region ::DATABASE::

        /// <summary>
        /// A null name is taken from the connection string's Initial Catalog, and a blank
        /// connection string or name returns false without connecting. The name is matched with
        /// LIKE against master.dbo.sysdatabases, and the count goes through GlobalHelper.toBool.
        /// </summary>
        public static bool DatabaseExist(string connectionString_, string databasebName_ = null)
        {
            if (databasebName_ == null)
            {
                databasebName_ = GetDatabaseNameFromConnectionString(connectionString_);
            }
            if (!string.IsNullOrWhiteSpace(connectionString_) && !string.IsNullOrWhiteSpace(databasebName_))
            {
                using (SqlConnection _connection = new SqlConnection(connectionString_))
                {
                    _connection.Open();
                    using (SqlCommand _command = new SqlCommand("SELECT COUNT(*) FROM master.dbo.sysdatabases WHERE NAME LIKE @dbname", _connection))
                    {
                        _command.Parameters.AddWithValue("@dbname", databasebName_);
                        var res = _command.ExecuteScalar();
                        return GlobalHelper.toBool(res);
                    }
                }
            }
            return false;
        }

        #endregion

        #region ::VERIFICAR OBJECTOS::

        /// <summary>
        /// Each member name starts with a sys.objects type code followed by an underscore; only the
        /// name is read, through GetObjectTypeID, so renaming a member changes the code sent to SQL
        /// Server while reordering does not.
        /// </summary>
        public enum SqlObjectType
        {
            AF_AggregateFunction = 0
          , C_CheckConstraint
          , D_DEFAULT_ConstraintOrStandalone
          , F_FOREIGNKEY_Constraint
          , FN_SQL_ScalarFunction
          , FS_AssemblyCLR_ScalarFunction
          , FT_AssemblyCLR_TableValuedFunction
          , IF_SQL_InLine_TableValuedFunction
          , IT_InternalTable
          , P_SQL_StoredPrecedure
          , PC_AssemblyCLR_StoredProcedure
          , PG_PlanGuide
          , PK_PRIMARYKEY_Constraint
          , R_Rule_OldStyle_Standalone
          , RF_ReplicationFilterProcedure
          , S_SystemBaseTable
          , SN_Synonym
          , SO_SequenceObject
          , SQ_ServiceQueue
          , TA_AssemblyCLR_DMLTrigger
          , TF_SQL_TableValued_Function
          , TR_SQL_DMLTrigger
          , TT_TableType
          , U_TableUserDefined
          , UQ_UNIQUE_Constraint
          , V_View
          , X_ExtendedStoredProcedure
        }

        public static bool ExistInDatabase(string connectionString_, string objecName_, SqlObjectType objType_)
        {
            using (SqlConnection _connection = new SqlConnection(connectionString_))
            {
                _connection.Open();
                // The type code is concatenated as text via GlobalHelper.plicas while the object
                // name is a parameter; a null name becomes an empty string, for which OBJECT_ID
                // yields NULL and nothing matches.
                using (SqlCommand _command = new SqlCommand("SELECT COUNT(*) FROM sys.objects WHERE object_id=OBJECT_ID(@objname) AND type=" + GlobalHelper.plicas(GetObjectTypeID(objType_)), _connection))
                {
                    _command.Parameters.AddWithValue("@objname", objecName_ ?? "");
                    return GlobalHelper.toInt(_command.ExecuteScalar()) > 0;
                }
            }
        }

        #endregion

        #region ::CRIAR BD::

        /// <summary>
        /// Reads the first row of master.dbo.sysaltfiles for the database, where the inner join
        /// keeps only files that belong to a filegroup, and returns its folder. A blank name falls
        /// back to the Initial Catalog, and no rows gives null.
        /// </summary>
        public static string GetDatabasePath(SqlConnectionTransaction _connection, string _dbname = null)
        {
            if (string.IsNullOrWhiteSpace(_dbname))
            {
                _dbname = GetDatabaseNameFromConnectionString(_connection.ConnectionString);
            }
            using (SqlConnection _conn = new SqlConnection(_connection.ConnectionString))
            {
                string _query = "SELECT RTRIM([filename]) FROM master.dbo.sysaltfiles AS Files INNER JOIN master.dbo.sysfilegroups AS Groups ON (Files.groupID = Groups.groupID) WHERE [dbid]=(SELECT [dbid] FROM master.dbo.sysdatabases WHERE [name]=@dbname)";

                _conn.Open();
                using (var _cmd = new SqlCommand(_query, _conn))
                {
                    _cmd.Parameters.AddWithValue("@dbname", _dbname ?? "");
                    using (SqlDataReader _odr = _cmd.ExecuteReader())
                    {
                        if (_odr.HasRows)
                        {
                            _odr.Read();
                            return Path.GetDirectoryName(Convert.ToString(_odr[0]));
                        }
                    }
                }
            }
            return null;
        }

        public static bool CreateDatabase(SqlConnectionTransaction _connection, string _dbname, string _dbpath = null)
        {
            // CASO A LOCALIZAÇÃO DA BASE DE DADOS NÃO ESTEJA PRESENTE, DETERMINA O CAMINHO ATRAVÉS DA BASE MASTER
            if (string.IsNullOrWhiteSpace(_dbpath))
            {
                // Without a path the new files go beside master's data file; if that lookup
                // returns null, Path.Combine throws ArgumentNullException.
                _dbpath = GetDatabasePath(_connection,"master");
            }
            string _dbfullname = Path.Combine(_dbpath, _dbname);
            // Quotes are doubled for the N'...' literals and ] is doubled inside the bracketed
            // identifier; for Loja under D:\Dados the files are D:\Dados\Loja.mdf and .ldf with
            // logical names Loja_Dat and Loja_Log.
            string _dbnameliteral = _dbname.Replace("'", "''");
            string _dbfullnameliteral = _dbfullname.Replace("'", "''");
            string CreateCommand = "CREATE DATABASE [" + _dbname.Replace("]", "]]") + "] ON PRIMARY ( NAME=N'" + _dbnameliteral + "_Dat', FILENAME='"+_dbfullnameliteral+".mdf' ) LOG ON ( NAME=N'"+ _dbnameliteral + "_Log', FILENAME ='"+ _dbfullnameliteral+".ldf')";
            
            // File.Exists checks the filesystem of the machine running this code, before anything
            // reaches the server; an existing .mdf aborts with an exception.
            if (File.Exists(_dbfullname + ".mdf"))
            {
                throw new Exception("Existe um ficheiro referente á Base de Dados na presente localização. (" + _dbfullname + ".mdf)\r\rPretende anexar este ficheiro à Base de Dados?");
            }

            _connection.Open();
            using (SqlCommand _cmd = new SqlCommand(CreateCommand,_connection.Connection))
            {
                _cmd.ExecuteNonQuery();
            }
            return true;
        }

        /// <summary>
        /// Runs galneNia_getEmpPerm and reads only the first row: _getisntuser selects IsNtUser,
        /// otherwise UserPermissao, and a value above zero gives true; no rows leaves false.
        /// </summary>
        public static bool GetDatabasePermissoes(SqlConnectionTransaction _connection, string _dbname, string _username, bool _getisntuser = false)
        {
            bool _ret = false;
            using (SqlConnection _conn = new SqlConnection(_connection.ConnectionString))
            {
                _conn.Open();
                using (var _cmd = new SqlCommand("exec galneNia_getEmpPerm @dbname, @username", _conn))
                {
                    _cmd.Parameters.AddWithValue("@dbname", _dbname ?? "");
                    _cmd.Parameters.AddWithValue("@username", _username ?? "");
                    using (SqlDataReader _odr = _cmd.ExecuteReader())
                    {

                        if (_odr.HasRows)
                        {
                            _odr.Read();

                            // PEDIDO DE INFORMAÇÃO SE O NT_USER JÁ EXISTE
                            if (_getisntuser)
                            {
                                _ret = System.Convert.ToInt32(_odr["IsNtUser"]) > 0;
                            }
                            else
                            // SENÃO É PEDIDO DAS PERMISSÕES
                            {
                                _ret = System.Convert.ToInt32(_odr["UserPermissao"]) > 0;
                            }
                        }
                    }
                }
            }
            return _ret;
        }

        /// <summary>
        /// Passes the position of the first underscore to GlobalHelper.left; for
        /// FN_SQL_ScalarFunction that position is 2, matching the prefix FN.
        /// </summary>
        public static string GetObjectTypeID(SqlObjectType objType)
        {
            string _str = objType.ToString();
            return GlobalHelper.left(_str, _str.IndexOf('_'), 0);
        }

        #endregion

        #region ::SCRIPTS::

        public static void ExecutaScript(SqlConnectionTransaction connection_, string script_)
        {
            if (String.IsNullOrEmpty(script_))
            {
                return;
            };
            // GO is a client-side batch separator the server rejects, so the script is split on
            // lines holding only GO in any case. Blank segments are skipped, the rest run in
            // order, and the first failing batch throws and stops the others.
            string[] lines = Regex.Split(script_, @"^\s*GO\s*$", RegexOptions.IgnoreCase | RegexOptions.Multiline);
            connection_.Open();
            foreach (string line in lines)
            {
                if (line.Trim() != "")
                {
                    using (var cmd = new SqlCommand(line, connection_.Connection))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        public static void ExecutaScriptFromFile(SqlConnectionTransaction _connection, string _filename)
        {
            // File.ReadAllText throws if the file is missing.
            string _batch = File.ReadAllText(_filename);
            ExecutaScript(_connection, _batch);
        }

        #endregion

        #region ::TABELAS::

        public static DataTable GetTableStructure(SqlConnectionTransaction _connection, string _tablename, string _dtname = "")
        {
            if (string.IsNullOrEmpty(_dtname)) { _dtname = _tablename; }
            DataTable _dt;
            using (SqlConnection _conn = new SqlConnection(_connection.ConnectionString))
            {
                _conn.Open();
                // Restrictions are catalog, owner, table and column, so only the dbo table is
                // read; an unknown table gives an empty DataTable rather than an error.
                _dt = _conn.GetSchema("Columns", new String[] { null, "dbo", _tablename, null });
                _dt.TableName = _dtname;
            }
            return _dt;
        }
        
        /// <summary>
        /// Renomeia uma tabela
        /// </summary>
        /// <param name="_connection">Ligação à base de dados</param>
        /// <param name="_oldTableName">Nome da Tabela Original</param>
        /// <param name="_newTableName">Nome para o qual será renomeada a tabela; se for vazio será atribuído o nome original + _o + (número de tabelas já renomeadas + 1)</param>
        public static void TableRename(SqlConnectionTransaction _connection, string _oldTableName, string _newTableName)
        {
            if (string.IsNullOrWhiteSpace(_newTableName))
            {
                // With no new name, tables already named like the old name plus _o are counted;
                // [_] makes the underscore literal in LIKE. For Clientes with Clientes_o1 present
                // the count is 1, giving Clientes_o2.
                string _sqlcmd = "SELECT @oldname + '_o' + CAST(ISNULL(COUNT(*), 0) + 1 as nvarchar) FROM [information_schema].[tables] WHERE [table_name] LIKE @oldname + '[_]o%'";
                _connection.Open();
                using (var _cmd = new SqlCommand(_sqlcmd, _connection.Connection))
                {
                    _cmd.Parameters.AddWithValue("@oldname", _oldTableName ?? "").SqlDbType = SqlDbType.NVarChar;
                    _newTableName = _cmd.ExecuteScalar().ToString();
                }
            }
            _connection.Open();
            using (SqlCommand _cmd = new SqlCommand("sys.sp_rename", _connection.Connection))
            {
                _cmd.CommandType = CommandType.StoredProcedure;
                _cmd.Parameters.AddWithValue("@objname", _oldTableName).SqlDbType = SqlDbType.NVarChar;
                _cmd.Parameters.AddWithValue("@newname", _newTableName).SqlDbType = SqlDbType.NVarChar;
                _cmd.ExecuteNonQuery();
            }
        }
        
        public static bool TableFieldExist(SqlConnectionTransaction _connection, string _tablename, string _fieldname)
        {
            using (SqlConnection _cnx = new SqlConnection(_connection.ConnectionString))
            {
                _cnx.Open();
                using (SqlCommand _cmd = new SqlCommand())
                {
                    _cmd.Connection = _cnx;
                    // No schema filter is applied, so a same-named table in any schema counts;
                    // null names become empty strings and match nothing.
                    _cmd.CommandText = "SELECT COUNT(*) AS Exist FROM INFORMATION_SCHEMA.COLUMNS WHERE [TABLE_NAME]=@tablename AND [COLUMN_NAME]=@fieldname";
                    _cmd.Parameters.AddWithValue("@tablename", _tablename ?? "");
                    _cmd.Parameters.AddWithValue("@fieldname", _fieldname ?? "");
                    return GlobalHelper.toInt(_cmd.ExecuteScalar()) > 0;
                }
            }
        }
        #endregion

        #region utils::

        public static string GetDatabaseNameFromConnectionString(string _connectionString)
        {
            if (!string.IsNullOrWhiteSpace(_connectionString))
            {
                SqlConnectionStringBuilder _scsb = new SqlConnectionStringBuilder(_connectionString);
                // InitialCatalog is an empty string when the key is absent, and the builder throws
                // on a malformed connection string.
                return _scsb.InitialCatalog;
            }
            return null;
        }

        public static int GetActiveConnections(SqlConnectionTransaction _connection)
        {
            using (SqlConnection _cnx = new SqlConnection(_connection.ConnectionString))
            {
                _cnx.Open();
                // Counts sysprocesses rows for databases whose name does not contain master and
                // whose program name does not contain Management.
                using (SqlCommand _cmd = new SqlCommand("SELECT COUNT(*) FROM master.dbo.sysprocesses sp JOIN master.dbo.sysdatabases sd ON sp.dbid = sd.dbid WHERE sd.name NOT LIKE '%master%' AND [program_name] NOT LIKE '%Management%'",_cnx))
                {
                    return GlobalHelper.toInt(_cmd.ExecuteScalar());
                }
            }
        }
        #endregion

        #region ::TABELA::
        public static string GetTableNameFromScript(string _tableScript)
        {
            string _r = GetTableNameFullFromScript(_tableScript);
            // Keeps the text after the last dot and then drops brackets, so [dbo].[Clientes]
            // becomes [Clientes] and then Clientes; a dot at position 0 is not treated as a
            // separator.
            if (_r.IndexOf(".") > 0)
            {
                _r = _r.Substring(_r.LastIndexOf(".") + 1);
            }
            _r = _r.Replace("[", "").Replace("]", "");
            return _r;
        }

        public static string GetTableNameFullFromScript(string _tableScript)
        {
            // The last space-separated word before the first ( is the name, so CREATE TABLE
            // [dbo].[Clientes] (Id int) gives [dbo].[Clientes]; a script without ( makes Substring
            // throw ArgumentOutOfRangeException.
            string _r = _tableScript.Substring(0, _tableScript.IndexOf("(")).Trim();
            return _r.Substring(_r.LastIndexOf(" ") + 1);
        }
        #endregion
    }
}
