/*
 * Recomputes a worksheet in a fixed order. SumAll captures 240005025, runs UpdatePage1 for the
 * page-1 totals, and then uses the page-1 results 240000008 and 240000075 to limit and check the
 * deferral amount on page 2. Page 2 is active only while 240005010 is zero; otherwise its inputs
 * are zeroed and locked. Message boxes report amounts under 50 000 or above the computed maximum.
 * Linked forms are refreshed through SumLinkedForms(102, 240, false) only when 240005025 changed.
 */
using System;
using CoreBotManager;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFileSerializer;
using CoreFormModel;
using CoreFormMode;
using CoreUtilities;
using CoreInfo;
using CoreSharedResources.Dialogs;
using CoreWarningManager;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Threading;

using CoreDataBase;


public class P_K2 : WinSkattFormWorksheet
{
    #region Constructor

	public P_K2(long pageNo, long multNo)
        : base(pageNo, multNo)
    {
    }

    #endregion

	#region updatering

    public void UpdatePage1()
    {
        // A non-empty 240000034 locks 240000004, and clearing it unlocks the field again.
        if (!EmptyField(240000034))
            SetReadOnlyOnControl(240000004, true, true);
        else
            SetReadOnlyOnControl(240000004, false);

        //Summa varav användning av schablonbelopp 2017
        SetField(240000063, GetField(240000061, null) + GetField(240000062, null));

        //Skattemässigt underskottsavdrag
        SetField(240000064, GetField(240000063, null) * (GetField(240000080, null) / 100));
        // Each base is taken at its own percentage (240000080 and 240000081), and 240000072 keeps
        // the larger result. For example, 200000 at 30 and 100000 at 50 give 60000 and 50000, so
        // 60000 is kept.
        SetField(240000066, GetField(240000065, null) * (GetField(240000081, null) / 100));

        //Använd maximalt av fälten ovan
        SetField(240000072, CTMath.MaxValue(GetField(240000064, null), GetField(240000066, null)));

        //Skattemässigt underskott 2
        double fieldForm1 = GetField(240000007, null) + GetField(240000072, null) - GetField(240000006, null);
        // 240000008 is 240000007 + 240000072 - 240000006.
        SetField(240000008, fieldForm1);

        if (IsXSet(240000076) && GetField(240000006, null) != 0)
        {
            // The proportional share is computed only when 240000076 is set, and the non-zero
            // check on 240000006 avoids dividing by zero. In every other case 240000075 is
            // emptied.
            double fieldFormRad3 = GetField(240000007, null) * GetField(240000072, null) / GetField(240000006, null);
            SetField(240000075, fieldFormRad3);
        }
        else
        {
            SetField(240000075, null);
        }

    }

	#endregion updatering

    #region Kalkylschema sida 2

    public override void SumAll()
    {
        //Uppskovsbeloppet före omräkning
        double skAvdrag = GetField(240005025, null);

        UpdatePage1();

        if (GetField(240005010, null) == 0)
        {
            SetReadOnlyOnControls(false, false, 240005020, 240005031, 240005032);

            // The ceiling starts at 240000008. With 240000076 set, it becomes the larger of that
            // value and the proportional amount 240000075.
            double maxUppskjutandebelopp = GetField(240000008, null);

            if (IsXSet(240000076))
                maxUppskjutandebelopp = CTMath.MaxValue(GetField(240000008, null), GetField(240000075, null));

            //Pröva uppskov under 50 000 kr
            if ((GetField(240005020, null) != 0 && maxUppskjutandebelopp != 0 && CTMath.MinValue(GetField(240005020, null), maxUppskjutandebelopp) < 50000)
                || (GetField(240005021, null) != 0 && GetField(240005021, null) < 50000))
            {
                // This is the below-minimum case. Either min(240005020, ceiling) is under 50000
                // while both are non-zero, or a non-zero entered amount is under 50000. The
                // deferral and the remaining amount are then reset to 0.
                QuickMessage.Show("Minimala uppskovsbeloppet är 50 000 kr.", "BL Skatt 2017.7.103", QuickMessage.Type.Ok, QuickMessage.Image.Exclamation, false);
                SetField(240005021, 0, null);
                SetField(240005025, 0, null);
            }
            else
            {
                // When a proportional amount exists, it caps 240005021 without a message.
                // Otherwise the cap is min(240005020, ceiling): an overshoot is reported and reset
                // to the cap, and a value the user never edited always follows the cap. For
                // example, 240005020 = 300000, a ceiling of 200000 and an entry of 250000 give a
                // message and 200000.
                if (GetField(240000075, null) != 0)
                {
                    if (GetField(240005021, null) > GetField(240000075, null))
                    {
                        SetField(240005021, GetField(240000075, null));
                    }
                }
                else
                {
                    if (GetField(240005021, null) > CTMath.MinValue(GetField(240005020, null), maxUppskjutandebelopp))
                    {
                        QuickMessage.Show("Maximala uppskovsbeloppet är " + CTMath.MinValue(GetField(240005020, null), maxUppskjutandebelopp).ToString(), "BL Skatt 2017.7.103", QuickMessage.Type.Ok, QuickMessage.Image.Exclamation, false);
                    }

                    if (!IsUserChangedField(240005021, null) || GetField(240005021, null) > CTMath.MinValue(GetField(240005020, null), maxUppskjutandebelopp))
                        SetField(240005021, CTMath.MinValue(GetField(240005020, null), maxUppskjutandebelopp));
                }


                // The remaining amount is 240005020 minus the deferral, passed through PosValue;
                // for example, 300000 - 200000 = 100000.
                SetField(240005025, CTMath.PosValue(GetField(240005020, null) - GetField(240005021, null)));
            }

            SetField(240005033, CTMath.PosValue(GetField(240005031, null) - GetField(240005032, null)));
        }
        else
        {
            SetField(240005020, 0);
            SetField(240005021, 0);
            SetField(240005025, 0);

            SetField(240005031, 0);
            SetField(240005032, 0);
            SetField(240005033, 0);


            SetReadOnlyOnControls(true, true, 240005020, 240005031, 240005032);
        }

        // The value captured at the start is compared here, so linked forms are recalculated only
        // when the remaining amount changed.
        if (skAvdrag != GetField(240005025, null))
            SumLinkedForms(102, 240, false);
    }

    #endregion
}
