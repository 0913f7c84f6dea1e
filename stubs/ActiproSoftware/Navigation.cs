// Stand-in for ActiproSoftware's navigation bar (ActiproSoftware.Windows.Controls.Navigation): a tab control whose
// panes are tab items with their headers at the bottom, like an Outlook navigation bar.
using System.Windows.Controls;

namespace ActiproSoftware.Windows.Controls.Navigation
{
    public class NavigationBar : TabControl
    {
        bool isMinimized;

        public NavigationBar() { TabStripPlacement = Dock.Bottom; }

        /// <summary>Minimized, the bar shows only the pane headers.</summary>
        public bool IsMinimized
        {
            get => isMinimized;
            set
            {
                isMinimized = value;
                foreach (var item in Items)
                    if (item is NavigationPane pane && pane.Content is System.Windows.UIElement content)
                        content.Visibility = value ? System.Windows.Visibility.Collapsed : System.Windows.Visibility.Visible;
            }
        }

        /// <summary>Whether a minimized bar may show the selected pane in a popup.</summary>
        public bool IsPopupEnabled { get; set; }

        public string Title { get; set; }
    }

    /// <summary>A pane of a navigation bar: a header and its content.</summary>
    public class NavigationPane : TabItem { }
}
