/*
 * Builds the item lists behind two ribbon menus: the calculation-attachment forms and the
 * preparatory declaration forms. The choice depends on the licence flag Instance.LicensePrivat and
 * on the kind of return from GetTypeOfDeclaration. Each method replaces its list fields with new
 * ArrayLists, fills them with MenuItemDescription entries, and nests the filled group lists inside
 * an outer ArrayList. The two methods read the licence flag in opposite ways: a private licence
 * disables the calculation attachments but always gets the three preparatory forms. Neither method
 * attaches the lists to a control. Only the popup button's enabled state is set here, so a caller
 * must read the fields after calling these methods to get the current menu.
 */
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CoreMain;

namespace WinSkattMainClass
{
    /// <summary>
    ///     Class som styr inläsningen av delblanketterna, samt beräkningen för helblanketten INK1.
    /// </summary>
    public partial class WinSkattMain : MainCore
    {
        /// <summary>
        /// Rebuilds the calculation-attachment menu. It gets its result by resetting ten lists,
        /// filling groups 1 to 8 from the declaration-type switch, always filling group 9, and then
        /// nesting all nine groups in the outer list. With a private licence it only disables the
        /// popup and leaves every list empty, so the outer list has zero groups. Worked counts for
        /// the non-private path: P1 gives 7+7+5+2+2+1+1+5+4 = 34 entries, P2 gives
        /// 4+0+3+0+0+0+0+4+4 = 15, P3 gives 23, P4 gives 14, and the default gives 38. The outer
        /// list holds nine groups in each of these cases.
        /// </summary>
        public void InitMenuBerakningsbilagor()
        {
            // New lists are created on every call, so a second call replaces the menu instead of
            // appending to it. Any reference to the old lists held elsewhere keeps the old
            // contents, because only the fields are reassigned.
            _arrayBerakningsbilagor = new ArrayList();
            // The numbered group fields end up at outer positions 0 to 8 in numeric order. Group 1
            // is index 0 and group 9 is index 8.
            _arrayBerakningsbilagor1 = new ArrayList();
            _arrayBerakningsbilagor2 = new ArrayList();
            _arrayBerakningsbilagor3 = new ArrayList();
            _arrayBerakningsbilagor4 = new ArrayList();
            _arrayBerakningsbilagor5 = new ArrayList();
            _arrayBerakningsbilagor6 = new ArrayList();
            _arrayBerakningsbilagor7 = new ArrayList();
            _arrayBerakningsbilagor8 = new ArrayList();
            _arrayBerakningsbilagor9 = new ArrayList();

            // The popup is looked up by name on the main window each time. This method only
            // toggles its IsEnabled. The lists built below are not bound to it here.
            var berakningsbilagor = MainWindow.FindName("rpbBerakningsbilagor") as PopupButton;
            // A private licence skips the whole attachment menu: the popup is disabled and all ten
            // lists stay empty. The preparatory-forms method below treats this flag the other way
            // round.
            if (!Instance.LicensePrivat)
            {
                // The popup is set back to enabled on this path because an earlier call under a
                // private licence may have disabled it.
                berakningsbilagor.IsEnabled = true;
                // Each case fills groups 1 to 8 by kind of return. A case may leave some groups
                // empty: P2 adds nothing to groups 2, 4, 5, 6 and 7, and P4 adds nothing to
                // group 2. Each menu entry is built from four arguments: a label with the form
                // code and description separated by tabs, a form key starting with "P_", an image
                // resource path, and true.
                switch (GetTypeOfDeclaration())
                {
                    // P1 covers the securities, business, agriculture, forestry, benefit,
                    // property and summary attachments. It also includes BSLUT, which only this
                    // case and the default case add.
                    case DeclarationType.P1:
                        // Group 1 for P1 has seven securities and wealth entries, from BAT to BIA.
                        // BIA appears in this case only.
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAT\tAktietransaktioner\t",
                            "P_BAT", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        // This BSA label has no tab inside its description. P3, P4 and the default
                        // case split the same description with an extra tab, so the key P_BSA is
                        // shown with different label text depending on the case.
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BSA\tSammanställning försäljning av marknadsnoterade aktier\t",
                            "P_BSA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAR\tAvyttring av räntebärande värdepapper\t",
                            "P_BAR", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BSU\tSammanställning över uppskovsbelopp på aktier\t",
                            "P_BSU", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BK10\tUnderbilaga till blankett K10\t",
                            "P_BK10", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BFU\tFörmögenhet och utdelning\t",
                            "P_BFU", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BIA\tInvesteraravdrag\t",
                            "P_BIA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Group 2 holds the business-result and interest-allocation attachments.
                        // Only P1 and the default case fill it.
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "BNE\tBeräkningsbilaga till NE/NEA (Resultatberäkning - Förenklat årsb.)",
                            "P_BNE", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        // Group 2 here and in the default case holds the same seven entries in the
                        // same order, BNE through BRN.
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "BRE\tRäntefördelning och expansionsfond\t",
                            "P_BRE", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "FN6\tFastighetsbilaga BRE - Anläggningsfastigheter\t",
                            "P_FN6", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "BN6\tRäntefördelning och expansionsfond\t",
                            "P_BN6", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "BR\tRäntefördelning från tax 1995\t",
                            "P_BR", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "BJA\tJusterad anskaffningsutgift för handelsbolag\t",
                            "P_BJA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "BRN\tRäntor i näringsverksamhet och privat\t",
                            "P_BRN", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Group 3 for P1 has five entries: BPF, BLS, BPN, BBLS and BPR. Entries
                        // keep the order in which they are added.
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BPF\tPeriodiseringsfond\t",
                            "P_BPF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        // The BLS entry uses the key P_QUADETIX, not a key built from its code.
                        // Anything that looks up this form by key must use P_QUADETIX. The same
                        // pairing is repeated in every case.
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BLS\tLöne- och avkastningsskatt\t",
                            "P_QUADETIX", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BPN\tAvdrag för pensionspremier i näring\t",
                            "P_BPN", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BBLS\tLatent skatteskuld\t",
                            "P_BBLS", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BPR\tPrivata kostnader och uttag i rörelsen\t",
                            "P_BPR", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Group 4 for P1 has both agriculture entries, BJB and BPJ. P4 keeps only
                        // BJB.
                        _arrayBerakningsbilagor4.Add(new MenuItemDescription(
                            "BJB\tLager i jordbruk\t",
                            "P_BJB", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor4.Add(new MenuItemDescription(
                            "BPJ\tPrivata kostnader och uttag i jordbruk\t",
                            "P_BPJ", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Group 5 here has both BSK and BSKA, in that order, as in P3 and the
                        // default case.
                        _arrayBerakningsbilagor5.Add(new MenuItemDescription(
                            "BSK\tSkogskonto/skogsskadekonto\t",
                            "P_BSK", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor5.Add(new MenuItemDescription(
                            "BSKA\tSkogsavdrag\t",
                            "P_BSKA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Groups 6 and 7 hold one entry each, BBF and BDF. Every case except P2
                        // adds them.
                        _arrayBerakningsbilagor6.Add(new MenuItemDescription(
                            "BBF\tBilförmånsvärde\t",
                            "P_BBF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        _arrayBerakningsbilagor7.Add(new MenuItemDescription(
                            "BDF\tDelavyttring vid fastighetsförsäljning\t",
                            "P_BDF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Every case starts group 8 with SB1, SB2, EGEN and MOMSD in this order.
                        // The MOMSD entry's key is P_ARSMOMS, not one built from its code.
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "SB1\tSummeringsbilaga med en beloppskolumn\t",
                            "P_SB1", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "SB2\tSummeringsbilaga med två beloppskolumner\t",
                            "P_SB2", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "EGEN\tEgen bilaga\t\t",
                            "P_EGEN", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "MOMSD\tMomsdeklarationsunderlag\t\t",
                            "P_ARSMOMS", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        // This BSLUT label uses a space between code and description and has no
                        // tab. The default case writes "BSLUT \t" instead, so the same key P_BSLUT
                        // shows different label text under the two cases.
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "BSLUT Slutligt underskott",
                            "P_BSLUT", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        // After the switch, group 9 is filled the same way for every kind of
                        // return.
                        break;
                    // P2 offers the capital-placement attachments (BAA, BAAb, BAAHB, BAR), the
                    // limited-company allocation reserve and BLS, plus the summary group. It is
                    // the only named case that adds BPFAB and BPBF.
                    case DeclarationType.P2:
                        // Group 1 for P2 has four entries: the three BAA-family forms and BAR.
                        // None of the share-transaction, summary or wealth forms from P1 are
                        // included.
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAA\tAvyttring av kapitalplaceringar m.m.\t",
                            "P_BAA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAAb\tUnderbilaga till BAA och BAAHB\t",
                            "P_BAAB", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAAHB\tAvyttring av kapitalplaceringar i HB\t",
                            "P_BAAHB", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAR\tAvyttring av räntebärande värdepapper\t",
                            "P_BAR", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Group 3 for P2 lists BPFAB and BPBF before BLS, so BLS is the third
                        // entry here. In P1 and P3 it is the second.
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BPFAB\tPeriodiseringsfond - Aktiebolag\t",
                            "P_BPFAB", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BPBF\tPrivatbostadsrättsförening överskott/underskott\t",
                            "P_BPBF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BLS\tLöne- och avkastningsskatt\t",
                            "P_QUADETIX", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // The summary group for P2 has the four shared entries and no BSLUT.
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "SB1\tSummeringsbilaga med en beloppskolumn\t",
                            "P_SB1", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "SB2\tSummeringsbilaga med två beloppskolumner\t",
                            "P_SB2", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "EGEN\tEgen bilaga\t\t",
                            "P_EGEN", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "MOMSD\tMomsdeklarationsunderlag\t\t",
                            "P_ARSMOMS", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        // Groups 2, 4, 5, 6 and 7 stay empty for P2, but they are still added to
                        // the outer list. The positions of groups 8 and 9 therefore stay at
                        // indices 7 and 8.
                        break;

                    // P3 is like P1 without the business-result group 2, the agriculture group
                    // 4, BSU, BK10, BIA, BPR and BSLUT. It adds the BAA family on top.
                    case DeclarationType.P3:
                        // Group 1 for P3 lists the BAA family first and then BAT, BSA, BAR and
                        // BFU, which gives seven entries.
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAA\tAvyttring av kapitalplaceringar m.m.\t",
                            "P_BAA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAAb\tUnderbilaga till BAA och BAAHB\t",
                            "P_BAAB", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAAHB\tAvyttring av kapitalplaceringar i HB\t",
                            "P_BAAHB", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAT\tAktietransaktioner\t",
                            "P_BAT", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BSA\tSammanställning\taktieförsäljning, marknadsnoterade aktier\t",
                            "P_BSA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAR\tAvyttring av räntebärande värdepapper\t",
                            "P_BAR", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BFU\tFörmögenhet och utdelning\t",
                            "P_BFU", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Group 3 for P3 has the first four P1 entries in the same order: BPF,
                        // BLS, BPN and BBLS.
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BPF\tPeriodiseringsfond\t",
                            "P_BPF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BLS\tLöne- och avkastningsskatt\t",
                            "P_QUADETIX", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BPN\tAvdrag för pensionspremier i näring\t",
                            "P_BPN", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BBLS\tLatent skatteskuld\t",
                            "P_BBLS", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Group 5 for P3 matches P1 with both forestry entries. Group 4 is left
                        // empty in this case.
                        _arrayBerakningsbilagor5.Add(new MenuItemDescription(
                            "BSK\tSkogskonto/skogsskadekonto\t",
                            "P_BSK", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor5.Add(new MenuItemDescription(
                            "BSKA\tSkogsavdrag\t",
                            "P_BSKA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        _arrayBerakningsbilagor6.Add(new MenuItemDescription(
                            "BBF\tBilförmånsvärde\t",
                            "P_BBF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        _arrayBerakningsbilagor7.Add(new MenuItemDescription(
                            "BDF\tDelavyttring vid fastighetsförsäljning\t",
                            "P_BDF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // The summary group for P3 has the four shared entries, so its count is 4
                        // against P1's 5.
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "SB1\tSummeringsbilaga med en beloppskolumn\t",
                            "P_SB1", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "SB2\tSummeringsbilaga med två beloppskolumner\t",
                            "P_SB2", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "EGEN\tEgen bilaga\t\t",
                            "P_EGEN", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "MOMSD\tMomsdeklarationsunderlag\t\t",
                            "P_ARSMOMS", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        // Worked total for P3: 7 + 0 + 4 + 0 + 2 + 1 + 1 + 4, plus the 4 entries
                        // of group 9, gives 23 items across nine groups.
                        break;

                    // P4 offers one entry each in groups 1, 3, 4, 5, 6 and 7, plus the four
                    // summary attachments. Group 5 here has BSKA but not BSK.
                    case DeclarationType.P4:
                        // BSA is the only entry in group 1 for P4, and it uses the tabbed label
                        // form.
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BSA\tSammanställning\taktieförsäljning, marknadsnoterade aktier\t",
                            "P_BSA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Group 3 for P4 holds only BLS, again under the key P_QUADETIX.
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BLS\tLöne- och avkastningsskatt\t",
                            "P_QUADETIX", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Group 4 for P4 has BJB but not BPJ, so its count is 1 where P1 and the
                        // default case have 2.
                        _arrayBerakningsbilagor4.Add(new MenuItemDescription(
                            "BJB\tLager i jordbruk\t",
                            "P_BJB", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        _arrayBerakningsbilagor5.Add(new MenuItemDescription(
                            "BSKA\tSkogsavdrag\t",
                            "P_BSKA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // BBF and BDF fill groups 6 and 7 exactly as in P1 and P3.
                        _arrayBerakningsbilagor6.Add(new MenuItemDescription(
                            "BBF\tBilförmånsvärde\t",
                            "P_BBF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        _arrayBerakningsbilagor7.Add(new MenuItemDescription(
                            "BDF\tDelavyttring vid fastighetsförsäljning\t",
                            "P_BDF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // With the four summary entries here, P4 totals 1 + 0 + 1 + 1 + 1 + 1 + 1
                        // + 4 + 4 = 14 items.
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "SB1\tSummeringsbilaga med en beloppskolumn\t",
                            "P_SB1", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "SB2\tSummeringsbilaga med två beloppskolumner\t",
                            "P_SB2", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "EGEN\tEgen bilaga\t\t",
                            "P_EGEN", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "MOMSD\tMomsdeklarationsunderlag\t\t",
                            "P_ARSMOMS", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        break;

                    // Any kind of return not named above lands here. This case is the widest list:
                    // it combines the P1 entries with the BAA family, BPFAB and BPBF. Adding a
                    // new declaration type without its own case gives it this full menu.
                    default:
                        // Group 1 in the default case has nine entries: the BAA family, BAT, BSA,
                        // BAR, BSU, BK10 and BFU. BIA, which P1 adds, is not among them.
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAA\tAvyttring av kapitalplaceringar m.m.\t",
                            "P_BAA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAAb\tUnderbilaga till BAA och BAAHB\t",
                            "P_BAAB", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAAHB\tAvyttring av kapitalplaceringar i HB\t",
                            "P_BAAHB", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAT\tAktietransaktioner\t",
                            "P_BAT", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // BSA here uses the tabbed label, as in P3 and P4.
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BSA\tSammanställning\taktieförsäljning, marknadsnoterade aktier\t",
                            "P_BSA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BAR\tAvyttring av räntebärande värdepapper\t",
                            "P_BAR", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        // BSU and BK10 appear only in P1 and this default case.
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BSU\tSammanställning över uppskovsbelopp på aktier\t",
                            "P_BSU", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BK10\tUnderbilaga till blankett K10\t",
                            "P_BK10", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor1.Add(new MenuItemDescription(
                            "BFU\tFörmögenhet och utdelning\t",
                            "P_BFU", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Group 2 repeats the P1 list exactly, with the same seven keys in the
                        // same order.
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "BNE\tBeräkningsbilaga till NE/NEA (Resultatberäkning - Förenklat årsb.)",
                            "P_BNE", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "BRE\tRäntefördelning och expansionsfond\t",
                            "P_BRE", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "FN6\tFastighetsbilaga BRE - Anläggningsfastigheter\t",
                            "P_FN6", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "BN6\tRäntefördelning och expansionsfond\t",
                            "P_BN6", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "BR\tRäntefördelning från tax 1995\t",
                            "P_BR", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "BJA\tJusterad anskaffningsutgift för handelsbolag\t",
                            "P_BJA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor2.Add(new MenuItemDescription(
                            "BRN\tRäntor i näringsverksamhet och privat\t",
                            "P_BRN", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Group 3 in the default case has seven entries: BPF, BPFAB, BPBF, BLS,
                        // BPN, BBLS and BPR. This is the only list that holds both BPFAB and BPR.
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BPF\tPeriodiseringsfond\t",
                            "P_BPF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BPFAB\tPeriodiseringsfond - Aktiebolag\t",
                            "P_BPFAB", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BPBF\tPrivatbostadsrättsförening överskott/underskott\t",
                            "P_BPBF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BLS\tLöne- och avkastningsskatt\t",
                            "P_QUADETIX", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BPN\tAvdrag för pensionspremier i näring\t",
                            "P_BPN", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BBLS\tLatent skatteskuld\t",
                            "P_BBLS", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor3.Add(new MenuItemDescription(
                            "BPR\tPrivata kostnader och uttag i rörelsen\t",
                            "P_BPR", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Groups 4 to 7 match P1 entry for entry.
                        _arrayBerakningsbilagor4.Add(new MenuItemDescription(
                            "BJB\tLager i jordbruk\t",
                            "P_BJB", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor4.Add(new MenuItemDescription(
                            "BPJ\tPrivata kostnader och uttag i jordbruk\t",
                            "P_BPJ", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        _arrayBerakningsbilagor5.Add(new MenuItemDescription(
                            "BSK\tSkogskonto/skogsskadekonto\t",
                            "P_BSK", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor5.Add(new MenuItemDescription(
                            "BSKA\tSkogsavdrag\t",
                            "P_BSKA", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        _arrayBerakningsbilagor6.Add(new MenuItemDescription(
                            "BBF\tBilförmånsvärde\t",
                            "P_BBF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        _arrayBerakningsbilagor7.Add(new MenuItemDescription(
                            "BDF\tDelavyttring vid fastighetsförsäljning\t",
                            "P_BDF", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                        // Group 8 ends with BSLUT after the four shared entries, giving 5 entries.
                        // The full default total is 9 + 7 + 7 + 2 + 2 + 1 + 1 + 5 + 4 = 38.
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "SB1\tSummeringsbilaga med en beloppskolumn\t",
                            "P_SB1", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "SB2\tSummeringsbilaga med två beloppskolumner\t",
                            "P_SB2", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "EGEN\tEgen bilaga\t\t",
                            "P_EGEN", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "MOMSD\tMomsdeklarationsunderlag\t\t",
                            "P_ARSMOMS", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        // This BSLUT label has a space and a tab after the code, unlike the P1
                        // label for the same key.
                        _arrayBerakningsbilagor8.Add(new MenuItemDescription(
                            "BSLUT \tSlutligt underskott",
                            "P_BSLUT", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        break;
                }

                //  Bilagor enhetsförteckning
                _arrayBerakningsbilagor9.Add(new MenuItemDescription(
                    "BUFH Hyreshusenhet, bostad\t\t",
                    "P_BUFH", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                // Group 9 is filled outside the switch, so it holds these four entries (BUFH,
                // BUFI, BUFL, BUFS) for every kind of return under a non-private licence. Its
                // labels separate code and description with a space and pad with tabs or spaces
                // rather than using a tab separator.
                _arrayBerakningsbilagor9.Add(new MenuItemDescription(
                    "BUFI Industrienhet           ",
                    "P_BUFI", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                _arrayBerakningsbilagor9.Add(new MenuItemDescription(
                    "BUFL Hyreshusenhet, lokal\t\t ",
                    "P_BUFL", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                _arrayBerakningsbilagor9.Add(new MenuItemDescription(
                    "BUFS Småhusenhet/Ägarlägenhet\t\t\t",
                    "P_BUFS", "/Resources/Images/Bilaga_blankett_vit_16.png", true));

                // The outer list stores references to the group lists, not copies, so later
                // changes to a group field's list show through the outer list. Adding in order 1
                // to 9 fixes each group's index at its number minus one. All nine groups are added
                // even when some are empty.
                _arrayBerakningsbilagor.Add(_arrayBerakningsbilagor1);
                _arrayBerakningsbilagor.Add(_arrayBerakningsbilagor2);
                _arrayBerakningsbilagor.Add(_arrayBerakningsbilagor3);
                _arrayBerakningsbilagor.Add(_arrayBerakningsbilagor4);
                _arrayBerakningsbilagor.Add(_arrayBerakningsbilagor5);
                _arrayBerakningsbilagor.Add(_arrayBerakningsbilagor6);
                _arrayBerakningsbilagor.Add(_arrayBerakningsbilagor7);
                _arrayBerakningsbilagor.Add(_arrayBerakningsbilagor8);
                // Group 9 is added last, so the unit-list attachments are always at index 8 of the
                // outer list.
                _arrayBerakningsbilagor.Add(_arrayBerakningsbilagor9);
            }
            else
                berakningsbilagor.IsEnabled = false;
        }

        /// <summary>
        /// Rebuilds the preparatory-forms menu as an outer list holding exactly one group, whether
        /// that group is empty or not. A private licence gets KL, FR and RU no matter what kind of
        /// return it is. Otherwise the kind of return decides. Worked results: a private licence
        /// gives one group of 3, a non-private P1 or unnamed type gives 3, P3 gives 1 (FR), and P2
        /// or P4 gives 0. No control is touched in this method.
        /// </summary>
        public void InitMenuForberedandeDeklaration()
        {
            // Both lists are replaced on each call, so repeated calls do not stack forms.
            _arrayForberedandeDeklaration = new ArrayList();
            _arrayForberedandeDeklaration1 = new ArrayList();
            // Here the private-licence path is the one that gets content, the reverse of the
            // attachment menu where a private licence gets nothing.
            if (Instance.LicensePrivat)
            {
                // Labels in this menu align code and description with spaces, not tabs.
                _arrayForberedandeDeklaration1.Add(new MenuItemDescription(
                    "KL   Kontrolluppgifter, inkomst av tjänst",
                    "P_KL", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                _arrayForberedandeDeklaration1.Add(new MenuItemDescription(
                    "FR   Förmögenhet, räntor och utdelningar",
                    "P_FR", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                _arrayForberedandeDeklaration1.Add(new MenuItemDescription(
                    "RU   Räntor och utdelningar",
                    "P_RU", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
            }
            else
            {
                // GetTypeOfDeclaration is consulted only for non-private licences, and the menu
                // reflects the kind of return at call time.
                switch (GetTypeOfDeclaration())
                {
                    // P2 and P4 deliberately get no preparatory forms. Their group is still
                    // added below, so the outer list keeps its single entry, which is empty.
                    case DeclarationType.P2:
                    case DeclarationType.P4:
                        break;
                    // P1 gets the same three forms, in the same order, as the private-licence
                    // path.
                    case DeclarationType.P1:
                        _arrayForberedandeDeklaration1.Add(new MenuItemDescription(
                            "KL   Kontrolluppgifter, inkomst av tjänst",
                            "P_KL", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayForberedandeDeklaration1.Add(new MenuItemDescription(
                            "FR   Förmögenhet, räntor och utdelningar",
                            "P_FR", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayForberedandeDeklaration1.Add(new MenuItemDescription(
                            "RU   Räntor och utdelningar",
                            "P_RU", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        break;
                    // P3 gets only FR, without the salary-statement and interest forms.
                    case DeclarationType.P3:
                        // The FR entry here uses the same label, key and image as in the other
                        // branches. Only the line wrapping of the arguments differs.
                        _arrayForberedandeDeklaration1.Add(new MenuItemDescription(
                            "FR   Förmögenhet, räntor och utdelningar", "P_FR",
                            "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        break;

                    // Unnamed kinds of return get the same three forms as P1.
                    default:
                        // The default branch duplicates the P1 list, so an unnamed kind of return
                        // shows KL, FR and RU.
                        _arrayForberedandeDeklaration1.Add(new MenuItemDescription(
                            "KL   Kontrolluppgifter, inkomst av tjänst",
                            "P_KL", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayForberedandeDeklaration1.Add(new MenuItemDescription(
                            "FR   Förmögenhet, räntor och utdelningar",
                            "P_FR", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        _arrayForberedandeDeklaration1.Add(new MenuItemDescription(
                            "RU   Räntor och utdelningar",
                            "P_RU", "/Resources/Images/Bilaga_blankett_vit_16.png", true));
                        break;
                }
            }

            // This runs on every path, including the private-licence path and the empty P2 and
            // P4 cases, so the outer list is never left without its group.
            _arrayForberedandeDeklaration.Add(_arrayForberedandeDeklaration1);
        }
    }
}
