// Stand-in for ActiproSoftware's Ribbon and RibbonWindow (ActiproSoftware.Windows.Controls.Ribbon): a ribbon is a
// tab control whose tabs hold groups of buttons, a ribbon window a plain WPF Window.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;

namespace ActiproSoftware.Windows.Controls.Ribbon
{
    /// <summary>A window that hosts a ribbon: a plain WPF Window. ApplicationName is shown as its title.</summary>
    public class RibbonWindow : Window
    {
        public string ApplicationName { get => Title; set => Title = value; }
    }

    /// <summary>Mouse helpers of the ribbon.</summary>
    public static class MouseUtilities
    {
        /// <summary>The mouse position relative to the element.</summary>
        public static Point GetMousePosition(IInputElement relativeTo) => System.Windows.Input.Mouse.GetPosition(relativeTo);
    }

    /// <summary>
    /// A tab control of ribbon tabs, which are its logical children. Minimized, it shows only the tab headers, and
    /// the selected tab's groups in its template part PART_MinimizedPopup. The stand-in has no application button,
    /// so ApplicationButtonMouseDoubleClick is never raised.
    /// </summary>
    public class Ribbon : TabControl
    {
        bool isMinimized;
        readonly ContentControl minimizedContent = new ContentControl();

        public Ribbon()
        {
            Tabs.CollectionChanged += (s, e) => { Items.Clear(); foreach (var tab in Tabs) Items.Add(tab); };
            var root = new FrameworkElementFactory(typeof(DockPanel));
            var headers = new FrameworkElementFactory(typeof(TabPanel));
            headers.SetValue(Panel.IsItemsHostProperty, true);
            headers.SetValue(DockPanel.DockProperty, Dock.Top);
            var popup = new FrameworkElementFactory(typeof(Popup), "PART_MinimizedPopup");
            popup.SetValue(Popup.PlacementProperty, PlacementMode.Bottom);
            var content = new FrameworkElementFactory(typeof(ContentPresenter), "PART_SelectedContentHost");
            content.SetValue(ContentPresenter.ContentSourceProperty, "SelectedContent");
            root.AppendChild(headers);
            root.AppendChild(popup);
            root.AppendChild(content);
            Template = new ControlTemplate(typeof(Ribbon)) { VisualTree = root };
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            ((Popup)GetTemplateChild("PART_MinimizedPopup")).Child = minimizedContent;
        }

        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
            if (isMinimized) minimizedContent.Content = SelectedTab?.Groups;
        }

        public ObservableCollection<Tab> Tabs { get; } = new ObservableCollection<Tab>();

        public Tab SelectedTab
        {
            get => SelectedItem as Tab;
            set => SelectedItem = value;
        }

        public bool IsMinimized
        {
            get => isMinimized;
            set
            {
                if (isMinimized == value) return;
                isMinimized = value;
                minimizedContent.Content = null;
                foreach (var tab in Tabs)
                    tab.ShowGroups(!value);
                if (value) minimizedContent.Content = SelectedTab?.Groups;
                IsMinimizedChanged?.Invoke(this, new ActiproSoftware.Windows.BooleanPropertyChangedRoutedEventArgs(!value, value));
            }
        }

        public event EventHandler<ActiproSoftware.Windows.BooleanPropertyChangedRoutedEventArgs> IsMinimizedChanged;

        public event EventHandler<ActiproSoftware.Windows.CancelRoutedEventArgs> ApplicationButtonMouseDoubleClick;
    }
}
