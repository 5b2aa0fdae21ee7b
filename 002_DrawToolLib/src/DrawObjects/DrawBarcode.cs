namespace DrawToolLib
{
    /// <summary>
    /// 条码图元的基类（通用条码 DrawLibrary 从它派生）
    /// </summary>
    public class DrawBarcode : DrawObject
    {
        public DrawBarcode() : this(0, 0) { }

        public DrawBarcode(int x, int y)
        {
            SetRectangle(x, y, 0, 0);
            KeyName = "BarCode";
        }
    }
}
