using System.Windows.Forms;

namespace DrawToolLib
{
    /// <summary>
    /// 画布上的鼠标工具
    /// </summary>
    public abstract class Tool
    {
        public virtual void OnMouseDown(DrawArea drawArea, MouseEventArgs e)
        {
        }

        public virtual void OnMouseMove(DrawArea drawArea, MouseEventArgs e)
        {
        }

        public virtual void OnMouseUp(DrawArea drawArea, MouseEventArgs e)
        {
        }

        /// <summary>
        /// 取消正在进行的操作（Esc）
        /// </summary>
        public virtual void OnCancel(DrawArea drawArea)
        {
        }
    }
}
