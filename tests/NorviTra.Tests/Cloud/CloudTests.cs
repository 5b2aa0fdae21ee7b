using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using PublicTool.Forms;
using Tools;
using Xunit;

namespace NorviTra.Tests.Cloud
{
    [Collection("Cloud")]
    public class CloudTests
    {
        private const string Label = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Label><Page Width=\"400\" /></Label>";
        private readonly CloudServerFixture cloud;

        public CloudTests(CloudServerFixture cloud)
        {
            this.cloud = cloud;
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        private static void Open(Form form)
        {
            form.Show();
            Application.DoEvents();
        }

        private static string[] Names(ListBox list)
        {
            return list.Items.Cast<object>().Select(i => list.GetItemText(i)).ToArray();
        }

        private string TempFile(string name, string text)
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string file = Path.Combine(dir, name);
            File.WriteAllText(file, text);
            return file;
        }

        // L3: the code's own upload (token request, then the Qiniu form upload) stores the file under its key.
        [Fact]
        public void UploadData_StoresFileAndReturnsKeyAndHash()
        {
            string file = TempFile("prices.csv", "name,price\nA,1\n");
            UploadToQiniuCloud.QiniuResult result = UploadToQiniuCloud.UploadData("prices.csv", file, true, "u1", "print");

            Assert.NotNull(result);
            Assert.Equal("hm/u1/print/" + DateTime.Now.ToString("yyyy-MM-dd") + "/prices.csv", result.key);
            Assert.False(string.IsNullOrEmpty(result.hash));
            string stored = Path.Combine(cloud.DataDir, "files", result.key.Replace('/', Path.DirectorySeparatorChar));
            Assert.Equal(File.ReadAllText(file), File.ReadAllText(stored));
        }

        // A refused token request (wrong signature) and an unreachable service both take the null path.
        [Fact]
        public void UploadData_TokenRefusedOrServerDown_ReturnsNull()
        {
            string file = TempFile("a.txt", "a");
            string apps = Path.Combine(cloud.DataDir, "apps.json");
            string saved = File.ReadAllText(apps);
            File.WriteAllText(apps, "{\"" + CloudServerFixture.AppId + "\": \"another key\"}");
            try
            {
                Assert.Null(UploadToQiniuCloud.UploadData("a.txt", file, true, "u2", "print"));
            }
            finally
            {
                File.WriteAllText(apps, saved);
            }
            Assert.False(Directory.Exists(Path.Combine(cloud.DataDir, "files", "hm", "u2")));

            cloud.Stop();
            try
            {
                Assert.Null(UploadToQiniuCloud.UploadData("a.txt", file, true, "u2", "print"));
            }
            finally
            {
                cloud.Start();
            }
        }

        // Cloud templates: the user's uploaded template is listed, Open downloads it and returns a path that loads as XML.
        [Fact]
        public void CloudShareTemplates_ListsUserTemplatesAndDownloadsChosen()
        {
            cloud.Put("files/hm/u3/template/2024-01-01/other.nvt", Label);
            cloud.Put("files/hm/u3/template/2024-01-02/shop.nvt", Label);
            cloud.Put("files/hm/u4/template/2024-01-02/foreign.nvt", Label);
            using (CloudShareTemplates form = new CloudShareTemplates("u3") { Currentlang = "en" })
            {
                Open(form);
                ListBox list = Find<ListBox>(form, "lstTemplates");
                Assert.Equal(new[] { "other.nvt", "shop.nvt" }, Names(list).OrderBy(n => n).ToArray());

                list.SelectedIndex = Array.IndexOf(Names(list), "shop.nvt");
                Find<Button>(form, "btnOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("shop.nvt", Path.GetFileName(form.Path));
                XmlDocument doc = new XmlDocument();
                doc.Load(form.Path);
                Assert.Equal("Label", doc.DocumentElement.Name);
            }
        }

        [Fact]
        public void SharedTemplates_ListsSharedTemplatesAndDownloadsChosen()
        {
            cloud.Put("shared/shipping.nvt", Label);
            using (SharedTemplates form = new SharedTemplates { Currentlang = "zh" })
            {
                Open(form);
                ListBox list = Find<ListBox>(form, "lstTemplates");
                Assert.Contains("shipping.nvt", Names(list));

                list.SelectedIndex = Array.IndexOf(Names(list), "shipping.nvt");
                Find<Button>(form, "btnOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal(Label, File.ReadAllText(form.Path));
            }
        }

        // Cloud data: every control shows; an upload through the dialog appears in its list, and the listed file downloads.
        [Fact]
        public void CloudData_UploadAppearsInListAndDownloads()
        {
            string file = TempFile("stock.csv", "sku,qty\n1,5\n");
            string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            using (CloudData form = new CloudData("u5") { Currentlang = "en", FileType = 0 })
            {
                Open(form);
                foreach (string name in new[] { "lstFiles", "txtFile", "btnBrowse", "btnUpload", "txtFolder", "btnDownload", "btnClose", "lblStatus" })
                    Assert.True(NorviTra.Tests.Designer.DesignerHost.Shown(Find<Control>(form, name)), name);
                ListBox list = Find<ListBox>(form, "lstFiles");
                Assert.Empty(Names(list));
                Assert.Equal("No data files", Find<Label>(form, "lblStatus").Text);

                Find<TextBox>(form, "txtFile").Text = file;
                Find<Button>(form, "btnUpload").PerformClick();
                Assert.Equal(new[] { "stock.csv" }, Names(list));

                Find<TextBox>(form, "txtFolder").Text = folder;
                list.SelectedIndex = 0;
                Find<Button>(form, "btnDownload").PerformClick();
                Assert.Equal(File.ReadAllText(file), File.ReadAllText(Path.Combine(folder, "stock.csv")));
            }
        }

        // With the service down the list stays empty, the dialog says so and Open does not close it.
        [Fact]
        public void CloudShareTemplates_ServerNotRunning_ShowsErrorAndStaysOpen()
        {
            cloud.Stop();
            try
            {
                using (CloudShareTemplates form = new CloudShareTemplates("u3") { Currentlang = "en" })
                {
                    Open(form);
                    Assert.Empty(Names(Find<ListBox>(form, "lstTemplates")));
                    Assert.StartsWith("Cannot reach the cloud", Find<Label>(form, "lblStatus").Text);
                    Find<Button>(form, "btnOK").PerformClick();
                    Assert.Equal(DialogResult.None, form.DialogResult);
                    Assert.Equal(string.Empty, form.Path);
                }
            }
            finally
            {
                cloud.Start();
            }
        }

        // The update check offers a download only for a newer version; the automatic check closes itself when up to date.
        [Theory]
        [InlineData("9.9.9", true, true)]
        [InlineData("CURRENT", true, false)]
        [InlineData("CURRENT", false, false)]
        public void UpdateDialog_TellsNewerFromSameVersion(string latest, bool manual, bool offered)
        {
            if (latest == "CURRENT")
            {
                latest = MultiLingual.Default.VersionNumber;
            }
            cloud.Put("latest_version.json", "{\"version\": \"" + latest + "\", \"url\": \"" + cloud.BaseUrl + "/files/setup.exe\", \"content\": \"\"}");
            using (UpdateDialog form = new UpdateDialog("en", manual))
            {
                Open(form);
                string message = Find<Label>(form, "lblMessage").Text;
                Assert.Equal(offered, Find<Button>(form, "btnDownload").Visible);
                Assert.Contains(offered ? "9.9.9" : "latest version", message);
                Assert.Equal(manual || offered ? DialogResult.None : DialogResult.Cancel, form.DialogResult);
            }
        }

        [Fact]
        public void LanguageDialog_ReturnsChosenLanguage()
        {
            using (PublicTool.LanguageDialog form = new PublicTool.LanguageDialog { currentlang = "EN" })
            {
                Open(form);
                ComboBox combo = Find<ComboBox>(form, "cmbLanguage");
                Assert.Equal("EN", combo.SelectedItem);
                combo.SelectedIndex = combo.Items.IndexOf("ZH-CN");
                Find<Button>(form, "btnOK").PerformClick();

                Assert.Equal(DialogResult.OK, form.DialogResult);
                Assert.Equal("ZH-CN", form.currentlang);
            }
        }
    }
}
