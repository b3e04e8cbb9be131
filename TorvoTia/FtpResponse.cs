using System;

namespace TorvoTia
{
    /// <summary>
    /// One reply of the FTP server, as read from the control connection: one line, or the lines of
    /// a multi-line reply ("230-..." up to "230 ..."), each ending in CRLF.
    /// </summary>
    public class FtpResponse
    {
        private string message;
        private FTPCode code;

        public FtpResponse(string message)
        {
            this.message = message;
            // The reply starts with its three-digit number, and FTPCode's values equal the codes.
            this.code = (FTPCode)UInt32.Parse(message.Substring(0, 3));
        }

        /// <summary>
        /// The whole reply text, its code included.
        /// </summary>
        public string Message
        {
            get { return message; }
        }

        public FTPCode Code
        {
            get { return code; }
        }

        /// <summary>
        /// The reply class: 1 preliminary, 2 completed, 3 more input needed, 4 and 5 failures.
        /// </summary>
        public int FirstDigitGroup
        {
            get { return (int)code / 100; }
        }
    }
}
