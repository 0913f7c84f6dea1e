/*
 * A modal WPF dialog for editing eight amounts on the active form, showing their sum and saving
 * them on OK. Open builds the window, then Initialize wires the textbox handlers and loads the
 * values. PreProcessDialog locks boxes when IsLinked reports the given form pairs. While editing,
 * the value at focus entry lets ProcessDialog skip recomputing the total when nothing changed. Ok
 * writes the fields, a derived total and a show-zero flag back, and clears the static Cancel flag,
 * which the caller reads after Open returns.
 */
#pragma warning disable 1591

namespace WinSkattDialogs
{
    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Input;
    using CommonWinSkattFunctions;
    using CoreCommonTypes;
    using static CoreSharedResources.Dialogs.CoreDialogFunctions;
    using WinSkattMainClass;

    /// <summary>
    /// Interaction logic for Kod83.xaml
    /// </summary>
    public partial class Kod83 : Window
    {
        /// <summary>
        /// Value of the focused textbox when it gained keyboard focus, parsed as a long;
        /// ProcessDialog compares the box's current text against it to decide whether the total
        /// needs refreshing.
        /// </summary>
        private long oldValue;

        #region Constructor

        public Kod83()
        {
            InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
            // Cancel is static and shared by every instance, so it is reset here; a window closed
            // any way other than Ok then reports cancellation.
            Kod83.Cancel = true;
        }

        #endregion // Constructor

        #region Properties
        /// <summary>
        /// Read by the caller once Open returns; true unless Ok ran, and because it is static it
        /// reflects only the most recently closed dialog.
        /// </summary>
        public static bool Cancel = true;
        #endregion Properties

        #region Event handlers

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            // With no owned windows the main window becomes owner; otherwise the dialog is owned
            // by the last entry in OwnedWindows, so it stacks above a dialog that is already open.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
            }
        }

        private void WindowClosed(object sender, EventArgs e)
        {
            // Detaches the handlers SetupEvents attached to the same nine textboxes, then releases
            // the zoom handling started in the constructor.
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text1);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text2);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text3);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text4);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text5);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text6);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text7);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text8);
            WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text9);
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        #endregion // Event handlers

        #region Methods

        /// <summary>
        /// Opens dialog
        /// </summary>
        public static void Open(bool K12IsConnected)
        {
            // ShowDialog blocks until the window closes, so Initialize must run first for handlers
            // and values to be in place when it appears.
            Kod83 dialog = new Kod83();
            dialog.Initialize(K12IsConnected);
            dialog.ShowDialog();
        }

        /// <summary>
        /// Initializes dialog
        /// </summary>
        private void Initialize(bool K12IsConnected)
        {
            // Handlers are attached before PreProcessDialog fills the boxes.
            this.SetupEvents();
            this.PreProcessDialog(K12IsConnected);
        }

        /// <summary>
        /// Set up events
        /// </summary>
        private void SetupEvents()
        {
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text1);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text2);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text3);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text4);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text5);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text6);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text7);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text8);
            WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text9);
        }

        /// <summary>
        /// Preprocesses dialog
        /// </summary>
        private void PreProcessDialog(bool K12IsConnected)
        {
            // Each locked box is also made non-focusable, so keyboard navigation cannot land on
            // it.
            if (WinSkattMain.Instance.ActiveForm.IsLinked(102L, 225L))
            {
                Text3.IsEnabled = false;
                Text3.Focusable = false;
            }

            // Text4 is locked on a direct link from 102 to 207, or when both links 102 to 225 and
            // 225 to 207 exist.
            if ((WinSkattMain.Instance.ActiveForm.IsLinked(102L, 207L)) ||
                    ((WinSkattMain.Instance.ActiveForm.IsLinked(102L, 225L)) &&
                     (WinSkattMain.Instance.ActiveForm.IsLinked(225L, 207L))))
            {
                this.Text4.IsEnabled = false;
                this.Text4.Focusable = false;
            }

            // Unlike the other boxes, Text5 is locked by the caller's flag rather than a link
            // check.
            if (K12IsConnected)
            {
                this.Text5.IsEnabled = false;
                this.Text5.Focusable = false;
            }

            if (WinSkattMain.Instance.ActiveForm.IsLinked(102L, 120L))
            {
                Text6.IsEnabled = false;
                Text6.Focusable = false;
            }

            if (WinSkattMain.Instance.ActiveForm.IsLinked(102L, 210L))
            {
                Text7.IsEnabled = false;
                Text7.Focusable = false;
            }

            if (WinSkattMain.Instance.ActiveForm.IsLinked(102L, 591L))
            {
                Text9.IsEnabled = false;
                Text9.Focusable = false;
            }

            // Box1 mirrors the show-zero setting of field 102000065, the same field
            // PostProcessDialog later writes the total into.
            Box1.IsChecked = WinSkattMain.Instance.ActiveForm.IsShowZero(102000065L, 0L);

            Text1.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000064L, null));
            Text2.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000979L, null));
            Text3.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000982L, null));
            Text4.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000984L, null));
            Text5.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000985L, null));
            Text6.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000986L, null));
            Text7.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000987L, null));
            Text9.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.GetField(102000937L, null));
            // Text8 is filled from SumFieldsMultNo over the eight field numbers loaded above; it
            // is never written back, so it only displays the sum.
            Text8.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.ActiveForm.SumFieldsMultNo(1L, 102000064L, 102000979L, 102000982L, 102000984L, 102000985L, 102000986L, 102000987L, 102000937L));
        }

        /// <summary>
        /// Processes dialog
        /// </summary>
        private void ProcessDialog(object sender, RoutedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            // Both values go through StringToLong, so leaving a box with text that parses to the
            // same number as on entry, for example "1500" in and "1500" out, returns without
            // recomputing.
            if (textbox == null || this.oldValue == FormatString.StringToLong(textbox.Text))
            {
                return;
            }

            // Only the listed boxes trigger a refresh.
            switch (textbox.Name)
            {
                case "Text2":
                case "Text3":
                case "Text4":
                case "Text5":
                case "Text6":
                case "Text7":
                case "Text9":
                    // Sums all eight input boxes, leaving out Text8 because it holds the result;
                    // with Text1 100, Text2 50, Text3 25 and the rest 0, Text8 shows 175
                    // formatted.
                    Double Total = FormatString.StringToDouble(Text1.Text) + FormatString.StringToDouble(Text2.Text) + FormatString.StringToDouble(Text3.Text) +
                    FormatString.StringToDouble(Text4.Text) + FormatString.StringToDouble(Text5.Text) + FormatString.StringToDouble(Text6.Text) + FormatString.StringToDouble(Text7.Text) +
                    FormatString.StringToDouble(Text9.Text);
                    Text8.Text = WinSkattForm.FormatInput(Total);
                    break;
            }
        }

        /// <summary>
        /// Postprocesses dialog
        /// </summary>
        private void PostProcessDialog()
        {
            // The checkbox state is stored as the show-zero flag of field 102000065, the
            // counterpart of the IsShowZero read in PreProcessDialog.
            if (Box1.IsChecked.Value == true)
            {
                WinSkattMain.Instance.ActiveForm.SetShowZero(true, 102000065L);
            }
            else
            {
                WinSkattMain.Instance.ActiveForm.SetShowZero(false, 102000065L);
            }

            // Each box is saved to the same field number it was loaded from; Text8 is not saved.
            WinSkattMain.Instance.ActiveForm.SetField(102000064L, FormatString.StringToDouble(Text1.Text), null);
            WinSkattMain.Instance.ActiveForm.SetField(102000979L, FormatString.StringToDouble(Text2.Text), null);
            WinSkattMain.Instance.ActiveForm.SetField(102000982L, FormatString.StringToDouble(Text3.Text), null);
            WinSkattMain.Instance.ActiveForm.SetField(102000984L, FormatString.StringToDouble(Text4.Text), null);
            WinSkattMain.Instance.ActiveForm.SetField(102000985L, FormatString.StringToDouble(Text5.Text), null);
            WinSkattMain.Instance.ActiveForm.SetField(102000986L, FormatString.StringToDouble(Text6.Text), null);
            WinSkattMain.Instance.ActiveForm.SetField(102000987L, FormatString.StringToDouble(Text7.Text), null);
            WinSkattMain.Instance.ActiveForm.SetField(102000937L, FormatString.StringToDouble(Text9.Text), null);

            // The total is recomputed from the boxes rather than taken from Text8's displayed
            // text.
            Double Total = FormatString.StringToDouble(Text1.Text) + FormatString.StringToDouble(Text2.Text) + FormatString.StringToDouble(Text3.Text) +
                FormatString.StringToDouble(Text4.Text) + FormatString.StringToDouble(Text5.Text) + FormatString.StringToDouble(Text6.Text) + FormatString.StringToDouble(Text7.Text) +
                FormatString.StringToDouble(Text9.Text);
            // Field 102000065 gets the total only when it differs from GetField for 102000064 with
            // argument 1; otherwise 0 is stored. If that call returns 1000 and only Text1 holds
            // 1000, 0 is stored; adding 200 in Text2 stores 1200.
            if (Total != WinSkattMain.Instance.ActiveForm.GetField(102000064L, 1L, null))
            {
                WinSkattMain.Instance.ActiveForm.SetField(102000065L, Total, null);
            }
            else
            {
                WinSkattMain.Instance.ActiveForm.SetField(102000065L, 0, null);
            }
        }

        /// <summary>
        /// Processes return key down presses in textboxes
        /// </summary>
        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (!(sender is TextBox))
            {
                return;
            }

            // Return moves to the next control, Up and Down use the limited navigation; marking
            // these keys Handled keeps the TextBox from processing them too, while other keys pass
            // through.
            switch (e.Key)
            {
                case Key.Return:
                    GeneralDialogFunctions.FocusNextCtrl(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                case Key.Up:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children, FocusNavigationDirection.Previous);
                    e.Handled = true;
                    break;
                case Key.Down:
                    GeneralDialogFunctions.FocusNextCtrl_Limited(LayoutRoot.Children);
                    e.Handled = true;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Handles mouse focus change
        /// </summary>
        private void TextBox_GotKeyboardFocus(object sender, KeyboardFocusChangedEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (textbox == null)
            {
                return;
            }

            // Records the starting value that ProcessDialog compares against when the box is left.
            this.oldValue = FormatString.StringToLong(textbox.Text);
        }

        /// <summary>
        /// Handles ok-button press
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            // Fields are saved before Cancel is cleared and the window closes; WindowClosed then
            // detaches the textbox handlers.
            this.PostProcessDialog();
            Kod83.Cancel = false;
            Close();
        }

        /// <summary>
        /// Handles cancel-button press
        /// </summary>
        private void Avbryt(object sender, RoutedEventArgs e)
        {
            // Nothing is written, so any edits in the boxes are discarded.
            Kod83.Cancel = true;
            Close();
        }

        #endregion Methods
    }
}

#pragma warning restore 1591
