using System.Data;

// Koden bakom blankett Löneutrymme2

namespace Forms
{
    /// <summary>
    /// ;Blankett Lutb2;Bolagsblanketten skall lämnas in av
    /// </summary>
    public class P_UTDELUTRYMME2 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_UTDELUTRYMME2(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// Computes the owner's salary share, pension additions, messages and the salary-based
        /// allowance from fields on both pages.
        /// </summary>
        public override void SumAll()
        {
            // A zero share count or total count gives a share of 0 instead of dividing by zero.
            if (GetField(784000021) != 0 && GetField(784000022) != 0)
            {
                // The fixed amount is split by share ratio, e.g. 10 of 100 shares gives 16912.
                SetField(784000030, CoreCommonTypes.CTMath.TruncValue(169125 * GetField(784000021) / GetField(784000022))); // Din andel av lönekrav (trunc hela kronor)
            }
            else
            {
                SetField(784000030, 0); // Din andel av lönekrav (trunc hela kronor)
            }
            SetField(784000031, GetField(784000020)); // Löner i egna företaget som ej är kontinuerligt anställd (trunc hela kronor)
            SetField(784000032, CoreCommonTypes.CTMath.TruncValue(GetField(784000031) * CoreCommonTypes.CTMath.RoundDecimals(4, GetField(784000034) / 100))); // Pensionsavsättning  (trunc hela kronor)
            SetField(784000033, GetField(784000030) + GetField(784000032)); // Totalt löneunderlag (trunc hela kronor)
            // Without the indirect mark and with both page 2 amounts at 0, the user is asked to
            // fill in page 2.
            if (GetXField(784005010) != "X" && GetField(784005020) == 0 && GetField(784005021) == 0)
            {// Inte klarar lönekravet
                SetField(784000040, "Du måste fylla i beräkningen av lönekrav på sidan 2.");
            }
            else
            {
                // The salary must reach the lower of the page 2 minimum and 590400, unless the
                // indirect mark is set.
                if (GetXField(784005010) != "X" && GetField(784005020) < CoreCommonTypes.CTMath.MinValue(GetField(784005024), 590400))
                {// Inte klarar lönekravet
                    SetField(784000040, "Du uppfyller inte kravet på sidan 2. Inget löneutrymme kommer att beräknas.");
                }
                else
                {
                    SetField(784000040, "");
                }
            }

            SetField(784000052, GetField(784000050) + GetField(784000051)); // Lönekrav (hela kronor)
            SetField(784000055, CoreCommonTypes.CTMath.TruncValue(GetField(784000052) * 0.5)); // Beträffande maxberäkning av kontant ersättning (underskott trunc hela kronor)
            SetField(784000060, GetField(784000055)); // Din skäliga kontanta ersättning (ev UTB trunc hela kronor)
            // The share fields follow the entries above until the user edits them.
            if (!IsUserChangedField(784000061)) SetField(784000061, GetField(784000021)); // K Din andel av bolaget, antal Datavärdet redovisas automatiskt från blanketten ovan.
            if (!IsUserChangedField(784000062)) SetField(784000062, GetField(784000022)); // L Totalt antal andelar i företaget|Detta fält ifylles av högst en andelsägare med den högsta andelen i bolaget. Flera andelsägare kan inte fylla i detta fält.
            // Zero in either count gives 0 instead of dividing by zero.
            if (GetField(784000061) != 0 && GetField(784000062) != 0)
            {
                SetField(784000063, GetField(784000060) * GetField(784000061) / GetField(784000062)); // KI Din kontanta ersättning (trunc hela kronor)
            }
            else
            {
                SetField(784000063, 0); // KI Din kontanta ersättning (trunc hela kronor)
            }
            SetField(784000072, GetField(784000070) + GetField(784000071)); // Insatt kapital och förmån av kapitalslån (hela kronor)
            SetField(784000075, CoreCommonTypes.CTMath.TruncValue(GetField(784000072) * 0.5)); // Beträffande maxberäkning av kontant ersättning (underskott trunc hela kronor)
            SetField(784000080, GetField(784000075)); // Din skäliga kontanta ersättning (trunc hela kronor)
            if (GetField(784000081) != 0 && GetField(784000082) != 0)
            {
                SetField(784000083, GetField(784000080) * GetField(784000081) / GetField(784000082)); // Din kontanta ersättning (trunc hela kronor)
            }
            else
            {
                SetField(784000083, 0); // Din kontanta ersättning (trunc hela kronor)
            }
            // Unless 784000084 is marked, field 784000085 is read-only and copied from the page 2
            // salary.
            if (IsXSet(784000084))
            {
                SetReadOnlyOnControl(784000085, false, false);
            }
            else
            {
                SetReadOnlyOnControl(784000085, true, true);
                SetField(784000085, GetField(784005020));
            }
            // E.g. 2 in 784000085 gives 100 as the maximum.
            SetField(784000086, GetField(784000085) * 50); // Maximal kontant ersättning
            // The allowance is calculated only when no requirement message is shown and the
            // indirect mark is set.
            if (GetXField(784000040) == "" && IsXSet(784000024))     // För indirekt rule
            {
                // The lower of the two cash amounts summed and the maximum is used.
                SetField(784000090, CoreCommonTypes.CTMath.MinValue(GetField(784000063) + GetField(784000083), GetField(784000086))); // Högsta arbetsvederlag för löneunderlag (trunc hela kronor)
            }
            else
            {
                SetField(784000090, 0);
            }
            SetField(784000091, GetField(784000023)); // Andel som omfattas av tillgångsreglen (trunc hela kronor)
            SetField(784000093, GetField(784000020)); // Löner i egna företaget som ej är kontinuerligt anställd (trunc hela kronor)
            SetField(784000092, CoreCommonTypes.CTMath.TruncValue(GetField(784000091) * CoreCommonTypes.CTMath.RoundDecimals(4, CoreCommonTypes.CTMath.RoundDecimals(4, GetField(784000096) / 100)))); // Pensionsavsättningar på andelar (trunc hela kronor)
            SetField(784000094, CoreCommonTypes.CTMath.TruncValue(GetField(784000093) * CoreCommonTypes.CTMath.RoundDecimals(4, CoreCommonTypes.CTMath.RoundDecimals(4, GetField(784000097) / 100)))); // Pensionsavsättningar på andra löner (trunc hela kronor)
            SetField(784000095, GetField(784000090) + GetField(784000092) + GetField(784000094)); // Löneunderlag i bolaget för dig som andelsägare som omfattas av tillgångsregeln (trunc hela kronor)
        }
        /// <summary>
        /// Computes the minimum salary share from the total paid and the page 2 message.
        /// </summary>
        public void UpdatePage2()
        {
            SetField(784005022, GetField(784005021)); // Betala lönekrav (INT med RoundUp)
            if (GetField(784005022) == 0)
            {
                SetField(784005023, 369000L); // Formell minimi löneandel
            }
            else
            {
                // E.g. 1000000 paid gives 50000 plus 369000, 419000.
                SetField(784005023, CoreCommonTypes.CTMath.RoundUp(1, GetField(784005022) * 0.05 + 369000)); // Formell minimi löneandel
            }
            SetField(784005024, GetField(784005023)); // Formell minimi löneandel

            double nettoKostaAndelSumma = GetField(784005021) - GetField(784005020);
            double erforderligLoneandelUtanRoak = 0d;
            // A total below the owner's own salary leaves the needed salary at 0.
            if (nettoKostaAndelSumma >= 0)
            {
                // The needed salary solves S = 369000 + 0.05 of (others + S), capped at 590400;
                // with others 0 it is 369000 / 0.95 rounded up to 388422.
                if ((369000 + 0.05 * nettoKostaAndelSumma) / 0.95 > 590400)
                {
                    erforderligLoneandelUtanRoak = 590400;
                }
                else
                {
                    erforderligLoneandelUtanRoak = (CoreCommonTypes.CTMath.RoundUp((369000 + 0.05 * nettoKostaAndelSumma) / 0.95));
                }
            }

            // The message is shown only when both amounts are filled in, otherwise it is cleared.
            if (GetField(784005021) != 0 && GetField(784005020) != 0)
            {
                if (GetXField(784005010) != "X" && GetField(784005020) < CoreCommonTypes.CTMath.MinValue(GetField(784005024), 590400))
                {// Inte klarar lönekravet.
                    SetField(784005030, "Du klarar inte lönekravet. Med oförändrade löner på övriga hade din lön behövt vara " + erforderligLoneandelUtanRoak.ToString() + " kr.");
                }
                else
                {
                    SetField(784005030, "Du klarar lönekravet!");
                }
            }
            else
            {
                SetField(784005030, "");
            }
        }// UpdatePage2

    }
}
