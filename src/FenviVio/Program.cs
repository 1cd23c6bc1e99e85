/*
 * Starts the application with MainForm and shows any uncaught UI-thread exception in a message box
 * before exiting.
 */
using System;
using System.Windows.Forms;
using System.Threading;

namespace FenviVio
{
    static class Program
    {
        /// <summary>
        /// The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);

            // Set before Application.Run so exceptions raised in the form's message loop reach
            // this handler.
            Application.ThreadException += UncaughtThreadExceptionHandler;

            Application.Run(new MainForm());
        }

        static void UncaughtThreadExceptionHandler(Object sender, ThreadExceptionEventArgs e)
        {
            MessageBox.Show(string.Format("Exception: {0}", e.Exception.Message), "Uncaught Exception", MessageBoxButtons.OK);
            // Ends the application after the message is dismissed instead of resuming.
            Application.Exit();
        }
    }
}
