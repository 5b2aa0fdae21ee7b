namespace NorviTra.Hepler
{
    /// <summary>
    /// 预览用的目录（相对程序目录）
    /// </summary>
    public class ConstDefine
    {
        /// <summary>
        /// 预览前清空的暂存目录
        /// </summary>
        public static string TmpDir = @"Tmp\";

        /// <summary>
        /// 运行中模板所在的目录（与 Preview.ReadData 读的 Running 相同）
        /// </summary>
        public static string RunningTmpDir = "Running";
    }
}
