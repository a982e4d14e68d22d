/*
 * Maps document lines between the [doclin] SQL Server table and DocLinha objects, and fills a
 * line's price, tax, discount and commission fields from article, seller and customer records.
 * Get, GetList and the Fill methods open their own SqlConnection from a connection string. Exists,
 * Save, Insert, Update, Delete and the file methods run on a caller-supplied
 * SqlConnectionTransaction, so they share its connection and transaction. Save picks Insert or
 * Update by asking Exists, and both end by calling SaveFicheiros so that attached files and their
 * [ficheirosrel] links are stored under the line's current id. Files are handled only when
 * FillFicheiros has first loaded the line's ficheiros collection, and Delete removes those files
 * before the row itself.
 */
using symeNex.Enumerators;
using symeNex.Helpers;
using symeNex.Models;
using symeNex.ObservableCollections;
using selneRix.Models;
using selneRix.Tabelas.Services.Sql;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Text;


namespace selneRix.Services.Sql
{
	/// <summary>
	/// Static extension methods on DocLinha. The class holds no state, so each call works only on
	/// the object and the connection it is given.
	/// </summary>
	public static class DocLinhaService
	{
		/// <summary>
		/// Loads one [doclin] row by id into a new T and returns it with IsNew false. It returns
		/// null when the connection string is blank, when id_ is zero or negative, or when no row
		/// matches. The generic parameter lets callers get a DocLinha subclass filled with the same
		/// base fields, and new() is needed to create it.
		/// </summary>
		public static T Get<T>(string connectionString_, Int32 id_) where T : DocLinha, new()
		{
			// This guard skips the database entirely. For example, id_ = 0, which a line not yet
			// inserted still carries, returns null without opening a connection.
			if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0)
			{
				return null;
			}
			//
			T _objT_ = null;
			// The connection is opened here and disposed when the block ends. Get therefore takes
			// no part in any caller's SqlConnectionTransaction.
			using (SqlConnection _connection_ = new SqlConnection(connectionString_))
			{
				_connection_.Open();
				using (SqlCommand _command_ = new SqlCommand())
				{
					_command_.Connection = _connection_;
					// Columns are selected by name, and each one is found again with GetOrdinal.
					// The order of this list therefore need not match the order of the assignments
					// below. A column dropped from the list would make GetOrdinal throw when its
					// assignment runs.
					_command_.CommandText = "SELECT [id], [data], [doc_id], [obra_id], [tarefa_id], [posto_id], [mesa_id], [mesaconta], [linha], [linhatipo], [artigo], [desig1], [desig2], [quant], [preco], [iliquido], [desccl], [desccltx], [descclval], [desc1tx], [desc1val], [desc2tx], [desc2val], [desc3tx], [desc3val], [descvalor], [descfval], [arredval], [liquido], [ivasituacao], [ivacl], [ivatx], [ivaval], [irstx], [irsval], [ivaimotivo], [vendedor], [comcl], [comtx], [comval], [unimed], [ftconv], [var1val], [var2val], [var3val], [varcalc], [ofertarazao], [custovenda], [pedidodt], [pedidoqt], [entregadt], [entregaqt], [devolvidadt], [devolvidaqt], [faturadadt], [faturadaqt], [arme], [arms], [seccao_id], [docrefdt], [docref_id], [docreflin], [docref],  [docrefsit], [docrefsitdt], [docrefsitmot], [docrefsituser], [docrefob], [arttipo], [familia], [edicao], [validade], [fornecedor], [cliente], [cliobserv], [utilizador], [moeda] FROM [doclin] WHERE [id] = @pid";
					_command_.Parameters.AddWithValue("@pid", id_);
					using (SqlDataReader _reader_ = _command_.ExecuteReader())
					{
						// T is created only when the reader reports rows. This is how a missing id
						// becomes a null result rather than an empty object.
						if (_reader_ != null && _reader_.HasRows)
						{
							_objT_ = new T();
							// The loop assigns every field on each row it reads, so the object
							// ends up holding the values of the last row returned for this id.
							while (_reader_.Read())
							{
								// NULL columns are mapped to neutral defaults: 0 for integers and
								// decimals, an empty string for text, DateTime.MinValue for data,
								// and null for the nullable date fields such as pedidodt.
								_objT_.id = _reader_.IsDBNull(_reader_.GetOrdinal("id")) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("id"));
								// data is read early because the arttipo lookup further down
								// passes it as the reference date. If this assignment moved below
								// that lookup, the lookup would receive whatever data held before.
								_objT_.data = _reader_.IsDBNull(_reader_.GetOrdinal("data")) ? DateTime.MinValue : _reader_.GetDateTime(_reader_.GetOrdinal("data"));
								_objT_.doc_id = _reader_.IsDBNull(_reader_.GetOrdinal("doc_id")) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("doc_id"));
								_objT_.obra_id = _reader_.IsDBNull(_reader_.GetOrdinal("obra_id")) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("obra_id"));
								_objT_.tarefa_id = _reader_.IsDBNull(_reader_.GetOrdinal("tarefa_id")) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("tarefa_id"));
								_objT_.posto_id = _reader_.IsDBNull(_reader_.GetOrdinal("posto_id")) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("posto_id"));
								_objT_.mesa_id = _reader_.IsDBNull(_reader_.GetOrdinal("mesa_id")) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("mesa_id"));
								_objT_.mesaconta = _reader_.IsDBNull(_reader_.GetOrdinal("mesaconta")) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("mesaconta"));
								_objT_.linha = _reader_.IsDBNull(_reader_.GetOrdinal("linha")) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("linha"));
								// linhatipo is stored as a smallint and cast to
								// DocumentoLinhaTipo, and NULL becomes enum value 0. ivasituacao
								// follows the same pattern with IvaSituacao.
								_objT_.linhatipo = (_reader_.IsDBNull(_reader_.GetOrdinal("linhatipo"))) ? 0 : (DocumentoLinhaTipo)_reader_.GetInt16(_reader_.GetOrdinal("linhatipo"));
								_objT_.artigo = _reader_.IsDBNull(_reader_.GetOrdinal("artigo")) ? "" : _reader_.GetString(_reader_.GetOrdinal("artigo"));
								_objT_.desig1 = _reader_.IsDBNull(_reader_.GetOrdinal("desig1")) ? "" : _reader_.GetString(_reader_.GetOrdinal("desig1"));
								_objT_.desig2 = _reader_.IsDBNull(_reader_.GetOrdinal("desig2")) ? "" : _reader_.GetString(_reader_.GetOrdinal("desig2"));
								_objT_.quant = _reader_.IsDBNull(_reader_.GetOrdinal("quant")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("quant"));
								_objT_.preco = _reader_.IsDBNull(_reader_.GetOrdinal("preco")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("preco"));
								_objT_.iliquido = _reader_.IsDBNull(_reader_.GetOrdinal("iliquido")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("iliquido"));
								_objT_.desccl = _reader_.IsDBNull(_reader_.GetOrdinal("desccl")) ? "" : _reader_.GetString(_reader_.GetOrdinal("desccl"));
								_objT_.desccltx = _reader_.IsDBNull(_reader_.GetOrdinal("desccltx")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("desccltx"));
								_objT_.descclval = _reader_.IsDBNull(_reader_.GetOrdinal("descclval")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("descclval"));
								_objT_.desc1tx = _reader_.IsDBNull(_reader_.GetOrdinal("desc1tx")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("desc1tx"));
								_objT_.desc1val = _reader_.IsDBNull(_reader_.GetOrdinal("desc1val")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("desc1val"));
								_objT_.desc2tx = _reader_.IsDBNull(_reader_.GetOrdinal("desc2tx")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("desc2tx"));
								_objT_.desc2val = _reader_.IsDBNull(_reader_.GetOrdinal("desc2val")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("desc2val"));
								_objT_.desc3tx = _reader_.IsDBNull(_reader_.GetOrdinal("desc3tx")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("desc3tx"));
								_objT_.desc3val = _reader_.IsDBNull(_reader_.GetOrdinal("desc3val")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("desc3val"));
								_objT_.descvalor = _reader_.IsDBNull(_reader_.GetOrdinal("descvalor")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("descvalor"));
								_objT_.descfval = _reader_.IsDBNull(_reader_.GetOrdinal("descfval")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("descfval"));
								_objT_.arredval = _reader_.IsDBNull(_reader_.GetOrdinal("arredval")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("arredval"));
								_objT_.liquido = _reader_.IsDBNull(_reader_.GetOrdinal("liquido")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("liquido"));
								_objT_.ivasituacao = (_reader_.IsDBNull(_reader_.GetOrdinal("ivasituacao"))) ? 0 : (IvaSituacao)_reader_.GetInt16(_reader_.GetOrdinal("ivasituacao"));
								_objT_.ivacl = _reader_.IsDBNull(_reader_.GetOrdinal("ivacl")) ? "" : _reader_.GetString(_reader_.GetOrdinal("ivacl"));
								_objT_.ivatx = _reader_.IsDBNull(_reader_.GetOrdinal("ivatx")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("ivatx"));
								_objT_.ivaval = _reader_.IsDBNull(_reader_.GetOrdinal("ivaval")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("ivaval"));
								// ivaimotivo, docrefsit, docrefsitmot and docrefsituser are read
								// through the indexer and the toString helper instead of an
								// IsDBNull check. Their NULL handling is therefore whatever that
								// helper does with a DBNull value.
								_objT_.ivaimotivo = _reader_["ivaimotivo"].toString();
								_objT_.irstx = _reader_.IsDBNull(_reader_.GetOrdinal("irstx")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("irstx"));
								_objT_.irsval = _reader_.IsDBNull(_reader_.GetOrdinal("irsval")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("irsval"));
								_objT_.vendedor = _reader_.IsDBNull(_reader_.GetOrdinal("vendedor")) ? "" : _reader_.GetString(_reader_.GetOrdinal("vendedor"));
								_objT_.comcl = _reader_.IsDBNull(_reader_.GetOrdinal("comcl")) ? "" : _reader_.GetString(_reader_.GetOrdinal("comcl"));
								_objT_.comtx = _reader_.IsDBNull(_reader_.GetOrdinal("comtx")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("comtx"));
								_objT_.comval = _reader_.IsDBNull(_reader_.GetOrdinal("comval")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("comval"));
								_objT_.unimed = _reader_.IsDBNull(_reader_.GetOrdinal("unimed")) ? "" : _reader_.GetString(_reader_.GetOrdinal("unimed"));
								_objT_.ftconv = _reader_.IsDBNull(_reader_.GetOrdinal("ftconv")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("ftconv"));
								_objT_.var1val = _reader_.IsDBNull(_reader_.GetOrdinal("var1val")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("var1val"));
								_objT_.var2val = _reader_.IsDBNull(_reader_.GetOrdinal("var2val")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("var2val"));
								_objT_.var3val = _reader_.IsDBNull(_reader_.GetOrdinal("var3val")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("var3val"));
								_objT_.varcalc = _reader_.IsDBNull(_reader_.GetOrdinal("varcalc")) ? "" : _reader_.GetString(_reader_.GetOrdinal("varcalc"));
								_objT_.ofertarazao = _reader_.IsDBNull(_reader_.GetOrdinal("ofertarazao")) ? "" : _reader_.GetString(_reader_.GetOrdinal("ofertarazao"));
								_objT_.custovenda = _reader_.IsDBNull(_reader_.GetOrdinal("custovenda")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("custovenda"));
								// Nullable date columns keep NULL as null on the object, unlike
								// data, which falls back to DateTime.MinValue.
								_objT_.pedidodt = _reader_.IsDBNull(_reader_.GetOrdinal("pedidodt")) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("pedidodt"));
								_objT_.pedidoqt = _reader_.IsDBNull(_reader_.GetOrdinal("pedidoqt")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("pedidoqt"));
								_objT_.entregadt = _reader_.IsDBNull(_reader_.GetOrdinal("entregadt")) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("entregadt"));
								_objT_.entregaqt = _reader_.IsDBNull(_reader_.GetOrdinal("entregaqt")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("entregaqt"));
								_objT_.devolvidadt = _reader_.IsDBNull(_reader_.GetOrdinal("devolvidadt")) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("devolvidadt"));
								_objT_.devolvidaqt = _reader_.IsDBNull(_reader_.GetOrdinal("devolvidaqt")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("devolvidaqt"));
								_objT_.faturadadt = _reader_.IsDBNull(_reader_.GetOrdinal("faturadadt")) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("faturadadt"));
								_objT_.faturadaqt = _reader_.IsDBNull(_reader_.GetOrdinal("faturadaqt")) ? 0M : _reader_.GetDecimal(_reader_.GetOrdinal("faturadaqt"));
								_objT_.arme = _reader_.IsDBNull(_reader_.GetOrdinal("arme")) ? "" : _reader_.GetString(_reader_.GetOrdinal("arme"));
								_objT_.arms = _reader_.IsDBNull(_reader_.GetOrdinal("arms")) ? "" : _reader_.GetString(_reader_.GetOrdinal("arms"));
								// SeccaoService.New builds seccao as an object from the seccao_id
								// column, using the connection string again while this reader is
								// still open. Insert and Update later write back this object's id,
								// not a raw column value.
								_objT_.seccao = SeccaoService.New<Seccao>(connectionString_, _reader_["seccao_id"].toInt());
								_objT_.docrefdt = _reader_.IsDBNull(_reader_.GetOrdinal("docrefdt")) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("docrefdt"));
								_objT_.docref_id = _reader_.IsDBNull(_reader_.GetOrdinal("docref_id")) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("docref_id"));
								_objT_.docreflin = _reader_.IsDBNull(_reader_.GetOrdinal("docreflin")) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("docreflin"));
								_objT_.docref = _reader_.IsDBNull(_reader_.GetOrdinal("docref")) ? "" : _reader_.GetString(_reader_.GetOrdinal("docref"));
								_objT_.docrefsit = _reader_["docrefsit"].toString();
								_objT_.docrefsitdt = _reader_.IsDBNull(_reader_.GetOrdinal("docrefsitdt")) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("docrefsitdt"));
								_objT_.docrefsitmot = _reader_["docrefsitmot"].toString();
								_objT_.docrefsituser = _reader_["docrefsituser"].toString();
								_objT_.docrefob = _reader_.IsDBNull(_reader_.GetOrdinal("docrefob")) ? "" : _reader_.GetString(_reader_.GetOrdinal("docrefob"));
								// ArtigoTipoService.New builds arttipo from the stored type id and
								// the line's date read earlier. Insert and Update later store only
								// arttipo.id.
								_objT_.arttipo = ArtigoTipoService.New<ArtigoTipo>(connectionString_, _objT_.data.toDateTime(), _reader_["arttipo"].toInt());
								_objT_.familia = _reader_.IsDBNull(_reader_.GetOrdinal("familia")) ? "" : _reader_.GetString(_reader_.GetOrdinal("familia"));
								_objT_.edicao = _reader_.IsDBNull(_reader_.GetOrdinal("edicao")) ? "" : _reader_.GetString(_reader_.GetOrdinal("edicao"));
								_objT_.validade = _reader_.IsDBNull(_reader_.GetOrdinal("validade")) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("validade"));
								_objT_.fornecedor = _reader_.IsDBNull(_reader_.GetOrdinal("fornecedor")) ? "" : _reader_.GetString(_reader_.GetOrdinal("fornecedor"));
								_objT_.cliente = _reader_.IsDBNull(_reader_.GetOrdinal("cliente")) ? "" : _reader_.GetString(_reader_.GetOrdinal("cliente"));
								_objT_.cliobserv = _reader_.IsDBNull(_reader_.GetOrdinal("cliobserv")) ? "" : _reader_.GetString(_reader_.GetOrdinal("cliobserv"));
								_objT_.utilizador = _reader_.IsDBNull(_reader_.GetOrdinal("utilizador")) ? "" : _reader_.GetString(_reader_.GetOrdinal("utilizador"));
								_objT_.moeda = _reader_.IsDBNull(_reader_.GetOrdinal("moeda")) ? "" : _reader_.GetString(_reader_.GetOrdinal("moeda"));
								//
								_objT_.IsNew = false;
							}
						}
					}
				}
			}
			//
			return _objT_;
		}


		/// <summary>
		/// Returns true when at least one [doclin] row has the given id. It counts with COUNT(*),
		/// so no row data is transferred. It runs on the caller's connection and transaction, so a
		/// row inserted earlier in that same transaction already counts.
		/// </summary>
		public static Boolean Exists(SqlConnectionTransaction connection_, Int32 id_)
		{
			// Open is called on the wrapper before its Connection and Transaction are given to the
			// command. Insert, Update and Delete follow the same order.
			connection_.Open();
			using (SqlCommand _command_ = new SqlCommand())
			{
				_command_.Connection = connection_.Connection;
				_command_.Transaction = connection_.Transaction;
				_command_.CommandText = "SELECT COUNT(*) FROM [doclin] WHERE [id] = @pid";
				_command_.Parameters.AddWithValue("@pid", id_);
				// ExecuteScalar returns the count as an object, which toInt converts. Any count
				// above zero means the row exists.
				return _command_.ExecuteScalar().toInt() > 0;
			}
		}


		/// <summary>
		/// Persists the line inside the given transaction. It chooses INSERT or UPDATE by checking
		/// the database rather than trusting the object's IsNew flag, and it overwrites that flag
		/// with the result of the check.
		/// </summary>
		public static void Save(this DocLinha objT_, SqlConnectionTransaction connection_)
		{
			// Validation comes before any database work. A line reporting HasErrors is rejected
			// with an exception, and nothing is written, not even its files.
			if (objT_.HasErrors)
			{
				throw new Exception("Existem campos com valores nulos ou inválidos!");
			}
			//
			objT_.IsNew = !Exists(connection_, objT_.id);
			//
			if (objT_.IsNew)
			{
				// Example: a line created in memory still has id 0, so Exists finds no row, IsNew
				// becomes true and Insert assigns the new identity. A line loaded by Get keeps its
				// real id, so Update runs instead.
				Insert(objT_, connection_);
			}
			else
			{
				Update(objT_, connection_);
			}
		}


		/// <summary>
		/// Inserts the line as a new [doclin] row, writes the generated identity back into id,
		/// clears HasChanges and then saves attached files. id is not in the column list, so any id
		/// already on the object is ignored and replaced.
		/// </summary>
		public static void Insert(this DocLinha objT_, SqlConnectionTransaction connection_)
		{
			connection_.Open();
			using (SqlCommand _command_ = new SqlCommand())
			{
				_command_.Connection = connection_.Connection;
				_command_.Transaction = connection_.Transaction;
				// The trailing SELECT @@IDENTITY makes this one command also return the identity
				// created by the insert, and ExecuteScalar reads it further down. Both statements
				// run in one batch on the transaction's connection, so the value comes from the
				// same session.
				_command_.CommandText = "INSERT INTO [doclin] ([data], [doc_id], [obra_id], [posto_id], [tarefa_id], [mesa_id], [mesaconta], [linha], [linhatipo], [artigo], [desig1], [desig2], [quant], [preco], [iliquido], [desccl], [desccltx], [descclval], [desc1tx], [desc1val], [desc2tx], [desc2val], [desc3tx], [desc3val], [descvalor], [descfval], [arredval], [liquido], [ivasituacao], [ivacl], [ivatx], [ivaval], [ivaimotivo], [irstx], [irsval], [vendedor], [comcl], [comtx], [comval], [unimed], [ftconv], [var1val], [var2val], [var3val], [varcalc], [ofertarazao], [custovenda], [pedidodt], [pedidoqt], [entregadt], [entregaqt], [devolvidadt], [devolvidaqt], [faturadadt], [faturadaqt], [arme], [arms], [seccao_id], [docrefdt], [docref_id], [docreflin], [docref], [docrefsit], [docrefsitdt], [docrefsitmot], [docrefsituser], [docrefob], [arttipo], [familia], [edicao], [validade], [fornecedor], [cliente], [cliobserv], [utilizador], [moeda]) VALUES (@pdata, @pdoc_id, @pobra_id, @pposto_id, @ptarefa_id, @pmesa_id, @pmesaconta, @plinha, @plinhatipo, @partigo, @pdesig1, @pdesig2, @pquant, @ppreco, @piliquido, @pdesccl, @pdesccltx, @pdescclval, @pdesc1tx, @pdesc1val, @pdesc2tx, @pdesc2val, @pdesc3tx, @pdesc3val, @pdescvalor, @pdescfval, @parredval, @pliquido, @pivasituacao, @pivacl, @pivatx, @pivaval, @pivaimotivo, @pirstx, @pirsval, @pvendedor, @pcomcl, @pcomtx, @pcomval, @punimed, @pftconv, @pvar1val, @pvar2val, @pvar3val, @pvarcalc, @pofertarazao, @pcustovenda, @ppedidodt, @ppedidoqt, @pentregadt, @pentregaqt, @pdevolvidadt, @pdevolvidaqt, @pfaturadadt, @pfaturadaqt, @parme, @parms, @pseccao_id, @pdocrefdt, @pdocref_id, @pdocreflin, @pdocref, @pdocrefsit, @pdocrefsitdt, @pdocrefsitmot, @pdocrefsituser, @pdocrefob, @parttipo, @pfamilia, @pedicao, @pvalidade, @pfornecedor, @pcliente, @pcliobserv, @putilizador, @pmoeda) SELECT @@IDENTITY";
				// Parameters are bound by name, so the order of these AddWithValue calls need not
				// match the column list. For instance, @pseccao_id is added third but sits near
				// the end of the VALUES clause. Each value passes through toDBValue or
				// toDBDateTime before binding.
				_command_.Parameters.AddWithValue("@pdata", objT_.data.toDBDateTime());
				_command_.Parameters.AddWithValue("@pdoc_id", objT_.doc_id.toDBValue());
				_command_.Parameters.AddWithValue("@pobra_id", objT_.obra_id.toDBValue());
				// seccao.id is read directly, so seccao must be set, as Get and GetList do.
				// Otherwise this line throws before anything is inserted. The id is passed to
				// toDBValue as an int?.
				_command_.Parameters.AddWithValue("@pseccao_id", ((int?)objT_.seccao.id).toDBValue());
				_command_.Parameters.AddWithValue("@ptarefa_id", objT_.tarefa_id.toDBValue());
				_command_.Parameters.AddWithValue("@pposto_id", objT_.posto_id.toDBValue());
				_command_.Parameters.AddWithValue("@pmesa_id", objT_.mesa_id.toDBValue());
				_command_.Parameters.AddWithValue("@pmesaconta", objT_.mesaconta.toDBValue());
				_command_.Parameters.AddWithValue("@plinha", objT_.linha.toDBValue());
				// The enum values linhatipo and ivasituacao go through the same toDBValue helper
				// as the plain numbers and strings.
				_command_.Parameters.AddWithValue("@plinhatipo", objT_.linhatipo.toDBValue());
				_command_.Parameters.AddWithValue("@partigo", objT_.artigo.toDBValue());
				_command_.Parameters.AddWithValue("@pdesig1", objT_.desig1.toDBValue());
				_command_.Parameters.AddWithValue("@pdesig2", objT_.desig2.toDBValue());
				_command_.Parameters.AddWithValue("@pquant", objT_.quant.toDBValue());
				_command_.Parameters.AddWithValue("@ppreco", objT_.preco.toDBValue());
				_command_.Parameters.AddWithValue("@piliquido", objT_.iliquido.toDBValue());
				_command_.Parameters.AddWithValue("@pdesccl", objT_.desccl.toDBValue());
				_command_.Parameters.AddWithValue("@pdesccltx", objT_.desccltx.toDBValue());
				_command_.Parameters.AddWithValue("@pdescclval", objT_.descclval.toDBValue());
				_command_.Parameters.AddWithValue("@pdesc1tx", objT_.desc1tx.toDBValue());
				_command_.Parameters.AddWithValue("@pdesc1val", objT_.desc1val.toDBValue());
				_command_.Parameters.AddWithValue("@pdesc2tx", objT_.desc2tx.toDBValue());
				_command_.Parameters.AddWithValue("@pdesc2val", objT_.desc2val.toDBValue());
				_command_.Parameters.AddWithValue("@pdesc3tx", objT_.desc3tx.toDBValue());
				_command_.Parameters.AddWithValue("@pdesc3val", objT_.desc3val.toDBValue());
				_command_.Parameters.AddWithValue("@pdescvalor", objT_.descvalor.toDBValue());
				_command_.Parameters.AddWithValue("@pdescfval", objT_.descfval.toDBValue());
				_command_.Parameters.AddWithValue("@parredval", objT_.arredval.toDBValue());
				_command_.Parameters.AddWithValue("@pliquido", objT_.liquido.toDBValue());
				_command_.Parameters.AddWithValue("@pivasituacao", objT_.ivasituacao.toDBValue());
				_command_.Parameters.AddWithValue("@pivacl", objT_.ivacl.toDBValue());
				_command_.Parameters.AddWithValue("@pivatx", objT_.ivatx.toDBValue());
				_command_.Parameters.AddWithValue("@pivaval", objT_.ivaval.toDBValue());
				_command_.Parameters.AddWithValue("@pivaimotivo", objT_.ivaimotivo.toDBValue());
				_command_.Parameters.AddWithValue("@pirstx", objT_.irstx.toDBValue());
				_command_.Parameters.AddWithValue("@pirsval", objT_.irsval.toDBValue());
				_command_.Parameters.AddWithValue("@pvendedor", objT_.vendedor.toDBValue());
				_command_.Parameters.AddWithValue("@pcomcl", objT_.comcl.toDBValue());
				_command_.Parameters.AddWithValue("@pcomtx", objT_.comtx.toDBValue());
				_command_.Parameters.AddWithValue("@pcomval", objT_.comval.toDBValue());
				_command_.Parameters.AddWithValue("@punimed", objT_.unimed.toDBValue());
				_command_.Parameters.AddWithValue("@pftconv", objT_.ftconv.toDBValue());
				_command_.Parameters.AddWithValue("@pvar1val", objT_.var1val.toDBValue());
				_command_.Parameters.AddWithValue("@pvar2val", objT_.var2val.toDBValue());
				_command_.Parameters.AddWithValue("@pvar3val", objT_.var3val.toDBValue());
				_command_.Parameters.AddWithValue("@pvarcalc", objT_.varcalc.toDBValue());
				_command_.Parameters.AddWithValue("@pofertarazao", objT_.ofertarazao.toDBValue());
				_command_.Parameters.AddWithValue("@pcustovenda", objT_.custovenda.toDBValue());
				// Nullable dates use toDBDateTime, the same helper used for data, rather than
				// toDBValue.
				_command_.Parameters.AddWithValue("@ppedidodt", objT_.pedidodt.toDBDateTime());
				_command_.Parameters.AddWithValue("@ppedidoqt", objT_.pedidoqt.toDBValue());
				_command_.Parameters.AddWithValue("@pentregadt", objT_.entregadt.toDBDateTime());
				_command_.Parameters.AddWithValue("@pentregaqt", objT_.entregaqt.toDBValue());
				_command_.Parameters.AddWithValue("@pdevolvidadt", objT_.devolvidadt.toDBDateTime());
				_command_.Parameters.AddWithValue("@pdevolvidaqt", objT_.devolvidaqt.toDBValue());
				_command_.Parameters.AddWithValue("@pfaturadadt", objT_.faturadadt.toDBDateTime());
				_command_.Parameters.AddWithValue("@pfaturadaqt", objT_.faturadaqt.toDBValue());
				_command_.Parameters.AddWithValue("@parme", objT_.arme.toDBValue());
				_command_.Parameters.AddWithValue("@parms", objT_.arms.toDBValue());
				_command_.Parameters.AddWithValue("@pdocrefdt", objT_.docrefdt.toDBDateTime());
				_command_.Parameters.AddWithValue("@pdocref_id", objT_.docref_id.toDBValue());
				_command_.Parameters.AddWithValue("@pdocreflin", objT_.docreflin.toDBValue());
				_command_.Parameters.AddWithValue("@pdocref", objT_.docref.toDBValue());
				_command_.Parameters.AddWithValue("@pdocrefsit", objT_.docrefsit.toDBValue());
				_command_.Parameters.AddWithValue("@pdocrefsitdt", objT_.docrefsitdt.toDBDateTime());
				_command_.Parameters.AddWithValue("@pdocrefsitmot", objT_.docrefsitmot.toDBValue());
				_command_.Parameters.AddWithValue("@pdocrefsituser", objT_.docrefsituser.toDBValue());
				_command_.Parameters.AddWithValue("@pdocrefob", objT_.docrefob.toDBValue());
				// Only the id of the arttipo object is stored, in the [arttipo] column, so arttipo
				// must not be null here. FillWithArtigo sets it to a new ArtigoTipo when no
				// article is given.
				_command_.Parameters.AddWithValue("@parttipo", objT_.arttipo.id.toDBValue());
				_command_.Parameters.AddWithValue("@pfamilia", objT_.familia.toDBValue());
				_command_.Parameters.AddWithValue("@pedicao", objT_.edicao.toDBValue());
				_command_.Parameters.AddWithValue("@pvalidade", objT_.validade.toDBDateTime());
				_command_.Parameters.AddWithValue("@pfornecedor", objT_.fornecedor.toDBValue());
				_command_.Parameters.AddWithValue("@pcliente", objT_.cliente.toDBValue());
				_command_.Parameters.AddWithValue("@pcliobserv", objT_.cliobserv.toDBValue());
				_command_.Parameters.AddWithValue("@putilizador", objT_.utilizador.toDBValue());
				// Once all values are bound, ExecuteScalar runs the insert and the @@IDENTITY
				// value, converted by toInt, replaces objT_.id. SaveFicheiros runs only after that
				// assignment, so new [ficheirosrel] rows point at the new line and not at the old
				// id.
				_command_.Parameters.AddWithValue("@pmoeda", objT_.moeda.toDBValue());
				//
				objT_.id = _command_.ExecuteScalar().toInt();
			}
			//
			objT_.HasChanges = false;
			//
			objT_.SaveFicheiros(connection_);
		}


		/// <summary>
		/// Overwrites every stored column of the [doclin] row whose id matches objT_.id with the
		/// object's current values, then clears HasChanges and saves attached files. Save calls it
		/// only after Exists has found the row.
		/// </summary>
		public static void Update(this DocLinha objT_, SqlConnectionTransaction connection_)
		{
			connection_.Open();
			using (SqlCommand _command_ = new SqlCommand())
			{
				_command_.Connection = connection_.Connection;
				_command_.Transaction = connection_.Transaction;
				// The SET list names the same columns as the INSERT in Insert. A column added to
				// either statement needs a matching AddWithValue in that method; otherwise SQL
				// Server rejects the command for an undeclared variable.
				_command_.CommandText = "UPDATE [doclin] SET [data] = @pdata, [doc_id] = @pdoc_id, [obra_id] = @pobra_id, [tarefa_id] = @ptarefa_id, [posto_id] = @pposto_id, [mesa_id] = @pmesa_id, [mesaconta] = @pmesaconta, [linha] = @plinha, [linhatipo] = @plinhatipo, [artigo] = @partigo, [desig1] = @pdesig1, [desig2] = @pdesig2, [quant] = @pquant, [preco] = @ppreco, [iliquido] = @piliquido, [desccl] = @pdesccl, [desccltx] = @pdesccltx, [descclval] = @pdescclval, [desc1tx] = @pdesc1tx, [desc1val] = @pdesc1val, [desc2tx] = @pdesc2tx, [desc2val] = @pdesc2val, [desc3tx] = @pdesc3tx, [desc3val] = @pdesc3val, [descvalor] = @pdescvalor, [descfval] = @pdescfval, [arredval] = @parredval, [liquido] = @pliquido, [ivasituacao] = @pivasituacao, [ivacl] = @pivacl, [ivatx] = @pivatx, [ivaval] = @pivaval, [ivaimotivo] = @pivaimotivo, [irstx] = @pirstx, [irsval] = @pirsval, [vendedor] = @pvendedor, [comcl] = @pcomcl, [comtx] = @pcomtx, [comval] = @pcomval, [unimed] = @punimed, [ftconv] = @pftconv, [var1val] = @pvar1val, [var2val] = @pvar2val, [var3val] = @pvar3val, [varcalc] = @pvarcalc, [ofertarazao] = @pofertarazao, [custovenda] = @pcustovenda, [pedidodt] = @ppedidodt, [pedidoqt] = @ppedidoqt, [entregadt] = @pentregadt, [entregaqt] = @pentregaqt, [devolvidadt] = @pdevolvidadt, [devolvidaqt] = @pdevolvidaqt, [faturadadt] = @pfaturadadt, [faturadaqt] = @pfaturadaqt, [arme] = @parme, [arms] = @parms, [seccao_id] = @pseccao_id, [docrefdt] = @pdocrefdt, [docref_id] = @pdocref_id, [docreflin] = @pdocreflin, [docref] = @pdocref, [docrefsit] = @pdocrefsit, [docrefsitdt] = @pdocrefsitdt, [docrefsitmot] = @pdocrefsitmot, [docrefsituser] = @pdocrefsituser, [docrefob] = @pdocrefob, [arttipo] = @parttipo, [familia] = @pfamilia, [edicao] = @pedicao, [validade] = @pvalidade, [fornecedor] = @pfornecedor, [cliente] = @pcliente, [cliobserv] = @pcliobserv, [utilizador] = @putilizador, [moeda] = @pmoeda WHERE [id] = @pid";
				// @pid comes from objT_.id, which Update never changes. The WHERE clause therefore
				// targets the row the object was loaded from or inserted as.
				_command_.Parameters.AddWithValue("@pid", objT_.id.toDBValue());
				_command_.Parameters.AddWithValue("@pdata", objT_.data.toDBDateTime());
				_command_.Parameters.AddWithValue("@pdoc_id", objT_.doc_id.toDBValue());
				_command_.Parameters.AddWithValue("@pobra_id", objT_.obra_id.toDBValue());
				_command_.Parameters.AddWithValue("@ptarefa_id", objT_.tarefa_id.toDBValue());
				_command_.Parameters.AddWithValue("@pposto_id", objT_.posto_id.toDBValue());
				_command_.Parameters.AddWithValue("@pmesa_id", objT_.mesa_id.toDBValue());
				_command_.Parameters.AddWithValue("@pmesaconta", objT_.mesaconta.toDBValue());
				_command_.Parameters.AddWithValue("@plinha", objT_.linha.toDBValue());
				_command_.Parameters.AddWithValue("@plinhatipo", objT_.linhatipo.toDBValue());
				_command_.Parameters.AddWithValue("@partigo", objT_.artigo.toDBValue());
				_command_.Parameters.AddWithValue("@pdesig1", objT_.desig1.toDBValue());
				_command_.Parameters.AddWithValue("@pdesig2", objT_.desig2.toDBValue());
				_command_.Parameters.AddWithValue("@pquant", objT_.quant.toDBValue());
				_command_.Parameters.AddWithValue("@ppreco", objT_.preco.toDBValue());
				_command_.Parameters.AddWithValue("@piliquido", objT_.iliquido.toDBValue());
				_command_.Parameters.AddWithValue("@pdesccl", objT_.desccl.toDBValue());
				_command_.Parameters.AddWithValue("@pdesccltx", objT_.desccltx.toDBValue());
				_command_.Parameters.AddWithValue("@pdescclval", objT_.descclval.toDBValue());
				_command_.Parameters.AddWithValue("@pdesc1tx", objT_.desc1tx.toDBValue());
				_command_.Parameters.AddWithValue("@pdesc1val", objT_.desc1val.toDBValue());
				_command_.Parameters.AddWithValue("@pdesc2tx", objT_.desc2tx.toDBValue());
				_command_.Parameters.AddWithValue("@pdesc2val", objT_.desc2val.toDBValue());
				_command_.Parameters.AddWithValue("@pdesc3tx", objT_.desc3tx.toDBValue());
				_command_.Parameters.AddWithValue("@pdesc3val", objT_.desc3val.toDBValue());
				_command_.Parameters.AddWithValue("@pdescvalor", objT_.descvalor.toDBValue());
				_command_.Parameters.AddWithValue("@pdescfval", objT_.descfval.toDBValue());
				_command_.Parameters.AddWithValue("@parredval", objT_.arredval.toDBValue());
				_command_.Parameters.AddWithValue("@pliquido", objT_.liquido.toDBValue());
				_command_.Parameters.AddWithValue("@pivasituacao", objT_.ivasituacao.toDBValue());
				_command_.Parameters.AddWithValue("@pivacl", objT_.ivacl.toDBValue());
				_command_.Parameters.AddWithValue("@pivatx", objT_.ivatx.toDBValue());
				_command_.Parameters.AddWithValue("@pivaval", objT_.ivaval.toDBValue());
				_command_.Parameters.AddWithValue("@pivaimotivo", objT_.ivaimotivo.toDBValue());
				_command_.Parameters.AddWithValue("@pirstx", objT_.irstx.toDBValue());
				_command_.Parameters.AddWithValue("@pirsval", objT_.irsval.toDBValue());
				_command_.Parameters.AddWithValue("@pvendedor", objT_.vendedor.toDBValue());
				_command_.Parameters.AddWithValue("@pcomcl", objT_.comcl.toDBValue());
				_command_.Parameters.AddWithValue("@pcomtx", objT_.comtx.toDBValue());
				_command_.Parameters.AddWithValue("@pcomval", objT_.comval.toDBValue());
				_command_.Parameters.AddWithValue("@punimed", objT_.unimed.toDBValue());
				_command_.Parameters.AddWithValue("@pftconv", objT_.ftconv.toDBValue());
				_command_.Parameters.AddWithValue("@pvar1val", objT_.var1val.toDBValue());
				_command_.Parameters.AddWithValue("@pvar2val", objT_.var2val.toDBValue());
				_command_.Parameters.AddWithValue("@pvar3val", objT_.var3val.toDBValue());
				_command_.Parameters.AddWithValue("@pvarcalc", objT_.varcalc.toDBValue());
				_command_.Parameters.AddWithValue("@pofertarazao", objT_.ofertarazao.toDBValue());
				_command_.Parameters.AddWithValue("@pcustovenda", objT_.custovenda.toDBValue());
				_command_.Parameters.AddWithValue("@ppedidodt", objT_.pedidodt.toDBDateTime());
				_command_.Parameters.AddWithValue("@ppedidoqt", objT_.pedidoqt.toDBValue());
				_command_.Parameters.AddWithValue("@pentregadt", objT_.entregadt.toDBDateTime());
				_command_.Parameters.AddWithValue("@pentregaqt", objT_.entregaqt.toDBValue());
				_command_.Parameters.AddWithValue("@pdevolvidadt", objT_.devolvidadt.toDBDateTime());
				_command_.Parameters.AddWithValue("@pdevolvidaqt", objT_.devolvidaqt.toDBValue());
				_command_.Parameters.AddWithValue("@pfaturadadt", objT_.faturadadt.toDBDateTime());
				_command_.Parameters.AddWithValue("@pfaturadaqt", objT_.faturadaqt.toDBValue());
				_command_.Parameters.AddWithValue("@parme", objT_.arme.toDBValue());
				_command_.Parameters.AddWithValue("@parms", objT_.arms.toDBValue());
				// As in Insert, seccao here and arttipo below must be non-null, because their id
				// properties are read directly.
				_command_.Parameters.AddWithValue("@pseccao_id", ((int?)objT_.seccao.id).toDBValue());
				_command_.Parameters.AddWithValue("@pdocrefdt", objT_.docrefdt.toDBDateTime());
				_command_.Parameters.AddWithValue("@pdocref_id", objT_.docref_id.toDBValue());
				_command_.Parameters.AddWithValue("@pdocreflin", objT_.docreflin.toDBValue());
				_command_.Parameters.AddWithValue("@pdocref", objT_.docref.toDBValue());
				_command_.Parameters.AddWithValue("@pdocrefsit", objT_.docrefsit.toDBValue());
				_command_.Parameters.AddWithValue("@pdocrefsitdt", objT_.docrefsitdt.toDBDateTime());
				_command_.Parameters.AddWithValue("@pdocrefsitmot", objT_.docrefsitmot.toDBValue());
				_command_.Parameters.AddWithValue("@pdocrefsituser", objT_.docrefsituser.toDBValue());
				_command_.Parameters.AddWithValue("@pdocrefob", objT_.docrefob.toDBValue());
				_command_.Parameters.AddWithValue("@parttipo", objT_.arttipo.id.toDBValue());
				_command_.Parameters.AddWithValue("@pfamilia", objT_.familia.toDBValue());
				_command_.Parameters.AddWithValue("@pedicao", objT_.edicao.toDBValue());
				_command_.Parameters.AddWithValue("@pvalidade", objT_.validade.toDBDateTime());
				_command_.Parameters.AddWithValue("@pfornecedor", objT_.fornecedor.toDBValue());
				_command_.Parameters.AddWithValue("@pcliente", objT_.cliente.toDBValue());
				_command_.Parameters.AddWithValue("@pcliobserv", objT_.cliobserv.toDBValue());
				_command_.Parameters.AddWithValue("@putilizador", objT_.utilizador.toDBValue());
				_command_.Parameters.AddWithValue("@pmoeda", objT_.moeda.toDBValue());
				//
				_command_.ExecuteNonQuery();
			}
			//
			objT_.HasChanges = false;
			//
			objT_.SaveFicheiros(connection_);
		}


		/// <summary>
		/// Removes the line and its attached files inside the given transaction. Files are removed
		/// first, so their [ficheirosrel] links are gone before the [doclin] row they point at.
		/// </summary>
		public static void Delete(this DocLinha objT_, SqlConnectionTransaction connection_)
		{
			// Only a loaded ficheiros collection is processed. When FillFicheiros was never
			// called, the collection is null and any files linked to this line remain in the
			// database.
			if (objT_.ficheiros != null)
			{
				objT_.DeleteFicheiros(connection_);
			}
			//
			connection_.Open();
			using (SqlCommand _command_ = new SqlCommand())
			{
				_command_.Connection = connection_.Connection;
				_command_.Transaction = connection_.Transaction;
				// Deletion is by id only. The object's other fields play no part, and IsNew is
				// left as it was.
				_command_.CommandText = "DELETE FROM [doclin] WHERE [id] = @pid";
				_command_.Parameters.AddWithValue("@pid", objT_.id);
				_command_.ExecuteNonQuery();
			}
			//
			objT_.HasChanges = false;
		}


		/// <summary>
		/// Looks up an article by code or barcode at the line's date and hands the result to the
		/// Artigo overload below. If the lookup yields null, that overload just resets the line's
		/// article fields.
		/// </summary>
		public static void FillWithArtigo(this DocLinha objT_, string connectionString_, string artigoOrBarras_)
		{
			Artigo _item_ = ArtigoService.Get<Artigo>(connectionString_, objT_.data, artigoOrBarras_, true);
			FillWithArtigo(objT_, connectionString_, _item_);
		}


		/// <summary>
		/// Replaces the line's article-derived fields with those of artigo_, first resetting them
		/// all so nothing from a previous article survives. desccl, ivacl and comcl are treated as
		/// two two-character halves. This method rewrites only the first half, with the article's
		/// class, and keeps the second half, which FillWithCliente and FillWithVendedor fill. That
		/// lets the three methods run in any order.
		/// </summary>
		public static void FillWithArtigo(this DocLinha objT_, string connectionString_, Artigo artigo_)
		{
			// The reset happens whether or not an article is given, so passing null clears the
			// descriptions, price, rates, unit, cost, type and family. quant, artigo, vendedor,
			// cliente and the discount rates are not touched.
			objT_.desig1 = "";
			objT_.desig2 = "";
			objT_.preco = 0M;
			// Example: with desccl "0512", the reset gives "00" + "12" = "0012", reading
			// substring(2, 2) as the two characters from index 2. When that part comes back empty,
			// whenEmpty supplies "00", and the result is "0000".
			objT_.desccl = "00" + objT_.desccl.substring(2, 2).whenEmpty("00");
			objT_.ivacl = "00" + objT_.ivacl.substring(2, 2).whenEmpty("00");
			objT_.ivatx = 0M;
			objT_.irstx = 0M;
			objT_.comcl = "00" + objT_.comcl.substring(2, 2).whenEmpty("00");
			objT_.unimed = "";
			// ftconv resets to 1, not to 0 like the other numeric fields.
			objT_.ftconv = 1M;
			objT_.custovenda = 0M;
			// arttipo gets an empty ArtigoTipo instead of null, so Insert and Update can still
			// read arttipo.id.
			objT_.arttipo = new ArtigoTipo();
			objT_.familia = "";
			//
			if (artigo_ != null)
			{
				// With an article present, pv1 becomes the price and pucliq becomes custovenda.
				objT_.desig1 = artigo_.desig1;
				objT_.desig2 = artigo_.desig2;
				objT_.preco = artigo_.pv1;
				// The article's class codes replace the first half. With cldesconto "03" and the
				// reset desccl "0012", desccl becomes "0312". ivacl and comcl are built the same
				// way from cliva and clcomissao.
				objT_.desccl = artigo_.cldesconto + objT_.desccl.substring(2, 2).whenEmpty("00");
				objT_.ivacl = artigo_.cliva + objT_.ivacl.substring(2, 2).whenEmpty("00");
				objT_.irstx = artigo_.irstx;
				objT_.comcl = artigo_.clcomissao + objT_.comcl.substring(2, 2).whenEmpty("00");
				objT_.unimed = artigo_.unimed;
				objT_.ftconv = artigo_.ftconv;
				objT_.custovenda = artigo_.pucliq;
				// arttipo is resolved from the article's tipo_id at the line's date, the same way
				// Get resolves the stored type.
				objT_.arttipo = ArtigoTipoService.New<ArtigoTipo>(connectionString_, objT_.data, artigo_.tipo_id);
				objT_.familia = artigo_.familia;

				// The VAT rate is looked up from the ivacl just built. Its first half (article
				// class) and second half (customer class) are passed separately, with the kind
				// "IVA" and the line's date.
				ClasseImposto _classeImposto_ = ClasseImpostoService.Get<ClasseImposto>(connectionString_, objT_.data, objT_.ivacl.left(2), objT_.ivacl.substring(2, 2), "IVA");
				if (_classeImposto_ == null)
				{
					// A missing tax class throws after the other article fields have already been
					// copied, so the object keeps those new values and ivatx keeps the 0 set
					// during the reset.
					throw new Exception("Não foi possivel obter taxas de IVA.");
				}
				objT_.ivatx = _classeImposto_.taxa;
			}
		}


		/// <summary>
		/// Sets the seller half of comcl and the commission rate from the seller's record and the
		/// matching commission class. vendedor_ is only a fallback for a line that has no seller
		/// yet, so a seller already on the line wins.
		/// </summary>
		public static void FillWithVendedor(this DocLinha objT_, string connectionString_, string vendedor_ = null)
		{
			// The seller half is cleared first, so comcl "0407" becomes "0400" and an empty comcl
			// becomes "0000". comtx and comval start from 0, so the line carries no commission
			// rate unless a class is found below.
			objT_.comcl = objT_.comcl.left(2).whenEmpty("00") + "00";
			objT_.comtx = 0M;
			objT_.comval = 0M;
			// The argument is used only when the line's vendedor is null or empty. A
			// whitespace-only vendedor counts as set, and it is trimmed for the query.
			if (string.IsNullOrEmpty(objT_.vendedor)) { objT_.vendedor = vendedor_; }
			// With no seller from either the line or the argument, the method ends here, with the
			// seller half at "00" and no commission.
			if (string.IsNullOrEmpty(objT_.vendedor)) { return; }

			// The seller lookup uses its own connection from the connection string, outside any
			// SqlConnectionTransaction.
			using (SqlConnection _connection_ = new SqlConnection(connectionString_))
			{
				_connection_.Open();
				using (SqlCommand _command_ = new SqlCommand())
				{
					_command_.Connection = _connection_;
					_command_.CommandText = "SELECT [vendedor],[clcom] FROM [vendedores] WHERE [vendedor]=@pvendedor";
					// The code is trimmed before matching. When a row is found, the stored seller
					// code replaces the line's value.
					_command_.Parameters.AddWithValue("@pvendedor", objT_.vendedor.Trim());
					using (SqlDataReader _reader_ = _command_.ExecuteReader())
					{
						if (_reader_ != null && _reader_.HasRows)
						{
							// Only the first returned row is used.
							_reader_.Read();
							objT_.vendedor = _reader_["vendedor"].toString();
							// The seller's clcom fills the second half, with "00" given to
							// toString as the fallback. For example, comcl "0400" and clcom "02"
							// give "0402". With no seller row, comcl stays "0400".
							objT_.comcl = objT_.comcl.left(2) + _reader_["clcom"].toString("00");
						}
					}
				}
			}

			// The commission class is looked up with the full four-character comcl at the line's
			// date. When it is found, its own comcl code and rate are copied; otherwise comtx
			// stays 0.
			ClasseComissao _classeComissao_ = ClasseComissaoService.Get<ClasseComissao>(connectionString_, objT_.data, objT_.comcl);
			if (_classeComissao_ != null)
			{
				objT_.comcl = _classeComissao_.comcl;
				objT_.comtx = _classeComissao_.taxa;
			}
		}


		/// <summary>
		/// Sets the customer's discount and VAT classes and rates on the line, mirroring
		/// FillWithVendedor. cliente_ is only a fallback, the second halves of desccl and ivacl
		/// come from the customer, and the first halves (article classes) are kept.
		/// </summary>
		public static void FillWithCliente(this DocLinha objT_, string connectionString_, string cliente_ = null)
		{
			// Everything is reset before the lookup: desccl and ivacl keep their first two
			// characters with "00" appended, and the three discount rates return to 0, so nothing
			// from a previous customer remains.
			objT_.desccl = objT_.desccl.left(2).whenEmpty("00") + "00";
			objT_.desc1tx = 0M;
			objT_.desc2tx = 0M;
			objT_.desc3tx = 0M;
			objT_.ivacl = objT_.ivacl.left(2).whenEmpty("00") + "00";
			// The argument is used only when the line's cliente is null or empty. A code that is
			// already set is kept and trimmed for the query.
			if (string.IsNullOrEmpty(objT_.cliente)) { objT_.cliente = cliente_; }
			// An empty customer returns here. No VAT lookup runs on this path, so ivatx keeps
			// whatever value it had.
			if (string.IsNullOrEmpty(objT_.cliente)) { return; }

			using (SqlConnection _connection_ = new SqlConnection(connectionString_))
			{
				_connection_.Open();
				using (SqlCommand _command_ = new SqlCommand())
				{
					_command_.Connection = _connection_;
					// The customer lookup runs on a separate connection opened from the connection
					// string.
					_command_.CommandText = "SELECT [cliente],[cldes],[desc1],[desc2],[desc3],[cliva],[irs] FROM [clientes] WHERE [cliente]=@pcliente";
					_command_.Parameters.AddWithValue("@pcliente", objT_.cliente.Trim());
					using (SqlDataReader _reader_ = _command_.ExecuteReader())
					{
						if (_reader_ != null && _reader_.HasRows)
						{
							_reader_.Read();
							objT_.cliente = _reader_["cliente"].toString();
							// cldes becomes the discount-class half and cliva the VAT-class half,
							// each "00" when missing. desc1 to desc3 are the customer's own
							// discount rates, converted with toDecimal.
							objT_.desccl = objT_.desccl.left(2) + _reader_["cldes"].toString("00");
							objT_.desc1tx = _reader_["desc1"].toDecimal();
							objT_.desc2tx = _reader_["desc2"].toDecimal();
							objT_.desc3tx = _reader_["desc3"].toDecimal();
							objT_.ivacl = objT_.ivacl.left(2) + _reader_["cliva"].toString("00");
						}
					}
				}
			}

			// The discount class is found from the two halves of desccl at the line's date. When
			// it is found, its classedesconto code replaces desccl.
			ClasseDesconto _classeDesconto_ = ClasseDescontoService.Get<ClasseDesconto>(connectionString_, objT_.data, objT_.desccl.left(2), objT_.desccl.substring(2, 2));
			if (_classeDesconto_ != null)
			{
				objT_.desccl = _classeDesconto_.classedesconto;
				// Class rates are added to the customer's own rates rather than replacing them:
				// customer desc1 of 5 and class tx1 of 2 give desc1tx 7. Without a matching class,
				// the customer's rates stand alone.
				objT_.desc1tx += _classeDesconto_.tx1;
				objT_.desc2tx += _classeDesconto_.tx2;
				objT_.desc3tx += _classeDesconto_.tx3;
			}

			// Once a customer code is set, this VAT lookup always runs, even when no customer row
			// was found. In that case ivacl ends in "00".
			ClasseImposto _classeImposto_ = ClasseImpostoService.Get<ClasseImposto>(connectionString_, objT_.data, objT_.ivacl.left(2), objT_.ivacl.substring(2, 2), "IVA");
			if (_classeImposto_ == null)
			{
				// A missing VAT class throws after the discount fields have already been updated
				// on the object.
				throw new Exception("Não foi possivel obter taxas de IVA.");
			}
			objT_.ivatx = _classeImposto_.taxa;
		}


		/// <summary>
		/// Loads the files linked to this line into ficheiros. They are wrapped in an
		/// ObservableCollectionWithRemoving, whose DeletedItems list SaveFicheiros and
		/// DeleteFicheiros read.
		/// </summary>
		public static void FillFicheiros(this DocLinha objT_, SqlConnectionTransaction connection_, string default_url_)
		{
			// The filter selects file ids whose [ficheirosrel] row has tabela 'doclin' and
			// tabela_id equal to this line's id, ordered by id, with the id put into the text by
			// toString. default_url_ is passed through to FicheiroService.GetList unchanged.
			objT_.ficheiros = new ObservableCollectionWithRemoving<Ficheiro>(FicheiroService.GetList(connection_, default_url_, "WHERE [id] IN (SELECT [ficheiro_id] FROM [ficheirosrel] WHERE [tabela]='doclin' AND [tabela_id]=" + objT_.id.toString() + ")", "ORDER BY [id]"));
		}


		/// <summary>
		/// Stores the state of the ficheiros collection: removed items are unlinked and deleted,
		/// and the remaining items are saved and linked. Insert and Update call it last, once id
		/// holds the line's row id.
		/// </summary>
		public static void SaveFicheiros(this DocLinha objT_, SqlConnectionTransaction connection_)
		{
			// A null collection means files were never loaded for this line, so nothing changes.
			if (objT_.ficheiros == null) { return; }
			//
			foreach (Ficheiro item in objT_.ficheiros.DeletedItems)
			{
				// The relation is looked up through the connection string, and ?. skips the delete
				// when no relation is returned. The file itself is then deleted on the
				// transaction, after its relation, which refers to it by ficheiro_id.
				FicheiroRelacaoService.Get<FicheiroRelacao>(connection_.ConnectionString, item.id, "doclin", objT_.id)?.Delete(connection_);
				FicheiroService.Delete(item, connection_);
			}
			//
			foreach (Ficheiro item in objT_.ficheiros)
			{
				// Each remaining file is saved before the link check, so the relation uses the
				// item.id the file has after saving.
				FicheiroService.Save(item, connection_);
				// A relation is created only when none exists for this file, table and line id, so
				// saving again does not add a second [ficheirosrel] row for the same pair.
				if (!FicheiroRelacaoService.Exists(connection_, item.id, "doclin", objT_.id))
				{
					new FicheiroRelacao(item.id, "doclin", objT_.id).Save(connection_, true, true);
				}
			}
		}


		/// <summary>
		/// Removes every file this line knows about: first those already taken out of the
		/// collection, then those still in it. Each one loses its relation first and then the file
		/// itself. Delete calls this before removing the [doclin] row.
		/// </summary>
		public static void DeleteFicheiros(this DocLinha objT_, SqlConnectionTransaction connection_)
		{
			if (objT_.ficheiros == null) { return; }
			//
			foreach (Ficheiro item in objT_.ficheiros.DeletedItems)
			{
				// Same removal as in SaveFicheiros, for items already taken out of the collection.
				FicheiroRelacaoService.Get<FicheiroRelacao>(connection_.ConnectionString, item.id, "doclin", objT_.id)?.Delete(connection_);
				FicheiroService.Delete(item, connection_);
			}
			//
			foreach (Ficheiro item in objT_.ficheiros)
			{
				// Items still in the collection are removed in the same way, since the whole line
				// is going away.
				FicheiroRelacaoService.Get<FicheiroRelacao>(connection_.ConnectionString, item.id, "doclin", objT_.id)?.Delete(connection_);
				FicheiroService.Delete(item, connection_);
			}
		}


		/// <summary>
		/// Returns every [doclin] row that matches an optional clause, as DocLinha objects marked
		/// IsNew false. With no matching rows the result is an empty list, never null. Unlike Get,
		/// it is not generic and always creates base DocLinha objects.
		/// </summary>
		public static List<DocLinha> GetList(string connectionString_, string where_ = null, string order_ = null)
		{
			List<DocLinha> _list_ = new List<DocLinha>();
			//
			using (SqlConnection _connection_ = new SqlConnection(connectionString_))
			{
				_connection_.Open();
				using (SqlCommand _command_ = new SqlCommand())
				{
					_command_.Connection = _connection_;
					// The column list is in a different order from Get's. That does no harm,
					// because each value is found by name.
					_command_.CommandText = "SELECT [id], [data], [doc_id], [obra_id], [tarefa_id], [posto_id], [mesa_id], [mesaconta], [linha], [linhatipo], [artigo], [desig1], [desig2], [quant], [preco], [iliquido], [desccl], [desccltx], [descclval], [desc1tx], [desc1val], [desc2tx], [desc2val], [desc3tx], [desc3val], [descvalor], [descfval], [liquido], [ivasituacao], [ivacl], [ivatx], [ivaval], [irstx], [vendedor], [comcl], [comtx], [comval], [unimed], [ftconv], [var1val], [var2val], [var3val], [varcalc], [ofertarazao], [custovenda], [pedidodt], [pedidoqt], [entregadt], [entregaqt], [devolvidadt], [devolvidaqt], [faturadadt], [faturadaqt], [arme], [arms], [seccao_id], [docrefdt], [docref_id], [docreflin], [docref], [docrefob], [arttipo], [familia], [edicao], [validade], [fornecedor], [cliente], [cliobserv], [utilizador], [moeda], [arredval], [irsval], [ivaimotivo], [docrefsit], [docrefsitdt], [docrefsitmot], [docrefsituser] FROM [doclin]";
					// where_ and order_ are appended verbatim after a space, so each must carry
					// its own keyword, for example "WHERE [doc_id] = 5" and "ORDER BY [linha]".
					if (!string.IsNullOrEmpty(where_)) { _command_.CommandText += " " + where_; }
					if (!string.IsNullOrEmpty(order_)) { _command_.CommandText += " " + order_; }
					//
					using (SqlDataReader _reader_ = _command_.ExecuteReader())
					{
						while (_reader_.Read())
						{
							// Each row yields a new object. seccao and arttipo each cost one more
							// lookup per row, through SeccaoService.New and ArtigoTipoService.New.
							DocLinha _item_ = new DocLinha();
							_item_.IsNew = false;
							_item_.id = (_reader_.IsDBNull(_reader_.GetOrdinal("id"))) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("id"));
							_item_.data = (_reader_.IsDBNull(_reader_.GetOrdinal("data"))) ? DateTime.MinValue : _reader_.GetDateTime(_reader_.GetOrdinal("data"));
							_item_.doc_id = (_reader_.IsDBNull(_reader_.GetOrdinal("doc_id"))) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("doc_id"));
							// seccao does not depend on the date, but data is assigned just above,
							// before the date-dependent arttipo is resolved further down.
							_item_.seccao = SeccaoService.New<Seccao>(connectionString_, _reader_["seccao_id"].toInt());
							_item_.tarefa_id = (_reader_.IsDBNull(_reader_.GetOrdinal("tarefa_id"))) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("tarefa_id"));
							_item_.obra_id = (_reader_.IsDBNull(_reader_.GetOrdinal("obra_id"))) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("obra_id"));
							_item_.posto_id = (_reader_.IsDBNull(_reader_.GetOrdinal("posto_id"))) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("posto_id"));
							_item_.mesa_id = (_reader_.IsDBNull(_reader_.GetOrdinal("mesa_id"))) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("mesa_id"));
							_item_.mesaconta = (_reader_.IsDBNull(_reader_.GetOrdinal("mesaconta"))) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("mesaconta"));
							_item_.linha = (_reader_.IsDBNull(_reader_.GetOrdinal("linha"))) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("linha"));
							_item_.linhatipo = (_reader_.IsDBNull(_reader_.GetOrdinal("linhatipo"))) ? 0 : (DocumentoLinhaTipo)_reader_.GetInt16(_reader_.GetOrdinal("linhatipo"));
							_item_.artigo = (_reader_.IsDBNull(_reader_.GetOrdinal("artigo"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("artigo"));
							_item_.desig1 = (_reader_.IsDBNull(_reader_.GetOrdinal("desig1"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("desig1"));
							_item_.desig2 = (_reader_.IsDBNull(_reader_.GetOrdinal("desig2"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("desig2"));
							_item_.quant = (_reader_.IsDBNull(_reader_.GetOrdinal("quant"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("quant"));
							_item_.preco = (_reader_.IsDBNull(_reader_.GetOrdinal("preco"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("preco"));
							_item_.iliquido = (_reader_.IsDBNull(_reader_.GetOrdinal("iliquido"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("iliquido"));
							_item_.desccl = (_reader_.IsDBNull(_reader_.GetOrdinal("desccl"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("desccl"));
							_item_.desccltx = (_reader_.IsDBNull(_reader_.GetOrdinal("desccltx"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("desccltx"));
							_item_.descclval = (_reader_.IsDBNull(_reader_.GetOrdinal("descclval"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("descclval"));
							_item_.desc1tx = (_reader_.IsDBNull(_reader_.GetOrdinal("desc1tx"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("desc1tx"));
							_item_.desc1val = (_reader_.IsDBNull(_reader_.GetOrdinal("desc1val"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("desc1val"));
							_item_.desc2tx = (_reader_.IsDBNull(_reader_.GetOrdinal("desc2tx"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("desc2tx"));
							_item_.desc2val = (_reader_.IsDBNull(_reader_.GetOrdinal("desc2val"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("desc2val"));
							_item_.desc3tx = (_reader_.IsDBNull(_reader_.GetOrdinal("desc3tx"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("desc3tx"));
							_item_.desc3val = (_reader_.IsDBNull(_reader_.GetOrdinal("desc3val"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("desc3val"));
							_item_.descvalor = (_reader_.IsDBNull(_reader_.GetOrdinal("descvalor"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("descvalor"));
							_item_.descfval = (_reader_.IsDBNull(_reader_.GetOrdinal("descfval"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("descfval"));
							_item_.liquido = (_reader_.IsDBNull(_reader_.GetOrdinal("liquido"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("liquido"));
							_item_.ivasituacao = (_reader_.IsDBNull(_reader_.GetOrdinal("ivasituacao"))) ? 0 : (IvaSituacao)_reader_.GetInt16(_reader_.GetOrdinal("ivasituacao"));
							_item_.ivacl = (_reader_.IsDBNull(_reader_.GetOrdinal("ivacl"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("ivacl"));
							_item_.ivatx = (_reader_.IsDBNull(_reader_.GetOrdinal("ivatx"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("ivatx"));
							_item_.ivaval = (_reader_.IsDBNull(_reader_.GetOrdinal("ivaval"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("ivaval"));
							_item_.irstx = (_reader_.IsDBNull(_reader_.GetOrdinal("irstx"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("irstx"));
							_item_.vendedor = (_reader_.IsDBNull(_reader_.GetOrdinal("vendedor"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("vendedor"));
							_item_.comcl = (_reader_.IsDBNull(_reader_.GetOrdinal("comcl"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("comcl"));
							_item_.comtx = (_reader_.IsDBNull(_reader_.GetOrdinal("comtx"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("comtx"));
							_item_.comval = (_reader_.IsDBNull(_reader_.GetOrdinal("comval"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("comval"));
							_item_.unimed = (_reader_.IsDBNull(_reader_.GetOrdinal("unimed"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("unimed"));
							_item_.ftconv = (_reader_.IsDBNull(_reader_.GetOrdinal("ftconv"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("ftconv"));
							_item_.var1val = (_reader_.IsDBNull(_reader_.GetOrdinal("var1val"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("var1val"));
							_item_.var2val = (_reader_.IsDBNull(_reader_.GetOrdinal("var2val"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("var2val"));
							_item_.var3val = (_reader_.IsDBNull(_reader_.GetOrdinal("var3val"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("var3val"));
							_item_.varcalc = (_reader_.IsDBNull(_reader_.GetOrdinal("varcalc"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("varcalc"));
							_item_.ofertarazao = (_reader_.IsDBNull(_reader_.GetOrdinal("ofertarazao"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("ofertarazao"));
							_item_.custovenda = (_reader_.IsDBNull(_reader_.GetOrdinal("custovenda"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("custovenda"));
							_item_.pedidodt = (_reader_.IsDBNull(_reader_.GetOrdinal("pedidodt"))) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("pedidodt"));
							_item_.pedidoqt = (_reader_.IsDBNull(_reader_.GetOrdinal("pedidoqt"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("pedidoqt"));
							_item_.entregadt = (_reader_.IsDBNull(_reader_.GetOrdinal("entregadt"))) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("entregadt"));
							_item_.entregaqt = (_reader_.IsDBNull(_reader_.GetOrdinal("entregaqt"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("entregaqt"));
							_item_.devolvidadt = (_reader_.IsDBNull(_reader_.GetOrdinal("devolvidadt"))) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("devolvidadt"));
							_item_.devolvidaqt = (_reader_.IsDBNull(_reader_.GetOrdinal("devolvidaqt"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("devolvidaqt"));
							_item_.faturadadt = (_reader_.IsDBNull(_reader_.GetOrdinal("faturadadt"))) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("faturadadt"));
							_item_.faturadaqt = (_reader_.IsDBNull(_reader_.GetOrdinal("faturadaqt"))) ? 0 : _reader_.GetDecimal(_reader_.GetOrdinal("faturadaqt"));
							_item_.arme = (_reader_.IsDBNull(_reader_.GetOrdinal("arme"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("arme"));
							_item_.arms = (_reader_.IsDBNull(_reader_.GetOrdinal("arms"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("arms"));
							_item_.docrefdt = (_reader_.IsDBNull(_reader_.GetOrdinal("docrefdt"))) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("docrefdt"));
							_item_.docref_id = (_reader_.IsDBNull(_reader_.GetOrdinal("docref_id"))) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("docref_id"));
							_item_.docreflin = (_reader_.IsDBNull(_reader_.GetOrdinal("docreflin"))) ? 0 : _reader_.GetInt32(_reader_.GetOrdinal("docreflin"));
							_item_.docref = (_reader_.IsDBNull(_reader_.GetOrdinal("docref"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("docref"));
							_item_.docrefob = (_reader_.IsDBNull(_reader_.GetOrdinal("docrefob"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("docrefob"));
							// As in Get, the type is resolved at the line's own date, which must
							// already be assigned on _item_.
							_item_.arttipo = ArtigoTipoService.New<ArtigoTipo>(connectionString_, _item_.data.toDateTime(), _reader_["arttipo"].toInt());
							_item_.familia = (_reader_.IsDBNull(_reader_.GetOrdinal("familia"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("familia"));
							_item_.edicao = (_reader_.IsDBNull(_reader_.GetOrdinal("edicao"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("edicao"));
							_item_.validade = (_reader_.IsDBNull(_reader_.GetOrdinal("validade"))) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("validade"));
							_item_.fornecedor = (_reader_.IsDBNull(_reader_.GetOrdinal("fornecedor"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("fornecedor"));
							_item_.cliente = (_reader_.IsDBNull(_reader_.GetOrdinal("cliente"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("cliente"));
							_item_.cliobserv = (_reader_.IsDBNull(_reader_.GetOrdinal("cliobserv"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("cliobserv"));
							_item_.utilizador = (_reader_.IsDBNull(_reader_.GetOrdinal("utilizador"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("utilizador"));
							_item_.moeda = (_reader_.IsDBNull(_reader_.GetOrdinal("moeda"))) ? "" : _reader_.GetString(_reader_.GetOrdinal("moeda"));
							// arredval, irsval and the docref situation text fields are read
							// through the indexer with the toDecimal and toString helpers, not
							// with IsDBNull checks, just as Get reads ivaimotivo.
							_item_.arredval = _reader_["arredval"].toDecimal();
							_item_.irsval = _reader_["irsval"].toDecimal();
							_item_.ivaimotivo = _reader_["ivaimotivo"].toString();
							_item_.docrefsit = _reader_["docrefsit"].toString();
							_item_.docrefsitdt = _reader_.IsDBNull(_reader_.GetOrdinal("docrefsitdt")) ? (DateTime?)null : _reader_.GetDateTime(_reader_.GetOrdinal("docrefsitdt"));
							_item_.docrefsitmot = _reader_["docrefsitmot"].toString();
							_item_.docrefsituser = _reader_["docrefsituser"].toString();
							
							// The item is added only after all its fields are set. The reader and
							// connection are disposed when the using blocks end, even if a row
							// throws partway.
							_list_.Add( _item_);
						}
					}
				}
			}
			//
			return _list_;
		}
	}
}
