using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using NorviTra.SignIn;
using NorviTra.Tests.Cloud;
using NorviTra.Tests.Designer;
using PublicTool.Forms;
using PublicTool.HeplerClass;
using Xunit;

namespace NorviTra.Tests.Account
{
    /// <summary>Account, cloud, update, link, language and start-up jobs through the designer's window against the cloud stand-in.</summary>
    [Collection("Cloud")]
    public class AccountJobsTests : IDisposable
    {
        private static readonly string Base = AppDomain.CurrentDomain.BaseDirectory;
        private readonly CloudServerFixture cloud;

        public AccountJobsTests(CloudServerFixture cloud)
        {
            this.cloud = cloud;
            Dispose();
        }

        public void Dispose()
        {
            Post.CloudUserid = string.Empty;
            SignInHelper.Public.userId = string.Empty;
            File.Delete(Base + "UserProfile.ini");
            File.Delete(Base + @"Config\Login.ini");
            MultiLingual.Default.WriteDefaultLanguage("EN");
            Version(MultiLingual.Default.VersionNumber);
        }

        private void Version(string version)
        {
            cloud.Put("latest_version.json", "{\"version\": \"" + version + "\", \"url\": \"" + cloud.BaseUrl + "/files/setup.exe\", \"content\": \"\"}");
        }

        private string Stored(string file)
        {
            string path = Path.Combine(cloud.DataDir, file);
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        private static void WaitFor(Func<bool> done)
        {
            for (int i = 0; i < 150 && !done(); i++)
                DesignerHost.Pump(100);
            Assert.True(done());
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        private static void Click(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }

        /// <summary>User button → member menu; returns the menu.</summary>
        private static frmMenbro Menu(DesignerHost host)
        {
            DesignerHost.MouseDown(host.Get<Button>("BtnUserSetting"));
            DesignerHost.Pump(50);
            return host.Get<frmMenbro>("frmMenbro");
        }

        private static void MenuClick(DesignerHost host, string entry)
        {
            Click(Find<Control>(Menu(host), entry));
            DesignerHost.Pump(50);
        }

        /// <summary>Answers the next sign-in dialog; a refused sign-in is cancelled and its message returned through the array.</summary>
        private static string[] AnswerSignIn(string account, string password, bool remember = false)
        {
            string[] message = { null };
            DesignerHost.WhenDialog<FormLogIn>(f =>
            {
                Find<TextBox>(f, "txtAccount").Text = account;
                Find<TextBox>(f, "txtPassword").Text = password;
                Find<CheckBox>(f, "chkRemember").Checked = remember;
                Find<Button>(f, "btnSignIn").PerformClick();
                if (f.DialogResult != DialogResult.OK)
                {
                    message[0] = Find<Label>(f, "lblMessage").Text;
                    Find<Button>(f, "btnCancel").PerformClick();
                }
            });
            return message;
        }

        private static void SignIn(DesignerHost host, bool remember = false)
        {
            AnswerSignIn("13800000000", "demo123", remember);
            MenuClick(host, "lblUserName");
            Assert.Equal("10001", Post.CloudUserid);
        }

        // J17: sign in from the member menu (avatar, "not a member" mark, permission notice); remembered → next start logs on by itself.
        [Fact]
        public void SignInFromMemberMenuThenAutomaticLogonOnNextStart()
        {
            cloud.Put("accounts.json", "[{\"userid\": \"10001\", \"phone\": \"13800000000\", \"email\": \"demo@example.com\", \"password\": \"demo123\", \"username\": \"demo\", \"nickname\": \"Demo\", \"head_pic\": \"/files/avatar.png\"}]");
            using (Bitmap avatar = new Bitmap(7, 5))
                avatar.Save(cloud.Put("files/avatar.png", ""));
            using (DesignerHost host = new DesignerHost())
            {
                SignIn(host, true);
                Assert.Equal(new Size(7, 5), host.Get<Button>("BtnUserSetting").BackgroundImage.Size);
                Assert.True(host.Get<Panel>("plMember").Visible);
                Assert.False(host.Get<bool>("isMember"));
                using (frmMenbro menu = Menu(host))
                {
                    Assert.Equal("Demo", Find<Control>(menu, "lblUserName").Text);
                    Assert.Equal("Not a member", Find<Label>(menu, "lblMember").Text);
                }
                WaitFor(() => Stored("requests.log").Contains("/design/design/singinpermission"));
            }

            Post.CloudUserid = string.Empty;
            using (DesignerHost host = new DesignerHost())
            {
                WaitFor(() => Post.CloudUserid == "10001");
                WaitFor(() => Stored("synced.json").Contains("10001"));
                Assert.Equal("Demo", host.Get<string>("userName"));
            }
        }

        // J17, J21: the member-menu pages are built from the settings' host and the sign-in; sign out clears the user.
        [Fact]
        public void MemberMenuPagesAndSignOut()
        {
            using (DesignerHost host = new DesignerHost())
            {
                SignIn(host);
                string web = "https://127.0.0.1:" + cloud.Port + "/";
                string query = "?cloud_token=" + SignInHelper.Public.token + "&user_id=10001&phone=&email=demo%40example.com&nickname=Demo";
                MenuClick(host, "btnRenew");
                Assert.Equal(web + "buy" + query, host.Get<string>("url"));
                MenuClick(host, "btnDataMaintenance");
                Assert.Equal(web + "design/design/profile" + query, host.Get<string>("url"));
                MenuClick(host, "btnFeedback");
                Assert.Equal(web + "design/design/feedback" + query, host.Get<string>("url"));
                MenuClick(host, "btnAbout");
                Assert.Equal(cloud.BaseUrl + "/login/about", host.Get<string>("url"));

                MenuClick(host, "btnSignOut");
                Assert.Equal(web + "../login/logout" + query, host.Get<string>("url"));
                Assert.Equal("", Post.CloudUserid);
                Assert.False(host.Get<Panel>("plMember").Visible);
            }
        }

        // J18: the open label uploads (file + preview) and is listed; a cloud template and a shared template open; cloud data lists.
        [Fact]
        public void UploadThenOpenFromCloudAndSharedLists()
        {
            cloud.Put("files/hm/10001/data/2024-01-01/stock.csv", "sku\n1\n");
            using (DesignerHost host = new DesignerHost())
            {
                SignIn(host);
                host.NewLabel(60, 40, "Shelf");
                DesignerHost.Answer(DialogResult.OK);
                host.Click("toolBarButtonUploadTemplate");
                string day = DateTime.Now.ToString("yyyy-MM-dd");
                string folder = Path.Combine(cloud.DataDir, "files", "hm", "10001");
                WaitFor(() => File.Exists(Path.Combine(folder, "templateimg", day, "Shelf.png")));
                string uploaded = Path.Combine(folder, "template", day, "Shelf" + MultiLingual.Default.Suffix);
                Assert.True(File.Exists(uploaded));

                DesignerHost.WhenDialog<CloudShareTemplates>(d =>
                {
                    ListBox list = Find<ListBox>(d, "lstTemplates");
                    list.SelectedIndex = list.Items.Cast<object>().Select(list.GetItemText).ToList().IndexOf(Path.GetFileName(uploaded));
                    Find<Button>(d, "btnOK").PerformClick();
                });
                host.Click("toolBarButtonCloudTemplate");
                Assert.Equal(2, host.DockPanel.DocumentsCount);

                string[] data = null;
                DesignerHost.WhenDialog<CloudData>(d =>
                {
                    DesignerHost.Pump(200);
                    ListBox list = Find<ListBox>(d, "lstFiles");
                    data = list.Items.Cast<object>().Select(list.GetItemText).ToArray();
                    d.Close();
                });
                host.Click("toolBarButtonCloudData");
                Assert.Equal(new[] { "stock.csv" }, data);

                File.Copy(uploaded, Path.Combine(cloud.DataDir, "shared", "Shared" + MultiLingual.Default.Suffix), true);
                DesignerHost.WhenDialog<SharedTemplates>(d =>
                {
                    ListBox list = Find<ListBox>(d, "lstTemplates");
                    list.SelectedIndex = 0;
                    Find<Button>(d, "btnOK").PerformClick();
                });
                host.Click("toolBarButtonSharedTemplates");
                Assert.Equal(3, host.DockPanel.DocumentsCount);
            }
        }

        // Signed out, Cloud template, Upload and Renew ask for sign-in first; wrong, short or cancelled: nothing opens or uploads.
        [Fact]
        public void SignedOutCloudButtonsAskForSignInFirst()
        {
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40, "Local");
                bool listed = false;
                DesignerHost.WhenDialog<CloudShareTemplates>(d => { listed = true; d.Close(); });
                string[] message = AnswerSignIn("13800000000", "wrong99");
                host.Click("toolBarButtonCloudTemplate");
                Assert.Equal("Wrong account or password", message[0]);
                Assert.False(listed);

                message = AnswerSignIn("13800000000", "abc");
                host.Click("toolBarButtonUploadTemplate");
                Assert.Contains("6 to 16", message[0]);
                Assert.Equal("", Post.CloudUserid);
                Assert.False(Directory.Exists(Path.Combine(cloud.DataDir, "files", "hm")) && Directory.GetFiles(Path.Combine(cloud.DataDir, "files", "hm"), "Local*", SearchOption.AllDirectories).Any());

                DesignerHost.WhenDialog<FormLogIn>(f => Find<Button>(f, "btnCancel").PerformClick());
                MenuClick(host, "btnRenew");
                Assert.Equal("", host.Get<string>("url"));
            }
        }

        // In Chinese (the settings' code ZH-CN) the sign-in dialog and its messages are Chinese.
        [Fact]
        public void SignInDialogIsChineseWhenTheProgramIs()
        {
            MultiLingual.Default.WriteDefaultLanguage("ZH-CN");
            using (DesignerHost host = new DesignerHost())
            {
                List<string> seen = new List<string>();
                DesignerHost.WhenDialog<FormLogIn>(f =>
                {
                    Find<Button>(f, "btnSignIn").PerformClick();
                    seen.Add(f.Text);
                    seen.Add(Find<Label>(f, "lblMessage").Text);
                    Find<TextBox>(f, "txtAccount").Text = "demo@";
                    Find<TextBox>(f, "txtPassword").Text = "demo123";
                    Find<Button>(f, "btnSignIn").PerformClick();
                    seen.Add(Find<Label>(f, "lblMessage").Text);
                    Find<Button>(f, "btnCancel").PerformClick();
                });
                host.Click("toolBarButtonCloudTemplate");
                Assert.Equal(new[] { "登录", "请输入账号", "请输入正确的手机号或邮箱" }, seen);
            }
        }

        // A remembered password that is too short or wrong takes AutomaticLogon's message path and stays signed out.
        [Theory]
        [InlineData("abc", "6 to 16")]
        [InlineData("wrong99", "Wrong account or password")]
        public void AutomaticLogonRefusesShortOrWrongPassword(string password, string message)
        {
            SignInHelper.LanguageAdmin.Write(Base + "UserProfile.ini", "个人信息", "13800000000");
            SignInHelper.LanguageAdmin.Write(Base + "UserProfile.ini", "密码", password);
            string text = null;
            DesignerHost.WhenDialog(f => f.GetType().Name.Contains("MessageBox"), f => { text = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f); f.Close(); });
            MultiLingual.PublicLanguage.GetXMLValue("EN");
            Assert.False(LogIn.AutomaticLogon());
            Assert.Equal("", SignInHelper.Public.userId);
            Assert.Contains(message, text);
        }

        // J19: the member menu's Update tells the same version; the automatic check shows only a newer one.
        [Fact]
        public void UpdateFromMemberMenuAndAutomaticCheck()
        {
            using (DesignerHost host = new DesignerHost())
            {
                WaitFor(() => Stored("requests.log").Split('\n').Count(l => l.Contains("getLatestVersion")) > 0);
                int checks = Stored("requests.log").Split('\n').Count(l => l.Contains("getLatestVersion"));
                string message = null;
                DesignerHost.WhenDialog<UpdateDialog>(d => { message = Find<Label>(d, "lblMessage").Text; d.Close(); });
                MenuClick(host, "btnUpdate");
                Assert.Contains("latest version", message);

                Version("9.9.9");
                bool offered = false;
                DesignerHost.WhenDialog<UpdateDialog>(d => { offered = Find<Button>(d, "btnDownload").Visible; d.Close(); });
                host.Call("ProgramUpdata");
                Assert.True(offered);
                Assert.Equal(checks + 2, Stored("requests.log").Split('\n').Count(l => l.Contains("getLatestVersion")));
            }
        }

        // J15: a language from the member menu is written, the restart is offered (No), and the next start shows it, the page
        // dialog too; the language dialog from the title bar sets it back.
        [Fact]
        public void LanguageIsWrittenAndShownAfterRestart()
        {
            using (DesignerHost host = new DesignerHost())
            {
                DesignerHost.Answer(DialogResult.No);
                MenuClick(host, "btnLanguageZHCN");
                Assert.Equal("ZH-CN", MultiLingual.Default.ReadDefaultLanguage());
            }
            using (DesignerHost host = new DesignerHost())
            {
                Assert.Equal("新建", host.Get<ToolStripButton>("toolBarButtonNew").Text);
                Assert.Equal("跳转", host.Get<ToolStripButton>("ToolNorviTraJumpTo").Text);
                string page = null;
                DesignerHost.WhenDialog<NorviTraPageDialog>(d => { page = d.Text + " " + Find<Label>(d, "labelWidth").Text + " " + ((Button)d.AcceptButton).Text; d.Close(); });
                host.Click("toolBarButtonNew");
                Assert.Equal("标签尺寸 宽度： 确定", page);
                DesignerHost.WhenDialog<PublicTool.LanguageDialog>(d =>
                {
                    ComboBox combo = Find<ComboBox>(d, "cmbLanguage");
                    combo.SelectedIndex = combo.Items.IndexOf("EN");
                    DesignerHost.Answer(DialogResult.No);
                    Find<Button>(d, "btnOK").PerformClick();
                });
                host.Click("menuItemLanguage");
                Assert.Equal("EN", MultiLingual.Default.ReadDefaultLanguage());
            }
        }

        // J21, J23: start-up work reaches the stand-in (visitor, daily sign, tool website, analysis log); jump-to shows the settings' site.
        [Fact]
        public void StartUpWorkReachesTheStandInAndLinksComeFromSettings()
        {
            cloud.Put("tool_websites.json", "[{\"translate_name\": \"QR tools\", \"address\": \"" + cloud.BaseUrl + "/qr\"}]");
            using (DesignerHost host = new DesignerHost())
            {
                WaitFor(() => Stored("visitors.json").Contains(global::Tools.LogHelper.sn));
                WaitFor(() => Stored("daily_activity.jsonl").Contains(global::Tools.LogHelper.sn));
                WaitFor(() => Stored("analysis_log.jsonl").Contains("MainForm"));
                ToolStripButton website = host.Get<ToolStripButton>("ToolWebsite");
                WaitFor(() => website.Text == "QR tools");
                Assert.Equal(cloud.BaseUrl + "/qr", website.Tag);

                string shown = null;
                DesignerHost.WhenDialog<FormJumpTo>(d => { shown = Find<Label>(d, "lblMessage").Text; d.Close(); });
                host.Click("ToolNorviTraJumpTo");
                Assert.EndsWith("http://127.0.0.1:" + cloud.Port, shown);

                // Run as administrator starts app\BarcodeActivePlatform.exe beside the program, whatever the working folder.
                string app = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "app"), ran = Path.GetTempFileName(), folder = Environment.CurrentDirectory;
                Directory.CreateDirectory(app);
                File.Delete(ran);
                File.WriteAllText(Path.Combine(app, "BarcodeActivePlatform.exe"), "#!/bin/sh\ntouch " + ran + "\n");
                System.Diagnostics.Process.Start("chmod", "+x " + Path.Combine(app, "BarcodeActivePlatform.exe")).WaitForExit();
                try
                {
                    Environment.CurrentDirectory = Path.GetTempPath();
                    host.Click("Administration");
                    WaitFor(() => File.Exists(ran));
                }
                finally
                {
                    Environment.CurrentDirectory = folder;
                    Directory.Delete(app, true);
                    File.Delete(ran);
                }
            }
        }
    }
}
