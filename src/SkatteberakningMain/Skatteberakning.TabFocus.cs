/*
 * Reacts to a tab gaining focus by switching the window to the matching tax-calculation type, and
 * updates its colours, checkboxes, visible elements and sums for that type. TabItem_Focus picks
 * the case from the tab's Name and records the choice in the shared typeOfBerakning field. It then
 * calls GetPreliminarYear, which switches on that same field, so the field must be set first.
 * GetPreliminarYear reads years from form instances and returns them through ref parameters. Those
 * years, together with a text field from the type's own form, choose the flag passed to
 * UpdateForPD4XXX or UpdateForPD4313 before the final sums run.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

using ActiproSoftware.Windows.Themes;

using CoreFormModel;
using CoreTableModel;

using WinSkattMainClass;

namespace SkatteberakningMain
{
	/// <summary>
	/// Interaction logic for Skatteberakning.xaml
	/// </summary>
	public partial class Skatteberakning : Window
	{

        /// <summary>
        /// Each case follows the same order: record the type, recolour, read the preliminary years,
        /// load the manual checkbox from the form, sum, set visibility, apply the PD flag, push
        /// values, and then sum again according to the Auto checkbox.
        /// </summary>
        private void TabItem_Focus(object sender, RoutedEventArgs e)
        {
            // A sender that is not a TabItem makes the method return without changing anything.
            TabItem item = sender as TabItem;
            if (item == null)
            {
                return;
            }
            // These defaults reach the called code unchanged unless GetPreliminarYear finds a
            // matching year: a year with no match stays 0, and prelExist stays false when none of
            // the checked forms exists.
            Int64 year1 = 0;
            Int64 year2 = 0;
            bool prelExist = false;
            // A tab whose Name matches none of the cases falls through the switch and leaves the
            // state as it was.
            switch (item.Name)
            {
                case "Fysiker":
                    // Focusing the tab that is already active does nothing, so the sums and form
                    // values are not recalculated on every refocus.
                    if (typeOfBerakning != TypeOfBerakning.Fysiker)
                    {
                        // This must come before GetPreliminarYear, because that method switches on
                        // typeOfBerakning to choose which forms to read.
                        typeOfBerakning = TypeOfBerakning.Fysiker;
                        // Tabs without the NY suffix use the ARGB colour (255, 230, 238, 247); the
                        // NY tabs use (255, 230, 247, 236).
                        tabControl.Background = new SolidColorBrush(Color.FromArgb(255, 230, 238, 247));
                        Main_Canvas.Background = new SolidColorBrush(Color.FromArgb(255, 230, 238, 247));

                        // The flag is cleared here and is not set back anywhere in this method.
                        CanChangefocus = false;
                        GetPreliminarYear(ref year1, ref year2, ref prelExist);

                        #region Get
                        // The checkbox is loaded only when form 900 instance 1 exists. It becomes
                        // checked only when the field equals exactly 1, and any other value
                        // unchecks it.
                        if (WinSkattMain.Instance.AnyForm.FormExist(900, 1))
                        {
                            Fysiker_Manuellt.IsChecked = WinSkattMain.Instance.AnyForm.GetField(900010111, 1) == 1 ? true : false;
                        }
                        #endregion

                        // This first sum runs on the values already on screen, before visibility
                        // is updated and before the form values are pushed.
                        Sum("SB", 0);
                        SetVisibleElements(year1, year2, prelExist);

                        #region Set pe5 from pd4 or pe6 from pd5
                        // Read before the test, so the GetXField call runs even when the year test
                        // later fails.
                        string PD4314 = WinSkattMain.Instance.AnyForm.GetXField(900010037, 1);
                        // Example: with prelExist true, year1 = 2016 and a field without "INK1",
                        // the call receives true. With year1 = 0 (no matching year found), it
                        // receives false whatever the field contains.
                        if (prelExist == true && (year1 == Int64.Parse("2017") || year1 == Int64.Parse("2016")))
                        {
                            UpdateForPD4XXX(!(PD4314.Contains("INK1")));
                        }
                        else
                        {
                            UpdateForPD4XXX(false);
                        }
                        #endregion

                        #region Set

                        // The argument identifies the tab: 1 Fysiker, 2 FysikerNY, 3 Aktiebolag, 4
                        // AktieBolag_NY, 5 SS, 6 Stiftelse_NY. GetValuesFromForms uses the same
                        // numbers.
                        WinSkattMain.Instance.AnyForm.SetValuesToSB(1);
                        #endregion
                        // In Auto mode the values are read back from the forms and summed in mode
                        // 2, and the transfer control is hidden. Otherwise the tab is summed again
                        // in mode 0.
                        if (Fysiker_Auto.IsChecked == true)
                        {
                            #region Get
                            WinSkattMain.Instance.AnyForm.GetValuesFromForms(1);
                            #endregion
                            Sum("SB", 2);
                            Fysiker_Transfer.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            Sum("SB", 0);
                        }
                    }
                    break;
                case "FysikerNY":
                    if (typeOfBerakning != TypeOfBerakning.FysikerNY)
                    {
                        typeOfBerakning = TypeOfBerakning.FysikerNY;
                        tabControl.Background = new SolidColorBrush(Color.FromArgb(255, 230, 247, 236));
                        Main_Canvas.Background = new SolidColorBrush(Color.FromArgb(255, 230, 247, 236));

                        CanChangefocus = false;
                        GetPreliminarYear(ref year1, ref year2, ref prelExist);

                        #region Get
                        // Same pattern as the Fysiker case, but with form 910 and its own
                        // checkbox.
                        if (WinSkattMain.Instance.AnyForm.FormExist(910, 1))
                        {
                            FysikerNY_Manuellt.IsChecked = WinSkattMain.Instance.AnyForm.GetField(910010111, 1) == 1 ? true : false;
                        }
                        #endregion

                        Sum("SBNY", 0);
                        SetVisibleElements(year1, year2, prelExist);
                        #region Set pe5 from pd4 or pe6 from pd5
                        // Unlike the Fysiker tab, this tab tests year2 against 2018 only and
                        // ignores year1.
                        string PD4314 = WinSkattMain.Instance.AnyForm.GetXField(910010037, 1);
                        if (prelExist == true && year2 == Int64.Parse("2018"))
                        {
                            UpdateForPD4XXX(!(PD4314.Contains("INK1")));
                        }
                        else
                        {
                            UpdateForPD4XXX(false);
                        }
                        #endregion


                        #region Set

                        // Pushes the values for tab number 2, the FysikerNY tab.
                        WinSkattMain.Instance.AnyForm.SetValuesToSB(2);
                        #endregion
                        if (FysikerNY_Auto.IsChecked == true)
                        {
                            #region Get
                            WinSkattMain.Instance.AnyForm.GetValuesFromForms(2);
                            #endregion
                            Sum("SBNY", 2);
                            FysikerNY_Transfer.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            Sum("SBNY", 0);
                        }
                    }
                    break;
                case "Aktiebolag":
                    if (typeOfBerakning != TypeOfBerakning.Aktiebolag)
                    {
                        typeOfBerakning = TypeOfBerakning.Aktiebolag;
                        tabControl.Background = new SolidColorBrush(Color.FromArgb(255, 230, 238, 247));
                        Main_Canvas.Background = new SolidColorBrush(Color.FromArgb(255, 230, 238, 247));

                        CanChangefocus = false;
                        GetPreliminarYear(ref year1, ref year2, ref prelExist);

                        #region Get
                        // Form 905 drives the manual checkbox for the Aktiebolag tab.
                        if (WinSkattMain.Instance.AnyForm.FormExist(905, 1))
                        {
                            Aktiebolag_Manuellt.IsChecked = WinSkattMain.Instance.AnyForm.GetField(905000026, 1) == 1 ? true : false;
                        }
                        #endregion

                        Sum("BS", 0);
                        SetVisibleElements(year1, year2, prelExist);

                        #region Set pe5 from pd4 or pe6 from pd5
                        // This tab and the other non-Fysiker tabs call UpdateForPD4313 instead of
                        // UpdateForPD4XXX. Each tests its own field for its own marker string:
                        // "INK2" here, "INK3" for SS and "INK4" for HB.
                        string INK2R = WinSkattMain.Instance.AnyForm.GetXField(905010003, 1);
                        // Example: prelExist true, year1 = 2017 and a field holding "INK2" gives
                        // false, because the marker is present.
                        if (prelExist == true && (year1 == Int64.Parse("2017") || year1 == Int64.Parse("2016")))
                        {
                            UpdateForPD4313(!(INK2R.Contains("INK2")));
                        }
                        else
                        {
                            UpdateForPD4313(false);
                        }
                        #endregion

                        #region Set

                        // Pushes the values for tab number 3, the Aktiebolag tab.
                        WinSkattMain.Instance.AnyForm.SetValuesToSB(3);
                        #endregion
                        if (Aktiebolag_Auto.IsChecked == true)
                        {
                            #region Get
                            WinSkattMain.Instance.AnyForm.GetValuesFromForms(3);
                            #endregion
                            Sum("BS", 2);
                            Aktiebolag_Transfer.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            Sum("BS", 0);
                        }
                    }
                    break;
                case "AktieBolag_NY":
                    if (typeOfBerakning != TypeOfBerakning.AktiebolagNY)
                    {
                        typeOfBerakning = TypeOfBerakning.AktiebolagNY;
                        tabControl.Background = new SolidColorBrush(Color.FromArgb(255, 230, 247, 236));
                        Main_Canvas.Background = new SolidColorBrush(Color.FromArgb(255, 230, 247, 236));

                        CanChangefocus = false;
                        GetPreliminarYear(ref year1, ref year2, ref prelExist);

                        #region Get
                        if (WinSkattMain.Instance.AnyForm.FormExist(915, 1))
                        {
                            Aktiebolag_ManuelltNY.IsChecked = WinSkattMain.Instance.AnyForm.GetField(915000026, 1) == 1 ? true : false;
                        }
                        #endregion

                        Sum("BSNY", 0);
                        SetVisibleElements(year1, year2, prelExist);
                        #region Set pe5 from pd4 or pe6 from pd5
                        string INK2R = WinSkattMain.Instance.AnyForm.GetXField(915010003, 1);
                        // Int64.Parse("2018") + 1 is 2019, so this test accepts a year2 of 2018 or
                        // 2019.
                        if (prelExist == true && (year2 == Int64.Parse("2018") || year2 == Int64.Parse("2018") + 1))
                        {
                            UpdateForPD4313(!(INK2R.Contains("INK2")));
                        }
                        else
                        {
                            UpdateForPD4313(false);
                        }
                        #endregion


                        #region Set

                        // Pushes the values for tab number 4, the AktieBolag_NY tab.
                        WinSkattMain.Instance.AnyForm.SetValuesToSB(4);
                        #endregion
                        if (Aktiebolag_AutoNY.IsChecked == true)
                        {
                            #region Get
                            WinSkattMain.Instance.AnyForm.GetValuesFromForms(4);
                            #endregion
                            Sum("BSNY", 2);
                            Aktiebolag_TransferNY.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            Sum("BSNY", 0);
                        }
                    }
                    break;
                case "SS":
                    if (typeOfBerakning != TypeOfBerakning.Stiftelse)
                    {
                        typeOfBerakning = TypeOfBerakning.Stiftelse;
                        tabControl.Background = new SolidColorBrush(Color.FromArgb(255, 230, 238, 247));
                        Main_Canvas.Background = new SolidColorBrush(Color.FromArgb(255, 230, 238, 247));

                        CanChangefocus = false;
                        GetPreliminarYear(ref year1, ref year2, ref prelExist);

                        #region Get
                        // Form 920 drives the manual checkbox for the SS tab.
                        if (WinSkattMain.Instance.AnyForm.FormExist(920, 1))
                        {
                            Stiftelse_Manuellt.IsChecked = WinSkattMain.Instance.AnyForm.GetField(920000026, 1) == 1 ? true : false;
                        }
                        #endregion

                        Sum("SS", 0);
                        SetVisibleElements(year1, year2, prelExist);
                        #region Set pe5 from pd4 or pe6 from pd5
                        // Field 920010003 is searched for "INK3".
                        string INK3 = WinSkattMain.Instance.AnyForm.GetXField(920010003, 1);
                        if (prelExist == true && (year1 == Int64.Parse("2017") || year1 == Int64.Parse("2016")))
                        {
                            UpdateForPD4313(!(INK3.Contains("INK3")));
                        }
                        else
                        {
                            UpdateForPD4313(false);
                        }
                        #endregion


                        #region Set

                        // Pushes the values for tab number 5, the SS tab.
                        WinSkattMain.Instance.AnyForm.SetValuesToSB(5);
                        #endregion
                        if (Stiftelse_Auto.IsChecked == true)
                        {
                            #region Get
                            WinSkattMain.Instance.AnyForm.GetValuesFromForms(5);
                            #endregion
                            Sum("SS", 2);
                            Stiftelse_Transfer.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            Sum("SS", 0);
                        }
                    }
                    break;
                case "Stiftelse_NY":
                    if (typeOfBerakning != TypeOfBerakning.StiftelseNY)
                    {
                        typeOfBerakning = TypeOfBerakning.StiftelseNY;
                        tabControl.Background = new SolidColorBrush(Color.FromArgb(255, 230, 247, 236));
                        Main_Canvas.Background = new SolidColorBrush(Color.FromArgb(255, 230, 247, 236));

                        CanChangefocus = false;
                        GetPreliminarYear(ref year1, ref year2, ref prelExist);

                        #region Get
                        if (WinSkattMain.Instance.AnyForm.FormExist(925, 1))
                        {
                            Stiftelse_ManuelltNY.IsChecked = WinSkattMain.Instance.AnyForm.GetField(925000026, 1) == 1 ? true : false;
                        }
                        #endregion

                        Sum("SSNY", 0);
                        SetVisibleElements(year1, year2, prelExist);
                        #region Set pe5 from pd4 or pe6 from pd5
                        string INK3 = WinSkattMain.Instance.AnyForm.GetXField(925010003, 1);
                        // Accepts a year2 of 2018 or 2019, the same as the AktieBolag_NY case.
                        if (prelExist == true && (year2 == Int64.Parse("2018") || year2 == Int64.Parse("2018") + 1))
                        {
                            UpdateForPD4313(!(INK3.Contains("INK3")));
                        }
                        else
                        {
                            UpdateForPD4313(false);
                        }
                        #endregion


                        #region Set

                        // Pushes the values for tab number 6, the Stiftelse_NY tab.
                        WinSkattMain.Instance.AnyForm.SetValuesToSB(6);
                        #endregion
                        if (Stiftelse_AutoNY.IsChecked == true)
                        {
                            #region Get
                            WinSkattMain.Instance.AnyForm.GetValuesFromForms(6);
                            #endregion
                            Sum("SSNY", 2);
                            Stiftelse_TransferNY.Visibility = Visibility.Hidden;
                        }
                        else
                        {
                            Sum("SSNY", 0);
                        }
                    }
                    break;
                // The two HB cases differ from the others: they call neither SetValuesToSB nor
                // GetValuesFromForms, and they always finish with a mode 0 sum.
                case "HB_Item":
                    if (typeOfBerakning != TypeOfBerakning.Handelsbolag)
                    {
                        typeOfBerakning = TypeOfBerakning.Handelsbolag;
                        tabControl.Background = new SolidColorBrush(Color.FromArgb(255, 230, 238, 247));
                        Main_Canvas.Background = new SolidColorBrush(Color.FromArgb(255, 230, 238, 247));

                        CanChangefocus = false;
                        GetPreliminarYear(ref year1, ref year2, ref prelExist);

                        #region Get
                        // Form 370 instance 1 feeds the manual checkbox through field 370000005.
                        if (WinSkattMain.Instance.AnyForm.FormExist(370, 1))
                        {
                            HB_Manuellt.IsChecked = WinSkattMain.Instance.AnyForm.GetField(370000005, 1) == 1 ? true : false;
                        }
                        #endregion

                        Sum("SH", 0);
                        SetVisibleElements(year1, year2, prelExist);
                        #region Set pe5 from pd4 or pe6 from pd5
                        string INK4 = WinSkattMain.Instance.AnyForm.GetXField(370000003, 1);
                        if (prelExist == true && (year1 == Int64.Parse("2017") || year1 == Int64.Parse("2016")))
                        {
                            UpdateForPD4313(!(INK4.Contains("INK4")));
                        }
                        else
                        {
                            UpdateForPD4313(false);
                        }
                        #endregion

                        // Auto mode here only hides the transfer control. It reads no values from
                        // the forms.
                        if (HB_Auto.IsChecked == true)
                        {
                            HB_Transfer.Visibility = Visibility.Hidden;
                        }
                        // This runs whichever state the Auto checkbox is in.
                        Sum("SH", 0);
                    }
                    break;
                case "HB_ItemNY":
                    if (typeOfBerakning != TypeOfBerakning.HandelsbolagNY)
                    {
                        typeOfBerakning = TypeOfBerakning.HandelsbolagNY;
                        tabControl.Background = new SolidColorBrush(Color.FromArgb(255, 230, 247, 236));
                        Main_Canvas.Background = new SolidColorBrush(Color.FromArgb(255, 230, 247, 236));

                        CanChangefocus = false;
                        GetPreliminarYear(ref year1, ref year2, ref prelExist);

                        #region Get
                        // The NY variant of the HB tab reads form 375 instead of 370.
                        if (WinSkattMain.Instance.AnyForm.FormExist(375, 1))
                        {
                            HB_ManuelltNY.IsChecked = WinSkattMain.Instance.AnyForm.GetField(375000005, 1) == 1 ? true : false;
                        }
                        #endregion
                        
                        
                        Sum("SHNY", 0);
                        SetVisibleElements(year1, year2, prelExist);
                        #region Set pe5 from pd4 or pe6 from pd5
                        string INK4 = WinSkattMain.Instance.AnyForm.GetXField(375000003, 1);
                        // Accepts a year2 of 2018 or 2019, the same as the other NY tabs except
                        // FysikerNY.
                        if (prelExist == true && (year2 == Int64.Parse("2018") || year2 == Int64.Parse("2018") + 1))
                        {
                            UpdateForPD4313(!(INK4.Contains("INK4")));
                        }
                        else
                        {
                            UpdateForPD4313(false);
                        }
                        #endregion
                        
                        // As in HB_Item, Auto only hides the transfer control, and the sum below
                        // runs in both states.
                        if (HB_AutoNY.IsChecked == true)
                        {
                            HB_TransferNY.Visibility = Visibility.Hidden;
                        }
                        Sum("SHNY", 0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Fills year1 with a found year of 2016 or 2017 and year2 with a found year of 2018. Any
        /// other year is ignored. The parameters are only ever assigned, never reset, so the
        /// caller's defaults survive when nothing matches.
        /// </summary>
        private void GetPreliminarYear(ref Int64 year1, ref Int64 year2, ref bool prelExist)
        {
            // All four existence checks run before the switch, whichever type is active.
            bool preliminarFinns = WinSkattMain.Instance.AnyForm.FormExist(411, 1);
            bool andraPrelFinns = WinSkattMain.Instance.AnyForm.FormExist(415, 1);
            // Forms 409 and 410 can have several instances, so their existence is tested on the
            // first instance number the form reports.
            bool foretagsinkomst4Finns = WinSkattMain.Instance.AnyForm.FormExist(409, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(409));
            bool foretagsinkomst5Finns = WinSkattMain.Instance.AnyForm.FormExist(410, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(410));
            Int64 NoIME = 0;
            Int64 TR = 0;

            // The active type decides the source: Fysiker types use forms 410, 411 and 415; every
            // other listed type uses only form 409.
            switch (typeOfBerakning)
            {
                case TypeOfBerakning.Fysiker:
                case TypeOfBerakning.FysikerNY:
                    // prelExist becomes true as soon as one of the three forms exists, even if
                    // none of them holds a matching year.
                    if (foretagsinkomst5Finns || preliminarFinns || andraPrelFinns)
                    {
                        Int64 tempYear = 0;
                        prelExist = true;
                        #region Get prelim year as year 1
                        if (foretagsinkomst5Finns)
                        {
                            NoIME = 410;
                            TR = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(NoIME);
                            // Walks every instance of form 410 until the next instance number
                            // comes back as 0. Each match overwrites the earlier one, so the last
                            // matching instance wins.
                            while (TR != 0)
                            {
                                // The whole field 410000001 is converted to a number and compared
                                // directly with the years.
                                tempYear = CoreCommonTypes.FormatString.StringToLong(WinSkattMain.Instance.AnyForm.GetXField(410000001, TR));
                                if (tempYear == Int64.Parse("2017") || tempYear == Int64.Parse("2016"))
                                {
                                    year1 = tempYear;
                                }
                                else if (tempYear == Int64.Parse("2018"))
                                {
                                    year2 = tempYear;
                                }
                                TR = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(NoIME, TR);
                            }
                        }
                        // Form 411 is read after form 410, so a matching year here replaces any
                        // year taken from form 410.
                        if (preliminarFinns)
                        {
                            tempYear = CoreCommonTypes.FormatString.StringToLong(WinSkattMain.Instance.AnyForm.GetXField(411000001, 1));
                            if (tempYear == Int64.Parse("2017") || tempYear == Int64.Parse("2016"))
                            {
                                year1 = tempYear;
                            }
                            else if (tempYear == Int64.Parse("2018"))
                            {
                                year2 = tempYear;
                            }
                        }
                        // Form 415 is read last and therefore has the final say. Example: form 410
                        // gives 2016 and form 415 gives 2017, so year1 ends up 2017.
                        if (andraPrelFinns)
                        {
                            tempYear = CoreCommonTypes.FormatString.StringToLong(WinSkattMain.Instance.AnyForm.GetXField(415000050, 1));
                            if (tempYear == Int64.Parse("2017") || tempYear == Int64.Parse("2016"))
                            {
                                year1 = tempYear;
                            }

                            else if (tempYear == Int64.Parse("2018"))
                            {
                                year2 = tempYear;
                            }
                        }
                        #endregion
                    }
                    // For Fysiker types, if none of the three forms exists, the years and
                    // prelExist keep the caller's values.
                    break;
                case TypeOfBerakning.Aktiebolag:
                case TypeOfBerakning.AktiebolagNY:
                case TypeOfBerakning.Stiftelse:
                case TypeOfBerakning.StiftelseNY:
                case TypeOfBerakning.Handelsbolag:
                case TypeOfBerakning.HandelsbolagNY:
                    #region Get prelim year as year 1
                    // Only form 409 counts for the company, foundation and partnership types, so
                    // prelExist depends on that form alone.
                    if (foretagsinkomst4Finns == true)
                    {
                        Int64 tempYear = 0;
                        NoIME = 409;
                        prelExist = true;
                        TR = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(NoIME);
                        // Every instance of form 409 is visited, and a later match replaces an
                        // earlier one in the same way as for form 410.
                        while (TR != 0)
                        {
                            // The year is taken from four characters starting at index 9 of the
                            // field, that is characters 9 to 12. A field shorter than 13
                            // characters gives year 0, so that instance sets neither year.
                            string period = WinSkattMain.Instance.AnyForm.GetXField(409000001, TR);
                            // Example: a 20-character field whose characters 9 to 12 are "2018"
                            // sets year2 to 2018.
                            tempYear = period.Length >= 13 ? CoreCommonTypes.FormatString.StringToLong(period.Substring(9, 4)) : 0;
                            if (tempYear == Int64.Parse("2017") || tempYear == Int64.Parse("2016"))
                            {
                                year1 = tempYear;
                            }
                            else if (tempYear == Int64.Parse("2018"))
                            {
                                year2 = tempYear;
                            }
                            // Stepping ends when the next instance number is 0, which ends the
                            // loop.
                            TR = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(NoIME, TR);
                        }
                    }
                    #endregion
                    // Any other value of typeOfBerakning matches no case, so the ref parameters
                    // come back untouched.
                    break;
            }
        }
    }

	
}
