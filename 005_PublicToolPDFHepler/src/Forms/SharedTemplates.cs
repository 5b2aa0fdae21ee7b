using System;
using PublicTool.HeplerClass;

namespace PublicTool.Forms
{
    /// <summary>
    /// 共享模板：列出共享模板，下载所选模板，Path 为本地文件
    /// </summary>
    public class SharedTemplates : TemplateListForm
    {
        protected override string ListUrl { get { return Post.urlSharedTemplateList; } }
        protected override string UserId { get { return string.Empty; } }
        protected override string LocalFolder { get { return System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SharedTemplate"); } }
        protected override string Title(bool zh) { return zh ? "共享模板" : "Shared templates"; }
    }
}
