namespace FormsInit
{
  using CoreFormModel;
  using System.Windows.Controls;
  using WinSkattMainClass;
  using System.Windows;
  using WorksheetInit;
  using CoreInfo;
  using CoreEventManager;
  using System.Windows.Input;
  using System;
  using Forms;

  /// <summary>
  /// Grid type referenced by the page's XAML; its key handling is the base DataGrid's.
  /// </summary>
  public class P_UTD2005_1_DataGrid : DataGrid
  {
    /// <summary>
    /// Enter, Tab and other keys get the default DataGrid handling.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs e)
    {
      base.OnKeyDown(e);
    }

    private void Tab(FocusNavigationDirection direction)
    {
    }
    private void FocusCell(FocusNavigationDirection direction)
    {
    }
    public P_UTD2005_1_DataGrid() : base()
    {
    }
  }

  public partial class P_UTD2005_1_Init : ResourceDictionary
  {
    private static FormModel model;
    private static P_UTD2005_1 form;

    // Boolean used to mark if the next focus selection changed event should be handled or not.
    public static bool skipNextFocusInGridChangedEvent;
    public void FocusInGridChanged_1(object sender, RoutedEventArgs e)
    {
    }

    public void LostGridKeyboardFocus_1(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
    {
    }

    public void LostGridFocus(object sender, RoutedEventArgs e)
    {
    }

    public void DataGridElement_Initialized(object sender, DependencyPropertyChangedEventArgs e)
    {
    }

    public void DataGridElement_Unloaded(object sender, RoutedEventArgs e)
    {
    }
    private void DataGridTextBox_GotFocus(object sender, RoutedEventArgs e)
    {
    }

    public void CanvasLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
      var rootTabItem = WinSkattMain.Instance.GetRootTabItem();
      var subTabItem = WinSkattMain.Instance.GetSubTabItem();

      if (rootTabItem == null)
        return;

      // Only the sub tab tagged 785000 loads this page; a null sub tab or a non-numeric tag
      // throws.
      if (long.Parse(subTabItem.Tag.ToString()) != 785000)
        return;

      var parentFormNumber = ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
      // Example: worksheet 785 gives form number 785000.
      var formNumber = parentFormNumber * 1000;
      var formInstance = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
      var lastElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(parentFormNumber, formInstance, formNumber);

      form = GeneralFunctions.OnLoadedCreateInstance(formNumber, formInstance, form, sender) as P_UTD2005_1;

      if (form != null)
        form = GeneralFunctions.OnLoaded(formNumber, formInstance, lastElement, form, sender, e) as P_UTD2005_1;

      // Used to skip next SelectedCellChanged event as it will trigger and affect results for tab/shift tab when moving between cells in last two columns
      skipNextFocusInGridChangedEvent = false;
    }
    public void CanvasUnloaded(object sender, System.Windows.RoutedEventArgs e)
    {
      // While the settings guide dialog is open, the unload is ignored and the form is kept.
      if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen) return;

      form = GeneralFunctions.OnUnloaded(form) as P_UTD2005_1;
    }


    public P_UTD2005_1 ActiveForm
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
