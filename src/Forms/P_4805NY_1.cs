/*
 * Worksheet page keyed on field 440000015, whose first two characters the public Is… helpers turn
 * into a four-digit birth year to place the person in an age band. ProcessControl validates the
 * person number and the country codes. It also links each of fields 440000060 to 440000062 with
 * 440000070 to 440000072 through user-changed flags, and calls SumAll after any input that feeds
 * the classification.
 */
using System;
using CoreCommonTypes;

namespace Forms
{
    public class P_4805NY_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_4805NY_1(Int64 pageNo, Int64 multNo): base(pageNo, multNo)
        {

        }
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SumAll();

            return ReturnCode.OK;
        }
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return ReturnCode.OK;
        }
        public override int ProcessControl(Int64 controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                // The person number is validated first and then passed on to SumAll, since every
                // age helper reads this field.
                case 440000015:
                this.CheckPersonNumber(controlNo, 0);
                SumAll();
                break;

                case 440000035:
                case 440000060:
                case 440000029:
                case 440000030:
                case 440000028:
                case 440000043:
                    // Editing 440000060 clears the user-changed flag of 440000070. 440000061 and
                    // 440000062 do the same below for 440000071 and 440000072, so each paired
                    // value counts as not user-entered again once its source changes.
                    if (controlNo == 440000060)
                    {
                        this.SetUserChangedField(440000070, false);
                    }
                    SumAll();
                    break;

                case 440000061:
                    this.SetUserChangedField(440000071, false);
                    SumAll();
                    break;

                case 440000062:
                    this.SetUserChangedField(440000072, false);
                    SumAll();
                    break;

                case 440000070:
                case 440000071:
                case 440000072:
                    // A direct edit to one of the paired fields marks it as user-changed, the
                    // opposite of the clearing done when their source fields change.
                    this.SetUserChangedField(controlNo);
                    SumAll();
                    break;

                case 440000087:
                case 440000088:
                    this.CheckCountryCode(controlNo);
                    break;
            }

            return ReturnCode.OK;
        }
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice)
        {
            ProcessButtonClicked(controlNo);
            return ReturnCode.OK;
        }

        // Om den fysiska personen är född 1953 eller senare. 			
        public bool IsBornLaterThanPensionsYear()
        {
            string bornYear = this.GetXField(440000015);

            // A value of two characters or fewer counts as born in or after 1953, so a blank field
            // returns true. Otherwise BornAfter2000 picks the century: a value starting "53" gives
            // 1953 and true, while "52" gives 1952 and false.
            return (bornYear.Length <= 2 || FormatString.StringToDouble((this.BornAfter2000(bornYear) ? "20" : "19") + bornYear.Substring(0, 2)) >= FormatString.StringToDouble("1953"));
        }
        // Om den fysiska personen är födda 1938-1952		
        public bool IsBornPensionsYear()
        {
            string bornYear = this.GetXField(440000015);
            if (bornYear.Length > 2)
            {
                // The prefix is fixed to "19" here, but it is read only when
                // IsBornLaterThanPensionsYear is false. That cannot happen with a "20" prefix,
                // because every 20xx year is at least 1953.
                string yearStr = "19" + bornYear.Substring(0, 2);

                return (!IsBornLaterThanPensionsYear() &&
                    FormatString.StringToDouble(yearStr) > FormatString.StringToDouble("1937"));
            }

            // A value of two characters or fewer is treated as falling inside this band.
            return true;
        }
        // Om den fysiska personen är född 1937 eller tidigare 			
        public bool IsBornEarlierThanPensionsYear()
        {
            string bornYear = this.GetXField(440000015);

            // OverHundredYearsOld is asked before the length test, so its answer wins even for
            // short input.
            if (CommonWinSkattFunctions.WinSkattForm.OverHundredYearsOld(bornYear))
                return true;

            if (bornYear.Length > 2)
            {
                string yearStr;
                if (this.BornAfter2000(bornYear))
                {
                    yearStr = "20";
                }
                else
                {
                    yearStr = "19";
                }
                yearStr = yearStr + bornYear.Substring(0, 2);
                return FormatString.StringToDouble(yearStr) <= FormatString.StringToDouble("1937");
            }

            return false;
        }
        // Om den fysiska personen är 25 år eller yngre 			
        public bool IsUngdom()
        {
            string bornYear = this.GetXField(440000015);

            if (CommonWinSkattFunctions.WinSkattForm.OverHundredYearsOld(bornYear))
                return false;

            if (bornYear.Length > 2)
            {
                string yearStr;
                if (this.BornAfter2000(bornYear))
                {
                    yearStr = "20";
                }
                else
                {
                    yearStr = "19";
                }
                yearStr = yearStr + bornYear.Substring(0, 2);
                // The threshold is 2018 minus 25, which is 1993. A value starting "95" with the
                // "19" prefix gives 1995 ≥ 1993, so it returns true.
                double born = FormatString.StringToLong(yearStr);
                double now = (double)FormatString.StringToLong("2018") - 25;
                return born >= now;
            }
            return false;
        }
        // Om den fysiska personen är födda i eller före 1952	
        public bool IsUndantagPension()
        {
            string bornYear = this.GetXField(440000015);
            string yearStr = "19";

            if (bornYear.Length > 2)
                yearStr += bornYear.Substring(0, 2);

            // With no usable digits the string stays "19", which parses to 19 and fails the range,
            // so a blank field returns false. Unlike the other helpers, this one never consults
            // BornAfter2000 or OverHundredYearsOld.
            double born = FormatString.StringToDouble(yearStr);
            double fiftyThree = FormatString.StringToDouble("1953");
            // Both bounds are exclusive, so only 1938 through 1952 return true.
            return (born < fiftyThree && born > FormatString.StringToDouble("1937"));
        }
        // Om den fysiska personen är eller kommer att fylla 18 år under beskattningsåret			
        public bool IsUnderArton()
        {
            string bornYear = this.GetXField(440000015);

            if (CommonWinSkattFunctions.WinSkattForm.OverHundredYearsOld(bornYear))
                return false;

            if (bornYear.Length > 2)
            {
                string yearStr;
                if (this.BornAfter2000(bornYear))
                {
                    yearStr = "20";
                }
                else
                {
                    yearStr = "19";
                }
                yearStr = yearStr + bornYear.Substring(0, 2);
                // The year plus 18 must exceed 2018. A 2001 birth gives 2019 and true, while 2000
                // gives exactly 2018 and false.
                return FormatString.StringToLong(yearStr) + 18 > FormatString.StringToLong("2018");
            }

            return false;
        }
        // Om den fysiska personen har hemvist i Sverige 1 januari, och Födelseår är 1937 eller tidigare			
        public bool IsPensionarGamlaSystemet()
        {
            string bornYear = this.GetXField(440000015);

            // Same rule as IsBornEarlierThanPensionsYear: over a hundred, or a parsed year of 1937
            // or earlier.
            if (CommonWinSkattFunctions.WinSkattForm.OverHundredYearsOld(bornYear))
                return true;

            if (bornYear.Length > 2)
            {
                string yearStr;
                if (this.BornAfter2000(bornYear))
                {
                    yearStr = "20";
                }
                else
                {
                    yearStr = "19";
                }
                yearStr = yearStr + bornYear.Substring(0, 2);
                return FormatString.StringToDouble(yearStr) <= FormatString.StringToDouble("1937");
            }
            return false;
        }
        
        public override void SumAll()
        {
        }
    }
}
