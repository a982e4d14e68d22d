/*
 * Maps rows of the obrasmodmov table to ObraModuloMov objects and back, through static reads and
 * extension-method writes. Reads (Get, New, Exists, GetList) open and dispose their own
 * SqlConnection from a connection string. Writes (Save, Insert, Update, Delete) run on a
 * SqlConnectionTransaction supplied by the caller, so several writes can share one transaction.
 * Each read and write sets the object's IsNew, IsEditMode and HasChanges flags to show whether it
 * now matches a stored row. Save chooses between Insert and Update by counting rows with the
 * object's id inside that same transaction.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text;
using symeNex.Helpers;
using selneRix.Models;
using symeNex.Models;

namespace selneRix.Services.Sql
{
	public static class ObraModuloMovService
	{

		/// <summary>
		/// Obtém uma nova instância
		/// Se existir na BD o registo com a chave indicada preenche o registo com os valores da BD
		/// </summary>
		/// <typeparam name="T"></typeparam>
		/// <param name="connectionString_"></param>
		/// <param name="id_"></param>
		/// <returns></returns>
		public static T New<T>(string connectionString_, int id_) where T : ObraModuloMov, new()
		{
			// Get returns null for a blank connection string, a non-positive id or a missing row.
			// For example, New<T>(cs, 0) never queries the database and yields a fresh T with
			// default values.
			T ret = Get<T>(connectionString_, id_);
			if (ret == null) { ret = new T(); }
			return ret;
		}
		/// <summary>
		/// Preenche o registo com os valores da BD
		/// </summary>
		/// <param name="connectionString_"></param>
		/// <param name="id_"></param>
		/// <returns></returns>
		public static T Get<T>(string connectionString_, int id_) where T : ObraModuloMov, new()
		{
			// This guard avoids a round trip: an id_ of 0 or -3 returns null at once, so callers
			// must treat null as not found.
			if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) { return null; }

			T ret = null;

			using (SqlConnection connection = new SqlConnection(connectionString_))
			{
				connection.Open();
				using (SqlCommand cmd = new SqlCommand())
				{
					cmd.Connection = connection;
					cmd.CommandText = "SELECT [id], [obra_id], [seccao_id], [obramod_id], [obramodmovcod_id], [data], [numero], [desig], [versao], [vencdt], [valor], [dbcr], [ficheiro] FROM [obrasmodmov] WHERE [id] = @pid";
					cmd.Parameters.AddWithValue("@pid", id_);
					using (SqlDataReader reader = cmd.ExecuteReader())
					{
						// The instance is created only when the query returns rows, so a missing
						// id leaves ret null rather than returning an empty object.
						if (reader != null && reader.HasRows)
						{
							ret = new T();
							// The query filters on a single [id] value, so one row is expected. If
							// several came back, each pass would overwrite the fields and the last
							// row would win.
							while (reader.Read())
							{
								// Each nullable column is tested with IsDBNull first because
								// GetInt32, GetDateTime and GetDecimal throw on DBNull. Null
								// integers become 0, null dates become null and a null valor
								// becomes 0.0M.
								ret.id = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
								ret.obra_id = reader.IsDBNull(reader.GetOrdinal("obra_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("obra_id"));
								ret.seccao_id = reader.IsDBNull(reader.GetOrdinal("seccao_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("seccao_id"));
								ret.obramod_id = reader.IsDBNull(reader.GetOrdinal("obramod_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("obramod_id"));
								ret.obramodmovcod_id = reader.IsDBNull(reader.GetOrdinal("obramodmovcod_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("obramodmovcod_id"));
								ret.data = reader.IsDBNull(reader.GetOrdinal("data")) ? null : (DateTime?)reader.GetDateTime(reader.GetOrdinal("data"));
								// Text columns here go through the toString extension, whereas
								// GetList maps DBNull to an empty string explicitly.
								ret.numero = reader["numero"].toString();
								ret.desig = reader["desig"].toString();
								ret.versao = reader["versao"].toString();
								ret.vencdt = reader.IsDBNull(reader.GetOrdinal("vencdt")) ? null : (DateTime?)reader.GetDateTime(reader.GetOrdinal("vencdt"));
								ret.valor = reader.IsDBNull(reader.GetOrdinal("valor")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("valor"));
								ret.dbcr = reader["dbcr"].toString();
								ret.ficheiro = reader["ficheiro"].toString();
								// These flags mark the object as loaded from the database and
								// unchanged, the same values GetList sets for each item.
								ret.IsNew = false;
								ret.IsEditMode = true;
								ret.HasChanges = false;
							};
						}
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Verifica se o registo existe.
		/// </summary>
		/// <param name="connectionString_"></param>
		/// <param name="id_"></param>
		/// <returns></returns>
		public static bool Exists(string connectionString_, int id_)
		{
			// Unlike Get, this method does not check its arguments: the query always runs, and
			// true means at least one row has this id.
			using (SqlConnection connection = new SqlConnection(connectionString_))
			{
				connection.Open();
				using (SqlCommand cmd = new SqlCommand())
				{
					cmd.Connection = connection;
					cmd.CommandText = "SELECT COUNT(*) FROM [obrasmodmov] WHERE [id] = @pid";
					cmd.Parameters.AddWithValue("@pid", id_);
					return cmd.ExecuteScalar().toInt() > 0;
				}
			}
		}

		/// <summary>
		/// Grava o registo actual.
		/// </summary>
		/// <param name="connection_"></param>
		public static void Save(this ObraModuloMov objT, SqlConnectionTransaction connection_)
		{
			// Validation runs before any database work, so an invalid object throws without
			// opening the connection or using the transaction.
			if (objT.HasErrors) { throw new Exception("Existem campos com valores nulos ou inválidos!"); }

			connection_.Open();
			// The existence check uses the same connection and transaction as the write, so a row
			// inserted earlier in the transaction is counted. A count of 0 sends the object to
			// Insert and 1 or more sends it to Update, whatever IsNew held before.
			using (SqlCommand cmd = new SqlCommand("SELECT COUNT(*) FROM [obrasmodmov] WHERE [id] = @pid", connection_.Connection, connection_.Transaction))
			{
				cmd.Parameters.AddWithValue("@pid", objT.id);
				objT.IsNew = !(cmd.ExecuteScalar().toInt() > 0);
			}

			if (objT.IsNew) { Insert(objT, connection_); } else { Update(objT, connection_); }
		}

		/// <summary>
		/// Adiciona o registo acual.
		/// </summary>
		/// <param name="connection_"></param>
		public static void Insert(this ObraModuloMov objT, SqlConnectionTransaction connection_)
		{
			if (objT.HasErrors) { throw new Exception("Existem campos com valores nulos ou inválidos!"); }

			connection_.Open();
			using (SqlCommand cmd = new SqlCommand())
			{
				cmd.Connection = connection_.Connection;
				cmd.Transaction = connection_.Transaction;
				// The trailing SELECT @@IDENTITY returns the last identity value generated in the
				// session, and ExecuteScalar reads it back into id. [id] itself is never sent, so
				// any id set on the object beforehand is replaced.
				cmd.CommandText = "INSERT INTO [obrasmodmov] ([obra_id], [seccao_id], [obramod_id], [obramodmovcod_id], [data], [numero], [desig], [versao], [vencdt], [valor], [dbcr], [ficheiro]) VALUES (@pobra_id, @pseccao_id, @pobramod_id, @pobramodmovcod_id, @pdata, @pnumero, @pdesig, @pversao, @pvencdt, @pvalor, @pdbcr, @pficheiro) SELECT @@IDENTITY";
				cmd.Parameters.AddWithValue("@pobra_id", objT.obra_id.toDBValue());
				cmd.Parameters.AddWithValue("@pseccao_id", objT.seccao_id.toDBValue());
				cmd.Parameters.AddWithValue("@pobramod_id", objT.obramod_id.toDBValue());
				cmd.Parameters.AddWithValue("@pobramodmovcod_id", objT.obramodmovcod_id.toDBValue());
				cmd.Parameters.AddWithValue("@pdata", objT.data.toDBDateTime());
				cmd.Parameters.AddWithValue("@pnumero", objT.numero.toDBValue());
				cmd.Parameters.AddWithValue("@pdesig", objT.desig.toDBValue());
				cmd.Parameters.AddWithValue("@pversao", objT.versao.toDBValue());
				cmd.Parameters.AddWithValue("@pvencdt", objT.vencdt.toDBDateTime());
				cmd.Parameters.AddWithValue("@pvalor", objT.valor.toDBValue());
				cmd.Parameters.AddWithValue("@pdbcr", objT.dbcr.toDBValue());
				cmd.Parameters.AddWithValue("@pficheiro", objT.ficheiro.toDBValue());
				// Once the insert succeeds, the object is in edit mode with no pending changes, so
				// a later Save finds its new id and takes the Update path.
				objT.id = cmd.ExecuteScalar().toInt();
				objT.IsNew = false;
				objT.IsEditMode = true;
				objT.HasChanges = false;
			}
		}

		/// <summary>
		/// Atualiza o registo acual.
		/// </summary>
		/// <param name="connection_"></param>
		public static void Update(this ObraModuloMov objT, SqlConnectionTransaction connection_)
		{
			if (objT.HasErrors) { throw new Exception("Existem campos com valores nulos ou inválidos!"); }

			connection_.Open();
			using (SqlCommand cmd = new SqlCommand())
			{
				cmd.Connection = connection_.Connection;
				cmd.Transaction = connection_.Transaction;
				// All twelve data columns are rewritten from the object, not only the changed
				// ones, and the row is chosen by [id] alone.
				cmd.CommandText = "UPDATE [obrasmodmov] SET [obra_id] = @pobra_id, [seccao_id] = @pseccao_id, [obramod_id] = @pobramod_id, [obramodmovcod_id] = @pobramodmovcod_id, [data] = @pdata, [numero] = @pnumero, [desig] = @pdesig, [versao] = @pversao, [vencdt] = @pvencdt, [valor] = @pvalor, [dbcr] = @pdbcr, [ficheiro] = @pficheiro WHERE [id] = @pid";
				cmd.Parameters.AddWithValue("@pid", objT.id.toDBValue());
				cmd.Parameters.AddWithValue("@pobra_id", objT.obra_id.toDBValue());
				cmd.Parameters.AddWithValue("@pseccao_id", objT.seccao_id.toDBValue());
				cmd.Parameters.AddWithValue("@pobramod_id", objT.obramod_id.toDBValue());
				cmd.Parameters.AddWithValue("@pobramodmovcod_id", objT.obramodmovcod_id.toDBValue());
				cmd.Parameters.AddWithValue("@pdata", objT.data.toDBDateTime());
				cmd.Parameters.AddWithValue("@pnumero", objT.numero.toDBValue());
				cmd.Parameters.AddWithValue("@pdesig", objT.desig.toDBValue());
				cmd.Parameters.AddWithValue("@pversao", objT.versao.toDBValue());
				cmd.Parameters.AddWithValue("@pvencdt", objT.vencdt.toDBDateTime());
				cmd.Parameters.AddWithValue("@pvalor", objT.valor.toDBValue());
				cmd.Parameters.AddWithValue("@pdbcr", objT.dbcr.toDBValue());
				cmd.Parameters.AddWithValue("@pficheiro", objT.ficheiro.toDBValue());

				// The affected-row count is not read, so an id with no matching row completes
				// without error and still clears HasChanges below.
				cmd.ExecuteNonQuery();

				// IsNew is left as it was, because Save has already set it from the existence
				// check.
				objT.IsEditMode = true;
				objT.HasChanges = false;
			}
		}

		/// <summary>
		/// Elimina o registo acual.
		/// </summary>
		/// <param name="connection_"></param>
		public static void Delete(this ObraModuloMov objT, SqlConnectionTransaction connection_)
		{
			// No HasErrors check runs here, and id is the only value sent to the database.
			connection_.Open();
			using (SqlCommand cmd = new SqlCommand())
			{
				cmd.Connection = connection_.Connection;
				cmd.Transaction = connection_.Transaction;
				cmd.CommandText = "DELETE FROM [obrasmodmov] WHERE [id] = @pid";
				cmd.Parameters.AddWithValue("@pid", objT.id);
				cmd.ExecuteNonQuery();

				// IsEditMode becomes false, so the object no longer counts as backed by a row; its
				// in-memory field values stay as they were.
				objT.IsEditMode = false;
				objT.HasChanges = false;
			}
		}

		/// <summary>
		/// Obtém uma lista de registos.
		/// </summary>
		/// <param name="connectionString_"></param>
		/// <param name="where_"></param>
		/// <param name="order_"></param>
		/// <returns></returns>
		public static List<ObraModuloMov> GetList(string connectionString_, string where_ = null, string order_ = null)
		{
			// ret stays null when no rows match, so callers get null rather than an empty list.
			List<ObraModuloMov> ret = null;
			using (SqlConnection connection = new SqlConnection(connectionString_))
			{
				connection.Open();
				using (SqlCommand cmd = new SqlCommand())
				{
					cmd.Connection = connection;
					cmd.CommandText = "SELECT [id], [obra_id], [seccao_id], [obramod_id], [obramodmovcod_id], [data], [numero], [desig], [versao], [vencdt], [valor], [dbcr], [ficheiro] FROM [obrasmodmov]";
					// where_ and order_ are appended verbatim after a space, so they must carry
					// their own keywords. For example, "WHERE [obra_id] = 5" and "ORDER BY [data]"
					// produce ... FROM [obrasmodmov] WHERE [obra_id] = 5 ORDER BY [data].
					if (!string.IsNullOrEmpty(where_)) { cmd.CommandText += " " + where_; }
					if (!string.IsNullOrEmpty(order_)) { cmd.CommandText += " " + order_; }
					using (SqlDataReader reader = cmd.ExecuteReader())
					{
						if (reader != null && reader.HasRows)
						{
							ret = new List<ObraModuloMov>();
							while (reader.Read())
							{
								// Each row gets its own instance, always of the base ObraModuloMov
								// type, unlike the generic Get.
								ObraModuloMov item = new ObraModuloMov();

								item.id = reader.IsDBNull(reader.GetOrdinal("id")) ? 0 : reader.GetInt32(reader.GetOrdinal("id"));
								item.obra_id = reader.IsDBNull(reader.GetOrdinal("obra_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("obra_id"));
								item.seccao_id = reader.IsDBNull(reader.GetOrdinal("seccao_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("seccao_id"));
								item.obramod_id = reader.IsDBNull(reader.GetOrdinal("obramod_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("obramod_id"));
								item.obramodmovcod_id = reader.IsDBNull(reader.GetOrdinal("obramodmovcod_id")) ? 0 : reader.GetInt32(reader.GetOrdinal("obramodmovcod_id"));
								item.data = reader.IsDBNull(reader.GetOrdinal("data")) ? null : (DateTime?)reader.GetDateTime(reader.GetOrdinal("data"));
								// GetString is guarded by IsDBNull, so null text columns become
								// empty strings instead of throwing.
								item.numero = reader.IsDBNull(reader.GetOrdinal("numero")) ? "" : reader.GetString(reader.GetOrdinal("numero"));
								item.desig = reader.IsDBNull(reader.GetOrdinal("desig")) ? "" : reader.GetString(reader.GetOrdinal("desig"));
								item.versao = reader.IsDBNull(reader.GetOrdinal("versao")) ? "" : reader.GetString(reader.GetOrdinal("versao"));
								item.vencdt = reader.IsDBNull(reader.GetOrdinal("vencdt")) ? null : (DateTime?)reader.GetDateTime(reader.GetOrdinal("vencdt"));
								item.valor = reader.IsDBNull(reader.GetOrdinal("valor")) ? 0.0M : reader.GetDecimal(reader.GetOrdinal("valor"));
								item.dbcr = reader.IsDBNull(reader.GetOrdinal("dbcr")) ? "" : reader.GetString(reader.GetOrdinal("dbcr"));
								item.ficheiro = reader.IsDBNull(reader.GetOrdinal("ficheiro")) ? "" : reader.GetString(reader.GetOrdinal("ficheiro"));

								item.IsNew = false;
								item.IsEditMode = true;
								item.HasChanges = false;

								ret.Add(item);
							};
						}
					}
				}
			}
			return ret;
		}
	}

}
