/*
 * Reads and writes document header rows in a SQL Server table whose name is the string
 * GlobalHelper.ano returns for a date followed by "doccab". It also fills DocumentoCabecalho
 * objects from a document type, an entity, the header's lines and its payment records. Loading
 * goes through Get (by id) or GetList: both copy each column by name into the model, with a NULL
 * default chosen per type. Writing goes through Save, which counts rows carrying the header's id
 * to choose between Insert and Update. Writing methods take a SqlConnectionTransaction, so header,
 * lines, payments and the stock procedure can share one transaction, and Insert must run first
 * because it assigns the id the others key on.
 */
#region libraries
using System;
using System.Collections.Generic;
using System.Data.SqlClient;

using symeNex.Helpers;
using symeNex.Enumerators;
using symeNex.Models;

using selneRix.Models;
#endregion

namespace selneRix.Services.Sql {
    /// <summary>
    /// Static helper class that holds no fields. Each method receives its connection string or
    /// SqlConnectionTransaction as a parameter, so nothing is carried from one call to the next.
    /// Most writing members are extension methods on DocumentoCabecalho, so a caller can chain
    /// header.Save(tx), header.SaveLinhas(tx), header.SaveMeiosPagamento(tx) and
    /// header.Atualiza(tx) on one wrapper.
    /// </summary>
    public static class DocumentoCabecalhoService {
        #region Básico (Sql Server)
        #region Novo
        /// <summary>
        /// Returns the stored header for id_ when Get finds it, otherwise a freshly constructed T.
        /// Get returns null for a blank connection string or an id of zero or less, so New with id_
        /// 0 yields a default instance without opening any connection. Only the loaded path sets
        /// IsNew false, IsEditMode true and HasChanges false. The fallback instance keeps whatever
        /// values T's parameterless constructor gives those flags.
        /// </summary>
        public static T New<T>(string connectionString_, DateTime datatrabalho_, int id_) where T : DocumentoCabecalho, new() {
            //OBTEM O OBJETO
            T objT = Get<T>(connectionString_, datatrabalho_, id_);
            // A null result covers two different cases: Get's validation rejected the arguments,
            // or no row matched the id. Both are treated the same way here and produce a new T
            // instead of propagating null to the caller.
            if (objT == null) objT = new T();
            // The caller always receives an object, so a null check is not needed after New. The
            // caller must instead inspect the returned object (its id or its flags) to learn
            // whether anything was actually loaded.
            return objT;
        }
        #endregion
        #region Obter
        /// <summary>
        /// Loads one header row by primary key into a T. The date only chooses the table. The row
        /// itself is matched solely by [id], so the same id in another period's table is a
        /// different record. Returns null when validation fails or no row matches, so direct
        /// callers must check for null. Every column is read by name through GetOrdinal or the
        /// reader indexer, so the index numbers in the comments below are labels only; the SELECT
        /// order can change without breaking the mapping.
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, int id_) where T : DocumentoCabecalho, new() {
            #region Validacoes
            // A blank or whitespace connection string, or an id of 0 or below, returns null before
            // a connection is opened. For example, Get(cs, d, 0) returns null, and New turns that
            // into an empty T.
            if (String.IsNullOrWhiteSpace(connectionString_) || id_ <= 0) return null;
            #endregion
            //CRICAO DO OBJECTO
            T objT = null;
            //ABRE LIGACAO A BASE DE DADOS
            using(var connection = new SqlConnection(connectionString_)) {
                // This connection is created, opened and disposed inside the call. Get therefore
                // runs outside any SqlConnectionTransaction a caller may be holding open, and
                // cannot be used to read back work done within that transaction.
                connection.Open();
                //CRIA COMANDOS E EXECUTA
                using(var cmd = new SqlCommand()) {
                    // The command uses only the local connection, and no transaction is attached,
                    // because none exists on this connection.
                    cmd.Connection = connection;
                    // The table name is concatenated from GlobalHelper.ano's result for
                    // datatrabalho_ plus "doccab". A header is found only when the date passed
                    // selects the same table it was saved into; Insert, Update and Delete use
                    // objT_.data for that choice. The id itself is sent as the parameter @pid, so
                    // only the table prefix is built into the text.
                    string sqlselect = 
                        "SELECT " + 
                        //0 [id], 
                        "[id], " + 
                        //1 [data], 
                        "[data], " +
                        //2 [aberturadt], 
                        "[aberturadt], " + 
                        //3 [aberturauser], 
                        "[aberturauser], " +
                        //4 [aberturaobserv], 
                        "[aberturaobserv], " + 
                        //5 [fechodt], 
                        "[fechodt], " +
                        //6 [fechouser], 
                        "[fechouser], " +
                        //7 [fechoobserv], 
                        "[fechoobserv], " +
                        //8 [documento], 
                        "[documento], " +
                        //9 [numero], 
                        "[numero], " + 
                        //10 [serie], 
                        "[serie], " +
                        //11 [abrev], 
                        "[abrev], " + 
                        //12 [desig], 
                        "[desig], " +
                        //13 [desigfiscal], 
                        "[desigfiscal], " +
                        //14 [cc], 
                        "[cc], " +
                        //15 [scc], 
                        "[scc], " +
                        //16 [caixa], 
                        "[caixa], " +
                        //17 [cxsessao_id], 
                        "[cxsessao_id], " +
                        //18 [cxdbcr], 
                        "[cxdbcr], " +
                        //19 [cxmov_id], 
                        "[cxmov_id], " + 
                        //20 [turno], 
                        "[turno], " +
                        //21 [sessao_id], 
                        "[sessao_id], " +
                        //22 [posto_id], 
                        "[posto_id], " +
                        //23 [mesa_id], 
                        "[mesa_id], " +
                        //24 [entclasse_id], 
                        "[entclasse_id], " +
                        //25 [forcli], 
                        "[forcli], " + 
                        //26 [forclinome], 
                        "[forclinome], " + 
                        //27 [forcliest], 
                        "[forcliest], " + 
                        //28 [forclimor1], 
                        "[forclimor1], " + 
                        //29 [forclimor2], 
                        "[forclimor2], " + 
                        //30 [forclipost], 
                        "[forclipost], " +
                        //31 [forcliloc], 
                        "[forcliloc], " +
                        //32 [forclinipc], 
                        "[forclinipc], " +
                        //33 [vend], 
                        "[vend], " +
                        //34 [vendnome], 
                        "[vendnome], " +
                        //35 [vencdt], 
                        "[vencdt], " +
                        //36 [cdcargainv], 
                        "[cdcargainv], " +
                        //37 [cargaend], 
                        "[cargaend], " +
                        //38 [dtcarga], 
                        "[dtcarga], " +
                        //39 [cargarua], 
                        "[cargarua], " +
                        //40 [cargaporta], 
                        "[cargaporta], " +
                        //41 [cargamora], 
                        "[cargamora], " +
                        //42 [cargacodp], 
                        "[cargacodp], " +
                        //43 [lcarga], 
                        "[lcarga], " +
                        //44 [cargadist], 
                        "[cargadist], " +
                        //45 [cargapais], 
                        "[cargapais], " +
                        //46 [dcargaend], 
                        "[dcargaend], " +
                        //47 [dtdescarga], 
                        "[dtdescarga], " +
                        //48 [dcargarua], 
                        "[dcargarua], " +
                        //49 [dcargaporta], 
                        "[dcargaporta], " +
                        //50 [dcargamora], 
                        "[dcargamora], " +
                        //51 [dcargacodp], 
                        "[dcargacodp], " +
                        //52 [ldescarga], 
                        "[ldescarga], " +
                        //53 [dcargadist], 
                        "[dcargadist], " +
                        //54 [dcargapais], 
                        "[dcargapais], " +
                        //55 [mexp], 
                        "[mexp], " +
                        //56 [veiculo_id], 
                        "[veiculo_id], " +
                        //57 [veiculoklm], 
                        "[veiculoklm], " +
                        //58 [veiculo_matricula], 
                        "[veiculo_matricula], " +
                        //59 [totiliq], 
                        "[totiliq], " +
                        //60 [totdes], 
                        "[totdes], " +
                        //61 [totdesv], 
                        "[totdesv], " +
                        //62 [dfincod], 
                        "[dfincod], " +
                        //63 [dfindesig], 
                        "[dfindesig], " +
                        //64 [dfindias], 
                        "[dfindias], " +
                        //65 [dfintx], 
                        "[dfintx], " +
                        //66 [dfintot], 
                        "[dfintot], " +
                        //67 [totcom], 
                        "[totcom], " +
                        //68 [totliq], 
                        "[totliq], " +
                        //69 [totimp], 
                        "[totimp], " +
                        //70 [totliqirs], 
                        "[totliqirs], " +
                        //71 [totirs], 
                        "[totirs], " +
                        //72 [totarred], 
                        "[totarred], " +
                        //73 [total], 
                        "[total], " +
                        //74 [ivaregime_id], 
                        "[ivaregime_id], " +
                        //75 [iva], 
                        "[iva], " +
                        //76 [docrefdt], 
                        "[docrefdt], " + 
                        //77 [docrefid], 
                        "[docrefid], " +
                        //78 [docref], 
                        "[docref], " +
                        //79 [docrefob], 
                        "[docrefob], " +
                        //80 [tipo], 
                        "[tipo], " +
                        //81 [ntc], 
                        "[ntc], " +
                        //82 [emitido], 
                        "[emitido], " + 
                        //83 [ligado], 
                        "[ligado], " +
                        //84 [integ], 
                        "[integ], " +
                        //85 [arred], 
                        "[arred], " +
                        //86 [sto], 
                        "[sto], " +
                        //87 [act], 
                        "[act], " +
                        //88 [stosituacao], 
                        "[stosituacao], " +
                        //89 [stositdt], 
                        "[stositdt], " +
                        //90 [stositmot], 
                        "[stositmot], " +
                        //91 [stosituser], 
                        "[stosituser], " +
                        //92 [ori], 
                        "[ori], " +
                        //93 [autofatura], 
                        "[autofatura], " +
                        //94 [docsituacao], 
                        "[docsituacao], " +
                        //95 [docsitdt], 
                        "[docsitdt], " +
                        //96 [docsitmot], 
                        "[docsitmot], " +
                        //97 [docsituser], 
                        "[docsituser], " +
                        //98 [docori], 
                        "[docori], " +
                        //99 [hashdt], 
                        "[hashdt], " +
                        //100 [hashstring], 
                        "[hashstring], " +
                        //101 [hash], 
                        "[hash], " +
                        //102 [hashchildid], 
                        "[hashchildid], " +
                        //103 [hashcontrol], 
                        "[hashcontrol], " +
                        //104 [observ], 
                        "[observ], " + 
                        //105 [consol]
                        "[consol] " +
                        //--
                        "FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "doccab] WHERE [id] = @pid";
                    cmd.CommandText = sqlselect;
                    // The int id is bound by value. Parameter names in this class always carry a
                    // "p" prefix, and the SQL text must use exactly the same name.
                    cmd.Parameters.AddWithValue("@pid", id_);
                    // The reader exists only inside this using block, so all values must be copied
                    // into objT before it closes. No reader or connection outlives the method.
                    using(var dr = cmd.ExecuteReader()) {
                        // HasRows decides whether an object is created at all. With no matching
                        // row, objT stays null and the method returns null rather than an empty
                        // instance, which is the signal New relies on.
                        if (dr != null && dr.HasRows) {
                            //INSTANCIA
                            objT = new T();
                            // Every row read writes into the same objT. If more than one row
                            // matched, each Read would overwrite the previous values and the last
                            // row's values would remain.
                            while (dr.Read()) {
                                //CARREGA OS CAMPOS
                                //0 [id], 
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                //1 [data], 
                                objT.data = dr.IsDBNull(dr.GetOrdinal("data")) ? datatrabalho_ : dr.GetDateTime(dr.GetOrdinal("data"));
                                //2 [aberturadt], 
                                objT.aberturadt = dr.IsDBNull(dr.GetOrdinal("aberturadt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("aberturadt"));
                                //3 [aberturauser], 
                                objT.aberturauser = GlobalHelper.toString(dr["aberturauser"]);
                                //4 [aberturaobserv], 
                                objT.aberturaobserv = GlobalHelper.toString(dr["aberturaobserv"]);
                                //5 [fechodt], 
                                objT.fechodt = dr.IsDBNull(dr.GetOrdinal("fechodt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("fechodt"));
                                //6 [fechouser], 
                                objT.fechouser = GlobalHelper.toString(dr["fechouser"]);
                                //7 [fechoobserv], 
                                objT.fechoobserv = GlobalHelper.toString(dr["fechoobserv"]);
                                //8 [documento], 
                                objT.documento = GlobalHelper.toString(dr["documento"]);
                                //9 [numero], 
                                objT.numero = dr.IsDBNull(dr.GetOrdinal("numero")) ? 0 : dr.GetInt32(dr.GetOrdinal("numero")); 
                                //10 [serie], 
                                objT.serie = GlobalHelper.toString(dr["serie"]);
                                //11 [abrev], 
                                objT.abrev = GlobalHelper.toString(dr["abrev"]);
                                //12 [desig], 
                                objT.desig = GlobalHelper.toString(dr["desig"]);
                                //13 [desigfiscal], 
                                objT.desigfiscal = GlobalHelper.toString(dr["desigfiscal"]);
                                //14 [cc], 
                                objT.cc = !dr.IsDBNull(dr.GetOrdinal("cc")) && dr.GetBoolean(dr.GetOrdinal("cc"));
                                //15 [scc], 
                                objT.scc = GlobalHelper.toString(dr["scc"]);
                                //16 [caixa], 
                                objT.caixa = dr.IsDBNull(dr.GetOrdinal("caixa")) ? 0 : dr.GetInt32(dr.GetOrdinal("caixa"));
                                //17 [cxsessao_id], 
                                objT.cxsessao_id = dr.IsDBNull(dr.GetOrdinal("cxsessao_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("cxsessao_id"));
                                //18 [cxdbcr], 
                                objT.cxdbcr = GlobalHelper.toString(dr["cxdbcr"]);
                                //19 [cxmov_id], 
                                objT.cxmov_id = dr.IsDBNull(dr.GetOrdinal("cxmov_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("cxmov_id"));
                                //20 [turno], 
                                objT.turno = dr.IsDBNull(dr.GetOrdinal("turno")) ? 0 : dr.GetInt32(dr.GetOrdinal("turno"));
                                //21 [sessao_id], 
                                objT.sessao_id = dr.IsDBNull(dr.GetOrdinal("sessao_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("sessao_id"));
                                //22 [posto_id], 
                                objT.posto_id = dr.IsDBNull(dr.GetOrdinal("posto_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("posto_id"));
                                //23 [mesa_id], 
                                objT.mesa_id = dr.IsDBNull(dr.GetOrdinal("mesa_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("mesa_id"));
                                //24 [entclasse_id], 
                                objT.entclasse_id = GlobalHelper.toString(dr["entclasse_id"]);
                                //25 [forcli], 
                                objT.forcli = GlobalHelper.toString(dr["forcli"]);
                                //26 [forclinome], 
                                objT.forclinome = GlobalHelper.toString(dr["forclinome"]);
                                //27 [forcliest], 
                                objT.forcliest = GlobalHelper.toString(dr["forcliest"]);
                                //28 [forclimor1], 
                                objT.forclimor1 = GlobalHelper.toString(dr["forclimor1"]);
                                //29 [forclimor2], 
                                objT.forclimor2 = GlobalHelper.toString(dr["forclimor2"]);
                                //30 [forclipost], 
                                objT.forclipost = GlobalHelper.toString(dr["forclipost"]);
                                //31 [forcliloc], 
                                objT.forcliloc = GlobalHelper.toString(dr["forcliloc"]);
                                //32 [forclinipc], 
                                objT.forclinipc = GlobalHelper.toString(dr["forclinipc"]);
                                //33 [vend], 
                                objT.vend = GlobalHelper.toString(dr["vend"]);
                                //34 [vendnome], 
                                objT.vendnome = GlobalHelper.toString(dr["vendnome"]);
                                //35 [vencdt], 
                                objT.vencdt = dr.IsDBNull(dr.GetOrdinal("vencdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("vencdt"));
                                //36 [cdcargainv], 
                                objT.cdcargainv = !dr.IsDBNull(dr.GetOrdinal("cdcargainv")) && dr.GetBoolean(dr.GetOrdinal("cdcargainv"));
                                //37 [cargaend], 
                                objT.cargaend = GlobalHelper.toString(dr["cargaend"]);
                                //38 [dtcarga], 
                                objT.dtcarga = dr.IsDBNull(dr.GetOrdinal("dtcarga")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("dtcarga"));
                                //39 [cargarua], 
                                objT.cargarua = GlobalHelper.toString(dr["cargarua"]);
                                //40 [cargaporta], 
                                objT.cargaporta = GlobalHelper.toString(dr["cargaporta"]);
                                //41 [cargamora], 
                                objT.cargamora = GlobalHelper.toString(dr["cargamora"]);
                                //42 [cargacodp], 
                                objT.cargacodp = GlobalHelper.toString(dr["cargacodp"]);
                                //43 [lcarga], 
                                objT.lcarga = GlobalHelper.toString(dr["lcarga"]);
                                //44 [cargadist], 
                                objT.cargadist = GlobalHelper.toString(dr["cargadist"]);
                                //45 [cargapais], 
                                objT.cargapais = GlobalHelper.toString(dr["cargapais"]);
                                //46 [dcargaend], 
                                objT.dcargaend = GlobalHelper.toString(dr["dcargaend"]);
                                //47 [dtdescarga], 
                                objT.dtdescarga = dr.IsDBNull(dr.GetOrdinal("dtdescarga")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("dtdescarga"));
                                //48 [dcargarua], 
                                objT.dcargarua = GlobalHelper.toString(dr["dcargarua"]);
                                //49 [dcargaporta], 
                                objT.dcargaporta = GlobalHelper.toString(dr["dcargaporta"]);
                                //50 [dcargamora], 
                                objT.dcargamora = GlobalHelper.toString(dr["dcargamora"]);
                                //51 [dcargacodp], 
                                objT.dcargacodp = GlobalHelper.toString(dr["dcargacodp"]);
                                //52 [ldescarga], 
                                objT.ldescarga = GlobalHelper.toString(dr["ldescarga"]);
                                //53 [dcargadist], 
                                objT.dcargadist = GlobalHelper.toString(dr["dcargadist"]);
                                //54 [dcargapais]
                                objT.dcargapais = GlobalHelper.toString(dr["dcargapais"]);
                                //55 [mexp], 
                                objT.mexp = GlobalHelper.toString(dr["mexp"]);
                                //56 [veiculo_id], 
                                objT.veiculo_id = dr.IsDBNull(dr.GetOrdinal("veiculo_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("veiculo_id"));
                                //57 [veiculoklm], 
                                objT.veiculoklm = GlobalHelper.toString(dr["veiculoklm"]);
                                //58 [veiculo_matricula], 
                                objT.veiculo_matricula = GlobalHelper.toString(dr["veiculo_matricula"]);
                                //59 [totiliq], 
                                objT.totiliq = dr.IsDBNull(dr.GetOrdinal("totiliq")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totiliq"));
                                //60 [totdes], 
                                objT.totdes = dr.IsDBNull(dr.GetOrdinal("totdes")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totdes"));
                                //61 [totdesv], 
                                objT.totdesv = dr.IsDBNull(dr.GetOrdinal("totdesv")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totdesv"));
                                //62 [dfincod], 
                                objT.dfincod = GlobalHelper.toString(dr["dfincod"]);
                                //63 [dfindesig], 
                                objT.dfindesig = GlobalHelper.toString(dr["dfindesig"]);
                                //64 [dfindias], 
                                objT.dfindias = dr.IsDBNull(dr.GetOrdinal("dfindias")) ? 0 : dr.GetInt32(dr.GetOrdinal("dfindias"));
                                //65 [dfintx], 
                                objT.dfintx = dr.IsDBNull(dr.GetOrdinal("dfintx")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("dfintx"));
                                //66 [dfintot], 
                                objT.dfintot = dr.IsDBNull(dr.GetOrdinal("dfintot")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("dfintot"));
                                //67 [totcom], 
                                objT.totcom = dr.IsDBNull(dr.GetOrdinal("totcom")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totcom"));
                                //68 [totliq], 
                                objT.totliq = dr.IsDBNull(dr.GetOrdinal("totliq")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totliq"));
                                //69 [totimp], 
                                objT.totimp = dr.IsDBNull(dr.GetOrdinal("totimp")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totimp"));
                                //70 [totliqirs], 
                                objT.totliqirs = dr.IsDBNull(dr.GetOrdinal("totliqirs")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totliqirs"));
                                //71 [totirs], 
                                objT.totirs = dr.IsDBNull(dr.GetOrdinal("totirs")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totirs"));
                                //72 [totarred], 
                                objT.totarred = dr.IsDBNull(dr.GetOrdinal("totarred")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totarred"));
                                //73 [total], 
                                objT.total = dr.IsDBNull(dr.GetOrdinal("total")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("total"));
                                //74 [ivaregime_id], 
                                objT.ivaregime_id = dr.IsDBNull(dr.GetOrdinal("ivaregime_id")) ? (byte)0 : dr.GetByte(dr.GetOrdinal("ivaregime_id"));
                                //75 [iva], 
                                objT.ivasituacao = GlobalHelper.toEnum(dr["iva"], IvaSituacao.Nenhum);
                                //76 [docrefdt], 
                                objT.docrefdt = dr.IsDBNull(dr.GetOrdinal("docrefdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("docrefdt"));
                                //77 [docrefid], 
                                objT.docrefid = dr.IsDBNull(dr.GetOrdinal("docrefid")) ? 0 : dr.GetInt32(dr.GetOrdinal("docrefid"));
                                //78 [docref], 
                                objT.docref = GlobalHelper.toString(dr["docref"]);
                                //79 [docrefob], 
                                objT.docrefob = GlobalHelper.toString(dr["docrefob"]);
                                //80 [tipo], 
                                objT.tipo = GlobalHelper.toString(dr["tipo"]);
                                //81 [ntc], 
                                objT.ntc = !dr.IsDBNull(dr.GetOrdinal("ntc")) && dr.GetBoolean(dr.GetOrdinal("ntc"));
                                //82 [emitido], 
                                objT.emitido = dr.IsDBNull(dr.GetOrdinal("emitido")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("emitido"));
                                //83 [ligado], 
                                objT.ligado = !dr.IsDBNull(dr.GetOrdinal("ligado")) && dr.GetBoolean(dr.GetOrdinal("ligado"));
                                //84 [integ], 
                                objT.integ = dr.IsDBNull(dr.GetOrdinal("integ")) ? 0 : dr.GetInt32(dr.GetOrdinal("integ"));
                                //85 [arred], 
                                objT.arred = GlobalHelper.toString(dr["arred"]);
                                //86 [sto], 
                                objT.sto = !dr.IsDBNull(dr.GetOrdinal("sto")) && dr.GetBoolean(dr.GetOrdinal("sto"));
                                //87 [act], 
                                objT.act = !dr.IsDBNull(dr.GetOrdinal("act")) && dr.GetBoolean(dr.GetOrdinal("act"));
                                //88 [stosituacao], 
                                objT.stosituacao = GlobalHelper.toString(dr["stosituacao"]);
                                //89 [stositdt], 
                                objT.stositdt = dr.IsDBNull(dr.GetOrdinal("stositdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("stositdt"));
                                //90 [stositmot], 
                                objT.stositmot = GlobalHelper.toString(dr["stositmot"]);
                                //91 [stosituser], 
                                objT.stosituser = GlobalHelper.toString(dr["stosituser"]);
                                //92 [ori], 
                                objT.ori = GlobalHelper.toString(dr["ori"]);
                                //93 [autofatura], 
                                objT.autofatura = dr.IsDBNull(dr.GetOrdinal("autofatura")) ? (byte)0 : dr.GetByte(dr.GetOrdinal("autofatura"));
                                //94 [docsituacao], 
                                objT.situacao = GlobalHelper.toString(dr["docsituacao"]);
                                //95 [docsitdt], 
                                objT.sitdt = dr.IsDBNull(dr.GetOrdinal("docsitdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("docsitdt"));
                                //96 [docsitmot], 
                                objT.sitmot = GlobalHelper.toString(dr["docsitmot"]);
                                //97 [docsituser], 
                                objT.situser = GlobalHelper.toString(dr["docsituser"]);
                                //98 [docori], 
                                objT.docori = GlobalHelper.toString(dr["docori"]);
                                //99 [hashdt], 
                                objT.hashdt = dr.IsDBNull(dr.GetOrdinal("hashdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("hashdt"));
                                //100 [hashstring], 
                                objT.hashstring = GlobalHelper.toString(dr["hashstring"]);
                                //101 [hash], 
                                objT.hash = GlobalHelper.toString(dr["hash"]);
                                //102 [hashchildid], 
                                objT.hashchildid = dr.IsDBNull(dr.GetOrdinal("hashchildid")) ? 0 : dr.GetInt32(dr.GetOrdinal("hashchildid"));
                                //103 [hashcontrol], 
                                objT.hashcontrol = dr.IsDBNull(dr.GetOrdinal("hashcontrol")) ? (Int16)0 : dr.GetInt16(dr.GetOrdinal("hashcontrol"));
                                //104 [observ], 
                                objT.observ = GlobalHelper.toString(dr["observ"]);
                                //105 [consol]
                                objT.consol = dr.IsDBNull(dr.GetOrdinal("consol")) ? 0 : dr.GetInt32(dr.GetOrdinal("consol"));
                                // These three flags are set after every column has been copied, so
                                // the returned object ends up marked as an existing, unchanged
                                // record in edit mode whatever the property setters did during
                                // loading. NULL handling above differs by type: integers and
                                // decimals become 0, booleans false, nullable dates null, and
                                // [data] falls back to datatrabalho_. Text goes through
                                // GlobalHelper.toString. [iva] is stored in ivasituacao through
                                // GlobalHelper.toEnum. The [docsit*] columns are stored in
                                // situacao, sitdt, sitmot and situser.
                                objT.IsNew = false;
                                // IsEditMode true together with IsNew false is the state that
                                // marks an object as coming from the database. The instance New
                                // creates when nothing is found never passes through here.
                                objT.IsEditMode = true;
                                objT.HasChanges = false;
                            }
                        }
                    }
                }
            }
            //RETURN
            return objT;
        }
        #endregion
        #region Get By Documento
        /// <summary>
        /// Builds a header template for a document code; it does not load a stored header, and no
        /// doccab row is read. Returns null for a null or empty documento_. Otherwise it returns a
        /// new T whose date fields are preset to datatrabalho_ and whose document-type fields come
        /// from FillWithDocumento. If FillWithDocumento finds no document, the object is still
        /// returned, with the dates set and everything else at T's defaults.
        /// </summary>
        public static T Get<T>(string connectionString_, DateTime datatrabalho_, string documento_) where T : DocumentoCabecalho, new() {
            //Criação do objecto
            T objT = null;
            //Executa a consulta se o documento não vai vazio
            if (!String.IsNullOrEmpty(documento_)) {
                // The working date is stored on the new object before FillWithDocumento runs. That
                // method derives its lookup argument from objT_.data, so the date has to be in
                // place first.
                objT = new T();
                //Cria obj t
                objT.data = datatrabalho_;
                // vencdt, dtcarga and dtdescarga are nullable in the model; Get assigns null to
                // them when their columns are NULL. A template here starts all three at the
                // working date instead of leaving them empty.
                objT.vencdt = datatrabalho_;
                objT.dtcarga = datatrabalho_;
                // After these assignments the template has four dates equal to datatrabalho_. id
                // stays at T's default, so saving it through Save takes the insert path.
                objT.dtdescarga = datatrabalho_;
                //Consulta
                FillWithDocumento(objT, connectionString_, documento_);
            }
            //RETURN
            return objT;
        }
        #endregion
        #region Bolleano
        /// <summary>
        /// Reports whether a header with id_ exists in the table selected by datatrabalho_. It uses
        /// SELECT COUNT(*), so no row data is transferred. Unlike Get it has no guard clause: any
        /// id_, including 0, is sent to the server and simply yields false when no row matches. It
        /// opens its own connection, as Get does, rather than using a caller's transaction.
        /// </summary>
        public static bool Exists(string connectionString_, DateTime datatrabalho_, int id_) {
            // The connection and the command below are both disposed when the method returns,
            // including the early return from inside the nested using blocks.
            using (var connection = new SqlConnection(connectionString_)) {
                connection.Open();
                using (var cmd = new SqlCommand()) {
                    string sqlselect =
                        "SELECT COUNT(*) " +
                        "FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "doccab] WHERE [id] = @pid";
                    // The command is wired to the local connection only after the SQL text is
                    // built. The order of these assignments does not matter, as long as all of
                    // them happen before ExecuteScalar.
                    cmd.Connection = connection;
                    cmd.CommandText = sqlselect;
                    cmd.Parameters.AddWithValue("@pid", id_);
                    // ExecuteScalar returns the single COUNT value. GlobalHelper.toInt converts
                    // it, and any count of 1 or more gives true; COUNT(*) never returns NULL, so
                    // the conversion always receives a number.
                    return GlobalHelper.toInt(cmd.ExecuteScalar()) > 0;
                }
            }
        }
        #endregion
        #region Guardar Novo ou Editado
        /// <summary>
        /// Persists a header through the caller's connection wrapper. It asks the database whether
        /// the id already exists instead of trusting the object's own IsNew flag, and then chooses
        /// INSERT or UPDATE. HasErrors is checked first, and an Exception is thrown before any SQL
        /// runs. Example: an object with id 0 finds no row, so IsNew becomes true and Insert
        /// assigns a new id. An object loaded by Get finds its row and is updated in place.
        /// </summary>
        public static void Save(this DocumentoCabecalho objT_, SqlConnectionTransaction connection_) {
            #region Validacoes
            // HasErrors is evaluated by the model. Here it is only read, and a true value stops
            // the save with a generic Exception before Open is called.
            if (objT_.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            #endregion
            //IDENTICA SE E' UMA NOVO REGISTO
            connection_.Open();
            // The existence check runs on connection_.Connection with connection_.Transaction
            // attached, so it sees rows this same transaction inserted earlier. SqlClient requires
            // a command on a connection with a pending local transaction to carry that
            // transaction, otherwise ExecuteScalar throws InvalidOperationException.
            using (var cmd = new SqlCommand()) {
                // The table is chosen from objT_.data, so the header's date must be correct before
                // saving. Insert and Update use the same date for their table name, so the check
                // and the write target the same table.
                string sqlselect =
                    "SELECT COUNT(*) " +
                    "FROM [" + GlobalHelper.ano(objT_.data, 2) + "doccab] WHERE [id] = @pid";
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = sqlselect;
                // The current id is sent unchanged. For a header never saved it is 0, which gives
                // a count of 0 unless a row with id 0 exists.
                cmd.Parameters.AddWithValue("@pid", objT_.id);
                // A count of zero or less marks the object as new. The flag is overwritten on
                // every call, so a value the caller set beforehand has no influence on the branch
                // below.
                objT_.IsNew = GlobalHelper.toInt(cmd.ExecuteScalar()) <= 0;
            }
            // Insert and Update each repeat the HasErrors check and call connection_.Open() again
            // before building their own command on the same wrapper.
            if (objT_.IsNew)
                objT_.Insert(connection_);
            else
                objT_.Update(connection_);
        }
        /// <summary>
        /// Saves a header as a brand-new document and never issues an UPDATE. It requires a
        /// document code and clears the new-record state through ClearIsNew. It then asks
        /// DocumentoService.GetNewNumero, on the same wrapper, for the code, number and series,
        /// copies them onto the header and inserts it. The HasErrors check happens only inside
        /// Insert, after the number has already been requested.
        /// </summary>
        public static void SaveNew(this DocumentoCabecalho objT_, SqlConnectionTransaction connection_) {
            #region Validações
            // The code is the input GetNewNumero needs. A null or empty documento stops the method
            // before ClearIsNew or any database call.
            if (String.IsNullOrEmpty(objT_.documento)) throw new Exception("Não foi definido o codigo do documento.");
            #endregion
            //Estabelece como registo novo
            objT_.ClearIsNew();
            //Obtem Numero e Serie
            DocumentoIdAT doc = DocumentoService.GetNewNumero(connection_, objT_.data, objT_.documento);
            // A null result from GetNewNumero aborts the save. documento, numero and serie on the
            // object keep their previous values, because they are only assigned after this check.
            if(doc==null) throw new Exception("Erro ao obter numero para o documento.");
            // documento is replaced by the code GetNewNumero returns, so the stored code is that
            // result rather than necessarily the caller's value. numero and serie are overwritten
            // the same way.
            objT_.documento = doc.Codigo;
            objT_.numero = doc.Numero;
            // numero, serie and documento are all set before Insert, so the INSERT writes the
            // numbering just obtained in the same transaction.
            objT_.serie = doc.Serie;
            //Guarda o cabeçalho
            objT_.Insert(connection_);
        }
        #endregion
        #region Insert
        public static void Insert(this DocumentoCabecalho objT_,  SqlConnectionTransaction connection_) {
            #region Validacoes
            // Validation happens before Open, so an invalid object never reaches the server, and
            // the wrapper is not opened on its behalf.
            if (objT_.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            #endregion
            //ABRE LIGACAO A BASE DE DADOS
            connection_.Open();
            //CRIA COMANDOS E EXECUTA
            using (var cmd = new SqlCommand()) {
                // Connection and Transaction both come from the wrapper, so the insert joins the
                // caller's transaction when there is one. When Transaction is null, the statement
                // runs on its own.
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The column list and the VALUES list must stay in the same order and the same
                // count: 105 columns, with id left out because the server generates it. Adding a
                // column means adding it to both lists and adding a matching named parameter
                // below; otherwise SQL Server rejects the batch when it executes.
                string sqlinsert = 
                    "INSERT INTO [" + GlobalHelper.ano(objT_.data, 2) + "doccab] (" +
                        //1 [data], 
                        "[data], " +
                        //2 [aberturadt], 
                        "[aberturadt], " +
                        //3 [aberturauser], 
                        "[aberturauser], " +
                        //4 [aberturaobserv], 
                        "[aberturaobserv], " +
                        //5 [fechodt], 
                        "[fechodt], " +
                        //6 [fechouser], 
                        "[fechouser], " +
                        //7 [fechoobserv], 
                        "[fechoobserv], " +
                        //8 [documento], 
                        "[documento], " +
                        //9 [numero], 
                        "[numero], " + 
                        //10 [serie], 
                        "[serie], " +
                        //11 [abrev], 
                        "[abrev], " + 
                        //12 [desig], 
                        "[desig], " +
                        //13 [desigfiscal], 
                        "[desigfiscal], " +
                        //14 [cc], 
                        "[cc], " +
                        //15 [scc], 
                        "[scc], " +
                        //16 [caixa], 
                        "[caixa], " +
                        //17 [cxsessao_id], 
                        "[cxsessao_id], " +
                        //18 [cxdbcr], 
                        "[cxdbcr], " +
                        //19 [cxmov_id], 
                        "[cxmov_id], " + 
                        //20 [turno], 
                        "[turno], " +
                        //21 [sessao_id], 
                        "[sessao_id], " +
                        //22 [posto_id], 
                        "[posto_id], " +
                        //23 [mesa_id], 
                        "[mesa_id], " +
                        //24 [entclasse_id], 
                        "[entclasse_id], " +
                        //25 [forcli], 
                        "[forcli], " + 
                        //26 [forclinome], 
                        "[forclinome], " + 
                        //27 [forcliest], 
                        "[forcliest], " + 
                        //28 [forclimor1], 
                        "[forclimor1], " + 
                        //29 [forclimor2], 
                        "[forclimor2], " + 
                        //30 [forclipost], 
                        "[forclipost], " +
                        //31 [forcliloc], 
                        "[forcliloc], " +
                        //32 [forclinipc], 
                        "[forclinipc], " +
                        //33 [vend], 
                        "[vend], " +
                        //34 [vendnome], 
                        "[vendnome], " +
                        //35 [vencdt], 
                        "[vencdt], " +
                        //36 [cdcargainv], 
                        "[cdcargainv], " +
                        //37 [cargaend], 
                        "[cargaend], " +
                        //38 [dtcarga], 
                        "[dtcarga], " +
                        //39 [cargarua], 
                        "[cargarua], " +
                        //40 [cargaporta], 
                        "[cargaporta], " +
                        //41 [cargamora], 
                        "[cargamora], " +
                        //42 [cargacodp], 
                        "[cargacodp], " +
                        //43 [lcarga], 
                        "[lcarga], " +
                        //44 [cargadist], 
                        "[cargadist], " +
                        //45 [cargapais], 
                        "[cargapais], " +
                        //46 [dcargaend], 
                        "[dcargaend], " +
                        //47 [dtdescarga], 
                        "[dtdescarga], " +
                        //48 [dcargarua], 
                        "[dcargarua], " +
                        //49 [dcargaporta], 
                        "[dcargaporta], " +
                        //50 [dcargamora], 
                        "[dcargamora], " +
                        //51 [dcargacodp], 
                        "[dcargacodp], " +
                        //52 [ldescarga], 
                        "[ldescarga], " +
                        //53 [dcargadist], 
                        "[dcargadist], " +
                        //54 [dcargapais], 
                        "[dcargapais], " +
                        //55 [mexp], 
                        "[mexp], " +
                        //56 [veiculo_id], 
                        "[veiculo_id], " +
                        //57 [veiculoklm], 
                        "[veiculoklm], " +
                        //58 [veiculo_matricula], 
                        "[veiculo_matricula], " +
                        //59 [totiliq], 
                        "[totiliq], " +
                        //60 [totdes], 
                        "[totdes], " +
                        //61 [totdesv], 
                        "[totdesv], " +
                        //62 [dfincod], 
                        "[dfincod], " +
                        //63 [dfindesig], 
                        "[dfindesig], " +
                        //64 [dfindias], 
                        "[dfindias], " +
                        //65 [dfintx], 
                        "[dfintx], " +
                        //66 [dfintot], 
                        "[dfintot], " +
                        //67 [totcom], 
                        "[totcom], " +
                        //68 [totliq], 
                        "[totliq], " +
                        //69 [totimp], 
                        "[totimp], " +
                        //70 [totliqirs], 
                        "[totliqirs], " +
                        //71 [totirs], 
                        "[totirs], " +
                        //72 [totarred], 
                        "[totarred], " +
                        //73 [total], 
                        "[total], " +
                        //74 [ivaregime_id], 
                        "[ivaregime_id], " +
                        //75 [iva], 
                        "[iva], " +
                        //76 [docrefdt], 
                        "[docrefdt], " + 
                        //77 [docrefid], 
                        "[docrefid], " +
                        //78 [docref], 
                        "[docref], " +
                        //79 [docrefob], 
                        "[docrefob], " +
                        //80 [tipo], 
                        "[tipo], " +
                        //81 [ntc], 
                        "[ntc], " +
                        //82 [emitido], 
                        "[emitido], " + 
                        //83 [ligado], 
                        "[ligado], " +
                        //84 [integ], 
                        "[integ], " +
                        //85 [arred], 
                        "[arred], " +
                        //86 [sto], 
                        "[sto], " +
                        //87 [act], 
                        "[act], " +
                        //88 [stosituacao], 
                        "[stosituacao], " +
                        //89 [stositdt], 
                        "[stositdt], " +
                        //90 [stositmot], 
                        "[stositmot], " +
                        //91 [stosituser], 
                        "[stosituser], " +
                        //92 [ori], 
                        "[ori], " +
                        //93 [autofatura], 
                        "[autofatura], " +
                        //94 [docsituacao], 
                        "[docsituacao], " +
                        //95 [docsitdt], 
                        "[docsitdt], " +
                        //96 [docsitmot], 
                        "[docsitmot], " +
                        //97 [docsituser], 
                        "[docsituser], " +
                        //98 [docori], 
                        "[docori], " +
                        //99 [hashdt], 
                        "[hashdt], " +
                        //100 [hashstring], 
                        "[hashstring], " +
                        //101 [hash], 
                        "[hash], " +
                        //102 [hashchildid], 
                        "[hashchildid], " +
                        //103 [hashcontrol], 
                        "[hashcontrol], " +
                        //104 [observ], 
                        "[observ], " + 
                        //105 [consol]
                        "[consol]) " +
                    //VALORES
                    "VALUES (@pdata, @paberturadt, @paberturauser, @paberturaobserv, @pfechodt, @pfechouser, @pfechoobserv, @pdocumento, @pnumero, @pserie, @pabrev, @pdesig, @pdesigfiscal, @pcc, @pscc, @pcaixa, @pcxsessao_id, @pcxdbcr, @pcxmov_id, @pturno, @psessao_id, @pposto_id, @pmesa_id, @pentclasse_id, @pforcli, @pforclinome, @pforcliest, @pforclimor1, @pforclimor2, @pforclipost, @pforcliloc, @pforclinipc, @pvend, @pvendnome, @pvencdt, @pcdcargainv, @pcargaend, @pdtcarga, @pcargarua, @pcargaporta, @pcargamora, @pcargacodp, @plcarga, @pcargadist, @pcargapais, @pdcargaend, @pdtdescarga, @pdcargarua, @pdcargaporta, @pdcargamora, @pdcargacodp, @pldescarga, @pdcargadist, @pdcargapais, @pmexp, @pveiculo_id, @pveiculoklm, @pveiculo_matricula, @ptotiliq, @ptotdes, @ptotdesv, @pdfincod, @pdfindesig, @pdfindias, @pdfintx, @pdfintot, @ptotcom, @ptotliq, @ptotimp, @ptotliqirs, @ptotirs, @ptotarred, @ptotal, @pivaregime_id, @piva, @pdocrefdt, @pdocrefid, @pdocref, @pdocrefob, @ptipo, @pntc, @pemitido, @pligado, @pinteg, @parred, @psto, @pact, @pstosituacao, @pstositdt, @pstositmot, @pstosituser, @pori, @pautofatura, @pdocsituacao, @pdocsitdt, @pdocsitmot, @pdocsituser, @pdocori, @phashdt, @phashstring, @phash, @phashchildid, @phashcontrol, @pobserv, @pconsol) " +
                    //Obter o ID do registo inserido
                    "SELECT @@IDENTITY";                        
                // Parameters are bound by name, so their order here need not match the VALUES
                // list. Date fields go through GlobalHelper.toDBDateTime and all other fields
                // through GlobalHelper.toDBValue. Model-to-column renames shared with Update:
                // ivasituacao is written to [iva], and situacao, sitdt, sitmot and situser are
                // written to [docsituacao], [docsitdt], [docsitmot] and [docsituser].
                cmd.CommandText = sqlinsert;
                //1 [data], 
                cmd.Parameters.AddWithValue("@pdata", GlobalHelper.toDBDateTime(objT_.data));
                //2 [aberturadt], 
                cmd.Parameters.AddWithValue("@paberturadt", GlobalHelper.toDBDateTime(objT_.aberturadt));
                //3 [aberturauser], 
                cmd.Parameters.AddWithValue("@paberturauser", GlobalHelper.toDBValue(objT_.aberturauser));
                //4 [aberturaobserv], 
                cmd.Parameters.AddWithValue("@paberturaobserv", GlobalHelper.toDBValue(objT_.aberturaobserv));
                //5 [fechodt], 
                cmd.Parameters.AddWithValue("@pfechodt", GlobalHelper.toDBDateTime(objT_.fechodt));
                //6 [fechouser], 
                cmd.Parameters.AddWithValue("@pfechouser", GlobalHelper.toDBValue(objT_.fechouser));
                //7 [fechoobserv], 
                cmd.Parameters.AddWithValue("@pfechoobserv", GlobalHelper.toDBValue(objT_.fechoobserv));
                //8 [documento], 
                cmd.Parameters.AddWithValue("@pdocumento", GlobalHelper.toDBValue(objT_.documento));
                //9 [numero], 
                cmd.Parameters.AddWithValue("@pnumero", GlobalHelper.toDBValue(objT_.numero));
                //10 [serie], 
                cmd.Parameters.AddWithValue("@pserie", GlobalHelper.toDBValue(objT_.serie));
                //11 [abrev], 
                cmd.Parameters.AddWithValue("@pabrev", GlobalHelper.toDBValue(objT_.abrev));
                //12 [desig], 
                cmd.Parameters.AddWithValue("@pdesig", GlobalHelper.toDBValue(objT_.desig));
                //13 [desigfiscal], 
                cmd.Parameters.AddWithValue("@pdesigfiscal", GlobalHelper.toDBValue(objT_.desigfiscal));
                //14 [cc], 
                cmd.Parameters.AddWithValue("@pcc", GlobalHelper.toDBValue(objT_.cc));
                //15 [scc], 
                cmd.Parameters.AddWithValue("@pscc", GlobalHelper.toDBValue(objT_.scc));
                //16 [caixa], 
                cmd.Parameters.AddWithValue("@pcaixa", GlobalHelper.toDBValue(objT_.caixa));
                //17 [cxsessao_id], 
                cmd.Parameters.AddWithValue("@pcxsessao_id", GlobalHelper.toDBValue(objT_.cxsessao_id));
                //18 [cxdbcr], 
                cmd.Parameters.AddWithValue("@pcxdbcr", GlobalHelper.toDBValue(objT_.cxdbcr));
                //19 [cxmov_id], 
                cmd.Parameters.AddWithValue("@pcxmov_id", GlobalHelper.toDBValue(objT_.cxmov_id));
                //20 [turno], 
                cmd.Parameters.AddWithValue("@pturno", GlobalHelper.toDBValue(objT_.turno));
                //21 [sessao_id], 
                cmd.Parameters.AddWithValue("@psessao_id", GlobalHelper.toDBValue(objT_.sessao_id));
                //22 [posto_id], 
                cmd.Parameters.AddWithValue("@pposto_id", GlobalHelper.toDBValue(objT_.posto_id));
                //23 [mesa_id], 
                cmd.Parameters.AddWithValue("@pmesa_id", GlobalHelper.toDBValue(objT_.mesa_id));
                //24 [entclasse_id], 
                cmd.Parameters.AddWithValue("@pentclasse_id", GlobalHelper.toDBValue(objT_.entclasse_id));
                //25 [forcli], 
                cmd.Parameters.AddWithValue("@pforcli", GlobalHelper.toDBValue(objT_.forcli));
                //26 [forclinome], 
                cmd.Parameters.AddWithValue("@pforclinome", GlobalHelper.toDBValue(objT_.forclinome));
                //27 [forcliest], 
                cmd.Parameters.AddWithValue("@pforcliest", GlobalHelper.toDBValue(objT_.forcliest));
                //28 [forclimor1], 
                cmd.Parameters.AddWithValue("@pforclimor1", GlobalHelper.toDBValue(objT_.forclimor1));
                //29 [forclimor2], 
                cmd.Parameters.AddWithValue("@pforclimor2", GlobalHelper.toDBValue(objT_.forclimor2));
                //30 [forclipost], 
                cmd.Parameters.AddWithValue("@pforclipost", GlobalHelper.toDBValue(objT_.forclipost));
                //31 [forcliloc], 
                cmd.Parameters.AddWithValue("@pforcliloc", GlobalHelper.toDBValue(objT_.forcliloc));
                //32 [forclinipc], 
                cmd.Parameters.AddWithValue("@pforclinipc", GlobalHelper.toDBValue(objT_.forclinipc));
                //33 [vend], 
                cmd.Parameters.AddWithValue("@pvend", GlobalHelper.toDBValue(objT_.vend));
                //34 [vendnome], 
                cmd.Parameters.AddWithValue("@pvendnome", GlobalHelper.toDBValue(objT_.vendnome));
                //35 [vencdt], 
                cmd.Parameters.AddWithValue("@pvencdt", GlobalHelper.toDBDateTime(objT_.vencdt));
                //36 [cdcargainv], 
                cmd.Parameters.AddWithValue("@pcdcargainv", GlobalHelper.toDBValue(objT_.cdcargainv));
                //37 [cargaend], 
                cmd.Parameters.AddWithValue("@pcargaend", GlobalHelper.toDBValue(objT_.cargaend));
                //38 [dtcarga], 
                cmd.Parameters.AddWithValue("@pdtcarga", GlobalHelper.toDBDateTime(objT_.dtcarga));
                //39 [cargarua], 
                cmd.Parameters.AddWithValue("@pcargarua", GlobalHelper.toDBValue(objT_.cargarua));
                //40 [cargaporta], 
                cmd.Parameters.AddWithValue("@pcargaporta", GlobalHelper.toDBValue(objT_.cargaporta));
                //41 [cargamora], 
                cmd.Parameters.AddWithValue("@pcargamora", GlobalHelper.toDBValue(objT_.cargamora));
                //42 [cargacodp], 
                cmd.Parameters.AddWithValue("@pcargacodp", GlobalHelper.toDBValue(objT_.cargacodp));
                //43 [lcarga], 
                cmd.Parameters.AddWithValue("@plcarga", GlobalHelper.toDBValue(objT_.lcarga));
                //44 [cargadist], 
                cmd.Parameters.AddWithValue("@pcargadist", GlobalHelper.toDBValue(objT_.cargadist));
                //45 [cargapais], 
                cmd.Parameters.AddWithValue("@pcargapais", GlobalHelper.toDBValue(objT_.cargapais));
                //46 [dcargaend], 
                cmd.Parameters.AddWithValue("@pdcargaend", GlobalHelper.toDBValue(objT_.dcargaend));
                //47 [dtdescarga], 
                cmd.Parameters.AddWithValue("@pdtdescarga", GlobalHelper.toDBDateTime(objT_.dtdescarga));
                //48 [dcargarua], 
                cmd.Parameters.AddWithValue("@pdcargarua", GlobalHelper.toDBValue(objT_.dcargarua));
                //49 [dcargaporta], 
                cmd.Parameters.AddWithValue("@pdcargaporta", GlobalHelper.toDBValue(objT_.dcargaporta));
                //50 [dcargamora], 
                cmd.Parameters.AddWithValue("@pdcargamora", GlobalHelper.toDBValue(objT_.dcargamora));
                //51 [dcargacodp], 
                cmd.Parameters.AddWithValue("@pdcargacodp", GlobalHelper.toDBValue(objT_.dcargacodp));
                //52 [ldescarga], 
                cmd.Parameters.AddWithValue("@pldescarga", GlobalHelper.toDBValue(objT_.ldescarga));
                //53 [dcargadist], 
                cmd.Parameters.AddWithValue("@pdcargadist", GlobalHelper.toDBValue(objT_.dcargadist));
                //54 [dcargapais], 
                cmd.Parameters.AddWithValue("@pdcargapais", GlobalHelper.toDBValue(objT_.dcargapais));
                //55 [mexp], 
                cmd.Parameters.AddWithValue("@pmexp", GlobalHelper.toDBValue(objT_.mexp));
                //56 [veiculo_id], 
                cmd.Parameters.AddWithValue("@pveiculo_id", GlobalHelper.toDBValue(objT_.veiculo_id));
                //57 [veiculoklm], 
                cmd.Parameters.AddWithValue("@pveiculoklm", GlobalHelper.toDBValue(objT_.veiculoklm));
                //58 [veiculo_matricula], 
                cmd.Parameters.AddWithValue("@pveiculo_matricula", GlobalHelper.toDBValue(objT_.veiculo_matricula));
                //59 [totiliq], 
                cmd.Parameters.AddWithValue("@ptotiliq", GlobalHelper.toDBValue(objT_.totiliq));
                //60 [totdes], 
                cmd.Parameters.AddWithValue("@ptotdes", GlobalHelper.toDBValue(objT_.totdes));
                //61 [totdesv], 
                cmd.Parameters.AddWithValue("@ptotdesv", GlobalHelper.toDBValue(objT_.totdesv));
                //62 [dfincod], 
                cmd.Parameters.AddWithValue("@pdfincod", GlobalHelper.toDBValue(objT_.dfincod));
                //63 [dfindesig], 
                cmd.Parameters.AddWithValue("@pdfindesig", GlobalHelper.toDBValue(objT_.dfindesig));
                //64 [dfindias], 
                cmd.Parameters.AddWithValue("@pdfindias", GlobalHelper.toDBValue(objT_.dfindias));
                //65 [dfintx], 
                cmd.Parameters.AddWithValue("@pdfintx", GlobalHelper.toDBValue(objT_.dfintx));
                //66 [dfintot], 
                cmd.Parameters.AddWithValue("@pdfintot", GlobalHelper.toDBValue(objT_.dfintot));
                //67 [totcom], 
                cmd.Parameters.AddWithValue("@ptotcom", GlobalHelper.toDBValue(objT_.totcom));
                //68 [totliq], 
                cmd.Parameters.AddWithValue("@ptotliq", GlobalHelper.toDBValue(objT_.totliq));
                //69 [totimp], 
                cmd.Parameters.AddWithValue("@ptotimp", GlobalHelper.toDBValue(objT_.totimp));
                //70 [totliqirs], 
                cmd.Parameters.AddWithValue("@ptotliqirs", GlobalHelper.toDBValue(objT_.totliqirs));
                //71 [totirs], 
                cmd.Parameters.AddWithValue("@ptotirs", GlobalHelper.toDBValue(objT_.totirs));
                //72 [totarred], 
                cmd.Parameters.AddWithValue("@ptotarred", GlobalHelper.toDBValue(objT_.totarred));
                //73 [total], 
                cmd.Parameters.AddWithValue("@ptotal", GlobalHelper.toDBValue(objT_.total));
                //74 [ivaregime_id], 
                cmd.Parameters.AddWithValue("@pivaregime_id", GlobalHelper.toDBValue(objT_.ivaregime_id));
                //75 [iva], 
                cmd.Parameters.AddWithValue("@piva", GlobalHelper.toDBValue(objT_.ivasituacao));
                //76 [docrefdt], 
                cmd.Parameters.AddWithValue("@pdocrefdt", GlobalHelper.toDBDateTime(objT_.docrefdt));
                //77 [docrefid], 
                cmd.Parameters.AddWithValue("@pdocrefid", GlobalHelper.toDBValue(objT_.docrefid));
                //78 [docref], 
                cmd.Parameters.AddWithValue("@pdocref", GlobalHelper.toDBValue(objT_.docref));
                //79 [docrefob], 
                cmd.Parameters.AddWithValue("@pdocrefob", GlobalHelper.toDBValue(objT_.docrefob));
                //80 [tipo], 
                cmd.Parameters.AddWithValue("@ptipo", GlobalHelper.toDBValue(objT_.tipo));
                //81 [ntc], 
                cmd.Parameters.AddWithValue("@pntc", GlobalHelper.toDBValue(objT_.ntc));
                //82 [emitido], 
                cmd.Parameters.AddWithValue("@pemitido", GlobalHelper.toDBValue(objT_.emitido));
                //83 [ligado], 
                cmd.Parameters.AddWithValue("@pligado", GlobalHelper.toDBValue(objT_.ligado));
                //84 [integ], 
                cmd.Parameters.AddWithValue("@pinteg", GlobalHelper.toDBValue(objT_.integ));
                //85 [arred], 
                cmd.Parameters.AddWithValue("@parred", GlobalHelper.toDBValue(objT_.arred));
                //86 [sto], 
                cmd.Parameters.AddWithValue("@psto", GlobalHelper.toDBValue(objT_.sto));
                //87 [act], 
                cmd.Parameters.AddWithValue("@pact", GlobalHelper.toDBValue(objT_.act));
                //88 [stosituacao], 
                cmd.Parameters.AddWithValue("@pstosituacao", GlobalHelper.toDBValue(objT_.stosituacao));
                //89 [stositdt], 
                cmd.Parameters.AddWithValue("@pstositdt", GlobalHelper.toDBDateTime(objT_.stositdt));
                //90 [stositmot], 
                cmd.Parameters.AddWithValue("@pstositmot", GlobalHelper.toDBValue(objT_.stositmot));
                //91 [stosituser], 
                cmd.Parameters.AddWithValue("@pstosituser", GlobalHelper.toDBValue(objT_.stosituser));
                //92 [ori], 
                cmd.Parameters.AddWithValue("@pori", GlobalHelper.toDBValue(objT_.ori));
                //93 [autofatura], 
                cmd.Parameters.AddWithValue("@pautofatura", GlobalHelper.toDBValue(objT_.autofatura));
                //94 [docsituacao], 
                cmd.Parameters.AddWithValue("@pdocsituacao", GlobalHelper.toDBValue(objT_.situacao));
                //95 [docsitdt], 
                cmd.Parameters.AddWithValue("@pdocsitdt", GlobalHelper.toDBDateTime(objT_.sitdt));
                //96 [docsitmot], 
                cmd.Parameters.AddWithValue("@pdocsitmot", GlobalHelper.toDBValue(objT_.sitmot));
                //97 [docsituser], 
                cmd.Parameters.AddWithValue("@pdocsituser", GlobalHelper.toDBValue(objT_.situser));
                //98 [docori], 
                cmd.Parameters.AddWithValue("@pdocori", GlobalHelper.toDBValue(objT_.docori));
                //99 [hashdt], 
                cmd.Parameters.AddWithValue("@phashdt", GlobalHelper.toDBDateTime(objT_.hashdt));
                //100 [hashstring], 
                cmd.Parameters.AddWithValue("@phashstring", GlobalHelper.toDBValue(objT_.hashstring));
                //101 [hash], 
                cmd.Parameters.AddWithValue("@phash", GlobalHelper.toDBValue(objT_.hash));
                //102 [hashchildid], 
                cmd.Parameters.AddWithValue("@phashchildid", GlobalHelper.toDBValue(objT_.hashchildid));
                //103 [hashcontrol], 
                cmd.Parameters.AddWithValue("@phashcontrol", GlobalHelper.toDBValue(objT_.hashcontrol));
                //104 [observ], 
                cmd.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT_.observ));
                //105 [consol]
                cmd.Parameters.AddWithValue("@pconsol", GlobalHelper.toDBValue(objT_.consol));
                //OBTEM O NOVO ID
                objT_.id = GlobalHelper.toInt(cmd.ExecuteScalar());
                // SetStatus is called only when the command has no transaction. Inside a
                // transaction the object's status is left as it was, so a later rollback finds the
                // object in the state it had before this call. The new id is assigned in both
                // cases.
                if (cmd.Transaction == null)
                    objT_.SetStatus();
            }
        }
        #endregion
        #region Update
        /// <summary>
        /// Overwrites all 105 non-key columns of the row whose [id] equals objT_.id, in the table
        /// selected by objT_.data. If no row matches, ExecuteNonQuery affects zero rows and no
        /// error is raised; Save avoids that case by checking existence first. Changing objT_.data
        /// to a date that selects another table makes the UPDATE target that other table; it does
        /// not move the row.
        /// </summary>
        public static void Update(this DocumentoCabecalho objT_, SqlConnectionTransaction connection_) {
            #region Validacoes
            // Same validation as Insert, repeated so that a direct call to Update is covered too,
            // not only calls through Save.
            if (objT_.HasErrors)
                throw new Exception("Existem campos com valores nulos ou inválidos!");
            #endregion
            //ABRE LIGACAO A BASE DE DADOS
            connection_.Open();
            //CRIA COMANDOS E EXECUTA
            using (var cmd = new SqlCommand()) {
                // Command wiring is identical to Insert, so a Save call runs its existence check
                // and its write in the same transaction.
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The SET list uses the same parameter names as Insert, so the binding block below
                // mirrors Insert's block plus @pid for the WHERE clause. A column added to Insert
                // must also be added here, or Update will leave it at its old value.
                string sqlupdate =
                    "UPDATE [" + GlobalHelper.ano(objT_.data, 2) + "doccab] " +
                    "SET " +
                        //1 [data], 
                        "[data] = @pdata, " +
                        //2 [aberturadt], 
                        "[aberturadt] = @paberturadt, " +
                        //3 [aberturauser], 
                        "[aberturauser] = @paberturauser, " +
                        //4 [aberturaobserv], 
                        "[aberturaobserv] = @paberturaobserv, " +
                        //5 [fechodt], 
                        "[fechodt] = @pfechodt, " +
                        //6 [fechouser], 
                        "[fechouser] = @pfechouser, " +
                        //7 [fechoobserv], 
                        "[fechoobserv] = @pfechoobserv, " +
                        //8 [documento], 
                        "[documento] = @pdocumento, " +
                        //9 [numero], 
                        "[numero] = @pnumero, " + 
                        //10 [serie], 
                        "[serie] = @pserie, " +
                        //11 [abrev], 
                        "[abrev] = @pabrev, " + 
                        //12 [desig], 
                        "[desig] = @pdesig, " +
                        //13 [desigfiscal], 
                        "[desigfiscal] = @pdesigfiscal, " +
                        //14 [cc], 
                        "[cc] = @pcc, " +
                        //15 [scc], 
                        "[scc] = @pscc, " +
                        //16 [caixa], 
                        "[caixa] = @pcaixa, " +
                        //17 [cxsessao_id], 
                        "[cxsessao_id] = @pcxsessao_id, " +
                        //18 [cxdbcr], 
                        "[cxdbcr] = @pcxdbcr, " +
                        //19 [cxmov_id], 
                        "[cxmov_id] = @pcxmov_id, " + 
                        //20 [turno], 
                        "[turno] = @pturno, " +
                        //21 [sessao_id], 
                        "[sessao_id] = @psessao_id, " +
                        //22 [posto_id], 
                        "[posto_id] = @pposto_id, " +
                        //23 [mesa_id], 
                        "[mesa_id] = @pmesa_id, " +
                        //24 [entclasse_id], 
                        "[entclasse_id] = @pentclasse_id, " +
                        //25 [forcli], 
                        "[forcli] = @pforcli, " + 
                        //26 [forclinome], 
                        "[forclinome] = @pforclinome, " + 
                        //27 [forcliest], 
                        "[forcliest] = @pforcliest, " + 
                        //28 [forclimor1], 
                        "[forclimor1] = @pforclimor1, " + 
                        //29 [forclimor2], 
                        "[forclimor2] = @pforclimor2, " + 
                        //30 [forclipost], 
                        "[forclipost] = @pforclipost, " +
                        //31 [forcliloc], 
                        "[forcliloc] = @pforcliloc, " +
                        //32 [forclinipc], 
                        "[forclinipc] = @pforclinipc, " +
                        //33 [vend], 
                        "[vend] = @pvend, " +
                        //34 [vendnome], 
                        "[vendnome] = @pvendnome, " +
                        //35 [vencdt], 
                        "[vencdt] = @pvencdt, " +
                        //36 [cdcargainv], 
                        "[cdcargainv] = @pcdcargainv, " +
                        //37 [cargaend], 
                        "[cargaend] = @pcargaend, " +
                        //38 [dtcarga], 
                        "[dtcarga] = @pdtcarga, " +
                        //39 [cargarua], 
                        "[cargarua] = @pcargarua, " +
                        //40 [cargaporta], 
                        "[cargaporta] = @pcargaporta, " +
                        //41 [cargamora], 
                        "[cargamora] = @pcargamora, " +
                        //42 [cargacodp], 
                        "[cargacodp] = @pcargacodp, " +
                        //43 [lcarga], 
                        "[lcarga] = @plcarga, " +
                        //44 [cargadist], 
                        "[cargadist] = @pcargadist, " +
                        //45 [cargapais], 
                        "[cargapais] = @pcargapais, " +
                        //46 [dcargaend], 
                        "[dcargaend] = @pdcargaend, " +
                        //47 [dtdescarga], 
                        "[dtdescarga] = @pdtdescarga, " +
                        //48 [dcargarua], 
                        "[dcargarua] = @pdcargarua, " +
                        //49 [dcargaporta], 
                        "[dcargaporta] = @pdcargaporta, " +
                        //50 [dcargamora], 
                        "[dcargamora] = @pdcargamora, " +
                        //51 [dcargacodp], 
                        "[dcargacodp] = @pdcargacodp, " +
                        //52 [ldescarga], 
                        "[ldescarga] = @pldescarga, " +
                        //53 [dcargadist], 
                        "[dcargadist] = @pdcargadist, " +
                        //54 [dcargapais], 
                        "[dcargapais] = @pdcargapais, " +
                        //55 [mexp], 
                        "[mexp] = @pmexp, " +
                        //56 [veiculo_id], 
                        "[veiculo_id] = @pveiculo_id, " +
                        //57 [veiculoklm], 
                        "[veiculoklm] = @pveiculoklm, " +
                        //58 [veiculo_matricula], 
                        "[veiculo_matricula] = @pveiculo_matricula, " +
                        //59 [totiliq], 
                        "[totiliq] = @ptotiliq, " +
                        //60 [totdes], 
                        "[totdes] = @ptotdes, " +
                        //61 [totdesv], 
                        "[totdesv] = @ptotdesv, " +
                        //62 [dfincod], 
                        "[dfincod] = @pdfincod, " +
                        //63 [dfindesig], 
                        "[dfindesig] = @pdfindesig, " +
                        //64 [dfindias], 
                        "[dfindias] = @pdfindias, " +
                        //65 [dfintx], 
                        "[dfintx] = @pdfintx, " +
                        //66 [dfintot], 
                        "[dfintot] = @pdfintot, " +
                        //67 [totcom], 
                        "[totcom] = @ptotcom, " +
                        //68 [totliq], 
                        "[totliq] = @ptotliq, " +
                        //69 [totimp], 
                        "[totimp] = @ptotimp, " +
                        //70 [totliqirs], 
                        "[totliqirs] = @ptotliqirs, " +
                        //71 [totirs], 
                        "[totirs] = @ptotirs, " +
                        //72 [totarred], 
                        "[totarred] = @ptotarred, " +
                        //73 [total], 
                        "[total] = @ptotal, " +
                        //74 [ivaregime_id], 
                        "[ivaregime_id] = @pivaregime_id, " +
                        //75 [iva], 
                        "[iva] = @piva, " +
                        //76 [docrefdt], 
                        "[docrefdt] = @pdocrefdt, " + 
                        //77 [docrefid], 
                        "[docrefid] = @pdocrefid, " +
                        //78 [docref], 
                        "[docref] = @pdocref, " +
                        //79 [docrefob], 
                        "[docrefob] = @pdocrefob, " +
                        //80 [tipo], 
                        "[tipo] = @ptipo, " +
                        //81 [ntc], 
                        "[ntc] = @pntc, " +
                        //82 [emitido], 
                        "[emitido] = @pemitido, " + 
                        //83 [ligado], 
                        "[ligado] = @pligado, " +
                        //84 [integ], 
                        "[integ] = @pinteg, " +
                        //85 [arred], 
                        "[arred] = @parred, " +
                        //86 [sto], 
                        "[sto] = @psto, " +
                        //87 [act], 
                        "[act] = @pact, " +
                        //88 [stosituacao], 
                        "[stosituacao] = @pstosituacao, " +
                        //89 [stositdt], 
                        "[stositdt] = @pstositdt, " +
                        //90 [stositmot], 
                        "[stositmot] = @pstositmot, " +
                        //91 [stosituser], 
                        "[stosituser] = @pstosituser, " +
                        //92 [ori], 
                        "[ori] = @pori, " +
                        //93 [autofatura], 
                        "[autofatura] = @pautofatura, " +
                        //94 [docsituacao], 
                        "[docsituacao] = @pdocsituacao, " +
                        //95 [docsitdt], 
                        "[docsitdt] = @pdocsitdt, " +
                        //96 [docsitmot], 
                        "[docsitmot] = @pdocsitmot, " +
                        //97 [docsituser], 
                        "[docsituser] = @pdocsituser, " +
                        //98 [docori], 
                        "[docori] = @pdocori, " +
                        //99 [hashdt], 
                        "[hashdt] = @phashdt, " +
                        //100 [hashstring], 
                        "[hashstring] = @phashstring, " +
                        //101 [hash], 
                        "[hash] = @phash, " +
                        //102 [hashchildid], 
                        "[hashchildid] = @phashchildid, " +
                        //103 [hashcontrol], 
                        "[hashcontrol] = @phashcontrol, " +
                        //104 [observ], 
                        "[observ] = @pobserv, " + 
                        //105 [consol]
                        "[consol] = @pconsol " +
                    //--
                    "WHERE [id] = @pid";
                // The command text is assigned before the parameters are added; the parameters are
                // resolved by name when the command executes.
                cmd.CommandText = sqlupdate;
                cmd.Parameters.AddWithValue("@pid", GlobalHelper.toDBValue(objT_.id));
                //1 [data], 
                cmd.Parameters.AddWithValue("@pdata", GlobalHelper.toDBDateTime(objT_.data));
                //2 [aberturadt], 
                cmd.Parameters.AddWithValue("@paberturadt", GlobalHelper.toDBDateTime(objT_.aberturadt));
                //3 [aberturauser], 
                cmd.Parameters.AddWithValue("@paberturauser", GlobalHelper.toDBValue(objT_.aberturauser));
                //4 [aberturaobserv], 
                cmd.Parameters.AddWithValue("@paberturaobserv", GlobalHelper.toDBValue(objT_.aberturaobserv));
                //5 [fechodt], 
                cmd.Parameters.AddWithValue("@pfechodt", GlobalHelper.toDBDateTime(objT_.fechodt));
                //6 [fechouser], 
                cmd.Parameters.AddWithValue("@pfechouser", GlobalHelper.toDBValue(objT_.fechouser));
                //7 [fechoobserv], 
                cmd.Parameters.AddWithValue("@pfechoobserv", GlobalHelper.toDBValue(objT_.fechoobserv));
                //8 [documento], 
                cmd.Parameters.AddWithValue("@pdocumento", GlobalHelper.toDBValue(objT_.documento));
                //9 [numero], 
                cmd.Parameters.AddWithValue("@pnumero", GlobalHelper.toDBValue(objT_.numero));
                //10 [serie], 
                cmd.Parameters.AddWithValue("@pserie", GlobalHelper.toDBValue(objT_.serie));
                //11 [abrev], 
                cmd.Parameters.AddWithValue("@pabrev", GlobalHelper.toDBValue(objT_.abrev));
                //12 [desig], 
                cmd.Parameters.AddWithValue("@pdesig", GlobalHelper.toDBValue(objT_.desig));
                //13 [desigfiscal], 
                cmd.Parameters.AddWithValue("@pdesigfiscal", GlobalHelper.toDBValue(objT_.desigfiscal));
                //14 [cc], 
                cmd.Parameters.AddWithValue("@pcc", GlobalHelper.toDBValue(objT_.cc));
                //15 [scc], 
                cmd.Parameters.AddWithValue("@pscc", GlobalHelper.toDBValue(objT_.scc));
                //16 [caixa], 
                cmd.Parameters.AddWithValue("@pcaixa", GlobalHelper.toDBValue(objT_.caixa));
                //17 [cxsessao_id], 
                cmd.Parameters.AddWithValue("@pcxsessao_id", GlobalHelper.toDBValue(objT_.cxsessao_id));
                //18 [cxdbcr], 
                cmd.Parameters.AddWithValue("@pcxdbcr", GlobalHelper.toDBValue(objT_.cxdbcr));
                //19 [cxmov_id], 
                cmd.Parameters.AddWithValue("@pcxmov_id", GlobalHelper.toDBValue(objT_.cxmov_id));
                //20 [turno], 
                cmd.Parameters.AddWithValue("@pturno", GlobalHelper.toDBValue(objT_.turno));
                //21 [sessao_id], 
                cmd.Parameters.AddWithValue("@psessao_id", GlobalHelper.toDBValue(objT_.sessao_id));
                //22 [posto_id], 
                cmd.Parameters.AddWithValue("@pposto_id", GlobalHelper.toDBValue(objT_.posto_id));
                //23 [mesa_id], 
                cmd.Parameters.AddWithValue("@pmesa_id", GlobalHelper.toDBValue(objT_.mesa_id));
                //24 [entclasse_id], 
                cmd.Parameters.AddWithValue("@pentclasse_id", GlobalHelper.toDBValue(objT_.entclasse_id));
                //25 [forcli], 
                cmd.Parameters.AddWithValue("@pforcli", GlobalHelper.toDBValue(objT_.forcli));
                //26 [forclinome], 
                cmd.Parameters.AddWithValue("@pforclinome", GlobalHelper.toDBValue(objT_.forclinome));
                //27 [forcliest], 
                cmd.Parameters.AddWithValue("@pforcliest", GlobalHelper.toDBValue(objT_.forcliest));
                //28 [forclimor1], 
                cmd.Parameters.AddWithValue("@pforclimor1", GlobalHelper.toDBValue(objT_.forclimor1));
                //29 [forclimor2], 
                cmd.Parameters.AddWithValue("@pforclimor2", GlobalHelper.toDBValue(objT_.forclimor2));
                //30 [forclipost], 
                cmd.Parameters.AddWithValue("@pforclipost", GlobalHelper.toDBValue(objT_.forclipost));
                //31 [forcliloc], 
                cmd.Parameters.AddWithValue("@pforcliloc", GlobalHelper.toDBValue(objT_.forcliloc));
                //32 [forclinipc], 
                cmd.Parameters.AddWithValue("@pforclinipc", GlobalHelper.toDBValue(objT_.forclinipc));
                //33 [vend], 
                cmd.Parameters.AddWithValue("@pvend", GlobalHelper.toDBValue(objT_.vend));
                //34 [vendnome], 
                cmd.Parameters.AddWithValue("@pvendnome", GlobalHelper.toDBValue(objT_.vendnome));
                //35 [vencdt], 
                cmd.Parameters.AddWithValue("@pvencdt", GlobalHelper.toDBDateTime(objT_.vencdt));
                //36 [cdcargainv], 
                cmd.Parameters.AddWithValue("@pcdcargainv", GlobalHelper.toDBValue(objT_.cdcargainv));
                //37 [cargaend], 
                cmd.Parameters.AddWithValue("@pcargaend", GlobalHelper.toDBValue(objT_.cargaend));
                //38 [dtcarga], 
                cmd.Parameters.AddWithValue("@pdtcarga", GlobalHelper.toDBDateTime(objT_.dtcarga));
                //39 [cargarua], 
                cmd.Parameters.AddWithValue("@pcargarua", GlobalHelper.toDBValue(objT_.cargarua));
                //40 [cargaporta], 
                cmd.Parameters.AddWithValue("@pcargaporta", GlobalHelper.toDBValue(objT_.cargaporta));
                //41 [cargamora], 
                cmd.Parameters.AddWithValue("@pcargamora", GlobalHelper.toDBValue(objT_.cargamora));
                //42 [cargacodp], 
                cmd.Parameters.AddWithValue("@pcargacodp", GlobalHelper.toDBValue(objT_.cargacodp));
                //43 [lcarga], 
                cmd.Parameters.AddWithValue("@plcarga", GlobalHelper.toDBValue(objT_.lcarga));
                //44 [cargadist], 
                cmd.Parameters.AddWithValue("@pcargadist", GlobalHelper.toDBValue(objT_.cargadist));
                //45 [cargapais], 
                cmd.Parameters.AddWithValue("@pcargapais", GlobalHelper.toDBValue(objT_.cargapais));
                //46 [dcargaend], 
                cmd.Parameters.AddWithValue("@pdcargaend", GlobalHelper.toDBValue(objT_.dcargaend));
                //47 [dtdescarga], 
                cmd.Parameters.AddWithValue("@pdtdescarga", GlobalHelper.toDBDateTime(objT_.dtdescarga));
                //48 [dcargarua], 
                cmd.Parameters.AddWithValue("@pdcargarua", GlobalHelper.toDBValue(objT_.dcargarua));
                //49 [dcargaporta], 
                cmd.Parameters.AddWithValue("@pdcargaporta", GlobalHelper.toDBValue(objT_.dcargaporta));
                //50 [dcargamora], 
                cmd.Parameters.AddWithValue("@pdcargamora", GlobalHelper.toDBValue(objT_.dcargamora));
                //51 [dcargacodp], 
                cmd.Parameters.AddWithValue("@pdcargacodp", GlobalHelper.toDBValue(objT_.dcargacodp));
                //52 [ldescarga], 
                cmd.Parameters.AddWithValue("@pldescarga", GlobalHelper.toDBValue(objT_.ldescarga));
                //53 [dcargadist], 
                cmd.Parameters.AddWithValue("@pdcargadist", GlobalHelper.toDBValue(objT_.dcargadist));
                //54 [dcargapais], 
                cmd.Parameters.AddWithValue("@pdcargapais", GlobalHelper.toDBValue(objT_.dcargapais));
                //55 [mexp], 
                cmd.Parameters.AddWithValue("@pmexp", GlobalHelper.toDBValue(objT_.mexp));
                //56 [veiculo_id], 
                cmd.Parameters.AddWithValue("@pveiculo_id", GlobalHelper.toDBValue(objT_.veiculo_id));
                //57 [veiculoklm], 
                cmd.Parameters.AddWithValue("@pveiculoklm", GlobalHelper.toDBValue(objT_.veiculoklm));
                //58 [veiculo_matricula], 
                cmd.Parameters.AddWithValue("@pveiculo_matricula", GlobalHelper.toDBValue(objT_.veiculo_matricula));
                //59 [totiliq], 
                cmd.Parameters.AddWithValue("@ptotiliq", GlobalHelper.toDBValue(objT_.totiliq));
                //60 [totdes], 
                cmd.Parameters.AddWithValue("@ptotdes", GlobalHelper.toDBValue(objT_.totdes));
                //61 [totdesv], 
                cmd.Parameters.AddWithValue("@ptotdesv", GlobalHelper.toDBValue(objT_.totdesv));
                //62 [dfincod], 
                cmd.Parameters.AddWithValue("@pdfincod", GlobalHelper.toDBValue(objT_.dfincod));
                //63 [dfindesig], 
                cmd.Parameters.AddWithValue("@pdfindesig", GlobalHelper.toDBValue(objT_.dfindesig));
                //64 [dfindias], 
                cmd.Parameters.AddWithValue("@pdfindias", GlobalHelper.toDBValue(objT_.dfindias));
                //65 [dfintx], 
                cmd.Parameters.AddWithValue("@pdfintx", GlobalHelper.toDBValue(objT_.dfintx));
                //66 [dfintot], 
                cmd.Parameters.AddWithValue("@pdfintot", GlobalHelper.toDBValue(objT_.dfintot));
                //67 [totcom], 
                cmd.Parameters.AddWithValue("@ptotcom", GlobalHelper.toDBValue(objT_.totcom));
                //68 [totliq], 
                cmd.Parameters.AddWithValue("@ptotliq", GlobalHelper.toDBValue(objT_.totliq));
                //69 [totimp], 
                cmd.Parameters.AddWithValue("@ptotimp", GlobalHelper.toDBValue(objT_.totimp));
                //70 [totliqirs], 
                cmd.Parameters.AddWithValue("@ptotliqirs", GlobalHelper.toDBValue(objT_.totliqirs));
                //71 [totirs], 
                cmd.Parameters.AddWithValue("@ptotirs", GlobalHelper.toDBValue(objT_.totirs));
                //72 [totarred], 
                cmd.Parameters.AddWithValue("@ptotarred", GlobalHelper.toDBValue(objT_.totarred));
                //73 [total], 
                cmd.Parameters.AddWithValue("@ptotal", GlobalHelper.toDBValue(objT_.total));
                //74 [ivaregime_id], 
                cmd.Parameters.AddWithValue("@pivaregime_id", GlobalHelper.toDBValue(objT_.ivaregime_id));
                //75 [iva], 
                cmd.Parameters.AddWithValue("@piva", GlobalHelper.toDBValue(objT_.ivasituacao));
                //76 [docrefdt], 
                cmd.Parameters.AddWithValue("@pdocrefdt", GlobalHelper.toDBDateTime(objT_.docrefdt));
                //77 [docrefid], 
                cmd.Parameters.AddWithValue("@pdocrefid", GlobalHelper.toDBValue(objT_.docrefid));
                //78 [docref], 
                cmd.Parameters.AddWithValue("@pdocref", GlobalHelper.toDBValue(objT_.docref));
                //79 [docrefob], 
                cmd.Parameters.AddWithValue("@pdocrefob", GlobalHelper.toDBValue(objT_.docrefob));
                //80 [tipo], 
                cmd.Parameters.AddWithValue("@ptipo", GlobalHelper.toDBValue(objT_.tipo));
                //81 [ntc], 
                cmd.Parameters.AddWithValue("@pntc", GlobalHelper.toDBValue(objT_.ntc));
                //82 [emitido], 
                cmd.Parameters.AddWithValue("@pemitido", GlobalHelper.toDBValue(objT_.emitido));
                //83 [ligado], 
                cmd.Parameters.AddWithValue("@pligado", GlobalHelper.toDBValue(objT_.ligado));
                //84 [integ], 
                cmd.Parameters.AddWithValue("@pinteg", GlobalHelper.toDBValue(objT_.integ));
                //85 [arred], 
                cmd.Parameters.AddWithValue("@parred", GlobalHelper.toDBValue(objT_.arred));
                //86 [sto], 
                cmd.Parameters.AddWithValue("@psto", GlobalHelper.toDBValue(objT_.sto));
                //87 [act], 
                cmd.Parameters.AddWithValue("@pact", GlobalHelper.toDBValue(objT_.act));
                //88 [stosituacao], 
                cmd.Parameters.AddWithValue("@pstosituacao", GlobalHelper.toDBValue(objT_.stosituacao));
                //89 [stositdt], 
                cmd.Parameters.AddWithValue("@pstositdt", GlobalHelper.toDBDateTime(objT_.stositdt));
                //90 [stositmot], 
                cmd.Parameters.AddWithValue("@pstositmot", GlobalHelper.toDBValue(objT_.stositmot));
                //91 [stosituser], 
                cmd.Parameters.AddWithValue("@pstosituser", GlobalHelper.toDBValue(objT_.stosituser));
                //92 [ori], 
                cmd.Parameters.AddWithValue("@pori", GlobalHelper.toDBValue(objT_.ori));
                //93 [autofatura], 
                cmd.Parameters.AddWithValue("@pautofatura", GlobalHelper.toDBValue(objT_.autofatura));
                //94 [docsituacao], 
                cmd.Parameters.AddWithValue("@pdocsituacao", GlobalHelper.toDBValue(objT_.situacao));
                //95 [docsitdt], 
                cmd.Parameters.AddWithValue("@pdocsitdt", GlobalHelper.toDBDateTime(objT_.sitdt));
                //96 [docsitmot], 
                cmd.Parameters.AddWithValue("@pdocsitmot", GlobalHelper.toDBValue(objT_.sitmot));
                //97 [docsituser], 
                cmd.Parameters.AddWithValue("@pdocsituser", GlobalHelper.toDBValue(objT_.situser));
                //98 [docori], 
                cmd.Parameters.AddWithValue("@pdocori", GlobalHelper.toDBValue(objT_.docori));
                //99 [hashdt], 
                cmd.Parameters.AddWithValue("@phashdt", GlobalHelper.toDBDateTime(objT_.hashdt));
                //100 [hashstring], 
                cmd.Parameters.AddWithValue("@phashstring", GlobalHelper.toDBValue(objT_.hashstring));
                //101 [hash], 
                cmd.Parameters.AddWithValue("@phash", GlobalHelper.toDBValue(objT_.hash));
                //102 [hashchildid], 
                cmd.Parameters.AddWithValue("@phashchildid", GlobalHelper.toDBValue(objT_.hashchildid));
                //103 [hashcontrol], 
                cmd.Parameters.AddWithValue("@phashcontrol", GlobalHelper.toDBValue(objT_.hashcontrol));
                //104 [observ], 
                cmd.Parameters.AddWithValue("@pobserv", GlobalHelper.toDBValue(objT_.observ));
                //105 [consol]
                cmd.Parameters.AddWithValue("@pconsol", GlobalHelper.toDBValue(objT_.consol));
                //ATUALIZA
                cmd.ExecuteNonQuery();
                // As in Insert, SetStatus runs only when no transaction is attached to the
                // command.
                if (cmd.Transaction == null)
                    objT_.SetStatus();
            }
        }
        #endregion
        #region Delete
        /// <summary>
        /// Deletes the header row by id from the table selected by objT_.data. Only the doccab row
        /// is removed here; rows in the doclin table and in [mpagmov] are not touched by this
        /// method. There is no HasErrors check. Deleting an id that does not exist affects zero
        /// rows and raises no error.
        /// </summary>
        public static void Delete(this DocumentoCabecalho objT_, SqlConnectionTransaction connection_) {
            //ABRE LIGACAO A BASE DE DADOS
            connection_.Open();
            //CRIA COMANDOS E EXECUTA
            using(var cmd = new SqlCommand()) {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The table again comes from objT_.data, so the object must carry the same date it
                // was saved with for the DELETE to reach its row.
                string sqlupdate =
                    "DELETE " +
                    "FROM [" + GlobalHelper.ano(objT_.data, 2) + "doccab] WHERE [id] = @pid";
                cmd.CommandText = sqlupdate;
                // The raw int id is bound. An id of 0 deletes nothing unless a row with id 0
                // exists.
                cmd.Parameters.AddWithValue("@pid", objT_.id);
                cmd.ExecuteNonQuery();
                // SetStatus is called only outside a transaction, the same rule as Insert and
                // Update.
                if (cmd.Transaction == null) objT_.SetStatus();
            }
        }
        #endregion
        #endregion
        #region Complementares
        #region Cabeçalho - Preenche Cabecalho com Documento
        /// <summary>
        /// Copies a document type's settings, the fields assigned below, onto the header and sets
        /// ori to "FT". The code comes from documento_ when given, otherwise from objT_.documento.
        /// If both are null or empty, an ArgumentNullException is thrown. When DocumentoService.Get
        /// finds nothing, the header keeps every previous value and no error is raised; documento_
        /// is not stored in that case either.
        /// </summary>
        public static void FillWithDocumento(this DocumentoCabecalho objT_, string connectionString_, string documento_= null) {
            #region Validacoes
            if(string.IsNullOrEmpty(documento_)) {
                // The exception is thrown before any database call. An explicit documento_ always
                // takes priority over the code already on the object.
                if(string.IsNullOrEmpty(objT_.documento)) throw new System.ArgumentNullException();
                else documento_ = objT_.documento;
            }
            #endregion
            // The second argument is the string GlobalHelper.ano returns for objT_.data, not the
            // date itself. objT_.data must therefore be set before this call, which is why Get by
            // documento assigns it first.
            Documento objD = Services.Sql.DocumentoService.Get<Documento>(connectionString_, GlobalHelper.ano(objT_.data, 2), documento_);
            if(objD != null) {
                // documento is replaced by the code the lookup returns. After a successful fill
                // the header carries the stored form of the code rather than the caller's
                // argument.
                objT_.documento = objD.codigo; //Documento
                objT_.abrev = objD.abrev; //Abreviatura
                objT_.desig = objD.desig; //Designação
                objT_.desigfiscal = objD.desigfiscal; //Designação Fiscal
                objT_.cc = objD.cc; //Esta em Conta Corrente (CC)
                objT_.scc = objD.scc; // Serie de Confecção da Conta Corrente(SCC)
                objT_.caixa = objD.caixa; //Caixa - Altera Saldo de Caixa
                objT_.cxdbcr = objD.cxdbcr; //Caixa - Tipo de Movimento
                // The document's iva value is converted to IvaSituacao by GlobalHelper.toEnum with
                // IvaSituacao.Nenhum as the second argument. Get and GetList apply the same
                // conversion to the [iva] column.
                objT_.ivasituacao = GlobalHelper.toEnum(objD.iva, IvaSituacao.Nenhum); //IVA Situacao
                objT_.ivaregime_id = objD.ivaregime_id; //IVA Regime
                objT_.tipo = objD.tipo; //Tipo
                objT_.ntc = objD.ntc; //Nota de Crédito
                objT_.arred = objD.arredonda; //Arredondamentos
                // act receives the document's actdirecta value and arred receives its arredonda
                // value; these two header fields use different names from their sources.
                objT_.act = objD.actdirecta; //Actualizacoes diretas a Entidades, Artigos e Saldo de Caixa
                // ori is fixed to "FT" for every header filled this way, whatever the document.
                // FillWithMeiosPagamento and SaveMeiosPagamento use the same "FT" literal as the
                // payment origin.
                objT_.ori = "FT"; //Facturacao
            }
        }
        #endregion
        #region Cabeçalho - Preenche Cabecalho com Entidade
        /// <summary>
        /// Copies an entity's code, name, default-address fields and nif onto the header's forcli*
        /// fields, then re-applies discounts and VAT to the lines for that entity. All eight fields
        /// are cleared to empty strings first, so passing null leaves the header with a blank
        /// entity instead of the previous one. forcliest is always empty after this call. The line
        /// update runs only when connectionString_ is not null; passing null updates the header
        /// alone.
        /// </summary>
        public static void FillWithEntidade(this DocumentoCabecalho objT_, string connectionString_, Models.Entidade entidade_) {
            // The fields are cleared unconditionally, so no value from a previously chosen entity
            // can survive when the new entity lacks it.
            objT_.forcli = "";
            objT_.forclinome = "";
            objT_.forclimor1 = "";
            objT_.forclimor2 = "";
            objT_.forclipost = "";
            objT_.forcliloc = "";
            objT_.forclinipc = "";
            objT_.forcliest = "";
            //
            if (entidade_ != null) {
                // Only fields of entidade_ itself and of its EnderecoDefault are read; the
                // entity's class id is not copied here.
                objT_.forcli = entidade_.codigo;
                objT_.forclinome = entidade_.nome;
                // EnderecoDefault is dereferenced for four fields, so a non-null entity must have
                // a default address object.
                objT_.forclimor1 = entidade_.EnderecoDefault.rua;
                objT_.forclimor2 = entidade_.EnderecoDefault.morada;
                objT_.forclipost = entidade_.EnderecoDefault.codpostal;
                objT_.forcliloc = entidade_.EnderecoDefault.localidade;
                objT_.forclinipc = entidade_.nif;
                // forcliest is assigned "" in this branch too, so both branches end with it empty.
                objT_.forcliest = ""; 
            }
            //
            if (connectionString_ != null) objT_.SetLinhasWithEntidade(connectionString_, entidade_);
        }
        #endregion
        #region Cabeçalho - Preenche Cabecalho com Entidade
        /// <summary>
        /// Looks the entity up by class id and code through EntidadeService.Get, then delegates to
        /// the overload above with whatever comes back. A null result clears the header's entity
        /// fields and, through SetLinhasWithEntidade, leaves the lines unchanged. entclasse_id_ is
        /// used only for the lookup; the header's entclasse_id field is not set here.
        /// </summary>
        public static void FillWithEntidade(this DocumentoCabecalho objT_, string connectionString_, string entclasse_id_, string entidade_) {
            Models.Entidade entidade = Services.Sql.EntidadeService.Get<Models.Entidade>(connectionString_ , entclasse_id_, entidade_);
            // The same connection string is passed on, so the line update also runs whenever it is
            // not null.
            FillWithEntidade(objT_, connectionString_, entidade);
        }
        #endregion
        #region Atualizar Linhas e Cabecalho com Entidade
        /// <summary>
        /// Chooses the code and entity type for the line update. A real entity supplies its code
        /// and TipoDefault. A null entity passes an empty code with type "C", and that empty code
        /// makes the next overload return at its first check, so a null entity changes no line.
        /// </summary>
        public static void SetLinhasWithEntidade(this DocumentoCabecalho objT_, string connectionString_, Models.Entidade entidade_) {
            //
            if (entidade_ != null) {
                objT_.SetLinhasWithEntidade(connectionString_, entidade_.codigo, entidade_.TipoDefault);
            } else {
                objT_.SetLinhasWithEntidade(connectionString_, "", "C");
            }
        }
        #endregion
        #region Atualizar Linhas e Cabecalho com Entidade
        /// <summary>
        /// Re-applies an entity's discounts and VAT class to every line of the header. It reads the
        /// entity's discount class, three discount rates and VAT code from [clientes] (type "C") or
        /// [fornecedores] (type "F"). For each line it then sets the three discount rates, adds the
        /// rates of the matching ClasseDesconto, and, when the VAT class code changes, loads the
        /// new ClasseImposto rate. Only the in-memory lines change; nothing is written back.
        /// </summary>
        public static void SetLinhasWithEntidade(this DocumentoCabecalho objT_, string connectionString_, string codigo_, string entidade_id_= "C") {
            // These are the defaults used when no entity row is found: class and VAT codes "00"
            // and zero discounts. An unknown code therefore still resets each line's discounts to
            // 0 before any class rates are added.
            string clcode = "00";
            string ivacode = "00";
            decimal descclval = 0;
            decimal descclval1 = 0;
            decimal descclval2 = 0;
            #region Validacoes
            // A null, empty or whitespace-only code returns before any query and leaves the lines
            // untouched. This is the path a null entity takes.
            if (string.IsNullOrWhiteSpace(codigo_)) return;
            #endregion
            //Descontos por classe de clientes / fornecedores
            using (var connection = new SqlConnection(connectionString_)) {
                // This connection serves only the entity query. The ClasseDesconto and
                // ClasseImposto lookups in the loop receive connectionString_, not this
                // connection, and run outside it.
                connection.Open();
                using (var cmd = new SqlCommand()) {
                    cmd.Connection = connection;
                    //Obtem classe de desconto e situacao de iva
                    if (!string.IsNullOrEmpty(codigo_)) {
                        // entidade_id_ defaults to "C". Any value other than "C" or "F" throws
                        // before a query is executed, though after the connection has been opened.
                        switch (entidade_id_) {
                            case "C":
                                // The entity type is placed in the result as a quoted literal
                                // through GlobalHelper.plicas. Only cldes, desc1, desc2, desc3 and
                                // cliva are read back below.
                                cmd.CommandText = "SELECT" + GlobalHelper.plicas(entidade_id_) + "AS Entidade_Id,[cliente] as Entidade,[cldes],[desc1],[desc2],[desc3],[cliva],[irs] FROM [clientes] WHERE [cliente]=@pcodigo";
                                break;
                            case "F":
                                // The supplier query selects the constant 0 AS irs where the
                                // customer query reads [irs], so both queries return the same
                                // column names.
                                cmd.CommandText = "SELECT" + GlobalHelper.plicas(entidade_id_) + "AS Entidade_Id,[fornecedor] as Entidade,[cldes],[desc1],[desc2],[desc3],[cliva],0 AS irs FROM [fornecedores] WHERE [fornecedor]=@pcodigo";
                                break;
                            // The exception message is fixed text; the rejected type value is not
                            // included in it.
                            default:
                                throw new Exception("Tipo de entidade não válida para cabeçalho de documento.");
                        }
                        // The entity code is bound as a parameter; the entity type only chooses
                        // which fixed query text is used.
                        cmd.Parameters.AddWithValue("@pcodigo", codigo_);
                        using(var dr = cmd.ExecuteReader()) {
                            // Only the first row is read. With no row, the defaults set at the top
                            // stay in place and the loop below still runs.
                            if (dr != null && dr.HasRows) {
                                dr.Read();
                                // GlobalHelper.toString receives "00" as its second argument here,
                                // the same value as the initial default for the class code. The
                                // same applies to cliva below.
                                clcode = GlobalHelper.toString(dr["cldes"], "00");
                                // desc1, desc2 and desc3 feed descclval, descclval1 and
                                // descclval2. These become each line's desc1tx, desc2tx and
                                // desc3tx before the class rates are added.
                                descclval = GlobalHelper.toDecimal(dr["desc1"]);
                                descclval1 = GlobalHelper.toDecimal(dr["desc2"]);
                                descclval2 = GlobalHelper.toDecimal(dr["desc3"]);
                                ivacode = GlobalHelper.toString(dr["cliva"], "00");
                            }
                        }
                    }
                    //Actualiza os descontos por classe
                    foreach (var linha in objT_.linhas) {
                        //DESCONTOS DA ENTIDADE
                        linha.desc1tx = descclval;
                        // Each line's rates are replaced, not accumulated across calls. Calling
                        // this method twice gives the same result as calling it once.
                        linha.desc2tx = descclval1;
                        linha.desc3tx = descclval2;
                        //CODIGO DA CLASSE DE DESCONTO
                        if (linha.desccl != GlobalHelper.left(linha.desccl, 2) + clcode) {
                            // The discount class code is rebuilt from
                            // GlobalHelper.left(linha.desccl, 2) followed by the entity's class
                            // code. The assignment is made only when the result differs; the
                            // lookup below runs for every line either way.
                            linha.desccl = GlobalHelper.left(linha.desccl, 2) + clcode;
                        }
                        // ClasseDescontoService.Get is called once per line, with the header's
                        // date and the rebuilt code, so a header with many lines issues one lookup
                        // per line.
                        ClasseDesconto objC = ClasseDescontoService.Get<ClasseDesconto>(connectionString_, objT_.data, linha.desccl);
                        // When the class is found, desccl is replaced by the code stored on the
                        // class object, and its three rates are added to the entity rates already
                        // on the line.
                        if (objC != null) {
                            linha.desccl = objC.classedesconto;
                            // Class rates are added to the entity rates, not substituted for them.
                            // Example: entity desc1 5 and class tx1 2 give desc1tx 7; with no
                            // class found, desc1tx stays 5.
                            linha.desc1tx += objC.tx1;
                            linha.desc2tx += objC.tx2;
                            linha.desc3tx += objC.tx3;
                        }
                        //CODIGO DE IVA
                        if (linha.ivacl != GlobalHelper.left(linha.ivacl, 2) + ivacode) {
                            // Unlike the discount class, the VAT class is looked up only when its
                            // rebuilt code differs from the line's current ivacl. A line whose
                            // ivacl already equals the rebuilt code keeps its current ivatx.
                            linha.ivacl = GlobalHelper.left(linha.ivacl, 2) + ivacode;
                            ClasseImposto objI = ClasseImpostoService.Get<ClasseImposto>(connectionString_, objT_.data, linha.ivacl, "IVA");
                            // A missing VAT class throws and stops the loop. Lines processed
                            // before this one keep the changes already made to them.
                            if (objI == null)
                                throw new Exception("Não foi possivel obter taxa de IVA válida para a linha!");
                            // Only ivatx is taken from the tax class; the line's ivacl stays the
                            // rebuilt code assigned just above.
                            linha.ivatx = objI.taxa;
                        }
                    }
                }
            }
        }
        #endregion
        #region Obter Linhas do Documento
        /// <summary>
        /// Replaces objT_.linhas with a new ObservableCollection built from
        /// DocumentoLinhaService.GetList for this header's id and date. Any unsaved lines
        /// previously in the collection are discarded. comfichaartigo_ is passed through unchanged.
        /// The header id must already be set, since it is the only filter.
        /// </summary>
        public static void FillWithLinhas(this DocumentoCabecalho objT_, string connectionString_, bool comfichaartigo_ = false) {
            // The WHERE clause is built by concatenating objT_.id, an int, so the filter text is
            // always a number. The date goes to the line service separately.
            objT_.linhas = new System.Collections.ObjectModel.ObservableCollection<Models.DocumentoLinha>(Services.Sql.DocumentoLinhaService.GetList(connectionString_, objT_.data, "WHERE [docid]=" + objT_.id.ToString(), null, comfichaartigo_));
        }
        #endregion
        #region Obter Meios de Pagamentos
        /// <summary>
        /// Replaces objT_.meiospagamento with the payment movements whose [ano] equals the quoted
        /// GlobalHelper.ano result for objT_.data, whose [origem] is 'FT' and whose [origem_id] is
        /// the header id. These are the same three keys SaveMeiosPagamento deletes and writes, so a
        /// save followed by this call reads back what was written.
        /// </summary>
        public static void FillWithMeiosPagamento(this DocumentoCabecalho objT_, string connectionString_) {
            objT_.meiospagamento = new System.Collections.ObjectModel.ObservableCollection<Models.MPagMov>(Services.Sql.MPagMovService.GetList(connectionString_, "WHERE [ano]=" + GlobalHelper.plicas(GlobalHelper.ano(objT_.data, 2)) + " AND [origem]='FT' AND [origem_id]=" + GlobalHelper.toString(objT_.id)));
        }
        #endregion
        #region Atualiza Stocks e Saldos de Caixa e Geração dos Movimentos da Conta Corrente
        /// <summary>
        /// Runs the stored procedure izSP_DOCACT for this header's date and id inside the caller's
        /// transaction, and stores two counts it returns in MovimentosGerados. The header must be
        /// saved first, because only its id and date are sent to the procedure.
        /// </summary>
        public static void Atualiza(this DocumentoCabecalho objT_, SqlConnectionTransaction connection_) {
            //
            objT_.MovimentosGerados[0] = 0;
            objT_.MovimentosGerados[1] = 0;
            //
            connection_.Open();
            // The command joins the wrapper's transaction, so the procedure's changes commit or
            // roll back with the header and lines saved through the same wrapper.
            using (var cmd = new SqlCommand()) {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // CommandType.StoredProcedure makes CommandText the procedure name and sends the
                // parameters by name.
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "izSP_DOCACT";
                // @tDocData receives the full DateTime directly, without the GlobalHelper
                // conversions Insert and Update apply.
                cmd.Parameters.AddWithValue("@tDocData", objT_.data);
                cmd.Parameters.AddWithValue("@nDocId", objT_.id);
                using(var dr = cmd.ExecuteReader()) {
                    // Each row read overwrites both counters, so after several rows only the last
                    // row's first two columns remain. The columns are read by position and
                    // converted with GlobalHelper.toInt.
                    while (dr.Read()) {
                        objT_.MovimentosGerados[0] = GlobalHelper.toInt(dr[0]);
                        objT_.MovimentosGerados[1] = GlobalHelper.toInt(dr[1]);
                    }
                }
            }
        }
        #endregion
        #region Anula Documento
        /// <summary>
        /// Cancels a document through the stored procedure izSP_DOCDEL, then marks the in-memory
        /// header as cancelled. The procedure receives method 1, the current time, a fixed
        /// justification text and an empty user name. This method does not write the three header
        /// assignments to doccab; persisting them depends on the procedure or on a later Update.
        /// </summary>
        public static void Anula(this DocumentoCabecalho objT_, SqlConnectionTransaction connection_) {
            //
            connection_.Open();
            using (var cmd = new SqlCommand()) {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // This uses the same command setup as Atualiza, inside the caller's transaction.
                cmd.CommandType = System.Data.CommandType.StoredProcedure;
                cmd.CommandText = "izSP_DOCDEL";
                cmd.Parameters.AddWithValue("@tDocData", objT_.data);
                cmd.Parameters.AddWithValue("@nDocId", objT_.id);
                // @nMetodo is always 1 from here; this method offers no way to pass another value.
                cmd.Parameters.AddWithValue("@nMetodo", 1);
                cmd.Parameters.AddWithValue("@tAnulaData", DateTime.Now);
                cmd.Parameters.AddWithValue("@cAnulaJustifica", "Anulado pelo utilizador");
                // The user parameter is always an empty string; the method has no parameter for a
                // user name.
                cmd.Parameters.AddWithValue("@cAnulaUser", "");
                // The procedure runs before the object changes. If it throws, situacao, sitdt and
                // sitmot keep their previous values.
                cmd.ExecuteNonQuery();
                //Actualiza a Situacao do Documento
                objT_.situacao = "A";
                // DateTime.Now is read again here, so sitdt can differ slightly from the
                // @tAnulaData value sent to the procedure.
                objT_.sitdt = DateTime.Now;
                // sitmot gets the same text sent as @cAnulaJustifica; situser is not changed.
                objT_.sitmot = "Anulado pelo utilizador";
            }
        }
        #endregion
        #region Actualiza Nº de Emissões
        /// <summary>
        /// Updates the print counter [emitido] of this header and returns the stored result. With
        /// vias_ below 0 (the default -1) the counter is incremented; with 0 or more it is set to
        /// vias_. Example: emitido 2 and vias_ -1 gives 3; emitido 2 and vias_ 1 gives 1. The
        /// returned value comes from the row itself, not from objT_.emitido.
        /// </summary>
        public static int Printed(this DocumentoCabecalho objT_, SqlConnectionTransaction connection_, int vias_=-1) {
            //ABRE LIGACAO A BASE DE DADOS
            connection_.Open();
            //CRIA COMANDOS E EXECUTA
            using (var cmd = new SqlCommand()) {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // OUTPUT INSERTED.[emitido] makes the UPDATE return the new value as a result row,
                // which ExecuteScalar reads.
                if (vias_ < 0)
                    cmd.CommandText = "UPDATE [" + GlobalHelper.ano(objT_.data, 2) + "doccab] SET [emitido] = [emitido] + 1 OUTPUT INSERTED.[emitido] WHERE [id] = @pid";
                else
                    cmd.CommandText = "UPDATE [" + GlobalHelper.ano(objT_.data, 2) + "doccab] SET [emitido] = @pvias OUTPUT INSERTED.[emitido] WHERE [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT_.id);
                // @pvias is bound in both branches; only the second statement's text refers to it.
                cmd.Parameters.AddWithValue("@pvias", vias_);
                // The value is converted with GlobalHelper.toShort because emitido is a short, the
                // type Get reads with GetInt16. The object and the row agree after this call.
                objT_.emitido = GlobalHelper.toShort(cmd.ExecuteScalar());
                return objT_.emitido;
            }
        }
        #endregion
        #region Guarda Linhas
        /// <summary>
        /// Rewrites every line of the header. First each row in the doclin table for objT_.id is
        /// deleted. Then each line that has a linhatipo or a non-zero quantity is stamped with the
        /// header's date and id and saved through DocumentoLinhaService.Save. Lines with no
        /// linhatipo and quantity 0 are skipped, so they disappear from the database.
        /// </summary>
        public static void SaveLinhas(this DocumentoCabecalho objT_, SqlConnectionTransaction connection_) {
            #region Elimina Linhas
            using (var cmd = new SqlCommand()) {
                // Open is called inside the using block here, unlike the other methods; the
                // command is wired to the wrapper only after that call.
                connection_.Open();
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The doclin table uses the same GlobalHelper.ano prefix as doccab, chosen from
                // the header date.
                cmd.CommandText = "DELETE FROM [" + GlobalHelper.ano(objT_.data, 2) + "doclin] WHERE [docid] = @pid";
                cmd.Parameters.AddWithValue("@pid", objT_.id);
                cmd.ExecuteNonQuery();
            }
            #endregion
            //
            int t = 0;
            foreach(var l in objT_.linhas) {
                // A line is saved if either condition holds. Example: empty linhatipo with quant 0
                // is skipped; empty linhatipo with quant 2 is saved; a linhatipo with quant 0 is
                // saved.
                if (!string.IsNullOrEmpty(l.linhatipo) || l.quant != 0) {
                    // The date and docid are copied from the header onto each saved line, so the
                    // lines always carry the header's current date and id.
                    l.data = objT_.data;
                    l.docid = objT_.id;
                    // Each line is saved on the same wrapper, inside the same transaction as the
                    // DELETE above.
                    DocumentoLinhaService.Save(l, connection_);
                    t++;
                }
            }
            // This check runs after the DELETE has executed. The exception leaves the old lines
            // removed unless the caller rolls back its transaction. Example: a header whose lines
            // are all empty with quantity 0 deletes its stored lines and then throws.
            if (t <= 0) throw new Exception("Documento sem linhas válidas!");
        }
        #endregion
        #region Guarda Meios de Pagamento
        /// <summary>
        /// Replaces this header's payment movements in [mpagmov]. Rows matching the
        /// GlobalHelper.ano prefix, origin 'FT' and the header id are deleted. Every entry of
        /// meiospagamento is then given id 0, that prefix, origin "FT" and the header id, and saved
        /// with MPagMovService.Save followed by SaveValores. There is no count check, so an empty
        /// collection just removes the old rows.
        /// </summary>
        public static void SaveMeiosPagamento(this DocumentoCabecalho objT_, SqlConnectionTransaction connection_) {
            #region Elimina Meios de Pagamento
            using (var cmd = new SqlCommand()) {
                connection_.Open();
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                // The three filter columns match the keys FillWithMeiosPagamento reads with, and
                // the keys stamped on each payment below.
                cmd.CommandText = "DELETE FROM [mpagmov] WHERE [ano]=@pano AND [origem]='FT' AND [origem_id] = @pid";
                // The prefix is bound here as @pano, whereas FillWithMeiosPagamento embeds it
                // quoted in the filter text; both compare [ano] against the same value.
                cmd.Parameters.AddWithValue("@pano", GlobalHelper.ano(objT_.data, 2));
                cmd.Parameters.AddWithValue("@pid", objT_.id);
                cmd.ExecuteNonQuery();
            }
            #endregion
            #region Guarda Meios de Pagamento
            foreach(var l in objT_.meiospagamento) {
                // Each payment is saved with id 0 after the rows for this origin were deleted, so
                // the stored records are recreated on every call.
                l.id = 0;
                l.ano = GlobalHelper.ano(objT_.data, 2);
                l.origem = "FT";
                l.origem_id = objT_.id;
                MPagMovService.Save(l, connection_);
                // SaveValores runs after Save for each payment, on the same connection wrapper and
                // transaction.
                MPagMovService.SaveValores(l, connection_);
            }
            #endregion
        }
        #endregion
        #region Situação - Designação
        /// <summary>
        /// Returns the description of the header's situacao code from SituacaoService, passing the
        /// table name "doccab" and a final false argument as is. It opens no connection in this
        /// class.
        /// </summary>
        public static string GetSituacaoDesignacao(this DocumentoCabecalho objT_, string connectionString_) {
            return SituacaoService.GetDesignacao(connectionString_, "doccab", objT_.situacao, false);
        }
        #endregion
        #region Lista
        /// <summary>
        /// Loads every header matching an optional filter from the table chosen by datatrabalho_.
        /// where_ and order_ are appended as raw SQL after a single space, so they must contain
        /// their own keywords, for example "WHERE [numero] &gt; 10" and "ORDER BY [numero]".
        /// Returns null rather than an empty list when no row matches, so callers must check for
        /// null before iterating.
        /// </summary>
        public static List<DocumentoCabecalho> GetList(string connectionString_, DateTime datatrabalho_, string where_ = null, string order_ = null) {
            // lista is created only when the reader has rows.
            List<DocumentoCabecalho> lista = null;
            //ABRE LIGACAO A BASE DE DADOS
            using (var connection = new SqlConnection(connectionString_)) {
                // As in Get, this connection is local to the call and runs outside any caller
                // transaction.
                connection.Open();
                //CRIA COMANDOS E EXECUTA
                using (var cmd = new SqlCommand()) {
                    cmd.Connection = connection;
                    // This column list must contain every name read below through GetOrdinal. The
                    // order does not matter, because each value is read by name.
                    cmd.CommandText =
                        "SELECT [id], [data], [aberturadt], [aberturauser], [aberturaobserv], [fechodt], [fechouser], [fechoobserv], [documento], [numero], [serie], [abrev], [desig], [desigfiscal], " +
                        "[cc], [scc], [caixa], [cxsessao_id], [cxdbcr], [cxmov_id], [turno], [sessao_id], [posto_id], [mesa_id], [entclasse_id], " +
                        "[forcli], [forclinome], [forcliest], [forclimor1], [forclimor2], [forclipost], [forcliloc], [forclinipc], [vend], [vendnome], [vencdt], " +
                        "[cdcargainv], [cargaend], [dtcarga], [cargarua], [cargaporta], [cargamora], [cargacodp], [lcarga], [cargadist], [cargapais], " +
                        "[dcargaend], [dtdescarga], [dcargarua], [dcargaporta], [dcargamora], [dcargacodp], [ldescarga], [dcargadist], [dcargapais], " +
                        "[mexp], [veiculo_id], [veiculoklm], [veiculo_matricula], [totiliq], [totdes], [totdesv], [dfincod], [dfindesig], [dfindias], [dfintx], [dfintot], " +
                        "[totcom], [totliq], [totimp], [totliqirs], [totirs], [totarred], [total], [ivaregime_id], [iva], [docrefdt], [docrefid], [docref], [docrefob], " +
                        "[tipo], [ntc], [emitido], [ligado], [integ], [arred], [sto], [act], [stosituacao], [stositdt], [stositmot], [stosituser], [ori], [autofatura], " +
                        "[docsituacao], [docsitdt], [docsitmot], [docsituser], [docori], [hashdt], [hashstring], [hash], [hashchildid], [hashcontrol], [observ], [consol] " +
                        "FROM [" + GlobalHelper.ano(datatrabalho_, 2) + "doccab]";
                    // where_ is appended before order_, so a caller passing only order_ still
                    // produces a valid statement.
                    if (!String.IsNullOrEmpty(where_)) cmd.CommandText += " " + where_;
                    if (!String.IsNullOrEmpty(order_)) cmd.CommandText += " " + order_;
                    using (var dr = cmd.ExecuteReader()) {
                        if (dr != null && dr.HasRows) {
                            // lista is created only after HasRows is confirmed, which is why the
                            // method returns null and never an empty list.
                            lista = new List<DocumentoCabecalho>();
                            while (dr.Read()) {
                                //CARREGA OS CAMPOS
                                var objT = new DocumentoCabecalho();
                                // Unlike Get, which returns a T and sets IsNew, IsEditMode and
                                // HasChanges directly, this loop always builds plain
                                // DocumentoCabecalho objects and finishes each one with SetStatus.
                                objT.id = dr.IsDBNull(dr.GetOrdinal("id")) ? 0 : dr.GetInt32(dr.GetOrdinal("id"));
                                // A NULL [data] falls back to DateTime.Now here, whereas Get falls
                                // back to the working date passed in.
                                objT.data = dr.IsDBNull(dr.GetOrdinal("data")) ? DateTime.Now : dr.GetDateTime(dr.GetOrdinal("data"));
                                objT.aberturadt = dr.IsDBNull(dr.GetOrdinal("aberturadt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("aberturadt"));
                                // Text columns are read with GetString, with NULL becoming "",
                                // instead of going through GlobalHelper.toString as Get does.
                                // GetString throws InvalidCastException when a column's value is
                                // not a string.
                                objT.aberturauser = dr.IsDBNull(dr.GetOrdinal("aberturauser")) ? "" : dr.GetString(dr.GetOrdinal("aberturauser"));
                                objT.aberturaobserv = dr.IsDBNull(dr.GetOrdinal("aberturaobserv")) ? "" : dr.GetString(dr.GetOrdinal("aberturaobserv"));
                                objT.fechodt = dr.IsDBNull(dr.GetOrdinal("fechodt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("fechodt"));
                                objT.fechouser = dr.IsDBNull(dr.GetOrdinal("fechouser")) ? "" : dr.GetString(dr.GetOrdinal("fechouser"));
                                objT.fechoobserv = dr.IsDBNull(dr.GetOrdinal("fechoobserv")) ? "" : dr.GetString(dr.GetOrdinal("fechoobserv"));
                                objT.documento = dr.IsDBNull(dr.GetOrdinal("documento")) ? "" : dr.GetString(dr.GetOrdinal("documento"));
                                objT.numero = dr.IsDBNull(dr.GetOrdinal("numero")) ? 0 : dr.GetInt32(dr.GetOrdinal("numero"));
                                objT.serie = dr.IsDBNull(dr.GetOrdinal("serie")) ? "" : dr.GetString(dr.GetOrdinal("serie"));
                                objT.abrev = dr.IsDBNull(dr.GetOrdinal("abrev")) ? "" : dr.GetString(dr.GetOrdinal("abrev"));
                                objT.desig = dr.IsDBNull(dr.GetOrdinal("desig")) ? "" : dr.GetString(dr.GetOrdinal("desig"));
                                objT.desigfiscal = dr.IsDBNull(dr.GetOrdinal("desigfiscal")) ? "" : dr.GetString(dr.GetOrdinal("desigfiscal"));
                                // The && short-circuits, so a NULL column yields false without
                                // GetBoolean being called.
                                objT.cc = !dr.IsDBNull(dr.GetOrdinal("cc")) && dr.GetBoolean(dr.GetOrdinal("cc"));
                                objT.scc = dr.IsDBNull(dr.GetOrdinal("scc")) ? "" : dr.GetString(dr.GetOrdinal("scc"));
                                objT.caixa = dr.IsDBNull(dr.GetOrdinal("caixa")) ? 0 : dr.GetInt32(dr.GetOrdinal("caixa"));
                                objT.cxsessao_id = dr.IsDBNull(dr.GetOrdinal("cxsessao_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("cxsessao_id"));
                                objT.cxdbcr = dr.IsDBNull(dr.GetOrdinal("cxdbcr")) ? "" : dr.GetString(dr.GetOrdinal("cxdbcr"));
                                objT.cxmov_id = dr.IsDBNull(dr.GetOrdinal("cxmov_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("cxmov_id"));
                                objT.turno = dr.IsDBNull(dr.GetOrdinal("turno")) ? 0 : dr.GetInt32(dr.GetOrdinal("turno"));
                                objT.sessao_id = dr.IsDBNull(dr.GetOrdinal("sessao_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("sessao_id"));
                                objT.posto_id = dr.IsDBNull(dr.GetOrdinal("posto_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("posto_id"));
                                objT.mesa_id = dr.IsDBNull(dr.GetOrdinal("mesa_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("mesa_id"));
                                objT.entclasse_id = dr.IsDBNull(dr.GetOrdinal("entclasse_id")) ? "" : dr.GetString(dr.GetOrdinal("entclasse_id"));
                                objT.forcli = dr.IsDBNull(dr.GetOrdinal("forcli")) ? "" : dr.GetString(dr.GetOrdinal("forcli"));
                                objT.forclinome = dr.IsDBNull(dr.GetOrdinal("forclinome")) ? "" : dr.GetString(dr.GetOrdinal("forclinome"));
                                objT.forcliest = dr.IsDBNull(dr.GetOrdinal("forcliest")) ? "" : dr.GetString(dr.GetOrdinal("forcliest"));
                                objT.forclimor1 = dr.IsDBNull(dr.GetOrdinal("forclimor1")) ? "" : dr.GetString(dr.GetOrdinal("forclimor1"));
                                objT.forclimor2 = dr.IsDBNull(dr.GetOrdinal("forclimor2")) ? "" : dr.GetString(dr.GetOrdinal("forclimor2"));
                                objT.forclipost = dr.IsDBNull(dr.GetOrdinal("forclipost")) ? "" : dr.GetString(dr.GetOrdinal("forclipost"));
                                objT.forcliloc = dr.IsDBNull(dr.GetOrdinal("forcliloc")) ? "" : dr.GetString(dr.GetOrdinal("forcliloc"));
                                objT.forclinipc = dr.IsDBNull(dr.GetOrdinal("forclinipc")) ? "" : dr.GetString(dr.GetOrdinal("forclinipc"));
                                objT.vend = dr.IsDBNull(dr.GetOrdinal("vend")) ? "" : dr.GetString(dr.GetOrdinal("vend"));
                                objT.vendnome = dr.IsDBNull(dr.GetOrdinal("vendnome")) ? "" : dr.GetString(dr.GetOrdinal("vendnome"));
                                objT.vencdt = dr.IsDBNull(dr.GetOrdinal("vencdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("vencdt"));
                                objT.cdcargainv = !dr.IsDBNull(dr.GetOrdinal("cdcargainv")) && dr.GetBoolean(dr.GetOrdinal("cdcargainv"));
                                objT.cargaend = dr.IsDBNull(dr.GetOrdinal("cargaend")) ? "" : dr.GetString(dr.GetOrdinal("cargaend"));
                                objT.dtcarga = dr.IsDBNull(dr.GetOrdinal("dtcarga")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("dtcarga"));
                                objT.cargarua = dr.IsDBNull(dr.GetOrdinal("cargarua")) ? "" : dr.GetString(dr.GetOrdinal("cargarua"));
                                objT.cargaporta = dr.IsDBNull(dr.GetOrdinal("cargaporta")) ? "" : dr.GetString(dr.GetOrdinal("cargaporta"));
                                objT.cargamora = dr.IsDBNull(dr.GetOrdinal("cargamora")) ? "" : dr.GetString(dr.GetOrdinal("cargamora"));
                                objT.cargacodp = dr.IsDBNull(dr.GetOrdinal("cargacodp")) ? "" : dr.GetString(dr.GetOrdinal("cargacodp"));
                                objT.lcarga = dr.IsDBNull(dr.GetOrdinal("lcarga")) ? "" : dr.GetString(dr.GetOrdinal("lcarga"));
                                objT.cargadist = dr.IsDBNull(dr.GetOrdinal("cargadist")) ? "" : dr.GetString(dr.GetOrdinal("cargadist"));
                                objT.cargapais = dr.IsDBNull(dr.GetOrdinal("cargapais")) ? "" : dr.GetString(dr.GetOrdinal("cargapais"));
                                objT.dcargaend = dr.IsDBNull(dr.GetOrdinal("dcargaend")) ? "" : dr.GetString(dr.GetOrdinal("dcargaend"));
                                objT.dtdescarga = dr.IsDBNull(dr.GetOrdinal("dtdescarga")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("dtdescarga"));
                                objT.dcargarua = dr.IsDBNull(dr.GetOrdinal("dcargarua")) ? "" : dr.GetString(dr.GetOrdinal("dcargarua"));
                                objT.dcargaporta = dr.IsDBNull(dr.GetOrdinal("dcargaporta")) ? "" : dr.GetString(dr.GetOrdinal("dcargaporta"));
                                objT.dcargamora = dr.IsDBNull(dr.GetOrdinal("dcargamora")) ? "" : dr.GetString(dr.GetOrdinal("dcargamora"));
                                objT.dcargacodp = dr.IsDBNull(dr.GetOrdinal("dcargacodp")) ? "" : dr.GetString(dr.GetOrdinal("dcargacodp"));
                                objT.ldescarga = dr.IsDBNull(dr.GetOrdinal("ldescarga")) ? "" : dr.GetString(dr.GetOrdinal("ldescarga"));
                                objT.dcargadist = dr.IsDBNull(dr.GetOrdinal("dcargadist")) ? "" : dr.GetString(dr.GetOrdinal("dcargadist"));
                                objT.dcargapais = dr.IsDBNull(dr.GetOrdinal("dcargapais")) ? "" : dr.GetString(dr.GetOrdinal("dcargapais"));
                                objT.mexp = dr.IsDBNull(dr.GetOrdinal("mexp")) ? "" : dr.GetString(dr.GetOrdinal("mexp"));
                                objT.veiculo_id = dr.IsDBNull(dr.GetOrdinal("veiculo_id")) ? 0 : dr.GetInt32(dr.GetOrdinal("veiculo_id"));
                                objT.veiculoklm = dr.IsDBNull(dr.GetOrdinal("veiculoklm")) ? "" : dr.GetString(dr.GetOrdinal("veiculoklm"));
                                objT.veiculo_matricula = dr.IsDBNull(dr.GetOrdinal("veiculo_matricula")) ? "" : dr.GetString(dr.GetOrdinal("veiculo_matricula"));
                                objT.totiliq = dr.IsDBNull(dr.GetOrdinal("totiliq")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totiliq"));
                                objT.totdes = dr.IsDBNull(dr.GetOrdinal("totdes")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totdes"));
                                objT.totdesv = dr.IsDBNull(dr.GetOrdinal("totdesv")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totdesv"));
                                objT.dfincod = dr.IsDBNull(dr.GetOrdinal("dfincod")) ? "" : dr.GetString(dr.GetOrdinal("dfincod"));
                                objT.dfindesig = dr.IsDBNull(dr.GetOrdinal("dfindesig")) ? "" : dr.GetString(dr.GetOrdinal("dfindesig"));
                                objT.dfindias = dr.IsDBNull(dr.GetOrdinal("dfindias")) ? 0 : dr.GetInt32(dr.GetOrdinal("dfindias"));
                                objT.dfintx = dr.IsDBNull(dr.GetOrdinal("dfintx")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("dfintx"));
                                objT.dfintot = dr.IsDBNull(dr.GetOrdinal("dfintot")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("dfintot"));
                                objT.totcom = dr.IsDBNull(dr.GetOrdinal("totcom")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totcom"));
                                objT.totliq = dr.IsDBNull(dr.GetOrdinal("totliq")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totliq"));
                                objT.totimp = dr.IsDBNull(dr.GetOrdinal("totimp")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totimp"));
                                objT.totliqirs = dr.IsDBNull(dr.GetOrdinal("totliqirs")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totliqirs"));
                                objT.totirs = dr.IsDBNull(dr.GetOrdinal("totirs")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totirs"));
                                objT.totarred = dr.IsDBNull(dr.GetOrdinal("totarred")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("totarred"));
                                objT.total = dr.IsDBNull(dr.GetOrdinal("total")) ? 0.0M : dr.GetDecimal(dr.GetOrdinal("total"));
                                objT.ivaregime_id = dr.IsDBNull(dr.GetOrdinal("ivaregime_id")) ? (byte)0 : dr.GetByte(dr.GetOrdinal("ivaregime_id"));
                                // [iva] goes through GlobalHelper.toEnum into ivasituacao, the
                                // same mapping Get uses.
                                objT.ivasituacao = GlobalHelper.toEnum(dr["iva"], IvaSituacao.Nenhum);
                                objT.docrefdt = dr.IsDBNull(dr.GetOrdinal("docrefdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("docrefdt"));
                                objT.docrefid = dr.IsDBNull(dr.GetOrdinal("docrefid")) ? 0 : dr.GetInt32(dr.GetOrdinal("docrefid"));
                                objT.docref = dr.IsDBNull(dr.GetOrdinal("docref")) ? "" : dr.GetString(dr.GetOrdinal("docref"));
                                objT.docrefob = dr.IsDBNull(dr.GetOrdinal("docrefob")) ? "" : dr.GetString(dr.GetOrdinal("docrefob"));
                                objT.tipo = dr.IsDBNull(dr.GetOrdinal("tipo")) ? "" : dr.GetString(dr.GetOrdinal("tipo"));
                                objT.ntc = !dr.IsDBNull(dr.GetOrdinal("ntc")) && dr.GetBoolean(dr.GetOrdinal("ntc"));
                                objT.emitido = dr.IsDBNull(dr.GetOrdinal("emitido")) ? (short)0 : dr.GetInt16(dr.GetOrdinal("emitido"));
                                objT.ligado = !dr.IsDBNull(dr.GetOrdinal("ligado")) && dr.GetBoolean(dr.GetOrdinal("ligado"));
                                objT.integ = dr.IsDBNull(dr.GetOrdinal("integ")) ? 0 : dr.GetInt32(dr.GetOrdinal("integ"));
                                objT.arred = dr.IsDBNull(dr.GetOrdinal("arred")) ? "" : dr.GetString(dr.GetOrdinal("arred"));
                                objT.sto = !dr.IsDBNull(dr.GetOrdinal("sto")) && dr.GetBoolean(dr.GetOrdinal("sto"));
                                objT.act = !dr.IsDBNull(dr.GetOrdinal("act")) && dr.GetBoolean(dr.GetOrdinal("act"));
                                objT.stosituacao = dr.IsDBNull(dr.GetOrdinal("stosituacao")) ? "" : dr.GetString(dr.GetOrdinal("stosituacao"));
                                objT.stositdt = dr.IsDBNull(dr.GetOrdinal("stositdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("stositdt"));
                                objT.stositmot = dr.IsDBNull(dr.GetOrdinal("stositmot")) ? "" : dr.GetString(dr.GetOrdinal("stositmot"));
                                objT.stosituser = dr.IsDBNull(dr.GetOrdinal("stosituser")) ? "" : dr.GetString(dr.GetOrdinal("stosituser"));
                                objT.ori = dr.IsDBNull(dr.GetOrdinal("ori")) ? "" : dr.GetString(dr.GetOrdinal("ori"));
                                objT.autofatura = dr.IsDBNull(dr.GetOrdinal("autofatura")) ? (byte)0 : dr.GetByte(dr.GetOrdinal("autofatura"));
                                // [docsituacao], [docsitdt], [docsitmot] and [docsituser] are
                                // stored in situacao, sitdt, sitmot and situser, matching Get,
                                // Insert and Update.
                                objT.situacao = dr.IsDBNull(dr.GetOrdinal("docsituacao")) ? "" : dr.GetString(dr.GetOrdinal("docsituacao"));
                                objT.sitdt = dr.IsDBNull(dr.GetOrdinal("docsitdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("docsitdt"));
                                objT.sitmot = dr.IsDBNull(dr.GetOrdinal("docsitmot")) ? "" : dr.GetString(dr.GetOrdinal("docsitmot"));
                                objT.situser = dr.IsDBNull(dr.GetOrdinal("docsituser")) ? "" : dr.GetString(dr.GetOrdinal("docsituser"));
                                objT.docori = dr.IsDBNull(dr.GetOrdinal("docori")) ? "" : dr.GetString(dr.GetOrdinal("docori"));
                                objT.hashdt = dr.IsDBNull(dr.GetOrdinal("hashdt")) ? (DateTime?)null : dr.GetDateTime(dr.GetOrdinal("hashdt"));
                                objT.hashstring = dr.IsDBNull(dr.GetOrdinal("hashstring")) ? "" : dr.GetString(dr.GetOrdinal("hashstring"));
                                objT.hash = dr.IsDBNull(dr.GetOrdinal("hash")) ? "" : dr.GetString(dr.GetOrdinal("hash"));
                                objT.hashchildid = dr.IsDBNull(dr.GetOrdinal("hashchildid")) ? 0 : dr.GetInt32(dr.GetOrdinal("hashchildid"));
                                objT.hashcontrol = dr.IsDBNull(dr.GetOrdinal("hashcontrol")) ? (Int16)0 : dr.GetInt16(dr.GetOrdinal("hashcontrol"));
                                objT.observ = dr.IsDBNull(dr.GetOrdinal("observ")) ? "" : dr.GetString(dr.GetOrdinal("observ"));
                                objT.consol = dr.IsDBNull(dr.GetOrdinal("consol")) ? 0 : dr.GetInt32(dr.GetOrdinal("consol"));
                                // SetStatus is applied to each loaded object before it is added to
                                // the list.
                                objT.SetStatus();
                                lista.Add(objT);
                            }
                        }
                    }
                }
            }
            //RETURN
            return lista;
        }
        #endregion
        #endregion
    }
}
