namespace SignInHelper.Json
{
    /// <summary>
    /// 游客注册返回
    /// </summary>
    public class RegistrationReturn
    {
        public string Success { get; set; }
        public string Reason { get; set; }
    }

    /// <summary>
    /// 登录/用户信息返回
    /// </summary>
    public class RegistrationReturn1
    {
        public string Success { get; set; }
        public string Reason { get; set; }
        public RegistrationData data { get; set; }
    }

    /// <summary>
    /// 登录用户数据
    /// </summary>
    public class RegistrationData
    {
        public string userid { get; set; }
        public string head_pic { get; set; }
        public string token { get; set; }
        public string phone { get; set; }
        public string email { get; set; }
        public string username { get; set; }
        public string nickname { get; set; }
    }
}
