using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Newtonsoft.Json;
using Tools;

namespace NorviTra.SignIn
{
    /// <summary>
    /// 登录窗体：手机号或邮箱 + 密码（6-16位），可记住密码自动登录
    /// </summary>
    public partial class FormLogIn : Form
    {
        /// <summary>
        /// 记住的账号与密码
        /// </summary>
        static string UserProfilePath { get { return AppDomain.CurrentDomain.BaseDirectory + "UserProfile.ini"; } }
        /// <summary>
        /// 自动登录开关
        /// </summary>
        static string LoginConfigPath { get { return AppDomain.CurrentDomain.BaseDirectory + @"Config\Login.ini"; } }

        public FormLogIn()
        {
            InitializeComponent();
            ChangeLang();
            panelTop.BackColor = SignInHelper.Struct.BackgroundColor;
            txtAccount.Text = SignInHelper.LanguageAdmin.Read(UserProfilePath, "个人信息", "");
            bool automatic;
            bool.TryParse(SignInHelper.LanguageAdmin.Read(LoginConfigPath, "AutomaticLogon", "false"), out automatic);
            chkRemember.Checked = automatic;
            if (automatic)
            {
                txtPassword.Text = SignInHelper.LanguageAdmin.Read(UserProfilePath, "密码", "");
            }
        }

        private void ChangeLang()
        {
            Text = SignInHelper.LanguageAdmin.GetText("Title");
            lblTitle.Text = SignInHelper.LanguageAdmin.GetText("Title");
            lblAccount.Text = SignInHelper.LanguageAdmin.GetText("Account");
            lblPassword.Text = SignInHelper.LanguageAdmin.GetText("Password");
            chkRemember.Text = SignInHelper.LanguageAdmin.GetText("Remember");
            btnSignIn.Text = SignInHelper.LanguageAdmin.GetText("SignIn");
            btnCancel.Text = SignInHelper.LanguageAdmin.GetText("Cancel");
        }

        private void ShowMessage(string message)
        {
            lblMessage.Text = message;
            lblMessage.Visible = !string.IsNullOrEmpty(message);
        }

        private void btnSignIn_Click(object sender, EventArgs e)
        {
            ShowMessage("");
            string account = txtAccount.Text.Trim().Replace("'", "");
            string password = txtPassword.Text.Replace("'", "");
            if (account == "")
            {
                ShowMessage(SignInHelper.LanguageAdmin.GetText("AccountEmpty"));
                return;
            }
            bool isEmail = SignInHelper.Public.IsEmail(account);
            if (!isEmail && !SignInHelper.Public.IsPhoneNumber(account))
            {
                ShowMessage(SignInHelper.LanguageAdmin.GetText("AccountFormat"));
                return;
            }
            if (password.Length < 6 || password.Length > 16)
            {
                ShowMessage(SignInHelper.LanguageAdmin.GetText("PasswordLength"));
                return;
            }
            btnSignIn.Enabled = false;
            try
            {
                object request;
                if (isEmail)
                {
                    request = new SignInHelper.Struct.SignInEmail
                    {
                        requestType = "post",
                        fun = "match.login",
                        appId = SignInHelper.Struct.appId,
                        email = account,
                        accountType = "email",
                        password = password,
                        timestamp = SignInHelper.Public.GettimeStamp(DateTime.Now),
                    };
                }
                else
                {
                    request = new SignInHelper.Struct.SignIn
                    {
                        phone = account,
                        requestType = "post",
                        fun = "match.login",
                        appId = SignInHelper.Struct.appId,
                        accountType = "phone",
                        password = password,
                        timestamp = SignInHelper.Public.GettimeStamp(DateTime.Now),
                    };
                }
                SignInHelper.Json.RegistrationReturn1 ret = Send(request);
                if (ret != null && ret.Success != null && ret.Success.ToLower() == "true" && ret.data != null)
                {
                    SignInHelper.Public.userId = ret.data.userid;
                    SignInHelper.Public.head_pic = ret.data.head_pic;
                    SignInHelper.Public.token = ret.data.token;
                    SignInHelper.Public.phone = ret.data.phone;
                    SignInHelper.Public.email = ret.data.email;
                    SignInHelper.Public.userName = string.IsNullOrEmpty(ret.data.nickname) ? ret.data.username : ret.data.nickname;
                    SignInHelper.Struct.accountNumber = account;
                    Remember(account, password, chkRemember.Checked);
                    DialogResult = DialogResult.OK;
                    return;
                }
                SignInHelper.Struct.accountNumber = string.Empty;
                ShowMessage(ret == null ? SignInHelper.LanguageAdmin.GetText("NetworkError") : ret.Reason);
            }
            catch (Exception ex)
            {
                LogHelper.eventErrorLogUpdata("SignIn/FormLogIn.cs -> btnSignIn_Click()", ex.Message);
                ShowMessage(SignInHelper.LanguageAdmin.GetText("NetworkError"));
            }
            finally
            {
                btnSignIn.Enabled = true;
            }
        }

        /// <summary>
        /// 签名并提交登录请求
        /// </summary>
        private static SignInHelper.Json.RegistrationReturn1 Send(object request)
        {
            IDictionary<string, string> signDictionaries = new SortedDictionary<string, string>();
            foreach (FieldInfo fieldInfo in request.GetType().GetFields())
            {
                if (fieldInfo.Name == "appKey")
                {
                    signDictionaries.Add("appSecret", SignInHelper.Struct.appKey);
                }
                else
                {
                    signDictionaries.Add(fieldInfo.Name, fieldInfo.GetValue(request).ToString());
                }
            }
            request.GetType().GetField("signature").SetValue(request, SignInHelper.Public.SHA(SignInHelper.Public.GetSignContent(signDictionaries)));

            NameValueCollection nvc = new NameValueCollection();
            foreach (FieldInfo fieldInfo in request.GetType().GetFields())
            {
                nvc.Add(fieldInfo.Name, fieldInfo.GetValue(request).ToString());
            }
            using (WebClient wc = new WebClient())
            {
                wc.Headers.Add("language", SignInHelper.LanguageAdmin.LanguageMappingTable(SignInHelper.LanguageAdmin._DefaultLanguage));
                byte[] rb = wc.UploadValues(MultiLingual.Default.RegisterURL, "POST", nvc);
                return JsonConvert.DeserializeObject<SignInHelper.Json.RegistrationReturn1>(Encoding.UTF8.GetString(rb));
            }
        }

        /// <summary>
        /// 记住账号密码，供下次启动自动登录
        /// </summary>
        private static void Remember(string account, string password, bool remember)
        {
            SignInHelper.LanguageAdmin.Write(UserProfilePath, "个人信息", account);
            SignInHelper.LanguageAdmin.Write(UserProfilePath, "密码", remember ? password : "");
            SignInHelper.LanguageAdmin.Write(LoginConfigPath, "AutomaticLogon", remember.ToString());
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void txtPassword_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                btnSignIn.PerformClick();
            }
        }
    }
}
