/*
 * Rewrites the tax-calculation window's panel headers, controls and form fields when a PD mode is
 * switched on or off for the calculation selected in typeOfBerakning. UpdateForPD4XXX handles the
 * two Fysiker variants, and UpdateForPD4313 handles Aktiebolag, Stiftelse and Handelsbolag along
 * with their NY counterparts. On enable, each branch reads an X field through the shared
 * WinSkattMain.Instance.AnyForm and takes the text before the first '-' as the PD code. That code
 * goes into the headers of its own year column, while the other column's headers are reset to the
 * INK text. Both methods also set the shared typeOfdebitering field to DebiteringThisYear or
 * DebiteringNextYear while enabled and to None when disabled, and they show or collapse the
 * matching Debiteringsförteckning element.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace SkatteberakningMain
{
    public partial class Skatteberakning : Window
    {
        /// <summary>
        /// Only the Fysiker and FysikerNY cases act; any other typeOfBerakning leaves every
        /// control, field and typeOfdebitering untouched. Calling with true and then false returns
        /// the headers, hyperlink, list visibility and field 900010012 (or 910010012) to their off
        /// state, but the other fields zeroed on enable are not written back.
        /// </summary>
        private void UpdateForPD4XXX(bool enable)
        {
            switch (typeOfBerakning)
            {
                case TypeOfBerakning.Fysiker:
                    if (enable)
                    {
                        // Split('-') always yields at least one element, so arr[0] is the whole
                        // value when it holds no '-'. For "4302-A", arr[0] is "4302" and the
                        // header below reads "Skatteberäkning PD 4302 ink.år 2017".
                        string[] arr = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(900010037, 1).Split('-');

                        // Both header pairs are rewritten, so the next-year column shows INK1 even
                        // if it carried a PD code before.
                        Fysiker_Header.Text = "Skatteberäkning PD " + arr[0] + " ink.år 2017";
                        FysikerNY_Header.Text = "Skatteberäkning INK1 ink.år 2018";

                        Fysiker_Header2.Text = "Skatteberäkning PD " + arr[0] + " ink.år 2017";
                        FysikerNY_Header2.Text = "Skatteberäkning INK1 ink.år 2018";

                        // While PD is on, the preliminary-tax hyperlink is disabled and the
                        // tax-reduction text is cleared; disabling PD re-enables the link but
                        // leaves the text empty.
                        FYSIKER_PRELIMINAR_HL.IsEnabled = false;
                        Fysiker_Prelskattereduktion.Text = "";

                        // The field writes run only when form 900 exists; without it they are
                        // skipped, while the UI changes above and below still apply.
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(900,1))
                        {
                            // This test must run before 900010012 is set to 1 below. 900005019 is
                            // zeroed only when 900010012 was still 0, so a repeated enable with
                            // 900010012 already 1 leaves 900005019 as it is.
                            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(900010012, 1) == 0)
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(900005019, 0, 1);
                            // Set to 1 here and back to 0 by the disable branch, so 900010012
                            // records whether PD was last enabled in form 900.
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(900010012, 1, 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(900000027, 0, 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(900000159, 0, 1);
                        }

                        // The comparison trims arr[0] while the headers use it untrimmed. Codes
                        // 4301 and 4302 hide the Debiteringsförteckning; any other code, including
                        // an empty one, shows it. Example: "4301 -X" splits to "4301 ", which
                        // trims to "4301" and collapses the list.
                        if (arr[0].Trim() != "4301" && arr[0].Trim() != "4302")
                            Fysiker_Debiteringsforteckning.Visibility = Visibility.Visible;
                        else
                            Fysiker_Debiteringsforteckning.Visibility = Visibility.Collapsed;

                        // Ties the debitering to the current-year column; the FysikerNY case uses
                        // DebiteringNextYear instead.
                        typeOfdebitering = DebiteringsForteckning.DebiteringThisYear;
                    }
                    else
                    {
                        // Both columns revert to INK1 headers.
                        Fysiker_Header.Text = "Skatteberäkning INK1 ink.år 2017";
                        FysikerNY_Header.Text = "Skatteberäkning INK1 ink.år 2018";

                        Fysiker_Header2.Text = "Skatteberäkning INK1 ink.år 2017";
                        FysikerNY_Header2.Text = "Skatteberäkning INK1 ink.år 2018";

                        FYSIKER_PRELIMINAR_HL.IsEnabled = true;

                        // Collapsed regardless of the PD code, which undoes either outcome of the
                        // code check in the enable branch.
                        typeOfdebitering = DebiteringsForteckning.None;
                        Fysiker_Debiteringsforteckning.Visibility = Visibility.Collapsed;

                        // Only the mark field is reset; 900005019, 900000027 and 900000159 keep
                        // the zeros written on enable.
                        if(WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(900,1))
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(900010012 , 0, 1);
                    }

                    break;

                // Mirrors the Fysiker case with form 910 and the 910-prefixed field ids. Here the
                // PD code goes into the next-year headers, and the Fysiker column keeps INK1.
                case TypeOfBerakning.FysikerNY:

                    if (enable)
                    {
                        // The code is read from 910010037 rather than 900010037, so the next-year
                        // headers take their code from form 910's own value.
                        string[] arr = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(910010037, 1).Split('-');

                        Fysiker_Header.Text = "Skatteberäkning INK1 ink.år 2017";
                        FysikerNY_Header.Text = "Skatteberäkning PD " + arr[0] + " ink.år 2018";

                        Fysiker_Header2.Text = "Skatteberäkning INK1 ink.år 2017";
                        FysikerNY_Header2.Text = "Skatteberäkning PD " + arr[0] + " ink.år 2018";
                        FYSIKERNY_PRELIMINAR_HL.IsEnabled = false;
                        FysikerNY_Prelskattereduktion.Text = "";

                        // The same order rule as the Fysiker case applies: 910005019 is zeroed
                        // only when 910010012 was still 0, before it is set to 1.
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(910, 1))
                        {
                            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(910010012, 1) == 0)
                                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(910005019, 0, 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(910010012, 1, 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(910000027, 0, 1);
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(910000159, 0, 1);
                        }

                        // Set before the visibility check, unlike the Fysiker case; the order has
                        // no effect because the check reads only arr[0].
                        typeOfdebitering = DebiteringsForteckning.DebiteringNextYear;

                        if (arr[0].Trim() != "4301" && arr[0].Trim() != "4302")
                            FysikerNY_Debiteringsforteckning.Visibility = Visibility.Visible;
                        else
                            FysikerNY_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    }
                    else
                    {
                        Fysiker_Header.Text = "Skatteberäkning INK1 ink.år 2017";
                        FysikerNY_Header.Text = "Skatteberäkning INK1 ink.år 2018";

                        Fysiker_Header2.Text = "Skatteberäkning INK1 ink.år 2017";
                        FysikerNY_Header2.Text = "Skatteberäkning INK1 ink.år 2018";
                        FYSIKERNY_PRELIMINAR_HL.IsEnabled = true;

                        typeOfdebitering = DebiteringsForteckning.None;
                        FysikerNY_Debiteringsforteckning.Visibility = Visibility.Collapsed;

                        // Resets only the mark field 910010012; the other 910 fields stay as the
                        // enable branch left them.
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(910, 1))
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(910010012, 0, 1);
                    }
                    break;
            }
        }

        /// <summary>
        /// Handles the six company and foundation variants; Fysiker and any other typeOfBerakning
        /// fall outside the switch and nothing changes. Unlike UpdateForPD4XXX, the code read here
        /// is used only in headers, and the Debiteringsförteckning is shown on every enable
        /// whatever arr[0] holds.
        /// </summary>
        private void UpdateForPD4313(bool enable)
        {
            switch (typeOfBerakning)
            {
                case TypeOfBerakning.Aktiebolag:

                    if (enable)
                    {
                        // As in UpdateForPD4XXX, the text before the first '-' of 905010003
                        // becomes the code, e.g. "4313-1" gives "Skatteberäkning PD 4313 besk.år
                        // 2017".
                        string[] arr = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(905010003, 1).Split('-');

                        Aktiebloag_Header.Text = "Skatteberäkning PD " + arr[0] + " besk.år 2017";
                        AktiebolagNY_Header.Text = "Skatteberäkning INK2 besk.år 2018";

                        Aktiebloag_Header2.Text = "Skatteberäkning PD " + arr[0] + " besk.år 2017";
                        AktiebolagNY_Header2.Text = "Skatteberäkning INK2 besk.år 2018";

                        // Set to false in both branches, so this method disables
                        // Aktiebolag_Skatteavdrag on enable and on disable alike.
                        Aktiebolag_Skatteavdrag.IsEnabled = false;

                        // The preliminary-tax hyperlink is the control that toggles here: off with
                        // PD, on without.
                        PRELIMINARSKATT_HYPERLINK.IsEnabled = false;

                        // Field 905000015 is written only on enable. The disable branch writes no
                        // form field, so the zero remains after PD is turned off.
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(905, 1))
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(905000015, 0, 1);
                        // Current-year debitering; for this variant the list is shown with no code
                        // check.
                        typeOfdebitering = DebiteringsForteckning.DebiteringThisYear;
                        Aktiebolag_Debiteringsforteckning.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        Aktiebloag_Header.Text = "Skatteberäkning INK2 besk.år 2017";
                        AktiebolagNY_Header.Text = "Skatteberäkning INK2 besk.år 2018";

                        Aktiebloag_Header2.Text = "Skatteberäkning INK2 besk.år 2017";
                        AktiebolagNY_Header2.Text = "Skatteberäkning INK2 besk.år 2018";

                        Aktiebolag_Skatteavdrag.IsEnabled = false;

                        PRELIMINARSKATT_HYPERLINK.IsEnabled = true;

                        typeOfdebitering = DebiteringsForteckning.None;
                        Aktiebolag_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    }

                    break;

                // Follows the Aktiebolag pattern, with form 920, field 920000015 and INK3 headers.
                case TypeOfBerakning.Stiftelse:

                    if (enable)
                    {
                        string[] arr = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(920010003, 1).Split('-');

                        Stiftelse_Header.Text = "Skatteberäkning PD " + arr[0] + " besk.år 2017";
                        StiftelseNY_Header.Text = "Skatteberäkning INK3 besk.år 2018";

                        Stiftelse_Header2.Text = "Skatteberäkning PD " + arr[0] + " besk.år 2017";
                        StiftelseNY_Header2.Text = "Skatteberäkning INK3 besk.år 2018";

                        // Disabled in both branches, like Aktiebolag_Skatteavdrag.
                        Stiftelse_Skatteavdrag.IsEnabled = false;

                        PRELIMINARSKATT_HYPERLINK_SS.IsEnabled = false;

                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(920, 1))
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(920000015, 0, 1);
                        typeOfdebitering = DebiteringsForteckning.DebiteringThisYear;
                        Stiftelse_Debiteringsforteckning.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Only the headers, the hyperlink, typeOfdebitering and the list change on
                        // disable; field 920000015 keeps its zero.
                        Stiftelse_Header.Text = "Skatteberäkning INK3 besk.år 2017";
                        StiftelseNY_Header.Text = "Skatteberäkning INK3 besk.år 2018";

                        Stiftelse_Header2.Text = "Skatteberäkning INK3 besk.år 2017";
                        StiftelseNY_Header2.Text = "Skatteberäkning INK3 besk.år 2018";

                        Stiftelse_Skatteavdrag.IsEnabled = false;

                        PRELIMINARSKATT_HYPERLINK_SS.IsEnabled = true;
                        typeOfdebitering = DebiteringsForteckning.None;
                        Stiftelse_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    }
                    break;

                // Follows the same pattern with form 370 and INK4 headers. The ids here are
                // 370000003 and 370000032, not the ...010003 and ...000015 shapes of the two cases
                // above.
                case TypeOfBerakning.Handelsbolag:

                    if (enable)
                    {
                        string[] arr = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(370000003, 1).Split('-');

                        HB_Header.Text = "Skatteberäkning PD " + arr[0] + " besk.år 2017";
                        HB_HeaderNY.Text = "Skatteberäkning INK4 besk.år 2018";

                        HB_Header2.Text = "Skatteberäkning PD " + arr[0] + " besk.år 2017";
                        HB_HeaderNY2.Text = "Skatteberäkning INK4 besk.år 2018";

                        // The hyperlink is disabled on enable and re-enabled on disable, matching
                        // the other current-year cases.
                        HBPRELIMINAR_HL.IsEnabled = false;

                        HB_Skatteavdrag.IsEnabled = false;

                        // Zeroes 370000032 on enable when form 370 exists; disabling does not
                        // restore it.
                        if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(370, 1))
                            WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(370000032, 0, 1);

                        typeOfdebitering = DebiteringsForteckning.DebiteringThisYear;
                        HB_Debiteringsforteckning.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        HB_Header.Text = "Skatteberäkning INK4 besk.år 2017";
                        HB_HeaderNY.Text = "Skatteberäkning INK4 besk.år 2018";

                        HB_Header2.Text = "Skatteberäkning INK4 besk.år 2017";
                        HB_HeaderNY2.Text = "Skatteberäkning INK4 besk.år 2018";

                        // HB_Skatteavdrag stays disabled after disable too, while the hyperlink
                        // below is re-enabled.
                        HB_Skatteavdrag.IsEnabled = false;

                        HBPRELIMINAR_HL.IsEnabled = true;
                        typeOfdebitering = DebiteringsForteckning.None;
                        HB_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    }

                    break;

                // Next-year variant: no FormExist check and no field write happen in this case.
                // Only controls, headers and typeOfdebitering change.
                case TypeOfBerakning.AktiebolagNY:

                    if (enable)
                    {
                        // 915010003 supplies the code, which appears only in the next-year
                        // headers.
                        string[] arr = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(915010003, 1).Split('-');

                        // Unlike the current-year Aktiebolag case, this deduction control is
                        // re-enabled when PD is turned off, and no preliminary-tax hyperlink is
                        // touched.
                        Aktiebolag_SkatteavdragNY.IsEnabled = false;

                        Aktiebloag_Header.Text = "Skatteberäkning INK2 besk.år 2017";
                        AktiebolagNY_Header.Text = "Skatteberäkning PD " + arr[0] + " besk.år 2018";

                        Aktiebloag_Header2.Text = "Skatteberäkning INK2 besk.år 2017";
                        AktiebolagNY_Header2.Text = "Skatteberäkning PD " + arr[0] + " besk.år 2018";
                        // Next-year debitering, shown on every enable with no code check.
                        typeOfdebitering = DebiteringsForteckning.DebiteringNextYear;
                        Aktiebolag_DebiteringsforteckningNY.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        Aktiebolag_SkatteavdragNY.IsEnabled = true;

                        Aktiebloag_Header.Text = "Skatteberäkning INK2 besk.år 2017";
                        AktiebolagNY_Header.Text = "Skatteberäkning INK2 besk.år 2018";

                        Aktiebloag_Header2.Text = "Skatteberäkning INK2 besk.år 2017";
                        AktiebolagNY_Header2.Text = "Skatteberäkning INK2 besk.år 2018";

                        typeOfdebitering = DebiteringsForteckning.None;
                        Aktiebolag_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;
                    }
                    break;

                // Same as AktiebolagNY, with 925010003 and INK3 headers; no form fields are
                // written.
                case TypeOfBerakning.StiftelseNY:

                    if (enable)
                    {
                        string[] arr = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(925010003, 1).Split('-');

                        Stiftelse_Header.Text = "Skatteberäkning INK3 besk.år 2017";
                        StiftelseNY_Header.Text = "Skatteberäkning PD " + arr[0] + " besk.år 2018";

                        Stiftelse_Header2.Text = "Skatteberäkning INK3 besk.år 2017";
                        StiftelseNY_Header2.Text = "Skatteberäkning PD " + arr[0] + " besk.år 2018";

                        // Disabled only while PD is on; the disable branch turns it back on.
                        Stiftelse_SkatteavdragNY.IsEnabled = false;
                        typeOfdebitering = DebiteringsForteckning.DebiteringNextYear;
                        Stiftelse_DebiteringsforteckningNY.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        // Re-enabled here, unlike Stiftelse_Skatteavdrag in the current-year case.
                        Stiftelse_SkatteavdragNY.IsEnabled = true;

                        Stiftelse_Header.Text = "Skatteberäkning INK3 besk.år 2017";
                        StiftelseNY_Header.Text = "Skatteberäkning INK3 besk.år 2018";

                        Stiftelse_Header2.Text = "Skatteberäkning INK3 besk.år 2017";
                        StiftelseNY_Header2.Text = "Skatteberäkning INK3 besk.år 2018";
                        typeOfdebitering = DebiteringsForteckning.None;
                        Stiftelse_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;
                    }
                    break;
                // The one NY case that also toggles a preliminary-tax hyperlink; like the other NY
                // cases, it writes no form field.
                case TypeOfBerakning.HandelsbolagNY:

                    if (enable)
                    {
                        // The code comes from 375000003, which follows the HB id shape rather than
                        // the ...010003 one.
                        string[] arr = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetXField(375000003, 1).Split('-');

                        HB_Header.Text = "Skatteberäkning INK4 besk.år 2017";
                        HB_HeaderNY.Text = "Skatteberäkning PD " + arr[0] + " besk.år 2018";

                        HB_Header2.Text = "Skatteberäkning INK4 besk.år 2017";
                        HB_HeaderNY2.Text = "Skatteberäkning PD " + arr[0] + " besk.år 2018";
                        typeOfdebitering = DebiteringsForteckning.DebiteringNextYear;
                        HB_DebiteringsforteckningNY.Visibility = Visibility.Visible;

                        // Both next-year controls are switched off while PD is on, and the disable
                        // branch switches both back on.
                        HBPRELIMINAR_HLNY.IsEnabled = false;
                        HB_SkatteavdragNY.IsEnabled = false;
                    }
                    else
                    {
                        HBPRELIMINAR_HLNY.IsEnabled = true;
                        HB_SkatteavdragNY.IsEnabled = true;
                        HB_Header.Text = "Skatteberäkning INK4 besk.år 2017";
                        HB_HeaderNY.Text = "Skatteberäkning INK4 besk.år 2018";

                        HB_Header2.Text = "Skatteberäkning INK4 besk.år 2017";
                        HB_HeaderNY2.Text =  "Skatteberäkning INK4 besk.år 2018";
                        typeOfdebitering = DebiteringsForteckning.None;
                        HB_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;
                    }
                    break;
            }
        }
    }
}
