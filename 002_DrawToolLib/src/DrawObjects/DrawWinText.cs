using System;
using System.Drawing;
using System.Drawing.Text;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using DrawToolLib.Hepler;

namespace DrawToolLib
{
    /// <summary>
    /// 文本：字体、颜色、对齐、旋转；有数据源时显示数据源的值
    /// </summary>
    public class DrawWinText : DrawObject
    {
        protected const string entryFont = "Font";
        protected const string entryAlignment = "Alignment";

        private Font font = new Font("Arial", 12, FontStyle.Regular);
        private Color foreColor = Color.Black;
        private StringAlignment alignment = StringAlignment.Near;

        public DrawWinText() : this(0, 0) { }

        public DrawWinText(int x, int y)
        {
            SetRectangle(x, y, 1, 1);
            KeyName = "WinText";
            Data = "Text";
            GenerateImage();
        }

        #region 属性
        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        /// <summary>
        /// 水平对齐：Near 左，Center 中，Far 右
        /// </summary>
        public StringAlignment Alignment
        {
            get { return alignment; }
            set { alignment = value; }
        }
        #endregion

        public override DrawObject Clone()
        {
            DrawWinText newObject = (DrawWinText)Activator.CreateInstance(GetType());
            FillTextFields(newObject);
            FillDrawObjectFields(newObject);
            return newObject;
        }

        protected void FillTextFields(DrawWinText newObject)
        {
            newObject.font = font;
            newObject.foreColor = foreColor;
            newObject.alignment = alignment;
        }

        /// <summary>
        /// 要显示的文字
        /// </summary>
        public virtual string GetText()
        {
            return GetData();
        }

        /// <summary>
        /// 按当前文字更新 Data 并使 Rectangle 适合文字大小
        /// </summary>
        public override void GenerateImage()
        {
            Data = GetText();
            Size size = MeasureText(Data);
            Rectangle r = Rectangle;
            if (AngleRound % 180 == 0)
                SetRectangle(r.X, r.Y, size.Width, size.Height);
            else
                SetRectangle(r.X, r.Y, size.Height, size.Width);
        }

        /// <summary>
        /// 文字大小（未旋转时）
        /// </summary>
        public Size MeasureText(string text)
        {
            using (Bitmap bitmap = new Bitmap(1, 1))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    SizeF size = g.MeasureString(string.IsNullOrEmpty(text) ? " " : text, font);
                    return new Size((int)Math.Ceiling(size.Width), (int)Math.Ceiling(size.Height));
                }
            }
        }

        public override void Draw(Graphics g, int point)
        {
            DrawText(g, GetDrawRectangle(point), Data);
        }

        public override void DrawPrint(Graphics g, int point)
        {
            DrawText(g, GetDrawRectangle(point), string.IsNullOrEmpty(PrintData) ? Data : PrintData);
        }

        protected void DrawText(Graphics g, Rectangle rect, string text)
        {
            DrawRotated(g, rect, AngleRound, (graphics, inner) =>
            {
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = alignment;
                    format.LineAlignment = StringAlignment.Near;
                    format.FormatFlags = StringFormatFlags.NoWrap;
                    using (SolidBrush brush = new SolidBrush(foreColor))
                    {
                        graphics.TextRenderingHint = TextRenderingHint.AntiAlias;
                        graphics.DrawString(text ?? string.Empty, font, brush, inner, format);
                    }
                }
            });
        }

        /// <summary>
        /// 双击：在条码对话框的数据源部分设置数据源（固定文字、序列号、Excel 列、数据库列）
        /// </summary>
        public override void OnDoubleClick(DrawArea drawArea, System.Windows.Forms.MouseEventArgs e)
        {
            EditDataSource(drawArea);
        }

        public override string Translate2ZPL(int dpi)
        {
            Rectangle r = GetBoundingBox();
            string orientation = AngleRound == 90 ? "R" : AngleRound == 180 ? "I" : AngleRound == 270 ? "B" : "N";
            // 画布 1 像素 = 1 打印点（XmlDocumentHelper.Dpi），字高取画布上的像素高
            int height = (int)Math.Round(font.GetHeight(96f));
            return string.Format(CultureInfo.InvariantCulture, "^FO{0},{1}^A0{2},{3},{3}^FD{4}^FS", r.X, r.Y, orientation, height, Data);
        }

        #region 保存 / 加载
        public override void SaveToStream(SerializationInfo info, int orderNumber)
        {
            info.AddValue(StreamKey(entryFont, orderNumber), font);
            info.AddValue(StreamKey(entryForeColor, orderNumber), foreColor.ToArgb());
            info.AddValue(StreamKey(entryAlignment, orderNumber), (int)alignment);
            SaveCommonToStream(info, orderNumber);
            base.SaveToStream(info, orderNumber);
        }

        public override void LoadFromStream(SerializationInfo info, int orderNumber)
        {
            font = (Font)info.GetValue(StreamKey(entryFont, orderNumber), typeof(Font));
            foreColor = Color.FromArgb(info.GetInt32(StreamKey(entryForeColor, orderNumber)));
            alignment = (StringAlignment)info.GetInt32(StreamKey(entryAlignment, orderNumber));
            LoadCommonFromStream(info, orderNumber);
            base.LoadFromStream(info, orderNumber);
        }

        public override void SaveToXML(XmlElement node)
        {
            XmlDocumentHelper.AddFont2Xml(node, entryFont, font);
            XmlDocumentHelper.AddXmlElement(node, entryForeColor, foreColor.ToArgb());
            XmlDocumentHelper.AddXmlElement(node, entryAlignment, (int)alignment);
            base.SaveToXML(node);
        }

        public override void LoadFromXML(XmlNode node, DrawArea drawArea)
        {
            font = XmlDocumentHelper.ReadFont2Xml(node, entryFont) ?? font;
            string value = XmlDocumentHelper.ReadXmlElement(node, entryForeColor);
            if (!string.IsNullOrEmpty(value))
                foreColor = Color.FromArgb(int.Parse(value, CultureInfo.InvariantCulture));
            alignment = (StringAlignment)ReadInt(node, entryAlignment);
            base.LoadFromXML(node, drawArea);
        }
        #endregion
    }

    /// <summary>
    /// 时间文本：按格式显示当前时间
    /// </summary>
    public class DrawTimeText : DrawWinText
    {
        private const string entryTimeFormat = "TimeFormat";

        private string timeFormat = "yyyy-MM-dd HH:mm:ss";

        public DrawTimeText() : this(0, 0) { }

        public DrawTimeText(int x, int y)
            : base(x, y)
        {
            KeyName = "TimeText";
            GenerateImage();
        }

        /// <summary>
        /// 时间格式（DateTime.ToString 的格式）
        /// </summary>
        public string TimeFormat
        {
            get { return timeFormat; }
            set { timeFormat = value; }
        }

        public override DrawObject Clone()
        {
            DrawTimeText newObject = (DrawTimeText)base.Clone();
            newObject.timeFormat = timeFormat;
            return newObject;
        }

        public override string GetText()
        {
            return DateTime.Now.ToString(timeFormat ?? string.Empty, CultureInfo.CurrentCulture);
        }

        public override void Draw(Graphics g, int point)
        {
            Data = GetText();
            base.Draw(g, point);
        }

        /// <summary>
        /// 时间文本显示当前时间，没有数据源
        /// </summary>
        public override void OnDoubleClick(DrawArea drawArea, System.Windows.Forms.MouseEventArgs e)
        {
        }

        public override void SaveToStream(SerializationInfo info, int orderNumber)
        {
            info.AddValue(StreamKey(entryTimeFormat, orderNumber), timeFormat);
            base.SaveToStream(info, orderNumber);
        }

        public override void LoadFromStream(SerializationInfo info, int orderNumber)
        {
            timeFormat = info.GetString(StreamKey(entryTimeFormat, orderNumber));
            base.LoadFromStream(info, orderNumber);
        }

        public override void SaveToXML(XmlElement node)
        {
            XmlDocumentHelper.AddXmlElement(node, entryTimeFormat, timeFormat);
            base.SaveToXML(node);
        }

        public override void LoadFromXML(XmlNode node, DrawArea drawArea)
        {
            timeFormat = XmlDocumentHelper.ReadXmlElement(node, entryTimeFormat) ?? timeFormat;
            base.LoadFromXML(node, drawArea);
        }
    }
}
