/*
 * Defines three XML-serialisable, change-notifying models on BaseClass: a cash denomination
 * (MoedaValores), a shift (Turno) and a currency (Moeda). Only Moeda talks to the database,
 * through the [moedas] table keyed by the pair ano and codigo. Reads in the constructor and Get
 * open their own connection from the connection string. Exists, Insert, Update and Delete run on
 * connection_.Connection within connection_.Transaction and never commit it, so the caller decides
 * when the work is committed. Save uses Exists to choose between Insert and Update. It and the
 * other write methods set the inherited IsNew, IsEditMode and HasChanges flags after each
 * operation.
 */
using System;
using System.ComponentModel;
using System.Xml.Serialization;
using symeNex.Helpers;
using symeNex.Models;

namespace selneRix.Models
{
    /// <summary>
    ///  MoedaValores
    /// </summary>
    [XmlRoot("MoedasValores")]
    public class MoedaValores : BaseClass
    {
        /// <summary>
        /// The backing fields are protected, so derived classes can write them directly without
        /// raising a change notification.
        /// </summary>
        protected int id_ = 0;
        public int id { get { return id_; } set { if (Object.Equals(id_, value)) { return; } id_ = value; OnPropertyChanged(new PropertyChangedEventArgs("id")); } }

        protected string moeda_ = string.Empty;
        public string moeda { get { return moeda_; } set { if (Object.Equals(moeda_, value)) { return; } moeda_ = value; OnPropertyChanged(new PropertyChangedEventArgs("moeda")); } }

        protected string mpag_tipo_ = string.Empty;
        public string mpag_tipo { get { return mpag_tipo_; } set { if (Object.Equals(mpag_tipo_, value)) { return; } mpag_tipo_ = value; OnPropertyChanged(new PropertyChangedEventArgs("mpag_tipo")); } }

        protected string designacao_ = string.Empty;
        public string designacao { get { return designacao_; } set { if (Object.Equals(designacao_, value)) { return; } designacao_ = value; OnPropertyChanged(new PropertyChangedEventArgs("designacao")); } }

        protected decimal valor_ = 0.0m;
        public decimal valor { get { return valor_; } set { if (Object.Equals(valor_, value)) { return; } valor_ = value; OnPropertyChanged(new PropertyChangedEventArgs("valor")); } }

        protected bool moedapapel_ = false;
        public bool moedapapel { get { return moedapapel_; } set { if (Object.Equals(moedapapel_, value)) { return; } moedapapel_ = value; OnPropertyChanged(new PropertyChangedEventArgs("moedapapel")); } }

        protected string imagem_ = string.Empty;
        public string imagem { get { return imagem_; } set { if (Object.Equals(imagem_, value)) { return; } imagem_ = value; OnPropertyChanged(new PropertyChangedEventArgs("imagem")); } }

        protected int ordem_ = 0;
        public int ordem { get { return ordem_; } set { if (Object.Equals(ordem_, value)) { return; } ordem_ = value; OnPropertyChanged(new PropertyChangedEventArgs("ordem")); } }
    }

    /// <summary>
    ///  Turno
    /// </summary>
    [XmlRoot("Turno")]
    public class Turno : BaseClass
    {
        /// <summary>
        /// Turno carries only data: open and close timestamps, each paired with two strings. No
        /// method here checks that fecho is later than abertura.
        /// </summary>
        protected int id_ = 0;
        public int id { get { return id_; } set { if (Object.Equals(id_, value)) { return; } id_ = value; OnPropertyChanged(new PropertyChangedEventArgs("id")); } }

        protected int cxsessao_id_ = 0;
        public int cxsessao_id { get { return cxsessao_id_; } set { if (Object.Equals(cxsessao_id_, value)) { return; } cxsessao_id_ = value; OnPropertyChanged(new PropertyChangedEventArgs("cxsessao_id")); } }

        protected DateTime? abertura_ = null;
        public DateTime? abertura { get { return abertura_; } set { if (Object.Equals(abertura_, value)) { return; } abertura_ = value; OnPropertyChanged(new PropertyChangedEventArgs("abertura")); } }

        protected string aberturautil_ = string.Empty;
        public string aberturautil { get { return aberturautil_; } set { if (Object.Equals(aberturautil_, value)) { return; } aberturautil_ = value; OnPropertyChanged(new PropertyChangedEventArgs("aberturautil")); } }

        protected string aberturavend_ = string.Empty;
        public string aberturavend { get { return aberturavend_; } set { if (Object.Equals(aberturavend_, value)) { return; } aberturavend_ = value; OnPropertyChanged(new PropertyChangedEventArgs("aberturavend")); } }

        protected DateTime? fecho_ = null;
        public DateTime? fecho { get { return fecho_; } set { if (Object.Equals(fecho_, value)) { return; } fecho_ = value; OnPropertyChanged(new PropertyChangedEventArgs("fecho")); } }

        protected string fechoutil_ = string.Empty;
        public string fechoutil { get { return fechoutil_; } set { if (Object.Equals(fechoutil_, value)) { return; } fechoutil_ = value; OnPropertyChanged(new PropertyChangedEventArgs("fechoutil")); } }

        protected string fechovend_ = string.Empty;
        public string fechovend { get { return fechovend_; } set { if (Object.Equals(fechovend_, value)) { return; } fechovend_ = value; OnPropertyChanged(new PropertyChangedEventArgs("fechovend")); } }
    }

    /// <summary>
    /// Each class sets its own XmlRoot element name, and the root name can differ from the class
    /// name, as MoedasValores does for MoedaValores.
    /// </summary>
    [XmlRoot("Moeda")]
    public class Moeda : BaseClass
    {
        protected string Ano_ = string.Empty;
        public string Ano { get { return Ano_; } set { if (Object.Equals(Ano_, value)) { return; } Ano_ = value; OnPropertyChanged(new PropertyChangedEventArgs("Ano")); } }

        protected string Codigo_ = string.Empty;
        public string Codigo { get { return Codigo_; } set { if (Object.Equals(Codigo_, value)) { return; } Codigo_ = value; OnPropertyChanged(new PropertyChangedEventArgs("Codigo")); } }

        protected string Descricao_ = string.Empty;
        public string Descricao { get { return Descricao_; } set { if (Object.Equals(Descricao_, value)) { return; } Descricao_ = value; OnPropertyChanged(new PropertyChangedEventArgs("Descricao")); } }

        /// <summary>
        /// Decimais, Arred and Padrao are bytes, so their values range from 0 to 255. The readers
        /// below use GetByte, so the matching columns must come back as a byte-sized SQL type.
        /// </summary>
        protected byte Decimais_ = 0;
        public byte Decimais { get { return Decimais_; } set { if (Object.Equals(Decimais_, value)) { return; } Decimais_ = value; OnPropertyChanged(new PropertyChangedEventArgs("Decimais")); } }

        protected string Simbolo_ = string.Empty;
        public string Simbolo { get { return Simbolo_; } set { if (Object.Equals(Simbolo_, value)) { return; } Simbolo_ = value; OnPropertyChanged(new PropertyChangedEventArgs("Simbolo")); } }

        protected byte Arred_ = 0;
        public byte Arred { get { return Arred_; } set { if (Object.Equals(Arred_, value)) { return; } Arred_ = value; OnPropertyChanged(new PropertyChangedEventArgs("Arred")); } }

        protected byte Padrao_ = 0;
        public byte Padrao { get { return Padrao_; } set { if (Object.Equals(Padrao_, value)) { return; } Padrao_ = value; OnPropertyChanged(new PropertyChangedEventArgs("Padrao")); } }

        protected decimal Cambio_ = 0.0m;
        public decimal Cambio { get { return Cambio_; } set { if (Object.Equals(Cambio_, value)) { return; } Cambio_ = value; OnPropertyChanged(new PropertyChangedEventArgs("Cambio")); } }

        /// <summary>
        /// The parameterless constructor is required by the new() constraint on Get&lt;T&gt; and by
        /// XmlSerializer.
        /// </summary>
        public Moeda() { }

        /// <summary>
        /// Loads the row for (ano_, codigo_) into the fields directly, bypassing the setters, so no
        /// change notifications fire. If no row matches, the object keeps its defaults and IsNew
        /// and HasChanges are not touched. This constructor does not check connection_ for null.
        /// </summary>
        public Moeda(SqlConnectionTransaction connection_, string ano_, string codigo_)
            : base()
        {
            // This opens a new connection from the connection string instead of using
            // connection_.Connection, so the read runs outside connection_.Transaction.
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connection_.ConnectionString))
            {
                conn.Open();

                using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand())
                {
                    command.Connection = conn;
                    command.CommandText = "SELECT [ano], [codigo], [descricao], [decimais], [simbolo], [arred], [padrao], [cambio] FROM [moedas] WHERE [ano] = @pano AND [codigo] = @pcodigo";

                    command.Parameters.AddWithValue("@pano", ano_);
                    command.Parameters.AddWithValue("@pcodigo", codigo_);

                    using (System.Data.SqlClient.SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader != null)
                        {
                            if (reader.HasRows)
                            {
                                while (reader.Read())
                                {
                                    this.Ano_ = GlobalHelper.toString(reader["ano"]);
                                    this.Codigo_ = GlobalHelper.toString(reader["codigo"]);
                                    this.Descricao_ = GlobalHelper.toString(reader["descricao"]);
                                    // Each nullable numeric column is read by ordinal and replaced
                                    // with 0 when it is DBNull. For example, a NULL cambio loads
                                    // as 0.0m.
                                    this.Decimais_ = reader.IsDBNull(reader.GetOrdinal("decimais")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("decimais"));
                                    this.Simbolo_ = GlobalHelper.toString(reader["simbolo"]);
                                    this.Arred_ = reader.IsDBNull(reader.GetOrdinal("arred")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("arred"));
                                    this.Padrao_ = reader.IsDBNull(reader.GetOrdinal("padrao")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("padrao"));
                                    this.Cambio_ = reader.IsDBNull(reader.GetOrdinal("cambio")) ? 0.0m : reader.GetDecimal(reader.GetOrdinal("cambio"));

                                    // These flags are set inside the loop, so they change only
                                    // when at least one row was read.
                                    this.IsNew = false;
                                    this.HasChanges = false;
                                }
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Returns null (default of a class T) when connection_ is null, when either key is blank,
        /// or when no row matches. Unlike the constructor, it assigns through the public setters,
        /// so change notifications fire during loading. T lets callers get a derived type filled
        /// with Moeda's columns.
        /// </summary>
        public static T Get<T>(SqlConnectionTransaction connection_, string ano_, string codigo_)
            where T : Moeda, new()
        {
            if (connection_ == null || String.IsNullOrWhiteSpace(ano_) || String.IsNullOrWhiteSpace(codigo_))
            {
                return default(T);
            }

            T result = default(T);

            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connection_.ConnectionString))
            {
                conn.Open();

                using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand())
                {
                    command.Connection = conn;
                    command.CommandText = "SELECT [ano], [codigo], [descricao], [decimais], [simbolo], [arred], [padrao], [cambio] FROM [moedas] WHERE [ano] = @pano AND [codigo] = @pcodigo";

                    command.Parameters.AddWithValue("@pano", ano_);
                    command.Parameters.AddWithValue("@pcodigo", codigo_);

                    using (System.Data.SqlClient.SqlDataReader reader = command.ExecuteReader())
                    {
                        if (reader != null)
                        {
                            if (reader.HasRows)
                            {
                                // The instance is created only once the reader reports rows, which
                                // is what makes a missing row produce null instead of an empty
                                // object.
                                result = new T();

                                while (reader.Read())
                                {
                                    result.Ano = GlobalHelper.toString(reader["ano"]);
                                    result.Codigo = GlobalHelper.toString(reader["codigo"]);
                                    result.Descricao = GlobalHelper.toString(reader["descricao"]);
                                    result.Decimais = reader.IsDBNull(reader.GetOrdinal("decimais")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("decimais"));
                                    result.Simbolo = GlobalHelper.toString(reader["simbolo"]);
                                    result.Arred = reader.IsDBNull(reader.GetOrdinal("arred")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("arred"));
                                    result.Padrao = reader.IsDBNull(reader.GetOrdinal("padrao")) ? (byte)0 : reader.GetByte(reader.GetOrdinal("padrao"));
                                    result.Cambio = reader.IsDBNull(reader.GetOrdinal("cambio")) ? 0.0m : reader.GetDecimal(reader.GetOrdinal("cambio"));

                                    // The flags are assigned after all the property setters have
                                    // run. The loaded object therefore ends up marked as existing
                                    // and in edit mode, with HasChanges false.
                                    result.IsNew = false;
                                    result.IsEditMode = true;
                                    result.HasChanges = false;
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Runs on connection_.Connection inside connection_.Transaction, so it sees rows inserted
        /// earlier in the same uncommitted transaction. A null connection_ throws
        /// NullReferenceException at Open.
        /// </summary>
        public static bool Exists(SqlConnectionTransaction connection_, string ano_, string codigo_)
        {
            connection_.Open();

            using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "SELECT COUNT(*) FROM [moedas] WHERE [ano] = @pano AND [codigo] = @pcodigo";

                command.Parameters.AddWithValue("@pano", ano_);
                command.Parameters.AddWithValue("@pcodigo", codigo_);

                return GlobalHelper.toInt(command.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// Throws when the inherited HasErrors is true. insert_ and update_ allow insert-only or
        /// update-only saves. For example, Save(c, insert_: false) on a key that is not in the
        /// table writes nothing and returns quietly.
        /// </summary>
        public void Save(SqlConnectionTransaction connection_, bool insert_ = true, bool update_ = true)
        {
            if (HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }


            // IsNew is recomputed from the database rather than trusted from the object's current
            // state, so an object loaded elsewhere, or one whose row was deleted meanwhile, still
            // takes the right branch. IsNew keeps this value even when the branch returns without
            // writing.
            this.IsNew = !Exists(connection_, this.Ano, this.Codigo);
            if (this.IsNew)
            {
                if (insert_)
                {
                    Insert(connection_);
                }
                else
                {
                    return;
                }
            }
            else
            {
                if (update_)
                {
                    Update(connection_);
                }
                else
                {
                    return;
                }
            }
        }

        /// <summary>
        /// Repeats the HasErrors check, because it can be called directly without going through
        /// Save. A duplicate (ano, codigo) fails only if the table enforces a key on it; this
        /// method does not check.
        /// </summary>
        public void Insert(SqlConnectionTransaction connection_)
        {
            if (HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }


            connection_.Open();

            using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "INSERT INTO [moedas] ([ano], [codigo], [descricao], [decimais], [simbolo], [arred], [padrao], [cambio]) VALUES (@pano, @pcodigo, @pdescricao, @pdecimais, @psimbolo, @parred, @ppadrao, @pcambio)";

                // Each value goes through GlobalHelper.toDBValue before it is bound, unlike
                // Delete, which binds the raw Ano and Codigo.
                command.Parameters.AddWithValue("@pano", GlobalHelper.toDBValue(this.Ano));
                command.Parameters.AddWithValue("@pcodigo", GlobalHelper.toDBValue(this.Codigo));
                command.Parameters.AddWithValue("@pdescricao", GlobalHelper.toDBValue(this.Descricao));
                command.Parameters.AddWithValue("@pdecimais", GlobalHelper.toDBValue(this.Decimais));
                command.Parameters.AddWithValue("@psimbolo", GlobalHelper.toDBValue(this.Simbolo));
                command.Parameters.AddWithValue("@parred", GlobalHelper.toDBValue(this.Arred));
                command.Parameters.AddWithValue("@ppadrao", GlobalHelper.toDBValue(this.Padrao));
                command.Parameters.AddWithValue("@pcambio", GlobalHelper.toDBValue(this.Cambio));

                command.ExecuteNonQuery();

                // Reached only if ExecuteNonQuery did not throw, so a failed insert leaves the
                // flags as they were.
                this.IsNew = false;
                this.IsEditMode = true;
                this.HasChanges = false;
            }
        }

        /// <summary>
        /// Writes the non-key columns of the row whose key equals the current Ano and Codigo.
        /// Changing either key property and then calling Update targets the row with the new key,
        /// not the original row.
        /// </summary>
        public void Update(SqlConnectionTransaction connection_)
        {
            if (HasErrors)
            {
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            }


            connection_.Open();

            using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "UPDATE [moedas] SET [descricao] = @pdescricao, [decimais] = @pdecimais, [simbolo] = @psimbolo, [arred] = @parred, [padrao] = @ppadrao, [cambio] = @pcambio WHERE [ano] = @pano AND [codigo] = @pcodigo";

                command.Parameters.AddWithValue("@pano", GlobalHelper.toDBValue(this.Ano));
                command.Parameters.AddWithValue("@pcodigo", GlobalHelper.toDBValue(this.Codigo));
                command.Parameters.AddWithValue("@pdescricao", GlobalHelper.toDBValue(this.Descricao));
                command.Parameters.AddWithValue("@pdecimais", GlobalHelper.toDBValue(this.Decimais));
                command.Parameters.AddWithValue("@psimbolo", GlobalHelper.toDBValue(this.Simbolo));
                command.Parameters.AddWithValue("@parred", GlobalHelper.toDBValue(this.Arred));
                command.Parameters.AddWithValue("@ppadrao", GlobalHelper.toDBValue(this.Padrao));
                command.Parameters.AddWithValue("@pcambio", GlobalHelper.toDBValue(this.Cambio));

                // The affected-row count is discarded, so an update that matches no row raises no
                // error, and the flags below are still set.
                command.ExecuteNonQuery();

                this.IsEditMode = true;
                this.HasChanges = false;
            }
        }

        /// <summary>
        /// Does not check HasErrors and does not reset IsNew, so after deletion the object still
        /// reports IsNew as false until Save calls Exists again.
        /// </summary>
        public void Delete(SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (System.Data.SqlClient.SqlCommand command = new System.Data.SqlClient.SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;
                command.CommandText = "DELETE FROM [moedas] WHERE [ano] = @pano AND [codigo] = @pcodigo";

                command.Parameters.AddWithValue("@pano", this.Ano);
                command.Parameters.AddWithValue("@pcodigo", this.Codigo);

                command.ExecuteNonQuery();

                // IsEditMode becomes false, unlike after Insert and Update, which leave it true.
                this.IsEditMode = false;
                this.HasChanges = false;
            }
        }
    }
}
