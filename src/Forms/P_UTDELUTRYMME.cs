using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreMain;
using CoreMainForm;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;

namespace Forms
{
    /// <summary>
    /// Shared base class for both pages of the dividend allowance worksheet. SumAll computes page
    /// 1, and UpdatePage2 computes the salary requirement that page 1's status depends on.
    /// </summary>
    public class P_UTDELUTRYMME : WinSkattFormWorksheet
    {
        #region Konstruktorer

        /// <summary>
        /// <para>
        /// Konstruktorn skapar en instans av aktuell blankett.
        /// </para>
        /// <para>
        /// Om blanketten skapas som en underblankett skickas blankettens "multNo" med som argument.
        /// </para>
        /// <para>
        /// Exempel:
        /// </para>
        /// <para>// Skapa första RP-blanketten</para>
        /// <para>WinSkattMainClass.WinSkattMain.Instance.ShowForm(64, WinSkattMainClass.WinSkattMain.Instance.GetFirstFreeMultNoInForm(64));</para>
        /// <para>// Skapa andra RP-blanketten</para>
        /// <para>WinSkattMainClass.WinSkattMain.Instance.ShowForm(64, WinSkattMainClass.WinSkattMain.Instance.GetFirstFreeMultNoInForm(64));</para>
        /// <para>
        /// Om aktuell blankett skall in i en viss blankett, t.ex i första BI-blanketten (BK-blankettt tillhörande första NE-blanketten) letar man reda på </para>
        /// <para>
        /// blankettens egna "pageno" och skickar med som argument tillsammans med "multno" för BI-blanketten
        /// </para>
        /// <para>Exempel:</para>
        /// <para>// Skapa BI-blansketten som tillhör tredje NE-blanketten</para>
        /// <para>long biMultNo = WinSkattMainClass.WinSkattMain.Instance.GetFirstFreeMultNoInForm(4320);</para>
        /// <para>WinSkattMainClass.WinSkattMain.Instance.ShowForm(4320, biMultNo);</para>
        /// <para>// Nu skall vi skapa RP-blanketten som hör till en specifik BI-blankett</para>
        /// <para>// numret för rätt BI-blankettt har vi i variabeln biMultNo som skickats med som argument</para>
        /// <para>WinSkattMainClass.WinSkattMain.Instance.ShowForm(64, WinSkattMainClass.WinSkattMain.Instance.GetFirstFreeMultNoInForm(64), 432000003, biMultNo);</para>
        /// </summary>
        public P_UTDELUTRYMME(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }
        #endregion

        #region Metoder som anropas från FormCore

        /// <summary>
        /// Anropas i basklassen vid uträkningar.
        /// </summary>
        public override void SumAll()
        {
            // beräknad utdelningsnivå
            if ((GetField(780000021) != 0) && (GetField(780000022) !=0))  //H65000021  H65000022
                SetField(780000030, CTMath.TruncValue(163075 * GetField(780000021) / GetField(780000022)));  //A65000030, UDA163075
            else
                SetField(780000030, 0);

            // minimibelopp * mpa
            SetField(780000031, GetField(780000020));
            // For example, 780000031 = 100000 gives a truncated result of 103270.
            SetField(780000032, CTMath.TruncValue(GetField(780000031) * CTMath.RoundDecimals(4, 1.0327)));  //UDA1.0327

            // Minimi-/riktbelopp utdelningsutrymme
            SetField(780000033, GetField(780000030) + GetField(780000032));


            // If page 2 is empty and not ticked, the message asks the user to fill it in. A
            // non-empty message also forces 780000090 to zero further down.
            if ((GetXField(780005010) != "X")   && (GetField(780005020) == 0) && (GetField(780005021) == 0))
                SetField(780000040, "Du måste fylla i beräkningen av lönekrav på sidan 2");   //UDA
            else if ((GetXField(780005010) != "X") && (GetField(780005020) < CTMath.MinValue(GetField(780005024), 569280)))  //UDA
                SetField(780000040, "Du uppfyller inte kravet på sidan 2. Inget löneutrymme kommer att beräknas");
            else
                SetField(780000040, "");

            //Summa belopp ovan
            SetField(780000052, GetField(780000050) + GetField(780000051));

            // Del av maxbelopp som kan användas
            SetField(780000055, CTMath.TruncValue(GetField(780000052) * 0.5));	 //UDA0.5

            // For example, 780000050 + 780000051 = 300001 gives a truncated half of 150000.
            SetField(780000060, GetField(780000055));

            // Årsbelopp som kan ersättas med lägre utdelning		 
            if (!IsUserChangedField(780000061))  // H65000011  H65000012
                SetField(780000061, GetField(780000021));

            // These default to the share counts unless the user has edited them, as marked in
            // ProcessControl on page 1.
            if (!IsUserChangedField(780000062))	  // H65000011  H65000012
                SetField(780000062, GetField(780000022));	  // H65000011  H65000012

            // The division is skipped when either count is zero, which avoids dividing by zero.
            // This is plain long division with no rounding call.
            if ((GetField(780000061) != 0) && (GetField(780000062) != 0))  // H65000011  H65000012
                SetField(780000063, GetField(780000060) * GetField(780000061) / GetField(780000062));	 // H65000013,   H65000011  H65000012
            else
                SetField(780000063, 0);		 // H65000013

            // Summa belopp ovan
            SetField(780000072, GetField(780000070) + GetField(780000071));  // H65000014 H65000015 // H65000021

            // Del av maxbelopp som kan användas
            SetField(780000075, CTMath.TruncValue(GetField(780000072) * 0.5));	 //UDA0.5  H65000016  //H65000021
            // Unlike 780000061 and 780000062, the fields 780000081 and 780000082 have no default
            // and must be entered by the user.
            SetField(780000080, GetField(780000075));	 //H65000016 

            // Årsbelopp som kan ersättas med lägre utdelning		 
            if ((GetField(780000081) != 0) && (GetField(780000082) != 0))    //H65000011  H65000012
                SetField(780000083, GetField(780000080) * GetField(780000081) / GetField(780000082));  //H65000017  H65000011  H65000012
            else
                SetField(780000083, 0);	 //H65000017

            // Maxnivåräknesfunktion finns om lönenivån är bestämd till denna
            if (IsXSet(780000084))	 // H65000018
            {
                // When ticked, 780000085 becomes editable and keeps what the user types. When
                // unticked, it is locked and follows the page 2 salary 780005020.
                SetReadOnlyOnControl(780000085, false, false); // H65000019
            }
            else
            {
                SetReadOnlyOnControl(780000085, true, true);
                SetField(780000085, GetField(780005020));	 // H65000019
            }
            // For example, 780000085 = 400000 gives 20000000.
            SetField(780000086, GetField(780000085) * 50);	 // A65000056 MAXNIVA   H65000013

            // Underlag för beräkning av löneutrymme
            if ((GetXField(780000040) == "") && (IsXSet(780000024)))  // H65000010
                SetField(780000090, CTMath.MinValue(GetField(780000063) + GetField(780000083), GetField(780000086)));
            else
                SetField(780000090, 0);	  // H65000020

            //Maximi-/schablonbelopp, löneutrymme
            SetField(780000091, GetField(780000023));  // H65000010

            // The ordering of 780000093 before 780000094 matters because 780000094 is derived from
            // it, even though the field numbers are out of order.
            SetField(780000093, GetField(780000020));   // H65001011  H65101012 H65201012  H65301010 H65301011
            SetField(780000092, CTMath.TruncValue(GetField(780000091) * CTMath.RoundDecimals(4, 0.0927)));//UDA0.0927 //UDA comma  H65000021    H65000021
            SetField(780000094, CTMath.TruncValue(GetField(780000093) * CTMath.RoundDecimals(4, 1.0327)));  //UDA1.0327 //UDA comma  H65000021
            SetField(780000095, GetField(780000090) + GetField(780000092) + GetField(780000094));  //H65000022

        }

        #endregion

        #region Tomma metoder som man kan skriva kod i

        /// <summary>
        /// Beräknar lönekravet på sidan 2.
        /// </summary>
        public void UpdatePage2()
        {
            // Same structure as the requirement logic in P_LONEKRAV_1, but with 355800 and a cap
            // of 569280. Both constants must change together.
            SetField(780005022, GetField(780005021));

            if (GetField(780005022) == 0)
                SetField(780005023, 355800L);  //(A65005023) //UDA355800
            else
                SetField(780005023, CTMath.RoundUp(1, GetField(780005022) * 0.05 + 355800));  //(A65005023) //UDA355800

            SetField(780005024, GetField(780005023));


            // Unlike the other worksheet, this value is not clamped. When the total is below the
            // cash salary, no level is computed and the message shows 0.
            double extra = GetField(780005021) - GetField(780005020);

            double lSteg3LonenivaFoeandring = 0;

            // For example, with extra = 200000, (355800 + 10000) / 0.95 = 385052.6 is rounded up
            // to 385053.
            if (extra >= 0)
            {
                // 0,95 x belopp 2 + 355 800 = lönerekningsgränsen
                if ((355800 + 0.05 * extra) / 0.95 > 569280)
                    lSteg3LonenivaFoeandring = 569280;
                else
                    lSteg3LonenivaFoeandring = CTMath.RoundUp((355800 + 0.05 * extra) / 0.95);  //UDA355800
            }

            // The status stays empty until both salary fields are non-zero.
            if ((GetField(780005021) != 0) && (GetField(780005020) != 0))		// H65005011   H65005012
            {
                if ((GetXField(780005010) != "X") && (GetField(780005020) < CTMath.MinValue(GetField(780005024), 569280)))
                    SetField(780005030, "Du klarar inte lönekravet. Med oförändrade löner på övriga hade din lön behövt vara " + lSteg3LonenivaFoeandring.ToString() + " kr");
                else
                    SetField(780005030, "Du klarar lönekravet!");
            }
            else
                SetField(780005030, "");
        }

        #endregion
    }
}
