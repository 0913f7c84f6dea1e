// Stand-in for ActiproSoftware's ExplorerBarCommonDictionary (explorer bar theme keys): only the resource keys the program reads, each a
// ComponentResourceKey, so the program can put its own brushes into a theme dictionary under them.
using System.Windows;

namespace ActiproSoftware.Windows.Controls.Navigation.Themes
{
    /// <summary>
    /// Resource keys for explorer bar brushes: each property builds a new ComponentResourceKey on
    /// this type whose ResourceId is the property's own name, filled in by CallerMemberName, so
    /// equal type and name give equal keys.
    /// </summary>
    public class ExplorerBarCommonDictionary : ResourceDictionary
    {
        static ComponentResourceKey K([System.Runtime.CompilerServices.CallerMemberName] string name = null) => new ComponentResourceKey(typeof(ExplorerBarCommonDictionary), name);

        public static ComponentResourceKey BackgroundBrushKey => K();
        public static ComponentResourceKey ExpanderBackgroundNormalAlternateBrushKey => K();
        public static ComponentResourceKey ExpanderBackgroundNormalBrushKey => K();
        public static ComponentResourceKey ExpanderBorderNormalAlternateBrushKey => K();
        public static ComponentResourceKey ExpanderBorderNormalBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderBackgroundHoverAlternateBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderBackgroundHoverBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderBackgroundNormalAlternateBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderBackgroundNormalBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderButtonBackgroundNormalAlternateBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderButtonBackgroundNormalBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderButtonBorderNormalAlternateBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderButtonBorderNormalBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderForegroundHoverAlternateBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderForegroundHoverBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderForegroundNormalAlternateBrushKey => K();
        public static ComponentResourceKey ExpanderHeaderForegroundNormalBrushKey => K();
    }
}
