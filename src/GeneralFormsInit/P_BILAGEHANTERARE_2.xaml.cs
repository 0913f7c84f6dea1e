/*
 * Forwards mouse, drag, tree-button, key and expand events from a page canvas to the currently
 * loaded P_BILAGEHANTERARE_2 form, and drives that form's load and unload through
 * WorksheetInit.GeneralFunctions. All state sits in static fields, so every instance of this class
 * shares one form, model and set of numbers. The event handlers do nothing until CanvasLoaded has
 * put a form in place and P_BILAGEHANTERARE_2.initialized is true. CanvasLoaded acts only when the
 * selected sub-tab's tag is 1005, and CanvasUnloaded hands the form back to GeneralFunctions
 * unless the settings dialog is open.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GeneralFormsInit
{
    using Forms;

    public partial class P_BILAGEHANTERARE_2_Init
    {
        static CoreFormModel.FormModel         model    = null;
        static long                            pageNo   = 0;
        static long                            multNo   = 0;
        static long                            fieldNo  = 0;
        /// <summary>
        /// Backing field for ActiveForm and GetActiveForm; because it is static, a value set
        /// through one instance is seen by all of them.
        /// </summary>
        static P_BILAGEHANTERARE_2 form     = null;
        public P_BILAGEHANTERARE_2 ActiveForm
        {
            get {  return form;   }
            set {  form = value;  }
        }
        public CoreFormModel.FormModel Model
        {
            get { return model; }
            set { model = value; }
        }
        public long PageNo
        {
            get {  return pageNo;  }
            set {  pageNo = value; }
        }
        public long MultNo
        {
            get {  return multNo; }
            set {  multNo = value;  }
        }
        public long FieldNo
        {
            get {  return fieldNo; }
            set {  fieldNo = value;  }
        }
        
        public void MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ActiveForm != null)
            {
                if (P_BILAGEHANTERARE_2.initialized)
                {
                    ActiveForm.MouseDown(sender, e);
                }
            }
        }
        
        public void UpdateDrag(object sender, MouseEventArgs e)
        {
            if (ActiveForm != null)
            {
                if (P_BILAGEHANTERARE_2.initialized)
                {
                    ActiveForm.UpdateDrag(sender, e);
                }
            }
        }

        public void Element_Root_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveForm != null)
            {
                if (P_BILAGEHANTERARE_2.initialized)
                {
                    TreeViewItem first = null;
                    TreeViewItem last = null;
                    // Both casts assume the sender is a Button placed directly inside a
                    // TreeViewItem; any other sender throws InvalidCastException. The two lookups
                    // fill first and last through ref.
                    ActiveForm.GetFirstElementOfParent(((TreeViewItem)((Button)sender).Parent), ref first);
                    ActiveForm.GetLastElementOfParent(((TreeViewItem)((Button)sender).Parent), ref last);

                    // With no last element found under that item, nothing is selected or cleared.
                    if (last == null)
                        return;

                    // Selects the range from first to last, then deselects the two fixed form
                    // items and clears the last clicked element.
                    ActiveForm.SetElementsSelected(first, last);

                    ActiveForm.SetElementSelected(P_BILAGEHANTERARE_2.TreeViewItem_Forms1, false);
                    ActiveForm.SetElementSelected(P_BILAGEHANTERARE_2.TreeViewItem_Forms2, false);
                    ActiveForm.LastClickedElement = null;
                }
            }
        }

        public void Button_Pressed(object sender, KeyEventArgs e)
        {
            if (ActiveForm != null)
            {
                if (P_BILAGEHANTERARE_2.initialized)
                {
                    if (e.Key == Key.Delete)
                    {
                        // Deletion needs CanRemove to allow it and an explicit Yes in the
                        // confirmation dialog, which asks whether the user is sure they want to
                        // remove the form; any other answer leaves the selection untouched.
                        if (ActiveForm.CanRemove())
                        {
                            if (CoreSharedResources.Dialogs.QuickMessage.Show("Är du säker på att du vill ta bort blanketten?", "Är du säker på att du vill ta bort blanketten?", CoreSharedResources.Dialogs.QuickMessage.Type.YesNo, CoreSharedResources.Dialogs.QuickMessage.Image.Question) == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes)
                                ActiveForm.DeleteSelectedElements();
                        }
                    }
                }
            }
        }

        public void ExpandedElement(object sender, RoutedEventArgs e)
        {
            if (ActiveForm == null)
                return;

            // The flag is set only when this form is the one WinSkattMain currently holds as
            // active, so expanding a tree item in another form has no effect here.
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm == ActiveForm)
            {
                if (P_BILAGEHANTERARE_2.initialized)
                {
                    ActiveForm.NeedLineUpdate = true;
                }
            }
        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            var tabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            var subTabItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            if (tabItem != null)
            {
                if (long.Parse(subTabItem.Tag.ToString()) == 1005)
                {
                    long            worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(tabItem.Name);
                    // Example: a worksheet number of 12 gives page number 12 * 1000 + 5 = 12005;
                    // the offset 5 goes with the sub-tab tag 1005 checked above.
                    long            pgNo        = worksheetNo * 1000 + 5;
                    // The root tab's Tag, when set, must hold a boxed long or the unboxing cast
                    // throws; a missing Tag gives multNo 0.
                    long            mltNo       = tabItem.Tag != null ? (long)tabItem.Tag : 0;
                    // Looks up the field last focused for this worksheet, multNo and page number,
                    // so the form can open on it.
                    long            fldNo       = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, mltNo, pgNo);

                    // Step one: GeneralFunctions returns the current form unchanged if it was the
                    // last one loaded with the same numbers, null if WinSkattMain declines to
                    // process the load, or a new template form. Assigning form also changes
                    // ActiveForm, so the next call receives that result.
                    form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(pgNo, mltNo, ActiveForm, sender) as P_BILAGEHANTERARE_2;

                    if (form != null)
                    {
                        // Step two runs only for a non-null form and performs the full load,
                        // unless the same form was already the last one loaded.
                        form = WorksheetInit.GeneralFunctions.OnLoaded(pgNo, mltNo, fldNo, ActiveForm, sender, e) as P_BILAGEHANTERARE_2;
                    }
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While the settings dialog is open the unload is skipped, leaving the form and its
            // pending unload entry in place.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
                return;
            
            // OnUnloaded returns the form it was given, so form keeps its reference after the
            // unload work is done.
            form = WorksheetInit.GeneralFunctions.OnUnloaded(ActiveForm) as P_BILAGEHANTERARE_2;
        }

        /// <summary>
        /// Static access to the shared form for callers that hold no instance of this class.
        /// </summary>
        public static P_BILAGEHANTERARE_2 GetActiveForm()
        {
            return form;
        }
    }
}
