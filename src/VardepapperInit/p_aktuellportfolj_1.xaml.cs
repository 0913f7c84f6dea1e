using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using WorksheetInit;
using CoreInfo;
using static CoreInfo.ApplicationInfo;
using CoreSharedResources;
using CoreFormModel;
using CoreImportExport;
using CoreEventManager;
using CoreMain;
using CoreTableModel;
using WSFormModel = CommonWinSkattFunctions.WinSkattForm;

namespace VardepapperInit
{
    public partial class P_AKTUELLPORTFOLJ_1_Init : ResourceDictionary
    {
        /// <summary>
        /// The form model of this worksheet.
        /// </summary>
        static FormModel model;

        /// <summary>
        /// The form object of this worksheet;
        /// </summary>
        private static Forms.P_AKTUELLPORTFOLJ_1 form;

        /// <summary>
        /// Constructor. 
        /// </summary>
        public P_AKTUELLPORTFOLJ_1_Init()
        {

        }

        /// <summary>
        /// Method called when worksheet is loaded.
        /// </summary>
        /// <param name="sender">The canvas</param>
        /// <param name="e"></param>
        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {

            // Without a root tab item nothing is attached and the form field keeps whatever it
            // held before.
            TabItem MyTabItem = WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();

            if (MyTabItem != null)
            {
                long mDokInfoId = CoreInfo.ApplicationInfo.FormInfo.GetWorksheetNo(MyTabItem.Name);
                // The field ID is the worksheet number times 1000 plus an offset, here 0, so
                // worksheet 42 gives 42000.
                long mRutInfoId = (mDokInfoId) * 1000 + 0;
                // The tab's Tag must be null or a boxed long, because unboxing a boxed int to long
                // throws; a null Tag means version 0.
                long mVersion = (MyTabItem.Tag == null ? 0 : (long)MyTabItem.Tag);
                // The last focused field is looked up by worksheet, version and field ID, so the
                // same three values must be used when focus is stored.
                long mElementInfoId = CoreEventManager.EventManager.Instance.GetLastFocusedElement(mDokInfoId, mVersion, mRutInfoId);

                // The existing static form is passed in. The result is cast back with "as", so any
                // other type leaves the form null and skips OnLoaded.
                form = GeneralFunctions.OnLoadedCreateInstance(mRutInfoId, mVersion, form, sender) as Forms.P_AKTUELLPORTFOLJ_1;
                if (form != null)
                {
                    // OnLoaded runs only after a form instance exists and receives the last
                    // focused element to restore.
                    form = GeneralFunctions.OnLoaded(mRutInfoId, mVersion, mElementInfoId, form, sender, e) as Forms.P_AKTUELLPORTFOLJ_1;
                }
            }
        }

        /// <summary>
        /// Method called when punkt is unloaded.
        /// </summary>
        /// <param name="sender">The canvas</param>
        /// <param name="e"></param>
        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // The form is released through OnUnloaded, and the field takes whatever that call
            // returns.
            form = GeneralFunctions.OnUnloaded(form) as Forms.P_AKTUELLPORTFOLJ_1;
        }

        private void SizeChanged(object sender, RoutedEventArgs e)
        {
            var t = ActiveForm;
        }




        /// <summary>
        /// Sort listview by clicking on column header:
        /// <para>Header template is set for the column. </para>
        /// <para>If new column is clicked, sort direction is set decending.</para>
        /// <para>If already sorted, sort direction is toggled.</para>
        /// </summary>
        /// <param name="sender">ListView</param>
        /// <param name="e">RoutedEvent</param>
        private void SortByColumn(object sender, RoutedEventArgs e)
        {
            // GridViewColumnHeader.Click bubbles from any header in the list, so only a click
            // whose original source is a header is handled.
            if (!(e.OriginalSource is GridViewColumnHeader))  //Click not on column header.
            {
                return;
            }

            GridViewColumn column = (e.OriginalSource as GridViewColumnHeader).Column;

            if (WSFormModel.column_LastClicked != null)
            {
                // The previous column's header template is cleared before the new sort, so at most
                // one column shows the sort template.
                WSFormModel.column_LastClicked.HeaderTemplate = null;
            }

            // A click on a different column always starts descending; a click on the same column
            // flips the stored direction.
            if (column != WSFormModel.column_LastClicked)
            {
                WSFormModel.column_LastSortDirection = ListSortDirection.Descending;
            }
            else
            {
                if (WSFormModel.column_LastSortDirection == ListSortDirection.Ascending)
                {
                    WSFormModel.column_LastSortDirection = ListSortDirection.Descending;
                }
                else
                {
                    WSFormModel.column_LastSortDirection = ListSortDirection.Ascending;
                }
            }

            //Sort and set template (arrows) for last column sorted.
            ActiveForm.Sort(column, WSFormModel.column_LastSortDirection);
            // The clicked column is stored after the sort, so the comparison above always sees the
            // previously clicked column. This state lives in WSFormModel statics and so is shared
            // with every page that uses them.
            WSFormModel.column_LastClicked = column;

        }




        /// <summary>
        /// Return and set the current form.
        /// </summary>
        public Forms.P_AKTUELLPORTFOLJ_1 ActiveForm
        {
            // The backing field is static, so every instance of this dictionary reads and writes
            // the same form.
            get { return form; }
            set { form = value; }
        }

        /// <summary>
        /// Return the current form.
        /// </summary>
        public static Forms.P_AKTUELLPORTFOLJ_1 GetActiveForm()
        {
            // This gives static access to the same shared form that ActiveForm returns.
            return form;
        }

        /// <summary>
        /// Set and get the model for the form.
        /// </summary>
        public FormModel Model
        {
            // The model is static and shared by all instances of this class.
            set { model = value; }
            get { return model; }
        }
    }
}
