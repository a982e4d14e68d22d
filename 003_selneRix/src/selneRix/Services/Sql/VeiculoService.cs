/*
 * Reads and writes rows of the [veiculos] table as Veiculo objects, using ADO.NET commands with
 * named parameters. Get, New, Exists and GetList each open and dispose their own SqlConnection
 * from a connection string. Save, Insert, Update and Delete run on the connection and transaction
 * held by a SqlConnectionTransaction, calling its Open before each command. Every object built
 * from a row is marked IsNew false, IsEditMode true and HasChanges false. Save chooses Insert or
 * Update by checking, inside the same transaction, whether a row with the object's id exists. The
 * SELECT lists, the reader mappings and the INSERT and UPDATE parameter lists name the same 24
 * data columns plus id, so a column change must be made in all of them.
 */
using symeNex.Helpers;
using symeNex.Models;
using selneRix.Models;

using System.Collections.Generic;
using System.Data.SqlClient;

namespace selneRix.Services.Sql {

    /// <summary>
    /// A static class, so the write methods act as extensions on Veiculo, while the readers are
    /// generic over any Veiculo subtype with a parameterless constructor.
    /// </summary>
    public static class VeiculoService {

        /// <summary>
        /// Returns the stored vehicle with this id, or a freshly constructed T when Get returns
        /// null. Get returns null for a blank connection string, for an id of zero or below, or
        /// when no row matches, so this method never returns null. A fresh object keeps whatever
        /// flag values T's constructor gives it.
        /// </summary>
        public static T New<T>(string connectionString_, int id_) where T : Veiculo, new() {

            T o = Get<T>(connectionString_, id_);

            if (o == null) {

                o = new T();
            }

            return o;
        }

        /// <summary>
        /// Uses the same fallback as the id overload, but looks up by matricula. It then always
        /// writes matricula_ onto the result, so a freshly constructed object already carries the
        /// searched value.
        /// </summary>
        public static T New<T>(string connectionString_, string matricula_) where T : Veiculo, new() {

            T o = Get<T>(connectionString_, matricula_);

            if (o == null) {

                o = new T();
            }

            o.matricula = matricula_;

            return o;
        }

        /// <summary>
        /// Loads one vehicle by key into a new T. Returns null without touching the database when
        /// the connection string is blank or id_ is zero or negative, and also returns null when no
        /// row matches.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_) where T : Veiculo, new() {

            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) {

                return null;
            }

            T objT = null;

            // A dedicated connection is opened and disposed here, so this read runs outside any
            // caller's transaction.
            using (SqlConnection cn = new SqlConnection(connectionString_)) {

                cn.Open();

                using (SqlCommand cm = new SqlCommand()) {

                    cm.Connection = cn;

                    cm.CommandText = "SELECT [id], [matricula], [matriculadt], [matriculapridt], [marca], [modelo], [motor], [cilindrada], [combustivel], [caixa], [quadro], [lugares], [tipo], [categoria], [cor], [cororiginal], [pneusfrt], [pneusret], [proprietario_id], [proprietario], [observ], [entidade_id], [entidade], [matriculapais], [matriculaactdt] FROM [veiculos] WHERE [id] = @pid";
                    cm.Parameters.AddWithValue("@pid", id_);

                    using (SqlDataReader r = cm.ExecuteReader()) {

                        // HasRows is checked first so that an empty result leaves objT null
                        // instead of producing an empty object.
                        if (r != null && r.HasRows) {

                            // Only one T is created. If several rows came back, the loop would
                            // overwrite its fields row by row, and the last row read would win.
                            objT = new T();

                            while (r.Read()) {

                                // Columns are located by name with GetOrdinal, which throws for a
                                // name missing from the SELECT list. NULL integers become 0 and
                                // NULL dates become null, while text goes through
                                // GlobalHelper.toString, and that helper decides how DBNull is
                                // handled.
                                objT.id = r.IsDBNull(r.GetOrdinal("id")) ? 0 : r.GetInt32(r.GetOrdinal("id"));
                                objT.matricula = GlobalHelper.toString(r["matricula"]);
                                objT.matriculadt = r.IsDBNull(r.GetOrdinal("matriculadt")) ? default(System.DateTime?) : r.GetDateTime(r.GetOrdinal("matriculadt"));
                                objT.matriculapridt = r.IsDBNull(r.GetOrdinal("matriculapridt")) ? default(System.DateTime?) : r.GetDateTime(r.GetOrdinal("matriculapridt"));
                                objT.marca = GlobalHelper.toString(r["marca"]);
                                objT.modelo = GlobalHelper.toString(r["modelo"]);
                                objT.motor = GlobalHelper.toString(r["motor"]);
                                objT.cilindrada = r.IsDBNull(r.GetOrdinal("cilindrada")) ? 0 : r.GetInt32(r.GetOrdinal("cilindrada"));
                                objT.combustivel = GlobalHelper.toString(r["combustivel"]);
                                objT.caixa = GlobalHelper.toString(r["caixa"]);
                                objT.quadro = GlobalHelper.toString(r["quadro"]);
                                objT.lugares = r.IsDBNull(r.GetOrdinal("lugares")) ? 0 : r.GetInt32(r.GetOrdinal("lugares"));
                                objT.tipo = GlobalHelper.toString(r["tipo"]);
                                objT.categoria = GlobalHelper.toString(r["categoria"]);
                                objT.cor = GlobalHelper.toString(r["cor"]);
                                objT.cororiginal = GlobalHelper.toString(r["cororiginal"]);
                                objT.pneusfrt = GlobalHelper.toString(r["pneusfrt"]);
                                objT.pneusret = GlobalHelper.toString(r["pneusret"]);
                                objT.proprietario_id = r.IsDBNull(r.GetOrdinal("proprietario_id")) ? 0 : r.GetInt32(r.GetOrdinal("proprietario_id"));
                                objT.proprietario = GlobalHelper.toString(r["proprietario"]);
                                objT.observ = GlobalHelper.toString(r["observ"]);
                                objT.entidade_id = r.IsDBNull(r.GetOrdinal("entidade_id")) ? 0 : r.GetInt32(r.GetOrdinal("entidade_id"));
                                objT.entidade = GlobalHelper.toString(r["entidade"]);
                                objT.matriculapais = GlobalHelper.toString(r["matriculapais"]);
                                objT.matriculaactdt = r.IsDBNull(r.GetOrdinal("matriculaactdt")) ? default(System.DateTime?) : r.GetDateTime(r.GetOrdinal("matriculaactdt"));

                                // Marks the object as a loaded, unchanged record. Save does not
                                // read this IsNew value; it recomputes IsNew from the database.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                            }
                        }

                        // Returning inside the using blocks still disposes the reader, the command
                        // and the connection before the caller receives objT.
                        return objT;
                    }
                }
            }
        }

        /// <summary>
        /// Works like the id overload but filters on [matricula]. A null, empty or whitespace-only
        /// matricula_ returns null without running a query.
        /// </summary>
        public static T Get<T>(string connectionString_, string matricula_) where T : Veiculo, new() {

            if (string.IsNullOrWhiteSpace(connectionString_) || string.IsNullOrWhiteSpace(matricula_)) {

                return null;
            }

            T objT = null;

            using (SqlConnection cn = new SqlConnection(connectionString_)) {

                cn.Open();

                using (SqlCommand cm = new SqlCommand()) {

                    cm.Connection = cn;

                    cm.CommandText = "SELECT [id], [matricula], [matriculadt], [matriculapridt], [marca], [modelo], [motor], [cilindrada], [combustivel], [caixa], [quadro], [lugares], [tipo], [categoria], [cor], [cororiginal], [pneusfrt], [pneusret], [proprietario_id], [proprietario], [observ], [entidade_id], [entidade], [matriculapais], [matriculaactdt] FROM [veiculos] WHERE [matricula] = @pmatricula";
                    cm.Parameters.AddWithValue("@pmatricula", matricula_);

                    using (SqlDataReader r = cm.ExecuteReader()) {

                        if (r != null && r.HasRows) {

                            // This code does not require matricula to be unique. When several rows
                            // share it, the single T ends up holding the last row the reader
                            // returns, and the query has no ORDER BY to decide which row that is.
                            objT = new T();

                            while (r.Read()) {

                                objT.id = r.IsDBNull(r.GetOrdinal("id")) ? 0 : r.GetInt32(r.GetOrdinal("id"));
                                objT.matricula = GlobalHelper.toString(r["matricula"]);
                                objT.matriculadt = r.IsDBNull(r.GetOrdinal("matriculadt")) ? default(System.DateTime?) : r.GetDateTime(r.GetOrdinal("matriculadt"));
                                objT.matriculapridt = r.IsDBNull(r.GetOrdinal("matriculapridt")) ? default(System.DateTime?) : r.GetDateTime(r.GetOrdinal("matriculapridt"));
                                objT.marca = GlobalHelper.toString(r["marca"]);
                                objT.modelo = GlobalHelper.toString(r["modelo"]);
                                objT.motor = GlobalHelper.toString(r["motor"]);
                                objT.cilindrada = r.IsDBNull(r.GetOrdinal("cilindrada")) ? 0 : r.GetInt32(r.GetOrdinal("cilindrada"));
                                objT.combustivel = GlobalHelper.toString(r["combustivel"]);
                                objT.caixa = GlobalHelper.toString(r["caixa"]);
                                objT.quadro = GlobalHelper.toString(r["quadro"]);
                                objT.lugares = r.IsDBNull(r.GetOrdinal("lugares")) ? 0 : r.GetInt32(r.GetOrdinal("lugares"));
                                objT.tipo = GlobalHelper.toString(r["tipo"]);
                                objT.categoria = GlobalHelper.toString(r["categoria"]);
                                objT.cor = GlobalHelper.toString(r["cor"]);
                                objT.cororiginal = GlobalHelper.toString(r["cororiginal"]);
                                objT.pneusfrt = GlobalHelper.toString(r["pneusfrt"]);
                                objT.pneusret = GlobalHelper.toString(r["pneusret"]);
                                objT.proprietario_id = r.IsDBNull(r.GetOrdinal("proprietario_id")) ? 0 : r.GetInt32(r.GetOrdinal("proprietario_id"));
                                objT.proprietario = GlobalHelper.toString(r["proprietario"]);
                                objT.observ = GlobalHelper.toString(r["observ"]);
                                objT.entidade_id = r.IsDBNull(r.GetOrdinal("entidade_id")) ? 0 : r.GetInt32(r.GetOrdinal("entidade_id"));
                                objT.entidade = GlobalHelper.toString(r["entidade"]);
                                objT.matriculapais = GlobalHelper.toString(r["matriculapais"]);
                                objT.matriculaactdt = r.IsDBNull(r.GetOrdinal("matriculaactdt")) ? default(System.DateTime?) : r.GetDateTime(r.GetOrdinal("matriculaactdt"));

                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                            }
                        }

                        return objT;
                    }
                }
            }
        }

        /// <summary>
        /// Counts rows with this id on its own connection and returns true for a count above zero.
        /// Unlike Get, it has no guard, so a blank connection string or a non-positive id is not
        /// screened out here.
        /// </summary>
        public static bool Exists(string connectionString_, int id_) {

            using (SqlConnection cn = new SqlConnection(connectionString_)) {

                cn.Open();

                using (SqlCommand cm = new SqlCommand()) {

                    cm.Connection = cn;

                    cm.CommandText = "SELECT COUNT(*) FROM [veiculos] WHERE [id] = @pid";
                    cm.Parameters.AddWithValue("@pid", id_);

                    // ExecuteScalar returns the COUNT(*) value, which GlobalHelper.toInt converts.
                    // For example, one matching row gives 1 > 0, which is true.
                    return GlobalHelper.toInt(cm.ExecuteScalar()) > 0;
                }
            }
        }

        /// <summary>
        /// The matricula counterpart of Exists. With duplicate rows the count can exceed 1, and the
        /// result is still simply true.
        /// </summary>
        public static bool Exists(string connectionString_, string matricula_) {

            using (SqlConnection cn = new SqlConnection(connectionString_)) {

                cn.Open();

                using (SqlCommand cm = new SqlCommand()) {

                    cm.Connection = cn;

                    cm.CommandText = "SELECT COUNT(*) FROM [veiculos] WHERE [matricula] = @pmatricula";
                    cm.Parameters.AddWithValue("@pmatricula", matricula_);

                    return GlobalHelper.toInt(cm.ExecuteScalar()) > 0;
                }
            }
        }

        /// <summary>
        /// Validates the object, then chooses Insert or Update by what the database holds rather
        /// than by the object's own flags. An object whose id matches no row is inserted; one whose
        /// id matches a row is updated.
        /// </summary>
        public static void Save(this Veiculo objT, SqlConnectionTransaction connection_) {

            // HasErrors is a Veiculo member. When it is true, nothing is written and a general
            // Exception carrying a Portuguese message is thrown.
            if (objT.HasErrors) {

                throw new System.Exception("Existem campos com valores nulos ou inválidos!");
            }

            // IsNew is overwritten here before branching, so a value the caller set has no effect.
            // The check runs in connection_'s transaction, so it sees rows inserted earlier in
            // that same transaction.
            objT.IsNew = !ExistsInTransaction(connection_, objT.id);

            if (objT.IsNew) {

                Insert(objT, connection_);
            }
            else {

                Update(objT, connection_);
            }
        }

        /// <summary>
        /// A transaction-bound version of Exists(int). It reuses connection_'s connection and
        /// transaction instead of opening a new connection. Save reaches connection_.Open twice on
        /// one call: once here and again in Insert or Update.
        /// </summary>
        private static bool ExistsInTransaction(SqlConnectionTransaction connection_, int id_) {

            connection_.Open();

            using (SqlCommand cm = new SqlCommand()) {

                cm.Connection = connection_.Connection;
                // SqlCommand needs its Transaction set whenever its connection has a pending local
                // transaction; without it, executing the command throws. The same assignment
                // appears in Insert, Update and Delete.
                cm.Transaction = connection_.Transaction;

                cm.CommandText = "SELECT COUNT(*) FROM [veiculos] WHERE [id] = @pid";
                cm.Parameters.AddWithValue("@pid", id_);

                return GlobalHelper.toInt(cm.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Writes the object as a new row and stores the generated key in id. It can be called
        /// directly or through Save, and it repeats the HasErrors check so that a direct call is
        /// also validated.
        /// </summary>
        public static void Insert(this Veiculo objT, SqlConnectionTransaction connection_) {

            if (objT.HasErrors) {

                throw new System.Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();

            using (SqlCommand cm = new SqlCommand()) {

                cm.Connection = connection_.Connection;
                cm.Transaction = connection_.Transaction;

                // [id] is left out of the column list so the database assigns it. The trailing
                // SELECT @@IDENTITY returns the last identity value generated in this session, and
                // ExecuteScalar reads it as the single scalar result.
                cm.CommandText = "INSERT INTO [veiculos] ([matricula], [matriculadt], [matriculapridt], [marca], [modelo], [motor], [cilindrada], [combustivel], [caixa], [quadro], [lugares], [tipo], [categoria], [cor], [cororiginal], [pneusfrt], [pneusret], [proprietario_id], [proprietario], [observ], [entidade_id], [entidade], [matriculapais], [matriculaactdt]) VALUES (@pmatricula, @pmatriculadt, @pmatriculapridt, @pmarca, @pmodelo, @pmotor, @pcilindrada, @pcombustivel, @pcaixa, @pquadro, @plugares, @ptipo, @pcategoria, @pcor, @pcororiginal, @ppneusfrt, @ppneusret, @pproprietario_id, @pproprietario, @pobserv, @pentidade_id, @pentidade, @pmatriculapais, @pmatriculaactdt) SELECT @@IDENTITY";
                // Each field passes through the toDBValue extension for its type, and the three
                // date fields use toDBDateTime instead. The values are then bound by parameter
                // name.
                cm.Parameters.AddWithValue("@pmatricula", objT.matricula.toDBValue());
                cm.Parameters.AddWithValue("@pmatriculadt", objT.matriculadt.toDBDateTime());
                cm.Parameters.AddWithValue("@pmatriculapridt", objT.matriculapridt.toDBDateTime());
                cm.Parameters.AddWithValue("@pmarca", objT.marca.toDBValue());
                cm.Parameters.AddWithValue("@pmodelo", objT.modelo.toDBValue());
                cm.Parameters.AddWithValue("@pmotor", objT.motor.toDBValue());
                cm.Parameters.AddWithValue("@pcilindrada", objT.cilindrada.toDBValue());
                cm.Parameters.AddWithValue("@pcombustivel", objT.combustivel.toDBValue());
                cm.Parameters.AddWithValue("@pcaixa", objT.caixa.toDBValue());
                cm.Parameters.AddWithValue("@pquadro", objT.quadro.toDBValue());
                cm.Parameters.AddWithValue("@plugares", objT.lugares.toDBValue());
                cm.Parameters.AddWithValue("@ptipo", objT.tipo.toDBValue());
                cm.Parameters.AddWithValue("@pcategoria", objT.categoria.toDBValue());
                cm.Parameters.AddWithValue("@pcor", objT.cor.toDBValue());
                cm.Parameters.AddWithValue("@pcororiginal", objT.cororiginal.toDBValue());
                cm.Parameters.AddWithValue("@ppneusfrt", objT.pneusfrt.toDBValue());
                cm.Parameters.AddWithValue("@ppneusret", objT.pneusret.toDBValue());
                cm.Parameters.AddWithValue("@pproprietario_id", objT.proprietario_id.toDBValue());
                cm.Parameters.AddWithValue("@pproprietario", objT.proprietario.toDBValue());
                cm.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());
                cm.Parameters.AddWithValue("@pentidade_id", objT.entidade_id.toDBValue());
                cm.Parameters.AddWithValue("@pentidade", objT.entidade.toDBValue());
                cm.Parameters.AddWithValue("@pmatriculapais", objT.matriculapais.toDBValue());
                cm.Parameters.AddWithValue("@pmatriculaactdt", objT.matriculaactdt.toDBDateTime());

                // The returned identity is converted with toInt and written back to id. After
                // this, Update and Delete can target the new row by id within the same
                // transaction.
                objT.id = cm.ExecuteScalar().toInt();

                // Flags are reset to a saved, unchanged state at once. If the transaction is later
                // rolled back, the object still carries the new id and these flags.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Rewrites every data column of the row whose [id] equals objT.id, inside connection_'s
        /// transaction. The row count from ExecuteNonQuery is not read, so an id that matches no
        /// row changes nothing and raises nothing.
        /// </summary>
        public static void Update(this Veiculo objT, SqlConnectionTransaction connection_) {

            if (objT.HasErrors) {

                throw new System.Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();

            using (SqlCommand cm = new SqlCommand()) {

                cm.Connection = connection_.Connection;
                cm.Transaction = connection_.Transaction;

                cm.CommandText = "UPDATE [veiculos] SET [matricula] = @pmatricula, [matriculadt] = @pmatriculadt, [matriculapridt] = @pmatriculapridt, [marca] = @pmarca, [modelo] = @pmodelo, [motor] = @pmotor, [cilindrada] = @pcilindrada, [combustivel] = @pcombustivel, [caixa] = @pcaixa, [quadro] = @pquadro, [lugares] = @plugares, [tipo] = @ptipo, [categoria] = @pcategoria, [cor] = @pcor, [cororiginal] = @pcororiginal, [pneusfrt] = @ppneusfrt, [pneusret] = @ppneusret, [proprietario_id] = @pproprietario_id, [proprietario] = @pproprietario, [observ] = @pobserv, [entidade_id] = @pentidade_id, [entidade] = @pentidade, [matriculapais] = @pmatriculapais, [matriculaactdt] = @pmatriculaactdt WHERE [id] = @pid";
                // SqlClient binds parameters by name, so their order here does not matter. @pid is
                // used only in the WHERE clause; [id] itself is never changed.
                cm.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                cm.Parameters.AddWithValue("@pmatricula", objT.matricula.toDBValue());
                cm.Parameters.AddWithValue("@pmatriculadt", objT.matriculadt.toDBDateTime());
                cm.Parameters.AddWithValue("@pmatriculapridt", objT.matriculapridt.toDBDateTime());
                cm.Parameters.AddWithValue("@pmarca", objT.marca.toDBValue());
                cm.Parameters.AddWithValue("@pmodelo", objT.modelo.toDBValue());
                cm.Parameters.AddWithValue("@pmotor", objT.motor.toDBValue());
                cm.Parameters.AddWithValue("@pcilindrada", objT.cilindrada.toDBValue());
                cm.Parameters.AddWithValue("@pcombustivel", objT.combustivel.toDBValue());
                cm.Parameters.AddWithValue("@pcaixa", objT.caixa.toDBValue());
                cm.Parameters.AddWithValue("@pquadro", objT.quadro.toDBValue());
                cm.Parameters.AddWithValue("@plugares", objT.lugares.toDBValue());
                cm.Parameters.AddWithValue("@ptipo", objT.tipo.toDBValue());
                cm.Parameters.AddWithValue("@pcategoria", objT.categoria.toDBValue());
                cm.Parameters.AddWithValue("@pcor", objT.cor.toDBValue());
                cm.Parameters.AddWithValue("@pcororiginal", objT.cororiginal.toDBValue());
                cm.Parameters.AddWithValue("@ppneusfrt", objT.pneusfrt.toDBValue());
                cm.Parameters.AddWithValue("@ppneusret", objT.pneusret.toDBValue());
                cm.Parameters.AddWithValue("@pproprietario_id", objT.proprietario_id.toDBValue());
                cm.Parameters.AddWithValue("@pproprietario", objT.proprietario.toDBValue());
                cm.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());
                cm.Parameters.AddWithValue("@pentidade_id", objT.entidade_id.toDBValue());
                cm.Parameters.AddWithValue("@pentidade", objT.entidade.toDBValue());
                cm.Parameters.AddWithValue("@pmatriculapais", objT.matriculapais.toDBValue());
                cm.Parameters.AddWithValue("@pmatriculaactdt", objT.matriculaactdt.toDBDateTime());

                cm.ExecuteNonQuery();

                // IsNew is left as it is. When the call comes through Save, Save has already set
                // IsNew to false before choosing this path.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes the row with objT.id inside connection_'s transaction. There is no HasErrors
        /// check, so an object with invalid fields can still be deleted. Afterwards IsEditMode and
        /// HasChanges are false, while id and IsNew keep their values.
        /// </summary>
        public static void Delete(this Veiculo objT, SqlConnectionTransaction connection_) {

            connection_.Open();

            using (SqlCommand cm = new SqlCommand()) {

                cm.Connection = connection_.Connection;
                cm.Transaction = connection_.Transaction;

                cm.CommandText = "DELETE FROM [veiculos] WHERE [id] = @pid";
                cm.Parameters.AddWithValue("@pid", objT.id);

                cm.ExecuteNonQuery();

                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Returns how many [obras] rows reference this vehicle's id, counting every such row with
        /// no further filter. It returns 0 without querying when id is zero or negative.
        /// </summary>
        public static int HasObrasAtivas(this Veiculo objT, SqlConnectionTransaction connection_) {

            if (objT.id > 0) {

                // Only the connection string is taken from connection_. The count runs on a new
                // connection that is not part of connection_'s transaction.
                using (SqlConnection cn = new SqlConnection(connection_.ConnectionString)) {

                    cn.Open();

                    using (SqlCommand cm = new SqlCommand()) {

                        cm.Connection = cn;

                        cm.CommandText = "SELECT COUNT(*) FROM [obras] WHERE [veiculo_id] = @pid";
                        cm.Parameters.AddWithValue("@pid", objT.id);

                        return GlobalHelper.toInt(cm.ExecuteScalar());
                    }
                }
            }

            return 0;
        }

        /// <summary>
        /// Returns the vehicles matching the optional clauses as base Veiculo objects, never as a
        /// subtype. Returns null, not an empty list, when the query yields no rows.
        /// </summary>
        public static List<Veiculo> GetList(string connectionString_, string where_ = null, string order_ = null) {

            List<Veiculo> lObjT = null;

            using (SqlConnection cn = new SqlConnection(connectionString_)) {

                cn.Open();

                using (SqlCommand cm = new SqlCommand()) {

                    cm.Connection = cn;

                    cm.CommandText = "SELECT [id], [matricula], [matriculadt], [matriculapridt], [marca], [modelo], [motor], [cilindrada], [combustivel], [caixa], [quadro], [lugares], [tipo], [categoria], [cor], [cororiginal], [pneusfrt], [pneusret], [proprietario_id], [proprietario], [observ], [entidade_id], [entidade], [matriculapais], [matriculaactdt] FROM [veiculos]";

                    // where_ is appended verbatim after a space, so it must be a complete clause
                    // including its keyword. For example, where_ "WHERE [lugares] > 5" with order_
                    // "ORDER BY [matricula]" gives "... FROM [veiculos] WHERE [lugares] > 5 ORDER
                    // BY [matricula]".
                    if (!string.IsNullOrEmpty(where_)) {

                        cm.CommandText += " " + where_;
                    }

                    // order_ is appended after where_ in the same raw way, so it must carry its
                    // own ORDER BY keyword and must come after any filter.
                    if (!string.IsNullOrEmpty(order_)) {

                        cm.CommandText += " " + order_;
                    }

                    using (SqlDataReader r = cm.ExecuteReader()) {

                        if (r != null && r.HasRows) {

                            // The list is created only when rows exist, so callers must handle a
                            // null result.
                            lObjT = new List<Veiculo>();

                            while (r.Read()) {

                                // Unlike Get, text columns are mapped inline here: NULL becomes an
                                // empty string, and non-null values are read with GetString, which
                                // expects a string-typed column.
                                Veiculo objT = new Veiculo {

                                    id = r.IsDBNull(r.GetOrdinal("id")) ? 0 : r.GetInt32(r.GetOrdinal("id")),
                                    matricula = r.IsDBNull(r.GetOrdinal("matricula")) ? "" : r.GetString(r.GetOrdinal("matricula")),
                                    matriculadt = r.IsDBNull(r.GetOrdinal("matriculadt")) ? default(System.DateTime?) : r.GetDateTime(r.GetOrdinal("matriculadt")),
                                    matriculapridt = r.IsDBNull(r.GetOrdinal("matriculapridt")) ? default(System.DateTime?) : r.GetDateTime(r.GetOrdinal("matriculapridt")),
                                    marca = r.IsDBNull(r.GetOrdinal("marca")) ? "" : r.GetString(r.GetOrdinal("marca")),
                                    modelo = r.IsDBNull(r.GetOrdinal("modelo")) ? "" : r.GetString(r.GetOrdinal("modelo")),
                                    motor = r.IsDBNull(r.GetOrdinal("motor")) ? "" : r.GetString(r.GetOrdinal("motor")),
                                    cilindrada = r.IsDBNull(r.GetOrdinal("cilindrada")) ? 0 : r.GetInt32(r.GetOrdinal("cilindrada")),
                                    combustivel = r.IsDBNull(r.GetOrdinal("combustivel")) ? "" : r.GetString(r.GetOrdinal("combustivel")),
                                    caixa = r.IsDBNull(r.GetOrdinal("caixa")) ? "" : r.GetString(r.GetOrdinal("caixa")),
                                    quadro = r.IsDBNull(r.GetOrdinal("quadro")) ? "" : r.GetString(r.GetOrdinal("quadro")),
                                    lugares = r.IsDBNull(r.GetOrdinal("lugares")) ? 0 : r.GetInt32(r.GetOrdinal("lugares")),
                                    tipo = r.IsDBNull(r.GetOrdinal("tipo")) ? "" : r.GetString(r.GetOrdinal("tipo")),
                                    categoria = r.IsDBNull(r.GetOrdinal("categoria")) ? "" : r.GetString(r.GetOrdinal("categoria")),
                                    cor = r.IsDBNull(r.GetOrdinal("cor")) ? "" : r.GetString(r.GetOrdinal("cor")),
                                    cororiginal = r.IsDBNull(r.GetOrdinal("cororiginal")) ? "" : r.GetString(r.GetOrdinal("cororiginal")),
                                    pneusfrt = r.IsDBNull(r.GetOrdinal("pneusfrt")) ? "" : r.GetString(r.GetOrdinal("pneusfrt")),
                                    pneusret = r.IsDBNull(r.GetOrdinal("pneusret")) ? "" : r.GetString(r.GetOrdinal("pneusret")),
                                    proprietario_id = r.IsDBNull(r.GetOrdinal("proprietario_id")) ? 0 : r.GetInt32(r.GetOrdinal("proprietario_id")),
                                    proprietario = r.IsDBNull(r.GetOrdinal("proprietario")) ? "" : r.GetString(r.GetOrdinal("proprietario")),
                                    observ = r.IsDBNull(r.GetOrdinal("observ")) ? "" : r.GetString(r.GetOrdinal("observ")),
                                    entidade_id = r.IsDBNull(r.GetOrdinal("entidade_id")) ? 0 : r.GetInt32(r.GetOrdinal("entidade_id")),
                                    entidade = r.IsDBNull(r.GetOrdinal("entidade")) ? "" : r.GetString(r.GetOrdinal("entidade")),
                                    matriculapais = r.IsDBNull(r.GetOrdinal("matriculapais")) ? "" : r.GetString(r.GetOrdinal("matriculapais")),
                                    matriculaactdt = r.IsDBNull(r.GetOrdinal("matriculaactdt")) ? default(System.DateTime?) : r.GetDateTime(r.GetOrdinal("matriculaactdt")),
                                    IsNew = false,
                                    IsEditMode = true,
                                    HasChanges = false
                                };

                                lObjT.Add(objT);
                            }
                        }

                        return lObjT;
                    }
                }
            }
        }
    }
}
