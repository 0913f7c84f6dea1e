/*
 * Drives a dialog page whose rows each span seven consecutive controls, twelve rows per page
 * instance. PreProcessForm regenerates the rows from transactions whose second column is "Sälj",
 * filling as many instances (multNo 1, 2, …) as needed, then loads further values and refreshes
 * the page; it sets up two hyperlink controls with popup menus only when the main form is 102.
 * Each edit may validate a date, copy a value down from the row above, and recompute that row's
 * average and its two result columns, and it always ends with UpdatePage1. A right click on a
 * hyperlink opens the linked form.
 */
using System;
using CoreFormModel;
using CoreMain;
using System.Data;
using CoreCommonTypes;
using CoreInfo;

namespace Forms
{
    public class P_K4DIALOG_1 : P_K4DIALOG
    {
        public P_K4DIALOG_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }


        /// <summary>
        /// Processing before the form is loaded.
        /// Make sure that this function does NOT EVER get called in PostProcessForm-mode (that would cause endless loops). 
        /// Useful at least:
        /// SkipTextChanges()
        /// AllowTextChanges(bool allowFields)
        /// AllowChoiceChanges(bool allowFields)
        /// See CoreFormMode.FormMode.TraverseMode.
        /// </summary>
        /// <returns></returns>
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // The rows are regenerated before GetValuesFromBSA and UpdatePage1 run, so those two
            // calls run against the freshly written rows.
            MakeK4FromTransactions();
            GetValuesFromBSA();
            UpdatePage1();
            //Om 102 = INK1 e k4 finns annars inte
            if (GetMainForm() == 102L)
            {
                // The hyperlink texts "54" and "2198" matter later: ProcessRightMouseButtonDown
                // resolves the target form of 226000901 from its text, while 226000900 is
                // redirected to "P_1" there.
                base.EnableControls(true, new long[]{ 226000900L, 
            226000901L});
                base.SetHyperlinkText(226000900L, "54");
                base.SetHyperlinkText(226000901L, "2198");
                // Each control gets one popup entry whose wording depends on whether its target
                // already exists: form 196 decides the entry for 226000901 and form 102 the one
                // for 226000900.
                if (!base.FormExist(196L, 0L))
                {
                    base.InitializePopupMenu(0L, 0L, base.ToArray<string>(new string[]{ 
                    "Skapa ny bilaga 2198"}), true, new long[]{ 
                    226000901L});
                }
                else
                {
                    base.InitializePopupMenu(0L, 0L, base.ToArray<string>(new string[]{ 
                    "Gå till bilaga 2198"}), true, new long[]{ 
                    226000901L});
                }
                if (!base.FormExist(102L, 0L))
                {
                    base.InitializePopupMenu(0L, 0L, base.ToArray<string>(new string[]{ 
                    "Skapa ny bilaga INK1"}), true, new long[]{ 
                    226000900L});
                }
                else
                {
                    base.InitializePopupMenu(0L, 0L, base.ToArray<string>(new string[]{ 
                    "Gå till bilaga INK1"}), true, new long[]{ 
                    226000900L});
                }
            }
            else
            {
                // Under any other main form both hyperlink controls are disabled and no popup menu
                // is set up.
                base.EnableControls(false, new long[]{ 226000900L, 
            226000901L});
            }
            return 0;
        }

        /// <summary>
        /// Processing after the form is loaded.
        /// Make sure that this function does NOT EVER get called in PostProcessForm-mode (that would cause endless loops). 
        /// Useful at least:
        /// SkipTextChanges()
        /// AllowTextChanges(bool allowFields)
        /// AllowChoiceChanges(bool allowFields)
        /// See CoreFormMode.FormMode.TraverseMode.
        /// </summary>
        /// <returns></returns>
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        /// <summary>
        /// This method is called whenever an editable control's value has been changed. 
        /// Remember to call this method from subclasses that override it.
        /// </summary>
        /// <param name="controlNo"></param>
        /// <returns></returns>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            // MakeK4FromTransactions writes today's short date into 226000004 on every instance it
            // fills, and edits to it are validated here.
            if (controlNo == 226000004L)
            {
                CheckDate(controlNo);
            }
            else if(controlNo == 226000016L || controlNo == 226000023L || controlNo == 226000030L || controlNo == 226000037L || controlNo == 226000044L || controlNo == 226000051L || controlNo == 226000058L || controlNo == 226000065L || controlNo == 226000072L || controlNo == 226000079L || controlNo == 226000086L)
            {
                // These are the second control of rows two to twelve (row start + 1). Typing a
                // double quote or a plus sign replaces the entry with the text seven controls
                // back, which is the same column one row up: e.g. `"` in 226000023 takes the text
                // of 226000016. This runs before the switch, so the row's average is computed from
                // the copied value.
                if (controlNo > 226000009L && (GetXField(controlNo) == "\"" || GetXField(controlNo) == "+"))
                {
                    SetField(controlNo, GetXField(controlNo - 7));
                }            
			}



            else if (controlNo == 226000160L || controlNo == 226000161L || controlNo == 226000162L || controlNo == 226000163L || controlNo == 226000164L || controlNo == 226000165L || controlNo == 226000166L || controlNo == 226000167L || controlNo == 226000168L || controlNo == 226000169L || controlNo == 226000170L || controlNo == 226000171L)
            {
                // The per-row date controls 226000160–226000171, one per row in row order, are
                // validated here, and the switch below also recomputes that row's average.
                CheckDate(controlNo);
            }

            // Row r (0..11) starts at 226000008 + 7r, so the offset from 226000008 gives row and
            // column; the row's date control sits at offset 152 + r. Columns 0–2 and the date
            // recompute GetAverageValue before the row totals, and columns 3, 5 and 6 only
            // recompute the totals. Example: 226000023 is offset 15, row 1, so GetAverageValue
            // runs on 226000022/023/162/024 and ProcessOneRowPage1 on 226000028.
            switch (controlNo - 226000008L)
            {           
                case 0L:
                case 1L:
                case 2L:
                case 152L:
                    GetAverageValue(226000008L, 226000009L, 226000160L, 226000010L);
                    ProcessOneRowPage1(226000014);
                    break;
                case 3L:
                case 5L:
                case 6L:
                    ProcessOneRowPage1(226000014);
                    break;
                case 7L:
                case 8L:
                case 9L:
                case 153L:
                    GetAverageValue(226000015L, 226000016L, 226000161L, 226000017L);
                    ProcessOneRowPage1(226000021);
                    break;
                case 10L:
                case 12L:
                case 13L:
                    ProcessOneRowPage1(226000021);
                    break;
                case 14L:
                case 15L:
                case 16L:
                case 154L:
                    GetAverageValue(226000022L, 226000023L, 226000162L, 226000024L);
                    ProcessOneRowPage1(226000028);
                    break;
                case 17L:
                case 19L:
                case 20L:
                    ProcessOneRowPage1(226000028);
                    break;
                case 21L:
                case 22L:
                case 23L:
                case 155L:
                    GetAverageValue(226000029L, 226000030L, 226000163L, 226000031L);
                    ProcessOneRowPage1(226000035);
                    break;
                case 24L:
                case 26L:
                case 27L:
                    ProcessOneRowPage1(226000035);
                    break;
                case 28L:
                case 29L:
                case 30L:
                case 156L:
                    GetAverageValue(226000036L, 226000037L, 226000164L, 226000038L);
                    ProcessOneRowPage1(226000042);
                    break;
                case 31L:
                case 33L:
                case 34L:
                    ProcessOneRowPage1(226000042);
                    break;
                case 35L:
                case 36L:
                case 37L:
                case 157L:
                    GetAverageValue(226000043L, 226000044L, 226000165L, 226000045L);
                    ProcessOneRowPage1(226000049);
                    break;
                case 38L:
                case 40L:
                case 41L:
                    ProcessOneRowPage1(226000049);
                    break;
                case 42L:
                case 43L:
                case 44L:
                case 158L:
                    GetAverageValue(226000050L, 226000051L, 226000166L, 226000052L);
                    ProcessOneRowPage1(226000056);
                    break;
                case 45L:
                case 47L:
                case 48L:
                    ProcessOneRowPage1(226000056);
                    break;
                case 49L:
                case 50L:
                case 51L:
                case 159L:
                    GetAverageValue(226000057L, 226000058L, 226000167L, 226000059L);
                    ProcessOneRowPage1(226000063);
                    break;
                case 52L:
                case 54L:
                case 55L:
                    ProcessOneRowPage1(226000063);
                    break;
                case 56L:
                case 57L:
                case 58L:
                case 160L:
                    GetAverageValue(226000064L, 226000065L, 226000168L, 226000066L);
                    ProcessOneRowPage1(226000070);
                    break;
                case 59L:
                case 61L:
                case 62L:
                    ProcessOneRowPage1(226000070);
                    break;
                case 63L:
                case 64L:
                case 65L:
                case 161L:
                    GetAverageValue(226000071L, 226000072L, 226000169L, 226000073L);
                    ProcessOneRowPage1(226000077);
                    break;
                case 66L:
                case 68L:
                case 69L:
                    ProcessOneRowPage1(226000077);
                    break;
                case 70L:
                case 71L:
                case 72L:
                case 162L:
                    GetAverageValue(226000078L, 226000079L, 226000170L, 226000080L);
                    ProcessOneRowPage1(226000084);
                    break;
                case 73L:
                case 75L:
                case 76L:
                    ProcessOneRowPage1(226000084);
                    break;
                case 77L:
                case 78L:
                case 79L:
                case 163L:
                    GetAverageValue(226000085L, 226000086L, 226000171L, 226000087L);
                    ProcessOneRowPage1(226000091);
                    break;
                case 80L:
                case 82L:
                case 83L:
                    ProcessOneRowPage1(226000091);
                    break;
            }
            // Whatever UpdatePage1 derives is refreshed after every edit, including edits to
            // controls that none of the cases above handle.
            UpdatePage1();
            return 0;
        }
        /// <summary>
        /// Hantering av högerklick för editerbara och icke-editerbara widgets.
        /// Remember to call this method from subclasses that override it.
        /// </summary>
        /// <param name="controlNo"></param>
        /// <param name="choice"></param>
        /// <returns></returns>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            switch (controlNo)
            {
                case 226000900L:
                case 226000901L:
                    // For 226000901 the target form is resolved from its hyperlink text. 226000900
                    // ignores its text and always uses "P_1". controlFieldNo is converted by
                    // MainForm.ControlNoToFieldNo and passed to ShowForm together with the form.
                    string formNoString = base.GetHyperlinkText(controlNo);
                    long controlFieldNo = 0L;
                    if (controlNo == 226000900L)
                    {
                        formNoString = "P_1";
                        controlFieldNo = 102000042;  // KÖP (INKÖP)
                    }
                    else
                    {
                        controlFieldNo = 228000010L; // FORVÄRV
                    }

                    long formNo = GetFormNoFromHyperlinkText(formNoString);
                    // multNo defaults to the first free instance of the target form and is
                    // replaced below only when an existing instance can be reused.
                    long multNo = base.GetFirstFreeMultNoInForm(formNo);
                    Form fromForm = FormModel.GetForm(base.FormNo, base.MultNo);

                    // Finns det en blankett av aktuell typ kopplad till detta formuläret?
                    if (base.FormExist(formNo, 0L) && !ApplicationInfo.FormInfo.IsMainForm(formNo))
                    {
                        // Kolla kopplade blanketter här...
                        if (FormModel.GetFirstFormLinkedToForm(formNo, fromForm) != null)
                        {
                            multNo = FormModel.GetFirstFormLinkedToForm(formNo, fromForm).MultNo;
                        }
                        else if (ApplicationInfo.FormInfo.IsMultiple(formNo) && multNo > 1L)
                        {
                            multNo = base.GetFirstMultNoInForm(formNo);
                        }
                    }
                    WinSkattMainClass.WinSkattMain.Instance.ShowForm(formNo, 0L, CoreMainForm.MainForm.ControlNoToFieldNo(controlFieldNo), multNo);
                    break;

            }
            return 0;
        }

        /// <summary>
        /// Hantering av klick av knapp (kan göras i sub-klass)
        /// </summary>
        /// <param name="controlNo"></param>
        /// <returns></returns>
        public override int ProcessButtonClicked(long controlNo)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        #region BLSKATT2017 K4 PAGE 1

        /// <summary>
        /// Calculates the row that ends with controlNo: the deduction (at least 20 % of the amount
        /// unless changed by the user) and the resulting gain and loss.
        /// </summary>
        /// <param name="controlNo"></param>
        public void ProcessOneRowPage1(long controlNo)
        {
            // A row ending at controlNo uses controlNo − 4 as the amount, controlNo − 3 as the
            // deduction, and controlNo − 1 and controlNo as the two result columns. A negative
            // deduction loses its user-changed mark, so the 20 % floor below is applied again.
            if (base.GetField(controlNo - 3, null) < 0d)
            {
                base.SetUserChangedField(controlNo - 3, false, null);
            }
            // A zero deduction is kept as the user's choice only when IsShowZero reports it for
            // the field; otherwise the mark is cleared and the floor applies.
            if (base.GetField(controlNo - 3, null) == 0d)
            {
                if (base.IsShowZero(controlNo - 3, 0L))
                {
                    base.SetUserChangedField(controlNo - 3, true, null);
                }
                else
                {
                    base.SetUserChangedField(controlNo - 3, false, null);
                }
            }
            if (!base.IsUserChangedField(controlNo - 3, null))
            {
                // Only deductions without the user-changed mark are recomputed. CTMath.MaxValue
                // receives the current value and 20 % of the amount; an amount of 1000 gives 200
                // as its second argument.
                base.SetField(controlNo - 3, CTMath.MaxValue(base.GetField(controlNo - 3, null), base.GetField(controlNo - 4, null) * 0.2), null);
            }
            // The single difference feeds both result columns, each rounded down: amount 1000 and
            // deduction 200 give 800, which goes through PosValue into controlNo − 1 and through
            // AbsNegValue into controlNo.
            double tmpColumn1 = base.GetField(controlNo - 4, null) - base.GetField(controlNo - 3, null);
            base.SetField(controlNo - 1, CTMath.RoundDown(CTMath.PosValue(tmpColumn1)), null);
            base.SetField(controlNo, CTMath.RoundDown(CTMath.AbsNegValue(tmpColumn1)), null);
        }
        #endregion BLSKATT2017 K4 PAGE 1

        #region BLSKATT2017 K4 MakeK4FromTransactions
        /// <summary>
        /// Metod för generera K4 utifrån bokföringstransaktionerna
        /// </summary>
        public void MakeK4FromTransactions()
        {
            // controlnode is the first control of the row being filled. Rows advance by 7 from
            // 226000008, and 226000085 is the first control of the twelfth and last row on an
            // instance.
            long controlnode = 226000008L;
            //Sätter kontrollen till första textrutan i K4
            long designerKontrollEvaluering = 226000085L;
            // multNokopierad is the instance being written. count is the row index on that
            // instance and also picks the row's date control, 226000160 + count.
            long multNokopierad = 1L;
            long count = 0L;

            // Hämtar hem aktierransaktioner
            DataTable dt = WinSkattDialogs.Specifikation.GetAllSortedTransactions("", false);

            // Vi ska nu göra K4, dvs vi ska fylla i materialet "P_K4DIALOG"
            for (int i = 0; i < dt.Rows.Count; i++)
            {

                var dr = dt.Rows[i];
                if (dr[1].ToString() == "Sälj")
                {
                    // Beräkna ovägd medelgenomsnittspris för aktien
                    double fPris = WinSkattMainClass.WinSkattMain.Instance.GetFprisForShare(dr[8].ToString());
                    // Double.Parse throws on a column-5 value that is not a number in the current
                    // culture. Its absolute value is subtracted from fPris: fPris 1500 and column
                    // 5 at −1200 give 300.
                    double vinstenkrT = fPris - Math.Abs(Double.Parse(dr[5].ToString()));

                    // fPris lands at offset 2 and column 5 at offset 3. With controlNo =
                    // controlnode + 6, ProcessOneRowPage1 later treats these as the amount
                    // (controlNo − 4) and the deduction (controlNo − 3).
                    SetField(controlnode, dr[2].ToString().Replace("-", ""), multNokopierad);              // Kr.D  data
                    SetField(controlnode + 1, dr[9].ToString(), multNokopierad);                            // Isin  data
                    SetField(controlnode + 2, fPris, multNokopierad);                                       // Ovägd medel   data
                    SetField(controlnode + 3, dr[5].ToString(), multNokopierad);                            //Sek data
                    // A positive result is written as a gain and a negative one as a loss, stored
                    // as a positive number. A zero result clears both.
                    if (vinstenkrT > 0.0)
                    {
                        SetField(controlnode + 5, vinstenkrT, multNokopierad);                              // Vinst   data
                        SetField(controlnode + 6, 0, multNokopierad);                                       // Förlust 0
                    }
                    if (vinstenkrT < 0.0)
                    {
                        SetField(controlnode + 5, 0, multNokopierad);                                       // Vinst   0
                        SetField(controlnode + 6, Math.Abs(vinstenkrT), multNokopierad);                    // Förlust data
                    }
                    if (vinstenkrT == 0.0)
                    {
                        SetField(controlnode + 5, 0, multNokopierad);                                       // Vinst   0
                        SetField(controlnode + 6, 0, multNokopierad);                                       // Förlust 0
                    }
                    // count is reset on each new instance, so the date always goes to the date
                    // control of the row just written.
                    SetField(226000160L + count, dr[0].ToString(), multNokopierad);
                    count++;

                    // Kolla om det är dags att skapa ny P_K4DIALOG_1 för nästa aktieförsälning
                    if (controlnode == designerKontrollEvaluering)
                    {
                        controlnode = 226000008L;
                        multNokopierad++;

                        WinSkattMainClass.WinSkattMain.Instance.CreateForm(226L, multNokopierad);
                        SetField(226000004L, System.DateTime.Now.ToShortDateString(), multNokopierad);

                        count = 0;
                    }
                    else
                    {
                        controlnode += 7;
                    }
                }
            
            }

            // Instance 1 is dated last, even when no "Sälj" row was found; later instances were
            // dated when they were created.
            SetField(226000004L, System.DateTime.Now.ToShortDateString(), 1L);
        }
        #endregion BLSKATT2017 K4 MakeK4FromTransactions    


       
       
    }
}
