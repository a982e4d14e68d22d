/*
 * Maps one row of the [atdoc] table to an object whose setters raise PropertyChanged only when the
 * assigned value differs from the stored one. A row is loaded by passing a connection and an id to
 * a constructor, which opens its own SqlConnection from the connection string. Save, Insert,
 * Update and Delete instead run their commands on the connection and transaction held by the
 * SqlConnectionTransaction. Save counts rows with the current id to choose between Insert and
 * Update, and Insert writes the database-generated identity back into id_. IsNew and HasChanges
 * belong to the base class and are set here as the row moves between states.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;

namespace ixreFen.Tabelas {
    public class ctAtDoc : symeNex.Models.BaseClass { 
        /// <summary>
        /// Starts at -1 for objects built by the first two constructors, and the id-loading
        /// constructor also leaves it at -1 when no row matches. Save looks this value up like any
        /// other id; when no row has it, Save inserts and Insert replaces id_ with the new
        /// identity.
        /// </summary>
        int id_ = -1;
		/// <summary>
		/// Nullable, so a NULL column loads as null rather than a default date.
		/// </summary>
		System.DateTime? atsenddt_;       
        public System.DateTime? atsenddt
        {
            get
            {
                return atsenddt_;
            }
            set
            {
                // For DateTime? the lifted == treats two nulls as equal, so setting null twice
                // raises only one event.
                if (atsenddt_ == value)
                {
                    return;
                }

                atsenddt_ = value;
                // The name passed must match the property name exactly, or listeners bound by name
                // will not see the change.
                this.OnPropertyChanged(new PropertyChangedEventArgs("atsenddt"));
            }
        }
		System.DateTime? atsenddocdt_;       
        public System.DateTime? atsenddocdt
        {
            get
            {
                return atsenddocdt_;
            }
            set
            {
                if (atsenddocdt_ == value)
                {
                    return;
                }

                atsenddocdt_ = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("atsenddocdt"));
            }
        }
		/// <summary>
		/// Holds 0 both for a new object and for a loaded row whose column is NULL, so the two
		/// cases cannot be told apart from this value.
		/// </summary>
		int atsenddoc_id_;       
        public int atsenddoc_id
        {
            get
            {
                return atsenddoc_id_;
            }
            set
            {
                if (atsenddoc_id_ == value)
                {
                    return;
                }

                atsenddoc_id_ = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("atsenddoc_id"));
            }
        }
		/// <summary>
		/// Defaults to "", the same value the loading constructor stores for a NULL column, so new
		/// and loaded objects read alike.
		/// </summary>
		string atsendnum_ = "";       
        public string atsendnum
        {
            get
            {
                return atsendnum_;
            }
            set
            {
                // String == compares text, so assigning a different instance with the same
                // characters raises no event, while assigning null over "" does.
                if (atsendnum_ == value)
                {
                    return;
                }

                atsendnum_ = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("atsendnum"));
            }
        }
		string atsendsit_ = "";       
        public string atsendsit
        {
            get
            {
                return atsendsit_;
            }
            set
            {
                if (atsendsit_ == value)
                {
                    return;
                }

                atsendsit_ = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("atsendsit"));
            }
        }
		/// <summary>
		/// Like atsenddoc_id_, reads 0 for both a new object and a NULL column.
		/// </summary>
		int atsaft_id_;       
        public int atsaft_id
        {
            get
            {
                return atsaft_id_;
            }
            set
            {
                if (atsaft_id_ == value)
                {
                    return;
                }

                atsaft_id_ = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("atsaft_id"));
            }
        }
		/// <summary>
		/// Loaded as null when the column is NULL and otherwise passed through toDBDateTime on
		/// write, like the other two dates.
		/// </summary>
		System.DateTime? atreturndt_;       
        public System.DateTime? atreturndt
        {
            get
            {
                return atreturndt_;
            }
            set
            {
                if (atreturndt_ == value)
                {
                    return;
                }

                atreturndt_ = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("atreturndt"));
            }
        }
		string atreturnid_ = "";       
        public string atreturnid
        {
            get
            {
                return atreturnid_;
            }
            set
            {
                if (atreturnid_ == value)
                {
                    return;
                }

                atreturnid_ = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("atreturnid"));
            }
        }
		string utilizador_ = "";       
        public string utilizador
        {
            get
            {
                return utilizador_;
            }
            set
            {
                if (utilizador_ == value)
                {
                    return;
                }

                utilizador_ = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("utilizador"));
            }
        }
		string aplicacao_ = "";       
        public string aplicacao
        {
            get
            {
                return aplicacao_;
            }
            set
            {
                if (aplicacao_ == value)
                {
                    return;
                }

                aplicacao_ = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("aplicacao"));
            }
        }
		string observ_ = "";       
        public string observ
        {
            get
            {
                return observ_;
            }
            set
            {
                if (observ_ == value)
                {
                    return;
                }

                observ_ = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("observ"));
            }
        }
        
        /// <summary>
        /// The setter is public, so changing id redirects later Save, Update and Delete calls to a
        /// different row.
        /// </summary>
        public Int32 id
        {
            get
            {
                return id_;
            }
            set
            {
                if (id_ == value)
                {
                    return;
                }
                
                id_ = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("id"));
            }
        }

        /// <summary>
        /// Leaves every field at its initializer: id -1, strings "", ints 0, dates null.
        /// </summary>
        public ctAtDoc() {
        }

        /// <summary>
        /// Assigns through the public setters, so each argument that differs from the field default
        /// raises PropertyChanged during construction, and id stays -1.
        /// </summary>
        public ctAtDoc(System.DateTime? _atsenddt, System.DateTime? _atsenddocdt, int _atsenddoc_id, string _atsendnum, string _atsendsit, int _atsaft_id, System.DateTime? _atreturndt, string _atreturnid, string _utilizador, string _aplicacao, string _observ) {
			atsenddt = _atsenddt;
			atsenddocdt = _atsenddocdt;
			atsenddoc_id = _atsenddoc_id;
			atsendnum = _atsendnum;
			atsendsit = _atsendsit;
			atsaft_id = _atsaft_id;
			atreturndt = _atreturndt;
			atreturnid = _atreturnid;
			utilizador = _utilizador;
			aplicacao = _aplicacao;
			observ = _observ;
        }

        /// <summary>
        /// Runs on a separate connection built from _connection.ConnectionString, outside the
        /// transaction held by _connection.
        /// </summary>
        public ctAtDoc(symeNex.Models.SqlConnectionTransaction _connection, Int32 _id) {
            using (SqlConnection cn = new SqlConnection(_connection.ConnectionString)) {
                cn.Open();
                using (SqlCommand cmd = new SqlCommand()) {
                    cmd.Connection = cn;
                    cmd.CommandText = "SELECT [id], [atsenddt], [atsenddocdt], [atsenddoc_id], [atsendnum], [atsendsit],[atsaft_id], [atreturndt], [atreturnid], [utilizador], [aplicacao], [observ] FROM [atdoc] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", _id);
                    using (SqlDataReader dr = cmd.ExecuteReader()) {
                        // If no row matches, the loop never runs: IsNew is left as it was and id_
                        // stays -1 rather than _id, so a later Save inserts a new row. If several
                        // rows matched, the last one read would win.
                        while (dr.Read()) {
                            IsNew = false;
							// Writes the backing fields directly, bypassing the setters, so
							// loading raises no PropertyChanged. NULL columns become 0, "" or null
							// by type.
							id_ = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
							atsenddt_ = dr.IsDBNull(dr.GetOrdinal("atsenddt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("atsenddt"));
							atsenddocdt_ = dr.IsDBNull(dr.GetOrdinal("atsenddocdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("atsenddocdt"));
							atsenddoc_id_ = dr.IsDBNull(dr.GetOrdinal("atsenddoc_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("atsenddoc_id"));
							atsendnum_ = dr.IsDBNull(dr.GetOrdinal("atsendnum")) ? "" : dr.GetString(dr.GetOrdinal("atsendnum"));
							atsendsit_ = dr.IsDBNull(dr.GetOrdinal("atsendsit")) ? "" : dr.GetString(dr.GetOrdinal("atsendsit"));
							atsaft_id_ = dr.IsDBNull(dr.GetOrdinal("atsaft_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("atsaft_id"));
							atreturndt_ = dr.IsDBNull(dr.GetOrdinal("atreturndt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("atreturndt"));
							atreturnid_ = dr.IsDBNull(dr.GetOrdinal("atreturnid")) ? "" : dr.GetString(dr.GetOrdinal("atreturnid"));
							utilizador_ = dr.IsDBNull(dr.GetOrdinal("utilizador")) ? "" : dr.GetString(dr.GetOrdinal("utilizador"));
							aplicacao_ = dr.IsDBNull(dr.GetOrdinal("aplicacao")) ? "" : dr.GetString(dr.GetOrdinal("aplicacao"));
							observ_ = dr.IsDBNull(dr.GetOrdinal("observ")) ? "" : dr.GetString(dr.GetOrdinal("observ"));
                        } //while
                    } //dr
                } //cmd
            } //cn
        } //ctAtDoc

        /// <summary>
        /// _insert and _update let a caller limit the outcome. For example, with _insert false and
        /// no matching row, Save does nothing.
        /// </summary>
        public void Save(symeNex.Models.SqlConnectionTransaction _connection, bool _insert = true, bool _update = true) {
            // Set before the query so IsNew reads true if the count throws; a successful count
            // replaces it.
            IsNew = true;

            _connection.Open();
            using (SqlCommand cmd = new SqlCommand()) {
                cmd.Connection = _connection.Connection;
                cmd.Transaction = _connection.Transaction;
                cmd.CommandText = "SELECT COUNT(*) AS NumReg FROM [atdoc] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", id_);
                // A count of 0 gives IsNew true and leads to Insert. A count of 1 or more gives
                // false and leads to Update.
                IsNew = symeNex.Helpers.GlobalHelper.toInt(cmd.ExecuteScalar()) < 1;
            }

            if (IsNew) {
                if (_insert) Insert(_connection);
            } else {
                if (_update) Update(_connection);
            } //IsNew
        } //Save

        /// <summary>
        /// Does not check IsNew or whether a row already has id_, so calling it directly on a
        /// loaded object adds a second row and moves id_ to it.
        /// </summary>
        public void Insert(symeNex.Models.SqlConnectionTransaction _connection) {
            _connection.Open();
            using (SqlCommand cmd = new SqlCommand()) {
                cmd.Connection = _connection.Connection;
                cmd.Transaction = _connection.Transaction;
                // The id column is left out of the insert so the database assigns it. The trailing
                // SELECT returns that value as the single scalar read below.
                cmd.CommandText = "INSERT INTO [atdoc] ([atsenddt], [atsenddocdt], [atsenddoc_id], [atsendnum], [atsendsit], [atsaft_id], [atreturndt], [atreturnid], [utilizador], [aplicacao], [observ]) VALUES (@patsenddt, @patsenddocdt, @patsenddoc_id, @patsendnum, @patsendsit, @patsaft_id, @patreturndt, @patreturnid, @putilizador, @paplicacao, @pobserv) SELECT @@IDENTITY";
                // Parameters are bound by name, so their order need not follow the column list,
                // but each name must match its placeholder.
                cmd.Parameters.AddWithValue("@patsenddt", symeNex.Helpers.GlobalHelper.toDBDateTime(atsenddt_));
                cmd.Parameters.AddWithValue("@patsenddocdt", symeNex.Helpers.GlobalHelper.toDBDateTime(atsenddocdt_));
                cmd.Parameters.AddWithValue("@patsenddoc_id", symeNex.Helpers.GlobalHelper.toDBValue(atsenddoc_id_));
                cmd.Parameters.AddWithValue("@patsendnum", symeNex.Helpers.GlobalHelper.toDBValue(atsendnum_));
                cmd.Parameters.AddWithValue("@patsendsit", symeNex.Helpers.GlobalHelper.toDBValue(atsendsit_));
                cmd.Parameters.AddWithValue("@patsaft_id", symeNex.Helpers.GlobalHelper.toDBValue(atsaft_id_));
                cmd.Parameters.AddWithValue("@patreturndt", symeNex.Helpers.GlobalHelper.toDBDateTime(atreturndt_));
                cmd.Parameters.AddWithValue("@patreturnid", symeNex.Helpers.GlobalHelper.toDBValue(atreturnid_));
                cmd.Parameters.AddWithValue("@putilizador", symeNex.Helpers.GlobalHelper.toDBValue(utilizador_));
                cmd.Parameters.AddWithValue("@paplicacao", symeNex.Helpers.GlobalHelper.toDBValue(aplicacao_));
                cmd.Parameters.AddWithValue("@pobserv", symeNex.Helpers.GlobalHelper.toDBValue(observ_));

                // Assigned to the field, not the property, so no PropertyChanged is raised for id.
                // IsNew is not changed here.
                id_ = symeNex.Helpers.GlobalHelper.toInt(cmd.ExecuteScalar());
                HasChanges = false;
            } //cmd
        } //Insert

        /// <summary>
        /// Writes every column whether or not it changed. If no row has id_, zero rows are affected
        /// and the count is not checked, so nothing signals it.
        /// </summary>
        public void Update(symeNex.Models.SqlConnectionTransaction _connection) {
            _connection.Open();
            using (SqlCommand cmd = new SqlCommand()) {
                cmd.Connection = _connection.Connection;
                cmd.Transaction = _connection.Transaction;
                cmd.CommandText = "UPDATE [atdoc] SET [atsenddt] = @patsenddt, [atsenddocdt] = @patsenddocdt, [atsenddoc_id] = @patsenddoc_id, [atsendnum] = @patsendnum, [atsendsit] = @patsendsit, [atsaft_id] = @patsaft_id, [atreturndt] = @patreturndt, [atreturnid] = @patreturnid, [utilizador] = @putilizador, [aplicacao] = @paplicacao, [observ] = @pobserv WHERE [id] = @pid";
                // The key that selects the row; every other parameter supplies a new column value.
                cmd.Parameters.AddWithValue("@pid", symeNex.Helpers.GlobalHelper.toDBValue(id_));
                cmd.Parameters.AddWithValue("@patsenddt", symeNex.Helpers.GlobalHelper.toDBDateTime(atsenddt_));
                cmd.Parameters.AddWithValue("@patsenddocdt", symeNex.Helpers.GlobalHelper.toDBDateTime(atsenddocdt_));
                cmd.Parameters.AddWithValue("@patsenddoc_id", symeNex.Helpers.GlobalHelper.toDBValue(atsenddoc_id_));
                cmd.Parameters.AddWithValue("@patsendnum", symeNex.Helpers.GlobalHelper.toDBValue(atsendnum_));
                cmd.Parameters.AddWithValue("@patsendsit", symeNex.Helpers.GlobalHelper.toDBValue(atsendsit_));
                cmd.Parameters.AddWithValue("@patsaft_id", symeNex.Helpers.GlobalHelper.toDBValue(atsaft_id_));
                cmd.Parameters.AddWithValue("@patreturndt", symeNex.Helpers.GlobalHelper.toDBDateTime(atreturndt_));
                cmd.Parameters.AddWithValue("@patreturnid", symeNex.Helpers.GlobalHelper.toDBValue(atreturnid_));
                cmd.Parameters.AddWithValue("@putilizador", symeNex.Helpers.GlobalHelper.toDBValue(utilizador_));
                cmd.Parameters.AddWithValue("@paplicacao", symeNex.Helpers.GlobalHelper.toDBValue(aplicacao_));
                cmd.Parameters.AddWithValue("@pobserv", symeNex.Helpers.GlobalHelper.toDBValue(observ_));

                cmd.ExecuteNonQuery();
                HasChanges = false;
            } //cmd
        } //Update

        /// <summary>
        /// Removes only the row with the current id_. The object's fields, including id_, are left
        /// as they were.
        /// </summary>
        public void Delete(symeNex.Models.SqlConnectionTransaction _connection) {
            _connection.Open();
            using (SqlCommand cmd = new SqlCommand()) {
                cmd.Connection = _connection.Connection;
                cmd.Transaction = _connection.Transaction;
                cmd.CommandText = "DELETE FROM [atdoc] WHERE [id] = @pid";
                // After deletion a later Save finds no row with this id and inserts the data again
                // under a new identity.
                cmd.Parameters.AddWithValue("@pid", id_);
                cmd.ExecuteNonQuery();
                // Cleared even though the object now describes a row that no longer exists.
                HasChanges = false;
            } //cmd
        } //Delete

    } //ctAtDoc
}
