namespace NorviTra
{
    /// <summary>
    /// 程序目录下的工作目录
    /// </summary>
    public class ProductProfile
    {
        /// <summary>
        /// 保存、预览和上传用的暂存目录（相对程序目录）
        /// </summary>
        public static string RecordPath = NorviTra.Hepler.DataHelper.database + @"\";
    }
}
