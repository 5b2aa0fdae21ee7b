namespace MultiLingual
{
    /// <summary>
    /// Message texts of the current language (filled by PublicLanguage.GetXMLValue).
    /// </summary>
    public class MessageLanguage
    {
        public static string _Error = "Error";
    }
}
