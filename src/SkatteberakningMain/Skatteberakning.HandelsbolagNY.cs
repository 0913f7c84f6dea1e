/*
 * Computes the tax summary for a partnership share, stored in form 375 instance 1, and shows it in
 * the window's controls. The form is created on first use. While it is in automatic mode
 * (375000005 = 0), its inputs are copied from whichever source the attachment choice in 375000003
 * points to: form 140, form 217, or an instance of form 409. The method then derives the
 * individual taxes, their sum and the remaining balance, and writes each result back to form 375
 * before copying it to the text boxes and labels. Finally it re-syncs the attachment combo box and
 * refreshes an open form 846 when it matches the choice.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using CommonWinSkattFunctions;
using CoreCommonTypes;

namespace SkatteberakningMain
{
    /// <summary>
    /// Interaction logic for Skatteberakning.xaml
    /// </summary>
    public partial class Skatteberakning : Window
    {
        #region Handelsbolag NY
        /// <summary>
        /// Runs top to bottom in a fixed order: create and prefill the inputs, compute the taxes,
        /// compute the balance, then update the UI. Each tax step reads values that earlier steps
        /// stored in form 375, so reordering the blocks would make later steps read stale fields.
        /// Every field of form 375 is read and written at instance 1.
        /// </summary>
        private void HandeslbolagNYSummering()
        {
            // Creating the form puts it in automatic mode (375000005 = 0), as form 370 does, so the
            // first run already prefills from the chosen attachment.
            if (!WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(375, 1))
            {
                // FormExist guards this block, so an existing form 375 is never recreated and its
                // stored values and mode survive later runs.
                WinSkattMainClass.WinSkattMain.Instance.CreateForm(375, 1);
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000005, 0, 1);//Automatisk
                // SetRecommendedFromActiveForm is only consulted when the combo box already has a
                // selection. Otherwise 375000003 is left as the new form holds it, and none of the
                // prefill branches below may match.
                if (HBNYChooseBilaga.SelectedItem != null)
                {
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000003, SetRecommendedFromActiveForm(), 1);//Vald INK4/INK4R/INK4S blankett
                }
            }

            //förifyll med values från aktiv INK4R/INK4S
            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000005, 1) == 0 && WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(140, 1) && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(375000003, 1).Contains("INK4"))//INK4R
            {
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000010, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000112, 1), 1);//Blankett.Andel i handelsbolag m.m., 30%
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000011, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000111, 1), 1);//Blankett.Andel i handelsbolag m.m., 15%
                // The difference of the two source fields passes through CTMath.PosValue before it
                // is stored as the base for Löneskatt below.
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000015, CTMath.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000110, 1) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000113, 1)), 1);//Blankett.INK3.juridisk person Sparat uppdrag uttag fastighet
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000170, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000076, 1), 1);//Blankett.INK3.juridisk person Beräkning av fastighetsskatt
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000060, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000130, 1), 1);//Blankett.INK3.juridisk person\nHus A, taxeringsvärde
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000061, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000132, 1), 1);//Blankett.INK3.juridisk person\nHus B, taxeringsvärde
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000062, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000075, 1), 1);//Blankett.INK3.juridisk person\nHus, småhus med mera 10–19 773 kr
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000063, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000073, 1), 1);//Blankett.INK3.juridisk person\nSkog, åkermark, betedsmark och övrig jord, taxeringsvärde
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000064, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000074, 1), 1);//Blankett.INK3.juridisk person\nTomtmark, täktmark och industrimark, taxeringsvärde
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000065, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000081, 1), 1);//Blankett.INK3.juridisk person\nHus, ekonomisk livslängd 60–99 år, taxeringsvärde
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000066, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000086, 1), 1);//Blankett.INK3.juridisk person\nHus, ekonomisk livslängd högst 31 år
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000067, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000090, 1), 1);//Blankett.INK3.juridisk person\nBostäder, s.k. hyreshus
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000068, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(140000134, 1), 1);//Blankett.INK3.juridisk person\nAnläggningstillgång med obestämbar livslängd som inte är inventarier eller skog, taxeringsvärde
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000005, 1) == 0 && WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(217, 1) && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(375000003, 1).Contains("INK4"))//INK4S
            {
                // This mirrors the form-140 branch with the same target fields, and also fills the
                // two CFC shares 375000018 and 375000019. The form-140 branch never writes those
                // two, so after it runs they keep whatever was stored before.
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000010, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000112, 1), 1);//Blankett.Andel i handelsbolag m.m., 30%
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000011, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000111, 1), 1);//Blankett.Andel i handelsbolag m.m., 15%
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000018, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000114, 1), 1);//Blankett.Andel i handelsbolag m.m. CFC, 30%
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000019, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000115, 1), 1);//Blankett.Andel i handelsbolag m.m. CFC, 15%
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000015, CTMath.PosValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000110, 1) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000113, 1)), 1);//Blankett.INK3.juridisk person Sparat uppdrag uttag fastighet
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000170, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000076, 1), 1);//Blankett.INK3.juridisk person Beräkning av fastighetsskatt
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000060, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000130, 1), 1);//Blankett.INK3.juridisk person\nHus A, taxeringsvärde
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000061, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000132, 1), 1);//Blankett.INK3.juridisk person\nHus B, taxeringsvärde
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000062, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000075, 1), 1);//Blankett.INK3.juridisk person\nHus, småhus med mera 10–19 773 kr
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000063, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000073, 1), 1);//Blankett.INK3.juridisk person\nSkog, åkermark, betedsmark och övrig jord, taxeringsvärde
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000064, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000074, 1), 1);//Blankett.INK3.juridisk person\nTomtmark, täktmark och industrimark, taxeringsvärde
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000065, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000081, 1), 1);//Blankett.INK3.juridisk person\nHus, ekonomisk livslängd 60–99 år, taxeringsvärde
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000066, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000086, 1), 1);//Blankett.INK3.juridisk person\nHus, ekonomisk livslängd högst 31 år
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000067, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000090, 1), 1);//Blankett.INK3.juridisk person\nBostäder, s.k. hyreshus
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000068, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(217000134, 1), 1);//Blankett.INK3.juridisk person\nAnläggningstillgång med obestämbar livslängd som inte är inventarier eller skog, taxeringsvärde
            }
            //förifyll med values från INK4
            else if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000005, 1) == 0 && !WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(375000003, 1).Contains("INK4"))//INK4
            {
                //are we in the new version of the blanketts, beginning with 4313-2?
                string[] tempBlanketForm = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(375000003, 1).Split('-');//Vald INK4 blankett
                // bilagaNo defaults to 1 when the choice has no dash. For "4313-2", Split gives
                // ["4313", "2"], so bilagaNo = 2 and form 409 instance 2 is read. Only the part
                // after the first dash is used. long.Parse throws a FormatException if that part
                // is not a whole number.
                long bilagaNo = 1;
                if (tempBlanketForm.Length > 1)
                {
                    bilagaNo = long.Parse(tempBlanketForm[1]);
                }
                // The prefix must equal "4313" after Trim, and form 409 must exist at instance
                // bilagaNo. Otherwise no field is copied and form 375 keeps its earlier values.
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(409, bilagaNo) && tempBlanketForm[0].Trim()== "4313")//INK4
                {
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000170, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000052, bilagaNo), 1);//Blankett.INK3.juridisk person Beräkning av fastighetsskatt
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000060, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000057, bilagaNo), 1);//Blankett.INK3.juridisk person\nHus A, taxeringsvärde
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000061, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000058, bilagaNo), 1);//Blankett.INK3.juridisk person\nHus B, taxeringsvärde
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000062, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000059, bilagaNo), 1);//Blankett.INK3.juridisk person\nHus, småhus med mera 10–19 773 kr
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000063, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000050, bilagaNo), 1);//Blankett.INK3.juridisk person\nSkog, åkermark, betedsmark och övrig jord, taxeringsvärde
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000064, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000051, bilagaNo), 1);//Blankett.INK3.juridisk person\nTomtmark, täktmark och industrimark, taxeringsvärde
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000067, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000055, bilagaNo), 1);//Blankett.INK3.juridisk person\nBostäder, s.k. hyreshus
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000065, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000053, bilagaNo), 1);//Blankett.INK3.juridisk person\nHus, ekonomisk livslängd 60–99 år, taxeringsvärde
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000066, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000054, bilagaNo), 1);//Blankett.INK3.juridisk person\nHus, ekonomisk livslängd högst 31 år
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000068, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000056, bilagaNo), 1);//Blankett.INK3.juridisk person\nAnläggningstillgång med obestämbar livslängd som inte är inventarier eller skog, taxeringsvärde
                }

                // The Skatteavdrag field 375000032 is written only here. With the INK4R/INK4S
                // sources or in manual mode, it keeps its stored or manually entered value.
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(409, bilagaNo) && tempBlanketForm[0].Trim() == "4313")//INK4
                {
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000010, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000034, bilagaNo), 1);//Blankett.Andel i handelsbolag m.m., 30%
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000011, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000033, bilagaNo), 1);//Blankett.Andel i handelsbolag m.m., 15%
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000015, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000032, bilagaNo), 1);//Blankett.INK3.juridisk person Sparat uppdrag uttag fastighet
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000032, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(409000035, bilagaNo), 1);//Blankett.Avgår: Från kapitalvinst ska preliminär A-skatt dras av med
                }
            }

            /*******************************************************************************/
            double temp = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000011, 1);
            // Avkastningsskatt is a weighted sum of four shares, each passed through
            // CTMath.RoundDown with 100 before it is multiplied. For example, with 375000011 = 20
            // 000 and 375000010 = 10 000, and both CFC fields at 0, the result is 0.15 × 20 000 +
            // 0.3 × 10 000 = 6 000 for inputs that RoundDown leaves unchanged.
            temp = 0.15 * CTMath.RoundDown(100, temp);
            double temp1 = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000010, 1);
            temp += 0.3 * CTMath.RoundDown(100, temp1);
            //add cfc
            double tempCfc = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000018, 1);//Blankett.CFC Andel i handelsbolag m.m., 30%
            // The CFC shares add to the same running temp, so 375000012 holds the ordinary and CFC
            // parts together.
            temp += 0.15 * CTMath.RoundDown(100, tempCfc);
            double temp1Cfc = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000019, 1);//Blankett.CFC Andel i handelsbolag m.m., 15%
            temp += 0.3 * CTMath.RoundDown(100, temp1Cfc);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000012, temp, 1);//Avkastningsskatt

            // Löneskatt = RoundDown(1, 0.2426 × 375000015). For example, 100 000 gives 24 260.
            temp = CTMath.RoundDown(1, 0.2426 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000015, 1));
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000016, temp, 1);//Löneskatt
            // The reset is required because the property tax terms below accumulate into temp.
            // Without it, the Löneskatt value would be counted in Fastighetsskatt.
            temp = 0;

            // Each property category is multiplied by its own rate and rounded separately before
            // adding. For example, 0.004 × 1 000 000 = 4 000 for 375000170. Because of the
            // per-term rounding, the total can be lower than rounding the unrounded sum once.
            temp += CTMath.RoundDown(1, 0.004 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000170, 1));
            temp += CTMath.RoundDown(1, 0.0075 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000060, 1));
            temp += CTMath.RoundDown(1, 0.00375 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000061, 1));
            temp += CTMath.RoundDown(1, 0.01 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000062, 1));
            temp += CTMath.RoundDown(1, 0.003 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000063, 1));
            temp += CTMath.RoundDown(1, 0.0015 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000064, 1));
            temp += CTMath.RoundDown(1, 0.01 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000065, 1));
            temp += CTMath.RoundDown(1, 0.005 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000066, 1));
            temp += CTMath.RoundDown(1, 0.022 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000067, 1));
            temp += CTMath.RoundDown(1, 0.002 * WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000068, 1));
           
            // Fastighetsskatt must be stored before SumFields runs, because that call reads it
            // back from the form rather than from temp.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000026, temp, 1);//Fastighetsskatt

            // SumFields adds the three tax fields just written (375000012, 375000016, 375000026)
            // for instance "1". A later change to any of them would need this sum to be rerun.
            temp = WinSkattMainClass.WinSkattMain.Instance.AnyForm.SumFields("1", 375000012, 375000016, 375000026);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000030, temp, 1);//Summa skatter

            // This is called after Summa skatter is stored. The fields read next (375000034/36/38,
            // 375000201, 375000069 and 375000157–160) are read only after it returns.
            HandelsbolagNySummering(0);

            // The total of the three fields is kept only in temp2. It is used in the balance below
            // and shown as Kompletteringsbetalning, but it is not written to any field of form
            // 375.
            double temp2 = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000034, 1) +
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000036, 1) +
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000038, 1);//Kompletteringsbetalning 
            #region XBRL changes
            // 375000159 is set from 375000157 in three ways. If 375000158 = 1 and 375000160 = 1,
            // 375000157 is copied as is. If 375000158 = 1 and 375000160 is anything else,
            // 375000157 is copied negated. The case 375000158 = 0 with 375000160 = 1 is handled
            // below. With any other combination, 375000159 is left untouched.
            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000158, 1) == 1)//Forseningsavgift freiwillig
            {
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000160, 1) == 1)//Forseningsavgift manuell
                {
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000159, WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000157, 1), 1);//Forseningsavgift beraknad
                }
                else
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000159, -WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000157, 1), 1);//Forseningsavgift beraknad                   
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000158, 1) == 0 && WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000160, 1) == 1)
            {
                // This stores the field's own magnitude as negative, so repeated recalculation
                // keeps the same value.
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000159, -CTMath.AbsValue(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000159, 1)), 1);//Forseningsavgift beraknad 
            }
            #endregion XBRL changes
            double forseningsavgift = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000159, 1);//Forseningsavgift
            // The balance is 375000201 − 375000032 − temp2 + 375000069. For example, 50 000 − 30
            // 000 − 5 000 + 0 = 15 000. temp3 then subtracts 375000159, so a stored value of −500
            // gives 15 500.
            double temptotal = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000201, 1) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000032, 1) - temp2 + WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000069, 1);//Skattereduktion sparat uppdrag
            double temp3 = temptotal - forseningsavgift;
            // The signs are captured before the AbsValue calls, because the stored amounts are
            // magnitudes only and the signs alone decide the labels chosen further down.
            bool temp4 = temptotal >= 0;
            bool temp5 = temp3 >= 0;
            temptotal = CTMath.AbsValue(temptotal);
            forseningsavgift = CTMath.AbsValue(forseningsavgift);
            temp3 = CTMath.AbsValue(temp3);
            // All three targets receive non-negative values. Direction is carried separately by
            // the texts in 375000053 and 375000052.
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000040, temptotal, 1);//Kvarstaende skatt
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000042, forseningsavgift, 1);//Overskjutande skatt
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000044, temp3, 1);//Att ska betalas
            // From here on the UI is filled from the form fields, not from local variables, so it
            // shows exactly what was stored. The one exception is temp2, which has no field.
            HB_LoneskattNY.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000016, 1));
            HB_AvkastningsskattNY.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000012, 1));
            HB_FastighetsskattNY.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000026, 1));
            HB_Summa_skatterNY.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000030, 1));
            HB_SkattereduktionNY.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000200, 1), true);
            HB_Slutlig_skattNY.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000201, 1));
            HB_SkatteavdragNY.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000032, 1));
            HB_KompletteringsbetalningNY.Text = WinSkattForm.FormatInput(temp2);
            HB_overskjutandeskattNY.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000040, 1));
            HB_RantaNY.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000042, 1), true);
            HB_ATT_fa_betalaNY.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000044, 1), true);
            HB_ForseningsavgiftNY.Text = WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000069, 1));
            // Blocks are cleared first so that repeated runs replace the comment text instead of
            // appending another paragraph each time.
            HB_KommentarerNY.Document.Blocks.Clear();
            HB_KommentarerNY.Document.Blocks.Add(new Paragraph(new Run(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(375000050, 1))));
            HB_Visa_pa_utskriftNY.IsChecked = FormatString.DoubleToBool(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000051, 1));
            // The Manual and Auto radio buttons mirror 375000005 (1 and 0). A value outside those
            // two leaves both unchecked.
            HB_ManuelltNY.IsChecked = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000005, 1) == 1;
            HB_AutoNY.IsChecked = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000005, 1) == 0;
            // The Ränta box can only be edited while 375000158 is not 1.
            HB_RantaNY.IsEnabled = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(375000158, 1) != 1;

            //Choose the selected bilaga if the recommanded doesn't exist yet
            string comboValue = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(375000003, 1);//Vald INK4 blankett
            bool findComboValue = false;
            // Each item is cast to ComboBoxItem and compared by its Content text with the stored
            // choice. A non-ComboBoxItem entry would throw an InvalidCastException.
            for (int i = 0; i < HBNYChooseBilaga.Items.Count; i++)
            {
                if (comboValue == ((ComboBoxItem)HBNYChooseBilaga.Items[i]).Content.ToString())
                {
                    HBNYChooseBilaga.SelectedIndex = i;
                    findComboValue = true;
                    break;
                }
            }
            // When the stored choice is not in the list, the first item is shown. 375000003 itself
            // is not changed here.
            if (!findComboValue && HBNYChooseBilaga.Items.Count > 0)
            {
                HBNYChooseBilaga.SelectedIndex = 0;
            }

            // temp4 comes from the unsigned balance. A balance of exactly 0 counts as Kvarskatt.
            // The label and field 375000053 are set together so the window and the stored form
            // agree.
            if (temp4)
            {
                HB_Overskjutande_KvarSkattNY.Text = "Kvarskatt";
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000053, "Kvarskatt", 1);//Overskjutande/Kvarskatt
            }
            else
            {
                HB_Overskjutande_KvarSkattNY.Text = "Överskjutande skatt";
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000053, "Överskjutande skatt", 1);//Overskjutande/Kvarskatt
            }
            // temp5 includes 375000159. In the example above, 15 500 ≥ 0 gives "Att betala", and 0
            // also counts as "Att betala".
            if (temp5)
            {
                HB_AttFa_AttBetalaBlockNY.Text = "Att betala";
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000052, "Att betala", 1);//Att betala/Att återfå
            }
            else
            {
                HB_AttFa_AttBetalaBlockNY.Text = "Att återfå";
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(375000052, "Att återfå", 1);//Att betala/Att återfå
            }

            //update the INK4 form for render
            string[] inkTagVersion = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(375000003, 1).Split('-');//Vald INK4 blankett
            // The instance number is parsed the same way as bilagaNo above, with the same default
            // of 1 and the same FormatException on a non-numeric suffix.
            long indexNoInk = 1;
            if (inkTagVersion.Length > 1)
            {
                indexNoInk = long.Parse(inkTagVersion[1]);
            }
            // The open form 846 is refreshed only when it is the same instance as the chosen
            // attachment and the choice is not an INK4R/INK4S one.
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == 846 && indexNoInk == WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo  && !inkTagVersion[0].Contains("INK4"))
            {
                // PreProcessForm runs before UpdateCtrls so the controls are redrawn from the
                // values the form has just prepared. The && chain tests ActiveForm for null before
                // reading its FormNo or MultNo.
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PreProcessForm();
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.UpdateCtrls();
            }
        }
        #endregion Handelsbolag NY
    }
}
