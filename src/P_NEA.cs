/*
 * Keeps one property's worksheet up to date: the income, cost and deduction totals on page one and
 * the surplus or deficit split on page two. SumAll starts a fixed chain. UpdatePage1 sets which
 * fields can be edited based on the linked buyer form. It then pulls in loan totals from linked
 * start-value forms and rent amounts from linked schedule forms, sums the page and colours the two
 * totals that should match. Last, it calls UpdatePage2. UpdatePage2 splits the balance and asks
 * linked buyer forms to recalculate when the page-two result changes. All values pass through the
 * base class's numbered fields, not through members of this class.
 */
using System.Data;
using CoreCommonTypes;
using CoreInfo;
using CoreFormModel;

using CommonWinSkattFunctions;
using CoreMainForm;

using CoreTableModel;
using CoreWarningManager;

using System.Windows.Media;

using CoreEventManager;

using WinSkattMainClass;

using CoreUtilities;

/// <summary>
/// Worksheet for one instance of form NAGON_ANNAN_FASTIGHET, identified by the page and instance
/// numbers given to the base constructor. It reads fields from other form types only through their
/// instance numbers and the links between instances.
/// </summary>
public class P_NEA : WinSkattFormWorksheet
{
    #region Constants

    /// <summary>
    /// Form numbers for the form types this worksheet reads from or links to. Each field constant
    /// below begins with the digits of one of these numbers, followed by a field part.
    /// </summary>
    private const long FORMID_KOPARE = 187L;
    private const long NAGON_ANNAN_FASTIGHET = 188L;
    private const long SKATTDEKALARATION_STARTVARDEN = 647L;
    private const long K3DEKLKPSAL = 330L;
    private const long K2MILJ = 525L;
    private const long K2AVSKATTER = 515L;
    private const long K2BIL = 510L;
    private const long K2_TEKNIK = 505L;
    private const long TK_ARRENDE_UTHYRNING = 526L;

    /// <summary>
    /// Read with GetXField on the linked buyer form. A value of "X" unlocks this form's income and
    /// cost fields.
    /// </summary>
    private const long KOPARE_BOSTAD_FRITIDSHUS = 187000025L;

    /// <summary>
    /// Fields on the start-value form. GetValuesFromBNE adds these up across every linked instance.
    /// </summary>
    private const long PERIODENS_ANNUITETSLAN = 647000018L;
    private const long PERIODENS_AMORTERING = 647000025L;
    private const long SUMMA_ANNUITETSLAN_BNE = 647000035L;
    private const long KVARSTAENDE_LAN = 647000045L;
    private const long BOSTADSRATTSINNEHAVARE_AMORTERING = 647000069L;
    private const long BOSTADSRATTSINNEHAVARE_RANTOR = 647000097L;
    private const long BOSTADSRATTSINNEHAVARE_KONTANTINSATS = 647000108L;
    private const long BOSTADSRATTSINNEHAVARE_LANEBELOPP = 647000114L;

    /// <summary>
    /// Paired amount and cost fields on the five schedule form types.
    /// GetValuesFromAvskrivningBilagor adds them into HYROR and ARRENDEINTAKT.
    /// </summary>
    private const long K3DEKLKPSAL_BELOPP_H = 330000172L;
    private const long K3DEKLKPSAL_KOSTNAD_H = 330000174L;
    private const long K2MILJ_FASTIGPAR335_BELOPP = 525000325L;
    private const long K2MILJ_FASTIGEJUPPL_BELOPP = 525005223L;
    private const long K2MILJ_FASTIGPAR335_KOSTN = 525000326L;
    private const long K2MILJ_FASTIGEJUPPL_KOSTN = 525005224L;
    private const long K2AVSKATTER_BELOPP_H = 515000172L;
    private const long K2AVSKATTER_KOSTN_H = 515000174L;
    private const long K2BIL_BELOPP_H = 510000173L;
    private const long K2BIL_KOSTN_H = 510000174L;
    private const long K2_TEKNIK_BELOPP_H = 505000145L;
    private const long K2_TEKNIK_KOSTN_H = 505000146L;
    private const long TK_ARRENDE_UTHYRNING_BELOPP = 526000104L;
    private const long TK_ARRENDE_UTHYRNING_AVKASTNINGSSKATT = 526000114L;

    /// <summary>
    /// Page-one income rows. UpdatePage1 adds all nine into NAGON_ANNAN_FASTIGHET_INKOMST_SUMMA.
    /// </summary>
    private const long NAGON_ANNAN_FASTIGHET_INKOMST_FASTIGHETENS_DEL_AV_K4_SKOGSBRUKSPLAN = 188000030L;
    private const long ARRENDEINTAKT = 188000031L;
    private const long NAGON_ANNAN_FASTIGHET_INKOMST_FRAN_SAMFALLIGHET = 188000032L;
    private const long UNDANTAGEN_FRAN_UTHYRNING = 188000033L;
    private const long NAGON_ANNAN_FASTIGHET_INKOMST_FRAN_BOSTADSRATTSFORENING = 188000034L;
    private const long HJALTERANTA = 188000040L;
    private const long RANTEINKOMST = 188000041L;
    private const long OVRIG_INKOMST_1 = 188000042L;
    private const long OVRIG_INKOMST_2 = 188000043L;
    private const long NAGON_ANNAN_FASTIGHET_INKOMST_SUMMA = 188000044L;

    /// <summary>
    /// Loan rows for page one. The first four are added to the cost sum and the four ending in BR
    /// or KONTANTINSATS are subtracted from it. All eight are locked and filled when a start-value
    /// form is linked.
    /// </summary>
    private const long ANNUITETSLAN_BELOPP = 188000050L;
    private const long ANNUITETSLAN_AMORTERING = 188000051L;
    private const long ANNUITETSLAN_RANTOR = 188000052L;
    private const long ANNUITETSLAN_TOTALT = 188000053L;
    private const long ANNUITETSLAN_AMORTERING_BR = 188000060L;
    private const long ANNUITETSLAN_RANTOR_BR = 188000061L;
    private const long ANNUITETSLAN_KONTANTINSATS = 188000062L;
    private const long ANNUITETSLAN_TOTALT_BR = 188000063L;
    private const long NAGON_ANNAN_FASTIGHET_KOSTNAD_SUMMA = 188000064L;

    private const long ANNUITETSLAN_BOLANEANDEL_JUST_X = 188000069L;
    private const long ANNUITETSLAN_BOLANEANDEL_JUST = 188000070L;
    private const long NAGON_ANNAN_FASTIGHET_INKOMST = 188000080L;
    private const long NAGON_ANNAN_FASTIGHET_KOSTNAD = 188000090L;
    private const long GRUNDAVDRAG = 188000100L;
    private const long PRIVAT_ANDEL = 188000101L;
    private const long BOSTADSRATTSFORENING_ANDEL = 188000102L;
    private const long ANDRA_FASTIGHET = 188000103L;
    private const long SUMMA_ANNUITETSLAN = 188000104L;
    private const long HYROR = 188000110L;
    private const long UNDANTAGEN_FRAN_UTHYRNING_AVKASTNINGSSKATT = 188000111L;
    private const long SALDO_AVDRAG_SCHABLONER = 188000120L;

    /// <summary>
    /// Page-two fields used by UpdatePage2 for the balance, the additions and deductions, the
    /// association share and the final split.
    /// </summary>
    private const long FASTIGHET_SALDO = 188005010L;
    private const long FASTIGHET_TILLAGG_1 = 188005011L;
    private const long FASTIGHET_AVDRAG_1 = 188005012L;
    private const long FASTIGHET_TILLAGG_2 = 188005013L;
    private const long FASTIGHET_AVDRAG_2 = 188005014L;
    private const long NAGON_ANNAN_FASTIGHET_3FASTIGHETENSINTAKTEROVERSKOTTAFORE4AVDRAG = 188005015L;
    private const long UNDERSKOTT_FRAN_FASTIGHET = 188005016L;
    private const long DELAR_ASSOCIATION_BOSTADSRATTSFORENING = 188005019L;
    private const long MEDDELART_UNDERTREDE_I_4AVDRAG = 188005020L;
    private const long UNDANTAGEN_UNDERSKOTT = 188005021L;
    private const long AVDRAG_FRAN_UNDERSKOTT_FRAN_OVERSKOTT = 188005022L;
    private const long JUSTERING_PERIODISERINGSFOND_OVERSKOTT = 188005023L;
    private const long NAGON_ANNAN_FASTIGHET_6AR1VILLAUNDERSKOTTSAVDRAG = 188005030L;
    private const long NAGON_ANNAN_FASTIGHET_7ARVILLAAVDRAGIBeraknadInkomst = 188005031L;

    #endregion

    public P_NEA(long pageNo, long multNo): base(pageNo, multNo)
    {
    }

    /// <summary>
    /// Recalculates the whole worksheet through UpdatePage1, which also runs UpdatePage2 at its
    /// end.
    /// </summary>
    public override void SumAll()
    {              
        UpdatePage1();            
    }

    #region GetValues

    /// <summary>
    /// Adds four loan fields and four tenant-owner fields over all start-value form instances
    /// linked to this instance. For example, two linked instances with PERIODENS_ANNUITETSLAN
    /// values of 1000 and 500 give 1500 in ANNUITETSLAN_BELOPP.
    /// </summary>
    public void GetValuesFromBNE()
    {
        double annuitetslanBeloppSum = 0;
        double annuitetslanAmorteringSum = 0;
        double annuitetslanSum = 0;
        double annuitetslanTotSum = 0;

        double bostadsrattAmorteringSum = 0;
        double bostadsrattRantaSum = 0;
        double bostadsrattKontantinsatsSum = 0;
        double bostadsrattTotSum = 0;
        bool linked = false;

        for (long m = this.GetFirstMultNoInForm(SKATTDEKALARATION_STARTVARDEN); m != 0; m = this.GetNextMultNoInForm(SKATTDEKALARATION_STARTVARDEN, m))
        {
            // IsLinkedTo is called with the start-value form first and this form second.
            // UpdatePage1 uses the opposite order for the buyer form.
            if (FormModel.IsLinkedTo(SKATTDEKALARATION_STARTVARDEN, m, NAGON_ANNAN_FASTIGHET, this.GetMultNo()))
            {
                linked = true;

                #region annuitetslan
                
                annuitetslanBeloppSum += this.GetField(PERIODENS_ANNUITETSLAN, m);
                annuitetslanAmorteringSum += this.GetField(PERIODENS_AMORTERING, m);
                // SUMMA_ANNUITETSLAN_BNE is stored in ANNUITETSLAN_RANTOR and KVARSTAENDE_LAN in
                // ANNUITETSLAN_TOTALT, by the mapping the SetField calls below use.
                annuitetslanSum += this.GetField(SUMMA_ANNUITETSLAN_BNE, m);
                annuitetslanTotSum += this.GetField(KVARSTAENDE_LAN, m);

                #endregion

                #region Bostadsrättsinnehavare

                bostadsrattAmorteringSum += this.GetField(BOSTADSRATTSINNEHAVARE_AMORTERING, m);
                bostadsrattRantaSum += this.GetField(BOSTADSRATTSINNEHAVARE_RANTOR, m);
                bostadsrattKontantinsatsSum += this.GetField(BOSTADSRATTSINNEHAVARE_KONTANTINSATS, m);
                bostadsrattTotSum += this.GetField(BOSTADSRATTSINNEHAVARE_LANEBELOPP, m);

                #endregion
            }
        }

        // With at least one link, the eight fields are locked and overwritten, even when the sums
        // are zero. With no link they are only unlocked and keep whatever was last written or
        // typed.
        if (linked)
        {
            SetReadOnlyOnControls(true, true, ANNUITETSLAN_BELOPP, ANNUITETSLAN_AMORTERING, ANNUITETSLAN_RANTOR, ANNUITETSLAN_TOTALT, ANNUITETSLAN_AMORTERING_BR, ANNUITETSLAN_RANTOR_BR, ANNUITETSLAN_KONTANTINSATS, ANNUITETSLAN_TOTALT_BR);

            #region Annuitetslan

            SetField(ANNUITETSLAN_BELOPP, annuitetslanBeloppSum);
            SetField(ANNUITETSLAN_AMORTERING, annuitetslanAmorteringSum);
            SetField(ANNUITETSLAN_RANTOR, annuitetslanSum);
            SetField(ANNUITETSLAN_TOTALT, annuitetslanTotSum);

            #endregion

            #region Bostadsrättsinnehavare

            SetField(ANNUITETSLAN_AMORTERING_BR, bostadsrattAmorteringSum);
            SetField(ANNUITETSLAN_RANTOR_BR, bostadsrattRantaSum);
            SetField(ANNUITETSLAN_KONTANTINSATS, bostadsrattKontantinsatsSum);
            SetField(ANNUITETSLAN_TOTALT_BR, bostadsrattTotSum);

            #endregion
        }
        else
        {
            SetReadOnlyOnControls(false, false, ANNUITETSLAN_BELOPP, ANNUITETSLAN_AMORTERING, ANNUITETSLAN_RANTOR, ANNUITETSLAN_TOTALT, ANNUITETSLAN_AMORTERING_BR, ANNUITETSLAN_RANTOR_BR, ANNUITETSLAN_KONTANTINSATS, ANNUITETSLAN_TOTALT_BR);
        }
    }

    /// <summary>
    /// Fills two pairs of page-one fields from linked forms. HYROR and ARRENDEINTAKT receive the
    /// sums from all five schedule form types, even though the accumulator names mention only K3.
    /// UNDANTAGEN_FRAN_UTHYRNING and its tax field receive the sums from TK_ARRENDE_UTHYRNING. Each
    /// pair is locked and written only when its own group has a link, and unlocked otherwise.
    /// </summary>
    public void GetValuesFromAvskrivningBilagor()
    {
        bool k3Linked = false;
        bool k2MiljLinked = false;
        bool k2AvskatterLinked = false;
        bool k2BilLinked = false;
        bool k2TeknikLinked = false;
        bool undantad = false;

        double k3HyrorFordran = 0;
        double k3ArrendeFordran = 0;

        double undantadSumBelopp = 0;
        double undantadSumSkatt = 0;

        // Every loop has the same shape: walk the instances of one form type until the next number
        // is 0, and add fields only from instances linked to this one.
        long m = this.GetFirstMultNoInForm(K3DEKLKPSAL);
        long currentForm = this.GetMultNo();
        while (m != 0)
        {
            if (FormModel.IsLinkedTo(K3DEKLKPSAL, m, NAGON_ANNAN_FASTIGHET, currentForm))
            {
                k3Linked = true;

                k3HyrorFordran += this.GetField(K3DEKLKPSAL_BELOPP_H, m);
                k3ArrendeFordran += this.GetField(K3DEKLKPSAL_KOSTNAD_H, m);
            }

            m = this.GetNextMultNoInForm(K3DEKLKPSAL, m);
        }

        m = this.GetFirstMultNoInForm(K2MILJ);
        while (m != 0)
        {
            if (FormModel.IsLinkedTo(K2MILJ, m, NAGON_ANNAN_FASTIGHET, currentForm))
            {
                k2MiljLinked = true;

                // The environment schedule adds two amount fields and two cost fields per
                // instance, where the other form types add one of each.
                k3HyrorFordran += this.GetField(K2MILJ_FASTIGPAR335_BELOPP, m) + this.GetField(K2MILJ_FASTIGEJUPPL_BELOPP, m);
                k3ArrendeFordran += this.GetField(K2MILJ_FASTIGPAR335_KOSTN, m) + this.GetField(K2MILJ_FASTIGEJUPPL_KOSTN, m);
            }

            m = this.GetNextMultNoInForm(K2MILJ, m);
        }

        m = this.GetFirstMultNoInForm(K2AVSKATTER);
        while (m != 0)
        {
            if (FormModel.IsLinkedTo(K2AVSKATTER, m, NAGON_ANNAN_FASTIGHET, currentForm))
            {
                k2AvskatterLinked = true;

                k3HyrorFordran += this.GetField(K2AVSKATTER_BELOPP_H, m);
                k3ArrendeFordran += this.GetField(K2AVSKATTER_KOSTN_H, m);
            }

            m = this.GetNextMultNoInForm(K2AVSKATTER, m);
        }

        m = this.GetFirstMultNoInForm(K2BIL);
        while (m != 0)
        {
            if (FormModel.IsLinkedTo(K2BIL, m, NAGON_ANNAN_FASTIGHET, currentForm))
            {
                k2BilLinked = true;

                k3HyrorFordran += this.GetField(K2BIL_BELOPP_H, m);
                k3ArrendeFordran += this.GetField(K2BIL_KOSTN_H, m);
            }

            m = this.GetNextMultNoInForm(K2BIL, m);
        }

        m = this.GetFirstMultNoInForm(K2_TEKNIK);
        while (m != 0)
        {
            if (FormModel.IsLinkedTo(K2_TEKNIK, m, NAGON_ANNAN_FASTIGHET, currentForm))
            {
                k2TeknikLinked = true;

                k3HyrorFordran += this.GetField(K2_TEKNIK_BELOPP_H, m);
                k3ArrendeFordran += this.GetField(K2_TEKNIK_KOSTN_H, m);
            }

            m = this.GetNextMultNoInForm(K2_TEKNIK, m);
        }

        m = this.GetFirstMultNoInForm(TK_ARRENDE_UTHYRNING);
        while (m != 0)
        {
            if (FormModel.IsLinkedTo(TK_ARRENDE_UTHYRNING, m, NAGON_ANNAN_FASTIGHET, currentForm))
            {
                undantad = true;

                undantadSumBelopp += this.GetField(TK_ARRENDE_UTHYRNING_BELOPP, m);
                undantadSumSkatt += this.GetField(TK_ARRENDE_UTHYRNING_AVKASTNINGSSKATT, m);
            }

            m = this.GetNextMultNoInForm(TK_ARRENDE_UTHYRNING, m);
        }

        if(undantad)
        {
            SetReadOnlyOnControls(true, true, UNDANTAGEN_FRAN_UTHYRNING_AVKASTNINGSSKATT, UNDANTAGEN_FRAN_UTHYRNING);

            SetField(UNDANTAGEN_FRAN_UTHYRNING_AVKASTNINGSSKATT, undantadSumSkatt);

            SetField(UNDANTAGEN_FRAN_UTHYRNING, undantadSumBelopp);
        }

        if (k3Linked || k2MiljLinked || k2AvskatterLinked || k2BilLinked || k2TeknikLinked)
        {
            SetReadOnlyOnControls(true, true, HYROR, ARRENDEINTAKT);

            SetField(HYROR, k3HyrorFordran);
            SetField(ARRENDEINTAKT, k3ArrendeFordran);
        }

        // Together with the blocks above, each pair ends up either locked and written, or unlocked
        // with its old value left in place.
        if (!undantad)
        {
            SetReadOnlyOnControls(false, false, UNDANTAGEN_FRAN_UTHYRNING, UNDANTAGEN_FRAN_UTHYRNING_AVKASTNINGSSKATT);
        }

        if (!k3Linked && !k2MiljLinked && !k2AvskatterLinked && !k2BilLinked && !k2TeknikLinked)
        {
            SetReadOnlyOnControls(false, false, HYROR, ARRENDEINTAKT);
        }
    }

    #endregion

    #region GotoHyperlink

    /// <summary>
    /// Opens the form named in the hyperlink text, at the page and field that controlNo encodes. By
    /// default it targets the first free instance number of that form. If the form exists and is
    /// not a main form, an instance already linked to this one takes priority.
    /// </summary>
    public void GoToHyperLink(string text, long controlNo)
    {
        long destFormNo = GetFormNoFromHyperlinkText(text);

        long destMultNo = this.GetFirstFreeMultNoInForm(destFormNo);

        Form currentForm = FormModel.GetForm(this.FormNo, this.MultNo);

        if (this.FormExist(destFormNo) && (!ApplicationInfo.FormInfo.IsMainForm(destFormNo))) //Linked form
        {
            if (FormModel.GetFirstFormLinkedToForm(destFormNo, currentForm) != null)
            {
                destMultNo = FormModel.GetFirstFormLinkedToForm(destFormNo, currentForm).MultNo;
            }
            else if (ApplicationInfo.FormInfo.IsMultiple(destFormNo) && (destMultNo > 1))
            {
                destMultNo = this.GetFirstMultNoInForm(destFormNo);
            }
        }

        long destPageNo = MainForm.ControlNoToPageNo(controlNo);

        WinSkattMain.Instance.ShowForm(destFormNo, destPageNo, MainForm.ControlNoToFieldNo(controlNo), destMultNo);
    }

    #endregion

    #region Update

    /// <summary>
    /// Main recalculation for page one. The link-based fill steps must run before the SumFields
    /// calls, because those sums read the fields the fill steps write.
    /// </summary>
    public void UpdatePage1()
    {
        // Each linked buyer instance sets the lock state in turn, so with several linked instances
        // the last one visited decides. With none linked, the lock state and values stay as they
        // were.
        for (long m = this.GetFirstMultNoInForm(FORMID_KOPARE); m != 0; m = this.GetNextMultNoInForm(FORMID_KOPARE, m))
        {
            if (FormModel.IsLinkedTo(NAGON_ANNAN_FASTIGHET, this.GetMultNo(), FORMID_KOPARE, m))
            {
                if (this.GetXField(KOPARE_BOSTAD_FRITIDSHUS, m) == "X")
                {
                    this.SetReadOnlyOnControls(false, false, NAGON_ANNAN_FASTIGHET_INKOMST, NAGON_ANNAN_FASTIGHET_KOSTNAD);
                }
                else
                {
                    // Locking also zeroes both fields, so amounts typed earlier drop out of
                    // avdragSumma below.
                    this.SetReadOnlyOnControls(true, true, NAGON_ANNAN_FASTIGHET_INKOMST, NAGON_ANNAN_FASTIGHET_KOSTNAD);

                    this.SetField(NAGON_ANNAN_FASTIGHET_INKOMST, 0);
                    this.SetField(NAGON_ANNAN_FASTIGHET_KOSTNAD, 0);
                }
            }
        }

        GetValuesFromBNE();

        GetValuesFromAvskrivningBilagor();


        #region Intakter

        double summaINK2 = SumFields(NAGON_ANNAN_FASTIGHET_INKOMST_FASTIGHETENS_DEL_AV_K4_SKOGSBRUKSPLAN, ARRENDEINTAKT, NAGON_ANNAN_FASTIGHET_INKOMST_FRAN_SAMFALLIGHET, UNDANTAGEN_FRAN_UTHYRNING, NAGON_ANNAN_FASTIGHET_INKOMST_FRAN_BOSTADSRATTSFORENING, HJALTERANTA, RANTEINKOMST, OVRIG_INKOMST_1, OVRIG_INKOMST_2);

        SetField(NAGON_ANNAN_FASTIGHET_INKOMST_SUMMA, summaINK2); //Intakter Summa

        #endregion

        #region Kostnader

        // Example: loan rows 1000, 200, 300 and 500 minus tenant-owner rows 100, 50, 0 and 250
        // give 2000 - 400 = 1600.
        double summaKostnader = SumFields(ANNUITETSLAN_BELOPP, ANNUITETSLAN_AMORTERING, ANNUITETSLAN_RANTOR, ANNUITETSLAN_TOTALT) - SumFields(ANNUITETSLAN_AMORTERING_BR, ANNUITETSLAN_RANTOR_BR, ANNUITETSLAN_KONTANTINSATS, ANNUITETSLAN_TOTALT_BR);

        SetField(NAGON_ANNAN_FASTIGHET_KOSTNAD_SUMMA, summaKostnader); //Kostnader Summa

        #endregion

        #region Avdrag och schabloner

        double avdragSumma = SumFields(NAGON_ANNAN_FASTIGHET_INKOMST, NAGON_ANNAN_FASTIGHET_KOSTNAD, GRUNDAVDRAG, PRIVAT_ANDEL, BOSTADSRATTSFORENING_ANDEL,
                                ANDRA_FASTIGHET);

        // With the X box set, the adjusted field is locked and filled with the difference from the
        // income sum. Then SUMMA_ANNUITETSLAN below becomes (summaINK2 - avdragSumma) +
        // avdragSumma. For example, income 5000 and deductions 3000 give an adjusted 2000 and a
        // total of 5000. Without the box, the value the user types is used.
        if (IsXSet(ANNUITETSLAN_BOLANEANDEL_JUST_X))
        {
            SetReadOnlyOnControl(ANNUITETSLAN_BOLANEANDEL_JUST, true, true);

            SetField(ANNUITETSLAN_BOLANEANDEL_JUST, summaINK2 - avdragSumma); //Bolaneandel avser fastighten Nummer (justerad)
        }
        else
        {
            SetReadOnlyOnControl(ANNUITETSLAN_BOLANEANDEL_JUST, false);
        }

        double annuitetslanSum = GetField(ANNUITETSLAN_BOLANEANDEL_JUST) + avdragSumma;

        SetField(SUMMA_ANNUITETSLAN, annuitetslanSum);

        // Example: costs 1600, HYROR 400 and exempt-rent tax 100 give a balance of 1600 - 500 =
        // 1100, which UpdatePage2 copies to FASTIGHET_SALDO.
        SetField(SALDO_AVDRAG_SCHABLONER, summaKostnader - (GetField(HYROR) + GetField(UNDANTAGEN_FRAN_UTHYRNING_AVKASTNINGSSKATT)));

        #endregion

        SolidColorBrush warningColor = null;

        // The fields are compared with exact double equality. Any difference, even a fractional
        // one, turns both totals red, and a match returns both to the grey ARGB 255,103,103,103.
        if (GetField(NAGON_ANNAN_FASTIGHET_INKOMST_SUMMA) != GetField(SUMMA_ANNUITETSLAN))
        {
            warningColor = Brushes.Red;
        }
        else
        {
            warningColor = new SolidColorBrush(Color.FromArgb(255, 103, 103, 103)); //Back to normal/original color
        }

        SetControlForegroundBrush(NAGON_ANNAN_FASTIGHET_INKOMST_SUMMA, warningColor);
        SetControlForegroundBrush(SUMMA_ANNUITETSLAN, warningColor);

        #region Warnings
        // Warnings are refreshed only after every page-one field above has been written, and page
        // two runs after that so it reads the final SALDO_AVDRAG_SCHABLONER.
        WarningManager.Instance.UpdateCurrentForm(this.FormNo, this.MultNo, this.PageNo);

        UpdatePage2();
        #endregion
    }

    //Page 2:
    public void UpdatePage2()
    {
        double fastighetensIntakterOverskott3 = 0;

        // Taken before any page-two field is written, so it holds the result of the previous pass.
        // The comparison at the end of this method depends on that.
        fastighetensIntakterOverskott3 = GetField(NAGON_ANNAN_FASTIGHET_3FASTIGHETENSINTAKTEROVERSKOTTAFORE4AVDRAG) - GetField(MEDDELART_UNDERTREDE_I_4AVDRAG) + GetField(UNDERSKOTT_FRAN_FASTIGHET) + GetField(UNDANTAGEN_UNDERSKOTT) - GetField(AVDRAG_FRAN_UNDERSKOTT_FRAN_OVERSKOTT) + GetField(JUSTERING_PERIODISERINGSFOND_OVERSKOTT);
        
        SetField(FASTIGHET_SALDO, GetField(SALDO_AVDRAG_SCHABLONER));

        // Example: balance 1100, additions 200 and 0, deductions 300 and 0 give 1100 + 200 - 300 =
        // 1000.
        SetField(NAGON_ANNAN_FASTIGHET_3FASTIGHETENSINTAKTEROVERSKOTTAFORE4AVDRAG, GetField(FASTIGHET_SALDO) + GetField(FASTIGHET_TILLAGG_1) - GetField(FASTIGHET_AVDRAG_1) + GetField(FASTIGHET_TILLAGG_2) - GetField(FASTIGHET_AVDRAG_2));

        // The association share counts when it is non-zero or when IsShowZero marks an entered
        // zero. It is divided by 100, so an entry of 25 gives a factor of 0.25. A non-negative
        // result feeds MEDDELART_UNDERTREDE_I_4AVDRAG and clears the deficit field. A negative one
        // writes CTMath.AbsNegValue of the result times the factor to UNDERSKOTT_FRAN_FASTIGHET
        // and clears the other field. If the share does not count, both fields keep their earlier
        // values.
        if ((GetField(DELAR_ASSOCIATION_BOSTADSRATTSFORENING) != 0 || IsShowZero(DELAR_ASSOCIATION_BOSTADSRATTSFORENING)) && GetField(NAGON_ANNAN_FASTIGHET_3FASTIGHETENSINTAKTEROVERSKOTTAFORE4AVDRAG) >= 0)
        {
            ConstMultiply(MEDDELART_UNDERTREDE_I_4AVDRAG, NAGON_ANNAN_FASTIGHET_3FASTIGHETENSINTAKTEROVERSKOTTAFORE4AVDRAG, GetField(DELAR_ASSOCIATION_BOSTADSRATTSFORENING) / 100);

            SetField(UNDERSKOTT_FRAN_FASTIGHET, 0);
        }
        else if ((GetField(DELAR_ASSOCIATION_BOSTADSRATTSFORENING) != 0 || IsShowZero(DELAR_ASSOCIATION_BOSTADSRATTSFORENING)) && GetField(NAGON_ANNAN_FASTIGHET_3FASTIGHETENSINTAKTEROVERSKOTTAFORE4AVDRAG) < 0)
        {
            SetField(UNDERSKOTT_FRAN_FASTIGHET, CTMath.AbsNegValue(GetField(NAGON_ANNAN_FASTIGHET_3FASTIGHETENSINTAKTEROVERSKOTTAFORE4AVDRAG)) * (GetField(DELAR_ASSOCIATION_BOSTADSRATTSFORENING) / 100));

            SetField(MEDDELART_UNDERTREDE_I_4AVDRAG, 0);
        }

        double fastighetensIntakterOverskott31 = 0;

        // Same formula as above, now run on the fields written in this pass. The result goes
        // through CTMath.PosValue and CTMath.AbsNegValue into two separate output fields.
        fastighetensIntakterOverskott31 = GetField(NAGON_ANNAN_FASTIGHET_3FASTIGHETENSINTAKTEROVERSKOTTAFORE4AVDRAG) - GetField(MEDDELART_UNDERTREDE_I_4AVDRAG) + GetField(UNDERSKOTT_FRAN_FASTIGHET) + GetField(UNDANTAGEN_UNDERSKOTT) - GetField(AVDRAG_FRAN_UNDERSKOTT_FRAN_OVERSKOTT) + GetField(JUSTERING_PERIODISERINGSFOND_OVERSKOTT);


        SetField(NAGON_ANNAN_FASTIGHET_6AR1VILLAUNDERSKOTTSAVDRAG, CTMath.PosValue(fastighetensIntakterOverskott31));
        SetField(NAGON_ANNAN_FASTIGHET_7ARVILLAAVDRAGIBeraknadInkomst, CTMath.AbsNegValue(fastighetensIntakterOverskott31));

        // The linked buyer forms are summed again only when this pass changed the page-two result
        // compared with the previous pass. When the result is unchanged, they are not
        // recalculated.
        if (fastighetensIntakterOverskott3 != fastighetensIntakterOverskott31)
        {
            SumLinkedForms(FORMID_KOPARE, NAGON_ANNAN_FASTIGHET, false); //Recalculate the linked forms
        }
    }
    #endregion
}
