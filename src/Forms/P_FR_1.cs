using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreConversionManager;
using CoreFormModel;
using CoreHelpManager;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using WinSkattMainClass;
using WinSkattDialogs;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;

namespace Forms
{
    /// <summary>
    /// Worksheet for capital and property. It links to INK1 and RU and has property dialogs behind
    /// the buttons 265000970 to 265000972.
    /// </summary>
    public class P_FR_1 : P_FR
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
        public P_FR_1(long pageNo, long multNo)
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

            // The order matters: tax values are updated before SumAll, and the call on 265000071
            // runs the deferral-row logic once on open.
            UpdateFormogenhet1();
            SetBeskattningsAr(265000004, false);
            ProcessControl(265000071);
            UpdateTaxValues();
            SumAll();

            // The INK1 links are enabled only when the main form is 102 or none is set.
            if ((GetMainForm() == 102) || (GetMainForm() == 0))   //124+ bor ha 0 här
            {
                EnableControls(true, 265000910, 265000911);
                SetHyperlinkText(265000910, "INK1");
                SetHyperlinkText(265000911, "INK1");
            }
            else
                EnableControls(false, 265000910, 265000911);

            SetHyperlinkText(265000912, "RU");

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


            {
                base.ProcessControl(controlNo);

                // These inputs change the tax values, so UpdateTaxValues has to run before the
                // totals are recalculated.
                if (((controlNo >= 265000007) && (controlNo <= 265000010)) || ((controlNo >= 265000014) && (controlNo <= 265000017)) || ((controlNo >= 265000025) && (controlNo <= 265000026)) ||
                      ((controlNo >= 265000032) && (controlNo <= 265000033)) || ((controlNo >= 265000163) && (controlNo <= 265000165)) || ((controlNo >= 265000173) && (controlNo <= 265000175)))
                {
                    UpdateTaxValues();
                    SumAll();
                }
                else if ((controlNo == 265000021) || (controlNo == 265000022) || (controlNo == 265000023) ||
                                        (controlNo == 265000028) || (controlNo == 265000029) || (controlNo == 265000030))
                {
                    // Both shares are clamped to zero or more.
                    SetField(265000024, CTMath.PosValue(CTMath.GetAndel(GetField(265000021), GetField(265000022), GetField(265000023))));
                    SetField(265000031, CTMath.PosValue(CTMath.GetAndel(GetField(265000028), GetField(265000029), GetField(265000030))));
                    SumAll();
                }

                else if ((controlNo >= 265000071) && (controlNo <= 265000116) && ((controlNo - 265000071) % 5 == 0))
                { // Summera där uppskovsbeloppet summeras
                    // Prefilling happens only when the status flag is set, the amount is at least
                    // 200, and the next field has not been edited by the user. For example, 1000
                    // prefills 300.
                    if (IsStatusChanged("rbHamtaVardenFranBilaga", 1) && GetField(controlNo) >= 200 && !IsUserChangedField(controlNo + 1))
                    {
                        SetField(controlNo + 1, CTMath.RoundDown(GetField(controlNo) * 0.3));		  // hämta varden... underlag Skint 4294790     || H65004220 || H65004221
                    }

                    SumAll();
                }

                else if (((controlNo >= 265000072) && (controlNo <= 265000115) && ((controlNo - 265000071) % 5 >= 1) && ((controlNo - 265000071) % 5 <= 2)) ||
                      ((controlNo >= 265000117) && (controlNo <= 265000123)) || ((controlNo >= 265000130) && (controlNo <= 265000132)) ||
                      ((controlNo >= 265000151) && (controlNo <= 265000152)) || ((controlNo >= 265000156) && (controlNo <= 265000157)))
                {
                    SumAll();
                }
            }

            return 0;
        }

        /// <summary>
        /// Anropas när ett fält med en hyperlänk klickas med vänster musknapp.
        /// </summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            ///
            /// Fält i blanketten som har länkar till INK/RU
            ///
            if ((controlNo == 265000910) || (controlNo == 265000911))
                WinSkattMain.Instance.ShowForm(102, 0, MainForm.ControlNoToFieldNo(102000010), 1);
            else if (controlNo == 265000912)
            {
                string s = GetHyperlinkText(controlNo);
                long formNo = 266;
                long multno = GetFirstFreeMultNoInForm(formNo);

                // The RU link reuses the instance linked to this form, or else the first instance
                // of a multiple form, before falling back to a new multNo.
                Form form = FormModel.GetForm(FormNo, MultNo);
                if ((FormExist(formNo)) && (!ApplicationInfo.FormInfo.IsMainForm(formNo)))
                {
                    if (FormModel.GetFirstFormLinkedToForm(formNo, form) != null)
                        multno = FormModel.GetFirstFormLinkedToForm(formNo, form).MultNo;
                    else if (ApplicationInfo.FormInfo.IsMultiple(formNo) && multno > 1)
                        multno = GetFirstMultNoInForm(formNo);
                }

                WinSkattMain.Instance.ShowForm(formNo, multno);
            }

            return 0;
        }



        /// <summary>
        /// Anropas när ett fält med en undermeny klickas med höger musknapp.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            ProcessRightMouseButtonDown_External(controlNo, choice, this);

            // The insert and remove menu is rebuilt after each right click.
            SetupInfogaTaBortPopupMenu(265, 265000);

            return 0;
        }

        /// <summary>
        /// Anropas när en knapp har klickats.
        /// </summary>
        public override int ProcessButtonClicked(long controlNo)
        {
            base.ProcessButtonClicked(controlNo);
            ///
            /// Knapparna FS, K och I
            ///
            long fromFormNo = 0;
            long fromValueNo = 0;
            long toFormNo = 0;
            long toValueNo = 0;
            long updateFormNo = 0;
            long updateValueNo = 0;
            long updateNo = 0;

            // Each button passes three field pairs to the dialog: from, to, and the two other rows
            // it updates. The mapping differs per button, so keep the sets consistent.
            if ((controlNo >= 265000970) && (controlNo <= 265000972))
            {
                if (controlNo == 265000970)
                {
                    fromFormNo = 265000700;
                    fromValueNo = 265000701;
                    toFormNo = 265000702;
                    toValueNo = 265000703;
                    updateFormNo = 265000707;
                    updateValueNo = 265000711;
                    updateNo = 265000943;
                }
                else if (controlNo == 265000971)
                {
                    fromFormNo = 265000704;
                    fromValueNo = 265000705;
                    toFormNo = 265000706;
                    toValueNo = 265000707;
                    updateFormNo = 265000703;
                    updateValueNo = 265000711;
                    updateNo = 265000944;
                }
                else if (controlNo == 265000972)
                {
                    fromFormNo = 265000708;
                    fromValueNo = 265000709;
                    toFormNo = 265000710;
                    toValueNo = 265000711;
                    updateFormNo = 265000703;
                    updateValueNo = 265000707;
                    updateNo = 265000945;
                }

                SmahusTomt.Open(fromFormNo, fromValueNo, toFormNo, toValueNo, updateFormNo, updateValueNo, updateNo, MultNo);
                // Nothing is recalculated if the dialog was cancelled.
                if (!SmahusTomt.Cancel)
                {
                    UpdateTaxValues();
                    SumAll();
                    UpdateCtrls();
                }
            }

            return 0;
        }
        #endregion
    }
}
