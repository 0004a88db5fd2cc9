namespace Notek
{
    internal static class ApplicationConfiguration
    {
        /// <summary>
        /// Runs before any form is created, because the rendering and DPI defaults only take effect
        /// if set first.
        /// </summary>
        public static void Initialize()
        {
            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
#if NET
            System.Windows.Forms.Application.SetHighDpiMode(System.Windows.Forms.HighDpiMode.SystemAware);
#endif
        }
    }
}
