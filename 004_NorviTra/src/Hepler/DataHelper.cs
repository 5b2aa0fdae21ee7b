namespace NorviTra.Hepler
{
    public class DataHelper
    {
        /// <summary>
        /// 预览时模板和数据的存放目录（相对程序目录），Preview.ReadData 从这里读取
        /// </summary>
        public static string database = "Running";
    }
}
