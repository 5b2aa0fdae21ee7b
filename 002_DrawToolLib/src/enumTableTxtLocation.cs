namespace DrawToolLib
{
    /// <summary>
    /// 表格单元格中文字的位置
    /// </summary>
    public enum enumTableTxtLocation
    {
        LeftMiddle,
        Middle,
        RightMiddle
    }
}
