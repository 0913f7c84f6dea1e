// Stand-in for ActiproSoftware's ribbon controls (ActiproSoftware.Windows.Controls.Ribbon.Controls and its
// Primitives and UI namespaces): buttons, popup buttons, menus, groups, tabs and screen tips as the plain WPF
// controls they are closest to.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls
{
    /// <summary>Why a ribbon control's Click is raised.</summary>
    public enum ExecuteReason { User, Closed }

    /// <summary>Arguments of a ribbon control's Click.</summary>
    public class ExecuteRoutedEventArgs : RoutedEventArgs
    {
        public ExecuteRoutedEventArgs(ExecuteReason reason) { Reason = reason; }
        public ExecuteReason Reason { get; }
    }

    static class Parts
    {
        /// <summary>An items panel that lays the items out side by side.</summary>
        public static ItemsPanelTemplate Horizontal()
        {
            var panel = new FrameworkElementFactory(typeof(System.Windows.Controls.StackPanel));
            panel.SetValue(System.Windows.Controls.StackPanel.OrientationProperty, Orientation.Horizontal);
            return new ItemsPanelTemplate(panel);
        }

        /// <summary>What a ribbon control shows: its image (if any) above or beside its label.</summary>
        public static object Make(string label, ImageSource image, bool large)
        {
            if (image == null) return label;
            var panel = new System.Windows.Controls.StackPanel { Orientation = large ? Orientation.Vertical : Orientation.Horizontal };
            panel.Children.Add(new Image { Source = image, Width = large ? 32 : 16, Height = large ? 32 : 16 });
            if (!string.IsNullOrEmpty(label)) panel.Children.Add(new TextBlock { Text = label, Margin = new Thickness(2) });
            return panel;
        }
    }

    /// <summary>A ribbon button: a WPF Button that shows a label and an image.</summary>
    public class Button : System.Windows.Controls.Button
    {
        public static readonly DependencyProperty LabelProperty = DependencyProperty.Register(nameof(Label), typeof(string), typeof(Button), new PropertyMetadata(null, Changed));
        public static readonly DependencyProperty ImageSourceSmallProperty = DependencyProperty.Register(nameof(ImageSourceSmall), typeof(ImageSource), typeof(Button), new PropertyMetadata(null, Changed));
        public static readonly DependencyProperty ImageSourceLargeProperty = DependencyProperty.Register(nameof(ImageSourceLarge), typeof(ImageSource), typeof(Button), new PropertyMetadata(null, Changed));

        public string Label { get => (string)GetValue(LabelProperty); set => SetValue(LabelProperty, value); }
        public ImageSource ImageSourceSmall { get => (ImageSource)GetValue(ImageSourceSmallProperty); set => SetValue(ImageSourceSmallProperty, value); }
        public ImageSource ImageSourceLarge { get => (ImageSource)GetValue(ImageSourceLargeProperty); set => SetValue(ImageSourceLargeProperty, value); }

        static void Changed(DependencyObject d, DependencyPropertyChangedEventArgs e) => ((Button)d).Update();

        /// <summary>The parts of the button's screen tip (the stand-in shows only ToolTip).</summary>
        public object ScreenTipHeader { get; set; }
        public object ScreenTipFooter { get; set; }
        public object ScreenTipDescription { get; set; }

        void Update() => Content = Parts.Make(Label, ImageSourceLarge ?? ImageSourceSmall, ImageSourceLarge != null);

        /// <summary>Raised when the button is clicked or RaiseClickEvent is called.</summary>
        public new event EventHandler<ExecuteRoutedEventArgs> Click;

        protected override void OnClick()
        {
            base.OnClick();
            RaiseClickEvent(new ExecuteRoutedEventArgs(ExecuteReason.User));
        }

        public void RaiseClickEvent(ExecuteRoutedEventArgs e) => Click?.Invoke(this, e);
    }

    /// <summary>A button that opens its PopupContent (usually a Menu) in a popup below it.</summary>
    public class PopupButton : System.Windows.Controls.Button
    {
        readonly Popup popup;
        object popupContent;
        string label;
        ImageSource imageSmall, imageLarge;

        public PopupButton()
        {
            popup = new Popup { PlacementTarget = this, Placement = PlacementMode.Bottom, StaysOpen = false };
            // A click on a control in the popup (a menu item) closes it; a popup button in it opens its own popup.
            popup.AddHandler(ButtonBase.ClickEvent, new RoutedEventHandler((s, e) => { if (!(e.OriginalSource is PopupButton)) popup.IsOpen = false; }));
        }

        public string Label { get => label; set { label = value; Update(); } }
        public ImageSource ImageSourceSmall { get => imageSmall; set { imageSmall = value; Update(); } }
        public ImageSource ImageSourceLarge { get => imageLarge; set { imageLarge = value; Update(); } }

        void Update() => Content = Parts.Make(label, imageLarge ?? imageSmall, imageLarge != null);

        public object PopupContent
        {
            get => popupContent;
            set
            {
                // The content is the button's logical child, as the handlers that go from a menu to its button expect.
                RemoveLogicalChild(popupContent);
                popupContent = value;
                AddLogicalChild(value);
                popup.Child = new Border
                {
                    Background = SystemColors.MenuBrush, BorderBrush = SystemColors.ActiveBorderBrush, BorderThickness = new Thickness(1),
                    Child = new ContentPresenter { Content = value }
                };
            }
        }

        public bool IsPopupOpen { get => popup.IsOpen; set => popup.IsOpen = value; }

        protected override void OnClick()
        {
            base.OnClick();
            IsPopupOpen = !IsPopupOpen;
        }
    }

    /// <summary>A menu of ribbon controls, stacked top to bottom.</summary>
    public class Menu : ItemsControl { }

    /// <summary>A ribbon group: its controls side by side above its label.</summary>
    public class Group : HeaderedItemsControl
    {
        public Group()
        {
            ItemsPanel = Parts.Horizontal();
            var root = new FrameworkElementFactory(typeof(DockPanel));
            var label = new FrameworkElementFactory(typeof(ContentPresenter));
            label.SetValue(ContentPresenter.ContentSourceProperty, "Header");
            label.SetValue(DockPanel.DockProperty, Dock.Bottom);
            label.SetValue(HorizontalAlignmentProperty, HorizontalAlignment.Center);
            root.AppendChild(label);
            root.AppendChild(new FrameworkElementFactory(typeof(ItemsPresenter)));
            Template = new ControlTemplate(typeof(Group)) { VisualTree = root };
        }

        public string Label { get => Header as string; set => Header = value; }

        /// <summary>Whether the group's controls are shown in a popup (when the ribbon is too narrow).</summary>
        public bool IsPopupOpen { get; set; }
    }

    /// <summary>A ribbon tab: a tab item whose content is its groups, side by side.</summary>
    public class Tab : TabItem
    {
        readonly ItemsControl groups = new ItemsControl();

        public Tab()
        {
            groups.ItemsPanel = Parts.Horizontal();
            groups.ItemsSource = Items;
            Content = groups;
        }

        public string Label { get => Header as string; set => Header = value; }

        public System.Collections.ObjectModel.ObservableCollection<Group> Items { get; } = new System.Collections.ObjectModel.ObservableCollection<Group>();

        /// <summary>The tab's groups, shown in the tab or, while the ribbon is minimized, in its popup.</summary>
        internal ItemsControl Groups => groups;

        internal void ShowGroups(bool show) => Content = show ? groups : null;

        /// <summary>Raised when the tab is clicked or RaiseClickEvent is called.</summary>
        public event EventHandler<ExecuteRoutedEventArgs> Click;

        /// <summary>Selects the tab and raises Click.</summary>
        public void RaiseClickEvent(ExecuteRoutedEventArgs e)
        {
            IsSelected = true;
            Click?.Invoke(this, e);
        }
    }

    /// <summary>A separator line between ribbon controls.</summary>
    public class Separator : System.Windows.Controls.Separator { }

    /// <summary>A stack panel of ribbon controls.</summary>
    public class StackPanel : System.Windows.Controls.StackPanel { }

    /// <summary>A ribbon check box.</summary>
    public class CheckBox : System.Windows.Controls.CheckBox { }

    /// <summary>A ribbon context menu.</summary>
    public class ContextMenu : System.Windows.Controls.ContextMenu { }

    /// <summary>A rich tool tip: a bold header above a description.</summary>
    public class ScreenTip : ToolTip
    {
        object header, description;

        public ScreenTip()
        {
            Opened += (s, e) => UI.ScreenTipService.CurrentScreenTip = this;
            Closed += (s, e) => { if (UI.ScreenTipService.CurrentScreenTip == this) UI.ScreenTipService.CurrentScreenTip = null; };
        }

        public object Header { get => header; set { header = value; Update(); } }
        public object Description { get => description; set { description = value; Update(); } }

        /// <summary>The element the tip is shown for.</summary>
        public UIElement OwnerElement => PlacementTarget;

        void Update()
        {
            var panel = new System.Windows.Controls.StackPanel();
            if (header != null) panel.Children.Add(new TextBlock { Text = header.ToString(), FontWeight = FontWeights.Bold });
            if (description != null) panel.Children.Add(description as UIElement ?? new TextBlock { Text = description.ToString(), TextWrapping = TextWrapping.Wrap });
            Content = panel;
        }
    }
}

namespace ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives
{
    /// <summary>The ribbon's application button.</summary>
    public class ApplicationButton : System.Windows.Controls.Button { }

    /// <summary>The panel that lays out a ribbon group's controls.</summary>
    public class GroupPresenter : ItemsControl { }
}

namespace ActiproSoftware.Windows.Controls.Ribbon.UI
{
    using ActiproSoftware.Windows.Controls.Ribbon.Controls;

    /// <summary>
    /// Screen tips set on any element through attached properties: setting a header, description or image
    /// gives a FrameworkElement a ScreenTip as its tool tip.
    /// </summary>
    public static class ScreenTipService
    {
        public static readonly DependencyProperty ScreenTipHeaderProperty = DependencyProperty.RegisterAttached("ScreenTipHeader", typeof(object), typeof(ScreenTipService), new PropertyMetadata(null, Changed));
        public static readonly DependencyProperty ScreenTipDescriptionProperty = DependencyProperty.RegisterAttached("ScreenTipDescription", typeof(object), typeof(ScreenTipService), new PropertyMetadata(null, Changed));
        public static readonly DependencyProperty ScreenTipImageSourceProperty = DependencyProperty.RegisterAttached("ScreenTipImageSource", typeof(object), typeof(ScreenTipService), new PropertyMetadata(null, Changed));

        /// <summary>The screen tip that is open now, or null.</summary>
        public static ScreenTip CurrentScreenTip { get; internal set; }

        public static object GetScreenTipHeader(DependencyObject obj) => obj.GetValue(ScreenTipHeaderProperty);
        public static void SetScreenTipHeader(DependencyObject obj, object value) => obj.SetValue(ScreenTipHeaderProperty, value);
        public static object GetScreenTipDescription(DependencyObject obj) => obj.GetValue(ScreenTipDescriptionProperty);
        public static void SetScreenTipDescription(DependencyObject obj, object value) => obj.SetValue(ScreenTipDescriptionProperty, value);
        public static object GetScreenTipImageSource(DependencyObject obj) => obj.GetValue(ScreenTipImageSourceProperty);
        public static void SetScreenTipImageSource(DependencyObject obj, object value) => obj.SetValue(ScreenTipImageSourceProperty, value);

        static void Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (!(d is FrameworkElement fe)) return;
            object header = GetScreenTipHeader(d), description = GetScreenTipDescription(d);
            fe.ToolTip = header == null && description == null ? null : new ScreenTip { Header = header, Description = description };
        }
    }
}
