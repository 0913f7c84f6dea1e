/*
 * Adds warning and error messages to a caller-supplied list by cross-checking values on the loaded
 * forms, all read through the shared WinSkattMain.Instance.AnyForm object. CheckForm4 acts only
 * when the main form is 140 or 217. It compares partner totals, withdrawal/contribution amounts
 * and depreciation fields across the forms tied to that main form. CheckRSchema first reads two
 * settings from the registry, then switches on the main form to check that the two balance totals
 * agree and, for main forms 102, 135 and 182, runs a second cross-form check. Neither method
 * clears the list or stops at the first finding, so one call can append several FormMessage
 * entries, each built from a header, text, tip, target form and the field ID to point at.
 */
using System.Windows;
using System.Collections.Generic;

using CoreUtilities;
using CoreCommonTypes;
using CoreFormModel;
using WinSkattMainClass;
using CoreWarningManager;

namespace WinSkattWarningManager {
  public partial class WinSkattWarningManager : WarningManager{

    /// <summary>
    /// Cross-checks the forms under main form 140 or 217 and appends any findings to messageList,
    /// which is only ever added to. The two branches are the same logic with different form numbers
    /// (140 uses 141, 145 and 209; 217 uses 219, 221 and 218), so a change to one branch normally
    /// has to be mirrored in the other. For any other main form nothing is added.
    /// </summary>
    private static void CheckForm4(ref List<FormMessage> messageList) {
      string header;
      string text;
      string tip;
      string stemp;
      string vtemp;

      // Shared scratch values reused by several checks below: c140dac is reassigned before each
      // check, and kap, c140da and diff only matter inside the final check of each branch.
      double kap = 0;
      double c140da = 0;
      double c140dac = 0;
      double diff = 0;

      // Read once and compared against both 140 and 217, so at most one branch runs per call.
      long formHead = WinSkattMain.Instance.AnyForm.GetMainForm();

      if (formHead == 140) {
        //variabel för felmeddelande
        long ka8Vrde = 0;

        // Runs only when both form 145 and form 141 exist at multiple 1; otherwise the fields read
        // below are not consulted at all.
        if ((WinSkattMain.Instance.AnyForm.FormExist(145, 1)) && (WinSkattMain.Instance.AnyForm.FormExist(141, 1))) {
          c140dac = WinSkattMain.Instance.AnyForm.GetField(145000035, 1);
          // A tolerance of one krona either way: a value of 0.5 or -1 passes silently, while 1.5
          // or -2 produces the warning.
          if ((c140dac < -1) || (c140dac > 1)) {
            header = "Varning";
            text = "Nettouttag / tillskott på blankett R4 stämmer inte överens med delägaruppgifterna på blankett 4DU.";
            // The tip shows the raw field values by string concatenation rather than through
            // FormatString, unlike the later checks.
            tip = "Summan av alla upptagna tillskott och uttag på delägaruppgifterna (blankett 4DU) är " + WinSkattMain.Instance.AnyForm.GetField(145000034, 1) + " kr.";
            tip = tip + "På blankett R4 har du vid punkt R19 angivit ett nettouttag(-) / nettotillskott(+) på " + WinSkattMain.Instance.AnyForm.GetField(141000051, 1) + " kr.";
            tip = tip + "Kontrollera att du har fördelat uttagen/ tillskotten korrekt på 4DU mellan delägarna.";

            messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(145, 1), 145000043));
          }
        }

        // Needs forms 209 and 141 but warns only when form 145 is missing, so this check and the
        // first one never both fire for the same data.
        if ((WinSkattMain.Instance.AnyForm.FormExist(209, 1)) && (WinSkattMain.Instance.AnyForm.FormExist(141, 1))) {
          // Difference of the two 209 fields; for example 10000 in 209000060 and 25000 in
          // 209000061 gives -15000, which triggers the check below.
          c140dac = (WinSkattMain.Instance.AnyForm.GetField(209000060, 1) - WinSkattMain.Instance.AnyForm.GetField(209000061, 1));
          // Either a negative difference on 209 or any non-zero value in 141000051 means form 145
          // is expected.
          if ((c140dac < 0) || (WinSkattMain.Instance.AnyForm.GetField(141000051, 1) != 0)) {
            if (!WinSkattMain.Instance.AnyForm.FormExist(145, 1)) {
              header = "Varning";
              text = "Du borde ha blankett 4DU.";
              tip = "Du har på blankett R4 belopp vid R19 för bokförda uttag / tillskott " +
                " eller belopp på 4S punkt 4.12 eller 4.13 för bolagets skattemässiga överskott/ underskott. " +
                "Du ska ange vilka delägare som gjort dessa uttag/ tillskott samt hur överskottet / underskottet ska fördelas. Det gör du på blankett 4DU.";
              // The message targets form 145 at multiple 1 even though this branch has just
              // established that the form does not exist there.
              messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(145, 1), 145000040));
            }
          }
        }
        // Runs when forms 209 and 145 exist, whether or not 141 does, and compares the income on
        // 209 with the totals summed from 145.
        if (WinSkattMain.Instance.AnyForm.FormExist(209, 1) && WinSkattMain.Instance.AnyForm.FormExist(145, 1)) {
          // Same difference as in the previous check, recomputed because c140dac was overwritten
          // by the first check.
          c140dac = (WinSkattMain.Instance.AnyForm.GetField(209000060, 1) - WinSkattMain.Instance.AnyForm.GetField(209000061, 1));
          // Sums 23 field IDs, 145000041 to 145000261 in steps of 10 (the IDs ending in 1), over
          // every multiple of form 145 connected to main form 140.
          kap = WinSkattMain.Instance.AnyForm.SumFieldsOnAllConnectedMultiples(140, 145, 
            new long[]{145000041,145000051,
                                        145000061,145000071,
                                        145000081,145000091,
                                        145000101,145000111,
                                        145000121,145000131,
                                        145000141,145000151,
                                        145000161,145000171,
                                        145000181,145000191,
                                        145000201,145000211,
                                        145000221,145000231,
                                        145000241,145000251,
                                        145000261});

          // Sums the matching 23 IDs ending in 2 (145000042 to 145000262) in the same way; diff
          // below is the first sum minus this one.
          c140da = (WinSkattMain.Instance.AnyForm.SumFieldsOnAllConnectedMultiples(140, 145, 
            new long[]{145000042,145000052,
                                        145000062,145000072,
                                        145000082,145000092,
                                        145000102,145000112,
                                        145000122,145000132,
                                        145000142,145000152,
                                        145000162,145000172,
                                        145000182,145000192,
                                        145000202,145000212,
                                        145000222,145000232,
                                        145000242,145000252,
                                        145000262}));

          // Example: kap 50000 and c140da 20000 give diff 30000; with 209000060 at 40000 and
          // 209000061 at 10000, c140dac is also 30000 and no message is added.
          diff = kap - c140da;
          // Choose which field the message focuses: a negative income points at the first ID
          // ending in 2, which feeds c140da; zero or positive points at the first ID ending in 1,
          // which feeds kap.
          ka8Vrde = 145000042;
          if (c140dac < 0) {
            ka8Vrde = 145000042;
          }
          else {
            ka8Vrde = 145000041;
          }
          // Exact comparison of the two doubles, with no tolerance, unlike the ±1 check above.
          if (c140dac != diff) {
            // Zero amounts are written as a literal "0" instead of being passed to
            // FormatString.DoubleToString.
            if (c140dac == 0) {
              stemp = "0";
            }
            else {
              stemp = FormatString.DoubleToString(c140dac);
            }
            if (diff == 0) {
              vtemp = "0";
            }
            else {
              vtemp = FormatString.DoubleToString(diff);
            }
            header = "Fel";
            text = "Inkomstuppgifter på blankett 4S stämmer inte överens med summa delägaruppgifter på blankett 4DU";
            // The reported difference is the absolute gap: with c140dac 30000 and diff 28000 the
            // tip shows 2000, and with c140dac 28000 and diff 30000 it shows 2000 too.
            tip = "Summan av alla delägaruppgifter, (överskott och underskott) är " + vtemp +
              " kr.\nInkomsten av handelsbolaget är enligt 4S, " + stemp + " kr.\nDifferensen är " +
              FormatString.DoubleToString(CTMath.AbsValue(c140dac - diff)) + " kr.";
            messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(145, 1), ka8Vrde));
          }

          // Warns when 209000047 has content but 209000046 has none. Both fields are tested with
          // IsAnythingInField rather than by value, and the message focuses the empty field
          // 209000046.
          if (WinSkattMain.Instance.AnyForm.IsAnythingInField(209000047, 1) &&
            (!WinSkattMain.Instance.AnyForm.IsAnythingInField(209000046, 1))) {
            header = "Varning";
            text = "Bokförda avskrivningar måste återföras vid SRU-kod 7666 på blankett 4S";
            tip = "Du har skattemässiga avskrivningar vid SRU-kod 7765 på " + 
              FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(209000047, 1)) + 
              " kr.\nMen du har inte några bokförda avskrivningar vid SRU-kod 7666." ;
            messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(209, 1),
                                            209000046));
          }
        }
      }

      // Mirror of the 140 branch for main form 217, with 221 in place of 145, 219 in place of 141
      // and 218 in place of 209.
      if (formHead == 217) {
        //variabel för felmeddelande
        long ka8Vrde = 0;

        // Same ±1 tolerance check as for 145, applied to 221000035.
        if ((WinSkattMain.Instance.AnyForm.FormExist(221, 1)) && (WinSkattMain.Instance.AnyForm.FormExist(219, 1))) {
          c140dac = WinSkattMain.Instance.AnyForm.GetField(221000035, 1);
          if ((c140dac < -1) || (c140dac > 1)) {
            header = "Varning";
            text = "Nettouttag / tillskott på blankett R4 stämmer inte överens med delägaruppgifterna på blankett 4DU.";
            tip = "Summan av alla upptagna tillskott och uttag på delägaruppgifterna (blankett 4DU) är " + WinSkattMain.Instance.AnyForm.GetField(221000034, 1) + " kr.";
            tip = tip + "På blankett R4 har du vid punkt R19 angivit ett nettouttag(-) / nettotillskott(+) på " + WinSkattMain.Instance.AnyForm.GetField(219000051, 1) + " kr.";
            tip = tip + "Kontrollera att du har fördelat uttagen/ tillskotten korrekt på 4DU mellan delägarna.";

            messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(221, 1), 221000043));
          }
        }

        // Expects form 221 when 218 shows a negative difference or 219000051 is non-zero, and
        // warns only if 221 is absent.
        if ((WinSkattMain.Instance.AnyForm.FormExist(218, 1)) && (WinSkattMain.Instance.AnyForm.FormExist(219, 1))) {
          c140dac = (WinSkattMain.Instance.AnyForm.GetField(218000060, 1) - WinSkattMain.Instance.AnyForm.GetField(218000061, 1));
          if ((c140dac < 0) || (WinSkattMain.Instance.AnyForm.GetField(219000051, 1) != 0)) {
            if (!WinSkattMain.Instance.AnyForm.FormExist(221, 1)) {
              header = "Varning";
              text = "Du borde ha blankett 4DU.";
              tip = "Du har på blankett R4 belopp vid R19 för bokförda uttag / tillskott " +
                " eller belopp på 4S punkt 4.12 eller 4.13 för bolagets skattemässiga överskott/ underskott. " +
                "Du ska ange vilka delägare som gjort dessa uttag/ tillskott samt hur överskottet / underskottet ska fördelas. Det gör du på blankett 4DU.";
              messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(221, 1), 221000040));
            }
          }
        }
        // Same partner-total comparison as the 140 branch, here summing the 23 IDs ending in 1 and
        // in 2 of form 221 under main form 217.
        if (WinSkattMain.Instance.AnyForm.FormExist(218, 1) && WinSkattMain.Instance.AnyForm.FormExist(221, 1)) {
          c140dac = (WinSkattMain.Instance.AnyForm.GetField(218000060, 1) - WinSkattMain.Instance.AnyForm.GetField(218000061, 1));
          kap = WinSkattMain.Instance.AnyForm.SumFieldsOnAllConnectedMultiples(217, 221, 
            new long[]{221000041,221000051,
                                        221000061,221000071,
                                        221000081,221000091,
                                        221000101,221000111,
                                        221000121,221000131,
                                        221000141,221000151,
                                        221000161,221000171,
                                        221000181,221000191,
                                        221000201,221000211,
                                        221000221,221000231,
                                        221000241,221000251,
                                        221000261});

          c140da = (WinSkattMain.Instance.AnyForm.SumFieldsOnAllConnectedMultiples(217, 221, 
            new long[]{221000042,221000052,
                                        221000062,221000072,
                                        221000082,221000092,
                                        221000102,221000112,
                                        221000122,221000132,
                                        221000142,221000152,
                                        221000162,221000172,
                                        221000182,221000192,
                                        221000202,221000212,
                                        221000222,221000232,
                                        221000242,221000252,
                                        221000262}));

          diff = kap - c140da;
          // Same focus rule as for form 145: 221000042 when c140dac is negative, otherwise
          // 221000041.
          ka8Vrde = 221000042;
          if (c140dac < 0) {
            ka8Vrde = 221000042;
          }
          else {
            ka8Vrde = 221000041;
          }
          // Exact comparison; any non-zero gap produces the error, and the tip reports its
          // absolute value.
          if (c140dac != diff) {
            if (c140dac == 0) {
              stemp = "0";
            }
            else {
              stemp = FormatString.DoubleToString(c140dac);
            }
            if (diff == 0) {
              vtemp = "0";
            }
            else {
              vtemp = FormatString.DoubleToString(diff);
            }
            header = "Fel";
            text = "Inkomstuppgifter på blankett 4S stämmer inte överens med summa delägaruppgifter på blankett 4DU";
            tip = "Summan av alla delägaruppgifter, (överskott och underskott) är " + vtemp +
              " kr.\nInkomsten av handelsbolaget är enligt 4S, " + stemp + " kr.\nDifferensen är " +
              FormatString.DoubleToString(CTMath.AbsValue(c140dac - diff)) + " kr.";
            messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(221, 1), ka8Vrde));
          }

          // Same depreciation check as the 140 branch, on 218000047 and 218000046.
          if (WinSkattMain.Instance.AnyForm.IsAnythingInField(218000047, 1) &&
            (!WinSkattMain.Instance.AnyForm.IsAnythingInField(218000046, 1))) {
            header = "Varning";
            text = "Bokförda avskrivningar måste återföras vid SRU-kod 7666 på blankett 4S";
            tip = "Du har skattemässiga avskrivningar vid SRU-kod 7765 på " + 
              FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(218000047, 1)) + 
              " kr.\nMen du har inte några bokförda avskrivningar vid SRU-kod 7666." ;
            messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(218, 1),
                                            218000046));
          }
        }
      }
    }


    /// <summary>
    /// Checks that the two balance totals agree on the accounts form that belongs to the current
    /// main form, and runs a second cross-form check for main forms 102, 135 and 182. Messages are
    /// appended to messageList. Main forms not listed in the switch add nothing.
    /// </summary>
    private static void CheckRSchema(ref List<FormMessage> messageList) {
      string header;
      string text;
      string tip;
      double b;
      // Read from the registry: when cbwarnifdiffhigher is "1", balance mismatches are reported
      // only if their absolute difference exceeds b; otherwise any mismatch is reported.
      bool warnifdiffhigherchecked = false;
      long formCount = 0;
      long blankettMultNr = 0;
      ModifyRegistry reg = WinSkattMain.GetRegistry();

      if (reg.Read("cbwarnifdiffhigher") == "1")
        warnifdiffhigherchecked = true;


      // An empty tbwarnifhigher leaves the threshold at 0. With the option on and b at 0, any Diff
      // whose absolute value is above zero still warns.
      if (reg.Read("tbwarnifhigher").Length > 0)
        b = FormatString.StringToDouble(reg.Read("tbwarnifhigher"));
      else
        b = 0;

      // formCount holds the form number being checked, and blankettMultNr holds its multiple
      // number, where 0 means no further multiple; both are reused by every case.
      switch (WinSkattMain.Instance.AnyForm.GetMainForm()) {
        case 102:
          formCount = 187;
          // Only the first multiple of form 187 is checked for balance here, while form 188 below
          // is checked on every multiple.
          blankettMultNr = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formCount);
          if (blankettMultNr != 0) {
            if (WinSkattMain.Instance.AnyForm.GetField(187000044, blankettMultNr) 
              != WinSkattMain.Instance.AnyForm.GetField(187000104, blankettMultNr)) {
              // The threshold test only runs when the totals already differ. For example, with the
              // option on and b at 10, a Diff of 5 is suppressed and a Diff of -12 (absolute 12)
              // is reported.
              if (!warnifdiffhigherchecked || (warnifdiffhigherchecked && CTMath.AbsValue(WinSkattMain.Instance.AnyForm.Diff(187000044, blankettMultNr, 187000104, blankettMultNr)) > b)) {
                header = "Varning";
                text = "Balansräkningen på blanketten går inte jämnt ut";
                tip = "Summa Tillgångar skiljer sig från summa Skulder och Eget kapital på balansräkningen/räkenskapsschemat.";
                // The tip shows the signed difference taken straight from the two fields, so it
                // can be negative even though the threshold test uses an absolute value.
                tip = tip + "\nDifferensen är " + FormatString.DoubleToString(
                  WinSkattMain.Instance.AnyForm.GetField(187000044, blankettMultNr) -
                  WinSkattMain.Instance.AnyForm.GetField(187000104, blankettMultNr)) + " kr.";
                messageList.Add(new FormMessage(header, text, tip, 
                  WinSkattMain.Instance.AnyForm.FormModel.GetForm(formCount, blankettMultNr), 187000043));
              }
            }
          }

          // The first multiple of 187 is looked up again, so this check does not depend on the
          // state left by the balance check.
          formCount = 187;
          blankettMultNr = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formCount);
          // Needs a positive amount in 187005091 on that multiple and a non-zero 102000050 on form
          // 102 multiple 1.
          if ((blankettMultNr != 0) && (WinSkattMain.Instance.AnyForm.GetField(187005091, blankettMultNr) > 0) &&
            (WinSkattMain.Instance.AnyForm.GetField(102000050, 1) != 0)) {
            // Fires when 102000948 and 102000917 are both zero, or when the two amounts are equal.
            // For example 5000 in 187005091 and 5000 in 102000050 qualify even if the other two
            // fields hold values.
            if ((
                 (WinSkattMain.Instance.AnyForm.GetField(102000948, 1) == 0) &&
                 (WinSkattMain.Instance.AnyForm.GetField(102000917, 1) == 0)
               ) ||
               (WinSkattMain.Instance.AnyForm.GetField(187005091, blankettMultNr) == WinSkattMain.Instance.AnyForm.GetField(102000050, 1))) {
              // The warning is skipped when IsShowZero reports true for 102000051.
              if (!WinSkattMain.Instance.AnyForm.IsShowZero(102000051, 1)) {
                header = "Varning";
                text = "Du har angivit på NE sidan 2 att du har flyttat räntor till näringen.";
                text = text + "\nDu har dock samma belopp för utskrift på INK1";
                tip = "Du har flyttat " + FormatString.DoubleToString(WinSkattMain.Instance.AnyForm.GetField(187005091, blankettMultNr)) + " kr i ränta enligt Övriga uppgifter på NE sidan 2";
                tip = tip + "\nmen du har inte korrigerat ditt förtryckta värde för utgiftsräntor.";
                tip = tip + "\nDu bör kontrollera om det är korrekt";
                // The message is attached to form 187's multiple but focuses field 102000050,
                // which belongs to form 102.
                messageList.Add(new FormMessage(header, text, tip, 
                  WinSkattMain.Instance.AnyForm.FormModel.GetForm(formCount, blankettMultNr), 102000050));
              }
            }
          }
          formCount = 188;
          blankettMultNr = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formCount);
          // Walks every multiple of form 188 via GetNextMultNoInForm until it returns 0, so one
          // message can be added per unbalanced multiple.
          while (blankettMultNr != 0) {
            if (WinSkattMain.Instance.AnyForm.GetField(188000044, blankettMultNr) != WinSkattMain.Instance.AnyForm.GetField(188000104, blankettMultNr)) {
              if (!warnifdiffhigherchecked || (warnifdiffhigherchecked && CTMath.AbsValue(WinSkattMain.Instance.AnyForm.Diff(188000044, blankettMultNr, 188000104, blankettMultNr)) > b)) {
                header = "Varning";
                text = "Balansräkningen på blanketten går inte jämnt ut";
                tip = "Summa Tillgångar skiljer sig från summa Skulder och Eget kapital på balansräkningen/räkenskapsschemat.";
                tip = tip + "\nDifferensen är " + FormatString.DoubleToString(
                  WinSkattMain.Instance.AnyForm.GetField(188000044, blankettMultNr) -
                  WinSkattMain.Instance.AnyForm.GetField(188000104, blankettMultNr)) + " kr.";
                messageList.Add(new FormMessage(header, text, tip, 
                  WinSkattMain.Instance.AnyForm.FormModel.GetForm(formCount, blankettMultNr), 188000043));
              }
            }
            // Advancing must stay at the end of the loop; without it the loop would never end.
            blankettMultNr = WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(formCount, blankettMultNr);
          }
          break;

        case 135:
          formCount = 136;
          blankettMultNr = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formCount);
          // A single condition combines the existence of the multiple, the mismatch and the
          // threshold test, so a missing form 136 adds nothing.
          if ((blankettMultNr != 0) &&
            (WinSkattMain.Instance.AnyForm.GetField(136000048, blankettMultNr) != WinSkattMain.Instance.AnyForm.GetField(136000098, blankettMultNr)) &&
            ((!warnifdiffhigherchecked) ||
            (warnifdiffhigherchecked && CTMath.AbsValue(WinSkattMain.Instance.AnyForm.Diff(136000048, blankettMultNr, 136000098, blankettMultNr)) > b))) {
            header = "Varning";
            text = "Räkenskapschemat går inte jämnt ut på blankett R2.";
            tip = "Summa tillgångar skiljer sig från summa skulder och eget kapital på räkenskapsschemat.";
            tip = tip + "\nDifferensen är " + FormatString.DoubleToString(
              WinSkattMain.Instance.AnyForm.GetField(136000048, blankettMultNr) -
              WinSkattMain.Instance.AnyForm.GetField(136000098, blankettMultNr)) + " kr.";
            messageList.Add(new FormMessage(header, text, tip, 
              WinSkattMain.Instance.AnyForm.FormModel.GetForm(formCount, blankettMultNr), 136000043));
          }
          // Declared in this case but still in scope for case 182, which assigns it before use;
          // moving or removing this declaration would stop case 182 from compiling.
          long firstformCount = 0;
          firstformCount = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(137);
          // Runs only if form 136 has a first multiple (blankettMultNr from above) and form 137
          // has one too. It compares 136005053 with 137000012 on 137's first multiple.
          if ((blankettMultNr != 0) && (firstformCount != 0) &&
            (WinSkattMain.Instance.AnyForm.GetField(136005053, blankettMultNr) != WinSkattMain.Instance.AnyForm.GetField(137000012, firstformCount))) {
            header = "Varning";
            // The amount shown comes from 136005053 at multiple 1 via GetFieldString, while the
            // comparison used blankettMultNr.
            text = "Du har " + GetFieldString(136005053, 1) + " kr vid avsnitt 3.26 (skatter) på R2 sidan 2 men";
            text = text + "\nbeloppet överensstämmer inte med beloppet vid avsnitt 4.3a på 2S.";
            tip = "Svenska allmänna skatter är ingen avdragsgill kostnad och måste tas upp som en skattemässig justering.";
            tip = tip + "\nDetta görs vid kod 4.3a på skattemässiga justeringar (2S).";
            // The message targets form 137 at multiple 1 rather than at firstformCount.
            messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(137, 1), 137000012));
          }
          break;

        case 182:
          // Same pair of checks as case 135, with form 183 in place of 136 and 216 in place of
          // 137.
          formCount = 183;
          blankettMultNr = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formCount);
          if ((blankettMultNr != 0) &&
            (WinSkattMain.Instance.AnyForm.GetField(183000048, blankettMultNr) != WinSkattMain.Instance.AnyForm.GetField(183000098, blankettMultNr)) &&
            ((!warnifdiffhigherchecked) ||
            (warnifdiffhigherchecked && CTMath.AbsValue(WinSkattMain.Instance.AnyForm.Diff(183000048, blankettMultNr, 183000098, blankettMultNr)) > b))) {
            header = "Varning";
            text = "Räkenskapschemat går inte jämnt ut på blankett R2.";
            tip = "Summa tillgångar skiljer sig från summa skulder och eget kapital på räkenskapsschemat.";
            tip = tip + "\nDifferensen är " + FormatString.DoubleToString(
              WinSkattMain.Instance.AnyForm.GetField(183000048, blankettMultNr) -
              WinSkattMain.Instance.AnyForm.GetField(183000098, blankettMultNr)) + " kr.";
            messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formCount, blankettMultNr), 183000043));
          }
          // Reuses the variable declared in case 135; this assignment is what makes it usable
          // here.
          firstformCount = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(216);
          if ((blankettMultNr != 0) && (firstformCount != 0) &&
            (WinSkattMain.Instance.AnyForm.GetField(183005053, blankettMultNr) != WinSkattMain.Instance.AnyForm.GetField(216000012, firstformCount))) {
            header = "Varning";
            text = "Du har " + GetFieldString(183005053, 1) + " kr vid avsnitt 3.26 (skatter) på R2 sidan 2 men";
            text = text + "\nbeloppet överensstämmer inte med beloppet vid avsnitt 4.3a på 2S.";
            tip = "Svenska allmänna skatter är ingen avdragsgill kostnad och måste tas upp som en skattemässig justering.";
            tip = tip + "\nDetta görs vid kod 4.3a på skattemässiga justeringar (2S).";
            messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(216, 1), 216000012));
          }
          break;

        case 190:
          // Balance check only, on fields 191000040 and 191000090; the message focuses 191000034.
          formCount = 191;
          blankettMultNr = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formCount);
          if ((blankettMultNr != 0) &&
            (WinSkattMain.Instance.AnyForm.GetField(191000040, blankettMultNr) != WinSkattMain.Instance.AnyForm.GetField(191000090, blankettMultNr)) &&
            ((!warnifdiffhigherchecked) ||
            (warnifdiffhigherchecked && CTMath.AbsValue(WinSkattMain.Instance.AnyForm.Diff(191000040, blankettMultNr, 191000090, blankettMultNr)) > b))) {
            header = "Varning";
            text = "Räkenskapsschemat går inte jämt ut på R3.";
            tip = "Summa tillgångar skiljer sig från summa skulder och eget kapital på räkenskapsschemat.";
            tip = tip + "\nDifferensen är " + FormatString.DoubleToString(
              WinSkattMain.Instance.AnyForm.GetField(191000040, blankettMultNr) -
              WinSkattMain.Instance.AnyForm.GetField(191000090, blankettMultNr)) + "kr";
            messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formCount, blankettMultNr), 191000034));
          }
          break;

        case 214:
          // The accounts form for main form 214 is 194, not a number next to 214; the check
          // mirrors case 190 on the 194 fields.
          formCount = 194;
          blankettMultNr = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formCount);
          if ((blankettMultNr != 0) &&
            (WinSkattMain.Instance.AnyForm.GetField(194000040, blankettMultNr) != WinSkattMain.Instance.AnyForm.GetField(194000090, blankettMultNr)) &&
            ((!warnifdiffhigherchecked) ||
            (warnifdiffhigherchecked && CTMath.AbsValue(WinSkattMain.Instance.AnyForm.Diff(194000040, blankettMultNr, 194000090, blankettMultNr)) > b))) {
            header = "Varning";
            text = "Räkenskapsschemat går inte jämt ut på R3.";
            tip = "Summa tillgångar skiljer sig från summa skulder och eget kapital på räkenskapsschemat.";
            tip = tip + "\nDifferensen är " + FormatString.DoubleToString(
              WinSkattMain.Instance.AnyForm.GetField(194000040, blankettMultNr) -
              WinSkattMain.Instance.AnyForm.GetField(194000090, blankettMultNr)) + "kr";
            messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formCount, blankettMultNr), 194000034));
          }
          break;

        case 140:
          // Balance check on form 141 for main form 140, comparing 141000048 with 141000088 and
          // focusing 141000030.
          formCount = 141;
          blankettMultNr = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formCount);
          if ((blankettMultNr != 0) &&
            (WinSkattMain.Instance.AnyForm.GetField(141000048, blankettMultNr) != WinSkattMain.Instance.AnyForm.GetField(141000088, blankettMultNr)) &&
            ((!warnifdiffhigherchecked) ||
            (warnifdiffhigherchecked && CTMath.AbsValue(WinSkattMain.Instance.AnyForm.Diff(141000048, blankettMultNr, 141000088, blankettMultNr)) > b))) {
            header = "Varning";
            text = "Räkenskapschemat går inte jämnt ut på blankett R4";
            tip = "Summa tillgångar skiljer sig från summa skulder och eget kapital på räkenskapsschemat.";
            tip = tip + "\nDifferensen är " + FormatString.DoubleToString(
              WinSkattMain.Instance.AnyForm.GetField(141000048, blankettMultNr) -
              WinSkattMain.Instance.AnyForm.GetField(141000088, blankettMultNr)) + " kr.";
            messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formCount, blankettMultNr), 141000030));
          }
          break;

        case 217:
          // Mirror of case 140 for main form 217, using form 219.
          formCount = 219;
          blankettMultNr = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formCount);
          if ((blankettMultNr != 0) &&
            (WinSkattMain.Instance.AnyForm.GetField(219000048, blankettMultNr) != WinSkattMain.Instance.AnyForm.GetField(219000088, blankettMultNr)) &&
            ((!warnifdiffhigherchecked) ||
            (warnifdiffhigherchecked && CTMath.AbsValue(WinSkattMain.Instance.AnyForm.Diff(219000048, blankettMultNr, 219000088, blankettMultNr)) > b))) {
            header = "Varning";
            text = "Räkenskapschemat går inte jämnt ut på blankett R4";
            tip = "Summa tillgångar skiljer sig från summa skulder och eget kapital på räkenskapsschemat.";
            tip = tip + "\nDifferensen är " + FormatString.DoubleToString(
              WinSkattMain.Instance.AnyForm.GetField(219000048, blankettMultNr) -
              WinSkattMain.Instance.AnyForm.GetField(219000088, blankettMultNr)) + " kr.";
            messageList.Add(new FormMessage(header, text, tip, WinSkattMain.Instance.AnyForm.FormModel.GetForm(formCount, blankettMultNr), 219000030));
          }
          break;
      }
    }
  }
}
