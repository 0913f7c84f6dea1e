/*
 * Connects a page canvas to the currently loaded P_BILAGEHANTERARE_3 form: mouse, drag,
 * tree-button and expand events are passed on once a form exists and
 * P_BILAGEHANTERARE_3.initialized is true. The form, model and number fields are static, so all
 * instances of this class see the same values. Loading and unloading go through
 * WorksheetInit.GeneralFunctions, with CanvasLoaded acting only for the sub-tab tagged 1010.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WinSkattMainClass;

namespace GeneralFormsInit
{
    using CoreSharedResources.Dialogs;
    using Forms;

    public partial class P_BILAGEHANTERARE_3_Init
    {
        static CoreFormModel.FormModel          model = null;
        static long                             pageNo = 0;
        static long                             multNo = 0;
        static long                             fieldNo = 0;
        /// <summary>
        /// Static backing field behind ActiveForm and GetActiveForm, written by CanvasLoaded and
        /// CanvasUnloaded.
        /// </summary>
        static P_BILAGEHANTERARE_3   form = null;
        public P_BILAGEHANTERARE_3 ActiveForm
        {
            get { return form;   }
            set { form = value;  }
        }
        public CoreFormModel.FormModel Model
        {
            get {  return model;  }
            set {  model = value; }
        }
        public long PageNo
        {
            get {  return pageNo; }
            set {  pageNo = value;  }
        }
        public long MultNo
        {
            get {  return multNo;  }
            set {  multNo = value;  }
        }
        public long FieldNo
        {
            get {  return fieldNo;  }
            set {  fieldNo = value;  }
        }

        public void MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (ActiveForm != null)
            {
                if (P_BILAGEHANTERARE_3.initialized)
                {
                    ActiveForm.MouseDown(sender, e);
                }
            }
        }

        public void UpdateDrag(object sender, MouseEventArgs e)
        {
            if (ActiveForm != null)
            {
                if (P_BILAGEHANTERARE_3.initialized)
                {
                    ActiveForm.UpdateDrag(sender, e);
                }
            }
        }

        public void Element_Root_Click(object sender, RoutedEventArgs e)
        {
            if (ActiveForm != null)
            {
                if (P_BILAGEHANTERARE_3.initialized)
                {
                    TreeViewItem first = null;
                    TreeViewItem last = null;
                    // The sender must be a Button whose direct parent is a TreeViewItem, otherwise
                    // the casts throw; first and last are filled through ref.
                    ActiveForm.GetFirstElementOfParent(((TreeViewItem)((Button)sender).Parent), ref first);
                    ActiveForm.GetLastElementOfParent(((TreeViewItem)((Button)sender).Parent), ref last);

                    // No last element under the item means no selection change at all.
                    if (last == null)
                        return;

                    ActiveForm.SetElementsSelected(first, last);

                    // Only TreeViewItem_Forms1 is deselected after the range is selected, and the
                    // last clicked element is cleared.
                    ActiveForm.SetElementSelected(P_BILAGEHANTERARE_3.TreeViewItem_Forms1, false);
                    ActiveForm.LastClickedElement = null;
                }
            }
        }
        public void Button_Pressed(object sender, KeyEventArgs e)
        {
            if (ActiveForm != null)
            {
                if (P_BILAGEHANTERARE_3.initialized)
                {
                    switch (e.Key)
                    {
                        default:
                            break;
                    }
                }
            }
        }
        public void ExpandedElement(object sender, RoutedEventArgs e)
        {
            if (ActiveForm == null)
                return;

            // NeedLineUpdate is raised only while WinSkattMain's active form is this same form
            // object.
            if (WinSkattMain.Instance.ActiveForm == ActiveForm)
            {
                if (P_BILAGEHANTERARE_3.initialized)
                {
                    ActiveForm.NeedLineUpdate = true;
                }
            }
        }
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem rootTabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
            TabItem subTabItem = WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
            if (rootTabItem != null)
            {
                if (long.Parse(subTabItem.Tag.ToString()) == 1010)
                {
                    long worksheetNo = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(rootTabItem.Name);
                    // Example: worksheet number 7 gives page number 7 * 1000 + 10 = 7010. These
                    // locals shadow the static pageNo, multNo and fieldNo fields, which this
                    // method leaves unchanged, so the PageNo, MultNo and FieldNo properties don't
                    // reflect the load.
                    long pageNo = worksheetNo * 1000 + 10;
                    // A set Tag must be a boxed long for the unboxing cast to succeed; without a
                    // Tag multNo is 0.
                    long multNo = (rootTabItem.Tag != null) ? ((long)rootTabItem.Tag) : 0;
                    long fieldNo = CoreEventManager.EventManager.Instance.GetLastFocusedElement(worksheetNo, multNo, pageNo);
                    // Step one yields the already-loaded form for a repeat, null when WinSkattMain
                    // won't process the load, or a new template form; because form backs
                    // ActiveForm, step two is passed this result.
                    form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(pageNo, multNo, this.ActiveForm, sender) as P_BILAGEHANTERARE_3;
                    if (form != null)
                    {
                        // The full load runs only for a non-null form and returns early if this
                        // form was the last one loaded with the same numbers.
                        form = WorksheetInit.GeneralFunctions.OnLoaded(pageNo, multNo, fieldNo, this.ActiveForm, sender, e) as P_BILAGEHANTERARE_3;
                    }
                }
            }
        }
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // An open settings dialog suppresses the unload, so the form stays registered for a
            // later one.
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen)
                return;

            // The same reference comes back from OnUnloaded, so form is not cleared by unloading.
            form = WorksheetInit.GeneralFunctions.OnUnloaded(ActiveForm) as P_BILAGEHANTERARE_3;
        }
        public static P_BILAGEHANTERARE_3 GetActiveForm()
        {
            return form;
        }
    }
}
