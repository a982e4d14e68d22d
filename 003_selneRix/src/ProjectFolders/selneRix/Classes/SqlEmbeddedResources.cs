/*
 * Installs stored procedures, triggers and tables in a SQL Server database from SQL scripts
 * embedded in an assembly, and moves data between embedded XML and database tables. The three
 * create methods share one pattern: list resources whose names match a prefix plus filter, derive
 * each object's name, and run the script only when the object is missing or creation is forced.
 * The work date set at construction is used only by table creation, to fill the $ANO$ placeholder.
 * Data loading reads an embedded XML DataSet, then writes it back either through adapter updates
 * or through bulk copy.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Reflection;
using System.Xml;
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Helpers;

namespace selneRix.Classes
{
    public class SqlEmbeddedResources
    {
        /// <summary>
        /// Unless the three-argument constructor replaces it, scripts are read from the assembly
        /// that holds this class.
        /// </summary>
        private Assembly assembly_ = Assembly.GetExecutingAssembly();

        private string connectionstring_ = "";

        private DateTime datatrabalho_ = DateTime.Now;

        public SqlEmbeddedResources(DateTime _dataTrabalho, string _connectionString)
        {
            datatrabalho_ = _dataTrabalho;
            connectionstring_ = _connectionString;
        }

        public SqlEmbeddedResources(DateTime _dataTrabalho, string _connectionString, Assembly _assembly)
        {
            datatrabalho_ = _dataTrabalho;
            connectionstring_ = _connectionString;
            assembly_ = _assembly;
        }

        /// <summary>
        /// Returns false on the first exception, and no later files are processed; scripts that
        /// already ran are not undone. With the defaults, every resource matching "SP_*.sql" is
        /// considered.
        /// </summary>
        public bool criaSP(string _filterStoredProcedures = "*", bool _mustCreate = false)
        {
            try
            {
                var name = "";

                var script = "";

                var fileList = EmbeddedResourcesHelper.getListFiles(assembly_, "SP_" + _filterStoredProcedures + ".sql");

                for (var x = 0; x <= fileList.Count - 1; x++)
                {
                    name = Convert.ToString(fileList[x]);

                    // Takes the text after the first dot of the resource name, once ".sql" is
                    // removed: "Res.SP_Foo.sql" becomes "Res.SP_Foo" and then "SP_Foo". With no
                    // dot, IndexOf gives -1, so the whole name is kept. The existence check looks
                    // up this name.
                    name = Path.GetFileNameWithoutExtension(name);

                    name = name.Substring(name.IndexOf('.') + 1);

                    // A new connection wrapper is opened for each file, so each script runs on its
                    // own connection.
                    using (var conn = new SqlConnectionTransaction(connectionstring_))
                    {
                        if (_mustCreate || !SqlDbHelper.ExistInDatabase(conn.ConnectionString, name, SqlDbHelper.SqlObjectType.P_SQL_StoredPrecedure))
                        {
                            script = EmbeddedResourcesHelper.getStringFromFile(assembly_, Convert.ToString(fileList[x]));

                            SqlDbHelper.ExecutaScript(conn, script);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Works the same way as criaSP, but for resources matching "TR_" plus the trimmed filter,
        /// and checks for a DML trigger.
        /// </summary>
        public bool criaTriguer(string _triguerFilter = "*", bool _mustCreate = false)
        {
            try
            {
                var name = "";

                var script = "";

                var fileList = EmbeddedResourcesHelper.getListFiles(assembly_, "TR_" + _triguerFilter.Trim() + ".sql");

                for (var x = 0; x <= fileList.Count - 1; x++)
                {
                    name = Convert.ToString(fileList[x]);

                    name = Path.GetFileNameWithoutExtension(name);

                    name = name.Substring(name.IndexOf(".") + 1);

                    using (var conn = new SqlConnectionTransaction(connectionstring_))
                    {
                        if (_mustCreate || !SqlDbHelper.ExistInDatabase(conn.ConnectionString, name, SqlDbHelper.SqlObjectType.TR_SQL_DMLTrigger))
                        {
                            script = EmbeddedResourcesHelper.getStringFromFile(assembly_, Convert.ToString(fileList[x]));

                            SqlDbHelper.ExecutaScript(conn, script);
                        }
                    }
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Unlike the other create methods, a single connection serves every table script, and the
        /// table name comes from the script text instead of the resource name.
        /// </summary>
        public bool criaTabela(string _tableFilter = "*", bool _mustCreate = false)
        {
            try
            {
                var name = "";

                var script = "";

                var fileList = EmbeddedResourcesHelper.getListFiles(assembly_, "TAB_" + _tableFilter.Trim() + ".sql");

                using (var conn = new SqlConnectionTransaction(connectionstring_))
                    foreach (var file in fileList)
                    {
                        script = EmbeddedResourcesHelper.getStringFromFile(assembly_, Convert.ToString(file));

                        // The placeholder is replaced before the name is extracted, so the
                        // existence check uses the table name built from the work date.
                        script = script.Replace("$ANO$", GlobalHelper.ano(datatrabalho_, 2));

                        name = SqlDbHelper.GetTableNameFromScript(script);

                        if (!SqlDbHelper.ExistInDatabase(conn.ConnectionString, name, SqlDbHelper.SqlObjectType.U_TableUserDefined) || _mustCreate) SqlDbHelper.ExecutaScript(conn, script);
                    }

                for (var x = 0; x <= fileList.Count - 1; x++)
                {
                    script = EmbeddedResourcesHelper.getStringFromFile(assembly_, Convert.ToString(fileList[x]));
                    script = script.Replace("$ANO$", GlobalHelper.ano(datatrabalho_, 2));
                    name = SqlDbHelper.GetTableNameFromScript(script);
                }
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Only the first matching resource is read. If nothing matches, an empty DataSet is
        /// returned.
        /// </summary>
        public DataSet getDataSet(string _embededFileName)
        {
            var datasetOBD = new DataSet();

            var fileList = EmbeddedResourcesHelper.getListFiles(assembly_, _embededFileName);

            if (fileList.Count > 0)
            {
                var xmlSR = new XmlTextReader(new StringReader(EmbeddedResourcesHelper.getStringFromFile(assembly_, Convert.ToString(fileList[0]))));

                // ReadSchema loads the inline schema with the data, so the tables get their
                // columns and types from the XML.
                datasetOBD.ReadXml(xmlSR, XmlReadMode.ReadSchema);
            }

            return datasetOBD;
        }

        /// <summary>
        /// An empty table name sends every table in the set; otherwise only the table whose name
        /// matches, ignoring case, is sent.
        /// </summary>
        public void uploadFromDataSet(DataSet _ds, string _tabelaNome = "")
        {
            using (var conn = new SqlConnection(connectionstring_))
            {
                conn.Open();

                using (var cmd = new SqlCommand())
                {
                    cmd.Connection = conn;

                    foreach (DataTable dt in _ds.Tables)
                        if (string.IsNullOrEmpty(_tabelaNome) || _tabelaNome.ToLower() == dt.TableName.ToLower())
                            try
                            {
                                // Any "]" in the name is doubled so that the bracketed identifier
                                // stays closed. The command builder uses this SELECT to generate
                                // insert, update and delete commands.
                                cmd.CommandText = "SELECT * FROM [" + dt.TableName.Replace("]", "]]") + "]";

                                using (var sda = new SqlDataAdapter(cmd))
                                {
                                    var builder = new SqlCommandBuilder(sda);

                                    // Applies each row according to its RowState, so rows that are
                                    // unchanged are not sent.
                                    sda.Update(_ds, dt.TableName);

                                    sda.Dispose();
                                }
                            }
                            catch (Exception)
                            {
                                throw;
                            }
                }
            }
        }

        /// <summary>
        /// The destination table is named after the DataTable. No column mappings are set, so
        /// columns are matched by position.
        /// </summary>
        public void uploadFromDataTable(DataTable _dtTabela)
        {
            using (var conn = new SqlConnection(connectionstring_))
            {
                conn.Open();

                using (var bc = new SqlBulkCopy(conn))
                {
                    // BulkCopyTimeout is in seconds.
                    var timeout = 10;

                    // An empty table writes nothing and sets no destination.
                    if (_dtTabela.Rows.Count > 0)
                    {
                        bc.DestinationTableName = _dtTabela.TableName;

                        bc.BulkCopyTimeout = timeout;

                        bc.BatchSize = 10000;

                        bc.WriteToServer(_dtTabela);
                    }
                }
            }
        }
    }
}
