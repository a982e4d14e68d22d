using symeNex.Models;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using symeNex.Helpers;
using symeNex.Enumerators;

namespace selneRix.Services.Sql
{

        #region Controlo
    /// <summary>
    /// Classe de Acesso aos dados para [Controlo].
    /// </summary>
    public static class ControloService
    {

        /// <summary>
        /// Cria uma instancia de [Controlo] na ligação a dados.
        /// </summary>
        /// <typeparam name="T">Tipo de classe de [Controlo].</typeparam>
        /// <param name="codigo_">Código/chave de [Controlo].</param>
        /// <param name="datatrabalho_">Data de trabalho.</param>
        /// <returns>Instancia do tipo.</returns>
        public static T New<T>(string connectionString_, ControloCodigo codigo_, int posto_id_=0, DateTime? datatrabalho_ = null)
            where T : Controlo, new()
        {
            T obj = Get<T>(connectionString_, codigo_, posto_id_, datatrabalho_);
            if (obj == null)
            {
                obj = new T();
                // If no default exists for the code, a fallback keyed by "--" and the code is
                // used. In that case nome, opnum and optxt keep the values Controlo itself starts
                // with.
                var padrao = Controlo.GetDefault(codigo_) ?? new Controlo { ano = "--", codigo = codigo_ };
                if (padrao != null)
                {
                    obj = new T();
                    // Uses the same year conversion as Get, so the row saved here is the one the
                    // next Get with this date finds.
                    obj.ano = datatrabalho_ == null ? padrao.ano : datatrabalho_.ano();
                    obj.posto_id = posto_id_;
                    obj.codigo = padrao.codigo;
                    obj.nome = padrao.nome;
                    obj.opnum = padrao.opnum;
                    obj.optxt = padrao.optxt;

                    // The new row is written at once on its own SqlConnectionTransaction built
                    // from the connection string, not on any caller's transaction. Later lookups
                    // with the same key then find it instead of building defaults again.
                    obj.Save(new SqlConnectionTransaction(connectionString_));
                }
            }
            return obj;
        }

        /// <summary>
        /// Same as the date-based New, but keyed by an explicit year string instead of one derived
        /// from a date.
        /// </summary>
        public static T New<T>(string connectionString_, ControloCodigo codigo_, int posto_id_, string ano_)
            where T : Controlo, new()
        {
            T obj = Get<T>(connectionString_, codigo_, posto_id_, ano_);
            if (obj == null)
            {
                obj = new T();
                var padrao = Controlo.GetDefault(codigo_) ?? new Controlo { ano = "--", codigo = codigo_ };
                if (padrao != null)
                {
                    obj = new T();
                    // Unlike the date overload, ano_ is stored as given. A caller wanting the
                    // yearless row must pass "--" itself.
                    obj.ano = ano_;
                    obj.posto_id = posto_id_;
                    obj.codigo = padrao.codigo;
                    obj.nome = padrao.nome;
                    obj.opnum = padrao.opnum;
                    obj.optxt = padrao.optxt;

                    obj.Save(new SqlConnectionTransaction(connectionString_));
                }
            }
            return obj;
        }

        /// <summary>
        /// Obtem uma instancia de [Controlo] na ligação a dados, podendo ser nula se o registo não existir.
        /// </summary>
        /// <typeparam name="T">Tipo de classe de [Controlo].</typeparam>
        /// <param name="connectionString_">Ligação a dados.</param>
        /// <param name="codigo_">Código/chave de [Controlo].</param>
        /// <param name="datatrabalho_">Data de trabalho.</param>
        /// <returns>Instancia do tipo ou null, caso não exista.</returns>
        public static T Get<T>(string connectionString_, ControloCodigo codigo_, int posto_id_, DateTime? datatrabalho_)
            where T : Controlo, new()
        {
            // A null date maps to the year key "--", the single row shared by controls that are
            // not tied to a year. New uses the same mapping, so lookup and insert always agree on
            // the key.
            return Get<T>(connectionString_, codigo_, posto_id_, datatrabalho_ == null ? "--" : datatrabalho_.ano());
        }

        public static T Get<T>(string connectionString_, ControloCodigo codigo_, int posto_id_, string ano_)
            where T : Controlo, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_))
            {
                throw new ArgumentException("Ligação aos dados nula ou inválido");
            }

            // Rejects 0 and negative code values before opening a connection.
            if (codigo_ <= 0)
            {
                throw new ArgumentException("Código de controlo nulo ou inválido");
            }


            T obj = null;

            using (SqlConnection cn = new SqlConnection(connectionString_))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;

                    cmd.CommandText = "SELECT [ano], [posto_id], [codigo], [nome], [opnum], [optxt] ";
                        cmd.CommandText += " FROM [controlo] WHERE [ano] = @pano AND [posto_id] = @pposto_id AND [codigo] = @pcodigo";

                    cmd.Parameters.AddWithValue("@pano", ano_);
                    cmd.Parameters.AddWithValue("@pposto_id", posto_id_);
                    cmd.Parameters.AddWithValue("@pcodigo", (int)codigo_);

                    using (SqlDataReader rd = cmd.ExecuteReader())
                    {
                        // Returns null, not an empty object, when the key has no row.
                        if (rd != null && rd.HasRows)
                        {
                            obj = new T();

                            // The key has three columns, so one row is expected. If several did
                            // match, each read overwrites the fields and the last row wins.
                            while (rd.Read())
                            {
                                        obj.ano = rd["ano"].toString();
        // posto_id is read as a 16-bit value even though the parameter is an int. Stored values
        // must fit in a short, and NULL becomes 0.
        obj.posto_id = rd.IsDBNull(rd.GetOrdinal("posto_id")) ? (short)0 : rd.GetInt16(rd.GetOrdinal("posto_id"));
        // codigo is stored as its integer value and mapped back to ControloCodigo here.
        obj.codigo = rd["codigo"].toInt().toEnum<ControloCodigo>();
        obj.nome = rd["nome"].toString();
        obj.opnum = rd.IsDBNull(rd.GetOrdinal("opnum")) ? 0.0m : rd.GetDecimal(rd.GetOrdinal("opnum"));
        obj.optxt = rd["optxt"].toString();


                                obj.IsNew = false;
                                obj.IsEditMode = true;
                                obj.HasChanges = false;
                            }
                        }
                    }
                }
            }

            return obj;
        }

        /// <summary>
        /// Verifica existência do registo na base de dados, mediante a sua chave.
        /// </summary>
        /// <param name="connectionString_">Ligação de dados.</param>
        /// <param name="ano_">Ano do controlo.</param>
        /// <param name="posto_id_">Código do posto.</param>
        /// <param name="codigo_">Código/chave de [Controlo].</param>
        /// <returns>Verdadeiro se o registo existir, falso se não existir.</returns>
        public static bool Exists(string connectionString_, string ano_, int posto_id_, ControloCodigo codigo_)
        {
            using (SqlConnection cn = new SqlConnection(connectionString_))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;

                    // Uses the same three-column key as Get, Save and Delete.
                    cmd.CommandText = "SELECT COUNT(*) FROM [controlo] WHERE [ano] = @pano AND [posto_id] = @pposto_id AND [codigo] = @pcodigo";

                    cmd.Parameters.AddWithValue("@pano", ano_);
                    cmd.Parameters.AddWithValue("@pposto_id", posto_id_);
                    cmd.Parameters.AddWithValue("@pcodigo", (int)codigo_);

                    return cmd.ExecuteScalar().toInt() > 0;
                }
            }
        }

        /// <summary>
        /// Grava o objeto na ligação dada. Esta operação automaticamente escolhe se deve
        /// realizar um INSERT ou um UPDATE conforme a existência do registo.
        /// </summary>
        /// <param name="objT">Objeto de [Controlo].</param>
        /// <param name="connection_">Ligação/transação.</param>
        public static void Save(this Controlo objT, SqlConnectionTransaction connection_)
        {
            // Validation runs before any database access. An invalid object is rejected without
            // opening connection_.
            if (objT.HasErrors)
            {
                throw new System.Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "SELECT COUNT(*) FROM [controlo] WHERE [ano] = @pano AND [posto_id] = @pposto_id AND [codigo] = @pcodigo";

                cmd.Parameters.AddWithValue("@pano", objT.ano);
                cmd.Parameters.AddWithValue("@pposto_id", objT.posto_id);
                cmd.Parameters.AddWithValue("@pcodigo", (int)objT.codigo);

                // IsNew is always recomputed from the table inside connection_'s transaction,
                // whatever value the object carried before. The key is (ano, posto_id, codigo).
                objT.IsNew = cmd.ExecuteScalar().toInt() <= 0;
            }

            if (objT.IsNew)
            {
                objT.Insert(connection_);
            }
            else
            {
                objT.Update(connection_);
            }
        }

        /// <summary>
        /// Realiza INSERT ao objeto na ligação dada.
        /// </summary>
        /// <param name="objT">Objeto de [Controlo].</param>
        /// <param name="connection_">Ligação/transação.</param>
        public static void Insert(this Controlo objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new System.Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "INSERT INTO [controlo] ";
                cmd.CommandText += " ([ano], [posto_id], [codigo], [nome], [opnum], [optxt]) ";
                cmd.CommandText += " VALUES ";
                cmd.CommandText += " (@pano, @pposto_id, @pcodigo, @pnome, @popnum, @poptxt)";

                cmd.Parameters.AddWithValue("@pano", objT.ano.toDBValue());
                cmd.Parameters.AddWithValue("@pposto_id", objT.posto_id.toDBValue());
                cmd.Parameters.AddWithValue("@pcodigo", ((int)objT.codigo).toDBValue());
                cmd.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                cmd.Parameters.AddWithValue("@popnum", objT.opnum.toDBValue());
                cmd.Parameters.AddWithValue("@poptxt", objT.optxt.toDBValue());

                cmd.ExecuteNonQuery();

                // The object now matches a stored row, so a later Save on it goes through Update.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Realiza UPDATE ao objeto na ligação dada.
        /// </summary>
        /// <param name="objT">Objeto de [Controlo].</param>
        /// <param name="connection_">Ligação/transação.</param>
        public static void Update(this Controlo objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new System.Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "UPDATE [controlo] SET ";
                // Key columns appear only in the WHERE clause. Changing ano, posto_id or codigo on
                // a loaded object therefore points the UPDATE at a different row. The affected-row
                // count is not checked, so a missing row changes nothing and raises no error.
                cmd.CommandText += "  [nome] = @pnome, [opnum] = @popnum, [optxt] = @poptxt ";
                cmd.CommandText += " WHERE [ano] = @pano AND [posto_id] = @pposto_id AND [codigo] = @pcodigo";

                cmd.Parameters.AddWithValue("@pano", objT.ano.toDBValue());
                cmd.Parameters.AddWithValue("@pposto_id", objT.posto_id.toDBValue());
                cmd.Parameters.AddWithValue("@pcodigo", ((int)objT.codigo).toDBValue());
                cmd.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                cmd.Parameters.AddWithValue("@popnum", objT.opnum.toDBValue());
                cmd.Parameters.AddWithValue("@poptxt", objT.optxt.toDBValue());

                cmd.ExecuteNonQuery();

                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Realiza UPDATE na totalidade dos campos do objeto na ligação dada.
        /// </summary>
        /// <param name="objT">Objeto de [Controlo].</param>
        /// <param name="connection_">Ligação/transação.</param>
        public static void UpdateAll(this Controlo objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
            {
                throw new System.Exception("Existem campos com valores nulos ou inválidos!");
            }

            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "UPDATE [controlo] SET ";
                // Key columns are matched in WHERE and never rewritten. Only nome, opnum and optxt
                // change.
                cmd.CommandText += " [nome] = @pnome, [opnum] = @popnum, [optxt] = @poptxt ";
                cmd.CommandText += " WHERE [ano] = @pano AND [posto_id] = @pposto_id AND [codigo] = @pcodigo";

                cmd.Parameters.AddWithValue("@pano", objT.ano.toDBValue());
                cmd.Parameters.AddWithValue("@pposto_id", objT.posto_id.toDBValue());
                cmd.Parameters.AddWithValue("@pcodigo", ((int)objT.codigo).toDBValue());
                cmd.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                cmd.Parameters.AddWithValue("@popnum", objT.opnum.toDBValue());
                cmd.Parameters.AddWithValue("@poptxt", objT.optxt.toDBValue());

                cmd.ExecuteNonQuery();

                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Realiza DELETE do objeto na ligação dada.
        /// </summary>
        /// <param name="objT">Objeto de [Controlo].</param>
        /// <param name="connection_">Ligação/transação.</param>
        public static void Delete(this Controlo objT, SqlConnectionTransaction connection_)
        {
            // No HasErrors check here. Only the key fields are used.
            connection_.Open();
            using (SqlCommand cmd = new SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;

                cmd.CommandText = "DELETE FROM [controlo] WHERE [ano] = @pano AND [posto_id] = @pposto_id AND [codigo] = @pcodigo";

                cmd.Parameters.AddWithValue("@pano", objT.ano);
                cmd.Parameters.AddWithValue("@pposto_id", objT.posto_id);
                cmd.Parameters.AddWithValue("@pcodigo", (int)objT.codigo);

                cmd.ExecuteNonQuery();

                // IsNew is left untouched. IsEditMode false marks the object as no longer backed
                // by a row.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        #region Métodos adicionais





        /// <summary>
        /// Grava o nome do controlo
        /// </summary>
        /// <param name="connection_"></param>
        /// <param name="codigo_"></param>
        /// <param name="value_"></param>
        /// <param name="posto_id_">Código que identifica o posto/computador a que se refere a chave de
        /// controlo. Assim os controlos serão por posto</param>
        /// <param name="datatrabalho_">Data a que se refere o controlo. Pode não ser trabalho. Select
        /// será baseado no ano com "--" na ausência de data trabalho.</param>
        public static void SaveNome(SqlConnectionTransaction connection_, ControloCodigo codigo_, string value_, int posto_id_=0, DateTime? datatrabalho_ = null)
        {
            if (connection_ == null)
            {
                throw new ArgumentException("Connecção nula ou inválida");
            }

            if (codigo_ <= 0)
            {
                throw new ArgumentException("Código de controlo nulo ou inválido");
            }

            // New inserts a default row on its own connection when none exists. Save then checks
            // for it again on connection_ and updates it with the new value. The call can
            // therefore write twice, on two different connections.
            var obj = New<Controlo>(connection_.ConnectionString, codigo_, posto_id_, datatrabalho_);
            if (obj != null)
            {
                obj.nome = value_;
                Save(obj, connection_);
            }
        }

        /// <summary>
        ///  Grava o valor do controlo
        /// </summary>
        /// <param name="connection_"></param>
        /// <param name="codigo_"></param>
        /// <param name="value_"></param>
        /// <param name="posto_id_">Código que identifica o posto/computador a que se refere a chave de
        /// controlo. Assim os controlos serão por posto</param>
        /// <param name="datatrabalho_">Data a que se refere o controlo. Pode não ser trabalho. Select
        /// será baseado no ano com "--" na ausência de data trabalho.</param>
        public static void SaveNumero(SqlConnectionTransaction connection_, ControloCodigo codigo_, decimal value_, int posto_id_=0, DateTime? datatrabalho_ = null)
        {
            if (connection_ == null)
            {
                throw new ArgumentException("Connecção nula ou inválida");
            }

            if (codigo_ <= 0)
            {
                throw new ArgumentException("Código de controlo nulo ou inválido");
            }

            var obj = New<Controlo>(connection_.ConnectionString, codigo_, posto_id_, datatrabalho_);
            if (obj != null)
            {
                obj.opnum = value_;
                Save(obj, connection_);
            }
        }

        /// <summary>
        /// Grava o texto do controlo
        /// </summary>
        /// <param name="connection_"></param>
        /// <param name="codigo_"></param>
        /// <param name="value_"></param>
        /// <param name="posto_id_">Código que identifica o posto/computador a que se refere a chave de
        /// controlo. Assim os controlos serão por posto</param>
        /// <param name="datatrabalho_">Data a que se refere o controlo. Pode não ser trabalho. Select
        /// será baseado no ano com "--" na ausência de data trabalho.</param>
        public static void SaveTexto(SqlConnectionTransaction connection_, ControloCodigo codigo_, string value_, int posto_id_=0, DateTime? datatrabalho_ = null)
        {
            if (connection_ == null)
            {
                throw new ArgumentException("Connecção nula ou inválida");
            }

            if (codigo_ <= 0)
            {
                throw new ArgumentException("Código de controlo nulo ou inválido");
            }

            var obj = New<Controlo>(connection_.ConnectionString, codigo_, posto_id_, datatrabalho_);
            if (obj != null)
            {
                obj.optxt = value_;
                Save(obj, connection_);
            }
        }

        /// <summary>
        /// Obtem o nome do controlo ou null, se não existir controlo.
        /// </summary>
        /// <param name="connectionString_">Ligação aos dados.</param>
        /// <param name="codigo_">Código do controlo.</param>
        /// <param name="posto_id_">Código que identifica o posto/computador a que se refere a chave de
        /// controlo. Assim os controlos serão por posto</param>
        /// <param name="datatrabalho_">Data a que se refere o controlo. Pode não ser trabalho. Select
        /// será baseado no ano com "--" na ausência de data trabalho.</param>
        /// <returns></returns>
        public static string GetNome(string connectionString_, ControloCodigo codigo_, int posto_id_=0, DateTime? datatrabalho_ = null)
        {
            // Throws on a blank connection string instead of returning null.
            if (string.IsNullOrWhiteSpace(connectionString_))
            {
                throw new ArgumentException("Connecção nula ou inválida");
            }

            if (codigo_ <= 0)
            {
                throw new ArgumentException("Código de controlo nulo ou inválido");
            }

            // New creates and saves a default row when none exists, so reading a control that has
            // never been stored also inserts it.
            var obj = New<Controlo>(connectionString_, codigo_, posto_id_, datatrabalho_);
            if (obj != null)
            {
                return obj.nome;
            }

            return null;
        }

        /// <summary>
        /// Obtem o valor do controlo ou 0, se não existir controlo.
        /// </summary>
        /// <param name="connectionString_">Ligação aos dados.</param>
        /// <param name="codigo_">Código do controlo.</param>
        /// <param name="posto_id_">Código que identifica o posto/computador a que se refere a chave de
        /// controlo. Assim os controlos serão por posto</param>
        /// <param name="datatrabalho_">Data a que se refere o controlo. Pode não ser trabalho. Select
        /// será baseado no ano com "--" na ausência de data trabalho.</param>
        /// <returns></returns>
        public static decimal GetNumero(string connectionString_, ControloCodigo codigo_, int posto_id_=0, DateTime? datatrabalho_ = null)
        {
            if (string.IsNullOrWhiteSpace(connectionString_))
            {
                throw new ArgumentException("Connecção nula ou inválida");
            }

            if (codigo_ <= 0)
            {
                throw new ArgumentException("Código de controlo nulo ou inválido");
            }

            // Codes whose numeric value is 25000 or more must be read for a specific year. Without
            // a date they would resolve to the "--" row, so the call is rejected before touching
            // the database.
            if (((int)codigo_) >= 25000 && datatrabalho_ == null)
            {
                throw new ArgumentException("O código obriga a uma data válida.");
            }

            var obj = New<Controlo>(connectionString_, codigo_, posto_id_, datatrabalho_);
            if (obj != null)
            {
                return obj.opnum;
            }

            return 0;
        }

        /// <summary>
        /// Obtem o texto do controlo ou null, se não existir controlo.
        /// </summary>
        /// <param name="connectionString_">Ligação aos dados.</param>
        /// <param name="codigo_">Código do controlo.</param>
        /// <param name="posto_id_">Código que identifica o posto/computador a que se refere a chave de
        /// controlo. Assim os controlos serão por posto</param>
        /// <param name="datatrabalho_">Data a que se refere o controlo. Pode não ser trabalho. Select
        /// será baseado no ano com "--" na ausência de data trabalho.</param>
        /// <returns></returns>
        public static string GetTexto(string connectionString_, ControloCodigo codigo_, int posto_id_=0, DateTime? datatrabalho_ = null)
        {
            if (string.IsNullOrWhiteSpace(connectionString_))
            {
                throw new ArgumentException("Connecção nula ou inválida");
            }

            if (codigo_ <= 0)
            {
                throw new ArgumentException("Código de controlo nulo ou inválido");
            }

            var obj = New<Controlo>(connectionString_, codigo_, posto_id_, datatrabalho_);
            if (obj != null)
            {
                return obj.optxt;
            }

            return null;
        }


        #endregion

        /// <summary>
        /// Obtem uma lista de [Controlo] na ligação a dados, podendo ser nula se não encontrar registo.
        /// </summary>
        /// <param name="connectionString_">Ligação a dados.</param>
        /// <param name="where_">(Opcional): Cláusula WHERE.</param>
        /// <param name="order_">(Opcional): Cláusula ORDER BY.</param>
        /// <returns>Lista do tipo ou null, caso não existam registos.</returns>
        public static List<Controlo> GetList(string connectionString_, string where_ = null, string order_ = null)
        {
            List<Controlo> list = null;

            using (SqlConnection cn = new SqlConnection(connectionString_))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;

                    cmd.CommandText = "SELECT ";
                    cmd.CommandText += " [ano], [posto_id], [codigo], [nome], [opnum], [optxt]";
                    cmd.CommandText += " FROM [controlo]";

                    // where_ is appended verbatim after FROM, so it must carry the WHERE keyword
                    // itself.
                    if (!string.IsNullOrEmpty(where_))
                    {
                        cmd.CommandText += " " + where_;
                    }

                    // order_ is appended verbatim, so it must carry ORDER BY itself and come after
                    // any WHERE text.
                    if (!string.IsNullOrEmpty(order_))
                    {
                        cmd.CommandText += " " + order_;
                    }

                    using (SqlDataReader rd = cmd.ExecuteReader())
                    {
                        // With no matching rows the method returns null, not an empty list.
                        // Callers must check for null before iterating.
                        if (rd != null && rd.HasRows)
                        {
                            list = new List<Controlo>();

                            while (rd.Read())
                            {
                                var obj = new Controlo();
                                        // Unlike Get, NULL text columns become "" here and NULL
                                        // opnum becomes 0.
                                        obj.ano = rd.IsDBNull(rd.GetOrdinal("ano")) ? "" : rd.GetString(rd.GetOrdinal("ano"));
        obj.posto_id = rd.IsDBNull(rd.GetOrdinal("posto_id")) ? (short)0 : rd.GetInt16(rd.GetOrdinal("posto_id"));
        obj.codigo = rd["codigo"].toEnum<ControloCodigo>();
        obj.nome = rd.IsDBNull(rd.GetOrdinal("nome")) ? "" : rd.GetString(rd.GetOrdinal("nome"));
        obj.opnum = rd.IsDBNull(rd.GetOrdinal("opnum")) ? 0.0m : rd.GetDecimal(rd.GetOrdinal("opnum"));
        obj.optxt = rd.IsDBNull(rd.GetOrdinal("optxt")) ? "" : rd.GetString(rd.GetOrdinal("optxt"));


                                obj.IsNew = false;
                                obj.IsEditMode = true;
                                obj.HasChanges = false;

                                list.Add(obj);

                            }
                        }
                    }
                }
            }

            return list;
        }

        /// <summary>
        /// Obtém a lista de anos que estão ativos. Usa a ligação definida.
        /// </summary>
        /// <param name="_connection">Ligação/Transação base de dados.</param>
        /// <param name="_onlyOpen">Dados apenas dos períodos em aberto</param>
        /// <returns>Lista de anos</returns>
        public static List<string> GetActiveYears(SqlConnectionTransaction _connection, bool _onlyOpen = false)
        {
            List<string> list = new List<string>();

            // Opens a separate SqlConnection from the connection string. The transaction held by
            // _connection is not used for this query.
            using (SqlConnection cn = new SqlConnection(_connection.ConnectionString))
            {
                cn.Open();

                using (SqlCommand cmd = new SqlCommand())
                {
                    cmd.Connection = cn;
                    // Years are taken from the AnoEncerradoStocks rows. The "--" yearless row is
                    // excluded, and GROUP BY collapses the per-posto duplicates into one entry per
                    // year.
                    cmd.CommandText = "SELECT [ano] FROM [controlo] WHERE [ano]<>'--' AND [codigo]=" + (int)ControloCodigo.AnoEncerradoStocks;
                    if (_onlyOpen)
                        cmd.CommandText += " AND [opnum]=0";
                    // Sorting is on text, so years of equal width come newest first, e.g. "2024"
                    // before "2023".
                    cmd.CommandText += " GROUP BY [ano] ORDER BY [ano] DESC";

                    using (SqlDataReader rd = cmd.ExecuteReader())
                    {
                        while (rd.Read())
                        {
                            list.Add(rd["ano"].toString());
                        }
                    }
                }
            }

            // Returns an empty list, never null, when no year matches.
            return list;
        }

    }
        #endregion
}
