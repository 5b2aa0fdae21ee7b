using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using BarcodeLib;
using DrawToolLib;
using DrawToolLib.Hepler;
using ZXing;
using ZXing.QrCode;

namespace PrinterManager.Helper
{
    /// <summary>
    /// 预览：按 prt 记录（DBdata.ReadPrt 读出的 dicprt，一条记录 = 一个 PrintLabel 节点）画图元。
    /// 记录按 "ID" 与图元 ID 对应；位置和外形取记录的字段：
    ///   StartX、StartY、Width、Height（页面上的外框，像素）、AngleRound（0/90/180/270）、
    ///   Font（如 "Arial, 10pt, style=Bold"）、ForeColor（ARGB 整数或颜色名）、Data（没有数据时用）；
    ///   条码另有 Type（TYPE 名）、Zoom、HasLabel、DisplaPosition、TextSpacing；时间文本有 Format；
    ///   表格有 TableValue（单元格 → TableInfo，单元格矩形相对于 StartX、StartY）。
    /// 找不到记录时返回 false，由调用方自己画图元。
    /// </summary>
    public class TallenixHelper
    {
        public static bool DrawBarCode(Dictionary<int, Dictionary<string, object>> dicprt, DrawLibrary barcode, Graphics g, string data, string id, Point point)
        {
            Dictionary<string, object> record = FindRecord(dicprt, id);
            if (record == null)
                return false;
            AttributeHepler.Attribute attribute = new AttributeHepler.Attribute();
            attribute.Data = string.IsNullOrEmpty(data) ? Text(record, "Data", string.Empty) : data;
            TYPE type;
            attribute.Type = Enum.TryParse(Text(record, "Type", string.Empty), true, out type) ? type : TYPE.CODE39;
            attribute.Zoom = Int(record, "Zoom", 3);
            attribute.AngleRound = Int(record, "AngleRound", 0);
            attribute.StartX = Int(record, "StartX", 0) + point.X;
            attribute.StartY = Int(record, "StartY", 0) + point.Y;
            attribute.Width = Int(record, "Width", 0);
            attribute.Height = Int(record, "Height", 0);
            attribute.Font = ReadFont(record);
            attribute.ForeColor = ReadColor(record);
            attribute.TextSpacing = Int(record, "TextSpacing", 0);
            attribute.HasLabel = Bool(record, "HasLabel");
            attribute.DisplaPosition = Int(record, "DisplaPosition", 2);
            barcode.Chkgenerate = attribute.HasLabel;
            barcode.TextSpacing = attribute.TextSpacing;
            barcode.ForeColor = attribute.ForeColor;
            barcode.NorviTraGenerateImage(attribute, g);
            return true;
        }

        public static bool DrawQRCode(Dictionary<int, Dictionary<string, object>> dicprt, DrawQRCode qrcode, Graphics g, string data, string id, Point point)
        {
            Dictionary<string, object> record = FindRecord(dicprt, id);
            if (record == null)
                return false;
            string text = string.IsNullOrEmpty(data) ? Text(record, "Data", string.Empty) : data;
            if (text == string.Empty)
                return true;
            Rectangle box = Box(record, point);
            int angle = Int(record, "AngleRound", 0);
            Size content = Content(box, angle);
            ZXing.BarcodeWriter writer = new ZXing.BarcodeWriter
            {
                Format = BarcodeFormat.QR_CODE,
                Options = new QrCodeEncodingOptions
                {
                    Width = Math.Max(1, content.Width),
                    Height = Math.Max(1, content.Height),
                    Margin = 0,
                    CharacterSet = "UTF-8"
                }
            };
            writer.Renderer = new ZXing.Rendering.BitmapRenderer { Foreground = ReadColor(record) };
            using (Bitmap image = writer.Write(text))
            {
                GraphicsState state = Rotate(g, box, angle);
                g.DrawImage(image, 0, 0, content.Width, content.Height);
                g.Restore(state);
            }
            return true;
        }

        public static bool DrawWinTexte(Dictionary<int, Dictionary<string, object>> dicprt, DrawWinText text, Graphics g, string data, string id, Point point)
        {
            Dictionary<string, object> record = FindRecord(dicprt, id);
            if (record == null)
                return false;
            DrawString(g, record, string.IsNullOrEmpty(data) ? Text(record, "Data", string.Empty) : data, point);
            return true;
        }

        public static bool DrawTimeTexte(Dictionary<int, Dictionary<string, object>> dicprt, Graphics g, string data, string id, Point point)
        {
            Dictionary<string, object> record = FindRecord(dicprt, id);
            if (record == null)
                return false;
            string format = Text(record, "Format", string.Empty);
            string text = format != string.Empty ? DateTime.Now.ToString(format) :
                (string.IsNullOrEmpty(data) ? Text(record, "Data", string.Empty) : data);
            DrawString(g, record, text, point);
            return true;
        }

        public static bool DrawTable(Dictionary<int, Dictionary<string, object>> dicprt, Graphics g, List<string> data, string id, Point point)
        {
            Dictionary<string, object> record = FindRecord(dicprt, id);
            if (record == null)
                return false;
            object value;
            IEnumerable cells = null;
            if (record.TryGetValue("TableValue", out value))
                cells = value is IDictionary ? ((IDictionary)value).Values : value as IEnumerable;
            if (cells == null)
                return false;
            int x = Int(record, "StartX", 0) + point.X;
            int y = Int(record, "StartY", 0) + point.Y;
            int next = 0;
            using (Pen pen = new Pen(ReadColor(record)))
            {
                foreach (object item in cells)
                {
                    TableInfo cell = item as TableInfo;
                    if (cell == null)
                        continue;
                    RectangleF rect = new RectangleF(cell.Rec.X + x, cell.Rec.Y + y, cell.Rec.Width, cell.Rec.Height);
                    g.DrawRectangle(pen, rect.X, rect.Y, rect.Width, rect.Height);
                    string text = cell.Text;
                    if (cell.DataSourceList != null && cell.DataSourceList.Count > 0 && data != null && next < data.Count)
                        text = data[next++];
                    string saved = cell.Text;
                    cell.Text = text;
                    RectangleF textRect = cell.GetTxtRectangleF(g, rect);
                    cell.Text = saved;
                    using (SolidBrush brush = new SolidBrush(cell.TxtColor))
                    {
                        g.DrawString(text, cell.Font, brush, textRect);
                    }
                }
            }
            return true;
        }

        #region 记录字段
        private static Dictionary<string, object> FindRecord(Dictionary<int, Dictionary<string, object>> dicprt, string id)
        {
            if (dicprt == null)
                return null;
            foreach (Dictionary<string, object> record in dicprt.Values)
            {
                if (record != null && Text(record, "ID", null) == id)
                    return record;
            }
            return null;
        }

        private static string Text(Dictionary<string, object> record, string name, string defaultValue)
        {
            object value;
            if (!record.TryGetValue(name, out value) || value == null)
                return defaultValue;
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        private static int Int(Dictionary<string, object> record, string name, int defaultValue)
        {
            double v;
            return double.TryParse(Text(record, name, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out v) ? (int)Math.Round(v) : defaultValue;
        }

        private static bool Bool(Dictionary<string, object> record, string name)
        {
            string text = Text(record, name, string.Empty);
            bool b;
            return bool.TryParse(text, out b) ? b : text == "1";
        }

        private static Font ReadFont(Dictionary<string, object> record)
        {
            string text = Text(record, "Font", string.Empty);
            if (text != string.Empty)
            {
                try
                {
                    Font font = TypeDescriptor.GetConverter(typeof(Font)).ConvertFromInvariantString(text) as Font;
                    if (font != null)
                        return font;
                }
                catch (Exception)
                {
                }
            }
            return new Font("Arial", 10, FontStyle.Regular);
        }

        private static Color ReadColor(Dictionary<string, object> record)
        {
            string text = Text(record, "ForeColor", string.Empty);
            int argb;
            if (int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out argb))
                return Color.FromArgb(argb);
            Color named = text != string.Empty ? Color.FromName(text) : Color.Empty;
            return named.IsKnownColor ? named : Color.Black;
        }
        #endregion

        #region 绘制
        private static Rectangle Box(Dictionary<string, object> record, Point point)
        {
            return new Rectangle(Int(record, "StartX", 0) + point.X, Int(record, "StartY", 0) + point.Y,
                Int(record, "Width", 0), Int(record, "Height", 0));
        }

        /// <summary>
        /// 未旋转时内容的大小（90/270 度时宽高互换）
        /// </summary>
        private static Size Content(Rectangle box, int angle)
        {
            return angle % 180 == 0 ? box.Size : new Size(box.Height, box.Width);
        }

        /// <summary>
        /// 设置变换，使在 (0,0) 处画的未旋转内容落在页面外框 box 中
        /// </summary>
        private static GraphicsState Rotate(Graphics g, Rectangle box, int angle)
        {
            GraphicsState state = g.Save();
            switch (((angle % 360) + 360) % 360)
            {
                case 90:
                    g.TranslateTransform(box.Right, box.Top);
                    g.RotateTransform(90);
                    break;
                case 180:
                    g.TranslateTransform(box.Right, box.Bottom);
                    g.RotateTransform(180);
                    break;
                case 270:
                    g.TranslateTransform(box.Left, box.Bottom);
                    g.RotateTransform(270);
                    break;
                default:
                    g.TranslateTransform(box.Left, box.Top);
                    break;
            }
            return state;
        }

        private static void DrawString(Graphics g, Dictionary<string, object> record, string text, Point point)
        {
            Rectangle box = Box(record, point);
            int angle = Int(record, "AngleRound", 0);
            Font font = ReadFont(record);
            GraphicsState state = Rotate(g, box, angle);
            using (SolidBrush brush = new SolidBrush(ReadColor(record)))
            {
                // 外框是设计时文字的大小，每页的数据可能更长：从外框左上角画，不裁剪
                g.DrawString(text, font, brush, 0, 0);
            }
            g.Restore(state);
        }
        #endregion
    }
}
