using System.Collections.Generic;
using System.Drawing;

namespace NorviTra.Properties
{
    /// <summary>
    /// 程序的图片资源。原图不在仓库里：这里是按名字生成的空白占位图。
    /// </summary>
    internal static class Resources
    {
        private static readonly Dictionary<string, Bitmap> images = new Dictionary<string, Bitmap>();

        private static Bitmap Blank(string name, int width, int height)
        {
            lock (images)
            {
                Bitmap bitmap;
                if (!images.TryGetValue(name, out bitmap))
                {
                    bitmap = new Bitmap(width, height);
                    using (Graphics g = Graphics.FromImage(bitmap))
                    {
                        g.Clear(Color.Transparent);
                    }
                    images[name] = bitmap;
                }
                return bitmap;
            }
        }

        internal static Bitmap NorviTra_Logo { get { return Blank("NorviTra_Logo", 160, 40); } }
        internal static Bitmap NorviTra_Logo_iDPRT { get { return Blank("NorviTra_Logo_iDPRT", 160, 40); } }
        internal static Bitmap RulerHS { get { return Blank("RulerHS", 16, 16); } }
        internal static Bitmap RulerHS_Grayed { get { return Blank("RulerHS_Grayed", 16, 16); } }
        internal static Bitmap grid_Toggle { get { return Blank("grid_Toggle", 16, 16); } }
        internal static Bitmap grid_Toggle_grayed { get { return Blank("grid_Toggle_grayed", 16, 16); } }
        internal static Bitmap NorviTra_Unlogin { get { return Blank("NorviTra_Unlogin", 32, 32); } }
        internal static Bitmap NorviTra_IsVIP { get { return Blank("NorviTra_IsVIP", 32, 16); } }
        internal static Bitmap NorviTra_NoVIP { get { return Blank("NorviTra_NoVIP", 32, 16); } }
        internal static Bitmap NorviTra_Login { get { return Blank("NorviTra_Login", 32, 32); } }
        internal static Bitmap NorviTra_Search { get { return Blank("NorviTra_Search", 16, 16); } }
    }
}
