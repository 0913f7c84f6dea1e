/*
 * Wires up the tax calculation window's input controls and handles its three sub-dialog buttons.
 * SetupEvents takes a form-type string and passes that form's text boxes and rich text boxes to
 * the shared handler setup on WinSkattMain.Instance.AnyForm. CheckRadionButtonStatus reads the
 * current typeOfBerakning and shows or collapses that form's Transfer control depending on its
 * Auto radio button. Each click handler opens a modal dialog, and only if the dialog was not
 * cancelled does it let the dialog write its values back and then recalculate the current form's
 * sums.
 */
using CoreFormModel;
using CoreSharedResources;
using System.Windows;
using System.Windows.Controls;
using WinSkattMainClass;

namespace SkatteberakningMain
{
    /// <summary>
    /// Interaction logic for Skatteberakning.xaml
    /// </summary>
    public partial class Skatteberakning : Window
    {
        /// <summary>
        /// Chooses a branch by exact, case-sensitive string comparison on x. A string that matches
        /// none of "AktieBolag", "Stiftelse", "Fysiker" or "HB" wires nothing and changes no
        /// tooltip.
        /// </summary>
        private void SetupEvents(string x)
        {
            // The match needs the capital B in "AktieBolag". Any other casing falls through every
            // branch.
            if (x == "AktieBolag")
            {

                // The first group of 13 text boxes is the Aktiebolag form's fields. Each one goes
                // to the same shared setup routine, so all of them get whatever handlers AnyForm
                // attaches to dialog text boxes.
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_ATT_fa_betala);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_Avkastningsskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_Bolagsskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_Fastighetsskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_Forseningsavgift);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_Kompletteringsbetalning);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_Loneskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_overskjutandeskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_Ranta);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_Skatteavdrag);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_Summa_skatter);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_Skattereduktion);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_Slutlig_skatt);


                // The NY group mirrors the 13 fields above. It uses its own controls, so both the
                // plain and the NY layout are wired whichever one is shown later.
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_ATT_aterfa_betalaNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_AvkastningsskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_BolagsskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_FastighetsskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_ForseningsavgiftNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_KompletteringbetalningNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_LoneskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_OverskjutandeskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_RantaNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_SkatteavdragNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_Summa_skatterNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_SkattereduktionNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Aktiebolag_Slutlig_skattNY);

                // The comment fields are rich text boxes, so they go through the separate
                // rich-text setup routine instead of the text box one.
                WinSkattMain.Instance.AnyForm.SetupDialogRichTextBoxEvents(Aktiebolag_Kommentarer);
                WinSkattMain.Instance.AnyForm.SetupDialogRichTextBoxEvents(AktiebolagNY_Kommentarer);


                // A TextBlock rather than a plain string is used as the tooltip content so that
                // its alignment can be set. The text is a fixed, multi-line table joined with "\n"
                // and padded with runs of spaces.
                TextBlock tx = new TextBlock();
                tx.Text = "Information:" + "\n"
                            + "Räkenskapsår som avslutas  har   Betalningsperioden" + "\n"
                            + "20140101-20140430"
                            + "                     " + "Jun 2013-Maj 2014" + "\n"
                            + "20140501-20140630"
                            + "                     " + "Aug 2013-Jul 2014" + "\n"
                            + "20140701-20140831"
                            + "                     " + "Okt 2013-Sep2014" + "\n"
                            + "20140901-20141231"
                            + "                     " + "Feb 2014-Jan 2015";
                // Left alignment keeps the space-padded columns lined up as they were typed. This
                // only holds if the tooltip's font lays out the spaces evenly.
                tx.TextAlignment = TextAlignment.Left;
                // Only the NY Skatteavdrag field gets this tooltip. The plain
                // Aktiebolag_Skatteavdrag field is left without one.
                Aktiebolag_SkatteavdragNY.ToolTip = tx;

                
            }
            else if (x == "Stiftelse")
            {
                // The Stiftelse branch repeats the Aktiebolag structure: 13 plain fields, 13 NY
                // fields, two comment boxes and the same tooltip. The only difference is the
                // Stiftelse_ prefix on the control names.
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_ATT_fa_betala);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_Avkastningsskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_Bolagsskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_Fastighetsskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_Forseningsavgift);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_Kompletteringsbetalning);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_Loneskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_overskjutandeskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_Ranta);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_Skatteavdrag);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_Summa_skatter);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_Skattereduktion);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_Slutlig_skatt);


                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_ATT_aterfa_betalaNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_AvkastningsskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_BolagsskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_FastighetsskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_ForseningsavgiftNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_KompletteringbetalningNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_LoneskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_OverskjutandeskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_RantaNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_SkatteavdragNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_Summa_skatterNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_SkattereduktionNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Stiftelse_Slutlig_skattNY);

                WinSkattMain.Instance.AnyForm.SetupDialogRichTextBoxEvents(Stiftelse_Kommentarer);
                WinSkattMain.Instance.AnyForm.SetupDialogRichTextBoxEvents(StiftelseNY_Kommentarer);

                // A new TextBlock is built here rather than shared with the Aktiebolag branch. A
                // WPF element can have only one logical parent, so each tooltip needs its own
                // instance.
                TextBlock tx = new TextBlock();
                tx.Text = "Information:" + "\n"
                            + "Räkenskapsår som avslutas  har   Betalningsperioden" + "\n"
                            + "20140101-20140430"
                            + "                     " + "Jun 2013-Maj 2014" + "\n"
                            + "20140501-20140630"
                            + "                     " + "Aug 2013-Jul 2014" + "\n"
                            + "20140701-20140831"
                            + "                     " + "Okt 2013-Sep2014" + "\n"
                            + "20140901-20141231"
                            + "                     " + "Feb 2014-Jan 2015";
                tx.TextAlignment = TextAlignment.Left;
                // As in the Aktiebolag branch, only the NY Skatteavdrag box receives the tooltip.
                Stiftelse_SkatteavdragNY.ToolTip = tx;
            }
            else if (x == "Fysiker")
            {
                // The Fysiker branch wires a single set of 18 text boxes and one comment box. No
                // NY controls are set up here, even though CheckRadionButtonStatus has a FysikerNY
                // case.
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Kommunalskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Statlig_skatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Kapital_skatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Egenavgifter);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Loneskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Expansionsfond);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Fatstighetsavgift);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Avkastningskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Pensionsavgift);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Summa_Skatter);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Skattereduktioner);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Slutlig_skatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Skatteavdrag);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Kompletteringsbetalning);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Forseningsavgift);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Overskjutande_skatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_Ranta);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(Fysiker_ATT_aterfa_betala);
                WinSkattMain.Instance.AnyForm.SetupDialogRichTextBoxEvents(Fysiker_Kommentarer);
            }
            else if (x == "HB")
            {
                // The HB branch wires 12 plain and 12 NY text boxes. It has no Bolagsskatt field
                // and sets no tooltip.
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_ATT_fa_betala);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_Avkastningsskatt);                              
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_Fastighetsskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_Forseningsavgift);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_Kompletteringsbetalning);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_Loneskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_overskjutandeskatt);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_Ranta);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_Skatteavdrag);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_Summa_skatter);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_Skattereduktion);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_Slutlig_skatt);

                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_ATT_fa_betalaNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_AvkastningsskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_FastighetsskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_ForseningsavgiftNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_KompletteringsbetalningNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_LoneskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_overskjutandeskattNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_RantaNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_SkatteavdragNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_Summa_skatterNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_SkattereduktionNY);
                WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(HB_Slutlig_skattNY);

                // The NY comment control here is named HB_KommentarerNY, with NY at the end. The
                // other forms use names like AktiebolagNY_Kommentarer.
                WinSkattMain.Instance.AnyForm.SetupDialogRichTextBoxEvents(HB_Kommentarer);
                WinSkattMain.Instance.AnyForm.SetupDialogRichTextBoxEvents(HB_KommentarerNY);

            }
        }

        /// <summary>
        /// This method has eight cases, one per TypeOfBerakning value, covering each form and its
        /// NY variant. In every case, when the form's Auto radio button is checked its Transfer
        /// control is collapsed; otherwise the control is shown.
        /// </summary>
        private void CheckRadionButtonStatus()
        {
            switch (typeOfBerakning)
            {
                case TypeOfBerakning.Fysiker:

                    // IsChecked is a nullable bool, so comparing with true treats both false and
                    // null (indeterminate) as unchecked. In either of those states the Transfer
                    // control becomes visible.
                    if (Fysiker_Auto.IsChecked == true)
                    {
                        // Collapsed, unlike Hidden, also frees the control's layout space, so the
                        // neighbouring elements move into it.
                        Fysiker_Transfer.Visibility = Visibility.Collapsed;
                    }
                    else
                        Fysiker_Transfer.Visibility = Visibility.Visible;
                    break;
                case TypeOfBerakning.FysikerNY:

                    if (FysikerNY_Auto.IsChecked == true)
                    {
                        FysikerNY_Transfer.Visibility = Visibility.Collapsed;
                    }
                    else
                        FysikerNY_Transfer.Visibility = Visibility.Visible;
                    break;

                case TypeOfBerakning.Aktiebolag:
                    if (Aktiebolag_Auto.IsChecked == true)
                    {
                        Aktiebolag_Transfer.Visibility = Visibility.Collapsed;
                    }
                    else
                        Aktiebolag_Transfer.Visibility = Visibility.Visible;
                    break;
                case TypeOfBerakning.AktiebolagNY:
                    if (Aktiebolag_AutoNY.IsChecked == true)
                    {
                        Aktiebolag_TransferNY.Visibility = Visibility.Collapsed;
                    }
                    else
                        Aktiebolag_TransferNY.Visibility = Visibility.Visible;
                    break;

                case TypeOfBerakning.Stiftelse:
                    if (Stiftelse_Auto.IsChecked == true)
                    {
                        Stiftelse_Transfer.Visibility = Visibility.Collapsed;
                    }
                    else
                        Stiftelse_Transfer.Visibility = Visibility.Visible;
                    break;
                case TypeOfBerakning.StiftelseNY:
                    if (Stiftelse_AutoNY.IsChecked == true)
                    {
                        Stiftelse_TransferNY.Visibility = Visibility.Collapsed;
                    }
                    else
                        Stiftelse_TransferNY.Visibility = Visibility.Visible;
                    break;

                case TypeOfBerakning.Handelsbolag:
                    if (HB_Auto.IsChecked == true)
                    {
                        HB_Transfer.Visibility = Visibility.Collapsed;
                    }
                    else
                        HB_Transfer.Visibility = Visibility.Visible;
                    break;
                case TypeOfBerakning.HandelsbolagNY:
                    if (HB_AutoNY.IsChecked == true)
                    {
                        HB_TransferNY.Visibility = Visibility.Collapsed;
                    }
                    else
                        HB_TransferNY.Visibility = Visibility.Visible;
                    break;
                // Any other TypeOfBerakning value leaves every Transfer control's visibility as it
                // was.
                default:

                    break;
            }
        }

        #region EventHandles

        /// <summary>
        /// Opens the Fastighetsskatt dialog modally and applies its result to the current form.
        /// Unlike the Ranta and Komp handlers, it also passes GetIfEnableControls() into
        /// Initialize, ahead of the form type.
        /// </summary>
        private void Fastighetsskatt_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SkatteberakningDialogs.Fastighetsskatt dialog = new SkatteberakningDialogs.Fastighetsskatt(this);
            // typeOfBerakning is passed as its underlying int value, so the dialog must interpret
            // the same numbering as the TypeOfBerakning enum.
            dialog.Initialize(GetIfEnableControls(), (int)typeOfBerakning);

            // ShowDialog blocks until the dialog closes, so the Cancel check below sees the state
            // the dialog left behind.
            dialog.ShowDialog();
            // Cancel is read from the dialog type, not from this instance. Its value therefore
            // reflects whatever that type last set, and the handler relies on the dialog setting
            // it on every close.
            if (!SkatteberakningDialogs.Fastighetsskatt.Cancel)
            {

                // ProcessDialog runs before SumCurrentBerakning because the sums must be
                // recalculated from the values the dialog has just written back. Reversing the two
                // calls would total the old values.
                dialog.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning(false);
            }
            // Clearing the local variable only drops this method's reference to the closed dialog.
            dialog = null;
            // Marking the routed event handled stops it from bubbling further to parent elements
            // of the button.
            e.Handled = true;
        }
        /// <summary>
        /// This handler follows the same show, check Cancel, process and re-sum sequence as
        /// Fastighetsskatt_Click. Its Initialize takes only the form type.
        /// </summary>
        private void Ranta_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            SkatteberakningDialogs.Ranta dialog = new SkatteberakningDialogs.Ranta(this);
            dialog.Initialize((int)typeOfBerakning);

            dialog.ShowDialog();
            // As above, the cancel flag is read from the Ranta type after the modal dialog has
            // returned.
            if (!SkatteberakningDialogs.Ranta.Cancel)
            {

                dialog.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning(false);
            }
            dialog = null;
            e.Handled = true;
        }
        /// <summary>
        /// This is the same sequence again, using the Komplpetteringsbetalning dialog. The dialog
        /// type's name is used exactly as it is spelled.
        /// </summary>
        private void Komp_Clicked(object sender, System.Windows.RoutedEventArgs e)
        {
            SkatteberakningDialogs.Komplpetteringsbetalning dialog = new SkatteberakningDialogs.Komplpetteringsbetalning(this);
            dialog.Initialize((int)typeOfBerakning);

            dialog.ShowDialog();
            if (!SkatteberakningDialogs.Komplpetteringsbetalning.Cancel)
            {

                dialog.ProcessDialog((int)typeOfBerakning);
                // The false argument matches the other two handlers, so each dialog that is not
                // cancelled triggers the same kind of recalculation.
                SumCurrentBerakning(false);
            }
            dialog = null;
            e.Handled = true;
        }
        #endregion

    }
}
