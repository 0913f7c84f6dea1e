/*
 * Holds the optional display settings of one form element (font, size, position, alignment,
 * colours, decoration, wrapping and padding) as public fields that start at unset sentinels.
 * addProperties lays one set over another by copying only the fields that are set, so a base style
 * can be combined with overrides. GetAsSaveList writes the fields as strings in a fixed order
 * between "~<~" and "~>~" markers, and FromSaveList reads the same order back from a list whose
 * opening marker has been removed; Clone is built on that round trip. Two static BrushConverter
 * helpers turn brushes into text and back for the colour strings.
 */
using System;
using System.Collections.Generic;

using CoreSharedConstants;
using System.Windows;
using System.Windows.Media;

namespace CoreFormModel
{
    /// <summary>
    /// Unset values are marked by sentinels: -1 for numbers, NULL for enums, "" for strings and
    /// null for Top, Left and TextDecoration; addProperties and the save format depend on them.
    /// </summary>
    [Serializable]
    public class ElementProperties
    {
        /// <summary>
        /// Shared by ColorToText and TextToColor, so colour text is produced and parsed by one
        /// converter instance.
        /// </summary>
        static BrushConverter colorToTextBrushConverter = new BrushConverter();
        public double FontSize = -1;
        /// <summary>
        /// Null rather than -1 marks Top and Left as unset; in the save list they become empty
        /// strings, and empty entries are skipped when read back.
        /// </summary>
        public double? Top;
        public double? Left;
        public double Width = -1;
        public double Height = -1;
        public BL_TextAlignment TextAlignment = BL_TextAlignment.NULL;
        public BL_VerticalAlignment VerticalContentAlignment = BL_VerticalAlignment.NULL;
        public string ForegroundColor = "";
        public string FontName = "";
        public BL_FontStyle FontStyle = BL_FontStyle.NULL;
        public Int32 FontWeight = -1;
        /// <summary>
        /// Any non-null collection is saved as the single token "Underline" and reloaded as
        /// TextDecorations.Underline, so only the presence of a decoration survives a save.
        /// </summary>
        public TextDecorationCollection TextDecoration;
        public BL_TextWrapping TextWrapping = BL_TextWrapping.NULL;
        public string BackgroundColor = "";
        /// <summary>
        /// Padding is a field of the struct type Thickness, which lets FromSaveList assign
        /// Padding.Left and the other sides in place; a zero thickness counts as unset in
        /// addProperties.
        /// </summary>
        public Thickness Padding = new Thickness(0);

        public ElementProperties() { }

        /// <summary>
        /// Each constructor sets only its listed fields; every other field keeps its sentinel, so
        /// the result can be passed to addProperties to override just those settings.
        /// </summary>
        public ElementProperties(string fontName, double fontSize)
        {
            this.FontName = fontName;
            this.FontSize = fontSize;
        }

        public ElementProperties(BL_FontStyle fontStyle, int fontWeight)
        {
            this.FontStyle = fontStyle;
            this.FontWeight = fontWeight;
        }

        public ElementProperties(BL_FontStyle fontStyle, int fontWeight, string backgroundColor)
        {
            this.FontStyle = fontStyle;
            this.FontWeight = fontWeight;
            this.BackgroundColor = backgroundColor;
        }

        public ElementProperties(BL_FontStyle fontStyle, int fontWeight, BL_TextAlignment textAlignment, string backgroundColor, double width)
        {
            this.FontStyle = fontStyle;
            this.FontWeight = fontWeight;
            this.TextAlignment = textAlignment;
            this.BackgroundColor = backgroundColor;
            this.Width = width;
        }

        public ElementProperties(string fontName, BL_FontStyle fontStyle, int fontWeight, string backgroundColor)
        {
            this.FontName = fontName;
            this.FontStyle = fontStyle;
            this.FontWeight = fontWeight;
            this.BackgroundColor = backgroundColor;
        }

        public ElementProperties(BL_FontStyle fontStyle, int fontWeight, string backgroundColor, double height)
        {
            this.FontStyle = fontStyle;
            this.FontWeight = fontWeight;
            this.BackgroundColor = backgroundColor;
            this.Height = height;
        }

        public ElementProperties(BL_FontStyle fontStyle, int fontWeight, string backgroundColor, double height, double width)
        {
            this.FontStyle = fontStyle;
            this.FontWeight = fontWeight;
            this.BackgroundColor = backgroundColor;
            this.Height = height;
            this.Width = width;
        }

        public ElementProperties(string fontName, double fontSize, BL_FontStyle fontStyle, int fontWeight, BL_TextAlignment textalignment, string backgroundColor, double height, double width, Thickness padding)
        {
            this.FontName = fontName;
            this.FontSize = fontSize;
            this.FontStyle = fontStyle;
            this.FontWeight = fontWeight;
            this.TextAlignment = textalignment;
            this.BackgroundColor = backgroundColor;
            this.Height = height;
            this.Width = width;
            this.Padding = padding;
        }

        /// <summary>
        /// The only constructor that sets Left; Top stays null here.
        /// </summary>
        public ElementProperties(string fontName, double fontSize, BL_FontStyle fontStyle, int fontWeight, BL_TextAlignment textAlignment, BL_TextWrapping textWrapping, BL_VerticalAlignment verticalContentAlignment, TextDecorationCollection textDecoration, string backgroundColor, string foregroundColor, double? left, double height, double width, Thickness padding)
        {
            this.FontName = fontName;
            this.FontSize = fontSize;
            this.FontStyle = fontStyle;
            this.FontWeight = fontWeight;
            this.TextAlignment = textAlignment;
            this.TextWrapping = textWrapping;
            this.VerticalContentAlignment = verticalContentAlignment;
            this.TextDecoration = textDecoration;
            this.BackgroundColor = backgroundColor;
            this.ForegroundColor = foregroundColor;
            this.Left = left;
            this.Height = height;
            this.Width = width;
            this.Padding = padding;
        }

        public ElementProperties(BL_FontStyle fontStyle, int fontWeight, string backgroundColor, double height, double width, Thickness padding)
        {
            this.FontStyle = fontStyle;
            this.FontWeight = fontWeight;
            this.BackgroundColor = backgroundColor;
            this.Height = height;
            this.Width = width;
            this.Padding = padding;
        }

        /// <summary>
        /// ConvertToString gives the converter's text form of the brush, which TextToColor can
        /// parse back; the as cast makes TextToColor return null when the converted value is not a
        /// Brush.
        /// </summary>
        public static String ColorToText(Brush brush) { return colorToTextBrushConverter.ConvertToString(brush); }
        public static Brush TextToColor(String text) { return colorToTextBrushConverter.ConvertFromString(text) as Brush; }

        /// <summary>
        /// Merges in place: each field of propertiesToAdd replaces this one's only when it differs
        /// from its sentinel, so unset fields never erase existing values. For example, merging {
        /// FontSize = 14, Width = -1 } into { FontSize = 10, Width = 200 } gives FontSize 14 and
        /// Width 200. Because the sentinels double as "unset", a setting cannot be reset to -1,
        /// NULL, "" or zero padding through this method.
        /// </summary>
        public void addProperties(ElementProperties propertiesToAdd)
        {
            if (propertiesToAdd.FontSize != -1)
            {
                FontSize = propertiesToAdd.FontSize;
            }
            if (propertiesToAdd.Top != null)
            {
                Top = propertiesToAdd.Top;
            }
            if (propertiesToAdd.Left != null)
            {
                Left = propertiesToAdd.Left;
            }
            if (propertiesToAdd.Width != -1)
            {
                Width = propertiesToAdd.Width;
            }
            if (propertiesToAdd.Height != -1)
            {
                Height = propertiesToAdd.Height;
            }
            if (propertiesToAdd.TextAlignment != BL_TextAlignment.NULL)
            {
                TextAlignment = propertiesToAdd.TextAlignment;
            }
            if (propertiesToAdd.VerticalContentAlignment != BL_VerticalAlignment.NULL)
            {
                VerticalContentAlignment = propertiesToAdd.VerticalContentAlignment;
            }
            if (propertiesToAdd.ForegroundColor != "")
            {
                ForegroundColor = propertiesToAdd.ForegroundColor;
            }
            if (propertiesToAdd.FontName != "")
            {
                FontName = propertiesToAdd.FontName;
            }
            if (propertiesToAdd.FontStyle != BL_FontStyle.NULL)
            {
                FontStyle = propertiesToAdd.FontStyle;
            }
            if (propertiesToAdd.FontWeight != -1)
            {
                FontWeight = propertiesToAdd.FontWeight;
            }
            if (propertiesToAdd.TextDecoration != null)
            {
                TextDecoration = propertiesToAdd.TextDecoration;
            }
            if (propertiesToAdd.TextWrapping != BL_TextWrapping.NULL)
            {
                TextWrapping = propertiesToAdd.TextWrapping;
            }
            if (propertiesToAdd.BackgroundColor != "")
            {
                BackgroundColor = propertiesToAdd.BackgroundColor;
            }
            // Thickness equality compares all four sides, so padding is taken when at least one
            // side is non-zero.
            if(!propertiesToAdd.Padding.Equals(new Thickness(0)))
            {
                Padding = propertiesToAdd.Padding;
            }
        }

        /// <summary>
        /// Copies through the save format rather than field by field. The opening marker is dropped
        /// because FromSaveList starts reading at FontSize; the closing marker stays in the list
        /// but is never read, since parsing stops after Top. Whatever the save format drops, such
        /// as the exact decoration collection or fractional Left and Top, is dropped in the clone
        /// too.
        /// </summary>
        public ElementProperties Clone()
        {
            ElementProperties clone = new ElementProperties();
            List<object> list = GetAsSaveList();
            if (((string)list[0]) == "~<~")
                list.RemoveAt(0);
            clone.FromSaveList(list);
            return clone;
        }

        /// <summary>
        /// Entry order is the contract with FromSaveList, and the two must change together. Width,
        /// Height and TextDecoration write the "&lt;!^^null^^!&gt;" token when unset; numbers are
        /// formatted with the current culture.
        /// </summary>
        public List<object> GetAsSaveList()
        {
            List<object> returnValue = new List<object>();
            returnValue.Add("~<~");
            returnValue.Add(FontSize.ToString());
            returnValue.Add(Width == -1 ? "<!^^null^^!>" : Width.ToString());
            returnValue.Add(Height == -1 ? "<!^^null^^!>" : Height.ToString());
            returnValue.Add(((int)TextAlignment).ToString());
            returnValue.Add(((int)VerticalContentAlignment).ToString());
            returnValue.Add(ForegroundColor);
            returnValue.Add(FontName);
            returnValue.Add(((int)FontStyle).ToString());
            returnValue.Add(FontWeight.ToString());
            returnValue.Add(TextDecoration == null ? "<!^^null^^!>" : "Underline");
            returnValue.Add(((int)TextWrapping).ToString());
            returnValue.Add(BackgroundColor);
            // Padding sides and Left/Top are cast to int, so fractions are dropped: a Left of 12.7
            // is saved as "12".
            returnValue.Add(((int)Padding.Left).ToString());
            returnValue.Add(((int)Padding.Top).ToString());
            returnValue.Add(((int)Padding.Right).ToString());
            returnValue.Add(((int)Padding.Bottom).ToString());
            returnValue.Add(Left.HasValue ? ((int)Left).ToString() : "");
            returnValue.Add(Top.HasValue ? ((int)Top).ToString() : "");
            returnValue.Add("~>~");
            return returnValue;
        }

        /// <summary>
        /// Expects the list without the leading "~&lt;~", so index 0 is FontSize. The first 12
        /// entries, up to BackgroundColor, are read unconditionally; padding, Left and Top are read
        /// only while entries remain, so a shorter list leaves them at their current values.
        /// </summary>
        public void FromSaveList(List<object> saveList)
        {
            int i = 0;
            // Dots are replaced with the current culture's decimal separator before parsing.
            FontSize = System.Double.Parse((((string)saveList[i++]).Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)));
            // A saved size of 0 is treated as unset, and a saved "-1" parses back to -1, so both
            // end as the sentinel.
            if(FontSize == 0) FontSize = -1;

            //Width
            if (((string)saveList[i]) == "<!^^null^^!>")
                Width = -1;
            else
            {
                double width;
                // Width uses TryParse with the current culture and no dot replacement; text that
                // fails to parse becomes -1 instead of throwing, while the Double.Parse used for
                // Height throws a FormatException on bad text.
                if (double.TryParse((string)saveList[i], out width))
                    Width = width;
                else
                    Width = -1;
            }
            i++;

            //Height
            if (((string)saveList[i]) == "<!^^null^^!>")
                Height = -1;
            else
                Height = System.Double.Parse((((string)saveList[i]).Replace(".", System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator)));
            i++;

            TextAlignment = (BL_TextAlignment)Int32.Parse((string)saveList[i++]);
            VerticalContentAlignment = (BL_VerticalAlignment)Int32.Parse((string)saveList[i++]);
            ForegroundColor = (string)saveList[i++];
            FontName = (string)saveList[i++];
            FontStyle = (BL_FontStyle)Int32.Parse((string)saveList[i++]);
            FontWeight = Int32.Parse((string)saveList[i++]);
            // Any value other than the null token, including "Underline", restores an underline.
            TextDecoration = ((string)saveList[i++]) == "<!^^null^^!>" ? null : TextDecorations.Underline;
            TextWrapping = (BL_TextWrapping)Int32.Parse((string)saveList[i++]);
            BackgroundColor = (string)saveList[i++];

            // Padding is read as a block of four; the check covers only the first side, so the
            // list must then hold all four.
            if (i < saveList.Count)
            {
                Padding.Left = System.Double.Parse((string)saveList[i++]);
                Padding.Top = System.Double.Parse((string)saveList[i++]);
                Padding.Right = System.Double.Parse((string)saveList[i++]);
                Padding.Bottom = System.Double.Parse((string)saveList[i++]);
            }

            if (i < saveList.Count)
            {
                object left = saveList[i++];
                // An empty string or null leaves Left as it was; otherwise the text must be a
                // whole number, matching the int cast in GetAsSaveList.
                if (left != null && left.ToString() != "")
                    Left = Int32.Parse((string)left);
            }
            if (i < saveList.Count)
            {
                object top = saveList[i++];
                if (top != null && top.ToString() != "")
                    Top = Int32.Parse((string)top);
            }
        }
    }
}
