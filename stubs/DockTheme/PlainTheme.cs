// Stands in for the DockPanelSuite theme packages (DockPanelSuite.ThemeVS2005/2012/2015), which no registry here serves.
// DockPanelSuite 3.x needs a theme whose every factory is set; this plain theme gives each the simplest working part:
// a tab strip, a caption with the pane's text, dock windows, splitters, auto-hide strip/window and drag indicators.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WeifenLuo.WinFormsUI.Docking
{
    public class PlainTheme : ThemeBase
    {
        public PlainTheme()
        {
            Skin = new DockPanelSkin();
            PlainFactory factory = new PlainFactory();
            Extender.DockPaneCaptionFactory = factory;
            Extender.DockPaneStripFactory = factory;
            Extender.DockPaneFactory = factory;
            Extender.AutoHideStripFactory = factory;
            Extender.AutoHideWindowFactory = factory;
            Extender.DockPaneSplitterControlFactory = factory;
            Extender.WindowSplitterControlFactory = factory;
            Extender.DockWindowFactory = factory;
            Extender.PaneIndicatorFactory = factory;
            Extender.PanelIndicatorFactory = factory;
            Extender.DockOutlineFactory = factory;
            Extender.DockIndicatorFactory = factory;
        }
    }

    internal class PlainFactory :
        DockPanelExtender.IDockPaneCaptionFactory,
        DockPanelExtender.IDockPaneStripFactory,
        DockPanelExtender.IDockPaneFactory,
        DockPanelExtender.IAutoHideStripFactory,
        DockPanelExtender.IAutoHideWindowFactory,
        DockPanelExtender.IDockPaneSplitterControlFactory,
        DockPanelExtender.IWindowSplitterControlFactory,
        DockPanelExtender.IDockWindowFactory,
        DockPanelExtender.IPaneIndicatorFactory,
        DockPanelExtender.IPanelIndicatorFactory,
        DockPanelExtender.IDockOutlineFactory,
        DockPanelExtender.IDockIndicatorFactory
    {
        public DockPaneCaptionBase CreateDockPaneCaption(DockPane pane) { return new PlainCaption(pane); }
        public DockPaneStripBase CreateDockPaneStrip(DockPane pane) { return new PlainStrip(pane); }
        public DockPane CreateDockPane(IDockContent content, DockState visibleState, bool show) { return new PlainPane(content, visibleState, show); }
        public DockPane CreateDockPane(IDockContent content, FloatWindow floatWindow, bool show) { return new PlainPane(content, floatWindow, show); }
        public DockPane CreateDockPane(IDockContent content, DockPane previousPane, DockAlignment alignment, double proportion, bool show) { return new PlainPane(content, previousPane, alignment, proportion, show); }
        public DockPane CreateDockPane(IDockContent content, Rectangle floatWindowBounds, bool show) { return new PlainPane(content, floatWindowBounds, show); }
        public AutoHideStripBase CreateAutoHideStrip(DockPanel panel) { return new PlainAutoHideStrip(panel); }
        public DockPanel.AutoHideWindowControl CreateAutoHideWindow(DockPanel panel) { return new PlainAutoHideWindow(panel); }
        public DockPane.SplitterControlBase CreateSplitterControl(DockPane pane) { return new PlainPaneSplitter(pane); }
        public SplitterBase CreateSplitterControl(ISplitterHost host) { return new PlainWindowSplitter(host); }
        public DockWindow CreateDockWindow(DockPanel dockPanel, DockState dockState) { return new PlainDockWindow(dockPanel, dockState); }
        public DockPanel.IPaneIndicator CreatePaneIndicator(ThemeBase theme) { return new PlainPaneIndicator(); }
        public DockPanel.IPanelIndicator CreatePanelIndicator(DockStyle style, ThemeBase theme) { return new PlainPanelIndicator(style); }
        public DockOutlineBase CreateDockOutline() { return new PlainOutline(); }
        public DockPanel.DockDragHandler.DockIndicator CreateDockIndicator(DockPanel.DockDragHandler dockDragHandler) { return new DockPanel.DockDragHandler.DockIndicator(dockDragHandler); }
    }

    /// <summary>
    /// Pane that keeps DockPanel.ActiveDocument/ActiveContent in step with the content it shows. On Windows the dock
    /// panel follows the focus by a Win32 hook; on Mono that hook is off and the active document is only worked out again
    /// when a layout is resumed, so a document shown (or a tab clicked) afterwards would not become the active document.
    /// </summary>
    internal class PlainPane : DockPane
    {
        private static readonly bool OnMono = Type.GetType("Mono.Runtime") != null;

        public PlainPane(IDockContent content, DockState visibleState, bool show) : base(content, visibleState, show) { }
        public PlainPane(IDockContent content, FloatWindow floatWindow, bool show) : base(content, floatWindow, show) { }
        public PlainPane(IDockContent content, DockPane previousPane, DockAlignment alignment, double proportion, bool show) : base(content, previousPane, alignment, proportion, show) { }
        public PlainPane(IDockContent content, Rectangle floatWindowBounds, bool show) : base(content, floatWindowBounds, show) { }

        public override IDockContent ActiveContent
        {
            get { return base.ActiveContent; }
            set
            {
                bool changed = base.ActiveContent != value;
                base.ActiveContent = value;
                if (changed && OnMono && DockPanel != null)
                {
                    // resuming the outermost layout suspension makes the dock panel refresh its active window
                    DockPanel.SuspendLayout(true);
                    DockPanel.ResumeLayout(true, true);
                }
            }
        }
    }

    /// <summary>Caption of a tool window pane: its text on a plain bar.</summary>
    internal class PlainCaption : DockPaneCaptionBase
    {
        public PlainCaption(DockPane pane) : base(pane)
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        protected override int MeasureHeight()
        {
            return SystemInformation.MenuFont.Height + 6;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Color back = DockPane.IsActivated ? SystemColors.ActiveCaption : SystemColors.Control;
            using (Brush brush = new SolidBrush(back))
                e.Graphics.FillRectangle(brush, ClientRectangle);
            TextRenderer.DrawText(e.Graphics, DockPane.CaptionText, SystemInformation.MenuFont,
                new Rectangle(4, 0, Width - 4, Height), SystemColors.ControlText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis);
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }
    }

    /// <summary>Tab strip: one tab a content, left to right; the active tab is drawn raised; documents get a close button (×) at the right.</summary>
    internal class PlainStrip : DockPaneStripBase
    {
        public PlainStrip(DockPane pane) : base(pane)
        {
            SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.AllPaintingInWmPaint, true);
        }

        private Font TabFont
        {
            get { return SystemInformation.MenuFont; }
        }

        protected override int MeasureHeight()
        {
            if (Appearance == DockPane.AppearanceStyle.ToolWindow && Tabs.Count <= 1)
                return 0;
            return TabFont.Height + 8;
        }

        private Rectangle TabRectangle(int index)
        {
            int x = 0;
            for (int i = 0; i < Tabs.Count; i++)
            {
                int width = TextRenderer.MeasureText(Tabs[i].Content.DockHandler.TabText ?? "", TabFont).Width + 16;
                if (i == index)
                    return new Rectangle(x, 0, width, Height);
                x += width;
            }
            return Rectangle.Empty;
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            return TabRectangle(Tabs.IndexOf(tab));
        }

        protected override int HitTest(Point point)
        {
            for (int i = 0; i < Tabs.Count; i++)
            {
                if (TabRectangle(i).Contains(point))
                    return i;
            }
            return -1;
        }

        public override GraphicsPath GetOutline(int index)
        {
            GraphicsPath path = new GraphicsPath();
            Rectangle rect = index >= 0 && index < Tabs.Count ? TabRectangle(index) : ClientRectangle;
            path.AddRectangle(RectangleToScreen(rect));
            return path;
        }

        protected override void EnsureTabVisible(IDockContent content)
        {
            Invalidate();
        }

        protected override void OnRefreshChanges()
        {
            Invalidate();
        }

        private Rectangle CloseButtonRectangle
        {
            get
            {
                if (Appearance != DockPane.AppearanceStyle.Document || Tabs.Count == 0)
                    return Rectangle.Empty;
                return new Rectangle(Width - Height, 0, Height, Height);
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left && CloseButtonRectangle.Contains(e.Location) && DockPane.ActiveContent != null)
                DockPane.ActiveContent.DockHandler.Close();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            e.Graphics.FillRectangle(SystemBrushes.ControlDark, ClientRectangle);
            Rectangle close = CloseButtonRectangle;
            if (!close.IsEmpty)
                TextRenderer.DrawText(e.Graphics, "×", TabFont, close, SystemColors.ControlLightLight,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter);
            for (int i = 0; i < Tabs.Count; i++)
            {
                Rectangle rect = TabRectangle(i);
                bool active = Tabs[i].Content == DockPane.ActiveContent;
                e.Graphics.FillRectangle(active ? SystemBrushes.Window : SystemBrushes.Control, rect.X, rect.Y + (active ? 0 : 2), rect.Width - 1, rect.Height);
                TextRenderer.DrawText(e.Graphics, Tabs[i].Content.DockHandler.TabText, TabFont, rect, SystemColors.ControlText,
                    TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
            }
        }
    }

    /// <summary>Strip for auto-hidden contents; the designer hides none, so it shows no tabs.</summary>
    internal class PlainAutoHideStrip : AutoHideStripBase
    {
        public PlainAutoHideStrip(DockPanel panel) : base(panel) { }

        private bool HasTabs
        {
            get { return PanesTop.Count + PanesBottom.Count + PanesLeft.Count + PanesRight.Count > 0; }
        }

        /// <summary>
        /// The strip covers the whole dock panel and is cut to its tabs by a region, which Mono does not apply
        /// to child controls: with nothing auto-hidden it is hidden so the windows under it show.
        /// </summary>
        protected override void OnRefreshChanges()
        {
            base.OnRefreshChanges();
            Visible = HasTabs;
        }

        protected override void OnLayout(LayoutEventArgs levent)
        {
            base.OnLayout(levent);
            Visible = HasTabs;
        }

        protected override int MeasureHeight()
        {
            return SystemInformation.MenuFont.Height + 6;
        }

        protected override Rectangle GetTabBounds(Tab tab)
        {
            return Rectangle.Empty;
        }

        protected override IDockContent HitTest(Point point)
        {
            return null;
        }
    }

    internal class PlainAutoHideWindow : DockPanel.AutoHideWindowControl
    {
        public PlainAutoHideWindow(DockPanel panel) : base(panel) { }
    }

    internal class PlainPaneSplitter : DockPane.SplitterControlBase
    {
        public PlainPaneSplitter(DockPane pane) : base(pane) { }
    }

    internal class PlainWindowSplitter : SplitterBase
    {
        public PlainWindowSplitter(ISplitterHost host) { }

        protected override int SplitterSize
        {
            get { return 4; }
        }
    }

    internal class PlainDockWindow : DockWindow
    {
        public PlainDockWindow(DockPanel dockPanel, DockState dockState) : base(dockPanel, dockState) { }
    }

    /// <summary>Cross of five squares (top, left, centre, right, bottom) shown over a pane while a window is dragged.</summary>
    internal class PlainPaneIndicator : Control, DockPanel.IPaneIndicator
    {
        private const int Cell = 24;
        private DockStyle status = DockStyle.None;

        public PlainPaneIndicator()
        {
            Size = new Size(Cell * 3, Cell * 3);
            GraphicsPath path = new GraphicsPath();
            foreach (Rectangle rect in Cells())
                path.AddRectangle(rect);
            Region = new Region(path);
            DisplayingGraphicsPath = path;
        }

        private static Rectangle[] Cells()
        {
            return new Rectangle[]
            {
                new Rectangle(Cell, 0, Cell, Cell), new Rectangle(0, Cell, Cell, Cell), new Rectangle(Cell, Cell, Cell, Cell),
                new Rectangle(Cell * 2, Cell, Cell, Cell), new Rectangle(Cell, Cell * 2, Cell, Cell)
            };
        }

        private static readonly DockStyle[] CellStyles = { DockStyle.Top, DockStyle.Left, DockStyle.Fill, DockStyle.Right, DockStyle.Bottom };

        public GraphicsPath DisplayingGraphicsPath { get; private set; }

        public DockStyle Status
        {
            get { return status; }
            set { status = value; Invalidate(); }
        }

        public DockStyle HitTest(Point pt)
        {
            if (!Visible)
                return DockStyle.None;
            Point client = PointToClient(pt);
            Rectangle[] cells = Cells();
            for (int i = 0; i < cells.Length; i++)
            {
                if (cells[i].Contains(client))
                    return CellStyles[i];
            }
            return DockStyle.None;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            Rectangle[] cells = Cells();
            for (int i = 0; i < cells.Length; i++)
            {
                e.Graphics.FillRectangle(CellStyles[i] == status ? SystemBrushes.Highlight : SystemBrushes.ControlLight, cells[i]);
                e.Graphics.DrawRectangle(SystemPens.ControlDark, cells[i].X, cells[i].Y, cells[i].Width - 1, cells[i].Height - 1);
            }
        }
    }

    /// <summary>Square at an edge of the dock panel shown while a window is dragged.</summary>
    internal class PlainPanelIndicator : Control, DockPanel.IPanelIndicator
    {
        private readonly DockStyle dockStyle;
        private DockStyle status = DockStyle.None;

        public PlainPanelIndicator(DockStyle style)
        {
            dockStyle = style;
            Size = new Size(24, 24);
        }

        public DockStyle Status
        {
            get { return status; }
            set { status = value; Invalidate(); }
        }

        public DockStyle HitTest(Point pt)
        {
            return Visible && ClientRectangle.Contains(PointToClient(pt)) ? dockStyle : DockStyle.None;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.FillRectangle(status == dockStyle ? SystemBrushes.Highlight : SystemBrushes.ControlLight, ClientRectangle);
            e.Graphics.DrawRectangle(SystemPens.ControlDark, 0, 0, Width - 1, Height - 1);
        }
    }

    /// <summary>Outline of a drag target: nothing is drawn, the drop still docks where the indicators say.</summary>
    internal class PlainOutline : DockOutlineBase
    {
        protected override void OnShow()
        {
        }

        protected override void OnClose()
        {
        }
    }
}
