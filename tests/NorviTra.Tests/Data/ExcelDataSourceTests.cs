using System;
using System.Data;
using System.IO;
using System.Linq;
using DataSourceManager.Models;
using DataSourceManager.XML;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using Xunit;

namespace NorviTra.Tests.Data
{
    // One class for the Excel data source and its connection history.
    public class ExcelDataSourceTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "nvt_excel_" + Guid.NewGuid().ToString("N"));

        public ExcelDataSourceTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        // Sheet "Goods": Name, Price, Made (a date cell); sheet "Other": Code.
        private string MakeWorkbook(string ext)
        {
            IWorkbook wb = ext == ".xls" ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet goods = wb.CreateSheet("Goods");
            ICellStyle dateStyle = wb.CreateCellStyle();
            dateStyle.DataFormat = wb.CreateDataFormat().GetFormat("yyyy-mm-dd");
            string[] head = { "Name", "Price", "Made" };
            IRow r0 = goods.CreateRow(0);
            for (int i = 0; i < head.Length; i++)
            {
                r0.CreateCell(i).SetCellValue(head[i]);
            }
            object[,] rows = { { "Apple", 1.5 }, { "Pear", 2.0 } };
            for (int r = 0; r < 2; r++)
            {
                IRow row = goods.CreateRow(r + 1);
                row.CreateCell(0).SetCellValue((string)rows[r, 0]);
                row.CreateCell(1).SetCellValue((double)rows[r, 1]);
                ICell made = row.CreateCell(2);
                made.SetCellValue(new DateTime(2024, 3, r + 1));
                made.CellStyle = dateStyle;
            }
            wb.CreateSheet("Other").CreateRow(0).CreateCell(0).SetCellValue("Code");
            string path = Path.Combine(dir, "data" + ext);
            using (FileStream fs = File.Create(path))
            {
                wb.Write(fs);
            }
            return path;
        }

        [Theory]
        [InlineData(".xlsx")]
        [InlineData(".xls")]
        public void ExcelSourceGivesSheetsColumnsRowsAndNamedColumn(string ext)
        {
            string file = MakeWorkbook(ext);
            NPoiExcelDataConnection conn = new NPoiExcelDataConnection();
            Assert.True(conn.Connection(new DataSourceConnItem { Excel = file, TableName = "Goods" }));

            DataTable tables = conn.GetTables();
            Assert.Equal(new[] { "Goods", "Other" }, tables.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray());
            Assert.Equal(new[] { "Name", "Price", "Made" }, conn.GetColumns("Goods").Select(c => c.Name).ToArray());

            DataTable sheet = conn.GetDat("Goods");
            Assert.Equal(2, sheet.Rows.Count);
            Assert.Equal("Pear", sheet.Rows[1]["Name"].ToString());
            Assert.Equal("1.5", sheet.Rows[0]["Price"].ToString());

            DataTable names = conn.GetData("Name");
            Assert.Equal(new[] { "Apple", "Pear" }, names.Rows.Cast<DataRow>().Select(r => r[0].ToString()).ToArray());
        }

        [Fact]
        public void EachConnectionReadsItsOwnWorkbookWhole()
        {
            // Sheet "Long" leaves column A empty: Name, C2..C25 from B on, 3000 names below Name.
            IWorkbook wb = new XSSFWorkbook();
            ISheet sheet = wb.CreateSheet("Long");
            for (int r = 0; r <= 3000; r++)
            {
                sheet.CreateRow(r).CreateCell(1).SetCellValue(r == 0 ? "Name" : "n" + r);
            }
            for (int c = 2; c <= 25; c++)
            {
                sheet.GetRow(0).CreateCell(c).SetCellValue("C" + c);
            }
            string file = Path.Combine(dir, "long.xlsx");
            using (FileStream fs = File.Create(file))
            {
                wb.Write(fs);
            }
            NPoiExcelDataConnection goods = new NPoiExcelDataConnection();
            Assert.True(goods.Connection(new DataSourceConnItem { Excel = MakeWorkbook(".xlsx"), TableName = "Goods" }));
            NPoiExcelDataConnection longer = new NPoiExcelDataConnection();
            Assert.True(longer.Connection(new DataSourceConnItem { Excel = file, TableName = "Long" }));

            Assert.Equal(new[] { "Name", "Price", "Made" }, goods.GetColumns("Goods").Select(c => c.Name).ToArray());
            Assert.Equal("C25", longer.GetColumns("Long").Last().Name);
            // One column is read whole, though the sheet is wide.
            Assert.Equal(3000, longer.GetData("Name").Rows.Count);
        }

        [Fact]
        public void XlsDateCellsReadAsDays()
        {
            // EPPlus cannot open .xls, so these go through the NPOI readers and their date branch.
            string file = MakeWorkbook(".xls");
            NPoiExcelDataConnection conn = new NPoiExcelDataConnection();
            conn.Connection(new DataSourceConnItem { Excel = file, TableName = "Goods" });
            Assert.Equal("2024-03-02", conn.GetSheetDataFrom1(file, "Goods").Rows[1]["Made"].ToString());
            Assert.Equal("2024-03-01", conn.GetData("Made").Rows[0][0].ToString());
        }

        [Fact]
        public void MissingFileFailsToConnect()
        {
            NPoiExcelDataConnection conn = new NPoiExcelDataConnection();
            DataSourceConnItem item = new DataSourceConnItem { Excel = Path.Combine(dir, "none.xlsx") };
            Assert.False(conn.Connection(item));
            Assert.False(conn.IsConnected());
            Assert.Throws<FileNotFoundException>(() => conn.GetDataTablesFromNew(item.Excel, "Name"));
        }

        [Fact]
        public void HistoryGivesBackLastConnectionAndItsConnection()
        {
            ConnectionHistory history = ConnectionHistory.GetInstance();
            File.Delete(history.FilePath);
            Assert.Null(history.GetLastConn());

            string file = MakeWorkbook(".xlsx");
            history.AddConn(new DataSourceConnItem { Excel = file, TableName = "Goods" });
            try
            {
                // As the record picker does: last connection, its connection object, its columns.
                DataSourceConnItem last = ConnectionHistory.GetInstance().GetLastConn();
                Assert.Equal(file, last.Excel);
                Assert.Equal("Goods", last.TableName);
                BaseDataConnection conn = history.GetConnection(last);
                Assert.IsType<NPoiExcelDataConnection>(conn);
                Assert.True(conn.Connection(last));
                Assert.Equal(new[] { "Name", "Price", "Made" }, conn.GetColumns(last.TableName).Select(c => c.Name).ToArray());
                Assert.Equal(file + ",Price", conn.GetQuerySql("Price"));
            }
            finally
            {
                File.Delete(history.FilePath);
            }
        }
    }
}
