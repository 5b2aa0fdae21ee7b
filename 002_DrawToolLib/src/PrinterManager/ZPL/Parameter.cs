namespace PrinterManager.ZPL
{
    /// <summary>
    /// ZPL 指令参数：FO 为字段原点（x,y 中的一项），GB 为图框/第二项参数
    /// </summary>
    public class Parameter
    {
        public string FO { get; set; }
        public string GB { get; set; }
    }
}
