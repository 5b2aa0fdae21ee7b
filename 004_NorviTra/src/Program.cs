using System;
using System.Windows.Forms;

namespace NorviTra
{
    static class Program
    {
        /// <summary>
        /// 程序入口：参数为要打开的标签文件（可省略）
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(args.Length > 0 ? args[0] : ""));
        }
    }
}
