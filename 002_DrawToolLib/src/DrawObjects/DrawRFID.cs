using System.Drawing;
using System.Globalization;
using System.Runtime.Serialization;

namespace DrawToolLib
{
    /// <summary>
    /// RFID：写入标签芯片的数据（EPC，十六进制）；画布上是标签上方的一个小标记，不打印
    /// </summary>
    public class DrawRFID : DrawObject
    {
        public DrawRFID() : this(0, 0) { }

        public DrawRFID(int x, int y)
        {
            SetRectangle(x, y, 28, 28);
            KeyName = "RFID";
        }

        public override DrawObject Clone()
        {
            DrawRFID newObject = new DrawRFID();
            FillDrawObjectFields(newObject);
            return newObject;
        }

        public override void Draw(Graphics g, int point)
        {
            Rectangle r = GetDrawRectangle(point);
            using (Pen pen = new Pen(Color.DarkBlue))
            {
                g.DrawRectangle(pen, r);
            }
            using (Font font = new Font("Arial", 6))
            {
                using (StringFormat format = new StringFormat())
                {
                    format.Alignment = StringAlignment.Center;
                    format.LineAlignment = StringAlignment.Center;
                    g.DrawString("RFID", font, Brushes.DarkBlue, r, format);
                }
            }
        }

        /// <summary>
        /// RFID 不打印
        /// </summary>
        public override void DrawPrint(Graphics g, int point)
        {
        }

        public override string Translate2ZPL(int dpi)
        {
            return string.Format(CultureInfo.InvariantCulture, "^RFW,H^FD{0}^FS", GetData());
        }

        public override void SaveToStream(SerializationInfo info, int orderNumber)
        {
            SaveCommonToStream(info, orderNumber);
            base.SaveToStream(info, orderNumber);
        }

        public override void LoadFromStream(SerializationInfo info, int orderNumber)
        {
            LoadCommonFromStream(info, orderNumber);
            base.LoadFromStream(info, orderNumber);
        }
    }
}
