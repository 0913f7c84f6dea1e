/*
 * Keeps a table of 25 rows current, with each row in a block of ten control numbers starting at
 * 546000011. Each row's fifth and sixth fields come from the difference between its third and
 * fourth fields. Totals of fields three to six over all rows go into 546000263–546000266.
 * ProcessControl copies ditto marks in the first column, checks dates in the second, recalculates
 * the edited row and then always calls SumAll. A K4 hyperlink, set up in PreProcessForm, opens
 * another form through ProcessLeftButtonClicked.
 */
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
using CoreUtilities;
using CommonWinSkattFunctions;


namespace Forms {
  public class P_BAR_1 : CommonWinSkattFunctions.WinSkattFormWorksheet {
    public P_BAR_1(long pageNo, long multNo) : base(pageNo, multNo) {
    }
    /// <summary>
    /// SumAll runs before the form is shown, so the totals are current on display. The link
    /// 546000910 is enabled only for the three main forms listed below. Control 546000889 is
    /// enabled only when FormExist(102, 1) is true.
    /// </summary>
    public override int PreProcessForm() {
      //--- This method is executed before the form is shown.
      //--- To interrupt the form dialog use:
      //--- return(1);

      base.PreProcessForm();

      // Display page 1 link
      SumAll();
      SetHyperlinkText(546000910, "K4");

      // Kontrollera om vi ska visa länken
      if ((GetMainForm() == 102) || (GetMainForm() == 190) || (GetMainForm() == 214)) {   // Huvudblankett kan vara formerna 102, 190, 214
        EnableControl(546000910, true);
      } else {
        EnableControl(546000910, false);
      }

      // Kontrollera om knapp för att återgå till K4 ska ha Enabled=false, låst eller upplåst
      if (!FormExist(102, 1)) {
        EnableControl(546000889, false);
      } else {                           // T.ex. Enskild firma skickar en Skatteblankett utan K4
        EnableControl(546000889, true);
      }

      return 0;
    }

    public override int PostProcessForm() {
      //--- This method is executed when the form is closed.
      //--- To interrupt the form dialog use:
      //--- return(1);

      base.PostProcessForm();

      return 0;
    }

    public override int ProcessControl(long controlNo) {
      //--- This method is executed when a text field looses focus.
      //--- To interrupt execution use:
      //---   return(1);

      base.ProcessControl(controlNo);
      // The first group of cases holds the first field of each row. From the second row on, a
      // typed " or + copies the value from ten controls back, which is the same field of the row
      // above.
      switch (controlNo) { //

        case 546000011:
        case 546000021:
        case 546000031:
        case 546000041:
        case 546000051:
        case 546000061:
        case 546000071:
        case 546000081:
        case 546000091:
        case 546000101:
        case 546000111:
        case 546000121:
        case 546000131:
        case 546000141:
        case 546000151:
        case 546000161:
        case 546000171:
        case 546000181:
        case 546000191:
        case 546000201:
        case 546000211:
        case 546000221:
        case 546000231:
        case 546000241:
        case 546000251: {
            if ((controlNo > 546000011L)
              && ((GetXField(controlNo) == "\"") || (GetXField(controlNo) == "+")))
              SetField(controlNo, GetXField(controlNo - 10));
            break;
          } //End Case

        //
        //Datumcontroller
        case 546000012:
        case 546000022:
        case 546000032:
        case 546000042:
        case 546000052:
        case 546000062:
        case 546000072:
        case 546000082:
        case 546000092:
        case 546000102:
        case 546000112:
        case 546000122:
        case 546000132:
        case 546000142:
        case 546000152:
        case 546000162:
        case 546000172:
        case 546000182:
        case 546000192:
        case 546000202:
        case 546000212:
        case 546000222:
        case 546000232:
        case 546000242:
        case 546000252: { //
            CheckDate(controlNo);
            break;
          } //End Case

        default: {
            break;
          } //End Case
      } //End Select

      // j is the offset from 546000010: j / 10 selects the row and j % 10 the position in it.
      // Offsets 0–6 recalculate the row whose sixth field is 546000016 + 10 * (j / 10). Offsets
      // 7–9 and anything outside 0–246 recalculate nothing. Example: 546000034 gives j = 24 and
      // ProcessOneRow(546000036).
      long j = controlNo - 546000010L;
      if ((j < 0) || (j > 246)) {
      } else {
        switch ((int)j) {
          case 0:
          case 1:
          case 2:
          case 3:
          case 4:
          case 5:
          case 6:
            ProcessOneRow(546000016);
            break;
          case 10:
          case 11:
          case 12:
          case 13:
          case 14:
          case 15:
          case 16:
            ProcessOneRow(546000026);
            break;
          case 20:
          case 21:
          case 22:
          case 23:
          case 24:
          case 25:
          case 26:
            ProcessOneRow(546000036);
            break;
          case 30:
          case 31:
          case 32:
          case 33:
          case 34:
          case 35:
          case 36:
            ProcessOneRow(546000046);
            break;
          case 40:
          case 41:
          case 42:
          case 43:
          case 44:
          case 45:
          case 46:
            ProcessOneRow(546000056);
            break;
          case 50:
          case 51:
          case 52:
          case 53:
          case 54:
          case 55:
          case 56:
            ProcessOneRow(546000066);
            break;
          case 60:
          case 61:
          case 62:
          case 63:
          case 64:
          case 65:
          case 66:
            ProcessOneRow(546000076);
            break;
          case 70:
          case 71:
          case 72:
          case 73:
          case 74:
          case 75:
          case 76:
            ProcessOneRow(546000086);
            break;
          case 80:
          case 81:
          case 82:
          case 83:
          case 84:
          case 85:
          case 86:
            ProcessOneRow(546000096);
            break;
          case 90:
          case 91:
          case 92:
          case 93:
          case 94:
          case 95:
          case 96:
            ProcessOneRow(546000106);
            break;
          case 100:
          case 101:
          case 102:
          case 103:
          case 104:
          case 105:
          case 106:
            ProcessOneRow(546000116);
            break;
          case 110:
          case 111:
          case 112:
          case 113:
          case 114:
          case 115:
          case 116:
            ProcessOneRow(546000126);
            break;
          case 120:
          case 121:
          case 122:
          case 123:
          case 124:
          case 125:
          case 126:
            ProcessOneRow(546000136);
            break;
          case 130:
          case 131:
          case 132:
          case 133:
          case 134:
          case 135:
          case 136:
            ProcessOneRow(546000146);
            break;
          case 140:
          case 141:
          case 142:
          case 143:
          case 144:
          case 145:
          case 146:
            ProcessOneRow(546000156);
            break;
          case 150:
          case 151:
          case 152:
          case 153:
          case 154:
          case 155:
          case 156:
            ProcessOneRow(546000166);
            break;
          case 160:
          case 161:
          case 162:
          case 163:
          case 164:
          case 165:
          case 166:
            ProcessOneRow(546000176);
            break;
          case 170:
          case 171:
          case 172:
          case 173:
          case 174:
          case 175:
          case 176:
            ProcessOneRow(546000186);
            break;
          case 180:
          case 181:
          case 182:
          case 183:
          case 184:
          case 185:
          case 186:
            ProcessOneRow(546000196);
            break;
          case 190:
          case 191:
          case 192:
          case 193:
          case 194:
          case 195:
          case 196:
            ProcessOneRow(546000206);
            break;
          case 200:
          case 201:
          case 202:
          case 203:
          case 204:
          case 205:
          case 206:
            ProcessOneRow(546000216);
            break;
          case 210:
          case 211:
          case 212:
          case 213:
          case 214:
          case 215:
          case 216:
            ProcessOneRow(546000226);
            break;
          case 220:
          case 221:
          case 222:
          case 223:
          case 224:
          case 225:
          case 226:
            ProcessOneRow(546000236);
            break;
          case 230:
          case 231:
          case 232:
          case 233:
          case 234:
          case 235:
          case 236:
            ProcessOneRow(546000246);
            break;
          case 240:
          case 241:
          case 242:
          case 243:
          case 244:
          case 245:
          case 246:
            ProcessOneRow(546000256);
            break;
          default: {
              break;
            }
        }
      } //End If
      // Runs after every edit, inside the table or not, so the totals and linked forms follow any
      // change.
      SumAll();                                                      //

      return 0;
    }

    /// <summary>
    /// This form has no menus of its own. Every right click goes to the shared handler after
    /// ProcessButtonClicked.
    /// </summary>
    public override int ProcessRightMouseButtonDown(long controlNo, long choice) {
      //--- This method is executed when mouse right click.
      //--- To interrupt execution use:
      //---   return(1);

      ProcessButtonClicked(controlNo);
      CommonWinSkattFunctions.WinSkattFormWorksheet.ProcessRightMouseButtonDown_External(controlNo, choice, this);

      return 0;
    }

    public override int ProcessLeftButtonClicked(long controlNo) {
      //--- This method is executed when left mouse button click.
      //--- To interrupt execution use:
      //---   return(1);

      base.ProcessLeftButtonClicked(controlNo);

      if (controlNo == 546000910) { // Länk till K4

        // Hämta länkens text, vilket blankett och form som ska öppnas
        string hyperlinkText = GetHyperlinkText(controlNo);
        long controlNoToGoTo = 0;   // Länk ska inte gå till ett visst kontrollnummer
        long formNoToShow = GetFormNoFromHyperlinkText(hyperlinkText);
        long multNoToShow = GetFirstFreeMultNoInForm(formNoToShow);  // startvärde (behövs om Huvudblankett)

        // Finns en länk från den aktuella formen till formen som ska visas, visas den länkade formen
        CoreFormModel.Form formModelPointerFrom = FormModel.GetForm(FormNo, MultNo);
        // For an existing form that is not a main form, a form linked from the current form wins.
        // Failing that, a multiple form whose first free number is above 1 falls back to
        // GetFirstMultNoInForm.
        if ((FormExist(formNoToShow, 0)) && (!CoreInfo.ApplicationInfo.FormInfo.IsMainForm(formNoToShow))) {
          if (FormModel.GetFirstFormLinkedToForm(formNoToShow, formModelPointerFrom) != null) {
            multNoToShow = FormModel.GetFirstFormLinkedToForm(formNoToShow, formModelPointerFrom).MultNo;
          } else if ((CoreInfo.ApplicationInfo.FormInfo.IsMultiple(formNoToShow)) && (multNoToShow > 1)) {// om det inte finns någon länk från den avsedda formen då ska nollmultiformen visas, om nollmulti finns, MultNo>1 och är multiform
            multNoToShow = GetFirstMultNoInForm(formNoToShow);
          }
        }

        // controlNoToGoTo stays 0, so the field number passed along is also derived from 0.
        WinSkattMainClass.WinSkattMain.Instance.ShowForm(formNoToShow, controlNoToGoTo, CoreMainForm.MainForm.ControlNoToFieldNo(controlNoToGoTo), multNoToShow);

      }

      return 0; // Denna funktion returnerar alltid 0.
    } //End P_BAR_1_ProcessLeftButtonClicked()

    /// <summary>
    /// controlNo is a row's sixth field, at offset 6 in its block. The third field minus the fourth
    /// (controlNo - 3 and controlNo - 2) goes through CTMath.PosValue into the fifth field and
    /// through CTMath.AbsNegValue into the sixth. adjustFieldNo shifts only the two fields read,
    /// never the two written, and every call here uses the default 0.
    /// </summary>
    public void ProcessOneRow(long controlNo, long adjustFieldNo = 0) {
      double differenceNo = 0;
      differenceNo = GetField(controlNo - 3 - adjustFieldNo) - GetField(controlNo - 2 - adjustFieldNo);
      SetField(controlNo - 1, CTMath.PosValue(differenceNo));
      SetField(controlNo, CTMath.AbsNegValue(differenceNo));
    }

    /// <summary>
    /// Sums fields 3 to 6 of all 25 rows into 546000263–546000266. Each value is cast to long
    /// before adding, so fractions are dropped: 12.7 and 3.5 add up to 15.
    /// </summary>
    public override void SumAll() {
      long i;
      long sold = 0;
      long bought = 0;
      long totalBought = 0;
      long totalSold = 0;
      // The previous totals of 546000265 and 546000266 are read before the loop overwrites them.
      // These two are the only totals compared afterwards.
      double lastTbsf = GetField(546000265);
      double lastTsf = GetField(546000266);

      for (i = 546000013; i <= 546000253; i += 10) {
        bought = bought + (long)GetField(i);
        sold = sold + (long)GetField(i + 1);
        totalBought = totalBought + (long)GetField(i + 2);
        totalSold = totalSold + (long)GetField(i + 3);
      }
      SetField(546000263, bought);
      SetField(546000264, sold);
      SetField(546000265, totalBought);
      SetField(546000266, totalSold);
      // SumLinkedForms for 545, and for 203 when FormExist(203, 1), runs only when one of those
      // two totals changed. Form 225 is handled on every call while FormExist(225, 0) is true. 545
      // and 546 are also the leading digits of the control numbers on P_BAA_2 and on this form.
      if ((lastTbsf != GetField(546000265)) || (lastTsf != GetField(546000266))) {
        SumLinkedForms(545, 546, false);
        if (FormExist(203, 1) == true) {
          SumLinkedForms(203, 546, false);
        }
      }
      if (FormExist(225, 0) == true) {
        SumLinkedForms(225, 546, false);
      }


    }
  }

}
