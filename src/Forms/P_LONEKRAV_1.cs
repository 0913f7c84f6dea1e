using System;
using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreMain;
using CoreMainForm;
using CoreSharedResources.Dialogs;
using CoreCommonTypes;

namespace Forms
{
    /// <summary>
    /// Worksheet for the salary requirement. All derived fields are rebuilt by SumAll from the
    /// entered fields 770000020 and 770000021 and the checkbox 770000010, so it is safe to call
    /// repeatedly.
    /// </summary>
    public class P_LONEKRAV_1 : WinSkattFormWorksheet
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
        public P_LONEKRAV_1(long pageNo, long multNo)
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

            // Runs once when the form opens, so the derived fields and the status text match the
            // stored inputs before the user edits anything.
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

            // A change to the checkbox or to the cash salary field can flip the status text, so
            // every derived field is recalculated.
            if ((controlNo == 770000010) || (controlNo == 770000020))
            {
                SumAll();
            }

            else if (controlNo == 770000021)
            {
                // This is a warning only. The value stays as entered and SumAll still runs, so the
                // requirement is then computed on a total below the cash salary.
                if (GetField(770000021) < GetField(770000020))
                {
                    QuickMessage.Show("Beloppet kan inte vara lägre än din kontanta ersättning i fältet ovan", "Fel", QuickMessage.Type.OK, QuickMessage.Image.Error);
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

        #region Tomma metoder som man kan skriva kod i

        /// <summary>
        /// Anropas i basklassen vid uträkningar.
        /// </summary>
        public override void SumAll()
        {
            // The order matters: 770000022 must be copied before 770000023 is derived from it, and
            // 770000024 is copied only after that.
            SetField(770000022, GetField(770000021));

            //(A65000021) 770000023
            // lönekrav
            if (GetField(770000022) == 0)
                SetField(770000023, 369000L);
            else
                SetField(770000023, CTMath.RoundUp(1, GetField(770000022) * 0.05 + 369000));   //UDA369000

            // The compared requirement is capped later at 615000. For example, 770000022 = 6000000
            // gives 6000000 * 0.05 + 369000 = 669000, so 615000 is used in the comparison.
            SetField(770000024, GetField(770000023));

            //5.4 Lönenivån för att

            double extra = CTMath.PosValue(GetField(770000021) - GetField(770000020));

            // For example, with extra = 100000, (369000 + 5000) / 0.95 = 393684.2 is rounded up to
            // 393685. Any extra above 4 986 000 hits the 615000 cap.
            double lSteg3LonenivaFoeandring = 0;

            // Always true, because PosValue has already clamped extra to zero or more. A negative
            // difference is therefore treated as zero.
            if (extra >= 0)
            {
                // 0,95 x belopp 2 + 369 000 = lönerekningsgränsen
                if ((369000 + 0.05 * extra) / 0.95 > 615000)
                    lSteg3LonenivaFoeandring = 615000;
                else
                    lSteg3LonenivaFoeandring = CTMath.RoundUp((369000 + 0.05 * extra) / 0.95);    //UDA369000
            }

            // The status stays empty until both salary fields are non-zero, so a half-filled form
            // shows neither pass nor fail.
            if ((GetField(770000021) != 0) && (GetField(770000020) != 0))
            {
                // When 770000010 is ticked, the form always shows a pass, regardless of the
                // amounts.
                if (GetXField(770000010) != "X" && (GetField(770000020) < CTMath.MinValue(GetField(770000024), 615000)))  		      // H65000011 //A65000012  //UDA615000
                    SetField(770000030, "Du klarar inte lönekravet. Med oförändrade löner på övriga hade din lön behövt vara " + lSteg3LonenivaFoeandring.ToString() + " kr");
                else
                    SetField(770000030, "Du klarar lönekravet!");
            }
            else
                SetField(770000030, "");
        }

        #endregion
    }
}
