using System.Collections.Generic;

namespace DrawToolLib
{
    /// <summary>
    /// 撤销/重做历史
    /// </summary>
    public class UndoManager
    {
        private DrawArea drawArea;
        private List<Command> historyList = new List<Command>();
        private int nextUndo = -1;

        public UndoManager(DrawArea drawArea)
        {
            this.drawArea = drawArea;
        }

        public bool CanUndo
        {
            get { return nextUndo >= 0 && nextUndo < historyList.Count; }
        }

        public bool CanRedo
        {
            get { return nextUndo + 1 < historyList.Count; }
        }

        public void ClearHistory()
        {
            historyList.Clear();
            nextUndo = -1;
        }

        /// <summary>
        /// 加入新命令，丢弃可重做的部分
        /// </summary>
        public void AddCommandToHistory(Command command)
        {
            if (nextUndo + 1 < historyList.Count)
                historyList.RemoveRange(nextUndo + 1, historyList.Count - nextUndo - 1);
            historyList.Add(command);
            nextUndo = historyList.Count - 1;
        }

        public void Undo()
        {
            if (!CanUndo)
                return;
            historyList[nextUndo].Undo(drawArea);
            nextUndo--;
        }

        public void Redo()
        {
            if (!CanRedo)
                return;
            historyList[nextUndo + 1].Redo(drawArea);
            nextUndo++;
        }
    }
}
