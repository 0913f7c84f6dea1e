/*
 * Computes depreciation across twenty rows spaced eight fields apart, each with a date, a
 * percentage, a base value, an addition, earlier depreciation, this year's depreciation and a
 * remainder. Before display, PreProcessForm sets the fiscal-year field 510000006, either from
 * linked form 187 or 188 or from application data. UpdatePage then recomputes every row and the
 * column totals in fields 170 to 174 and 181, and resums linked forms. ProcessControl repeats the
 * row arithmetic only for the edited row, finding the field's place in its row from the field
 * number modulo 8. GetDayFactor scales each row's percentage by its date against the fiscal year,
 * and WarningShowed and showNormalWarning let UpdatePage merge per-row date warnings into one.
 */
using CoreCommonTypes;
using CoreFormModel;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using CoreMainForm;
using System.Drawing;
using CoreFileSerializer;
using CoreTableModel;
using CoreSharedResources.Dialogs;
using WinSkattMainClass;
using CommonWinSkattFunctions;
using CoreWarningManager;
using CoreHelpManager;

namespace Forms
{
    /// <summary>
    /// Interaction logic for the P_1110J_1 worksheet.
    /// </summary>
    public class P_1110J_1 : WinSkattFormWorksheet
    {
        /// <summary>
        /// Constructor for the P_1110J_1 worksheet.
        /// </summary>
        /// <param name="pageNo">Page No</param>
        /// <param name="multNo">Multiple No</param>
        public P_1110J_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Is called right before the form is shown.
        /// </summary>
        public override int PreProcessForm()
        {
            // Field 6 is read before it may be rewritten, so that UpdatePage below can tell
            // whether the fiscal year changed.
            base.PreProcessForm();
            string oldRaken = GetXField(510000006);
            // Under main form 102 the fiscal year comes from linked forms and stays editable;
            // under any other main form it is copied from application data and locked.
            if (GetMainForm() == 102)
            {
                UpdateRakenForInk1();
                SetReadOnlyOnControl(510000006, false);
            }
            else
            {
                SetField(510000006, WinSkattMain.Instance.AppData.RakenAr);
                SetReadOnlyOnControl(510000006, true);
            }
            // allowLess is true only when the fiscal-year text is unchanged; after a change, every
            // row's this-year depreciation is overwritten with the computed amount instead of
            // keeping a smaller entered one.
            UpdatePage(oldRaken == GetXField(510000006));
            
            if (!IsFarProcess)
            {
                // Fields 889 and 890 are enabled only under main form 102 and only while this form
                // is linked to form 187 or 188.
                if (GetMainForm() != 102 || (IsLinked(187, 510) == false && IsLinked(188, 510) == false))
                {
                    EnableControls(false, 510000889, 510000890);
                }
                else
                {
                    EnableControls(true, 510000889, 510000890);
                }
                

                // Field 183 uses the same link test as fields 889 and 890, but without the
                // main-form condition.
                TextBox ruta183 = GetControlObject(510000183) as TextBox;
                if (IsLinked(187, 510) || IsLinked(188, 510))
                {
                    ruta183.Visibility = Visibility.Visible;

                }
                else
                {
                    ruta183.Visibility = Visibility.Collapsed;
                }

              CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
            }
            
            return 0; // 0 = ok!
        }

        

        /// <summary>
        /// Is called when the form has been shown and all values are displayed.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0; // 0 = ok!
        }

        /// <summary>
        /// This is the event handler, when a field value is changed.
        /// </summary>
        /// <param name="controlNo">Control that has changed its value, or was created.</param>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            // The row position is found from fieldNo, but the row offsets are added to controlNo.
            long fieldNo = MainForm.ControlNoToFieldNo(controlNo);
            // Fields 10 to 169 form rows starting at b = 10, 18, …, 162. Within a row, b+1 is the
            // date, b+2 the percentage, b+3 the base value, b+4 the addition, b+5 earlier
            // depreciation, b+6 this year's depreciation and b+7 the remainder.
            if (fieldNo >= 10 && fieldNo <= 169)
            {
                // These totals are saved before recalculation, so that linked forms are resummed
                // only if field 173, 174 or 181 actually changes.
                double oldRuta173 = GetField(510000173);
                double oldRuta174 = GetField(510000174);
                double oldRuta181 = GetField(510000181);
                // Every row starts at a field with b % 8 == 2, so remainder 3 is b+1, 4 is b+2 and
                // so on up to 0 for b+6. Remainders 1 (the remainder field) and 2 (the row's first
                // field) match no case.
                switch (fieldNo % 8)
                {
                    // Example: field 27 gives 27 % 8 == 3, so it is the date of the row starting
                    // at 26; controlNo + 2 is base field 29 and controlNo + 6 is remainder field
                    // 33.
                    case 3: //Rutor 13,21,29 ... 93,101
                        CheckDateOrYear(controlNo);
                        SetThisYearsAvskr(controlNo + 2);
                        SetField(controlNo + 6, CTMath.PosValue(GetField(controlNo + 2) + GetField(controlNo + 3) - GetField(controlNo + 4) - GetField(controlNo + 5)));
                        break;
                    case 4: //Rutor 12,20,28 ... 92,100
                        SetThisYearsAvskr(controlNo + 1);
                        SetField(controlNo + 5, CTMath.PosValue(GetField(controlNo + 1) + GetField(controlNo + 2) - GetField(controlNo + 3) - GetField(controlNo + 4)));
                        break;
                    case 5: //Rutor 11,19,27 ... 91,99
                        SetThisYearsAvskr(controlNo);
                        SetField(controlNo + 4, CTMath.PosValue(GetField(controlNo) + GetField(controlNo + 1) - GetField(controlNo + 2) - GetField(controlNo + 3)));
                        break;
                    case 6: //Rutor 10,14,22 ... 90,98
                        SetThisYearsAvskr(controlNo - 1);
                        SetField(controlNo + 3, CTMath.PosValue(GetField(controlNo - 1) + GetField(controlNo) - GetField(controlNo + 1) - GetField(controlNo + 2)));
                        break;
                    case 7: //Rutor 15,23,31 ... 95,103
                        // This only warns; the entered earlier depreciation is kept and used in
                        // the recalculation below.
                        if (GetField(controlNo) > GetField(controlNo - 1) + GetField(controlNo - 2))
                        {
                            QuickMessage.Show("Tidigare års avskrivningar är större än avskrivningsunderlaget", QuickMessage.Image.Warning);
                        }
                        SetThisYearsAvskr(controlNo - 2);
                        SetField(controlNo + 2, CTMath.PosValue(GetField(controlNo - 2) + GetField(controlNo - 1) - GetField(controlNo) - GetField(controlNo + 1)));
                        break;
                    case 0: //Rutor 16,24,32 ... 96,104
                        // A direct edit of this year's depreciation passes allowLess, so a smaller
                        // entered amount survives instead of being replaced by the computed one.
                        SetThisYearsAvskr(controlNo - 3, true);
                        SetField(controlNo + 1, CTMath.PosValue(GetField(controlNo - 3) + GetField(controlNo - 2) - GetField(controlNo - 1) - GetField(controlNo)));
                        break;
                }

                // Column totals: 170 base, 171 addition, 172 earlier depreciation, 173 this year,
                // 174 remainder, each over every eighth field across all twenty rows; 181 adds
                // earlier and this year's depreciation.
                SetField(510000170, GetLoopValues(510000013, 510000165, 8));
                SetField(510000171, GetLoopValues(510000014, 510000166, 8));
                SetField(510000172, GetLoopValues(510000015, 510000167, 8));
                SetField(510000173, GetLoopValues(510000016, 510000168, 8));
                SetField(510000174, GetLoopValues(510000017, 510000169, 8));
                SetField(510000181, GetField(510000172) + GetField(510000173));

                if (oldRuta173 != GetField(510000173) || oldRuta174 != GetField(510000174) || oldRuta181 != GetField(510000181))
                {
                    // For period P4 only the first existing form of 216, 212 and 218 is resummed,
                    // otherwise only the first of 137, 202 and 209. Forms 187 and 188 are each
                    // resummed whenever they exist.
                    if (WinSkattMain.Instance.Period == "P4")
                    {
                        if (FormExist(216))
                            SumLinkedForms(216, 510);
                        else if (FormExist(212))
                            SumLinkedForms(212, 510);
                        else if (FormExist(218))
                            SumLinkedForms(218, 510);
                    }
                    else
                    {
                        if (FormExist(137))
                            SumLinkedForms(137, 510);
                        else if (FormExist(202))
                            SumLinkedForms(202, 510);
                        else if (FormExist(209))
                            SumLinkedForms(209, 510);
                    }
                    if (FormExist(187))
                        SumLinkedForms(187, 510);
                    if (FormExist(188))
                        SumLinkedForms(188, 510);
                }
            }

            switch (controlNo)
            {
                // After CheckRYear, a fiscal-year edit recomputes the whole page with allowLess
                // false, so smaller entered depreciation amounts are replaced.
                case 510000006: //Räkenskapsår
                    CheckRYear(controlNo);
                    UpdatePage(false);
                    CoreWarningManager.WarningManager.Instance.UpdateCurrentForm(FormNo, MultNo, PageNo);
                    break;
                case 510000183: //Ändras i INK1
                    CheckPercent(controlNo, 0);
                    break;
            }

            return 0; // 0 = ok!
        }

        /// <summary>
        /// Checks if the entered value is a date or a year.
        /// The function will change the format entered (ex. 20160801 to 2016-08-01).
        /// </summary>
        /// <param name="controlNo">The controlNo</param>
        public void CheckDateOrYear(long controlNo)
        {
            // Values longer than four characters are handled as dates, exactly four characters go
            // to CheckYear as a year, and shorter values are rejected and cleared; an empty field
            // is left untouched.
            long multNo = GetMultNo();
            string value = GetXField(controlNo, multNo);
            if (IsAnythingInField(controlNo))
            {
                if (value.Length > 4)
                {
                    if (!Date.ValidateDate(GetXField(controlNo, multNo)))
                    {
                        QuickMessage.Show("Felaktigt datum (ÅÅÅÅMMDD).", QuickMessage.Image.Warning);
                        SetField(controlNo, "", multNo);
                    }
                    else if (value.Length != 10)
                    {
                        // A valid date that is already ten characters long is taken as hyphenated
                        // and left as it is.
                        SetField(controlNo, Date.DateWithHyphen(value));
                    }
                }
                else if (value.Length < 4)
                {
                    QuickMessage.Show("Felaktigt format (ÅÅÅÅ).", QuickMessage.Image.Warning);
                    SetField(controlNo, "", multNo);
                }

                else
                {
                    CheckYear(controlNo);
                }
            }
        }

        /// <summary>
        /// Calculates a factor depending on the date in the controlNo field and the R-date.
        /// </summary>
        /// <param name="controlNo">ControlNo</param>
        /// <returns></returns>
        public double GetDayFactor(long controlNo)
        {
            bool accountYearIsKalendarYear;
            // Field 6 holds two eight-digit dates joined by one character, read below as
            // Substring(0, 8) for the start and Substring(9, 8) for the end; an empty field counts
            // as a calendar year.
            string rakenTo = GetXField(510000006);
            if (rakenTo.Length == 0)
            {
                accountYearIsKalendarYear = true;
            }
            else
            {
                accountYearIsKalendarYear = IsKalendarYear(rakenTo);
            }


            if (IsDate(controlNo))
            {
                string fieldValue = GetXField(controlNo).Replace("-", "");
                bool allowSycn = true;

                // The tax year is fixed at 2017; for a calendar fiscal year, a date is scaled from
                // its month and day in 2017 to 20171231.
                string taxPeriod = "2017";
                string fieldYear = fieldValue.Substring(0, 4);
                string fieldMonthDay = fieldValue.Substring(4, 4);
                string taxYearFrom = taxPeriod + fieldMonthDay;
                string taxYearTom = taxPeriod + "1231";
                // For a calendar year, a date in a year after 2017 warns and turns off scaling, so
                // the factor falls back to 1.
                if (accountYearIsKalendarYear && FormatString.StringToDouble(fieldYear) > FormatString.StringToDouble(taxPeriod))
                {
                    QuickMessage.Show("Det angivna datumet gäller för ett kommande kalenderår", QuickMessage.Image.Warning);
                    allowSycn = false;
                }
                // For a non-calendar year and a date after the fiscal end, a single edit warns at
                // once. During UpdatePage (showNormalWarning false), one summary warning per page
                // update is shown instead, guarded by WarningShowed. In that case allowSycn stays
                // true, but the range test below fails, so the same fallback applies.
                if (rakenTo.Length != 0 && allowSycn && showNormalWarning && !accountYearIsKalendarYear && FormatString.StringToDouble(fieldValue) > FormatString.StringToDouble(GetXField(510000006).Substring(9, 8)))
                {
                    QuickMessage.Show("Det angivna datumet gäller för ett kommande räkenskapsår", QuickMessage.Image.Warning);
                    allowSycn = false;
                }
                if (rakenTo.Length != 0 && !WarningShowed && !showNormalWarning && !accountYearIsKalendarYear && FormatString.StringToDouble(fieldValue) > FormatString.StringToDouble(GetXField(510000006).Substring(9, 8)))
                {
                    QuickMessage.Show("Ett eller flera anskaffningsdatum på blankett 1110J gäller för kommande räkenskapsår", QuickMessage.Image.Warning);
                    WarningShowed = true;
                }

                if (allowSycn)
                {
                    // Example: a calendar year and date 2017-07-01 give
                    // GetExactAccountYearLength("20170701", "20171231", false); a date inside a
                    // non-calendar fiscal year is measured from the date to the fiscal end.
                    if (accountYearIsKalendarYear && fieldYear == taxPeriod)
                    {
                        return Date.GetExactAccountYearLength(taxYearFrom, taxYearTom, false);
                    }
                    else if (!accountYearIsKalendarYear && FormatString.StringToDouble(fieldValue) >= FormatString.StringToDouble(GetXField(510000006).Substring(0, 8)) && FormatString.StringToDouble(fieldValue) <= FormatString.StringToDouble(GetXField(510000006).Substring(9, 8)))
                    {
                        return Date.GetExactAccountYearLength(fieldValue, GetXField(510000006).Substring(9, 8), false);
                    }
                }
            }
            // Dates outside these cases and year-only entries fall back to 1 for a calendar year,
            // or otherwise to the length of the whole fiscal year.
            if (accountYearIsKalendarYear)
            {
                return 1;
            }
            else
            {
                return Date.GetExactAccountYearLength(GetXField(510000006), false);
            }
        }

        /// <summary>
        /// Checks if a controlNo field contains a date.
        /// </summary>
        /// <param name="controlNo">The controlNo</param>
        /// <returns></returns>
        public bool IsDate(long controlNo)
        {
            // Hyphens are ignored, so both 20160801 and 2016-08-01 count as dates, while a
            // four-digit year does not.
            if (GetXField(controlNo).Replace("-", "").Length == 8)
            {
                return true;
            }
            return false;
        }

        // ********************************************
        // *** FUNCTIONS THAT ARE CALLED BY THE CODE ***
        // ********************************************
        /// <summary>
        /// Sets the value the current year to *controlNo*.
        /// </summary>
        /// <param name="controlNo">The controlNo</param>
        public void SetThisYearsAvskr(long controlNo, bool allowLess = false)
        {
            // controlNo is the base field; controlNo - 1 is the percentage and controlNo - 2 the
            // date whose day factor scales it. Example: base 100000, addition 0, percentage 20 and
            // factor 1 give 100000 * 0.2 = 20000 before CTMath.RoundAvskr; with earlier
            // depreciation 90000, the remaining value is 10000, and that lesser amount is written
            // to controlNo + 3.
            double percent = GetField(controlNo - 1) / 100 * GetDayFactor(controlNo - 2);
            double aret = GetField(controlNo) + GetField(controlNo + 1);
            double restGlvf = CTMath.PosValue(aret - GetField(controlNo + 2));
            double beraknad = CTMath.RoundAvskr(aret * percent);


            // When allowLess is set and the stored amount is below both the computed one and the
            // remaining value, the entered amount is kept. Otherwise the lesser of computed and remaining value is written.
            if (allowLess && GetField(controlNo + 3) < CTMath.MinValue(beraknad, restGlvf))
            {
                SetField(controlNo + 3, GetField(controlNo + 3));
            }
            else
            {
                SetField(controlNo + 3, CTMath.MinValue(beraknad, restGlvf));
            }
        }

        /// <summary>
        /// Updates all values on the page
        /// </summary>
        public void UpdatePage(bool allowLess = true)
        {
            // Rows start at 510000010 and advance by eight while below 510000163, so the last row
            // starts at 510000162 and twenty rows are processed.
            long startControlNo = 510000010;
            long endControlNo = 510000163;
            // showNormalWarning is off during the loop, so GetDayFactor gives one summary warning
            // instead of one per row. Both flags are reset afterwards, so the next single edit
            // warns normally and the next page update can warn again.
            showNormalWarning = false;
            for (; startControlNo < endControlNo; startControlNo += 8)
            {
                SetThisYearsAvskr(startControlNo + 3, allowLess);
                // The remainder must follow SetThisYearsAvskr, because it reads the this-year
                // amount just written to startControlNo + 6.
                SetField(startControlNo + 7, CTMath.PosValue(GetField(startControlNo + 3) + GetField(startControlNo + 4) - GetField(startControlNo + 5) - GetField(startControlNo + 6)));
            }
            showNormalWarning = true;
            WarningShowed = false;

            // The same totals and linked-form resumming as in ProcessControl, but done whether or
            // not the totals changed.
            SetField(510000170, GetLoopValues(510000013, 510000165, 8));
            SetField(510000171, GetLoopValues(510000014, 510000166, 8));
            SetField(510000172, GetLoopValues(510000015, 510000167, 8));
            SetField(510000173, GetLoopValues(510000016, 510000168, 8));
            SetField(510000174, GetLoopValues(510000017, 510000169, 8));
            SetField(510000181, GetField(510000172) + GetField(510000173));

            if (WinSkattMain.Instance.Period == "P4")
            {
                if (FormExist(216))
                    SumLinkedForms(216, 510);
                else if (FormExist(212))
                    SumLinkedForms(212, 510);
                else if (FormExist(218))
                    SumLinkedForms(218, 510);
            }
            else
            {
                if (FormExist(137))
                    SumLinkedForms(137, 510);
                else if (FormExist(202))
                    SumLinkedForms(202, 510);
                else if (FormExist(209))
                    SumLinkedForms(209, 510);
            }
            if (FormExist(187))
                SumLinkedForms(187, 510);
            if (FormExist(188))
                SumLinkedForms(188, 510);
        }


        // **************************
        // *** LOCAL VARIABLES ***
        // **************************
        //Visar om en varningsmeddelelse har visats då datum överskrider giltighetstiden
        private bool WarningShowed = false;
        //Multnr för den NEA-blankett som blanketten är kopplad till
        private long multNoNEA;
        /// <summary>
        /// multNoNE and multNoNEA hold the instance numbers of the linked form 187 or 188 found by
        /// IsConnectedToNE or IsConnectedToNEA; UpdateRakenForInk1 reads them right after those
        /// calls.
        /// </summary>
        private long multNoNE;

        //Styr om varningsmeddelande skall visas för datum som överskrider räkenskapsår i PageLoop
        private bool showNormalWarning = true;


        /// <summary>
        /// Kollar om blanketten är kopplad till med näringsverksamhet
        /// </summary>
        /// <returns>false om blanketten inte är kopplad, true om blanketten är kopplad</returns>
        private Boolean IsConnectedToNE()
        {
            // Walks the instances of form 187 until GetNextMultNoInForm returns 0 and stops at the
            // first one linked to this form's instance; multNoNE changes only on a match.
            for (long multNo = GetFirstMultNoInForm(187); multNo != 0; multNo = GetNextMultNoInForm(187, multNo))
            {
                if (FormModel.IsLinkedTo(FormNo, GetMultNo(), 187, multNo))
                {
                    multNoNE = multNo;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Kollar om blanketten är kopplad till NEA
        /// </summary>
        /// <returns>False om den inte är kopplad; true om den är kopplad</returns>
        private Boolean IsConnectedToNEA()
        {
            // The same search as IsConnectedToNE, but for form 188, storing the match in
            // multNoNEA.
            Boolean connected = false;
            long neaFormNo = 188;
            long multNo = GetFirstMultNoInForm(neaFormNo);
            while (multNo != 0)
            {
                if (FormModel.IsLinkedTo(FormNo, GetMultNo(), neaFormNo, multNo))
                {
                    connected = true;
                    multNoNEA = multNo;
                    break;
                }
                multNo = GetNextMultNoInForm(neaFormNo, multNo);


            }
            return connected;
        }


        /// <summary>
        /// Uppdaterar fältet för räkenskapsåret
        /// </summary>
        private void UpdateRakenForInk1()
        {
            // A fiscal year the user entered in field 6 is never overwritten here.
            if (!IsUserChangedField(510000006))
            {
                bool neConnected = IsConnectedToNE();
                // Both searches run, so both instance numbers are set before they are read below.
                bool neaConnected = IsConnectedToNEA();
                if (neConnected || neaConnected)
                {
                    String from = String.Empty;
                    if (neConnected)
                    {
                        Int64 multNo = multNoNE;
                        String NE1Tom = GetXField(187000012, multNo).Replace("-", "");
                        String NE1From = GetXField(187000013, multNo).Replace("-", "");
                        // The range is field 12 followed by field 13 of the linked form, each with
                        // hyphens removed; when both forms are linked, the form 188 values are set
                        // second and win.
                        from = NE1Tom + "-" + NE1From;
                    }
                    if (neaConnected)
                    {
                        String NEATom = GetXField(188000012, multNoNEA).Replace("-", "");
                        String NEAFrom = GetXField(188000013, multNoNEA).Replace("-", "");
                        from = NEATom + "-" + NEAFrom;
                    }
                    // If both source fields are empty, the result is just "-" with length 1, and
                    // the default range is written instead.
                    if (from.Length != 1)
                    {
                        SetField(510000006, from);
                        return;
                    }
                    SetField(510000006, "20170101-20171231");
                    return;
                }
                // Without any link, the default range is written first and then replaced by the
                // application's fiscal year if that is non-empty.
                SetField(510000006, "20170101-20171231");
                if (WinSkattMain.Instance.AppData.RakenAr.Length != 0)
                {
                    SetField(510000006, WinSkattMain.Instance.AppData.RakenAr);
                }
                return;
            }
        }

    }
}
