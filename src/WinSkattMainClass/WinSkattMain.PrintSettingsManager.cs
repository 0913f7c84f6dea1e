/*
 * Exposes the main object's state through property wrappers and stores print settings per Windows
 * user in the registry, which are then used to rebuild a FixedDocument before printing. Most
 * properties pass straight through to backing fields; a few forward to inherited or static
 * members, so their values are shared by every instance. The nested CPrintSettingsManager builds a
 * new registry accessor on each call, and its getters parse stored strings back into numbers,
 * booleans and enums. ApplySettings runs the A3 two-up layout first and the margin shift second,
 * and each step re-reads the registry for the settings it needs.
 */
using CommonWinSkattFunctions;
using CoreMain;
using static CorePrintEngine.WPFContent;
using CoreUtilities;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Media;
using WinSkattDialogs;
using WinSkattFaab;

namespace WinSkattMainClass {
    public partial class WinSkattMain : CoreMain.MainCore {

        public List<object> SaveList {
            get { return saveList; }
            set { saveList = value; }
        }

        /// <summary>
        /// Hides the inherited TableModel member and passes both get and set straight to the base
        /// implementation, so the base member is what holds the value.
        /// </summary>
        public new CoreTableModel.TableModel TableModel {
            get { return base.TableModel; }
            set { base.TableModel = value; }
        }

        /// <summary>
        /// Hides an inherited IsDirty and maps it to the static MainCore.IsDirty. Setting it on any
        /// instance therefore changes it for all of them.
        /// </summary>
        public new bool IsDirty {
            get { return CoreMain.MainCore.IsDirty; }
            set { CoreMain.MainCore.IsDirty = value; }
        }

        public bool DifferenceBasuppgifter {
            get { return differenceBasuppgifter; }
            set { differenceBasuppgifter = value; }
        }

        /// <summary>
        /// Read-only and static, so every instance sees the same importer, which is assigned
        /// outside this property.
        /// </summary>
        public static CoreImportExport.SIE.SieKontoImport SieImport {
            get { return sieImport; }
        }

        public DataTable SruIndelning {
            get { return _sruIndelning; }
            set { _sruIndelning = value; }
        }

        public DataTable SruKontroll {
            get { return _sruKontroll; }
            set { _sruKontroll = value; }
        }

        public DataTable Vardepapper {
            get { return _vardepapper; }
            set { _vardepapper = value; }
        }

        public DataTable Transaktioner {
            get { return _transaktioner; }
            set { _transaktioner = value; }
        }

        public DataTable TransaktionerHistorik {
            get { return _transaktionerHistorik; }
            set { _transaktionerHistorik = value; }
        }

        public DataTable Depa {
            get { return _depa; }
            set { _depa = value; }
        }

        public DataTable KlientListaAnstandTable {
            get { return _klientListaAnstandTable; }
            set { _klientListaAnstandTable = value; }
        }

        public bool? DatumSattAnstand {
            get { return _datumSattAnstand; }
            set { _datumSattAnstand = value; }
        }

        public bool ClientListLocalOwner {
            get { return _clientListLocalOwner; }
            set { _clientListLocalOwner = value; }
        }

        public bool ClientListCloudOwner {
            get { return _clientListCloudOwner; }
            set { _clientListCloudOwner = value; }
        }

        public bool? ClientListStoreLocally {
            get { return _clientListStoreLocally; }
            set { _clientListStoreLocally = value; }
        }

        public bool PreviewDLGisOpen {
            get { return previewDLGisOpen; }
            set { previewDLGisOpen = value; }
        }

        public bool AutoBackupEnabled {
            get { return autoBackupEnabled; }
            set { autoBackupEnabled = value; }
        }

        public List<PreviewDialog> PreviewDlgList {
            get { return previewDlgList; }
            set { previewDlgList = value; }
        }

        public CoreMain.MainCore.WorksheetAppearanceEnum SavedWorksheetAppearance {
            get { return savedWorksheetAppearance; }
            set { savedWorksheetAppearance = value; }
        }

        public int RenderingTier {
            get { return renderingTier; }
            set { renderingTier = value; }
        }

        public bool ClientLockedExternally {
            get { return clientLockedExternally; }
            set { clientLockedExternally = value; }
        }

        public string FocusField {
            get { return focusField; }
            set { focusField = value; }
        }

        public bool UpdateActiveForm {
            get { return _updateActiveForm; }
            set { _updateActiveForm = value; }
        }

        public List<ForetagFAAB> ForetagListFAAB {
            get { return foretagListFAAB; }
            set { foretagListFAAB = value; }
        }

        public ForetagFAAB ActiveForetagFAAB {
            get { return activeForetagFAAB; }
            set { activeForetagFAAB = value; }
        }

        public WinSkatt.Guides.NyFåab.GuideNyFåab GuideFaab {
            get { return _wgFaab; }
            set { _wgFaab = value; }
        }

        public K4_DLG ActiveK4Dialog {
            get { return _activeK4Dialog; }
            set { _activeK4Dialog = value; }
        }

        public bool IsK4DialogOpen {
            get { return isK4DialogOpen; }
            set { isK4DialogOpen = value; }
        }

        public bool ShowDeleteWarningK4 {
            get { return showDeleteWarningK4; }
            set { showDeleteWarningK4 = value; }
        }

        /// <summary>
        /// Forwards to IsSkatteberakningDialogOpen rather than to a field of its own, so both names
        /// read and write the same flag.
        /// </summary>
        public bool SkatteberakningDialogOpen {
            get { return IsSkatteberakningDialogOpen; }
            set { IsSkatteberakningDialogOpen = value; }
        }

        public SkatteberakningMain.Skatteberakning SkatteBerakning {
            get { return _skatteBerakning; }
            set { _skatteBerakning = value; }
        }

        public List<string> ListBilagorInMenues {
            get { return _listBilagorInMenues; }
            set { _listBilagorInMenues = value; }
        }

        public string Period {
            get { return _period; }
            set { _period = value; }
        }

        /// <summary>
        /// Reads the shared static mainWindow through an "as" cast, so the getter returns null when
        /// the stored window is not a WinSkattMainWindow. The setter only accepts that type but
        /// writes to the same static used by the base class.
        /// </summary>
        public WinSkatt.WinSkattMainWindow MainWindow {
            get { return CoreMain.MainCore.mainWindow as WinSkatt.WinSkattMainWindow; }
            set { CoreMain.MainCore.mainWindow = value; }
        }

        /// <summary>
        /// These untyped list properties are auto-implemented with no initializer, so each one
        /// stays null until something assigns it.
        /// </summary>
        public ArrayList _arrayAnstandsbilagor { get; set; }
        public ArrayList _arrayAnstandsbilagor1 { get; set; }
        public ArrayList _arrayAvskrivningsbilagor { get; set; }
        public ArrayList _arrayAvskrivningsbilagor1 { get; set; }
        public ArrayList _arrayBerakningsbilagor { get; set; }
        public ArrayList _arrayBerakningsbilagor1 { get; set; }
        public ArrayList _arrayBerakningsbilagor2 { get; set; }
        public ArrayList _arrayBerakningsbilagor3 { get; set; }
        public ArrayList _arrayBerakningsbilagor4 { get; set; }
        public ArrayList _arrayBerakningsbilagor5 { get; set; }
        public ArrayList _arrayBerakningsbilagor6 { get; set; }
        public ArrayList _arrayBerakningsbilagor7 { get; set; }
        public ArrayList _arrayBerakningsbilagor8 { get; set; }
        public ArrayList _arrayBerakningsbilagor9 { get; set; }
        public ArrayList _arrayForberedandeDeklaration { get; set; }
        public ArrayList _arrayForberedandeDeklaration1 { get; set; }
        public ArrayList _arrayHuvudblanketter { get; set; }
        public ArrayList _arrayHuvudblanketter1 { get; set; }
        public ArrayList _arrayHuvudblanketter2 { get; set; }
        public ArrayList _arrayHuvudblanketter3 { get; set; }
        public ArrayList _arrayHuvudblanketter4 { get; set; }
        public ArrayList _arrayHuvudblanketter5 { get; set; }
        public ArrayList _arrayKapital { get; set; }
        public ArrayList _arrayKapital1 { get; set; }
        public ArrayList _arrayKapital2 { get; set; }
        public ArrayList _arrayKapital3 { get; set; }
        public ArrayList _arrayKapital4 { get; set; }
        public ArrayList _arrayKapital5 { get; set; }
        public ArrayList _arrayKapital6 { get; set; }
        public ArrayList _arrayKapital7 { get; set; }
        public ArrayList _arrayNaringsverksamhet { get; set; }
        public ArrayList _arrayNaringsverksamhet1 { get; set; }
        public ArrayList _arrayNaringsverksamhet2 { get; set; }
        public ArrayList _arrayNaringsverksamhet3 { get; set; }
        public ArrayList _arrayNaringsverksamhet4 { get; set; }
        public ArrayList _arrayNaringsverksamhet5 { get; set; }
        public ArrayList _arrayNaringsverksamhet6 { get; set; }
        public ArrayList _arrayTjanst { get; set; }
        public ArrayList _arrayTjanst1 { get; set; }
        public ArrayList _arrayOvriga { get; set; }
        public ArrayList _arrayOvriga1 { get; set; }
        public ArrayList _arrayOvriga2 { get; set; }
        public ArrayList _arrayOvriga3 { get; set; }
        public ArrayList _arrayOvriga4 { get; set; }
        public ArrayList _arrayOvriga5 { get; set; }
        public ArrayList _arrayOvriga6 { get; set; }
        public ArrayList _arrayOvriga7 { get; set; }
        public ArrayList _arrayPreliminar { get; set; }
        public ArrayList _arrayPreliminar1 { get; set; }
        public ArrayList _arrayPreliminar2 { get; set; }
        public ArrayList _arrayPreliminar3 { get; set; }
        public ArrayList _arrayPreliminar4 { get; set; }
        public ArrayList _arrayFaabSimulering { get; set; }
        public ArrayList _arrayFaabSimulering1 { get; set; }
        public ArrayList _faultyAccountSize { get; set; }
        public string _faultyAccountSizeString { get; set; }
        public ArrayList _checkSRU { get; set; }
        public ArrayList _checkSIE { get; set; }
        public ArrayList _checkFAAB { get; set; }

        public string LicenseUID {
            get { return licenseUID; }
            set { licenseUID = value; }
        }

        public string LicenseName {
            get { return licenseName; }
            set { licenseName = value; }
        }

        public int LicenseLimit {
            get { return licenseLimit; }
            set { licenseLimit = value; }
        }

        public bool LicenseFaab {
            get { return licenseFaab; }
            set { licenseFaab = value; }
        }

        public bool LicenseVardepapper {
            get { return licenseVardepapper; }
            set { licenseVardepapper = value; }
        }

        public bool LicenseDemo {
            get { return licenseDemo; }
            set { licenseDemo = value; }
        }

        public int LicenseDemoDagar {
            get { return licenseDemoDagar; }
            set { licenseDemoDagar = value; }
        }

        public string LicenseGTD {
            get { return licenseGTD; }
            set { licenseGTD = value; }
        }

        public int LicenseUsers {
            get { return licenseUsers; }
            set { licenseUsers = value; }
        }

        public bool LicensePrivat {
            get { return licensePrivat; }
            set { licensePrivat = value; }
        }

        public string LicenseBesk {
            get { return licenseBesk; }
            set { licenseBesk = value; }
        }

        public bool LicenseMoln {
            get { return licenseMoln; }
            set { licenseMoln = value; }
        }

        public string RakenArBS {
            get { return rakenArBS; }
            set { rakenArBS = value; }
        }

        public string FNamnBS {
            get { return fNamnBS; }
            set { fNamnBS = value; }
        }

        public string OrgnrBS {
            get { return orgnrBS; }
            set { orgnrBS = value; }
        }

        public string ClientKeyBS {
            get { return clientKeyBS; }
            set { clientKeyBS = value; }
        }

        public string TaskBS {
            get { return taskBS; }
            set { taskBS = value; }
        }

        public string UserNameBS {
            get { return userNameBS; }
            set { userNameBS = value; }
        }

        public string InitialsBS {
            get { return initialsBS; }
            set { initialsBS = value; }
        }

        /// <summary>
        /// These fields are static, so the flags, the preview list and the focus field are shared
        /// by every instance rather than kept per object.
        /// </summary>
        private static bool clientLockedExternally = false;
        private static WinSkattMain instance = null;
        private static WinSkattFormWorksheet anyForm = null;
        /// <summary>
        /// Public, static and mutable, so any code can read or change this level without going
        /// through a property.
        /// </summary>
        public static int exceptionLevel = 0;
        /// <summary>
        /// The PreviewDlgList property reads and replaces this single static list, which starts out
        /// empty rather than null.
        /// </summary>
        private static List<PreviewDialog> previewDlgList = new List<PreviewDialog>();
        private static string focusField = "";
        private static bool _updateActiveForm = false;

        public partial class CPrintSettingsManager {

            /// <summary>
            /// Returns a new accessor on each call, pointed at a fixed subkey under
            /// HKEY_CURRENT_USER, so the settings are kept per Windows user. Every Set and Get
            /// method below goes through this method.
            /// </summary>
            public static CoreUtilities.ModifyRegistry GetRegistry() {
                ModifyRegistry modifyRegistry = new ModifyRegistry();
                modifyRegistry.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
                modifyRegistry.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\installningar";
                return modifyRegistry;
            }

            /// <summary>
            /// The order matters. The A3 step runs first and produces a document whose pages are
            /// still tagged as A3. When Skriv_ut_pa_A3 is on, the margin step then returns that
            /// document unchanged, so A3 sheets are never shifted twice.
            /// </summary>
            public static FixedDocument ApplySettings(FixedDocument fixedDocument, string type, bool forenkladUtskrift = false) {

                //Apply minor variables
                if (!forenkladUtskrift) {
                    // Passing forenkladUtskrift = true skips the A3 two-up layout entirely. Only
                    // the margin step can then change the document.
                    fixedDocument = ApplySettings_MinorVariables(fixedDocument, type);
                }
                //Apply margins
                fixedDocument = ApplySettings_Margins(fixedDocument, type);
                //Always return
                return fixedDocument;
            }

            /// <summary>
            /// Places the source pages two to a sheet on A3-sized pages, rotating each canvas so
            /// two portrait pages sit one above the other. It acts only when the Skriv_ut_pa_A3
            /// setting is true and the first page's PrintPageInfo reports IsA3. The document must
            /// have at least one page, each page's first child must be a Canvas, and the
            /// application's main window must have a presentation source. Canvases are moved out of
            /// the source pages, so the input document is left emptied.
            /// </summary>
            public static FixedDocument ApplySettings_MinorVariables(FixedDocument fixedDocument, string type) {

                //Get information about the page
                PrintPageInfo pageInfoFirst = fixedDocument.Pages[0].Child.Tag as PrintPageInfo;

                //Does this page get fiddled with?
                bool fiddleWithPage = CPrintSettingsManager.GetMinorVariables().Skriv_ut_pa_A3;

                //Check if we need to perform any operations at all
                if (!fiddleWithPage || pageInfoFirst == null || !pageInfoFirst.IsA3) {
                    // Returns the same instance it was given, so callers cannot tell from the
                    // result whether anything happened.
                    return fixedDocument;
                }

                //Helper variables
                int helper = 0;

                //Create modified file
                FixedDocument fixedDocumentModified = new FixedDocument();

                //Current page content and page
                PageContent pageContent = null;
                FixedPage newFixedPage = null;

                //Set page size
                fixedDocumentModified.DocumentPaginator.PageSize = new Size(PreviewDialog.DataInformation.PageSizeX, PreviewDialog.DataInformation.PageSizeY);

                // helper alternates between 0 and 1. A value of 0 opens a new A3 sheet, and 1 puts
                // the page into the lower slot of the current sheet. With four source pages,
                // indices 0 and 1 share the first sheet and 2 and 3 share the second.
                for (int i = 0; i < fixedDocument.Pages.Count; i++) {
                    //Add pageContent 
                    if (helper == 0) {
                        // The new page is kept in newFixedPage across iterations, so the next
                        // page, with helper at 1, is added to the same sheet.
                        pageContent = new PageContent();
                        newFixedPage = new FixedPage();
                        // The sheet itself uses the A3 dimensions, while the document paginator
                        // keeps the normal PageSizeX/PageSizeY set above.
                        newFixedPage.Width = PreviewDialog.DataInformation.A3PageSizeX;
                        newFixedPage.Height = PreviewDialog.DataInformation.A3PageSizeY;
                        newFixedPage.Cursor = Cursors.Arrow;
                        ((IAddChild)pageContent).AddChild(newFixedPage);
                        fixedDocumentModified.Pages.Add(pageContent);
                    }

                    //Get pages that we are going to handle
                    FixedPage preFixedPage = fixedDocument.Pages[i].Child;
                    // Only the first child is used. The Clear below detaches every child of the
                    // source page, and only this canvas is re-added to the new sheet.
                    Canvas childCanvasPre = preFixedPage.Children[0] as Canvas;

                    //Fix the margins
                    bool isSKV = false;

                    // M11 and M22 are the device scale factors, 1.0 at 96 DPI. Multiplying by
                    // 96/25.4 (about 3.78 units per millimetre) converts the stored margin values
                    // as millimetres. At 125 % scaling the factor becomes about 4.72, so a margin
                    // of 10 turns into roughly 47 units. The value is recomputed for every page.
                    Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
                    double _dpiScaleX = m.M11;
                    double _dpiScaleY = m.M22;
                    _dpiScaleX = (_dpiScaleX * 96.0 / 25.4);
                    _dpiScaleY = (_dpiScaleY * 96.0 / 25.4);
                    // A canvas whose Tag text contains "SKV" takes the SKV margin set, and any
                    // other canvas takes the paper set.
                    if (childCanvasPre.Tag != null) {
                        if (childCanvasPre.Tag.ToString().Contains("SKV")) {
                            isSKV = true;
                        }
                    }
                    Point tempPoint = new Point();
                    // Indices 1 and 2 ask for page 1, which is odd, and every other index asks for
                    // page 2, which is even. Only the X margin depends on this choice; the Y
                    // margin is the same for both.
                    if (i == 1 || i == 2) {
                        tempPoint = CPrintSettingsManager.GetMargins(1, isSKV);
                    } else {
                        tempPoint = CPrintSettingsManager.GetMargins(2, isSKV);
                    }
                    // The canvas is turned 90° or 270° below, so the stored Y margin is applied
                    // horizontally and X vertically. The signs flip for pages 2 and 3 when they
                    // are rotated the other way for duplex.
                    if (!((i == 2 || i == 3) && CPrintSettingsManager.GetPageDetails().A3_Duplex != 0)) {
                        // In the normal case the left offset is the negated Y margin and the top
                        // offset is the X margin. With Y = 5, X = 3 and a scale of 1, the result
                        // is Thickness(-18.9, 11.3, 0, 0).
                        childCanvasPre.Margin = new Thickness(-((tempPoint.Y) * _dpiScaleY), ((tempPoint.X) * _dpiScaleX), 0, 0);
                    } else {
                        // Taken only for indices 2 and 3 when A3_Duplex is nonzero. The same
                        // magnitudes are used with both signs reversed, to match the 270°
                        // rotation.
                        childCanvasPre.Margin = new Thickness(((tempPoint.Y) * _dpiScaleY), -((tempPoint.X) * _dpiScaleX), 0, 0);
                    }

                    //Get the page information
                    pageInfoFirst = preFixedPage.Tag as PrintPageInfo;

                    //Update PreFixedPage
                    childCanvasPre.UpdateLayout();

                    //Move the fiddled stuff to the new fixed page
                    preFixedPage.Children.Clear();
                    // A WPF element can have only one parent, which is why the source page is
                    // cleared before the canvas is added here. Adding it while it still belonged
                    // to the old page would throw.
                    newFixedPage.Children.Add(childCanvasPre);
                    // Set on every iteration, so when two pages share a sheet, the second page's
                    // info replaces the first on that sheet.
                    newFixedPage.Tag = pageInfoFirst;

                    // The canvas is anchored at the sheet origin. Its actual position comes
                    // entirely from the transforms built below.
                    FixedPage.SetLeft(childCanvasPre, 0);
                    FixedPage.SetTop(childCanvasPre, 0);

                    // After a 90° turn the canvas width runs vertically, so the lower slot is
                    // pushed down by one canvas width. The height becomes the horizontal extent
                    // used to pull the rotated content back into view.
                    double moveY = childCanvasPre.Width;
                    double moveX = childCanvasPre.Height;
                    double rotateAngle = 90;
                    double scaleAngle = 1;
                    double moveStd = moveX;
                    // A rotation of 90° about the origin moves content to negative X, and moveStd
                    // (the canvas height) shifts it back. For a 700-wide canvas, move is 0 in the
                    // top slot and 700 in the bottom slot, before the nudges below.
                    double move = helper * moveY;

                    // Fixed vertical nudges apply only to the first four indices: -10, +10, -20
                    // and +15. Index 4 and later get no nudge.
                    if (i == 0) {
                        move -= 10;
                    }
                    if (i == 1) {
                        move += 10;
                    }
                    // With duplex, a 270° turn moves content to negative Y instead of negative X.
                    // The vertical shift therefore grows by one extra width and the horizontal
                    // shift drops to 0. For a 700-wide canvas, index 2 ends at 700 - 20 = 680.
                    if (i == 2) {
                        if (CPrintSettingsManager.GetPageDetails().A3_Duplex != 0) {
                            rotateAngle = 270;
                            move = (helper + 1) * moveY;
                            moveStd = 0;
                        }
                        move -= 20;
                    }
                    if (i == 3) {
                        // Index 3 sits in the lower slot (helper 1), so with duplex move is 2 ×
                        // 700 + 15 = 1415 for a 700-wide canvas, placing it in the second half of
                        // the sheet.
                        if (CPrintSettingsManager.GetPageDetails().A3_Duplex != 0) {
                            rotateAngle = 270;
                            move = (helper + 1) * moveY;
                            moveStd = 0;
                        }
                        move += 15;
                    }

                    // A scale of 1 leaves the size unchanged. A TransformGroup applies its
                    // children in order, so the translation runs last, in sheet coordinates, after
                    // scaling and rotation.
                    ScaleTransform scaleTransform = new ScaleTransform(scaleAngle, scaleAngle);
                    RotateTransform rotateTransform = new RotateTransform(rotateAngle);
                    TranslateTransform translateTransform = new TranslateTransform(moveStd, move);
                    TransformGroup transformGroup = new TransformGroup {
                        Children = {
                                    scaleTransform, rotateTransform, translateTransform
                                }
                    };
                    childCanvasPre.RenderTransform = transformGroup;
                    // The pivot is the top-left corner, which is what the translation arithmetic
                    // above assumes.
                    childCanvasPre.RenderTransformOrigin = new Point(0, 0);

                    //Update layout
                    childCanvasPre.UpdateLayout();
                    // Wraps back to 0 after two pages, so every third page starts a fresh sheet.
                    helper++;
                    if (helper > 1) {
                        helper = 0;
                    }

                }
                // The rebuilt document is returned; the source document's pages no longer hold
                // their canvases.
                return fixedDocumentModified;
            }

            /// <summary>
            /// Shifts the content of each page by the stored margins, placing one source page on
            /// one new page. It returns the input unchanged in three cases: when type does not
            /// contain "btnPrint" (a case-sensitive substring test), when all margins are empty, or
            /// when the document is A3 and Skriv_ut_pa_A3 is on. type must not be null, because
            /// Contains is called on it.
            /// </summary>
            public static FixedDocument ApplySettings_Margins(FixedDocument fixedDocument, string type) {

                //Types of prints that margins affect
                if (!type.Contains("btnPrint")) {
                    // Any other print type passes through untouched, so previews and other outputs
                    // keep their unshifted layout.
                    return fixedDocument;
                }

                //Never fiddle if the margins are left on their 0 standard
                if (CPrintSettingsManager.GetMargins().IsEmpty()) {
                    return fixedDocument;
                }

                //Get information about the page
                PrintPageInfo pageInfoFirst = fixedDocument.Pages[0].Child.Tag as PrintPageInfo;

                //Check if to do anything at all
                if (pageInfoFirst != null && pageInfoFirst.IsA3) {
                    // An A3 document with the A3 setting off does not return here and gets shifted
                    // like any other document.
                    if (CPrintSettingsManager.GetMinorVariables().Skriv_ut_pa_A3) {
                        return fixedDocument;
                    }
                }

                //Create modified file
                FixedDocument fixedDocumentModified = new FixedDocument();

                //Set page size
                fixedDocumentModified.DocumentPaginator.PageSize = new Size(PreviewDialog.DataInformation.PageSizeX, PreviewDialog.DataInformation.PageSizeY);

                //Loop through the pages
                for (int i = 0; i < fixedDocument.Pages.Count; i++) {

                    //Add pageContent and page layout
                    PageContent pageContent = new PageContent();
                    // Unlike the A3 path, each new page uses the normal page size and holds
                    // exactly one source page.
                    FixedPage newFixedPage = new FixedPage();
                    newFixedPage.Width = PreviewDialog.DataInformation.PageSizeX;
                    newFixedPage.Height = PreviewDialog.DataInformation.PageSizeY;
                    newFixedPage.Cursor = Cursors.Arrow;
                    ((IAddChild)pageContent).AddChild(newFixedPage);
                    fixedDocumentModified.Pages.Add(pageContent);

                    //Get pages that we are going to handle
                    FixedPage preFixedPage = fixedDocument.Pages[i].Child;
                    // Always removes index 0 until the source page is empty, moving every child in
                    // its original order. Each one must leave its old parent before it can be
                    // added to the new page.
                    while (preFixedPage.Children.Count > 0) {

                        //Get the child
                        Canvas childCanvas = preFixedPage.Children[0] as Canvas;

                        //Copy the page info
                        pageInfoFirst = preFixedPage.Tag as PrintPageInfo;

                        //Move the child to the new page
                        preFixedPage.Children.RemoveAt(0);
                        newFixedPage.Children.Add(childCanvas);
                    }

                    //Loop through the children and fiddle stuff up
                    for (int h = 0; h < newFixedPage.Children.Count; h++) {

                        //Get the canvas
                        Canvas childCanvas = newFixedPage.Children[h] as Canvas;

                        //Fix the margins
                        Matrix m = PresentationSource.FromVisual(Application.Current.MainWindow).CompositionTarget.TransformToDevice;
                        // Same per-millimetre device scaling as in the A3 path, recomputed for
                        // every canvas.
                        double _dpiScaleX = m.M11;
                        double _dpiScaleY = m.M22;
                        _dpiScaleX = (_dpiScaleX * 96.0 / 25.4);
                        _dpiScaleY = (_dpiScaleY * 96.0 / 25.4);

                        //Copy the page info
                        newFixedPage.Tag = pageInfoFirst;

                        //Variable to check if is a skv
                        bool isSKV = false;
                        // Checked per canvas, so canvases on the same page can receive different
                        // margin sets.
                        if (childCanvas.Tag != null) {
                            if (childCanvas.Tag.ToString().Contains("SKV")) {
                                isSKV = true;
                            }
                        }

                        int pageNumber = i + 1; //default i+1 when there is no page info
                        //Use the page number from the page info when available
                        if (pageInfoFirst != null) {
                            // The page number stored in the page info decides the odd/even X
                            // margin, so parity follows the printed numbering rather than the
                            // position in the document. For example, PageNo 4 selects the even X
                            // margin.
                            pageNumber = (int)pageInfoFirst.PageNo;
                        }

                        //Fix the margins
                        Point tempPoint = CPrintSettingsManager.GetMargins(pageNumber, isSKV);
                        // Without rotation, the X margin is applied to the left and the Y margin
                        // to the top, both positive. With X = 3 and Y = 5 at a scale of 1, this
                        // gives Thickness(11.3, 18.9, 0, 0).
                        childCanvas.Margin = new Thickness(((tempPoint.X) * _dpiScaleX), (tempPoint.Y) * _dpiScaleY, 0, 0);
                        //Update layout
                        childCanvas.UpdateLayout();
                    }
                }
                // Returns a new document; the source pages have been emptied of their canvases.
                return fixedDocumentModified;
            }

            public static void SetColorFormat(ColorFormat colorFormat) {
                // The enum is stored as its integer value in text form.
                CPrintSettingsManager.GetRegistry().Write("ColorFormat", ((int)colorFormat).ToString());
            }

            public static ColorFormat GetColorFormat() {
                ModifyRegistry modifyRegistry = CPrintSettingsManager.GetRegistry();
                // int.Parse throws if the stored value is not numeric. An integer that matches no
                // defined member is still cast without error.
                return (ColorFormat)(int.Parse(modifyRegistry.Read("ColorFormat")));
            }

            /// <summary>
            /// Stores six values: one Y margin for each kind, paper and SKV, and separate odd and
            /// even X margins for each kind.
            /// </summary>
            public static void SetMargins(MarginsObject marginsObject) {
                //Fetch registry
                ModifyRegistry modifyRegistry = CPrintSettingsManager.GetRegistry();

                //Write config
                modifyRegistry.Write("YMarginsPaper", marginsObject.YMarginsPaper.ToString());
                // double.ToString uses the current culture, and GetMargins parses with
                // double.Parse in the current culture. A value written under one decimal separator
                // may fail to read under another.
                modifyRegistry.Write("YMarginsSKV", marginsObject.YMarginsSKV.ToString());

                modifyRegistry.Write("XMarginsPaperOdd", marginsObject.XMarginsPaperOdd.ToString());
                modifyRegistry.Write("XMarginsPaperEven", marginsObject.XMarginsPaperEven.ToString());

                modifyRegistry.Write("XMarginsSKVOdd", marginsObject.XMarginsSKVOdd.ToString());
                modifyRegistry.Write("XMarginsSKVEven", marginsObject.XMarginsSKVEven.ToString());
            }

            /// <summary>
            /// Reads all six values again on every call and throws if any of them cannot be parsed.
            /// The margin paths call it once per canvas through the overload below.
            /// </summary>
            public static MarginsObject GetMargins() {
                //Define return object
                MarginsObject returnObject = new MarginsObject();

                //Fetch registry
                ModifyRegistry modifyRegistry = CPrintSettingsManager.GetRegistry();

                //Get config
                returnObject.YMarginsPaper = double.Parse(modifyRegistry.Read("YMarginsPaper"));
                returnObject.YMarginsSKV = double.Parse(modifyRegistry.Read("YMarginsSKV"));

                returnObject.XMarginsPaperOdd = double.Parse(modifyRegistry.Read("XMarginsPaperOdd"));
                returnObject.XMarginsPaperEven = double.Parse(modifyRegistry.Read("XMarginsPaperEven"));

                returnObject.XMarginsSKVOdd = double.Parse(modifyRegistry.Read("XMarginsSKVOdd"));
                returnObject.XMarginsSKVEven = double.Parse(modifyRegistry.Read("XMarginsSKVEven"));

                //Return
                return returnObject;
            }

            /// <summary>
            /// Picks the Y margin by kind and the X margin by page parity. For example, page 3 with
            /// isSKV false returns (XMarginsPaperOdd, YMarginsPaper). Page 0 counts as even.
            /// </summary>
            public static Point GetMargins(int pageNumber, bool isSKV) {

                bool isEven = (pageNumber % 2 == 0);

                MarginsObject marginsObject = CPrintSettingsManager.GetMargins();

                Point returnValues = new Point(0, 0);

                if (isSKV) {
                    returnValues.Y = marginsObject.YMarginsSKV;
                    if (isEven) {
                        returnValues.X = marginsObject.XMarginsSKVEven;
                    } else {
                        returnValues.X = marginsObject.XMarginsSKVOdd;
                    }
                } else {
                    returnValues.Y = marginsObject.YMarginsPaper;
                    if (isEven) {
                        returnValues.X = marginsObject.XMarginsPaperEven;
                    } else {
                        returnValues.X = marginsObject.XMarginsPaperOdd;
                    }
                }

                return returnValues;
            }

            public static void SetMinorVariables(MinorVariablesObject minorVariablesObject) {
                //Fetch registry
                ModifyRegistry modifyRegistry = CPrintSettingsManager.GetRegistry();

                //Write config
                modifyRegistry.Write("Foresla_sida_istallet_for_blankett_pa_utskriftsmenyn", minorVariablesObject.Foresla_sida_istallet_for_blankett_pa_utskriftsmenyn.ToString());
                // bool.ToString writes "True" or "False", and bool.Parse in GetMinorVariables
                // accepts either case.
                modifyRegistry.Write("Skriv_ut_pa_A3", minorVariablesObject.Skriv_ut_pa_A3.ToString());
                modifyRegistry.Write("Anvand_skrivarens_installningar", minorVariablesObject.Anvand_skrivarens_installningar.ToString());
                modifyRegistry.Write("Manual_duplex", minorVariablesObject.Manual_duplex.ToString());
                modifyRegistry.Write("KombineraSetDuplex", minorVariablesObject.KombineraSetDuplex.ToString());
                modifyRegistry.Write("ForenkladUtskrift", minorVariablesObject.ForenkladUtskrift.ToString());
            }

            /// <summary>
            /// ApplySettings_MinorVariables and ApplySettings_Margins both call this to check
            /// Skriv_ut_pa_A3. Each call reads all six flags, and any missing or non-boolean value
            /// makes bool.Parse throw.
            /// </summary>
            public static MinorVariablesObject GetMinorVariables() {
                //Define return object
                MinorVariablesObject returnObject = new MinorVariablesObject();

                //Fetch registry
                ModifyRegistry modifyRegistry = CPrintSettingsManager.GetRegistry();

                //Get config
                returnObject.Foresla_sida_istallet_for_blankett_pa_utskriftsmenyn = bool.Parse(modifyRegistry.Read("Foresla_sida_istallet_for_blankett_pa_utskriftsmenyn"));
                returnObject.Skriv_ut_pa_A3 = bool.Parse(modifyRegistry.Read("Skriv_ut_pa_A3"));
                returnObject.Anvand_skrivarens_installningar = bool.Parse(modifyRegistry.Read("Anvand_skrivarens_installningar"));
                returnObject.Manual_duplex = bool.Parse(modifyRegistry.Read("Manual_duplex"));
                returnObject.KombineraSetDuplex = bool.Parse(modifyRegistry.Read("KombineraSetDuplex"));
                returnObject.ForenkladUtskrift = bool.Parse(modifyRegistry.Read("ForenkladUtskrift"));

                //Return
                return returnObject;
            }

            public static void SetPageDetails(PageDetailsObject pageDetailsObject) {
                //Fetch registry
                ModifyRegistry modifyRegistry = CPrintSettingsManager.GetRegistry();

                //Write config
                modifyRegistry.Write("A4_Orientering", ((int)pageDetailsObject.A4_Orientering).ToString());
                // Orientation and duplex are stored as the integer values of their enums, while
                // the tray value (Fack) is already an int.
                modifyRegistry.Write("A4_Duplex", ((int)pageDetailsObject.A4_Duplex).ToString());
                modifyRegistry.Write("A4_Fack", pageDetailsObject.A4_Fack.ToString());

                modifyRegistry.Write("A3_Orientering", ((int)pageDetailsObject.A3_Orientering).ToString());
                modifyRegistry.Write("A3_Duplex", ((int)pageDetailsObject.A3_Duplex).ToString());
                modifyRegistry.Write("A3_Fack", pageDetailsObject.A3_Fack.ToString());
            }

            public static PageDetailsObject GetPageDetails() {
                //Define return object
                PageDetailsObject returnObject = new PageDetailsObject();

                //Fetch registry
                ModifyRegistry modifyRegistry = CPrintSettingsManager.GetRegistry();

                //Get config
                returnObject.A4_Orientering = (PageDetailsObject.Orientering)int.Parse(modifyRegistry.Read("A4_Orientering"));
                // The A3 layout compares A3_Duplex against 0, so any nonzero stored value switches
                // pages 2 and 3 to the 270° arrangement. That code calls this method several times
                // per page, re-reading the registry each time.
                returnObject.A4_Duplex = (PageDetailsObject.Duplex)int.Parse(modifyRegistry.Read("A4_Duplex"));
                returnObject.A4_Fack = int.Parse(modifyRegistry.Read("A4_Fack"));

                returnObject.A3_Orientering = (PageDetailsObject.Orientering)int.Parse(modifyRegistry.Read("A3_Orientering"));
                returnObject.A3_Duplex = (PageDetailsObject.Duplex)int.Parse(modifyRegistry.Read("A3_Duplex"));
                returnObject.A3_Fack = int.Parse(modifyRegistry.Read("A3_Fack"));

                //Return
                return returnObject;
            }

            public static void SetTeckenSnittVariables(TeckenSnittObject teckensnittVariablesObject) {
                //Fetch registry
                ModifyRegistry modifyRegistry = CPrintSettingsManager.GetRegistry();

                // The field names begin with an underscore here, unlike the other setting groups.
                modifyRegistry.Write("_fetstil", teckensnittVariablesObject.isFetStil.ToString());
                modifyRegistry.Write("_kursiv", teckensnittVariablesObject.isKursiv.ToString());
                modifyRegistry.Write("_textstorlek", teckensnittVariablesObject.textSize.ToString());
            }

            public static TeckenSnittObject GetTeckenSnittVariables() {
                //Define return object
                TeckenSnittObject returnObject = new TeckenSnittObject();

                //Fetch registry
                ModifyRegistry modifyRegistry = CPrintSettingsManager.GetRegistry();
                returnObject.isFetStil = bool.Parse(modifyRegistry.Read("_fetstil"));
                returnObject.isKursiv = bool.Parse(modifyRegistry.Read("_kursiv"));
                // textSize must be stored as an integer, otherwise int.Parse throws.
                returnObject.textSize = int.Parse(modifyRegistry.Read("_textstorlek"));

                //Return
                return returnObject;
            }

            /* =============== Footnote handling =============== */
            public static void SetFootNoteVariables(FootNoteVariables footNoteVariables) {
                //Fetch registry
                ModifyRegistry modifyRegistry = CPrintSettingsManager.GetRegistry();

                //Write config
                modifyRegistry.Write("alignment", ((int)footNoteVariables.alignment).ToString());
                // The flags are written as "True" or "False" text, and alignment is written as the
                // integer value of its enum.
                modifyRegistry.Write("showVersion", footNoteVariables.showVersion.ToString());
                modifyRegistry.Write("showDate", footNoteVariables.showDate.ToString());
                modifyRegistry.Write("showClock", footNoteVariables.showClock.ToString());
                modifyRegistry.Write("showPageNr", footNoteVariables.showPageNr.ToString());
                modifyRegistry.Write("showLogotyp", footNoteVariables.showLogotyp.ToString());
                modifyRegistry.Write("skatteberakning", footNoteVariables.skatteberakning.ToString());
                modifyRegistry.Write("foljebrev", footNoteVariables.foljebrev.ToString());
                // The logo path and the three text lines are stored and read back as raw strings,
                // with no parsing.
                modifyRegistry.Write("logoPath", footNoteVariables.logoPath);
                modifyRegistry.Write("footNotetext1", footNoteVariables.text1);
                modifyRegistry.Write("footNotetext2", footNoteVariables.text2);
                modifyRegistry.Write("footNotetext3", footNoteVariables.text3);
            }

            public static FootNoteVariables GetFootNoteVariables() {
                //Define return object
                FootNoteVariables returnObject = new FootNoteVariables();

                //Fetch registry
                ModifyRegistry modifyRegistry = CPrintSettingsManager.GetRegistry();

                //Get config
                returnObject.alignment = (FootNoteVariables.TextAlignment)int.Parse(modifyRegistry.Read("alignment"));
                returnObject.showVersion = bool.Parse(modifyRegistry.Read("showVersion"));
                returnObject.showDate = bool.Parse(modifyRegistry.Read("showDate"));
                returnObject.showClock = bool.Parse(modifyRegistry.Read("showClock"));
                returnObject.showPageNr = bool.Parse(modifyRegistry.Read("showPageNr"));
                returnObject.showLogotyp = bool.Parse(modifyRegistry.Read("showLogotyp"));
                returnObject.skatteberakning = bool.Parse(modifyRegistry.Read("skatteberakning"));
                returnObject.foljebrev = bool.Parse(modifyRegistry.Read("foljebrev"));
                returnObject.logoPath = modifyRegistry.Read("logoPath");
                returnObject.text1 = modifyRegistry.Read("footNotetext1");
                returnObject.text2 = modifyRegistry.Read("footNotetext2");
                returnObject.text3 = modifyRegistry.Read("footNotetext3");

                //Return
                return returnObject;
            }
        }
    }
}
