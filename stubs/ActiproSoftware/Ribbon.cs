// Stand-in for ActiproSoftware's Ribbon and RibbonWindow (ActiproSoftware.Windows.Controls.Ribbon): a ribbon is a
// tab control whose tabs hold groups of buttons, a ribbon window a plain WPF Window.
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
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
    /// A tab control of ribbon tabs. Minimized, it shows only the tab headers. The stand-in has no application
    /// button, so ApplicationButtonMouseDoubleClick is never raised.
    /// </summary>
    public class Ribbon : TabControl
    {
        bool isMinimized;

        public Ribbon()
        {
            ItemsSource = Tabs;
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
                foreach (var tab in Tabs)
                    tab.ShowGroups(!value);
                IsMinimizedChanged?.Invoke(this, new ActiproSoftware.Windows.BooleanPropertyChangedRoutedEventArgs(!value, value));
            }
        }

        public event EventHandler<ActiproSoftware.Windows.BooleanPropertyChangedRoutedEventArgs> IsMinimizedChanged;

        public event EventHandler<ActiproSoftware.Windows.CancelRoutedEventArgs> ApplicationButtonMouseDoubleClick;
    }
}
