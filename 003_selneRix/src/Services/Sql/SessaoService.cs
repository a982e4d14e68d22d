using System;
using System.Collections.Generic;
using System.Text;

namespace selneRix.Services.Sql
{
    #region SESSAO

    public static class SessaoService
    {
        /// <summary>
        /// Cria uma nova classe T a partir de um id de sessao.     
        /// </summary>
        /// <typeparam name="T">Classe derivada de Sessao</typeparam>
        /// <param name="connectionString_">Connection string da BD</param>
        /// <param name="id_">id da sessao </param>
        /// <returns>Retorna a nova classe criada; Se o id indicado não existir será criada uma nova sessão</returns>
        public static T New<T>(string connectionString_, int id_) where T : Models.Sessao, new()
        {
            T ret_ = Get<T>(connectionString_, id_);
            if (ret_ == null)
            {
                //Not exists
                ret_ = Activator.CreateInstance<T>();
            }
            return ret_;
        }

        /// <summary>
        /// Cria um class T com os dados da sessão do id indicado
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="connectionString_"></param>
        /// <param name="id_">id da sessao </param>
        /// <returns></returns>
        public static T Get<T>(string connectionString_, int id_) where T : Models.Sessao, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || id_ <= 0)
            {
                return null;
            }

            T ret_ = null;

            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                conn.Open();
                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT [id], [origem], [origem_id], [posto_id], [abertura], [aberturauser], [exclusivo], [fecho], [fechouser] FROM [sessoes] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);
                    using (System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        if (rdr != null && rdr.HasRows)
                        {
                            ret_ = Activator.CreateInstance<T>();
                            while (rdr.Read())
                            {
                                ret_.id = (rdr.IsDBNull(rdr.GetOrdinal("id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("id")));
                                ret_.origem = symeNex.Helpers.GlobalHelper.toString(rdr["origem"]);
                                ret_.origem_id = (rdr.IsDBNull(rdr.GetOrdinal("origem_id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("origem_id")));
                                ret_.posto_id = (rdr.IsDBNull(rdr.GetOrdinal("posto_id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("posto_id")));
                                ret_.abertura = (rdr.IsDBNull(rdr.GetOrdinal("abertura")) ? (DateTime?)null : rdr.GetDateTime(rdr.GetOrdinal("abertura")));
                                ret_.aberturauser = symeNex.Helpers.GlobalHelper.toString(rdr["aberturauser"]);
                                ret_.exclusivo = (rdr.IsDBNull(rdr.GetOrdinal("exclusivo")) ? false : rdr.GetBoolean(rdr.GetOrdinal("exclusivo")));
                                ret_.fecho = (rdr.IsDBNull(rdr.GetOrdinal("fecho")) ? (DateTime?)null : rdr.GetDateTime(rdr.GetOrdinal("fecho")));
                                ret_.fechouser = symeNex.Helpers.GlobalHelper.toString(rdr["fechouser"]);

                                ret_.IsNew = false;
                                ret_.IsEditMode = true;
                                ret_.HasChanges = false;
                            }
                        }//HasRows
                    }//Dara reader
                }//Command
            }//Connection

            return ret_;

        }//Get

        /// <summary>
        /// Pesquisa a sessão aberta na origem indicada para a origem_id e o posto_id indicado
        /// </summary>
        /// <typeparam name="T">Classe derivada de Sessao</typeparam>
        /// <param name="connectionString_"></param>
        /// <param name="origem_">sigla (definida pela equipamento) da origem da sessao</param>
        /// <param name="origem_id_">id da origem (p.e. mesa1,desmarcado01)</param>
        /// <param name="posto_id_">id do posto</param>
        /// <returns></returns>
        public static T Get<T>(string connectionString_, string origem_, int origem_id_, int posto_id_) where T : Models.Sessao, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_) || origem_id_ <= 0)
            {
                return null;
            }

            T ret_ = null;

            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                conn.Open();
                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT [id], [origem], [origem_id], [posto_id], [abertura], [aberturauser], [exclusivo], [fecho], [fechouser] FROM [sessoes] WHERE [origem] = @porigem AND [origem_id] = @porigem_id AND [posto_id] = @pposto_id AND [fecho] IS NULL";
                    cmd.Parameters.AddWithValue("@porigem", origem_);
                    cmd.Parameters.AddWithValue("@porigem_id", origem_id_);
                    cmd.Parameters.AddWithValue("@pposto_id", posto_id_);
                    using (System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        if (rdr != null && rdr.HasRows)
                        {
                            ret_ = Activator.CreateInstance<T>();
                            while (rdr.Read())
                            {
                                ret_.id = (rdr.IsDBNull(rdr.GetOrdinal("id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("id")));
                                ret_.origem = symeNex.Helpers.GlobalHelper.toString(rdr["origem"]);
                                ret_.origem_id = (rdr.IsDBNull(rdr.GetOrdinal("origem_id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("origem_id")));
                                ret_.posto_id = (rdr.IsDBNull(rdr.GetOrdinal("posto_id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("posto_id")));
                                ret_.abertura = (rdr.IsDBNull(rdr.GetOrdinal("abertura")) ? (DateTime?)null : rdr.GetDateTime(rdr.GetOrdinal("abertura")));
                                ret_.aberturauser = symeNex.Helpers.GlobalHelper.toString(rdr["aberturauser"]);
                                ret_.exclusivo = (rdr.IsDBNull(rdr.GetOrdinal("exclusivo")) ? false : rdr.GetBoolean(rdr.GetOrdinal("exclusivo")));
                                ret_.fecho = (rdr.IsDBNull(rdr.GetOrdinal("fecho")) ? (DateTime?)null : rdr.GetDateTime(rdr.GetOrdinal("fecho")));
                                ret_.fechouser = symeNex.Helpers.GlobalHelper.toString(rdr["fechouser"]);

                                ret_.IsNew = false;
                                ret_.IsEditMode = true;
                                ret_.HasChanges = false;
                            }
                        }//HasRows
                    }//Dara reader
                }//Command
            }//Connection

            return ret_;

        }//Get

        public static T GetOpen<T>(string connectionString_, string origem_, int posto_id_) where T : Models.Sessao, new()
        {
            if (string.IsNullOrWhiteSpace(connectionString_))
            {
                return null;
            }

            T ret_ = null;

            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                conn.Open();
                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT [id], [origem], [origem_id], [posto_id], [abertura], [aberturauser], [exclusivo], [fecho], [fechouser] FROM [sessoes] WHERE [origem] = @porigem AND [posto_id] = @pposto_id AND [fecho] IS NULL";
                    cmd.Parameters.AddWithValue("@porigem", origem_);
                    cmd.Parameters.AddWithValue("@pposto_id", posto_id_);
                    using (System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        if (rdr != null && rdr.HasRows)
                        {
                            ret_ = Activator.CreateInstance<T>();
                            while (rdr.Read())
                            {
                                ret_.id = (rdr.IsDBNull(rdr.GetOrdinal("id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("id")));
                                ret_.origem = symeNex.Helpers.GlobalHelper.toString(rdr["origem"]);
                                ret_.origem_id = (rdr.IsDBNull(rdr.GetOrdinal("origem_id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("origem_id")));
                                ret_.posto_id = (rdr.IsDBNull(rdr.GetOrdinal("posto_id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("posto_id")));
                                ret_.abertura = (rdr.IsDBNull(rdr.GetOrdinal("abertura")) ? (DateTime?)null : rdr.GetDateTime(rdr.GetOrdinal("abertura")));
                                ret_.aberturauser = symeNex.Helpers.GlobalHelper.toString(rdr["aberturauser"]);
                                ret_.exclusivo = (rdr.IsDBNull(rdr.GetOrdinal("exclusivo")) ? false : rdr.GetBoolean(rdr.GetOrdinal("exclusivo")));
                                ret_.fecho = (rdr.IsDBNull(rdr.GetOrdinal("fecho")) ? (DateTime?)null : rdr.GetDateTime(rdr.GetOrdinal("fecho")));
                                ret_.fechouser = symeNex.Helpers.GlobalHelper.toString(rdr["fechouser"]);

                                ret_.IsNew = false;
                                ret_.IsEditMode = true;
                                ret_.HasChanges = false;
                            }
                        }//HasRows
                    }//Dara reader
                }//Command
            }//Connection

            return ret_;

        }//GetOpen
 
        /// <summary>
        /// Verifica se existe a sessão indicada
        /// </summary>
        /// <param name="connectionString_"></param>
        /// <param name="id_"></param>
        /// <returns></returns>
        public static bool Exists(string connectionString_, int id_)
        {

            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                conn.Open();

                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [sessoes] WHERE [id] = @pid";
                    cmd.Parameters.AddWithValue("@pid", id_);

                    return (symeNex.Helpers.GlobalHelper.toInt(cmd.ExecuteScalar()) > 0);

                }//Command

            }//Connection

        }//Exists

        /// <summary>
        /// Verifica se existe uma sessão com os parametros indicados
        /// </summary>
        /// <param name="connectionString_"></param>
        /// <param name="origem_"></param>
        /// <param name="origem_id_"></param>
        /// <param name="posto_id_"></param>
        /// <returns></returns>
        public static bool Exists(string connectionString_, string origem_, int origem_id_, int posto_id_, bool open_=true)
        {

            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                conn.Open();

                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT COUNT(*) FROM [sessoes] WHERE [origem] = @porigem AND [origem_id] = @porigem_id AND [posto_id] = @pposto_id";
                    if (open_) { cmd.CommandText += " AND [fecho] IS NULL"; }
                    cmd.Parameters.AddWithValue("@porigem", origem_);
                    cmd.Parameters.AddWithValue("@porigem_id", origem_id_);
                    cmd.Parameters.AddWithValue("@pposto_id", posto_id_);

                    return (symeNex.Helpers.GlobalHelper.toInt(cmd.ExecuteScalar()) > 0);

                }//Command

            }//Connection

        }//Exists

        #region ABRE/FECHA

        /// <summary>
        /// Cria, grava e devolve uma sessao na origem indicada para a origem_id e o posto_id indicado
        /// ATENÇÃO: Usa uma transação existente
        /// </summary>
        /// <typeparam name="T">Classe derivada de Sessao</typeparam>
        /// <param name="connection_">SqlConnection.connection para gravação na BD</param>
        /// <param name="origem_">sigla (definida pela equipamento) da origem da sessao</param>
        /// <param name="origem_id_">id da origem (p.e. mesa1,desmarcado01)</param>
        /// <param name="posto_id_">id do posto</param>
        /// <param name="exclusivo_">Se a sessao é exclusiva, i.e., apenas 1 em aberto por origem/origem_id</param>
        /// <param name="abredt_">Data/Hora de abertura da sessão; Se estiver a null, toma a data/hora atual</param>
        /// <returns></returns>
        public static T Abre<T>(symeNex.Models.SqlConnectionTransaction connection_, 
                    string origem_, int origem_id_, int posto_id_, bool exclusivo_ = true, DateTime? abredt_ = null)
                    where T : Models.Sessao, new()
        {
            if(!abredt_.HasValue || abredt_ == DateTime.MinValue){abredt_ = DateTime.Now;}

            connection_.Open();//If is close, open it
            bool exists_;
            using (System.Data.SqlClient.SqlCommand chk_ = new System.Data.SqlClient.SqlCommand("SELECT COUNT(*) FROM [sessoes] WHERE [origem] = @porigem AND [origem_id] = @porigem_id AND [posto_id] = @pposto_id AND [fecho] IS NULL", connection_.Connection, connection_.Transaction))
            {
                chk_.Parameters.AddWithValue("@porigem", origem_);
                chk_.Parameters.AddWithValue("@porigem_id", origem_id_);
                chk_.Parameters.AddWithValue("@pposto_id", posto_id_);
                exists_ = (symeNex.Helpers.GlobalHelper.toInt(chk_.ExecuteScalar()) > 0);
            }
            if (exists_)
            {
                throw new Exception("Já existe uma sessão aberta com os parametros indicados.");
            }

            T ret_ = null;

            connection_.Open();//If is close, open it
            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "INSERT INTO [sessoes] ([origem], [origem_id], [posto_id], [abertura], [exclusivo]) "
                                + "OUTPUT INSERTED.id, INSERTED.[origem], INSERTED.[origem_id], INSERTED.[posto_id], INSERTED.[abertura], INSERTED.[aberturauser], INSERTED.[exclusivo] "
                                + "VALUES (@porigem, @porigem_id, @pposto_id, @pabertura, @pexclusivo)";
                cmd.Parameters.AddWithValue("@porigem", origem_);
                cmd.Parameters.AddWithValue("@porigem_id", origem_id_);
                cmd.Parameters.AddWithValue("@pposto_id", posto_id_);
                cmd.Parameters.AddWithValue("@pexclusivo", exclusivo_);
                cmd.Parameters.AddWithValue("@pabertura", abredt_);

                using (System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader())
                {
                    if (rdr != null && rdr.HasRows)
                    {
                        ret_ = Activator.CreateInstance<T>();
                        while (rdr.Read())
                        {
                            ret_.id = symeNex.Helpers.GlobalHelper.toInt(rdr["id"]);
                            ret_.origem = symeNex.Helpers.GlobalHelper.toString(rdr["origem"]);
                            ret_.origem_id = symeNex.Helpers.GlobalHelper.toInt(rdr["origem_id"]);
                            ret_.posto_id = symeNex.Helpers.GlobalHelper.toInt(rdr["posto_id"]);
                            ret_.abertura = symeNex.Helpers.GlobalHelper.toDateTime(rdr["abertura"]);
                            ret_.aberturauser = symeNex.Helpers.GlobalHelper.toString(rdr["aberturauser"]);
                            ret_.exclusivo = symeNex.Helpers.GlobalHelper.toBool(rdr["exclusivo"]);

                            ret_.IsNew = false;
                            ret_.IsEditMode = false;
                            ret_.HasChanges = false;
                        }
                    }//HasRows
                }//Data reader
            }//Command

            //Retorna
            return ret_;

        }//Abre

        /// <summary>
        /// Cria e abre uma nova sessão com os parametros indicados 
        /// ATENÇÃO: Usa uma transação existente
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="connection_">Dados de ligação com a base de dados</param>
        /// <param name="origem_">sigla (definida pela equipamento) da origem da sessao</param>
        /// <param name="origem_id_">id da origem (p.e. mesa1,desmarcado01)</param>
        /// <param name="posto_id_">id do posto</param>
        /// <param name="exclusivo_">Se a sessao é exclusiva, i.e., apenas 1 em aberto por origem/origem_id</param>
        /// <param name="abredt_">Data/Hora de abertura da sessão; Se não indicado ou nulo será tomada a data/hora de sistema</param>
        /// <returns></returns>
        public static T New<T>(symeNex.Models.SqlConnectionTransaction connection_,
                        string origem_, int origem_id_, int posto_id_, bool exclusivo_ = true, DateTime? abredt_ = null)
                        where T : Models.Sessao, new()
        {
            //Abre a sessão e retorna os dados
            return Abre<T>(connection_, origem_, origem_id_, posto_id_, exclusivo_, abredt_);

        }//New

        /// <summary>
        /// Fecha a sessão
        /// </summary>
        /// <param name="objT_">classe T a gravar na BD</param>
        /// <param name="connection">Conexão a BD</param>
        /// <param name="fechodt_">Data/Hora de fecho da sessão; Se não indicado ou nulo será tomada a data/hora de sistema</param>
        public static void Fecha( this Models.Sessao objT_ , symeNex.Models.SqlConnectionTransaction connection , DateTime? fechodt_ = null)
        {
            Services.Sql.SessaoService.Fecha(connection, objT_, fechodt_);

        }//Fecha

        /// <summary>
        ///  Fecha a sessao 
        /// </summary>
        /// <param name="connection_">Conexão a BD</param>
        /// <param name="sessao_">objecto T representativo da sessão</param>
        /// <param name="fechodt_">Data/Hora de fecho da sessão; Se não indicado ou nulo será tomada a data/hora de sistema</param>
        public static void Fecha(symeNex.Models.SqlConnectionTransaction connection_, Models.Sessao sessao_, DateTime? fechodt_ = null)
        {
            if (!fechodt_.HasValue || fechodt_ == DateTime.MinValue) { fechodt_ = DateTime.Now; }

            connection_.Open();//If is close, open it
            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [sessoes] SET [fecho] = @pfechodt,[fechouser]=[dbo].[izUDF_UserName]() WHERE [fecho] IS NULL AND [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", sessao_.id);
                cmd.Parameters.AddWithValue("@pfechodt", symeNex.Helpers.GlobalHelper.toDBDateTime(fechodt_));
                if (cmd.ExecuteNonQuery() <= 0)
                {
                    throw new Exception("Não foi possivel localizar a sessao ou esta já sessão já se encontra fechada");
                }
                sessao_.fecho = fechodt_;
            }//Command

        }//Fecha

        /// <summary>
        /// Fecha a sessão indicada for origem e origem_id
        /// </summary>
        /// <param name="connection_">Conexão a BD</param>
        /// <param name="origem_">sigla (definida pela equipamento) da origem da sessao</param>
        /// <param name="origem_id_">id da origem (p.e. mesa1,desmarcado01)</param>
        /// <param name="posto_id_">Se indicado 0,negativo ou null será ignorado</param>
        /// <param name="fechodt_">Data/Hora de fecho da sessão; Se não indicado ou nulo será tomada a data/hora de sistema</param>
        /// <returns>Retorna a data/hora de fecho da sessão (é indicado data for nula) </returns>
        public static DateTime? Fecha(symeNex.Models.SqlConnectionTransaction connection_, 
                        string origem_, int origem_id_, int posto_id_,  DateTime? fechodt_ = null)
        {
            if (!fechodt_.HasValue || fechodt_ == DateTime.MinValue) { fechodt_ = DateTime.Now; }

            connection_.Open();//If is close, open it
            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [sessoes] SET [fecho] = @pfechodt,[fechouser]=[dbo].[izUDF_UserName]() WHERE [fecho] IS NULL AND [origem] = @porigem AND [origem_id] = @porigem_id";
                if (posto_id_ > 0)
                {
                    cmd.CommandText += " AND [posto_id] = @pposto_id";
                    cmd.Parameters.AddWithValue("@pposto_id", posto_id_);
                }

                cmd.Parameters.AddWithValue("@porigem", origem_);
                cmd.Parameters.AddWithValue("@porigem_id", origem_id_);
                cmd.Parameters.AddWithValue("@pfechodt", symeNex.Helpers.GlobalHelper.toDBDateTime(fechodt_));
                if (cmd.ExecuteNonQuery() <= 0)
                {
                    throw new Exception("Não foi possivel localizar a sessao ou esta já sessão já se encontra fechada");
                }
                
            }//Command

            return fechodt_;

        }//Fecha

        /// <summary>
        /// Fecha a todas as sessões abertas na origem indicada
        /// </summary>
        /// <param name="connection_">Conexão à BD</param>
        /// <param name="origem_">sigla (definida pela equipamento) da origem da sessao</param>
        /// <param name="posto_id_">Se indicado 0,negativo ou null será ignorado</param>
        /// <param name="fechodt_">Data/Hora de fecho da sessão; Se não indicado ou nulo será tomada a data/hora de sistema</param>
        /// <returns>Retorna a data/hora de fecho da sessão (é indicado data for nula) </returns>
        public static DateTime? Fecha(symeNex.Models.SqlConnectionTransaction connection_,
                        string origem_, int posto_id_, DateTime? fechodt_ = null)
        {
            if (!fechodt_.HasValue || fechodt_ == DateTime.MinValue) { fechodt_ = DateTime.Now; }

            connection_.Open();//If is close, open it
            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "UPDATE [sessoes] SET [fecho] = @pfechodt,[fechouser]=[dbo].[izUDF_UserName]() WHERE [fecho] IS NULL AND [origem] = @porigem";
                if (posto_id_ > 0)
                {
                    cmd.CommandText += " AND [posto_id] = @pposto_id";
                    cmd.Parameters.AddWithValue("@pposto_id", posto_id_);
                }

                cmd.Parameters.AddWithValue("@porigem", origem_);
                cmd.Parameters.AddWithValue("@pfechodt", symeNex.Helpers.GlobalHelper.toDBDateTime(fechodt_));
                if (cmd.ExecuteNonQuery() <= 0)
                {
                    throw new Exception("Não foi possivel localizar a sessao ou esta já sessão já se encontra fechada");
                }

            }//Command

            return fechodt_;


        }//Fecha

        #endregion ABRE/FECHA

        #region DELETE

        /// <summary>
        /// Apaga (DELETE) a sessão aberta na ligação.
        /// ATENÇÃO: SÓ apaga se estiver aberta
        /// </summary>
        /// <param name="objT_">objecto com os dados da sessão a apagar</param>
        /// <param name="connection_">Dados de ligação com a base de dados</param>
        public static void Delete(this Models.Sessao objT_, symeNex.Models.SqlConnectionTransaction connection_)
        {
            Delete(connection_, objT_.id);
        }

        /// <summary>
        /// Apaga (DELETE) a sessão aberta na ligação.
        /// ATENÇÃO: SÓ apaga se estiver aberta
        /// </summary>
        /// <param name="connection_">Dados de ligação com a base de dados</param>
        /// <param name="sessao_id_">Id do registo a apagar</param> 
        public static void Delete(symeNex.Models.SqlConnectionTransaction connection_, int sessao_id_)
        {
            connection_.Open();//If is close, open it
            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [sessoes] WHERE [fecho] IS NULL AND [id] = @pid";
                cmd.Parameters.AddWithValue("@pid", sessao_id_);
                cmd.ExecuteNonQuery();
            }//Command

            return;

        }//Delete

        /// <summary>
        /// Apaga sessões de uma origem/origem_id abertas (se posto_id indicado filtra também pelo posto_id)
        /// ATENÇÃO: SÓ apaga se estiver aberta
        /// </summary>
        /// <param name="connection_">Dados de ligação com a base de dados</param>
        /// <param name="origem_">sigla (definida pela equipamento) da origem da sessao</param>
        /// <param name="origem_id_">id da origem (p.e. mesa1,desmarcado01)</param>
        /// <param name="posto_id_">Se null será ignorado</param>
        public static void Delete(symeNex.Models.SqlConnectionTransaction connection_, 
                    string origem_, int origem_id_, int? posto_id_ = null)
        {
            connection_.Open();//If is close, open it
            using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
            {
                cmd.Connection = connection_.Connection;
                cmd.Transaction = connection_.Transaction;
                cmd.CommandText = "DELETE FROM [sessoes] WHERE [fecho] IS NULL AND [origem] = @porigem AND [origem_id] = @porigem_id";
                if (posto_id_.HasValue)
                {
                    cmd.CommandText += " AND [posto_id] = @ppostoid";
                }
                cmd.Parameters.AddWithValue("@porigem", origem_);
                cmd.Parameters.AddWithValue("@porigem_id", origem_id_);
                cmd.Parameters.AddWithValue("@ppostoid", (object)posto_id_ ?? DBNull.Value);
                cmd.ExecuteNonQuery();
            }//Command

            return;

        }//Delete

        #endregion 

        #region ISOPEN

        /// <summary>
        /// Verifica se a sessão apontada pelo id está aberta
        /// </summary>
        /// <param name="connectionString_"></param>
        /// <param name="sessao_"></param>
        /// <returns>Retorna o id da sessao se a sessão estiver aberta</returns>
        public static int IsSessaoOpen(this Models.Sessao objT_, string connectionString_, int sessao_)
        {
            return Services.Sql.SessaoService.IsSessaoOpen(connectionString_, objT_.id);
        }

        /// <summary>
        /// Verifica se a sessão apontada pelo id está aberta
        /// </summary>
        /// <param name="connectionString_"></param>
        /// <param name="sessao_id_"></param>
        /// <returns>Retorna o id da sessao se a sessão estiver aberta</returns>
        public static int IsSessaoOpen(string connectionString_, int sessao_id_)
        {
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                conn.Open();
                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT TOP 1 ISNULL([id],0) FROM [sessoes] WHERE [id] = @pid AND [fecho] IS NULL ORDER BY [id]";
                    cmd.Parameters.AddWithValue("@pid", sessao_id_);
                    return symeNex.Helpers.GlobalHelper.toInt(cmd.ExecuteScalar());
                }//Command
            }// Connection
        }//IsOpen

        /// <summary>
        /// Verifica se existe alguma sesão aberta para o posto
        /// </summary>
        /// <param name="connectionString_"></param>
        /// <param name="posto_id_"></param>
        /// <param name="origem_">origem da sessão</param>
        /// <param name="origem_id_">origem_id da sessão</param>
        /// <returns></returns>
        public static int IsSessaoOpen(string connectionString_, int posto_id_, string origem_, int origem_id_ = 0)
        {
            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                conn.Open();
                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT TOP 1 ISNULL([id],0) FROM [sessoes] WHERE [fecho] IS NULL AND [posto_id] = @pposto_id AND [origem] = @porigem";
                    if (origem_id_ > 0)
                    {
                        cmd.CommandText += " AND [origem_id] = @porigem_id";
                    }
                    cmd.CommandText += " ORDER BY [id]";
                    cmd.Parameters.AddWithValue("@porigem", origem_);
                    cmd.Parameters.AddWithValue("@porigem_id", origem_id_);
                    cmd.Parameters.AddWithValue("@pposto_id", posto_id_);
                    return symeNex.Helpers.GlobalHelper.toInt(cmd.ExecuteScalar());
                }//Command
            }// Connection
        }//IsOpen

        #endregion ISOPEN

        #region LIST

        /// <summary>
        /// Devolve a lista de sessões com o criterio indicado
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="connectionString_"></param>
        /// <param name="where_">string com o where (p.e. where origem="SR")</param>
        /// <param name="order_">string com o order com 'order by'</param>
        /// <returns></returns>
        public static List<T> GetList<T>(string connectionString_, string where_ = null, string order_ = null) where T : Models.Sessao, new()
        {

            List<T> ret_ = new List<T>();

            using (System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(connectionString_))
            {
                conn.Open();
                using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
                {
                    cmd.Connection = conn;
                    cmd.CommandText = "SELECT [id], [origem], [origem_id], [posto_id], [abertura], [aberturauser], [exclusivo], [fecho], [fechouser] FROM [sessoes]";
                    if (!string.IsNullOrEmpty(where_))
                    {
                        cmd.CommandText += " " + where_;
                    }
                    if (!string.IsNullOrEmpty(order_))
                    {
                        cmd.CommandText += " " + order_;
                    }
                    using (System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader())
                    {
                        if (rdr != null && rdr.HasRows)
                        {
                            while (rdr.Read())
                            {
                                var _s = Activator.CreateInstance<T>();
                                _s.id = (rdr.IsDBNull(rdr.GetOrdinal("id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("id")));
                                _s.origem = (rdr.IsDBNull(rdr.GetOrdinal("origem")) ? "" : rdr.GetString(rdr.GetOrdinal("origem")));
                                _s.origem_id = (rdr.IsDBNull(rdr.GetOrdinal("origem_id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("origem_id")));
                                _s.posto_id = (rdr.IsDBNull(rdr.GetOrdinal("posto_id")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("posto_id")));
                                _s.abertura = (rdr.IsDBNull(rdr.GetOrdinal("abertura")) ? (DateTime?)null : rdr.GetDateTime(rdr.GetOrdinal("abertura")));
                                _s.aberturauser = (rdr.IsDBNull(rdr.GetOrdinal("aberturauser")) ? "" : rdr.GetString(rdr.GetOrdinal("aberturauser")));
                                _s.exclusivo = (rdr.IsDBNull(rdr.GetOrdinal("exclusivo")) ? false : rdr.GetBoolean(rdr.GetOrdinal("exclusivo")));
                                _s.fecho = (rdr.IsDBNull(rdr.GetOrdinal("fecho")) ? (DateTime?)null : rdr.GetDateTime(rdr.GetOrdinal("fecho")));
                                _s.fechouser = (rdr.IsDBNull(rdr.GetOrdinal("fechouser")) ? "" : rdr.GetString(rdr.GetOrdinal("fechouser")));

                                _s.IsNew = false;
                                _s.IsEditMode = true;
                                _s.HasChanges = false;

                                ret_.Add(_s);

                            }//While read
                        }//HasRows
                    }//Data Reader
                }//Command
            }//Connection

            return ret_;
        }//GetList

        public static List<T> GetOpenList<T>(string connectionString_, string origem_) where T : Models.Sessao, new()
        {
            return Services.Sql.SessaoService.GetList<T>(connectionString_, "WHERE [origem]='" + (origem_ ?? string.Empty).Replace("'", "''") + "' AND [fecho] IS NULL", "ORDER BY [origem],[origem_id],[posto_id]");
        }//GetOpenList

        #endregion LIST

    }//Class

    #endregion SESSAO

}
