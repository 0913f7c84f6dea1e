// Stand-in for ActiproSoftware's shared WPF pieces (ActiproSoftware.Windows, .Windows.Controls, .Windows.Themes):
// the event arguments, the expander/chrome controls and the theme manager, as plain WPF.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ActiproSoftware.Windows
{
    /// <summary>Routed event arguments whose handler can cancel what is about to happen.</summary>
    public class CancelRoutedEventArgs : RoutedEventArgs
    {
        public bool Cancel { get; set; }
    }

    /// <summary>Routed event arguments for a changed bool property.</summary>
    public class BooleanPropertyChangedRoutedEventArgs : RoutedEventArgs
    {
        public BooleanPropertyChangedRoutedEventArgs(bool oldValue, bool newValue) { OldValue = oldValue; NewValue = newValue; }
        public bool OldValue { get; }
        public bool NewValue { get; }
    }
}

namespace ActiproSoftware.Windows.Controls
{
    /// <summary>An expander (the stand-in does not animate).</summary>
    public class AnimatedExpander : Expander { }

    /// <summary>A decorator that draws its child with a drop shadow.</summary>
    public class DropShadowChrome : Decorator
    {
        public DropShadowChrome() { Effect = new System.Windows.Media.Effects.DropShadowEffect { Opacity = 0.4, ShadowDepth = 3 }; }
    }

    /// <summary>Header data of a navigation pane: an image and a text.</summary>
    public class ImageTextInfo
    {
        public System.Windows.Media.ImageSource ImageSource { get; set; }
        public string Text { get; set; }

        // A pane header shows its text.
        public override string ToString() { return Text; }
    }
}

namespace ActiproSoftware.Windows.Themes
{
    /// <summary>
    /// Theme registry: resource dictionaries by theme name and category. SetTheme merges the dictionaries
    /// of a theme into an element's resources.
    /// </summary>
    public static class ThemeManager
    {
        /// <summary>The built-in themes the program names.</summary>
        static readonly string[] builtInThemes = { "Office2007Blue", "Office2007Black", "Office2007Silver", "LunaHomestead" };
        static readonly Dictionary<string, Dictionary<string, ResourceDictionary>> themes = new Dictionary<string, Dictionary<string, ResourceDictionary>>();
        static readonly DependencyProperty MergedProperty = DependencyProperty.RegisterAttached("Merged", typeof(ResourceDictionary[]), typeof(ThemeManager));

        /// <summary>The theme's dictionary for the category: the same one each time (made empty the first time), so edits to it last.</summary>
        public static ResourceDictionary GetResourceDictionary(string theme, string category)
        {
            if (!themes.TryGetValue(theme, out var byCategory))
                themes[theme] = byCategory = new Dictionary<string, ResourceDictionary>();
            if (!byCategory.TryGetValue(category, out var dict))
                byCategory[category] = dict = new ResourceDictionary();
            return dict;
        }

        public static void Register(string theme, string category, ResourceDictionary dictionary)
        {
            if (!themes.TryGetValue(theme, out var byCategory))
                themes[theme] = byCategory = new Dictionary<string, ResourceDictionary>();
            byCategory[category] = dictionary;
        }

        public static string[] GetThemes() => builtInThemes.Union(themes.Keys).ToArray();

        public static void SetTheme(DependencyObject element, string theme)
        {
            if (!(element is FrameworkElement fe)) return;
            var merged = fe.Resources.MergedDictionaries;
            foreach (var old in (ResourceDictionary[])fe.GetValue(MergedProperty) ?? new ResourceDictionary[0])
                merged.Remove(old);
            var added = theme != null && themes.TryGetValue(theme, out var byCategory) ? byCategory.Values.ToArray() : new ResourceDictionary[0];
            foreach (var dict in added)
                merged.Add(dict);
            fe.SetValue(MergedProperty, added);
        }
    }
}
