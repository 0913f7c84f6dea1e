using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using WinSkattMainClass;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;

namespace Forms
{
    /// <summary>
    /// Second capital and property page. It covers shares, the special payroll tax rows and the BFU
    /// link.
    /// </summary>
    public class P_FR_2 : P_FR
    {
        #region Konstruktorer

        /// <summary>
        /// <para>
        /// Konstruktorn skapar en instans av aktuell blankett.
        /// </para>
        /// <para>
        /// Om blanketten skapas som en underblankett skickas blankettens "multNo" med som argument.
        /// </para>
        /// <para>
        /// Exempel:
        /// </para>
        /// <para>// Skapa första RP-blanketten</para>
        /// <para>WinSkattMainClass.WinSkattMain.Instance.ShowForm(64, WinSkattMainClass.WinSkattMain.Instance.GetFirstFreeMultNoInForm(64));</para>
        /// <para>// Skapa andra RP-blanketten</para>
        /// <para>WinSkattMainClass.WinSkattMain.Instance.ShowForm(64, WinSkattMainClass.WinSkattMain.Instance.GetFirstFreeMultNoInForm(64));</para>
        /// <para>
        /// Om aktuell blankett skall in i en viss blankett, t.ex i första BI-blanketten (BK-blankettt tillhörande första NE-blanketten) letar man reda på </para>
        /// <para>
        /// blankettens egna "pageno" och skickar med som argument tillsammans med "multno" för BI-blanketten
        /// </para>
        /// <para>Exempel:</para>
        /// <para>// Skapa BI-blansketten som tillhör tredje NE-blanketten</para>
        /// <para>long biMultNo = WinSkattMainClass.WinSkattMain.Instance.GetFirstFreeMultNoInForm(4320);</para>
        /// <para>WinSkattMainClass.WinSkattMain.Instance.ShowForm(4320, biMultNo);</para>
        /// <para>// Nu skall vi skapa RP-blanketten som hör till en specifik BI-blankett</para>
        /// <para>// numret för rätt BI-blankettt har vi i variabeln biMultNo som skickats med som argument</para>
        /// <para>WinSkattMainClass.WinSkattMain.Instance.ShowForm(64, WinSkattMainClass.WinSkattMain.Instance.GetFirstFreeMultNoInForm(64), 432000003, biMultNo);</para>
        /// </summary>
        public P_FR_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }
        #endregion

        #region Metoder som anropas från FormCore
        /// <summary>
        /// <para>
        /// Metoden anropas EN gång i samband med att blanketten skall visas efter det att ShowForm har anropats.
        /// </para>
        /// </summary>
        public override int PreProcessForm()
        {
            /// 
            /// OBS! metoden skall INTE öveskrivas med en metod som returnarar void istället för int.
            /// Metoden som eventuellt kallar denna metod i basklassen är skriven för att returnera heltal och 
            /// förutsätter det. Man kan skapa egna metoder som finns utanför WinSkatt programkoden som returnerar
            /// void men dessa kan inte vara virtuella, utan måste returnera heltal. Metoden bör returnera 0 vanligtvis.
            /// 
            /// Viktigt! Skriv INTE kod som förändrar layouten, hanterar storlek och position, ramar, bakgrundsfält 
            /// grupper med mera i denna metoden. Använd tex en metod kallad ApplyPageLayout i stället.
            /// Metoden ApplyPageLayout bör då kallas från klassen RibbonGroups.
            /// 

            base.PreProcessForm();

            //Koll bokskatt och betalningsskyldighet

            ProcessControl(265005195);
            UpdateFormogenhet2();

            // These two fields are marked user-changed on every open, which prevents any
            // default-filling logic from overwriting them.
            SetUserChangedField(265005009, true);
            SetUserChangedField(265005010, true);

            GetValuesFromBFU();

            if ((GetMainForm() == 102) || (GetMainForm() == 0))   //124+ bor ha 0 här
            {
                EnableControls(true, 265005901, 265005905);
                SetHyperlinkText(265005901, "INK1");
                SetHyperlinkText(265005905, "BFU");
            }
            else
                EnableControls(false, 265005901, 265005905);

            return 0;
        }

        /// <summary>
        /// Anropas efter att man sparat och stängt blanketten men innan den kastas ur minnet.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();


            return 0;
        }

        /// <summary>
        /// <para>
        /// Anropas varje gång värdet ändrats i ett fält.
        /// </para>
        /// <para>
        /// Denna metod tar hand om det som skall göras i samband med att värdet i ett fält förändrats.
        /// </para>
        /// </summary>
        public override int ProcessControl(long controlNo)
        {


            base.ProcessControl(controlNo);

            long fieldNo = MainForm.ControlNoToFieldNo(controlNo);

            // Fields below 197 form rows of ten, and the last digit selects the column. Each
            // handled case returns 1 and skips the checks that follow.
            if (fieldNo < 197)								// 5.3.1 Särskild löneskatt på vinstandelar från kvalificerade delägarrätter
            {
                switch (fieldNo % 10)
                {
                    case 2:
                        GetAktiekurs(controlNo, false);
                        SumAll();
                        return 1;
                    case 1:
                        GetAktiekurs(controlNo + 1, false);
                        // Column 1 stores the product of columns 1 and 3 in column 6.
                        SetField(controlNo + 5, GetField(controlNo) * GetField(controlNo + 2));
                        SumAll();
                        return 1;
                    case 3:
                        SetField(controlNo + 3, GetField(controlNo - 2) * GetField(controlNo));
                        SumAll();
                        return 1;
                    case 4:
                        // Same prefill rule as on page 1: at least 200, status flag set, and the
                        // next field not edited, giving 30 percent rounded down.
                        if (IsStatusChanged("rbHamtaVardenFranBilaga", 1) && GetField(controlNo) >= 200 && !IsUserChangedField(controlNo + 1))
                        {
                            SetField(controlNo + 1, CTMath.RoundDown(GetField(controlNo) * 0.3));		  // hämta varden... underlag Skint 4294790     || H65004220 || H65004221
                        }

                        SumAll();
                        return 1;
                    case 5:
                    case 6:
                        SumAll();
                        return 1;
                }
            }

            if ((controlNo == 265005200) || (controlNo == 265005205))
            { // Summerar aktiepost
                GetAktiekurs(controlNo, false);
                SumAll();
            }
            else if ((controlNo == 265005201) || (controlNo == 265005206))
            {
                GetAktiekurs(controlNo - 1, false);
                SumAll();
            }
            else if ((controlNo == 265005202) || (controlNo == 265005207) || (controlNo == 265005211) ||
                    (controlNo == 265005216) || (controlNo == 265005221) || (controlNo == 265005226) ||
                    (controlNo == 265005227) || (controlNo == 265005233) || (controlNo == 265005234) ||
                    (controlNo == 265005235))
                SumAll();

            return 0;
        }

        /// <summary>
        /// Anropas när ett fält med en hyperlänk klickas med vänster musknapp.
        /// </summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            // The INK1 link is forced to the text P_1 before the form number is resolved. The BFU
            // link uses its own hyperlink text.
            if ((controlNo == 265005901) || (controlNo == 265005905))
            { // Fält i blanketten som har länkar till INK/BFU
                string s = GetHyperlinkText(controlNo);
                long fieldNo = 0;
                if (controlNo == 265005901)
                    s = "P_1";
                long formNo;
                formNo = GetFormNoFromHyperlinkText(s);
                       
                long multNo = GetFirstFreeMultNoInForm(formNo);
                Form form = FormModel.GetForm(FormNo, MultNo);
                if ((FormExist(formNo)) && (!ApplicationInfo.FormInfo.IsMainForm(formNo)))
                {
                    if (FormModel.GetFirstFormLinkedToForm(formNo, form) != null)
                        multNo = FormModel.GetFirstFormLinkedToForm(formNo, form).MultNo;
                    else if (ApplicationInfo.FormInfo.IsMultiple(formNo) && multNo > 1)
                        multNo = GetFirstMultNoInForm(formNo);
                }
                // fieldNo is always 0 here, so no specific field is targeted when the form is
                // shown.
                WinSkattMain.Instance.ShowForm(formNo, 0, MainForm.ControlNoToFieldNo(fieldNo), multNo);
          
            }
            return 0;
        }



        /// <summary>
        /// Anropas när ett fält med en undermeny klickas med höger musknapp.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // Unlike on page 1, the base handler is not called here; ProcessButtonClicked is
            // invoked through this class.
            ProcessButtonClicked(controlNo);

            ProcessRightMouseButtonDown_External(controlNo, choice, this);
            SetupInfogaTaBortPopupMenu(265, 265005);  //UDA265005

            return 0;
        }
        #endregion
    }
}
