// Stand-in for ActiproSoftware's editors (ActiproSoftware.Windows.Controls.Editors): a colour box with an optional
// check box, and a number box, as text boxes that parse what is typed.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ActiproSoftware.Windows.Controls.Editors
{
    /// <summary>
    /// A colour editor: a text box holding the colour as text (#AARRGGBB or a colour name), with a check box
    /// in front of it when IsCheckBoxVisible. Value is null while the text is no colour.
    /// </summary>
    public class ColorEditBox : ContentControl
    {
        readonly System.Windows.Controls.CheckBox checkBox = new System.Windows.Controls.CheckBox { VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed };
        readonly TextBox text = new TextBox();
        Color? value;

        public ColorEditBox()
        {
            var panel = new DockPanel();
            panel.Children.Add(checkBox);
            panel.Children.Add(text);
            Content = panel;
            text.LostFocus += (s, e) => SetValue(Parse(text.Text), false);
        }

        static Color? Parse(string s)
        {
            try { return string.IsNullOrWhiteSpace(s) ? (Color?)null : (Color)ColorConverter.ConvertFromString(s.Trim()); }
            catch (FormatException) { return null; }
        }

        public Color? Value { get => value; set => SetValue(value, true); }

        void SetValue(Color? v, bool showText)
        {
            if (showText) text.Text = v?.ToString() ?? "";
            if (v == value) return;
            value = v;
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        public event EventHandler ValueChanged;

        public bool IsChecked { get => checkBox.IsChecked == true; set => checkBox.IsChecked = value; }

        public bool IsCheckBoxVisible
        {
            get => checkBox.Visibility == Visibility.Visible;
            set => checkBox.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
        }
    }

    /// <summary>A number editor: a text box whose Value is the number typed (current culture), or null.</summary>
    public class DoubleEditBox : TextBox
    {
        public double? Value
        {
            get => double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out var d) ? d : (double?)null;
            set => Text = value?.ToString(CultureInfo.CurrentCulture) ?? "";
        }
    }
}
