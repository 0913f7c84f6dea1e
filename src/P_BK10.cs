/*
 * Recalculates page 2 of a worksheet. Three parallel blocks each subtract two deductions from an
 * amount. Each block then scales the difference by the ratio of two count fields, but only when
 * that ratio is valid. The scaled amounts are added to a value copied from field 620000208 to form
 * a total. The method finally copies four values obtained through GetXField.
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

public class P_BK10 : WinSkattFormWorksheet
{
    public P_BK10( long pageNo, long multNo )
        : base( pageNo, multNo )
    {
    }

    public void UpdatePage2()
    {
        // SUMMERA

        SetField( 620005010, GetField( 620005001 ) - GetField( 620005002 ) - GetField( 620005003 ) );
        SetField( 620005050, GetField( 620000208 ) );
        SetField( 620005011, GetField( 620005010 ) );
        // Scaling happens only when the numerator does not exceed the denominator and the
        // denominator is positive. Otherwise 620005014 keeps its previous value. Example: 10000 −
        // 2000 − 1000 = 7000, and with 3 and 12 the result is 7000 × 0.25 = 1750.
        if ( GetField( 620005012 ) <= GetField( 620005013 ) && GetField( 620005013 ) > 0 )
            SetField( 620005014, GetField( 620005011 ) * ( GetField( 620005012 ) * 1.0 / GetField( 620005013 ) * 1.0 ) );
        SetField( 620005051, GetField( 620005014 ) );
        SetField( 620005030, GetField( 620005021 ) - GetField( 620005022 ) - GetField( 620005023 ) );
        SetField( 620005031, GetField( 620005030 ) );
        if ( GetField( 620005032 ) <= GetField( 620005033 ) && GetField( 620005033 ) > 0 )
            SetField( 620005034, GetField( 620005031 ) * ( GetField( 620005032 ) * 1.0 / GetField( 620005033 ) * 1.0 ) );
        SetField( 620005052, GetField( 620005034 ) );
        SetField( 620005070, GetField( 620005061 ) - GetField( 620005062 ) - GetField( 620005063 ) );
        SetField( 620005071, GetField( 620005070 ) );
        if ( GetField( 620005072 ) <= GetField( 620005073 ) && GetField( 620005073 ) > 0 )
            SetField( 620005074, GetField( 620005071 ) * ( GetField( 620005072 ) * 1.0 / GetField( 620005073 ) * 1.0 ) );
        SetField( 620005054, GetField( 620005074 ) );
        // The total uses the scaled fields, so it must be computed after all three blocks. Field
        // 620005054 holds the third block's result.
        SetField( 620005053, GetField( 620005050 ) + GetField( 620005051 ) + GetField( 620005052 ) + GetField( 620005054 ) );
        SetField( 620005080, GetXField( 620000170 ) );
        SetField( 620005081, GetXField( 620005018 ) );
        SetField( 620005082, GetXField( 620005038 ) );
        SetField( 620005083, GetXField( 620005078 ) );
    }
}
