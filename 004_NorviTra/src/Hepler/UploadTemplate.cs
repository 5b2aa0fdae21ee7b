using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Tools;

namespace NorviTra.Hepler
{
    /// <summary>
    /// 上传标签模板到云端：标签文件（云端模板列表 template）和它的预览图（templateimg）
    /// </summary>
    public class UploadTemplate
    {
        /// <summary>
        /// 云端模板文件的功能目录
        /// </summary>
        public const string TemplateFunc = "template";
        /// <summary>
        /// 云端模板预览图的功能目录
        /// </summary>
        public const string PreviewFunc = "templateimg";

        /// <summary>
        /// 上传
        /// </summary>
        /// <param name="owner">提示框的父窗体</param>
        /// <param name="language">当前语言</param>
        /// <param name="userId">云平台用户ID</param>
        /// <param name="fileName">标签文档的文件名（云端显示的名称）</param>
        /// <param name="pictureSize">标签大小（未用）</param>
        /// <param name="path">已保存的标签文件；预览图在同一目录、同名、后缀为 Default.Identification</param>
        /// <returns>标签文件和预览图都上传成功</returns>
        public static bool Upload(IWin32Window owner, string language, string userId, string fileName, Size pictureSize, string path)
        {
            try
            {
                if (string.IsNullOrEmpty(userId))
                {
                    return false;
                }
                string labelFile = File.Exists(path) ? path : fileName;
                if (!File.Exists(labelFile))
                {
                    PublicTool.HeplerClass.MessageBoxEx.Show(owner, MultiLingual.PublicLanguage._FileDoesNotExist + path);
                    return false;
                }
                string extension = Path.GetExtension(labelFile);
                string name = Path.GetFileNameWithoutExtension(fileName);
                if (string.IsNullOrEmpty(name))
                {
                    name = Path.GetFileNameWithoutExtension(labelFile);
                }
                UploadToQiniuCloud.QiniuResult label = UploadToQiniuCloud.UploadData(name + extension, labelFile, true, userId, TemplateFunc);
                if (label == null)
                {
                    return false;
                }

                string image = labelFile.Substring(0, labelFile.Length - extension.Length) + MultiLingual.Default.Identification;
                if (File.Exists(image))
                {
                    UploadToQiniuCloud.QiniuResult preview = UploadToQiniuCloud.UploadData(name + MultiLingual.Default.Identification, image, true, userId, PreviewFunc);
                    if (preview == null)
                    {
                        return false;
                    }
                }
                LogHelper.eventLogUpdata("上传模板", label.key);
                return true;
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("Hepler/UploadTemplate.cs -> Upload()", ex.Message);
                return false;
            }
        }
    }
}
