/*
 * Builds the main window's visual tree in code and connects it to the window's handlers. The
 * internal fields create the controls. BuildLayout then runs in order: it gives each control its
 * field name and registers it for FindName, arranges the controls, sets the Tag keys and labels,
 * and finally subscribes the handlers. The controls go into the main ribbon, three side ribbons,
 * the quick access row, the left and right navigation bars, the nested tab controls and the status
 * bar. Form menus stay empty and get a shared item template, so item lists can fill them later.
 * AddChildren, AddItems, AddGroup and ScaleOf put controls into panels, menus and ribbon groups,
 * or bind a zoom slider to a scale.
 */
using System.Reflection;
using System.Windows;
using System.Xml.Serialization;
using System.Windows.Controls;
using ActiproSoftware.Windows.Controls.Navigation;
using ActiproSoftware.Windows.Controls.Ribbon;
using System.Xml.XPath;
using System.Windows.Shapes;
using System.Windows.Documents;
using System.Windows.Data;
using CoreMain;
using CoreEventManager;
using CoreInfo;
using CoreDataBase;
using CoreMainForm;
using CoreCommonTypes;
using CoreHelpManager;
using RibbonControls = ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace WinSkatt
{
	public partial class WinSkattMainWindow : RibbonWindow
	{
		/// <summary>
		/// Refers to the window itself once BuildLayout sets it. The registration loop skips it by
		/// comparing its value with this, so the window never gets this field's name or registers
		/// itself in its own scope.
		/// </summary>
		internal WinSkattMainWindow WinSkatt;

		/// <summary>
		/// Holds the row of ribbons: the main ribbon plus the three side ribbons. It carries the
		/// menu zoom as its layout transform, so the whole row scales as one block and takes scaled
		/// space in the layout.
		/// </summary>
		internal Border ribbonBorder = new Border();
		internal Border TabContentInner = new Border();
		/// <summary>
		/// The main ribbon. BuildLayout adds its seven tabs, and it fills the ribbon row to the
		/// left of the three side ribbons.
		/// </summary>
		internal Ribbon ribbonPanel = new Ribbon();

		/// <summary>
		/// BuildLayout names and registers only internal fields, because it checks IsAssembly. A
		/// control made private here would keep an empty Name and would not be found by FindName or
		/// by handlers that read its Name. These buttons form the application menu, in the order
		/// BuildLayout passes them.
		/// </summary>
		internal RibbonControls.Button rbNy = new RibbonControls.Button();
		internal RibbonControls.Button rbOpen1 = new RibbonControls.Button();
		internal RibbonControls.Button rbOpen2 = new RibbonControls.Button();
		internal RibbonControls.Button rbOpen3 = new RibbonControls.Button();
		internal RibbonControls.Button rbCloud = new RibbonControls.Button();
		internal RibbonControls.Button rbClose = new RibbonControls.Button();
		internal RibbonControls.Button rbRemove = new RibbonControls.Button();
		internal RibbonControls.Button rbSave = new RibbonControls.Button();
		internal RibbonControls.Button rbSaveAs = new RibbonControls.Button();
		internal RibbonControls.Button rbInternExternBackup = new RibbonControls.Button();
		internal RibbonControls.Button rbUSBBackup = new RibbonControls.Button();
		internal RibbonControls.Button rbSchemalagdBackup = new RibbonControls.Button();
		internal RibbonControls.Button rbImportSIE = new RibbonControls.Button();
		internal RibbonControls.Button rbImportSRU = new RibbonControls.Button();
		internal RibbonControls.Button rbImportFranFil = new RibbonControls.Button();
		internal RibbonControls.Button rbExportSRU = new RibbonControls.Button();
		internal RibbonControls.Button rbExportSRUBilagor = new RibbonControls.Button();
		internal RibbonControls.Button rbExportBasuppgifter = new RibbonControls.Button();
		internal RibbonControls.Button rbLicense = new RibbonControls.Button();
		internal RibbonControls.Button rbSend = new RibbonControls.Button();
		internal RibbonControls.Button rbPrint = new RibbonControls.Button();
		internal RibbonControls.Button rbQuit = new RibbonControls.Button();
		/// <summary>
		/// These buttons sit in the quick access row beside the application menu button. qatBtnSave
		/// and qatBtnPrint call the same Save and Print handlers as rbSave and rbPrint.
		/// </summary>
		internal RibbonControls.Button qatBtnSave = new RibbonControls.Button();
		internal RibbonControls.Button rbPrevious = new RibbonControls.Button();
		internal RibbonControls.Button rbNext = new RibbonControls.Button();
		internal RibbonControls.Button qatBtnPrint = new RibbonControls.Button();
		internal RibbonControls.Button rbCalc = new RibbonControls.Button();
		internal RibbonControls.Button rbStateBS = new RibbonControls.Button();
		internal RibbonControls.Button rbGuideInstallningar = new RibbonControls.Button();

		/// <summary>
		/// Placed at the end of the quick access row, after the buttons. This file sets no value or
		/// range for it.
		/// </summary>
		internal ProgressBar BotManagerProgressBar = new ProgressBar();
		internal TextBlock BotManagerProgressBarText = new TextBlock();

		/// <summary>
		/// The Basuppgifter tab. Its four groups appear in the order of the AddGroup calls in
		/// BuildLayout.
		/// </summary>
		internal RibbonControls.Tab rtBasuppgifter = new RibbonControls.Tab();
		internal RibbonControls.Group rgForetagsuppgifter = new RibbonControls.Group();
		internal RibbonControls.Button rbShowDialog = new RibbonControls.Button();
		internal RibbonControls.Button rbStatus = new RibbonControls.Button();
		internal RibbonControls.Group rgOvrigt = new RibbonControls.Group();
		internal RibbonControls.Button rbAnteckningar = new RibbonControls.Button();
		internal RibbonControls.Group rTabGroupInstallningar = new RibbonControls.Group();
		/// <summary>
		/// Its items are the ThemeManager's AvailableThemes, read once while the layout is built.
		/// Changing the selection calls OnThemeComboBoxSelectionChanged.
		/// </summary>
		internal ComboBox themeComboBox = new ComboBox();
		internal RibbonControls.Group rgAnstandt = new RibbonControls.Group();
		internal RibbonControls.PopupButton rpbAnstand = new RibbonControls.PopupButton();
		/// <summary>
		/// Left empty here. It gets the shared menu item template and becomes the popup of
		/// rpbAnstand.
		/// </summary>
		internal RibbonControls.Menu rmAnstand1 = new RibbonControls.Menu();

		internal RibbonControls.Tab rtBlanketter = new RibbonControls.Tab();
		internal RibbonControls.Group rgBlanketthanterare1 = new RibbonControls.Group();
		internal RibbonControls.Button rbBlanketthanterare1 = new RibbonControls.Button();
		/// <summary>
		/// The Blanketter group holds eight popup buttons. Each one opens either a single menu or a
		/// stack of menus with separators between them.
		/// </summary>
		internal RibbonControls.Group rgBlanketter = new RibbonControls.Group();
		internal RibbonControls.PopupButton rpbForberedandeDeklaration = new RibbonControls.PopupButton();
		internal RibbonControls.Menu rmForberedandeDeklaration1 = new RibbonControls.Menu();
		/// <summary>
		/// Despite its rb prefix this is a popup button. Its popup is the rmHuvudBlanketter stack
		/// below.
		/// </summary>
		internal RibbonControls.PopupButton rbHuvudBlanketter = new RibbonControls.PopupButton();
		/// <summary>
		/// A plain StackPanel used as the popup content of rbHuvudBlanketter. It stacks the five
		/// menus with the four separators between them.
		/// </summary>
		internal StackPanel rmHuvudBlanketter = new StackPanel();
		internal RibbonControls.Menu rmHuvudBlanketter1 = new RibbonControls.Menu();
		internal RibbonControls.Separator huvudSeparator1 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmHuvudBlanketter2 = new RibbonControls.Menu();
		internal RibbonControls.Separator huvudSeparator2 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmHuvudBlanketter3 = new RibbonControls.Menu();
		internal RibbonControls.Separator huvudSeparator3 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmHuvudBlanketter4 = new RibbonControls.Menu();
		internal RibbonControls.Separator huvudSeparator4 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmHuvudBlanketter5 = new RibbonControls.Menu();

		/// <summary>
		/// Its popup stacks rmKapital1 to rmKapital6 with separators and ends with
		/// rpbHjalpBlanketterKapital. That is a popup inside the popup, and it opens rmKapital7.
		/// </summary>
		internal RibbonControls.PopupButton rpbKapital = new RibbonControls.PopupButton();
		internal RibbonControls.Menu rmKapital1 = new RibbonControls.Menu();
		internal RibbonControls.Separator kapitalSeparator1 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmKapital2 = new RibbonControls.Menu();
		internal RibbonControls.Separator kapitalSeparator2 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmKapital3 = new RibbonControls.Menu();
		internal RibbonControls.Separator kapitalSeparator3 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmKapital4 = new RibbonControls.Menu();
		internal RibbonControls.Separator kapitalSeparator4 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmKapital5 = new RibbonControls.Menu();
		internal RibbonControls.Separator kapitalSeparator5 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmKapital6 = new RibbonControls.Menu();
		internal RibbonControls.PopupButton rpbHjalpBlanketterKapital = new RibbonControls.PopupButton();
		internal RibbonControls.Menu rmKapital7 = new RibbonControls.Menu();

		/// <summary>
		/// Its popup stacks rmNaringsverksamhet1 to rmNaringsverksamhet5 with separators and ends
		/// with rpbHjalpBlanketter, which opens rmNaringsverksamhet6 as a second-level popup.
		/// </summary>
		internal RibbonControls.PopupButton rpbNaringsverksamhet = new RibbonControls.PopupButton();
		internal RibbonControls.Menu rmNaringsverksamhet1 = new RibbonControls.Menu();
		internal RibbonControls.Separator naringsSeparator1 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmNaringsverksamhet2 = new RibbonControls.Menu();
		internal RibbonControls.Separator naringsSeparator2 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmNaringsverksamhet3 = new RibbonControls.Menu();
		internal RibbonControls.Separator naringsSeparator3 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmNaringsverksamhet4 = new RibbonControls.Menu();
		internal RibbonControls.Separator naringsSeparator4 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmNaringsverksamhet5 = new RibbonControls.Menu();
		internal RibbonControls.PopupButton rpbHjalpBlanketter = new RibbonControls.PopupButton();
		internal RibbonControls.Menu rmNaringsverksamhet6 = new RibbonControls.Menu();

		internal RibbonControls.PopupButton rpbTjanst = new RibbonControls.PopupButton();
		internal RibbonControls.Menu rmTjanst1 = new RibbonControls.Menu();
		internal RibbonControls.PopupButton rpbAvskrivningsbilagor = new RibbonControls.PopupButton();
		internal RibbonControls.Menu rmAvskrivninsgbilagor1 = new RibbonControls.Menu();
		/// <summary>
		/// Field order here does not decide what the popup shows; the AddChildren call in
		/// BuildLayout does. It puts rmBerakningsbilagor7, 9 and 8 at the end in that order.
		/// </summary>
		internal RibbonControls.PopupButton rpbBerakningsbilagor = new RibbonControls.PopupButton();
		internal RibbonControls.Menu rmBerakningsbilagor1 = new RibbonControls.Menu();
		internal RibbonControls.Separator berakningsSeparator1 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmBerakningsbilagor2 = new RibbonControls.Menu();
		internal RibbonControls.Separator berakningsSeparator2 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmBerakningsbilagor3 = new RibbonControls.Menu();
		internal RibbonControls.Separator berakningsSeparator3 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmBerakningsbilagor4 = new RibbonControls.Menu();
		internal RibbonControls.Separator berakningsSeparator4 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmBerakningsbilagor5 = new RibbonControls.Menu();
		internal RibbonControls.Separator berakningsSeparator5 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmBerakningsbilagor6 = new RibbonControls.Menu();
		internal RibbonControls.Separator berakningsSeparator6 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmBerakningsbilagor7 = new RibbonControls.Menu();
		internal RibbonControls.Menu rmBerakningsbilagor9 = new RibbonControls.Menu();
		internal RibbonControls.Menu rmBerakningsbilagor8 = new RibbonControls.Menu();

		internal RibbonControls.PopupButton rpbOvrigaBilagor = new RibbonControls.PopupButton();
		internal RibbonControls.Menu rmOvrigaBilagor1 = new RibbonControls.Menu();
		internal RibbonControls.Separator ovrigaSeparator1 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmOvrigaBilagor2 = new RibbonControls.Menu();
		internal RibbonControls.Separator ovrigaSeparator2 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmOvrigaBilagor3 = new RibbonControls.Menu();
		internal RibbonControls.Separator ovrigaSeparator3 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmOvrigaBilagor4 = new RibbonControls.Menu();
		internal RibbonControls.Separator ovrigaSeparator4 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmOvrigaBilagor5 = new RibbonControls.Menu();
		internal RibbonControls.Separator ovrigaSeparator5 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmOvrigaBilagor6 = new RibbonControls.Menu();
		internal RibbonControls.Separator ovrigaSeparator6 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmOvrigaBilagor7 = new RibbonControls.Menu();

		internal RibbonControls.Group rgSamlingsbilagor = new RibbonControls.Group();
		/// <summary>
		/// The only control of the Samlingsbilagor group. Its popup stacks four menus with three
		/// separators between them.
		/// </summary>
		internal RibbonControls.PopupButton rpbPrelInkomstDekl = new RibbonControls.PopupButton();
		internal RibbonControls.Menu rmPrelimdeklabilagor1 = new RibbonControls.Menu();
		internal RibbonControls.Separator premSeparator1 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmPrelimdeklabilagor2 = new RibbonControls.Menu();
		internal RibbonControls.Separator premSeparator2 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmPrelimdeklabilagor3 = new RibbonControls.Menu();
		internal RibbonControls.Separator premSeparator3 = new RibbonControls.Separator();
		internal RibbonControls.Menu rmPrelimdeklabilagor4 = new RibbonControls.Menu();

		internal RibbonControls.Tab rtBerakningar = new RibbonControls.Tab();
		internal RibbonControls.Group rgSkatteberakning = new RibbonControls.Group();
		internal RibbonControls.Button rbSkatteberakning = new RibbonControls.Button();
		internal RibbonControls.Group rgSkatteanalys = new RibbonControls.Group();
		internal RibbonControls.Button rbSkatteanalys = new RibbonControls.Button();
		internal RibbonControls.Group rgKontoberakning = new RibbonControls.Group();
		internal RibbonControls.Button rbKontoberakning = new RibbonControls.Button();
		internal RibbonControls.Group rgBil = new RibbonControls.Group();
		internal RibbonControls.Button rbBil = new RibbonControls.Button();

		internal RibbonControls.Tab rtVärdepapper = new RibbonControls.Tab();
		internal RibbonControls.Group rgInnehav = new RibbonControls.Group();
		internal RibbonControls.Button rbInnehav = new RibbonControls.Button();
		internal RibbonControls.Group rgVardepapper = new RibbonControls.Group();
		/// <summary>
		/// A popup button that also raises Click. Click opens a form through ShowForm with the same
		/// Tag as rbInnehav. Its popup holds the four purchase buttons of
		/// rmVardepapperTransaktioner.
		/// </summary>
		internal RibbonControls.PopupButton rbTransaktioner = new RibbonControls.PopupButton();
		/// <summary>
		/// Holds fixed buttons added with AddItems, so it does not get the shared item template.
		/// Because it holds Items, it cannot also take an ItemsSource.
		/// </summary>
		internal RibbonControls.Menu rmVardepapperTransaktioner = new RibbonControls.Menu();
		internal RibbonControls.Button rpbAktiermmKop = new RibbonControls.Button();
		internal RibbonControls.Button rbBorslistaKop = new RibbonControls.Button();
		internal RibbonControls.Button rbOptionerKop = new RibbonControls.Button();
		internal RibbonControls.Button rbObligationerKop = new RibbonControls.Button();
		internal RibbonControls.Group rgVardepapperRapporter = new RibbonControls.Group();
		/// <summary>
		/// Its popup is a new menu of twelve report buttons, all routed to PrintVardepapper.
		/// </summary>
		internal RibbonControls.PopupButton rpbRapporter = new RibbonControls.PopupButton();
		internal RibbonControls.Button rbVardepapperBerakning = new RibbonControls.Button();
		internal RibbonControls.Button rbVardepapperBerakningPDF = new RibbonControls.Button();
		internal RibbonControls.Button rbVardepapperBerakningExcel = new RibbonControls.Button();
		internal RibbonControls.Button rbVardepapperTransaktioner = new RibbonControls.Button();
		internal RibbonControls.Button rbVardepapperTransaktionerPDF = new RibbonControls.Button();
		internal RibbonControls.Button rbVardepapperTransaktionerExcel = new RibbonControls.Button();
		internal RibbonControls.Button rbVardepapperVinstForlustPerPerDatum = new RibbonControls.Button();
		internal RibbonControls.Button rbVardepapperVinstForlustPerPerDatumPDF = new RibbonControls.Button();
		internal RibbonControls.Button rbVardepapperVinstForlustPerPerDatumExcel = new RibbonControls.Button();
		internal RibbonControls.Button rbVardepapperVinstForlustfrom = new RibbonControls.Button();
		internal RibbonControls.Button rbVardepapperVinstForlustfromPDF = new RibbonControls.Button();
		internal RibbonControls.Button rbVardepapperVinstForlustfromExcel = new RibbonControls.Button();
		internal RibbonControls.Group rgVardepapperAktielista = new RibbonControls.Group();
		internal RibbonControls.Button rbVardepapperAktielista = new RibbonControls.Button();

		internal RibbonControls.Tab rtFaab = new RibbonControls.Tab();
		internal RibbonControls.Group rgFoab = new RibbonControls.Group();
		internal RibbonControls.Button rbNyttForetagFAAB = new RibbonControls.Button();
		internal RibbonControls.Button rbValjFAAB = new RibbonControls.Button();
		internal RibbonControls.Group rgFaabBerakningar = new RibbonControls.Group();
		internal RibbonControls.Button rbBasuppgifterFAAB = new RibbonControls.Button();
		/// <summary>
		/// The popups of rpbUtdelningFAAB, rpbKapitalvinstFAAB and rpbFramtidaBerakningFAAB hold
		/// fixed buttons, and each of those buttons is handled by ShowFormFaab.
		/// </summary>
		internal RibbonControls.PopupButton rpbUtdelningFAAB = new RibbonControls.PopupButton();
		internal RibbonControls.Menu rmFaabUtdelning = new RibbonControls.Menu();
		internal RibbonControls.Button rbUtdelningFAAB = new RibbonControls.Button();
		internal RibbonControls.Button rbAnskaffningFAAB = new RibbonControls.Button();
		internal RibbonControls.Button rbAnskaffningIndexFAAB = new RibbonControls.Button();
		internal RibbonControls.Button rbUttagnaUtdFAAB = new RibbonControls.Button();
		internal RibbonControls.Button rbLoneunderlagFAAB = new RibbonControls.Button();
		internal RibbonControls.Button rbBeskEgetKapFAAB = new RibbonControls.Button();
		internal RibbonControls.Button rbSubstansFAAB = new RibbonControls.Button();
		internal RibbonControls.Button rbIngaendeVardenFAAB = new RibbonControls.Button();
		internal RibbonControls.PopupButton rpbKapitalvinstFAAB = new RibbonControls.PopupButton();
		internal RibbonControls.Menu rmFaabKapital = new RibbonControls.Menu();
		internal RibbonControls.Button rbKapitalFAAB = new RibbonControls.Button();
		internal RibbonControls.PopupButton rpbFramtidaBerakningFAAB = new RibbonControls.PopupButton();
		/// <summary>
		/// Set as the ToolTip of rpbFramtidaBerakningFAAB. No text is set on it in this file.
		/// </summary>
		internal TextBlock framtidaBerTooltip = new TextBlock();
		internal RibbonControls.Menu rmFaabFRamtida = new RibbonControls.Menu();
		internal RibbonControls.Button rbUtdelningFramtidaFAAB = new RibbonControls.Button();
		internal RibbonControls.Button rbKapitalvinstFramtidaFAAB = new RibbonControls.Button();
		internal RibbonControls.Group rgFaabSimulering = new RibbonControls.Group();
		/// <summary>
		/// Its popup is rmFaabSimulering1, a form menu that is rendered through the shared item
		/// template.
		/// </summary>
		internal RibbonControls.PopupButton EnkelSimulering = new RibbonControls.PopupButton();
		internal RibbonControls.Menu rmFaabSimulering1 = new RibbonControls.Menu();

		internal RibbonControls.Tab rtReko = new RibbonControls.Tab();
		internal RibbonControls.Group rgReko = new RibbonControls.Group();
		internal RibbonControls.Button rbRekoForm = new RibbonControls.Button();
		internal RibbonControls.Button rbCheckList = new RibbonControls.Button();
		internal RibbonControls.Group rgUserInfo = new RibbonControls.Group();
		internal RibbonControls.Button rbUserInfoForm = new RibbonControls.Button();

		internal RibbonControls.Tab rtHjalp = new RibbonControls.Tab();
		internal RibbonControls.Group rgHjalp = new RibbonControls.Group();
		internal RibbonControls.Button rbManual = new RibbonControls.Button();
		internal RibbonControls.Button rbVersionsnytt = new RibbonControls.Button();
		internal RibbonControls.Button rbGuides = new RibbonControls.Button();
		internal RibbonControls.Button rbFjarrsupport = new RibbonControls.Button();
		internal RibbonControls.Button rbMailSupport = new RibbonControls.Button();
		internal RibbonControls.Button rbAbout = new RibbonControls.Button();
		/// <summary>
		/// Its popup is a stack of the two images imgBook1 and imgBook2. A left press on either
		/// image calls ShowBook.
		/// </summary>
		internal RibbonControls.PopupButton rbPdfeBöcker = new RibbonControls.PopupButton();
		internal System.Windows.Controls.Image imgBook1 = new System.Windows.Controls.Image();
		internal System.Windows.Controls.Image imgBook2 = new System.Windows.Controls.Image();
		internal RibbonControls.Button rbFaktabanken = new RibbonControls.Button();
		internal RibbonControls.Button rbMinaSidor = new RibbonControls.Button();
		internal RibbonControls.Button rbOnline = new RibbonControls.Button();
		internal RibbonControls.Button rbHamtaNyVersion = new RibbonControls.Button();

		/// <summary>
		/// A side ribbon with one tab, docked to the right of the main ribbon. All four ribbons
		/// share the same visibility and minimize handlers.
		/// </summary>
		internal Ribbon ribbonSupportforumpanel = new Ribbon();
		internal RibbonControls.Tab rtSupportforum = new RibbonControls.Tab();
		internal RibbonControls.Group rgSupportforum = new RibbonControls.Group();
		internal RibbonControls.Button rbSupportforum = new RibbonControls.Button();

		internal Ribbon ribbonAktivitetspanel = new Ribbon();
		internal RibbonControls.Tab rtContextPanel = new RibbonControls.Tab();
		internal RibbonControls.Group rgContextPanel = new RibbonControls.Group();
		/// <summary>
		/// The only control of the context group. It is left empty here.
		/// </summary>
		internal RibbonControls.StackPanel rspContextPanel = new RibbonControls.StackPanel();

		internal Ribbon ribbonMoln = new Ribbon();
		internal RibbonControls.Tab rtMoln = new RibbonControls.Tab();
		/// <summary>
		/// Labelled Utloggad at the start. It opens a menu whose only entry is rbLoggaInUt,
		/// labelled Logga in.
		/// </summary>
		internal RibbonControls.PopupButton molnPopupButton = new RibbonControls.PopupButton();
		internal RibbonControls.Button rbLoggaInUt = new RibbonControls.Button();

		/// <summary>
		/// Three columns: nnbLeft at auto width, tabGrid taking what remains, and nnbRight at auto
		/// width.
		/// </summary>
		internal Grid mainGrid = new Grid();
		internal NavigationBar nnbLeft = new NavigationBar();
		internal NavigationPane nnpSnabbstart = new NavigationPane();
		internal ActiproSoftware.Windows.Controls.AnimatedExpander nnpSnabbstartExpander = new ActiproSoftware.Windows.Controls.AnimatedExpander();
		/// <summary>
		/// These four images pair by index with the hyperlinks _1 to _4. Image n and link n share
		/// one horizontal row in the quick start pane.
		/// </summary>
		internal System.Windows.Shapes.Rectangle Senast_oppnade_dokument_img_1 = new System.Windows.Shapes.Rectangle();
		internal System.Windows.Shapes.Rectangle Senast_oppnade_dokument_img_2 = new System.Windows.Shapes.Rectangle();
		internal System.Windows.Shapes.Rectangle Senast_oppnade_dokument_img_3 = new System.Windows.Shapes.Rectangle();
		internal System.Windows.Shapes.Rectangle Senast_oppnade_dokument_img_4 = new System.Windows.Shapes.Rectangle();
		internal Hyperlink _1 = new Hyperlink();
		internal Hyperlink _2 = new Hyperlink();
		internal Hyperlink _3 = new Hyperlink();
		internal Hyperlink _4 = new Hyperlink();
		/// <summary>
		/// Quick start links. Each is wrapped in its own TextBlock, because a Hyperlink is inline
		/// content and cannot be a StackPanel child by itself.
		/// </summary>
		internal Hyperlink hlNy = new Hyperlink();
		internal Hyperlink hlOpen1 = new Hyperlink();
		internal Hyperlink hlOpen2 = new Hyperlink();
		internal Hyperlink hlSIE = new Hyperlink();
		internal System.Windows.Controls.Image imgBook3 = new System.Windows.Controls.Image();
		internal System.Windows.Controls.Image imgBook4 = new System.Windows.Controls.Image();

		internal NavigationPane nnpArbetsgang = new NavigationPane();
		internal ActiproSoftware.Windows.Controls.AnimatedExpander nnpArbetsgangExpander = new ActiproSoftware.Windows.Controls.AnimatedExpander();
		internal ActiproSoftware.Windows.Controls.ImageTextInfo nnpArbetsgangHeader = new ActiproSoftware.Windows.Controls.ImageTextInfo();
		/// <summary>
		/// BuildLayout adds only tviBasuppg and tviPrint to this tree.
		/// </summary>
		internal TreeView tvContent1 = new TreeView();
		internal TreeViewItem tviBasuppg = new TreeViewItem();
		internal TreeViewItem tviArsbokslut = new TreeViewItem();
		internal TreeViewItem tviMallbokslut = new TreeViewItem();
		internal TreeViewItem tviKontoSaldoReg = new TreeViewItem();
		internal TreeViewItem tviAnlReg = new TreeViewItem();
		internal TreeViewItem tviBilagor = new TreeViewItem();
		internal TreeViewItem tviVerifikat = new TreeViewItem();
		internal TreeViewItem tviArsredovising = new TreeViewItem();
		internal TreeViewItem tviMallAR = new TreeViewItem();
		internal TreeViewItem tviPersonforteckning = new TreeViewItem();
		internal TreeViewItem tviOrtdatum = new TreeViewItem();
		internal TreeViewItem tviOversiktRB = new TreeViewItem();
		internal TreeViewItem tviForvaltning = new TreeViewItem();
		internal TreeViewItem tviNoter = new TreeViewItem();
		internal TreeViewItem tviFastintyg = new TreeViewItem();
		internal TreeViewItem tviRevberattelse = new TreeViewItem();
		internal TreeViewItem tviArsstammo = new TreeViewItem();
		internal TreeViewItem tviPrint = new TreeViewItem();

		internal NavigationPane nnpShortCut = new NavigationPane();
		/// <summary>
		/// Shortcut items. Most of them react to a left mouse press; tviShortCut6, 10 and 11 react
		/// to being selected instead.
		/// </summary>
		internal TreeView tvContent2 = new TreeView();
		internal TreeViewItem tviShortCut1 = new TreeViewItem();
		internal TreeViewItem tviShortCut2 = new TreeViewItem();
		internal TreeViewItem tviShortCut3 = new TreeViewItem();
		internal TreeViewItem tviShortCut4 = new TreeViewItem();
		internal TreeViewItem tviShortCut5 = new TreeViewItem();
		internal TreeViewItem tviShortCut6 = new TreeViewItem();
		internal TreeViewItem tviShortCut7 = new TreeViewItem();
		internal TreeViewItem tviShortCut8 = new TreeViewItem();
		internal TreeViewItem tviShortCut9 = new TreeViewItem();
		internal TreeViewItem tviShortCut10 = new TreeViewItem();
		internal TreeViewItem tviShortCut11 = new TreeViewItem();
		internal TreeViewItem tviShortCut12 = new TreeViewItem();
		internal TreeViewItem tviShortCut13 = new TreeViewItem();
		internal TreeViewItem tviShortCut14 = new TreeViewItem();
		internal TreeViewItem tviShortCut15 = new TreeViewItem();
		internal TreeViewItem tviShortCut16 = new TreeViewItem();
		internal TreeViewItem tviShortCut17 = new TreeViewItem();
		internal TreeViewItem tviShortCut18 = new TreeViewItem();
		internal TreeViewItem tviShortCut19 = new TreeViewItem();
		internal TreeViewItem tviShortCut20 = new TreeViewItem();
		internal TreeViewItem tviShortCut21 = new TreeViewItem();

		internal Grid tabGrid = new Grid();
		/// <summary>
		/// Four top tab items, each holding its own inner TabControl. Only start_tab gets a page
		/// (StartPage) in BuildLayout; the other three inner tab controls start empty.
		/// </summary>
		internal TabControl mainTabCtrl = new TabControl();
		internal TabItem START = new TabItem();
		internal TabControl start_tab = new TabControl();
		internal TabItem StartPage = new TabItem();
		internal TabItem GENERAL = new TabItem();
		internal TabControl general_tab = new TabControl();
		internal TabItem FORM = new TabItem();
		internal TabControl form_tab = new TabControl();
		internal TabItem OVRIGA = new TabItem();
		internal TabControl ovriga_tab = new TabControl();

		internal NavigationBar nnbRight = new NavigationBar();
		/// <summary>
		/// Status bar items, placed left to right in the order BuildLayout lists them.
		/// </summary>
		internal System.Windows.Controls.Image CloudImageLoadingChange = new System.Windows.Controls.Image();
		internal System.Windows.Controls.Image CloudImageLoading = new System.Windows.Controls.Image();
		internal System.Windows.Controls.Separator CloudImageSeparator = new System.Windows.Controls.Separator();
		internal TextBlock companyNameAndRakenArText = new TextBlock();
		internal TextBlock TBFileName = new TextBlock();
		internal System.Windows.Controls.Separator FootNoteSeparator0 = new System.Windows.Controls.Separator();
		internal System.Windows.Controls.Primitives.StatusBarItem sbiDatabase = new System.Windows.Controls.Primitives.StatusBarItem();
		internal RibbonControls.PopupButton rpbStatusPopupButton = new RibbonControls.PopupButton();
		/// <summary>
		/// These six radio buttons share one StackPanel, and this file sets no GroupName. WPF
		/// therefore groups them by parent, so checking one unchecks the others.
		/// </summary>
		internal RadioButton rpbEjPaBorjad = new RadioButton();
		internal RadioButton rpbPaBorjad = new RadioButton();
		internal RadioButton rpbInlamnad = new RadioButton();
		internal RadioButton rpbHosklient = new RadioButton();
		internal RadioButton rpbUnderskriven = new RadioButton();
		internal RadioButton rpbInlamnadSKV = new RadioButton();
		internal System.Windows.Controls.Separator FootNoteSeparator1 = new System.Windows.Controls.Separator();
		internal TextBlock SB_Output = new TextBlock();
		internal System.Windows.Controls.Separator FootNoteSeparator4 = new System.Windows.Controls.Separator();
		/// <summary>
		/// These four sliders are collapsed but still drive zoom. The menu slider scales the ribbon
		/// row, the two nav pane sliders scale nnbRight and nnbLeft, and each slider raises its own
		/// ValueChanged handler.
		/// </summary>
		internal Slider scaleSliderGuideDialoger = new Slider();
		internal Slider scaleSliderMenu = new Slider();
		internal Slider scaleSliderRightNavPane = new Slider();
		internal Slider scaleSliderLeftNavPane = new Slider();
		internal System.Windows.Controls.Primitives.StatusBarItem sbiZoom = new System.Windows.Controls.Primitives.StatusBarItem();
		internal TextBlock tbScaleSliderInfoText = new TextBlock();
		internal TextBlock tbScaleSliderPercentText = new TextBlock();
		internal System.Windows.Controls.Primitives.RepeatButton scaleSliderFormZoomInButton = new System.Windows.Controls.Primitives.RepeatButton();
		/// <summary>
		/// The visible form zoom. It sits between the two repeat buttons, and the percent text
		/// shows its Value.
		/// </summary>
		internal Slider scaleSliderForm = new Slider();
		internal System.Windows.Controls.Primitives.RepeatButton scaleSliderFormZoomOutButton = new System.Windows.Controls.Primitives.RepeatButton();
		internal RibbonControls.PopupButton rpbWorksheetAppearancePopupButton = new RibbonControls.PopupButton();
		/// <summary>
		/// Alignment choices. Like the status radio buttons they share one panel, so only one is
		/// checked at a time. They report through Checked rather than Click.
		/// </summary>
		internal RadioButton rpbWorksheetAppearanceRadioButton_Bredd = new RadioButton();
		internal RadioButton rpbWorksheetAppearanceRadioButton_Center = new RadioButton();
		internal RadioButton rpbWorksheetAppearanceRadioButton_Vänster = new RadioButton();
		internal RadioButton rpbWorksheetAppearanceRadioButton_Höger = new RadioButton();

		/// <summary>
		/// Names and places the controls and wires every event handler for the window and its
		/// controls. The constructor runs it once, after InitializeComponent. All controls are
		/// created by the field initializers above, so they already exist when this runs. Each call adds a
		/// handler with +=, so running this method a second time would attach every handler twice
		/// and each click would fire twice.
		/// </summary>
		private void BuildLayout()
		{
			// Set before the registration loop. The loop then reads this field as equal to this
			// and skips it, instead of naming the window after the field.
			WinSkatt = this;

			// The controls are named after their fields and registered in the window's name scope,
			// as the window's layout would do: FindName and the handlers that read sender.Name
			// look them up by these names.
			NameScope.SetNameScope(this, new NameScope());
			// GetFields with Instance and NonPublic returns this class's private and internal
			// fields, including those declared in its other partial files. The IsAssembly test
			// below keeps only the internal ones.
			foreach (FieldInfo field in typeof(WinSkattMainWindow).GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
			{
				// The field initializers have already run by now, so each internal control field
				// already holds its instance.
				object control = field.GetValue(this);
				// Skips private fields and the window's own back reference. Without the second
				// test, the window would be named and registered as WinSkatt.
				if (!field.IsAssembly || control == this)
					continue;
				// Name is declared on FrameworkElement and on FrameworkContentElement (Hyperlink
				// is a FrameworkContentElement), not on a shared base, so each case sets it
				// separately. A field of any other type is skipped and not registered.
				if (control is FrameworkElement element)
					element.Name = field.Name;
				else if (control is FrameworkContentElement contentElement)
					contentElement.Name = field.Name;
				else
					continue;
				// RegisterName needs the scope set just above. It throws if the name is already
				// taken in that scope, so this loop can register a given scope only once. Field
				// names are unique, so a single pass raises no clash.
				RegisterName(field.Name, control);
			}

			// The controls in plain order: the ribbon with its tabs and groups on top, below it the
			// left navigation, the form area and the right navigation.
			AddGroup(rtBasuppgifter, rgForetagsuppgifter, rbShowDialog, rbStatus);
			// Each AddGroup call appends its group to the tab. The order of the calls is therefore
			// the left-to-right order of the groups inside each tab.
			AddGroup(rtBasuppgifter, rgOvrigt, rbAnteckningar);
			// The settings group on this tab holds only the theme combo box.
			AddGroup(rtBasuppgifter, rTabGroupInstallningar, themeComboBox);
			// Reads the themes from the WinSkattMain singleton at this moment, so that instance
			// and its ThemeManager must exist before the window is built. The combo box follows
			// later changes to the list only if AvailableThemes raises collection change
			// notifications.
			themeComboBox.ItemsSource = WinSkattMainClass.WinSkattMain.Instance.ThemeManager.AvailableThemes;
			AddGroup(rtBasuppgifter, rgAnstandt, rpbAnstand);
			// The Blanketter tab gets the form manager group, then the Blanketter group with its
			// popups, then Samlingsbilagor, in that order.
			AddGroup(rtBlanketter, rgBlanketthanterare1, rbBlanketthanterare1);
			// Eight popup buttons. Their popup contents are attached further down, after the
			// shared item template is set on the form menus.
			AddGroup(rtBlanketter, rgBlanketter, rpbForberedandeDeklaration, rbHuvudBlanketter, rpbKapital, rpbNaringsverksamhet, rpbTjanst, rpbAvskrivningsbilagor, rpbBerakningsbilagor, rpbOvrigaBilagor);
			AddGroup(rtBlanketter, rgSamlingsbilagor, rpbPrelInkomstDekl);
			AddGroup(rtBerakningar, rgSkatteberakning, rbSkatteberakning);
			AddGroup(rtBerakningar, rgSkatteanalys, rbSkatteanalys);
			AddGroup(rtBerakningar, rgBil, rbBil);
			// The Värdepapper tab: holdings, transactions, reports and the share list, each group
			// holding a single control.
			AddGroup(rtVärdepapper, rgInnehav, rbInnehav);
			AddGroup(rtVärdepapper, rgVardepapper, rbTransaktioner);
			AddGroup(rtVärdepapper, rgVardepapperRapporter, rpbRapporter);
			// rbVardepapperAktielista has a group of its own, but like the report entries it goes
			// to PrintVardepapper.
			AddGroup(rtVärdepapper, rgVardepapperAktielista, rbVardepapperAktielista);
			// The Fåab tab: the company group (new, choose), the calculations group with four
			// entries, and the simulation group.
			AddGroup(rtFaab, rgFoab, rbNyttForetagFAAB, rbValjFAAB);
			AddGroup(rtFaab, rgFaabBerakningar, rbBasuppgifterFAAB, rpbUtdelningFAAB, rpbKapitalvinstFAAB, rpbFramtidaBerakningFAAB);
			AddGroup(rtFaab, rgFaabSimulering, EnkelSimulering);
			// rbCheckList opens through ShowChecklist. rbRekoForm and rbUserInfoForm open forms by
			// their Tags through ShowForm.
			AddGroup(rtReko, rgReko, rbRekoForm, rbCheckList);
			AddGroup(rtReko, rgUserInfo, rbUserInfoForm);
			// Eleven controls in one Hjälp group. Eight of them share the Online handler and
			// differ only by the Tag each gets below.
			AddGroup(rtHjalp, rgHjalp, rbManual, rbVersionsnytt, rbGuides, rbFjarrsupport, rbMailSupport, rbAbout, rbPdfeBöcker, rbFaktabanken, rbMinaSidor, rbOnline, rbHamtaNyVersion);
			// The popup buttons open their menus. The form menus (rm...) get lists of
			// MenuItemDescription as ItemsSource (WinSkattMain.SetMenuItemsSource); each entry is a
			// ribbon button that carries the form key in its Tag for ShowForm, and Button_Loaded
			// enables it or not from that key.
			DataTemplate menuItemTemplate = new DataTemplate(typeof(MenuItemDescription));
			// FrameworkElementFactory builds the template's visual tree, so each item rendered
			// with this template becomes a new ribbon button.
			FrameworkElementFactory menuItemButton = new FrameworkElementFactory(typeof(RibbonControls.Button));
			// Binding paths are relative to the item, so Text, Name, Image and IsEnabled are the
			// item's property names. The item's Name property ends up in the button's Tag.
			menuItemButton.SetBinding(RibbonControls.Button.LabelProperty, new Binding("Text"));
			menuItemButton.SetBinding(FrameworkElement.TagProperty, new Binding("Name"));
			menuItemButton.SetBinding(RibbonControls.Button.ImageSourceSmallProperty, new Binding("Image"));
			// If a handler later assigns IsEnabled on a generated button directly, that local
			// value replaces this binding on that button.
			menuItemButton.SetBinding(UIElement.IsEnabledProperty, new Binding("IsEnabled"));
			// Handlers added through the factory are attached to every button the template
			// creates, so generated menu buttons need no wiring of their own. Loaded can be raised
			// more than once for one button, and Button_Loaded runs each time.
			menuItemButton.AddHandler(System.Windows.Controls.Primitives.ButtonBase.ClickEvent, new RoutedEventHandler(ShowForm));
			menuItemButton.AddHandler(FrameworkElement.LoadedEvent, new RoutedEventHandler(Button_Loaded));
			// Must be assigned before the template is first used. A template is sealed when it is
			// used and cannot be changed after that.
			menuItemTemplate.VisualTree = menuItemButton;
			// Forty-three form menus share one template instance. None of them may get Items added
			// in code, because an ItemsControl refuses an ItemsSource while its Items collection
			// holds entries. The four menus filled by AddItems are not in this list.
			foreach (RibbonControls.Menu menu in new[] { rmAnstand1, rmForberedandeDeklaration1, rmHuvudBlanketter1, rmHuvudBlanketter2, rmHuvudBlanketter3, rmHuvudBlanketter4, rmHuvudBlanketter5,
				rmKapital1, rmKapital2, rmKapital3, rmKapital4, rmKapital5, rmKapital6, rmKapital7, rmNaringsverksamhet1, rmNaringsverksamhet2, rmNaringsverksamhet3, rmNaringsverksamhet4, rmNaringsverksamhet5, rmNaringsverksamhet6,
				rmTjanst1, rmAvskrivninsgbilagor1, rmBerakningsbilagor1, rmBerakningsbilagor2, rmBerakningsbilagor3, rmBerakningsbilagor4, rmBerakningsbilagor5, rmBerakningsbilagor6, rmBerakningsbilagor7, rmBerakningsbilagor8, rmBerakningsbilagor9,
				rmOvrigaBilagor1, rmOvrigaBilagor2, rmOvrigaBilagor3, rmOvrigaBilagor4, rmOvrigaBilagor5, rmOvrigaBilagor6, rmOvrigaBilagor7, rmPrelimdeklabilagor1, rmPrelimdeklabilagor2, rmPrelimdeklabilagor3, rmPrelimdeklabilagor4, rmFaabSimulering1 })
				menu.ItemTemplate = menuItemTemplate;
			// From here each popup button gets its content. An element can have only one parent,
			// so each menu, separator and image is used in exactly one popup.
			rpbAnstand.PopupContent = rmAnstand1;
			rpbForberedandeDeklaration.PopupContent = rmForberedandeDeklaration1;
			// The StackPanel field rmHuvudBlanketter is the container here. The other multi-menu
			// popups get a new StackPanel that is not a field, so it is neither named nor
			// registered.
			rbHuvudBlanketter.PopupContent = AddChildren(rmHuvudBlanketter, rmHuvudBlanketter1, huvudSeparator1, rmHuvudBlanketter2, huvudSeparator2, rmHuvudBlanketter3, huvudSeparator3, rmHuvudBlanketter4, huvudSeparator4, rmHuvudBlanketter5);
			rpbHjalpBlanketterKapital.PopupContent = rmKapital7;
			// The last entry is a popup button, not a menu. Opening it shows rmKapital7, set as
			// its content just above, as a second-level popup.
			rpbKapital.PopupContent = AddChildren(new StackPanel(), rmKapital1, kapitalSeparator1, rmKapital2, kapitalSeparator2, rmKapital3, kapitalSeparator3, rmKapital4, kapitalSeparator4, rmKapital5, kapitalSeparator5, rmKapital6, rpbHjalpBlanketterKapital);
			rpbHjalpBlanketter.PopupContent = rmNaringsverksamhet6;
			rpbNaringsverksamhet.PopupContent = AddChildren(new StackPanel(), rmNaringsverksamhet1, naringsSeparator1, rmNaringsverksamhet2, naringsSeparator2, rmNaringsverksamhet3, naringsSeparator3, rmNaringsverksamhet4, naringsSeparator4, rmNaringsverksamhet5, rpbHjalpBlanketter);
			rpbTjanst.PopupContent = rmTjanst1;
			rpbAvskrivningsbilagor.PopupContent = rmAvskrivninsgbilagor1;
			// Menus 7, 9 and 8 end the stack in that order, with no separators between them.
			rpbBerakningsbilagor.PopupContent = AddChildren(new StackPanel(), rmBerakningsbilagor1, berakningsSeparator1, rmBerakningsbilagor2, berakningsSeparator2, rmBerakningsbilagor3, berakningsSeparator3, rmBerakningsbilagor4, berakningsSeparator4, rmBerakningsbilagor5, berakningsSeparator5, rmBerakningsbilagor6, berakningsSeparator6, rmBerakningsbilagor7, rmBerakningsbilagor9, rmBerakningsbilagor8);
			rpbOvrigaBilagor.PopupContent = AddChildren(new StackPanel(), rmOvrigaBilagor1, ovrigaSeparator1, rmOvrigaBilagor2, ovrigaSeparator2, rmOvrigaBilagor3, ovrigaSeparator3, rmOvrigaBilagor4, ovrigaSeparator4, rmOvrigaBilagor5, ovrigaSeparator5, rmOvrigaBilagor6, ovrigaSeparator6, rmOvrigaBilagor7);
			rpbPrelInkomstDekl.PopupContent = AddChildren(new StackPanel(), rmPrelimdeklabilagor1, premSeparator1, rmPrelimdeklabilagor2, premSeparator2, rmPrelimdeklabilagor3, premSeparator3, rmPrelimdeklabilagor4);
			// rmVardepapperTransaktioner receives its four fixed buttons here. Since it now holds
			// Items, it cannot also be given an ItemsSource later.
			rbTransaktioner.PopupContent = AddItems(rmVardepapperTransaktioner, rpbAktiermmKop, rbBorslistaKop, rbOptionerKop, rbObligationerKop);
			// Twelve report buttons in a menu created here. They cover K4 calculation,
			// transactions, and gain or loss per date and from a date, each on screen, to PDF and
			// to Excel, and all go to PrintVardepapper.
			rpbRapporter.PopupContent = AddItems(new RibbonControls.Menu(), rbVardepapperBerakning, rbVardepapperBerakningPDF, rbVardepapperBerakningExcel, rbVardepapperTransaktioner, rbVardepapperTransaktionerPDF, rbVardepapperTransaktionerExcel,
				rbVardepapperVinstForlustPerPerDatum, rbVardepapperVinstForlustPerPerDatumPDF, rbVardepapperVinstForlustPerPerDatumExcel, rbVardepapperVinstForlustfrom, rbVardepapperVinstForlustfromPDF, rbVardepapperVinstForlustfromExcel);
			rpbUtdelningFAAB.PopupContent = AddItems(rmFaabUtdelning, rbUtdelningFAAB, rbAnskaffningFAAB, rbAnskaffningIndexFAAB, rbUttagnaUtdFAAB, rbLoneunderlagFAAB, rbBeskEgetKapFAAB, rbSubstansFAAB, rbIngaendeVardenFAAB);
			rpbKapitalvinstFAAB.PopupContent = AddItems(rmFaabKapital, rbKapitalFAAB);
			rpbFramtidaBerakningFAAB.ToolTip = framtidaBerTooltip;
			rpbFramtidaBerakningFAAB.PopupContent = AddItems(rmFaabFRamtida, rbUtdelningFramtidaFAAB, rbKapitalvinstFramtidaFAAB);
			EnkelSimulering.PopupContent = rmFaabSimulering1;
			// The two book images are the popup's content, so a left press on an image, not a
			// button click, opens a book.
			rbPdfeBöcker.PopupContent = AddChildren(new StackPanel(), imgBook1, imgBook2);

			// The buttons that open a form through ShowForm or ShowDialog carry the form key
			// (FormInfo.GetWorksheetNo); Open and Online go by the key in the Tag.
			rbShowDialog.Tag = "P_FTGSBASUPPG";
			rbAnteckningar.Tag = "P_ANTECKNINGAR";
			rbSkatteanalys.Tag = "P_SKATTEANALYS";
			// rbInnehav and rbTransaktioner carry the same key, so a Click on either opens the
			// same form through ShowForm.
			rbInnehav.Tag = "P_AKTUELLPORTFOLJ";
			rbTransaktioner.Tag = "P_AKTUELLPORTFOLJ";
			rbRekoForm.Tag = "P_FOLJEBREVREKO";
			rbUserInfoForm.Tag = "P_ANVANDARINFO";
			// The three Open buttons and the two Open links share one Open handler, so these Tag
			// strings are what sets them apart. hlOpen1 and hlOpen2 carry the same Tags as rbOpen1
			// and rbOpen2.
			rbOpen1.Tag = "Open";
			rbOpen2.Tag = "OpenPrev";
			rbOpen3.Tag = "OpenAdvanced";
			rbOpen1.Label = "Öppna";
			rbOpen2.Label = "Öppna från föregående år";
			rbOpen3.Label = "Öppna med guide";
			// The login button starts as Logga in, and the cloud popup button starts as Utloggad.
			rbLoggaInUt.Label = "Logga in";
			hlOpen1.Tag = "Open";
			hlOpen2.Tag = "OpenPrev";
			// The quick-start links show the text of what they do; an empty Hyperlink has nothing to click.
			hlNy.Inlines.Add("Ny deklaration");
			// Copies labels set a few lines above, so these two lines must stay after the rbOpen1
			// and rbOpen2 labels. If moved before them, the links would not get that text.
			hlOpen1.Inlines.Add(rbOpen1.Label);
			hlOpen2.Inlines.Add(rbOpen2.Label);
			hlSIE.Inlines.Add("Importera SIE-fil");
			// Nine buttons share the Online handler, this one through rbSupportforum, and each
			// gets a different Tag here.
			rbManual.Tag = "Manual";
			rbVersionsnytt.Tag = "Versionsnytt";
			rbFjarrsupport.Tag = "TeamViewer";
			rbMailSupport.Tag = "Mail";
			rbFaktabanken.Tag = "Faktabanken";
			rbMinaSidor.Tag = "BLMinaSidor";
			rbOnline.Tag = "BLOnline";
			rbHamtaNyVersion.Tag = "HamtaNyVersion";
			rbSupportforum.Tag = "Supportforum";
			// What each tab, group and button shows (a tab's or group's Label is its header). The form
			// menus label their buttons from their MenuItemDescription texts. The program relabels some
			// as it goes: rgFaabBerakningar with the chosen company, the context panel with the open
			// form, the cloud buttons on login.
			rbNy.Label = "Ny deklaration"; rbCloud.Label = "Filer i molnet"; rbClose.Label = "Stäng"; rbRemove.Label = "Ta bort deklaration";
			rbSave.Label = "Spara"; rbSaveAs.Label = "Spara som"; rbInternExternBackup.Label = "Säkerhetskopiering"; rbUSBBackup.Label = "Säkerhetskopiera till USB";
			rbSchemalagdBackup.Label = "Schemalagd säkerhetskopiering"; rbImportSIE.Label = "Importera SIE-fil"; rbImportSRU.Label = "Importera SRU-fil";
			rbImportFranFil.Label = "Importera från annan deklaration"; rbExportSRU.Label = "Export SRU"; rbExportSRUBilagor.Label = "Export SRU-bilagor";
			rbExportBasuppgifter.Label = "Exportera basuppgifter"; rbLicense.Label = "Licensuppgifter"; rbSend.Label = "Skicka fil"; rbPrint.Label = "Skriv ut"; rbQuit.Label = "Avsluta";
			qatBtnSave.Label = "Spara"; rbPrevious.Label = "Föregående"; rbNext.Label = "Nästa"; qatBtnPrint.Label = "Skriv ut"; rbCalc.Label = "Kalkylator";
			rbStateBS.Label = "Byråstöd"; rbGuideInstallningar.Label = "Inställningar";
			// rbShowDialog is labelled like its tab. Its Tag, P_FTGSBASUPPG, is the same key
			// tviBasuppg gets in the work flow tree.
			rtBasuppgifter.Label = "Basuppgifter"; rgForetagsuppgifter.Label = "Företagsuppgifter"; rbShowDialog.Label = "Basuppgifter"; rbStatus.Label = "Status deklarationer";
			rgOvrigt.Label = "Övrigt"; rbAnteckningar.Label = "Anteckningar"; rTabGroupInstallningar.Label = "Inställningar"; rgAnstandt.Label = "Anstånd"; rpbAnstand.Label = "Anstånd";
			rtBlanketter.Label = "Blanketter"; rgBlanketthanterare1.Label = "Blanketthanterare"; rbBlanketthanterare1.Label = "Blanketthanterare"; rgBlanketter.Label = "Blanketter";
			rpbForberedandeDeklaration.Label = "Förberedande deklaration"; rbHuvudBlanketter.Label = "Huvudblanketter"; rpbKapital.Label = "Kapital"; rpbHjalpBlanketterKapital.Label = "Hjälpblanketter";
			rpbNaringsverksamhet.Label = "Näringsverksamhet"; rpbHjalpBlanketter.Label = "Hjälpblanketter"; rpbTjanst.Label = "Tjänst"; rpbAvskrivningsbilagor.Label = "Avskrivningsbilagor";
			rpbBerakningsbilagor.Label = "Beräkningsbilagor"; rpbOvrigaBilagor.Label = "Övriga bilagor"; rgSamlingsbilagor.Label = "Samlingsbilagor"; rpbPrelInkomstDekl.Label = "Preliminär inkomstdeklaration";
			rtBerakningar.Label = "Beräkningar"; rgSkatteberakning.Label = "Skatteberäkning"; rbSkatteberakning.Label = "Skatteberäkning"; rgSkatteanalys.Label = "Skatteanalys"; rbSkatteanalys.Label = "Skatteanalys";
			rgBil.Label = "Bil"; rbBil.Label = "Bil";
			rtVärdepapper.Label = "Värdepapper"; rgInnehav.Label = "Innehav"; rbInnehav.Label = "Innehav"; rgVardepapper.Label = "Värdepapper"; rbTransaktioner.Label = "Transaktioner";
			rpbAktiermmKop.Label = "Aktier m.m."; rbBorslistaKop.Label = "Köp från börslista"; rbOptionerKop.Label = "Optioner"; rbObligationerKop.Label = "Obligationer";
			rgVardepapperRapporter.Label = "Rapporter"; rpbRapporter.Label = "Rapporter"; rbVardepapperBerakning.Label = "Beräkning K4"; rbVardepapperBerakningPDF.Label = "Beräkning K4 till PDF";
			rbVardepapperBerakningExcel.Label = "Beräkning K4 till Excel"; rbVardepapperTransaktioner.Label = "Transaktioner"; rbVardepapperTransaktionerPDF.Label = "Transaktioner till PDF";
			rbVardepapperTransaktionerExcel.Label = "Transaktioner till Excel"; rbVardepapperVinstForlustPerPerDatum.Label = "Vinst eller förlust per datum";
			rbVardepapperVinstForlustPerPerDatumPDF.Label = "Vinst eller förlust per datum till PDF"; rbVardepapperVinstForlustPerPerDatumExcel.Label = "Vinst eller förlust per datum till Excel";
			rbVardepapperVinstForlustfrom.Label = "Vinst eller förlust från datum"; rbVardepapperVinstForlustfromPDF.Label = "Vinst eller förlust från datum till PDF";
			rbVardepapperVinstForlustfromExcel.Label = "Vinst eller förlust från datum till Excel"; rgVardepapperAktielista.Label = "Aktielista"; rbVardepapperAktielista.Label = "Aktielista";
			rtFaab.Label = "Fåab"; rgFoab.Label = "Företag"; rbNyttForetagFAAB.Label = "Nytt företag"; rbValjFAAB.Label = "Välj företag"; rgFaabBerakningar.Label = "Beräkningar"; rbBasuppgifterFAAB.Label = "Basuppgifter";
			rpbUtdelningFAAB.Label = "Utdelning"; rbUtdelningFAAB.Label = "Utdelningsberäkning 2017"; rbAnskaffningFAAB.Label = "Anskaffningsvärde"; rbAnskaffningIndexFAAB.Label = "Indexuppräknat anskaffningsvärde";
			rbUttagnaUtdFAAB.Label = "Uttagen utdelning"; rbLoneunderlagFAAB.Label = "Löneunderlag"; rbBeskEgetKapFAAB.Label = "Beskattat eget kapital"; rbSubstansFAAB.Label = "Substansvärde";
			rbIngaendeVardenFAAB.Label = "Ingående värden"; rpbKapitalvinstFAAB.Label = "Kapitalvinst"; rbKapitalFAAB.Label = "Kapitalvinstberäkning 2017"; rpbFramtidaBerakningFAAB.Label = "Framtida beräkning";
			rbUtdelningFramtidaFAAB.Label = "Utdelningsberäkning inkomstår 2018"; rbKapitalvinstFramtidaFAAB.Label = "Kapitalvinstberäkning inkomstår 2018"; rgFaabSimulering.Label = "Simulering"; EnkelSimulering.Label = "Enkel simulering";
			rtReko.Label = "Reko"; rgReko.Label = "Reko"; rbRekoForm.Label = "Följebrev"; rbCheckList.Label = "Checklista"; rgUserInfo.Label = "Användarinfo"; rbUserInfoForm.Label = "Användarinfo";
			rtHjalp.Label = "Hjälp"; rgHjalp.Label = "Hjälp"; rbManual.Label = "Manual"; rbVersionsnytt.Label = "Versionsnytt"; rbGuides.Label = "Guider"; rbFjarrsupport.Label = "Fjärrsupport"; rbMailSupport.Label = "Mailsupport";
			rbAbout.Label = "Om programmet"; rbPdfeBöcker.Label = "PDF-böcker"; rbFaktabanken.Label = "Faktabanken"; rbMinaSidor.Label = "Mina sidor"; rbOnline.Label = "Online"; rbHamtaNyVersion.Label = "Hämta ny version";
			rtSupportforum.Label = "Supportforum"; rgSupportforum.Label = "Supportforum"; rbSupportforum.Label = "Supportforum"; rtContextPanel.Label = "Funktion"; rtMoln.Label = "Moln"; molnPopupButton.Label = "Utloggad";
			// nnpArbetsgang gets no string header. Its Header becomes the nnpArbetsgangHeader
			// object further down, and the Text set here is what that object shows.
			nnpSnabbstart.Header = "Snabbstart"; nnpSnabbstartExpander.Header = "Snabbstart"; nnpArbetsgangHeader.Text = "Arbetsgång"; nnpArbetsgangExpander.Header = "Arbetsgång"; nnpShortCut.Header = "Genvägar";
			tviBasuppg.Header = "Basuppgifter"; tviPrint.Header = "Skriv ut";

			// The tab order is the order of this array. The side ribbons' tabs are added to their
			// own ribbons further down.
			foreach (RibbonControls.Tab tab in new[] { rtBasuppgifter, rtBlanketter, rtBerakningar, rtVärdepapper, rtFaab, rtReko, rtHjalp })
				ribbonPanel.Tabs.Add(tab);

			// The left navigation panes in display order: quick start, work flow, shortcuts.
			nnbLeft.Items.Add(nnpSnabbstart);
			nnbLeft.Items.Add(nnpArbetsgang);
			nnbLeft.Items.Add(nnpShortCut);

			// Each top tab item holds an inner TabControl. START also gets StartPage now; the
			// other inner tab controls start with no pages.
			START.Content = start_tab;
			start_tab.Items.Add(StartPage);
			GENERAL.Content = general_tab;
			FORM.Content = form_tab;
			OVRIGA.Content = ovriga_tab;
			// mainTabCtrl shows its tabs in the order START, GENERAL, FORM, OVRIGA.
			foreach (TabItem tabItem in new[] { START, GENERAL, FORM, OVRIGA })
				mainTabCtrl.Items.Add(tabItem);
			tabGrid.Children.Add(mainTabCtrl);

			// nnbLeft needs no SetColumn, since column 0 is the default. A wider navigation bar
			// takes width only from the star column in the middle.
			mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			mainGrid.ColumnDefinitions.Add(new ColumnDefinition());
			mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
			Grid.SetColumn(tabGrid, 1);
			Grid.SetColumn(nnbRight, 2);
			// The order of the children does not set the columns; Grid.SetColumn does.
			mainGrid.Children.Add(nnbLeft);
			mainGrid.Children.Add(tabGrid);
			mainGrid.Children.Add(nnbRight);

			// The left panes: the quick start (recent files, new, open, SIE import, books), the work
			// flow tree and the shortcuts.
			StackPanel snabbstart = new StackPanel();
			// The two arrays pair up by index, and the loop runs to recentFiles.Length, so they
			// must keep the same length. A shorter image array would throw
			// IndexOutOfRangeException.
			System.Windows.Shapes.Rectangle[] recentImages = { Senast_oppnade_dokument_img_1, Senast_oppnade_dokument_img_2, Senast_oppnade_dokument_img_3, Senast_oppnade_dokument_img_4 };
			Hyperlink[] recentFiles = { _1, _2, _3, _4 };
			for (int i = 0; i < recentFiles.Length; i++)
				snabbstart.Children.Add(AddChildren(new StackPanel { Orientation = Orientation.Horizontal }, recentImages[i], new TextBlock(recentFiles[i])));
			foreach (Hyperlink link in new[] { hlNy, hlOpen1, hlOpen2, hlSIE })
				snabbstart.Children.Add(new TextBlock(link));
			snabbstart.Children.Add(imgBook3);
			snabbstart.Children.Add(imgBook4);
			nnpSnabbstartExpander.Content = snabbstart;
			nnpSnabbstart.Content = nnpSnabbstartExpander;
			// Gives the work flow item the same key as rbShowDialog. TreeViewItem_ShowForm is
			// wired to it further down.
			tviBasuppg.Tag = "P_FTGSBASUPPG";
			// Only these two items go into tvContent1, Basuppgifter first and Skriv ut second.
			foreach (TreeViewItem item in new[] { tviBasuppg, tviPrint })
				tvContent1.Items.Add(item);
			// The header here is an object, not a string, unlike the headers of the other two
			// panes.
			nnpArbetsgang.Header = nnpArbetsgangHeader;
			nnpArbetsgangExpander.Content = tvContent1;
			nnpArbetsgang.Content = nnpArbetsgangExpander;
			// The shortcuts tree goes straight into its pane, with no expander, unlike the other
			// two panes.
			nnpShortCut.Content = tvContent2;

			// The three small ribbons beside the main one: support forum, the activity (context)
			// panel of the open form, and the cloud login.
			AddGroup(rtSupportforum, rgSupportforum, rbSupportforum);
			// Unlike ribbonPanel, each side ribbon holds just one tab.
			ribbonSupportforumpanel.Tabs.Add(rtSupportforum);
			AddGroup(rtContextPanel, rgContextPanel, rspContextPanel);
			ribbonAktivitetspanel.Tabs.Add(rtContextPanel);
			// The cloud menu is created here and is not a field, so it is not named; only
			// rbLoggaInUt inside it is.
			molnPopupButton.PopupContent = AddItems(new RibbonControls.Menu(), rbLoggaInUt);
			// The group is created inline, so it has no field and no Name, and FindName cannot
			// find it.
			AddGroup(rtMoln, new RibbonControls.Group { Label = "Moln" }, molnPopupButton);
			ribbonMoln.Tabs.Add(rtMoln);
			DockPanel ribbonRow = new DockPanel();
			// A DockPanel docks children in the order they are added. ribbonMoln, added first with
			// Dock.Right, takes the far right edge; ribbonAktivitetspanel sits to its left and
			// ribbonSupportforumpanel to the left of that. Reordering this array moves them.
			foreach (Ribbon sideRibbon in new[] { ribbonMoln, ribbonAktivitetspanel, ribbonSupportforumpanel })
			{
				DockPanel.SetDock(sideRibbon, Dock.Right);
				ribbonRow.Children.Add(sideRibbon);
			}
			// Added last with no dock set. Since LastChildFill is true by default, the main ribbon
			// takes the width the three side ribbons leave.
			ribbonRow.Children.Add(ribbonPanel);
			// The row is the border's only child, so the menu zoom on ribbonBorder scales all four
			// ribbons together.
			ribbonBorder.Child = ribbonRow;

			// The application menu (file commands) and the quick access toolbar above the ribbon.
			RibbonControls.PopupButton applicationButton = new RibbonControls.PopupButton { Label = "Arkiv" };
			// The application menu lists the file commands in this order. The button that opens it
			// is not a field, so it is neither named nor registered.
			applicationButton.PopupContent = AddItems(new RibbonControls.Menu(), rbNy, rbOpen1, rbOpen2, rbOpen3, rbCloud, rbClose, rbRemove, rbSave, rbSaveAs, rbInternExternBackup, rbUSBBackup, rbSchemalagdBackup,
				rbImportSIE, rbImportSRU, rbImportFranFil, rbExportSRU, rbExportSRUBilagor, rbExportBasuppgifter, rbLicense, rbSend, rbPrint, rbQuit);
			// The quick access row is a plain horizontal StackPanel. Its items keep their natural
			// width, and the progress bar and its text come last.
			StackPanel quickAccess = AddChildren(new StackPanel { Orientation = Orientation.Horizontal }, applicationButton, qatBtnSave, rbPrevious, rbNext, qatBtnPrint, rbCalc, rbStateBS, rbGuideInstallningar, BotManagerProgressBar, BotManagerProgressBarText);

			// The status bar: file and company, database, declaration status, tax result, zoom and
			// the alignment of the worksheet.
			rpbEjPaBorjad.Content = "Ej påbörjad"; rpbPaBorjad.Content = "Påbörjad"; rpbInlamnad.Content = "Klar";
			// rpbInlamnad shows Klar; the text Lämnad till SKV belongs to rpbInlamnadSKV.
			rpbInlamnadSKV.Content = "Lämnad till SKV"; rpbUnderskriven.Content = "Underskriven"; rpbHosklient.Content = "Hos klient";
			// The popup lists the statuses in this order: Ej påbörjad, Påbörjad, Klar, Hos klient,
			// Underskriven, Lämnad till SKV.
			rpbStatusPopupButton.PopupContent = AddChildren(new StackPanel(), rpbEjPaBorjad, rpbPaBorjad, rpbInlamnad, rpbHosklient, rpbUnderskriven, rpbInlamnadSKV);
			// The zoom sliders' range, which the settings guide binds to; 1 is the zoom CreateRegistry writes.
			// Only the form slider is shown (ShowScaleSlider); the other four hold the guide's zoom values out of sight.
			foreach (Slider slider in new[] { scaleSliderGuideDialoger, scaleSliderMenu, scaleSliderRightNavPane, scaleSliderLeftNavPane, scaleSliderForm })
			{
				// Minimum is set before Value. A new Slider starts with range 0 to 10 and Value 0,
				// so raising Minimum to 0.5 first coerces Value to 0.5, and Value = 1 then lies
				// inside 0.5 to 2. The ValueChanged handlers are attached only further down, so
				// these starting values raise no handler.
				slider.Minimum = 0.5;
				slider.Maximum = 2;
				slider.Value = 1;
				// The form slider stays visible because it is shown inside sbiZoom. The other four
				// stay in the status bar's items while collapsed: they take no space but still
				// feed their transforms and handlers.
				if (slider != scaleSliderForm)
					slider.Visibility = Visibility.Collapsed;
			}
			// The ribbon row is drawn at the menu zoom (UpdateRibbonSizes fits it in that scale), the navigation bars at theirs.
			ribbonBorder.LayoutTransform = ScaleOf(scaleSliderMenu);
			// A LayoutTransform applies before layout, so a scaled navigation bar takes scaled
			// room. At 1.5 the Auto column grows to one and a half times the bar's width, and the
			// tab area shrinks by the difference.
			nnbLeft.LayoutTransform = ScaleOf(scaleSliderLeftNavPane);
			nnbRight.LayoutTransform = ScaleOf(scaleSliderRightNavPane);
			// Slider.IncreaseSmall adds SmallChange, which this file leaves at the default 0.1.
			// From 1, ten steps reach 2 and the value then stays at Maximum; DecreaseSmall from 1
			// reaches 0.5 after five steps. A RepeatButton keeps sending the command while it is
			// held down.
			scaleSliderFormZoomInButton.Command = Slider.IncreaseSmall;
			// Without a CommandTarget, the routed command would start at the button itself. The
			// slider is not an ancestor of the button, so it would never receive the command.
			scaleSliderFormZoomInButton.CommandTarget = scaleSliderForm;
			scaleSliderFormZoomOutButton.Command = Slider.DecreaseSmall;
			scaleSliderFormZoomOutButton.CommandTarget = scaleSliderForm;
			tbScaleSliderInfoText.Text = "Zoom"; scaleSliderFormZoomOutButton.Content = "-"; scaleSliderFormZoomInButton.Content = "+";
			// P0 formats the value as a whole percent, so 1 shows as 100 % and 1.25 as 125 %;
			// spacing follows the current culture. The binding carries the value only from the
			// slider to the text.
			tbScaleSliderPercentText.SetBinding(TextBlock.TextProperty, new Binding("Value") { Source = scaleSliderForm, StringFormat = "{0:P0}" });
			// The form slider sits between its zoom-out and zoom-in buttons inside sbiZoom, after
			// the Zoom label and the percent text.
			sbiZoom.Content = AddChildren(new StackPanel { Orientation = Orientation.Horizontal }, tbScaleSliderInfoText, tbScaleSliderPercentText, scaleSliderFormZoomOutButton, scaleSliderForm, scaleSliderFormZoomInButton);
			rpbWorksheetAppearancePopupButton.Label = "Placering";
			rpbWorksheetAppearanceRadioButton_Bredd.Content = "Bredd"; rpbWorksheetAppearanceRadioButton_Center.Content = "Centrerad";
			rpbWorksheetAppearanceRadioButton_Vänster.Content = "Vänster"; rpbWorksheetAppearanceRadioButton_Höger.Content = "Höger";
			// The four alignment radio buttons share this StackPanel. That is what groups them,
			// since no GroupName is set.
			rpbWorksheetAppearancePopupButton.PopupContent = AddChildren(new StackPanel(), rpbWorksheetAppearanceRadioButton_Bredd, rpbWorksheetAppearanceRadioButton_Center, rpbWorksheetAppearanceRadioButton_Vänster, rpbWorksheetAppearanceRadioButton_Höger);
			System.Windows.Controls.Primitives.StatusBar statusBar = new System.Windows.Controls.Primitives.StatusBar();
			// Status bar items from left to right. The four hidden sliders sit here too.
			// scaleSliderForm already has sbiZoom's panel as its parent, so it cannot be listed
			// here as well.
			foreach (UIElement item in new UIElement[] { CloudImageLoadingChange, CloudImageLoading, CloudImageSeparator, companyNameAndRakenArText, TBFileName, FootNoteSeparator0, sbiDatabase, rpbStatusPopupButton,
				FootNoteSeparator1, SB_Output, FootNoteSeparator4, scaleSliderGuideDialoger, scaleSliderMenu, scaleSliderRightNavPane, scaleSliderLeftNavPane, sbiZoom, rpbWorksheetAppearancePopupButton })
				statusBar.Items.Add(item);

			// Layout of the whole window: the quick access row at the top, the ribbon row below
			// it, the status bar at the bottom, and mainGrid filling the rest.
			DockPanel root = new DockPanel();
			DockPanel.SetDock(quickAccess, Dock.Top);
			DockPanel.SetDock(ribbonBorder, Dock.Top);
			DockPanel.SetDock(statusBar, Dock.Bottom);
			// Order matters. The two top-docked children stack in the order added, so quickAccess
			// sits above ribbonBorder, and mainGrid must be added last to get the remaining space.
			root.Children.Add(quickAccess);
			root.Children.Add(ribbonBorder);
			root.Children.Add(statusBar);
			root.Children.Add(mainGrid);
			// Assigning Content replaces whatever the window showed before, so from here on the
			// tree built above is the window's whole content.
			this.Content = root;

			// The window, the main tab control and the status bar's popup buttons are initialized by
			// now (InitializeComponent, and the controls on being placed), so their Initialized
			// handlers are run here.
			WindowInitialized(WinSkatt, System.EventArgs.Empty);
			// Loaded comes when the window is first shown, so WindowLoaded runs only if the window
			// has not loaded yet when this line runs.
			WinSkatt.Loaded += WindowLoaded;
			WinSkatt.Closing += WindowClosing;
			WinSkatt.Closed += WindowClosed;
			// Preview events tunnel from the window down to the target, so these handlers see
			// every mouse and key event in the window before any control does. Setting Handled in
			// them keeps the event from the controls.
			WinSkatt.PreviewMouseDown += App_PreviewMouseDown;
			WinSkatt.PreviewMouseUp += App_PreviewMouseUp;
			WinSkatt.PreviewMouseWheel += App_PreviewMouseScroll;
			WinSkatt.PreviewKeyDown += App_PreviewKeyDown;
			WinSkatt.PreviewKeyUp += App_PreviewKeyUp;
			WinSkatt.SizeChanged += App_Resized;
			WinSkatt.MouseMove += App_MouseMove;

			// The main ribbon and the three side ribbons share RibbonVisibilityChanged and
			// IsMinimizedChanged. A handler that needs to know which ribbon changed has only the
			// sender to tell it.
			ribbonPanel.IsVisibleChanged += RibbonVisibilityChanged;
			// Only the main ribbon has the application button double-click wired.
			ribbonPanel.ApplicationButtonMouseDoubleClick += ApplicationButtonMouseDoubleClick;
			ribbonPanel.IsMinimizedChanged += IsMinimizedChanged;

			rbNy.Click += OnGuideNyClick;
			// All three Open buttons call Open, and their Tags Open, OpenPrev and OpenAdvanced are
			// the only difference between them.
			rbOpen1.Click += Open;
			rbOpen2.Click += Open;
			rbOpen3.Click += Open;
			rbCloud.Click += Cloud;
			rbClose.Click += Close;
			rbRemove.Click += Remove;
			rbSave.Click += Save;
			rbSaveAs.Click += SaveAs;
			rbInternExternBackup.Click += InternExternBackup;
			rbUSBBackup.Click += USBBackup;
			rbSchemalagdBackup.Click += SchemalagdBackup;
			// rbImportSIE and the quick start link hlSIE call the same handler, just as rbNy and
			// hlNy share OnGuideNyClick.
			rbImportSIE.Click += OnGuideSIEClick;
			rbImportSRU.Click += ImportSRU;
			rbImportFranFil.Click += ImportFranAnnanDeklaration;
			rbExportSRU.Click += ExportSRU;
			rbExportSRUBilagor.Click += ExportSRUbilagor;
			rbExportBasuppgifter.Click += ExportAllBasuppgifter;
			rbLicense.Click += ShowLicense;
			rbSend.Click += SendFile;
			rbPrint.Click += Print;
			rbQuit.Click += Quit;
			// The quick access Save and Print call the same handlers as the application menu
			// entries, so both places behave alike.
			qatBtnSave.Click += Save;
			rbPrevious.Click += Previous;
			rbNext.Click += Next;
			qatBtnPrint.Click += Print;
			rbCalc.Click += Calc;
			rbStateBS.Click += StateBS;
			// This settings button sits in the quick access row. The settings group on the
			// Basuppgifter tab holds only the theme combo box.
			rbGuideInstallningar.Click += GuideInstallningar;

			// Every ribbon tab, including the three side tabs, sends MouseEnter to
			// RibbonTab_MouseEnter.
			rtBasuppgifter.MouseEnter += RibbonTab_MouseEnter;
			rbShowDialog.Click += ShowDialog;
			rbStatus.Click += StatusDeklarationer;
			rbAnteckningar.Click += ShowForm;
			// Subscribed after ItemsSource was set, so the handler runs for selection changes made
			// from now on, by the user or by code.
			themeComboBox.SelectionChanged += OnThemeComboBoxSelectionChanged;

			rtBlanketter.MouseEnter += RibbonTab_MouseEnter;
			rbBlanketthanterare1.Click += OpenFormManager;

			rtBerakningar.MouseEnter += RibbonTab_MouseEnter;
			// Skatteberakning and Bil use their own handlers rather than ShowForm, and this file
			// sets no Tag on them.
			rbSkatteberakning.Click += Skatteberakning_Click;
			rbSkatteanalys.Click += ShowForm;
			rbKontoberakning.Click += ShowForm;
			rbBil.Click += Bil_Click;

			rtVärdepapper.MouseEnter += RibbonTab_MouseEnter;
			// The tab also gets a tunnelling left-press handler, which runs before the press
			// reaches any control in the tab.
			rtVärdepapper.PreviewMouseLeftButtonDown += rtVardepapper_PreviewMouseLeftButtonDown;
			rbInnehav.Click += ShowForm;
			rbTransaktioner.Click += ShowForm;
			// rpbAktiermmKop and rbObligationerKop share ClickedValjBefintligt.
			rpbAktiermmKop.Click += ClickedValjBefintligt;
			// A purchase of a share picked from the share list; "Kop" in the name makes it a purchase.
			// Like the other securities entries, it is stopped while the securities demo has expired.
			rbBorslistaKop.Click += (s, e) => { if (CheckVPDemoExpired()) e.Handled = true; else ClickedValjFranBorslista(s, e); };
			rbObligationerKop.Click += ClickedValjBefintligt;
			// Thirteen buttons share PrintVardepapper, and this file sets a Tag on none of them.
			// The Name each got from the registration loop, such as rbVardepapperBerakningPDF, is
			// the only value here that differs per button.
			rbVardepapperBerakning.Click += PrintVardepapper;
			rbVardepapperBerakningPDF.Click += PrintVardepapper;
			rbVardepapperBerakningExcel.Click += PrintVardepapper;
			rbVardepapperTransaktioner.Click += PrintVardepapper;
			rbVardepapperTransaktionerPDF.Click += PrintVardepapper;
			rbVardepapperTransaktionerExcel.Click += PrintVardepapper;
			rbVardepapperVinstForlustPerPerDatum.Click += PrintVardepapper;
			rbVardepapperVinstForlustPerPerDatumPDF.Click += PrintVardepapper;
			rbVardepapperVinstForlustPerPerDatumExcel.Click += PrintVardepapper;
			rbVardepapperVinstForlustfrom.Click += PrintVardepapper;
			rbVardepapperVinstForlustfromPDF.Click += PrintVardepapper;
			rbVardepapperVinstForlustfromExcel.Click += PrintVardepapper;
			rbVardepapperAktielista.Click += PrintVardepapper;

			rtFaab.MouseEnter += RibbonTab_MouseEnter;
			// rbValjFAAB calls ClickedBasuppgifterFAAB and rbBasuppgifterFAAB calls
			// ClickedRedigeraFAAB; button names and handler names do not line up one to one.
			rbNyttForetagFAAB.Click += ClickedNewForetagFAAB;
			rbValjFAAB.Click += ClickedBasuppgifterFAAB;
			rbBasuppgifterFAAB.Click += ClickedRedigeraFAAB;
			// Eleven FAAB buttons share ShowFormFaab with no Tag set here, so only the sender and
			// its Name differ between them.
			rbUtdelningFAAB.Click += ShowFormFaab;
			rbAnskaffningFAAB.Click += ShowFormFaab;
			rbAnskaffningIndexFAAB.Click += ShowFormFaab;
			rbUttagnaUtdFAAB.Click += ShowFormFaab;
			rbLoneunderlagFAAB.Click += ShowFormFaab;
			rbBeskEgetKapFAAB.Click += ShowFormFaab;
			rbSubstansFAAB.Click += ShowFormFaab;
			rbIngaendeVardenFAAB.Click += ShowFormFaab;
			rbKapitalFAAB.Click += ShowFormFaab;
			rbUtdelningFramtidaFAAB.Click += ShowFormFaab;
			rbKapitalvinstFramtidaFAAB.Click += ShowFormFaab;

			rtReko.MouseEnter += RibbonTab_MouseEnter;
			rbRekoForm.Click += ShowForm;
			rbCheckList.Click += ShowChecklist;
			rbUserInfoForm.Click += ShowForm;

			rtHjalp.MouseEnter += RibbonTab_MouseEnter;
			// Each of the nine buttons wired to Online carries one of the distinct Tags set
			// earlier.
			rbManual.Click += Online;
			rbVersionsnytt.Click += Online;
			rbGuides.Click += this.Guides;
			rbFjarrsupport.Click += Online;
			rbMailSupport.Click += Online;
			rbAbout.Click += About;
			// The book images use MouseLeftButtonDown, which is raised on the press itself, not on
			// release as a button's Click is.
			imgBook1.MouseLeftButtonDown += ShowBook;
			imgBook2.MouseLeftButtonDown += ShowBook;
			rbFaktabanken.Click += Online;
			rbMinaSidor.Click += Online;
			rbOnline.Click += Online;
			rbHamtaNyVersion.Click += Online;

			ribbonSupportforumpanel.IsVisibleChanged += RibbonVisibilityChanged;
			ribbonSupportforumpanel.IsMinimizedChanged += IsMinimizedChanged;
			rtSupportforum.MouseEnter += RibbonTab_MouseEnter;
			rbSupportforum.Click += Online;

			ribbonAktivitetspanel.IsVisibleChanged += RibbonVisibilityChanged;
			ribbonAktivitetspanel.IsMinimizedChanged += IsMinimizedChanged;
			rtContextPanel.MouseEnter += RibbonTab_MouseEnter;

			ribbonMoln.IsVisibleChanged += RibbonVisibilityChanged;
			ribbonMoln.IsMinimizedChanged += IsMinimizedChanged;
			rtMoln.MouseEnter += RibbonTab_MouseEnter;
			// The cloud menu's only button calls RbLoginClicked; its label starts as Logga in.
			rbLoggaInUt.Click += RbLoginClicked;

			nnbLeft.SelectionChanged += LeftNavBarSelectionChanged;
			nnpSnabbstartExpander.IsVisibleChanged += SnabbstartExpander_IsVisibleChanged;
			// The four recent-file links call Open like the Open buttons, but this file gives them
			// no Tag.
			_1.Click += Open;
			_2.Click += Open;
			_3.Click += Open;
			_4.Click += Open;
			hlNy.Click += OnGuideNyClick;
			hlOpen1.Click += Open;
			hlOpen2.Click += Open;
			hlSIE.Click += OnGuideSIEClick;
			imgBook3.MouseLeftButtonDown += ShowBook;
			imgBook4.MouseLeftButtonDown += ShowBook;

			// PreviewMouseLeftButtonDown tunnels, so a press on a child item also reaches each
			// ancestor item's handler first. If these items were nested, one press would call the
			// handler once per item on the path.
			tviBasuppg.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviMallbokslut.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviKontoSaldoReg.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviAnlReg.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviBilagor.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviVerifikat.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviMallAR.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviPersonforteckning.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviOrtdatum.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviOversiktRB.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviForvaltning.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviNoter.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviFastintyg.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviRevberattelse.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviArsstammo.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			// Skriv ut has a handler of its own. It is the second of the two items in the work
			// flow tree.
			tviPrint.PreviewMouseLeftButtonDown += PreviewMouseLeftButtonDownTreeViewPrint;

			tviShortCut1.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut2.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut3.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut4.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut5.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			// Selected fires when the item becomes selected, by mouse or keyboard, and not again
			// when an already selected item is clicked. It also bubbles from child items to their
			// parent item.
			tviShortCut6.Selected += SetFocusOnPanel;
			tviShortCut7.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut8.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut9.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut10.Selected += SetFocusOnPanel;
			tviShortCut11.Selected += SetFocusOnPanel;
			tviShortCut12.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut13.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut14.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut15.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut16.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut17.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut18.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut19.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut20.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;
			tviShortCut21.PreviewMouseLeftButtonDown += TreeViewItem_ShowForm;

			// A right press anywhere in the tab area reaches this handler as the event travels up
			// from the control under the pointer, unless a control marks it handled first.
			tabGrid.MouseRightButtonDown += WinSkatt_MouseRightButtonDown;
			// Called directly once, with the tab control as sender, rather than through an event.
			SetupMainTabCtrlBrush(mainTabCtrl, System.EventArgs.Empty);
			// Attached after the tab items were added, so any selection made while filling
			// mainTabCtrl does not reach OnSelectionChanged. SelectionChanged bubbles, so this
			// handler also receives changes from the inner tab controls and other selectors
			// inside.
			mainTabCtrl.SelectionChanged += OnSelectionChanged;

			// A tunnelling press handler on the right navigation bar. It runs before any control
			// inside the bar sees the press.
			nnbRight.PreviewMouseDown += RightNavBar_PreviewMouseDown;
			// StatusInitialized runs once here, before Click is wired. Click is raised by clicks,
			// not when code sets IsChecked, so Status_Changed reacts only to clicks.
			StatusInitialized(rpbStatusPopupButton, System.EventArgs.Empty);
			rpbEjPaBorjad.Click += Status_Changed;
			rpbPaBorjad.Click += Status_Changed;
			rpbInlamnad.Click += Status_Changed;
			rpbHosklient.Click += Status_Changed;
			rpbUnderskriven.Click += Status_Changed;
			rpbInlamnadSKV.Click += Status_Changed;

			// The two navigation pane sliders share one handler. Each slider's transform is bound
			// above, whatever the handler does.
			scaleSliderGuideDialoger.ValueChanged += scaleSliderDialogValueChanged;
			scaleSliderMenu.ValueChanged += scaleSliderMenuValueChanged;
			scaleSliderRightNavPane.ValueChanged += scaleSliderNavPaneValueChanged;
			scaleSliderLeftNavPane.ValueChanged += scaleSliderNavPaneValueChanged;
			scaleSliderForm.ValueChanged += scaleSliderFormValueChanged;

			// WorksheetAppearanceInitialized runs before Checked is wired, so a radio button it
			// checks raises no WorksheetAppearance_Changed. From here on, Checked also fires when
			// code sets IsChecked to true, unlike the Click used for the status buttons.
			WorksheetAppearanceInitialized(rpbWorksheetAppearancePopupButton, System.EventArgs.Empty);
			rpbWorksheetAppearanceRadioButton_Bredd.Checked += WorksheetAppearance_Changed;
			rpbWorksheetAppearanceRadioButton_Center.Checked += WorksheetAppearance_Changed;
			rpbWorksheetAppearanceRadioButton_Vänster.Checked += WorksheetAppearance_Changed;
			rpbWorksheetAppearanceRadioButton_Höger.Checked += WorksheetAppearance_Changed;
		}

		/// <summary>
		/// Puts the controls into a panel, in order, and returns the panel.
		/// </summary>
		private static T AddChildren<T>(T panel, params UIElement[] children) where T : Panel
		{
			// Panel.Children.Add throws if a child already has a visual parent, so each control
			// may pass through AddChildren only once in the whole layout. The generic return type
			// lets a call stand where a concrete panel type is expected, as the quick access row's
			// StackPanel does.
			foreach (UIElement child in children)
				panel.Children.Add(child);
			return panel;
		}

		/// <summary>
		/// A scale that follows the slider's value in both directions.
		/// </summary>
		private static System.Windows.Media.ScaleTransform ScaleOf(Slider slider)
		{
			// Both ScaleX and ScaleY bind to the same Value, so the scale stays uniform. A Value
			// of 1.5 gives 1.5 on both axes, and a Value of 1 leaves the size unchanged.
			System.Windows.Media.ScaleTransform scale = new System.Windows.Media.ScaleTransform();
			BindingOperations.SetBinding(scale, System.Windows.Media.ScaleTransform.ScaleXProperty, new Binding("Value") { Source = slider });
			BindingOperations.SetBinding(scale, System.Windows.Media.ScaleTransform.ScaleYProperty, new Binding("Value") { Source = slider });
			return scale;
		}

		/// <summary>
		/// Puts the controls into a ribbon menu, in order, and returns the menu.
		/// </summary>
		private static RibbonControls.Menu AddItems(RibbonControls.Menu menu, params UIElement[] items)
		{
			// Items.Add throws InvalidOperationException while an ItemsSource is set. AddItems
			// therefore suits only menus that hold fixed buttons, not the form menus filled
			// through ItemsSource.
			foreach (UIElement item in items)
				menu.Items.Add(item);
			return menu;
		}

		/// <summary>
		/// Puts a ribbon group with its controls into a ribbon tab.
		/// </summary>
		private static void AddGroup(RibbonControls.Tab tab, RibbonControls.Group group, params UIElement[] controls)
		{
			// Controls go into the group first, then the group goes into the tab, so each call
			// adds one more group at the end of the tab. Passing a group or control a second time
			// would give it a second parent and throw.
			foreach (UIElement control in controls)
				group.Items.Add(control);
			tab.Items.Add(group);
		}
	}
}
