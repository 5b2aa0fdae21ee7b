using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using DrawToolLib;
using DrawToolLib.Hepler;
using Xunit;

namespace NorviTra.Tests.Draw
{
    public class TableAndUtilsTests
    {
        [Fact]
        public void TableInfoSavesAndLoadsEveryField()
        {
            TableInfo info = new TableInfo();
            info.Rec = new RectangleF(1.5f, 2, 30.25f, 12);
            info.Font = new Font("Arial", 9.5f, FontStyle.Italic);
            info.TxtColor = Color.FromArgb(255, 10, 20, 30);
            info.Text = "Qty";
            info.TxtLocStyle = enumTableTxtLocation.RightMiddle;
            info.DataSourceList.Add(DataSourceDictionary.Serial("7", 1, 3));
            info.RowSpacing = 2;
            info.WordSpacing = 3;
            info.MirrorImage = true;
            info.AntiBlack = true;
            info.DataType = "Number";
            info.DataFormat = "yyyy-MM-dd";
            info.NumberFormat = "0.00";

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("Cell");
            doc.AppendChild(node);
            info.SaveToXML(node);
            TableInfo loaded = new TableInfo();
            loaded.LoadFromXML(node);

            Assert.Equal(info.Rec, loaded.Rec);
            Assert.Equal(info.Font, loaded.Font);
            Assert.Equal(info.TxtColor.ToArgb(), loaded.TxtColor.ToArgb());
            Assert.Equal("Qty", loaded.Text);
            Assert.Equal(enumTableTxtLocation.RightMiddle, loaded.TxtLocStyle);
            Assert.Equal(info.DataSourceList, loaded.DataSourceList);
            Assert.Equal(2, loaded.RowSpacing);
            Assert.Equal(3, loaded.WordSpacing);
            Assert.True(loaded.MirrorImage && loaded.AntiBlack);
            Assert.Equal("Number", loaded.DataType);
            TableInfo copy = info.Clone();
            Assert.Equal(new[] { "Number", "yyyy-MM-dd", "0.00" }, new[] { copy.DataType, copy.DataFormat, copy.NumberFormat });
        }

        [Fact]
        public void TableTextIsPlacedLeftCentredOrRight()
        {
            TableInfo info = new TableInfo { Text = "ab", Font = new Font("Arial", 10) };
            RectangleF cell = new RectangleF(100, 50, 200, 40);
            using (Bitmap bitmap = new Bitmap(1, 1))
            using (Graphics g = Graphics.FromImage(bitmap))
            {
                Size text = g.MeasureString("ab", info.Font).ToSize();
                int y = 50 + (40 - text.Height) / 2;
                info.TxtLocStyle = enumTableTxtLocation.LeftMiddle;
                Assert.Equal(new Point(101, y), info.GetTxtLocation(g, cell));
                info.TxtLocStyle = enumTableTxtLocation.Middle;
                Assert.Equal(new Point(100 + (200 - text.Width) / 2, y), info.GetTxtLocation(g, cell));
                info.TxtLocStyle = enumTableTxtLocation.RightMiddle;
                Assert.Equal(new Point(300 - text.Width - 1, y), info.GetTxtLocation(g, cell));
                Assert.Equal(new RectangleF(300 - text.Width - 1, y, 200, 40), info.GetTxtRectangleF(g, cell));
            }
        }

        [Fact]
        public void TableCellsScaleWithTheTableAndReadBackFromXml()
        {
            DrawTable table = new DrawTable(0, 0, 90, 30);
            Assert.Equal(new RectangleF(30, 10, 30, 10), table.GetCell(1, 1).Rec);
            table.SetSelected(true);
            table.MoveHandleTo(new Point(180, 60), 5);
            Assert.Equal(new RectangleF(60, 20, 60, 20), table.GetCell(1, 1).Rec);

            XmlDocument doc = new XmlDocument();
            XmlElement node = doc.CreateElement("PrintLabel");
            doc.AppendChild(node);
            table.WriteDictionaryXml(node, "TableValue", table.dicTabInfo);
            Dictionary<List<Point>, TableInfo> cells = (Dictionary<List<Point>, TableInfo>)new DrawTable().ReadDictionaryXml(node, "TableValue");
            Assert.Equal(9, cells.Count);
            Assert.Contains(cells, c => c.Key.Contains(new Point(2, 2)) && c.Value.Rec == new RectangleF(120, 40, 60, 20));
        }

        [Fact]
        public void IsNumberChecksPrecisionAndScale()
        {
            Assert.True(UtilsHelper.IsNumber("123.45", 5, 2));
            Assert.True(UtilsHelper.IsNumber("12345", 5, 2));
            Assert.False(UtilsHelper.IsNumber("123.456", 5, 2));
            Assert.False(UtilsHelper.IsNumber("123456", 5, 2));
            Assert.False(UtilsHelper.IsNumber("1.5", 3, 0));
            Assert.False(UtilsHelper.IsNumber("1", 0, 0));
        }

        [Fact]
        public void IsNumber1AcceptsGroupedDecimalsOnly()
        {
            Assert.True(UtilsHelper.IsNumber1("1,234.50"));
            Assert.True(UtilsHelper.IsNumber1("42"));
            Assert.False(UtilsHelper.IsNumber1("12a"));
            Assert.False(UtilsHelper.IsNumber1("-5"));
            Assert.False(UtilsHelper.IsNumber1(""));
            Assert.False(UtilsHelper.IsNumber1(".5"));
            Assert.True(UtilsHelper.BolNum("0123"));
            Assert.False(UtilsHelper.BolNum("12\uFF13"));   // full-width digit
        }

        [Fact]
        public void IsDataAcceptsDatesAndEightDigitDates()
        {
            Assert.True(UtilsHelper.IsData("2024-02-29"));
            Assert.True(UtilsHelper.IsData("20240131"));
            Assert.False(UtilsHelper.IsData("20241340"));
            Assert.False(UtilsHelper.IsData("label"));
        }

        [Fact]
        public void GetTextNamesEachDataKind()
        {
            List<Dictionary<string, string>> list = new List<Dictionary<string, string>>
            {
                DataSourceDictionary.Fixed("x"),
                DataSourceDictionary.DataBase("db", "T", "Price", "select 1", "3"),
                DataSourceDictionary.Serial("1", 1, 5),
                new Dictionary<string, string> { { "Type", "3" } }
            };
            Assert.Equal("@[value]@[Price]@[Time]@[Text]", UtilsHelper.GetText(list));
            Assert.Equal("x31", UtilsHelper.GetFirstValue(list.GetRange(0, 3)));
        }

        [Fact]
        public void AssociationsExpandAndRefreshFromTheLinkedElement()
        {
            DrawWinText source = new DrawWinText(0, 0);
            source.DataSourceList.Add(DataSourceDictionary.Fixed("A-"));
            source.DataSourceList.Add(DataSourceDictionary.Serial("001", 1, 3));
            DrawWinText linked = new DrawWinText(0, 40);
            linked.DataSourceList.Add(DataSourceDictionary.Fixed("Lot "));
            linked.DataSourceList.Add(DataSourceDictionary.Associate(source.ID, "A-001"));
            linked.GenerateImage();
            GraphicsList list = Elements.ListOf(new DrawObject[] { source, linked });

            Assert.True(UtilsHelper.ISRelation(list, source.ID));
            Assert.False(UtilsHelper.ISRelation(list, linked.ID));
            UtilsHelper.GenerateDataSourceList1(list);
            Assert.Equal(3, linked.DataSourceList1.Count);
            Assert.Equal("001", linked.DataSourceList1[2]["FirstValue"]);
            Assert.Equal(source.DataSourceList, source.DataSourceList1);

            source.DataSourceList[1]["FirstValue"] = "007";
            UtilsHelper.RefreshAssociates(list, source.ID, source.DataSourceList);
            Assert.Equal("Lot A-007", linked.Data);
        }
    }
}
