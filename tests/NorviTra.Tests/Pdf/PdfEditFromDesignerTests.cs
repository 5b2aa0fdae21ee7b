using System.Linq;
using System.Windows.Forms;
using NorviTra.Tests.Designer;
using PublicTool.PDF.Forms;
using Xunit;

namespace NorviTra.Tests.Pdf
{
    /// <summary>
    /// J20 from the designer: the documents printing button hides the designer and opens the PDF window; its
    /// "Label designer" button (OK) brings the designer back where the window was.
    /// </summary>
    [Collection("Designer")]
    public class PdfEditFromDesignerTests
    {
        [Fact]
        public void DocumentsPrintingButtonOpensTheWindowAndOkBringsTheDesignerBack()
        {
            using (DesignerHost host = new DesignerHost())
            {
                bool hidden = false;
                DesignerHost.WhenDialog<PDFEdit>(d =>
                {
                    // the designer is hidden from another thread after 100 ms: look and answer a little later
                    Timer later = new Timer { Interval = 600 };
                    later.Tick += (s, e) =>
                    {
                        later.Stop();
                        hidden = !host.Form.Visible;
                        ((Button)d.Controls.Find("btnDesigner", true).Single()).PerformClick();
                    };
                    later.Start();
                });
                host.Click("toolDocumentsPrinting");
                DesignerHost.Pump(200);
                Assert.True(hidden);
                Assert.True(host.Form.Visible);
                Assert.False(host.Form.IsDisposed);
            }
        }
    }
}
