using CommonWinSkattFunctions;
using CoreWarningManager;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Printing;

using CoreMainForm;
using CoreFileSerializer;

using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using CoreFormModel;
using WinSkattMainClass;

using CoreInfo;
using CoreTableModel;
using CoreUtilities;
using Microsoft.Win32;
using WinSkatt;


namespace Forms
{
    /// <summary>
    /// Preprinted form implements IForm.ProcessControl, IForm.PostProcessForm and IForm.PreProcessForm, which are methods
    /// that are called as the user changes the contents in the form.
    /// IForm.ProcessControl is called after the contents in a PreProcessControl control has been modified by the user (ie. onblur).
    /// A control is "PreProcessControl" if IsPreProcessControl() returns true. Normally, it's an editable control with links to 
    /// other controls and/or forms. IForm.PostProcessForm is called if the user has modified some contents in any PreProcessControl control in 
    /// any FormControl.
    /// IForm.ProcessRightMouseButtonDown is connected to a right mouse click event (Ctrl Shift LeftButton).
    /// IForm.PreProcessForm is called when the form is loaded into the table model, but AFTER IForm.ProcessControl and IForm.PostProcessPreprinted 
    /// has been called, with all  PreProcessControl controls temporarily marked as "not changed" and all mandatory fields temporarily 
    /// marked as "not have to be filled in". This means that all calculations and error checking on individual fields etc. should 
    /// be placed in IForm.ProcessControl. All calculations involving more than one field and error checking on more than one field etc.
    /// should be placed in IForm.PostProcessPreprinted. IForm.PreProcessForm can beused to make necessary change/modifications in tables,
    /// compare values with values in tables, make sure that "no change" really means "no change" etc, all of which may be difficult to do in 
    /// IForm.PostProcessForm, since PostProcessPreprinted is only called as the user has made some changes.
    /// 
    /// Of course it is acceptable only to use IForm.ProcessControl, as the Preprinted form will be updated through the data binding interfaces in
    /// FRExFormControl. This means that in most cases ProcessControl is all that is needed. It's simpler and easier to work with and yields pretty much
    /// the same result as using all three.
    /// </summary>
    public class P_BBLS_2 : P_BBLS
    {


        /// <summary>
        /// Constructor used when instance is created.
        /// </summary>
        public P_BBLS_2(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }


        /// <summary>
        /// Called by WinSkattFormWorksheet just before an actual worksheet is printed or exited.
        /// Should be overridden (if needed) in the derived class which hides the actual worksheet.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Values from the main forms are fetched before the page is recalculated, so
            // Updatepage2 works on current data.
            GetValuesFromMainForms();
            Updatepage2();
            return 0;
        }

        /// <summary>
        /// Called by WinSkattFormWorksheet just after an actual worksheet is printed or exited.
        /// Should be overridden (if needed) in the derived class which hides the actual worksheet.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }


        /// <summary>
        /// Called by WinSkattFormWorksheet just after the contents in a control has been changed and tabbed out from, only if the control is a PreProcessControl.
        /// </summary>
        /// <param name="controlNo">The control that has been changed and a PreProcessControl.</param>
        public override int ProcessControl(long controlNo)
        {

            base.ProcessControl(controlNo);

            switch (controlNo)
            {

                case 660005001:
                case 660005002:
                case 660005004:
                case 660005005:
                case 660005007:
                case 660005008:
                case 660005009:
                case 660005017:
                case 660005018:
                case 660005038:
                case 660005039:
                case 660005041:
                case 660005042:
                    // These inputs recalculate the page without setting the user-changed mark.
                    Updatepage2();
                    break;

                case 660005003:
                case 660005011:
                case 660005012:
                case 660005014:
                case 660005015:
                case 660005020:
                case 660005021:
                case 660005023:
                case 660005024:
                case 660005026:
                case 660005027:
                case 660005029:
                case 660005030:
                case 660005032:
                case 660005033:
                case 660005035:
                case 660005036:
                case 660005060:
                case 660005061:
                case 660005062:
                case 660005063:
                    // Fields in this group are flagged as changed by the user before the page is
                    // recalculated.
                    SetUserChangedField(controlNo, true);
                    Updatepage2();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Called by WinSkattFormWorksheet when the right mouse button is clicked.
        /// </summary>
        /// <param name="controlNo">The control number (given as FieldNo + constant) uniquely defining the field in which the user has clicked.</param>
        /// <param name="choice">The position (x, or 0xy or 0xyz) in the popup menu the user has clicked.</param>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // A right-click is handled exactly like a button click on the same control.
            ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
