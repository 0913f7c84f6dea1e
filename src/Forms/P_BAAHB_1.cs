/*
 * Runs a worksheet page of fifteen repeated rows, where each row spans seven consecutive control
 * numbers starting at base b = 548000008 + 7r, and each row also has a date field at 548000160 +
 * r. PreProcessForm pulls values from BAAB, totals the page and sets up a popup menu on each row's
 * fourth field. ProcessControl handles every field the user leaves: it copies a value down from
 * the row above, checks dates, recomputes the row through GetAverageValue and ProcessOneRowPage1,
 * and always finishes with SumAll. Right-clicking a row's popup field writes -1 into it and reruns
 * ProcessControl, while the hyperlink button opens form 547.
 */
using System;
using CoreWarningManager;
using CoreCommonTypes;
using CoreFormModel;
using CoreMainForm;
using CoreMain;
using CoreCloudManager;
using CommonWinSkattFunctions;

namespace Forms
{
   /// <summary>
   /// Class that implements properties and methods for page in form BAAHB
   /// Page BAAHB is a worksheet page.
   /// </summary>
   public class P_BAAHB_1 : P_BAAHB
   {
      /// <summary>
      /// Passes the page number and multiple-instance number straight to P_BAAHB; this class
      /// declares no fields of its own.
      /// </summary>
      public P_BAAHB_1(long pageNo, long multNo) : base(pageNo, multNo)
      {
      }

      /// <summary>Does om neccesary things before the form is shown to the user
      /// </summary> 
      public override int PreProcessForm()
      {
         base.PreProcessForm();
         // Values are fetched from BAAB before SumAll runs, so the first totals already include
         // them.
         GetValuesFromBAAB();
         SumAll();
         // Labels control 548000905, which ProcessLeftButtonClicked treats as the link that opens
         // form 547.
         SetHyperlinkText(548000905, "BAAb");
         
         Form frm = FormModel.GetForm(this.FormNo, this.MultNo); //should be used this way, without base.
         // Stepping by 7 visits the fourth field of each row: 548000011, 548000018, … 548000109.
         // That is 15 controls, the same set handled in ProcessDynamicContextPopUpMenuItems and
         // ProcessRightMouseButtonDown.
         for(long rowNo = 548000011; rowNo <= 548000109; rowNo += 7)
            InitializePopupMenu(rowNo);
           
         return 0;
      }
      //########################
      /// <summary>Does neccesary things after the form is hidden
      /// </summary> 
      public override int PostProcessForm()
      {
         base.PostProcessForm();
         return 0;
      }
      //########################
      /// <summary>Does neccesary things when the user has changed the focus and left a field
      /// </summary>
      public override int ProcessControl(long controlNo)
      {
         // The three switches below run one after another, so a single control can match more than
         // one. For example, the date fields 548000160–548000174 are first passed to CheckDate and
         // then also trigger GetAverageValue in the third switch.
         base.ProcessControl(controlNo);
         // änsvärder
         switch (controlNo)
         {
            // These are the second field of every row from the second row onward. If the user
            // enters a double quote or a plus sign, the field takes the value of the same column
            // one row up (controlNo - 7). For example, typing " in 548000023 copies 548000016.
            // This runs before the row recalculation below, so that recalculation uses the copied
            // value rather than the marker.
            case 548000016:
            case 548000023:
            case 548000030:
            case 548000037:
            case 548000044:
            case 548000051:
            case 548000058:
            case 548000065:
            case 548000072:
            case 548000079:
            case 548000086:
            case 548000093:
            case 548000100:
            case 548000107:
            {
                if(GetXField(controlNo) == "\"" || GetXField(controlNo) == "+")
                {
                    SetField(controlNo, GetXField(controlNo - 7));
                }
            }
            break;

            default:
            break;
         }
         // datum
         switch (controlNo)
         {
            // One date field per row, from 548000160 for the first row through 548000174 for the
            // fifteenth; each goes through CheckDate when left.
            case 548000160:
            case 548000161:
            case 548000162:
            case 548000163:
            case 548000164:
            case 548000165:
            case 548000166:
            case 548000167:
            case 548000168:
            case 548000169:
            case 548000170:
            case 548000171:
            case 548000172:
            case 548000173:
            case 548000174:
            {
               CheckDate(controlNo);
            }
            break;
         }
         switch (controlNo)
         {
            // For row r with base b = 548000008 + 7r, leaving b, b+1, b+2 or the date 548000160 +
            // r reruns GetAverageValue(b, b+1, date, b+2, 0) and then ProcessOneRowPage1(b+6).
            // Example: row 1 has b = 548000015, date 548000161, and ProcessOneRowPage1 gets
            // 548000021.
            case 548000008:
            case 548000009:
            case 548000010:
            case 548000160:
            {
               GetAverageValue(548000008, 548000009, 548000160, 548000010, 0);
               ProcessOneRowPage1(548000014);
            }
            break;
            
            // Leaving b+3, b+5 or b+6 of a row only reruns ProcessOneRowPage1(b+6); here b =
            // 548000008, so the row-start field is 548000011. Field b+4 (548000012 here) is not
            // listed in any row, so leaving it reaches only SumAll.
            case 548000011:
            case 548000013:
            case 548000014:
            {
               ProcessOneRowPage1(548000014);
            }
            break;
            
            case 548000015:
            case 548000016:
            case 548000017:
            case 548000161:
            {
               GetAverageValue(548000015, 548000016, 548000161, 548000017, 0);
               ProcessOneRowPage1(548000021);
            }
            break;
            
            case 548000018:
            case 548000020:
            case 548000021:
            {
               ProcessOneRowPage1(548000021);
            }
            break;
            
            case 548000022:
            case 548000023:
            case 548000024:
            case 548000162:
            {
               GetAverageValue(548000022, 548000023, 548000162, 548000024, 0);
               ProcessOneRowPage1(548000028);
            }
            break;
            
            case 548000025:
            case 548000027:
            case 548000028:
            {
               ProcessOneRowPage1(548000028);
            }
            break;
            
            case 548000029:
            case 548000030:
            case 548000031:
            case 548000163:
            {
               GetAverageValue(548000029, 548000030, 548000163, 548000031, 0);
               ProcessOneRowPage1(548000035);
            }
            break;
            
            case 548000032:
            case 548000034:
            case 548000035:
            {
               ProcessOneRowPage1(548000035);
            }
            break;
            
            case 548000036:
            case 548000037:
            case 548000038:
            case 548000164:
            {
               GetAverageValue(548000036, 548000037, 548000164, 548000038, 0);
               ProcessOneRowPage1(548000042);
            }
            break;
            
            case 548000039:
            case 548000041:
            case 548000042:
            {
               ProcessOneRowPage1(548000042);
            }
            break;
            
            case 548000043:
            case 548000044:
            case 548000045:
            case 548000165:
            {
               GetAverageValue(548000043, 548000044, 548000165, 548000045, 0);
               ProcessOneRowPage1(548000049);
            }
            break;
            
            case 548000046:
            case 548000048:
            case 548000049:
            {
               ProcessOneRowPage1(548000049);
            }
            break;
            
            case 548000050:
            case 548000051:
            case 548000052:
            case 548000166:
            {
               GetAverageValue(548000050, 548000051, 548000166, 548000052, 0);
               ProcessOneRowPage1(548000056);
            }
            break;
            
            case 548000053:
            case 548000055:
            case 548000056:
            {
               ProcessOneRowPage1(548000056);
            }
            break;
            
            case 548000057:
            case 548000058:
            case 548000059:
            case 548000167:
            {
               GetAverageValue(548000057, 548000058, 548000167, 548000059, 0);
               ProcessOneRowPage1(548000063);
            }
            break;
            
            case 548000060:
            case 548000062:
            case 548000063:
            {
               ProcessOneRowPage1(548000063);
            }
            break;
            
            case 548000064:
            case 548000065:
            case 548000066:
            case 548000168:
            {
               GetAverageValue(548000064, 548000065, 548000168, 548000066, 0);
               ProcessOneRowPage1(548000070);
            }
            break;
            
            case 548000067:
            case 548000069:
            case 548000070:
            {
               ProcessOneRowPage1(548000070);
            }
            break;
            
            case 548000071:
            case 548000072:
            case 548000073:
            case 548000169:
            {
               GetAverageValue(548000071, 548000072, 548000169, 548000073, 0);
               ProcessOneRowPage1(548000077);
            }
            break;
            
            case 548000074:
            case 548000076:
            case 548000077:
            {
               ProcessOneRowPage1(548000077);
            }
            break;
            
            case 548000078:
            case 548000079:
            case 548000080:
            case 548000170:
            {
               GetAverageValue(548000078, 548000079, 548000170, 548000080, 0);
               ProcessOneRowPage1(548000084);
            }
            break;
            
            case 548000081:
            case 548000083:
            case 548000084:
            {
               ProcessOneRowPage1(548000084);
            }
            break;
            
            case 548000085:
            case 548000086:
            case 548000087:
            case 548000171:
            {
               GetAverageValue(548000085, 548000086, 548000171, 548000087, 0);
               ProcessOneRowPage1(548000091);
            }
            break;
            
            case 548000088:
            case 548000090:
            case 548000091:
            {
               ProcessOneRowPage1(548000091);
            }
            break;
            
            case 548000092:
            case 548000093:
            case 548000094:
            case 548000172:
            {
               GetAverageValue(548000092, 548000093, 548000172, 548000094, 0);
               ProcessOneRowPage1(548000098);
            }
            break;
            
            case 548000095:
            case 548000097:
            case 548000098:
            {
               ProcessOneRowPage1(548000098);
            }
            break;
            
            case 548000099:
            case 548000100:
            case 548000101:
            case 548000173:
            {
               GetAverageValue(548000099, 548000100, 548000173, 548000101, 0);
               ProcessOneRowPage1(548000105);
            }
            break;
            
            case 548000102:
            case 548000104:
            case 548000105:
            {
               ProcessOneRowPage1(548000105);
            }
            break;
            
            case 548000106:
            case 548000107:
            case 548000108:
            case 548000174:
            {
               GetAverageValue(548000106, 548000107, 548000174, 548000108, 0);
               ProcessOneRowPage1(548000112);
            }
            break;
            
            case 548000109:
            case 548000111:
            case 548000112:
            {
               ProcessOneRowPage1(548000112);
            }
            break;

            // These cases fire only when the summary field itself is left; each overwrites it with
            // GetLoopValues over one column at stride 7. 548000200, 548000201, 548000153 and
            // 548000154 use columns b+2, b+3, b+5 and b+6 of rows 1–9; for example, 548000010 to
            // 548000066 spans nine fields.
            case 548000200:
            {
               SetField(548000200, GetLoopValues(548000010, 548000066, 7));
            } 
            break;

            case 548000201:
            {
               SetField(548000201, GetLoopValues(548000011, 548000067, 7));
            }
            break;

            case 548000153:
            {
               SetField(548000153, GetLoopValues(548000013, 548000069, 7));
            } 
            break;

            case 548000154:
            {
               SetField(548000154, GetLoopValues(548000014, 548000070, 7));
            }
            break;

            // 548000442–548000445 cover the same four columns for rows 10–15, for example
            // 548000073 to 548000108, which is six fields. Together the two groups split all
            // fifteen rows between them.
            case 548000442:
            {
               SetField(548000442, GetLoopValues(548000073, 548000108, 7));
            } break;
            
            case 548000443:
            {
               SetField(548000443, GetLoopValues(548000074, 548000109, 7));
            } break;
            
            case 548000444:
            {
               SetField(548000444, GetLoopValues(548000076, 548000111, 7));
            } break;
            
            case 548000445:
            {
               SetField(548000445, GetLoopValues(548000077, 548000112, 7));
            } break;
           
            default:
            break;
         }
         // Runs after every control, whether or not it matched a case, so the page totals reflect
         // any edit.
         SumAll();
         return 0;
      }
      //########################
      /// <summary>Processes C# buttons that belongs to this page
      /// </summary>
      /// <param name="controlNo">Identifies a unique control on the Client</param>     
      public override int ProcessLeftButtonClicked(long controlNo)
      {
         base.ProcessLeftButtonClicked(controlNo);
         
         // Only the hyperlink labelled in PreProcessForm is handled here; every other control
         // returns after the base call.
         if(controlNo == 548000905)
         {
            long preferedFormNo = 0;
            long MTAFormNo = 547;
            // Starts from the first free instance of form 547. This is replaced by the MultNo of
            // the first 547 form linked to this page when one exists, so the link reopens that
            // instance instead of creating another.
            long preferedMultNo = GetFirstFreeMultNoInForm(MTAFormNo);

            Form thisForm = FormModel.GetForm(this.FormNo, this.MultNo);
            Form enterPriceForm = FormModel.GetFirstFormLinkedToForm(MTAFormNo, thisForm);
            if(enterPriceForm != null)
                preferedMultNo = enterPriceForm.MultNo;

            if(controlNo == 548000905)   
                preferedFormNo = 547000008;

            // Control number 547000008 is converted to a field number, and ShowForm uses it
            // together with the chosen instance when opening form 547.
            WinSkattMainClass.WinSkattMain.Instance.ShowForm(MTAFormNo, 0, MainForm.ControlNoToFieldNo(preferedFormNo), preferedMultNo);
         }
         
         return 0;
      }
      //####################
      /// <summary>Processes customized popupmenu for rows in a loop
      /// </summary>
      /// <param name="controlNo">Identifies a unique control on the Client</param>        
      public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
      {
         // Stays null for any control other than the 15 row-start fields, so those controls get no
         // dynamic items.
         string[] dynamicContextPopUpMenuItems = null;
         switch (controlNo)
         {
            case 548000011:
            case 548000018:
            case 548000025:
            case 548000032:
            case 548000039:
            case 548000046:
            case 548000053:
            case 548000060:
            case 548000067:
            case 548000074:
            case 548000081:
            case 548000088:
            case 548000095:
            case 548000102:
            case 548000109:
            {
               // Builds a one-item menu whose text depends on IsUserChangedField: one text when
               // the user has overwritten the field and another when not.
               if(IsUserChangedField(controlNo))
                  dynamicContextPopUpMenuItems = new string[] {"Koppla på automatiken igen"};
               else
                  dynamicContextPopUpMenuItems = new string[] {"Automatiken är påslagen..."};
            }
            break;

            default:
               
            break;
         }
         return dynamicContextPopUpMenuItems;
      }
      //########################
      /// <summary>Processes right mouse button clicked on Client
      /// </summary>
      /// <param name="controlNo">Identifies a unique control on the Client</param> 
      /// <param name="choice">Index for menu choice, upper left choice is 0, counting horizontally</param> 
      public override int ProcessRightMouseButtonDown(long controlNo, long choice)
      {
         // Calls base.ProcessButtonClicked before dispatching on the control.
         base.ProcessButtonClicked(controlNo);
         switch (controlNo)
         {
            case 548000011:
            case 548000018:
            case 548000025:
            case 548000032:
            case 548000039:
            case 548000046:
            case 548000053:
            case 548000060:
            case 548000067:
            case 548000074:
            case 548000081:
            case 548000088:
            case 548000095:
            case 548000102:
            case 548000109:
            {
               // The menu choice is not read for these controls. Writing -1 and then calling
               // ProcessControl reruns ProcessOneRowPage1 for that row and SumAll for the page, so
               // the new value takes effect at once. These are the same 15 controls that receive
               // the popup menu.
               SetField(controlNo, -1);
               ProcessControl(controlNo);
            }
            break;
            
            default:
            {
               // Any other control is passed, together with the menu choice and this page, to the
               // shared worksheet handler.
               WinSkattFormWorksheet.ProcessRightMouseButtonDown_External(controlNo, choice, this);
            }
            break;
         }
         return 0;
      }
   }
}
