using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using DrawToolLib;
using DrawToolLib.CustomWindow;
using DrawToolLib.Hepler;
using MySql.Data.MySqlClient;
using NorviTra.AidForm;
using NorviTra.Hepler;
using NorviTra.Tests.Designer;
using NPOI.XSSF.UserModel;
using Xunit;

namespace NorviTra.Tests.PreviewJobs
{
    [Collection("Designer")]
    public class PreviewTests
    {
        private static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static void Invoke(object owner, string method)
        {
            owner.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(owner, new object[] { owner, EventArgs.Empty });
        }

        /// <summary>An .xlsx with a sheet "Goods": Name A/B/C and Copies 1/2/1 (text cells).</summary>
        private static string Workbook()
        {
            XSSFWorkbook wb = new XSSFWorkbook();
            NPOI.SS.UserModel.ISheet sheet = wb.CreateSheet("Goods");
            string[][] rows = { new[] { "Name", "Copies" }, new[] { "Apple", "1" }, new[] { "Bread", "2" }, new[] { "Cheese", "1" } };
            for (int i = 0; i < rows.Length; i++)
            {
                sheet.CreateRow(i).CreateCell(0).SetCellValue(rows[i][0]);
                sheet.GetRow(i).CreateCell(1).SetCellValue(rows[i][1]);
            }
            string path = Path.Combine(Path.GetTempPath(), "goods_" + Guid.NewGuid().ToString("N") + ".xlsx");
            using (FileStream fs = File.Create(path))
            {
                wb.Write(fs);
            }
            return path;
        }

        /// <summary>Places an element with its button and sets its data source in the double-click dialog.</summary>
        private static DrawObject Place(DesignerHost host, string button, Point at, Action<LibraryDialog> fill)
        {
            if (button == "WinText")
            {
                DesignerHost.MouseDown(host.Get<Button>(button));
                host.Get<ToolStripMenuItem>("TSMText").PerformClick();
            }
            else
                host.Press(button);
            host.ClickCanvas(at);
            DrawObject obj = host.Area.GraphicsList[0];
            DesignerHost.WhenDialog<LibraryDialog>(d =>
            {
                fill(d);
                Field<Button>(d, "btnOK").PerformClick();
            });
            MethodInfo dbl = typeof(Control).GetMethod("OnMouseDoubleClick", BindingFlags.NonPublic | BindingFlags.Instance);
            Point client = DesignerHost.ClientPoint(host.Area, new Point(obj.GetBoundingBox().X + 2, obj.GetBoundingBox().Y + 2));
            dbl.Invoke(host.Area, new object[] { new MouseEventArgs(MouseButtons.Left, 2, client.X, client.Y, 0) });
            DesignerHost.Pump(50);
            return obj;
        }

        private static string[] Pdfs()
        {
            string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "PDF");
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*.pdf") : new string[0];
        }

        private static string Decode(Bitmap page)
        {
            ZXing.Result result = new ZXing.BarcodeReader { Options = { TryHarder = true } }.Decode(page);
            return result == null ? null : result.Text;
        }

        // J13: fixed text, barcode on free data 0001/1/3 and a text on an Excel column, set in their dialogs, previewed with
        // Ctrl+P from the started program: three pages; the picker leaves two records, one with 2 copies; print gives 3 pages.
        [Fact]
        public void PreviewPicksRecordsAndPrintsTheirCopies()
        {
            string xlsx = Workbook();
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40);
                DrawObject fixedText = Place(host, "WinText", new Point(10, 10), d =>
                {
                    Field<TextBox>(d, "txtFixed").Text = "FIXED";
                    Invoke(d, "Data_Changed");
                });
                Place(host, "GeneralBarcode", new Point(10, 60), d =>
                {
                    Field<RadioButton>(d, "rdoSerial").Checked = true;
                    Field<TextBox>(d, "txtStart").Text = "0001";
                    Field<NumericUpDown>(d, "numStep").Value = 1;
                    Field<NumericUpDown>(d, "numCount").Value = 3;
                });
                DrawObject excelText = Place(host, "WinText", new Point(250, 10), d =>
                {
                    Field<RadioButton>(d, "rdoExcel").Checked = true;
                    Field<TextBox>(d, "txtExcelFile").Text = xlsx;
                    Invoke(d, "txtExcelFile_Leave");
                    Field<ComboBox>(d, "cmbExcelColumn").SelectedItem = "Name";
                });
                Assert.Equal("FIXED", fixedText.GetData());
                Assert.Equal("Apple", excelText.GetData());

                int before = Pdfs().Length;
                List<string> codes = new List<string>();
                string pages = null, afterPick = null;
                List<string> cells = null;
                DesignerHost.WhenDialog<PrintPreview>(p =>
                {
                    PictureBox picture = Field<PictureBox>(p, "picPage");
                    ToolStripItem next = Field<ToolStripItem>(p, "tsbNext");
                    pages = Field<ToolStripItem>(p, "tslPage").Text;
                    cells = p.tmpallDatas.Single(a => a.Id == excelText.ID).Datalist[0];
                    for (int i = 0; i < 3; i++)
                    {
                        codes.Add(Decode((Bitmap)picture.Image));
                        if (i == 0)
                            picture.Image.Save(Path.Combine(Path.GetTempPath(), "preview_page1.png"));
                        next.PerformClick();
                    }
                    DesignerHost.WhenDialog<SelectData>(s =>
                    {
                        ComboBox copies = Field<ComboBox>(s, "CboColName");
                        copies.SelectedItem = "Copies";
                        DataGridView grid = Field<DataGridView>(s, "DgvTableContain");
                        grid.Rows[2].Cells["CheckBox"].Value = false;
                        Field<Button>(s, "BtnConfirm").PerformClick();
                    });
                    Field<ToolStripItem>(p, "tsbSelectData").PerformClick();
                    afterPick = Field<ToolStripItem>(p, "tslPage").Text;
                    Field<ToolStripItem>(p, "tsbPrint").PerformClick();
                    p.Close();
                });
                host.Form.GetType().GetMethod("FileMenuItem_PrintView_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(host.Form, new object[] { host.Form, EventArgs.Empty });

                Assert.Equal("1/3", pages);
                Assert.Equal(new[] { "0001", "0002", "0003" }, codes);
                Assert.Equal(new[] { "Apple", "Bread", "Cheese" }, cells);
                Assert.Equal("1/3", afterPick);

                Stopwatch watch = Stopwatch.StartNew();
                while (Pdfs().Length == before && watch.ElapsedMilliseconds < 30000)
                    DesignerHost.Pump(200);
                string pdf = Pdfs().OrderBy(File.GetLastWriteTime).Last();
                DesignerHost.Pump(1000);
                Process info = Process.Start(new ProcessStartInfo("pdfinfo", "\"" + pdf + "\"") { RedirectStandardOutput = true, UseShellExecute = false });
                string text = info.StandardOutput.ReadToEnd();
                info.WaitForExit();
                Assert.Contains(text.Split('\n'), l => l.StartsWith("Pages:") && l.Trim().EndsWith(" 3"));
            }
        }

        private static DrawArea Area(params DrawObject[] objects)
        {
            DrawArea area = new DrawArea();
            area.PictureArea.AreaSize = new Size(480, 320);
            foreach (DrawObject obj in objects)
                area.GraphicsList.Add(obj);
            UtilsHelper.GenerateDataSourceList1(area.GraphicsList);
            return area;
        }

        // The running copy: Save2XML's root is MaterialLabel with one PrintLabel record per text, time text, QR code, barcode
        // and table (none for a line); ReadPrt reads them back from the encrypted copy, tables with their cells.
        [Fact]
        public void RunningCopyHoldsTheRecordsReadPrtReads()
        {
            DrawWinText text = new DrawWinText(10, 20) { Data = "Hi" };
            text.DataSourceList.Add(DataSourceDictionary.Fixed("Hi"));
            DrawArea area = Area(text, new DrawTimeText(5, 5), new DrawQRCode(100, 10), new DrawLibrary(40, 80) { Data = "123" },
                new DrawTable(200, 100, 120, 60), new DrawLine(1, 2, 30, 0));
            string plain = Path.Combine(Path.GetTempPath(), "running_" + Guid.NewGuid().ToString("N") + ".nvt");
            using (FileStream fs = File.Create(plain))
                area.Save2XML(fs);
            string running = plain.Replace(".nvt", "_enc.nvt");
            Assert.True(EncryptionAssistant.GetEncryptFile(plain, running, false));

            DBdata.ReadPrt(running);

            Dictionary<string, object>[] records = DBdata.dicprt.Values.ToArray();
            Assert.Equal(new[] { "StaticText", "RuntimeText", "QRcode", "barcode", "Table" }.OrderBy(t => t),
                records.Select(r => (string)r["ObjectType"]).OrderBy(t => t));
            Dictionary<string, object> hi = records.Single(r => (string)r["ID"] == text.ID.ToString());
            Assert.Equal(new[] { "10", "20" }, new[] { hi["StartX"], hi["StartY"] });
            Assert.Equal("Hi", ((List<Dictionary<string, string>>)hi["DataSource"])[0]["2"]);
            Assert.IsType<Dictionary<List<Point>, TableInfo>>(records.Single(r => (string)r["ObjectType"] == "Table")["TableValue"]);
        }

        // MySQL data source (a connection string with Port=) against a MariaDB table made here: the configured column of
        // the configured table gives the print data, one page a row.
        [Fact]
        public void MySqlSourceRunsTheGivenSqlAgainstMariaDb()
        {
            const string server = "Server=127.0.0.1;Port=3306;Database=norvitra;Uid=norvitra;Pwd=norvitra;SslMode=None";
            using (MySqlConnection conn = new MySqlConnection(server))
            {
                conn.Open();
                new MySqlCommand("CREATE TABLE IF NOT EXISTS preview_goods (name VARCHAR(20)); DELETE FROM preview_goods; " +
                    "INSERT INTO preview_goods VALUES ('Apple'), ('Bread');", conn).ExecuteNonQuery();
            }
            DrawWinText text = new DrawWinText(10, 10);
            text.DataSourceList.Add(DataSourceDictionary.DataBase(server, "preview_goods", "name", "SELECT [name] FROM [preview_goods]", "Apple"));
            int volume = 0;

            Assert.Equal(new[] { "Apple", "Bread" }, NorviTra.Hepler.Preview.GetPrintData(Area(text).GraphicsList, ref volume)[0].Datalist[0]);
            Assert.Equal(2, volume);
        }

        // Database source (SQL Server, here the stand-in over MariaDB) set in the dialog: the canvas shows the first record,
        // Preview one page per row, and the record picker lists the table's columns and takes the copies from qty.
        [Fact]
        public void DatabaseSourcePreviewsRowsAndTakesCopiesFromAColumn()
        {
            using (MySqlConnection conn = new MySqlConnection("Server=127.0.0.1;Database=norvitra;Uid=norvitra;Pwd=norvitra;SslMode=None"))
            {
                conn.Open();
                new MySqlCommand("CREATE TABLE IF NOT EXISTS preview_db_goods (name VARCHAR(20), qty INT); DELETE FROM preview_db_goods; " +
                    "INSERT INTO preview_db_goods VALUES ('Apple', 1), ('Bread', 2), ('Cheese', 1);", conn).ExecuteNonQuery();
            }
            try
            {
                using (DesignerHost host = new DesignerHost())
                {
                    host.NewLabel(60, 40);
                    DrawObject text = Place(host, "WinText", new Point(10, 10), d =>
                    {
                        Field<RadioButton>(d, "rdoDataBase").Checked = true;
                        Field<TextBox>(d, "txtConnection").Text = "Server=127.0.0.1,14330;Database=norvitra;User Id=norvitra;Password=norvitra";
                        Field<TextBox>(d, "txtDbTable").Text = "preview_db_goods";
                        Field<TextBox>(d, "txtDbColumn").Text = "name";
                    });
                    Assert.Equal("Apple", text.GetData());

                    string pages = null;
                    List<string> cells = null;
                    object[] copies = null;
                    DesignerHost.WhenDialog<PrintPreview>(p =>
                    {
                        pages = Field<ToolStripItem>(p, "tslPage").Text;
                        cells = p.tmpallDatas.Single(a => a.Id == text.ID).Datalist[0];
                        DesignerHost.WhenDialog<SelectData>(s =>
                        {
                            Field<ComboBox>(s, "CboColName").SelectedItem = "qty";
                            copies = Field<DataGridView>(s, "DgvTableContain").Rows.Cast<DataGridViewRow>().Select(r => r.Cells["重复拷贝"].Value).ToArray();
                            s.Close();
                        });
                        Field<ToolStripItem>(p, "tsbSelectData").PerformClick();
                        p.Close();
                    });
                    host.Form.GetType().GetMethod("FileMenuItem_PrintView_Click", BindingFlags.NonPublic | BindingFlags.Instance)
                        .Invoke(host.Form, new object[] { host.Form, EventArgs.Empty });

                    Assert.Equal("1/3", pages);
                    Assert.Equal(new[] { "Apple", "Bread", "Cheese" }, cells);
                    Assert.Equal(new[] { "1", "2", "1" }, copies.Select(Convert.ToString));
                }
            }
            finally
            {
                File.Delete(DataSourceManager.XML.ConnectionHistory.GetInstance().FilePath);
            }
        }

        // A missing Excel file: the code's own message names the file and the element gets no data (one page).
        [Fact]
        public void MissingExcelFileIsReportedAndGivesNoData()
        {
            string missing = Path.Combine(Path.GetTempPath(), "missing_" + Guid.NewGuid().ToString("N") + ".xlsx");
            DrawWinText text = new DrawWinText(10, 10);
            text.DataSourceList.Add(DataSourceDictionary.DataBase(missing, "Goods", "Name", string.Empty, string.Empty));
            string message = null;
            DesignerHost.WhenDialog(f => f.GetType().Name == "MessageBoxForm", f =>
            {
                message = Field<string>(f, "msgbox_text");
                f.Close();
            });
            int volume = 0;

            List<AllData> datas = NorviTra.Hepler.Preview.GetPrintData(Area(text).GraphicsList, ref volume);

            Assert.EndsWith(missing, message);
            Assert.Empty(datas);
            Assert.Equal(1, volume);
        }
    }
}
