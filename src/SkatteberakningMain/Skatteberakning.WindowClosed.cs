/*
 * Tears down the tax calculation window once it has closed. It first drops the window's own
 * Instance reference and resets the two members on WinSkattMain.Instance that track this dialog.
 * It then hands the window's entry controls to the AnyForm helpers ClearDialogTextboxEvents and
 * ClearDialogRichTextBoxEvents. Which controls are handed over depends on the long value from
 * WinSkattMain.Instance.AnyForm.GetMainForm(null): seven values select one of four control
 * families, and any other value runs a branch that covers all four. Last, the per-frame
 * Update_Rendering handler is removed from CompositionTarget.Rendering.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using WinSkattMainClass;
using System.Windows.Media.Animation;

namespace SkatteberakningMain
{
    public partial class Skatteberakning
    {
        #region The window closed event
        /// <summary>
        /// The signature matches EventHandler, so this can be attached to Window.Closed. Neither
        /// sender nor e is read, so it acts the same whoever raises it. The window's named controls
        /// are still fields of this class at this point, which is why they can still be passed to
        /// the helpers below. The steps run in a fixed order: shared references are reset, then one
        /// family's controls are cleared, then the rendering hook is removed. An exception from any
        /// helper call stops the method before the later steps.
        /// </summary>
        private void WindowClosed(System.Object sender, System.EventArgs e)
        {
            // Setting Instance to null means code that reaches this window through that member
            // finds null instead of a window that has already closed. Opening the calculation
            // again has to assign a new object to it.
            Instance = null;

            // The main object keeps its own flag and reference for this dialog. Both are reset
            // here so WinSkattMain.Instance no longer reports the dialog as open.
            WinSkattMain.Instance.SkatteberakningDialogOpen = false;
            // Dropping SkatteBerakning removes the main object's hold on this window, so the
            // closed window is not kept reachable through WinSkattMain.Instance.
            WinSkattMain.Instance.SkatteBerakning = null;

            // GetMainForm is called with null, and its long result picks the branch through exact
            // matches against long case labels. Example: a result of 182 runs the same code as
            // 135, while a result such as 0 matches no label and goes to default. Outside default,
            // only the chosen family's controls are passed to the helpers, and the other families'
            // controls are left untouched.
            switch (WinSkattMain.Instance.AnyForm.GetMainForm(null))
            {
                //Privatperson try
                case 102L:
                    // The 102 branch passes eighteen Fysiker text boxes and Fysiker_Kommentarer.
                    // It then passes the same eighteen with the FysikerNY prefix, plus
                    // FysikerNY_Kommentarer. Text boxes go to ClearDialogTextboxEvents and the
                    // Kommentarer fields to ClearDialogRichTextBoxEvents, because the two helpers
                    // are split by control kind.
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Kommunalskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Statlig_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Kapital_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Egenavgifter);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Loneskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Expansionsfond);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Fatstighetsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Avkastningskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Pensionsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Summa_Skatter);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Skattereduktioner);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Slutlig_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Skatteavdrag);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Kompletteringsbetalning);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Forseningsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Overskjutande_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Ranta);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_ATT_aterfa_betala);

                    // Fysiker_Kommentarer is the only control in the plain Fysiker set handed to
                    // the rich text box helper.
                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(Fysiker_Kommentarer);

                    // The FysikerNY text boxes are listed in the same order as the plain set, so
                    // matching controls sit at the same position in both runs. Adding a control to
                    // one set is easiest to keep in step by adding its counterpart at the same
                    // spot in the other.
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Kommunalskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Statlig_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Kapital_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Egenavgifter);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Loneskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Expansionsfond);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Fatstighetsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Avkastningskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Pensionsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Summa_Skatter);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Skattereduktioner);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Slutlig_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Skatteavdrag);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Kompletteringsbetalning);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Forseningsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Overskjutande_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Ranta);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_ATT_aterfa_betala);

                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(FysikerNY_Kommentarer);
                    // This break ends the 102 branch, so the Aktiebolag, Stiftelse and HB controls
                    // are not passed for this value.
                    break;
                //Aktiebolag try
                case 135L:
                // 135 and 182 share one branch by stacked labels, so both values pass exactly the
                // same Aktiebolag controls.
                case 182L:
                    // Eleven plain Aktiebolag text boxes come first, followed by
                    // Aktiebolag_Kommentarer. The NY set then starts with its rich text box and
                    // lists its eleven text boxes after it.
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_ATT_fa_betala);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Avkastningsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Bolagsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Fastighetsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Forseningsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Kompletteringsbetalning);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Loneskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_overskjutandeskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Ranta);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Skatteavdrag);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Summa_skatter);

                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(Aktiebolag_Kommentarer);

                    // In this branch the NY rich text box is passed before the NY text boxes, the
                    // reverse of the Fysiker layout. The default branch passes the same Aktiebolag
                    // controls but puts both rich text boxes after both text box runs.
                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(AktiebolagNY_Kommentarer);
                    // Aktiebolag_ATT_aterfa_betalaNY is the NY field at the position that
                    // Aktiebolag_ATT_fa_betala holds in the plain set. Because the two names
                    // differ, renaming either control means editing this branch and the default
                    // branch.
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_ATT_aterfa_betalaNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_AvkastningsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_BolagsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_FastighetsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_ForseningsavgiftNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_KompletteringbetalningNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_LoneskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_OverskjutandeskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_RantaNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_SkatteavdragNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Summa_skatterNY);
                    // The break keeps the Aktiebolag values out of the Stiftelse branch. C#
                    // rejects fall-through from a non-empty case section in any case.
                    break;
                //Stiftelse try
                case 190L:
                // 190 and 214 share the Stiftelse branch. It mirrors the Aktiebolag layout control
                // for control: eleven plain text boxes, Stiftelse_Kommentarer,
                // StiftelseNY_Kommentarer, then eleven NY text boxes.
                case 214L:
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_ATT_fa_betala);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Avkastningsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Bolagsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Fastighetsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Forseningsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Kompletteringsbetalning);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Loneskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_overskjutandeskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Ranta);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Skatteavdrag);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Summa_skatter);

                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(Stiftelse_Kommentarer);

                    // As in the Aktiebolag branch, StiftelseNY_Kommentarer is passed ahead of the
                    // NY text boxes. The NY field at the ATT position is again named
                    // Stiftelse_ATT_aterfa_betalaNY, unlike its plain counterpart.
                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(StiftelseNY_Kommentarer);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_ATT_aterfa_betalaNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_AvkastningsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_BolagsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_FastighetsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_ForseningsavgiftNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_KompletteringbetalningNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_LoneskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_OverskjutandeskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_RantaNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_SkatteavdragNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Summa_skatterNY);
                    // This break closes the Stiftelse branch. The values 190 and 214 pass only
                    // these 24 controls.
                    break;
                //Handelsbolag and Kommanditbolag try
                case 140L:
                // 140 and 217 select the HB branch, which has ten text boxes per set rather than
                // eleven. Each set's rich text box is passed in the middle of its run, right after
                // the ATT_fa_betala and Avkastningsskatt fields.
                case 217L:
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_ATT_fa_betala);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Avkastningsskatt);
                    
                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(HB_Kommentarer);
                    
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Fastighetsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Forseningsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Kompletteringsbetalning);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Loneskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_overskjutandeskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Ranta);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Skatteavdrag);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Summa_skatter);
                    // HB_ATT_fa_betalaNY starts the NY set and keeps the ATT_fa_betala form of the
                    // name, unlike the Aktiebolag and Stiftelse NY sets.
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_ATT_fa_betalaNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_AvkastningsskattNY);

                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(HB_KommentarerNY);

                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_FastighetsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_ForseningsavgiftNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_KompletteringsbetalningNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_LoneskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_overskjutandeskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_RantaNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_SkatteavdragNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Summa_skatterNY);
                    // The HB branch ends after 22 controls: twenty text boxes and two rich text
                    // boxes.
                    break;
                //Error Catch
                default:
                    // Any value outside 102, 135, 140, 182, 190, 214 and 217 lands here. This
                    // branch passes every control named in the four branches above, in the order
                    // Aktiebolag, Stiftelse, Fysiker, HB. Example: if GetMainForm returns a value
                    // with no label, all 108 controls (24 + 24 + 38 + 22) go to the helpers, so
                    // none is skipped because the form value was not recognised.
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_ATT_fa_betala);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Avkastningsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Bolagsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Fastighetsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Forseningsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Kompletteringsbetalning);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Loneskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_overskjutandeskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Ranta);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Skatteavdrag);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Summa_skatter);

                    // Here the eleven Aktiebolag NY text boxes follow the plain ones directly, and
                    // both rich text boxes come after them. The same 24 Aktiebolag controls are
                    // passed as in the 135/182 branch, only in a different order.
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_ATT_aterfa_betalaNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_AvkastningsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_BolagsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_FastighetsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_ForseningsavgiftNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_KompletteringbetalningNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_LoneskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_OverskjutandeskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_RantaNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_SkatteavdragNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Aktiebolag_Summa_skatterNY);

                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(Aktiebolag_Kommentarer);

                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(AktiebolagNY_Kommentarer);


                    // The Stiftelse block follows the same pattern as the Aktiebolag block above:
                    // 22 text boxes, then both rich text boxes, 24 controls in all.
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_ATT_fa_betala);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Avkastningsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Bolagsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Fastighetsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Forseningsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Kompletteringsbetalning);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Loneskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_overskjutandeskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Ranta);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Skatteavdrag);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Summa_skatter);

                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_ATT_aterfa_betalaNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_AvkastningsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_BolagsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_FastighetsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_ForseningsavgiftNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_KompletteringbetalningNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_LoneskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_OverskjutandeskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_RantaNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_SkatteavdragNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Stiftelse_Summa_skatterNY);

                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(Stiftelse_Kommentarer);

                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(StiftelseNY_Kommentarer);

                    // The Fysiker block repeats the 102 branch unchanged, 38 controls in the same
                    // order. A control added to that branch also has to be added here for the
                    // default path to cover it, and the same holds for every family.
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Kommunalskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Statlig_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Kapital_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Egenavgifter);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Loneskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Expansionsfond);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Fatstighetsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Avkastningskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Pensionsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Summa_Skatter);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Skattereduktioner);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Slutlig_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Skatteavdrag);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Kompletteringsbetalning);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Forseningsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Overskjutande_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_Ranta);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(Fysiker_ATT_aterfa_betala);

                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(Fysiker_Kommentarer);

                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Kommunalskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Statlig_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Kapital_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Egenavgifter);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Loneskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Expansionsfond);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Fatstighetsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Avkastningskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Pensionsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Summa_Skatter);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Skattereduktioner);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Slutlig_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Skatteavdrag);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Kompletteringsbetalning);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Forseningsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Overskjutande_skatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_Ranta);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(FysikerNY_ATT_aterfa_betala);

                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(FysikerNY_Kommentarer);

                    // The HB block repeats the 140/217 branch in the same order, with its rich
                    // text boxes placed mid-run as there. It brings this branch's total to 108
                    // controls.
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_ATT_fa_betala);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Avkastningsskatt);

                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(HB_Kommentarer);

                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Fastighetsskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Forseningsavgift);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Kompletteringsbetalning);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Loneskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_overskjutandeskatt);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Ranta);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Skatteavdrag);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Summa_skatter);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_ATT_fa_betalaNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_AvkastningsskattNY);

                    WinSkattMain.Instance.AnyForm.ClearDialogRichTextBoxEvents(HB_KommentarerNY);

                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_FastighetsskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_ForseningsavgiftNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_KompletteringsbetalningNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_LoneskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_overskjutandeskattNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_RantaNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_SkatteavdragNY);
                    WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(HB_Summa_skatterNY);
                    break;
            }

            // CompositionTarget.Rendering is a static WPF event raised once per rendered frame. A
            // handler left attached would keep calling Update_Rendering and keep this window
            // reachable from the event after it has closed. Because removal is the last step, it
            // only happens once every helper call above has returned normally.
            CompositionTarget.Rendering -= Update_Rendering;
        }
        #endregion
    }
}
