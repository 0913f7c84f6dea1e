/*
 * Worksheet page that works out an allocation from a basis, keeps the claimed allocation within a
 * quarter of that basis, and spreads an overall reversal over six yearly opening values. It
 * reports its totals to a linked form, numbered 216 when the application period is "P4" and 137
 * otherwise. ProcessControl handles each edit: it maps the control number to a recalculation group
 * and rebuilds the basis in 830000009. It then calls SetYrkadPFond to check the claim against the
 * maximum, and SetPFond to redo the per-year split and totals. Right-click handlers copy in a
 * value and rerun ProcessControl, so the same chain applies as for a typed entry.
 */
using System.Windows;
using System.Windows.Threading;

using CoreSharedResources.Dialogs;

using WinSkattMainClass;

using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreInfo;
using CoreImportExport;
using CoreMainForm;
using CorePrintEngine;
using CoreTableModel;
using CoreHelpManager;
using CoreWarningManager;
using CoreFormMode;
using CoreFormModel;

namespace Forms
{
    /// <summary>
    /// The class declares no fields of its own; every value it reads or writes is a form field
    /// addressed by a control number of the form 830000xxx.
    /// </summary>
    public class P_BPFAB_1 : WinSkattFormWorksheet
    {
        /***************************************************
        *
        * Constructor
        *
        ***************************************************/
        public P_BPFAB_1(
            long pageNo,
            long multNo)
            :
            base(
            pageNo,
            multNo)
        {
        }

        /***************************************************
        *
        * Methods
        *
        ***************************************************/

        //---------------------------------------------------
        // PreProcessForm
        //---------------------------------------------------
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // The 2S link works only when the main form is 135 or 182. Its menu offers to create
            // the appendix when neither form 136 nor 183 exists as multiple 1, and otherwise
            // offers to go to it.
            SetHyperlinkText(830000901, "2S");

            if (GetMainForm() == 135 || GetMainForm() == 182)
            {
                if (!FormExist(136, 1) && !FormExist(183, 1))
                {
                    InitializePopupMenu(0, 0, ToArray("Skapa ny bilaga 2S"), true, new long[] { 830000901 });
                }
                else
                {
                    InitializePopupMenu(0, 0, ToArray("Gå till bilaga 2S"), true, new long[] { 830000901 });
                }
            }
            else
            {
                EnableControl(830000901, false);
            }

            InitializePopupMenu(830000010);
            InitializePopupMenu(830000031);
            InitializePopupMenu(830000036);

            // Totals are pushed to the linked form that matches the period each time the form is
            // opened. After that, SetPFond pushes them again only when the opening total changes.
            if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
            {
                SumLinkedForms(216,
                    830);
            }
            else
            {
                SumLinkedForms(137,
                    830);
            }

            return 0;
        }

        //---------------------------------------------------
        // PostProcessForm
        //---------------------------------------------------
        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        //---------------------------------------------------
        // ProcessControl
        //---------------------------------------------------
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            double SumReturn;

            // The switch works on the offset from 830000005. Case 0 is 830000005, case 5 is the
            // claim 830000010, and case 47 is the first yearly reversal 830000052. Any control not
            // listed triggers no recalculation at all.
            switch ((int)(controlNo - 830000005))
            {
                case 0:
                case 3:
                case 4:
                case 29:
                case 30:
                    // A typed overall reversal in 830000008 is capped at the sum of the six yearly
                    // opening values before the basis is rebuilt. For example, if the opening
                    // values total 500, an entry of 600 becomes 500.
                    if (controlNo == 830000008 && (GetField(830000008) > SumFields(830000020, 830000013, 830000014, 830000015, 830000016, 830000018)))
                    {
                        SetField(830000008, SumFields(830000020, 830000013, 830000014, 830000015, 830000016, 830000018));
                    }

                    // The basis is the added fields minus 830000006 and 830000034. 830000019 holds
                    // the rounded quarter of it, and 830000011 holds what is left after the claim.
                    // SetYrkadPFond reads 830000019, so that field must be written before the
                    // call.
                    SetField(830000009, SumFields(830000005, 830000033, 830000008, 830000035) - SumFields(830000006, 830000034));
                    SetField(830000019, CTMath.Round(CTMath.PosValue(GetField(830000009)) * 0.25));
                    SetField(830000011, CTMath.PosValue(GetField(830000009) - GetField(830000010)));
                    SetYrkadPFond(controlNo);
                    SetPFond();
                    break;

                case 1:
                case 17:
                case 18:
                case 19:
                case 20:
                    // The subtotal 830000006 is summed from its four inputs first, so the basis on
                    // the next line uses the new value.
                    SetField(830000006, SumFields(830000022, 830000023, 830000024, 830000025));
                    SetField(830000009, SumFields(830000005, 830000033, 830000008, 830000035) - SumFields(830000006, 830000034));
                    SetField(830000019, CTMath.Round(CTMath.PosValue(GetField(830000009)) * 0.25));
                    SetField(830000011, CTMath.PosValue(GetField(830000009) - GetField(830000010)));
                    SetYrkadPFond(controlNo);
                    SetPFond();
                    break;

                case 5:
                    // Passing the claim's own control number lets SetYrkadPFond check a typed
                    // claim against the maximum. Such a claim is kept if it lies between zero and
                    // the maximum.
                    SetYrkadPFond(controlNo);
                    SetField(830000011, CTMath.PosValue(GetField(830000009) - GetField(830000010)));
                    SetPFond();
                    break;

                // Opening values, per-year results and the reversal fields affect only the yearly
                // split and the totals, so only SetPFond runs.
                case 8:
                case 9:
                case 10:
                case 11:
                case 12:
                case 13:
                case 15:
                case 41:
                case 42:
                case 43:
                case 44:
                case 45:
                case 46:
                    SetPFond();
                    break;

                case 25:
                case 26:
                case 27:
                case 28:
                case 31:
                    // 830000033 is a subtotal of four inputs. A value typed into it directly (case
                    // 28) is replaced by that sum.
                    SetField(830000033, SumFields(830000030, 830000031, 830000032, 830000036));
                    SetField(830000009, SumFields(830000005, 830000033, 830000008, 830000035) - SumFields(830000006, 830000034));
                    SetField(830000019, CTMath.Round(CTMath.PosValue(GetField(830000009)) * 0.25));
                    SetField(830000011, CTMath.PosValue(GetField(830000009) - GetField(830000010)));
                    SetYrkadPFond(controlNo);
                    SetPFond();
                    break;

                case 47:
                    // Each reversal check first compares the running total up to that year with
                    // 830000008. Only if that passes does it compare the year's own amount with
                    // its opening value. At most one warning appears, and the typed amount is kept
                    // either way.
                    SumReturn = GetField(830000052);

                    if (SumReturn > GetField(830000008))
                    {
                        QuickMessage.Show("Återfört belopp 2007 överstiger återföringen enligt beräkningen ovan", QuickMessage.Image.Warning);
                    }
                    else if (SumReturn > GetField(830000020))
                    {
                        QuickMessage.Show("Återfört belopp 2007 överstiger ingående värde 2007", QuickMessage.Image.Warning);
                    }

                    SetPFond();
                    break;

                case 48:
                    SumReturn = GetField(830000052) + GetField(830000053);

                    if (SumReturn > GetField(830000008))
                    {
                        QuickMessage.Show("Återfört belopp 2007/2008 överstiger återföringen enligt beräkningen ovan", QuickMessage.Image.Warning);
                    }
                    else if (GetField(830000053) > GetField(830000013))
                    {
                        QuickMessage.Show("Återfört belopp 2008 överstiger ingående värde 2008", QuickMessage.Image.Warning);
                    }

                    SetPFond();
                    break;

                case 49:
                    SumReturn = SumFields(830000052, 830000053, 830000054);

                    if (SumReturn > GetField(830000008))
                    {
                        QuickMessage.Show("Återfört belopp 2007-2009 överstiger återföringen enligt beräkningen ovan", QuickMessage.Image.Warning);
                    }
                    else if (GetField(830000054) > GetField(830000014))
                    {
                        QuickMessage.Show("Återfört belopp 2009 överstiger ingående värde 2009", QuickMessage.Image.Warning);
                    }

                    SetPFond();
                    break;

                case 50:
                    SumReturn = SumFields(830000052, 830000053, 830000054, 830000055);

                    if (SumReturn > GetField(830000008))
                    {
                        QuickMessage.Show("Återfört belopp 2007-2010 överstiger återföringen enligt beräkningen ovan", QuickMessage.Image.Warning);
                    }
                    else if (GetField(830000055) > GetField(830000015))
                    {
                        QuickMessage.Show("Återfört belopp 2010 överstiger ingående värde 2010", QuickMessage.Image.Warning);
                    }

                    SetPFond();
                    break;

                case 51:
                    SumReturn = SumFields(830000052, 830000053, 830000054, 830000055, 830000056);

                    if (SumReturn > GetField(830000008))
                    {
                        QuickMessage.Show("Återfört belopp 2007-2011 överstiger återföringen enligt beräkningen ovan", QuickMessage.Image.Warning);
                    }
                    else if (GetField(830000056) > GetField(830000016))
                    {
                        QuickMessage.Show("Återfört belopp 2011 överstiger ingående värde 2011", QuickMessage.Image.Warning);
                    }

                    SetPFond();
                    break;

                case 53:
                    SumReturn = SumFields(830000052, 830000053, 830000054, 830000055, 830000056, 830000058);

                    if (SumReturn > GetField(830000008))
                    {
                        QuickMessage.Show("Återfört belopp 2007-2012 överstiger återföringen enligt beräkningen ovan", QuickMessage.Image.Warning);
                    }
                    else if (GetField(830000058) > GetField(830000018))
                    {
                        QuickMessage.Show("Återfört belopp 2012 överstiger ingående värde 2012", QuickMessage.Image.Warning);
                    }

                    SetPFond();
                    break;

                case 52:
                    // 830000057 is the reversal total that SetPFond writes itself, so an edit here
                    // only triggers a recalculation.
                    SetPFond();
                    break;
            }

            return 0;
        }

        //---------------------------------------------------
        // ProcessRightMouseButtonDown
        //---------------------------------------------------
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // Three controls carry their own menu action; each writes a value and then calls
            // ProcessControl. Every other control is treated as a hyperlink.
            ProcessButtonClicked(controlNo);

            if (controlNo == 830000010)
            {
                // The claim takes the computed maximum only when 830000019 holds something.
                // ProcessControl then reaches SetYrkadPFond with this control number.
                if (IsAnythingInField(830000019))
                {
                    SetField(controlNo, GetField(830000019));
                }
                ProcessControl(controlNo);
            }
            else if (controlNo == 830000031)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
                {
                    // The value is read from multiple 1 of the same period-dependent form that
                    // SumLinkedForms targets.
                    SetField(controlNo, GetField(216000036, 1));
                }
                else
                {
                    SetField(controlNo, GetField(137000036, 1));
                }
                ProcessControl(controlNo);
            }
            else if (controlNo == 830000036)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
                {
                    SetField(controlNo, GetField(216000024, 1));
                }
                else
                {
                    SetField(controlNo, GetField(137000024, 1));
                }
                ProcessControl(controlNo);
            }
            else
            {
                string hyperLinkText = GetHyperlinkText(controlNo);
                // Zero is passed as the field to focus, unless the 2S link names a field in the
                // linked form.
                long newControlNo = 0;

                if (controlNo == 830000901)
                {
                    if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
                    {
                        newControlNo = 216000005;
                    }
                    else
                    {
                        newControlNo = 137000005;
                    }
                }

                long formNoInFormula = GetFormNoFromHyperlinkText(hyperLinkText);

                // The multiple to open starts as the first free one, which would be a new page.
                // For an existing form that is not a main form, a form already linked to this page
                // is preferred. Failing that, a multiple form falls back to its first existing
                // multiple.
                long formMultNoInFormula = GetFirstFreeMultNoInForm(formNoInFormula);

                if (FormExist(formNoInFormula) && !ApplicationInfo.FormInfo.IsMainForm(formNoInFormula))
                {
                    var linkedFormNo = this.FormNo;

                    Form form = FormModel.GetForm(linkedFormNo, this.MultNo);

                    var tempForm = FormModel.GetFirstFormLinkedToForm(formNoInFormula, form);

                    if (tempForm != null)
                    {
                        formMultNoInFormula = FormModel.GetFirstFormLinkedToForm(formNoInFormula, form).MultNo;
                    }
                    else if (ApplicationInfo.FormInfo.IsMultiple(formNoInFormula))
                    {
                        if (formMultNoInFormula > 1)
                        {
                            formMultNoInFormula = GetFirstMultNoInForm(formNoInFormula);
                        }
                    }
                }

                WinSkattMain.Instance.ShowForm(formNoInFormula, 0, CoreMainForm.MainForm.ControlNoToFieldNo(newControlNo), formMultNoInFormula);
            }
            return 0;
        }

        //---------------------------------------------------
        // ProcessDynamicContextPopUpMenuItems
        //---------------------------------------------------
        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            // Controls without a right-click menu get null. 830000031 and 830000036 share the same
            // text.
            string[] RMBPopupMenu = null;

            switch ((int)(controlNo))
            {
                case 830000010:
                    RMBPopupMenu = ToArray("Beräkna maximal avsättning.");
                    break;

                case 830000031:
                    RMBPopupMenu = ToArray("Hämta värden från 2S.");
                    break;


                case 830000036:
                    RMBPopupMenu = ToArray("Hämta värden från 2S.");
                    break;
            }

            return RMBPopupMenu;
        }

        //---------------------------------------------------
        // Indataskydd
        //---------------------------------------------------
        public void SetDefaultValue(long controlNo1, long controlNo2, double value)
        {
            // A hand-entered value survives only while it is between zero and value and not above
            // its cap in controlNo2. Otherwise the user flag is cleared, and the default below
            // overwrites it.
            if (GetField(controlNo1) < 0 || GetField(controlNo1) > value || GetField(controlNo2) < GetField(controlNo1))
            {
                SetUserChangedField(controlNo1, false);
            }

            if (!IsUserChangedField(controlNo1))
            {
                // The default is the smaller of the remaining amount and the cap. For example, a
                // remaining amount of 150 with a cap of 100 gives 100.
                SetField(controlNo1, CTMath.MinValue(value, GetField(controlNo2)));
            }
        }

        //---------------------------------------------------
        // SumAll
        //---------------------------------------------------
        public override void SumAll()
        {
            // A full recalculation reruns only the yearly split and totals. The basis and the
            // claim are not recomputed here.
            SetPFond();
        }

        //---------------------------------------------------
        // SetPFond
        //---------------------------------------------------
        public void SetPFond()
        {
            // The previous opening total is kept so that linked forms are re-summed only when it
            // changes.
            double SumBefore = GetField(830000017);

            // Yearly reversals are filled oldest first. Each year gets whatever is left of
            // 830000008 after the earlier years, limited by that year's opening value. Each line
            // reads the values the lines above have just written, so their order cannot change.
            // For example, with 150 to reverse and opening values of 100 and 80, the first year
            // gets 100, the second 50, and the later years nothing.
            SetDefaultValue(830000052, 830000020, CTMath.PosValue(GetField(830000008)));
            SetDefaultValue(830000053, 830000013, CTMath.PosValue(GetField(830000008) - GetField(830000052)));
            SetDefaultValue(830000054, 830000014, CTMath.PosValue(GetField(830000008) - GetField(830000052) - GetField(830000053)));
            SetDefaultValue(830000055, 830000015, CTMath.PosValue(GetField(830000008) - GetField(830000052) - GetField(830000053) - GetField(830000054)));
            SetDefaultValue(830000056, 830000016, CTMath.PosValue(GetField(830000008) - GetField(830000052) - GetField(830000053) - GetField(830000054) - GetField(830000055)));
            SetDefaultValue(830000058, 830000018, CTMath.PosValue(GetField(830000008) - GetField(830000052) - GetField(830000053) - GetField(830000054) - GetField(830000055) - GetField(830000056)));

            // Each remaining value pairs a year's opening field with its reversal field, in the
            // same year order as above.
            SetField(830000046, Diff(830000020, 830000052));
            SetField(830000047, Diff(830000013, 830000053));
            SetField(830000048, Diff(830000014, 830000054));
            SetField(830000049, CTMath.PosValue(GetField(830000015) - GetField(830000055)));
            SetField(830000050, GetField(830000016) - GetField(830000056));
            SetField(830000060, GetField(830000018) - GetField(830000058));

            // The claim is copied into the remaining column so that it counts in the remaining
            // total 830000051.
            SetField(830000072, GetField(830000010));

            // Each total adds an extra row to the six yearly fields: 830000070 for openings,
            // 830000071 for reversals and 830000072 for the remainder.
            SetField(830000017, SumFields(830000020, 830000013, 830000014, 830000015, 830000016, 830000018, 830000070));
            SetField(830000057, SumFields(830000052, 830000053, 830000054, 830000055, 830000056, 830000058, 830000071));
            SetField(830000051, SumFields(830000046, 830000047, 830000048, 830000049, 830000050, 830000060, 830000072));

            // Update linked sheets with sumfields, be careful when changing this code!!!
            if (GetField(830000017) != SumBefore)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
                {
                    SumLinkedForms(216,
                        830);
                }
                else
                {
                    SumLinkedForms(137,
                        830);
                }
            }
        }



        //---------------------------------------------------
        // SetYrkadPFond
        //---------------------------------------------------
        public void SetYrkadPFond(long controlNo)
        {
            // The outer test lets in edits of the claim itself, claims without the user flag, and
            // claims above the maximum. The inner test then keeps a typed claim that lies between
            // zero and the maximum. For a basis of 1000 the maximum is 250: a typed 300 is reset
            // to 250, while a typed 200 stays.
            if (controlNo == 830000010 || !IsUserChangedField(830000010) || GetField(830000010) > CTMath.PosValue(GetField(830000019)))
            {
                // The claimed allocation is reset to 25% of the basis whenever it was not entered
                // by hand, is negative, or exceeds the computed maximum. The flag is cleared again
                // so that later basis changes keep it in step, and the remainder follows the claim.
                if (!IsUserChangedField(830000010) || GetField(830000010) < 0 || GetField(830000010) > CTMath.PosValue(GetField(830000019)))
                {
                    // The reset uses the unrounded quarter of the basis, while 830000019 holds the
                    // rounded one.
                    SetField(830000010, CTMath.PosValue(GetField(830000009)) * 0.25);
                    SetField(830000011, CTMath.PosValue(GetField(830000009) - GetField(830000010)));
                    SetUserChangedField(830000010, false);
                }
            }
        }
    }
}
