/*
 * Setup installs this class as the shared WPFContent instance, so print preparation of a page's
 * canvas goes to WinSkattMain.CCrossOverLineUIElementManager.Setup with a null first argument and
 * true as the last.
 */
namespace CorePrintEngine
{
    using CoreFormModel;
    using System.Windows;
    using System.Windows.Controls;
    using WinSkattMainClass;

    class WinSkattWpfContent : WPFContent
    {
        public static void Setup()
        {
            WPFContent.instance = new WinSkattWpfContent();
        }

        public override void SetupForPrint(Canvas canvas, CoreFormModel.Page page)
        {
            WinSkattMain.CCrossOverLineUIElementManager.Setup(null, canvas, page, true);
        }
    }
}
