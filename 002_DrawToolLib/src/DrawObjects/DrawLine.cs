using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;

namespace DrawToolLib
{
    /// <summary>
    /// 直线：起点为 Rectangle 的 (X, Y)，终点为 (X + Width, Y + Height)，宽高可以为负
    /// </summary>
    public class DrawLine : DrawObject
    {
        public DrawLine() : this(0, 0, 1, 0) { }

        public DrawLine(int x, int y, int width, int height)
        {
            SetRectangle(x, y, width, height);
            KeyName = "Line";
        }

        public Point StartPoint
        {
            get { return Rectangle.Location; }
        }

        public Point EndPoint
        {
            get { return new Point(Rectangle.X + Rectangle.Width, Rectangle.Y + Rectangle.Height); }
        }

        public override int HandleCount
        {
            get { return 2; }
        }

        public override Point GetHandle(int handleNumber)
        {
            return handleNumber == 1 ? StartPoint : EndPoint;
        }

        public override Cursor GetHandleCursor(int handleNumber)
        {
            return Cursors.SizeAll;
        }

        public override void MoveHandleTo(Point point, int handleNumber)
        {
            Point start = StartPoint;
            Point end = EndPoint;
            if (handleNumber == 1)
                start = point;
            else
                end = point;
            SetLine(start, end);
        }

        /// <summary>
        /// 设置起点和终点（竖线、横线在这里保持方向）
        /// </summary>
        protected virtual void SetLine(Point start, Point end)
        {
            SetRectangle(start.X, start.Y, end.X - start.X, end.Y - start.Y);
        }

        /// <summary>
        /// 直线不做宽高转正（起点终点有方向）
        /// </summary>
        public override void Normalize()
        {
        }

        public override bool PointInObject(Point point)
        {
            return DistanceToSegment(point, StartPoint, EndPoint) <= Math.Max(PenWidth / 2.0, 3.0);
        }

        private static double DistanceToSegment(Point p, Point a, Point b)
        {
            double dx = b.X - a.X;
            double dy = b.Y - a.Y;
            double length2 = dx * dx + dy * dy;
            double t = length2 == 0 ? 0 : Math.Max(0, Math.Min(1, ((p.X - a.X) * dx + (p.Y - a.Y) * dy) / length2));
            double x = a.X + t * dx - p.X;
            double y = a.Y + t * dy - p.Y;
            return Math.Sqrt(x * x + y * y);
        }

        public override void Draw(Graphics g, int point)
        {
            Point start = StartPoint;
            Point end = EndPoint;
            if (point != 0)
            {
                Rectangle box = GetBoundingBox();
                start.Offset(-box.X, -box.Y);
                end.Offset(-box.X, -box.Y);
            }
            using (Pen pen = new Pen(Color, PenWidth))
            {
                g.DrawLine(pen, start, end);
            }
        }

        public override string Translate2ZPL(int dpi)
        {
            Rectangle r = GetBoundingBox();
            if (r.Width == 0 || r.Height == 0)
                return string.Format(CultureInfo.InvariantCulture, "^FO{0},{1}^GB{2},{3},{4},B,0^FS",
                    r.X, r.Y, Math.Max(r.Width, PenWidth), Math.Max(r.Height, PenWidth), PenWidth);
            bool rising = (Rectangle.Width > 0) != (Rectangle.Height > 0);
            return string.Format(CultureInfo.InvariantCulture, "^FO{0},{1}^GD{2},{3},{4},B,{5}^FS",
                r.X, r.Y, r.Width, r.Height, PenWidth, rising ? "R" : "L");
        }
    }

    /// <summary>
    /// 竖线
    /// </summary>
    public class DrawVerticalLine : DrawLine
    {
        public DrawVerticalLine() : this(0, 0, 0, 1) { }

        public DrawVerticalLine(int x, int y, int width, int height)
            : base(x, y, 0, height)
        {
            KeyName = "VerticalLine";
        }

        public override Cursor GetHandleCursor(int handleNumber)
        {
            return Cursors.SizeNS;
        }

        protected override void SetLine(Point start, Point end)
        {
            SetRectangle(Rectangle.X, start.Y, 0, end.Y - start.Y);
        }
    }

    /// <summary>
    /// 横线
    /// </summary>
    public class DrawHorizontalLine : DrawLine
    {
        public DrawHorizontalLine() : this(0, 0, 1, 0) { }

        public DrawHorizontalLine(int x, int y, int width, int height)
            : base(x, y, width, 0)
        {
            KeyName = "HorizontalLine";
        }

        public override Cursor GetHandleCursor(int handleNumber)
        {
            return Cursors.SizeWE;
        }

        protected override void SetLine(Point start, Point end)
        {
            SetRectangle(start.X, Rectangle.Y, end.X - start.X, 0);
        }
    }
}
