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
        // J1, J2: the window starts with its tool bars, panes docked right and status bar;
        // New → page dialog 60 x 40 mm → an empty label of that size at 140 %; Cancel leaves things as they were.
        [Fact]
        public void StartThenNewLabelTakesThePageDialogSize()
        {
            using (DesignerHost host = new DesignerHost())
            {
                LabelExplorer explorer = host.Get<LabelExplorer>("m_labelExplorer");
                Assert.Equal(DockState.DockRight, explorer.DockState);
                Assert.Same(explorer.Pane, host.Get<PropertyWindow>("m_propertyWindow").Pane);
                Assert.Equal(9, host.Get<ToolStrip>("toolBarForm").Items.Count);
                Assert.Equal(14, host.Get<ToolStrip>("toolBarEdit").Items.OfType<ToolStripButton>().Count());
                Assert.Contains(host.Get<StatusStrip>("statusBar"), host.Form.Controls.Cast<Control>());
                Assert.Equal(0, host.DockPanel.DocumentsCount);
                host.NewLabel(60, 40, "Box");
                Assert.Equal(1, host.DockPanel.DocumentsCount);
                Assert.Equal("Box", host.Doc.DocName);
                Assert.Equal(new Size((int)(XmlDocumentHelper.Dpi * 60 / 8m), (int)(XmlDocumentHelper.Dpi * 40 / 8m)), host.Area.PictureArea.AreaSize);
                Assert.Equal(1.4f, host.Area.Zoom);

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
                host.Add("GeneralBarcode", new Point(20, 20));
                host.Add("QRCode", new Point(200, 20));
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
                DesignerHost.Raise(tree, "OnNodeMouseClick", new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 1, 0, 0));
                Assert.Equal(1, host.Area.GraphicsList.SelectionCount);
                Assert.True(host.Area.GraphicsList[(int)node.Tag].Selected);

                // J7: dragging a node onto another changes the z-order
                DrawObject moved = host.Area.GraphicsList[0];
                host.Get<LabelExplorer>("m_labelExplorer").MoveNode(tree.Nodes[0].Nodes[0], tree.Nodes[0].Nodes[3]);
                Assert.Same(moved, host.Area.GraphicsList[2]);
            }
        }

        // J5, J6: align left from the edit bar; a property edit applies to the selected element.
        [Fact]
        public void AlignLeftAndPropertyEditApplyToTheSelection()
        {
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40);
                host.Add("GeneralBarcode", new Point(30, 20));
                host.Add("QRCode", new Point(150, 120));
                host.Area.SelectAll();
                host.Click("toolBarButtonAlignLeft");
                Assert.Equal(1, host.Area.GraphicsList.ToList().Select(o => o.Rectangle.X).Distinct().Count());

                host.Area.ChangeSelection(0);
                PropertyGrid grid = host.Get<PropertyWindow>("m_propertyWindow").PropertyGrid;
                Assert.Same(host.Area.GraphicsList[0], grid.SelectedObject);
                GridItem name = grid.SelectedGridItem.Parent.GridItems.Cast<GridItem>().First(g => g.Label == "Name");
                name.PropertyDescriptor.SetValue(grid.SelectedObject, "Renamed");
                DesignerHost.Raise(grid, "OnPropertyValueChanged", new PropertyValueChangedEventArgs(name, ""));
                Assert.Contains("Renamed", host.Get<LabelExplorer>("m_labelExplorer").TreeView.Nodes[0].Nodes.Cast<TreeNode>().Select(n => n.Text));
            }
        }

        // J8, J14: the status bar zoom scales the canvas; grid and ruler toggle; page setup resizes the label.
        [Fact]
        public void ZoomGridRulerAndPageSetup()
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
                Assert.False(host.Area.RulerVisible);

                // J14: page setup changes the open label's size and unit
                DesignerHost.WhenDialog<NorviTraPageDialog>(d => { d.Unit = "inch"; d.LabelWidth = 2; d.LabelHeight = 1; ((Button)d.AcceptButton).PerformClick(); });
                host.Click("toolBarButtonPageSetup");
                Assert.Equal("inch", host.Area.PictureArea.PageSetting.Unit);
                Assert.Equal((int)(XmlDocumentHelper.Dpi * 2 * 25.4m / 8m), host.Area.PictureArea.AreaSize.Width);
                Assert.True(host.Doc.Dirty);
            }
        }

        // J9, J10: Save writes an encrypted template; it opens again (Open button, path argument); dropping it again is refused.
        [Fact]
        public void SavedTemplateReopensAndSecondOpenIsRefused()
        {
            string file = Path.Combine(Path.GetTempPath(), "designer_" + Guid.NewGuid().ToString("N") + ".Mudb");
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40);
                host.Add("GeneralBarcode", new Point(20, 20));
                FileDialogs.Choose(file);
                DesignerHost.Answer(DialogResult.OK);
                host.Click("toolBarButtonSave");
                Assert.True(File.Exists(file));
                Assert.False(host.Doc.Dirty);
                Assert.Equal(file, host.Doc.FileName);
                host.Doc.Close();
                FileDialogs.Choose(file);
                host.Click("toolBarButtonOpen");
                Assert.Equal(file, host.Doc.FileName);
                DesignerHost.Answer(DialogResult.OK);
                DataObject drop = new DataObject(DataFormats.FileDrop, new[] { file });
                DesignerHost.Raise(host.Form, "OnDragDrop", new DragEventArgs(drop, 0, 0, 0, DragDropEffects.Copy, DragDropEffects.Copy));
                Assert.Contains(MultiLingual.PublicLanguage._FileOpened, DesignerHost.Answered);
                Assert.Equal(1, host.DockPanel.DocumentsCount);

                // A file that fails to load is closed again and leaves the open label the current canvas.
                string broken = Path.Combine(Path.GetTempPath(), "broken_" + Guid.NewGuid().ToString("N") + ".xml");
                File.WriteAllText(broken, "<root/>");
                FileDialogs.Choose(broken);
                DesignerHost.Answer(DialogResult.OK);
                host.Click("toolBarButtonOpen");
                Assert.NotNull(DesignerHost.Answered);
                Assert.Equal(1, host.DockPanel.DocumentsCount);
                Assert.Same(host.Area, host.Get<DrawArea>("currentDrawArea"));
            }
            using (DesignerHost host = new DesignerHost(file))
            {
                Assert.Equal("DrawLibrary", host.Area.GraphicsList[0].GetType().Name);
                Assert.Equal(new Size((int)(XmlDocumentHelper.Dpi * 60 / 8m), (int)(XmlDocumentHelper.Dpi * 40 / 8m)), host.Area.PictureArea.AreaSize);
                Assert.False(host.Doc.Dirty);
            }
        }

        // J9, J24: closing a changed label asks to save, No closes it, an unchanged label closes without asking;
        // the window's maximise button toggles, its close button asks likewise (minimising needs a window manager).
        [Fact]
        public void ClosingAsksToSaveAndWindowButtons()
        {
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40);
                host.Add("QRCode", new Point(20, 20));
                Assert.True(host.Doc.Dirty);
                DesignerHost.Answer(DialogResult.No);
                host.Doc.Close();
                DesignerHost.Pump(100);
                Assert.NotNull(DesignerHost.Answered);
                Assert.Equal(0, host.DockPanel.DocumentsCount);

                host.NewLabel(60, 40);
                Assert.False(host.Doc.Dirty);
                host.Doc.Close();
                DesignerHost.Pump(100);
                Assert.Equal(0, host.DockPanel.DocumentsCount);

                Size normal = host.Form.Size;
                host.Get<Button>("btnzoomin").PerformClick();
                Assert.Equal(SystemInformation.WorkingArea.Size, host.Form.Size);
                host.Get<Button>("btnzoomin").PerformClick();
                Assert.Equal(normal, host.Form.Size);
                host.NewLabel(60, 40);
                host.Add("QRCode", new Point(20, 20));
                DesignerHost.Answer(DialogResult.Cancel);
                host.Get<Button>("btnclose").PerformClick();
                DesignerHost.Pump(100);
                Assert.True(host.Form.Visible);
                DesignerHost.Answer(DialogResult.No);
                host.Get<Button>("btnclose").PerformClick();
                DesignerHost.Pump(100);
                Assert.False(host.Form.Visible);
            }
        }

        // J4: keys go through the window's key handling; a locked element stays put; double-click opens the barcode dialog.
        [Fact]
        public void KeysEditTheCanvas()
        {
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40);
                host.Add("GeneralBarcode", new Point(20, 20));
                host.Add("QRCode", new Point(200, 20));
                GraphicsList list = host.Area.GraphicsList;
                host.Key(Keys.Control | Keys.A);
                Assert.Equal(2, list.SelectionCount);
                list[1].Lock = true;
                int[] x = { list[0].Rectangle.X, list[1].Rectangle.X };
                host.Key(Keys.Right);
                Assert.Equal(new[] { x[0] + 1, x[1] }, new[] { list[0].Rectangle.X, list[1].Rectangle.X });
                host.Key(Keys.Control | Keys.C);
                host.Key(Keys.Control | Keys.V);
                Assert.Equal(4, list.Count);
                host.Key(Keys.Delete);
                Assert.Equal(2, list.Count);
                host.Key(Keys.Control | Keys.Z);
                Assert.Equal(4, list.Count);
                host.Key(Keys.Control | Keys.Y);
                Assert.Equal(2, list.Count);
                host.Key(Keys.Control | Keys.A);
                host.Key(Keys.Control | Keys.X);
                Assert.Equal(0, list.Count);
                host.Key(Keys.Control | Keys.V);
                host.Key(Keys.Escape);
                Assert.Equal(2, list.Count);
                Assert.Equal(0, list.SelectionCount);

                bool opened = false;
                DesignerHost.WhenDialog<PublicTool.HelpDialog>(d => { opened = true; d.Close(); });
                host.Key(Keys.Control | Keys.H); // J16
                Assert.True(opened);

                opened = false;
                DesignerHost.WhenDialog<DrawToolLib.CustomWindow.LibraryDialog>(d => { opened = true; d.DialogResult = DialogResult.Cancel; });
                DrawObject barcode = list.ToList().First(o => o is DrawLibrary);
                host.ClickCanvas(new Point(barcode.Rectangle.X + 3, barcode.Rectangle.Y + 3), 2);
                Assert.True(opened);
            }
        }

        // J11: Export TSPL asks for a file, then ends in the code's own failure message (its strings stay hidden).
        [Fact]
        public void ExportTsplEndsInItsFailureMessage()
        {
            string file = Path.Combine(Path.GetTempPath(), "tspl_" + Guid.NewGuid().ToString("N") + ".txt");
            using (DesignerHost host = new DesignerHost())
            {
                host.NewLabel(60, 40);
                host.Add("GeneralBarcode", new Point(20, 20));
                FileDialogs.Choose(file);
                DesignerHost.Answer(DialogResult.OK);
                host.Get<ContextMenuStrip>("ExportOrdersList").Items["ExportTSPL"].PerformClick();
                DesignerHost.Pump(100);
                Assert.Contains(MultiLingual.PublicLanguage._SaveFailed, DesignerHost.Answered);
                Assert.False(File.Exists(file));
            }
        }

        // A flow panel's scroll-to-end hook fires on a wheel down at the end of its list, not near its top.
        [Fact]
        public void FlowPanelScrollToEndFiresOnlyAtTheEnd()
        {
            using (Form form = new Form { ClientSize = new Size(200, 100) })
            {
                FlowLayoutPanel panel = new FlowLayoutPanel { Dock = DockStyle.Fill, AutoScroll = true, FlowDirection = FlowDirection.TopDown, WrapContents = false };
                for (int i = 0; i < 10; i++)
                    panel.Controls.Add(new Label { Size = new Size(150, 40) });
                form.Controls.Add(panel);
                form.Show();
                int ends = 0;
                NorviTra.AidForm.FlowLayoutPanelEx.RegistScrollToEndEvent(panel, (s, e) => ends++);
                DesignerHost.Raise(panel, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
                Assert.Equal(0, ends);
                panel.AutoScrollPosition = new Point(0, 1000);
                DesignerHost.Raise(panel, "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
                Assert.Equal(1, ends);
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
            XmlDocument actual = new XmlDocument();
            actual.LoadXml(File.ReadAllText(decrypted));
            Assert.Equal("<Label><PictureArea /></Label>", actual.DocumentElement.OuterXml);
        }
    }
}
