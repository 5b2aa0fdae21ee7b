namespace DrawToolLib
{
    /// <summary>
    /// 画布工具：指针 + 每种图元一个（名字与图元 XML 类型名相同）
    /// </summary>
    public enum DrawToolType
    {
        Pointer,
        Rectangle,
        RoundRectangle,
        Diamond,
        Ellipse,
        Triangle,
        SolidRectangle,
        Line,
        VerticalLine,
        HorizontalLine,
        WinText,
        TimeText,
        GeneralBarcode,
        QRCode,
        Image,
        Table,
        RFID,
        NumberOfDrawTools
    }
}
