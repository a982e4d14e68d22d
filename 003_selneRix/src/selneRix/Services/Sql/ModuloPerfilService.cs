/*
 * Reads and writes rows of the [modulos_perfis] table and maps them onto ModuloPerfil objects;
 * each row is keyed by the pair modulo_id and perfil_id and carries five bit flags. New, Get,
 * Exists and both GetList overloads open their own SqlConnection from a connection string. Insert,
 * Update, Delete and the existence check take a SqlConnectionTransaction: they call its Open, then
 * attach its Connection and Transaction to each command. Save ties the write path together by
 * counting matching rows inside that transaction and then dispatching to Insert or Update. Loaded,
 * inserted and updated objects get their IsNew, IsEditMode and HasChanges flags reset, so callers
 * can tell persisted state from pending edits.
 */
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

namespace selneRix.Services.Sql {

    /// <summary>
    /// ModuloPerfil services v1.0
    /// </summary>
    public static class ModuloPerfilService {

        /// <summary>
        /// Creates a new record and returns it if the base table doesn't contains it
        /// </summary>
        /// <typeparam name="T">The object type</typeparam>
        /// <param name="connectionString_">Connection string</param>
        /// <param name="modulo_id_">Id</param>
        /// <param name="perfil_id_">Id</param>
        /// <returns>Returns the record or a new one</returns>        
        public static T New<T>(string connectionString_, int modulo_id_, int perfil_id_)
            where T : ModuloPerfil, new() {
            // Get returns null when no row matches, and also when the connection string is blank
            // or either id is zero or negative, so all of these cases yield a fresh T. The fresh
            // object carries only what ModuloPerfil's constructor sets. modulo_id_ and perfil_id_
            // are not copied into it, so the caller must fill in the key before saving.
            var objT = Get<T>(connectionString_, modulo_id_, perfil_id_);
            return objT == null ? new T() : objT;
        }

        /// <summary>
        /// Gets the value from the table and fills the object
        /// </summary>
        /// <typeparam name="T">The object type</typeparam>
        /// <param name="connectionString_">Connection string</param>
        /// <param name="modulo_id_">Id</param>
        /// <param name="perfil_id_">Id</param>
        /// <returns>Returns filled object or null if not found</returns>        
        public static T Get<T>(string connectionString_, int modulo_id_, int perfil_id_) where T : ModuloPerfil, new() {
            // A blank connection string or a non-positive id returns null without touching the
            // database; for example, Get(cs, 0, 4) returns null at once.
            if (string.IsNullOrWhiteSpace(connectionString_) ||
                modulo_id_ <= 0 ||
                    perfil_id_ <= 0)
                return null;
            // Stays null unless the reader has rows, which is how callers tell a missing record
            // apart from a loaded one.
            var objT = default(T);
            using (var sqlConn = new SqlConnection(connectionString_)) {
                sqlConn.Open();
                using (var sqlCmd = new SqlCommand()) {
                    sqlCmd.Connection = sqlConn;
                    sqlCmd.CommandText = "SELECT " +
                                         "[modulo_id], " +
                                         "[perfil_id], " +
                                         "[gravar], " +
                                         "[aceder], " +
                                         "[regravar], " +
                                         "[eliminar], " +
                                         "[imprimir] " +
                                         "FROM [modulos_perfis] " +
                                         "WHERE [modulo_id] = @pmodulo_id AND [perfil_id] = @pperfil_id";
                    sqlCmd.Parameters.AddWithValue("@pmodulo_id", modulo_id_);
                    sqlCmd.Parameters.AddWithValue("@pperfil_id", perfil_id_);
                    using (var sqlRead = sqlCmd.ExecuteReader()) {
                        // The object is created only once rows exist. If more than one row matched
                        // the pair, each Read overwrites the same instance, so the last row read
                        // wins.
                        if (sqlRead?.HasRows == true) {
                            objT = new T();
                            while (sqlRead.Read()) {
                                // NULL ids become 0 and NULL flags become false. Columns are
                                // looked up by name through GetOrdinal, so these strings must
                                // match the column names in the SELECT.
                                objT.modulo_id = sqlRead.IsDBNull(sqlRead.GetOrdinal("modulo_id")) ? 0 : sqlRead.GetInt32(sqlRead.GetOrdinal("modulo_id"));
                                objT.perfil_id = sqlRead.IsDBNull(sqlRead.GetOrdinal("perfil_id")) ? 0 : sqlRead.GetInt32(sqlRead.GetOrdinal("perfil_id"));
                                objT.gravar = !sqlRead.IsDBNull(sqlRead.GetOrdinal("gravar")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("gravar"));
                                objT.aceder = !sqlRead.IsDBNull(sqlRead.GetOrdinal("aceder")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("aceder"));
                                objT.regravar = !sqlRead.IsDBNull(sqlRead.GetOrdinal("regravar")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("regravar"));
                                objT.eliminar = !sqlRead.IsDBNull(sqlRead.GetOrdinal("eliminar")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("eliminar"));
                                objT.imprimir = !sqlRead.IsDBNull(sqlRead.GetOrdinal("imprimir")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("imprimir"));
                                // Marks the object as a persisted, unmodified record, which is the
                                // same state Insert leaves behind.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                            }
                        }
                    }
                }
            }
            return objT;
        }

        /// <summary>
        /// Checks if record exists in database
        /// </summary>
        /// <param name="connectionString_">Connection string</param>
        /// <param name="modulo_id_">Id</param>
        /// <param name="perfil_id_">Id</param>
        /// <returns>Returns if a record exists</returns>
        public static bool Exists(string connectionString_, int modulo_id_, int perfil_id_) {
            // Unlike Get, this method does not check its arguments: a blank connection string is
            // passed straight to SqlConnection, and ids of zero or below are queried as given.
            using (var sqlConn = new SqlConnection(connectionString_)) {
                sqlConn.Open();
                using (var sqlCmd = new SqlCommand()) {
                    sqlCmd.Connection = sqlConn;
                    sqlCmd.CommandText = "SELECT COUNT(*) " +
                                         "FROM [modulos_perfis] " +
                                         "WHERE [modulo_id] = @pmodulo_id AND [perfil_id] = @pperfil_id";
                    sqlCmd.Parameters.AddWithValue("@pmodulo_id", modulo_id_);
                    sqlCmd.Parameters.AddWithValue("@pperfil_id", perfil_id_);
                    // COUNT(*) always yields exactly one row, so the scalar is the number of
                    // matching rows; any count above zero means the pair is stored.
                    return GlobalHelper.toInt(sqlCmd.ExecuteScalar()) > 0;
                }
            }
        }

        /// <summary>
        /// Runs the same count as Exists, but on the caller's connection and transaction, so rows
        /// inserted or deleted earlier in that uncommitted transaction are reflected in the result.
        /// Save relies on this to choose between Insert and Update.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, int modulo_id_, int perfil_id_) {
            connection_.Open();
            using (var sqlCmd = new SqlCommand()) {
                sqlCmd.Connection = connection_.Connection;
                // Setting Transaction ties the command to the caller's transaction; SqlClient
                // refuses to run a command on a connection with a pending local transaction unless
                // the command is enlisted in it.
                sqlCmd.Transaction = connection_.Transaction;
                sqlCmd.CommandText = "SELECT COUNT(*) " +
                                     "FROM [modulos_perfis] " +
                                     "WHERE [modulo_id] = @pmodulo_id AND [perfil_id] = @pperfil_id";
                sqlCmd.Parameters.AddWithValue("@pmodulo_id", modulo_id_);
                sqlCmd.Parameters.AddWithValue("@pperfil_id", perfil_id_);
                return GlobalHelper.toInt(sqlCmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Stores in the table, inserts or updates depending if the ID exists
        /// </summary>
        /// <param name="connection_">Connection info</param>
        public static void Save(this ModuloPerfil objT, SqlConnectionTransaction connection_) {
            // Validation happens before any database work, so an invalid object never triggers a
            // query. Insert and Update repeat the same check because they are public and can be
            // called directly.
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            // verifica se o registo "existe" e modifica o IsNew
            objT.IsNew = !ExistsInTransaction(connection_, objT.modulo_id, objT.perfil_id);
            // tenta guardar em função da propriedade IsNew
            if (objT.IsNew)
                Insert(objT, connection_);
            else
                Update(objT, connection_);
        }

        /// <summary>
        /// Stores the value in the table
        /// </summary>
        /// <param name="connection_">Connection info</param>
        public static void Insert(this ModuloPerfil objT, SqlConnectionTransaction connection_) {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (var sqlCmd = new SqlCommand()) {
                sqlCmd.Connection = connection_.Connection;
                sqlCmd.Transaction = connection_.Transaction;
                sqlCmd.CommandText = "INSERT INTO [modulos_perfis] (" +
                                     "[modulo_id], " +
                                     "[perfil_id], " +
                                     "[gravar], " +
                                     "[aceder], " +
                                     "[regravar], " +
                                     "[eliminar], " +
                                     "[imprimir]" +
                                     ") " +
                                     "VALUES (" +
                                     "@pmodulo_id, " +
                                     "@pperfil_id, " +
                                     "@pgravar, " +
                                     "@paceder, " +
                                     "@pregravar, " +
                                     "@peliminar, " +
                                     "@pimprimir" +
                                     ")";
                // The key and flag values go through GlobalHelper.toDBValue before binding,
                // whereas Delete and the reads bind the raw ints.
                sqlCmd.Parameters.AddWithValue("@pmodulo_id", GlobalHelper.toDBValue(objT.modulo_id));
                sqlCmd.Parameters.AddWithValue("@pperfil_id", GlobalHelper.toDBValue(objT.perfil_id));
                sqlCmd.Parameters.AddWithValue("@pgravar", GlobalHelper.toDBValue(objT.gravar));
                sqlCmd.Parameters.AddWithValue("@paceder", GlobalHelper.toDBValue(objT.aceder));
                sqlCmd.Parameters.AddWithValue("@pregravar", GlobalHelper.toDBValue(objT.regravar));
                sqlCmd.Parameters.AddWithValue("@peliminar", GlobalHelper.toDBValue(objT.eliminar));
                sqlCmd.Parameters.AddWithValue("@pimprimir", GlobalHelper.toDBValue(objT.imprimir));
                // The state flags change only after ExecuteNonQuery returns, so if the insert
                // throws, the object keeps its previous IsNew, IsEditMode and HasChanges values.
                sqlCmd.ExecuteNonQuery();
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Updates the property values
        /// </summary>
        /// <param name="connection_">Connection info</param>
        public static void Update(this ModuloPerfil objT, SqlConnectionTransaction connection_) {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (var sqlCmd = new SqlCommand()) {
                sqlCmd.Connection = connection_.Connection;
                sqlCmd.Transaction = connection_.Transaction;
                // Only the five flags are set. modulo_id and perfil_id appear solely in the WHERE
                // clause, so changing an object's key and calling Update targets a different row
                // rather than rekeying the old one. If no row matches, zero rows are affected and
                // no error is raised, since the return value of ExecuteNonQuery is ignored.
                sqlCmd.CommandText = "UPDATE [modulos_perfis] " +
                                     "SET " +
                                     "[gravar] = @pgravar, " +
                                     "[aceder] = @paceder, " +
                                     "[regravar] = @pregravar, " +
                                     "[eliminar] = @peliminar, " +
                                     "[imprimir] = @pimprimir " +
                                     "WHERE [modulo_id] = @pmodulo_id AND [perfil_id] = @pperfil_id";
                sqlCmd.Parameters.AddWithValue("@pmodulo_id", GlobalHelper.toDBValue(objT.modulo_id));
                sqlCmd.Parameters.AddWithValue("@pperfil_id", GlobalHelper.toDBValue(objT.perfil_id));
                sqlCmd.Parameters.AddWithValue("@pgravar", GlobalHelper.toDBValue(objT.gravar));
                sqlCmd.Parameters.AddWithValue("@paceder", GlobalHelper.toDBValue(objT.aceder));
                sqlCmd.Parameters.AddWithValue("@pregravar", GlobalHelper.toDBValue(objT.regravar));
                sqlCmd.Parameters.AddWithValue("@peliminar", GlobalHelper.toDBValue(objT.eliminar));
                sqlCmd.Parameters.AddWithValue("@pimprimir", GlobalHelper.toDBValue(objT.imprimir));
                sqlCmd.ExecuteNonQuery();
                // IsNew is left untouched here, unlike in Insert; Save sets it before calling
                // Update.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Deletes the current record
        /// </summary>
        /// <param name="connection_">Connection info</param>
        public static void Delete(this ModuloPerfil objT, SqlConnectionTransaction connection_) {
            // Delete skips the HasErrors check, so an object with invalid fields can still be
            // removed by its key.
            connection_.Open();
            using (var sqlCmd = new SqlCommand()) {
                sqlCmd.Connection = connection_.Connection;
                sqlCmd.Transaction = connection_.Transaction;
                sqlCmd.CommandText = "DELETE FROM [modulos_perfis] " +
                                     "WHERE [modulo_id] = @pmodulo_id AND [perfil_id] = @pperfil_id";
                sqlCmd.Parameters.AddWithValue("@pmodulo_id", objT.modulo_id);
                sqlCmd.Parameters.AddWithValue("@pperfil_id", objT.perfil_id);
                sqlCmd.ExecuteNonQuery();
                // IsEditMode becomes false once the row is removed, but IsNew is not changed.
                // Calling Save afterwards would re-check existence, find no row and insert it
                // again.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Returns a <c>List <t>ModuloPerfil</t></c> from the database table
        /// </summary>
        public static List<ModuloPerfil> GetList(string connectionString_, string where_ = null,
                                                 string order_ = null) {
            // Stays null when the query returns no rows, so callers must check for null rather
            // than an empty list; the other GetList overload returns an empty list instead.
            List<ModuloPerfil> lstObjT = null;
            using (var sqlConn = new SqlConnection(connectionString_)) {
                sqlConn.Open();
                using (var sqlCmd = new SqlCommand()) {
                    sqlCmd.Connection = sqlConn;
                    sqlCmd.CommandText = "SELECT " +
                                         "[modulo_id], " +
                                         "[perfil_id], " +
                                         "[gravar], " +
                                         "[aceder], " +
                                         "[regravar], " +
                                         "[eliminar], " +
                                         "[imprimir] " +
                                         "FROM [modulos_perfis]";
                    // where_ and order_ are appended verbatim after a space, so they must carry
                    // their own keywords. For example, where_ = "WHERE [perfil_id] = 3" with
                    // order_ = "ORDER BY [modulo_id]" produces "... FROM [modulos_perfis] WHERE
                    // [perfil_id] = 3 ORDER BY [modulo_id]".
                    if (!string.IsNullOrEmpty(where_))
                        sqlCmd.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_))
                        sqlCmd.CommandText += " " + order_;
                    using (var sqlRead = sqlCmd.ExecuteReader()) {
                        if (sqlRead?.HasRows == true) {
                            lstObjT = new List<ModuloPerfil>();
                            while (sqlRead.Read()) {
                                // Each row gets a plain ModuloPerfil instead of a generic T, so
                                // this overload always returns the base type.
                                var objT = new ModuloPerfil();
                                objT.modulo_id = sqlRead.IsDBNull(sqlRead.GetOrdinal("modulo_id")) ? 0 : sqlRead.GetInt32(sqlRead.GetOrdinal("modulo_id"));
                                objT.perfil_id = sqlRead.IsDBNull(sqlRead.GetOrdinal("perfil_id")) ? 0 : sqlRead.GetInt32(sqlRead.GetOrdinal("perfil_id"));
                                objT.gravar = !sqlRead.IsDBNull(sqlRead.GetOrdinal("gravar")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("gravar"));
                                objT.aceder = !sqlRead.IsDBNull(sqlRead.GetOrdinal("aceder")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("aceder"));
                                objT.regravar = !sqlRead.IsDBNull(sqlRead.GetOrdinal("regravar")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("regravar"));
                                objT.eliminar = !sqlRead.IsDBNull(sqlRead.GetOrdinal("eliminar")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("eliminar"));
                                objT.imprimir = !sqlRead.IsDBNull(sqlRead.GetOrdinal("imprimir")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("imprimir"));
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                lstObjT.Add(objT);
                            }
                        }
                    }
                }
            }
            return lstObjT;
        }

        /// <summary>
        /// Builds one entry per row of [modulos] for the given profile, whether or not a pairing
        /// row exists, which yields a full permission grid for that profile. Although it takes a
        /// SqlConnectionTransaction, it reads only its ConnectionString and opens a separate
        /// connection; no Transaction is set on the command.
        /// </summary>
        public static List<ModuloPerfil> GetList(SqlConnectionTransaction connection_, int perfil_id, string where_ = null,
                                                 string order_ = null) {
            // Created up front, so an empty result comes back as an empty list, never null.
            List<ModuloPerfil> lstObjT = new List<ModuloPerfil>();

            using (var sqlConn = new SqlConnection(connection_.ConnectionString)) {
                sqlConn.Open();
                using (var sqlCmd = new SqlCommand()) {
                    sqlCmd.Connection = sqlConn;
                    // perfil_id is written into the SQL text through GlobalHelper.toString rather
                    // than bound as a parameter. Each correlated subquery matches [modulos_perfis]
                    // on the current module's [id] and this profile, and ISNULL turns a missing
                    // pairing into 0. Example: with perfil_id 5, modules 1 and 2, and only pair
                    // (1,5) stored with aceder = 1, the result has two rows: module 1 with aceder
                    // true, and module 2 with every flag false.
                    sqlCmd.CommandText = "SELECT " + GlobalHelper.toString(perfil_id) + " AS perfil_id, " +
                                                     "(SELECT [nome] FROM [perfis] WHERE [id]=" + GlobalHelper.toString(perfil_id) + ") AS perfil_nome, " +
                                                     "[id] AS modulo_id, " +
                                                     "[alias] AS modulo_alias, " +
                                                     "ISNULL((SELECT [gravar] FROM [modulos_perfis] WHERE [modulos_perfis].[modulo_id]=[id] AND [modulos_perfis].[perfil_id]=" + GlobalHelper.toString(perfil_id) +"),0) AS gravar, " +                       
                                                     "ISNULL((SELECT [aceder] FROM [modulos_perfis] WHERE [modulos_perfis].[modulo_id]=[id] AND [modulos_perfis].[perfil_id]=" + GlobalHelper.toString(perfil_id) + "),0) AS aceder, " +
                                                     "ISNULL((SELECT [regravar] FROM [modulos_perfis] WHERE [modulos_perfis].[modulo_id]=[id] AND [modulos_perfis].[perfil_id]=" + GlobalHelper.toString(perfil_id) + "),0) AS regravar, " +
                                                     "ISNULL((SELECT [eliminar] FROM [modulos_perfis] WHERE [modulos_perfis].[modulo_id]=[id] AND [modulos_perfis].[perfil_id]=" + GlobalHelper.toString(perfil_id) + "),0) AS eliminar, " +
                                                     "ISNULL((SELECT [imprimir] FROM [modulos_perfis] WHERE [modulos_perfis].[modulo_id]=[id] AND [modulos_perfis].[perfil_id]=" + GlobalHelper.toString(perfil_id) + "),0) AS imprimir " + 
                                                     "FROM [modulos]";
                    // The WHERE clause runs against [modulos], so it filters modules by their own
                    // columns; SELECT aliases such as modulo_id are not visible inside a WHERE
                    // clause. Both clauses pass through GlobalHelper.mustStartstWith, together
                    // with their keyword, before being appended.
                    if (!string.IsNullOrEmpty(where_))
                        sqlCmd.CommandText += " " + GlobalHelper.mustStartstWith(where_, "WHERE");
                    if (!string.IsNullOrEmpty(order_))
                        sqlCmd.CommandText += " " + GlobalHelper.mustStartstWith(order_, "ORDER BY");
                    using (var sqlRead = sqlCmd.ExecuteReader()) {
                        if (sqlRead?.HasRows == true) {
                            while (sqlRead.Read()) {
                                var objT = new ModuloPerfil();
                                objT.perfil_id = sqlRead.IsDBNull(sqlRead.GetOrdinal("perfil_id")) ? 0 : sqlRead.GetInt32(sqlRead.GetOrdinal("perfil_id"));
                                // Only this overload fills perfil_nome and modulo_alias, taking
                                // them from the profile subquery and from the module's [alias]
                                // column.
                                objT.perfil_nome = GlobalHelper.toString(sqlRead["perfil_nome"]);
                                objT.modulo_id = sqlRead.IsDBNull(sqlRead.GetOrdinal("modulo_id")) ? 0 : sqlRead.GetInt32(sqlRead.GetOrdinal("modulo_id"));
                                objT.modulo_alias = GlobalHelper.toString(sqlRead["modulo_alias"]);
                                objT.gravar = !sqlRead.IsDBNull(sqlRead.GetOrdinal("gravar")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("gravar"));
                                objT.aceder = !sqlRead.IsDBNull(sqlRead.GetOrdinal("aceder")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("aceder"));
                                objT.regravar = !sqlRead.IsDBNull(sqlRead.GetOrdinal("regravar")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("regravar"));
                                objT.eliminar = !sqlRead.IsDBNull(sqlRead.GetOrdinal("eliminar")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("eliminar"));
                                objT.imprimir = !sqlRead.IsDBNull(sqlRead.GetOrdinal("imprimir")) && sqlRead.GetBoolean(sqlRead.GetOrdinal("imprimir"));
                                // Every row is marked as not new, including modules with no stored
                                // pairing. Because Save re-checks existence in the database,
                                // saving such an entry inserts it, whereas calling Update directly
                                // would match no row.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                lstObjT.Add(objT);
                            }
                        }
                    }
                }
            }
            return lstObjT;
        }
    }
}
