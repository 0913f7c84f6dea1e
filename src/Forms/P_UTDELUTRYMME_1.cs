using System;
using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreMain;
using CoreMainForm;
using WinSkattDialogs;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;

namespace Forms
{
    /// <summary>
    /// Page 1 of the dividend allowance worksheet. The calculations are inherited from
    /// P_UTDELUTRYMME; this class only decides which field changes trigger them.
    /// </summary>
    public class P_UTDELUTRYMME_1 : P_UTDELUTRYMME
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
        public P_UTDELUTRYMME_1(long pageNo, long multNo)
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

            // Recalculates on open so the shared SumAll fields reflect the saved inputs and the
            // current state of page 2.
            SumAll();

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

            // These are pairs of adjacent input fields. A new input field outside these ranges
            // will not trigger a recalculation unless it is added here.
            if (((controlNo >= 780000020) && (controlNo <= 780000021)) || ((controlNo >= 780000023) && (controlNo <= 780000024)) || ((controlNo >= 780000050) && (controlNo <= 780000051)) ||
                ((controlNo >= 780000070) && (controlNo <= 780000071)) || ((controlNo >= 780000081) && (controlNo <= 780000082)) || ((controlNo >= 780000084) && (controlNo <= 780000085)))
            {
                SumAll();
            }

            else if ((controlNo == 780000061) || (controlNo == 780000062))
            {
                // Marking these fields as user-changed stops SumAll from overwriting them with the
                // share counts 780000021 and 780000022. There is no shown path that clears this
                // flag.
                SetUserChangedField(controlNo, true);
                SumAll();
            }

            else if (controlNo == 780000022)
            {
                // This is a warning only. SumAll still divides by the smaller total, so the share
                // ratio can go above 1.
                if (GetField(780000022) < GetField(780000021))
                {
                    // 780000022 is the divisor in SumAll, so a zero value only makes SumAll fall
                    // back to 0.
                    QuickMessage.Show("Totala antalet andelar kan inte vara mindre än dina andelar.", "Fel", QuickMessage.Type.OK, QuickMessage.Image.Error);
                }
                SumAll();
            }

            return 0;
        }

        /// <summary>
        /// Anropas när ett fält med en undermeny klickas med höger musknapp.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            ProcessButtonClicked(controlNo);
            return 0;
        }


        #endregion
    }
}
