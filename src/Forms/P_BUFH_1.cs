/*
 * Drives a worksheet whose rows each hold a year, a value, a percentage, a quantity and two amount
 * columns, one for full tax and one for half tax. Field numbers within a row sit at fixed offsets
 * from the row's value field, so each handler rebuilds the row from that one number. Edits
 * recompute the row through ProcessRowAfter2008, which fills, clears and locks the two amount
 * fields according to the year. SumAll then totals both columns and pushes the totals to linked
 * forms only when they change. A hyperlink field jumps to a form chosen by the current main form.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows.Controls;

using CoreCommonTypes;
using CoreFormModel;
using CoreDataBase;
using CoreInfo;
using CoreCloudManager;
using CoreMainForm;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using CommonWinSkattFunctions;


namespace Forms
{
   /// <summary>
   /// Worksheet for form 565. A row's value field n has its year at n-1, percentage at n+1,
   /// full-tax amount at n+3, half-tax amount at n+203 and quantity at n+400.
   /// </summary>
   public class P_BUFH_1 : WinSkattFormWorksheet
   {
      public P_BUFH_1(long pageNo, long multNo)
         : base(pageNo, multNo)
      {
      }

      public override int PreProcessForm()
      {
         // The base setup runs before the link and lock state is applied, so these settings
         // override whatever the base sets.
         base.PreProcessForm();

         // Main forms 135 and 182 share one link text, as do 190 and 214, and 140 and 217. Any
         // other main form gets the link field disabled instead.
         switch (GetMainForm(null))
         {
            case 102:
               SetHyperlinkText(565000900, "INK1");
               break;
            case 135:
            case 182:
               SetHyperlinkText(565000900, "INK2");
               break;
            case 190:
            case 214:
               SetHyperlinkText(565000900, "INK3");
               break;
            case 140:
            case 217:
               SetHyperlinkText(565000900, "INK4");
               break;
            default:
               EnableControl(565000900, false);
               break;
         }

         // LockFields recomputes every filled row, and each recompute calls SumAll, so this final
         // SumAll also covers a form with no filled rows.
         LockFields();
         SumAll();

         return 0;
      }

      public override int PostProcessForm()
      {
         base.PostProcessForm();

         return 0;
      }

      public override int ProcessControl(long controlNo)
      {
         base.ProcessControl(controlNo);

         // Case groups map an edited field back to its row's value field: the year is n-1, the
         // percentage is n+1 and the quantity is n+400. The amount fields n+3 and n+203 are only
         // capped and summed.
         switch (controlNo)
         {
            case 565000006:
            case 565000012:
            case 565000018:
            case 565000024:
            case 565000030:
            case 565000036:
            case 565000042:
            case 565000048:
            case 565000056:
            case 565000062:
            case 565000068:
            case 565000074:
            case 565000080:
            case 565000086:
            case 565000092:
            case 565000106:
            case 565000112:
            case 565000118:
            case 565000124:
            case 565000130:
            case 565000136:
            case 565000142:
               // Clearing the value field clears and locks both amount fields before the row is
               // recomputed.
               if (!IsAnythingInField(controlNo, 0))
               {
                  SetReadOnlyOnControls(true, true, (controlNo + 3), (controlNo + 203));
                  SetField((controlNo + 3), null, null);
                  SetField((controlNo + 203), null, null);
               }

               ProcessRowAfter2008(controlNo);
               break;
            case 565000007:
            case 565000013:
            case 565000019:
            case 565000025:
            case 565000031:
            case 565000037:
            case 565000043:
            case 565000049:
            case 565000057:
            case 565000063:
            case 565000069:
            case 565000075:
            case 565000081:
            case 565000087:
            case 565000093:
            case 565000107:
            case 565000113:
            case 565000119:
            case 565000125:
            case 565000131:
            case 565000137:
            case 565000143:
               CheckPercent(controlNo, 0);
               ProcessRowAfter2008(controlNo - 1);
               break;
            case 565000005:
            case 565000011:
            case 565000017:
            case 565000023:
            case 565000029:
            case 565000035:
            case 565000041:
            case 565000047:
            case 565000055:
            case 565000061:
            case 565000067:
            case 565000073:
            case 565000079:
            case 565000085:
            case 565000091:
            case 565000105:
            case 565000111:
            case 565000117:
            case 565000123:
            case 565000129:
            case 565000135:
            case 565000141:
               // The year check receives the form's multiple number, and the row is recomputed
               // from the value field one step higher.
               CheckYear(controlNo, GetMultNo());
               ProcessRowAfter2008(controlNo + 1);
               break;
            // This row has no year, so it gets no full-tax or half-tax split. Its amount is value
            // times percentage, for example 200000 at 25 gives 50000.
            case 565000153:
            case 565000154:
               CheckPercent(565000154, 0);

               // Beräkna åtgärder 4 om detta inte redan är gjort av användaren
               if (!IsUserChangedField(565000155, null))
                  SetField(565000155, GetField(565000153, null) * GetField(565000154, null) / 100.0, null);

               SumAll();
               break;
            case 565000155:
               // A typed amount above the value in 565000153 is reduced to that value, and the
               // user is told so.
               if (GetField(controlNo, null) > GetField(565000153, null))
               {
                  QuickMessage.Show("Du har lagt in ett för högt värde, det ändras till taxeringsvärdet.", "", QuickMessage.Type.INFORMATION);
                  SetField(controlNo, GetField(565000153, null), null);
               }

               SumAll();
               break;
            case 565000406:
            case 565000412:
            case 565000418:
            case 565000424:
            case 565000430:
            case 565000436:
            case 565000442:
            case 565000448:
            case 565000456:
            case 565000462:
            case 565000468:
            case 565000474:
            case 565000480:
            case 565000486:
            case 565000492:
            case 565000506:
            case 565000512:
            case 565000518:
            case 565000524:
            case 565000530:
            case 565000536:
            case 565000542:
               // A quantity field is 400 above its row's value field.
               ProcessRowAfter2008(controlNo - 400);
               break;
            case 565000009:
            case 565000015:
            case 565000021:
            case 565000027:
            case 565000033:
            case 565000039:
            case 565000045:
            case 565000051:
            case 565000059:
            case 565000065:
            case 565000071:
            case 565000077:
            case 565000083:
            case 565000089:
            case 565000095:
            case 565000109:
            case 565000115:
            case 565000121:
            case 565000127:
            case 565000133:
            case 565000139:
            case 565000145:
               // A full-tax amount may not exceed its row's value three fields below. For example,
               // 120000 against a value of 100000 becomes 100000.
               if (GetField(controlNo, null) > GetField((controlNo - 3), null))
               {
                  QuickMessage.Show("Du har lagt in ett för högt värde, det ändras till taxeringsvärdet.", "", QuickMessage.Type.INFORMATION);
                  SetField(controlNo, GetField((controlNo - 3), null), null);
               }

               SumAll();
               break;
            case 565000209:
            case 565000215:
            case 565000221:
            case 565000227:
            case 565000233:
            case 565000239:
            case 565000245:
            case 565000251:
            case 565000259:
            case 565000265:
            case 565000271:
            case 565000277:
            case 565000283:
            case 565000289:
            case 565000295:
            case 565000309:
            case 565000315:
            case 565000321:
            case 565000327:
            case 565000333:
            case 565000339:
            case 565000345:
               // A half-tax amount may not exceed the row's value 203 fields below.
               if (GetField(controlNo, null) > GetField((controlNo - 203), null))
               {
                  QuickMessage.Show("Du har lagt in ett för högt värde, det ändras till taxeringsvärdet.", "", QuickMessage.Type.INFORMATION);
                  SetField(controlNo, GetField((controlNo - 203), null), null);
               }

               SumAll();
               break;
         }

         return 0;
      }

      public override int ProcessLeftButtonClicked(long controlNo)
      {
         base.ProcessLeftButtonClicked(controlNo);

         // Only the hyperlink field 565000900 opens another form, and other clicks do nothing
         // here.
         if (controlNo == 565000900)
         {
            string hyperlinkText = GetHyperlinkText(controlNo);
            long fieldNo = 0;

            // For each listed main form, the link text is cut to its last character and a target
            // field on that main form is chosen. For any other main form, the full text is kept
            // and the target field stays 0.
            switch (GetMainForm(null))
            {
               case 102:
                  hyperlinkText = hyperlinkText.Substring((hyperlinkText.Length - 1), 1);
                  fieldNo = 102000006;
                  break;
               case 135:
                  hyperlinkText = hyperlinkText.Substring((hyperlinkText.Length - 1), 1);
                  fieldNo = 135000034;
                  break;
               case 182:
                  hyperlinkText = hyperlinkText.Substring((hyperlinkText.Length - 1), 1);
                  fieldNo = 182000034;
                  break;
               case 190:
                  hyperlinkText = hyperlinkText.Substring((hyperlinkText.Length - 1), 1);
                  fieldNo = 190000022;
                  break;
               case 214:
                  hyperlinkText = hyperlinkText.Substring((hyperlinkText.Length - 1), 1);
                  fieldNo = 214000022;
                  break;
               case 140:
                  hyperlinkText = hyperlinkText.Substring((hyperlinkText.Length - 1), 1);
                  fieldNo = 140000022;
                  break;
               case 217:
                  hyperlinkText = hyperlinkText.Substring((hyperlinkText.Length - 1), 1);
                  fieldNo = 217000022;
                  break;
            }

            long hlFormNo = GetFormNoFromHyperlinkText(hyperlinkText);
            // By default the first free multiple of the target form is used, which can mean a new
            // copy.
            long hlMultNo = GetFirstFreeMultNoInForm(hlFormNo);

            CoreFormModel.Form currentFormModel = FormModel.GetForm(FormNo, MultNo);
            // If the target form already exists and is not a main form, a copy linked to this
            // worksheet is preferred. Otherwise, for a multiple form whose first free number is
            // above 1, the first existing copy is used.
            if (FormExist(hlFormNo, 0) && !ApplicationInfo.FormInfo.IsMainForm(hlFormNo))
            {
               if (FormModel.GetFirstFormLinkedToForm(hlFormNo, currentFormModel) != null)
               {
                  hlMultNo = FormModel.GetFirstFormLinkedToForm(hlFormNo, currentFormModel).MultNo;
               }
               else if (ApplicationInfo.FormInfo.IsMultiple(hlFormNo) && hlMultNo > 1)
               {
                  hlMultNo = GetFirstMultNoInForm(hlFormNo);
               }
            }

            WinSkattMainClass.WinSkattMain.Instance.ShowForm(hlFormNo, 0, MainForm.ControlNoToFieldNo(fieldNo), hlMultNo);
         }

         return 0;
      }
      public override int ProcessRightMouseButtonDown(long controlNo, long choice)
      {
         // Forwards to the base class's button-click handling and reports 0.
         base.ProcessButtonClicked(controlNo);

         return 0;
      }

      /// <summary>
      /// Sorts a value year into exactly one tax class against a fixed reference year of 2018. A
      /// year of 2006 or earlier gets full tax, 2007 to 2011 gets half tax, and 2012 or later gets
      /// no tax. For example, 2009 falls in the half-tax class because 2009 ≥ 2007 and 2009 &lt;
      /// 2012.
      /// </summary>
      public static void GetTypeOfTax(string vardeAr, ref bool helSkatt, ref bool halvSkatt, ref bool ingenSkatt)
      {
         // All three flags are reset first, so the caller's earlier values never carry over.
         helSkatt = false;
         halvSkatt = false;
         ingenSkatt = false;

         long currentYear = FormatString.StringToLong("2018");

         if (FormatString.StringToLong(vardeAr) <= (currentYear - 12))
            helSkatt = true;
         else if (FormatString.StringToLong(vardeAr) >= (currentYear - 11) && FormatString.StringToLong(vardeAr) < (currentYear - 6))
            halvSkatt = true;
         else if (FormatString.StringToLong(vardeAr) >= (currentYear - 6) && FormatString.StringToLong(vardeAr) < (currentYear - 2))
            ingenSkatt = true;
         else if (FormatString.StringToLong(vardeAr) >= (currentYear - 2))
            ingenSkatt = true;
      }

      /// <summary>
      /// Recomputes one row from its value field number, sets the amount in the column that matches
      /// the year's tax class, clears and locks the other column, then refreshes the totals.
      /// </summary>
      public void ProcessRowAfter2008(long controlNo)
      {
         bool helSkatt = false;
         bool halvSkatt = false;
         bool ingenSkatt = false;
         // The per-unit amount is a constant built only from literals, so it is the same on every
         // call.
         double kubikmeter = CTMath.RoundUp(CTMath.RoundDown(CTMath.RoundDecimalsDown(4, 1.28125) * 1027) / 0.003);

         // The year is read as text from the field just before the value field.
         GetTypeOfTax(GetXField(controlNo - 1, null), ref helSkatt, ref halvSkatt, ref ingenSkatt);

         double beraknad6Atgard = 0;

         // With a quantity, the base is the smaller of quantity times the per-unit amount and the
         // value itself. Without a quantity, the base is the whole value.
         if (GetField(controlNo + 400, null) != 0)
         {
            if (GetField(controlNo + 400, null) * kubikmeter <= GetField(controlNo, null))
            {
               beraknad6Atgard = GetField(controlNo + 400, null) * kubikmeter;
            }
            else if (GetField(controlNo + 400, null) * kubikmeter > GetField(controlNo, null))
            {
               beraknad6Atgard = GetField(controlNo, null);
            }
         }
         else
         {
            beraknad6Atgard = GetField(controlNo, null);
         }

         // Amounts the user typed are kept. Otherwise the full-tax column gets base times
         // percentage, for example 100000 at 30 gives 30000, or 0 if the year is not full-tax.
         if (!IsUserChangedField(controlNo + 3, null))
         {
            SetField(controlNo + 3, helSkatt ? beraknad6Atgard * GetField(controlNo + 1, null) / 100.0 : 0, null);
            if (helSkatt && IsAnythingInField(controlNo, 0))
            {
               SetReadOnlyOnControl(controlNo + 3, false);
               SetReadOnlyOnControl(controlNo + 203, true, true);
            }
         }

         if (!IsUserChangedField(controlNo + 203, null))
         {
            // The half-tax column follows the same rule and shares the same base and percentage.
            SetField(controlNo + 203, halvSkatt ? beraknad6Atgard * GetField(controlNo + 1, null) / 100.0 : 0, null);
            if (halvSkatt && IsAnythingInField(controlNo, 0))
            {
               SetReadOnlyOnControl(controlNo + 203, false);
               SetReadOnlyOnControl(controlNo + 3, true, true);
            }
         }

         // These clears run even for amounts the user typed, so only the column that matches the
         // year can hold a value.
         if (helSkatt)
         {
            SetField(controlNo + 203, null, null);
         }

         if (halvSkatt)
         {
            SetField(controlNo + 3, null, null);
         }

         // With no tax class, both amounts are cleared and locked.
         if (ingenSkatt)
         {
            SetField(controlNo + 3, null, null);
            SetField(controlNo + 203, null, null);
            SetReadOnlyOnControls(true, true, (controlNo + 3), (controlNo + 203));
         }

         SumAll();
      }

      /// <summary>
      /// The full-tax total adds every row's n+3 amount plus 565000155, and the half-tax total adds
      /// every n+203 amount plus 565000156.
      /// </summary>
      public override void SumAll()
      {
         // The old totals are kept so linked forms are only recalculated when a total really
         // changes.
         double tidigareSumma = GetField(565000146, null);
         double tidigareSummaHalv = GetField(565000147, null);

         SetField(565000146, SumFields(new long[] { 565000009, 565000015, 565000021, 565000027, 565000033, 565000039, 565000045, 565000051 }) +
                             SumFields(new long[] { 565000059, 565000065, 565000071, 565000077, 565000083, 565000089, 565000095, 565000109 }) +
                             SumFields(new long[] { 565000115, 565000121, 565000127, 565000133, 565000139, 565000145, 565000155 }), null);

         SetField(565000147, SumFields(new long[] { 565000209, 565000215, 565000221, 565000227, 565000233, 565000239, 565000245, 565000251 }) +
                             SumFields(new long[] { 565000259, 565000265, 565000271, 565000277, 565000283, 565000289, 565000295, 565000309 }) +
                             SumFields(new long[] { 565000315, 565000321, 565000327, 565000333, 565000339, 565000345, 565000156 }), null);

         if (tidigareSumma != GetField(565000146, null) || tidigareSummaHalv != GetField(565000147, null))
         {
            // The changed totals are passed on to the main form's linked forms for form 565.
            SumLinkedForms(GetMainForm(null), 565, false);
         }
      }

      /// <summary>
      /// Sets the lock state of every row's amount fields when the form opens. Rows with a value
      /// unlock any amount field that already has content and are then recomputed, while empty rows
      /// get both amount fields locked.
      /// </summary>
      private void LockFields()
      {
         // These are the value fields of all 22 rows, in steps of 6 with gaps after 565000048 and
         // 565000092, and they match the first case group in ProcessControl.
         List<long> fieldList = new List<long>();
         fieldList.Add(565000006);
         fieldList.Add(565000012);
         fieldList.Add(565000018);
         fieldList.Add(565000024);
         fieldList.Add(565000030);
         fieldList.Add(565000036);
         fieldList.Add(565000042);
         fieldList.Add(565000048);
         fieldList.Add(565000056);
         fieldList.Add(565000062);
         fieldList.Add(565000068);
         fieldList.Add(565000074);
         fieldList.Add(565000080);
         fieldList.Add(565000086);
         fieldList.Add(565000092);
         fieldList.Add(565000106);
         fieldList.Add(565000112);
         fieldList.Add(565000118);
         fieldList.Add(565000124);
         fieldList.Add(565000130);
         fieldList.Add(565000136);
         fieldList.Add(565000142);

         for (int i = 0; i < fieldList.Count; i++)
         {
            if (IsAnythingInField(fieldList[i], 0))
            {
               if (IsAnythingInField((fieldList[i] + 3), 0))
               {
                  SetReadOnlyOnControl((fieldList[i] + 3), false);
               }
               if (IsAnythingInField((fieldList[i] + 203), 0))
               {
                  SetReadOnlyOnControl((fieldList[i] + 203), false);
               }
               ProcessRowAfter2008(fieldList[i]);
            }
            else
            {
               SetReadOnlyOnControls(true, true, (fieldList[i] + 3), (fieldList[i] + 203));
            }
         }

         fieldList.Clear();
      }
   }
}
