/*
 * Lists SQL Server instances and answers questions about the current server: local instances come
 * from the registry, network instances from SqlDataSourceEnumerator, and further methods report
 * whether a connection string points at this machine and which login a connection uses.
 * ServerExist reuses SqlDbHelper.DatabaseExist against master.
 */
using symeNex.Models;
using System;
using System.Collections;
using System.Data;
using System.Data.Sql;
using System.Data.SqlClient;
using Microsoft.Win32;
using symeNex.Helpers;

namespace selneRix.Helpers
{
    public static class SqlHelper
    {
        public static bool ServerExist(SqlConnectionTransaction _connection)
        {
            // Returns true when master is listed; an unreachable server throws from Open instead
            // of returning false.
            return SqlDbHelper.DatabaseExist(_connection.ConnectionString, "master");
        }

        public static bool IsServer(string connectionString_)
        {
            if (!String.IsNullOrWhiteSpace(connectionString_))
            {
                // Verifica se o servidor coincide com o presente.
                SqlConnectionStringBuilder _scsb = new SqlConnectionStringBuilder(connectionString_);
                // StartsWith is case-sensitive, so localhost or a machine name written in a
                // different case gives false.
                return _scsb.DataSource.StartsWith(".")
                || _scsb.DataSource.StartsWith("(local)")
                || _scsb.DataSource.StartsWith(Environment.MachineName.ToString());
            }
            return false;
        }

        static DataTable GetIntancias()
        {
            return SqlDataSourceEnumerator.Instance.GetDataSources();
        }

        public static ArrayList GetInstanciasLocais()
        {
            ArrayList lst = new ArrayList();
            RegistryView regView = Environment.Is64BitOperatingSystem ? RegistryView.Registry64 : RegistryView.Registry32;

            // OBTEM AS INSTANCIAS LOCAIS.
            using (RegistryKey rootKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, regView))
            {
                // Instances found in the chosen registry view are returned as MACHINE\instance; a
                // missing InstalledInstances value adds nothing.
                RegistryKey instanceKey = rootKey.OpenSubKey(@"SOFTWARE\Microsoft\Microsoft SQL Server"
                , false);
                if (instanceKey != null)
                {
                    foreach (String sqlinstance in (instanceKey.GetValue("InstalledInstances") as string[] ?? new string[0]))
                    {
                        lst.Add(Environment.MachineName + "\\" + sqlinstance);
                    }
                }
                // VERIFICA PARA INSTANCIAS 32 BITS EM MÁQUINAS DE 64 BITS
                if (regView == RegistryView.Registry64)
                {
                    // On 64-bit systems the Wow6432Node key is read too and its instances are
                    // added as .\instance, so one instance can appear in both forms.
                    using (var key = Microsoft.Win32.Registry.LocalMachine.OpenSubKey("SOFTWARE\\Wow6432Node\\Microsoft\\Microsoft SQL Server", false))
                    {
                        if (key != null)
                        {
                            string[] instances = key.GetValue("InstalledInstances") as string[];
                            if (instances != null)
                            {
                                foreach (string instance in instances)
                                {
                                    lst.Add(@".\" + instance);
                                }
                            }
                        }
                    }
                }
            }
            return lst;
        }

        public static ArrayList GetInstanciasRede()
        {
            ArrayList lst = new ArrayList();

            string sqlinstance = "";
            // Each row becomes server\instance with the local machine written as a dot. An empty
            // or DBNull InstanceName (a default instance) leaves only the server name, so SRV1
            // with SQLEXPRESS gives SRV1\SQLEXPRESS and the local default instance gives a dot.
            foreach (DataRow row in SqlDataSourceEnumerator.Instance.GetDataSources().Rows)
            {
                if (row["ServerName"].ToString() == Environment.MachineName)
                {
                    sqlinstance = ".";
                }
                else
                {
                    sqlinstance = row["ServerName"].ToString();
                }

                if (row["InstanceName"] == null | row["InstanceName"].ToString().Length == 0)
                {
                    sqlinstance += row["InstanceName"].ToString();
                }
                else
                {
                    sqlinstance = sqlinstance + "\\" + row["InstanceName"].ToString();
                }

                lst.Add(sqlinstance);
            }

            return lst;
        }

        public static string GetUser(string connectionString, bool justName = true)
        {
            string _userfullname = "";
            SqlConnection _connection = new SqlConnection(connectionString);
            // SYSTEM_USER returns the login. With justName the part after the last backslash is
            // kept, so CORP\operador becomes operador, while logins without a backslash come back
            // unchanged. No rows leaves an empty string.
            SqlCommand _cmd = new SqlCommand("SELECT SYSTEM_USER", _connection);
            _connection.Open();
            SqlDataReader _result = null;
            _result = _cmd.ExecuteReader();
            if (_result.HasRows)
            {
                _result.Read();
                _userfullname = Convert.ToString(_result[0]);
                if (justName && (_userfullname.LastIndexOf(@"\") > 0))
                {
                    _userfullname = _userfullname.Substring(_userfullname.LastIndexOf(@"\") + 1);
                }
            }
            _connection.Close();
            return _userfullname;
        }
    }
}
