using System.Collections.Generic;
using System.Reflection;

namespace MultiLingual
{
    /// <summary>
    /// Texts used by code (messages, prompts, guide texts), read from the String section of the
    /// language file (Language\en.xml, Language\zh-CN.xml) by member name.
    /// </summary>
    public class PublicLanguage
    {
        public static string _AddElement = "";
        public static string _AddElementContant = "";
        public static string _BarcodeTip = "";
        public static string _CantLoad = "";
        public static string _CreateTheTaskFirst = "";
        public static string _DataSource = "";
        public static string _EFPCANTP = "";
        public static string _ElementAttribute = "";
        public static string _ElementAttributeContant = "";
        public static string _ElementOperation = "";
        public static string _ElementOperationContant = "";
        public static string _Error = "";
        public static string _Exportsuccessful = "";
        public static string _FEOFC = "";
        public static string _FileDoesNotExist = "";
        public static string _FileError = "";
        public static string _FileOpened = "";
        public static string _Fwsacns = "";
        public static string _ImageTip = "";
        public static string _InitializationComplete = "";
        public static string _LineTip = "";
        public static string _LoadFail = "";
        public static string _Loading = "";
        public static string _LoadingPrinter = "";
        public static string _MoreHelp = "";
        public static string _MoreHelpContant = "";
        public static string _Newlabel = "";
        public static string _NewlabelContant = "";
        public static string _NorviTraJumpTo = "";
        public static string _NotificationOfCompletion = "";
        public static string _NullData = "";
        public static string _Plsbb = "";
        public static string _PreviewFailed = "";
        public static string _Print = "";
        public static string _PrintContant = "";
        public static string _ProcessingStandardData = "";
        public static string _Prompt = "";
        public static string _QRCodeTip = "";
        public static string _RectangleTip = "";
        public static string _Restart = "";
        public static string _SaveFailed = "";
        public static string _SaveChanges = "";
        public static string _SaveSuccessful = "";
        public static string _TableTip = "";
        public static string _UploadSucceeded = "";
        public static string _WinTextTip = "";
        public static string _label = "";
        public static string FreeData = "";

        static PublicLanguage()
        {
            GetXMLValue(Localization.DefaultLanguageFile);
        }

        /// <summary>
        /// Loads every text of the language into the members of PublicLanguage and MessageLanguage;
        /// texts the file lacks keep their value. Unknown languages leave everything as it is.
        /// </summary>
        public static void GetXMLValue(string language)
        {
            Dictionary<string, string> strings = Localization.ReadSection(language, "String");
            if (strings == null)
            {
                return;
            }
            SetFields(typeof(PublicLanguage), strings);
            SetFields(typeof(MessageLanguage), strings);
        }

        private static void SetFields(System.Type type, Dictionary<string, string> strings)
        {
            foreach (FieldInfo field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                string value;
                if (field.FieldType == typeof(string) && strings.TryGetValue(field.Name, out value))
                {
                    field.SetValue(null, value);
                }
            }
        }
    }
}
