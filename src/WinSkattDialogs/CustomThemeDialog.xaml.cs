/*
 * Shows a single modeless window that lists the resource keys of a custom theme in four categories
 * (Ribbon, Wizard, ExplorerBar and NavigationBar) and lets the user change each key's brush as a
 * solid colour, a linear gradient or a radial gradient. The lists are built once from
 * ThemeManager's parallel name and value lists. Clicking a key records it in currentFocus and
 * loads its brush into the editors under the IsInitializing guard. After that, each editor change
 * rebuilds a preview brush on a canvas and SetCurrentValues writes that brush back into
 * ThemeManager's value list. Apply saves the edited dictionary to its text file, reloads it, and
 * shows a status text that the per-frame Update_Rendering handler hides again after a delay.
 */
using ActiproSoftware.Windows;
using ActiproSoftware.Windows.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CoreSharedResources.Dialogs;
using static CoreSharedResources.Dialogs.CoreDialogFunctions;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using WinSkattMainClass;

namespace WinSkattDialogs
{
    /// <summary>
    /// <para>Interaction logic for CustomThemeDialog.xaml</para>
    /// </summary>
    public partial class CustomThemeDialog
    {
        /* Private Vars */

        double StatusTextBlock_HideIn = 0.0;
        /// <summary>
        /// StatusTextBlock_HideIn is the number of seconds to wait before hiding the status text,
        /// and 0.0 means no hide is pending; this flag records whether the start time below has
        /// been stamped for the pending hide.
        /// </summary>
        bool StatusTextBlock_HideInHelperSet = false;
        DateTime StatusTextBlock_HideInHelper;

        /// <summary>
        /// Holds the open dialog, or null when none is open; Open returns early while it is set, so
        /// at most one dialog exists through that path.
        /// </summary>
        public static CustomThemeDialog instance;

        /* Public Functions */

        public CustomThemeDialog()
        {
            InitializeComponent();
        }

        /* Events */

        void WindowInitialized(object sender, EventArgs e)
        {
            // Ties the dialog to the main window so it stays with it, for example when the main
            // window is minimised or brought to front.
            Owner = WinSkattMain.Instance.MainWindow;
        }

        /// <summary>
        /// The Rendering subscription is added here and removed in WindowClosed, so the per-frame
        /// handler runs only while the window exists.
        /// </summary>
        void WindowLoaded(object sender, RoutedEventArgs e)
        {
            DialogInitializeManager.Add(this);
            // Update_Rendering then runs once per rendered frame and does the timing for hiding
            // the status text.
            CompositionTarget.Rendering += Update_Rendering;
        }

        void WindowClosed(object sender, EventArgs e)
        {
            // Unsubscribing matters because CompositionTarget.Rendering is static; without it the
            // closed window would keep receiving frames and stay reachable.
            CompositionTarget.Rendering -= Update_Rendering;
            // Clearing the static reference is what lets a later Open create a fresh dialog.
            instance = null;

            // Stores the final position and size under the same registry entry that Open reads
            // before showing the window.
            GeneralDialogFunctions.UpdateWindowToRegistry(GeneralDialogFunctions.Registry.CUSTOMTHEMEDIALOG, this);
        }

        /* Public Static Functions */

        /// <summary>
        /// <para>Open a <see cref="CustomThemeDialog"/>.</para>
        /// </summary>
        public static void Open()
        {
            /* Check if already open */
            if (instance != null)
                return;

            /* Set instance */
            instance = new CustomThemeDialog();

            /* Initialize */
            instance.Initialize();

            /* Check for previous position & size */
            GeneralDialogFunctions.UpdateWindowFromRegistry(GeneralDialogFunctions.Registry.CUSTOMTHEMEDIALOG, instance, false);

            /* Show dialog */
            instance.Show();
        }

        /* Private Functions */

        void Update_Rendering(object sender, EventArgs e)
        {
            // Nothing is pending until Apply sets a delay, so most frames return here.
            if (StatusTextBlock_HideIn == 0.0)
                return;

            // The start time is taken on the first frame after a delay is set, not when Apply
            // runs, so the countdown starts at the next render.
            if (!StatusTextBlock_HideInHelperSet)
            {
                StatusTextBlock_HideInHelper = DateTime.Now;
                StatusTextBlock_HideInHelperSet = true;
            }

            // Example: after Apply sets 3.0 and the first frame stamps the time, every frame
            // returns until more than 3 seconds have passed; then the text is hidden and both
            // values are reset so the timer is idle again.
            if ((DateTime.Now - StatusTextBlock_HideInHelper).TotalSeconds > StatusTextBlock_HideIn)
            {
                StatusTextBlock_HideInHelperSet = false;
                StatusTextBlock_HideIn = 0.0;
                StatusTextBlock.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Accepts exactly the brush shapes the editors can represent: a linear gradient with 2 or
        /// 3 stops, a radial gradient with exactly 2 stops, a solid colour, or null. Any other
        /// object, including gradients with other stop counts, returns false, which Initialize uses
        /// to grey out the key.
        /// </summary>
        private bool IsBrushValid(object brush)
        {
            if (brush != null && brush is LinearGradientBrush)
            {
                LinearGradientBrush tempBrush = brush as LinearGradientBrush;

                if (tempBrush.GradientStops.Count == 2)
                    return true;
                else if (tempBrush.GradientStops.Count == 3)
                    return true;
                else
                    return false;
            }
            else if (brush != null && brush is RadialGradientBrush)
            {
                RadialGradientBrush tempBrush = brush as RadialGradientBrush;

                if (tempBrush.GradientStops.Count == 2)
                    return true;
                else
                    return false;
            }
            else if (brush != null && brush is SolidColorBrush)
                return true;
            else if (brush == null)
                return true;

            return false;
        }

        /* Initialize */

        public List<string> ImportantKeyNames = new List<string>();

        /// <summary>
        /// Runs once, from Open, before the window is shown. It appends to ImportantKeyNames, so
        /// calling it again on the same instance would add duplicates (Contains still works) and a
        /// second set of buttons to each list.
        /// </summary>
        void Initialize()
        {
            /* Setup Important Keys */

            ImportantKeyNames.Add("PaneHeaderBackgroundSelectedBrushKey");
            // The names in this list only affect the colour of the key buttons; they do not change
            // how a key is edited or saved.
            ImportantKeyNames.Add("BackgroundBrushKey");
            ImportantKeyNames.Add("WindowBackgroundBrushKey");
            ImportantKeyNames.Add("MinimizedPopupToggleButtonBackgroundNormalBrushKey");
            ImportantKeyNames.Add("HeaderBackgroundNormalBrushKey");
            ImportantKeyNames.Add("SplitterBackgroundBrushKey");
            ImportantKeyNames.Add("HeaderForegroundNormalBrushKey");
            ImportantKeyNames.Add("MinimizedPopupToggleButtonForegroundNormalBrushKey");
            ImportantKeyNames.Add("PaneHeaderBackgroundNormalBrushKey");
            ImportantKeyNames.Add("PaneHeaderForegroundNormalBrushKey");
            ImportantKeyNames.Add("ExpanderHeaderBackgroundNormalAlternateBrushKey");
            ImportantKeyNames.Add("ExpanderHeaderBackgroundHoverAlternateBrushKey");
            ImportantKeyNames.Add("ExpanderHeaderButtonBackgroundNormalBrushKey");
            ImportantKeyNames.Add("ExpanderHeaderButtonBackgroundNormalAlternateBrushKey");
            ImportantKeyNames.Add("ExpanderHeaderButtonBorderNormalBrushKey");
            ImportantKeyNames.Add("ExpanderHeaderButtonBorderNormalAlternateBrushKey");

            // Membership is checked against the button label, so a name here marks a key as
            // important in whichever category list it appears.
            ImportantKeyNames.Add("StatusBarItemBackgroundBrushKey");
            ImportantKeyNames.Add("StatusBarItemBackgroundAlternateBrushKey");

            ImportantKeyNames.Add("GroupLabelForegroundBrushKey");
            ImportantKeyNames.Add("GroupLabelBackgroundNormalBrushKey");
            ImportantKeyNames.Add("GroupLabelBackgroundHoverBrushKey");

            ImportantKeyNames.Add("RibbonBackgroundBrushKey");
            ImportantKeyNames.Add("TabForegroundSelectedBrushKey");
            ImportantKeyNames.Add("TabForegroundHoverBrushKey");
            ImportantKeyNames.Add("RibbonControlLabelForegroundBrushKey");
            ImportantKeyNames.Add("TabContentBackgroundBrushKey");
            ImportantKeyNames.Add("TabBackgroundHighlightAlternateHoverBrushKey");
            ImportantKeyNames.Add("TabBackgroundSelectedBrushKey");
            ImportantKeyNames.Add("TabContentInnerBorderBrushKey");
            ImportantKeyNames.Add("TabContentOuterBorderBrushKey");
            ImportantKeyNames.Add("TabBorderHighlightHoverSelectedBrushKey");
            ImportantKeyNames.Add("TabBackgroundSelectedBottomBrushKey");
            ImportantKeyNames.Add("TabBackgroundHoverBrushKey");
            ImportantKeyNames.Add("TabBorderHighlightHoverBrushKey");
            ImportantKeyNames.Add("TabInnerBorderHoverSelectedBrushKey");
            ImportantKeyNames.Add("TabInnerBorderSelectedBrushKey");
            ImportantKeyNames.Add("TabOuterBorderHoverBrushKey");
            ImportantKeyNames.Add("TabOuterBorderHoverSelectedBrushKey");
            ImportantKeyNames.Add("TabOuterBorderSelectedBrushKey");
            ImportantKeyNames.Add("TabBackgroundHighlightHoverBrushKey");

            ImportantKeyNames.Add("SpecificBackgroundCanvas0BrushKey");
            ImportantKeyNames.Add("WindowWorkspaceBackgroundBrushKey");

            /* Setup Ribbon */

            for (int i = 0; i < WinSkattMain.Instance.ThemeManager.ResourceKeyRibbonNames.Count; i++)
            {
                // One button per key; the ThemeManager name and value lists are read by the same
                // index, so the value list must be at least as long as the name list.
                Button KeyButton = new Button();
                // All four lists size their buttons from RibbonListView's width, so the lists are
                // expected to share that width.
                KeyButton.Width = RibbonListView.Width - 20;
                KeyButton.Label = WinSkattMain.Instance.ThemeManager.ResourceKeyRibbonNames[i];
                KeyButton.Click += KeyClicked;
                // The Tag carries the category string and the index into the parallel lists;
                // KeyClicked and SetCurrentValues use exactly these strings to pick the value
                // list.
                KeyButton.Tag = new Focus(KeyButton.Label, "Ribbon", i);

                // Validity is judged once, at build time; later edits do not recolour the button.
                bool IsValidBrush = IsBrushValid(WinSkattMain.Instance.ThemeManager.ResourceKeyRibbonValues[i]);
                bool IsImportant = ImportantKeyNames.Contains(KeyButton.Label);

                // Colour code: Orange for an important key whose brush the editors cannot
                // represent, Gold for an important key that is editable, LightGray for an
                // unimportant key that cannot be edited, and the default background otherwise.
                if (IsImportant && !IsValidBrush)
                    KeyButton.Background = Brushes.Orange;
                else if (IsImportant)
                    KeyButton.Background = Brushes.Gold;
                else if (!IsValidBrush)
                    KeyButton.Background = Brushes.LightGray;

                // The button is added directly as a list item, which KeyClicked relies on when it
                // reads the button's Parent as the list.
                RibbonListView.Items.Add(KeyButton);
            }

            /* Setup Wizard */

            for (int i = 0; i < WinSkattMain.Instance.ThemeManager.ResourceKeyWizardNames.Count; i++)
            {
                // Same build as the Ribbon loop, reading the Wizard name and value lists and
                // filling WizardListView.
                Button KeyButton = new Button();
                KeyButton.Width = RibbonListView.Width - 20;
                KeyButton.Label = WinSkattMain.Instance.ThemeManager.ResourceKeyWizardNames[i];
                KeyButton.Click += KeyClicked;
                KeyButton.Tag = new Focus(KeyButton.Label, "Wizard", i); ;

                bool IsValidBrush = IsBrushValid(WinSkattMain.Instance.ThemeManager.ResourceKeyWizardValues[i]);
                bool IsImportant = ImportantKeyNames.Contains(KeyButton.Label);

                if (IsImportant && !IsValidBrush)
                    KeyButton.Background = Brushes.Orange;
                else if (IsImportant)
                    KeyButton.Background = Brushes.Gold;
                else if (!IsValidBrush)
                    KeyButton.Background = Brushes.LightGray;

                WizardListView.Items.Add(KeyButton);
            }

            /* Setup ExplorerBar */

            for (int i = 0; i < WinSkattMain.Instance.ThemeManager.ResourceKeyExplorerBarNames.Count; i++)
            {
                // Same build as the Ribbon loop, reading the ExplorerBar lists and filling
                // ExplorerBarListView.
                Button KeyButton = new Button();
                KeyButton.Width = RibbonListView.Width - 20;
                KeyButton.Label = WinSkattMain.Instance.ThemeManager.ResourceKeyExplorerBarNames[i];
                KeyButton.Click += KeyClicked;
                KeyButton.Tag = new Focus(KeyButton.Label, "ExplorerBar", i);

                bool IsValidBrush = IsBrushValid(WinSkattMain.Instance.ThemeManager.ResourceKeyExplorerBarValues[i]);
                bool IsImportant = ImportantKeyNames.Contains(KeyButton.Label);

                if (IsImportant && !IsValidBrush)
                    KeyButton.Background = Brushes.Orange;
                else if (IsImportant)
                    KeyButton.Background = Brushes.Gold;
                else if (!IsValidBrush)
                    KeyButton.Background = Brushes.LightGray;

                ExplorerBarListView.Items.Add(KeyButton);
            }

            /* Setup NavigationBar */

            for (int i = 0; i < WinSkattMain.Instance.ThemeManager.ResourceKeyNavigationBarNames.Count; i++)
            {
                // Same build as the Ribbon loop, reading the NavigationBar lists and filling
                // NavigationBarListView.
                Button KeyButton = new Button();
                KeyButton.Width = RibbonListView.Width - 20;
                KeyButton.Label = WinSkattMain.Instance.ThemeManager.ResourceKeyNavigationBarNames[i];
                KeyButton.Click += KeyClicked;
                KeyButton.Tag = new Focus(KeyButton.Label, "NavigationBar", i);

                bool IsValidBrush = IsBrushValid(WinSkattMain.Instance.ThemeManager.ResourceKeyNavigationBarValues[i]);
                bool IsImportant = ImportantKeyNames.Contains(KeyButton.Label);

                if (IsImportant && !IsValidBrush)
                    KeyButton.Background = Brushes.Orange;
                else if (IsImportant)
                    KeyButton.Background = Brushes.Gold;
                else if (!IsValidBrush)
                    KeyButton.Background = Brushes.LightGray;

                NavigationBarListView.Items.Add(KeyButton);
            }
        }

        /* Setup */

        public class Focus
        {
            /// <summary>
            /// KeyName is the shown label, Type is one of the four category strings, and Index is
            /// the position in that category's name and value lists.
            /// </summary>
            public string KeyName;
            public string Type;
            public int Index;

            public Focus(string keyName, string type, int index)
            {
                KeyName = keyName;
                Type = type;
                Index = index;
            }
        };

        /// <summary>
        /// The key being edited; null until the first key button is clicked. SetCurrentValues and
        /// SetupValueChanger read it without a null check, so editor changes are only meaningful
        /// after a key has been chosen.
        /// </summary>
        private Focus currentFocus;

        /* Setup */

        private void KeyClicked(object sender, ExecuteRoutedEventArgs e)
        {
            Button selectedButton = sender as Button;
            // Works only because Initialize adds each button as a direct item of its ListView.
            System.Windows.Controls.ListView selectedList = selectedButton.Parent as System.Windows.Controls.ListView;

            currentFocus = selectedButton.Tag as Focus;

            // Selects the clicked row so the key being edited stays highlighted while the editors
            // are used.
            selectedList.SelectedIndex = selectedList.Items.IndexOf(selectedButton);

            // Loads the chosen key's brush into the editors; currentFocus must be set first
            // because that method reads it.
            SetupValueChanger();
        }

        /* ValueSetter */

        private bool IsInitializing = false;

        /// <summary>
        /// The three radio buttons are kept exclusive by hand: the checked handler unchecks the
        /// other two and enables only the editors of its own mode.
        /// </summary>
        private void RadioButtonSolidChanged(object sender, EventArgs e)
        {
            // Editors are only switched when this button became checked; when it is unchecked,
            // only the write-back below runs.
            if (RadioButtonSolid.IsChecked == true)
            {
                LinearColorAngle.IsEnabled = false;
                LinearColor1.IsEnabled = false;
                LinearColor2.IsEnabled = false;
                LinearColor3.IsEnabled = false;
                RadialColor1.IsEnabled = false;
                RadialColor2.IsEnabled = false;
                SolidColor.IsEnabled = false;
                RadioButtonLinear.IsChecked = false;
                RadioButtonRadial.IsChecked = false;

                // The solid editor is first disabled with the others and then re-enabled, leaving
                // it as the only active editor.
                SolidColor.IsEnabled = true;
            }

            // Writes the brush of whichever mode is now checked into the key, so switching mode
            // immediately replaces the stored brush with that mode's current preview, which may be
            // null.
            SetCurrentValues();
        }

        /// <summary>
        /// Linear mode enables the three colour editors and the angle box; the solid and radial
        /// editors stay disabled.
        /// </summary>
        private void RadioButtonLinearChanged(object sender, EventArgs e)
        {
            if (RadioButtonLinear.IsChecked == true)
            {
                LinearColorAngle.IsEnabled = false;
                LinearColor1.IsEnabled = false;
                LinearColor2.IsEnabled = false;
                LinearColor3.IsEnabled = false;
                RadialColor1.IsEnabled = false;
                RadialColor2.IsEnabled = false;
                SolidColor.IsEnabled = false;
                RadioButtonSolid.IsChecked = false;
                RadioButtonRadial.IsChecked = false;

                LinearColor1.IsEnabled = true;
                LinearColor2.IsEnabled = true;
                LinearColor3.IsEnabled = true;
                LinearColorAngle.IsEnabled = true;
            }

            SetCurrentValues();
        }

        /// <summary>
        /// Radial mode enables only the two radial colour editors; the radial geometry comes from
        /// the values kept by SetupValueChanger.
        /// </summary>
        private void RadioButtonRadialChanged(object sender, EventArgs e)
        {
            if (RadioButtonRadial.IsChecked == true)
            {
                LinearColorAngle.IsEnabled = false;
                LinearColor1.IsEnabled = false;
                LinearColor2.IsEnabled = false;
                LinearColor3.IsEnabled = false;
                RadialColor1.IsEnabled = false;
                RadialColor2.IsEnabled = false;
                SolidColor.IsEnabled = false;
                RadioButtonLinear.IsChecked = false;
                RadioButtonSolid.IsChecked = false;

                RadialColor1.IsEnabled = true;
                RadialColor2.IsEnabled = true;
            }

            SetCurrentValues();
        }

        private void LinearColorAngleChanged(object sender, EventArgs e)
        {
            double number = 0.0;

            // A user edit of the angle drops the start and end points kept from the loaded brush,
            // so the typed angle sets them from then on.
            if (IsInitializing == false)
                LinearColorPointsLoaded = false;

            // Accepted angles are numbers up to 360, and negative numbers pass. Example: "45" is
            // kept, while "400" or "abc" empties the box, after which the preview reuses the
            // points it already has.
            if (double.TryParse(LinearColorAngle.Text, out number))
            {
                if (number > 360)
                    LinearColorAngle.Text = "";
            }
            else
                LinearColorAngle.Text = "";

            // Runs even when the text was emptied, so the preview and the stored brush follow
            // every change of the box.
            UpdateLinearColorFeedback();
        }

        private void SolidColorChanged(object sender, EventArgs e)
        {
            UpdateSolidColorFeedback();
        }

        private void LinearColorChanged(object sender, EventArgs e)
        {
            UpdateLinearColorFeedback();
        }

        private void RadialColorChanged(object sender, EventArgs e)
        {
            UpdateRadialColorFeedback();
        }

        private void UpdateSolidColorFeedback()
        {
            // An empty colour editor clears the preview, and in solid mode SetCurrentValues then
            // stores null for the key.
            if (SolidColor.Value == null)
                SolidColorCanvas.Background = null;
            else
            {
                SolidColorBrush tempBrush = new SolidColorBrush(SolidColor.Value.Value);
                SolidColorCanvas.Background = tempBrush;
            }

            SetCurrentValues();
        }

        /// <summary>
        /// Gradient stop offsets used to build the linear preview; SetupValueChanger loads them
        /// from the key, and user edits reset them to even spacing.
        /// </summary>
        private double LinearColor1_Offset;
        private double LinearColor2_Offset;
        private double LinearColor3_Offset;

        private double RadialColor1_Offset;
        private double RadialColor2_Offset;

        /// <summary>
        /// Radial geometry and opacity are never edited directly; they hold either the platform
        /// defaults or the values read from the loaded brush.
        /// </summary>
        private double RadialColor_GradientOriginX;
        private double RadialColor_GradientOriginY;
        private double RadialColor_Opacity;
        private double RadialColor_RadiusX;
        private double RadialColor_RadiusY;

        /// <summary>
        /// Start and end points of the linear preview, in the brush's default relative coordinates;
        /// filled from the loaded brush or derived from the typed angle.
        /// </summary>
        private double LinearColor_StartPointX;
        private double LinearColor_StartPointY;
        private double LinearColor_EndPointX;
        private double LinearColor_EndPointY;
        private double LinearColor_Opacity;
        // Set while the start and end points are the ones read from the loaded brush. The angle
        // box then only shows an angle and does not replace them until the user edits it.
        private bool LinearColorPointsLoaded;

        /// <summary>
        /// Builds the linear preview from the checked colour editors. It uses three stops when all
        /// three are checked and two stops when only the first two are; otherwise the preview is
        /// cleared. Checked editors must hold a colour, because .Value.Value on an empty nullable
        /// throws.
        /// </summary>
        private void UpdateLinearColorFeedback()
        {
            // While a key is being loaded, the offsets and opacity read from its brush are kept.
            // After any user edit, opacity goes back to 1.0 and the offsets become evenly spaced.
            if (IsInitializing == false)
            {
                LinearColor_Opacity = 1.0;

                 // Example: with three colours the stops land at 0.0, 0.5 and 1.0; with two
                 // colours at 0.0 and 1.0.
                 if (LinearColor1.IsChecked == true && LinearColor2.IsChecked == true && LinearColor3.IsChecked == true)
                {
                    LinearColor1_Offset = 0.0;
                    LinearColor2_Offset = 0.5;
                    LinearColor3_Offset = 1.0;
                }
                 else if (LinearColor1.IsChecked == true && LinearColor2.IsChecked == true)
                {
                    LinearColor1_Offset = 0.0;
                    LinearColor2_Offset = 1.0;
                }
            }

            if (LinearColor1.IsChecked == true && LinearColor2.IsChecked == true && LinearColor3.IsChecked == true)
            {
                // The temporary brush exists only to get the start and end points WPF derives for
                // that angle; its colours are discarded, so using colours 1 and 2 here has no
                // effect on the result.
                if (LinearColorAngle.Text != "" && !LinearColorPointsLoaded)
                {
                    LinearGradientBrush tempLinear = new LinearGradientBrush(LinearColor1.Value.Value, LinearColor2.Value.Value, double.Parse(LinearColorAngle.Text));
                    LinearColor_StartPointX = tempLinear.StartPoint.X;
                    LinearColor_StartPointY = tempLinear.StartPoint.Y;
                    LinearColor_EndPointX = tempLinear.EndPoint.X;
                    LinearColor_EndPointY = tempLinear.EndPoint.Y;
                }

                // Rounding removes tiny floating-point residue from the angle maths. For example,
                // at 90 degrees the cosine gives a value near 1e-16 for the end point's X, and
                // rounding to 5 places turns it into 0.
                LinearColor_StartPointX = Math.Round(LinearColor_StartPointX, 5);
                LinearColor_StartPointY = Math.Round(LinearColor_StartPointY, 5);
                LinearColor_EndPointX = Math.Round(LinearColor_EndPointX, 5);
                LinearColor_EndPointY = Math.Round(LinearColor_EndPointY, 5);

                /* New Brush 3 */

                LinearGradientBrush brush = new LinearGradientBrush();
                brush.StartPoint = new System.Windows.Point(LinearColor_StartPointX, LinearColor_StartPointY);
                brush.EndPoint = new System.Windows.Point(LinearColor_EndPointX, LinearColor_EndPointY);
                brush.Opacity = LinearColor_Opacity;

                // Stops are added in editor order, so the first editor is always the colour at the
                // lowest offset.
                brush.GradientStops.Add(new GradientStop(LinearColor1.Value.Value, LinearColor1_Offset));
                brush.GradientStops.Add(new GradientStop(LinearColor2.Value.Value, LinearColor2_Offset));
                brush.GradientStops.Add(new GradientStop(LinearColor3.Value.Value, LinearColor3_Offset));

                LinearColorCanvas.Background = brush;
            }
            else if (LinearColor1.IsChecked == true && LinearColor2.IsChecked == true)
            {
                // When the angle box is empty, or the points are still those of the loaded brush,
                // the start and end points kept from the loaded brush or the last valid angle are
                // reused unchanged.
                if (LinearColorAngle.Text != "" && !LinearColorPointsLoaded)
                {
                    // Same angle-to-points derivation as in the three-colour branch.
                    LinearGradientBrush tempLinear = new LinearGradientBrush(LinearColor1.Value.Value, LinearColor2.Value.Value, double.Parse(LinearColorAngle.Text));
                    LinearColor_StartPointX = tempLinear.StartPoint.X;
                    LinearColor_StartPointY = tempLinear.StartPoint.Y;
                    LinearColor_EndPointX = tempLinear.EndPoint.X;
                    LinearColor_EndPointY = tempLinear.EndPoint.Y;
                }

                LinearColor_StartPointX = Math.Round(LinearColor_StartPointX, 5);
                LinearColor_StartPointY = Math.Round(LinearColor_StartPointY, 5);
                LinearColor_EndPointX = Math.Round(LinearColor_EndPointX, 5);
                LinearColor_EndPointY = Math.Round(LinearColor_EndPointY, 5);

                /* New Brush 2 */

                LinearGradientBrush brush = new LinearGradientBrush(LinearColor1.Value.Value, LinearColor2.Value.Value, 0);
                // The brush was created with angle 0 only to get its two stops; its points are
                // replaced here with the kept or derived points.
                brush.StartPoint = new System.Windows.Point(LinearColor_StartPointX, LinearColor_StartPointY);
                brush.EndPoint = new System.Windows.Point(LinearColor_EndPointX, LinearColor_EndPointY);
                brush.Opacity = LinearColor_Opacity;

                // The two-colour constructor creates exactly two stops, so indexes 0 and 1 exist
                // and only their offsets need overwriting.
                brush.GradientStops[0].Offset = LinearColor1_Offset;
                brush.GradientStops[1].Offset = LinearColor2_Offset;

                LinearColorCanvas.Background = brush;
            }
            else
                LinearColorCanvas.Background = null;

            // Writes the preview to the key; this returns early while a key is being loaded.
            SetCurrentValues();
        }

        /// <summary>
        /// The gradient origin, radius, opacity and offsets are the ones read from the loaded
        /// brush, or the platform defaults when the key held no radial brush. Only the two colours
        /// come from the editors.
        /// </summary>
        private void UpdateRadialColorFeedback()
        {
            if (RadialColor1.IsChecked == true && RadialColor2.IsChecked == true)
            {
                // The two-colour constructor gives exactly two stops, which is why the two offset
                // assignments below can index 0 and 1.
                RadialGradientBrush brush = new RadialGradientBrush(RadialColor1.Value.Value, RadialColor2.Value.Value);
                brush.GradientOrigin = new System.Windows.Point(RadialColor_GradientOriginX, RadialColor_GradientOriginY);
                brush.Opacity = RadialColor_Opacity;
                brush.RadiusX = RadialColor_RadiusX;
                brush.RadiusY = RadialColor_RadiusY;

                // Keeps the offsets of the loaded brush, or the defaults, instead of the
                // constructor's own offsets.
                brush.GradientStops[0].Offset = RadialColor1_Offset;
                brush.GradientStops[1].Offset = RadialColor2_Offset;

                RadialColorCanvas.Background = brush;
            }
            else
                RadialColorCanvas.Background = null;

            SetCurrentValues();
        }
        /* Save */

        private void Apply(object sender, EventArgs e)
        {
            // The wait cursor covers the save and reload, which run synchronously on the UI
            // thread.
            System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Wait);

            // Saving must come first, so that the reload below reads the brushes the user just
            // edited.
            WinSkattMain.Instance.ThemeManager.SaveCustomDictionaryToTextFile();
            // Rebuilds the custom dictionary from the file just written, so the application picks
            // up the saved theme.
            WinSkattMain.Instance.ThemeManager.SetupCustomDictionaryFromTextFile();

            StatusTextBlock.Visibility = Visibility.Visible;
            StatusTextBlock.Text = "Done!";

            // Starts the hide timer handled in Update_Rendering, which hides "Done!" once more
            // than 3 seconds have passed after the next rendered frame.
            StatusTextBlock_HideIn = 3.0;

            System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);
        }

        /// <summary>
        /// Writes the current preview brush of the checked mode into the ThemeManager value list at
        /// the focused key's index. The assignment stores the same brush object the canvas shows.
        /// Every editor handler ends here, so this method is the only path by which edits reach the
        /// theme.
        /// </summary>
        private void SetCurrentValues()
        {
            // Without this guard, the editor changes made while loading a key would write partly
            // loaded brushes back into the theme.
            if (IsInitializing)
                return;

            // Stays null if the focused category is not one of the four strings used by
            // Initialize.
            List<object> tempKeyValues = null;

            if (currentFocus.Type == "Ribbon")
                tempKeyValues = WinSkattMain.Instance.ThemeManager.ResourceKeyRibbonValues;
            else if (currentFocus.Type == "Wizard")
                tempKeyValues = WinSkattMain.Instance.ThemeManager.ResourceKeyWizardValues;
            else if (currentFocus.Type == "ExplorerBar")
                tempKeyValues = WinSkattMain.Instance.ThemeManager.ResourceKeyExplorerBarValues;
            else if (currentFocus.Type == "NavigationBar")
                tempKeyValues = WinSkattMain.Instance.ThemeManager.ResourceKeyNavigationBarValues;

            // Only one radio button should be checked at a time; if none is, nothing is written.
            if (RadioButtonLinear.IsChecked == true)
                tempKeyValues[currentFocus.Index] = LinearColorCanvas.Background;
            else if (RadioButtonRadial.IsChecked == true)
                tempKeyValues[currentFocus.Index] = RadialColorCanvas.Background;
            else if (RadioButtonSolid.IsChecked == true)
                tempKeyValues[currentFocus.Index] = SolidColorCanvas.Background;
        }

        /* Setup */

        private void SetupValueChanger()
        {
            // Held true for the whole load, so any change handlers raised by the assignments below
            // neither write back nor reset the loaded offsets, opacity and points.
            IsInitializing = true;

            /* Enable */

            LinearColorAngle.IsEnabled = true;
            // Every editor is enabled first; each branch below then disables the editors that do
            // not belong to the loaded brush's type.
            LinearColor1.IsEnabled = true;
            LinearColor2.IsEnabled = true;
            LinearColor3.IsEnabled = true;
            RadialColor1.IsEnabled = true;
            RadialColor2.IsEnabled = true;
            SolidColor.IsEnabled = true;
            RadioButtonSolid.IsEnabled = true;
            RadioButtonLinear.IsEnabled = true;
            RadioButtonRadial.IsEnabled = true;

            /* Clear */

            RadialColorCanvas.Background = null;
            // Clearing the previews and colours first ensures no value from the previously
            // selected key leaks into this one.
            LinearColorCanvas.Background = null;
            SolidColorCanvas.Background = null;
            LinearColor1.Value = null;
            LinearColor2.Value = null;
            LinearColor3.Value = null;
            RadialColor1.Value = null;
            RadialColor2.Value = null;
            SolidColor.Value = null;

            /* Setup */

            object tempKeyValue = null;

            // Radial values start from the platform defaults, so a key switched to radial gets a
            // visible brush. A loaded radial brush overwrites them below.
            RadialGradientBrush defaultRadial = new RadialGradientBrush(Colors.Black, Colors.White);
            // Offsets come from the default two-colour brush, which gives 0 and 1.
            RadialColor_GradientOriginX = defaultRadial.GradientOrigin.X;
            RadialColor_GradientOriginY = defaultRadial.GradientOrigin.Y;
            RadialColor_Opacity = defaultRadial.Opacity;
            RadialColor_RadiusX = defaultRadial.RadiusX;
            RadialColor_RadiusY = defaultRadial.RadiusY;
            RadialColor1_Offset = defaultRadial.GradientStops[0].Offset;
            RadialColor2_Offset = defaultRadial.GradientStops[1].Offset;
            // Reset here so that an angle derived for a previous key is not treated as loaded;
            // only the linear branch sets it again.
            LinearColorPointsLoaded = false;

            // Reads the key's current value from the list picked by its category, using the index
            // recorded in its Focus tag.
            if (currentFocus.Type == "Ribbon")
                tempKeyValue = WinSkattMain.Instance.ThemeManager.ResourceKeyRibbonValues[currentFocus.Index];
            else if (currentFocus.Type == "Wizard")
                tempKeyValue = WinSkattMain.Instance.ThemeManager.ResourceKeyWizardValues[currentFocus.Index];
            else if (currentFocus.Type == "ExplorerBar")
                tempKeyValue = WinSkattMain.Instance.ThemeManager.ResourceKeyExplorerBarValues[currentFocus.Index];
            else if (currentFocus.Type == "NavigationBar")
                tempKeyValue = WinSkattMain.Instance.ThemeManager.ResourceKeyNavigationBarValues[currentFocus.Index];

            // The branches test the value's runtime type in the same order as IsBrushValid:
            // linear, radial, solid, null, and anything else.
            if (tempKeyValue != null && tempKeyValue is LinearGradientBrush)
            {
                LinearGradientBrush tempBrush = tempKeyValue as LinearGradientBrush;

                SolidColor.IsEnabled = false;
                RadialColor1.IsEnabled = false;
                RadialColor2.IsEnabled = false;
                // Checking the radio button here selects linear mode while IsInitializing is still
                // true, so no write-back happens.
                RadioButtonLinear.IsChecked = true;
                // The third colour starts unchecked for every loaded linear brush.
                LinearColor3.IsChecked = false;

                // Keeping the loaded points and setting the flag below makes the preview reuse
                // them exactly, instead of re-deriving them from the shown angle.
                LinearColor_StartPointX = tempBrush.StartPoint.X;
                LinearColor_StartPointY = tempBrush.StartPoint.Y;
                LinearColor_EndPointX = tempBrush.EndPoint.X;
                LinearColor_EndPointY = tempBrush.EndPoint.Y;
                LinearColor_Opacity = tempBrush.Opacity;
                LinearColorPointsLoaded = true;

                // Two stops fill the first two colour editors with their colours and offsets.
                if (tempBrush.GradientStops.Count == 2)
                {
                    // The angle is measured from the origin to EndPoint against the x axis, so
                    // StartPoint does not enter it. Vector.AngleBetween gives signed degrees. For
                    // example, EndPoint (1,0) shows 0 and EndPoint (0,1) shows 90.
                    Vector v = new Vector(tempBrush.EndPoint.X, tempBrush.EndPoint.Y);
                    double angle = Vector.AngleBetween(new Vector(1, 0), v);

                    LinearColorAngle.Text = angle.ToString();
                    LinearColor1_Offset = tempBrush.GradientStops[0].Offset;
                    LinearColor2_Offset = tempBrush.GradientStops[1].Offset;

                    LinearColor1.Value = tempBrush.GradientStops[0].Color;
                    LinearColor2.Value = tempBrush.GradientStops[1].Color;
                }
                else if (tempBrush.GradientStops.Count == 3)
                {
                    Vector v = new Vector(tempBrush.EndPoint.X, tempBrush.EndPoint.Y);
                    double angle = Vector.AngleBetween(new Vector(1, 0), v);

                    LinearColorAngle.Text = angle.ToString();
                    LinearColor1_Offset = tempBrush.GradientStops[0].Offset;
                    LinearColor2_Offset = tempBrush.GradientStops[1].Offset;
                    LinearColor3_Offset = tempBrush.GradientStops[2].Offset;

                    LinearColor1.Value = tempBrush.GradientStops[0].Color;
                    LinearColor2.Value = tempBrush.GradientStops[1].Color;
                    LinearColor3.Value = tempBrush.GradientStops[2].Color;
                }
                else
                {
                    // Any other stop count reads the first three stops, so it expects at least
                    // three; only those three can be edited.
                    Vector v = new Vector(tempBrush.EndPoint.X, tempBrush.EndPoint.Y);
                    double angle = Vector.AngleBetween(new Vector(1, 0), v);

                    LinearColorAngle.Text = angle.ToString();
                    LinearColor1_Offset = tempBrush.GradientStops[0].Offset;
                    LinearColor2_Offset = tempBrush.GradientStops[1].Offset;
                    LinearColor3_Offset = tempBrush.GradientStops[2].Offset;

                    LinearColor1.Value = tempBrush.GradientStops[0].Color;
                    LinearColor2.Value = tempBrush.GradientStops[1].Color;
                    LinearColor3.Value = tempBrush.GradientStops[2].Color;

                    // The preview shows the full original brush, so the key looks unchanged until
                    // the user edits a colour or the angle.
                    LinearColorCanvas.Background = tempBrush;

                    LinearColor3.IsEnabled = true;

                    // Warns that the key holds more than the editors can change, because an edit
                    // will rebuild the brush from just three stops.
                    QuickMessage.Show("Nyckeln innehåller mer variabler än vad man kan ändra (Linear)", QuickMessage.Image.Warning);
                }
            }
            else if (tempKeyValue != null && tempKeyValue is RadialGradientBrush)
            {
                // The loaded geometry replaces the defaults set above, so a later colour edit
                // keeps the brush's origin, radii and opacity.
                RadialGradientBrush tempBrush = tempKeyValue as RadialGradientBrush;

                SolidColor.IsEnabled = false;
                LinearColor1.IsEnabled = false;
                LinearColor2.IsEnabled = false;
                LinearColor3.IsEnabled = false;
                LinearColorAngle.IsEnabled = false;
                RadioButtonRadial.IsChecked = true;

                RadialColor_GradientOriginX = tempBrush.GradientOrigin.X;
                RadialColor_GradientOriginY = tempBrush.GradientOrigin.Y;
                RadialColor_Opacity = tempBrush.Opacity;
                RadialColor_RadiusX = tempBrush.RadiusX;
                RadialColor_RadiusY = tempBrush.RadiusY;

                // Two stops map directly onto the two radial colour editors.
                if (tempBrush.GradientStops.Count == 2)
                {
                    RadialColor1_Offset = tempBrush.GradientStops[0].Offset;
                    RadialColor2_Offset = tempBrush.GradientStops[1].Offset;

                    RadialColor1.Value = tempBrush.GradientStops[0].Color;
                    RadialColor2.Value = tempBrush.GradientStops[1].Color;
                }
                else
                {
                    RadialColor1_Offset = tempBrush.GradientStops[0].Offset;
                    RadialColor2_Offset = tempBrush.GradientStops[1].Offset;

                    RadialColor1.Value = tempBrush.GradientStops[0].Color;
                    RadialColor2.Value = tempBrush.GradientStops[1].Color;

                    // With more than two stops only the first two are editable; the preview shows
                    // the original brush until a colour changes, and the warning says the key
                    // holds more than can be changed.
                    RadialColorCanvas.Background = tempBrush;

                    QuickMessage.Show("Nyckeln innehåller mer variabler än vad man kan ändra (Radial)", QuickMessage.Image.Warning);
                }
            }
            else if (tempKeyValue != null && tempKeyValue is SolidColorBrush)
            {
                // A solid key enables only the solid editor; setting its colour refreshes the
                // preview through its change handler, if one fires.
                SolidColorBrush tempBrush = tempKeyValue as SolidColorBrush;

                LinearColor1.IsEnabled = false;
                LinearColor2.IsEnabled = false;
                LinearColor3.IsEnabled = false;
                LinearColorAngle.IsEnabled = false;
                RadialColor1.IsEnabled = false;
                RadialColor2.IsEnabled = false;
                RadioButtonSolid.IsChecked = true;

                SolidColor.Value = tempBrush.Color;
            }
            else if (tempKeyValue == null)
            {
                // A key with no value is opened in solid mode with an empty colour, so choosing a
                // colour gives the key a solid brush.
                LinearColor1.IsEnabled = false;
                LinearColor2.IsEnabled = false;
                LinearColor3.IsEnabled = false;
                LinearColorAngle.IsEnabled = false;
                RadialColor1.IsEnabled = false;
                RadialColor2.IsEnabled = false;
                // The radio state of the previously loaded key stays as it was when the value has
                // an unknown type, since that branch only shows a warning.
                RadioButtonSolid.IsChecked = true;

                SolidColor.Value = null;
            }
            else
                QuickMessage.Show("Nyckeln har ett värde av en oidentifierad typ", QuickMessage.Image.Warning);

            // Editing is live again from here: the next change from the user rebuilds the preview
            // and writes it into the focused key.
            IsInitializing = false;
        }
    }
}
