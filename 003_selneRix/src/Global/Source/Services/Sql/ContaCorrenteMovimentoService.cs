/*
 * Reads and writes the rows of a table named by a prefix that GlobalHelper.ano computes from a
 * date, followed by "ccmov", and maps them to and from ContaCorrenteMovimento objects. The readers
 * open and close their own SqlConnection from a connection string. Save, Insert, Update, Delete,
 * Printed, Atualiza and Liquida instead run their commands on a caller-supplied
 * SqlConnectionTransaction, so several writes can share one transaction. Because the table name
 * comes from a date, the object's data field decides which table Save, Update, Delete and Printed
 * touch. The debit/credit letter columns are held in memory as signs, where "C" becomes 1 and
 * anything else becomes -1. Loaded objects end with IsNew false, IsEditMode true and HasChanges
 * false.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data.SqlClient;
using selneRix.Models;
using symeNex.Helpers;
using symeNex.Models;
using System.Data;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// Holds no fields of its own. Every method takes its connection string or connection wrapper
    /// as an argument, so the only state calls share is the database.
    /// </summary>
    public static class ContaCorrenteMovimentoService
    {
        /// <summary>
        /// Returns the stored record when Get finds one, and otherwise a newly constructed T. A
        /// blank connection string, a movimento of zero or less, and a movimento with no row
        /// therefore all give a fresh object rather than null. The fresh object keeps whatever
        /// values T's constructor gives it, and its movimento is not set to movimento_.
        /// </summary>
        public static T New<T>(string connectionString_, DateTime datatrabalho_, int movimento_) where T : ContaCorrenteMovimento, new()
        {
            // Get may return null for three different reasons, and this method does not tell them
            // apart.
            T objT = Get<T>(connectionString_, datatrabalho_, movimento_);
            // Reached for a blank connection string, a non-positive movimento, or a key that
            // matched no row.
            if (objT == null)
            {
                // Allowed by the new() constraint on T. The flags IsNew, IsEditMode and HasChanges
                // are left as the constructor sets them, not as Get would set them.
                objT = new T();
            }
            return objT;
        }

        /// <summary>
        /// Loads one row by movimento from the table chosen by datatrabalho_. The object is created
        /// only once the reader reports rows, so an unmatched movimento gives null. If several rows
        /// matched, each Read overwrites the same object and the last row read wins.
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, int movimento_) where T : ContaCorrenteMovimento, new()
        {
            // Both guards run before any connection is made, so these inputs cost no round trip
            // and give null.
            if ((string.IsNullOrWhiteSpace(connectionString_)) || (movimento_ <= 0)) return null;
            T objT = null;
            // The using block closes the connection when the method leaves, including when
            // GetOrdinal or a typed getter throws partway through a row.
            using (SqlConnection sqlConnection = new SqlConnection(connectionString_))
            {
                sqlConnection.Open();
                using (SqlCommand sqlCommand = new SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;
                    // The table name is spliced in as text because SQL parameters cannot stand for
                    // identifiers; only the key value is parameterised. Every name read below
                    // through GetOrdinal or the indexer must be in this column list. A missing
                    // name makes GetOrdinal throw IndexOutOfRangeException.
                    sqlCommand.CommandText = "SELECT [movimento], [data], [origem], [movtipo], [movdesig], [docdata], [vencdt], [docid], [doccod], [docserie], [docnum], [docabrev], [docdesig], [emitido], [radical], [entidade], [vendedor], [tipo], [caixa], [cxsessao_id], [cxdbcr], [cxmov_id], [turnoid], [autoliquida], [autofatura], [integ], [dbcr], [docvalor], [descval], [liqval], [ivaval], [liqirsval], [irsval], [irsvalliqd], [valor], [desconto], [valorliqd], [docrefdt], [docrefid], [docref], [situacao], [sitdt], [sitmot], [situser], [observ], [consol] FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "ccmov] WHERE [movimento] = @pmovimento";
                    // AddWithValue infers an int parameter from the .NET type of movimento_.
                    sqlCommand.Parameters.AddWithValue("@pmovimento", movimento_);
                    using (SqlDataReader dataReaderResult = sqlCommand.ExecuteReader())
                    {
                        // Checking HasRows before creating objT is what leaves objT null on no
                        // match. New relies on that null to fall back to a fresh object.
                        if (dataReaderResult != null && dataReaderResult.HasRows)
                        {
                            objT = new T();
                            while (dataReaderResult.Read())
                            {
                                // Integer key and id columns fall back to 0 on NULL, so a loaded 0
                                // cannot be told apart from a stored NULL.
                                objT.movimento = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("movimento")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("movimento"));
                                // A NULL data is replaced by the current clock time. That value
                                // then also picks the table that Save, Update, Delete and Printed
                                // use for this object.
                                objT.data = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("data")) ? DateTime.Now : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("data"));
                                // Text columns here go through GlobalHelper.toString on the raw
                                // indexer value. The list readers further down instead test
                                // IsDBNull and substitute "".
                                objT.origem = GlobalHelper.toString(dataReaderResult["origem"]);
                                objT.movtipo = GlobalHelper.toString(dataReaderResult["movtipo"]);
                                objT.movdesig = GlobalHelper.toString(dataReaderResult["movdesig"]);
                                // The document and due dates stay nullable, so a NULL is kept as
                                // null rather than turned into a default date.
                                objT.docdata = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docdata")) ? (DateTime?)null : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("docdata"));
                                objT.vencdt = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("vencdt")) ? (DateTime?)null : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("vencdt"));
                                objT.docid = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docid")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("docid"));
                                objT.doccod = GlobalHelper.toString(dataReaderResult["doccod"]);
                                objT.docserie = GlobalHelper.toString(dataReaderResult["docserie"]);
                                objT.docnum = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docnum")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("docnum"));
                                objT.docabrev = GlobalHelper.toString(dataReaderResult["docabrev"]);
                                objT.docdesig = GlobalHelper.toString(dataReaderResult["docdesig"]);
                                // The typed getters do no conversion. GetInt16 for emitido and
                                // GetByte for tipo and autofatura throw InvalidCastException if
                                // the column types in the database differ.
                                objT.emitido = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("emitido")) ? (Int16)0 : dataReaderResult.GetInt16(dataReaderResult.GetOrdinal("emitido"));
                                objT.radical = GlobalHelper.toString(dataReaderResult["radical"]);
                                objT.entidade = GlobalHelper.toString(dataReaderResult["entidade"]);
                                objT.vendedor = GlobalHelper.toString(dataReaderResult["vendedor"]);
                                objT.tipo = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("tipo")) ? (byte)0 : dataReaderResult.GetByte(dataReaderResult.GetOrdinal("tipo"));
                                objT.caixa = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("caixa")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("caixa"));
                                objT.cxsessao_id = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("cxsessao_id")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("cxsessao_id"));
                                // cxdbcr becomes a sign: exactly "C" gives 1, and any other result
                                // from GlobalHelper.toString gives -1. Insert and Update write 1
                                // back as "C" and everything else as "D". So a row holding any
                                // letter other than "C" reads as -1 and is stored as "D" after the
                                // next save.
                                objT.cxsinal = GlobalHelper.toString(dataReaderResult["cxdbcr"]) == "C" ? (Int16)1 : (Int16)(-1);
                                objT.cxmov_id = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("cxmov_id")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("cxmov_id"));
                                objT.turnoid = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("turnoid")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("turnoid"));
                                objT.autoliquida = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("autoliquida")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("autoliquida"));
                                objT.autofatura = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("autofatura")) ? (byte)0 : dataReaderResult.GetByte(dataReaderResult.GetOrdinal("autofatura"));
                                // integ is false both when the column is NULL and when it holds
                                // false.
                                objT.integ = !dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("integ")) && dataReaderResult.GetBoolean(dataReaderResult.GetOrdinal("integ"));
                                // dbcr maps to sinal by the same rule as cxdbcr. GetSaldo applies
                                // the matching sign in SQL with its CASE on the same column.
                                objT.sinal = GlobalHelper.toString(dataReaderResult["dbcr"]) == "C" ? (Int16)1 : (Int16)(-1);
                                // Each money column reads as 0.0M when NULL, so in-memory sums
                                // never see a null amount.
                                objT.docvalor = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docvalor")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("docvalor"));
                                objT.descval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("descval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("descval"));
                                objT.liqval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("liqval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("liqval"));
                                objT.ivaval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("ivaval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("ivaval"));
                                objT.liqirsval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("liqirsval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("liqirsval"));
                                objT.irsval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("irsval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("irsval"));
                                objT.irsvalliqd = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("irsvalliqd")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("irsvalliqd"));
                                // valor, valorliqd, irsval and desconto are the four amounts
                                // GetSaldo combines in SQL. Here a NULL in any of them becomes 0.
                                objT.valor = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("valor")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("valor"));
                                objT.desconto = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("desconto")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("desconto"));
                                objT.valorliqd = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("valorliqd")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("valorliqd"));
                                // The referenced-document date is nullable like docdata and
                                // vencdt.
                                objT.docrefdt = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docrefdt")) ? (DateTime?)null : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("docrefdt"));
                                objT.docrefid = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docrefid")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("docrefid"));
                                objT.docref = GlobalHelper.toString(dataReaderResult["docref"]);
                                objT.situacao = GlobalHelper.toString(dataReaderResult["situacao"]);
                                // A NULL sitdt becomes DateTime.MinValue rather than null, so in
                                // memory MinValue is what marks a missing status date.
                                objT.sitdt = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("sitdt")) ? DateTime.MinValue : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("sitdt"));
                                objT.sitmot = GlobalHelper.toString(dataReaderResult["sitmot"]);
                                objT.situser = GlobalHelper.toString(dataReaderResult["situser"]);
                                objT.observ = GlobalHelper.toString(dataReaderResult["observ"]);
                                objT.consol = GlobalHelper.toString(dataReaderResult["consol"]);
                                // These flags are assigned after every field, so the object ends
                                // marked as loaded and unchanged whatever the assignments above
                                // did to them.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                            }
                        }
                    }
                }
            }
            // Null whenever the guards rejected the input or no row was found.
            return objT;
        }

        /// <summary>
        /// Counts rows with the given movimento in the table chosen by dataTrabalho_ and returns
        /// true for one or more. It opens a connection and queries for any input, including a
        /// movimento of 0.
        /// </summary>
        public static bool Exists(string connectionString_, DateTime dataTrabalho_, int movimento_)
        {
            using (SqlConnection sqlConnection = new SqlConnection(connectionString_))
            {
                sqlConnection.Open();
                using (SqlCommand sqlCommand = new SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;
                    // Uses the same table-name rule as Get, so Exists and Get agree on where a
                    // record lives for a given date.
                    sqlCommand.CommandText = "SELECT COUNT(*) FROM [" + GlobalHelper.ano(dataTrabalho_, 2) + "ccmov] WHERE [movimento] = @pmovimento";
                    sqlCommand.Parameters.AddWithValue("@pmovimento", movimento_);
                    // COUNT(*) without GROUP BY always yields exactly one row, so ExecuteScalar
                    // returns a count here, which GlobalHelper.toInt converts.
                    return GlobalHelper.toInt(sqlCommand.ExecuteScalar()) > 0;
                }
            }
        }

        /// <summary>
        /// Chooses between Insert and Update by counting rows with objT.movimento in the table
        /// chosen by objT.data, then overwrites IsNew with that answer instead of trusting the
        /// incoming flag. For example, a new object with movimento 0 normally finds no row and is
        /// inserted. A loaded object with movimento 57 finds its row and is updated. Changing
        /// objT.data so that it picks another table makes the check look there.
        /// </summary>
        public static void Save(this ContaCorrenteMovimento objT, SqlConnectionTransaction connection_)
        {
            // An invalid object throws a plain Exception before the connection is touched. Insert
            // and Update repeat the check because they can also be called directly.
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // The command is bound to both the wrapper's connection and its transaction. The
            // existence check therefore sees rows already written earlier in the same transaction.
            connection_.Open();
            using (SqlCommand sqlCommand = new SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;
                // Uses objT.data to name the table, the same way Insert and Update do, so the
                // check and the write that follows look at one table.
                sqlCommand.CommandText = "SELECT COUNT(*) FROM [" + GlobalHelper.ano(objT.data, 2) + "ccmov] WHERE [movimento] = @pmovimento";
                sqlCommand.Parameters.AddWithValue("@pmovimento", objT.movimento);
                // Any count of one or more sends the object to Update, and a count of zero sends
                // it to Insert.
                objT.IsNew = GlobalHelper.toInt(sqlCommand.ExecuteScalar()) <= 0;
            }
            // Insert replaces objT.movimento with the key the database assigns. Update keeps
            // movimento and uses it only to find the row.
            if (objT.IsNew)
                Insert(objT, connection_);
            else
                Update(objT, connection_);
        }

        /// <summary>
        /// Adds a row with every column except movimento, which the database assigns, then reads
        /// the new key back into objT.movimento. The row goes into the table chosen by objT.data.
        /// </summary>
        public static void Insert(this ContaCorrenteMovimento objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // Runs inside the caller's transaction, so the inserted row is committed or rolled
            // back together with the other work there.
            connection_.Open();
            using (SqlCommand sqlCommand = new SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;
                // SELECT @@IDENTITY is appended in the same batch, so ExecuteScalar returns the
                // identity value produced by the insert. For example, if the database numbers the
                // row 1234, objT.movimento becomes 1234. The VALUES placeholders must follow the
                // column list one for one. The AddWithValue calls below bind by name, so their own
                // order does not matter.
                sqlCommand.CommandText = "INSERT INTO [" + GlobalHelper.ano(objT.data, 2) + "ccmov] ([data], [origem], [movtipo], [movdesig], [docdata], [vencdt], [docid], [doccod], [docserie], [docnum], [docabrev], [docdesig], [emitido], [radical], [entidade], [vendedor], [tipo], [caixa], [cxsessao_id], [cxdbcr], [cxmov_id], [turnoid], [autoliquida], [autofatura], [integ], [dbcr], [docvalor], [descval], [liqval], [ivaval], [liqirsval], [irsval], [irsvalliqd], [valor], [desconto], [valorliqd], [docrefdt], [docrefid], [docref], [situacao], [sitdt], [sitmot], [situser], [observ], [consol]) VALUES (@pdata, @porigem, @pmovtipo, @pmovdesig, @pdocdata, @pvencdt, @pdocid, @pdoccod, @pdocserie, @pdocnum, @pdocabrev, @pdocdesig, @pemitido, @pradical, @pentidade, @pvendedor, @ptipo, @pcaixa, @pcxsessao_id, @pcxdbcr, @pcxmov_id, @pturnoid, @pautoliquida, @pautofatura, @pinteg, @pdbcr, @pdocvalor, @pdescval, @pliqval, @pivaval, @pliqirsval, @pirsval, @pirsvalliqd, @pvalor, @pdesconto, @pvalorliqd, @pdocrefdt, @pdocrefid, @pdocref, @psituacao, @psitdt, @psitmot, @psituser, @pobserv, @pconsol) SELECT @@IDENTITY";
                // Dates go through GlobalHelper.toDBDateTime and other values through
                // GlobalHelper.toDBValue before binding. AddWithValue then infers each SQL type
                // from the converted value's .NET type.
                sqlCommand.Parameters.AddWithValue("@pdata", GlobalHelper.toDBDateTime(objT.data));
                sqlCommand.Parameters.AddWithValue("@porigem", GlobalHelper.toDBValue(objT.origem));
                sqlCommand.Parameters.AddWithValue("@pmovtipo", GlobalHelper.toDBValue(objT.movtipo));
                sqlCommand.Parameters.AddWithValue("@pmovdesig", GlobalHelper.toDBValue(objT.movdesig));
                // docdata, vencdt and docrefdt are nullable in memory and pass through the same
                // date conversion as data.
                sqlCommand.Parameters.AddWithValue("@pdocdata", GlobalHelper.toDBDateTime(objT.docdata));
                sqlCommand.Parameters.AddWithValue("@pvencdt", GlobalHelper.toDBDateTime(objT.vencdt));
                sqlCommand.Parameters.AddWithValue("@pdocid", GlobalHelper.toDBValue(objT.docid));
                sqlCommand.Parameters.AddWithValue("@pdoccod", GlobalHelper.toDBValue(objT.doccod));
                sqlCommand.Parameters.AddWithValue("@pdocserie", GlobalHelper.toDBValue(objT.docserie));
                sqlCommand.Parameters.AddWithValue("@pdocnum", GlobalHelper.toDBValue(objT.docnum));
                sqlCommand.Parameters.AddWithValue("@pdocabrev", GlobalHelper.toDBValue(objT.docabrev));
                sqlCommand.Parameters.AddWithValue("@pdocdesig", GlobalHelper.toDBValue(objT.docdesig));
                sqlCommand.Parameters.AddWithValue("@pemitido", GlobalHelper.toDBValue(objT.emitido));
                sqlCommand.Parameters.AddWithValue("@pradical", GlobalHelper.toDBValue(objT.radical));
                sqlCommand.Parameters.AddWithValue("@pentidade", GlobalHelper.toDBValue(objT.entidade));
                sqlCommand.Parameters.AddWithValue("@pvendedor", GlobalHelper.toDBValue(objT.vendedor));
                sqlCommand.Parameters.AddWithValue("@ptipo", GlobalHelper.toDBValue(objT.tipo));
                sqlCommand.Parameters.AddWithValue("@pcaixa", GlobalHelper.toDBValue(objT.caixa));
                sqlCommand.Parameters.AddWithValue("@pcxsessao_id", GlobalHelper.toDBValue(objT.cxsessao_id));
                // cxsinal is written as "C" only when it equals 1; -1, 0 or any other value is
                // written as "D". This is the reverse of the readers' test for "C".
                sqlCommand.Parameters.AddWithValue("@pcxdbcr", objT.cxsinal == 1 ? "C" : "D");
                sqlCommand.Parameters.AddWithValue("@pcxmov_id", GlobalHelper.toDBValue(objT.cxmov_id));
                sqlCommand.Parameters.AddWithValue("@pturnoid", GlobalHelper.toDBValue(objT.turnoid));
                sqlCommand.Parameters.AddWithValue("@pautoliquida", GlobalHelper.toDBValue(objT.autoliquida));
                sqlCommand.Parameters.AddWithValue("@pautofatura", GlobalHelper.toDBValue(objT.autofatura));
                sqlCommand.Parameters.AddWithValue("@pinteg", GlobalHelper.toDBValue(objT.integ));
                // Same rule for the movement's own side: sinal 1 becomes "C", anything else "D".
                sqlCommand.Parameters.AddWithValue("@pdbcr", objT.sinal == 1 ? "C" : "D");
                sqlCommand.Parameters.AddWithValue("@pdocvalor", GlobalHelper.toDBValue(objT.docvalor));
                sqlCommand.Parameters.AddWithValue("@pdescval", GlobalHelper.toDBValue(objT.descval));
                sqlCommand.Parameters.AddWithValue("@pliqval", GlobalHelper.toDBValue(objT.liqval));
                sqlCommand.Parameters.AddWithValue("@pivaval", GlobalHelper.toDBValue(objT.ivaval));
                sqlCommand.Parameters.AddWithValue("@pliqirsval", GlobalHelper.toDBValue(objT.liqirsval));
                sqlCommand.Parameters.AddWithValue("@pirsval", GlobalHelper.toDBValue(objT.irsval));
                sqlCommand.Parameters.AddWithValue("@pirsvalliqd", GlobalHelper.toDBValue(objT.irsvalliqd));
                sqlCommand.Parameters.AddWithValue("@pvalor", GlobalHelper.toDBValue(objT.valor));
                sqlCommand.Parameters.AddWithValue("@pdesconto", GlobalHelper.toDBValue(objT.desconto));
                sqlCommand.Parameters.AddWithValue("@pvalorliqd", GlobalHelper.toDBValue(objT.valorliqd));
                sqlCommand.Parameters.AddWithValue("@pdocrefdt", GlobalHelper.toDBDateTime(objT.docrefdt));
                sqlCommand.Parameters.AddWithValue("@pdocrefid", GlobalHelper.toDBValue(objT.docrefid));
                sqlCommand.Parameters.AddWithValue("@pdocref", GlobalHelper.toDBValue(objT.docref));
                sqlCommand.Parameters.AddWithValue("@psituacao", GlobalHelper.toDBValue(objT.situacao));
                // sitdt holds DateTime.MinValue when it was loaded from a NULL, and it passes
                // through toDBDateTime like the other dates.
                sqlCommand.Parameters.AddWithValue("@psitdt", GlobalHelper.toDBDateTime(objT.sitdt));
                sqlCommand.Parameters.AddWithValue("@psitmot", GlobalHelper.toDBValue(objT.sitmot));
                sqlCommand.Parameters.AddWithValue("@psituser", GlobalHelper.toDBValue(objT.situser));
                sqlCommand.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ));
                sqlCommand.Parameters.AddWithValue("@pconsol", GlobalHelper.toDBValue(objT.consol));
                // ExecuteScalar picks up the value of the trailing SELECT, and GlobalHelper.toInt
                // turns it into the int key.
                objT.movimento = GlobalHelper.toInt(sqlCommand.ExecuteScalar());
                // After a successful insert the object counts as an existing, unchanged record, so
                // a later Save finds its row and updates it. If ExecuteScalar throws, none of
                // these flags change.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Overwrites every data column of the row whose movimento equals objT.movimento in the
        /// table chosen by objT.data. The key itself appears only in the WHERE clause and is never
        /// changed. The affected-row count is not checked, so a key with no row raises no error and
        /// changes nothing.
        /// </summary>
        public static void Update(this ContaCorrenteMovimento objT, SqlConnectionTransaction connection_)
        {
            // Same validation as Save and Insert, so a direct call cannot skip it.
            if (objT.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");

            // The statement joins the caller's transaction, like the existence check in Save that
            // usually precedes it.
            connection_.Open();
            using (SqlCommand sqlCommand = new SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;
                // The SET list must name the same columns as Insert's column list and the readers'
                // SELECT lists. Adding a column therefore means changing Get, the three list
                // readers, Insert and Update together.
                sqlCommand.CommandText = "UPDATE [" + GlobalHelper.ano(objT.data, 2) + "ccmov] SET [data] = @pdata, [origem] = @porigem, [movtipo] = @pmovtipo, [movdesig] = @pmovdesig, [docdata] = @pdocdata, [vencdt] = @pvencdt, [docid] = @pdocid, [doccod] = @pdoccod, [docserie] = @pdocserie, [docnum] = @pdocnum, [docabrev] = @pdocabrev, [docdesig] = @pdocdesig, [emitido] = @pemitido, [radical] = @pradical, [entidade] = @pentidade, [vendedor] = @pvendedor, [tipo] = @ptipo, [caixa] = @pcaixa, [cxsessao_id] = @pcxsessao_id, [cxdbcr] = @pcxdbcr, [cxmov_id] = @pcxmov_id, [turnoid] = @pturnoid, [autoliquida] = @pautoliquida, [autofatura] = @pautofatura, [integ] = @pinteg, [dbcr] = @pdbcr, [docvalor] = @pdocvalor, [descval] = @pdescval, [liqval] = @pliqval, [ivaval] = @pivaval, [liqirsval] = @pliqirsval, [irsval] = @pirsval, [irsvalliqd] = @pirsvalliqd, [valor] = @pvalor, [desconto] = @pdesconto, [valorliqd] = @pvalorliqd, [docrefdt] = @pdocrefdt, [docrefid] = @pdocrefid, [docref] = @pdocref, [situacao] = @psituacao, [sitdt] = @psitdt, [sitmot] = @psitmot, [situser] = @psituser, [observ] = @pobserv, [consol] = @pconsol WHERE [movimento] = @pmovimento";
                // The key parameter is what ties this UPDATE to one row. All other parameters only
                // supply new values.
                sqlCommand.Parameters.AddWithValue("@pmovimento", GlobalHelper.toDBValue(objT.movimento));
                sqlCommand.Parameters.AddWithValue("@pdata", GlobalHelper.toDBDateTime(objT.data));
                sqlCommand.Parameters.AddWithValue("@porigem", GlobalHelper.toDBValue(objT.origem));
                sqlCommand.Parameters.AddWithValue("@pmovtipo", GlobalHelper.toDBValue(objT.movtipo));
                sqlCommand.Parameters.AddWithValue("@pmovdesig", GlobalHelper.toDBValue(objT.movdesig));
                sqlCommand.Parameters.AddWithValue("@pdocdata", GlobalHelper.toDBDateTime(objT.docdata));
                sqlCommand.Parameters.AddWithValue("@pvencdt", GlobalHelper.toDBDateTime(objT.vencdt));
                sqlCommand.Parameters.AddWithValue("@pdocid", GlobalHelper.toDBValue(objT.docid));
                sqlCommand.Parameters.AddWithValue("@pdoccod", GlobalHelper.toDBValue(objT.doccod));
                sqlCommand.Parameters.AddWithValue("@pdocserie", GlobalHelper.toDBValue(objT.docserie));
                sqlCommand.Parameters.AddWithValue("@pdocnum", GlobalHelper.toDBValue(objT.docnum));
                sqlCommand.Parameters.AddWithValue("@pdocabrev", GlobalHelper.toDBValue(objT.docabrev));
                sqlCommand.Parameters.AddWithValue("@pdocdesig", GlobalHelper.toDBValue(objT.docdesig));
                sqlCommand.Parameters.AddWithValue("@pemitido", GlobalHelper.toDBValue(objT.emitido));
                sqlCommand.Parameters.AddWithValue("@pradical", GlobalHelper.toDBValue(objT.radical));
                sqlCommand.Parameters.AddWithValue("@pentidade", GlobalHelper.toDBValue(objT.entidade));
                sqlCommand.Parameters.AddWithValue("@pvendedor", GlobalHelper.toDBValue(objT.vendedor));
                sqlCommand.Parameters.AddWithValue("@ptipo", GlobalHelper.toDBValue(objT.tipo));
                sqlCommand.Parameters.AddWithValue("@pcaixa", GlobalHelper.toDBValue(objT.caixa));
                sqlCommand.Parameters.AddWithValue("@pcxsessao_id", GlobalHelper.toDBValue(objT.cxsessao_id));
                // Keep this mapping identical to Insert's and to the readers' "C" test, or a round
                // trip would move a movement to the other side.
                sqlCommand.Parameters.AddWithValue("@pcxdbcr", objT.cxsinal == 1 ? "C" : "D");
                sqlCommand.Parameters.AddWithValue("@pcxmov_id", GlobalHelper.toDBValue(objT.cxmov_id));
                sqlCommand.Parameters.AddWithValue("@pturnoid", GlobalHelper.toDBValue(objT.turnoid));
                sqlCommand.Parameters.AddWithValue("@pautoliquida", GlobalHelper.toDBValue(objT.autoliquida));
                sqlCommand.Parameters.AddWithValue("@pautofatura", GlobalHelper.toDBValue(objT.autofatura));
                sqlCommand.Parameters.AddWithValue("@pinteg", GlobalHelper.toDBValue(objT.integ));
                // Same letter rule for dbcr, which GetSaldo reads to pick the sign of each row.
                sqlCommand.Parameters.AddWithValue("@pdbcr", objT.sinal == 1 ? "C" : "D");
                sqlCommand.Parameters.AddWithValue("@pdocvalor", GlobalHelper.toDBValue(objT.docvalor));
                sqlCommand.Parameters.AddWithValue("@pdescval", GlobalHelper.toDBValue(objT.descval));
                sqlCommand.Parameters.AddWithValue("@pliqval", GlobalHelper.toDBValue(objT.liqval));
                sqlCommand.Parameters.AddWithValue("@pivaval", GlobalHelper.toDBValue(objT.ivaval));
                sqlCommand.Parameters.AddWithValue("@pliqirsval", GlobalHelper.toDBValue(objT.liqirsval));
                sqlCommand.Parameters.AddWithValue("@pirsval", GlobalHelper.toDBValue(objT.irsval));
                sqlCommand.Parameters.AddWithValue("@pirsvalliqd", GlobalHelper.toDBValue(objT.irsvalliqd));
                sqlCommand.Parameters.AddWithValue("@pvalor", GlobalHelper.toDBValue(objT.valor));
                sqlCommand.Parameters.AddWithValue("@pdesconto", GlobalHelper.toDBValue(objT.desconto));
                sqlCommand.Parameters.AddWithValue("@pvalorliqd", GlobalHelper.toDBValue(objT.valorliqd));
                sqlCommand.Parameters.AddWithValue("@pdocrefdt", GlobalHelper.toDBDateTime(objT.docrefdt));
                sqlCommand.Parameters.AddWithValue("@pdocrefid", GlobalHelper.toDBValue(objT.docrefid));
                sqlCommand.Parameters.AddWithValue("@pdocref", GlobalHelper.toDBValue(objT.docref));
                sqlCommand.Parameters.AddWithValue("@psituacao", GlobalHelper.toDBValue(objT.situacao));
                sqlCommand.Parameters.AddWithValue("@psitdt", GlobalHelper.toDBDateTime(objT.sitdt));
                sqlCommand.Parameters.AddWithValue("@psitmot", GlobalHelper.toDBValue(objT.sitmot));
                sqlCommand.Parameters.AddWithValue("@psituser", GlobalHelper.toDBValue(objT.situser));
                sqlCommand.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT.observ));
                sqlCommand.Parameters.AddWithValue("@pconsol", GlobalHelper.toDBValue(objT.consol));
                // ExecuteNonQuery's return value, the number of rows changed, is discarded.
                sqlCommand.ExecuteNonQuery();
                // IsNew is not assigned here. When Update is reached through Save, IsNew has
                // already been set to false there.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Removes the row with objT.movimento from the table chosen by objT.data and leaves the
        /// object's field values as they were. If objT.data now names a different table from the
        /// one holding the row, nothing is deleted and no error is raised.
        /// </summary>
        public static void Delete(this ContaCorrenteMovimento objT, SqlConnectionTransaction connection_)
        {
            // There is no HasErrors check, so an object with invalid fields can still be deleted
            // as long as data and movimento pick the right row.
            connection_.Open();
            using (SqlCommand sqlCommand = new SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;
                // Deletes by key only, with no other condition, in the caller's transaction.
                sqlCommand.CommandText = "DELETE FROM [" + GlobalHelper.ano(objT.data, 2) + "ccmov] WHERE [movimento] = @pmovimento";
                sqlCommand.Parameters.AddWithValue("@pmovimento", objT.movimento);
                sqlCommand.ExecuteNonQuery();
                // IsEditMode becomes false to mark the object as no longer backed by a row. IsNew
                // is left as it was, so a later Save re-checks existence, finds nothing and
                // inserts it again under a new movimento.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Runs the stored procedure izSP_CCMOVACT in the caller's transaction, passing this
        /// movement's data and movimento. The object's fields are not refreshed afterwards, so
        /// reload with Get to see anything the procedure changed.
        /// </summary>
        public static void Atualiza(this ContaCorrenteMovimento objT_, SqlConnectionTransaction connection_)
        {
            connection_.Open();
            using (SqlCommand sqlCommand = new SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;
                // With CommandType.StoredProcedure, CommandText is taken as the procedure name and
                // the parameters are sent by name.
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = "izSP_CCMOVACT ";
                // AddWithValue infers a datetime parameter from the DateTime and an int from
                // movimento. The GlobalHelper conversions used by Insert and Update are not
                // applied here.
                sqlCommand.Parameters.AddWithValue("@tData", objT_.data);
                sqlCommand.Parameters.AddWithValue("@nCcMov", objT_.movimento);
                using (SqlDataReader dataReaderResult = sqlCommand.ExecuteReader())
                {
                    // Any rows the procedure returns are read and discarded; only its effect in
                    // the database matters. The using block disposes the reader, which must happen
                    // before another command can run on the same connection unless multiple active
                    // result sets are enabled.
                    while (dataReaderResult.Read()) { }
                }
            }
        }

        /// <summary>
        /// Raises or sets the emitido counter in this movement's row, copies the stored result into
        /// objT_.emitido and returns it. With the default vias_ of -1 the count goes up by one, for
        /// example from 2 to 3. With vias_ of 0 or more the column is set to exactly that value, so
        /// passing 0 resets it.
        /// </summary>
        public static int Printed(this ContaCorrenteMovimento objT_, SqlConnectionTransaction connection_, int vias_ = -1)
        {
            // Runs in the caller's transaction, so the counter change is undone if that
            // transaction rolls back.
            connection_.Open();
            using (SqlCommand sqlCommand = new SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;
                // Any negative vias_, not just -1, chooses the increment form. OUTPUT
                // INSERTED.[emitido] returns the value this statement wrote, so no separate SELECT
                // is needed to learn the new count.
                if (vias_ < 0)
                    sqlCommand.CommandText = "UPDATE [" + GlobalHelper.ano(objT_.data, 2) + "ccmov] SET [emitido] = [emitido] + 1 OUTPUT INSERTED.[emitido] WHERE [movimento] = @pmovimento";
                else
                    sqlCommand.CommandText = "UPDATE [" + GlobalHelper.ano(objT_.data, 2) + "ccmov] SET [emitido] = @pvias OUTPUT INSERTED.[emitido] WHERE [movimento] = @pmovimento";
                // The row is found by movimento in the table chosen by objT_.data.
                sqlCommand.Parameters.AddWithValue("@pmovimento", objT_.movimento);
                // @pvias is added in both cases; the increment form simply does not reference it.
                sqlCommand.Parameters.AddWithValue("@pvias", vias_);
                // ExecuteScalar takes the first column of the first OUTPUT row, and
                // GlobalHelper.toShort converts it to the field's Int16 type. When no row matches,
                // no OUTPUT row is produced and ExecuteScalar returns null.
                objT_.emitido = GlobalHelper.toShort(sqlCommand.ExecuteScalar());
                return objT_.emitido;
            }
        }

        /// <summary>
        /// Treats this object as the movement being settled. Its data and movimento go to the
        /// overload below as the date and the settled movement, while movimentoLiquidacao_ names
        /// the settling movement.
        /// </summary>
        public static void Liquida(this ContaCorrenteMovimento objT_, SqlConnectionTransaction connection_, int movimentoLiquidacao_, decimal liquidacaoValor_, decimal descontoValor_, decimal retencaoValor_)
        {
            Liquida(connection_, objT_.data, movimentoLiquidacao_, objT_.movimento, liquidacaoValor_, descontoValor_, retencaoValor_);
        }

        /// <summary>
        /// Calls izSP_CCMOVLIQ in the caller's transaction with the settling movement, the settled
        /// movement and the three amounts. The decimals are bound exactly as passed, so a 0 for
        /// discount or retention reaches the procedure as 0, not NULL.
        /// </summary>
        public static void Liquida(SqlConnectionTransaction connection_, DateTime datatrabalho_, int movimentoLiquidacao_, int movimentoLiquidado_, decimal liquidacaoValor_, decimal descontoValor_, decimal retencaoValor_)
        {
            connection_.Open();
            using (SqlCommand sqlCommand = new SqlCommand())
            {
                sqlCommand.Connection = connection_.Connection;
                sqlCommand.Transaction = connection_.Transaction;
                // The parameter names below must match those the procedure declares, because
                // stored procedure parameters are bound by name.
                sqlCommand.CommandType = CommandType.StoredProcedure;
                sqlCommand.CommandText = "izSP_CCMOVLIQ";
                // Unlike the table methods, the date is passed to the procedure as a value rather
                // than turned into a table-name prefix here.
                sqlCommand.Parameters.AddWithValue("@tData", datatrabalho_);
                sqlCommand.Parameters.AddWithValue("@nLiquidacaoMov", movimentoLiquidacao_);
                sqlCommand.Parameters.AddWithValue("@nLiquidadoMov", movimentoLiquidado_);
                sqlCommand.Parameters.AddWithValue("@nLiquidacaoValor", liquidacaoValor_);
                sqlCommand.Parameters.AddWithValue("@nDescontoValor", descontoValor_);
                sqlCommand.Parameters.AddWithValue("@nRetencaoValor", retencaoValor_);
                // No result from the procedure is read. Fields of any objects already loaded in
                // memory keep their old values until they are read again.
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Returns the rows of the table chosen by datatrabalho_ that pass the optional filter, one
        /// new T per row in reader order, or an empty list. where_ and order_ are appended verbatim
        /// after a space, and no parameters are added, so each must be complete SQL with its own
        /// keyword. For example, "WHERE [situacao]='N'" and "ORDER BY [docdata]" give "... FROM
        /// [..ccmov] WHERE [situacao]='N' ORDER BY [docdata]".
        /// </summary>
        public static List<T> GetList<T>(string connectionString_, DateTime datatrabalho_, string where_ = null, string order_ = null) where T : ContaCorrenteMovimento, new()
        {
            List<T> listT = new List<T>();
            // The connection is opened and closed inside this method, so the returned objects are
            // detached and carry no link to it.
            using (SqlConnection sqlConnection = new SqlConnection(connectionString_))
            {
                sqlConnection.Open();
                using (SqlCommand sqlCommand = new SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;
                    // Besides the table columns, the query calls the database function
                    // [dbo].[izUDF_DocIdFull] on docabrev, docserie and docnum. That function must
                    // exist in the database or the whole query fails.
                    sqlCommand.CommandText = "SELECT [movimento], [data], [origem], [movtipo], [movdesig], [docdata], [vencdt], [docid], [doccod], [docserie], [docnum], [docabrev], [docdesig], [emitido], [radical], [entidade], [vendedor], [tipo], [caixa], [cxsessao_id], [cxdbcr], [cxmov_id], [turnoid], [autoliquida], [autofatura], [integ], [dbcr], [docvalor], [descval], [liqval], [ivaval], [liqirsval], [irsval], [irsvalliqd], [valor], [desconto], [valorliqd], [docrefdt], [docrefid], [docref], [situacao], [sitdt], [sitmot], [situser], [observ], [consol],[dbo].[izUDF_DocIdFull]([docabrev], [docserie], [docnum]) As DocIdFull FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "ccmov]";
                    // where_ is added before order_, so an ORDER BY clause passed as where_ would
                    // come before a WHERE passed as order_ and give invalid SQL. Either argument
                    // can be left empty on its own.
                    if (!string.IsNullOrEmpty(where_))
                        sqlCommand.CommandText += " " + where_;
                    if (!string.IsNullOrEmpty(order_))
                        sqlCommand.CommandText += " " + order_;
                    using (SqlDataReader dataReaderResult = sqlCommand.ExecuteReader())
                    {
                        // With no rows the loop is skipped and the list stays empty rather than
                        // null.
                        if (dataReaderResult != null && dataReaderResult.HasRows)
                        {
                            while (dataReaderResult.Read())
                            {
                                // A fresh T is made on every row, unlike Get, which fills one
                                // object.
                                T objT = new T();
                                objT.movimento = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("movimento")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("movimento"));
                                objT.data = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("data")) ? DateTime.Now : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("data"));
                                // Text columns here use IsDBNull with GetString, so a NULL becomes
                                // "", and a column that is not a string type throws
                                // InvalidCastException.
                                objT.origem = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("origem")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("origem"));
                                objT.movtipo = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("movtipo")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("movtipo"));
                                objT.movdesig = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("movdesig")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("movdesig"));
                                // Nullable date columns keep NULL as null, matching Get.
                                objT.docdata = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docdata")) ? (DateTime?)null : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("docdata"));
                                objT.vencdt = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("vencdt")) ? (DateTime?)null : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("vencdt"));
                                objT.docid = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docid")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("docid"));
                                objT.doccod = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("doccod")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("doccod"));
                                objT.docserie = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docserie")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("docserie"));
                                objT.docnum = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docnum")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("docnum"));
                                objT.docabrev = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docabrev")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("docabrev"));
                                objT.docdesig = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docdesig")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("docdesig"));
                                objT.emitido = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("emitido")) ? (Int16)0 : dataReaderResult.GetInt16(dataReaderResult.GetOrdinal("emitido"));
                                objT.radical = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("radical")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("radical"));
                                objT.entidade = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("entidade")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("entidade"));
                                objT.vendedor = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("vendedor")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("vendedor"));
                                objT.tipo = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("tipo")) ? (byte)0 : dataReaderResult.GetByte(dataReaderResult.GetOrdinal("tipo"));
                                objT.caixa = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("caixa")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("caixa"));
                                objT.cxsessao_id = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("cxsessao_id")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("cxsessao_id"));
                                // The same "C"-gives-1, otherwise -1 rule as Get, so list and
                                // single reads agree on the signs.
                                objT.cxsinal = GlobalHelper.toString(dataReaderResult["cxdbcr"]) == "C" ? (Int16)1 : (Int16)(-1);
                                objT.cxmov_id = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("cxmov_id")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("cxmov_id"));
                                objT.turnoid = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("turnoid")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("turnoid"));
                                objT.autoliquida = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("autoliquida")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("autoliquida"));
                                objT.autofatura = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("autofatura")) ? (byte)0 : dataReaderResult.GetByte(dataReaderResult.GetOrdinal("autofatura"));
                                objT.integ = !dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("integ")) && dataReaderResult.GetBoolean(dataReaderResult.GetOrdinal("integ"));
                                objT.sinal = GlobalHelper.toString(dataReaderResult["dbcr"]) == "C" ? (Int16)1 : (Int16)(-1);
                                objT.docvalor = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docvalor")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("docvalor"));
                                objT.descval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("descval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("descval"));
                                objT.liqval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("liqval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("liqval"));
                                objT.ivaval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("ivaval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("ivaval"));
                                objT.liqirsval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("liqirsval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("liqirsval"));
                                objT.irsval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("irsval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("irsval"));
                                objT.irsvalliqd = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("irsvalliqd")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("irsvalliqd"));
                                objT.valor = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("valor")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("valor"));
                                objT.desconto = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("desconto")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("desconto"));
                                objT.valorliqd = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("valorliqd")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("valorliqd"));
                                objT.docrefdt = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docrefdt")) ? (DateTime?)null : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("docrefdt"));
                                objT.docrefid = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docrefid")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("docrefid"));
                                objT.docref = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docref")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("docref"));
                                objT.situacao = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("situacao")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("situacao"));
                                // A NULL status date becomes DateTime.MinValue, as in Get.
                                objT.sitdt = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("sitdt")) ? DateTime.MinValue : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("sitdt"));
                                objT.sitmot = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("sitmot")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("sitmot"));
                                objT.situser = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("situser")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("situser"));
                                objT.observ = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("observ")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("observ"));
                                objT.consol = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("consol")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("consol"));
                                // Each listed object leaves marked as loaded and unchanged, so
                                // Save on it normally updates its row.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                // The list keeps the reader's order, which is only defined when
                                // order_ supplies an ORDER BY.
                                listT.Add(objT);
                            }
                        }
                    }
                }
            }
            // Never null: an empty list means no row matched.
            return listT;
        }

        /// <summary>
        /// A shortcut that supplies this object's data and movimento to the overload below.
        /// </summary>
        public static List<MPagMov> GetMeiosPagamento(this ContaCorrenteMovimento objT_, string connectionString_)
        {
            return GetMeiosPagamento(connectionString_, objT_.data, objT_.movimento);
        }

        /// <summary>
        /// Asks MPagMovService for rows whose [ano] equals the value GlobalHelper.ano gives for
        /// data_, passed through GlobalHelper.plicas, whose [origem] is 'CC', and whose [origem_id]
        /// is movimento_ converted by GlobalHelper.toString. The values are written into the WHERE
        /// text itself, and null is passed as the ordering argument.
        /// </summary>
        public static List<MPagMov> GetMeiosPagamento(string connectionString_, DateTime data_, int movimento_)
        {
            return MPagMovService.GetList(connectionString_, "WHERE [ano]=" + GlobalHelper.plicas(GlobalHelper.ano(data_, 2)) + " AND [origem]='CC' AND [origem_id]=" + GlobalHelper.toString(movimento_), null);
        }

        /// <summary>
        /// Sums the open amount of one entity's movements in the table chosen by data_. Each row
        /// contributes valor minus (valorliqd + irsval + desconto), positive when dbcr is 'C' and
        /// negative otherwise. Only rows with situacao 'N', a radical starting with entRadical_, an
        /// entidade equal to entCodigo_ and a non-zero remainder take part.
        /// </summary>
        public static decimal GetSaldo(string connectionString_, DateTime data_, string entRadical_, string entCodigo_)
        {
            using (SqlConnection sqlConnection = new SqlConnection(connectionString_))
            {
                // The connection is its own, not the caller's transaction, so uncommitted changes
                // made through a SqlConnectionTransaction may not be counted.
                sqlConnection.Open();
                using (SqlCommand sqlCommand = new SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;
                    // Example: a 'C' row with valor 100, valorliqd 30, irsval 5 and desconto 5
                    // adds 60. A 'D' row with valor 50 and the other three at 0 adds -50. The sum
                    // is 10. The WHERE clause already fixes both GROUP BY keys, so at most one
                    // group comes back. With no matching rows the query returns no row at all, and
                    // ExecuteScalar returns null.
                    sqlCommand.CommandText = "SELECT SUM( (CASE [dbcr] WHEN 'C' THEN 1 ELSE -1 END) * ([valor]-([valorliqd]+[irsval]+[desconto])) ) FROM [" + GlobalHelper.ano(data_, 2) + "ccmov] WHERE [situacao]='N' AND LEFT([radical],1)=@pradical AND [entidade]=@pentCodigo AND [valor]<>([valorliqd]+[irsval]+[desconto]) GROUP BY LEFT([radical],1),[entidade]";
                    // entRadical_ is compared only with the first character of [radical]. A longer
                    // value matches only if its extra characters are trailing spaces, which SQL
                    // Server ignores in equality comparisons.
                    sqlCommand.Parameters.AddWithValue("@pradical", entRadical_);
                    sqlCommand.Parameters.AddWithValue("@pentCodigo", entCodigo_);

                    // GlobalHelper.toDecimal receives either the single group's sum or null when
                    // nothing matched.
                    return GlobalHelper.toDecimal(sqlCommand.ExecuteScalar());
                }
            }
        }

        /// <summary>
        /// Lists the movements whose movimento appears in the "ccliq" table with the same prefix,
        /// in rows whose [liqmov] equals movLiquidacao_, ordered by movimento. Both table names
        /// come from datatrabalho_, so only that pair of tables is searched. The objects are the
        /// base ContaCorrenteMovimento type, not a generic T as in GetList.
        /// </summary>
        public static List<ContaCorrenteMovimento> GetListLiquidados(string connectionString_, DateTime datatrabalho_, int movLiquidacao_)
        {
            List<ContaCorrenteMovimento> listT = new List<ContaCorrenteMovimento>();
            using (SqlConnection sqlConnection = new SqlConnection(connectionString_))
            {
                sqlConnection.Open();
                using (SqlCommand sqlCommand = new SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;
                    // IN with a subquery returns each movement once, even if ccliq holds several
                    // rows linking it to the same liqmov. ORDER BY makes the list order follow
                    // movimento.
                    sqlCommand.CommandText = "SELECT [movimento], [data], [origem], [movtipo], [movdesig], [docdata], [vencdt], [docid], [doccod], [docserie], [docnum], [docabrev], [docdesig], [emitido], [radical], [entidade], [vendedor], [tipo], [caixa], [cxsessao_id], [cxdbcr], [cxmov_id], [turnoid], [autoliquida], [autofatura], [integ], [dbcr], [docvalor], [descval], [liqval], [ivaval], [liqirsval], [irsval], [irsvalliqd], [valor], [desconto], [valorliqd], [docrefdt], [docrefid], [docref], [situacao], [sitdt], [sitmot], [situser], [observ], [consol],[dbo].[izUDF_DocIdFull]([docabrev], [docserie], [docnum]) As DocIdFull FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "ccmov] WHERE [movimento] IN (SELECT [movimento] FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "ccliq] WHERE [liqmov]=@pliqmov) ORDER BY [movimento]";
                    // Only the settling movement number is a parameter; the table names are
                    // spliced in as in the other queries.
                    sqlCommand.Parameters.AddWithValue("@pliqmov", movLiquidacao_);
                    using (SqlDataReader dataReaderResult = sqlCommand.ExecuteReader())
                    {
                        if (dataReaderResult != null && dataReaderResult.HasRows)
                        {
                            while (dataReaderResult.Read())
                            {
                                // Row mapping repeats GetList's rules field for field, so a schema
                                // change must be made here as well.
                                ContaCorrenteMovimento objT = new ContaCorrenteMovimento();
                                objT.movimento = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("movimento")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("movimento"));
                                objT.data = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("data")) ? DateTime.Now : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("data"));
                                objT.origem = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("origem")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("origem"));
                                objT.movtipo = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("movtipo")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("movtipo"));
                                objT.movdesig = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("movdesig")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("movdesig"));
                                objT.docdata = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docdata")) ? (DateTime?)null : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("docdata"));
                                objT.vencdt = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("vencdt")) ? (DateTime?)null : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("vencdt"));
                                objT.docid = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docid")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("docid"));
                                objT.doccod = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("doccod")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("doccod"));
                                objT.docserie = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docserie")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("docserie"));
                                objT.docnum = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docnum")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("docnum"));
                                objT.docabrev = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docabrev")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("docabrev"));
                                objT.docdesig = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docdesig")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("docdesig"));
                                objT.emitido = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("emitido")) ? (Int16)0 : dataReaderResult.GetInt16(dataReaderResult.GetOrdinal("emitido"));
                                objT.radical = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("radical")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("radical"));
                                objT.entidade = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("entidade")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("entidade"));
                                objT.vendedor = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("vendedor")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("vendedor"));
                                objT.tipo = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("tipo")) ? (byte)0 : dataReaderResult.GetByte(dataReaderResult.GetOrdinal("tipo"));
                                objT.caixa = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("caixa")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("caixa"));
                                objT.cxsessao_id = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("cxsessao_id")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("cxsessao_id"));
                                // The same sign rule for cxdbcr as in Get and GetList.
                                objT.cxsinal = GlobalHelper.toString(dataReaderResult["cxdbcr"]) == "C" ? (Int16)1 : (Int16)(-1);
                                objT.cxmov_id = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("cxmov_id")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("cxmov_id"));
                                objT.turnoid = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("turnoid")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("turnoid"));
                                objT.autoliquida = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("autoliquida")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("autoliquida"));
                                objT.autofatura = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("autofatura")) ? (byte)0 : dataReaderResult.GetByte(dataReaderResult.GetOrdinal("autofatura"));
                                objT.integ = !dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("integ")) && dataReaderResult.GetBoolean(dataReaderResult.GetOrdinal("integ"));
                                objT.sinal = GlobalHelper.toString(dataReaderResult["dbcr"]) == "C" ? (Int16)1 : (Int16)(-1);
                                objT.docvalor = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docvalor")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("docvalor"));
                                objT.descval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("descval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("descval"));
                                objT.liqval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("liqval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("liqval"));
                                objT.ivaval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("ivaval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("ivaval"));
                                objT.liqirsval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("liqirsval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("liqirsval"));
                                objT.irsval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("irsval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("irsval"));
                                objT.irsvalliqd = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("irsvalliqd")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("irsvalliqd"));
                                objT.valor = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("valor")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("valor"));
                                objT.desconto = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("desconto")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("desconto"));
                                objT.valorliqd = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("valorliqd")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("valorliqd"));
                                objT.docrefdt = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docrefdt")) ? (DateTime?)null : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("docrefdt"));
                                objT.docrefid = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docrefid")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("docrefid"));
                                objT.docref = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docref")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("docref"));
                                objT.situacao = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("situacao")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("situacao"));
                                objT.sitdt = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("sitdt")) ? DateTime.MinValue : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("sitdt"));
                                objT.sitmot = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("sitmot")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("sitmot"));
                                objT.situser = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("situser")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("situser"));
                                objT.observ = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("observ")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("observ"));
                                objT.consol = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("consol")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("consol"));
                                // Loaded and unchanged, as in the other readers.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                listT.Add(objT);
                            }
                        }
                    }
                }
            }
            // An empty list when nothing was settled by that movement or the connection string
            // selects a database without such rows.
            return listT;
        }

        /// <summary>
        /// Lists the movements in the table chosen by datatrabalho_ that carry the given
        /// cxsessao_id and have tipo 1, ordered by movimento. Rows of the same session with any
        /// other tipo are left out.
        /// </summary>
        public static List<ContaCorrenteMovimento> GetListFromCaixaSessao(string connectionString_, DateTime datatrabalho_, int cxsessaao_id)
        {
            List<ContaCorrenteMovimento> listT = new List<ContaCorrenteMovimento>();
            using (SqlConnection sqlConnection = new SqlConnection(connectionString_))
            {
                sqlConnection.Open();
                using (SqlCommand sqlCommand = new SqlCommand())
                {
                    sqlCommand.Connection = sqlConnection;
                    // tipo is compared with the literal 1 in the SQL, while the session id is
                    // bound as a parameter. As in the other list readers, the query also calls
                    // izUDF_DocIdFull.
                    sqlCommand.CommandText = "SELECT [movimento], [data], [origem], [movtipo], [movdesig], [docdata], [vencdt], [docid], [doccod], [docserie], [docnum], [docabrev], [docdesig], [emitido], [radical], [entidade], [vendedor], [tipo], [caixa], [cxsessao_id], [cxdbcr], [cxmov_id], [turnoid], [autoliquida], [autofatura], [integ], [dbcr], [docvalor], [descval], [liqval], [ivaval], [liqirsval], [irsval], [irsvalliqd], [valor], [desconto], [valorliqd], [docrefdt], [docrefid], [docref], [situacao], [sitdt], [sitmot], [situser], [observ], [consol],[dbo].[izUDF_DocIdFull]([docabrev], [docserie], [docnum]) As DocIdFull FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "ccmov] WHERE [cxsessao_id]=@pcxsessao_id AND [tipo]=1 ORDER BY [movimento]";
                    // AddWithValue infers an int parameter from cxsessaao_id.
                    sqlCommand.Parameters.AddWithValue("@pcxsessao_id", cxsessaao_id);
                    using (SqlDataReader dataReaderResult = sqlCommand.ExecuteReader())
                    {
                        if (dataReaderResult != null && dataReaderResult.HasRows)
                        {
                            while (dataReaderResult.Read())
                            {
                                // Builds base ContaCorrenteMovimento objects with the same field
                                // mapping as GetListLiquidados.
                                ContaCorrenteMovimento objT = new ContaCorrenteMovimento();
                                objT.movimento = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("movimento")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("movimento"));
                                objT.data = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("data")) ? DateTime.Now : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("data"));
                                objT.origem = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("origem")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("origem"));
                                objT.movtipo = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("movtipo")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("movtipo"));
                                objT.movdesig = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("movdesig")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("movdesig"));
                                objT.docdata = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docdata")) ? (DateTime?)null : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("docdata"));
                                objT.vencdt = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("vencdt")) ? (DateTime?)null : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("vencdt"));
                                objT.docid = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docid")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("docid"));
                                objT.doccod = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("doccod")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("doccod"));
                                objT.docserie = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docserie")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("docserie"));
                                objT.docnum = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docnum")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("docnum"));
                                objT.docabrev = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docabrev")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("docabrev"));
                                objT.docdesig = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docdesig")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("docdesig"));
                                objT.emitido = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("emitido")) ? (Int16)0 : dataReaderResult.GetInt16(dataReaderResult.GetOrdinal("emitido"));
                                objT.radical = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("radical")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("radical"));
                                objT.entidade = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("entidade")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("entidade"));
                                objT.vendedor = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("vendedor")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("vendedor"));
                                objT.tipo = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("tipo")) ? (byte)0 : dataReaderResult.GetByte(dataReaderResult.GetOrdinal("tipo"));
                                objT.caixa = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("caixa")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("caixa"));
                                objT.cxsessao_id = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("cxsessao_id")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("cxsessao_id"));
                                // The cash-side sign follows the same "C"-gives-1 rule, so it
                                // writes back unchanged for rows holding "C" or "D".
                                objT.cxsinal = GlobalHelper.toString(dataReaderResult["cxdbcr"]) == "C" ? (Int16)1 : (Int16)(-1);
                                objT.cxmov_id = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("cxmov_id")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("cxmov_id"));
                                objT.turnoid = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("turnoid")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("turnoid"));
                                objT.autoliquida = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("autoliquida")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("autoliquida"));
                                objT.autofatura = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("autofatura")) ? (byte)0 : dataReaderResult.GetByte(dataReaderResult.GetOrdinal("autofatura"));
                                objT.integ = !dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("integ")) && dataReaderResult.GetBoolean(dataReaderResult.GetOrdinal("integ"));
                                objT.sinal = GlobalHelper.toString(dataReaderResult["dbcr"]) == "C" ? (Int16)1 : (Int16)(-1);
                                objT.docvalor = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docvalor")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("docvalor"));
                                objT.descval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("descval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("descval"));
                                objT.liqval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("liqval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("liqval"));
                                objT.ivaval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("ivaval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("ivaval"));
                                objT.liqirsval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("liqirsval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("liqirsval"));
                                objT.irsval = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("irsval")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("irsval"));
                                objT.irsvalliqd = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("irsvalliqd")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("irsvalliqd"));
                                objT.valor = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("valor")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("valor"));
                                objT.desconto = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("desconto")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("desconto"));
                                objT.valorliqd = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("valorliqd")) ? 0.0M : dataReaderResult.GetDecimal(dataReaderResult.GetOrdinal("valorliqd"));
                                objT.docrefdt = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docrefdt")) ? (DateTime?)null : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("docrefdt"));
                                objT.docrefid = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docrefid")) ? 0 : dataReaderResult.GetInt32(dataReaderResult.GetOrdinal("docrefid"));
                                objT.docref = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("docref")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("docref"));
                                objT.situacao = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("situacao")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("situacao"));
                                objT.sitdt = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("sitdt")) ? DateTime.MinValue : dataReaderResult.GetDateTime(dataReaderResult.GetOrdinal("sitdt"));
                                objT.sitmot = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("sitmot")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("sitmot"));
                                objT.situser = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("situser")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("situser"));
                                objT.observ = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("observ")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("observ"));
                                objT.consol = dataReaderResult.IsDBNull(dataReaderResult.GetOrdinal("consol")) ? "" : dataReaderResult.GetString(dataReaderResult.GetOrdinal("consol"));
                                // Flags mark each object as an existing, unchanged record.
                                objT.IsNew = false;
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                                listT.Add(objT);
                            }
                        }
                    }
                }
            }
            // Never null: an empty list means the session had no tipo 1 movements in this table.
            return listT;
        }
    }
}
