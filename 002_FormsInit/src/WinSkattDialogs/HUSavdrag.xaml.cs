#pragma checksum "..\..\..\WinSkattDialogs\HUSavdrag.xaml" "{8829d00f-11b8-4213-878b-770e8597ac16}" "06A7C0FD23CC8A62E03E82D11B9751B9"

using CommonWinSkattFunctions;
using CoreCommonTypes;
using System;
using System.Diagnostics;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Ink;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Media.Media3D;
using System.Windows.Media.TextFormatting;
using WinSkattMainClass;

namespace WinSkattDialogs {
    /// <summary>
    /// HUSavdrag
    /// </summary>
    public partial class HUSavdrag : System.Windows.Window, System.Windows.Markup.IComponentConnector {
        
        #pragma warning disable 1591
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification="This is an automatically generated code.")]
        internal System.Windows.Controls.Canvas LayoutRoot;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification="This is an automatically generated code.")]
        internal System.Windows.Controls.TextBox Text1;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification="This is an automatically generated code.")]
        internal System.Windows.Controls.TextBox Text2;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification="This is an automatically generated code.")]
        internal System.Windows.Controls.TextBox Text3;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Design", "CA1006:DoNotNestGenericTypesInMemberSignatures", Justification="This is an automatically generated code.")]
        internal System.Windows.Controls.TextBox Text4;
        
        #pragma warning restore 1591
        
        private bool _contentLoaded;

        /// <summary>
        /// HUSavdrag
        /// </summary>
        public HUSavdrag() {
            this.InitializeComponent();
            GeneralDialogFunctions.DialogZoomManager.Instance.Initialize(this);
        }

        private void WindowLoaded(object sender, System.Windows.RoutedEventArgs e) {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);

        }

        private void WindowInitialized(object sender, System.EventArgs e) {
            if ((WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)) {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
            }
            else {
                this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[(WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1)];
            }
        }

        /// <summary>
        /// Releases the same four boxes that SetupEvents prepared, then detaches the zoom manager.
        /// </summary>
        private void WindowClosed(object sender, System.EventArgs e) {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(this.Text4);
            GeneralDialogFunctions.DialogZoomManager.Instance.Deinitialize(this);
        }

        /// <summary>
        /// Shows the deduction for next year from form 910 or for this year from form 900. It is
        /// read-only: nothing is written back, and Ok only closes the window.
        /// </summary>
        public static void Open(bool nextYear) {
            HUSavdrag dialog = new HUSavdrag();
            dialog.Initialize(nextYear);
            dialog.ShowDialog();
        }

        private void Initialize(bool nextYear) {
            this.SetupEvents();
            this.PreProcessDialog(nextYear);
        }

        private void SetupEvents() {
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text1);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text2);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text3);
            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(this.Text4);
        }

        private void PreProcessDialog(bool nextYear) {
            // If the chosen form does not exist, every box keeps whatever the XAML gave it.
            if (nextYear) {
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(910, 1)) {
                    this.Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(910005061, 1, null), true);
                    // Text2 is field 5062 minus field 5075 of the same form.
                    this.Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(910005062, 1, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(910005075, 1, null)), true);
                    // Text3 is worked out from the formatted text of Text1 and Text2, so any
                    // rounding done by FormatInput carries into it.
                    this.Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput((CoreCommonTypes.FormatString.StringToDouble(Text1.Text) - CoreCommonTypes.FormatString.StringToDouble(Text2.Text)), true);
                    // Next year: Text4 is Text3 divided by 0.3, capped at 166666. For example,
                    // 30000 gives 100000, while 60000 gives 200000 and is capped to 166666.
                    this.Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(CoreCommonTypes.CTMath.MinValue((CoreCommonTypes.FormatString.StringToDouble(Text3.Text) / 0.3), 166666d), true);
                }
            }
            else {
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(900, 1)) {
                    this.Text1.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(900005061, 1, null), true);
                    this.Text2.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput((WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(900005062, 1, null) - WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(900005075, 1, null)), true);
                    this.Text3.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput((CoreCommonTypes.FormatString.StringToDouble(Text1.Text) - CoreCommonTypes.FormatString.StringToDouble(Text2.Text)), true);
                    // This year: Text4 is twice Text3, capped at 100000. For example, 30000 gives
                    // 60000, while 60000 gives 120000 and is capped to 100000.
                    this.Text4.Text = CommonWinSkattFunctions.WinSkattForm.FormatInput(CoreCommonTypes.CTMath.MinValue((CoreCommonTypes.FormatString.StringToDouble(Text3.Text) * 2d), 100000d), true);
                }
            }
        }
        
        private void Ok(object sender, System.Windows.RoutedEventArgs e) {
            this.Close();
        }
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Uri resourceLocater = new System.Uri("/ObdeLin;component/winskattdialogs/husavdrag.xaml", System.UriKind.Relative);

            #line 1 "..\..\..\WinSkattDialogs\HUSavdrag.xaml"
            System.Windows.Application.LoadComponent(this, resourceLocater);
            
            #line default
            #line hidden
        }
        
        [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("PresentationBuildTasks", "4.0.0.0")]
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Never)]
        void System.Windows.Markup.IComponentConnector.Connect(int connectionId, object target) {
            switch (connectionId)
            {
            case 1:
            ((HUSavdrag)(target)).Loaded += new System.Windows.RoutedEventHandler(this.WindowLoaded);
            ((HUSavdrag)(target)).Initialized += new System.EventHandler(this.WindowInitialized);
            ((HUSavdrag)(target)).Closed += new System.EventHandler(this.WindowClosed);
            return;
            // Unlike GrunddataK10, no textbox here gets key or focus handlers. Only the Ok button
            // is wired.
            case 2:
            this.LayoutRoot = ((System.Windows.Controls.Canvas)(target));
            return;
            case 3:
            this.Text1 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 4:
            this.Text2 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 5:
            this.Text3 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 6:
            this.Text4 = ((System.Windows.Controls.TextBox)(target));
            return;
            case 7:
            
            #line 41 "..\..\..\WinSkattDialogs\HUSavdrag.xaml"
            ((System.Windows.Controls.Button)(target)).Click += new System.Windows.RoutedEventHandler(this.Ok);
            
            #line default
            #line hidden
            return;
            }
            this._contentLoaded = true;
        }
    }
}
