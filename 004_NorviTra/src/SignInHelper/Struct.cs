using System.Drawing;

namespace SignInHelper
{
    /// <summary>
    /// 登录请求参数。请求类的公共字段逐个提交（字段名即参数名），名为 appKey 的字段在签名时换成 appSecret。
    /// </summary>
    public class Struct
    {
        /// <summary>
        /// 商户密钥
        /// </summary>
        public static string appKey = string.Empty;
        /// <summary>
        /// 商户ID
        /// </summary>
        public static string appId = string.Empty;
        /// <summary>
        /// 当前登录账号（手机或邮箱）
        /// </summary>
        public static string accountNumber = string.Empty;
        /// <summary>
        /// 登录窗体背景色
        /// </summary>
        public static Color BackgroundColor = Color.FromArgb(0, 53, 145);

        /// <summary>
        /// 游客注册
        /// </summary>
        public class VisitorLogin
        {
            public string signature = string.Empty;
            public string fun = string.Empty;
            public string requestType = string.Empty;
            public string appId = string.Empty;
            public string timestamp = string.Empty;
            public string tourist_num = string.Empty;
            public int source;
        }

        /// <summary>
        /// 邮箱登录
        /// </summary>
        public class SignInEmail
        {
            public string phone = string.Empty;
            public string signature = string.Empty;
            public string requestType = string.Empty;
            public string fun = string.Empty;
            public string appId = string.Empty;
            public string email = string.Empty;
            public string accountType = string.Empty;
            public string password = string.Empty;
            public string timestamp = string.Empty;
            /// <summary>
            /// 签名时以 appSecret 参与，提交时为空
            /// </summary>
            public string appKey = string.Empty;
        }

        /// <summary>
        /// 手机登录
        /// </summary>
        public class SignIn
        {
            public string phone = string.Empty;
            public string signature = string.Empty;
            public string requestType = string.Empty;
            public string fun = string.Empty;
            public string appId = string.Empty;
            public string accountType = string.Empty;
            public string password = string.Empty;
            public string timestamp = string.Empty;
            /// <summary>
            /// 签名时以 appSecret 参与，提交时为空
            /// </summary>
            public string appKey = string.Empty;
        }

        /// <summary>
        /// 获取用户信息
        /// </summary>
        public class GetUserInfo
        {
            public string fun = string.Empty;
            public string requestType = string.Empty;
            public string appId = string.Empty;
            public string timestamp = string.Empty;
            public string userId = string.Empty;
            public string signature = string.Empty;
            /// <summary>
            /// 签名时以 appSecret 参与，提交时为空
            /// </summary>
            public string appKey = string.Empty;
        }

        /// <summary>
        /// 每日活跃
        /// </summary>
        public class DailyActivityReceiver
        {
            public string device_id = string.Empty;
            public string genre = string.Empty;
        }
    }
}
