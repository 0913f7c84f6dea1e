using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CommonWinSkattFunctions;
using CoreInfo;
using CoreMain;
using DocumentSettings;
using FormInformation;
using WinSkattInfo;

namespace WinSkattMainClass
{
	public partial class WinSkattMain : MainCore
	{


        private WinSkattDialogs.K4_DLG _activeK4Dialog;

        /// <summary>
        /// Tracks whether the K4 dialog is open. It is set separately from _activeK4Dialog, so the
        /// two must be kept in step.
        /// </summary>
        private bool isK4DialogOpen = false;

        private SkatteberakningMain.Skatteberakning _skatteBerakning;

        private WinSkatt.Guides.VerktygInstallningar.GuideInstallningar _wgInstallningar;
        private WinSkatt.Guides.SIE.GuideSIE wgSIE;

        /// <summary>
        /// Tracks whether the tax calculation dialog is open, separately from the _skatteBerakning
        /// reference.
        /// </summary>
        private bool IsSkatteberakningDialogOpen = false;

        private CommonWinSkattFunctions.WinSkattForm activeForm;
        private WinSkattForm activeFormDialog;

        private List<object> saveList;

        /// <summary>
        /// The import object is static, so every WinSkattMain instance in the process shares the
        /// same one.
        /// </summary>
        private static CoreImportExport.SIE.SieKontoImport sieImport;

        private WinSkattFaab.ForetagFAAB activeForetagFAAB;

        WinSkatt.Guides.NyFåab.GuideNyFåab _wgFaab;

        private string _contentDir;

        public System.Timers.Timer timerIntern;
        private System.Timers.Timer timerExtern;

        /// <summary>
        /// These two flags are volatile because System.Timers.Timer raises its events on
        /// thread-pool threads. Without volatile, a value written on a timer thread might not be
        /// seen by the thread that reads it.
        /// </summary>
        private volatile bool saveInternBackup = false;
        private volatile bool saveExternBackup = false;

        /// <summary>
        /// This flag is not volatile, unlike the two backup request flags above, so it should only
        /// be read and written on one thread.
        /// </summary>
        private bool isSavingBackup = false;

        private bool showCHKSIE = false;

        public bool showCHKSRU = false;

        private bool showCHKFAAB = false;

    /////////////////////////////////////////////////// Temaer Hit ///////////////////////////////////////////////////

    public CThemeManager ThemeManager;

    private DataTable _sruKontroll;
    private DataTable _sruIndelning;

    private DataTable _vardepapper;
    private DataTable _transaktioner;
    private DataTable _transaktionerHistorik;
    private DataTable _depa;

    private DataTable _klientListaAnstandTable;
    /// <summary>
    /// Three states: null means not yet set, which is kept separate from an explicit false.
    /// </summary>
    private bool? _datumSattAnstand = null;

    /// <summary>
    /// The local and cloud owner flags are separate booleans, so both or neither can be true at the
    /// same time.
    /// </summary>
    private bool _clientListLocalOwner = false;
    private bool _clientListCloudOwner = false;
    /// <summary>
    /// Null means the storage choice for the client list has not been made yet, which is kept
    /// separate from a choice of false.
    /// </summary>
    private bool? _clientListStoreLocally = null;

    private TextBlock tmpTextBlockCompanyNameRakenAr;
    private StatusBarItem tmpStatusBarItemDatabase;
    private StatusBarItem tmpStatusBarItem;
    private Slider tmpScaleSliderForm;
    private PopupButton tmpWorksheetAppearancePopupButton;
    private RepeatButton tmpScaleSliderFormZoomInButton;
    private RepeatButton tmpScaleSliderFormZoomOutButton;
    private TextBlock tmpScaleSliderInfoText;
    private TextBlock tmpScaleSliderPercentText;

    bool previewDLGisOpen = false;

    public GridViewColumn column_LastClicked;

    /// <summary>
    /// Sorting on the last clicked column starts in descending order.
    /// </summary>
    public ListSortDirection column_LastSortDirection = ListSortDirection.Descending;

    /// <summary>
    /// The warning before deleting K4 rows is on from the start.
    /// </summary>
    private bool showDeleteWarningK4 = true;

    /// <summary>
    /// Starts true, so the first date assignment can be treated differently from later ones.
    /// </summary>
    public bool SetDateFirstTime = true;
        private string fName;
        /// <summary>
        /// The FAAB company list starts empty rather than null, so it can be looped over before
        /// anything is loaded into it.
        /// </summary>
        private List<WinSkattFaab.ForetagFAAB> foretagListFAAB = new List<WinSkattFaab.ForetagFAAB>();

        /// <summary>
        /// This list starts empty for the same reason, so code can read or add to it before the
        /// menus have been built.
        /// </summary>
        private List<string> _listBilagorInMenues = new List<string>();

        /// <summary>
        /// The default period is "P4" until it is changed.
        /// </summary>
        private string _period = "P4";

        /// <summary>
        /// Automatic backup is on from the start.
        /// </summary>
        private bool autoBackupEnabled = true;


        // Upphämtade värden
        private double IBkonto1010_1019 = 0;            // Fältnr 1250 Byggnader och mark
        private double IBkonto1020_1099 = 0;            // Fältnr 1260 Maskiner och inventarier
        private double IBkonto1200_1299 = 0;            // Fältnr 1270 Svenska andelar i koncernföretag
        private double IBkonto1300_1399 = 0;            // Fältnr 1280 Svenska andelar i intresseföretag med mera
        private double IBkonto1400_1469 = 0;            // Fältnr 1290 Svenska aktier och andelar
        private double IBkonto1470_1489 = 0;            // Fältnr 1300 Utländska aktier och andelar
        private double IBkonto1490_1499 = 0;            // Fältnr 1310 Andra långfristiga värdepapper
        private double IBkonto1500_1599 = 0;            // Fältnr 1320 Utlåning i Sverige
        private double IBkonto1613_1617__1619 = 0;      // Fältnr 1340 Fordringar hos svenska kreditinstitutsgrupper
        private double IBkonto1618 = 0;                 // Fältnr 1350 Fordringar hos utländska kreditinstitutsgrupper
        private double IBkonto1620_1639 = 0;            // Fältnr 1360 Deposita
        private double IBkonto1640_1689 = 0;            // Fältnr 1370 Premiebetalningsfonder
        private double IBkonto1690_1799__1960_1969__1990_1999 = 0;      // Fältnr 1380 Andra långfristiga fordringar
        private double IBkonto1800_1899 = 0;            // Fältnr 1400 Kortfristiga fordringar
        private double IBkonto2100_2199 = 0;            // Fältnr 1450 Periodiseringsfonder
        private double IBkonto2300_2309__2340_2399 = 0; // Fältnr 1480 Kortfristiga skulder till kreditinstitutsgrupper
        private double IBkonto2310_2339 = 0;            // Fältnr 1490 Deposita med mera
        private double IBkonto2410_2439__2480_2489 = 0; // Fältnr 1500 Kortfristiga skulder till koncern- och intresseföretag
        private double IBkonto2010_2090__2200_2299__2530_2699 = 0;      // Fältnr 1510 Andra kortfristiga skulder
        private double IBkonto2510_2529 = 0;            // Fältnr 1520 Upplupna utgifter
        private double IBkonto2700_2799 = 0;            // Fältnr 1530 Avkastningsskatt P4-nr 20xx
        private double IBkonto2820_2829 = 0;            // Fältnr 1540 Erlagd källskatt (utländskt P10-avdrag) P6-nr 90-xx
        private double IBkonto2830_2839 = 0;            // Fältnr 1550 Erlagd källskatt (utländska räntor i kredit och depå) P6-nr 93-xx
        private double IBkonto2870_2879 = 0;            // Fältnr 1570 Erlagd källskatt (svenskt P10-avdrag) P6-nr 91-xx
        private double IBkonto2800_2819__2840_2849__2860_2869__2880_2889 = 0;      // Fältnr 1560 Övriga konton Bokningsbara perioder


        //UB-Belopp ==================
        private double UBkonto1010_1019 = 0;            // Fältnr 1250 Byggnader och mark
        private double UBkonto1020_1099 = 0;            // Fältnr 1260 Maskiner och inventarier
        private double UBkonto1200_1299 = 0;            // Fältnr 1270 Svenska andelar i koncernföretag
        private double UBkonto1300_1399 = 0;            // Fältnr 1280 Svenska andelar i intresseföretag med mera
        private double UBkonto1400_1469 = 0;            // Fältnr 1290 Svenska aktier och andelar
        private double UBkonto1470_1489 = 0;            // Fältnr 1300 Utländska aktier och andelar
        private double UBkonto1490_1499 = 0;            // Fältnr 1310 Andra långfristiga värdepapper
        private double UBkonto1500_1599 = 0;            // Fältnr 1320 Utlåning i Sverige
        private double UBkonto1613_1617__1619 = 0;      // Fältnr 1340 Fordringar hos svenska kreditinstitutsgrupper
        private double UBkonto1618 = 0;                 // Fältnr 1350 Fordringar hos utländska kreditinstitutsgrupper
        private double UBkonto1620_1639 = 0;            // Fältnr 1360 Deposita
        private double UBkonto1640_1689 = 0;            // Fältnr 1370 Premiebetalningsfonder
        private double UBkonto1690_1799__1960_1969__1990_1999 = 0;      // Fältnr 1380 Andra långfristiga fordringar
        private double UBkonto1800_1899 = 0;            // Fältnr 1400 Kortfristiga fordringar
        private double UBkonto2100_2199 = 0;            // Fältnr 1450 Periodiseringsfonder
        private double UBkonto2300_2309__2340_2399 = 0; // Fältnr 1480 Kortfristiga skulder till kreditinstitutsgrupper
        private double UBkonto2310_2339 = 0;            // Fältnr 1490 Deposita med mera
        private double UBkonto2410_2439__2480_2489 = 0; // Fältnr 1500 Kortfristiga skulder till koncern- och intresseföretag
        private double UBkonto2010_2090__2200_2299__2530_2699 = 0;      // Fältnr 1510 Andra kortfristiga skulder
        private double UBkonto2510_2529 = 0;            // Fältnr 1520 Upplupna utgifter
        private double UBkonto2700_2799 = 0;            // Fältnr 1530 Avkastningsskatt P4-nr 20xx
        private double UBkonto2820_2829 = 0;            // Fältnr 1540 Erlagd källskatt (utländskt P10-avdrag) P6-nr 90-xx
        private double UBkonto2830_2839 = 0;            // Fältnr 1550 Erlagd källskatt (utländska räntor i kredit och depå) P6-nr 93-xx
        private double UBkonto2870_2879 = 0;            // Fältnr 1570 Erlagd källskatt (svenskt P10-avdrag) P6-nr 91-xx
        private double UBkonto2800_2819__2840_2849__2860_2869__2880_2889 = 0;      // Fältnr 1560 Övriga konton Bokningsbara perioder


        //IB-EU99=====================

        private double EU99IBkonto1900_1919 = 0;
        private double EU99IBkonto1920_1969 = 0;
        private double EU99IBkonto1500_1599 = 0;
        private double EU99IBkonto1700_1799 = 0;
        private double EU99IBkonto1600_1649__1660_1689 = 0;
        private double EU99IBkonto1650_1659 = 0;
        private double EU99IBkonto1690_1699 = 0;
        private double EU99IBkonto1400_1499 = 0;
        private double EU99IBkonto1974_1979 = 0;            // Fältnr 2000 Aktielagrets anskaffningsvärde
        private double EU99IBkonto1973 = 0;            // Fältnr 2010 Värdepapper hänförliga till bytesrätt
        private double EU99IBkonto1310_1319__1330_1339__1350_1359 = 0;      // Fältnr 2020 Obligationer m fl fordringsrätter noterade
        private double EU99IBkonto1320_1329__1340_1349__1380_1399 = 0;      // Fältnr 2030 Obligationer m fl fordringsrätter onoterade
        private double EU99IBkonto1000_1099 = 0;            // Fältnr 2040 Tomter, byggnader och mark
        private double EU99IBkonto1200_1299 = 0;            // Fältnr 2060 Andelar i svenska handelsbolag
        private double EU99IBkonto2400_2499 = 0;            // Fältnr 2070 Räkningskonton och övriga konton för bankrörelse
        private double EU99IBkonto2900_2909__2960_2999 = 0; // Fältnr 2080 Avräkning för preliminär kapitalvinstskatt


        /// <summary>
        /// The IB and UB fields for 2910–2959 use a different comment format from the fields around
        /// them.
        /// </summary>
        private double EU99IBkonto2910_2959 = 0;            //F7300-2960
        private double EU99IBkonto2600_2659 = 0;            // Fältnr 2430 Kortfristiga skulder till kreditinstitutsgrupper
        private double EU99IBkonto2500_2519__2660_2699__2730_2899 = 0;      // Fältnr 2450 Andra kortfristiga skulder
        private double EU99IBkonto2700_2719 = 0;            // Fältnr 2460 Kortfristiga skulder till koncern och intresseföretag
        private double EU99IBkonto2300_2399 = 0;            // Fältnr 2470 Upplupna utgifter och förutbetalda intäkter
        private double EU99IBkonto2150_2159 = 0;            // Fältnr 2630 Uppskjuten skatt på kapitalvinst m m
        private double EU99IBkonto2160_2179 = 0;            // Fältnr 2640 Uppskjuten skatt i bankrörelse
        private double EU99IBkonto2197 = 0;            // Fältnr 2650 Insättningssäkring Bokningsbar period
        private double EU99IBkonto2180_2196__2199 = 0;      // Fältnr 2660 Övriga obeskattade reserver Bokningsbara perioder

        private double EU99UBkonto1900_1919 = 0;
        private double EU99UBkonto1920_1969 = 0;
        private double EU99UBkonto1500_1599 = 0;
        private double EU99UBkonto1700_1799 = 0;
        private double EU99UBkonto1600_1649__1660_1689 = 0;
        private double EU99UBkonto1650_1659 = 0;
        private double EU99UBkonto1690_1699 = 0;
        private double EU99UBkonto1400_1499 = 0;
        private double EU99UBkonto1974_1979 = 0;            // Fältnr 2000 Aktielagrets anskaffningsvärde
        private double EU99UBkonto1973 = 0;            // Fältnr 2010 Värdepapper hänförliga till bytesrätt
        private double EU99UBkonto1310_1319__1330_1339__1350_1359 = 0;      // Fältnr 2020 Obligationer m fl fordringsrätter noterade
        private double EU99UBkonto1320_1329__1340_1349__1380_1399 = 0;      // Fältnr 2030 Obligationer m fl fordringsrätter onoterade
        private double EU99UBkonto1000_1099 = 0;            // Fältnr 2040 Tomter, byggnader och mark
        private double EU99UBkonto1200_1299 = 0;            // Fältnr 2060 Andelar i svenska handelsbolag
        private double EU99UBkonto2400_2499 = 0;            // Fältnr 2070 Räkningskonton och övriga konton för bankrörelse
        private double EU99UBkonto2900_2909__2960_2999 = 0; // Fältnr 2080 Avräkning för preliminär kapitalvinstskatt


        private double EU99UBkonto2910_2959 = 0;            //F7300-2960
        private double EU99UBkonto2600_2659 = 0;            // Fältnr 2430 Kortfristiga skulder till kreditinstitutsgrupper
        private double EU99UBkonto2500_2519__2660_2699__2730_2899 = 0;      // Fältnr 2450 Andra kortfristiga skulder
        private double EU99UBkonto2700_2719 = 0;            // Fältnr 2460 Kortfristiga skulder till koncern och intresseföretag
        private double EU99UBkonto2300_2399 = 0;            // Fältnr 2470 Upplupna utgifter och förutbetalda intäkter
        private double EU99UBkonto2150_2159 = 0;            // Fältnr 2630 Uppskjuten skatt på kapitalvinst m m
        private double EU99UBkonto2160_2179 = 0;            // Fältnr 2640 Uppskjuten skatt i bankrörelse
        private double EU99UBkonto2197 = 0;            // Fältnr 2650 Insättningssäkring Bokningsbar period
        private double EU99UBkonto2180_2196__2199 = 0;      // Fältnr 2660 Övriga obeskattade reserver Bokningsbara perioder

        private bool differenceBasuppgifter;

        public bool updateExpander;

        private int licenseLimit;
        private bool licenseFaab;
        private bool licenseVardepapper;
        private int licenseUsers;
        private bool licensePrivat;
        private bool licenseMoln;

        /// <summary>
        /// The saved appearance starts as the enum value with number 4, through a cast rather than
        /// a named member. It keeps this value only until it is changed.
        /// </summary>
        private MainCore.WorksheetAppearanceEnum savedWorksheetAppearance = (MainCore.WorksheetAppearanceEnum)4;

        /// <summary>
        /// The rendering tier starts at 2 until a new value is assigned.
        /// </summary>
        private int renderingTier = 2;

        private string licenseUID = "";
        private string licenseName = "";
        /// <summary>
        /// These license fields start in demo mode with 30 days and empty identity strings. They
        /// keep those defaults only until license data is assigned.
        /// </summary>
        private bool licenseDemo = true;
        private int licenseDemoDagar = 30;
        private string licenseGTD = "";
        private string licenseBesk = "";

        /// <summary>
        /// These BS strings start empty rather than null, so they can be read before they are
        /// filled.
        /// </summary>
        private string rakenArBS = "";
        private string fNamnBS = "";
        private string orgnrBS = "";
        private string clientKeyBS = "";
        private string taskBS = "";
        private string userNameBS = "";
        private string initialsBS = "";

        /// <summary>
        /// Order matters here: the registry is created before the document settings, application
        /// data and form info are built, and the program name is set before anything can display
        /// it.
        /// </summary>
        public WinSkattMain()
        {
            // Runs first so that later setup in this class and in MainCore can find the registry
            // entries already in place.
            CreateRegistry();
            this.DocSettings = new WinSkattDocSettings();
            this.AppData = new WinSkattAppData();
            ApplicationInfo.FormInfo = new FormInfo();
            // The name carries the program version (Constants.PROGRAM_NAME).
            ApplicationInfo.PROGRAM_NAME = WinSkattConstants.Constants.PROGRAM_NAME;
            // The program folder is the folder of the WPF resource assembly, not the current
            // working directory, so it stays the same however the program is started.
            this.ApplicationPath = Path.GetDirectoryName(System.Windows.Application.ResourceAssembly.Location);
            // Removing the handler before adding it keeps Update_Rendering attached exactly once.
            // Without the removal, a second subscription would run the handler twice per rendered
            // frame.
            CompositionTarget.Rendering -= Update_Rendering;
            CompositionTarget.Rendering += Update_Rendering;
        }

        /// <summary>
        /// Returns true only for the page numbers listed below, and false for every other page so
        /// the caller can handle it another way. Each handled page builds its own Init object and
        /// passes it the page, field and multiple numbers.
        /// </summary>
        public override bool CreateDialogCtrl(long pageNo, long fieldNo, long multNo)
        {
            switch (pageNo)
            {
                case 3000:
                    GeneralFormsInit.P_FTGSBASUPPG_1_Init p120000Init = new GeneralFormsInit.P_FTGSBASUPPG_1_Init();
                    p120000Init.PageNo = pageNo;
                    p120000Init.FieldNo = fieldNo;
                    p120000Init.MultNo = multNo;
                    return true;

                case 225000: // Deklarationsdialog
                    DLG_Init.P_K4_1_Init p225000Init = new DLG_Init.P_K4_1_Init();
                    p225000Init.PageNo = pageNo;
                    p225000Init.FieldNo = fieldNo;
                    p225000Init.MultNo = multNo;
                    return true;

                case 225005: // Deklarationsdialog
                    DLG_Init.P_K4_2_Init p220005Init = new DLG_Init.P_K4_2_Init();
                    p220005Init.PageNo = pageNo;
                    p220005Init.FieldNo = fieldNo;
                    p220005Init.MultNo = multNo;
                    return true;

                // Pages 226000 and 226005 pass only the multiple number to their Init objects,
                // unlike the other pages, which also pass page and field numbers.
                case 226000: // Deklarationsdialog
                    FormsInit.P_K4DIALOG_1_Init p226000Init = new FormsInit.P_K4DIALOG_1_Init();
                    p226000Init.MultNo = multNo;
                    return true;

                case 226005: // Deklarationsdialog
                    FormsInit.P_K4DIALOG_2_Init p226005Init = new FormsInit.P_K4DIALOG_2_Init();
                    p226005Init.MultNo = multNo;
                    return true;

                   
                case 773000:
                    GeneralFormsInit.P_FAABFORANDRING_1_Init pp773000Init = new GeneralFormsInit.P_FAABFORANDRING_1_Init();
                    pp773000Init.PageNo = pageNo;
                    pp773000Init.FieldNo = fieldNo;
                    pp773000Init.MultNo = multNo;
                    return true;

                case 956000:
                    DLG_Init.P_ACK_1_Init p956000Init = new DLG_Init.P_ACK_1_Init();
                    p956000Init.PageNo = pageNo;
                    p956000Init.FieldNo = fieldNo;
                    p956000Init.MultNo = multNo;
                    return true;

                case 957000:
                    DLG_Init.P_ACKNY_1_Init p957000Init = new DLG_Init.P_ACKNY_1_Init();
                    p957000Init.PageNo = pageNo;
                    p957000Init.FieldNo = fieldNo;
                    p957000Init.MultNo = multNo;
                    return true;
            }

            // Every page number not matched above ends up here, including zero and negative
            // values.
            return false;
        }

        /// <summary>
        /// Creates special controls on main form.
        /// </summary>
        /// <param name="pageNo">Page number</param>
        /// <param name="fieldNo">Field number</param>
        /// <param name="multNo">Multiple number</param>
        public override void ProcessCreateFormControl(long pageNo, long fieldNo, long multNo)
        {
            // Only the first form in the list that FormInfo reports as a main form is checked. The
            // loop stops there, so later main forms are never passed to CheckMainForm.
            for (int i = 0; i < this.FormModel.Formlist.Count; i++)
            {
                // The entry is read with an as-cast, so an item that is not a CoreFormModel.Form
                // becomes null before FormNo is read.
                CoreFormModel.Form tmpForm = this.FormModel.Formlist[i] as CoreFormModel.Form;
                if (ApplicationInfo.FormInfo.IsMainForm(tmpForm.FormNo) == true)
                {
                    CheckMainForm(tmpForm.FormNo);
                    break;
                }
            }
        }
	}
}
