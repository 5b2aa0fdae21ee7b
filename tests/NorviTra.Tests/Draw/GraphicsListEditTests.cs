using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DrawToolLib;
using DrawToolLib.Hepler;
using OfficeOpenXml;
using Xunit;

namespace NorviTra.Tests.Draw
{
    public class GraphicsListEditTests
    {
        private static GraphicsList ThreeRectangles(out DrawObject a, out DrawObject b, out DrawObject c)
        {
            a = new DrawRectangle(0, 0, 20, 20);
            b = new DrawRectangle(100, 0, 20, 20);
            c = new DrawEllipse(200, 0, 20, 20);
            // Add inserts at the front: the list order is c, b, a
            return Elements.ListOf(new[] { a, b, c });
        }

        [Fact]
        public void SelectInRectangleSelectsTheTouchedObjectsAndOneFirst()
        {
            DrawObject a, b, c;
            GraphicsList list = ThreeRectangles(out a, out b, out c);
            list.SelectInRectangle(new Rectangle(90, -5, 200, 30));
            Assert.False(a.Selected);
            Assert.True(b.Selected && c.Selected);
            Assert.Same(c, list.GetFirstSelected());
            Assert.Equal(2, list.SelectionCount);

            list.SelectAll();
            Assert.Equal(3, list.SelectionCount);
            list.UnselectAll();
            Assert.Equal(0, list.SelectionCount);
            Assert.Null(list.GetFirstSelected());
        }

        [Fact]
        public void DeleteSelectionRemovesOnlySelected()
        {
            DrawObject a, b, c;
            GraphicsList list = ThreeRectangles(out a, out b, out c);
            Assert.False(list.DeleteSelection());
            b.SetSelected(true);
            Assert.True(list.DeleteSelection());
            Assert.Equal(new[] { c, a }, list.ToList());
            // undo puts a deleted object back, also at the end of the list
            list.Insert(2, b);
            Assert.Equal(new[] { c, a, b }, list.ToList());
        }

        [Fact]
        public void ZOrderMovesToFrontBackAndOneStep()
        {
            DrawObject a, b, c;
            GraphicsList list = ThreeRectangles(out a, out b, out c);
            a.SetSelected(true);
            list.MoveSelectionToFront();
            Assert.Equal(new[] { a, c, b }, list.ToList());
            list.MoveSelectionToBack();
            Assert.Equal(new[] { c, b, a }, list.ToList());
            list.MoveSelection(1);
            Assert.Equal(new[] { c, a, b }, list.ToList());
            list.MoveSelection(0);
            Assert.Equal(new[] { c, b, a }, list.ToList());
            list.MoveObject(0, 2);
            Assert.Equal(new[] { b, c, a }, list.ToList());
        }

        [Fact]
        public void LockedObjectsDoNotMove()
        {
            DrawObject a, b, c;
            GraphicsList list = ThreeRectangles(out a, out b, out c);
            c.SetSelected(true);
            list.Locking();
            Assert.True(c.Lock);
            Assert.True(list.LockState());
            a.SetSelected(true);
            list.Move(5, 7);
            Assert.Equal(new Point(5, 7), a.Rectangle.Location);
            Assert.Equal(new Point(200, 0), c.Rectangle.Location);
            Assert.Equal(new Point(100, 0), b.Rectangle.Location);
        }

        [Fact]
        public void ApplyPropertiesSetsSelectedObjectsAndGetPropertiesShowsCommonValues()
        {
            DrawObject a, b, c;
            GraphicsList list = ThreeRectangles(out a, out b, out c);
            a.SetSelected(true);
            b.SetSelected(true);
            Assert.True(list.ApplyProperties("PenWidth", 4));
            Assert.True(list.ApplyProperties("Color", Color.Red));
            Assert.Equal(4, a.PenWidth);
            Assert.Equal(1, c.PenWidth);
            GraphicsProperties props = list.GetProperties();
            Assert.Equal(4, props.PenWidth);
            Assert.Equal(Color.Red.ToArgb(), props.Color.ToArgb());
            c.SetSelected(true);
            Assert.Equal(1, list.GetProperties().PenWidth);
        }

        [Fact]
        public void HandlesResizeAndHitTest()
        {
            DrawRectangle r = new DrawRectangle(10, 10, 40, 20);
            Assert.Equal(-1, r.HitTest(new Point(100, 100)));
            Assert.Equal(0, r.HitTest(new Point(30, 20)));
            r.SetSelected(true);
            Assert.Equal(5, r.HitTest(new Point(50, 30)));
            r.MoveHandleTo(new Point(0, 0), 5);
            r.Normalize();
            Assert.Equal(new Rectangle(0, 0, 10, 10), r.Rectangle);

            DrawHorizontalLine line = new DrawHorizontalLine(0, 50, 100, 0);
            line.MoveHandleTo(new Point(150, 80), 2);
            Assert.Equal(new Rectangle(0, 50, 150, 0), line.Rectangle);
            Assert.True(line.PointInObject(new Point(75, 51)));
            Assert.False(line.PointInObject(new Point(75, 60)));
        }

        // GetPrintData: fixed value, an Excel column and a serial number, with an association expanded
        [Fact]
        public void GetPrintDataReadsFixedExcelAndSerialData()
        {
            string xlsx = Path.Combine(Path.GetTempPath(), "draw_print_" + Guid.NewGuid().ToString("N") + ".xlsx");
            using (ExcelPackage package = new ExcelPackage(new FileInfo(xlsx)))
            {
                ExcelWorksheet sheet = package.Workbook.Worksheets.Add("Goods");
                sheet.Cells[1, 1].Value = "Name";
                sheet.Cells[2, 1].Value = "apple";
                sheet.Cells[3, 1].Value = "pear";
                sheet.Cells[4, 1].Value = "plum";
                package.Save();
            }
            try
            {
                DrawWinText fixedText = new DrawWinText(0, 0);
                fixedText.DataSourceList.Add(DataSourceDictionary.Fixed("Price:"));
                DrawWinText excelText = new DrawWinText(0, 30);
                excelText.DataSourceList.Add(DataSourceDictionary.DataBase(xlsx, "Goods", "Name", "", "apple"));
                DrawWinText serialText = new DrawWinText(0, 60);
                serialText.DataSourceList.Add(DataSourceDictionary.Serial("0098", 2, 4));
                DrawQRCode linked = new DrawQRCode(100, 0, 50, 50);
                linked.DataSourceList.Add(DataSourceDictionary.Associate(serialText.ID, "0098"));
                GraphicsList list = Elements.ListOf(new DrawObject[] { fixedText, excelText, serialText, linked });
                UtilsHelper.GenerateDataSourceList1(list);

                List<AllData> data = null;
                int pages = 0;
                Dictionary<int, Dictionary<string, object>> dicprt = null;
                list.GetPrintData(ref data, ref pages, ref dicprt);

                Assert.Equal(new[] { "Price:" }, data.Single(d => d.Id == fixedText.ID).Datalist[0]);
                AllData excel = data.Single(d => d.Id == excelText.ID);
                Assert.Equal(new[] { "apple", "pear", "plum" }, excel.Datalist[0]);
                Assert.Equal("Name", excel.ColumnNamelist[0]);
                Assert.Equal(new[] { "0098", "0100", "0102", "0104" }, data.Single(d => d.Id == serialText.ID).Datalist[0]);
                Assert.Equal(new[] { "0098", "0100", "0102", "0104" }, data.Single(d => d.Id == linked.ID).Datalist[0]);
                // the page count is the shortest data set: 3 Excel rows against 4 serial numbers
                Assert.Equal(3, pages);
            }
            finally
            {
                File.Delete(xlsx);
            }
        }
    }
}
