/*
 * Holds the text, font, colour, alignment, bounds and data-source entries for one rectangle of
 * text. It works out where that text sits inside a given rectangle using GDI+ string measurement.
 * It also writes and reads its fields as named child entries of an XML node through
 * XmlDocumentHelper. Clone gives a copy with its own list, but the Font and every dictionary in
 * DataSourceList are shared with the original. SaveToXML and LoadFromXML use the same entry names,
 * so a node saved by one can be read back by the other.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;

using Tools;

namespace DrawToolLib.Hepler
{
    /// <summary>
    /// Marks the type for .NET runtime serialization, which succeeds only if every field's type is
    /// serializable too.
    /// </summary>
    [Serializable]
    public class TableInfo
    {
        #region    相关属性

        /// <summary>
        /// Default font, used until Font is set or LoadFromXML replaces it.
        /// </summary>
        private Font font = new Font("Arial", 12.0F);
        public Font Font
        {
            get { return font; }
            set { font = value; }
        }

        private Color txtColor = Color.Black;//文字颜色
        public Color TxtColor
        {
            get { return txtColor; }
            set { txtColor = value; }
        }


        private string text = string.Empty;//显示文字
        public string Text
        {
            get { return text; }
            set { text = value; }
        }

        /// <summary>
        /// Starts as an all-zero rectangle; the positioning methods below take their own rectangle
        /// argument rather than reading this field.
        /// </summary>
        private RectangleF rec;//  矩形
        public RectangleF Rec
        {
            get { return rec; }
            set { rec = value; }
        }

        /// <summary>
        /// Selects the branch taken in GetTxtLocation and GetTxtRectangleF.
        /// </summary>
        private enumTableTxtLocation txtLocStyle = enumTableTxtLocation.LeftMiddle;//文本在表格中位置
        public enumTableTxtLocation TxtLocStyle
        {
            get { return txtLocStyle; }
            set { txtLocStyle = value; }
        }

        /// <summary>
        /// Each dictionary is a string-keyed entry; UtilsHelper reads keys such as "Type",
        /// "ColumnName", "FirstValue" and "ID" from entries like these.
        /// </summary>
        private List<Dictionary<string, string>> dataSourceList = new List<Dictionary<string, string>>();//数据源
        public List<Dictionary<string, string>> DataSourceList
        {
            get { return dataSourceList; }
            set { dataSourceList = value; }
        }

        private int rowSpacing = 0;//行间距
        public int RowSpacing
        {
            get { return rowSpacing; }
            set { rowSpacing = value; }
        }

        private int wordSpacing = 0;//词间距
        public int WordSpacing
        {
            get { return wordSpacing; }
            set { wordSpacing = value; }
        }

        private bool mirrorImage = false;//镜像
        public bool MirrorImage
        {
            get { return mirrorImage; }
            set { mirrorImage = value; }
        }

        private bool antiBlack = false;//反黑
        public bool AntiBlack
        {
            get { return antiBlack; }
            set { antiBlack = value; }
        }

        //数据类型
        public string DataType { get; set; }

        //数据格式化
        public string DataFormat { get; set; }

        //数字格式化
        public string NumberFormat { get; set; }
        #endregion

        /// <summary>
        /// Leaves every field at its initializer default; LoadFromXML later overwrites all of them.
        /// </summary>
        public TableInfo()
        {
        }


        #region    复制

        //克隆对象
        public TableInfo Clone()
        {
            TableInfo ti = new TableInfo();
            // Copies the Font reference, so both objects share one Font instance.
            ti.Font = this.Font;
            ti.TxtColor = this.TxtColor;
            ti.Text = this.Text;
            ti.TxtLocStyle = this.TxtLocStyle;
            ti.Rec = this.Rec;
            // A new list is built, but the loop adds the same dictionary instances, so changing a
            // value in one dictionary (as UtilsHelper.RefreshAssociates does) shows through both
            // objects.
            ti.DataSourceList = new List<Dictionary<string, string>>();
            for (int i = 0; i < this.DataSourceList.Count; i++)
            {
                ti.DataSourceList.Add(this.DataSourceList[i]);
            }
            ti.RowSpacing = this.RowSpacing;
            ti.WordSpacing = this.WordSpacing;
            ti.MirrorImage = this.MirrorImage;
            ti.AntiBlack = this.AntiBlack;
            ti.DataType = this.DataType;
            ti.DataFormat = this.DataFormat;
            ti.NumberFormat = this.NumberFormat;
            return ti;
        }
        #endregion

        #region    绘图方法       

        /// <summary>
        /// Returns the top-left point for drawing Text inside rec. The rectangle is rounded to
        /// integers, the text is measured without a wrap width, and the point is chosen by
        /// alignment. For rec at (10,20) sized 100x30 and text 40x14: LeftMiddle gives (11,28),
        /// Middle gives (40,28), RightMiddle gives (10+100-40-1, 28) = (69,28).
        /// </summary>
        public Point GetTxtLocation(Graphics g, RectangleF rec)//获取文字坐标
        {
            Rectangle tRec = Rectangle.Round(rec);
            Point point = tRec.Location;
            // SizeF.ToSize truncates the fractions, and the integer division below truncates
            // again. Text wider or taller than rec gives negative offsets, which place the point
            // before the rectangle's edge.
            Size tSize = g.MeasureString(this.Text, this.Font).ToSize();
            switch (this.txtLocStyle)
            {
                case enumTableTxtLocation.LeftMiddle:
                    point = new Point(tRec.X + 1, tRec.Y + (tRec.Height - tSize.Height) / 2);
                    return point;
                case enumTableTxtLocation.Middle:
                    point = new Point(tRec.X + (tRec.Width - tSize.Width) / 2, tRec.Y + (tRec.Height - tSize.Height) / 2);
                    return point;
                case enumTableTxtLocation.RightMiddle:
                    point = new Point(tRec.X + tRec.Width - tSize.Width - 1, tRec.Y + (tRec.Height - tSize.Height) / 2);
                    return point;
                // Any other enum value, including one cast from an unknown saved number, falls
                // back to the rounded rectangle's top-left corner.
                default:
                    return point;
            }
        }



        /// <summary>
        /// Like GetTxtLocation, but it measures with a wrap width so multi-line height is counted.
        /// It returns a rectangle at the computed point with the full rounded width and height of
        /// rec, not the size of the text.
        /// </summary>
        public RectangleF GetTxtRectangleF(Graphics g, RectangleF rec)//获取文字区域
        {
            Rectangle tRec = Rectangle.Round(rec);
            Point point = tRec.Location;
            // The wrap width truncates rec.Width while tRec.Width is rounded, so they can differ
            // by one: a width of 99.6 wraps at 99, but tRec is 100 wide.
            Size tSize = g.MeasureString(this.Text, this.Font, (int)rec.Width).ToSize();
            switch (this.txtLocStyle)
            {
                case enumTableTxtLocation.LeftMiddle:
                    point = new Point(tRec.X + 1, tRec.Y + (tRec.Height - tSize.Height) / 2);
                    break;
                case enumTableTxtLocation.Middle:
                    point = new Point(tRec.X + (tRec.Width - tSize.Width) / 2, tRec.Y + (tRec.Height - tSize.Height) / 2);
                    break;
                case enumTableTxtLocation.RightMiddle:
                    point = new Point(tRec.X + tRec.Width - tSize.Width - 1, tRec.Y + (tRec.Height - tSize.Height) / 2);
                    break;
            }
            return new RectangleF(point.X, point.Y, tRec.Width, tRec.Height);
        }
        /// <summary>
        /// Computes the same point and rectangle as GetTxtRectangleF, step for step.
        /// </summary>
        public RectangleF GetTxtRectangleF1(Graphics g, RectangleF rec)//获取文字区域
        {
            Rectangle tRec = Rectangle.Round(rec);
            Point point = tRec.Location;
            Size tSize = g.MeasureString(this.Text, this.Font, (int)rec.Width).ToSize();
            switch (this.txtLocStyle)
            {
                case enumTableTxtLocation.LeftMiddle:
                    point = new Point(tRec.X + 1, tRec.Y + (tRec.Height - tSize.Height) / 2);
                    break;
                case enumTableTxtLocation.Middle:
                    point = new Point(tRec.X + (tRec.Width - tSize.Width) / 2, tRec.Y + (tRec.Height - tSize.Height) / 2);
                    break;
                case enumTableTxtLocation.RightMiddle:
                    point = new Point(tRec.X + tRec.Width - tSize.Width - 1, tRec.Y + (tRec.Height - tSize.Height) / 2);
                    break;
            }
            return new RectangleF(point.X, point.Y, tRec.Width, tRec.Height);
        }
        #endregion
        #region   保存加载
        /// <summary>
        /// XML entry names; changing any of them stops existing saved nodes from loading. The
        /// alignment is stored under "TextAlign", not under its property name.
        /// </summary>
        readonly static string entryRec = "RectangleF";
        readonly static string entryFont = "Font";
        readonly static string entryTxtColor = "TxtColor";
        readonly static string entryText = "Text";
        readonly static string entryTxtLocStyle = "TextAlign";
        readonly static string entryDataSourceList = "DataSourceList";
        readonly static string entryRowSpacing = "RowSpacing";
        readonly static string entryWordSpacing = "WordSpacing";
        readonly static string entryMirrorImage = "MirrorImage";
        readonly static string entryAntiBlack = "AntiBlack";

        /// <summary>
        /// Appends one child entry per property to node. The colour is stored as a packed ARGB
        /// integer and the alignment as its integer enum value.
        /// </summary>
        public void SaveToXML(XmlElement node)
        {
            XmlDocumentHelper.AddSize5Xml(node, entryRec, Rec);
            XmlDocumentHelper.AddFont2Xml(node, entryFont, Font);
            // ToArgb packs alpha, red, green and blue into one int; loading rebuilds it with
            // Color.FromArgb, so a named colour such as Black comes back as an unnamed colour with
            // the same ARGB value.
            XmlDocumentHelper.AddXmlElement(node, entryTxtColor, TxtColor.ToArgb());
            XmlDocumentHelper.AddXmlElement(node, entryText, Text);
            XmlDocumentHelper.AddXmlElement(node, entryTxtLocStyle, (int)TxtLocStyle);
            XmlDocumentHelper.AddDataSourceList2Xml(node, entryDataSourceList, DataSourceList);
            XmlDocumentHelper.AddXmlElement(node, entryRowSpacing, RowSpacing);
            XmlDocumentHelper.AddXmlElement(node, entryWordSpacing, WordSpacing);
            XmlDocumentHelper.AddXmlElement(node, entryMirrorImage, MirrorImage);
            XmlDocumentHelper.AddXmlElement(node, entryAntiBlack, AntiBlack);
            XmlDocumentHelper.AddXmlElement(node, "DataType", this.DataType);
            XmlDocumentHelper.AddXmlElement(node, "DataFormat", this.DataFormat);
            XmlDocumentHelper.AddXmlElement(node, "NumberFormat", this.NumberFormat);
        }
        /// <summary>
        /// Replaces every property from the entries written by SaveToXML. Properties are assigned
        /// one at a time, so if an int.Parse below throws on non-integer text, the properties
        /// before it have already been replaced.
        /// </summary>
        public void LoadFromXML(XmlNode node)
        {
            Rec = XmlDocumentHelper.ReadSize5Xml(node, entryRec);
            Font = XmlDocumentHelper.ReadFont2Xml(node, entryFont);
            TxtColor = Color.FromArgb(int.Parse(XmlDocumentHelper.ReadXmlElement(node, entryTxtColor)));
            Text = XmlDocumentHelper.ReadXmlElement(node, entryText);
            // The enum cast does no range check; an unknown number makes the positioning methods
            // take their fallback paths.
            TxtLocStyle = (enumTableTxtLocation)int.Parse(XmlDocumentHelper.ReadXmlElement(node, entryTxtLocStyle));
            DataSourceList = XmlDocumentHelper.ReadDataSourceList2Xml(node, entryDataSourceList);
            RowSpacing = int.Parse(XmlDocumentHelper.ReadXmlElement(node, entryRowSpacing));
            WordSpacing = int.Parse(XmlDocumentHelper.ReadXmlElement(node, entryWordSpacing));
            // Convert.ToBoolean accepts "True" or "False" in any letter case and returns false for
            // a null string.
            MirrorImage = Convert.ToBoolean(XmlDocumentHelper.ReadXmlElement(node, entryMirrorImage));
            AntiBlack = Convert.ToBoolean(XmlDocumentHelper.ReadXmlElement(node, entryAntiBlack));
            this.DataType = XmlDocumentHelper.ReadXmlElement(node, "DataType");
            this.DataFormat = XmlDocumentHelper.ReadXmlElement(node, "DataFormat");
            this.NumberFormat = XmlDocumentHelper.ReadXmlElement(node, "NumberFormat");
        }

        #endregion

    }
}
