/*
 * Connects the P_ANTECKNINGAR_1 form's canvas load and unload events to the shared
 * WorksheetInit.GeneralFunctions lifecycle helpers. The form and model sit in static fields, so
 * every instance of this dictionary shares them. On load, and only when the selected sub tab's tag
 * is 801000, it derives worksheet and row numbers from the active top tab, lets the helpers create
 * or reuse the form and restore focus, then scrolls the tab's content to the top. On unload it
 * hands the form back to the helpers unless GuideInstallningar.isDialogOpen is set.
 */
using System.Windows;

using WinSkattMainClass;

using EventManager = CoreEventManager.EventManager;
using WorksheetInit;

using FormModel = CoreFormModel.FormModel;
using ApplicationInfo = CoreInfo.ApplicationInfo;
using System.Windows.Controls;
using CoreInfo;
using WinSkatt.Guides.VerktygInstallningar;

// *************************************
//               COMPONENT
// *************************************


namespace GeneralFormsInit
{
    using Forms;

    public partial class P_ANTECKNINGAR_1_Init : ResourceDictionary
    {
        #region Fields
        /// <summary>
        /// Static, so ActiveForm, Model and GetActiveForm on any instance all read and write the
        /// same values.
        /// </summary>
        static FormModel model;
        static P_ANTECKNINGAR_1 form;

        #endregion


        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem activeTopTab = WinSkattMain.Instance.GetRootTabItem();
            TabItem activeSubTab = WinSkattMain.Instance.GetSubTabItem();

            // Loads for any other sub tab are ignored; long.Parse throws if the tag's text is not
            // a number.
            if (activeTopTab != null && long.Parse(activeSubTab.Tag.ToString()) == 801000)
            {
                long worksheetNo = ApplicationInfo.FormInfo.GetWorksheetNo(activeTopTab.Name);
                // Row numbers are grouped per worksheet, e.g. worksheet 3 gives the table row base
                // 3000.
                long tableRowNo = worksheetNo * 1000;
                // The tag must hold a boxed long for this cast to succeed; a missing tag means row
                // 0.
                long rowNoOfSender = (activeTopTab.Tag != null) ? (((long)(activeTopTab.Tag))) : 0;
                long rowNoOfList = EventManager.Instance.GetLastFocusedElement(worksheetNo, rowNoOfSender, tableRowNo);

                // The current form is passed in so the helper can reuse it; the as-cast yields
                // null for any other type, which skips OnLoaded.
                form = WorksheetInit.GeneralFunctions.OnLoadedCreateInstance(tableRowNo, rowNoOfSender, form, sender) as P_ANTECKNINGAR_1;

                if (form != null)
                {
                    form = WorksheetInit.GeneralFunctions.OnLoaded(tableRowNo, rowNoOfSender, rowNoOfList, form, sender, e) as P_ANTECKNINGAR_1;
                }


                activeTopTab = WinSkattMain.Instance.GetRootTabItem();

                TabControl mainTabControl = activeTopTab.Content as TabControl;
                // The selected content is either the ScrollViewer itself or a Grid, in which case
                // the first ScrollViewer child is used instead.
                ScrollViewer activeScrollViewer = mainTabControl.SelectedContent as ScrollViewer;

                Grid g = mainTabControl.SelectedContent as Grid;

                if (g != null)
                {
                    for (int i = 0; i < g.Children.Count; i++)
                    {
                        if (g.Children[i] is ScrollViewer)
                        {
                            activeScrollViewer = g.Children[i] as ScrollViewer;
                            break;
                        }
                    }
                }

                activeScrollViewer.ScrollToTop();
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // While that flag is set the unload is skipped and the form instance is kept.
            if (GuideInstallningar.isDialogOpen) { return; }

            form = WorksheetInit.GeneralFunctions.OnUnloaded(form) as P_ANTECKNINGAR_1;
        }




        /// <summary>
        /// Static counterpart of ActiveForm, usable without an instance of this dictionary.
        /// </summary>
        public static P_ANTECKNINGAR_1 GetActiveForm()
        {
            return form;
        }

        #region Properties

        public P_ANTECKNINGAR_1 ActiveForm { get { return form; } set { form = value; } }
        public CoreFormModel.FormModel Model { get { return model; } set { model = value; } }
        #endregion

    }
}
