using ActiproSoftware.Windows.Controls.Ribbon;
using System.Windows.Controls.Primitives;
using RibbonControls = ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace WinSkatt
{
    /// <summary>
    /// WinSkattMainWindow
    /// </summary>
    public partial class WinSkattMainWindow : RibbonWindow
    {
        /// <summary>
        /// These four widths are static, so every instance of this window shares one value for
        /// each.
        /// </summary>
        private static double ribbonMaximumWidth;
        private static double supportforumPanelRibbonMaximumWidth;
        private static double aktivitetsPanelRibbonMaximumWidth;
        private static double molnRibbonMaximumWidth;
        /// <summary>
        /// This flag is static as well, so it is shared by every instance of the window rather than
        /// kept per window.
        /// </summary>
        private static bool WorksheetAppearanceInitializing = false;
        /// <summary>
        /// This field and the next one start as null, so any code that reads them must handle the
        /// case where nothing has been stored yet.
        /// </summary>
        private Popup RibbonTab_MouseEnter_LastPopup = null;
        private Ribbon RibbonTab_MouseEnter_LastRibbon = null;
        /// <summary>
        /// Both guide fields start as null and hold at most one instance each at a time.
        /// </summary>
        private WinSkatt.Guides.Ny.GuideNy _wgNy = null;
        private Guides.Oppna.GuideOppna wgOppna = null;
        /// <summary>
        /// Instance flag that starts false, so it only has an effect once some code sets it to
        /// true.
        /// </summary>
        private bool ignore = false;
        /// <summary>
        /// Starts false and stays false until this instance sets it.
        /// </summary>
        private bool mainWindowLoaded = false;
        /// <summary>
        /// The three mouse fields have no initializer, so they start at false and 0.0 for each new
        /// window.
        /// </summary>
        private bool mouseMove;
        private double mousePosY;
        private double mousePosX;

        /// <summary>
        /// The fields from here down are internal, so any class in this assembly can read or
        /// replace them. Each one is null until it is assigned.
        /// </summary>
        internal WinSkattMainWindow WinSkatt;
        internal System.Windows.Controls.Border ribbonBorder;
        internal System.Windows.Controls.Border TabContentInner;
        internal Ribbon ribbonPanel;
        /// <summary>
        /// The button fields keep their Ribbon control type, so code outside this class can reach
        /// the Ribbon members without a cast.
        /// </summary>
        internal RibbonControls.Button rbNy;
        internal RibbonControls.Button rbCloud;
        internal RibbonControls.Button rbClose;
        internal RibbonControls.Button rbRemove;
        internal RibbonControls.Button rbSave;
        internal RibbonControls.Button rbSaveAs;
        internal RibbonControls.Button rbInternExternBackup;
        internal RibbonControls.Button rbUSBBackup;
        internal RibbonControls.Button rbImportSIE;
        internal RibbonControls.Button rbImportSRU;
        internal RibbonControls.Button rbImportFranFil;
        internal RibbonControls.Button rbExportSRU;
        internal RibbonControls.Button rbExportSRUBilagor;
        internal RibbonControls.Button rbExportBasuppgifter;
        internal RibbonControls.Button rbLicense;
        internal RibbonControls.Button rbSend;
        internal RibbonControls.Button rbPrint;
        internal RibbonControls.Button qatBtnSave;
        internal RibbonControls.Button rbPrevious;
        internal RibbonControls.Button rbNext;
        internal RibbonControls.Button qatBtnPrint;
        /// <summary>
        /// The progress bar and its text block are separate fields, so updating one does not change
        /// the other.
        /// </summary>
        internal System.Windows.Controls.ProgressBar BotManagerProgressBar;
        internal System.Windows.Controls.TextBlock BotManagerProgressBarText;
        internal RibbonControls.Tab rtBasuppgifter;
        internal RibbonControls.Group rgForetagsuppgifter;
        internal RibbonControls.Button rbStatus;
        internal RibbonControls.Group rgOvrigt;
        internal RibbonControls.Button rbAnteckningar;
        internal RibbonControls.Group rTabGroupInstallningar;
        internal System.Windows.Controls.ComboBox themeComboBox;
        internal RibbonControls.Group rgAnstandt;
        internal RibbonControls.PopupButton rpbAnstand;
        internal RibbonControls.Menu rmAnstand1;
        internal RibbonControls.Tab rtBlanketter;
        internal RibbonControls.Group rgBlanketthanterare1;
        internal RibbonControls.Button rbBlanketthanterare1;
        internal RibbonControls.Group rgBlanketter;
        internal RibbonControls.PopupButton rpbForberedandeDeklaration;
        internal RibbonControls.Menu rmForberedandeDeklaration1;
        internal RibbonControls.PopupButton rbHuvudBlanketter;
        /// <summary>
        /// This panel is a plain WPF StackPanel, while the Menus and Separators declared after it
        /// are Ribbon controls.
        /// </summary>
        internal System.Windows.Controls.StackPanel rmHuvudBlanketter;
        internal RibbonControls.Menu rmHuvudBlanketter1;
        internal RibbonControls.Separator huvudSeparator1;
        internal RibbonControls.Menu rmHuvudBlanketter2;
        internal RibbonControls.Separator huvudSeparator2;
        internal RibbonControls.Menu rmHuvudBlanketter3;
        internal RibbonControls.Separator huvudSeparator3;
        internal RibbonControls.Menu rmHuvudBlanketter4;
        internal RibbonControls.Separator huvudSeparator4;
        internal RibbonControls.Menu rmHuvudBlanketter5;
        internal RibbonControls.PopupButton rpbKapital;
        internal RibbonControls.Menu rmKapital1;
        internal RibbonControls.Separator kapitalSeparator1;
        internal RibbonControls.Menu rmKapital2;
        internal RibbonControls.Separator kapitalSeparator2;
        internal RibbonControls.Menu rmKapital3;
        internal RibbonControls.Separator kapitalSeparator3;
        internal RibbonControls.Menu rmKapital4;
        internal RibbonControls.Separator kapitalSeparator4;
        internal RibbonControls.Menu rmKapital5;
        internal RibbonControls.Separator kapitalSeparator5;
        internal RibbonControls.Menu rmKapital6;
        internal RibbonControls.PopupButton rpbHjalpBlanketterKapital;
        internal RibbonControls.Menu rmKapital7;
        internal RibbonControls.PopupButton rpbNaringsverksamhet;
        internal RibbonControls.Menu rmNaringsverksamhet1;
        internal RibbonControls.Separator naringsSeparator1;
        internal RibbonControls.Menu rmNaringsverksamhet2;
        internal RibbonControls.Separator naringsSeparator2;
        internal RibbonControls.Menu rmNaringsverksamhet3;
        internal RibbonControls.Separator naringsSeparator3;
        internal RibbonControls.Menu rmNaringsverksamhet4;
        internal RibbonControls.Separator naringsSeparator4;
        internal RibbonControls.Menu rmNaringsverksamhet5;
        internal RibbonControls.PopupButton rpbHjalpBlanketter;
        internal RibbonControls.Menu rmNaringsverksamhet6;
        internal RibbonControls.PopupButton rpbTjanst;
        internal RibbonControls.Menu rmTjanst1;
        internal RibbonControls.PopupButton rpbAvskrivningsbilagor;
        internal RibbonControls.Menu rmAvskrivninsgbilagor1;
        internal RibbonControls.PopupButton rpbBerakningsbilagor;
        internal RibbonControls.Menu rmBerakningsbilagor1;
        internal RibbonControls.Separator berakningsSeparator1;
        internal RibbonControls.Menu rmBerakningsbilagor2;
        internal RibbonControls.Separator berakningsSeparator2;
        internal RibbonControls.Menu rmBerakningsbilagor3;
        internal RibbonControls.Separator berakningsSeparator3;
        internal RibbonControls.Menu rmBerakningsbilagor4;
        internal RibbonControls.Separator berakningsSeparator4;
        internal RibbonControls.Menu rmBerakningsbilagor5;
        internal RibbonControls.Separator berakningsSeparator5;
        internal RibbonControls.Menu rmBerakningsbilagor6;
        internal RibbonControls.Separator berakningsSeparator6;
        internal RibbonControls.Menu rmBerakningsbilagor7;
        /// <summary>
        /// rmBerakningsbilagor9 is declared before rmBerakningsbilagor8. Code that walks these
        /// fields by name must not assume the numbers follow declaration order.
        /// </summary>
        internal RibbonControls.Menu rmBerakningsbilagor9;
        internal RibbonControls.Menu rmBerakningsbilagor8;
        internal RibbonControls.PopupButton rpbOvrigaBilagor;
        internal RibbonControls.Menu rmOvrigaBilagor1;
        internal RibbonControls.Separator ovrigaSeparator1;
        internal RibbonControls.Menu rmOvrigaBilagor2;
        internal RibbonControls.Separator ovrigaSeparator2;
        internal RibbonControls.Menu rmOvrigaBilagor3;
        internal RibbonControls.Separator ovrigaSeparator3;
        internal RibbonControls.Menu rmOvrigaBilagor4;
        internal RibbonControls.Separator ovrigaSeparator4;
        internal RibbonControls.Menu rmOvrigaBilagor5;
        internal RibbonControls.Separator ovrigaSeparator5;
        internal RibbonControls.Menu rmOvrigaBilagor6;
        internal RibbonControls.Separator ovrigaSeparator6;
        internal RibbonControls.Menu rmOvrigaBilagor7;
        internal RibbonControls.Group rgSamlingsbilagor;
        internal RibbonControls.PopupButton rpbPrelInkomstDekl;
        internal RibbonControls.Menu rmPrelimdeklabilagor1;
        internal RibbonControls.Separator premSeparator1;
        internal RibbonControls.Menu rmPrelimdeklabilagor2;
        internal RibbonControls.Separator premSeparator2;
        internal RibbonControls.Menu rmPrelimdeklabilagor3;
        internal RibbonControls.Separator premSeparator3;
        internal RibbonControls.Menu rmPrelimdeklabilagor4;
        internal RibbonControls.Tab rtBerakningar;
        internal RibbonControls.Group rgSkatteberakning;
        internal RibbonControls.Button rbSkatteberakning;
        internal RibbonControls.Group rgSkatteanalys;
        internal RibbonControls.Button rbSkatteanalys;
        internal RibbonControls.Group rgKontoberakning;
        internal RibbonControls.Button rbKontoberakning;
        internal RibbonControls.Group rgBil;
        internal RibbonControls.Button rbBil;
        internal RibbonControls.Tab rtVärdepapper;
        internal RibbonControls.Group rgInnehav;
        internal RibbonControls.Button rbInnehav;
        internal RibbonControls.Group rgVardepapper;
        internal RibbonControls.PopupButton rbTransaktioner;
        internal RibbonControls.Menu rmVardepapperTransaktioner;
        /// <summary>
        /// This field has an rpb prefix but is typed as a Button, not a PopupButton. Go by the
        /// type, not the prefix.
        /// </summary>
        internal RibbonControls.Button rpbAktiermmKop;
        internal RibbonControls.Button rbOptionerKop;
        internal RibbonControls.Button rbObligationerKop;
        internal RibbonControls.Group rgVardepapperRapporter;
        internal RibbonControls.PopupButton rpbRapporter;
        internal RibbonControls.Button rbVardepapperBerakning;
        internal RibbonControls.Button rbVardepapperBerakningPDF;
        internal RibbonControls.Button rbVardepapperBerakningExcel;
        internal RibbonControls.Button rbVardepapperTransaktioner;
        internal RibbonControls.Button rbVardepapperTransaktionerPDF;
        internal RibbonControls.Button rbVardepapperTransaktionerExcel;
        internal RibbonControls.Button rbVardepapperVinstForlustPerPerDatum;
        internal RibbonControls.Button rbVardepapperVinstForlustPerPerDatumPDF;
        internal RibbonControls.Button rbVardepapperVinstForlustPerPerDatumExcel;
        internal RibbonControls.Button rbVardepapperVinstForlustfrom;
        internal RibbonControls.Button rbVardepapperVinstForlustfromPDF;
        internal RibbonControls.Button rbVardepapperVinstForlustfromExcel;
        internal RibbonControls.Group rgVardepapperAktielista;
        internal RibbonControls.Button rbVardepapperAktielista;
        internal RibbonControls.Tab rtFaab;
        internal RibbonControls.Group rgFoab;
        internal RibbonControls.Button rbNyttForetagFAAB;
        internal RibbonControls.Button rbValjFAAB;
        internal RibbonControls.Group rgFaabBerakningar;
        internal RibbonControls.Button rbBasuppgifterFAAB;
        internal RibbonControls.PopupButton rpbUtdelningFAAB;
        internal RibbonControls.Menu rmFaabUtdelning;
        internal RibbonControls.Button rbUtdelningFAAB;
        internal RibbonControls.Button rbAnskaffningFAAB;
        internal RibbonControls.Button rbAnskaffningIndexFAAB;
        internal RibbonControls.Button rbUttagnaUtdFAAB;
        internal RibbonControls.Button rbLoneunderlagFAAB;
        internal RibbonControls.Button rbBeskEgetKapFAAB;
        internal RibbonControls.Button rbSubstansFAAB;
        internal RibbonControls.Button rbIngaendeVardenFAAB;
        internal RibbonControls.PopupButton rpbKapitalvinstFAAB;
        internal RibbonControls.Menu rmFaabKapital;
        internal RibbonControls.Button rbKapitalFAAB;
        internal RibbonControls.PopupButton rpbFramtidaBerakningFAAB;
        internal System.Windows.Controls.TextBlock framtidaBerTooltip;
        internal RibbonControls.Menu rmFaabFRamtida;
        internal RibbonControls.Button rbUtdelningFramtidaFAAB;
        internal RibbonControls.Button rbKapitalvinstFramtidaFAAB;
        internal RibbonControls.Group rgFaabSimulering;
        internal RibbonControls.PopupButton EnkelSimulering;
        internal RibbonControls.Menu rmFaabSimulering1;
        internal RibbonControls.Tab rtReko;
        internal RibbonControls.Group rgReko;
        internal RibbonControls.Button rbCheckList;
        internal RibbonControls.Group rgUserInfo;
        internal RibbonControls.Tab rtHjalp;
        internal RibbonControls.Group rgHjalp;
        internal RibbonControls.Button rbManual;
        internal RibbonControls.Button rbVersionsnytt;
        internal RibbonControls.Button rbGuides;
        internal RibbonControls.Button rbFjarrsupport;
        internal RibbonControls.Button rbMailSupport;
        /// <summary>
        /// This field has an rb prefix but is typed as a PopupButton. Go by the type, not the
        /// prefix.
        /// </summary>
        internal RibbonControls.PopupButton rbPdfeBöcker;
        internal RibbonControls.Button rbFaktabanken;
        internal RibbonControls.Button rbMinaSidor;
        internal RibbonControls.Button rbOnline;
        internal RibbonControls.Button rbHamtaNyVersion;
        /// <summary>
        /// These are separate Ribbon instances from ribbonPanel. Each of them matches one of the
        /// static maximum-width fields at the top of the class.
        /// </summary>
        internal Ribbon ribbonSupportforumpanel;
        internal RibbonControls.Tab rtSupportforum;
        internal RibbonControls.Group rgSupportforum;
        internal RibbonControls.Button rbSupportforum;
        internal Ribbon ribbonAktivitetspanel;
        internal RibbonControls.Tab rtContextPanel;
        internal RibbonControls.Group rgContextPanel;
        internal RibbonControls.StackPanel rspContextPanel;
        internal Ribbon ribbonMoln;
        internal RibbonControls.Tab rtMoln;
        internal RibbonControls.PopupButton molnPopupButton;
        internal RibbonControls.Button rbLoggaInUt;
        internal System.Windows.Controls.Grid mainGrid;
        internal ActiproSoftware.Windows.Controls.Navigation.NavigationBar nnbLeft;
        internal ActiproSoftware.Windows.Controls.Navigation.NavigationPane nnpSnabbstart;
        internal ActiproSoftware.Windows.Controls.AnimatedExpander nnpSnabbstartExpander;
        internal System.Windows.Shapes.Rectangle Senast_oppnade_dokument_img_1;
        internal System.Windows.Shapes.Rectangle Senast_oppnade_dokument_img_2;
        internal System.Windows.Shapes.Rectangle Senast_oppnade_dokument_img_3;
        internal System.Windows.Shapes.Rectangle Senast_oppnade_dokument_img_4;
        /// <summary>
        /// The names _1 to _4 are used as they stand. They sit in declaration order next to the
        /// four image rectangles above.
        /// </summary>
        internal System.Windows.Documents.Hyperlink _1;
        internal System.Windows.Documents.Hyperlink _2;
        internal System.Windows.Documents.Hyperlink _3;
        internal System.Windows.Documents.Hyperlink _4;
        internal ActiproSoftware.Windows.Controls.Navigation.NavigationPane nnpArbetsgang;
        internal ActiproSoftware.Windows.Controls.AnimatedExpander nnpArbetsgangExpander;
        internal ActiproSoftware.Windows.Controls.ImageTextInfo nnpArbetsgangHeader;
        internal System.Windows.Controls.TreeView tvContent1;
        internal System.Windows.Controls.TreeViewItem tviBasuppg;
        internal System.Windows.Controls.TreeViewItem tviArsbokslut;
        internal System.Windows.Controls.TreeViewItem tviMallbokslut;
        internal System.Windows.Controls.TreeViewItem tviKontoSaldoReg;
        internal System.Windows.Controls.TreeViewItem tviAnlReg;
        internal System.Windows.Controls.TreeViewItem tviBilagor;
        internal System.Windows.Controls.TreeViewItem tviVerifikat;
        internal System.Windows.Controls.TreeViewItem tviArsredovising;
        internal System.Windows.Controls.TreeViewItem tviMallAR;
        internal System.Windows.Controls.TreeViewItem tviPersonforteckning;
        internal System.Windows.Controls.TreeViewItem tviOrtdatum;
        internal System.Windows.Controls.TreeViewItem tviOversiktRB;
        internal System.Windows.Controls.TreeViewItem tviForvaltning;
        internal System.Windows.Controls.TreeViewItem tviNoter;
        internal System.Windows.Controls.TreeViewItem tviFastintyg;
        internal System.Windows.Controls.TreeViewItem tviRevberattelse;
        internal System.Windows.Controls.TreeViewItem tviArsstammo;
        internal System.Windows.Controls.TreeViewItem tviPrint;
        internal ActiproSoftware.Windows.Controls.Navigation.NavigationPane nnpShortCut;
        internal System.Windows.Controls.TreeView tvContent2;
        internal System.Windows.Controls.Grid tabGrid;
        internal System.Windows.Controls.TabControl mainTabCtrl;
        internal System.Windows.Controls.TabItem START;
        internal System.Windows.Controls.TabControl start_tab;
        internal System.Windows.Controls.TabItem StartPage;
        internal System.Windows.Controls.TabItem GENERAL;
        internal System.Windows.Controls.TabControl general_tab;
        internal System.Windows.Controls.TabItem FORM;
        internal System.Windows.Controls.TabControl form_tab;
        internal System.Windows.Controls.TabItem OVRIGA;
        internal System.Windows.Controls.TabControl ovriga_tab;
        internal ActiproSoftware.Windows.Controls.Navigation.NavigationBar nnbRight;
        internal System.Windows.Controls.Image CloudImageLoadingChange;
        internal System.Windows.Controls.Image CloudImageLoading;
        internal System.Windows.Controls.Separator CloudImageSeparator;
        internal System.Windows.Controls.TextBlock companyNameAndRakenArText;
        internal System.Windows.Controls.TextBlock TBFileName;
        internal System.Windows.Controls.Separator FootNoteSeparator0;
        /// <summary>
        /// StatusBarItem comes from System.Windows.Controls.Primitives and is brought in by the
        /// using directive at the top of the file.
        /// </summary>
        internal StatusBarItem sbiDatabase;
        internal RibbonControls.PopupButton rpbStatusPopupButton;
        /// <summary>
        /// These status choices are RadioButtons, so whether only one can be checked at a time
        /// depends on how they are grouped.
        /// </summary>
        internal System.Windows.Controls.RadioButton rpbEjPaBorjad;
        internal System.Windows.Controls.RadioButton rpbPaBorjad;
        internal System.Windows.Controls.RadioButton rpbInlamnad;
        internal System.Windows.Controls.RadioButton rpbHosklient;
        internal System.Windows.Controls.RadioButton rpbUnderskriven;
        internal System.Windows.Controls.RadioButton rpbInlamnadSKV;
        internal System.Windows.Controls.Separator FootNoteSeparator1;
        internal System.Windows.Controls.TextBlock SB_Output;
        internal System.Windows.Controls.Separator FootNoteSeparator4;
        /// <summary>
        /// There are five sliders in all: four scale sliders here and scaleSliderForm below. Each
        /// is a separate control with its own value.
        /// </summary>
        internal System.Windows.Controls.Slider scaleSliderGuideDialoger;
        internal System.Windows.Controls.Slider scaleSliderMenu;
        internal System.Windows.Controls.Slider scaleSliderRightNavPane;
        internal System.Windows.Controls.Slider scaleSliderLeftNavPane;
        internal StatusBarItem sbiZoom;
        internal System.Windows.Controls.TextBlock tbScaleSliderInfoText;
        internal System.Windows.Controls.TextBlock tbScaleSliderPercentText;
        /// <summary>
        /// RepeatButton keeps raising Click while it is held down, so anything these buttons change
        /// can change many times in one press.
        /// </summary>
        internal RepeatButton scaleSliderFormZoomInButton;
        internal System.Windows.Controls.Slider scaleSliderForm;
        internal RepeatButton scaleSliderFormZoomOutButton;
        internal RibbonControls.PopupButton rpbWorksheetAppearancePopupButton;
        /// <summary>
        /// The four worksheet appearance choices are RadioButtons.
        /// </summary>
        internal System.Windows.Controls.RadioButton rpbWorksheetAppearanceRadioButton_Bredd;
        internal System.Windows.Controls.RadioButton rpbWorksheetAppearanceRadioButton_Center;
        internal System.Windows.Controls.RadioButton rpbWorksheetAppearanceRadioButton_Vänster;
        internal System.Windows.Controls.RadioButton rpbWorksheetAppearanceRadioButton_Höger;
    }
}
