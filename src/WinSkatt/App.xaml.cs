using CoreFileSerializer;
using CoreMain;
using CoreTableModel;
using CoreWarningManager;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;


namespace WinSkatt
{
    public partial class App : Application
    {
        /// <summary>
        /// Static so the main window, opened afterwards through StartupUri, can read the arguments.
        /// </summary>
        public static string[] StartupArgs;
        public static SplashScreen splashScreen;

        private void Main(object sender, StartupEventArgs e)
        {
            splashScreen = new SplashScreen("Resources\\Images\\SplashScreen.png");
            // autoClose is false, so the splash stays visible until Close is called through this
            // static field.
            splashScreen.Show(false);
            StartupArgs = e.Args; // handle command line arguments of "real" instance
        }

        // Global gränssnitt: fångar upp alla oväntade exceptions som kommer när man använder programmet
        public void Application_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            WinSkattMainClass.WinSkattMain.Instance.HandleException(e, "<user>", "<password>", WinSkattConstants.Constants.APPNAME, WinSkattConstants.Constants.PROGRAM_VERSION);
        }

    } // END instans
}// END namespace
