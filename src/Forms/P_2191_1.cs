/*
 * Drives a worksheet page with ten rows. Each row takes two amounts and puts their difference into
 * either a positive or a negative result field, and the page keeps a total for each of those two
 * columns. ProcessControl reacts to an edit of either input of a row: it writes that row's split
 * and calls SumAll. SumAll recomputes both totals and calls SumLinkedForms(102, 198, false) only
 * when a total changed. PreProcessForm enables and labels two link controls when GetMainForm()
 * returns 102 or 0, ProcessLeftButtonClicked opens form 102 from them, and right clicks go to
 * ProcessButtonClicked.
 */
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreFormModel;
using CoreMainForm;
using WinSkattMainClass;

namespace Forms
{
    /// <summary>
    /// Description of _2191_1.
    /// </summary>
    public class P_2191_1 : WinSkattFormWorksheet
    {
        /// <summary>
        /// Passes the page and multiple numbers straight to WinSkattFormWorksheet; the class keeps
        /// no fields of its own, and every value lives in form fields read and written through
        /// GetField and SetField.
        /// </summary>
        public P_2191_1(long pageNo, long multNo) : base(pageNo, multNo)
        { }

        /// <summary>
        /// Setting fields as default, loading fields value
        /// </summary>
        public override int PreProcessForm()
        {
            // Base setup runs before this page's own steps, so the EnableControls and
            // SetHyperlinkText calls below apply on top of whatever the base set.
            base.PreProcessForm();

            SetBeskattningsAr(198000010);

            // Both link controls lead into form 102 (see ProcessLeftButtonClicked). They are
            // enabled and labelled 7.2 and 8.1 only when GetMainForm() returns 102 or 0; for any
            // other value both are disabled.
            if (GetMainForm() == 102 || GetMainForm() == 0)
            {
                EnableControls(true, new long[] { 198000900, 198000901 });
                SetHyperlinkText(198000900, "7.2");
                SetHyperlinkText(198000901, "8.1");
            }
            else
            {
                EnableControls(false, new long[] { 198000900, 198000901 }); // Kreditränta bankeinsättningar
            }

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override int ProcessControl(long controlNo)
        {
            // The base handler runs for every control number, including those the switch below
            // ignores, and it runs before any row is recalculated.
            base.ProcessControl(controlNo);

            double dbl = 0;

            // Rows are laid out in steps of 10, from 198000032 up to 198000122: inputs end in 2
            // and 3, and results end in 4 and 5. Editing either input recalculates only that row;
            // any other control number leaves all fields unchanged.
            switch (controlNo)
            {
                case 198000032:
                case 198000033:
                    // Worked example: 1000 in 198000032 and 1500 in 198000033 give dbl = -500, so
                    // the else branch writes 0 to 198000034 and 500 to 198000035. Swapping the
                    // inputs gives 500 and 0 instead.
                    dbl = GetField(198000032) - GetField(198000033);
                    // The test is strict, so equal inputs (dbl = 0) take the else branch:
                    // 198000034 gets 0 and 198000035 gets CTMath.AbsValue(0).
                    if (dbl > 0)
                    {
                        SetField(198000034, dbl);
                        SetField(198000035, 0);
                    }
                    else
                    {
                        SetField(198000034, 0);
                        SetField(198000035, CTMath.AbsValue(dbl));
                    }
                    // Called after every row update, so both column totals include the new split
                    // before ProcessControl returns.
                    SumAll();  // Field 198000154, 198000155
                    break;

                case 198000042:
                case 198000043:
                    dbl = GetField(198000042) - GetField(198000043);
                    if (dbl > 0)
                    {
                        SetField(198000044, dbl);
                        SetField(198000045, 0);
                    }
                    else
                    {
                        SetField(198000044, 0);
                        SetField(198000045, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 198000154, 198000155
                    break;

                case 198000052:
                case 198000053:
                    dbl = GetField(198000052) - GetField(198000053);
                    if (dbl > 0)
                    {
                        SetField(198000054, dbl);
                        SetField(198000055, 0);
                    }
                    else
                    {
                        SetField(198000054, 0);
                        SetField(198000055, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 198000154, 198000155
                    break;

                case 198000062:
                case 198000063:
                    dbl = GetField(198000062) - GetField(198000063);
                    if (dbl > 0)
                    {
                        SetField(198000064, dbl);
                        SetField(198000065, 0);
                    }
                    else
                    {
                        SetField(198000064, 0);
                        SetField(198000065, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 198000154, 198000155
                    break;

                case 198000072:
                case 198000073:
                    dbl = GetField(198000072) - GetField(198000073);
                    if (dbl > 0)
                    {
                        SetField(198000074, dbl);
                        SetField(198000075, 0);
                    }
                    else
                    {
                        SetField(198000074, 0);
                        SetField(198000075, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 198000154, 198000155
                    break;

                case 198000082:
                case 198000083:
                    dbl = GetField(198000082) - GetField(198000083);
                    if (dbl > 0)
                    {
                        SetField(198000084, dbl);
                        SetField(198000085, 0);
                    }
                    else
                    {
                        SetField(198000084, 0);
                        SetField(198000085, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 198000154, 198000155
                    break;

                case 198000092:
                case 198000093:
                    dbl = GetField(198000092) - GetField(198000093);
                    if (dbl > 0)
                    {
                        SetField(198000094, dbl);
                        SetField(198000095, 0);
                    }
                    else
                    {
                        SetField(198000094, 0);
                        SetField(198000095, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 198000154, 198000155
                    break;

                case 198000102:
                case 198000103:
                    dbl = GetField(198000102) - GetField(198000103);
                    if (dbl > 0)
                    {
                        SetField(198000104, dbl);
                        SetField(198000105, 0);
                    }
                    else
                    {
                        SetField(198000104, 0);
                        SetField(198000105, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 198000154, 198000155
                    break;

                case 198000112:
                case 198000113:
                    dbl = GetField(198000112) - GetField(198000113);
                    if (dbl > 0)
                    {
                        SetField(198000114, dbl);
                        SetField(198000115, 0);
                    }
                    else
                    {
                        SetField(198000114, 0);
                        SetField(198000115, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 198000154, 198000155
                    break;

                case 198000122:
                case 198000123:
                    dbl = GetField(198000122) - GetField(198000123);
                    if (dbl > 0)
                    {
                        SetField(198000124, dbl);
                        SetField(198000125, 0);
                    }
                    else
                    {
                        SetField(198000124, 0);
                        SetField(198000125, CTMath.AbsValue(dbl));
                    }
                    SumAll();  // Field 198000154, 198000155
                    break;
            }

            return 0;
        }

        /// <summary>
        /// Right mousebutton is clicked. Clear the clicked field 
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            //Clear the clicked field
            ProcessButtonClicked(controlNo);
            return 0;
        }

        /// <summary>
        /// Hyperlink on the form is clicked. Now we open corresponding form
        /// </summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            if (controlNo == 198000900 || controlNo == 198000901)
            { // 7.2 / 8.1
                // Holds a control number on form 102, which ControlNoToFieldNo turns into a field
                // number: link 198000900 maps to 102000040 and link 198000901 maps to 102000050.
                long lMainFormNo = 0;
                if (controlNo == 198000900)
                    lMainFormNo = 102000040; // 7.2
                else
                    lMainFormNo = 102000050; // 8.1
                // The last argument is where P_R4P4_2 passes a multiple number, so both links
                // always open multiple 1 of form 102.
                WinSkattMain.Instance.ShowForm(102, 0, MainForm.ControlNoToFieldNo(lMainFormNo), 1);
            }
            return 0;
        }

        public override void SumAll()
        {
            // The totals are read before they are recomputed, so the test at the end can tell
            // whether this call changed either one.
            double dblSum1_old = GetField(198000154);
            double dblSum2_old = GetField(198000155);

            //====================================================================================================
            // Positiva belopp summeras
            SetField(198000154, SumFields(new long[] { 198000034, 198000044, 198000054, 198000064, 198000074,
                                                       198000084, 198000094, 198000104, 198000114, 198000124
                                                     }));

            //====================================================================================================
            // Negativa belopp summeras
            SetField(198000155, SumFields(new long[] { 198000035, 198000045, 198000055, 198000065, 198000075,
                                                       198000085, 198000095, 198000105, 198000115, 198000125
                                                     }));


            // Exact before-and-after comparison. If an edit leaves both totals as they were, for
            // example when a row goes from 1000/700 to 1300/1000 and its split stays 300/0, then
            // SumLinkedForms is skipped.
            if (dblSum1_old != GetField(198000154) || dblSum2_old != GetField(198000155))
                SumLinkedForms(102, 198, false);
        }
    }
}
