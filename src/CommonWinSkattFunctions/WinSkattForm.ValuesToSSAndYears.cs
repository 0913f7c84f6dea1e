/*
 * Copies values between numbered fields of the form model for a WinSkattForm. The copy methods
 * read a code and an optional instance number from a control field, then move values from source
 * forms 409 or 412 into one of several target field blocks. Other helpers read and mark
 * accounting-year date ranges, compute percentage shares, count or detect links between instances
 * of two forms, and test field values. All reads and writes go through GetField, GetXField and
 * SetField, addressed by control number and instance (mult) number.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreHelpManager;
using CoreMainForm;
using CorePrintEngine;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using CoreUtilities;
using CoreWarningManager;
using System;
using System.Runtime.CompilerServices;
using System.Windows;
using WinSkattMainClass;

namespace CommonWinSkattFunctions
{
    public partial class WinSkattForm : MainForm
    {
        /// <summary>
        /// Chooses the 915 field block when type is "BSNY" and the 905 block otherwise. For "BSNY"
        /// it also copies the name and person number from BasInfo into instance 1. It then zeroes
        /// or fills that block from form 412 or 409, depending on the code in the block's selector
        /// field.
        /// </summary>
        public void GetBSValuesFromForms(string type)
        {
            if (type == "BSNY")
            {
                SetField(915000013L, WinSkattMain.Instance.BasInfo.Name, 1L);
                SetField(915000014L, WinSkattMain.Instance.BasInfo.PersonNo, 1L);
                // The selector field holds a code with an optional instance suffix. For example,
                // "4313-2" splits into code "4313" and source instance 2. Without a hyphen the
                // source instance stays 1.
                var taxectrl = GetXField(915010003L, 1L);
                var taxesplit = taxectrl.Split('-');
                long sourcemult = 1;
                if (taxesplit.Length > 1)
                {
                    // long.Parse throws if the text after the first hyphen is not an integer, so a
                    // malformed selector stops the whole copy.
                    sourcemult = long.Parse(taxesplit[1]);
                }
                // The existence check for form 412 always uses instance 1, not the parsed suffix.
                // When it passes, only the two target fields are cleared.
                if (FormExist(412, 1) && taxesplit[0].Trim() == "4620")
                {
                    SetField(915000020, 0, 1);
                    SetField(915000012, 0, 1);
                }
                // Copying happens only when the 409 instance named by the suffix exists and the
                // code is "4313". With any other code, target fields are left unchanged.
                if (FormExist(409, sourcemult) && taxesplit[0].Trim() == "4313")
                {
                    // Hyphens are stripped from the text value before it is converted to a double.
                    // This drops any minus sign and any separators.
                    SetField(915000021, FormatString.StringToDouble(GetXField(409000022, sourcemult).Replace("-", "")), 1);
                    SetField(915000001, GetField(409000030, sourcemult), 1);
                    SetField(915000002, GetField(409000034, sourcemult), 1);
                    SetField(915000003, GetField(409000033, sourcemult), 1);
                    // These two target fields are always set to zero rather than copied.
                    SetField(915000004, 0, 1);
                    SetField(915000005, 0, 1);
                    SetField(915000020, GetField(409000032, sourcemult), 1);
                    SetField(915000040, GetField(409000057, sourcemult), 1);
                    SetField(915000041, GetField(409000058, sourcemult), 1);
                    SetField(915000042, GetField(409000059, sourcemult), 1);
                    SetField(915000049, GetField(409000052, sourcemult), 1);
                    SetField(915000043, GetField(409000050, sourcemult), 1);
                    SetField(915000044, GetField(409000051, sourcemult), 1);
                    SetField(915000047, GetField(409000055, sourcemult), 1);
                    SetField(915000045, GetField(409000053, sourcemult), 1);
                    SetField(915000046, GetField(409000054, sourcemult), 1);
                    SetField(915000048, GetField(409000056, sourcemult), 1);
                    SetField(915000015, GetField(409000035, sourcemult), 1);
                }
            }
            else
            {
                // Same steps as the "BSNY" branch, but with the 905 target block and without
                // copying name or person number.
                var taxectrl = GetXField(905010003L, 1L);
                var taxesplit = taxectrl.Split('-');
                long sourcemult = 1;
                if (taxesplit.Length > 1)
                {
                    sourcemult = long.Parse(taxesplit[1]);
                }
                if (FormExist(412, 1) && taxesplit[0].Trim() == "4620")
                {
                    SetField(905000020, 0, 1);
                    SetField(905000012, 0, 1);
                }
                if (FormExist(409, sourcemult) && taxesplit[0].Trim() == "4313")
                {
                    SetField(905000021, FormatString.StringToDouble(GetXField(409000022, sourcemult).Replace("-", "")), 1);
                    SetField(905000001, GetField(409000030, sourcemult), 1);
                    SetField(905000002, GetField(409000034, sourcemult), 1);
                    SetField(905000003, GetField(409000033, sourcemult), 1);
                    SetField(905000004, 0, 1);
                    SetField(905000005, 0, 1);
                    SetField(905000020, GetField(409000032, sourcemult), 1);
                    SetField(905000040, GetField(409000057, sourcemult), 1);
                    SetField(905000041, GetField(409000058, sourcemult), 1);
                    SetField(905000042, GetField(409000059, sourcemult), 1);
                    SetField(905000049, GetField(409000052, sourcemult), 1);
                    SetField(905000043, GetField(409000050, sourcemult), 1);
                    SetField(905000044, GetField(409000051, sourcemult), 1);
                    SetField(905000047, GetField(409000055, sourcemult), 1);
                    SetField(905000045, GetField(409000053, sourcemult), 1);
                    SetField(905000046, GetField(409000054, sourcemult), 1);
                    SetField(905000048, GetField(409000056, sourcemult), 1);
                    SetField(905000015, GetField(409000035, sourcemult), 1);
                }
            }
        }
        /// <summary>
        /// Zeroes a fixed set of fields in the 925 block (type "SSNY") or the 920 block (any other
        /// type). This happens only when form 412 instance 1 exists and the selector code is
        /// "4620". No instance suffix is parsed here, so a selector like "4620-3" still matches
        /// after the split.
        /// </summary>
        public void GetValuesFrom4620toSS(string type)
        {
            if (type == "SSNY")
            {
                var taxectrl = GetXField(925010003L, 1L);
                var taxesplit = taxectrl.Split('-');
                if (FormExist(412, 1) && taxesplit[0].Trim() == "4620")
                {
                    SetField(925000001, 0, 1);
                    SetField(925000020, 0, 1);
                    SetField(925000006, 0, 1);
                    SetField(925000005, 0, 1);
                    SetField(925000007, 0, 1);
                    SetField(925000004, 0, 1);
                    SetField(925000002, 0, 1);
                    SetField(925000003, 0, 1);
                    SetField(925000004, 0, 1);
                    SetField(925000005, 0, 1);
                    SetField(925000015, 0, 1);
                }
            }
            else
            {
                var taxectrl = GetXField(920010003L, 1L);
                var taxesplit = taxectrl.Split('-');
                if (FormExist(412, 1) && taxesplit[0].Trim() == "4620")
                {
                    SetField(920000001, 0, 1);
                    SetField(920000020, 0, 1);
                    SetField(920000006, 0, 1);
                    SetField(920000005, 0, 1);
                    SetField(920000007, 0, 1);
                    SetField(920000004, 0, 1);
                    SetField(920000002, 0, 1);
                    SetField(920000003, 0, 1);
                    SetField(920000004, 0, 1);
                    SetField(920000005, 0, 1);
                    SetField(920000015, 0, 1);
                }
            }
        }
        /// <summary>
        /// Copies the form 409 values into the 925 block for "SSNY" or the 920 block otherwise,
        /// using the same field mapping as GetBSValuesFromForms. The source instance comes from the
        /// selector suffix.
        /// </summary>
        public void GetValuesFrom4313toSS(string type)
        {
            if (type == "SSNY")
            {
                var taxectrl = GetXField(925010003L, 1L);
                var taxesplit = taxectrl.Split('-');
                long sourcemult = 1;
                if (taxesplit.Length > 1)
                {
                    sourcemult = long.Parse(taxesplit[1]);
                }
                if (FormExist(409, sourcemult) && taxesplit[0].Trim() == "4313")
                {
                    SetField(925000021, FormatString.StringToDouble(GetXField(409000022, sourcemult).Replace("-", "")), 1);
                    SetField(925000001, GetField(409000030, sourcemult), 1);
                    SetField(925000002, GetField(409000034, sourcemult), 1);
                    SetField(925000003, GetField(409000033, sourcemult), 1);
                    SetField(925000004, 0, 1);
                    SetField(925000005, 0, 1);
                    SetField(925000020, GetField(409000032, sourcemult), 1);
                    SetField(925000040, GetField(409000057, sourcemult), 1);
                    SetField(925000041, GetField(409000058, sourcemult), 1);
                    SetField(925000042, GetField(409000059, sourcemult), 1);
                    SetField(925000049, GetField(409000052, sourcemult), 1);
                    SetField(925000043, GetField(409000050, sourcemult), 1);
                    SetField(925000044, GetField(409000051, sourcemult), 1);
                    SetField(925000047, GetField(409000055, sourcemult), 1);
                    SetField(925000045, GetField(409000053, sourcemult), 1);
                    SetField(925000046, GetField(409000054, sourcemult), 1);
                    SetField(925000048, GetField(409000056, sourcemult), 1);
                    SetField(925000015, GetField(409000035, sourcemult), 1);
                }
            }
            else
            {
                var taxectrl = GetXField(920010003L, 1L);
                var taxesplit = taxectrl.Split('-');
                long sourcemult = 1;
                if (taxesplit.Length > 1)
                {
                    sourcemult = long.Parse(taxesplit[1]);
                }
                if (FormExist(409, sourcemult) && taxesplit[0].Trim() == "4313")
                {
                    SetField(920000021, FormatString.StringToDouble(GetXField(409000022, sourcemult).Replace("-", "")), 1);
                    SetField(920000001, GetField(409000030, sourcemult), 1);
                    SetField(920000002, GetField(409000034, sourcemult), 1);
                    SetField(920000003, GetField(409000033, sourcemult), 1);
                    SetField(920000004, 0, 1);
                    SetField(920000005, 0, 1);
                    SetField(920000020, GetField(409000032, sourcemult), 1);
                    SetField(920000040, GetField(409000057, sourcemult), 1);
                    SetField(920000041, GetField(409000058, sourcemult), 1);
                    SetField(920000042, GetField(409000059, sourcemult), 1);
                    SetField(920000049, GetField(409000052, sourcemult), 1);
                    SetField(920000043, GetField(409000050, sourcemult), 1);
                    SetField(920000044, GetField(409000051, sourcemult), 1);
                    SetField(920000047, GetField(409000055, sourcemult), 1);
                    SetField(920000045, GetField(409000053, sourcemult), 1);
                    SetField(920000046, GetField(409000054, sourcemult), 1);
                    SetField(920000048, GetField(409000056, sourcemult), 1);
                    SetField(920000015, GetField(409000035, sourcemult), 1);
                }
            }
        }
        /// <summary>
        /// Returns true only for strings longer than three characters whose first character is '5'
        /// and whose third character is neither '0' nor '1'. For example, "5520000000" gives true
        /// and "5510000000" gives false. A null argument throws when Length is read.
        /// </summary>
        public static bool IsBolag(string pnr)
        {
            var retVal = false;
            if (pnr.Length > 3)
            {
                if (pnr.Substring(0, 1) == "5" && pnr.Substring(2, 1) != "0" && pnr.Substring(2, 1) != "1")
                {
                    retVal = true;
                }
            }
            return retVal;
        }
        /// <summary>
        /// A multNo of 0 means the current instance from GetMultNo. A non-numeric field shows a
        /// warning and returns false, the same result as a value that is not negative.
        /// </summary>
        public bool NegativeField(long ControlNo, long multNo = 0)
        {
            bool retVal = false;
            if (multNo == 0)
                multNo = GetMultNo();
            if (IsNumericFld(ControlNo, multNo))
            {
                if (GetField(ControlNo, multNo) < 0)
                {
                    retVal = true;
                }
            }
            else
            {
                QuickMessage.Show("NegativeField anropas med icke numerisk v\x00E4rde.", QuickMessage.Image.Warning);
            }
            return retVal;
        }
        /// <summary>
        /// Counts every pair of father and child instances that FormModel.IsLinkedTo reports as
        /// linked. For each father instance it walks all child instances, so the work grows with
        /// both counts. With 2 father instances and 3 children it makes 6 checks. It returns 0 if
        /// either form has no instance, since 0 marks the end of an instance chain.
        /// </summary>
        public long NofLinkes(long FatherFormNo, long ChildFormNo)
        {
            long ChildRubrikNo;
            long FatherRubrikNo;
            long result;
            result = 0;

            ChildRubrikNo = GetFirstMultNoInForm(ChildFormNo);
            FatherRubrikNo = GetFirstMultNoInForm(FatherFormNo);
            if (ChildRubrikNo == 0L || FatherRubrikNo == 0L)
                return result;
            while (FatherRubrikNo != 0L)
            {
                while (ChildRubrikNo != 0L)
                {
                    if (FormModel.IsLinkedTo(ChildFormNo, ChildRubrikNo, FatherFormNo, FatherRubrikNo))
                    {
                        result++;
                    }
                    ChildRubrikNo = GetNextMultNoInForm(ChildFormNo, ChildRubrikNo);
                }
                FatherRubrikNo = GetNextMultNoInForm(FatherFormNo, FatherRubrikNo);
                // The child walk restarts from the first instance for each father instance, so
                // every pair is tested.
                ChildRubrikNo = GetFirstMultNoInForm(ChildFormNo);
            }
            return result;
        }
        /// <summary>
        /// Stops at the first linked pair instead of counting them, so it returns true as soon as
        /// any child instance is linked to any father instance.
        /// </summary>
        public bool IsLinked(long FatherFormNo, long ChildFormNo)
        {
            long ChildRubrikNo;
            long FatherRubrikNo;
            ChildRubrikNo = GetFirstMultNoInForm(ChildFormNo);
            FatherRubrikNo = GetFirstMultNoInForm(FatherFormNo);
            while (true)
            {
                // When the child form has no instances, the inner walk is skipped and the outer
                // loop just advances through the father instances. It returns false once they run
                // out.
                if (ChildRubrikNo != 0L && FatherRubrikNo != 0L)
                {
                    while (true)
                    {
                        if (FormModel.IsLinkedTo(ChildFormNo, ChildRubrikNo, FatherFormNo, FatherRubrikNo))
                        {
                            return true;
                        }
                        ChildRubrikNo = GetNextMultNoInForm(ChildFormNo, ChildRubrikNo);
                        if (ChildRubrikNo == 0L)
                            break;
                    }
                }
                // This check comes after the inner walk, so a father instance of 0 ends the search
                // with false before any further advance is tried.
                if (FatherRubrikNo == 0L)
                    return false;
                FatherRubrikNo = GetNextMultNoInForm(FatherFormNo, FatherRubrikNo);
                ChildRubrikNo = GetFirstMultNoInForm(ChildFormNo);
            }
        }
        /// <summary>
        /// Writes a hard-coded year literal, or the literal for the following year when nextYear is
        /// set. The value is stored as a number if the field is numeric and as text otherwise.
        /// </summary>
        public void SetBeskattningsAr(long controlNo, bool nextYear = false)
        {
            if (nextYear)
            {
                if (IsNumericFld(controlNo))
                {
                    SetField(controlNo, FormatString.StringToLong("2018"));
                    return;
                }
                SetField(controlNo, "2018");
                return;
            }
            if (IsNumericFld(controlNo))
            {
                SetField(controlNo, FormatString.StringToLong("2017"));
                return;
            }
            SetField(controlNo, "2017");
        }
        /// <summary>
        /// Takes the first four characters of Date.GetTaxYear's result for the stored accounting
        /// year and adds one. For example, a result starting with "1234" yields "1235". An empty
        /// result gives an empty string.
        /// </summary>
        public string GetTaxYear()
        {
            var retval = Date.GetTaxYear(WinSkattMain.Instance.AppData.RakenAr);
            if (retval != "")
            {
                // Substring(0, 4) throws if GetTaxYear returns a non-empty string shorter than
                // four characters.
                retval = retval.Substring(0, 4);
                retval = FormatString.LongToString(FormatString.StringToLong(retval) + 1);
            }
            else
            {
                retval = "";
            }
            return retval;
        }
        /// <summary>
        /// Reads a date from the main form's own field, chosen by form number. Unknown main forms
        /// leave the test string empty, so only the form 595 check can return true.
        /// </summary>
        public bool IsBrokenRYearOnBls()
        {
            var retVal = false;
            string xtest = "";
            string beskars = "2017";
            switch (GetMainForm())
            {
                case 135:
                    xtest = GetXField(135000007, 1);
                    break;
                case 182:
                    xtest = GetXField(182000007, 1);
                    break;
                case 190:
                    xtest = GetXField(190000010, 1);
                    break;
                case 214:
                    xtest = GetXField(214000010, 1);
                    break;
                default:
                    break;
            }

            // Only 8-character values are tested. Index 3 of an eight-digit date is the last digit
            // of the year, and it is compared with the same digit of beskars. A value whose year
            // digit is 6 against a literal digit of 7 returns true.
            if (xtest.Length == 8 && FormatString.StringToDouble(xtest.Substring(3, 1)) < FormatString.StringToDouble(beskars.Substring(3, 1)))
            {
                retVal = true;
            }
            else
            {
                long rubrikNo;
                rubrikNo = GetFirstMultNoInForm(595);

                // The fallback reads field 595000007 without an explicit instance, so the instance
                // used is whatever GetXField defaults to, not necessarily rubrikNo.
                if (FormExist(595, rubrikNo))
                {
                    string localxtest = GetXField(595000007);
                    if (localxtest.Length == 8 && FormatString.StringToDouble(localxtest.Substring(3, 1)) < FormatString.StringToDouble(beskars.Substring(3, 1)))
                    {
                        retVal = true;
                    }
                }
            }
            return retVal;
        }
        /// <summary>
        /// Joins the two date fields as "first-last" and passes the result to
        /// Date.GetAccountYearLength. If every field in the control range is empty, it returns 1,
        /// treating the year as full length. A multNo of 0 selects the current instance.
        /// </summary>
        public double RYearLengthExact(long firstControlNo, long lastControlNo, long multNo = 0)
        {
            if (multNo == 0)
                multNo = GetMultNo();
            if (IsAnythingInFields(multNo, firstControlNo, lastControlNo))
            {
                return Date.GetAccountYearLength(GetXField(firstControlNo, multNo) + "-" + GetXField(lastControlNo, multNo));
            }
            return 1;
        }
        /// <summary>
        /// Recalculates only while the user has not overwritten the result. For example, a base of
        /// 2000 and a percent of 25 give 2000 * 25 / 100 = 500.
        /// </summary>
        public void SetAndel(long resultControlNo, long underlagControlNo, long percentControlNo, long multNo)
        {
            if (!IsUserChangedField(resultControlNo, multNo))
            {
                var test = (GetField(underlagControlNo, multNo) * GetField(percentControlNo, multNo) / 100);
                SetField(resultControlNo, test, multNo);
                // Clearing the user-changed flag after the write keeps the result eligible for
                // recalculation on later calls.
                SetUserChangedField(resultControlNo, multNo, false);
            }
        }
        /// <summary>
        /// Expects the stored accounting year as two eight-character dates joined by one separator,
        /// 17 characters in total. Anything else, or an invalid date, leaves every field untouched.
        /// </summary>
        public void SetRYearFromBasUppg(long controlNo1, long controlNo2, long multNo)
        {
            ControlNoToFormNo(controlNo1);
            var rYear = WinSkattMain.Instance.AppData.RakenAr;
            if (rYear.Length == 17)
            {
                string date1 = "";
                string date2 = "";
                date1 = rYear.Substring(0, 8);
                date2 = rYear.Substring(9, 8);
                if (Date.ValidateDate(date1) && Date.ValidateDate(date2))
                {
                    SetField(controlNo1, date1, multNo);
                    SetField(controlNo2, date2, multNo);
                    // The fields two control numbers below each date field act as a pair of
                    // markers. A full calendar year of the literal year marks the first one, and
                    // any other range marks the second one. Each marker is written only when
                    // GetIsFieldValid accepts it for this instance.
                    if (date1.Substring(4, 4) == "0101" && date2.Substring(4, 4) == "1231" && date1.Contains("2017") && date2.Contains("2017"))
                    {
                        if (GetIsFieldValid(controlNo1 - 2, multNo))
                        {
                            SetField(controlNo1 - 2, "X", multNo);
                        }
                        if (GetIsFieldValid(controlNo2 - 2, multNo))
                        {
                            SetField(controlNo2 - 2, null, multNo);
                        }
                    }
                    else
                    {
                        if (GetIsFieldValid(controlNo1 - 2, multNo))
                        {
                            SetField(controlNo1 - 2, null, multNo);
                        }
                        if (GetIsFieldValid(controlNo2 - 2, multNo))
                        {
                            SetField(controlNo2 - 2, "X", multNo);
                        }
                    }

                }
            }
        }

        /// <summary>
        /// Uses the stored accounting year when there is one. Otherwise it writes the two halves of
        /// a hard-coded full-year range straight into the fields, without setting the markers.
        /// </summary>
        public void SetRYearFromBasUppgOrFullYear(long controlNo1, long controlNo2, long multNo)
        {
            if (WinSkattMain.Instance.AppData.RakenAr.Length > 0)
            {
                SetRYearFromBasUppg(controlNo1, controlNo2, multNo);
            }
            else
            {
                SetField(controlNo1, ("20170101-20171231".Substring(0, 8)), multNo);
                SetField(controlNo2, ("20170101-20171231".Substring(9, 8)), multNo);
            }
        }

        /// <summary>
        /// A non-empty argument replaces the stored accounting year. The result is true only for a
        /// valid 17-character range that runs from the first day to the last day of the literal
        /// year. Every other input, including empty or invalid dates, gives false.
        /// </summary>
        public bool IsKalendarYear(string rakenYear = "")
        {
            var rYear = WinSkattMain.Instance.AppData.RakenAr;
            if (rakenYear.Length > 0)
            {
                rYear = rakenYear;
            }

            if (rYear.Length == 17)
            {
                string date1 = "";
                string date2 = "";
                date1 = rYear.Substring(0, 8);
                date2 = rYear.Substring(9, 8);
                if (Date.ValidateDate(date1) && Date.ValidateDate(date2))
                {
                    if (date1.Substring(4, 4) == "0101" && date2.Substring(4, 4) == "1231" && date1.Contains("2017") && date2.Contains("2017"))
                    {
                        return true;
                    }
                    return false;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Rebuilds the range from the two date fields with hyphens removed, then sets the same
        /// pair of markers that SetRYearFromBasUppg sets. Unlike that method, it writes the markers
        /// without a GetIsFieldValid check.
        /// </summary>
        public void SetIfKalenderAr(long controlNo1, long controlNo2, long multNo)
        {

            ControlNoToFormNo(controlNo1);
            // Removing hyphens lets dates typed with separators, such as "yyyy-mm-dd", reach the
            // 17-character form that IsKalendarYear expects.
            var rYear = GetXField(controlNo1, multNo).Replace("-", "") + "-" + GetXField(controlNo2, multNo).Replace("-", "");
            if (rYear.Length == 17)
            {
                if (IsKalendarYear(rYear))
                {
                    SetField(controlNo1 - 2, "X", multNo);
                    SetField(controlNo2 - 2, null, multNo);
                }
                else
                {
                    SetField(controlNo1 - 2, null, multNo);
                    SetField(controlNo2 - 2, "X", multNo);
                }
            }
            else
            {
                // When either field is empty or has an unexpected length, the range is treated as
                // a calendar year and the first marker is set.
                SetField(controlNo1 - 2, "X", multNo);
                SetField(controlNo2 - 2, null, multNo);
            }

        }



    }
}
