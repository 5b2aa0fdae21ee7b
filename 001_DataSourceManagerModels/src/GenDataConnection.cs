/*
 * Treats ConnectionItem.Excel as a SQL Server connection string. Connection stores the item and
 * tests it by opening a SqlConnection, and GetColumns later reopens with the same stored string to
 * list a table's column names. The string overload wraps its argument in a new item and delegates.
 * The remaining readers return null, and IsConnected returns true whatever happened.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using Tools;

namespace DataSourceManager.Models
{
    /// <summary>
    /// A database connection (SQL Server, through SqlClient) by the connection string in ConnectionItem.Excel.
    /// </summary>
    class GenDataConnection : BaseDataConnection
    {
        public override bool Connection(DataSourceManager.XML.DataSourceConnItem item)
        {
            // Stored before the attempt, so GetColumns uses this item even after a failed open.
            ConnectionItem = item;
            try
            {
                // The connection is opened only to test the string and is disposed at once; a
                // failure is logged and reported as false.
                using (SqlConnection conn = new SqlConnection(item.Excel))
                    conn.Open();
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                return false;
            }
            return true;
        }
        public override bool Connection(string connStr)
        {
            return Connection(new DataSourceManager.XML.DataSourceConnItem { Excel = connStr });
        }
        public override DataTable GetData(string strSql)
        {
            return null;
        }
        public override DataTable GetDataSQL(string strSql)
        {
            return null;
        }
        public override DataTable GetData()
        {
            return null;
        }
        public override DataTable GetTables()
        {
            return null;
        }
        public override List<TableColumn> GetColumns(string tablename)
        {
            try
            {
                // Closing brackets are doubled so that a name such as a]b stays one bracket-quoted
                // identifier, [a]]b].
                using (SqlConnection conn = new SqlConnection(ConnectionItem.Excel))
                using (SqlCommand cmd = new SqlCommand("SELECT * FROM [" + tablename.Replace("]", "]]") + "]", conn))
                {
                    conn.Open();
                    using (SqlDataReader dr = cmd.ExecuteReader())
                    {
                        List<TableColumn> lcs = new List<TableColumn>();
                        // Only the result's field names are read; every column is typed "string"
                        // whatever its SQL type, and any failure yields null.
                        for (int i = 0; i < dr.FieldCount; i++)
                            lcs.Add(new TableColumn { Name = dr.GetName(i), Type = "string" });
                        return lcs;
                    }
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                return null;
            }
        }
        public override bool IsConnected()
        {
            return true;
        }

        public override DataTable GetDat(string sheet)
        {
            return null;
        }
    }
}
