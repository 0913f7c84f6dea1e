/*
 * Keyboard, focus and button handlers for the Skatteberakning window that connect its text boxes
 * to the shared WinSkattMain form data. The current typeOfBerakning field chooses which panel's
 * Children the Return, Up and Down keys move focus through, and which load-and-sum path the
 * transfer button runs. When a known text box loses focus, its text is parsed to a double and
 * written to one numbered field of WinSkattMain.Instance.AnyForm, and most such edits then
 * recompute the current calculation through SumCurrentBerakning. TransferValues works the other
 * way, pulling values from the forms before calling Sum with a prefix for the active calculation.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CoreConversionManager;
using CoreHelpManager;
using CoreMainForm;
using WinSkattMainClass;
using WinSkattDialogs;
using System.Data;
using ActiproSoftware.Windows.Controls;
using CoreCommonTypes;


namespace SkatteberakningMain
{
    public partial class Skatteberakning : Window
    {

        #region Event handlers

        #region Keyboard

        /// <summary>
        /// Turns Return, Up and Down into focus moves inside the panel that belongs to the active
        /// typeOfBerakning, so the user steps through that calculation's inputs only. Return uses
        /// FocusNextCtrl, while Up and Down use FocusNextCtrl_Limited, with Up passing
        /// FocusNavigationDirection.Previous and Down using the call's default direction. Any other
        /// key, or a typeOfBerakning with no case here, is left unhandled and reaches the TextBox
        /// as usual.
        /// </summary>
        private void TextBox_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // The handler is shared, so a sender that is not a TextBox is ignored and focus moves
            // only start from input fields.
            if (!(sender is TextBox))
                return;

            // Every case below has the same three-key shape and differs only in the container
            // whose Children list is walked, so a calculation type without its own case here gets
            // no key handling at all.
            switch (typeOfBerakning)
            {
                case TypeOfBerakning.Aktiebolag:
                    switch (e.Key)
                    {
                        case Key.Return:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(this.AktieBolag.Children);
                            // Marking the key handled stops the TextBox and its parents from also
                            // acting on it after focus has already moved.
                            e.Handled = true;
                            break;

                        case Key.Up:
                            // Up walks the same Children list backwards, for example asking
                            // FocusNextCtrl_Limited for the previous control in AktieBolag rather
                            // than the next one.
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.AktieBolag.Children, FocusNavigationDirection.Previous);
                            e.Handled = true;
                            break;

                        case Key.Down:
                            // With no direction given, Down relies on the default of
                            // FocusNextCtrl_Limited, unlike the explicit Previous passed for Up.
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.AktieBolag.Children);
                            e.Handled = true;
                            break;
                    }
                    break;
                case TypeOfBerakning.AktiebolagNY:
                    switch (e.Key)
                    {
                        case Key.Return:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(this.AktieBolagNY.Children);
                            e.Handled = true;
                            break;

                        case Key.Up:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.AktieBolagNY.Children, FocusNavigationDirection.Previous);
                            e.Handled = true;
                            break;

                        case Key.Down:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.AktieBolagNY.Children);
                            e.Handled = true;
                            break;
                    } break;
                case TypeOfBerakning.Stiftelse:
                    switch (e.Key)
                    {
                        case Key.Return:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(this.Stiftelse.Children);
                            e.Handled = true;
                            break;

                        case Key.Up:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.Stiftelse.Children, FocusNavigationDirection.Previous);
                            e.Handled = true;
                            break;

                        case Key.Down:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.Stiftelse.Children);
                            e.Handled = true;
                            break;
                    } break;
                case TypeOfBerakning.StiftelseNY:
                    switch (e.Key)
                    {
                        case Key.Return:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(this.StiftelseNY.Children);
                            e.Handled = true;
                            break;

                        case Key.Up:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.StiftelseNY.Children, FocusNavigationDirection.Previous);
                            e.Handled = true;
                            break;

                        case Key.Down:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.StiftelseNY.Children);
                            e.Handled = true;
                            break;
                    } break;
                // The Fysiker, FysikerNY and both Handelsbolag cases walk canvases whose names
                // differ from the type names, so renaming a panel in the markup must be matched
                // here.
                case TypeOfBerakning.Fysiker:
                    switch (e.Key)
                    {
                        case Key.Return:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(this.Fysiker_Canvas.Children);
                            e.Handled = true;
                            break;

                        case Key.Up:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.Fysiker_Canvas.Children, FocusNavigationDirection.Previous);
                            e.Handled = true;
                            break;

                        case Key.Down:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.Fysiker_Canvas.Children);
                            e.Handled = true;
                            break;
                    } break;
                case TypeOfBerakning.FysikerNY:
                    switch (e.Key)
                    {
                        case Key.Return:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(this.FysikerNY_Canvas.Children);
                            e.Handled = true;
                            break;

                        case Key.Up:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.FysikerNY_Canvas.Children, FocusNavigationDirection.Previous);
                            e.Handled = true;
                            break;

                        case Key.Down:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.FysikerNY_Canvas.Children);
                            e.Handled = true;
                            break;
                    } break;
                case TypeOfBerakning.Handelsbolag:
                    switch (e.Key)
                    {
                        case Key.Return:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(this.HB_Canvas.Children);
                            e.Handled = true;
                            break;

                        case Key.Up:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.HB_Canvas.Children, FocusNavigationDirection.Previous);
                            e.Handled = true;
                            break;

                        case Key.Down:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.HB_Canvas.Children);
                            e.Handled = true;
                            break;
                    } break;
                case TypeOfBerakning.HandelsbolagNY:
                    switch (e.Key)
                    {
                        case Key.Return:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl(this.HB_CanvasNY.Children);
                            e.Handled = true;
                            break;

                        case Key.Up:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.HB_CanvasNY.Children, FocusNavigationDirection.Previous);
                            e.Handled = true;
                            break;

                        case Key.Down:
                            WinSkattDialogs.GeneralDialogFunctions.FocusNextCtrl_Limited(this.HB_CanvasNY.Children);
                            e.Handled = true;
                            break;
                    } break;
            }
        }
        #endregion

        /// <summary>
        /// Close
        /// </summary>
        private void Ok(object sender, RoutedEventArgs e)
        {
            // Cancel is cleared before Close so that code reading it after the window has closed
            // sees the dialog as confirmed.
            Cancel = false;
            // Handled keeps the click from routing further up the element tree.
            e.Handled = true;
            this.Close();
        }

        /// <summary>
        /// Writes the edited value back to the shared form data as soon as a recognised text box
        /// loses focus. The switch is keyed on the control's Name string, so renaming a TextBox in
        /// the markup disconnects it: an unmatched name writes nothing and skips the sum.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // The as cast keeps a sender of another type from throwing; it yields null and the
            // method returns without writing anything.
            TextBox textBox = sender as TextBox;
            if (textBox == null)
                return;

            // Only cases that set doSum trigger SumCurrentBerakning, so one recalculation runs
            // after the write instead of on every focus change.
            bool doSum = false;
            switch (textBox.Name)
            {
                case "Aktiebolag_SkatteavdragNY":
                    // Each case parses the control's text with FormatString.StringToDouble and
                    // stores the result into one numbered AnyForm field with 1 as the third
                    // argument; that field number is the only link between this box and the form
                    // data.
                    WinSkattMain.Instance.AnyForm.SetField(915000015, FormatString.StringToDouble(this.Aktiebolag_SkatteavdragNY.Text), 1);
                    doSum = true;
                    break;

                case "Aktiebolag_Skatteavdrag":
                    WinSkattMain.Instance.AnyForm.SetField(905000015, FormatString.StringToDouble(this.Aktiebolag_Skatteavdrag.Text), 1);
                    doSum = true;
                    break;

                case "Aktiebolag_Forseningsavgift":
                    WinSkattMain.Instance.AnyForm.SetField(905000102, FormatString.StringToDouble(this.Aktiebolag_Forseningsavgift.Text), 1);
                    doSum = true;
                    break;

                case "Aktiebolag_Ranta":
                    WinSkattMain.Instance.AnyForm.SetField(905000019, FormatString.StringToDouble(this.Aktiebolag_Ranta.Text), 1);
                    doSum = true;
                    break;

                case "Aktiebolag_ForseningsavgiftNY":
                    WinSkattMain.Instance.AnyForm.SetField(915000102, FormatString.StringToDouble(this.Aktiebolag_ForseningsavgiftNY.Text), 1);
                    doSum = true;
                    break;

                case "Aktiebolag_RantaNY":
                    WinSkattMain.Instance.AnyForm.SetField(915000019, FormatString.StringToDouble(this.Aktiebolag_RantaNY.Text), 1);
                    doSum = true;
                    break;

                case "Stiftelse_Forseningsavgift":
                    WinSkattMain.Instance.AnyForm.SetField(920000031, FormatString.StringToDouble(this.Stiftelse_Forseningsavgift.Text), 1);
                    doSum = true;
                    break;

                case "Stiftelse_Ranta":
                    WinSkattMain.Instance.AnyForm.SetField(920000019, FormatString.StringToDouble(this.Stiftelse_Ranta.Text), 1);
                    doSum = true;
                    break;

                case "Stiftelse_SkatteavdragNY":
                    WinSkattMain.Instance.AnyForm.SetField(925000015, FormatString.StringToDouble(this.Stiftelse_SkatteavdragNY.Text), 1);
                    doSum = true;
                    break;

                case "Stiftelse_Skatteavdrag":

                    WinSkattMain.Instance.AnyForm.SetField(920000015, FormatString.StringToDouble(this.Stiftelse_Skatteavdrag.Text), 1);
                    doSum = true;
                    break;

                case "Stiftelse_ForseningsavgiftNY":
                    WinSkattMain.Instance.AnyForm.SetField(925000031, FormatString.StringToDouble(this.Stiftelse_ForseningsavgiftNY.Text), 1);
                    doSum = true;
                    break;


                case "Fysiker_Forseningsavgift":
                    WinSkattMain.Instance.AnyForm.SetField(900000062, FormatString.StringToDouble(this.Fysiker_Forseningsavgift.Text), 1);
                    doSum = true;
                    break;


                case "Fysiker_Ranta":
                    WinSkattMain.Instance.AnyForm.SetField(900000070, FormatString.StringToDouble(this.Fysiker_Ranta.Text), 1);
                    doSum = true;
                    break;

                case "FysikerNY_Forseningsavgift":
                    WinSkattMain.Instance.AnyForm.SetField(910000062, FormatString.StringToDouble(this.FysikerNY_Forseningsavgift.Text), 1);
                    doSum = true;
                    break;


                case "FysikerNY_Ranta":
                    WinSkattMain.Instance.AnyForm.SetField(910000070, FormatString.StringToDouble(this.FysikerNY_Ranta.Text), 1);
                    doSum = true;
                    break;

                case "HB_SkatteavdragNY":
                    WinSkattMain.Instance.AnyForm.SetField(375000032, FormatString.StringToDouble(this.HB_SkatteavdragNY.Text), 1);
                    break;


                case "HB_Skatteavdrag":
                    WinSkattMain.Instance.AnyForm.SetField(370000032, FormatString.StringToDouble(this.HB_Skatteavdrag.Text), 1);
                    doSum = true;
                    break;


                case "HB_Ranta":
                    WinSkattMain.Instance.AnyForm.SetField(370000159, FormatString.StringToDouble(this.HB_Ranta.Text), 1);
                    doSum = true;
                    break;


                case "HB_Forseningsavgift":
                    WinSkattMain.Instance.AnyForm.SetField(370000069, FormatString.StringToDouble(this.HB_Forseningsavgift.Text), 1);
                    break;


                case "HB_ForseningsavgiftNY":
                    WinSkattMain.Instance.AnyForm.SetField(375000069, FormatString.StringToDouble(this.HB_ForseningsavgiftNY.Text), 1);
                    break;
            }
            if (doSum)
            {
                
                    // The recalculation runs after the new value is stored so the sum includes the
                    // edit; true is the argument used for every call from this handler.
                    SumCurrentBerakning(true);
            }
        }

        /// <summary>
        /// use WinSkattMain to get the values from the forms and give it to the
        /// in the interface and update the sums
        /// </summary>
        private void TransferValues(object sender, RoutedEventArgs e)
        {
            // Only a Button sender proceeds; any other sender returns here with the event left
            // unhandled so it keeps routing.
            if (!(sender is Button))
                return;


            // Each form-based type loads values with its own GetValuesFromForms number and then
            // sums with a matching prefix, for example FysikerNY loads with 2 and sums with "SBNY"
            // and 2. The two Handelsbolag types instead go through GetValuesFromHB and pass 0 as
            // the second Sum argument.
            switch (typeOfBerakning)
            {
                case TypeOfBerakning.Fysiker:
                    // Loading has to come before Sum so that the sum works on the freshly
                    // transferred values.
                    WinSkattMain.Instance.AnyForm.GetValuesFromForms(1);
                    Sum("SB", 2);
                    break;

                case TypeOfBerakning.FysikerNY:
                    WinSkattMain.Instance.AnyForm.GetValuesFromForms(2);
                    Sum("SBNY", 2);
                    break;

                case TypeOfBerakning.Aktiebolag:
                    WinSkattMain.Instance.AnyForm.GetValuesFromForms(3);
                    Sum("BS", 2);
                    break;

                case TypeOfBerakning.AktiebolagNY:
                    WinSkattMain.Instance.AnyForm.GetValuesFromForms(4);
                    Sum("BSNY", 2);
                    break;

                case TypeOfBerakning.Stiftelse:
                    WinSkattMain.Instance.AnyForm.GetValuesFromForms(5);
                    Sum("SS", 2);
                    break;

                case TypeOfBerakning.StiftelseNY:
                    WinSkattMain.Instance.AnyForm.GetValuesFromForms(6);
                    Sum("SSNY", 2);
                    break;

                case TypeOfBerakning.Handelsbolag:
                    // GetValuesFromHB receives typeOfBerakning itself, so one method serves both
                    // Handelsbolag variants.
                    GetValuesFromHB(typeOfBerakning);
                    Sum("SH", 0);
                    break;

                case TypeOfBerakning.HandelsbolagNY:
                    GetValuesFromHB(typeOfBerakning);
                    Sum("SHNY", 0);
                    break;
            }
            // Handled is set even when typeOfBerakning matches no case, so once a Button raised
            // the click it stops routing further.
            e.Handled = true;
        }

        #endregion
    }

}
