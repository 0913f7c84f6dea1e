/*
 * Drives the first page of the P_BRE form. On opening, it pulls values from FN6, BN6 and the
 * page's own deduction fields, sums the page, labels four hyperlinks and attaches popup menus to
 * N0050 and N0051. Edits go through ProcessControl, which keeps N0085, N0903 and N0088 consistent
 * with one another, and UpdatePage1 runs after every edit. The hyperlinks open form 187 at a fixed
 * field, reusing a linked or existing instance where one is found. Right-clicking N0050 or N0051
 * writes -1 and reprocesses the field, and the popup wording shows whether the user has changed
 * that field.
 */
using System;
using System.Windows;
using CoreFormModel;
using CoreMainForm;
using CoreInfo;
using WinSkattMainClass;
using CommonWinSkattFunctions;
using System.Windows.Controls;
using CoreCommonTypes;

namespace Forms
{
    public partial class P_BRE_1 : P_BRE
    {
        public P_BRE_1(Int64 pageNo, Int64 multNo) : base(pageNo, multNo) { }

        /// <summary>
        /// Order matters here: the three value pulls run before SumAll so that the page totals are
        /// computed from the freshly imported amounts.
        /// </summary>
        public override Int32 PreProcessForm()
        {
            base.PreProcessForm();

            // Control 185000072 is unlocked on every opening, so it is editable whatever state it
            // was left in before.
            SetReadOnlyOnControl(185000072, false);

            GetValuesFromFN6();
            GetValuesFromBN6();
            GetValuesFromPage2();

            SumAll();

            SetHyperlinkText(P_BRE.CONTROL_N0910, "R30");
            SetHyperlinkText(P_BRE.CONTROL_N0911, "R31");
            SetHyperlinkText(P_BRE.CONTROL_N0912, "R37");
            SetHyperlinkText(P_BRE.CONTROL_N0913, "R36");

            InitializePopupMenu(P_BRE.CONTROL_N0050);
            InitializePopupMenu(P_BRE.CONTROL_N0051);

            return 0;
        }

        public override Int32 PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        /// <summary>
        /// Base handling runs first. The switch then recomputes the fields that depend on the
        /// edited control, and UpdatePage1 runs after the switch for every control, including those
        /// with no case of their own.
        /// </summary>
        public override Int32 ProcessControl(Int64 controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case P_BRE_1.CONTROL_N0035:
                    CheckPercent(controlNo, 0);
                    break;
                // When N0903 is non-zero, ConstMultiply is called for N0030 and N0903 with the
                // procentAvExpansionsfonden factor, and N0085 is set to follow N0903. When N0903
                // is zero, N0085 is reset to 0.
                case P_BRE_1.CONTROL_N0901: //Efter gränsbelopp*2
                    ConstMultiply(P_BRE_1.CONTROL_N0003, P_BRE_1.CONTROL_N0901, 0.5);
                    if (GetField(P_BRE_1.CONTROL_N0903) != 0)
                    {
                        ConstMultiply(P_BRE_1.CONTROL_N0030, P_BRE_1.CONTROL_N0903, procentAvExpansionsfonden); //Inkomstskattesats utökat grundavdrag (Check84)
                        SetField(P_BRE_1.CONTROL_N0085, GetField(P_BRE_1.CONTROL_N0903)); //Ska överföras som utökat grundavdragsunderlag
                    }
                    else
                    {
                        SetField(P_BRE_1.CONTROL_N0085, 0);
                    }
                    // N0088 is CTMath.PosValue of N0085 + N0086 - N0087; for example, 100 + 20 -
                    // 50 gives 70. The same formula is repeated in the N0085 case and in the
                    // N0086–N0088 case, so N0088 is rebuilt whichever of its inputs changes.
                    SetField(P_BRE_1.CONTROL_N0088, CTMath.PosValue((Double)(GetField(P_BRE_1.CONTROL_N0085) + GetField(P_BRE_1.CONTROL_N0086) - GetField(P_BRE_1.CONTROL_N0087))));
                    break;
                case P_BRE_1.CONTROL_N0902: //Efter förvärvsinkomsten*2 Utökat grundavdrag (Check89)
                    ConstMultiply(P_BRE_1.CONTROL_N0060, P_BRE_1.CONTROL_N0902, 0.5);
                    break;
                case P_BRE_1.CONTROL_N0085: //Efter inmatat gränsbelopp
                    // This is the reverse direction: an entered N0085 is copied into N0903, so the
                    // two fields mirror each other whichever one the user edits.
                    SetField(P_BRE_1.CONTROL_N0903, GetField(P_BRE_1.CONTROL_N0085));
                    if (GetField(P_BRE_1.CONTROL_N0085) != 0)
                    {
                        ConstMultiply(P_BRE_1.CONTROL_N0030, P_BRE_1.CONTROL_N0903, procentAvExpansionsfonden); //Inkomstskattesats utökat grundavdrag (Check84)
                    }
                    SetField(P_BRE_1.CONTROL_N0088, CTMath.PosValue((Double)(GetField(P_BRE_1.CONTROL_N0085) + GetField(P_BRE_1.CONTROL_N0086) - GetField(P_BRE_1.CONTROL_N0087))));
                    break;
                // Editing N0088 itself also lands in this case, so a typed value in N0088 is
                // replaced by the formula result straight away.
                case P_BRE_1.CONTROL_N0086:
                case P_BRE_1.CONTROL_N0087:
                case P_BRE_1.CONTROL_N0088:
                    SetField(P_BRE_1.CONTROL_N0088, CTMath.PosValue((Double)(GetField(P_BRE_1.CONTROL_N0085) + GetField(P_BRE_1.CONTROL_N0086) - GetField(P_BRE_1.CONTROL_N0087))));
                    // When form 660 exists, its instance 1 is fetched, and a worksheet is created
                    // for its first page and run through PreProcessForm and SumAll. This makes
                    // that form recompute after N0088 has been rebuilt here.
                    if (FormExist(660, 0))
                    {
                        Form newForm = FormModel.GetForm(660, 1);
                        WinSkattFormWorksheet wsform = (WinSkattFormWorksheet)WinSkattMain.Instance.CreateTemplateForm(newForm.GetFirstPageNo(), newForm.MultNo);
                        wsform.PreProcessForm();
                        wsform.SumAll();
                    }
                    break;
            }

            UpdatePage1();

            return 0;
        }

        /// <summary>
        /// Each of the four hyperlinks opens form 187 at its own target control. The control ID is
        /// split into page and field by MainForm.ControlNoToPageNo and ControlNoToFieldNo.
        /// </summary>
        public override Int32 ProcessLeftButtonClicked(Int64 controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            switch (controlNo)
            {
                case P_BRE_1.CONTROL_N0910:
                case P_BRE_1.CONTROL_N0911:
                case P_BRE_1.CONTROL_N0912:
                case P_BRE_1.CONTROL_N0913:

                    Int64 controlID = 0;
                    Int64 formNoToShow = 187;
                    // The default target is the first free instance number of form 187. It is
                    // replaced below when an existing instance should be shown instead.
                    Int64 multNoToShow = GetFirstFreeMultNoInForm(formNoToShow);

                    switch (controlNo)
                    {
                        case P_BRE_1.CONTROL_N0910:
                            controlID = 187005040;
                            break;
                        case P_BRE_1.CONTROL_N0911:
                            controlID = 187005041;
                            break;
                        case P_BRE_1.CONTROL_N0912:
                            controlID = 187005061;
                            break;
                        case P_BRE_1.CONTROL_N0913:
                            controlID = 187005060;
                            break;
                        default:
                            break;
                    }

                    Form currentForm1 = FormModel.GetForm(FormNo, MultNo);

                    // Main forms keep the first free number. Otherwise an instance linked to the
                    // current form takes priority; failing that, for a multiple form whose first
                    // free number is above 1, the first instance from GetFirstMultNoInForm is
                    // used.
                    if (FormExist(formNoToShow, 0) && !ApplicationInfo.FormInfo.IsMainForm(formNoToShow))
                    {
                        if (FormModel.GetFirstFormLinkedToForm(formNoToShow, currentForm1) != null)
                        {
                            // GetFirstFormLinkedToForm is called twice with the same arguments:
                            // once for the null check and once to read MultNo.
                            multNoToShow = FormModel.GetFirstFormLinkedToForm(formNoToShow, currentForm1).MultNo;
                        }
                        else if (ApplicationInfo.FormInfo.IsMultiple(formNoToShow) && multNoToShow > 1) //Om ingen länk finns, visa eller skapa första gemensam ngn
                        {
                            multNoToShow = GetFirstMultNoInForm(formNoToShow);
                        }
                    }

                    WinSkattMainClass.WinSkattMain.Instance.ShowForm(formNoToShow, MainForm.ControlNoToPageNo(controlID), MainForm.ControlNoToFieldNo(controlID), multNoToShow);

                    break;

                default:
                    break;
            }

            return 0;
        }


        /// <summary>
        /// For N0050 and N0051, -1 is written and the field is passed back through ProcessControl,
        /// so page 1 is refreshed just as it would be after a normal edit.
        /// </summary>
        public override Int32 ProcessRightMouseButtonDown(Int64 controlNo, Int64 choice)
        {
            base.ProcessButtonClicked(controlNo);

            switch (controlNo)
            {
                case P_BRE_1.CONTROL_N0050: //Lämna kvar underskott
                case P_BRE_1.CONTROL_N0051: //Lämna kvar sparat belopp
                    SetField(controlNo, -1);
                    ProcessControl(controlNo);
                    break;
            }
            return 0;
        }

        /// <summary>
        /// Builds a one-item context menu for N0050 and N0051, with wording that depends on
        /// IsUserChangedField for that control. Any other control gets null.
        /// </summary>
        public override string[] ProcessDynamicContextPopUpMenuItems(Int64 controlNo)
        {
            string[] contextPopUpMenuItems = null;

            switch (controlNo)
            {
                case P_BRE_1.CONTROL_N0050: //Lämna kvar underskott
                case P_BRE_1.CONTROL_N0051: //Lämna kvar sparat belopp
                    Boolean userChangedField = IsUserChangedField(controlNo);

                    if (userChangedField)
                    {
                        contextPopUpMenuItems = new string[] {
                            "Koppla på automatiken igen"
                    };
                    }
                    else
                    {
                        contextPopUpMenuItems = new string[] {
                            "Automatiken är påslagen..."
                    };
                    }
                    break;
            }
            return contextPopUpMenuItems;
        }

        /// <summary>
        /// Fills 185000005 and 185000062 from pairs of 185005xxx fields. When FN6 is connected to
        /// neither BN6 nor BRE, the larger value of each pair is taken, capped by 185005045 or
        /// 185005055 when 185005039 is set. Otherwise both values of each pair are added. No branch
        /// writes 185000062 while 185000092 is set.
        /// </summary>
        public void GetValuesFromPage2()
        {
            if (!FN6ConnectedToBN6() && !FN6isConnectedToBRE())
            {
                if (!IsXSet(185005039)) //Ej ikryssad ruta utredning
                {
                    // With 185005035 set, 185005015 and 185005029 are zeroed and 185000062 is
                    // cleared, while 185000005 is still derived from 185005012 and 185005026.
                    if (IsXSet(185005035)) //Ikryssad ruta förskjutning
                    {
                        SetField(185005015, 0); //Underskott näringsverksamhet
                        SetField(185005029, 0); //Underskott jordbruk och skogsbruk
                        if (!IsXSet(185000092))
                        {
                            SetField(185000062, 0);
                        }
                        SetField(185000005, CTMath.MaxValue(GetField(185005012), GetField(185005026)));
                    }
                    else //Ej ifylld ruta förskjutning
                    {
                        SetField(185000005, CTMath.MaxValue(GetField(185005012), GetField(185005026)));
                        if (!IsXSet(185000092))
                        {
                            SetField(185000062, CTMath.MaxValue(GetField(185005015), GetField(185005029)));
                        }
                    }
                }
                else //Ikryssad ruta utredning
                {

                    if (IsXSet(185005035)) //Ikryssad ruta förskjutning
                    {
                        SetField(185005015, 0); //Underskott näringsverksamhet
                        SetField(185005029, 0); //Underskott jordbruk och skogsbruk
                        if (!IsXSet(185000092))
                        {
                            SetField(185000062, 0);
                        }
                        // Example: 185005012 = 300, 185005026 = 500 and 185005045 = 400 gives a
                        // max of 500, then the min with 400, so 185000005 becomes 400.
                        SetField(185000005, CTMath.MinValue(CTMath.MaxValue(GetField(185005012), GetField(185005026)), GetField(185005045)));
                    }
                    else //Ej ifylld ruta förskjutning
                    {
                        SetField(185000005, CTMath.MinValue(CTMath.MaxValue(GetField(185005012), GetField(185005026)), GetField(185005045)));
                        if (!IsXSet(185000092))
                        {
                            SetField(185000062, CTMath.MinValue(CTMath.MaxValue(GetField(185005015), GetField(185005029)), GetField(185005055)));
                        }
                    }
                }
            }
            else
            {
                // In the connected case the pairs are summed instead of maxed and no cap applies;
                // for example, 300 + 500 gives 800.
                SetField(185000005, GetField(185005012) + GetField(185005026));
                
                if(!IsXSet(185000092))
                {
                    SetField(185000062, GetField(185005015) + GetField(185005029));
                }   
            } 
        }

    }
}
