// Stand-in for Neodynamic's WPF barcode control (Neodynamic.WPF.BarcodeProfessional): draws Code as a Code 39
// barcode (upper-cased; characters Code 39 lacks are left out) with Text, or else Code, printed below the bars.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace Neodynamic.WPF
{
    public class BarcodeProfessional : Control
    {
        public static readonly DependencyProperty CodeProperty = DependencyProperty.Register("Code", typeof(string), typeof(BarcodeProfessional),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(BarcodeProfessional),
            new FrameworkPropertyMetadata("", FrameworkPropertyMetadataOptions.AffectsRender));

        /// <summary>Licence details of the maker's control; the stand-in keeps them and checks nothing.</summary>
        public static string LicenseOwner { get; set; }
        public static string LicenseKey { get; set; }

        /// <summary>The value encoded in the bars.</summary>
        public string Code { get => (string)GetValue(CodeProperty); set => SetValue(CodeProperty, value); }

        /// <summary>The text printed below the bars; empty prints Code.</summary>
        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }

        const string Chars = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZ-. *$/+%";

        // Code 39: 9 elements (bar, space, bar, ...) per character, a set bit is a wide element.
        static readonly int[] Patterns =
        {
            0x034, 0x121, 0x061, 0x160, 0x031, 0x130, 0x070, 0x025, 0x124, 0x064,
            0x109, 0x049, 0x148, 0x019, 0x118, 0x058, 0x00D, 0x10C, 0x04C, 0x01C,
            0x103, 0x043, 0x142, 0x013, 0x112, 0x052, 0x007, 0x106, 0x046, 0x016,
            0x181, 0x0C1, 0x1C0, 0x091, 0x190, 0x0D0, 0x085, 0x184, 0x0C4, 0x094,
            0x0A8, 0x0A2, 0x08A, 0x02A
        };

        /// <summary>Element widths in narrow units (narrow 1, wide 3), bars at even indices, the gap after each character.</summary>
        internal static int[] Widths(string code)
        {
            var symbols = "*";
            foreach (char c in (code ?? "").ToUpperInvariant())
                if (c != '*' && Chars.IndexOf(c) >= 0) symbols += c;
            symbols += "*";
            var widths = new int[symbols.Length * 10 - 1];
            for (int i = 0; i < symbols.Length; i++)
            {
                int pattern = Patterns[Chars.IndexOf(symbols[i])];
                for (int e = 0; e < 9; e++)
                    widths[i * 10 + e] = (pattern >> (8 - e) & 1) == 1 ? 3 : 1;
                if (i < symbols.Length - 1) widths[i * 10 + 9] = 1;
            }
            return widths;
        }

        protected override void OnRender(DrawingContext dc)
        {
            base.OnRender(dc);
            var label = new FormattedText(string.IsNullOrEmpty(Text) ? Code ?? "" : Text, CultureInfo.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface(FontFamily, FontStyle, FontWeight, FontStretch), FontSize, Foreground ?? Brushes.Black, VisualTreeHelper.GetDpi(this).PixelsPerDip);
            var widths = Widths(Code);
            int units = 0;
            foreach (int w in widths) units += w;
            double unit = ActualWidth / units, height = System.Math.Max(0, ActualHeight - label.Height), x = 0;
            for (int i = 0; i < widths.Length; i++)
            {
                if (i % 2 == 0) dc.DrawRectangle(Foreground ?? Brushes.Black, null, new Rect(x, 0, widths[i] * unit, height));
                x += widths[i] * unit;
            }
            dc.DrawText(label, new Point((ActualWidth - label.Width) / 2, height));
        }
    }
}
