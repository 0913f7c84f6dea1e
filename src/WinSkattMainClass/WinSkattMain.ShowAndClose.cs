/*
 * Window-level handling of forms and files for the tax program: creating new forms and their
 * parent forms, showing forms and dialogs by series, checking whether the current file may be
 * closed, closing and reopening files, and periodic backup and cloud-session checks. ShowForm
 * first asks PrePostProcessForm_OK whether a related form vetoes the switch, then dispatches on
 * the form's series to the base class display methods. Close and Open both rely on CanQuit, which
 * saves or discards changes, unlocks files and releases shared client-list ownership before Reset
 * or ReCreateDocument replaces the document. Update_Rendering and CheckConnection share the cloud
 * token expiry held by CloudManager and disconnect once it has passed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Microsoft.Win32;
using CommonWinSkattFunctions;
using CoreConversionManager;
using CoreFormModel;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CorePrintEngine;
using CoreSharedResources.Dialogs;
using CoreUtilities;
using CoreWarningManager;
using FormInformation;
using NORTAVEL.API.Common.Dto;
using NORTAVEL.API.Common.Exception;
using CoreCloudManager;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using System.Net;
using ActiproSoftware.Windows.Controls.Navigation;
using WinSkatt;
using Form = CoreFormModel.Form;
using OpenFileDialog = System.Windows.Forms.OpenFileDialog;
using TabControl = System.Windows.Controls.TabControl;
using Serie = FormInformation.FormInfo.Serie;

namespace WinSkattMainClass
{
    public partial class WinSkattMain : MainCore
    {
        /// <summary>
        /// Sets up a form instance already created in FormModel. Optionally it creates the form's
        /// parent forms or links it to its nearest father, then recalculates its first page and
        /// clears undo history for form 1. Only forms whose series is FORMS are processed; other
        /// series return without any change.
        /// </summary>
        public void InitializeNewlyCreatedForm(long formNo, long multNo, bool createParents, bool connectToFather = true)
        {
            Form theForm = FormModel.GetForm(formNo, multNo);
            // Forms listed in OnlyLinkForm never get parent forms created, even when the caller
            // asks for it.
            if (OnlyLinkForm(formNo))
                createParents = false;
            // GetSerie returns a number that is cast to the Serie enum; every branch below applies
            // only to the FORMS series.
            if ((Serie)ApplicationInfo.FormInfo.GetSerie(formNo) == Serie.FORMS)
            {
                WinSkattForm winSkattForm = new WinSkattForm();
                if (createParents)
                {
                    // The main form number bounds the father-chain walk below, so parents are
                    // looked up only as far as this form.
                    long mainFormNo = winSkattForm.GetMainForm();
                    long currentFormNo = formNo;
                    // A main form has no father chain. Only forms 135 and 182 get a companion form
                    // (136 or 183) created, and only when form 604 has no first instance and the
                    // companion does not already exist.
                    if (ApplicationInfo.FormInfo.IsMainForm(formNo))
                    {
                        if (formNo == 135 && !AnyForm.FormExist(604, AnyForm.GetFirstMultNoInForm(604)))
                        {
                            if (!Instance.AnyForm.FormExist(136, 0))
                                CreateForm(136, 1);
                        }
                        else if (formNo == 182 && !AnyForm.FormExist(604, AnyForm.GetFirstMultNoInForm(604)) &&
                                 !Instance.AnyForm.FormExist(183, 0))
                        {
                            CreateForm(183, 1);
                        }
                    }
                    else if (Forms.P_BILAGEHANTERARE.GetFatherFormNo(mainFormNo, currentFormNo).Count > 0)
                    {
                        // GetFatherFormNo replaces fatherFormNo with the next father up the chain
                        // on each call and returns false at the top. Every father on the way is
                        // created. Only the first, nearest father is kept as the link target.
                        bool isfirst = true;
                        long fatherFormNo = formNo;
                        while (ApplicationInfo.FormInfo.GetFatherFormNo(ref fatherFormNo, mainFormNo))
                        {
                            if (isfirst)
                            {
                                currentFormNo = fatherFormNo;
                                isfirst = false;
                            }
                            CreateForm(fatherFormNo, 1);
                        }
                        // currentFormNo differs from formNo only when at least one father was
                        // found. In that case the new form is linked to the first instance of its
                        // nearest father.
                        if (currentFormNo != formNo)
                        {
                            var multFirst = FormModel.GetFirstMultNo(currentFormNo);
                            Form firstForm = FormModel.GetForm(currentFormNo, multFirst);
                            // The link is the father's form number and internal enclosure number
                            // joined by a dash, for example father 135 with EnclNoInternal 2 gives
                            // "135-2".
                            if (firstForm != null)
                                theForm.Link = firstForm.FormNo + "-" + firstForm.EnclNoInternal;
                        }
                    }
                }
                else if (connectToFather)
                {
                    // Without createParents, only one step up the father chain is taken and
                    // nothing is created. The link is set only if that father already has a first
                    // instance.
                    long mainFormNo = winSkattForm.GetMainForm();
                    long currentFormNo = formNo;
                    if (ApplicationInfo.FormInfo.GetFatherFormNo(ref currentFormNo, mainFormNo))
                    {
                        var multFirst = FormModel.GetFirstMultNo(currentFormNo);
                        Form firstForm = FormModel.GetForm(currentFormNo, multFirst);
                        // currentFormNo != formNo guards against GetFatherFormNo returning true
                        // while leaving the number unchanged, which would link the form to itself.
                        if (firstForm != null && currentFormNo != formNo)
                            theForm.Link = firstForm.FormNo + "-" + firstForm.EnclNoInternal;
                    }
                }

                winSkattForm = null;
                // The worksheet for the form's first page and multiple number is built so SumAll
                // can recalculate all its sums. A null result means the template is not a
                // WinSkattFormWorksheet, and the recalculation is skipped.
                WinSkattFormWorksheet workSheet = CreateTemplateForm(theForm.GetFirstPageNo(), theForm.MultNo) as WinSkattFormWorksheet;
                if (workSheet != null)
                {
                    workSheet.SumAll();
                }

                // Form 1, instance 1, is used as the history form. When deletion of history is
                // allowed, its undo actions are dropped and the undo/redo buttons are refreshed to
                // match.
                Form theHistForm = FormModel.GetForm(1, 1);
                if (theHistForm != null && Forms.P_BILAGEHANTERARE.CanDeleteHistory)
                {
                    WinSkattEventManager.WinSkattEventManager.Instance.RemoveAllActionsOfForm(theHistForm);
                    ((WinSkattEventManager.WinSkattEventManager)WinSkattEventManager.WinSkattEventManager.Instance).UpdateUndoRedoButtons();
                }

                // The reminder to number copies shows only when the second instance of form 225 is
                // created, not for later copies.
                if (formNo == 225 && multNo == 2)
                    QuickMessage.Show(
                        "Du får nu flera exemplar av blankett K4, glöm ej att numrera dem.",
                        QuickMessage.Image.Info);
            }
        }

        /// <summary>
        /// Returns true for the five form numbers listed; InitializeNewlyCreatedForm then skips
        /// parent creation for them.
        /// </summary>
        private bool OnlyLinkForm(long formNo)
        {
            switch (formNo)
            {
                case 330:
                case 510:
                case 515:
                case 525:
                case 591:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Lets the user pick one or more data files and returns their full paths; it does not
        /// delete anything itself. succeeded is true only when the dialog closes with OK, so
        /// callers must check it before using the returned array.
        /// </summary>
        public string[] Delete(ref bool succeeded)
        {
            succeeded = false;
            var modifyRegistry = new ModifyRegistry { BaseRegistryKey = Registry.CurrentUser, SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data" };
            string filter = "Deklarationsfiler (*.sk7)|*.sk7|Alla filer (*.*)|*.*";
            OpenFileDialog openFileDialog = new OpenFileDialog();
            string dataDir = modifyRegistry.Read("data");
            string sMyApplicationDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
            // The initial folder is the stored data folder when the registry value is non-empty,
            // otherwise the shared Common Documents folder.
            if (dataDir != "")
                openFileDialog.InitialDirectory = dataDir;
            else
                openFileDialog.InitialDirectory = sMyApplicationDirectory;
            openFileDialog.Filter = filter;
            openFileDialog.FilterIndex = 1;
            // RestoreDirectory makes the dialog put back the process's current directory after it
            // closes, so browsing here does not move relative paths used elsewhere.
            openFileDialog.RestoreDirectory = true;
            openFileDialog.Multiselect = true;
            openFileDialog.Title = "Välj företag att ta bort";
            if (openFileDialog.ShowDialog() == DialogResult.OK)
                succeeded = true;
            return openFileDialog.FileNames;
        }

        /// <summary>
        /// Shows a form chosen by number and series. Returns false only when PrePostProcessForm_OK
        /// vetoes leaving the current form; any exception while showing is logged and reported, and
        /// the method still returns true.
        /// </summary>
        public override bool ShowForm(long formNo, long multNo)
        {
            ((MainWindow.FindName("start_tab") as TabControl).Items[0] as TabItem).Content = null;

            // formNo is passed by reference, so the check may change it before it is used below.
            if (!PrePostProcessForm_OK(ref formNo))
                return false;
            
            // The crash-report bot is set up silently and the tab items are reset to the normal
            // layout the first time a form is shown without a registry.
            if (CoreBotManager.CoreBotManager.Registry == null)
            {
                CoreBotManager.CoreBotManager.SilentInstance.SetupSilent(MainCore.Instance.GetRegistryForSkickaKrashfil());
                SetupTabItemsVisibility(TabItemsSetup.Normal);
            }

            try
            {
                Instance.ShowScaleSlider(true);

                // An unknown series throws NotSupportedException, which the catch below turns into
                // a logged error and a message.
                switch ((Serie) ApplicationInfo.FormInfo.GetSerie(formNo))
                {
                    case Serie.FORMS:
                        // In period P4 the form number is replaced by its period-specific form
                        // before validation and display.
                        if (Period == "P4")
                            formNo = ApplicationInfo.FormInfo.GetPeriodFormNo(formNo, "P4");
                        // A form that fails IsValidCombination is not shown, but the form 102
                        // handling below still runs.
                        if (IsValidCombination(formNo)) 
                            ShowNormalForm(formNo, multNo);
                        // Showing form 102 makes sure form 103 instance 1 exists. The new form is
                        // pre- and post-processed once through a temporary worksheet on page
                        // 103000 (form number times 1000), which is then cleaned up.
                        if (formNo == 102 && !Instance.AnyForm.FormExist(103, 1))
                        {
                            Instance.CreateForm(103, 1);
                            WinSkattFormWorksheet form = WinSkattFormWorksheet.SetupTemporary(new WinSkattFormWorksheet(103000, 1));
                            form.PreProcessForm();
                            form.PostProcessForm();
                            WinSkattFormWorksheet.CleanTemporary(form);
                        }
                        break;
                    case Serie.GENERALFORMS:
                        ShowGeneralForm(formNo, multNo);
                        break;
                    case Serie.DIALOGS:
                        // Dialog-series forms always open with multiple number 1, whatever multNo
                        // was passed.
                        ShowDialog(formNo, 1);
                        break;
                    case Serie.SPECIALFORMS:
                        ShowNormalForm(formNo, multNo);
                        break;
                    default:
                        throw new NotSupportedException();
                }
            }
            catch (Exception exception)
            {
                // The exception is written to the log before the message, so a log file exists
                // when the user is told to report the error.
                LogException(exception);
                QuickMessage.Show(
                    "Fel vid skapande av blankett, loggfil över felet har skapats. Kontakta programvaruleverantören!",
                    @"Fel", QuickMessage.Type.Settings, QuickMessage.Image.Error);
            }
            return true;
        }


        public void ShowControl(long controlNo)
        {
            // panelNo is passed as the multiple number, so this overload always shows instance 1
            // of the control's form.
            long panelNo = 1;
            ShowForm(MainForm.ControlNoToFormNo(controlNo), MainForm.ControlNoToPageNo(controlNo),
                MainForm.ControlNoToFieldNo(controlNo), panelNo);
        }

        /// <summary>
        /// The control number is split into form, page and field numbers, and the base ShowForm
        /// opens that instance with the field focused.
        /// </summary>
        public void ShowControl(long controlNo, long multNo)
        {
            ShowForm(MainForm.ControlNoToFormNo(controlNo), MainForm.ControlNoToPageNo(controlNo),
                MainForm.ControlNoToFieldNo(controlNo), multNo);
        }

        /// <summary>
        /// Opens a dialog-series form through the base class with a fixed width and height for
        /// forms 225, 956 and 957. All dialogs are modal, not scaled by a view box, and resizable.
        /// </summary>
        public void ShowDialog(long formNo, long multNo)
        {
            switch (formNo)
            {
                case 225:
                    base.ShowDialog(formNo, multNo, 790, 500, DialogProperties.ShowDialog, DialogProperties.ViewBox_No,
                        DialogProperties.Resize_Yes);
                    break;
                case 956:
                case 957:
                    base.ShowDialog(formNo, multNo, 810, 500, DialogProperties.ShowDialog, DialogProperties.ViewBox_No,
                        DialogProperties.Resize_Yes);
                    break;
                default:
                    // Forms without a listed size pass 0 for width and height to the base
                    // ShowDialog.
                    base.ShowDialog(formNo, multNo, 0, 0, DialogProperties.ShowDialog, DialogProperties.ViewBox_No,
                        DialogProperties.Resize_Yes);
                    break;
            }
        }

        /// <summary>
        /// Asks related forms whether the form being left allows the switch: each applicable check
        /// builds the worksheet for page formNo*1000 (for example 135000 for form 135) and runs
        /// PrePostProcessForm. A return of 1 from any of them makes the result false.
        /// </summary>
        public bool PrePostProcessForm_OK(ref long formNo)
        {
            bool result = true;
            // With no active form there is nothing to process, and the switch is always allowed.
            if (Instance.ActiveForm != null)
            {
                // For target 604, form 135 is checked when it exists; form 182 is checked only
                // when 135 does not exist.
                if (formNo == 604 && Instance.AnyForm.FormExist(135, 1))
                {
                    if (((WinSkattFormWorksheet) Instance.CreateTemplateForm(135000, 1)).PrePostProcessForm() == 1)
                        result = false;
                }
                else if (formNo == 604 && Instance.AnyForm.FormExist(182, 1))
                {
                    if (((WinSkattFormWorksheet) Instance.CreateTemplateForm(182000, 1)).PrePostProcessForm() == 1)
                        result = false;
                }
                // The checks are not exclusive: all matching conditions run, even after an earlier
                // one has already set result to false.
                if (formNo == 102 && Instance.AnyForm.FormExist(409, 1))
                    if (((WinSkattFormWorksheet) Instance.CreateTemplateForm(102000, 1)).PrePostProcessForm() == 1)
                        result = false;
                if (formNo == 135 || formNo == 190 || formNo == 140 || formNo == 182 || formNo == 214 || formNo == 217)
                    if (Instance.AnyForm.FormExist(410, 1))
                        if (((WinSkattFormWorksheet) Instance.CreateTemplateForm(formNo*1000, 1)).PrePostProcessForm() ==
                            1)
                            result = false;
            }
            return result;
        }

        /// <summary>
        /// Switches to form 1 at the page that fits the active form. Preliminary forms open page
        /// 1005, and any other form, or no active form, opens page 1000.
        /// </summary>
        public void CreateFormManager()
        {
            long formNo = Instance.ActiveForm != null ? Instance.ActiveForm.FormNo : 0;
            long pageNo;
            if (IsPrelBlankett(formNo))
                pageNo = 1005;
            else
                pageNo = 1000;

            // Nothing happens when form 1 is already active.
            if (formNo != 1)
            {
                // The dirty flag is restored after navigation, so opening form 1 does not mark the
                // document as changed or clear an existing change.
                var saveIsDirty = Instance.IsDirty;
                Instance.ShowForm(1, pageNo, 0, 1);
                Instance.IsDirty = saveIsDirty;
            }
        }

        /// <summary>
        /// The preliminary forms of the rmPrelimdeklabilagor menus (4301, 4302, 4303, 4893, 4313,
        /// 4314, 4315, BN and 4620).
        /// </summary>
        private static bool IsPrelBlankett(long formNo)
        {
            switch (formNo)
            {
                case 409:
                case 410:
                case 411:
                case 412:
                case 414:
                case 415:
                case 416:
                case 417:
                case 661:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Page 0 and field 0 are passed, leaving the base ShowForm to pick the page.
        /// </summary>
        private void ShowNormalForm(long formNo, long multNo)
        {
            base.ShowForm(formNo, 0, 0, multNo);
        }

        private void ShowGeneralForm(long formNo, long multNo = 1)
        {
            // General forms open at page formNo*1000, for example page 5000 for form 5.
            base.ShowForm(formNo, 1000*formNo, 0, multNo);
        }

        /// <summary>
        /// Exposes the base four-argument ShowForm publicly. Its int result is returned unchanged.
        /// </summary>
        public int ShowForm(long formNo, long pageNo, long fieldNo, long multNo)
        {
            return base.ShowForm(formNo, pageNo, fieldNo, multNo);
        }

        /// <summary>
        /// Selects the ribbon tab whose element name is given. The tab is assigned only when it
        /// differs, so an already selected tab is left as it is.
        /// </summary>
        public void SetFocusOnPanel(string menu)
        {
            var ribbon = MainWindow.FindName("ribbonPanel") as Ribbon;
            var tab = MainWindow.FindName(menu) as Tab;
            if (ribbon.SelectedTab != tab)
                ribbon.SelectedTab = tab;
        }

        /// <summary>
        /// Closes the current document so another can be opened or a new one created. It returns
        /// true when the document was reset and false when the user cancelled, the file comes from
        /// a newer version, or an error occurred. With openList, the version of the file about to
        /// be opened is checked before the user is asked to save.
        /// </summary>
        public bool Close(string fileName, bool isNewDocument, bool silent = false, List<object> openList = null)
        {
            try
            {

                Boolean once = false;

                // When openList is given, CanQuit is skipped here by short-circuit and called
                // further down only after the version check passes. Without openList and silent,
                // it is called here once.
                if (silent || openList != null || CanQuit())
                {
                    once = true;
                    string wantedVersion = "";
                    bool isOlder = true;
                    // The version check applies only to .sk7 and .sk6 files (case-insensitive)
                    // that come with an open list. Any other file keeps isOlder true and closes
                    // normally.
                    if (fileName.Length != 0 && openList != null)
                    {
                        if (fileName.EndsWith(".sk7", StringComparison.OrdinalIgnoreCase) ||
                            fileName.EndsWith(".sk6", StringComparison.OrdinalIgnoreCase))
                        {

                            // The first item of the first inner list holds the file's version,
                            // optionally as "key=version", from which the part after the first "="
                            // is kept.
                            wantedVersion = (openList[0] as List<object>)[0].ToString();
                            if (wantedVersion.Contains("="))
                                wantedVersion = wantedVersion.Split('=')[1];

                            // Both versions must have at least three dot-separated parts. Fewer
                            // parts throw IndexOutOfRangeException, which the catch reports before
                            // returning false.
                            string[] as_array = wantedVersion.Split('.');
                            string[] client_array = WinSkattConstants.Constants.PROGRAM_VERSION.Split('.');
                            long server_year = CoreCommonTypes.FormatString.StringToLong(as_array[0]);
                            long client_year = CoreCommonTypes.FormatString.StringToLong(client_array[0]);
                            long server_quartile = CoreCommonTypes.FormatString.StringToLong(as_array[1]);
                            long client_quartile = CoreCommonTypes.FormatString.StringToLong(client_array[1]);
                            long server_versionBySize = CoreCommonTypes.FormatString.StringToLong(as_array[2]);
                            long client_versionBySize = CoreCommonTypes.FormatString.StringToLong(client_array[2]);

                            // Versions compare part by part as numbers. For example, file 5.3.1
                            // against program 5.2.10 is newer because 3 > 2, so it is refused;
                            // equal versions count as older and are opened.
                            if (server_year < client_year || (server_year == client_year && server_quartile < client_quartile) ||
                                (server_year == client_year && server_quartile == client_quartile && server_versionBySize <= client_versionBySize))
                            {
                                isOlder = true;
                            }
                            else
                            {
                                isOlder = false;
                            }
                        }
                    }

                    if (isOlder)
                    {
                        // This is where CanQuit runs in the openList case, so the save prompt
                        // comes only after the file has passed the version check.
                        if (!silent && openList != null && !CanQuit())
                            return false;
                        // The current file is unlocked only when a new document is being created
                        // and a file name is set.
                        if (isNewDocument && Instance.FileName != "")
                            FileUtilities.UnLockFile(Instance.FileName);

                        // The cloud file is closed before Reset, so the cloud manager no longer
                        // refers to the document being discarded.
                        WinSkattCloudManager.Instance.CloseCurrentFile();

                        Reset(isNewDocument);

                    }
                    else
                    {
                        // Refusing the newer file sets the result back to false even though the
                        // close was otherwise allowed.
                        QuickMessage.Show("Filen du försöker öppna är sparad i en nyare version av programmet " + wantedVersion + ". Nuvarande programversion är " + "2017.7.103" + ".", "Fel version", QuickMessage.Type.Settings, QuickMessage.Image.Stop);
                        once = false;
                    }
                }

                return once;
            }
            catch (Exception ex)
            {
                // Any exception, including a malformed version string, ends in this message and a
                // false result.
                QuickMessage.Show("Fel vid stängning av fil! " + ex.Message, "Fel",
                    QuickMessage.Type.Settings, QuickMessage.Image.Error);
                return false;
            }
        }

        /// <summary>
        /// When the backup-on-close setting is "1", makes one new backup copy through the backup
        /// dialog without showing it. The copy is made only if the backup unit is available; the
        /// dialog is closed either way.
        /// </summary>
        public void SaveBackupOnExit()
        {
            ModifyRegistry regExtern = GetRegistry();
            regExtern.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar";
            if (regExtern.Read("backupFileOnClose") == "1")
            {
                WinSkattDialogs.InternExternBackupDlg internDialog = new WinSkattDialogs.InternExternBackupDlg(true, false);
                if (internDialog.unitIsAvaliable)
                    internDialog.NewCopyClicked(null, null);
                internDialog.Close();
            }
        }

        /// <summary>
        /// Event handler that first checks the cloud token expiry and then carries out any pending
        /// internal or external backup. Flags set elsewhere (saveInternBackup, saveExternBackup)
        /// request the backups, and this method clears them after handling.
        /// </summary>
        private void Update_Rendering(object sender, EventArgs e)
        {
            // The expiry check runs only while connected and when tokenExpire's year is later than
            // the year in the check.
            if (WinSkattCloudManager.Instance.IsConnected() &&
                CloudManager.Instance.tokenExpire.Year > int.Parse("2016"))
            {
                if (DateTime.Now.CompareTo(CloudManager.Instance.tokenExpire) > 0)
                {
                    try
                    {
                        // An expired token is refreshed by asking the server for the cloud
                        // permission, and the expiry date of the first permission returned becomes
                        // the new tokenExpire.
                        List<Permission> airesponse =
                            CloudManager.Instance.client.CheckPermission(PermissionIdentifier.Create("BLS_CLOUD", ""));
                        if (airesponse.Count > 0)
                        {
                            CloudManager.Instance.tokenExpire = airesponse[0].ExpirationDate;
                        }
                        // If the token is still expired after the refresh, or the call throws
                        // APIException, the session is disconnected, the file list and login
                        // status are cleared, and an open file's window is closed. The handler
                        // then returns without doing any backup.
                        if (DateTime.Now.CompareTo(CloudManager.Instance.tokenExpire) > 0)
                        {
                            WinSkattCloudManager.Instance.Disconnect(true);
                            Instance.SetFileList(false);
                            WinSkattMainWindow.SetLoginStatus("");
                            if (IsInFile)
                                Instance.MainWindow.Close(null, null);
                            return;
                        }
                    }
                    catch (APIException)
                    {
                        WinSkattCloudManager.Instance.Disconnect(true);
                        Instance.SetFileList(false);
                        WinSkattMainWindow.SetLoginStatus("");
                        if (IsInFile)
                            Instance.MainWindow.Close(null, null);
                        return;
                    }
                }
            }

            // isSavingBackup blocks a nested call from starting a second backup pass while this
            // one is running.
            if (isSavingBackup)
                return;

            isSavingBackup = true;

            // An internal backup runs only when requested, the preview dialog is closed, and
            // automatic backup is enabled. Its timer is paused during the copy and restarted
            // afterwards.
            if (saveInternBackup && !PreviewDLGisOpen && AutoBackupEnabled)
            {
                PauseTimer();
                if (GetInternBackupPath())
                {
                    ModifyRegistry timeIntervalIntern = new ModifyRegistry();
                    timeIntervalIntern.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar";
                    string timeIntervalInternation = timeIntervalIntern.Read("timeIntervalIntern");

                    // The interval value "Ingen kopiering" means no copying, so no internal copy
                    // is made.
                    if (timeIntervalInternation != "Ingen kopiering")
                    {
                        WinSkattDialogs.InternExternBackupDlg internDialog = new WinSkattDialogs.InternExternBackupDlg(true, false);
                        if (internDialog.unitIsAvaliable)
                            internDialog.NewCopyClicked(null, null);
                        internDialog.Close();
                    }
                }
                StartTimer();
                saveInternBackup = false;
            }

            // When an external backup is requested, the external timer is paused and always
            // restarted with StartTimer(""). The flag is cleared even when the setting is off.
            if (saveExternBackup)
            {
                PauseTimerExtern();
                ModifyRegistry regExtern = GetRegistry();
                regExtern.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar";
                if (regExtern.Read("backupAllFilesOnClose") == "1")
                {
                    var modifyRegistry = new ModifyRegistry
                    {
                        BaseRegistryKey = Registry.CurrentUser,
                        SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\externinterval"
                    };
                    DateTime nextBackupDate = DateTime.Now;
                    string backupDate = modifyRegistry.Read("externinterval");
                    // The stored value is the time of the next scheduled external backup. It is
                    // due when that time is now or past, for example a stored time one hour ago
                    // gives a span of minus one hour.
                    if (backupDate != null)
                    {
                        TimeSpan span = DateTime.Parse(backupDate) - nextBackupDate;

                        if (span.TotalMilliseconds <= 0)
                        {
                            PauseTimerExtern();
                            // The scheduled backup dialog is given the data-file extension and the
                            // registry keys for the data folder and the external backup folder.
                            ScheduledBackupDlg dialog = new ScheduledBackupDlg();
                            dialog.ProgramExtension = ".sk7";
                            dialog.RegDataPath = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
                            dialog.SavePath = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupextern";
                            dialog.ShowDialog();
                            if (regExtern.Read("backupFileOnClose") == "1" ||
                                regExtern.Read("backupAllFilesOnClose") == "1")
                                StartTimer("");
                            SetNewExternalTime();
                        }
                    }
                    // SetNewExternalTime runs after each pass whenever the setting is on, and a
                    // second time when a backup was just made.
                    SetNewExternalTime();
                }
                StartTimer("");
                saveExternBackup = false;
            }

            // The guard is released only at the end; the early returns above happen before it is
            // set, so it is never left set.
            isSavingBackup = false;
        }

        /// <summary>
        /// Refreshes the cloud token expiry from the server when connected. It disconnects and
        /// clears the file list and login status if the token has expired or the permission call
        /// throws APIException. Unlike Update_Rendering, it never closes the main window.
        /// </summary>
        public void CheckConnection()
        {
            if (WinSkattCloudManager.Instance.IsConnected())
            {
                try
                {
                    List<Permission> airesponse =
                        CloudManager.Instance.client.CheckPermission(PermissionIdentifier.Create("BLS_CLOUD", ""));
                    if (airesponse.Count > 0)
                    {
                        CloudManager.Instance.tokenExpire = airesponse[0].ExpirationDate;
                    }
                    if (DateTime.Now.CompareTo(CloudManager.Instance.tokenExpire) > 0)
                    {
                        WinSkattCloudManager.Instance.Disconnect(true);
                        Instance.SetFileList(false);
                        WinSkattMainWindow.SetLoginStatus("");
                    }
                }
                catch (APIException)
                {
                    WinSkattCloudManager.Instance.Disconnect(true);
                    Instance.SetFileList(false);
                    WinSkattMainWindow.SetLoginStatus("");
                }
            }
        }

        /// <summary>
        /// Decides whether the current file may be closed, asking to save unsaved changes, and then
        /// tears down per-file state. It returns false on Cancel, a failed save, a cloud logout on
        /// BadRequest, or an unexpected error.
        /// </summary>
        public bool CanQuit()
        {
            try
            {
                if (IsDirty)
                {
                    // An unnamed file gets a Yes/No/Cancel prompt. On Yes, the connection is
                    // checked first because CheckConnection may disconnect, and the file is saved
                    // to the cloud when still connected, otherwise locally.
                    if (FileName.Length == 0)
                    {
                        QuickMessage.ReturnValue returnValue = QuickMessage.Show("Filen har inte sparats.\nVill du spara filen?", "Filen har inte sparats", QuickMessage.Type.YesNoCancel, QuickMessage.Image.Warning);
                        if (returnValue == QuickMessage.ReturnValue.Cancel)
                            return false;
                        if (returnValue == QuickMessage.ReturnValue.Yes)
                        {
                            CheckConnection();
                            if (WinSkattCloudManager.Instance.IsConnected())
                            {
                                if (!SaveCloud(null, null, false))
                                    return false;
                                IsDirty = false;
                            }
                            else
                            {
                                if (!Save(null, null, false))
                                    return false;
                                IsDirty = false;
                            }


                            // IsExit is set only after a successful save chosen by the user.
                            WinSkattDialogs.StatusChangeDialog.IsExit = true;
                        }
                    }
                    else if (!(WinSkattCloudManager.Instance.IsConnected() &&
                               WinSkattCloudManager.Instance.GetFileName() != ""))
                    {
                        // Only the last path segment is shown, for example "C:\data\firm.sk7"
                        // gives "firm.sk7".
                        string[] tokens = FileName.Split('\\');
                        string fileNameOnly = tokens[tokens.Length - 1];

                        QuickMessage.ReturnValue returnValue = QuickMessage.Show("Filen " + fileNameOnly + " har ändrats.\nSka ändringarna sparas?", "Spara fil?", QuickMessage.Type.YesNoCancel, QuickMessage.Image.Warning);
                        if (returnValue == QuickMessage.ReturnValue.Cancel)
                            return false;
                        if (returnValue == QuickMessage.ReturnValue.Yes)
                        {
                            if (!Save(null, null, false))
                                return false;

                            WinSkattDialogs.StatusChangeDialog.IsExit = true;
                        }
                        else
                        {
                            // Answering No discards the changes by clearing the dirty flag. A
                            // cloud file in a connected session gets no prompt at all and goes on
                            // to the cleanup below.
                            IsDirty = false;
                        }
                    }
                }
                // Everything from here on runs whether or not the file was saved, ending the
                // session for the current file.
                KillTimer("");

                IsInFile = false;
                IsDirty = false;
                // A named file is unlocked and backed up on exit according to the backup-on-close
                // setting.
                if (FileName != "")
                {
                    FileUtilities.UnLockFile(FileName);
                    SaveBackupOnExit();
                }
                // The cached client list data is dropped, so the next file reloads it.
                KlientListaAnstandTable = null;
                DatumSattAnstand = null;
                ClientListStoreLocally = null;
                string fileDataPath =
                    GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data", "data");
                // The local client list file is unlocked only when this instance owns it and the
                // file is actually locked.
                if (WinSkattMain.Instance.ClientListLocalOwner &&
                    FileUtilities.IsLockedFile(fileDataPath + "\\klientlistaAnstånd.pg"))
                {
                    FileUtilities.UnLockFile(fileDataPath + "\\klientlistaAnstånd.pg");
                    WinSkattMain.Instance.ClientListLocalOwner = false;
                }

                // In the cloud, the client list is released by clearing its usedBy property, but
                // only when usedBy holds the current user's full name. Another user's claim is
                // left untouched.
                if (WinSkattCloudManager.Instance.IsConnected())
                {
                    APIException response = new APIException();
                    var properties = WinSkattCloudManager.Instance
                        .GetFilePropertiesFromCloudAndException("klientlistaAnståndCloud.pg", ref response);
                    if (properties.Count != 0)
                    {
                        if (WinSkattCloudManager.Instance.GetFilePropertyValue(properties, "usedBy") ==
                            WinSkattCloudManager.Instance.currentUserName + " " +
                            WinSkattCloudManager.Instance.currentUserLastName)
                        {
                            WinSkattCloudManager.Instance.SetFilePropertyValue(properties, "usedBy", "");
                            WinSkattCloudManager.Instance.SetFileProperties_internal("klientlistaAnståndCloud.pg",
                                properties);
                        }
                    }
                    else if (response != null)
                    {
                        // A BadRequest when reading the properties is treated as a lost login: the
                        // user is told, cloud ownership is dropped and the session is
                        // disconnected. The method returns false after the local cleanup above has
                        // already run.
                        if (response.ReponseCode == HttpStatusCode.BadRequest)
                        {
                            QuickMessage.Show("Du har blivit utloggad", "Molnet", QuickMessage.Type.Settings,
                                QuickMessage.Image.Error);
                            Instance.ClientListCloudOwner = false;
                            WinSkattCloudManager.Instance.Disconnect(true);
                            Instance.SetFileList(false);
                            WinSkattMainWindow.SetLoginStatus("");
                            return false;
                        }
                    }
                }

                WinSkattMain.Instance.ClientListCloudOwner = false;
                Instance.SetDateFirstTime = true;
                return true;
            }
            catch (Exception ex)
            {
                // A missing directory comes from the backup step. It is reported as a backup
                // error, and the close still goes ahead by returning true.
                if (ex.GetType() == typeof(DirectoryNotFoundException))
                {

                    QuickMessage.Show("Fel vid säkerhetskopiering av fil.\n" + ex.Message, "Fel vid säkerhetskopiering", QuickMessage.Type.Settings, QuickMessage.Image.Error);
                    return true;
                }

                QuickMessage.Show("Fel vid stängning av fil!", "Fel",
                    QuickMessage.Type.Settings, QuickMessage.Image.Error);
                return false;
            }
        }

        /// <summary>
        /// Loads fileName into the application and rebuilds the interface around it. It then shows
        /// form 1 and locks the file against other users.
        /// </summary>
        public void Open(string fileName)
        {
            ModifyRegistry properties = GetRegistry();
            properties.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\program";
            string initialDirectory = properties.Read("program");
            // The process's current directory and ApplicationPath are set to the program folder
            // from the registry before loading, so relative paths used while loading resolve
            // there.
            Directory.SetCurrentDirectory(initialDirectory);
            ApplicationPath = initialDirectory;

            // ReCreateDocument loads the file and returns an error number, which is checked
            // together with the open result further down.
            long errNo = ReCreateDocument(fileName);
            int openSuccessfull = 1;

            if (openSuccessfull == 1)
            {

                ((MainWindow.FindName("nnpArbetsgang") as NavigationPane)).Visibility = Visibility.Collapsed;
                ((MainWindow.FindName("nnpShortCut") as NavigationPane)).Visibility = Visibility.Collapsed;
                var nnbRightPanel = ((MainWindow.FindName("nnbRight") as NavigationBar));
                nnbRightPanel.Visibility = Visibility.Visible;
                nnbRightPanel.IsMinimized = true;
                var nnbLeftPanel = ((MainWindow.FindName("nnbLeft") as NavigationBar));
                ModifyRegistry snabbStartRegistry = GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
                // The left quick-start panel is minimized when its stored setting is "0" and
                // expanded otherwise.
                nnbLeftPanel.IsMinimized = snabbStartRegistry.Read("snabbStartExpanded") == "0";

                // The event and warning managers are reset before the GUI is refreshed, so undo
                // history and warnings start fresh for the loaded file.
                WinSkattEventManager.WinSkattEventManager.Instance.Initialize();

                WinSkattWarningManager.WinSkattWarningManager.Instance.ReInitialize();

                StatusInitialized(null, null);

                UpdateGUI(0, 0);

                InitApplicationGUI();
                InitApplicationMenu();
                SetApplicationMenu();
                LoadSruIndelning("");

                // Loading sets values that would mark the document dirty, so the flag is cleared
                // before the post-processing step.
                IsDirty = false;

                RecreateFilePostProcessing();
            }
            
            if (openSuccessfull != 0 || errNo != 0)
            {
                CoreBotManager.CoreBotManager.SilentInstance.SetupSilent(MainCore.Instance.GetRegistryForSkickaKrashfil());
                // Shows form 1 instance 1 through this class's ShowForm, then clears the dirty
                // flag again in case showing the form set it.
                ShowForm(1, 1);
                IsDirty = false;
                // The file is locked after it is shown, and CanQuit unlocks it again when the file
                // is closed.
                FileUtilities.LockFile(fileName);
            }
        }

    }
}
