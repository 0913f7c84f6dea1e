/*
 * Copies fields from each form 265 instance into a form 266 instance, pairing the instances in
 * order. GetValueFromForm does nothing but this copy.
 */
using System.Windows;
using System.Windows.Forms;
using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreEventManager;
using CoreWarningManager;
using CoreFormModel;
using CoreFormMode;
using CoreFileSerializer;
using CoreTableModel;
using CoreCommonTypes;
using WinSkattMainClass;

public class P_RU : CommonWinSkattFunctions.WinSkattFormWorksheet
{
    public P_RU(long pageNo, long multNo) : base(pageNo, multNo) { }

    public override void GetValueFromForm(long index)
    {
        //Root //Userkat
        GetValuesFromFR();
    }
    
    public void GetValuesFromFR()
    {
        //Root
        long tmpMult;
        long tmpMult1;
        long tmpMult2;
        tmpMult = GetFirstMultNoInForm(265);
        tmpMult1 = GetFirstMultNoInForm(266);
        tmpMult2 = tmpMult1;
        // Both lists are walked in step, so the n-th 265 instance fills the n-th 266 instance, and
        // a next 265 instance number of 0 ends the loop.
        while (tmpMult != 0)
        {
            // Eight rows at stride 5 on form 265 map to stride 10 on form 266, with the text first
            // and then two numbers; for index 2, 265000080 goes to 266000030.
            for (int index = 0; index < 8; index++)
            {
                SetField(266000010 + index * 10, GetXField(265000070 + index * 5, tmpMult), tmpMult1);
                SetField(266000011 + index * 10, GetField(265000071 + index * 5, tmpMult), tmpMult1);
                SetField(266000012 + index * 10, GetField(265000072 + index * 5, tmpMult), tmpMult1);
            }
            // 17 rows at stride 4 from 265010001 follow, then three single values and 20 rows at
            // stride 10 from 265005001.
            for (int index = 0; index < (10 + 7); index++)
            {
                SetField(266000200 + index * 10, GetXField(265010001 + index * 4, tmpMult), tmpMult1);
                SetField(266000201 + index * 10, GetField(265010002 + index * 4, tmpMult), tmpMult1);
                SetField(266000202 + index * 10, GetField(265010003 + index * 4, tmpMult), tmpMult1);
            }
            SetField(266000401, GetField(265010089, tmpMult), tmpMult1);
            SetField(266000412, GetField(265010079, tmpMult), tmpMult1);
            SetField(266000422, GetField(265010083, tmpMult), tmpMult1);
            for (int index = 0; index < (5 + 15); index++)
            {
                SetField(266005200 + index * 10, GetField(265005001 + index * 10, tmpMult), tmpMult1);
                SetField(266005201 + index * 10, GetXField(265005002 + index * 10, tmpMult), tmpMult1);
                SetField(266005202 + index * 10, GetField(265005004 + index * 10, tmpMult), tmpMult1);
                SetField(266005203 + index * 10, GetField(265005005 + index * 10, tmpMult), tmpMult1);
                SetField(266005204 + index * 10, GetField(265005006 + index * 10, tmpMult), tmpMult1);
            }
            SetField(266005452, GetField(265005233, tmpMult), tmpMult1);
            SetField(266005453, GetField(265005234, tmpMult), tmpMult1);
            SetField(266005454, GetField(265005235, tmpMult), tmpMult1);

            tmpMult = GetNextMultNoInForm(265, tmpMult);
            tmpMult2 = tmpMult1;
            tmpMult1 = GetNextMultNoInForm(266, tmpMult1);
            // When form 265 has more instances than form 266, a new 266 instance is created with
            // the number after the last one filled, and copying continues into it.
            if (tmpMult != 0 && tmpMult1 == 0)
            {
                WinSkattMain.Instance.CreateForm(266, (tmpMult2 + 1), false); //ABMallmultnr
                tmpMult1 = (tmpMult2 + 1);
            }
            
        }
    }
}
