/*
 * Recalculates worksheet form 212 from RakenAr, from the user's entries and from linked forms 194,
 * 223, 330, 510, 515 and 525, and then passes changes on to form 214. PreProcessForm fills the
 * header fields and a default rate in 212000005. It then copies the values linked from form 194
 * and runs SumAll. ProcessControl reruns SumAll only for controls that feed the calculation, and
 * hands two checkbox pairs to ToggleCheckBoxStatusX. SumAll gathers the linked values, derives
 * 212000025 and 212000033, and combines the input rows into one signed total that is split over
 * 212000040 and 212000041; it re-sums form 214 only when that total moved.
 */
namespace Forms
{
    using System;

    public class P_3SP4_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_3SP4_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // The barcode field is refilled on every preprocess from the worksheet barcode for
            // form 212, page "1".
            base.SetField(212000799L, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(212L, "1"), null);
            // RakenAr is split on '-' and its first two parts go to the header fields 212000002
            // and 212000003; an empty RakenAr leaves both untouched.
            if (WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Length != 0L)
            {
                string[] strArray = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Split(new char[] { '-' });
                base.SetField(212000002L, strArray[0L], null);
                base.SetField(212000003L, strArray[1L], null);
            }
            // The first four characters of RakenAr are parsed as a number. An empty RakenAr yields
            // 0, which takes the same branch below as 2017 or later, so only a non-empty value
            // below 2017 keeps the rate 0.0027.
            long num = (WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Length != 0L) ? long.Parse(WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Substring(0, 4)) : 0L;
            double num2 = 0.0027;
            if ((num >= 2017L) || (num == 0L))
            {
                num2 = CoreCommonTypes.CTMath.MaxValue(0.0027, 0.005);
            }
            // The default is written only while the user has not edited 212000005, so
            // preprocessing never overwrites a typed value. With 0.0027 the product 0.0027 * 0.72
            // * 100 is 0.1944, which is passed to RoundDecimals with 2 decimals.
            if (!base.IsUserChangedField(212000005L, null))
            {
                base.SetField(212000005L, CoreCommonTypes.CTMath.RoundDecimals(2, (num2 * 0.72) * 100.0), null);
            }
            // The values linked from form 194 must be in 212000020 and 212000021 before SumAll
            // reads them.
            this.GetValuesFromLinkedForms();
            this.SumAll();
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            // Controls are dispatched by range. 212000005 and 212000006 feed 212000025, and
            // 212000105 and 212000917 feed 212000033 and 212000915, so each of these reruns
            // SumAll.
            if (controlNo <= 212000071L)
            {
                if ((controlNo >= 212000005L) && (controlNo <= 212000006L))
                {
                    this.SumAll();
                }
                else if ((controlNo >= 212000020L) && (controlNo <= 212000035L))
                {
                    // SumAll writes 212000033 itself and never reads 212000031 or 212000034, so
                    // these three controls do not trigger a recalculation.
                    switch (controlNo)
                    {
                        case 212000031L:
                        case 212000033L:
                        case 212000034L:
                            break;

                        default:
                            this.SumAll();
                            break;
                    }
                }
                else if ((controlNo >= 212000070L) && (controlNo <= 212000071L))
                {
                    // ToggleCheckBoxStatusX receives the clicked control together with its pair:
                    // 212000070/212000071 here and 212000080/212000081 below.
                    base.ToggleCheckBoxStatusX(controlNo, new long[] { 212000070L, 212000071L });
                }
            }
            else if ((controlNo >= 212000080L) && (controlNo <= 212000081L))
            {
                base.ToggleCheckBoxStatusX(controlNo, new long[] { 212000080L, 212000081L });
            }
            else if ((controlNo == 212000105L) || (controlNo == 212000917L))
            {
                this.SumAll();
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // A right-click is handled as an ordinary button click, and choice is not used.
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        public override void SumAll()
        {
            // The old result fields are captured before recalculation so that the end of the
            // method can tell whether form 214 needs re-summing.
            double num = base.GetField(212000040L, null);
            double num2 = base.GetField(212000041L, null);
            // Fills 212000060 and 212000061 from the linked forms 330, 510, 515 and 525.
            this.GetValuesFromAvskrivningBilagor();
            long firstMultNoInForm = base.GetFirstMultNoInForm(223L);
            bool flag = false;
            double num3 = 0.0;
            double num4 = 0.0;
            // Walks every multiple of form 223 but counts only those linked to form 212 multiple
            // 1. 223000061 plus 223000091 accumulates into the value later written to 212000029.
            while (firstMultNoInForm != 0L)
            {
                if (FormModel.IsLinkedTo(223L, firstMultNoInForm, 212L, 1L))
                {
                    flag = true;
                    num3 += base.GetField(223000081L, firstMultNoInForm, null) + base.GetField(223000111L, firstMultNoInForm, null);
                    num4 += base.GetField(223000061L, firstMultNoInForm, null) + base.GetField(223000091L, firstMultNoInForm, null);
                }
                firstMultNoInForm = base.GetNextMultNoInForm(223L, firstMultNoInForm);
            }
            // When any linked 223 multiple exists, 212000029 becomes read-only and takes the
            // summed value. Otherwise it is made editable again and keeps whatever it held.
            if (flag)
            {
                base.SetReadOnlyOnControl(212000029L, true, true);
                base.SetField(212000029L, num4, null);
            }
            else
            {
                base.SetReadOnlyOnControl(212000029L, false);
            }
            string rakenAr = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr;
            string str2 = WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr;
            // For a 17-character RakenAr, its first 8 characters are passed to GetYearFromFullDate
            // to get the year used in the 2009 test below.
            if (rakenAr.Length == 17L)
            {
                str2 = str2.Substring(0, 8);
                str2 = CoreCommonTypes.Date.GetYearFromFullDate(str2);
            }
            // A RakenAr of length 0 or 1 gives 212000005 times 212000006 percent; for example,
            // 0.19 and 100000 give 0.19 * 1000 = 190. A 17-character value with a year of 2009 or
            // later scales the same product by GetExactAccountYearLength. Any other length, or an
            // earlier year, sets 0.
            if ((rakenAr.Length == 1L) || (rakenAr.Length == 0L))
            {
                base.SetField(212000025L, base.GetField(212000005L, null) * (base.GetField(212000006L, null) / 100.0), null);
            }
            else if ((rakenAr.Length == 17L) && (CoreCommonTypes.FormatString.StringToLong(str2) >= 2009L))
            {
                double exactAccountYearLength = CoreCommonTypes.Date.GetExactAccountYearLength(rakenAr, true);
                base.SetField(212000025L, (exactAccountYearLength * base.GetField(212000005L, null)) * (base.GetField(212000006L, null) / 100.0), null);
            }
            else
            {
                base.SetField(212000025L, 0, null);
            }
            // 212000033 is 0.004 times 212000105 passed through RoundDown, so 50000 gives 200.
            base.SetField(212000033L, CoreCommonTypes.CTMath.RoundDown((0.004 * base.GetField(212000105L, null))), null);
            this.GetValuesFromAvskrivningBilagor();
            // The signed total is 020 minus 021 and 022, plus 023, minus 024, plus 025, 032, 033,
            // 026 and 027, minus 028 and 029, plus 030.
            double value = (((((((((((base.GetField(212000020L, null) - base.GetField(212000021L, null)) - base.GetField(212000022L, null)) + base.GetField(212000023L, null)) - base.GetField(212000024L, null)) + base.GetField(212000025L, null)) + base.GetField(212000032L, null)) + base.GetField(212000033L, null)) + base.GetField(212000026L, null)) + base.GetField(212000027L, null)) - base.GetField(212000028L, null)) - base.GetField(212000029L, null)) + base.GetField(212000030L, null);
            // The total is split in two: PosValue goes to 212000040 and AbsNegValue goes to
            // 212000041.
            base.SetField(212000040L, CoreCommonTypes.CTMath.PosValue(value), null);
            base.SetField(212000041L, CoreCommonTypes.CTMath.AbsNegValue(value), null);
            // The text row 212000911 and amount 212000912 are filled when either 212000032 or
            // 212000035 is non-zero, and set to "" and 0 otherwise.
            if ((base.GetField(212000032L, null) != 0.0) || (base.GetField(212000035L, null) != 0.0))
            {
                base.SetField(212000911L, "I år deklarerad intäkt enligt kod 7.5c", null);
                base.SetField(212000912L, base.GetField(212000032L, null), null);
            }
            else
            {
                base.SetField(212000911L, "", null);
                base.SetField(212000912L, 0, null);
            }
            // When 212000035 is non-zero, 212000915 gets PosValue of 035 minus the sum of 032 and
            // the user-entered 212000917, and 212000917 becomes editable. When 035 is zero, the
            // rows are blanked and 917 is locked.
            if (base.GetField(212000035L, null) != 0.0)
            {
                base.SetField(212000913L, "Kvarvarande negativ justerad anskaffningsutgift", null);
                base.SetField(212000914L, "som ska deklareras senast år 2020", null);
                base.SetField(212000915L, CoreCommonTypes.CTMath.PosValue(base.GetField(212000035L, null) - (base.GetField(212000032L, null) + base.GetField(212000917L, null))), null);
                base.SetField(212000916L, "Tidigare års deklarerade intäkt", null);
                base.SetReadOnlyOnControls(false, false, new long[] { 212000917L });
            }
            else
            {
                base.SetField(212000913L, "", null);
                base.SetField(212000914L, "", null);
                base.SetField(212000915L, 0, null);
                base.SetField(212000916L, "", null);
                base.SetReadOnlyOnControls(true, true, new long[] { 212000917L });
            }
            // Form 214 is re-summed only when 212000040 or 212000041 differs from its value on
            // entry.
            if ((num != base.GetField(212000040L, null)) || (num2 != base.GetField(212000041L, null)))
            {
                base.SumLinkedForms(214L, 212L, false);
            }
        }

        /// <summary>
        /// Sums 330000173, 515000173 and 510000181 over every multiple of forms 330, 515 and 510
        /// linked to form 212 multiple 1 into 212000060. It also sums 525000327 plus 525005230 over
        /// the linked 525 multiples into 212000061. Each target is locked and overwritten only when
        /// at least one linked multiple of its group exists; otherwise it is unlocked and keeps its
        /// value.
        /// </summary>
        public void GetValuesFromAvskrivningBilagor()
        {
            double num = 0.0;
            double num2 = 0.0;
            bool flag = false;
            bool flag2 = false;
            long firstMultNoInForm = base.GetFirstMultNoInForm(330L);
            while (firstMultNoInForm != 0L)
            {
                if (FormModel.IsLinkedTo(330L, firstMultNoInForm, 212L, 1L))
                {
                    flag = true;
                    num += base.GetField(330000173L, firstMultNoInForm, null);
                }
                firstMultNoInForm = base.GetNextMultNoInForm(330L, firstMultNoInForm);
            }
            firstMultNoInForm = base.GetFirstMultNoInForm(525L);
            while (firstMultNoInForm != 0L)
            {
                if (FormModel.IsLinkedTo(525L, firstMultNoInForm, 212L, 1L))
                {
                    flag2 = true;
                    num2 += base.GetField(525000327L, firstMultNoInForm, null) + base.GetField(525005230L, firstMultNoInForm, null);
                }
                firstMultNoInForm = base.GetNextMultNoInForm(525L, firstMultNoInForm);
            }
            firstMultNoInForm = base.GetFirstMultNoInForm(515L);
            while (firstMultNoInForm != 0L)
            {
                if (FormModel.IsLinkedTo(515L, firstMultNoInForm, 212L, 1L))
                {
                    flag = true;
                    num += base.GetField(515000173L, firstMultNoInForm, null);
                }
                firstMultNoInForm = base.GetNextMultNoInForm(515L, firstMultNoInForm);
            }
            firstMultNoInForm = base.GetFirstMultNoInForm(510L);
            while (firstMultNoInForm != 0L)
            {
                if (FormModel.IsLinkedTo(510L, firstMultNoInForm, 212L, 1L))
                {
                    flag = true;
                    num += base.GetField(510000181L, firstMultNoInForm, null);
                }
                firstMultNoInForm = base.GetNextMultNoInForm(510L, firstMultNoInForm);
            }
            if (flag)
            {
                base.SetReadOnlyOnControl(212000060L, true, true);
                base.SetField(212000060L, num, null);
            }
            else
            {
                base.SetReadOnlyOnControl(212000060L, false);
            }
            if (flag2)
            {
                base.SetReadOnlyOnControl(212000061L, true, true);
                base.SetField(212000061L, num2, null);
            }
            else
            {
                base.SetReadOnlyOnControl(212000061L, false);
            }
        }

        /// <summary>
        /// While form 212 is linked to form 194, 212000020 and 212000021 are locked and set to the
        /// totals of 194005080 and 194005081 over all connected 194 multiples. Without the link,
        /// both are unlocked and left as they are.
        /// </summary>
        private void GetValuesFromLinkedForms()
        {
            double num = 0.0;
            double num2 = 0.0;
            if (base.IsLinked(212L, 194L))
            {
                base.SetReadOnlyOnControls(true, true, new long[] { 212000020L, 212000021L });
                num += base.SumFieldsOnAllConnectedMultiples(212L, 194L, new long[] { 194005080L });
                num2 += base.SumFieldsOnAllConnectedMultiples(212L, 194L, new long[] { 194005081L });
                base.SetField(212000020L, num, null);
                base.SetField(212000021L, num2, null);
            }
            else
            {
                base.SetReadOnlyOnControls(false, false, new long[] { 212000020L, 212000021L });
            }
        }
    }
}
