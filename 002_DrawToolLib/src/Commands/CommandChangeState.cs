using System.Collections.Generic;

namespace DrawToolLib
{
    /// <summary>
    /// 画布内容的快照：图元列表的 XML 和选中的图元序号
    /// </summary>
    public class GraphicsSnapshot
    {
        public GraphicsSnapshot(string xml, List<int> selection, int firstSelected)
        {
            Xml = xml;
            Selection = selection;
            FirstSelected = firstSelected;
        }

        public string Xml { get; private set; }

        public List<int> Selection { get; private set; }

        public int FirstSelected { get; private set; }
    }

    /// <summary>
    /// 改变图元列表的命令：保存改变前后的快照
    /// </summary>
    public class CommandChangeState : Command
    {
        private GraphicsSnapshot before;
        private GraphicsSnapshot after;

        public CommandChangeState(GraphicsSnapshot before, GraphicsSnapshot after)
        {
            this.before = before;
            this.after = after;
        }

        public override void Undo(DrawArea drawArea)
        {
            drawArea.RestoreSnapshot(before);
        }

        public override void Redo(DrawArea drawArea)
        {
            drawArea.RestoreSnapshot(after);
        }
    }
}
