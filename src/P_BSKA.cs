/*
 * Recalculates a worksheet's fields from checkbox fields and entered amounts, each addressed by a
 * numeric control id through the base class's GetField, GetXField and SetField. SumAll switches
 * read-only state on groups of controls, fills derived fields and ends by writing 970000064.
 * UpdatePage2 reads that 970000064 and its own 970005005 to set a limit in 970005019, then checks
 * the entered 970005020 against it. The context-menu method shows the current values of 970000013
 * and 970005019, fields that the two calculation methods write.
 */
using CoreMain;
using CoreFormModel;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using System.Windows;
using CoreMainForm;
using CoreSharedResources.Dialogs;

public class P_BSKA : WinSkattFormWorksheet
{
    public P_BSKA(long pageNo, long multNo)
        : base(pageNo, multNo)
    {
    }

    /// <summary>
    /// Returns a single menu entry for control 970000014 or 970005020, each label ending with the
    /// current value of its source field in parentheses. Any other control gets null.
    /// </summary>
    public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
    {
        string[] resultChoices = null;

        if (controlNo == 970000014)
        {
            resultChoices = new string[] { "Hämta värde  (" + GetField(970000013, null).ToString() + ")" };
        }
        else if (controlNo == 970005020)
        {
            resultChoices = new string[] { "Maximalt avdrag (" + GetField(970005019, null).ToString() + ")" };
        }
        return resultChoices;
    }

    public override void SumAll()
    {

        #region Radering
        // When 970000006 holds X, these four groups are locked; otherwise all are reopened.
        // Controls 970000014 and 970000015 are reconsidered in the next region, which runs later
        // and so has the last word on them.
        if (GetXField(970000006, null) == "X")
        {
            SetReadOnlyOnControls(true, true, 970000010, 970000011, 970000012, 970000014, 970000015);
            SetReadOnlyOnControls(true, true, 970000030, 970000031, 970000032, 970000033, 970000034, 970000035, 970000036, 970000037);
            SetReadOnlyOnControls(true, true, 970000038, 970000039, 970000040, 970000041, 970000042, 970000043, 970000044, 970000045);
            SetReadOnlyOnControls(true, true, 970000046, 970000047, 970000048, 970000049);
        }
        else
        {
            SetReadOnlyOnControls(false, false, 970000010, 970000011, 970000012, 970000014, 970000015);
            SetReadOnlyOnControls(false, false, 970000030, 970000031, 970000032, 970000033, 970000034, 970000035, 970000036, 970000037);
            SetReadOnlyOnControls(false, false, 970000038, 970000039, 970000040, 970000041, 970000042, 970000043, 970000044, 970000045);
            SetReadOnlyOnControls(false, false, 970000046, 970000047, 970000048, 970000049);
        }
        #endregion


        #region Restaurering, pga radering av förskotttskryss ovan
        
          //Skattereduktion
          if (GetXField(970000022, null) == "X" || GetXField(970000023, null) == "X")
          {
              // Running after the block above lets a checked 970000022 or 970000023 reopen these
              // controls even when 970000006 has just locked them.
              SetReadOnlyOnControls(false, false, 970000014, 970000015, 970000018);
          }
       
          //Reseavdrag rörlighetsresor
          if ((GetXField(970000022, null)).Length == 0 && (GetXField(970000023, null)).Length == 0)
          {
              // GetXField returns a string, so an unchecked box is tested by zero length. When
              // both boxes are empty, these controls are locked even if the first region opened
              // them.
              SetReadOnlyOnControls(true, true, 970000014, 970000015);
          }

        #endregion


        #region Självrisk
        
            // Guards the division: with 970000012 at zero, 970000010 is copied over unchanged
            // instead.
            if (GetField(970000012, null) != 0)
            {
                SetField(970000013, (GetField(970000010, null) * (GetField(970000011, null) / GetField(970000012, null))), null);
            }
            else
            {
                SetField(970000013, GetField(970000010, null), null);
            }

        #endregion



        #region Skattereduktion
        
            // A share above 100 is warned about and reset to 0, so every later step in this pass
            // uses 0. Values below 0 are not checked here.
            if (GetField(970000015, null) > 100)
            {
                QuickMessage.Show("Andel måste anges mellan intervallet 0 och 100", QuickMessage.Image.Warning);
                SetField(970000015, 0, null);
            }

            SetField(970000016, (GetField(970000014, null) * (GetField(970000015, null) / 100)), null);
            SetField(970000017, CTMath.PosValue((GetField(970000014, null) - GetField(970000016, null))), null);
            // Checkbox 970000023 together with a share under 21 zeroes and locks 970000017 through
            // 970000021, one field per block. The blocks for 970000019 to 970000021 instead copy
            // or compute their values in the else branch, while 970000017 keeps the value from the
            // line above and 970000018 keeps what was entered.
            if (GetXField(970000023, null) == "X" && GetField(970000015, null) < 21)
            {
                SetField(970000017, 0, null);
                SetReadOnlyOnControl(970000017, true, true);
            }
            if (GetXField(970000023, null) == "X" && GetField(970000015, null) < 21)
            {
                SetField(970000018, 0, null);
                SetReadOnlyOnControl(970000018, true, true);
            }
            if (GetXField(970000023, null) == "X" && GetField(970000015, null) < 21)
            {
                SetField(970000019, 0, null);
                SetReadOnlyOnControl(970000019, true, true);
            }
            else
            {
                SetField(970000019, (GetField(970000015, null)), null); 
            }
            if (GetXField(970000023, null) == "X" && GetField(970000015, null) < 21)
            {
                SetField(970000020, 0, null);
                SetReadOnlyOnControl(970000020, true, true);
            }
            else
            {
                SetField(970000020, (GetField(970000018, null)), null); 
            }
            if (GetXField(970000023, null) == "X" && GetField(970000015, null) < 21)
            {
                SetField(970000021, 0, null);
                SetReadOnlyOnControl(970000021, true, true);
            }
            else
            {
                // 970000020 mirrors 970000018 and 970000019 mirrors the share, so with 8000 and 40
                // this gives 8000 * 40 / 100 = 3200.
                SetField(970000021, (GetField(970000020, null) * GetField(970000019, null) / 100), null);
            }
            /*Om kryss 2 och andelen är mindre än 19% ->  nollställ de markerade fälten, information ska dyka upp på skärmen och de markerade fälten ska vara gråa tills man ändrar till någon annan markering.*/
            if ((GetXField(970000023, null) == "X" && IsAnythingInField(970000015) && (GetField(970000015, null) < 19)))
            {
                // Only runs when 970000015 has content, so an empty share never raises the
                // message. For any share of 19 or more, the else branch clears the read-only flag
                // on these six fields.
                SetReadOnlyOnControls(true, true, 970000016, 970000017, 970000018, 970000019, 970000020, 970000021);
                SetZeroField(970000016, 970000017, 970000018, 970000019, 970000020, 970000021);
                
                QuickMessage.Show("Om den fysiska andelen är mindre än 20 % skall avdragsutrymmet ej reduceras", QuickMessage.Image.Warning);
            }
            else
            {
                SetReadOnlyOnControls(false, false, 970000016, 970000017, 970000018, 970000019, 970000020, 970000021);
            }

        #endregion


        #region Summa arbetsinkomster
        // Sums twelve odd-numbered fields: 970000031 to 970000049, plus 970000111 and 970000113.
        SetField(970000050, SumFields(970000031, 970000033, 970000035, 970000037, 970000039, 970000041, 970000043, 970000045, 970000047, 970000049, 970000111, 970000113), null);

        #endregion

        #region Summa kapitalinkomstunderlag
        // Sums the twelve odd ids from 970000141 to 970000163. The even result field 970000160
        // lies inside that range but is not part of the sum.
        SetField(970000160,
        SumFields(970000141, 970000143, 970000145, 970000147, 970000149, 970000151, 970000153, 970000155, 970000157, 970000159, 970000161, 970000163),
        null);

        #endregion

        #region Kapitalinkomstunderlag
        // The copy feeds 970000065 into the 970000064 formula at the end of SumAll.
        SetField(970000065, GetField(970000160, null), null);

        #endregion


        #region Korrigerat avdragsgrundande besparingar
        SetField(970000200, CTMath.PosValue((GetField(970000160, null) - GetField(970000050, null))), null);

        #endregion


        #region Avdrag För Kvittningsbar Inkomstskatt
        
            // Prefers the value in 970000017 whenever it has content, and otherwise falls back to
            // 970000013 from the Självrisk region.
            if (IsAnythingInField(970000017))
            {
                SetField(970000060, GetField(970000017, null), null);
            }
            else
            {
                SetField(970000060, GetField(970000013, null), null);
            }
            //Om kryss 1 så sätter du procenten på 50%
            if (GetXField(970000057, null) == "X")
            {
                // If both boxes are checked, the 25 set below overwrites this 50. If neither is
                // checked, 970000061 keeps whatever it already held.
                SetField(970000061, 50, null);
            }
            //Om kryss 2 så sätter du procenten på 25%
            if (GetXField(970000058, null) == "X")
            {
                SetField(970000061, 25, null);
            }
            //sätter värden i formulärfält .748 532i TOU
            SetField(970000062, GetField(970000060, null) * GetField(970000061, null) / 100, null);
            SetField(970000063, GetField(970000050, null), null);
            //sätter värden i formulärfält .748 534 i TOU
            SetField(970000064, CTMath.PosValue(GetField(970000062, null) + GetField(970000065, null) - GetField(970000063, null)), null);

        #endregion


    }

    /// <summary>
    /// Reads 970000064 as SumAll last wrote it, so its limit reflects SumAll's most recent pass.
    /// </summary>
    public void UpdatePage2()
    {
        #region Reseavdrag ej rörlighetsresa
        //Kryss för reseavdragsberättigad (per ej rörlighetsresa)
        if (GetXField(970000005, null) == "X")
        {
            // A checked 970000005 locks both 970005001 and 970005004, and the else branch reopens
            // them.
            SetReadOnlyOnControls(true, true,970005001, 970005004);
        }
        else
        {
            SetReadOnlyOnControls(false, false, 970005001, 970005004);
        }
        //eller
        //Kryss för reseavdragsberättigad (per rörlighetsresa)
        if (GetXField(970000006, null) == "X")
        {
            SetReadOnlyOnControl(970005002, false, false);
        }
        else
        {
            SetReadOnlyOnControl(970005002, true, true);
        }

        // Markering för 50 % av normering.
        if (GetXField(970000057, null) == "X")
        {
            // Writes 970005002 even while it is locked. With both boxes checked, the 25 below
            // wins.
            SetField(970005002, 50, null);
        }
        // Markering för 25 % genomsnittlig sjuklindring
        if (GetXField(970000058, null) == "X")
        {
            SetField(970005002, 25, null);
        }

        //Användningsgrad (per ej rörlighetsresor) K2 / 100
        SetField(970005003, (GetField(970005001, null) * GetField(970005002, null) / 100), null);
        //Avdrag utöver schablon  K3 - K4
        SetField(970005005, (GetField(970005003, null) - GetField(970005004, null)), null);
        #endregion

        #region Maximalt avdrag
        //Summan av egenavdrag K7 + K8
        SetField(970005009, GetField(970005007, null) + GetField(970005008, null), null);
        //60% av summan avdrag K9
        SetField(970005010, GetField(970005009, null) * 0.6, null);
        //avdragsutrymme kraftvärme K10 + K6
        SetField(970005011, GetField(970005010, null) + GetField(970005006, null), null);

        // Boxes 970000005 and 970000006 are tested independently. If both hold X, the second block
        // overwrites 970005019 and 970005030; if neither does, both fields keep their earlier
        // values.
        if (GetXField(970000005, null) == "X") // reseavdrag ej rörlighetsresa
        {
            if (GetXField(970005021, null) == "X") // kryss bostadsjustering
            {
                SetField(970005019, CTMath.PosValue(CTMath.RoundDown(100, CTMath.MinValue(GetField(970005011, null), GetField(970000064, null)))), null);
            }
            else
            {
                // Without the 970005021 check, 970005011 is halved before the comparison, so 9000
                // enters as 4500.
                SetField(970005019, CTMath.PosValue(CTMath.RoundDown(100, CTMath.MinValue(GetField(970005011, null) * 0.5, GetField(970000064, null)))), null);
            }
            SetField(970005030, GetField(970000064, null), null);
        }

        // Same limit as above, but compared against 970005005 from this method instead of
        // 970000064 from SumAll.
        if (GetXField(970000006, null) == "X") //reseavdrag med rörlighetsresor
        {
            if (GetXField(970005021, null) == "X") //kryss bostadsjustering
            {
                SetField(970005019, CTMath.PosValue(CTMath.RoundDown(100, CTMath.MinValue(GetField(970005011, null), GetField(970005005, null)))), null);
            }
            else
            {
                SetField(970005019, CTMath.PosValue(CTMath.RoundDown(100, CTMath.MinValue(GetField(970005011, null) * 0.5, GetField(970005005, null)))), null);
            }
            SetField(970005030, GetField(970005005, null), null);
        }
        #endregion

        #region Avdrag Per ej rörlighetsresa - Slutresultat
        // An entry equal to the limit is accepted. A larger one is warned about and reset to 0
        // before it is copied into 970005031.
        if (GetField(970005020, null) > GetField(970005019, null))
        {
            QuickMessage.Show("Avdraget överstiger avdragsutrymme och/eller hälften av den avdragsgrundande skogsintäkten", QuickMessage.Image.Warning);
            SetField(970005020, 0, null);
        }
        SetField(970005031, GetField(970005020, null), null);
        // For example, 7000 - 3000 = 4000. No lower bound is applied here, so a larger 970005031
        // gives a negative result.
        SetField(970005032, (GetField(970005030, null) - GetField(970005031, null)), null);
        #endregion
    }


}
