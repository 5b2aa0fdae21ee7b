using System;
using System.Drawing;
using System.Globalization;
using System.Text;
using System.Runtime.Serialization;
using System.Windows.Forms;
using System.Xml;
using DrawToolLib.Hepler;
using PrinterManager.ZPL;
using Tools;

namespace DrawToolLib
{
    /// <summary>
    /// 图片
    /// </summary>
    public class DrawImage : DrawObject
    {
        private const string entryImage = "Image";

        private Image image;

        public DrawImage() : this(0, 0, 100, 100) { }

        public DrawImage(int x, int y) : this(x, y, 100, 100) { }

        public DrawImage(int x, int y, int width, int height)
        {
            SetRectangle(x, y, width, height);
            KeyName = "Image";
        }

        public Image Image
        {
            get { return image; }
            set { image = value; }
        }

        public override DrawObject Clone()
        {
            DrawImage newObject = new DrawImage();
            newObject.image = image;
            FillDrawObjectFields(newObject);
            return newObject;
        }

        public override void Draw(Graphics g, int point)
        {
            Rectangle r = GetDrawRectangle(point);
            if (image == null)
            {
                using (Pen pen = new Pen(Color.Gray))
                {
                    g.DrawRectangle(pen, r);
                    g.DrawLine(pen, r.Left, r.Top, r.Right, r.Bottom);
                    g.DrawLine(pen, r.Right, r.Top, r.Left, r.Bottom);
                }
                return;
            }
            DrawRotated(g, r, AngleRound, (graphics, inner) => graphics.DrawImage(image, inner));
        }

        /// <summary>
        /// 按图元大小转为 ^GFA 点阵图
        /// </summary>
        public override string Translate2ZPL(int dpi)
        {
            Rectangle r = GetBoundingBox();
            if (image == null || r.Width <= 0 || r.Height <= 0)
                return string.Empty;
            using (Bitmap bitmap = new Bitmap(r.Width, r.Height))
            {
                using (Graphics g = Graphics.FromImage(bitmap))
                {
                    g.Clear(Color.White);
                    Draw(g, 1);
                }
                int totalBytes;
                int rowBytes;
                byte[] hex = ZebraUnity.BitmapToHex(bitmap, out totalBytes, out rowBytes);
                return string.Format(CultureInfo.InvariantCulture, "^FO{0},{1}^GFA,{2},{2},{3},{4}^FS",
                    r.X, r.Y, totalBytes, rowBytes, Encoding.ASCII.GetString(hex));
            }
        }

        /// <summary>
        /// 双击选择图片文件
        /// </summary>
        public override void OnDoubleClick(DrawArea drawArea, MouseEventArgs e)
        {
            using (OpenFileDialog dlg = new OpenFileDialog())
            {
                dlg.Filter = "Image|*.png;*.jpg;*.jpeg;*.bmp;*.gif|*.*|*.*";
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;
                try
                {
                    using (Image file = Image.FromFile(dlg.FileName))
                    {
                        image = new Bitmap(file);
                    }
                    drawArea.SetDirty();
                    drawArea.Refresh();
                }
                catch (Exception ex)
                {
                    LogHelper.eventErrorLogUpdata("异常捕获", ex.Message);
                }
            }
        }

        public override void SaveToStream(SerializationInfo info, int orderNumber)
        {
            info.AddValue(StreamKey(entryImage, orderNumber), image == null ? null : new Bitmap(image), typeof(Bitmap));
            SaveCommonToStream(info, orderNumber);
            base.SaveToStream(info, orderNumber);
        }

        public override void LoadFromStream(SerializationInfo info, int orderNumber)
        {
            image = (Bitmap)info.GetValue(StreamKey(entryImage, orderNumber), typeof(Bitmap));
            LoadCommonFromStream(info, orderNumber);
            base.LoadFromStream(info, orderNumber);
        }

        public override void SaveToXML(XmlElement node)
        {
            XmlDocumentHelper.AddImage2Xml(node, entryImage, image);
            base.SaveToXML(node);
        }

        public override void LoadFromXML(XmlNode node, DrawArea drawArea)
        {
            image = XmlDocumentHelper.ReadImage2Xml(node, entryImage);
            base.LoadFromXML(node, drawArea);
        }
    }
}
