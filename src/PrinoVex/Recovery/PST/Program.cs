using System;
using System.Windows.Forms;

namespace PrinoVex.Recovery.PST
{
    static class Program
    {
        /// <summary>
        /// The start of the program: the main form.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new FrmMain());
        }
    }
}
