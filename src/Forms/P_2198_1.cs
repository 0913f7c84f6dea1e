/*
 * Handles the first page of a transaction worksheet built on P_2198, in which each row has eight
 * fields. Before the page is shown, it sets the year, copies the number of a connected form into
 * 228000180 when there is one, refreshes the opening values through UpdateIB, and recalculates the
 * first row. When a field changes, its field number modulo 8 picks the column rule: ditto copying,
 * a date check, validation and expansion of the action code, and sign correction of amounts by
 * action. Every rule that can change a value ends by recalculating the row through ProcessOneRow.
 * Right-click actions go to the shared worksheet handler, and UpdateIB runs again afterwards.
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
    ///<summary>Class for form 2198B 1. (blankett K2)</summary>
    public class P_2198_1:P_2198
    {
            
        ///<summary>Create a new instance of class for form 2198B 1.</summary>
        public P_2198_1(long pageNo, long multNo):base(pageNo,multNo)
        { }


        ///<summary>Run this code BEFORE the form is shown</summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SetBeskattningsAr(228000500);
            // A return value of "-1" means no connected form, and in that case 228000180 keeps
            // whatever it held.
            string blankettnr = GetInfoIfConnectedToKblankett(225000003);
            if (blankettnr != "-1")
            {
                SetField(228000180, blankettnr);
            }
            UpdateIB();
            // 228000008 is the last control of the first row. Passing it recalculates that row
            // before display.
            ProcessOneRow(228000008);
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
            int result = base.ProcessControl(controlNo);
            long fieldNo = MainForm.ControlNoToFieldNo(controlNo);

            // Fields 180 and 888 skip the row rules and return the base method's result. All other
            // fields return 0.
            if (fieldNo == 180 || fieldNo == 888)
                return result;
            else
            {
                // Each row is eight fields, with the last at a multiple of 8. The offsets below
                // move any column to that last control, for example a column-5 field plus 3 or a
                // column-4 field plus 4.
                switch (fieldNo % 8)
                {
                    case 1:
                        // Typing a quote mark or "+" in the first column copies the value from 8
                        // controls earlier, which is the previous row. The first row has no row
                        // above it, so it is excluded by the check that the control is above
                        // 228000008.
                        if (controlNo > 228000008 && (GetXField(controlNo) == "\"" || GetXField(controlNo) == "+"))
                            SetField(controlNo, GetXField(controlNo - 8));
                        break;

                    case 2:
                        CheckDate(controlNo);
                        break;

                    case 3:
                        // Action codes are compared in invariant upper case, so "k" and "K" both
                        // expand to "Köp", and "fö" expands to "Förs".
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
                    // The action is in column 3, one control back. A purchase with a negative
                    // amount is made positive, for example -500 becomes 500.
                    if (GetXField(controlNo - 1).ToUpper(System.Globalization.CultureInfo.InvariantCulture)== "KÖP"   && GetField(controlNo) < 0)
                        {
                            QuickMessage.Show("Eftersom transaktionen är ett 'Köp' kommer programmet att korrigera värdet så att det redovisas positivt.", QuickMessage.Image.Error);
                            this.SetField(controlNo, CTMath.AbsValue(GetField(controlNo)));
                        }
                        

                        // A sale with a positive amount is negated, for example 500 becomes -500.
                        // Negative amounts and other actions are left as entered.
                        if (GetXField(controlNo - 1).ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "FÖRS" && GetField(controlNo) > 0)
                        {
                            QuickMessage.Show("Transaktionen avser en försäljning därför kommer värdet att korrigeras till negativt.", QuickMessage.Image.Error);                            
                            this.SetField(controlNo, -GetField(controlNo));
                        }
                        ProcessOneRow(controlNo + 4);
                        break;

                    case 5:
                        ProcessOneRow(controlNo + 3);
                        break;

                    case 6:
                        // Column 6 applies the same sign rules, reading the action three controls
                        // back in column 3, and then recalculates the row through its last
                        // control.
                        if (GetXField(controlNo - 3).ToUpper(System.Globalization.CultureInfo.InvariantCulture)== "KÖP"   && GetField(controlNo) < 0)
                        {
                            QuickMessage.Show("Eftersom transaktionen är ett 'Köp' kommer programmet att korrigera värdet så att det redovisas positivt.", QuickMessage.Image.Error);
                            this.SetField(controlNo, CTMath.AbsValue(GetField(controlNo)));
                        }
                        

                        if (GetXField(controlNo - 3).ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "FÖRS" && GetField(controlNo) > 0)
                        {
                            QuickMessage.Show("Transaktionen avser en försäljning därför kommer värdet att korrigeras till negativt.", QuickMessage.Image.Error);
                            this.SetField(controlNo, -GetField(controlNo));
                        }
                        ProcessOneRow(controlNo + 2);
                        break;

                    case 7:
                        ProcessOneRow(controlNo + 1);
                        break;

                    case 0:
                        ProcessOneRow(controlNo);
                        break;
                }
            }
            return 0;
        }

        ///<summary>Run this code when the button is clicked.</summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            // A control number of 0 skips both the shared handler and the refresh of the opening
            // values.
            if (controlNo != 0)
            {
                CommonWinSkattFunctions.WinSkattFormWorksheet.ProcessRightMouseButtonDown_External(controlNo, choice, this);

                // The right-click action can change rows, so the opening values are refreshed
                // afterwards.
                UpdateIB();
            }

            return 0;
        }
    }
}
