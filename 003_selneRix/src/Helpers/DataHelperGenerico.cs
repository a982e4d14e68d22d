/*
 * Builds one SQL Server column definition from a type code for generated CREATE TABLE text.
 * Unnamed columns get the names F0, F1 and so on from the static counter fieldNum. That counter is
 * shared by every call and is not reset here, so names keep increasing across tables.
 */
using System;
using System.Data.SqlClient;
using ExcelDataReader;
using NPOI.XSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.HSSF.UserModel;
using symeNex.Helpers;

namespace selneRix.Helpers
{
    public static partial class DataHelper
    {
        //------------------ GERADOR CAMPOS DE BASE DE DADOS -----------------------------------
        private static int fieldNum = 0;

        private static string getSqlField(string colType, string colName = null)
        {
            if (colName == null)
            {
                colName = "F" + fieldNum.ToString();
                fieldNum++;
            }
            colName = colName.Replace(" ", "").ToLower();
            // "s" gives nvarchar(250) defaulting to ''. "7", "8" and "9" give a nullable datetime.
            // Any other code, including null, gives decimal(19, 6) defaulting to 0. For example,
            // "Unit Price" becomes [unitprice].
            switch (colType)
            {
                case "s":
                    return "[" + colName + "] [nvarchar](250) NOT NULL DEFAULT ('')";
                case "7":
                    return "[" + colName + "] [datetime] NULL";
                case "8":
                    return "[" + colName + "] [datetime] NULL";
                case "9":
                    return "[" + colName + "] [datetime] NULL";
                default:
                    return "[" + colName + "] [decimal](19, 6) NOT NULL DEFAULT (0)";
            }
        }
    }
}
