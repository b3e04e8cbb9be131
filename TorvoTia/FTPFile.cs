using System;

namespace TorvoTia
{
    /// <summary>
    /// One entry of a directory listing.
    /// </summary>
    public class FTPFile
    {
        private string name;
        private bool isDirectory;
        private long size;
        private string path;

        public FTPFile(string name, bool isDirectory, long size)
        {
            this.name = name;
            this.isDirectory = isDirectory;
            this.size = size;
        }

        public string Name
        {
            get { return name; }
        }

        public bool IsDirectory
        {
            get { return isDirectory; }
        }

        public long Size
        {
            get { return size; }
        }

        /// <summary>
        /// The full remote path, set by FtpClient.List.
        /// </summary>
        public string Path
        {
            get { return path; }
            set { path = value; }
        }

        /// <summary>
        /// An entry reads as its name, so it can be joined straight into a path.
        /// </summary>
        public override string ToString()
        {
            return name;
        }
    }
}
