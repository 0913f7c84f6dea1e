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

    /// <summary>
    /// Connects this form's canvas to the tab workspace. The form and model are static and are
    /// shared by all instances.
    /// </summary>
    public class P_2600_1_Init : ResourceDictionary, IComponentConnector, IStyleConnector
    {
        private static FormModel model;
        private static P_2600_1 form;
        private bool _contentLoaded;

        public P_2600_1_Init()
        {
        }

        public void CanvasLoaded(object sender, RoutedEventArgs e)
        {
            TabItem sheetItem = WinSkattMain.Instance.GetRootTabItem();
            TabItem item = WinSkattMain.Instance.GetSubTabItem();
            // Proceeds only for the sub-tab tagged 384000 (hex 0x5dc00). Any other tab leaves the
            // form as it is.
            if ((sheetItem != null) && (long.Parse(item.Tag.ToString()) == 0x5dc00L))
            {
                long iSNRWorksheet = ApplicationInfo.FormInfo.GetWorksheetNo(sheetItem.Name);
                // The key is the worksheet number times 1000, so worksheet 7 gives 7000. The focus
                // lookup and the form creation share this key.
                long num = iSNRWorksheet * 0x3e8L;
                // A missing root-tab tag falls back to sheet 0.
                long idSheet = (sheetItem.Tag != null) ? ((long) sheetItem.Tag) : 0L;
                long idElement = EventManager.Instance.GetLastFocusedElement(iSNRWorksheet, idSheet, num);
                // The current static form is passed so it can be reused, and the result replaces
                // it.
                form = GeneralFunctions.OnLoadedCreateInstance(num, idSheet, form, sender) as P_2600_1;
                // Focus restoration runs only when a form exists.
                if (form != null)
                {
                    form = GeneralFunctions.OnLoaded(num, idSheet, idElement, form, sender, e) as P_2600_1;
                }
            }
        }

        public void CanvasUnloaded(object sender, RoutedEventArgs e)
        {
            // With the settings dialog open, the form is kept across the unload.
            if (!GuideInstallningar.isDialogOpen)
            {
                // Storing the result keeps the static field in step with the release.
                form = GeneralFunctions.OnUnloaded(form) as P_2600_1;
            }
        }

        [DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent()
        {
            if (!this._contentLoaded)
            {
                this._contentLoaded = true;
                Uri resourceLocator = new Uri("/ObdeLin;component/1.%20forms%20xaml/%c3%96vriga/p_2600_1.xaml", UriKind.Relative);
                Application.LoadComponent(this, resourceLocator);
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never), DebuggerNonUserCode, GeneratedCode("PresentationBuildTasks", "4.0.0.0")]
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

        public P_2600_1 ActiveForm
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
