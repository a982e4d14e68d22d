using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using System.ComponentModel;
using symeNex.Helpers;

namespace selneRix.Helpers
{
    public static partial class DataHelper
    {
        /// <summary>
        ///     Converte uma lista para um datatable
        /// </summary>
        /// <typeparam name="T">Tipo da lista</typeparam>
        /// <param name="iList">Lista para converter para datatable</param>
        public static DataTable listToDataTable<T>(this List<T> iList)
        {
            var dataTable = new DataTable();
            PropertyDescriptorCollection propertyDescriptorCollection = TypeDescriptor.GetProperties(typeof(T));
            for (int i = 0; i < propertyDescriptorCollection.Count; i++)
            {
                PropertyDescriptor propertyDescriptor = propertyDescriptorCollection[i];
                System.Type type = propertyDescriptor.PropertyType;

                // DataColumn does not accept Nullable<T> as its type, so the underlying type is
                // used instead.
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Nullable<>))
                {
                    type = System.Nullable.GetUnderlyingType(type);
                }


                dataTable.Columns.Add(propertyDescriptor.Name, type);
            }
            // One buffer serves every row; Rows.Add copies the values into a new row, so reusing
            // it between items does not change earlier rows.
            var values = new object[propertyDescriptorCollection.Count];
            // An empty list gives a table with columns but no rows.
            foreach (T iListItem in iList)
            {
                for (int index = 0; index < values.Length; index++)
                {
                    values[index] = propertyDescriptorCollection[index].GetValue(iListItem);
                }
                dataTable.Rows.Add(values);
            }
            return dataTable;
        }

        /// <summary>
        ///     Converter datatable para uma lista
        /// </summary>
        /// <typeparam name="T">Tipo a converter</typeparam>
        /// <param name="dt">Datatable a converter</param>
        /// <returns></returns>
        public static List<T> toList<T>(this DataTable dt)
        {
            var columnNames = dt.Columns.Cast<DataColumn>()
                .Select(c => c.ColumnName)
                .ToList();
            var properties = typeof(T).GetProperties();
            return dt.AsEnumerable()
                .Select(row =>
                {
                    // T needs a public parameterless constructor.
                    var objT = System.Activator.CreateInstance<T>();
                    foreach (var pro in properties)
                    {
                        if (columnNames.Contains(pro.Name))
                        {
                            PropertyInfo pI = objT.GetType().GetProperty(pro.Name);
                            // Convert.ChangeType cannot target Nullable<T>, hence the underlying
                            // type; DBNull maps to null. Properties without a column of exactly
                            // the same name keep their defaults.
                            pro.SetValue(objT, row[pro.Name] == DBNull.Value ? null : Convert.ChangeType(row[pro.Name], Nullable.GetUnderlyingType(pI.PropertyType) ?? pI.PropertyType), null);
                        }
                    }
                    return objT;
                }).ToList();
        }

        /// <summary>
        ///     Delete numberOfRowsDelete_ last Datatable rows
        /// </summary>
        /// <param name="dt_"></param>
        /// <param name="numberOfRowsDelete_">Number of trailing rows that should be deleted (default:1)</param>
        public static void deleteLastRows(this System.Data.DataTable dt_, int numberOfRowsDelete_ = 1)
        {
            for (int i = 0; i < numberOfRowsDelete_; i++)
            {
                // Asking for more rows than exist throws once the table is empty; zero or negative
                // counts remove nothing.
                dt_.Rows.RemoveAt(dt_.Rows.Count - 1);
            }
        }

        /// <summary>
        ///     Delete numberOfRowsDelete_ first Datatable rows
        /// </summary>
        /// <param name="dt_"></param>
        /// <param name="numberOfRowsDelete_">Number of heading rows that should be deleted (default:1)</param>
        public static void deleteFirsRows(this System.Data.DataTable dt_, int numberOfRowsDelete_ = 1)
        {
            for (int i = 0; i < numberOfRowsDelete_; i++)
            {
                // Rows shift down after each removal, so index 0 is always the current first row.
                dt_.Rows.RemoveAt(0);
            }
        }

        /// <summary>
        ///     converter tipo de uma coluna da datatable
        /// </summary>
        /// <param name="dt"></param>
        /// <param name="columnName"></param>
        /// <param name="newType"></param>
        public static void convertColumnType(this System.Data.DataTable dt, string columnName, Type newType)
        {
            using (System.Data.DataColumn dc = new System.Data.DataColumn(columnName + "_new", newType))
            {
                if (dt.Columns[columnName].DataType == newType)
                    return;
                else
                {
                    // Add the new, temporary column.
                    int ordinal = dt.Columns[columnName].Ordinal; // save the Ordinal
                    dt.Columns.Add(dc);
                    // The temporary column takes the old column's position, so after the swap the
                    // converted column keeps its index.
                    dc.SetOrdinal(ordinal);
                    foreach (System.Data.DataRow row in dt.Rows)
                        row[dc.ColumnName] = row[columnName] == DBNull.Value && newType != typeof(string) ? DBNull.Value : Convert.ChangeType(row[columnName], newType);

                    // The old column has to go before the rename, otherwise the collection would
                    // reject the duplicate name.
                    dt.Columns.Remove(columnName);
                    dc.ColumnName = columnName;
                }
            }
        }

        /// <summary>
        ///     Converter todos os dados para string
        /// </summary>
        /// <param name="dt_"></param>
        public static void allDataAsString(this DataTable dt_)
        {
            // Names are copied first because each conversion adds and removes columns, which would
            // break an enumeration over dt_.Columns itself.
            string[] columnNames = dt_.Columns.Cast<DataColumn>().Select(x => x.ColumnName).ToArray();
            foreach (string nameCol in columnNames)
            {
                convertColumnType(dt_, nameCol, typeof(string));
            }
        }
    }

}
