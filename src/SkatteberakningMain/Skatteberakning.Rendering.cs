/*
 * Moves values between numbered form fields and the tax calculation code, and keeps this window's
 * computed figures and layout current. Each of the two summering methods reads fields of one form
 * into input and output objects, sets a choice, runs Compute and writes the fields back.
 * Update_Rendering is an event handler that acts only when its flags are set. Each flag is cleared
 * as it is consumed, and the work is routed by typeOfBerakning and by that kind's Auto checkbox.
 * The remaining handlers pass on tab selection, save the comment box into the current kind's form,
 * and lock or refresh fields on forms 410 and 335.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Data.SqlClient;
#region CoreDLL
using WinSkattMainClass;
using CoreMainForm;
using CoreMain;
using CoreCommonTypes;
using CoreFormMode;
using CoreHelpManager;
using CoreInfo;
using CoreFormModel;
using CoreEventManager;
using CoreCloudManager;
using System.Windows.Threading;
#endregion CoreDLL


namespace SkatteberakningMain
{
    /// <summary>
        /// Interaction logic for Skatteberakning.xaml
        /// </summary>
    public partial class Skatteberakning : Window
        {
      
            /// <summary>
            /// Runs the calculation for form 370, copy 1, in three steps: load the fields into
            /// indata and utdata, set choice, call Compute, then write the fields back. Some output
            /// fields are seeded from the form as well, so Compute starts from the stored values.
            /// The caller's aChoice is passed through unchanged.
            /// </summary>
            private void HandelsbolagSummering(long aChoice)
            {

                // The fields of these two objects are filled after the Handelsbolag instance is
                // built around them. The results are read back from the same two objects once
                // Compute has run.
                Handelsbolag_Indata indata = new Handelsbolag_Indata();
                Handelsbolag_Utdata utdata = new Handelsbolag_Utdata();

                Handelsbolag Handelsbolag = new Handelsbolag(indata, utdata);
                // Creates the form when it is missing, so every GetXField and GetField call below
                // reads from a form that exists.
                if (WinSkattMain.Instance.AnyForm.FormExist(370, 1) == false)
                {
                    WinSkattMain.Instance.CreateForm(370, 1);
                }
                // The five date-named fields are read with GetXField. Every other field is read
                // with GetField, and all of them are written back through SetField.
                indata.kiRantaBasRantaDatum = WinSkattMain.Instance.AnyForm.GetXField(370000150, 1);
                indata.kiRantaBasRantaDatumAndrat = WinSkattMain.Instance.AnyForm.GetXField(370000151, 1);
                indata.kiRantaBeslutsDatum = WinSkattMain.Instance.AnyForm.GetXField(370000152, 1);
                indata.kiRantaBetalningDatum = WinSkattMain.Instance.AnyForm.GetXField(370000153, 1);
                indata.kiRantaKomplDatum2 = WinSkattMain.Instance.AnyForm.GetXField(370000154, 1);
                indata.kiRantaBasRanta = WinSkattMain.Instance.AnyForm.GetField(370000155, 1);
                indata.kiRantaBasRantaAndrat = WinSkattMain.Instance.AnyForm.GetField(370000156, 1);
                indata.kiRantaBeraknad = WinSkattMain.Instance.AnyForm.GetField(370000157, 1);
                // The flag counts as set only when the field holds exactly 1. Any other value,
                // such as 0 or 2, reads as false. The write-back below stores it as 1 or 0, so a
                // stored 2 becomes 0 after one pass.
                indata.kiRantaAutoCalculate = WinSkattMain.Instance.AnyForm.GetField(370000158, 1) == 1 ? true : false;
                indata.kiRanta = WinSkattMain.Instance.AnyForm.GetField(370000159, 1);
                // This output flag is loaded from the form before Compute, so the calculation sees
                // its stored state and does not start from the object's default.
                utdata.kiRantaIsIntakt = (WinSkattMain.Instance.AnyForm.GetField(370000160, 1) == 1) ? true : false;

                indata.betaltSenastFeb10 = WinSkattMain.Instance.AnyForm.GetField(370000034, 1);
                indata.betaltSenastMaj03 = WinSkattMain.Instance.AnyForm.GetField(370000036, 1);
                indata.saldoPaSkattekonto = WinSkattMain.Instance.AnyForm.GetField(370000038, 1);

                // The sum and preliminary figures are seeded into utdata before Compute runs.
                // After Compute they are written back to the same field IDs.
                utdata.summaSkatt = WinSkattMain.Instance.AnyForm.GetField(370000030, 1);
                utdata.preliminarSkatt = WinSkattMain.Instance.AnyForm.GetField(370000032, 1);
                // Field 202 is only read into indata. The results go to fields 200 and 203, and
                // 202 itself is never written back here.
                indata.reduktionMikroEl = WinSkattMain.Instance.AnyForm.GetField(370000202, 1);

                // FastighetsSkatt is loaded into utdata for Compute but is not among the fields
                // written back afterwards.
                utdata.FastighetsSkatt = WinSkattMain.Instance.AnyForm.GetField(370000026, 1);

                Handelsbolag.choice = aChoice;

                // Compute must come after every field above has been loaded and before the
                // write-back, since both sides use the same indata and utdata objects.
                Handelsbolag.Compute();


                // Input fields are written back as well as outputs, so any change Compute makes to
                // indata is stored in the form. Fields 200, 201 and 203 are only written here,
                // never read.
                WinSkattMain.Instance.AnyForm.SetField(370000150, indata.kiRantaBasRantaDatum, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000151, indata.kiRantaBasRantaDatumAndrat, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000152, indata.kiRantaBeslutsDatum, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000153, indata.kiRantaBetalningDatum, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000154, indata.kiRantaKomplDatum2, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000155, indata.kiRantaBasRanta, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000156, indata.kiRantaBasRantaAndrat, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000157, indata.kiRantaBeraknad, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000158, indata.kiRantaAutoCalculate ? 1 : 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000159, indata.kiRanta, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000160, utdata.kiRantaIsIntakt ? 1 : 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000034, indata.betaltSenastFeb10, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000036, indata.betaltSenastMaj03, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000038, indata.saldoPaSkattekonto, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000030, utdata.summaSkatt, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000032, utdata.preliminarSkatt, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000201, utdata.slutligSkatt, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000200, utdata.maxReduktionMikroEl, 1);
                WinSkattMain.Instance.AnyForm.SetField(370000203, utdata.reduktionMikroEl, 1);

            }
            /// <summary>
            /// Does the same load, compute and write-back sequence as HandelsbolagSummering, but
            /// for form 375 and the _New types. Each field ID is 375 followed by the same six-digit
            /// suffix used for form 370; for example, 375000159 pairs with 370000159.
            /// </summary>
            private void HandelsbolagNySummering(long aChoice)
            {

                Handelsbolag_Indata_New indata = new Handelsbolag_Indata_New();
                Handelsbolag_Utdata_New utdata = new Handelsbolag_Utdata_New();

                Handelsbolag_New Handelsbolag = new Handelsbolag_New(indata, utdata);
                // Creates form 375, copy 1, when it is missing, so the reads below have a form to
                // read from.
                if (WinSkattMain.Instance.AnyForm.FormExist(375, 1) == false)
                {
                    WinSkattMain.Instance.CreateForm(375, 1);
                }
                indata.kiRantaBasRantaDatum = WinSkattMain.Instance.AnyForm.GetXField(375000150, 1);
                indata.kiRantaBasRantaDatumAndrat = WinSkattMain.Instance.AnyForm.GetXField(375000151, 1);
                indata.kiRantaBeslutsDatum = WinSkattMain.Instance.AnyForm.GetXField(375000152, 1);
                indata.kiRantaBetalningDatum = WinSkattMain.Instance.AnyForm.GetXField(375000153, 1);
                indata.kiRantaKomplDatum2 = WinSkattMain.Instance.AnyForm.GetXField(375000154, 1);
                indata.kiRantaBasRanta = WinSkattMain.Instance.AnyForm.GetField(375000155, 1);
                indata.kiRantaBasRantaAndrat = WinSkattMain.Instance.AnyForm.GetField(375000156, 1);
                indata.kiRantaBeraknad = WinSkattMain.Instance.AnyForm.GetField(375000157, 1);
                // As for form 370, only a stored 1 reads as true, and the flag is written back as
                // 1 or 0.
                indata.kiRantaAutoCalculate = WinSkattMain.Instance.AnyForm.GetField(375000158, 1) == 1 ? true : false;
                indata.kiRanta = WinSkattMain.Instance.AnyForm.GetField(375000159, 1);
                utdata.kiRantaIsIntakt = (WinSkattMain.Instance.AnyForm.GetField(375000160, 1) == 1) ? true : false;

                indata.betaltSenastFeb10 = WinSkattMain.Instance.AnyForm.GetField(375000034, 1);
                indata.betaltSenastMaj03 = WinSkattMain.Instance.AnyForm.GetField(375000036, 1);
                indata.saldoPaSkattekonto = WinSkattMain.Instance.AnyForm.GetField(375000038, 1);

                utdata.summaSkatt = WinSkattMain.Instance.AnyForm.GetField(375000030, 1);
                utdata.preliminarSkatt = WinSkattMain.Instance.AnyForm.GetField(375000032, 1);
                indata.reduktionMikroEl = WinSkattMain.Instance.AnyForm.GetField(375000202, 1);

                // Like the 370 version, FastighetsSkatt is read for Compute and not written back.
                utdata.FastighetsSkatt = WinSkattMain.Instance.AnyForm.GetField(375000026, 1);

                Handelsbolag.choice = aChoice;

                // Runs after all loads and before the write-back, on the same indata and utdata
                // objects.
                Handelsbolag.Compute();


                // Writes back inputs and outputs alike. Fields 200, 201 and 203 are output-only,
                // and 202 and 026 are input-only.
                WinSkattMain.Instance.AnyForm.SetField(375000150, indata.kiRantaBasRantaDatum, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000151, indata.kiRantaBasRantaDatumAndrat, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000152, indata.kiRantaBeslutsDatum, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000153, indata.kiRantaBetalningDatum, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000154, indata.kiRantaKomplDatum2, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000155, indata.kiRantaBasRanta, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000156, indata.kiRantaBasRantaAndrat, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000157, indata.kiRantaBeraknad, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000158, indata.kiRantaAutoCalculate ? 1 : 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000159, indata.kiRanta, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000160, utdata.kiRantaIsIntakt ? 1 : 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000034, indata.betaltSenastFeb10, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000036, indata.betaltSenastMaj03, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000038, indata.saldoPaSkattekonto, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000030, utdata.summaSkatt, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000032, utdata.preliminarSkatt, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000201, utdata.slutligSkatt, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000200, utdata.maxReduktionMikroEl, 1);
                WinSkattMain.Instance.AnyForm.SetField(375000203, utdata.reduktionMikroEl, 1);

            }
            
            /// <summary>
            /// Acts only when the active form is 410 and that form exists for its own MultNo. It
            /// chooses a source form from field 410000001: if that value parses to the same number
            /// as "2018", the source is form 910, otherwise form 900. If the source form exists,
            /// field 410000050 is locked and filled from the source's field 005135. If not, the
            /// field is unlocked and its value left as it is.
            /// </summary>
            void UpdateActive4314()
            {
                if (WinSkattMain.Instance.ActiveForm != null && WinSkattMain.Instance.ActiveForm.FormNo == 410 && WinSkattMain.Instance.ActiveForm.FormExist(410, WinSkattMain.Instance.ActiveForm.MultNo))
                {
                    // Both sides go through StringToLong, so the test compares numbers and not
                    // strings.
                    if (CoreCommonTypes.FormatString.StringToLong(WinSkattMain.Instance.ActiveForm.GetXField(410000001)) == CoreCommonTypes.FormatString.StringToLong("2018"))
                    {
                        if (WinSkattMain.Instance.AnyForm.FormExist(910, 1))
                        {
                            // The field is locked before the copied value is set, so the user
                            // cannot edit a value that is taken from form 910.
                            WinSkattMain.Instance.ActiveForm.SetReadOnlyOnControls(true, true, 410000050);
                            WinSkattMain.Instance.ActiveForm.SetField(410000050, WinSkattMain.Instance.AnyForm.GetField(910005135, 1));
                        }
                        else
                        {
                            // No source form exists, so the field is unlocked for manual entry and
                            // its current value is kept.
                            WinSkattMain.Instance.ActiveForm.SetReadOnlyOnControls(false, false,410000050);
                        }
                    }
                    else
                    {

                        if (WinSkattMain.Instance.AnyForm.FormExist(900, 1))
                        {
                            // Uses the same lock-then-copy order as the 910 branch, but reads from
                            // form 900.
                            WinSkattMain.Instance.ActiveForm.SetReadOnlyOnControls(true, true,410000050);
                            WinSkattMain.Instance.ActiveForm.SetField(410000050, WinSkattMain.Instance.AnyForm.GetField(900005135, 1));
                        }
                        else
                        {
                            WinSkattMain.Instance.ActiveForm.SetReadOnlyOnControls(false, false,410000050);
                        }
                    }
                    // Controls are redrawn only when page 410000 is showing. On any other page the
                    // new value waits until those controls are next updated.
                    if (WinSkattMain.Instance.ActiveForm.PageNo == 410000)
                    {
                        WinSkattMain.Instance.ActiveForm.UpdateCtrls();
                    }
                }
            }
            /// <summary>
            /// When the active form is 335, it is preprocessed and then its controls are updated.
            /// This order means the controls show the preprocessed values.
            /// </summary>
            void UpdateActive4318()
            {
                if (WinSkattMain.Instance.ActiveForm != null && WinSkattMain.Instance.ActiveForm.FormNo == 335)
                {
                    WinSkattMain.Instance.ActiveForm.PreProcessForm();
                    WinSkattMain.Instance.ActiveForm.UpdateCtrls();
                }
            }
        /// <summary>
        /// Runs as an event handler and does work only when a flag asks for it. The computation
        /// pass runs first and the layout pass second, and both can run in one call. Each flag is
        /// cleared before its work, so a flag set again during that work survives for the next call
        /// and is not lost.
        /// </summary>
        private void Update_Rendering(object sender, EventArgs e) 
            {            
                if (UpdateBerakning)
                {
                    UpdateBerakning = false;
                    // Each Fysiker, Aktiebolag and Stiftelse kind pairs its own Auto checkbox with
                    // a GetValuesFromForms argument from 1 to 6 and a code string. It calls Sum
                    // with 0 when UpdateDialogBerakning is set, clearing that flag, and with 2
                    // otherwise. Nothing happens when the box is unchecked.
                    switch (typeOfBerakning)
                    {
                        case TypeOfBerakning.Fysiker:
{

                            // IsChecked is a nullable bool, so comparing with true treats an
                            // indeterminate (null) box the same as an unchecked one.
                            if (Fysiker_Auto.IsChecked == true) 
                            {
                                WinSkattMain.Instance.AnyForm.GetValuesFromForms(1);
                                if (UpdateDialogBerakning)
                                        
                                        {
                                        UpdateDialogBerakning = false;
                                        Sum("SB", 0);
                                    }
                                    else { Sum("SB", 2); }
                            }
                        } break;
                        case TypeOfBerakning.FysikerNY:
{

                            if (FysikerNY_Auto.IsChecked == true) 
                            {
                                WinSkattMain.Instance.AnyForm.GetValuesFromForms(2);
                                if (UpdateDialogBerakning)
                                        
                                        {
                                        UpdateDialogBerakning = false;
                                        Sum("SBNY", 0);
                                    }
                                    else { Sum("SBNY", 2); }
                            }
                        } break;
                        case TypeOfBerakning.Aktiebolag:
{

                            if (Aktiebolag_Auto.IsChecked == true)
                            {
                                WinSkattMain.Instance.AnyForm.GetValuesFromForms(3);
                                if (UpdateDialogBerakning)

                                {
                                    UpdateDialogBerakning = false;
                                    Sum("BS", 0);
                                }
                                else { Sum("BS", 2); }
                            }
                        } break;
                        case TypeOfBerakning.AktiebolagNY:
                            if (Aktiebolag_AutoNY.IsChecked == true)
                            {
                                WinSkattMain.Instance.AnyForm.GetValuesFromForms(4);
                                if (UpdateDialogBerakning)

                                {
                                    UpdateDialogBerakning = false;
                                    Sum("BSNY", 0);
                                }
                                else { Sum("BSNY", 2); }
                            } break;

                        case TypeOfBerakning.Stiftelse:
{
                            if (Stiftelse_Auto.IsChecked == true) 
                            {
                                WinSkattMain.Instance.AnyForm.GetValuesFromForms(5);
                                if (UpdateDialogBerakning)

                                {
                                    UpdateDialogBerakning = false;
                                    Sum("SS", 0);
                                }
                                else { Sum("SS", 2); }
                            }
                        } break;
                        case TypeOfBerakning.StiftelseNY:
                            if (Stiftelse_AutoNY.IsChecked == true)
                                {
                                WinSkattMain.Instance.AnyForm.GetValuesFromForms(6);
                                if (UpdateDialogBerakning)

                                {
                                    UpdateDialogBerakning = false;
                                    Sum("SSNY", 0);
                                }
                                else { Sum("SSNY", 2); }
                            }

                            break;
                        // The two Handelsbolag kinds skip GetValuesFromForms and always call Sum
                        // with 0. They never clear UpdateDialogBerakning, so a pending dialog
                        // request stays set while one of them is selected.
                        case TypeOfBerakning.Handelsbolag:
                            
                            if (HB_Auto.IsChecked == true)
                            {
                                Sum("SH", 0);
                            }
                            break;
                        case TypeOfBerakning.HandelsbolagNY:
                            if (HB_AutoNY.IsChecked == true)
                            {
                                Sum("SHNY", 0);
                            }
                            break;
                    }





                }
                // The layout pass does not depend on the computation pass. It runs whenever
                // Update_Layout was set, even if UpdateBerakning was not.
                if (Update_Layout)
                {
                    Update_Layout = false;

                    // Set to true whenever the current kind's Auto box is checked, for every kind
                    // in the switch below.
                    bool IsFysiker = false;
                    switch (typeOfBerakning)
                    {
                        case TypeOfBerakning.Fysiker:
                            if (Fysiker_Auto.IsChecked == true)
                                IsFysiker = true;
                            // UpdateComboBoxItems is cleared only inside the case for the current
                            // kind. Both variants of a kind load the same item set; for example,
                            // FysikerNY also passes "Fysiker".
                            if (UpdateComboBoxItems)
                            {
                                UpdateComboBoxItems = false;
                                SetComboBoxItems("Fysiker");
                            }break;
                        case TypeOfBerakning.FysikerNY:
                            if (FysikerNY_Auto.IsChecked == true)
                                IsFysiker = true;
                            if (UpdateComboBoxItems)
                            {
                                UpdateComboBoxItems = false;
                                SetComboBoxItems("Fysiker");
                            }
                            break;
                        case TypeOfBerakning.Aktiebolag:
                            if (Aktiebolag_Auto.IsChecked == true)
                                IsFysiker = true;
                            if (UpdateComboBoxItems)
                            {
                                UpdateComboBoxItems = false;
                                SetComboBoxItems("AktieBolag");
                            }break;
                        case TypeOfBerakning.AktiebolagNY:
                            if (Aktiebolag_AutoNY.IsChecked == true)
                                IsFysiker = true;
                            if (UpdateComboBoxItems)
                            {
                                UpdateComboBoxItems = false;
                                SetComboBoxItems("AktieBolag");
                            }
                            break;
                        case TypeOfBerakning.Stiftelse:
                            if (Stiftelse_Auto.IsChecked == true)
                                IsFysiker = true;
                            if (UpdateComboBoxItems)
                            {
                                UpdateComboBoxItems = false;
                                SetComboBoxItems("Stiftelse");
                            }break;
                        case TypeOfBerakning.StiftelseNY:
                            if (Stiftelse_AutoNY.IsChecked == true)
                                IsFysiker = true;
                            if (UpdateComboBoxItems)
                            {
                                UpdateComboBoxItems = false;
                                SetComboBoxItems("Stiftelse");
                            }
                            break;
                        case TypeOfBerakning.Handelsbolag:
                            if (HB_Auto.IsChecked == true)
                                IsFysiker = true;
                            if (UpdateComboBoxItems)
                            {
                                UpdateComboBoxItems = false;
                                SetComboBoxItems("Handelsbolag");
                            }break;
                        case TypeOfBerakning.HandelsbolagNY:
                            if (HB_AutoNY.IsChecked == true)
                                IsFysiker = true;
                            if (UpdateComboBoxItems)
                            {
                                UpdateComboBoxItems = false;
                                SetComboBoxItems("Handelsbolag");
                            }break;
                    }
                    // These three values start at zero or false and are filled through ref by
                    // GetPreliminarYear. SetVisibleElements then reads them, so the call order
                    // must stay as it is.
                    long taxYear = 0;
                    long beskattningsAr = 0;
                    bool ExactPreliminarStatus = false;

                    // SumCurrentBerakning runs only when the Auto box is checked, and it runs
                    // before the year lookup and the visibility update.
                    if (IsFysiker)
                        SumCurrentBerakning(true);
                    GetPreliminarYear(ref taxYear, ref beskattningsAr, ref ExactPreliminarStatus);
                    SetVisibleElements(taxYear, beskattningsAr, ExactPreliminarStatus, true);


                }
            }

            /// <summary>
            /// SelectedIndex is -1 when nothing is selected, and CanChangefocus can block the
            /// forward as well. The as cast gives null for an item that is not a TabItem, and that
            /// null is passed to TabItem_Focus together with a null event argument.
            /// </summary>
            private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs e)
            {
                if (tabControl.SelectedIndex != -1 && CanChangefocus)
                {
                    TabItem item = tabControl.Items[tabControl.SelectedIndex] as TabItem;
                    TabItem_Focus(item, null);
                }
            }

            /// <summary>
            /// Saves the text of the comment box into the form that belongs to the current kind. It
            /// writes only if that form already exists and never creates one. The Aktiebolag and
            /// Stiftelse forms use field 005140, the Fysiker forms use 010112, and the Handelsbolag
            /// forms use 000050.
            /// </summary>
            private void Kommentarer_LostFocus(object sender, RoutedEventArgs e)
            {
                RichTextBox richTextBox = sender as RichTextBox;
                // When the sender is not a RichTextBox, nothing is saved.
                if (richTextBox == null)
                {

                    return;

                }
                switch (typeOfBerakning)
                {
                    case TypeOfBerakning.Aktiebolag:
                        // The if covers only the SetField call beneath it, so a missing form 905
                        // skips the save and the case still ends at break.
                        if (WinSkattMain.Instance.AnyForm.FormExist(905, 1))

                            WinSkattMain.Instance.AnyForm.SetField(905005140, CoreMain.MainCore.GetRichTextBoxText(richTextBox), 1);
                        break;
                    case TypeOfBerakning.AktiebolagNY:
                        if (WinSkattMain.Instance.AnyForm.FormExist(915, 1))

                            WinSkattMain.Instance.AnyForm.SetField(915005140, CoreMain.MainCore.GetRichTextBoxText(richTextBox), 1);
                        break;
                    case TypeOfBerakning.Stiftelse:
                        if (WinSkattMain.Instance.AnyForm.FormExist(920, 1))

                            WinSkattMain.Instance.AnyForm.SetField(920005140, CoreMain.MainCore.GetRichTextBoxText(richTextBox), 1);
                        break;

                    case TypeOfBerakning.StiftelseNY:
                        if (WinSkattMain.Instance.AnyForm.FormExist(925, 1))

                            WinSkattMain.Instance.AnyForm.SetField(925005140, CoreMain.MainCore.GetRichTextBoxText(richTextBox), 1);
                        break;
                    case TypeOfBerakning.Fysiker:
                        if (WinSkattMain.Instance.AnyForm.FormExist(900, 1))

                            WinSkattMain.Instance.AnyForm.SetField(900010112, CoreMain.MainCore.GetRichTextBoxText(richTextBox), 1);

                        break;
                    case TypeOfBerakning.FysikerNY:
                        if (WinSkattMain.Instance.AnyForm.FormExist(910, 1))

                            WinSkattMain.Instance.AnyForm.SetField(910010112, CoreMain.MainCore.GetRichTextBoxText(richTextBox), 1);

                        break;
                    // Unlike HandelsbolagSummering, this save does not create form 370, so
                    // comments typed before that form exists are not stored.
                    case TypeOfBerakning.Handelsbolag:
                        if (WinSkattMain.Instance.AnyForm.FormExist(370, 1))

                            WinSkattMain.Instance.AnyForm.SetField(370000050, CoreMain.MainCore.GetRichTextBoxText(richTextBox), 1);
                        break;
                    case TypeOfBerakning.HandelsbolagNY:
                        if (WinSkattMain.Instance.AnyForm.FormExist(375, 1))

                            WinSkattMain.Instance.AnyForm.SetField(375000050, CoreMain.MainCore.GetRichTextBoxText(richTextBox), 1);
                        break;


                }

            }

        }
}
