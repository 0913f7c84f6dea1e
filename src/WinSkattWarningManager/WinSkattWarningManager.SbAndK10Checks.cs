/*
 * Tax-return consistency checks that read field values from the WinSkattMain.Instance.AnyForm
 * singleton and append FormMessage entries to the list passed by ref; each method only adds to the
 * list and never removes from it. A message carries a type ("Varning", "Fel" or "Tips"), a text, a
 * help text, the form to open (or null) and the field to focus. Fields are addressed by a number
 * whose leading digits are the form number, together with an instance number. Forms that can occur
 * several times are walked from GetFirstMultNoInForm through GetNextMultNoInForm until that
 * returns 0. The methods keep no state of their own, so apart from the order of the messages they
 * can run in any order.
 */
using System;
using System.IO.Compression;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using CoreMain;
using CoreSharedResources;
using CoreWarningManager;
using CoreCommonTypes;
using CoreEventManager;
using CoreFormModel;
using CoreInfo;
using WinSkattMainClass;
using CoreUtilities;
using CoreTableModel;
using CommonWinSkattFunctions;

namespace WinSkattWarningManager {
    public partial class WinSkattWarningManager : WarningManager {
        /// <summary>
        /// For every instance of form 266, adds one warning per instance whose field 266000492 is
        /// nonzero, each pointing the user at field 266000091 on that same instance.
        /// </summary>
        private void CheckRU(ref List<FormMessage> messageList) {
            // The walk below only begins when the first instance exists; it ends when
            // GetNextMultNoInForm returns 0.
            if (WinSkattMain.Instance.AnyForm.FormExist(266, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(266))) {
                string tmpMessageType;
                string tmpMessage;
                string tmpHelpText;

                long tmpMultNoInForm = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(266);

                while (tmpMultNoInForm != 0) {
                    if (WinSkattMain.Instance.AnyForm.GetField(266000492, tmpMultNoInForm) != 0) {
                        tmpMessageType = "Varning";
                        tmpMessage = "På bilaga RU har det automatiskt beräknats avdragen preliminär skatt på schablonintäkterna.\nDetta har nu ändrats.";
                        tmpHelpText = "Den avdragna preliminära skatten som tidigare beräknades på schablointäkterna har nu tagits bort.\nKontrollera så att du har rätt värden i dialogen \"Prel. skatt besk 2017\" och på RU-bilagan.";

                        // The target form is fetched with the current instance number, so each
                        // message opens the instance that triggered it.
                        messageList.Add(new FormMessage(tmpMessageType, tmpMessage, tmpHelpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(266, tmpMultNoInForm), 266000091));
                    }
                    tmpMultNoInForm = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(266, tmpMultNoInForm);
                }
            }
        }

        /// <summary>
        /// For each instance of form 650, compares field 650000139 with the sum of field 187005062
        /// on form 187 instance 1 and field 196000026 over all instances of form 196; a smaller 650
        /// value gives a warning. It runs only if form 650 exists and at least one of forms 187 and
        /// 196 does.
        /// </summary>
        private void CheckAretsAvdragPaBPN(ref List<FormMessage> messageList) {
            string tmpMessageType;
            string tmpMessage;
            string tmpHelpText;

            // Form 187 is read only as instance 1, while form 196 may have several instances and
            // is summed in the inner loop.
            bool NEFormMade = WinSkattMain.Instance.AnyForm.FormExist(187, 1);
            bool N3AFormMade = WinSkattMain.Instance.AnyForm.FormExist(196, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(196));
            if (WinSkattMain.Instance.AnyForm.FormExist(650, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(650)) && (NEFormMade || N3AFormMade)) {
                long tmpMultNoInForm = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(650);
                long tmpMultNoInForm2 = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(196);
                double tmpDecrementAnnualMaintAfterFormerExp = 0.0;
                double tmpDecrementAnnualMaintAmount = 0.0;

                // Check if user has exceeded his quota: decrement annual maintenance >/< Annual decrement must
                while (tmpMultNoInForm != 0) {
                    // The sum is reset and the 196 walk restarted from its first instance on each
                    // outer pass, so every 650 instance is compared with the full total rather
                    // than a running sum. Example: 3000 from form 187 plus two 196 instances of
                    // 2000 and 1000 gives 6000; a 650 value of 5000 warns, 6000 does not.
                    tmpDecrementAnnualMaintAmount = 0.0;
                    tmpMultNoInForm2 = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(196);
                    tmpDecrementAnnualMaintAfterFormerExp = WinSkattMain.Instance.AnyForm.GetField(650000139, tmpMultNoInForm);
                    if (NEFormMade)
                        tmpDecrementAnnualMaintAmount += WinSkattMain.Instance.AnyForm.GetField(187005062, 1);
                    while (tmpMultNoInForm2 != 0) {
                        tmpDecrementAnnualMaintAmount += WinSkattMain.Instance.AnyForm.GetField(196000026, tmpMultNoInForm2);
                        tmpMultNoInForm2 = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(196, tmpMultNoInForm2);
                    }

                    // Check if the amount is bigger than the allowed for this event area
                    if (tmpDecrementAnnualMaintAfterFormerExp < tmpDecrementAnnualMaintAmount) {
                        tmpMessageType = "Varning";
                        tmpMessage = "Årets avdrag på BPN understiger de sammanlagda beloppen i ruta R38 på NE och 23 på N3A";
                        tmpHelpText = "";
                        messageList.Add(new FormMessage(tmpMessageType, tmpMessage, tmpHelpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(650, 1), 650000139));
                    }

                    // Get next form
                    tmpMultNoInForm = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(650, tmpMultNoInForm);
                }
            }
        }

        /// <summary>
        /// Checks the pensioner reduction of the property fee, unused tax reduction, early retirement pension
        /// and the number of distribution years.
        /// </summary>
        /// <param name="messageList">Taxpayer message list</param>
        private void CheckSB(ref List<FormMessage> messageList) {
            string messageType;
            string message;
            string helpText;

            // The checks in this block need form 900 instance 1 and a main form of 102; the form
            // 910 block further down tests the main form on its own, so it can add its message
            // even when form 900 is absent.
            if (WinSkattMain.Instance.AnyForm.FormExist(900, 1) && WinSkattMain.Instance.AnyForm.GetMainForm() == 102) {
                if (WinSkattMain.Instance.AnyForm.IsPensionar("")) {
                    // The reduction test needs a pensioner with checkbox 102000930 or 102000931
                    // ticked and checkbox 102000035 not ticked; the warning suggests ticking that
                    // box, so it stops appearing once the box is set.
                    if (WinSkattMain.Instance.AnyForm.IsXSet(102000930, 1) || WinSkattMain.Instance.AnyForm.IsXSet(102000931, 1)) {
                        if (!WinSkattMain.Instance.AnyForm.IsXSet(102000035, 1)) {
                            double fastighetsAvgiftProcent, pensionFastighetAvgiftProcent, areaWithfastighetsprocentenProcentenTMaxBelopp, fastighetsAvgiftReduktion;

                            // A zero here is treated as a multiplier of 1, so an empty field
                            // leaves the cap below unscaled instead of making it zero.
                            fastighetsAvgiftProcent = WinSkattMain.Instance.AnyForm.GetField(900000133, 1);
                            if (fastighetsAvgiftProcent == 0.0)
                                fastighetsAvgiftProcent = 1.0;

                            // The constant is rounded to four decimals before use, and the
                            // threshold on the next line is 2800 times the rounded value; the
                            // computed reduction must exceed that threshold for the warning.
                            pensionFastighetAvgiftProcent = 1.0926829268292684;
                            pensionFastighetAvgiftProcent = CTMath.RoundDecimals(4, pensionFastighetAvgiftProcent);

                            double fastighetAvgiftKostnadHalvaFormanProcentGrundAvdragBelopp = 2800.0 * pensionFastighetAvgiftProcent;
                            // The cap is built by scaling a rounded-down constant by 6000,
                            // rounding that down to a whole amount, dividing by the 0.0075 rate
                            // and rounding up, so the 0.75 % rate applied to the cap gives back
                            // roughly that whole amount.
                            areaWithfastighetsprocentenProcentenTMaxBelopp = CTMath.RoundUp(CTMath.RoundDown(CTMath.RoundDecimalsDown(4, 1.28125) * 6000.0) / 0.0075);
                            fastighetsAvgiftReduktion = 0.0;

                            // Because of the else, a ticked 102000930 takes precedence; the 0.375
                            // % branch is used only when 102000930 is not ticked.
                            if (WinSkattMain.Instance.AnyForm.IsXSet(102000930, 1)) {
                                // The base is the smaller of the value GetOneOfTwoValues returns
                                // for fields 102000080 and 102000092 and the scaled cap. Example:
                                // a base of 100 000 below the cap gives 100 000 × 0.0075 = 750.
                                fastighetsAvgiftReduktion = CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetOneOfTwoValues(102000080, 102000092, 1), areaWithfastighetsprocentenProcentenTMaxBelopp * fastighetsAvgiftProcent);
                                fastighetsAvgiftReduktion *= 0.0075; // 0,75%
                            }
                            else if (WinSkattMain.Instance.AnyForm.IsXSet(102000931, 1)) {
                                // Same as the branch above with 102000083 in place of 102000080
                                // and half the rate, so a base of 100 000 gives 375.
                                fastighetsAvgiftReduktion = CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetOneOfTwoValues(102000083, 102000092, 1), areaWithfastighetsprocentenProcentenTMaxBelopp * fastighetsAvgiftProcent);
                                fastighetsAvgiftReduktion *= 0.00375; // 0,375 %
                            }

                            if (fastighetsAvgiftReduktion > fastighetAvgiftKostnadHalvaFormanProcentGrundAvdragBelopp) {
                                messageType = "Varning";
                                message = "Deklaranten är pensionär och äger en permanentbostad.";
                                helpText = "Om du vill att programmet ska räkna reduktion på fastighetsavgiften\nmed automatik kontrollera att villkoren uppfylls och kryssa i så fall i det på INK1 sid 1.";
                                messageList.Add(new FormMessage(messageType, message, helpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(102, 1), 102000035));
                            }
                        }
                    }
                }

                // A positive value in field 900005064 adds this warning; it passes no form and a
                // field of -5, unlike the other messages here, which pass 0 or a real field
                // number.
                if (WinSkattMain.Instance.AnyForm.GetField(900005064, 1) > 0) {
                    messageType = "Varning";
                    message = "Hela skattereduktionen utnyttjas inte";
                    helpText = "Summan av Kommunalskatt, statlig inkomstskatt och fastighetsskatt understiger den maximala skattereduktionssumman.\nOmfördela underskott av kapital eller husavdrag till maka om det är möjligt.";
                    messageList.Add(new FormMessage(messageType, message, helpText, null, -5));
                }

                // Self-employment pension
                bool tmpSelfemplLivPensionRetNo = FormatString.DoubleToBool(WinSkattMain.Instance.AnyForm.GetField(900000067, 1));
                string personNo = WinSkattMain.Instance.BasInfo.PersonNo;
                // The age test runs only when OverHundredYearsOld returns false for the personal
                // number, and the warning also needs field 900000067 to read as true through
                // DoubleToBool.
                if (!WinSkattForm.OverHundredYearsOld(personNo)) {
                    // The birth year is the first two digits of the personal number, with the
                    // century from BornAfter2000. With 2017 − 60 = 1957, only people born 1958 or
                    // later trigger the warning. The length test stops Substring from throwing on
                    // a short or empty number.
                    if ((personNo.Length > 2) && (FormatString.StringToLong((WinSkattMain.Instance.AnyForm.BornAfter2000(personNo) ? "20" : "19") + personNo.Substring(0, 2)) > FormatString.StringToLong("2017") - 60) && tmpSelfemplLivPensionRetNo) {
                        messageType = "Varning";
                        message = "Du har angivit att deklaranten har tagit ut hel ålderspension under hela 2017 (förtida uttag).";
                        helpText = "Kontrollera att det verkligen stämmer då deklaranten inte var 61 år vid beskattningsårets ingång.\nFör att få nedsättning av egenavgifterna måste du ha tagit ut förtida uttag hela beskattningsåret med början senast i januari.\nMan får normalt inte ta förtida uttag förrän man har fyllt 61 år.";
                        messageList.Add(new FormMessage(messageType, message, helpText, null, 0));
                    }
                }

                // More than 10 years
                double antalFordelningsarT = WinSkattMain.Instance.AnyForm.GetField(900000046, 1) + WinSkattMain.Instance.AnyForm.GetField(900000047, 1);
                // The two year fields are added, so 6 and 5 give 11 and warn while 5 and 5 do not;
                // nothing is capped here, the help text only tells the user the calculation uses
                // at most 10.
                if (antalFordelningsarT > 10) {
                    messageType = "Varning";
                    message = "Du har angett fler än 10 fördelningsår.";
                    helpText = "Vid särskild beräkning med ackumulerad inkomst får du maximalt använda dig av 10 år totalt.\nSkatteberäkningen tar bara hänsyn till maximalt 10 år trots att du angett fler år.";
                    messageList.Add(new FormMessage(messageType, message, helpText, null, 0));
                }
            }
            // Form 910 has its own pair of year fields, checked against the same limit of 10 with
            // the same message text.
            if (WinSkattMain.Instance.AnyForm.FormExist(910, 1) && WinSkattMain.Instance.AnyForm.GetMainForm() == 102) {
                double antalFordelningsarMT = WinSkattMain.Instance.AnyForm.GetField(910000046, 1) + WinSkattMain.Instance.AnyForm.GetField(910000047, 1);
                if (antalFordelningsarMT > 10) {
                    messageType = "Varning";
                    message = "Du har angett fler än 10 fördelningsår.";
                    helpText = "Vid särskild beräkning med ackumulerad inkomst får du maximalt använda dig av 10 år totalt.\nSkatteberäkningen tar bara hänsyn till maximalt 10 år trots att du angett fler år.";
                    messageList.Add(new FormMessage(messageType, message, helpText, null, 0));
                }
            }
        }

        /// <summary>
        /// Makes two passes over the instances of form 205: the first reports, at most once, that
        /// checkbox 205000007 is ticked on more than one instance; the second adds per-instance
        /// warnings about sold shares, cost amounts, the rule choice and the wage requirement.
        /// </summary>
        private void CheckK10(ref List<FormMessage> messageList) {
            string messageType = "";
            string message = "";
            string helpText = "";

            long i = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(205);
            long ii = WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(205);
            int tmpCountForenkling = 0;
            bool tmpFoundFirstForenklingForm = false;

            // Check if some other company (than the company having Förenklingsregeln chosen) has also chosen Förenklingsregeln
            if (i != ii) {
                // This scan only runs when the first and last instance numbers differ, so a single
                // instance never enters it. Inside it, ii is reused to hold the first instance
                // with 205000007 ticked, and the error points at that instance's form.
                while (i != 0) {
                    if (WinSkattMain.Instance.AnyForm.IsXSet(205000007, i)) {
                        tmpCountForenkling++;
                        if (!tmpFoundFirstForenklingForm) {
                            ii = i;
                            tmpFoundFirstForenklingForm = true;
                        }
                    }

                    // The count is tested after each instance, so the error is added as soon as
                    // the second ticked instance is found, and the break keeps it to one message
                    // however many more are ticked.
                    if (tmpCountForenkling > 1) {
                        messageType = "Fel";
                        message = "Du har använt dig av Förenklingsregeln på mer än en K10-blankett";
                        helpText = "Beräkning enligt Förenklingsregeln (sida 1 K10) får endast göras på ett bolag.\nI övriga bolag måste årets gränsbelopp beräknas enligt huvudregeln som finns på sidan 2.";
                        messageList.Add(new FormMessage(messageType, message, helpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(205, ii), 205000005));
                        break;
                    }
                    i = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(205, i);
                }
            }

            // i is reset because the first pass may have stopped early on the break, run to 0, or
            // been skipped.
            i = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(205);

            while (i != 0) {
                // Warns when field 205010001 is positive while 205000907 and 205000905 are equal;
                // the count goes into the text by plain concatenation of the double.
                if (WinSkattMain.Instance.AnyForm.GetField(205000907, i) - WinSkattMain.Instance.AnyForm.GetField(205000905, i) == 0 && WinSkattMain.Instance.AnyForm.GetField(205010001, i) > 0) {
                    messageType = "Varning";
                    message = "Du har angett " + WinSkattMain.Instance.AnyForm.GetField(205010001, i) + " sålda aktier men inte angett någon förändring av antalet under Grunddata.";
                    helpText = "För att få korrekt beräkning på sidan 3 bör du\nange din förändring av antalet aktier under knappen Grunddata.";
                    messageList.Add(new FormMessage(messageType, message, helpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(205, i), 205010001));
                }
                // A nonzero 205010001 with both 205000306 and 205010902 at zero means no cost
                // amount of either kind has been entered for the sold shares.
                if (WinSkattMain.Instance.AnyForm.GetField(205010001, i) != 0) {
                    if (WinSkattMain.Instance.AnyForm.GetField(205000306, i) == 0 && WinSkattMain.Instance.AnyForm.GetField(205010902, i) == 0) {
                        messageType = "Varning";
                        message = "Du har angett " + WinSkattMain.Instance.AnyForm.GetField(205010001, i) + " sålda aktier men inte angett något omkostnadsbelopp under knappen Grunddata.";
                        helpText = "För att få korrekt beräkning vid försäljning bör omkostnadsbeloppet anges.\nI vissa fall (exempelvis då både köp och försäljning skett under året)\nkan du behöva ange alternativt beräknat omkostnadsbelopp för dina aktier.";
                        messageList.Add(new FormMessage(messageType, message, helpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(205, i), 205010001));
                    }
                }
                // Checkbox 205000008 with a zero 205000306 gives a warning aimed at field
                // 205005050; the factor in the help text is concatenated from a double literal, so
                // its printed form follows the default double-to-string conversion.
                if (WinSkattMain.Instance.AnyForm.IsXSet(205000008, i) && WinSkattMain.Instance.AnyForm.GetField(205000306, i) == 0) {
                    messageType = "Varning";
                    message = "Du har ej angett aktiernas omkostnadsbelopp för korrekt beräkning av huvudregeln.";
                    helpText = "Vid beräkning av gränsbelopp enligt huvudregeln får du även\nberäkna " + 0.09269999999999999 + " multiplicerat med ditt omkostnadsbelopp (vanligtvis din anskaffningskostnad).\nAnge omkostnadsbeloppet under knappen Grunddata.";
                    messageList.Add(new FormMessage(messageType, message, helpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(205, i), 205005050));
                }

                // Either of two cases gives the same warning: 205000015 is zero while 205000901 is
                // nonzero, or 205005902 is nonzero while neither checkbox 205000917 nor 205005918
                // is ticked. The message names the instance through the text field 205000005.
                if ((WinSkattMain.Instance.AnyForm.GetField(205000015, i) == 0 && WinSkattMain.Instance.AnyForm.GetField(205000901, i) != 0) ||
                    (WinSkattMain.Instance.AnyForm.GetField(205005902, i) != 0 && !WinSkattMain.Instance.AnyForm.IsXSet(205000917, i) && !WinSkattMain.Instance.AnyForm.IsXSet(205005918, i))) {
                    messageType = "Varning";
                    message = "Du valde inte vilken regel du ville tillämpa (i föregående års BL Skatt)\npå blankett K10 för " + WinSkattMain.Instance.AnyForm.GetXField(205000005, i) + ". Fyll i eventuellt sparat utdelningsutrymme\nmanuellt under knappen Grunddata";
                    helpText = "I föregående års BL Skatt fanns sparat utdelningsutrymme kvar vid årets\nutgång. Du valde dock inte vilken regel du ville tillämpa, så inget sparat\nutdelningsutrymme har kommit in automatiskt.";
                    messageList.Add(new FormMessage(messageType, message, helpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(205, i), 205000005));
                }

                // The wage check needs a non-empty text in 205015002 and a positive amount in
                // 205015003.
                if (WinSkattMain.Instance.AnyForm.GetXField(205015002, i).Length > 0 && WinSkattMain.Instance.AnyForm.GetField(205015003, i) > 0) {
                    double lonekrav1, lonekrav2;
                    double narstaendeLon = WinSkattMain.Instance.AnyForm.GetField(205015003, i);
                    long aretsfbb = WinSkattConstants.Constants.INKOMSTBASBELOPP_2016;
                    double totalkontant = WinSkattMain.Instance.AnyForm.GetField(205015125, i);

                    // The requirement is the smaller of 6 base amounts plus 5 % of the total cash
                    // pay in 205015125, and 9.6 base amounts. Example: with a base amount of 100
                    // 000 and total pay of 1 000 000, 650 000 against 960 000 gives 650 000, so a
                    // wage of 600 000 warns.
                    lonekrav1 = 6 * aretsfbb + 0.05 * totalkontant;
                    lonekrav2 = aretsfbb * 9.6;
                    lonekrav1 = CTMath.MinValue(lonekrav1, lonekrav2);

                    if (narstaendeLon < lonekrav1) {
                        messageType = "Varning";
                        message = "Kontrollera att närstående klarar lönekravet";
                        // The year printed is one less than the parsed year string, and the wage
                        // and total are concatenated as raw doubles.
                        helpText = "Du har angett att närstående har en lön på " + narstaendeLon + " kr och att totala kontanta ersättningen under " + (FormatString.StringToDouble("2017") - 1) + " är " + WinSkattMain.Instance.AnyForm.GetField(205015125, i) + " kr.\nOm lönekravet beräknas på samma belopp klarar inte närstående kravet. Kontrollera detta och om närstående inte klarar lönekravet ta bort dennes personnummer vid punkt D1.";
                        messageList.Add(new FormMessage(messageType, message, helpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(205, i), 205015002));
                    }
                }

                i = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(205, i);
            }
        }

        /// <summary>
        /// For each instance of form 184, adds an error when field 184005063 is greater than
        /// 184005043; equal values pass.
        /// </summary>
        private void Check2196(ref List<FormMessage> messageList) {
            string messageType = "";
            string message = "";
            string helpText = "";

            long rNo2196 = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(184);

            while (rNo2196 != 0) {
                if (WinSkattMain.Instance.AnyForm.GetField(184005063, rNo2196) > WinSkattMain.Instance.AnyForm.GetField(184005043, rNo2196)) {
                    messageType = "Fel";
                    message = "Din expansionsfond vid årets utgång överstiger din maximala expansionsfond.";
                    helpText = "På hjälpblankett 2196 har du angett en ökning av expansionsfond som överstiger din maximala expansionsfond.";
                    messageList.Add(new FormMessage(messageType, message, helpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(184, rNo2196), 184005063));
                }
                rNo2196 = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(184, rNo2196);
            }
        }

        /// <summary>
        /// Walks every instance of the form that cNo1 belongs to and compares cNo1 with 30 % of
        /// cNo2 on the same instance, adding an error when it is above and a tip when it is below.
        /// </summary>
        private static void CheckPF(long cNo1, long cNo2, ref List<FormMessage> messageList) {
            string messageType = "";
            string message = "";
            string helpText = "";
            // Field numbers carry the form number above their last six digits, so 187005050 / 1000
            // / 1000 gives 187 by integer division.
            long formNo = cNo1 / 1000 / 1000;

            long rFigureNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo);

            long cFigureNo = 0;
            double max = 0;
            double tmpAssigned = 0;
            string remainingTransferToTaxAllocationFunds = "";

            // Only forms 187 and 196 get a focus field and a max; for any other form cFigureNo
            // stays 0 and the help texts print a max of 0.
            switch (formNo) {
                case 187:
                    cFigureNo = 187005050;
                    break;
                case 196:
                    cFigureNo = 196000038;
                    break;
            }

            while (rFigureNo != 0) {
                if (formNo == 187) {
                    // The max shown in the help text is 30 % of a fixed field of each form and is
                    // left unrounded, while the comparisons below use cNo2 through PosValue and
                    // Round.
                    max = WinSkattMain.Instance.AnyForm.GetField(187005043, rFigureNo) * 0.3;
                    tmpAssigned = WinSkattMain.Instance.AnyForm.GetField(187005050, rFigureNo);
                    remainingTransferToTaxAllocationFunds = FormatString.DoubleToString(max - tmpAssigned);
                }
                if (formNo == 196) {
                    max = WinSkattMain.Instance.AnyForm.GetField(196000036, rFigureNo) * 0.3;
                    tmpAssigned = WinSkattMain.Instance.AnyForm.GetField(196000038, rFigureNo);
                    remainingTransferToTaxAllocationFunds = FormatString.DoubleToString(max - tmpAssigned);
                }

                // Example: a cNo2 of 100 000 gives a limit of 30 000; a cNo1 of 35 000 is an
                // error, 20 000 gives a tip, and exactly 30 000 adds nothing.
                if (WinSkattMain.Instance.AnyForm.GetField(cNo1, rFigureNo) > CTMath.Round(CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(cNo2, rFigureNo)) * 0.3)) {
                    messageType = "Fel";
                    message = "Avsättning till periodiseringsfond överstiger 30 % av inkomsten på blankett " + ApplicationInfo.FormInfo.GetWorksheetName(formNo).Replace("P_", "");
                    helpText = "Maximal avsättning till periodiseringsfond är 30% av inkomsten före avsättning.\nI ditt fall innebär det att maximal avsättning är " + FormatString.DoubleToString(max) + " kr.\nDu kan klicka på fältet för avsättning till periodiseringsfond med\nhöger musknapp så beräknar programmet den maximala avsättningen.";
                    messageList.Add(new FormMessage(messageType, message, helpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, rFigureNo), cFigureNo));
                }
                else if (WinSkattMain.Instance.AnyForm.GetField(cNo1, rFigureNo) < CTMath.Round(CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(cNo2, rFigureNo)) * 0.3)) {
                    messageType = "Tips";
                    message = "Du kan göra större avsättning till periodiseringsfond på blankett " + ApplicationInfo.FormInfo.GetWorksheetName(formNo).Replace("P_", "");
                    // The extra amount offered is max minus tmpAssigned, formatted once before the
                    // comparisons.
                    helpText = "Till periodiseringsfond kan du maximalt sätta av 30% av inkomsten före avsättning.\nI ditt fall innebär det att maximal avsättning är " + FormatString.DoubleToString(max) + " kr.\nDu har satt av " + FormatString.DoubleToString(tmpAssigned) + " kr och kan således sätta av ytterligare " + remainingTransferToTaxAllocationFunds + " kr.";
                    messageList.Add(new FormMessage(messageType, message, helpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, rFigureNo), cFigureNo));
                }
                rFigureNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(formNo, rFigureNo);
            }
        }

        /// <summary>
        /// For each instance of form 196 with a positive 196000045, adds an error when 196000047
        /// exceeds 196000045 times the percentage in 196000046 divided by 100, rounded up. Example:
        /// 100 000 at 25 gives 25 000, so 26 000 is an error and 25 000 is not.
        /// </summary>
        private static void CheckEgenavgifter(ref List<FormMessage> messageList) {
            string messageType;
            string message;
            string helpText;

            long cFigPersAvgSchablon;
            long cFigPersAvgBeraknatN3A;
            long cFigPersAvgPercent;

            cFigPersAvgSchablon = 196000047;
            cFigPersAvgBeraknatN3A = 196000045;
            cFigPersAvgPercent = 196000046;

            long formNo = 196;
            if (formNo != 0) {
                long rFigureNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo);

                while (rFigureNo != 0) {
                    if (WinSkattMain.Instance.AnyForm.GetField(cFigPersAvgBeraknatN3A, rFigureNo) > 0)
                        if (WinSkattMain.Instance.AnyForm.GetField(cFigPersAvgSchablon, rFigureNo) >
                            CTMath.RoundUp(WinSkattMain.Instance.AnyForm.GetField(cFigPersAvgBeraknatN3A, rFigureNo) *
                                           WinSkattMain.Instance.AnyForm.GetField(cFigPersAvgPercent, rFigureNo) / 100)) {
                            messageType = "Fel";
                            message = "Avsättningen till egenavgifterna på blankett " + ApplicationInfo.FormInfo.GetWorksheetName(formNo).Replace("P_", "") + " överstiger " + FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(cFigPersAvgPercent, rFigureNo)) + " procent";
                            helpText = "Årets beräknade avdrag för egenavgifter överstiger" + FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(cFigPersAvgPercent, rFigureNo)) + " % . (Avdrag medges maximalt med 25%) ";
                            // The error focuses the percentage field rather than the amount that
                            // exceeded it.
                            messageList.Add(new FormMessage(messageType, message, helpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, rFigureNo), cFigPersAvgPercent));
                        }

                    rFigureNo = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(formNo, rFigureNo);
                }
            }
        }

        /// <summary>
        /// Maps form 187 or 196 to its pair of fields and turns any other form number into 0, which
        /// makes both checks below skip; only instance 1 of the form is read.
        /// </summary>
        private static void CheckNettoIntakt(long formNo, ref List<FormMessage> messageList) {
            string messageType;
            string message;
            string helpText;

            long cFigBeraknatN3A = 0;
            long cFigVB = 0;

            switch(formNo) {
                case 187:
                    cFigBeraknatN3A = 187005066;
                    cFigVB = 187005071;
                    break;
                case 196:
                    cFigBeraknatN3A = 196000045;
                    cFigVB = 196000047;
                    break;
                default:
                    formNo = 0;
                    break;
            }
            
            // The first warning needs the second field to be positive and the difference to be
            // under 1000. Example: 5000 minus 4500 is 500 and warns, while 6000 minus 4500 does
            // not.
            if (formNo != 0 && WinSkattMain.Instance.AnyForm.FormExist(formNo, 1) &&
                (WinSkattMain.Instance.AnyForm.GetField(cFigBeraknatN3A, 1) - WinSkattMain.Instance.AnyForm.GetField(cFigVB, 1)) < 1000 &&
                WinSkattMain.Instance.AnyForm.GetField(cFigVB, 1) > 0) {
                messageType = "Varning";
                message = "Nettointäkten exklusive sjukpenning understiger 1000 kr";
                helpText = "Nettointäkten exklusive sjukpenning understiger 1000 kr.\nDu kommer ej att påföras egenavgifter.";
                messageList.Add(new FormMessage(messageType, message, helpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, 1), cFigVB));
            }

            if (formNo != 0 && WinSkattMain.Instance.AnyForm.FormExist(formNo, 1) && WinSkattMain.Instance.AnyForm.FormExist(900, 1)) {
                // The amount is field 900000018 minus 900000071 and 900000106, all on instance 1
                // of form 900, passed through PosValue.
                double skatt = CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField(900000018/*aNrAretsInkomstSkatt*/, 1/*rHuvIndelningNr*/) - WinSkattMain.Instance.AnyForm.GetField(900000071/*aNrReduceratSktSjukpenning*/, 1/*rHuvIndelningNr*/)
                    - WinSkattMain.Instance.AnyForm.GetField(900000106/*aNrSkuldNedsSlutskattPensionsgrund*/, 1/*rHuvIndelningNr*/));
                // The band is inclusive at both ends, 36 000 to 40 000, and the warning is skipped
                // for anyone IsPensionar or IsUngdom reports true for.
                if (skatt <= 40000 && skatt >= 36000 && !WinSkattMain.Instance.AnyForm.IsPensionar("") && !WinSkattMain.Instance.AnyForm.IsUngdom("")) {
                    messageType = "Varning";
                    message = "Du har en näringsinkomst precis under gränsen för nedsättning egenavgifter för åldersgruppen 26-65 år";
                    helpText = "Ditt underlag för egenavgifter är " + FormatString.DoubleToString(skatt) + " kr.\nDu kommer inte att få någon nedsättning av egenavgifterna på 7.5 procent.\nDu kanske kan minska ditt schablonavdrag för egenavgifterna så du kommer över 40 000 kr.";
                    messageList.Add(new FormMessage(messageType, message, helpText, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formNo, 1), cFigVB));
                }
            }
        }
    }
}
