using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;
using DrawToolLib;
using DrawToolLib.Hepler;
using Xunit;

namespace NorviTra.Tests.Draw
{
    public class DrawElementsTests
    {
        // L7: a list with one element of each kind saves to XML and loads back equal
        [Fact]
        public void EveryElementKindSurvivesXmlSaveAndLoad()
        {
            GraphicsList list = Elements.ListOf(Elements.OneOfEach());
            XmlElement root = Elements.SaveToXml(list);

            GraphicsList loaded = new GraphicsList();
            loaded.LoadFromXML(root, null);

            Assert.Equal(list.Count, loaded.Count);
            for (int i = 0; i < list.Count; i++)
            {
                DrawObject a = list[i];
                DrawObject b = loaded[i];
                Assert.Equal(a.GetType(), b.GetType());
                Assert.Equal(a.KeyName, b.KeyName);
                Assert.Equal(a.Name, b.Name);
                Assert.Equal(a.ID, b.ID);
                Assert.Equal(a.Rectangle, b.Rectangle);
                Assert.Equal(a.AngleRound, b.AngleRound);
                Assert.Equal(a.GetData(), b.GetData());
            }
            DrawWinText text = loaded.ToList().OfType<DrawWinText>().First(o => o.KeyName == "WinText");
            Assert.Equal(new Font("Arial", 14, FontStyle.Bold), text.Font);
            Assert.Equal(90, text.AngleRound);
            Assert.Equal("yyyy", loaded.ToList().OfType<DrawTimeText>().Single().TimeFormat);
            DrawLibrary barcode = loaded.ToList().OfType<DrawLibrary>().Single();
            Assert.Equal(BarcodeLib.TYPE.CODE128, barcode.Type);
            Assert.Equal(6, barcode.Zoom);
            Assert.Equal(8, loaded.ToList().OfType<DrawRoundRectangle>().Single().Radius);
            Assert.Equal(new Size(20, 10), loaded.ToList().OfType<DrawImage>().Single().Image.Size);
            DrawTable table = loaded.ToList().OfType<DrawTable>().Single();
            Assert.Equal(9, table.dicTabInfo.Count);
            Assert.Equal("A1", table.GetCell(0, 0).Text);
            Assert.Equal("cell", UtilsHelper.GetFirstValue(table.GetCell(1, 1).DataSourceList));
        }

        // the XML type names are the class names less "Draw", the barcode is "GeneralBarcode"
        [Fact]
        public void XmlTypeNamesFollowTheClassNames()
        {
            XmlElement root = Elements.SaveToXml(Elements.ListOf(Elements.OneOfEach()));
            List<string> types = root.SelectNodes("ObjectList/DrawObject/Type").Cast<XmlNode>().Select(n => n.InnerText).ToList();
            Assert.Contains("GeneralBarcode", types);
            Assert.Contains("QRCode", types);
            Assert.Contains("WinText", types);
            Assert.Contains("Table", types);
            Assert.DoesNotContain("Library", types);
        }

        // the clipboard path: GetObjectData / the serialization constructor (RFID is left out)
        [Fact]
        public void BinaryCopyKeepsEveryElementButRfid()
        {
            GraphicsList list = Elements.ListOf(Elements.OneOfEach());
            DrawLibrary barcode = list.ToList().OfType<DrawLibrary>().Single();
            barcode.ForeColor = Color.Navy;
            barcode.TextSpacing = 4;
            BinaryFormatter formatter = new BinaryFormatter();
            GraphicsList copy;
            using (MemoryStream ms = new MemoryStream())
            {
                formatter.Serialize(ms, list);
                ms.Position = 0;
                copy = (GraphicsList)formatter.Deserialize(ms);
            }
            List<DrawObject> expected = list.ToList().Where(o => o.KeyName != "RFID").ToList();
            Assert.Equal(expected.Count, copy.Count);
            for (int i = 0; i < expected.Count; i++)
            {
                Assert.Equal(expected[i].GetType(), copy[i].GetType());
                Assert.Equal(expected[i].Rectangle, copy[i].Rectangle);
                Assert.Equal(expected[i].GetData(), copy[i].GetData());
            }
            DrawLibrary copied = copy.ToList().OfType<DrawLibrary>().Single();
            Assert.Equal(Color.Navy.ToArgb(), copied.ForeColor.ToArgb());
            Assert.Equal(4, copied.TextSpacing);
        }

        // L7: Draw renders each element; barcode and QR code are decodable
        [Fact]
        public void DrawRendersEveryElementAndCodesDecode()
        {
            GraphicsList list = Elements.ListOf(Elements.OneOfEach());
            using (Bitmap page = Elements.Render(list))
            {
                string png = Environment.GetEnvironmentVariable("DRAW_TEST_PNG");
                if (!string.IsNullOrEmpty(png))
                    page.Save(png);
                foreach (DrawObject obj in list.ToList())
                {
                    Rectangle r = obj.GetBoundingBox();
                    r.Inflate(2, 2);
                    Assert.True(Elements.Ink(page, r) > 0, obj.KeyName + " left no ink");
                }
                DrawObject qr = list.ToList().OfType<DrawQRCode>().Single();
                Assert.Equal("https://example.org/label?id=42", Decode(page, qr.GetBoundingBox()));
                DrawObject barcode = list.ToList().OfType<DrawLibrary>().Single();
                Assert.Equal("ABC-12345", Decode(page, barcode.GetBoundingBox()));
            }
        }

        // rotation: a 90° text is drawn inside its swapped box; a QR code's print data is encoded instead of its data
        [Fact]
        public void RotatedTextAndPrintDataDrawWhereExpected()
        {
            DrawWinText text = new DrawWinText(20, 20);
            text.Data = "WWWWWWWW";
            text.GenerateImage();
            Size flat = text.Rectangle.Size;
            List<DrawObject> one = new List<DrawObject> { text };
            GraphicsList list = Elements.ListOf(one);
            list.ApplyPropertiesToAll("AngleRound", 90);
            Assert.Equal(new Size(flat.Height, flat.Width), text.Rectangle.Size);
            list.UnselectAll();
            using (Bitmap page = Elements.Render(list))
            {
                Assert.True(Elements.Ink(page, text.Rectangle) > 0);
                Assert.Equal(0, Elements.Ink(page, new Rectangle(text.Rectangle.Right + 2, 20, flat.Width, flat.Height)));
            }

            DrawQRCode qr = new DrawQRCode(10, 10, 100, 100);
            qr.DataSourceList.Add(DataSourceDictionary.Fixed("design"));
            qr.PrintData = "record 7";
            using (Bitmap page = new Bitmap(130, 130))
            {
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    qr.DrawPrint(g, 0);
                }
                Assert.Equal("record 7", Decode(page, qr.GetBoundingBox()));
            }
        }

        [Fact]
        public void QrCodeWithoutDataDrawsTheErrorCross()
        {
            DrawQRCode qr = new DrawQRCode(10, 10, 60, 60);
            qr.Data = "";
            using (Bitmap page = new Bitmap(80, 80))
            {
                using (Graphics g = Graphics.FromImage(page))
                {
                    g.Clear(Color.White);
                    qr.Draw(g, 0);
                }
                Color centre = page.GetPixel(40, 40);
                Assert.True(centre.R > 200 && centre.G < 50, "no red cross");
            }
        }

        private static string Decode(Bitmap page, Rectangle r)
        {
            r.Inflate(20, 20);
            r.Intersect(new Rectangle(0, 0, page.Width, page.Height));
            using (Bitmap crop = page.Clone(r, page.PixelFormat))
            {
                ZXing.BarcodeReader reader = new ZXing.BarcodeReader();
                reader.Options.TryHarder = true;
                ZXing.Result result = reader.Decode(crop);
                return result == null ? null : result.Text;
            }
        }
    }

    internal static class GraphicsListTestExtensions
    {
        /// <summary>Select everything, then apply the property the way the property window does.</summary>
        public static bool ApplyPropertiesToAll(this GraphicsList list, string key, object value)
        {
            list.SelectAll();
            return list.ApplyProperties(key, value);
        }
    }
}
