using MultiLingual;

namespace PrinterManager
{
    /// <summary>
    /// 打印机设置：保存的打印机名记在设置文件的 PrinterName 节点
    /// </summary>
    public class PrinterSet
    {
        public const string NodePrinterName = "PrinterName";

        /// <summary>
        /// 读取保存的打印机；没有保存过时返回 null
        /// </summary>
        public static Printer GetSavePrinter()
        {
            string name = Default.ReadNode(NodePrinterName, string.Empty);
            if (string.IsNullOrEmpty(name))
                return null;
            return new Printer(name);
        }
    }
}
