namespace FormsInit
{
  using CoreFormModel;
  using System.Windows.Controls;
  using System.Data;
  using WinSkattMainClass;
  using System.Windows;
  using Forms;
  using System.Windows.Input;
  using CoreEventManager;
  using CoreInfo;
  using System;
  using WorksheetInit;

  /// <summary>
  /// Grid for the company list that moves Enter and Tab only between text boxes inside the grid.
  /// </summary>
  public class P_FORETAGSLISTA_1_DataGrid : DataGrid
  {
    protected override void OnKeyDown(KeyEventArgs e)
    {
      // A fresh Init object reads the static form, so it sees the currently loaded list form; a
      // null form throws below.
      P_FORETAGSLISTA_1_Init initClass = new P_FORETAGSLISTA_1_Init();

      // Check for "return key" pressed
      if (e.Key == Key.Return)
      {
        // Init first focused element
        TextBox firstFocusedElement = new TextBox();

        // Keeps moving focus until it lands on a TextBox inside the grid, or stops once focus
        // leaves the grid, letting the key fall through.
        do
        {
          Tab(FocusNavigationDirection.Next);

          // Check that new focused element is a textbox and that it is within the datagrid
          if ((Keyboard.FocusedElement as UIElement).GetType() == firstFocusedElement.GetType() &&
            initClass.ActiveForm.MyMainDataGrid.IsKeyboardFocusWithin)
          {
            // Convert new focused element to TextBox
            firstFocusedElement = (TextBox)((UIElement)Keyboard.FocusedElement);

            // Focus element, select all text and mark event as handled
            firstFocusedElement.Focus();
            firstFocusedElement.SelectAll();
            e.Handled = true;

            break;
          }
        } while (initClass.ActiveForm.MyMainDataGrid.IsKeyboardFocusWithin);
      }

      // Check for tab/shift tab
      else if (e.Key == Key.Tab)
      {
        // Check for shift pressed, if so go backwards
        bool previous = Keyboard.IsKeyDown(Key.LeftShift) || Keyboard.IsKeyDown(Key.RightShift);

        // Only its type is used for the comparison until a real text box is found.
        TextBox lastUnfocusedElement = new TextBox();

        do
        {
          if (previous)
            Tab(FocusNavigationDirection.Previous);
          else
            Tab(FocusNavigationDirection.Next);

          // Check that new focused element is a textbox and that it is within the datagrid
          if ((Keyboard.FocusedElement as UIElement).GetType() == lastUnfocusedElement.GetType() &&
            initClass.ActiveForm.MyMainDataGrid.IsKeyboardFocusWithin)
          {
            // Convert new focused element to TextBox
            lastUnfocusedElement = (TextBox)((UIElement)Keyboard.FocusedElement);

            // This is a work-around to disable the trigger that autoselect when changing rows and only have it trigger when changing columns.
            // Issue is when tab-back past the last column to the next row the event triggers before auto-selecting both columns and marking them as focused with the last focus being on the last column
            // Thus this method is used to disable it for only one iteration allowing for it to operate for all subsequant changes.
            if (previous)
              P_FORETAGSLISTA_1_Init.skipNextFocusInGridChangedEvent = true;

            // Focus element, select all text and mark event as handled
            lastUnfocusedElement.Focus();
            lastUnfocusedElement.SelectAll();
            e.Handled = true;

            break;
          }
        }
        while (initClass.ActiveForm.MyMainDataGrid.IsKeyboardFocusWithin);
      }
      else
        base.OnKeyDown(e);
    }

    /// <summary>
    /// Moving backwards also sets the skip flag, so each step of a shift-tab suppresses the
    /// following focus changed event.
    /// </summary>
    private void Tab(FocusNavigationDirection direction)
    {

      // If moving to previous, mark the event as done as well
      if (direction == FocusNavigationDirection.Previous)
        P_FORETAGSLISTA_1_Init.skipNextFocusInGridChangedEvent = true;

      // Move focus to the next or previous element
      var activeElement = Keyboard.FocusedElement as UIElement;

      TraversalRequest request = null;
      request = new TraversalRequest(direction);
      // Throws if nothing currently has keyboard focus.
      activeElement.MoveFocus(request);
    }

    public P_FORETAGSLISTA_1_DataGrid() : base()
    {
    }
  }

  /// <summary>
  /// Event handlers for the company list page; form and model are static and shared by all
  /// instances.
  /// </summary>
  public class P_FORETAGSLISTA_1_Init
  {
    private static FormModel model;
    private static P_FORETAGSLISTA_1 form;

    // Boolean used to mark if the next focus selection changed event should be handled or not.
    public static bool skipNextFocusInGridChangedEvent;
    /// <summary>
    /// When a text box's context menu takes focus, the row it belongs to becomes the selected row
    /// so menu actions act on that row.
    /// </summary>
    public void LostGridKeyboardFocus(object sender, System.Windows.Input.KeyboardFocusChangedEventArgs e)
    {
      if (e.NewFocus != null && e.NewFocus.GetType() == typeof(ContextMenu))
      {
        TextBox mycontrol = ((ContextMenu)e.NewFocus).PlacementTarget as TextBox;
        if (mycontrol == null)
          return;

        DataRowView rowView = mycontrol.DataContext as DataRowView;
        ActiveForm.MyMainDataGrid.SelectedItem = rowView;
      }
    }

    public void FocusInGridChanged(object sender, RoutedEventArgs e)
    {
      if (ActiveForm == null)
        return;

      // Validate if the focus changed event should be skipped
      if (skipNextFocusInGridChangedEvent)
      {
        // The flag is consumed by one event only; later focus changes are handled normally.
        skipNextFocusInGridChangedEvent = false;
        return;
      }

      // ----------- Custom Code Start ------------

      // Bypass all code in func if not value input to keep functionality for new records from without
      if (ActiveForm.postProcessStarted == true)
        return;

      // Save last valid current item
      if (ActiveForm.MyMainDataGrid.SelectedItem != null && ActiveForm.MyMainDataGrid.SelectedItem.GetType() == typeof(DataRowView))
        ActiveForm.MyMainDataGrid_SavedCurrentItem = (DataRowView)ActiveForm.MyMainDataGrid.SelectedItem;

      // Cells in the first six columns pass focus on to the next cell; from display index 6 on,
      // focus stays.
      if (Keyboard.FocusedElement.GetType() == typeof(DataGridCell))
      {
        // Handle move to next column if not at the end (value and accumulated value) columns
        if (ActiveForm.MyMainDataGrid.CurrentColumn.DisplayIndex < 6)
          GeneralFormsInit.GeneralFunctions.FocusNextCell();
      }

      // ------------ Custom Code End -------------

      ActiveForm.UpdateContextPanels();
    }

    // This method handles the datagrid LostFocus event.  This clears out the color from the row where focus was lost.
    public void LostGridFocus(object sender, RoutedEventArgs e)
    {
      if (ActiveForm == null || ActiveForm.postProcessStarted == true)
        return;

      ActiveForm.UpdateContextPanels();
    }

    // This method wires up custom event handlers for the textboxes as they are created.  
    // This allows us to have each event enabled only when that textbox has focus.
    public void DataGridElement_Initialized(object sender, DependencyPropertyChangedEventArgs e)
    {
      if (ActiveForm == null)
        return;

      // Handle each dependency property by control type
      if (sender.GetType() == typeof(TextBox))
      {
        TextBox control = sender as TextBox;

        // The form attaches its own text box handlers; the GotFocus handler is removed first so
        // repeated data context changes never add it twice.
        ActiveForm.SetupDataGridTextboxEvents(control);

        // Reset datagridtextbox event handler
        control.GotFocus -= DataGridTextBox_GotFocus;
        control.GotFocus += DataGridTextBox_GotFocus;
      }
    }

    // This method handles Unload events and removes the event handlers from the control.
    public void DataGridElement_Unloaded(object sender, RoutedEventArgs e)
    {
      if (ActiveForm == null)
        return;

      // Handle each dependency property by control type
      if (sender.GetType() == typeof(TextBox))
      {
        TextBox control = sender as TextBox;

        ActiveForm.ClearDataGridTextboxEvents(control);

        // Detaching here keeps unloaded text boxes from holding handlers of this object.
        control.GotFocus -= DataGridTextBox_GotFocus;
      }
    }
    private void DataGridTextBox_GotFocus(object sender, RoutedEventArgs e)
    {
      // Make sure we only set the selected datagrid value when the whole textbox receives focus
      // This allows us to avoid selecting entire textbox when getting focus on part of it
      if (!ActiveForm.DataGridTextBoxCallbackEnabled)
        return;

      // Selects the row whose data the focused text box shows.
      ActiveForm.MyMainDataGrid.SelectedItem = (sender as TextBox).DataContext;
    }

    private void ForetagsLista_MouseDoubleClick(object sender, MouseButtonEventArgs e)
    {
      // When the user clicks a datagrid row, method is entered and selects the information object for the selected property.
      if(ActiveForm != null)
        ActiveForm.ForetagsListaValj();
    }

    public void CanvasLoaded(object sender, System.Windows.RoutedEventArgs e)
    {
      var rootTabItem = WinSkattMain.Instance.GetRootTabItem();
      var subTabItem = WinSkattMain.Instance.GetSubTabItem();

      if (rootTabItem == null)
        return;

      // Only the sub tab tagged 771000 loads this page; a null sub tab or a non-numeric tag
      // throws.
      if (long.Parse(subTabItem.Tag.ToString()) != 771000)
        return;

      var parentFormNumber = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
      // Example: worksheet 771 gives form number 771000.
      var formNumber = parentFormNumber * 1000;
      var formInstance = rootTabItem.Tag != null ? (long)rootTabItem.Tag : 0;
      var lastElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(parentFormNumber, formInstance, formNumber);

      form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(formNumber, formInstance, form, sender) as P_FORETAGSLISTA_1;

      if (form != null)
        form = WorksheetInit.GeneralFunctions.OnLoaded(formNumber, formInstance, lastElement, form, sender, e) as P_FORETAGSLISTA_1;

      // Set to false when form is loaded to not inherit a system based value that would not be set in a new form.
      skipNextFocusInGridChangedEvent = false;
    }
    public void CanvasUnloaded(object sender, System.Windows.RoutedEventArgs e)
    {
      // The form is not released while the settings guide dialog is open.
      if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
        return;

      form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as P_FORETAGSLISTA_1;
    }

    /// <summary>
    /// Gets the active form.
    /// </summary>
    public static P_FORETAGSLISTA_1 GetActiveForm()
    {
      return P_FORETAGSLISTA_1_Init.form;
    }


    public P_FORETAGSLISTA_1 ActiveForm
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
