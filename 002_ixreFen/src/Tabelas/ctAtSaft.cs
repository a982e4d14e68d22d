/*
 * Maps one row of the atsaft table to an object whose setters raise PropertyChanged only when a
 * value really changes. A row holds a file name, a period, a version, the id and date returned by
 * the AT, a user, an application and notes. Loading by id, by file name or by AT id opens its own
 * connection from the connection string. Save, Insert, Update and Delete run on the connection and
 * transaction held by SqlConnectionTransaction. Save chooses between insert and update by counting
 * rows with the current id, and Insert stores the new identity back into id_, setting IsNew and
 * HasChanges from BaseClass along the way.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

using symeNex.Models;
using symeNex.Helpers;

namespace ixreFen.Tabelas
{
	public class ctAtSaft : BaseClass
	{

		/// <summary>
		/// This column list is shared by the three loaders, each of which appends its own WHERE;
		/// its names must match the GetOrdinal lookups in LoadFields and FillFromAtId.
		/// </summary>
		private const string SelectColumns = "SELECT [id], [data], [datefrom], [dateto], [ficheiro], [versao], [atenviotipo], [atreturndt], [atreturnid], [utilizador], [aplicacao], [observ] FROM [atsaft]";

		#region Campos

		/// <summary>
		/// The id stays -1 until a row is loaded or Insert stores the identity; the value-taking
		/// constructor leaves it at -1.
		/// </summary>
		private int id_ = -1;
		private DateTime? data_;
		private DateTime? datefrom_;
		private DateTime? dateto_;
		/// <summary>
		/// Strings start empty, and ReadString also turns NULL into an empty string, so strings
		/// read from the table are never null.
		/// </summary>
		private string ficheiro_ = "";
		private string versao_ = "";
		private string atenviotipo_ = "";
		private DateTime? atreturndt_;
		private string atreturnid_ = "";
		private string utilizador_ = "";
		private string aplicacao_ = "";
		private string observ_ = "";

		#endregion

		#region Propriedades

		/// <summary>
		/// Each setter returns early when the value is unchanged, so setting id to its current
		/// value raises no PropertyChanged.
		/// </summary>
		public int id
		{
			get { return id_; }
			set
			{
				if (id_ == value) return;
				id_ = value;
				OnPropertyChanged(new PropertyChangedEventArgs("id"));
			}
		}

		public DateTime? data
		{
			get { return data_; }
			set
			{
				if (data_ == value) return;
				data_ = value;
				OnPropertyChanged(new PropertyChangedEventArgs("data"));
			}
		}

		public DateTime? datefrom
		{
			get { return datefrom_; }
			set
			{
				if (datefrom_ == value) return;
				datefrom_ = value;
				OnPropertyChanged(new PropertyChangedEventArgs("datefrom"));
			}
		}

		public DateTime? dateto
		{
			get { return dateto_; }
			set
			{
				if (dateto_ == value) return;
				dateto_ = value;
				OnPropertyChanged(new PropertyChangedEventArgs("dateto"));
			}
		}

		public string ficheiro
		{
			get { return ficheiro_; }
			set
			{
				if (ficheiro_ == value) return;
				ficheiro_ = value;
				OnPropertyChanged(new PropertyChangedEventArgs("ficheiro"));
			}
		}

		public string versao
		{
			get { return versao_; }
			set
			{
				if (versao_ == value) return;
				versao_ = value;
				OnPropertyChanged(new PropertyChangedEventArgs("versao"));
			}
		}

		public string atenviotipo
		{
			get { return atenviotipo_; }
			set
			{
				if (atenviotipo_ == value) return;
				atenviotipo_ = value;
				OnPropertyChanged(new PropertyChangedEventArgs("atenviotipo"));
			}
		}

		public DateTime? atreturndt
		{
			get { return atreturndt_; }
			set
			{
				if (atreturndt_ == value) return;
				atreturndt_ = value;
				OnPropertyChanged(new PropertyChangedEventArgs("atreturndt"));
			}
		}

		public string atreturnid
		{
			get { return atreturnid_; }
			set
			{
				if (atreturnid_ == value) return;
				atreturnid_ = value;
				OnPropertyChanged(new PropertyChangedEventArgs("atreturnid"));
			}
		}

		public string utilizador
		{
			get { return utilizador_; }
			set
			{
				if (utilizador_ == value) return;
				utilizador_ = value;
				OnPropertyChanged(new PropertyChangedEventArgs("utilizador"));
			}
		}

		public string aplicacao
		{
			get { return aplicacao_; }
			set
			{
				if (aplicacao_ == value) return;
				aplicacao_ = value;
				OnPropertyChanged(new PropertyChangedEventArgs("aplicacao"));
			}
		}

		public string observ
		{
			get { return observ_; }
			set
			{
				if (observ_ == value) return;
				observ_ = value;
				OnPropertyChanged(new PropertyChangedEventArgs("observ"));
			}
		}

		#endregion

		#region Construtores

		public ctAtSaft()
		{
		}

		/// <summary>
		/// Values go through the properties, so each one that differs from its default raises
		/// PropertyChanged; atenviotipo is not a parameter and stays empty, and id stays -1.
		/// </summary>
		public ctAtSaft(DateTime? _data, DateTime? _datefrom, DateTime? _dateto, string _ficheiro, string _versao, DateTime? _atreturndt, string _atreturnid, string _utilizador, string _aplicacao, string _observ)
		{
			data = _data;
			datefrom = _datefrom;
			dateto = _dateto;
			ficheiro = _ficheiro;
			versao = _versao;
			atreturndt = _atreturndt;
			atreturnid = _atreturnid;
			utilizador = _utilizador;
			aplicacao = _aplicacao;
			observ = _observ;
		}

		/// <summary>
		/// Carregar um registo pelo id
		/// </summary>
		public ctAtSaft(SqlConnectionTransaction _connection, int _id)
		{
			// The connection is opened from the connection string, outside any transaction held by
			// _connection; if no row matches, the object keeps its defaults with id -1.
			using (SqlConnection connection = new SqlConnection(_connection.ConnectionString))
			{
				connection.Open();
				using (SqlCommand command = new SqlCommand())
				{
					command.Connection = connection;
					command.CommandText = SelectColumns + " WHERE [id] = @pid";
					command.Parameters.AddWithValue("@pid", _id);
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
							LoadFields(reader);
					}
				}
			}
		}

		/// <summary>
		/// Carregar um registo pelo nome do ficheiro
		/// </summary>
		public ctAtSaft(SqlConnectionTransaction _connection, string _filename)
		{
			// If no row has this file name, id stays -1; if several rows match, the values of the
			// last row read are kept.
			using (SqlConnection connection = new SqlConnection(_connection.ConnectionString))
			{
				connection.Open();
				using (SqlCommand command = new SqlCommand())
				{
					command.Connection = connection;
					command.CommandText = SelectColumns + " WHERE [ficheiro] = @pficheiro";
					command.Parameters.AddWithValue("@pficheiro", _filename);
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
							LoadFields(reader);
					}
				}
			}
		}

		#endregion

		#region Métodos

		public void Save(SqlConnectionTransaction _connection, bool _insert = true, bool _update = true)
		{
			// IsNew is set before the query and then replaced by its result, so a count of zero
			// for id_ marks the record as new.
			IsNew = true;
			_connection.Open();
			using (SqlCommand command = new SqlCommand())
			{
				command.Connection = _connection.Connection;
				command.Transaction = _connection.Transaction;
				command.CommandText = "SELECT COUNT(*) AS NumReg FROM [atsaft] WHERE [id] = @pid";
				command.Parameters.AddWithValue("@pid", id_);
				IsNew = GlobalHelper.toInt(command.ExecuteScalar()) < 1;
			}

			// The flags let a caller limit Save to one branch; for example, Save(conn, _update:
			// false) on a record whose id exists does nothing.
			if (IsNew)
			{
				if (_insert) Insert(_connection);
			}
			else if (_update)
			{
				Update(_connection);
			}
		}

		public void Insert(SqlConnectionTransaction _connection)
		{
			_connection.Open();
			using (SqlCommand command = new SqlCommand())
			{
				command.Connection = _connection.Connection;
				command.Transaction = _connection.Transaction;
				// SELECT @@IDENTITY runs in the same batch, so ExecuteScalar returns its value
				// after the insert.
				command.CommandText = "INSERT INTO [atsaft] ([data], [datefrom], [dateto], [ficheiro], [versao], [atenviotipo], [atreturndt], [atreturnid], [utilizador], [aplicacao], [observ]) VALUES (@pdata, @pdatefrom, @pdateto, @pficheiro, @pversao, @patenviotipo, @patreturndt, @patreturnid, @putilizador, @paplicacao, @pobserv) SELECT @@IDENTITY";
				AddValueParameters(command);
				// The identity goes to the backing field, so no PropertyChanged is raised for id,
				// and IsNew is not changed here.
				id_ = GlobalHelper.toInt(command.ExecuteScalar());
				HasChanges = false;
			}
		}

		public void Update(SqlConnectionTransaction _connection)
		{
			_connection.Open();
			using (SqlCommand command = new SqlCommand())
			{
				command.Connection = _connection.Connection;
				command.Transaction = _connection.Transaction;
				command.CommandText = "UPDATE [atsaft] SET [data] = @pdata, [datefrom] = @pdatefrom, [dateto] = @pdateto, [ficheiro] = @pficheiro, [versao] = @pversao, [atenviotipo] = @patenviotipo, [atreturndt] = @patreturndt, [atreturnid] = @patreturnid, [utilizador] = @putilizador, [aplicacao] = @paplicacao, [observ] = @pobserv WHERE [id] = @pid";
				// The key is added apart from AddValueParameters because only the UPDATE statement
				// filters by id.
				command.Parameters.AddWithValue("@pid", GlobalHelper.toDBValue((object)id_));
				AddValueParameters(command);
				command.ExecuteNonQuery();
				HasChanges = false;
			}
		}

		public void Delete(SqlConnectionTransaction _connection)
		{
			_connection.Open();
			using (SqlCommand command = new SqlCommand())
			{
				command.Connection = _connection.Connection;
				command.Transaction = _connection.Transaction;
				// Only the row is removed: id_ and IsNew keep their values, so a later Save counts
				// zero rows for that id and inserts the record again under a new identity.
				command.CommandText = "DELETE FROM [atsaft] WHERE [id] = @pid";
				command.Parameters.AddWithValue("@pid", id_);
				command.ExecuteNonQuery();
				HasChanges = false;
			}
		}

		/// <summary>
		/// Obter um registo a partir do id devolvido pela AT
		/// </summary>
		public static ctAtSaft FillFromAtId(SqlConnectionTransaction _connection, int _AtId)
		{
			ctAtSaft atSaft = new ctAtSaft();
			using (SqlConnection connection = new SqlConnection(_connection.ConnectionString))
			{
				connection.Open();
				using (SqlCommand command = new SqlCommand())
				{
					command.Connection = connection;
					command.CommandText = SelectColumns + " WHERE [atreturnid] = @patreturnid";
					// The AT id is converted to text because it is compared with the string column
					// atreturnid.
					command.Parameters.AddWithValue("@patreturnid", _AtId.ToString());
					using (SqlDataReader reader = command.ExecuteReader())
					{
						while (reader.Read())
						{
							// Unlike LoadFields, values are set through the properties and raise
							// PropertyChanged; with no match, a fresh object with id -1 is
							// returned, and with several matches the last one read wins.
							atSaft.IsNew = false;
							atSaft.id = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
							atSaft.data = ReadDate(reader, "data");
							atSaft.datefrom = ReadDate(reader, "datefrom");
							atSaft.dateto = ReadDate(reader, "dateto");
							atSaft.ficheiro = ReadString(reader, "ficheiro");
							atSaft.versao = ReadString(reader, "versao");
							atSaft.atenviotipo = ReadString(reader, "atenviotipo");
							atSaft.atreturndt = ReadDate(reader, "atreturndt");
							atSaft.atreturnid = ReadString(reader, "atreturnid");
							atSaft.utilizador = ReadString(reader, "utilizador");
							atSaft.aplicacao = ReadString(reader, "aplicacao");
							atSaft.observ = ReadString(reader, "observ");
						}
					}
				}
			}
			return atSaft;
		}

		#endregion

		#region Auxiliares

		private void LoadFields(SqlDataReader reader)
		{
			// Fields are written directly, so loading raises no PropertyChanged, and a NULL id
			// becomes 0.
			IsNew = false;
			id_ = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
			data_ = ReadDate(reader, "data");
			datefrom_ = ReadDate(reader, "datefrom");
			dateto_ = ReadDate(reader, "dateto");
			ficheiro_ = ReadString(reader, "ficheiro");
			versao_ = ReadString(reader, "versao");
			atenviotipo_ = ReadString(reader, "atenviotipo");
			atreturndt_ = ReadDate(reader, "atreturndt");
			atreturnid_ = ReadString(reader, "atreturnid");
			utilizador_ = ReadString(reader, "utilizador");
			aplicacao_ = ReadString(reader, "aplicacao");
			observ_ = ReadString(reader, "observ");
		}

		private void AddValueParameters(SqlCommand command)
		{
			// Insert and Update both use this method, so the parameter names must match both
			// statements; id is left to the caller.
			command.Parameters.AddWithValue("@pdata", GlobalHelper.toDBDateTime(data_));
			command.Parameters.AddWithValue("@pdatefrom", GlobalHelper.toDBDateTime(datefrom_));
			command.Parameters.AddWithValue("@pdateto", GlobalHelper.toDBDateTime(dateto_));
			command.Parameters.AddWithValue("@pficheiro", GlobalHelper.toDBValue(ficheiro_));
			command.Parameters.AddWithValue("@pversao", GlobalHelper.toDBValue(versao_));
			command.Parameters.AddWithValue("@patenviotipo", GlobalHelper.toDBValue(atenviotipo_));
			command.Parameters.AddWithValue("@patreturndt", GlobalHelper.toDBDateTime(atreturndt_));
			command.Parameters.AddWithValue("@patreturnid", GlobalHelper.toDBValue(atreturnid_));
			command.Parameters.AddWithValue("@putilizador", GlobalHelper.toDBValue(utilizador_));
			command.Parameters.AddWithValue("@paplicacao", GlobalHelper.toDBValue(aplicacao_));
			command.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(observ_));
		}

		private static DateTime? ReadDate(SqlDataReader reader, string column)
		{
			int ordinal = reader.GetOrdinal(column);
			// A NULL date becomes null, and a NULL in ReadString becomes an empty string.
			return reader.IsDBNull(ordinal) ? (DateTime?)null : reader.GetDateTime(ordinal);
		}

		private static string ReadString(SqlDataReader reader, string column)
		{
			int ordinal = reader.GetOrdinal(column);
			return reader.IsDBNull(ordinal) ? "" : reader.GetString(ordinal);
		}

		#endregion

	}
}
