/*
 * Works out some amounts from fixed rates, totals two blocks of rows, and sums form 102 again when
 * certain totals change. Loading sets field 266000004 and runs SumAll. Each control change may
 * fill a computed neighbour cell and then always runs SumAll.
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
    public partial class P_RU_1 : P_RU
    {
        public P_RU_1( Int64 pageNo, Int64 multNo ) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetBeskattningsAr( 266000004, false );
            SumAll();
            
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
            if(fieldNo < 90)
            {
                Int64 lastDigit = fieldNo % 10;
                // For fields below 90 ending in 1 with a value of at least 200, the next control
                // gets 30 percent of the value, passed through CTMath.RoundDown; for example, 500
                // writes 150. Below 200 the next cell keeps its old value. This relies on the
                // neighbour cell's control number being one higher.
                if( lastDigit == 1 && GetField(controlNo) >= 200 )
                {
                    SetField( controlNo + 1, CTMath.RoundDown( (Double) GetField( controlNo ) * 0.30 ) );
                }
            }
            
            // Runs for every control, not only for those that match the rule above.
            SumAll();
            
            return 0;
        }

        
        public override int ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice)
        {
            // A right-click only runs button handling; no popup menu is set up here.
            base.ProcessButtonClicked(controlNo);

            return 0;
        }

        public override void SumAll()
        {
            //these variables are used to test if value in one field is changed to recopy 
            //its value in INK1 BL 3.2b Sek 5 and INK1 BL 3.1d Sek 7
            Double oldFieldSum1 = GetField ( 266000191 ); 
            Double oldFieldSum2 = GetField ( 266000391 ); 
            Double oldFieldSum3 = GetField ( 266000192 );

            // Each derived amount is written only when its source field is not empty; an empty
            // source leaves the earlier value in place. For example, 10000 in 266000092 gives 40
            // in 266000091.
            if ( !EmptyField( 266000092 ) )
            {
                SetField( 266000091, CTMath.RoundDown( GetField( 266000092 ) * 0.004 ) );
            }
            
            if ( !EmptyField( 266000102 ) )
            {
                // The product is first rounded to four decimals with CTMath.RoundDecimals and then
                // passed to RoundDown. The rate is whatever CTMath.MaxValue returns for 0.0102 and
                // 0.0125.
                SetField( 266000101, CTMath.RoundDown( CTMath.RoundDecimals( 4,  GetField( 266000102 ) * CTMath.MaxValue( 0.0102, 0.0125 ) ) ) );
            }
            
            if ( !EmptyField( 266000110 ) )
            {
                SetField( 266000111, CTMath.RoundDown( GetField( 266000110 ) * 0.0167 ) );
            }
            
            // These totals must follow the derived amounts above, because the range for 266000191
            // covers 266000091, 266000101 and 266000111.
            SetField( 266000191, GetLoopValues( 266000011, 266000111, 10 ) );
            SetField( 266000192, GetLoopValues( 266000012, 266000082, 10 ) );
            
            // The second block adds 266000401 to one total, and 266000412 plus 266000422 to the
            // other.
            SetField( 266000391, GetLoopValues( 266000201, 266000361, 10 ) + GetField( 266000401 ) );
            SetField( 266000392, GetLoopValues( 266000202, 266000362, 10 ) + GetField( 266000412 ) + GetField( 266000422 ) );
            
            // Only changes in 266000191, 266000391 or 266000192 cause form 102 to be summed again;
            // a change in 266000392 alone does not.
            if(oldFieldSum1 != GetField( 266000191 ) || oldFieldSum2 != GetField(266000391) || oldFieldSum3 != GetField(266000192) )
            {
                SumLinkedForms( 102, 266, false );
            }
        }

    }
}
