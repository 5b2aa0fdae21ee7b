using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using BarcodeLib;
using DrawToolLib;
using DrawToolLib.Hepler;
using NorviTra.AidForm;
using NorviTra.Hepler;
using Xunit;

namespace NorviTra.Tests.Features
{
    [Collection("Designer")]
    public class ExportAndPreviewTests
    {
        private static DrawArea NewArea()
        {
            DrawArea area = new DrawArea();
            area.PictureArea.AreaSize = new Size(480, 320);
            area.PictureArea.PageSetting.LabelWidth = 60;
            area.PictureArea.PageSetting.LabelHeight = 40;
            return area;
        }

        private static string SaveLabel(DrawArea area, string name)
        {
            string path = Path.Combine(Path.GetTempPath(), name + "_" + Guid.NewGuid().ToString("N") + ".nvt");
            using (FileStream stream = File.Create(path))
            {
                area.Save2XML(stream);
            }
            return path;
        }

        private static string[] Cpcl(string label)
        {
            ConvertTOCPCL.TOTxt(label);
            string txt = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "TXT", Path.GetFileNameWithoutExtension(label) + ".txt");
            return File.ReadAllLines(txt);
        }

        private static DrawArea CpclLabel()
        {
            DrawArea area = NewArea();
            DrawWinText text = new DrawWinText(16, 24) { Data = "Hello" };
            DrawLibrary barcode = new DrawLibrary(40, 80) { Type = TYPE.CODE128 };
            barcode.DataSourceList.Add(DataSourceDictionary.Serial("0001", 1, 3));
            barcode.Rectangle = new Rectangle(40, 80, 240, 96);
            area.GraphicsList.Add(text);
            area.GraphicsList.Add(barcode);
            area.GraphicsList.Add(new DrawLine(10, 200, 300, 0));
            area.GraphicsList.Add(new DrawRectangle(5, 6, 400, 250));
            return area;
        }

        // J12: Export CPCL from the export menu of the started program: the label is saved as DocManager does (SnapShot\<chosen
        // name> + Suffix); the chosen .bw file gets one CPCL command per element at its coordinates (dots), a barcode with the
        // value it draws (its data source's first value).
        [Fact]
        public void ExportCpclWritesCommandsAtElementCoordinates()
        {
            string chosen = Path.Combine(Path.GetTempPath(), "cpcl_" + Guid.NewGuid().ToString("N") + ".bw");
            using (NorviTra.Tests.Designer.DesignerHost host = new NorviTra.Tests.Designer.DesignerHost())
            {
                host.NewLabel(60, 40);
                foreach (DrawObject obj in CpclLabel().GraphicsList.ToList().AsEnumerable().Reverse().ToList())
                    host.Area.GraphicsList.Add(obj);
                NorviTra.Tests.Designer.FileDialogs.Choose(chosen);
                NorviTra.Tests.Designer.DesignerHost.Answer(DialogResult.OK);
                host.Get<ToolStripMenuItem>("ExportCPCL").PerformClick();
                NorviTra.Tests.Designer.DesignerHost.Pump(100);
            }
            string[] lines = File.ReadAllLines(chosen);

            Assert.Equal("! 0 200 200 320 1", lines[0]);
            Assert.Equal("PAGE-WIDTH 480", lines[1]);
            Assert.Contains("TEXT 7 0 16 24 Hello", lines);
            Assert.Contains(lines, l => l.StartsWith("BARCODE 128 ") && l.EndsWith(" 40 80 0001"));
            Assert.Contains("LINE 10 200 310 200 1", lines);
            Assert.Contains("BOX 5 6 405 256 1", lines);
            Assert.Equal(new[] { "FORM", "PRINT" }, lines.Skip(lines.Length - 2).ToArray());
        }

        // Without a SnapShot record the file itself is read; a saved (encrypted) template is decrypted first.
        [Fact]
        public void ExportCpclReadsEncryptedTemplate()
        {
            string plain = SaveLabel(CpclLabel(), "plain");
            string encrypted = Path.Combine(Path.GetTempPath(), "enc_" + Guid.NewGuid().ToString("N") + ".nvt");
            Assert.True(EncryptionAssistant.GetEncryptFile(plain, encrypted, false));

            string[] expected = Cpcl(plain);
            Assert.Equal(expected, Cpcl(encrypted));
        }

        private static PrintPreview ShowPreview(DrawArea area)
        {
            int volume = 0;
            List<AllData> datas = Preview.GetPrintData(area.GraphicsList, ref volume);
            PrintPreview preview = new PrintPreview(area, "label.nvt");
            preview.tmpallDatas = datas;
            preview.dataVolume = volume;
            preview.Show();
            Application.DoEvents();
            return preview;
        }

        private static ToolStripItem Item(Form form, string name)
        {
            ToolStrip strip = form.Controls.OfType<ToolStrip>().Single();
            return strip.Items[name];
        }

        // J13: free data 0001 step 1 count 3 on a barcode previews three pages; paging stops at the last one.
        [Fact]
        public void PreviewShowsOnePagePerRecord()
        {
            DrawArea area = NewArea();
            DrawLibrary barcode = new DrawLibrary(40, 40) { Data = "0001" };
            barcode.DataSourceList1.Add(DataSourceDictionary.Serial("0001", 1, 3));
            area.GraphicsList.Add(barcode);

            using (PrintPreview preview = ShowPreview(area))
            {
                Assert.Equal("1/3", Item(preview, "tslPreviewPage").Text);
                Assert.True(Item(preview, "tsbPreviewSelectData").Enabled);
                Item(preview, "tsbPreviewNext").PerformClick();
                Item(preview, "tsbPreviewNext").PerformClick();
                Assert.Equal("3/3", Item(preview, "tslPreviewPage").Text);
                Assert.False(Item(preview, "tsbPreviewNext").Enabled);
                preview.Close();
            }
        }

        // The record picker with one record (no copies column): Confirm takes it once.
        [Fact]
        public void RecordPickerConfirmsASingleRecord()
        {
            List<AllData> data = new List<AllData> { new AllData { Id = 1, ColumnNamelist = new List<string> { "Name" },
                Datalist = new List<List<string>> { new List<string> { "Apple" } } } };
            using (SelectData picker = new SelectData(data, 1, null, new List<int> { 1 }))
            {
                picker.Show();
                Application.DoEvents();
                typeof(SelectData).GetMethod("BtnConfirm_Click", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(picker, new object[] { null, EventArgs.Empty });
                Assert.Equal(DialogResult.OK, picker.DialogResult);
                Assert.Equal(new[] { "Apple" }, picker.tmpAllDatas[0].Datalist[0]);
                Assert.Equal(new[] { 1 }, picker.RepeatCopies);
            }
        }

        // The ZPL page command sets the print width it is given.
        [Fact]
        public void ZplPageCommandTakesThePrintWidth()
        {
            Type driver = typeof(DBdata).Assembly.GetType("NorviTra.Hepler.DriverOs");
            byte[] command = (byte[])driver.GetMethod("ZPLCommand2").Invoke(Activator.CreateInstance(driver), new object[] { 832 });
            Assert.StartsWith("^XA ^MMT ^PW832 ", System.Text.Encoding.ASCII.GetString(command));
        }

        // A label without data previews one page and offers no record picker.
        [Fact]
        public void PreviewWithoutDataShowsOnePage()
        {
            DrawArea area = NewArea();
            area.GraphicsList.Add(new DrawWinText(10, 10));

            using (PrintPreview preview = ShowPreview(area))
            {
                Assert.Equal("1/1", Item(preview, "tslPreviewPage").Text);
                Assert.False(Item(preview, "tsbPreviewSelectData").Enabled);
                preview.Close();
            }
        }
    }
}
