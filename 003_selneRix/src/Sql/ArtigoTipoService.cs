/*
 * Loads and saves rows of the artigostipo table, which are keyed by the pair ano and tipo, and
 * copies their columns onto ArtigoTipo objects. Get, New, Exists and GetList each open and dispose
 * their own connection built from a connection string. Save, Insert, Update and Delete run on a
 * caller-supplied SqlConnectionTransaction, which lets several writes share one transaction. Save
 * counts matching rows inside that transaction to choose between Insert and Update. After every
 * load or write the IsNew, IsEditMode and HasChanges flags are reset so that the object's state
 * matches the row.
 */
using symeNex.Helpers;
using selneRix.Models;
using System;
using System.Collections.Generic;
using System.Text;

namespace selneRix.Services.Sql
{
  /// <summary>
  /// Save, Insert, Update and Delete take ArtigoTipo as a this parameter, so they can also be
  /// called as extension methods, for example obj.Save(conn).
  /// </summary>
  public static class ArtigoTipoService
  {
    /// <summary>
    /// Never returns null. If Get finds the row for the year of datatrabalho_ and tipo_, that row
    /// is returned. Otherwise a fresh T is returned with whatever flags its constructor sets. A
    /// blank connection string or a tipo_ of 0 or less makes Get return null without querying, so
    /// New then yields a blank object.
    /// </summary>
    public static T New<T>(string connectionString_, DateTime datatrabalho_, int tipo_) where T : ArtigoTipo, new()
    {
      T objT = Get<T>(connectionString_, datatrabalho_, tipo_);
      if (objT == null)
      {
        objT = (T)Activator.CreateInstance(typeof(T));
      }
      return objT;
    }
    /// <summary>
    /// Returns null in three cases: a blank connection string, a tipo_ of 0 or less, or no matching
    /// row. The ano filter is built from datatrabalho_ by GlobalHelper.ano, so callers pass a date
    /// here, whereas Exists, Save and Delete work with the ano string itself.
    /// </summary>
    public static T Get<T>(string connectionString_, DateTime datatrabalho_, int tipo_) where T : ArtigoTipo, new()
    {
      if (string.IsNullOrWhiteSpace(connectionString_) || tipo_ <= 0) { return null; }
      T objT = null;
      using (System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection(connectionString_))
      {
        cnn.Open();
        using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
        {
          cmd.Connection = cnn;
          cmd.CommandText = "SELECT [ano], [tipo], [producttype], [productcategory], [inventaria], [desig], [cliva], [cldesc], [clcom], [unimed], [ftconv], [formula], [composto], [gestao], [inventario], [irs], [irstx], [entidades], [pv1nome], [pv2nome], [pv3nome], [pv4nome], [pv1calculo], [pv2calculo], [pv3calculo], [pv4calculo] FROM [artigostipo] WHERE [ano] = @pano AND [tipo] = @ptipo";
          cmd.Parameters.AddWithValue("@pano", GlobalHelper.ano(datatrabalho_, 2));
          cmd.Parameters.AddWithValue("@ptipo", tipo_);
          using (System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader())
          {
            // The object is created only when rows exist, and that is what gives null on no match.
            // The loop writes every row into the same instance, so if several rows match, the
            // values of the last row read are kept.
            if (rdr != null && rdr.HasRows)
            {
              objT = (T)Activator.CreateInstance(typeof(T));
              while (rdr.Read())
              {
                // Text columns here go through GlobalHelper.toString, while GetList checks
                // IsDBNull itself. Numeric columns become 0 on DBNull and boolean columns become
                // false.
                objT.ano = GlobalHelper.toString(rdr["ano"]);
                // The tipo column is stored in the id property, and Save, Insert, Update and
                // Delete send id back as @ptipo.
                objT.id = rdr.IsDBNull(rdr.GetOrdinal("tipo")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("tipo"));
                objT.producttype = GlobalHelper.toString(rdr["producttype"]);
                objT.productcategory = GlobalHelper.toString(rdr["productcategory"]);
                objT.inventaria = !rdr.IsDBNull(rdr.GetOrdinal("inventaria")) && rdr.GetBoolean(rdr.GetOrdinal("inventaria"));
                objT.desig = GlobalHelper.toString(rdr["desig"]);
                objT.cliva = GlobalHelper.toString(rdr["cliva"]);
                objT.cldesc = GlobalHelper.toString(rdr["cldesc"]);
                objT.clcom = GlobalHelper.toString(rdr["clcom"]);
                objT.unimed = GlobalHelper.toString(rdr["unimed"]);
                objT.ftconv = rdr.IsDBNull(rdr.GetOrdinal("ftconv")) ? 0.0m : rdr.GetDecimal(rdr.GetOrdinal("ftconv"));
                objT.formula = GlobalHelper.toString(rdr["formula"]);
                objT.composto = rdr.IsDBNull(rdr.GetOrdinal("composto")) ? (Int16)0 : rdr.GetInt16(rdr.GetOrdinal("composto"));
                objT.gestao = rdr.IsDBNull(rdr.GetOrdinal("gestao")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("gestao"));
                objT.inventario = !rdr.IsDBNull(rdr.GetOrdinal("inventario")) && rdr.GetBoolean(rdr.GetOrdinal("inventario"));
                objT.irs = !rdr.IsDBNull(rdr.GetOrdinal("irs")) && rdr.GetBoolean(rdr.GetOrdinal("irs"));
                objT.irstx = rdr.IsDBNull(rdr.GetOrdinal("irstx")) ? 0.0m : rdr.GetDecimal(rdr.GetOrdinal("irstx"));
                objT.entidades = GlobalHelper.toString(rdr["entidades"]);
                objT.pv1nome = GlobalHelper.toString(rdr["pv1nome"]);
                objT.pv2nome = GlobalHelper.toString(rdr["pv2nome"]);
                objT.pv3nome = GlobalHelper.toString(rdr["pv3nome"]);
                objT.pv4nome = GlobalHelper.toString(rdr["pv4nome"]);
                objT.pv1calculo = GlobalHelper.toString(rdr["pv1calculo"]);
                objT.pv2calculo = GlobalHelper.toString(rdr["pv2calculo"]);
                objT.pv3calculo = GlobalHelper.toString(rdr["pv3calculo"]);
                objT.pv4calculo = GlobalHelper.toString(rdr["pv4calculo"]);
                // Marks the loaded object as an existing, unmodified row, so Save treats it as a
                // candidate for Update.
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
    /// Runs on its own connection and not inside any SqlConnectionTransaction. It takes ano as a
    /// string, unlike Get, which derives ano from a date. COUNT(*) greater than 0 gives true.
    /// </summary>
    public static bool Exists(string connectionString_, string ano_, int tipo_)
    {
      using (System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection(connectionString_))
      {
        cnn.Open();
        using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
        {
          cmd.Connection = cnn;
          cmd.CommandText = "SELECT COUNT(*) FROM [artigostipo] WHERE [ano] = @pano AND [tipo] = @ptipo";
          cmd.Parameters.AddWithValue("@pano", ano_);
          cmd.Parameters.AddWithValue("@ptipo", tipo_);
          return GlobalHelper.toInt(cmd.ExecuteScalar()) > 0;
        }
      }
    }
    /// <summary>
    /// Rejects the object by throwing a plain Exception before any database work if HasErrors is
    /// set. IsNew is then recomputed from the database rather than trusted. For example, an object
    /// loaded by Get has IsNew false, but if its row was deleted in the meantime the count is 0, so
    /// IsNew becomes true and Insert runs.
    /// </summary>
    public static void Save(this ArtigoTipo objT, symeNex.Models.SqlConnectionTransaction connection_)
    {
      if (objT.HasErrors) { throw new Exception("Existem campos com valores nulos ou inválidos!"); }
      objT.IsNew = !ArtigoTipoService.ExistsInTransaction(connection_, objT.ano, objT.id);
      if (objT.IsNew) { Insert(objT, connection_); } else { Update(objT, connection_); }
    }
    /// <summary>
    /// Uses the same count query as Exists, but binds it to the transaction's connection and
    /// transaction. It therefore counts rows that earlier commands in the same transaction have
    /// inserted or deleted.
    /// </summary>
    private static bool ExistsInTransaction(symeNex.Models.SqlConnectionTransaction connection_, string ano_, int tipo_)
    {
      // Open is called on the wrapper before the command is given its Connection and Transaction.
      // Insert, Update and Delete follow the same order.
      connection_.Open();
      using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
      {
        cmd.Connection = connection_.Connection;
        cmd.Transaction = connection_.Transaction;
        cmd.CommandText = "SELECT COUNT(*) FROM [artigostipo] WHERE [ano] = @pano AND [tipo] = @ptipo";
        cmd.Parameters.AddWithValue("@pano", ano_);
        cmd.Parameters.AddWithValue("@ptipo", tipo_);
        return GlobalHelper.toInt(cmd.ExecuteScalar()) > 0;
      }
    }
    /// <summary>
    /// Writes all 26 columns, including the ano and tipo key. Every value goes through
    /// GlobalHelper.toDBValue. When adding a column, keep the column list, the VALUES list and the
    /// parameter names in step, because VALUES is matched to the columns by position.
    /// </summary>
    public static void Insert(this ArtigoTipo objT, symeNex.Models.SqlConnectionTransaction connection_)
    {
      if (objT.HasErrors) { throw new Exception("Existem campos com valores nulos ou inválidos!"); }
      connection_.Open();
      using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
      {
        cmd.Connection = connection_.Connection;
        cmd.Transaction = connection_.Transaction;
        cmd.CommandText = "INSERT INTO [artigostipo] ([ano], [tipo], [producttype], [productcategory], [inventaria], [desig], [cliva], [cldesc], [clcom], [unimed], [ftconv], [formula], [composto], [gestao], [inventario], [irs], [irstx], [entidades], [pv1nome], [pv2nome], [pv3nome], [pv4nome], [pv1calculo], [pv2calculo], [pv3calculo], [pv4calculo]) VALUES (@pano, @ptipo, @pproducttype, @pproductcategory, @pinventaria, @pdesig, @pcliva, @pcldesc, @pclcom, @punimed, @pftconv, @pformula, @pcomposto, @pgestao, @pinventario, @pirs, @pirstx, @pentidades, @ppv1nome, @ppv2nome, @ppv3nome, @ppv4nome, @ppv1calculo, @ppv2calculo, @ppv3calculo, @ppv4calculo)";
        cmd.Parameters.AddWithValue("@pano", GlobalHelper.toDBValue(objT.ano));
        cmd.Parameters.AddWithValue("@ptipo", GlobalHelper.toDBValue(objT.id));
        cmd.Parameters.AddWithValue("@pproducttype", GlobalHelper.toDBValue(objT.producttype));
        cmd.Parameters.AddWithValue("@pproductcategory", GlobalHelper.toDBValue(objT.productcategory));
        cmd.Parameters.AddWithValue("@pinventaria", GlobalHelper.toDBValue(objT.inventaria));
        cmd.Parameters.AddWithValue("@pdesig", GlobalHelper.toDBValue(objT.desig));
        cmd.Parameters.AddWithValue("@pcliva", GlobalHelper.toDBValue(objT.cliva));
        cmd.Parameters.AddWithValue("@pcldesc", GlobalHelper.toDBValue(objT.cldesc));
        cmd.Parameters.AddWithValue("@pclcom", GlobalHelper.toDBValue(objT.clcom));
        cmd.Parameters.AddWithValue("@punimed", GlobalHelper.toDBValue(objT.unimed));
        cmd.Parameters.AddWithValue("@pftconv", GlobalHelper.toDBValue(objT.ftconv));
        cmd.Parameters.AddWithValue("@pformula", GlobalHelper.toDBValue(objT.formula));
        cmd.Parameters.AddWithValue("@pcomposto", GlobalHelper.toDBValue(objT.composto));
        cmd.Parameters.AddWithValue("@pgestao", GlobalHelper.toDBValue(objT.gestao));
        cmd.Parameters.AddWithValue("@pinventario", GlobalHelper.toDBValue(objT.inventario));
        cmd.Parameters.AddWithValue("@pirs", GlobalHelper.toDBValue(objT.irs));
        cmd.Parameters.AddWithValue("@pirstx", GlobalHelper.toDBValue(objT.irstx));
        cmd.Parameters.AddWithValue("@pentidades", GlobalHelper.toDBValue(objT.entidades));
        cmd.Parameters.AddWithValue("@ppv1nome", GlobalHelper.toDBValue(objT.pv1nome));
        cmd.Parameters.AddWithValue("@ppv2nome", GlobalHelper.toDBValue(objT.pv2nome));
        cmd.Parameters.AddWithValue("@ppv3nome", GlobalHelper.toDBValue(objT.pv3nome));
        cmd.Parameters.AddWithValue("@ppv4nome", GlobalHelper.toDBValue(objT.pv4nome));
        cmd.Parameters.AddWithValue("@ppv1calculo", GlobalHelper.toDBValue(objT.pv1calculo));
        cmd.Parameters.AddWithValue("@ppv2calculo", GlobalHelper.toDBValue(objT.pv2calculo));
        cmd.Parameters.AddWithValue("@ppv3calculo", GlobalHelper.toDBValue(objT.pv3calculo));
        cmd.Parameters.AddWithValue("@ppv4calculo", GlobalHelper.toDBValue(objT.pv4calculo));
        // If this call throws, for instance on a key that already exists, the flag updates below
        // are skipped and the object keeps its earlier state.
        cmd.ExecuteNonQuery();

        // After a successful insert the object is flagged the same way as one loaded by Get, so a
        // later Save will update it.
        objT.IsNew = false;
        objT.IsEditMode = true;
        objT.HasChanges = false;
      }
    }
    /// <summary>
    /// SET covers every column except ano and tipo. Those two only pick the row in WHERE, so Update
    /// cannot change an object's key. The affected-row count from ExecuteNonQuery is not read, so a
    /// key with no matching row raises no error here. IsNew is left unchanged.
    /// </summary>
    public static void Update(this ArtigoTipo objT, symeNex.Models.SqlConnectionTransaction connection_)
    {
      if (objT.HasErrors) { throw new Exception("Existem campos com valores nulos ou inválidos!"); }
      connection_.Open();
      using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
      {
        cmd.Connection = connection_.Connection;
        cmd.Transaction = connection_.Transaction;
        cmd.CommandText = "UPDATE [artigostipo] SET [producttype] = @pproducttype, [productcategory] = @pproductcategory, [inventaria] = @pinventaria, [desig] = @pdesig, [cliva] = @pcliva, [cldesc] = @pcldesc, [clcom] = @pclcom, [unimed] = @punimed, [ftconv] = @pftconv, [formula] = @pformula, [composto] = @pcomposto, [gestao] = @pgestao, [inventario] = @pinventario, [irs] = @pirs, [irstx] = @pirstx, [entidades] = @pentidades, [pv1nome] = @ppv1nome, [pv2nome] = @ppv2nome, [pv3nome] = @ppv3nome, [pv4nome] = @ppv4nome, [pv1calculo] = @ppv1calculo, [pv2calculo] = @ppv2calculo, [pv3calculo] = @ppv3calculo, [pv4calculo] = @ppv4calculo WHERE [ano] = @pano AND [tipo] = @ptipo";
        cmd.Parameters.AddWithValue("@pano", GlobalHelper.toDBValue(objT.ano));
        cmd.Parameters.AddWithValue("@ptipo", GlobalHelper.toDBValue(objT.id));
        cmd.Parameters.AddWithValue("@pproducttype", GlobalHelper.toDBValue(objT.producttype));
        cmd.Parameters.AddWithValue("@pproductcategory", GlobalHelper.toDBValue(objT.productcategory));
        cmd.Parameters.AddWithValue("@pinventaria", GlobalHelper.toDBValue(objT.inventaria));
        cmd.Parameters.AddWithValue("@pdesig", GlobalHelper.toDBValue(objT.desig));
        cmd.Parameters.AddWithValue("@pcliva", GlobalHelper.toDBValue(objT.cliva));
        cmd.Parameters.AddWithValue("@pcldesc", GlobalHelper.toDBValue(objT.cldesc));
        cmd.Parameters.AddWithValue("@pclcom", GlobalHelper.toDBValue(objT.clcom));
        cmd.Parameters.AddWithValue("@punimed", GlobalHelper.toDBValue(objT.unimed));
        cmd.Parameters.AddWithValue("@pftconv", GlobalHelper.toDBValue(objT.ftconv));
        cmd.Parameters.AddWithValue("@pformula", GlobalHelper.toDBValue(objT.formula));
        cmd.Parameters.AddWithValue("@pcomposto", GlobalHelper.toDBValue(objT.composto));
        cmd.Parameters.AddWithValue("@pgestao", GlobalHelper.toDBValue(objT.gestao));
        cmd.Parameters.AddWithValue("@pinventario", GlobalHelper.toDBValue(objT.inventario));
        cmd.Parameters.AddWithValue("@pirs", GlobalHelper.toDBValue(objT.irs));
        cmd.Parameters.AddWithValue("@pirstx", GlobalHelper.toDBValue(objT.irstx));
        cmd.Parameters.AddWithValue("@pentidades", GlobalHelper.toDBValue(objT.entidades));
        cmd.Parameters.AddWithValue("@ppv1nome", GlobalHelper.toDBValue(objT.pv1nome));
        cmd.Parameters.AddWithValue("@ppv2nome", GlobalHelper.toDBValue(objT.pv2nome));
        cmd.Parameters.AddWithValue("@ppv3nome", GlobalHelper.toDBValue(objT.pv3nome));
        cmd.Parameters.AddWithValue("@ppv4nome", GlobalHelper.toDBValue(objT.pv4nome));
        cmd.Parameters.AddWithValue("@ppv1calculo", GlobalHelper.toDBValue(objT.pv1calculo));
        cmd.Parameters.AddWithValue("@ppv2calculo", GlobalHelper.toDBValue(objT.pv2calculo));
        cmd.Parameters.AddWithValue("@ppv3calculo", GlobalHelper.toDBValue(objT.pv3calculo));
        cmd.Parameters.AddWithValue("@ppv4calculo", GlobalHelper.toDBValue(objT.pv4calculo));
        cmd.ExecuteNonQuery();

        objT.IsEditMode = true;
        objT.HasChanges = false;
      }
    }
    /// <summary>
    /// Unlike Insert and Update, Delete does not check HasErrors, and it passes ano and id directly
    /// instead of through GlobalHelper.toDBValue.
    /// </summary>
    public static void Delete(this ArtigoTipo objT, symeNex.Models.SqlConnectionTransaction connection_)
    {
      connection_.Open();
      using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
      {
        cmd.Connection = connection_.Connection;
        cmd.Transaction = connection_.Transaction;
        cmd.CommandText = "DELETE FROM [artigostipo] WHERE [ano] = @pano AND [tipo] = @ptipo";
        cmd.Parameters.AddWithValue("@pano", objT.ano);
        cmd.Parameters.AddWithValue("@ptipo", objT.id);
        cmd.ExecuteNonQuery();

        // IsEditMode goes false and HasChanges goes false, while IsNew keeps its previous value.
        objT.IsEditMode = false;
        objT.HasChanges = false;
      }
    }
    /// <summary>
    /// where_ and order_ are appended to the SELECT as raw text, each after a single space. Callers
    /// must therefore pass complete clauses including their keywords, for example "WHERE [gestao] =
    /// 1" and "ORDER BY [desig]", and the WHERE text must come before the ORDER BY text.
    /// </summary>
    public static List<ArtigoTipo> GetList(string connectionString_, string where_ = null, string order_ = null, bool withSpecials_ = false)
    {
      List<ArtigoTipo> objsT = null;
      if (withSpecials_)
      {
        objsT = new List<ArtigoTipo>();
        ArtigoTipo objT = new ArtigoTipo();
        objT.id = -1;
        objT.desig = "(Todos)";
        objsT.Add(objT);
      }
      using (System.Data.SqlClient.SqlConnection cnn = new System.Data.SqlClient.SqlConnection(connectionString_))
      {
        cnn.Open();
        using (System.Data.SqlClient.SqlCommand cmd = new System.Data.SqlClient.SqlCommand())
        {
          cmd.Connection = cnn;
          cmd.CommandText = "SELECT [ano], [tipo], [producttype], [productcategory], [inventaria], [desig], [cliva], [cldesc], [clcom], [unimed], [ftconv], [formula], [composto], [gestao], [inventario], [irs], [irstx], [entidades], [pv1nome], [pv2nome], [pv3nome], [pv4nome], [pv1calculo], [pv2calculo], [pv3calculo], [pv4calculo] FROM [artigostipo]";
          if (!string.IsNullOrEmpty(where_)) { cmd.CommandText += " " + where_; }
          if (!string.IsNullOrEmpty(order_)) { cmd.CommandText += " " + order_; }
          using (System.Data.SqlClient.SqlDataReader rdr = cmd.ExecuteReader())
          {
            if (rdr != null && rdr.HasRows)
            {
              // The list is created lazily. When withSpecials_ is false and no rows match, GetList
              // returns null, not an empty list. When withSpecials_ is true and no rows match, it
              // returns a list holding only the placeholder.
              if (objsT == null) { objsT = new List<ArtigoTipo>(); }
              while (rdr.Read())
              {
                ArtigoTipo objT = new ArtigoTipo();
                // NULL text columns become "" here. GetString requires a string-typed column, so
                // ano and the other text columns must be character types in the table, or the read
                // throws.
                objT.ano = rdr.IsDBNull(rdr.GetOrdinal("ano")) ? "" : rdr.GetString(rdr.GetOrdinal("ano"));
                objT.id = rdr.IsDBNull(rdr.GetOrdinal("tipo")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("tipo"));
                objT.producttype = rdr.IsDBNull(rdr.GetOrdinal("producttype")) ? "" : rdr.GetString(rdr.GetOrdinal("producttype"));
                objT.productcategory = rdr.IsDBNull(rdr.GetOrdinal("productcategory")) ? "" : rdr.GetString(rdr.GetOrdinal("productcategory"));
                objT.inventaria = !rdr.IsDBNull(rdr.GetOrdinal("inventaria")) && rdr.GetBoolean(rdr.GetOrdinal("inventaria"));
                objT.desig = rdr.IsDBNull(rdr.GetOrdinal("desig")) ? "" : rdr.GetString(rdr.GetOrdinal("desig"));
                objT.cliva = rdr.IsDBNull(rdr.GetOrdinal("cliva")) ? "" : rdr.GetString(rdr.GetOrdinal("cliva"));
                objT.cldesc = rdr.IsDBNull(rdr.GetOrdinal("cldesc")) ? "" : rdr.GetString(rdr.GetOrdinal("cldesc"));
                objT.clcom = rdr.IsDBNull(rdr.GetOrdinal("clcom")) ? "" : rdr.GetString(rdr.GetOrdinal("clcom"));
                objT.unimed = rdr.IsDBNull(rdr.GetOrdinal("unimed")) ? "" : rdr.GetString(rdr.GetOrdinal("unimed"));
                objT.ftconv = rdr.IsDBNull(rdr.GetOrdinal("ftconv")) ? 0.0m : rdr.GetDecimal(rdr.GetOrdinal("ftconv"));
                objT.formula = rdr.IsDBNull(rdr.GetOrdinal("formula")) ? "" : rdr.GetString(rdr.GetOrdinal("formula"));
                objT.composto = rdr.IsDBNull(rdr.GetOrdinal("composto")) ? (Int16)0 : rdr.GetInt16(rdr.GetOrdinal("composto"));
                objT.gestao = rdr.IsDBNull(rdr.GetOrdinal("gestao")) ? 0 : rdr.GetInt32(rdr.GetOrdinal("gestao"));
                objT.inventario = !rdr.IsDBNull(rdr.GetOrdinal("inventario")) && rdr.GetBoolean(rdr.GetOrdinal("inventario"));
                objT.irs = !rdr.IsDBNull(rdr.GetOrdinal("irs")) && rdr.GetBoolean(rdr.GetOrdinal("irs"));
                objT.irstx = rdr.IsDBNull(rdr.GetOrdinal("irstx")) ? 0.0m : rdr.GetDecimal(rdr.GetOrdinal("irstx"));
                objT.entidades = rdr.IsDBNull(rdr.GetOrdinal("entidades")) ? "" : rdr.GetString(rdr.GetOrdinal("entidades"));
                objT.pv1nome = rdr.IsDBNull(rdr.GetOrdinal("pv1nome")) ? "" : rdr.GetString(rdr.GetOrdinal("pv1nome"));
                objT.pv2nome = rdr.IsDBNull(rdr.GetOrdinal("pv2nome")) ? "" : rdr.GetString(rdr.GetOrdinal("pv2nome"));
                objT.pv3nome = rdr.IsDBNull(rdr.GetOrdinal("pv3nome")) ? "" : rdr.GetString(rdr.GetOrdinal("pv3nome"));
                objT.pv4nome = rdr.IsDBNull(rdr.GetOrdinal("pv4nome")) ? "" : rdr.GetString(rdr.GetOrdinal("pv4nome"));
                objT.pv1calculo = rdr.IsDBNull(rdr.GetOrdinal("pv1calculo")) ? "" : rdr.GetString(rdr.GetOrdinal("pv1calculo"));
                objT.pv2calculo = rdr.IsDBNull(rdr.GetOrdinal("pv2calculo")) ? "" : rdr.GetString(rdr.GetOrdinal("pv2calculo"));
                objT.pv3calculo = rdr.IsDBNull(rdr.GetOrdinal("pv3calculo")) ? "" : rdr.GetString(rdr.GetOrdinal("pv3calculo"));
                objT.pv4calculo = rdr.IsDBNull(rdr.GetOrdinal("pv4calculo")) ? "" : rdr.GetString(rdr.GetOrdinal("pv4calculo"));
                // Each row becomes a new object flagged as loaded, and rows are appended in reader
                // order, so order_ decides the order of the list after any placeholder.
                objT.IsNew = false;
                objT.IsEditMode = true;
                objT.HasChanges = false;
                objsT.Add(objT);
              }
            }
          }
        }
      }
      return objsT;
    }
  }
}
