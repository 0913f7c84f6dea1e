/*
 * Page handlers for several worksheet forms, each overriding the lifecycle hooks PreProcessForm,
 * PostProcessForm and ProcessControl and calling the base version first. Most handlers read the
 * edited control number and send it to inherited helpers for recalculation, person-number checks,
 * checkbox groups or a range warning. P_4639 keeps one total field that its two page subclasses
 * recompute. Several classes add nothing and only pass events to the base. In every class that
 * overrides the right mouse button press, the press goes to ProcessButtonClicked with the choice
 * argument unused, and each int-returning override returns 0.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreDataBase;
using CoreFormModel;
using CoreSharedResources.Dialogs;
using System;
using System.Drawing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;

namespace Forms
{
    /// <summary>
    /// Page 6 of the P_2707 family; the calculations it triggers are inherited from P_2707.
    /// </summary>
    public class P_2707_6 : P_2707
    {
        public P_2707_6(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            // Base preparation runs before UpdatePage6, so the update sees the fields as the base
            // left them.
            base.PreProcessForm();
            UpdatePage6();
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
            // Three groups of control numbers: the first group reruns UpdatePage6, and the other
            // two recompute one intermediate figure before the page total.
            switch (controlNo)
            {
                case 383025010:
                case 383025011:
                case 383025012:
                case 383025020:
                case 383025021:
                case 383025022:
                    UpdatePage6();
                    break;
                case 383025210:
                case 383025220:
                case 383025230:
                case 383025240:
                case 383025250:
                case 383025260:
                    // The order matters: SumPage6 runs after the intermediate calculation so the
                    // page total includes the value that was just changed.
                    CalculateGemensammaKostnader();
                    SumPage6();
                    break;
                case 383025310:
                case 383025320:
                case 383025330:
                case 383025340:
                case 383025350:
                case 383025360:
                    CalculateGemensammaIntakter();
                    SumPage6();
                    break;
            }
            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            return 0;
        }

        /// <summary>
        /// Only the control number is passed on; the choice argument is ignored here and in every
        /// other class in this file.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }
    }

    /// <summary>
    /// Adds no behaviour of its own; each override forwards to WinSkattFormWorksheet and returns 0.
    /// </summary>
    public class P_4311_1 : WinSkattFormWorksheet
    {
        public P_4311_1(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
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
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }
    }

    /// <summary>
    /// Page 1 of P_4639: checkbox groups and a percentage check on top of the shared total from
    /// P_4639.
    /// </summary>
    public class P_4639_1 : P_4639
    {
        public P_4639_1(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            // P_4639.PreProcessForm already calls SumAll, so the total is computed once in the
            // base pass and once more here.
            base.PreProcessForm();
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

            // For every checkbox case, the clicked control and the full list of its group go to
            // ToggleCheckBoxStatusX. The groups are given explicitly because they are not always
            // consecutive numbers.
            switch (controlNo)
            {
                case 435000020:
                case 435000021:
                case 435000022:
                    ToggleCheckBoxStatusX(controlNo, 435000020, 435000021, 435000022);
                    break;

                case 435000030:
                case 435000031:
                    ToggleCheckBoxStatusX(controlNo, 435000030, 435000031);
                    break;

                case 435000040:
                case 435000041:
                    ToggleCheckBoxStatusX(controlNo, 435000040, 435000041);
                    break;

                // 435000052, 055 and 056 form one group, while 053 and 054 between them form a
                // separate group.
                case 435000052:
                case 435000055:
                case 435000056:
                    ToggleCheckBoxStatusX(controlNo, 435000052, 435000055, 435000056);
                    break;

                case 435000053:
                case 435000054:
                    ToggleCheckBoxStatusX(controlNo, 435000053, 435000054);
                    break;

                case 435000057:
                case 435000058:
                    ToggleCheckBoxStatusX(controlNo, 435000057, 435000058);
                    break;

                case 435000062:
                case 435000063:
                    ToggleCheckBoxStatusX(controlNo, 435000062, 435000063);
                    break;

                case 435000081:
                case 435000091:
                case 435000101:
                    // The three shares are summed whenever any one of them changes. A warning
                    // appears only when the sum is strictly above 100, so 60 + 30 + 10 = 100
                    // passes and 60 + 30 + 20 = 110 warns. The values themselves are left
                    // unchanged.
                    if (SumFields(435000081, 435000091, 435000101) > 100)
                        QuickMessage.Show("Andelarna av total verksamhet överstiger 100 %", "", QuickMessage.Type.Ok, QuickMessage.Image.Warning, false, "");
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }
    }

    /// <summary>
    /// Page 2 of P_4639: person-number checks, checkbox groups, and the row amounts that feed the
    /// shared total.
    /// </summary>
    public class P_4639_2 : P_4639
    {
        public P_4639_2(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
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
                // Person-number fields end in 1 (435005011 to 435005051, step 10), and each one is
                // validated with a second argument of 0.
                case 435005011:
                case 435005021:
                case 435005031:
                case 435005041:
                case 435005051:
                    CheckPersonNumber(controlNo, 0);
                    break;

                case 435005081:
                case 435005082:
                case 435005083:
                    ToggleCheckBoxStatusX(controlNo, 435005081, 435005082, 435005083);
                    break;

                case 435005086:
                case 435005087:
                    ToggleCheckBoxStatusX(controlNo, 435005086, 435005087);
                    break;

                case 435005091:
                case 435005092:
                    ToggleCheckBoxStatusX(controlNo, 435005091, 435005092);
                    break;

                // The amount fields end in 2, one per row. Editing any of them recomputes the
                // total in 435005062 through SumAll.
                case 435005012:
                case 435005022:
                case 435005032:
                case 435005042:
                case 435005052:
                    SumAll();
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }
    }

    /// <summary>
    /// Base for the P_4639 pages; it owns the single total that both pages keep current.
    /// </summary>
    public class P_4639 : WinSkattFormWorksheet
    {
        public P_4639(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SumAll();
            return 0;
        }

        /// <summary>
        /// Writes the sum of the five row amounts 435005012 to 435005052 into 435005062. For
        /// example, 100, 200, 0, 50 and 0 store 350. It is called on preparation and after any row
        /// amount changes.
        /// </summary>
        public override void SumAll()
        {
            SetField(435005062, SumFields(435005012, 435005022, 435005032, 435005042, 435005052), null);
        }
    }

    /// <summary>
    /// Adds no behaviour; each override forwards to the base and returns 0.
    /// </summary>
    public class P_4804_1 : WinSkattFormWorksheet
    {
        public P_4804_1(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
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
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }
    }

    /// <summary>
    /// Adds only person-number validation to the base behaviour.
    /// </summary>
    public class P_4809_1 : WinSkattFormWorksheet
    {
        public P_4809_1(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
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
                // Twelve person-number fields from 450000031 to 450000141 in steps of 10; each is
                // checked with a second argument of 0.
                case 450000031:
                case 450000041:
                case 450000051:
                case 450000061:
                case 450000071:
                case 450000081:
                case 450000091:
                case 450000101:
                case 450000111:
                case 450000121:
                case 450000131:
                case 450000141:
                    CheckPersonNumber(controlNo, 0);
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }
    }

    /// <summary>
    /// Adds no behaviour; each override forwards to the base.
    /// </summary>
    public class P_5319_1 : WinSkattFormWorksheet
    {
        public P_5319_1(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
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
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }
    }

    /// <summary>
    /// Adds no behaviour; each override forwards to the base.
    /// </summary>
    public class P_6891_1 : WinSkattFormWorksheet
    {
        public P_6891_1(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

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
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }
    }

    /// <summary>
    /// Overrides only preparation and post-processing. Control edits and right-button presses are
    /// handled entirely by WinSkattFormWorksheet.
    /// </summary>
    public class P_CHKSIE_1 : WinSkattFormWorksheet
    {
        public P_CHKSIE_1(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }
    }

    /// <summary>
    /// Adds no behaviour; each override forwards to the base.
    /// </summary>
    public class P_FRI_1 : WinSkattFormWorksheet
    {
        public P_FRI_1(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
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
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }
    }
}
