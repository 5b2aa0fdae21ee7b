using System;
using System.Drawing;
using System.Windows.Forms;

namespace DrawToolLib
{
    /// <summary>
    /// 创建图元的工具：单击放下图元；可拖动大小的图元（形状、线条）拖出大小
    /// </summary>
    public class ToolObject : Tool
    {
        // 单击（没有拖动）时形状和线条的默认大小
        private const int DefaultSize = 80;
        private const int MinimumDrag = 3;

        private Func<Point, DrawObject> creator;
        private bool sizeByDrag;
        private DrawObject newObject;
        private Point startPoint;

        /// <param name="creator">在页面坐标处创建新图元</param>
        /// <param name="sizeByDrag">拖动右下控制点决定大小</param>
        public ToolObject(Func<Point, DrawObject> creator, bool sizeByDrag)
        {
            this.creator = creator;
            this.sizeByDrag = sizeByDrag;
        }

        public override void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
        {
            if (e.Button != MouseButtons.Left)
                return;
            startPoint = drawArea.BackTrackMouse(e.Location);
            newObject = creator(startPoint);
            drawArea.GraphicsList.UnselectAll();
            drawArea.GraphicsList.Add(newObject);
            newObject.SetSelected(true);
            newObject.SetFirstSelected(true);
            drawArea.Capture = true;
            drawArea.Refresh();
        }

        public override void OnMouseMove(DrawArea drawArea, MouseEventArgs e)
        {
            drawArea.Cursor = Cursors.Cross;
            if (e.Button != MouseButtons.Left || newObject == null || !sizeByDrag)
                return;
            newObject.MoveHandleTo(drawArea.BackTrackMouse(e.Location), GetSizeHandle(newObject));
            drawArea.Refresh();
        }

        public override void OnMouseUp(DrawArea drawArea, MouseEventArgs e)
        {
            if (newObject == null)
                return;
            if (sizeByDrag)
            {
                Point point = drawArea.BackTrackMouse(e.Location);
                if (Math.Abs(point.X - startPoint.X) < MinimumDrag && Math.Abs(point.Y - startPoint.Y) < MinimumDrag)
                    point = new Point(startPoint.X + DefaultSize, startPoint.Y + DefaultSize);
                newObject.MoveHandleTo(point, GetSizeHandle(newObject));
                newObject.Normalize();
            }
            newObject = null;
            drawArea.Capture = false;
            drawArea.ActiveTool = DrawToolType.Pointer;
            drawArea.OnSelectionChanged();
            drawArea.Refresh();
        }

        /// <summary>
        /// Esc：丢弃正在拖出的图元
        /// </summary>
        public override void OnCancel(DrawArea drawArea)
        {
            if (newObject == null)
                return;
            drawArea.GraphicsList.ToList().Remove(newObject);
            newObject = null;
            drawArea.Capture = false;
        }

        /// <summary>
        /// 拖动大小用的控制点：线条是终点，其他是右下角
        /// </summary>
        private static int GetSizeHandle(DrawObject obj)
        {
            return obj.HandleCount == 2 ? 2 : 5;
        }
    }
}
