/*
 * Runs the print dialog: it builds a list of print entries from the current form model, lets the
 * user order the list, and turns it into fixed documents for preview, printing, PDF or XPS. Open
 * creates the window and stores it in the static instance field. Initialize then uses
 * BlankettInformation and form-existence checks to show only the insert buttons that apply. Insert
 * buttons go through AddCurrent into Add, which wraps each ReportElement in a ListViewItem and
 * calls UpdateListView to keep entries whose type contains "SKV" below a fixed header item. Print
 * reads the list back through GetReportsAsFixedDocument. Closing saves the close-after-print flag,
 * deletes the temporary form 193 instances that the Beräkningshjälp button creates, and clears
 * instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreInfo;
using CorePrintEngine;
using CoreMainForm;
using CoreCommonTypes;
using static Forms.P_BILAGEHANTERARE;

namespace WinSkattDialogs
{
    /// <summary>
    /// Interaction logic for Utskriftsdialog.xaml
    /// </summary>
    public partial class Utskriftsdialog : Window
    {
        /// <summary>
        /// Holds the dialog that Open created. WindowClosed sets it back to null, so it is non-null
        /// only while a dialog is open.
        /// </summary>
        public static Utskriftsdialog instance = null;

        /// <summary>
        /// Selects how Initialize lays out the window. NORMAL shows the full dialog. INSTÄLLNINGAR
        /// hides the list, tabs and print buttons, and keeps only the close-after-print checkbox
        /// and the printer combo.
        /// </summary>
        public enum Type
        {
            NORMAL,
            INSTÄLLNINGAR,
        }

        /// <summary>
        /// One entry in the print list, stored in the Tag of its ListViewItem.
        /// GetReportAsFixedDocument picks a render path from type. A "Form" prefix means userData
        /// is a List&lt;Form&gt;, a "Page" prefix means a List&lt;Page&gt;, and anything else is a
        /// named calculation report key with null userData. The substrings "SKV" and "Förtryckt"
        /// add rendering options on top of the prefix.
        /// </summary>
        class ReportElement
        {
            public string text;
            /// <summary>
            /// Matched by prefix and substring, never by equality. Example: "PageSKVFörtryckt"
            /// starts with "Page" and contains both "SKV" and "Förtryckt".
            /// GetReportsAsFixedDocument rewrites this value while it renders and then restores it.
            /// </summary>
            public string type;
            /// <summary>
            /// Add may replace a form inside this list, and GetReportsAsFixedDocument swaps it for
            /// a one-page list while rendering. The list object is owned by its entry and changed
            /// in place.
            /// </summary>
            public object userData;

            public ReportElement(string Text, string Type, object UserData)
            {
                text = Text;
                type = Type;
                userData = UserData;
            }
        }

        #region class BlankettInformation

        /// <summary>
        /// Scans the form model once and records which categories of series-1 forms are present.
        /// Initialize reads the public flags to decide which bulk-insert buttons to show.
        /// </summary>
        class BlankettInformation
        {
            /// <summary>
            /// Categories tested by Is. A single form can match several of them, for example
            /// Taxering and Huvudblankett at once.
            /// </summary>
            public enum Flag
            {
                Taxering,
                Övrig,
                Huvudblankett,
                Beräkningsblankett,
                MarkeradFörUtskrift
            }

            /// <summary>
            /// True when at least one counted form is not in the Beräkningsblankett number list.
            /// Together with HasAtLeastOneBeräkningsblankettForm, it decides whether "all except
            /// calculation attachments" makes sense.
            /// </summary>
            public bool HasOtherFormsThanBeräkningsblanketter;
            /// <summary>
            /// Set for a form in sub-series 1 that FormInfo does not report as a main form.
            /// Initialize uses it to decide whether "all except main form" would insert anything.
            /// </summary>
            public bool HasTaxeringsFormThatIsNotHuvudblankett;
            /// <summary>
            /// Set only for forms that match at least one category. A series-1 form that matches
            /// none of the five flags leaves it false.
            /// </summary>
            public bool HasAtLeastOneForm;
            public bool HasAtLeastOneTaxeringForm;
            public bool HasAtLeastOneÖvrigaForm;
            public bool HasAtLeastOneHuvudblankettForm;
            public bool HasAtLeastOneBeräkningsblankettForm;
            public bool HasAtLeastOneMarkeradFörUtskriftForm;

            /// <summary>
            /// Classifies a single form against one flag. Beräkningsblankett uses the fixed number
            /// list below. Huvudblankett asks FormInfo. MarkeradFörUtskrift asks the main instance
            /// using the form number and internal enclosure number. Taxering and Övrig compare the
            /// sub-series. Any other flag value returns false.
            /// </summary>
            public static bool Is(CoreFormModel.Form form, Flag flag)
            {
                switch (flag)
                {
                    case Flag.Beräkningsblankett:
                        // Membership is by FormNo alone, so every multi-instance copy of a listed
                        // form counts. Editing this list changes the button flags and also the
                        // contents inserted by the "Alla beräkningsbilagor" and "Alla utom
                        // beräkningsbilagor" buttons.
                        if (form.FormNo == 545
                         || form.FormNo == 547
                         || form.FormNo == 548
                         || form.FormNo == 272
                         || form.FormNo == 270
                         || form.FormNo == 546
                         || form.FormNo == 820
                         || form.FormNo == 604
                         || form.FormNo == 620
                         || form.FormNo == 613
                         || form.FormNo == 614
                         || form.FormNo == 647
                         || form.FormNo == 185
                         || form.FormNo == 184
                         || form.FormNo == 590
                         || form.FormNo == 585
                         || form.FormNo == 589
                         || form.FormNo == 730
                         || form.FormNo == 830
                         || form.FormNo == 595
                         || form.FormNo == 650
                         || form.FormNo == 660
                         || form.FormNo == 530
                         || form.FormNo == 616
                         || form.FormNo == 555
                         || form.FormNo == 970
                         || form.FormNo == 700
                         || form.FormNo == 710
                         || form.FormNo == 565
                         || form.FormNo == 575
                         || form.FormNo == 570
                         || form.FormNo == 560
                         || form.FormNo == 540
                         || form.FormNo == 542
                         || form.FormNo == 535
                         || form.FormNo == 265
                         || form.FormNo == 266
                         || form.FormNo == 354
                         || form.FormNo == 661
                         || form.FormNo == 208
                         || form.FormNo == 181
                         || form.FormNo == 228
                         || form.FormNo == 110
                         || form.FormNo == 500
                         || form.FormNo == 526
                         || form.FormNo == 501
                         || form.FormNo == 510
                         || form.FormNo == 515
                         || form.FormNo == 505
                         || form.FormNo == 330
                         || form.FormNo == 525)
                            return true;
                        return false;

                    case Flag.Huvudblankett:
                        return ApplicationInfo.FormInfo.IsMainForm(form.FormNo);

                    // I utskriftsmenyn går det att markera blanketter som ska tas med vid utskriftsmoment sist i besk (BIL)
                    case Flag.MarkeradFörUtskrift:
                        // Reads the per-form "mark for printing" choice kept by the main instance.
                        // The form number plus internal enclosure number identify the exact copy,
                        // so two instances of one form can differ.
                        return WinSkattMainClass.WinSkattMain.Instance.GetPrintForm(form.FormNo, form.EnclNoInternal);

                    case Flag.Taxering:
                        // Taxering and Övrig come from the same sub-series lookup, so a form can
                        // match at most one of these two.
                        return (FormInformation.FormInfo.GetSubSerie(form.FormNo) == FormInformation.FormInfo.SubSerie.SERIE_1);

                    case Flag.Övrig:
                        return (FormInformation.FormInfo.GetSubSerie(form.FormNo) == FormInformation.FormInfo.SubSerie.SERIE_4);

                    default:
                        return false;
                }
            }

            /// <summary>
            /// Walks every entry of the form model and considers only SerieNo 1 forms. Flags are
            /// only ever set to true. With an empty form list, or only forms of other series, every
            /// flag stays false and Initialize shows no bulk-insert buttons.
            /// </summary>
            public BlankettInformation()
            {
                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                {
                    // Each Formlist entry is cast with as, so the loop expects every entry to be a
                    // CoreFormModel.Form.
                    CoreFormModel.Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as CoreFormModel.Form;

                    if (form.SerieNo == 1)
                    {
                        // Tracks whether this form matched any category. Only matched forms count
                        // toward HasAtLeastOneForm and HasOtherFormsThanBeräkningsblanketter.
                        bool bHasForm = false;

                        if (Is(form, Flag.Beräkningsblankett))
                        {
                            HasAtLeastOneBeräkningsblankettForm = true;
                            bHasForm = true;
                        }

                        if (Is(form, Flag.Huvudblankett))
                        {
                            HasAtLeastOneHuvudblankettForm = true;
                            bHasForm = true;
                        }

                        if (Is(form, Flag.MarkeradFörUtskrift))
                        {
                            HasAtLeastOneMarkeradFörUtskriftForm = true;
                            bHasForm = true;
                        }

                        if (Is(form, Flag.Taxering))
                        {
                            HasAtLeastOneTaxeringForm = true;
                            bHasForm = true;
                        }

                        if (Is(form, Flag.Övrig))
                        {
                            HasAtLeastOneÖvrigaForm = true;
                            bHasForm = true;
                        }

                        // Example: a sub-series 1 form that is also a main form does not set this
                        // flag. A second sub-series 1 form that is not a main form does.
                        if (Is(form, Flag.Taxering) && !Is(form, Flag.Huvudblankett))
                            HasTaxeringsFormThatIsNotHuvudblankett = true;

                        if (bHasForm)
                        {
                            HasAtLeastOneForm = true;

                            // A matched form outside the calculation number list marks the model
                            // as holding more than calculation attachments.
                            if (!Is(form, Flag.Beräkningsblankett))
                                HasOtherFormsThanBeräkningsblanketter = true;
                        }
                    }
                }
            }
        }

        #endregion

        public Utskriftsdialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Setting Owner keeps the dialog above the main window and lets it minimise with it.
        /// </summary>
        private void WindowInitialized(object sender, EventArgs e)
        {
            Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow;
        }

        /// <summary>
        /// Registers the window with the shared dialog initializer, then gives every insert button
        /// a long-lived tooltip. Buttons are found by walking the visual content, not by listing
        /// them.
        /// </summary>
        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);

            List<object> control = GetAllControls();
            for (int i = 0; i < control.Count; i++)
            {
                // The name test is lower-cased, so "ButtonInsertBlankett" and "buttonInsertX" both
                // match. An element with an empty Name never matches.
                if ((control[i] as FrameworkElement).Name.ToLower().StartsWith("buttoninsert"))
                {
                    (control[i] as FrameworkElement).ToolTip = "Klicka för att lägga till detta alternativ i utskriftslistan";
                    // The duration is in milliseconds: 3,600,000 ms is one hour, so the tooltip
                    // stays up while the pointer rests on the button.
                    ToolTipService.SetShowDuration(control[i] as FrameworkElement, 3600000);
                }
            }
            control.Clear();
        }

        /// <summary>
        /// Returns the leaf elements found under the window content. The content is cast to Canvas,
        /// so the walk expects the root layout element to be a Canvas.
        /// </summary>
        public List<object> GetAllControls()
        {
            List<object> controlList = new List<object>();
            GetControlsFromControl(Content as Canvas, ref controlList);
            return controlList;
        }

        /// <summary>
        /// Descends only through containers whose exact runtime type is Expander, TabControl,
        /// TabItem, Canvas, Grid or StackPanel. Subclasses of these count as leaves. Any other
        /// FrameworkElement is added to the list. An Expander whose content is not exactly a Grid,
        /// or a TabItem with null content, matches its branch but neither recurses nor is added, so
        /// it and its children are skipped.
        /// </summary>
        private void GetControlsFromControl(object control, ref List<Object> controlList)
        {
            if (control.GetType() == typeof(Expander))
            {
                Expander expander = control as Expander;

                if (expander.Content.GetType() == typeof(Grid))
                {
                    GetControlsFromControl(expander.Content, ref controlList);
                    return;
                }
            }
            else if (control.GetType() == typeof(TabControl))
            {
                TabControl tabItem = control as TabControl;

                // TabControl.Items holds the TabItems themselves, so each is passed back in and
                // handled by the TabItem branch.
                for (int i = 0; i < tabItem.Items.Count; i++)
                    GetControlsFromControl(tabItem.Items[i], ref controlList);
                return;
            }
            else if (control.GetType() == typeof(TabItem))
            {
                TabItem tabItem = control as TabItem;

                if (tabItem.Content != null)
                {
                    GetControlsFromControl(tabItem.Content, ref controlList);
                    return;
                }
            }
            else if (control.GetType() == typeof(Canvas))
            {
                Canvas canvas = control as Canvas;

                for (int i = 0; i < canvas.Children.Count; i++)
                    GetControlsFromControl(canvas.Children[i], ref controlList);
                return;
            }
            else if (control.GetType() == typeof(Grid))
            {
                Grid grid = control as Grid;

                for (int i = 0; i < grid.Children.Count; i++)
                    GetControlsFromControl(grid.Children[i], ref controlList);
                return;
            }
            else if (control.GetType() == typeof(StackPanel))
            {
                StackPanel stackPanel = control as StackPanel;

                for (int i = 0; i < stackPanel.Children.Count; i++)
                    GetControlsFromControl(stackPanel.Children[i], ref controlList);
                return;
            }
            else if (control as FrameworkElement != null)
            {
                controlList.Add(control);
                return;
            }
        }

        /// <summary>
        /// Runs once when the window closes, including after Stang. It clears the static instance,
        /// saves the checkbox as "1" or "0" for InitializeStangCheckbox, removes the form 193
        /// copies made by the Beräkningshjälp insert, and stores the window placement.
        /// </summary>
        private void WindowClosed(object sender, EventArgs e)
        {
            instance = null;

            CoreUtilities.ModifyRegistry modifyRegistry = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
            if (cbStangEfterUtskrift.IsChecked.Value)
                modifyRegistry.Write("stangUtskriftsDialogen", "1");
            else
                modifyRegistry.Write("stangUtskriftsDialogen", "0");

            // Walks every instance number of form 193. The Beräkningshjälp branch of AddCurrent
            // creates these sheets only to print them, so they are deleted when the dialog closes.
            long multNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(193);
            while (multNo != 0)
            {
                WinSkattMainClass.WinSkattMain.Instance.DeleteForm(193, multNo, false, false);
                multNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(193, multNo);
            }
            GeneralDialogFunctions.UpdateWindowToRegistry(GeneralDialogFunctions.Registry.UTSKRIFTSDIALOG, this);
        }

        #region Open

        /// <summary>
        /// Always builds a new window, replacing any stored instance. Initialize runs before the
        /// placement is restored and before ShowDialog blocks until the user closes the dialog.
        /// </summary>
        public static void Open(Type type = Type.NORMAL)
        {
            instance = new Utskriftsdialog();
            instance.Initialize(type);

            GeneralDialogFunctions.UpdateWindowFromRegistry(GeneralDialogFunctions.Registry.UTSKRIFTSDIALOG, instance, false);
            instance.ShowDialog();
        }

        #endregion

        /// <summary>
        /// Sets up the window for one of the two modes. Settings mode hides the list and print
        /// controls and returns early. Normal mode then works through the tax calculation buttons,
        /// the calculation help button, prefilled form text boxes, the category buttons from
        /// BlankettInformation, the print and move buttons, and finally the printer combo.
        /// </summary>
        public void Initialize(Type type)
        {
            #region Inställningar

            // Settings mode keeps only the close checkbox and printer selection, and narrows the
            // window to 552 to fit what remains.
            if (type == Type.INSTÄLLNINGAR)
            {
                FlikOrdinare.Visibility = System.Windows.Visibility.Collapsed;
                FlikÖvriga.Visibility = System.Windows.Visibility.Collapsed;
                btnTaBort.Visibility = System.Windows.Visibility.Collapsed;
                btnMarkeraAlla.Visibility = System.Windows.Visibility.Collapsed;
                TextBlockAntal.Visibility = System.Windows.Visibility.Collapsed;
                TextBoxAntal.Visibility = System.Windows.Visibility.Collapsed;
                reportListView.Visibility = System.Windows.Visibility.Collapsed;
                TextBlockValdaBlanketter.Visibility = System.Windows.Visibility.Collapsed;
                btnPdf.Visibility = System.Windows.Visibility.Collapsed;
                btnPreview.Visibility = System.Windows.Visibility.Collapsed;
                btnPrint.Visibility = System.Windows.Visibility.Collapsed;
                btnCancel.Visibility = System.Windows.Visibility.Collapsed;
                cbStangEfterUtskrift.Visibility = System.Windows.Visibility.Collapsed;

                Width = 552;
                InitializeStangCheckbox();
                InitializeSkrivareCombo();
                return;
            }

            #endregion

            #region Skatteberäkning

            else
            {
                // Every tax calculation button starts collapsed, and only the ones whose source
                // form exists are shown again. The "Skatteberäkning" buttons go through
                // EnableControl because that is how they are hidden and shown.
                TextBlockSkatteberäkningInnevarandeÅr.Visibility = System.Windows.Visibility.Collapsed;
                ButtonInsertSkatteberäkningKundutskriftInnevarandeÅr.Visibility = System.Windows.Visibility.Collapsed;
                ButtonInsertSkatteberäkningKomplettUtskriftInnevarandeÅr.Visibility = System.Windows.Visibility.Collapsed;
                ButtonInsertSkatteberäkningSlutligSkattInnevarandeÅr.Visibility = System.Windows.Visibility.Collapsed;
                ButtonInsertSkatteberäkningAckumuleradInkomstInnevarandeÅr.Visibility = System.Windows.Visibility.Collapsed;
                ButtonInsertSkatteberäkningUppbördsförteckningInnevarandeÅr.Visibility = System.Windows.Visibility.Collapsed;

                TextBlockSkatteberäkningFöregåendeÅr.Visibility = System.Windows.Visibility.Collapsed;
                ButtonInsertSkatteberäkningKundutskriftNästaÅr.Visibility = System.Windows.Visibility.Collapsed;
                ButtonInsertSkatteberäkningKomplettUtskriftNästaÅr.Visibility = System.Windows.Visibility.Collapsed;
                ButtonInsertSkatteberäkningSlutligSkattNästaÅr.Visibility = System.Windows.Visibility.Collapsed;
                ButtonInsertSkatteberäkningAckumuleradInkomstNästaÅr.Visibility = System.Windows.Visibility.Collapsed;
                ButtonInsertSkatteberäkningUppbördsförteckningNästaÅr.Visibility = System.Windows.Visibility.Collapsed;

                EnableControl(ButtonInsertSkatteberäkningSkatteberäkningInnevarandeÅr, false);
                EnableControl(ButtonInsertSkatteberäkningSkatteberäkningNästaÅr, false);

                // Any of the three forms 905, 920 or 370 shows the current-year button. AddCurrent
                // tests the same three in the same order to pick the report key, so the first
                // existing one wins.
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(905, 1) ||
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(920, 1) ||
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(370, 1))
                    EnableControl(ButtonInsertSkatteberäkningSkatteberäkningInnevarandeÅr, true);

                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(915, 1) ||
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(925, 1) ||
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(375, 1))
                    EnableControl(ButtonInsertSkatteberäkningSkatteberäkningNästaÅr, true);

                // Form 900 reveals the current-year heading plus its customer and complete print
                // buttons. The SlutligSkatt, AckumuleradInkomst and Uppbördsförteckning buttons
                // hidden above are not shown again here.
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(900, 1))
                {
                    TextBlockSkatteberäkningInnevarandeÅr.Visibility = System.Windows.Visibility.Visible;
                    EnableControl(ButtonInsertSkatteberäkningKundutskriftInnevarandeÅr, true);
                    EnableControl(ButtonInsertSkatteberäkningKomplettUtskriftInnevarandeÅr, true);
                }

                // Form 910 shows the heading named FöregåendeÅr together with the NästaÅr buttons
                // that AddCurrent maps to the "FysikerNY" report keys.
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(910, 1))
                {
                    TextBlockSkatteberäkningFöregåendeÅr.Visibility = System.Windows.Visibility.Visible;
                    EnableControl(ButtonInsertSkatteberäkningKomplettUtskriftNästaÅr, true);
                    EnableControl(ButtonInsertSkatteberäkningKundutskriftNästaÅr, true);
                }
            }

            #endregion

            #region BERÄKNINGSHJÄLP
            // Shows the calculation help button only when the Berakningshjalp table has rows. With
            // an empty table its visibility is left as it was.
            if(CoreMain.MainCore.Instance.TableModel.GetTable("Berakningshjalp").Rows.Count != 0)
                ButtonInsertBerHjalp.Visibility = System.Windows.Visibility.Visible;
            #endregion

            #region Textboxarna för listning av blanketter

            // Prefills both form text boxes with the name of the active form, but only when it is
            // a series-1 form.
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null)
            {
                Form activeForm = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo);
                if (activeForm.SerieNo == 1)
                {
                    // The worksheet name is turned into the visible form name, for example "R2",
                    // which is the same format users type and AddCurrent matches.
                    string defaultBil = ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(activeForm.FormNo));

                    // With this print setting on, a page number is appended after a dash, for
                    // example "R2-3". AddCurrent parses that as form R2, page 3.
                    if (WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetMinorVariables().Foresla_sida_istallet_for_blankett_pa_utskriftsmenyn)
                    {
                        long pageNo = CoreFormModel.Page.GetPageNo(activeForm.FormNo, WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo);
                        defaultBil += "-" + pageNo.ToString();
                    }

                    TextBoxInsertBlankett.Text = defaultBil;
                    TextBoxInsertSKVBlankett.Text = defaultBil;
                }
            }

            // When a box still shows its hint text, the TextChanged handler and AddCurrent treat
            // it as empty.
            WinSkattMainClass.WinSkattMain.Instance.SetHintText(TextBoxInsertBlankett, "Exempel: R2");
            WinSkattMainClass.WinSkattMain.Instance.SetHintText(TextBoxInsertSKVBlankett, "Exempel: R2");

            // Attached after the prefill, so setting the initial text does not go through the
            // upper-case handler.
            TextBoxInsertBlankett.TextChanged += new TextChangedEventHandler(this.TextBoxFormSpecifierTextChanged);
            TextBoxInsertSKVBlankett.TextChanged += new TextChangedEventHandler(this.TextBoxFormSpecifierTextChanged);
            #endregion

            #region Initialisera BlankettInformation (används till att förenkla knappinitialisering)

            // Built once here. Its flags describe the form model as it was when the dialog opened.
            BlankettInformation blankettInformation = new BlankettInformation();

            // Every category button and the form entry controls start collapsed. The block below
            // shows only those whose category exists. EnableControl switches Visibility, not
            // IsEnabled.
            EnableControl(TextBlockProgramritadeBlanketter, false);
            EnableControl(ButtonInsertBlankett, false);
            EnableControl(TextBoxInsertBlankett, false);

            EnableControl(ButtonInsertAllaBlanketter, false);
            EnableControl(ButtonInsertAllaUrSerieTaxeringsblanketter, false);
            EnableControl(ButtonInsertAllaUrSerieÖvriga, false);
            EnableControl(ButtonInsertAllaUtomHuvudblankett, false);
            EnableControl(ButtonInsertAllaBeräkningsbilagor, false);
            EnableControl(ButtonInsertAllaUtomBeräkningsbilagor, false);
            EnableControl(ButtonInsertAllaMarkeradeFörUtskrift, false);
            EnableControl(ButtonInsertHuvudblankettFörInlämningTillSKV, false);

            // With no counted series-1 form, nothing in this block is shown, including the
            // free-text form entry.
            if (blankettInformation.HasAtLeastOneForm)
            {
                EnableControl(TextBlockProgramritadeBlanketter, true);
                EnableControl(ButtonInsertBlankett, true);
                EnableControl(TextBoxInsertBlankett, true);

                EnableControl(ButtonInsertAllaBlanketter, true);

                // Needs both kinds of form. With only calculation forms the button would insert
                // nothing, and with none it would insert the same as "Alla".
                if (blankettInformation.HasOtherFormsThanBeräkningsblanketter && blankettInformation.HasAtLeastOneBeräkningsblankettForm)
                    EnableControl(ButtonInsertAllaUtomBeräkningsbilagor, true);

                if (blankettInformation.HasAtLeastOneBeräkningsblankettForm)
                    EnableControl(ButtonInsertAllaBeräkningsbilagor, true);

                if (blankettInformation.HasAtLeastOneMarkeradFörUtskriftForm)
                    EnableControl(ButtonInsertAllaMarkeradeFörUtskrift, true);

                if (blankettInformation.HasAtLeastOneTaxeringForm)
                    EnableControl(ButtonInsertAllaUrSerieTaxeringsblanketter, true);

                if (blankettInformation.HasAtLeastOneÖvrigaForm)
                    EnableControl(ButtonInsertAllaUrSerieÖvriga, true);

                if (blankettInformation.HasAtLeastOneHuvudblankettForm)
                {
                    EnableControl(ButtonInsertHuvudblankettFörInlämningTillSKV, true);

                    // Example: if the only series-1 form is a main form, none of the three
                    // conditions holds and "all except main form" stays hidden, because it would
                    // add nothing.
                    if (blankettInformation.HasAtLeastOneBeräkningsblankettForm || blankettInformation.HasTaxeringsFormThatIsNotHuvudblankett || blankettInformation.HasAtLeastOneÖvrigaForm)
                        EnableControl(ButtonInsertAllaUtomHuvudblankett, true);
                }
            }

            // The list is still empty at this point, so the print, preview, PDF and XPS buttons
            // normally start disabled.
            EnableDisableMainPrintButtons();

            #endregion

            #region Update up and down buttons

            // No row is selected yet, so the move buttons start disabled.
            // ReportListView_SelectionChanged keeps them in step afterwards.
            UpdateUpDownButtons();

            InitializeStangCheckbox();

            // Simplified printing hides the printer selector without filling it. Hidden keeps its
            // layout space, unlike Collapsed.
            if (WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetMinorVariables().ForenkladUtskrift)
            {
                cbSkrivare.Visibility = System.Windows.Visibility.Hidden;
                tbSkrivare.Visibility = System.Windows.Visibility.Hidden;
            }
            else
            {
                InitializeSkrivareCombo();
            }
            #endregion
        }

        /// <summary>
        /// Fills the printer combo and selects the saved printer. On first use the saved value is
        /// seeded from the system default queue. If the saved printer is not usable, the default
        /// queue is selected instead. Any exception outside the per-queue loop is logged and shown
        /// as an error message, leaving the combo as far as it got.
        /// </summary>
        private void InitializeSkrivareCombo()
        {
            try
            {
                System.Printing.PrintServer server = new System.Printing.PrintServer();
                System.Printing.LocalPrintServer localPrintServer = new System.Printing.LocalPrintServer();
                System.Printing.PrintQueue myDefaultPrintQueue = localPrintServer.DefaultPrintQueue;
                // A null full name becomes "", which turns off both the registry seeding and the
                // fallback selection below.
                string defaultname = myDefaultPrintQueue.FullName ?? "";

                CoreUtilities.ModifyRegistry modifyRegistry = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");

                string savedPrinter = null;
                // The default is written only when no value exists yet, so a user's earlier choice
                // is never overwritten here.
                if (modifyRegistry.Read("Skrivare") == null && defaultname != "")
                    modifyRegistry.Write("Skrivare", defaultname);

                savedPrinter = modifyRegistry.Read("Skrivare");

                bool printerExist = false;
                // Lists both local queues and connections to shared printers.
                System.Printing.PrintQueueCollection printQueues = server.GetPrintQueues(new[] { System.Printing.EnumeratedPrintQueueTypes.Local, System.Printing.EnumeratedPrintQueueTypes.Connections });
                foreach (System.Printing.PrintQueue printer in printQueues)
                {
                    try
                    {
                        // Queues that are unavailable, on an unknown server or in an error state
                        // are left out. Their state properties can throw, which the inner catch
                        // absorbs so one bad queue does not stop the listing.
                        if (printer == null || printer.IsNotAvailable || printer.IsServerUnknown || printer.IsInError)
                            continue;
                        // Queues whose names contain either excluded substring are never offered,
                        // even when one of them is the saved or default printer.
                        if (!printer.FullName.ToString().Contains("dokument konverterare") && !printer.FullName.ToString().Contains("Amyuni"))
                        {
                            cbSkrivare.Items.Add(printer.FullName);

                            // Names are compared exactly, including case. Renaming a printer in
                            // the system therefore counts as "saved printer not found".
                            if (printer.FullName == savedPrinter)
                            {
                                cbSkrivare.SelectedItem = printer.FullName;
                                printerExist = true;
                            }
                        }
                    }
                    catch
                    {
                        continue;
                    }
                }

                // Falls back to the default queue name. The excluded substrings are checked again
                // so an excluded default is not selected.
                if (!printerExist)
                {
                    if (cbSkrivare.Items.Count != 0 && defaultname != "" && !defaultname.Contains("dokument konverterare") && !defaultname.Contains("Amyuni"))
                        cbSkrivare.SelectedItem = defaultname;
                }
            }
            catch (Exception ex)
            {
                WinSkattMainClass.WinSkattMain.LogException(ex);
                CoreSharedResources.Dialogs.QuickMessage.Show("Fel vid kontroll av standardskrivare för programmet, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Error, false);
            }
        }

        /// <summary>
        /// Saves the chosen printer when it differs from the stored one. It then writes the page
        /// details back with the A4 and A3 orientation and duplex values kept, and the third and
        /// sixth arguments set to 0.
        /// </summary>
        private void cbSkrivare_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CoreUtilities.ModifyRegistry modifyRegistry = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
            // Comparing with the stored value skips the write when the selection already matches,
            // as happens when InitializeSkrivareCombo selects the saved printer.
            if (modifyRegistry.Read("Skrivare") != cbSkrivare.SelectedItem.ToString())
            {
                modifyRegistry.Write("Skrivare", cbSkrivare.SelectedItem.ToString());

                // Mekblankett kräver att pappersstorlek (orientering, duplex) är korrekt inställd för 
                // att formuläret ska matcha pappersstorleken för specifik skrivare.
                WinSkattMainClass.WinSkattMain.CPrintSettingsManager.PageDetailsObject pageDetailsObject = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetPageDetails();
                WinSkattMainClass.WinSkattMain.CPrintSettingsManager.SetPageDetails(new WinSkattMainClass.WinSkattMain.CPrintSettingsManager.PageDetailsObject((int)pageDetailsObject.A4_Orientering, (int)pageDetailsObject.A4_Duplex, 0, (int)pageDetailsObject.A3_Orientering, (int)pageDetailsObject.A3_Duplex, 0));
            }
        }

        #region Funktioner

        #region EnableControl

        /// <summary>
        /// Shows or collapses a control despite the name. Only the exact types ribbon Button,
        /// TextBlock and TextBox are handled, and any other control passes through unchanged.
        /// Collapsed frees the control's layout space.
        /// </summary>
        public void EnableControl(object control, bool enable)
        {
            if (enable)
            {
                if (control.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Button))
                    (control as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button).Visibility = System.Windows.Visibility.Visible;
                else if (control.GetType() == typeof(TextBlock))
                    (control as TextBlock).Visibility = System.Windows.Visibility.Visible;
                else if (control.GetType() == typeof(TextBox))
                    (control as TextBox).Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                if (control.GetType() == typeof(ActiproSoftware.Windows.Controls.Ribbon.Controls.Button))
                    (control as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button).Visibility = System.Windows.Visibility.Collapsed;
                else if (control.GetType() == typeof(TextBlock))
                    (control as TextBlock).Visibility = System.Windows.Visibility.Collapsed;
                else if (control.GetType() == typeof(TextBox))
                    (control as TextBox).Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        #endregion

        #endregion

        #region Click Events

        #region Stäng

        /// <summary>
        /// Closing triggers WindowClosed, which saves settings and removes the temporary form 193
        /// sheets.
        /// </summary>
        public void Stang(object sender, RoutedEventArgs e)
        {
            Close();
        }

        #endregion

        #region ReportListView_SelectionChanged

        public void ReportListView_SelectionChanged(object sender, RoutedEventArgs e)
        {
            UpdateUpDownButtons();
        }

        #endregion

        /// <summary>
        /// Upper-cases the typed form specifier so it matches visible form names such as "R2",
        /// except while the box shows its hint text. The assignment raises TextChanged again, and
        /// by then the text is already upper-case.
        /// </summary>
        public void TextBoxFormSpecifierTextChanged(object sender, RoutedEventArgs e)
        {
            TextBox textBox = sender as TextBox;
            CoreMain.MainCore.HintText hint = CoreMain.MainCore.GetHintText(textBox);

            if (hint == null || textBox.Text != hint.hintText)
            {
                // Replacing Text moves the caret to the start, so the index is saved and restored.
                // Upper-casing does not change the length here, so the old index still points to
                // the same place.
                int caret = textBox.CaretIndex;

                //Stora bokstäver
                textBox.Text = textBox.Text.ToUpper();

                //Behåll markörens position efter omvandlingen
                textBox.CaretIndex = caret;
            }
        }

        /// <summary>
        /// Enter in either form text box acts like its insert button. Focus moves to the button
        /// first, as a click would.
        /// </summary>
        public void TextBoxFormSpecifierKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // för att enter ska få samma effekt som att man tryckte på "inlagd"-knappen.
                TextBox textBox = sender as TextBox;

                if (textBox == TextBoxInsertBlankett)
                {
                    ButtonInsertBlankett.Focus();
                    AddCurrent(ButtonInsertBlankett);
                }
                else if (textBox == TextBoxInsertSKVBlankett)
                {
                    ButtonInsertBlankettPage2.Focus();
                    AddCurrent(ButtonInsertBlankettPage2);
                }
            }
        }

		#region TextBoxNumberOfCopiesPreviewKeyDown

        /// <summary>
        /// Lets through only top-row and numpad digits, Delete, Backspace and the four arrow keys.
        /// Any other key is marked handled, so it never reaches the copies box.
        /// </summary>
        public void TextBoxNumberOfCopiesPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key != Key.D0 && e.Key != Key.D1 && e.Key != Key.D2 && e.Key != Key.D3 && e.Key != Key.D4 && e.Key != Key.D5 && e.Key != Key.D6 && e.Key != Key.D7 && e.Key != Key.D8 && e.Key != Key.D9
             && e.Key != Key.NumPad0 && e.Key != Key.NumPad1 && e.Key != Key.NumPad2 && e.Key != Key.NumPad3 && e.Key != Key.NumPad4 && e.Key != Key.NumPad5 && e.Key != Key.NumPad6 && e.Key != Key.NumPad7 && e.Key != Key.NumPad8 && e.Key != Key.NumPad9
             && e.Key != Key.Delete && e.Key != Key.Back && e.Key != Key.Up && e.Key != Key.Down && e.Key != Key.Left && e.Key != Key.Right)
                e.Handled = true;
        }

		#endregion

		#region TextBoxNumberOfCopiesLostFocus

        /// <summary>
        /// Normalises the copies box when it loses focus. An empty box, "0", "00" or text that does
        /// not parse becomes "1". Double parsing is used here, while GetNumberOfCopies uses integer
        /// parsing.
        /// </summary>
        public void TextBoxNumberOfCopiesLostFocus(object sender, RoutedEventArgs e)
        {
            if (TextBoxAntal.Text == "")
                TextBoxAntal.Text = "1";
            else
            {
                double antal = 0;
                // When parsing fails, antal is 0 from TryParse, so the branch below resets the box
                // to "1".
                Double.TryParse(TextBoxAntal.Text, out antal);
                if (antal == 0)
                    TextBoxAntal.Text = "1";
            }
        }

        #endregion

        #region MoveUp

        /// <summary>
        /// Moves each selected row up one place within its own section. After each Add or Remove,
        /// UpdateListView leaves normal entries above the header item and SKV entries below it, so
        /// no row crosses the header. The walk goes top to bottom, so a block of adjacent selected
        /// rows moves as a unit. Example: rows A,B,C with B and C selected become B,C,A.
        /// </summary>
        public void MoveUp(object sender, RoutedEventArgs e)
        {
            if (reportListView.SelectedItems.Count > 0)
            {
                // The selection is copied first, because RemoveAt and Insert change SelectedItems
                // during the loop.
                List<ListViewItem> items = new List<ListViewItem>();

                for (int i = 0; i < reportListView.SelectedItems.Count; i++)
                    items.Add(reportListView.SelectedItems[i] as ListViewItem);

                // Tillåt flytt om SelectedItems.Count > 0
                bool moveAboveSKVBlanketter = true;
                // Once the top selected row of a section is already at the section's top, its flag
                // turns false. Later selected rows in that section then stay put, so the gaps
                // inside the selection are kept. Example: with rows 0 and 2 selected, row 0 cannot
                // move, so row 2 does not move either.
                bool moveBetweenSKVBlanketter = true;

                bool bSKVBlankett = false;
                int index = -1;

                for (int i = 0; i < reportListView.Items.Count; i++)
                {
                    ListViewItem item = reportListView.Items[i] as ListViewItem;

                    // The header is found by Name, not by reference. The walk switches to SKV
                    // rules for every row after it.
                    if (item.Name == ListViewItemPåSKVBlankett.Name)
                    {
                        bSKVBlankett = true;
                        // The first SKV row sits just below the header. An SKV row at this index
                        // cannot move up without passing the header.
                        index = i + 1; // markerar start för SKV-Blanketter.
                    }
                    else
                    {
                        if (items.Contains(reportListView.Items[i] as ListViewItem))
                        {
                            if (bSKVBlankett)
                            {
                                int newIndex = i - 1;

                                if (newIndex >= index)
                                {
                                    if (moveBetweenSKVBlanketter)
                                    {
                                        reportListView.Items.RemoveAt(i);
                                        reportListView.Items.Insert(newIndex, item);
                                    }
                                }
                                else
                                {
                                    moveBetweenSKVBlanketter = false;
                                }
                            }
                            else
                            {
                                int newIndex = i - 1;

                                if (newIndex >= 0)
                                {
                                    if (moveAboveSKVBlanketter)
                                    {
                                        reportListView.Items.RemoveAt(i);
                                        reportListView.Items.Insert(newIndex, item);
                                    }
                                }
                                else
                                {
                                    moveAboveSKVBlanketter = false;
                                }
                            }
                        }
                    }
                }

                // Items removed and inserted lose their selection, so the saved rows are selected
                // again to allow repeated moves.
                for (int i = 0; i < items.Count; i++)
                    reportListView.SelectedItems.Add(items[i]);
                items.Clear();
            }

            reportListView.UpdateLayout();
        }

        #endregion

        #region MoveDown

        /// <summary>
        /// Mirror of MoveUp that moves selected rows down one place within their section. It first
        /// finds the header index, then walks from the bottom so adjacent selected rows move
        /// together.
        /// </summary>
        public void MoveDown(object sender, RoutedEventArgs e)
        {
            if (reportListView.SelectedItems.Count > 0)
            {
                List<ListViewItem> items = new List<ListViewItem>();

                for (int i = 0; i < reportListView.SelectedItems.Count; i++)
                    items.Add(reportListView.SelectedItems[i] as ListViewItem);

                // bestäm index för SKV-Blanketter
                int index = -1;

                for (int i = 0; i < reportListView.Items.Count; i++)
                {
                    ListViewItem item = reportListView.Items[i] as ListViewItem;

                    if (item.Name == ListViewItemPåSKVBlankett.Name)
                    {
                        index = i;
                        break;
                    }
                }

                // Tillåt flytt om SelectedItems.Count > 0
                bool moveBetweenNormalBlanketter = true;
                // Like MoveUp, a section stops moving once its bottom selected row can go no
                // further.
                bool moveBetweenSKVBlanketter = true;

                bool bSKVBlankett = false;

                // bSKVBlankett turns true only after the upward walk has passed the header. The
                // first branch below therefore handles rows under the header (the SKV section),
                // and the second handles rows above it.
                for (int i = reportListView.Items.Count - 1; i >= 0; i--)
                {
                    ListViewItem item = reportListView.Items[i] as ListViewItem;

                    if (item.Name == ListViewItemPåSKVBlankett.Name)
                    {
                        bSKVBlankett = true;
                    }
                    else
                    {
                        if (items.Contains(reportListView.Items[i] as ListViewItem))
                        {
                            if (!bSKVBlankett)
                            {
                                // Rows under the header may move down to the last list position.
                                int newIndex = i + 1;

                                if (newIndex < reportListView.Items.Count)
                                {
                                    if (moveBetweenNormalBlanketter)
                                    {
                                        reportListView.Items.RemoveAt(i);
                                        reportListView.Items.Insert(newIndex, item);
                                    }
                                }
                                else
                                {
                                    moveBetweenNormalBlanketter = false;
                                }
                            }
                            else
                            {
                                // Rows above the header stop just above it. Example: rows
                                // A,B,Header,S1 with B selected gives index 2 and newIndex 2,
                                // which is not below 2, so B stays.
                                int newIndex = i + 1;

                                if (newIndex < index)
                                {
                                    if (moveBetweenSKVBlanketter)
                                    {
                                        reportListView.Items.RemoveAt(i);
                                        reportListView.Items.Insert(newIndex, item);
                                    }
                                }
                                else
                                {
                                    moveBetweenSKVBlanketter = false;
                                }
                            }
                        }
                    }
                }

                // Restores the selection lost by RemoveAt and Insert.
                for (int i = 0; i < items.Count; i++)
                    reportListView.SelectedItems.Add(items[i]);
                items.Clear();
            }

            reportListView.UpdateLayout();
        }

        #endregion

        #region Add

        public void InsertClicked(object sender, RoutedEventArgs e)
        {
            AddCurrent(sender);
        }

        #endregion

        #region Remove

        private void Remove(object sender, RoutedEventArgs e)
        {
            RemoveSelected();
        }

        /// <summary>
        /// Removes every selected entry except the header item. The selection is copied first
        /// because each Remove changes SelectedItems. Remove runs UpdateListView and the
        /// print-button refresh after each entry.
        /// </summary>
        private void RemoveSelected()
        {
            List<object> items = new List<object>();
            for (int i = 0; i < reportListView.SelectedItems.Count; i++)
                items.Add(reportListView.SelectedItems[i]);

            for (int i = 0; i < items.Count; i++)
            {
                ListViewItem item = items[i] as ListViewItem;
                ReportElement report = item.Tag as ReportElement;

                if (item != ListViewItemPåSKVBlankett)
                    Remove(report);
            }
            items.Clear();
        }

        #endregion

        #region SelectAll

        /// <summary>
        /// Selects every row, including the header. RemoveSelected skips the header, so deleting
        /// after Select all leaves only the header.
        /// </summary>
        private void SelectAll(object sender, RoutedEventArgs e)
        {
            for (int i = 0; i < reportListView.Items.Count; i++)
                reportListView.SelectedItems.Add(reportListView.Items[i]);
            reportListView.Focus();
        }

        #endregion

        #endregion

        #region ReportListView_KeyDown

        private void ReportListView_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Delete)
                RemoveSelected();
        }

        #endregion

        #region UpdateListView

        /// <summary>
        /// Rebuilds the list order as: normal entries, then the header, then every entry whose type
        /// contains "SKV". Relative order is kept within each group. The header is shown only when
        /// at least one SKV entry exists. Its top margin of 20 separates it from normal entries,
        /// and the margin is 0 when there are none.
        /// </summary>
        private void UpdateListView()
        {
            ListViewItem item_SKV = null;
            List<ListViewItem> items_SKV = new List<ListViewItem>();

            for (int i = 0; i < reportListView.Items.Count; i++)
            {
                ListViewItem item = reportListView.Items[i] as ListViewItem;

                if (item.Name == ListViewItemPåSKVBlankett.Name)
                {
                    item_SKV = item;
                    // Decrementing i after RemoveAt makes the next pass read the item that slid
                    // into this index.
                    reportListView.Items.RemoveAt(i--);
                }
                else if ((item.Tag as ReportElement).type.Contains("SKV"))
                {
                    items_SKV.Add(item);
                    reportListView.Items.RemoveAt(i--);
                }
            }

            if (items_SKV.Count > 0)
            {
                if (reportListView.Items.Count == 0)
                    item_SKV.Margin = new System.Windows.Thickness(0, 0, 0, 0);
                else
                    item_SKV.Margin = new System.Windows.Thickness(0, 20, 0, 0);

                item_SKV.Visibility = System.Windows.Visibility.Visible;
            }
            else
                item_SKV.Visibility = System.Windows.Visibility.Collapsed;

            // Pulled rows are appended back in their original order, so this never reorders within
            // a section.
            reportListView.Items.Add(item_SKV);
            for (int i = 0; i < items_SKV.Count; i++)
                reportListView.Items.Add(items_SKV[i]);
            items_SKV.Clear();
        }

		#endregion

		#region EnableDisableMainPrintButtons

        /// <summary>
        /// The output buttons are enabled only while at least one row carries a ReportElement.
        /// </summary>
        private void EnableDisableMainPrintButtons()
        {
            List<ReportElement> reportList = GetListViewReportElements();

            bool enable = (reportList.Count != 0);

            reportList.Clear();

            btnPdf.IsEnabled = enable;
            btnPreview.IsEnabled = enable;
            btnPrint.IsEnabled = enable;
            btnXps.IsEnabled = enable;
        }

        #endregion

		#region UpdateUpDownButtons

        private void UpdateUpDownButtons()
        {
            bool enable = (reportListView.SelectedItems.Count > 0);

            ButtonMoveUp.IsEnabled = enable;
            ButtonMoveDown.IsEnabled = enable;
        }

        #endregion

        #region InitializeStangCheckbox

        /// <summary>
        /// Loads the close-after-print checkbox. A missing value is first written as "1", so the
        /// box starts checked. Any stored value other than "1" leaves it unchecked.
        /// </summary>
        private void InitializeStangCheckbox()
        {
            CoreUtilities.ModifyRegistry modifyRegistry = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
            if (modifyRegistry.Read("stangUtskriftsDialogen") == null)
                modifyRegistry.Write("stangUtskriftsDialogen", "1");

            cbStangEfterUtskrift.IsChecked = (modifyRegistry.Read("stangUtskriftsDialogen") == "1") ? true : false;
        }

        #endregion

        #region GetNumberOfCopies

        /// <summary>
        /// Returns at least 1. Example: "" or text that does not parse gives 1, "0" is raised to 1
        /// by Math.Max, and "3" gives 3.
        /// </summary>
        private int GetNumberOfCopies()
        {
            int nrOfCopies = 0;
            if (!Int32.TryParse(TextBoxAntal.Text, out nrOfCopies))
                nrOfCopies = 1;

            nrOfCopies = Math.Max(1, nrOfCopies);

            return nrOfCopies;
        }

        #endregion

        private void btnInstallningar_Click(object sender, RoutedEventArgs e)
        {
            WinSkatt.Guides.VerktygInstallningar.GuideInstallningar guideInstallningar = new WinSkatt.Guides.VerktygInstallningar.GuideInstallningar();
            guideInstallningar.Icon = new System.Windows.Media.Imaging.BitmapImage(new Uri("pack://application:,,,/FenraRex.ico", UriKind.RelativeOrAbsolute));
            guideInstallningar.InitUtskrift();
            guideInstallningar.ShowDialog();
        }

        #region Print

        /// <summary>
        /// Handles the preview, print, PDF and XPS buttons. It renders the whole list once, then
        /// prepares each document. Preview skips print preparation, and only preview and print get
        /// the print settings. It then sends the result to its target. PDF and printer output close
        /// the dialog after a successful print when the close checkbox is checked. XPS and preview
        /// never close it.
        /// </summary>
        private void Print(object sender, RoutedEventArgs e)
        {
            #region Variabler

            Button button = sender as Button;
            List<System.Windows.Documents.FixedDocument> documents = new List<System.Windows.Documents.FixedDocument>();

            #endregion

            try
            { 
                if (button == btnPreview || button == btnPrint || button == btnPdf || button == btnXps)
                {
                    // Shows a progress dialog while the documents are built, and closes it before
                    // anything else is shown.
                    CoreSharedResources.Dialogs.LoadingDlg.Open(10, false, CoreMain.MainCore.GetText("Förbereder utskrift"));

                    documents = GetReportsAsFixedDocument();

                    CoreSharedResources.Dialogs.LoadingDlg.ForceClose();

                    // An empty list, or entries that all render to null, ends here without output.
                    if (documents.Count == 0)
                        return;
                }

                    if (documents.Count == 0)
                        return;

                    for (int i = 0; i < documents.Count; i++)
                    {
                        // initializeDemoText
                        PreviewDialog.InitializeDemoText(documents[i]);

                        // Only output that is actually printed or exported is prepared for print.
                        // Preview shows the document as rendered.
                        if (button != btnPreview)
                            documents[i] = PreviewDialog.InitializeFixedDocumentForPrint(documents[i], "");

                        if (button == btnPreview || button == btnPrint)
                        {
                            // The button name tells ApplySettings whether the target is the
                            // preview or the printer.
                            documents[i] = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.ApplySettings(documents[i], button.Name, false);
                        }
                    }

                    // The static printChoice on XpsPrintHelper picks the output channel that the
                    // shared Print call uses, so it must be set before each call.
                    if (button == btnPdf)
                    {
                        XpsPrintHelper.printChoice = CorePrintEngine.PrintChoice.PDF;
                        if (WinSkattMainClass.WinSkattMain.Instance.Print(documents))
                        {
                            if(cbStangEfterUtskrift.IsChecked.Value)
                                Stang(sender, e);
                        }
                    }
                    else if (button == btnPreview)
                    {
                        PreviewDialog.Show(documents);
                    }
                    else if (button == btnPrint)
                    {
                        XpsPrintHelper.printChoice = CorePrintEngine.PrintChoice.Printer;
                        if (WinSkattMainClass.WinSkattMain.Instance.Print(documents))
                        {
                            if (cbStangEfterUtskrift.IsChecked.Value)
                                Stang(sender, e);
                        }
                    }
                    else if (button == btnXps)
                    {
                        XpsPrintHelper.printChoice = CorePrintEngine.PrintChoice.XPS;
                        WinSkattMainClass.WinSkattMain.Instance.Print(documents);
                    }
            }
            catch (Exception ex)
            {
                WinSkattMainClass.WinSkattMain.LogException(ex);
                CoreSharedResources.Dialogs.QuickMessage.Show("Fel vid utskrift, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Error, false);
            }
        }

        #endregion

        #region AddCurrent

        /// <summary>
        /// Turns the clicked insert control into one or more ReportElements. Bulk buttons collect
        /// series-1 forms that match a category, sort them in form-manager order and add one "Form"
        /// row per form. The text-box buttons parse form specifiers, the tax buttons add a named
        /// report key, and the help button builds temporary sheets. Any unmatched control shows a
        /// "later version" message.
        /// </summary>
        private void AddCurrent(object button)
        {
            #region Variabler

            // The sender is tried both as a standard Button and as a ribbon Button, because the
            // insert controls use both types. Each branch compares against the cast that fits its
            // control.
            Button btn = button as System.Windows.Controls.Button;
            ActiproSoftware.Windows.Controls.Ribbon.Controls.Button btnAct = button as ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;

            List<CoreFormModel.Form> forms = new List<CoreFormModel.Form>();

            #endregion

            #region Ordinära och Övriga buttons

            // Inserts every series-1 form, including forms that match none of the
            // BlankettInformation categories.
            if (btnAct == ButtonInsertAllaBlanketter)
            {
                // Lägger till alla blanketter
                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                {
                    Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                    if (form.SerieNo == 1)
                        forms.Add(form);
                }

                if (forms.Count > 0)
                {
                    FormSorter.SortFormsByFormManagerOrder(forms);

                    for (int i = 0; i < forms.Count; i++)
                    {
                        // Each form gets its own one-element list, so it becomes its own row. Add
                        // can then swap a single form (102 or 205) in place.
                        List<CoreFormModel.Form> listForms = new List<CoreFormModel.Form>();
                        listForms.Add(forms[i]);

                        string fullVisualFormName = GetFullVisualFormName(forms[i]);

                        Add(new ReportElement(fullVisualFormName, "Form", listForms));
                    }
                }
            }

            else if (btnAct == ButtonInsertAllaUtomBeräkningsbilagor)
            {
                // ALLA FÖRUTOM ALLA BERÄKNINGSBILAGOR
                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                {
                    // Uses the same number list as BlankettInformation, so this button and "Alla
                    // beräkningsbilagor" split the series-1 forms between them.
                    Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                    if (form.SerieNo == 1 && !BlankettInformation.Is(form, BlankettInformation.Flag.Beräkningsblankett))
                        forms.Add(form);
                }

                if (forms.Count > 0)
                {
                    FormSorter.SortFormsByFormManagerOrder(forms);

                    for (int i = 0; i < forms.Count; i++)
                    {
                        List<CoreFormModel.Form> listForms = new List<CoreFormModel.Form>();
                        listForms.Add(forms[i]);

                        string fullVisualFormName = GetFullVisualFormName(forms[i]);

                        Add(new ReportElement(fullVisualFormName, "Form", listForms));
                    }
                }
            }

            else if (btnAct == ButtonInsertAllaBeräkningsbilagor)
            {
                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                {
                    Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                    if (form.SerieNo == 1 && BlankettInformation.Is(form, BlankettInformation.Flag.Beräkningsblankett))
                        forms.Add(form);
                }

                if (forms.Count > 0)
                {
                    FormSorter.SortFormsByFormManagerOrder(forms);

                    for (int i = 0; i < forms.Count; i++)
                    {
                        List<CoreFormModel.Form> listForms = new List<CoreFormModel.Form>();
                        listForms.Add(forms[i]);

                        string fullVisualFormName = GetFullVisualFormName(forms[i]);

                        Add(new ReportElement(fullVisualFormName, "Form", listForms));
                    }
                }
            }

            else if (btnAct == ButtonInsertAllaMarkeradeFörUtskrift)
            {
                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                {
                    Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                    if (form.SerieNo == 1 && BlankettInformation.Is(form, BlankettInformation.Flag.MarkeradFörUtskrift))
                        forms.Add(form);
                }

                if (forms.Count > 0)
                {
                    FormSorter.SortFormsByFormManagerOrder(forms);

                    for (int i = 0; i < forms.Count; i++)
                    {
                        List<CoreFormModel.Form> listForms = new List<CoreFormModel.Form>();
                        listForms.Add(forms[i]);

                        string fullVisualFormName = GetFullVisualFormName(forms[i]);

                        Add(new ReportElement(fullVisualFormName, "Form", listForms));
                    }
                }
            }

            else if (btnAct == ButtonInsertAllaUrSerieTaxeringsblanketter)
            {
                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                {
                    Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                    if (form.SerieNo == 1 && BlankettInformation.Is(form, BlankettInformation.Flag.Taxering))
                        forms.Add(form);
                }

                if (forms.Count > 0)
                {
                    FormSorter.SortFormsByFormManagerOrder(forms);

                    for (int i = 0; i < forms.Count; i++)
                    {
                        List<CoreFormModel.Form> listForms = new List<CoreFormModel.Form>();
                        listForms.Add(forms[i]);

                        string fullVisualFormName = GetFullVisualFormName(forms[i]);

                        Add(new ReportElement(fullVisualFormName, "Form", listForms));
                    }
                }
            }

            else if (btnAct == ButtonInsertAllaUrSerieÖvriga)
            {
                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                {
                    Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                    if (form.SerieNo == 1 && BlankettInformation.Is(form, BlankettInformation.Flag.Övrig))
                        forms.Add(form);
                }

                if (forms.Count > 0)
                {
                    FormSorter.SortFormsByFormManagerOrder(forms);

                    for (int i = 0; i < forms.Count; i++)
                    {
                        List<CoreFormModel.Form> listForms = new List<CoreFormModel.Form>();
                        listForms.Add(forms[i]);

                        string fullVisualFormName = GetFullVisualFormName(forms[i]);

                        Add(new ReportElement(fullVisualFormName, "Form", listForms));
                    }
                }
            }

            else if (btnAct == ButtonInsertHuvudblankettFörInlämningTillSKV)
            {
                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                {
                    Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                    if (form.SerieNo == 1 && BlankettInformation.Is(form, BlankettInformation.Flag.Huvudblankett))
                        forms.Add(form);
                }

                if (forms.Count > 0)
                {
                    FormSorter.SortFormsByFormManagerOrder(forms);

                    for (int i = 0; i < forms.Count; i++)
                    {
                        List<CoreFormModel.Form> listForms = new List<CoreFormModel.Form>();
                        listForms.Add(forms[i]);

                        string fullVisualFormName = GetFullVisualFormName(forms[i]);

                        Add(new ReportElement(fullVisualFormName, "Form", listForms));
                    }
                }
            }
            #endregion

            #region SKVButtons

            else if (button == ButtonInsertBlankettPage2)
            {
                #region Insert SKV blankett

                // The pre-printed choice applies to every specifier typed in this submission and
                // is reset once a match is added.
                bool förtjryttad = CheckBoxInsertSKVBlankett.IsChecked == true ? true : false;

                // Kontrollera om texten är default (dock med case insensitive)
                CoreMain.MainCore.HintText hint = CoreMain.MainCore.GetHintText(TextBoxInsertSKVBlankett);
                // Text equal to the hint counts as empty and shows the "you must give an
                // attachment" message. A null hint means no hint is registered, and the text is
                // used as typed.
                if (hint == null || TextBoxInsertSKVBlankett.Text != hint.hintText)
                {
                    // Spaces are removed before splitting on commas. Example: "R2, R3-2" becomes
                    // "R2" and "R3-2", and each is handled in turn.
                    foreach (string s in TextBoxInsertSKVBlankett.Text.Replace(" ", "").Split(new char[] { ',' }))
                    {
                        string blankett = s;
                        if (blankett != "")
                        {
                            long pageToInsert = -1;
                            // A dash separates the page. "R3-2" gives form "R3", page 2. For "R3-"
                            // or "R3-x" the parse fails and leaves 0, which the page check below
                            // rejects.
                            if (blankett.Contains("-"))
                            {
                                string[] textSpesifizierare = blankett.Split(new char[] { '-' });

                                long.TryParse(textSpesifizierare[1], out pageToInsert);

                                blankett = textSpesifizierare[0];
                            }

                            // The loop keeps the number of the last matching entry. Only the form
                            // number is kept, so the instance suffix in the visible name does not
                            // narrow the choice here.
                            long bilagaNo = 0;

                            // Hämta först bilagenumret i formlistan
                            for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                            {
                                Form formInList = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                                string fullVisualFormName = GetFullVisualFormName(formInList);

                                if (blankett.ToUpper() == fullVisualFormName.ToUpper())
                                    bilagaNo = formInList.FormNo;
                            }

                            // Bilagan finns ej
                            if (bilagaNo == 0)
                            {
                                CoreSharedResources.Dialogs.QuickMessage.Show("Bilaga " + blankett + " existerar inte!", "Bilaga existerar inte", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Error, false);
                            }
                            else
                            {
                                #region Hitta i formmodellen, Add i esom ordinära....

                                // Hämta alla formulär med ordinart nr i en lista, sortera och lägg till i listan
                                // As Modelforms in new list

                                List<CoreFormModel.Form> asModelForms = new List<CoreFormModel.Form>();
                                #region Hämta forms in model
                                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                                {
                                    Form formInList = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                                    if (formInList.SerieNo == 1)
                                    {
                                        // If the active form is the requested form, only that
                                        // instance is taken. Otherwise every instance of the form
                                        // number is added.
                                        long multNo = 0;

                                        if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == bilagaNo)
                                            multNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo;

                                        // Alla bilagorna ska läggas till
                                        if (multNo == 0)
                                        {
                                            if (formInList.FormNo == bilagaNo)
                                                asModelForms.Add(formInList);
                                        }
                                        // En bilaga på viss flervalssida ska läggas till
                                        else if (formInList.FormNo == bilagaNo && formInList.MultNo == multNo)
                                        {
                                            asModelForms.Add(formInList);
                                        }
                                    }
                                }

                                if (asModelForms.Count == 0)
                                {
                                    CoreSharedResources.Dialogs.QuickMessage.Show("Du har inte skapat upp bilagan " + blankett + ".", "Bilaga har inte skapats upp", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Error, false);
                                    continue;
                                }
                                #endregion
                                #endregion

                                // Kontroll av hintext och sidnummer
                                if (pageToInsert != -1)
                                {
                                    // Pages are 1-based and checked against the first collected
                                    // instance. Example: with 3 pages, "-4" gives 3 >= 3 and is
                                    // rejected, while "-3" gives 2 < 3 and is accepted.
                                    if (pageToInsert - 1 >= asModelForms[0].PageList.Count || pageToInsert == 0)
                                    {
                                        CoreSharedResources.Dialogs.QuickMessage.Show(blankett + ", sidan för bilagan finns ej.", "Sidan för bilagan finns ej", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Error, false);
                                        continue;
                                    }
                                }                                

                                #region Add
                                // Listan med förmulär ska i ordinär besk sorteras i form enligt
                                // Utskriftshanteraren besk5 sortering!

                                TextBoxInsertSKVBlankett.Text = "";
                                // The box and checkbox are cleared once a specifier has matched.
                                // Specifiers after it in the same input are still processed,
                                // because the foreach uses the text read before the loop.
                                CheckBoxInsertSKVBlankett.IsChecked = false;
                                TextBoxInsertSKVBlankett.Focus();
                                btn.Focus();

                                FormSorter.SortFormsByFormManagerOrder(asModelForms);

                                for (int i = 0; i < asModelForms.Count; i++)
                                {
                                    if (pageToInsert != -1)
                                    {
                                        List<CoreFormModel.Page> pages = new List<CoreFormModel.Page>();
                                        // Converts the 1-based page number to a PageList index, so
                                        // "R2-3" takes index 2.
                                        pages.Add(asModelForms[i].PageList[(int)pageToInsert - 1] as CoreFormModel.Page);

                                        string fullVisualFormName = GetFullVisualFormName(asModelForms[i]);
                                        // Example: page 3 of a pre-printed "R2" gets the text "R2
                                        // sida 3 (Förtryckt)" and the type "PageSKVFörtryckt".
                                        // UpdateListView puts it below the header because the type
                                        // contains "SKV".
                                        string type = "PageSKV";

                                        fullVisualFormName += " sida " + pageToInsert.ToString();
                                        
                                        if (förtjryttad)
                                        {
                                            fullVisualFormName += " (Förtryckt)";
                                            type += "Förtryckt";
                                        }

                                        Add(new ReportElement(fullVisualFormName, type, pages));
                                    }
                                    else
                                    {
                                        List<CoreFormModel.Form> listForms = new List<CoreFormModel.Form>();
                                        listForms.Add(asModelForms[i]);

                                        string fullVisualFormName = GetFullVisualFormName(asModelForms[i]);
                                        string type = "FormSKV";

                                        if (förtjryttad)
                                        {
                                            fullVisualFormName += " (Förtryckt)";
                                            type += "Förtryckt";
                                        }

                                        Add(new ReportElement(fullVisualFormName, type, listForms));
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                }
                else
                {
                    CoreSharedResources.Dialogs.QuickMessage.Show("Du måste ange en bilaga.", "Du måste ange en bilaga", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Error, false);
                }
                #endregion
            }

            else if (btnAct == ButtonInsertSKVHuvudBlankettSomÄrFörtryckt)
            {
                // Adds each main form as a pre-printed SKV row. The word "Förtryckt" in the text
                // also stops Add from replacing forms 102 and 205.
                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                {
                    Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                    if (form.SerieNo == 1 && BlankettInformation.Is(form, BlankettInformation.Flag.Huvudblankett))
                        forms.Add(form);
                }

                if (forms.Count > 0)
                {
                    FormSorter.SortFormsByFormManagerOrder(forms);

                    for (int i = 0; i < forms.Count; i++)
                    {
                        List<CoreFormModel.Form> listForms = new List<CoreFormModel.Form>();
                        listForms.Add(forms[i]);

                        string fullVisualFormName = GetFullVisualFormName(forms[i]);

                        fullVisualFormName += " (Förtryckt)";

                        Add(new ReportElement(fullVisualFormName, "FormSKVFörtryckt", listForms));
                    }
                }
            }

            else if (btnAct == ButtonInsertSKVHuvudBlankettEjFörtryckt)
            {
                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                {
                    Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                    if (form.SerieNo == 1 && BlankettInformation.Is(form, BlankettInformation.Flag.Huvudblankett))
                        forms.Add(form);
                }

                if (forms.Count > 0)
                {
                    FormSorter.SortFormsByFormManagerOrder(forms);

                    for (int i = 0; i < forms.Count; i++)
                    {
                        List<CoreFormModel.Form> listForms = new List<CoreFormModel.Form>();
                        listForms.Add(forms[i]);

                        string fullVisualFormName = GetFullVisualFormName(forms[i]);

                        Add(new ReportElement(fullVisualFormName, "FormSKV", listForms));
                    }
                }
            }

            else if (btnAct == ButtonInsertAllaUtomHuvudblankett)
            {
                // Inserted as plain "Form" rows even though the button is among the SKV buttons,
                // so these rows stay above the header.
                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                {
                    Form form = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                    if (form.SerieNo == 1 && !BlankettInformation.Is(form, BlankettInformation.Flag.Huvudblankett))
                        forms.Add(form);
                }

                if (forms.Count > 0)
                {
                    FormSorter.SortFormsByFormManagerOrder(forms);

                    for (int i = 0; i < forms.Count; i++)
                    {
                        List<CoreFormModel.Form> listForms = new List<CoreFormModel.Form>();
                        listForms.Add(forms[i]);

                        string fullVisualFormName = GetFullVisualFormName(forms[i]);

                        Add(new ReportElement(fullVisualFormName, "Form", listForms));
                    }
                }
            }

            #endregion
            #region Övriga

            else if (btn == ButtonInsertBlankett)
            {
                #region Insert blankett

                // Kontrollera om texten är default (dock med case insensitive)
                CoreMain.MainCore.HintText hint = CoreMain.MainCore.GetHintText(TextBoxInsertBlankett);
                // Same parsing as the SKV entry, with two differences: spaces are trimmed per item
                // instead of removed, and rows get the plain "Page" or "Form" type, so they stay
                // above the header.
                if (hint == null || TextBoxInsertBlankett.Text != hint.hintText)
                {
                    foreach (string s in TextBoxInsertBlankett.Text.Split(new char[] { ',' }))
                    {
                        // Only the ends are trimmed, so "R2 - 2" keeps its inner spaces. It still
                        // contains a dash and splits into "R2 " and " 2".
                        string blankett = s.Trim();
                        if (blankett != "")
                        {
                            long pageToInsert = -1;
                            if (blankett.Contains("-"))
                            {
                                string[] textSpesifizierare = blankett.Split(new char[] { '-' });

                                long.TryParse(textSpesifizierare[1], out pageToInsert);

                                blankett = textSpesifizierare[0];
                            }

                            long bilagaNo = 0;

                            // Hämta först bilagenumret i formlistan
                            for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                            {
                                Form formInList = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                                string fullVisualFormName = GetFullVisualFormName(formInList);

                                if (blankett.ToUpper() == fullVisualFormName.ToUpper())
                                    bilagaNo = formInList.FormNo;
                            }

                            // Bilagan finns ej
                            if (bilagaNo == 0)
                            {
                                CoreSharedResources.Dialogs.QuickMessage.Show("Bilaga " + blankett + " existerar inte!", "Bilaga existerar inte", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Error, false);
                            }
                            else
                            {
                                #region Hitta i formmodellen, Add i esom ordinära....

                                // Hämta alla formulär med ordinart nr i en lista, sortera och lägg till i listan
                                // As Modelforms in new list

                                List<CoreFormModel.Form> asModelForms = new List<CoreFormModel.Form>();
                                #region Hämta forms in model
                                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                                {
                                    Form formInList = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                                    if (formInList.SerieNo == 1)
                                    {
                                        long multNo = 0;

                                        if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == bilagaNo)
                                            multNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo;

                                        // Alla bilagorna ska läggas till
                                        if (multNo == 0)
                                        {
                                            if (formInList.FormNo == bilagaNo)
                                                asModelForms.Add(formInList);
                                        }
                                        // En bilaga på viss flervalssida ska läggas till
                                        else if (formInList.FormNo == bilagaNo && formInList.MultNo == multNo)
                                        {
                                            asModelForms.Add(formInList);
                                        }
                                    }
                                }

                                if (asModelForms.Count == 0)
                                {
                                    CoreSharedResources.Dialogs.QuickMessage.Show("Du har inte skapat upp bilagan " + blankett + ".", "Bilaga har inte skapats upp", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Error, false);
                                    continue;
                                }
                                #endregion
                                #endregion

                                // Kontroll av hintext och sidnummer
                                if (pageToInsert != -1)
                                {
                                    // Same 1-based range check as the SKV entry. Page 0 and pages
                                    // past the end of the first instance are rejected with a
                                    // message.
                                    if (pageToInsert - 1 >= asModelForms[0].PageList.Count || pageToInsert == 0)
                                    {
                                        CoreSharedResources.Dialogs.QuickMessage.Show(blankett + ", sidan för bilagan finns ej.", "Sidan för bilagan finns ej", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Error, false);
                                        continue;
                                    }
                                }

                                #region Add
                                // The box is cleared before rows are added, so the text-changed
                                // handler does not run on the entered specifier again.
                                TextBoxInsertBlankett.Text = "";
                                TextBoxInsertBlankett.Focus();
                                btn.Focus();

                                // Listan med förmulär ska i ordinär besk sorteras i form enligt
                                // Utskriftshanteraren besk5 sortering!
                                FormSorter.SortFormsByFormManagerOrder(asModelForms);

                                for (int i = 0; i < asModelForms.Count; i++)
                                {
                                    if (pageToInsert != -1)
                                    {
                                        List<CoreFormModel.Page> pages = new List<CoreFormModel.Page>();
                                        // Only the chosen page goes into the entry.
                                        // GetReportAsFixedDocument recovers the form number from
                                        // its PageNo.
                                        pages.Add(asModelForms[i].PageList[(int)pageToInsert - 1] as CoreFormModel.Page);

                                        string fullVisualFormName = GetFullVisualFormName(asModelForms[i]);
                                        fullVisualFormName += " sida " + pageToInsert.ToString();

                                        Add(new ReportElement(fullVisualFormName, "Page", pages));
                                    }
                                    else
                                    {
                                        List<CoreFormModel.Form> listForms = new List<CoreFormModel.Form>();
                                        listForms.Add(asModelForms[i]);

                                        string fullVisualFormName = GetFullVisualFormName(asModelForms[i]);

                                        Add(new ReportElement(fullVisualFormName, "Form", listForms));
                                    }
                                }
                                #endregion
                            }
                        }
                    }
                }
                else
                {
                    CoreSharedResources.Dialogs.QuickMessage.Show("Du måste ange en bilaga.", "Du måste ange en bilaga", CoreSharedResources.Dialogs.QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Error, false);
                }
                #endregion
            }

            #endregion
            #region Skatteberäkningar
            else if (button == ButtonInsertSkatteberäkningSkatteberäkningInnevarandeÅr)
            {
                // Adds a named calculation report instead of forms. The userData is null, so the
                // last branch of GetReportAsFixedDocument renders it from the type key.
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(905, 1))
                    Add(new ReportElement("Skatteberäkning", "Aktiebolag_skriv_ut", null));
                else if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(920, 1))
                    Add(new ReportElement("Skatteberäkning", "Stiftelse_skriv_ut", null));
                else if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(370, 1))
                    Add(new ReportElement("Skatteberäkning", "HB_skriv_ut", null));
            }

            else if (button == ButtonInsertSkatteberäkningKundutskriftInnevarandeÅr)
            {
                // The form is checked again at click time, so the button does nothing if form 900
                // has gone since Initialize.
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(900, 1))
                    Add(new ReportElement("Skatteberäkning", "Fysiker_Utskrift_kund", null));
            }

            else if (button == ButtonInsertSkatteberäkningKomplettUtskriftInnevarandeÅr)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(900, 1))
                    Add(new ReportElement("Skatteberäkning", "Fysiker_Utskrift_Komplett", null));
            }

            else if (button == ButtonInsertSkatteberäkningSkatteberäkningNästaÅr)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(915, 1))
                    Add(new ReportElement("Skatteberäkning nästa år", "Aktiebolag_skriv_utNY", null));
                else if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(925, 1))
                    Add(new ReportElement("Skatteberäkning nästa år", "Stiftelse_skriv_utNY", null));
                else if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(375, 1))
                    Add(new ReportElement("Skatteberäkning nästa år", "HB_skriv_utNY", null));
            }

            else if (button == ButtonInsertSkatteberäkningKundutskriftNästaÅr)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(910, 1))
                    Add(new ReportElement("Skatteberäkning", "FysikerNY_Utskrift_kund", null));
            }

            else if (button == ButtonInsertSkatteberäkningKomplettUtskriftNästaÅr)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(910, 1))
                    Add(new ReportElement("Skatteberäkning", "FysikerNY_Utskrift_Komplett", null));
            }
            #endregion
            #region Beräkningshjälp
            else if (button == ButtonInsertBerHjalp)
            {
                // Builds printable form 193 sheets from the Berakningshjalp table. A new sheet
                // starts whenever columns 1 to 4 differ from the previous row. Each sheet is
                // filled from the first row of its group. Example: keys A, A, B give two sheets
                // filled from rows 0 and 2. All sheets go into one "Form" entry, and WindowClosed
                // deletes them.
                List<CoreFormModel.Form> forms2 = new List<CoreFormModel.Form>();
                System.Data.DataRow dRow = null;
                long tmpInkbnr = 0, tmpÅret = 0, tmpDfar = 0, tmpBolagsdel = 0;
                bool bNamnen = false;

                System.Data.DataTable table2 = CoreMain.MainCore.Instance.TableModel.GetTable("Berakningshjalp");
                // Starts at the first free instance number. Later sheets take the next numbers in
                // turn.
                long multNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstFreeMultNoInForm(193);
                WinSkattMainClass.WinSkattMain.Instance.CreateForm(193, multNo);
                CoreFormModel.Form activeForm2 = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(193, multNo);

                WinSkattFormWorksheet template = (WinSkattFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.CreateTemplateForm(activeForm2.GetFirstPageNo(), activeForm2.MultNo);

                for (int i = 0; i < table2.Rows.Count; i++)
                {
                    dRow = table2.Rows[i];

                    if (i == 0) // Nytt blad, nya värden
                    {
                        // The key columns are parsed with long.Parse. A non-numeric value throws,
                        // and nothing in AddCurrent catches it.
                        tmpInkbnr = long.Parse(dRow[1].ToString());
                        tmpÅret = long.Parse(dRow[2].ToString());
                        tmpDfar = long.Parse(dRow[3].ToString());
                        tmpBolagsdel = long.Parse(dRow[4].ToString());

                        bNamnen = true;
                    }

                    else if ((tmpInkbnr != long.Parse(dRow[1].ToString()) || tmpÅret != long.Parse(dRow[2].ToString()) || tmpDfar != long.Parse(dRow[3].ToString())) || tmpBolagsdel != long.Parse(dRow[4].ToString()))
                    {
                        // Nytt blad
                        tmpInkbnr = long.Parse(dRow[1].ToString());
                        tmpÅret = long.Parse(dRow[2].ToString());
                        tmpDfar = long.Parse(dRow[3].ToString());
                        tmpBolagsdel = long.Parse(dRow[4].ToString());

                        multNo = multNo + 1;
                        WinSkattMainClass.WinSkattMain.Instance.CreateForm(193, multNo);
                        activeForm2 = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetForm(193, multNo);

                        template = (WinSkattFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.CreateTemplateForm(activeForm2.GetFirstPageNo(), activeForm2.MultNo);

                        bNamnen = true;
                    }

                    if (bNamnen)
                    {
                        // The template worksheet writes the row into the sheet and refreshes its
                        // controls before the form is collected for printing.
                        template.PrepareForPrint(dRow);
                        template.UpdateCtrls();

                        forms2.Add(activeForm2);
                        bNamnen = false;
                    }

                }

                if (forms2.Count != 0)
                {
                    // The entry's text is taken from the last sheet created, so with several
                    // sheets it carries that sheet's instance suffix.
                    string fullVisualFormName = GetFullVisualFormName(activeForm2);
                    Add(new ReportElement(fullVisualFormName, "Form", forms2));
                }
            }
            #endregion
            else
            {
                // Any control without a branch ends here. The return skips forms.Clear, which only
                // matters for the local list.
                CoreSharedResources.Dialogs.QuickMessage.Show("Utskriftsalternativet kommer till senare version.");
                return;
            }
            forms.Clear();
        }

        #endregion

        /// <summary>
        /// Returns the visible form name, with the 1-based position of this instance among its form
        /// number's instances after " - ". Example: instance numbers 1, 4, 7 and form instance 4
        /// give position 2, so "R2 - 2". The first instance has no suffix.
        /// </summary>
        public string GetFullVisualFormName(Form form)
        {
            // Svenskt visuellt namn
            string visualName = ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(form.FormNo));

            // Flervalsblankett nr
            long multNo = 0;
            // Counts instances until this form's own number is reached. If that number never
            // appears, the count ends at the total number of instances.
            for (long mult = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(form.FormNo); mult != 0; mult = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetNextMultNo(form.FormNo, mult))
            {
                multNo++;

                if (mult == form.MultNo)
                    break;
            }

            // A count of 0 would happen only with no instances at all. It still gets a suffix,
            // because only 1 is left without one.
            if (multNo != 1)
                visualName += " - " + multNo.ToString();

            return visualName;
        }

        #region funktioner

        #region Add

        /// <summary>
        /// Adds an entry row, then regroups the list and refreshes the print buttons. Before that,
        /// in an entry not marked "Förtryckt" in its text, the first form 102 is replaced by a
        /// freshly created and processed form 103, or a form 205 by a form 211 with the same
        /// instance number. Only one replacement is made per entry.
        /// </summary>
        private void Add(ReportElement report)
        {
            if (report.userData != null && report.userData is List<CoreFormModel.Form>)
            {
                List<CoreFormModel.Form> forms = report.userData as List<CoreFormModel.Form>;
                for (int i = 0; i < forms.Count; i++)
                {
                    // The test reads the display text, not the type. Pre-printed rows carry
                    // "(Förtryckt)" in their text, so they keep the original form.
                    if (forms[i].FormNo == 102 && !report.text.Contains("Förtryckt"))
                    {
                        CoreFormModel.Form form103 = WinSkattMainClass.WinSkattMain.Instance.CreateForm(103, 1);
                        // Other calls pass a first page number in this position. By the PageNo /
                        // 1000 rule in GetReportAsFixedDocument, 103000 belongs to form 103, the
                        // form just created.
                        WinSkattFormWorksheet bil_802_ws = WinSkattFormWorksheet.SetupTemporary(new WinSkattFormWorksheet(103000, 1));
                        bil_802_ws.PreProcessForm();
                        bil_802_ws.UpdateCtrls();
                        WinSkattFormWorksheet.CleanTemporary(bil_802_ws);

                        // The replacement goes into the same list object held by the entry, so the
                        // list row prints the new form.
                        forms.RemoveAt(i);
                        forms.Insert(i, form103);
                        break;
                    }
                    else if (forms[i].FormNo == 205 && !report.text.Contains("Förtryckt"))
                    {
                        CoreFormModel.Form utdetaSkv = WinSkattMainClass.WinSkattMain.Instance.CreateForm(211, forms[i].MultNo);
                        WinSkattFormWorksheet utdetaSkv_ws = WinSkattFormWorksheet.SetupTemporary(new WinSkattFormWorksheet(utdetaSkv.GetFirstPageNo(), utdetaSkv.MultNo));
                        utdetaSkv_ws.PreProcessForm();
                        utdetaSkv_ws.UpdateCtrls();
                        WinSkattFormWorksheet.CleanTemporary(utdetaSkv_ws);

                        forms.RemoveAt(i);
                        forms.Insert(i, utdetaSkv);
                        break;
                    }
                }
            }

            ListViewItem item = new ListViewItem();
            item.Content = report.text;
            item.Tag = report;
            reportListView.Items.Add(item);

            // The new row was appended at the end. UpdateListView moves the header and SKV rows
            // back below the normal ones.
            UpdateListView();
            EnableDisableMainPrintButtons();

            // Scrolls to the last row after regrouping. That is the last SKV row or the header,
            // not necessarily the row just added.
            if (reportListView.Items.Count > 0)
                reportListView.ScrollIntoView(reportListView.Items[reportListView.Items.Count - 1]);
        }

        #endregion

        #region Remove

        /// <summary>
        /// Finds the row by reference to the entry object, so two entries with the same text are
        /// told apart. Only the first match is removed.
        /// </summary>
        private void Remove(ReportElement report)
        {
            for (int i = 0; i < reportListView.Items.Count; i++)
            {
                ReportElement tag = ((reportListView.Items[i] as ListViewItem).Tag as ReportElement);
                if (report == tag)
                {
                    reportListView.Items.RemoveAt(i);
                    break;
                }
            }

            UpdateListView();
            EnableDisableMainPrintButtons();
        }

        #endregion
        #region Merge

        /// <summary>
        /// Appends every page of doc2 to doc1 and returns doc1. A null doc2 returns doc1 unchanged.
        /// Each page's first child is taken as a Canvas and moved into a new FixedPage of the same
        /// size and Tag.
        /// </summary>
        private System.Windows.Documents.FixedDocument Merge(System.Windows.Documents.FixedDocument doc1, System.Windows.Documents.FixedDocument doc2)
        {
            List<System.Windows.Documents.PageContent> pages2 = new List<System.Windows.Documents.PageContent>();

            if (doc2 == null)
                return doc1;

            for (int i = 0; i < doc2.Pages.Count; i++)
            {
                System.Windows.Documents.FixedPage child1 = doc2.Pages[i].Child;
                string tag = "";
                if (child1.Tag != null)
                    tag = child1.Tag.ToString();
                // Only the first child of each page is kept, and it is read as a Canvas. Other
                // children are dropped by the Clear that follows.
                Canvas canvas = (child1.Children[0] as Canvas);

                // In WPF an element can have only one parent, so the canvas is detached from its
                // old page before being added to the new one.
                child1.Children.Clear();

                System.Windows.Documents.FixedPage child2 = new System.Windows.Documents.FixedPage();
                child2.Width = child1.Width;
                child2.Height = child1.Height;

                if (child1.Tag != null)
                    child2.Tag = tag;

                child2.Children.Add(canvas);

                System.Windows.Documents.PageContent page2 = new System.Windows.Documents.PageContent();
                ((System.Windows.Markup.IAddChild)page2).AddChild(child2);
                pages2.Add(page2);
            }

            for (int i = 0; i < pages2.Count; i++)
                doc1.Pages.Add(pages2[i]);

            return doc1;
        }

        #endregion

        #region GetReportsAsFixedDocument

        /// <summary>
        /// Renders the whole list once per copy, in list order. Example: 2 copies of rows A, B give
        /// documents A, B, A, B. SKV and pre-printed "Form" entries render one document per page,
        /// and every other entry renders as one document. Rows whose Tag is not exactly a
        /// ReportElement are skipped.
        /// </summary>
        private List<System.Windows.Documents.FixedDocument> GetReportsAsFixedDocument()
        {
            List<System.Windows.Documents.FixedDocument> documents = new List<System.Windows.Documents.FixedDocument>();

            // GetNumberOfCopies reads the copies box and returns at least 1, so every entry
            // renders at least once.
            int antal = GetNumberOfCopies();
            int progressTotal = 0;
            for (int i = 0; i < reportListView.Items.Count; i++)
            {
                ListViewItem item = reportListView.Items[i] as ListViewItem;

                if (item.Tag != null && item.Tag.GetType() == typeof(ReportElement))
                    progressTotal++;
            }

            for (int j = 0; j < antal; j++)
            {
                for (int i = 0; i < reportListView.Items.Count; i++)
                {
                    ListViewItem item = reportListView.Items[i] as ListViewItem;
                    System.Windows.Documents.FixedDocument document = null;

                    if (item.Tag != null && item.Tag.GetType() == typeof(ReportElement))
                    {
                        ReportElement report = item.Tag as ReportElement;

                        // om det är SKV-blankett eller förtryckt visa alla separata sidor i printpreview
                        if (report.type.Contains("SKV") || report.type.Contains("Förtryckt"))
                        {
                            // känner bara av typen av blankett genom att checka "Page"
                            if (!report.type.StartsWith("Page"))
                            {
                                // Splits each form of an SKV or pre-printed entry into single
                                // pages, so preview and print handle each page as its own
                                // document.
                                List<CoreFormModel.Form> forms1 = report.userData as List<CoreFormModel.Form>;
                                List<CoreFormModel.Page> pages = new List<CoreFormModel.Page>();

                                for (int f = 0; f < forms1.Count; f++)
                                {
                                    CoreFormModel.Form form = forms1[f];

                                    long pageNo = form.GetFirstPageNo();
                                    // Page numbers are not assumed to be consecutive. Each next
                                    // page number comes from the form, starting at its first page.
                                    for (int p = 0; p < form.NoOfPages; p++)
                                    {
                                        pages.Clear();
                                        CoreFormModel.Page page = form.GetPage(pageNo);

                                        // The entry is turned into a one-page "Page" entry for
                                        // this call. Example: "FormSKV" becomes "PageSKV", so
                                        // GetReportAsFixedDocument takes the page path.
                                        report.type = report.type.Replace("Form", "Page");

                                        pages.Add(page);
                                        report.userData = pages;

                                        document = GetReportAsFixedDocument(report);
                                        pageNo = form.GetNextPageNo(pageNo);

                                        if (document != null)
                                        {
                                            documents.Add(document);

                                            // The type and form list are restored after a document
                                            // was produced, so the row stays a "Form" entry for
                                            // the next copy and later prints.
                                            report.type = report.type.Replace("Page", "Form");
                                            report.userData = forms1;
                                        }

                                    }
                                }

                                continue;
                            }
                        }

                        // "Page" entries and entries without "SKV" or "Förtryckt" render in a
                        // single call.
                        document = GetReportAsFixedDocument(report);

                        if (document != null)
                            documents.Add(document);
                    }
                }
            }

            return documents;
        }

        #endregion

        #region GetReportAsFixedDocument

        private System.Windows.Documents.FixedDocument GetReportAsFixedDocument(ReportElement report)
        {
            // "Form" entries render all their forms into one document. The SKV and pre-printed
            // options come from substrings of the type.
            if (report.type.StartsWith("Form"))
            {
                return PreviewDialog.GetFixedDocument(report.userData as List<CoreFormModel.Form>, report.type.Contains("SKV"), report.type.Contains("Förtryckt"), true);
            }
            else if (report.type.StartsWith("Page"))
            {
                string reportText = report.text;
                // Form number is PageNo / 1000 in integer division. Example: PageNo 102003 gives
                // form 102. The first instance is used unless the text carries an instance suffix.
                long formNo = (report.userData as List<CoreFormModel.Page>)[0].PageNo / 1000;
                long multNo = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(formNo);

                if (reportText.Contains("-"))
                {
                    // Reads up to two characters starting two places after the first dash.
                    // Example: "R2 - 3 sida 1" gives "3 ", trimmed to "3". A number of three
                    // digits or more is cut to its first two.
                    string sMult = reportText.Substring(reportText.IndexOf("-") + 2, Math.Min(2, reportText.Length - reportText.IndexOf("-") - 2)).Trim();
                    multNo = GetRealMultNo(formNo, sMult);
                }

                return PreviewDialog.GetFixedDocument(report.userData as List<CoreFormModel.Page>, multNo, report.type.Contains("SKV"), report.type.Contains("Förtryckt"), true);
            }
            else
            {
                // Calculation reports receive their data through a static field on PreviewDialog,
                // set just before the type key is passed.
                PreviewDialog.printDialogUserData = report.userData;
                return PreviewDialog.GetFixedDocument(report.type);
            }
        }

        #endregion

        /// <summary>
        /// Converts a 1-based instance position, as shown by GetFullVisualFormName, back to an
        /// instance number. Example: "3" takes the first instance and steps forward twice.
        /// </summary>
        private long GetRealMultNo(long formNo, string sMult)
        {
            long multNo = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetFirstMultNo(formNo);
            // A position of 1 or less does no steps and returns the first instance.
            for (int i = 0; i < (FormatString.StringToInt(sMult) - 1); i++)
                multNo = WinSkattMainClass.WinSkattMain.Instance.FormModel.GetNextMultNo(formNo, multNo);

            return multNo;
        }

        #region GetListViewReportElements

        /// <summary>
        /// Collects the entries of every row whose Tag is exactly a ReportElement, in list order.
        /// The result is a new list that callers may clear.
        /// </summary>
        private List<ReportElement> GetListViewReportElements()
        {
            List<ReportElement> reportList = new List<ReportElement>();

            for (int i = 0; i < reportListView.Items.Count; i++)
            {
                ListViewItem item = reportListView.Items[i] as ListViewItem;

                if (item.Tag != null && item.Tag.GetType() == typeof(ReportElement))
                {
                    ReportElement report = item.Tag as ReportElement;

                    reportList.Add(report);
                }
            }

            return reportList;
        }

        #endregion

        #endregion
    }
}
