using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using BarcodeLib;
using DrawToolLib;
using DrawToolLib.Hepler;

namespace NorviTra.Tests.Draw
{
    /// <summary>
    /// One label element of each kind the designer creates, placed apart on a 900×700 page.
    /// </summary>
    public static class Elements
    {
        public static List<DrawObject> OneOfEach()
        {
            List<DrawObject> list = new List<DrawObject>();
            list.Add(new DrawRectangle(10, 10, 60, 40));
            list.Add(new DrawRoundRectangle(90, 10, 60, 40) { Radius = 8 });
            list.Add(new DrawDiamond(170, 10, 60, 40));
            list.Add(new DrawEllipse(250, 10, 60, 40));
            list.Add(new DrawTriangle(330, 10, 60, 40));
            list.Add(new DrawSolidRectangle(410, 10, 60, 40));
            list.Add(new DrawLine(10, 80, 60, 30) { PenWidth = 3 });
            list.Add(new DrawVerticalLine(100, 80, 0, 40));
            list.Add(new DrawHorizontalLine(130, 80, 60, 0));

            DrawWinText text = new DrawWinText(10, 140);
            text.Font = new Font("Arial", 14, FontStyle.Bold);
            text.DataSourceList.Add(DataSourceDictionary.Fixed("Hello label"));
            text.AngleRound = 90;
            text.GenerateImage();
            list.Add(text);

            DrawTimeText time = new DrawTimeText(60, 140) { TimeFormat = "yyyy" };
            time.GenerateImage();
            list.Add(time);

            DrawLibrary barcode = new DrawLibrary(200, 140);
            barcode.Type = TYPE.CODE128;
            barcode.Zoom = 6;
            barcode.Height = 60;
            barcode.DataSourceList.Add(DataSourceDictionary.Fixed("ABC-12345"));
            barcode.GenerateImage();
            list.Add(barcode);

            DrawQRCode qr = new DrawQRCode(10, 330, 120, 120);
            qr.DataSourceList.Add(DataSourceDictionary.Fixed("https://example.org/label?id=42"));
            qr.GenerateImage();
            list.Add(qr);

            Bitmap picture = new Bitmap(20, 10);
            using (Graphics g = Graphics.FromImage(picture))
                g.Clear(Color.Blue);
            list.Add(new DrawImage(200, 330, 80, 40) { Image = picture });

            DrawTable table = new DrawTable(400, 330, 300, 150);
            table.GetCell(1, 1).DataSourceList.Add(DataSourceDictionary.Fixed("cell"));
            table.GetCell(0, 0).Text = "A1";
            list.Add(table);

            // GraphicsList.Add moves an RFID mark down by 28 per RFID
            list.Add(new DrawRFID(0, 600) { Data = "E2801160" });
            return list;
        }

        public static GraphicsList ListOf(IEnumerable<DrawObject> objects)
        {
            GraphicsList list = new GraphicsList();
            foreach (DrawObject obj in objects)
                list.Add(obj);
            return list;
        }

        public static XmlElement SaveToXml(GraphicsList list)
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Label");
            doc.AppendChild(root);
            list.SaveToXML(root, new Size(900, 700));
            return root;
        }

        public static Bitmap Render(GraphicsList list)
        {
            Bitmap bitmap = new Bitmap(900, 700);
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                g.Clear(Color.White);
                list.Draw(g);
            }
            return bitmap;
        }

        /// <summary>Number of non-white pixels inside r.</summary>
        public static int Ink(Bitmap bitmap, Rectangle r)
        {
            int count = 0;
            r.Intersect(new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            for (int x = r.Left; x < r.Right; x++)
                for (int y = r.Top; y < r.Bottom; y++)
                    if (bitmap.GetPixel(x, y).GetBrightness() < 0.9f)
                        count++;
            return count;
        }
    }
}
