// Stand-in for ActiproSoftware's NavigationBarCommonDictionary (navigation bar theme keys): only the resource keys the program reads, each a
// ComponentResourceKey, so the program can put its own brushes into a theme dictionary under them.
using System.Windows;

namespace ActiproSoftware.Windows.Controls.Navigation.Themes
{
    /// <summary>
    /// Resource keys for navigation bar brushes, built as in the explorer bar keys but on this
    /// type. A name both classes share, such as BackgroundBrushKey, still gives two different keys
    /// here, because the type differs.
    /// </summary>
    public class NavigationBarCommonDictionary : ResourceDictionary
    {
        /// <summary>
        /// Each call makes a fresh key. HeaderAccentBrushKey, for example, gives
        /// ComponentResourceKey(typeof(NavigationBarCommonDictionary), "HeaderAccentBrushKey").
        /// ComponentResourceKey compares its type and ResourceId, so keys from separate calls still
        /// match in a dictionary lookup.
        /// </summary>
        static ComponentResourceKey K([System.Runtime.CompilerServices.CallerMemberName] string name = null) => new ComponentResourceKey(typeof(NavigationBarCommonDictionary), name);

        public static ComponentResourceKey BackgroundBrushKey => K();
        public static ComponentResourceKey BorderBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateHeaderBorderHoverBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateHeaderBorderNormalBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateHeaderForegroundNormalBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateHeaderInnerBackgroundHoverBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateHeaderInnerBackgroundNormalBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateHeaderOuterBackgroundHoverBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateHeaderOuterBackgroundNormalBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateToggleButtonBackgroundHoverBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateToggleButtonBackgroundNormalBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateToggleButtonBackgroundPressedBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateToggleButtonGlyphBorderHoverBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateToggleButtonGlyphBorderNormalBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateToggleButtonGlyphBorderPressedBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateToggleButtonGlyphFillBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateToggleButtonInnerBorderHoverBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateToggleButtonInnerBorderNormalBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateToggleButtonInnerBorderPressedBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateToggleButtonOuterBorderHoverBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateToggleButtonOuterBorderNormalBrushKey => K();
        public static ComponentResourceKey ExpanderAlternateToggleButtonOuterBorderPressedBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderAccentBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderBackgroundHoverBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderBackgroundNormalBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderForegroundNormalBrushKey => K();
        public static ComponentResourceKey HeaderAccentBrushKey => K();
        public static ComponentResourceKey HeaderBackgroundNormalBrushKey => K();
        public static ComponentResourceKey HeaderButtonBackgroundHoverBrushKey => K();
        public static ComponentResourceKey HeaderButtonBackgroundPressedBrushKey => K();
        public static ComponentResourceKey HeaderForegroundNormalBrushKey => K();
        public static ComponentResourceKey MenuBackgroundBrushKey => K();
        public static ComponentResourceKey MinimizedPopupToggleButtonBackgroundHoverBrushKey => K();
        public static ComponentResourceKey MinimizedPopupToggleButtonBackgroundHoverSelectedBrushKey => K();
        public static ComponentResourceKey MinimizedPopupToggleButtonBackgroundNormalBrushKey => K();
        public static ComponentResourceKey MinimizedPopupToggleButtonBackgroundSelectedBrushKey => K();
        public static ComponentResourceKey MinimizedPopupToggleButtonForegroundDisabledBrushKey => K();
        public static ComponentResourceKey MinimizedPopupToggleButtonForegroundNormalBrushKey => K();
        public static ComponentResourceKey PaneHeaderBackgroundHoverBrushKey => K();
        public static ComponentResourceKey PaneHeaderBackgroundHoverSelectedBrushKey => K();
        public static ComponentResourceKey PaneHeaderBackgroundNormalBrushKey => K();
        public static ComponentResourceKey PaneHeaderBackgroundSelectedBrushKey => K();
        public static ComponentResourceKey PaneHeaderForegroundNormalBrushKey => K();
        public static ComponentResourceKey PaneHeaderForegroundSelectedBrushKey => K();
        public static ComponentResourceKey SplitterBackgroundBrushKey => K();
        public static ComponentResourceKey WindowBackgroundBrushKey => K();
    }
}
