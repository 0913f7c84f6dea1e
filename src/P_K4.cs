/*
 * Maintains the worksheet behind form 225, which is filled partly from linked forms 228 and 546.
 * SumAll recomputes page-1 totals with UpdatePage1 and page-2 totals with UpdatePage2, which first
 * derives the positive/negative split of one row. UpdateAnskaffVarde and GetAverageValue search
 * the rows of each linked form 228 for a matching transaction and write a value derived from it;
 * UpdateAnskaffVarde then recomputes per-row differences and the page-1 totals. The fields
 * field172 and field173 hold amounts captured by GetInputedValues, which GetValuesFromBARtoPage2
 * adds back onto the totals it reads from linked 546 forms. Totals that feed form 102 trigger
 * SumLinkedForms only when they change.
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



public class P_K4 : WinSkattFormWorksheet
{
    /// <summary>
    /// These hold extra amounts on top of the linked-form values. GetInputedValues sets them and
    /// GetValuesFromBARtoPage2 adds them back. They start at 0 and keep their values for the life
    /// of the object.
    /// </summary>
    public double field172 = 0;
    public double field173 = 0;

    #region Constructor

    public P_K4(long pageNo, long multNo)
        : base(pageNo, multNo)
    {
    }

    #endregion

    public override void SumAll()
    {
        UpdatePage1();
        // Passing true makes UpdatePage2 recompute the row that ends at 225005175 before summing.
        UpdatePage2(true);
    }

    #region Uppdatera Summering - Page 2

    public void ProcessOneRowPage2IngenSchablon(long controlNo)
    {
        // The two inputs sit three and two numbers below controlNo, and the positive and negative
        // parts of their difference go to controlNo - 1 and controlNo, each rounded down. For
        // 225005175, 225005172 = 1500 and 225005173 = 2000 give 0 and 500.
        double fValue = GetField(controlNo - 3) - GetField(controlNo - 2);

        SetField(controlNo - 1, CTMath.RoundDown(CTMath.PosValue(fValue)));
        SetField(controlNo, CTMath.RoundDown(CTMath.AbsNegValue(fValue)));
    }
	
    #endregion

    #region Hämta data från Tillkommande/Avgående och Innehav

   
    /// <summary>
    /// Searches every form 228 linked to this form for a row whose id and date equal idFld and
    /// dateFld and whose quantity is negative with the same size as noFld. The additions block
    /// (228000008 to 228000176) is scanned first, then the disposals block (228005008 to
    /// 228005216), in steps of eight. On a match the target gets the larger of that row's absolute
    /// amount and 20% of fsgFld; for example, 3000 against 20000 * 0.2 = 4000 gives 4000.
    /// </summary>
    public bool GetAverageValue(long noFld, long idFld, long dateFld, long fsgFld, long fieldNoToSet = 0)
    {
        bool isFound = false; // Antalet finns med i fel eller tillägg
        
        long mulNoBarA = GetFirstMultNoInForm(228);

        if (mulNoBarA != 0)
        {
            long fldTillBar = 228000008; // Tillkommande
            long fldAvgBar = 228005008; // Avgående

            double antal = GetField(noFld);
            string id = GetXField(idFld);
            string dat = GetXField(dateFld);

            // By default the result goes to the field just after fsgFld.
            if (fieldNoToSet == 0)
                fieldNoToSet = fsgFld + 1;

            // An empty quantity, id or date can never match, so the search is skipped and false is
            // returned.
            if (antal == 0 || id.Length == 0 || dat.Length == 0)
                return false;

            while (mulNoBarA != 0 && !isFound)
            {
                // Each linked form is scanned from its first row, so both row pointers are reset
                // for every form.
                fldTillBar = 228000008; // Tillkommande
                fldAvgBar = 228005008; // Avgående
                
                if (FormModel.IsLinkedTo(228, mulNoBarA, 225, GetMultNo()))
                {
                    while (fldTillBar <= 228000176 && !isFound)
                    {
                        // Within a row, the id, date, quantity and amount sit 7, 6, 4 and 2
                        // numbers below the row's anchor; for anchor 228000008 the id is
                        // 228000001.
                        string idBar = GetXField(fldTillBar - 7, mulNoBarA);
                        string datBar = GetXField(fldTillBar - 6, mulNoBarA);
                        double antTillBar = GetField(fldTillBar - 4, mulNoBarA);

                        if (idBar == id && datBar == dat && antTillBar < 0 && CTMath.AbsValue(antTillBar) == antal)
                        {
                            isFound = true;
                            SetField(fieldNoToSet, CTMath.MaxValue(CTMath.AbsValue(GetField(fldTillBar - 2, mulNoBarA)), GetField(fsgFld) * 0.2d));
                        }
                        fldTillBar += 8;
                    }

                    if (!isFound)
                    {
                        while (fldAvgBar <= 228005216 && !isFound)
                        {
                            string idBar = GetXField(fldAvgBar - 7, mulNoBarA);
                            string datBar = GetXField(fldAvgBar - 6, mulNoBarA);
                            double antAvgBar = GetField(fldAvgBar - 4, mulNoBarA);

                            if (idBar == id && datBar == dat && antAvgBar < 0 && CTMath.AbsValue(antAvgBar) == antal)
                            {
                                isFound = true;
                                SetField(fieldNoToSet, CTMath.MaxValue(CTMath.AbsValue(GetField(fldAvgBar - 2, mulNoBarA)), GetField(fsgFld) * 0.2d));
                            }
                            fldAvgBar += 8;
                        }
                    }
                }

                // The outer loop also stops at the first match, so later forms are not visited.
                mulNoBarA = GetNextMultNoInForm(228, mulNoBarA);
            }
        }
        return isFound;
    }

    #endregion


    public void GetValuesFromBSA()
    {
    }
	
    #region Fält rad 1-3

    public void GetValuesFromBARtoPage2(long controlNo = 0)
    {
        // Totals the four amounts across every form 546 linked to this one, and is1ithForms
        // records whether any linked form was found at all.
        long mulNoBarA = GetFirstMultNoInForm(546);

        double barA155 = 0;
        double barA156 = 0;
        double barA157 = 0;
        double barA158 = 0;
        bool is1ithForms = false;

        while (mulNoBarA != 0)
        {
            if (FormModel.IsLinkedTo(546, mulNoBarA, 225, GetMultNo()))
            {
                barA155 += GetField(546000263, mulNoBarA); //A
                barA156 += GetField(546000264, mulNoBarA); //F
                barA157 += GetField(546000265, mulNoBarA); //Omk
                barA158 += GetField(546000266, mulNoBarA); //Vanligt värde

                is1ithForms = true;
            }
            mulNoBarA = GetNextMultNoInForm(546, mulNoBarA);
        }

        SetReadOnlyOnControls(true, true, 225005154, 225005155, 225005156);

        if (is1ithForms)
        {
            // With linked forms, their totals fill the row. 225005172 and 225005173 become the
            // linked totals plus the stored extra amounts; for example, 10000 linked plus 500
            // stored gives 10500. If all four totals are zero, those two fields are left as they
            // were.
            SetField(225005155, barA155);
            SetField(225005156, barA156);
            SetField(225005157, barA157);
            SetField(225005158, barA158);
            SetField(225005154, "Beräkning enligt BAR");

            if (barA155 != 0 || barA156 != 0 || barA157 != 0 || barA158 != 0)
            {
                SetField(225005172, field172 + barA155);
                SetField(225005173, field173 + barA156);

                SetField(225005170, "Bilaga + Beteckning");
            }
        }
        else
        {
            // Without linked forms, the amounts already in 225005155 and 225005156 are used
            // instead.
            barA155 = GetField(225005155);
            barA156 = GetField(225005156);

            SetField(225005172, field172 + barA155);
            SetField(225005173, field173 + barA156);
        }
    }

    #endregion

    public void UpdateAnskaffVarde()
    {
        // For each of the eight page-1 rows (seven numbers apart from 225000008), every linked
        // form 228 is searched for a row marked FÖRS with the same id and the same absolute
        // quantity. A match sets the row's +3 field to the larger of the linked amount's absolute
        // value and 20% of the row's +2 field.
        long mulNoBarA = GetFirstMultNoInForm(228);

        if (mulNoBarA != 0)
        {
            long fldNoK4 = 225000008;
            long fldIdBar = 228000001;

            long checkVal = 0;
            long barAntal = 0;

            bool is1ithForm = false;

            while (fldNoK4 < 225000065) // Rad 0-7
            {
                mulNoBarA = GetFirstMultNoInForm(228);
                is1ithForm = false;

                // The quantity is truncated to a whole number before comparison; for example, 10.6
                // matches a linked -10.
                barAntal = (long)GetField(fldNoK4); //0
                string id = GetXField(fldNoK4 + 1);

                // Loop to find all values
                while (mulNoBarA != 0)
                {
                    fldIdBar = 228000001;

                    if (FormModel.IsLinkedTo(228, mulNoBarA, 225, GetMultNo()))
                    {      
                        // is1ithForm is reset for each row, so once this row has matched the rest
                        // of its search is skipped.
                        while (fldIdBar < 228000170 && !is1ithForm && PageNo == 225000)
                        {
                            // In form 228, a row's type text is two numbers after its id, its
                            // quantity three after and its amount five after. This first block is
                            // searched only when PageNo is 225000, and the second block from
                            // 228005001 only when it is 225005.
                            checkVal = (long)GetField(fldIdBar + 3, mulNoBarA);
                            string idBar = GetXField(fldIdBar, mulNoBarA);

                            if (GetXField(fldIdBar + 2, mulNoBarA).ToUpper() == "FÖRS" && barAntal == CTMath.AbsValue(checkVal) && id == idBar)
                            {
                                SetField(fldNoK4 + 3, CTMath.MaxValue(CTMath.AbsValue(GetField(fldIdBar + 5, mulNoBarA)), GetField(fldNoK4 + 2) * 0.2d));
                                is1ithForm = true;
                            }

                            fldIdBar += 8;
                        }

                        if (!is1ithForm && PageNo == 225005)
                        {
                            fldIdBar = 228005001; // Rad 0-7

                            while (fldIdBar < 228005210 && !is1ithForm)
                            {
                                checkVal = (long)GetField(fldIdBar + 3, mulNoBarA);
                                string idBar = GetXField(fldIdBar, mulNoBarA);

                                if (GetXField(fldIdBar + 2, mulNoBarA).ToUpper() == "FÖRS" && barAntal == CTMath.AbsValue(checkVal) && id == idBar)
                                {
                                    SetField(fldNoK4 + 3, CTMath.MaxValue(CTMath.AbsValue(GetField(fldIdBar + 5, mulNoBarA)), GetField(fldNoK4 + 2) * 0.2d));
                                    is1ithForm = true;
                                }

                                fldIdBar += 8;
                            }
                        }
                    }

                    mulNoBarA = GetNextMultNoInForm(228, mulNoBarA);
                }

                fldNoK4 += 7;
            }
        }

        // This runs even when no form 228 exists, so row differences and the page-1 totals are
        // always refreshed.
        UpdateSumFields();
    }

    #region Kalkylschema sida 1

    public void UpdatePage1()
    {
        //Ny summering 2014
        double field210 = GetField(225000210);
        double field211 = GetField(225000211);

        // Each total comes from GetLoopValues over one column of the eight rows, from the first
        // row's field to the last row's in steps of 7.
        SetField(225000208, GetLoopValues(225000010, 225000066, 7));
        SetField(225000209, GetLoopValues(225000011, 225000067, 7));

        SetField(225000210, GetLoopValues(225000013, 225000069, 7));
        SetField(225000211, GetLoopValues(225000014, 225000070, 7));

        if (field210 != GetField(225000210) || field211 != GetField(225000211))
            SumLinkedForms(102, 225, false);
    }

    #endregion
	
	#region Kalkylschema sida 2

    public void UpdatePage2(bool UpdateRow1 = false)
    {
        if (UpdateRow1)
            ProcessOneRowPage2IngenSchablon(225005175);

        // Four totals are captured. 225005260, 225005261, 225005360 and 225005361 are recomputed
        // but are not part of the change check.
        double originalSum1 = GetField(225005266);
        double originalSum2 = GetField(225005267);

        double originalSum3 = GetField(225005420);
        double originalSum4 = GetField(225005423);

        //Summor och skillnader Rad 0-3

        SetField(225005260, GetLoopValues(225005172, 225005214, 7));
        SetField(225005261, GetLoopValues(225005173, 225005215, 7));

        SetField(225005266, GetLoopValues(225005174, 225005216, 7));
        SetField(225005267, GetLoopValues(225005175, 225005217, 7));

        //Nya gränssnittet 2016
        SetField(225005360, GetLoopValues(225005281, 225005323, 7));
        SetField(225005361, GetLoopValues(225005282, 225005324, 7));

        SetField(225005420, GetLoopValues(225005283, 225005325, 7));
        SetField(225005423, GetLoopValues(225005284, 225005326, 7));

        if (originalSum1 != GetField(225005266) || originalSum2 != GetField(225005267) ||
            originalSum3 != GetField(225005420) || originalSum4 != GetField(225005423))
            SumLinkedForms(102, 225, false);
    }

    
    /// <summary>
    /// Sumerar alla raders differens
    /// </summary>
    public void UpdateSumFields()
    {
        // For each of the eight rows with a non-zero first value, the difference of columns +0 and
        // +1 goes to +3 when positive, and its size goes to +4 otherwise, with the other column
        // zeroed. For example, 1000 - 1200 gives 0 and 200. Rows whose first value is 0 keep their
        // old results. UpdatePage1 then totals columns +3 and +4 into 225000210 and 225000211.
        long dif = 0;

        for (long fldNo = 225000010; fldNo <= 225000066; fldNo += 7) // Rad 0-7
        {
            dif = 0;

            if (GetField(fldNo) != 0)
            {
                // Both operands are truncated to long before subtracting, so 1000.9 - 200.2 gives
                // 800.
                dif = (long)GetField(fldNo) - (long)GetField(fldNo + 1);

                if (dif > 0)
                {
                    SetField(fldNo + 3, CTMath.AbsValue(dif)); // + 3
                    SetField(fldNo + 4, 0); // + 4
                }
                else
                {
                    SetField(fldNo + 4, CTMath.AbsValue(dif)); // + 4
                    SetField(fldNo + 3, 0); // + 3
                }
            }
        }

        UpdatePage1();
    }

    #endregion

    #region Göksida 1

    public static bool ValidAction(string s)
    {
        // Codes are compared in upper case, so matching ignores case. An empty string is also
        // accepted, and any other text returns false.
        s = s.ToUpper();
        if (s == "K" || s == "KÖP" || s == "F" || s == "FÖRS" || s == "FÖ")
            return true;

        if (s == "IB" || s == "SPLIT" || s == "S" || s == "N" || s == "F" || s.Length == 0)
            return true;

        return false;
    }

    public void GetInputedValues()
    {
        // Captures how much 225005172 and 225005173 exceed the linked amounts in 225005155 and
        // 225005156, so a later GetValuesFromBARtoPage2 keeps that extra. A zero field leaves the
        // stored amount unchanged.
        if (GetField(225005172) != 0)
            field172 = GetField(225005172) - GetField(225005155);

        if (GetField(225005173) != 0)
            field173 = GetField(225005173) - GetField(225005156);
    }

    #endregion
}
