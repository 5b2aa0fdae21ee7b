using System.Windows.Forms;
using MultiLingual;
using Xunit;

namespace NorviTra.Tests.Tools
{
    public class LanguageTests
    {
        [Fact]
        public void ControlsAndStringsFollowTheLanguageFile()
        {
            using (Form form = new Form { Name = "MainForm" })
            using (ToolStrip bar = new ToolStrip { Name = "toolBarForm" })
            {
                Button text = new Button { Name = "WinText" };
                form.Controls.Add(text);
                ToolStripButton save = new ToolStripButton { Name = "toolBarButtonSave" };
                bar.Items.Add(save);

                Assert.True(Localization.Load("ZH-CN"));
                Localization.RefreshFormLanguage(form);
                Localization.RefreshToolbarLanguage(bar);
                PublicLanguage.GetXMLValue("ZH-CN");
                Assert.Equal("文本", text.Text);
                Assert.Equal("保存", save.Text);
                Assert.Equal("提示", PublicLanguage._Prompt);

                Assert.True(Localization.Load("EN"));
                Localization.RefreshToolbarLanguage(bar);
                PublicLanguage.GetXMLValue("EN");
                Assert.Equal("Save", save.Text);
                Assert.Equal("Prompt", PublicLanguage._Prompt);
                Assert.Equal("Error", MessageLanguage._Error);

                // A language without a file is refused and leaves the texts as they are.
                Assert.False(Localization.Load("KO"));
                PublicLanguage.GetXMLValue("KO");
                Assert.Equal("Prompt", PublicLanguage._Prompt);
            }
        }
    }
}
