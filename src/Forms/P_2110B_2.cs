/*
 * Recomputes a chain of derived fields from the user's inputs: two subtractions, two optional
 * divisions, two copies, two products and two sums. SumAll runs once before the form is shown and
 * again whenever one of its input controls changes, so the derived fields never lag behind their
 * inputs. The steps must stay in order, because each line reads fields written by the lines before
 * it, starting with 208005012.
 */
using System.Windows;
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
    ///<summary>Class for form 2110 B 1.</summary>
    public class P_2110B_2:CommonWinSkattFunctions.WinSkattFormWorksheet
    {
            
        ///<summary>Create a new instance of class for form 2110 B 1.</summary>
        public P_2110B_2(long pageNo, long multNo):base(pageNo,multNo)
        { }


        ///<summary>Run this code BEFORE the form is shown</summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SumAll();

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
            base.ProcessControl(controlNo);

            // The listed controls are exactly the fields SumAll reads, so only edits that can
            // change a derived field trigger a recalculation.
            switch (controlNo)
            {
                case 208005001:
                case 208005010:
                case 208005011:
                case 208005014:
                case 208005020:
                case 208005021:
                case 208005024:
                case 208005030:
                case 208005031:
                case 208005033:
                case 208005034:
                case 208005040:
                case 208005041:
                case 208005043:
                case 208005044:
                    SumAll();
                    break;
                default:
                    break;
            }
            // The method returns 0 whatever the control or outcome, so callers never see the
            // "something is wrong" code.
            return 0;
        }  /*ProcessControl*/

        ///<summary>Run this code when the button is clicked.</summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }

        /// <summary>Summerar.</summary>
        public override void SumAll()
        {
            // For example, with 1000, 200 and 100 in the three input fields, 208005012 becomes
            // 1000 - 200 - 100 = 700.
            SetField(208005012, GetField(208005001, null) - GetField(208005010, null) - GetField(208005011, null));
            // A zero divisor makes the method copy the undivided value instead of dividing by
            // zero. For example, 700 / 2 gives 350, while 700 with a divisor of 0 stays 700.
            if (GetField(208005014, null) != 0)
            {
                SetField(208005013, GetField(208005012, null) / GetField(208005014, null));
            }
            else SetField(208005013, GetField(208005012, null));
            
            // This line reads 208005012, which was just written, so it must come after the first
            // block. It repeats the same pattern with its own deductions and divisor.
            SetField(208005022, GetField(208005012, null) - GetField(208005020, null) - GetField(208005021, null));
            if (GetField(208005024, null) != 0)
            {
                SetField(208005023, GetField(208005022, null) / GetField(208005024, null));
            }
            else SetField(208005023, GetField(208005022, null));

            // 208005030 is overwritten here on every run. Because it is also in ProcessControl's
            // list, an edit to it starts SumAll, which replaces the edit with 208005013.
            SetField(208005030, GetField(208005013, null));
            // Continuing the example, 350 multiplied by a factor of 3 in 208005031 gives 1050.
            SetField(208005032, GetField(208005030, null) * GetField(208005031, null));
            // The product is added to two further input amounts. The same three steps repeat below
            // for the second column, fed by 208005023.
            SetField(208005035, GetField(208005032, null) + GetField(208005033, null) + GetField(208005034, null));

            SetField(208005040, GetField(208005023, null));
            SetField(208005042, GetField(208005040, null) * GetField(208005041, null));
            SetField(208005045, GetField(208005042, null) + GetField(208005043, null) + GetField(208005044, null));
        }

    }
}
