using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DrawToolLib;
using DrawToolLib.DrawObjects.DrawTable;
using Xunit;

namespace NorviTra.Tests.Canvas
{
    [Collection("Canvas")]
    public class DrawAreaTests
    {
        private static Rectangle R(string s)
        {
            int[] v = s.Split(',').Select(int.Parse).ToArray();
            return new Rectangle(v[0], v[1], v[2], v[3]);
        }

        // J3: each element kind is created by its tool with the mouse, then the pointer is back.
        [Theory]
        [InlineData(DrawToolType.Rectangle, typeof(DrawRectangle), true)]
        [InlineData(DrawToolType.RoundRectangle, typeof(DrawRoundRectangle), true)]
        [InlineData(DrawToolType.Diamond, typeof(DrawDiamond), true)]
        [InlineData(DrawToolType.Ellipse, typeof(DrawEllipse), true)]
        [InlineData(DrawToolType.Triangle, typeof(DrawTriangle), true)]
        [InlineData(DrawToolType.SolidRectangle, typeof(DrawSolidRectangle), true)]
        [InlineData(DrawToolType.Line, typeof(DrawLine), false)]
        [InlineData(DrawToolType.VerticalLine, typeof(DrawVerticalLine), false)]
        [InlineData(DrawToolType.HorizontalLine, typeof(DrawHorizontalLine), false)]
        [InlineData(DrawToolType.WinText, typeof(DrawWinText), false)]
        [InlineData(DrawToolType.TimeText, typeof(DrawTimeText), false)]
        [InlineData(DrawToolType.GeneralBarcode, typeof(DrawLibrary), false)]
        [InlineData(DrawToolType.QRCode, typeof(DrawQRCode), false)]
        [InlineData(DrawToolType.Image, typeof(DrawImage), false)]
        [InlineData(DrawToolType.Table, typeof(DrawTable), false)]
        [InlineData(DrawToolType.RFID, typeof(DrawRFID), false)]
        public void ToolCreatesElementByMouse(DrawToolType tool, Type expected, bool sizedByDrag)
        {
            using (CanvasHost host = new CanvasHost())
            {
                TestDrawArea area = host.Area;
                area.SetTool(tool);
                area.Drag(new Point(40, 30), new Point(100, 70));

                Assert.Equal(1, area.GraphicsList.Count);
                DrawObject obj = area.GraphicsList[0];
                Assert.Equal(expected, obj.GetType());
                Assert.True(obj.Selected);
                Assert.Equal(DrawToolType.Pointer, area.ActiveTool);
                if (sizedByDrag)
                    Assert.Equal(new Rectangle(40, 30, 60, 40), obj.GetBoundingBox());
                else if (tool != DrawToolType.RFID)
                    Assert.Equal(new Point(40, 30), obj.GetBoundingBox().Location);

                area.Undo();
                Assert.Equal(0, area.GraphicsList.Count);
                area.Redo();
                Assert.Equal(expected, area.GraphicsList[0].GetType());
            }
        }

        // A click without a drag still gives a shape a usable size.
        [Fact]
        public void ShapeToolClickGivesDefaultSize()
        {
            using (CanvasHost host = new CanvasHost())
            {
                host.Area.SetTool(DrawToolType.Ellipse);
                host.Area.Click(new Point(20, 20));
                Rectangle r = host.Area.GraphicsList[0].GetBoundingBox();
                Assert.True(r.Width > 10 && r.Height > 10);
            }
        }

        // J4: click selects the topmost element, Ctrl+click adds, a click on empty page clears, the rubber band selects what it touches.
        [Fact]
        public void ClickCtrlClickAndRubberBandSelect()
        {
            using (CanvasHost host = new CanvasHost())
            {
                TestDrawArea area = host.Area;
                DrawRectangle a = host.AddRectangle(10, 10, 40, 40);
                DrawRectangle b = host.AddRectangle(100, 10, 40, 40);
                DrawRectangle c = host.AddRectangle(10, 150, 40, 40);

                area.Click(new Point(30, 30));
                Assert.True(a.Selected && a.FirstSelected);
                Assert.False(b.Selected);

                area.Modifiers = Keys.Control;
                area.Click(new Point(120, 30));
                area.Modifiers = Keys.None;
                Assert.True(a.Selected && b.Selected);
                Assert.True(area.CanAlign);

                area.Click(new Point(300, 200));
                Assert.Equal(0, area.GraphicsList.SelectionCount);

                area.Drag(new Point(0, 0), new Point(160, 60));
                Assert.True(a.Selected && b.Selected);
                Assert.False(c.Selected);
                Assert.False(area.CanUndo);
            }
        }

        // J4: drag moves the selection, arrow keys move it by one, a locked element stays; a handle drag resizes.
        [Fact]
        public void DragMoveArrowMoveAndHandleResize()
        {
            using (CanvasHost host = new CanvasHost())
            {
                TestDrawArea area = host.Area;
                DrawRectangle r = host.AddRectangle(50, 50, 40, 30);

                area.Drag(new Point(60, 60), new Point(80, 75));
                Assert.Equal(new Rectangle(70, 65, 40, 30), r.GetBoundingBox());

                area.MoveObject(1, 0);
                area.MoveObject(0, -1);
                Assert.Equal(new Rectangle(71, 64, 40, 30), r.GetBoundingBox());

                // handle 5 is the bottom-right corner
                area.Drag(r.GetHandle(5), new Point(131, 104));
                Assert.Equal(new Rectangle(71, 64, 60, 40), r.GetBoundingBox());

                r.Lock = true;
                area.MoveObject(5, 5);
                area.Drag(new Point(80, 80), new Point(90, 90));
                Assert.Equal(new Rectangle(71, 64, 60, 40), r.GetBoundingBox());
            }
        }

        // J4: each edit is undone and redone back to the same XML, in order.
        [Fact]
        public void UndoRedoWalksBackAndForthThroughSameXml()
        {
            using (CanvasHost host = new CanvasHost())
            {
                TestDrawArea area = host.Area;
                List<string> states = new List<string> { area.Xml() };
                Action[] edits =
                {
                    () => { area.SetTool(DrawToolType.Rectangle); area.Drag(new Point(10, 10), new Point(60, 40)); },
                    () => { area.SetTool(DrawToolType.WinText); area.Click(new Point(150, 100)); },
                    () => area.Drag(new Point(160, 105), new Point(170, 125)),
                    () => area.MoveObject(-1, 0),
                    () => { area.Click(new Point(30, 20)); area.Drag(new Point(60, 40), new Point(80, 70)); },
                    () => { area.CopySelection(); area.PasteSelection(); },
                    () => area.DeleteSelection(),
                    () => { area.SelectAll(); area.CutSelection(); },
                };
                foreach (Action edit in edits)
                {
                    edit();
                    string xml = area.Xml();
                    Assert.NotEqual(states[states.Count - 1], xml);
                    states.Add(xml);
                }
                for (int i = states.Count - 2; i >= 0; i--)
                {
                    Assert.True(area.CanUndo);
                    area.Undo();
                    Assert.Equal(states[i], area.Xml());
                }
                Assert.False(area.CanUndo);
                for (int i = 1; i < states.Count; i++)
                {
                    Assert.True(area.CanRedo);
                    area.Redo();
                    Assert.Equal(states[i], area.Xml());
                }
                Assert.False(area.CanRedo);

                area.Undo();
                area.MoveObject(1, 1);
                Assert.False(area.CanRedo);
                area.ClearHistory();
                Assert.False(area.CanUndo);
            }
        }

        // Pasted copies are offset from the original and from each other; undo removes a paste.
        [Fact]
        public void PasteOffsetsCopiesAndUndoRemovesThem()
        {
            using (CanvasHost host = new CanvasHost())
            {
                TestDrawArea area = host.Area;
                DrawRectangle r = host.AddRectangle(10, 10, 30, 20);
                host.Select(r);
                area.CopySelection();
                area.PasteSelection();
                string once = area.Xml();
                area.PasteSelection();

                Assert.Equal(3, area.GraphicsList.Count);
                Point[] places = area.GraphicsList.ToList().Select(o => o.GetBoundingBox().Location).ToArray();
                Assert.Equal(3, places.Distinct().Count());
                Assert.Contains(new Point(10, 10), places);
                Assert.True(area.GraphicsList[0].Selected);
                Assert.False(area.GraphicsList[2].Selected);

                area.Undo();
                Assert.Equal(once, area.Xml());
                Assert.Equal(2, area.GraphicsList.Count);
            }
        }

        // J5: each alignment and spacing call, anchor = first selected A(100,100,40,20); B(200,150,60,30); C(50,250,20,50).
        [Theory]
        [InlineData("AlignLeft", "100,100,40,20", "100,150,60,30", "100,250,20,50")]
        [InlineData("AlignRight", "100,100,40,20", "80,150,60,30", "120,250,20,50")]
        [InlineData("AlignTop", "100,100,40,20", "200,100,60,30", "50,100,20,50")]
        [InlineData("AlignBottom", "100,100,40,20", "200,90,60,30", "50,70,20,50")]
        [InlineData("AlignVCenter", "100,100,40,20", "90,150,60,30", "110,250,20,50")]
        [InlineData("AlignHCenter", "100,100,40,20", "200,95,60,30", "50,85,20,50")]
        [InlineData("SameWidth", "100,100,40,20", "200,150,40,30", "50,250,40,50")]
        [InlineData("SameHeight", "100,100,40,20", "200,150,60,20", "50,250,20,20")]
        [InlineData("SpaceAcross", "115,100,40,20", "200,150,60,30", "50,250,20,50")]
        [InlineData("SpaceDown", "100,100,40,20", "200,170,60,30", "50,250,20,50")]
        public void AlignmentMovesToExpectedCoordinates(string call, string a, string b, string c)
        {
            using (CanvasHost host = new CanvasHost())
            {
                DrawRectangle ra = host.AddRectangle(100, 100, 40, 20);
                DrawRectangle rb = host.AddRectangle(200, 150, 60, 30);
                DrawRectangle rc = host.AddRectangle(50, 250, 20, 50);
                host.Select(ra, rb, rc);
                string before = host.Area.Xml();

                typeof(DrawArea).GetMethod(call).Invoke(host.Area, null);

                Assert.Equal(R(a), ra.GetBoundingBox());
                Assert.Equal(R(b), rb.GetBoundingBox());
                Assert.Equal(R(c), rc.GetBoundingBox());
                host.Area.Undo();
                Assert.Equal(before, host.Area.Xml());
            }
        }

        // With one element selected, the label-centring calls centre it and the others change nothing.
        [Fact]
        public void SingleElementCentresOnLabelOnly()
        {
            using (CanvasHost host = new CanvasHost())
            {
                TestDrawArea area = host.Area;
                Size page = area.PictureArea.AreaSize;
                DrawRectangle r = host.AddRectangle(10, 20, 40, 20);
                host.Select(r);
                Assert.False(area.CanAlign);
                Assert.True(area.CanAlign1);

                foreach (string call in new[] { "AlignLeft", "AlignRight", "AlignTop", "AlignBottom", "AlignHCenter",
                    "AlignVCenter", "SameWidth", "SameHeight", "SpaceAcross", "SpaceDown" })
                    typeof(DrawArea).GetMethod(call).Invoke(area, null);
                Assert.Equal(new Rectangle(10, 20, 40, 20), r.GetBoundingBox());
                Assert.False(area.CanUndo);

                area.AlignHorizontally();
                Assert.Equal(new Rectangle((page.Width - 40) / 2, 20, 40, 20), r.GetBoundingBox());
                area.AlignVerticalCenter();
                Assert.Equal(new Rectangle((page.Width - 40) / 2, (page.Height - 20) / 2, 40, 20), r.GetBoundingBox());
            }
        }

        // Locked elements are not moved by alignment; nothing selected means no call changes anything.
        [Fact]
        public void AlignSkipsLockedAndEmptySelectionDoesNothing()
        {
            using (CanvasHost host = new CanvasHost())
            {
                TestDrawArea area = host.Area;
                DrawRectangle a = host.AddRectangle(100, 100, 40, 20);
                DrawRectangle b = host.AddRectangle(200, 150, 60, 30);
                DrawRectangle c = host.AddRectangle(50, 250, 20, 50);
                b.Lock = true;
                host.Select(a, b, c);
                area.AlignLeft();
                Assert.Equal(200, b.GetBoundingBox().X);
                Assert.Equal(100, c.GetBoundingBox().X);

                area.ClearSelection();
                string before = area.Xml();
                Assert.False(area.CanAlign1);
                area.AlignHorizontally();
                area.AlignTop();
                area.DeleteSelection();
                area.MoveObject(3, 3);
                area.CopySelection();
                Assert.Equal(before, area.Xml());
                area.Undo();
                Assert.Equal(50, area.GraphicsList[0].GetBoundingBox().X);
            }
        }

        // Esc: first cancels a creating tool (and its half-drawn element), then clears the selection.
        [Fact]
        public void CancelToolThenClearsSelection()
        {
            using (CanvasHost host = new CanvasHost())
            {
                TestDrawArea area = host.Area;
                DrawRectangle r = host.AddRectangle(10, 10, 30, 30);
                host.Select(r);
                area.SetTool(DrawToolType.Rectangle);
                area.MouseDownAt(area.ForwardTrack(new Point(100, 100)));
                area.MouseMoveTo(area.ForwardTrack(new Point(150, 150)));
                area.CancelTool();
                Assert.Equal(DrawToolType.Pointer, area.ActiveTool);
                Assert.Equal(1, area.GraphicsList.Count);
                Assert.False(area.CanUndo);

                host.Select(r);
                area.CancelTool();
                Assert.Equal(0, area.GraphicsList.SelectionCount);
            }
        }

        // J8: at zoom 1.4 the page point p is drawn and hit at origin + 1.4 p; grid and ruler draw.
        [Fact]
        public void ZoomScalesDrawingAndMouseMapping()
        {
            using (CanvasHost host = new CanvasHost())
            {
                TestDrawArea area = host.Area;
                Point origin = area.ForwardTrack(Point.Empty);
                DrawSolidRectangle box = new DrawSolidRectangle(100, 100, 40, 40);
                area.GraphicsList.Add(box);

                area.Zoom = 1.4f;
                Point inside = new Point(origin.X + (int)(135 * 1.4f), origin.Y + (int)(135 * 1.4f));
                Point outside = new Point(origin.X + 90, origin.Y + 90);
                Assert.Equal(new Point(135, 135), area.BackTrackMouse(inside));

                area.MouseDownAt(outside);
                area.MouseUpAt(outside);
                Assert.False(box.Selected);
                area.MouseDownAt(inside);
                area.MouseUpAt(inside);
                Assert.True(box.Selected);
                area.ClearSelection();

                area.GridsVisible = 16;
                using (Bitmap bmp = new Bitmap(area.Width, area.Height))
                {
                    area.DrawToBitmap(bmp, new Rectangle(Point.Empty, area.Size));
                    Color fill = bmp.GetPixel(inside.X, inside.Y);
                    Assert.True(fill.GetBrightness() < 0.5f, "element drawn at zoomed position");
                    Color grid = bmp.GetPixel(origin.X + (int)(16 * 1.4f), origin.Y + 5);
                    Color paper = bmp.GetPixel(origin.X + (int)(24 * 1.4f), origin.Y + 5);
                    Assert.NotEqual(paper.ToArgb(), grid.ToArgb());
                    // ruler ticks above the page: some dark pixel in the top band
                    bool tick = Enumerable.Range(origin.X, 200).Any(x => bmp.GetPixel(x, 15).GetBrightness() < 0.6f);
                    Assert.True(tick, "ruler drawn");
                }
            }
        }

        // J9/J10 at the canvas: Save2XML then LoadFromXML into a new DrawArea gives the same label.
        [Fact]
        public void SaveThenLoadGivesSameLabel()
        {
            string xml;
            using (CanvasHost host = new CanvasHost())
            {
                TestDrawArea area = host.Area;
                area.PictureArea.PageSetting = new PageSetting { LabelWidth = 2, LabelHeight = 1, Unit = "inch", Note = 25.4m, URLNumber = 3 };
                area.PictureArea.AreaSize = new Size(406, 203);
                area.PictureArea.rotion = 90;
                area.RulerUnit("inch");
                host.AddRectangle(10, 10, 50, 20);
                area.SetTool(DrawToolType.WinText);
                area.Click(new Point(80, 40));
                area.SetTool(DrawToolType.GeneralBarcode);
                area.Click(new Point(20, 100));
                xml = area.Xml();
            }
            using (CanvasHost other = new CanvasHost())
            {
                TestDrawArea area = other.Area;
                using (MemoryStream stream = new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml)))
                    area.LoadFromXML(stream);
                Assert.Equal(new Size(406, 203), area.PictureArea.AreaSize);
                Assert.Same(area.PictureArea, area.pictureArea);
                Assert.Equal("inch", area.PictureArea.PageSetting.Unit);
                Assert.Equal(90, area.PictureArea.rotion);
                Assert.Equal(3, area.GraphicsList.Count);
                Assert.False(area.CanUndo);
                Assert.Equal(xml, area.Xml());
            }
        }

        // Double-click hands the element under the mouse to its OnDoubleClick; a change it makes enters the history.
        [Fact]
        public void DoubleClickCallsElementAndIsUndoable()
        {
            using (CanvasHost host = new CanvasHost())
            {
                TestDrawArea area = host.Area;
                ProbeRectangle probe = new ProbeRectangle();
                area.GraphicsList.Add(probe);
                area.DoubleClickAt(area.ForwardTrack(new Point(20, 20)));
                Assert.Same(area, probe.DoubleClickedOn);
                Assert.Equal(new Point(20, 10), probe.GetBoundingBox().Location);
                Assert.True(area.CanUndo);
            }
        }

        // A table's change reported through TableSerializer.AddCommandToHistoryEvent is undoable.
        [Fact]
        public void TableCommandEntersHistory()
        {
            using (CanvasHost host = new CanvasHost())
            {
                TestDrawArea area = host.Area;
                DrawRectangle r = host.AddRectangle(10, 10, 30, 30);
                string before = area.Xml();
                TableSerializer.AddCommandToHistoryEvent(() => r.Move(5, 0));
                Assert.True(area.CanUndo);
                area.Undo();
                Assert.Equal(before, area.Xml());
            }
        }

        private class ProbeRectangle : DrawRectangle
        {
            public DrawArea DoubleClickedOn;

            public ProbeRectangle() : base(10, 10, 40, 40) { }

            public override void OnDoubleClick(DrawArea drawArea, MouseEventArgs e)
            {
                DoubleClickedOn = drawArea;
                Move(10, 0);
            }
        }
    }

    [CollectionDefinition("Canvas", DisableParallelization = true)]
    public class CanvasCollection
    {
    }
}
