using System;
using System.Windows;
using System.Windows.Input;

namespace CoreSharedResources.Dialogs
{
    /// <summary>
    /// Interaction logic for QuickMessage.xaml
    /// </summary>
    public partial class QuickMessage : Window
    {
        #region Attributes

        /// <summary>
        /// Shared by every QuickMessage, so only one dialog can carry a result at a time. Show()
        /// resets it to NeverShown, and it stays that value when the dialog is suppressed.
        /// </summary>
        private static ReturnValue Return = ReturnValue.NeverShown;
        /// <summary>
        /// Static guard so the owner lookup runs once per open dialog. WindowClosed clears it, so
        /// the next QuickMessage can pick an owner again.
        /// </summary>
        private static bool HasBeenInitialized = false;
        private bool NeverShowAgainVisible;
        private string UniqueID = "";
        private string RegKey = "";
        public bool ignoreBotManager;
        /// <summary>
        /// Static so ArrowKeyDown knows which button set is visible. Initialize sets it on every
        /// show.
        /// </summary>
        private static Type currentType;

        #endregion

        #region Constructor

        public QuickMessage()
        {
            InitializeComponent();
            CoreDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        #endregion

        #region Event methods

        private void WindowInitialized(object sender, EventArgs e)
        {
            // Already initialized: keep the owner chosen earlier.
            if (HasBeenInitialized)
            {
                return;
            }

            try
            {
                // With no main window, the dialog opens without an owner. CenterOwner then has
                // nothing to centre on.
                if(ApplicationRoot.MainWindow != null)
                {
                    // Use the main window as owner only if it has no owned windows, or its most
                    // recent owned window is not loaded. Otherwise the newest owned window becomes
                    // owner, so the message stacks above it.
                    if (ApplicationRoot.MainWindow.OwnedWindows.Count == 0 || (ApplicationRoot.MainWindow.OwnedWindows.Count > 0 && !ApplicationRoot.MainWindow.OwnedWindows[ApplicationRoot.MainWindow.OwnedWindows.Count - 1].IsLoaded))
                    {
                        //the main window is open and no window is loaded (visible) on top of it
                        if (ApplicationRoot.MainWindow.IsActive)
                        {
                            // An inactive main window leaves the dialog without an owner.
                            Owner = ApplicationRoot.MainWindow;
                        }
                    }
                    else
                    {
                        //Another window is loaded (visible) above, set that to be the owner of this
                        Owner = ApplicationRoot.MainWindow.OwnedWindows[ApplicationRoot.MainWindow.OwnedWindows.Count -1];
                    }
                }
            }
            catch { } //just ignore, since we dont have to use it anyway

            // Set even when the owner lookup threw, because the catch swallows every exception.
            HasBeenInitialized = true;
        }
        
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Callers passing shouldIgnoreBotManager keep this dialog out of
            // DialogInitializeManager.
            if (ignoreBotManager)
            {
                return;
            }
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowClosing(object sender, EventArgs e)
        {
            // "Never show again" is stored only when the checkbox was offered and an ID was given.
            // An empty ID is never stored.
            if (UniqueID != "" && NeverShowAgainVisible)
            {
                if (NeverShowAgain_CheckBox.IsChecked == true)
                {
                    // A non-empty regKey stores the ID under HKCU\<regKey>, so it lasts across
                    // runs. Without one, the ID goes into the in-memory AppData ignore list.
                    if (RegKey != "")
                    {
                        CoreUtilities.ModifyRegistry RegModifier = new CoreUtilities.ModifyRegistry();

                        RegModifier.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
                        RegModifier.SubKey = RegKey;

                        string uniqueIDs = RegModifier.Read("uniqueIDs");
                        // IDs are joined with ':' in one value. For example, "A" then "B" gives
                        // "A:B". A missing value starts the list with just this ID. The same ID
                        // can be appended more than once.
                        RegModifier.Write("uniqueIDs", uniqueIDs == null ? UniqueID : uniqueIDs + ":" + UniqueID);
                    }
                    else
                    {
                        ApplicationRoot.AppData.QuickMessageIgnoreList.Add(UniqueID);
                    }
                }
            }
        }
        
        private void WindowClosed(object sender, EventArgs e)
        {
            // Any close that is not through a button (title-bar X, Alt+F4) yields Cancel. The
            // button handlers overwrite this afterwards.
            Return = ReturnValue.Cancel;
            HasBeenInitialized = false;
            CoreDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }
        
        private void ArrowKeyDown(object sender, KeyEventArgs e)
        {
            // Left/Right move focus only between the visible buttons of the current set. Focus
            // stops at the ends and does not wrap. The key is always marked handled, so arrows
            // never move focus elsewhere.
            if (e.Key == Key.Right || e.Key == Key.Left)
            {
                if(currentType == Type.Ok_Cancel)
                {
                    if(e.Key == Key.Right && Button_Set2_Ok.IsFocused)
                    {
                        Button_Set2_Avbryt.Focus();
                    }
                    if (e.Key == Key.Left && Button_Set2_Avbryt.IsFocused)
                    {
                        Button_Set2_Ok.Focus();
                    }
                }
                if (currentType == Type.Yes_No)
                {
                    if (e.Key == Key.Right && Button_Set3_Ja.IsFocused)
                    {
                        Button_Set3_Nej.Focus();
                    }
                    if (e.Key == Key.Left && Button_Set3_Nej.IsFocused)
                    {
                        Button_Set3_Ja.Focus();
                    }
                }
                // Three-button set: Right steps Ja→Nej→Avbryt, Left steps back.
                if (currentType == Type.Yes_No_Cancel)
                {
                    if (e.Key == Key.Right)
                    {
                        if(Button_Set4_Ja.IsFocused)
                        {
                            Button_Set4_Nej.Focus();
                        }
                        else if(Button_Set4_Nej.IsFocused)
                        {
                            Button_Set4_Avbryt.Focus();
                        }
                    }
                    if (e.Key == Key.Left)
                    {
                        if (Button_Set4_Avbryt.IsFocused)
                        {
                            Button_Set4_Nej.Focus();
                        }
                        else if (Button_Set4_Nej.IsFocused)
                        {
                            Button_Set4_Ja.Focus();
                        }
                    }
                }

                e.Handled = true;
            }
        }

        #endregion

        #region Static methods

        /// <summary>
        /// Returns false only when the message was offered with "never show again", has an ID, and
        /// that ID is already stored in the same place WindowClosing writes to.
        /// </summary>
        private static bool CanBeShown(bool neverShowAgainVisible, string uniqueID, string regKey)
        {
            // Non-short-circuit '&': both sides are evaluated. The result is the same as with &&
            // because both are plain bools.
            if (uniqueID != "" & neverShowAgainVisible)
            {
                if (regKey == "")
                {
                    if (ApplicationRoot.AppData.QuickMessageIgnoreList.Contains(uniqueID))
                    {
                        return false;
                    }
                }
                else
                {
                    CoreUtilities.ModifyRegistry RM = new CoreUtilities.ModifyRegistry();

                    RM.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
                    RM.SubKey = regKey;

                    string uniqueIDs = RM.Read("uniqueIDs");
                    // Substring test on the ':'-joined list, not a split and compare per ID.
                    if (uniqueIDs != null && uniqueIDs.Contains(uniqueID))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Initializes the Quick Message form and sets all properties
        /// </summary>
        /// <param name="Message">The message to display</param>
        /// <param name="Title">The title of the message form</param>
        /// <param name="Type">The type of message form to display</param>
        /// <param name="Image">The image to display on the message form</param>
        /// <param name="neverShowAgainVisible">If set to true, the option "Visa aldrig igen" will be visible</param>
        /// <param name="uniqueID">Set uniqueID if neverShowAgainVisible is true. Use class-constant "DialogUniqueID" in this class if possible.</param>
        /// <param name="shouldIgnoreBotManager">For internal use only. Do not change!</param>
        /// <param name="defaultBtn">Define which value should be returned when pressing Enter. Use default (=="") to define your own btn</param>
        private void Initialize(string Message, string Title, Type Type, Image Image, bool neverShowAgainVisible, string uniqueID, bool shouldIgnoreBotManager, string defaultBtn,double height, string regKey)
        {
            // Stored on the instance for WindowLoaded and WindowClosing, which run after
            // Initialize returns.
            ignoreBotManager = shouldIgnoreBotManager;
            NeverShowAgainVisible = neverShowAgainVisible;
            UniqueID = uniqueID;
            RegKey = regKey;

            //Hide all buttons
            Button_Set1_Ok.Visibility = Visibility.Hidden;
            // All button sets overlap in row 2 with shared margins, so every set is hidden before
            // one is shown. Hidden keeps layout space, unlike Collapsed.
            Button_Set2_Ok.Visibility = Visibility.Hidden;
            Button_Set2_Avbryt.Visibility = Visibility.Hidden;
            Button_Set3_Ja.Visibility = Visibility.Hidden;
            Button_Set3_Nej.Visibility = Visibility.Hidden;
            Button_Set4_Ja.Visibility = Visibility.Hidden;
            Button_Set4_Nej.Visibility = Visibility.Hidden;
            Button_Set4_Avbryt.Visibility = Visibility.Hidden;

            Main_Window.Topmost = true;

            Main_Window.Title = Title;

            // Zero keeps the XAML sizes (grid 150, window 180). Otherwise the window gets 30 more
            // than the grid for the title bar. For example, 200 gives a grid of 200 and a window
            // of 230.
            if (height != 0)
            {
                Main_Grid.Height = height;
                Main_Window.Height = height + 30;
            }
            Text.Text = Message;

            //Show Buttons according to the requested setup.
            switch (Type)
            {
                case Type.Ok:
                    Button_Set1_Ok.Visibility = Visibility.Visible;
                    currentType = Type.Ok;

                    // Type.Ok ignores defaultBtn; OK always gets focus.
                    Button_Set1_Ok.Focus();
                    
                    break;
                case Type.Ok_Cancel:
                    Button_Set2_Ok.Visibility = Visibility.Visible;
                    Button_Set2_Avbryt.Visibility = Visibility.Visible;
                    currentType = Type.Ok_Cancel;
                    // defaultBtn "" focuses the first button. The matching upper-case caption
                    // focuses that one. Any other value leaves no button in the set focused.
                    if (defaultBtn == "")
                    {
                        Button_Set2_Ok.Focus();
                    }
                    else if (defaultBtn == "AVBRYT")
                    {
                        Button_Set2_Avbryt.Focus();
                    }
                    break;
                case Type.Yes_No:
                    Button_Set3_Ja.Visibility = Visibility.Visible;
                    Button_Set3_Nej.Visibility = Visibility.Visible;
                    currentType = Type.Yes_No;
                    if (defaultBtn == "")
                    {
                        Button_Set3_Ja.Focus();
                    }
                    else if (defaultBtn == "NEJ")
                    {
                        Button_Set3_Nej.Focus();
                    }
                    break;
                case Type.Yes_No_Cancel:
                    Button_Set4_Ja.Visibility = Visibility.Visible;
                    Button_Set4_Nej.Visibility = Visibility.Visible;
                    Button_Set4_Avbryt.Visibility = Visibility.Visible;
                    currentType = Type.Yes_No_Cancel;
                    if (defaultBtn == "")
                    {
                        Button_Set4_Ja.Focus();
                    }
                    else if (defaultBtn == "NEJ")
                    {
                        Button_Set4_Nej.Focus();
                    }
                    else if (defaultBtn == "AVBRYT")
                    {
                        Button_Set4_Avbryt.Focus();
                    }
                    break;
            }

            //Shows the requested image
            switch (Image)
            {
                case Image.Question:
                    Image_Question.Visibility = Visibility.Visible;
                    break;
                case Image.Error:
                    Image_Error.Visibility = Visibility.Visible;
                    break;
                case Image.Warning:
                    Image_Warning.Visibility = Visibility.Visible;
                    break;
                case Image.Exclamation:
                    Image_Exclamation.Visibility = Visibility.Visible;
                    break;
                case Image.OK:
                    Image_OK.Visibility = Visibility.Visible;
                    break;
            }

            // The checkbox is Collapsed in XAML and is only made visible here, so its row takes no
            // space otherwise.
            if (NeverShowAgainVisible)
            {
                NeverShowAgain_CheckBox.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Initializes the Quick Message form and sets all properties
        /// </summary>
        /// <param name="Message">The message to display</param>
        /// <param name="Title">The title of the message form</param>
        /// <param name="Type">The type of message form to display</param>
        /// <param name="Image">The image to display on the message form</param>
        /// <param name="neverShowAgainVisible">If set to true, the option "Visa aldrig igen" will be visible</param>
        /// <param name="uniqueID">Set uniqueID if neverShowAgainVisible is true</param>
        /// <param name="shouldIgnoreBotManager">For internal use only. Do not change!</param>
        /// <param name="defaultBtn">Define which value should be returned when pressing Enter. Use default (=="") to define your own btn</param>
        /// <returns>Value corresponding to the answer chosen</returns>
        public static ReturnValue Show(string Message, string Title, Type Type, Image Image, bool neverShowAgainVisible, string uniqueID, bool shouldIgnoreBotManager=false, string defaultBtn="", double height = 0, string regKey = "")
        {
            // Reset before the ignore check, so a suppressed message returns NeverShown rather
            // than the previous dialog's answer.
            Return = ReturnValue.NeverShown;
            
            if (CanBeShown(neverShowAgainVisible, uniqueID, regKey))
            {
                QuickMessage QM = new QuickMessage();
                QM.Initialize(Message, Title, Type, Image, neverShowAgainVisible, uniqueID, shouldIgnoreBotManager, defaultBtn, height, regKey);
                // Blocks until closed. Return is read after the Closed and button handlers have
                // run.
                QM.ShowDialog();
            }

            return Return;
        }

        /// <summary>
        /// Initializes the Quick Message form and sets all properties
        /// </summary>
        /// <param name="Message">The message to display</param>
        /// <param name="Title">The title of the message form</param>
        /// <param name="Type">The type of message form to display</param>
        /// <param name="Image">The image to display on the message form</param>
        /// <param name="shouldIgnoreBotManager">For internal use only. Do not change!</param>
        /// <param name="defaultBtn">Define which value should be returned when pressing Enter. Use default (=="") to define your own btn</param>
        /// <returns>Value corresponding to the answer chosen</returns>
        public static ReturnValue Show(string Message, string Title, Type Type, Image Image,  bool shouldIgnoreBotManager = false, string defaultBtn="")
        {
            // This overload never offers "never show again", so CanBeShown always returns true for
            // it.
            return Show(Message, Title, Type, Image, false, "", shouldIgnoreBotManager, defaultBtn);
        }

        /// <summary>
        /// Initializes the Quick Message form and sets all properties
        /// </summary>
        /// <param name="Message">The message to display</param>
        /// <param name="Title">The title of the message form</param>
        /// <param name="Type">The type of message form to display</param>
        /// <returns>Value corresponding to the answer chosen</returns>
        public static ReturnValue Show(string Message, string Title, Type Type)
        {
            return Show(Message, Title, Type, Image.None, false, "");
        }

        /// <summary>
        /// Initializes the Quick Message form and sets all properties
        /// </summary>
        /// <param name="Message">The message to display</param>
        /// <param name="Title">The title of the message form</param>
        /// <returns>Value corresponding to the answer chosen</returns>
        public static ReturnValue Show(string Message, string Title)
        {
            return Show(Message, Title, Type.Ok, Image.None);
        }

        /// <summary>
        /// Initializes the Quick Message form and sets all properties
        /// </summary>
        /// <param name="Message">The message to display</param>
        /// <returns>Value corresponding to the answer chosen</returns>
        public static ReturnValue Show(string Message)
        {
            return Show(Message, "", Type.Ok, Image.None);
        }

        /// <summary>
        /// Initializes the Quick Message form and sets all properties
        /// </summary>
        /// <param name="Message">The message to display</param>
        /// <param name="Image">The image to display on the message form</param>
        /// <returns>Value corresponding to the answer chosen</returns>
        public static ReturnValue Show(string Message, Image Image)
        {
            return Show(Message, "", Type.Ok, Image);
        }

        #endregion

        #region Button methods

        private void ButtonAvbryt(object sender, RoutedEventArgs e)
        {
            // Close() raises Closing and Closed synchronously, and Closed sets Return to Cancel.
            // The assignment must come after Close() so the button's value wins.
            Close();
            Return = ReturnValue.Cancel;
        }

        private void ButtonOk(object sender, RoutedEventArgs e)
        {
            Close();
            Return = ReturnValue.Ok;
        }

        private void ButtonJa(object sender, RoutedEventArgs e)
        {
            Close();
            Return = ReturnValue.Yes;
        }

        private void ButtonNej(object sender, RoutedEventArgs e)
        {
            Close();
            Return = ReturnValue.No;
        }

        #endregion

        #region Types

        /// <summary>
        /// Keys for "never show again". Each value is stored as given, and CanBeShown matches it as
        /// a substring of the stored list.
        /// </summary>
        public class DialogUniqueID
        {
            public const string AandBAktierDiffFromBasuppgifter = "AandBAktierDiffFromBasuppgifter";
            public const string AktiebokAntalRosterDiffFromTargetPerson = "AktiebokAntalRosterDiffFromTargetPerson";
            public const string MomsP_B70 = "MomsP_B70";
            public const string FordeladDepa = "FordeladDepa";
            public const string KontoSaldo = "KontoSaldo";
            public const string demo10fåab = "demo10fåab";
            public const string demo10VP = "demo10VP";
            public const string demo30fåab = "demo30fåab";
            public const string demo30VP = "demo30VP";
            public const string exportSRU2017_7 = "exportSRU2017_7";
        }

        /// <summary>
        /// The callers' other names for the images are kept beside the image they mean: there is
        /// no image of its own for Information (the MessageBox asterisk), it shows Exclamation.
        /// </summary>
        public enum Image
        {
            None,
            Question,
            Error,
            Warning,
            Exclamation,
            OK,
            Blank = None,
            QUESTION = Question, question = Question, JustQuestion = Question, HELP = Question, Help = Question,
            ERROR = Error, Stop = Error, stop = Error, STOP = Error, Failed = Error, CANCEL = Error,
            WARNING = Warning, warning = Warning, WarningBlank = Warning, Alert = Warning, Attention = Warning,
            EXCLAMATION = Exclamation, ExclamationMark = Exclamation,
            Information = Exclamation, INFORMATION = Exclamation, Info = Exclamation, Asterisk = Exclamation, Icon = Exclamation,
            Accept = OK
        }

        public enum ReturnValue
        {
            Yes,
            No,
            Cancel,
            Ok,
            /// <summary>
            /// Returned when the dialog was suppressed and the user never saw it.
            /// </summary>
            NeverShown,
            // The callers' other names: ABORT and Retry are the affirmative button of the
            // ABORTRETRYIGNORE and AbortRetry prompts, Button1 the OK button.
            YES = Yes, ABORT = Yes, Retry = Yes,
            NO = No, NoClicked = No,
            CANCEL = Cancel,
            OK = Ok, Button1 = Ok
        }

        /// <summary>
        /// The callers' other names for the button sets are kept beside the set they mean.
        /// Question is answered with Ok (Ok_Cancel); ABORTRETRYIGNORE and AbortRetry are yes/no
        /// prompts.
        /// </summary>
        public enum Type
        {
            Ok,
            Ok_Cancel,
            Yes_No,
            Yes_No_Cancel,
            OK = Ok, MessageBoxOK = Ok, OK_OPTIONAL = Ok, Information = Ok, INFORMATION = Ok, Alert = Ok, Settings = Ok, Err = Ok, Warning = Ok,
            OKCancel = Ok_Cancel, OkCancel = Ok_Cancel, OKCANCEL = Ok_Cancel, Question = Ok_Cancel,
            YesNo = Yes_No, YESNO = Yes_No, Yesno = Yes_No, YesOrNo = Yes_No, YES_NO = Yes_No, YesAndNo = Yes_No, ABORTRETRYIGNORE = Yes_No, AbortRetry = Yes_No,
            YesNoCancel = Yes_No_Cancel, YESNOCANCEL = Yes_No_Cancel
        }

        #endregion
    }
}
