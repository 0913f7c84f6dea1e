using ActiproSoftware.Windows.Controls.Ribbon;
using System.Windows.Controls.Primitives;
using RibbonControls = ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace WinSkatt
{
    /// <summary>
    /// WinSkattMainWindow
    /// </summary>
    public partial class WinSkattMainWindow : RibbonWindow
    {
        /// <summary>
        /// This flag is static, so it is shared by every instance of the window rather than
        /// kept per window.
        /// </summary>
        private static bool WorksheetAppearanceInitializing = false;
        /// <summary>
        /// This field and the next one start as null, so any code that reads them must handle the
        /// case where nothing has been stored yet.
        /// </summary>
        private Popup RibbonTab_MouseEnter_LastPopup = null;
        private Ribbon RibbonTab_MouseEnter_LastRibbon = null;
        /// <summary>
        /// Both guide fields start as null and hold at most one instance each at a time.
        /// </summary>
        private WinSkatt.Guides.Ny.GuideNy _wgNy = null;
        private Guides.Oppna.GuideOppna wgOppna = null;
        /// <summary>
        /// Instance flag that starts false, so it only has an effect once some code sets it to
        /// true.
        /// </summary>
        private bool ignore = false;
        /// <summary>
        /// Starts false and stays false until this instance sets it.
        /// </summary>
        private bool mainWindowLoaded = false;
        /// <summary>
        /// The three mouse fields have no initializer, so they start at false and 0.0 for each new
        /// window.
        /// </summary>
        private bool mouseMove;
        private double mousePosY;
        private double mousePosX;

    }
}
