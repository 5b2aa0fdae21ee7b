using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrawToolLib
{
    /// <summary>
    /// 指针工具：点选、Ctrl/Shift 加选、框选、拖动移动、拖动控制点改变大小
    /// </summary>
    public class ToolPointer : Tool
    {
        private enum SelectionMode
        {
            None,
            NetSelection,   // 框选
            Move,           // 移动选中的图元
            Size            // 改变一个图元的大小
        }

        private SelectionMode selectMode = SelectionMode.None;
        private DrawObject resizedObject;
        private int resizedObjectHandle;
        private Point lastPoint;
        private Point startPoint;

        /// <summary>
        /// 框选矩形（页面坐标），没有框选时为空
        /// </summary>
        public Rectangle NetRectangle { get; private set; }

        public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            Point point = drawArea.BackTrackMouse(e.Location);
            GraphicsList list = drawArea.GraphicsList;
            selectMode = SelectionMode.None;
            NetRectangle = Rectangle.Empty;

            // 选中图元的控制点
            foreach (DrawObject obj in list.Selection)
            {
                if (obj.Lock)
                    continue;
                int handleNumber = obj.HitTest(point);
                if (handleNumber > 0)
                {
                    selectMode = SelectionMode.Size;
                    resizedObject = obj;
                    resizedObjectHandle = handleNumber;
                    list.UnselectAll();
                    obj.SetSelected(true);
                    obj.SetFirstSelected(true);
                    break;
                }
            }

            // 图元本身（列表前面的在上层）
            if (selectMode == SelectionMode.None)
            {
                DrawObject hit = drawArea.ObjectAt(point);
                if (hit != null)
                {
                    bool add = (drawArea.ModifierKeysState & (Keys.Control | Keys.Shift)) != 0;
                    if (add)
                    {
                        if (hit.Selected)
                        {
                            hit.UnSelected();
                        }
                        else
                        {
                            bool first = list.SelectionCount == 0;
                            hit.SetSelected(true);
                            if (first)
                                hit.SetFirstSelected(true);
                        }
                    }
                    else if (!hit.Selected)
                    {
                        list.UnselectAll();
                        hit.SetSelected(true);
                        hit.SetFirstSelected(true);
                    }
                    selectMode = hit.Selected ? SelectionMode.Move : SelectionMode.None;
                    drawArea.Cursor = Cursors.SizeAll;
                }
            }

            // 空白处：框选
            if (selectMode == SelectionMode.None && drawArea.ObjectAt(point) == null)
            {
                if ((drawArea.ModifierKeysState & (Keys.Control | Keys.Shift)) == 0)
                    list.UnselectAll();
                selectMode = SelectionMode.NetSelection;
            }

            lastPoint = point;
            startPoint = point;
            drawArea.Capture = true;
            drawArea.OnSelectionChanged();
            drawArea.Refresh();
        }

        public override void OnMouseMove(DrawArea drawArea, MouseEventArgs e)
        {
            Point point = drawArea.BackTrackMouse(e.Location);

            if (e.Button == MouseButtons.None)
            {
                drawArea.Cursor = GetCursor(drawArea, point);
                return;
            }
            if (e.Button != MouseButtons.Left)
                return;

            int dx = point.X - lastPoint.X;
            int dy = point.Y - lastPoint.Y;
            lastPoint = point;

            switch (selectMode)
            {
                case SelectionMode.Size:
                    if (resizedObject != null)
                    {
                        resizedObject.MoveHandleTo(point, resizedObjectHandle);
                        drawArea.Refresh();
                    }
                    break;
                case SelectionMode.Move:
                    if (dx != 0 || dy != 0)
                    {
                        drawArea.GraphicsList.Move(dx, dy);
                        drawArea.Refresh();
                    }
                    break;
                case SelectionMode.NetSelection:
                    NetRectangle = DrawRectangle.GetNormalizedRectangle(
                        new Rectangle(startPoint.X, startPoint.Y, point.X - startPoint.X, point.Y - startPoint.Y));
                    drawArea.Refresh();
                    break;
            }
        }

        public override void OnMouseUp(DrawArea drawArea, MouseEventArgs e)
        {
            if (selectMode == SelectionMode.NetSelection && !NetRectangle.IsEmpty)
            {
                drawArea.GraphicsList.SelectInRectangle(NetRectangle);
                drawArea.OnSelectionChanged();
            }
            if (resizedObject != null)
            {
                resizedObject.Normalize();
                resizedObject = null;
            }
            NetRectangle = Rectangle.Empty;
            selectMode = SelectionMode.None;
            drawArea.Capture = false;
            drawArea.Refresh();
        }

        public override void OnCancel(DrawArea drawArea)
        {
            selectMode = SelectionMode.None;
            resizedObject = null;
            NetRectangle = Rectangle.Empty;
        }

        /// <summary>
        /// 鼠标所在位置的光标：控制点、图元或默认
        /// </summary>
        private Cursor GetCursor(DrawArea drawArea, Point point)
        {
            foreach (DrawObject obj in drawArea.GraphicsList.Selection)
            {
                if (obj.Lock)
                    continue;
                int handleNumber = obj.HitTest(point);
                if (handleNumber > 0)
                    return obj.GetHandleCursor(handleNumber);
            }
            if (drawArea.ObjectAt(point) != null)
                return Cursors.SizeAll;
            return Cursors.Default;
        }
    }
}
