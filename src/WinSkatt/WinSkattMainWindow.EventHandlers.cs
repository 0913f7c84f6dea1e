/*
 * Handles the main ribbon window's menu commands, window closing, zoom sliders, keyboard shortcuts
 * and mouse input, and passes most of the work to the shared WinSkattMain instance, which holds
 * the active form, the form model and the save, send and quit logic. Closing runs in two stages.
 * WindowClosing may cancel after checking unsaved state and offering a backup, and WindowClosed
 * then stores the window placement, removes temporary files and ends the process. Key and mouse
 * input is caught in the preview phase, so shortcuts and panning act before the focused control
 * sees it, and the key, wheel and button handlers normally also forward events to both bot manager
 * instances. Mouse down, move and up share the mouseMove flag and the stored start position to
 * drag-scroll the active form.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.IO;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using System.Data;

namespace WinSkatt
{
    /// <summary> Huvudfönster för programmet
    /// </summary>
    public partial class WinSkattMainWindow : ActiproSoftware.Windows.Controls.Ribbon.RibbonWindow
    {
        #region WinSkattEventHandlers
        #region Menu


        /// <summary> Visa formulär 700
        /// </summary>
        private void Bil_Click(object sender, ExecuteRoutedEventArgs e)
        {
            // When no form is active, both current values fall back to 0, which can never match
            // form 700, so ShowForm always runs in that case.
            long currentForm = WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null ? WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo : 0;
            long currentMult = WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null ? WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo : 0;

            // Multiple number 1 is the default. It is replaced by the first multiple of form 700
            // only when FormExist confirms that one. Example: GetFirstMultNoInForm returns 3 and
            // 700/3 exists, so 700/3 is shown; if 700/3 does not exist, 700/1 is used.
            long formNo = 700;
            long multNo = 1;
            long firstMult = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(700);
            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(700, firstMult))
            {
                multNo = firstMult;
            }
            // ShowForm is skipped when that same form and multiple are already active, so repeated
            // clicks do not reload it.
            if (formNo != currentForm || multNo != currentMult)
            {
                WinSkattMainClass.WinSkattMain.Instance.ShowForm(formNo, multNo);
            }
        }

        /// <summary>Avsluta WinSkatt
        /// </summary>
        private void Quit(object sender, RoutedEventArgs e)
        {
            // The flag is cleared before Close. Close raises the Closing event handled by
            // WindowClosing below, so the close can still be cancelled there.
            WinSkattMainClass.WinSkattMain.Instance.updateExpander = false;
            WinSkattMainClass.WinSkattMain.Instance.MainWindow.Close();
        }

        /// <summary>Spara deklaration som
        /// </summary>
        private void SaveAs(object sender, RoutedEventArgs e)
        {
            // A connected cloud session saves through SaveCloud, otherwise through the local Save.
            // Both receive the same event arguments and true as the third argument.
            if (WinSkattCloudManager.Instance.IsConnected())
            {
                WinSkattMainClass.WinSkattMain.Instance.SaveCloud(sender, e, true);
            }
            else
            {
                WinSkattMainClass.WinSkattMain.Instance.Save(sender, e, true);
            }
        }

        /// <summary> Skicka fil
        /// </summary>
        private void SendFile(object sender, RoutedEventArgs e)
        {
            // An empty program version is filled in from the constant before sending, so SendFile
            // does not see it empty.
            if (WinSkattMainClass.WinSkattMain.Instance.BasInfo.ProgramVersion == "")
            {
                WinSkattMainClass.WinSkattMain.Instance.BasInfo.ProgramVersion = WinSkattConstants.Constants.PROGRAM_VERSION;
            }
            // The fixed arguments are a program name, two registry subkey paths and a file
            // extension, passed as they stand.
            WinSkattMainClass.WinSkattMain.Instance.SendFile("Exempelskatt 2017.7.103", @"Software\BL\BL Skatt\BL Skatt besk 2017\filNamn\filNamnTyp", ".sk7", @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data");
        }

        /// <summary>Visa licens
        /// </summary>
        private void ShowLicense(object sender, RoutedEventArgs e)
        {
            WinSkattMainClass.WinSkattMain.Instance.ShowLicense(sender, e);
        }
        #endregion
        #region MainWindow
        /// <summary> Hantera uppstängning av program
        /// </summary>
        private void WindowClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // ShowDeklarationControl is asked only when a form is active. A true result cancels
            // the close at once, before any status, focus or backup step runs.
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null && WinSkattMainClass.WinSkattMain.Instance.ShowDeklarationControl(false, false, true))
            {
                e.Cancel = true;
                return;
            }
            // Reached only when the first check let the close go on. The status dialog is set to
            // its Klar state and expander updates are switched off, as in Quit.
            WinSkattMainClass.WinSkattMain.Instance.ShowStatusDialog(WinSkattDialogs.StatusChangeDialog.TypeOfStatus.Klar);
            WinSkattMainClass.WinSkattMain.Instance.updateExpander = false;

            // Moving focus to the next element takes it from the element that holds it, so
            // anything reacting to lost focus runs before CanQuit is asked.
            if (Keyboard.FocusedElement != null && Keyboard.FocusedElement is UIElement)
            {
                (Keyboard.FocusedElement as UIElement).MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
            }

            // CanQuit has the final say. A false result cancels the close, and neither the backup
            // prompt nor CloseCurrentFile is reached.
            if (!WinSkattMainClass.WinSkattMain.Instance.CanQuit())
            {
                e.Cancel = true;
                return;
            }
            // Settings are read from the current user's registry hive. The same helper object is
            // reused below by changing SubKey before each Read.
            CoreUtilities.ModifyRegistry reg = new CoreUtilities.ModifyRegistry() { BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser, SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\installningar" };

            // The backup prompt appears only when no cloud session is connected and the setting
            // reads exactly "1". A missing value reads as null and skips it.
            if (!WinSkattCloudManager.Instance.IsConnected() && reg.Read("backupAllFilesOnClose") != null && reg.Read("backupAllFilesOnClose") == "1")
            {
                reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";
                // The data folder and the external backup folder are each read from their own
                // subkey, only so they can be shown in the question.
                string dataPath = reg.Read("data");
                reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\backupextern";
                string backupPath = reg.Read("backupexternall");
                // A result of 0 runs BackupAllFiles. Any other answer lets the close go on without
                // a backup.
                if (CoreSharedResources.Dialogs.QuickMessage.Show("\nVill du säkerhetskopiera alla filer i mappen: " + dataPath + "\n\nTill mappen: " + backupPath + "\n\nKlicka \"Ja\" för säkerhetskopiera alla, \"Nej\" för att avsluta utan att säkerhetskopiera.", "Säkerhetskopiera alla", CoreSharedResources.Dialogs.QuickMessage.Type.YesNo, CoreSharedResources.Dialogs.QuickMessage.Image.Question) == 0)
                {
                    WinSkattMainClass.WinSkattMain.BackupAllFiles();
                }
            }

            // Runs on every close that was not cancelled above, whether or not a backup ran.
            WinSkattCloudManager.Instance.CloseCurrentFile();
        }

        /// <summary> Gör så att man ej kan maximera fönstret genom att dubbelklicka på programraden
        /// </summary>
        private void ApplicationButtonMouseDoubleClick(object sender, ActiproSoftware.Windows.CancelRoutedEventArgs e)
        {
            // Cancelling and marking the event handled stops the double-click from acting further,
            // such as maximizing the window.
            e.Cancel = true;
            e.Handled = true;
        }


        /// <summary> Hantera stängingen av huvudfönstret.
        /// </summary>
        internal void WindowClosed(object sender, EventArgs e)
        {
            // Window placement is written to the registry first. Then the cloud manager is shut
            // down and the temporary file directory is removed with all its contents.
            WinSkattDialogs.GeneralDialogFunctions.UpdateWindowToRegistry(WinSkattDialogs.GeneralDialogFunctions.Registry.MAIN_WINDOW, this);
            WinSkattCloudManager.Instance.Deinitialize();
            string tempFileDir = CoreFileSerializer.FileSerializer.GetTemporaryFileDirectory();
            // The existence check keeps Directory.Delete from throwing when the directory was
            // never created or is already gone.
            if (Directory.Exists(tempFileDir))
            {
                Directory.Delete(tempFileDir, true);
            }
            WinSkattMainClass.WinSkattMain.Instance.Quit();
            // Environment.Exit ends the whole process with exit code 0 right after Quit, including
            // any other windows or threads still running.
            System.Environment.Exit(0);
        }

        /// <summary> Hantera vad som ska hända när användaren växlar flik i formulärrutan.
        /// </summary>
        public void OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // SelectionChanged is a bubbling routed event, so this handler also sees changes from
            // selectors nested inside the tabs. Only a change whose first added item is a TabItem
            // named like FORM, compared case-insensitively through ToUpper, goes on.
            TabControl tabControl = sender as TabControl;
            TabItem tabItem = tabControl.SelectedItem as TabItem;
            bool isForm_TabControl = false;
            if (e.AddedItems.Count > 0 && e.AddedItems[0].GetType() == typeof(TabItem) && ((TabItem)e.AddedItems[0]).Name.ToUpper() == FORM.Name.ToUpper())
            {
                isForm_TabControl = true;
            }

            // Any other selection change returns without setting Handled, so it keeps bubbling to
            // outer handlers.
            if (!isForm_TabControl)
            {
                return;
            }

            // A null SelectedItem skips forwarding, but Handled is still set so the event stops
            // here.
            if (tabItem != null)
            {
                WinSkattMainClass.WinSkattMain.Instance.OnSelectionChanged(tabControl, e);
            }
            e.Handled = true;
        }

        /// <summary> Hanterar ändringar i rullningslisten för zoomning av formuläret.
        /// </summary>
        private void scaleSliderFormValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Slider changes that arrive before MainWindowLoaded is set are ignored rather than
            // forwarded.
            if (MainWindowLoaded)
            {
                WinSkattMainClass.WinSkattMain.Instance.ScaleSliderFormValueChanged(sender, e);
            }


        }

        /// <summary>
        /// Ribbon sizes are updated on every change of the menu zoom slider, even before the window
        /// is loaded, while WinSkattMain is told only after loading. The null check on e lets the
        /// method be called without event arguments.
        /// </summary>
        private void scaleSliderMenuValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UpdateRibbonSizes();
            if (MainWindowLoaded)
            {
                WinSkattMainClass.WinSkattMain.Instance.ScaleSliderValueChanged(sender, e);
            }
            if (e != null)
            {
                e.Handled = true;
            }
        }

        /// <summary> Hanterar ändringar i rullningslisten för zoomning av navigationsfönstret.
        /// </summary>
        private void scaleSliderNavPaneValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // Same pattern as the menu slider: forward only after loading, and mark the event
            // handled only when arguments are given.
            if (MainWindowLoaded)
            {
                WinSkattMainClass.WinSkattMain.Instance.ScaleSliderNavPaneValueChanged(sender, e);
            }
            if (e != null)
            {
                e.Handled = true;
            }
        }

        /// <summary> Hanterar ändringar i rullningslisten för zoomning av dialog.
        /// </summary>
        private void scaleSliderDialogValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (MainWindowLoaded)
            {
                // Only the dialog zoom manager is refreshed. The new slider value is not passed
                // along.
                WinSkattDialogs.GeneralDialogFunctions.DialogZoomManager.Instance.UpdateZoom();
            }
            if (e != null)
            {
                e.Handled = true;
            }
        }
        #endregion

        #region Events (Kortkommandon)
        /// <summary> Denna routine läser av användarens tangentbordsinmatning i programmet och ger kommando till de funktioner där kommandot ska verkställas.
        /// </summary>
        public void App_PreviewKeyDown(object sender, KeyEventArgs e)
        {

            // With Ctrl held, the first child of the context panel is searched for a visible
            // ribbon button whose Tag equals the key name; for example Key.S gives "S". The first
            // match gets a simulated user click.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                ActiproSoftware.Windows.Controls.Ribbon.Controls.StackPanel sp = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("rspContextPanel") as ActiproSoftware.Windows.Controls.Ribbon.Controls.StackPanel;
                string keyName = e.Key.ToString();
                // A missing or empty context panel skips the search.
                if (sp != null && sp.Children.Count != 0)
                {
                    WrapPanel wp = sp.Children[0] as WrapPanel;
                    for (int i = 0; i < wp.Children.Count; i++)
                    {
                        // Exact type checks are used, so only direct ribbon Buttons and
                        // PopupButtons are looked at, not subclasses.
                        if (wp.Children[i].GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Button))
                        {
                            ActiproSoftware.Windows.Controls.Ribbon.Controls.Button button = wp.Children[i] as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;
                            if (button.Visibility == System.Windows.Visibility.Visible && button.Tag != null && button.Tag.ToString() == keyName)
                            {
                                button.RaiseClickEvent(new ExecuteRoutedEventArgs(ExecuteReason.User));
                                break;
                            }
                        }
                        else if (wp.Children[i].GetType() == typeof(PopupButton))
                        {
                            PopupButton popButton = wp.Children[i] as PopupButton;
                            // A popup button is searched only when its content is exactly a ribbon
                            // Menu, and then only its direct Button items, one level deep.
                            if (popButton.Visibility == System.Windows.Visibility.Visible && popButton.PopupContent != null && popButton.PopupContent.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Menu))
                            {
                                ActiproSoftware.Windows.Controls.Ribbon.Controls.Menu menu = popButton.PopupContent as ActiproSoftware.Windows.Controls.Ribbon.Controls.Menu;
                                bool stopSearch = false;
                                for (int j = 0; j < menu.Items.Count; j++)
                                {
                                    if (menu.Items[j].GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Button))
                                    {
                                        ActiproSoftware.Windows.Controls.Ribbon.Controls.Button button = menu.Items[j] as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;
                                        if (button.Visibility == System.Windows.Visibility.Visible && button.Tag != null && button.Tag.ToString() == keyName)
                                        {
                                            button.RaiseClickEvent(new ExecuteRoutedEventArgs(ExecuteReason.User));
                                            stopSearch = true;
                                            break;
                                        }
                                    }
                                }
                                // stopSearch carries the inner break out to the outer loop, so at
                                // most one button is clicked per key press.
                                if (stopSearch)
                                {
                                    break;
                                }
                            }
                        }
                    }
                }
            }

            // The search above neither returns nor sets Handled, so the same key press still
            // reaches every check below. Ctrl together with either Shift key makes Left and Right
            // step to the previous or next form, when the event manager exists.
            if ((Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.LeftShift)) ||
                (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.RightShift)) ||
                (Keyboard.IsKeyDown(Key.RightCtrl) && Keyboard.IsKeyDown(Key.RightShift)) ||
                (Keyboard.IsKeyDown(Key.RightCtrl) && Keyboard.IsKeyDown(Key.LeftShift)))
            {
                switch (e.Key)
                {
                    case Key.Left:
                        if (CoreEventManager.EventManager.Instance != null)
                        {
                            CoreEventManager.EventManager.Instance.PreviousForm();
                        }
                        break;

                    case Key.Right:
                        if (CoreEventManager.EventManager.Instance != null)
                        {
                            CoreEventManager.EventManager.Instance.NextForm();
                        }
                        break;
                }
            }


            // F2 is tested with IsKeyDown, so it acts while F2 is held even if e.Key is another
            // key. The Deklarationsteknik item wins; SKV Upplysning is clicked only when the first
            // lookup found no UIElement.
            if (Keyboard.IsKeyDown(Key.F2))
            {
                bool result = false;
                object item = WinSkattMainClass.WinSkattMain.Instance.GetContextPanelItemFromLabel("Deklarationsteknik", true);
                if (item != null && item is UIElement)
                {
                    result = true;
                    SimulateClickEvent((item as UIElement));
                }
                item = WinSkattMainClass.WinSkattMain.Instance.GetContextPanelItemFromLabel("SKV Upplysning", true);
                if (item != null && item is UIElement && !result)
                {
                    SimulateClickEvent((item as UIElement));
                }
            }

            // F12 without Ctrl opens the help page. Ctrl+F12 is handled in the switch below
            // instead.
            if (!(Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl)) && (Keyboard.IsKeyDown(Key.F12)))
            {
                CoreHelpManager.HelpManager.Show("http://support.exempelskatt.example/org/exempelskatt/");
            }

            // Ctrl shortcuts. Most cases set Handled, so the focused control does not also act on
            // the key.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                switch (e.Key)
                {
                    case Key.Z:
                        // Undo and Redo act on the form model entry for the active form's number
                        // and multiple, and need both the event manager and an active form.
                        if (CoreEventManager.EventManager.Instance != null && WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null)
                        {
                            CoreEventManager.EventManager.Instance.Undo(WinSkattMainClass.WinSkattMain.Instance.
                                FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo));
                        }
                        break;

                    case Key.Y:
                        if (CoreEventManager.EventManager.Instance != null && WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null)
                        {
                            CoreEventManager.EventManager.Instance.Redo(WinSkattMainClass.WinSkattMain.Instance.
                                FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo));
                        }
                        break;
                    case Key.F11:
                        if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                        {
                            System.Data.DataTable foretagFAAB = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUtdelningsBerakning");
                            if (foretagFAAB != null)
                            {
                                foretagFAAB.WriteXml(@"c:\utdberakning.xml");
                            }
                        }
                        break;
                    case Key.F12:
                        // Ctrl+F12 inverts the current debug display flag.
                        WinSkattMainClass.WinSkattMain.Instance.SetShowDebugInfo(!CoreMain.MainCore.showDebugInfo, true, false, null);
                        break;
                    case Key.G:
                        // Called with null arguments, the same way as for a menu click without a
                        // sender.
                        QuickCreateNewForm(null, null);
                        e.Handled = true;
                        break;

                    // Ctrl+S is marked handled even when a cloud session is connected and nothing
                    // is saved here.
                    case Key.S:
                        if (!WinSkattCloudManager.Instance.IsConnected())
                        {
                            Save(null, null);
                        }
                        e.Handled = true;
                        break;
                    case Key.K:
                        Calc(null, null);
                        e.Handled = true;
                        break;

                    case Key.B:
                        // Ctrl+B restores the tax calculation window when it exists and is
                        // minimized. In every other case, including when it does not exist,
                        // Skatteberakning_Click runs.
                        if (WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning != null && WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.WindowState == WindowState.Minimized)
                        {
                            WinSkattMainClass.WinSkattMain.Instance.SkatteBerakning.WindowState = WindowState.Normal;
                        }
                        else
                        {
                            Skatteberakning_Click(null, null);
                        }
                        e.Handled = true;
                        break;

                    case Key.L:
                        // The check can take time, so it runs only after the user confirms with
                        // the first button, which returns 0.
                        if (CoreSharedResources.Dialogs.QuickMessage.Show("Detta kan ta tid om du har väldigt många deklarationer.\nVill du ändå fortsätta?", "Kontrollera filer för SRU export", CoreSharedResources.Dialogs.QuickMessage.Type.YesNo, CoreSharedResources.Dialogs.QuickMessage.Image.Question) == 0)
                        {
                            WinSkattMainClass.WinSkattMain.Instance.CheckExportSruElda(true);
                        }
                        e.Handled = true;
                        break;

                    case Key.I:
                        {
                            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                            {
                                e.Handled = true;
                            }
                        }
                        break;
                    case Key.Left:
                    case Key.Right:
                    case Key.Up:
                    case Key.Down:
                        {
                            // With Shift held, the arrow is left to the Ctrl+Shift handling above
                            // and to the focused control. Ctrl with a plain arrow changes tab
                            // through ChangeFlik and is marked handled.
                            if (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift))
                            {
                                break;
                            }
                            else
                            {
                                WinSkattMainClass.WinSkattMain.Instance.ChangeFlik(sender, e);
                                e.Handled = true;
                            }
                        }
                        break;
                }
            }
            // These keys act whenever a form is active, with or without modifiers, so Ctrl+Up and
            // Ctrl+Down also pass through here after ChangeFlik.
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null)
            {
                switch (e.Key)
                {
                    case Key.PageDown:
                    case Key.PageUp:
                        // The page scroll targets the ScrollViewer shown in the root tab item's
                        // TabControl. When the selected content is not a ScrollViewer, the handler
                        // returns and skips the bot forwarding at the end.
                        ScrollViewer currentScrollViewer = (WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem().Content as TabControl).SelectedContent as ScrollViewer;
                        if (currentScrollViewer == null)
                        {
                            return;
                        }
                        if (e.Key == Key.PageUp)
                        {
                            currentScrollViewer.PageUp();
                        }
                        else
                        {
                            currentScrollViewer.PageDown();
                        }
                        break;
                    case Key.Up:
                        {
                            object ctrl = Keyboard.FocusedElement;
                            // Only an exact TextBox moves focus with Up and Down, to the previous
                            // or next control. The key is then marked handled, so the text box
                            // does not get it as well.
                            if (ctrl != null && ctrl.GetType() == typeof(System.Windows.Controls.TextBox))
                            {
                                FocusNextCtrl(FocusNavigationDirection.Previous);
                                e.Handled = true;
                            }
                        }
                        break;
                    case Key.Down:
                        {
                            object ctrl = Keyboard.FocusedElement;
                            if (ctrl != null && ctrl.GetType() == typeof(System.Windows.Controls.TextBox))
                            {
                                FocusNextCtrl(FocusNavigationDirection.Next);
                                e.Handled = true;
                            }
                        }
                        break;
                }
            }
            // Both bot manager instances receive every key press that reaches this point, handled
            // or not.
            CoreBotManager.CoreBotManager.SilentInstance.HandleKeyboardEvent(e);
            CoreBotManager.CoreBotManager.Instance.HandleKeyboardEvent(e);
        }

        /// <summary> Kortkommando för Preview KeyUp
        /// </summary>
        private void App_PreviewKeyUp(object sender, KeyEventArgs e)
        {
            // Key releases go only to the two bot manager instances.
            CoreBotManager.CoreBotManager.SilentInstance.HandleKeyboardEvent(e);
            CoreBotManager.CoreBotManager.Instance.HandleKeyboardEvent(e);
        }

        /// <summary> Zoomar i och ut i formuläret med hjälp av hjulet.
        /// </summary>
        private void App_PreviewMouseScroll(object sender, MouseWheelEventArgs e)
        {
            // Ctrl plus the wheel changes the form zoom slider, when it is visible, by Delta times
            // 0.001. One standard notch of 120 moves the value by 0.12, for example from 1.00 to
            // 1.12, and the result is clamped to the slider's Minimum and Maximum.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                Slider scaleSliderForm = FindName("scaleSliderForm") as Slider;
                if (scaleSliderForm != null && scaleSliderForm.Visibility == System.Windows.Visibility.Visible)
                {
                    double newValue = scaleSliderForm.Value;
                    double amount = 0.001;
                    newValue += e.Delta * amount;

                    if (newValue < scaleSliderForm.Minimum)
                    {
                        newValue = scaleSliderForm.Minimum;
                    }
                    if (newValue > scaleSliderForm.Maximum)
                    {
                        newValue = scaleSliderForm.Maximum;
                    }

                    scaleSliderForm.Value = newValue;
                    WinSkattMainClass.WinSkattMain.Instance.UpdateZoom();
                }
            }

            // The wheel event reaches both bot managers whether or not Ctrl was held.
            CoreBotManager.CoreBotManager.SilentInstance.HandleMouseScrollEvent(e);
            CoreBotManager.CoreBotManager.Instance.HandleMouseScrollEvent(e);
        }
        #endregion
        /// <summary> Startar panorering av formuläret när användaren trycker ned vänster musknapp utanför formulärets kontroller
        /// </summary>
        private void App_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Panning can start only on a left press with an active form. Every control on the
            // form canvas is collected to test whether the press landed on one.
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed && WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null)
            {
                var children = new List<object>();
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.GetControlsFromControl(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas, ref children);

                bool foundControl = false;
                // Buttons and check boxes count as soon as the mouse is over them. Text boxes,
                // rich text boxes, list views, tab items and data grids count only if they are
                // also focusable and hit-test visible, so a non-focusable text box does not block
                // panning.
                for (int i = 0; i < children.Count; i++)
                {
                    System.Windows.Controls.Button button = children[i] as System.Windows.Controls.Button;
                    System.Windows.Controls.CheckBox checkBox = children[i] as System.Windows.Controls.CheckBox;
                    System.Windows.Controls.TextBox textBox = children[i] as System.Windows.Controls.TextBox;
                    RichTextBox richTextBox = children[i] as RichTextBox;
                    ListView listView = children[i] as ListView;
                    TabItem tabItem = children[i] as TabItem;
                    DataGrid dataGrid = children[i] as DataGrid;
                    if (button != null && button.IsMouseOver)
                    {
                        foundControl = true;
                        break;
                    }
                    if (checkBox != null && checkBox.IsMouseOver)
                    {
                        foundControl = true;
                        break;
                    }
                    if (textBox != null && textBox.IsMouseOver && textBox.Focusable && textBox.IsHitTestVisible)
                    {
                        foundControl = true;
                        break;
                    }
                    if (richTextBox != null && richTextBox.IsMouseOver && richTextBox.Focusable && richTextBox.IsHitTestVisible)
                    {
                        foundControl = true;
                        break;
                    }
                    if (listView != null && listView.IsMouseOver && listView.Focusable && listView.IsHitTestVisible)
                    {
                        foundControl = true;
                        break;
                    }
                    if (tabItem != null && tabItem.IsMouseOver && tabItem.Focusable && tabItem.IsHitTestVisible)
                    {
                        foundControl = true;
                        break;
                    }
                    if (dataGrid != null && dataGrid.IsMouseOver && dataGrid.Focusable && dataGrid.IsHitTestVisible)
                    {
                        foundControl = true;
                        break;
                    }
                }
                // Panning begins only over the canvas itself, away from every counted control, and
                // never on form 750.
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.IsMouseOver && !foundControl && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo != 750)
                {

                    ScrollViewer currentScrollViewer = (WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem().Content as TabControl).SelectedContent as ScrollViewer;
                    if (currentScrollViewer == null)
                    {
                        return;
                    }
                    // The cursor is ScrollAll when horizontal scrolling is possible and ScrollNS
                    // when only vertical scrolling is.
                    if (currentScrollViewer.ScrollableWidth > 0)
                    {
                        WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.Cursor = Cursors.ScrollAll;
                    }
                    else
                    {
                        WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.Cursor = Cursors.ScrollNS;
                    }
                    // The press position in canvas coordinates is stored for App_MouseMove, and
                    // mouseMove marks the pan as active until the button is released.
                    mousePosY = e.GetPosition(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas).Y;
                    mousePosX = e.GetPosition(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas).X;
                    mouseMove = true;
                }
            }
            // The press reaches both bot managers whether or not a pan started.
            CoreBotManager.CoreBotManager.SilentInstance.HandleMouseEvent(e);
            CoreBotManager.CoreBotManager.Instance.HandleMouseEvent(e);
        }
        private void App_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // The release goes to the bot managers first. It then ends any pan and resets the
            // canvas cursor.
            CoreBotManager.CoreBotManager.SilentInstance.HandleMouseEvent(e);
            CoreBotManager.CoreBotManager.Instance.HandleMouseEvent(e);
            if (e.LeftButton == System.Windows.Input.MouseButtonState.Released && WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas != null)
            {
                mouseMove = false;
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.Cursor = Cursors.Arrow;
            }
        }
        /// <summary>
        /// While the left button is held and a pan is active, the form scrolls by the distance
        /// between the stored press position and the current pointer, both in canvas coordinates.
        /// Example: pressed at Y 200 and now at Y 190 gives yOffset 10, so the vertical offset
        /// grows by 10. With the button up, a leftover pan cursor is reset to Arrow.
        /// </summary>
        private void App_MouseMove(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas != null)
            {
                if (e.LeftButton == System.Windows.Input.MouseButtonState.Pressed)
                {
                    if (mouseMove)
                    {
                        ScrollViewer currentScrollViewer = (WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem().Content as TabControl).SelectedContent as ScrollViewer;
                        // Form 750 never pans, matching the check in App_PreviewMouseDown.
                        if (currentScrollViewer == null || WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == 750)
                        {
                            return;
                        }
                        double yOffset = mousePosY - Mouse.GetPosition(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas).Y;
                        double xOffset = mousePosX - Mouse.GetPosition(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas).X;
                        currentScrollViewer.ScrollToVerticalOffset(currentScrollViewer.VerticalOffset + yOffset);
                        currentScrollViewer.ScrollToHorizontalOffset(currentScrollViewer.HorizontalOffset + xOffset);
                    }
                }
                else
                {
                    if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.Cursor != Cursors.Arrow)
                    {
                        WinSkattMainClass.WinSkattMain.Instance.ActiveForm.Canvas.Cursor = Cursors.Arrow;
                    }
                }
            }
        }

        /// <summary>
        /// Right-click rebuilds the grid's context menu for the active form. Forms in the FORMS
        /// series above number 2, and forms 750, 840 and 846, get a menu; any other form has an
        /// existing menu removed.
        /// </summary>
        private void WinSkatt_MouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm == null)
            {
                return;
            }
            long formNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo;
            if (((FormInformation.FormInfo.Serie)CoreInfo.ApplicationInfo.FormInfo.GetSerie(formNo) == FormInformation.FormInfo.Serie.FORMS &&
                formNo > 2) || (formNo == 750 || formNo == 840 || formNo == 846))
            {
                // An existing menu is reused. The QuickCreateNewForm handler is detached from its
                // first item before the items are cleared.
                if (tabGrid.ContextMenu == null)
                {
                    tabGrid.ContextMenu = new ActiproSoftware.Windows.Controls.Ribbon.Controls.ContextMenu();
                }
                else
                {
                    (tabGrid.ContextMenu.Items[0] as MenuItem).Click -= QuickCreateNewForm;
                    tabGrid.ContextMenu.Items.Clear();
                }
                MenuItem contItem = null;
                // Forms 750, 840 and 846 get only the print item. Other forms also get the
                // new-attachment item, added first so that it is the Items[0] detached on the next
                // right-click.
                if (formNo != 750 && formNo != 840 && formNo != 846)
                {
                    contItem = new MenuItem();
                    contItem.Header = "Öppna ny bilaga (Ctrl+G)";
                    contItem.Click += QuickCreateNewForm;
                    tabGrid.ContextMenu.Items.Add(contItem);
                }
                contItem = new MenuItem();
                contItem.Header = "Skriv ut denna sida";
                contItem.Click += PrintForm;
                tabGrid.ContextMenu.Items.Add(contItem);
            }
            else
            {
                // For forms without a menu, the handler is detached, the items cleared and the
                // menu set to null, so a right-click shows no menu.
                if (tabGrid.ContextMenu != null)
                {
                    (tabGrid.ContextMenu.Items[0] as MenuItem).Click -= QuickCreateNewForm;
                    tabGrid.ContextMenu.Items.Clear();
                    tabGrid.ContextMenu = null;
                }
            }
        }
        #endregion
    }
}
