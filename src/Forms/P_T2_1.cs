/*
 * Two worksheet pages of form T2, each deriving totals from input fields. P_T2_1 writes the
 * barcodes of both pages, sets the taxation year, and enables its two links to form 102 only when
 * that is the main form. It recalculates through SumAll on load and whenever an input or the
 * percentage in 220000070 changes, and it calls SumLinkedForms for form 102 when either final
 * result changes. P_T2_2 copies in the person number, then SumAll fills five result fields, each
 * from its own row's three inputs.
 */
using CoreCommonTypes;
using CoreInfo;
using CoreMainForm;
using CoreFormModel;
using CoreFormMode;
using CoreFileSerializer;
using CoreImportExport;
using CorePrintEngine;
using CoreUtilities;
using CoreConversionManager;
using CoreCloudManager;
using CoreBotManager;
using CoreHelpManager;
using CoreEventManager;
using CommonWinSkattFunctions;

namespace Forms
{
    /// <summary>
    /// Class for the form T2_1.
    /// </summary>
    public class P_T2_1	: WinSkattFormWorksheet
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="pageNo"></param>
        /// <param name="multNo"></param>
        public P_T2_1( long pageNo, long multNo ) : base( pageNo, multNo )
        {
        }

        #endregion Constructors

        #region Event Handlers

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // Both barcodes are written from page 1. P_T2_2 writes 220005799 again on its own
            // load.
            base.SetField( 220000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode( 220, "1" ) );
            base.SetField( 220005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode( 220, "2" ) );

            // Beskattningsår
            SetBeskattningsAr( 220000005, false );

            // The two links are enabled only when main form 102, the form they open, is in use.
            if ( GetMainForm() == 102 )
            {
                base.EnableControls( true, 220000901, 220000902 );

                base.SetHyperlinkText( 220000901, "1.6" );
                base.SetHyperlinkText( 220000902, "2.3" );
            }
            else
            {
                base.EnableControls( false, 220000901, 220000902 );
            }

            // Do the summations
            SumAll();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        public override int ProcessControl( long controlNo )
        {
            base.ProcessControl( controlNo );

            // These inputs feed SumAll directly. 220000070 is handled separately because it goes
            // through CheckPercent first.
            if ( controlNo == 220000011 || controlNo == 220000016 || controlNo == 220000019 ||
                controlNo == 220000023 || controlNo == 220000025 || controlNo == 220000027 ||
                controlNo == 220000033 )
            {
                // Do the summations
                SumAll();
            }
            else if ( controlNo == 220000070 )
            {
                CheckPercent( 220000070 );

                // After CheckPercent, a negative percentage loses its user-changed flag before
                // SumAll recalculates.
                if ( base.GetField( 220000070 ) < 0 )
                    base.SetUserChangedField( 220000070, false );

                // Do the summations
                SumAll();
            }

            return 0;
        }

        public override int ProcessLeftButtonClicked( long controlNo )
        {
            base.ProcessLeftButtonClicked( controlNo );

            if ( controlNo == 220000901 || controlNo == 220000902 )
            {
                long fieldNo = 0;

                // 220000901 opens form 102 at field 102000027, and 220000902 opens it at
                // 102000017, both on multNo 1.
                if ( controlNo == 220000901 )
                    fieldNo = 102000027;
                else
                    fieldNo = 102000017;

                WinSkattMainClass.WinSkattMain.Instance.ShowForm( 102, 0, MainForm.ControlNoToFieldNo( fieldNo ), 1 );
            }

            return 0;
        }

        #endregion Event Handlers

        #region Summations

        public override void SumAll()
        {
            // The old results are saved so that linked forms are summed again only if 220000028 or
            // 220000035 actually changes.
            double oldSumma150c = base.GetField( 220000028 );
            double oldSumma170c = base.GetField( 220000035 );

            // Summation 1
            double summa1 = base.GetField( 220000011 ) - base.SumFields( 220000016, 220000019 );

            // Both fields take the same difference summa1, through PosValue and AbsNegValue. For
            // example, 220000011 = 100000 and a SumFields result of 30000 give summa1 = 70000.
            base.SetField( 220000020, CTMath.PosValue( summa1 ) );
            base.SetField( 220000021, CTMath.AbsNegValue( summa1 ) );

            // Summation 2
            base.SetField( 220000031, base.GetField( 220000020 ) );

            // Summation 3
            base.SetField( 220000024, CTMath.PosValue( base.GetField( 220000031 ) - base.GetField( 220000023 ) ) );
            // Show-zero on 220000032 is switched off when 220000024 is nonzero and on when it is
            // zero.
            base.SetField( 220000032, base.GetField( 220000024 ) );

            if ( base.GetField( 220000024 ) != 0 )
            {
                base.SetShowZero( false, 220000032 );
            }
            else
            {
                base.SetShowZero( true, 220000032 );
            }

            // Summation 4
            double summa4 = base.GetField( 220000032 ) + base.GetField( 220000025 ) - base.GetField( 220000033 );

            // Totals under 1000 clear 220000034 to null: 999 leaves it empty, while 1000 is stored
            // as 1000.
            if ( summa4 < 1000 )
                base.SetField( 220000034, null );
            else
                base.SetField( 220000034, summa4 );

            // This runs before 220000027 is derived, because that step reads the percentage in
            // 220000070.
            SetDefaultEgenavgiftsProcentAktiv( 220000070, true );

            // Check if the value is wrong (är för stort)
            if ( CTMath.AbsValue( base.GetField( 220000027 ) ) > CTMath.AbsValue( base.GetField( 220000034 ) ) )
                base.SetUserChangedField( 220000027, false );

            if ( !base.IsUserChangedField( 220000027 ) )
            {
                // For example, 220000034 = 50000 and 220000070 = 25 give 50000 * 25 / 100 = 12500
                // before TruncValue.
                base.SetField( 220000027, CTMath.TruncValue( base.GetField( 220000034 ) * base.GetField( 220000070 ) / 100 ) );
            }

            // Both final fields subtract 220000027 from summa4, not from 220000034, which may have
            // been nulled above.
            base.SetField( 220000028, CTMath.PosValue( summa4 - base.GetField( 220000027 ) ) );
            base.SetField( 220000035, CTMath.AbsNegValue( summa4 - base.GetField( 220000027 ) ) );

            // Check if something has changed
            if ( oldSumma150c != base.GetField( 220000028 ) || oldSumma170c != base.GetField( 220000035 ) )
            {
                SumLinkedForms( 102, 220, false );
            }
        }

        #endregion Summations
    }

    /// <summary>
    /// Class for the form T2_2.
    /// </summary>
    public class P_T2_2 : WinSkattFormWorksheet
    {
        #region Constructors

        /// <summary>
        /// Default constructor.
        /// </summary>
        /// <param name="pageNo"></param>
        /// <param name="multNo"></param>
        public P_T2_2( long pageNo, long multNo ) : base( pageNo, multNo )
        {
        }

        #endregion Constructors
        
        #region Event-Handlers

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Only the page-2 barcode is set here. The person number is taken from
            // WinSkattMain.Instance.BasInfo on each load.
            base.SetField( 220005799, ApplicationInfo.FormInfo.GetWorkSheetBarCode( 220, "2" ) );

            base.SetField( 220005001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo );

            // Do the summations
            SumAll();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        public override int ProcessControl( long controlNo )
        {
            base.ProcessControl( controlNo );

            // The fifteen triggers are the three input fields of rows A–E (…10–12, …20–22 and so
            // on). The derived fields …13, …23, …33, …43 and …53 are not among them.
            if ( controlNo == 220005010 || controlNo == 220005011 || controlNo == 220005012 || controlNo == 220005020 ||
                controlNo == 220005021 || controlNo == 220005022 || controlNo == 220005030 || controlNo == 220005031 ||
                controlNo == 220005032 || controlNo == 220005040 || controlNo == 220005041 || controlNo == 220005042 ||
                controlNo == 220005050 || controlNo == 220005051 ||controlNo == 220005052 )
            {
                // Do the summations
                SumAll();
            }

            return 0;
        }

        public override int ProcessRightMouseButtonDown( long controlNo, long choice )
        {
            base.ProcessButtonClicked( controlNo );

            return 0;
        }

        #endregion Event-Handlers

        #region Summations

        /// <summary>
        /// Each row uses the same pattern: AbsNegValue of x0 minus x1 minus x2, written to x3. For
        /// row A, 1000 − 400 − 900 = −300 is passed to AbsNegValue and stored in 220005013.
        /// </summary>
        public override void SumAll()
        {
            // Summation A
            base.SetField( 220005013, CTMath.AbsNegValue( base.GetField( 220005010 ) - base.GetField( 220005011 ) - base.GetField( 220005012 ) ) );

            // Summation B
            base.SetField( 220005023, CTMath.AbsNegValue( base.GetField( 220005020 ) - base.GetField( 220005021 ) - base.GetField( 220005022 ) ) );

            // Summation C
            base.SetField( 220005033, CTMath.AbsNegValue( base.GetField( 220005030 ) - base.GetField( 220005031 ) - base.GetField( 220005032 ) ) );

            // Summation D
            base.SetField( 220005043, CTMath.AbsNegValue( base.GetField( 220005040 ) - base.GetField( 220005041 ) - base.GetField( 220005042 ) ) );

            // Summation E
            base.SetField( 220005053, CTMath.AbsNegValue( base.GetField( 220005050 ) - base.GetField( 220005051 ) - base.GetField( 220005052 ) ) );
        }

        #endregion Summations
    }
}
