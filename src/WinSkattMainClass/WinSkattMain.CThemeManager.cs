/*
 * Pairs brush resource keys from four Actipro control families with display strings and reserves a
 * value slot for each key. It first appends four resource dictionaries returned by
 * ThemeManager.GetResourceDictionary, all under CustomDictionaryName. It then builds the Ribbon,
 * ExplorerBar, NavigationBar and Wizard tables, in that order. Each table is three lists linked
 * only by position: a key list, a name list, and a value list padded with one null per key once
 * that family's pairs are in. Nothing is cleared first, so the three lists stay aligned only if
 * they start empty and the method runs once.
 */
using System.Windows;
using CoreSharedResources;

using CoreMain;
using CoreMainForm;
using CoreHelpManager;
using CoreFormModel;
using CoreImportExport;
using CoreTableModel;
using CoreUtilities;
using CorePrintEngine;
using CoreWarningManager;
using CoreFormMode;
using CoreEventManager;
using CoreBotManager;
using CoreConversionManager;
using ActiproSoftware.Windows.Themes;

using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Themes;
using ActiproSoftware.Windows.Controls.Navigation;
using ActiproSoftware.Windows.Controls.Navigation.Themes;
using ActiproSoftware.Windows.Controls.Wizard;
using ActiproSoftware.Windows.Controls.Wizard.Themes;


using System.Windows.Controls;



using System.IO.Ports;









namespace WinSkattMainClass
{
    public partial class WinSkattMain : MainCore
    {

        public partial class CThemeManager
        {

            // The method translates resource keys into strings so they can be displayed to end-users.
            private void SetupCustomDictionaryInformation()
            {
                // Capture resource dictionaries
                CustomResourceDictionaryList.Add(ActiproSoftware.Windows.Themes.ThemeManager.GetResourceDictionary(CustomDictionaryName, "Ribbon"));
                // The dictionaries are appended in the order Ribbon, Wizard, ExplorerBar,
                // NavigationBar. The key tables below are built in a different order: Ribbon,
                // ExplorerBar, NavigationBar, Wizard. If CustomResourceDictionaryList starts
                // empty, index 1 holds the Wizard dictionary, not the ExplorerBar one. Anything
                // that picks a dictionary by position has to follow this sequence, not the
                // sequence of the key tables.
                CustomResourceDictionaryList.Add(ActiproSoftware.Windows.Themes.ThemeManager.GetResourceDictionary(CustomDictionaryName, "Wizard"));
                // From an empty start the ExplorerBar dictionary lands at index 2. All four calls
                // pass the same CustomDictionaryName and differ only in the second string. Each
                // result goes straight into the list, with no check between the lookup and the
                // Add.
                CustomResourceDictionaryList.Add(ActiproSoftware.Windows.Themes.ThemeManager.GetResourceDictionary(CustomDictionaryName, "ExplorerBar"));
                // NavigationBar is the fourth and last dictionary, at index 3 from an empty start.
                // The method appends rather than replaces. A second run would leave indices 0 to 3
                // unchanged and add a repeat of all four at 4 to 7.
                CustomResourceDictionaryList.Add(ActiproSoftware.Windows.Themes.ThemeManager.GetResourceDictionary(CustomDictionaryName, "NavigationBar"));

                // Capture resource keys and their names for display to the end-user
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonForegroundNormalBrushKey);
                // Each key Add is followed at once by the Add of its display string, so
                // ResourceKeysRibbon and ResourceKeyRibbonNames grow together and share indices.
                // Indices quoted in these comments count from empty lists. On that basis, this
                // pair puts ApplicationButtonForegroundNormalBrushKey at index 0 of the key list
                // and its text at index 0 of the name list. Removing, inserting or moving only one
                // half of a pair shifts every later name one slot away from its key, and nothing
                // raises an error when that happens.
                ResourceKeyRibbonNames.Add("ApplicationButtonForegroundNormalBrushKey");
                // Keys are appended in alphabetical order of their member names. Within the
                // ApplicationButton block, each part appears once for each state suffix it has.
                // The block fills indices 0 to 28, which is 29 entries, so the next group starts
                // at 29. Any later key's index is simply how many keys precede it in this
                // sequence.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonInnerBackgroundFocusedBrushKey);
                // The display text is a literal string, not something read from the key object.
                // Renaming a key or swapping it for another leaves this text unchanged, so the two
                // halves of a pair have to be kept matching by hand.
                ResourceKeyRibbonNames.Add("ApplicationButtonInnerBackgroundFocusedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonInnerBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonInnerBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonInnerBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonInnerBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonInnerBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonInnerBackgroundPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonInnerBorderFocusedBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonInnerBorderFocusedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonInnerBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonInnerBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonInnerBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonInnerBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonInnerBorderPressedBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonInnerBorderPressedBrushKey");
                // The twelve Orb keys, indices 9 to 20, cover four parts: inner background, inner
                // border, outer background and outer border. Each part has three states, Hover,
                // Normal and Pressed. Unlike the inner and outer parts around them, they have no
                // Focused entry. Example: ApplicationButtonOrbOuterBackgroundNormalBrushKey is the
                // second key of the third part, so its index is 9 + 2×3 + 1 = 16.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOrbInnerBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOrbInnerBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOrbInnerBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOrbInnerBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOrbInnerBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOrbInnerBackgroundPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOrbInnerBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOrbInnerBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOrbInnerBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOrbInnerBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOrbInnerBorderPressedBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOrbInnerBorderPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOrbOuterBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOrbOuterBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOrbOuterBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOrbOuterBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOrbOuterBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOrbOuterBackgroundPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOrbOuterBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOrbOuterBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOrbOuterBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOrbOuterBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOrbOuterBorderPressedBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOrbOuterBorderPressedBrushKey");
                // Outer background and outer border return to the four-state pattern of Focused,
                // Hover, Normal and Pressed. They take indices 21 to 24 and 25 to 28. Key 28 is
                // the last ApplicationButton entry, which gives the block 1 + 4 + 4 + 12 + 4 + 4 =
                // 29 keys.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOuterBackgroundFocusedBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOuterBackgroundFocusedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOuterBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOuterBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOuterBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOuterBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOuterBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOuterBackgroundPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOuterBorderFocusedBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOuterBorderFocusedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOuterBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOuterBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOuterBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOuterBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationButtonOuterBorderPressedBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationButtonOuterBorderPressedBrushKey");
                // ApplicationMenu keys take indices 29 to 38. The number of states per part varies
                // inside this block, so positions cannot be worked out with a fixed stride. Each
                // index has to be counted in the listed order.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationMenuAdditionalContentBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationMenuAdditionalContentBackgroundBrushKey");
                // ApplicationMenuFooterBrushKey at 30 comes before the FooterButton keys because
                // "Br" sorts before "Bu". The footer button background keys at 31 and 32 have
                // Normal and Pressed only. The footer button border keys at 33 to 35 add a
                // Disabled state in front of those two.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationMenuFooterBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationMenuFooterBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationMenuFooterButtonBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationMenuFooterButtonBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationMenuFooterButtonBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationMenuFooterButtonBackgroundPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationMenuFooterButtonBorderDisabledBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationMenuFooterButtonBorderDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationMenuFooterButtonBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationMenuFooterButtonBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationMenuFooterButtonBorderPressedBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationMenuFooterButtonBorderPressedBrushKey");
                // The header, outer border and side keys close the ApplicationMenu block at 36, 37
                // and 38. ButtonGroup therefore starts at 39.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationMenuHeaderBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationMenuHeaderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationMenuOuterBorderBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationMenuOuterBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ApplicationMenuSideBrushKey);
                ResourceKeyRibbonNames.Add("ApplicationMenuSideBrushKey");
                // ButtonGroup contributes just two keys, background at 39 and border at 40.
                // Neither has a state suffix.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ButtonGroupBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("ButtonGroupBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ButtonGroupBorderBrushKey);
                ResourceKeyRibbonNames.Add("ButtonGroupBorderBrushKey");
                // The sixteen CheckBox keys fill indices 41 to 56. They start with a single
                // foreground key at 41, followed by four parts. Inner background, inner border and
                // outer border each have Disabled, Hover, Normal and Pressed. Outer background has
                // only Disabled, Hover and Pressed. That gives 1 + 4 + 4 + 3 + 4 = 16.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxForegroundBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxForegroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxInnerBackgroundDisabledBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxInnerBackgroundDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxInnerBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxInnerBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxInnerBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxInnerBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxInnerBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxInnerBackgroundPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxInnerBorderDisabledBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxInnerBorderDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxInnerBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxInnerBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxInnerBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxInnerBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxInnerBorderPressedBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxInnerBorderPressedBrushKey");
                // The CheckBox outer background runs from 50 to 52, with no Normal entry. Outer
                // border therefore begins at 53, one place earlier than a uniform four-state
                // pattern would put it.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxOuterBackgroundDisabledBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxOuterBackgroundDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxOuterBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxOuterBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxOuterBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxOuterBackgroundPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxOuterBorderDisabledBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxOuterBorderDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxOuterBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxOuterBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxOuterBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxOuterBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.CheckBoxOuterBorderPressedBrushKey);
                ResourceKeyRibbonNames.Add("CheckBoxOuterBorderPressedBrushKey");
                // ContextMenu keys take indices 57 to 61. OuterBorder sorts before OverflowButton
                // because "u" precedes "v". That is why the outer border sits between the inner
                // border and the two overflow button entries.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ContextMenuBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("ContextMenuBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ContextMenuInnerBorderBrushKey);
                ResourceKeyRibbonNames.Add("ContextMenuInnerBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ContextMenuOuterBorderBrushKey);
                ResourceKeyRibbonNames.Add("ContextMenuOuterBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ContextMenuOverflowButtonBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("ContextMenuOverflowButtonBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ContextMenuOverflowButtonBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("ContextMenuOverflowButtonBackgroundNormalBrushKey");
                // ContextualTabGroup adds background and foreground, then the Above and Below
                // separator keys, at indices 62 to 65.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ContextualTabGroupBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("ContextualTabGroupBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ContextualTabGroupForegroundBrushKey);
                ResourceKeyRibbonNames.Add("ContextualTabGroupForegroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ContextualTabGroupSeparatorAboveBrushKey);
                ResourceKeyRibbonNames.Add("ContextualTabGroupSeparatorAboveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ContextualTabGroupSeparatorBelowBrushKey);
                ResourceKeyRibbonNames.Add("ContextualTabGroupSeparatorBelowBrushKey");
                // EditControl entries fill indices 66 to 71. There are three background states
                // (Disabled, Hover, Normal) and two border states (Disabled, Normal, with no Hover
                // border). A single hover background for the button part closes the block at 71.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.EditControlBackgroundDisabledBrushKey);
                ResourceKeyRibbonNames.Add("EditControlBackgroundDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.EditControlBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("EditControlBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.EditControlBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("EditControlBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.EditControlBorderDisabledBrushKey);
                ResourceKeyRibbonNames.Add("EditControlBorderDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.EditControlBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("EditControlBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.EditControlButtonPartBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("EditControlButtonPartBackgroundHoverBrushKey");
                // GroupCollapsed keys fill indices 72 to 81. In order, they are three background
                // states, two image-related keys, two inner border states and three outer border
                // states. Only the background and the outer border carry a Pressed entry.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupCollapsedBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("GroupCollapsedBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupCollapsedBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("GroupCollapsedBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupCollapsedBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("GroupCollapsedBackgroundPressedBrushKey");
                // The image border and image label background keys, at 75 and 76, have no state
                // suffix. That is why they break the Hover/Normal/Pressed rhythm of the
                // surrounding keys.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupCollapsedImageBorderBrushKey);
                ResourceKeyRibbonNames.Add("GroupCollapsedImageBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupCollapsedImageLabelBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("GroupCollapsedImageLabelBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupCollapsedInnerBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("GroupCollapsedInnerBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupCollapsedInnerBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("GroupCollapsedInnerBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupCollapsedOuterBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("GroupCollapsedOuterBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupCollapsedOuterBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("GroupCollapsedOuterBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupCollapsedOuterBorderPressedBrushKey);
                ResourceKeyRibbonNames.Add("GroupCollapsedOuterBorderPressedBrushKey");
                // GroupExpanded is a short block at indices 82 to 85. It has one background key,
                // one inner border key without a state, and an outer border with Hover and Normal.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupExpandedBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("GroupExpandedBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupExpandedInnerBorderBrushKey);
                ResourceKeyRibbonNames.Add("GroupExpandedInnerBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupExpandedOuterBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("GroupExpandedOuterBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupExpandedOuterBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("GroupExpandedOuterBorderNormalBrushKey");
                // GroupLabel keys take indices 86 to 90. The two DialogLauncherGlyph keys at 88
                // and 89 differ only by the digits 1 and 2, and their display strings keep those
                // digits, so the two rows can be told apart.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupLabelBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("GroupLabelBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupLabelBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("GroupLabelBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupLabelDialogLauncherGlyph1BrushKey);
                ResourceKeyRibbonNames.Add("GroupLabelDialogLauncherGlyph1BrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupLabelDialogLauncherGlyph2BrushKey);
                ResourceKeyRibbonNames.Add("GroupLabelDialogLauncherGlyph2BrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.GroupLabelForegroundBrushKey);
                ResourceKeyRibbonNames.Add("GroupLabelForegroundBrushKey");
                // KeyTip background, border and foreground follow at indices 91, 92 and 93.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.KeyTipBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("KeyTipBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.KeyTipBorderBrushKey);
                ResourceKeyRibbonNames.Add("KeyTipBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.KeyTipForegroundBrushKey);
                ResourceKeyRibbonNames.Add("KeyTipForegroundBrushKey");
                // MenuItem keys occupy 94 to 98. MenuItemForegroundBrushKey comes before
                // MenuItemForegroundDisabledBrushKey because the "B" of "BrushKey" sorts before
                // "D". The same rule puts each plain name ahead of its longer variants throughout
                // these lists.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.MenuItemCheckBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("MenuItemCheckBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.MenuItemCheckBorderBrushKey);
                ResourceKeyRibbonNames.Add("MenuItemCheckBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.MenuItemForegroundBrushKey);
                ResourceKeyRibbonNames.Add("MenuItemForegroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.MenuItemForegroundDisabledBrushKey);
                ResourceKeyRibbonNames.Add("MenuItemForegroundDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.MenuItemIconColumnBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("MenuItemIconColumnBackgroundBrushKey");
                // The labeled separator key sits at 99 and the two MenuSeparator keys at 100 and
                // 101. MenuLabeledSeparator sorts first because "L" precedes "S".
                ResourceKeysRibbon.Add(RibbonCommonDictionary.MenuLabeledSeparatorBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("MenuLabeledSeparatorBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.MenuSeparatorDarkBrushKey);
                ResourceKeyRibbonNames.Add("MenuSeparatorDarkBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.MenuSeparatorLightBrushKey);
                ResourceKeyRibbonNames.Add("MenuSeparatorLightBrushKey");
                // MonthCalendar contributes four keys at indices 102 to 105: border, glyph,
                // selection background and title background.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.MonthCalendarBorderBrushKey);
                ResourceKeyRibbonNames.Add("MonthCalendarBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.MonthCalendarGlyphBrushKey);
                ResourceKeyRibbonNames.Add("MonthCalendarGlyphBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.MonthCalendarSelectionBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("MonthCalendarSelectionBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.MonthCalendarTitleBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("MonthCalendarTitleBackgroundBrushKey");
                // PopupGallery keys take indices 106 to 112. They are the filter background, two
                // filter foreground states (Hover, Normal) and four resize grip keys: background,
                // dark, light and separator.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.PopupGalleryFilterBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("PopupGalleryFilterBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.PopupGalleryFilterForegroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("PopupGalleryFilterForegroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.PopupGalleryFilterForegroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("PopupGalleryFilterForegroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.PopupGalleryResizeGripBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("PopupGalleryResizeGripBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.PopupGalleryResizeGripDarkBrushKey);
                ResourceKeyRibbonNames.Add("PopupGalleryResizeGripDarkBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.PopupGalleryResizeGripLightBrushKey);
                ResourceKeyRibbonNames.Add("PopupGalleryResizeGripLightBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.PopupGalleryResizeGripSeparatorBrushKey);
                ResourceKeyRibbonNames.Add("PopupGalleryResizeGripSeparatorBrushKey");
                // The five Qat keys, indices 113 to 117, are three Below keys followed by two
                // OverflowPopup keys. The display strings keep the Qat prefix exactly as written.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.QatBelowBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("QatBelowBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.QatBelowInnerBorderBrushKey);
                ResourceKeyRibbonNames.Add("QatBelowInnerBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.QatBelowOuterBorderBrushKey);
                ResourceKeyRibbonNames.Add("QatBelowOuterBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.QatOverflowPopupBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("QatOverflowPopupBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.QatOverflowPopupBorderBrushKey);
                ResourceKeyRibbonNames.Add("QatOverflowPopupBorderBrushKey");
                // RibbonBackgroundBrushKey, at index 118, is the only key with the Ribbon prefix
                // that is not followed by Control, Gallery or GroupScroll. It comes first among
                // them because "B" sorts before "C" and "G".
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("RibbonBackgroundBrushKey");
                // RibbonControl is a block of 34 keys at indices 119 to 152. In order, it holds
                // one drop-down arrow key, six inner border states, two label foreground keys,
                // seven large background states, two large radial states, six outer border states,
                // one right arrow key, seven small background states and two small radial states.
                // That gives 1 + 6 + 2 + 7 + 2 + 6 + 1 + 7 + 2 = 34.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlDropDownArrowBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlDropDownArrowBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlInnerBorderDisabledBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlInnerBorderDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlInnerBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlInnerBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlInnerBorderHoverSelectedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlInnerBorderHoverSelectedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlInnerBorderPopupOpenBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlInnerBorderPopupOpenBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlInnerBorderPressedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlInnerBorderPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlInnerBorderSelectedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlInnerBorderSelectedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlLabelForegroundBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlLabelForegroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlLabelForegroundDisabledBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlLabelForegroundDisabledBrushKey");
                // The large background keys at 128 to 134 have seven states, with SemiHover after
                // Selected. In this table, SemiHover appears only on the large and small
                // RibbonControl background keys.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlLargeBackgroundDisabledBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlLargeBackgroundDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlLargeBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlLargeBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlLargeBackgroundHoverSelectedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlLargeBackgroundHoverSelectedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlLargeBackgroundPopupOpenBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlLargeBackgroundPopupOpenBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlLargeBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlLargeBackgroundPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlLargeBackgroundSelectedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlLargeBackgroundSelectedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlLargeBackgroundSemiHoverBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlLargeBackgroundSemiHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlLargeRadialBackgroundPopupOpenBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlLargeRadialBackgroundPopupOpenBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlLargeRadialBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlLargeRadialBackgroundPressedBrushKey");
                // The outer border states at 137 to 142 match the six inner border states at 120
                // to 125, in the same order. Each outer border key's index is its inner border
                // twin's plus 17; for example, Pressed is 124 inside and 141 outside.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlOuterBorderDisabledBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlOuterBorderDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlOuterBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlOuterBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlOuterBorderHoverSelectedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlOuterBorderHoverSelectedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlOuterBorderPopupOpenBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlOuterBorderPopupOpenBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlOuterBorderPressedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlOuterBorderPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlOuterBorderSelectedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlOuterBorderSelectedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlRightArrowBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlRightArrowBrushKey");
                // The small background keys at 144 to 150 mirror the large ones at 128 to 134
                // state for state. The small radial keys at 151 and 152 mirror the large radial
                // keys at 135 and 136. A small key's index is therefore its large counterpart's
                // plus 16.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundDisabledBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlSmallBackgroundDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlSmallBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundHoverSelectedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlSmallBackgroundHoverSelectedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundPopupOpenBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlSmallBackgroundPopupOpenBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlSmallBackgroundPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundSelectedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlSmallBackgroundSelectedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlSmallBackgroundSemiHoverBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlSmallBackgroundSemiHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlSmallRadialBackgroundPopupOpenBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlSmallRadialBackgroundPopupOpenBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonControlSmallRadialBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("RibbonControlSmallRadialBackgroundPressedBrushKey");
                // RibbonGallery keys take indices 153 to 162. Background and border have Hover and
                // Normal. The button background, button inner border and button outer border have
                // Disabled and Normal only.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonGalleryBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("RibbonGalleryBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonGalleryBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("RibbonGalleryBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonGalleryBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("RibbonGalleryBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonGalleryBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("RibbonGalleryBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonGalleryButtonBackgroundDisabledBrushKey);
                ResourceKeyRibbonNames.Add("RibbonGalleryButtonBackgroundDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonGalleryButtonBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("RibbonGalleryButtonBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonGalleryButtonInnerBorderDisabledBrushKey);
                ResourceKeyRibbonNames.Add("RibbonGalleryButtonInnerBorderDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonGalleryButtonInnerBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("RibbonGalleryButtonInnerBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonGalleryButtonOuterBorderDisabledBrushKey);
                ResourceKeyRibbonNames.Add("RibbonGalleryButtonOuterBorderDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonGalleryButtonOuterBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("RibbonGalleryButtonOuterBorderNormalBrushKey");
                // The two RibbonGroupScrollButton border keys, Dark then Light, sit at 163 and
                // 164.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonGroupScrollButtonBorderDarkBrushKey);
                ResourceKeyRibbonNames.Add("RibbonGroupScrollButtonBorderDarkBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.RibbonGroupScrollButtonBorderLightBrushKey);
                ResourceKeyRibbonNames.Add("RibbonGroupScrollButtonBorderLightBrushKey");
                // ScreenTip background, border and foreground follow at 165, 166 and 167.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScreenTipBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("ScreenTipBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScreenTipBorderBrushKey);
                ResourceKeyRibbonNames.Add("ScreenTipBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScreenTipForegroundBrushKey);
                ResourceKeyRibbonNames.Add("ScreenTipForegroundBrushKey");
                // The 24 ScrollBar keys span indices 168 to 191. The horizontal button keys at 168
                // to 172 are five keys: three background states, then the alternate foreground,
                // then the plain foreground. The shared inner and outer border states come next,
                // at 173 to 178, because Horizontal, Inner, Outer and Vertical sort in that order.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonHorizontalBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonHorizontalBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonHorizontalBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonHorizontalBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonHorizontalBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonHorizontalBackgroundPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonHorizontalForegroundAlternateBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonHorizontalForegroundAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonHorizontalForegroundBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonHorizontalForegroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonInnerBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonInnerBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonInnerBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonInnerBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonInnerBorderPressedBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonInnerBorderPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonOuterBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonOuterBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonOuterBorderNormalBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonOuterBorderNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonOuterBorderPressedBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonOuterBorderPressedBrushKey");
                // The vertical button run at 179 to 183 follows the same five-key order as the
                // horizontal run at 168 to 172. Each vertical key is 11 places after its
                // horizontal twin.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonVerticalBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonVerticalBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonVerticalBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonVerticalBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonVerticalBackgroundPressedBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonVerticalBackgroundPressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonVerticalForegroundAlternateBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonVerticalForegroundAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarButtonVerticalForegroundBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarButtonVerticalForegroundBrushKey");
                // The thumb decoration keys, Dark then Light, sit at 184 and 185, between the
                // vertical button run and the track keys.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarThumbDecorationDarkBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarThumbDecorationDarkBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarThumbDecorationLightBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarThumbDecorationLightBrushKey");
                // The six Track keys at 186 to 191 each come as an Alternate key followed by its
                // plain form, because "Alternate" sorts before "BrushKey". The border pair comes
                // first, then the horizontal and vertical background pairs.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarTrackBorderAlternateBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarTrackBorderAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarTrackBorderBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarTrackBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarTrackHorizontalBackgroundAlternateBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarTrackHorizontalBackgroundAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarTrackHorizontalBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarTrackHorizontalBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarTrackVerticalBackgroundAlternateBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarTrackVerticalBackgroundAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.ScrollBarTrackVerticalBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("ScrollBarTrackVerticalBackgroundBrushKey");
                // SeparatorDark and SeparatorLight take 192 and 193. They are separate entries
                // from the MenuSeparator pair at 100 and 101 and get their own value slots.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.SeparatorDarkBrushKey);
                ResourceKeyRibbonNames.Add("SeparatorDarkBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.SeparatorLightBrushKey);
                ResourceKeyRibbonNames.Add("SeparatorLightBrushKey");
                // StatusBar keys occupy indices 194 to 207, fourteen in all. The slider accounts
                // for seven of them, from its border at 201 through the button keys to the two
                // track keys at 206 and 207.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarBorderBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarButtonGroupBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarButtonGroupBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarButtonGroupBorderBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarButtonGroupBorderBrushKey");
                // The item background entries put the Alternate key first, at 197, and the plain
                // one at 198. The resize grip pair follows at 199 and 200.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarItemBackgroundAlternateBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarItemBackgroundAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarItemBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarItemBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarResizeGripDarkBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarResizeGripDarkBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarResizeGripLightBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarResizeGripLightBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarSliderBorderBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarSliderBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarSliderButtonBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarSliderButtonBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarSliderButtonGlyphBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarSliderButtonGlyphBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarSliderButtonInnerBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarSliderButtonInnerBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarSliderButtonOuterBackgroundNormalBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarSliderButtonOuterBackgroundNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarSliderTrackDarkBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarSliderTrackDarkBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.StatusBarSliderTrackLightBrushKey);
                ResourceKeyRibbonNames.Add("StatusBarSliderTrackLightBrushKey");
                // Tab keys take indices 208 to 229, 22 entries. Bottom variants come before their
                // plain forms because "Bo" sorts before "Br". For example,
                // TabBackgroundFocusedBottom is at 208 and TabBackgroundFocused at 209.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabBackgroundFocusedBottomBrushKey);
                ResourceKeyRibbonNames.Add("TabBackgroundFocusedBottomBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabBackgroundFocusedBrushKey);
                ResourceKeyRibbonNames.Add("TabBackgroundFocusedBrushKey");
                // The two highlight hover background keys, Alternate first, sit at 210 and 211.
                // The plain hover background follows at 212, then the Selected pair at 213 and
                // 214.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabBackgroundHighlightAlternateHoverBrushKey);
                ResourceKeyRibbonNames.Add("TabBackgroundHighlightAlternateHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabBackgroundHighlightHoverBrushKey);
                ResourceKeyRibbonNames.Add("TabBackgroundHighlightHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabBackgroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("TabBackgroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabBackgroundSelectedBottomBrushKey);
                ResourceKeyRibbonNames.Add("TabBackgroundSelectedBottomBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabBackgroundSelectedBrushKey);
                ResourceKeyRibbonNames.Add("TabBackgroundSelectedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabBorderHighlightHoverBrushKey);
                ResourceKeyRibbonNames.Add("TabBorderHighlightHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabBorderHighlightHoverSelectedBrushKey);
                ResourceKeyRibbonNames.Add("TabBorderHighlightHoverSelectedBrushKey");
                // TabContent background, inner border and outer border take 217 to 219. The two
                // foreground keys follow at 220 and 221.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabContentBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("TabContentBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabContentInnerBorderBrushKey);
                ResourceKeyRibbonNames.Add("TabContentInnerBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabContentOuterBorderBrushKey);
                ResourceKeyRibbonNames.Add("TabContentOuterBorderBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabForegroundHoverBrushKey);
                ResourceKeyRibbonNames.Add("TabForegroundHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabForegroundSelectedBrushKey);
                ResourceKeyRibbonNames.Add("TabForegroundSelectedBrushKey");
                // The tab inner border has Focused, HoverSelected and Selected, at 222 to 224. The
                // outer border adds a plain Hover state, for four entries at 225 to 228. The
                // separator key at 229 is the last Tab entry.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabInnerBorderFocusedBrushKey);
                ResourceKeyRibbonNames.Add("TabInnerBorderFocusedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabInnerBorderHoverSelectedBrushKey);
                ResourceKeyRibbonNames.Add("TabInnerBorderHoverSelectedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabInnerBorderSelectedBrushKey);
                ResourceKeyRibbonNames.Add("TabInnerBorderSelectedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabOuterBorderFocusedBrushKey);
                ResourceKeyRibbonNames.Add("TabOuterBorderFocusedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabOuterBorderHoverBrushKey);
                ResourceKeyRibbonNames.Add("TabOuterBorderHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabOuterBorderHoverSelectedBrushKey);
                ResourceKeyRibbonNames.Add("TabOuterBorderHoverSelectedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabOuterBorderSelectedBrushKey);
                ResourceKeyRibbonNames.Add("TabOuterBorderSelectedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.TabSeparatorBrushKey);
                ResourceKeyRibbonNames.Add("TabSeparatorBrushKey");
                // Window keys begin at index 230 with the background key. The border pair follows
                // at 231 and 232. From here on, where a key has both an Active and an Inactive
                // form, the Active one is always listed first.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("WindowBackgroundBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowBorderActiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowBorderActiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowBorderInactiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowBorderInactiveBrushKey");
                // The four inner border sides, Bottom, Left, Right and Top, each have Active and
                // Inactive forms and take indices 233 to 240. Each side's Inactive key is one past
                // its Active key; for example, Right is 237 and 238.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowInnerBottomBorderActiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowInnerBottomBorderActiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowInnerBottomBorderInactiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowInnerBottomBorderInactiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowInnerLeftBorderActiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowInnerLeftBorderActiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowInnerLeftBorderInactiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowInnerLeftBorderInactiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowInnerRightBorderActiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowInnerRightBorderActiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowInnerRightBorderInactiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowInnerRightBorderInactiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowInnerTopBorderActiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowInnerTopBorderActiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowInnerTopBorderInactiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowInnerTopBorderInactiveBrushKey");
                // WindowTitleBar keys form the largest group, 71 keys at indices 241 to 311. The
                // application name foreground pair comes first at 241 and 242, then the background
                // pair at 243 and 244, then the four button runs.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarApplicationNameForegroundActiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarApplicationNameForegroundActiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarApplicationNameForegroundInactiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarApplicationNameForegroundInactiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarBackgroundActiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarBackgroundActiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarBackgroundInactiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarBackgroundInactiveBrushKey");
                // The title bar button backgrounds are twenty keys at 245 to 264. Active buttons
                // have six states: Disabled, Hover, HoverHighlight, Normal, Pressed and
                // PressedHighlight. Inactive buttons have four, with no Pressed or
                // PressedHighlight. Each state appears as Alternate, then plain, so 2×6 + 2×4 =
                // 20.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActiveDisabledAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundActiveDisabledAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActiveDisabledBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundActiveDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActiveHoverAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundActiveHoverAlternateBrushKey");
                // Each Highlight pair follows its base state. ActiveHover is at 248,
                // ActiveHoverHighlightAlternate at 249 and ActiveHoverHighlight at 250, before the
                // Normal pair begins at 251.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActiveHoverBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundActiveHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActiveHoverHighlightAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundActiveHoverHighlightAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActiveHoverHighlightBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundActiveHoverHighlightBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActiveNormalAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundActiveNormalAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActiveNormalBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundActiveNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActivePressedAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundActivePressedAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActivePressedBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundActivePressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActivePressedHighlightAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundActivePressedHighlightAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundActivePressedHighlightBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundActivePressedHighlightBrushKey");
                // The inactive background entries start at index 257 with the Disabled pair and
                // end with the Normal pair at 263 and 264. No inactive Pressed key follows.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundInactiveDisabledAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundInactiveDisabledAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundInactiveDisabledBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundInactiveDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundInactiveHoverAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundInactiveHoverAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundInactiveHoverBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundInactiveHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundInactiveHoverHighlightAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundInactiveHoverHighlightAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundInactiveHoverHighlightBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundInactiveHoverHighlightBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundInactiveNormalAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundInactiveNormalAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonBackgroundInactiveNormalBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonBackgroundInactiveNormalBrushKey");
                // The button foreground keys, 265 to 278, drop the Highlight variants. Four Active
                // states and three Inactive states, each with an Alternate twin, give 8 + 6 = 14.
                // The inner border run (279 to 292) and the outer border run (293 to 306) repeat
                // this 14-key pattern exactly, so a state's offset within its run is the same in
                // all three.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundActiveDisabledAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundActiveDisabledAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundActiveDisabledBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundActiveDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundActiveHoverAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundActiveHoverAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundActiveHoverBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundActiveHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundActiveNormalAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundActiveNormalAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundActiveNormalBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundActiveNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundActivePressedAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundActivePressedAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundActivePressedBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundActivePressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundInactiveDisabledAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundInactiveDisabledAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundInactiveDisabledBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundInactiveDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundInactiveHoverAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundInactiveHoverAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundInactiveHoverBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundInactiveHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundInactiveNormalAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundInactiveNormalAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonForegroundInactiveNormalBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonForegroundInactiveNormalBrushKey");
                // The shared pattern in practice:
                // WindowTitleBarButtonInnerBorderActiveHoverBrushKey is at offset 3 in its run, so
                // it sits at 279 + 3 = 282. The matching foreground key sits at 265 + 3 = 268.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderActiveDisabledAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderActiveDisabledAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderActiveDisabledBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderActiveDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderActiveHoverAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderActiveHoverAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderActiveHoverBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderActiveHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderActiveNormalAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderActiveNormalAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderActiveNormalBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderActiveNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderActivePressedAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderActivePressedAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderActivePressedBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderActivePressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderInactiveDisabledAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderInactiveDisabledAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderInactiveDisabledBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderInactiveDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderInactiveHoverAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderInactiveHoverAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderInactiveHoverBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderInactiveHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderInactiveNormalAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderInactiveNormalAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonInnerBorderInactiveNormalBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonInnerBorderInactiveNormalBrushKey");
                // The outer border run starts at 293. With the same offsets, the ActiveNormal key
                // is at 293 + 5 = 298 and the InactiveNormal key, at offset 13, closes the run at
                // 306.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderActiveDisabledAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonOuterBorderActiveDisabledAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderActiveDisabledBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonOuterBorderActiveDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderActiveHoverAlternateBrushKey);
                ResourceKeyRibbonNames.Add("XXWindowTitleBarButtonOuterBorderActiveHoverAlternateBrushKeyXX");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderActiveHoverBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonOuterBorderActiveHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderActiveNormalAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonOuterBorderActiveNormalAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderActiveNormalBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonOuterBorderActiveNormalBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderActivePressedAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonOuterBorderActivePressedAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderActivePressedBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonOuterBorderActivePressedBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderInactiveDisabledAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonOuterBorderInactiveDisabledAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderInactiveDisabledBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonOuterBorderInactiveDisabledBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderInactiveHoverAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonOuterBorderInactiveHoverAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderInactiveHoverBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonOuterBorderInactiveHoverBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderInactiveNormalAlternateBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonOuterBorderInactiveNormalAlternateBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarButtonOuterBorderInactiveNormalBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarButtonOuterBorderInactiveNormalBrushKey");
                // After the button runs come the document name foreground pair at 307 and 308 and
                // the single ForegroundShadowActive key at 309, which has no Inactive partner in
                // this list. The title bar inner border pair at 310 and 311 ends the group.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarDocumentNameForegroundActiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarDocumentNameForegroundActiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarDocumentNameForegroundInactiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarDocumentNameForegroundInactiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarForegroundShadowActiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarForegroundShadowActiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarInnerBorderActiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarInnerBorderActiveBrushKey");
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowTitleBarInnerBorderInactiveBrushKey);
                ResourceKeyRibbonNames.Add("WindowTitleBarInnerBorderInactiveBrushKey");
                // WindowWorkspaceBackgroundBrushKey is the last Ribbon pair, at index 312, which
                // gives 313 keys from an empty start. The null-padding loop that follows takes its
                // length from ResourceKeysRibbon.Count, so any pair added before the loop gets a
                // slot without further edits. The loop counts the whole key list, not just this
                // run, so ResourceKeyRibbonValues ends up as long as the key list only if both
                // started equally long.
                ResourceKeysRibbon.Add(RibbonCommonDictionary.WindowWorkspaceBackgroundBrushKey);
                ResourceKeyRibbonNames.Add("WindowWorkspaceBackgroundBrushKey");

                // Add empty null objects to populate the resource values
                for (int Counter = 0; Counter < ResourceKeysRibbon.Count; Counter++)
                    ResourceKeyRibbonValues.Add(null);

                // Capture resource keys and their names for display to the end-user
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.BackgroundBrushKey);
                // The display string BackgroundBrushKey also appears in the NavigationBar and
                // Wizard tables. WindowBackgroundBrushKey appears in both the Ribbon and
                // NavigationBar tables. A name string therefore identifies a key only together
                // with the list it came from.
                ResourceKeyExplorerBarNames.Add("BackgroundBrushKey");
                // ExplorerBar indices restart at 0 because these are separate lists from the
                // Ribbon ones. The table holds 17 keys, indices 0 to 16. After the background key
                // at 0, the expander background pair takes 1 and 2 and the border pair takes 3 and
                // 4, each as NormalAlternate followed by Normal.
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderBackgroundNormalAlternateBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderBackgroundNormalAlternateBrushKey");
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderBackgroundNormalBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderBackgroundNormalBrushKey");
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderBorderNormalAlternateBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderBorderNormalAlternateBrushKey");
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderBorderNormalBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderBorderNormalBrushKey");
                // The expander header background keys, 5 to 8, give Hover and Normal each an
                // Alternate form, with the Alternate first. The header button background and
                // border follow at 9 to 12, with Normal states only.
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderHeaderBackgroundHoverAlternateBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderHeaderBackgroundHoverAlternateBrushKey");
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderHeaderBackgroundHoverBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderHeaderBackgroundHoverBrushKey");
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderHeaderBackgroundNormalAlternateBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderHeaderBackgroundNormalAlternateBrushKey");
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderHeaderBackgroundNormalBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderHeaderBackgroundNormalBrushKey");
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderHeaderButtonBackgroundNormalAlternateBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderHeaderButtonBackgroundNormalAlternateBrushKey");
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderHeaderButtonBackgroundNormalBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderHeaderButtonBackgroundNormalBrushKey");
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderHeaderButtonBorderNormalAlternateBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderHeaderButtonBorderNormalAlternateBrushKey");
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderHeaderButtonBorderNormalBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderHeaderButtonBorderNormalBrushKey");
                // The four header foreground keys at 13 to 16 close the ExplorerBar table, in the
                // same Alternate-then-plain order for Hover and then Normal. The following loop
                // then pads ResourceKeyExplorerBarValues with 17 nulls from an empty start.
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderHeaderForegroundHoverAlternateBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderHeaderForegroundHoverAlternateBrushKey");
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderHeaderForegroundHoverBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderHeaderForegroundHoverBrushKey");
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderHeaderForegroundNormalAlternateBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderHeaderForegroundNormalAlternateBrushKey");
                ResourceKeysExplorerBar.Add(ExplorerBarCommonDictionary.ExpanderHeaderForegroundNormalBrushKey);
                ResourceKeyExplorerBarNames.Add("ExpanderHeaderForegroundNormalBrushKey");

                // Add empty null objects to populate the resource values
                for (int Counter = 0; Counter < ResourceKeysExplorerBar.Count; Counter++)
                    ResourceKeyExplorerBarValues.Add(null);

                // Capture resource keys and their names for display to the end-user
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.BackgroundBrushKey);
                ResourceKeyNavigationBarNames.Add("BackgroundBrushKey");
                // NavigationBar numbering restarts at 0 with the background key, and the border
                // key is 1. This table holds 46 keys, indices 0 to 45, and its value list gets
                // that many nulls after the last pair.
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.BorderBrushKey);
                ResourceKeyNavigationBarNames.Add("BorderBrushKey");
                // The ExpanderAlternate keys form a block of twenty at indices 2 to 21. The first
                // seven are header keys: border Hover and Normal, a Normal foreground, and inner
                // and outer background Hover and Normal. The remaining thirteen belong to the
                // toggle button.
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateHeaderBorderHoverBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateHeaderBorderHoverBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateHeaderBorderNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateHeaderBorderNormalBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateHeaderForegroundNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateHeaderForegroundNormalBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateHeaderInnerBackgroundHoverBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateHeaderInnerBackgroundHoverBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateHeaderInnerBackgroundNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateHeaderInnerBackgroundNormalBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateHeaderOuterBackgroundHoverBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateHeaderOuterBackgroundHoverBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateHeaderOuterBackgroundNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateHeaderOuterBackgroundNormalBrushKey");
                // The toggle button keys start at index 9. Its background, glyph border, inner
                // border and outer border each have Hover, Normal and Pressed, in that order, so a
                // part's Pressed key is always two past its Hover key. The single glyph fill key
                // at 15 sits between the glyph border and inner border runs.
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateToggleButtonBackgroundHoverBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateToggleButtonBackgroundHoverBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateToggleButtonBackgroundNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateToggleButtonBackgroundNormalBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateToggleButtonBackgroundPressedBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateToggleButtonBackgroundPressedBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateToggleButtonGlyphBorderHoverBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateToggleButtonGlyphBorderHoverBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateToggleButtonGlyphBorderNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateToggleButtonGlyphBorderNormalBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateToggleButtonGlyphBorderPressedBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateToggleButtonGlyphBorderPressedBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateToggleButtonGlyphFillBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateToggleButtonGlyphFillBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateToggleButtonInnerBorderHoverBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateToggleButtonInnerBorderHoverBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateToggleButtonInnerBorderNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateToggleButtonInnerBorderNormalBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateToggleButtonInnerBorderPressedBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateToggleButtonInnerBorderPressedBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateToggleButtonOuterBorderHoverBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateToggleButtonOuterBorderHoverBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateToggleButtonOuterBorderNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateToggleButtonOuterBorderNormalBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderAlternateToggleButtonOuterBorderPressedBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderAlternateToggleButtonOuterBorderPressedBrushKey");
                // The non-alternate expander header keys, 22 to 25, are an accent key, a
                // background with Hover and Normal, and a Normal foreground.
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderHeaderAccentBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderHeaderAccentBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderHeaderBackgroundHoverBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderHeaderBackgroundHoverBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderHeaderBackgroundNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderHeaderBackgroundNormalBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.ExpanderHeaderForegroundNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("ExpanderHeaderForegroundNormalBrushKey");
                // The bar's own header keys take 26 to 30: an accent key, a Normal background,
                // button background Hover and Pressed, and a Normal foreground. The menu
                // background sits at 31.
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.HeaderAccentBrushKey);
                ResourceKeyNavigationBarNames.Add("HeaderAccentBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.HeaderBackgroundNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("HeaderBackgroundNormalBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.HeaderButtonBackgroundHoverBrushKey);
                ResourceKeyNavigationBarNames.Add("HeaderButtonBackgroundHoverBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.HeaderButtonBackgroundPressedBrushKey);
                ResourceKeyNavigationBarNames.Add("HeaderButtonBackgroundPressedBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.HeaderForegroundNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("HeaderForegroundNormalBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.MenuBackgroundBrushKey);
                ResourceKeyNavigationBarNames.Add("MenuBackgroundBrushKey");
                // The MinimizedPopupToggleButton keys, 32 to 37, have four background states
                // (Hover, HoverSelected, Normal, Selected) and two foreground states (Disabled,
                // Normal).
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.MinimizedPopupToggleButtonBackgroundHoverBrushKey);
                ResourceKeyNavigationBarNames.Add("MinimizedPopupToggleButtonBackgroundHoverBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.MinimizedPopupToggleButtonBackgroundHoverSelectedBrushKey);
                ResourceKeyNavigationBarNames.Add("MinimizedPopupToggleButtonBackgroundHoverSelectedBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.MinimizedPopupToggleButtonBackgroundNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("MinimizedPopupToggleButtonBackgroundNormalBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.MinimizedPopupToggleButtonBackgroundSelectedBrushKey);
                ResourceKeyNavigationBarNames.Add("MinimizedPopupToggleButtonBackgroundSelectedBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.MinimizedPopupToggleButtonForegroundDisabledBrushKey);
                ResourceKeyNavigationBarNames.Add("MinimizedPopupToggleButtonForegroundDisabledBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.MinimizedPopupToggleButtonForegroundNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("MinimizedPopupToggleButtonForegroundNormalBrushKey");
                // The PaneHeader keys, 38 to 43, use the same four background states as the
                // minimized toggle button. They are followed by Normal and Selected foreground
                // keys instead of Disabled and Normal.
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.PaneHeaderBackgroundHoverBrushKey);
                ResourceKeyNavigationBarNames.Add("PaneHeaderBackgroundHoverBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.PaneHeaderBackgroundHoverSelectedBrushKey);
                ResourceKeyNavigationBarNames.Add("PaneHeaderBackgroundHoverSelectedBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.PaneHeaderBackgroundNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("PaneHeaderBackgroundNormalBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.PaneHeaderBackgroundSelectedBrushKey);
                ResourceKeyNavigationBarNames.Add("PaneHeaderBackgroundSelectedBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.PaneHeaderForegroundNormalBrushKey);
                ResourceKeyNavigationBarNames.Add("PaneHeaderForegroundNormalBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.PaneHeaderForegroundSelectedBrushKey);
                ResourceKeyNavigationBarNames.Add("PaneHeaderForegroundSelectedBrushKey");
                // The splitter background at 44 and the window background at 45 end the table. The
                // next loop then pads ResourceKeyNavigationBarValues to 46 nulls from an empty
                // start.
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.SplitterBackgroundBrushKey);
                ResourceKeyNavigationBarNames.Add("SplitterBackgroundBrushKey");
                ResourceKeysNavigationBar.Add(NavigationBarCommonDictionary.WindowBackgroundBrushKey);
                ResourceKeyNavigationBarNames.Add("WindowBackgroundBrushKey");

                // Add empty null objects to populate the resource values
                for (int Counter = 0; Counter < ResourceKeysNavigationBar.Count; Counter++)
                    ResourceKeyNavigationBarValues.Add(null);

                // Capture resource keys and their names for display to the end-user
                ResourceKeysWizard.Add(WizardCommonDictionary.BackgroundBrushKey);
                ResourceKeyWizardNames.Add("BackgroundBrushKey");
                // Wizard numbering restarts at 0 with the background key, and the two
                // ButtonContainer keys take 1 and 2. With eleven keys, this is the smallest of the
                // four tables.
                ResourceKeysWizard.Add(WizardCommonDictionary.ButtonContainerBackgroundBrushKey);
                ResourceKeyWizardNames.Add("ButtonContainerBackgroundBrushKey");
                ResourceKeysWizard.Add(WizardCommonDictionary.ButtonContainerBorderBrushKey);
                ResourceKeyWizardNames.Add("ButtonContainerBorderBrushKey");
                // The page keys come in three groups: Blank (3 and 4), Exterior (5 to 7) and
                // Interior (8 to 10). Exterior and Interior each have a border key between the
                // background and the header background; Blank does not.
                ResourceKeysWizard.Add(WizardCommonDictionary.PageBlankBackgroundBrushKey);
                ResourceKeyWizardNames.Add("PageBlankBackgroundBrushKey");
                ResourceKeysWizard.Add(WizardCommonDictionary.PageBlankHeaderBackgroundBrushKey);
                ResourceKeyWizardNames.Add("PageBlankHeaderBackgroundBrushKey");
                ResourceKeysWizard.Add(WizardCommonDictionary.PageExteriorBackgroundBrushKey);
                ResourceKeyWizardNames.Add("PageExteriorBackgroundBrushKey");
                ResourceKeysWizard.Add(WizardCommonDictionary.PageExteriorBorderBrushKey);
                ResourceKeyWizardNames.Add("PageExteriorBorderBrushKey);");
                ResourceKeysWizard.Add(WizardCommonDictionary.PageExteriorHeaderBackgroundBrushKey);
                ResourceKeyWizardNames.Add("PageExteriorHeaderBackgroundBrushKey");
                // The PageInterior keys are the method's last three keys, at 8 to 10, so the
                // Wizard value list receives 11 nulls from an empty start. The Wizard table is
                // built last even though its dictionary was the second one appended to
                // CustomResourceDictionaryList.
                ResourceKeysWizard.Add(WizardCommonDictionary.PageInteriorBackgroundBrushKey);
                ResourceKeyWizardNames.Add("PageInteriorBackgroundBrushKey");
                ResourceKeysWizard.Add(WizardCommonDictionary.PageInteriorBorderBrushKey);
                ResourceKeyWizardNames.Add("PageInteriorBorderBrushKey");
                ResourceKeysWizard.Add(WizardCommonDictionary.PageInteriorHeaderBackgroundBrushKey);
                ResourceKeyWizardNames.Add("PageInteriorHeaderBackgroundBrushKey");

                // Add empty null objects to populate the resource values
                for (int Counter = 0; Counter < ResourceKeysWizard.Count; Counter++)
                    ResourceKeyWizardValues.Add(null);
            }
        }
    }
}
