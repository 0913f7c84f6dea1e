// Stand-in for ActiproSoftware's wizard (ActiproSoftware.Windows.Controls.Wizard): pages shown one at a time under
// their caption (the shown page takes the focus), stepped through with Back / Next / Finish / Cancel buttons or the GoToPage command.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Threading;

namespace ActiproSoftware.Windows.Controls.Wizard
{
    [Flags]
    public enum WizardPageSelectionFlags { None = 0, ForwardProgress = 1, BackwardProgress = 2, NextPageCommand = 4, PreviousPageCommand = 8, GoToPageCommand = 16 }

    public enum WizardPageType { Interior, Exterior }

    /// <summary>Arguments of a page change; setting Handled in Selecting or Unselecting stops the change.</summary>
    public class WizardSelectedPageChangeEventArgs : RoutedEventArgs
    {
        public WizardSelectedPageChangeEventArgs(WizardPage oldPage, WizardPage newPage, WizardPageSelectionFlags flags)
        {
            OldSelectedPage = oldPage; NewSelectedPage = newPage; SelectionFlags = flags;
        }

        public WizardPage OldSelectedPage { get; }
        public WizardPage NewSelectedPage { get; }
        public WizardPageSelectionFlags SelectionFlags { get; }
    }

    public static class WizardCommands
    {
        /// <summary>Shows the page given as parameter: a WizardPage or the name of one.</summary>
        public static RoutedCommand GoToPage { get; } = new RoutedCommand("GoToPage", typeof(WizardCommands));
    }

    /// <summary>A button on a wizard page that carries a title.</summary>
    public class CommandButton : Button
    {
        string title;

        public string Title { get => title; set { title = value; if (Content == null) Content = value; } }
    }

    /// <summary>One page of a wizard. The button settings left null follow the wizard's.</summary>
    public class WizardPage : ContentControl
    {
        /// <summary>The page Next goes to: a WizardPage or the name of one; null goes to the following page.</summary>
        public static readonly DependencyProperty NextPageProperty = DependencyProperty.Register("NextPage", typeof(object), typeof(WizardPage));

        bool? backVisible, backEnabled, nextVisible, nextEnabled, finishVisible, finishEnabled;

        internal Wizard Owner;

        public object NextPage { get => GetValue(NextPageProperty); set => SetValue(NextPageProperty, value); }
        /// <summary>
        /// Caption and Description are plain properties here, not dependency properties as in the
        /// library, so no binding or style setter can target them; the wizard copies them into its
        /// header only when the page is selected, so a later change does not show.
        /// </summary>
        public string Caption { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// PageType is only stored here and nothing in this stub reads it, so an exterior page gets
        /// the same caption-and-description header and layout as an interior one, and there is no
        /// Blank value; the library's wizard lays out exterior and blank pages differently from
        /// interior ones.
        /// </summary>
        public WizardPageType PageType { get; set; }

        public bool? BackButtonVisible { get => backVisible; set { backVisible = value; Owner?.UpdateButtons(); } }
        public bool? BackButtonEnabled { get => backEnabled; set { backEnabled = value; Owner?.UpdateButtons(); } }
        public bool? NextButtonVisible { get => nextVisible; set { nextVisible = value; Owner?.UpdateButtons(); } }
        public bool? NextButtonEnabled { get => nextEnabled; set { nextEnabled = value; Owner?.UpdateButtons(); } }
        public bool? FinishButtonVisible { get => finishVisible; set { finishVisible = value; Owner?.UpdateButtons(); } }
        public bool? FinishButtonEnabled { get => finishEnabled; set { finishEnabled = value; Owner?.UpdateButtons(); } }

        public event EventHandler<WizardSelectedPageChangeEventArgs> Selecting;
        public event EventHandler<WizardSelectedPageChangeEventArgs> Unselecting;
        public event EventHandler<WizardSelectedPageChangeEventArgs> Unselected;
        public event EventHandler<WizardSelectedPageChangeEventArgs> Finish;
        public event RoutedEventHandler Cancel;

        internal void OnSelecting(WizardSelectedPageChangeEventArgs e) => Selecting?.Invoke(this, e);
        internal void OnUnselecting(WizardSelectedPageChangeEventArgs e) => Unselecting?.Invoke(this, e);
        internal void OnUnselected(WizardSelectedPageChangeEventArgs e) => Unselected?.Invoke(this, e);
        internal void OnFinish(WizardSelectedPageChangeEventArgs e) => Finish?.Invoke(this, e);
        internal void OnCancel(RoutedEventArgs e) => Cancel?.Invoke(this, e);
    }

    /// <summary>The row of wizard buttons.</summary>
    public class WizardButtonContainer : StackPanel
    {
        public WizardButtonContainer()
        {
            Orientation = Orientation.Horizontal;
            HorizontalAlignment = HorizontalAlignment.Right;
            foreach (var b in new[] { BackButton, NextButton, FinishButton, CancelButton })
            {
                b.MinWidth = 80; b.Margin = new Thickness(4);
                Children.Add(b);
            }
        }

        public Button BackButton { get; } = new Button { Content = "< Föregående" };
        public Button NextButton { get; } = new Button { Content = "Nästa >" };
        public Button FinishButton { get; } = new Button { Content = "Slutför" };
        public Button CancelButton { get; } = new Button { Content = "Avbryt", IsCancel = true };
    }

    /// <summary>Wizard: its pages (the XAML children) shown one at a time, the first one first.</summary>
    [ContentProperty("Items")]
    public class Wizard : ContentControl
    {
        readonly TextBlock caption = new TextBlock { FontWeight = FontWeights.Bold, Margin = new Thickness(8, 8, 8, 0) };
        readonly TextBlock description = new TextBlock { Margin = new Thickness(8, 2, 8, 8), TextWrapping = TextWrapping.Wrap };
        readonly ContentPresenter pageHost = new ContentPresenter();
        readonly Stack<WizardPage> history = new Stack<WizardPage>();
        WizardPage selected;
        bool nextVisible = true, nextEnabled = true, finishVisible = true, finishEnabled = true;

        public Wizard()
        {
            var header = new StackPanel();
            header.Children.Add(caption);
            header.Children.Add(description);
            var layout = new DockPanel();
            DockPanel.SetDock(header, Dock.Top);
            DockPanel.SetDock(ButtonContainer, Dock.Bottom);
            layout.Children.Add(header);
            layout.Children.Add(ButtonContainer);
            layout.Children.Add(pageHost);
            Content = layout;

            ButtonContainer.BackButton.Click += (s, e) => GoBack();
            ButtonContainer.NextButton.Click += (s, e) => GoNext();
            ButtonContainer.FinishButton.Click += (s, e) => ExecuteFinish();
            ButtonContainer.CancelButton.Click += (s, e) => ExecuteCancel();
            // The pages are the wizard's logical children, so a page's ElementName binding (NextPage) finds the window's names.
            Items.CollectionChanged += (s, e) => { foreach (WizardPage page in e.NewItems ?? new WizardPage[0]) AddLogicalChild(page); };
            var goTo = new CommandBinding(WizardCommands.GoToPage, (s, e) => GoTo(e.Parameter), (s, e) => e.CanExecute = true);
            CommandBindings.Add(goTo);
            // GoToPage may also be executed on the window that holds the wizard.
            Loaded += (s, e) => { var w = Window.GetWindow(this); if (w != null && !w.CommandBindings.Contains(goTo)) w.CommandBindings.Add(goTo); };
        }

        public ObservableCollection<WizardPage> Items { get; } = new ObservableCollection<WizardPage>();

        public WizardButtonContainer ButtonContainer { get; } = new WizardButtonContainer();

        public WizardPage SelectedPage
        {
            get => selected;
            set => Select(value, WizardPageSelectionFlags.None);
        }

        public string FinishButtonText { get => ButtonContainer.FinishButton.Content as string; set => ButtonContainer.FinishButton.Content = value; }
        public string NextButtonText { get => ButtonContainer.NextButton.Content as string; set => ButtonContainer.NextButton.Content = value; }
        public bool NextButtonVisible { get => nextVisible; set { nextVisible = value; UpdateButtons(); } }
        public bool NextButtonEnabled { get => nextEnabled; set { nextEnabled = value; UpdateButtons(); } }
        public bool FinishButtonVisible { get => finishVisible; set { finishVisible = value; UpdateButtons(); } }
        public bool FinishButtonEnabled { get => finishEnabled; set { finishEnabled = value; UpdateButtons(); } }

        public event RoutedEventHandler Finish;
        public event RoutedEventHandler Cancel;

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            if (selected == null && Items.Count > 0) Select(Items[0], WizardPageSelectionFlags.None);
        }

        WizardPage Resolve(object page)
        {
            if (page is WizardPage p) return p;
            return page is string name ? Items.FirstOrDefault(i => i.Name == name) ?? FindName(name) as WizardPage : null;
        }

        WizardPage Following => selected == null ? null : Items.ElementAtOrDefault(Items.IndexOf(selected) + 1);

        bool Select(WizardPage page, WizardPageSelectionFlags flags)
        {
            if (page == selected) return false;
            var e = new WizardSelectedPageChangeEventArgs(selected, page, flags);
            selected?.OnUnselecting(e);
            if (!e.Handled) page?.OnSelecting(e);
            if (e.Handled) return false;
            var old = selected;
            selected = page;
            if (page != null) page.Owner = this;
            pageHost.Content = page;
            caption.Text = page?.Caption;
            description.Text = page?.Description;
            UpdateButtons();
            old?.OnUnselected(e);
            // The shown page takes the focus, so its GotFocus runs when it comes up.
            if (page != null)
                Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => { if (selected == page && PresentationSource.FromVisual(page) != null) page.Focus(); }));
            return true;
        }

        void GoNext()
        {
            var from = selected;
            if (Select(Resolve(selected?.NextPage) ?? Following, WizardPageSelectionFlags.ForwardProgress | WizardPageSelectionFlags.NextPageCommand) && from != null)
                history.Push(from);
            UpdateButtons();
        }

        void GoBack()
        {
            if (history.Count > 0 && Select(history.Peek(), WizardPageSelectionFlags.BackwardProgress | WizardPageSelectionFlags.PreviousPageCommand))
                history.Pop();
            UpdateButtons();
        }

        void GoTo(object target)
        {
            var page = Resolve(target);
            var from = selected;
            bool back = history.Contains(page);
            var flags = WizardPageSelectionFlags.GoToPageCommand | (back ? WizardPageSelectionFlags.BackwardProgress : WizardPageSelectionFlags.ForwardProgress);
            if (page == null || !Select(page, flags)) return;
            if (back)
                while (history.Count > 0 && history.Pop() != page) { }
            else if (from != null)
                history.Push(from);
            UpdateButtons();
        }

        /// <summary>Finishes the wizard: raises Finish on the selected page, then on the wizard, and closes its window.</summary>
        public void ExecuteFinish()
        {
            var e = new WizardSelectedPageChangeEventArgs(selected, null, WizardPageSelectionFlags.None);
            selected?.OnFinish(e);
            Finish?.Invoke(this, e);
            CloseWindow();
        }

        void ExecuteCancel()
        {
            var e = new RoutedEventArgs();
            selected?.OnCancel(e);
            Cancel?.Invoke(this, e);
            CloseWindow();
        }

        /// <summary>Closes the window that holds the wizard, unless a handler has closed it already.</summary>
        void CloseWindow()
        {
            var window = Window.GetWindow(this);
            if (window != null && PresentationSource.FromVisual(window) != null) window.Close();
        }

        internal void UpdateButtons()
        {
            var b = ButtonContainer;
            b.BackButton.Visibility = selected?.BackButtonVisible ?? true ? Visibility.Visible : Visibility.Collapsed;
            b.BackButton.IsEnabled = (selected?.BackButtonEnabled ?? true) && history.Count > 0;
            b.NextButton.Visibility = selected?.NextButtonVisible ?? nextVisible ? Visibility.Visible : Visibility.Collapsed;
            b.NextButton.IsEnabled = (selected?.NextButtonEnabled ?? nextEnabled) && (selected?.NextPage != null || Following != null);
            b.FinishButton.Visibility = selected?.FinishButtonVisible ?? finishVisible ? Visibility.Visible : Visibility.Collapsed;
            b.FinishButton.IsEnabled = selected?.FinishButtonEnabled ?? finishEnabled;
        }
    }
}
