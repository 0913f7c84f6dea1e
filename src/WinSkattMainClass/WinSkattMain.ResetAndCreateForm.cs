/*
 * Resets the main window and the form model between documents, and creates form instances with
 * their starting state. Reset clears dialogs, models, app data and the file name, then uses
 * ResetGUI and ResetMenu to rebuild the ribbon and navigation panes. SetFileList keeps four
 * recent-file registry slots in step with four ribbon hyperlinks. The CreateForm overloads all end
 * in one override, which either returns an existing form or builds a new one through the base
 * class. For a new form in series 1, or form 750, it then applies context-button and field
 * defaults read from the registry, and it starts the save timers when the document is dirty.
 * CheckMainForm records the declaration type from the first main form and rebuilds the menus.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.IO;
using System.Timers;
using System.Windows;
using System.Windows.Annotations;
using System.Windows.Controls;
using System.Windows.Documents;
using ActiproSoftware.Windows.Controls.Navigation;
using WorksheetInit;
using CoreMain;
using CoreUtilities;
using CoreConversionManager;
using CoreFormModel;
using CoreEventManager;
using CoreSharedResources.Dialogs;
using CoreInfo;
using WinSkattEventManager;
using CommonWinSkattFunctions;
using WinSkattInfo;

namespace WinSkattMainClass
{
  public partial class WinSkattMain : MainCore
  {
    #region IIntlMain Members

    /// <summary>
    /// Brings the application back to an empty document. Forms, dialogs and models are dropped
    /// before app data, event manager and GUI are reinitialized, so the rebuilt menus see no
    /// leftover forms. When isNewDocument is false, the browser start page and window title are
    /// left as they are.
    /// </summary>
    public void Reset(Boolean isNewDocument)
    {
      P_1150.AllowLess = true;

		  // Clears the active form and the form, page and multiple counters, so that no later call
		  // works on a form from the previous document.
		  Forms.P_BILAGEHANTERARE.Reset();
			ActiveForm = null;
		  FormNo = 0;
      PageNo = 0;
      MultNo = 0;
      GeneralFunctions.LastFormOnLoaded = null;
      DeleteTabItemsToWorksheet();

      // The tax calculation dialog is closed through its shared instance, and the flag is cleared
      // so that a later open starts from a consistent state.
      if (SkatteberakningDialogOpen)
      {
        SkatteberakningMain.Skatteberakning.Instance.Close();
        SkatteberakningDialogOpen = false;
      }

      if (SkatteBerakning != null)
      {
        SkatteBerakning = null;
      }

      CloseAllDialogs();

      // Clears the Depa value held by the Specifikation dialog class, so that it does not carry
      // over into the next document.
      WinSkattDialogs.Specifikation.Depa = string.Empty;

      // Resets the local model, replaces the document settings with a fresh instance and resets
      // FormModel. After that, the FAAB company list, the selected company and the guide are
      // emptied.
      ResetModel();
      DocSettings = new DocumentSettings.WinSkattDocSettings();
      FormModel.ResetModel();
      AnyForm = null;
      ActiveForetagFAAB = null;
			ForetagListFAAB.Clear();
      GuideFaab = null;

      WinSkatt.WinSkattMainWindow.InitFaabMenuChoices(null);

      ((WinSkattAppData)AppData).ResetAppData();

      // Called like an event handler with null sender and arguments, to put the status display
      // back in its initial state.
      StatusInitialized(null, null);

      WinSkattEventManager.WinSkattEventManager.Instance.Initialize();
      UpdateFootNoteText();
      ResetGUI();

      // When a file was open, its name is written to the recent-file registry list and the ribbon
      // list is refreshed. Then both the local and the cloud file names are cleared, so that the
      // next save does not reuse them.
      if (FileName.Length > 0)
      {
        ModifyRegistry reg = new ModifyRegistry();
        reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\filLista";
        reg.SetFileName(FileName);
        SetFileList(false, false);
        FileName = "";
        WinSkatt.WinSkattCloudManager.Instance.SetFileName("");
      }

      // Period is set to P4 after the tables are initialized. CreateForm later reads Period when
      // it chooses between form numbers.
      InitApplicationTables();
      Period = "P4";

      if (isNewDocument)
      {
        Instance.ShowScaleSlider(false);
        Instance.InitWebBrowser("https://start.example/");
        UpdateApplicationTitle("");
      }
      // Forces a garbage collection once the references to the old document's forms, models and
      // dialogs have been released.
      GC.Collect();
    }

    /// <summary>
    /// Empties the collections that feed the ribbon menus. Category lists that were never created
    /// (null) are skipped, so this can run before the menus are first built.
    /// </summary>
    public void ResetMenu()
    {
      ListBilagorInMenues.Clear();
      if (_arrayAnstandsbilagor != null)
      {
        _arrayAnstandsbilagor.Clear();
      }

      if (_arrayAvskrivningsbilagor != null)
      {
        _arrayAvskrivningsbilagor.Clear();
      }

      if (_arrayBerakningsbilagor != null)
      {
        _arrayBerakningsbilagor.Clear();
      }

      if (_arrayForberedandeDeklaration != null)
      {
        _arrayForberedandeDeklaration.Clear();
      }

      if (_arrayHuvudblanketter != null)
      {
        _arrayHuvudblanketter.Clear();
      }

      if (_arrayKapital != null)
      {
        _arrayKapital.Clear();
      }

      if (_arrayNaringsverksamhet != null)
      {
        _arrayNaringsverksamhet.Clear();
      }

      if (_arrayTjanst != null)
      {
        _arrayTjanst.Clear();
      }

      if (_arrayOvriga != null)
      {
        _arrayOvriga.Clear();
      }

      if (_arrayPreliminar != null)
      {
        _arrayPreliminar.Clear();
      }

      if (_arrayFaabSimulering != null)
      {
        _arrayFaabSimulering.Clear();
      }
    }

    /// <summary>
    /// Rebuilds the menus and then puts the ribbon, status texts and side panes back to their start
    /// state. ResetMenu must run before InitApplicationMenu, or the old entries would remain.
    /// </summary>
    public void ResetGUI()
    {
      ResetMenu();
      InitApplicationMenu();
      SetApplicationMenu();
      ShowScaleSlider(false);
      (MainWindow.FindName("companyNameAndRakenArText") as TextBlock).Text = "";
      (MainWindow.FindName("SB_Output") as TextBlock).Text = "";
      SetAppButtonControls(false);

      var left = MainWindow.FindName("nnbLeft") as NavigationBar;
      var reg = GetRegistry(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar");
      // Minimizes the left navigation bar only when the registry value is exactly "0". A missing
      // value or any other value leaves it expanded.
      left.IsMinimized = reg.Read("snabbStartExpanded") == "0" ? true : false;

      (MainWindow.FindName("ribbonAktivitetspanel") as ActiproSoftware.Windows.Controls.Ribbon.Ribbon).Visibility = Visibility.Collapsed;
      left.SelectedIndex = 0;
      left.Title = "Snabbstart";
      (MainWindow.FindName("nnbRight") as NavigationBar).Visibility = Visibility.Collapsed;

      var btn = MainWindow.FindName("rpbStatusPopupButton") as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton;
      btn.FontStyle = System.Windows.FontStyles.Italic;
      btn.Label = "Ändra här...   ";
    }

    /// <summary>
    /// Keeps four registry slots (filnamn1..filnamn4) and four ribbon hyperlinks (_1.._4) in step.
    /// The optional new name goes in first through SetFileName, then the slots are compacted and
    /// each hyperlink is filled or disabled.
    /// </summary>
    public override void SetFileList(bool addNewFileNameToList = false, bool saveAs = false)
    {
      CoreUtilities.ModifyRegistry reg = new ModifyRegistry();
      reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\filLista";
      if (addNewFileNameToList)
      {
        string fileName = FileName;
        // For a connected cloud session with a cloud file name, the entry is stored with a "Sparad
        // i molnet\" prefix unless this is a Save As. The prefix later marks the entry as a cloud
        // file.
        if (WinSkatt.WinSkattCloudManager.Instance.IsConnected() && WinSkatt.WinSkattCloudManager.Instance.GetFileName() != "" && !saveAs)
        {
          fileName = @"Sparad i molnet\" + WinSkatt.WinSkattCloudManager.Instance.GetFileName();
        }
        reg.SetFileName(fileName);
      }
      var regListOfNames = new List<string>();
      regListOfNames.Add("filnamn1");
      regListOfNames.Add("filnamn2");
      regListOfNames.Add("filnamn3");
      regListOfNames.Add("filnamn4");
      var shRibbonFilelist = new List<Hyperlink>();
      shRibbonFilelist.Add(MainWindow.FindName("_1") as Hyperlink);
      shRibbonFilelist.Add(MainWindow.FindName("_2") as Hyperlink);
      shRibbonFilelist.Add(MainWindow.FindName("_3") as Hyperlink);
      shRibbonFilelist.Add(MainWindow.FindName("_4") as Hyperlink);
      var regListOfFileNames = new List<string>();
      // Reads all four slots and keeps only the non-empty names, in their order.
      for (int i = 0; i < regListOfNames.Count; i++)
      {
        string filename = reg.Read(regListOfNames[i]);
        if (filename != null && filename.Length > 0)
        {
          regListOfFileNames.Add(filename);
        }
      }
      // Pads with empty strings up to four entries and writes them back, which closes gaps. For
      // example, slots "a", "", "b", "" are rewritten as "a", "b", "", "".
      while (regListOfNames.Count != regListOfFileNames.Count)
      {
        regListOfFileNames.Add("");
      }

      for (int i = 0; i < regListOfNames.Count; i++)
      {
        reg.Write(regListOfNames[i], regListOfFileNames[i]);
      }

      // Slot i maps to hyperlink i and to the icon named Senast_oppnade_dokument_img_(i+1). The
      // icon starts hidden and is shown only for cloud entries.
      for (int i = 0; i < regListOfNames.Count; i++)
      {
        var id = (i + 1);
        var name = @"Senast_oppnade_dokument_img_" + id;
        System.Windows.Shapes.Rectangle img = MainWindow.FindName(name) as System.Windows.Shapes.Rectangle;
        img.Visibility = Visibility.Collapsed;
        string fileName = reg.Read(regListOfNames[i]);
        if (fileName != null && fileName.Length > 0)
        {
          shRibbonFilelist[i].Inlines.Clear();
          // The link text shows just the file name part, while the tooltip holds the full stored
          // name. The Tag keeps the registry slot name for the click handler.
          shRibbonFilelist[i].Inlines.Add(new Run(System.IO.Path.GetFileName(fileName)));
          shRibbonFilelist[i].Tag = regListOfNames[i];
          shRibbonFilelist[i].Focusable = true;
          shRibbonFilelist[i].IsEnabled = true;
          shRibbonFilelist[i].ToolTip = fileName;
          if (fileName.StartsWith(@"Sparad i molnet\"))
          {
            img.Visibility = Visibility.Visible;
            WinSkatt.WinSkattMainWindow.SetLoginStatus(name);
          }
        }
        else
        {
          // An empty slot gets a cleared, disabled, unfocusable link with no tooltip, so that no
          // stale name from an earlier list stays clickable.
          shRibbonFilelist[i].Inlines.Clear();
          shRibbonFilelist[i].Focusable = false;
          shRibbonFilelist[i].IsEnabled = false;
          shRibbonFilelist[i].ToolTip = null;
        }
      }

      regListOfNames.Clear();
      shRibbonFilelist.Clear();
      regListOfFileNames.Clear();
    }

    /// <summary>
    /// Reacts only when the selected tab is named FORM, compared case-insensitively. It refreshes
    /// that tab's empty-state message, moves focus to the rtBlanketter panel and stops at the first
    /// match.
    /// </summary>
    public void OnSelectionChanged(TabControl aTabControl, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      foreach (TabItem tab in aTabControl.Items)
      {
        if (tab.IsSelected && tab.Name.ToUpper() == "FORM".ToUpper())
        {
          UpdateNothingAddedMessageOnTab(tab);
          SetFocusOnPanel("rtBlanketter");
          return;
        }
      }
    }

    #endregion

    #region IIntlMain Members

    /// <summary>
    /// The one-number calls below work on the first multiple (multNo 1) of the form.
    /// </summary>
    public CoreFormModel.Form CreateForm(long formNo)
    {
      return CreateForm(formNo, 1);
    }

    public bool CreateGUIForm(long formNo)
    {
      // Passes 0 and 0 for the two middle arguments and 1 for the multiple.
      return CreateGUIForm(formNo, 0, 0, 1);
    }

    public bool ShowForm(long formNo)
    {
      return ShowForm(formNo, 1);
    }

    public void DeleteTabItemToWorksheet(long formNo)
    {
      DeleteTabItemToWorksheet(formNo, 1);
    }

    /// <summary>
    /// Creates parents and connects the form to its father by default.
    /// </summary>
    public new CoreFormModel.Form CreateForm(long formNo, long multNo)
    {
      return CreateForm(formNo, multNo, true, true);
    }

    /// <summary>
    /// Connects the form to its father by default, while the caller chooses whether parents are
    /// created.
    /// </summary>
    public new CoreFormModel.Form CreateForm(long formNo, long multNo, bool createParents)
    {
      return CreateForm(formNo, multNo, createParents, true);
    }

    /// <summary>
    /// Returns the form at (formNo, multNo) when FormModel already holds it, with no further setup.
    /// Otherwise it creates the form, initializes it, applies defaults and checks the timers.
    /// </summary>
    public override Form CreateForm(long formNo, long multNo, bool createParents, bool connectToFather)
    {
      Form form = null;

      if (ApplicationInfo.FormInfo.IsMainForm(formNo) && ((WinSkattAppData)AppData).TypeOfDeclaration != 0)
      {
        switch (((WinSkattAppData)AppData).TypeOfDeclaration)
        {
          case 1:
            form = FormModel.GetForm(102, multNo);
            break;

          // del 1
          case 2:
            if (Period == "P4")
            {
              form = FormModel.GetForm(182, multNo);
            }
            else
            {
              form = FormModel.GetForm(135, multNo);
            }
            break;

          // del 2a
          case 3:
            if (Period == "P4")
            {
              form = FormModel.GetForm(214, multNo);
            }
            else
            {
              form = FormModel.GetForm(190, multNo);
            }
            break;

          // del 2b
          case 4:
            if (Period == "P4")
            {
              form = FormModel.GetForm(217, multNo);
            }
            else
            {
              form = FormModel.GetForm(140, multNo);
            }
            break;
        }
      }

      if (FormModel.GetForm(formNo, multNo) == null)
      {
        int sserie = (int)ApplicationInfo.FormInfo.GetSerie(formNo);

        long serie = ApplicationInfo.FormInfo.GetSerie(formNo);
        // The new form gets the next enclosure number in its series. For example, if the last
        // internal enclosure number in series 2 is 3, the new form gets 4. The page number -1 and
        // the empty instance postfix are passed as they are to the base CreateForm.
        long nextEncl = FormModel.GetLastEnclNoInternal(serie) + 1;
        long pageNo = -1;

        long type = FormModel.Type;
        string instanceNoPostfix = "";

        form = base.CreateForm(formNo, multNo, nextEncl, pageNo, instanceNoPostfix, serie, type);
        // Creating form 102 also makes sure form 103, multiple 1, exists. A temporary worksheet
        // for it runs pre- and post-processing once and is then cleaned up, without being shown.
        if (formNo == 102 && !Instance.AnyForm.FormExist(103, 1))
        {
          Instance.CreateForm(103, 1);
          var frm = WinSkattFormWorksheet.SetupTemporary(new WinSkattFormWorksheet(103000, 1));
          frm.PreProcessForm();
          frm.PostProcessForm();
          WinSkattFormWorksheet.CleanTemporary(frm);
        }

        // Initialization runs before the defaults below, so SetField writes into a form that is
        // already connected.
        InitializeNewlyCreatedForm(formNo, multNo, createParents, connectToFather);

        // Defaults apply only to forms in series 1, plus form 750. For form 750 only the context
        // buttons change, because SetDefaultValuesInFields has no case for it.
        if (sserie == 1 || formNo == 750)
        {
          SetContextButtonDefaultStatus(formNo, multNo);
          // sätter ngr defaultvärden baserat på Registry.
          SetDefaultValuesInFields(formNo, multNo);
        }

        // Creating a form may have made the document dirty, so the save timers are checked here.
        SetInitialTimersIfDirty();
      }
      else
      {
        form = FormModel.GetForm(formNo, multNo);
      }

      return form;
    }

    /// <summary>
    /// Each assignment passes one array of form, multiple, button name, item index and true to
    /// AddContextPopupButtonStatus. For form 265, registry checkboxes select items 1 to 4. Item 4
    /// is added when its key reads "0", while the others need "1". Forms 750, 850 and 865 always
    /// get item 3. Any other form number changes nothing.
    /// </summary>
    public void SetContextButtonDefaultStatus(long formNo, long multNo)
    {
      switch (formNo)
      {
        case 265: // BLA
          var reg = GetRegistry();
          if (reg.Read("cbautomcalculatetax") == "1")
          {
            Instance.AppData.AddContextPopupButtonStatus = new object[] { formNo, multNo, "rbHamtaVardenFranBilaga", 1L, true };
          }

          if (reg.Read("cbtomformogenhet") == "1")
          {
            Instance.AppData.AddContextPopupButtonStatus = new object[] { formNo, multNo, "rbHamtaVardenFranBilaga", 2L, true };
          }

          if (reg.Read("cbuseaktielist") == "1")
          {
            Instance.AppData.AddContextPopupButtonStatus = new object[] { formNo, multNo, "rbHamtaVardenFranBilaga", 3L, true };
          }

          if (reg.Read("cbgetaktieutdelning") == "0")
          {
            Instance.AppData.AddContextPopupButtonStatus = new object[] { formNo, multNo, "rbHamtaVardenFranBilaga", 4L, true };
          }
          break;

        case 750: // BL
        case 850: // BLU
        case 865: // LC
          Instance.AppData.AddContextPopupButtonStatus = new object[] { formNo, multNo, "rbHamtaVardenFranBilaga", 3L, true };
          break;
      }
    }

    /// <summary>
    /// Each listed form has one or two pairs of yes/no fields. The yes field gets "X" when the ja
    /// key is "1", the no field gets "X" when the nej key is "1", and otherwise both are cleared.
    /// If both keys are "1", ja wins. Form 187 has only the first pair, and each branch returns
    /// once its pairs are written.
    /// </summary>
    public void SetDefaultValuesInFields(long formNo, long multNo)
    {
      var reg = GetRegistry();

      switch (formNo)
      {
        case 202: // NK R2
        case 209: // LRK R4
        case 212: // LRK R7
        case 216: // LC R8
        case 218: // LBfU R3
        case 137: // BRF K10
        case 187: // BFU
          if (formNo == 137)
          {
            // K10
            if (reg.Read("cbannualja") == "1")
            {
              AnyForm.SetField(137000130, "X", multNo);
              AnyForm.SetField(137000131, "", multNo);
            }
            else if (reg.Read("cbannualnej") == "1")
            {
              AnyForm.SetField(137000130, "", multNo);
              AnyForm.SetField(137000131, "X", multNo);
            }
            else
            {
              AnyForm.SetField(137000130, "", multNo);
              AnyForm.SetField(137000131, "", multNo);
            }

            if (reg.Read("cbannual2ja") == "1")
            {
              AnyForm.SetField(137000132, "X", multNo);
              AnyForm.SetField(137000133, "", multNo);
            }
            else if (reg.Read("cbannual2nej") == "1")
            {
              AnyForm.SetField(137000132, "", multNo);
              AnyForm.SetField(137000133, "X", multNo);
            }
            else
            {
              AnyForm.SetField(137000132, "", multNo);
              AnyForm.SetField(137000133, "", multNo);
            }
            return;
          }

          if (formNo == 187)
          {
            // BFU
            if (reg.Read("cbannualja") == "1")
            {
              AnyForm.SetField(187000130, "X", multNo);
              AnyForm.SetField(187000131, "", multNo);
            }
            else if (reg.Read("cbannualnej") == "1")
            {
              AnyForm.SetField(187000130, "", multNo);
              AnyForm.SetField(187000131, "X", multNo);
            }
            else
            {
              AnyForm.SetField(187000130, "", multNo);
              AnyForm.SetField(187000131, "", multNo);
            }
            return;
          }

          if (formNo == 202)
          {
            // NK R2
            if (reg.Read("cbannualja") == "1")
            {
              AnyForm.SetField(202000070, "X", multNo);
              AnyForm.SetField(202000071, "", multNo);
            }
            else if (reg.Read("cbannualnej") == "1")
            {
              AnyForm.SetField(202000070, "", multNo);
              AnyForm.SetField(202000071, "X", multNo);
            }
            else
            {
              AnyForm.SetField(202000070, "", multNo);
              AnyForm.SetField(202000071, "", multNo);
            }

            if (reg.Read("cbannual2ja") == "1")
            {
              AnyForm.SetField(202000080, "X", multNo);
              AnyForm.SetField(202000081, "", multNo);
            }
            else if (reg.Read("cbannual2nej") == "1")
            {
              AnyForm.SetField(202000080, "", multNo);
              AnyForm.SetField(202000081, "X", multNo);
            }
            else
            {
              AnyForm.SetField(202000080, "", multNo);
              AnyForm.SetField(202000081, "", multNo);
            }
            return;
          }

          if (formNo == 209)
          {
            // LRK R4
            if (reg.Read("cbannualja") == "1")
            {
              AnyForm.SetField(209000080, "X", multNo);
              AnyForm.SetField(209000081, "", multNo);
            }
            else if (reg.Read("cbannualnej") == "1")
            {
              AnyForm.SetField(209000080, "", multNo);
              AnyForm.SetField(209000081, "X", multNo);
            }
            else
            {
              AnyForm.SetField(209000080, "", multNo);
              AnyForm.SetField(209000081, "", multNo);
            }

            if (reg.Read("cbannual2ja") == "1")
            {
              AnyForm.SetField(209000090, "X", multNo);
              AnyForm.SetField(209000091, "", multNo);
            }
            else if (reg.Read("cbannual2nej") == "1")
            {
              AnyForm.SetField(209000090, "", multNo);
              AnyForm.SetField(209000091, "X", multNo);
            }
            else
            {
              AnyForm.SetField(209000090, "", multNo);
              AnyForm.SetField(209000091, "", multNo);
            }
            return;
          }

          if (formNo == 212)
          {
            // LRK R7
            if (reg.Read("cbannualja") == "1")
            {
              AnyForm.SetField(212000070, "X", multNo);
              AnyForm.SetField(212000071, "", multNo);
            }
            else if (reg.Read("cbannualnej") == "1")
            {
              AnyForm.SetField(212000070, "", multNo);
              AnyForm.SetField(212000071, "X", multNo);
            }
            else
            {
              AnyForm.SetField(212000070, "", multNo);
              AnyForm.SetField(212000071, "", multNo);
            }

            if (reg.Read("cbannual2ja") == "1")
            {
              AnyForm.SetField(212000080, "X", multNo);
              AnyForm.SetField(212000081, "", multNo);
            }
            else if (reg.Read("cbannual2nej") == "1")
            {
              AnyForm.SetField(212000080, "", multNo);
              AnyForm.SetField(212000081, "X", multNo);
            }
            else
            {
              AnyForm.SetField(212000080, "", multNo);
              AnyForm.SetField(212000081, "", multNo);
            }
            return;
          }

          if (formNo == 216)
          {
            // LC R8
            if (reg.Read("cbannualja") == "1")
            {
              AnyForm.SetField(216000130, "X", multNo);
              AnyForm.SetField(216000131, "", multNo);
            }
            else if (reg.Read("cbannualnej") == "1")
            {
              AnyForm.SetField(216000130, "", multNo);
              AnyForm.SetField(216000131, "X", multNo);
            }
            else
            {
              AnyForm.SetField(216000130, "", multNo);
              AnyForm.SetField(216000131, "", multNo);
            }

            if (reg.Read("cbannual2ja") == "1")
            {
              AnyForm.SetField(216000132, "X", multNo);
              AnyForm.SetField(216000133, "", multNo);
            }
            else if (reg.Read("cbannual2nej") == "1")
            {
              AnyForm.SetField(216000132, "", multNo);
              AnyForm.SetField(216000133, "X", multNo);
            }
            else
            {
              AnyForm.SetField(216000132, "", multNo);
              AnyForm.SetField(216000133, "", multNo);
            }
            return;
          }

          if (formNo == 218)
          {
            // LBfU R3
            if (reg.Read("cbannualja") == "1")
            {
              AnyForm.SetField(218000080, "X", multNo);
              AnyForm.SetField(218000081, "", multNo);
            }
            else if (reg.Read("cbannualnej") == "1")
            {
              AnyForm.SetField(218000080, "", multNo);
              AnyForm.SetField(218000081, "X", multNo);
            }
            else
            {
              AnyForm.SetField(218000080, "", multNo);
              AnyForm.SetField(218000081, "", multNo);
            }

            if (reg.Read("cbannual2ja") == "1")
            {
              AnyForm.SetField(218000090, "X", multNo);
              AnyForm.SetField(218000091, "", multNo);
            }
            else if (reg.Read("cbannual2nej") == "1")
            {
              AnyForm.SetField(218000090, "", multNo);
              AnyForm.SetField(218000091, "X", multNo);
            }
            else
            {
              AnyForm.SetField(218000090, "", multNo);
              AnyForm.SetField(218000091, "", multNo);
            }
            return;
          }
          break;

        // Forms not in the list above get no field defaults.
        default:
          return;
      }
    }

    /// <summary>
    /// Does nothing unless the document is dirty. For each of the internal and external timers, a
    /// missing timer is created and an existing disabled one is started. Both starts use
    /// StartTimer("").
    /// </summary>
    public void SetInitialTimersIfDirty()
    {
      if (IsDirty)
      {
        if (timerIntern != null)
        {
          if (!timerIntern.Enabled)
          {
            StartTimer("");
          }
        }
        else
        {
          NewInternTimer();
        }

        if (timerExtern != null)
        {
          if (!timerExtern.Enabled)
          {
            StartTimer("");
          }
        }
        else
        {
          NewExternTimer();
        }
      }
    }

    /// <summary>
    /// While form 604 exists at its first multiple, forms 136, 137, 183 and 216 are refused with a
    /// message and the method returns false. Every other case returns true.
    /// </summary>
    public bool IsValidCombination(long formNo)
    {
      if (AnyForm.FormExist(604, AnyForm.GetFirstMultNoInForm(604)))
      {
        if (formNo == 136 || formNo == 137 || formNo == 183 || formNo == 216)
        {
          QuickMessage.Show(ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(formNo)) + " är ej tillåten tillsammans med bilaga BPBF", "Felaktig kombination",
                            QuickMessage.Type.OK, QuickMessage.Image.INFORMATION, false);
          return false;
        }
      }

      return true;
    }

    /// <summary>
    /// Only the first main form sets the declaration type, while it is still 0. 102 gives 1, 135 or
    /// 182 gives 2, 190 or 214 gives 3, and 140 or 217 gives 4. Any other main form leaves it 0,
    /// but the menus are still rebuilt.
    /// </summary>
    public void CheckMainForm(long formNo)
    {
      if (ApplicationInfo.FormInfo.IsMainForm(formNo) && ((WinSkattAppData)AppData).TypeOfDeclaration == 0)
      {
        if (formNo == 102)
        {
          ((WinSkattAppData)AppData).TypeOfDeclaration = 1;
        }
        else if (formNo == 135 || formNo == 182)
        {
          ((WinSkattAppData)AppData).TypeOfDeclaration = 2;
        }
        else if (formNo == 190 || formNo == 214)
        {
          ((WinSkattAppData)AppData).TypeOfDeclaration = 3;
        }
        else if (formNo == 140 || formNo == 217)
        {
          ((WinSkattAppData)AppData).TypeOfDeclaration = 4;
        }

        // The menus are rebuilt in the same order as in ResetGUI, so that they reflect the new
        // declaration type.
        ResetMenu();
        InitApplicationMenu();
        SetApplicationMenu();
      }
    }

    /// <summary>
    /// Each of four ribbon popup buttons is shown only when its menu has items.
    /// rmNaringsverksamhet6 controls rpbHjalpBlanketter, and rmKapital7 controls
    /// rpbHjalpBlanketterKapital.
    /// </summary>
    public void CollapseEmptyMenus()
    {
      if ((MainWindow.FindName("rmForberedandeDeklaration1") as ActiproSoftware.Windows.Controls.Ribbon.Controls.Menu).Items.Count == 0)
      {
        (MainWindow.FindName("rpbForberedandeDeklaration") as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton).Visibility = Visibility.Collapsed;
      }
      else
      {
        (MainWindow.FindName("rpbForberedandeDeklaration") as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton).Visibility = Visibility.Visible;
      }

      if ((MainWindow.FindName("rmTjanst1") as ActiproSoftware.Windows.Controls.Ribbon.Controls.Menu).Items.Count == 0)
      {
        (MainWindow.FindName("rpbTjanst") as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton).Visibility = Visibility.Collapsed;
			}
      else
      {
        (MainWindow.FindName("rpbTjanst") as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton).Visibility = Visibility.Visible;
			}

			if ((MainWindow.FindName("rmNaringsverksamhet6") as ActiproSoftware.Windows.Controls.Ribbon.Controls.Menu).Items.Count == 0)
			{
				(MainWindow.FindName("rpbHjalpBlanketter") as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton).Visibility = Visibility.Collapsed;
			}
			else
      {
				(MainWindow.FindName("rpbHjalpBlanketter") as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton).Visibility = Visibility.Visible;
			}

			if ((MainWindow.FindName("rmKapital7") as ActiproSoftware.Windows.Controls.Ribbon.Controls.Menu).Items.Count == 0)
			{
				(MainWindow.FindName("rpbHjalpBlanketterKapital") as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton).Visibility = Visibility.Collapsed;
			}
			else
			{
				(MainWindow.FindName("rpbHjalpBlanketterKapital") as ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton).Visibility = Visibility.Visible;
			}
		}
    #endregion
  }
}
