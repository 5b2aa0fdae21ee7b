using System.Drawing;

namespace DrawToolLib
{
    /// <summary>
    /// 绘图库图片资源（用代码画出的空白图）
    /// </summary>
    public class DrawResource
    {
        private static Bitmap symeDexError;

        /// <summary>
        /// 条码数据错误标记（32×32 空白白色图）
        /// </summary>
        public static Bitmap symeDex_Error
        {
            get
            {
                if (symeDexError == null)
                {
                    Bitmap bmp = new Bitmap(32, 32);
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.Clear(Color.White);
                    }
                    symeDexError = bmp;
                }
                return symeDexError;
            }
        }
    }
}
