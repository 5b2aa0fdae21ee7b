namespace DrawToolLib
{
    /// <summary>
    /// 文档修改观察者：GraphicsList 被修改时调用 IsDirty（文档管理类继承它）
    /// </summary>
    public class DocumentDirtyObserver
    {
        public virtual void IsDirty(GraphicsList list)
        {
        }
    }
}
