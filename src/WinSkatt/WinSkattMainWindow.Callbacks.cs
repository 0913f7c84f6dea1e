/*
 * Handles the main ribbon window's user callbacks: moving between forms, navigation bar selection,
 * opening the tax calculation window, showing forms and dialogs, running the new-file guide, and
 * opening files from menu links, ribbon buttons or the recent-file list. Almost every handler
 * delegates to the shared form manager singleton behind the FormManager property. State such as
 * the current form number, period, file name, dirty flag and expander flag therefore lives there
 * and not in this window. After the guide finishes, forms must be created first, then timers,
 * event and warning managers are reset and the GUI and menus rebuilt, before the first form is
 * shown. File opening takes a cloud path or a local path depending on whether the cloud manager
 * reports a connection.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Navigation;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CommonWinSkattFunctions;
using CoreConversionManager;
using CoreFormModel;
using CoreMain;
using CoreMainForm;
using CoreSharedResources;
using CoreTableModel;
using CoreUtilities;
using CoreWarningManager;
using WinSkatt;
using WinSkattDialogs;
using WinSkattEventManager;
using WinSkattWarningManager;
using System.Linq;
using CoreCloudManager;
using System.Diagnostics;
using ActiproSoftware.Windows.Controls;
using System.Windows.Media.Imaging;

namespace WinSkatt
{
  using CommonWinSkattFunctions;
  using System;
  using System.Collections.Generic;
  using System.Data;
  using System.Windows;
  using System.Windows.Input;
  using System.Windows.Controls;
  using System.Windows.Media.Imaging;
  using ActiproSoftware.Windows.Controls.Ribbon;
  using ActiproSoftware.Windows.Controls.Ribbon.Controls;
  using ActiproSoftware.Windows.Controls.Navigation;
  using CoreFormModel;
  using CoreConversionManager;
  using CoreTableModel;
  using CoreMainForm;
  using CoreMain;
  using CoreWarningManager;
  using CoreUtilities;
  using WinSkattMainClass;
  using WinSkattDialogs;
  using WinSkattEventManager;
  using WinSkattWarningManager;
  using CoreSharedResources;
  using CoreSharedResources.Dialogs;
  using System.Printing;
  using CoreCloudManager;
  using static WinSkatt.WinSkattCloudManager;
  using System.Windows.Markup;
  using System.Net.Mail;
  using System.Windows.Media.Effects;
  using CoreEventManager;
  using Guides.Ny;
  using System.Windows.Forms;
  using WinSkatt.Guides.Ny;
  using CoreFileSerializer;
  #region class WinSkattMainWindow
  /// <summary>
  // Interaction logic for WinSkattMainWindow.xaml
  /// </summary>
    public partial class WinSkattMainWindow : ActiproSoftware.Windows.Controls.Ribbon.RibbonWindow
  {
    /// <summary>
    /// The main class that opens forms and dialogs for this window.
    /// </summary>
    private WinSkattMainClass.WinSkattMain FormManager
    {
      // Every access reads the current singleton instance, so this window never caches its own
      // reference.
      get { return WinSkattMainClass.WinSkattMain.Instance; }
    }

    #region Callback functions
    //---------------Call Back Functions ---------------------

    private void Previous(object sender, RoutedEventArgs e)
    {
      // The event manager decides which form comes before the current one, so this handler holds
      // no navigation order of its own.
      WinSkattEventManager.Instance.PreviousForm();
    }

    private void Next(object sender, RoutedEventArgs e)
    {
      WinSkattEventManager.Instance.NextForm();
    }

    private void InitUids()
    {
    }

    /// <summary>
    /// Sets the left bar's title from the selected index 0, 1 or 2. For indices 1 and 2 it also
    /// resyncs the tree selection to the current form number, so the tree highlights the form
    /// already shown. Any other index only re-lays out the bar.
    /// </summary>
    private void LeftNavBarSelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
    {
      NavigationBar menu = sender as NavigationBar;

      if (menu.SelectedIndex == 0)
      {
        nnbLeft.Title = "Snabbstart";
      }
      else if (menu.SelectedIndex == 1)
      {
        nnbLeft.Title = "Arbetsgång";
        FormManager.UpdateTreeViewItemSelected(FormManager.FormNo);
      }
      else if (menu.SelectedIndex == 2)
      {
        nnbLeft.Title = "Genvägar";
        FormManager.UpdateTreeViewItemSelected(FormManager.FormNo);
      }
      // Forces a layout pass so the new title is measured and drawn at once.
      nnbLeft.UpdateLayout();
    }

    /// <summary>
    /// Writes the expander's visibility to the registry settings key as "1" or "0", but only while
    /// updateExpander is true. The guide below sets that flag true when it finishes and false when
    /// it is cancelled, so visibility changes outside those states are not recorded.
    /// </summary>
    private void SnabbstartExpander_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
    {
        if (!FormManager.updateExpander)
        {
            return;
        }
        AnimatedExpander slideContainer = sender as AnimatedExpander;
        ModifyRegistry MyReg = FormManager.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\" + "installningar");
        if (slideContainer.IsVisible)
        {
            MyReg.Write("snabbStartExpanded", "1");
        }
        else
        {
            MyReg.Write("snabbStartExpanded", "0");
        }
    }
    #endregion

    /// <summary>
    /// Turns off the right bar's popup on every press. Unless a tax calculation dialog is already
    /// open, it then builds a new calculation object seeded with a form number and shows it.
    /// </summary>
    private void RightNavBar_PreviewMouseDown(object sender, MouseButtonEventArgs e)
    {
      (sender as NavigationBar).IsPopupEnabled = false;
      if (!FormManager.SkatteberakningDialogOpen)
      {
        // Starts from the main form number. When that is 0, it uses 102 if form 410 (first
        // instance), 411 or 415 exists, and otherwise 409 if form 409 exists. Example: main form 0
        // with 411 present gives 102 even when 409 also exists. Main form 0 with only 409 present
        // gives 409.
        long Formnummer = FormManager.AnyForm.GetMainForm(null);
        bool b410exist = FormManager.AnyForm.FormExist(410, FormManager.AnyForm.GetFirstMultNoInForm(410));
        bool b411exist = FormManager.AnyForm.FormExist(411, 1);
        bool b415exist = FormManager.AnyForm.FormExist(415, 1);
        bool b409exist = FormManager.AnyForm.FormExist(409, FormManager.AnyForm.GetFirstMultNoInForm(409));
        if (((b410exist | b411exist) | b415exist) && Formnummer == 0)
          Formnummer = 102;
        else if (b409exist && Formnummer == 0)
          Formnummer = 409;

        // A new calculation object is created on each press. IsOtherWindowOpen is set after Show
        // to record that a secondary window is up.
        FormManager.SkatteBerakning = new SkatteberakningMain.Skatteberakning();
        FormManager.SkatteBerakning.Initialize(Formnummer);
        FormManager.SkatteBerakning.Show();
        FormManager.IsOtherWindowOpen = true;
      }
    }

    /// <summary>
    /// Reads the target form number from the sender and switches only when it differs from the
    /// active form's number. That number is 0 when no form is active.
    /// </summary>
    public void ShowForm(object sender, RoutedEventArgs e)
    {
      long FormNo = 0;

      FormNo = this.FormManager.ExtractFormNoFromSender(sender);

      long activeFormNo = 0;
      if (this.FormManager.ActiveForm != null)
      {
        activeFormNo = this.FormManager.ActiveForm.FormNo;
      }

      // Opening form 102 first makes sure form 103 exists. The form is created in the model, and a
      // temporary worksheet for it runs pre- and post-processing and is then cleaned up. This runs
      // even when 102 is already the active form.
      if (FormNo == 102 && FormManager.AnyForm.FormExist(103, 1) == false)
      {
        FormManager.CreateForm(103, 1);
        WinSkattFormWorksheet f103 = new WinSkattFormWorksheet(103000, 1);
        f103 = WinSkattFormWorksheet.SetupTemporary(f103);
        f103.PreProcessForm();
        f103.PostProcessForm();
        WinSkattFormWorksheet.CleanTemporary(f103);
      }

      if (FormNo != activeFormNo)
      {
        // In period P4 the number is first mapped to its P4 counterpart, so the instance lookup
        // and the show use the mapped number.
        if (FormManager.Period == "P4")
        {
          FormNo = CoreInfo.ApplicationInfo.FormInfo.GetPeriodFormNo(FormNo, "P4");
        }
        // Uses the form's first existing instance number, treating a result of 0 as instance 1.
        long nFormIndex = FormManager.FormModel.GetFirstMultNo(FormNo) == 0 ? 1 : FormManager.FormModel.GetFirstMultNo(FormNo);

        // Form 750 is not shown when CheckVPDemoExpired returns true. The handler then returns
        // before e.Handled is set.
        if (FormNo == 750 && CheckVPDemoExpired())
        {
            return;
        }
        FormManager.ShowForm(FormNo, nFormIndex);
      }

      // For 385, whether it was just shown or already active, a client list dialog is built. It is
      // shown modally only when DoShow is true; otherwise its Owner is cleared and it is never
      // displayed.
      if (FormNo == 385)
      {
        KlientlistaAnstand klistaAnst = new KlientlistaAnstand();
        if (klistaAnst.DoShow)
          klistaAnst.ShowDialog();
        else
          klistaAnst.Owner = null;
      }
      e.Handled = true;
    }

    /// <summary>
    /// Opens the sender's form number as a dialog, always as instance 1.
    /// </summary>
    public void ShowDialog(object sender, RoutedEventArgs e)
    {
      long FormNo = FormManager.ExtractFormNoFromSender(sender);
      FormManager.ShowDialog(FormNo, 1);
      e.Handled = true;
    }

    /// <summary>
    /// The tree view variant compares with FormManager.FormNo instead of the active form. It skips
    /// the 103 setup, period mapping, demo check and 385 handling, always uses instance 1 and
    /// leaves the event unhandled.
    /// </summary>
    public void TreeViewItem_ShowForm(object sender, RoutedEventArgs e)
    {
      long FormNo = FormManager.ExtractFormNoFromSender(sender);
      if (FormNo != FormManager.FormNo)
      {
        FormManager.ShowForm(FormNo, 1);
      }
    }

    /// <summary>
    /// The tree item's Tag must be non-null; its string value names the panel that receives focus.
    /// </summary>
    public void SetFocusOnPanel(object sender, RoutedEventArgs e)
    {
      TreeViewItem tv = sender as TreeViewItem;
      FormManager.SetFocusOnPanel(tv.Tag.ToString());
    }

    /// <summary>
    /// Accepts a null e so it can be called directly from code; only a real routed event is marked
    /// handled.
    /// </summary>
    private void OpenFormManager(object sender, System.Windows.RoutedEventArgs e)
    {
      FormManager.CreateFormManager();
      if (e != null)
      {
        e.Handled = true;
      }
    }
    /// <summary>
    /// Runs the new-file guide modally once FormManager.Close agrees to close the current file. If
    /// the guide finishes, it builds the starting forms for the chosen case and period, then resets
    /// managers, GUI and menus. startPage and variablesFromBS are only passed on to initGuide.
    /// </summary>
    internal void ShowGuideNy(string startPage = "", List<string> variablesFromBS = null)
    {
      if (!FormManager.Close("", true, false))
      {
        return;
      }
      // The dirty flag is captured before the guide runs and restored after a finished run, so the
      // forms created below leave it as it was.
      bool isDirty = MainCore.IsDirty; //Ta ej med den i denna guide

      // Reset before the guide. If it is true after a finished run, form 800 is shown instead of
      // form 1.
      FormManager.showCHKSRU = false;
      _wgNy = new GuideNy(this);
      // Each run creates a new guide window and applies the application icon and the current theme
      // before it is shown.
      _wgNy.Icon = new BitmapImage(new Uri("pack://application:,,,/FenraRex.ico", UriKind.RelativeOrAbsolute));
      FormManager.ThemeManager.SetTheme(_wgNy);

      _wgNy.initGuide(startPage, variablesFromBS);

      _wgNy.OkToLoadPageImportSie = false;

      _wgNy.ShowDialog();

      if (_wgNy.finished)
      {
        string InnevarandeRakenAr = _wgNy.tBoxInnevarandeRakenAr.Text;
        string Orgnr = _wgNy.tBoxOrgnr.Text;
        // GetPeriod derives the new period from the guide's two text boxes. Here it is computed
        // before anything is created, so every branch below can choose form numbers by it.
        string newPeriod = WinSkattMain.GetPeriod(InnevarandeRakenAr, Orgnr, true);
        FormManager.IsDirty = isDirty;
        FormManager.updateExpander = true;
        _wgNy.SetFTGInfo();
        // For isBPBF only the period matters. In P4, forms 182 and 604 are created, field
        // 182000906 is set to 1, and forms 216 and 183 are removed if present. Otherwise the same
        // is done with 135, 604, 137 and 136.
        if (_wgNy.isBPBF)
        {

            //Create 182 to show, se files hidden at start
            if (newPeriod == "P4")
            {
                FormManager.CreateForm(182);
                FormManager.CreateGUIForm(182);

                FormManager.AnyForm.SetField(182000906, 1);
                FormManager.CreateForm(604);
                FormManager.CreateGUIForm(604);
                if(FormManager.AnyForm.FormExist(216))
                {
                    // Each deletion removes both the model form and its worksheet tab, so the two
                    // stay in step.
                    FormManager.FormModel.DeleteForm(216, 1);
                    FormManager.DeleteTabItemToWorksheet(216);
                }
                if (FormManager.AnyForm.FormExist(183))
                {
                    FormManager.FormModel.DeleteForm(183, 1);
                    FormManager.DeleteTabItemToWorksheet(183);
                }
            }
            else
            {
                FormManager.CreateForm(135);
                FormManager.CreateGUIForm(135);

                FormManager.AnyForm.SetField(135000906, 1);
                FormManager.CreateForm(604);
                FormManager.CreateGUIForm(604);
                if (FormManager.AnyForm.FormExist(137))
                {
                    FormManager.FormModel.DeleteForm(137, 1);
                    FormManager.DeleteTabItemToWorksheet(137);
                }
                if (FormManager.AnyForm.FormExist(136))
                {
                    FormManager.FormModel.DeleteForm(136, 1);
                    FormManager.DeleteTabItemToWorksheet(136);
                }
            }

            // Period is assigned only after these forms exist, so the create and delete calls
            // above run under the previous period value.
            FormManager.Period = newPeriod;
        }
        else
        {
        // Because && binds tighter than ||, SIE import runs when a row is selected and account
        // data exists, or when a row is selected and both isFysiker and isDelagareEnskild are
        // true. The import branch does not set Period here.
        if (_wgNy.GuideSieImportSelectedRow != null && _wgNy.sieKontoImport != null ||
        (_wgNy.GuideSieImportSelectedRow != null && _wgNy.isFysiker && _wgNy.isDelagareEnskild))
        {
          FormManager.SIE_FileImport(_wgNy);
        }
        else
        {
          // Otherwise the declaration type of the person number chooses the forms. P1, or any
          // isFysiker run, creates 102. P2, P3 and P4 each create one form with a GUI plus two or
          // three model-only forms, using the other numbers when newPeriod is P4. Example: type P3
          // with newPeriod P4 creates 214 with a GUI, and 212 and 194 without.
          if (WinSkattMain.GetTypeOfDeclaration(FormManager.BasInfo.PersonNo) == WinSkattMain.DeclarationType.P1 || _wgNy.isFysiker)
          {
              FormManager.CreateForm(102);
              FormManager.CreateGUIForm(102);
          }
          else if (WinSkattMain.GetTypeOfDeclaration(FormManager.BasInfo.PersonNo) == WinSkattMain.DeclarationType.P2)
          {
              if (newPeriod == "P4")
              {
                  FormManager.CreateForm(182);
                  FormManager.CreateGUIForm(182);
                  FormManager.CreateForm(216);
                  FormManager.CreateForm(183);
              }
              else
              {
                  FormManager.CreateForm(135);
                  FormManager.CreateGUIForm(135);
                  FormManager.CreateForm(137);
                  FormManager.CreateForm(136);
              }
          }
          else if (WinSkattMain.GetTypeOfDeclaration(FormManager.BasInfo.PersonNo) == WinSkattMain.DeclarationType.P3)
          {
              if (newPeriod == "P4")
              {
                    FormManager.CreateForm(214);
                    FormManager.CreateGUIForm(214);
                    FormManager.CreateForm(212);
                    FormManager.CreateForm(194);
              }
              else
              {
                    FormManager.CreateForm(190);
                    FormManager.CreateGUIForm(190);
                    FormManager.CreateForm(202);
                    FormManager.CreateForm(191);
              }
             }
          else if (WinSkattMain.GetTypeOfDeclaration(FormManager.BasInfo.PersonNo) == WinSkattMain.DeclarationType.P4)
          {
              if (newPeriod == "P4")
              {
                  FormManager.CreateForm(217);
                  FormManager.CreateGUIForm(217);
                  FormManager.CreateForm(218);
                  FormManager.CreateForm(219);
                  FormManager.CreateForm(221);
              }
              else
              {
                  FormManager.CreateForm(140);
                  FormManager.CreateGUIForm(140);
                  FormManager.CreateForm(209);
                  FormManager.CreateForm(141);
                  FormManager.CreateForm(145);
              }
          }
          // Set for every declaration type, including when none of the four matched.
          FormManager.Period = newPeriod;
        }
          // Each ticked supplementary box adds one form with a GUI, passing false as the third
          // CreateForm argument. For N3B, N4 and N7 the form number depends on whether newPeriod
          // is P4. These checks run only outside isBPBF, after either the SIE import or the
          // declaration forms.
          if (_wgNy.cB_K7.IsChecked.Value)
          {
              FormManager.CreateForm(115,1, false);
              FormManager.CreateGUIForm(115);
          }
          if (_wgNy.cB_K8.IsChecked.Value)
          {
              FormManager.CreateForm(245, 1, false);
              FormManager.CreateGUIForm(245);
          }
          if (_wgNy.cB_BAA.IsChecked.Value)
          {
              FormManager.CreateForm(545, 1, false);
              FormManager.CreateGUIForm(545);
          }
          if (_wgNy.cB_N3B.IsChecked.Value)
          {
              if (newPeriod == "P4")
              {
                  FormManager.CreateForm(241, 1, false);
                  FormManager.CreateGUIForm(241);
              }
              else
              {
                  FormManager.CreateForm(197, 1, false);
                  FormManager.CreateGUIForm(197);
              }
          }
          if (_wgNy.cB_N4.IsChecked.Value)
          {
              if (newPeriod == "P4")
              {
                  FormManager.CreateForm(242, 1, false);
                  FormManager.CreateGUIForm(242);
              }
              else
              {
                  FormManager.CreateForm(250, 1, false);
                  FormManager.CreateGUIForm(250);
              }
          }
          if (_wgNy.cB_N7.IsChecked.Value)
          {
              if (newPeriod == "P4")
              {
                  FormManager.CreateForm(222, 1, false);
                  FormManager.CreateGUIForm(222);
              }
              else
              {
                  FormManager.CreateForm(186, 1, false);
                  FormManager.CreateGUIForm(186);
              }
          }
      }

        // Reached after every finished run. The timers are recreated and the core is marked as
        // having a file open. The event and warning managers are reinitialised before the GUI and
        // menus are rebuilt, so the menus reflect the forms just created.
        FormManager.NewInternTimer();
        FormManager.NewExternTimer();
        CoreMain.MainCore.IsInFile = true;
        WinSkattEventManager.Instance.Initialize();
        WinSkattWarningManager.Instance.ReInitialize(); // Bilda ny förteckningsobjekt med nya ordnade förteckningsregler

        FormManager.InitApplicationGUI();
        FormManager.InitApplicationMenu();
        FormManager.SetApplicationMenu();

        // Z_CHK_SRU
        if (FormManager.showCHKSRU)
        {
            FormManager.ShowForm(800);
        }
        else if (_wgNy.GuideSieImportSelectedRow == null && _wgNy.sieKontoImport == null)
        {
            FormManager.ShowForm(1);
        }
        FormManager.UpdateFootNoteText();
      }
      else
      {
          // On cancel, expander visibility stops being persisted, and the left bar is restored
          // only when neither the form manager nor the application root holds a file name.
          FormManager.updateExpander = false;
          if (FormManager.FileName == "" && ApplicationRoot.FileName == "")
        {
          nnbLeft.IsMinimized = false;//Visa vänstra navbar om vi avbryter Guide_ny som startades utan att filen öppnades
        }
      }
    }

    private void OnGuideNyClick(object sender, RoutedEventArgs e)
    {
        // Always starts the guide from its default page with no imported variables.
        ShowGuideNy();

        // e may be null when this is called directly; only a real routed event is marked handled.
        if (e != null)
        {
            e.Handled = true;
        }
    }

    private void Calc(object sender, RoutedEventArgs e)
    {
      Process.Start("calc.exe");
    }

    private void GuideInstallningar(object sender, RoutedEventArgs e)
    {
        FormManager.GuideInstallningar(sender, e);
    }

    /// <summary>
    /// With no file open, this only opens the agency portal address. With a file open, a client API
    /// key is required; if it is empty, the user is offered the portal. Otherwise the status dialog
    /// is shown modally.
    /// </summary>
    private void StateBS(object sender, RoutedEventArgs e)
    {
        if (CoreMain.MainCore.IsInFile == false)
        {
            // Launches a named browser executable first; if starting it throws, the address is
            // handed to the shell instead.
            try
            {
                Process.Start("chrome", "https://agencyportal.example/");
            }
            catch (Exception ex)
            {
                Process.Start("https://agencyportal.example/");
            }
            return;
        }

        if (((WinSkattInfo.WinSkattAppData)FormManager.AppData).ClientAPIKey == "")
        {
            // Only a Yes answer opens the portal; No and Cancel both just return.
            if(QuickMessage.Show("Den aktuella klienten saknar programnyckel och ingen hämtning av tjänster och status kan göras. Enklaste sättet att få programnyckeln inlagd är att öppna klienten en gång från BL Byråstöd. (Programnyckeln kan också kopieras manuellt från BL Byråstöd.)\nVill du logga in i byråstödet? ",
                 "Programnyckel saknas", QuickMessage.Type.YesNoCancel) == QuickMessage.ReturnValue.Yes)
            {
                try
                {
                    Process.Start("chrome", "https://agencyportal.example/");
                }
                catch (Exception ex)
                {
                    Process.Start("https://agencyportal.example/");
                }

            }
            return;
        }
        StateBS o = new StateBS();
        o.ShowDialog();
    }


    /// <summary>
    /// Ignores calls made within 500 ms of LastInvoked; for example, a call 300 ms after it does
    /// nothing. Hyperlink tags Open, OpenPrev and OpenAdvanced are commands, and any other
    /// hyperlink tag is a recent-file registry key. Ribbon buttons carry a command or file name in
    /// their Tag. The resulting fileName goes to the overload that takes a file name.
    /// </summary>
    public void Open(object sender, RoutedEventArgs e)
    {
        string fileName = "";
        bool fileInMemory = (CoreMain.MainCore.IsInFile);
        TimeSpan lastInvokedTimeSpan = TimeSpan.FromMilliseconds(500);

            if (DateTime.Now - LastInvoked > lastInvokedTimeSpan)
            {

                if (sender.GetType() == typeof(Hyperlink))
                {
                    Hyperlink hLink = sender as Hyperlink;
                    //Här läses länkarna i openmenyn
                    if (hLink.Tag.ToString() == "Open" || hLink.Tag.ToString() == "OpenPrev" || hLink.Tag.ToString() == "OpenAdvanced")
                    {
                        // When connected, OpenPrev asks how to proceed. Cancel resets the
                        // previous-year flag and returns. Cloud opens the cloud dialog with the
                        // base folder override set and cleared afterwards. Normal continues with
                        // fileName set to the tag. If none of the three flags is set, fileName
                        // stays empty. Open and OpenAdvanced go to the cloud dialog and return.
                        if (WinSkattCloudManager.Instance.IsConnected())
                        {
                            Mouse.SetCursor(System.Windows.Input.Cursors.Wait);

                            CloudHandler.isPrevYear = (hLink.Tag.ToString() == "OpenPrev");

                            if (CloudHandler.isPrevYear)
                            {
                                CloudPreviousYear.Open();
                                if (CloudPreviousYear.IsCancel)
                                {
                                    CloudHandler.isPrevYear = false;
                                    return;
                                }
                                if (CloudPreviousYear.UseCloud)
                                {
                                    WinSkattCloudManager.Instance.SetBaseFolderOverride("BL Skatt 2016");
                                    WinSkattDialogs.CloudHandler.Open(true, false);
                                    WinSkattCloudManager.Instance.SetBaseFolderOverride("");
                                    return;
                                }

                                if (CloudPreviousYear.USeNormal)
                                {
                                    CloudHandler.isPrevYear = false;
                                    fileName = hLink.Tag.ToString();
                                }
                            }
                            else
                            {
                                WinSkattDialogs.CloudHandler.Open(true, false);
                                return;
                            }
                        }
                        else
                        {
                            fileName = hLink.Tag.ToString();   //Om användaren ej är inloggad eller inte har valt att fortsätta ändå. 
                        }
                    }
                    else // Sista filerna
                    {
                        // The hyperlink tag is a value name under the recent-file list key, and
                        // its value is the stored path.
                        CoreUtilities.ModifyRegistry MyReg = new CoreUtilities.ModifyRegistry();
                        MyReg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\" + "filLista";
                        string recentFile = MyReg.Read(hLink.Tag.ToString());

                        // Entries starting with "Sparad" are cloud files: they need a connection,
                        // and their bare file name is compared with the open file to prevent
                        // reopening. A name containing ".sk6" is opened with the base folder
                        // override and the previous-year flag, and both are reset straight after
                        // the call.
                        if (recentFile.StartsWith("Sparad"))
                        {
                            if (!WinSkattCloudManager.Instance.IsConnected())
                            {
                                QuickMessage.Show("Denna fil är sparad i molnet. För att kunna öppna den måste du vara inloggad.");
                                return;
                            }
                            else
                            {
                                string filename = Path.GetFileName(recentFile);
                                if (FormManager.FileName == filename)
                                {
                                    QuickMessage.Show("Filen är redan öppnad.", "Filen är redan öppnad.");
                                    return;
                                }

                                if (filename.Contains(".sk6"))
                                {
                                    WinSkattCloudManager.Instance.SetBaseFolderOverride("BL Skatt 2016");
                                    WinSkattDialogs.CloudHandler.isPrevYear = true;
                                }
                                CloudManager.OpenCompanyFromCloudReturn open = WinSkattCloudManager.Instance.OpenCompanyFromCloud(Path.GetFileName(recentFile), ".sk7");
                                WinSkattDialogs.CloudHandler.isPrevYear = false;
                                WinSkattCloudManager.Instance.SetBaseFolderOverride("");
                                // Success, Cancel and Error end the handler; any other result
                                // falls through to the local-file check using the stored entry.
                                if (open == CloudManager.OpenCompanyFromCloudReturn.Success || open == CloudManager.OpenCompanyFromCloudReturn.Cancel || open== CloudManager.OpenCompanyFromCloudReturn.Error)
                                    return;
                            }
                        }

                        // A missing file offers to remove its entry by writing null. The recent
                        // list is refreshed and the handler returns whether or not the user
                        // agreed, because the unbraced if covers only the write.
                        if (!File.Exists(recentFile))
                        {
                          if (QuickMessage.Show(
                            "Filen hittades ej. Vill du ta bort genvägen?",
                            "Filen hittades ej. Vill du ta bort genvägen?",
                            QuickMessage.Type.YesNo) == QuickMessage.ReturnValue.Yes)
                          MyReg.Write(hLink.Tag.ToString(), null);
                          FormManager.SetFileList(false, false); //update latest file list

                          return;
                        }
                        else
                        {
                            // An existing local file may be opened only while disconnected, and a
                            // path equal to the open file name is rejected.
                            if (WinSkattCloudManager.Instance.IsConnected())
                            {
                                QuickMessage.Show("Denna fil är sparad lokalt. För att kunna öppna den måste du vara utloggad.");
                                return;
                            }
                            if (FormManager.FileName == recentFile)
                            {
                                QuickMessage.Show("Filen är redan öppnad.", "Filen är redan öppnad.");
                                return;
                            }
                        }
                        // The trim is applied only here; the existence check above used the
                        // untrimmed value.
                        fileName = recentFile.Trim();
                    }
                }
                else if (sender.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Button))
                {
                    // Ribbon buttons: when connected, OpenPrev follows the same choice as the
                    // hyperlinks. An answer that is neither cancel nor cloud continues with
                    // fileName still "OpenPrev". Every other tag opens the cloud dialog and
                    // returns. When disconnected, the tag goes straight to the overload.
                    fileName = (sender as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button).Tag.ToString().Trim();
                    if (WinSkattCloudManager.Instance.IsConnected())
                    {

                        CloudHandler.isPrevYear = (fileName == "OpenPrev");
                        if (CloudHandler.isPrevYear)
                        {
                            CloudPreviousYear.Open();
                            if (CloudPreviousYear.IsCancel)
                            {
                                CloudHandler.isPrevYear = false;
                                return;
                            }
                            if (CloudPreviousYear.UseCloud)
                            {
                                WinSkattCloudManager.Instance.SetBaseFolderOverride("BL Skatt 2016");
                                CloudHandler.Open(true, false);
                                WinSkattCloudManager.Instance.SetBaseFolderOverride("");
                                return;
                            }
                            CloudHandler.isPrevYear = false;
                        }
                        else
                        {
                            CloudHandler.Open(true, false);
                            return;
                        }


                    }
                }

                // Reached for local opens, the normal previous-year choice, and senders of any
                // other type; for those other senders fileName is still empty.
                Open(fileName, sender);
            }
    }
  }
  #endregion class WinSkattMainWindow
}
