/*
 * Sums 23 amount fields into 540000075, and SetAndel derives 540000077 from that sum and the
 * percent 540000076. Four check boxes are toggled together as one group. When 540000077 changes or
 * a box choice is accepted, and instance 1 of form 102 exists, a form object for it is created and
 * its PreProcessForm and SumAll are run. Two fields carry state between calls: ChangeAvdragsTyp
 * makes later box changes ask first, and LastClickedControlNo remembers which box is in effect.
 */
using System;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreMainForm;
using CoreSharedResources.Dialogs;

namespace Forms
{
    public class P_SB1_1 : WinSkattFormWorksheet
    {

        /// <summary>
        /// False until a box is found checked on load or clicked, so the first choice switches
        /// without the dialog.
        /// </summary>
        bool ChangeAvdragsTyp;
        /// <summary>
        /// Box in effect before the current click, used to restore it on Cancel and to pick which
        /// form 102 field to clear. Cancel is only offered once ChangeAvdragsTyp is true, and by
        /// then this holds a box number.
        /// </summary>
        long LastClickedControlNo;

        public P_SB1_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            InitializePopupMenu(540000077);
            // If several boxes are checked, the later test wins, so 540000017 takes precedence.
            if ((IsXSet(540000008) ))
            {
                ChangeAvdragsTyp = true;
                LastClickedControlNo = 540000008;
            }
            if ((IsXSet(540000011)))
            {
                ChangeAvdragsTyp = true;
                LastClickedControlNo = 540000011;
            }
            if ((IsXSet(540000014)))
            {
                ChangeAvdragsTyp = true;
                LastClickedControlNo = 540000014;
            }
            if ((IsXSet(540000017)))
            {
                ChangeAvdragsTyp = true;
                LastClickedControlNo = 540000017;
            }
            SumAll();
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 540000007:
                case 540000010:
                case 540000013:
                case 540000016:
                case 540000019:
                case 540000022:
                case 540000025:
                case 540000028:
                case 540000031:
                case 540000034:
                case 540000037:
                case 540000040:
                case 540000043:
                case 540000046:
                case 540000049:
                case 540000052:
                case 540000055:
                case 540000058:
                case 540000061:
                case 540000064:
                case 540000067:
                case 540000070:
                case 540000073:
                case 540000075:
                case 540000077:
                    {
                        SumAll();
                        break;
                    }
                case 540000008:
                case 540000011:
                case 540000014:
                case 540000017:
                    {
                        // Yes is the default, so a first choice with no dialog proceeds as if the
                        // user agreed.
                        QuickMessage.ReturnValue tmp = QuickMessage.ReturnValue.Yes;

                        if (ChangeAvdragsTyp)
                        {
                            tmp = QuickMessage.Show("Du håller på att byta avdragstyp.\nVill du ta bort redan överförda värden?", "", QuickMessage.Type.YesNoCancel, QuickMessage.Image.Question);
                        }

                        // On Cancel the previous box is toggled back; Yes and No both accept the
                        // new box.
                        if (tmp != QuickMessage.ReturnValue.Cancel)
                        {
                            ToggleCheckBoxStatus(controlNo, 540000008, 540000011, 540000014, 540000017);


                            if (FormExist(102, 1))
                            {
                                // Only Yes clears the form 102 field tied to the previous box:
                                // 540000017 maps to 102000014, 540000008 to 102000016, 540000014
                                // to 102000018 and 540000011 to 102000709. No keeps the values,
                                // but form 102 is still recalculated.
                                if (tmp == QuickMessage.ReturnValue.Yes)
                                {
                                    if (LastClickedControlNo == 540000017)
                                    {
                                        SetField(102000014, null, 1);
                                    }
                                    if (LastClickedControlNo == 540000008)
                                    {
                                        SetField(102000016, null, 1);
                                    }
                                    if (LastClickedControlNo == 540000014)
                                    {
                                        SetField(102000018, null, 1);
                                    }
                                    if (LastClickedControlNo == 540000011)
                                    {
                                        SetField(102000709, null, 1);
                                    }
                                }
                                // A form object for instance 1 of form 102 is created so its
                                // PreProcessForm and SumAll run now with the new choice.
                                var form = FormModel.GetForm(102, 1);
                                FormControlEvent folder = (WinSkattFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.CreateTemplateForm(form.GetFirstPageNo(), form.MultNo);
                                folder.PreProcessForm();
                                folder.SumAll();
                            }

                            // Updated only on acceptance, so a later Cancel restores this box.
                            LastClickedControlNo = controlNo;
                        }
                        else
                        {
                           ToggleCheckBoxStatus(LastClickedControlNo, 540000008, 540000011, 540000014, 540000017);
                        }
                        // Set on every path, Cancel included, so each later change in the group
                        // shows the dialog.
                        ChangeAvdragsTyp = true;
                        break;
                    }
                case 540000076:
                    {
                        // The percent is checked before SumAll so SetAndel uses the checked value.
                        CheckPercent(540000076);
                        SumAll();
                        break;
                    }
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            // Right-clicking 540000077 clears its user-changed flag, which makes the menu offer
            // the automatic state again, and recomputes the value at once. Other controls go to
            // the shared handler.
            if ((controlNo == 540000077))
            {
                SetUserChangedField(controlNo, false);
                SetAndel(540000077, 540000075, 540000076, GetMultNo());
            }
            else
            {
                ProcessRightMouseButtonDown_External(controlNo, choice, this);
            }
            return 0;
        }

        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            // Only 540000077 gets a menu, worded by whether the user has overridden the value;
            // other controls get null.
            string[] popUpContextMenu = null;
            if (controlNo == 540000077)
            {
                if (IsUserChangedField(controlNo))
                { 
                    popUpContextMenu = new string[] {   "Koppla på automatiken igen"                        };
                }
                else
                {
                    popUpContextMenu = new string[] { "Automatiken är påslagen..."
                    };
                }

            }
            return popUpContextMenu;
        }

        public override void SumAll()
        {


            // Saved before SetAndel so form 102 is recalculated only when this pass changes
            // 540000077.
            var RadForAvdragForFastigheter = GetField(540000077);

            // The total field 540000075 is not in the list of its own inputs.
            SetField(540000075,
                SumFields(540000007, 540000010, 540000013, 540000016, 540000019, 540000022,  540000025, 540000028,
                    540000031, 540000034, 540000037, 540000040, 540000043, 540000046, 540000049, 540000052,
                     540000055, 540000058, 540000061, 540000064, 540000067,
                     540000070, 540000073));
            SetAndel(540000077, 540000075, 540000076, GetMultNo());

            if (RadForAvdragForFastigheter != GetField(540000077) && FormExist(102, 1))
            {
                var form = FormModel.GetForm(102, 1);
                FormControlEvent folder = (WinSkattFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.CreateTemplateForm(form.GetFirstPageNo(), form.MultNo);
                folder.PreProcessForm();
                folder.SumAll();
            }




        }
    }
}
