namespace WinSkattDialogs
{
    using CommonWinSkattFunctions;
    using CoreCommonTypes;
    using CoreSharedResources.Dialogs;
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using WinSkattMainClass;

    /// <summary>
    /// Interaction logic for Kod7_1simple.xaml
    /// </summary>
    public partial class Kod7_1simple : Window
    {
        /// <summary>
        /// Set back to true on every construction and only cleared by Ok, so closing without Ok
        /// reads as cancelled.
        /// </summary>
        public static bool Cancel = true;
        /// <summary>
        /// Parsed value of Text2 when it got focus; used by ProcessDialog to skip unchanged edits.
        /// </summary>
        private long oldValue;

        #region Constructor

        /// <summary>
        /// Constructor for Kod7_1simple window
        /// </summary>
        public Kod7_1simple()
        {
            this.InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            WinSkattDialogs.Kod7_1simple.Cancel = true;
        }

        #endregion Constructor

        #region Window events

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        /// <summary>
        /// The owner is the topmost owned window, so this dialog sits above any dialog already
        /// open.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            Window mainWindow = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            if (mainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = mainWindow;
            }
            else
            {
                this.Owner = mainWindow.OwnedWindows[mainWindow.OwnedWindows.Count - 1];
            }
        }

        /// <summary>
        /// Unlike Kod7_1, this dialog also releases its zoom registration on close.
        /// </summary>
        private void WindowClosed(object sender, EventArgs e)
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text3);
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        #endregion Window events

        /// <summary>
        /// Used for opening the dialog
        /// Handling initialization and stuff
        /// </summary>
        public static void Open()
        {
            // Fields are loaded before ShowDialog, so the first render already shows the form
            // values.
            WinSkattDialogs.Kod7_1simple Kod7_1WindowSimple = new WinSkattDialogs.Kod7_1simple();
            Kod7_1WindowSimple.Initialize();
            Kod7_1WindowSimple.ShowDialog();
        }

        /// <summary>
        ///     Setup and PreProcss are the methods that get events setup and get form values
        /// </summary>
        private void Initialize()
        {
            this.SetupEvents();
            this.PreProcessDialog();
        }

        #region Events

        /// <summary>
        /// Setup events for textboxes
        /// </summary>
        private void SetupEvents()
        {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text3);
        }

        /// <summary>
        /// Gets values from winskatt form 
        /// and assigns values to dialog form textboxes/controls
        /// </summary>
        private void PreProcessDialog()
        {
            // Text1 and Text3 have no LostFocus handler; only Text2 triggers recalculation, and
            // Text3 is the sum of Text1 and Text2.
            this.Text1.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000030L, 1L, null));
            this.Box1.IsChecked = new bool?(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.IsShowZero(102000031L, 0L));
            this.Text2.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000741L, 1L, null));
            long l5 = FormatString.StringToLong(this.Text1.Text) + FormatString.StringToLong(this.Text2.Text);
            this.Text3.Text = WinSkattForm.FormatInput(l5);
        }

        /// <summary>
        /// Event handler for textboxes lost focus event, Used to process textboxes value when they are changed
        /// Important methods are called only when prior text value differs from their new value
        /// </summary>
        /// <param name="sender"> event sender cast to suitable control specfic type </param>
        /// <param name="e"> event arguments passed into the event handler </param>
        private void ProcessDialog(object sender, RoutedEventArgs e)
        {
            TextBox tBox = sender as TextBox;
            if (tBox != null && this.oldValue != FormatString.StringToLong(tBox.Text))
            {
                string name = tBox.Name;
                // Text2 is the only box wired to this handler, so this check only guards against
                // other senders.
                if (name == "Text2")
                {
                    long l6 = FormatString.StringToLong(this.Text1.Text) + FormatString.StringToLong(this.Text2.Text);
                    this.Text3.Text = WinSkattForm.FormatInput(l6);
                }
            }
        }

        /// <summary>
        /// Coppies the values from dialog box texts to winskatt form textboxes/controls
        /// Method that shows zero values from previous year is called when Ok button is pressed
        /// </summary>
        private void PostProcessDialog()
        {
            // Two-state checkbox, so IsChecked always has a value.
            if (this.Box1.IsChecked.Value)
            {
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetShowZero(true, new long[] { 102000031L });
            }
            else
            {
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetShowZero(false, new long[] { 102000031L });
            }
            // Only Text2 is stored directly; Text1 is taken as read-only from field 102000030.
            WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000741L, FormatString.StringToDouble(this.Text2.Text), null);
            // PosValue keeps the sum from going below zero before it is stored. Example: 5000 +
            // (-8000) stores 0.
            double lvalue = CTMath.PosValue(FormatString.StringToLong(this.Text1.Text) + FormatString.StringToLong(this.Text2.Text));
            // When the sum equals field 102000030, that is when Text2 contributes nothing, 0 is
            // stored in field 102000031 instead of repeating the same amount.
            if (lvalue != WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetField(102000030L, 1L, null))
            {
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000031L, lvalue, 1L, null);
            }
            else
            {
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.SetField(102000031L, 0, 1L, null);
            }
        }

        #endregion Events

        #region TextBoxKeyDown

        /// <summary>
        /// loop to move focus to next textbox limited to first and last 
        /// using generic methods
        /// </summary>
        /// <param name="sender"> event sender cast to suitable control specfic type </param>
        /// <param name="e"> event arguments passed into the event handler </param>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Same key navigation as Kod7_1, limited to the boxes in LayoutRoot.
            if (sender is TextBox)
            {
                switch (e.Key)
                {
                    case Key.Return:
                        GeneralDialogFunctions.FocusNextCtrl(this.LayoutRoot.Children);
                        e.Handled = true;
                        break;
                    case Key.Up:
                        GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children, FocusNavigationDirection.Previous);
                        e.Handled = true;
                        break;
                    case Key.Down:
                        GeneralDialogFunctions.FocusNextCtrl_Limited(this.LayoutRoot.Children);
                        e.Handled = true;
                        break;
                }
            }
        }
        /// <summary>
        /// Saves old Lostfocus text value to use by its event handler
        /// </summary>
        /// <param name="sender"> event sender cast to suitable control specfic type </param>
        /// <param name="e"> event arguments passed into the event handler </param>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox tBox = sender as TextBox;
            if (tBox != null)
            {
                this.oldValue = FormatString.StringToLong(tBox.Text.ToString());
            }
        }

        #endregion TextBoxKeyDown

        #region Ok cancel

        /// <summary>
        /// Ok button Event Handler
        /// </summary>
        /// <param name="sender"> event sender cast to suitable control specfic type </param>
        /// <param name="e"> event arguments passed into the event handler </param>
        private void Ok(object sender, RoutedEventArgs e)
        {
            // Form fields are written before Cancel is cleared and the window closes.
            this.PostProcessDialog();
            WinSkattDialogs.Kod7_1simple.Cancel = false;
            this.Close();
        }

        /// <summary>
        /// Cancel button Event Handler
        /// </summary>
        /// <param name="sender"> event sender cast to suitable control specfic type </param>
        /// <param name="e"> event arguments passed into the event handler </param>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            WinSkattDialogs.Kod7_1simple.Cancel = true;
            this.Close();
        }

        #endregion Ok cancel
    }
}
