/*
 * Worksheet page that derives amounts from the person's birth year and the entered base fields.
 * Field 15 holds the person number, and the Is… helpers read its first two characters as a birth
 * year. SumAll uses those helpers in a fixed order to choose one rate, applies it to one base
 * field, reuses the same rate for fields 70 to 72, and nets everything into field 44.
 * ProcessControl reruns SumAll after every input it reads, and user-changed flags on fields 70 to
 * 72 decide whether SumAll may overwrite them.
 */
using System;
using CoreCommonTypes;
using System.Data;

namespace Forms
{
    public class P_4805_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_4805_1(Int64 pageNo, Int64 multNo): base(pageNo, multNo)
        {

        }
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // SumAll can show cap messages, so a stored user value above its cap produces a
            // message as soon as the form is opened.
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
                // A new person number can move the person into another age band, so SumAll runs
                // after the validation.
                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_15:
                this.CheckPersonNumber(controlNo, 0);
                SumAll();
                break;

                // Fields 26, 28, 29, 30 and 43 are bases or terms in SumAll, so an edit to any of
                // them recalculates everything.
                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_35:
                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_26:
                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_60:
                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_29:
                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_30:
                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_28:
                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_43:
                    // Changing 60 releases 70 from user control, so SumAll recomputes it as 60
                    // times the chosen rate. Without this, a manual 70 would survive a new base.
                    if (controlNo == (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_60)
                    {
                        this.SetUserChangedField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_70, false);
                    }
                    SumAll();
                    break;

                // The same release for the 61/71 pair: a new 61 lets SumAll recompute 71.
                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_61:
                    this.SetUserChangedField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_71, false);
                    SumAll();
                    break;

                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_62:
                    this.SetUserChangedField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_72, false);
                    SumAll();
                    break;

                // Marking a direct edit stops SumAll from replacing it, though SumAll still caps
                // it at base times rate.
                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_70:
                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_71:
                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_72:
                    this.SetUserChangedField(controlNo);
                    SumAll();
                    break;

                // 430000088 is listed by number next to the named field 87. Both get the country
                // code check and no recalculation.
                case 430000088:
                case (Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_87:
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
            string bornYear = this.GetXField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_15);

            // With a "19" prefix, a value starting "60" gives 1960 ≥ 1953 and true. Two characters
            // or fewer also return true.
            return (bornYear.Length <= 2 || FormatString.StringToDouble((this.BornAfter2000(bornYear) ? "20" : "19") + bornYear.Substring(0, 2)) >= FormatString.StringToDouble("1953"));
        }
        // Om den fysiska personen är födda 1938-1952		
        public bool IsBornPensionsYear()
        {
            string bornYear = this.GetXField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_15);
            if (bornYear.Length > 2)
            {
                string yearStr = "19" + bornYear.Substring(0, 2);

                // Short-circuiting means the fixed "19" is read only when the previous helper is
                // false, which already implies a 19xx year below 1953. The result is therefore
                // true exactly for 1938 to 1952.
                return (!IsBornLaterThanPensionsYear() &&
                    FormatString.StringToDouble(yearStr) > FormatString.StringToDouble("1937"));
            }

            return true;
        }
        // Om den fysiska personen är född 1937 eller tidigare 			
        public bool IsBornEarlierThanPensionsYear()
        {
            string bornYear = this.GetXField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_15);

            // OverHundredYearsOld takes precedence and returns true before the length or the
            // parsed year is looked at.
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
            string bornYear = this.GetXField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_15);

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
                double born = FormatString.StringToLong(yearStr);
                // 2018 − 25 = 1993, so 1993 or later counts. A value starting "92" gives 1992 and
                // false.
                double now = (double)FormatString.StringToLong("2018") - 25;
                return born >= now;
            }
            return false;
        }
        // Om den fysiska personen är födda i eller före 1952	
        public bool IsUndantagPension()
        {
            string bornYear = this.GetXField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_15);
            string yearStr = "19";
            bool retVal = false;

            // A short or blank field leaves "19", which parses to 19 and yields false. Otherwise
            // only years strictly between 1937 and 1953 set retVal.
            if (bornYear.Length > 2)
                yearStr += bornYear.Substring(0, 2);

            double born = FormatString.StringToDouble(yearStr);
            double fiftyThree = FormatString.StringToDouble("1953");
            if (born < fiftyThree && born > FormatString.StringToDouble("1937"))
                retVal = true;

            return retVal;
        }
        // Om den fysiska personen är eller kommer att fylla 18 år under beskattningsåret			
        public bool IsUnderArton()
        {
            string bornYear = this.GetXField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_15);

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
                // 2018 − 18: a year of 2001 gives 2019 > 2018 and true, while 2000 gives 2018 and
                // false.
                return FormatString.StringToLong(yearStr) + 18 > FormatString.StringToLong("2018");
            }

            return false;
        }
        // Om den fysiska personen har hemvist i Sverige 1 januari, och Födelseår är 1937 eller tidigare			
        public bool IsPensionarGamlaSystemet()
        {
            string bornYear = this.GetXField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_15);

            // Identical to IsBornEarlierThanPensionsYear, including the early true from
            // OverHundredYearsOld.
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
            // Nolla denna innan vi gör ngt
            this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_40, 0);
            this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_41, 0);
            this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_42, 0);
            this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_46, 0);

            // Only one of 40, 41, 42 and 46 receives a value below. Zeroing all four first keeps
            // an amount from an earlier age band out of the field-44 total when the band changes.
            // Field 43 is an input and is not reset.
            double pctSjukpenning = 0;
            // The first matching band wins, in this order: IsUngdom, then IsUndantagPension, then
            // the pension test, then the default. Each band reads its own base: 29 for 41, 30 for
            // 42, 26 for 46 and 28 for 40. For example, 28 = 100000 in the default band writes
            // RoundDown(31420) = 31420 into 40.
            if (IsUngdom())
            {
                this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_41, CTMath.RoundDown(0.2546 * GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_29)));
                pctSjukpenning = 0.2546;
            }
            else if (IsUndantagPension())
            {
                this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_42, CTMath.RoundDown(0.1636 * GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_30)));
                pctSjukpenning = 0.1636;
            }
            else if (IsPensionarGamlaSystemet() && !IsUnderArton())
            {
                this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_46, CTMath.RoundDown(0.0615 * GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_26)));
                pctSjukpenning = 0.0615;
            }
            else
            {
                this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_40, CTMath.RoundDown(0.3142 * GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_28)));
                pctSjukpenning = 0.3142;
            }

            // Fields 70 to 72 reuse the rate chosen above. Each is recomputed only when not
            // flagged as user-changed, and its flag is set back to false after the write. For
            // example, 60 = 10000 with rate 0.3142 writes 3142 into 70.
            if (!this.IsUserChangedField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_70))
            {
                this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_70,
                        CTMath.RoundDown((GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_60) * pctSjukpenning)));
                this.SetUserChangedField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_70, false);
            }

            if (!this.IsUserChangedField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_71))
            {
                this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_71,
                    CTMath.RoundDown((GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_61) * pctSjukpenning)));
                this.SetUserChangedField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_71, false);
            }

            if (!this.IsUserChangedField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_72))
            {
                this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_72,
                    CTMath.RoundDown((GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_62) * pctSjukpenning)));
                this.SetUserChangedField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_72, false);
            }

            // The cap is compared with the unrounded product, so a value computed by RoundDown
            // never exceeds it; only a manual entry can. For example, 60 = 10000, rate 0.3142 and
            // a typed 4000 show "max 3142 kr" and set 70 to 3142. The cap is written without
            // RoundDown, so 60 = 1001 would store 314.5142.
            if (this.GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_70) >
                    (this.GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_60) * pctSjukpenning))
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Preliminär skattereduktion kan vara max " + FormatString.DoubleToString(
                     this.GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_60) * pctSjukpenning) + " kr",
                    CoreSharedResources.Dialogs.QuickMessage.Image.Information);

                this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_70,
                    (this.GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_60) * pctSjukpenning));
            }
            
            // The same cap and message apply to 71 against 61 and to 72 against 62. Each check is
            // separate, so one SumAll call can show up to three messages.
            if (this.GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_71) >
                (this.GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_61) * pctSjukpenning))

            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Preliminär skattereduktion kan vara max " + FormatString.DoubleToString(
                     this.GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_61) * pctSjukpenning) + " kr",
                    CoreSharedResources.Dialogs.QuickMessage.Image.Information);

                this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_71,
                    (this.GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_61) * pctSjukpenning));
            }

            if (this.GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_72) >
                (this.GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_62) * pctSjukpenning))
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Preliminär skattereduktion kan vara max " + FormatString.DoubleToString(
                     this.GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_62) * pctSjukpenning) + " kr",
                    CoreSharedResources.Dialogs.QuickMessage.Image.Information);

                this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_72,
                    (this.GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_62) * pctSjukpenning));

            }
            // This runs after the caps, so the capped values of 70 to 72 are the ones deducted.
            // For example, 40 = 31420, 70 = 3142 and the other terms zero give 28278 before
            // CTMath.PosValue is applied.
            this.SetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_44, 
                CTMath.PosValue(
                GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_40) + GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_41) + 
                GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_42) + GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_43) +
                GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_46) - GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_70) - 
                GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_71) - GetField((Int64)RutanR.R5C1_Uppgifter_om_fysisk_person_72)));
        
        }
    }
}
