/*
 * Holds the two pages of worksheet form 227. Each page recalculates its derived fields in SumAll.
 * SumAll re-sums main form 102 only when selected totals have changed since the call began. Page 1
 * can copy three input fields from the first instance of form 205 that is linked to this instance,
 * chosen from a right-click popup menu whose text says whether such values exist. Page 2 fills
 * fields from linked instances of form 205 or form 206, depending on which of two checkboxes is
 * set, and the pulled values must be in place before it sums. On both pages the hyperlinks to
 * other forms are enabled only when the main form is 102.
 */
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using CoreTableModel;
using CoreSharedResources;
using WinSkattMainClass;
using CommonWinSkattFunctions;

namespace Forms
{
    public class P_K13_1 : WinSkattFormWorksheet
    {
        #region Constructors

        public P_K13_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        { }

        #endregion

        #region Methods

        /// <summary>
        /// Both page barcodes are set here. SumAll runs before the hyperlinks are set up, so the
        /// derived fields are current when the page opens. Popup menus are initialised only for the
        /// three fields that ProcessRightMouseButtonDown can fill.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(227000799L, ApplicationInfo.FormInfo.GetWorkSheetBarCode(227, "1"));
            SetField(227005799L, ApplicationInfo.FormInfo.GetWorkSheetBarCode(227, "2"));

            SetBeskattningsAr(227000003L, false);

            SumAll();

            if (GetMainForm() == 102L)
            {
                EnableControls(true, 227000902L, 227000901L);
                
                SetHyperlinkText(227000902L, "1.7");
                SetHyperlinkText(227000901L, "7.4");
            }
            else
                EnableControls(false, 227000902L, 227000901L);

            InitializePopupMenu(227000021L);
            InitializePopupMenu(227000023L);
            InitializePopupMenu(227000027L);
            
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

            // Any of these inputs changes the chain of derived fields, so each one triggers a full
            // SumAll.
            if (controlNo == 227000020L ||
                controlNo == 227000021L ||
                controlNo == 227000023L ||
                controlNo == 227000027L ||
                controlNo == 227000029L ||
                controlNo == 227000032L)
                SumAll();
            else if (controlNo == 227000042L)
                CheckPersonNumber(controlNo, 0);

            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            // Each hyperlink maps to one control on form 102. That control is converted to a field
            // number so form 102 opens on instance 1 at that field.
            if (controlNo == 227000902L ||
                controlNo == 227000901L)
            {
                long targetControl = 0;
                if( controlNo == 227000902L)
                    targetControl = 102000029L;
                else
                    targetControl = 102000042L;
                WinSkattMain.Instance.ShowForm(102L, 0, MainForm.ControlNoToFieldNo(targetControl), 1);
            }
            
            return 0;
        }

        /// <summary>
        /// Walks the instances of form 205 from the first one. GetNextMultNoInForm returns 0 when
        /// there are no more, which ends the loop. Only the first instance linked to this form 227
        /// instance is used. If none is linked, the field keeps its value, but SumAll still runs.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);

            long formNo = 205L;
            long multNo = GetFirstMultNoInForm(formNo);

            switch (controlNo)
            {
                case 227000021L:
                    while (multNo != 0)
                    {
                        if (FormModel.IsLinkedTo(formNo, multNo, 227L, GetMultNo()))
                        {
                            SetField(227000021L, GetField(205010033L, multNo));
                            break;
                        }
                        else
                            multNo = GetNextMultNoInForm(formNo, multNo);
                    }
                    break;

                case 227000023L:
                    while (multNo != 0)
                    {
                        if (FormModel.IsLinkedTo(formNo, multNo, 227L, GetMultNo()))
                        {
                            SetField(227000023L, GetField(205010024L, multNo));
                            break;
                        }
                        else
                            multNo = GetNextMultNoInForm(formNo, multNo);
                    }
                    break;

                case 227000027L:
                    while (multNo != 0)
                    {
                        if (FormModel.IsLinkedTo(formNo, multNo, 227L, GetMultNo()))
                        {
                            // The two source fields are added, and the field is limited to
                            // 205010033 of the same instance. For example, 40000 + 30000 = 70000
                            // against a limit of 50000 gives 50000.
                            double belk = GetField(205010022L, multNo) + GetField(205010023L, multNo);

                            if (belk > GetField(205010033L, multNo))
                                SetField(227000027L, GetField(205010033L, multNo));
                            else
                                SetField(227000027L, belk);
                            break;
                        }
                        else
                            multNo = GetNextMultNoInForm(formNo, multNo);
                    }
                    break;
            }

            SumAll();
            return 0;
        }

        /// <summary>
        /// Always returns a one-item array. The first text is used when some linked form 205
        /// instance has a nonzero source value for the clicked field. The fallback text is used
        /// otherwise, including for any other control.
        /// </summary>
        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            string[] menuItems = null;
            long formNo = 205L;
            long multNo = GetFirstMultNoInForm(formNo);

            bool linkedFormHasValues = false;

            switch (controlNo)
            {
                case 227000021L:
                    while (multNo != 0)
                    {
                        // A linked instance whose value is zero does not stop the search, so later
                        // linked instances are still checked.
                        if (FormModel.IsLinkedTo(formNo, multNo, 227L, GetMultNo()) && GetField(205010033L, multNo) != 0)
                        {
                            linkedFormHasValues = true;
                            break;
                        }
                        else
                            multNo = GetNextMultNoInForm(formNo, multNo);
                    }
                    break;

                case 227000023L:
                    while (multNo != 0)
                    {
                        if (FormModel.IsLinkedTo(formNo, multNo, 227L, GetMultNo()) && GetField(205010024L, multNo) != 0)
                        {
                            linkedFormHasValues = true;
                            break;
                        }
                        else
                            multNo = GetNextMultNoInForm(formNo, multNo);
                    }
                    break;

                case 227000027L:
                    while (multNo != 0)
                    {
                        if (FormModel.IsLinkedTo(formNo, multNo, 227L, GetMultNo()))
                        {
                            if (GetField(205010022L, multNo) != 0 || 
                                GetField(205010023L, multNo) != 0)
                            {
                                linkedFormHasValues = true;
                                break;
                            }
                        }
                        // The next instance is reached both after an unlinked instance and after a
                        // linked one whose values are both zero.
                        multNo = GetNextMultNoInForm(formNo, multNo);
                    }
                    break;
            }

            if (linkedFormHasValues)
                menuItems = new string[] { "Hämta värden" };
            else
                menuItems = new string[] { "Finns inga värden att hämta" };

            return menuItems;
        }

        /// <summary>
        /// The three old values are read before anything is recalculated. Form 102 is re-summed
        /// only if at least one of them changes. Because 227000027 is captured before it is
        /// clamped, clamping it alone is enough to trigger the re-sum.
        /// </summary>
        public override void SumAll()
        {
            double N13920F_old = GetField(227000022L);
            double N25070F32_old = GetField(227000031L);
            double N26000F14_old = GetField(227000027L);

            // The value is 227000020 minus 227000021, passed through CTMath.PosValue and bounded
            // by CTMath.MinValue against 15000000*0.41 = 6150000.
            SetField(227000022L, CTMath.MinValue(15000000*0.41,CTMath.PosValue(GetField(227000020L)
                - GetField(227000021L))));

            SetField(227000024L, GetField(227000022L));

            SetField(227000025L, 
                GetField(227000023L) - GetField(227000024L));

            SetField(227000026L,
                GetField(227000020L) - GetField(227000022L));

            // This field is an input, often filled from form 205, and it is clamped here against
            // 227000026 on every sum.
            SetField(227000027L,
                CTMath.MinValue(GetField(227000027L),GetField(227000026L)));

            // Worked example: with 026 = 900 and 027 = 300, 028 = 600. If the user has not
            // overridden 029, it becomes 200. Then 030 = 600 and 031 = 800.
            SetField(227000028L,
                GetField(227000026L) - GetField(227000027L));

            // Once the user has edited 227000029, their value is kept and no longer recomputed as
            // two thirds of 227000027.
            if(!IsUserChangedField(227000029L))
                SetField(227000029L,
                    GetField(227000027L) * 2 / 3);

            SetField(227000030L, GetField(227000028L));

            SetField(227000031L,
                GetField(227000029L) +
                GetField(227000030L));

            if (N13920F_old != GetField(227000022L) ||
                N25070F32_old != GetField(227000031L) ||
                N26000F14_old != GetField(227000027L))
            {
                SumLinkedForms(102L, 227L, false);
            }
        
        }

        #endregion
    }

    public class P_K13_2 : WinSkattFormWorksheet
    {
        #region Constructors

        public P_K13_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        { }

        #endregion

        #region Methods

        /// <summary>
        /// GetValuesfromForm runs before SumAll so the values pulled from linked forms feed into
        /// the sums. All six hyperlinks are enabled, and given their text, only when the main form
        /// is 102.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(227005799L, ApplicationInfo.FormInfo.GetWorkSheetBarCode(227, "2"));
            SetField(227005010L, WinSkattMain.Instance.BasInfo.PersonNo);
            
            GetValuesfromForm();
            SumAll();

            if (GetMainForm() == 102L)
            {
                EnableControls(true, 227005904L, 227005905L, 227005900L, 227005903L, 227005901L, 227005902L);

                SetHyperlinkText(227005904L, "BSU");
                SetHyperlinkText(227005905L, "7.4");
                SetHyperlinkText(227005900L, "8.3");
                SetHyperlinkText(227005901L, "1.7");
                SetHyperlinkText(227005902L, "7.4");
                SetHyperlinkText(227005903L, "1.7");
            }
            else
                EnableControls(false, 227005904L, 227005905L, 227005900L, 227005903L, 227005901L, 227005902L);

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
                case 227005022L:
                case 227005023L:
                case 227005024L:
                case 227005025L:
                case 227005026L:
                case 227005027L:
                case 227005028L:
                case 227005029L:
                case 227005035L:
                case 227005037L:
                case 227005038L:
                case 227005039L:
                case 227005040L:
                case 227005041L:
                case 227005042L:
                    SumAll();
                    break;
                // The toggle runs first so GetValuesfromForm sees the new checkbox state. It can
                // then refill or unlock fields before SumAll recalculates.
                case 227005906L:
                case 227005907L:
                    ToggleCheckBoxStatus(controlNo, new long[] { 227005906L, 227005907L });
                    GetValuesfromForm();
                    SumAll();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// This override does not call the base handler. For every hyperlink except 227005904, the
        /// form name is replaced with "P_1". 227005904 opens the form named by its own hyperlink
        /// text.
        /// </summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            if (controlNo == 227005904L ||
                controlNo == 227005905L ||
                controlNo == 227005900L ||
                controlNo == 227005903L ||
                controlNo == 227005901L ||
                controlNo == 227005902L)
            {
                string formName = GetHyperlinkText(controlNo);
                long targetControl = 0;

                switch (controlNo)
                {
                    case 227005904L:
                        targetControl = 820000002L;
                        break;
                    case 227005905L:
                        formName = "P_1";
                        targetControl = 102000042L;
                        break;
                    case 227005900L:
                        formName = "P_1";
                        targetControl = 102000057L;
                        break;
                    case 227005903L:
                        formName = "P_1";
                        targetControl = 102000029L;
                        break;
                    case 227005902L:
                        formName = "P_1";
                        targetControl = 102000042L;
                        break;
                    case 227005901L:
                        formName = "P_1";
                        targetControl = 102000029L;
                        break;
                }

                // The value held in multNo is a form number, as GetFormNoFromHyperlinkText returns
                // it. The instance to open starts as the first free one in that form.
                long multNo = GetFormNoFromHyperlinkText(formName);
                long freeMultNo = GetFirstFreeMultNoInForm(multNo);
                Form thisForm = FormModel.GetForm(FormNo, MultNo);

                // For an existing form that is not a main form, an instance already linked to this
                // page wins. Otherwise, if the form allows multiple instances and the first free
                // one is above 1, the first existing instance is opened.
                if (FormExist(multNo, 0) && !ApplicationInfo.FormInfo.IsMainForm(multNo))
                {
                    if (FormModel.GetFirstFormLinkedToForm(multNo, thisForm) != null)
                        freeMultNo = FormModel.GetFirstFormLinkedToForm(multNo, thisForm).MultNo;
                    else if (ApplicationInfo.FormInfo.IsMultiple(multNo) && freeMultNo > 1)
                        freeMultNo = GetFirstMultNoInForm(multNo);
                }

                WinSkattMain.Instance.ShowForm(multNo, 0, MainForm.ControlNoToFieldNo(targetControl), freeMultNo);
            }
            return 0;
        }

        /// <summary>
        /// The old 227005028 and 227005041 are captured before recalculation, so form 102 is
        /// re-summed only when one of them changes.
        /// </summary>
        public override void SumAll()
        {
            double N24010T = GetField(227005028L);
            double N13950 = GetField(227005041L);

            // When either checkbox is set, GetValuesfromForm supplies 227005024, so it is computed
            // here only when neither box is set.
            if (!IsXSet(227005906L) && !IsXSet(227005907L))
                SetField(227005024L, 
                    GetField(227005022L) - GetField(227005023L));
            SetField(227005028L, 
                GetField(227005024L) + GetField(227005026L));
            SetField(227005029L, 
                GetField(227005025L) + GetField(227005027L));
            // Example: 037 = 10 and 035 = 2500 give 039 = 25000, which is copied to 041.
            SetField(227005039L, 
                GetField(227005037L) * GetField(227005035L));
            SetField(227005040L, 
                GetField(227005038L) * GetField(227005035L));
            SetField(227005041L, GetField(227005039L));

            // When 227005906 is set, 227005042 is not overwritten from 227005040.
            if (!IsXSet(227005906L))
                SetField(227005042L, GetField(227005040L));

            if (N24010T != GetField(227005028L) ||
                N13950 != GetField(227005041L))
            {
                SumLinkedForms(102L, 227L, false);
            }
        }

        /// <summary>
        /// Chooses its source from the checkbox state. With 227005906 set, it reads the first form
        /// 205 instance linked to this page. With 227005907 set, it totals every linked form 206
        /// instance. With neither set, it unlocks the two manual input fields. In both filled cases
        /// those fields are made read-only.
        /// </summary>
        private void GetValuesfromForm()
        {
            if (IsXSet(227005906L))
            {
                double totFastigRorelsevinst = 0;
                double vardeAndelEgetUttag = 0;

                SetReadOnlyOnControls(true, true, 227005022L, 227005023L);
                long formCode = 205L;
                long firstP_KmultNo = GetFirstMultNoInForm(formCode);
                long multNo = firstP_KmultNo;

                // Both branches inside the linked case break, so only the first linked form 205
                // instance counts. If no instance is linked, both target fields are set to 0.
                while (multNo != 0)
                {
                    if (FormModel.IsLinkedTo(formCode, multNo, FormNo, MultNo))
                    {
                        totFastigRorelsevinst = GetField(205010024L, multNo);
                        if (GetField(205010042L, multNo) != 0)
                        {
                            vardeAndelEgetUttag = GetField(205010042L, multNo);
                            break;
                        }
                        else
                        {
                            // When 205010042 is zero, 205010014 is used instead, with a positive
                            // value negated. For example, 12000 becomes -12000, while a negative
                            // value is kept.
                            vardeAndelEgetUttag = GetField(205010014L, multNo);
                            if (vardeAndelEgetUttag > 0)
                                vardeAndelEgetUttag *= -1;
                            break;
                        }
                    }
                    else
                        multNo = GetNextMultNoInForm(formCode, multNo);
                }

                SetField(227005025L, totFastigRorelsevinst);
                SetField(227005024L, vardeAndelEgetUttag);
            }
            else if (IsXSet(227005907L))
            {
                SetReadOnlyOnControls(true, true, 227005022L, 227005023L);
                long formCode = 206L;
                long firstP_KmultNo = GetFirstMultNoInForm(formCode);
                long multNo = firstP_KmultNo;
                double vardeAndelEgetUttag = 0;

                // Unlike the form 205 branch, this loop visits every instance and adds the
                // differences of all linked ones. For example, two linked instances with (5000 -
                // 1000) and (3000 - 0) give 7000.
                while (multNo != 0)
                {
                    if (FormModel.IsLinkedTo(formCode, multNo, FormNo, MultNo))
                        vardeAndelEgetUttag += GetField(206000074L, multNo) - GetField(206000076L, multNo);
                    multNo = GetNextMultNoInForm(formCode, multNo);
                }

                SetField(227005024L, vardeAndelEgetUttag);
            }
            else
                SetReadOnlyOnControls(false, false, 227005022L, 227005023L);
        }

        #endregion
    }
}
