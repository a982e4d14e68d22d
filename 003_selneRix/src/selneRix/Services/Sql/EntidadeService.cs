/*
 * Reads and writes entity records in SQL Server tables through ADO.NET, copying each row onto a
 * caller-chosen subclass of Entidade and offering extension methods that persist that object back.
 * The three single-record lookups produce the same column names. The client and supplier queries
 * rename their columns or fill in literal values so that one mapping block serves every table, and
 * every object they return is flagged as not new, in edit mode and without changes. The read
 * methods open and dispose their own connection on each call. Save, Insert, Update and Delete run
 * on a caller-supplied SqlConnectionTransaction, so several writes can share one transaction. Save
 * chooses between Insert and Update by counting rows with the object's id, and the remaining
 * methods fill related collections, propose the next client code or return lightweight
 * EntidadeBasic lists.
 */
using System;
using System.Data.SqlClient;
using selneRix.Models;
using symeNex.Models;
using symeNex.Helpers;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace selneRix.Services.Sql
{
    /// <summary>
    /// A static class holding both plain query methods and extension methods on Entidade; it keeps
    /// no state of its own, so each call depends only on its arguments and the database.
    /// </summary>
    public static class EntidadeService
    {
        /// <summary>
        /// Returns the stored entity with the given id, or a freshly constructed T when Get yields
        /// null, so the result is never null. A blank connection string or an id of 0 or less also
        /// reaches the new-object path, because Get rejects those before touching the database. The
        /// fallback object keeps whatever flag values T's constructor gives it; only the loaded
        /// path sets IsNew, IsEditMode and HasChanges here.
        /// </summary>
        public static T New<T>(string connectionString_, int id_)
            where T : Entidade, new()
        {
            T objT = Get<T>(connectionString_, id_);

            if(objT == null)
            {
                objT = new T();
            }

            return objT;
        }

        /// <summary>
        /// Loads one row from the entidades table by numeric id and copies every column onto a new
        /// T. It returns null without opening a connection when the connection string is null,
        /// empty or whitespace, or when the id is 0 or negative. It also returns null when the
        /// query finds no row.
        /// </summary>
        public static T Get<T>(string connectionString_, int id_)
            where T : Entidade, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_)) { return null; }
            if (id_ <= 0) { return null; }

            // Stays null unless the reader reports rows, which is how the no-match case reaches
            // the caller as null.
            T objT = null;

            // The using blocks dispose the connection, command and reader on every exit, including
            // when Open or ExecuteReader throws.
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    // The select list must name every column the mapping block below reads, under
                    // the same names; a column missing here makes GetOrdinal or the indexer throw
                    // IndexOutOfRangeException at read time.
                    command.CommandText =
                        "SELECT " +
                            "[id], " +
                            "[codigo], " +
                            "[nome], " +
                            "[nomecom], " +
                            "[abrev], " +
                            "[nif], " +
                            "[bi], " +
                            "[bidt], " +
                            "[biarquivo], " +
                            "[nascdt], " +
                            "[nasclocal], " +
                            "[nacionalidade], " +
                            "[estadocivil_id], " +
                            "[genero_id], " +
                            "[mecanog], " +
                            "[cargo], " +
                            "[pais], " +
                            "[foto], " +
                            "[website], " +
                            "[niss], " +
                            "[banco_id], " +
                            "[bancobalcao], " +
                            "[bancoconta], " +
                            "[iban], " +
                            "[desdedt], " +
                            "[situacao_id], " +
                            "[situacaodt], " +
                            "[sitmotivo], " +
                            "[login], " +
                            "[password], " +
                            "[vset], " +
                            "[observ] " +
                        "FROM [entidades] WHERE [id] = @pid";

                    // The id is sent as a parameter rather than written into the SQL text, so its
                    // value never changes the shape of the statement.
                    command.Parameters.AddWithValue("@pid", id_);

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        // HasRows is checked before the object is created, so a query with no
                        // match leaves objT null instead of returning an empty entity.
                        if((dr != null) && (dr.HasRows))
                        {
                            // Criar a entidade
                            objT = new T();

                            // Every row read overwrites the fields of the same object, so if more
                            // than one row matched, the values of the last row read are the ones
                            // returned.
                            while (dr.Read())
                            {
                                // Integer and date columns go through IsDBNull first because
                                // GetInt32 and GetDateTime throw on a database NULL; ids fall back
                                // to 0 and dates to null. GetInt32 also needs the column to be a
                                // SQL int and throws InvalidCastException for another type.
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                // Text columns use the raw indexer value and the toString helper,
                                // not the IsDBNull pattern used for integers and dates.
                                objT.codigo = dr["codigo"].toString();
                                objT.nome = dr["nome"].toString();
                                objT.nomecom = dr["nomecom"].toString();
                                objT.abrev = dr["abrev"].toString();
                                objT.nif = dr["nif"].toString();
                                objT.bi = dr["bi"].toString();
                                objT.bidt = dr.IsDBNull(dr.GetOrdinal("bidt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("bidt"));
                                objT.biarquivo = dr["biarquivo"].toString();
                                objT.nascdt = dr.IsDBNull(dr.GetOrdinal("nascdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("nascdt"));
                                objT.nasclocal = dr["nasclocal"].toString();
                                objT.nacionalidade = dr["nacionalidade"].toString();
                                objT.estadocivil_id = dr.IsDBNull(dr.GetOrdinal("estadocivil_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("estadocivil_id"));
                                // genero_id goes through the toInt helper on the raw value instead
                                // of the IsDBNull and GetInt32 pair used for the other id columns.
                                objT.genero_id = dr["genero_id"].toInt();
                                objT.mecanog = dr["mecanog"].toString();
                                objT.cargo = dr["cargo"].toString();
                                objT.pais = dr["pais"].toString();
                                objT.foto = dr["foto"].toString();
                                objT.website = dr["website"].toString();
                                objT.niss = dr["niss"].toString();
                                objT.banco_id = dr.IsDBNull(dr.GetOrdinal("banco_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("banco_id"));
                                objT.bancobalcao = dr["bancobalcao"].toString();
                                objT.bancoconta = dr["bancoconta"].toString();
                                objT.iban = dr["iban"].toString();
                                objT.desdedt = dr.IsDBNull(dr.GetOrdinal("desdedt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("desdedt"));
                                objT.situacao_id = dr.IsDBNull(dr.GetOrdinal("situacao_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("situacao_id"));
                                objT.situacaodt = dr.IsDBNull(dr.GetOrdinal("situacaodt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("situacaodt"));
                                objT.sitmotivo = dr["sitmotivo"].toString();
                                objT.login = dr["login"].toString();
                                objT.password = dr["password"].toString();
                                objT.vset = dr["vset"].toString();
                                objT.observ = dr["observ"].toString();

                                // The flags are set after all field assignments, so whatever the
                                // property setters above did to HasChanges is reset to false and
                                // the object starts as an unmodified existing record.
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
        /// Looks up an entity by class letter and code. The letter chooses the source: C reads the
        /// clients table, F the suppliers table, and any other value reads entidades by its codigo
        /// column. It returns null when any argument is null, empty or whitespace, or when no row
        /// matches. On a match it also sets TipoDefault to the class letter and loads the default
        /// address.
        /// </summary>
        public static T Get<T>(string connectionString_, string entclasse_id, string codigo_)
            where T : Entidade, new()
        {
            // Each argument is checked on its own, so a blank class letter returns null here
            // instead of falling through to the entidades branch of the switch.
            if (string.IsNullOrWhiteSpace(connectionString_)) { return null; }
            if (string.IsNullOrWhiteSpace(entclasse_id)) { return null; }
            if (string.IsNullOrWhiteSpace(codigo_)) { return null; }

            T objT = null;
            
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    // All three queries return their columns under the same aliases, so the single
                    // mapping block after the switch can read any of them. Columns the source
                    // table lacks are filled with empty-string or zero literals.
                    switch (entclasse_id)
                    {
                        // The switch compares the letters exactly and case-sensitively, so a
                        // lower-case c or f is sent to the default entidades query.
                        case "C":
                            // Clients have no numeric id column, so the client code is cast to int
                            // to act as the id, and SQL Server raises a conversion error for a
                            // code that is not a whole number. Client column names such as
                            // contrib, datanasc, nacional, site, nib and clidesde are renamed to
                            // the entity names.
                            command.CommandText =
                                "SELECT " +
                                    "CAST([cliente] as int) AS id, " +
                                    "[cliente] as codigo, " +
                                    "[nome], " +
                                    "[nomecom], " +
                                    "'' AS abrev, " +
                                    "[contrib] as nif, " +
                                    "[bi], " +
                                    "[bidt], " +
                                    "[biarquivo], " +
                                    "[datanasc] AS nascdt, " +
                                    "[localnasc] AS nasclocal, " +
                                    "[nacional] AS nacionalidade, " +
                                    "0 AS estadocivil_id, " +
                                    "0 AS genero_id, " +
                                    "[mecanog], " +
                                    "[cargo], " +
                                    "[pais], " +
                                    "[foto], " +
                                    "[site] AS website, " +
                                    "[niss], " +
                                    "0 AS banco_id, '' AS bancobalcao, " +
                                    "[bancoconta], " +
                                    "[nib] AS iban, " +
                                    "[clidesde] AS desdedt, " +
                                    "[situacao_id], " +
                                    "[sitdt] AS situacaodt, " +
                                    "[sitmotivo], " +
                                    "'' AS login, '' AS password, '' AS vset, " +
                                    "[observ] " +
                                "FROM [clientes] WHERE [cliente] = @pcodigo";
                            break;
                        case "F":
                            // Supplier rows carry fewer fields than client rows. Personal, banking
                            // and login columns become empty literals, and nascdt and desdedt are
                            // the server's current time from GETDATE(), not stored data.
                            command.CommandText =
                                "SELECT " +
                                    "CAST([fornecedor] as int) AS id, " +
                                    "[fornecedor] as codigo, " +
                                    "[nome], " +
                                    "[nomecom], " +
                                    "'' AS abrev, " +
                                    "[contrib] as nif, " +
                                    "[bi], " +
                                    "[bidt], " +
                                    "[biarquivo], " +
                                    "GETDATE() as nascdt, " +
                                    "'' AS nasclocal, " +
                                    "'' AS nacionalidade, " +
                                    "0 AS estadocivil_id, " +
                                    "0 AS genero_id, " +
                                    "'' AS mecanog, " +
                                    "'' AS cargo, " +
                                    "[pais], " +
                                    "'' AS foto, " +
                                    "[site] AS website, " +
                                    "'' AS niss, " +
                                    "0 AS banco_id, '' AS bancobalcao, " +
                                    "'' AS bancoconta, " +
                                    "[nib] AS iban, " +
                                    "GETDATE() AS desdedt, " +
                                    "[situacao_id], " +
                                    "[sitdt] AS situacaodt, " +
                                    "'' AS sitmotivo, " +
                                    "'' AS login, '' AS password, '' AS vset, " +
                                    "[observ] " +
                                "FROM [fornecedores] WHERE [fornecedor] = @pcodigo";
                            break;
                        default:
                            // Matches codigo in the entidades table against the zero-padded value
                            // set below, compared as is, so a stored code is found only if it has
                            // the same eight-character padding.
                            command.CommandText =
                                "SELECT " +
                                    "[id], " +
                                    "[codigo], " +
                                    "[nome], " +
                                    "[nomecom], " +
                                    "[abrev], " +
                                    "[nif], " +
                                    "[bi], " +
                                    "[bidt], " +
                                    "[biarquivo], " +
                                    "[nascdt], " +
                                    "[nasclocal], " +
                                    "[nacionalidade], " +
                                    "[estadocivil_id], " +
                                    "[genero_id], " +
                                    "[mecanog], " +
                                    "[cargo], " +
                                    "[pais], " +
                                    "[foto], " +
                                    "[website], " +
                                    "[niss], " +
                                    "[banco_id], " +
                                    "[bancobalcao], " +
                                    "[bancoconta], " +
                                    "[iban], " +
                                    "[desdedt], " +
                                    "[situacao_id], " +
                                    "[situacaodt], " +
                                    "[sitmotivo], " +
                                    "[login], " +
                                    "[password], " +
                                    "[vset], " +
                                    "[observ] " +
                                "FROM [entidades] WHERE [codigo] = @pcodigo";
                            break;
                    }
                     
                    command.Parameters.AddWithValue("@pentclasse_id", entclasse_id);
                    // The code is trimmed and then left-padded with zeros to eight characters
                    // before matching, so " 42 " is sent as "00000042". A trimmed value of eight
                    // or more characters is sent unchanged.
                    command.Parameters.AddWithValue("@pcodigo", codigo_.Trim().PadLeft(8, '0'));

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if ((dr != null) && (dr.HasRows))
                        {
                            // Criar a entidade
                            objT = new T();

                            // As in the id lookup, several matching rows would each overwrite the
                            // same object, leaving the last row's values.
                            while (dr.Read())
                            {
                                // TipoDefault keeps the class letter that chose the source table
                                // for this object.
                                objT.TipoDefault = entclasse_id;
                                // Reading id with GetInt32 works in all three branches because the
                                // client and supplier queries cast their code column to int.
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                objT.codigo = dr["codigo"].toString();
                                objT.nome = dr["nome"].toString();
                                objT.nomecom = dr["nomecom"].toString();
                                objT.abrev = dr["abrev"].toString();
                                objT.nif = dr["nif"].toString();
                                objT.bi = dr["bi"].toString();
                                objT.bidt = dr.IsDBNull(dr.GetOrdinal("bidt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("bidt"));
                                objT.biarquivo = dr["biarquivo"].toString();
                                objT.nascdt = dr.IsDBNull(dr.GetOrdinal("nascdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("nascdt"));
                                objT.nasclocal = dr["nasclocal"].toString();
                                objT.nacionalidade = dr["nacionalidade"].toString();
                                objT.estadocivil_id = dr.IsDBNull(dr.GetOrdinal("estadocivil_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("estadocivil_id"));
                                objT.genero_id = dr["genero_id"].toInt();
                                objT.mecanog = dr["mecanog"].toString();
                                objT.cargo = dr["cargo"].toString();
                                objT.pais = dr["pais"].toString();
                                objT.foto = dr["foto"].toString();
                                objT.website = dr["website"].toString();
                                objT.niss = dr["niss"].toString();
                                objT.banco_id = dr.IsDBNull(dr.GetOrdinal("banco_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("banco_id"));
                                objT.bancobalcao = dr["bancobalcao"].toString();
                                objT.bancoconta = dr["bancoconta"].toString();
                                objT.iban = dr["iban"].toString();
                                objT.desdedt = dr.IsDBNull(dr.GetOrdinal("desdedt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("desdedt"));
                                objT.situacao_id = dr.IsDBNull(dr.GetOrdinal("situacao_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("situacao_id"));
                                objT.situacaodt = dr.IsDBNull(dr.GetOrdinal("situacaodt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("situacaodt"));
                                objT.sitmotivo = dr["sitmotivo"].toString();
                                objT.login = dr["login"].toString();
                                objT.password = dr["password"].toString();
                                objT.vset = dr["vset"].toString();
                                objT.observ = dr["observ"].toString();
                                // The default address is fetched with the class letter and the
                                // code read from the row, not the padded input, and the call is
                                // made while this reader is still open. GetFromNif does not make
                                // this call.
                                objT.EnderecoDefault = EnderecoService.Get<Endereco>(connectionString_, entclasse_id, objT.codigo);

                                // Same final state as the id lookup: an existing, unmodified
                                // record in edit mode.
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
        /// Looks up an entity by class letter and tax number. It picks the table exactly as the
        /// code lookup does, but filters on contrib for clients and suppliers and on nif for
        /// entidades. It returns null on any null, empty or whitespace argument, or when nothing
        /// matches.
        /// </summary>
        public static T GetFromNif<T>(string connectionString_, string entclasse_id, string nif_)
            where T : Entidade, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_)) { return null; }
            if (string.IsNullOrWhiteSpace(entclasse_id)) { return null; }
            if (string.IsNullOrWhiteSpace(nif_)) { return null; }

            // The tax number goes through numbersOnly after the blank check and before the query,
            // so the stored value must equal this processed form to be found.
            nif_ = nif_.numbersOnly();

            T objT = null;

            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    // Same three-way choice as the code lookup; the client branch differs from it
                    // in how the two client date columns are read.
                    switch (entclasse_id)
                    {
                        case "C":
                            // Client dates are converted in SQL here. datanasc becomes NULL when
                            // it is empty or equals the listed placeholder text; otherwise it is
                            // parsed with CONVERT style 101, mm/dd/yyyy. clidesde gets the same
                            // treatment, with its own placeholder and a plain CAST. Any other text
                            // that is not a valid date makes the whole query fail with a
                            // conversion error.
                            command.CommandText =
                                "SELECT " +
                                    "CAST([cliente] as int) AS id, " +
                                    "[cliente] as codigo, " +
                                    "[nome], " +
                                    "[nomecom], " +
                                    "'' AS abrev, " +
                                    "[contrib] as nif, " +
                                    "[bi], " +
                                    "[bidt], " +
                                    "[biarquivo], " +
                                    "CASE [datanasc] WHEN '' THEN NULL WHEN '  /  /       :  :  ' THEN NULL ELSE CONVERT(datetime, [datanasc], 101) END as nascdt, " +
                                    "[localnasc] AS nasclocal, " +
                                    "[nacional] AS nacionalidade, " +
                                    "0 AS estadocivil_id, " +
                                    "0 AS genero_id, " +
                                    "[mecanog], " +
                                    "[cargo], " +
                                    "[pais], " +
                                    "[foto], " +
                                    "[site] AS website, " +
                                    "[niss], " +
                                    "0 AS banco_id, '' AS bancobalcao, " +
                                    "[bancoconta], " +
                                    "[nib] AS iban, " +
                                    "CASE [clidesde] WHEN '' THEN NULL WHEN '  -  -       :  :  ' THEN NULL ELSE  CAST(clidesde as datetime) END AS desdedt, " +
                                    "[situacao_id], " +
                                    "[sitdt] AS situacaodt, " +
                                    "[sitmotivo], " +
                                    "'' AS login, '' AS password, '' AS vset, " +
                                    "[observ] " +
                                "FROM [clientes] WHERE [contrib] = @pnif";
                            break;
                        case "F":
                            // Identical to the supplier query of the code lookup except for the
                            // WHERE clause, so nascdt and desdedt are again the current server
                            // time.
                            command.CommandText =
                                "SELECT " +
                                    "CAST([fornecedor] as int) AS id, " +
                                    "[fornecedor] as codigo, " +
                                    "[nome], " +
                                    "[nomecom], " +
                                    "'' AS abrev, " +
                                    "[contrib] as nif, " +
                                    "[bi], " +
                                    "[bidt], " +
                                    "[biarquivo], " +
                                    "GETDATE() as nascdt, " +
                                    "'' AS nasclocal, " +
                                    "'' AS nacionalidade, " +
                                    "0 AS estadocivil_id, " +
                                    "0 AS genero_id, " +
                                    "'' AS mecanog, " +
                                    "'' AS cargo, " +
                                    "[pais], " +
                                    "'' AS foto, " +
                                    "[site] AS website, " +
                                    "'' AS niss, " +
                                    "0 AS banco_id, '' AS bancobalcao, " +
                                    "'' AS bancoconta, " +
                                    "[nib] AS iban, " +
                                    "GETDATE() AS desdedt, " +
                                    "[situacao_id], " +
                                    "[sitdt] AS situacaodt, " +
                                    "'' AS sitmotivo, " +
                                    "'' AS login, '' AS password, '' AS vset, " +
                                    "[observ] " +
                                "FROM [fornecedores] WHERE [contrib] = @pnif";
                            break;
                        default:
                            // Reads entidades directly and matches on its nif column, with no
                            // renaming needed.
                            command.CommandText =
                                "SELECT " +
                                    "[id], " +
                                    "[codigo], " +
                                    "[nome], " +
                                    "[nomecom], " +
                                    "[abrev], " +
                                    "[nif], " +
                                    "[bi], " +
                                    "[bidt], " +
                                    "[biarquivo], " +
                                    "[nascdt], " +
                                    "[nasclocal], " +
                                    "[nacionalidade], " +
                                    "[estadocivil_id], " +
                                    "[genero_id], " +
                                    "[mecanog], " +
                                    "[cargo], " +
                                    "[pais], " +
                                    "[foto], " +
                                    "[website], " +
                                    "[niss], " +
                                    "[banco_id], " +
                                    "[bancobalcao], " +
                                    "[bancoconta], " +
                                    "[iban], " +
                                    "[desdedt], " +
                                    "[situacao_id], " +
                                    "[situacaodt], " +
                                    "[sitmotivo], " +
                                    "[login], " +
                                    "[password], " +
                                    "[vset], " +
                                    "[observ] " +
                                "FROM [entidades] WHERE [nif] = @pnif";
                            break;
                    }


                    command.Parameters.AddWithValue("@pentclasse_id", entclasse_id);
                    // Trim runs on the result of numbersOnly. The match is exact equality, so no
                    // partial or prefix matching of tax numbers takes place.
                    command.Parameters.AddWithValue("@pnif",  nif_.Trim());

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        // This mapping does not fetch EnderecoDefault, so objects returned here
                        // keep whatever value T's constructor gave that property.
                        if ((dr != null) && (dr.HasRows))
                        {
                            // Criar a entidade
                            objT = new T();

                            // As in the other lookups, every matching row overwrites the same
                            // object, so with duplicate tax numbers the last row read wins.
                            while (dr.Read())
                            {
                                // TipoDefault records the class letter here too, as the code
                                // lookup does.
                                objT.TipoDefault = entclasse_id;
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                objT.codigo = dr["codigo"].toString();
                                objT.nome = dr["nome"].toString();
                                objT.nomecom = dr["nomecom"].toString();
                                objT.abrev = dr["abrev"].toString();
                                objT.nif = dr["nif"].toString();
                                objT.bi = dr["bi"].toString();
                                objT.bidt = dr.IsDBNull(dr.GetOrdinal("bidt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("bidt"));
                                objT.biarquivo = dr["biarquivo"].toString();
                                objT.nascdt = dr.IsDBNull(dr.GetOrdinal("nascdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("nascdt"));
                                objT.nasclocal = dr["nasclocal"].toString();
                                objT.nacionalidade = dr["nacionalidade"].toString();
                                objT.estadocivil_id = dr.IsDBNull(dr.GetOrdinal("estadocivil_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("estadocivil_id"));
                                objT.genero_id = dr["genero_id"].toInt();
                                objT.mecanog = dr["mecanog"].toString();
                                objT.cargo = dr["cargo"].toString();
                                objT.pais = dr["pais"].toString();
                                objT.foto = dr["foto"].toString();
                                objT.website = dr["website"].toString();
                                objT.niss = dr["niss"].toString();
                                objT.banco_id = dr.IsDBNull(dr.GetOrdinal("banco_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("banco_id"));
                                objT.bancobalcao = dr["bancobalcao"].toString();
                                objT.bancoconta = dr["bancoconta"].toString();
                                objT.iban = dr["iban"].toString();
                                objT.desdedt = dr.IsDBNull(dr.GetOrdinal("desdedt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("desdedt"));
                                objT.situacao_id = dr.IsDBNull(dr.GetOrdinal("situacao_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("situacao_id"));
                                objT.situacaodt = dr.IsDBNull(dr.GetOrdinal("situacaodt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("situacaodt"));
                                objT.sitmotivo = dr["sitmotivo"].toString();
                                objT.login = dr["login"].toString();
                                objT.password = dr["password"].toString();
                                objT.vset = dr["vset"].toString();
                                objT.observ = dr["observ"].toString();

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
        /// Reports whether any entidades row has the given id by counting matches. Unlike Get it
        /// has no argument guards: the query runs even for an id of 0 or less, and the connection
        /// string goes straight to SqlConnection.
        /// </summary>
        public static bool Exists(string connectionString_, int id_)
        {
            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    command.CommandText =
                        "SELECT COUNT(*) FROM [entidades] " +
                        "WHERE [id] = @pid";

                    command.Parameters.AddWithValue("@pid", id_);

                    // ExecuteScalar returns the single COUNT value, converted with toInt, and any
                    // count above zero means the id exists.
                    return (command.ExecuteScalar().toInt() > 0);
                }
            }
        }

        /// <summary>
        /// Persists the entity through a caller-owned SqlConnectionTransaction, choosing Insert or
        /// Update by whether a row with the object's id exists. It throws before any database work
        /// when HasErrors is true. The existence check and the write that follows both use the
        /// wrapper's Connection and Transaction, so they run in the same transaction; nothing here
        /// commits or rolls back.
        /// </summary>
        public static void Save(this Entidade objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) { throw new Exception("Existem campos com valores nulos ou inválidos!"); }

            // Each of Save, Insert, Update and Delete calls Open on the wrapper itself, so Save
            // reaches Insert or Update with Open already called once.
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                // The command must be given the transaction when the connection has a pending
                // local transaction; otherwise ADO.NET refuses to execute it.
                command.Transaction = connection_.Transaction;

                command.CommandText =
                    "SELECT COUNT(*) FROM [entidades] " +
                    "WHERE [id] = @pid";

                command.Parameters.AddWithValue("@pid", objT.id);

                // IsNew is recomputed from the database rather than taken from the object. An id
                // of 0, or one whose row no longer exists, gives a count of 0 and leads to Insert.
                objT.IsNew = (command.ExecuteScalar().toInt() <= 0);
            }

            if (objT.IsNew)
            {
                // Inserir nova entidade
                Insert(objT, connection_);
            }
            else
            {
                // Actualiza a entidade
                Update(objT, connection_);
            }
        }

        public static void Insert(this Entidade objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) { throw new Exception("Existem campos com valores nulos ou inválidos!"); }

            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                // The column list and the VALUES list are positional, so the nth column receives
                // the nth parameter and both lists must change together.
                command.CommandText =
                    "INSERT INTO [entidades] (" +
                        "[codigo], " +
                        "[nome], " +
                        "[nomecom], " +
                        "[abrev], " +
                        "[nif], " +
                        "[bi], " +
                        "[bidt], " +
                        "[biarquivo], " +
                        "[nascdt], " +
                        "[nasclocal], " +
                        "[nacionalidade], " +
                        "[estadocivil_id], " +
                        "[genero_id], " +
                        "[mecanog], " +
                        "[cargo], " +
                        "[pais], " +
                        "[foto], " +
                        "[website], " +
                        "[niss], " +
                        "[banco_id], " +
                        "[bancobalcao], " +
                        "[bancoconta], " +
                        "[iban], " +
                        "[desdedt], " +
                        "[situacao_id], " +
                        "[situacaodt], " +
                        "[sitmotivo], " +
                        "[login], " +
                        "[password], " +
                        "[vset], " +
                        "[observ]" +
                    ") VALUES (" +
                        "@pcodigo, " +
                        "@pnome, " +
                        "@pnomecom, " +
                        "@pabrev, " +
                        "@pnif, " +
                        "@pbi, " +
                        "@pbidt, " +
                        "@pbiarquivo, " +
                        "@pnascdt, " +
                        "@pnasclocal, " +
                        "@pnacionalidade, " +
                        "@pestadocivil_id, " +
                        "@pgenero_id, " +
                        "@pmecanog, " +
                        "@pcargo, " +
                        "@ppais, " +
                        "@pfoto, " +
                        "@pwebsite, " +
                        "@pniss, " +
                        "@pbanco_id, " +
                        "@pbancobalcao, " +
                        "@pbancoconta, " +
                        "@piban, " +
                        "@pdesdedt, " +
                        "@psituacao_id, " +
                        "@psituacaodt, " +
                        "@psitmotivo, " +
                        "@plogin, " +
                        "@ppassword, " +
                        "@pvset, " +
                        "@pobserv" +
                    ") SELECT @@IDENTITY"; // Return the new id

                // Each value passes through toDBValue, or toDBDateTime for the nullable dates,
                // before AddWithValue. Every parameter name used in VALUES must be added here, or
                // the command fails for a missing parameter.
                command.Parameters.AddWithValue("@pcodigo", objT.codigo.toDBValue());
                command.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                command.Parameters.AddWithValue("@pnomecom", objT.nomecom.toDBValue());
                command.Parameters.AddWithValue("@pabrev", objT.abrev.toDBValue());
                command.Parameters.AddWithValue("@pnif", objT.nif.toDBValue());
                command.Parameters.AddWithValue("@pbi", objT.bi.toDBValue());
                command.Parameters.AddWithValue("@pbidt", objT.bidt.toDBDateTime());
                command.Parameters.AddWithValue("@pbiarquivo", objT.biarquivo.toDBValue());
                command.Parameters.AddWithValue("@pnascdt", objT.nascdt.toDBDateTime());
                command.Parameters.AddWithValue("@pnasclocal", objT.nasclocal.toDBValue());
                command.Parameters.AddWithValue("@pnacionalidade", objT.nacionalidade.toDBValue());
                command.Parameters.AddWithValue("@pestadocivil_id", objT.estadocivil_id.toDBValue());
                command.Parameters.AddWithValue("@pgenero_id", objT.genero_id.toDBValue());
                command.Parameters.AddWithValue("@pmecanog", objT.mecanog.toDBValue());
                command.Parameters.AddWithValue("@pcargo", objT.cargo.toDBValue());
                command.Parameters.AddWithValue("@ppais", objT.pais.toDBValue());
                command.Parameters.AddWithValue("@pfoto", objT.foto.toDBValue());
                command.Parameters.AddWithValue("@pwebsite", objT.website.toDBValue());
                command.Parameters.AddWithValue("@pniss", objT.niss.toDBValue());
                command.Parameters.AddWithValue("@pbanco_id", objT.banco_id.toDBValue());
                command.Parameters.AddWithValue("@pbancobalcao", objT.bancobalcao.toDBValue());
                command.Parameters.AddWithValue("@pbancoconta", objT.bancoconta.toDBValue());
                command.Parameters.AddWithValue("@piban", objT.iban.toDBValue());
                command.Parameters.AddWithValue("@pdesdedt", objT.desdedt.toDBDateTime());
                command.Parameters.AddWithValue("@psituacao_id", objT.situacao_id.toDBValue());
                command.Parameters.AddWithValue("@psituacaodt", objT.situacaodt.toDBDateTime());
                command.Parameters.AddWithValue("@psitmotivo", objT.sitmotivo.toDBValue());
                command.Parameters.AddWithValue("@plogin", objT.login.toDBValue());
                command.Parameters.AddWithValue("@ppassword", objT.password.toDBValue());
                command.Parameters.AddWithValue("@pvset", objT.vset.toDBValue());
                command.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());

                // Obter o último ID
                objT.id = command.ExecuteScalar().toInt();

                // Once the new id is read back, the object takes the same flag state the Get
                // methods produce: existing, in edit mode and unmodified.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Overwrites every stored column of the entidades row whose id equals objT.id with the
        /// object's current values. The affected-row count from ExecuteNonQuery is not read, so an
        /// id with no row completes without error and changes nothing. Throws before touching the
        /// database when HasErrors is true.
        /// </summary>
        public static void Update(this Entidade objT, SqlConnectionTransaction connection_)
        {
            if (objT.HasErrors) { throw new Exception("Existem campos com valores nulos ou inválidos!"); }

            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                // Each SET pairs a column with a parameter by name, so the order of this list does
                // not matter, but every name used must be added below.
                command.CommandText =
                    "UPDATE [entidades] SET " +
                        "[codigo] = @pcodigo, " +
                        "[nome] = @pnome, " +
                        "[nomecom] = @pnomecom, " +
                        "[abrev] = @pabrev, " +
                        "[nif] = @pnif, " +
                        "[bi] = @pbi, " +
                        "[bidt] = @pbidt, " +
                        "[biarquivo] = @pbiarquivo, " +
                        "[nascdt] = @pnascdt, " +
                        "[nasclocal] = @pnasclocal, " +
                        "[nacionalidade] = @pnacionalidade, " +
                        "[estadocivil_id] = @pestadocivil_id, " +
                        "[genero_id] = @pgenero_id, " +
                        "[mecanog] = @pmecanog, " +
                        "[cargo] = @pcargo, " +
                        "[pais] = @ppais, " +
                        "[foto] = @pfoto, " +
                        "[website] = @pwebsite, " +
                        "[niss] = @pniss, " +
                        "[banco_id] = @pbanco_id, " +
                        "[bancobalcao] = @pbancobalcao, " +
                        "[bancoconta] = @pbancoconta, " +
                        "[iban] = @piban, " +
                        "[desdedt] = @pdesdedt, " +
                        "[situacao_id] = @psituacao_id, " +
                        "[situacaodt] = @psituacaodt, " +
                        "[sitmotivo] = @psitmotivo, " +
                        "[login] = @plogin, " +
                        "[password] = @ppassword, " +
                        "[vset] = @pvset, " +
                        "[observ] = @pobserv " +
                        "WHERE [id] = @pid";

                // The id appears only in the WHERE clause and never in the SET list, so Update
                // cannot change a row's id.
                command.Parameters.AddWithValue("@pid", objT.id.toDBValue());
                command.Parameters.AddWithValue("@pcodigo", objT.codigo.toDBValue());
                command.Parameters.AddWithValue("@pnome", objT.nome.toDBValue());
                command.Parameters.AddWithValue("@pnomecom", objT.nomecom.toDBValue());
                command.Parameters.AddWithValue("@pabrev", objT.abrev.toDBValue());
                command.Parameters.AddWithValue("@pnif", objT.nif.toDBValue());
                command.Parameters.AddWithValue("@pbi", objT.bi.toDBValue());
                command.Parameters.AddWithValue("@pbidt", objT.bidt.toDBDateTime());
                command.Parameters.AddWithValue("@pbiarquivo", objT.biarquivo.toDBValue());
                command.Parameters.AddWithValue("@pnascdt", objT.nascdt.toDBDateTime());
                command.Parameters.AddWithValue("@pnasclocal", objT.nasclocal.toDBValue());
                command.Parameters.AddWithValue("@pnacionalidade", objT.nacionalidade.toDBValue());
                command.Parameters.AddWithValue("@pestadocivil_id", objT.estadocivil_id.toDBValue());
                command.Parameters.AddWithValue("@pgenero_id", objT.genero_id.toDBValue());
                command.Parameters.AddWithValue("@pmecanog", objT.mecanog.toDBValue());
                command.Parameters.AddWithValue("@pcargo", objT.cargo.toDBValue());
                command.Parameters.AddWithValue("@ppais", objT.pais.toDBValue());
                command.Parameters.AddWithValue("@pfoto", objT.foto.toDBValue());
                command.Parameters.AddWithValue("@pwebsite", objT.website.toDBValue());
                command.Parameters.AddWithValue("@pniss", objT.niss.toDBValue());
                command.Parameters.AddWithValue("@pbanco_id", objT.banco_id.toDBValue());
                command.Parameters.AddWithValue("@pbancobalcao", objT.bancobalcao.toDBValue());
                command.Parameters.AddWithValue("@pbancoconta", objT.bancoconta.toDBValue());
                command.Parameters.AddWithValue("@piban", objT.iban.toDBValue());
                command.Parameters.AddWithValue("@pdesdedt", objT.desdedt.toDBDateTime());
                command.Parameters.AddWithValue("@psituacao_id", objT.situacao_id.toDBValue());
                command.Parameters.AddWithValue("@psituacaodt", objT.situacaodt.toDBDateTime());
                command.Parameters.AddWithValue("@psitmotivo", objT.sitmotivo.toDBValue());
                command.Parameters.AddWithValue("@plogin", objT.login.toDBValue());
                command.Parameters.AddWithValue("@ppassword", objT.password.toDBValue());
                command.Parameters.AddWithValue("@pvset", objT.vset.toDBValue());
                command.Parameters.AddWithValue("@pobserv", objT.observ.toDBValue());

                // Execute the command and save the record
                command.ExecuteNonQuery();

                // IsNew is not touched. Save has already set it to false before calling here, but
                // a direct call keeps whatever value the object held.
                objT.IsEditMode = true;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Deletes the entidades row with the object's id inside the caller's transaction and takes
        /// the object out of edit mode. It has no HasErrors check, and an id that matches no row
        /// deletes nothing.
        /// </summary>
        public static void Delete(this Entidade objT, SqlConnectionTransaction connection_)
        {
            connection_.Open();

            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection_.Connection;
                command.Transaction = connection_.Transaction;

                command.CommandText =
                    "DELETE FROM [entidades] WHERE [id] = @pid";

                // The raw id is passed here, while Update passes it through toDBValue.
                command.Parameters.AddWithValue("@pid", objT.id);

                // Execute the command and delete the record
                command.ExecuteNonQuery();

                // The object keeps its id and field values after deletion; only the edit and
                // change flags are cleared, and IsNew is left as it was.
                objT.IsEditMode = false;
                objT.HasChanges = false;
            }
        }

        /// <summary>
        /// Proposes the next client code as one more than the highest code in the clients table,
        /// zero-padded to eight characters. Only class C is handled; any other class gets an empty
        /// string without a database call.
        /// </summary>
        public static string GetNewCodigo(string connectionString_, string entclasse_id_)
        {
            if (entclasse_id_ != "C")
            {
                return "";
            }

            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;
                    command.CommandText = "SELECT MAX([cliente]) FROM [clientes]";

                    // The MAX result is turned into text and then into an integer before one is
                    // added, so a highest code of "00000123" gives 124 and returns "00000124". MAX
                    // runs on the stored column, so if that column is text the highest value is
                    // chosen by sort order, which agrees with numeric order only while every code
                    // has the same eight-digit padding.
                    return (command.ExecuteScalar().toString().toInt() + 1).ToString().PadLeft(8, '0');
                }
            }
        }

        /// <summary>
        /// Replaces objT.tipos with a new ObservableCollection built from
        /// TipoService.GetListWithEntidade for the entidades table. The default of 0 uses the
        /// object's own id; any other value loads another entity's types into this object.
        /// </summary>
        public static void FillTipos(this Entidade objT, string connectionString_, int entidade_id_ = 0)
        {
            objT.tipos = new ObservableCollection<Tipo>(TipoService.GetListWithEntidade(
                connectionString_, 
                "entidades",
                entidade_id_ == 0 ? objT.id : entidade_id_,
                null,
                null,
                false
            ));
        }

        /// <summary>
        /// Sets objT.utilizador from UtilizadorService.Get for the object's own id, or for
        /// entidade_id_ when it is not 0. Any earlier value is replaced by whatever that service
        /// returns.
        /// </summary>
        public static void FillUtilizador(this Entidade objT, string connectionString_, int entidade_id_ = 0)
        {
            objT.utilizador = UtilizadorService.Get<Utilizador>(
                connectionString_, 
                entidade_id_ == 0 ? objT.id : entidade_id_
            );
        }

        /// <summary>
        /// Returns id, code, names, abbreviation and tax number of every entity linked to the given
        /// type id through entidades_tipos, optionally narrowed by extra conditions and ordered by
        /// an order clause. Each call opens its own connection, and an empty list comes back when
        /// nothing matches.
        /// </summary>
        public static List<EntidadeBasic> GetSmallList(string connectionString_, int tipo_id_, string where_ = null, string order_ = null)
        {
            // Only null is rejected here; an empty connection string is passed on to
            // SqlConnection.
            if (connectionString_ == null) { throw new ArgumentNullException("connectionString_"); }

            List<EntidadeBasic> ltEB = new List<EntidadeBasic>();

            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    // The type id is an int, so its text form is written straight into the
                    // statement. The caller's where_ and order_ text are appended after this WHERE
                    // clause.
                    command.CommandText = "SELECT [id], [codigo], [nomecom], [nome], [abrev], [nif] FROM [entidades] WHERE [id] IN (SELECT [entidade_id] FROM [entidades_tipos] WHERE [tipo_id]=" + tipo_id_.toString() + ")";

                    // where_ is appended as further conditions of the existing WHERE, so it must
                    // begin with a connective such as AND or OR, unless it begins with the word
                    // WHERE, which is rewritten below.
                    if (string.IsNullOrEmpty(where_) == false)
                    {
                        // Eliminar um WHERE se existir
                        if (where_.TrimStart().StartsWith("WHERE"))
                        {
                            // A leading WHERE is swapped for AND. For "  WHERE nome LIKE 'A%'",
                            // the trim gives "WHERE nome LIKE 'A%'", Substring(6) drops the five
                            // letters and the character after them, and the result is "AND nome
                            // LIKE 'A%'". The StartsWith test is case-sensitive, so a lower-case
                            // where is appended unchanged.
                            where_ = "AND " + where_.TrimStart().Substring(6);
                        }

                        command.CommandText += " " + where_;
                    }

                    if (string.IsNullOrEmpty(order_) == false)
                    {
                        // order_ is appended verbatim, so the caller supplies the ORDER BY keyword
                        // itself. It is added after where_, which keeps the clauses in valid SQL
                        // order.
                        command.CommandText += " " + order_;
                    }

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if ((dr != null) && (dr.HasRows))
                        {
                            while (dr.Read())
                            {
                                // Each row becomes its own EntidadeBasic. A NULL id becomes 0,
                                // NULL text columns become empty strings, and each entry is
                                // flagged as existing and unmodified.
                                EntidadeBasic eb = new EntidadeBasic();

                                eb.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                // GetString requires these columns to be character types; any
                                // other SQL type raises InvalidCastException here.
                                eb.codigo = dr.IsDBNull(dr.GetOrdinal("codigo")) ? "" : dr.GetString(dr.GetOrdinal("codigo"));
                                eb.nomecom = dr.IsDBNull(dr.GetOrdinal("nomecom")) ? "" : dr.GetString(dr.GetOrdinal("nomecom"));
                                eb.nome = dr.IsDBNull(dr.GetOrdinal("nome")) ? "" : dr.GetString(dr.GetOrdinal("nome"));
                                eb.abrev = dr.IsDBNull(dr.GetOrdinal("abrev")) ? "" : dr.GetString(dr.GetOrdinal("abrev"));
                                eb.nif = dr.IsDBNull(dr.GetOrdinal("nif")) ? "" : dr.GetString(dr.GetOrdinal("nif"));

                                eb.IsNew = false;
                                eb.IsEditMode = true;
                                eb.HasChanges = false;

                                ltEB.Add(eb);
                            }
                        }
                    }
                }
            }

            return ltEB;
        }

        /// <summary>
        /// Same list as the overload above, but selects the type by its code. The nested query maps
        /// the code to type ids in tipos, then to entity ids through entidades_tipos, and the code
        /// is sent as a parameter.
        /// </summary>
        public static List<EntidadeBasic> GetSmallList(string connectionString_, string tipo_codigo_, string where_ = null, string order_ = null)
        {
            if (connectionString_ == null) { throw new ArgumentNullException("connectionString_"); }

            List<EntidadeBasic> ltEB = new List<EntidadeBasic>();

            using (SqlConnection connection = new SqlConnection(connectionString_))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    command.CommandText = "SELECT [id], [codigo], [nomecom], [nome], [abrev], [nif] FROM [entidades] WHERE [id] IN (SELECT [entidade_id] FROM [entidades_tipos] WHERE [tipo_id] IN (SELECT [id] FROM [tipos] WHERE [codigo]=@ptipo_codigo))";

                    // A null type code is sent as an empty string, because a parameter whose value
                    // is a plain null counts as not supplied and makes the command fail.
                    command.Parameters.AddWithValue("@ptipo_codigo", tipo_codigo_ ?? "");

                    if (string.IsNullOrEmpty(where_) == false)
                    {
                        // Eliminar um WHERE se existir
                        if (where_.TrimStart().StartsWith("WHERE"))
                        {
                            // Same WHERE-to-AND rewrite as the id-based overload, with the same
                            // case-sensitive test and six-character cut.
                            where_ = "AND " + where_.TrimStart().Substring(6);
                        }

                        command.CommandText += " " + where_;
                    }

                    if (string.IsNullOrEmpty(order_) == false)
                    {
                        // Appended last and verbatim, as in the other overload, so the caller
                        // includes ORDER BY.
                        command.CommandText += " " + order_;
                    }

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        if ((dr != null) && (dr.HasRows))
                        {
                            while (dr.Read())
                            {
                                EntidadeBasic eb = new EntidadeBasic();

                                eb.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                eb.codigo = dr.IsDBNull(dr.GetOrdinal("codigo")) ? "" : dr.GetString(dr.GetOrdinal("codigo"));
                                eb.nomecom = dr.IsDBNull(dr.GetOrdinal("nomecom")) ? "" : dr.GetString(dr.GetOrdinal("nomecom"));
                                eb.nome = dr.IsDBNull(dr.GetOrdinal("nome")) ? "" : dr.GetString(dr.GetOrdinal("nome"));
                                eb.abrev = dr.IsDBNull(dr.GetOrdinal("abrev")) ? "" : dr.GetString(dr.GetOrdinal("abrev"));
                                eb.nif = dr.IsDBNull(dr.GetOrdinal("nif")) ? "" : dr.GetString(dr.GetOrdinal("nif"));

                                eb.IsNew = false;
                                eb.IsEditMode = true;
                                eb.HasChanges = false;

                                ltEB.Add(eb);
                            }
                        }
                    }
                }
            }

            return ltEB;
        }

        /// <summary>
        /// Lists clients that have at least one contact containing an @ sign, one entry per such
        /// contact, ordered by client code. The join links clients to contatos by client code. The
        /// conditions on T2 in the WHERE clause drop clients without such a contact row, and a
        /// client with several qualifying contacts appears several times.
        /// </summary>
        public static List<EntidadeBasic> GetClientesEmailsList(string _connectionString)
        {
            List<EntidadeBasic> ltEB = new List<EntidadeBasic>();

            using (SqlConnection connection = new SqlConnection(_connectionString))
            {
                connection.Open();

                using (SqlCommand command = new SqlCommand())
                {
                    command.Connection = connection;

                    // Literals fill id, abrev, telefone, fax and telemovel, so every entry has id
                    // 0 and empty phone fields; only the code, names, tax number and contact text
                    // come from the tables.
                    command.CommandText = "SELECT 0 AS id, [cliente], [nomecom], [nome], '' AS abrev, '' AS telefone, '' AS fax, '' AS telemovel, T2.[contato], [contrib] AS nif FROM [clientes] T1 LEFT JOIN [contatos] T2 ON (T1.[cliente]=T2.[entidade]) WHERE T2.[entclasse_id]='C' AND CHARINDEX('@', T2.[contato]) > 0 ORDER BY T1.[cliente]";

                    using (SqlDataReader dr = command.ExecuteReader())
                    {
                        // No HasRows check is used here. Read returns false at once on an empty
                        // result, so the list is simply returned empty.
                        while (dr.Read())
                        {
                            EntidadeBasic eb = new EntidadeBasic();

                            eb.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                            // The client code goes into codigo, as the client queries of the Get
                            // methods do when they alias cliente to codigo.
                            eb.codigo = dr.IsDBNull(dr.GetOrdinal("cliente")) ? "" : dr.GetString(dr.GetOrdinal("cliente"));
                            eb.nomecom = dr.IsDBNull(dr.GetOrdinal("nomecom")) ? "" : dr.GetString(dr.GetOrdinal("nomecom"));
                            eb.nome = dr.IsDBNull(dr.GetOrdinal("nome")) ? "" : dr.GetString(dr.GetOrdinal("nome"));
                            eb.abrev = dr.IsDBNull(dr.GetOrdinal("abrev")) ? "" : dr.GetString(dr.GetOrdinal("abrev"));
                            eb.nif = dr.IsDBNull(dr.GetOrdinal("nif")) ? "" : dr.GetString(dr.GetOrdinal("nif"));
                            eb.telefone = dr.IsDBNull(dr.GetOrdinal("telefone")) ? "" : dr.GetString(dr.GetOrdinal("telefone"));
                            eb.fax = dr.IsDBNull(dr.GetOrdinal("fax")) ? "" : dr.GetString(dr.GetOrdinal("fax"));
                            eb.telemovel = dr.IsDBNull(dr.GetOrdinal("telemovel")) ? "" : dr.GetString(dr.GetOrdinal("telemovel"));
                            // The contact text becomes the email, lower-cased with the current
                            // culture's rules and read through toString rather than the IsDBNull
                            // pattern.
                            eb.email = dr["contato"].toString().ToLower();

                            eb.IsNew = false;
                            eb.IsEditMode = true;
                            eb.HasChanges = false;

                            ltEB.Add(eb);
                        }
                    }
                }
            }

            // The caller always receives a list, never null, whether or not any client qualified.
            return ltEB;
        }
    }
}
