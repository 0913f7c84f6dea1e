/*
 * Stores the given main window in both the shared application root and this instance, then
 * initializes the application tables and caches the content folder.
 */
using System.Windows;
using CoreMain;
using WinSkatt;

namespace WinSkattMainClass
{
    public partial class WinSkattMain: MainCore
    {
        public void SetApplicationRoot(WinSkattMainWindow aMainWindow)
        {
            CoreSharedResources.ApplicationRoot.MainWindow = aMainWindow;
            MainWindow = aMainWindow;

            InitApplicationTables();

            // GetContentFolder is read without parentheses, so it is a property or field; its
            // value is kept in _contentDir.
            _contentDir = GetContentFolder;
        }
    }
}
