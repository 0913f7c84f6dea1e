/*
 * Overrides brush resources in several Actipro theme dictionaries and registers each edited
 * dictionary back under its theme and category names. One static method walks the themes in a
 * fixed order: LunaHomestead Ribbon, Office2007Silver NavigationBar, Office2007Black
 * NavigationBar, then the Office2007Blue NavigationBar, ExplorerBar and Ribbon dictionaries. Only
 * when the application singleton reports RenderingTier 0 does it go on to the Office2007Black
 * NavigationBar, ExplorerBar and Ribbon dictionaries. Every edit removes a key and then adds the
 * new brush under it. The locals dict, brush and the color variables are reused across sections,
 * so colors built early feed later sections, and reordering blocks can change which brush a key
 * ends up with.
 */
using System.Windows;
using System.Windows.Media;
using ActiproSoftware.Windows.Controls.Navigation.Themes;
using ActiproSoftware.Windows.Controls.Ribbon.Themes;
using ActiproSoftware.Windows.Controls.Wizard.Themes;
using ActiproSoftware.Windows.Themes;

namespace WinSkatt
{
    /// <summary>
    /// Interaktionslogik för WinSkattMainWindow.xaml
    /// </summary>
    public partial class WinSkattMainWindow
    {
        /// <summary>
        /// Takes no arguments and returns nothing; its only effects are the dictionary edits and
        /// the Register calls. It reads WinSkattMainClass.WinSkattMain.Instance near the end, so
        /// that instance must be reachable when this runs. If a GetResourceDictionary, Add or
        /// Register call throws, the remaining sections are skipped, and this method does not undo
        /// the edits already made.
        /// </summary>
        public static void RestyleThemes()
        {
            // A single variable holds the dictionary being edited. Each section reassigns it with
            // a fresh GetResourceDictionary call, so every Remove and Add after an assignment
            // targets that theme and category until the next assignment.
            ResourceDictionary dict;

            // Ribbon: LunaHomestead
            dict = ThemeManager.GetResourceDictionary("LunaHomestead", "Ribbon");
            // Remove comes before Add because ResourceDictionary.Add throws when the key is
            // already present, while Remove of a missing key does nothing. The pair therefore
            // works whether or not the theme already defines the key. The same pattern repeats for
            // every key below.
            dict.Remove(RibbonCommonDictionary.WindowBackgroundBrushKey);
            // Fully opaque, since A = 255 is the top of the 0 to 255 alpha range.
            var color = new Color { A = 255, R = 156, G = 166, B = 95 };
            Brush brush = new SolidColorBrush(color);
            dict.Add(RibbonCommonDictionary.WindowBackgroundBrushKey, brush);

            // dict has not been reassigned, so these Wizard and NavigationBar keys go into the
            // same dictionary that was fetched for the LunaHomestead Ribbon category.
            dict.Remove(WizardCommonDictionary.PageExteriorHeaderBackgroundBrushKey);
            // The three-argument LinearGradientBrush takes a start color, an end color and an
            // angle in degrees. At 90 the gradient runs top to bottom, here from olive at the top
            // to white at the bottom.
            brush = new LinearGradientBrush(Colors.Olive, Colors.White, 90);
            dict.Add(WizardCommonDictionary.PageExteriorHeaderBackgroundBrushKey, brush);

            dict.Remove(NavigationBarCommonDictionary.PaneHeaderBackgroundSelectedBrushKey);
            // A separate brush instance with the same olive-to-white gradient is built here. The
            // wizard header and the selected pane header therefore do not share one object.
            brush = new LinearGradientBrush(Colors.Olive, Colors.White, 90);
            dict.Add(NavigationBarCommonDictionary.PaneHeaderBackgroundSelectedBrushKey, brush);

            // Registers the edited dictionary under exactly the theme name and category pair it
            // was fetched with.
            ThemeManager.Register("LunaHomestead", "Ribbon", dict);

            // NavigationBar: Office2007Silver
            dict = ThemeManager.GetResourceDictionary("Office2007Silver", "NavigationBar");
            // Only the selected pane header is restyled for the silver theme. It uses a
            // silver-to-white version of the vertical gradient used for LunaHomestead.
            dict.Remove(NavigationBarCommonDictionary.PaneHeaderBackgroundSelectedBrushKey);
            brush = new LinearGradientBrush(Colors.Silver, Colors.White, 90);
            dict.Add(NavigationBarCommonDictionary.PaneHeaderBackgroundSelectedBrushKey, brush);

            ThemeManager.Register("Office2007Silver", "NavigationBar", dict);

            // NavigationBar: Office2007Blue
            dict = ThemeManager.GetResourceDictionary("Office2007Blue", "NavigationBar");
            // None of these colors is used until the Office2007Blue edits further down. color
            // feeds the window background, the toggle button gradient and the border. color2 feeds
            // the header, ExplorerBar expander header and status bar backgrounds. color3 feeds
            // toolbarTrack and the splitter, color4 the Ribbon group labels, and color5 through
            // color7 the gradients. Alpha 240 makes color slightly translucent, about 94 percent
            // opaque (240 / 255 ≈ 0.94).
            color = new Color { A = 240, R = 62, G = 68, B = 67 };
            var color2 = new Color { A = 255, R = 96, G = 29, B = 3 };
            var color3 = new Color { A = 255, R = 31, G = 32, B = 36 };
            var color4 = new Color { A = 255, R = 28, G = 29, B = 33 };
            var color5 = new Color { A = 255, R = 162, G = 160, B = 165 };
            var color6 = new Color { A = 255, R = 173, G = 168, B = 172 };
            var color7 = new Color { A = 255, R = 204, G = 208, B = 208 };
            // Start and end points at x = 0.5, from y = 0 to y = 1, give a vertical gradient in
            // relative coordinates. With stops at 0.9 and 1, the area before the first stop takes
            // color3, so the top 90 percent is solid color3 and only the bottom tenth blends into
            // color5. This brush later becomes the Office2007Blue NavigationBar background.
            var toolbarTrack = new LinearGradientBrush();
            toolbarTrack.StartPoint = new Point(0.5, 0);
            toolbarTrack.EndPoint = new Point(0.5, 1);
            toolbarTrack.GradientStops.Add(new GradientStop(color3, 0.9));
            toolbarTrack.GradientStops.Add(new GradientStop(color5, 1));

            // NavigationBar: Office2007Black gets a white-to-black background
            dict = ThemeManager.GetResourceDictionary("Office2007Black", "NavigationBar");
            var brush2 = new LinearGradientBrush(Colors.White, Colors.Black, 90);
            // When the RenderingTier check further down passes, this method assigns this key again
            // with solid black. Otherwise this gradient is the final value the method gives it.
            dict.Remove(NavigationBarCommonDictionary.BackgroundBrushKey);
            dict.Add(NavigationBarCommonDictionary.BackgroundBrushKey, brush2);
            ThemeManager.Register("Office2007Black", "NavigationBar", dict);

            // The Office2007Blue NavigationBar dictionary is fetched here and edited with the
            // colors prepared above, starting with toolbarTrack as its background.
            dict = ThemeManager.GetResourceDictionary("Office2007Blue", "NavigationBar");
            dict.Remove(NavigationBarCommonDictionary.BackgroundBrushKey);
            dict.Add(NavigationBarCommonDictionary.BackgroundBrushKey, toolbarTrack);

            dict.Remove(NavigationBarCommonDictionary.WindowBackgroundBrushKey);
            // The window background and, further down, the border both use color, each through its
            // own SolidColorBrush. Both therefore carry the alpha of 240.
            brush = new SolidColorBrush(color);
            dict.Add(NavigationBarCommonDictionary.WindowBackgroundBrushKey, brush);
            dict.Remove(NavigationBarCommonDictionary.MinimizedPopupToggleButtonBackgroundNormalBrushKey);
            // The gradient interpolates alpha as well as the color channels. The minimized popup
            // toggle button therefore goes from the translucent color at the top to opaque white
            // at the bottom.
            brush = new LinearGradientBrush(color, Colors.White, 90);
            dict.Add(NavigationBarCommonDictionary.MinimizedPopupToggleButtonBackgroundNormalBrushKey, brush);
            dict.Remove(NavigationBarCommonDictionary.HeaderBackgroundNormalBrushKey);
            brush = new SolidColorBrush(color2);
            // color2 is reused further down for the ExplorerBar alternate expander headers and the
            // Ribbon status bar items, so those three areas share this color.
            dict.Add(NavigationBarCommonDictionary.HeaderBackgroundNormalBrushKey, brush);
            dict.Remove(NavigationBarCommonDictionary.SplitterBackgroundBrushKey);
            brush = new SolidColorBrush(color3);
            dict.Add(NavigationBarCommonDictionary.SplitterBackgroundBrushKey, brush);
            dict.Remove(NavigationBarCommonDictionary.HeaderForegroundNormalBrushKey);
            // The header, toggle button and pane header foregrounds are all white. Each is a
            // separate brush instance, drawn over the dark header background set just above.
            brush = new SolidColorBrush(Colors.White);
            dict.Add(NavigationBarCommonDictionary.HeaderForegroundNormalBrushKey, brush);
            dict.Remove(NavigationBarCommonDictionary.MinimizedPopupToggleButtonForegroundNormalBrushKey);
            brush = new SolidColorBrush(Colors.White);
            dict.Add(NavigationBarCommonDictionary.MinimizedPopupToggleButtonForegroundNormalBrushKey, brush);
            dict.Remove(NavigationBarCommonDictionary.PaneHeaderBackgroundNormalBrushKey);
            // A transparent brush gives the normal pane header no fill of its own.
            brush = new SolidColorBrush(Colors.Transparent);
            dict.Add(NavigationBarCommonDictionary.PaneHeaderBackgroundNormalBrushKey, brush);
            dict.Remove(NavigationBarCommonDictionary.PaneHeaderForegroundNormalBrushKey);
            brush = new SolidColorBrush(Colors.White);
            dict.Add(NavigationBarCommonDictionary.PaneHeaderForegroundNormalBrushKey, brush);
            dict.Remove(NavigationBarCommonDictionary.BorderBrushKey);
            brush = new SolidColorBrush(color);
            dict.Add(NavigationBarCommonDictionary.BorderBrushKey, brush);

            ThemeManager.Register("Office2007Blue", "NavigationBar", dict);

            // ExplorerBar: Office2007Blue
            dict = ThemeManager.GetResourceDictionary("Office2007Blue", "ExplorerBar");
            // Uses the same color2 as the NavigationBar header background above, but as a new
            // brush instance.
            dict.Remove(ExplorerBarCommonDictionary.ExpanderHeaderBackgroundNormalAlternateBrushKey);
            brush = new SolidColorBrush(color2);
            dict.Add(ExplorerBarCommonDictionary.ExpanderHeaderBackgroundNormalAlternateBrushKey, brush);
            dict.Remove(ExplorerBarCommonDictionary.ExpanderHeaderBackgroundHoverAlternateBrushKey);
            // The same brush instance is added under both the normal and the hover alternate
            // header keys. Those two states resolve to an identical brush.
            dict.Add(ExplorerBarCommonDictionary.ExpanderHeaderBackgroundHoverAlternateBrushKey, brush);
            dict.Remove(ExplorerBarCommonDictionary.ExpanderHeaderButtonBackgroundNormalBrushKey);
            // One transparent brush instance is shared by four keys: button background and button
            // border, each in normal and alternate form. Those keys give the expander header
            // buttons neither a fill nor an outline.
            brush = new SolidColorBrush(Colors.Transparent);
            dict.Add(ExplorerBarCommonDictionary.ExpanderHeaderButtonBackgroundNormalBrushKey, brush);
            dict.Remove(ExplorerBarCommonDictionary.ExpanderHeaderButtonBackgroundNormalAlternateBrushKey);
            dict.Add(ExplorerBarCommonDictionary.ExpanderHeaderButtonBackgroundNormalAlternateBrushKey, brush);
            dict.Remove(ExplorerBarCommonDictionary.ExpanderHeaderButtonBorderNormalBrushKey);
            dict.Add(ExplorerBarCommonDictionary.ExpanderHeaderButtonBorderNormalBrushKey, brush);
            dict.Remove(ExplorerBarCommonDictionary.ExpanderHeaderButtonBorderNormalAlternateBrushKey);
            dict.Add(ExplorerBarCommonDictionary.ExpanderHeaderButtonBorderNormalAlternateBrushKey, brush);
            dict.Remove(ExplorerBarCommonDictionary.ExpanderBackgroundNormalAlternateBrushKey);
            // One color6-to-color7 top-to-bottom gradient is shared by the alternate expander
            // background and its border.
            brush = new LinearGradientBrush(color6, color7, 90);
            dict.Add(ExplorerBarCommonDictionary.ExpanderBackgroundNormalAlternateBrushKey, brush);
            dict.Remove(ExplorerBarCommonDictionary.ExpanderBorderNormalAlternateBrushKey);
            dict.Add(ExplorerBarCommonDictionary.ExpanderBorderNormalAlternateBrushKey, brush);

            ThemeManager.Register("Office2007Blue", "ExplorerBar", dict);

            // Ribbon: Office2007Blue
            dict = ThemeManager.GetResourceDictionary("Office2007Blue", "Ribbon");
            // A color2 brush is shared by the status bar item background and its alternate. This
            // matches the NavigationBar and ExplorerBar header backgrounds set above.
            dict.Remove(RibbonCommonDictionary.StatusBarItemBackgroundBrushKey);
            brush = new SolidColorBrush(color2);
            dict.Add(RibbonCommonDictionary.StatusBarItemBackgroundBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.StatusBarItemBackgroundAlternateBrushKey);
            dict.Add(RibbonCommonDictionary.StatusBarItemBackgroundAlternateBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.GroupLabelForegroundBrushKey);
            brush = new SolidColorBrush(Colors.White);
            dict.Add(RibbonCommonDictionary.GroupLabelForegroundBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.GroupLabelBackgroundNormalBrushKey);
            brush = new SolidColorBrush(color4);
            dict.Add(RibbonCommonDictionary.GroupLabelBackgroundNormalBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.GroupLabelBackgroundHoverBrushKey);
            // A second color4 brush, separate from the one just added for the normal group label,
            // is added under three keys. These are the hover group label background, the ribbon
            // background and the selected tab foreground.
            brush = new SolidColorBrush(color4);
            dict.Add(RibbonCommonDictionary.GroupLabelBackgroundHoverBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.RibbonBackgroundBrushKey);
            dict.Add(RibbonCommonDictionary.RibbonBackgroundBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.TabForegroundSelectedBrushKey);
            // The selected tab text resolves to the same object as the ribbon background, so both
            // render in color4.
            dict.Add(RibbonCommonDictionary.TabForegroundSelectedBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.TabForegroundHoverBrushKey);
            brush = new SolidColorBrush(Colors.White);
            dict.Add(RibbonCommonDictionary.TabForegroundHoverBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.TabContentBackgroundBrushKey);
            // One color6-to-color7 gradient instance is shared by eight keys. They are the tab
            // content background, its outer and inner borders, the tab separator, and the selected
            // tab background, outer border, bottom background and inner border.
            brush = new LinearGradientBrush(color6, color7, 90);
            dict.Add(RibbonCommonDictionary.TabContentBackgroundBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.TabContentOuterBorderBrushKey);
            dict.Add(RibbonCommonDictionary.TabContentOuterBorderBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.TabContentInnerBorderBrushKey);
            dict.Add(RibbonCommonDictionary.TabContentInnerBorderBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.TabSeparatorBrushKey);
            dict.Add(RibbonCommonDictionary.TabSeparatorBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.TabBackgroundSelectedBrushKey);
            dict.Add(RibbonCommonDictionary.TabBackgroundSelectedBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.TabOuterBorderSelectedBrushKey);
            dict.Add(RibbonCommonDictionary.TabOuterBorderSelectedBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.TabBackgroundSelectedBottomBrushKey);
            dict.Add(RibbonCommonDictionary.TabBackgroundSelectedBottomBrushKey, brush);
            dict.Remove(RibbonCommonDictionary.TabInnerBorderSelectedBrushKey);
            dict.Add(RibbonCommonDictionary.TabInnerBorderSelectedBrushKey, brush);

            // This is the last Office2007Blue registration; everything after this touches only
            // Office2007Black.
            ThemeManager.Register("Office2007Blue", "Ribbon", dict);

            // The block runs only when RenderingTier on the WinSkattMain singleton equals 0. For
            // any other value, the only Office2007Black change this method makes is the
            // NavigationBar gradient background above.
            if (WinSkattMainClass.WinSkattMain.Instance.RenderingTier == 0)
            {
                // NavigationBar: Office2007Black
                dict = ThemeManager.GetResourceDictionary("Office2007Black", "NavigationBar");
                // Three shared solid brushes are built here. brushDark2 (black) serves the
                // NavigationBar background, header and splitter and the ExplorerBar alternate
                // header backgrounds. brushD (light gray) serves the window and toggle button
                // backgrounds. brushDark (dark gray) serves the Ribbon group label backgrounds
                // further down.
                Brush brushD = new SolidColorBrush(Colors.LightGray);
                Brush brushDark = new SolidColorBrush(Colors.DarkGray);
                Brush brushDark2 = new SolidColorBrush(Colors.Black);
                dict.Remove(NavigationBarCommonDictionary.BackgroundBrushKey);
                // Replaces whatever BackgroundBrushKey entry this dictionary holds with solid
                // black. This includes the white-to-black gradient if the fetch returns the
                // dictionary registered earlier.
                dict.Add(NavigationBarCommonDictionary.BackgroundBrushKey, brushDark2);
                dict.Remove(NavigationBarCommonDictionary.WindowBackgroundBrushKey);
                dict.Add(NavigationBarCommonDictionary.WindowBackgroundBrushKey, brushD);
                dict.Remove(NavigationBarCommonDictionary.MinimizedPopupToggleButtonBackgroundNormalBrushKey);
                dict.Add(NavigationBarCommonDictionary.MinimizedPopupToggleButtonBackgroundNormalBrushKey, brushD);
                dict.Remove(NavigationBarCommonDictionary.HeaderBackgroundNormalBrushKey);
                dict.Add(NavigationBarCommonDictionary.HeaderBackgroundNormalBrushKey, brushDark2);
                dict.Remove(NavigationBarCommonDictionary.SplitterBackgroundBrushKey);
                dict.Add(NavigationBarCommonDictionary.SplitterBackgroundBrushKey, brushDark2);
                dict.Remove(NavigationBarCommonDictionary.HeaderForegroundNormalBrushKey);
                brush = new SolidColorBrush(Colors.White);
                dict.Add(NavigationBarCommonDictionary.HeaderForegroundNormalBrushKey, brush);
                dict.Remove(NavigationBarCommonDictionary.MinimizedPopupToggleButtonForegroundNormalBrushKey);
                // Toggle button text is dark gray, unlike the white header and pane header
                // foregrounds on either side of it.
                brush = new SolidColorBrush(Colors.DarkGray);
                dict.Add(NavigationBarCommonDictionary.MinimizedPopupToggleButtonForegroundNormalBrushKey, brush);
                dict.Remove(NavigationBarCommonDictionary.PaneHeaderBackgroundNormalBrushKey);
                brush = new SolidColorBrush(Colors.Transparent);
                dict.Add(NavigationBarCommonDictionary.PaneHeaderBackgroundNormalBrushKey, brush);
                dict.Remove(NavigationBarCommonDictionary.PaneHeaderForegroundNormalBrushKey);
                brush = new SolidColorBrush(Colors.White);
                dict.Add(NavigationBarCommonDictionary.PaneHeaderForegroundNormalBrushKey, brush);
                ThemeManager.Register("Office2007Black", "NavigationBar", dict);

                // ExplorerBar: Office2007Black
                dict = ThemeManager.GetResourceDictionary("Office2007Black", "ExplorerBar");
                // Follows the Office2007Blue ExplorerBar edits, but uses black for the alternate
                // headers. Unlike that block, it leaves the alternate expander background and
                // border as the theme has them.
                dict.Remove(ExplorerBarCommonDictionary.ExpanderHeaderBackgroundNormalAlternateBrushKey);
                dict.Add(ExplorerBarCommonDictionary.ExpanderHeaderBackgroundNormalAlternateBrushKey, brushDark2);
                dict.Remove(ExplorerBarCommonDictionary.ExpanderHeaderBackgroundHoverAlternateBrushKey);
                dict.Add(ExplorerBarCommonDictionary.ExpanderHeaderBackgroundHoverAlternateBrushKey, brushDark2);
                dict.Remove(ExplorerBarCommonDictionary.ExpanderHeaderButtonBackgroundNormalBrushKey);
                // One transparent brush instance is again shared by the four button background and
                // border keys.
                brush = new SolidColorBrush(Colors.Transparent);
                dict.Add(ExplorerBarCommonDictionary.ExpanderHeaderButtonBackgroundNormalBrushKey, brush);
                dict.Remove(ExplorerBarCommonDictionary.ExpanderHeaderButtonBackgroundNormalAlternateBrushKey);
                dict.Add(ExplorerBarCommonDictionary.ExpanderHeaderButtonBackgroundNormalAlternateBrushKey, brush);
                dict.Remove(ExplorerBarCommonDictionary.ExpanderHeaderButtonBorderNormalBrushKey);
                dict.Add(ExplorerBarCommonDictionary.ExpanderHeaderButtonBorderNormalBrushKey, brush);
                dict.Remove(ExplorerBarCommonDictionary.ExpanderHeaderButtonBorderNormalAlternateBrushKey);
                dict.Add(ExplorerBarCommonDictionary.ExpanderHeaderButtonBorderNormalAlternateBrushKey, brush);
                ThemeManager.Register("Office2007Black", "ExplorerBar", dict);

                // Ribbon: Office2007Black
                dict = ThemeManager.GetResourceDictionary("Office2007Black", "Ribbon");
                dict.Remove(RibbonCommonDictionary.WindowWorkspaceBackgroundBrushKey);
                brush = new SolidColorBrush(Colors.DarkRed);
                // The window workspace background key gets solid dark red; this key is set only
                // for Office2007Black.
                dict.Add(RibbonCommonDictionary.WindowWorkspaceBackgroundBrushKey, brush);
                // color is overwritten with an opaque dark gray (55, 55, 55). This works only
                // because every use of the earlier translucent value lies in the Office2007Blue
                // sections above; moving this assignment earlier would change those brushes.
                color = new Color { A = 255, R = 55, G = 55, B = 55 };
                dict.Remove(RibbonCommonDictionary.StatusBarItemBackgroundBrushKey);
                brush = new SolidColorBrush(color);
                // The dark gray brush is shared by the status bar item background and its
                // alternate.
                dict.Add(RibbonCommonDictionary.StatusBarItemBackgroundBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.StatusBarItemBackgroundAlternateBrushKey);
                dict.Add(RibbonCommonDictionary.StatusBarItemBackgroundAlternateBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.GroupLabelForegroundBrushKey);
                brush = new SolidColorBrush(Colors.White);
                dict.Add(RibbonCommonDictionary.GroupLabelForegroundBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.GroupLabelBackgroundNormalBrushKey);
                // brushDark, built before the NavigationBar edits, is reused here, so the normal
                // and hover group label backgrounds share one dark gray instance.
                dict.Add(RibbonCommonDictionary.GroupLabelBackgroundNormalBrushKey, brushDark);
                dict.Remove(RibbonCommonDictionary.GroupLabelBackgroundHoverBrushKey);
                dict.Add(RibbonCommonDictionary.GroupLabelBackgroundHoverBrushKey, brushDark);
                dict.Remove(RibbonCommonDictionary.RibbonBackgroundBrushKey);
                brush = new SolidColorBrush(Colors.Black);
                // The ribbon background and the selected tab foreground are both black, through
                // separate brush instances.
                dict.Add(RibbonCommonDictionary.RibbonBackgroundBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.TabForegroundSelectedBrushKey);
                brush = new SolidColorBrush(Colors.Black);
                dict.Add(RibbonCommonDictionary.TabForegroundSelectedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.TabForegroundHoverBrushKey);
                brush = new SolidColorBrush(Colors.White);
                dict.Add(RibbonCommonDictionary.TabForegroundHoverBrushKey, brush);
                var lightBlue = new Color { A = 255, R = 228, G = 233, B = 241 };
                // This single opaque brush is added under 54 keys from here to the end of the
                // section. They cover large and small control backgrounds and borders for hover,
                // pressed, selected, popup and disabled states, plus the button group, the right
                // arrow, screen tips, tab backgrounds and content, window inner borders and the
                // title bar. Any change to this one object would show under all of them.
                brush = new SolidColorBrush(lightBlue);
                dict.Remove(RibbonCommonDictionary.RibbonControlLargeBackgroundHoverBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlLargeBackgroundHoverBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.ButtonGroupBackgroundBrushKey);
                dict.Add(RibbonCommonDictionary.ButtonGroupBackgroundBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.ButtonGroupBorderBrushKey);
                dict.Add(RibbonCommonDictionary.ButtonGroupBorderBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlInnerBorderHoverBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlInnerBorderHoverBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlInnerBorderHoverSelectedBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlInnerBorderHoverSelectedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlInnerBorderPopupOpenBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlInnerBorderPopupOpenBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlInnerBorderPressedBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlInnerBorderPressedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlInnerBorderSelectedBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlInnerBorderSelectedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlLargeBackgroundDisabledBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlLargeBackgroundDisabledBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlLargeBackgroundHoverSelectedBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlLargeBackgroundHoverSelectedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlLargeBackgroundPopupOpenBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlLargeBackgroundPopupOpenBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlLargeBackgroundSelectedBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlLargeBackgroundSelectedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlLargeBackgroundSemiHoverBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlLargeBackgroundSemiHoverBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlLargeRadialBackgroundPopupOpenBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlLargeRadialBackgroundPopupOpenBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlLargeRadialBackgroundPressedBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlLargeRadialBackgroundPressedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlOuterBorderDisabledBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlOuterBorderDisabledBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlOuterBorderHoverBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlOuterBorderHoverBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlOuterBorderHoverSelectedBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlOuterBorderHoverSelectedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlOuterBorderPopupOpenBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlOuterBorderPopupOpenBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlOuterBorderPressedBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlOuterBorderPressedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlOuterBorderSelectedBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlOuterBorderSelectedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlRightArrowBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlRightArrowBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.ScreenTipBackgroundBrushKey);
                dict.Add(RibbonCommonDictionary.ScreenTipBackgroundBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.TabBackgroundFocusedBrushKey);
                dict.Add(RibbonCommonDictionary.TabBackgroundFocusedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.TabBackgroundHighlightAlternateHoverBrushKey);
                dict.Add(RibbonCommonDictionary.TabBackgroundHighlightAlternateHoverBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.TabBackgroundHighlightHoverBrushKey);
                dict.Add(RibbonCommonDictionary.TabBackgroundHighlightHoverBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.TabBackgroundHoverBrushKey);
                dict.Add(RibbonCommonDictionary.TabBackgroundHoverBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.TabBackgroundSelectedBrushKey);
                // The selected tab background is light blue here, while the selected tab
                // foreground set above is black.
                dict.Add(RibbonCommonDictionary.TabBackgroundSelectedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.TabContentBackgroundBrushKey);
                dict.Add(RibbonCommonDictionary.TabContentBackgroundBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.TabContentInnerBorderBrushKey);
                dict.Add(RibbonCommonDictionary.TabContentInnerBorderBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.TabContentOuterBorderBrushKey);
                dict.Add(RibbonCommonDictionary.TabContentOuterBorderBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.TabSeparatorBrushKey);
                dict.Add(RibbonCommonDictionary.TabSeparatorBrushKey, brush);
                // The active and inactive window inner borders all resolve to the same brush, so
                // these keys give no visual difference between the two states.
                dict.Remove(RibbonCommonDictionary.WindowInnerLeftBorderActiveBrushKey);
                dict.Add(RibbonCommonDictionary.WindowInnerLeftBorderActiveBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.WindowInnerLeftBorderInactiveBrushKey);
                dict.Add(RibbonCommonDictionary.WindowInnerLeftBorderInactiveBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.WindowInnerRightBorderActiveBrushKey);
                dict.Add(RibbonCommonDictionary.WindowInnerRightBorderActiveBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.WindowInnerRightBorderInactiveBrushKey);
                dict.Add(RibbonCommonDictionary.WindowInnerRightBorderInactiveBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.WindowInnerTopBorderActiveBrushKey);
                dict.Add(RibbonCommonDictionary.WindowInnerTopBorderActiveBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.WindowInnerTopBorderInactiveBrushKey);
                dict.Add(RibbonCommonDictionary.WindowInnerTopBorderInactiveBrushKey, brush);
                // The title bar background and its button backgrounds, active and inactive, hover
                // and pressed, all resolve to the same light-blue brush.
                dict.Remove(RibbonCommonDictionary.WindowTitleBarBackgroundActiveBrushKey);
                dict.Add(RibbonCommonDictionary.WindowTitleBarBackgroundActiveBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.WindowTitleBarBackgroundInactiveBrushKey);
                dict.Add(RibbonCommonDictionary.WindowTitleBarBackgroundInactiveBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActiveHoverBrushKey);
                dict.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActiveHoverBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActiveHoverHighlightBrushKey);
                dict.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActiveHoverHighlightBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActivePressedBrushKey);
                dict.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActivePressedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActivePressedHighlightBrushKey);
                dict.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActivePressedHighlightBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.WindowTitleBarInnerBorderActiveBrushKey);
                dict.Add(RibbonCommonDictionary.WindowTitleBarInnerBorderActiveBrushKey, brush);
                // The small-control keys below mirror the large-control keys set above and receive
                // the same brush.
                dict.Remove(RibbonCommonDictionary.RibbonControlSmallBackgroundDisabledBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundDisabledBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlSmallBackgroundHoverBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundHoverBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlSmallBackgroundHoverSelectedBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundHoverSelectedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlSmallBackgroundPopupOpenBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundPopupOpenBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlSmallBackgroundPressedBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundPressedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlSmallBackgroundSelectedBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundSelectedBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlSmallBackgroundSemiHoverBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundSemiHoverBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlSmallRadialBackgroundPopupOpenBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlSmallRadialBackgroundPopupOpenBrushKey, brush);
                dict.Remove(RibbonCommonDictionary.RibbonControlSmallRadialBackgroundPressedBrushKey);
                dict.Add(RibbonCommonDictionary.RibbonControlSmallRadialBackgroundPressedBrushKey, brush);
                // This is the final registration; the method changes no dictionary after it.
                ThemeManager.Register("Office2007Black", "Ribbon", dict);
            }
        }
    }
}
