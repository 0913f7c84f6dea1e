/*
 * Recomputes a chain of derived fields for four field sets, FR0937R, FR0945R, FR0950R and FR0951R,
 * with one static method per set. Each method reads inputs through
 * WinSkattMain.Instance.AnyForm.GetField and writes results with SetField under the caller's mult.
 * Every method runs the same pipeline: a prorated amount, then a net amount built on it, then two
 * thresholds, then a gated amount that is zeroed when the gate fails, and finally a block of
 * copies into the Bel fields. Later steps read fields written by earlier ones in the same call, so
 * the statement order inside each method must be kept. The 2011 and 2012 methods differ from the
 * earlier two in inputs and gate, as noted where those differences occur.
 */
using System;
using System.Data;
using WinSkattMainClass;
using WinSkattMaskClass;
using CoreTableModel;
using CoreWarningManager;
using CoreBotManager;
using CoreCommonTypes;
using CoreEventManager;
using CoreCloudManager;
using CoreFormModel;
using CoreDataBase;
using CoreMain;
namespace WinSkattFaab
{
    public partial class WinSkattFaab

    {

        /// <summary>
        /// Works only on FR0937R fields. The mult argument is passed unchanged to every GetField,
        /// SetField and EmptyField call, so all reads and writes in one call go through the same
        /// mult. Nothing is returned: the results exist only as form field values.
        /// </summary>
        static void SumNLoneunderlag2009(Int64 mult)
        {
            // Prorates LoneVuXu8 by LoneVuXu5 over LoneVuXu1, for example 100000 * 6 / 12 = 50000.
            // The > 0 test keeps the divisor non-zero. A zero or negative LoneVuXu1 writes 0, so
            // no older value is left in LoneVuXu2.
            if (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RLoneVuXu1, mult) > 0)
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RLoneVuXu2, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RLoneVuXu8, mult) * WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RLoneVuXu5, mult) / WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RLoneVuXu1, mult), mult);
            else
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RLoneVuXu2, 0, mult);
            // Must run after LoneVuXu2 is written, because it adds that fresh value. The sum is
            // IJXu1 minus IJXu2 minus IJXu3 plus LoneVuXu2, passed through CTMath.PosValue before
            // it is stored in IJXu8. With IJXu1 400000, IJXu2 20000, IJXu3 0 and LoneVuXu2 50000,
            // the sum is 430000.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RIJXu8, CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RIJXu1, mult) - WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RIJXu2, mult) - WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RIJXu3, mult) + WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RLoneVuXu2, mult)), mult);
            // This fixed value is written into the form on every call. The gate below reads it
            // back through EmptyField and GetField like any other field.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RLoneunderlag3, 509000L, mult);
            // Second threshold: 305400 plus 5 percent of IJXu1 plus LoneVuXu8, rounded with
            // CTMath.Round. With IJXu1 400000 and LoneVuXu8 100000, it is 305400 + 25000 = 330400.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RLoneunderlag1, CTMath.Round(305400f + 0.05 * (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RIJXu1, mult) + WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RLoneVuXu8, mult))), mult);
            // The gate needs LoneVuXu7 to be non-zero, both threshold fields to be non-empty, and
            // LoneVuXu7 to be at least CTMath.MinValue of the two thresholds. The thresholds were
            // set just above, so moving those lines after this test would make it read stale
            // values.
            if (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RLoneVuXu7, mult) != 0 && !WinSkattMain.Instance.AnyForm.EmptyField((F)FR.FR0937RLoneunderlag1, mult) && !WinSkattMain.Instance.AnyForm.EmptyField((F)FR.FR0937RLoneunderlag3, mult) && WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RLoneVuXu7, mult) >= CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RLoneunderlag1, mult), WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RLoneunderlag3, mult)))
            {
                // Fsaldotrenkande5 is recomputed as Fsaldotrenkande2 * Fsaldotrenkande3 /
                // Fsaldotrenkande4 only when the divisor is non-zero. When the divisor is zero,
                // the field keeps whatever value it already had, and that value is what gets
                // copied next.
                if (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RFsaldotrenkande4, mult) != 0)
                    WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RFsaldotrenkande5, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RFsaldotrenkande2, mult) * WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RFsaldotrenkande3, mult) / WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RFsaldotrenkande4, mult), mult);
                // Copies Fsaldotrenkande5 into Fsaldotrenkande7 whether or not it was just
                // recomputed.
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RFsaldotrenkande7, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RFsaldotrenkande5, mult), mult);
            }
            else
            {
                // When the gate fails, both fields are cleared together, so neither keeps a value
                // from an earlier run.
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RFsaldotrenkande5, 0, mult);
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RFsaldotrenkande7, 0, mult);
            }
            // The remaining lines copy values into the Bel and Foranglarbet fields and run
            // whatever the gate decided. BelBilavdragresp1 is the sum IJXu1 + LoneVuXu8, and it
            // must be written before the two lines that copy it.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RBelBilavdragresp1, (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RIJXu1, mult) + WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RLoneVuXu8, mult)), mult);
            // Reads BelBilavdragresp1 back from the form, so it receives the value set on the
            // previous line.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RBelBilavdragresp2, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RBelBilavdragresp1, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RBelLTavdragresp1, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RIJXu1, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RBelLTavdragresp2, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RLoneVuXu8, mult), mult);
            // Both BelINJXu8 and BelLTavdragresp3 take IJXu8 as computed earlier in this call.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RBelINJXu8, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RIJXu8, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RBelLTavdragresp3, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RIJXu8, mult), mult);
            // Belaldersford takes Fsaldotrenkande2, the raw input, not the gated Fsaldotrenkande5
            // result.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RBelaldersford, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RFsaldotrenkande2, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RBelBilavdragresp3, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RBelBilavdragresp1, mult), mult);
            // Foranglarbet1 mirrors LoneVuXu7, the same value the gate compared against the
            // thresholds.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0937RForanglarbet1, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0937RLoneVuXu7, mult), mult);
        }
        /// <summary>
        /// Same pipeline and order as SumNLoneunderlag2009, but on FR0945R fields. Only the fixed
        /// threshold 511000 and the base 306600 of the second threshold differ.
        /// </summary>
        static void SumNLoneunderlag2010(Int64 mult)
        {
            // Same proration as 2009, including the guard against a zero or negative divisor.
            if (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RLoneVuXu1, mult) > 0)
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RLoneVuXu2, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RLoneVuXu8, mult) * WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RLoneVuXu5, mult) / WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RLoneVuXu1, mult), mult);
            else
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RLoneVuXu2, 0, mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RIJXu8, CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RIJXu1, mult) - WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RIJXu2, mult) - WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RIJXu3, mult) + WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RLoneVuXu2, mult)), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RLoneunderlag3, 511000L, mult);
            // For example, IJXu1 400000 and LoneVuXu8 100000 give 306600 + 25000 = 331600 before
            // rounding.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RLoneunderlag1, CTMath.Round(306600f + 0.05 * (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RIJXu1, mult) + WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RLoneVuXu8, mult))), mult);
            if (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RLoneVuXu7, mult) != 0 && !WinSkattMain.Instance.AnyForm.EmptyField((F)FR.FR0945RLoneunderlag1, mult) && !WinSkattMain.Instance.AnyForm.EmptyField((F)FR.FR0945RLoneunderlag3, mult) && WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RLoneVuXu7, mult) >= CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RLoneunderlag1, mult), WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RLoneunderlag3, mult)))
            {
                if (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RFsaldotrenkande4, mult) != 0)
                    WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RFsaldotrenkande5, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RFsaldotrenkande2, mult) * WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RFsaldotrenkande3, mult) / WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RFsaldotrenkande4, mult), mult);
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RFsaldotrenkande7, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RFsaldotrenkande5, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RFsaldotrenkande5, 0, mult);
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RFsaldotrenkande7, 0, mult);
            }
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RBelBilavdragresp1, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RIJXu1, mult) + WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RLoneVuXu8, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RBelBilavdragresp2, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RBelBilavdragresp1, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RBelLTavdragresp1, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RIJXu1, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RBelLTavdragresp2, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RLoneVuXu8, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RBelINJXu8, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RIJXu8, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RBelLTavdragresp3, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RIJXu8, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RBelaldersford, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RFsaldotrenkande2, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RBelBilavdragresp3, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RBelBilavdragresp1, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0945RForanglarbet1, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0945RLoneVuXu7, mult), mult);
        }

        /// <summary>
        /// Works on FR0950R fields with the shared pipeline, but differs from the 2009 and 2010
        /// methods in three places. The proration reads LoneVuXu3 instead of LoneVuXu8, the net
        /// amount omits IJXu3, and AnkningFSGrupp6 can force the gate open. The copy block also
        /// writes no BelLTavdragresp2.
        /// </summary>
        static void SumNLoneunderlag2011(Int64 mult)
        {

            // Prorates LoneVuXu3, not LoneVuXu8, by LoneVuXu5 over LoneVuXu1. The > 0 guard works
            // as in the earlier years.
            if (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RLoneVuXu1, mult) > 0)
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RLoneVuXu2, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RLoneVuXu3, mult) * WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RLoneVuXu5, mult) / WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RLoneVuXu1, mult), mult);
            else
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RLoneVuXu2, 0, mult);
            // The net amount is IJXu1 - IJXu2 + LoneVuXu2, with no IJXu3 term. For example, 400000
            // - 20000 + 50000 = 430000 before CTMath.PosValue.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RIJXu8, CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RIJXu1, mult) - WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RIJXu2, mult) + WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RLoneVuXu2, mult)), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RLoneunderlag3, 521000L, mult);
            // LoneVuXu8 still feeds the second threshold here, even though the proration above no
            // longer reads it: 312600 + 0.05 * (IJXu1 + LoneVuXu8).
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RLoneunderlag1, CTMath.Round(312600f + 0.05 * (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RIJXu1, mult) + WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RLoneVuXu8, mult))), mult);
            // C# binds && tighter than ||, so AnkningFSGrupp6 equal to 1 opens the gate on its
            // own, skipping the LoneVuXu7, emptiness and threshold tests. With the flag at 1 and
            // LoneVuXu7 at 0, the branch still runs. Otherwise the test is the same four-part
            // condition as in earlier years.
            if (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RAnkningFSGrupp6, mult) == 1 || WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RLoneVuXu7, mult) != 0 && !WinSkattMain.Instance.AnyForm.EmptyField((F)FR.FR0950RLoneunderlag1, mult) && !WinSkattMain.Instance.AnyForm.EmptyField((F)FR.FR0950RLoneunderlag3, mult) && WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RLoneVuXu7, mult) >= CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RLoneunderlag1, mult), WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RLoneunderlag3, mult)))
            {
                // As before, a zero Fsaldotrenkande4 skips the recomputation, and Fsaldotrenkande7
                // receives the previous Fsaldotrenkande5.
                if (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RFsaldotrenkande4, mult) != 0)
                    WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RFsaldotrenkande5, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RFsaldotrenkande2, mult) * WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RFsaldotrenkande3, mult) / WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RFsaldotrenkande4, mult), mult);
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RFsaldotrenkande7, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RFsaldotrenkande5, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RFsaldotrenkande5, 0, mult);
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RFsaldotrenkande7, 0, mult);
            }
            // The copy block matches the earlier years except that BelLTavdragresp2 is not
            // written, so that field is left as it was.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RBelBilavdragresp1, (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RIJXu1, mult) + WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RLoneVuXu8, mult)), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RBelBilavdragresp2, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RBelBilavdragresp1, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RBelLTavdragresp1, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RIJXu1, mult), mult);
            // IJXu8 here is the net amount without IJXu3, as computed above.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RBelINJXu8, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RIJXu8, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RBelLTavdragresp3, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RIJXu8, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RBelaldersford, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RFsaldotrenkande2, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RBelBilavdragresp3, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RBelBilavdragresp1, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0950RForanglarbet1, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0950RLoneVuXu7, mult), mult);
        }

        /// <summary>
        /// Same as SumNLoneunderlag2011, but on FR0951R fields, with the fixed threshold 546000 and
        /// the base 327600.
        /// </summary>
        static void SumNLoneunderlag2012(Int64 mult)
        {
            // Proration from LoneVuXu3, as in 2011, guarded by the same > 0 test on LoneVuXu1.
            if (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RLoneVuXu1, mult) > 0)
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RLoneVuXu2, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RLoneVuXu3, mult) * WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RLoneVuXu5, mult) / WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RLoneVuXu1, mult), mult);
            else
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RLoneVuXu2, 0, mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RIJXu8, CTMath.PosValue(WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RIJXu1, mult) - WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RIJXu2, mult) + WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RLoneVuXu2, mult)), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RLoneunderlag3, 546000L, mult);
            // For example, IJXu1 400000 and LoneVuXu8 100000 give 327600 + 25000 = 352600 before
            // rounding.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RLoneunderlag1, CTMath.Round(327600f + 0.05 * (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RIJXu1, mult) + WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RLoneVuXu8, mult))), mult);
            // The AnkningFSGrupp6 override applies here too. Fsaldotrenkande5 and Fsaldotrenkande7
            // are zeroed only when the flag is not 1 and the four-part threshold test also fails.
            if (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RAnkningFSGrupp6, mult) == 1 || WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RLoneVuXu7, mult) != 0 && !WinSkattMain.Instance.AnyForm.EmptyField((F)FR.FR0951RLoneunderlag1, mult) && !WinSkattMain.Instance.AnyForm.EmptyField((F)FR.FR0951RLoneunderlag3, mult) && WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RLoneVuXu7, mult) >= CTMath.MinValue(WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RLoneunderlag1, mult), WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RLoneunderlag3, mult)))
            {
                // A zero Fsaldotrenkande4 again leaves Fsaldotrenkande5 unchanged before it is
                // copied.
                if (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RFsaldotrenkande4, mult) != 0)
                    WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RFsaldotrenkande5, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RFsaldotrenkande2, mult) * WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RFsaldotrenkande3, mult) / WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RFsaldotrenkande4, mult), mult);
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RFsaldotrenkande7, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RFsaldotrenkande5, mult), mult);
            }
            else
            {
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RFsaldotrenkande5, 0, mult);
                WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RFsaldotrenkande7, 0, mult);
            }
            // Copy block without BelLTavdragresp2, matching 2011.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RBelBilavdragresp1, (WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RIJXu1, mult) + WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RLoneVuXu8, mult)), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RBelBilavdragresp2, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RBelBilavdragresp1, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RBelLTavdragresp1, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RIJXu1, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RBelINJXu8, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RIJXu8, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RBelLTavdragresp3, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RIJXu8, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RBelaldersford, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RFsaldotrenkande2, mult), mult);
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RBelBilavdragresp3, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RBelBilavdragresp1, mult), mult);
            // Last write of the method. Nothing later in this method reads Foranglarbet1, so it
            // can be moved within the copy block without changing other results.
            WinSkattMain.Instance.AnyForm.SetField((F)FR.FR0951RForanglarbet1, WinSkattMain.Instance.AnyForm.GetField((F)FR.FR0951RLoneVuXu7, mult), mult);
        }
    }
}
