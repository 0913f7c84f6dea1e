/*
 * Ribbon and menu handlers of the main window for opening, closing, saving, backing up, importing,
 * exporting, printing and help. Most handlers pass the real work to the WinSkattMain.Instance
 * singleton and add only guards, dialogs and window layout around it. Open and ImportSRU share one
 * post-load sequence: collapse the start panels, restore the left bar from the settings registry
 * key, reinitialise the event and warning managers, rebuild GUI and menus, then show form 1. Many
 * handlers branch on the cloud connection or on the demo licence flag. The SRU export handlers
 * keep their settings under current-user registry keys and write defaults there when the keys are
 * missing.
 */
namespace WinSkatt
{
  using ActiproSoftware.Windows.Controls.Ribbon;
  using ActiproSoftware.Windows.Controls.Ribbon.Controls;
  using CommonWinSkattFunctions;
  using CoreFileSerializer;
  using CoreFormModel;
  using CoreHelpManager;
  using CoreMain;
  using CoreMainForm;
  using CorePrintEngine;
  using CoreSharedResources.Dialogs;
  using CoreUtilities;
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using System.IO;
  using System.Text;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Input;
  using CoreBotManager;
  using WinSkattMainClass;
  using WinSkattWarningManager;
  using WinSkattEventManager;
  using WinSkattDialogs;
  using WinSkattInfo;
  using WinSkatt.Guides.Oppna;
  using WinSkatt.Guides.TaBort;
  using Microsoft.Win32;
  using Button = ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;

  /// <summary>
  /// Interaction logic for WinSkattMainWindow.xaml
  /// </summary>
  public partial class WinSkattMainWindow : RibbonWindow
  {
    #region Create new windows
    /// <summary>
    /// Kör Skatteberäkning.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Skatteberakning_Click(object sender, RoutedEventArgs e)
    {
      // The SkatteberakningDialogOpen flag stops a second calculation window from opening while
      // one is already shown.
      if(!WinSkattMain.Instance.SkatteberakningDialogOpen)
      {
        // A main form number of 0 means none was found, so the two branches below pick a fallback
        // instead.
        long mainFormNo = WinSkattMain.Instance.AnyForm.GetMainForm(null);
        bool nc03Exists = WinSkattMain.Instance.AnyForm.FormExist(410, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(410));
        bool nc50Exists = WinSkattMain.Instance.AnyForm.FormExist(411, 1);
        bool nc15sExists = WinSkattMain.Instance.AnyForm.FormExist(415, 1);
        bool seBlankettExists = WinSkattMain.Instance.AnyForm.FormExist(409, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(409));
        // Fallback order: if any of forms 410, 411 or 415 exists, 102 is used; otherwise an
        // existing 409 gives 409. For example, with only form 411 present and no main form,
        // mainFormNo becomes 102. A nonzero main form is never replaced.
        if((nc03Exists || nc50Exists || nc15sExists) && mainFormNo == 0) mainFormNo = 102;
        else if(seBlankettExists && mainFormNo == 0) mainFormNo = 409;
        // A new calculation object is created on each call, replacing any earlier one held by the
        // singleton.
        WinSkattMain.Instance.SkatteBerakning = new SkatteberakningMain.Skatteberakning();
        WinSkattMain.Instance.SkatteBerakning.Initialize(mainFormNo);
        WinSkattMain.Instance.SkatteBerakning.Show();
        // Opening the calculation marks the document dirty, enables the application-button
        // controls and starts the timers that run while the document is dirty.
        WinSkattMain.Instance.IsDirty = true;
        WinSkattMain.Instance.SetAppButtonControls(true);
        WinSkattMain.Instance.IsOtherWindowOpen = true;
        WinSkattMain.Instance.SetInitialTimersIfDirty();
      }
    }

    /// <summary>
    /// Shows the About dialog.
    /// </summary>
    private void About(object sender, RoutedEventArgs e)
    {
      WinSkattDialogs.About.Open();
    }
    #endregion
    #region Create new
    /// <summary>
    /// Öppnar en deklaration.
    /// </summary>
    /// <param name="openTag"></param>
    public bool Open(string openTag, object sender = null, List<object> overrideLoadList = null)
    {
      // Dispatches on openTag. "Open" and "OpenPrev" hand over to WinSkattMain.Instance.Open,
      // "OpenAdvanced" runs the open guide, and any other string is taken as a document to load
      // through ReCreateDocument. Returns true only when a document was loaded, and only then is
      // the post-load setup below run.
      bool isForm = false;
      bool isPreviousFolder = true;
      // Captured before anything is opened, so that a failed attempt can restore the state of the
      // document that was open before.
      bool wasInFile = MainCore.IsInFile;
      bool ret = false;
      if(openTag == "Open")
      {
        // CanQuit lets the current document be handled first; if it returns false, Open returns
        // false and changes nothing.
        if(!WinSkattMain.Instance.CanQuit()) return ret;
        isPreviousFolder = true;
        ret = true;
        ret = WinSkattMain.Instance.Open(sender, null);
      }
      else if(openTag == "OpenPrev")
      {
        if(!WinSkattMain.Instance.CanQuit()) return ret;
        isPreviousFolder = false;
        ret = true;
        ret = WinSkattMain.Instance.Open(sender, null);
      }
      else if(openTag == "OpenAdvanced") isPreviousFolder = true;
      else isForm = true;
      if(!isForm && openTag == "OpenAdvanced")
      {
        if(!WinSkattMain.Instance.CanQuit()) return ret;
        // The guide is given two registry folder keys and two file extensions, one pair for the
        // current year's files and one for the previous year's files, and it is asked to offer the
        // previous-year choice.
        wgOppna = new GuideOppna();
        wgOppna.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/FenraRex.ico", UriKind.RelativeOrAbsolute));
        wgOppna.regKeyInne = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
        wgOppna.regKeyFore = "Software\\BL\\BL Skatt\\BL Skatt besk 2016\\mappar\\data";
        wgOppna.regKeySettings = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar";
        wgOppna.extensionInne = ".sk7";
        wgOppna.extensionFore = ".sk6";
        wgOppna.ShowPrevious(true);
        wgOppna.InitGuide(isPreviousFolder);
        // The guide result is used only when the user chose to open and a path was returned;
        // otherwise ret stays false.
        if(wgOppna.oppna && wgOppna.openPath != "")
        {
          // ReCreateDocument returns 0 on failure and a nonzero value when a document was created;
          // the same rule applies at the other call sites below.
          if(WinSkattMain.Instance.ReCreateDocument(wgOppna.openPath, true) != 0)
          {
            ret = true;
          }
          else
          {
            ret = false;
          }
        }
      }
      else if(isForm)
      {
        if(!WinSkattMain.Instance.CanQuit()) return ret;
        // overrideLoadList is passed through only on this path, where openTag itself names the
        // document to load.
        if(WinSkattMain.Instance.ReCreateDocument(openTag, true, overrideLoadList) != 0)
        {
          ret = true;
        }
        else
        {
          ret = false;
        }
      }
      if(ret)
      {
        // The start panels are hidden and the right bar is shown minimized once a document is
        // loaded.
        nnpArbetsgang.Visibility = Visibility.Collapsed;
        nnpShortCut.Visibility = Visibility.Collapsed;
        nnbRight.Visibility = Visibility.Visible;
        nnbRight.IsMinimized = true;
        ModifyRegistry mr = WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
        // The left bar starts minimized only when the stored value is exactly "0"; any other
        // value, including a missing one, leaves it expanded.
        nnbLeft.IsMinimized = mr.Read("snabbStartExpanded") == "0" ? true : false;

        // The event and warning managers are reset before the GUI and menus are rebuilt, so that
        // the new document's state is used.
        WinSkattEventManager.Instance.Initialize();
        WinSkattWarningManager.Instance.ReInitialize();
        WinSkattMain.Instance.StatusInitialized(null, null);
        WinSkattMain.Instance.UpdateGUI(0, 0);
        WinSkattMain.Instance.InitApplicationGUI();
        WinSkattMain.Instance.InitApplicationMenu();
        WinSkattMain.Instance.SetApplicationMenu();
        WinSkattMain.Instance.LoadSruIndelning("");
        CoreBotManager.SilentInstance.SetupSilent(MainCore.Instance.GetRegistryForSkickaKrashfil());
        WinSkattMain.Instance.updateExpander = true;
        // A freshly opened document starts clean; ImportSRU instead marks its new document dirty.
        WinSkattMain.Instance.IsDirty = false;
        WinSkattMain.Instance.RecreateFilePostProcessing();
        WinSkattMain.Instance.ShowStatusDialog(StatusChangeDialog.TypeOfStatus.Oppna);
        // When form 3 exists, template form 3000 is created and pre-processed before the first
        // form is shown.
        if(WinSkattMain.Instance.AnyForm.FormExist(3, 1))
        {
          ((WinSkattGeneralFormWorksheet)WinSkattMain.Instance.CreateTemplateForm(3000, 1)).FarPreProcessForm();
        }
        WinSkattMain.Instance.ShowForm(1,1);
        // The file is locked only when a name is set and it does not have the .sk6 extension,
        // which is the extension the guide uses for previous-year files.
        if(WinSkattMain.Instance.FileName != "" && !WinSkattMain.Instance.FileName.EndsWith(".sk6"))
        {
          FileUtilities.LockFile(WinSkattMain.Instance.FileName);
        }
      }
      else if(wasInFile)
      {
        WinSkattMain.Instance.NewInternTimer();
        WinSkattMain.Instance.NewExternTimer();
        MainCore.IsInFile = true;
      }

      // Recorded on every call, whether or not the open succeeded.
      LastInvoked = DateTime.Now;
      return ret;
    }

    #endregion

    #region GuideWindow
    /// <summary>
    /// SIE import is refused when form 203, 213, or the first instance of form 604 exists in the
    /// document; otherwise the work is passed to the singleton.
    /// </summary>
    private void OnGuideSIEClick(object sender, RoutedEventArgs e)
    {
      if(WinSkattMain.Instance.AnyForm.FormExist(203, 1) || WinSkattMain.Instance.AnyForm.FormExist(213, 1) || WinSkattMain.Instance.AnyForm.FormExist(604, WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(604)))
      {
        QuickMessage.Show("SIE-import är inte tillåtet i denna deklaration.", "SIE", QuickMessage.Type.Information, QuickMessage.Image.Information);
        return;
      }
      WinSkattMain.Instance.OnGuideSIEClick(sender, e);
    }

    #region Toolbar-tillbaka och Meny-tillbaka knappar
    /// <summary>
    /// Loads a backup copy in place of the open document but keeps the current FileName, so the
    /// restored content stays tied to the original file name. The menus are rebuilt and the
    /// document is marked clean. Form 1 is shown only when the load succeeded.
    /// </summary>
    public static void RecoverCopy(string fileName)
    {
      string tmpName = WinSkattMain.Instance.FileName;
      long docState = WinSkattMain.Instance.ReCreateDocument(fileName);
      WinSkattMain.Instance.FileName = tmpName;
      WinSkattMain.Instance.ResetMenu();
      WinSkattMain.Instance.InitApplicationMenu();
      WinSkattMain.Instance.SetApplicationMenu();
      WinSkattMain.Instance.IsDirty = false;
      WinSkattEventManager.Instance.Initialize();
      WinSkattWarningManager.Instance.ReInitialize();
      if(docState != 0)
      {
        WinSkattMain.Instance.ShowForm(1, 1);
      }
    }
    #endregion

    #endregion

    #region Toolbars

    /// <summary>
    /// Stänger den öppnade deklarationen.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void Close(object sender, RoutedEventArgs e)
    {
      // When ShowDeklarationControl returns true, the close is abandoned and the ignore flag is
      // set for the window's other handlers.
      WinSkattMain.Instance.CheckConnection();
      if(WinSkattMain.Instance.ShowDeklarationControl(false, false, true))
      {
        ignore = true;
        return;
      }
      WinSkattMain.Instance.ShowStatusDialog(StatusChangeDialog.TypeOfStatus.Klar);
      // The expander state and the left bar are reset only when the singleton actually closed the
      // document.
      if(WinSkattMain.Instance.Close("", true))
      {
        WinSkattMain.Instance.updateExpander = false;
        nnbLeft.IsMinimized = false;
      }
    }

    /// <summary>
    /// Remove ska kunna ta bort en deklaration från molnet eller klienten.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void Remove(object sender, RoutedEventArgs e)
    {
      // With a cloud connection, removal goes through the cloud handler (second argument true,
      // unlike Cloud below); otherwise the local delete guide opens as a modal dialog using the
      // currently selected theme.
      if(WinSkattCloudManager.Instance.IsConnected())
      {
        Mouse.SetCursor(System.Windows.Input.Cursors.Wait);
        CloudHandler.Open(false, true);
      }
      else
      {
        var g = new GuideTaBort();
        g.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/FenraRex.ico", UriKind.RelativeOrAbsolute));
        ActiproSoftware.Windows.Themes.ThemeManager.SetTheme(g, _selectedTheme);
        g.ShowDialog();
      }
      e.Handled = true;
    }
    #endregion

    #region Ribbon
    /// <summary>
    /// Sätter valt tema varje gång ett nytt tema väljs i listan.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void OnThemeComboBoxSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
      // Applies the current _selectedTheme value to this window whenever the combo box selection
      // changes.
      ActiproSoftware.Windows.Themes.ThemeManager.SetTheme(this, _selectedTheme);
      e.Handled = true;
    }
    #endregion

    #region Meny Skapa
    /// <summary>
    /// Spara
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void Save(object sender, RoutedEventArgs e)
    {
      // A cloud session saves to the cloud; otherwise the document is saved locally.
      if(WinSkattCloudManager.Instance.IsConnected())
      {
        WinSkattMain.Instance.SaveCloud(sender, e, false, false);
      }
      else
      {
        WinSkattMain.Instance.Save(sender, e, false);
      }
    }

    private void NewRakenskapsarClicked(object sender, RoutedEventArgs e)
    {
    }

    /// <summary>
    /// Intern/extern backup.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void InternExternBackup(object sender, RoutedEventArgs e)
    {
      // An empty name means no backup was chosen, and nothing happens.
      string fileName = WinSkattMain.Instance.InternExternBackup();
      if(fileName.Length > 0)
      {
        // The check is case-insensitive because the name is lowered first. In that case the data
        // folder is read from the registry and combined with the backup's file name.
        if(fileName.ToLower().Contains("säkerhetskopiering"))
        {
          ModifyRegistry mr = new ModifyRegistry();
          mr.BaseRegistryKey = Registry.CurrentUser;
          mr.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
          string defPath = mr.Read("data");
          string fullPath = defPath + "\\" + Path.GetFileName(fileName);
        }
        // Only an Ok answer replaces the open document with the copy, through RecoverCopy.
        QuickMessage.ReturnValue ret = QuickMessage.Show("Din nu öppnade fil kommer att ersättas av en säkerhetskopia. Vill du fortsätta?", "Säkerhetskopiering", 
          QuickMessage.Type.Question, QuickMessage.Image.Question);
        if(ret == QuickMessage.ReturnValue.Ok) RecoverCopy(fileName);
      }
    }

    /// <summary>
    /// USB Backup
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void USBBackup(object sender, RoutedEventArgs e)
    {
      WinSkattMain.Instance.BackupToUSB(sender, e);
    }
    /// <summary>
    /// Meny 2. Automatisk säkerhetskopia.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void SchemalagdBackup(object sender, RoutedEventArgs e)
    {
      // Unsaved local changes are saved before the scheduled backup routine runs; in a cloud
      // session nothing is saved here.
      if(WinSkattMain.Instance.IsDirty && !WinSkattCloudManager.Instance.IsConnected())
      {
        WinSkattMain.Instance.Save(1, null, false);
      }
      WinSkattMain.Instance.SchemalagdBackup(sender, e);
    }
    #endregion

    #region Meny Importera
    /// <summary>
    /// Importera en SRU fil.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ImportSRU(object sender, RoutedEventArgs e)
    {
      // With no forms loaded, the import always creates a new file and the user is not asked.
      bool createNewFile = true;
      if(WinSkattMain.Instance.FormModel.Formlist.Count > 0)
      {
        // The dialog sets a static Cancel flag and a static createNew flag, which are read right
        // after it closes.
        ImportSRUChoose.Open();
        createNewFile = ImportSRUChoose.createNew;
        if(ImportSRUChoose.Cancel) return;
        if(createNewFile)
        {
          // Before a new file is created, a backup is saved and the current document is closed. If
          // closing is refused, the event is marked handled and the import stops.
          WinSkattMain.Instance.SaveBackupOnExit();
          if(!WinSkattMain.Instance.Close("", true))
          {
            if(e != null) e.Handled = true;
            return;
          }
        }
      }
      // The second argument is true when the SRU data should go into the open document rather than
      // into a new one.
      if(WinSkattMain.Instance.ImportSRU(e, !createNewFile))
      {
        // The GUI is rebuilt only for a newly created document; an import into the open document
        // leaves the layout as it is.
        if(createNewFile)
        {
          nnpArbetsgang.Visibility = Visibility.Collapsed;
          nnpShortCut.Visibility = Visibility.Collapsed;
          nnbRight.Visibility = Visibility.Visible;
          nnbRight.IsMinimized = true;
          ModifyRegistry mr = WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
          nnbLeft.IsMinimized = mr.Read("snabbStartExpanded") == "0" ? true : false;
          WinSkattEventManager.Instance.Initialize();
          WinSkattWarningManager.Instance.ReInitialize();
          WinSkattMain.Instance.UpdateGUI(0, 0);
          WinSkattMain.Instance.InitApplicationGUI();
          WinSkattMain.Instance.InitApplicationMenu();
          WinSkattMain.Instance.SetApplicationMenu();
          WinSkattMain.Instance.ShowForm(1, 1);
          CoreBotManager.SilentInstance.SetupSilent(MainCore.Instance.GetRegistryForSkickaKrashfil());
          // Marked dirty because the imported content has not yet been saved.
          WinSkattMain.Instance.IsDirty = true;
          WinSkattMain.Instance.updateExpander = true;
        }
      }
    }
    /// <summary>
    /// Importera från en annan blankett.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ImportFranAnnanDeklaration(object sender, RoutedEventArgs e)
    {
      WinSkattMain.Instance.ImportFranAnnanDeklaration(e);
    }
    #endregion

    #region Meny Exportera
    /// <summary>
    /// Status deklarationer
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void StatusDeklarationer(object sender, RoutedEventArgs e)
    {
      WinSkattMain.Instance.StatusDeklarationer(e);
    }
    /// <summary>
    /// Export SRU-filer i bilaga till aktuell blankett.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ExportSRUbilagor(object sender, RoutedEventArgs e)
    {
      // Demo licences cannot export files.
      if(WinSkattMain.Instance.LicenseDemo)
      {
        QuickMessage.Show("Filöverföring ej möjlig i en demo-version");
        return;
      }
      // Export is allowed only when the document has a file name, its main form is 102, and the
      // application data reports a form that can be exported to SRU.
      if(WinSkattMain.Instance.FileName.Length > 0 && WinSkattMain.Instance.AnyForm.GetMainForm(null) == 102 && ((WinSkattAppData)WinSkattMain.Instance.AppData).ContainsFormForExportSRU)
      {
        string filename = Path.GetFileNameWithoutExtension(WinSkattMain.Instance.FileName);
        StreamWriter w = null;
        ModifyRegistry mr = new ModifyRegistry();
        mr.BaseRegistryKey = Registry.CurrentUser;
        mr.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
        string defPath = mr.Read("data");
        mr.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\bibliotekEtjanst";
        string dir = mr.Read("bibliotekEtjanst");
        // If the e-service folder is not set, it defaults to the data folder followed by
        // "\etjänst". The upload address is set to a default in the same way when it is empty.
        if(dir == null || dir == "") mr.Write("bibliotekEtjanst", defPath + "\\etjänst");
        mr.SubKey = "Software\\BL\\winsystem\\internet\\skatteverketAdress";
        string adress = mr.Read("");
        if(adress == null || adress == "") mr.Write("", @"http://www.skatteverket.se/filoverforing");
        mr.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\bibliotekEtjanst";
        dir = mr.Read("bibliotekEtjanst");
        // The folder is read again and a subfolder is appended. For example, with data folder D
        // and no stored value, dir becomes D\etjänst\bilagor INK1.
        dir = dir + @"\bilagor INK1";
        if(!Directory.Exists(dir))
        {
          Directory.CreateDirectory(dir);
          // Checked again after creation, so a folder that still cannot be created stops the
          // export with a message.
          if(!Directory.Exists(dir))
          {
            QuickMessage.Show("Biblioteket " + dir + " existerar inte");
            return;
          }
        }
        try
        {
          // The SRU file is named after the document (x.sk7 gives x.SRU), is overwritten rather
          // than appended to, and is written in ISO-8859-1.
          w = new StreamWriter(dir + @"\" + filename + @".SRU", false, Encoding.GetEncoding(@"ISO-8859-1"));
        }
        catch(Exception exp)
        {
          WinSkattMain.LogException(exp);
          QuickMessage.Show("Deklara misslyckades att skriva till exportfilen, loggfil över felet har skapats. Kontakta programvaruleverantören");
          return;
        }
        string period = WinSkattMain.GetPeriod(((WinSkattAppData)WinSkattMain.Instance.AppData).RakenAr, WinSkattMain.Instance.BasInfo.PersonNo, true);
        // For period P4, the form and table models are converted from P1 to P4 before the export
        // reads them.
        if(period == "P4")
        {
          WinSkattMain.HandleConversionBetweenPeriods("P1", "P4", WinSkattMain.Instance.FormModel, WinSkattMain.Instance.TableModel);
        }
        var wsruKsf = new WinSkattExportSRU.WinSkattExportSRU(w, dir, WinSkattMain.Instance.FileName, true,
          WinSkattMain.Instance.FormModel, WinSkattMain.Instance.BasInfo, period, filename, false);
        if(wsruKsf.DoExport(true))
        {
          // After a successful export, a second exporter wraps the same writer and appends the
          // "#FIL_SLUT" end marker before the writer is closed.
          if(File.Exists(dir + @"\" + filename + @".SRU"))
          {
            WinSkattExportSRU.WinSkattExportSRU wepte = new WinSkattExportSRU.WinSkattExportSRU(w);
            wepte.WriteStr("#FIL_SLUT");
          }
          if(w != null) w.Close();
          ExportSRUDialog.Open(dir, true, false);
          // The tax agency's e-service page opens in the browser unless the export dialog was
          // cancelled.
          if(!ExportSRUDialog.Cancel) Process.Start(@"http://www.skatteverket.se/privat/sjalvservice/allaetjanster/tjanster/inkomstdeklaration1.4.18e1b10334ebe8bc80005676.html");
        }
      }
      else QuickMessage.Show("Filen är inte exporterbar");
    }
    /// <summary>
    /// Export av SRU-filer.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ExportSRU(object sender, RoutedEventArgs e)
    {
      if(WinSkattMain.Instance.LicenseDemo)
      {
        QuickMessage.Show("Filöverföring ej möjlig i en demo-version");
        return;
      }
      bool ok = false;
      bool mainOk = true;
      // Stops at the first form that may be exported via SRU and whose control 950 holds a valid
      // value equal to 1. For form 5, that control number is built from 5000 and 950. Finding such
      // a form blocks the export.
      for(int i = 0; i < WinSkattMain.Instance.FormModel.Formlist.Count; i++)
      {
        Form f = WinSkattMain.Instance.FormModel.Formlist[i] as Form;
        if(WinSkattMain.Instance.OkToExportViaSRUELDA(f.FormNo) && WinSkattMain.Instance.AnyForm.GetIsFieldValid(MainForm.MakeControlNo(f.FormNo * 1000, 950), f.MultNo) && WinSkattMain.Instance.AnyForm.GetField(MainForm.MakeControlNo(f.FormNo * 1000, 950), f.MultNo) == 1)
        {
          ok = true;
          break;
        }
      }
      if(ok)
      {
        mainOk = false;
        QuickMessage.Show(@"Du har en deklarationsfil öppen. Du måste stänga den innan du kan göra en SRU-export.", "", QuickMessage.Type.Information, QuickMessage.Image.Information, false, "");
      }
      if(mainOk)
      {
        // The extra arguments link this question to a registry settings key and the name
        // "exportSRU2017_7", so the answer can be stored there.
        QuickMessage.ReturnValue ret = QuickMessage.Show("Från och med version 2017.7.101 kan även värden från INK1 exporteras. " +
          "\n\nFör att vara säker på att korrekta värden exporteras bör deklarationen vara sparad i version 2017.7.101 eller senare." +
          "\n\nOBS! Inkomstdeklaration 1 skickas bara in till Mina sidor på Skatteverket.se. Den skattskyldige eller deklarationsombudet loggar in på Mina sidor, kontrollerar värdena samt skriver under blanketten (signerar med BankID)." +
          "\n\nVill du ändå gå vidare med exporten?", "", QuickMessage.Type.Question, QuickMessage.Image.Question,
          true, "exportSRU2017_7", false, "", 250, "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
        if(ret != QuickMessage.ReturnValue.Cancel && ret != QuickMessage.ReturnValue.Ok) return;
        ModifyRegistry mr = new ModifyRegistry();
        mr.BaseRegistryKey = Registry.CurrentUser;
        mr.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\forstaSRUELDAversionen";
        // Both first-run flags are read from the same subkey. A flag that is missing or "0" means
        // that check has not been done yet.
        string first = mr.Read("forstaSRUELDAversionen");
        string forstaSRU_ink1 = mr.Read("forstaSRU_ink1");
        bool iNK1Exportable = forstaSRU_ink1 == null || (forstaSRU_ink1 != null && forstaSRU_ink1 == "0") ? false : true;
        // A full scan of the declaration files runs when either flag is unset. The message shown
        // depends on which flag is unset, and the second argument to CheckExportSruElda tells it
        // whether the INK1 check is still outstanding.
        if((first == null || (first != null && first == "0")) || !iNK1Exportable)
        {
          if((first == null || (first != null && first == "0"))) QuickMessage.Show("Första gången du går in i filöverföringsdialogen måste Deklara kontrollera deklarationsfilerna för att se vilka som går att exportera via filöverföring.\nDetta kan ta lite tid om du har många filer i din deklarationsmapp.", "");
          else if(forstaSRU_ink1 == null || (forstaSRU_ink1 != null && forstaSRU_ink1 == "0")) QuickMessage.Show("Skatteverket tillåter nu export av inkomstdeklaration 1, Deklara behöver kontrollera deklarationsfilerna för att se vilka som går att exportera via filöverföring.\nDetta kan ta lite tid om du har många filer i din deklarationsmapp.", "");
          mr.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
          string defPath = mr.Read("data");
          mr.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\bibliotekEtjanst";
          mr.Write("bibliotekEtjanst", defPath + "\\etjänst");
          mr.SubKey = "Software\\BL\\winsystem\\internet\\skatteverketAdress";
          if(mr.Read("") == null) mr.Write("", "http://www.skatteverket.se/filoverforing");
          WinSkattMain.Instance.CheckExportSruElda(true, !iNK1Exportable);
          // Both flags are set to "1" after the scan, so the scan and its message run only once
          // per registry.
          mr.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\forstaSRUELDAversionen";
          mr.Write("forstaSRUELDAversionen", "1");
          mr.Write("forstaSRU_ink1", "1");
        }
        // The upload address is written again on every export, whatever value was stored before.
        mr.SubKey = "Software\\BL\\winsystem\\internet\\skatteverketAdress";
        mr.Write("", "http://www.skatteverket.se/filoverforing");
        WinSkattMain.Instance.ExportSRU();
      }
    }
    /// <summary>
    /// Export av alla basuppgifter.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    private void ExportAllBasuppgifter(object sender, RoutedEventArgs e)
    {
      WinSkattMain.Instance.ExportAllBasuppgifter();
    }
    #endregion

    #region Print
    private void PreviewMouseLeftButtonDownTreeViewPrint(object sender, MouseButtonEventArgs e)
    {
      // Clicking in the print tree view and the Print command both start the same print routine.
      WinSkattMain.Print();
    }
    private void Print(object sender, RoutedEventArgs e)
    {
      WinSkattMain.Print();
    }
    #endregion
    #region Cloud
    private void Cloud(object sender, RoutedEventArgs e)
    {
      // Demo licences cannot log in to the cloud. Otherwise the wait cursor is set and the cloud
      // handler is opened in its normal mode.
      if(WinSkattMain.Instance.LicenseDemo)
      {
        QuickMessage.Show("Inloggning i molnet är inte möjligt i en demo-version.");
        return;
      }
      Mouse.SetCursor(Cursors.Wait);
      CloudHandler.Open(false, false);
    }
    #endregion
    #region Vardepapper aka A4
    private void PrintVardepapper(object sender, RoutedEventArgs e)
    {
      // When the demo period for this print has expired, the event is marked handled and nothing
      // is printed.
      if(CheckVPDemoExpired())
      {
        e.Handled = true;
        return;
      }
      WinSkattMain.PrintVardepapper(sender, e);
    }
    #region Tabort aka Radera
    #endregion
    #region Hjälp
    private void Help(object sender, RoutedEventArgs e)
    {
    }

    private void Guides(object sender, RoutedEventArgs e)
    {
      // Returns when the sender is not a ribbon Button; otherwise the help playlist opens.
      var tag = sender as Button;
      if(tag == null) return;
      HelpManager.Show("https://www.youtube.com/playlist?list=PL009yjRM5nBhp8zf_4Cn2HJfQdZAIHWLW");
    }

    private void Online(object sender, RoutedEventArgs e)
    {
      // Chooses the action from the button's Tag string. Most tags open a web page through
      // HelpManager; a Tag that matches no case does nothing.
      var tag = sender as Button;
      if(tag.Tag.ToString() == "BLOnline")
      {
        HelpManager.Show("https://start.vendor.example/");
      }
      else if(tag.Tag.ToString() == "BLMinaSidor")
      {
        HelpManager.Show("http://www.vendor.example/Go.do?path=/mypages");
      }
      else if(tag.Tag.ToString() == "Supportforum")
      {
        HelpManager.Show("http://forum.vendor.example/org/deklara/");
      }
      else if(tag.Tag.ToString() == "TeamViewer")
      {
        Fjarrsupport(sender, e);
      }
      else if(tag.Tag.ToString() == "Mail")
      {
        // Sends a support message with the program name in the subject line to a single support
        // address through MAPI.
        List<string> maillist = new List<string>();
        maillist.Add("support@vendor.example");
        MapiMail.Send("Supportfråga på Deklara 2017.7.103", "", maillist);
      }
      else if(tag.Tag.ToString() == "Faktabanken")
      {
        HelpManager.Show("http://online.vendor.example/Go.do?path=/factspublic");
      }
      else if(tag.Tag.ToString() == "HamtaNyVersion")
      {
        // The update dialog runs first; the installer is offered only when that dialog was not
        // cancelled.
        AutoUpdateProgram.Open(true);
        if(!AutoUpdateProgram.Cancel)
        {
          try
          {
            QuickMessage.ReturnValue value = QuickMessage.Show("Installationsprogrammet kommer att stänga ner Deklara innan det startas.\nHar du något öppet i programmet kan du klicka Nej för att gå tillbaka och stänga programmet." +
              "\nVill du starta installationen ?", "", QuickMessage.Type.Question, QuickMessage.Image.Question);
            if(value == QuickMessage.ReturnValue.Ok)
            {
              // The installer path lies under the user's documents folder, which
              // SpecialFolderOption.Create creates if it is missing. When the installer file is
              // absent, nothing happens.
              string path = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create) + "\\BL\\Temp\\versionBLS\\BLSsetup.exe";
              if(System.IO.File.Exists(path))
              {
                Process.Start(path);
                // The window-closed handler runs right after the installer starts, so the program
                // shuts down while setup runs.
                WindowClosed(null, null);
              }
            }
          }
          catch(Exception)
          {
            QuickMessage.Show("Installation misslyckades");
          }
        }
      }
      else if(tag.Tag.ToString() == "Manual")
      {
        HelpManager.Show("https://start.vendor.example/artiklar/allmant/hjalp-med-deklara/");
      }
      else if(tag.Tag.ToString() == "Versionsnytt")
      {
        HelpManager.Show("https://start.vendor.example/artiklar/allmant/versionsnytt/");
      }
    }
    
    private void Fjarrsupport(object sender, RoutedEventArgs e)
    {
      try
      {
        // Starts the remote-support program from the application folder; any exception is ignored,
        // so a missing program fails without a message.
        Process.Start(new ProcessStartInfo(WinSkattMain.Instance.ApplicationPath + @"\Fjarrsupport.exe"));
      }
      catch { }
    }
    #endregion

    #endregion
  }
}
