/*
 * Holds the shared document state and worksheet UI plumbing of a WPF ribbon application. Static
 * fields keep the models, file name, dirty flag and main window, so every MainCore instance and
 * Instance share them. UI methods find controls and templates by name in the main window, so
 * SetMainWindow must run first. They build and read one nested shape: root tabs, then copy tabs
 * tagged with the copy number, then page tabs tagged formNo*1000 plus 5 per page. Many steps call
 * virtual hooks that do nothing or return defaults here, so a subclass does the real work. Nested
 * helpers store Berakningshjalp entries as table rows, evaluate left-to-right formulas, match
 * interval lists, snapshot control values and toggle a debug overlay.
 */
#pragma warning restore
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Input;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Data;
using Path = System.IO.Path;
using Polygon = System.Windows.Shapes.Polygon;
using ScreenTip = ActiproSoftware.Windows.Controls.Ribbon.Controls.ScreenTip;
using EventManager = CoreEventManager.EventManager;
using Dialogs = CoreSharedResources.Dialogs;
using System.IO;
using Microsoft.Win32;
using System.Diagnostics;
using System.Management;
using System.Windows.Threading;
using System.Windows.Documents;
using System.Windows.Interop;
using Neodynamic.WPF;

using CoreInfo;
using CoreFormMode;
using CoreFormModel;
using CoreTableModel;
using CoreSharedResources;
using CoreEventManager;
using CoreCommonTypes;
using CoreFileSerializer;
using CoreUtilities;
using CorePrintEngine;
using CoreWarningManager;

using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Calendar;
using ActiproSoftware.Windows.Controls.Editors;
using ActiproSoftware.Windows.Controls.Ribbon.UI;
using ActiproSoftware.Windows.Controls.Navigation;

namespace CoreMain
{
    public partial class MainCore
    {
        /// <summary>
        /// Pairs of form number and EnclNoInternal that are marked for printing. SetPrintForm keeps
        /// at most one entry per pair, and GetPrintForm looks them up. Unlike most state here it
        /// belongs to the instance, and the FormPrintList setter can replace the whole list.
        /// </summary>
        private List<KeyValuePair<Int64, Int64>> _formPrintList = new List<KeyValuePair<Int64, Int64>>();

        #region FixingTabItemFocusBugs

        /// <summary>
        /// True only while the static focus helper further down adds, focuses and removes its
        /// throwaway TextBox; it is set back to false right after, so at any other time it reads
        /// false.
        /// </summary>
        public static Boolean Internal_FixingTabItemFocusBugs = false;

        #endregion

        #region Static variables

        //Init
        static private SplashScreen splashScreen = null;
        /// <summary>
        /// Backing field of Instance. When nothing has been assigned, the getter creates a plain
        /// MainCore, so a subclass must assign Instance before the first read to have its overrides
        /// used by the static forwarders.
        /// </summary>
        static MainCore instance = null;
        /// <summary>
        /// Shared form mode; RecreateDocument applies the loaded AppData's FormMode to it through
        /// SetNewMode.
        /// </summary>
        static FormMode currentFormMode = new FormMode();
        /// <summary>
        /// Document models. The static constructor and ResetModel create fresh form, table and
        /// base-info models; RecreateDocument replaces all five from a loaded list.
        /// </summary>
        static FormModel _formModel;
        static TableModel _tableModel;
        static BasInfo _basInfo;
        /// <summary>
        /// _appData and _docSettings stay null until RecreateDocument or their setters assign them.
        /// The FileName setter writes into ApplicationRoot.AppData, which the AppData setter and
        /// RecreateDocument keep equal to this field.
        /// </summary>
        static AppData _appData;
        static DocSettings _docSettings;

        //Storing clicked Form
        static Int64 formNo;
        /// <summary>
        /// Position the user last worked in. pageNo holds a page tag as CreateGUIPage makes it
        /// (formNo*1000 plus 5 per page after the first), which SetupBerakningshjalpUIElements
        /// turns back into a page index. CreateGUIForm zeroes form, page and copy and keeps only
        /// the field.
        /// </summary>
        static Int64 pageNo;
        static Int64 fieldNo;
        static Int64 multNo;

        //Applicationwindow and filestorage
        protected static RibbonWindow mainWindow;
        /// <summary>
        /// Set by the public ShowDialog to the window it has just built, before that window is
        /// initialized and shown.
        /// </summary>
        static Window dialogWindow;
        /// <summary>
        /// Current document path, "" for a document without a file; SendFile tests FileName for ""
        /// to pick a name. Through the FileName setter every non-empty value is also kept in
        /// lastValidfileName.
        /// </summary>
        static String fileName = "";
        static String lastValidfileName;
        /// <summary>
        /// Per instance, unlike the static fields around it; the ApplicationPath setter copies each
        /// value to ApplicationRoot.ApplicationPath.
        /// </summary>
        private String applicationPath;

        /// <summary>
        /// Whether the form is in the "import directory" or the "document directory". 
        /// </summary>
        static Boolean isInFile = false;

        /// <summary>
        /// Whether or not main dialog is dirty with changes that have not yet been saved.
        /// </summary>
        static Boolean isDirty = false;

        /// <summary>
        /// Save button that the IsDirty setter updates: whenever it is set, each IsDirty assignment
        /// enables it if IsInFile is true and disables it otherwise.
        /// </summary>
        public static ActiproSoftware.Windows.Controls.Ribbon.Controls.Button ButtonSaveQAT = null;

        /// <summary>
        /// When true, UpdateZoom aligns the worksheet Viewbox to the left instead of the centre in
        /// the non-BREDD modes.
        /// </summary>
        static Boolean isOtherWindowOpen = false;

        /// <summary>
        /// Current state of the debug overlay. SetShowDebugInfo sets it before walking the
        /// controls, and HandleDebugInfoObject reads it to choose between stashing and restoring
        /// each control. wantsToShowDebugInfo is set by OnFormUnloaded when it switches the overlay
        /// off, recording that it had been on.
        /// </summary>
        public static Boolean showDebugInfo = false;
        public static Boolean wantsToShowDebugInfo = false;

        /// <summary>
        /// Per-instance values behind the PrintHelper, DatabaseConnection and IsDotNetFrameWork45
        /// properties.
        /// </summary>
        private XpsPrintHelper printHelper;
        public DatabaseConnectionEnum databaseconnection;
        private Boolean isDotNetFrameWork45;

        #endregion

        #region Static constructor

        /// <summary>
        /// Runs once before MainCore is first used and gives the form, table and base-info models
        /// fresh empty instances, so FormModel and TableModel are not null from the start.
        /// ResetModel repeats the same steps later.
        /// </summary>
        static MainCore()
        {
            //CoreFormModel Init
            _formModel = new FormModel();

            //CoreTableModel Init
            _tableModel = new TableModel();

            //BasInfo
            _basInfo = new BasInfo();

            //FileName
            fileName = "";

            isDirty = false;
        }

        #endregion

        #region Reset

        /// <summary>
        /// Starts an empty document by replacing the form, table and base-info models and clearing
        /// the file name. It writes the fields directly, so the FileName, BasInfo and IsDirty
        /// setters do not run: ApplicationRoot keeps the old file name and base info, and the save
        /// button's state is not refreshed. AppData, DocSettings and IsInFile are left as they are.
        /// </summary>
        public static void ResetModel()
        {
            //CoreFormModel Init
            _formModel = new FormModel();

            //CoreTableModel Init
            _tableModel = new TableModel();

            //BasInfo
            _basInfo = new BasInfo();

            //FileName
            fileName = "";

            isDirty = false;
        }

        #endregion

        #region Reflection methods (have to be here)
        //In here we define static reflection methods to avoid circular reference (between coreformmodel and corefileserializer)
        public static void Reflection_FileSerializerProgressChanged(double progress, String type)
        {
            // Forwards to the virtual FileSerializerProgressChanged of Instance. If no subclass
            // has assigned Instance, the getter creates a base MainCore whose handler does
            // nothing.
            Instance.FileSerializerProgressChanged(progress, type);
        }

        #endregion

        #region FileSerializer callback functionality

        /// <summary>
        /// FileSerializerProgressChanged. Called from the file serializer
        /// </summary>
        /// <param name="progress"></param>
        /// <param name="type"></param>
        public virtual void FileSerializerProgressChanged(double progress, String type)
        {
            
        }

        /// <summary>
        /// Handle open file callback
        /// </summary>
        /// <param name="fileName"></param>
        /// <param name="overrideLoadList"></param>
        /// <returns></returns>
        public virtual Boolean HandleOpenFile(String fileName, List<object> overrideLoadList = null)
        {
            // The base version loads nothing and reports success.
            return true;
        }

        #endregion

        #region UI helpers

        /// <summary>
        /// Get parent 
        /// </summary>
        /// <typeparam name="T">VisualType</typeparam>
        /// <param name="child">Child visual</param>
        /// <returns></returns>
        public static T GetParent<T>(Visual child) where T : Visual
        {
            // Starts at child itself, so a child that already is a T is returned unchanged.
            // Otherwise it climbs VisualTreeHelper parents until one is a T. It returns null when
            // the root is passed without a match, e.g. for a TextBox that has no Canvas above it
            // and T = Canvas.
            DependencyObject parent = child;

            while (parent != null)
            {
                if (parent is T) break;

                //No more Visual parents.   
                parent = VisualTreeHelper.GetParent(parent);
            }

            // parent is either null or a T here, so the as-cast never drops a match that was
            // found.
            return parent as T;
        }

        public void SetMainWindow(RibbonWindow aMainWindow)
        {
            // Must run before any method that looks controls or resources up by name, since they
            // all go through this static window, which every instance shares.
            mainWindow = aMainWindow;
        }

        public void SendFile(String programName, String fileNameType, String fileNameExtension, String dataPath)
        {
            // Serializes the current document to a temporary file and mails it. GetSaveList(false)
            // binds to the one-parameter overload, because C# prefers the candidate that needs no
            // omitted optional arguments; the base version returns null, so a subclass supplies
            // the list.
            List<object> saveList = GetSaveList(false);

            // Registry wrapper over HKEY_CURRENT_USER. Its SubKey is replaced by fileNameType
            // before the only read below, so the dataPath given here is not the key that is read.
            var settingsReg = new ModifyRegistry
            {
                BaseRegistryKey = Registry.CurrentUser,
                SubKey = dataPath
            };

            // This local fileName hides the static field. It starts as the per-process temporary
            // folder, and a name and the extension are appended to it.
            String fileName = GetTemporaryFileDirectory();
            
            // A document without a file takes its name from GetFileName applied to the registry
            // value "filNamnTyp", or "Företag" when that gives "".
            if (FileName == "")
            {
                settingsReg.SubKey = fileNameType;
                String filnamn = GetFileName(settingsReg.Read("filNamnTyp"));

                if (filnamn == "")
                    fileName += "\\Företag";
                else
                {
                    //Since the root element is used as filename, some chars must be removed to not confuse the system!
                    Regex reg = new Regex(String.Format("[{0}]", Regex.Escape(new String(Path.GetInvalidFileNameChars()))), RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);
                    // Strips every character that Path.GetInvalidFileNameChars lists, e.g. "A/B:C"
                    // becomes "ABC", so the value can serve as a file name.
                    filnamn = reg.Replace(filnamn, "");

                    fileName += "\\" + filnamn;
                }
            }
            else
            {
                // A document with a file keeps the last backslash-separated part of FileName with
                // the extension text taken out, e.g. "C:\docs\Report.ext" with ".ext" gives
                // "Report".
                String[] fileParts = FileName.Split(new[] { '\\' });
                fileName += "\\" + fileParts[fileParts.Length - 1].Replace(fileNameExtension, "");
            }

            // The extension is appended in both cases, so the temporary file always ends with
            // fileNameExtension.
            fileName += fileNameExtension;

            // The file is written before it is attached.
            FileSerializer.Serialize(fileName, saveList);

            List<String> attachmentFiles = new List<String>();

            attachmentFiles.Add(fileName);

            // Passes the single file to MapiMail.Send as the attachment list, with the program
            // name plus " Dokument" as first argument and ""/null for the next two.
            MapiMail.Send(programName + " Dokument", "", null, attachmentFiles);
        }

        public String GetTemporaryFileDirectory()
        {
            // The Documents folder (created if missing, as SpecialFolderOption.Create asks) plus a
            // constant subpath ending in "Temp" and the process id, so each running process gets
            // its own folder, e.g. process 4120 gives ...\Temp\Temp4120. Only the Documents folder
            // is created by this call.
            return Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create) + @"\BL\Temp\Temp" + Process.GetCurrentProcess().Id;
        }

        public ModifyRegistry GetRegistry(string settingsPath)
        {
            // Returns a new wrapper bound to HKEY_CURRENT_USER and settingsPath; nothing is read
            // or written until the caller uses it.
            var settingsReg = new ModifyRegistry
                {
                    BaseRegistryKey = Registry.CurrentUser,
                    SubKey = settingsPath
                };

            return settingsReg;
        }

        /// <summary>
        /// GetRegistryForSkickaKrashfil. Called when user wants to send a report.
        /// </summary>
        /// <returns></returns>
        public virtual ModifyRegistry GetRegistryForSkickaKrashfil()
        {
            // The base has no registry location and returns null, so callers of the base version
            // get null.
            return null;
        }

        #endregion

        #region Creating and deleting CoreFormModel Forms

        /// <summary>
        /// Returns the model form for this form and copy, creating it if missing. A new form gets
        /// the next EnclNoInternal of its series (last + 1, e.g. 3 when the series' last is 2),
        /// external number -1, an empty link and the model's Type. CreateTabItemToWorksheet then
        /// adds its tab; that hook does nothing in this base class.
        /// </summary>
        public virtual Form CreateForm(Int64 formNo, Int64 multNo, Boolean createParents = true, Boolean connectToFather = true)
        {
            Form returnvalue = null;

            if (FormModel.GetForm(formNo, multNo) == null)
            {
                Int64 serieno = ApplicationInfo.FormInfo.GetSerie(formNo);
                Int64 enclnointernal = FormModel.GetLastEnclNoInternal(serieno) + 1;
                Int64 enclnoexternal = -1;
                Int64 type = FormModel.Type;
                String link = "";

                returnvalue = CreateForm(formNo, multNo, enclnointernal, enclnoexternal, link, serieno, type);

                // Runs only after the model form exists, because the three-argument tab builder
                // reads copy numbers and page count from the model.
                CreateTabItemToWorksheet(formNo, multNo);
            }
            else
                returnvalue = FormModel.GetForm(formNo, multNo);

            return returnvalue;
        }

        /// <summary>
        /// Creates the model form with every identifying number given explicitly and marks the
        /// document as being in a file and dirty.
        /// </summary>
        public Form CreateForm(Int64 aFormNo, Int64 aMultNo, Int64 aEnclNoI, Int64 aEnclNoE, String aLink, Int64 aSerieNo, Int64 aType)
        {
            Form returnvalue = FormModel.CreateForm(aFormNo, aMultNo, aEnclNoI, aEnclNoE, aLink, aSerieNo, aType);

            // IsInFile must be set before IsDirty: the IsDirty setter enables the save button only
            // when IsInFile is already true.
            IsInFile = true;
            IsDirty = true;

            return returnvalue;
        }


        /// <summary>
        /// 
        /// </summary>
        /// <param name="formNo"></param>
        /// <param name="pageNo"></param>
        /// <param name="fieldNo"></param>
        /// <param name="multNo"></param>
        /// <returns>Is tabitem created</returns>
        public int ShowForm(Int64 formNo, Int64 pageNo, Int64 fieldNo, Int64 multNo)
        {
            // Copy number 0 stands for the first copy, so it becomes 1.
            if (multNo == 0)
            {
                multNo = 1;
            }

            // formNo 0 shows nothing; the method returns 1 in every case.
            if (formNo != 0)
            {
                Mouse.SetCursor(Cursors.Wait);
                
                //Create form in model
                Form tmpForm = CreateForm(formNo, multNo);

                // Page 0 stands for the form's first page, taken from the model form; if no form
                // came back, 0 goes on unchanged.
                if (pageNo == 0)
                {
                    if (tmpForm != null)
                    {
                        pageNo = tmpForm.GetFirstPageNo();
                    }
                }

                //Create form GUI
                CreateGUIForm(formNo, pageNo, fieldNo, multNo);

                //Highlight
                String formTabCtrl_ID = ApplicationInfo.FormInfo.GetTabCtrl_ID(formNo);
                // Finds the control that holds this form's copy tabs by its ID, then selects the
                // copy whose Name is the worksheet name and whose Tag equals multNo, and inside it
                // the page whose Tag equals pageNo. Both Tags must be boxed Int64 values for the
                // casts.
                TabControl tmpTabCtrl = (TabControl)mainWindow.FindName(formTabCtrl_ID);

                String worksheetName = ApplicationInfo.FormInfo.GetWorksheetName(formNo);
                foreach (TabItem item in tmpTabCtrl.Items)
                {
                    if (item.Name == worksheetName && (Int64)item.Tag == multNo)
                    {
                        //Select right page
                        foreach (TabItem pageItem in (item.Content as TabControl).Items)
                        {
                            if ((Int64)pageItem.Tag == pageNo)
                            {
                                pageItem.IsSelected = true;
                                break;
                            }
                        }
                        
                        item.IsSelected = true;
                        break;
                    }
                }
            }

            return 1;
        }

        /// <summary>
        /// Hook that the public ShowDialog runs after the window is built and before it is shown.
        /// </summary>
        public virtual void InitializeDialog(Window dialog, Int64 formNo)
        {
            
        }

        /// <summary>
        /// Hook that the public ShowDialog runs once ShowDialog returns (window closed) or straight
        /// after Show returns (window still open).
        /// </summary>
        public virtual void DeinitializeDialog(Window dialog, Int64 formNo)
        {
            
        }

        //Använder du denna i din app så måste du implementera InitializeDialog i din underklass.
        public void ShowDialog(Int64 formNo, Int64 multNo, Double aWidth = 0, Double aHeight = 0, DialogProperties aDlgType = DialogProperties.ShowDialog, DialogProperties aAddViewBox = DialogProperties.ViewBox_No, DialogProperties aCanResize = DialogProperties.Resize_No)
        {
            // Builds the window with page tag formNo*1000, which is the first page's tag. For
            // DialogProperties.Show, Show returns at once, so DeinitializeDialog runs while the
            // window is still open. Any aDlgType other than ShowDialog and Show builds and
            // initializes the window but never shows it.
            Window dialog = ShowDialog(formNo, formNo * 1000, multNo, aWidth, aHeight, aAddViewBox, aCanResize);
            // DialogWindow is set before InitializeDialog, so code in the hook can reach the new
            // window through it.
            DialogWindow = dialog;
            InitializeDialog(dialog, formNo); //InitializeDialog needs to be implemented by the user.

            if (aDlgType == DialogProperties.ShowDialog)
                dialog.ShowDialog();
            else if (aDlgType == DialogProperties.Show)
                dialog.Show();

            DeinitializeDialog(dialog, formNo); //DeinitializeDialog needs to be implemented by the user.
        }

        /// <summary>
        /// Builds the window without showing it. Forms of the dialog-form series get one tab per
        /// model copy in a local TabControl; other forms get the canvas loaded from the worksheet's
        /// page-1 template. ProcessDialogCtrl then receives the static fieldNo, as this overload
        /// takes no field number.
        /// </summary>
        private Window ShowDialog(Int64 formNo, Int64 pageNo, Int64 multNo, Double aWidth, Double aHeight, DialogProperties aAddViewBox = DialogProperties.ViewBox_No, DialogProperties aCanResize = DialogProperties.Resize_No)
        {
            Window dialog = new Window();
            Viewbox m_Viewbox = new Viewbox();
            TabControl tabControl = new TabControl();
            ScrollViewer m_ScrollViewer = new ScrollViewer();

            ContentControl cc = new ContentControl();

            // A set size is used only when width and height are both above 0; otherwise the window
            // takes the template canvas's size.
            Boolean allowViewbox = aWidth > 0 && aHeight > 0 ? true : false;
            bool addViewBox = aAddViewBox == DialogProperties.ViewBox_Yes ? true : false;
            bool allowResize = aCanResize == DialogProperties.Resize_Yes ? true : false;

            // GetSerie's number is cast by position to the private Serie enum, so DIALOGFORM
            // stands for the value 4.
            if ((Serie)ApplicationInfo.FormInfo.GetSerie(formNo) == Serie.DIALOGFORM)
            {
                String tmpWorksheetName = ApplicationInfo.FormInfo.GetWorksheetName(formNo);
                dialog.Title = ApplicationInfo.FormInfo.GetVisualFormName(tmpWorksheetName);

                // Walks copy numbers through the model's first/next chain until it returns 0; each
                // copy's tab starts at page tag formNo*1000 with field 0.
                for (Int64 multiNo = FormModel.GetFirstMultNo(formNo); multiNo != 0; multiNo = FormModel.GetNextMultNo(formNo, multiNo))
                {
                    CreateGUIMult(formNo, formNo * 1000, 0, multiNo, tabControl);
                }

                // SelectionChanged is a routed event, so page changes inside a copy reach this
                // handler as well as copy changes.
                tabControl.SelectionChanged += new SelectionChangedEventHandler(DLG_Form_Selection_Changed);
                m_Viewbox.Child = tabControl;
                m_ScrollViewer.Content = m_Viewbox;
                // With a single copy its tab header is collapsed; CreateGUIMult has selected it,
                // so its content still shows.
                if (tabControl.Items.Count == 1)
                    (tabControl.SelectedItem as TabItem).Visibility = Visibility.Collapsed;
            }
            else
            {
                //Create form in model
                CreateForm(formNo, multNo);

                //Create GUI for form (must match template id)
                Canvas sheetGUI = ((ControlTemplate)mainWindow.FindResource(ApplicationInfo.FormInfo.GetWorksheetName(formNo) + "_1")).LoadContent() as Canvas;

                // Window chrome: resizable only for Resize_Yes, a single border, not in the
                // taskbar and centred on the screen. The template resource named worksheet name
                // plus "_1" must exist for the lookup above.
                dialog.ResizeMode = allowResize ? ResizeMode.CanResize : ResizeMode.NoResize;
                dialog.WindowStyle = WindowStyle.SingleBorderWindow;
                dialog.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                dialog.ShowInTaskbar = false;

                // Example: 800 and 600 give an 800 by 600 window, while 800 with a height of 0
                // falls back to the canvas's Width and Height.
                dialog.Width = allowViewbox ? aWidth : sheetGUI.Width;
                dialog.Height = allowViewbox ? aHeight : sheetGUI.Height;

                // The template canvas goes into a ContentControl. With a set size it sits in a
                // ScrollViewer so overflow can scroll; otherwise the ContentControl is the
                // window's content directly.
                cc.Content = sheetGUI;
                if (allowViewbox)
                {
                    m_ScrollViewer.Content = cc;
                    dialog.Content = m_ScrollViewer;
                }
                else
                {
                    if (allowViewbox && addViewBox)
                    {
                        m_Viewbox.Child = cc;
                        m_ScrollViewer.Content = m_Viewbox;
                        dialog.Content = m_ScrollViewer;
                    }
                    else
                        dialog.Content = cc;
                }
            }

            // Owner ties the dialog to the main window, so it stays in front of it and is
            // minimized and closed along with it.
            dialog.Owner = mainWindow;

            // Lets a subclass fill the dialog's controls through CreateDialogCtrl; with the base
            // version a message says the dialog is not implemented.
            ProcessDialogCtrl(pageNo, fieldNo, multNo);

            return dialog;
        }

        //Sätter vy och dialogens innehåll i förhållande till aktuell blankett/blad vid blankettbyte i dialogen
        private void DLG_Form_Selection_Changed(object sender, SelectionChangedEventArgs e)
        {
            //Update special dialog attempt
            TabItem tabBundle = (sender as TabControl).SelectedItem as TabItem;
            // The copy tab's Tag is its copy number; the selected page tab of that copy carries
            // the page tag.
            Int64 bundMultNo = (Int64)tabBundle.Tag;
            tabBundle = (tabBundle.Content as TabControl).SelectedItem as TabItem;
            
            // No page is selected in that copy, so there is nothing to set up.
            if (tabBundle == null)
                return;

            Int64 thisMultNo = (Int64)tabBundle.Tag;
            // The page tag goes in as ProcessDialogCtrl's page number, the field as 0 and the copy
            // number as the copy.
            ProcessDialogCtrl(thisMultNo, 0, bundMultNo);
        }
        /// <summary>
        /// Shows a form in a named ContentControl outside the worksheet tabs: it makes sure the
        /// model form exists, then templates that control. It always returns 1.
        /// </summary>
        public int ShowAnyFormNavBar(Int64 formNo, Int64 pageNo, Int64 fieldNo, Int64 multNo, String contentCtrlName)
        {
            //Create form in model
            CreateForm(formNo, multNo);

            //Bind form to template
            BindAnyFormToTemplate(formNo, pageNo, multNo, contentCtrlName);

            return 1;
        }


        #endregion

        #region CoreGUIModel:ish Tools

        /// <summary>
        /// Applies the alignment to the Viewbox of every page of every copy on the active root tab.
        /// Each page's content must be the ScrollViewer holding a Viewbox that CreateGUIPage
        /// builds.
        /// </summary>
        public void SetWorksheetAlignment(HorizontalAlignment horizontalAlignment, VerticalAlignment verticalAlignment)
        {
            TabControl mainTabCtrl = GetActiveTabCtrl();
            if (mainTabCtrl == null)
                return;

            //Update all tabitems with multtabcontrols and worksheets on the first tabitem
            for (int i = 0; i < mainTabCtrl.Items.Count; i++)
            {
                TabItem ti0 = mainTabCtrl.Items[i] as TabItem;
                TabControl multTabCtrl = ti0.Content as TabControl;
                // Copies whose content is not a TabControl are skipped; this covers the
                // placeholder tab, whose content is a Grid.
                if (multTabCtrl != null)
                {
                    for (int j = 0; j < multTabCtrl.Items.Count; j++)
                    {
                        TabItem tabItemWorksheet = multTabCtrl.Items[j] as TabItem;
                        
                        Object ti0Content = ti0.Content;

                        Viewbox m_Viewbox = (tabItemWorksheet.Content as ScrollViewer).Content as Viewbox;
                        m_Viewbox.HorizontalAlignment = horizontalAlignment;
                        m_Viewbox.VerticalAlignment = verticalAlignment;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the control that holds the copy tabs of the selected root tab: either the root
        /// tab's content itself, or the second child when that content is a Grid. Returns null when
        /// no root tab is selected or the content fits neither shape.
        /// </summary>
        public TabControl GetActiveTabCtrl()
        {
            TabControl mainTabCtrl = mainWindow.FindName("mainTabCtrl") as TabControl;
            foreach (TabItem item in mainTabCtrl.Items)
            {
                if (item.IsSelected)
                {
                    Grid g = (item.Content as Grid);
                    
                     if(g != null)
                         return g.Children[1] as TabControl;
                     else
                         return item.Content as TabControl;
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the selected tabitem in a tabcontrol on the mainTabCtrl.
        /// </summary>
        /// <returns></returns>
        public TabItem GetRootTabItem()
        {
            // The result is a copy tab, whose Name is the worksheet name and whose Tag is the copy
            // number; CreateMult and DeleteMult read both. The result is null when nothing is
            // selected at some level.
            TabControl mainTabCtrl = mainWindow.FindName("mainTabCtrl") as TabControl;
            foreach (TabItem item in mainTabCtrl.Items)
            {
                if (item.IsSelected)
                {
                    TabControl tabControl = item.Content as TabControl;
                    if (tabControl == null)
                    {
                        Grid g = (item.Content as Grid);
                        if (g != null)
                        {
                            TabControl tabControlWithGrid = g.Children[1] as TabControl;
                            foreach (TabItem selectedItem in tabControlWithGrid.Items)
                            {
                                if (selectedItem.IsSelected)
                                    return selectedItem;
                            }
                        }
                    }
                    else
                    {
                        foreach (TabItem selectedItem in tabControl.Items)
                        {
                            if (selectedItem.IsSelected)
                            {
                                return selectedItem;
                            }
                        }
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Returns the selected tabitem in a tabcontrol on the selected tabitem in a tabcontrol on the mainTabCtrl.
        /// </summary>
        /// <returns></returns>
        public TabItem GetSubTabItem()
        {
            // Goes one level further than GetRootTabItem and returns the selected page tab of the
            // selected copy. Returns null when that copy's content is not a TabControl, as with
            // the placeholder tab.
            TabControl mainTabCtrl = mainWindow.FindName("mainTabCtrl") as TabControl;
            foreach (TabItem item in mainTabCtrl.Items)
            {
                if (item.IsSelected)
                {
                    TabControl tabControl = item.Content as TabControl;
                    if (tabControl == null)
                    {
                        System.Windows.Controls.Grid g = (item.Content as System.Windows.Controls.Grid);
                        if (g != null)
                        {
                            System.Windows.Controls.TabControl tabControlWithGrid = g.Children[1] as System.Windows.Controls.TabControl;
                            foreach (TabItem selectedItem in tabControlWithGrid.Items)
                            {
                                if (selectedItem.IsSelected)
                                {
                                    TabControl tabControlNext = selectedItem.Content as TabControl;
                                    if (tabControlNext != null)
                                    {
                                        foreach (TabItem nextSelectedItem in tabControlNext.Items)
                                        {
                                            if (nextSelectedItem.IsSelected)
                                                return nextSelectedItem;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (TabItem selectedItem in tabControl.Items)
                        {
                            if (selectedItem.IsSelected)
                            {
                                TabControl tabControlNext = selectedItem.Content as TabControl;
                                if (tabControlNext != null)
                                {
                                    foreach (TabItem nextSelectedItem in tabControlNext.Items)
                                    {
                                        if (nextSelectedItem.IsSelected)
                                            return nextSelectedItem;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Returns where a header text belongs if the tabs are already in ascending,
        /// case-insensitive order: the index of the first tab whose header sorts after
        /// tabItemName_1, or the count when none does. Example: headers "Alfa" and "Gamma" with new
        /// text "Beta" give 1. An equal header does not stop the search, so equal texts go after
        /// the existing ones.
        /// </summary>
        public virtual Int32 GetTabItemIndexPos(Int64 formNo, Int64 multNo, String tabItemName_1, TabControl tmpTabCtrl)
        {
            Int32 index = 0;
            TextBlock tmpTextBlock = new TextBlock();

            if (tmpTabCtrl.Items.Count > 0)
            {
                foreach (TabItem item in tmpTabCtrl.Items)
                {
                    // Headers must be null or a Grid whose first child is a TextBlock. A tab with
                    // a null header is compared using the previous header's text (or "" at the
                    // start), because tmpTextBlock is only replaced when a header exists.
                    if ((Grid)item.Header != null)
                        tmpTextBlock = ((Grid)item.Header).Children[0] as TextBlock;

                    String name = tmpTextBlock != null ? tmpTextBlock.Text : "";
                    if (String.Compare(tabItemName_1, name, true) < 0)
                    {
                        return index;
                    }

                    index++;
                }
            }

            return index;
        }

        #endregion

        #region CoreGUIModel:ish Methods

        /// <summary>
        /// Adds a new copy of the form whose copy tab is selected. The form is created in the model
        /// and made current, and a tab holding its page GUI is inserted in sorted position. A copy
        /// tab must be selected, because its Name gives the form number.
        /// </summary>
        public Form CreateMult()
        {
            TabControl mainTabCtrl = GetActiveTabCtrl();
            TabItem tmpTabItem_0 = GetRootTabItem();

            TextBlock tmpTextBlock = new TextBlock();
            tmpTextBlock.Margin = new Thickness(0, 0, 0, 0);
            tmpTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
            Grid g = new Grid();
            g.MouseEnter += new MouseEventHandler(TabItemToFormMouseEnter);

            Int64 tmpFormNo = ApplicationInfo.FormInfo.GetWorksheetNo(tmpTabItem_0.Name);
            // Example: with copies 1 and 2 the new copy is 3.
            Int64 tmpMultNo = FormModel.GetLastMultNo(tmpFormNo) + 1;

            Form tmpFormModel = CreateForm(tmpFormNo, tmpMultNo);
            if (tmpFormModel != null)
            {
                // The new form becomes the current form for navigation only if the model returned
                // one.
                EventManager.Instance.SetCurrentForm(tmpFormModel);
            }

            TabItem tmpTabItem = new TabItem();
            tmpTabItem.Background = new SolidColorBrush(Color.FromArgb(255, 210, 210, 210));

            String worksheetName = ApplicationInfo.FormInfo.GetWorksheetName(tmpFormNo);
            String worksheetFormName = ApplicationInfo.FormInfo.GetVisualFormName(worksheetName);
            
            tmpTextBlock.MaxWidth = 90;
            Int64 nbrOfMults = 0;
            Int64 firstFormMultNo = FormModel.GetFirstMultNo(tmpFormNo);

            // Copies are counted after the new one is created, so with two earlier copies the
            // header reads the name plus " - 3".
            while (firstFormMultNo != 0)
            {
                nbrOfMults++;
                firstFormMultNo = FormModel.GetNextMultNo(tmpFormNo, firstFormMultNo);
            }

            tmpTextBlock.Text = worksheetFormName + " - " + nbrOfMults;

            g.Children.Add(tmpTextBlock);

            tmpTabItem.Header = g;
            tmpTabItem.Name = worksheetName;
            tmpTabItem.Tag = tmpMultNo;
            // Page tabs start at the first page's tag, formNo*1000, with field 0.
            tmpTabItem.Content = CreateGUIPage(tmpFormNo, tmpFormNo * 1000, 0, tmpMultNo);

            // The position comes from the header text alone; formNo and multNo do not affect it.
            Int32 indexPos = GetTabItemIndexPos(tmpFormNo, tmpMultNo, tmpTextBlock.Text, mainTabCtrl);

            mainTabCtrl.Items.Insert(indexPos, tmpTabItem);

            // Removes the placeholder now that a real copy exists. When the copy control sits in a
            // Grid, its Parent is that Grid, the as-cast gives null and the placeholder check is
            // skipped.
            UpdateNothingAddedMessageOnTab(mainTabCtrl.Parent as TabItem);
            tmpTabItem.Focus();

            // Colours the new tab through the virtual status hook, which does nothing in this base
            // class.
            UpdateTabItemToWorksheetStatus(tmpFormNo, tmpMultNo);

            return tmpFormModel;
        }

        /// <summary>
        /// Deletes the selected copy through the virtual DeleteForm, removes its tab through the
        /// virtual DeleteTabItemToWorksheet (both do nothing here), and calls ShowWorksheetHandler
        /// when no visible copy tab is left.
        /// </summary>
        public void DeleteMult()
        {
            TabControl mainTabCtrl = GetActiveTabCtrl();
            TabItem tmpTabItem_0 = GetRootTabItem();

            Int64 tmpFormNo = ApplicationInfo.FormInfo.GetWorksheetNo(tmpTabItem_0.Name);
            Int64 tmpMultNo = (Int64)tmpTabItem_0.Tag;

            DeleteForm(tmpFormNo, tmpMultNo);

            //Handling hidden tab
            Boolean tabHidden = false;
            // Looks for any tab in the control that belongs to a hidden-tab form. Such a tab takes
            // one place of its own, so the thresholds below are one higher when it is present.
            foreach (TabItem item in mainTabCtrl.Items)
            {
                if (ApplicationInfo.FormInfo.IsTabHidden(ApplicationInfo.FormInfo.GetWorksheetNo(item.Name.ToString())))
                {
                    tabHidden = true;
                    break;
                }
            }

            if (tabHidden)
            {
                // Removal is attempted only while the control holds more than that single item.
                if (mainTabCtrl.Items.Count > 1)
                {
                    DeleteTabItemToWorksheet(tmpFormNo, tmpMultNo);
                }

                //Don't change the order between these 2
                if (mainTabCtrl.Items.Count == 1)
                {
                    // The count is read after the removal, so a control left with just the hidden
                    // tab hands over to ShowWorksheetHandler; it also relies on the override
                    // having taken the tab out.
                    ShowWorksheetHandler(tmpFormNo);
                }
            }
            else
            {
                if (mainTabCtrl.Items.Count >= 1)
                {
                    DeleteTabItemToWorksheet(tmpFormNo, tmpMultNo);
                }

                //Don't change the order between these 2
                if (mainTabCtrl.Items.Count == 0)
                {
                    // Without hidden tabs, a control left empty after the removal leads to
                    // ShowWorksheetHandler.
                    ShowWorksheetHandler(tmpFormNo);
                }
            }
        }


        /// <summary>
        /// Makes sure every model form on the same root tab as formNo has a copy tab, building
        /// missing ones with CreateGUIMult, then selects that root tab. Returns true if it built at
        /// least one tab. A tabIndex other than -1 sets the insert position of each tab built.
        /// </summary>
        public Boolean CreateGUIForm(Int64 formNo, Int64 pageNo, Int64 fieldNo, Int64 multNo, int tabIndex = -1)
        {
            TabControl mainTabCtrl = (TabControl)mainWindow.FindName("mainTabCtrl");
            // The background comes from the control's Tag, which must hold a Brush; any other Tag
            // value gives a null background.
            mainTabCtrl.Background = mainTabCtrl.Tag as System.Windows.Media.Brush;

            // Clears the stored form, page and copy numbers; FieldNo takes the requested field.
            this.FormNo = 0;
            this.PageNo = 0;
            this.MultNo = 0;
            this.FieldNo = fieldNo;

            // The root tab is found by a case-insensitive match of its Name with the form's main
            // tab ID. It must exist and hold its copy tabs directly as a TabControl, because both
            // are dereferenced below.
            String mainTabCtrl_ID = ApplicationInfo.FormInfo.GetMainTabCtrl_ID(formNo);
            TabItem formTabCtrl_TabItemRoot = null;
            foreach (TabItem tmpTabItem in mainTabCtrl.Items)
            {
                if (tmpTabItem.Name.ToUpper() == mainTabCtrl_ID.ToUpper())
                {
                    formTabCtrl_TabItemRoot = tmpTabItem;
                    break;
                }
            }

            
            TabControl formTabCtrl = formTabCtrl_TabItemRoot.Content as TabControl;
            // A model form belongs here when its tab control ID equals this control's Name.
            String modelSideTabCtrlName = formTabCtrl.Name;



            Boolean createTabItem = true;
            Boolean created = false;

            // Walks model forms in list order. A form that already has a tab (same worksheet Name
            // and copy Tag) is skipped, and the walk stops at the requested form and copy if it
            // already has one; otherwise missing tabs are built up to the end of the list.
            for (int i = 0; i < FormModel.Formlist.Count; i++)
            {
                CoreFormModel.Form tmpForm = FormModel.Formlist[i] as CoreFormModel.Form;

                String worksheetName = ApplicationInfo.FormInfo.GetWorksheetName(tmpForm.FormNo);
                String tabCtrl_ID = ApplicationInfo.FormInfo.GetTabCtrl_ID(tmpForm.FormNo);
                if (modelSideTabCtrlName == tabCtrl_ID)
                {
                    Int64 tmpMultNo = tmpForm.MultNo;
                    foreach (TabItem formTabCtrlTabItem in formTabCtrl.Items)
                    {
                        if (formTabCtrlTabItem.Name == worksheetName && (Int64)formTabCtrlTabItem.Tag == tmpMultNo)
                        {
                            createTabItem = false;
                            break;
                        }
                    }

                    if (createTabItem)
                    {
                        CreateGUIMult(tmpForm.FormNo, tmpForm.FormNo * 1000, 0, tmpForm.MultNo, formTabCtrl, tabIndex);
                        created = true;
                    }
                    else
                    {
                        if (tmpForm.FormNo == formNo && tmpForm.MultNo == multNo)
                        {
                            break;
                        }
                        else
                        {
                            // Reset so that the next form gets its own check.
                            createTabItem = true;
                            continue;
                        }
                    }
                }
            }

            // Selecting the root tab brings its copy tabs into view.
            formTabCtrl_TabItemRoot.IsSelected = true;

            return created;
        }

        /// <summary>
        /// Builds one copy tab and inserts it into tabCtrl: a Grid header holding a trimmed
        /// TextBlock, Name set to the worksheet name, Tag set to the copy number, and the page tabs
        /// as content. The new tab is selected and focused, and the placeholder check runs for
        /// tabCtrl's parent root tab.
        /// </summary>
        public void CreateGUIMult(Int64 formNo, Int64 pageNo, Int64 fieldNo, Int64 multNo, TabControl tabCtrl, int tabIndex = -1)
        {
            //Create a wrapper and populate the GUI from template above
            //Create page
            TabItem TabItem0 = new TabItem();

            TextBlock tmpTextBlock = new TextBlock();
            tmpTextBlock.Margin = new Thickness(0, 0, 0, 0);
            tmpTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
            Grid g = new Grid();
            // The header Grid carries the MouseEnter hook; DeleteTabItemsToWorksheet detaches that
            // handler from headers before it clears tabs.
            g.MouseEnter += new MouseEventHandler(TabItemToFormMouseEnter);

            TabItem0.Background = new SolidColorBrush(Color.FromArgb(255, 210, 210, 210));

            String wsName = ApplicationInfo.FormInfo.GetWorksheetName(formNo);

            String wsFormName = ApplicationInfo.FormInfo.GetVisualFormName(wsName);
            
            // Tabs of the dialog-form series show only their copy number as header.
            Boolean isReportSheet = ((Serie)ApplicationInfo.FormInfo.GetSerie(formNo)) == Serie.DIALOGFORM;

            tmpTextBlock.MaxWidth = 90;
            Int64 nbrOfMults = 0;
            // Counts every copy of the form in the model, not this copy's position.
            for (Int64 tmpMultNo = FormModel.GetFirstMultNo(formNo); tmpMultNo != 0; tmpMultNo = FormModel.GetNextMultNo(formNo, tmpMultNo))
            {
                nbrOfMults++;
            }

            // Other forms show the plain name when there is one copy, and otherwise the name plus
            // the total count, e.g. "Name - 3" on the tab of any copy while the form has three.
            if (isReportSheet)
                tmpTextBlock.Text = multNo.ToString();
            else
                tmpTextBlock.Text = nbrOfMults == 1 ? wsFormName : wsFormName + " - " + nbrOfMults;

            g.Children.Add(tmpTextBlock);

            TabItem0.Header = g;
            TabItem0.Name = wsName;
            // The Tag is the copy number for every series.
            TabItem0.Tag = multNo;
            TabItem0.Content = CreateGUIPage(formNo, pageNo, fieldNo, multNo);

            //Report sheet should be hidden
            if (ApplicationInfo.FormInfo.IsTabHidden(formNo))
            {
                // Forms with a hidden tab keep the tab in the control, with its header collapsed.
                TabItem0.Visibility = Visibility.Collapsed;
            }


            //Find place to embed tabItem
            Int32 indexPos = GetTabItemIndexPos(formNo, multNo, tmpTextBlock.Text, tabCtrl);
            // An explicit tabIndex replaces the sorted position; it must lie between 0 and Count,
            // or Insert throws.
            if (tabIndex != -1)
                indexPos = tabIndex;

            //Merging 2 tab item GUIs together to one GUI (main Guis and forms)
            tabCtrl.Items.Insert(indexPos, TabItem0);
            tabCtrl.SelectedIndex = indexPos;
            UpdateNothingAddedMessageOnTab(tabCtrl.Parent as TabItem);
            TabItem0.Focus();
        }

        /// <summary>
        /// Builds the page tabs of one copy. Each page is a ScrollViewer holding a Viewbox, holding
        /// a Canvas the size of the page-1 template, whose first child is a ContentControl.
        /// BindFormToTemplate then gives that ContentControl the page's own template; zoom,
        /// alignment, binding and debug code all cast along exactly this chain.
        /// </summary>
        public TabControl CreateGUIPage(Int64 formNo, Int64 pageNo, Int64 fieldNo, Int64 multNo)
        {
            TabControl TabCtrl_Pages = new TabControl();

            // The page count comes from the model's first copy, or is 1 when the form has no copy.
            Int64 deltaForPages = GetFormNoOfPages(formNo);

            String templateName = ApplicationInfo.FormInfo.GetWorksheetName(formNo) + "_1";

            // The page-1 template is loaded only to read its canvas size, which is then used for
            // every page.
            Canvas sheetGuiTemplate = ((ControlTemplate)mainWindow.FindResource(templateName)).LoadContent() as Canvas;

            for (int iPage = 1; iPage <= deltaForPages; iPage++)
            {
                ContentControl ContentCtrl_Page = new ContentControl();
                ScrollViewer scrollViewer = new ScrollViewer();
                scrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                scrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;

                //Create page
                TabItem TabItem0 = new TabItem();

                Viewbox viewbox = new Viewbox();

                Canvas cc = new Canvas();
                cc.Width = sheetGuiTemplate.Width;
                cc.Height = sheetGuiTemplate.Height;

                // The ContentControl must stay child 0, because BindFormToTemplate reaches it as
                // Children[0].
                cc.Children.Add(ContentCtrl_Page);

                viewbox.Child = cc;
                scrollViewer.Content = viewbox;

                TabItem0.Content = scrollViewer;

                TabItem0.FontWeight = FontWeights.Normal;

                TabItem0.Name = ApplicationInfo.FormInfo.GetWorksheetName(formNo);
                // Page tag formNo*1000 + 5*(page-1), e.g. form 12 page 3 gives (12000000 +
                // 10000)/1000 = 12010; GetPageNo turns 12010 back into 3. Each page is bound with
                // this tag, not with the pageNo argument.
                TabItem0.Tag = (formNo * 1000000 + (iPage - 1) * 5000) / 1000;

                // Single-page forms collapse the page header; the page content still shows.
                if (deltaForPages > 1)
                {
                    TabItem0.Header = ApplicationInfo.FormInfo.GetPageName(formNo, iPage);
                }
                else
                {
                    TabItem0.Visibility = Visibility.Collapsed;
                }

                TabItem0.Background = new SolidColorBrush(Color.FromArgb(255, 210, 210, 210));

                // Both hooks run per page, so the border hook receives the same page TabControl
                // once for each page.
                SetupWorksheetBackgroundBrush(scrollViewer);

                SetupWorksheetBorderBrush(TabCtrl_Pages);

                //Bind page
                BindFormToTemplate(formNo, (Int64)TabItem0.Tag, fieldNo, multNo, TabItem0);

                //Work on all pages
                TabCtrl_Pages.Items.Add(TabItem0);
            }

            return TabCtrl_Pages;
        }

        /// <summary>
        /// Keeps a placeholder page in a root tab's copy control. Any existing
        /// "NothingAddedMessageTab" is removed; when the root tab is selected and has no visible
        /// copy, a new one is added and selected, showing the lines of the copy control's Uid.
        /// Adding it also resets the main GUI to the state with no form shown.
        /// </summary>
        public void UpdateNothingAddedMessageOnTab(TabItem tabItem)
        {
            if (tabItem == null)
                return;

            //Find and remove existing
            TabControl tMul;
            // The root tab's content is either the copy TabControl or a Grid holding it as second
            // child, as in GetActiveTabCtrl.
            TabControl pMult = tabItem.Content as TabControl;
            if (pMult != null)
            {
                tMul = pMult;
                for (int a = 0; a < tMul.Items.Count; a++)
                {
                    TabItem tmpItem = tMul.Items[a] as TabItem;

                    // At most one placeholder exists, so the loop stops once it has removed one.
                    if (tmpItem.Name == "NothingAddedMessageTab")
                    {
                        tMul.Items.Remove(tmpItem);
                        break;
                    }
                }
            }
            else
            {
                System.Windows.Controls.Grid g = (tabItem.Content as System.Windows.Controls.Grid);
                tMul = g.Children[1] as TabControl;
                for (int a = 0; a < tMul.Items.Count; a++)
                {
                    TabItem tmpItem = tMul.Items[a] as TabItem;

                    if (tmpItem.Name == "NothingAddedMessageTab")
                    {
                        tMul.Items.Remove(tmpItem);
                        break;
                    }
                }
            }

            //Only add if count == 0                    
            if (tabItem.IsSelected)
            {
                // Counts as having no visible copy when the control has no items, when its single
                // item belongs to a hidden-tab form, or when it has exactly twelve items and the
                // ninth belongs to a hidden-tab form.
                if (tMul.Items.Count == 0 || (tMul.Items.Count == 1 && ApplicationInfo.FormInfo.IsTabHidden(ApplicationInfo.FormInfo.GetWorksheetNo((tMul.Items[0] as TabItem).Name.ToString()))) || (tMul.Items.Count == 12 && ApplicationInfo.FormInfo.IsTabHidden(ApplicationInfo.FormInfo.GetWorksheetNo((tMul.Items[8] as TabItem).Name.ToString()))))
                {
                    Grid tmpGrid = new Grid();
                    tmpGrid.VerticalAlignment = VerticalAlignment.Center;

                    // A one-column grid with three rows. The lines are the copy control's Uid
                    // split at '#', one per row, e.g. "A#B" gives the lines "A" and "B".
                    ColumnDefinition cd1 = new ColumnDefinition();
                    tmpGrid.ColumnDefinitions.Add(cd1);

                    RowDefinition rd1 = new RowDefinition();
                    RowDefinition rd2 = new RowDefinition();
                    RowDefinition rd3 = new RowDefinition();
                    tmpGrid.RowDefinitions.Add(rd1);
                    tmpGrid.RowDefinitions.Add(rd2);
                    tmpGrid.RowDefinitions.Add(rd3);

                    //split
                    string[] Text = tMul.Uid.ToString().Split(new Char[] { '#' });

                    //Fyll
                    for (int n = 0; n < Text.Length; n++)
                    {
                        TextBlock t1 = new TextBlock();
                        t1.Text = Text[n].ToString();
                        t1.FontSize = 20;
                        t1.FontFamily = new FontFamily("Arial");
                        t1.HorizontalAlignment = HorizontalAlignment.Center;
                        t1.VerticalAlignment = VerticalAlignment.Center;

                        Grid.SetColumn(t1, 0);
                        Grid.SetRow(t1, n);

                        tmpGrid.Children.Add(t1);
                    }
                    
                    TabItem tmpTabItem = new TabItem();
                    tmpTabItem.Content = tmpGrid;
                    tmpTabItem.Name = "NothingAddedMessageTab";
                    // The placeholder's header is collapsed; since it is selected, its content
                    // still fills the page area.
                    tmpTabItem.Visibility = Visibility.Collapsed;

                    tMul.Items.Add(tmpTabItem);
                    tMul.SelectedIndex = tMul.Items.IndexOf(tmpTabItem);

                    //Update GUI (new) and reset resubmission and regarding info
                    UpdateGUI(0, 0);
                    UpdateContextPanelLabel(0, 0);
                    ShowScaleSlider(false);
                    ResetLastFormLoaded();

                    Form temp = new Form();

                    Int32 n_pindex = (tabItem.Parent as TabControl).Items.IndexOf(tabItem);

                    temp.FormNo = Int64.MaxValue - n_pindex;

                    // Once the placeholder grid is loaded, keyboard focus is moved through it by
                    // the static focus helper.
                    tmpGrid.Loaded += new RoutedEventHandler(NothingAddedGrid_Loaded);
                }
            }
        }


        /// <summary>
        /// Hook called when the placeholder is shown; the base does nothing.
        /// </summary>
        public virtual void ResetLastFormLoaded()
        {
        }

        void NothingAddedGrid_Loaded(object sender, RoutedEventArgs e)
        {
            FixTabItemFocusBugs(sender);
        }

        /// <summary>
        /// Moves keyboard focus into a throwaway TextBox added to the given Canvas or Grid and
        /// removes it again, so focus leaves the control that held it. The element's type must be
        /// exactly Canvas or Grid, or there is no collection to add to. The public flag above is
        /// true only for the duration.
        /// </summary>
        public static void FixTabItemFocusBugs(object element)
        {
            UIElementCollection items = null;
            if (element.GetType() == typeof(Canvas))
                items = (element as Canvas).Children;

            if (element.GetType() == typeof(Grid))
                items = (element as Grid).Children;

            Internal_FixingTabItemFocusBugs = true;
            
            TextBox tb = new TextBox();
            items.Add(tb);
            tb.Focus();
            Keyboard.Focus(tb);
            items.Remove(tb);

            Internal_FixingTabItemFocusBugs = false;
        }

        /// <summary>
        /// Unmarks every tab of the control with normal weight and gray text.
        /// </summary>
        public void ResetForegroundColor(TabControl tabControl)
        {
            foreach (TabItem item in tabControl.Items)
            {
                item.FontWeight = FontWeights.Normal;
                item.Foreground = Brushes.Gray;
            }
        }

        /// <summary>
        /// Turns a page tag into a 1-based page index: (tag - formNo*1000)/5 + 1, e.g. form 12 with
        /// tag 12010 gives 10/5 + 1 = 3. A tag equal to formNo*1000 gives 1, and integer division
        /// drops remainders, so 12012 also gives 3.
        /// </summary>
        public Int64 GetPageNo(Int64 aFormNo, Int64 aPageNo)
        {
            Int64 startNoForForm = aFormNo * 1000;
            Int64 deltaForPages = aPageNo - startNoForForm;
            if (deltaForPages > 0)
            {
                deltaForPages = (deltaForPages / 5) + 1;
            }
            else
            {
                deltaForPages++;
            }

            return deltaForPages;
        }
        
        /// <summary>
        /// Reads the page count of the form from its first copy in the model; when the form has no
        /// copy yet it returns 1, so one page tab is still built.
        /// </summary>
        public Int64 GetFormNoOfPages(Int64 formNo)
        {
            Form form = FormModel.GetForm(formNo, FormModel.GetFirstMultNo(formNo));
            if (form != null)
            {
                return form.NoOfPages;
            }
            return 1;
        }

        /// <summary>
        /// Finds the form number that a ribbon button, popup button or tree item stands for, from
        /// the worksheet name it carries. Types are matched exactly, so subclasses and any other
        /// sender give 0.
        /// </summary>
        public Int64 ExtractFormNoFromSender(object sender)
        {
            string pName = "";
            Int64 formNo = 0;

            if (sender.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Button))
            {
                ActiproSoftware.Windows.Controls.Ribbon.Controls.Button tmpCtrl = sender as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;

                pName = tmpCtrl.Name;
                // A ribbon button whose Name is empty or lacks "P_" takes the worksheet name from
                // its Tag, trimmed.
                if (pName == "" || !pName.Contains("P_"))
                {
                    pName = tmpCtrl.Tag.ToString().Trim();
                }

                //Forminfo
                formNo = ApplicationInfo.FormInfo.GetWorksheetNo(pName);
            }
            else if (sender.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton))
            {
                formNo = ApplicationInfo.FormInfo.GetWorksheetNo((sender as FrameworkElement).Tag.ToString().Trim());
            }
            else if (sender.GetType() == typeof(TreeViewItem))
            {
                TreeViewItem tmpCtrl = sender as TreeViewItem;
                // A tree item without a Tag gives 0.
                if (tmpCtrl.Tag != null)
                    formNo = ApplicationInfo.FormInfo.GetWorksheetNo(tmpCtrl.Tag.ToString());
            }

            return formNo;
        }

        #endregion

        #region Creating and deleting tabitems (on worksheets)

        /// <summary>
        /// Builds a copy tab for one form copy and inserts it in sorted position into the
        /// TabControl named control; an override of the two-argument hook can call it. Unlike
        /// CreateGUIMult, it numbers the header by the copy's position and neither selects nor
        /// focuses the new tab.
        /// </summary>
        public void CreateTabItemToWorksheet(Int64 formNo, Int64 multNo, String control)
        {
            TabControl tabItemControl = mainWindow.FindName(control) as TabControl;

            TabItem TabItem0 = new TabItem();

            TextBlock tmpTextBlock = new TextBlock();
            tmpTextBlock.Margin = new Thickness(0, 0, 0, 0);
            tmpTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
            Grid g = new Grid();
            g.MouseEnter += new MouseEventHandler(TabItemToFormMouseEnter);

            TabItem0.Background = new SolidColorBrush(Color.FromArgb(255, 210, 210, 210));

            String wsName = ApplicationInfo.FormInfo.GetWorksheetName(formNo);

            String wsFormName = ApplicationInfo.FormInfo.GetVisualFormName(wsName);


            tmpTextBlock.MaxWidth = 90;
            // Header numbering: a single copy gets the plain name; otherwise the copy's 1-based
            // position among the copies is shown from 2 on. Example: with copies 1, 4 and 7,
            // multNo 4 is at position 2 and reads "Name - 2", while multNo 1 gets the plain name.
            Int64 lastMultNo = FormModel.GetLastMultNo(formNo);
            Int64 tmpMultNo = FormModel.GetFirstMultNo(formNo);
            if (lastMultNo != tmpMultNo)
            {
                Int32 nbrOfMults = 1;
                while (tmpMultNo != 0)
                {
                    if (tmpMultNo == multNo)
                    {
                        wsFormName = nbrOfMults > 1 ? wsFormName + " - " + nbrOfMults : wsFormName;
                        break;
                    }
                    nbrOfMults++;
                    tmpMultNo = FormModel.GetNextMultNo(formNo, tmpMultNo);
                }
            }

            tmpTextBlock.Text = wsFormName;

            g.Children.Add(tmpTextBlock);

            TabItem0.Header = g;
            TabItem0.Name = wsName;
            TabItem0.Tag = multNo;
            // Page tabs start at the first page's tag, formNo*1000, with field 0.
            TabItem0.Content = CreateGUIPage(formNo, formNo * 1000, 0, multNo);

            //Report sheet should be hidden
            if (ApplicationInfo.FormInfo.IsTabHidden(formNo))
            {
                TabItem0.Visibility = Visibility.Collapsed;
            }

            //Find place to embed tabItem
            Int32 indexPos = GetTabItemIndexPos(formNo, multNo, wsFormName, tabItemControl);

            tabItemControl.Items.Insert(indexPos, TabItem0);

            //Safety feature, so there always is something in gui
            UpdateNothingAddedMessageOnTab(tabItemControl.Parent as TabItem);
        }

        /// <summary>
        /// Removes one copy's tab from the named control and renumbers that form's remaining
        /// headers. Tabs are matched by the worksheet number of their Name and by a boxed Int64
        /// Tag.
        /// </summary>
        public void DeleteTabItemToWorksheet(Int64 formNo, Int64 aMultNo, String control)
        {
            TabControl tabItemControl = mainWindow.FindName(control) as TabControl;

            foreach (TabItem TabItem0 in tabItemControl.Items)
            {
                if (ApplicationInfo.FormInfo.GetWorksheetNo(TabItem0.Name) == formNo && (Int64)TabItem0.Tag == aMultNo)
                {
                    // The loop breaks right after the removal, since continuing a foreach over a
                    // changed ItemCollection throws.
                    tabItemControl.Items.Remove(TabItem0);
                    UpdateTabItemCtrlMults(formNo, control);
                    break;
                }
            }
        }

        /// <summary>
        /// Rewrites the headers of a form's tabs in visual order: the first gets the plain name,
        /// the next "Name - 2", and so on. For example, after the second of three copies is
        /// deleted, the former third becomes "Name - 2". Every matching tab must have a Grid header
        /// whose first child is a TextBlock.
        /// </summary>
        public void UpdateTabItemCtrlMults(Int64 formNo, String control)
        {
            String wsName = ApplicationInfo.FormInfo.GetWorksheetName(formNo);
            String wsFormName = ApplicationInfo.FormInfo.GetVisualFormName(wsName);

            TabControl tabItemControl = mainWindow.FindName(control) as TabControl;

            Int32 indx = 1;
            foreach (TabItem TabItem0 in tabItemControl.Items)
            {
                if (ApplicationInfo.FormInfo.GetWorksheetNo(TabItem0.Name) == formNo)
                {
                    ((TabItem0.Header as Grid).Children[0] as TextBlock).Text = indx == 1 ? wsFormName : wsFormName + " - " + indx;
                    indx++;
                }
            }
        }

        /// <summary>
        /// Sets one copy tab's header to GetTabItemToWorksheetText; the base version returns "",
        /// which blanks the header.
        /// </summary>
        public void UpdateTabItemToWorksheetText(Int64 formNo, Int64 aMultNo, String control)
        {
            //Typecast control name to tabcontrol
            TabControl tabItemControl = mainWindow.FindName(control) as TabControl;

            //Update text
            foreach (TabItem item in tabItemControl.Items)
            {
                if (item.Header != null)
                {
                    // This is read for every tab with a header before the match test, so every
                    // header in the control must be a Grid whose first child is a TextBlock.
                    TextBlock tmpTextBlock = ((item.Header as Grid).Children[0] as TextBlock);

                    if (ApplicationInfo.FormInfo.GetWorksheetNo(item.Name) == formNo && (Int64)item.Tag == aMultNo)
                    {
                        //Create correct text
                        String formText = GetTabItemToWorksheetText(formNo, aMultNo);

                        tmpTextBlock.Text = formText;
                        break;
                    }
                }
            }
        }

        public void UpdateColorOnButtonToWorksheet(Int64 formNo, Int64 aMultNo, String control)
        {
            // Highlights one copy's button in the named StackPanel with bold text and the list
            // mouse-over brush. Every child must be a Button whose Tag parses as Int64, because
            // the cast and the parse run before the name test.
            System.Collections.IEnumerator iterator = (mainWindow.FindName(control) as StackPanel).Children.GetEnumerator();
            String formNoText = ApplicationInfo.FormInfo.GetWorksheetName(formNo);
            while (iterator.MoveNext())
            {
                Button item = ((Button)iterator.Current);
                Int64 aMultNotmp = Int64.Parse(item.Tag.ToString());
                if (item.Name == formNoText && aMultNotmp == aMultNo)
                {
                    item.FontWeight = FontWeights.Bold;
                    item.Foreground = GetDefaultListItemMouseOverBrush();
                    break;
                }
            }
        }

        /// <summary>
        /// Colours one copy tab. It first gets the finished colour or the default tab colour that
        /// new tabs get, and the warning level then takes over. ERROR and WARNING colours win over
        /// finished; NONE keeps a finished form's colour and sets the default on an unfinished one.
        /// Without a WarningManager only the finished state counts.
        /// </summary>
        public void UpdateTabItemToWorksheetStatus(Int64 formNo, Int64 aMultNo, String control)
        {
            TabControl tabItemControl = mainWindow.FindName(control) as TabControl;
            String formNoText = ApplicationInfo.FormInfo.GetWorksheetName(formNo);

            foreach (TabItem item in tabItemControl.Items)
            {
                // Tabs without a Tag count as copy 0.
                Int64 aMultNotmp = item.Tag != null ? Int64.Parse(item.Tag.ToString()) : 0;
                if (item.Name == formNoText && aMultNotmp == aMultNo)
                {
                    Form form = FormModel.GetForm(formNo, aMultNo);
                    if (form != null)
                    {
                        if (form.Finished)
                        {
                            item.Background = new SolidColorBrush(Color.FromArgb(255, 0, 159, 13));
                        }
                        else
                        {
                            item.Background = new SolidColorBrush(Color.FromArgb(255, 210, 210, 210));
                        }

                        if (WarningManager.Instance == null)
                            break;

                        WarningManager.FormWarningType level = WarningManager.Instance.GetWarningType(form.FormNo, form.MultNo);
                        if (level == WarningManager.FormWarningType.NONE && !form.Finished)
                        {
                            item.Background = new SolidColorBrush(Color.FromArgb(255, 210, 210, 210));
                            break;
                        }
                        else if (level == WarningManager.FormWarningType.ERROR)
                        {
                            item.Background = new SolidColorBrush(Color.FromArgb(255, 194, 64, 58));
                            break;
                        }
                        else if (level == WarningManager.FormWarningType.WARNING)
                        {
                            item.Background = new SolidColorBrush(Color.FromArgb(255, 250, 198, 28));
                            break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rebuilds the root StackPanel's children as the named panels in the order given. Clearing
        /// first detaches panels whose parent is the root, since a panel can have only one parent.
        /// </summary>
        public void ChangeButtonToWorksheetOrder(String rootCtrl, String[] stackPanelOrder)
        {
            System.Windows.Controls.StackPanel stackPanelRoot = mainWindow.FindName(rootCtrl) as System.Windows.Controls.StackPanel;
            stackPanelRoot.Children.Clear();


            foreach (String stackPanelName in stackPanelOrder)
            {
                System.Windows.Controls.StackPanel tmpBtnRoot = mainWindow.FindName(stackPanelName) as System.Windows.Controls.StackPanel;
                stackPanelRoot.Children.Add(tmpBtnRoot);
            }
        }

        /// <summary>
        /// StartScreen collapses every root tab header. Normal collapses START, GENERAL and NOTE
        /// and lets IsRootTabHidden decide for the others.
        /// </summary>
        public void SetupTabItemsVisibility(TabItemsSetup type)
        {
            TabControl mainTabCtrl = mainWindow.FindName("mainTabCtrl") as TabControl;
            for (int i = 0; i < mainTabCtrl.Items.Count; i++)
            {
                TabItem tmpTabItem = mainTabCtrl.Items[i] as TabItem;
                if (type == TabItemsSetup.StartScreen)
                {
                    tmpTabItem.Visibility = Visibility.Collapsed;
                }
                else if (type == TabItemsSetup.Normal)
                {
                    if (tmpTabItem.Name.ToString() == "START" || tmpTabItem.Name.ToString() == "GENERAL" || tmpTabItem.Name.ToString() == "NOTE")
                    {
                        tmpTabItem.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        tmpTabItem.Visibility = CoreInfo.ApplicationInfo.FormInfo.IsRootTabHidden(tmpTabItem.Name.ToString()) ? Visibility.Collapsed : Visibility.Visible;
                    }
                }
            }
        }

        /// <summary>
        /// Sets the visibility of the first root tab whose Name matches exactly; a name that
        /// matches no tab changes nothing.
        /// </summary>
        public void SetupTabItemVisibility(String tabName, Visibility visibility)
        {
            TabControl mainTabCtrl = mainWindow.FindName("mainTabCtrl") as TabControl;
            for (int i = 0; i < mainTabCtrl.Items.Count; i++)
            {
                TabItem tmpTabItem = mainTabCtrl.Items[i] as TabItem;
                if (tmpTabItem.Name == tabName)
                {
                    tmpTabItem.Visibility = visibility;
                    break;
                }
            }
        }

        /// <summary>
        /// Shows the start page in the first tab of "start_tab": a WebBrowser at url when
        /// ShowInternetPage allows it, otherwise the "P_BAKGRUND_1" template. It does nothing while
        /// that tab already has content. RecreateTabItemsToWorksheet empties the tab, so the start
        /// page is built again after a document was open. Form tabs are cleared and all root tab
        /// headers collapsed.
        /// </summary>
        public void InitWebBrowser(String url)
        {
            TabControl m_mainTabCtrl = (mainWindow.FindName("mainTabCtrl") as TabControl);

            TabControl b_mainTabCtrl = mainWindow.FindName("start_tab") as TabControl;
            TabItem b_mainTabItem_0 = b_mainTabCtrl.Items[0] as TabItem;

            if (b_mainTabItem_0.Content != null)
            {
                return;
            }

            DeleteTabItemsToWorksheet();
            m_mainTabCtrl.SelectedIndex = 0;

            if (ShowInternetPage())
            {
                WebBrowser browser = new WebBrowser();
                // new Uri throws for a malformed url, before the tab is filled.
                browser.Source = new Uri(url);

                // Both handlers are removed again in Browser_Unloaded.
                browser.LoadCompleted += new System.Windows.Navigation.LoadCompletedEventHandler(Browser_LoadCompleted);
                browser.Unloaded += new RoutedEventHandler(Browser_Unloaded);

                b_mainTabItem_0.Content = browser;
            }
            else
            {
                ControlTemplate tCtrl = mainWindow.FindResource("P_BAKGRUND_1") as ControlTemplate;
                ContentControl contentCtrl = new ContentControl();
                contentCtrl.Template = tCtrl;

                b_mainTabItem_0.Content = contentCtrl;
            }

            SetupWebBrowserBackgroundBrush(b_mainTabCtrl);

            b_mainTabCtrl.BorderBrush = new SolidColorBrush(Colors.Transparent);
            b_mainTabItem_0.Focus();

            SetupTabItemsVisibility(TabItemsSetup.StartScreen);

            Mouse.SetCursor(Cursors.Arrow);
        }

        #endregion

        #region Filehandling

        private Boolean WebBrowserClicked(mshtml.IHTMLEventObj e)
        {
            return true;
        }

        /// <summary>
        /// Nothing to do once the start page has loaded: a click in it goes through to the page,
        /// as WebBrowserClicked lets every click through.
        /// </summary>
        void Browser_LoadCompleted(object sender, System.Windows.Navigation.NavigationEventArgs e)
        {
        }

        /// <summary>
        /// Removes both handlers. Removing with a new delegate works because delegates compare
        /// equal by target and method.
        /// </summary>
        void Browser_Unloaded(object sender, RoutedEventArgs e)
        {
            (sender as WebBrowser).LoadCompleted -= new System.Windows.Navigation.LoadCompletedEventHandler(Browser_LoadCompleted);
            (sender as WebBrowser).Unloaded -= new RoutedEventHandler(Browser_Unloaded);
        }

        /// <summary>
        /// Closes the stored splash screen with no fade; SplashScreen must have been set.
        /// </summary>
        public void CloseSplashScreen()
        {
            SplashScreen.Close(TimeSpan.FromMilliseconds(0)); //Close it
        }

        /// <summary>
        /// True only when the published version is greater than the running one and is not 0, e.g.
        /// 41 against 40 gives true, while 0 against 40 or 40 against 40 gives false.
        /// </summary>
        public Boolean CheckIfNewVersionExist(Int64 appVersion, Int64 urlVersion)
        {
            Int64 v_updatedVersion = urlVersion;
            Int64 v_currentVersion = appVersion;
            if (v_updatedVersion > v_currentVersion && v_updatedVersion != 0)
            {
                return true;
            }
            return false;
        }

        #endregion

        #region ZoomSlider

        public virtual void UpdateZoomSpecific(String flag)
        {

        }

        /// <summary>
        /// Re-applies the layout for the current appearance mode to the selected page of the
        /// selected copy, only while the form scale slider is visible. BREDD swaps in a tile brush
        /// and gives the Viewbox a half-size UniformToFill layout. The other modes restore the
        /// stashed brush, reset the Viewbox and re-trigger both sliders. Every mode then sets the
        /// alignment.
        /// </summary>
        public void UpdateZoom()
        {
            //Update zoom "depending on which slider is visible"
            Slider scaleSliderFormIsVisible = mainWindow.FindName("scaleSliderForm") as Slider;
            Slider scaleSliderNavPaneIsVisible = mainWindow.FindName("scaleSliderMenu") as Slider;
            if (scaleSliderFormIsVisible.Visibility == Visibility.Visible)
            {
                TabControl mainTabCtrl = GetActiveTabCtrl();
                // No selected copy, or a copy whose content is not a page TabControl (the
                // placeholder), ends the method here.
                TabItem selectedItem = mainTabCtrl.SelectedItem != null ? mainTabCtrl.SelectedItem as TabItem : null;
                TabControl multTabCtrl = selectedItem != null ? selectedItem.Content as TabControl : null;

                if (multTabCtrl == null)
                    return;

                Int32 selectedPageIndex = multTabCtrl.SelectedIndex;
                ItemCollection itemsList = multTabCtrl.Items;

                Double tmpValue = 0;

                // finds correct tabitem in tabcontrol
                TabItem tmpTabItem = null;

                // Picks the page tab at the selected index. With index -1 none is picked, and only
                // the alignment step at the end runs.
                for (Int32 i = 0; i < itemsList.Count; i++)
                {
                    if (i == selectedPageIndex)
                    {
                        tmpTabItem = itemsList.GetItemAt(i) as TabItem;
                        break;
                    }
                }

                //Is found
                ScrollViewer m_ScrollViewer = null;
                if (tmpTabItem != null)
                {
                    m_ScrollViewer = tmpTabItem.Content as ScrollViewer;
                }
                if (m_ScrollViewer != null)
                {
                    Viewbox m_Viewbox = m_ScrollViewer.Content as Viewbox;

                    if (m_Viewbox != null)
                    {
                        // GetCurrentCanvas is virtual and returns null in the base, in which case
                        // the brush swap is skipped.
                        Canvas tmpCanvas = GetCurrentCanvas();


                        if (tmpCanvas != null)
                        {
                            Brush tileBrush = null;
                            // The canvas's Rectangle named "rectangle1" supplies the tile brush;
                            // it is hidden in BREDD mode and shown in the other modes.
                            for (int i = 0; i < tmpCanvas.Children.Count; i++)
                            {
                                object child = tmpCanvas.Children[i];
                                if (child.GetType() == typeof(System.Windows.Shapes.Rectangle))
                                {
                                    System.Windows.Shapes.Rectangle rect = child as System.Windows.Shapes.Rectangle;
                                    if (rect.Name == "rectangle1")
                                    {
                                        tileBrush = rect.Fill;
                                        if (worksheetAppearance == WorksheetAppearanceEnum.BREDD)
                                            rect.Visibility = System.Windows.Visibility.Hidden;
                                        else
                                            rect.Visibility = System.Windows.Visibility.Visible;

                                        break;
                                    }
                                }
                            }

                            if (tileBrush != null)
                            {
                                // Worksheet number from the canvas name without its last two
                                // characters, e.g. "P_X_1" gives "P_X".
                                Int64 worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(tmpCanvas.Name.Substring(0, tmpCanvas.Name.Length - 2));
                                // Forms for which CanvasContainPathParam is true get the brush on
                                // their Path named "path1"; the others get it on the canvas
                                // background.
                                if (CanvasContainPathParam(worksheetNo))
                                {
                                    for (int i = 0; i < tmpCanvas.Children.Count; i++)
                                    {
                                        object child = tmpCanvas.Children[i];
                                        if (child.GetType() == typeof(System.Windows.Shapes.Path))
                                        {
                                            System.Windows.Shapes.Path path = child as System.Windows.Shapes.Path;
                                            if (path.Name == "path1")
                                            {
                                                // In BREDD the current fill is stashed in Tag before
                                                // the tile brush goes in; the reference test keeps a
                                                // second BREDD pass from stashing the tile brush
                                                // over the original. Other modes put the stashed
                                                // fill back.
                                                if (path.Fill != tileBrush && worksheetAppearance == WorksheetAppearanceEnum.BREDD)
                                                {
                                                    path.Tag = path.Fill;
                                                    path.Fill = tileBrush;
                                                }
                                                else if (worksheetAppearance != WorksheetAppearanceEnum.BREDD)
                                                {
                                                    if (path.Tag != null)
                                                    {
                                                        path.Fill = path.Tag as Brush;
                                                    }
                                                }
                                                break;
                                            }
                                        }
                                    }
                                }
                                else if (tmpCanvas.Background != tileBrush && worksheetAppearance == WorksheetAppearanceEnum.BREDD)
                                {
                                    // The same stash and restore on the canvas background, using
                                    // the canvas Tag.
                                    tmpCanvas.Tag = tmpCanvas.Background;
                                    tmpCanvas.Background = tileBrush;
                                }
                                else if (worksheetAppearance != WorksheetAppearanceEnum.BREDD)
                                {
                                    if (tmpCanvas.Tag != null)
                                    {
                                        tmpCanvas.Background = tmpCanvas.Tag as Brush;
                                    }
                                }
                            }
                        }

                        if (worksheetAppearance == WorksheetAppearanceEnum.BREDD)
                        {
                            // Half-size layout scale with UniformToFill and stretched alignment;
                            // only vertical scrolling stays on.
                            m_Viewbox.LayoutTransform = new ScaleTransform(0.5, 0.5);
                            m_Viewbox.Stretch = Stretch.UniformToFill;
                            m_Viewbox.HorizontalAlignment = HorizontalAlignment.Stretch;
                            m_Viewbox.VerticalAlignment = VerticalAlignment.Stretch;

                            m_ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Visible;
                            m_ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Disabled;
                        }
                        else
                        {
                            m_Viewbox.LayoutTransform = Transform.Identity;

                            // With another window open the page sits at the left edge, otherwise
                            // in the centre.
                            if (IsOtherWindowOpen)
                            {
                                m_Viewbox.HorizontalAlignment = HorizontalAlignment.Left;
                                m_Viewbox.VerticalAlignment = VerticalAlignment.Center;
                            }
                            else
                            {
                                m_Viewbox.HorizontalAlignment = HorizontalAlignment.Center;
                                m_Viewbox.VerticalAlignment = VerticalAlignment.Center;
                            }

                            m_Viewbox.Stretch = Stretch.Uniform;

                            m_ScrollViewer.VerticalScrollBarVisibility = ScrollBarVisibility.Auto;
                            m_ScrollViewer.HorizontalScrollBarVisibility = ScrollBarVisibility.Auto;

                            // Setting Value to the value it already has raises no ValueChanged, so
                            // it is moved by 0.01 (up, or down when near the maximum) and set
                            // back, which fires the handler twice and re-applies the current
                            // scale. Example: Value 1.0 with Maximum 2.0 goes to 1.01, then back
                            // to 1.0.
                            if (scaleSliderFormIsVisible != null)
                            {
                                tmpValue = scaleSliderFormIsVisible.Value;
                                if (scaleSliderFormIsVisible.Value < scaleSliderFormIsVisible.Maximum - 0.01)
                                {
                                    scaleSliderFormIsVisible.Value = tmpValue + 0.01;
                                }
                                else if (scaleSliderFormIsVisible.Value > scaleSliderFormIsVisible.Minimum + 0.01)
                                {
                                    scaleSliderFormIsVisible.Value = tmpValue - 0.01;
                                }
                                scaleSliderFormIsVisible.Value = tmpValue;
                            }

                            //Extra stuff
                            UpdateZoomSpecific("triggerSliderEvent");
                        }
                    }

                    // The navigation-pane slider gets the same nudge, so its handler also re-runs.
                    scaleSliderNavPaneIsVisible = mainWindow.FindName("scaleSliderMenu") as Slider;

                    if (scaleSliderNavPaneIsVisible != null)
                    {
                        tmpValue = scaleSliderNavPaneIsVisible.Value;
                        if (scaleSliderNavPaneIsVisible.Value < scaleSliderNavPaneIsVisible.Maximum - 0.01)
                        {
                            scaleSliderNavPaneIsVisible.Value = tmpValue + 0.01;
                        }
                        else if (scaleSliderNavPaneIsVisible.Value > scaleSliderNavPaneIsVisible.Minimum + 0.01)
                        {
                            scaleSliderNavPaneIsVisible.Value = tmpValue - 0.01;
                        }
                        scaleSliderNavPaneIsVisible.Value = tmpValue;
                    }
                }

                // Alignment for every page of the active root tab: BREDD centre/centre, CENTER
                // centre/top, HÖGER right/top, VÄNSTER left/top; INVALID sets none.
                if (worksheetAppearance == WorksheetAppearanceEnum.BREDD)
                {
                    SetWorksheetAlignment(HorizontalAlignment.Center, VerticalAlignment.Center);
                }
                else if (worksheetAppearance == WorksheetAppearanceEnum.CENTER)
                {
                    SetWorksheetAlignment(HorizontalAlignment.Center, VerticalAlignment.Top);
                }
                else if (worksheetAppearance == WorksheetAppearanceEnum.HÖGER)
                {
                    SetWorksheetAlignment(HorizontalAlignment.Right, VerticalAlignment.Top);
                }
                else if (worksheetAppearance == WorksheetAppearanceEnum.VÄNSTER)
                {
                    SetWorksheetAlignment(HorizontalAlignment.Left, VerticalAlignment.Top);
                }
            }
        }

        /// <summary>
        /// Scales the selected page tab of the selected copy by the value of "scaleSliderMenu",
        /// whichever slider raised the event. A copy whose content is not a TabControl is left
        /// alone.
        /// </summary>
        public void ScaleSliderValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<Double> e)
        {
            TabItem selectedItem = GetActiveTabCtrl().SelectedItem as TabItem;
            TabControl multTabCtrl = selectedItem.Content as TabControl;

            if (multTabCtrl != null)
            {
                Int32 selectedPageIndex = multTabCtrl.SelectedIndex;
                int itemCount = multTabCtrl.Items.Count;

                Slider scaleSliderNavPaneIsVisible = mainWindow.FindName("scaleSliderMenu") as Slider;


                for (int i = 0; i < itemCount; i++)
                {
                    if (i == selectedPageIndex)
                    {
                        selectedItem = multTabCtrl.Items[i] as TabItem;
                        break;
                    }
                }

                if (scaleSliderNavPaneIsVisible != null && selectedItem != null)
                {
                    selectedItem.LayoutTransform = new ScaleTransform(scaleSliderNavPaneIsVisible.Value, scaleSliderNavPaneIsVisible.Value);
                }
            }
        }

        /// <summary>
        /// Scales the left or right navigation bar by its slider. A sender whose Name contains
        /// "Right" maps to "nnbRight" and "scaleSliderRightNavPane", any other to the left pair.
        /// The slider is looked up again by name rather than taken from the sender.
        /// </summary>
        public void ScaleSliderNavPaneValueChanged(object sender, RoutedPropertyChangedEventArgs<Double> e)
        {
            Slider tmpSlider = sender as Slider;
            String tmpNavBarName = "";
            if (tmpSlider.Name.Contains("Right"))
            {
                tmpNavBarName = "nnbRight";
                tmpSlider = mainWindow.FindName("scaleSliderRightNavPane") as Slider;
            }
            else
            {
                tmpNavBarName = "nnbLeft";
                tmpSlider = mainWindow.FindName("scaleSliderLeftNavPane") as Slider;
            }

            NavigationBar nnb = mainWindow.FindName(tmpNavBarName) as NavigationBar;
    
            if (tmpSlider != null)
            {
                nnb.LayoutTransform = new ScaleTransform(tmpSlider.Value, tmpSlider.Value);
            }
        }

        /// <summary>
        /// In BREDD mode any move of the slider switches the appearance to CENTER through the
        /// virtual setter and scales nothing this time. Otherwise the Canvas inside the selected
        /// page's Viewbox gets the slider value as a uniform scale, but only while the sending
        /// slider is visible.
        /// </summary>
        public void ScaleSliderFormValueChanged(object sender, System.Windows.RoutedPropertyChangedEventArgs<Double> e)
        {
            if (worksheetAppearance == WorksheetAppearanceEnum.BREDD)
            {
                SetWorksheetAppearanceStatus(WorksheetAppearanceEnum.CENTER);
                return;
            }

            TabControl mainTabCtrl = GetActiveTabCtrl();
            TabItem selectedItem = mainTabCtrl.SelectedItem as TabItem;

            if (selectedItem == null)
                return;

            TabControl multTabCtrl = selectedItem.Content as TabControl;

            if (multTabCtrl != null)
            {
                // When no page is selected, the first page is used.
                Int32 selectedPageIndex = multTabCtrl.SelectedIndex == -1 ? 0 : multTabCtrl.SelectedIndex;

                selectedItem = multTabCtrl.Items[selectedPageIndex] as TabItem;

                Canvas wsContainer = ((selectedItem.Content as ScrollViewer).Content as Viewbox).Child as Canvas;

                Slider scaleSliderIsVisible = sender as Slider;

                if (scaleSliderIsVisible != null && scaleSliderIsVisible.IsVisible)
                {
                    if (wsContainer != null)
                        wsContainer.LayoutTransform = new ScaleTransform(scaleSliderIsVisible.Value, scaleSliderIsVisible.Value);
                }
            }
        }

        #endregion

        #region CreateFormControl

        /// <summary>
        /// Gives the page's ContentControl the template named after the worksheet, "_" and the page
        /// index; for example tag 12010 of form 12 gives the worksheet name plus "_3". It then lets
        /// the subclass fill the controls through ProcessCreateFormControl.
        /// </summary>
        public void BindFormToTemplate(Int64 formNo, Int64 pageNo, Int64 fieldNo, Int64 multNo, TabItem tmpTabItem)
        {
            String templateName = ApplicationInfo.FormInfo.GetWorksheetName(formNo) + "_" + GetPageNo(formNo, pageNo);
            ControlTemplate tCtrl = mainWindow.FindResource(templateName) as ControlTemplate;

            //To make sure newly inserted tabitem gets correct content
            (((((tmpTabItem.Content as ScrollViewer).Content as Viewbox).Child as Canvas).Children[0]) as ContentControl).Template = tCtrl;

            ProcessCreateFormControl(pageNo, fieldNo, multNo);
        }

        /// <summary>
        /// Works like BindFormToTemplate, but on a ContentControl found by name in the main window.
        /// ProcessCreateFormControl receives the stored FieldNo, since this method has no field
        /// argument.
        /// </summary>
        public void BindAnyFormToTemplate(Int64 formNo, Int64 pageNo, Int64 multNo, String contentCtrlName)
        {
            String templateName = ApplicationInfo.FormInfo.GetWorksheetName(formNo) + "_" + GetPageNo(formNo, pageNo);
            ControlTemplate tCtrl = mainWindow.FindResource(templateName) as ControlTemplate;
            
            //To make sure newly inserted tabitem gets correct content
            (mainWindow.FindName(contentCtrlName) as ContentControl).Template = tCtrl;

            ProcessCreateFormControl(pageNo, fieldNo, multNo);
        }

        /// <summary>
        /// Hook run after a page template is applied; the base does nothing.
        /// </summary>
        public virtual void ProcessCreateFormControl(Int64 pageNo, Int64 fieldNo, Int64 multNo)
        {
        }

        /// <summary>
        /// Runs CreateDialogCtrl and shows a message when it returns false, which the base version
        /// always does.
        /// </summary>
        public void ProcessDialogCtrl(Int64 pageNo, Int64 fieldNo, Int64 multNo)
        {
            if (CreateDialogCtrl(pageNo, fieldNo, multNo) == false)
                Dialogs.QuickMessage.Show("Dialogen är inte implementerad i CreateFormControl!");
        }


        #endregion

        #region FileIO

        /// <summary>
        /// Replaces the open document with one read from fileName or passed in as openList. A name
        /// with no list and isDeserialized false is deserialized first. The list then passes
        /// through GetLoadList and CanBeOpened, the five models are taken by position and the copy
        /// tabs are rebuilt. Any null list or refusal returns false; the base GetLoadList returns
        /// null, so nothing opens without an override.
        /// </summary>
        public Boolean RecreateDocument(String fileName, List<object> openList, Boolean changeFileName = true, Boolean isDeserialized=false)
        {
            if (fileName != "" && openList == null && !isDeserialized)
            {
                openList = CoreFileSerializer.FileSerializer.Deserialize(fileName, true, false);
            }

            // Also the result when fileName is "" and no list was passed.
            if (openList == null) //User canceled
                return false;

            if (openList != null)
            {
                openList = GetLoadList(openList); //Hack! 
                
                if (openList == null) //User canceled
                    return false;

                if (CanBeOpened(openList) == false)
                    return false;

                if (changeFileName)
                    FileName = fileName;

                // Positions are set: 0 base info, 1 form model, 2 app data, 3 document settings, 4
                // table model. An object of the wrong type at a position becomes null through the
                // as-casts.
                _basInfo = openList[0] as BasInfo;
                _formModel = openList[1] as FormModel;
                _appData = openList[2] as AppData;
                _docSettings = openList[3] as DocSettings;
                _tableModel = openList[4] as TableModel;

                //Synkronisera manuellt av någon anledning!
                CoreSharedResources.ApplicationRoot.AppData = _appData;

                // The new AppData must not be null here, because its FormMode is read.
                CurrentFormMode.SetNewMode(_appData.FormMode);

                // When position 1 held no FormModel, the method ends with false and the tabs are
                // not rebuilt.
                if (FormModel != null)
                {
                    RecreateTabItemsToWorksheet();

                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Hook that can refuse a list after GetLoadList has processed it.
        /// </summary>
        public virtual Boolean CanBeOpened(List<object> openList)
        {
            //Default action is to allow open
            return true;
        }

        /// <summary>
        /// Reads only the table model from a file and leaves the open document alone: element 4 of
        /// the deserialized list, itself a list, goes into a new TableModel. Returns null when
        /// deserializing gives null.
        /// </summary>
        public TableModel GetTableModelFromFile(String fileName, String progName)
        {
            List<object> saveList = new List<object>();

            //Try to open
            saveList = CoreFileSerializer.FileSerializer.Deserialize(fileName, true, false);

            if (saveList != null)
            {
                TableModel tmpTableModel = new TableModel();
                tmpTableModel.FromSaveList(saveList[4] as List<object>);
                return tmpTableModel;
            }

            return null;
        }

        //Skip root
        public List<object> GetAppDataListFromFile(String fileName, String progName)
        {
            // Returns element 2, the app data in list form, or null; the open document is not
            // touched.
            List<object> saveList = new List<object>();

            //Try to open
            saveList = CoreFileSerializer.FileSerializer.Deserialize(fileName, true, false);

            if (saveList != null)
            {
                return saveList[2] as List<object>;
            }

            return null;
        }

        #endregion

        #region CoreGUI (menu)

        /// <summary>
        /// Clears the start tab's content, so InitWebBrowser builds it again next time, removes all
        /// copy tabs, and then asks the virtual CreateTabItemToWorksheet for a tab for each model
        /// form in list order.
        /// </summary>
        public void RecreateTabItemsToWorksheet()
        {
            TabControl b_mainTabCtrl = mainWindow.FindName("start_tab") as TabControl;
            TabItem b_mainTabItem_0 = b_mainTabCtrl.Items[0] as TabItem;

            b_mainTabItem_0.Content = null;

            DeleteTabItemsToWorksheet();
            for (int i = 0; i < FormModel.Formlist.Count; i++)
            {
                CoreFormModel.Form tmpForm = FormModel.Formlist[i] as CoreFormModel.Form;

                CreateTabItemToWorksheet(tmpForm.FormNo, tmpForm.MultNo);
            }
        }

        /// <summary>
        /// Empties the copy control of every root tab except START, detaching the header MouseEnter
        /// handler, and then forces a garbage collection. The content of each of those root tabs
        /// must be a TabControl, because the Grid shape is not handled here.
        /// </summary>
        public virtual void DeleteTabItemsToWorksheet()
        {
            TabControl mainTabCtrl = mainWindow.FindName("mainTabCtrl") as TabControl;

            //Set WaitCursor while building all visual content (all layers)
            Mouse.SetCursor(Cursors.Wait);

            foreach (TabItem item0 in mainTabCtrl.Items)
            {
                if (item0.Name != "START")
                {

                    TabControl item1 = item0.Content as TabControl;

                    for (int i = 0; i < item1.Items.Count; i++)
                    {
                        TabItem item2 = item1.Items[0] as TabItem;

                        if ((Grid)item2.Header != null)
                            ((Grid)item2.Header).MouseEnter -= new MouseEventHandler(TabItemToFormMouseEnter);
                    }
                    item1.Items.Clear();
                }
            }

            //Remove garbage by the garbage collector
            GC.Collect();
        }

        /// <summary>
        /// The base builds nothing and returns false.
        /// </summary>
        public virtual Boolean CreateFormControl(Int64 pageNo, Int64 fieldNo, Int64 multNo)  //=> Programspecifik metod
        {
            return false;
        }

        /// <summary>
        /// Returning false makes ProcessDialogCtrl show its not-implemented message, as the base
        /// version always does.
        /// </summary>
        public virtual Boolean CreateDialogCtrl(Int64 pageNo, Int64 fieldNo, Int64 multNo) //=> Programspecifik metod
        {
            return false;
        }

        #endregion

        #region PrintList

        public void SetPrintForm(Int64 formNo, Int64 enclNoInternal, Boolean print)
        {
            //Take them out if they are in there!
            for (int i = 0; i < _formPrintList.Count; i++)
            {
                if (_formPrintList[i].Key == formNo)
                {
                    if (_formPrintList[i].Value == enclNoInternal)
                    {
                        _formPrintList.RemoveAt(i);
                        break;
                    }
                }
            }
            if (print)
            {
                //And put them in box if they need to be printed
                _formPrintList.Add(new KeyValuePair<Int64, Int64>(formNo, enclNoInternal));
            }
        }

        public Boolean GetPrintForm(Int64 formNo, Int64 enclNoInternal)
        {
            for (int i = 0; i < _formPrintList.Count; i++)
            {
                if (_formPrintList[i].Key == formNo)
                {
                    if (_formPrintList[i].Value == enclNoInternal)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        #endregion

        #region DebugInfo

        public virtual List<object> GetDebugInfoVariables()
        {
            return new List<object>();
        }

        static void GetAllDebugInfoControls(object obj, ref List<object> objList)
        {
            if (obj == null)
                return;

            if (obj.GetType() == typeof(TextBox)
                || obj.GetType() == typeof(RichTextBox)
                || obj.GetType() == typeof(CheckBox)
                || obj.GetType() == typeof(ComboBox)
                || obj.GetType() == typeof(Button)
                || obj.GetType() == typeof(DateTimePicker)
                || obj.GetType() == typeof(BarcodeProfessional)
                || obj.GetType() == typeof(TextBlock)
                || obj is DataGrid
                )
            {
                objList.Add(obj);
            }
            else if (obj.GetType() == typeof(Expander))
            {
                Expander exp = obj as Expander;
                if (exp.Content.GetType() == typeof(Grid))
                {
                    GetAllDebugInfoControls(exp.Content, ref objList);
                }
            }
            else if (obj.GetType() == typeof(TabControl))
            {
                TabControl tabControl = obj as TabControl;

                for (int i = 0; i < tabControl.Items.Count; i++)
                {
                    GetAllDebugInfoControls(tabControl.Items[i], ref objList);
                }
            }
            else if (obj.GetType() == typeof(TabItem))
            {
                TabItem tabItem = obj as TabItem;
                if (tabItem.Content != null)
                {
                    GetAllDebugInfoControls(tabItem.Content, ref objList);
                }
            }
            else if (obj.GetType() == typeof(Canvas))
            {
                Canvas canvas = obj as Canvas;

                for (int i = 0; i < canvas.Children.Count; i++)
                {
                    GetAllDebugInfoControls(canvas.Children[i], ref objList);
                }
            }
            else if (obj.GetType() == typeof(Grid))
            {
                Grid grid = obj as Grid;

                for (int i = 0; i < grid.Children.Count; i++)
                {
                    GetAllDebugInfoControls(grid.Children[i], ref objList);
                }
            }
            else if (obj.GetType() == typeof(StackPanel))
            {
                StackPanel stackPanel = obj as StackPanel;

                for (int i = 0; i < stackPanel.Children.Count; i++)
                {
                    GetAllDebugInfoControls(stackPanel.Children[i], ref objList);
                }
            }
            else if (obj.GetType() == typeof(ScrollViewer))
            {
                GetAllDebugInfoControls((obj as ScrollViewer).Content, ref objList);
            }
        }

        public class DebugInfoObject
        {
            public List<object> Values = new List<object>();

            public DebugInfoObject(params object[] values)
            {
                for (int i = 0; i < values.Length; i++)
                {
                    Values.Add(values[i]);
                }
            }

            public void Clear()
            {
                Values.Clear();
            }
        }

        public void HandleDebugInfoObject(Canvas insertToCanvas, object obj, int index, bool showXBRLonly=false)
        {
            TextBlock textBlock = null;

            String text = "";
            String name = "";
            Double fontSize = 0;

            Visibility controlVisibility = Visibility.Visible;
            if (obj != null && obj is UIElement)
                controlVisibility = (obj as UIElement).Visibility;

            if (obj.GetType() == typeof(TextBlock))
            {
                TextBlock tmpTextBlock = obj as TextBlock;

                if (tmpTextBlock.Tag == null || tmpTextBlock.Tag.ToString().Contains("{") || tmpTextBlock.Tag.ToString().Contains("}"))
                    return;

                if (showDebugInfo)
                {
                    if (tmpTextBlock.Inlines != null && tmpTextBlock.Inlines.FirstInline != null && tmpTextBlock.Inlines.FirstInline is Hyperlink)
                    {
                        //In a Textblock with Hyperlink only the textblock is item
                        Hyperlink tmpHyperlink = (Hyperlink)tmpTextBlock.Inlines.FirstInline;

                        string[] items = tmpTextBlock.Name.Split(new[] { '_' });
                        text = items[items.Length - 1] + " " + tmpTextBlock.Tag.ToString();
                        name = "DebugObject" + tmpTextBlock.Name;
                        fontSize = tmpTextBlock.FontSize;

                        DebugInfoObject tmpObject = new DebugInfoObject(tmpTextBlock.Tag, tmpTextBlock.Visibility);
                        tmpTextBlock.Tag = tmpObject;
                        tmpTextBlock.Visibility = Visibility.Hidden;
                    }
                    else if (tmpTextBlock.Tag.ToString() == "¤" || tmpTextBlock.Tag.ToString() == "£")
                    {
                        text = tmpTextBlock.Text + " " + tmpTextBlock.Tag.ToString();
                        name = "DebugObjectSpecificHidden" + index;
                        fontSize = tmpTextBlock.FontSize;

                        DebugInfoObject tmpObject = new DebugInfoObject(tmpTextBlock.Tag, tmpTextBlock.Visibility);
                        tmpTextBlock.Tag = tmpObject;
                    }
                    else
                        return;
                }
                else
                {
                    if (tmpTextBlock.Tag.GetType() != typeof(DebugInfoObject))
                        return;

                    DebugInfoObject tmpObject = ((DebugInfoObject)tmpTextBlock.Tag);

                    if (tmpTextBlock.Inlines != null && tmpTextBlock.Inlines.FirstInline != null
                        && tmpTextBlock.Inlines.FirstInline is Hyperlink)
                    {
                        tmpTextBlock.Tag = tmpObject.Values[0];
                        tmpTextBlock.Visibility = (Visibility)tmpObject.Values[1];

                        name = "DebugObject" + tmpTextBlock.Name;
                    }
                    else if (tmpObject.Values[0].ToString() == "¤" || tmpObject.Values[0].ToString() == "£")
                    {
                        tmpTextBlock.Tag = tmpObject.Values[0];
                        name = "DebugObjectSpecificHidden" + index;
                    }
                    else
                        return;
                }
            }
            else if (obj.GetType() == typeof(TextBox))
            {
                TextBox tmpTextBox = obj as TextBox;
                if (tmpTextBox.Tag == null)
                    return;

                if (showDebugInfo)
                {
                    String[] items = tmpTextBox.Name.Split(new[] { '_' });
                    if (showXBRLonly)
                        text = items[items.Length - 1] + " " + tmpTextBox.Uid;
                    else
                        text = items[items.Length - 1] + " " + tmpTextBox.Tag.ToString();
                    name = "DebugObject" + tmpTextBox.Name;
                    fontSize = tmpTextBox.FontSize;

                    DebugInfoObject tmpObject = new DebugInfoObject(tmpTextBox.Tag, tmpTextBox.Visibility);
                    tmpTextBox.Tag = tmpObject;
                    tmpTextBox.Visibility = Visibility.Collapsed;
                }
                else if (tmpTextBox.Tag.GetType() == typeof(DebugInfoObject))
                {
                    DebugInfoObject tmpObject = ((DebugInfoObject)tmpTextBox.Tag);
                    tmpTextBox.Tag = tmpObject.Values[0];
                    tmpTextBox.Visibility = (Visibility)tmpObject.Values[1];

                    name = "DebugObject" + tmpTextBox.Name;
                }
            }
            else if (obj is DataGrid)
            {
                DataGrid tmpDataGrid = obj as DataGrid;
                if (tmpDataGrid.Name == "")
                    return;

                if (showDebugInfo)
                {
                    if (tmpDataGrid.Visibility == Visibility.Collapsed)
                        return;

                    text = tmpDataGrid.Name + " " + tmpDataGrid.Uid;
                    name = "DebugObject" + tmpDataGrid.Name;
                    fontSize = tmpDataGrid.FontSize;

                    DebugInfoObject tmpObject = new DebugInfoObject(tmpDataGrid.Tag, tmpDataGrid.Visibility);
                    tmpDataGrid.Tag = tmpObject;
                    tmpDataGrid.Visibility = Visibility.Collapsed;
                }
                else if (tmpDataGrid.Tag.GetType() == typeof(DebugInfoObject))
                {
                    DebugInfoObject tmpObject = ((DebugInfoObject)tmpDataGrid.Tag);
                    tmpDataGrid.Tag = tmpObject.Values[0];
                    tmpDataGrid.Visibility = (Visibility)tmpObject.Values[1];

                    name = "DebugObject" + tmpDataGrid.Name;
                }
            }
            else if (obj.GetType() == typeof(DateTimePicker))
            {
                DateTimePicker tmpDateTimePicker = obj as DateTimePicker;
                TextBox tmpTextBox = DateTimePicker_GetTextBox(tmpDateTimePicker);
                if (showDebugInfo)
                {
                    String[] items = tmpDateTimePicker.Name.Split(new[] { '_' });
                    text = items[items.Length - 1] + " " + tmpDateTimePicker.Tag.ToString() + " " + tmpDateTimePicker.Uid;
                    name = "DebugObject" + tmpDateTimePicker.Name;
                    fontSize = tmpTextBox.FontSize;

                    DebugInfoObject tmpObject = new DebugInfoObject(tmpTextBox.Tag, tmpTextBox.Visibility);
                    tmpTextBox.Tag = tmpObject;
                    tmpTextBox.Visibility = Visibility.Hidden;
                }
                else
                {
                    DebugInfoObject tmpObject = ((DebugInfoObject)tmpTextBox.Tag);
                    tmpTextBox.Tag = tmpObject.Values[0];
                    tmpTextBox.Visibility = (Visibility)tmpObject.Values[1];

                    name = "DebugObject" + tmpDateTimePicker.Name;
                }
            }
            else if (obj.GetType() == typeof(BarcodeProfessional))
            {
                BarcodeProfessional tmpBarcodeProfessional = obj as BarcodeProfessional;
                
                if (showDebugInfo)
                {
                    String[] items = tmpBarcodeProfessional.Name.Split(new[] { '_' });
                    text = items[items.Length - 1] + " " + tmpBarcodeProfessional.Tag.ToString() + " " + tmpBarcodeProfessional.Uid;
                    name = "DebugObject" + tmpBarcodeProfessional.Name;
                    fontSize = tmpBarcodeProfessional.FontSize;

                    DebugInfoObject tmpObject = new DebugInfoObject(tmpBarcodeProfessional.Tag, tmpBarcodeProfessional.Visibility);
                    tmpBarcodeProfessional.Tag = tmpObject;
                    tmpBarcodeProfessional.Visibility = Visibility.Hidden;
                }
                else
                {
                    DebugInfoObject tmpObject = ((DebugInfoObject)tmpBarcodeProfessional.Tag);
                    tmpBarcodeProfessional.Tag = tmpObject.Values[0];
                    tmpBarcodeProfessional.Visibility = (Visibility)tmpObject.Values[1];

                    name = "DebugObject" + tmpBarcodeProfessional.Name;
                }
            }
            else if (obj.GetType() == typeof(RichTextBox))
            {
                RichTextBox tmpRichTextBox = obj as RichTextBox;

                if (showDebugInfo)
                {
                    String[] items = tmpRichTextBox.Name.Split(new[] { '_' });
                    
                    if (showXBRLonly)
                        text = items[items.Length - 1] + " " + tmpRichTextBox.Uid;
                    else
                        text = items[items.Length - 1] + " " + (tmpRichTextBox.Tag == null ? "" : tmpRichTextBox.Tag.ToString());
                    name = "DebugObject" + tmpRichTextBox.Name;
                    fontSize = tmpRichTextBox.FontSize;

                    DebugInfoObject tmpObject = new DebugInfoObject(tmpRichTextBox.Tag, tmpRichTextBox.Visibility);
                    tmpRichTextBox.Tag = tmpObject;
                    tmpRichTextBox.Visibility = Visibility.Hidden;
                }
                else
                {
                    DebugInfoObject tmpObject = ((DebugInfoObject)tmpRichTextBox.Tag);
                    tmpRichTextBox.Tag = tmpObject.Values[0];
                    tmpRichTextBox.Visibility = (Visibility)tmpObject.Values[1];

                    name = "DebugObject" + tmpRichTextBox.Name;
                }
            }
            else if (obj.GetType() == typeof(CheckBox))
            {
                CheckBox tmpCheckBox = obj as CheckBox;

                if (tmpCheckBox.Tag == null)
                    return;

                if (showDebugInfo)
                {
                    String[] items = tmpCheckBox.Name.Split(new[] { '_' });
                    text = items[items.Length - 1] + " " + tmpCheckBox.Tag.ToString() + " " + tmpCheckBox.Uid;
                    name = "DebugObject" + tmpCheckBox.Name;
                    fontSize = tmpCheckBox.FontSize;

                    DebugInfoObject tmpObject = new DebugInfoObject(tmpCheckBox.Tag, tmpCheckBox.Visibility);
                    tmpCheckBox.Tag = tmpObject;
                    tmpCheckBox.Visibility = Visibility.Hidden;
                }
                else
                {
                    DebugInfoObject tmpObject = ((DebugInfoObject)tmpCheckBox.Tag);
                    tmpCheckBox.Tag = tmpObject.Values[0];
                    tmpCheckBox.Visibility = (Visibility)tmpObject.Values[1];

                    name = "DebugObject" + tmpCheckBox.Name;
                }
            }
            else if (obj.GetType() == typeof(ComboBox))
            {
                ComboBox tmpComboBox = obj as ComboBox;
                if (tmpComboBox.Tag == null)
                    return;

                if (showDebugInfo)
                {
                    String[] items = tmpComboBox.Name.Split(new[] { '_' });
                    text = items[items.Length - 1] + " " + tmpComboBox.Tag.ToString() + " " + tmpComboBox.Uid;
                    name = "DebugObject" + tmpComboBox.Name;
                    fontSize = tmpComboBox.FontSize;

                    DebugInfoObject tmpObject = new DebugInfoObject(tmpComboBox.Tag, tmpComboBox.Visibility);
                    tmpComboBox.Tag = tmpObject;
                    tmpComboBox.Visibility = Visibility.Hidden;
                }
                else
                {
                    DebugInfoObject tmpObject = ((DebugInfoObject)tmpComboBox.Tag);
                    tmpComboBox.Tag = tmpObject.Values[0];
                    tmpComboBox.Visibility = (Visibility)tmpObject.Values[1];

                    name = "DebugObject" + tmpComboBox.Name;
                }
            }
            else if (obj.GetType() == typeof(Button))
            {
                Button tmpButton = obj as Button;
                if (tmpButton.Tag == null)
                    return;

                if (showDebugInfo)
                {
                    String[] items = tmpButton.Name.Split(new[] { '_' });
                    text = items[items.Length - 1] + " " + tmpButton.Tag.ToString() + " " + tmpButton.Uid;
                    name = "DebugObject" + tmpButton.Name;
                    fontSize = tmpButton.FontSize;

                    DebugInfoObject tmpObject = new DebugInfoObject(tmpButton.Tag, tmpButton.Visibility);
                    tmpButton.Tag = tmpObject;
                    tmpButton.Visibility = Visibility.Hidden;
                }
                else
                {
                    DebugInfoObject tmpObject = ((DebugInfoObject)tmpButton.Tag);
                    tmpButton.Tag = tmpObject.Values[0];
                    tmpButton.Visibility = (Visibility)tmpObject.Values[1];

                    name = "DebugObject" + tmpButton.Name;
                }
            }
            else
                return;

            if (showDebugInfo)
            {
                textBlock = new TextBlock();

                if (obj.GetType() == typeof(TextBox))
                {
                    DebugInfoObject tmpObject = (DebugInfoObject)(obj as TextBox).Tag;
                    if (tmpObject.Values[0].ToString() == "DD")
                    {
                        textBlock.Foreground = Brushes.Green;
                    }
                    else if (tmpObject.Values[0].ToString() == "D")
                    {
                        textBlock.Foreground = Brushes.DarkGreen;
                    }
                    else if (tmpObject.Values[0].ToString() == "L")
                    {
                        textBlock.Foreground = Brushes.Blue;
                    }
                    else if (tmpObject.Values[0].ToString() == "LF")
                    {
                        textBlock.Foreground = Brushes.Brown;
                    }
                    else if (tmpObject.Values[0].ToString() == "LS")
                    {
                        textBlock.Foreground = Brushes.DarkBlue;
                    }
                    else if (tmpObject.Values[0].ToString() == "LN")
                    {
                        textBlock.Foreground = Brushes.Gray;
                    }
                    else if (tmpObject.Values[0].ToString() == "CN")
                    {
                        textBlock.Foreground = Brushes.Gray;
                    }
                    else if (tmpObject.Values[0].ToString() == "CXN")
                    {
                        textBlock.Foreground = Brushes.Gray;
                    }
                    else if (tmpObject.Values[0].ToString() == "XN")
                    {
                        textBlock.Foreground = Brushes.Gray;
                    }
                    else if (tmpObject.Values[0].ToString() == "F")
                    {
                        textBlock.Foreground = Brushes.Purple;
                    }
                    else if (tmpObject.Values[0].ToString() == "FD")
                    {
                        textBlock.Foreground = Brushes.DarkMagenta;
                    }
                    else
                    {
                        textBlock.Foreground = Brushes.Red;
                    }
                }
                else
                {
                    textBlock.Foreground = Brushes.Red;
                }
                

                if (obj.GetType() == typeof(TextBlock))
                {
                    DebugInfoObject tmpObject = (DebugInfoObject)(obj as TextBlock).Tag;
                    if (tmpObject.Values[0].ToString() == "¤" || tmpObject.Values[0].ToString() == "£")
                    {
                        textBlock.Foreground = Brushes.Gray;
                    }
                }

                if (obj.GetType() == typeof(TextBox))
                {
                    TextBox tmpTextBox = obj as TextBox;
                    if (tmpTextBox.Text != null && tmpTextBox.Text != "")
                    {
                        ScreenTip tmpScreenTip = new ScreenTip();
                        TextBlock tmpTextBlock = new TextBlock() { Text = tmpTextBox.Text.ToString(), FontSize = tmpTextBox.FontSize, FontFamily = tmpTextBox.FontFamily, FontStretch = tmpTextBox.FontStretch, FontStyle = tmpTextBox.FontStyle, FontWeight= tmpTextBox.FontWeight, Foreground=tmpTextBox.Foreground, Tag = tmpTextBox.FontSize };
                        tmpScreenTip.Description = tmpTextBlock;
                        tmpScreenTip.Width *= 1.75; //Slightly more space for debuginfoscreentip textblocks
                        textBlock.ToolTip = tmpScreenTip;

                        text += " *";
                    }
                }

                textBlock.Text = text;
                textBlock.Name = name;
                textBlock.FontSize = fontSize;
                
                textBlock.MouseEnter += new MouseEventHandler(DebugInfoObject_MouseEnter);
                textBlock.MouseLeave += new MouseEventHandler(DebugInfoObject_MouseLeave);

                insertToCanvas.Children.Add(textBlock);
                
                try
                {
                    Point pointTopRight = (obj as UIElement).TransformToAncestor(insertToCanvas).Transform(new Point(0, 0));

                    //To deal with collapsed controls
                    if (controlVisibility == Visibility.Collapsed) //Måste räkna ut var kontrollen borde visas
                    {
                        Visibility tmpControlVisibility = (obj as UIElement).Visibility;

                        (obj as UIElement).Visibility = Visibility.Hidden;

                        (obj as UIElement).UpdateLayout();
                        (obj as UIElement).Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));

                        pointTopRight = (obj as UIElement).TransformToAncestor(insertToCanvas).Transform(new Point(0, 0));

                        (obj as UIElement).Visibility = tmpControlVisibility;
                    }

                    
                    Canvas.SetLeft(textBlock, pointTopRight.X);
                    Canvas.SetTop(textBlock, pointTopRight.Y);
                }
                catch
                {
                    insertToCanvas.Children.Remove(textBlock);
                }
            }
            else
            {
                for (int i = 0; i < insertToCanvas.Children.Count; i++)
                {
                    if (insertToCanvas.Children[i].GetType() == typeof(TextBlock))
                    {
                        TextBlock tmpInfoObject = insertToCanvas.Children[i] as TextBlock;
                        if (tmpInfoObject.Name == name)
                        {
                            textBlock = tmpInfoObject;
                            break;
                        }
                    }
                }

                if (insertToCanvas.Children.Contains(textBlock))
                {
                    insertToCanvas.Children.Remove(textBlock);
                }
            }
        }
        
        void DebugInfoObject_MouseEnter(object sender, MouseEventArgs e)
        {
            TextBlock tmpTextBlock = sender as TextBlock;
            Panel.SetZIndex(tmpTextBlock, 100);

            tmpTextBlock.Background = Brushes.White; //Need to cover texts above tooltips
            
            //Scale text in the screentip if the GUI is not set to NORMAL zoom
            if (tmpTextBlock.ToolTip != null)
            {
                Slider scaleSliderFormIsVisible = mainWindow.FindName("scaleSliderForm") as Slider;

                TextBlock textBlock = (tmpTextBlock.ToolTip as ScreenTip).Description as TextBlock;
                textBlock.FontSize = Double.Parse(textBlock.Tag.ToString()) * scaleSliderFormIsVisible.Value;
            }
        }

        void DebugInfoObject_MouseLeave(object sender, MouseEventArgs e)
        {
            TextBlock tmpTextBlock = sender as TextBlock;
            Panel.SetZIndex(tmpTextBlock, 1);

            tmpTextBlock.Background = Brushes.Transparent;
        }

        public void SetShowDebugInfo(Boolean show, Boolean updatecontrols, Boolean showXBRL = false, Canvas Canvas = null)
        {
            if (show == showDebugInfo)
                return;

            List<object> tmpDebugInfo = GetDebugInfoVariables();

            Canvas tmpProcessingCanvas = null;
            if (tmpDebugInfo.Count != 0)
                tmpProcessingCanvas = tmpDebugInfo[0] as Canvas;

            if (Canvas != null)
                tmpProcessingCanvas = Canvas;

            if (tmpProcessingCanvas == null)
                return;

            Mouse.SetCursor(Cursors.Wait);
            tmpDebugInfo.Clear();

            showDebugInfo = show;

            List<object> controlList = new List<object>();

            GetAllDebugInfoControls(tmpProcessingCanvas, ref controlList);

            for (int i = 0; i < controlList.Count; i++)
            {
                HandleDebugInfoObject(tmpProcessingCanvas, controlList[i], i, showXBRL);
            }

            controlList.Clear();

            if (showDebugInfo == false)
            {
                //Restore hintTexts
                for (int i = 0; i < hintTextList.Count; i++)
                {
                    UpdateHintText(hintTextList[i]); 
                }
            }

            if (showDebugInfo == false && updatecontrols == true)
            {
                UpdateCtrls();
            }

            Mouse.SetCursor(Cursors.Arrow);
        }

        #endregion

        #region HintText
        public void SetHintText(object target, String hintText, Double? hintTextFontSize)
        {
            SetHintText(target, hintText, Brushes.LightGray, hintTextFontSize);
        }

        public void SetHintText(object target, String hintText, Brush hintTextColor)
        {
            SetHintText(target, hintText, hintTextColor, null);
        }

        public void SetHintText(object target, String hintText)
        {
            SetHintText(target, hintText, Brushes.LightGray, null);
        }

        public class HintText
        {
            public object target;
            public String hintText;
            public Brush startTextBrush;
            public Brush hintTextColor;
            public Double startFontSize;
            public Double? hintTextFontSize;

            public HintText()
            {

            }

            public HintText(object Target, String HintText, Brush HintTextColor, Double? HintTextFontSize)
            {
                target = Target;
                if (target.GetType() == typeof(TextBox))
                {
                    TextBox tb = target as TextBox;
                    startTextBrush = tb.Foreground;
                    startFontSize = tb.FontSize;
                }
                else if (target.GetType() == typeof(DateTimePicker))
                {
                    TextBox tb = DateTimePicker_GetTextBox(target as DateTimePicker);
                    startTextBrush = tb.Foreground;
                    startFontSize = tb.FontSize;
                }

                hintText = HintText;
                hintTextColor = HintTextColor;
                hintTextFontSize = HintTextFontSize;
            }
        }

        public static void UpdateHintText(HintText hintText) 
        {
        }

        public static List<HintText> hintTextList = new List<HintText>();

        public void DestroyAllHintTexts()
        {
        }

        public void RemoveHintText(object target)
        {
        }

        public void SetHintText(object target, String hintText, Brush hintTextColor, Double? hintTextFontSize)
        {
        }

        void HintText_GotFocus(object sender, RoutedEventArgs e)
        {
        }

        void HintText_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        #endregion

        #region Static RichTextBox methods

        public static String GetRichTextBoxText(RichTextBox richTextBox)
        {
            String curText = "";
            IEnumerator<Block> e_block = richTextBox.Document.Blocks.GetEnumerator();
            e_block.Reset();
            if (e_block.MoveNext() && richTextBox.Document.Blocks.Count > 0)
            {
                do
                {
                    if (((Paragraph)e_block.Current).Inlines.FirstInline == null)
                    {
                        if (e_block.MoveNext())
                            continue;
                        break;
                    }
                    IEnumerator<Inline> e_inline = ((Paragraph)e_block.Current).Inlines.GetEnumerator();
                    e_inline.Reset();
                    if (e_inline.MoveNext())
                    {
                        do
                        {
                            if (e_inline.Current.GetType() == typeof(LineBreak))
                            {
                                curText += "\n";
                            }
                            else if (e_inline.Current.GetType() == typeof(Run))
                            {
                                curText += ((Run)e_inline.Current).Text;
                            }
                        } while (e_inline.MoveNext());
                    }
                    if (e_block.MoveNext())
                    {
                        curText += "\n";
                    }
                    else
                    {
                        break;
                    }
                } while (true);
            }

            return curText;
        }

        public static String FormatRichTextBoxForKlient(String text, RichTextBox tBoxKommentar = null)
        {
            RichTextBox tmpRichTextBox = new RichTextBox();
            if (tBoxKommentar == null)
                tBoxKommentar = tmpRichTextBox;

            tBoxKommentar.Document.Blocks.Clear();
            tBoxKommentar.AppendText(text);

            TextRange textRange = new TextRange(tBoxKommentar.Document.ContentStart, tBoxKommentar.Document.ContentEnd);
            MemoryStream ms = new MemoryStream();
            textRange.Save(ms, System.Windows.DataFormats.Text);

            return System.Text.Encoding.UTF8.GetString(ms.ToArray());
        }

        public static String GetFormattedRichTextBoxFromKlient(String text)
        {
            RichTextBox richTextBoxTmp = new RichTextBox();
            richTextBoxTmp.Document.Blocks.Clear();
            richTextBoxTmp.AppendText(text);

            return MainCore.GetRichTextBoxText(richTextBoxTmp);
        }

        public static void FormatRichTextBoxTextFromPaste(RichTextBox richTextBox)
        {
            TextRange copyAsTextRange = new TextRange(richTextBox.Document.ContentStart, richTextBox.Document.ContentEnd);

            String copyAsString = copyAsTextRange.Text;

            copyAsString = copyAsString.Replace("\r\n", "(=¤=)");

            if (copyAsString != "" && copyAsString.Substring(copyAsString.Length - 5, 5) == "(=¤=)")
                copyAsString = copyAsString.Substring(0, copyAsString.Length - 5);

            String[] linesFromPaste = copyAsString.Split(new String[] { "(=¤=)" }, System.StringSplitOptions.None);

            richTextBox.Document.Blocks.Clear();
            for (int i = 0; i < linesFromPaste.Length; i++)
            {
                if (linesFromPaste[i] == "")
                    continue;
                Paragraph p1 = new Paragraph();
                Run run1 = new Run(linesFromPaste[i]);
                p1.Inlines.Add(run1);
                richTextBox.Document.Blocks.Add(p1);
            }
        }

        public static void SetRichTextBoxText(RichTextBox richTextBox, String text)
        {
            richTextBox.Document.Blocks.Clear();

            String nLine = "";
            nLine += "\n";
            if (text.Contains(nLine))
            {
                String[] Text = text.Split(new Char[] { '\n' });
                for (int n = 0; n < Text.Length; n++)
                {
                    Paragraph p1 = new Paragraph(new Run(Text[n]) { });
                    p1.LineHeight = 1;
                    richTextBox.Document.Blocks.Add(p1);
                }
            }
            else
            {
                Paragraph p1 = new Paragraph(new Run(text) { });
                p1.LineHeight = 1;
                richTextBox.Document.Blocks.Add(p1);
            }
        }

        #endregion

        #region CoreTextBox Functionality

        public static HintText GetHintText(TextBox target)
        {
            for (int i = 0; i < hintTextList.Count; i++)
            {
                if (hintTextList[i].target == target)
                {
                    return hintTextList[i];
                }
            }

            return null;
        }

        public static void SetWarningTextBoxStyle(TextBox textBox, WarningManager.FormWarningType type)
        {
            if (type == WarningManager.FormWarningType.ERROR)
            {
                textBox.BorderBrush = Brushes.Red;
            }
            else if (type == WarningManager.FormWarningType.WARNING)
            {
                textBox.BorderBrush = Brushes.Orange;
            }
            else if (type == WarningManager.FormWarningType.NONE)
            {
                textBox.BorderBrush = GetDefaultBorderBrush();
            }
        }

        public static System.Windows.Media.Brush GetDefaultBorderBrush()
        {
            return new SolidColorBrush(Color.FromArgb(255, 132, 192, 229));
        }

        #endregion

        #region Berakningshjalp

        public static void GetAllControls(object obj, ref List<object> objList, Boolean getAnyControls = false)
        {
            if (obj == null)
                return;

            if (obj.GetType() == typeof(TextBox)
                || obj.GetType() == typeof(RichTextBox)
                || obj.GetType() == typeof(CheckBox)
                || obj.GetType() == typeof(ComboBox)
                || obj.GetType() == typeof(Button)
                || obj.GetType() == typeof(DateTimePicker)
                || obj.GetType() == typeof(BarcodeProfessional)
                || obj.GetType() == typeof(TextBlock)
                || obj.GetType() == typeof(Polygon)
                || obj.GetType() == typeof(System.Windows.Shapes.Path)
                || obj is DataGrid
                )
            {
                objList.Add(obj);
                return;
            }
            else if (obj.GetType() == typeof(Expander))
            {
                Expander exp = obj as Expander;
                if (exp.Content.GetType() == typeof(Grid))
                {
                    GetAllControls(exp.Content, ref objList, getAnyControls);
                }
            }
            else if (obj.GetType() == typeof(TabControl))
            {
                TabControl tabControl = obj as TabControl;

                for (int i = 0; i < tabControl.Items.Count; i++)
                {
                    GetAllControls(tabControl.Items[i], ref objList, getAnyControls);
                }
            }
            else if (obj.GetType() == typeof(TabItem))
            {
                TabItem tabItem = obj as TabItem;
                if (tabItem.Content != null)
                {
                    GetAllControls(tabItem.Content, ref objList, getAnyControls);
                }
            }
            else if (obj.GetType() == typeof(Canvas))
            {
                Canvas canvas = obj as Canvas;

                for (int i = 0; i < canvas.Children.Count; i++)
                {
                    GetAllControls(canvas.Children[i], ref objList, getAnyControls);
                }
            }
            else if (obj.GetType() == typeof(Grid))
            {
                Grid grid = obj as Grid;

                for (int i = 0; i < grid.Children.Count; i++)
                {
                    GetAllControls(grid.Children[i], ref objList, getAnyControls);
                }
            }
            else if (obj.GetType() == typeof(StackPanel))
            {
                StackPanel stackPanel = obj as StackPanel;

                for (int i = 0; i < stackPanel.Children.Count; i++)
                {
                    GetAllControls(stackPanel.Children[i], ref objList, getAnyControls);
                }
            }
            else if (obj.GetType() == typeof(ScrollViewer))
            {
                GetAllControls((obj as ScrollViewer).Content, ref objList, getAnyControls);
            }

            if (getAnyControls)
                objList.Add(obj);
        }

        public void SetupBerakningshjalpUIElements(object root)
        {
            Int64 pageNo = (PageNo - FormNo * 1000) / 5 + 1;

            DataTable dataTable = BerakningshjalpObject.GetDataTable();

            List<object> objList = new List<object>();
            GetAllControls(root, ref objList);
            for (int i = 0; i < objList.Count; i++)
            {
                if (objList[i].GetType() == typeof(TextBox))
                {
                    TextBox tmpTextBox = objList[i] as TextBox;
                    if (BerakningshjalpObject.IsValidForBerakningshjalp(tmpTextBox))
                    {
                        String[] items = tmpTextBox.Name.Split(new[] { '_' });
                        Int64 tmpPageNo = Int64.Parse(items[2]);
                        Int64 tmpFieldNo = Int64.Parse(items[3]);

                        for (int j = 0; j < dataTable.Rows.Count; j++)
                        {
                            DataRow dataRow = dataTable.Rows[j];
                            if (FormNo == Int64.Parse(dataRow[1].ToString()) && MultNo == Int64.Parse(dataRow[2].ToString()) &&
                                PageNo == Int64.Parse(dataRow[3].ToString()) && tmpFieldNo == Int64.Parse(dataRow[4].ToString()) &&
                                pageNo == tmpPageNo)
                            {
                                SetupBerakningshjalpUIElement(tmpTextBox);
                                break;
                            }
                        }
                    }
                }
            }

            objList.Clear();
        }

        public void RemoveAllBerakningshjalpUIElements(object root)
        {
            List<object> objList = new List<object>();
            GetAllControls(root, ref objList);
            for (int i = 0; i < objList.Count; i++)
            {
                if (objList[i].GetType() == typeof(Polygon))
                {
                    Polygon triangle = objList[i] as Polygon;
                    if (triangle.Tag != null && triangle.Tag.ToString().StartsWith("Berakningshjalp"))
                    {
                        if (triangle.Parent.GetType() == typeof(Canvas))
                            (triangle.Parent as Canvas).Children.Remove(triangle);
                        else if (triangle.Parent.GetType() == typeof(Grid))
                            (triangle.Parent as Grid).Children.Remove(triangle);
                    }
                }
            }

            objList.Clear();
        }

        public void RemoveBerakningshjalpUIElement(object root, TextBox target)
        {
            List<object> objList = new List<object>();

            GetAllControls(root, ref objList);

            String[] items = target.Name.Split(new[] { '_' });
            Int64 tmpPageNo = Int64.Parse(items[2]);
            Int64 tmpFieldNo = Int64.Parse(items[3]);

            String templateName = ApplicationInfo.FormInfo.GetWorksheetName(FormNo) + "_" + tmpPageNo;
            Canvas tmpCanvas = (mainWindow.FindResource(templateName) as ControlTemplate).LoadContent() as Canvas;
            TextBox tmpTextBox = tmpCanvas.FindName(target.Name) as TextBox;

            ScreenTipService.SetScreenTipHeader(target, ScreenTipService.GetScreenTipHeader(tmpTextBox));
            ScreenTipService.SetScreenTipDescription(target, ScreenTipService.GetScreenTipDescription(tmpTextBox));

            for (int i = 0; i < objList.Count; i++)
            {
                if (objList[i].GetType() == typeof(Polygon))
                {
                    Polygon triangle = objList[i] as Polygon;
                    if (triangle.Tag != null && triangle.Tag.ToString().StartsWith("Berakningshjalp"))
                    {
                        Int64 fieldNo = Int64.Parse(triangle.Tag.ToString().Split(new[] { '_' })[1]);
                        if (tmpFieldNo == fieldNo)
                        {
                            if (triangle.Parent.GetType() == typeof(Canvas))
                            {
                                Canvas canvas = triangle.Parent as Canvas;
                                canvas.Children.Remove(triangle);
                                canvas.UpdateLayout();
                            }
                            else if (triangle.Parent.GetType() == typeof(Grid))
                            {
                                Grid grid = triangle.Parent as Grid;
                                grid.Children.Remove(triangle);
                                grid.UpdateLayout();
                            }

                            objList.Clear();
                            return;
                        }
                    }
                }
            }
            objList.Clear();
        }

        public void SetupBerakningshjalpUIElement(TextBox target)
        {
            double width = 5;

            Polygon triangle = new Polygon();

            triangle.Stroke = System.Windows.Media.Brushes.Black;
            triangle.Fill = System.Windows.Media.Brushes.Blue;
            triangle.StrokeThickness = 0.2;
            Point point0 = new Point(0, 0);
            Point point1 = new Point(-width, 0);
            Point point2 = new Point(0, width);

            PointCollection myPointCollection = new PointCollection();
            myPointCollection.Add(point0);
            myPointCollection.Add(point1);
            myPointCollection.Add(point2);
            triangle.Points = myPointCollection;

            triangle.IsHitTestVisible = false;
            triangle.Focusable = false;

            if (target.Parent.GetType() == typeof(Canvas))
            {
                Canvas canvas = target.Parent as Canvas;
                canvas.Children.Add(triangle);
                canvas.UpdateLayout();
            }
            else if (target.Parent.GetType() == typeof(Grid))
            {
                Grid grid = target.Parent as Grid;
                grid.Children.Add(triangle);
                grid.UpdateLayout();
            }

            String[] items = target.Name.Split(new[] { '_' });
            triangle.Tag = "Berakningshjalp_" + items[3];

            double padding = 1;

            Canvas.SetTop(triangle, Canvas.GetTop(target) + padding);
            Canvas.SetLeft(triangle, Canvas.GetLeft(target) + target.Width - padding);


            Int64 tmpFieldNo = Int64.Parse(items[3]);
            if (BerakningshjalpObject.BerakningshjalpExist(FormNo, MultNo, PageNo, tmpFieldNo))
            {
                BerakningshjalpObject berakningshjalpObject = BerakningshjalpObject.GetBerakningshjalp(FormNo, MultNo, PageNo, tmpFieldNo);

                if ((berakningshjalpObject.RadioButtonStatus == 0 && (berakningshjalpObject.Anteckningar != "" || berakningshjalpObject.HasValidBeloppRows())) ||
                    (berakningshjalpObject.RadioButtonStatus == 1 && (berakningshjalpObject.Anteckningar != "" || berakningshjalpObject.Formel != "")))
                {
                    if (ScreenTipService.GetScreenTipHeader(target) != null || ScreenTipService.GetScreenTipDescription(target) != null || ScreenTipService.GetScreenTipImageSource(target) != null)
                    {
                        ScreenTipService.SetScreenTipHeader(target, null);
                        ScreenTipService.SetScreenTipDescription(target, null);
                        ScreenTipService.SetScreenTipImageSource(target, null);
                    }

                    TextBlock tmpTextBlockScreenTipHeader = new TextBlock();
                    tmpTextBlockScreenTipHeader.FontSize = 12;
                    tmpTextBlockScreenTipHeader.FontFamily = new FontFamily("Segoe UI");
                    tmpTextBlockScreenTipHeader.TextAlignment = TextAlignment.Left;
                    tmpTextBlockScreenTipHeader.Text = "Beräkningshjälp och anteckningar";

                    Canvas tmpCanvas = new Canvas();
                    TextBlock itemTextBlock = null;

                    tmpCanvas.Width = 400;

                    Double rowTop = 20;
                    Double canvasTop = 0;

                    if (berakningshjalpObject.RadioButtonStatus == 0)
                    {
                        if (berakningshjalpObject.HasValidBeloppRows())
                        {
                            Int64 rowCount = 0;
                            for (int i = 0; i < berakningshjalpObject.BeloppRowList.Count; i++)
                            {
                                if (berakningshjalpObject.BeloppRowList[i].Belopp != "" || berakningshjalpObject.BeloppRowList[i].Specifikation != "")
                                {
                                    if (rowCount >= 10)
                                    {
                                        itemTextBlock = new TextBlock();
                                        itemTextBlock.FontSize = 12;
                                        itemTextBlock.FontFamily = new FontFamily("Segoe UI");

                                        tmpCanvas.Children.Add(itemTextBlock);
                                        itemTextBlock.TextAlignment = TextAlignment.Left;
                                        itemTextBlock.Width = 300;
                                        itemTextBlock.Text = "...";
                                        Canvas.SetTop(itemTextBlock, canvasTop);

                                        canvasTop += rowTop;

                                        break;
                                    }

                                    if (tmpCanvas.Children.Count == 0)
                                    {
                                        //Titles
                                        itemTextBlock = new TextBlock();
                                        itemTextBlock.FontSize = 12;
                                        itemTextBlock.FontFamily = new FontFamily("Segoe UI");

                                        tmpCanvas.Children.Add(itemTextBlock);
                                        itemTextBlock.TextAlignment = TextAlignment.Left;
                                        itemTextBlock.Width = 300;
                                        itemTextBlock.Text = "Specifikation";

                                        itemTextBlock = new TextBlock();
                                        itemTextBlock.FontSize = 12;
                                        itemTextBlock.FontFamily = new FontFamily("Segoe UI");

                                        tmpCanvas.Children.Add(itemTextBlock);
                                        itemTextBlock.TextAlignment = TextAlignment.Right;
                                        itemTextBlock.Width = 100;
                                        itemTextBlock.Text = "Belopp";
                                        Canvas.SetLeft(itemTextBlock, 300);

                                        canvasTop += rowTop;
                                    }

                                    //Row
                                    itemTextBlock = new TextBlock();
                                    itemTextBlock.FontSize = 12;
                                    itemTextBlock.FontFamily = new FontFamily("Segoe UI");

                                    tmpCanvas.Children.Add(itemTextBlock);
                                    itemTextBlock.TextAlignment = TextAlignment.Left;
                                    itemTextBlock.Text = berakningshjalpObject.BeloppRowList[i].Specifikation;
                                    itemTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                                    itemTextBlock.Width = 300;
                                    Canvas.SetTop(itemTextBlock, canvasTop);

                                    itemTextBlock = new TextBlock();
                                    itemTextBlock.FontSize = 12;
                                    itemTextBlock.FontFamily = new FontFamily("Segoe UI");

                                    tmpCanvas.Children.Add(itemTextBlock);
                                    itemTextBlock.TextAlignment = TextAlignment.Right;
                                    itemTextBlock.Text = berakningshjalpObject.BeloppRowList[i].Belopp;
                                    itemTextBlock.Width = 100;
                                    Canvas.SetTop(itemTextBlock, canvasTop);
                                    Canvas.SetLeft(itemTextBlock, 300);

                                    canvasTop += rowTop;
                                    rowCount++;
                                }
                            }

                            if (rowCount > 0)
                            {
                                //Sum
                                itemTextBlock = new TextBlock();
                                itemTextBlock.FontSize = 12;
                                itemTextBlock.FontFamily = new FontFamily("Segoe UI");

                                tmpCanvas.Children.Add(itemTextBlock);
                                itemTextBlock.TextAlignment = TextAlignment.Left;
                                itemTextBlock.Text = "Summa";
                                itemTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                                itemTextBlock.FontWeight = FontWeights.Bold;
                                itemTextBlock.Width = 300;
                                Canvas.SetTop(itemTextBlock, canvasTop);

                                itemTextBlock = new TextBlock();
                                itemTextBlock.FontSize = 12;
                                itemTextBlock.FontFamily = new FontFamily("Segoe UI");

                                tmpCanvas.Children.Add(itemTextBlock);
                                itemTextBlock.TextAlignment = TextAlignment.Right;
                                itemTextBlock.Text = berakningshjalpObject.Summa;
                                itemTextBlock.FontWeight = FontWeights.Bold;
                                itemTextBlock.Width = 100;
                                Canvas.SetTop(itemTextBlock, canvasTop);
                                Canvas.SetLeft(itemTextBlock, 300);

                                canvasTop += rowTop;
                            }
                        }

                        if (berakningshjalpObject.Anteckningar != "")
                        {
                            //Notes
                            if (tmpCanvas.Children.Count > 0)
                            {
                                canvasTop += rowTop;
                            }

                            itemTextBlock = new TextBlock();
                            itemTextBlock.FontSize = 12;
                            itemTextBlock.FontFamily = new FontFamily("Segoe UI");
                            itemTextBlock.TextAlignment = TextAlignment.Left;

                            tmpCanvas.Children.Add(itemTextBlock);
                            itemTextBlock.Width = 400;
                            itemTextBlock.MaxHeight = 100;
                            itemTextBlock.TextWrapping = TextWrapping.Wrap;
                            itemTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                            itemTextBlock.Text = berakningshjalpObject.Anteckningar;
                            Canvas.SetTop(itemTextBlock, canvasTop);
                        }
                    }
                    else
                    {
                        if (berakningshjalpObject.Formel != "")
                        {
                            itemTextBlock = new TextBlock();
                            itemTextBlock.FontSize = 12;
                            itemTextBlock.FontFamily = new FontFamily("Segoe UI");
                            itemTextBlock.TextAlignment = TextAlignment.Left;

                            tmpCanvas.Children.Add(itemTextBlock);
                            itemTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                            itemTextBlock.Width = 400;
                            itemTextBlock.Text = "Formel: " + berakningshjalpObject.Formel;

                            canvasTop += rowTop;

                            //Sum
                            itemTextBlock = new TextBlock();
                            itemTextBlock.FontSize = 12;
                            itemTextBlock.FontFamily = new FontFamily("Segoe UI");

                            tmpCanvas.Children.Add(itemTextBlock);
                            itemTextBlock.TextAlignment = TextAlignment.Left;
                            itemTextBlock.Text = "Summa";
                            itemTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                            itemTextBlock.FontWeight = FontWeights.Bold;
                            itemTextBlock.Width = 300;
                            Canvas.SetTop(itemTextBlock, canvasTop);

                            itemTextBlock = new TextBlock();
                            itemTextBlock.FontSize = 12;
                            itemTextBlock.FontFamily = new FontFamily("Segoe UI");

                            tmpCanvas.Children.Add(itemTextBlock);
                            itemTextBlock.TextAlignment = TextAlignment.Right;
                            itemTextBlock.Text = berakningshjalpObject.Summa;
                            itemTextBlock.FontWeight = FontWeights.Bold;
                            itemTextBlock.Width = 100;
                            Canvas.SetTop(itemTextBlock, canvasTop);
                            Canvas.SetLeft(itemTextBlock, 300);

                            canvasTop += rowTop;
                        }

                        if (berakningshjalpObject.Anteckningar != "")
                        {
                            //Notes
                            if (tmpCanvas.Children.Count > 0)
                            {
                                canvasTop += rowTop;
                            }

                            itemTextBlock = new TextBlock();
                            itemTextBlock.FontSize = 12;
                            itemTextBlock.FontFamily = new FontFamily("Segoe UI");
                            itemTextBlock.TextAlignment = TextAlignment.Left;

                            tmpCanvas.Children.Add(itemTextBlock);
                            itemTextBlock.Width = 400;
                            itemTextBlock.MaxHeight = 100;
                            itemTextBlock.TextWrapping = TextWrapping.Wrap;
                            itemTextBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                            itemTextBlock.Text = berakningshjalpObject.Anteckningar;
                            Canvas.SetTop(itemTextBlock, canvasTop);
                        }
                    }

                    //Get size of canvas to be able to center screentip
                    itemTextBlock = tmpCanvas.Children[tmpCanvas.Children.Count - 1] as TextBlock;
                    itemTextBlock.UpdateLayout();
                    itemTextBlock.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                    Size desiredSize = itemTextBlock.DesiredSize;

                    tmpCanvas.Height = Canvas.GetTop(tmpCanvas.Children[tmpCanvas.Children.Count - 1]) + desiredSize.Height;

                    ScreenTip tmpScreenTip = new ScreenTip();
                    tmpScreenTip.Width = 450;
                    tmpScreenTip.Height = tmpCanvas.Height + 55;
                    tmpScreenTip.Header = tmpTextBlockScreenTipHeader;
                    tmpScreenTip.Description = tmpCanvas;
                    tmpScreenTip.HorizontalContentAlignment = HorizontalAlignment.Left;
                    tmpScreenTip.HorizontalAlignment = HorizontalAlignment.Left;

                    target.ToolTip = tmpScreenTip;
                    ToolTipService.SetShowDuration(target, 3600000);
                }
            }
        }

        public void TextBox_ValueChanged(TextBox target)
        {
            //Remove it if it exists and all fields are empty

            if (BerakningshjalpObject.IsValidForBerakningshjalp(target))
            {
                String[] items = target.Name.Split(new[] { '_' });
                Int64 tmpFieldNo = Int64.Parse(items[3]);
                if (BerakningshjalpObject.BerakningshjalpExist(FormNo, MultNo, PageNo, tmpFieldNo))
                {
                    BerakningshjalpObject berakningshjalpObject = BerakningshjalpObject.GetBerakningshjalp(FormNo, MultNo, PageNo, tmpFieldNo);

                    berakningshjalpObject.Formel = "";

                    BerakningshjalpObject.SaveBerakningshjalp(berakningshjalpObject);

                    if (BerakningshjalpObject.IsBerakningshjalpEmpty(berakningshjalpObject))
                    {
                        BerakningshjalpObject.RemoveBerakningshjalp(berakningshjalpObject);

                        RemoveBerakningshjalpUIElement(target.Parent, target);
                    }
                }
            }
        }

        public virtual void OpenBerakningshjalp(TextBox target)
        {

        }

        public class BerakningshjalpObject
        {
            public List<BerakningshjalpObject_Row> BeloppRowList = new List<BerakningshjalpObject_Row>();
            public class BerakningshjalpObject_Row
            {
                public String Specifikation;
                public String Belopp;
            }

            public Int64 FormNo;
            public Int64 MultNo;
            public Int64 PageNo;
            public Int64 FieldNo;

            public String Rubrik;
            public String Summa;
            public String Anteckningar;

            public String Formel;

            //Status 0 = beloppsberäkningslista, 1 = formel
            public Int32 RadioButtonStatus;

            public static Boolean IsValidForBerakningshjalp(TextBox textBox)
            {
                if (textBox.Name == "")
                    return false;

                if (textBox.Tag == null)
                    return false;

                if (textBox.Tag.ToString() == "L" || textBox.Tag.ToString() == "LF" || textBox.Tag.ToString() == "LS" ||
                    textBox.Tag.ToString() == "D" || textBox.Tag.ToString() == "DS" || textBox.Tag.ToString() == "DD" || textBox.Tag.ToString() == "DDS" ||
                    textBox.Tag.ToString() == "F" || textBox.Tag.ToString() == "FD" || textBox.Tag.ToString() == "FS")
                    return true;
                return false;
            }

            private static DataTable overrideDataTable;
            public static void OverrideDataTable(DataTable dataTable)
            {
                overrideDataTable = dataTable;
            }

            public static DataTable GetDataTable()
            {
                if (overrideDataTable != null)
                    return overrideDataTable;

                return MainCore.Instance.TableModel.GetTable("Berakningshjalp");
            }

            /// <summary>
            /// Move Berakningshjalp by FieldNo
            /// </summary>
            /// <param name="formNo"></param>
            /// <param name="multNo"></param>
            /// <param name="pageNo"></param>
            /// <param name="fieldNo"></param>
            /// <param name="toFieldNo"></param>
            public static void MoveBerakningshjalp(Int64 formNo, Int64 multNo, Int64 pageNo, Int64 fieldNo, Int64 toFieldNo)
            {
                DataTable dataTable = GetDataTable();
                String query = "FormNo = '" + formNo + "' AND MultNo = '" + multNo + "' AND PageNo = '" + pageNo + "' AND FieldNo = '" + fieldNo + "'";
                DataRow[] rowsToRemove = dataTable.Select(query);
                foreach (DataRow row in rowsToRemove)
                {
                    if (row.RowState != DataRowState.Detached)
                    {
                        BerakningshjalpObject object0 = GetBerakningshjalp(Int64.Parse(row[1].ToString()), Int64.Parse(row[2].ToString()), Int64.Parse(row[3].ToString()), Int64.Parse(row[4].ToString()));
                        RemoveBerakningshjalp(object0);
                        object0.FieldNo = toFieldNo;
                        SaveBerakningshjalp(object0);
                    }
                }
            }

            public static BerakningshjalpObject GetBerakningshjalp(Int64 formNo, Int64 multNo, Int64 pageNo, Int64 fieldNo, DataTable table = null)
            {
                BerakningshjalpObject returnValue = new BerakningshjalpObject(formNo, multNo, pageNo, fieldNo);

                //Retrieve old information if Berakningshjalp exists

                DataTable dataTable = null;
                if (table == null)
                    dataTable = GetDataTable();
                else
                    dataTable = table;

                String query = "FormNo = '" + formNo + "' AND MultNo = '" + multNo + "' AND PageNo = '" + pageNo + "' AND FieldNo = '" + fieldNo + "'";
                DataRow[] rowsToRemove = dataTable.Select(query);
                foreach (DataRow row in rowsToRemove)
                {
                    if (row.RowState != DataRowState.Detached)
                    {
                        String type = row[0].ToString();
                        if (type == "Rubrik")
                        {
                            returnValue.Rubrik = row[5].ToString();
                        }
                        else if (type == "Summa")
                        {
                            returnValue.Summa = row[8].ToString();
                        }
                        else if (type == "Anteckningar")
                        {
                            returnValue.Anteckningar = FileSerializer.Constants.FixNewlineSigns(row[9].ToString());
                        }
                        else if (type == "Formel")
                        {
                            returnValue.Formel = row[10].ToString();
                        }
                        else if (type == "RadioButtonStatus")
                        {
                            returnValue.RadioButtonStatus = Int32.Parse(row[11].ToString());
                        }
                        else if (type == "BeloppRow")
                        {
                            BerakningshjalpObject_Row row_0 = new BerakningshjalpObject_Row();
                            row_0.Specifikation = row[6].ToString();
                            row_0.Belopp = row[7].ToString();

                            returnValue.BeloppRowList.Add(row_0);
                        }
                    }
                }

                return returnValue;
            }

            public static bool IsBerakningshjalpEmpty(BerakningshjalpObject obj)
            {
                double num = 0;

                for (int i = 0; i < obj.BeloppRowList.Count; i++)
                {
                    double.TryParse(obj.BeloppRowList[i].Belopp, out num);
                    if (num != 0)
                        return false;
                    if (obj.BeloppRowList[i].Specifikation != "")
                        return false;
                }

                if (obj.Anteckningar != "")
                    return false;
                if (obj.Rubrik != "")
                    return false;
                if (obj.Formel != "")
                    return false;

                return true;
            }

            public static void RemoveBerakningshjalp(BerakningshjalpObject obj)
            {
                DataTable dataTable = GetDataTable();

                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow row = dataTable.Rows[i];
                    if (obj.FormNo == Int64.Parse(row[1].ToString()) && obj.MultNo == Int64.Parse(row[2].ToString()) &&
                        obj.PageNo == Int64.Parse(row[3].ToString()) && obj.FieldNo == Int64.Parse(row[4].ToString()))
                    {
                        dataTable.Rows.RemoveAt(i--);
                    }
                }
            }

            public static void RemoveBerakningshjalp(Form form)
            {
                DataTable dataTable = GetDataTable();

                for (int i = 0; i < dataTable.Rows.Count; i++)
                {
                    DataRow row = dataTable.Rows[i];
                    if (form.FormNo == Int64.Parse(row[1].ToString()) && form.MultNo == Int64.Parse(row[2].ToString()))
                    {
                        dataTable.Rows.RemoveAt(i--);
                    }
                }
            }

            public static Boolean BerakningshjalpExist(Int64 formNo, Int64 multNo, Int64 pageNo, Int64 fieldNo)
            {
                DataTable dataTable = GetDataTable();
                String query = "FormNo = '" + formNo + "' AND MultNo = '" + multNo + "' AND PageNo = '" + pageNo + "' AND FieldNo = '" + fieldNo + "'";
                DataRow[] rowsToRemove = dataTable.Select(query);
                foreach (DataRow row in rowsToRemove)
                {
                    if (row.RowState != DataRowState.Detached)
                    {
                        return true;
                    }
                }
                return false;
            }

            public static void SaveBerakningshjalp(BerakningshjalpObject obj, DataTable table = null)
            {
                RemoveBerakningshjalp(obj);

                if (IsBerakningshjalpEmpty(obj))
                    return;

                DataTable dataTable = null;
                if (table == null)
                    dataTable = GetDataTable();
                else
                    dataTable = table;

                DataRow row = dataTable.NewRow();

                int pos0 = 0;
                row[pos0++] = "Rubrik";
                row[pos0++] = obj.FormNo.ToString();
                row[pos0++] = obj.MultNo.ToString();
                row[pos0++] = obj.PageNo.ToString();
                row[pos0++] = obj.FieldNo.ToString();
                row[pos0++] = obj.Rubrik;
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                dataTable.Rows.Add(row);

                row = dataTable.NewRow();
                pos0 = 0;
                row[pos0++] = "Summa";
                row[pos0++] = obj.FormNo.ToString();
                row[pos0++] = obj.MultNo.ToString();
                row[pos0++] = obj.PageNo.ToString();
                row[pos0++] = obj.FieldNo.ToString();
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = obj.Summa;
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                dataTable.Rows.Add(row);

                row = dataTable.NewRow();
                pos0 = 0;
                row[pos0++] = "Anteckningar";
                row[pos0++] = obj.FormNo.ToString();
                row[pos0++] = obj.MultNo.ToString();
                row[pos0++] = obj.PageNo.ToString();
                row[pos0++] = obj.FieldNo.ToString();
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = FileSerializer.Constants.FixNewlineSigns(obj.Anteckningar);
                row[pos0++] = "";
                row[pos0++] = "";
                dataTable.Rows.Add(row);

                row = dataTable.NewRow();
                pos0 = 0;
                row[pos0++] = "Formel";
                row[pos0++] = obj.FormNo.ToString();
                row[pos0++] = obj.MultNo.ToString();
                row[pos0++] = obj.PageNo.ToString();
                row[pos0++] = obj.FieldNo.ToString();
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = obj.Formel;
                row[pos0++] = "";
                dataTable.Rows.Add(row);


                row = dataTable.NewRow();
                pos0 = 0;
                row[pos0++] = "RadioButtonStatus";
                row[pos0++] = obj.FormNo.ToString();
                row[pos0++] = obj.MultNo.ToString();
                row[pos0++] = obj.PageNo.ToString();
                row[pos0++] = obj.FieldNo.ToString();
                row[pos0++] = ""; //dummy, has previously been used for something
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = "";
                row[pos0++] = obj.RadioButtonStatus;
                dataTable.Rows.Add(row);

                //Lägg till berg med rader
                for (int i = 0; i < obj.BeloppRowList.Count; i++)
                {
                    row = dataTable.NewRow();
                    pos0 = 0;
                    row[pos0++] = "BeloppRow";
                    row[pos0++] = obj.FormNo.ToString();
                    row[pos0++] = obj.MultNo.ToString();
                    row[pos0++] = obj.PageNo.ToString();
                    row[pos0++] = obj.FieldNo.ToString();
                    row[pos0++] = "";
                    row[pos0++] = obj.BeloppRowList[i].Specifikation;
                    row[pos0++] = obj.BeloppRowList[i].Belopp;
                    row[pos0++] = "";
                    row[pos0++] = "";
                    row[pos0++] = "";
                    row[pos0++] = "";
                    dataTable.Rows.Add(row);
                }
                dataTable.AcceptChanges();
            }

            public BerakningshjalpObject()
            {
            }

            public BerakningshjalpObject(Int64 formNo, Int64 multNo, Int64 pageNo, Int64 fieldNo)
            {
                FormNo = formNo;
                MultNo = multNo;
                PageNo = pageNo;
                FieldNo = fieldNo;

                Rubrik = "";

                Summa = "";
                Anteckningar = "";

                Formel = "";
                RadioButtonStatus = 0;
            }

            public void UpdateSum(TextBox target)
            {
                double sum = 0;

                if (RadioButtonStatus == 1)
                {
                    if (Formel != "")
                    {
                        sum = CoreMain.MainCore.Calculation.GetCalculatedValue(Formel);
                    }
                }
                else
                {
                    for (int i = 0; i < BeloppRowList.Count; i++)
                    {
                        BerakningshjalpObject_Row row = BeloppRowList[i];
                        double num = 0;

                        double.TryParse(row.Belopp, out num);
                        sum += num;
                    }
                }

                if (target.Tag != null && target.Tag.ToString().StartsWith("L"))
                {
                    sum = CTMath.Round(sum);
                    Summa = FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(sum.ToString(), 0));
                }
                else
                {
                    Summa = FormatString.ThousandSeparator(FormatString.SetNoOfDecimals(sum.ToString(), 2));
                }

                if (Summa == "")
                    Summa = "0";
            }

            public Boolean HasValidBeloppRows()
            {
                for (int i = 0; i < BeloppRowList.Count; i++)
                {
                    BerakningshjalpObject_Row row = BeloppRowList[i];
                    double num = 0;

                    double.TryParse(row.Belopp, out num);
                    if (num != 0)
                        return true;
                    if (row.Specifikation != "")
                        return true;
                }

                return false;
            }
        }
        #endregion

        #region MultipleInterval Validation

        public class MultipleInterval
        {
            public MultipleInterval(String multipleInterval)
            {
                String[] intervalStrings = multipleInterval.Split(new Char[] { ',' });
                foreach (String intervalString in intervalStrings)
                {
                    String tmpIntervalString = intervalString.Replace(" ", "");
                    if (tmpIntervalString.Contains("-"))
                    {
                        String[] values = tmpIntervalString.Split(new Char[] { '-' });
                        intervals.Add(new Interval(values[0], values[1]));
                    }
                    else
                    {
                        intervals.Add(new Interval(tmpIntervalString, tmpIntervalString));
                    }
                }
            }

            private List<Interval> intervals = new List<Interval>();

            public Boolean IsValid()
            {
                if (intervals.Count > 0)
                    return true;
                return false;
            }

            public Boolean IsInInterval(String value)
            {
                for (int i = 0; i < intervals.Count; i++)
                {
                    if (intervals[i].IsInInterval(value) == false)
                        return false;
                }
                return true;
            }

            public Boolean IsInIntervalSingleMatch(String value)
            {
                for (int i = 0; i < intervals.Count; i++)
                {
                    if (intervals[i].IsInInterval(value))
                        return true;
                }
                return false;
            }

            public void Clear()
            {
                intervals.Clear();
            }
        }

        public class Interval
        {
            public Interval(String value1, String value2)
            {
                Value1 = value1;
                Value2 = value2;
            }

            private String Value1 = "";
            private String Value2 = "";

            public Boolean IsValid()
            {
                if (Value1 != "" && Value2 != "")
                    return true;
                return false;
            }

            public Boolean IsInInterval(String value)
            {
                double valueNum, value1Num, value2Num;

                //Is it a number?
                if (double.TryParse(value, out valueNum) && double.TryParse(Value1, out value1Num) && double.TryParse(Value2, out value2Num))
                {
                    if (valueNum.CompareTo(value1Num) >= 0 && valueNum.CompareTo(value2Num) <= 0)
                        return true;
                }
                else
                {
                    if (value.CompareTo(Value1) >= 0 && value.CompareTo(Value2) <= 0)
                        return true;
                }

                return false;
            }
        }
        #endregion

        #region DebugTimer

        public class DebugTimer
        {
            static String stopMessage = "";
            static DateTime debugTimer = DateTime.MinValue;

            public static void Start(String message = "")
            {
                debugTimer = DateTime.Now;
                stopMessage = message;
            }

            public static void Stop()
            {
                if (debugTimer == DateTime.MinValue)
                {
                    CoreSharedResources.Dialogs.QuickMessage.Show("Funktionen Start måste kallas innan funktionen Stop.", CoreSharedResources.Dialogs.QuickMessage.Image.ERROR);
                    return;
                }

                DateTime stopTimer = DateTime.Now;
                TimeSpan timeSpan = stopTimer.Subtract(debugTimer);
                String result = timeSpan.TotalSeconds.ToString();

                debugTimer = DateTime.MinValue;

                System.Windows.Clipboard.SetData(System.Windows.DataFormats.Text, stopMessage + ": " + result + " sekunder\n");

                CoreSharedResources.Dialogs.QuickMessage.Show(stopMessage + "\nDet gick " + result + " sekunder mellan kallningen av funktionerna Start och Stop.", result + " sekunder");
            }
        }

        #endregion

        #region ButtonCheckBox

        public static class ButtonCheckBox
        {
            public static void SetChecked(ActiproSoftware.Windows.Controls.Ribbon.Controls.Button _button, Boolean _checked)
            {
                String[] layers = _button.Uid.Split(new Char[] { '|' });
                String img1 = layers[0];
                String img2 = layers[1];

                BitmapImage bitmap = new BitmapImage();
                bitmap.BeginInit();

                if (_checked)
                {
                    bitmap.UriSource = new Uri(img2, UriKind.Relative);
                }
                else
                {
                    bitmap.UriSource = new Uri(img1, UriKind.Relative);
                }

                bitmap.EndInit();
                _button.ImageSourceSmall = bitmap;
            }
        }
        #endregion

        #region Detect if value change has been made at any basic GUI controls
        public class ChangeFoundHelper
        {
            protected List<String> listOfStrings = new List<string>();

            public ChangeFoundHelper(object obj)
            {
                SetupListOfStrings(obj, ref listOfStrings);
            }

            static ChangeFoundHelper startupHelper = null;
            public static void SetupStartup(object obj)
            {
                if (startupHelper != null)
                {
                    startupHelper.Clear();
                }
                startupHelper = new ChangeFoundHelper(obj);
            }

            public void Clear()
            {
                listOfStrings.Clear();
            }

            public void Add(String str)
            {
                listOfStrings.Add(str);
            }

            public Boolean HasChangedComparedToStartup()
            {
                return HasChangedComparedTo(startupHelper);
            }

            public Boolean HasChangedComparedTo(ChangeFoundHelper startup, Boolean clearInput = true)
            {
                if (listOfStrings == null || startup.listOfStrings == null)
                    return true;

                //Test count
                if (listOfStrings.Count != startup.listOfStrings.Count)
                    return true;

                //Test content
                for (int i = 0; i < listOfStrings.Count; i++)
                {
                    if (listOfStrings[i] != startup.listOfStrings[i])
                        return true;
                }

                if (clearInput)
                {
                    //Reset lists in helpers since they wont be needed anyway (Save memory/time impact)
                    listOfStrings.Clear();
                }

                return false;
            }

            /// <summary>
            /// SetupListOfStringsRecursive
            /// </summary>
            /// <param name="obj"></param>
            /// <param name="strList"></param>
            public void SetupListOfStrings(object obj, ref List<String> strList)
            {
                if (obj == null)
                    return;

                if (obj.GetType() == typeof(TextBox))
                {
                    TextBox tmpTextBox = obj as TextBox;
                    strList.Add(tmpTextBox.Text);
                }
                else if (obj.GetType() == typeof(DoubleEditBox))
                {
                    DoubleEditBox tmpDoubleEditBox = obj as DoubleEditBox;
                    if (!tmpDoubleEditBox.Value.HasValue)
                        strList.Add("NULL");
                    else
                        strList.Add(tmpDoubleEditBox.Value.ToString());
                }
                else if (obj.GetType() == typeof(CheckBox))
                {
                    CheckBox tmpCheckBox = obj as CheckBox;
                    if (!tmpCheckBox.IsChecked.HasValue)
                        strList.Add("null");
                    else
                        strList.Add(tmpCheckBox.IsChecked.ToString());
                }
                else if (obj.GetType() == typeof(RadioButton))
                {
                    RadioButton tmpRadioButton = obj as RadioButton;
                    if (!tmpRadioButton.IsChecked.HasValue)
                        strList.Add("null");
                    else
                        strList.Add(tmpRadioButton.IsChecked.ToString());
                }
                else if (obj.GetType() == typeof(ComboBox))
                {
                    ComboBox tmpComboBox = obj as ComboBox;
                    strList.Add(tmpComboBox.SelectedIndex.ToString());
                }
                else if (obj.GetType() == typeof(Slider))
                {
                    Slider tmpSlider = obj as Slider;
                    strList.Add(tmpSlider.Value.ToString());
                }
                else if (obj is Window)
                {
                    Window window = obj as Window;
                    if (window.Content != null)
                    {
                        SetupListOfStrings(window.Content, ref strList);
                    }
                }
                else if (obj.GetType() == typeof(Expander))
                {
                    Expander exp = obj as Expander;
                    if (exp.Content.GetType() == typeof(Grid))
                    {
                        SetupListOfStrings(exp.Content, ref strList);
                    }
                }
                else if (obj.GetType() == typeof(TabControl))
                {
                    TabControl tabControl = obj as TabControl;

                    for (int i = 0; i < tabControl.Items.Count; i++)
                    {
                        SetupListOfStrings(tabControl.Items[i], ref strList);
                    }
                }
                else if (obj.GetType() == typeof(TabItem))
                {
                    TabItem tabItem = obj as TabItem;
                    if (tabItem.Content != null)
                    {
                        SetupListOfStrings(tabItem.Content, ref strList);
                    }
                }
                else if (obj.GetType() == typeof(Canvas))
                {
                    Canvas canvas = obj as Canvas;

                    for (int i = 0; i < canvas.Children.Count; i++)
                    {
                        SetupListOfStrings(canvas.Children[i], ref strList);
                    }
                }
                else if (obj.GetType() == typeof(Grid))
                {
                    Grid grid = obj as Grid;

                    for (int i = 0; i < grid.Children.Count; i++)
                    {
                        SetupListOfStrings(grid.Children[i], ref strList);
                    }
                }
                else if (obj.GetType() == typeof(StackPanel))
                {
                    StackPanel stackPanel = obj as StackPanel;

                    for (int i = 0; i < stackPanel.Children.Count; i++)
                    {
                        SetupListOfStrings(stackPanel.Children[i], ref strList);
                    }
                }
                else if (obj.GetType() == typeof(ScrollViewer))
                {
                    ScrollViewer theScrollViewer = obj as ScrollViewer;
                    SetupListOfStrings(theScrollViewer.Content, ref strList);
                }
                else if (obj.GetType() == typeof(Viewbox))
                {
                    Viewbox viewBox = obj as Viewbox;
                    SetupListOfStrings(viewBox.Child, ref strList);
                }
            }
        }
        #endregion

        #region Support for CoreCalulation

        public class Calculation
        {
            #region Static variables

            private static bool HasError;
            private static bool ErrorIsSilent;

            #endregion

            #region Static methods

            public static bool IsKeyValidForCalculation(Key key)
            {
                #region Validate chars

                //Special characters
                bool isDivide = key == Key.D7 && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) || key == Key.Divide;
                bool isOpenParenthesis = key == Key.D8 && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));
                bool isCloseParenthesis = key == Key.D9 && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));
                bool isTimes = key == Key.Oem2 && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift)) || key == Key.Multiply;
                bool isDecimal = key == Key.Oem1 && (Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift));
                bool isDeadCharProcessed = key == Key.DeadCharProcessed;

                if (isDivide | isTimes | isOpenParenthesis | isCloseParenthesis | isDecimal | isDeadCharProcessed)
                    return true;

                //Numeric for 1-0
                if (key >= Key.D0 && key <= Key.D9)
                {
                    //True
                }
                //Numeric for 1-0 (Numpad)
                else if (key >= Key.NumPad0 && key <= Key.NumPad9)
                {
                    //True
                }
                else if (key == Key.Subtract || key == Key.OemMinus)
                {
                    //True
                }
                else if (key == Key.Add || key == Key.OemPlus)
                {
                    //True
                }
                else if (key == Key.Space || key == Key.Back || key == Key.Delete || key == Key.OemComma || 
                    key == Key.OemPeriod || key == Key.Decimal || key == Key.Left || key == Key.Right || key == Key.Tab || 
                    key == Key.LeftShift || key == Key.RightShift || key == Key.Return || key == Key.Return)
                {
                    //True
                }
                else
                {
                    return false;
                }

                #endregion

                return true;
            }

            public static bool GetIsValueValid(String text)
            {
                ErrorIsSilent = true;
                HasError = false;

                List<string> values = new List<string>();
                FillStringListFromText(text.Replace(" ", ""), ref values);
                CalculateValue(values);
                values.Clear();

                return !HasError;
            }

            public static double GetCalculatedValue(String text)
            {
                ErrorIsSilent = false;
                HasError = false;

                List<string> values = new List<string>();
                FillStringListFromText(text.Replace(" ", ""), ref values);
                double returnValue = CalculateValue(values);
                values.Clear();

                return returnValue;
            }

            private static void Error(String details)
            {
                if (ErrorIsSilent == false)
                {
                    Dialogs.QuickMessage.Show(details, "Fel i formeln", Dialogs.QuickMessage.Type.OK, Dialogs.QuickMessage.Image.ERROR);
                }
                HasError = true;
            }

            private static void FillStringListFromText(string text, ref List<String> calculations)
            {
                String tmpString = "";
                for (int i = 0; i < text.Length; i++)
                {
                    String tmpChar = text[i].ToString();
                    if (isOperator(tmpChar))
                    {
                        if (tmpString != "")
                        {
                            calculations.Add(tmpString);
                            tmpString = ""; 
                        }
                        calculations.Add(tmpChar);
                    }
                    else
                    {
                        tmpString += tmpChar;
                    }
                }

                if (tmpString != "")
                    calculations.Add(tmpString);

                for (int i = 1; i < calculations.Count; i++)
                {
                    string v1 = calculations[i];
                    string v0 = calculations[i - 1];
                    if (isOperator(v1) && isOperator(v0))
                    {
                        calculations[i - 1] += calculations[i];
                        calculations.RemoveAt(i);
                        i--;
                    }
                }
            }

            private static double CalculateValue(List<String> calculations)
            {
                List<string> tmpList = new List<string>();
                for (int j = 0; j < calculations.Count; j++)
                {
                    tmpList.Add(calculations[j]);
                }

                double returnValue = 0;
                try
                {
                    returnValue = double.Parse(Calculate(tmpList).ToString());
                }
                catch
                {
                    returnValue = 0;
                    Error("Syntaxen är inkorrekt.");
                }

                tmpList.Clear();

                return returnValue;
            }

            private static int GetIndexStringFromIndexChar(List<String> tmpList, int indexChar)
            {
                indexChar++;
                int indexChars = 0;

                for (int i = 0; i < tmpList.Count; i++)
                {
                    int strLen = tmpList[i].Length;
                    if (indexChar > indexChars && indexChar <= indexChars + strLen)
                    {
                        return i;
                    }
                    indexChars += strLen;
                }

                Error("Programmeringsfel");

                return -1;
            }

            private static String GetStringFromIndexChars(ref List<String> tmpList, int indexChar0, int indexChar1)
            {
                int indexChars = 0;
                bool insideRemoveArea = false;
                string curText = "";
                for (int i = 0; i < tmpList.Count; i++)
                {
                    for (int j = 0; j < tmpList[i].Length; j++)
                    {
                        if (indexChar0 == indexChars)
                        {
                            insideRemoveArea = true;
                        }

                        if (insideRemoveArea)
                        {
                            curText += tmpList[i][j];
                        }

                        if (indexChar1 == indexChars)
                        {
                            break;
                        }
                        indexChars++;
                    }
                }

                return curText;
            }

            private static void RemoveIndexStringFromIndexChars(ref List<String> tmpList, int indexChar0, int indexChar1)
            {
                int indexChars = 0;
                bool insideRemoveArea = false;
                bool isFinished = false;
                for (int i = 0; i < tmpList.Count; i++)
                {
                    for (int j = 0; j < tmpList[i].Length; j++)
                    {
                        if (indexChar0 == indexChars)
                        {
                            insideRemoveArea = true;
                        }

                        if (insideRemoveArea)
                        {
                            tmpList[i] = tmpList[i].Remove(j, 1);
                            tmpList[i] = tmpList[i].Insert(j, "§");
                        }

                        if (indexChar1 == indexChars)
                        {
                            isFinished = true;
                            break;
                        }
                        indexChars++;
                    }
                    if (isFinished)
                        break;
                }
                for (int i = 0; i < tmpList.Count; i++)
                {
                    tmpList[i] = tmpList[i].Replace("§", "");
                }
            }

            //Same as "Remove" except that replacestring is put at the place of the first character in the replaced area
            private static void ReplaceIndexStringFromIndexChars(ref List<String> tmpList, int indexChar0, int indexChar1, String replaceString)
            {
                int indexChars = 0;
                bool insideRemoveArea = false;
                bool isFinished = false;
                for (int i = 0; i < tmpList.Count; i++)
                {
                    for (int j = 0; j < tmpList[i].Length; j++)
                    {
                        if (indexChar0 == indexChars)
                        {
                            insideRemoveArea = true;
                        }

                        if (insideRemoveArea)
                        {
                            tmpList[i] = tmpList[i].Remove(j, 1);
                            tmpList[i] = tmpList[i].Insert(j, "§");
                        }

                        if (indexChar1 == indexChars)
                        {
                            isFinished = true;
                            break;
                        }
                        indexChars++;
                    }
                    if (isFinished)
                        break;
                }
                for (int i = 0; i < tmpList.Count; i++)
                {
                    int index = tmpList[i].IndexOf('§');
                    if (index != -1)
                    {
                        tmpList[i] = tmpList[i].Insert(index, replaceString);
                        break;
                    }
                }
                for (int i = 0; i < tmpList.Count; i++)
                {
                    tmpList[i] = tmpList[i].Replace("§", "");
                }

                for (int i = 0; i < tmpList.Count; i++)
                {
                    if (tmpList[i] == "")
                    {
                        tmpList.RemoveAt(i);
                        i--;
                    }
                }
            }

            private static String Calculate(List<String> calculations)
            {
                if(calculations.Count == 1)
                {
                    calculations[0] = calculations[0].Replace("(", "");
                    calculations[0] = calculations[0].Replace(")", "");

                    return calculations[0];
                }

                //check if there's any paranthesis left
                int closed = -1;
                int opened = -1;

                //concatenate the array to work with indexof
                String s = "";
                for (int i = 0; i < calculations.Count; i++)
                {
                    s += calculations[i];
                }

                for (int i = 0; i < s.Length; i++)
                {
                    char c = s[i];
                    String tmpc = c.ToString();
                    if (tmpc.Contains("("))
                    {
                        opened = i;
                    }
                    if (tmpc.Contains(")"))
                    {
                        closed = i;
                        break;
                    }
                }
                if (opened != -1 && closed != -1)
                {
                    //if the paranthesis are empty, they yank it out before we proceed to make sure
                    //we stay on track
                    int indexString0 = GetIndexStringFromIndexChar(calculations, opened);
                    int indexString1 = GetIndexStringFromIndexChar(calculations, closed);

                    if (indexString0 == indexString1)
                    {
                        RemoveIndexStringFromIndexChars(ref calculations, opened, opened);
                        RemoveIndexStringFromIndexChars(ref calculations, closed - 1, closed - 1);
                    }
                    else
                    {
                        RemoveIndexStringFromIndexChars(ref calculations, opened, opened);
                        RemoveIndexStringFromIndexChars(ref calculations, closed - 1, closed - 1);

                        string tmpPreCalculationOperator = "";
                        for (int i = indexString0; i <= indexString1 - 2; i++)
                        {
                            if (!isOperator(calculations[i]))
                            {
                                string operand1 = "";
                                if (tmpPreCalculationOperator == "")
                                {
                                    operand1 = calculations[i].Replace("(", "").Replace(")", "");
                                }
                                else
                                {
                                    operand1 = tmpPreCalculationOperator;
                                }

                                string operation = calculations[i + 1];
                                String operand2 = calculations[i + 2].Replace("(", "").Replace(")", "");
                                tmpPreCalculationOperator = HandleOperator(operand1, operand2, operation).ToString();
                            }
                        }

                        //Fyll in tmp i plats
                        ReplaceIndexStringFromIndexChars(ref calculations, opened, closed - 2, tmpPreCalculationOperator);
                    }

                    return Calculate(calculations);
                }
                else
                {
                    string tmpPostCalculationOperator = "";
                    for (int i = 0; i <= calculations.Count - 2; i++)
                    {
                        if (!isOperator(calculations[i]))
                        {
                            string operand1 = "";
                            if (tmpPostCalculationOperator == "")
                            {
                                operand1 = calculations[i];
                            }
                            else
                            {
                                operand1 = tmpPostCalculationOperator;
                            }

                            string operation = calculations[i + 1];
                            String operand2 = calculations[i + 2];
                            tmpPostCalculationOperator = HandleOperator(operand1, operand2, operation).ToString();
                        }
                    }

                    calculations.Clear();
                    calculations.Add(tmpPostCalculationOperator);

                    return calculations[0];
                }
            }

            private static object HandleOperator(string value0, string value1, string operatorInBetween)
            {
                if (operatorInBetween == "+" || operatorInBetween == "-" || operatorInBetween == "/" ||
                    operatorInBetween == "*" || operatorInBetween == "^")
                {
                    value0 = value0.Replace(".", ",");
                    value1 = value1.Replace(".", ",");

                    double value0_num = double.Parse(value0);
                    double value1_num = double.Parse(value1);

                    if (operatorInBetween == "+")
                        return value0_num + value1_num;
                    else if (operatorInBetween == "-")
                        return value0_num - value1_num;
                    else if (operatorInBetween == "/")
                        return value0_num / value1_num;
                    else if (operatorInBetween == "*")
                        return value0_num * value1_num;
                    else if (operatorInBetween == "^")
                        return Math.Pow(value0_num, value1_num);
                }
                
                Error("Operatorn är felaktig");
                return -1;
            }

            private static Boolean isOperator(String text)
            {
                return text == "+" || text == "-" || text == "/" || text == "*" || text == "^";
            }

            #endregion
        }

        #endregion

        #region Controls Reordering
        public class ControlObject
        {
            public Int32 ctrl;
            public Int32 name;

            public List<ControlObject> children; //children

            public ControlObject()
            {

            }
        }
        #endregion

        #region DateTimePicker

        /// <summary>
        /// The text shown to the user for a given text; the program's texts are written in Swedish, so it is the text itself.
        /// </summary>
        public static string GetText(string text)
        {
            return text;
        }

        public static TextBox DateTimePicker_GetTextBox(DateTimePicker dateTimePicker)
        {
            return dateTimePicker.Template.FindName("PART_EditableTextBox", dateTimePicker) as TextBox;
        }

        public static MonthCalendar DateTimePicker_GetMonthCalendar(DateTimePicker dateTimePicker)
        {
            return dateTimePicker.Template.FindName("PART_MonthCalendar", dateTimePicker) as MonthCalendar;
        }

        #endregion

        #region Detect OS

        public enum OS
        {
            Windows_95,//4.0	
            Windows_98_Second_Edition,//4.1
            Windows_98,//4.1
            Windows_Me,//4.9
            Windows_NT_3_51, //3.51
            Windows_NT_4_0, //4.0
            Windows_2000,
            Windows_XP,
            Windows_Vista, //6.0
            Windows_7, //6.1
            Windows_8,
        }

        public static OS GetOS()
        {
            OperatingSystem info = Environment.OSVersion;
            PlatformID platform = info.Platform;
            switch (platform)
            {
                case PlatformID.Win32Windows:
                    {
                        switch (info.Version.Minor)
                        {
                            case 0: return OS.Windows_95;
                            case 10:
                                if (info.Version.Revision.ToString() == "2222A")
                                    return OS.Windows_98_Second_Edition;
                                return OS.Windows_98;
                            case 90: return OS.Windows_Me;
                        }
                        break;
                    }
                case PlatformID.Win32NT:
                    {
                        switch (info.Version.Major)
                        {
                            case 3: return OS.Windows_NT_3_51;
                            case 4: return OS.Windows_NT_4_0;
                            case 5:
                                if (info.Version.Minor == 0)
                                {
                                    return OS.Windows_2000;
                                }
                                else
                                {
                                    return OS.Windows_XP;
                                }

                            case 6:
                                if (info.Version.Minor == 0)
                                {
                                    return OS.Windows_Vista;
                                }
                                else if (info.Version.Minor == 1)
                                {
                                    return OS.Windows_7;
                                }
                                else
                                {
                                    return OS.Windows_8;
                                }
                        }

                        break;
                    }
            }

            throw new NotSupportedException();
        }

        #endregion

        #region Initialization

        public static void GetFullExceptionText(Exception e, ref String refString, ref Int32 currentExceptionLevel, String applicationName, String programVersion)
        {
            if (currentExceptionLevel == 0)
            {
                //Add appversion et
                refString += DateTime.Now.ToString();
                refString += System.Environment.NewLine;
                refString += "Programversion: " + applicationName + " " + programVersion;
                refString += System.Environment.NewLine;
                refString += System.Environment.NewLine;

                //Set Info1
                ManagementObjectSearcher managementSearcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem");
                foreach (ManagementObject queryObj in managementSearcher.Get())
                {
                    foreach (PropertyData prop in queryObj.Properties)
                    {
                        //Hide sensitive
                        if (prop.Name == "SerialNumber")
                            continue;

                        refString += prop.Name + " = " + prop.Value;
                        refString += System.Environment.NewLine;
                    }
                }
            }

            currentExceptionLevel++;
            String tabLevelName = new String('\t', currentExceptionLevel - 1);
            refString += System.Environment.NewLine;
            refString += tabLevelName + "*** Exception Level " + currentExceptionLevel + " + ***************************************";
            refString += System.Environment.NewLine;
            refString += tabLevelName + "ExceptionType: " + e.GetType().Name.ToString();
            refString += System.Environment.NewLine;
            refString += System.Environment.NewLine;
            refString += tabLevelName + "HelpLine: " + e.HelpLink;
            refString += System.Environment.NewLine;
            refString += System.Environment.NewLine;
            refString += tabLevelName + "Message: " + e.Message;
            refString += System.Environment.NewLine;
            refString += System.Environment.NewLine;
            refString += tabLevelName + "Source: " + e.Source;
            refString += System.Environment.NewLine;
            refString += System.Environment.NewLine;
            refString += tabLevelName + "StackTrace:" + System.Environment.NewLine + e.StackTrace;
            refString += System.Environment.NewLine;
            refString += System.Environment.NewLine;
            refString += tabLevelName + "TargetSite: " + e.TargetSite;
            refString += System.Environment.NewLine;
            refString += System.Environment.NewLine;
            refString += tabLevelName + "Data:";
            refString += System.Environment.NewLine;
            foreach (System.Collections.DictionaryEntry e_Info in e.Data)
            {
                refString += tabLevelName + "\t" + e_Info.Key + " : " + (e_Info.Value == null ? "null" : e_Info.Value.ToString());
                refString += System.Environment.NewLine;
            }
            refString += System.Environment.NewLine;
            Exception innerException = e.InnerException;
            while (innerException != null)
            {
                GetFullExceptionText(innerException, ref refString, ref currentExceptionLevel, applicationName, programVersion);
                if (currentExceptionLevel > 1)
                    innerException = innerException.InnerException;
                else
                    innerException = null;
            }
            currentExceptionLevel--;
        }

        /// <summary>
        /// ProcessLoaded
        /// </summary>
        /// <param name="sender"></param>
        /// <returns></returns>
        public Boolean ProcessLoaded(object sender)
        {
            TabItem rootTabItem = GetRootTabItem();

            String name = "";
            if (sender.GetType() == typeof(Canvas))
            {
                name = (sender as Canvas).Name;
            }
            else if (sender.GetType() == typeof(Grid))
            {
                name = (sender as Grid).Name;
            }

            String[] items = name.Split(new[] { '_' });
            name = items[0] + "_" + items[1];

            //Ej samma flik?
            if (rootTabItem.Name != name)
            {
                //Lämna!
                return false;
            }

            return true;
        }

        /// <summary>
        /// OnFormLoaded
        /// </summary>
        /// <param name="formNo"></param>
        /// <param name="multNo"></param>
        public void OnFormLoaded(Int64 formNo, Int64 multNo, Boolean usuableByNavigation=true)
        {
            CoreFormModel.Form tmpForm = FormModel.GetForm(formNo, multNo);
            if (tmpForm != null)
            {
                if (usuableByNavigation)
                {
                    //Set current form for usability by navigation elements
                    EventManager.Instance.SetCurrentForm(tmpForm);
                }

                DestroyAllHintTexts();
            }
        }

        /// <summary>
        /// OnFormUnloaded
        /// </summary>
        /// <param name="formNo"></param>
        /// <param name="multNo"></param>
        public void OnFormUnloaded(Int64 formNo, Int64 multNo, object rootUIElement)
        {
            if (showDebugInfo)
            {
                SetShowDebugInfo(false, false, false, rootUIElement as Canvas);
                wantsToShowDebugInfo = true;

            }

           WarningManager.Instance.ReInitialize();
        }
        #endregion

        #region Import format converter

        public virtual String HandleFormatImportSRU(String aFormName, Int64 aSruNo, String aText)
        {
            return aText;
        }

        #endregion

        #region Demo

        public static void SetDemoText(object obj, Boolean add)
        {
            if (obj.GetType() == typeof(Canvas))
            {
                Canvas tmpCanvasObject = obj as Canvas;
                System.Windows.Shapes.Path pathObject = null;
                for (int i = 0; i < tmpCanvasObject.Children.Count; i++)
                {
                    UIElement child = tmpCanvasObject.Children[i];
                    if (child.GetType() == typeof(System.Windows.Shapes.Path) && (child as System.Windows.Shapes.Path).Name == "path1")
                    {
                        pathObject = tmpCanvasObject.Children[i] as System.Windows.Shapes.Path;
                        break;
                    }
                }

                if (add)
                {
                    int insertAt = 0;

                    if (pathObject != null)
                    {
                        insertAt = tmpCanvasObject.Children.Count - 1;
                    }

                    if (tmpCanvasObject.Children[insertAt].Uid == "Demo")
                        return;

                    TextBlock textBlock = new TextBlock();
                    textBlock.IsHitTestVisible = false;
                    textBlock.FontWeight = FontWeights.Bold;
                    textBlock.Foreground = Brushes.LightGray;
                    textBlock.FontSize = 385;
                    textBlock.FontFamily = new FontFamily("Arial");
                    textBlock.Uid = "Demo";

                    RotateTransform rotateTransform1 = new RotateTransform(57.521);
                    TransformGroup transformGroup1 = new TransformGroup();
                    transformGroup1.Children.Add(rotateTransform1);
                    textBlock.RenderTransform = transformGroup1;

                    textBlock.Text = "DEMO";

                    tmpCanvasObject.Children.Insert(insertAt, textBlock);

                    Canvas.SetTop(textBlock, -25);
                    Canvas.SetLeft(textBlock, 286);
                }
                else
                {
                    int removeAt = 0;

                    if (pathObject != null)
                    {
                        removeAt = tmpCanvasObject.Children.Count - 1;
                    }

                    if (tmpCanvasObject.Children[removeAt].Uid == "Demo")
                        tmpCanvasObject.Children.RemoveAt(removeAt);
                }

                tmpCanvasObject.UpdateLayout();

                return;
            }
            else if (obj.GetType() == typeof(FixedDocument))
            {
                FixedDocument tmpFixedDocument = obj as FixedDocument;

                for (int i = 0; i < tmpFixedDocument.Pages.Count; i++)
                {
                    SetDemoText((object)tmpFixedDocument.Pages[i].Child.Children[0] as System.Windows.Controls.Canvas, add);
                }
            }
        }

        #endregion

        #region Util
        public static void UpdateFootNoteTextVisibility(TextBlock textBlock)
        {
            if ((textBlock.Text.Replace(" ", "").Replace("\t", "").Replace("\r", "")) == "")
            {
                textBlock.Text = "";
                textBlock.Visibility = Visibility.Collapsed;
            }
            else
            {
                textBlock.Visibility = Visibility.Visible;
            }
        }
        #endregion

        #region Overrideable

        public virtual Boolean ShowInternetPage()
        {
            return true;
        }

        public virtual void SetupWorksheetBackgroundBrush(ScrollViewer scrollViewer)
        {
        }

        public virtual void SetupWorksheetBorderBrush(TabControl tabControl)
        {
        }

        public virtual void SetupMainTabCtrlBrush(TabControl tabControl)
        {
        }

        public virtual void SetupWebBrowserBackgroundBrush(TabControl tabControl)
        {
        }

        #endregion

        #region isDirty overrideable

        public virtual Boolean ShowForm(Int64 formNo, Int64 multNo)
        {
            return false;
        }

        /// <summary>
        /// Update values that should not be kept because of existance in two other GUI:s.
        /// </summary>
        public virtual void UpdateExportSRU()
        {
            
        }

        /// <summary>
        /// GetSaveList
        /// </summary>
        /// <param name="showLoadingDialog"></param>
        /// <returns></returns>
        public virtual List<object> GetSaveList(bool showLoadingDialog = false)
        {
            return null;
        }

        /// <summary>
        /// GetSaveList
        /// </summary>
        /// <param name="showLoadingDialog"></param>
        /// <returns></returns>
        public virtual List<object> GetSaveList(bool showLoadingDialog = false, BasInfo basInfoOverride = null, FormModel formModelOverride = null, AppData appDataOverride = null, DocSettings docSettingsOverride = null, TableModel tableModelOverride = null, object specificOverride = null)
        {
            return null;
        }

        /// <summary>
        /// GetLoadList
        /// </summary>
        /// <param name="values"></param>
        /// <returns></returns>
        public virtual List<object> GetLoadList(List<object> values, bool openToApplication=true)
        {
            return null;
        }

        /// <summary>
        /// GetXField
        /// </summary>
        /// <param name="formNo"></param>
        /// <param name="pageNo"></param>
        /// <param name="fieldNo"></param>
        /// <returns></returns>
        public virtual String GetXField(Int64 formNo, Int64 pageNo, Int64 fieldNo, Int64 multNo)
        {
            return "";
        }

        /// <summary>
        /// GetField
        /// </summary>
        /// <param name="formNo"></param>
        /// <param name="pageNo"></param>
        /// <param name="fieldNo"></param>
        /// <returns></returns>
        public virtual double GetField(Int64 formNo, Int64 pageNo, Int64 fieldNo, Int64 multNo)
        {
            return 0;
        }

        public virtual Canvas GetCurrentCanvas()
        {
            return null;
        }

        public virtual void UpdateGUI(Int64 formNo, Int64 multNo)
        {
 
        }

        /// <summary>
        /// The window with no form shown: no form scale slider and no form marked in the trees.
        /// </summary>
        public virtual void UpdateGUIDefault()
        {
            ShowScaleSlider(false);
            UpdateTreeViewItemSelected(0);
        }

        /// <summary>
        /// Marks, in the window's form trees, the item whose Tag names the worksheet of formNo
        /// (as GetFormNo reads a tree item); the other items are unmarked.
        /// </summary>
        public void UpdateTreeViewItemSelected(Int64 formNo)
        {
            UpdateTreeViewItemSelected(mainWindow, formNo);
        }

        private static void UpdateTreeViewItemSelected(DependencyObject parent, Int64 formNo)
        {
            foreach (object child in LogicalTreeHelper.GetChildren(parent))
            {
                TreeViewItem item = child as TreeViewItem;
                if (item != null && item.Tag != null)
                    item.IsSelected = formNo != 0 && ApplicationInfo.FormInfo.GetWorksheetNo(item.Tag.ToString()) == formNo;
                if (child is DependencyObject)
                    UpdateTreeViewItemSelected(child as DependencyObject, formNo);
            }
        }

        public virtual String GetTabItemToWorksheetText(Int64 formNo, Int64 multNo)
        {
            return "";
        }

        public virtual String GetFileName(String fileType, String aCustomNo = null, String aName = null, String aPersonNo = null, String aRakenAr = null)
        {
            return "";
        }

        public virtual void CreateTabItemToWorksheet(Int64 formNo, Int64 multNo)
        {
            
        }

        /// <summary>
        /// DeleteTabItemToWorksheet
        /// </summary>
        /// <param name="formNo"></param>
        /// <param name="multNo"></param>
        public virtual void DeleteTabItemToWorksheet(Int64 formNo, Int64 multNo, Boolean deletingMultiple=false)
        {
            
        }

        /// <summary>
        /// TabItemToFormMouseEnter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public virtual void TabItemToFormMouseEnter(object sender, MouseEventArgs e)
        {
            
        }

        /// <summary>
        /// UpdateCtrls
        /// </summary>
        public virtual void UpdateCtrls()
        {

        }

        /// <summary>
        /// GetButtonToWorksheetLength
        /// </summary>
        /// <returns></returns>
        public virtual Double GetButtonToWorksheetLength(Int64 formNo)
        {
            return 0;
        }

        public virtual Double GetButtonToWorksheetParam(Int64 length)
        {
            return 0;
        }

        /// <summary>
        /// DeleteForm
        /// </summary>
        /// <param name="formNo"></param>
        /// <param name="multNo"></param>
        /// <param name="silent"></param>
        public virtual void DeleteForm(Int64 formNo, Int64 multNo, Boolean silent = false, Boolean deletingMultiple=false)
        {
            
        }
        
        /// <summary>
        /// ShowWorksheetHandler
        /// </summary>
        /// <param name="formNo"></param>
        public virtual void ShowWorksheetHandler(Int64 formNo)
        {
            
        }

        public virtual Boolean CanvasContainPathParam(Int64 formNo)
        {
            return false;
        }

        public virtual void SetWorksheetAppearanceStatus(WorksheetAppearanceEnum appearance)
        {
            
        }

        public virtual void SetFileList(Boolean addNewFileNameToList = false, Boolean saveAs = false)
        {

        }

        public virtual void ShowScaleSlider(Boolean show)
        {

        }

        public virtual void UpdateContextPanelLabel(Int64 formNo, Int64 multNo)
        {
            //Info på höger sida ska ändras + kontext panelen
        }

        public virtual void UpdateTabItemToWorksheetText(Int64 formNo, Int64 multNo)
        {

        }

        public virtual void UpdateTabItemToWorksheetStatus(Int64 formNo, Int64 multNo)
        {

        }
        #endregion

        #region Constructor
        public MainCore()
        {
        }
        #endregion

        #region Static properties

        public static MainCore Instance
        {
            get
            {
                if (instance == null)
                    instance = new MainCore();
                return instance;
            }
            set { instance = value; }
        }

        public FormMode CurrentFormMode
        {
            get { return currentFormMode; }
            set { currentFormMode = value; }
        }

        public List<KeyValuePair<Int64, Int64>> FormPrintList
        {
            get { return _formPrintList; }
            set { _formPrintList = value; }
        }

        public FormModel FormModel
        {
            get { return _formModel; }
            set { _formModel = value; }
        }

        public TableModel TableModel
        {
            get { return _tableModel; }
            set { _tableModel = value; }
        }

        public BasInfo BasInfo
        {
            get { return _basInfo; }
            set
            {
                _basInfo = value;
                CoreSharedResources.ApplicationRoot.BasInfo = value;
            }
        }

        public AppData AppData
        {
            get { return _appData; }
            set
            {
                _appData = value;

                //Synkronisera manuellt av någon anledning!
                CoreSharedResources.ApplicationRoot.AppData = value;
            }
        }

        public DocSettings DocSettings
        {
            get { return _docSettings; }
            set { _docSettings = value; }
        }
        
        public Int64 FormNo
        {
            get { return formNo; }
            set { formNo = value; }
        }

        public Int64 PageNo
        {
            get { return pageNo; }
            set { pageNo = value; }
        }

        public Int64 FieldNo
        {
            get { return fieldNo; }
            set { fieldNo = value; }
        }

        public Int64 MultNo
        {
            get { return multNo; }
            set { multNo = value; }
        }

        public RibbonWindow MainWindow
        {
            get { return mainWindow; }
            set { mainWindow = value; }
        }

        public Window DialogWindow
        {
            get { return dialogWindow; }
            set { dialogWindow = value; }
        }

        public String FileName
        {
            get { return fileName; }
            set 
            {
                fileName = value;
                if (fileName != "")
                {
                    lastValidfileName = fileName;
                }

                CoreSharedResources.ApplicationRoot.FileName = value;
                CoreSharedResources.ApplicationRoot.AppData.FilNamn = value;
            }
        }

        public String LastValidFileName
        {
            get { return lastValidfileName; }
            set { lastValidfileName = value; }
        }

        public String ApplicationPath
        {
            get { return applicationPath; }
            set
            {
                applicationPath = value;

                //Synkronisera manuellt av någon anledning!
                CoreSharedResources.ApplicationRoot.ApplicationPath = value;
            }
        }

        public static Boolean IsDirty
        {
            get { return isDirty; }
            set
            {
                isDirty = value;

                //Dirty hack!
                if (ButtonSaveQAT != null)
                {
                    if (IsInFile)
                    {
                        ButtonSaveQAT.IsEnabled = true;
                    }
                    else
                    {
                        ButtonSaveQAT.IsEnabled = false;
                    }
                }
            }
        }

        public static Boolean IsInFile
        {
            get { return isInFile; }
            set { isInFile = value; }
        }

        public Boolean IsOtherWindowOpen
        {
            get { return isOtherWindowOpen; }
            set { isOtherWindowOpen = value; }
        }

        public SplashScreen SplashScreen
        {
            get { return splashScreen; }
            set { splashScreen = value; }
        }

        public XpsPrintHelper PrintHelper
        {
            get { return printHelper; }
            set { printHelper = value; }
        }

        public WorksheetAppearanceEnum WorksheetAppearance
        {
            get { return worksheetAppearance; }
            set { worksheetAppearance = value; }
        }

        public DatabaseConnectionEnum DatabaseConnection
        {
            get { return databaseconnection; }
            set { databaseconnection = value; }
        }

        public Boolean IsDotNetFrameWork45
        {
            get { return isDotNetFrameWork45; }
            set { isDotNetFrameWork45 = value; }
        }
        #endregion

        #region Style Settings
        private static System.Windows.Style defaultTextBoxStyle = null;
        private static System.Windows.Style readOnlyTextBoxStyle = null;
        private static System.Windows.Style readOnlyTextOnlyTextBoxStyle = null;
        private static System.Windows.Style defaultDataGridTextBoxStyle = null;
        private static System.Windows.Style defaultMonthCalendarStyle = null;
        private static System.Windows.Media.Brush defaultListItemMouseOverBrush = null;
        private static System.Windows.Media.Brush defaultListItemSelectedBrush = null;
        private static System.Windows.Controls.ControlTemplate defaultButtonTemplate = null;

        public static System.Windows.Style GetDefaultTextBoxStyle()
        {
            if (defaultTextBoxStyle == null)
            {
                defaultTextBoxStyle = mainWindow.FindResource("DefaultTextBoxStyle") as System.Windows.Style;
            }
            return defaultTextBoxStyle;
        }

        public static System.Windows.Style GetReadOnlyTextBoxStyle()
        {
            if (readOnlyTextBoxStyle == null)
            {
                readOnlyTextBoxStyle = mainWindow.FindResource("ReadOnlyTextBoxStyle") as System.Windows.Style;
            }
            return readOnlyTextBoxStyle;
        }

        public static System.Windows.Style GetReadOnlyTextOnlyTextBoxStyle()
        {
            if (readOnlyTextOnlyTextBoxStyle == null)
            {
                readOnlyTextOnlyTextBoxStyle = mainWindow.FindResource("ReadOnlyTextOnlyTextBoxStyle") as System.Windows.Style;
            }
            return readOnlyTextOnlyTextBoxStyle;
        }

        public static System.Windows.Style GetDefaultDataGridTextBoxStyle()
        {
            if (defaultDataGridTextBoxStyle == null)
            {
                defaultDataGridTextBoxStyle = mainWindow.FindResource("DefaultDataGridTextBoxStyle") as System.Windows.Style;
            }
            return defaultDataGridTextBoxStyle;
        }

        public static System.Windows.Style GetDefaultMonthCalendarStyle()
        {
            if (defaultMonthCalendarStyle == null)
            {
                defaultMonthCalendarStyle = mainWindow.FindResource("DefaultCalendarStyle") as System.Windows.Style;
            }
            return defaultMonthCalendarStyle;
        }

        public static System.Windows.Media.Brush GetDefaultListItemMouseOverBrush()
        {
            if (defaultListItemMouseOverBrush == null)
            {
                defaultListItemMouseOverBrush = mainWindow.FindResource("DefaultListItemMouseOverBrush") as System.Windows.Media.Brush;
            }
            return defaultListItemMouseOverBrush;
        }

        public static System.Windows.Media.Brush GetDefaultListItemSelectedBrush()
        {
            if (defaultListItemSelectedBrush == null)
            {
                defaultListItemSelectedBrush = mainWindow.FindResource("DefaultListItemSelectedBrush") as System.Windows.Media.Brush;
            }
            return defaultListItemSelectedBrush;
        }

        public static System.Windows.Controls.ControlTemplate GetDefaultButtonTemplate()
        {
            if (defaultButtonTemplate == null)
            {
                defaultButtonTemplate = mainWindow.FindResource("NormalGreyGlassBtn") as System.Windows.Controls.ControlTemplate;
            }
            return defaultButtonTemplate;
        }
        #endregion


        #region Preferences
        public enum WorksheetAppearanceEnum
        {
            BREDD,
            CENTER,
            VÄNSTER,
            HÖGER,
            INVALID
        }

        public enum DatabaseConnectionEnum
        {
            NO,
            YES
        }

        public enum ButtonReturnValue
        {
            DEFAULT,
            OK,
            CANCEL,
            EXECUTE
        }

        public enum DialogProperties
        {
            ShowDialog,
            Show,
            ViewBox_Yes,
            ViewBox_No,
            Resize_Yes,
            Resize_No
        }

        private enum Serie
        {
            DIALOGS,
            FORMS,
            GENERALFORMS,
            SPECIALFORMS,
            DIALOGFORM
        }

        public enum TabItemsSetup
        {
            StartScreen,
            Normal
        }

        public WorksheetAppearanceEnum worksheetAppearance = WorksheetAppearanceEnum.CENTER;
        #endregion
    }
}
