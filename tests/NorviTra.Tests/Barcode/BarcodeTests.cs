using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using BarcodeLib;
using DrawToolLib;
using DrawToolLib.CustomWindow;
using DrawToolLib.Hepler;
using Xunit;
using ZXing;
using ZXing.Common;

namespace NorviTra.Tests.Barcode
{
    public class BarcodeTests
    {
        private const int X = 40;
        private const int Y = 40;

        private static DrawLibrary NewBarcode(TYPE type, string data, bool showText)
        {
            DrawLibrary barcode = new DrawLibrary(X, Y);
            barcode.Type = type;
            barcode.Zoom = 6;
            barcode.Height = 90;
            barcode.Chkgenerate = showText;
            barcode.DisplaPosition = 2;
            barcode.DataSourceList.Add(DataSourceDictionary.Fixed(data));
            barcode.GenerateImage();
            return barcode;
        }

        private static Bitmap Page()
        {
            Bitmap page = new Bitmap(700, 260);
            using (Graphics g = Graphics.FromImage(page))
                g.Clear(Color.White);
            return page;
        }

        private static Bitmap Render(DrawObject obj)
        {
            Bitmap page = Page();
            using (Graphics g = Graphics.FromImage(page))
                obj.Draw(g, 0);
            return page;
        }

        private static Result Decode(Bitmap bitmap)
        {
            BarcodeReader reader = new BarcodeReader { Options = new DecodingOptions { TryHarder = true } };
            return reader.Decode(bitmap);
        }

        private static int DarkPixels(Bitmap bitmap, Rectangle area)
        {
            int n = 0;
            for (int y = area.Top; y < area.Bottom; y++)
                for (int x = area.Left; x < area.Right; x++)
                {
                    Color c = bitmap.GetPixel(x, y);
                    if (c.A > 128 && c.R + c.G + c.B < 384)
                        n++;
                }
            return n;
        }

        // Job: DrawLibrary.GenerateImage encodes each barcode type as a real, decodable barcode of its data
        [Theory]
        [InlineData(TYPE.CODE39, "ABC-123", BarcodeFormat.CODE_39)]
        [InlineData(TYPE.CODE128, "Ab-12345", BarcodeFormat.CODE_128)]
        [InlineData(TYPE.EAN13, "6901234567892", BarcodeFormat.EAN_13)]
        [InlineData(TYPE.JAN13, "4901234567894", BarcodeFormat.EAN_13)]
        [InlineData(TYPE.ISBN, "9787115275790", BarcodeFormat.EAN_13)]
        // the DATAMATRIX branch of DrawLibrary encodes GS1-128 (CODE_128 with a leading FNC1)
        [InlineData(TYPE.DATAMATRIX, "0101234567890128", BarcodeFormat.CODE_128)]
        public void GenerateImageDrawsADecodableBarcode(TYPE type, string data, BarcodeFormat format)
        {
            DrawLibrary barcode = NewBarcode(type, data, false);

            Result result = Decode(Render(barcode));

            Assert.NotNull(result);
            Assert.Equal(format, result.BarcodeFormat);
            Assert.Equal(data, result.Text);
            Assert.True(barcode.Rectangle.Width > 95 * 2, "zoom 6 gives two pixels a module");
        }

        // EAN-13 with text shown prints its digits in the band under the bars (and the leading digit left of them)
        [Fact]
        public void Ean13ShowsItsDigitsOnlyWhenTextIsOn()
        {
            DrawLibrary with = NewBarcode(TYPE.EAN13, "6901234567892", true);
            DrawLibrary without = NewBarcode(TYPE.EAN13, "6901234567892", false);
            Rectangle r = with.Rectangle;
            int fontHeight = with.Font.Height;
            Rectangle band = new Rectangle(r.X, r.Bottom - fontHeight, r.Width, fontHeight);
            Rectangle leadingDigit = new Rectangle(r.X, r.Bottom - fontHeight, 8, fontHeight);

            Bitmap withText = Render(with);
            Bitmap withoutText = Render(without);

            Assert.Equal("6901234567892", Decode(withText).Text);
            Assert.True(DarkPixels(withText, band) > 60, "digits under the bars");
            Assert.True(DarkPixels(withText, leadingDigit) > 5, "leading digit left of the bars");
            Assert.Equal(0, DarkPixels(withoutText, band));
        }

        // A wrong EAN-13 keeps the last image and size and stamps the (blank placeholder) error mark in its middle
        [Theory]
        [InlineData("6901234567891")]   // wrong check digit
        [InlineData("69012345678")]     // too short
        [InlineData("69012345678AB")]   // not digits
        public void WrongEan13TakesTheErrorMarkPath(string wrong)
        {
            DrawLibrary barcode = NewBarcode(TYPE.EAN13, "6901234567892", false);
            Rectangle before = barcode.Rectangle;
            int mark = System.Math.Min(32, before.Height / 2);
            Rectangle centre = new Rectangle(X + (before.Width - 32) / 2, Y + (before.Height - 32) / 2, mark, mark);
            Assert.True(DarkPixels(Render(barcode), centre) > 100, "bars where the mark will go");

            barcode.DataSourceList[0] = DataSourceDictionary.Fixed(wrong);
            barcode.GenerateImage();
            Bitmap page = Render(barcode);

            Assert.Equal(before.Size, barcode.Rectangle.Size);
            Assert.Equal(0, DarkPixels(page, centre));
            Assert.Equal("6901234567892", Decode(page).Text);
            // with text on and no earlier image to mark, it stays empty instead of throwing
            Assert.Null(Record.Exception(() => NewBarcode(TYPE.EAN13, wrong, true)));
        }

        // Printing: DrawPrint draws the print data of a linear barcode inside the element's box at each angle and
        // gives the page its transform back; EAN-13 print data that is no EAN-13 prints nothing
        [Fact]
        public void DrawPrintDrawsThePrintDataInsideTheBoxAtEachAngle()
        {
            DrawLibrary barcode = NewBarcode(TYPE.CODE128, "OWN-1", false);
            barcode.PrintData = "REC-7";
            foreach (int angle in new[] { 0, 90, 180, 270 })
            {
                barcode.AngleRound = angle;
                barcode.GenerateImage();
                Bitmap page = Page();
                using (Graphics g = Graphics.FromImage(page))
                {
                    barcode.DrawPrint(g, 0);
                    Assert.True(System.Math.Abs(g.Transform.OffsetX) + System.Math.Abs(g.Transform.OffsetY) < 0.01f, "transform kept at " + angle);
                }
                Rectangle box = barcode.Rectangle;
                box.Inflate(1, 1);
                int ink = DarkPixels(page, box);
                Assert.True(ink > 1000, "nothing printed at " + angle);
                Assert.Equal(DarkPixels(page, new Rectangle(0, 0, 700, 260)), ink);
                Assert.Equal("REC-7", Decode(page).Text);
            }

            barcode.Type = TYPE.EAN13;
            barcode.PrintData = "69012345678";
            using (Graphics g = Graphics.FromImage(Page()))
                barcode.DrawPrint(g, 0);
        }

        // Resizing by the left handles: bottom-left scales the zoom with the new width as top-left does;
        // middle-left dragged past the right edge stops at the smallest zoom
        [Fact]
        public void LeftHandlesScaleTheZoom()
        {
            DrawLibrary barcode = NewBarcode(TYPE.CODE128, "OWN-1", false);
            Rectangle r = barcode.Rectangle;
            barcode.MoveHandleTo(new Point(r.Left - r.Width / 2, r.Bottom), 7);
            Assert.Equal(9, barcode.Zoom);
            Assert.Equal(r.Right, barcode.Rectangle.Right);

            barcode.MoveHandleTo(new Point(r.Right + 100, r.Top + 10), 8);
            Assert.Equal(2, barcode.Zoom);
            Assert.Equal(r.Width / 3, barcode.Rectangle.Width);
        }

        // Preview: GraphicsList.Draw1 draws a barcode from its prt record (position, type, zoom) with the page's data;
        // without a record the element draws itself
        [Fact]
        public void PreviewDrawsBarcodeFromItsRecordElseTheElementItself()
        {
            DrawLibrary barcode = NewBarcode(TYPE.CODE128, "OWN-1", false);
            GraphicsList list = new GraphicsList();
            list.Add(barcode);
            List<AllData> pages = new List<AllData>
            {
                new AllData { Id = barcode.ID, Datalist = new List<List<string>> { new List<string> { "PAGE-1", "PAGE-2" } } }
            };
            Dictionary<int, Dictionary<string, object>> dicprt = new Dictionary<int, Dictionary<string, object>>
            {
                { 1, new Dictionary<string, object>
                    {
                        { "ObjectType", "barcode" }, { "ID", barcode.ID.ToString() }, { "Type", "CODE128" }, { "Zoom", "6" },
                        { "StartX", "20" }, { "StartY", "150" }, { "Width", "300" }, { "Height", "70" }, { "HasLabel", "False" }
                    }
                }
            };

            Bitmap fromRecord = Page();
            using (Graphics g = Graphics.FromImage(fromRecord))
                list.Draw1(g, 1, dicprt, 2, pages, new Point(0, 0));
            Bitmap itself = Page();
            using (Graphics g = Graphics.FromImage(itself))
                list.Draw1(g, 1, new Dictionary<int, Dictionary<string, object>>(), 2, pages, new Point(0, 0));

            Assert.Equal("PAGE-2", Decode(fromRecord).Text);
            Assert.Equal(0, DarkPixels(fromRecord, new Rectangle(0, 0, 700, 145)));
            Assert.Equal("OWN-1", Decode(itself).Text);
        }

        // Barcode dialog: a serial data source set there is written with the keys every reader uses
        [Fact]
        public void DialogWritesSerialDataSourceAndBarcodeSettings()
        {
            DrawLibrary barcode = NewBarcode(TYPE.CODE128, "OWN-1", false);
            using (LibraryDialog dlg = new LibraryDialog(new GraphicsList(), barcode))
            {
                Control<System.Windows.Forms.RadioButton>(dlg, "rdoSerial").Checked = true;
                Control<System.Windows.Forms.TextBox>(dlg, "txtStart").Text = "0007";
                Control<System.Windows.Forms.NumericUpDown>(dlg, "numStep").Value = 5;
                Control<System.Windows.Forms.NumericUpDown>(dlg, "numCount").Value = 3;
                Control<System.Windows.Forms.ComboBox>(dlg, "cmbType").SelectedItem = TYPE.CODE39;
                Control<System.Windows.Forms.ComboBox>(dlg, "cmbRotation").SelectedItem = "90";
                typeof(LibraryDialog).GetMethod("btnOK_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(dlg, new object[] { null, System.EventArgs.Empty });

                Assert.Equal(System.Windows.Forms.DialogResult.OK, dlg.DialogResult);
                Assert.Equal(TYPE.CODE39, dlg.DrawLibrary.Type);
                Assert.Equal(90, dlg.DrawLibrary.AngleRound);
                Dictionary<string, string> source = Assert.Single(dlg.DrawLibrary.DataSourceList);
                Assert.Equal("2", source["Type"]);
                Assert.Equal("0007", source["FirstValue"]);
                Assert.Equal("5", source["AddedValue"]);
                Assert.Equal("3", source["Quantity"]);
                Assert.Equal("3", source["0"]);
                Assert.Equal("0007", UtilsHelper.GetFirstValue(dlg.DrawLibrary.DataSourceList));
            }
        }

        // ZPL export of a barcode element: origin, module width from the zoom, Code 128 field and data
        [Fact]
        public void BarcodeTranslatesToZpl()
        {
            DrawLibrary barcode = NewBarcode(TYPE.CODE128, "OWN-1", false);

            string zpl = barcode.Translate2ZPL(203);

            Assert.StartsWith("^FO40,40^BY2^BCN,", zpl);
            Assert.EndsWith("^FDOWN-1^FS", zpl);
        }

        private static T Control<T>(LibraryDialog dlg, string name)
        {
            return (T)typeof(LibraryDialog).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dlg);
        }
    }
}
