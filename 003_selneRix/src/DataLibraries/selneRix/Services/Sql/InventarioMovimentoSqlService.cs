/*
 * Reads and writes inventory movement rows in a SQL Server table whose name the caller passes on
 * every call, and escapes that name with SafeTableName before placing it inside square brackets.
 * The id lookup and GetList each open a fresh SqlConnection from the connection string, while
 * Exists, Insert, Update and Delete run on the connection and transaction held by
 * SqlConnectionTransaction after calling its Open. Save asks Exists whether the id is already
 * stored and then chooses Insert or Update. The text-line Get parses one import line and fills in
 * article details through ArtigoSmallService, creating the article when asked to.
 * UploadFromPDTTextFile reads the first line of a text file to learn its format, inserts each
 * later line as a movement, and counts and logs the lines that fail.
 */
using System;

using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;

using symeNex.Enumerators;
using symeNex.Helpers;
using symeNex.Models;

namespace selneRix.Services.Sql
{
    public static class InventarioMovimentoSqlService
    {

        /// <summary>
        /// Loads one movement by id from the named table, or returns null when the connection is
        /// null, the table name is empty, the id is zero or negative, or no row matches.
        /// </summary>
        public static T Get<T>(SqlConnectionTransaction connection_, string tabelainventario_, int id_) where T : InventarioMovimento, new()
        {
            if (connection_ == null || string.IsNullOrEmpty(tabelainventario_) || id_ <= 0)
            {
                return null;
            }

            T _table_ = null;

            // Opens its own connection from the connection string instead of using the shared
            // connection and transaction that the write methods use.
            using (var _con_ = new SqlConnection(connection_.ConnectionString))
            {
                _con_.Open();

                using (var _cmd_ = new SqlCommand { Connection = _con_ })
                {
                    _cmd_.CommandText = "SELECT " +
                                      "[id], " +
                                      "[data], " +
                                      "[barras], " +
                                      "[artigo], " +
                                      "[edicao], " +
                                      "[armazem], " +
                                      "[quant], " +
                                      "[puc], " +
                                      "[artigodesignacao], " +
                                      "[unimed], " +
                                      "[productcategory], " +
                                      "[origfictxt], " +
                                      "[util]," +
                                      "[observ] " +
                                      "FROM [" + SafeTableName(tabelainventario_) + "] WHERE [id] = @pid";

                    _cmd_.Parameters.AddWithValue("@pid", id_);

                    using (var dr = _cmd_.ExecuteReader())
                    {
                        // The object is created only when the reader has rows, so a missing id
                        // leaves _table_ null and the method returns null.
                        if (dr != null && dr.HasRows)
                        {
                            _table_ = new T();

                            // SET TABLE FIELDS
                            while (dr.Read())
                            {
                                // Each column is read by name, and a database NULL becomes 0,
                                // 0.0m, an empty string or a null date, so callers never see
                                // DBNull.
                                _table_.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                _table_.data = dr.IsDBNull(dr.GetOrdinal("data")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("data"));
                                // The table has no code-type column, so every loaded row is marked
                                // as coded by article code.
                                _table_.codigotipo = ProdutoCodigoTipo.codigo;
                                _table_.barras = dr.IsDBNull(dr.GetOrdinal("barras")) ? "" : dr.GetString(dr.GetOrdinal("barras"));
                                _table_.artigo = dr.IsDBNull(dr.GetOrdinal("artigo")) ? "" : dr.GetString(dr.GetOrdinal("artigo"));
                                _table_.edicao = dr.IsDBNull(dr.GetOrdinal("edicao")) ? "" : dr.GetString(dr.GetOrdinal("edicao"));
                                _table_.armazem = dr.IsDBNull(dr.GetOrdinal("armazem")) ? "" : dr.GetString(dr.GetOrdinal("armazem"));
                                _table_.quant = dr.IsDBNull(dr.GetOrdinal("quant")) ? 0.0m : dr.GetDecimal(dr.GetOrdinal("quant"));
                                _table_.puc = dr.IsDBNull(dr.GetOrdinal("puc")) ? 0.0m : dr.GetDecimal(dr.GetOrdinal("puc"));
                                _table_.artigodesignacao = dr.IsDBNull(dr.GetOrdinal("artigodesignacao")) ? "" : dr.GetString(dr.GetOrdinal("artigodesignacao"));
                                _table_.unidademedida = dr.IsDBNull(dr.GetOrdinal("unimed")) ? "" : dr.GetString(dr.GetOrdinal("unimed"));
                                _table_.productcategory = dr.IsDBNull(dr.GetOrdinal("productcategory")) ? "" : dr.GetString(dr.GetOrdinal("productcategory"));
                                _table_.origfictxt = dr.IsDBNull(dr.GetOrdinal("origfictxt")) ? "" : dr.GetString(dr.GetOrdinal("origfictxt"));
                                _table_.util = dr.IsDBNull(dr.GetOrdinal("util")) ? "" : dr.GetString(dr.GetOrdinal("util"));
                                _table_.observ = dr.IsDBNull(dr.GetOrdinal("observ")) ? "" : dr.GetString(dr.GetOrdinal("observ"));
                                // Marks the row as already stored, so later code can tell it apart
                                // from a movement built from scratch.
                                _table_.IsNew = false;
                            }
                        }
                    }
                }
            }

            return _table_;
        }

        /// <summary>
        /// Builds a movement from one import line and looks up its article, returning null for a
        /// null connection, a blank line, a blank lookup code, or an article that is not found and
        /// not created.
        /// </summary>
        public static InventarioMovimento Get<T>(SqlConnectionTransaction connection_, DateTime datatrabalho_, string stringline_, FicheiroTextoTipo tipoficheiro_, bool criaartigos_ = false) 
            where T : InventarioMovimento, new()
        {
            if (connection_ == null || string.IsNullOrWhiteSpace(stringline_)) 
                return null;

            // The parsed code type decides the lookup below: DESIG lines skip the lookup and are
            // returned as parsed.
            var _mov_ = InventarioMovimentoService.FromString(stringline_, tipoficheiro_);

            if(_mov_.codigotipo != ProdutoCodigoTipo.DESIG)
            {
                string codigo = null;

                // Supplier-coded lines look up the article by the artigo value alone, through the
                // overload without a code type.
                if(_mov_.codigotipo == ProdutoCodigoTipo.Fornecedor)
                {
                    codigo = _mov_.artigo;
                    if (string.IsNullOrWhiteSpace(codigo)) 
                        return null;

                    ArtigoSmall _art_ = ArtigoSmallService.Get<ArtigoSmall>(connection_, datatrabalho_, codigo);

                    if (_art_ == null)
                    {
                        // Inside this branch the code type is always Fornecedor, so only
                        // criaartigos_ decides whether a missing article is built from the same
                        // line and saved.
                        if(criaartigos_ && _mov_.codigotipo == ProdutoCodigoTipo.Fornecedor)
                        {
                            _art_ = new ArtigoSmall(stringline_, tipoficheiro_);
                            _art_.observ = "Artigo gerado automáticamente pelo modulo de Importação de Dados Inventário.";
                            ArtigoSmallService.Save(_art_, connection_, datatrabalho_);
                        }
                        else
                        {
                            // When the article is missing and is not created, the result is null,
                            // and the block below is skipped because _art_ is also null.
                            _mov_ = null;
                        }
                    }
                    if (_art_ != null)
                    {
                        // Article code, description, unit and category come from the stored
                        // article, trimmed, and replace whatever the line carried.
                        _mov_.artigo = _art_.artigo.Trim();
                        _mov_.artigodesignacao = _art_.desig1.Trim();
                        // A price from the line is kept only when it is positive; for example, a
                        // line with puc 0 takes the article's puc, while a line with 3.20 keeps
                        // 3.20.
                        if(_mov_.puc <= 0)
                        {
                            _mov_.puc = _art_.puc;
                        }
                        _mov_.unidademedida = _art_.unimed.Trim();
                        _mov_.productcategory = _art_.productcategory.Trim();
                    }
                }
                else
                {
                    // For article-code lines the lookup key is artigo; for any other code type it
                    // is barras.
                    codigo = _mov_.codigotipo == ProdutoCodigoTipo.codigo ? _mov_.artigo : _mov_.barras;
                    if (string.IsNullOrWhiteSpace(codigo)) 
                        return null;

                    // The code type goes through toEnum with codigo as the second argument, so the
                    // article service searches by the same kind of code that was used to pick the
                    // key.
                    ArtigoSmall _art_ = ArtigoSmallService.Get<ArtigoSmall>(connection_, datatrabalho_, _mov_.codigotipo.toEnum(ProdutoCodigoTipo.codigo), codigo);

                    if (_art_ == null)
                    {
                        // Only article-code lines can create a missing article here; a line of any
                        // other code type whose article is not found gives null.
                        if (criaartigos_ && _mov_.codigotipo == ProdutoCodigoTipo.codigo)
                        {
                            _art_ = new ArtigoSmall(stringline_, tipoficheiro_);
                            _art_.observ = "Artigo gerado automáticamente pelo modulo de Importação de Dados Inventário.";
                            ArtigoSmallService.Save(_art_, connection_, datatrabalho_);
                        }
                        else
                        {
                            _mov_ = null;
                        }
                    }
                    if (_art_ != null)
                    {
                        _mov_.artigo = _art_.artigo.Trim();
                        _mov_.artigodesignacao = _art_.desig1.Trim();
                        if (_mov_.puc <= 0)
                        {
                            _mov_.puc = _art_.puc;
                        }
                        _mov_.unidademedida = _art_.unimed.Trim();
                        _mov_.productcategory = _art_.productcategory.Trim();
                    }

                }

            }
            return _mov_;
        }

        /// <summary>
        /// Counts rows with the given id on the shared connection and transaction and returns true
        /// when the count is above zero; unlike the other methods, it does not check for null
        /// arguments itself.
        /// </summary>
        public static bool Exists(SqlConnectionTransaction connection_, string tabelainventario_, int id_)
        {
            connection_.Open();
            using (var _cmd_ = new SqlCommand { Connection = connection_.Connection, Transaction = connection_.Transaction })
            {
                _cmd_.CommandText = "SELECT COUNT(*) FROM [" + SafeTableName(tabelainventario_) + "] WHERE [id] = @pid";
                _cmd_.Parameters.AddWithValue("@pid", id_);

                // The scalar result is converted with toInt before the comparison, so the answer
                // depends on whether any row with this id exists.
                return _cmd_.ExecuteScalar().toInt() > 0;
            }
        }

        #region SAVE UPDATE INSERT
        /// <summary>
        /// Inserts or updates depending on whether the id already exists in the table, and throws
        /// before touching the database when the connection or the table name is missing.
        /// </summary>
        public static void Save<T>(this T objT_, SqlConnectionTransaction connection_, string tabelainventario_) where T : InventarioMovimento
        {
            if (connection_ == null || string.IsNullOrEmpty(tabelainventario_))
            {
                throw new Exception("Não foi indicado um inventario válido.");
            }

            // IsNew is recomputed from the database on every save, so its earlier value on the
            // object is ignored.
            objT_.IsNew = !Exists(connection_, tabelainventario_, objT_.id);

            if (objT_.IsNew)
            {
                Insert(objT_, connection_, tabelainventario_);
            }
            else
            {
                Update(objT_, connection_, tabelainventario_);
            }
        }

        /// <summary>
        /// Adds the movement as a new row on the shared connection and transaction, then writes the
        /// identity value that the database generated back into the object's id.
        /// </summary>
        public static void Insert<T>(this T objT_, SqlConnectionTransaction connection_, string tabelainventario_) where T : InventarioMovimento
        {
            if (connection_ == null || string.IsNullOrEmpty(tabelainventario_))
            {
                throw new Exception("Não foi indicado um inventario válido.");
            }

            connection_.Open();

            using (var _cmd_ = new SqlCommand())
            {
                _cmd_.Connection = connection_.Connection;
                _cmd_.Transaction = connection_.Transaction;

                // The column list leaves out id, so the database assigns it, and the trailing
                // SELECT @@IDENTITY returns that new value as the command's scalar.
                _cmd_.CommandText = "INSERT INTO [" + SafeTableName(tabelainventario_) + "] " +
                                    "([data], [barras], [artigo], [edicao], [armazem], [quant], [puc], [artigodesignacao], [unimed], [productcategory], [origfictxt], [util], [observ]) " +
                                    "VALUES (@pdata, @pbarras, @partigo, @pedicao, @parmazem, @pquant, @ppuc, @partigodesignacao, @punimed, @pproductcategory, @porigfictxt, @putil, @pobserv) " +
                                    "SELECT @@IDENTITY";

                // Every value goes through toDBValue, or toDBDateTime for the date, before it is
                // bound, so the SQL text holds only parameter names.
                _cmd_.Parameters.AddWithValue("@pid", objT_.id.toDBValue());
                _cmd_.Parameters.AddWithValue("@pdata", objT_.data.toDBDateTime());
                _cmd_.Parameters.AddWithValue("@pbarras", objT_.barras.toDBValue());
                _cmd_.Parameters.AddWithValue("@partigo", objT_.artigo.toDBValue());
                _cmd_.Parameters.AddWithValue("@pedicao", objT_.edicao.toDBValue());
                _cmd_.Parameters.AddWithValue("@parmazem", objT_.armazem.toDBValue());
                _cmd_.Parameters.AddWithValue("@pquant", objT_.quant.toDBValue());
                _cmd_.Parameters.AddWithValue("@ppuc", objT_.puc.toDBValue());
                _cmd_.Parameters.AddWithValue("@partigodesignacao", objT_.artigodesignacao.toDBValue());
                _cmd_.Parameters.AddWithValue("@punimed", objT_.unidademedida.toDBValue());
                _cmd_.Parameters.AddWithValue("@pproductcategory", objT_.productcategory.toDBValue());
                _cmd_.Parameters.AddWithValue("@porigfictxt", objT_.origfictxt.toDBValue());
                _cmd_.Parameters.AddWithValue("@putil", objT_.util.toDBValue());
                _cmd_.Parameters.AddWithValue("@pobserv", objT_.observ.toDBValue());

                // The returned identity becomes the object's id; for example, if the table's last
                // id was 41, the object now has id 42, and a later Save finds it through Exists
                // and updates it.
                objT_.id = _cmd_.ExecuteScalar().toInt();
                objT_.HasChanges = false;
            }
        }

        /// <summary>
        /// Overwrites all thirteen data columns of the row whose id matches the object's id, using
        /// the shared connection and transaction; if no row matches, no row changes.
        /// </summary>
        public static void Update<T>(this T objT_, SqlConnectionTransaction connection_, string tabelainventario_) where T : InventarioMovimento
        {
            if (connection_ == null || string.IsNullOrEmpty(tabelainventario_))
            {
                throw new Exception("Não foi indicado um inventario válido.");
            }

            connection_.Open();

            using (var _cmd_ = new SqlCommand())
            {
                _cmd_.Connection = connection_.Connection;
                _cmd_.Transaction = connection_.Transaction;

                // The same columns as Insert are written here, in a different order, and matched
                // to their values by parameter name.
                _cmd_.CommandText = "UPDATE [" + SafeTableName(tabelainventario_) + "] SET " +
                                     "[data] = @pdata, " +
                                     "[barras] = @pbarras, " +
                                     "[artigo] = @partigo, " +
                                     "[edicao] = @pedicao, " +
                                     "[armazem] = @parmazem, " +
                                     "[quant] = @pquant, " +
                                     "[artigodesignacao] = @partigodesignacao, " +
                                     "[origfictxt] = @porigfictxt, " +
                                     "[util] = @putil, " +
                                     "[observ] = @pobserv, " +
                                     "[puc] = @ppuc, " +
                                     "[unimed] = @punimed, " +
                                     "[productcategory] = @pproductcategory " +
                                     "WHERE [id] = @pid";

                _cmd_.Parameters.AddWithValue("@pid", objT_.id.toDBValue());
                _cmd_.Parameters.AddWithValue("@pdata", objT_.data.toDBDateTime());
                _cmd_.Parameters.AddWithValue("@pbarras", objT_.barras.toDBValue());
                _cmd_.Parameters.AddWithValue("@partigo", objT_.artigo.toDBValue());
                _cmd_.Parameters.AddWithValue("@pedicao", objT_.edicao.toDBValue());
                _cmd_.Parameters.AddWithValue("@parmazem", objT_.armazem.toDBValue());
                _cmd_.Parameters.AddWithValue("@pquant", objT_.quant.toDBValue());
                _cmd_.Parameters.AddWithValue("@ppuc", objT_.puc.toDBValue());
                _cmd_.Parameters.AddWithValue("@partigodesignacao", objT_.artigodesignacao.toDBValue());
                _cmd_.Parameters.AddWithValue("@punimed", objT_.unidademedida.toDBValue());
                _cmd_.Parameters.AddWithValue("@pproductcategory", objT_.productcategory.toDBValue());
                _cmd_.Parameters.AddWithValue("@porigfictxt", objT_.origfictxt.toDBValue());
                _cmd_.Parameters.AddWithValue("@putil", objT_.util.toDBValue());
                _cmd_.Parameters.AddWithValue("@pobserv", objT_.observ.toDBValue());

                _cmd_.ExecuteNonQuery();
                // Changes are marked as saved after the command runs, whether or not a row was
                // actually matched.
                objT_.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes the row with the object's id from the named table on the shared connection and
        /// transaction, and the object itself stays in memory.
        /// </summary>
        public static void Delete<T>(this T objT_, SqlConnectionTransaction connection_, string tabelainventario_) where T : InventarioMovimento
        {
            if (connection_ == null || string.IsNullOrEmpty(tabelainventario_))
            {
                throw new Exception("Não foi indicado um inventario válido.");
            }

            connection_.Open();

            using (var _cmd_ = new SqlCommand())
            {
                _cmd_.Connection = connection_.Connection;
                _cmd_.Transaction = connection_.Transaction;

                _cmd_.CommandText = "DELETE FROM [" + SafeTableName(tabelainventario_) + "] WHERE [id] = @pid";

                // The id is bound as it is, without the toDBValue conversion used by Insert and
                // Update.
                _cmd_.Parameters.AddWithValue("@pid", objT_.id);

                _cmd_.ExecuteNonQuery();
                objT_.HasChanges = false;
            }
        }

        #endregion

        #region FUNÇÕES AUXILIARES

        /// <summary>
        /// Imports a text file line by line into the named table and returns how many lines failed;
        /// the object it is called on is not read.
        /// </summary>
        public static int UploadFromPDTTextFile<T>(this T objT_, SqlConnectionTransaction connection_, string tabelainventario_, string fileToUpload_)
        {
            using (var sr = File.OpenText(fileToUpload_))
            {
            if (sr == null)
                return -1;

            int errornr = 0;

            using (var _con_ = new SqlConnection(connection_.ConnectionString))
            {
                _con_.Open();
                // A separate connection and transaction are opened here, while each insert below
                // goes through Insert on the caller's connection_.
                using (var _trans_ = _con_.BeginTransaction())
                {
                    using (var _cmd_ = new SqlCommand())
                    {
                        _cmd_.Connection = _con_;
                        _cmd_.Transaction = _trans_;

                        int count = 0;
                        string stringline = "";

                        var fileToUploadType = FicheiroTextoTipo.Indefinido;


                        while (!sr.EndOfStream)
                        {

                            try
                            {
                                // The counter goes up for every line read, empty lines included,
                                // so it matches the file's line number quoted in the log.
                                count++;
                                stringline = sr.ReadLine();

                                if (string.IsNullOrEmpty(stringline))
                                    continue;

                                // Only the very first line of the file decides the file format and
                                // is not imported; if that line is empty, the format stays
                                // Indefinido for the rest of the file.
                                if (count <= 1)
                                {
                                    fileToUploadType = FicheiroTextoHelper.GetFicheiroTipo(stringline);
                                    continue;
                                }

                                InventarioMovimento inventario = InventarioMovimentoService.FromString(stringline, fileToUploadType);

                                // Records the file path on each movement so imported rows can be
                                // traced back to their source file.
                                inventario.origfictxt = fileToUpload_;

                                // Each line is inserted as it is parsed, with no article lookup,
                                // unlike the text-line Get above.
                                Insert(inventario, connection_, tabelainventario_);
                            }
                            catch (Exception ex)
                            {
                                errornr++;
                                // The failing line is padded to 100 characters so the error notes
                                // that follow it line up in the log file written for this import.
                                FileHelper.WriteLogFile(fileToUpload_, stringline.PadRight(100) + string.Format(" #ERRO linha {0} ({1}).", count.toString(), ex.Message));
                            }
                        }
                    }
                }
            }

            return errornr;
            }
        }

        /// <summary>
        /// Reads movements from the named table with an optional extra clause and order, returning
        /// null rather than an empty list when nothing matches, and throwing when the table name is
        /// blank.
        /// </summary>
        public static List<InventarioMovimento> GetList(SqlConnectionTransaction _connection, string _tablename, string _where = null, string _order = null)
        {
            if(string.IsNullOrWhiteSpace(_tablename))
            {
                throw new Exception("Nome de tabela de inventário nula ou inválida.");
            }

            List<InventarioMovimento> _out_ = null;

            using (var _con_ = new SqlConnection(_connection.ConnectionString))
            {
                _con_.Open();
                using (var _cmd_ = new SqlCommand { Connection = _con_ })
                {
                    // Only eight columns are read, so id, price, description, unit, category and
                    // notes keep their default values on every object in the list.
                    _cmd_.CommandText = "SELECT [data], [barras], [artigo], [edicao], [armazem], [quant], [util], [origfictxt] FROM [" + SafeTableName(_tablename) + "]";

                    if(!string.IsNullOrEmpty(_where))
                    {
                        // The clause is added exactly as given after a single space, so it must
                        // include its own keyword; for example, a _where of "WHERE [armazem] =
                        // 'A1'" gives "... FROM [tabela] WHERE [armazem] = 'A1'".
                        _cmd_.CommandText += " " + _where;
                    }
                    if (!string.IsNullOrEmpty(_order))
                    {
                        // The order text is added the same way and must start with ORDER BY; it
                        // comes after any _where text.
                        _cmd_.CommandText += " " + _order;
                    }

                    using (var dr = _cmd_.ExecuteReader())
                    {
                        if (dr.HasRows)
                        {
                            _out_ = new List<InventarioMovimento>();

                            // SET TABLE FIELDS
                            while (dr.Read())
                            {
                                var _move_ = new InventarioMovimento()
                                {
                                    IsNew = false,
                                    data = dr.IsDBNull(dr.GetOrdinal("data")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("data")),
                                    barras = dr.IsDBNull(dr.GetOrdinal("barras")) ? "" : dr.GetString(dr.GetOrdinal("barras")),
                                    artigo = dr.IsDBNull(dr.GetOrdinal("artigo")) ? "" : dr.GetString(dr.GetOrdinal("artigo")),
                                    edicao = dr.IsDBNull(dr.GetOrdinal("edicao")) ? "" : dr.GetString(dr.GetOrdinal("edicao")),
                                    armazem = dr.IsDBNull(dr.GetOrdinal("armazem")) ? "" : dr.GetString(dr.GetOrdinal("armazem")),
                                    quant = dr.IsDBNull(dr.GetOrdinal("quant")) ? 0.0m : dr.GetDecimal(dr.GetOrdinal("quant")),
                                    util = dr.IsDBNull(dr.GetOrdinal("util")) ? "" : dr.GetString(dr.GetOrdinal("util")),
                                    origfictxt = dr.IsDBNull(dr.GetOrdinal("origfictxt")) ? "" : dr.GetString(dr.GetOrdinal("origfictxt"))
                                };

                                _out_.Add(_move_);

                            }
                        }
                    }
                }
            }

            return _out_;
        }

        /// <summary>
        /// Doubles every closing bracket so the name cannot end the bracketed identifier early; for
        /// example, "inv]x" becomes "inv]]x", which SQL Server reads back as the single name inv]x,
        /// and null stays null.
        /// </summary>
        private static string SafeTableName(string tablename_)
        {
            return tablename_ == null ? null : tablename_.Replace("]", "]]");
        }
        #endregion
    }
}
