/*
 * Holds a set of string constants in one static class, each value a short word and each name that
 * same word in capitals, with any underscore in the value kept in the name. Every member is a
 * compile-time constant, so code that reads one gets the literal copied into it when it is
 * compiled, and a changed value reaches a user only when that user is rebuilt. The entries are
 * ordered by the length of their values, from 4 characters up to 41. Find a name by searching, not
 * by alphabet or number.
 */
namespace WinSkattXAMLConstants
{
    /// <summary>
    /// Being static, the class cannot be instantiated or inherited. With no access modifier it is
    /// internal, so its public constants can be reached only from code in the same assembly.
    /// </summary>
    static class Constants
    {
        /// <summary>
        /// The identifier is always the value in capitals, so it never shows the value's own
        /// casing: FORM holds "FORM" in capitals, while FORM_TAB further down holds "form_tab" in
        /// lower case. Read the literal, not the name, when the exact text matters.
        /// </summary>
        public const string FORM = "FORM";

        /// <summary>
        /// C# forbids two members of one class with the same name, and each name here is its value
        /// in capitals. So no two values in this list can differ only in letter case, and adding
        /// one that did would need a name outside this pattern.
        /// </summary>
        public const string RBNY = "rbNy";
        public const string RGBIL = "rgBil";
        public const string RBBIL = "rbBil";

        /// <summary>
        /// START, START_TAB and STARTPAGE share a stem but hold "START", "start_tab" and
        /// "StartPage". The == operator on strings is case-sensitive, so these never compare equal
        /// to each other or to a differently cased copy.
        /// </summary>
        public const string START = "START";

        /// <summary>
        /// The six-character values begin here. Blank lines also split some runs of equal length,
        /// so a blank line does not mark a change of length.
        /// </summary>
        public const string RTREKO = "rtReko";
        public const string RGFOAB = "rgFoab";
        public const string RBNEXT = "rbNext";

        public const string RTFAAB = "rtFaab";

        public const string RTMOLN = "rtMoln";
        /// <summary>
        /// OVRIGA is stored in capitals among lower-case values of the same length, like FORM,
        /// START and GENERAL. Its partner OVRIGA_TAB holds "ovriga_tab".
        /// </summary>
        public const string OVRIGA = "OVRIGA";
        public const string RBSAVE = "rbSave";
        public const string RBSEND = "rbSend";
        public const string RGREKO = "rgReko";
        public const string RGHJALP = "rgHjalp";
        public const string TABGRID = "tabGrid";
        public const string RBCLOUD = "rbCloud";

        public const string GENERAL = "GENERAL";
        public const string SBIZOOM = "sbiZoom";

        public const string NNBLEFT = "nnbLeft";

        public const string RTHJALP = "rtHjalp";
        public const string RBCLOSE = "rbClose";
        public const string RBPRINT = "rbPrint";

        public const string RGOVRIGT = "rgOvrigt";
        public const string RBONLINE = "rbOnline";

        public const string NNBRIGHT = "nnbRight";

        /// <summary>
        /// The underscore is kept in both name and value, so FORM_TAB holds "form_tab", not
        /// "formTab". The same holds for START_TAB, OVRIGA_TAB, GENERAL_TAB and SB_OUTPUT.
        /// </summary>
        public const string FORM_TAB = "form_tab";
        public const string RBGUIDES = "rbGuides";
        public const string RBMANUAL = "rbManual";
        public const string TVIPRINT = "tviPrint";
        public const string TVINOTER = "tviNoter";
        public const string RBSAVEAS = "rbSaveAs";
        public const string RBREMOVE = "rbRemove";
        public const string RBSTATUS = "rbStatus";
        public const string MAINGRID = "mainGrid";
        /// <summary>
        /// The value ends in two capitals, "tviMallAR", which the all-capitals name cannot show.
        /// </summary>
        public const string TVIMALLAR = "tviMallAR";

        public const string START_TAB = "start_tab";

        public const string STARTPAGE = "StartPage";

        public const string RMTJANST1 = "rmTjanst1";

        public const string RGINNEHAV = "rgInnehav";
        /// <summary>
        /// SB_OUTPUT holds "SB_Output", capitals before the underscore and mixed case after it. No
        /// other underscore value here has that casing.
        /// </summary>
        public const string SB_OUTPUT = "SB_Output";
        public const string RBLICENSE = "rbLicense";
        public const string RBINNEHAV = "rbInnehav";
        public const string RPBTJANST = "rpbTjanst";
        public const string TVIANLREG = "tviAnlReg";
        public const string RGANSTANDT = "rgAnstandt";
        /// <summary>
        /// The seven numbered rmKapital values all have ten characters. Because ordering is by
        /// length only, they appear as 3, 2, 6, 7, 4, 5, 1 among other ten-character entries. Look
        /// a number up by its name, not by its place.
        /// </summary>
        public const string RMKAPITAL3 = "rmKapital3";
        public const string RMKAPITAL2 = "rmKapital2";
        public const string RMKAPITAL6 = "rmKapital6";
        public const string TVIBILAGOR = "tviBilagor";
        public const string RMKAPITAL7 = "rmKapital7";
        public const string RGUSERINFO = "rgUserInfo";
        public const string RMKAPITAL4 = "rmKapital4";
        public const string RMKAPITAL5 = "rmKapital5";
        public const string RMKAPITAL1 = "rmKapital1";
        public const string RBPREVIOUS = "rbPrevious";
        public const string RPBANSTAND = "rpbAnstand";
        public const string TVIBASUPPG = "tviBasuppg";
        public const string OVRIGA_TAB = "ovriga_tab";
        /// <summary>
        /// TBFILENAME holds "TBFileName" with two leading capitals, while TBSCALESLIDERINFOTEXT and
        /// TBSCALESLIDERPERCENTTEXT hold values starting with lower-case "tb". Names that begin
        /// alike do not tell which case the value uses.
        /// </summary>
        public const string TBFILENAME = "TBFileName";
        public const string QATBTNSAVE = "qatBtnSave";
        public const string RMANSTAND1 = "rmAnstand1";
        public const string RPBKAPITAL = "rpbKapital";
        public const string RIBBONMOLN = "ribbonMoln";
        public const string RBVALJFAAB = "rbValjFAAB";
        public const string TVIORTDATUM = "tviOrtdatum";
        public const string RBMINASIDOR = "rbMinaSidor";
        public const string RBLOGGAINUT = "rbLoggaInUt";
        public const string RBEXPORTSRU = "rbExportSRU";
        public const string RPBINLAMNAD = "rpbInlamnad";
        public const string QATBTNPRINT = "qatBtnPrint";
        public const string RBIMPORTSRU = "rbImportSRU";
        public const string RIBBONPANEL = "ribbonPanel";
        public const string RBUSBBACKUP = "rbUSBBackup";
        public const string RBIMPORTSIE = "rbImportSIE";
        public const string GENERAL_TAB = "general_tab";
        public const string MAINTABCTRL = "mainTabCtrl";
        public const string NNPSHORTCUT = "nnpShortCut";
        public const string RBCHECKLIST = "rbCheckList";
        public const string RPBPABORJAD = "rpbPaBorjad";
        public const string SBIDATABASE = "sbiDatabase";
        /// <summary>
        /// The letter Ö is allowed in C# identifiers and appears in both this name and its value.
        /// The file must be saved in an encoding that keeps such letters, or both would change when
        /// compiled. The same holds for RTVÄRDEPAPPER and the Höger and Vänster entries at the end.
        /// </summary>
        public const string RBPDFEBÖCKER = "rbPdfeBöcker";
        public const string RPBRAPPORTER = "rpbRapporter";
        public const string RPBHOSKLIENT = "rpbHosklient";
        public const string RIBBONBORDER = "ribbonBorder";
        public const string TVIVERIFIKAT = "tviVerifikat";
        public const string TVIFASTINTYG = "tviFastintyg";
        public const string RGBLANKETTER = "rgBlanketter";
        public const string TVIARSSTAMMO = "tviArsstammo";
        public const string RTBLANKETTER = "rtBlanketter";
        public const string TVIOVERSIKTRB = "tviOversiktRB";
        public const string RBOPTIONERKOP = "rbOptionerKop";
        public const string RMFAABKAPITAL = "rmFaabKapital";
        public const string RBKAPITALFAAB = "rbKapitalFAAB";
        public const string RGVARDEPAPPER = "rgVardepapper";
        public const string THEMECOMBOBOX = "themeComboBox";
        /// <summary>
        /// This value is spelled with ä, "rtVärdepapper", while RGVARDEPAPPER two lines up holds
        /// "rgVardepapper" with a plain a. String comparison with == treats ä and a as different
        /// characters, so the two stems do not match.
        /// </summary>
        public const string RTVÄRDEPAPPER = "rtVärdepapper";
        public const string RBMAILSUPPORT = "rbMailSupport";
        public const string RBFAKTABANKEN = "rbFaktabanken";
        public const string NNPSNABBSTART = "nnpSnabbstart";
        public const string NNPARBETSGANG = "nnpArbetsgang";
        public const string RPBEJPABORJAD = "rpbEjPaBorjad";
        public const string TVIARSBOKSLUT = "tviArsbokslut";
        public const string RGSKATTEANALYS = "rgSkatteanalys";
        /// <summary>
        /// The premSeparator values appear as 3, 1, 2 because all three have fourteen characters.
        /// Those interleave with the other fourteen-character entries in no numeric order.
        /// </summary>
        public const string PREMSEPARATOR3 = "premSeparator3";
        public const string RBSKATTEANALYS = "rbSkatteanalys";
        public const string RPBAKTIERMMKOP = "rpbAktiermmKop";
        public const string RPBINLAMNADSKV = "rpbInlamnadSKV";
        public const string RTCONTEXTPANEL = "rtContextPanel";
        public const string RGCONTEXTPANEL = "rgContextPanel";
        public const string RBSUPPORTFORUM = "rbSupportforum";
        public const string RGSUPPORTFORUM = "rgSupportforum";
        public const string RTSUPPORTFORUM = "rtSupportforum";
        public const string RBFJARRSUPPORT = "rbFjarrsupport";
        /// <summary>
        /// The value has a capital R after F, "rmFaabFRamtida", which the name cannot show. Copy
        /// the literal as it stands wherever the exact text is needed.
        /// </summary>
        public const string RMFAABFRAMTIDA = "rmFaabFRamtida";
        public const string RBSUBSTANSFAAB = "rbSubstansFAAB";
        public const string TVIFORVALTNING = "tviForvaltning";
        public const string RBVERSIONSNYTT = "rbVersionsnytt";
        public const string TVIMALLBOKSLUT = "tviMallbokslut";
        public const string RTBASUPPGIFTER = "rtBasuppgifter";
        public const string PREMSEPARATOR1 = "premSeparator1";
        public const string RBANTECKNINGAR = "rbAnteckningar";
        public const string PREMSEPARATOR2 = "premSeparator2";
        /// <summary>
        /// huvudSeparator 1 to 4 are fifteen characters long. They are scattered among the other
        /// fifteen-character values, with 3 before 4 but after several unrelated entries.
        /// </summary>
        public const string HUVUDSEPARATOR1 = "huvudSeparator1";
        public const string SCALESLIDERMENU = "scaleSliderMenu";
        public const string HUVUDSEPARATOR2 = "huvudSeparator2";
        public const string RBTRANSAKTIONER = "rbTransaktioner";
        public const string RPBUNDERSKRIVEN = "rpbUnderskriven";
        public const string RMFAABUTDELNING = "rmFaabUtdelning";
        public const string RBUTDELNINGFAAB = "rbUtdelningFAAB";
        public const string RBIMPORTFRANFIL = "rbImportFranFil";
        public const string HUVUDSEPARATOR3 = "huvudSeparator3";
        /// <summary>
        /// TABCONTENTINNER and ENKELSIMULERING hold values that start with a capital,
        /// "TabContentInner" and "EnkelSimulering", unlike most of their neighbours of the same
        /// length.
        /// </summary>
        public const string TABCONTENTINNER = "TabContentInner";
        public const string MOLNPOPUPBUTTON = "molnPopupButton";
        public const string SCALESLIDERFORM = "scaleSliderForm";
        public const string ENKELSIMULERING = "EnkelSimulering";
        public const string RSPCONTEXTPANEL = "rspContextPanel";
        public const string HUVUDSEPARATOR4 = "huvudSeparator4";
        public const string RPBUTDELNINGFAAB = "rpbUtdelningFAAB";
        /// <summary>
        /// The numbered rmOvrigaBilagor values and the ovrigaSeparator values are both sixteen
        /// characters. They appear interleaved in the order 2, 4, 3, 1, 7, 5, 6 and 3, 1, 2, 4, 5,
        /// 6 respectively.
        /// </summary>
        public const string RMOVRIGABILAGOR2 = "rmOvrigaBilagor2";
        public const string RMOVRIGABILAGOR4 = "rmOvrigaBilagor4";
        public const string OVRIGASEPARATOR3 = "ovrigaSeparator3";
        public const string RMOVRIGABILAGOR3 = "rmOvrigaBilagor3";
        public const string TVIREVBERATTELSE = "tviRevberattelse";
        public const string OVRIGASEPARATOR1 = "ovrigaSeparator1";
        public const string RPBOVRIGABILAGOR = "rpbOvrigaBilagor";
        public const string RMOVRIGABILAGOR1 = "rmOvrigaBilagor1";
        public const string OVRIGASEPARATOR2 = "ovrigaSeparator2";
        public const string RBHAMTANYVERSION = "rbHamtaNyVersion";
        public const string RGFAABSIMULERING = "rgFaabSimulering";
        public const string RBUTTAGNAUTDFAAB = "rbUttagnaUtdFAAB";
        public const string TVIKONTOSALDOREG = "tviKontoSaldoReg";
        public const string RMOVRIGABILAGOR7 = "rmOvrigaBilagor7";
        public const string OVRIGASEPARATOR4 = "ovrigaSeparator4";
        public const string TVIARSREDOVISING = "tviArsredovising";
        public const string OVRIGASEPARATOR5 = "ovrigaSeparator5";
        public const string RMOVRIGABILAGOR5 = "rmOvrigaBilagor5";
        public const string RMOVRIGABILAGOR6 = "rmOvrigaBilagor6";
        public const string RBKONTOBERAKNING = "rbKontoberakning";
        public const string OVRIGASEPARATOR6 = "ovrigaSeparator6";
        public const string RGKONTOBERAKNING = "rgKontoberakning";
        /// <summary>
        /// The naringsSeparator 1 to 4 and kapitalSeparator 1 to 5 values all have seventeen
        /// characters. They alternate here, and the kapital ones run 1, 2, 4, 5, 3.
        /// </summary>
        public const string NARINGSSEPARATOR1 = "naringsSeparator1";
        public const string RBHUVUDBLANKETTER = "rbHuvudBlanketter";
        public const string RGSKATTEBERAKNING = "rgSkatteberakning";
        public const string RBSKATTEBERAKNING = "rbSkatteberakning";
        public const string RGSAMLINGSBILAGOR = "rgSamlingsbilagor";
        public const string NARINGSSEPARATOR2 = "naringsSeparator2";
        public const string KAPITALSEPARATOR1 = "kapitalSeparator1";
        public const string NARINGSSEPARATOR3 = "naringsSeparator3";
        public const string RMFAABSIMULERING1 = "rmFaabSimulering1";
        public const string KAPITALSEPARATOR2 = "kapitalSeparator2";
        public const string NARINGSSEPARATOR4 = "naringsSeparator4";
        public const string KAPITALSEPARATOR4 = "kapitalSeparator4";
        public const string RBOBLIGATIONERKOP = "rbObligationerKop";
        public const string KAPITALSEPARATOR5 = "kapitalSeparator5";
        public const string KAPITALSEPARATOR3 = "kapitalSeparator3";
        public const string RBNYTTFORETAGFAAB = "rbNyttForetagFAAB";
        public const string RBANSKAFFNINGFAAB = "rbAnskaffningFAAB";
        public const string RGFAABBERAKNINGAR = "rgFaabBerakningar";
        public const string RBBESKEGETKAPFAAB = "rbBeskEgetKapFAAB";
        /// <summary>
        /// RMHUVUDBLANKETTER, at seventeen characters, sits just before its numbered siblings only
        /// because each numbered one adds a digit and lands in the eighteen-character run. Those
        /// siblings then appear as 1, 4, 5, 3, 2.
        /// </summary>
        public const string RMHUVUDBLANKETTER = "rmHuvudBlanketter";
        public const string RPBHJALPBLANKETTER = "rpbHjalpBlanketter";
        public const string RBBASUPPGIFTERFAAB = "rbBasuppgifterFAAB";
        public const string RMHUVUDBLANKETTER1 = "rmHuvudBlanketter1";
        public const string RMHUVUDBLANKETTER4 = "rmHuvudBlanketter4";
        public const string RMHUVUDBLANKETTER5 = "rmHuvudBlanketter5";
        public const string RMHUVUDBLANKETTER3 = "rmHuvudBlanketter3";
        public const string RPBPRELINKOMSTDEKL = "rpbPrelInkomstDekl";
        public const string RBLONEUNDERLAGFAAB = "rbLoneunderlagFAAB";
        public const string RMHUVUDBLANKETTER2 = "rmHuvudBlanketter2";
        public const string FRAMTIDABERTOOLTIP = "framtidaBerTooltip";
        public const string RBEXPORTSRUBILAGOR = "rbExportSRUBilagor";
        public const string NNPARBETSGANGHEADER = "nnpArbetsgangHeader";
        public const string RGFORETAGSUPPGIFTER = "rgForetagsuppgifter";
        public const string RPBKAPITALVINSTFAAB = "rpbKapitalvinstFAAB";
        public const string RMNARINGSVERKSAMHET1 = "rmNaringsverksamhet1";
        public const string RMNARINGSVERKSAMHET6 = "rmNaringsverksamhet6";
        public const string RMNARINGSVERKSAMHET4 = "rmNaringsverksamhet4";
        public const string RMNARINGSVERKSAMHET2 = "rmNaringsverksamhet2";
        public const string RMNARINGSVERKSAMHET5 = "rmNaringsverksamhet5";
        public const string RPBNARINGSVERKSAMHET = "rpbNaringsverksamhet";
        public const string RMNARINGSVERKSAMHET3 = "rmNaringsverksamhet3";
        public const string TVIPERSONFORTECKNING = "tviPersonforteckning";
        /// <summary>
        /// The rmBerakningsbilagor and berakningsSeparator values are all twenty characters long,
        /// so this run mixes both series. They follow no numeric order, for example 8, 9, 7, 3, 2,
        /// 1, 6, 5, 4 for the bilagor entries.
        /// </summary>
        public const string RMBERAKNINGSBILAGOR8 = "rmBerakningsbilagor8";
        public const string BERAKNINGSSEPARATOR1 = "berakningsSeparator1";
        public const string RMBERAKNINGSBILAGOR9 = "rmBerakningsbilagor9";
        public const string BERAKNINGSSEPARATOR6 = "berakningsSeparator6";
        public const string RMBERAKNINGSBILAGOR7 = "rmBerakningsbilagor7";
        public const string RBINGAENDEVARDENFAAB = "rbIngaendeVardenFAAB";
        public const string RBEXPORTBASUPPGIFTER = "rbExportBasuppgifter";
        public const string RBINTERNEXTERNBACKUP = "rbInternExternBackup";
        public const string RPBSTATUSPOPUPBUTTON = "rpbStatusPopupButton";
        public const string RBBLANKETTHANTERARE1 = "rbBlanketthanterare1";
        public const string RGBLANKETTHANTERARE1 = "rgBlanketthanterare1";
        public const string BERAKNINGSSEPARATOR2 = "berakningsSeparator2";
        public const string RMBERAKNINGSBILAGOR3 = "rmBerakningsbilagor3";
        public const string RMBERAKNINGSBILAGOR2 = "rmBerakningsbilagor2";
        public const string RPBBERAKNINGSBILAGOR = "rpbBerakningsbilagor";
        public const string RMBERAKNINGSBILAGOR1 = "rmBerakningsbilagor1";
        public const string BERAKNINGSSEPARATOR3 = "berakningsSeparator3";
        public const string BERAKNINGSSEPARATOR5 = "berakningsSeparator5";
        public const string RMBERAKNINGSBILAGOR6 = "rmBerakningsbilagor6";
        public const string RMBERAKNINGSBILAGOR5 = "rmBerakningsbilagor5";
        public const string RMBERAKNINGSBILAGOR4 = "rmBerakningsbilagor4";
        public const string BERAKNINGSSEPARATOR4 = "berakningsSeparator4";
        public const string TBSCALESLIDERINFOTEXT = "tbScaleSliderInfoText";
        /// <summary>
        /// BOTMANAGERPROGRESSBAR holds "BotManagerProgressBar" with a capital first letter. Its
        /// longer partner BOTMANAGERPROGRESSBARTEXT adds four characters and so appears some lines
        /// later.
        /// </summary>
        public const string BOTMANAGERPROGRESSBAR = "BotManagerProgressBar";
        public const string RMPRELIMDEKLABILAGOR2 = "rmPrelimdeklabilagor2";
        public const string RIBBONAKTIVITETSPANEL = "ribbonAktivitetspanel";
        public const string RMPRELIMDEKLABILAGOR1 = "rmPrelimdeklabilagor1";
        public const string RMPRELIMDEKLABILAGOR3 = "rmPrelimdeklabilagor3";
        public const string RMPRELIMDEKLABILAGOR4 = "rmPrelimdeklabilagor4";
        public const string NNPSNABBSTARTEXPANDER = "nnpSnabbstartExpander";
        public const string NNPARBETSGANGEXPANDER = "nnpArbetsgangExpander";
        public const string RBVARDEPAPPERBERAKNING = "rbVardepapperBerakning";
        public const string SCALESLIDERLEFTNAVPANE = "scaleSliderLeftNavPane";
        public const string RGVARDEPAPPERRAPPORTER = "rgVardepapperRapporter";
        public const string RTABGROUPINSTALLNINGAR = "rTabGroupInstallningar";
        public const string RBANSKAFFNINGINDEXFAAB = "rbAnskaffningIndexFAAB";
        /// <summary>
        /// This entry and RPBAVSKRIVNINGSBILAGOR on the next line spell their stems differently, in
        /// both name and value. A text search for one stem will not find the other.
        /// </summary>
        public const string RMAVSKRIVNINSGBILAGOR1 = "rmAvskrivninsgbilagor1";
        public const string RPBAVSKRIVNINGSBILAGOR = "rpbAvskrivningsbilagor";
        public const string SCALESLIDERRIGHTNAVPANE = "scaleSliderRightNavPane";
        public const string RIBBONSUPPORTFORUMPANEL = "ribbonSupportforumpanel";
        public const string RBVARDEPAPPERAKTIELISTA = "rbVardepapperAktielista";
        public const string RBUTDELNINGFRAMTIDAFAAB = "rbUtdelningFramtidaFAAB";
        public const string RGVARDEPAPPERAKTIELISTA = "rgVardepapperAktielista";
        public const string TBSCALESLIDERPERCENTTEXT = "tbScaleSliderPercentText";
        public const string RPBFRAMTIDABERAKNINGFAAB = "rpbFramtidaBerakningFAAB";
        public const string SCALESLIDERGUIDEDIALOGER = "scaleSliderGuideDialoger";
        public const string RBVARDEPAPPERBERAKNINGPDF = "rbVardepapperBerakningPDF";
        public const string BOTMANAGERPROGRESSBARTEXT = "BotManagerProgressBarText";
        public const string COMPANYNAMEANDRAKENARTEXT = "companyNameAndRakenArText";
        public const string RPBHJALPBLANKETTERKAPITAL = "rpbHjalpBlanketterKapital";
        public const string RPBFORBEREDANDEDEKLARATION = "rpbForberedandeDeklaration";
        public const string RMVARDEPAPPERTRANSAKTIONER = "rmVardepapperTransaktioner";
        public const string RBKAPITALVINSTFRAMTIDAFAAB = "rbKapitalvinstFramtidaFAAB";
        public const string RMFORBEREDANDEDEKLARATION1 = "rmForberedandeDeklaration1";
        public const string RBVARDEPAPPERTRANSAKTIONER = "rbVardepapperTransaktioner";
        public const string SCALESLIDERFORMZOOMINBUTTON = "scaleSliderFormZoomInButton";
        public const string RBVARDEPAPPERBERAKNINGEXCEL = "rbVardepapperBerakningExcel";
        public const string SCALESLIDERFORMZOOMOUTBUTTON = "scaleSliderFormZoomOutButton";
        public const string RBVARDEPAPPERTRANSAKTIONERPDF = "rbVardepapperTransaktionerPDF";
        /// <summary>
        /// The three VinstForlustfrom entries share a stem but are 29, 32 and 34 characters long,
        /// for the plain, PDF and Excel forms. Length ordering therefore places other entries
        /// between them.
        /// </summary>
        public const string RBVARDEPAPPERVINSTFORLUSTFROM = "rbVardepapperVinstForlustfrom";
        public const string RBVARDEPAPPERTRANSAKTIONEREXCEL = "rbVardepapperTransaktionerExcel";
        public const string RBVARDEPAPPERVINSTFORLUSTFROMPDF = "rbVardepapperVinstForlustfromPDF";
        public const string RPBWORKSHEETAPPEARANCEPOPUPBUTTON = "rpbWorksheetAppearancePopupButton";
        public const string RBVARDEPAPPERVINSTFORLUSTFROMEXCEL = "rbVardepapperVinstForlustfromExcel";
        /// <summary>
        /// The PerPerDatum entries follow the same pattern at 36, 39 and 41 characters. The
        /// repeated "Per" is part of each value and must be kept when the text is copied.
        /// </summary>
        public const string RBVARDEPAPPERVINSTFORLUSTPERPERDATUM = "rbVardepapperVinstForlustPerPerDatum";
        /// <summary>
        /// Four values share the prefix "rpbWorksheetAppearanceRadioButton_" and differ only after
        /// the underscore: Bredd and Höger at 39 characters, Center at 40, Vänster at 41. The name
        /// keeps the underscore and shows Ö and Ä in capitals.
        /// </summary>
        public const string RPBWORKSHEETAPPEARANCERADIOBUTTON_BREDD = "rpbWorksheetAppearanceRadioButton_Bredd";
        public const string RPBWORKSHEETAPPEARANCERADIOBUTTON_HÖGER = "rpbWorksheetAppearanceRadioButton_Höger";
        public const string RBVARDEPAPPERVINSTFORLUSTPERPERDATUMPDF = "rbVardepapperVinstForlustPerPerDatumPDF";
        public const string RPBWORKSHEETAPPEARANCERADIOBUTTON_CENTER = "rpbWorksheetAppearanceRadioButton_Center";
        public const string RBVARDEPAPPERVINSTFORLUSTPERPERDATUMEXCEL = "rbVardepapperVinstForlustPerPerDatumExcel";
        /// <summary>
        /// At 41 characters this value ties with the Excel entry two lines up as the longest here.
        /// A new, longer value would go after it to keep the length order.
        /// </summary>
        public const string RPBWORKSHEETAPPEARANCERADIOBUTTON_VÄNSTER = "rpbWorksheetAppearanceRadioButton_Vänster";
    }
}
