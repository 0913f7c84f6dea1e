/*
 * Connects one form page's canvas events to shared helpers. On load, when the subtab tag parses to
 * 330000, it derives the root form and menu ids and creates or reuses the form. It then calls
 * OnLoaded with the last focused element id. On unload it passes the form to OnUnloaded unless the
 * guide dialog flag is set.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using CoreInfo; using CoreEventManager; using CoreFormModel;
using EventManager = CoreEventManager.EventManager;
using WorksheetInit;

namespace FormsInit
{
  public partial class P_1233_1_Init : ResourceDictionary
  {
    private static FormModel model;
    private static Forms.P_1233_1 form;

    public P_1233_1_Init()
    {
    }

    public void CanvasLoaded(Object sender, RoutedEventArgs e)
    {
      TabItem worksheet = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
      TabItem subtab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();

      // Only worksheet is null-checked; a null or non-numeric subtab tag throws here.
      if (worksheet != null && Int64.Parse(subtab.Tag.ToString()) == 330000)
      {
        //worksheet.Tag, hämta ID för rullgardinsvalet
        long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(worksheet.Name);
        long rootFormId = worksheetNo * 1000;
        // Tag must hold a boxed long, or the unboxing cast throws.
        long popupMenuId = (worksheet.Tag != null) ? (Int64)worksheet.Tag : 0;
        long grpId = EventManager.Instance.GetLastFocusedElement(worksheetNo, popupMenuId, rootFormId);
        
        form = GeneralFunctions.OnLoadedCreateInstance(rootFormId, popupMenuId, form, sender) as Forms.P_1233_1;

        if (form != null)
          form = GeneralFunctions.OnLoaded(rootFormId, popupMenuId, grpId, form, sender, e) as Forms.P_1233_1;
      }
    }

    public void CanvasUnloaded(Object sender, RoutedEventArgs e)
    {
      if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
        return;
      // The helper's result replaces the stored form, or sets it to null if it is not a P_1233_1.
      form = GeneralFunctions.OnUnloaded(form) as Forms.P_1233_1;
    }

    public Forms.P_1233_1 ActiveForm { get { return form; } set { form = value; } }
    public FormModel Model { get { return model; } set { model = value; } }
  }
}
