/*
 * Several ResourceDictionary code-behind classes forward XAML event handlers to a per-form object
 * held in a static field, so every instance of a given Init class shares the same form, model and
 * stored numbers. On canvas load, each class gets or creates its form through shared helper
 * functions and stores the result. On unload, it passes the form to a helper unless a guide dialog
 * is open, and stores whatever comes back. Most handlers in between act on the stored form only
 * when it is non-null. A DataGrid subclass takes over Return and Tab: it moves focus repeatedly
 * until a TextBox inside the main grid is reached, and it uses a static flag to make
 * FocusInGridChanged ignore its next call after backward moves.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;

namespace GeneralFormsInit
{
    //C#-koden
    public partial class P_FAABFORANDRING_1_Init : ResourceDictionary
    {
        //Privat och friend deklarationer
        ///Formens gemensamma data
        private static CoreFormModel.FormModel model;

        //parametrar
        private static Int64 pageNo;
        /// <summary>
        /// pageNo, multNo and fieldNo are static, so a value set through the properties on any
        /// instance is seen by every instance and passed as-is to the dialog load helper in
        /// CanvasLoaded.
        /// </summary>
        private static Int64 multNo;
        private static Int64 fieldNo;
        /// <summary>
        /// Static form for this dialog; the load and unload helpers' return values replace it, so
        /// after an unload it holds whatever the unload helper returned.
        /// </summary>
        private static Forms.P_FAABFORANDRING_1 form;
        /// <summary>
        /// Sätts till true för att nästa fokusändring i griden ska ignoreras.
        /// </summary>
        public static Boolean skipNextFocusInGridChangedEvent = false;

        //Metoder

        /// <summary>
        /// Öppnar blanketten och ställer in all initialisering och affärslogik som krävs
        /// </summary>
        public void CanvasLoaded(Object sender, RoutedEventArgs e)
        {
		// The skip flag is true only while the load helper runs and is reset right after; if the
		// helper throws, the reset does not run and the flag stays true.
		skipNextFocusInGridChangedEvent = true;
		// The helper receives all current static state, including the existing form; if it returns
		// anything other than a P_FAABFORANDRING_1, the as-cast stores null and the null-checked
		// handlers below do nothing.
		form = GeneralFunctions.OnLoadedDialog(model,pageNo,multNo,fieldNo,form,sender,e) as Forms.P_FAABFORANDRING_1;
		skipNextFocusInGridChangedEvent = false;
        }

        /// <summary>
        /// Stänger blanketten och rensar upp i datastrukturen och avregistrerar event
        /// </summary>
        public void CanvasUnloaded(Object sender, RoutedEventArgs e)
        {
            // While a guide dialog is open the unload is ignored and the stored form is kept, so
            // handlers can still reach it after this canvas unloads.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }
            // A null result from the unload helper turns every null-checked handler in this class
            // into a no-op until the next load.
            form = GeneralFunctions.OnUnloadedDialog(form) as Forms.P_FAABFORANDRING_1;
        }
        
        public void LostForandringListViewFocus(Object sender, KeyboardFocusChangedEventArgs e)
        {
            Forms.P_FAABFORANDRING_1 form = ActiveForm;
            if (form == null)
                return;
        }

        /// <summary>
        /// Återställer värdena för en ny förändring
        /// </summary>
        public void ClickedNy(Object sender, RoutedEventArgs e)
        {
            // ActiveForm reads the static field, so this acts on the form stored by the most
            // recent load, no matter which dictionary instance raised the click.
            if (ActiveForm != null)
		ActiveForm.ResetValues();
        }

        /// <summary>
        /// Ta bort en förändring ur listan
        /// </summary>
        public void ClickedTaBort(Object sender, RoutedEventArgs e)
        {
            if (ActiveForm != null)
                ActiveForm.DeleteSelected();
        }

        /// <summary>
        /// The original sender and args are passed on unchanged, so the form can see which column
        /// header was clicked.
        /// </summary>
        public void ForandringGridViewColumnHeaderClicked(object sender, RoutedEventArgs e)
        {
            if (ActiveForm != null)
                ActiveForm.ForandringGridViewColumnHeaderClicked(sender, e);
        }

        /// <summary>
        /// Ok and Avbryt do nothing when no form is stored; otherwise they delegate without
        /// arguments.
        /// </summary>
        public void Ok(object sender, RoutedEventArgs e)
        {
            if (ActiveForm != null)
                ActiveForm.Ok();
        }

        public void Avbryt(object sender, RoutedEventArgs e)
        {
            if (ActiveForm != null)
                ActiveForm.Avbryt();

        }

        /// <summary>
        /// Anger vilken som är aktiv form i MVP-tolkningen
        /// </summary>
        public static Forms.P_FAABFORANDRING_1 GetActiveForm()
        {
            // Static accessor that returns the same field as the ActiveForm property, for callers
            // that have no dictionary instance.
            return form;
        }

        /// <summary>
        /// Properties
        /// </summary>
        public Forms.P_FAABFORANDRING_1 ActiveForm
        {
            // The setter writes the shared static field, so setting it on one instance changes it
            // for GetActiveForm and every other instance.
            get { return form; }
            set { form = value; }
        }

        /// <summary>
        /// The model is stored here and passed to the load helper in CanvasLoaded; nothing else in
        /// this class reads it.
        /// </summary>
        public CoreFormModel.FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

        public Int64 PageNo
        {
            get { return pageNo; }
            set { pageNo = value; }
        }

        public Int64 MultNo
        {
            get { return multNo; }
            set { multNo = value; }
        }

        public Int64 FieldNo
        {
            get { return fieldNo; }
            set { fieldNo = value; }
        }
    }

	/// <summary>
	/// Grid that handles Return and Tab itself instead of leaving them to the base DataGrid. It
	/// moves focus one element at a time until a TextBox inside the main grid of the stored
	/// P_FORETAGSLISTA_1 form has focus.
	/// </summary>
	public class P_FORETAGSLISTA_1_DataGrid : System.Windows.Controls.DataGrid
	{
	    protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
	    {
			// A new Init instance is created only to read ActiveForm; because the form field is
			// static, this yields the form stored by the last CanvasLoaded. A form must be loaded,
			// since the MyMainDataGrid accesses below dereference it.
			P_FORETAGSLISTA_1_Init parent = new P_FORETAGSLISTA_1_Init();

			if (e.Key == System.Windows.Input.Key.Return)
			{
				// This TextBox is never placed in the UI; it only supplies the TextBox type for
				// the comparison in the loop.
				System.Windows.Controls.TextBox tb = new System.Windows.Controls.TextBox();
                // Each pass moves focus one step forward. The loop ends on the first TextBox still
                // inside the main grid, whose text is then fully selected, or once focus has left
                // the grid. Example: if the next stop after the current cell is a non-TextBox
                // element, the first pass lands there, the check fails, and the second pass
                // reaches the following TextBox.
                do
                {
                    Tab(System.Windows.Input.FocusNavigationDirection.Next);
                    // Exact type comparison: a focused control derived from TextBox does not count
                    // as a stop.
                    if (((System.Windows.UIElement)System.Windows.Input.Keyboard.FocusedElement).GetType() == tb.GetType() && parent.ActiveForm.MyMainDataGrid.IsKeyboardFocusWithin)
                    {
                        tb = (System.Windows.Controls.TextBox)((System.Windows.UIElement)System.Windows.Input.Keyboard.FocusedElement);
                        tb.Focus();
                        tb.SelectAll();
                        // Marking the key handled stops further routing once focus has been
                        // placed.
                        e.Handled = true;
                        return;
                    }
                } while (parent.ActiveForm.MyMainDataGrid.IsKeyboardFocusWithin);
				// When the walk leaves the grid, the key is neither marked handled nor passed to
				// the base grid, so the base Return handling is skipped.
				return;
			}

			if (e.Key == System.Windows.Input.Key.Tab)
			{
				// Either Shift key reverses the direction for the whole walk; it is read from
				// current keyboard state, not from the event's modifiers.
				Boolean bShift = System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.LeftShift) || System.Windows.Input.Keyboard.IsKeyDown(System.Windows.Input.Key.RightShift);

				System.Windows.Controls.TextBox tb = new System.Windows.Controls.TextBox();
                do
                {
                    if (bShift)
                    {
                        Tab(System.Windows.Input.FocusNavigationDirection.Previous);
                    }
                    else
                    {
                        Tab(System.Windows.Input.FocusNavigationDirection.Next);
                    }
                    
                    if (((System.Windows.UIElement)System.Windows.Input.Keyboard.FocusedElement).GetType() == tb.GetType() && parent.ActiveForm.MyMainDataGrid.IsKeyboardFocusWithin)
                    {
                        tb = (System.Windows.Controls.TextBox)((System.Windows.UIElement)System.Windows.Input.Keyboard.FocusedElement);
                        // For backward moves the flag is set again right before Focus(), so
                        // FocusInGridChanged returns early on its next call even if an earlier
                        // call has already cleared the flag set in Tab.
                        if (bShift)
                        {
                            P_FORETAGSLISTA_1_Init.skipNextFocusInGridChangedEvent = true;
                        }

                        tb.Focus();
                        tb.SelectAll();
                        e.Handled = true;
                        return;
                    }
                } while (parent.ActiveForm.MyMainDataGrid.IsKeyboardFocusWithin);
				// As with Return, focus leaving the grid ends the walk without handling the key or
				// calling the base handler.
				return;
			}

			// Only keys other than Return and Tab get the base DataGrid handling.
			base.OnKeyDown(e);
	    }

	    /// <summary>
	    /// Moves keyboard focus one step from the currently focused element. A backward step also
	    /// raises the skip flag so that FocusInGridChanged ignores its next call.
	    /// </summary>
	    private void Tab(System.Windows.Input.FocusNavigationDirection direction)
	    {
            System.Windows.Input.FocusNavigationDirection dir = direction;
            System.Windows.Input.TraversalRequest tReq = null;

		    if (direction == System.Windows.Input.FocusNavigationDirection.Previous)
		    {
                P_FORETAGSLISTA_1_Init.skipNextFocusInGridChangedEvent = true;
		    }

		    // The request starts from whatever has keyboard focus, not from this grid, so each
		    // loop pass in OnKeyDown continues from where the previous pass landed.
		    tReq = new System.Windows.Input.TraversalRequest(dir);
		    ((System.Windows.UIElement)System.Windows.Input.Keyboard.FocusedElement).MoveFocus(tReq);
	    }
	}

    public partial class P_FORETAGSLISTA_1_Init : ResourceDictionary
    {
        //Privat och friend deklarationer
        ///Formens gemensamma data
        private static CoreFormModel.FormModel model;

        //parametrar
        private static Forms.P_FORETAGSLISTA_1 form;

        /// <summary>
        /// Sätts till true för att nästa fokusändring i griden ska ignoreras.
        /// </summary>
        public static Boolean skipNextFocusInGridChangedEvent = false;

        /// <summary>
        /// Markerar raden för den textruta vars kontextmeny fått fokus.
        /// </summary>
        /// <param name="sender">Avsändaren av händelsen</param>
        /// <param name="e">Information om fokusändringen</param>
        /// <remarks></remarks>
        public void LostGridKeyboardFocus(Object sender, KeyboardFocusChangedEventArgs e)
        {
            // Only focus moving to an exact ContextMenu is handled; the menu's PlacementTarget
            // identifies the TextBox it was opened on.
            if (e.NewFocus != null && e.NewFocus.GetType() == typeof(System.Windows.Controls.ContextMenu))
            {
                System.Windows.Controls.TextBox box = ((System.Windows.Controls.ContextMenu)e.NewFocus).PlacementTarget as System.Windows.Controls.TextBox;
                if (box != null)
                {
                    // If the TextBox's DataContext is not a DataRowView, row is null, and
                    // assigning it clears the grid selection.
                    System.Data.DataRowView row = box.DataContext as System.Data.DataRowView;
                    this.ActiveForm.MyMainDataGrid.SelectedItem = row;
                }
            }
        }

        
        /// <summary>
        /// Denna metod hanterar när fokusrutan i DataGriden flyttar sig mellan celler.
        /// Sparar den markerade raden och uppdaterar formens kontextpaneler.
        /// </summary>
        /// <param name="sender">Avsändaren av händelsen</param>
        /// <param name="e">Information om händelsen</param>
        /// <remarks></remarks>
        public void FocusInGridChanged(Object sender, RoutedEventArgs e)
        {
            if (ActiveForm == null)
                return;
            // One-shot suppression: a raised flag swallows exactly this call and is cleared, so
            // the following focus change is processed normally.
            if (skipNextFocusInGridChangedEvent)
            {
                skipNextFocusInGridChangedEvent = false;
                return;
            }
            // Once the form reports that post-processing has started, focus changes no longer save
            // the row or refresh panels.
            if (ActiveForm.postProcessStarted)
                return;
            // Only DataRowView selections are saved; any other selection leaves the previously
            // saved row in place.
            if (ActiveForm.MyMainDataGrid.SelectedItem != null && ActiveForm.MyMainDataGrid.SelectedItem.GetType() == typeof(System.Data.DataRowView))
            {
                ActiveForm.MyMainDataGrid_SavedCurrentItem = ActiveForm.MyMainDataGrid.SelectedItem as System.Data.DataRowView;
            }

            //Hamnar fokus på en cell i de första kolumnerna flyttas det vidare till nästa cell.
            if (System.Windows.Input.Keyboard.FocusedElement.GetType()==typeof(System.Windows.Controls.DataGridCell) && ActiveForm.MyMainDataGrid.CurrentColumn.DisplayIndex < 6)
                GeneralFunctions.FocusNextCell();

            // Panels are refreshed after any move to the next cell above. Skipped calls and calls
            // made during post-processing return before reaching this.
            ActiveForm.UpdateContextPanels();
        }
        
        /// <summary>
        /// Uppdaterar formens kontextpaneler när griden tappar fokus.
        /// </summary>
        /// <param name="sender">Avsändaren av händelsen</param>
        /// <param name="e">Information om händelsen</param>
        /// <remarks></remarks>
        public void LostGridFocus(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // This handler does not check or clear the skip flag, so a focus change that
            // FocusInGridChanged ignored can still refresh the panels here.
            if (ActiveForm == null || ActiveForm.postProcessStarted)
            {
                return;
            }
            ActiveForm.UpdateContextPanels();
        }

        /// <summary>
        /// Kopplar bort händelserna från en textruta i DataGriden när den laddas ur.
        /// </summary>
        /// <param name="sender">Avsändaren av händelsen</param>
        /// <param name="e">Information om händelsen</param>
        /// <remarks></remarks>
        public void DataGridElement_Unloaded(object sender, System.Windows.RoutedEventArgs e)
        {
            if (ActiveForm == null)
            {
                return;
            }
            // Exact type comparison, matching DataGridElement_Initialized, so the same TextBoxes
            // that were hooked up there are unhooked here.
            if (sender.GetType() == typeof(System.Windows.Controls.TextBox))
            {
                System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
                ActiveForm.ClearDataGridTextboxEvents(textBox);
                // Removes the GotFocus handler added in DataGridElement_Initialized, after the
                // form has cleared its own TextBox events.
                textBox.GotFocus -= DataGridTextBox_GotFocus;
            }
        }

        /// <summary>
        /// Kopplar händelserna till en textruta i DataGriden när dess datakontext ändras.
        /// </summary>
        /// <param name="sender">Avsändaren av händelsen</param>
        /// <param name="e">Information om händelsen</param>
        public void DataGridElement_Initialized(object sender, System.Windows.DependencyPropertyChangedEventArgs e)
        {
            if (this.ActiveForm == null)
            {
                return;
            }
            if (sender.GetType() == typeof(System.Windows.Controls.TextBox))
            {
                System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
                ActiveForm.SetupDataGridTextboxEvents(textBox);

                // Removing before adding keeps exactly one subscription when the data context
                // changes several times on the same TextBox; removing a handler that is not
                // attached does nothing.
                textBox.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocus);
                textBox.GotFocus += DataGridTextBox_GotFocus;
            }
        }
		
        /// <summary>
        /// Markerar raden för den textruta i DataGriden som fått fokus.
        /// </summary>
        /// <param name="sender">Avsändaren av händelsen</param>
        /// <param name="e">Information om händelsen</param>
        /// <remarks></remarks>
        private void DataGridTextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // The form can switch this callback off; when it is on, focusing a cell TextBox makes
            // its bound row the selected item.
            if (!ActiveForm.DataGridTextBoxCallbackEnabled)
                return;
            ActiveForm.MyMainDataGrid.SelectedItem = ((System.Windows.Controls.TextBox)sender).DataContext;
        }
	
		/// <summary>
        /// Väljer det markerade företaget i listan vid dubbelklick.
        /// </summary>
        /// <param name="sender">Avsändaren av händelsen</param>
        /// <param name="e">Information om händelsen</param>
        /// <remarks></remarks>
        private void ForetagsLista_MouseDoubleClick(Object sender, MouseButtonEventArgs e)
        {
            // Double-clicking does nothing until a form has been stored by CanvasLoaded.
            if (ActiveForm != null)
            {
                ActiveForm.ForetagsListaValj();
            }
        }

        /// <summary>
        /// Denna metoden initierar blanketten och ger den nödvändiga kodningen för sidan och position
        /// </summary>
        /// <param name="sender">Tjänar som sändare av frågan</param>
        /// <param name="e">Informations argumentet som är viktigt</param>
        public void CanvasLoaded(Object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem rootTab = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem subTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            // Loading runs only for the sub tab whose Tag parses to 771000; the sub tab and its
            // Tag must exist and hold a number string, or Int64.Parse throws.
            if (rootTab != null && Int64.Parse(subTab.Tag.ToString()) == 771000)
            {
                Int64 worksheetNo = (CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(rootTab.Name));
                // The page number comes from the worksheet number: worksheet 7 gives page 7000.
                Int64 currentPageNo = worksheetNo * 1000;
                // When present, the root tab's Tag must be a boxed Int64, because the unboxing
                // cast requires that exact type; with no Tag the instance is 0.
                Int64 instanceNo = rootTab.Tag != null ? (Int64)rootTab.Tag : 0;

                Int64 focusedFieldNo = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNo, currentPageNo);
                // Creation and loading are two steps. If creation yields null or another type
                // (through the as-cast), OnLoaded is skipped and the field stays null.
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(currentPageNo, instanceNo, form, sender) as Forms.P_FORETAGSLISTA_1; 

                if ((form != null))
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(currentPageNo, instanceNo, focusedFieldNo, form, sender, e) as Forms.P_FORETAGSLISTA_1;
                }

                // The skip flag is cleared after each gated load, so a flag left over from earlier
                // keyboard navigation cannot swallow the first focus change on the loaded form.
                skipNextFocusInGridChangedEvent = false;
            }
        }
        /// <summary>
        /// Denna metoden rensar upp formens och blankettens parametrar
        /// </summary>
        /// <param name="sender">Tjänar som sändare av frågan</param>
        /// <param name="e">Informations argumentet som är viktigt</param>
        /// <remarks></remarks>
        public void CanvasUnloaded(Object sender, RoutedEventArgs e)
        {
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }
            // As in the other classes, the unload is skipped while a guide dialog is open, and
            // otherwise the helper's result replaces the stored form.
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_FORETAGSLISTA_1; 
        }

        /// <summary>
        /// Anger vilken som är aktiv form i MVP-tolkningen
        /// </summary>
        public static Forms.P_FORETAGSLISTA_1 GetActiveForm()
        {
            // Static accessor that returns the same field as ActiveForm; the grid subclass reaches
            // the form through a fresh instance instead.
            return form;
        }

        /// <summary>
        /// Sätter formen
        /// </summary>
        public Forms.P_FORETAGSLISTA_1 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }



        /// <summary>
        /// Properties
        /// </summary>
        public CoreFormModel.FormModel Model
        {
            get { return model; }
            set { model = value; }
        }
    }

    public partial class P_ANVANDARINFO_1_Init : ResourceDictionary
    {
        //Privat och friend deklarationer
        ///Formens gemensamma data
        private static CoreFormModel.FormModel model;

        //parametrar
        private static Forms.P_ANVANDARINFO_1 form;

        //Metoder

        /// <summary>
        /// Öppnar blanketten och ställer in all initialisering och affärslogik som krävs
        /// </summary>
        public void CanvasLoaded(Object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem rootTab = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem subTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            // Same load sequence as P_FORETAGSLISTA_1_Init, gated on this form's own sub tab
            // value, but no skip flag is touched.
            if (rootTab != null && Int64.Parse(subTab.Tag.ToString()) == 125000)
            {
                Int64 worksheetNo = (CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(rootTab.Name));
                Int64 currentPageNo = worksheetNo * 1000;
                Int64 instanceNo = rootTab.Tag != null ? (Int64)rootTab.Tag : 0;

                Int64 focusedFieldNo = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNo, currentPageNo);
                // If creation does not yield a P_ANVANDARINFO_1, OnLoaded is skipped and the field
                // stays null.
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(currentPageNo, instanceNo, form, sender) as Forms.P_ANVANDARINFO_1; 

                if ((form != null))
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(currentPageNo, instanceNo, focusedFieldNo, form, sender, e) as Forms.P_ANVANDARINFO_1 ;
                }
            }
        }

        /// <summary>
        /// Stänger blanketten och rensar upp i datastrukturen och avregistrerar event
        /// </summary>
        public void CanvasUnloaded(Object sender, RoutedEventArgs e)
        {
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }
            // While a guide dialog is open, the early return above keeps the form; otherwise the
            // helper's result, possibly null, replaces it.
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_ANVANDARINFO_1; 
        }
        
        /// <summary>
        /// Anger vilken som är aktiv form i MVP-tolkningen
        /// </summary>
        public static Forms.P_ANVANDARINFO_1 GetActiveForm()
        {
            return form;
        }

        /// <summary>
        /// Properties
        /// </summary>
        public Forms.P_ANVANDARINFO_1 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public CoreFormModel.FormModel Model
        {
            get { return model; }
            set { model = value; }
        }

    }

    /// <summary>
    /// Empty subclass; it adds nothing to DataGrid.
    /// </summary>
    public class P_SPECIFIKATION_1_DataGrid : System.Windows.Controls.DataGrid
    {
    }

    /// <summary>
    /// Empty subclass; it adds nothing to DataGrid.
    /// </summary>
    public class P_K4_1_DataGrid : System.Windows.Controls.DataGrid
    {
    }

    public partial class P_BILAGEHANTERARE_1_Init : ResourceDictionary
    {
        //Privat och friend deklarationer
        ///Formens gemensamma data
        private static CoreFormModel.FormModel model;

        //parametrar
        private static Int64 pageNo;
        private static Int64 multNo;
        private static Int64 fieldNo;
        private static Forms.P_BILAGEHANTERARE_1 form;

        /// <summary>
        /// Every handler in this class also requires the form type's static initialized flag;
        /// events that arrive while it is false are ignored.
        /// </summary>
        public void Anteckningar_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveForm != null && Forms.P_BILAGEHANTERARE_1.initialized)
                WinSkattMainClass.WinSkattMain.Instance.ShowForm(801, 1);
        }

        public void MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ActiveForm != null && Forms.P_BILAGEHANTERARE_1.initialized)
                ActiveForm.MouseDown(sender, e);
        }

        public void UpdateDrag(object sender, MouseEventArgs e)
        {
            if (ActiveForm != null && Forms.P_BILAGEHANTERARE_1.initialized)
                ActiveForm.UpdateDrag(sender, e);

        }

        public void Element_Root_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveForm != null && Forms.P_BILAGEHANTERARE_1.initialized)
            {
                System.Windows.Controls.TreeViewItem _firstNode = null;
                System.Windows.Controls.TreeViewItem _lastNode = null;
                // The clicked Button's Parent must be a TreeViewItem, or the cast throws; the
                // first and last elements under that parent come back through ref arguments.
                ActiveForm.GetFirstElementOfParent((System.Windows.Controls.TreeViewItem)(((System.Windows.Controls.Button)(sender))).Parent, ref _firstNode);
                ActiveForm.GetLastElementOfParent((System.Windows.Controls.TreeViewItem)(((System.Windows.Controls.Button)(sender))).Parent, ref _lastNode);
                // Without a last element nothing is selected; a null first element is still passed
                // on when a last one exists.
                if (_lastNode == null)
                    return;

                ActiveForm.SetElementsSelected(_firstNode, _lastNode);
                // After the range is selected, the two static tree items of the form are
                // explicitly deselected and the last-clicked element is reset.
                ActiveForm.SetElementSelected(Forms.P_BILAGEHANTERARE_1.TreeViewItem_Forms1, false);
                ActiveForm.SetElementSelected(Forms.P_BILAGEHANTERARE_1.TreeViewItem_Forms2, false);
                ActiveForm.LastClickedElement = null;
            }
        }

        public void Button_Pressed(object sender, KeyEventArgs e)
        {
            if (ActiveForm != null && Forms.P_BILAGEHANTERARE_1.initialized)
            {
                // Only Delete is handled. Removal needs the form's CanRemove check to pass and
                // then a Yes in the confirmation dialog; any other answer cancels.
                if (e.Key == Key.Delete)
                {
                    if (!ActiveForm.CanRemove())
                        return;

                    if (CoreSharedResources.Dialogs.QuickMessage.Show("Är du säker på att du vill ta bort blanketten?", "Är du säker på att du vill ta bort blanketten?"
                        , CoreSharedResources.Dialogs.QuickMessage.Type.YesNo, CoreSharedResources.Dialogs.QuickMessage.Image.Alert, false) != CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes)
                        return;

                    //Vi har kollat upp, bör OK:as för borttagning
                    ActiveForm.DeleteSelectedElements();
                }
            }
        }

	public void ExpandedElement(object sender, RoutedEventArgs e)
	{
	    if(ActiveForm == null)
		return;
	    // Expansion only raises NeedLineUpdate, and only when this form is the main window's
	    // active form; the flag is not acted on here.
	    if(WinSkattMainClass.WinSkattMain.Instance.ActiveForm == ActiveForm && Forms.P_BILAGEHANTERARE_1.initialized)
	    {
		ActiveForm.NeedLineUpdate = true;
	    }
	}

        /// <summary>
        /// Öppnar blanketten och ställer in all initialisering och affärslogik som krävs
        /// </summary>
        public void CanvasLoaded(Object sender, RoutedEventArgs e)
        {
            System.Windows.Controls.TabItem rootTab = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            System.Windows.Controls.TabItem subTab = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            // Loading runs only for the sub tab whose Tag parses to 1000; the rest follows the
            // same create-then-load sequence as the other worksheet forms.
            if (rootTab != null && Int64.Parse(subTab.Tag.ToString()) == 1000)
            {
                Int64 worksheetNo = (CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(rootTab.Name));
                Int64 currentPageNo = worksheetNo * 1000;
                Int64 instanceNo = rootTab.Tag != null ? (Int64)rootTab.Tag : 0;

                Int64 focusedFieldNo = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, instanceNo, currentPageNo);
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(currentPageNo, instanceNo, form, sender) as Forms.P_BILAGEHANTERARE_1; 

                if ((form != null))
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(currentPageNo, instanceNo, focusedFieldNo, form, sender, e) as Forms.P_BILAGEHANTERARE_1;
                }
            }
        }

        /// <summary>
        /// Stänger blanketten och rensar upp i datastrukturen och avregistrerar event
        /// </summary>
        public void CanvasUnloaded(Object sender, RoutedEventArgs e)
        {
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
            {
                return;
            }
            // The unload helper's result replaces the stored form; a null result makes the
            // null-checked handlers above do nothing until the next load.
            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as Forms.P_BILAGEHANTERARE_1; 
        }
        
        /// <summary>
        /// Anger vilken som är aktiv form i MVP-tolkningen
        /// </summary>
        public static Forms.P_BILAGEHANTERARE_1 GetActiveForm()
        {
            return form;
        }

        /// <summary>
        /// Properties
        /// </summary>
        public Forms.P_BILAGEHANTERARE_1 ActiveForm
        {
            get { return form; }
            set { form = value; }
        }

        public CoreFormModel.FormModel Model
        {
            get { return model; }
            set { model = value; }
        }
        
        /// <summary>
        /// pageNo, multNo and fieldNo are only stored and returned through these properties; no
        /// method in this class reads them.
        /// </summary>
        public Int64 PageNo
        {
            get { return pageNo; }
            set { pageNo = value; }
        }
        
        public Int64 MultNo
        {
            get { return multNo; }
            set { multNo = value; }
        }

        public Int64 FieldNo
        {
            get { return fieldNo; }
            set { fieldNo = value; }
        }
    }
}
