/*
 * Connects one canvas's Loaded and Unloaded events to GeneralFunctions and keeps the form they
 * return in a static field. Loading needs a root tab and runs only for a sub tab tagged 586110.
 * The values passed on are the worksheet number with offset 110 added after scaling, and the root
 * tab's file number.
 */
using CoreFormModel;
using System.Windows;
using System.Windows.Controls;
using Forms;
using WorksheetInit;
using CoreEventManager;
using CoreInfo;
using WinSkattMainClass;

namespace FormsInit
{
    public partial class P_BR_23_Init : ResourceDictionary
    {
        private static FormModel _model;
        /// <summary>
        /// Because this field is static, one form is shared across every P_BR_23_Init object.
        /// </summary>
        private static P_BR_23 _form;

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            var wsTabItem = WinSkattMain.Instance.GetRootTabItem();
            var wsSubTabItem = WinSkattMain.Instance.GetSubTabItem();

            if (wsTabItem == null || long.Parse(wsSubTabItem.Tag.ToString()) != 586110) return;

            var mainForm = ApplicationInfo.FormInfo.GetWorksheetNo(wsTabItem.Name);
            // For example, worksheet number 586 yields 586110.
            var mainRuta = mainForm * 1000 + 110;
            var mainFileNo = wsTabItem.Tag != null ? (long)wsTabItem.Tag : 0;
            var lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(mainForm, mainFileNo, mainRuta);

            _form = GeneralFunctions.OnLoadedCreateInstance(mainRuta, mainFileNo, _form, sender) as P_BR_23;
            // Null here means creation returned nothing of this type, so OnLoaded is not called.
            if (_form != null)
                _form = GeneralFunctions.OnLoaded(mainRuta, mainFileNo, lastFocusedElement, _form, sender, e) as P_BR_23;
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            if (WinSkatt.Guides.VerktygInstallningar.GuideInstallningar.isDialogOpen) return;

            _form = GeneralFunctions.OnUnloaded(_form) as P_BR_23;
        }

        public P_BR_23 ActiveForm
        {
            get { return _form; }
            set { _form = value; }
        }

        public FormModel Model
        {
            get { return _model; }
            set { _model = value; }
        }
    }
}
