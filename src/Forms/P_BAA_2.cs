/*
 * Keeps a table of share transactions current: 27 rows of eight fields each, with a code, a date,
 * an event, a count, a running count, an amount, a running amount and an average per share.
 * ProcessControl picks the column from the field number modulo 8. It checks or corrects the edited
 * value and then calls ProcessOneRow on the row's last field. ProcessOneRow carries the running
 * totals from the row above when both rows share a code, and walks on through the following rows
 * with that code, calling UpdateOneRow for each. The event column has a six-item right-click menu,
 * and each choice re-enters ProcessControl, so picked and typed events get the same checks.
 */
using System;
using CoreBotManager;
using CoreCommonTypes;
using CoreEventManager;
using CoreFileSerializer;
using CoreFormModel;
using CoreFormMode;
using CoreHelpManager;
using CoreImportExport;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CorePrintEngine;
using CoreTableModel;
using CoreConversionManager;
using System.Windows;
using System.Globalization;
using System.Drawing;
using CoreUtilities;
using CommonWinSkattFunctions;

namespace Forms {
  public class P_BAA_2 : P_BAA {
    public P_BAA_2(long pageNo, long multNo) : base(pageNo, multNo) {
    }

    /// <summary>
    /// UpdateIB runs before the first recalculation. ProcessOneRow(545005008) starts at the first
    /// row and reaches only the consecutive rows below it that share its code.
    /// </summary>
    public override int PreProcessForm() {
      //--- This method is executed before the form is shown.
      //--- To interrupt the form dialog use:
      //--- return(1);

      base.PreProcessForm();
      UpdateIB();
      ProcessOneRow(545005008);
      // 545005003 is the event field of the first row. Stepping by 8 up to 545005211 gives the
      // event field of each of the 27 rows, the same set listed in the two popup handlers.
      for (long j = 545005003; j <= 545005211; j += 8) {
        InitializePopupMenu(j);
      }


      return 0;
    }

    public override int PostProcessForm() {
      //--- This method is executed when the form is closed.
      //--- To interrupt the form dialog use:
      //--- return(1);

      base.PostProcessForm();
      UpdateAnskaffVarde();

      return 0;
    }

    public override int ProcessControl(long controlNo) {
      //--- This method is executed when a text field looses focus.
      //--- To interrupt execution use:
      //---   return(1);

      base.ProcessControl(controlNo);

      string fieldValueString;
      // The column comes from fieldNo modulo 8: 1 for a row's first field and 0 for its eighth.
      // Every offset below is applied to controlNo, not to fieldNo.
      long fieldNo = CoreMainForm.MainForm.ControlNoToFieldNo(controlNo);
      if ((controlNo == 545005501L)) { //New Row is added
        return 0;
      }


      long remainder;
      remainder = (fieldNo % 8);
      long LocalSwitchVar = remainder;
      // A remainder of a modulo 8 operation is never above 7, so this branch is empty; a negative
      // fieldNo would give a negative remainder and land in the default case.
      if (LocalSwitchVar > 7) {
      } else {
        switch (LocalSwitchVar) {
          // Column 1, the code. From the second row on, a typed " or + copies the code of the row
          // above (controlNo - 8). Either way the row is then recalculated from its last field,
          // controlNo + 7.
          case 1: /*Händelse */
            //Händelserad
            if (controlNo > 545005008L) {
              fieldValueString = GetXField(controlNo);
              if ((fieldValueString == "\"") || (fieldValueString == "+")) {
                SetField(controlNo, GetXField(controlNo - 8));
              } //End If
            } //End If
            ProcessOneRow((controlNo + 7));
            break;
          case 2:
            CheckDate(controlNo);
            break;
          // Column 3, the event. An invalid value only raises a warning and stays in the field. A
          // lone K in either case is rewritten to Köp, while other short forms such as F are kept
          // as typed. Neither branch recalculates the row.
          case 3: {
              if (!ValidAction(GetXField(controlNo))) {
                CoreSharedResources.Dialogs.QuickMessage.Show("Felaktig händelse", CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
              } //End If
              if (((GetXField(controlNo)).ToUpper(CultureInfo.InvariantCulture) == "K")) {
                SetField(controlNo, "Köp");
              }

              break;
            }
          // Column 4, the count, with the event one field to the left. The negated conditions read
          // as "event is KÖP and value is below zero" and "event is FÖRS and value is above zero".
          // Example: Förs with 40 becomes -40, and Köp with -40 goes through CTMath.AbsValue. The
          // row is then recalculated from controlNo + 4.
          case 4: //Nominellt belopp  
            if (!((GetXField(controlNo - 1).ToUpper(CultureInfo.InvariantCulture) != "KÖP") || !((GetField(controlNo)) < 0))) {
              CoreSharedResources.Dialogs.QuickMessage.Show("Eftersom transaktionen är ett \'Köp\' kommer WinSkatt att korrigera värdet så att det redovisas positivt.",
                CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
              SetField(controlNo, CoreCommonTypes.CTMath.AbsValue(GetField(controlNo)));
            }
            if (!((GetXField(controlNo - 1).ToUpper(CultureInfo.InvariantCulture) != "FÖRS") || !((GetField(controlNo)) > 0))) {
              CoreSharedResources.Dialogs.QuickMessage.Show("Eftersom transaktionen är en \'Försäljning\' kommer WinSkatt att korrigera värdet så att det redovisas negativt.",
                CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
              SetField(controlNo, -GetField(controlNo));
            }
            ProcessOneRow((controlNo + 4));
            break;
          case 5:

            // Columns 5 and 7 get no checks. They only trigger the recalculation, and UpdateOneRow
            // overwrites both of them.
            ProcessOneRow((controlNo + 3));
            break;
          // Column 6, the amount: the same sign rule as column 4, but the event is three fields to
          // the left.
          case 6: //Kronbelopp
            if (!((GetXField(controlNo - 3).ToUpper(CultureInfo.InvariantCulture) != "KÖP") || !((GetField(controlNo)) < 0))) {
              CoreSharedResources.Dialogs.QuickMessage.Show("Eftersom transaktionen är ett \'Köp\' kommer WinSkatt att korrigera värdet så att det redovisas positivt.",
                CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
              SetField(controlNo, CoreCommonTypes.CTMath.AbsValue(GetField(controlNo)));
            }
            if (!((GetXField(controlNo - 3).ToUpper(CultureInfo.InvariantCulture) != "FÖRS") || !((GetField(controlNo)) > 0))) {
              CoreSharedResources.Dialogs.QuickMessage.Show("Eftersom transaktionen är en \'Försäljning\' kommer WinSkatt att korrigera värdet så att det redovisas negativt.",
                CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
              SetField(controlNo, -GetField(controlNo));
            }

            ProcessOneRow((controlNo + 2));
            break;
          case 7:
            ProcessOneRow((controlNo + 1));
            break;
          case 0:
            ProcessOneRow(controlNo);
            break;
          default:
            break;
        }
      } //End If

      return 0;
    }

    public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
      //--- This method is executed when mouse right click.
      //--- To interrupt execution use:
      //---   return(1);

      ProcessButtonClicked(controlNo);

      // The 27 cases are the event fields. Choices 1 to 6 match, in order, the six items built by
      // ProcessDynamicContextPopUpMenuItems, so the two lists must change together. Each choice
      // writes the short event text and reruns ProcessControl for its event checks, and any other
      // choice changes nothing.
      switch (controlNo) {
        //-----------
        case 545005003:
        case 545005011:
        case 545005019:
        case 545005027:
        case 545005035:
        case 545005043:
        case 545005051:
        case 545005059:
        case 545005067:
        case 545005075:
        case 545005083:
        case 545005091:
        case 545005099:
        case 545005107:
        case 545005115:
        case 545005123:
        case 545005131:
        case 545005139:
        case 545005147:
        case 545005155:
        case 545005163:
        case 545005171:
        case 545005179:
        case 545005187:
        case 545005195:
        case 545005203:
        case 545005211: {


            //popupmeny vid högerklick
            switch (choice) {
              case 1: //IB
                SetField(controlNo, ("IB"));
                ProcessControl(controlNo);
                break;
              case 2: //Köp
                SetField(controlNo, ("Köp"));
                ProcessControl(controlNo);
                break;
              case 3: //Försäljning
                SetField(controlNo, ("Förs"));
                ProcessControl(controlNo);
                break;
              case 4: //Split
                SetField(controlNo, ("Split"));
                ProcessControl(controlNo);
                break;
              case 5: //Nyemission
                SetField(controlNo, ("N"));
                ProcessControl(controlNo);
                break;
              case 6: //Fondemission
                SetField(controlNo, ("F"));
                ProcessControl(controlNo);
                break;
            }

            break;
          }
        default: {
            CommonWinSkattFunctions.WinSkattFormWorksheet.ProcessRightMouseButtonDown_External(controlNo, choice, this);
            break;
          }
      }

      return 0;
    }

    public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo) {
      //--- This method is executed just prior a right mouse click popup menu list is displayed in order to allow dynamic 
      //--- modification of the list box items.
      //---
      //--- To interrupt execution use:
      //---   return(NULL);

      string[] PopupItemList = null;




      // Only the event fields get the list, and any other control gets null. The item order fixes
      // the choice numbers used in ProcessRightMouseButtonDown.
      switch (controlNo) {
        //-----------
        case 545005003:
        case 545005011:
        case 545005019:
        case 545005027:
        case 545005035:
        case 545005043:
        case 545005051:
        case 545005059:
        case 545005067:
        case 545005075:
        case 545005083:
        case 545005091:
        case 545005099:
        case 545005107:
        case 545005115:
        case 545005123:
        case 545005131:
        case 545005139:
        case 545005147:
        case 545005155:
        case 545005163:
        case 545005171:
        case 545005179:
        case 545005187:
        case 545005195:
        case 545005203:
        case 545005211: {
            PopupItemList = new string[] { "IB - Ingående balans", "Köp", "Förs - Försäljning", "Split", "N - Nyemission", "F - Fondemission" };


            break;
          }
      } //End Select



      return PopupItemList;
    }


    /// <summary>
    /// controlNo is a row's last field. The row counts as a sale when all three hold: the event
    /// (controlNo - 5) is FÖRS, F or empty in any case; the count (controlNo - 4) is negative; and
    /// the carried count is positive. That last test means UpdateOneRow divides by lastTotalNo only
    /// when it is above zero.
    /// </summary>
    public bool IsSold(long controlNo, double lastTotalNo) {
      string e = GetXField(controlNo - 5).ToUpper(CultureInfo.InvariantCulture);
      if (((e == "FÖRS") || (e == "F")) || ((e.Length == 0))) {
        if (((GetField(controlNo - 4)) < 0) && ((lastTotalNo > 0))) { //If number row is negat
          return true;
        } //End If
      } //End If


      return false;
    }

    /// <summary>
    /// Expects the last field of a row, and does nothing when the row's code (controlNo - 7) is
    /// empty. The previous row's running count (controlNo - 11) and running amount (controlNo - 9)
    /// are carried only when its code (controlNo - 15) matches. Otherwise both start at zero, so a
    /// different code above starts a new chain.
    /// </summary>
    public void ProcessOneRow(long controlNo) {
      double lastTotalNo = 0;
      double lastTotalKr = 0;
      //Ifall aktiekode är ifylld kollar vi på saldot
      string aktiekod = GetXField(controlNo - 7);
      string radAktiekod;
      // These are the last fields of the first row and the 27th row.
      long adressFrom = 545005008;
      long adressTo = 545005216;
      if ((aktiekod.Length != 0)) {
        if (controlNo > adressFrom) {
          radAktiekod = GetXField(controlNo - 15);
          if ((radAktiekod == aktiekod)) {
            lastTotalNo = GetField(controlNo - 11);
            lastTotalKr = GetField(controlNo - 9);
          } //End If
        } //End If
        UpdateOneRow(controlNo, lastTotalNo, lastTotalKr);

        // Walks forward one row at a time while the code stays the same, and each row takes its
        // totals from the row just updated. The walk stops at the first row with another code, so
        // rows with the same code further down, after a gap, are not touched.
        if (controlNo < adressTo) {
          controlNo += 8;
          radAktiekod = GetXField(controlNo - 7);
          while (((radAktiekod == aktiekod) && (controlNo < adressTo))) {
            lastTotalNo = GetField(controlNo - 11);
            lastTotalKr = GetField(controlNo - 9);
            UpdateOneRow(controlNo, lastTotalNo, lastTotalKr);
            controlNo += 8;
            radAktiekod = GetXField(controlNo - 7);
          }
        }
        // The loop stops before the 27th row, so this step updates that row when both it and the
        // row above carry the code. When ProcessOneRow is called on adressTo itself, the row is
        // updated a second time from the same inputs.
        if (((controlNo == adressTo) && ((GetXField(controlNo - 7)) == aktiekod) && ((GetXField(controlNo - 15)) == aktiekod))) {
          lastTotalNo = GetField(controlNo - 11);
          lastTotalKr = GetField(controlNo - 9);
          UpdateOneRow(controlNo, lastTotalNo, lastTotalKr);
        } //End If
      }

    }

    /// <summary>
    /// Offsets from the last field c: c-4 is the count, c-3 the running count, c-2 the amount, c-1
    /// the running amount and c the average. Each step reads fields written by the step before, so
    /// the order matters.
    /// </summary>
    public void UpdateOneRow(long controlNo, double lastTotalNo, double lastTotalKr) {
      SetField(controlNo - 3, CoreCommonTypes.CTMath.PosValue(lastTotalNo + GetField(controlNo - 4)));
      // For a sale, the amount is replaced by the carried average cost times the negative count,
      // rounded down. Example: carried 100 shares and 5000 kr with a count of -40 gives 5000 / 100
      // * -40 = -2000. It is written before the next line reads it into the running amount.
      if (IsSold(controlNo, lastTotalNo)) {
        SetField(controlNo - 2, CoreCommonTypes.CTMath.RoundDown(lastTotalKr / lastTotalNo * GetField(controlNo - 4)));
      }//End If
      SetField(controlNo - 1, CoreCommonTypes.CTMath.PosValue(lastTotalKr + GetField(controlNo - 2)));
      // The average is the running amount divided by the running count. A running count of zero or
      // less gives 0 instead of a division.
      if ((GetField(controlNo - 3)) > 0) {
        SetField(controlNo, CoreCommonTypes.CTMath.PosValue((GetField(controlNo - 1)) / (GetField(controlNo - 3))));
      } else {
        SetField(controlNo, 0);
      }
    }

    /// <summary>
    /// Accepts K, KÖP, F, FÖRS, IB, SPLIT, N and the empty string, ignoring case, so a blank event
    /// counts as valid. The invariant culture makes Ö upper-case the same way whatever the user's
    /// culture.
    /// </summary>
    public static bool ValidAction(string s) {
      s = s.ToUpper(CultureInfo.InvariantCulture);
      if ((s == "K") || (s == "KÖP") || (s == "F") || (s == "FÖRS")) {
        return true;
      } //End If
      if ((s == "IB") || (s == "SPLIT") || (s == "N") || (s.Length == 0)) {
        return true;
      } //End If

      return false;
    }
  }
}
