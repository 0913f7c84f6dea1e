/*
 * Adds warning messages to a shared list when a return's forms look inconsistent, picking which
 * forms to inspect from the main form number returned by GetMainForm. CheckForm2 handles main
 * forms 135 and 182, and CheckForm3 handles 190 and 214. Each does this through two mirrored
 * branches that run the same checks on different form and field numbers. CheckAvskrivningsbilagor
 * walks every instance of five attachment forms and warns about each one that has no link,
 * adjusting the help text to the main form. All three methods only append to messageList, so the
 * caller decides whether the list is cleared and in what order the methods run.
 */
using System;
using System.Collections.Generic;
using WinSkattMainClass;
using CoreMainForm;
using CoreTableModel;
using CoreCommonTypes;
using CoreSharedResources;
using CoreInfo;
using CoreFormModel;
using CoreWarningManager;

namespace WinSkattWarningManager
{
    public partial class WinSkattWarningManager : WarningManager
    {
        /// <summary>
        /// Runs five checks for main form 135 or 182; any other main form adds nothing. The 182
        /// branch repeats the 135 branch with 183 in place of 136, 216 in place of 137 and 182 in
        /// place of 135, so a change to one branch usually needs the same change in the other. Each
        /// check fills header, short message and long text, then adds one FormMessage that points
        /// at the form and field the user should look at.
        /// </summary>
        private static void CheckForm2(ref List<FormMessage> messageList)
        {
            string sHeader, sMessage, sText;
            // Read once, so every check in one call runs in the same branch.
            long form2_formNo = WinSkattMain.Instance.AnyForm.GetMainForm();
            if (form2_formNo == 135) //INK2
            {
                //PhellAG
                long form136First = 0;
                // First instance numbers of forms 136 and 137. A value of 0 means the form has no
                // instance and switches off every check below that needs it.
                long form137First = 0;
                form136First = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(136);
                form137First = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(137);
                // Warns when form 136 exists, field 136005018 is nonzero, and field 135000021 is 0
                // without being marked through IsShowZero. A zero the user has chosen to show
                // therefore suppresses the warning.
                if (form136First != 0 && WinSkattMain.Instance.AnyForm.GetField(136005018) != 0 && WinSkattMain.Instance.AnyForm.GetField(135000021) == 0 &&
                    !WinSkattMain.Instance.AnyForm.IsShowZero(135000021, 1))
                {
                    sHeader = "Varning";
                    sMessage = "Du har uppgett att du har personalkostnader i punkt 3.8 på R2\nmen du har inte angivit något underlag för särskild löneskatt i punkt 1.4 på\nInk2, underlaget ska även tas upp som övrig uppgift i punkt 4.21 på 2S.";
                    sText = "Du har uppgett att ni har personalkostnader i punkt 3.8 med " + FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(136005018)) + " kr.\n" +
                             "Det kan vara troligt att det finns pensionskostnader som\n" +
                             "du måste betala särskild löneskatt på.";
                    // Points the user at instance 1 of form 135 and field 135000021, where the
                    // missing amount is expected.
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(135, 1), 135000021));
                }

                //PhellAF
                if (FormatString.DoubleToBool(form137First) && (WinSkattMain.Instance.AnyForm.GetField(137000033, form137First) + WinSkattMain.Instance.AnyForm.GetField(137000034, form137First)
                    - WinSkattMain.Instance.AnyForm.GetField(137000032, form137First) - WinSkattMain.Instance.AnyForm.GetField(137000035, form137First)) < 0)
                {
                    // Reached when the first 137 instance exists and 137000033 + 137000034 -
                    // 137000032 - 137000035 is below zero. For example, 100 + 50 - 200 - 0 = -50
                    // warns, while a result of exactly 0 does not.
                    sHeader = "Varning";
                    sMessage = "Summan av beloppen vid 4.7 punkt c till och med f får inte vara negativ.";
                    sText = "Vid avyttring av delägarrätter får inte summan av beloppen vid 4.7 punkt c till och med f vara negativ. Aktiefållan träder in här.";
                    // This message points at instance 1 of form 137 even though the fields were
                    // read from form137First.
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(137, 1), 137000035));
                }

                //3.67
                if (FormatString.DoubleToBool(form137First) && WinSkattMain.Instance.AnyForm.GetField(137000915, form137First) > 0 &&
                    WinSkattMain.Instance.AnyForm.GetField(137000028, form137First) < CTMath.RoundDown(WinSkattMain.Instance.AnyForm.GetField(137000115, form137First) * 0.1))
                {
                    // Reached when 137000915 is positive and 137000028 is below a tenth of
                    // 137000115 after CTMath.RoundDown. For 137000115 = 12340 the limit is 1234,
                    // so 1000 in 137000028 warns and 1234 does not.
                    sHeader = "Varning";
                    sMessage = "Du har inte tagit upp tillräckligt stort belopp vid 4.6 d";
                    // The limit is computed again with the same expression, so the amount shown
                    // matches the one tested.
                    sText = "Du har angivit att det var en negativ JAU 1 januari 2010 på ägda andelar i handelsbolag på " + FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(137000115, form137First)) + " kr.\n" +
                             "Du måste ta upp en intäkt på minst " + FormatString.DoubleToString(CTMath.RoundDown(WinSkattMain.Instance.AnyForm.GetField(137000115, form137First) * 0.1)) + " kr" +
                             " (en tiondel av den negativa JAU) vid punkten 4.6 d";
                    // Unlike the sign check above, this message points at instance form137First
                    // rather than instance 1.
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(137, form137First), 137000028));
                }


                //Ackord
                if (FormatString.DoubleToBool(form137First) && WinSkattMain.Instance.AnyForm.GetField(137000064, form137First) > 0 &&
                    WinSkattMain.Instance.AnyForm.GetField(137000021, form137First) != 0 && WinSkattMain.Instance.AnyForm.GetField(137000065, form137First) == 0)
                {
                    // Warns when 137000064 is positive, 137000021 is nonzero and 137000065 is
                    // exactly 0. Any nonzero value in 137000065, including a negative one,
                    // silences it.
                    sHeader = "Varning";
                    sMessage = "Du har ackordsvinst vid kod 4.5 a och inrullat underskott";
                    sText = "Vid ackord utan konkurs medges inte avdrag för underskott till den del det\n" +
                            "motsvarar skulder som fallit bort genom ackordet. Det beskattningsår som bolaget fått ackord reduceras därför\n" +
                            "avdrag för underskott från tidigare år med ett belopp motsvarande ackordsvinsten.";
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(137, form137First), 137000065));
                }

                //OavskriftFinAnlTill
                if (FormatString.DoubleToBool(form137First) && FormatString.DoubleToBool(form136First) &&
                    (WinSkattMain.Instance.AnyForm.GetField(137000013, form137First) == 0) && (WinSkattMain.Instance.AnyForm.GetField(136005041, form137First) != 0))
                {
                    // Reached when both first instances exist, 137000013 is 0 and 136005041 is
                    // nonzero. The amount is concatenated directly, so it uses default double
                    // formatting rather than FormatString.DoubleToString.
                    sHeader = "Varning";
                    sMessage = "Du har uppgett att du har nedskrivningar av finansiella anläggningstillgångar och\nkortfristiga placeringar i punkt 3.16 på R2 med " + WinSkattMain.Instance.AnyForm.GetField(136005041, form137First) + " kr.\nDet kan vara troligt att det måste återföras som en ej avdragsgill kostnad.";
                    sText = "Du har uppgett att du har nedskrivningar av finansiella anläggningstillgångar och\nkortfristiga placeringar i punkt 3.16 på R2 men du har inte återfört några bokförda kostnader\nsom inte ska dras av under nedskrivning av finasiella tillgångar i punkt 4.3b på 2S.";
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(137, form137First), 137000013));
                }

                // Stays 0 when form 136 has no instance, which also fails the > 0 test below.
                double ingFondYtUtgFondYtAvs = 0;
                if (form136First != 0)
                {
                    // Derived as 136000070 - 136005048 + 136005047. For example, 1000 - 300 + 200
                    // = 900, and that 900 is quoted in the warning text.
                    ingFondYtUtgFondYtAvs = WinSkattMain.Instance.AnyForm.GetField(136000070) - WinSkattMain.Instance.AnyForm.GetField(136005048) + WinSkattMain.Instance.AnyForm.GetField(136005047);
                }
                //PeriodiseringsfondKoppla
                if (form136First != 0 && ingFondYtUtgFondYtAvs > 0 && form137First != 0 && WinSkattMain.Instance.AnyForm.EmptyField(137000006, 1) && !WinSkattMain.Instance.AnyForm.IsShowZero(137000006, 1))
                {
                    // Warns only for a positive derived amount while 137000006 on instance 1 is
                    // empty and not marked to show zero. A user who enters or shows a 0 there gets
                    // no warning.
                    sHeader = "Varning";
                    sMessage = "Du har inget underlag för schablonintäkt på periodiseringsfond angivet på blankett 2S";
                    sText = "Med utgångspunkt från din utgående periodiseringsfond och de avsättningar/återföringar som finns på R2, bör du ha haft en ingående periodiseringsfond på " + ingFondYtUtgFondYtAvs + " kr";
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(137, 1), 137000006));
                }
            }
            else if (form2_formNo == 182) //INK4
            {
                long form183First = 0;
                // Same role as form136First and form137First, for forms 183 and 216.
                long form216First = 0;
                form183First = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(183);
                form216First = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(216);
                //PhellAG
                if (form183First != 0 && WinSkattMain.Instance.AnyForm.GetField(183005018) != 0 && WinSkattMain.Instance.AnyForm.GetField(182000021) == 0
                    && !WinSkattMain.Instance.AnyForm.IsShowZero(182000021, 1))
                {
                    // Same test as the 135 branch, on 183005018 and 182000021; the message text is
                    // identical to that branch.
                    sHeader = "Varning";
                    sMessage = "Du har uppgett att du har personalkostnader i punkt 3.8 på R2\nmen du har inte angivit något underlag för särskild löneskatt i punkt 1.4 på\nInk2, underlaget ska även tas upp som övrig uppgift i punkt 4.21 på 2S.";
                    sText = "Du har uppgett att ni har personalkostnader i punkt 3.8 med " + FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(183005018)) + " kr.\n" +
                             "Det kan vara troligt att det finns pensionskostnader som\n" +
                             "du måste betala särskild löneskatt på.";
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(182, 1), 182000021));
                }

                //PhellAF
                if (FormatString.DoubleToBool(form216First) && (WinSkattMain.Instance.AnyForm.GetField(216000033, form216First) + WinSkattMain.Instance.AnyForm.GetField(216000034, form216First)
                    - WinSkattMain.Instance.AnyForm.GetField(216000032, form216First) - WinSkattMain.Instance.AnyForm.GetField(216000035, form216First)) < 0)
                {
                    // Same sign test as the 137 branch, on fields 216000032 to 216000035; 0 + 0 -
                    // 10 - 0 = -10 warns.
                    sHeader = "Varning";
                    sMessage = "Summan av beloppen vid 4.7 punkt c till och med f får inte vara negativ.";
                    sText = "Vid avyttring av delägarrätter får inte summan av beloppen vid 4.7 punkt c till och med f vara negativ. Aktiefållan träder in här.";
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(216, 1), 216000035));
                }

                //3.67
                if (FormatString.DoubleToBool(form216First) && WinSkattMain.Instance.AnyForm.GetField(216000915, form216First) > 0 &&
                    WinSkattMain.Instance.AnyForm.GetField(216000028, form216First) < CTMath.RoundDown(WinSkattMain.Instance.AnyForm.GetField(216000115, form216First) * 0.1))
                {
                    // Same tenth-of-amount test, on 216000115 and 216000028. A value of 5000 gives
                    // a limit of 500.
                    sHeader = "Varning";
                    sMessage = "Du har inte tagit upp tillräckligt stort belopp vid 4.6 d";
                    sText = "Du har angivit att det var en negativ JAU 1 januari 2010 på ägda andelar i handelsbolag på " + FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(216000115, form216First)) + " kr.\n" +
                             "Du måste ta upp en intäkt på minst " + FormatString.DoubleToString(CTMath.RoundDown(WinSkattMain.Instance.AnyForm.GetField(216000115, form216First) * 0.1)) + " kr" +
                             " (en tiondel av den negativa JAU) vid punkten 4.6 d";
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(216, form216First), 216000028));
                }


                //Ackord
                if (FormatString.DoubleToBool(form216First) && WinSkattMain.Instance.AnyForm.GetField(216000064, form216First) > 0 &&
                    WinSkattMain.Instance.AnyForm.GetField(216000021, form216First) != 0 && WinSkattMain.Instance.AnyForm.GetField(216000065, form216First) == 0)
                {
                    // Mirrors the 137 check on 216000064, 216000021 and 216000065.
                    sHeader = "Varning";
                    sMessage = "Du har ackordsvinst vid kod 4.5 a och inrullat underskott";
                    sText = "Vid ackord utan konkurs medges inte avdrag för underskott till den del det\n" +
                            "motsvarar skulder som fallit bort genom ackordet. Det beskattningsår som bolaget fått ackord reduceras därför\n" +
                            "avdrag för underskott från tidigare år med ett belopp motsvarande ackordsvinsten.";
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(216, form216First), 216000065));
                }

                //OavskriftFinAnlTill
                if (FormatString.DoubleToBool(form216First) && FormatString.DoubleToBool(form183First) &&
                    (WinSkattMain.Instance.AnyForm.GetField(216000013, form216First) == 0) && (WinSkattMain.Instance.AnyForm.GetField(183005041, form216First) != 0))
                {
                    // Mirrors the 137 check with 216000013 and 183005041, again reading with the
                    // 216 instance number.
                    sHeader = "Varning";
                    sMessage = "Du har uppgett att du har nedskrivningar av finansiella anläggningstillgångar och\nkortfristiga placeringar i punkt 3.16 på R2 med " + WinSkattMain.Instance.AnyForm.GetField(183005041, form216First) + " kr.\nDet kan vara troligt att det måste återföras som en ej avdragsgill kostnad.";
                    sText = "Du har uppgett att du har nedskrivningar av finansiella anläggningstillgångar och\nkortfristiga placeringar i punkt 3.16 på R2 men du har inte återfört några bokförda kostnader\nsom inte ska dras av under nedskrivning av finasiella tillgångar i punkt 4.3b på 2S.";
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(216, form216First), 216000013));
                }

                double ingFondYtUtgFondYtAvs = 0;
                if (form183First != 0)
                {
                    // Same derivation as for form 136, using the matching 183 fields.
                    ingFondYtUtgFondYtAvs = WinSkattMain.Instance.AnyForm.GetField(183000070) - WinSkattMain.Instance.AnyForm.GetField(183005048) + WinSkattMain.Instance.AnyForm.GetField(183005047);
                }
                //PeriodiseringsfondKoppla
                if (form183First != 0 && ingFondYtUtgFondYtAvs > 0 && form216First != 0 && WinSkattMain.Instance.AnyForm.EmptyField(216000006, 1) && !WinSkattMain.Instance.AnyForm.IsShowZero(216000006, 1))
                {
                    // Shown only under the same empty-and-not-shown-zero rule, here for 216000006
                    // on instance 1.
                    sHeader = "Varning";
                    sMessage = "Du har inget underlag för schablonintäkt på periodiseringsfond angivet på blankett 2S";
                    sText = "Med utgångspunkt från din utgående periodiseringsfond och de avsättningar/återföringar som finns på R2, bör du ha haft en ingående periodiseringsfond på " + ingFondYtUtgFondYtAvs + " kr";
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(216, 1), 216000006));
                }
            }
        }

        /// <summary>
        /// Warns once for each instance of forms 510, 515, 525, 330 and 110 whose HasLink is false.
        /// Forms are visited in list order. Within a form, instances run from GetFirstMultNo
        /// through GetNextMultNo until it returns 0. twoSExist decides whether the text may name a
        /// target form to link to.
        /// </summary>
        private static void CheckAvskrivningsbilagor(ref List<FormMessage> messageList)
        {
            string sHeader, sMessage, sText;
            long formNo = 0;
            long formIndex = 0;
            long mainFormNo = WinSkattMain.Instance.AnyForm.GetMainForm();
            bool twoSExist = false;
            // The order here sets the order of the warnings. Adding a number extends the scan to
            // that form.
            List<long> avskrForms = new List<long>();
            avskrForms.Add(510);
            avskrForms.Add(515);
            avskrForms.Add(525);
            avskrForms.Add(330);
            avskrForms.Add(110); //11K traktor

            // Maps each main form to the form whose instance 1 must exist before link hints are
            // given: 135 to 137, 190 to 202, 182 to 216 and 214 to 212. Any other main form leaves
            // twoSExist false, so only the plain texts are used.
            if (mainFormNo == 135)
            {
                twoSExist = WinSkattMain.Instance.AnyForm.FormExist(137, 1);
            }
            else if (mainFormNo == 190)
            {
                twoSExist = WinSkattMain.Instance.AnyForm.FormExist(202, 1);
            }
            else if (mainFormNo == 182)
            {
                twoSExist = WinSkattMain.Instance.AnyForm.FormExist(216, 1);
            }
            else if (mainFormNo == 214)
            {
                twoSExist = WinSkattMain.Instance.AnyForm.FormExist(212, 1);
            }

            for (int i = 0; i < avskrForms.Count; i++)
            {
                formNo = avskrForms[i];
                // A form whose first instance does not exist is skipped entirely, so it adds no
                // warnings.
                if (WinSkattMain.Instance.AnyForm.FormExist(formNo, WinSkattMain.Instance.FormModel.GetFirstMultNo(formNo)))
                {
                    formIndex = WinSkattMain.Instance.FormModel.GetFirstMultNo(formNo);
                    while (formIndex != 0)
                    {
                        if (!WinSkattMain.Instance.FormModel.GetForm(formNo, formIndex).HasLink())
                        {
                            // The display name is the worksheet name with every "P_" removed; it
                            // appears in both the message and the text.
                            string avskWorkSheetName = ApplicationInfo.FormInfo.GetWorksheetName(formNo).Replace("P_", "");
                            // Default long text. It is kept whenever no branch below replaces it,
                            // as for form 110 or when twoSExist is false.
                            sText = avskWorkSheetName + " är okopplad";
                            // Forms 510, 515 and 330 additionally show the text of a control on
                            // the same instance when the target form exists.
                            if ((formNo == 510 || formNo == 515 || formNo == 330) && twoSExist)
                            {
                                // The control number comes from MakeControlNo with formNo * 1000
                                // and 8; for formNo 510 the first argument is 510000.
                                long feltecken8 = CoreMainForm.MainForm.MakeControlNo(formNo * 1000, 8);
                                string fieldValString = WinSkattMain.Instance.AnyForm.GetXField(feltecken8, formIndex);
                                // An empty value gives the plain message; otherwise the value is
                                // appended in parentheses. Instance 1 omits its number, so the
                                // first form reads "Name är okopplad" and instance 2 reads "Name -
                                // 2 är okopplad".
                                if (fieldValString.Length == 0)
                                {
                                    sMessage = avskWorkSheetName + " är okopplad";
                                    if (formIndex != 1)
                                    {sMessage = avskWorkSheetName + " - " + formIndex + " är okopplad";}
                                }
                                else
                                {
                                    sMessage = avskWorkSheetName + " är okopplad (" + fieldValString + ")";
                                    if (formIndex != 1)
                                    { sMessage = avskWorkSheetName + " - " + formIndex + " är okopplad (" + fieldValString + ")"; }
                                }                                

                                // twoSExist can only be true for main forms 135, 182, 190 and 214,
                                // so one of these two texts always replaces the default here.
                                if ((mainFormNo == 135) || (mainFormNo == 182))
                                {
                                    sText = "Koppla " + avskWorkSheetName + " genom att dra och släppa den på INK2S." +
                                              "\nVärdeminskningsavdragen för byggnader förs över från " + avskWorkSheetName + " till INK2S 4.17";
                                }
                                else if ((mainFormNo == 190) || (mainFormNo == 214))
                                {
                                    sText = "Koppla " + avskWorkSheetName + " genom att dra och släppa den på INK3S." +
                                              "\nVärdeminskningsavdragen för byggnader förs över från " + avskWorkSheetName + " till INK3S 7.11";
                                }
                            }
                            else if (formNo == 525 && twoSExist)
                            {
                                // Same split by main form for form 525, which names a different
                                // target point on INK2S or INK3S.
                                if ((mainFormNo == 135) || (mainFormNo == 182))
                                {
                                    sText = "Koppla 1150 genom att dra och släppa den på INK2S." +
                                           "\nVärdeminskningsavdragen för markanläggningar förs över från 1150 till INK2S 4.18";
                                }
                                else if ((mainFormNo == 190) || (mainFormNo == 214))
                                {
                                    sText = "Koppla 1150 genom att dra och släppa den på INK3S." +
                                              "\nVärdeminskningsavdragen för markanläggningar förs över från 1150 till INK3S 7.12";
                                }

                                sMessage = avskWorkSheetName + " är okopplad";
                                if (formIndex != 1)
                                { sMessage = avskWorkSheetName + " - " + formIndex + " är okopplad"; }
                            }
                            else
                            {
                                // Form 110, and the other forms when twoSExist is false, get only
                                // the plain message with the default text.
                                sMessage = avskWorkSheetName + " är okopplad";
                                if (formIndex != 1)
                                { sMessage = avskWorkSheetName + " - " + formIndex + " är okopplad"; }
                            }
                            sHeader = "Varning";
                            // Passes 0 in the field position, where the other checks pass a field
                            // number.
                            messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, formIndex), 0));
                        }

                        // Advances before the loop test; a 0 result ends the walk over this form.
                        formIndex = WinSkattMain.Instance.FormModel.GetNextMultNo(formNo, formIndex);

                    }//while (formIndex != 0)

                }

            }//for (int i = 0; i < avskrForms.Count; i++)

        }

        /// <summary>
        /// Runs three checks for main form 190 or 214; any other main form adds nothing. The 214
        /// branch repeats the 190 branch using forms 212, 194, 213 and 242 instead of 202, 191, 203
        /// and 250. formNo and formIndex are reused from check to check, so each check sets both
        /// before reading.
        /// </summary>
        private static void CheckForm3(ref List<FormMessage> messageList)
        {
            string sHeader, sMessage, sText;
            long formNo = 0;
            long formIndex = 0;
            long mainFormNo = WinSkattMain.Instance.AnyForm.GetMainForm();
            if (mainFormNo == 190) //INK3
            {
                //2S, 3.67
                formNo = 202;
                formIndex = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo);
                // Same tenth-of-amount test as in CheckForm2, here on 202000035 and 202000032. A
                // value of 8000 in 202000035 gives a limit of 800.
                if (formIndex != 0 && WinSkattMain.Instance.AnyForm.GetField(202000915, formIndex) > 0 &&
                    WinSkattMain.Instance.AnyForm.GetField(202000032, formIndex) < CTMath.RoundDown(WinSkattMain.Instance.AnyForm.GetField(202000035, formIndex) * 0.1))
                {
                    sHeader = "Varning";
                    sMessage = "Du har inte tagit upp tillräckligt stort belopp vid 7.5 b";
                    sText = "Du har angivit att det var en negativ JAU 1 januari 2010 på ägda andelar i handelsbolag på " + FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(202000035, formIndex)) + " kr.\n" +
                             "Du måste ta upp en intäkt på minst " + FormatString.DoubleToString(CTMath.RoundDown(WinSkattMain.Instance.AnyForm.GetField(202000035, formIndex) * 0.1)) + " kr" +
                             " (en tiondel av den negativa JAU) vid punkten 7.5 b";
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, formIndex), 202000032));
                }

                //R3, PhellSaldo
                formNo = 191;
                formIndex = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo);
                // Warns only when 191005027 is above 2000, so exactly 2000 does not warn, and only
                // when 190000036 is exactly 0. Both reads use the instance number found for form
                // 191.
                if (formIndex != 0 && WinSkattMain.Instance.AnyForm.GetField(191005027, formIndex) > 2000 &&
                    WinSkattMain.Instance.AnyForm.GetField(190000036, formIndex) == 0)
                {
                    sHeader = "Varning";
                    sMessage = "Du har angett att det finns personalkostnader på R3 men inget underlag för löneskatt finns på INK3.";
                    // This amount is read without an instance number and with default double
                    // formatting.
                    sText = "På blankett R3 finns personalkostnader med " +
                            WinSkattMain.Instance.AnyForm.GetField(191005027) + " kr.\n" +
                            "Inget underlag för löneskatt finns dock upptaget på INK3 vid punkt 1.3.\n" +
                            "Om det finns pensionskostnader som det ska betalas löneskatt på måste du korrigera detta.";
                    // Points at form 190 with the instance number found for form 191.
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(190, formIndex), 190000036));
                }

                //3K uppskov
                formNo = 203;
                // Every instance of this form adds to the sum that is compared against the first
                // 203 instance.
                long formNo2 = 250;
                formIndex = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo);
                long formIndex2 = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo2);
                // Runs only when both forms have at least one instance.
                if (formIndex != 0 && formIndex2 != 0)
                {
                    // Only the first 203 instance is compared; further 203 instances are not read.
                    double uppskovI3KSum = WinSkattMain.Instance.AnyForm.GetField(203000038, formIndex);
                    double uppskovN4KSum = 0;
                    // Adds fields 250000112 and 250000152 of each 250 instance. Two instances
                    // holding 5000 and 0, then 2000 and 1000, give a sum of 8000.
                    while (formIndex2 != 0)
                    {
                        uppskovN4KSum = uppskovN4KSum + WinSkattMain.Instance.AnyForm.GetField(250000112, formIndex2);
                        uppskovN4KSum = uppskovN4KSum + WinSkattMain.Instance.AnyForm.GetField(250000152, formIndex2);
                        formIndex2 = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(formNo2, formIndex2);
                    }

                    // With that 8000 sum, 6000 in 203000038 warns and 8000 does not. The nonzero
                    // test stops a negative 203000038 from warning when the 250 sum is 0.
                    if (uppskovI3KSum < uppskovN4KSum && uppskovN4KSum != 0)
                    {
                        sHeader = "Varning";
                        sMessage = "Återfört uppskov på blankett 3K saknas eller är mindre än värdet på N4";
                        // Both sums are concatenated with default double formatting.
                        sText = "På blankett N4 har du " + uppskovN4KSum + " kr som du normalt ska återföra på blankett 3K vid punkten 2.8." + "\n" +
                                "Där finns nu " + uppskovI3KSum + " kr. Kontrollera att detta är korrekt";
                        messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, formIndex), 203000038));
                    }
                }
            }
            else if (mainFormNo == 214) //INK3
            {
                //2S, 3.67
                formNo = 212;
                // Same test as the 202 block, on 212000035 and 212000032.
                formIndex = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo);
                if (formIndex != 0 && WinSkattMain.Instance.AnyForm.GetField(212000915, formIndex) > 0 &&
                    WinSkattMain.Instance.AnyForm.GetField(212000032, formIndex) < CTMath.RoundDown(WinSkattMain.Instance.AnyForm.GetField(212000035, formIndex) * 0.1))
                {
                    sHeader = "Varning";
                    sMessage = "Du har inte tagit upp tillräckligt stort belopp vid 7.5 b";
                    sText = "Du har angivit att det var en negativ JAU 1 januari 2010 på ägda andelar i handelsbolag på " + FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(212000035, formIndex)) + " kr.\n" +
                             "Du måste ta upp en intäkt på minst " + FormatString.DoubleToString(CTMath.RoundDown(WinSkattMain.Instance.AnyForm.GetField(212000035, formIndex) * 0.1)) + " kr" +
                             " (en tiondel av den negativa JAU) vid punkten 7.5 b";
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, formIndex), 212000032));
                }

                //R3, PhellSaldo
                formNo = 194;
                formIndex = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo);
                // Same rule as for form 191: 194005027 must be above 2000 and 214000036 exactly 0.
                if (formIndex != 0 && WinSkattMain.Instance.AnyForm.GetField(194005027, formIndex) > 2000 &&
                    WinSkattMain.Instance.AnyForm.GetField(214000036, formIndex) == 0)
                {
                    sHeader = "Varning";
                    sMessage = "Du har angett att det finns personalkostnader på R3 men inget underlag för löneskatt finns på INK3.";
                    sText = "På blankett R3 finns personalkostnader med " +
                            WinSkattMain.Instance.AnyForm.GetField(194005027) + " kr.\n" +
                            "Inget underlag för löneskatt finns dock upptaget på INK3 vid punkt 1.3.\n" +
                            "Om det finns pensionskostnader som det ska betalas löneskatt på måste du korrigera detta.";
                    messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(214, formIndex), 214000036));
                }

                //3K uppskov
                formNo = 213;
                long formNo2 = 242;
                formIndex = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo);
                long formIndex2 = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo2);
                if (formIndex != 0 && formIndex2 != 0)
                {
                    // Compared against every instance of form 242, summed the same way as form 250
                    // above.
                    double uppskovI3KSum = WinSkattMain.Instance.AnyForm.GetField(213000038, formIndex);
                    double uppskovN4KSum = 0;
                    while (formIndex2 != 0)
                    {
                        // Fields 242000112 and 242000152 play the roles of 250000112 and
                        // 250000152.
                        uppskovN4KSum = uppskovN4KSum + WinSkattMain.Instance.AnyForm.GetField(242000112, formIndex2);
                        uppskovN4KSum = uppskovN4KSum + WinSkattMain.Instance.AnyForm.GetField(242000152, formIndex2);
                        formIndex2 = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(formNo2, formIndex2);
                    }

                    // Same comparison and zero-sum guard as the 190 branch.
                    if (uppskovI3KSum < uppskovN4KSum && uppskovN4KSum != 0)
                    {
                        sHeader = "Varning";
                        sMessage = "Återfört uppskov på blankett 3K saknas eller är mindre än värdet på N4";
                        sText = "På blankett N4 har du " + uppskovN4KSum + " kr som du normalt ska återföra på blankett 3K vid punkten 2.8." + "\n" +
                                "Där finns nu " + uppskovI3KSum + " kr. Kontrollera att detta är korrekt";
                        messageList.Add(new FormMessage(sHeader, sMessage, sText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, formIndex), 213000038));
                    }
                }
            }
        }

    }
}
