namespace DrawToolLib
{
    /// <summary>
    /// 撤销/重做历史中的一条命令
    /// </summary>
    public abstract class Command
    {
        /// <summary>
        /// 撤销
        /// </summary>
        public abstract void Undo(DrawArea drawArea);

        /// <summary>
        /// 重做
        /// </summary>
        public abstract void Redo(DrawArea drawArea);
    }
}
