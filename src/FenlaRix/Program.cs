/*
 * Runs Form1 on an STA thread with visual styles enabled until the window closes.
 */
using System;
using System.Windows.Forms;

namespace FenlaRix
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Form1());
        }
    }
}
