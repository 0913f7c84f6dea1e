using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using CommonWinSkattFunctions;
using WinSkattMainClass;
using CoreFormModel;
using CoreMainForm;
using System.Linq;
using CoreHelpManager;

namespace SkatteberakningMain
{
    /// <summary>
    /// Interaction logic for Skatteberakning.xaml
    /// </summary>

    public partial class Skatteberakning : Window
    {
		/// <summary>
		/// Runs one full foundation tax calculation. It seeds form 920 and supplementary sheet 939
		/// if needed, pulls figures from 939 into 920, loads them into Stiftelse_Indata, runs
		/// Stiftelse.Compute, writes inputs and results back to 920, refreshes the window, then
		/// mirrors the 920 figures back into 939. aChoice 2 skips the pull from 939, so 920 is used
		/// as it stands.
		/// </summary>
		private void StiftelseSummering(long aChoice)
        {
            // Data and UD are created anew on each call, so the rate constants written to the form
            // below start from Stiftelse_Indata's own values and not from an earlier call.
            Stiftelse_Indata Data = new Stiftelse_Indata();
			Stiftelse_Utdata UD = new Stiftelse_Utdata();
				
            // Stiftelse gets Data and UD itself, so Compute reads the Data fields set below and
            // fills UD, which is read after it returns.
            Stiftelse B = new Stiftelse(Data, UD);

			// Form 920 is seeded only when first created, so later calls keep the values the user
			// entered.
			if (!WinSkattMain.Instance.AnyForm.FormExist(920, 1))
			{
				// Form 920 is created only in this branch. Every SetField below targets instance 1
				// of form 920.
				WinSkattMain.Instance.CreateForm(920, 1);

				// The ExtraBlanketter flag starts at 0, so the 939 setup below runs on the first
				// call.
				WinSkattMain.Instance.AnyForm.SetField(920010002   /* ExtraBlanketther */, 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(920000002   /* Underlag270 */, 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(920000003   /* Underlag150 */, 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(920000004   /* Underlag150 NY */, 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(920000005   /* Underlag300 NY */, 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(920000012   /* Pensionskostnader 17.89% */, 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(920000020   /* Pensionskostnader 24.26% */, 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(920000001   /* Underlag bolagsskatt */, 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(920000015   /* Preliminar skatt */, 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(920000099   /* KI Räntan automatisk beräkning Checkbox */, 0, 1);
                // The non-profit association flag starts from the checkbox. Later it is read from
                // the form, and the checkbox is then set from the form.
                WinSkattMain.Instance.AnyForm.SetField(920000033   /* Ideell förening */, Stiftelse_IdeelForening.IsChecked == true ? 1 : 0, 1);
                // 920000026 is both the manual-transfer flag read into Data and the skip flag that
                // SumAll tests for this return. Starting at 0 means the return is summed and,
                // after the calculation, the Auto radio button is checked.
                WinSkattMain.Instance.AnyForm.SetField(920000026, 0, 1);
				// A recommended attachment is stored only when the combo box has a selection.
				// Otherwise 920010003 stays as it was and is read again at the end of the method.
				if (StiftelseChooseBilaga.SelectedItem != null)
				{
					// The recommendation is written only here, when 920 is created. Later calls
					// keep whatever 920010003 holds.
					WinSkattMain.Instance.AnyForm.SetField(920010003, SetRecommendedFromActiveForm(), 1);
				}
			}
			// The rate constants come from a fresh Stiftelse_Indata on every call, so they replace
			// whatever the form held. They are read back into Data further down, so Compute always
			// sees these same values.
			WinSkattMain.Instance.AnyForm.SetField(920010052, Data.BOLAGSSKATT_PROCENT, 1);
			WinSkattMain.Instance.AnyForm.SetField(920010053, Data.FORMOGENHETS_PROCENT_STIFTELSE, 1);
			WinSkattMain.Instance.AnyForm.SetField(920010054, Data.BRYTPUNKT_FORMOGENHET_STIFTELSE, 1);
			WinSkattMain.Instance.AnyForm.SetField(920010055, Data.GRUNDAVDRAG_ALLMANNYTTIG_STIFTELSE, 1);

            // Sheet 939 is set up when it is missing, or when flag 920010002 is still 0. Setting
            // the flag to 1 keeps later calls from creating and seeding it again.
            if (!WinSkattMain.Instance.AnyForm.FormExist(939, 1) || WinSkattMain.Instance.AnyForm.GetField(920010002 /* ExtraBlanketter */, 1) == 0.0)
            {
                // A missing 939 is created here even when 920 already existed.
                WinSkattMain.Instance.CreateForm(939, 1);

                // The flag is set to 1 together with the 939 setup, so the setup does not repeat
                // while 939 exists.
                WinSkattMain.Instance.AnyForm.SetField(920010002   /* ExtraBlanketter */, 1, 1);
                // The two 939 radio buttons are set as a pair from 920000099, so exactly one of
                // them is 1. If the auto flag is 0, 939005111 is 1 and 939005112 is 0; if the flag
                // is anything else, it is the other way round.
                WinSkattMain.Instance.AnyForm.SetField(939005111   /* Radio button Manuell*/, WinSkattMain.Instance.AnyForm.GetField(920000099 /* Radio button Manuell/Auto */, 1) == 0.0 ? 1 : 0, 1);
                WinSkattMain.Instance.AnyForm.SetField(939005112   /* Radio button Manuell*/, WinSkattMain.Instance.AnyForm.GetField(920000099 /* Radio button Manuell/Auto */, 1) == 0.0 ? 0 : 1, 1);
            }

            // For every choice except 2, the base, property, interest and foreign-tax figures on
            // 939 replace those on 920 before the calculation. With choice 2, the figures already
            // on 920 are used without change.
            if (aChoice != 2)
			{
				// These copies run in order, so a 920 field written twice ends up with the later
				// value.
				WinSkattMain.Instance.AnyForm.SetField(920000001 /* Underlag Bolagsskatt*/, WinSkattMain.Instance.AnyForm.GetField(939000007 /* Bolagsskatt BERÄKNAT Bolagsskatt - BF100421 */, 1), 1);
				// 920000005 is zeroed here and then overwritten a few lines down from 939000019,
				// so the value that stays is the one from 939.
				WinSkattMain.Instance.AnyForm.SetField(920000005, 0, 1); // (DANASKATT - utgick)
				// 920000006, 920000007 and 920000008 are cleared on every pull and are not read
				// into Data in this method.
				WinSkattMain.Instance.AnyForm.SetField(920000006, 0, 1); // Historiska underskott (INBERÄKNAT 2013 eller tidigare år)
				WinSkattMain.Instance.AnyForm.SetField(920000007, 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(920000002 /* Underlag270 */, WinSkattMain.Instance.AnyForm.GetField(939000015 /* Underlag270- Avkastningsskatt Fastighetsskatt Bostadshus med taxvärde över 1 miljon kr. */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000003 /* Underlag150 */, WinSkattMain.Instance.AnyForm.GetField(939000017/* Underlag150- Avkastningsskatt - GAMMALT */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000004 /* Underlag150 NY */, WinSkattMain.Instance.AnyForm.GetField(939000018/* Underlag150- Avkastningsskatt - NYTT - Kriterier för Lägre avkastningskrav */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000005 /* Underlag150 NY 2013 */, WinSkattMain.Instance.AnyForm.GetField(939000019 /* Underlag300- Avkastningsskatt - Standardbestämmelsen */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000008, 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(920000040 /* Småhus fullskatt */, WinSkattMain.Instance.AnyForm.GetField(939000002 /* BF100506 Beräkning Underlag fastighetsskatt */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000041 /* Småhus halvskatt */, WinSkattMain.Instance.AnyForm.GetField(939000009 /* BF100506 Beräkning Underlag fastighetsskatt */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000042 /* Tomt Småhus undantag under uppförande */, WinSkattMain.Instance.AnyForm.GetField(939000003 /* BF100506 Beräkning Underlag fastighetsskatt */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000049 /* Tomt Hyreshus undantag under uppförande */, WinSkattMain.Instance.AnyForm.GetField(939000014 /* BF100506 Beräkning Underlag fastighetsskatt */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000043 /* Hyreshus fullskatt */, WinSkattMain.Instance.AnyForm.GetField(939000004 /* BF100506 Beräkning Underlag fastighetsskatt */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000044 /* Hyreshus halvskatt */, WinSkattMain.Instance.AnyForm.GetField(939000005 /* BF100506 Beräkning Underlag fastighetsskatt */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000045 /* Lokaler Tidigare industri */, WinSkattMain.Instance.AnyForm.GetField(939000016 /* BF100506 Beräkning Underlag fastighetsskatt */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000046 /* Industri */, WinSkattMain.Instance.AnyForm.GetField(939000006 /* BF100506 Beräkning Underlag fastighetsskatt */, 1), 1);
				// 920000047 takes its value from 939000001. In the copy back below, 939000001 is
				// written from 920000047 twice.
				WinSkattMain.Instance.AnyForm.SetField(920000047 /* Vattenkraft */, WinSkattMain.Instance.AnyForm.GetField(939000001 /* Servicebostad i byggnad med annat uthyrt bostadsförhållande */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000048 /* Vindkraftverk */, WinSkattMain.Instance.AnyForm.GetField(939000012 /* Uthyrningsbar värmebehovande lokalarea (lokaler tillbyggda, om-, och tillbyggda efter 2000-01-01 eller industri/industrilokaler 100%) */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000020 /* Underlag Pensionskostnader 24.26% */, WinSkattMain.Instance.AnyForm.GetField(939000034 /* Underlag Pensionskostnader 24.26% Bolagsskatt */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000096 /* KI-Ränta: Bas Ränta */, WinSkattMain.Instance.AnyForm.GetField(939005002 /* KI-Ränta: Bas Ränta */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000097 /* KI-Ränta: Bas Ränta Ändrat*/, WinSkattMain.Instance.AnyForm.GetField(939005004 /* KI-Ränta: Bas Ränta Ändrat */, 1), 1);
				// 939005112 equal to 1.0 gives an auto flag of 1. Any other value, including a
				// missing one read as 0, gives 0.
				WinSkattMain.Instance.AnyForm.SetField(920000099 /* KI-Ränta: Automatisk beräkning */, WinSkattMain.Instance.AnyForm.GetField(939005112 /* KI-Ränta: Radio button Manuell */, 1) == 1.0 ? 1 : 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(920000098 /* KI-Ränta: Beräknad Ränta */, WinSkattMain.Instance.AnyForm.GetField(939005007 /* KI-Ränta: Beräknad Ränta */, 1), 1);
				// Dates are text fields, so they go through GetXField. Using GetField here would
				// lose them.
				WinSkattMain.Instance.AnyForm.SetField(920000110 /* KI-Ränta: Bas Ränta Datum */, WinSkattMain.Instance.AnyForm.GetXField(939005001 /* KI-Ränta: Bas Ränta Datum */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000111 /* KI-Ränta: Bas Ränta Datum Ändrad*/, WinSkattMain.Instance.AnyForm.GetXField(939005003 /* KI-Ränta: Bas Ränta Datum Ändrad */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000112 /* KI-Ränta: Beslutsdatum */, WinSkattMain.Instance.AnyForm.GetXField(939005005 /* KI-Ränta: Beslutsdatum */, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000113 /* KI-Ränta: Betalningsdatum */, WinSkattMain.Instance.AnyForm.GetXField(939005006	 /* KI-Ränta: Betalningsdatum */, 1), 1);
				// The year type picks which block of 939 fields feeds the 920000114 to 920000131
				// range. The 939010020 to 939010037 block is used for the current year, and the
				// 939010001 to 939010018 block otherwise. The copy back at the end uses the same
				// choice, so the two stay paired.
				if (typeOfdebitering == DebiteringsForteckning.DebiteringThisYear)
				{
					// In this block, 939010020 and 939010022 to 939010037 feed 920000114 to
					// 920000130 in order, and 939010021 feeds the last field, 920000131. The copy
					// back maps 920000131 to 939010021 again.
					WinSkattMain.Instance.AnyForm.SetField(920000114 /* Utlevering: Summa skatt */, WinSkattMain.Instance.AnyForm.GetField(939010020 /* Fastighetsskatt från och med 2007 - - Summariciel */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000115 /* Utlevering: Statlig inkomstskatt */, WinSkattMain.Instance.AnyForm.GetField(939010022 /* Avkastningskatt från och med 2007 - Summariciel */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000116 /* Utlevering: Avkastningsskatt */, WinSkattMain.Instance.AnyForm.GetField(939010023 /* BF100422 UTL2014: Underlag Skatt sparande poster tom 600.000:- - Sparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000117 /* Utlevering: Summa statlig inkomst och kapitalskatt */, WinSkattMain.Instance.AnyForm.GetField(939010024 /* BF100423 UTH2014: Underlag Skatt sparande poster tom 600.000:- - Sparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000118 /* Utlevering: Inkomst för skatteberäkning */, WinSkattMain.Instance.AnyForm.GetField(939010025 /* BF100425 UTH2014: Underlag Skatt sparande poster över 600.000:- - Sparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000119 /* Utlevering: Åretsb berörande skatten */, WinSkattMain.Instance.AnyForm.GetField(939010026 /* BF100426 UTH2014: Underlag Skatt sparande poster över 600.000:- - Elsparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000120 /* Utlevering: Ev. Statlig skatt på annat sätt*/, WinSkattMain.Instance.AnyForm.GetField(939010027 /* BF100427 UTH2014: Underlag Skatt sparande poster över 600.000:- - Säljaransvar i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000121 /* Utlevering: Svensk skatt före avdrag??*/, WinSkattMain.Instance.AnyForm.GetField(939010028 /* BF100428 UTH2014: Underlag Skatt sparande poster över 600.000:- - 20% spärb i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000122 /* Utlevering: Svensk skatt efter avdrag*/, WinSkattMain.Instance.AnyForm.GetField(939010029 /* BF100429 UTH2014: Underlag Skatt sparande poster över 600.000:- - Buffertsparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000123 /* Utlevering: Avgår tidigare Skatteminskning??*/, WinSkattMain.Instance.AnyForm.GetField(939010030 /* BF100430 UTH2014: Underlag Skatt sparande poster över 600.000:- - Ej godk elsparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000124 /* Utlevering: Återstår??*/, WinSkattMain.Instance.AnyForm.GetField(939010031 /* BF100431 UTH2014: Underlag Skatt sparande poster över 600.000:- - Ökat sparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000125 /* Utlevering: Svensk Skatt */, WinSkattMain.Instance.AnyForm.GetField(939010032 /* BF100432 UTH2014: Underlag Skatt sparande poster över 600.000:- - Ökat sparande på ISK i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000126 /* Utlevering: Svenk Skatt CarryForward */, WinSkattMain.Instance.AnyForm.GetField(939010033 /* BF100433 UTH2014: Underlag Skatt sparande poster över 600.000:- - Ökat sparande i fonder från 2014 */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000127 /* Utlevering: Svensk Skatt Inkomstår*/, WinSkattMain.Instance.AnyForm.GetField(939010034 /* BF100434 UTH2014: Underlag Skatt sparande poster över 600.000:- - sal1 i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000128 /* Utlevering: Skatteminskning CarryForward */, WinSkattMain.Instance.AnyForm.GetField(939010035 /* BF100435 UTH2014: Underlag Skatt sparande poster över 600.000:- - sal2 i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000129 /* Utlevering: Svensk Skatt före avräkning */, WinSkattMain.Instance.AnyForm.GetField(939010036 /* BF100436 UTH2014: Underlag Skatt sparande poster över 600.000:- - sal3 i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000130/* Utlevering: Svensk Skatt efter avräkning */, WinSkattMain.Instance.AnyForm.GetField(939010037 /* BF100437 UTH2014: Underlag Skatt sparande poster över 600.000:- - Mikroföretagarsparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000131 /* Utlevering: Manuell (0=NEJ,1=JA) */, WinSkattMain.Instance.AnyForm.GetField(939010021 /* BF100421 UTH2014: Underlag Skatt sparande poster över 600.000:- - Riskkapitalavdrag i fonder */, 1), 1);
				}
				else
				{
					// Here 939010001 to 939010018 feed 920000114 to 920000131 one to one.
					WinSkattMain.Instance.AnyForm.SetField(920000114 /* Utlevering: Summa skatt */, WinSkattMain.Instance.AnyForm.GetField(939010001 /* Fastighetsskatt PREL 2006 - Summariciel */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000115 /* Utlevering: Statlig inkomstskatt */, WinSkattMain.Instance.AnyForm.GetField(939010002 /* Avkastningskatt PREL 2006 - Summariciel */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000116 /* Utlevering: Avkastningsskatt */, WinSkattMain.Instance.AnyForm.GetField(939010003 /* BF100412 UTL2006: Underlag Skatt sparande poster tom 600.000:- - Sparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000117 /* Utlevering: Summa statlig inkomst och kapitalskatt */, WinSkattMain.Instance.AnyForm.GetField(939010004 /* BF100413 UTH2006: Underlag Skatt sparande poster tom 600.000:- - Sparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000118 /* Utlevering: Inkomst för skatteberäkning */, WinSkattMain.Instance.AnyForm.GetField(939010005 /* BF100415 UTH2006: Underlag Skatt sparande poster över 600.000:- - Sparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000119 /* Utlevering: Åretsb berörande skatten */, WinSkattMain.Instance.AnyForm.GetField(939010006 /* BF100416 UTH2006: Underlag Skatt sparande poster över 600.000:- - Elsparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000120 /* Utlevering: Ev. Statlig skatt på annat sätt*/, WinSkattMain.Instance.AnyForm.GetField(939010007 /* BF100417 UTH2006: Underlag Skatt sparande poster över 600.000:- - Säljaransvar i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000121 /* Utlevering: Svensk skatt före avdrag??*/, WinSkattMain.Instance.AnyForm.GetField(939010008 /* BF100418 UTH2006: Underlag Skatt sparande poster över 600.000:- - 20% spärb i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000122 /* Utlevering: Svensk skatt efter avdrag*/, WinSkattMain.Instance.AnyForm.GetField(939010009 /* BF100419 UTH2006: Underlag Skatt sparande poster över 600.000:- - Buffertsparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000123 /* Utlevering: Avgår tidigare Skatteminskning??*/, WinSkattMain.Instance.AnyForm.GetField(939010010 /* BF100420 UTH2006: Underlag Skatt sparande poster över 600.000:- - Ej godk elsparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000124 /* Utlevering: Återstår??*/, WinSkattMain.Instance.AnyForm.GetField(939010011 /* BF100421 UTH2006: Underlag Skatt sparande poster över 600.000:- - Ökat sparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000125 /* Utlevering: Svensk Skatt */, WinSkattMain.Instance.AnyForm.GetField(939010012 /* BF100422 UTH2006: Underlag Skatt sparande poster över 600.000:- - Ökat sparande på ISK i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000126 /* Utlevering: Svenk Skatt CarryForward */, WinSkattMain.Instance.AnyForm.GetField(939010013 /* BF100423 UTH2006: Underlag Skatt sparande poster över 600.000:- - Ökat sparande i fonder från 2014 */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000127 /* Utlevering: Svensk Skatt Inkomstår*/, WinSkattMain.Instance.AnyForm.GetField(939010014 /* BF100424 UTH2006: Underlag Skatt sparande poster över 600.000:- - sal1 i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000128 /* Utlevering: Skatteminskning CarryForward */, WinSkattMain.Instance.AnyForm.GetField(939010015 /* BF100425 UTH2006: Underlag Skatt sparande poster över 600.000:- - sal2 i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000129 /* Utlevering: Svensk Skatt före avräkning */, WinSkattMain.Instance.AnyForm.GetField(939010016 /* BF100426 UTH2006: Underlag Skatt sparande poster över 600.000:- - sal3 i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000130/* Utlevering: Svensk Skatt efter avräkning */, WinSkattMain.Instance.AnyForm.GetField(939010017 /* BF100427 UTH2006: Underlag Skatt sparande poster över 600.000:- - Mikroföretagarsparande i fonder */, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(920000131 /* Utlevering: Manuell (0=NEJ,1=JA) */, WinSkattMain.Instance.AnyForm.GetField(939010018 /* BF100418 UTH2006: Underlag Skatt sparande poster över 600.000:- - Riskkapitalavdrag i fonder */, 1), 1);
				}
				// The two supplementary payments and the tax account balance are pulled for either
				// year type.
				WinSkattMain.Instance.AnyForm.SetField(920000016 /* Kompletteringsbetalning 10/12  */, WinSkattMain.Instance.AnyForm.GetField(939015022 /* BF100440- UTL: Preliminär A-skatt DATUM 12/02/2012 t.o.m. 2013/12/13 - Kompletteringsbetalning 10/12*/, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920000017 /* Kompletteringsbetalning 12/12 */, WinSkattMain.Instance.AnyForm.GetField(939015023 /* BF100442- UTL: Preliminär A-skatt DATUM 13/12/2012 t.o.m. 2013/12/13 - Kompletteringsbetalning 12/12*/, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(920010050/* Saldo på Skattekonto */, WinSkattMain.Instance.AnyForm.GetField(939015028 /* BF100446- Saldo på Skattekonto EXKL förf.ränta */, 1), 1);

				// 920000015 is taken from 939 only when the year type is not the current year. For
				// the current year it keeps its own value and is also read as PreliminarSkatt.
				if (typeOfdebitering != DebiteringsForteckning.DebiteringThisYear)
				{
					WinSkattMain.Instance.AnyForm.SetField(920000015 /* Kompletteringsbetalning 09/13 */, WinSkattMain.Instance.AnyForm.GetField(939020014 /* BF100414 DEB2014: Preliminär A-skatt DATUM 14/02/2013 t.o.m. 2014/12/12 -  Kompletteringsbetalning 9/13 */, 1), 1);
				}

				// Only the sole-proprietor reduction 920000027 is pulled. 920000028 is written
				// from the result further down.
				WinSkattMain.Instance.AnyForm.SetField(920000027 /* Reduktion Mikroföretag enskild firma */, WinSkattMain.Instance.AnyForm.GetField(939020100 /* BF100441- DEB2014: EJ ÅRL/K2: Reduktion för mikroföretag med enskild firma */, 1), 1);
			}

            // The calls without a form-number argument read 920 in the same way the SetField calls
            // above wrote it with 1.
            Data.UnderlagBolagsSkatt = WinSkattMain.Instance.AnyForm.GetField(920000001);
            Data.UnderlagAvkastningsSkatt270 = WinSkattMain.Instance.AnyForm.GetField(920000002);
            Data.UnderlagAvkastningsSkatt150 = WinSkattMain.Instance.AnyForm.GetField(920000003);
            Data.UnderlagAvkastningsSkatt150_NY = WinSkattMain.Instance.AnyForm.GetField(920000004);
            Data.UnderlagAvkastningsSkatt300_NY = WinSkattMain.Instance.AnyForm.GetField(920000005);
            // These older property bases are always passed as zero. The property figures go
            // through the *Avgift and *Ny fields read below.
            Data.smahusHalvSkatt = 0.0;
            Data.hyreshusHalvSkatt = 0.0;
            Data.hyreshusFullSkatt = 0.0;
            Data.smahusFullSkatt = 0.0;
            // 920000012 is not pulled from 939, so Compute sees the value on 920, which starts at
            // 0 when the form is created.
            Data.UnderlagPensionskostnader1789 = WinSkattMain.Instance.AnyForm.GetField(920000012);
            Data.namn = WinSkattMain.Instance.AnyForm.GetXField(920000013);
            Data.pNr = WinSkattMain.Instance.AnyForm.GetXField(920000014);
            // For the current year, 920000015 is the form's own value. For other years it was just
            // pulled from 939020014.
            Data.PreliminarSkatt = WinSkattMain.Instance.AnyForm.GetField(920000015);
            Data.betaltSenastFeb10 = WinSkattMain.Instance.AnyForm.GetField(920000016);
            Data.betaltSenastMaj03 = WinSkattMain.Instance.AnyForm.GetField(920000017);
            // 920000018 is neither seeded nor pulled here, so it holds whatever was entered on
            // 920.
            Data.betaltSenastJun30 = WinSkattMain.Instance.AnyForm.GetField(920000018);
            // kiRanta is read from 920000019 and written back from Data after Compute.
            Data.kiRanta = WinSkattMain.Instance.AnyForm.GetField(920000019);
            Data.UnderlagPensionskostnader2426 = WinSkattMain.Instance.AnyForm.GetField(920000020);
            // Like the older half and full bases above, these four fields always reach Compute as
            // zero.
            Data.industri = 0.0;
            Data.vindkraftverk = 0.0;
            Data.vattenkraft = 0.0;
            Data.lokaler = 0.0;
            Data.smahusFullAvgift = WinSkattMain.Instance.AnyForm.GetField(920000040);
            Data.smahusHalvAvgift = WinSkattMain.Instance.AnyForm.GetField(920000041);
			Data.tomtSmahusHusUnderUppforande = WinSkattMain.Instance.AnyForm.GetField(920000042);
			Data.tomtHyreshusUnderUppforande = WinSkattMain.Instance.AnyForm.GetField(920000049);
			Data.hyreshusFullAvgift = WinSkattMain.Instance.AnyForm.GetField(920000043);
			Data.hyreshusHalvAvgift = WinSkattMain.Instance.AnyForm.GetField(920000044);
			Data.lokalerNy = WinSkattMain.Instance.AnyForm.GetField(920000045);
			Data.industriNy = WinSkattMain.Instance.AnyForm.GetField(920000046);
			Data.vattenkraftNy = WinSkattMain.Instance.AnyForm.GetField(920000047);
			Data.vindkraftverkNy = WinSkattMain.Instance.AnyForm.GetField(920000048);
			// Flags are stored as doubles, so they are tested against exactly 1.0. Any other
			// stored value counts as false.
			Data.manuelTransfer = WinSkattMain.Instance.AnyForm.GetField(920000026) == 1.0;
			// The late fee 920000031 is not pulled from 939. The window shows it from the form
			// below.
			Data.forseningsAvgift = WinSkattMain.Instance.AnyForm.GetField(920000031);
			// StiftelseAllman follows 920000033. That field was seeded from the non-profit
			// checkbox when 920 was created, and the checkbox is set back from it at the end.
			Data.StiftelseAllman = WinSkattMain.Instance.AnyForm.GetField(920000033) == 1.0;
			Data.kiRantaBasRanta = WinSkattMain.Instance.AnyForm.GetField(920000096);
			Data.kiRantaBasRantaAndrat = WinSkattMain.Instance.AnyForm.GetField(920000097);
			Data.kiRantaBeraknad = WinSkattMain.Instance.AnyForm.GetField(920000098);
			Data.kiRantaAutoCalculate = WinSkattMain.Instance.AnyForm.GetField(920000099) == 1.0;
			Data.kiRantaBasRantaDatum = WinSkattMain.Instance.AnyForm.GetXField(920000110);
			Data.kiRantaBasRantaDatumAndrat = WinSkattMain.Instance.AnyForm.GetXField(920000111);
			Data.kiRantaBeslutsDatum = WinSkattMain.Instance.AnyForm.GetXField(920000112);
			Data.kiRantaBetalningDatum = WinSkattMain.Instance.AnyForm.GetXField(920000113);
            // 920000185 is a text field with no counterpart pulled from 939.
            Data.kiRantaKomplDatum2 = WinSkattMain.Instance.AnyForm.GetXField(920000185);

			// These foreign-tax inputs are the fields the year-type block above filled, unless
			// choice is 2.
			Data.UtlSummaSkatt = WinSkattMain.Instance.AnyForm.GetField(920000114);
			Data.UtlStInkSkatt = WinSkattMain.Instance.AnyForm.GetField(920000115);
			Data.UtlAvkastskatt = WinSkattMain.Instance.AnyForm.GetField(920000116);
			Data.UtlSummaStInkSkatt = WinSkattMain.Instance.AnyForm.GetField(920000117);
			Data.UtlInkomst = WinSkattMain.Instance.AnyForm.GetField(920000118);
			Data.UtlTotInkomstForeAvdrag = WinSkattMain.Instance.AnyForm.GetField(920000119);
			Data.UtlSummaSparrbelopp = WinSkattMain.Instance.AnyForm.GetField(920000120);
			Data.UtlSkattAltSparrBelopp = WinSkattMain.Instance.AnyForm.GetField(920000121);
			Data.UtlSvenskSkattForeAvdrag = WinSkattMain.Instance.AnyForm.GetField(920000122);
			Data.UtlSvenskSkattEfterAvdrag = WinSkattMain.Instance.AnyForm.GetField(920000123);
			Data.UtlAvgarSkatteminskning = WinSkattMain.Instance.AnyForm.GetField(920000124);
			Data.UtlAterstar = WinSkattMain.Instance.AnyForm.GetField(920000125);
			Data.UtlSkatt = WinSkattMain.Instance.AnyForm.GetField(920000126);
			Data.UtlSkattCarryForward = WinSkattMain.Instance.AnyForm.GetField(920000127);
			Data.UtlSkattInkomstAr = WinSkattMain.Instance.AnyForm.GetField(920000128);
			Data.UtlSkatteMinskningCarryForward = WinSkattMain.Instance.AnyForm.GetField(920000129);
			Data.UtlSvenskSkattEfterAvrakning = WinSkattMain.Instance.AnyForm.GetField(920000130);
			Data.UtlManuellInmatning = WinSkattMain.Instance.AnyForm.GetField(920000131);

			// The reduction input comes from 920000027, which the pull fills from 939020100.
			Data.reduktionMikroEl = WinSkattMain.Instance.AnyForm.GetField(920000027);

		    // These are read back from the fields written near the top of the method, so the
		    // values Compute uses match what the form stores.
		    Data.BOLAGSSKATT_PROCENT = WinSkattMain.Instance.AnyForm.GetField(920010052);
            Data.FORMOGENHETS_PROCENT_STIFTELSE = WinSkattMain.Instance.AnyForm.GetField(920010053);
            Data.BRYTPUNKT_FORMOGENHET_STIFTELSE = WinSkattMain.Instance.AnyForm.GetField(920010054);
            Data.GRUNDAVDRAG_ALLMANNYTTIG_STIFTELSE = WinSkattMain.Instance.AnyForm.GetField(920010055);

            // The balance comes from 920010050, which the pull refreshes from 939015028 unless
            // choice is 2.
            Data.saldoPaSkattekonto = WinSkattMain.Instance.AnyForm.GetField(920010050 /* Saldo på Skattekonto */);

            // choice must be set before Compute, because Compute runs with whatever choice is set
            // at that point.
            B.choice = aChoice;
			B.Compute();

			// The interest fields and foreign-tax fields are written back from Data after Compute.
			// Any changes Compute made to these inputs are then kept on the form for the next
			// call.
			WinSkattMain.Instance.AnyForm.SetField(920000019, Data.kiRanta, 1);

			WinSkattMain.Instance.AnyForm.SetField(920000096, Data.kiRantaBasRanta, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000097, Data.kiRantaBasRantaAndrat, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000098, Data.kiRantaBeraknad, 1);
			// The flag goes back as 1 or 0, the same encoding the pull tests with == 1.0.
			WinSkattMain.Instance.AnyForm.SetField(920000099, Data.kiRantaAutoCalculate ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000110, Data.kiRantaBasRantaDatum, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000111, Data.kiRantaBasRantaDatumAndrat, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000112, Data.kiRantaBeslutsDatum, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000113, Data.kiRantaBetalningDatum, 1);

            WinSkattMain.Instance.AnyForm.SetField(920000185, Data.kiRantaKomplDatum2
                , 1);

			// These are written back from Data. The copy to 939 further down reads these same
			// fields.
			WinSkattMain.Instance.AnyForm.SetField(920000114, Data.UtlSummaSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000115, Data.UtlStInkSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000116, Data.UtlAvkastskatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000117, Data.UtlSummaStInkSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000118, Data.UtlInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000119, Data.UtlTotInkomstForeAvdrag, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000120, Data.UtlSummaSparrbelopp, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000121, Data.UtlSkattAltSparrBelopp, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000122, Data.UtlSvenskSkattForeAvdrag, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000123, Data.UtlSvenskSkattEfterAvdrag, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000124, Data.UtlAvgarSkatteminskning, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000125, Data.UtlAterstar, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000126, Data.UtlSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000127, Data.UtlSkattCarryForward, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000128, Data.UtlSkattInkomstAr, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000129, Data.UtlSkatteMinskningCarryForward, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000130, Data.UtlSvenskSkattEfterAvrakning, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000131, Data.UtlManuellInmatning, 1);

			// Results from UD go to the 920005xxx range. Boolean results are stored as 1 or 0,
			// because the form holds only numbers and text.
			WinSkattMain.Instance.AnyForm.SetField(920005001, UD.InkomstKap, 1);
			// UD is filled only by Compute. Each value lands in a fixed 920005xxx slot, and the
			// display below reads several of them.
			WinSkattMain.Instance.AnyForm.SetField(920005002, UD.SkattepliktigInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005003, UD.TaxeradInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005004, UD.TaxeradForvarvsInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005005, UD.UnderlagGd, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005006, UD.GrundAvdragsTak, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005007, UD.StatligSkattKap, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005008, UD.statligInkomstSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005009, UD.KommunalSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005010, UD.FastighetsSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005011, UD.avkastningsSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005013, UD.expansionsmedelsSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005014, UD.allmanSjukforsakringsavgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005015, UD.pensionsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005016, UD.pensionsAvgift75Procent, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005017, UD.summaSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005018, UD.slutligSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005019, UD.preliminarSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005020, UD.overskottEllerKvarSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005021, UD.overskottsRantaEllerKvarSkatteAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005022, UD.attBetalaEllerAttAterfa, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005023, UD.summaFyllnadsinbetalningar, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005024, UD.kvarSkatt ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005025, UD.kvarSkattAvgift ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005026, UD.attBetala ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005027, UD.sparrBelopp, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005028, UD.avdragNyckelperson, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005029, UD.slutligKommskatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005036, UD.sjukforsakringsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005037, UD.arbetsSkadeAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005038, UD.arbetsmarknadsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005039, UD.loneAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005040, UD.egenAvgifter, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005041, UD.loneSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005042, UD.efterlevandeAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005043, UD.aldersAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005044, UD.foraldraForsakringsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005045, UD.egenAvgiftsProcentAndrat ? 1 : 0, 1);
			// These result fields are always written as zero. Whatever they held before is cleared
			// on each calculation.
			WinSkattMain.Instance.AnyForm.SetField(920005046, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005047, UD.currentSjukforsakringsProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005048, UD.currentArbetsSkadeProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005049, UD.currentLoneAvgiftsProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005050, UD.currentArbetsmarknadsAvgiftsProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005051, UD.currentEfterlevandeAvgiftProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005052, UD.currentAldersAvgiftProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005053, UD.currentForaldraForsakringsAvgiftProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005054, UD.currentSjukforsakringsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005055, UD.currentArbetsSkadeAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005056, UD.currentArbetsmarknadsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005057, UD.currentLoneAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005058, UD.currentEfterlevandeAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005059, UD.currentAldersAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005060, UD.currentForaldraForsakringsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005061, UD.takReduktion, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005062, UD.maxReduktion, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005063, UD.skatteReduktion, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005064, UD.kvatAttUtnytja, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005065, UD.reduktionKapital, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005066, UD.reduktionRiskKapital, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005068, UD.reduktionFastighetsSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005069, UD.reduktionForvarvsInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005070, UD.reduktionPensionsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005072, UD.grundAvdrag, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005073, UD.sarskiltAvdrag, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005074, UD.nedsattPension, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005075, UD.totaltSarskiltAvdrag, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005076, UD.vanligtGrundAvdragAnvands ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005077, UD.totalInkomstAttFordela, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005078, UD.antalFordelningsAr, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005079, UD.viktadInkomstAttFordela, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005080, UD.beSkattningsbarInkomstEjAttFordela, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005081, UD.genomsnittligInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005082, UD.skattPaInkomstUtanAckInk, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005083, UD.skattPerArPaAckInk, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005084, UD.skattPaAckInk, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005085, UD.skatteMinskningMedAckInk, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005086, UD.sSkattMedAckInk, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005087, UD.totalStatligSkattPaInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005088, UD.ackInkAnvands ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005090, UD.statligSkattForeNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005091, UD.kapSkattForeNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005092, UD.summaSkattForeNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005094, UD.maxStatligNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005095, UD.maxKapitalNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005096, UD.summaMaxNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005098, UD.faktiskStatligNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005099, UD.faktiskKapNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005100, UD.summaFaktiskNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005102, UD.statligSkattEfterNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005103, UD.kapSkattEfterNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005104, UD.summaSkattEfterNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005105, UD.miskningSkattBegrRegel, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005106, UD.begransningsRegelnAnvands ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005107, UD.utlStFastSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005108, UD.utlStInkSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005109, UD.utlStKomSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005110, UD.utlStKapSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005111, UD.utlSparrBelopp, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005112, UD.utlExempSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005113, UD.utlSkattAnvands ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005114, UD.kiRantaIsIntakt ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005117, UD.summaTaxUnderlag, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005118, UD.BolagsSkatt, 1);
			// 920005119 to 920005131 are cleared in the same way.
			WinSkattMain.Instance.AnyForm.SetField(920005119, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005120, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005121, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005122, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005123, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005124, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005125, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005126, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005127, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005128, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005129, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005130, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(920005131, 0, 1);

			// These writes repeat the ones made right after Compute, from the same Data fields.
			WinSkattMain.Instance.AnyForm.SetField(920000112, Data.kiRantaBeslutsDatum, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000113, Data.kiRantaBetalningDatum, 1);

			WinSkattMain.Instance.AnyForm.SetField(920000110, Data.kiRantaBasRantaDatum, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000096, Data.kiRantaBasRanta, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000097, Data.kiRantaBasRantaAndrat, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000098, Data.kiRantaBeraknad, 1);
			WinSkattMain.Instance.AnyForm.SetField(920000019, Data.kiRanta, 1);

			// 920010051 holds the total supplementary payments and feeds the
			// Kompletteringsbetalning box below.
			WinSkattMain.Instance.AnyForm.SetField(920010051, UD.summaFyllnadsinbetalningar, 1);

            WinSkattMain.Instance.AnyForm.SetField(920000185, Data.kiRantaKomplDatum2
                , 1);

            // 920000028 is filled from the result and copied to 939020101 further down. It is
            // written here first so that copy picks up this call's value.
            WinSkattMain.Instance.AnyForm.SetField(920000028, UD.reduktionMikroEl, 1);
			// 920005030 holds the maximum micro reduction and is shown in the Skattereduktion box
			// below.
			WinSkattMain.Instance.AnyForm.SetField(920005030, UD.maxReduktionMikroEl, 1);

            // This stores the company tax before settlement next to the final value in 920005118.
            WinSkattMain.Instance.AnyForm.SetField(920005132, UD.BolagsSkattBeforeavrakning, 1);

            // The display reads the values back from the form rather than from UD, so it shows
            // exactly what is stored.
            Stiftelse_Bolagsskatt.Text      = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(920005118));
			Stiftelse_Fastighetsskatt.Text  = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(920005010));
			Stiftelse_Avkastningsskatt.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(920005011));
			Stiftelse_Loneskatt.Text        = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(920005041));
			Stiftelse_Summa_skatter.Text    = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(920005017));
			// The Skatteavdrag box shows 920000015, the preliminary tax field.
			Stiftelse_Skatteavdrag.Text     = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(920000015));
            Stiftelse_Kompletteringsbetalning.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(920010051 /* Kompletteringsbetalning */));
            Stiftelse_Forseningsavgift.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(920000031));
            Stiftelse_overskjutandeskatt.Text     = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(920005020));
			// Interest is shown without its sign. The direction is carried by the labels set just
			// below.
			Stiftelse_Ranta.Text            = WinSkattForm.FormatInput(CoreCommonTypes.CTMath.AbsValue(WinSkattMain.Instance.AnyForm.GetField(920000019)), true);
			Stiftelse_ATT_fa_betala.Text    = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(920005022), true);
			Stiftelse_Skattereduktion.Text  = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(920005030), true);
			Stiftelse_Slutlig_skatt.Text    = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(920005018));
			// A stored value of 1 in 920005024 shows "Kvarskatt"; anything else shows
			// "Överskjutande skatt". Likewise, 1 in 920005026 shows "Att betala" and anything else
			// "Att återfå".
			Overskjutande_KvarSkattSS.Text  = CoreCommonTypes.FormatString.DoubleToBool(WinSkattMain.Instance.AnyForm.GetField(920005024)) ? "Kvarskatt" : "Överskjutande skatt";
			AttFa_AttBetalaBlockSS.Text     = CoreCommonTypes.FormatString.DoubleToBool(WinSkattMain.Instance.AnyForm.GetField(920005026)) ? "Att betala" : "Att återfå";

			Stiftelse_Kommentarer.Document.Blocks.Clear();
			// Any earlier comment paragraphs are cleared first, so the box holds only the stored
			// text and calls do not add it again.
			Stiftelse_Kommentarer.Document.Blocks.Add(new Paragraph(new Run(WinSkattMain.Instance.AnyForm.GetXField(920005140))));
			// 920005139 is not written in this method, so the checkbox shows whatever was stored
			// earlier.
			Stiftelse_Visa_pa_utskrift.IsChecked = CoreCommonTypes.FormatString.DoubleToBool(WinSkattMain.Instance.AnyForm.GetField(920005139));

			// 920000026 is expected to be 0 or 1. Any other value leaves both radio buttons
			// unchecked.
			Stiftelse_Manuellt.IsChecked = WinSkattMain.Instance.AnyForm.GetField(920000026) == 1.0;
			Stiftelse_Auto.IsChecked = WinSkattMain.Instance.AnyForm.GetField(920000026) == 0.0;

			// The interest box can be edited only while 939005112 is not 1.
			Stiftelse_Ranta.IsEnabled = WinSkattMain.Instance.AnyForm.GetField(939005112) == 1.0 ? false : true;
			// The non-profit checkbox is set from the form, which closes the round trip that began
			// when 920 was seeded from it.
			Stiftelse_IdeelForening.IsChecked = WinSkattMain.Instance.AnyForm.GetField(920000033) == 1.0;

            // The match below uses string ==, which is ordinal and case-sensitive.
            var recommendForm = WinSkattMain.Instance.AnyForm.GetXField(920010003);
            bool recommendFormFound = false;

            // The stored recommendation is matched against each item's Content text. Every item
            // has to be a ComboBoxItem for the cast to work.
            for (int i = 0; i < StiftelseChooseBilaga.Items.Count; i++)
            {
                // Every item also needs a non-null Content for ToString to succeed.
                if (recommendForm == ((System.Windows.Controls.ComboBoxItem)StiftelseChooseBilaga.Items[i]).Content.ToString())
                {
                    StiftelseChooseBilaga.SelectedIndex = i;
                    recommendFormFound = true;
                    break;
                }
            }

            // If no item matches, the first item is chosen. If the list is empty, the selection is
            // left alone.
            if (!recommendFormFound && StiftelseChooseBilaga.Items.Count > 0)
                StiftelseChooseBilaga.SelectedIndex = 0;   
            
            // From here on, 920 is mirrored back into 939, the reverse of the pull above, so both
            // forms agree after the calculation. 939000001 is written here and again below with
            // the same source field.
            WinSkattMain.Instance.AnyForm.SetField(939000001       /* Fastighetsskatt PREL 2006 - 2013 */,
                WinSkattMain.Instance.AnyForm.GetField(920000047 /* Utlevering: Vattenkraft */), 1);

            // This reverses the pull of 939000007 into 920000001.
            WinSkattMain.Instance.AnyForm.SetField(939000007       /* Bolagsskatt BERÄKNAT Bolagsskatt - BF100421 */,
                WinSkattMain.Instance.AnyForm.GetField(920000001), 1);

            // 939000015, 939000017, 939000018 and 939000019 take back the four return bases pulled
            // above, pair for pair.
            WinSkattMain.Instance.AnyForm.SetField(939000015       /* Underlag270- Avkastningsskatt Fastighetsskatt Bostadshus med taxvärde över 1 miljon kr. */,
                WinSkattMain.Instance.AnyForm.GetField(920000002), 1);

            WinSkattMain.Instance.AnyForm.SetField(939000017       /* Underlag270- Avkastningsskatt - GAMMALT */,
                WinSkattMain.Instance.AnyForm.GetField(920000003), 1);

            WinSkattMain.Instance.AnyForm.SetField(939000018       /* Underlag270- Avkastningsskatt - NYTT - Kriterier för Lägre avkastningskrav */,
                WinSkattMain.Instance.AnyForm.GetField(920000004), 1);

            WinSkattMain.Instance.AnyForm.SetField(939000019       /* Underlag270- Avkastningsskatt - Standardbestämmelsen */,
                WinSkattMain.Instance.AnyForm.GetField(920000005), 1);

            WinSkattMain.Instance.AnyForm.SetField(939000034       /* Underlag Pensionskostnader 24.26% Bolagsskatt */,
                WinSkattMain.Instance.AnyForm.GetField(920000020), 1);

            // The property fields go back to the same 939 fields they were pulled from.
            WinSkattMain.Instance.AnyForm.SetField(939000002       /* BF100506 Beräkning Underlag fastighetsskatt */,
                WinSkattMain.Instance.AnyForm.GetField(920000040), 1);

            WinSkattMain.Instance.AnyForm.SetField(939000009       /* BF100506 Beräkning Underlag fastighetsskatt */,
                WinSkattMain.Instance.AnyForm.GetField(920000041), 1);

            WinSkattMain.Instance.AnyForm.SetField(939000003       /* BF100506 Beräkning Underlag fastighetsskatt */,
                WinSkattMain.Instance.AnyForm.GetField(920000042), 1);

            WinSkattMain.Instance.AnyForm.SetField(939000014       /* BF100506 Beräkning Underlag fastighetsskatt */,
                WinSkattMain.Instance.AnyForm.GetField(920000049), 1);

            WinSkattMain.Instance.AnyForm.SetField(939000004       /* BF100506 Beräkning Underlag fastighetsskatt */,
                WinSkattMain.Instance.AnyForm.GetField(920000043), 1);

            WinSkattMain.Instance.AnyForm.SetField(939000005       /* BF100506 Beräkning Underlag fastighetsskatt */,
                WinSkattMain.Instance.AnyForm.GetField(920000044), 1);

            WinSkattMain.Instance.AnyForm.SetField(939000016       /* BF100506 Beräkning Underlag fastighetsskatt */,
                WinSkattMain.Instance.AnyForm.GetField(920000045), 1);

            WinSkattMain.Instance.AnyForm.SetField(939000006       /* BF100506 Beräkning Underlag fastighetsskatt */,
                WinSkattMain.Instance.AnyForm.GetField(920000046), 1);

            // This is the second write of 939000001 from the same source, so it holds the same
            // value as the first.
            WinSkattMain.Instance.AnyForm.SetField(939000001       /* Servicebostad i byggnad med annat uthyrt bostadsförhållande */,
                WinSkattMain.Instance.AnyForm.GetField(920000047 /* Utlevering: Vattenkraft */), 1);

            WinSkattMain.Instance.AnyForm.SetField(939000012       /* Uthyrningsbar värmebehovande lokalarea (lokaler tillbyggda, om-, och tillbyggda efter 2000-01-01 eller industri/industrilokaler 100%) */,
                WinSkattMain.Instance.AnyForm.GetField(920000048 /* Vindkraftverk */), 1);

            // 939005112 takes the 0/1 auto flag directly. Because the pull above maps 939005112
            // equal to 1 back to auto, the two fields convert into each other without change.
            WinSkattMain.Instance.AnyForm.SetField(939005112       /* KI-Ränta: Radio button Manuell */,
                WinSkattMain.Instance.AnyForm.GetField(920000099 /* KI-Ränta: Automatisk beräkning */), 1);

			// Dates again go through GetXField so the text is kept.
			WinSkattMain.Instance.AnyForm.SetField(939005001       /* KI-Ränta: Bas Ränta Datum */, 
                WinSkattMain.Instance.AnyForm.GetXField(920000110) /* KI-Ränta: Bas Ränta Datum */, 1);

			WinSkattMain.Instance.AnyForm.SetField(939005002       /* KI-Ränta: Bas Ränta */, 
                WinSkattMain.Instance.AnyForm.GetField(920000096) /* KI-Ränta: Bas Ränta */, 1);

			WinSkattMain.Instance.AnyForm.SetField(939005003       /* KI-Ränta: Bas Ränta Datum Ändrad */, 
                WinSkattMain.Instance.AnyForm.GetXField(920000111) /* KI-Ränta: Bas Ränta Datum Ändrad*/, 1);

			WinSkattMain.Instance.AnyForm.SetField(939005004       /* KI-Ränta: Bas Ränta Ändrat */, 
                WinSkattMain.Instance.AnyForm.GetField(920000097) /* KI-Ränta: Bas Ränta Ändrat */, 1);

			WinSkattMain.Instance.AnyForm.SetField(939005005       /* KI-Ränta: Beslutsdatum */, 
                WinSkattMain.Instance.AnyForm.GetXField(920000112) /* KI-Ränta: Beslutsdatum */, 1);

			WinSkattMain.Instance.AnyForm.SetField(939005006       /* KI-Ränta: Betalningsdatum */,
                WinSkattMain.Instance.AnyForm.GetXField(920000113) /* KI-Ränta: Betalningsdatum */, 1);

			WinSkattMain.Instance.AnyForm.SetField(939005007       /* KI-Ränta: Beräknad Ränta */,
                WinSkattMain.Instance.AnyForm.GetField(920000098) /* KI-Ränta: Beräknad Ränta */, 1);


			// The year test matches the one used in the pull above, so each 920 field returns to
			// the same 939 field it came from.
			if (typeOfdebitering == DebiteringsForteckning.DebiteringThisYear)
			{
				// The mapping is the same as in the pull, including 920000131 back to 939010021.
				WinSkattMain.Instance.AnyForm.SetField(939010020 /* Fastighetsskatt från och med 2007 - - Summariciel */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000114 /* Utlevering: Summa skatt */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010022 /* Avkastningskatt från och med 2007 - Summariciel */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000115 /* Utlevering: Statlig inkomstskatt */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010023 /* BF100422 UTL: Underlag Skatt sparande poster tom 600.000:- - Sparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000116 /* Utlevering: Avkastningsskatt */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010024 /* BF100423 UTH: Underlag Skatt sparande poster tom 600.000:- - Sparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000117 /* Utlevering: Summa statlig inkomst och kapitalskatt */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010025 /* BF100425 UTH2014: Underlag Skatt sparande poster över 600.000:- - Sparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000118 /* Utlevering: Inkomst för skatteberäkning */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010026 /* BF100426 UTH2014: Underlag Skatt sparande poster över 600.000:- - Elsparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000119 /* Utlevering: Åretsb berörande skatten */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010027 /* BF100427 UTH2014: Underlag Skatt sparande poster över 600.000:- - Säljaransvar i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000120 /* Utlevering: Ev. Statlig skatt på annat sätt*/), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010028 /* BF100428 UTH2014: Underlag Skatt sparande poster över 600.000:- - 20% spärb i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000121 /* Utlevering: Svensk skatt före avdrag??*/), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010029 /* BF100429 UTH2014: Underlag Skatt sparande poster över 600.000:- - Buffertsparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000122 /* Utlevering: Svensk skatt efter avdrag*/), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010030/* BF100430 UTH2014: Underlag Skatt sparande poster över 600.000:- - Ej godk elsparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000123 /* Utlevering: Avgår tidigare Skatteminskning??*/), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010031 /* BF100431 UTH2014: Underlag Skatt sparande poster över 600.000:- - Ökat sparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000124 /* Utlevering: Återstår??*/), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010032 /* BF100432 UTH2014: Underlag Skatt sparande poster över 600.000:- - Ökat sparande på ISK i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000125 /* Utlevering: Svensk Skatt */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010033 /* BF100433 UTH2014: Underlag Skatt sparande poster över 600.000:- - Ökat sparande i fonder från 2014 */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000126 /* Utlevering: Svenk Skatt CarryForward */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010034 /* BF100434 UTH2014: Underlag Skatt sparande poster över 600.000:- - sal1 i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000127 /* Utlevering: Svensk Skatt Inkomstår*/), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010035 /* BF100435 UTH2014: Underlag Skatt sparande poster över 600.000:- - sal2 i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000128 /* Utlevering: Skatteminskning CarryForward */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010036 /* BF100436 UTH2014: Underlag Skatt sparande poster över 600.000:- - sal3 i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000129 /* Utlevering: Svensk Skatt före avräkning */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010037/* BF100437 UTH2014: Underlag Skatt sparande poster över 600.000:- - Mikroföretagarsparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000130/* Utlevering: Svensk Skatt efter avräkning */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010021 /* BF100418 UTH2014: Underlag Skatt sparande poster över 600.000:- - Riskkapitalavdrag i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000131 /* Utlevering: Manuell (0=NEJ,1=JA) */), 1);
			}

			else
			{
				// Here 920000114 to 920000131 go back to 939010001 to 939010018 one to one.
				WinSkattMain.Instance.AnyForm.SetField(939010001 /* Fastighetsskatt PREL 2006 - Summariciel */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000114 /* Utlevering: Summa skatt */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010002 /* Avkastningskatt PREL 2006 - Summariciel */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000115 /* Utlevering: Statlig inkomstskatt */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010003 /* BF100412 UTL2006: Underlag Skatt sparande poster tom 600.000:- - Sparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000116 /* Utlevering: Avkastningsskatt */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010004 /* BF100413 UTH2006: Underlag Skatt sparande poster tom 600.000:- - Sparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000117 /* Utlevering: Summa statlig inkomst och kapitalskatt */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010005 /* BF100415 UTH2006: Underlag Skatt sparande poster över 600.000:- - Sparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000118 /* Utlevering: Inkomst för skatteberäkning */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010006 /* BF100416 UTH2006: Underlag Skatt sparande poster över 600.000:- - Elsparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000119 /* Utlevering: Åretsb berörande skatten */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010007 /* BF100417 UTH2006: Underlag Skatt sparande poster över 600.000:- - Säljaransvar i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000120 /* Utlevering: Ev. Statlig skatt på annat sätt*/), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010008 /* BF100418 UTH2006: Underlag Skatt sparande poster över 600.000:- - 20% spärb i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000121 /* Utlevering: Svensk skatt före avdrag??*/), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010009 /* BF100419 UTH2006: Underlag Skatt sparande poster över 600.000:- - Buffertsparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000122 /* Utlevering: Svensk skatt efter avdrag*/), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010010/* BF100420 UTH2006: Underlag Skatt sparande poster över 600.000:- - Ej godk elsparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000123 /* Utlevering: Avgår tidigare Skatteminskning??*/), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010011 /* BF100421 UTH2006: Underlag Skatt sparande poster över 600.000:- - Ökat sparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000124 /* Utlevering: Återstår??*/), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010012 /* BF100422 UTH2006: Underlag Skatt sparande poster över 600.000:- - Ökat sparande på ISK i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000125 /* Utlevering: Svensk Skatt */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010013 /* BF100423 UTH2006: Underlag Skatt sparande poster över 600.000:- - Ökat sparande i fonder från 2014 */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000126 /* Utlevering: Svenk Skatt CarryForward */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010014 /* BF100424 UTH2006: Underlag Skatt sparande poster över 600.000:- - sal1 i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000127 /* Utlevering: Svensk Skatt Inkomstår*/), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010015 /* BF100425 UTH2006: Underlag Skatt sparande poster över 600.000:- - sal2 i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000128 /* Utlevering: Skatteminskning CarryForward */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010016 /* BF100426 UTH2006: Underlag Skatt sparande poster över 600.000:- - sal3 i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000129 /* Utlevering: Svensk Skatt före avräkning */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010017 /* BF100427 UTH2006: Underlag Skatt sparande poster över 600.000:- - Mikroföretagarsparande i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000130/* Utlevering: Svensk Skatt efter avräkning */), 1);

				WinSkattMain.Instance.AnyForm.SetField(939010018 /* BF100418 UTH2006: Underlag Skatt sparande poster över 600.000:- - Riskkapitalavdrag i fonder */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000131 /* Utlevering: Manuell (0=NEJ,1=JA) */), 1);
			}

			// These three are mirrored for either year type, as in the pull.
			WinSkattMain.Instance.AnyForm.SetField(939015022 /* BF100440- UTL: Preliminär A-skatt DATUM 12/02/2012 t.o.m. 2013/12/13 - Kompletteringsbetalning 10/12*/, 
                WinSkattMain.Instance.AnyForm.GetField(920000016 /* Kompletteringsbetalning 10/12 */), 1);

			WinSkattMain.Instance.AnyForm.SetField(939015023 /* BF100442- UTL: Preliminär A-skatt DATUM 13/12/2012 t.o.m. 2013/12/13 - Kompletteringsbetalning 12/12*/, 
                WinSkattMain.Instance.AnyForm.GetField(920000017 /* Kompletteringsbetalning 12/12 */), 1);

			WinSkattMain.Instance.AnyForm.SetField(939015028 /* BF100446- Saldo på Skattekonto EXKL förf.ränta */, 
                WinSkattMain.Instance.AnyForm.GetField(920010050 /* Saldo på Skattekonto */), 1);

            WinSkattMain.Instance.AnyForm.SetField(939020100 /* BF100441- DEB2014: EJ ÅRL/K2: Reduktion för mikroföretag med enskild firma */, 
                WinSkattMain.Instance.AnyForm.GetField(920000027 /* Reduktion Mikroföretag enskild firma */), 1);

            // 920000028 was written from UD.reduktionMikroEl above, so 939020101 receives this
            // call's result.
            WinSkattMain.Instance.AnyForm.SetField(939020101 /* BF100445 EJ ÅRL/K2 Reduktion för mikroföretag med aktiebolag */, 
                WinSkattMain.Instance.AnyForm.GetField(920000028 /* Reduktion Mikroföretag aktiebolag */), 1); 

			// 939020014 is written back only for the same year type it was read for, in line with
			// the pull above.
			if (typeOfdebitering != DebiteringsForteckning.DebiteringThisYear)
			{
				WinSkattMain.Instance.AnyForm.SetField(939020014 /* BF100414 DEB2014: Preliminär A-skatt DATUM 14/02/2013 t.o.m. 2014/12/12 -  Kompletteringsbetalning 9/13 */, 
                    WinSkattMain.Instance.AnyForm.GetField(920000015 /* Kompletteringsbetalning 09/13 */), 1);
			}

		    // 920010003 is expected to look like "name-number". The part after the first dash is
		    // parsed as the instance number, and Int64.Parse throws if that part is not numeric.
		    // With no dash the number stays 1, and an empty string gives a one-element array
		    // holding an empty name.
		    var checkList = WinSkattMain.Instance.AnyForm.GetXField(920010003).Split('-');
			// For example, "NAME-2" gives mult 2, "NAME-2-3" splits into three parts and only "2"
			// is parsed, and "NAME" leaves mult at 1.
			long mult = 1;

			if (checkList.Length > 1)
				mult = Int64.Parse(checkList[1]);

			// The open form 846 is processed again and its controls refreshed only when its
			// instance number matches the stored one and the stored name does not contain "INK3".
			if (WinSkattMain.Instance.ActiveForm != null && WinSkattMain.Instance.ActiveForm.FormNo == 846 && mult == WinSkattMain.Instance.ActiveForm.MultNo && !checkList[0].Contains("INK3")) 
			{
				// PreProcessForm runs before UpdateCtrls, so the controls are refreshed after the
				// processing.
				WinSkattMain.Instance.ActiveForm.PreProcessForm();

				WinSkattMain.Instance.ActiveForm.UpdateCtrls();
			}
		}
    }
}
