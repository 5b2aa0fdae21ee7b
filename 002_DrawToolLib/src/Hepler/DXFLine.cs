using System.Drawing;

namespace DrawToolLib.Hepler
{
    /// <summary>
    /// DXF 图形中的一段线（起点、终点）
    /// </summary>
    public class DXFLine
    {
        public PointF StartPoint { get; set; }

        public PointF EndPoint { get; set; }
    }
}
