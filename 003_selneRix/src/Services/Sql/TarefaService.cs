/*
 * Loads and stores task records in the SQL table [tarefas] as Tarefa objects, one object per row
 * with 23 data columns plus the identity [id]. The read methods (New, Get, Exists, GetList) each
 * open and close their own SqlConnection from a connection string. The write methods (Save,
 * Insert, Update, Delete) are extension methods on Tarefa that run every command on the caller's
 * SqlConnectionTransaction, using its Connection and its Transaction. Save picks between Insert
 * and Update by checking, inside that same transaction, whether the row exists. After a load,
 * insert or update, the IsNew, IsEditMode and HasChanges flags are set so the object is marked as
 * matching its stored row.
 */
namespace selneRix.Services.Sql
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using selneRix.Models;
    using symeNex.Models;
    using symeNex.Helpers;
    public static class TarefaService
    {
        #region New, Get and Exists
        /// <summary>
        /// Gives the stored row when Get finds one, otherwise a freshly constructed T. Get returns
        /// null for a blank connection string, for an id of zero or less, or when no row matches.
        /// So New&lt;Tarefa&gt;(cs, 0) returns new Tarefa() without opening a connection. In the
        /// fallback case the flags are whatever T's constructor sets.
        /// </summary>
        public static T New<T>(string connectionString_ , int id_)  where T : Tarefa , new()
        {
            T objT = TarefaService.Get<T>(connectionString_, id_);
			if (objT == null) objT = new T();
            return objT;
        }
        /// <summary>
        /// Reads one row by primary key into a new T. Returns null without contacting the database
        /// when the guard below fails, and null when the query returns no rows.
        /// </summary>
        public static T Get<T>(string connectionString_ , int id_)  where T : Tarefa , new()
        {
            // Blank or whitespace connection strings and non-positive ids are rejected before a
            // connection is built, so callers get null instead of a connection or SQL exception.
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) return null;
            T objT = null;
            using (SqlConnection dbConnection = new SqlConnection(connectionString_))
            {
                dbConnection.Open();
                using (SqlCommand dbCommand = new SqlCommand())
                {
                    dbCommand.Connection = dbConnection;
                    dbCommand.CommandText = "SELECT [id], [modulo], [modulo_id], [ordem], [tarefa], [aberturadt], [aberturauser], [conclusaodt], [conclusaouser], [seccao_id], [parauser], [iniciodt], [iniciouser], [concluida], [concluidadt], [concluidauser], [fechodt], [fechouser], [tempoestimado], [tempogasto], [situacao], [situacaodt], [situacaouser], [observ] FROM [tarefas] WHERE [id] = @pid"; 
                    dbCommand.Parameters.AddWithValue("@pid",id_);
                    using (SqlDataReader objReader = dbCommand.ExecuteReader())
                    {
                        // objT is only created when at least one row came back, which is what lets
                        // an unmatched id return null. The loop writes every returned row into the
                        // same object, so the last row read wins.
                        if (objReader != null && objReader.HasRows)
                        {
                            objT = new T();
                            while (objReader.Read())
                            {
                                // Nullable integer columns are read as 0 when NULL, date columns
                                // as a null DateTime?, and text columns go through
                                // GlobalHelper.toString on the raw reader value, including DBNull.
                                objT.id = objReader.IsDBNull(objReader.GetOrdinal("id")) ? 0 : objReader.GetInt32(objReader.GetOrdinal("id"));
                                objT.modulo = GlobalHelper.toString(objReader["modulo"]);
                                objT.modulo_id = objReader.IsDBNull(objReader.GetOrdinal("modulo_id")) ? 0 : objReader.GetInt32(objReader.GetOrdinal("modulo_id"));
                                objT.ordem = objReader.IsDBNull(objReader.GetOrdinal("ordem")) ? 0 : objReader.GetInt32(objReader.GetOrdinal("ordem"));
                                objT.tarefa = GlobalHelper.toString(objReader["tarefa"]);
                                objT.aberturadt = objReader.IsDBNull(objReader.GetOrdinal("aberturadt")) ? (DateTime?)null : objReader.GetDateTime(objReader.GetOrdinal("aberturadt"));
                                objT.aberturauser = GlobalHelper.toString(objReader["aberturauser"]);
                                objT.conclusaodt = objReader.IsDBNull(objReader.GetOrdinal("conclusaodt")) ? (DateTime?)null : objReader.GetDateTime(objReader.GetOrdinal("conclusaodt"));
                                objT.conclusaouser = GlobalHelper.toString(objReader["conclusaouser"]);
                                objT.seccao_id = objReader.IsDBNull(objReader.GetOrdinal("seccao_id")) ? 0 : objReader.GetInt32(objReader.GetOrdinal("seccao_id"));
                                objT.parauser = GlobalHelper.toString(objReader["parauser"]);
                                objT.iniciodt = objReader.IsDBNull(objReader.GetOrdinal("iniciodt")) ? (DateTime?)null : objReader.GetDateTime(objReader.GetOrdinal("iniciodt"));
                                objT.iniciouser = GlobalHelper.toString(objReader["iniciouser"]);
                                // The && short-circuits, so GetBoolean is never called on a NULL
                                // [concluida]; a NULL bit reads as false, just like a stored 0.
                                objT.concluida = !objReader.IsDBNull(objReader.GetOrdinal("concluida")) && objReader.GetBoolean(objReader.GetOrdinal("concluida"));
                                objT.concluidadt = objReader.IsDBNull(objReader.GetOrdinal("concluidadt")) ? (DateTime?)null : objReader.GetDateTime(objReader.GetOrdinal("concluidadt"));
                                objT.concluidauser = GlobalHelper.toString(objReader["concluidauser"]);
                                objT.fechodt = objReader.IsDBNull(objReader.GetOrdinal("fechodt")) ? (DateTime?)null : objReader.GetDateTime(objReader.GetOrdinal("fechodt"));
                                objT.fechouser = GlobalHelper.toString(objReader["fechouser"]);
                                objT.tempoestimado = objReader.IsDBNull(objReader.GetOrdinal("tempoestimado")) ? 0 : objReader.GetInt32(objReader.GetOrdinal("tempoestimado"));
                                objT.tempogasto = GlobalHelper.toString(objReader["tempogasto"]);
                                objT.situacao = GlobalHelper.toString(objReader["situacao"]);
                                objT.situacaodt = objReader.IsDBNull(objReader.GetOrdinal("situacaodt")) ? (DateTime?)null : objReader.GetDateTime(objReader.GetOrdinal("situacaodt"));
                                objT.situacaouser = GlobalHelper.toString(objReader["situacaouser"]);
                                objT.observ = GlobalHelper.toString(objReader["observ"]);
                                // Marks the object as an existing, unchanged record, the same
                                // state Insert and GetList leave behind.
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
        /// Counts rows with the given id on a new connection and returns true for any count above
        /// zero. Unlike Get, it has no guard on the connection string or the id, so a blank string
        /// reaches the SqlConnection constructor.
        /// </summary>
        public static bool Exists(string connectionString_,int id_)
        {
	        using (SqlConnection dbConnection = new SqlConnection(connectionString_))
            {
                dbConnection.Open();
                using (SqlCommand dbCommand = new SqlCommand())
                {
                    dbCommand.Connection = dbConnection;
                    dbCommand.CommandText = "SELECT COUNT(*) FROM [tarefas] WHERE [id] = @pid";
                    dbCommand.Parameters.AddWithValue("@pid", id_);
                    // GlobalHelper.toInt turns the boxed COUNT(*) scalar into an int before the
                    // comparison.
                    return GlobalHelper.toInt(dbCommand.ExecuteScalar()) > 0;
                }
            }
        }
        #endregion

        #region Save, Insert, Update, Delete
        /// <summary>
        /// Validates first and throws before any database work if HasErrors is set. It then decides
        /// the operation from the database, not from the object's own IsNew flag. For example, an
        /// object with id 0 normally has no matching row, so it is inserted and receives a
        /// generated id, while a loaded object with id 17 is updated.
        /// </summary>
        public static void Save(this Tarefa objT, SqlConnectionTransaction connection_)
        {
			if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
			// The existence check uses the same connection and transaction as the write that
			// follows, so a row inserted earlier in this transaction is counted.
			objT.IsNew = !TarefaService.ExistsInTransaction(connection_, objT.id);
	       if (objT.IsNew) TarefaService.Insert(objT, connection_);
	        else TarefaService.Update(objT, connection_);
        }
        /// <summary>
        /// Same COUNT(*) query as Exists, but it borrows the caller's connection and transaction
        /// instead of opening its own. connection_.Open() is called before the command uses
        /// connection_.Connection.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, int id_)
        {
            connection_.Open();
            using (SqlCommand dbCommand = new SqlCommand())
            {
                dbCommand.Connection = connection_.Connection;
                dbCommand.Transaction = connection_.Transaction;
                dbCommand.CommandText = "SELECT COUNT(*) FROM [tarefas] WHERE [id] = @pid";
                dbCommand.Parameters.AddWithValue("@pid", id_);
                return GlobalHelper.toInt(dbCommand.ExecuteScalar()) > 0;
            }
        }
        /// <summary>
        /// Writes every data column except [id] and lets the database generate the key, then copies
        /// the new key back onto the object. It repeats the HasErrors check so a direct call
        /// without Save is validated too.
        /// </summary>
        public static void Insert(this Tarefa objT, SqlConnectionTransaction connection_)
        {
        if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (SqlCommand dbCommand = new SqlCommand())
            {
                dbCommand.Connection = connection_.Connection;
				dbCommand.Transaction = connection_.Transaction;
                // Column names, VALUES placeholders and the AddWithValue calls below must stay in
                // the same order and name set. The trailing SELECT @@IDENTITY makes the batch
                // return the identity value produced by this insert as its only result set.
                dbCommand.CommandText = "INSERT INTO [tarefas] ([modulo], [modulo_id], [ordem], [tarefa], [aberturadt], [aberturauser], [conclusaodt], [conclusaouser], [seccao_id], [parauser], [iniciodt], [iniciouser], [concluida], [concluidadt], [concluidauser], [fechodt], [fechouser], [tempoestimado], [tempogasto], [situacao], [situacaodt], [situacaouser], [observ]) VALUES (@pmodulo, @pmodulo_id, @pordem, @ptarefa, @paberturadt, @paberturauser, @pconclusaodt, @pconclusaouser, @pseccao_id, @pparauser, @piniciodt, @piniciouser, @pconcluida, @pconcluidadt, @pconcluidauser, @pfechodt, @pfechouser, @ptempoestimado, @ptempogasto, @psituacao, @psituacaodt, @psituacaouser, @pobserv) SELECT @@IDENTITY";
                dbCommand.Parameters.AddWithValue("@pmodulo", GlobalHelper.toDBValue(objT.modulo)); 
                dbCommand.Parameters.AddWithValue("@pmodulo_id", GlobalHelper.toDBValue(objT.modulo_id)); 
                dbCommand.Parameters.AddWithValue("@pordem", GlobalHelper.toDBValue(objT.ordem)); 
                dbCommand.Parameters.AddWithValue("@ptarefa", GlobalHelper.toDBValue(objT.tarefa)); 
                // Nullable date fields go through toDBDateTime and all other fields through
                // toDBValue before being bound.
                dbCommand.Parameters.AddWithValue("@paberturadt", GlobalHelper.toDBDateTime(objT.aberturadt)); 
                dbCommand.Parameters.AddWithValue("@paberturauser", GlobalHelper.toDBValue(objT.aberturauser)); 
                dbCommand.Parameters.AddWithValue("@pconclusaodt", GlobalHelper.toDBDateTime(objT.conclusaodt)); 
                dbCommand.Parameters.AddWithValue("@pconclusaouser", GlobalHelper.toDBValue(objT.conclusaouser)); 
                dbCommand.Parameters.AddWithValue("@pseccao_id", GlobalHelper.toDBValue(objT.seccao_id)); 
                dbCommand.Parameters.AddWithValue("@pparauser", GlobalHelper.toDBValue(objT.parauser)); 
                dbCommand.Parameters.AddWithValue("@piniciodt", GlobalHelper.toDBDateTime(objT.iniciodt)); 
                dbCommand.Parameters.AddWithValue("@piniciouser", GlobalHelper.toDBValue(objT.iniciouser)); 
                dbCommand.Parameters.AddWithValue("@pconcluida", GlobalHelper.toDBValue(objT.concluida)); 
                dbCommand.Parameters.AddWithValue("@pconcluidadt", GlobalHelper.toDBDateTime(objT.concluidadt)); 
                dbCommand.Parameters.AddWithValue("@pconcluidauser", GlobalHelper.toDBValue(objT.concluidauser)); 
                dbCommand.Parameters.AddWithValue("@pfechodt", GlobalHelper.toDBDateTime(objT.fechodt)); 
                dbCommand.Parameters.AddWithValue("@pfechouser", GlobalHelper.toDBValue(objT.fechouser)); 
                dbCommand.Parameters.AddWithValue("@ptempoestimado", GlobalHelper.toDBValue(objT.tempoestimado)); 
                dbCommand.Parameters.AddWithValue("@ptempogasto", GlobalHelper.toDBValue(objT.tempogasto)); 
                dbCommand.Parameters.AddWithValue("@psituacao", GlobalHelper.toDBValue(objT.situacao)); 
                dbCommand.Parameters.AddWithValue("@psituacaodt", GlobalHelper.toDBDateTime(objT.situacaodt)); 
                dbCommand.Parameters.AddWithValue("@psituacaouser", GlobalHelper.toDBValue(objT.situacaouser)); 
                dbCommand.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ)); 
                // ExecuteScalar returns the first column of the first result set. The INSERT
                // produces no result set, so this is the value from SELECT @@IDENTITY, converted
                // with toInt and stored as the object's id.
                objT.id = GlobalHelper.toInt(dbCommand.ExecuteScalar());
                // After a successful insert the object counts as stored and unchanged. If
                // ExecuteScalar throws, none of these flags or the id are touched.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Overwrites all 23 data columns of the row whose [id] equals objT.id with the object's
        /// current values. The number of affected rows is not checked, so an id with no row
        /// completes without error and changes nothing. IsNew is left as it is; Save has already
        /// set it to false on this path.
        /// </summary>
        public static void Update(this Tarefa objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) throw new Exception("Existem campos com valores nulos ou inválidos!");
            connection_.Open();
            using (SqlCommand dbCommand = new SqlCommand())
            {
                dbCommand.Connection = connection_.Connection;
				dbCommand.Transaction = connection_.Transaction;
                dbCommand.CommandText = "UPDATE [tarefas] SET [modulo] = @pmodulo, [modulo_id] = @pmodulo_id, [ordem] = @pordem, [tarefa] = @ptarefa, [aberturadt] = @paberturadt, [aberturauser] = @paberturauser, [conclusaodt] = @pconclusaodt, [conclusaouser] = @pconclusaouser, [seccao_id] = @pseccao_id, [parauser] = @pparauser, [iniciodt] = @piniciodt, [iniciouser] = @piniciouser, [concluida] = @pconcluida, [concluidadt] = @pconcluidadt, [concluidauser] = @pconcluidauser, [fechodt] = @pfechodt, [fechouser] = @pfechouser, [tempoestimado] = @ptempoestimado, [tempogasto] = @ptempogasto, [situacao] = @psituacao, [situacaodt] = @psituacaodt, [situacaouser] = @psituacaouser, [observ] = @pobserv WHERE [id] = @pid";
                // The key is bound through the same toDBValue conversion as the data fields, and
                // it is the only value used in the WHERE clause.
                dbCommand.Parameters.AddWithValue("@pid", GlobalHelper.toDBValue(objT.id)); 
                dbCommand.Parameters.AddWithValue("@pmodulo", GlobalHelper.toDBValue(objT.modulo)); 
                dbCommand.Parameters.AddWithValue("@pmodulo_id", GlobalHelper.toDBValue(objT.modulo_id)); 
                dbCommand.Parameters.AddWithValue("@pordem", GlobalHelper.toDBValue(objT.ordem)); 
                dbCommand.Parameters.AddWithValue("@ptarefa", GlobalHelper.toDBValue(objT.tarefa)); 
                dbCommand.Parameters.AddWithValue("@paberturadt", GlobalHelper.toDBDateTime(objT.aberturadt)); 
                dbCommand.Parameters.AddWithValue("@paberturauser", GlobalHelper.toDBValue(objT.aberturauser)); 
                dbCommand.Parameters.AddWithValue("@pconclusaodt", GlobalHelper.toDBDateTime(objT.conclusaodt)); 
                dbCommand.Parameters.AddWithValue("@pconclusaouser", GlobalHelper.toDBValue(objT.conclusaouser)); 
                dbCommand.Parameters.AddWithValue("@pseccao_id", GlobalHelper.toDBValue(objT.seccao_id)); 
                dbCommand.Parameters.AddWithValue("@pparauser", GlobalHelper.toDBValue(objT.parauser)); 
                dbCommand.Parameters.AddWithValue("@piniciodt", GlobalHelper.toDBDateTime(objT.iniciodt)); 
                dbCommand.Parameters.AddWithValue("@piniciouser", GlobalHelper.toDBValue(objT.iniciouser)); 
                dbCommand.Parameters.AddWithValue("@pconcluida", GlobalHelper.toDBValue(objT.concluida)); 
                dbCommand.Parameters.AddWithValue("@pconcluidadt", GlobalHelper.toDBDateTime(objT.concluidadt)); 
                dbCommand.Parameters.AddWithValue("@pconcluidauser", GlobalHelper.toDBValue(objT.concluidauser)); 
                dbCommand.Parameters.AddWithValue("@pfechodt", GlobalHelper.toDBDateTime(objT.fechodt)); 
                dbCommand.Parameters.AddWithValue("@pfechouser", GlobalHelper.toDBValue(objT.fechouser)); 
                dbCommand.Parameters.AddWithValue("@ptempoestimado", GlobalHelper.toDBValue(objT.tempoestimado)); 
                dbCommand.Parameters.AddWithValue("@ptempogasto", GlobalHelper.toDBValue(objT.tempogasto)); 
                dbCommand.Parameters.AddWithValue("@psituacao", GlobalHelper.toDBValue(objT.situacao)); 
                dbCommand.Parameters.AddWithValue("@psituacaodt", GlobalHelper.toDBDateTime(objT.situacaodt)); 
                dbCommand.Parameters.AddWithValue("@psituacaouser", GlobalHelper.toDBValue(objT.situacaouser)); 
                dbCommand.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ)); 
                // ExecuteNonQuery runs within the caller's transaction, so the change becomes
                // permanent only when that transaction is committed.
                dbCommand.ExecuteNonQuery();
                // Only IsEditMode and HasChanges are reset here, since a successful update means
                // the object and the row now agree.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Removes the row with the object's id inside the caller's transaction. There is no
        /// HasErrors check here, because only the id is sent. The object keeps its id and field
        /// values; only IsEditMode and HasChanges are cleared.
        /// </summary>
        public static void Delete(this Tarefa objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (SqlCommand dbCommand = new SqlCommand())
            {
                dbCommand.Connection = connection_.Connection;
				dbCommand.Transaction = connection_.Transaction;
                dbCommand.CommandText = "DELETE FROM [tarefas] WHERE [id] = @pid";
                // The raw int id is bound directly, without the toDBValue conversion used by
                // Insert and Update.
                dbCommand.Parameters.AddWithValue("@pid", objT.id);
                dbCommand.ExecuteNonQuery();
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }
        /// <summary>
        /// Returns every matching row as a base Tarefa, never null; no rows gives an empty list.
        /// Each call opens and closes its own connection.
        /// </summary>
        public static List<Tarefa> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Tarefa> objTs = new List<Tarefa>();
            using (SqlConnection dbConnection = new SqlConnection(connectionString_))
            {
                dbConnection.Open();
                using (SqlCommand dbCommand = new SqlCommand())
                {
                    dbCommand.Connection = dbConnection;
                    dbCommand.CommandText = "SELECT [id], [modulo], [modulo_id], [ordem], [tarefa], [aberturadt], [aberturauser], [conclusaodt], [conclusaouser], [seccao_id], [parauser], [iniciodt], [iniciouser], [concluida], [concluidadt], [concluidauser], [fechodt], [fechouser], [tempoestimado], [tempogasto], [situacao], [situacaodt], [situacaouser], [observ] FROM [tarefas]";
                    // where_ and order_ are appended verbatim after a single space, so callers
                    // must include the keywords themselves. For example, where_ = "WHERE
                    // [concluida] = 0" and order_ = "ORDER BY [ordem]" produce "... FROM [tarefas]
                    // WHERE [concluida] = 0 ORDER BY [ordem]". Passing null or empty omits that
                    // part.
                    if (!string.IsNullOrEmpty(where_)) dbCommand.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_)) dbCommand.CommandText += " " + order_;
                    using (SqlDataReader objReader = dbCommand.ExecuteReader())
                    {
                        if (objReader != null && objReader.HasRows)
                        {
                            while (objReader.Read())
                            {
                                // Always creates a plain Tarefa, unlike Get and New, which create
                                // the caller's T.
                                var objT = new Tarefa();
                                objT.id = objReader.IsDBNull(objReader.GetOrdinal("id")) ? 0 : objReader.GetInt32(objReader.GetOrdinal("id"));
                                // Text columns are read with GetString, which expects a character
                                // column, and NULL becomes "". This differs from Get, which passes
                                // the raw value to GlobalHelper.toString.
                                objT.modulo = objReader.IsDBNull(objReader.GetOrdinal("modulo")) ? "" : objReader.GetString(objReader.GetOrdinal("modulo"));
                                objT.modulo_id = objReader.IsDBNull(objReader.GetOrdinal("modulo_id")) ? 0 : objReader.GetInt32(objReader.GetOrdinal("modulo_id"));
                                objT.ordem = objReader.IsDBNull(objReader.GetOrdinal("ordem")) ? 0 : objReader.GetInt32(objReader.GetOrdinal("ordem"));
                                objT.tarefa = objReader.IsDBNull(objReader.GetOrdinal("tarefa")) ? "" : objReader.GetString(objReader.GetOrdinal("tarefa"));
                                objT.aberturadt = objReader.IsDBNull(objReader.GetOrdinal("aberturadt")) ? (DateTime?)null : objReader.GetDateTime(objReader.GetOrdinal("aberturadt"));
                                objT.aberturauser = objReader.IsDBNull(objReader.GetOrdinal("aberturauser")) ? "" : objReader.GetString(objReader.GetOrdinal("aberturauser"));
                                objT.conclusaodt = objReader.IsDBNull(objReader.GetOrdinal("conclusaodt")) ? (DateTime?)null : objReader.GetDateTime(objReader.GetOrdinal("conclusaodt"));
                                objT.conclusaouser = objReader.IsDBNull(objReader.GetOrdinal("conclusaouser")) ? "" : objReader.GetString(objReader.GetOrdinal("conclusaouser"));
                                objT.seccao_id = objReader.IsDBNull(objReader.GetOrdinal("seccao_id")) ? 0 : objReader.GetInt32(objReader.GetOrdinal("seccao_id"));
                                objT.parauser = objReader.IsDBNull(objReader.GetOrdinal("parauser")) ? "" : objReader.GetString(objReader.GetOrdinal("parauser"));
                                objT.iniciodt = objReader.IsDBNull(objReader.GetOrdinal("iniciodt")) ? (DateTime?)null : objReader.GetDateTime(objReader.GetOrdinal("iniciodt"));
                                objT.iniciouser = objReader.IsDBNull(objReader.GetOrdinal("iniciouser")) ? "" : objReader.GetString(objReader.GetOrdinal("iniciouser"));
                                // NULL in [concluida] reads as false here as well, and the
                                // short-circuit skips GetBoolean on NULL.
                                objT.concluida = !objReader.IsDBNull(objReader.GetOrdinal("concluida")) && objReader.GetBoolean(objReader.GetOrdinal("concluida"));
                                objT.concluidadt = objReader.IsDBNull(objReader.GetOrdinal("concluidadt")) ? (DateTime?)null : objReader.GetDateTime(objReader.GetOrdinal("concluidadt"));
                                objT.concluidauser = objReader.IsDBNull(objReader.GetOrdinal("concluidauser")) ? "" : objReader.GetString(objReader.GetOrdinal("concluidauser"));
                                objT.fechodt = objReader.IsDBNull(objReader.GetOrdinal("fechodt")) ? (DateTime?)null : objReader.GetDateTime(objReader.GetOrdinal("fechodt"));
                                objT.fechouser = objReader.IsDBNull(objReader.GetOrdinal("fechouser")) ? "" : objReader.GetString(objReader.GetOrdinal("fechouser"));
                                objT.tempoestimado = objReader.IsDBNull(objReader.GetOrdinal("tempoestimado")) ? 0 : objReader.GetInt32(objReader.GetOrdinal("tempoestimado"));
                                objT.tempogasto = objReader.IsDBNull(objReader.GetOrdinal("tempogasto")) ? "" : objReader.GetString(objReader.GetOrdinal("tempogasto"));
                                objT.situacao = objReader.IsDBNull(objReader.GetOrdinal("situacao")) ? "" : objReader.GetString(objReader.GetOrdinal("situacao"));
                                objT.situacaodt = objReader.IsDBNull(objReader.GetOrdinal("situacaodt")) ? (DateTime?)null : objReader.GetDateTime(objReader.GetOrdinal("situacaodt"));
                                objT.situacaouser = objReader.IsDBNull(objReader.GetOrdinal("situacaouser")) ? "" : objReader.GetString(objReader.GetOrdinal("situacaouser"));
                                objT.observ = objReader.IsDBNull(objReader.GetOrdinal("observ")) ? "" : objReader.GetString(objReader.GetOrdinal("observ"));
                                // Each listed object gets the same flags as one loaded through
                                // Get, so it can be passed to Save or Update without further
                                // setup.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                 // Rows are added in reader order, so the list follows order_ when
                                 // it is given. Without it, SQL Server guarantees no particular
                                 // order.
                                 objTs.Add(objT);
                            }
                        }
                    }
                }
            }
            return objTs;
        }
        #endregion
    }
}
