/*
 * Values two inventory pages of a WinSkatt worksheet. Each page multiplies two input fields per
 * row into a row result, sums every row result into a page total and applies a percentage field to
 * that total. SumAll runs page 1 and then page 2 on the field store inherited from
 * WinSkattFormWorksheet, and the two pages share no fields. Each page enforces a minimum
 * percentage: 85 on page 1 and 97 on page 2. A lower entry triggers a warning, and the field is
 * then overwritten with the minimum before the final value is computed.
 */
using System.Windows;
using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreConversionManager;
using CoreEventManager;
using CoreFileSerializer;
using CoreFormModel;
using CoreHelpManager;
using CoreImportExport;
using CoreSharedResources;
using CoreSharedResources.Dialogs;

/// <summary>
/// Worksheet class whose only logic is recalculation: the fields are read and written through the
/// inherited GetField, SetField, SumFields and SetZeroField.
/// </summary>
public class P_BJB : WinSkattFormWorksheet
{
    /// <summary>
    /// The page and multiple numbers are only passed on to the base worksheet, which uses them to
    /// locate this sheet instance.
    /// </summary>
    public P_BJB( long pageNo, long multNo )
        : base( pageNo, multNo )
    {      
    }

    /// <summary>
    /// The two pages read and write disjoint field ranges (5300005xx–8xx and 5300050xx–58xx), so
    /// their order here does not change the results.
    /// </summary>
    public override void SumAll()
    {
        Updatepage1();

        Updatepage2();
    }

    /// <summary>
    /// Each row result field is written from the two input fields just before it, for example
    /// 530000503 from 530000501 and 530000502. If those inputs hold 4 and 25, field 503 becomes
    /// 100.
    /// </summary>
    public void Updatepage1()
    {
        // Summerar produktion implementation
        SetField( 530000503, GetField( 530000501 ) * GetField( 530000502 ) );
        SetField( 530000513, GetField( 530000511 ) * GetField( 530000512 ) );
        SetField( 530000523, GetField( 530000521 ) * GetField( 530000522 ) );
        SetField( 530000533, GetField( 530000531 ) * GetField( 530000532 ) );
        SetField( 530000543, GetField( 530000541 ) * GetField( 530000542 ) );
        SetField( 530000553, GetField( 530000551 ) * GetField( 530000552 ) );
        SetField( 530000557, GetField( 530000555 ) * GetField( 530000556 ) );
        SetField( 530000563, GetField( 530000561 ) * GetField( 530000562 ) );
        SetField( 530000573, GetField( 530000571 ) * GetField( 530000572 ) );
        SetField( 530000583, GetField( 530000581 ) * GetField( 530000582 ) );
        SetField( 530000593, GetField( 530000591 ) * GetField( 530000592 ) );
        SetField( 530000598, GetField( 530000596 ) * GetField( 530000597 ) );
        SetField( 530000603, GetField( 530000601 ) * GetField( 530000602 ) );
        SetField( 530000613, GetField( 530000611 ) * GetField( 530000612 ) );
        SetField( 530000623, GetField( 530000621 ) * GetField( 530000622 ) );
        SetField( 530000628, GetField( 530000626 ) * GetField( 530000627 ) );
        SetField( 530000633, GetField( 530000631 ) * GetField( 530000632 ) );
        SetField( 530000663, GetField( 530000661 ) * GetField( 530000662 ) );
        SetField( 530000673, GetField( 530000671 ) * GetField( 530000672 ) );
        SetField( 530000683, GetField( 530000681 ) * GetField( 530000682 ) );
        SetField( 530000693, GetField( 530000691 ) * GetField( 530000692 ) );
        SetField( 530000703, GetField( 530000701 ) * GetField( 530000702 ) );
        SetField( 530000708, GetField( 530000706 ) * GetField( 530000707 ) );
        SetField( 530000713, GetField( 530000711 ) * GetField( 530000712 ) );
        SetField( 530000723, GetField( 530000721 ) * GetField( 530000722 ) );
        SetField( 530000733, GetField( 530000731 ) * GetField( 530000732 ) );
        SetField( 530000743, GetField( 530000741 ) * GetField( 530000742 ) );
        SetField( 530000748, GetField( 530000746 ) * GetField( 530000747 ) );
        SetField( 530000753, GetField( 530000751 ) * GetField( 530000752 ) );
        SetField( 530000758, GetField( 530000756 ) * GetField( 530000757 ) );
        // This row breaks the numbering pattern: result 530000773 is computed from inputs
        // 530000760 and 530000761, not from 771 and 772.
        SetField( 530000773, GetField( 530000760 ) * GetField( 530000761 ) );
        SetField( 530000777, GetField( 530000775 ) * GetField( 530000776 ) );
        SetField( 530000781, GetField( 530000779 ) * GetField( 530000780 ) );
        SetField( 530000785, GetField( 530000783 ) * GetField( 530000784 ) );
        SetField( 530000793, GetField( 530000791 ) * GetField( 530000792 ) );
        SetField( 530000798, GetField( 530000796 ) * GetField( 530000797 ) );
        // The total must be built only after all 36 row products above are written, because
        // SumFields reads the stored result fields rather than recomputing them.
        double Varde = 0;

        // The total field is cleared before summing. It is overwritten again below, so it is never
        // left at zero once this method finishes.
        SetZeroField( new long[] { 530000800 } );
        // The four SumFields calls together cover every one of the 36 row result fields written
        // above. Each group's sum is added to Varde.
        Varde = SumFields( new long[] { 530000503, 530000513, 530000523, 530000533, 530000543, 530000553, 530000557 } );
        Varde += SumFields( new long[] { 530000563, 530000573, 530000583, 530000593, 530000598, 530000603, 530000613, 530000623, 530000628, 530000633 } );
        Varde += SumFields( new long[] { 530000663, 530000673, 530000683, 530000693, 530000703, 530000708, 530000713, 530000723, 530000733 } );
        Varde += SumFields( new long[] { 530000743, 530000748, 530000753, 530000758, 530000773, 530000777, 530000781, 530000785, 530000793, 530000798 } );
        // The accumulated total is passed through CTMath.PosValue before it is stored as the page
        // total in 530000800.
        SetField( 530000800, CTMath.PosValue( Varde ) );

        // Field 530000801 is the percentage applied to the page total, and 85 is the lowest value
        // accepted.
        if ( GetField( 530000801 ) >= 85 )
        {
            SetField( 530000802, GetField( 530000800 ) * ( GetField( 530000801 ) / 100 ) );
        }
        else
        {
            // The warning appears on every recalculation while the percentage is below 85. After
            // the reset below, later runs take the first branch.
            QuickMessage.Show( "Lager får ej värderas till lägre än 85% för inkurans!", QuickMessage.Image.Warning );
            // The user's entry is replaced, so a value such as 70 is permanently raised to 85 in
            // the stored field, not just in this calculation.
            SetField( 530000801, 85 );
            // Reads the percentage back from the field that was just reset, so the result uses 85
            // just as the first branch would with an entered 85.
            SetField( 530000802, GetField( 530000800 ) * ( GetField( 530000801 ) / 100 ) );
        }
    }

    /// <summary>
    /// Same scheme as Updatepage1 on its own field range, with 39 row products, a total in
    /// 530005800, percentage field 530005801 and result 530005802. Unlike page 1, the total field
    /// is not cleared before it is written.
    /// </summary>
    public void Updatepage2()
    {
        // Summerar produktion implementation
        SetField( 530005023, GetField( 530005021 ) * GetField( 530005022 ) );
        SetField( 530005033, GetField( 530005031 ) * GetField( 530005032 ) );
        SetField( 530005043, GetField( 530005041 ) * GetField( 530005042 ) );
        SetField( 530005053, GetField( 530005051 ) * GetField( 530005052 ) );
        SetField( 530005063, GetField( 530005061 ) * GetField( 530005062 ) );
        SetField( 530005073, GetField( 530005071 ) * GetField( 530005072 ) );
        SetField( 530005083, GetField( 530005081 ) * GetField( 530005082 ) );
        SetField( 530005093, GetField( 530005091 ) * GetField( 530005092 ) );
        SetField( 530005103, GetField( 530005101 ) * GetField( 530005102 ) );
        SetField( 530005113, GetField( 530005111 ) * GetField( 530005112 ) );
        SetField( 530005123, GetField( 530005121 ) * GetField( 530005122 ) );
        SetField( 530005128, GetField( 530005126 ) * GetField( 530005127 ) );
        SetField( 530005133, GetField( 530005131 ) * GetField( 530005132 ) );
        SetField( 530005143, GetField( 530005141 ) * GetField( 530005142 ) );
        SetField( 530005148, GetField( 530005146 ) * GetField( 530005147 ) );
        SetField( 530005153, GetField( 530005151 ) * GetField( 530005152 ) );
        SetField( 530005163, GetField( 530005161 ) * GetField( 530005162 ) );
        SetField( 530005173, GetField( 530005171 ) * GetField( 530005172 ) );
        SetField( 530005178, GetField( 530005176 ) * GetField( 530005177 ) );
        SetField( 530005183, GetField( 530005181 ) * GetField( 530005182 ) );
        SetField( 530005193, GetField( 530005191 ) * GetField( 530005192 ) );
        SetField( 530005203, GetField( 530005201 ) * GetField( 530005202 ) );
        SetField( 530005208, GetField( 530005206 ) * GetField( 530005207 ) );
        SetField( 530005213, GetField( 530005211 ) * GetField( 530005212 ) );
        SetField( 530005223, GetField( 530005221 ) * GetField( 530005222 ) );
        SetField( 530005233, GetField( 530005231 ) * GetField( 530005232 ) );
        SetField( 530005238, GetField( 530005236 ) * GetField( 530005237 ) );
        SetField( 530005243, GetField( 530005241 ) * GetField( 530005242 ) );
        SetField( 530005253, GetField( 530005251 ) * GetField( 530005252 ) );
        SetField( 530005263, GetField( 530005261 ) * GetField( 530005262 ) );
        SetField( 530005268, GetField( 530005266 ) * GetField( 530005267 ) );
        SetField( 530005273, GetField( 530005271 ) * GetField( 530005272 ) );
        SetField( 530005283, GetField( 530005281 ) * GetField( 530005282 ) );
        SetField( 530005293, GetField( 530005291 ) * GetField( 530005292 ) );
        SetField( 530005298, GetField( 530005296 ) * GetField( 530005297 ) );
        SetField( 530005303, GetField( 530005301 ) * GetField( 530005302 ) );
        SetField( 530005313, GetField( 530005311 ) * GetField( 530005312 ) );
        SetField( 530005318, GetField( 530005316 ) * GetField( 530005317 ) );
        SetField( 530005323, GetField( 530005321 ) * GetField( 530005322 ) );
        // The four SumFields calls cover all 39 row result fields above (12, 11, 12 and 4 fields),
        // so they must run after every product is written.
        double Varde = 0;
        Varde = SumFields( new long[] { 530005023, 530005033, 530005043, 530005053, 530005063, 530005073, 530005083, 530005093, 530005103, 530005113, 530005123, 530005128 } );
        Varde += SumFields( new long[] { 530005133, 530005143, 530005148, 530005153, 530005163, 530005173, 530005178, 530005183, 530005193, 530005203, 530005208 } );
        Varde += SumFields( new long[] { 530005213, 530005223, 530005233, 530005238, 530005243, 530005253, 530005263, 530005268, 530005273, 530005283, 530005293, 530005298 } );
        Varde += SumFields( new long[] { 530005303, 530005313, 530005318, 530005323 } );
        SetField( 530005800, CTMath.PosValue( Varde ) );

        // Page 2 accepts no percentage below 97, a stricter limit than the 85 used on page 1.
        if ( GetField( 530005801 ) >= 97 )
        {
            SetField( 530005802, GetField( 530005800 ) * ( GetField( 530005801 ) / 100 ) );
        }
        else
        {
            QuickMessage.Show( "Lager får ej värderas till lägre än 97% för inkurans!", QuickMessage.Image.Warning );
            // An entered value such as 90 is overwritten with 97 in the stored field, so the
            // warning is not repeated on later recalculations.
            SetField( 530005801, 97 );
            SetField( 530005802, GetField( 530005800 ) * ( GetField( 530005801 ) / 100 ) );
        }
    }
}
