using System;
using CommonWinSkattFunctions;
using CoreEventManager;
using CoreCommonTypes;
using CoreFormModel;
using CoreSharedResources.Dialogs;
using CoreMainForm;

[EventHandlerClass()]
public class P_2198 : WinSkattFormWorksheet
{
    public P_2198(long pageNo, long multNo)
        : base(pageNo, multNo)
    {
    }

    public override void SumAll()
    {
        this.UpdateIB();
        this.UpdateIB_OnPage2();
    }

    /// <summary>
    /// Same lookup as in P_2197, using link 228; "-1" means no linked instance.
    /// </summary>
    public string GetInfoIfConnectedToKblankett(long controlNo)
    {
        long formNo = MainForm.ControlNoToFormNo(controlNo);
        long multNo = this.GetFirstMultNoInForm(formNo);
        while (multNo != 0)
        {
            if (FormModel.IsLinkedTo(228, this.GetMultNo(), formNo, multNo))
                return this.GetXField(controlNo, multNo);
            multNo = GetNextMultNoInForm(formNo, multNo);
        }
        return "-1";
    }

    /// <summary>
    /// A row counts as a sale only for action FÖRS, FÖ, F or empty, a negative share change, and a
    /// positive holding from the row before. The holding check also keeps the division in
    /// UpdateOneRow from dividing by zero.
    /// </summary>
    public bool IsSold(long controlNo, double lastTotalNo)
    {
        string action = this.GetXField(controlNo - 5).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        /// Omsätt: Förs/F, abb F, blan Fö, KP1050 F, skq no1 F
        /// Hela action-texten är inte tillgänglig
        if (action == "FÖRS" || action == "FÖ" || action == "F" || action.Length == 0)
        {
            if (this.GetField(controlNo - 4) < 0 && lastTotalNo > 0)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Rows are 8 fields apart and controlNo is the last field of a row. Offset -7 holds the asset
    /// symbol; -4 is the share change; -3, -1 and the row itself hold the running count, cost and
    /// average.
    /// </summary>
    public void ProcessOneRow(long controlNo)
    {
        string a;
        string symbol = this.GetXField(controlNo - 7);
        double lastTotalNo = 0;
        double lastTotalKr = 0;
        long firstCellToStart = 0;
        long lastCellToEnd = 0;
        long pNo = this.PageNo;

        
        if (pNo == 228000)
        {
            firstCellToStart = 228000008; // Förs-kolumnen på första sidan, ingen titel-rad alltså på första sida
            lastCellToEnd = 228000176; // Förs-kolumnen sist på första sidan
        }

        if (pNo == 228005)
        {
            firstCellToStart = 228005008; // Förs-kolumnen
            lastCellToEnd = 228005216; // Förs-kolumnen sist
        }

        if (symbol != "")
        {
            // The first row has no row above it, so it starts from zero totals.
            if (controlNo > firstCellToStart)
            {
                // Offset -15 is the symbol of the previous row, and -11 and -9 are that row's
                // running count and cost.
                a = this.GetXField(controlNo - 15);
                if (a == symbol)
                {
                    lastTotalNo = this.GetField(controlNo - 11);
                    lastTotalKr = this.GetField(controlNo - 9);
                }
            }
            UpdateOneRow(controlNo, lastTotalNo, lastTotalKr);

            if (controlNo < lastCellToEnd)
            {
                controlNo = controlNo + 8; // till nästa rad
                a = this.GetXField(controlNo - 7);
                // Later rows with the same symbol are recalculated in sequence, each starting from
                // the totals just written on the row above.
                while (a == symbol && controlNo < lastCellToEnd)  // Finns det fler rad med samma anläggning?
                {
                    lastTotalNo = this.GetField(controlNo - 11);
                    lastTotalKr = this.GetField(controlNo - 9);
                    UpdateOneRow(controlNo, lastTotalNo, lastTotalKr);

                    controlNo = controlNo + 8; // till nästa rad
                    a = this.GetXField(controlNo - 7);
                }
            }

            // Sista raden
            if (controlNo == lastCellToEnd && this.GetXField(controlNo - 7) == symbol && this.GetXField(controlNo - 15) == symbol)
            {
                lastTotalNo = this.GetField(controlNo - 11);
                lastTotalKr = this.GetField(controlNo - 9);
                UpdateOneRow(controlNo, lastTotalNo, lastTotalKr);
            }
        }

    }

    /// <summary>
    /// Carries the last used row of the previous instance of this form forward as an opening
    /// balance (IB) into the first row. Page 2 is searched first, then page 1.
    /// </summary>
    public void UpdateIB()
    {
        /// Kolla sista raden i samma typ av bilaga i förra blanketten om det finns
        bool foundRow = false;
        string a;
        long controlno = 0;
        long lastMult = 0;
        long thisMult = base.GetMultNo();
        

        lastMult = this.GetPrevMultNoInForm(228, thisMult);
        if (lastMult != 0)
        {
            // Kolla sista raden i år
            controlno = 228005209; //Förs-kolumnen sist nuv år
            while (!foundRow && controlno >= 228005001)
            {
                a = this.GetXField(controlno, lastMult);
                if (a.Length > 0)
                    foundRow = true;
                // After a hit, controlno is already one row below the found row; line 414 moves it
                // back.
                controlno = controlno - 8;
            }
            if (!foundRow)  // Kolla sista raden förra året
            {
                controlno = 228000169; //Förs-kolumnen sist förra året
                while (!foundRow && controlno >= 228000001)
                {
                    a = this.GetXField(controlno, lastMult);
                    if (a.Length > 0)
                        foundRow = true;
                    controlno = controlno - 8;
                }
            }
            // If no row was found on either page, this points at a row past the top and its symbol
            // reads empty, so nothing is copied.
            controlno = controlno + 8; // till första

            string b = FormatString.DoubleToString(CTMath.PosValue(controlno));
            a = this.GetXField(controlno, lastMult);
            string c = this.GetXField(228000001, thisMult);
            // Copies only when the first row here already holds the same symbol as the previous
            // instance's last row.
            if (b.Length > 0 && a.Length > 0 && a == c)
            {

                this.SetField(228000001, this.GetXField(controlno, lastMult));
                this.SetField(228000002, this.GetXField(controlno + 1, lastMult));
                this.SetField(228000003, "IB");
                this.SetField(228000004, this.GetField(controlno + 4, lastMult));
                this.SetField(228000006, this.GetField(controlno + 6, lastMult));
                if (this.FormExist(225))
                    this.SumLinkedForms(225, 228);
            }
        }
    }

    /// <summary>
    /// Carries the last used page-1 row of this same instance into the first row of page 2 as its
    /// opening balance.
    /// </summary>
    public void UpdateIB_OnPage2()
    {
        bool foundRow = false;
        string a;
        long controlno = 0;
        long thisMult = base.GetMultNo();

        controlno = 228000169;
        while (!foundRow && controlno >= 228000001)
        {
            a = this.GetXField(controlno, thisMult);
            if (a.Length > 0)
                foundRow = true;
            controlno = controlno - 8;
        }

        controlno = controlno + 8; // till första
        string b = FormatString.DoubleToString(CTMath.PosValue(controlno));
        a = this.GetXField(controlno, thisMult);
        string c = this.GetXField(228005001, thisMult);
        if (b.Length > 0 && a.Length > 0 && a == c)
        {

            this.SetField(228005001, this.GetXField(controlno, thisMult));
            this.SetField(228005002, this.GetXField(controlno + 1, thisMult));
            this.SetField(228005003, "IB");
            this.SetField(228005004, this.GetField(controlno + 4, thisMult));
            this.SetField(228005006, this.GetField(controlno + 6, thisMult));
            if (this.FormExist(225))
                this.SumLinkedForms(225, 228);
        }
    }

    public void UpdateOneRow(long controlNo, double lastTotalNo, double lastTotalKr)
    {
        // The remaining share count never goes below 0.
        this.SetField(controlNo - 3, CTMath.PosValue(lastTotalNo + this.GetField(controlNo - 4))); // Total antal andelar kvar

        if (this.IsSold(controlNo, lastTotalNo))
        {
            // The sold share of cost is the average cost times the negative change, rounded down,
            // e.g. 10000 kr / 100 shares * -20 gives -2000.
            this.SetField(controlNo - 2, CTMath.RoundDown((lastTotalKr / lastTotalNo) * this.GetField(controlNo - 4))); // Beskattningsbar vinst/förlust
        }

        // Adding the negative sale amount reduces the remaining cost. The result is clamped at 0.
        this.SetField(controlNo - 1, CTMath.PosValue(lastTotalKr + this.GetField(controlNo - 2))); // Total kvarvarande anskaffningsutgift
        // With no shares left, the average is set to 0 instead of dividing by zero.
        if (this.GetField(controlNo - 3) > 0)
        {
            this.SetField(controlNo, CTMath.PosValue(this.GetField(controlNo - 1) / this.GetField(controlNo - 3))); // Snittpris per andel
        }
        else
            this.SetField(controlNo, 0);
    }

    /// <summary>
    /// Comparison is case-insensitive, and an empty action is valid.
    /// </summary>
    public static bool ValidAction(string action)
    {
        string a = action.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
        /// Omsätt: Förs/F, abb F, blan Fö, KP1050 F, skq no1 F
        /// KBBSK17 utnyttjat 9 tecken för ordet (FÖRS)
        if (a == "K" || a == "KÖP" || a == "F" || a == "FÖRS" || a == "FÖ")
        {
            return true;
        }
        // Om action är "IB" eller "SPLIT" eller "S" SPLIT, "N" Nyemmision, "NE" Nyemmision, "F" Fondemmision, "FE" Fondemmision, 
        // "OS: Omstampning och sammanslagning av aktier","UTD: Utdelning", "FÖRM: förmögenhetsöverlåtelse, INL: Inlösen", "IR över 144 C", "GÅVA", "ARV" eller tom
        if (a == "IB" || a == "SPLIT" || a == "S" || a == "N" || a == "NE" || a == "F" || a == "FE" || a == "OS" || a == "UTD" ||
            a== "FÖRM" || a == "INL" || a == "IR" || a == "GÅVA" || a == "ARV" || a == "BYTE" || a == "KONV" || a == "BLAN"  || a == "ÖVR" || a.Length == 0)
        {
            return true;
        }
        return false;
    }

}
