//--------------------------------------------------------------------------------------------------
#region "Using directives"

using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CommonWinSkattFunctions;
using CoreDataBase;
using CoreMain;
using Microsoft.Win32;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using WinSkatt;
using WinSkattDialogs;
using WinSkattFaab;
using WinSkattInfo;

#endregion

namespace WinSkattMainClass
{
    /// <summary>
    /// Class WinSkattMain
    /// </summary>
    public partial class WinSkattMain : MainCore
    {
        #region GUI

        /// <summary>
        /// Inits the menu tjanst.
        /// </summary>
        public void InitMenuTjanst()
        {
            // Rebuilds both lists on each call, so earlier entries never carry over. _arrayTjanst
            // is a list of sublists; SetMenuItemsSource binds sublist N to the menu named
            // "rmTjanst" + N.
            _arrayTjanst = new ArrayList();
            _arrayTjanst1 = new ArrayList();
		
            // A private license always gets T1 and T2, whatever the declaration type.
            if (WinSkattMain.Instance.LicensePrivat)
            {
				_arrayTjanst1.Add(new MenuItemDescription("T1 Inkomst av tjänst där egenavgifter m.m. ska betalas ", "P_T1", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
				_arrayTjanst1.Add(new MenuItemDescription("T2 Inkomst av tjänst - inkomstgivande hobby ", "P_T2", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
			}
            else
            {
                // GetTypeOfDeclaration reads the stored type from AppData. P1 and any type not
                // listed below (the default case, e.g. None) get T1 and T2. P2, P3 and P4 get no
                // entries.
                switch (GetTypeOfDeclaration())
                {
                    case DeclarationType.P1:
						_arrayTjanst1.Add(new MenuItemDescription("T1 Inkomst av tjänst där egenavgifter m.m. ska betalas ", "P_T1", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
						_arrayTjanst1.Add(new MenuItemDescription("T2 Inkomst av tjänst - inkomstgivande hobby ", "P_T2", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        break;
                    case DeclarationType.P2:
                    case DeclarationType.P3:
                    case DeclarationType.P4:
                        break;
                    default:
						_arrayTjanst1.Add(new MenuItemDescription("T1 Inkomst av tjänst där egenavgifter m.m. ska betalas ", "P_T1", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
						_arrayTjanst1.Add(new MenuItemDescription("T2 Inkomst av tjänst - inkomstgivande hobby ", "P_T2", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        break;
                }
            }
            // Added even when empty, so "rmTjanst1" still gets a source. For P2–P4 that source is
            // empty, which lets CollapseEmptyMenus hide it later.
            _arrayTjanst.Add(_arrayTjanst1);
        }

        /// <summary>
        /// Inits the menu ovriga.
        /// </summary>
        public void InitMenuOvriga()
        {
            // Seven sublists are created because their positions map to menus "rmOvrigaBilagor1"
            // to "rmOvrigaBilagor7". Sublists 1, 4 and 7 never get entries here, but they still
            // keep their slots so later sublists land on the right menu.
            _arrayOvriga = new ArrayList();
            _arrayOvriga1 = new ArrayList();
            _arrayOvriga2 = new ArrayList();
            _arrayOvriga3 = new ArrayList();
            _arrayOvriga4 = new ArrayList();
            _arrayOvriga5 = new ArrayList();
            _arrayOvriga6 = new ArrayList();
            _arrayOvriga7 = new ArrayList();

			// The cast gives null if the window has no element of this name or type. The IsEnabled
			// assignments below do not check for that.
			PopupButton rpbOvrigaBilagor = MainWindow.FindName("rpbOvrigaBilagor") as PopupButton;
			// In the private branch nothing is added to _arrayOvriga, so it stays an empty list.
			// SetApplicationMenu also skips SetMenuOvriga for that license, so the empty list is
			// never bound.
			if (!WinSkattMain.Instance.LicensePrivat)
            {
                rpbOvrigaBilagor.IsEnabled = true;
                _arrayOvriga2.Add(new MenuItemDescription("4305\tAnsökan - Anstånd med betalning av skatt - Betalningssvårigheter", "P_4305", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                // Blocks 2010 for P3 only. Worked cases: P1 or None gets 4305, 4318 and 4350 in
                // sublist 2 and 2010 in sublist 3. P2 or P4 gets only 4305 in sublist 2 plus 2010.
                // P3 gets only 4305, and sublist 3 stays empty.
                if (GetTypeOfDeclaration() == DeclarationType.P1 || GetTypeOfDeclaration() == DeclarationType.None || GetTypeOfDeclaration() == DeclarationType.P2 || GetTypeOfDeclaration() == DeclarationType.P4)
                {
                    if (GetTypeOfDeclaration() == DeclarationType.P1 || GetTypeOfDeclaration() == DeclarationType.None)
                    {
                        _arrayOvriga2.Add(new MenuItemDescription("4318\tAnsökan - Förtidsåterbetalning av skatt\t\t\t", "P_4318", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayOvriga2.Add(new MenuItemDescription("4350\tAnsökan - Särskild inkomstskatt för utomlands bosatta\t", "P_4350", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                    }
                    _arrayOvriga3.Add(new MenuItemDescription("2010\tSkalbolagsdeklaration - Aktiebolag och ekonomisk förening\t", "P_2010", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                }

                // Sublist 5 always gets 4639, 2705, 4804, 4809, 4813, 4311, 5319 and 6891. Only
                // 2703 depends on the type (P1 or None), so P1 ends up with nine entries and P2
                // with eight.
                _arrayOvriga5.Add(new MenuItemDescription("4639       Ändringsanmälan", "P_4639", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                if (GetTypeOfDeclaration() == DeclarationType.P1 || GetTypeOfDeclaration() == DeclarationType.None)
                {
                    _arrayOvriga5.Add(new MenuItemDescription("2703       Avräkning av utländsk skatt", "P_2703", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                }
                _arrayOvriga5.Add(new MenuItemDescription("2705       Anmälan - Nedsättning av utländsk skatt", "P_2705", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                _arrayOvriga5.Add(new MenuItemDescription("4804       Anmälan e-tjänster Avregistrering/återkallelse av behörigheter", "P_4804", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                _arrayOvriga5.Add(new MenuItemDescription("4809       Ansökan e-tjänster Deklarationsombud", "P_4809", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                _arrayOvriga5.Add(new MenuItemDescription("4813\tBegäran - Utbetalningsspärr\t",   "P_4813", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                _arrayOvriga5.Add(new MenuItemDescription("4311\tAnsökan - Anstånd med betalning av skatt - Omprövning", "P_4311", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                _arrayOvriga5.Add(new MenuItemDescription("5319\tAnmälan om ombud - e-tjänsten Återbetalning punktskatt", "P_5319", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                _arrayOvriga5.Add(new MenuItemDescription("6891\tBegäran om omprövning", "P_6891", "/Resources/Images/Bilaga_blankett_vit_16.png", true));


                // The entry text and the second argument are set separately. SetMenuItemsSource
                // records only the second argument (the Name) in ListBilagorInMenues, so that is
                // the value that must be unique.
                _arrayOvriga6.Add(new MenuItemDescription("KUSAM Sammandrag kontrolluppgifter", "P_KUSAM", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                _arrayOvriga6.Add(new MenuItemDescription("KU10 Från arbetsgivare m.fl.", "P_KU10", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                _arrayOvriga6.Add(new MenuItemDescription("KU20 Ränteinkomst", "P_KU20", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                _arrayOvriga6.Add(new MenuItemDescription("KU25 Ränteutgift", "P_KU25", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                // KU28 appears only for P2 or None. Its presence changes which entries follow it
                // in this menu's position order.
                if (GetTypeOfDeclaration() == DeclarationType.P2 || GetTypeOfDeclaration() == DeclarationType.None)
                {
                    _arrayOvriga6.Add(new MenuItemDescription("KU28 Investeraravdrag", "P_KU28", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                }
                _arrayOvriga6.Add(new MenuItemDescription("KU31 Utdelning m.m. på delägarrätter", "P_KU31", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                // The order of these Adds decides which menu each sublist is bound to. Reordering
                // them would move entries to a different numbered menu.
                _arrayOvriga.Add(_arrayOvriga1);
                _arrayOvriga.Add(_arrayOvriga2);
                _arrayOvriga.Add(_arrayOvriga3);
                _arrayOvriga.Add(_arrayOvriga4);
                _arrayOvriga.Add(_arrayOvriga5);
                _arrayOvriga.Add(_arrayOvriga6);
                _arrayOvriga.Add(_arrayOvriga7);

            }
            else
            {
                rpbOvrigaBilagor.IsEnabled = false;
            }
        }

        /// <summary>
        /// Inits the menu preliminar.
        /// </summary>
        public void InitMenuPreliminar()
        {
            // Same layout as the other menus. Sublists 1–4 map to "rmPrelimdeklabilagor1" to
            // "rmPrelimdeklabilagor4", with matching "premSeparator" + N separators.
            _arrayPreliminar = new ArrayList();
            _arrayPreliminar1 = new ArrayList();
            _arrayPreliminar2 = new ArrayList();
            _arrayPreliminar3 = new ArrayList();
            _arrayPreliminar4 = new ArrayList();

			PopupButton rpbPrelInkomstDekl = MainWindow.FindName("rpbPrelInkomstDekl") as PopupButton;

			// As in InitMenuOvriga, a private license leaves _arrayPreliminar with no sublists and
			// disables the popup button.
			if (!WinSkattMain.Instance.LicensePrivat)
            {
                rpbPrelInkomstDekl.IsEnabled = true;
                switch (GetTypeOfDeclaration())
                {
                    // P1 gets 4301, 4302, 4303, 4893, 4314, 4315, BN and 4620. 4313 is left out.
                    case DeclarationType.P1:
                        _arrayPreliminar1.Add(new MenuItemDescription("4301\tJämkning för skolungdom och studerande (ändring av preliminär A-skatt)", "P_4301", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar1.Add(new MenuItemDescription("4302\tJämkning (ändring av preliminär A-skatt)", "P_4302", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar1.Add(new MenuItemDescription("4303\tAnsökan - Jämkning (Ändring av preliminär A-skatt), arbete utomlands", "P_4303", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar2.Add(new MenuItemDescription("4893\tAnsökan - Justering av bilförmån", "P_4893", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar3.Add(new MenuItemDescription("4314\tPreliminär självdeklaration 1, Enskilda näringsidkare och delägare i HB m.fl.", "P_4314", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar3.Add(new MenuItemDescription("4315\tPreliminär resultatberäkning", "P_4315", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar3.Add(new MenuItemDescription("BN\tBeräkning preliminär nettointäkt", "P_BN", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar4.Add(new MenuItemDescription("4620\tFöretagsregistrering", "P_4620", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        break;
                    // P2, P3 and P4 get 4303, 4893, 4313 and 4620. 4301, 4302, 4314, 4315 and BN
                    // are left out.
                    case DeclarationType.P2:
                    case DeclarationType.P3:
                    case DeclarationType.P4:
                        _arrayPreliminar1.Add(new MenuItemDescription("4303\tAnsökan - Jämkning (Ändring av preliminär A-skatt), arbete utomlands", "P_4303", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar2.Add(new MenuItemDescription("4893\tAnsökan - Justering av bilförmån", "P_4893", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar3.Add(new MenuItemDescription("4313\tPreliminär deklaration 2, Aktiebolag och handelsbolag m.fl.", "P_4313", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar4.Add(new MenuItemDescription("4620\tFöretagsregistrering", "P_4620", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        break;
                    // Any other type, such as None, gets the union of both branches, including
                    // both 4313 and 4314.
                    default:
                        _arrayPreliminar1.Add(new MenuItemDescription("4301\tJämkning för skolungdom och studerande (ändring av preliminär A-skatt)", "P_4301", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar1.Add(new MenuItemDescription("4302\tJämkning (ändring av preliminär A-skatt)", "P_4302", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar1.Add(new MenuItemDescription("4303\tAnsökan - Jämkning (Ändring av preliminär A-skatt), arbete utomlands", "P_4303", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar2.Add(new MenuItemDescription("4893\tAnsökan - Justering av bilförmån", "P_4893", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar3.Add(new MenuItemDescription("4313\tPreliminär deklaration 2, Aktiebolag och handelsbolag m.fl.", "P_4313", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar3.Add(new MenuItemDescription("4314\tPreliminär självdeklaration 1, Enskilda näringsidkare och delägare i HB m.fl.", "P_4314", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar3.Add(new MenuItemDescription("4315\tPreliminär resultatberäkning", "P_4315", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar3.Add(new MenuItemDescription("BN\tBeräkning preliminär nettointäkt", "P_BN", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayPreliminar4.Add(new MenuItemDescription("4620\tFöretagsregistrering", "P_4620", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        break;
                }
                _arrayPreliminar.Add(_arrayPreliminar1);
                _arrayPreliminar.Add(_arrayPreliminar2);
                _arrayPreliminar.Add(_arrayPreliminar3);
                _arrayPreliminar.Add(_arrayPreliminar4);
            }
            else
            {
                rpbPrelInkomstDekl.IsEnabled = false;
            }
        }


        /// <summary>
        /// Inits the menu faab.
        /// </summary>
        public void InitMenuFaab()
        {
			// The window's FAAB choices are initialised with ActiveForetagFAAB before the
			// simulation list is rebuilt. This method adds exactly two fixed entries, in one
			// sublist bound to "rmFaabSimulering1".
			WinSkatt.WinSkattMainWindow.InitFaabMenuChoices(ActiveForetagFAAB);

			_arrayFaabSimulering = new ArrayList();
            _arrayFaabSimulering1 = new ArrayList();
            _arrayFaabSimulering1.Add(new MenuItemDescription("Beräkning av utdelningsutrymme besk.år 2017\t", "P_UTDELUTRYMME", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
            _arrayFaabSimulering1.Add(new MenuItemDescription("Beräkning av utdelningsutrymme besk.år 2018\t", "P_UTDELUTRYMME2", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
            _arrayFaabSimulering.Add(_arrayFaabSimulering1);
        }

        /// <summary>
        /// Inits the state of the application GUI.
        /// </summary>
        public void InitApplicationGUI()
        {
            // Delegates to SetupTabItemsVisibility with TabItemsSetup.Normal.
            SetupTabItemsVisibility(TabItemsSetup.Normal);
        }

        /// <summary>
        /// Gets the content folder.
        /// </summary>
        /// <value>The content folder.</value>
        public string GetContentFolder
        {
            // Strips a trailing build-output folder from ApplicationPath, then appends "\Content"
            // if that folder exists. Otherwise it returns the stripped path.
            get
            {
                var folder = ApplicationPath;
                // The length is taken before any Remove, which is correct because only one branch
                // runs.
                var nLength = folder.Length;
                // ToLower makes the suffix test case-insensitive. Example: "C:\App\bin\Debug" has
                // length 16 and ends with the 10-character "\bin\debug", so Remove(6, 10) gives
                // "C:\App".
                if (folder.ToLower().EndsWith("\\bin\\debug"))
                {
                    folder = folder.Remove(nLength - 10, 10);
                }
                else if (folder.ToLower().EndsWith("\\bin\\release"))
                {
                    // "\bin\release" is 12 characters, so "C:\App\bin\Release" (length 18) becomes
                    // "C:\App" via Remove(6, 12).
                    folder = folder.Remove(nLength - 12, 12);
                }
                // The "\Content" suffix is added only if the directory exists on disk. Otherwise
                // the stripped or unchanged ApplicationPath is returned as is.
                if (System.IO.Directory.Exists(folder + "\\Content"))
                {
                    folder += "\\Content";
                }

                return folder;
            }
        }
        #endregion

        #region MenuStructure

        /// <summary>
        /// Sets the application menu.
        /// </summary>
        public void SetApplicationMenu()
        {

            // ListBilagorInMenues is rebuilt from scratch on each call. Each SetMenu* call below
            // appends every bound item Name through SetMenuItemsSource. This relies on the Init*
            // methods having filled the arrays first.
            ListBilagorInMenues.Clear();


            // These two menus and the main-form, capital and FAAB menus are bound for every
            // license.
            SetMenuForberedandeDeklaration();
			SetMenuAnstand();

			//Ta bort i privatversionen
			if (!WinSkattMain.Instance.LicensePrivat)
			{
				// The private license skips these menus, so their item names are never added to
				// ListBilagorInMenues.
				SetMenuBerakningsbilagor();
				SetMenuAvskrivningsbilagor();
			}

			SetMenuHuvudblanketter();
            SetMenuKapital();
			//Ta bort i privatversionen
			if (!WinSkattMain.Instance.LicensePrivat)
			{
				// These four SetMenu* calls match the Init methods that leave the arrays empty for
				// the private license.
				SetMenuNaringsverksamhet();
				SetMenuTjanst();
				SetMenuOvriga();
				SetMenuPreliminarBlanketter();
			}

			SetMenuFaabBlanketter();

            // These names are added directly rather than through a menu array. They are appended
            // after all menu items, and the list may hold duplicates if a menu also contains one
            // of these names.
            ListBilagorInMenues.Add("P_SBCU");
            ListBilagorInMenues.Add("P_SBNE");
            ListBilagorInMenues.Add("P_BSCU");
            ListBilagorInMenues.Add("P_BSNE");
            ListBilagorInMenues.Add("P_SSCU");
            ListBilagorInMenues.Add("P_SSNE");
            ListBilagorInMenues.Add("P_SHCU");
            ListBilagorInMenues.Add("P_SHNE");
            ListBilagorInMenues.Add("P_1M");
            ListBilagorInMenues.Add("P_R22");
            ListBilagorInMenues.Add("P_BERAKNINGSHJALP");
            ListBilagorInMenues.Add("P_BRFAVG");
            ListBilagorInMenues.Add("P_SLUTLIGSKATT");
            ListBilagorInMenues.Add("P_K10M");
            ListBilagorInMenues.Add("P_LON");
            ListBilagorInMenues.Add("P_UTD");
            ListBilagorInMenues.Add("P_UTD2");
            ListBilagorInMenues.Add("P_KAPITALVINSTFAAB");
            ListBilagorInMenues.Add("P_KAPITALVINSTFAABNY");
            ListBilagorInMenues.Add("P_MOMSD");
            // Runs last, after every menu has its ItemsSource and the list is complete.
            CollapseEmptyMenus();

            SetFocusOnPanel("rtBlanketter");

        }

        /// <summary>
        /// Sets the menu forberedande deklaration.
        /// </summary>
        public void SetMenuForberedandeDeklaration()
        {
            // With the default separator the lookup name is just the index, so separator handling
            // depends on whether such an element is found.
            SetMenuItemsSource("rmForberedandeDeklaration", _arrayForberedandeDeklaration);
        }
        /// <summary>
        /// Sets the menu anstand.
        /// </summary>
        public void SetMenuAnstand()
        {
            SetMenuItemsSource("rmAnstand", _arrayAnstandsbilagor);
        }
        /// <summary>
        /// Sets the menu berakningsbilagor.
        /// </summary>
        public void SetMenuBerakningsbilagor()
        {
            // A non-empty separator prefix makes SetMenuItemsSource show or hide
            // "berakningsSeparator1", "berakningsSeparator2" and so on, according to whether the
            // matching sublist has items.
            SetMenuItemsSource("rmBerakningsbilagor", _arrayBerakningsbilagor, "berakningsSeparator");
        }

        /// <summary>
        /// Sets the menu avskrivningsbilagor.
        /// </summary>
        public void SetMenuAvskrivningsbilagor()
        {
            // The element name is passed exactly as written. It must match the window's element
            // names for the FindName lookups to succeed.
            SetMenuItemsSource("rmAvskrivninsgbilagor", _arrayAvskrivningsbilagor);
        }

        /// <summary>
        /// Sets the menu huvudblanketter.
        /// </summary>
        public void SetMenuHuvudblanketter()
        {
            SetMenuItemsSource("rmHuvudBlanketter", _arrayHuvudblanketter, "huvudSeparator");
        }

        /// <summary>
        /// Sets the menu kapital.
        /// </summary>
        public void SetMenuKapital()
        {
            SetMenuItemsSource("rmKapital", _arrayKapital, "kapitalSeparator");
        }

        /// <summary>
        /// Sets the menu naringsverksamhet.
        /// </summary>
        public void SetMenuNaringsverksamhet()
        {
            SetMenuItemsSource("rmNaringsverksamhet", _arrayNaringsverksamhet, "naringsSeparator");

        }

        /// <summary>
        /// Sets the menu tjanst.
        /// </summary>
        public void SetMenuTjanst()
        {
            // _arrayTjanst holds one sublist, so only "rmTjanst1" is bound.
            SetMenuItemsSource("rmTjanst", _arrayTjanst);

        }

        /// <summary>
        /// Sets the menu ovriga.
        /// </summary>
        public void SetMenuOvriga()
        {
            // Binds up to seven numbered menus and toggles the matching "ovrigaSeparator" + N
            // elements.
            SetMenuItemsSource("rmOvrigaBilagor", _arrayOvriga, "ovrigaSeparator");
        }

        /// <summary>
        /// Sets the menu preliminar blanketter.
        /// </summary>
        public void SetMenuPreliminarBlanketter()
        {
            SetMenuItemsSource("rmPrelimdeklabilagor", _arrayPreliminar, "premSeparator");
        }

        /// <summary>
        /// Sets the menu faab blanketter.
        /// </summary>
        public void SetMenuFaabBlanketter()
        {
            // No separator is passed, so only "rmFaabSimulering1" is bound.
            SetMenuItemsSource("rmFaabSimulering", _arrayFaabSimulering);
        }

        #endregion MenuStructure

        #region Methods

        /// <summary>
        /// Sets the menu items source.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        /// <param name="items">The items.</param>
        /// <param name="separator">The separator.</param>
        public void SetMenuItemsSource(string itemName, ArrayList items, string separator = "")
        {
            // Expects items to be an ArrayList of ArrayLists of MenuItemDescription. Any other
            // element type makes the casts below throw InvalidCastException.
            Separator sep;
            ArrayList testItems = new ArrayList();

            // The index runs from 1 to Count so it can be appended straight to the names. Example:
            // itemName "rmKapital", separator "kapitalSeparator", i = 2 targets "rmKapital2",
            // "kapitalSeparator2" and items[1].
            for (var i = 1;
                 i <= items.Count;
                 i++)
            {
                testItems = (ArrayList)items[i - 1];

                string name = itemName + i;
                string nameSep = separator + i;

				// A separator that is not found gives null and is skipped. With the default ""
				// prefix the name is just a number.
				sep = MainWindow.FindName(nameSep) as Separator;

				// Unlike the separator, the menu is not null-checked. Every sublist needs a
				// matching menu element, or the next line throws.
				Menu mItem = MainWindow.FindName(name) as Menu;
                mItem.ItemsSource = (ArrayList)items[i - 1];

                // An empty sublist collapses its separator, and a non-empty one shows it again, so
                // the state tracks the current contents on each rebuild.
                if (testItems.Count == 0 && sep != null)
                    sep.Visibility = Visibility.Collapsed;
                else if (sep != null)
                    sep.Visibility = Visibility.Visible;

                // Forces a layout pass right after the ItemsSource changes, before any later
                // collapse step inspects the menus.
                mItem.UpdateLayout();
                for (var t = 0;
                     t < testItems.Count;
                     t++)
                {
                    MenuItemDescription testi = (MenuItemDescription)testItems[t];
                    // Each bound item's Name is recorded, in menu order, so SetApplicationMenu's
                    // list mirrors exactly what the menus show.
                    ListBilagorInMenues.Add(testi.Name);
                }

            }
            testItems = null;
        }


        #endregion

        #region DeclarationTypeMethods


        /// <summary>
        /// Gets the type of declaration.
        /// </summary>
        /// <returns>DeclarationType.</returns>
        public DeclarationType GetTypeOfDeclaration()
        {

            // Converts the stored TypeOfDeclaration on AppData to the enum on each call. Callers
            // that invoke this many times re-read the current value each time.
            return (DeclarationType)((WinSkattAppData)AppData).TypeOfDeclaration;
                     
        }

        /// <summary>
        /// Gets the type of declaration.
        /// </summary>
        /// <param name="orgNo">The org no.</param>
        /// <returns>DeclarationType.</returns>
        public static DeclarationType GetTypeOfDeclaration(string orgNo)
        {
            // Null input returns None. The Replace calls below never return null, so the later
            // null test always passes.
            if (orgNo == null)
                return DeclarationType.None;
            // Strips every "-" and "+", then classifies only strings of exactly 10 characters. Any
            // other length falls through to None.
            orgNo = orgNo.Replace("-", "");
            orgNo = orgNo.Replace("+", "");
            if (orgNo != null && orgNo.Length == 10)
            {

                // Tested first, so a '0' or '1' in the third position wins over every prefix rule
                // below. Example: "7702021234" gives P1, even though it starts with "7".
                if (orgNo[2] == '0' || orgNo[2] == '1')
                {
                    return DeclarationType.P1;
                }
                // Example: "556123-4567" becomes "5561234567", its third character is '6', and it
                // starts with "556", so the result is P2. For a string starting with "7", the
                // third character is parsed as a number and must be 2 or more.
                if (orgNo.StartsWith("556") || (orgNo.StartsWith("7") && Int32.Parse(orgNo[2].ToString()) >= 2) || (orgNo.StartsWith("559")))
                {
                    return DeclarationType.P2;
                }

                // Reached only when neither test above matched. Example: "9123456789" has third
                // character '2' and no P2 prefix, so it gives P4.
                if (orgNo.StartsWith("9"))
                {
                    return DeclarationType.P4;
                }
            }
            // Ten-character strings matching no rule also end here. For example, "3456789012"
            // gives None.
            return DeclarationType.None;
        }

        #endregion

        #region Knappar och menykontroller

        /// <summary>
        /// Sets the application button controls.
        /// </summary>
        /// <param name="enable">if set to <c>true</c> [enable].</param>
        public void SetAppButtonControls(bool enable = false)
        {
			// Most buttons simply follow enable. The exceptions are Save, the export and checklist
			// buttons, and the analysis and SRU buttons, which use their own conditions.
			Button rbClose = MainWindow.FindName("rbClose") as Button;
			rbClose.IsEnabled = enable;

			Button rbSave = MainWindow.FindName("rbSave") as Button;
			// Save follows the static dirty flag, not the enable argument.
			rbSave.IsEnabled = CoreMain.MainCore.IsDirty;

			Button rbSaveAs = MainWindow.FindName("rbSaveAs") as Button;
			rbSaveAs.IsEnabled = enable;

			Button rbSend = MainWindow.FindName("rbSend") as Button;
			rbSend.IsEnabled = enable;

			Button rbPrint = MainWindow.FindName("rbPrint") as Button;
			rbPrint.IsEnabled = enable;

			Button rbInternExternBackup = MainWindow.FindName("rbInternExternBackup") as Button;
			rbInternExternBackup.IsEnabled = enable;


            // Without a connection for the current database type, export is always disabled. With
            // a connection it is enabled only when enable is false, the opposite of the other
            // buttons.
            if (CoreDataBase.DataBase.GetGenericConnection(DataBase.GetDataBaseType()) == null)
            {
				Button rbExportBasuppgifter = Instance.MainWindow.FindName("rbExportBasuppgifter") as Button;
				rbExportBasuppgifter.IsEnabled = false;
            }
            else
            {
				Button rbExportBasuppgifter = MainWindow.FindName("rbExportBasuppgifter") as Button;
				rbExportBasuppgifter.IsEnabled = !enable;
			}
           
         
			Button rbCheckList = MainWindow.FindName("rbCheckList") as Button;
			// Enabled whenever GetMainForm returns a non-zero value, independent of enable.
			rbCheckList.IsEnabled = (AnyForm.GetMainForm() != 0);
			
			Button qatBtnPrint = MainWindow.FindName("qatBtnPrint") as Button;
			qatBtnPrint.IsEnabled = enable;
			
			Button rbSkatteanalys = MainWindow.FindName("rbSkatteanalys") as Button;
            
            // Enabled only for the P1 type when FormExist(196) is false. Any other type disables
            // it.
            if (GetTypeOfDeclaration() == DeclarationType.P1
                && !AnyForm.FormExist(196))
                rbSkatteanalys.IsEnabled = true;
            else
                rbSkatteanalys.IsEnabled = false;

            //SRU-bilagor
			Button rbExportSRUBilagor = Instance.MainWindow.FindName("rbExportSRUBilagor") as Button;
			// Enabled only when GetMainForm returns exactly 102. Any other value, including 0,
			// disables it.
			if (AnyForm.GetMainForm() == 102)
            {
				rbExportSRUBilagor.IsEnabled = true;
            }
            else
            {
				rbExportSRUBilagor.IsEnabled = false;
			}

		}

		#endregion

		#region Utskriftsmetoder

		/// <summary>
		/// Prints the vardepapper.
		/// </summary>
		/// <param name="sender">The object sender</param>
		/// <param name="e">The event</param>
		public static void PrintVardepapper(object sender, RoutedEventArgs e)
        {
			// The action is chosen by substrings of the button's Name. The blocks below are
			// separate ifs, not else-ifs, so a name containing several keywords runs several of
			// them in turn.
			Button btn = sender as Button;
			// Checked once up front. The depot value is copied from the field only when this form
			// exists; otherwise Specifikation.Depa keeps whatever value it had before.
			var bExists = Instance.AnyForm.FormExist(750, 1);
		
            //UtskrifterBerakningar
			if (btn.Name.Contains("Berakning"))
			{
				if (bExists)
					Specifikation.Depa = GetDepaWithOutProcentSign(Instance.AnyForm.GetXField(750000003, 1));
				// Output is chosen by name: "PDF" first, then "Excel", otherwise a preview. A name
				// containing both PDF and Excel therefore prints as PDF.
				if (btn.Name.Contains("PDF"))
				{
					Instance.PrintReportAsPDF("K4");
				}
                else if (btn.Name.Contains("Excel"))
                {
                    Instance.PrintReportToExcel("K4");
                }
				else
				{
					// Cleared before each preview that has no parameters, so a list left over from
					// an earlier preview is not reused.
					PreviewDialog.printDialogUserData = null;
					PreviewDialog.Show("K4");
				}
			}

			//Utskirft Transaktioner
			if (btn.Name.Contains("Transaktioner"))
			{
				
                List<string> parameter = new List<string>();
				// The transactions report always gets the single parameter "All". The same list is
				// passed to whichever output path is taken.
				parameter.Add("All");
				if (bExists)
					Specifikation.Depa = GetDepaWithOutProcentSign(Instance.AnyForm.GetXField(750000003, 1));
				if (btn.Name.Contains("PDF"))
				{
					Instance.PrintReportAsPDF("SpecifikationLiggande", parameter);
				}
                else if (btn.Name.Contains("Excel"))
                {
                    Instance.PrintReportToExcel("SpecifikationLiggande", parameter);
                }
                else
				{
					PreviewDialog.printDialogUserData = parameter;
					PreviewDialog.Show("SpecifikationLiggande");
				}
			}

			//Utskrift aktielista
			if (btn.Name.Contains("Aktielista"))
			{
				// The share list report does not set the depot before printing.
				if (btn.Name.Contains("PDF"))
				{
					Instance.PrintReportAsPDF("Aktielista");
				}
                else if (btn.Name.Contains("Excel"))
                {
                    Instance.PrintReportToExcel("Aktielista");
                }
                else
				{
					PreviewDialog.printDialogUserData = null;
					PreviewDialog.Show("Aktielista");
				}
			}

			// Vinster och förluster per viss tidpunkt
			if ((btn.Name.Contains("VinstForlustPerPerDatum")) ||
                (btn.Name.Contains("VardepapperVinstForlustfrom")))
			{
				// A name with "VardepapperVinstForlustfrom" asks for a from–to range.
				// "VinstForlustPerPerDatum" asks for a single cut-off date.
				var bVPFrom = btn.Name.Contains("VardepapperVinstForlustfrom");
				if (bExists)
					Specifikation.Depa = GetDepaWithOutProcentSign(Instance.AnyForm.GetXField(750000003, 1));
				DateK4Dlg dlg = new DateK4Dlg(bVPFrom);
				// Only the single-date dialog is pre-filled with today's short date. The range
				// dialog opens without a preset date.
				if (bVPFrom == false)
					dlg.SetDate(DateTime.Now.ToShortDateString());

                if (bVPFrom)
					dlg.Title = "Vinst och förlust fr.om.";
                else
					dlg.Title = "Vinst och förlust per...";
				dlg.ShowDialog();
				// Cancel and the chosen dates are read from static members of DateK4Dlg after
				// ShowDialog returns. A cancel exits the whole method without printing.
				if (DateK4Dlg.Cancel)
					return;
				// An empty date falls back to today's short date, and the static is updated too,
				// so later reads see the same value.
				if (DateK4Dlg.Date == "")
					DateK4Dlg.Date = DateTime.Now.ToShortDateString();
				List<string> parameter = new List<string>();
				// The parameter list is [date] for a single date, or [from, to] for a range. For
				// example, a range gives two entries, from first and then to.
				parameter.Add(DateK4Dlg.Date);
				if (bVPFrom)
					parameter.Add(DateK4Dlg.DateTo);

                if (btn.Name.Contains("PDF"))
                    Instance.PrintReportAsPDF("K4", parameter);
                else if (btn.Name.Contains("Excel"))
                    Instance.PrintReportToExcel("K4", parameter);
                else
                {
                    PreviewDialog.printDialogUserData = parameter;
                    PreviewDialog.Show("K4");
                }
			}
		}

        /// <summary>
        /// Prints this w/o preview
        /// </summary>
        public static void Print()
        {
            // ShowDeklarationControl returns true when there is an error. In that case no print
            // dialog opens.
            var error = Instance.ShowDeklarationControl(false, true, false);
            if (error)
                return;
            // Opens the print dialog in its NORMAL mode.
            Utskriftsdialog.Open(Utskriftsdialog.Type.NORMAL);
        }
		#endregion



	}
}
