/*
 * Handles the second page of the eight-field-per-row transaction worksheet built on P_2198, using
 * the same column rules as the first page. Before the page is shown, it writes the person number,
 * refreshes the opening values with UpdateIB_OnPage2, and recalculates the first row, whose last
 * control is 228005008. Unlike the first page, no field numbers are exempt from the row rules, and
 * the base method's return value is ignored. Right-click actions go to the shared handler,
 * followed by a page-2 refresh of the opening values.
 */
using System;
using System.Windows;
using System.Data;
using System.Data.SqlClient;
using CoreMainForm;
using CoreMain;
using CoreFormMode;
using CoreFormModel;
using CoreCommonTypes;
using CommonWinSkattFunctions;
using System.Printing;
using CoreInfo;

using WinSkattMainClass;
using CoreFileSerializer;
using CoreEventManager;
using CoreBotManager;
using CoreCloudManager;
using CoreSharedResources.Dialogs;


namespace Forms 
{
    ///<summary>Class for form 2198B 1. (blankett K3)</summary>
    public class P_2198_2 : P_2198
    {

        ///<summary>Create a new instance of class for form 2198B 1.</summary>
        public P_2198_2(long pageNo, long multNo) :
            base(pageNo, multNo)
        { }


        ///<summary>Run this code BEFORE the form is shown</summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // The person number is taken from the application's basic information each time the
            // page is prepared.
            SetField(228005500, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);
            UpdateIB_OnPage2();
            ProcessOneRow(228005008);
            
            return 0;
        }

        ///<summary>Run this code AFTER the form is shown</summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        ///<summary>
        ///Is executed when the control is exited, if the value of the field has been changed.
        ///Return code:  0 all ok.
        ///              1 something is wrong.
        ///</summary>
        public override int ProcessControl(long controlNo)
        {
            // The base result is discarded here, and the method always returns 0.
            base.ProcessControl(controlNo);
            long fieldNo = MainForm.ControlNoToFieldNo(controlNo);

            // The field number modulo 8 gives the column within an eight-field row. A remainder of
            // 0 marks the row's last control, which all the recalculation calls target.
            switch (fieldNo % 8)
            {
                case 1:
                    // A quote mark or "+" repeats the entry from the row above, 8 controls back.
                    // Rows at or before 228005008 have nothing above them on this page, so they
                    // are skipped.
                    if (controlNo > 228005008 && (GetXField(controlNo) == "\"" || GetXField(controlNo) == "+"))
                        SetField(controlNo, GetXField(controlNo - 8));
                    break;

                case 2:
                    CheckDate(controlNo);
                    break;

                case 3:
                    // An invalid action code only shows a message, and the entry is left as typed.
                    // The abbreviations "K" and "FÖ" are expanded in invariant upper case.
                    if (!ValidAction(GetXField(controlNo)))
                    {
                        QuickMessage.Show("Felaktig händelse", QuickMessage.Image.Error);                        
                    }
                    else
                    if (GetXField(controlNo).ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "K")
                    {
                        this.SetField(controlNo, "Köp");
                    }

                    if (GetXField(controlNo).ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "FÖ")
                    {
                        this.SetField(controlNo, "Förs");
                    }
                    
                    break;
                case 4:
                    // The amount in column 4 is forced positive for "KÖP" and negative for "FÖRS"
                    // before the row is recalculated, for example a sale of 200 becomes -200.
                    if (GetXField(controlNo - 1).ToUpper(System.Globalization.CultureInfo.InvariantCulture)== "KÖP" && GetField(controlNo) < 0)
                    {
                        QuickMessage.Show("Eftersom transaktionen är ett 'Köp' kommer BL Skatt att korrigera värdet så att det redovisas positivt.", QuickMessage.Image.Error);
                        this.SetField(controlNo, CTMath.AbsValue(GetField(controlNo)));
                    }

                    if (GetXField(controlNo - 1).ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "FÖRS" && GetField(controlNo) > 0)
                    {
                        QuickMessage.Show("Eftersom transaktionen är en 'Försäljning' kommer BL Skatt att korrigera värdet så att det redovisas negativt.", QuickMessage.Image.Error);
                        this.SetField(controlNo, -GetField(controlNo));
                    }
                    ProcessOneRow(controlNo + 4);
                    break;

                case 5:
                    ProcessOneRow(controlNo + 3);
                    break;

                case 6:
                    // Column 6 is corrected in the same way, with the action read from column 3
                    // three controls back.
                    if (GetXField(controlNo - 3).ToUpper(System.Globalization.CultureInfo.InvariantCulture)== "KÖP" && GetField(controlNo) < 0)
                    {
                        QuickMessage.Show("Eftersom transaktionen är ett 'Köp' kommer BL Skatt att korrigera värdet så att det redovisas positivt.", QuickMessage.Image.Error);
                        this.SetField(controlNo, CTMath.AbsValue(GetField(controlNo)));
                    }
                        
                    
                    if (GetXField(controlNo - 3).ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "FÖRS" && GetField(controlNo) > 0)
                    {
                        QuickMessage.Show("Eftersom transaktionen är en 'Försäljning' kommer BL Skatt att korrigera värdet så att det redovisas negativt.", QuickMessage.Image.Error);
                        this.SetField(controlNo, -GetField(controlNo));
                    }

                    // Plus 2 moves from column 6 to the row's last control.
                    ProcessOneRow(controlNo + 2);
                    break;

                case 7:
                    ProcessOneRow(controlNo + 1);
                    break;

                case 0:
                    ProcessOneRow(controlNo);
                    break;
            }

            return 0;
        }

        ///<summary>Run this code when the button is clicked.</summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            // A control number of 0 skips the handler and the refresh.
            if (controlNo != 0)
            {
                CommonWinSkattFunctions.WinSkattFormWorksheet.ProcessRightMouseButtonDown_External(controlNo, choice, this);

                // The page-2 variant of the refresh runs because this page has its own opening
                // values.
                UpdateIB_OnPage2();
            }

            return 0;
        }
    }
}
