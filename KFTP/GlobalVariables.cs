namespace KFTP
{
    /// <summary>
    /// The open config file's path and its email options, shared by the windows.
    /// </summary>
    public static class GlobalVariables
    {
        public static string strCurrentConfigPath;
        public static bool blnEmailReporting;
        public static bool blnSendErrors;
        public static bool blnSendFTPReport;
        public static bool blnAuthentication;
        public static string strFromEmail;
        public static string strToEmail;
        public static string strSMTPServer;
        public static string strSMTPPort;
        public static string strSMTPPassword;
    }
}
