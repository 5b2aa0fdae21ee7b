using System;
using PublicTool.HeplerClass;

namespace PublicTool.Forms
{
    /// <summary>
    /// 云端模板：列出用户上传的模板，下载所选模板，Path 为本地文件
    /// </summary>
    public class CloudShareTemplates : TemplateListForm
    {
        private readonly string userId;

        public CloudShareTemplates(string userId)
        {
            this.userId = userId;
        }

        protected override string ListUrl { get { return Post.urlTemplateList; } }
        protected override string UserId { get { return userId; } }
        protected override string LocalFolder { get { return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "CloudTemplate"); } }
        protected override string Title(bool zh) { return zh ? "云端模板" : "Cloud templates"; }
    }
}
