/*
 * Fills two page totals and turns codes and linked values into display text. SumAll writes one
 * total per page block. The GetTxt methods expand one-letter codes. The Kblankett lookup walks the
 * instances of another form and reads a field from the one linked to this page.
 */
using CommonWinSkattFunctions;
using CoreEventManager;
using System;
using CoreCommonTypes;

[EventHandlerClass()]
public class P_2197 : CommonWinSkattFunctions.WinSkattFormWorksheet
{
    public P_2197(long pageNo, long multNo)
        : base(pageNo, multNo)
	{
	}

    public override void SumAll()
    {
        // Each total is the looped value over a column block with step 10, minus one field, passed
        // through CTMath.PosValue; the next line repeats this for the 181005 block.
        this.SetField(181000262, CTMath.PosValue(this.GetLoopValues(181000012, 181000192, 10) - this.GetField(181000252)));
        this.SetField(181005293, CTMath.PosValue(this.GetLoopValues(181005013, 181005243, 10) - this.GetField(181005283)));
    }

    public string GetTxtPage1(long controlNo)
    {
        string txt = "";
        string s = GetXField(controlNo);
        // Only single-character input is translated, ignoring case: 'n' gives Nybyggnad, while
        // empty, unknown or longer text is returned unchanged.
        if(s.Length == 1)
        {
            txt = s.Substring(0, 1).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            switch (txt)
            {
                case "N":
                    return "Nybyggnad";
                case "T":
                    return "Tillbyggnad";
                case "O":
                    return "Ombyggnad";
            }
        }
        return s;
    }

    public string GetTxtPage2(long controlNo)
    {
        string txt = "";
        string s = GetXField(controlNo);
        if (s.Length == 1)
        {
            txt = s.Substring(0, 1).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
            switch (txt)
            {
                case "V":
                    return "Värdehöjande reparationer";
                case "U":
                    return "Underhåll";
            }
        }
        return s;
    }

    public string GetFastighetIfConnectedToKblankett(long controlNo)
    {
        long formNo = CoreMainForm.MainForm.ControlNoToFormNo(controlNo);
        long multNo = this.GetFirstMultNoInForm(formNo);
        // A mult number of 0 ends the walk, and with no linked instance the method returns "-1".
        while (multNo != 0)
        {
            if (FormModel.IsLinkedTo(181, this.GetMultNo(), formNo, multNo))
                return this.GetXField(controlNo, multNo);
            multNo = GetNextMultNoInForm(formNo, multNo);
        }
        return "-1";
    }
}
