using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.Serialization;
using System.Xml;
using DrawToolLib.Hepler;
using Tools;
using ZXing.QrCode.Internal;

namespace DrawToolLib
{
    /// <summary>
    /// 二维码（QR），由 ZXing.Net 编码
    /// </summary>
    public class DrawQRCode : DrawObject
    {
        private const string entryErrorCorrection = "ErrorCorrection";
        private const string entryBackColor = "BackColor";

        private Color foreColor = Color.Black;
        private Color backColor = Color.White;
        private string errorCorrection = "M";
        private Bitmap encodeImage;

        public DrawQRCode() : this(0, 0, 100, 100) { }

        public DrawQRCode(int x, int y) : this(x, y, 100, 100) { }

        public DrawQRCode(int x, int y, int width, int height)
        {
            int size = Math.Max(Math.Abs(width), Math.Abs(height));
            SetRectangle(x, y, size, size);
            KeyName = "QRCode";
            Data = "QRCode";
        }

        #region 属性
        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; }
        }

        /// <summary>
        /// 纠错等级：L、M、Q、H
        /// </summary>
        public string ErrorCorrection
        {
            get { return errorCorrection; }
            set { errorCorrection = value; }
        }
        #endregion

        public override DrawObject Clone()
        {
            DrawQRCode newObject = new DrawQRCode();
            newObject.foreColor = foreColor;
            newObject.backColor = backColor;
            newObject.errorCorrection = errorCorrection;
            FillDrawObjectFields(newObject);
            return newObject;
        }

        private ErrorCorrectionLevel GetErrorCorrectionLevel()
        {
            switch (errorCorrection)
            {
                case "L": return ErrorCorrectionLevel.L;
                case "Q": return ErrorCorrectionLevel.Q;
                case "H": return ErrorCorrectionLevel.H;
                default: return ErrorCorrectionLevel.M;
            }
        }

        /// <summary>
        /// 生成 size×size 的二维码图片；数据为空或无法编码时返回 null
        /// </summary>
        public Bitmap CreateImage(string data, int size)
        {
            if (string.IsNullOrEmpty(data) || size <= 0)
                return null;
            ZXing.BarcodeWriter writer = new ZXing.BarcodeWriter
            {
                Format = ZXing.BarcodeFormat.QR_CODE,
                Options = new ZXing.QrCode.QrCodeEncodingOptions
                {
                    Width = size,
                    Height = size,
                    Margin = 0,
                    CharacterSet = "UTF-8",
                    ErrorCorrection = GetErrorCorrectionLevel()
                },
                Renderer = new ZXing.Rendering.BitmapRenderer
                {
                    Foreground = foreColor,
                    Background = backColor
                }
            };
            try
            {
                return writer.Write(data);
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                return null;
            }
        }

        /// <summary>
        /// 模块数（不含留白），用于 ZPL 放大倍数
        /// </summary>
        public int GetModuleCount(string data)
        {
            QRCode code = Encoder.encode(data, GetErrorCorrectionLevel());
            return code.Version.DimensionForVersion;
        }

        public override void GenerateImage()
        {
            Data = GetData();
            Rectangle r = GetBoundingBox();
            encodeImage = CreateImage(Data, Math.Max(r.Width, r.Height));
        }

        /// <summary>
        /// 双击：在条码对话框的数据源部分设置数据源（固定文字、序列号、Excel 列、数据库列）
        /// </summary>
        public override void OnDoubleClick(DrawArea drawArea, System.Windows.Forms.MouseEventArgs e)
        {
            EditDataSource(drawArea);
        }

        public override void Draw(Graphics g, int point)
        {
            Rectangle r = GetDrawRectangle(point);
            if (encodeImage == null || encodeImage.Width != Math.Max(r.Width, r.Height) || Data != GetData())
                GenerateImage();
            DrawCode(g, r, encodeImage);
        }

        public override void DrawPrint(Graphics g, int point)
        {
            Rectangle r = GetDrawRectangle(point);
            if (string.IsNullOrEmpty(PrintData))
            {
                Draw(g, point);
                return;
            }
            using (Bitmap image = CreateImage(PrintData, Math.Max(r.Width, r.Height)))
            {
                DrawCode(g, r, image);
            }
        }

        private void DrawCode(Graphics g, Rectangle r, Bitmap image)
        {
            if (image == null)
            {
                using (Pen pen = new Pen(Color.Red))
                {
                    g.DrawRectangle(pen, r);
                    g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                    g.DrawLine(pen, r.Right, r.Top, r.Left, r.Bottom);
                }
                return;
            }
            DrawRotated(g, r, AngleRound, (graphics, inner) =>
            {
                InterpolationMode mode = graphics.InterpolationMode;
                graphics.InterpolationMode = InterpolationMode.NearestNeighbor;
                graphics.DrawImage(image, inner);
                graphics.InterpolationMode = mode;
            });
        }

        /// <summary>
        /// 二维码保持正方形
        /// </summary>
        public override void MoveHandleTo(Point point, int handleNumber)
        {
            base.MoveHandleTo(point, handleNumber);
            Rectangle r = Rectangle;
            int size = Math.Max(Math.Abs(r.Width), Math.Abs(r.Height));
            SetRectangle(r.X, r.Y, r.Width < 0 ? -size : size, r.Height < 0 ? -size : size);
        }

        public override string Translate2ZPL(int dpi)
        {
            Rectangle r = GetBoundingBox();
            string data = GetData();
            int magnification = 2;
            try
            {
                magnification = Math.Max(1, Math.Min(10, r.Width / GetModuleCount(data)));
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
            }
            return string.Format(CultureInfo.InvariantCulture, "^FO{0},{1}^BQN,2,{2}^FD{3}A,{4}^FS", r.X, r.Y, magnification, errorCorrection, data);
        }

        #region 保存 / 加载
        public override void SaveToStream(SerializationInfo info, int orderNumber)
        {
            info.AddValue(StreamKey(entryForeColor, orderNumber), foreColor.ToArgb());
            info.AddValue(StreamKey(entryBackColor, orderNumber), backColor.ToArgb());
            info.AddValue(StreamKey(entryErrorCorrection, orderNumber), errorCorrection);
            SaveCommonToStream(info, orderNumber);
            base.SaveToStream(info, orderNumber);
        }

        public override void LoadFromStream(SerializationInfo info, int orderNumber)
        {
            foreColor = Color.FromArgb(info.GetInt32(StreamKey(entryForeColor, orderNumber)));
            backColor = Color.FromArgb(info.GetInt32(StreamKey(entryBackColor, orderNumber)));
            errorCorrection = info.GetString(StreamKey(entryErrorCorrection, orderNumber));
            LoadCommonFromStream(info, orderNumber);
            base.LoadFromStream(info, orderNumber);
            encodeImage = null;
        }

        public override void SaveToXML(XmlElement node)
        {
            XmlDocumentHelper.AddXmlElement(node, entryForeColor, foreColor.ToArgb());
            XmlDocumentHelper.AddXmlElement(node, entryBackColor, backColor.ToArgb());
            XmlDocumentHelper.AddXmlElement(node, entryErrorCorrection, errorCorrection);
            base.SaveToXML(node);
        }

        public override void LoadFromXML(XmlNode node, DrawArea drawArea)
        {
            string value = XmlDocumentHelper.ReadXmlElement(node, entryForeColor);
            if (!string.IsNullOrEmpty(value))
                foreColor = Color.FromArgb(int.Parse(value, CultureInfo.InvariantCulture));
            value = XmlDocumentHelper.ReadXmlElement(node, entryBackColor);
            if (!string.IsNullOrEmpty(value))
                backColor = Color.FromArgb(int.Parse(value, CultureInfo.InvariantCulture));
            errorCorrection = XmlDocumentHelper.ReadXmlElement(node, entryErrorCorrection) ?? errorCorrection;
            base.LoadFromXML(node, drawArea);
            encodeImage = null;
        }
        #endregion
    }
}
