/*
 * Ties one canvas's load and unload to GeneralFunctions and stores the form in a static field that
 * every instance shares. Load returns early when there is no root tab or when the sub tab tag is
 * not 192000. Otherwise it derives mainRuta, the file number and the last focused element and
 * passes them on.
 */
using CoreFormModel;
using System.Windows;
using System.Windows.Controls;
using Forms;
using WorksheetInit;
using CoreEventManager;
using CoreInfo;
using WinSkattMainClass;
using WinSkatt.Guides.VerktygInstallningar;

namespace FormsInit
{
    public partial class P_R22_1_Init : ResourceDictionary
    {
        private static FormModel _model;
        private static P_R22_1 _form;

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            var wsTabItem = WinSkattMain.Instance.GetRootTabItem();
            var wsSubTabItem = WinSkattMain.Instance.GetSubTabItem();

            if (wsTabItem == null || long.Parse(wsSubTabItem.Tag.ToString()) != 192000) return;

            var mainForm = ApplicationInfo.FormInfo.GetWorksheetNo(wsTabItem.Name);
            // Worksheet number 192 gives mainRuta 192000.
            var mainRuta = mainForm * 1000;
            var mainFileNo = wsTabItem.Tag != null ? (long)wsTabItem.Tag : 0;
            var lastFocusedElement = CoreEventManager.EventManager.Instance.GetLastFocusedElement(mainForm, mainFileNo, mainRuta);

            _form = GeneralFunctions.OnLoadedCreateInstance(mainRuta, mainFileNo, _form, sender) as P_R22_1;
            // OnLoaded runs only if creation produced a P_R22_1.
            if (_form != null)
                _form = GeneralFunctions.OnLoaded(mainRuta, mainFileNo, lastFocusedElement, _form, sender, e) as P_R22_1;
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // Unloading is skipped while the guide settings dialog is open, so the form survives.
            if (GuideInstallningar.isDialogOpen)
                return;

            _form = GeneralFunctions.OnUnloaded(_form) as P_R22_1;
        }

        public P_R22_1 ActiveForm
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
