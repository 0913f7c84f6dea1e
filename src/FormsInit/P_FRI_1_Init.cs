/*
 * Ties a form page to the sub tab tagged 386000. On load it builds the form number and instance
 * from the root tab, and the shared helpers create, then load, the form with its last focused
 * element; on unload the helpers get the form back. Both the form and the model sit in static
 * fields.
 */
namespace FormsInit
{
  using CoreFormModel;
  using System.Windows.Controls;
  using WinSkattMainClass;
  using CoreEventManager;
  using CoreInfo;
  using WorksheetInit;
  using Forms;
  using System.Windows;

  /// <summary>
  /// Interaction logic for P_FRI_1.xaml
  /// </summary>
  public partial class P_FRI_1_Init : ResourceDictionary
  {
    private static FormModel model;
    private static P_FRI_1 form;

    public void CanvasLoaded(object sender, RoutedEventArgs e)
    {
      var rootTabItem = WinSkattMain.Instance.GetRootTabItem();
      var subTabItem = WinSkattMain.Instance.GetSubTabItem();

      if (rootTabItem == null)
        return;

      if (long.Parse(subTabItem.Tag.ToString()) != 386000)
        return;

      var parentFormNumber = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
      var formNumber = parentFormNumber * 1000;
      // The instance comes from the root tab's Tag, falling back to 0 when it is null.
      var formInstance = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
      var lastElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(parentFormNumber, formInstance, formNumber);

      form = GeneralFunctions.OnLoadedCreateInstance(formNumber, formInstance, form, sender) as P_FRI_1;

      if (form != null)
        form = GeneralFunctions.OnLoaded(formNumber, formInstance, lastElement, form, sender, e) as P_FRI_1;
    }
    public void CanvasUnloaded(object sender, RoutedEventArgs e)
    {
      if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
        return;

      // Whatever OnUnloaded returns, cast to this form type, becomes the stored form.
      form = GeneralFunctions.OnUnloaded(form) as P_FRI_1;
    }


    public P_FRI_1 ActiveForm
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
