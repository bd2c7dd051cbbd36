using System;
using System.Windows.Forms;

namespace CefTest
{
    static class Program
    {
        /// <summary>
        /// Started by the parent as CefTest.exe PIPE CACHEDIR [TITLE] [WxH].
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new mainDauChrominium(args));
        }
    }
}
