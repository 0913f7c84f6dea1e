// Stand-in for ActiproSoftware's string resources (ActiproSoftware.Products.Ribbon, .Navigation): the names of the
// strings the program replaces, and the table it replaces them in.
using System.Collections.Generic;

namespace ActiproSoftware.Products.Ribbon
{
    public enum SRName
    {
        RibbonQuickAccessCustomize, RibbonQuickAccessLocation1, RibbonQuickAccessLocation2, RibbonQuickAccessMinimize,
        RibbonQuickAccessMode1, RibbonQuickAccessMode2, RibbonQuickAccessPinButton, RibbonQuickAccessRemoveButton
    }

    public static class SR
    {
        internal static readonly Dictionary<string, string> Custom = new Dictionary<string, string>();

        /// <summary>Replaces the text of the named string.</summary>
        public static void SetCustomString(string name, string value) => Custom[name] = value;
    }
}

namespace ActiproSoftware.Products.Navigation
{
    public enum SRName { ControlStateButtonExpandTooltip, ControlStateButtonMinimizeTooltip, ControlStateButtonTextExpand }

    public static class SR
    {
        internal static readonly Dictionary<string, string> Custom = new Dictionary<string, string>();

        /// <summary>Replaces the text of the named string.</summary>
        public static void SetCustomString(string name, string value) => Custom[name] = value;
    }
}
