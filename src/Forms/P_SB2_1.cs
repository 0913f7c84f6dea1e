/*
 * Sums two columns of 23 amount fields into 542000075 and 542000076. SetAndel derives 542000078
 * and 542000079 from those sums with the shared percent 542000077. Four check boxes form a group:
 * the first choice is silent, later changes ask Yes/No/Cancel, Yes clears the form 102 field tied
 * to the previous box, and Cancel restores that box. When a box choice is accepted, or either
 * derived field changes, and instance 1 of form 102 exists, a form object for it is created and
 * its PreProcessForm and SumAll are run.
 */
using System;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreMainForm;
using CoreSharedResources.Dialogs;

namespace Forms
{
    public class P_SB2_1 : WinSkattFormWorksheet
    {

        /// <summary>
        /// False until a box of the group is found checked on load or clicked; while false, no
        /// dialog is shown.
        /// </summary>
        bool ChangeAvdragsTyp;
        /// <summary>
        /// Box in effect before the current click, used for Cancel and for the field to clear in
        /// form 102.
        /// </summary>
        long LastClickedControlNo;

        public P_SB2_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // If several boxes are checked, the later test wins, so 542000095 takes precedence.
            if ((IsXSet(542000090) ))
            {
                ChangeAvdragsTyp = true;
                LastClickedControlNo = 542000090;
            }
            if ((IsXSet(542000091)))
            {
                ChangeAvdragsTyp = true;
                LastClickedControlNo = 542000091;
            }
            if ((IsXSet(542000092)))
            {
                ChangeAvdragsTyp = true;
                LastClickedControlNo = 542000092;
            }
            if ((IsXSet(542000095)))
            {
                ChangeAvdragsTyp = true;
                LastClickedControlNo = 542000095;
            }
            // Control 542000889 is disabled unless GetMainForm returns 102.
            if (GetMainForm() != 102)
            {
                EnableControl(542000889, false);
            }
            // Each derived share gets its own context menu.
            InitializePopupMenu(542000078);
            InitializePopupMenu(542000079);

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
                // Any amount in either column, or either column total, triggers SumAll. Values
                // typed into 542000075 or 542000076 are replaced by the recomputed sums.
                case 542000007:
                case 542000010:
                case 542000013:
                case 542000016:
                case 542000019:
                case 542000022:
                case 542000025:
                case 542000028:
                case 542000031:
                case 542000034:
                case 542000037:
                case 542000040:
                case 542000043:
                case 542000046:
                case 542000049:
                case 542000052:
                case 542000055:
                case 542000058:
                case 542000061:
                case 542000064:
                case 542000067:
                case 542000070:
                case 542000073:
                case 542000008:
                case 542000011:
                case 542000014:
                case 542000017:
                case 542000020:
                case 542000023:
                case 542000026:
                case 542000029:
                case 542000032:
                case 542000035:
                case 542000038:
                case 542000041:
                case 542000044:
                case 542000047:
                case 542000050:
                case 542000053:
                case 542000056:
                case 542000059:
                case 542000062:
                case 542000065:
                case 542000068:
                case 542000071:
                case 542000074:
                case 542000075:
                case 542000076:
                    {
                        SumAll();
                        break;
                    }
                case 542000077:
                    {
                        // The shared percent is checked before SumAll so both shares use the
                        // checked value.
                        CheckPercent(542000077);
                        SumAll();
                        break;
                    }
                case 542000090:
                case 542000091:
                case 542000092:
                case 542000095:
                    {
                        // Yes is the default, so the silent first choice proceeds as if accepted.
                        QuickMessage.ReturnValue tmp = QuickMessage.ReturnValue.Yes;
                        if (ChangeAvdragsTyp)
                        {
                            tmp = QuickMessage.Show("Du håller på att byta avdragstyp.\nVill du ta bort redan överförda värden?", "", QuickMessage.Type.YesNoCancel, QuickMessage.Image.Question);
                        }

                        // On Cancel the previous box is toggled back; Yes and No both accept the
                        // new box.
                        if (tmp != QuickMessage.ReturnValue.Cancel)
                        {
                            ToggleCheckBoxStatus(controlNo, 542000090, 542000091, 542000092, 542000095);


                            if (FormExist(102, 1))
                            {
                                // Only Yes clears the field tied to the previous box: 542000095
                                // maps to 102000014, 542000090 to 102000016, 542000092 to
                                // 102000018 and 542000091 to 102000709. No keeps the values but
                                // still recalculates form 102.
                                if (tmp == QuickMessage.ReturnValue.Yes)
                                {
                                    if (LastClickedControlNo == 542000095)
                                    {
                                        SetField(102000014, null, 1);
                                    }
                                    if (LastClickedControlNo == 542000090)
                                    {
                                        SetField(102000016, null, 1);
                                    }
                                    if (LastClickedControlNo == 542000092)
                                    {
                                        SetField(102000018, null, 1);
                                    }
                                    if (LastClickedControlNo == 542000091)
                                    {
                                        SetField(102000709, null, 1);
                                    }
                                }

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
                            ToggleCheckBoxStatus(LastClickedControlNo, 542000090, 542000091, 542000092, 542000095);
                        }
                        // Set on every path, so each later change asks first.
                        ChangeAvdragsTyp = true;
                        break;
                    }
                case 542000093:
                case 542000094:
                    {
                        // A separate pair toggled together; it affects neither the sums nor form
                        // 102.
                        ToggleCheckBoxStatus(controlNo, 542000093, 542000094);
                        break;
                    }
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            // Each share turns its automatic value back on independently: the flag is cleared and
            // the share is recomputed from its own column total.
            if ((controlNo == 542000078))
            {
                SetUserChangedField(controlNo, false);
                SetAndel(542000078, 542000075, 542000077, GetMultNo());
            }
            else if ((controlNo == 542000079))
            {
                SetUserChangedField(controlNo, false);
                SetAndel(542000079, 542000076, 542000077, GetMultNo());
            }
            else
            {
                ProcessRightMouseButtonDown_External(controlNo, choice, this);
            }
            return 0;
        }


        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            string[] popUpContextMenu = null;

            // Both share fields get a menu, worded by whether that field was overridden; other
            // controls get null.
            if ((controlNo == 542000078) || (controlNo == 542000079))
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

            // Both shares are saved before recalculation so form 102 is recalculated when either
            // changes.
            var RadForAvdragForFastigheter = GetField(542000078);
            var RadForAvdragForFastigheter1 = GetField(542000079);


            // First column; neither total field is among the inputs.
            SetField(542000075, SumFields(542000007, 542000010, 542000013, 542000016, 542000019,
                542000025, 542000022, 542000028,
                542000031, 542000034, 542000037, 542000040, 542000043, 542000046, 542000049, 542000052,
                542000055, 542000058, 542000061, 542000064, 542000067,
                542000070, 542000073));
            SetAndel(542000078, 542000075, 542000077, GetMultNo());

            // Second column, summed the same way into 542000076.
            SetField(542000076, SumFields(542000008, 542000011, 542000014, 542000017, 542000020, 542000023, 542000029, 542000026, 542000032,
                542000035, 542000038, 542000041, 542000044, 542000047, 542000050, 542000053, 542000056, 542000059, 542000062, 542000065, 542000068,
                542000071, 542000074));
            SetAndel(542000079, 542000076, 542000077, GetMultNo());


            // The check uses the same instance 1 of form 102 that is fetched.
            if (FormExist(102, 1))
            {
                if (RadForAvdragForFastigheter != GetField(542000078) || RadForAvdragForFastigheter1 != GetField(542000079))
                {
                    var form = FormModel.GetForm(102, 1);
                    FormControlEvent folder = (WinSkattFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.CreateTemplateForm(form.GetFirstPageNo(), form.MultNo);
                    folder.PreProcessForm();
                    folder.SumAll();
                }
            }


        }
    }
}
