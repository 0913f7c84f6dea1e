/*
 * Connects a canvas's Loaded and Unloaded events to the WorksheetInit.GeneralFunctions helpers for
 * the P_BJA_2 form, and keeps the returned form in a static field. Loading runs only when a root
 * tab exists and the sub tab's Tag reads 630005. Unloading is skipped while
 * GuideInstallningar.isDialogOpen is set.
 */
using System.Windows.Controls;
using System.Windows;
using CoreFormModel;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CoreEventManager;
using System.Printing;
using CorePrintEngine;
using CoreCloudManager;
using CoreMain;
using CoreImportExport;
using CoreUtilities;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Navigation;
using CoreWarningManager;
using CoreConversionManager;
using CoreInfo;
using WinSkattMainClass;
using WinSkatt;
using WinSkatt.Guides.VerktygInstallningar;
using CoreMainForm;
using CoreFileSerializer;
using Microsoft.Win32;

namespace FormsInit
{
  /// <summary>
  /// Interaction logic for P_BJA_2.xaml
  /// </summary>
  public partial class P_BJA_2_Init : ResourceDictionary
  {
    #region Members
    /// <summary>
    /// Static, so all instances and ActiveForm share one form. Each load passes it back into
    /// OnLoadedCreateInstance, and each unload replaces it with what OnUnloaded returns.
    /// </summary>
    static Forms.P_BJA_2 form;
    static FormModel model;
    #endregion

    public P_BJA_2_Init()
    {
    }
    #region Event handling
    public void CanvasLoaded(object sender, RoutedEventArgs e)
    {
      TabItem rootTabItem = WinSkattMain.Instance.GetRootTabItem();
      TabItem subTabItem = WinSkattMain.Instance.GetSubTabItem();

      if (rootTabItem != null)
      {
        // Any other sub tab leaves the stored form alone. subTabItem and its Tag are dereferenced
        // here, so both must be non-null once a root tab exists.
        if (long.Parse(subTabItem.Tag.ToString()) != 630005)
          return;

        long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
        // For example, worksheet number 630 gives 630 * 1000 + 5 = 630005.
        long formNo = worksheetNo * 1000 + 5;

        // The cast unboxes, so Tag must hold a long; a missing Tag gives sheet id 0.
        long sheetid = (rootTabItem.Tag != null) ? (long)rootTabItem.Tag : 0;
        long focusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, sheetid, formNo);

        // If the helper returns any other type, the as cast gives null and the load step below is
        // skipped.
        form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(formNo, sheetid, form, sender) as Forms.P_BJA_2;
        if (form != null)
          form = WorksheetInit.GeneralFunctions.OnLoaded(formNo, sheetid, focusedElement, form, sender, e) as Forms.P_BJA_2;
      }
    }

    public void CanvasUnloaded(object sender, RoutedEventArgs e)
    {
      if (GuideInstallningar.isDialogOpen) { return; }

      form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BJA_2;
    }
    #endregion

    #region Properties

    public Forms.P_BJA_2 ActiveForm
    {
      get { return form; }
      set { form = value; }
    }

    public FormModel Model
    {
      set { model = value; }
      get { return model; }
    }
    #endregion

  }
}
