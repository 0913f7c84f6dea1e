/*
 * Builds a monthly payment plan on a worksheet from a tax calculation form and keeps its twelve
 * amount slots and twelve due-date text slots in step with user edits. PreProcessForm gets a main
 * form number from GetMainFormNo and picks a source form pair from it. It copies income figures
 * and the amount to distribute, then calls UpdateBetalningsPlan before SetBetalningsPlan. The
 * fields numberOfMonths and setText carry state between those calls and into ProcessControl, which
 * checks edits, saves them outside the sheet and rebuilds the amounts. Slots are addressed as
 * P_DEBABHB_30 or P_DEBABHB_70 plus an offset, so each run of twelve field numbers must be
 * consecutive.
 */
using System;

using System.Windows;

using CoreCommonTypes;
using WinSkattMainClass;
using static CommonWinSkattFunctions.WinSkattCommonMethods;
using static SkatteberakningMain.Skatteberakning;
using CommonWinSkattFunctions;
using System.Windows.Controls;
using System.Windows.Threading;
using SkatteberakningMain;
using CoreSharedResources.Dialogs;
using CoreFormModel;


namespace Forms
{
    /// <summary>
    /// Worksheet page whose processing hooks are called by its base class. ProcessControl depends
    /// on numberOfMonths having been set by an earlier PreProcessForm run.
    /// </summary>
    public class P_DEBABHB_1 : WinSkattFormWorksheet
    {
        /// <summary>
        /// Length of the period in P_DEBABHB_90 in months. Only UpdateBetalningsPlan sets it, and
        /// only when setText is true. It bounds the instalment count in ProcessControl and the
        /// number of amount slots SetBetalningsPlan fills. Until the first such update it keeps the
        /// default 0.
        /// </summary>
        int numberOfMonths;
        /// <summary>
        /// PreProcessForm sets this to false when the amount to distribute is below 2400 and to
        /// true otherwise. UpdateBetalningsPlan reads it to choose between writing due dates and
        /// blanking all twelve date slots. It starts true, so an update before any threshold check
        /// writes dates.
        /// </summary>
        bool setText = true;

        /// <summary>
        /// Passes both numbers straight to the base class. No state of this class is set here, so
        /// numberOfMonths and setText keep their initial values until PreProcessForm runs.
        /// </summary>
        public P_DEBABHB_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Copies figures from whichever tax calculation form matches the main form number, then
        /// builds the payment plan. Returns 0 on every path, including when no source form exists
        /// and only a warning is shown.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // The flag starts true and becomes false only when typeOfdebitering equals
            // DebiteringNextYear; any other value keeps it true. In every branch below it picks
            // which form of each pair is read (P905 over P915, P920 over P925, P370 over P375). It
            // also picks which pair of outside field numbers feeds P_DEBABHB_27 and P_DEBABHB_28.
            bool aktiebolag = true;

            // A result of 0 from GetMainFormNo matches none of the numbered cases and goes to
            // default.
            long formNo = GetMainFormNo();

            if(typeOfdebitering == DebiteringsForteckning.DebiteringThisYear)
                aktiebolag = true;
            else if(typeOfdebitering == DebiteringsForteckning.DebiteringNextYear)
                aktiebolag = false;

            // Writes the organisation type label into P_DEBABHB_91 from the client number before
            // any figures are copied. The label does not affect which branch runs below.
            SetOrganisationFromOrgNr();

            SetShowZero(true, P_DEBABHB_28);

            // arr and formMultNo are shared by all branches. Only one branch runs per call, so
            // each starts from formMultNo 1.
            string[] arr = null;
            long formMultNo = 1;

            // Each group of case labels pairs the two main form numbers GetMainFormNo returns for
            // one calculation type: one for period P4 and one for other periods. The three
            // numbered groups set the label rows first, then run the same read, check and build
            // sequence against their own form pair. Default runs the same steps as the 135/182
            // group but leaves the label rows untouched.
            switch (formNo)
            {
                case 135:
                case 182:
                    // This group writes a text into P_DEBABHB_9 and calls the one-argument
                    // SetField on P_DEBABHB_12 and P_DEBABHB_13. The 217/140 group writes texts
                    // into all three.
                    SetField(P_DEBABHB_9, "Inkomst av näringsverksamhet");
                    SetField(P_DEBABHB_12);
                    SetField(P_DEBABHB_13);
                    if (aktiebolag)
                    {
                        // Every read in this branch uses instance 1 of P905. If that instance is
                        // missing, nothing is copied and the user only gets a warning, so
                        // numberOfMonths and the plan slots stay as they were.
                        if(FormExist(P905.FormNo, 1))
                        {
                            // Only the part after the first hyphen matters. For a value like "X-3"
                            // the split gives two parts and formMultNo becomes 3, which picks the
                            // P_Information instance P_KLIENT_13 is read from. With no hyphen
                            // there is one part and instance 1 is used. A non-numeric second part
                            // makes long.Parse throw.
                            arr = GetXField(P905.P_K_IARBEG_SET, 1).Split('-');
                            if(arr.Length > 1)
                                formMultNo = long.Parse(arr[1]);

                            // P_DEBABHB_90 receives the period text that UpdateBetalningsPlan
                            // later splits into start and end dates, so it must be written before
                            // that call.
                            SetField(P_DEBABHB_90, GetXField(P_Information.P_KLIENT_13,formMultNo));
                            // The instalment count and amount are reloaded from the outside fields
                            // that ProcessControl writes when the user edits P_DEBABHB_27 and
                            // P_DEBABHB_28. This branch reads the pair ending 702 and 703; the
                            // P915 branch reads the pair ending 700 and 701.
                            SetField(P_DEBABHB_27, GetField(846000702));
                            SetField(P_DEBABHB_28, GetField(846000703));

                            // When P_KPARAGRAF179 is anything but 0, P_DEBABHB_10 is not written
                            // at all, so it keeps the value it had before.
                            if (GetField(P905.P_KPARAGRAF179, 1) == 0)
                                SetField(P_DEBABHB_10, GetField(P905.P_UEJBEHALLENINKOMST, 1));
                            // P_DEBABHB_11 is always written in this branch, unlike P_DEBABHB_10.
                            SetField(P_DEBABHB_11, GetField(P905.InkomstEnligtSKD, 1));

                            // The amount to distribute is ResultatEfterSkatt minus P_SF_BETALNING.
                            // For example, 50000 minus 2000 gives 48000, which goes into
                            // P_DEBABHB_25. By contrast, 10000 minus 8000 gives 2000, which is
                            // below 2400. In that case P_DEBABHB_25 becomes 0, the notice goes
                            // into P_DEBABHB_60 and setText is cleared, so no due dates are
                            // written.
                            if ((GetField(P905.ResultatEfterSkatt, 1) - GetField(P905.P_SF_BETALNING, 1)) < 2400)
                            {
                                SetField(P_DEBABHB_25, 0);
                                SetField(P_DEBABHB_60, "Underlaget att fördela understiger 2400 kr, ingen fördelning kommer att ske.");
                                setText = false;
                            }
                            else
                            {
                                SetField(P_DEBABHB_25, (GetField(P905.ResultatEfterSkatt, 1) - GetField(P905.P_SF_BETALNING, 1)));
                                SetField(P_DEBABHB_60, "");
                                setText = true;
                            }
                            
                            // Order matters here. UpdateBetalningsPlan sets numberOfMonths from
                            // the period in P_DEBABHB_90 and writes or blanks the due dates.
                            // SetBetalningsPlan then divides P_DEBABHB_25 by that month count.
                            // setText must already hold the result of the threshold check.
                            UpdateBetalningsPlan();
                            SetBetalningsPlan();
                        } 
                        else
                        {
                            // The warning is the only effect of this branch. P_DEBABHB_25,
                            // P_DEBABHB_60 and the slots keep their earlier values.
                            QuickMessage.Show("Ingen skatteberäkning för aktiebolag är skapad, överföring är ej möjligt.", QuickMessage.Image.Warning);
                        }
                    }
                    else if (FormExist(P915.FormNo, 1))
                    {
                        // Same steps as the P905 branch, but against instance 1 of P915 and with
                        // the other pair of outside fields for count and amount.
                        arr = GetXField(P915.P_K_IARBEG_SET, 1).Split('-');
                        if(arr.Length > 1)
                            formMultNo = long.Parse(arr[1]);

                        // The client text comes from the P_Information instance chosen by
                        // formMultNo, as in the P905 branch.
                        SetField(P_DEBABHB_90, GetXField(P_Information.P_KLIENT_13,formMultNo));
                        SetField(P_DEBABHB_27, GetField(846000700));
                        SetField(P_DEBABHB_28, GetField(846000701));

                        if (GetField(P915.P_KPARAGRAF179, 1) == 0)
                            SetField(P_DEBABHB_10, GetField(P915.P_UEJBEHALLENINKOMST, 1));
                        SetField(P_DEBABHB_11, GetField(P915.InkomstEnligtSKD, 1));

                        if ((GetField(P915.ResultatEfterSkatt, 1) - GetField(P915.P_SF_BETALNING, 1)) < 2400)
                        {
                            SetField(P_DEBABHB_25, 0);
                            SetField(P_DEBABHB_60, "Underlaget att fördela understiger 2400 kr, ingen fördelning kommer att ske.");
                            setText = false;
                        }
                        else
                        {
                            SetField(P_DEBABHB_25, (GetField(P915.ResultatEfterSkatt, 1) - GetField(P915.P_SF_BETALNING, 1)));
                            SetField(P_DEBABHB_60, "");
                            setText = true;
                        }

                        // The plan is rebuilt even when the amount was set to 0. In that case
                        // UpdateBetalningsPlan blanks the date slots, because setText was just
                        // cleared.
                        UpdateBetalningsPlan();
                        SetBetalningsPlan();
                    }
                    else
                    {
                        QuickMessage.Show("Ingen skatteberäkning för aktiebolag är skapad, överföring är ej möjligt.", QuickMessage.Image.Warning);
                    }
                    break;

                // Same sequence as the 135/182 group, with P920 and P925 as the form pair and a
                // different warning text when neither exists.
                case 190:
                case 214:
                    SetField(P_DEBABHB_9, "Inkomst av näringsverksamhet");
                    SetField(P_DEBABHB_12);
                    SetField(P_DEBABHB_13);
                    if (aktiebolag)
                    {
                        if (FormExist(P920.FormNo, 1))
                        {
                            // P920's P_K_IARBEG_SET is parsed the same way as P905's, so a value
                            // without a hyphen keeps instance 1.
                            arr = GetXField(P920.P_K_IARBEG_SET, 1).Split('-');
                            if(arr.Length > 1)
                                formMultNo = long.Parse(arr[1]);

                            SetField(P_DEBABHB_90, GetXField(P_Information.P_KLIENT_13,formMultNo));
                            SetField(P_DEBABHB_27, GetField(846000702));
                            SetField(P_DEBABHB_28, GetField(846000703));

                            if (GetField(P920.P_KPARAGRAF179, 1) == 0)
                                SetField(P_DEBABHB_10, GetField(P920.P_UEJBEHALLENINKOMST, 1));
                            SetField(P_DEBABHB_11, GetField(P920.InkomstEnligtSKD, 1));

                            if ((GetField(P920.ResultatEfterSkatt, 1) - GetField(P920.P_SF_BETALNING, 1)) < 2400)
                            {
                                SetField(P_DEBABHB_25, 0);
                                SetField(P_DEBABHB_60, "Underlaget att fördela understiger 2400 kr, ingen fördelning kommer att ske.");
                                setText = false;
                            }
                            else
                            {
                                SetField(P_DEBABHB_25, (GetField(P920.ResultatEfterSkatt, 1) - GetField(P920.P_SF_BETALNING, 1)));
                                SetField(P_DEBABHB_60, "");
                                setText = true;
                            }

                            UpdateBetalningsPlan();
                            SetBetalningsPlan();
                        }
                        else
                        {
                            QuickMessage.Show("Ingen skatteberäkning för stiftelse är skapad, överföring är ej möjligt.", QuickMessage.Image.Warning);
                        }
                    }
                    else if (FormExist(P925.FormNo, 1))
                    {
                        // Mirrors the P920 branch against instance 1 of P925, reading the count
                        // and amount from the pair of outside fields ending 700 and 701.
                        arr = GetXField(P925.P_K_IARBEG_SET, 1).Split('-');
                        if(arr.Length > 1)
                            formMultNo = long.Parse(arr[1]);

                        SetField(P_DEBABHB_90, GetXField(P_Information.P_KLIENT_13,formMultNo));
                        SetField(P_DEBABHB_27, GetField(846000700));
                        SetField(P_DEBABHB_28, GetField(846000701));

                        if (GetField(P925.P_KPARAGRAF179, 1) == 0)
                            SetField(P_DEBABHB_10, GetField(P925.P_UEJBEHALLENINKOMST, 1));
                        SetField(P_DEBABHB_11, GetField(P925.InkomstEnligtSKD, 1));

                        if ((GetField(P925.ResultatEfterSkatt, 1) - GetField(P925.P_SF_BETALNING, 1)) < 2400)
                        {
                            SetField(P_DEBABHB_25, 0);
                            SetField(P_DEBABHB_60, "Underlaget att fördela understiger 2400 kr, ingen fördelning kommer att ske.");
                            setText = false;
                        }
                        else
                        {
                            SetField(P_DEBABHB_25, (GetField(P925.ResultatEfterSkatt, 1) - GetField(P925.P_SF_BETALNING, 1)));
                            SetField(P_DEBABHB_60, "");
                            setText = true;
                        }

                        UpdateBetalningsPlan();
                        SetBetalningsPlan();
                    }
                    else
                    {
                        QuickMessage.Show("Ingen skatteberäkning för stiftelse är skapad, överföring är ej möjligt.", QuickMessage.Image.Warning);
                    }
                    break;

                // This group gives all three label rows a text. It reads three base amounts from
                // P370 or P375 into P_DEBABHB_10, P_DEBABHB_11 and P_DEBABHB_14, with no
                // P_KPARAGRAF179 check.
                case 217:
                case 140:
                    SetField(P_DEBABHB_9, "Underlag för särskild löneskatt");
                    SetField(P_DEBABHB_12, "Underlag för avkastningsskatt 15%");
                    SetField(P_DEBABHB_13, "Underlag för avkastningsskatt 30%");
                    if (aktiebolag)
                    {
                        if (FormExist(P370.FormNo, 1))
                        {
                            arr = GetXField(P370.P_K_IARBEG_SET, 1).Split('-');
                            if(arr.Length > 1)
                                formMultNo = long.Parse(arr[1]);

                            SetField(P_DEBABHB_90, GetXField(P_Information.P_KLIENT_13,formMultNo));
                            SetField(P_DEBABHB_27, GetField(846000702));
                            SetField(P_DEBABHB_28, GetField(846000703));

                            // P_DEBABHB_14 is written only by this group; the other groups leave
                            // it as it was.
                            SetField(P_DEBABHB_10, GetField(P370.pslfinkomst, 1));
                            SetField(P_DEBABHB_11, GetField(P370.pslf15kapunderlag, 1));
                            SetField(P_DEBABHB_14, GetField(P370.pslf30kapunderlag, 1));

                            // Unlike the other groups, the amount to distribute is read from the
                            // single field pslfat1 rather than computed as a difference. The same
                            // 2400 cut-off then applies, so 2399 gives 0 while 2400 is kept.
                            double FordelningsBelopp = GetField(P370.pslfat1, 1);

                            if (FordelningsBelopp < 2400)
                            {
                                SetField(P_DEBABHB_25, 0);
                                SetField(P_DEBABHB_60, "Underlaget att fördela understiger 2400 kr, ingen fördelning kommer att ske.");
                                setText = false;
                            }
                            else
                            {
                                SetField(P_DEBABHB_25, FordelningsBelopp);
                                SetField(P_DEBABHB_60, "");
                                setText = true;
                            }

                            // As in the other groups, the month count is updated before the
                            // amounts are spread.
                            UpdateBetalningsPlan();
                            SetBetalningsPlan();
                        }
                        else
                        {
                            QuickMessage.Show("Ingen skatteberäkning för handelsbolag är skapad, överföring är ej möjligt.", QuickMessage.Image.Warning);
                        }
                    }
                    else if (FormExist(P375.FormNo, 1))
                    {
                        arr = GetXField(P375.P_K_IARBEG_SET, 1).Split('-');
                        if(arr.Length > 1)
                            formMultNo = long.Parse(arr[1]);

                        SetField(P_DEBABHB_90, GetXField(P_Information.P_KLIENT_13,formMultNo));
                        SetField(P_DEBABHB_27, GetField(846000700));
                        SetField(P_DEBABHB_28, GetField(846000701));

                        SetField(P_DEBABHB_10, GetField(P375.pslfinkomst, 1));
                        SetField(P_DEBABHB_11, GetField(P375.pslf15kapunderlag, 1));
                        SetField(P_DEBABHB_14, GetField(P375.pslf30kapunderlag, 1));

                        // Same threshold logic as the P370 branch, reading pslfat1 from instance 1
                        // of P375.
                        double FordelningsBelopp = GetField(P375.pslfat1, 1);

                        if (FordelningsBelopp < 2400)
                        {
                            SetField(P_DEBABHB_25, 0);
                            SetField(P_DEBABHB_60, "Underlaget att fördela understiger 2400 kr, ingen fördelning kommer att ske.");
                            setText = false;
                        }
                        else
                        {
                            SetField(P_DEBABHB_25, FordelningsBelopp);
                            SetField(P_DEBABHB_60, "");
                            setText = true;
                        }

                        UpdateBetalningsPlan();
                        SetBetalningsPlan();
                    }
                    else
                    {
                        QuickMessage.Show("Ingen skatteberäkning för handelsbolag är skapad, överföring är ej möjligt.", QuickMessage.Image.Warning);
                    }
                    break;

                // Reached for any form number not listed above, including 0 from GetMainFormNo. It
                // reads P905 or P915, as the 135/182 group does.
                default:
                    if (aktiebolag)
                    {
                        // Repeats the P905 branch of the 135/182 group line for line. A change to
                        // one copy does not carry over to the other.
                        if (FormExist(P905.FormNo, 1))
                        {
                            arr = GetXField(P905.P_K_IARBEG_SET, 1).Split('-');
                            if(arr.Length > 1)
                                formMultNo = long.Parse(arr[1]);

                            SetField(P_DEBABHB_90, GetXField(P_Information.P_KLIENT_13,formMultNo));
                            SetField(P_DEBABHB_27, GetField(846000702));
                            SetField(P_DEBABHB_28, GetField(846000703));

                            if (GetField(P905.P_KPARAGRAF179, 1) == 0)
                                SetField(P_DEBABHB_10, GetField(P905.P_UEJBEHALLENINKOMST, 1));
                            SetField(P_DEBABHB_11, GetField(P905.InkomstEnligtSKD, 1));

                            if ((GetField(P905.ResultatEfterSkatt, 1) - GetField(P905.P_SF_BETALNING, 1)) < 2400)
                            {
                                SetField(P_DEBABHB_25, 0);
                                SetField(P_DEBABHB_60, "Underlaget att fördela understiger 2400 kr, ingen fördelning kommer att ske.");
                                setText = false;
                            }
                            else
                            {
                                SetField(P_DEBABHB_25, (GetField(P905.ResultatEfterSkatt, 1) - GetField(P905.P_SF_BETALNING, 1)));
                                SetField(P_DEBABHB_60, "");
                                setText = true;
                            }
                            UpdateBetalningsPlan();
                            SetBetalningsPlan();
                        }
                        else
                        {
                            QuickMessage.Show("Ingen skatteberäkning för aktiebolag är skapad, överföring är ej möjligt.", QuickMessage.Image.Warning);
                        }
                    }
                    else if (FormExist(P915.FormNo, 1))
                    {
                        // Repeats the P915 branch of the 135/182 group, including its outside
                        // field pair and warning text.
                        arr = GetXField(P915.P_K_IARBEG_SET, 1).Split('-');
                        if(arr.Length > 1)
                            formMultNo = long.Parse(arr[1]);

                        SetField(P_DEBABHB_90, GetXField(P_Information.P_KLIENT_13,formMultNo));
                        SetField(P_DEBABHB_27, GetField(846000700));
                        SetField(P_DEBABHB_28, GetField(846000701));

                        if (GetField(P915.P_KPARAGRAF179, 1) == 0)
                            SetField(P_DEBABHB_10, GetField(P915.P_UEJBEHALLENINKOMST, 1));
                        SetField(P_DEBABHB_11, GetField(P915.InkomstEnligtSKD, 1));

                        if ((GetField(P915.ResultatEfterSkatt, 1) - GetField(P915.P_SF_BETALNING, 1)) < 2400)
                        {
                            SetField(P_DEBABHB_25, 0);
                            SetField(P_DEBABHB_60, "Underlaget att fördela understiger 2400 kr, ingen fördelning kommer att ske.");
                            setText = false;
                        }
                        else
                        {
                            SetField(P_DEBABHB_25, (GetField(P915.ResultatEfterSkatt, 1) - GetField(P915.P_SF_BETALNING, 1)));
                            SetField(P_DEBABHB_60, "");
                            setText = true;
                        }

                        UpdateBetalningsPlan();
                        SetBetalningsPlan();
                    }
                    else
                    {
                        QuickMessage.Show("Ingen skatteberäkning för aktiebolag är skapad, överföring är ej möjligt.", QuickMessage.Image.Warning);
                    }
                    break;
            }

            // The return value does not depend on which branch ran.
            return 0;
        }
        
        /// <summary>
        /// Adds nothing to the base step and always returns 0.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        /// <summary>
        /// Handles an edit to one control. Only P_DEBABHB_27 and P_DEBABHB_28 are acted on: the
        /// value is checked, copied to an outside field and the amount slots are rebuilt. Every
        /// other control number runs only the base step.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            // When the text in P_DEBABHB_90 has at least 13 characters, characters 9 to 12 are
            // read as a four-digit year. A shorter value leaves year empty.
            string period = GetXField(P_DEBABHB_90);
            string year = period.Length >= 13 ? period.Substring(9, 4) : "";

            switch (controlNo)
            {
                // The count is checked against 0 and numberOfMonths. With numberOfMonths 12, a
                // value of 15 shows the warning and is reset to 12. The early break then skips
                // both the copy to the outside field and the rebuild until the next edit.
                case P_DEBABHB_27:
                    if(GetField(controlNo) < 0)
                    {
                        QuickMessage.Show("Antal Uppbörder kan ej vara negativt.", QuickMessage.Image.Warning);
                        SetField(controlNo, 0);
                        break;
                    }
                    // numberOfMonths holds whatever the last UpdateBetalningsPlan with setText
                    // true computed. Before that it is 0, so any positive count is reset to 0
                    // here.
                    if(GetField(controlNo) > numberOfMonths)
                    {
                        QuickMessage.Show("Antal Uppbörder kan ej vara fler än " + FormatString.LongToString(numberOfMonths) + ".", QuickMessage.Image.Warning);
                        SetField(controlNo, numberOfMonths);
                        break;
                    }
                    // The outside field depends on the year taken from P_DEBABHB_90. Either of the
                    // two literal years picks the field that PreProcessForm reads in its
                    // first-form branches. Any other year, including an empty one, picks the field
                    // its second-form branches read.
                    if (year == "2017" || year == "2016")
                        SetField(846000702, GetField(controlNo));
                    else
                        SetField(846000700, GetField(controlNo));
                    // Rebuilding here applies the new count at once, using numberOfMonths from the
                    // last PreProcessForm.
                    SetBetalningsPlan();
                    break;
                // A negative amount is reset to 0. The warning wording is singular or plural
                // depending on whether P_DEBABHB_27 is above 1. There is no break after the reset,
                // so the corrected 0 is still saved and the plan rebuilt.
                case P_DEBABHB_28:
                    if(GetField(controlNo) < 0)
                    {
                        if(GetField(P_DEBABHB_27) > 1)
                            QuickMessage.Show("Uppbördesbeloppen kan ej vara negativa.", QuickMessage.Image.Warning);
                        else
                            QuickMessage.Show("Uppbördesbeloppet kan ej vara negativt.", QuickMessage.Image.Warning);
                        // After this, GetField on the control returns 0 for the save below.
                        SetField(controlNo, 0);
                    }
                    // Same year rule as for the count, choosing between the two fields that
                    // PreProcessForm reads into P_DEBABHB_28.
                    if (year == "2017" || year == "2016")
                        SetField(846000703, GetField(controlNo));
                    else
                        SetField(846000701, GetField(controlNo));
                    SetBetalningsPlan();
                    break;

            }

            return 0;
        }

        /// <summary>
        /// A right-click is handled as a button click on the same control. The choice argument is
        /// ignored and 0 is returned.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);

            return 0;
        }

        /// <summary>
        /// Fills the amount slots from P_DEBABHB_30 onward. First the whole of P_DEBABHB_25 is
        /// split evenly over numberOfMonths slots. Then the first P_DEBABHB_27 slots are
        /// overwritten with the fixed amount in P_DEBABHB_28, and what is left is split over the
        /// remaining slots. Example: total 12000, 12 months, count 3, amount 1500. The first pass
        /// writes 1000 each; slots 0 to 2 then get 1500, giving a fixed sum of 4500, and 7500 / 9 =
        /// 833.33 goes into slots 3 to 11.
        /// </summary>
        private void SetBetalningsPlan()
        {
            // The cast drops any fraction of the count. A count of 0 skips the fixed-amount pass
            // and leaves the even split.
            long noOfMonth = (long)GetField(P_DEBABHB_27);
            double monthValue = 0;
            double month = 0;
            // numberOfMonth is a local copy used as divisor and as the start of the final loop.
            // The other loops read the field directly; both hold the same value during a call.
            int numberOfMonth = numberOfMonths;

            // When P_DEBABHB_25 is 0 or below, as after the under-2400 case, no even split is
            // written. Earlier slot values then remain unless the fixed-amount pass overwrites
            // them.
            if (GetField(P_DEBABHB_25) > 0)
            {
                // With 12000 over 12 months each slot gets 1000; over 9 months each gets 1333.33.
                monthValue = GetField(P_DEBABHB_25) / numberOfMonth;
                for (int i = 0; i < numberOfMonths; i++)
                {
                    SetField(P_DEBABHB_30 + i, monthValue);
                }
            }

            if (noOfMonth > 0)
            {
                // month adds up the fixed amounts, so after the loop it equals the count times
                // P_DEBABHB_28.
                for (int i = 0; i < noOfMonth; i++)
                {
                    month = month + GetField(P_DEBABHB_28);
                    SetField(P_DEBABHB_30 + i, GetField(P_DEBABHB_28));
                }
                
                // The remainder is spread only when there is an amount and some months are left
                // without a fixed amount. When the count reaches numberOfMonths, the branches
                // below just compare totals and warn.
                if (GetField(P_DEBABHB_25) > 0 && noOfMonth < numberOfMonths)
                {
                    // monthValue is reused and now holds the remainder: the total minus the fixed
                    // amounts.
                    monthValue = GetField(P_DEBABHB_25) - month;

                    // If the fixed amounts exceed the total, the user is warned and each slot
                    // after the fixed ones is set to 0 rather than a negative value. For example,
                    // count 3 at 5000 against 12000 gives -3000.
                    if (monthValue < 0)
                    {
                        QuickMessage.Show("Summa enligt betalningsplanen överstiger den slutliga skatten.", QuickMessage.Image.Warning);
                        for (long i = noOfMonth; i < numberOfMonths; i++)
                        {
                            SetField(P_DEBABHB_30 + i, 0);
                        }
                    }
                    else
                    {
                        // Divides by the months not covered by fixed amounts. The condition above
                        // makes this at least 1.
                        monthValue = monthValue/(numberOfMonth-noOfMonth);
                        for (long i = noOfMonth; i < numberOfMonths; i++)
                        {
                            SetField(P_DEBABHB_30 + i, monthValue);
                        }
                    }
                }
                else if (month > GetField(P_DEBABHB_25))
                {
                    // Reached when no remainder is spread and the fixed amounts add up to more
                    // than P_DEBABHB_25. For example, 12 instalments of 1100 against 12000 give
                    // 13200.
                    QuickMessage.Show("Summa enligt betalningsplanen överstiger den slutliga skatten.", QuickMessage.Image.Warning);
                }
                else if (month < GetField(P_DEBABHB_25))
                {
                    // The opposite case, as when every month has a fixed amount and the sum falls
                    // short. For example, 12 of 900 against 12000 give 10800; the slots keep what
                    // was written.
                    QuickMessage.Show("Den slutliga skatten överstiger summa enligt betalningsplanen.", QuickMessage.Image.Warning);
                }
            }
            
            // Each slot from numberOfMonth up to 11 gets the one-argument SetField. For a
            // nine-month period, slots 9, 10 and 11 get that call on every rebuild.
            for (long i = numberOfMonth; i < 12; i++)
            {
                SetField(P_DEBABHB_30 + i);
            }
        }

        /// <summary>
        /// Sets numberOfMonths and the twelve due-date slots from the period in P_DEBABHB_90. When
        /// setText is false, only the date slots are touched and numberOfMonths keeps its earlier
        /// value.
        /// </summary>
        private void UpdateBetalningsPlan()
        {
            // setText was set by the threshold check just before PreProcessForm called this
            // method.
            if (setText)
            {
                // The period text is split on hyphens: part 0 is the start and part 1 the end, and
                // both go to the Date helpers.
                string[] arr = GetXField(P_DEBABHB_90).Split('-');

                DateTime fromDate;

                // If the start text cannot be parsed, TryParse leaves fromDate at DateTime's
                // default. Its year matches neither literal year, so control goes to the last
                // branch. Its Month is 1, so the schedule is written from its first entry.
                DateTime.TryParse(Date.DateWithHyphen(arr[0]), out fromDate);
                // numberOfMonths comes from the two raw text parts, not from fromDate, so a failed
                // parse above does not change it.
                numberOfMonths = (int)Date.GetNoOfMonthsBetweenDates(arr[0], arr[1]);

                // The start year and the period from GetPeriod together pick one of four schedule
                // methods. The first literal year or the year after it gives
                // SetThisYearsBetalningsPlanText outside P4 and SetNextYearsBetalningsPlanText in
                // P4. The second literal year gives SetPreviousYearText outside P4 and
                // SetThisYearsBetalningsPlanText in P4. Any other year gives SetPreviousYearText
                // outside P4 and SetThisYearsBrutetBetalningsPlanText in P4.
                if (fromDate.Year == long.Parse("2018") || fromDate.Year == long.Parse("2018") + 1)
                {
                    // The period here comes from GetPeriod with empty arguments, while
                    // GetMainFormNo reads the Period property. Both are compared with the same P4
                    // value.
                    if (WinSkattMain.GetPeriod("", "", false) != "P4")
                    {
                        SetThisYearsBetalningsPlanText(fromDate.Month);
                    }
                    else
                    {
                        SetNextYearsBetalningsPlanText(fromDate.Month);
                    }
                }
                else if (fromDate.Year == long.Parse("2017"))
                {
                    // For the second literal year, P4 moves the choice one schedule later, to
                    // SetThisYearsBetalningsPlanText.
                    if (WinSkattMain.GetPeriod("", "", false) != "P4")
                    {
                        SetPreviousYearText(fromDate.Month);
                    }
                    else
                    {
                        SetThisYearsBetalningsPlanText(fromDate.Month);
                    }
                }
                else
                {
                    // Outside P4 this fallback uses the same schedule as the second literal year.
                    if (WinSkattMain.GetPeriod("", "", false) != "P4")
                    {
                        SetPreviousYearText(fromDate.Month);
                    }
                    else
                    {
                        SetThisYearsBrutetBetalningsPlanText(fromDate.Month);
                    }
                }
            }
            else
            {
                // Under the 2400 cut-off, all twelve slots from P_DEBABHB_70 to P_DEBABHB_81 get
                // the one-argument SetField, whatever numberOfMonths is.
                for (int i = 0; i < 12; i++)
                {
                    SetField(P_DEBABHB_70 + i);
                }
            }
        }

        /// <summary>
        /// Writes twelve consecutive entries of a 23-entry schedule into P_DEBABHB_70 to
        /// P_DEBABHB_81, starting at the entry whose number equals month. For month 3, P_DEBABHB_70
        /// gets date3 and P_DEBABHB_81 gets date14. Month 12 uses date12 to date23, the last entry.
        /// </summary>
        private void SetNextYearsBetalningsPlanText(int month)
        {
            // The first eleven entries have a literal year. The later twelve append year, which is
            // computed once below.
            string date1 = "13 feb 2018";
            string date2 = "13 mar 2018";
            string date3 = "12 apr 2018";
            string date4 = "12 maj 2018";
            string date5 = "12 jun 2018";
            string date6 = "18 jul 2018";
            string date7 = "17 aug 2018";
            string date8 = "12 sep 2018";
            string date9 = "12 okt 2018";
            string date10 = "13 nov 2018";
            string date11 = "12 dec 2018";
            // year is the literal year plus one, converted through FormatString rather than
            // written as a second literal.
            string year = FormatString.LongToString(FormatString.StringToLong("2018") + 1);
            string date12 = "17 jan " + year;
            string date13 = "12 feb " + year;
            string date14 = "12 mar " + year;
            string date15 = "12 apr " + year;
            string date16 = "14 maj " + year;
            string date17 = "12 jun " + year;
            string date18 = "12 jul " + year;
            string date19 = "17 aug " + year;
            string date20 = "12 sep " + year;
            string date21 = "12 okt " + year;
            string date22 = "12 nov " + year;
            string date23 = "12 dec " + year;
            // month comes from DateTime.Month, so it is always 1 to 12 and one case always
            // matches. Case n writes entries n to n+11.
            switch (month)
            {
                case 1:
                    SetField(P_DEBABHB_70, date1);
                    SetField(P_DEBABHB_71, date2);
                    SetField(P_DEBABHB_72, date3);
                    SetField(P_DEBABHB_73, date4);
                    SetField(P_DEBABHB_74, date5);
                    SetField(P_DEBABHB_75, date6);
                    SetField(P_DEBABHB_76, date7);
                    SetField(P_DEBABHB_77, date8);
                    SetField(P_DEBABHB_78, date9);
                    SetField(P_DEBABHB_79, date10);
                    SetField(P_DEBABHB_80, date11);
                    SetField(P_DEBABHB_81, date12);
                    break;

                case 2:
                    SetField(P_DEBABHB_70, date2);
                    SetField(P_DEBABHB_71, date3);
                    SetField(P_DEBABHB_72, date4);
                    SetField(P_DEBABHB_73, date5);
                    SetField(P_DEBABHB_74, date6);
                    SetField(P_DEBABHB_75, date7);
                    SetField(P_DEBABHB_76, date8);
                    SetField(P_DEBABHB_77, date9);
                    SetField(P_DEBABHB_78, date10);
                    SetField(P_DEBABHB_79, date11);
                    SetField(P_DEBABHB_80, date12);
                    SetField(P_DEBABHB_81, date13);
                    break;

                case 3:
                    SetField(P_DEBABHB_70, date3);
                    SetField(P_DEBABHB_71, date4);
                    SetField(P_DEBABHB_72, date5);
                    SetField(P_DEBABHB_73, date6);
                    SetField(P_DEBABHB_74, date7);
                    SetField(P_DEBABHB_75, date8);
                    SetField(P_DEBABHB_76, date9);
                    SetField(P_DEBABHB_77, date10);
                    SetField(P_DEBABHB_78, date11);
                    SetField(P_DEBABHB_79, date12);
                    SetField(P_DEBABHB_80, date13);
                    SetField(P_DEBABHB_81, date14);
                    break;

                case 4:
                    SetField(P_DEBABHB_70, date4);
                    SetField(P_DEBABHB_71, date5);
                    SetField(P_DEBABHB_72, date6);
                    SetField(P_DEBABHB_73, date7);
                    SetField(P_DEBABHB_74, date8);
                    SetField(P_DEBABHB_75, date9);
                    SetField(P_DEBABHB_76, date10);
                    SetField(P_DEBABHB_77, date11);
                    SetField(P_DEBABHB_78, date12);
                    SetField(P_DEBABHB_79, date13);
                    SetField(P_DEBABHB_80, date14);
                    SetField(P_DEBABHB_81, date15);
                    break;

                case 5:
                    SetField(P_DEBABHB_70, date5);
                    SetField(P_DEBABHB_71, date6);
                    SetField(P_DEBABHB_72, date7);
                    SetField(P_DEBABHB_73, date8);
                    SetField(P_DEBABHB_74, date9);
                    SetField(P_DEBABHB_75, date10);
                    SetField(P_DEBABHB_76, date11);
                    SetField(P_DEBABHB_77, date12);
                    SetField(P_DEBABHB_78, date13);
                    SetField(P_DEBABHB_79, date14);
                    SetField(P_DEBABHB_80, date15);
                    SetField(P_DEBABHB_81, date16);
                    break;

                case 6:
                    SetField(P_DEBABHB_70, date6);
                    SetField(P_DEBABHB_71, date7);
                    SetField(P_DEBABHB_72, date8);
                    SetField(P_DEBABHB_73, date9);
                    SetField(P_DEBABHB_74, date10);
                    SetField(P_DEBABHB_75, date11);
                    SetField(P_DEBABHB_76, date12);
                    SetField(P_DEBABHB_77, date13);
                    SetField(P_DEBABHB_78, date14);
                    SetField(P_DEBABHB_79, date15);
                    SetField(P_DEBABHB_80, date16);
                    SetField(P_DEBABHB_81, date17);
                    break;

                case 7:
                    SetField(P_DEBABHB_70, date7);
                    SetField(P_DEBABHB_71, date8);
                    SetField(P_DEBABHB_72, date9);
                    SetField(P_DEBABHB_73, date10);
                    SetField(P_DEBABHB_74, date11);
                    SetField(P_DEBABHB_75, date12);
                    SetField(P_DEBABHB_76, date13);
                    SetField(P_DEBABHB_77, date14);
                    SetField(P_DEBABHB_78, date15);
                    SetField(P_DEBABHB_79, date16);
                    SetField(P_DEBABHB_80, date17);
                    SetField(P_DEBABHB_81, date18);
                    break;

                case 8:
                    SetField(P_DEBABHB_70, date8);
                    SetField(P_DEBABHB_71, date9);
                    SetField(P_DEBABHB_72, date10);
                    SetField(P_DEBABHB_73, date11);
                    SetField(P_DEBABHB_74, date12);
                    SetField(P_DEBABHB_75, date13);
                    SetField(P_DEBABHB_76, date14);
                    SetField(P_DEBABHB_77, date15);
                    SetField(P_DEBABHB_78, date16);
                    SetField(P_DEBABHB_79, date17);
                    SetField(P_DEBABHB_80, date18);
                    SetField(P_DEBABHB_81, date19);
                    break;

                case 9:
                    SetField(P_DEBABHB_70, date9);
                    SetField(P_DEBABHB_71, date10);
                    SetField(P_DEBABHB_72, date11);
                    SetField(P_DEBABHB_73, date12);
                    SetField(P_DEBABHB_74, date13);
                    SetField(P_DEBABHB_75, date14);
                    SetField(P_DEBABHB_76, date15);
                    SetField(P_DEBABHB_77, date16);
                    SetField(P_DEBABHB_78, date17);
                    SetField(P_DEBABHB_79, date18);
                    SetField(P_DEBABHB_80, date19);
                    SetField(P_DEBABHB_81, date20);
                    break;

                case 10:
                    SetField(P_DEBABHB_70, date10);
                    SetField(P_DEBABHB_71, date11);
                    SetField(P_DEBABHB_72, date12);
                    SetField(P_DEBABHB_73, date13);
                    SetField(P_DEBABHB_74, date14);
                    SetField(P_DEBABHB_75, date15);
                    SetField(P_DEBABHB_76, date16);
                    SetField(P_DEBABHB_77, date17);
                    SetField(P_DEBABHB_78, date18);
                    SetField(P_DEBABHB_79, date19);
                    SetField(P_DEBABHB_80, date20);
                    SetField(P_DEBABHB_81, date21);
                    break;

                case 11:
                    SetField(P_DEBABHB_70, date11);
                    SetField(P_DEBABHB_71, date12);
                    SetField(P_DEBABHB_72, date13);
                    SetField(P_DEBABHB_73, date14);
                    SetField(P_DEBABHB_74, date15);
                    SetField(P_DEBABHB_75, date16);
                    SetField(P_DEBABHB_76, date17);
                    SetField(P_DEBABHB_77, date18);
                    SetField(P_DEBABHB_78, date19);
                    SetField(P_DEBABHB_79, date20);
                    SetField(P_DEBABHB_80, date21);
                    SetField(P_DEBABHB_81, date22);
                    break;

                case 12:
                    SetField(P_DEBABHB_70, date12);
                    SetField(P_DEBABHB_71, date13);
                    SetField(P_DEBABHB_72, date14);
                    SetField(P_DEBABHB_73, date15);
                    SetField(P_DEBABHB_74, date16);
                    SetField(P_DEBABHB_75, date17);
                    SetField(P_DEBABHB_76, date18);
                    SetField(P_DEBABHB_77, date19);
                    SetField(P_DEBABHB_78, date20);
                    SetField(P_DEBABHB_79, date21);
                    SetField(P_DEBABHB_80, date22);
                    SetField(P_DEBABHB_81, date23);
                    break;
            }
            // Slots at and after numberOfMonths get the one-argument SetField. A nine-month period
            // therefore keeps only the first nine dates written above. With numberOfMonths of 12
            // or more, the loop does nothing.
            for (int i = numberOfMonths; i < 12; i++)
            {
                SetField(P_DEBABHB_70+i);
            }
        }

        /// <summary>
        /// Same layout and month-to-entry rule as SetNextYearsBetalningsPlanText, with all 23
        /// entries given as literals. UpdateBetalningsPlan calls it only in period P4, when the
        /// start year matches neither literal year it tests.
        /// </summary>
        private void SetThisYearsBrutetBetalningsPlanText(int month)
        {
            // The first twelve entries equal those of SetThisYearsBetalningsPlanText, and some
            // later ones differ by a day. Changing one list does not change the other.
            string date1 = "13 feb 2017";
            string date2 = "13 mar 2017";
            string date3 = "12 apr 2017";
            string date4 = "12 maj 2017";
            string date5 = "12 jun 2017";
            string date6 = "12 jul 2017";
            string date7 = "17 aug 2017";
            string date8 = "12 sep 2017";
            string date9 = "12 okt 2017";
            string date10 = "13 nov 2017";
            string date11 = "12 dec 2017";
            string date12 = "17 jan 2018";
            string date13 = "13 feb 2018";
            string date14 = "13 mar 2018";
            string date15 = "12 apr 2018";
            string date16 = "12 maj 2018";
            string date17 = "12 jun 2018";
            string date18 = "12 jul 2018";
            string date19 = "17 aug 2018";
            string date20 = "12 sep 2018";
            string date21 = "12 okt 2018";
            string date22 = "13 nov 2018";
            string date23 = "12 dec 2018";
            // As in the other schedule methods, case n writes entries n to n+11 into the twelve
            // slots.
            switch (month)
            {
                case 1:
                    SetField(P_DEBABHB_70, date1);
                    SetField(P_DEBABHB_71, date2);
                    SetField(P_DEBABHB_72, date3);
                    SetField(P_DEBABHB_73, date4);
                    SetField(P_DEBABHB_74, date5);
                    SetField(P_DEBABHB_75, date6);
                    SetField(P_DEBABHB_76, date7);
                    SetField(P_DEBABHB_77, date8);
                    SetField(P_DEBABHB_78, date9);
                    SetField(P_DEBABHB_79, date10);
                    SetField(P_DEBABHB_80, date11);
                    SetField(P_DEBABHB_81, date12);
                    break;

                case 2:
                    SetField(P_DEBABHB_70, date2);
                    SetField(P_DEBABHB_71, date3);
                    SetField(P_DEBABHB_72, date4);
                    SetField(P_DEBABHB_73, date5);
                    SetField(P_DEBABHB_74, date6);
                    SetField(P_DEBABHB_75, date7);
                    SetField(P_DEBABHB_76, date8);
                    SetField(P_DEBABHB_77, date9);
                    SetField(P_DEBABHB_78, date10);
                    SetField(P_DEBABHB_79, date11);
                    SetField(P_DEBABHB_80, date12);
                    SetField(P_DEBABHB_81, date13);
                    break;

                case 3:
                    SetField(P_DEBABHB_70, date3);
                    SetField(P_DEBABHB_71, date4);
                    SetField(P_DEBABHB_72, date5);
                    SetField(P_DEBABHB_73, date6);
                    SetField(P_DEBABHB_74, date7);
                    SetField(P_DEBABHB_75, date8);
                    SetField(P_DEBABHB_76, date9);
                    SetField(P_DEBABHB_77, date10);
                    SetField(P_DEBABHB_78, date11);
                    SetField(P_DEBABHB_79, date12);
                    SetField(P_DEBABHB_80, date13);
                    SetField(P_DEBABHB_81, date14);
                    break;

                case 4:
                    SetField(P_DEBABHB_70, date4);
                    SetField(P_DEBABHB_71, date5);
                    SetField(P_DEBABHB_72, date6);
                    SetField(P_DEBABHB_73, date7);
                    SetField(P_DEBABHB_74, date8);
                    SetField(P_DEBABHB_75, date9);
                    SetField(P_DEBABHB_76, date10);
                    SetField(P_DEBABHB_77, date11);
                    SetField(P_DEBABHB_78, date12);
                    SetField(P_DEBABHB_79, date13);
                    SetField(P_DEBABHB_80, date14);
                    SetField(P_DEBABHB_81, date15);
                    break;

                case 5:
                    SetField(P_DEBABHB_70, date5);
                    SetField(P_DEBABHB_71, date6);
                    SetField(P_DEBABHB_72, date7);
                    SetField(P_DEBABHB_73, date8);
                    SetField(P_DEBABHB_74, date9);
                    SetField(P_DEBABHB_75, date10);
                    SetField(P_DEBABHB_76, date11);
                    SetField(P_DEBABHB_77, date12);
                    SetField(P_DEBABHB_78, date13);
                    SetField(P_DEBABHB_79, date14);
                    SetField(P_DEBABHB_80, date15);
                    SetField(P_DEBABHB_81, date16);
                    break;

                case 6:
                    SetField(P_DEBABHB_70, date6);
                    SetField(P_DEBABHB_71, date7);
                    SetField(P_DEBABHB_72, date8);
                    SetField(P_DEBABHB_73, date9);
                    SetField(P_DEBABHB_74, date10);
                    SetField(P_DEBABHB_75, date11);
                    SetField(P_DEBABHB_76, date12);
                    SetField(P_DEBABHB_77, date13);
                    SetField(P_DEBABHB_78, date14);
                    SetField(P_DEBABHB_79, date15);
                    SetField(P_DEBABHB_80, date16);
                    SetField(P_DEBABHB_81, date17);
                    break;

                case 7:
                    SetField(P_DEBABHB_70, date7);
                    SetField(P_DEBABHB_71, date8);
                    SetField(P_DEBABHB_72, date9);
                    SetField(P_DEBABHB_73, date10);
                    SetField(P_DEBABHB_74, date11);
                    SetField(P_DEBABHB_75, date12);
                    SetField(P_DEBABHB_76, date13);
                    SetField(P_DEBABHB_77, date14);
                    SetField(P_DEBABHB_78, date15);
                    SetField(P_DEBABHB_79, date16);
                    SetField(P_DEBABHB_80, date17);
                    SetField(P_DEBABHB_81, date18);
                    break;

                case 8:
                    SetField(P_DEBABHB_70, date8);
                    SetField(P_DEBABHB_71, date9);
                    SetField(P_DEBABHB_72, date10);
                    SetField(P_DEBABHB_73, date11);
                    SetField(P_DEBABHB_74, date12);
                    SetField(P_DEBABHB_75, date13);
                    SetField(P_DEBABHB_76, date14);
                    SetField(P_DEBABHB_77, date15);
                    SetField(P_DEBABHB_78, date16);
                    SetField(P_DEBABHB_79, date17);
                    SetField(P_DEBABHB_80, date18);
                    SetField(P_DEBABHB_81, date19);
                    break;

                case 9:
                    SetField(P_DEBABHB_70, date9);
                    SetField(P_DEBABHB_71, date10);
                    SetField(P_DEBABHB_72, date11);
                    SetField(P_DEBABHB_73, date12);
                    SetField(P_DEBABHB_74, date13);
                    SetField(P_DEBABHB_75, date14);
                    SetField(P_DEBABHB_76, date15);
                    SetField(P_DEBABHB_77, date16);
                    SetField(P_DEBABHB_78, date17);
                    SetField(P_DEBABHB_79, date18);
                    SetField(P_DEBABHB_80, date19);
                    SetField(P_DEBABHB_81, date20);
                    break;

                case 10:
                    SetField(P_DEBABHB_70, date10);
                    SetField(P_DEBABHB_71, date11);
                    SetField(P_DEBABHB_72, date12);
                    SetField(P_DEBABHB_73, date13);
                    SetField(P_DEBABHB_74, date14);
                    SetField(P_DEBABHB_75, date15);
                    SetField(P_DEBABHB_76, date16);
                    SetField(P_DEBABHB_77, date17);
                    SetField(P_DEBABHB_78, date18);
                    SetField(P_DEBABHB_79, date19);
                    SetField(P_DEBABHB_80, date20);
                    SetField(P_DEBABHB_81, date21);
                    break;

                case 11:
                    SetField(P_DEBABHB_70, date11);
                    SetField(P_DEBABHB_71, date12);
                    SetField(P_DEBABHB_72, date13);
                    SetField(P_DEBABHB_73, date14);
                    SetField(P_DEBABHB_74, date15);
                    SetField(P_DEBABHB_75, date16);
                    SetField(P_DEBABHB_76, date17);
                    SetField(P_DEBABHB_77, date18);
                    SetField(P_DEBABHB_78, date19);
                    SetField(P_DEBABHB_79, date20);
                    SetField(P_DEBABHB_80, date21);
                    SetField(P_DEBABHB_81, date22);
                    break;

                case 12:
                    SetField(P_DEBABHB_70, date12);
                    SetField(P_DEBABHB_71, date13);
                    SetField(P_DEBABHB_72, date14);
                    SetField(P_DEBABHB_73, date15);
                    SetField(P_DEBABHB_74, date16);
                    SetField(P_DEBABHB_75, date17);
                    SetField(P_DEBABHB_76, date18);
                    SetField(P_DEBABHB_77, date19);
                    SetField(P_DEBABHB_78, date20);
                    SetField(P_DEBABHB_79, date21);
                    SetField(P_DEBABHB_80, date22);
                    SetField(P_DEBABHB_81, date23);
                    break;
            }
            // Trims the written dates to the length of the period, as the other schedule methods
            // do.
            for (int i = numberOfMonths; i < 12; i++)
            {
                SetField(P_DEBABHB_70 + i);
            }
        }

        /// <summary>
        /// Same month-to-entry rule. UpdateBetalningsPlan calls it outside P4 for the first literal
        /// year and the year after it, and in P4 for the second literal year.
        /// </summary>
        private void SetThisYearsBetalningsPlanText(int month)
        {
            // All entries are literals. Twenty-three are needed because month 12 reads up to
            // date23.
            string date1 = "13 feb 2017";
            string date2 = "13 mar 2017";
            string date3 = "12 apr 2017";
            string date4 = "12 maj 2017";
            string date5 = "12 jun 2017";
            string date6 = "12 jul 2017";
            string date7 = "17 aug 2017";
            string date8 = "12 sep 2017";
            string date9 = "12 okt 2017";
            string date10 = "13 nov 2017";
            string date11 = "12 dec 2017";
            string date12 = "17 jan 2018";
            string date13 = "12 feb 2018";
            string date14 = "12 mar 2018";
            string date15 = "12 apr 2018";
            string date16 = "14 maj 2018";
            string date17 = "12 jun 2018";
            string date18 = "12 jul 2018";
            string date19 = "17 aug 2018";
            string date20 = "12 sep 2018";
            string date21 = "12 okt 2018";
            string date22 = "12 nov 2018";
            string date23 = "12 dec 2018";
            // Case n fills P_DEBABHB_70 through P_DEBABHB_81 with date(n) through date(n+11).
            switch (month)
            {
                case 1:
                    SetField(P_DEBABHB_70, date1);
                    SetField(P_DEBABHB_71, date2);
                    SetField(P_DEBABHB_72, date3);
                    SetField(P_DEBABHB_73, date4);
                    SetField(P_DEBABHB_74, date5);
                    SetField(P_DEBABHB_75, date6);
                    SetField(P_DEBABHB_76, date7);
                    SetField(P_DEBABHB_77, date8);
                    SetField(P_DEBABHB_78, date9);
                    SetField(P_DEBABHB_79, date10);
                    SetField(P_DEBABHB_80, date11);
                    SetField(P_DEBABHB_81, date12);
                    break;

                case 2:
                    SetField(P_DEBABHB_70, date2);
                    SetField(P_DEBABHB_71, date3);
                    SetField(P_DEBABHB_72, date4);
                    SetField(P_DEBABHB_73, date5);
                    SetField(P_DEBABHB_74, date6);
                    SetField(P_DEBABHB_75, date7);
                    SetField(P_DEBABHB_76, date8);
                    SetField(P_DEBABHB_77, date9);
                    SetField(P_DEBABHB_78, date10);
                    SetField(P_DEBABHB_79, date11);
                    SetField(P_DEBABHB_80, date12);
                    SetField(P_DEBABHB_81, date13);
                    break;

                case 3:
                    SetField(P_DEBABHB_70, date3);
                    SetField(P_DEBABHB_71, date4);
                    SetField(P_DEBABHB_72, date5);
                    SetField(P_DEBABHB_73, date6);
                    SetField(P_DEBABHB_74, date7);
                    SetField(P_DEBABHB_75, date8);
                    SetField(P_DEBABHB_76, date9);
                    SetField(P_DEBABHB_77, date10);
                    SetField(P_DEBABHB_78, date11);
                    SetField(P_DEBABHB_79, date12);
                    SetField(P_DEBABHB_80, date13);
                    SetField(P_DEBABHB_81, date14);
                    break;

                case 4:
                    SetField(P_DEBABHB_70, date4);
                    SetField(P_DEBABHB_71, date5);
                    SetField(P_DEBABHB_72, date6);
                    SetField(P_DEBABHB_73, date7);
                    SetField(P_DEBABHB_74, date8);
                    SetField(P_DEBABHB_75, date9);
                    SetField(P_DEBABHB_76, date10);
                    SetField(P_DEBABHB_77, date11);
                    SetField(P_DEBABHB_78, date12);
                    SetField(P_DEBABHB_79, date13);
                    SetField(P_DEBABHB_80, date14);
                    SetField(P_DEBABHB_81, date15);
                    break;

                case 5:
                    SetField(P_DEBABHB_70, date5);
                    SetField(P_DEBABHB_71, date6);
                    SetField(P_DEBABHB_72, date7);
                    SetField(P_DEBABHB_73, date8);
                    SetField(P_DEBABHB_74, date9);
                    SetField(P_DEBABHB_75, date10);
                    SetField(P_DEBABHB_76, date11);
                    SetField(P_DEBABHB_77, date12);
                    SetField(P_DEBABHB_78, date13);
                    SetField(P_DEBABHB_79, date14);
                    SetField(P_DEBABHB_80, date15);
                    SetField(P_DEBABHB_81, date16);
                    break;

                case 6:
                    SetField(P_DEBABHB_70, date6);
                    SetField(P_DEBABHB_71, date7);
                    SetField(P_DEBABHB_72, date8);
                    SetField(P_DEBABHB_73, date9);
                    SetField(P_DEBABHB_74, date10);
                    SetField(P_DEBABHB_75, date11);
                    SetField(P_DEBABHB_76, date12);
                    SetField(P_DEBABHB_77, date13);
                    SetField(P_DEBABHB_78, date14);
                    SetField(P_DEBABHB_79, date15);
                    SetField(P_DEBABHB_80, date16);
                    SetField(P_DEBABHB_81, date17);
                    break;

                case 7:
                    SetField(P_DEBABHB_70, date7);
                    SetField(P_DEBABHB_71, date8);
                    SetField(P_DEBABHB_72, date9);
                    SetField(P_DEBABHB_73, date10);
                    SetField(P_DEBABHB_74, date11);
                    SetField(P_DEBABHB_75, date12);
                    SetField(P_DEBABHB_76, date13);
                    SetField(P_DEBABHB_77, date14);
                    SetField(P_DEBABHB_78, date15);
                    SetField(P_DEBABHB_79, date16);
                    SetField(P_DEBABHB_80, date17);
                    SetField(P_DEBABHB_81, date18);
                    break;

                case 8:
                    SetField(P_DEBABHB_70, date8);
                    SetField(P_DEBABHB_71, date9);
                    SetField(P_DEBABHB_72, date10);
                    SetField(P_DEBABHB_73, date11);
                    SetField(P_DEBABHB_74, date12);
                    SetField(P_DEBABHB_75, date13);
                    SetField(P_DEBABHB_76, date14);
                    SetField(P_DEBABHB_77, date15);
                    SetField(P_DEBABHB_78, date16);
                    SetField(P_DEBABHB_79, date17);
                    SetField(P_DEBABHB_80, date18);
                    SetField(P_DEBABHB_81, date19);
                    break;

                case 9:
                    SetField(P_DEBABHB_70, date9);
                    SetField(P_DEBABHB_71, date10);
                    SetField(P_DEBABHB_72, date11);
                    SetField(P_DEBABHB_73, date12);
                    SetField(P_DEBABHB_74, date13);
                    SetField(P_DEBABHB_75, date14);
                    SetField(P_DEBABHB_76, date15);
                    SetField(P_DEBABHB_77, date16);
                    SetField(P_DEBABHB_78, date17);
                    SetField(P_DEBABHB_79, date18);
                    SetField(P_DEBABHB_80, date19);
                    SetField(P_DEBABHB_81, date20);
                    break;

                case 10:
                    SetField(P_DEBABHB_70, date10);
                    SetField(P_DEBABHB_71, date11);
                    SetField(P_DEBABHB_72, date12);
                    SetField(P_DEBABHB_73, date13);
                    SetField(P_DEBABHB_74, date14);
                    SetField(P_DEBABHB_75, date15);
                    SetField(P_DEBABHB_76, date16);
                    SetField(P_DEBABHB_77, date17);
                    SetField(P_DEBABHB_78, date18);
                    SetField(P_DEBABHB_79, date19);
                    SetField(P_DEBABHB_80, date20);
                    SetField(P_DEBABHB_81, date21);
                    break;

                case 11:
                    SetField(P_DEBABHB_70, date11);
                    SetField(P_DEBABHB_71, date12);
                    SetField(P_DEBABHB_72, date13);
                    SetField(P_DEBABHB_73, date14);
                    SetField(P_DEBABHB_74, date15);
                    SetField(P_DEBABHB_75, date16);
                    SetField(P_DEBABHB_76, date17);
                    SetField(P_DEBABHB_77, date18);
                    SetField(P_DEBABHB_78, date19);
                    SetField(P_DEBABHB_79, date20);
                    SetField(P_DEBABHB_80, date21);
                    SetField(P_DEBABHB_81, date22);
                    break;

                case 12:
                    SetField(P_DEBABHB_70, date12);
                    SetField(P_DEBABHB_71, date13);
                    SetField(P_DEBABHB_72, date14);
                    SetField(P_DEBABHB_73, date15);
                    SetField(P_DEBABHB_74, date16);
                    SetField(P_DEBABHB_75, date17);
                    SetField(P_DEBABHB_76, date18);
                    SetField(P_DEBABHB_77, date19);
                    SetField(P_DEBABHB_78, date20);
                    SetField(P_DEBABHB_79, date21);
                    SetField(P_DEBABHB_80, date22);
                    SetField(P_DEBABHB_81, date23);
                    break;
            }
            // Slots past the period length get the one-argument SetField, so the date rows match
            // the amount rows that SetBetalningsPlan trims the same way.
            for (int i = numberOfMonths; i < 12; i++)
            {
                SetField(P_DEBABHB_70 + i);
            }
        }

        /// <summary>
        /// Same layout with its own 23 literals. It is chosen outside P4 for every start year
        /// except the first literal year and the year after it.
        /// </summary>
        private void SetPreviousYearText(int month)
        {
            // These entries lie one schedule earlier than those of SetThisYearsBetalningsPlanText
            // and are kept separately.
            string date1 = "12 feb 2016";
            string date2 = "12 mar 2016";
            string date3 = "13 apr 2016";
            string date4 = "12 maj 2016";
            string date5 = "12 jun 2016";
            string date6 = "13 jul 2016";
            string date7 = "17 aug 2016";
            string date8 = "14 sep 2016";
            string date9 = "12 okt 2016";
            string date10 = "12 nov 2016";
            string date11 = "14 dec 2016";
            string date12 = "18 jan 2017";
            string date13 = "12 feb 2017";
            string date14 = "14 mar 2017";
            string date15 = "12 apr 2017";
            string date16 = "12 maj 2017";
            string date17 = "13 jun 2017";
            string date18 = "12 jul 2017";
            string date19 = "17 aug 2017";
            string date20 = "12 sep 2017";
            string date21 = "12 okt 2017";
            string date22 = "14 nov 2017";
            string date23 = "12 dec 2017";
            
            // Case n again writes entries n to n+11. Since month comes from DateTime.Month, no
            // default case is needed.
            switch (month)
            {
                case 1:
                    SetField(P_DEBABHB_70, date1);
                    SetField(P_DEBABHB_71, date2);
                    SetField(P_DEBABHB_72, date3);
                    SetField(P_DEBABHB_73, date4);
                    SetField(P_DEBABHB_74, date5);
                    SetField(P_DEBABHB_75, date6);
                    SetField(P_DEBABHB_76, date7);
                    SetField(P_DEBABHB_77, date8);
                    SetField(P_DEBABHB_78, date9);
                    SetField(P_DEBABHB_79, date10);
                    SetField(P_DEBABHB_80, date11);
                    SetField(P_DEBABHB_81, date12);
                    break;

                case 2:
                    SetField(P_DEBABHB_70, date2);
                    SetField(P_DEBABHB_71, date3);
                    SetField(P_DEBABHB_72, date4);
                    SetField(P_DEBABHB_73, date5);
                    SetField(P_DEBABHB_74, date6);
                    SetField(P_DEBABHB_75, date7);
                    SetField(P_DEBABHB_76, date8);
                    SetField(P_DEBABHB_77, date9);
                    SetField(P_DEBABHB_78, date10);
                    SetField(P_DEBABHB_79, date11);
                    SetField(P_DEBABHB_80, date12);
                    SetField(P_DEBABHB_81, date13);
                    break;

                case 3:
                    SetField(P_DEBABHB_70, date3);
                    SetField(P_DEBABHB_71, date4);
                    SetField(P_DEBABHB_72, date5);
                    SetField(P_DEBABHB_73, date6);
                    SetField(P_DEBABHB_74, date7);
                    SetField(P_DEBABHB_75, date8);
                    SetField(P_DEBABHB_76, date9);
                    SetField(P_DEBABHB_77, date10);
                    SetField(P_DEBABHB_78, date11);
                    SetField(P_DEBABHB_79, date12);
                    SetField(P_DEBABHB_80, date13);
                    SetField(P_DEBABHB_81, date14);
                    break;

                case 4:
                    SetField(P_DEBABHB_70, date4);
                    SetField(P_DEBABHB_71, date5);
                    SetField(P_DEBABHB_72, date6);
                    SetField(P_DEBABHB_73, date7);
                    SetField(P_DEBABHB_74, date8);
                    SetField(P_DEBABHB_75, date9);
                    SetField(P_DEBABHB_76, date10);
                    SetField(P_DEBABHB_77, date11);
                    SetField(P_DEBABHB_78, date12);
                    SetField(P_DEBABHB_79, date13);
                    SetField(P_DEBABHB_80, date14);
                    SetField(P_DEBABHB_81, date15);
                    break;

                case 5:
                    SetField(P_DEBABHB_70, date5);
                    SetField(P_DEBABHB_71, date6);
                    SetField(P_DEBABHB_72, date7);
                    SetField(P_DEBABHB_73, date8);
                    SetField(P_DEBABHB_74, date9);
                    SetField(P_DEBABHB_75, date10);
                    SetField(P_DEBABHB_76, date11);
                    SetField(P_DEBABHB_77, date12);
                    SetField(P_DEBABHB_78, date13);
                    SetField(P_DEBABHB_79, date14);
                    SetField(P_DEBABHB_80, date15);
                    SetField(P_DEBABHB_81, date16);
                    break;

                case 6:
                    SetField(P_DEBABHB_70, date6);
                    SetField(P_DEBABHB_71, date7);
                    SetField(P_DEBABHB_72, date8);
                    SetField(P_DEBABHB_73, date9);
                    SetField(P_DEBABHB_74, date10);
                    SetField(P_DEBABHB_75, date11);
                    SetField(P_DEBABHB_76, date12);
                    SetField(P_DEBABHB_77, date13);
                    SetField(P_DEBABHB_78, date14);
                    SetField(P_DEBABHB_79, date15);
                    SetField(P_DEBABHB_80, date16);
                    SetField(P_DEBABHB_81, date17);
                    break;

                case 7:
                    SetField(P_DEBABHB_70, date7);
                    SetField(P_DEBABHB_71, date8);
                    SetField(P_DEBABHB_72, date9);
                    SetField(P_DEBABHB_73, date10);
                    SetField(P_DEBABHB_74, date11);
                    SetField(P_DEBABHB_75, date12);
                    SetField(P_DEBABHB_76, date13);
                    SetField(P_DEBABHB_77, date14);
                    SetField(P_DEBABHB_78, date15);
                    SetField(P_DEBABHB_79, date16);
                    SetField(P_DEBABHB_80, date17);
                    SetField(P_DEBABHB_81, date18);
                    break;

                case 8:
                    SetField(P_DEBABHB_70, date8);
                    SetField(P_DEBABHB_71, date9);
                    SetField(P_DEBABHB_72, date10);
                    SetField(P_DEBABHB_73, date11);
                    SetField(P_DEBABHB_74, date12);
                    SetField(P_DEBABHB_75, date13);
                    SetField(P_DEBABHB_76, date14);
                    SetField(P_DEBABHB_77, date15);
                    SetField(P_DEBABHB_78, date16);
                    SetField(P_DEBABHB_79, date17);
                    SetField(P_DEBABHB_80, date18);
                    SetField(P_DEBABHB_81, date19);
                    break;

                case 9:
                    SetField(P_DEBABHB_70, date9);
                    SetField(P_DEBABHB_71, date10);
                    SetField(P_DEBABHB_72, date11);
                    SetField(P_DEBABHB_73, date12);
                    SetField(P_DEBABHB_74, date13);
                    SetField(P_DEBABHB_75, date14);
                    SetField(P_DEBABHB_76, date15);
                    SetField(P_DEBABHB_77, date16);
                    SetField(P_DEBABHB_78, date17);
                    SetField(P_DEBABHB_79, date18);
                    SetField(P_DEBABHB_80, date19);
                    SetField(P_DEBABHB_81, date20);
                    break;

                case 10:
                    SetField(P_DEBABHB_70, date10);
                    SetField(P_DEBABHB_71, date11);
                    SetField(P_DEBABHB_72, date12);
                    SetField(P_DEBABHB_73, date13);
                    SetField(P_DEBABHB_74, date14);
                    SetField(P_DEBABHB_75, date15);
                    SetField(P_DEBABHB_76, date16);
                    SetField(P_DEBABHB_77, date17);
                    SetField(P_DEBABHB_78, date18);
                    SetField(P_DEBABHB_79, date19);
                    SetField(P_DEBABHB_80, date20);
                    SetField(P_DEBABHB_81, date21);
                    break;

                case 11:
                    SetField(P_DEBABHB_70, date11);
                    SetField(P_DEBABHB_71, date12);
                    SetField(P_DEBABHB_72, date13);
                    SetField(P_DEBABHB_73, date14);
                    SetField(P_DEBABHB_74, date15);
                    SetField(P_DEBABHB_75, date16);
                    SetField(P_DEBABHB_76, date17);
                    SetField(P_DEBABHB_77, date18);
                    SetField(P_DEBABHB_78, date19);
                    SetField(P_DEBABHB_79, date20);
                    SetField(P_DEBABHB_80, date21);
                    SetField(P_DEBABHB_81, date22);
                    break;

                case 12:
                    SetField(P_DEBABHB_70, date12);
                    SetField(P_DEBABHB_71, date13);
                    SetField(P_DEBABHB_72, date14);
                    SetField(P_DEBABHB_73, date15);
                    SetField(P_DEBABHB_74, date16);
                    SetField(P_DEBABHB_75, date17);
                    SetField(P_DEBABHB_76, date18);
                    SetField(P_DEBABHB_77, date19);
                    SetField(P_DEBABHB_78, date20);
                    SetField(P_DEBABHB_79, date21);
                    SetField(P_DEBABHB_80, date22);
                    SetField(P_DEBABHB_81, date23);
                    break;
            }
            // Trims the written dates to numberOfMonths, as the other schedule methods do.
            for (int i = numberOfMonths; i < 12; i++)
            {
                SetField(P_DEBABHB_70 + i);
            }
        }
        
        /// <summary>
        /// Derives a type label for P_DEBABHB_91 from the client number with hyphens removed. Ten
        /// characters starting with 556 or 559 give one label. A leading 7 or 8 with a third
        /// character of 2 or above gives one of two others. A leading 9 gives a fourth. Any other
        /// value leaves P_DEBABHB_91 unchanged.
        /// </summary>
        private void SetOrganisationFromOrgNr()
        {
            // Hyphens are removed first, so a number typed with a separator still counts as ten
            // characters.
            string orgnr = WinSkattMain.Instance.BasInfo.PersonNo.Replace("-", "");
            
            if(orgnr != null)
            {
                // Only a ten-character number is examined; any other length gets no label.
                if(orgnr.Length == 10)
                {
                    // The checks run in order and return on the first match, so a number starting
                    // with 556 never reaches the later prefix tests.
                    if(orgnr.StartsWith("556") || orgnr.StartsWith("559"))
                    {
                        SetField(P_DEBABHB_91, "Aktiebolag");
                        return;
                    }
                    if(orgnr.StartsWith("7"))
                    {
                        // Index 2 is the third character, and int.Parse needs it to be a digit; a
                        // non-digit there makes it throw. A number beginning with 712 passes. One
                        // beginning with 702 fails and goes on to the later tests, none of which
                        // can match a leading 7.
                        if(int.Parse(orgnr[2].ToString()) >= 2)
                        {
                            SetField(P_DEBABHB_91, "Ekonomisk förening");
                            return;
                        }
                    }
                    // Same third-character rule as for a leading 7, applied to numbers starting
                    // with 8.
                    if(orgnr.StartsWith("8"))
                    {
                        if(int.Parse(orgnr[2].ToString()) >= 2)
                        {
                            SetField(P_DEBABHB_91, "Ideell förening/stiftelse");
                            return;
                        }
                    }
                    // A leading 9 needs no third-character check. This last test has no return
                    // because nothing follows it.
                    if (orgnr.StartsWith("9"))
                    {
                        SetField(P_DEBABHB_91, "Handelsbolag");
                    }
                }
            }
        }

        /// <summary>
        /// Returns the main form number that PreProcessForm switches on. A non-zero result from
        /// GetMainForm is used as is. Otherwise the calculation type decides, or, when
        /// Skatteberakning.Instance is null, the set of existing forms decides. Each choice has one
        /// number for period P4 and one for other periods.
        /// </summary>
        private long GetMainFormNo()
        {
            // A non-zero result here skips every fallback below.
            long formNo = GetMainForm();

            // When an instance exists but its typeOfBerakning is none of the six handled values,
            // formNo stays 0. The form-existence checks below are not tried, because they sit in
            // the else branch.
            if(Skatteberakning.Instance != null && formNo == 0)
            {
                // Each pair of enum values, plain and NY, maps to the same two numbers: 182 or
                // 135, 214 or 190, 217 or 140. The first of each pair is used when Period is P4.
                switch (Skatteberakning.Instance.typeOfBerakning)
                {
                    case Skatteberakning.TypeOfBerakning.Aktiebolag:
                    case Skatteberakning.TypeOfBerakning.AktiebolagNY:
                        // Period is read from the application instance here; P4 picks the first
                        // number of the pair.
                        if (WinSkattMain.Instance.Period == "P4")
                        {
                            formNo = 182;
                        }
                        else
                        {
                            formNo = 135;
                        }
                        break;
                    // Maps to the numbers of the group that reads P920 or P925.
                    case Skatteberakning.TypeOfBerakning.Stiftelse:
                    case Skatteberakning.TypeOfBerakning.StiftelseNY:
                        if (WinSkattMain.Instance.Period == "P4")
                        {
                            formNo = 214;
                        }
                        else
                        {
                            formNo = 190;
                        }
                        break;
                    // Maps to the numbers of the group that reads P370 or P375 and labels all
                    // three income rows.
                    case Skatteberakning.TypeOfBerakning.Handelsbolag:
                    case Skatteberakning.TypeOfBerakning.HandelsbolagNY:
                        if (WinSkattMain.Instance.Period == "P4")
                        {
                            formNo = 217;
                        }
                        else
                        {
                            formNo = 140;
                        }
                        break;
                    // Any other calculation type leaves formNo at 0.
                    default:
                        break;
                }
            }
            else if (formNo == 0)
            {
                // Without a calculation instance, the first form pair found decides, in the order
                // P905/P915, P920/P925, P370/P375. These are the pairs PreProcessForm then reads
                // for the resulting number. If none exists, 0 is returned.
                if (FormExist(P905.FormNo, 1) || FormExist(P915.FormNo, 1))
                {
                    if (WinSkattMain.Instance.Period == "P4")
                    {
                        formNo = 182;
                    }
                    else
                    {
                        formNo = 135;
                    }
                }
                else if (FormExist(P920.FormNo, 1) || FormExist(P925.FormNo, 1))
                {

                    // Same P4 rule as in the type-based mapping above.
                    if (WinSkattMain.Instance.Period == "P4")
                    {
                        formNo = 214;
                    }
                    else
                    {
                        formNo = 190;
                    }
                }
                else if (FormExist(P370.FormNo, 1) || FormExist(P375.FormNo, 1))
                {
                    // Same P4 rule for the last pair.
                    if (WinSkattMain.Instance.Period == "P4")
                    {
                        formNo = 217;
                    }
                    else
                    {
                        formNo = 140;
                    }
                }
            }
            

            // A result of 0 sends PreProcessForm to its default branch, which reads P905 or P915.
            return formNo;
        }
    }
}
