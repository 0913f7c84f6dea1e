/*
 * Collects totals from the connected multiples of form 265 under form 102 into this page's rows,
 * then works out group totals and their differences. UpdatePage4 does all the work. It runs on
 * every load and whenever one of the listed entry controls changes, so those entries reach the
 * totals at once. Each run writes every computed cell again, so the page carries nothing over
 * between calls.
 */
using System;
using CoreCommonTypes;
using CoreFileSerializer;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using System.Drawing.Drawing2D;
using WinSkattMainClass;
using CommonWinSkattFunctions;

namespace Forms
{
    public partial class P_FR_4 : P_FR
    {
        public P_FR_4( Int64 pageNo, Int64 multNo ) : base(pageNo, multNo)
        {
        }
        
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            UpdatePage4();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            
            return 0;
        }

        public override int ProcessControl( Int64 controlNo )
        {
            base.ProcessControl(controlNo);
            
            Int64 fieldNo = MainForm.ControlNoToFieldNo(controlNo);

            // Only controls ending in 5 or 6 on the totalled rows trigger a refresh; the cells
            // ending in 4 are written by UpdatePage4 itself. Row 265015035 has no matching control
            // ending in 6 in this list.
            if( controlNo == 265015005 || controlNo == 265015006 || 
                controlNo == 265015015 || controlNo == 265015016 || 
                controlNo == 265015025 || controlNo == 265015026 || 

                controlNo == 265015035 ||
                
                controlNo == 265015045 || controlNo == 265015046 || 
                controlNo == 265015055 || controlNo == 265015056 || 
                controlNo == 265015065 || controlNo == 265015066 || 

                controlNo == 265015075 || controlNo == 265015076 || 
                controlNo == 265015085 || controlNo == 265015086 || 
                controlNo == 265015095 || controlNo == 265015096 || 

                controlNo == 265015115 || controlNo == 265015116 || 
                controlNo == 265015125 || controlNo == 265015126 || 

                controlNo == 265015135 || controlNo == 265015136 ||
                controlNo == 265015145 || controlNo == 265015146
               ) 
            {
                UpdatePage4();
            }
            
            return 0;
        }

        public override int ProcessLeftButtonClicked(Int64 controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            
            return 0;
        }
        

        public void UpdatePage4()
        {
            // Each row's first cell is filled by SumFieldsOnAllConnectedMultiples, called with
            // form 102, form 265 and the source field, rather than read from a single multiple.
            SetField(265015004, SumFieldsOnAllConnectedMultiples( 102, 265, 265000900 ));
            SetField(265015014, SumFieldsOnAllConnectedMultiples( 102, 265, 265000901 ));
            SetField(265015024, SumFieldsOnAllConnectedMultiples( 102, 265, 265000902 ));
            SetField(265015044, SumFieldsOnAllConnectedMultiples( 102, 265, 265000903 ));
            
            SetField(265015054, SumFieldsOnAllConnectedMultiples( 102, 265, 265005199 ));
            SetField(265015064, SumFieldsOnAllConnectedMultiples( 102, 265, 265005910 ));
            
            SetField(265015074, SumFieldsOnAllConnectedMultiples( 102, 265, 265005211 ));
            SetField(265015084, SumFieldsOnAllConnectedMultiples( 102, 265, 265005216 ));
            SetField(265015094, SumFieldsOnAllConnectedMultiples( 102, 265, 265005911 ));
            
            Double val = 0;
            // Row 114 holds 265010087 minus the sum of 265010079 and 265010083, and row 124 holds
            // that same sum, so the two rows add back to 265010087. For example, 1000, 300 and 100
            // give 600 and 400.
            val = SumFieldsOnAllConnectedMultiples( 102, 265, 265010087 ) - 
                  (SumFieldsOnAllConnectedMultiples( 102, 265, 265010079 ) + 
                  SumFieldsOnAllConnectedMultiples( 102, 265, 265010083 ));
                  
            SetField(265015114, val);
            SetField(265015124, SumFieldsOnAllConnectedMultiples( 102, 265, 265010079 ) + 
                                SumFieldsOnAllConnectedMultiples( 102, 265, 265010083 ));
            SetField(265015134, SumFieldsOnAllConnectedMultiples( 102, 265, 265010091 ));
            SetField(265015144, SumFieldsOnAllConnectedMultiples( 102, 265, 265010915 ));
            
            
            // These totals must follow the row cells above because GetLoopValues reads them. The
            // first group spans rows 004 to 094 and the second rows 114 to 144, each for the cells
            // ending in 4, 5 and 6, with step argument 10.
            SetField(265015104, GetLoopValues( 265015004, 265015094, 10 ) );
            SetField(265015105, GetLoopValues( 265015005, 265015095, 10 ) );
            SetField(265015106, GetLoopValues( 265015006, 265015096, 10 ) );
            
            SetField(265015154, GetLoopValues( 265015114, 265015144, 10 ) );
            SetField(265015155, GetLoopValues( 265015115, 265015145, 10 ) );
            SetField(265015156, GetLoopValues( 265015116, 265015146, 10 ) );
            
            
            // The differences read the group totals written just above, so they must stay after
            // them. For example, 500 in 265015104 and 200 in 265015154 give 300 in 265015164.
            SetField(265015164, GetField(265015104) - GetField(265015154) );
            SetField(265015165, GetField(265015105) - GetField(265015155) );
            SetField(265015166, GetField(265015106) - GetField(265015156) );
            
            
        }
    }
}
