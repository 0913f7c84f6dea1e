// Stand-in for ActiproSoftware's calendar controls (ActiproSoftware.Windows.Controls.Calendar): a date picker and a
// month calendar on the WPF DatePicker and Calendar, with the template parts the program looks up by name
// (PART_EditableTextBox, PART_MonthCalendar).
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace ActiproSoftware.Windows.Controls.Calendar
{
    /// <summary>A date editor: a text box for the date and a button that drops down a month calendar.</summary>
    public class DateTimePicker : DatePicker
    {
        public DateTimePicker()
        {
            var text = new FrameworkElementFactory(typeof(TextBox), "PART_EditableTextBox");
            text.SetBinding(TextBox.TextProperty, new Binding("Text") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay, UpdateSourceTrigger = UpdateSourceTrigger.LostFocus });

            var button = new FrameworkElementFactory(typeof(ToggleButton));
            button.SetValue(ContentControl.ContentProperty, "▾");
            button.SetValue(DockPanel.DockProperty, Dock.Right);
            button.SetBinding(ToggleButton.IsCheckedProperty, new Binding("IsOpen") { ElementName = "Popup", Mode = BindingMode.TwoWay });

            var calendar = new FrameworkElementFactory(typeof(MonthCalendar), "PART_MonthCalendar");
            calendar.SetBinding(System.Windows.Controls.Calendar.SelectedDateProperty, new Binding("SelectedDate") { RelativeSource = RelativeSource.TemplatedParent, Mode = BindingMode.TwoWay });
            calendar.AddHandler(System.Windows.Controls.Calendar.SelectedDatesChangedEvent, new RoutedEventHandler((s, e) => { if (((FrameworkElement)s).Parent is Popup p) p.IsOpen = false; }));

            var popup = new FrameworkElementFactory(typeof(Popup), "Popup");
            popup.SetValue(Popup.StaysOpenProperty, false);
            popup.SetValue(DockPanel.DockProperty, Dock.Right);
            popup.AppendChild(calendar);

            var panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.AppendChild(button);
            panel.AppendChild(popup);
            panel.AppendChild(text);
            Template = new ControlTemplate(typeof(DateTimePicker)) { VisualTree = panel };
        }
    }

    /// <summary>A month calendar: the WPF Calendar.</summary>
    public class MonthCalendar : System.Windows.Controls.Calendar { }
}
