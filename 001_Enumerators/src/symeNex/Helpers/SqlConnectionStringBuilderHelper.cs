/*
 * Extension helpers for SqlConnectionStringBuilder that store an application name and a user name
 * together in ApplicationName as "name|user" and read them back by splitting on '|'. They also
 * switch the target database, check whether the server is local, and test a connection string by
 * opening a real connection. SetApplicationUserName reads the name part through appName, so the
 * name is kept when only the user changes.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Reflection;
using System.Management;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Data;

namespace symeNex.Helpers
{
    public static class SqlConnectionStringBuilderHelper
    {
        public static string appName(this SqlConnectionStringBuilder sqlConnectionStringBuilder_)
        {
            // The text before the first '|' is the name: "App|joe" gives "App", and a value with
            // no '|' is returned whole.
            string[] appName_ = sqlConnectionStringBuilder_.ApplicationName.Split('|');

            if (appName_.Length == 0)
                return Assembly.GetEntryAssembly().GetName().Name;
            else
                return appName_[0];
        }
        public static string appUserName(this SqlConnectionStringBuilder sqlConnectionStringBuilder_)
        {
            // The second segment is the user: "App|joe|x" gives "joe", and "App" gives "".
            string[] appName_ = sqlConnectionStringBuilder_.ApplicationName.Split('|');

            if (appName_.Length <= 1)
                return "";
            else
                return appName_[1];
        }
        public static string GetConnectionStringToDatabase(this SqlConnectionStringBuilder sqlConnectionStringBuilder_ , string databaseName_)
        {
            // This changes the caller's builder, so InitialCatalog keeps the new database after
            // the call returns.
            sqlConnectionStringBuilder_.InitialCatalog = databaseName_;
            return sqlConnectionStringBuilder_.ConnectionString;
        }
        /// <summary>
        /// Prefix matches only: ".\SQLEXPRESS" and "(local)" count as local, and the machine name
        /// check is case-sensitive.
        /// </summary>
        public static bool IsLocal(this SqlConnectionStringBuilder sqlConnectionStringBuilder_)
        {
            // Junta em uma única verificação todos os resultados possíveis.
            return sqlConnectionStringBuilder_.DataSource.StartsWith(@".") ||
                   sqlConnectionStringBuilder_.DataSource.StartsWith(@"(local)") ||
                   sqlConnectionStringBuilder_.DataSource.StartsWith(System.Environment.MachineName.ToString());
        }
        public static bool IntegratedSecurity(this SqlConnectionStringBuilder sqlConnectionStringBuilder_)
        {
            return sqlConnectionStringBuilder_.IntegratedSecurity;
        }
        public static bool IsConnectionStringValid(this SqlConnectionStringBuilder sqlConnectionStringBuilder_)
        {
            return IsConnectionStringValid(sqlConnectionStringBuilder_.ConnectionString);
        }
        public static bool IsConnectionStringValid(string connectionString_)
        {
            try
            {
                // Disposing the connection closes it, so the test leaves no connection open.
                using (SqlConnection sqlConn = new SqlConnection(connectionString_))
                {
                    sqlConn.Open();
                    return sqlConn.State == ConnectionState.Open;
                }
            }
            catch
            {
                // Any failure, whether a malformed string or an unreachable server, gives false.
                return false;
            }
        }

        public static void SetApplicationName(this SqlConnectionStringBuilder sqlConnectionStringBuilder_, string aplicationName_)
        {
            sqlConnectionStringBuilder_.ApplicationName = aplicationName_;
        }
        public static void SetApplicationName(this SqlConnectionStringBuilder sqlConnectionStringBuilder_, string aplicationName_, string aplicationUserName_) 
        {
            sqlConnectionStringBuilder_.ApplicationName = string.Join("|", aplicationName_, aplicationUserName_);
        }
        public static void SetApplicationUserName(this SqlConnectionStringBuilder sqlConnectionStringBuilder_, string aplicationUserName_) 
        {
            // Only the name part is kept: "App|old|x" with "new" becomes "App|new".
            sqlConnectionStringBuilder_.ApplicationName = string.Join("|", appName(sqlConnectionStringBuilder_), aplicationUserName_);
        }
        public static string SetApplicationUserName(string ConnectionString_, string aplicationUserName_)
        {
            // The change is made on a fresh builder, and the new string is returned while the
            // input string stays as it was.
            SqlConnectionStringBuilder sqlConnectionStringBuilder_ = new SqlConnectionStringBuilder(ConnectionString_);
            SetApplicationUserName(sqlConnectionStringBuilder_, aplicationUserName_);
            return sqlConnectionStringBuilder_.ConnectionString;
        }
    }
}
