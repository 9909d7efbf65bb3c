namespace GEPL
{
    using System.Windows;

    public partial class App : Application
    {
        /// <summary>
        /// The user settings reach disk only here.
        /// </summary>
        private void Application_Exit(object sender, ExitEventArgs e)
        {
            GEPL.Properties.Settings.Default.Save();
        }
    }
}
