using System;
using System.Collections.Generic;
using System.Reflection;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using NorviTra.Hepler;
using NorviTra.SignIn;
using NorviTra.Tests.Cloud;
using Xunit;

namespace NorviTra.Tests.Features
{
    [Collection("Cloud")]
    public class AccountTests : IDisposable
    {
        private static readonly string Base = AppDomain.CurrentDomain.BaseDirectory;
        private readonly CloudServerFixture cloud;

        public AccountTests(CloudServerFixture cloud)
        {
            this.cloud = cloud;
            LogIn.appId = CloudServerFixture.AppId;
            LogIn.appKey = CloudServerFixture.AppKey;
            SignInHelper.Struct.appId = CloudServerFixture.AppId;
            SignInHelper.Struct.appKey = CloudServerFixture.AppKey;
            Dispose();
        }

        public void Dispose()
        {
            File.Delete(Base + "UserProfile.ini");
            File.Delete(Base + @"Config\Login.ini");
            SignInHelper.Public.userId = string.Empty;
        }

        private static T Find<T>(Form form, string name) where T : Control
        {
            return (T)form.Controls.Find(name, true).Single();
        }

        /// <summary>Fills the sign-in dialog, clicks Sign in and returns the dialog's message.</summary>
        private static string SignIn(string account, string password, bool remember, out DialogResult result)
        {
            using (FormLogIn form = new FormLogIn())
            {
                form.Show();
                Find<TextBox>(form, "txtAccount").Text = account;
                Find<TextBox>(form, "txtPassword").Text = password;
                Find<CheckBox>(form, "chkRemember").Checked = remember;
                Find<Button>(form, "btnSignIn").PerformClick();
                result = form.DialogResult;
                string message = Find<Label>(form, "lblMessage").Text;
                form.Close();
                return message;
            }
        }

        // J17: a phone account of the stand-in signs in; "remember" makes the next start log on by itself.
        [Fact]
        public void SignInRemembersForAutomaticLogon()
        {
            DialogResult result;
            SignIn("13800000000", "demo123", true, out result);
            Assert.Equal(DialogResult.OK, result);
            Assert.Equal("10001", SignInHelper.Public.userId);
            Assert.Equal("13800000000", SignInHelper.Struct.accountNumber);
            Assert.Equal("True", SignInHelper.LanguageAdmin.Read(Base + @"Config\Login.ini", "AutomaticLogon", ""));

            SignInHelper.Public.userId = string.Empty;
            Assert.True(LogIn.AutomaticLogon());
            Assert.Equal("10001", SignInHelper.Public.userId);
            Assert.Equal("Demo", SignInHelper.Public.userName);
        }

        // The request classes go to the server field by field (appKey empty: it only enters the signature).
        [Fact]
        public void SignInRequestIsPostedFieldByField()
        {
            DialogResult result;
            SignIn("demo@example.com", "demo123", false, out result);
            Assert.Equal(DialogResult.OK, result);
            string login = File.ReadAllLines(Path.Combine(cloud.DataDir, "requests.log")).Last(l => l.Contains("/api/register"));
            Assert.Contains("\"fields\": [\"accountType\", \"appId\", \"appKey\", \"email\", \"fun\", \"password\", \"phone\", \"requestType\", \"signature\", \"timestamp\"]", login);
            Assert.Equal("", SignInHelper.LanguageAdmin.Read(Base + "UserProfile.ini", "密码", "none"));
        }

        // Wrong password, a 3-character password and an account that is neither phone nor e-mail stay in the dialog.
        [Theory]
        [InlineData("13800000000", "wrong99", "Wrong account or password")]
        [InlineData("13800000000", "abc", "6 to 16")]
        [InlineData("demo@", "demo123", "valid phone number or e-mail")]
        public void SignInRulesKeepTheDialogOpen(string account, string password, string message)
        {
            SignInHelper.LanguageAdmin._DefaultLanguage = "en_US";
            DialogResult result;
            Assert.Contains(message, SignIn(account, password, false, out result));
            Assert.NotEqual(DialogResult.OK, result);
            Assert.Equal(string.Empty, SignInHelper.Public.userId);
        }

        // J23: the daily first sign reaches the stand-in once a day.
        [Fact]
        public void EveryDayFirstSignPostsOncePerDay()
        {
            string log = Path.Combine(cloud.DataDir, "daily_activity.jsonl");
            int before = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
            LogIn.EveryDayFirstSign();
            LogIn.EveryDayFirstSign();
            string[] lines = File.ReadAllLines(log);
            Assert.Equal(before + 1, lines.Length);
            Assert.Contains("\"genre\": \"yd\"", lines.Last());
        }

        // J18: the label file and its preview image arrive in the user's cloud folders.
        [Fact]
        public void UploadTemplateStoresLabelAndPreview()
        {
            string dir = Path.Combine(Path.GetTempPath(), "up_" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            string label = Path.Combine(dir, "Shelf.nvt");
            File.WriteAllText(label, "<Label />");
            using (Bitmap preview = new Bitmap(48, 32))
            {
                preview.Save(Path.Combine(dir, "Shelf.png"));
            }

            Assert.True(UploadTemplate.Upload(null, "EN", "10001", label, new Size(60, 40), label));

            string day = DateTime.Now.ToString("yyyy-MM-dd");
            Assert.Equal("<Label />", File.ReadAllText(Path.Combine(cloud.DataDir, "files", "hm", "10001", "template", day, "Shelf.nvt")));
            Assert.True(File.Exists(Path.Combine(cloud.DataDir, "files", "hm", "10001", "templateimg", day, "Shelf.png")));
        }

        private static frmMenbro Menu(bool signedIn, bool member = false)
        {
            frmMenbro menu = new frmMenbro("EN", signedIn ? "Demo" : "", member, new DateTime(2030, 1, 2), "");
            menu.CurrentLanguage = "EN";
            menu.Show();
            return menu;
        }

        private static string[] Click(bool signedIn, string name)
        {
            List<string> tags = new List<string>();
            using (frmMenbro menu = Menu(signedIn))
            {
                menu.OnReceived += tags.Add;
                Control control = menu.Controls.Find(name, true).Single();
                typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty });
            }
            return tags.ToArray();
        }

        private static string MemberText(bool member)
        {
            using (frmMenbro menu = Menu(true, member))
            {
                return menu.Controls.Find("lblMember", true).Single().Text;
            }
        }

        // J17/J15: each member-menu entry hands MainForm.MenbroReturn its tag; the mark says whether the user is a member.
        [Fact]
        public void MemberMenuEntriesGiveTheirTags()
        {
            Assert.Equal(new[] { "renew" }, Click(true, "btnRenew"));
            Assert.Equal(new[] { "datamaintenance" }, Click(true, "btnDataMaintenance"));
            Assert.Equal(new[] { "FeedbackSigned" }, Click(true, "btnFeedback"));
            Assert.Equal(new[] { "Feedback" }, Click(false, "btnFeedback"));
            Assert.Equal(new[] { "Update" }, Click(true, "btnUpdate"));
            Assert.Equal(new[] { "Cancellation" }, Click(true, "btnAbout"));
            Assert.Equal(new[] { "Close", "Quit" }, Click(true, "btnSignOut"));
            Assert.Equal(new[] { "sign" }, Click(false, "lblUserName"));
            Assert.Empty(Click(true, "lblUserName"));
            Assert.Equal(new[] { "ZH-CN" }, Click(true, "btnLanguageZHCN"));
            Assert.Equal("Not a member", MemberText(false));
            Assert.Equal("Member until 2030-01-02", MemberText(true));
        }

        // Signed in, every language (five) and every entry of the member menu shows.
        [Fact]
        public void MemberMenuShowsEveryLanguageAndEntry()
        {
            using (frmMenbro menu = Menu(true))
            {
                Control[] languages = menu.Controls.Find("flpLanguage", true).Single().Controls.Cast<Control>().ToArray();
                Assert.Equal(5, languages.Length);
                Assert.All(languages.Concat(menu.Controls.Cast<Control>()), c => Assert.True(NorviTra.Tests.Designer.DesignerHost.Shown(c), c.Name));
            }
        }
    }
}
