/*
 * Builds three column totals from this page's own entry rows plus amounts collected from linked
 * instances of form 613. Loading first copies those amounts in GetValuesFromBFU and then runs
 * SumAll, which reads them. Control changes may fill a computed neighbour cell and then always run
 * SumAll. A link control, enabled only when the main form is 102, opens the form named by its
 * hyperlink text and picks which multiple to show.
 */
using System;
using CoreCommonTypes;
using CoreFileSerializer;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using WinSkattMainClass;
using CommonWinSkattFunctions;

namespace Forms
{
    public partial class P_RU_2 : P_RU
    {
        public P_RU_2( Int64 pageNo, Int64 multNo ) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Must come before SumAll, which adds 266005452 through 266005454 into the totals.
            GetValuesFromBFU();
            SumAll();

            // Unlike the other pages, a main form of 0 leaves this link disabled.
            if( GetMainForm() == 102 )
            {
                EnableControls( true, 266005900 );
                SetHyperlinkText( 266005900, "BFU" );
            }
            else
            {
                EnableControls( false, 266005900 );
            }
            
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
            // Same rule as the other P_RU page, but for fields 202 to 392 ending in 2. For
            // example, 1000 in field 212 writes 300 into the next control through
            // CTMath.RoundDown; values below 200 leave that control unchanged.
            if(fieldNo >= 202 && fieldNo <= 392)
            {
                Int64 lastDigit = fieldNo % 10;
                if( lastDigit == 2 && GetField(controlNo) >= 200 )
                {
                    SetField( controlNo + 1, CTMath.RoundDown( (Double) GetField( controlNo ) * 0.30 ) );
                }
            }

            SumAll();
            
            return 0;
        }
        
        public override int ProcessLeftButtonClicked(Int64 controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            if(controlNo == 266005900)
            {
                String link = GetHyperlinkText(controlNo);
                
                Int64 fieldNo = 0;
                
                // The target form number comes from the link text, and the multiple starts as the
                // first free multiple number of that form.
                Int64 selFormNo = GetFormNoFromHyperlinkText( link );
                Int64 selMultNo = GetFirstFreeMultNoInForm( selFormNo );
                Form ownFrom = FormModel.GetForm( FormNo, MultNo );
                
                // For a target that exists and is not a main form, an instance already linked to
                // this form is preferred. Otherwise, for a multiple form whose first free number
                // is above 1, the first existing multiple is used. In all other cases the first
                // free number stays.
                if( FormExist( selFormNo ) && !ApplicationInfo.FormInfo.IsMainForm( selFormNo ) )
                {
                    if( FormModel.GetFirstFormLinkedToForm( selFormNo, ownFrom ) != null )
                    {
                        selMultNo = FormModel.GetFirstFormLinkedToForm( selFormNo, ownFrom ).MultNo;
                    }
                    else if( ApplicationInfo.FormInfo.IsMultiple( selFormNo ) && selMultNo > 1 )
                    {
                        selMultNo = GetFirstMultNoInForm( selFormNo );
                    }
                }
            
                // fieldNo is still 0 at this point, so ShowForm receives ControlNoToFieldNo(0).
                WinSkattMain.Instance.ShowForm( selFormNo, 0, MainForm.ControlNoToFieldNo( fieldNo ), selMultNo );
            }
            return 0;
        }
        
        public void GetValuesFromBFU()
        { 
            Int64 firstMultBFU = GetFirstMultNoInForm( 613 );
            Double valueSumInk = 0;
            Double valueIlk = 0;
            Double valueOvrigaPN = 0;
            Double valueIntiind = 0;

            // Only the first multiple of form 613 is checked for a link to this page's multiple.
            // If it is linked, every multiple is summed, from the first one until
            // GetNextMultNoInForm returns 0.
            if( FormModel.IsLinkedTo(613, firstMultBFU, 266, GetMultNo()) )
            {
                for(Int64 bfuMult = firstMultBFU; bfuMult != 0; bfuMult = GetNextMultNoInForm( 613, bfuMult) )
                {
                    // Each call covers one column of form 613 rows, with step argument 10, for the
                    // multiple currently visited.
                    valueIntiind += GetLoopValues( 613000009, 613000359, 10, bfuMult );
                    valueSumInk += GetLoopValues( 613000014, 613000364, 10, bfuMult );
                    valueIlk += GetLoopValues( 613000012, 613000362, 10, bfuMult );
                    valueOvrigaPN += GetLoopValues( 613000013, 613000363, 10, bfuMult );
                }

                SetField( 266005452, valueIlk );
                SetField( 266005453, valueSumInk );
                SetField( 266005454, valueOvrigaPN );
            }
            else
            {
                // Without the link the three fields are set to zero, so old form 613 amounts do
                // not stay in the totals.
                SetZeroField( 266005452, 266005453, 266005454 );
            }
        }

        public override void SumAll()
        {
            //these variables are used to test if value in one field is changed to recopy 
            //its value in INK1 BL 3.2b Sek 5 and INK1 BL 3.1d Sek 7
            Double olderFieldSum1 = GetField ( 266005492 ); 
            Double oldFieldSum2 = GetField ( 266005493 ); 
            
            //Forts. fältnr. 9
            Double fieldValue1 = GetLoopValues( 266005202, 266005392, 10 ) + GetField( 266005452 ); 
            Double fieldValue2 = GetLoopValues( 266005203, 266005393, 10 ) + GetField( 266005453 ); 
            Double fieldValue3 = GetLoopValues( 266005204, 266005394, 10 ) + GetField( 266005454 ); 
                       
            fieldValue1 += GetLoopValues( 266005592, 266005642, 10 );
            fieldValue2 += GetLoopValues( 266005593, 266005643, 10 );
            fieldValue3 += GetLoopValues( 266005594, 266005644, 10 );
                       
            // Each total is the rows 202 to 392 of its column, plus the copied form 613 amount,
            // plus rows 592 to 642. For example, 1000, 200 and 50 give 1250.
            SetField( 266005492, fieldValue1 ); 
            SetField( 266005493, fieldValue2 ); 
            SetField( 266005494, fieldValue3 ); 
            
            // Only changes to 266005492 or 266005493 cause form 102 to be summed again; 266005494
            // is not tracked.
            if( olderFieldSum1 != GetField(266005492) || oldFieldSum2 != GetField( 266005493 ) )
            {
                SumLinkedForms( 102, 266, false );
            }
        }

    }
}
