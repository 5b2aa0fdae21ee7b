using System.Collections.Generic;
using System.Globalization;

namespace DrawToolLib.Hepler
{
    /// <summary>
    /// 唯一的数据源字典写入口（DrawObject.DataSourceList / TableInfo.DataSourceList 的一项）。
    /// 同一个字典同时带有 GraphicsList/UtilsHelper 读取的命名键和 Preview 读取的数字键，含义相同：
    ///   "Type"          类型：0 固定值，1 数据库/Excel，2 序列号（自动计算），4 关联其它图元
    ///   "0"             Preview 的类型：0 固定值，2 数据集，3 序列号（自由数据），13 数据源关联
    ///   "FirstValue"    = "2"   固定值 / 第一条记录 / 序列号起始值 / 关联图元的当前值
    ///   "ConnectionStr" = "1"   连接字符串或 Excel 文件路径
    ///   "QuerySql"      = "3"   查询语句
    ///   "AddedValue"    = "6"   序列号步长
    ///   "Quantity"      = "7"   序列号个数
    ///   "ColumnName"    = "10"  列名
    ///   "TableName"     = "11"  表名 / 工作表名
    ///   "ExcelUrl"      = "12"  云端 Excel 地址
    ///   "ID"            = "14"  关联图元的 ID（只有关联项带 "ID"：UtilsHelper.GenerateDataSourceList1 以此区分）
    /// </summary>
    public static class DataSourceDictionary
    {
        public const string TypeFixed = "0";
        public const string TypeDataBase = "1";
        public const string TypeSerial = "2";
        public const string TypeAssociate = "4";

        /// <summary>
        /// 固定值
        /// </summary>
        public static Dictionary<string, string> Fixed(string value)
        {
            Dictionary<string, string> dic = Create(TypeFixed, "0");
            Set(dic, "FirstValue", "2", value);
            return dic;
        }

        /// <summary>
        /// 数据库或 Excel 的一列；firstValue 为第一条记录（界面显示用）
        /// </summary>
        public static Dictionary<string, string> DataBase(string connectionStr, string tableName, string columnName, string querySql, string firstValue, string excelUrl = "")
        {
            Dictionary<string, string> dic = Create(TypeDataBase, "2");
            Set(dic, "FirstValue", "2", firstValue);
            Set(dic, "ConnectionStr", "1", connectionStr);
            Set(dic, "QuerySql", "3", querySql);
            Set(dic, "ColumnName", "10", columnName);
            Set(dic, "TableName", "11", tableName);
            Set(dic, "ExcelUrl", "12", excelUrl);
            return dic;
        }

        /// <summary>
        /// 序列号：起始值 firstValue（保留其位数补零），每次加 addedValue，共 quantity 个
        /// </summary>
        public static Dictionary<string, string> Serial(string firstValue, long addedValue, long quantity)
        {
            Dictionary<string, string> dic = Create(TypeSerial, "3");
            Set(dic, "FirstValue", "2", firstValue);
            Set(dic, "AddedValue", "6", addedValue.ToString(CultureInfo.InvariantCulture));
            Set(dic, "Quantity", "7", quantity.ToString(CultureInfo.InvariantCulture));
            return dic;
        }

        /// <summary>
        /// 关联另一个图元（按 ID）的数据；firstValue 为该图元的当前值
        /// </summary>
        public static Dictionary<string, string> Associate(int id, string firstValue)
        {
            Dictionary<string, string> dic = Create(TypeAssociate, "13");
            Set(dic, "FirstValue", "2", firstValue);
            Set(dic, "ID", "14", id.ToString(CultureInfo.InvariantCulture));
            return dic;
        }

        private static Dictionary<string, string> Create(string type, string previewType)
        {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["Type"] = type;
            dic["0"] = previewType;
            return dic;
        }

        private static void Set(Dictionary<string, string> dic, string name, string number, string value)
        {
            dic[name] = value ?? string.Empty;
            dic[number] = value ?? string.Empty;
        }
    }
}
