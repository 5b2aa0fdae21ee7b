/*
 * Handles user sign-in against a remote account service, plus a few follow-up requests. Signin
 * puts the app credentials, background colour and a normalised language into SignInHelper's static
 * holders, shows a modal login form, and reads the signed-in user back from those holders.
 * AutomaticLogon replays credentials saved in UserProfile.ini: it builds an email or phone request
 * struct, signs it by hashing its sorted public fields, posts the fields as a form, and on success
 * fills SignInHelper.Public. The phone path then calls GetUserInfo. FirstTime and Synchronous send
 * token-authorised requests and return int status codes. EveryDayFirstSign posts an activity
 * record at most once per calendar day, tracked in Config\Login.ini. Each method catches its
 * exceptions and logs them through LogHelper.
 */
using MultiLingual;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Drawing;
using System.Net;
using System.Reflection;
using System.Windows.Forms;
using NorviTra;
using Tools;
using System.Text;
using Newtonsoft.Json;

namespace NorviTra.SignIn
{
	/// <summary>
	/// 登录类
	/// </summary>
	class LogIn
	{
        /// <summary>
        /// 商户ID
        /// </summary>
        public static string appKey = "YOUR_APP_KEY";
        /// <summary>
        /// appKey and appId are copied into SignInHelper.Struct before every login. appKey is never
        /// sent under its own name in a signature; the signing loops put its value in the signed
        /// set under the key appSecret.
        /// </summary>
        public static string appId = "YOUR_APP_ID";
        /// <summary>
        /// 登录
        /// </summary>
        /// <param name="Back">背景颜色</param>
        /// <param name="accountNumber">账户</param>
        
        public static bool Signin(string languge, Color Back, out string accountNumber, out string userId, out string head_pic, out string phone, out string email, out string token, out string userName)
		{
            // This chain maps display names and "ZH-CN" to locale codes, and passes any other
            // value through. The next line then keeps only zh_CN; every other result becomes
            // en_US. For example, "日本語" becomes "ja_JP" here and then "en_US", and "ZH-CN" stays
            // "zh_CN".
            languge = languge == "简体中文" || languge == "ZH-CN" ? "zh_CN" : languge == "English" ? "en_US" : languge == "日本語" ? "ja_JP" : languge == "한국어" ? "ko_KR" : languge == "Deutsch" ? "de_DE" : languge;
            languge = languge == "zh_CN" ? languge : "en_US";

            // Out parameters must be assigned before any return, including the catch path. They
            // start empty so a cancelled or failed login hands back empty strings.
            accountNumber = string.Empty;
            userId = string.Empty;
            head_pic = string.Empty;
            phone = string.Empty;
            email = string.Empty;
            token = string.Empty;
            userName = string.Empty;

            try
            {
                // These values go into SignInHelper's static holders before the form is created.
                // The results are later read from the same static holders.
                SignInHelper.Struct.appKey = appKey;
                SignInHelper.Struct.appId = appId;
                SignInHelper.Struct.BackgroundColor = Back;
                SignInHelper.LanguageAdmin._DefaultLanguage = languge;

                using (FormLogIn FSignin = new FormLogIn())
                {
                    FSignin.StartPosition = FormStartPosition.CenterParent;
                    // Results are copied only when the dialog closes with OK. Any other dialog
                    // result returns false and leaves every out value empty.
                    if (FSignin.ShowDialog() == DialogResult.OK)
                    {
                        accountNumber = SignInHelper.Struct.accountNumber;
                        userId = SignInHelper.Public.userId;
                        head_pic= SignInHelper.Public.head_pic;
                        token = SignInHelper.Public.token;
                        // phone is always returned as an empty string here, not taken from
                        // SignInHelper.Public.
                        phone = "";
                        userName = SignInHelper.Public.userName;
                        email= SignInHelper.Public.email;
                        return true;
                    }
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Errors are logged and shown to the user, and the method reports failure. The out
                // values keep the empty strings set above.
                LogHelper.eventErrorLogUpdata("SignIn/LogIn.cs -> Signin()", ex.Message);
                MessageBox.Show(ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Signs in silently with saved credentials and returns true only when the server reports
        /// success. A missing credential, a password of the wrong length, an account that is
        /// neither an email nor a phone number, a server refusal, or an exception all lead to
        /// false.
        /// </summary>
        public static bool AutomaticLogon()
        {
            try
            {
                // Both values are read from UserProfile.ini in the application base directory. If
                // either is empty, no request is made.
                string accountNumber = SignInHelper.LanguageAdmin.Read(AppDomain.CurrentDomain.BaseDirectory + "UserProfile.ini", "个人信息", "");//账号
                string passwords = SignInHelper.LanguageAdmin.Read(AppDomain.CurrentDomain.BaseDirectory + "UserProfile.ini", "密码", "");

                if (accountNumber == "" || passwords == "")
                {
                    return false;
                }
                string tempTb = "";
                SignInHelper.Struct.appKey = appKey;
                SignInHelper.Struct.appId = appId;
                // Single quotes are stripped before the account is classified and before it is
                // sent. Email is tested first, then phone; an account matching neither falls
                // through to return false without a message.
                if (SignInHelper.Public.IsEmail(accountNumber.Replace("'", "")))
                {
                    #region 邮箱账户登录

                    SignInHelper.Struct.SignInEmail tempStruct = new SignInHelper.Struct.SignInEmail
                    {
                        phone = "",
                        signature = "",
                        requestType = "post",
                        fun = "match.login",
                        appId = SignInHelper.Struct.appId,
                        email = accountNumber.Replace("'", ""),
                        accountType = "email",
                        password = passwords.Replace("'", ""),
                    };
                    // The password length is checked after quotes are removed and must be 6 to 16
                    // characters inclusive. For example, a 5-character password shows the
                    // localised message and returns false before any network call.
                    if (tempStruct.password.Length < 6 || tempStruct.password.Length > 16)
                    {
                        MessageBox.Show(PublicLanguage._Plsbb);
                        return false;
                    }
                    // ServicePointManager settings are process-wide, so forcing TLS 1.2 here also
                    // affects every later request the process makes.
                    System.Net.ServicePointManager.Expect100Continue = true;
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    // The timestamp must be set before signing, so that it is part of the hashed
                    // content.
                    tempStruct.timestamp = SignInHelper.Public.GettimeStamp(DateTime.Now);
                    // A SortedDictionary hands GetSignContent the fields in a fixed key order,
                    // whatever order reflection returns. The signature field is still empty at
                    // this point and is signed as an empty value. A null field value would throw
                    // at ToString and end in the catch block.
                    IDictionary<string, string> signDictionaries = new SortedDictionary<string, string>();
                    foreach (FieldInfo fieldInfo in tempStruct.GetType().GetFields())
                    {
                        if (fieldInfo.Name == "appKey")
                        {
                            signDictionaries.Add("appSecret", SignInHelper.Struct.appKey);
                        }
                        else
                        {
                            signDictionaries.Add(fieldInfo.Name, fieldInfo.GetValue(tempStruct).ToString());
                        }
                    }
                    // The hash is stored back into the struct, so the second reflection pass sends
                    // it with the other fields.
                    tempStruct.signature = SignInHelper.Public.SHA(SignInHelper.Public.GetSignContent(signDictionaries));

                    NameValueCollection nvc = new NameValueCollection();
                    // Unlike the signing pass, this loop sends every field under its own name, so
                    // no appSecret entry is added to the posted form.
                    foreach (FieldInfo fieldInfo in tempStruct.GetType().GetFields())
                    {
                        nvc.Add(fieldInfo.Name, fieldInfo.GetValue(tempStruct).ToString());
                    }
                    using WebClient wc = new WebClient();
                    wc.Headers.Add("language", SignInHelper.LanguageAdmin.LanguageMappingTable(SignInHelper.LanguageAdmin._DefaultLanguage));
                    // UploadValues posts the collection as a form and throws on an HTTP error
                    // status; that exception is caught and logged below.
                    byte[] rb = wc.UploadValues(MultiLingual.Default.RegisterURL, "POST", nvc);
                    tempTb = Encoding.UTF8.GetString(rb);
                    SignInHelper.Json.RegistrationReturn1 ret = JsonConvert.DeserializeObject<SignInHelper.Json.RegistrationReturn1>(tempTb);
                    // Success is a string compared case-insensitively with "true". A null Success
                    // or a null response body throws and is caught.
                    if (ret.Success.ToLower() == "true")
                    {
                        SignInHelper.Public.userId = ret.data.userid;
                        SignInHelper.Public.head_pic = ret.data.head_pic;
                        SignInHelper.Public.token = ret.data.token;
                        SignInHelper.Public.phone = ret.data.phone;
                        SignInHelper.Public.email = ret.data.email;
                        SignInHelper.Public.userName = ret.data.username;
                        // The stored account number is the cleaned email without quotes. If the
                        // server refuses, the next line clears it; the phone branch does not clear
                        // it.
                        SignInHelper.Struct.accountNumber = tempStruct.email;
                        return true;
                    }
                    SignInHelper.Struct.accountNumber = string.Empty;
                    // The server's Reason is shown to the user, and control falls through to the
                    // final return false.
                    MessageBox.Show(ret.Reason);
                    #endregion
                }
                else if (SignInHelper.Public.IsPhoneNumber(accountNumber.Replace("'", "")))
                {
                    #region 手机注册
                    // This branch uses the phone request struct and sets no email value. Its
                    // signing and posting steps match the email branch.
                    SignInHelper.Struct.SignIn tempStruct = new SignInHelper.Struct.SignIn
                    {
                        phone = accountNumber.Replace("'", ""),
                        signature = "",
                        requestType = "post",
                        fun = "match.login",
                        appId = SignInHelper.Struct.appId,
                        accountType = "phone",
                        password = passwords.Replace("'", ""),
                    };
                    if (tempStruct.password.Length < 6 || tempStruct.password.Length > 16)
                    {
                        MessageBox.Show(PublicLanguage._Plsbb);
                        return false;
                    }
                    tempStruct.timestamp = SignInHelper.Public.GettimeStamp(DateTime.Now);
                    IDictionary<string, string> signDictionaries = new SortedDictionary<string, string>();
                    foreach (FieldInfo fieldInfo in tempStruct.GetType().GetFields())
                    {
                        if (fieldInfo.Name == "appKey")
                        {
                            signDictionaries.Add("appSecret", SignInHelper.Struct.appKey);
                        }
                        else
                        {
                            signDictionaries.Add(fieldInfo.Name, fieldInfo.GetValue(tempStruct).ToString());
                        }
                    }
                    tempStruct.signature = SignInHelper.Public.SHA(SignInHelper.Public.GetSignContent(signDictionaries));

                    NameValueCollection nvc = new NameValueCollection();
                    foreach (FieldInfo fieldInfo in tempStruct.GetType().GetFields())
                    {
                        nvc.Add(fieldInfo.Name, fieldInfo.GetValue(tempStruct).ToString());
                    }
                    using WebClient wc = new WebClient();
                    // The protocol settings are applied after the WebClient is created but still
                    // before the request, which is what matters for the upload.
                    System.Net.ServicePointManager.Expect100Continue = true;
                    System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                    wc.Headers.Add("language", SignInHelper.LanguageAdmin.LanguageMappingTable(SignInHelper.LanguageAdmin._DefaultLanguage));//不需要语言，需要语言类型
                    byte[] rb = wc.UploadValues(MultiLingual.Default.RegisterURL, "POST", nvc);
                    tempTb = Encoding.UTF8.GetString(rb);
                    SignInHelper.Json.RegistrationReturn1 ret = JsonConvert.DeserializeObject<SignInHelper.Json.RegistrationReturn1>(tempTb);
                    if (ret.Success.ToLower() == "true")
                    {
                        SignInHelper.Public.userId = ret.data.userid;
                        SignInHelper.Public.head_pic = ret.data.head_pic;
                        SignInHelper.Public.token = ret.data.token;
                        SignInHelper.Public.phone = ret.data.phone;
                        SignInHelper.Public.email = ret.data.email;
                        SignInHelper.Public.userName = ret.data.username;
                        SignInHelper.Struct.accountNumber = tempStruct.phone;
                        // GetUserInfo reads SignInHelper.Public.userId, so it must run after
                        // userId is stored above. Its failures are only logged and do not change
                        // the true result.
                        GetUserInfo();
                        return true;
                    }
                    MessageBox.Show(ret.Reason);
                    #endregion
                }
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("SignIn/LogIn.cs -> AutomaticLogon()", ex.Message);
            }
            return false;

        }

        /// <summary>
        /// Fetches the profile for the stored userId with the same sign-then-post scheme, but
        /// without a language header. It only ever changes userName: a non-empty nickname replaces
        /// the username from login, and any other outcome keeps it.
        /// </summary>
        private static void GetUserInfo()
        {
            try
            {
                SignInHelper.Struct.GetUserInfo tempStruct = new SignInHelper.Struct.GetUserInfo();
                string LoginUrl = MultiLingual.Default.RegisterURL;
                System.Net.ServicePointManager.Expect100Continue = true;
                System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;
                tempStruct.fun = "user.getUserInfo";
                tempStruct.requestType = "post";
                tempStruct.appId = SignInHelper.Struct.appId;
                tempStruct.timestamp = SignInHelper.Public.GettimeStamp(DateTime.Now);
                tempStruct.userId = SignInHelper.Public.userId;
                SortedDictionary<string, string> data = new SortedDictionary<string, string>();
                foreach (FieldInfo fieldInfo in tempStruct.GetType().GetFields())
                {
                    if (fieldInfo.Name == "appKey")
                    {
                        data.Add("appSecret", SignInHelper.Struct.appKey);
                    }
                    else
                    {
                        data.Add(fieldInfo.Name, fieldInfo.GetValue(tempStruct).ToString());
                    }
                }
                // The signature is computed over the sorted fields, including appSecret in place
                // of appKey, and then written into the struct before the form is built.
                tempStruct.signature = SignInHelper.Public.SHA(SignInHelper.Public.GetSignContent(data));

                NameValueCollection nvc = new NameValueCollection();
                foreach (FieldInfo fieldInfo in tempStruct.GetType().GetFields())
                {
                    nvc.Add(fieldInfo.Name, fieldInfo.GetValue(tempStruct).ToString());
                }
                using WebClient wc = new WebClient();
                byte[] rb = wc.UploadValues(LoginUrl, "POST", nvc);
                string tempTb = Encoding.UTF8.GetString(rb);
                SignInHelper.Json.RegistrationReturn1 ret = JsonConvert.DeserializeObject<SignInHelper.Json.RegistrationReturn1>(tempTb);
                if (ret.Success.ToLower() == "true")
                {
                    string nickName = ret.data.nickname;
                    if (!string.IsNullOrEmpty(nickName))
                    {
                        SignInHelper.Public.userName = nickName;
                    }
                }
            }
            catch(Exception ex)
            {
                LogHelper.eventErrorLogUpdata("SignIn/LogIn.cs -> GetUserInfo()", ex.Message);
            }

        }

        /// <summary>
        /// Returns -1 if an exception occurs. Returns 1 when the server does not ask for
        /// synchronisation. Otherwise it returns whatever Synchronous returns. For example, code
        /// 200 with data.code "synchronous" leads to Synchronous, which gives 0 on success.
        /// </summary>
        public static int FirstTime(string token, string userId)
        {
            try
            {
                using WebClient wc = new WebClient();
                wc.Headers.Add("language", "en_US");
                wc.Headers.Add("content-type", "application/x-www-form-urlencoded");
                // These requests are authorised by the raw token in the Authorization header and
                // carry no signature field.
                wc.Headers.Add("Authorization", token);
                NameValueCollection parameters = new NameValueCollection();
                parameters["timestamp"] = SignInHelper.Public.GettimeStamp(DateTime.Now);
                parameters["fun"] = "material.synchronous";
                parameters["appId"] = SignInHelper.Struct.appId;
                parameters["userid"] = userId;
                byte[] rb = wc.UploadValues(MultiLingual.Default.FirstTime, "POST", parameters);
                string resultStr = Encoding.UTF8.GetString(rb);
                // Backslash-escaped quotes in the reply are turned into plain quotes before
                // parsing. For example, {\"code\":200} becomes {"code":200}.
                resultStr = resultStr.Replace("\\\"", "\""); ;
                StructFirstTime response = JsonConvert.DeserializeObject<StructFirstTime>(resultStr);
                // A reply with a null data object throws here, and the catch returns -1.
                if (response.code == 200 && response.data.code == "synchronous")
                {
                    return Synchronous(token, userId);
                }
                return 1;
            }
            catch(Exception ex)
            {
                LogHelper.eventErrorLogUpdata("SignIn/LogIn.cs -> FirstTime()", ex.Message);
                return -1;
            }
        }

        /// <summary>
        /// Sends the same function name as FirstTime, but to the Synchronous URL. Returns 0 when
        /// the server reports code 200 with data.code "success", 2 for any other reply, and 3 on an
        /// exception.
        /// </summary>
        public static int Synchronous(string token, string userId)
        {
            try
            {
                using WebClient wc = new WebClient();
                wc.Headers.Add("language", "en_US");
                wc.Headers.Add("content-type", "application/x-www-form-urlencoded");
                wc.Headers.Add("Authorization", token);
                NameValueCollection parameters = new NameValueCollection();
                parameters["timestamp"] = SignInHelper.Public.GettimeStamp(DateTime.Now);
                parameters["fun"] = "material.synchronous";
                parameters["appId"] = SignInHelper.Struct.appId;
                parameters["userid"] = userId;
                byte[] rb = wc.UploadValues(MultiLingual.Default.Synchronous, "POST", parameters);
                string resultStr = Encoding.UTF8.GetString(rb);
                resultStr = resultStr.Replace("\\\"", "\""); ;
                StructFirstTime response = JsonConvert.DeserializeObject<StructFirstTime>(resultStr);
                if (response.code == 200 && response.data.code == "success")
                {
                    return 0;
                }
                return 2;
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("SignIn/LogIn.cs -> Synchronous()", ex.Message);
                return 3;
            }
        }

        /// <summary>
        /// 每日第一次打开：当天首次启动时上报设备的每日活跃
        /// </summary>
        public static void EveryDayFirstSign()
        {
            // The whole body is guarded, so a failed daily report never reaches the caller.
            try
            {
                string path = AppDomain.CurrentDomain.BaseDirectory + @"Config\Login.ini";
                // The day key uses local time in yyyy-MM-dd form, so the report is sent at most
                // once per local calendar day.
                string today = DateTime.Now.ToString("yyyy-MM-dd");
                // If today's date is already recorded, the method returns without making any
                // request.
                if (SignInHelper.LanguageAdmin.Read(path, "LastSignDay", "") == today)
                {
                    return;
                }
                SignInHelper.Struct.DailyActivityReceiver activity = new SignInHelper.Struct.DailyActivityReceiver();
                // Only device_id and genre are set here. Any other public field of the struct must
                // be non-null, or ToString in the loop below throws.
                activity.device_id = LogHelper.sn;
                activity.genre = "yd";
                NameValueCollection nvp = new NameValueCollection();
                foreach (FieldInfo fieldInfo in activity.GetType().GetFields())
                {
                    nvp.Add(fieldInfo.Name, fieldInfo.GetValue(activity).ToString());
                }
                using WebClient wc = new WebClient();
                // The response body is ignored. If the upload throws, the date write below is
                // skipped, so the next call tries again.
                wc.UploadValues(PublicTool.HeplerClass.Post.urlDailyActivityReceiver, "POST", nvp);
                // The date is recorded only after the upload returns without an exception.
                SignInHelper.LanguageAdmin.Write(path, "LastSignDay", today);
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("SignIn/LogIn.cs -> EveryDayFirstSign()", ex.Message);
            }
        }
    }


    /// <summary>
    /// This is the reply shape that FirstTime and Synchronous deserialise: an integer code compared
    /// with 200 and a nested data object with a string code.
    /// </summary>
    public class StructFirstTime
    {
        public int code { get; set; }
        public string message { get; set; }
        public StructData data { get; set; }
    }
    /// <summary>
    /// Its code holds the status string that FirstTime and Synchronous check, for example
    /// "synchronous" or "success".
    /// </summary>
    public class StructData
    {
        public string code { get; set; }
    }

}
