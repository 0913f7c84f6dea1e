/*
 * Handles clicks on the calculation window's checkboxes by writing their state into the form model
 * and re-running a calculation. Print checkboxes are matched by control name and stored as 1 or 0
 * in a field of their form. The non-profit checkbox stores its flag, then calls Sum. Sum runs one
 * of eight summation routines and copies the resulting label and amount into the shared output
 * text block.
 */
using System;
using System.Data;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using CommonWinSkattFunctions;
using CoreFileSerializer;
using CoreFormModel;
using CoreHelpManager;
using CoreInfo;
using CoreMain;
using CorePrintEngine;
using CoreTableModel;
using CoreUtilities;
using Microsoft.Win32;
using WinSkattMainClass;

namespace SkatteberakningMain
{
    /// <summary>
    /// Interaction logic for Skatteberakning.xaml
    /// </summary>
    public partial class Skatteberakning : Window
    {
        /// <summary>
        /// Shared click handler for the print checkboxes; the control's Name picks both the form
        /// number and the field to write.
        /// </summary>
        void CheckBox_Click(object sender, RoutedEventArgs e)
        {
            var checkBox = sender as System.Windows.Controls.CheckBox;
            // Clicks from anything other than a WPF CheckBox are ignored, because the name lookup
            // below needs one.
            if (checkBox == null)
            {
                return;
            }

            string nm = checkBox.Name;
            
            // A name with no case here falls through the switch and writes nothing.
            switch (nm)
            {
                case "Fysiker_Visa_pa_utskrift":
                    // Each case checks that its form exists before writing, so ticking a box for a
                    // form that is absent changes no data.
                    if (WinSkattMain.Instance.AnyForm.FormExist(900))
                    {
                        // Comparing IsChecked with true maps both unchecked (false) and
                        // indeterminate (null) to 0, so only a ticked box stores 1.
                        WinSkattMain.Instance.AnyForm.SetField(900005139, Convert.ToInt32(Fysiker_Visa_pa_utskrift.IsChecked == true)); 
                    } 
                    break;
                
                case "FysikerNY_Visa_pa_utskrift":
                    if (WinSkattMain.Instance.AnyForm.FormExist(910))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(910005139, Convert.ToInt32(FysikerNY_Visa_pa_utskrift.IsChecked == true));
                    }
                    break;

                case "Aktiebolag_Visa_pa_utskrift":
                    if (WinSkattMain.Instance.AnyForm.FormExist(905))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(905005139, Convert.ToInt32(Aktiebolag_Visa_pa_utskrift.IsChecked == true));
                    }
                    break;

                case "AktiebolagNY_Visa_pa_utskrift":
                    if (WinSkattMain.Instance.AnyForm.FormExist(915))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(915005139, Convert.ToInt32(AktiebolagNY_Visa_pa_utskrift.IsChecked == true));
                    }
                    break;

                case "Stiftelse_Visa_pa_utskrift":
                    if (WinSkattMain.Instance.AnyForm.FormExist(920))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(920005139, Convert.ToInt32(Stiftelse_Visa_pa_utskrift.IsChecked == true));
                    }
                    break;

                case "StiftelseNY_Visa_pa_utskrift":
                    if (WinSkattMain.Instance.AnyForm.FormExist(925))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(925005139, Convert.ToInt32(StiftelseNY_Visa_pa_utskrift.IsChecked == true));
                    }
                    break;


                // The two trading-company cases write to a different field number than the other
                // six forms.
                case "HB_Visa_pa_utskrift":
                    if (WinSkattMain.Instance.AnyForm.FormExist(370))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(370000051, Convert.ToInt32(HB_Visa_pa_utskrift.IsChecked == true));
                    }
                    break;

                case "HB_Visa_pa_utskriftNY":
                    if (WinSkattMain.Instance.AnyForm.FormExist(375))
                    {
                        WinSkattMain.Instance.AnyForm.SetField(375000051, Convert.ToInt32(HB_Visa_pa_utskriftNY.IsChecked == true));
                    }
                    break;
            }
        }

        /// <summary>
        /// Click handler for the non-profit checkboxes; it writes the flag, then sums at once so
        /// the shown totals follow the new flag.
        /// </summary>
        private void IdeelForening(object sender, RoutedEventArgs e)
        {
            if (!(sender is System.Windows.Controls.CheckBox))
            {
                return;
            }
            // Any calculation type other than Stiftelse takes the else path, which uses the NY
            // checkbox, its form and the "SSNY" summation.
            if (typeOfBerakning == TypeOfBerakning.Stiftelse)
            {
                WinSkattMain.Instance.AnyForm.SetField(920000033, Convert.ToInt32(Stiftelse_IdeelForening.IsChecked == true));
                Sum("SS");
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField(925000033, Convert.ToInt32(Stiftelse_IdeelForeningNY.IsChecked == true));
                Sum("SSNY");
            }
        }

        /// <summary>
        /// Runs the summation named by the code and shows its outcome; aChoice is passed to the
        /// first six routines, while "SH" and "SHNY" ignore it.
        /// </summary>
        public void Sum(string name, long aChoice = 0)
        {
            // The output block is found by name on the main window, not on this window, so the
            // summary appears there.
            var output = WinSkattMain.Instance.MainWindow.FindName("SB_Output") as TextBlock;

            // An unknown code runs no summation and leaves the output text as it was, but the
            // footnote update below still runs.
            switch (name)
            {
                case "SB":
                    FysikerSummering(aChoice);
                    // The label is lowercased to fit inside the sentence: if the label reads "Att
                    // betala" and the amount "1 200", the output becomes "Skatt att betala: 1
                    // 200".
                    output.Text = "Skatt " + Fysiker_AttFa_AttBetalaBlock.Text.ToLower() + ": " + Fysiker_ATT_aterfa_betala.Text;
                    break;

                case "SBNY":
                    FysikerNYSummering(aChoice);
                    output.Text = "Skatt " + FysikerNY_AttFa_AttBetalaBlock.Text.ToLower() + ": " + FysikerNY_ATT_aterfa_betala.Text;
                    break;

                case "BS":
                    AktiebolagSummering(aChoice);
                    output.Text = "Skatt " + AttFa_AttBetalaBlock.Text.ToLower() + ": " + Aktiebolag_ATT_fa_betala.Text;
                    break;

                case "BSNY":
                    AktiebolagNYSummering(aChoice);
                    output.Text = "Skatt " + AttFa_AttBetalaBlockNY.Text.ToLower() + ": " + Aktiebolag_ATT_aterfa_betalaNY.Text;
                    break;

                case "SS":
                    StiftelseSummering(aChoice);
                    output.Text = "Skatt " + AttFa_AttBetalaBlockSS.Text.ToLower() + ": " + Stiftelse_ATT_fa_betala.Text;
                    break;
                
                case "SSNY":
                    StiftelseNYSummering(aChoice);
                    output.Text = "Skatt " + AttFa_AttBetalaBlockNYSS.Text.ToLower() + ": " + Stiftelse_ATT_aterfa_betalaNY.Text;
                    break;

                case "SH":
                    HandeslbolagSummering();
                    output.Text = "Skatt " + HB_AttFa_AttBetalaBlock.Text.ToLower() + ": " + HB_ATT_fa_betala.Text;
                    break;
                
                case "SHNY":
                    HandeslbolagNYSummering();
                    output.Text = "Skatt " + HB_AttFa_AttBetalaBlockNY.Text.ToLower() + ": " + HB_ATT_fa_betalaNY.Text;
                    break;
            }

            // Runs after every call, whether or not a case matched, so the footnote visibility is
            // refreshed against the current output text.
            MainCore.UpdateFootNoteTextVisibility(output);
        }

    }
}
