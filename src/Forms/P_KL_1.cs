/*
 * Totals the entry columns of this form 535 worksheet and passes the results on to linked forms.
 * On load it sets field 535000035 through SetBeskattningsAr and enables four link controls to form
 * 102 only when the main form is 102 or 0. Edits to the listed entry controls run SumAll, and
 * every edit, listed or not, then sums the linked forms into form 102 when that form exists.
 * SumAll builds subtotals, grand totals and a loop total; when the grand total in 535000066
 * changes, it reprocesses instance 1 of form 660.
 */
using System;
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using WinSkattMainClass;
using CoreFileSerializer;
using CommonWinSkattFunctions;

namespace Forms
{
    public partial class P_KL_1 : WinSkattFormWorksheet
    {
        public P_KL_1( Int64 pageNo, Int64 multNo ) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetBeskattningsAr( 535000035, false );

            if( GetMainForm() == 102 || GetMainForm() == 0 )
            {
                // All four links lead to form 102. Three are labelled "INK1", and 535000906 gets a
                // longer text.
                EnableControls( true, 535000901, 535000902, 535000905, 535000906 );
                SetHyperlinkText( 535000901, "INK1" );
                SetHyperlinkText( 535000902, "INK1" );
                SetHyperlinkText( 535000905, "INK1" );
                SetHyperlinkText( 535000906, "Avdrag för resor m.m. görs på INK1" );
            }
            else
            {
                EnableControls( false, 535000901, 535000902, 535000905, 535000906 );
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
            // The listed controls are the entry cells that feed the subtotals in SumAll. Other
            // controls skip SumAll but still reach the linked-form update below.
            if( ( controlNo == 535000004 || controlNo == 535000005 || controlNo == 535000007 ||
                controlNo == 535000008 || controlNo == 535000010 || controlNo == 535000011 ||
                controlNo == 535000013 || controlNo == 535000014 || controlNo == 535000016 ||
                controlNo == 535000017 || controlNo == 535000019 || controlNo == 535000020 ||
                controlNo == 535000022 || controlNo == 535000023 || controlNo == 535000025 ||
                controlNo == 535000026 || controlNo == 535000028 || controlNo == 535000029 ||
                controlNo == 535000031 || controlNo == 535000032 ||
                controlNo == 535000038 || controlNo == 535000039 || controlNo == 535000041 ||
                controlNo == 535000042 || controlNo == 535000044 || controlNo == 535000045 ||
                controlNo == 535000047 || controlNo == 535000048 ||
                controlNo == 535000056 || controlNo == 535000057 ||
                controlNo == 535000059 || controlNo == 535000060 ||
                controlNo == 535000081 || controlNo == 535000082 ||
                controlNo == 535000084 || controlNo == 535000085 || controlNo == 535000087 ||
                controlNo == 535000088 || controlNo == 535000090 || controlNo == 535000091 ||
                controlNo == 535000104 || controlNo == 535000107 || controlNo == 535000110 ||
                controlNo == 535000113 || controlNo == 535000116 || controlNo == 535000119 ||
                controlNo == 535000122 || controlNo == 535000125 || controlNo == 535000161 ||
                controlNo == 535000162)
            )
            {
                SumAll();
            }
            
            //Update page 1
            if( FormExist(102, 0) )
            {
                // This runs on every control change, after SumAll when SumAll ran, so form 102
                // receives the freshly computed totals.
                SumLinkedForms( 102, 535, false );
            }
            
            return 0;
        }

        public override int ProcessLeftButtonClicked(Int64 controlNo)
        {
            // Uses ProcessButtonClicked rather than the base left-click handler. Any of the four
            // links then opens form 102 at the field mapped from control 102000010, with 1 as the
            // last argument.
            ProcessButtonClicked(controlNo);

            if( controlNo == 535000901 || controlNo == 535000902 || controlNo == 535000905 || controlNo == 535000906 )
            {
                WinSkattMain.Instance.ShowForm( 102, 0, MainForm.ControlNoToFieldNo( 102000010 ), 1 );
            }

            return 0;
        }

        public override void SumAll()
        {
            // Read before any recalculation, so the check at the end can tell whether this run
            // changed the grand total.
            Double oldVal = GetField( 535000066 );
            
            SetField( 535000064, SumFields( 535000056, 535000059 ) );
        
            // 535000066 is recomputed after each of its parts is refreshed: 064, then 033, then
            // 052. Only the last computation, which comes after 535000052 is set, holds the final
            // sum, so it must stay in that position.
            SetField( 535000066, SumFields( 535000033, 535000052, 535000064 ) );
        
            // 535000200 comes from GetLoopValues over 535000004 to 535000025 with step argument 3,
            // this page's multiple number, 535000104 and false.
            SetField( 535000200, GetLoopValues( 535000004, 535000025, 3, GetMultNo(), 535000104, false ) );
        
            SetField( 535000033, SumFields( 535000004, 535000007, 535000010, 535000013, 535000016, 535000019, 535000022, 535000025, 535000028, 535000031 ) );
            
            SetField( 535000066, SumFields( 535000033, 535000052, 535000064 ) );
            
            SetField( 535000034, SumFields( 535000005, 535000008, 535000011, 535000014, 535000017, 535000020, 535000023, 535000026, 535000029, 535000032 ) );
            
            // Like 066, 535000067 is computed twice. 535000053 and 535000065 are set only below,
            // so only the final line of the method reflects them.
            SetField( 535000067, SumFields( 535000034, 535000053, 535000065 ) );
        
        
        
            SetField( 535000052, SumFields( 535000038, 535000041, 535000044, 535000047, 535000081, 535000084, 535000087, 535000090 ) );
            
            SetField( 535000066, SumFields( 535000033, 535000052, 535000064 ) );
            
            SetField( 535000065, SumFields( 535000057, 535000060 ) );
            
            SetField( 535000053, SumFields( 535000039, 535000042, 535000045, 535000048, 535000082, 535000085, 535000088, 535000091 ) );
        
            SetField( 535000067, SumFields( 535000034, 535000053, 535000065 ) );
            
            //Update P1 if value in field 535000066 has changed
            if( oldVal != GetField( 535000066 ) && FormExist( 660, 0 ) )
            {
                Form formNewFromKL1 = FormModel.GetForm( 660, 1 );
                // Builds a worksheet for instance 1 of form 660 from its first page number and its
                // multiple number. It then runs PreProcessForm before SumAll, so that form's
                // totals are computed after its own load steps.
                WinSkattFormWorksheet p_IK_1 = (WinSkattFormWorksheet)WinSkattMain.Instance.CreateTemplateForm( formNewFromKL1.GetFirstPageNo(),
                 formNewFromKL1.MultNo );

                p_IK_1.PreProcessForm();
                p_IK_1.SumAll();
            }

        }

    }
}
