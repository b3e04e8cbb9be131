using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace TorvoTia
{
    /// <summary>
    /// Turns the lines of a LIST reply into FTPFile entries. Lines in neither style, such as
    /// "total 12", are skipped.
    /// </summary>
    public class FTPFileFactory
    {
        // -rw-r--r--   1 owner    group        1024 Dec 13 10:15 name with spaces
        private static readonly Regex unixLine = new Regex(@"^(?<type>[-dlbcps])\S{9}\S*\s+\d+\s+(?:\S+\s+){1,2}(?<size>\d+)\s+\w{3}\s+\d{1,2}\s+[\d:]{4,5}\s(?<name>.+)$");
        // 12-13-26  10:15AM       <DIR>          name with spaces
        private static readonly Regex windowsLine = new Regex(@"^\d{2}-\d{2}-\d{2,4}\s+\d{1,2}:\d{2}(?:AM|PM)?\s+(?<size><DIR>|\d+)\s+(?<name>.+)$", RegexOptions.IgnoreCase);

        /// <summary>
        /// The system text is not needed to pick a style: each line tells its own.
        /// </summary>
        public FTPFileFactory(string system)
        {
        }

        public FTPFile[] Parse(string[] lines)
        {
            List<FTPFile> files = new List<FTPFile>();
            foreach (string line in lines)
            {
                Match m;
                switch (GetStyle(line))
                {
                    case FtpFileListStyle.UnixStyle:
                        m = unixLine.Match(line);
                        string name = m.Groups["name"].Value;
                        // A link reads "name -> target": the entry is the link's own name.
                        if (m.Groups["type"].Value == "l" && name.Contains(" -> "))
                        {
                            name = name.Substring(0, name.IndexOf(" -> "));
                        }
                        files.Add(new FTPFile(name, m.Groups["type"].Value == "d", Int64.Parse(m.Groups["size"].Value)));
                        break;
                    case FtpFileListStyle.WindowsStyle:
                        m = windowsLine.Match(line);
                        bool isDirectory = m.Groups["size"].Value.ToUpper() == "<DIR>";
                        files.Add(new FTPFile(m.Groups["name"].Value, isDirectory, isDirectory ? 0 : Int64.Parse(m.Groups["size"].Value)));
                        break;
                }
            }
            return files.ToArray();
        }

        private FtpFileListStyle GetStyle(string line)
        {
            if (unixLine.IsMatch(line))
            {
                return FtpFileListStyle.UnixStyle;
            }
            if (windowsLine.IsMatch(line))
            {
                return FtpFileListStyle.WindowsStyle;
            }
            return FtpFileListStyle.Unknown;
        }
    }
}
