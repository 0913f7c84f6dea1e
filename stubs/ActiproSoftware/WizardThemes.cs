// Stand-in for ActiproSoftware's WizardCommonDictionary (wizard theme keys): only the resource keys the program reads, each a
// ComponentResourceKey, so the program can put its own brushes into a theme dictionary under them.
using System.Windows;

namespace ActiproSoftware.Windows.Controls.Wizard.Themes
{
    public class WizardCommonDictionary : ResourceDictionary
    {
        static ComponentResourceKey K([System.Runtime.CompilerServices.CallerMemberName] string name = null) => new ComponentResourceKey(typeof(WizardCommonDictionary), name);

        public static ComponentResourceKey BackgroundBrushKey => K();
        public static ComponentResourceKey ButtonContainerBackgroundBrushKey => K();
        public static ComponentResourceKey ButtonContainerBorderBrushKey => K();
        public static ComponentResourceKey PageBlankBackgroundBrushKey => K();
        public static ComponentResourceKey PageBlankHeaderBackgroundBrushKey => K();
        public static ComponentResourceKey PageExteriorBackgroundBrushKey => K();
        public static ComponentResourceKey PageExteriorBorderBrushKey => K();
        public static ComponentResourceKey PageExteriorHeaderBackgroundBrushKey => K();
        public static ComponentResourceKey PageInteriorBackgroundBrushKey => K();
        public static ComponentResourceKey PageInteriorBorderBrushKey => K();
        public static ComponentResourceKey PageInteriorHeaderBackgroundBrushKey => K();
    }
}
