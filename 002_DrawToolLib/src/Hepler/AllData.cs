using System.Collections.Generic;

namespace DrawToolLib.Hepler
{
    public class AllData
    {
        /// <summary>
        /// 数据源Id
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 数据列名称
        /// </summary>
        public List<string> ColumnNamelist { get; set; }
        /// <summary>
        /// 数据源信息数据集
        /// </summary>
        public List<List<string>> Datalist { get; set; }
    }
}
