using System.Drawing;

namespace DrawToolLib
{
    /// <summary>
    /// 选中图元的共同属性（属性窗口显示，修改后按属性名应用到选中图元）
    /// </summary>
    public class GraphicsProperties
    {
        private Color color = Color.Black;
        private int penWidth = 1;

        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        public int PenWidth
        {
            get { return penWidth; }
            set { penWidth = value; }
        }
    }
}
