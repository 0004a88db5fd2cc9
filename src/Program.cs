using System;
using System.Windows.Forms;

namespace Notek
{
    static class Program
    {
        /// <summary>
        ///  The main entry point for the application.
        /// </summary>
        [STAThread]
        static void Main()
        {
            // To customize application configuration such as set high DPI settings or default font,
            // see https://aka.ms/applicationconfiguration.
            ApplicationConfiguration.Initialize();
            // Blocks until the form closes, and FormClosed runs the last save before returning.
            Application.Run(new Form1());
        }
    }
}
