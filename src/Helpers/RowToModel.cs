using System;
using System.Data;

namespace NetStat.Helpers
{
    class RowToModel
    {
        /// <summary>
        /// Copies each column of the row into the property of the same name, converted to the
        /// property's type. Columns with no such property are skipped, and DBNull leaves the
        /// property as the model sets it.
        /// </summary>
        public static T ToModel<T>(DataRow row) where T : new()
        {
            T model = new T();
            foreach (DataColumn column in row.Table.Columns)
            {
                var property = typeof(T).GetProperty(column.ColumnName);
                if (property == null || row[column] == DBNull.Value)
                    continue;

                property.SetValue(model, Convert.ChangeType(row[column], property.PropertyType));
            }
            return model;
        }
    }
}
