using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using DrawToolLib.Hepler;

namespace DrawToolLib
{
    /// <summary>
    /// 矩形（形状菜单的各形状都从它派生）
    /// </summary>
    public class DrawRectangle : DrawObject
    {
        public DrawRectangle() : this(0, 0, 1, 1) { }

        public DrawRectangle(int x, int y, int width, int height)
        {
            SetRectangle(x, y, width, height);
            KeyName = "Rectangle";
        }

        /// <summary>
        /// 把宽高为负的矩形转为左上角起点、宽高为正的矩形
        /// </summary>
        public static Rectangle GetNormalizedRectangle(Rectangle r)
        {
            if (r.Width < 0)
            {
                r.X += r.Width;
                r.Width = -r.Width;
            }
            if (r.Height < 0)
            {
                r.Y += r.Height;
                r.Height = -r.Height;
            }
            return r;
        }

        public override void Draw(Graphics g, int point)
        {
            Rectangle r = GetDrawRectangle(point);
            using (Pen pen = new Pen(Color, PenWidth))
            {
                DrawShape(g, pen, r);
            }
        }

        /// <summary>
        /// 画出形状的轮廓
        /// </summary>
        protected virtual void DrawShape(Graphics g, Pen pen, Rectangle r)
        {
            g.DrawRectangle(pen, r);
        }

        public override string Translate2ZPL(int dpi)
        {
            Rectangle r = GetBoundingBox();
            return string.Format(CultureInfo.InvariantCulture, "^FO{0},{1}^GB{2},{3},{4},B,0^FS", r.X, r.Y, r.Width, r.Height, PenWidth);
        }
    }

    /// <summary>
    /// 圆角矩形
    /// </summary>
    public class DrawRoundRectangle : DrawRectangle
    {
        private const string entryRadius = "Radius";

        public DrawRoundRectangle() : this(0, 0, 1, 1) { }

        public DrawRoundRectangle(int x, int y, int width, int height)
            : base(x, y, width, height)
        {
            KeyName = "RoundRectangle";
            Radius = 10;
        }

        /// <summary>
        /// 圆角半径
        /// </summary>
        public int Radius { get; set; }

        public override DrawObject Clone()
        {
            DrawRoundRectangle newObject = new DrawRoundRectangle();
            newObject.Radius = Radius;
            FillDrawObjectFields(newObject);
            return newObject;
        }

        protected override void DrawShape(Graphics g, Pen pen, Rectangle r)
        {
            int d = Math.Min(Radius * 2, Math.Min(r.Width, r.Height));
            if (d <= 0)
            {
                g.DrawRectangle(pen, r);
                return;
            }
            using (GraphicsPath path = new GraphicsPath())
            {
                path.AddArc(r.X, r.Y, d, d, 180, 90);
                path.AddArc(r.Right - d, r.Y, d, d, 270, 90);
                path.AddArc(r.Right - d, r.Bottom - d, d, d, 0, 90);
                path.AddArc(r.X, r.Bottom - d, d, d, 90, 90);
                path.CloseFigure();
                g.DrawPath(pen, path);
            }
        }

        public override string Translate2ZPL(int dpi)
        {
            Rectangle r = GetBoundingBox();
            int shorter = Math.Max(1, Math.Min(r.Width, r.Height));
            int rounding = Math.Min(8, Radius * 2 * 8 / shorter);
            return string.Format(CultureInfo.InvariantCulture, "^FO{0},{1}^GB{2},{3},{4},B,{5}^FS", r.X, r.Y, r.Width, r.Height, PenWidth, rounding);
        }

        public override void SaveToStream(SerializationInfo info, int orderNumber)
        {
            info.AddValue(StreamKey(entryRadius, orderNumber), Radius);
            base.SaveToStream(info, orderNumber);
        }

        public override void LoadFromStream(SerializationInfo info, int orderNumber)
        {
            Radius = info.GetInt32(StreamKey(entryRadius, orderNumber));
            base.LoadFromStream(info, orderNumber);
        }

        public override void SaveToXML(XmlElement node)
        {
            XmlDocumentHelper.AddXmlElement(node, entryRadius, Radius);
            base.SaveToXML(node);
        }

        public override void LoadFromXML(XmlNode node, DrawArea drawArea)
        {
            Radius = ReadInt(node, entryRadius);
            base.LoadFromXML(node, drawArea);
        }
    }

    /// <summary>
    /// 菱形
    /// </summary>
    public class DrawDiamond : DrawRectangle
    {
        public DrawDiamond() : this(0, 0, 1, 1) { }

        public DrawDiamond(int x, int y, int width, int height)
            : base(x, y, width, height)
        {
            KeyName = "Diamond";
        }

        protected override void DrawShape(Graphics g, Pen pen, Rectangle r)
        {
            int xCenter = r.X + r.Width / 2;
            int yCenter = r.Y + r.Height / 2;
            g.DrawPolygon(pen, new Point[]
            {
                new Point(xCenter, r.Y), new Point(r.Right, yCenter), new Point(xCenter, r.Bottom), new Point(r.X, yCenter)
            });
        }

        public override string Translate2ZPL(int dpi)
        {
            Rectangle r = GetBoundingBox();
            int w = r.Width / 2;
            int h = r.Height / 2;
            return string.Format(CultureInfo.InvariantCulture,
                "^FO{0},{1}^GD{4},{5},{6},B,R^FS^FO{2},{1}^GD{4},{5},{6},B,L^FS^FO{0},{3}^GD{4},{5},{6},B,L^FS^FO{2},{3}^GD{4},{5},{6},B,R^FS",
                r.X, r.Y, r.X + w, r.Y + h, w, h, PenWidth);
        }
    }

    /// <summary>
    /// 椭圆
    /// </summary>
    public class DrawEllipse : DrawRectangle
    {
        public DrawEllipse() : this(0, 0, 1, 1) { }

        public DrawEllipse(int x, int y, int width, int height)
            : base(x, y, width, height)
        {
            KeyName = "Ellipse";
        }

        protected override void DrawShape(Graphics g, Pen pen, Rectangle r)
        {
            g.DrawEllipse(pen, r);
        }

        public override bool PointInObject(Point point)
        {
            Rectangle r = GetBoundingBox();
            if (r.Width == 0 || r.Height == 0)
                return false;
            double dx = (point.X - (r.X + r.Width / 2.0)) / (r.Width / 2.0);
            double dy = (point.Y - (r.Y + r.Height / 2.0)) / (r.Height / 2.0);
            return dx * dx + dy * dy <= 1.0;
        }

        public override string Translate2ZPL(int dpi)
        {
            Rectangle r = GetBoundingBox();
            return string.Format(CultureInfo.InvariantCulture, "^FO{0},{1}^GE{2},{3},{4},B^FS", r.X, r.Y, r.Width, r.Height, PenWidth);
        }
    }

    /// <summary>
    /// 三角形（顶点在上边中点）
    /// </summary>
    public class DrawTriangle : DrawRectangle
    {
        public DrawTriangle() : this(0, 0, 1, 1) { }

        public DrawTriangle(int x, int y, int width, int height)
            : base(x, y, width, height)
        {
            KeyName = "Triangle";
        }

        protected override void DrawShape(Graphics g, Pen pen, Rectangle r)
        {
            g.DrawPolygon(pen, new Point[]
            {
                new Point(r.X + r.Width / 2, r.Y), new Point(r.Right, r.Bottom), new Point(r.X, r.Bottom)
            });
        }

        public override string Translate2ZPL(int dpi)
        {
            Rectangle r = GetBoundingBox();
            int w = r.Width / 2;
            return string.Format(CultureInfo.InvariantCulture,
                "^FO{0},{1}^GD{3},{4},{5},B,R^FS^FO{2},{1}^GD{3},{4},{5},B,L^FS^FO{0},{6}^GB{7},{5},{5},B,0^FS",
                r.X, r.Y, r.X + w, w, r.Height, PenWidth, r.Bottom - PenWidth, r.Width);
        }
    }

    /// <summary>
    /// 实心矩形
    /// </summary>
    public class DrawSolidRectangle : DrawRectangle
    {
        public DrawSolidRectangle() : this(0, 0, 1, 1) { }

        public DrawSolidRectangle(int x, int y, int width, int height)
            : base(x, y, width, height)
        {
            KeyName = "SolidRectangle";
        }

        protected override void DrawShape(Graphics g, Pen pen, Rectangle r)
        {
            using (SolidBrush brush = new SolidBrush(Color))
            {
                g.FillRectangle(brush, r);
            }
        }

        public override string Translate2ZPL(int dpi)
        {
            Rectangle r = GetBoundingBox();
            return string.Format(CultureInfo.InvariantCulture, "^FO{0},{1}^GB{2},{3},{4},B,0^FS", r.X, r.Y, r.Width, r.Height, Math.Min(r.Width, r.Height));
        }
    }
}
