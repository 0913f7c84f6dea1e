/*
 * Keeps this P_FR page's totals current. On load it runs UpdateFormogenhet3 and then SumAll, and
 * later edits to certain fields run SumAll again. Control 265010901 is a link to form 102 and is
 * enabled only when the main form is 102 or 0.
 */
using System;
using CoreCommonTypes;
using CoreFileSerializer;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using WinSkattMainClass;

namespace Forms
{
    public partial class P_FR_3 : P_FR
    {
        public P_FR_3( Int64 pageNo, Int64 multNo ) : base(pageNo, multNo)
        {
        }
        
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            
            // UpdateFormogenhet3 runs before SumAll, so the totals are built from the values it
            // has just refreshed.
            UpdateFormogenhet3();
            SumAll();
            
            // A main form of 102 or 0 enables the link and labels it "INK1"; with any other main
            // form the link is disabled.
            if( GetMainForm() == 102 || GetMainForm() == 0 )
            {
                EnableControls( true, 265010901 );
                SetHyperlinkText( 265010901, "INK1" );
            }
            else
            {
                EnableControls( false, 265010901 );
            }
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        public override int ProcessControl(Int64 controlNo)
        {
            base.ProcessControl(controlNo);

            Int64 fieldNo = MainForm.ControlNoToFieldNo(controlNo);
            // Field numbers below 86 whose remainder mod 4 is 2 or 3 run SumAll and return 1 at
            // once, skipping the control list below. For example, field 6 gives 6 % 4 = 2 and
            // returns 1, while field 5 gives 1 and falls through.
            if(fieldNo < 86)
            {
                Int64 lastDigit = fieldNo % 4;
                if(lastDigit == 2 || lastDigit == 3)
                {
                    SumAll();
                    return 1;
                }
            }
            // These full control numbers are checked separately from the field rule above; a match
            // runs SumAll, but the method still returns 0.
            if(controlNo == 265010089 || controlNo == 265010091 ||
               controlNo == 265010101 || controlNo == 265010104 || controlNo == 265010105 || controlNo == 265010106 ||
               controlNo == 265010110 || controlNo == 265010111 || controlNo == 265010112 || controlNo == 265010113 )
            {
                SumAll();
            }

            return 0;
        }

        public override int ProcessLeftButtonClicked(Int64 controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            if( controlNo == 265010901 )
            {
                WinSkattMain.Instance.ShowForm( 102, 1 );
            }
            
            return 0;
        }

        public override int ProcessRightMouseButtonDown( Int64 controlNo, Int64 choice )
        {
            // Button handling runs first, then the shared worksheet right-click handler, and last
            // SetupInfogaTaBortPopupMenu with 265 and 265010.
            ProcessButtonClicked(controlNo);
            CommonWinSkattFunctions.WinSkattFormWorksheet.ProcessRightMouseButtonDown_External( controlNo, choice, this ); 
            SetupInfogaTaBortPopupMenu( 265, 265010 );

            return 0;
        }

    }
}
