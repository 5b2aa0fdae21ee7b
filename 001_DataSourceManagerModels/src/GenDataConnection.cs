using System.Collections.Generic;
using System.Data;

namespace DataSourceManager.Models
{
    class GenDataConnection : BaseDataConnection
    {
        public override bool Connection(DataSourceManager.XML.DataSourceConnItem item)
        {
            return false;
        }
        public override bool Connection(string connStr)
        {
            return false;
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
            return null;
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
