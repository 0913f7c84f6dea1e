/*
 * Loads and unloads one form page for the sub tab tagged 200000. The root tab supplies the
 * worksheet number and instance, the shared helpers create the form and restore the last focused
 * element, and the static form field keeps the result for every instance of the class.
 */
namespace FormsInit
{
  using CoreFormModel;
  using System.Windows.Controls;
  using WinSkattMainClass;
  using System.Windows;
  using Forms;
  using CoreEventManager;
  using CoreInfo;
  using WorksheetInit;

  /// <summary>
  /// Interaction logic for P_EGEN_1.xaml
  /// </summary>
  public partial class P_EGEN_1_Init : ResourceDictionary
  {
    private static FormModel model;
    private static P_EGEN_1 form;

    public void CanvasLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
      var rootTabItem = WinSkattMain.Instance.GetRootTabItem();
      var subTabItem = WinSkattMain.Instance.GetSubTabItem();

      // With no root tab selected there is no worksheet, so loading stops before any lookup.
      if (rootTabItem == null)
        return;

      if (long.Parse(subTabItem.Tag.ToString()) != 200000)
        return;

      var parentFormNumber = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
      var formNumber = parentFormNumber * 1000;
      // The root tab's Tag holds the instance as a boxed long; a null Tag means instance 0.
      var formInstance = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
      var lastElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(parentFormNumber, formInstance, formNumber);

      form = GeneralFunctions.OnLoadedCreateInstance(formNumber, formInstance, form, sender) as P_EGEN_1;

      if (form != null)
        form = GeneralFunctions.OnLoaded(formNumber, formInstance, lastElement, form, sender, e) as P_EGEN_1;
    }
    public void CanvasUnloaded(object sender, System.Windows.RoutedEventArgs e)
    {
      // While that dialog is open the form is kept loaded rather than released.
      if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
        return;

      form = GeneralFunctions.OnUnloaded(form) as P_EGEN_1;
    }


    public P_EGEN_1 ActiveForm
    {
      get
      {
        return form;
      }

      set
      {
        form = value;
      }
    }
    public FormModel Model
    {
      get
      {
        return model;
      }

      set
      {
        model = value;
      }
    }
  }
}
