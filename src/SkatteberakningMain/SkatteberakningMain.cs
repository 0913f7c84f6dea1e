using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using ActiproSoftware.Windows.Controls.Navigation;

using CoreCommonTypes;
using CoreFileSerializer;
using CoreSharedResources;
using CoreTableModel;
using CoreMainForm;
using CorePrintEngine;
using WinSkattMainClass;
using CoreFormModel;
using CoreMain;
using CoreBotManager;
using ObdeLin;
using CoreFormMode;

namespace SkatteberakningMain
{
    public partial class Skatteberakning : Window
    {
        /// <summary>
        /// Shows or hides the debit-list section for the current calculation type. When focus is
        /// set, it either moves to another tab or selects the attachment that matches the stored
        /// form field. year1 is checked only by the older types and year2 only by the NY types.
        /// </summary>
        private void SetVisibleElements(long year1, long year2, bool prelxist, bool focus = false)
        {
            switch (typeOfBerakning)
            {
                case TypeOfBerakning.Aktiebolag:
                    if (prelxist) 
                    {
                        if ((year1 == long.Parse("2017")) || (year1 == long.Parse("2016")))
                        {
                            // The debit list is shown only when the stored text does not contain
                            // INK2. A null field value would throw here before any visibility is
                            // set.
                            if (!WinSkattMain.Instance.AnyForm.GetXField(905010003L, 1).Contains("INK2"))
                                Aktiebolag_Debiteringsforteckning.Visibility = Visibility.Visible;
                            else
                                Aktiebolag_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                        }
                        else Aktiebolag_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    }
                    else Aktiebolag_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                
                    if (focus)
                    {
                        if (prelxist && WinSkattMain.Instance.ActiveForm != null)
                        {
                            long curryear = GetYearFromActivePrelForm();
                            // For the older type, an active form from 2018 or 2019 belongs to the
                            // NY tab. The tab is reset and selection moves to index 3 instead of
                            // choosing an attachment here.
                            if (curryear == long.Parse("2018") || curryear == (long.Parse("2018") + 1))
                            {
                                // ResetCurrentTab runs before the tab index changes, so headers
                                // and enabled states are restored for the type being left.
                                // CanChangefocus is set just before the index change.
                                ResetCurrentTab();
                                this.Focus();
                                CanChangefocus = true;
                                tabControl.SelectedIndex = 3;
                            }
                            else
                            {
                                // Matching compares the whole text exactly against each item's
                                // Content, so case or spacing differences fall back to item 0.
                                String andelstextstr = WinSkattMain.Instance.AnyForm.GetXField(905010003L, 1);
                                Boolean set_bilaga = false;
                                // Each item is cast to ComboBoxItem. Items of any other type would
                                // throw InvalidCastException.
                                for (int i = 0; i < ABChooseBilaga.Items.Count; i++)
                                {
                                    if (andelstextstr == ((ComboBoxItem)ABChooseBilaga.Items[i]).Content.ToString())
                                    {
                                        ABChooseBilaga.SelectedIndex = i;
                                        set_bilaga = true;
                                        break;
                                    }
                                }
                                // When nothing matches, the first item is chosen so the combo box
                                // never stays empty. An empty list leaves the selection unchanged.
                                if (!set_bilaga && ABChooseBilaga.Items.Count > 0)
                                {
                                    ABChooseBilaga.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                    break;

                case TypeOfBerakning.AktiebolagNY:
                    if (prelxist)
                    {
                        if ((year2 == long.Parse("2018")) || (year2 == long.Parse("2018") + 1))
                        {
                            if (!WinSkattMain.Instance.AnyForm.GetXField(915010003L, 1).Contains("INK2"))
                                Aktiebolag_DebiteringsforteckningNY.Visibility = Visibility.Visible;
                            else
                                Aktiebolag_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;
                        }
                        else Aktiebolag_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;
                    }
                    else Aktiebolag_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;


                    if (focus)
                    {
                        if (prelxist && WinSkattMain.Instance.ActiveForm != null)
                        {
                            long curryear = GetYearFromActivePrelForm();
                            // The NY types do the reverse: a 2016 or 2017 form sends selection
                            // back to the older tab, here index 2.
                            if (curryear == (long.Parse("2017")) || curryear == (long.Parse("2016")))
                            {
                                ResetCurrentTab();
                                this.Focus();
                                CanChangefocus = true;
                                tabControl.SelectedIndex = 2;
                            }
                            else
                            {
                                String andelstextstrNY = WinSkattMain.Instance.AnyForm.GetXField(915010003L, 1);
                                Boolean set_bilaga = false;
                                for (int i = 0; i < ABNYChooseBilaga.Items.Count; i++)
                                {
                                    if (andelstextstrNY == ((ComboBoxItem)ABNYChooseBilaga.Items[i]).Content.ToString())
                                    {
                                        ABNYChooseBilaga.SelectedIndex = i;
                                        set_bilaga = true;
                                        break;
                                    }
                                }
                                if (!set_bilaga && ABNYChooseBilaga.Items.Count > 0)
                                {
                                    ABNYChooseBilaga.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                    break;

                case TypeOfBerakning.Fysiker:
                    if (prelxist)
                    {
                        if ((year1 == long.Parse("2017")) || (year1 == long.Parse("2016")))
                        {
                            String fysikerbilaga = WinSkattMain.Instance.AnyForm.GetXField(900010037L, 1);
                            // The section stays hidden when the stored attachment text contains
                            // INK1, 4301 or 4302. Each is a substring test, so a longer text that
                            // contains one of them also hides it.
                            if (!fysikerbilaga.Contains("INK1") && !fysikerbilaga.Contains("4301") && !fysikerbilaga.Contains("4302"))
                                Fysiker_Debiteringsforteckning.Visibility = Visibility.Visible;
                            else
                                Fysiker_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                        }
                        else Fysiker_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    }
                    else Fysiker_Debiteringsforteckning.Visibility = Visibility.Collapsed;

                    if (focus)
                    {
                        if (prelxist && WinSkattMain.Instance.ActiveForm != null)
                        {
                            long curryear = GetYearFromActivePrelForm();
                            // Fysiker tests only 2018, which is 2016 + 2, unlike the company types
                            // that also accept 2019.
                            if (curryear == (long.Parse("2016") + 2))
                            {
                                ResetCurrentTab();
                                this.Focus();
                                CanChangefocus = true;
                                tabControl.SelectedIndex = 1;
                            }
                            else
                            {
                                String andelstextstr = WinSkattMain.Instance.AnyForm.GetXField(900010037L, 1);
                                Boolean set_bilaga = false;
                                for (int i = 0; i < FysikerChooseBilaga.Items.Count; i++)
                                {
                                    if (andelstextstr == ((ComboBoxItem)FysikerChooseBilaga.Items[i]).Content.ToString())
                                    {
                                        FysikerChooseBilaga.SelectedIndex = i;
                                        set_bilaga = true;
                                        break;
                                    }
                                }
                                if (!set_bilaga && FysikerChooseBilaga.Items.Count > 0)
                                {
                                    FysikerChooseBilaga.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                    break;
                case TypeOfBerakning.FysikerNY:
                    
                    if (prelxist)
                    {
                        // FysikerNY accepts only year2 2018, while the other NY types also accept
                        // 2019.
                        if (year2 == long.Parse("2016") + 2)
                        {
                            String fysikerbilaga = WinSkattMain.Instance.AnyForm.GetXField(910010037L, 1);
                            if (!fysikerbilaga.Contains("INK1") && !fysikerbilaga.Contains("4301") && !fysikerbilaga.Contains("4302"))
                                FysikerNY_Debiteringsforteckning.Visibility = Visibility.Visible;
                            else
                                FysikerNY_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                        }
                        else FysikerNY_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    }
                    else FysikerNY_Debiteringsforteckning.Visibility = Visibility.Collapsed;

                    if (focus)
                    {
                        if (prelxist && WinSkattMain.Instance.ActiveForm != null)
                        {
                            long curryear = GetYearFromActivePrelForm();
                            if (curryear == (long.Parse("2016")) || curryear == (long.Parse("2017")))
                            {
                                ResetCurrentTab();
                                this.Focus();
                                CanChangefocus = true;
                                tabControl.SelectedIndex = 0;
                            }
                            else
                            {
                                String andelstextstr = WinSkattMain.Instance.AnyForm.GetXField(910010037L, 1);
                                Boolean set_bilaga = false;
                                for (int i = 0; i < FysikerNYChooseBilaga.Items.Count; i++)
                                {
                                    if (andelstextstr == ((ComboBoxItem)FysikerNYChooseBilaga.Items[i]).Content.ToString())
                                    {
                                        FysikerNYChooseBilaga.SelectedIndex = i;
                                        set_bilaga = true;
                                        break;
                                    }
                                }
                                if (!set_bilaga && FysikerNYChooseBilaga.Items.Count > 0)
                                {
                                    FysikerNYChooseBilaga.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                    break;
                case TypeOfBerakning.Handelsbolag:
                    if (prelxist)
                    {
                        if ((year1 == long.Parse("2017")) || (year1 == long.Parse("2016")))
                        {
                            if (!WinSkattMain.Instance.AnyForm.GetXField(370000003L, 1).Contains("INK4"))
                                HB_Debiteringsforteckning.Visibility = Visibility.Visible;
                            else
                                HB_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                        }
                        else HB_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    }
                    else HB_Debiteringsforteckning.Visibility = Visibility.Collapsed;

                    if (focus)
                    {
                        if (prelxist && WinSkattMain.Instance.ActiveForm != null)
                        {
                            long curryear = GetYearFromActivePrelForm();
                            if (curryear == long.Parse("2018") || curryear == (long.Parse("2018") + 1))
                            {
                                ResetCurrentTab();
                                this.Focus();
                                CanChangefocus = true;
                                tabControl.SelectedIndex = 7;
                            }
                            else
                            {
                                String andelstextstr = WinSkattMain.Instance.AnyForm.GetXField(370000003L, 1);
                                Boolean set_bilaga = false;
                                for (int i = 0; i < HBChooseBilaga.Items.Count; i++)
                                {
                                    if (andelstextstr == ((ComboBoxItem)HBChooseBilaga.Items[i]).Content.ToString())
                                    {
                                        HBChooseBilaga.SelectedIndex = i;
                                        set_bilaga = true;
                                        break;
                                    }
                                }
                                if (!set_bilaga && HBChooseBilaga.Items.Count > 0)
                                {
                                    HBChooseBilaga.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                    break;
                case TypeOfBerakning.HandelsbolagNY:
                    if (prelxist)
                    {
                        if ((year2 == long.Parse("2018")) || (year2 == (long.Parse("2018") + 1)))
                        {
                            if (!WinSkattMain.Instance.AnyForm.GetXField(375000003L, 1).Contains("INK4"))
                                HB_DebiteringsforteckningNY.Visibility = Visibility.Visible;
                            else
                                HB_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;
                        }
                        else HB_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;
                    }
                    else HB_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;

                    if (focus)
                    {
                        if (prelxist && WinSkattMain.Instance.ActiveForm != null)
                        {
                            long curryear = GetYearFromActivePrelForm();
                            if (curryear == (long.Parse("2017")) || curryear == (long.Parse("2016")))
                            {
                                ResetCurrentTab();
                                this.Focus();
                                CanChangefocus = true;
                                tabControl.SelectedIndex = 6;
                            }
                            else
                            {
                                String andelstextstr = WinSkattMain.Instance.AnyForm.GetXField(375000003L, 1);
                                Boolean set_bilaga = false;
                                for (int i = 0; i < HBNYChooseBilaga.Items.Count; i++)
                                {
                                    if (andelstextstr == ((ComboBoxItem)HBNYChooseBilaga.Items[i]).Content.ToString())
                                    {
                                        HBNYChooseBilaga.SelectedIndex = i;
                                        set_bilaga = true;
                                        break;
                                    }
                                }
                                if (!set_bilaga && HBNYChooseBilaga.Items.Count > 0)
                                {
                                    HBNYChooseBilaga.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                    break;
                case TypeOfBerakning.Stiftelse:
                    if (prelxist)
                    {
                        if ((year1 == long.Parse("2017")) || (year1 == long.Parse("2016")))
                        {
                            if (!WinSkattMain.Instance.AnyForm.GetXField(920010003L, 1).Contains("INK3"))
                                Stiftelse_Debiteringsforteckning.Visibility = Visibility.Visible;
                            else Stiftelse_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                        }
                        else Stiftelse_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    }
                    else Stiftelse_Debiteringsforteckning.Visibility = Visibility.Collapsed;

                    if (focus)
                    {
                        if (prelxist && WinSkattMain.Instance.ActiveForm != null)
                        {
                            long curryear = GetYearFromActivePrelForm();
                            if (curryear == long.Parse("2018") || curryear == (long.Parse("2018") + 1))
                            {
                                ResetCurrentTab();
                                this.Focus();
                                CanChangefocus = true;
                                tabControl.SelectedIndex = 5;
                            }
                            else
                            {
                                String andelstextstr = WinSkattMain.Instance.AnyForm.GetXField(920010003L, 1);
                                Boolean set_bilaga = false;
                                for (int i = 0; i < StiftelseChooseBilaga.Items.Count; i++)
                                {
                                    if (andelstextstr == ((ComboBoxItem)StiftelseChooseBilaga.Items[i]).Content.ToString())
                                    {
                                        StiftelseChooseBilaga.SelectedIndex = i;
                                        set_bilaga = true;
                                        break;
                                    }
                                }
                                if (!set_bilaga && StiftelseChooseBilaga.Items.Count > 0)
                                {
                                    StiftelseChooseBilaga.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                    break;
                case TypeOfBerakning.StiftelseNY:
                    if (prelxist)
                    {
                        if ((year2 == long.Parse("2018")) || (year2 == long.Parse("2018") + 1))
                        {
                            if (!WinSkattMain.Instance.AnyForm.GetXField(925010003L, 1).Contains("INK3"))
                                Stiftelse_DebiteringsforteckningNY.Visibility = Visibility.Visible;
                            else Stiftelse_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;
                        }
                        else Stiftelse_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;
                    }
                    else Stiftelse_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;

                    if (focus)
                    {
                        if (prelxist && WinSkattMain.Instance.ActiveForm != null)
                        {
                            long curryear = GetYearFromActivePrelForm();
                            if (curryear == (long.Parse("2016")) || curryear == (long.Parse("2017")))
                            {
                                ResetCurrentTab();
                                this.Focus();
                                CanChangefocus = true;
                                tabControl.SelectedIndex = 4;
                            }
                            else
                            {
                                String andelstextstr = WinSkattMain.Instance.AnyForm.GetXField(925010003L, 1);
                                Boolean set_bilaga = false;
                                for (int i = 0; i < StiftelseNYChooseBilaga.Items.Count; i++)
                                {
                                    if (andelstextstr == ((ComboBoxItem)StiftelseNYChooseBilaga.Items[i]).Content.ToString())
                                    {
                                        StiftelseNYChooseBilaga.SelectedIndex = i;
                                        set_bilaga = true;
                                        break;
                                    }
                                }
                                if (!set_bilaga && StiftelseNYChooseBilaga.Items.Count > 0)
                                {
                                    StiftelseNYChooseBilaga.SelectedIndex = 0;
                                }
                            }
                        }
                    }
                    break;
                default:
                    break;
            } // end of switch
            // The layout is updated once after all visibility changes, so later measurements see
            // the new sizes.
            this.UpdateLayout();
        }

        /// <summary>
        /// Returns the year of the active preliminary form, or 0 when no form is active or the form
        /// number is not handled. The text is converted with FormatString.StringToLong.
        /// </summary>
        private long GetYearFromActivePrelForm()
        {
            if (WinSkattMain.Instance.ActiveForm != null)
            {
                var formid = WinSkattMain.Instance.ActiveForm.FormNo;
                // The offset maps form numbers to cases: 409 gives 0, 410 gives 1, 411 gives 2 and
                // 415 gives 6. Any other form number, such as 412, falls through and yields 0.
                switch (formid - 409)
                {
                    case 0:
                        // Only form 409 stores the year inside a longer text. Substring(9, 4)
                        // takes the four characters at indexes 9 to 12; a field shorter than 13
                        // characters gives 0.
                        string period = WinSkattMain.Instance.AnyForm.GetXField(409000001L, WinSkattMain.Instance.ActiveForm.MultNo);
                        return period.Length >= 13 ? FormatString.StringToLong(period.Substring(9, 4)) : 0;
                    case 1:
                        // Forms 409 and 410 read the instance given by the active form's MultNo.
                        // Forms 411 and 415 always read instance 1.
                        return FormatString.StringToLong(WinSkattMain.Instance.AnyForm.GetXField(410000001L, WinSkattMain.Instance.ActiveForm.MultNo));
                    case 6:
                        return FormatString.StringToLong(WinSkattMain.Instance.AnyForm.GetXField(415000050L, 1));
                    case 2:
                        return FormatString.StringToLong(WinSkattMain.Instance.AnyForm.GetXField(411000001L, 1));
                    default:
                        break;
                }
                // A return of 0 matches none of the year tests in SetVisibleElements, so those
                // callers go on to the attachment-selection branch rather than switching tab.
                return 0;
            }
            else return 0;
        }

        /// <summary>
        /// Puts the current type's tab back to its default state: the debit list is hidden, the
        /// header text is restored and typeOfdebitering is cleared to None. The older company types
        /// also re-enable the preliminary-tax hyperlink.
        /// </summary>
        private void ResetCurrentTab()
        {
            switch (typeOfBerakning)
            {
                case TypeOfBerakning.AktiebolagNY:
                    Aktiebolag_SkatteavdragNY.IsEnabled = true;
                    Aktiebolag_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;
                    AktiebolagNY_Header.Text = "Skatteberäkning INK2 besk.år 2018";
                    typeOfdebitering = DebiteringsForteckning.None;
                    break;

                case TypeOfBerakning.Aktiebolag:
                    Aktiebolag_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    Aktiebloag_Header.Text = "Skatteberäkning INK2 besk.år 2017";
                    // Only the older Aktiebolag and Stiftelse types disable the tax-deduction
                    // control here. Handelsbolag and the NY types enable it.
                    Aktiebolag_Skatteavdrag.IsEnabled = false;
                    PRELIMINARSKATT_HYPERLINK.IsEnabled = true; 
                    typeOfdebitering = DebiteringsForteckning.None;
                    break;
                case TypeOfBerakning.StiftelseNY:
                    Stiftelse_SkatteavdragNY.IsEnabled = true;
                    Stiftelse_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;
                    StiftelseNY_Header.Text = "Skatteberäkning INK3 besk.år 2018";
                    typeOfdebitering = DebiteringsForteckning.None;
                    break;
                case TypeOfBerakning.Stiftelse:
                    Stiftelse_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    Stiftelse_Header.Text = "Skatteberäkning INK3 besk.år 2017";
                    Stiftelse_Skatteavdrag.IsEnabled = false;
                    PRELIMINARSKATT_HYPERLINK_SS.IsEnabled = true;
                    typeOfdebitering = DebiteringsForteckning.None;
                    break;
                case TypeOfBerakning.FysikerNY:
                    FysikerNY_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    FysikerNY_Header.Text = "Skatteberäkning INK1 ink.år 2018";
                    FYSIKERNY_PRELIMINAR_HL.IsEnabled = true;
                    typeOfdebitering = DebiteringsForteckning.None;
                    break;
                case TypeOfBerakning.Fysiker:
                    Fysiker_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    Fysiker_Header.Text = "Skatteberäkning INK1 ink.år 2017";
                    typeOfdebitering = DebiteringsForteckning.None;
                    FYSIKER_PRELIMINAR_HL.IsEnabled = true;
                    break;
                case TypeOfBerakning.HandelsbolagNY:
                    HB_DebiteringsforteckningNY.Visibility = Visibility.Collapsed;
                    HB_HeaderNY.Text = "Skatteberäkning INK4 besk.år 2018";
                    HBPRELIMINAR_HLNY.IsEnabled = true;
                    HB_SkatteavdragNY.IsEnabled = true;
                    typeOfdebitering = DebiteringsForteckning.None;
                    break;
                case TypeOfBerakning.Handelsbolag:
                    HB_Debiteringsforteckning.Visibility = Visibility.Collapsed;
                    HB_Header.Text = "Skatteberäkning INK4 besk.år 2017";
                    typeOfdebitering = DebiteringsForteckning.None;
                    HBPRELIMINAR_HL.IsEnabled = true;
                    HB_Skatteavdrag.IsEnabled = true;
                    break;
                default: 
                    break;
            }
            this.UpdateLayout();
        }


        /// <summary>
        /// Returns the attachment text that fits the active form. It is "4313 - " plus MultNo for
        /// form 409; for example, MultNo 2 gives "4313 - 2". Otherwise it is the text of the
        /// selected combo item.
        /// </summary>
        private String SetRecommendedFromActiveForm()
        {
            long curryear = 0;
            switch(typeOfBerakning)
            {
                case TypeOfBerakning.Aktiebolag:
                case TypeOfBerakning.Stiftelse:
                case TypeOfBerakning.Handelsbolag:
                    if (WinSkattMain.Instance.ActiveForm != null)
                    {
                        // Form 409 always wins for the company types, whatever the year.
                        if (WinSkattMain.Instance.ActiveForm.FormNo == 409)
                        {
                            return "4313 - " + WinSkattMain.Instance.ActiveForm.MultNo;
                        }
                        switch (typeOfBerakning)
                        {
                            case TypeOfBerakning.Aktiebolag:
                                // SelectedItem must be set. A null selection throws
                                // NullReferenceException when Content is read.
                                return ((ComboBoxItem)ABChooseBilaga.SelectedItem).Content.ToString();
                            case TypeOfBerakning.AktiebolagNY:
                                return ((ComboBoxItem)ABNYChooseBilaga.SelectedItem).Content.ToString();
                            case TypeOfBerakning.Handelsbolag:
                                return ((ComboBoxItem)HBChooseBilaga.SelectedItem).Content.ToString();
                            case TypeOfBerakning.HandelsbolagNY:
                                return ((ComboBoxItem)HBNYChooseBilaga.SelectedItem).Content.ToString();
                            case TypeOfBerakning.Stiftelse:
                                return ((ComboBoxItem)StiftelseChooseBilaga.SelectedItem).Content.ToString();
                            case TypeOfBerakning.StiftelseNY:
                                return ((ComboBoxItem)StiftelseNYChooseBilaga.SelectedItem).Content.ToString();
                            default:
                                break;
                        }
                    }
                    break;
                case TypeOfBerakning.AktiebolagNY:
                case TypeOfBerakning.StiftelseNY:
                case TypeOfBerakning.HandelsbolagNY:
                    if (WinSkattMain.Instance.ActiveForm != null)
                    {
                        if (WinSkattMain.Instance.ActiveForm.FormNo == 409)
                        {
                            return "4313 - " + WinSkattMain.Instance.ActiveForm.MultNo;
                        }
                        switch (typeOfBerakning)
                        {
                            case TypeOfBerakning.Aktiebolag:
                                return ((ComboBoxItem)ABChooseBilaga.SelectedItem).Content.ToString();
                            case TypeOfBerakning.AktiebolagNY:
                                return ((ComboBoxItem)ABNYChooseBilaga.SelectedItem).Content.ToString();
                            case TypeOfBerakning.Handelsbolag:
                                return ((ComboBoxItem)HBChooseBilaga.SelectedItem).Content.ToString();
                            case TypeOfBerakning.HandelsbolagNY:
                                return ((ComboBoxItem)HBNYChooseBilaga.SelectedItem).Content.ToString();
                            case TypeOfBerakning.Stiftelse:
                                return ((ComboBoxItem)StiftelseChooseBilaga.SelectedItem).Content.ToString();
                            case TypeOfBerakning.StiftelseNY:
                                return ((ComboBoxItem)StiftelseNYChooseBilaga.SelectedItem).Content.ToString();
                            default:
                                break;
                        }
                    }                   
                    break;
                case TypeOfBerakning.Fysiker:
                    if (WinSkattMain.Instance.ActiveForm != null)
                    {
                        curryear = GetYearFromActivePrelForm();
                        // The Fysiker type accepts 2016 and 2017 forms. Forms 410, 415 and 411
                        // from other years give an empty string instead of the combo selection.
                        bool setElement = curryear == long.Parse("2017") || curryear == long.Parse("2016");
                        switch (WinSkattMain.Instance.ActiveForm.FormNo)
                        {
                            case 410:
                                // Form 410 returns "4314 - " plus MultNo; for example, MultNo 3
                                // gives "4314 - 3".
                                if (setElement)
                                    return "4314 - " + WinSkattMain.Instance.ActiveForm.MultNo;
                                else
                                    return "";
                            case 415:
                                if (setElement)
                                    return "4301";
                                else
                                    return "";
                            case 411:
                                if (setElement)
                                    return "4302";
                                else
                                    return "";
                            default:
                                // Any other active form uses the combo selection without checking
                                // the year.
                                return ((ComboBoxItem)FysikerChooseBilaga.SelectedItem).Content.ToString();
                        } // end of switch
                    }
                    // With no active form, the result also comes from the combo selection.
                    return ((ComboBoxItem)FysikerChooseBilaga.SelectedItem).Content.ToString();
                case TypeOfBerakning.FysikerNY:
                    if (WinSkattMain.Instance.ActiveForm != null)
                    {
                        curryear = GetYearFromActivePrelForm();
                        // The FysikerNY type accepts only 2018. A 2019 form gives an empty string
                        // for forms 410, 415 and 411.
                        bool setElement = curryear == long.Parse("2018");
                        switch (WinSkattMain.Instance.ActiveForm.FormNo)
                        {
                            case 410:
                                if (setElement)
                                    return "4314 - " + WinSkattMain.Instance.ActiveForm.MultNo;
                                else
                                    return "";
                            case 415:
                                if (setElement)
                                    return "4301";
                                else
                                    return "";
                            case 411:
                                if (setElement)
                                    return "4302";
                                else
                                    return "";
                            default:
                                return ((ComboBoxItem)FysikerNYChooseBilaga.SelectedItem).Content.ToString();
                        } // end of switch
                    }
                    return ((ComboBoxItem)FysikerNYChooseBilaga.SelectedItem).Content.ToString();

                // Calculation types outside the handled list give an empty recommendation.
                default:
                    return "";
            } // end switch
            return "";
        }

        /// <summary>
        /// Only key presses made with Ctrl held down are passed on to ChangeFlik. They are marked
        /// handled, so the window does not process them again.
        /// </summary>
        private void AppKeyDown(object sender, KeyEventArgs e)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.RightCtrl))
            {
                WinSkattMain.Instance.ChangeFlik(sender, e);
                e.Handled = true;
            }
        }



        /// <summary>
        /// Each dialog handler follows the same order: Initialize, ShowDialog, then a check of the
        /// dialog class's static Cancel flag. ProcessDialog and the re-sum run only when the dialog
        /// was not cancelled.
        /// </summary>
        private void AvkastningsskattINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.AvkastningsskattINK1 avkastningsskattEdit = new SkatteberakningDialogs.AvkastningsskattINK1(this);
            // GetIfEnableControls decides whether the dialog's inputs can be edited. The
            // calculation type is passed as its int value.
            avkastningsskattEdit.Initialize(GetIfEnableControls(), (int)typeOfBerakning);
            avkastningsskattEdit.ShowDialog();
            // Cancel is static, so it reflects the last instance of this dialog class to close.
            if (!SkatteberakningDialogs.AvkastningsskattINK1.Cancel)
            {
                avkastningsskattEdit.ProcessDialog((int)typeOfBerakning);
                // SumCurrentBerakning(false) runs after ProcessDialog so the totals include the
                // values just written back.
                SumCurrentBerakning(false);
            }
            avkastningsskattEdit = null;
            e.Handled = true;
        }

        private void KommunalskattINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.KommunalInkomstskatt kommunalskattEdit = new SkatteberakningDialogs.KommunalInkomstskatt(this);
            kommunalskattEdit.Initialize((int)typeOfBerakning);
            kommunalskattEdit.ShowDialog();
            if (!SkatteberakningDialogs.KommunalInkomstskatt.Cancel)
            {
                kommunalskattEdit.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning(false);
            }
            kommunalskattEdit = null;
            e.Handled = true;
        }

        private void StatligSkattINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.StatligInkomstskatt statligskattEdit = new SkatteberakningDialogs.StatligInkomstskatt(this);
            statligskattEdit.Initialize((int)typeOfBerakning);
            
            statligskattEdit.ShowDialog();
            if (!SkatteberakningDialogs.StatligInkomstskatt.Cancel)
            {
                statligskattEdit.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning(false);
            }
            statligskattEdit = null;
            e.Handled = true;
        }

        private void KapitalSkattINK1_Click(object sender, RoutedEventArgs e)
        {
            // This dialog is created without an owner window, unlike the others.
            SkatteberakningDialogs.SpecfranINK1Kapital kapitalEdit = new SkatteberakningDialogs.SpecfranINK1Kapital();
            kapitalEdit.Initialize(GetIfEnableControls(), (int)typeOfBerakning);
            kapitalEdit.ShowDialog();
            if (!SkatteberakningDialogs.SpecfranINK1Kapital.Cancel)
            {
                kapitalEdit.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning(false);
            }
            kapitalEdit = null;            
        }

        private void EgenavgifterINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.Egenavgifter egenavgifter = new SkatteberakningDialogs.Egenavgifter(this);
            // Egenavgifter takes the calculation type first, and its ProcessDialog takes no type
            // argument.
            egenavgifter.Initialize((int)typeOfBerakning, GetIfEnableControls());
            egenavgifter.ShowDialog();
            if (!SkatteberakningDialogs.Egenavgifter.Cancel)
            {
                egenavgifter.ProcessDialog();
                SumCurrentBerakning(false);
            }
            egenavgifter = null;
        }

        private void LoneskattINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.LoneskattINK1NY loneskattEdit = new SkatteberakningDialogs.LoneskattINK1NY(this);
            loneskattEdit.Initialize((int)typeOfBerakning, GetIfEnableControls());
            loneskattEdit.ShowDialog();
            if (!SkatteberakningDialogs.LoneskattINK1NY.Cancel)
            {
                loneskattEdit.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning(false);
            }
            loneskattEdit = null;
        }

        private void LoneskattINK1_NY_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.LoneskattINK1NY loneskattNYEdit = new SkatteberakningDialogs.LoneskattINK1NY(this);
            // The NY payroll-tax dialog has its own class and its own static Cancel flag.
            loneskattNYEdit.Initialize((int)typeOfBerakning, GetIfEnableControls());
            loneskattNYEdit.ShowDialog();
            if (!SkatteberakningDialogs.LoneskattINK1NY.Cancel)
            {
                loneskattNYEdit.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning(false);
            }
            loneskattNYEdit = null;
        }

        private void ExpansionsfondINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.Expansionsfond expansionsfondEdit = new SkatteberakningDialogs.Expansionsfond(this);
            expansionsfondEdit.Initialize((int)typeOfBerakning, GetIfEnableControls());
            expansionsfondEdit.ShowDialog();
            if (!SkatteberakningDialogs.Expansionsfond.Cancel)
            {
                expansionsfondEdit.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning(false);
            }
            expansionsfondEdit = null;
            e.Handled = true;
        }

        private void ExpansionsfondNewINK1_Click(object sender, RoutedEventArgs e)
        {
            SkatteberakningDialogs.ExpansionsfondNew expansionsfondNewEdit = new SkatteberakningDialogs.ExpansionsfondNew(this);
            expansionsfondNewEdit.Initialize((int)typeOfBerakning, GetIfEnableControls());
            expansionsfondNewEdit.ShowDialog();
            if (!SkatteberakningDialogs.ExpansionsfondNew.Cancel)
            {
                expansionsfondNewEdit.ProcessDialog((int)typeOfBerakning);
                SumCurrentBerakning(false);
            }
            expansionsfondNewEdit = null;
            e.Handled = true;
        }
    }
}
