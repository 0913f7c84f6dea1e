/*
 * Fills fields of form 102 from the multiples of other forms linked to it, then derives its
 * summary fields. SumAll drives the work: it calls SetValuesFromBUF_Forms and
 * GetFastighetValuesFromFR, runs UpdatePage1, copies two BasInfo values, and runs UpdatePage2 with
 * the static updateSkatteberakning flag raised. UpdatePage1 first calls the GetValuesFrom
 * collectors, which write fields that its later totals and SetSumTjanst and SetSumKapital read, so
 * the call order matters. Many totals follow a pair rule: the second field of a pair gets the
 * computed value only when it differs from the first, else 0. A link usually locks the receiving
 * control, and without one the control is unlocked and keeps what was entered.
 */
using System.Windows;
using CommonWinSkattFunctions;
using CoreMainForm;
using CoreFormModel;
using CoreCommonTypes;

using WinSkattMainClass;
using System.Windows.Interop;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace WinSkatt {
   /// <summary>
   ///  P_1
   /// </summary>
   public class P_1 : WinSkattFormWorksheet {


      /// <summary>
      /// Only hands the page and multiple numbers to the WinSkattFormWorksheet base; the
      /// recalculation starts from SumAll.
      /// </summary>
      public P_1(long pageNo, long multNo) : base(pageNo, multNo) {  
      }
      
      /// <summary>
      /// Static, so every P_1 instance shares one flag. When it is set, the end of UpdatePage1 and
      /// of UpdatePage2 either marks the open calculation dialog for update or rebuilds the
      /// calculation for form 102 if form 900 multiple 1 exists.
      /// </summary>
      public static bool updateSkatteberakning;

      /*----------------------------------------------------------------------
       * Uppdaterar skatteberäkningens värden
       * --------------------------------------------------------------------*/
      public void UpdatePage1() {
         
         
         // Runs first so that 102000014, 102000016, 102000018 and 102000709 are filled before the
         // read-only decision on 102000014 and the sum into 102000717 read them further down.
         GetValuesFromSumBilagor();

         // This block runs only when form 235 or form 220 is linked to form 102; otherwise
         // 102000028 is just unlocked and keeps its entered value.
         if (IsLinked(102, 235) || IsLinked(102, 220)) {
            double sumFastighetsTaxeringsskattS = 0;
            double sumFastighetsTaxeringsskattS_Sarskild = 0;
            double sumFastighetsTaxeringsskattS_Stamfastighet = 0;
            // A stored year of 0 is sent to the combined branch below, the same as any year from
            // 2017 on.
            double inkomstAr = WinSkattMain.Instance.BasInfo.DodsAr;


            // Example: a year of 2016 keeps the two forms apart, writing form 235's sum to
            // 102000701 and form 220's sum to 102000702, both later terms of 102000025; a year of
            // 2018 or 0 instead locks 102000028 and writes both sums added together into it.
            if (inkomstAr != 0 && inkomstAr < FormatString.StringToLong("2017")) {

               if (IsLinked(102, 235)) {
                  sumFastighetsTaxeringsskattS_Sarskild = SumFieldsOnAllConnectedMultiples(102, 235, 235000022);
                  SetField(102000701, sumFastighetsTaxeringsskattS_Sarskild);
               }

               if (IsLinked(102, 220)) {
                  sumFastighetsTaxeringsskattS_Stamfastighet = SumFieldsOnAllConnectedMultiples(102, 220, 220000028);
                  SetField(102000702, sumFastighetsTaxeringsskattS_Stamfastighet);
               }
            } else {

               SetReadOnlyOnControl(102000028, true, true);
               // Both sums are taken even if only one of the two forms is linked.
               sumFastighetsTaxeringsskattS = SumFieldsOnAllConnectedMultiples(102, 235, 235000022);
               sumFastighetsTaxeringsskattS += SumFieldsOnAllConnectedMultiples(102, 220, 220000028);

               SetField(102000028, sumFastighetsTaxeringsskattS);

            }


            // Written whatever the year; these two become terms of the positive total stored in
            // both 102000717 and 102000017.
            if (IsLinked(102, 235))
               SetField(102000715, SumFieldsOnAllConnectedMultiples(102, 235, 235000033));
            if (IsLinked(102, 220))
               SetField(102000716, SumFieldsOnAllConnectedMultiples(102, 220, 220000035));

         } else {
            SetReadOnlyOnControl(102000028, false);
         }

         // Each collector fills its own group of form-102 fields from linked forms; they must all
         // finish before the totals below, which read those fields.
         GetValuesFromK11();
         GetValuesFromK13andK10andN3AAndK10A();
         GetValuesFromKL();
         GetValuesFromK4K12();
         GetValuesFromK15A_K15B();
         GetValuesFromK7_K8_K2();
         GetValuesFromK2_K5_K6();
         GetValuesFromRU();
         GetValuesFrom2191_2192();
         GetValuesFromBSLUT();
         // RU is collected before FR, and FR is skipped when a form-266 multiple is linked, so
         // with both linked the RU values for 102000907, 102000908 and 102000917 stand;
         // GetValuesFromBrn then adds to or replaces them.
         if (!RUisConnected())
            GetValuesFromFR();
         GetValuesFromBrn();

         // Unlocked first, so the control ends editable unless the first form-110 multiple turns
         // out to be linked to this multiple.
         SetReadOnlyOnControl(102000046, false);

         // GetFirstMultNoInForm gives 0 when a form has no multiple, which the guard checks before
         // asking FormModel about the link; only the first form-110 multiple is tested.
         long mult = GetFirstMultNoInForm(110);
         if (mult != 0 && FormModel.IsLinkedTo(110, mult, 102, GetMultNo())) {
            SetField(102000046, SumFieldsOnAllConnectedMultiples(102, 110, 110000033, 110000042));
            SetReadOnlyOnControl(102000046, true, true);
         }

         // Any of four X-marks or seven non-zero amounts locks 102000014; this decision comes
         // after GetValuesFromSumBilagor and replaces the read-only state that method gave the
         // same control.
         if (GetXField(102000918) == "X" || GetXField(102000919) == "X" || GetField(102000036) != 0 || GetField(102000037) != 0
         || GetXField(102000920) == "X" || GetXField(102000921) == "X" || GetField(102000038) != 0 || GetField(102000039) != 0
         || GetField(102000136) != 0 || GetField(102000137) != 0 || GetField(102000138) != 0) {
            SetReadOnlyOnControl(102000014, true, true);
         } else {
            SetReadOnlyOnControl(102000014, false);
         }

         // The unit text beside 102000045 is shown when that amount is non-zero or set to display
         // a zero; otherwise the text field is set to an empty string.
         if (GetField(102000045) != 0 || IsShowZero(102000045)) {
            SetField(102000945, "kWh");
         } else {
            SetField(102000945, "");
         }

         double tempnum = 0;

         // 102000722 and 102000723 are read here before they are rewritten a few steps below, so
         // this total takes their values as they stood on entry.
         tempnum = GetField(102000034) + GetField(102000706) + GetField(102000722) + GetField(102000723);
         SetField(102000708, tempnum);

         // Four subtotals built from pairs of fields of multiple 1; 102000998 below adds those
         // four, so it equals the eight source fields together.
         SetField(102000724, (GetField(102000706, 1) + GetField(102000034, 1)));
         SetField(102000725, (GetField(102000742, 1) + GetField(102000743, 1)));
         SetField(102000722, (GetField(102000744, 1) + GetField(102000745, 1)));
         SetField(102000723, (GetField(102000746, 1) + GetField(102000747, 1)));

         SetField(102000998, GetField(102000724, 1) + GetField(102000722, 1) +
                           GetField(102000723, 1) + GetField(102000725, 1));



         // CTMath.PosValue wraps six additions less 102000712, and the one result goes to both
         // 102000717 and 102000017; SetSumTjanst later subtracts 102000017.
         tempnum = CTMath.PosValue(GetField(102000709) + GetField(102000710) + GetField(102000711) + GetField(102000714) + GetField(102000715) + GetField(102000716) - GetField(102000712));
         SetField(102000717, tempnum);
         SetField(102000017, tempnum);

         double tempField025 = 0;

         // With form 535 linked, 102000699, filled by GetValuesFromKL earlier in this method,
         // replaces 102000024 as the base of the total.
         if (IsLinked(102, 535)) {
            tempField025 = GetField(102000699);
         } else {
            tempField025 = GetField(102000024);
         }

         tempnum = (tempField025 + GetField(102000700) + GetField(102000701) + GetField(102000702)) ;

         // Pair rule: 102000025 holds the total only when it differs from 102000024, else 0.
         // Example: 102000024 = 8000, no form 535, and 102000700, 102000701 and 102000702 all 0
         // gives 8000, which is equal, so 0 is stored; with 102000701 = 500 it stores 8500.
         if (tempnum != GetField(102000024))
            SetField(102000025, tempnum);
         else
            SetField(102000025, 0);

         

         // With form 265 or 266 linked, the three amounts GetValuesFromFR or GetValuesFromRU may
         // have written replace 102000030 and 102000741 as the terms; the pair rule then sets
         // 102000031.
         if (IsLinked(102, 265) || IsLinked(102, 266))
            tempnum = (GetField(102000736) + GetField(102000738) + GetField(102000740));
         else
            tempnum = (GetField(102000030) + GetField(102000741));

         if (tempnum != GetField(102000030))
            SetField(102000031, tempnum);
         else
            SetField(102000031, 0);


         double med = 0;
         // With FR or RU linked, 102000907 takes the place of 102000940 and 102000040 in the sum.
         // In the other case 102000040 is itself a term, so 102000040 = 5000 with 102000902 = 1200
         // gives 6200, while 5000 alone gives 5000.
         if (FRisConnected() || RUisConnected())
            med = (GetField(102000902) + GetField(102000904) + GetField(102000932) +
                GetField(102000906) + GetField(102000907) + GetField(102000909) + GetField(102000730));
         else
            med = (GetField(102000902) + GetField(102000904) + GetField(102000932) +
                GetField(102000906) + GetField(102000940) + GetField(102000040) + GetField(102000909) + GetField(102000730));
         // Compared with 102000040 in both branches, so a sum equal to it is stored as 0, as the
         // 5000-alone case above shows.
         if (med == GetField(102000040, 1))
            med = 0;
         SetField(102000041, med);

         double med_ber = 0;
         // Same scheme for 102000051 around 102000050; with FR or RU linked, 102000917 takes the
         // place of 102000050 and 102000948.
         if (FRisConnected() || RUisConnected())
            med_ber = (GetField(102000912) + GetField(102000917) + GetField(102000922) + GetField(102000933) + GetField(102000731));
         else
            med_ber = (GetField(102000912) + GetField(102000050) + GetField(102000948) + GetField(102000922) + GetField(102000933) + GetField(102000731));
         if (med_ber == GetField(102000050, 1))
            med_ber = 0;
         SetField(102000051, med_ber);

         // Each of the next four totals starts from its own base field and adds values written by
         // the collectors, such as 102000718 from GetValuesFromK11; the partner field gets the
         // total only when it differs from the base. Example: 102000042 = 1000 and 102000953 = 200
         // writes 1200 to 102000043; with all additions 0 it writes 0.
         tempnum = GetField(102000042) + GetField(102000952) + GetField(102000953) + GetField(102000954) + GetField(102000956) + GetField(102000957) + GetField(102000958) + GetField(102000935) + GetField(102000718);

         if (tempnum != GetField(102000042))
            SetField(102000043, tempnum);
         else
            SetField(102000043, 0);

         // 102000732 here comes from linked form-199 multiples, 102000962 from form 225 and
         // 102000965 and 102000966 from GetValuesFromK15A_K15B.
         tempnum = GetField(102000047) + GetField(102000959) + GetField(102000962) + GetField(102000963) + GetField(102000964) + GetField(102000965) + GetField(102000966) + GetField(102000939) + GetField(102000732);
         if (tempnum != GetField(102000047))
            SetField(102000048, tempnum);
         else
            SetField(102000048, 0);


         // 102000978 is written by the form-227 part of GetValuesFromK13andK10andN3AAndK10A, and
         // only when a form-227 multiple is linked.
         tempnum = GetField(102000057) + GetField(102000967) + GetField(102000968) + GetField(102000969) + GetField(102000970) + GetField(102000978) + GetField(102000936);
         if (tempnum != GetField(102000057))
            SetField(102000058, tempnum);
         else
            SetField(102000058, 0);

         // 102000937 is the amount GetValuesFromBSLUT picked from form 591; 102000985 and
         // 102000987 come from GetValuesFromK4K12 and GetValuesFromK15A_K15B.
         tempnum = GetField(102000064) + GetField(102000979) + GetField(102000982) + GetField(102000983) + GetField(102000984) + GetField(102000985) + GetField(102000986) + GetField(102000987) + GetField(102000937);
         if (tempnum != GetField(102000064))
            SetField(102000065, tempnum);
         else
            SetField(102000065, 0);

         // Both run after every pair above is settled, since they read those pairs; SetSumTjanst
         // may also re-sum form 660 when its total changes.
         SetSumTjanst();
         SetSumKapital();

        // The layout helper is set up for this worksheet's Canvas and the current page of form 102
        // before any calculation update is triggered.
        WinSkattMain.CCrossOverLineUIElementManager.Setup(this, Canvas, WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(FormNo, MultNo).GetPage(PageNo), false);
        // When the dialog is open the calculation is only flagged for update and the method
        // returns; otherwise, if form 900 multiple 1 exists, the calculation for form 102 is
        // rebuilt now.
        if (updateSkatteberakning) {
            if (WinSkattMain.Instance.SkatteberakningDialogOpen) {
                SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
                return;
            }
            if (FormExist(900, 1)) {
                SkatteberakningMain.Skatteberakning.CreateBerakning(102);
            }
        }
      }


      /// <summary>
      /// Page two: fills fields from forms 595, 187 and 196, re-sums form 660 if 102005080 changed,
      /// writes 102005107 from form 900, triggers the calculation update when the static flag is
      /// set, and enables or disables the rbSkatteanalys button.
      /// </summary>
      public void UpdatePage2() {
        double summa = 0;
        double summaH2 = 0;

        // Captured before any change, so a change to 102005080 in this pass can be detected at the
        // end and form 660 re-summed only then.
        double oldSum = GetField(102005080);

        // Unlocking 102005901, 102005070 and 102005071 makes them editable by default; the
        // form-187 and form-196 branches below lock 102005070 and 102005071 again when either form
        // is linked, and the last else branch leaves them as they are.
        SetReadOnlyOnControl(102005901, false);

        //102005070
        SetReadOnlyOnControls(false, false, 102005070, 102005071);

        // With form 595 linked the two fields are locked and take their values through
        // GetLinkValue; without it they are unlocked and keep their entries.
        if (IsLinked(102, 595)) {
          SetReadOnlyOnControls(true, true, 102005041, //Underskott föregående år nedsättning kapitalskatt
          102005059); //Utnyttjat underskott i HB

          SetField(102005041, GetLinkValue(102, 595, 595000047));
          SetField(102005059, GetLinkValue(102, 595, 595000055));
        }
        else {
            SetReadOnlyOnControls(false, false, 102005041, //Underskott föregående år nedsättning kapitalskatt
            102005059); //Utnyttjat underskott i HB
        }

        // Only the first form-187 multiple is checked for a link to form 102 multiple 1; the same
        // test is repeated below to decide the shared block.
        long mult187S = GetFirstMultNoInForm(187);
        if (FormModel.IsLinkedTo(187, mult187S, 102, 1)) {
          // All six are zeroed before one pair is filled, so the pair that the 187000023 mark does
          // not pick ends at 0 instead of keeping an older value; 102005070 and 102005071 are
          // refilled in the shared block further down.
          SetField(102005028, 0);
          SetField(102005032, 0);
          SetField(102005034, 0);
          SetField(102005037, 0);
          SetField(102005070, 0);
          SetField(102005071, 0);

          SetReadOnlyOnControls(true, true, 102005028,
          102005032,
          102005034,
          102005037,
          102005070,
          102005071);
          // With 187000023 unmarked, 187005075 and 187005076 go to 102005028 and 102005032;
          // marked, they go to 102005034 and 102005037.
          if (!IsXSet(187000023)) {

            SetField(102005028, GetField(187005075));
            SetField(102005032, GetField(187005076));
          }
          else {
            SetField(102005034, GetField(187005075));
            SetField(102005037, GetField(187005076));
          }
        }
        else {
          SetReadOnlyOnControls(false, false, 102005028,
          102005032,
          102005034,
          102005037,
          102005070,
          102005071);
        }

        long mult196S = GetFirstMultNoInForm(196);
        // Set when the first form-196 multiple is linked; it later disables the rbSkatteanalys
        // button and removes form 759 multiple 1 even if all four amounts come out 0.
        bool K8BSolgren = false;
        if (FormModel.IsLinkedTo(196, mult196S, 102, 1)) {
          //102005029
          SetReadOnlyOnControls(true, true, 102005029,
          102005033,
          102005035,
          102005038);

          // 102005029 and 102005033 use the overload that takes an empty string and 0, while
          // 102005035 and 102005038 use the shorter one over the same source fields.
          SetField(102005029, SumSpecialFieldsOnAllMultiples(102, 196, 196000011, 196000049, "", 0));
          SetField(102005033, SumSpecialFieldsOnAllMultiples(102, 196, 196000011, 196000054, "", 0));

          SetField(102005035, SumSpecialFieldsOnAllMultiples(102, 196, 196000011, 196000049));
          SetField(102005038, SumSpecialFieldsOnAllMultiples(102, 196, 196000011, 196000054));
          K8BSolgren = true;
        }
        else {
          SetReadOnlyOnControls(false, false, 102005029,
          102005033,
          102005035,
          102005038);
        }

        // Runs when form 187 or form 196 is linked; every field it locks is also written here,
        // each total adding the form-187 and form-196 sums.
        if (FormModel.IsLinkedTo(187, mult187S, 102, 1) || FormModel.IsLinkedTo(196, mult196S, 102, 1)) {

          SetReadOnlyOnControls(true, true, 102005042, 102005043, 102005058,
          102005070, 102005071, 102005080);

          summa = SumFieldsOnAllConnectedMultiples(102, 187, 187005062) + SumFieldsOnAllConnectedMultiples(102, 196, 196000026);
          

          // 102005080 takes a form's part only when that form is linked, so with only form 196
          // linked it holds the form-196 sum alone.
          if (FormModel.IsLinkedTo(187, mult187S, 102, 1))
            summaH2 = SumFieldsOnAllConnectedMultiples(102, 187, 187005073);

          if (FormModel.IsLinkedTo(196, mult196S, 102, 1))
            summaH2 += SumFieldsOnAllConnectedMultiples(102, 196, 196000057);

          SetField(102005080, summaH2);

          SetField(102005042, summa);

          //102005043
          summa = SumFieldsOnAllConnectedMultiples(102, 187, 187005060);
          summa += SumFieldsOnAllConnectedMultiples(102, 196, 196010049);
          SetField(102005043, summa);

          //102005058
          summa = SumFieldsOnAllConnectedMultiples(102, 187, 187005061);
          summa += SumFieldsOnAllConnectedMultiples(102, 196, 196010050);
          SetField(102005058, summa);

          //102005070
          summa = SumFieldsOnAllConnectedMultiples(102, 187, 187005040) + SumFieldsOnAllConnectedMultiples(102, 196, 196000033);
          SetField(102005070, summa);


          //102005071
          summa = SumFieldsOnAllConnectedMultiples(102, 187, 187005041) + SumFieldsOnAllConnectedMultiples(102, 196, 196000034);
          SetField(102005071, summa);


          // Called again because 102005070 and 102005071, which SetSumKapital adds and subtracts,
          // were just rewritten after UpdatePage1 had already called it.
          SetSumKapital();
        }
        else {
          SetReadOnlyOnControls(false, false, 102005042, 102005043, 102005058,
          102005080);

        }

        // FormExist is asked with 0 while the form is then fetched as multiple 1; a fresh
        // worksheet for form 660 is created and run through PreProcessForm and then SumAll.
        if (oldSum != GetField(102005080) && FormExist(660, 0)) {

          Form blanketten660 = FormModel.GetForm(660, 1);
          FormControlEvent workSheet660 = WinSkattMain.Instance.CreateTemplateForm(blanketten660.GetFirstPageNo(), blanketten660.MultNo);

          workSheet660.PreProcessForm();
          workSheet660.SumAll();
        }

         double reNeds = 0;		//Regional nivå för "Ned" -> Poäng
       double egenAvg = 0;		//Regional nivå för "Egen" -> Procent
       bool avgFolj = false;	//Om Avgiftsförjutning ska tillämpas (Delägare HB eller Enkelt Bolag)

       // The ref values keep their starting 0 and false when form 900 multiple 1 does not exist,
       // so 102005107 is then set to 0; only the first value is written here.
       GetNedsEgenAvgSB(ref reNeds, ref egenAvg, ref avgFolj);
       SetField(102005107, reNeds);


        // Unlike UpdatePage1 this does not return early when the dialog is open, so both paths go
        // on to the button handling.
        if (updateSkatteberakning) {
          if (WinSkattMain.Instance.SkatteberakningDialogOpen) {
            SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
          }
          else {
            if (FormExist(900, 1)) {
              SkatteberakningMain.Skatteberakning.CreateBerakning(102);
            }
          }

        }
        // FindName looks the control up by name in the main window; the as cast gives null when it
        // is absent or not a Button, which the checks below guard.
        Button rbSkatteanalys = WinSkattMain.Instance.MainWindow.FindName("rbSkatteanalys") as Button;


        // A linked form-196 multiple, or a non-zero value in any of the four fields, disables the
        // button and deletes form 759 multiple 1 together with its tab; otherwise the button is
        // enabled again.
        if (K8BSolgren || GetField(102005029) != 0 || GetField(102005033) != 0 || GetField(102005035) != 0 || GetField(102005038) != 0) {
          if (rbSkatteanalys != null) {
            rbSkatteanalys.IsEnabled = false;
          }
          
          if (FormExist(759,1)) {
            WinSkattMain.Instance.DeleteForm(759, 1, false, false);
            WinSkattMain.Instance.DeleteTabItemToWorksheet(759, 1, false);
          }
        }

        else {
          if (rbSkatteanalys != null) {
            rbSkatteanalys.IsEnabled = true;
          }
        }

      }

      //-----------------------------------------------------------------------
      // Är k10a N3A kopplad?
      //-----------------------------------------------------------------------
      public bool K10IsConnected() {
         // True when any form-205 multiple is linked to form 102 multiple 1 or to any form-227
         // multiple. The loops never stop early, so every pair of multiples is tested, and the
         // result only ever moves from false to true.
         bool connected = false;
         long multNo = GetFirstMultNoInForm(205);
         if (multNo != 0) {
             while (multNo != 0) {
                 // Restarted from the first form-227 multiple for each form-205 multiple.
                 long multNoK13 = GetFirstMultNoInForm(227);
                 if (FormModel.IsLinkedTo(205, multNo, 102, 1))
                     connected = true;
                 if (multNoK13 != 0) {
                    while (multNoK13 != 0) {
                        if (FormModel.IsLinkedTo(205, multNo, 227, multNoK13))
                             connected = true;
                         multNoK13 = GetNextMultNoInForm(227, multNoK13);
                     }
                 }
                 multNo = GetNextMultNoInForm(205, multNo);
             }
         }
         return connected;
      }
      //-----------------------------------------------------------------------
      // Är K12 kopplad?
      //-----------------------------------------------------------------------
      public bool K12IsConnected() {
         // Same pattern over forms 206 and 225, except the link to form 102 is tested against this
         // worksheet's own multiple from GetMultNo rather than multiple 1.
         bool connected = false;
         long multNo = GetFirstMultNoInForm(206);
         if (multNo != 0) {
            while (multNo != 0) {
               long multNoK15 = GetFirstMultNoInForm(225);
               if (FormModel.IsLinkedTo(206, multNo, 102, GetMultNo()))
                  connected = true;
               if (multNoK15 != 0) {
                  while (multNoK15 != 0) {
                     if (FormModel.IsLinkedTo(206, multNo, 225, multNoK15))
                        connected = true;
                     multNoK15 = GetNextMultNoInForm(225, multNoK15);
                  }
               }
               multNo = GetNextMultNoInForm(206, multNo);
            }
         }
         return connected;
      }

      /// <summary>
      /// Walks form-265 multiples until GetNextMultNoInForm gives 0 and stops at the first one
      /// linked to this worksheet's multiple; UpdatePage1 and several collectors use it to choose
      /// which fields feed the sums.
      /// </summary>
      public bool FRisConnected() {
         bool connected = false;
         long form265 = GetFirstMultNoInForm(265);
         while (form265 != 0) {
            if (FormModel.IsLinkedTo(265, form265, 102, GetMultNo())) {
               connected = true;
               break;
            }
            form265 = GetNextMultNoInForm(265, form265);
         }
         return connected;
      }

      /// <summary>
      /// Same walk over form 266; UpdatePage1 uses this result to skip GetValuesFromFR.
      /// </summary>
      public bool RUisConnected() {
         bool connected = false;
         long form266 = GetFirstMultNoInForm(266);
         while (form266 != 0) {
            if (FormModel.IsLinkedTo(266, form266, 102, GetMultNo())) {
               connected = true;
               break;
            }
            form266 = GetNextMultNoInForm(266, form266);
         }
         return connected;
      }

      /// <summary>
      /// Same walk over form 198, tested against form 102 multiple 1 rather than GetMultNo.
      /// </summary>
      public bool Is2191Connected() {
         bool connected = false;
         long form2191 = GetFirstMultNoInForm(198);
         while (form2191 != 0) {
            if (FormModel.IsLinkedTo(198, form2191, 102, 1)) {
               connected = true;
               break;
            }
            form2191 = GetNextMultNoInForm(198, form2191);
         }
         return connected;
      }

      /// <summary>
      /// Form-199 counterpart of Is2191Connected.
      /// </summary>
      public bool Is2192Connected() {
         bool connected = false;
         long form2192 = GetFirstMultNoInForm(199);
         while (form2192 != 0) {
            if (FormModel.IsLinkedTo(199, form2192, 102, 1)) {
               connected = true;
               break;
            }
            form2192 = GetNextMultNoInForm(199, form2192);
         }
         return connected;
      }

      /// <summary>
      /// Adds two fields over every form-198 multiple linked to form 102 multiple 1, and one field
      /// over linked form-199 multiples. Each target is written only when at least one multiple of
      /// its form is linked, so with none the fields keep their values; 102000730, 102000731 and
      /// 102000732 then feed the med, med_ber and 102000048 totals in UpdatePage1.
      /// </summary>
      public void GetValuesFrom2191_2192() {
         double trydRantaAnd1 = 0;
         double trydRantaAnd2 = 0;
         double trygghetsbelopp2 = 0;
         bool isConnected2191 = false;
         bool isConnected2192 = false;

         long mult2191 = 0;

         mult2191 = GetFirstMultNoInForm(198);
         while (mult2191 != 0) {
            if (FormModel.IsLinkedTo(198, mult2191, 102, 1)) {

               trydRantaAnd1 += GetField(198000154, mult2191);

               trydRantaAnd2 += GetField(198000155, mult2191);

               isConnected2191 = true;
            }

            mult2191 = GetNextMultNoInForm(198, mult2191);
         }

         long mult2192 = 0;
         mult2192 = GetFirstMultNoInForm(199);
         while (mult2192 != 0) {
            if (FormModel.IsLinkedTo(199, mult2192, 102, 1)) {

               trygghetsbelopp2 += GetField(199000163, mult2192);
               isConnected2192 = true;
            }
            mult2192 = GetNextMultNoInForm(199, mult2192);
         }
         if (isConnected2192) {
            SetField(102000732, trygghetsbelopp2);
         }
         if (isConnected2191) {
            SetField(102000730, trydRantaAnd1);
            SetField(102000731, trydRantaAnd2);

         }

      }

      //------------------------------------------------
      // BS LUT
      //------------------------------------------------
      public void GetValuesFromBSLUT() {
         // Only with form 591 linked: the three X-fields of multiple 1 are compared with the
         // string 2017 in turn, and a later match overwrites an earlier one, so with all three
         // matching the third amount wins. With no match 0 is written to 102000937.
         if (IsLinked(102, 591)) {
            double BSLUT = 0;
            string basÅr = "2017";

            if (GetXField(591000031, 1) == basÅr) {
               BSLUT = GetField(591000051, 1);
            }
            if (GetXField(591000032, 1) == basÅr) {
               BSLUT = GetField(591000052, 1);
            }
            if (GetXField(591000033, 1) == basÅr) {
               BSLUT = GetField(591000053, 1);
            }
            SetField(102000937, BSLUT);
         }
      }

      //------------------------------------------------
      // Summeringsblanketter
      //------------------------------------------------
      public void GetValuesFromSumBilagor() {
        // Four running totals, one per target field; each sik flag stays true while its total has
        // had no contribution, and a target is written only after its flag was cleared.
        double y08 = 0;
        double y09 = 0;
        double y10 = 0;
        double y11 = 0;

        bool sikA = true;
        bool sikB = true;
        bool sikC = true;
        bool sikD = true;

        // On each form-540 multiple the first set mark among 540000008, 540000011, 540000014 and
        // 540000017 decides which total gets 540000077; a multiple with none set adds nothing.
        // Example: two multiples marked 540000008 holding 300 and 200 give y08 = 500, later
        // written to 102000016.
        long mult540S = GetFirstMultNoInForm(540);
        while (mult540S != 0) {
          if (IsXSet(540000008, mult540S)) {
            y08 += GetField(540000077, mult540S);
            sikA = false;
          }
          else if (IsXSet(540000011, mult540S)) {
            y09 += GetField(540000077, mult540S);
            sikB = false;
          }
          else if (IsXSet(540000014, mult540S)) {
            y10 += GetField(540000077, mult540S);
            sikC = false;
          }
          else if (IsXSet(540000017, mult540S)) {
            y11 += GetField(540000077, mult540S);
            sikD = false;
          }

          mult540S = GetNextMultNoInForm(540, mult540S);
        }

        // A form-542 multiple needs one of four marks together with 542000093, which picks
        // 542000078, or 542000094, which picks 542000079. Only the first matching combination in
        // this order counts, so a multiple with both 542000093 and 542000094 set adds from
        // 542000078.
        long mult542S = GetFirstMultNoInForm(542);
        while (mult542S != 0) {
          if (IsXSet(542000090, mult542S) && IsXSet(542000093, mult542S)) {
            y08 += GetField(542000078, mult542S);
            sikA = false;
          }
          else if (IsXSet(542000090, mult542S) && IsXSet(542000094, mult542S)) {
            y08 += GetField(542000079, mult542S);
            sikA = false;
          }
          else if (IsXSet(542000091, mult542S) && IsXSet(542000093, mult542S)) {
            y09 += GetField(542000078, mult542S);
            sikB = false;
          }
          else if (IsXSet(542000091, mult542S) && IsXSet(542000094, mult542S)) {
            y09 += GetField(542000079, mult542S);
            sikB = false;
          }
          else if (IsXSet(542000092, mult542S) && IsXSet(542000093, mult542S)) {
            y10 += GetField(542000078, mult542S);
            sikC = false;
          }
          else if (IsXSet(542000092, mult542S) && IsXSet(542000094, mult542S)) {
            y10 += GetField(542000079, mult542S);
            sikC = false;
          }
          else if (IsXSet(542000095, mult542S) && IsXSet(542000093, mult542S)) {
            y11 += GetField(542000078, mult542S);
            sikD = false;
          }
          else if (IsXSet(542000095, mult542S) && IsXSet(542000094, mult542S)) {
            y11 += GetField(542000079, mult542S);
            sikD = false;
          }

          mult542S = GetNextMultNoInForm(542, mult542S);
        }

        // The totals map to fields: y11 to 102000014, y08 to 102000016, y10 to 102000018 and y09
        // to 102000709; a total with no contributions leaves its field untouched.
        if (!sikD)
          SetField(102000014, y11);

        if (!sikA)
          SetField(102000016, y08);

        if (!sikC)
          SetField(102000018, y10);


        if (!sikB)
          SetField(102000709, y09);


        SetReadOnlyOnControl(102000014, sikD, sikD);
        // 102000016 and 102000018 are locked when their totals were written and unlocked
        // otherwise; 102000709 keeps its read-only state, and UpdatePage1 decides 102000014 again
        // later.
        SetReadOnlyOnControl(102000016, !sikA, !sikA);
        SetReadOnlyOnControl(102000018, !sikC, !sikC);
      }
      /**********************************************************************
       * Hämta värden från K4 K12
       * ********************************************************************/
      public void GetValuesFromK4K12() {
        bool K4Connected = false;
        bool K12Connected = false;

        double grundIFastighet = 0;
        double grundIByggnad = 0;
        double grundIParkering = 0;
        double grundIUppställts = 0;

        // NofLinkes counts links from form 102 to form 206; K12Connected becomes true when any
        // form-206 multiple is linked to any form-225 multiple, found by testing every pair.
        K4Connected = NofLinkes(102, 206) > 0;

        long mult225 = GetFirstMultNoInForm(225);
        while (mult225 != 0) {
          long mult206 = GetFirstMultNoInForm(206);
          while (mult206 != 0) {
            if (FormModel.IsLinkedTo(206, mult206, 225, mult225)) {
              K12Connected = true;
            }
            mult206 = GetNextMultNoInForm(206, mult206);
          }
          mult225 = GetNextMultNoInForm(225, mult225);
        }
        // 102000906 adds 206000016 over form-206 multiples linked to form 102, plus, for each
        // form-225 multiple linked to form 102 multiple 1, the total
        // SumFieldsOnAllConnectedMultiplesFatherMultNo returns for form-206 multiples under it.
        if (K4Connected || K12Connected) {
          grundIFastighet = SumFieldsOnAllConnectedMultiples(102, 206, 206000016);
          double checkK12IfConnected = 0;
          mult225 = GetFirstMultNoInForm(225);
          while (mult225 != 0) {

            if (FormModel.IsLinkedTo(225, mult225, 102, 1)) {
              checkK12IfConnected += SumFieldsOnAllConnectedMultiplesFatherMultNo(mult225, 225, 206, 206000016);
            }

            mult225 = GetNextMultNoInForm(225, mult225);
          }
          grundIFastighet = grundIFastighet + checkK12IfConnected;
          SetField(102000906, grundIFastighet);
        }

        // grundIFastighet is reset to 0 and reused as a separate total, written to 102000970; the
        // 102000906 value written above is not affected.
        if (K12IsConnected()) {
          grundIFastighet = 0;

          long mult206 = GetFirstMultNoInForm(206);
          while (mult206 != 0) {
            // A form-206 multiple counts when it is linked to form 102 multiple 1 or to the first
            // form-225 multiple; GetFirstMultNoInForm is checked for 0 before that second link
            // test.
            if (FormModel.IsLinkedTo(206, mult206, 102, 1) || (GetFirstMultNoInForm(225) != 0 && FormModel.IsLinkedTo(206, mult206, 225, GetFirstMultNoInForm(225)))) {
              grundIByggnad = grundIByggnad + GetField(206000074, mult206);

              // With mark 206005062 or 206005063 set, the building and parking totals take
              // 206005059 and 206005058; otherwise they take 206005053 and 206005052. The other
              // two totals take both their fields in every case.
              if (IsXSet(206005062, mult206) || IsXSet(206005063, mult206))
                grundIByggnad = grundIByggnad + GetField(206005059, mult206);
              else
                grundIByggnad = grundIByggnad + GetField(206005053, mult206);




              grundIParkering = grundIParkering + GetField(206000075, mult206);

              if (IsXSet(206005062, mult206) || IsXSet(206005063, mult206))
                grundIParkering = grundIParkering + GetField(206005058, mult206);
              else
                grundIParkering = grundIParkering + GetField(206005052, mult206);


              grundIFastighet = grundIFastighet + GetField(206000076, mult206);
              grundIFastighet = grundIFastighet + GetField(206005055, mult206);

              grundIUppställts = grundIUppställts + GetField(206000077, mult206);
              grundIUppställts = grundIUppställts + GetField(206005054, mult206);
            }
            mult206 = GetNextMultNoInForm(206, mult206);
          }
          SetField(102000957, grundIByggnad);
          SetField(102000964, grundIParkering);
          SetField(102000970, grundIFastighet);
          SetField(102000985, grundIUppställts);
        }

        // The six form-225 fields are written only when form 102 has at least one link to form
        // 225; 102000904 and 102000912 are terms of the med and med_ber totals in UpdatePage1.
        if (NofLinkes(102, 225) > 0) {
          SetField(102000953, SumFieldsOnAllConnectedMultiples(102, 225, 225000210, 225000322));
          SetField(102000968, SumFieldsOnAllConnectedMultiples(102, 225, 225000211));

          SetField(102000904, SumFieldsOnAllConnectedMultiples(102, 225, 225005266));
          SetField(102000912, SumFieldsOnAllConnectedMultiples(102, 225, 225005267));
          SetField(102000962, SumFieldsOnAllConnectedMultiples(102, 225, 225005420));
          SetField(102000982, SumFieldsOnAllConnectedMultiples(102, 225, 225005423));
        }
      }

      //-------------------------------------
      // K13, K10, N3A
      //-------------------------------------
      public void GetValuesFromK13andK10andN3AAndK10A() {
        bool connected = false;
        bool connectedKM = false;
        double nyttjanderattEBArr = 0;
      
        double sumK13KonInt = 0;
        double sumK13KonIntUtfall = 0;

        long mult227 = GetFirstMultNoInForm(227);

        while (mult227 != 0) {
          if (FormModel.IsLinkedTo(227, mult227, 102, 1)) {
            connected = true;

            // For each linked form-227 multiple, 227000022 is passed through CTMath.PosValue and
            // then CTMath.MinValue against 6150000 before 227005029 and 227005042 are added; if
            // MinValue gives the smaller operand, an entry of 7000000 adds only 6150000.
            sumK13KonInt = sumK13KonInt + CTMath.MinValue(6150000, CTMath.PosValue(GetField(227000022, mult227))) +
                                        GetField(227005029, mult227) +
                                        GetField(227005042, mult227);


            // 227005028 is used twice: CTMath.PosValue of it joins nyttjanderattEBArr and
            // CTMath.AbsNegValue of it joins sumK13KonIntUtfall, and these two end up in 102000958
            // and 102000978.
            nyttjanderattEBArr = nyttjanderattEBArr + GetField(227000031, mult227) + CTMath.PosValue(GetField(227005028, mult227));



            sumK13KonIntUtfall = sumK13KonIntUtfall + CTMath.AbsNegValue(GetField(227005028, mult227));


            nyttjanderattEBArr = nyttjanderattEBArr + GetField(227005041, mult227);



          }


          mult227 = GetNextMultNoInForm(227, mult227);
        }
        //----------------------------------
        //K10
        //----------------------------------
        double k10Utfall = 0;
        double nyttjanderattForgifte = 0;

        double NotII3corp = 0;
      
        double NotII3 = 0;

        long mult205 = GetFirstMultNoInForm(205);

        bool connected205 = false;

        while (mult205 != 0) {

          // IsConnectedToK13 only ever sets connected205 to true, so the flag is reset per
          // multiple; the reset sits inside the branch below, which a true flag always enters.
          IsConnectedToK13(mult205, ref connected205);

          if (FormModel.IsLinkedTo(205, mult205, 102, 1) | connected205) {
            
              connectedKM = true;
              double K10intakt = GetField(205000022, mult205);
              double K10intaktNM = GetField(205005052, mult205);

              double tempIntakt = GetField(205000035, mult205);
              double tempIntaktNM = GetField(205005064, mult205);

              // Only form-205 multiples linked to form 102 but to no form-227 multiple add these
              // three fields; the long casts drop fractions, so 1234.7 becomes 1234.
              if (!connected205) {
               NotII3corp += (long)CTMath.PosValue(GetField(205010042, mult205));
               NotII3 += (long)CTMath.PosValue(GetField(205010014, mult205));
               nyttjanderattForgifte += GetField(205010024, mult205);
              }
              connected205 = false;

              // The marks pick the income pair: 205000007 the first pair, 205000008 the NM pair,
              // 205005007 whichever of 205000035 and 205005064 is larger with ties taking the
              // first pair, and no mark the first pair. Example with 205005007: 100 against 150
              // adds 205005052 and 150.
              if (IsXSet(205000007, mult205)) {
                sumK13KonInt += K10intakt;
                k10Utfall += tempIntakt;
              }
              else if (IsXSet(205000008, mult205)) {
                sumK13KonInt += K10intaktNM;
                k10Utfall += tempIntaktNM;
              }
              else if (IsXSet(205005007, mult205)) {
                if (tempIntakt >= tempIntaktNM) {
                  sumK13KonInt += K10intakt;
                  k10Utfall += tempIntakt;
                }
                else {
                  sumK13KonInt += K10intaktNM;
                  k10Utfall += tempIntaktNM;
                }
              }
              else {
                sumK13KonInt += K10intakt;
                k10Utfall += tempIntakt;
              }

            }
 
            // Written on every pass, including passes for unlinked multiples, so each field ends
            // with the running total after the last form-205 multiple; with no form-205 multiple
            // these fields are not written.
            SetField(102000902, k10Utfall);
            SetField(102000954, NotII3corp);
           SetField(102000969, NotII3);

           mult205 = GetNextMultNoInForm(205, mult205);
        }
        //----------------------------------
        //N3A
        //----------------------------------
        double sumSubFastighet = 0;
        double subFastighetUtfallMax1 = 0;
        double hyresKonsumtion = 0;
        double subFastighetUtfallPlus2 = 0;
        bool connectedN3A = false;

        // Form-207 multiples linked to form 102 multiple 1 feed four totals; three are written
        // inside the linked branch as running totals, so they change only when at least one
        // multiple is linked, and sumSubFastighet goes into 102000029 below.
        long mult207 = GetFirstMultNoInForm(207);


        while (mult207 != 0) {
          if (FormModel.IsLinkedTo(207, mult207, 102, 1)) {
            connectedN3A = true;

            sumSubFastighet += GetField(207000022, mult207) + GetField(207005024, mult207);


            subFastighetUtfallMax1 = subFastighetUtfallMax1 + GetField(207000033, mult207);

            hyresKonsumtion = hyresKonsumtion + GetField(207005013, mult207);

            subFastighetUtfallPlus2 = subFastighetUtfallPlus2 + GetField(207005042, mult207);

            SetField(102000909, subFastighetUtfallMax1);
            SetField(102000956, subFastighetUtfallPlus2);
            SetField(102000984, hyresKonsumtion);
          }

          mult207 = GetNextMultNoInForm(207, mult207);
        }

        // 102000958 and 102000978 come only from form 227, so they are written only when a
        // form-227 multiple was linked.
        if (connected) {
          SetField(102000958, nyttjanderattEBArr);
          SetField(102000978, sumK13KonIntUtfall);
        }
        // 102000029 gets the form-227 and form-205 income, the form-205 amounts and the form-207
        // sum together, and is locked when any of the three forms contributed; otherwise it is
        // unlocked and left as entered.
        if (connectedKM | connected | connectedN3A) {
          SetField(102000029, sumK13KonInt + nyttjanderattForgifte + sumSubFastighet);
          SetReadOnlyOnControl(102000029, true, true);
        }
        else {
          SetReadOnlyOnControl(102000029, false);
        }
      }

      /// <summary>
      /// Sets connected to true and returns at the first form-227 multiple linked to the given
      /// form-205 multiple; it never writes false, so the caller must reset the flag.
      /// </summary>
      void IsConnectedToK13(long multNoK10, ref bool connected) {
         long form227 = 227;
         long mult227 = GetFirstMultNoInForm(form227);
         while (mult227 != 0) {
            if (FormModel.IsLinkedTo(205, multNoK10, form227, mult227)) {
               connected = true;
               return;
            }
            mult227 = GetNextMultNoInForm(form227, mult227);
         }
      }

      //-----------------------------------------------------
      // K11
      //-----------------------------------------------------
      private bool IsConnectedToK11() {
         // Stops at the first form-249 multiple linked to form 102 multiple 1.
         long form249 = 249;
         long mult249 = GetFirstMultNoInForm(form249);
         bool connected = false;
         while (mult249 != 0) {
            if (FormModel.IsLinkedTo(form249, mult249, 102, 1)) {
               connected = true;
               break;
            }
            mult249 = GetNextMultNoInForm(form249, mult249);
         }
         return connected;
      }

      /// <summary>
      /// With a form-249 link, 102000068 is locked and gets CTMath.RoundHoundred of the summed
      /// 249000042 times 100, and 102000718 gets four fields summed over the linked multiples;
      /// 102000718 then feeds the 102000043 total in UpdatePage1. Without a link only the lock is
      /// lifted.
      /// </summary>
      private void GetValuesFromK11() {
         double K11_6_1_1R = 0;
         double K11_6_2Z = 0;

         if (IsConnectedToK11()) {
            SetReadOnlyOnControl(102000068, true, true);
            long form249 = 249;

            long mult249 = GetFirstMultNoInForm(form249);
            while (mult249 != 0) {
               if (FormModel.IsLinkedTo(form249, mult249, 102, 1)) {
                  K11_6_1_1R = K11_6_1_1R + GetField(249000042, mult249);
                  K11_6_2Z = K11_6_2Z + GetField(249000050, mult249) +
                                    GetField(249000060, mult249) +
                                    GetField(249000070, mult249) +
                                    GetField(249000080, mult249);
               }

               mult249 = GetNextMultNoInForm(form249, mult249);
            }
            SetField(102000068, CTMath.RoundHoundred(K11_6_1_1R) * 100, 1);
            SetField(102000718, K11_6_2Z, 1);
         }
         else {
            SetReadOnlyOnControl(102000068, false);
         }
      }
      /**********************************************************************
       * Hämta värden från K15A K15B
       * ********************************************************************/
      public void GetValuesFromK15A_K15B() {
        // A link to either form 120 or form 210 triggers all four sums, so the fields of the other
        // form are also rewritten with whatever its sums give; with neither linked the four fields
        // and their locks are left alone.
        bool connected = false;

        double K15A_24_R = 0;
        double K15A_24_Z = 0;
        double K15B_31_R = 0;
        double K15B_31_Z = 0;

        if (IsLinked(102, 120) || IsLinked(102, 210)) {
          connected = true;
        }

        if (connected) {
          K15A_24_R += SumFieldsOnAllConnectedMultiples(102, 120, 120000030);
          K15A_24_Z += SumFieldsOnAllConnectedMultiples(102, 120, 120000031);
          K15B_31_R += SumFieldsOnAllConnectedMultiples(102, 210, 210000036);
          // Three form-210 fields are added together for 102000987.
          K15B_31_Z += SumFieldsOnAllConnectedMultiples(102, 210, 210000037,210000021,210000023);
          SetField(102000965, K15A_24_R);
          SetField(102000966, K15B_31_R);
          SetField(102000986, K15A_24_Z);
          SetField(102000987, K15B_31_Z);
        }


      }

      /**********************************************************************
       * Hämta värden från K7, K8 och K2
       * ********************************************************************/
      public void GetValuesFromK7_K8_K2() {

        // Form-240 multiples count here only with 240005051 set and 240005050 clear;
        // GetValuesFromK2_K5_K6 sends the reverse case to 102000939 and the both-clear case to
        // 102000049, so each multiple's 240005032 lands in one of these, and in none when both
        // marks are set.
        bool connectedK7 = false;
        double K7_22_R = 0;
        double K8_5_R = 0;
        double K7_22_Z = 0;
        double K8_5_Z = 0;
        double K2TaxMän = 0;

        if (IsLinked(102, 115) || IsLinked(102, 245)) {
          connectedK7 = true;
        }
        if (IsLinked(102, 240)) {
          for (long mult = GetFirstMultNoInForm(240); mult != 0; mult = GetNextMultNoInForm(240, mult)) {
            if (FormModel.IsLinkedTo(240, mult, 102, 1)) {
              if (!IsXSet(240005050, mult) && IsXSet(240005051, mult)) {
                K2TaxMän += GetField(240005032, mult);
              }
            }
          }

        }
        // 102000052 is locked and rewritten when form 115, 245 or 240 is linked; 102000067 is
        // locked and written only with form 115 or 245, and is only unlocked, not written, when
        // form 240 alone is linked.
        if (connectedK7 || IsLinked(102, 240)) {

          SetReadOnlyOnControl(102000052, true, true);

          if (connectedK7) {
            SetReadOnlyOnControl(102000067, true, true);
          }
          else {
            SetReadOnlyOnControl(102000067, false);
          }
          K7_22_R += SumFieldsOnAllConnectedMultiples(102, 115, 115000022);
          K8_5_R += SumFieldsOnAllConnectedMultiples(102, 245, 245000045);
          K7_22_Z += SumFieldsOnAllConnectedMultiples(102, 115, 115000063);
          K8_5_Z += SumFieldsOnAllConnectedMultiples(102, 245, 245000048);

          // SetSumKapital adds 0.9 of 102000052 and subtracts 0.63 of 102000067; for example 10000
          // and 2000 move the capital sum by 9000 and by -1260.
          SetField(102000052, K7_22_R + K8_5_R + K2TaxMän);

          if (connectedK7) {
            SetField(102000067, K7_22_Z + K8_5_Z);
          }
        }
        else {
          SetReadOnlyOnControl(102000052, false);
        }
      }
      //-----------------------------------------------------------------------
      // Hämta värden från K2, K5, K6
      //-----------------------------------------------------------------------
      public void GetValuesFromK2_K5_K6() {
        bool connectedK2 = false;
        bool connectedK5 = false;
        bool connectedK6 = false;

        double trp4VPI = 0;
        double trp4R = 0;
        double trp3VPI = 0;
        double trp3R = 0;

        double K2IkPerson = 0;
        double K2TaxMän = 0;

        if (IsLinked(102, 240))
          connectedK2 = true;
        if (IsLinked(102, 180))
          connectedK5 = true;
        if (IsLinked(102, 195))
          connectedK6 = true;
        if (connectedK2) {
          for (long mult = GetFirstMultNoInForm(240); mult != 0; mult = GetNextMultNoInForm(240, mult)) {
            if (FormModel.IsLinkedTo(240, mult, 102, 1)) {
              if (!IsXSet(240005050, mult) && !IsXSet(240005051, mult)) {
                K2IkPerson += GetField(240005025, mult) + GetField(240005032, mult) + GetField(240005010, mult);
              }
              if (IsXSet(240005050, mult) && !IsXSet(240005051, mult)) {
                K2TaxMän += GetField(240005032, mult);
              }
            }
          }
        }

        if (connectedK5) {
          for (long mult = GetFirstMultNoInForm(180); mult != 0; mult = GetNextMultNoInForm(180, mult)) {
            if (FormModel.IsLinkedTo(180, mult, 102, 1)) {
              // For a linked form-180 multiple with neither 180000045 nor 180000046 set, 180000070
              // and 180000071 go to the two totals; with either set only 180000067 is added, to
              // trp4R. The inner test of the else branch always holds, since that branch is
              // reached only when a mark is set.
              if (!IsXSet(180000045, mult) && !IsXSet(180000046, mult)) {
                trp4R += GetField(180000070, mult);
                trp3R += GetField(180000071, mult);
              }
              else {
                if (IsXSet(180000045, mult) || (IsXSet(180000046, mult))) {
                  trp4R += GetField(180000067, mult);
                }
              }

            }
          }
        }

        if (connectedK6) {
          for (long mult = GetFirstMultNoInForm(195); mult != 0; mult = GetNextMultNoInForm(195, mult)) {
            if (FormModel.IsLinkedTo(195, mult, 102, 1)) {
              // Form-195 multiples are split the same way: 195000062 and 195000063 with neither
              // mark, otherwise 195000069 alone.
              if (!IsXSet(195000046, mult) && !IsXSet(195000047, mult)) {
                trp4VPI += GetField(195000062, mult);
                trp3VPI += GetField(195000063, mult);
              }
              else {
                trp4VPI += GetField(195000069, mult);

              }
            }
          }
        }
        // A link to form 240, 180 or 195 locks 102000049 and 102000066 and writes all three
        // targets, 102000939 without a lock; SetSumKapital subtracts half of 102000066, so 4000
        // removes 2000.
        if (connectedK5 || connectedK6 || connectedK2) {
          SetReadOnlyOnControls(true, true, 102000049, 102000066);
          SetField(102000049, trp4R + trp4VPI + K2IkPerson);
          SetField(102000066, trp3R + trp3VPI);
          SetField(102000939, K2TaxMän);
        }
        else {
          SetReadOnlyOnControls(false, false, 102000049, 102000066);
        }
      }
      //-------------------------------------------
      // FR
      //-------------------------------------------
      public void GetValuesFromFR() {
        // Fills 102000908, 102000907 and 102000917 from form-265 links, 102000907 being two link
        // values less three others; UpdatePage1 calls this only when no form-266 multiple is
        // linked, so from there the 102000735 to 102000740 block is always reached.
        if (FRisConnected()) {
          SetField(102000908, (SumFieldsOnAllConnectedMultiples(102, 265, 265005198) + SumFieldsOnAllConnectedMultiples(102, 265, 265000131)));
          SetField(102000907, (GetLinkValue(102, 265, 265000130) + GetLinkValue(102, 265, 265005197) -
                               GetLinkValue(102, 265, 265000151) - GetLinkValue(102, 265, 265000156)
                                                                   - GetLinkValue(102, 265, 265000121)));
          SetField(102000917, GetLinkValue(102, 265, 265010086));
          if (!RUisConnected()) {
            SetField(102000735, GetLinkValue(102, 265, 265000119));
            SetField(102000736, GetLinkValue(102, 265, 265000121));
            SetField(102000737, GetLinkValue(102, 265, 265000157));
            SetField(102000738, GetLinkValue(102, 265, 265000156));
            SetField(102000739, GetLinkValue(102, 265, 265000152));
            SetField(102000740, GetLinkValue(102, 265, 265000151));
          }
        }
      }
      //-------------------------------------------
      // RU
      //-------------------------------------------
      public void GetValuesFromRU() {
        // Form-266 counterpart for the same target fields with its own source fields; 102000735 to
        // 102000740 are written only when no form-265 multiple is linked, so with both forms
        // linked neither method writes them during UpdatePage1.
        if (RUisConnected()) {
          SetField(102000908, GetLinkValue(102, 266, 266000192) +
                              GetLinkValue(102, 266, 266005493));

          SetField(102000907, GetLinkValue(102, 266, 266000191) + GetLinkValue(102, 266, 266005492) -
                                      GetLinkValue(102, 266, 266000091) -
                                      GetLinkValue(102, 266, 266000101) -
                                      GetLinkValue(102, 266, 266000111));
          SetField(102000917, GetLinkValue(102, 266, 266000391));
          if (!FRisConnected()) {
            SetField(102000735, GetLinkValue(102, 266, 266000110));
            SetField(102000736, GetLinkValue(102, 266, 266000111));
            SetField(102000737, GetLinkValue(102, 266, 266000102));
            SetField(102000738, GetLinkValue(102, 266, 266000101));
            SetField(102000739, GetLinkValue(102, 266, 266000092));
            SetField(102000740, GetLinkValue(102, 266, 266000091));

          }
        }
      }
      //-------------------------------------------
      // BRN
      //-------------------------------------------
      public void GetValuesFromBrn() {
        // Every form-589 multiple is tested against this worksheet's multiple without stopping
        // early.
        bool connected = false;
        long mult589 = GetFirstMultNoInForm(589);
        while (mult589 != 0) {
          if (FormModel.IsLinkedTo(589, mult589, 102, GetMultNo()))
            connected = true;
          mult589 = GetNextMultNoInForm(589, mult589);
        }
        if (connected) {
          // With FR or RU linked, the form-589 amounts are added on top of what GetValuesFromRU or
          // GetValuesFromFR wrote earlier in the same UpdatePage1 pass; otherwise they replace the
          // three fields. Example: 102000907 = 3000 from RU and 589000151 = 500 gives 3500.
          if (FRisConnected() || RUisConnected()) {
            SetField(102000908, GetField(102000908) + GetLinkValue(102, 589, 589000152) + GetLinkValue(102, 589, 589000052));


            SetField(102000907, GetField(102000907) + GetLinkValue(102, 589, 589000151));


            SetField(102000917, GetField(102000917) + GetLinkValue(102, 589, 589000201));
          }
          else {
            SetField(102000908, GetLinkValue(102, 589, 589000152) + GetLinkValue(102, 589, 589000052));
            SetField(102000907, GetLinkValue(102, 589, 589000151));
            SetField(102000917, GetLinkValue(102, 589, 589000201));
          }

        }
      }


      //-----------------------------------------------------------------------
      // Hämta värden från KL
      //-----------------------------------------------------------------------
      public void GetValuesFromKL() {
        double huvInledTjanstenErs = 0;

        double huvInledTjanstenErsVID = 0;
        double huvOlovligUtdelning = 0;
        double huvOlovligUtdelningKval = 0;

        double sumKvalTjmHava = 0;

        // With form 535 linked, six fields are locked and 102000928 is set not to display a zero.
        if (IsLinked(102, 535)) {
          SetReadOnlyOnControls(true, true, 102000011, 102000013, 102000021, 102000023, 102000928, 102000925);
          SetShowZero(false, 102000928);

          // The next four follow the pair rule: a computed value is stored only when it differs
          // from its partner field, else 0. Example: link values 30000 less 5000 and 2000 give
          // 23000, which is stored unless 102000010 already holds 23000.
          huvInledTjanstenErs = GetLinkValue(102, 535, 535000033) - GetLinkValue(102, 535, 535000028) - GetLinkValue(102, 535, 535000031);
          if (huvInledTjanstenErs == GetField(102000010))
            huvInledTjanstenErs = 0;
          SetField(102000011, huvInledTjanstenErs);

          huvInledTjanstenErsVID = GetLinkValue(102, 535, 535000028) + GetLinkValue(102, 535, 535000031);
          if (huvInledTjanstenErsVID == GetField(102000012))
            huvInledTjanstenErsVID = 0;
          SetField(102000013, huvInledTjanstenErsVID);

          huvOlovligUtdelning = GetLinkValue(102, 535, 535000038) + GetLinkValue(102, 535, 535000041) + GetLinkValue(102, 535, 535000081) + GetLinkValue(102, 535, 535000084);
          if (huvOlovligUtdelning == GetField(102000020))
            huvOlovligUtdelning = 0;
          SetField(102000021, huvOlovligUtdelning);

          huvOlovligUtdelningKval = GetLinkValue(102, 535, 535000044) + GetLinkValue(102, 535, 535000047) + GetLinkValue(102, 535, 535000087) + GetLinkValue(102, 535, 535000090);
          if (huvOlovligUtdelningKval == GetField(102000022))
            huvOlovligUtdelningKval = 0;
          SetField(102000023, huvOlovligUtdelningKval);

          // 102000699 is what UpdatePage1 uses instead of 102000024 as the base of 102000025 when
          // form 535 is linked.
          sumKvalTjmHava = GetLinkValue(102, 535, 535000056) + GetLinkValue(102, 535, 535000059);
          SetField(102000699, sumKvalTjmHava);

          SetField(102000925, GetLinkValue(102, 535, 535000053) + GetLinkValue(102, 535, 535000065) + GetLinkValue(102, 535, 535000034));
          SetField(102000928, GetLinkValue(102, 535, 535000200));

          double fixera27kapInkomst = 0;
          double fixera27kapInkomst1 = 0;

          // On each linked form-535 multiple, 535000056 and 535000059 are added unless their own
          // X-field holds X, while 535000028 and 535000031 are added only when theirs does.
          long mult535 = GetFirstMultNoInForm(535);
          while (mult535 != 0) {
            if (FormModel.IsLinkedTo(535, mult535, 102, GetMultNo())) {
              if (GetXField(535000161, mult535) != "X") {
                fixera27kapInkomst = fixera27kapInkomst + GetField(535000056, mult535);
              }
              if (GetXField(535000162, mult535) != "X") {
                fixera27kapInkomst = fixera27kapInkomst + GetField(535000059, mult535);
              }
              if (GetXField(535000128, mult535) == "X") {
                fixera27kapInkomst1 = fixera27kapInkomst1 + GetField(535000028, mult535);
              }
              if (GetXField(535000131, mult535) == "X") {
                fixera27kapInkomst1 = fixera27kapInkomst1 + GetField(535000031, mult535);
              }
            }
            mult535 = GetNextMultNoInForm(535, mult535);
          }
          SetField(102000947, fixera27kapInkomst);
          SetField(102000929, fixera27kapInkomst1);
        }
        else {
          SetReadOnlyOnControls(false, false, 102000011, 102000013, 102000021, 102000023, 102000928, 102000925);
        }
      }

      /// <summary>
      /// The three ref values are set only when form 900 multiple 1 exists; otherwise the caller's
      /// values pass through unchanged. The bool is the negation of FormatString.DoubleToBool
      /// applied to 900000178.
      /// </summary>
      public void GetNedsEgenAvgSB(ref double regionalNeds, ref double nedsMedelAlders, ref bool delagareHB_EnkeltBolag) {

        if (FormExist(900, 1)) {

          regionalNeds = GetField(900005135, 1);
          nedsMedelAlders = GetOneOfTwoValues(900005130, 900000179, 1);

          delagareHB_EnkeltBolag = !FormatString.DoubleToBool(GetField(900000178, 1));
        }
      }

      //------------------------------------
      // Privat tjänst
      // ----------------------------------- 

      public void SetSumTjanst() {
        double summa;


        // Kept so form 660 is re-summed only when 102000960 actually changes.
        double oldSum = GetField(102000960, 1);


        // Each pair of a base field and its computed partner is read through GetOneOfTwoValues
        // rather than field by field.
        summa = GetOneOfTwoValues(102000010, 102000011);
        summa += GetOneOfTwoValues(102000012, 102000013);


        // The field less 11000 goes through CTMath.MaxValue with 0, and 102000018 likewise with
        // 5000; if the larger operand is returned, 14000 in 102000014 deducts 3000 and 9000
        // deducts nothing.
        summa -= CTMath.MaxValue(0, GetField(102000014, 1) - 11000);
        summa -= GetField(102000016, 1);
        summa -= GetField(102000017, 1);

        summa -= CTMath.MaxValue(0, GetField(102000018, 1) - 5000);

        summa += GetOneOfTwoValues(102000020, 102000021);
        summa += GetOneOfTwoValues(102000022, 102000023);

        summa += GetOneOfTwoValues(102000024, 102000025);

        summa += GetOneOfTwoValues(102000027, 102000028);

        summa += GetField(102000029, 1);
        // The result goes through CTMath.PosValue and is stored in both 102000960 and 102000955.
        SetField(102000960, CTMath.PosValue(summa));
        SetField(102000955, CTMath.PosValue(summa));

        if (oldSum != GetField(102000960, 1) && FormExist(660, 0)) {

          Form blanketten660 = FormModel.GetForm(660, 1);
          FormControlEvent workSheet660 = WinSkattMain.Instance.CreateTemplateForm(blanketten660.GetFirstPageNo(), blanketten660.MultNo);


          workSheet660.PreProcessForm();
          workSheet660.SumAll();
        }
      }

      //------------------------------------
      // Privat (kapital)
      // ----------------------------------- 

      public void SetSumKapital() {
        // Weights fields of multiple 1: 102000052 is added at 0.9, while the 102000064 pair at
        // 0.7, 102000066 at 0.5 and 102000067 at 0.63 are subtracted. The result is stored without
        // clamping, so 102000961 can be negative.
        double sumKapital;
        double med;

        sumKapital = GetOneOfTwoValues(102000030, 102000031, 1);

        sumKapital += GetOneOfTwoValues(102000040, 102000041, 1);

        sumKapital += GetField(102000046, 1);

        sumKapital += GetOneOfTwoValues(102000047, 102000048, 1);

        sumKapital += GetField(102000052, 1) * 0.9;


        sumKapital -= GetOneOfTwoValues(102000050, 102000051, 1);

        sumKapital -= GetOneOfTwoValues(102000064, 102000065, 1) * 0.7;

        sumKapital -= GetField(102000066, 1) * 0.5;

        sumKapital -= GetField(102000067, 1) * 0.63;

        // med nets the 102000042 pair against the 102000057 pair; a positive net is added in full,
        // a zero or negative one at 0.7, so 1000 adds 1000 and -1000 adds -700.
        med = GetOneOfTwoValues(102000042, 102000043, 1) - GetOneOfTwoValues(102000057, 102000058, 1);

        if (med > 0) {
          sumKapital += med;
        } else {
          sumKapital += med * 0.7;
        }

        // 102005070 and 102005071 are set on page two, which is why UpdatePage2 calls this again
        // after rewriting them.
        sumKapital += GetField(102005070, 1);

        sumKapital -= GetField(102005071, 1);

        SetField(102000961, sumKapital);

      }

      /*-----------------------------------------
        * Summering       
        *-----------------------------------------*/
      public override void SumAll() {

         SetValuesFromBUF_Forms(102);
         // GetFastighetValuesFromFR may zero or fill 102000080, 102000083, 102000089 and 102000092
         // before UpdatePage1 reads the form.
         GetFastighetValuesFromFR();

          UpdatePage1();

         // The phone number is copied only when BasInfo has one and 102005151 is still empty, so
         // an entered value is kept; BasInfo.PersonNo is written on every call.
         if (WinSkattMain.Instance.BasInfo.TelephoneNoArb.Length > 0 && EmptyField(102005151, GetMultNo())) {
            SetField(102005151, WinSkattMain.Instance.BasInfo.TelephoneNoArb);
         }
          SetField(102005006, WinSkattMain.Instance.BasInfo.PersonNo);
          // The static flag is true only around UpdatePage2, so UpdatePage1 above reaches its
          // calculation update only if the flag was already set when SumAll began.
          updateSkatteberakning = true;
          UpdatePage2();
          updateSkatteberakning = false;


      }

      /// <summary>
      /// Skipped when any form-560 multiple is linked to this multiple. Otherwise three totals are
      /// gathered from form-265 multiples linked to form 102 multiple 1, and 102000092 takes the
      /// amount of the first entry carrying a reference mark.
      /// </summary>
      public void GetFastighetValuesFromFR() {
         double fa2Tax = 0;
         double fa2TaxDelagande = 0;
         double fa2TaxDelagandeVPI = 0;
         bool corrGjords = false;

         for (long mult = GetFirstMultNoInForm(560); mult != 0; mult = GetNextMultNoInForm(560, mult)) {
            if (FormModel.IsLinkedTo(560, mult, 102, GetMultNo())) {
               corrGjords = true;
            }
         }
         if (!corrGjords) {
            bool refInFastighetsbeskattning = false;
            long ref265 = 0;
            long ref265Count = 0;
            for (long mult = GetFirstMultNoInForm(265); mult != 0; mult = GetNextMultNoInForm(265, mult)) {
               if (FormModel.IsLinkedTo(265, mult, 102, 1)) {
                  // Any of nine marks zeroes four fields and locks three; the locks are decided
                  // again after the loop from the totals, so what lasts from this step is the
                  // zeroing of fields whose total stays 0 and of 102000092 when no reference is
                  // found.
                  if (IsXSet(265000700, mult) || IsXSet(265000701, mult) ||
                     IsXSet(265000702, mult) || IsXSet(265000704, mult) ||
                     IsXSet(265000705, mult) || IsXSet(265000706, mult) ||
                     IsXSet(265000708, mult) || IsXSet(265000709, mult) ||
                     IsXSet(265000710, mult)) {
                     SetZeroField(102000080, 102000083, 102000092, 102000089);
                     SetReadOnlyOnControls(true, true, 102000080, 102000083, 102000089);
                  } else {
                     SetReadOnlyOnControls(false, false, 102000080, 102000083, 102000089);
                  }
                  // Each of three slots has a group of three marks joined by else-if, so only the
                  // first set mark of a group counts: the first adds the slot amount to
                  // fa2TaxDelagande, the second to fa2Tax, the third to fa2TaxDelagandeVPI.
                  if (IsXSet(265000700, mult)) {
                     fa2TaxDelagande = fa2TaxDelagande + GetField(265000916, mult);
                     // A reference mark on the first or second choice sets 102000930 or 102000931
                     // to X and clears the other; a later marked entry overwrites this, so the
                     // last one processed decides these two fields.
                     if (IsXSet(265000703, mult)) {
                        // Only the first reference found is kept: ref265 holds its slot, 1 to 3,
                        // and ref265Count its multiple number, used after the loop to copy that
                        // slot's amount into 102000092.
                        if (!refInFastighetsbeskattning) {
                           refInFastighetsbeskattning = true;
                           ref265 = 1;
                           ref265Count = mult;
                        }
                        SetField(102000930, "X");
                        SetField(102000931, null);
                     }
                  } else if (IsXSet(265000701, mult)) {
                     fa2Tax = fa2Tax + GetField(265000916, mult);
                     if (IsXSet(265000703, mult)) {
                        if (!refInFastighetsbeskattning) {
                           refInFastighetsbeskattning = true;
                           ref265 = 1;
                           ref265Count = mult;
                        }
                        SetField(102000930, null);
                        SetField(102000931, "X");
                     }
                  } else if (IsXSet(265000702, mult)) {
                     fa2TaxDelagandeVPI = fa2TaxDelagandeVPI + GetField(265000916, mult);
                  }
                  if (IsXSet(265000704, mult)) {
                     fa2TaxDelagande = fa2TaxDelagande + GetField(265000917, mult);
                     if (IsXSet(265000707, mult)) {
                        if (!refInFastighetsbeskattning) {
                           refInFastighetsbeskattning = true;
                           ref265 = 2;
                           ref265Count = mult;
                        }
                        SetField(102000930, "X");
                        SetField(102000931, null);
                     }
                  } else if (IsXSet(265000705, mult)) {
                     fa2Tax = fa2Tax + GetField(265000917, mult);
                     if (IsXSet(265000707, mult)) {
                        if (!refInFastighetsbeskattning) {
                           refInFastighetsbeskattning = true;
                           ref265 = 2;
                           ref265Count = mult;
                        }
                        SetField(102000930, null);
                        SetField(102000931, "X");
                     }
                  } else if (IsXSet(265000706, mult)) {
                     fa2TaxDelagandeVPI = fa2TaxDelagandeVPI + GetField(265000917, mult);
                  }
                  if (IsXSet(265000708, mult)) {
                     fa2TaxDelagande = fa2TaxDelagande + GetField(265000918, mult);
                     if (IsXSet(265000711, mult)) {
                        if (!refInFastighetsbeskattning) {
                           refInFastighetsbeskattning = true;
                           ref265 = 3;
                           ref265Count = mult;
                        }
                        SetField(102000930, "X");
                        SetField(102000931, null);
                     }
                  } else if (IsXSet(265000709, mult)) {
                     fa2Tax = fa2Tax + GetField(265000918, mult);
                     if (IsXSet(265000711, mult)) {
                        if (!refInFastighetsbeskattning) {
                           refInFastighetsbeskattning = true;
                           ref265 = 3;
                           ref265Count = mult;
                        }
                        SetField(102000930, null);
                        SetField(102000931, "X");
                     }
                  } else if (IsXSet(265000710, mult)) {
                     fa2TaxDelagandeVPI = fa2TaxDelagandeVPI + GetField(265000918, mult);
                  }
               }
            }
            if (refInFastighetsbeskattning) {
               if (ref265 == 1) {
                  SetField(102000092, GetField(265000916, ref265Count));
               } else if (ref265 == 2) {
                  SetField(102000092, GetField(265000917, ref265Count));
               } else if (ref265 == 3) {
                  SetField(102000092, GetField(265000918, ref265Count));
               }
            }
            // A positive total locks and fills its field; a zero or negative total leaves the
            // field unlocked with its current value, which is 0 if a marked multiple zeroed it
            // above.
            if (fa2TaxDelagande > 0) {
               SetReadOnlyOnControl(102000080, true, true);
               SetField(102000080, fa2TaxDelagande);
            } else {
               SetReadOnlyOnControl(102000080, false);
            }
            if (fa2Tax > 0) {
               SetReadOnlyOnControl(102000083, true, true);
               SetField(102000083, fa2Tax);
            } else {
               SetReadOnlyOnControl(102000083, false);
            }
            if (fa2TaxDelagandeVPI > 0) {
               SetReadOnlyOnControl(102000089, true, true);
               SetField(102000089, fa2TaxDelagandeVPI);
            } else {
               SetReadOnlyOnControl(102000089, false);
            }
         }
      }
   }
}
