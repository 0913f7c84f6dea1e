namespace FormsInit
{
    using CoreEventManager;
    using CoreFormModel;
    using CoreInfo;
    using Forms;
    using System;
    using System.CodeDom.Compiler;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Markup;
    using WinSkatt.Guides.VerktygInstallningar;
    using WinSkattMainClass;
    using WorksheetInit;

    public class P_2703_1_Init : ResourceDictionary, IComponentConnector, IStyleConnector
    {
        private static FormModel model;
        private static P_2703_1 form;
        private bool _contentLoaded;

        public P_2703_1_Init()
        {
        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem sheetItem = WinSkattMain.Instance.GetRootTabItem();
            TabItem item = WinSkattMain.Instance.GetSubTabItem();
            if ((sheetItem != null) && (long.Parse(item.Tag.ToString()) == 0x5d430L))
            {
                long iSNRWorksheet = ApplicationInfo.FormInfo.GetWorksheetNo(sheetItem.Name);
                long num = iSNRWorksheet * 0x3e8L;
                long idSheet = (sheetItem.Tag != null) ? ((long) sheetItem.Tag) : 0L;
                long idElement = EventManager.Instance.GetLastFocusedElement(iSNRWorksheet, idSheet, num);
                form = GeneralFunctions.OnLoadedCreateInstance(num, idSheet, form, sender) as P_2703_1;
                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(num, idSheet, idElement, form, sender, e) as P_2703_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            if (!GuideInstallningar.isDialogOpen)
            {
                form = GeneralFunctions.OnUnloaded(form) as P_2703_1;
            }
        }

        [GeneratedCode("PresentationBuildTasks", "4.0.0.0"), DebuggerNonUserCode]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                Uri resourceLocator = new Uri("/ObdeLin;component/1.%20forms%20xaml/%c3%96vriga/p_2703_1.xaml", UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0"), EditorBrowsable(EditorBrowsableState.Never)]
        void IComponentConnector.Connect(int connectionId, object target)
        {
            this._contentLoaded = true;
        }

        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        void IStyleConnector.Connect(int connectionId, object target)
        {
            if (connectionId == 1)
            {
                ((Canvas) target).Loaded += new RoutedEventHandler(this.CanvasLoaded);
                ((Canvas) target).Unloaded += new RoutedEventHandler(this.CanvasUnloaded);
            }
        }

        public P_2703_1 ActiveForm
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
