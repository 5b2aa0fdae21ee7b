using System;
using System.Net;
using Tools;

namespace NorviTra
{
    public partial class MainForm
    {
        /// <summary>
        /// 当前程序版本（设置文件里的版本号）
        /// </summary>
        private string CurrentVersion
        {
            get { return MultiLingual.Default.VersionNumber; }
        }

        /// <summary>
        /// 空闲时按文档、撤销和选择状态启用按钮
        /// </summary>
        private void Application_OnIdle(object sender, EventArgs e)
        {
            SetStateOfControl();
        }

        /// <summary>
        /// 第一次添加图元时的操作引导
        /// </summary>
        private void ShowAddElementGuide(object sender, EventArgs e)
        {
            try
            {
                AddNavigationAction();
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("MainForm-barcode_Click", ex.Message);
            }
        }

        /// <summary>
        /// 启动时没有要打开的文件：新建标签
        /// </summary>
        private void PageSet()
        {
            but_BarButtonNew_Click(null, null);
        }

        /// <summary>
        /// 后台检查：定时刷新打开的标签里引用其他图元的数据源
        /// </summary>
        private void RefreshDataSourceLoop()
        {
            refreshDataSourceTicket();
        }

        /// <summary>
        /// 上报启动的页面访问日志
        /// </summary>
        private void AnalysisLog()
        {
            try
            {
                string data = BuildJsonData(LogHelper.sn, "MainForm", PublicTool.HeplerClass.Post.CloudUserid);
                using (HttpWebResponse response = PostData(MultiLingual.Default.ServerUrl + "/api/tem.app_public/analysisLog", data))
                {
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("MainForm-AnalysisLog", ex.Message);
            }
        }
    }
}
