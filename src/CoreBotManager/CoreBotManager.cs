using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Input;
using CoreUtilities;

namespace CoreBotManager
{
    /// <summary>
    /// Records what the user does (windows, mouse buttons, wheel, keys) so that a crash report can
    /// show the steps that led to it. SilentInstance records in the background once SetupSilent has
    /// run and the user allows it (registry value "silentbotmanager" = "1"); each SetupSilent starts a
    /// new recording. The recording is the file BotFile.bot in the program's temporary folder, which
    /// the crash handler adds to the report it sends. Instance is the recorder the user starts
    /// himself; nothing starts it, so it records nothing.
    /// </summary>
    public class CoreBotManager
    {
        static CoreBotManager instance, silentInstance;

        public static CoreBotManager Instance
        {
            get { return instance ?? (instance = new CoreBotManager()); }
        }

        public static CoreBotManager SilentInstance
        {
            get { return silentInstance ?? (silentInstance = new CoreBotManager()); }
        }

        public static Window MainWindow { get; set; }

        /// <summary>Where the user's choice is kept; null until the first SetupSilent.</summary>
        public static ModifyRegistry Registry { get; private set; }

        string botFile;

        public static bool IsSilentBotDisabled()
        {
            return Registry == null || Registry.Read("silentbotmanager") != "1";
        }

        public void SetupSilent(ModifyRegistry registry)
        {
            Registry = registry;
            // The same folder as MainCore.GetTemporaryFileDirectory, where the crash handler looks.
            string tempDir = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create) + @"\BL\Temp\Temp" + Process.GetCurrentProcess().Id;
            botFile = tempDir + @"\BotFile.bot";
            try
            {
                Directory.CreateDirectory(tempDir);
                File.Delete(botFile);
            }
            catch (Exception) { }
            Record("Start");
        }

        public void HandleWindowEvent(Window window, bool closing = false)
        {
            Record((closing ? "WindowClosing " : "Window ") + window.GetType().FullName + " \"" + window.Title + "\" " + window.Left + ";" + window.Top + " " + window.ActualWidth + "x" + window.ActualHeight + " " + window.WindowState);
        }

        public void HandleMouseEvent(MouseButtonEventArgs e)
        {
            Record("Mouse " + e.ChangedButton + " " + e.ButtonState + " " + Describe(e.OriginalSource) + " " + e.GetPosition(MainWindow));
        }

        public void HandleMouseScrollEvent(MouseWheelEventArgs e)
        {
            Record("Wheel " + e.Delta + " " + Describe(e.OriginalSource));
        }

        public void HandleKeyboardEvent(KeyEventArgs e)
        {
            Record("Key " + e.Key + " " + (e.IsDown ? "Down" : "Up") + " " + Keyboard.Modifiers + " " + Describe(e.OriginalSource));
        }

        static string Describe(object source)
        {
            var element = source as FrameworkElement;
            return source == null ? "" : source.GetType().Name + (element != null && element.Name != "" ? ":" + element.Name : "");
        }

        /// <summary>A recorder that is not set up, or not allowed, writes nothing; a failed write is dropped.</summary>
        void Record(string line)
        {
            if (botFile == null || IsSilentBotDisabled())
                return;
            try
            {
                File.AppendAllText(botFile, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff") + " " + line + Environment.NewLine);
            }
            catch (Exception) { }
        }
    }
}
