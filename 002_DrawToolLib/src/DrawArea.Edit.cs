using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Xml;

namespace DrawToolLib
{
    /// <summary>
    /// 画布的编辑：选择、删除、剪贴板、撤销/重做、对齐
    /// </summary>
    public partial class DrawArea
    {
        // 复制的图元（序列化的 GraphicsList），程序内共用
        private static byte[] clipboardData;

        // 正在进行的修改开始前的快照
        private GraphicsSnapshot pendingBefore;

        #region 选择
        public void SelectAll()
        {
            graphicsList.SelectAll();
            OnSelectionChanged();
            Refresh();
        }

        public void ClearSelection()
        {
            graphicsList.UnselectAll();
            OnSelectionChanged();
            Refresh();
        }

        /// <summary>
        /// 只选中列表中 index 处的图元（资源管理器点击）
        /// </summary>
        public void ChangeSelection(int index)
        {
            DrawObject obj = graphicsList[index];
            if (obj == null)
                return;
            graphicsList.UnselectAll();
            obj.SetSelected(true);
            obj.SetFirstSelected(true);
            OnSelectionChanged();
            Refresh();
        }
        #endregion

        #region 编辑
        public void DeleteSelection()
        {
            RecordChange(() =>
            {
                if (graphicsList.DeleteSelection())
                    graphicsList.RefreshRFIDControl(zoom);
            });
            OnSelectionChanged();
        }

        public void CutSelection()
        {
            if (graphicsList.SelectionCount == 0)
                return;
            CopySelection();
            DeleteSelection();
        }

        /// <summary>
        /// 复制选中的图元
        /// </summary>
        public void CopySelection()
        {
            if (graphicsList.SelectionCount == 0)
                return;
            using (MemoryStream stream = new MemoryStream())
            {
                new BinaryFormatter().Serialize(stream, graphicsList.SelectionList);
                clipboardData = stream.ToArray();
            }
        }

        /// <summary>
        /// 粘贴复制的图元（错开位置），并选中它们
        /// </summary>
        public void PasteSelection()
        {
            if (clipboardData == null)
                return;
            GraphicsList pasted;
            using (MemoryStream stream = new MemoryStream(clipboardData))
            {
                pasted = (GraphicsList)new BinaryFormatter().Deserialize(stream);
            }
            List<DrawObject> objects = new List<DrawObject>(pasted.ToList());
            RecordChange(() =>
            {
                graphicsList.UnselectAll();
                graphicsList.AddList(objects);
                foreach (DrawObject obj in objects)
                    obj.SetSelected(true);
                if (objects.Count > 0)
                    objects[0].SetFirstSelected(true);
            });
            OnSelectionChanged();
        }

        /// <summary>
        /// 方向键移动选中的图元
        /// </summary>
        public void MoveObject(int dx, int dy)
        {
            if (graphicsList.SelectionCount == 0)
                return;
            RecordChange(() => graphicsList.Move(dx, dy));
        }

        /// <summary>
        /// 改变图元的层次（资源管理器拖动）
        /// </summary>
        public void ZmoveObject(int sourceIndex, int destIndex)
        {
            RecordChange(() => graphicsList.MoveObject(sourceIndex, destIndex));
        }

        /// <summary>
        /// 把属性值赋给选中的图元
        /// </summary>
        public void ApplyProperties(string key, object value)
        {
            RecordChange(() => graphicsList.ApplyProperties(key, value));
        }
        #endregion

        #region 撤销/重做
        public void Undo()
        {
            EndChange();
            undoManager.Undo();
        }

        public void Redo()
        {
            EndChange();
            undoManager.Redo();
        }

        public void ClearHistory()
        {
            pendingBefore = null;
            undoManager.ClearHistory();
        }

        /// <summary>
        /// 表格的修改进入历史：change 执行修改
        /// </summary>
        private void AddTableCommand(Action change)
        {
            RecordChange(change);
        }

        /// <summary>
        /// 执行 change，内容有变化时记入历史
        /// </summary>
        private void RecordChange(Action change)
        {
            BeginChange();
            try
            {
                change();
            }
            finally
            {
                EndChange();
                Refresh();
            }
        }

        /// <summary>
        /// 记下修改开始前的快照
        /// </summary>
        private void BeginChange()
        {
            EndChange();
            pendingBefore = TakeSnapshot();
        }

        /// <summary>
        /// 与开始前的快照比较，有变化时记入历史
        /// </summary>
        private void EndChange()
        {
            if (pendingBefore == null)
                return;
            GraphicsSnapshot before = pendingBefore;
            pendingBefore = null;
            GraphicsSnapshot after = TakeSnapshot();
            if (after.Xml != before.Xml)
            {
                undoManager.AddCommandToHistory(new CommandChangeState(before, after));
                SetDirty();
            }
        }

        /// <summary>
        /// 图元列表的快照
        /// </summary>
        private GraphicsSnapshot TakeSnapshot()
        {
            XmlDocument doc = new XmlDocument();
            XmlElement root = doc.CreateElement("Snapshot");
            doc.AppendChild(root);
            graphicsList.SaveToXML(root, pictureArea.AreaSize);
            List<int> selection = new List<int>();
            int first = -1;
            for (int i = 0; i < graphicsList.Count; i++)
            {
                if (graphicsList[i].Selected)
                    selection.Add(i);
                if (graphicsList[i].Selected && graphicsList[i].FirstSelected)
                    first = i;
            }
            return new GraphicsSnapshot(doc.OuterXml, selection, first);
        }

        /// <summary>
        /// 恢复快照（撤销/重做），保留同一个 GraphicsList 对象
        /// </summary>
        internal void RestoreSnapshot(GraphicsSnapshot snapshot)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(snapshot.Xml);
            GraphicsList restored = new GraphicsList();
            restored.LoadFromXML(doc.DocumentElement, this);
            List<DrawObject> objects = graphicsList.ToList();
            objects.Clear();
            objects.AddRange(restored.ToList());
            foreach (int index in snapshot.Selection)
            {
                if (index < objects.Count)
                    objects[index].SetSelected(true);
            }
            if (snapshot.FirstSelected >= 0 && snapshot.FirstSelected < objects.Count)
                objects[snapshot.FirstSelected].SetFirstSelected(true);
            SetDirty();
            OnSelectionChanged();
            Refresh();
        }
        #endregion

        #region 对齐
        /// <summary>
        /// 选中的图元；anchor 为第一个选中的图元（对齐的基准）
        /// </summary>
        private List<DrawObject> GetSelection(out DrawObject anchor)
        {
            List<DrawObject> selection = graphicsList.Selection.ToList();
            anchor = selection.FirstOrDefault(o => o.FirstSelected);
            if (anchor == null && selection.Count > 0)
                anchor = selection[0];
            return selection;
        }

        /// <summary>
        /// 以第一个选中的图元为基准移动其他未锁定的图元
        /// </summary>
        private void AlignTo(Func<Rectangle, Rectangle, Point> offset)
        {
            if (!CanAlign)
                return;
            DrawObject anchor;
            List<DrawObject> selection = GetSelection(out anchor);
            Rectangle a = anchor.GetBoundingBox();
            RecordChange(() =>
            {
                foreach (DrawObject obj in selection)
                {
                    if (obj == anchor || obj.Lock)
                        continue;
                    Point d = offset(a, obj.GetBoundingBox());
                    if (d.X != 0 || d.Y != 0)
                        obj.Move(d.X, d.Y);
                }
            });
        }

        public void AlignLeft()
        {
            AlignTo((a, r) => new Point(a.Left - r.Left, 0));
        }

        public void AlignRight()
        {
            AlignTo((a, r) => new Point(a.Right - r.Right, 0));
        }

        public void AlignTop()
        {
            AlignTo((a, r) => new Point(0, a.Top - r.Top));
        }

        public void AlignBottom()
        {
            AlignTo((a, r) => new Point(0, a.Bottom - r.Bottom));
        }

        /// <summary>
        /// 水平中线对齐（中心的 Y 相同）
        /// </summary>
        public void AlignHCenter()
        {
            AlignTo((a, r) => new Point(0, (a.Top + a.Height / 2) - (r.Top + r.Height / 2)));
        }

        /// <summary>
        /// 垂直中线对齐（中心的 X 相同）
        /// </summary>
        public void AlignVCenter()
        {
            AlignTo((a, r) => new Point((a.Left + a.Width / 2) - (r.Left + r.Width / 2), 0));
        }

        public void SameWidth()
        {
            SameSize(true);
        }

        public void SameHeight()
        {
            SameSize(false);
        }

        /// <summary>
        /// 其他图元取第一个选中图元的宽度或高度，左上角不动
        /// </summary>
        private void SameSize(bool width)
        {
            if (!CanAlign)
                return;
            DrawObject anchor;
            List<DrawObject> selection = GetSelection(out anchor);
            Rectangle a = anchor.GetBoundingBox();
            RecordChange(() =>
            {
                foreach (DrawObject obj in selection)
                {
                    if (obj == anchor || obj.Lock)
                        continue;
                    Rectangle r = obj.GetBoundingBox();
                    if (width)
                        SetSize(obj, a.Width, r.Height);
                    else
                        SetSize(obj, r.Width, a.Height);
                }
            });
        }

        /// <summary>
        /// 改变图元大小：有八个控制点的图元拖动右、下控制点，线条改变矩形（保持方向）
        /// </summary>
        private static void SetSize(DrawObject obj, int width, int height)
        {
            Rectangle r = obj.GetBoundingBox();
            if (obj.HandleCount >= 8)
            {
                if (width != r.Width)
                    obj.MoveHandleTo(new Point(r.Left + width, r.Top + r.Height / 2), 4);
                if (height != r.Height)
                    obj.MoveHandleTo(new Point(r.Left + width / 2, r.Top + height), 6);
                obj.Normalize();
            }
            else
            {
                Rectangle rect = obj.Rectangle;
                int w = rect.Width < 0 ? -width : width;
                int h = rect.Height < 0 ? -height : height;
                int x = rect.Width < 0 ? r.Left + width : r.Left;
                int y = rect.Height < 0 ? r.Top + height : r.Top;
                obj.Rectangle = new Rectangle(x, y, w, h);
            }
        }

        /// <summary>
        /// 水平等间距：最左和最右的图元不动
        /// </summary>
        public void SpaceAcross()
        {
            Space(true);
        }

        /// <summary>
        /// 垂直等间距：最上和最下的图元不动
        /// </summary>
        public void SpaceDown()
        {
            Space(false);
        }

        private void Space(bool across)
        {
            if (!CanAlign)
                return;
            DrawObject anchor;
            List<DrawObject> selection = GetSelection(out anchor);
            selection = selection.OrderBy(o => across ? o.GetBoundingBox().Left : o.GetBoundingBox().Top).ToList();
            Rectangle first = selection[0].GetBoundingBox();
            Rectangle last = selection[selection.Count - 1].GetBoundingBox();
            int start = across ? first.Left : first.Top;
            int end = across ? last.Right : last.Bottom;
            int total = selection.Sum(o => across ? o.GetBoundingBox().Width : o.GetBoundingBox().Height);
            double gap = (double)(end - start - total) / (selection.Count - 1);
            RecordChange(() =>
            {
                double position = start;
                foreach (DrawObject obj in selection)
                {
                    Rectangle r = obj.GetBoundingBox();
                    int target = (int)Math.Round(position);
                    if (!obj.Lock)
                    {
                        if (across)
                            obj.Move(target - r.Left, 0);
                        else
                            obj.Move(0, target - r.Top);
                    }
                    position += (across ? r.Width : r.Height) + gap;
                }
            });
        }

        /// <summary>
        /// 选中的图元在标签上水平居中
        /// </summary>
        public void AlignHorizontally()
        {
            CenterOnLabel(true);
        }

        /// <summary>
        /// 选中的图元在标签上垂直居中
        /// </summary>
        public void AlignVerticalCenter()
        {
            CenterOnLabel(false);
        }

        private void CenterOnLabel(bool horizontally)
        {
            if (!CanAlign1)
                return;
            Size area = pictureArea.AreaSize;
            List<DrawObject> selection = graphicsList.Selection.ToList();
            RecordChange(() =>
            {
                foreach (DrawObject obj in selection)
                {
                    if (obj.Lock)
                        continue;
                    Rectangle r = obj.GetBoundingBox();
                    if (horizontally)
                        obj.Move((area.Width - r.Width) / 2 - r.Left, 0);
                    else
                        obj.Move(0, (area.Height - r.Height) / 2 - r.Top);
                }
            });
        }
        #endregion
    }
}
