using System;
using System.Windows.Forms;

namespace KFTP
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            frmKFTP main = new frmKFTP();
            // The welcome window comes first, modally: its buttons fill the main window through
            // frmKFTP.frmKFTPStatic, and Exit ends the program.
            new frmWelcome().ShowDialog();
            Application.Run(main);
        }
    }
}
