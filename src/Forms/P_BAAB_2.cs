/*
 * Keeps a running per-name ledger on a form of 27 rows, each eight controls wide: name, date,
 * transaction code, quantity, running quantity, amount, running amount and average. Consecutive
 * rows with the same name form a chain, and each row carries the previous row's running totals
 * forward. ProcessControl checks an edited cell according to its column, then hands the row's last
 * control to ProcessOneRow. ProcessOneRow walks down the chain and calls UpdateOneRow, which
 * derives the totals and the average. The transaction column has a context menu whose labels come
 * from ProcessDynamicContextPopUpMenuItems; ProcessRightMouseButtonDown writes the chosen code and
 * runs ProcessControl again.
 */
namespace Forms
{
    using System;
    using System.Globalization;
    using System.Windows;
    using System.Windows.Controls;

    using CoreCommonTypes;

    using CoreMainForm;

    using CorePrintEngine;

    using CoreSharedResources;
    using CoreSharedResources.Dialogs;

    using Forms;
    using ObdeLin;

    public class P_BAAB_2 : P_BAAB
    {
        // ****************************************************************************************
        // ***  CONSTRUCTOR
        // ****************************************************************************************
        public P_BAAB_2(long pageNo, long multNo) : base(pageNo, multNo) { }

        // ****************************************************************************************
        // ***  PreProcessForm
        // ****************************************************************************************
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // The trailing array holds the eight control numbers of the last row, 547005209
            // through 547005216.
            InitializePopupMenu(-8L, 27L, ToArray("Infoga rad", "Ta bort rad"), new long[] { 547005216, 547005215, 547005214, 547005213, 547005212, 547005211, 547005210, 547005209 });
            UpdateIB();
            // Recomputes the first row and every following row that carries the same name, so the
            // totals shown are consistent before any edit.
            ProcessOneRow(547005008L);
            // Stepping by 8 from 547005003 to 547005211 reaches the transaction cell of each of
            // the 27 rows. Each one gets the context menu that ProcessRightMouseButtonDown
            // handles.
            for (long i = 547005003; i <= 547005211; i = i + 8)
            {
                InitializePopupMenu(i);
            }
            return 0;
        }

        // ****************************************************************************************
        // ***  PostProcessForm
        // ****************************************************************************************
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            // The base post-processing runs first, so UpdateAnskaffVarde is the last step before
            // the form is left.
            UpdateAnskaffVarde();
            return 0;
        }

        // ****************************************************************************************
        // ***  ProcessControl
        // ****************************************************************************************
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            if (controlNo == 547005501) return 0; // SumRow does not need to be calculated

            // The column within an eight-wide row selects the case. Judging by the offsets below,
            // 1 is the name, 2 the date, 3 the transaction code, 4 the quantity, 5 the running
            // quantity, 6 the amount, 7 the running amount and 0 the average at the row's end.
            // Each case adds the distance to that end control before calling ProcessOneRow.
            long fieldNo = MainForm.ControlNoToFieldNo(controlNo) % 8;
            switch (fieldNo)
            {
                case 1:
                    {
                        // A ditto mark (" or +) in any row but the first copies the name from the
                        // same column one row up, at controlNo - 8. For example, typing + in
                        // 547005009 copies the name in 547005001.
                        if (controlNo > 547005008 && (GetXField(controlNo) == "\"" || GetXField(controlNo) == "+"))
                            SetField(controlNo, GetXField(controlNo - 8));
                        // The row is recomputed even without a ditto mark, because a changed name
                        // can join or split a chain of same-named rows.
                        ProcessOneRow(controlNo + 7);
                    }
                    break;
                case 2:
                    {
                        CheckDate(controlNo, 0);
                    }
                    break;
                case 3:
                    {
                        // An unknown code only triggers a warning. The text stays in the field and
                        // the row is not recomputed here.
                        if (!ValidAction(GetXField(controlNo)))
                            QuickMessage.Show("Felaktig händelse", QuickMessage.Image.WARNING);
                        // Only the single letter K is expanded. Case 4 and case 6 test the full
                        // word KÖP, so the expansion lets a K entry take part in those sign
                        // checks.
                        if (GetXField(controlNo).ToUpper(CultureInfo.InvariantCulture) == "K")
                            SetField(controlNo, "Köp");
                    }
                    break;
                case 4:
                    {
                        // The transaction code sits one control to the left of the quantity. A
                        // purchase is forced positive and a sale negative, and only the full words
                        // Köp and Förs trigger this. The comparison is made in upper case, so KÖP
                        // matches Köp under the invariant culture.
                        if (GetXField(controlNo-1).ToUpper(CultureInfo.InvariantCulture) == "KÖP" && GetField(controlNo) < 0)
                        {
                            QuickMessage.Show("Eftersom transaktionen är ett 'Köp' kommer WinSkatt att korrigera värdet så att det redovisas positivt.", QuickMessage.Image.WARNING);
                            SetField(controlNo, CTMath.AbsValue(GetField(controlNo)));
                        }
                        if (GetXField(controlNo-1).ToUpper(CultureInfo.InvariantCulture) == "FÖRS" && GetField(controlNo) > 0)
                        {
                            QuickMessage.Show("Eftersom transaktionen är en 'Försäljning' kommer WinSkatt att korrigera värdet så att det redovisas negativt.", QuickMessage.Image.WARNING);
                            SetField(controlNo, -GetField(controlNo));
                        }
                        // The recomputation runs after the sign correction, so the running totals
                        // use the corrected quantity.
                        ProcessOneRow(controlNo + 4);
                    }
                    break;
                case 5:
                    {
                        ProcessOneRow(controlNo + 3);
                    }
                    break;
                case 6:
                    {
                        // The same sign rule as for the quantity is applied to the amount. Here
                        // the transaction code is three controls to the left.
                        if (GetXField(controlNo-3).ToUpper(CultureInfo.InvariantCulture) == "KÖP" && GetField(controlNo) < 0)
                        {
                            QuickMessage.Show("Eftersom transaktionen är ett 'Köp' kommer WinSkatt att korrigera värdet så att det redovisas positivt.", QuickMessage.Image.WARNING);
                            SetField(controlNo, CTMath.AbsValue(GetField(controlNo)));
                        }
                        if (GetXField(controlNo-3).ToUpper(CultureInfo.InvariantCulture) == "FÖRS" && GetField(controlNo) > 0)
                        {
                            QuickMessage.Show("Eftersom transaktionen är en 'Försäljning' kommer WinSkatt att korrigera värdet så att det redovisas negativt.", QuickMessage.Image.WARNING);
                            SetField(controlNo, -GetField(controlNo));
                        }
                        ProcessOneRow(controlNo + 2);
                    }
                    break;
                case 7:
                    {
                        ProcessOneRow(controlNo + 1);
                    }
                    break;
                case 0:
                    {
                        ProcessOneRow(controlNo);
                    }
                    break;
            }
            return 0;
        }

        // ****************************************************************************************
        // ***  ProcessRightMouseButtonDown
        // ****************************************************************************************
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // The base handler is called before the switch, so it also runs for transaction cells
            // whose menu choice is handled below.
            base.ProcessButtonClicked(controlNo);

            switch (controlNo)
            {
                case 547005003: // Transaktion
                case 547005011: // Transaktion
                case 547005019: // Transaktion
                case 547005027: // Transaktion
                case 547005035: // Transaktion
                case 547005043: // Transaktion
                case 547005051: // Transaktion
                case 547005059: // Transaktion
                case 547005067: // Transaktion
                case 547005075: // Transaktion
                case 547005083: // Transaktion
                case 547005091: // Transaktion
                case 547005099: // Transaktion
                case 547005107: // Transaktion
                case 547005115: // Transaktion
                case 547005123: // Transaktion
                case 547005131: // Transaktion
                case 547005139: // Transaktion
                case 547005147: // Transaktion
                case 547005155: // Transaktion
                case 547005163: // Transaktion
                case 547005171: // Transaktion
                case 547005179: // Transaktion
                case 547005187: // Transaktion
                case 547005195: // Transaktion
                case 547005203: // Transaktion
                case 547005211: // Transaktion
                {                
                    // The choice numbers 1 to 6 follow the order of the labels returned by
                    // ProcessDynamicContextPopUpMenuItems. Any other choice leaves the cell
                    // unchanged.
                    switch (choice)
                    {             
                        case 1:
                        {
                            SetField(controlNo, "IB");
                            // Routing through ProcessControl applies the same checks and
                            // recomputation as when the code is typed in.
                            ProcessControl(controlNo);                        
                        }
                        break;
                        case 2:
                        {
                            SetField(controlNo, "Köp");
                            ProcessControl(controlNo);                        
                        }
                        break;
                        case 3:
                        {
                            SetField(controlNo, "Förs");
                            ProcessControl(controlNo);                        
                        }
                        break;
                        case 4:
                        {
                            SetField(controlNo, "Split");
                            ProcessControl(controlNo);                        
                        }
                        break;
                        case 5:
                        {
                            SetField(controlNo, "N");
                            ProcessControl(controlNo);                        
                        }
                        break;
                        case 6:
                        {
                            SetField(controlNo, "F");
                            ProcessControl(controlNo);                        
                        }
                        break;
                        default:
                        {
                        }
                        break;
                    }
                }
                break;        
                default:
                {
                    // Every control outside the transaction column goes to the shared worksheet
                    // handler with this form.
                    CommonWinSkattFunctions.WinSkattFormWorksheet.ProcessRightMouseButtonDown_External(controlNo, choice, this);
                }
                break; 
            }
            return 0;		
        }

        // ****************************************************************************************
        // ***  ProcessDynamicContextPopUpMenuItems
        // ****************************************************************************************
        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            string[] dynamicMenu = null;

            switch (controlNo)
            {
                case 547005003: // Transaktion
                case 547005011: // Transaktion
                case 547005019: // Transaktion
                case 547005027: // Transaktion
                case 547005035: // Transaktion
                case 547005043: // Transaktion
                case 547005051: // Transaktion
                case 547005059: // Transaktion
                case 547005067: // Transaktion
                case 547005075: // Transaktion
                case 547005083: // Transaktion
                case 547005091: // Transaktion
                case 547005099: // Transaktion
                case 547005107: // Transaktion
                case 547005115: // Transaktion
                case 547005123: // Transaktion
                case 547005131: // Transaktion
                case 547005139: // Transaktion
                case 547005147: // Transaktion
                case 547005155: // Transaktion
                case 547005163: // Transaktion
                case 547005171: // Transaktion
                case 547005179: // Transaktion
                case 547005187: // Transaktion
                case 547005195: // Transaktion
                case 547005203: // Transaktion
                case 547005211: // Transaktion
                {
                    // The position of each label fixes the choice number that
                    // ProcessRightMouseButtonDown receives. Reordering the labels here means
                    // reordering its cases as well.
                    dynamicMenu = new string[]{
                                       "IB - Ingående balans",
                                       "Köp",
                                       "Förs - Försäljning",
                                       "Split",
                                       "N - Nyemission",
                                       "F - Fondemission",
                    };
                }
                break;
                default:
                {
                    // Returns a null object vilket är helt okey.
                }
                break;    
            }
            
            return dynamicMenu;
        }
        
        // ****************************************************************************************
        // ***  Extended methods
        // ****************************************************************************************
        
        // ****************************************************************************************
        // ***  ProcessOneRow
        // ****************************************************************************************        
        public void ProcessOneRow(long controlNo)
        {
            string s;
            string current   = GetXField(controlNo-7); // Objektets namn i nuvarande rad
            double lastTotNo = 0;                      // Antal i föregående rad
            double lastTotKr = 0;                      // Kr i föregående rad
            long firstRow    = 547005008;            // First follow row
            long lastRow     = 547005216;            // Last follow row
            
            // A row with an empty name is skipped, and so are the rows after it.
            if (current.Length > 0)
            {
                // The first row has no row above it, so it always starts from zero totals.
                if (controlNo > firstRow)
                {
                    s = GetXField(controlNo-15); // Ovanstående raders namn

                    // A name that differs from the row above starts a new chain at zero.
                    if (s == current) // Objektets namn i nuvarande rad är detsamma som objektets namn i ovanstående rad
                    {                                
                        lastTotNo = GetField(controlNo-11);
                        lastTotKr = GetField(controlNo-9);
                    }
                }

                UpdateOneRow(controlNo, lastTotNo, lastTotKr);

                if (controlNo < lastRow)                    
                {
                    // After the step forward, the offsets 11 and 9 point at the running totals of
                    // the row that was just updated. For example, after updating 547005008 the
                    // next row 547005016 reads 547005005 and 547005007.
                    controlNo = controlNo + 8;
                    s = GetXField(controlNo-7);   // Controlling next name
                    // The walk stops at the first row with another name. Later rows cannot depend
                    // on this chain unless they are adjacent to it.
                    while (s == current && controlNo < lastRow)
                    {                       
                        lastTotNo = GetField(controlNo-11);
                        lastTotKr = GetField(controlNo-9);
                        UpdateOneRow(controlNo, lastTotNo, lastTotKr);
                        controlNo = controlNo + 8;
                        s = GetXField(controlNo-7);   // Controlling next name
                    }
                }

                // The last row is only recomputed here when the row above it has the same name,
                // whether the walk reached it or the edit was made on the last row itself.
                if (controlNo == lastRow && GetXField(controlNo-7) == current && GetXField(controlNo-15) == current)   
                {
                    lastTotNo = GetField(controlNo-11);
                    lastTotKr = GetField(controlNo-9);
                    UpdateOneRow(controlNo, lastTotNo, lastTotKr);
                }
            }
        }

        // ****************************************************************************************
        // ***  UpdateOneRow
        // ****************************************************************************************
        public void UpdateOneRow(long controlNo, double lastTotalNo, double lastTotalKr)
        {
            // The order of these steps matters. The running quantity is set first. A sale may then
            // overwrite the amount, the running amount adds that new amount, and the average reads
            // both freshly written totals.
            SetField(controlNo-3, CTMath.PosValue(lastTotalNo + GetField(controlNo-4)));

            // On a sale, the typed amount is replaced by the carried average cost times the
            // negative quantity. For example, with 100 held at 5000 kr, selling -40 gives 5000 /
            // 100 × -40 = -2000. The running amount becomes 3000, the running quantity 60 and the
            // average 50. IsSold requires lastTotalNo > 0, so this division never divides by zero.
            if (IsSold(controlNo, lastTotalNo))
                SetField(controlNo-2, CTMath.RoundDown(lastTotalKr / lastTotalNo * GetField(controlNo-4)));
            
            SetField(controlNo-1, CTMath.PosValue(lastTotalKr + GetField(controlNo-2)));
            
            // A running quantity of zero or less sets the average to 0 instead of dividing by it.
            if (GetField(controlNo-3) > 0)
                SetField(controlNo, CTMath.PosValue(GetField(controlNo-1) / GetField(controlNo-3)));
            else
                SetField(controlNo, 0);
        }

        // ****************************************************************************************
        // ***  ValidAction
        // ****************************************************************************************
        public bool ValidAction(string s)
        {
            // Matching ignores case under the invariant culture. A null argument would throw here.
            s = s.ToUpper(CultureInfo.InvariantCulture);
            
            if (s == "K" || s == "KÖP" || s == "F" || s == "FÖRS")
                return true;
            // An empty code is accepted, so a row without a transaction passes without a warning.
            if (s == "IB" || s == "SPLIT" || s == "N" || s == "F" || s.Length == 0)
                return true;
            return false;        
        }
        
        // ****************************************************************************************
        // ***  IsSold
        // ****************************************************************************************
        public bool IsSold(long controlNo, double lastTotalNo)
        {
            // The transaction code lies 5 controls before the row's end. Förs, the single letter F
            // and an empty code are all candidates for a sale.
            string column1 = GetXField(controlNo-5).ToUpper(CultureInfo.InvariantCulture);
            if (column1 == "FÖRS" || column1 == "F" || column1.Length == 0)
            {
                // A row counts as a sale only when its quantity is negative and the chain above it
                // still holds a positive quantity. For example, an empty code with -10 after a
                // carried 50 is a sale, while -10 at the start of a chain is not.
                if (GetField(controlNo-4) < 0 && lastTotalNo > 0)
                    return true;
            }
            return false;           
        }
        
    }
}
