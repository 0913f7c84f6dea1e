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
    /// Page 2 of the dividend allowance worksheet, holding the salary requirement. Its results in
    /// 780005023, 780005024 and 780005030 are read by page 1's SumAll.
    /// </summary>
    public class P_UTDELUTRYMME_2 : P_UTDELUTRYMME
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
        public P_UTDELUTRYMME_2(long pageNo, long multNo)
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

            // Only page 2's own fields are refreshed on open. SumAll is not called here, so page
            // 1's status text is refreshed when page 1 opens.
            UpdatePage2();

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

            // UpdatePage2 must run before SumAll, because SumAll reads 780005024, which
            // UpdatePage2 writes.
            if ((controlNo == 780005010) || (controlNo == 780005020))
            {
                UpdatePage2();
                SumAll();
            }

            else if (controlNo == 780005021)
            {
                // This is a warning only. The entered total is kept and both pages are
                // recalculated.
                if (GetField(780005021) < GetField(780005020))
                {
                    QuickMessage.Show("Beloppet kan inte vara lägre än din kontanta ersättning i fältet ovan", "Fel", QuickMessage.Type.OK, QuickMessage.Image.Error);
                }

                UpdatePage2();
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
