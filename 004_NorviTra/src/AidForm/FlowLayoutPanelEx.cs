/*
 * Raises a callback whenever the wheel scrolls a FlowLayoutPanel downward while its content bottom
 * is already visible.
 */
using System;
using System.Reflection.Emit;
using System.Windows.Forms;

namespace NorviTra.AidForm
{
   static public class FlowLayoutPanelEx
   {
      //在FlowLayoutPanelEx中新增一个插件方法
      static public void RegistScrollToEndEvent(this FlowLayoutPanel flp, EventHandler onScrollToEnd)
      {
         // Each call attaches another handler, and none is removed.
         flp.MouseWheel += new MouseEventHandler((sender, e) =>
         {
            // 滚动滚轮时触发的事件
            if (e.Delta < 0 && flp.DisplayRectangle.Bottom <= flp.ClientSize.Height) //移动条下滚到底
            {
               // Passes the panel as sender and null as the event args.
               if (onScrollToEnd != null) onScrollToEnd(flp, null);
            }
         });//实现控件事件，事件处理自动隔离
      }
   }
}
