using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using DockForms;
using DrawToolLib;
using DrawToolLib.Hepler;
using NorviTra.Hepler;
using WeifenLuo.WinFormsUI.Docking;
using Xunit;

namespace NorviTra.Tests.Designer
{
    [Collection("Designer")]
    public class DesignerTests
    {
        // J1: the window starts with its tool bars, the explorer and property panes docked right and the status bar.
        [Fact]
        public void StartShowsToolBarsPanesAndStatusBar()
        {
            using (DesignerHost host = new DesignerHost())
            {
                LabelExplorer explorer = host.Get<LabelExplorer>("m_labelExplorer");
                PropertyWindow properties = host.Get<PropertyWindow>("m_propertyWindow");
                Assert.Equal(DockState.DockRight, explorer.DockState);
                Assert.Same(explorer.Pane, properties.Pane);
                Assert.Equal(9, host.Get<ToolStrip>("toolBarForm").Items.Count);
                Assert.Equal(14, host.Get<ToolStrip>("toolBarEdit").Items.OfType<ToolStripButton>().Count());
                Assert.Contains(host.Get<StatusStrip>("statusBar"), host.Form.Controls.Cast<Control>());
                Assert.Equal(0, host.DockPanel.DocumentsCount);
            }
        }

        // J2: New → page dialog 60 x 40 mm → an empty label of that size at 140 %; Cancel leaves things as they were.
        [Fact]
        public void NewLabelTakesThePageDialogSize()
        {
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40, "Box");
                Assert.Equal(1, host.DockPanel.DocumentsCount);
                Assert.Equal("Box", host.Doc.DocName);
                Assert.Equal(new Size((int)(XmlDocumentHelper.Dpi * 60 / 8m), (int)(XmlDocumentHelper.Dpi * 40 / 8m)), host.Area.PictureArea.AreaSize);
                Assert.Equal(1.4f, host.Area.Zoom);
                Assert.Equal(0, host.Area.GraphicsList.Count);

                DesignerHost.WhenDialog<NorviTraPageDialog>(d => ((Button)d.CancelButton).PerformClick());
                host.Click("toolBarButtonNew");
                Assert.Equal(1, host.DockPanel.DocumentsCount);
            }
        }

        // J3, J7: element buttons and their menus place elements by a click on the canvas; the explorer lists them.
        [Fact]
        public void ElementButtonsPlaceElementsThatTheExplorerLists()
        {
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40);
                host.Press("GeneralBarcode");
                host.ClickCanvas(new Point(20, 20));
                host.Press("QRCode");
                host.ClickCanvas(new Point(200, 20));
                DesignerHost.MouseDown(host.Get<Button>("Rectangle"));
                host.Get<ToolStripMenuItem>("ellipseToolStripMenuItem").PerformClick();
                host.ClickCanvas(new Point(20, 150));
                DesignerHost.MouseDown(host.Get<Button>("WinText"));
                host.Get<ToolStripMenuItem>("TSMTimeText").PerformClick();
                host.ClickCanvas(new Point(200, 150));

                string[] kinds = host.Area.GraphicsList.ToList().Select(o => o.GetType().Name).OrderBy(n => n).ToArray();
                Assert.Equal(new[] { "DrawEllipse", "DrawLibrary", "DrawQRCode", "DrawTimeText" }, kinds);
                TreeView tree = host.Get<LabelExplorer>("m_labelExplorer").TreeView;
                Assert.Equal(4, tree.Nodes[0].Nodes.Count);

                // J7: a click on a node selects that element only
                TreeNode node = tree.Nodes[0].Nodes[2];
                typeof(TreeView).GetMethod("OnNodeMouseClick", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(tree, new object[] { new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0) });
                Assert.Equal(1, host.Area.GraphicsList.SelectionCount);
                Assert.True(host.Area.GraphicsList[(int)node.Tag].Selected);

                // J7: dragging a node onto another changes the z-order
                DrawObject moved = host.Area.GraphicsList[0];
                host.Get<LabelExplorer>("m_labelExplorer").MoveNode(tree.Nodes[0].Nodes[0], tree.Nodes[0].Nodes[3]);
                Assert.Same(moved, host.Area.GraphicsList[3]);
            }
        }

        // J5, J6: align left from the edit bar; a property edit applies to the selected element.
        [Fact]
        public void AlignLeftAndPropertyEditApplyToTheSelection()
        {
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40);
                host.Press("GeneralBarcode");
                host.ClickCanvas(new Point(30, 20));
                host.Press("QRCode");
                host.ClickCanvas(new Point(150, 120));
                host.Area.SelectAll();
                host.Click("toolBarButtonAlignLeft");
                Assert.Equal(1, host.Area.GraphicsList.ToList().Select(o => o.Rectangle.X).Distinct().Count());

                host.Area.ChangeSelection(0);
                PropertyWindow properties = host.Get<PropertyWindow>("m_propertyWindow");
                properties.SetPropertyGrid(host.Area);
                Assert.NotNull(properties.PropertyGrid.SelectedObject);
                host.Call("eventManager_ApplyPropertyEvent", "ToolName", "Renamed");
                Assert.Equal("Renamed", host.Area.GraphicsList[0].Name);
                Assert.Contains("Renamed", host.Get<LabelExplorer>("m_labelExplorer").TreeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
        }

        // J8: the status bar zoom scales the canvas; grid and ruler toggle.
        [Fact]
        public void StatusBarZoomsAndTogglesGridAndRuler()
        {
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40);
                host.Get<CustomControls.StatusStripZoomInOut>("statusStripZoomInOutBar").ChangeZoom(200);
                Assert.Equal(2f, host.Area.Zoom);
                Assert.Null(host.Area.GridsVisible);
                host.Click("toolStripDDBtnGrid");
                Assert.Equal(16, host.Area.GridsVisible);
                host.Click("toolStripDDBtnRule");
                Assert.False((bool)typeof(MainForm).GetField("rulerVisible", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(host.Form));
            }
        }

        // J14: page setup changes the open label's size and unit.
        [Fact]
        public void PageSetupChangesSizeAndUnit()
        {
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40);
                DesignerHost.WhenDialog<NorviTraPageDialog>(d =>
                {
                    d.Unit = "inch";
                    d.LabelWidth = 2;
                    d.LabelHeight = 1;
                    ((Button)d.AcceptButton).PerformClick();
                });
                host.Click("toolBarButtonPageSetup");
                Assert.Equal("inch", host.Area.PictureArea.PageSetting.Unit);
                Assert.Equal((int)(XmlDocumentHelper.Dpi * 2 * 25.4m / 8m), host.Area.PictureArea.AreaSize.Width);
                Assert.True(host.Doc.Dirty);
            }
        }

        // J9, J10: Save writes an encrypted template that opens again as saved; a second open of it is refused.
        [Fact]
        public void SavedTemplateReopensAndSecondOpenIsRefused()
        {
            string file = Path.Combine(Path.GetTempPath(), "designer_" + Guid.NewGuid().ToString("N") + ".Mudb");
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40);
                host.Press("GeneralBarcode");
                host.ClickCanvas(new Point(20, 20));
                FileDialogs.Choose(file);
                DesignerHost.Answer(DialogResult.OK);
                host.Click("toolBarButtonSave");
                Assert.True(File.Exists(file));
                Assert.Equal(0x1A, File.ReadAllBytes(file)[0]);
                Assert.False(host.Doc.Dirty);
                Assert.Equal(file, host.Doc.FileName);
            }
            using (DesignerHost host = new DesignerHost(file))
            {
                Assert.Equal(1, host.DockPanel.DocumentsCount);
                Assert.Equal("DrawLibrary", host.Area.GraphicsList[0].GetType().Name);
                Assert.Equal(new Size((int)(XmlDocumentHelper.Dpi * 60 / 8m), (int)(XmlDocumentHelper.Dpi * 40 / 8m)), host.Area.PictureArea.AreaSize);
                Assert.False(host.Doc.Dirty);

                string refused = null;
                DesignerHost.WhenDialog(f => f.GetType().FullName.Contains("MessageBox"), f =>
                {
                    refused = string.Join(" ", f.Controls.Cast<Control>().Select(c => c.Text)) + f.Text;
                    f.DialogResult = DialogResult.OK;
                });
                FileDialogs.Choose(file);
                host.Click("toolBarButtonOpen");
                DesignerHost.Pump(300);
                Assert.Equal(1, host.DockPanel.DocumentsCount);
            }
        }

        // J9: closing a changed label asks to save; No closes it, an unchanged label closes without asking.
        [Fact]
        public void ClosingAChangedLabelAsksToSave()
        {
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40);
                host.Press("QRCode");
                host.ClickCanvas(new Point(20, 20));
                Assert.True(host.Doc.Dirty);
                bool asked = false;
                DesignerHost.WhenDialog(f => f.GetType().FullName.Contains("MessageBox"), f =>
                {
                    asked = true;
                    f.DialogResult = DialogResult.No;
                });
                host.Doc.Close();
                DesignerHost.Pump(100);
                Assert.True(asked);
                Assert.Equal(0, host.DockPanel.DocumentsCount);

                host.NewLabel(60, 40);
                host.Doc.Close();
                Assert.Equal(0, host.DockPanel.DocumentsCount);
            }
        }

        // J16: Ctrl+H opens the help dialog.
        [Fact]
        public void CtrlHOpensHelp()
        {
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40);
                bool opened = false;
                DesignerHost.WhenDialog<PublicTool.HelpDialog>(d =>
                {
                    opened = true;
                    d.Close();
                });
                host.Call("MainForm_KeyDown", host.Form, new KeyEventArgs(Keys.Control | Keys.H));
                Assert.True(opened);
            }
        }

        // L6: an encrypted template decrypts to the same XML.
        [Fact]
        public void EncryptionRoundTripGivesTheSameXml()
        {
            string plain = Path.Combine(Path.GetTempPath(), "plain_" + Guid.NewGuid().ToString("N") + ".nvt");
            string encrypted = Path.Combine(Path.GetTempPath(), "enc_" + Guid.NewGuid().ToString("N") + ".Mudb");
            string xml = "<?xml version=\"1.0\" encoding=\"utf-8\"?><Label><PictureArea /></Label>";
            File.WriteAllText(plain, xml, new UTF8Encoding(false));
            Assert.True(EncryptionAssistant.GetEncryptFile(plain, encrypted, false));
            Assert.NotEqual(File.ReadAllBytes(plain), File.ReadAllBytes(encrypted));
            string decrypted = encrypted;
            EncryptionAssistant.GetDecryptFile(ref decrypted);
            Assert.NotEqual(encrypted, decrypted);
            XmlDocument expected = new XmlDocument();
            expected.LoadXml(xml);
            XmlDocument actual = new XmlDocument();
            actual.Load(decrypted);
            Assert.Equal(expected.DocumentElement.OuterXml, actual.DocumentElement.OuterXml);
        }
    }
}
