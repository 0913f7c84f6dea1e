/*
 * Runs a multi-page wizard window that records a company's qualified-share data. initGuide binds a
 * ForetagFAAB into the first page and chooses the start page; the ForetagFAAB is either the one
 * passed in or a new one numbered from form 774. The first acquisition date, or the manual start
 * year when cb_Forenklad is checked, sets the before1990/before1992 flags and the page routing.
 * The wage-basis, dividend and equity pages build per-income-year rows in DataTables taken from
 * the company's TableModel, and fall back to WinSkattMain's ActiveForetagFAAB when ftg is null.
 * Finish seeds the change table and calls Sum, while Cancel restores snapshots.
 */
using ActiproSoftware.Windows.Controls.Wizard;
using CoreCommonTypes;
using CoreInfo;
using CoreMain;
using CoreSharedResources.Dialogs;
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using WinSkattDialogs;
using WinSkattFaab;
using WinSkattMainClass;

namespace WinSkatt.Guides.NyFåab
{
    /// <summary>
    /// Interaction logic for GuideNyFåab.xaml
    /// </summary>
    public partial class GuideNyFåab : ActiproSoftware.Windows.Controls.Ribbon.RibbonWindow
    {
        /// <summary>
        /// Set to true only by ImportForegaende, just before it jumps to the final page and runs
        /// Finish; Cancel does not reset it.
        /// </summary>
        public bool isImportLastYear;
        /// <summary>
        /// Set by InitSubstansAndEK93 from the start year: true below 1990. Whenever it is true,
        /// before1992 is true as well.
        /// </summary>
        public bool before1990;
        /// <summary>
        /// Set by InitSubstansAndEK93: true for start years below 1992, so it covers every year
        /// that also sets before1990.
        /// </summary>
        public bool before1992;
        /// <summary>
        /// The company edited by the guide. initGuide sets it either to the passed object or to a
        /// new ForetagFAAB, so it is non-null after that call; the ActiveForetagFAAB fallbacks in
        /// the page methods only apply when initGuide has not run.
        /// </summary>
        public ForetagFAAB ftg = null;
        /// <summary>
        /// Copy of ftg.MultNo taken in initGuide, on both the existing-company and the new-company
        /// path.
        /// </summary>
        public long ftgMultNo = 0;
        public bool openedWithNoActiveFTG;
        /// <summary>
        /// True after FinishPage_Finish has run, false after On_Cancel; it keeps its default false
        /// until one of them runs.
        /// </summary>
        public bool finished;

        public GuideNyFåab(ActiproSoftware.Windows.Controls.Ribbon.RibbonWindow mainWindow)
        {
            // The control tree must exist before the handlers below can be attached to the named
            // text boxes.
            InitializeComponent();

            // A single WinSkattForm instance supplies the shared text handlers for all boxes. The
            // event subscriptions keep it reachable for as long as the boxes exist.
            CommonWinSkattFunctions.WinSkattForm ctrlTemplate = new CommonWinSkattFunctions.WinSkattForm();
            // The organisation number box gets the OrgNr-specific text handler rather than the
            // generic TextChanged_NoStoreCtrlData used by the numeric boxes.
            tb_Org.TextChanged += new TextChangedEventHandler(ctrlTemplate.OrgNr_TextChanged);
            tb_Org.PreviewKeyDown += new KeyEventHandler(ctrlTemplate.PreviewKeyDown);
            tb_Org.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ctrlTemplate.LostKeyboardFocus_NoStoreCtrlData);

            // Each numeric box on the first page gets the same three handlers: LostKeyboardFocus
            // and TextChanged from ctrlTemplate, and KeyDown from GeneralGuideFunctions.
            tb_AntalForvarv.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ctrlTemplate.LostKeyboardFocus_NoStoreCtrlData);
            tb_AntalForvarv.KeyDown += new KeyEventHandler(GeneralGuideFunctions.TextBox_KeyDown);
            tb_AntalForvarv.TextChanged += new TextChangedEventHandler(ctrlTemplate.TextChanged_NoStoreCtrlData);
            tb_AntalTotaltVidForvarv.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ctrlTemplate.LostKeyboardFocus_NoStoreCtrlData);
            tb_AntalTotaltVidForvarv.KeyDown += new KeyEventHandler(GeneralGuideFunctions.TextBox_KeyDown);
            tb_AntalTotaltVidForvarv.TextChanged += new TextChangedEventHandler(ctrlTemplate.TextChanged_NoStoreCtrlData);
            tb_Anskaffningskostnad.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ctrlTemplate.LostKeyboardFocus_NoStoreCtrlData);
            tb_Anskaffningskostnad.KeyDown += new KeyEventHandler(GeneralGuideFunctions.TextBox_KeyDown);
            tb_Anskaffningskostnad.TextChanged += new TextChangedEventHandler(ctrlTemplate.TextChanged_NoStoreCtrlData);

            // The acquisition date box only gets its focus handler here. Its KeyDown handler is
            // attached in initGuide, on both the existing-company and the new-company branch.
            tb_DateForvarvForsta.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ctrlTemplate.LostKeyboardFocus_NoStoreCtrlData);

            // The equity boxes also get PreviewKeyDown, like the organisation number box; the
            // other numeric boxes get only KeyDown.
            tBoxEKUnderlag.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ctrlTemplate.LostKeyboardFocus_NoStoreCtrlData);
            tBoxEKUnderlag.KeyDown += new KeyEventHandler(GeneralGuideFunctions.TextBox_KeyDown);
            tBoxEKUnderlag.PreviewKeyDown += new KeyEventHandler(ctrlTemplate.PreviewKeyDown);
            tBoxEKUnderlag.TextChanged += new TextChangedEventHandler(ctrlTemplate.TextChanged_NoStoreCtrlData);
            tBoxEKTotAntal.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ctrlTemplate.LostKeyboardFocus_NoStoreCtrlData);
            tBoxEKTotAntal.KeyDown += new KeyEventHandler(GeneralGuideFunctions.TextBox_KeyDown);
            tBoxEKTotAntal.PreviewKeyDown += new KeyEventHandler(ctrlTemplate.PreviewKeyDown);
            tBoxEKTotAntal.TextChanged += new TextChangedEventHandler(ctrlTemplate.TextChanged_NoStoreCtrlData);


            tBoxEKTotAntal.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ctrlTemplate.LostKeyboardFocus_NoStoreCtrlData);

            // Boxes for the substance basis and the alternative value follow the same
            // three-handler pattern as the first-page numbers.
            tbSubstansunderlag.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ctrlTemplate.LostKeyboardFocus_NoStoreCtrlData);
            tbSubstansunderlag.KeyDown += new KeyEventHandler(GeneralGuideFunctions.TextBox_KeyDown);
            tbSubstansunderlag.TextChanged += new TextChangedEventHandler(ctrlTemplate.TextChanged_NoStoreCtrlData);
            tbSubstansAlternativtFVarde.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ctrlTemplate.LostKeyboardFocus_NoStoreCtrlData);
            tbSubstansAlternativtFVarde.KeyDown += new KeyEventHandler(GeneralGuideFunctions.TextBox_KeyDown);
            tbSubstansAlternativtFVarde.TextChanged += new TextChangedEventHandler(ctrlTemplate.TextChanged_NoStoreCtrlData);

            // The dividend editor's income-year and date boxes get no TextChanged handler; only
            // the amount box below has one.
            tbInkomstArUttagenUtdelning.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ctrlTemplate.LostKeyboardFocus_NoStoreCtrlData);
            tbInkomstArUttagenUtdelning.KeyDown += new KeyEventHandler(GeneralGuideFunctions.TextBox_KeyDown);
            tbDatumUttagenUtdelning.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ctrlTemplate.LostKeyboardFocus_NoStoreCtrlData);
            tbDatumUttagenUtdelning.KeyDown += new KeyEventHandler(GeneralGuideFunctions.TextBox_KeyDown);
            tbBeloppUttagenUtdelning.LostKeyboardFocus += new KeyboardFocusChangedEventHandler(ctrlTemplate.LostKeyboardFocus_NoStoreCtrlData);
            tbBeloppUttagenUtdelning.KeyDown += new KeyEventHandler(GeneralGuideFunctions.TextBox_KeyDown);
            tbBeloppUttagenUtdelning.TextChanged += new TextChangedEventHandler(ctrlTemplate.TextChanged_NoStoreCtrlData);

            // Single selection matches the double-click, delete and sort code, which all work from
            // SelectedItem or SelectedIndex.
            UttagenUtdelningListView.SelectionMode = SelectionMode.Single;

            // Hides and disables the import-from-previous-year controls. initGuide tests
            // btnImportForegaende.IsEnabled to decide whether to reset the first page.
            tbImportForegaende.Visibility = Visibility.Collapsed;
            btnImportForegaende.Visibility = Visibility.Collapsed;
            btnImportForegaende.IsEnabled = false;
        }

        /// <summary>
        /// The manual start values. initGuide copies them from ftg, and
        /// EnableFinishButtonPageUppgifter checks that four of them are non-empty. The year parsers
        /// take the first four characters of manuellIngangInkomstAr whenever cb_Forenklad is
        /// checked.
        /// </summary>
        public string manuellIngangInkomstAr = "";
        public string manuellIngangDittAntalaktier = "";
        public string manuellIngangTotaltAntalaktier = "";
        public string manuellIngangOmkostnadsbelopp = "";
        public string manuellIngangUtdelningsutrymme = "";
        public string manuellIngangSkillnadsbelopp = "";


        /// <summary>
        /// Must be called after the mainWindow constructor and before the guide is shown.
        /// showSpecificPage is a WizardPage name looked up with FindName; an empty string keeps the
        /// first page.
        /// </summary>
        public void initGuide(WinSkattFaab.ForetagFAAB aFtg, string showSpecificPage = "")
        {
            // Assigned before the branches, so the null test below sees the caller's value. The
            // else branch then replaces null with a new company.
            ftg = aFtg;
            //Gör synlig så ej guiden måste slutföras;
            this.wizard.FinishButtonEnabled = true;

            // With the import button disabled, as the constructor leaves it, the guide opens on
            // PageUppgifter with Back hidden and disabled.
            if (!btnImportForegaende.IsEnabled)
            {
                //Sätt currentpage till första samt kontrollera backbutton
                this.wizard.SelectedPage = this.wizard.FindName("PageUppgifter") as WizardPage;
                this.wizard.SelectedPage.BackButtonEnabled = false;
                this.wizard.SelectedPage.BackButtonVisible = false;
            }

            if (ftg != null)
            {
                // Records the number of the existing company so it is available alongside ftg.
                ftgMultNo = ftg.MultNo;

                wizard.SelectedPage = this.wizard.FindName("PageUppgifter") as WizardPage;
                this.wizard.SelectedPage.BackButtonEnabled = false;
                this.wizard.SelectedPage.BackButtonVisible = false;
                // For an existing company the first page also hides Next. The user edits the
                // stored values and leaves through Finish.
                this.wizard.SelectedPage.NextButtonVisible = false;

                tb_Name.Text = ftg.Namn;

                // An empty stored org number leaves the box's current text in place instead of
                // assigning an empty string.
                if (ftg.OrgNr.Length != 0)
                {
                    tb_Org.Text = ftg.OrgNr;
                }

                // The date box gets the shared KeyDown handler here rather than in the
                // constructor. The new-company branch below adds the same handler.
                tb_DateForvarvForsta.KeyDown += new KeyEventHandler(GeneralGuideFunctions.TextBox_KeyDown);
                // An empty stored purchase date leaves the box as it was, for example with the
                // ÅÅÅÅ-MM-DD hint that DtpLostFocus tolerates.
                if (ftg.KopDatumAktier.Length != 0)
                {
                    tb_DateForvarvForsta.Text = ftg.KopDatumAktier;
                }

                tb_AntalForvarv.Text = ftg.KopArAntalAktier;
                tb_AntalTotaltVidForvarv.Text = ftg.KopArAntalAktierTotalt;
                tb_Anskaffningskostnad.Text = ftg.Anskaffningskostnad;
                // cb_Forenklad switches the guide to manual mode. The year lookups in
                // InitSubstansAndEK93, the page loaders and IsValidUtdelningYear then read
                // manuellIngangInkomstAr instead of the date box.
                cb_Forenklad.IsChecked = ftg.ManuellIngang;

                // Stores the company's manual values in this window's fields.
                // EnableFinishButtonPageUppgifter, InitSubstansAndEK93, PageEK_Loaded_LoadData and
                // FinishPage_Finish read these fields, not ftg.
                manuellIngangInkomstAr = ftg.ManuellIngangInkomstAr;
                manuellIngangDittAntalaktier = ftg.ManuellIngangDittAntalAktier;
                manuellIngangTotaltAntalaktier = ftg.ManuellIngangTotaltAntalAktier;
                manuellIngangOmkostnadsbelopp = ftg.ManuellIngangOmkostnadsbelopp;
                manuellIngangUtdelningsutrymme = ftg.ManuellIngangUtdelningsutrymme;
                manuellIngangSkillnadsbelopp = ftg.ManuellIngangSkillnadsbelopp;
                
                tbSubstansunderlag.Text = ftg.Substansunderlag;
                tbSubstansAlternativtFVarde.Text = ftg.AlternativtFVarde;

                // The 1994 base for the equity table is read later from this box by
                // GetKapUnderlagEK93.
                tBoxEKUnderlag.Text = ftg.KapUnderlagForeKorr;
                // When this box is checked, the equity row recalculations keep the share counts
                // typed into the grid instead of recomputing them.
                cBoxEKManuellAktier.IsChecked = ftg.EK93ManuellAktier;
               

                // Opening on a named page hides Back and Next there, so that page is edited on its
                // own and closed with Finish.
                if (showSpecificPage != "")
                {
                    wizard.SelectedPage = this.wizard.FindName(showSpecificPage) as WizardPage;
                    this.wizard.SelectedPage.BackButtonEnabled = false;
                    this.wizard.SelectedPage.BackButtonVisible = false;
                    this.wizard.SelectedPage.NextButtonVisible = false;
                    this.wizard.SelectedPage.NextButtonEnabled = false;
                    // Only the wage-basis, equity and substance pages make Finish visible; other
                    // named pages rely on the wizard's Finish state as set earlier.
                    if (showSpecificPage == "PageLöneunderlag" || showSpecificPage == "PageEK" || showSpecificPage == "PageSubstans")
                    {
                        this.wizard.SelectedPage.FinishButtonVisible = true;
                    }
                }
            }
            else
            {
                // New company path: a fresh ForetagFAAB takes the last MultNo that WinSkattMain's
                // AnyForm returns for form 774. The first page then opens with default Back and
                // Next buttons.
                ftg = new ForetagFAAB();
                ftg.MultNo = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(774);
                ftgMultNo = ftg.MultNo;
                wizard.SelectedPage = this.wizard.FindName("PageUppgifter") as WizardPage;

                tb_DateForvarvForsta.KeyDown += new KeyEventHandler(GeneralGuideFunctions.TextBox_KeyDown);


            }

            
        }

        public GuideNyFåab()
        {
            // Only builds the controls. None of the handlers wired by the other constructor are
            // attached, and ftg stays null until initGuide is called.
            InitializeComponent();
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            // Registers the loaded window with the shared DialogInitializeManager from
            // CoreSharedResources.
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);

        }

        private void WindowInitialized(object sender, EventArgs e)
        {

            // The owner is the main window when it owns no windows. Otherwise it is the last
            // window the main window owns, so the guide stays above an already open dialog.
            if (WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
            {
                this.Owner = WinSkattMain.Instance.MainWindow;
            }
            else
            {
                this.Owner = WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];

            }


        }


        //
        // Inledande
        //
        private void PageUppgifterLoaded(object sender, RoutedEventArgs e)
        {
            // The first page labels Next as the fill-in guide. WizardPageUnselected switches the
            // label back to "Nästa" once this page is left.
            this.wizard.NextButtonText = "Ifyllnadsguide";
            // Refreshes the Finish state from the current first-page values each time the page
            // loads.
            EnableFinishButtonPageUppgifter();
        }

        private void DtpLostFocus(object sender, RoutedEventArgs e)
        {
            // Checks the box's text, not sender, so it always validates tb_DateForvarvForsta
            // whichever control raised the event.
            TextBox t = tb_DateForvarvForsta;

            // A valid date triggers a fresh computation of the before-flags, the substance
            // checkbox visibility and the routing.
            if (CoreCommonTypes.Date.IsValidDate(t.Text))
            {
                InitSubstansAndEK93();
            }
            else
            {
                // Empty text and the ÅÅÅÅ-MM-DD hint pass silently. Any other invalid text shows a
                // message but stays in the box.
                if (t.Text.Length != 0 && t.Text != "ÅÅÅÅ-MM-DD")
                {
                    QuickMessage.Show("Felaktigt datum, ange datum enligt ÅÅÅÅ-MM-DD");
                }
            }
        }

        /// <summary>
        /// Sets before1990/before1992 and cb_Substans visibility from the start year. It reads the
        /// manual year in manual mode, otherwise the first four characters of a valid acquisition
        /// date. Examples: 1989 sets both flags and shows cb_Substans; 1991 sets only before1992;
        /// 1995 clears both and sets the current page's NextPage to PageStartdatum. Only the last
        /// case touches NextPage; the other two leave it as it was.
        /// </summary>
        private void InitSubstansAndEK93()
        {

            if (ftg != null)
            {
                if (cb_Forenklad.IsChecked == true)
                {
                    int year = 0;

                    // A manual year that is empty or not numeric fails both TryParse tests and
                    // lands in the last case, the same as a year of 1992 or later.
                    if (int.TryParse(manuellIngangInkomstAr, out year) && year < 1990)
                    {
                        before1990 = true;
                        before1992 = true;
                        this.cb_Substans.Visibility = Visibility.Visible;
                    }
                    else if (int.TryParse(manuellIngangInkomstAr, out year) && year < 1992)
                    {
                        before1990 = false;
                        before1992 = true;
                        this.cb_Substans.Visibility = Visibility.Collapsed;

                    }
                    else
                    {
                        before1990 = false;
                        before1992 = false;
                        this.cb_Substans.Visibility = Visibility.Collapsed;
                        wizard.SelectedPage.NextPage = this.wizard.FindName("PageStartdatum") as WizardPage;
                    }
                }
                else
                {
                    // In date mode an invalid date leaves both flags, cb_Substans and NextPage
                    // unchanged.
                    TextBox t = tb_DateForvarvForsta;

                    if (CoreCommonTypes.Date.IsValidDate(t.Text))
                    {
                        // The year is the first four characters of the date text, as in
                        // ÅÅÅÅ-MM-DD; IsValidDate has accepted the text before Substring runs.
                        if (int.Parse(t.Text.Substring(0, 4)) < 1990)
                        {
                            before1990 = true;
                            before1992 = true;
                            this.cb_Substans.Visibility = Visibility.Visible;
                        }
                        else if (int.Parse(t.Text.Substring(0, 4)) < 1992)
                        {
                            before1990 = false;
                            before1992 = true;
                            this.cb_Substans.Visibility = Visibility.Collapsed;
                        }
                        else
                        {
                            before1990 = false;
                            before1992 = false;
                            this.cb_Substans.Visibility = Visibility.Collapsed;
                            wizard.SelectedPage.NextPage = this.wizard.FindName("PageStartdatum") as WizardPage;
                        }
                    }
                }

            }
            else
            {
                // Without ftg, the active company's own ManuellIngang flag and stored year decide
                // the case instead of this window's checkbox and fields. With no active company
                // nothing changes.
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                   if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngang)
                   {
                        int year = 0;

                        if (int.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangInkomstAr, out year) && year < 1990)
                        {
                            before1990 = true;
                            before1992 = true;
                            this.cb_Substans.Visibility = Visibility.Visible;
                        }
                        else if (int.TryParse(WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.ManuellIngangInkomstAr, out year) && year < 1992)
                        {
                            before1990 = false;
                            before1992 = true;
                            this.cb_Substans.Visibility = Visibility.Collapsed;

                        }
                        else
                        {
                            before1990 = false;
                            before1992 = false;
                            this.cb_Substans.Visibility = Visibility.Collapsed;
                            wizard.SelectedPage.NextPage = this.wizard.FindName("PageStartdatum") as WizardPage;
                        }
                   }
                  else
                  {
                        TextBox t = tb_DateForvarvForsta;

                        if (CoreCommonTypes.Date.IsValidDate(t.Text))
                        {
                            if (int.Parse(t.Text.Substring(0, 4)) < 1990)
                            {
                                before1990 = true;
                                before1992 = true;
                                this.cb_Substans.Visibility = Visibility.Visible;
                            }
                            else if (int.Parse(t.Text.Substring(0, 4)) < 1992)
                            {
                                before1990 = false;
                                before1992 = true;
                                this.cb_Substans.Visibility = Visibility.Collapsed;
                            }
                            else
                            {
                                before1990 = false;
                                before1992 = false;
                                this.cb_Substans.Visibility = Visibility.Collapsed;
                                wizard.SelectedPage.NextPage = this.wizard.FindName("PageStartdatum") as WizardPage;
                            }
                        }
                  }
                }
            }
        }

        private void WizardPageUnselected(object sender, WizardSelectedPageChangeEventArgs e)
        {
            // Restores the normal Next label after the first page, which labels it as the fill-in
            // guide.
            if (e.OldSelectedPage.Name == "PageUppgifter")
            {
                wizard.NextButtonText = "Nästa";
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            // Attached to text boxes only; anything else is ignored before the page-specific work.
            if (!(sender is TextBox))
                return;

            // KeyDown fires before the typed character reaches Text, so this check sees the box
            // content from before the current keystroke.
            if (wizard.SelectedPage.Name == "PageUppgifter")
                EnableFinishButtonPageUppgifter();

            switch (e.Key)
            {
                // Return moves focus to the next text box inside the canvas of the current page;
                // the other keys only refresh the Finish state above.
                case Key.Return:
                    {
                        if (wizard.SelectedPage.Name == "PageUppgifter")
                        {
                            FocusNextCtrl(canvasUppgifter.Children);

                        }
                        if (wizard.SelectedPage.Name == "PageUttagenUtdelning")
                        {
                            FocusNextCtrl(canvasUttagenUtdelning.Children);

                        }
                        if (wizard.SelectedPage.Name == "PageEK")
                        {
                            FocusNextCtrl(canvasEK.Children);
                        }
                    }
                    break;
            }
        }

        public static void FocusNextCtrl(UIElementCollection elements)
        {
            // Convenience overload that moves forward in tab order.
            FocusNextCtrl(elements, FocusNavigationDirection.Next);
        }

        /// <summary>
        /// Moves keyboard focus step by step in the given direction until the focused element's
        /// exact type is TextBox. It stops early on a RichTextBox, Button or CheckBox and then
        /// leaves the selection alone. The elements argument is not used; the traversal starts from
        /// Keyboard.FocusedElement, which must be a UIElement for the cast to work.
        /// </summary>
        public static void FocusNextCtrl(UIElementCollection elements, FocusNavigationDirection direction)
        {
            bool selectAll = true;
            FocusNavigationDirection newDirection = direction;
            TraversalRequest request = null;
            do
            {
                // A new TraversalRequest is built for every step; each MoveFocus call advances one
                // element from wherever focus currently is.
                request = new TraversalRequest(newDirection);

                (Keyboard.FocusedElement as UIElement).MoveFocus(request);

                // GetType() == typeof(...) matches the exact type only, so controls derived from
                // these types do not end the loop at this point.
                if (Keyboard.FocusedElement.GetType() == typeof(RichTextBox))
                {
                    selectAll = false;
                    ((RichTextBox)(object)(Keyboard.FocusedElement as UIElement)).Focus();
                    break;
                }
                else if (Keyboard.FocusedElement.GetType() == typeof(Button))
                {
                    selectAll = false;
                    break;
                }
                else if (Keyboard.FocusedElement.GetType() == typeof(CheckBox))
                {
                    ((CheckBox)(object)(Keyboard.FocusedElement as UIElement)).Focus();
                    selectAll = false;
                    break;
                }
            }
            while ((Keyboard.FocusedElement as UIElement).GetType() != typeof(TextBox));

            // selectAll remains true only when the loop ended on a TextBox. Its text is then fully
            // selected, so typing replaces the value.
            if (selectAll)
                ((TextBox)(object)(Keyboard.FocusedElement as UIElement)).SelectAll();

        }
        
        //
        // Starta från noll eller med ett saldo
        //
        private void Cb_loneunderlag_Checked(object sender, RoutedEventArgs e)
        {
            // The Ja/Nej checkboxes act as a pair: checking one unchecks the other and jumps to
            // its page. Ja leads to PageLöneunderlag and Nej to PageUtdelningTidigare.
            CheckBox cb = sender as CheckBox;
            if ((sender as CheckBox).Name == "cb_loneunderlagJa")
            {
                cb_loneunderlagNej.IsChecked = false;

                WizardCommands.GoToPage.Execute("PageLöneunderlag", this.wizard);
            }
            if (cb.Name == "cb_loneunderlagNej")
            {
                cb_loneunderlagJa.IsChecked = false;
                WizardCommands.GoToPage.Execute("PageUtdelningTidigare", this.wizard);
            }
        }

        #region PageUttagenUtdelning functions

        /// <summary>
        /// The Ja/Nej pair for received dividends. Ja opens the dividend page with Finish enabled.
        /// Nej hides Next and points the current page's NextPage at finishPage2, so the guide can
        /// only end.
        /// </summary>
        private void Cb_UtdelningErhållning_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox cb = sender as CheckBox;
            if ((sender as CheckBox).Name == "cb_UtdelningErhållningJa")
            {
                cb_UtdelningErhållningNej.IsChecked = false;
                WizardCommands.GoToPage.Execute("PageUttagenUtdelning", this.wizard);
                this.wizard.FinishButtonEnabled = true;
                this.wizard.FinishButtonText = "Slutför";
            }
            if (cb.Name == "cb_UtdelningErhållningNej")
            {
                cb_UtdelningErhållningJa.IsChecked = false;
                this.wizard.FinishButtonVisible = true;
                this.wizard.FinishButtonEnabled = true;
                this.wizard.FinishButtonText = "Slutför";

                this.wizard.NextButtonEnabled = false;
                this.wizard.NextButtonVisible = false;

                this.wizard.SelectedPage.NextPage = this.wizard.FindName("finishPage2") as WizardPage;

            }
        }

        /// <summary>
        /// Completes the guide. It sets up the CoreBotManager silent instance with MainCore's
        /// registry setting and marks the guide finished. It sorts the dividend table, then, when
        /// the change table is empty, seeds a single starting row and sets the share count.
        /// WinSkattFaab.Sum runs at the end.
        /// </summary>
        private void FinishPage_Finish(object sender, RoutedEventArgs e)
        {
            CoreBotManager.CoreBotManager.SilentInstance.SetupSilent(MainCore.Instance.GetRegistryForSkickaKrashfil());
            finished = true;
            // Marks the routed event handled so the finish click does not propagate further.
            e.Handled = true;

            if (MyMainDataTableUttagenUtdelning != null)
            {
                DataView view = MyMainDataTableUttagenUtdelning.DefaultView;
                // Sorts by InkomstAr and then DatumUtdelning, both ascending. ToTable returns a
                // new table, so only this field gets the sorted rows; the table object fetched
                // from the TableModel earlier keeps its order.
                view.Sort = "InkomstAr, DatumUtdelning ASC";
                MyMainDataTableUttagenUtdelning = view.ToTable();
            }

            DataTable internChangeTable = null;
            bool useForInkomstAr = false;

            // useForInkomstAr records whether the share count below goes to ftg or to the active
            // company.
            if (ftg != null)
            {
                internChangeTable = ftg.TableModel.GetTable("FaabForandring");
                useForInkomstAr = true;
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                internChangeTable = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
            }

            // A seed row is written only when the change table is empty, so an existing
            // transaction history is never overwritten by the first-page values.
            if (internChangeTable.Rows.Count == 0)
            {
                double ankBelopp = 0;
                double antalAktier = 0;
                if (cb_Forenklad.IsChecked == true)
                {

                    // The seed row needs both the cost and the share count to parse. If either
                    // fails, no row is added, but AntalAktierNu is still set below.
                    if (Double.TryParse(manuellIngangOmkostnadsbelopp, out ankBelopp) &&
                        Double.TryParse(manuellIngangDittAntalaktier, out antalAktier))
                    {
                        DataRow dr = internChangeTable.NewRow();
                        dr[0] = 1;
                        dr["Händelse"] = "Manuellt värde";                       
                        // A four-character year becomes a date at the start of that year, for
                        // example 1995 becomes 19950101; any other text is stored as entered.
                        dr["Datum"] = manuellIngangInkomstAr.Length == 4 ? manuellIngangInkomstAr + "0101" : manuellIngangInkomstAr;
                        dr["Antal"] = antalAktier;
                        dr["Aktienr"] = "";
                        dr["Omkostnadsbelopp"] = ankBelopp;
                        dr["UniqueID"] = 0;
                        dr["Skillnadsbelopp"] = 0;
                        internChangeTable.Rows.Add(dr);
                        // AcceptChanges marks the new row as unchanged right away.
                        internChangeTable.AcceptChanges();

                    }
                    if (useForInkomstAr)
                    {                          
                        ftg.AntalAktierNu = manuellIngangDittAntalaktier;
                    }
                    else
                    {
                        WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.AntalAktierNu = manuellIngangDittAntalaktier;
                    }
                }
                else
                {
                    // Date mode seeds a Köp row with the acquisition date text exactly as typed.
                    // GetMittAntalAktier later counts Köp rows only when their year is 1991 or
                    // earlier.
                    if (Double.TryParse(tb_Anskaffningskostnad.Text, out ankBelopp) &&
                        Double.TryParse(tb_AntalForvarv.Text, out antalAktier))
                    {
                        DataRow dr = internChangeTable.NewRow();
                        dr[0] = 1;
                        dr["Händelse"] = "Köp";

                        dr["Datum"] = tb_DateForvarvForsta.Text;
                        dr["Antal"] = antalAktier;
                        dr["Aktienr"] = "";
                        dr["Omkostnadsbelopp"] = ankBelopp;
                        dr["UniqueID"] = 0;
                        dr["Skillnadsbelopp"] = 0;
                        internChangeTable.Rows.Add(dr);
                        internChangeTable.AcceptChanges();

                    }
                    if (useForInkomstAr)
                    {                  
                        ftg.AntalAktierNu = tb_AntalForvarv.Text;
                    }
                    else
                    {
                        WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.AntalAktierNu = tb_AntalForvarv.Text;
                    }
                }
            }

            // Totals are recomputed after the seed row and the share count are in place.
            WinSkattFaab.WinSkattFaab.Sum();
        }

        #endregion

        private void On_Cancel(object sender, RoutedEventArgs e)
        {
            // Only the page showing at the moment of cancel is rolled back: the dividend or the
            // equity table. Edits on other pages stay.
            finished = false;
            if (wizard.SelectedPage.Name == "PageUttagenUtdelning")
            {
                // Empties the working table in place, then replaces the field with a copy of the
                // snapshot and hands that copy to the company's TableModel.
                MyMainDataTableUttagenUtdelning.Rows.Clear();
                MyMainDataTableUttagenUtdelning = copyOfMyDataTableUttagenUtdelning.Copy();
                if (ftg != null)
                {
                    ftg.TableModel.SetTable("FaabUttagenUtdelning", MyMainDataTableUttagenUtdelning);
                } else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.SetTable("FaabUttagenUtdelning", MyMainDataTableUttagenUtdelning);
                }
            }
            if (wizard.SelectedPage.Name == "PageEK")
            {
                MyMainDataTableBesk93.Rows.Clear();
                MyMainDataTableBesk93 = copyOfMyDataTableBesk93.Copy();
                if (ftg != null)
                {
                    ftg.TableModel.SetTable("FaabBesk93", MyMainDataTableBesk93);
                } else
                {
                    if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                    {
                        WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.SetTable("FaabBesk93", MyMainDataTableBesk93);
                    }
                }
            }
        }

        private void ImportForegaende(object sender, RoutedEventArgs e)
        {
            // The flag is set before Finish runs, so FinishPage_Finish and any later reader see
            // the import request.
            this.isImportLastYear = true;
            WizardCommands.GoToPage.Execute("finishPage2", this.wizard);
            wizard.ExecuteFinish();

            // e may be null when the method is called directly rather than from a click.
            if (e != null)
                e.Handled = true;

        }


        #region Manuellt ändra nuvarande aktier
        

       
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            // Removes spaces from the displayed number, for example 12 500 becomes 12500, and
            // left-aligns the text for editing.
            TextBox t = sender as TextBox;
            if (t == null) return;
            string text = t.Text;
            text = text.Replace(" ", "");
            t.Text = text;

            t.TextAlignment = System.Windows.TextAlignment.Left;
        }

        /// <summary>
        /// Set when the pointer enters a box and cleared when it leaves. The first mouse move with
        /// the left button down uses it up, so a click-drag entry selects the whole text once.
        /// </summary>
        bool shouldSelect = false;
        private void TextBox_MouseMove(object sender, MouseEventArgs e)
        {
            TextBox t = sender as TextBox;
            if (t == null) return;
            if (e.LeftButton == MouseButtonState.Pressed && shouldSelect)
            {
                // Selects everything only when the box has text and nothing is selected yet, so an
                // existing partial selection is kept.
                if (t.Text.Length != 0 && t.SelectedText.Length == 0)
                    t.SelectAll();
                shouldSelect = false;
            }
            e.Handled = true;
        }

        private void TextBox_MouseEnter(object sender, MouseEventArgs e)
        {
            shouldSelect = true;
            e.Handled = true;
        }

        private void TextBox_MouseLeave(object sender, MouseEventArgs e)
        {
            shouldSelect = false;
            e.Handled = true;
        }

        private void Btn_AntalForvarv_Click(object sender, RoutedEventArgs e)
        {
            // Opens dialog 773 through WinSkattMain with argument 1; this method does not refresh
            // any guide state afterwards.
            WinSkattMainClass.WinSkattMain.Instance.ShowDialog(773, 1);
        }

        private void Btn_ManuellReg_Click(object sender, RoutedEventArgs e)
        {
            // Opens the manual registration dialog. The refresh below runs only when the dialog
            // was not cancelled, and it reads this window's manuellIngang fields as they stand.
            WinSkattDialogs.FAABManuellRegistrering.Open(true);
            if (!FAABManuellRegistrering.Cancel)
            {
                EnableFinishButtonPageUppgifter();
                InitSubstansAndEK93();
            }
        }
        #endregion

        private void Cb_Forenklad_Checked(object sender, RoutedEventArgs e)
        {
            // The manual registration button is usable only while manual mode is checked.
            if (cb_Forenklad.IsChecked == true)
            {
                btn_ManuellReg.IsEnabled = true;
            }
            else
            {
                btn_ManuellReg.IsEnabled = false;
            }
        }

        private void EnableFinishButtonPageUppgifter()
        {
            // Acts only while the first page is selected. On other pages the Finish state set
            // elsewhere is left alone.
            if (this.wizard.SelectedPage == PageUppgifter)
            {
                // Manual mode needs the year, own count, total count and cost basis.
                // Utdelningsutrymme and Skillnadsbelopp are not required.
                if (cb_Forenklad.IsChecked == true && manuellIngangInkomstAr != "" && manuellIngangDittAntalaktier != "" && manuellIngangTotaltAntalaktier != "" && manuellIngangOmkostnadsbelopp != "")
                {
                    this.wizard.FinishButtonEnabled = true;
                }
                else if (tb_DateForvarvForsta.Text != "" && tb_AntalForvarv.Text != "" && tb_AntalTotaltVidForvarv.Text != "")
                {
                    this.wizard.FinishButtonEnabled = true;
                }
                else
                {
                    this.wizard.FinishButtonEnabled = false;
                }
            }
        }


        private void PageLöneunderlag_Loaded(object sender, RoutedEventArgs e)
        {
            // The wage-basis rows are rebuilt each time the page loads.
            PageLöneunderlag_LoadData();
        }

        /// <summary>
        /// Rebuilds the FaabLoneunderlag table from scratch: one row per income year from the start
        /// year, raised to at least 1994, up to 2018. Example: a start in 1990 gives 25 rows, 1994
        /// to 2018. The row for 2000 is labelled with 2000 and 1999 and takes its two values for
        /// calendar year 1999. If no start year can be parsed, the table stays empty.
        /// </summary>
        private void PageLöneunderlag_LoadData()
        {
            DataTable newTable = null;
            if (ftg != null)
            {
                newTable = ftg.TableModel.GetTable("FaabLoneunderlag");
            } else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    newTable = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabLoneunderlag");
                }
            }
            // Clears the existing rows in place. The values come back from WinSkattFaab, not from
            // the old rows.
            newTable.Rows.Clear();

            int ing = 0;
            // 2018 + 1 = 2019 is the exclusive bound, so the last row is income year 2018.
            int skatteAret = int.Parse("2018") + 1;

            if (cb_Forenklad.IsChecked == true)
            {
                // Only the first four characters are parsed. A year that is short or not numeric
                // leaves ing at 0, and no rows are built.
                if (manuellIngangInkomstAr.Length >= 4)
                    ing = int.TryParse(manuellIngangInkomstAr.Substring(0, 4), out ing) == true ? ing : 0;
            }
            else
            {
                if (tb_DateForvarvForsta.Text.Length >= 4)
                    ing = int.TryParse(tb_DateForvarvForsta.Text.Substring(0, 4), out ing) == true ? ing : 0;
            }
            int nr = 1;
            if (ing != 0)
            {
                if (ing < 1994)
                {
                    ing = 1994;
                }
                for (; ing < skatteAret; ing++)
                {
                    DataRow dr = newTable.NewRow();
                    dr[0] = nr;
                    // The label format matters. The double-click and button handlers read the year
                    // back by removing the "Löneunderlag inkomstår " prefix and taking four
                    // characters.
                    dr[1] = "Löneunderlag inkomstår " + (ing).ToString() + " (avser löner under " + (ing - 1).ToString() + ")";
                    // Both values are looked up for the year before the income year, the year
                    // whose wages the row refers to.
                    dr[2] = GetValueFTGUtrymme(ing - 1);
                    dr[3] = GetValueMittUtrymme(ing - 1);
                    nr++;
                    newTable.Rows.Add(dr);
                }
            }

            LoneUnderlagListView.DataContext = newTable;
        }

        private string GetValueFTGUtrymme(int year)
        {
            // Delegates to the static WinSkattFaab lookup for the company-wide room of the given
            // year.
            return WinSkattFaab.WinSkattFaab.GetValueFTGUtrymme(year);
        }

        private string GetValueMittUtrymme(int year)
        {
            // Delegates to the static WinSkattFaab lookup for the user's own room of the given
            // year.
            return WinSkattFaab.WinSkattFaab.GetValueMittUtrymme(year);
        }

        private void PageLöneunderlag_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            //Dubbelklicksaction ska endast ske på dataraderna, ej headrarna eller blank ruta
            if (e.OriginalSource.GetType() != typeof(TextBlock) && e.OriginalSource.GetType() != typeof(Button))
                return;

            // A double click with no selected row does nothing.
            if ((sender as ListView).SelectedItem == null)
                return;
            DataRow dr = ((sender as ListView).SelectedItem as System.Data.DataRowView).Row;
            if (dr != null && dr[1].ToString().Contains("Löneunderlag inkomstår"))
            {
                // Example: "Löneunderlag inkomstår 2000 (avser löner under 1999)" becomes "2000
                // (avser…" and then 2000, so the dialog opens for calendar year 1999.
                string theValue = dr[1].ToString().Replace("Löneunderlag inkomstår ", "").Substring(0, 4);
                int year = 0;
                if (int.TryParse(theValue, out year))
                {
                    ShowLoneUnderlag(year - 1);
                }
            }
        }

        private void BtnLoneUnderlagInkAr_Click(object sender, RoutedEventArgs e)
        {
            Button btn = sender as Button;

            // Same year extraction as the double-click handler, but the label comes from the
            // button's Content.
            if (btn.Content.ToString().Contains("Löneunderlag inkomstår"))
            {
                string theValue = btn.Content.ToString().Replace("Löneunderlag inkomstår ", "").Substring(0, 4);
                int year = 0;
                if (int.TryParse(theValue, out year))
                {
                    ShowLoneUnderlag(year - 1);
                }
            }
        }

        private void ShowLoneUnderlag(int kalenderAr)
        {
            // Chooses the dialog by calendar-year band: 2013 and later FAAB48, 2011–2012 FAAB47,
            // 2005–2010 FAAB43, 1996–2004 FAAB44, 1993–1995 FAAB42. Years before 1993 open
            // nothing. After an OK the page is rebuilt so the new values show. Example: 1999 opens
            // FAAB44.
            if (kalenderAr >= 2013)
            {
                FAAB48Loneunderlag.Open(kalenderAr);
                if (!FAAB48Loneunderlag.Cancel)
                {
                    PageLöneunderlag_LoadData();
                }
            }
            else if (kalenderAr >= 2011)
            {
                FAAB47Loneunderlag.Open(kalenderAr);
                if (!FAAB47Loneunderlag.Cancel)
                {
                    PageLöneunderlag_LoadData();
                }
            }
            else if (kalenderAr >= 2005)
            {
                FAAB43Loneunderlag.Open(kalenderAr);
                if (!FAAB43Loneunderlag.Cancel)
                {
                    PageLöneunderlag_LoadData();
                }
            }
            else if (kalenderAr >= 1996)
            {
                FAAB44Loneunderlag.Open(kalenderAr);
                if (!FAAB44Loneunderlag.Cancel)
                {
                    PageLöneunderlag_LoadData();
                }
            }
            else if (kalenderAr >= 1993)
            {
                FAAB42Loneunderlag.Open(kalenderAr);
                if (!FAAB42Loneunderlag.Cancel)
                {
                    PageLöneunderlag_LoadData();
                }
            }
            // Runs whether the dialog was cancelled or not. It refreshes the active form's
            // controls only when that form is form 774.
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null && WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == 774)
            {
                WinSkattMainClass.WinSkattMain.Instance.ActiveForm.UpdateCtrls();
            }
        }

        /// <summary>
        /// Starts editing at the row with the highest UniqueID, or an empty editor (-1) when there
        /// are no rows.
        /// </summary>
        private void PageUttagenUtdelning_Loaded(object sender, RoutedEventArgs e)
        {
            // Must run before the scan below, since the scan reads MyMainDataTableUttagenUtdelning
            // and assumes it is filled. The (int) casts require UniqueID to hold int values.
            InitListViewUttagenUtdelning();

            CurrentUniqueIDUttagenUtdelning = -1;
            for (int idx = 0; idx < MyMainDataTableUttagenUtdelning.Rows.Count; ++idx)
            {
                DataRow dr = MyMainDataTableUttagenUtdelning.Rows[idx];
                if ((int)dr["UniqueID"] > CurrentUniqueIDUttagenUtdelning)
                {
                    CurrentUniqueIDUttagenUtdelning = (int)dr["UniqueID"];
                }
            }
            SetTargetUttagenUtdelning(CurrentUniqueIDUttagenUtdelning);
        }

        private void PageEK_Loaded(object sender, RoutedEventArgs e)
        {
            // The equity table is rebuilt and recalculated each time the page loads.
            PageEK_Loaded_LoadData();
        }

        /// <summary>
        /// Loads FaabBesk93 into MyMainDataTableBesk93. A table with rows is extended with the
        /// missing years up to 2018 and then recalculated through UpdateDataTable. An empty table
        /// is built from the start year, raised to 1993. The snapshot for Cancel is taken at the
        /// end.
        /// </summary>
        private void PageEK_Loaded_LoadData()
        {
            if (ftg != null)
            {
                MyMainDataTableBesk93 = ftg.TableModel.GetTable("FaabBesk93");
            } else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                MyMainDataTableBesk93 = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabBesk93");
            }


            int year = 0;
            // 2018 + 1 = 2019 is the exclusive bound, so the last income year added is 2018.
            int skatteAret = int.Parse("2018") + 1;

            if (cb_Forenklad.IsChecked == true)
            {
                if (manuellIngangInkomstAr.Length >= 4)
                {
                    year = int.TryParse(manuellIngangInkomstAr.Substring(0, 4), out year) == true ? year : 0;
                }   
                // Unless counts are entered by hand, the grid's total-count box follows the
                // first-page total, or the manual total in manual mode.
                if (cBoxEKManuellAktier.IsChecked == false)
                {
                    tBoxEKTotAntal.Text = manuellIngangTotaltAntalaktier;
                }
            }
            else
            {

                if( tb_DateForvarvForsta.Text.Length >= 4)
                {
                    year = int.TryParse(tb_DateForvarvForsta.Text.Substring(0, 4), out year) == true ? year : 0;
                }
                
                if (cBoxEKManuellAktier.IsChecked == false)
                {
                    tBoxEKTotAntal.Text = tb_AntalTotaltVidForvarv.Text;
                }
            }

            // The loop keeps the InkomstAr of the last row in table order, not the highest year.
            // Int32.Parse throws when that text is not a number.
            if (MyMainDataTableBesk93.Rows.Count != 0)
            {
                int rad = 1;
                int ar = 0;
                string lastYear = "";
                for (int idar = 0; idar < MyMainDataTableBesk93.Rows.Count; idar++)
                {
                    lastYear = MyMainDataTableBesk93.Rows[idar]["InkomstAr"].ToString();
                }
                // Continues from the year after the last row. With rows up to 2015, for example,
                // rows for 2016, 2017 and 2018 are added.
                year = Int32.Parse(lastYear) + 1;
                for (; year < skatteAret; year++)
                {
                    DataRow dr = MyMainDataTableBesk93.NewRow();
                    SetDefaultValues(dr);
                    dr[0] = rad;
                    dr[1] = year.ToString();
                    // Rows for 1994 and later get their capital basis from the previous year's
                    // row, so rows must be added in ascending year order for each to find its
                    // predecessor.
                    if (year > 1993)
                    {
                        dr[2] = GetKapUnderlagEK93(MyMainDataTableBesk93, dr);
                    }
                    dr[3] = 0;
                    if (year > 1993)
                    {
                        dr[4] = int.TryParse(dr[1].ToString(), out ar) == true ? GetMittAntalAktier(ar) : 0;
                        dr[5] = int.TryParse(dr[1].ToString(), out ar) == true ? GetTotalaAntalAktier(ar) : 0;
                        double andel = 1;

                        // A zero total count keeps the share at 1, so the whole positive basis
                        // counts as the user's. Example: 30 of 100 shares gives andel 0.3, and
                        // MinAndel = PosValue(Kapitalunderlag − Korrigering) × 0.3.
                        if ((double)dr[5] != 0)
                        {
                            andel = ((double)dr[4] / (double)dr[5]);
                        }
                        dr[6] = CTMath.PosValue((double)dr[2] - (double)dr[3]) * andel;
                    }
                    rad++;
                    MyMainDataTableBesk93.Rows.Add(dr);
                }
            }
            // After the branch above adds rows, the count is no longer zero, so the else below
            // also runs UpdateDataTable. A table built from empty here is not recalculated a
            // second time.
            if (MyMainDataTableBesk93.Rows.Count == 0)
            {
                int rad = 1;
                int ar = 0;
                // A start year of 0, from a missing or unparsable year, leaves the table empty.
                if (year != 0)
                {
                    if (year < 1993)
                    {
                        // Starting at 1993 gives a base row whose basis and counts stay at the
                        // SetDefaultValues zeros; 1994 is the first computed year.
                        year = 1993;
                    }

                    for (; year < skatteAret; year++)
                    {
                        DataRow dr = MyMainDataTableBesk93.NewRow();
                        SetDefaultValues(dr);
                        dr[0] = rad;
                        dr[1] = year.ToString();
                        if (year > 1993)
                        {
                            dr[2] = GetKapUnderlagEK93(MyMainDataTableBesk93, dr);
                        }
                        dr[3] = 0;
                        if (year > 1993)
                        {
                            dr[4] = int.TryParse(dr[1].ToString(), out ar) == true ? GetMittAntalAktier(ar) : 0;
                            dr[5] = int.TryParse(dr[1].ToString(), out ar) == true ? GetTotalaAntalAktier(ar) : 0;
                            double andel = 1;

                            if ((double)dr[5] != 0)
                            {
                                andel = ((double)dr[4] / (double)dr[5]);
                            }
                            dr[6] = CTMath.PosValue((double)dr[2] - (double)dr[3]) * andel;
                        }
                        rad++;
                        MyMainDataTableBesk93.Rows.Add(dr);
                    }
                }
            }
            else
            {
                //Fortsätt vid gamla värden
                UpdateDataTable("", "");
            }
            // The grid binds to the working table; edits in its text boxes update it through the
            // LostFocus handlers below.
            BeskEgetDataGrid.DataContext = MyMainDataTableBesk93;
            // Snapshot taken after the rows are built and recalculated, so Cancel returns to this
            // loaded state.
            copyOfMyDataTableBesk93 = MyMainDataTableBesk93.Copy();
        }



        #region Uttagen utdelning
        
        /// <summary>
        /// UniqueID of the row shown in the dividend editor. -1 means none, and the next store then
        /// appends a new row.
        /// </summary>
        private int CurrentUniqueIDUttagenUtdelning;
        private DataTable MyMainDataTableUttagenUtdelning = null;
        /// <summary>
        /// Copy taken when the page loads; On_Cancel puts it back in place of the working table.
        /// </summary>
        private DataTable copyOfMyDataTableUttagenUtdelning = null;

        /// <summary>
        /// Header and direction of the last sort. A repeated click on the same header toggles the
        /// direction.
        /// </summary>
        GridViewColumnHeader lastHeaderClickedUttagenUtdelning = null;
        ListSortDirection lastDirectionUttagenUtdelning = ListSortDirection.Ascending;

        /// <summary>
        /// Loads the dividend table. When empty it creates one zero-amount row per income year from
        /// the acquisition year up to 2017; 2018 is the exclusive bound here. Each row gets a fresh
        /// UniqueID. A copy is kept for Cancel.
        /// </summary>
        private void InitListViewUttagenUtdelning()
        {
            // Uses ftg's table, or the active company's table when ftg is null.
            if (ftg != null)
            {
                MyMainDataTableUttagenUtdelning = ftg.TableModel.GetTable("FaabUttagenUtdelning");
            } else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
                {
                    MyMainDataTableUttagenUtdelning = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUttagenUtdelning");
                }
            }
            
            // A table that already has rows is left as it is; only an empty table is seeded.
            if (MyMainDataTableUttagenUtdelning.Rows.Count == 0)
            {
                int year = 0;
                int skatteAret = int.Parse("2018");
                if (cb_Forenklad.IsChecked == true)
                {
                    if (manuellIngangInkomstAr.Length >= 4)
                        year = int.TryParse(manuellIngangInkomstAr.Substring(0, 4), out year) == true ? year : 0;
                }
                else
                {
                    if (tb_DateForvarvForsta.Text.Length >= 4)
                        year = int.TryParse(tb_DateForvarvForsta.Text.Substring(0, 4), out year) == true ? year : 0;
                }

                int nr = 1;
                if (year != 0)
                {
                    for (; year < skatteAret; year++)
                    {
                        DataRow dr = MyMainDataTableUttagenUtdelning.NewRow();
                        dr[0] = nr;
                        dr["InkomstAr"] = year.ToString();
                        dr["DatumUtdelning"] = "";
                        dr["MittUtdelningsbelopp"] = 0;
                        // IDs are computed against the rows added so far, so seeding an empty
                        // table numbers them 0, 1, 2 and so on.
                        dr["UniqueID"] = CreateNewUniqueIDUttagenUtdelning().ToString();
                        nr++;
                        MyMainDataTableUttagenUtdelning.Rows.Add(dr);
                    }
                }
            }
            UttagenUtdelningListView.UpdateLayout();

            // Enables double-click editing on the list.
            UttagenUtdelningListView.PreviewMouseDoubleClick += new MouseButtonEventHandler(MyListView_MouseDoubleClickUttagenUtdelning);
            UttagenUtdelningListView.DataContext = MyMainDataTableUttagenUtdelning;
            UttagenUtdelningListView.UpdateLayout();

            // The snapshot includes the seeded rows, so Cancel returns to them rather than to an
            // empty table.
            copyOfMyDataTableUttagenUtdelning = MyMainDataTableUttagenUtdelning.Copy();
        }

        /// <summary>
        /// Returns one more than the highest UniqueID, or 0 for an empty table. IDs stay unique
        /// while rows are only added and removed.
        /// </summary>
        public int CreateNewUniqueIDUttagenUtdelning()
        {
            // Example: IDs 0, 4, 2 give 0≥0 → 1, 4≥1 → 5, 2≥5 no, so the result is 5. The (int)
            // cast requires the column to hold int values.
            int newID = 0;
            for (int idx = 0; idx < MyMainDataTableUttagenUtdelning.Rows.Count; ++idx)
            {
                if ((int)MyMainDataTableUttagenUtdelning.Rows[idx]["UniqueID"] >= newID)
                {
                    newID = (int)MyMainDataTableUttagenUtdelning.Rows[idx]["UniqueID"] + 1;
                }
            }
            return newID;
        }



        private void UttagenUtdelningListView_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Selection alone does not load the editor; a double click does that through
            // SetTargetUttagenUtdelning.
            if ((sender as ListView).SelectedItem == null)
                return;
            e.Handled = true;
        }

        public void MyListView_MouseDoubleClickUttagenUtdelning(object sender, MouseButtonEventArgs e)
        {
            //Om det sker dubbelklick på kolumnhuvudet (GridViewColumnHeader) så antar vi att man vill sortera och ska ej reagera här
            if (e.OriginalSource.GetType() != typeof(System.Windows.Controls.TextBlock) &&
                e.OriginalSource.GetType() != typeof(System.Windows.Controls.Border) &&
                e.OriginalSource.GetType() != typeof(System.Windows.Shapes.Rectangle))
                return;
            // A double click with no selected row is ignored.
            if ((sender as ListView).SelectedItem == null)
                return;
            // Acts only once the list's item containers exist, so the selected item is a live row
            // view.
            if (UttagenUtdelningListView.ItemContainerGenerator.Status == System.Windows.Controls.Primitives.GeneratorStatus.ContainersGenerated)
            {
                DataRow dr = ((sender as ListView).SelectedItem as System.Data.DataRowView).Row;
                // Confirms that the selected UniqueID still exists in the table before making it
                // current.
                for (int idx = 0; idx < MyMainDataTableUttagenUtdelning.Rows.Count; ++idx)
                {
                    if ((int)MyMainDataTableUttagenUtdelning.Rows[idx]["UniqueID"] == (int)dr["UniqueID"])
                    {
                        SetTargetUttagenUtdelning((int)dr["UniqueID"]);
                        break;
                    }
                }
            }
            // Marked handled even when no row was loaded, so the double click goes no further.
            e.Handled = true;
        }

        public void SetTargetUttagenUtdelning(int targetUniqueID)
        {
            // Sets the current row and refreshes the editor. An ID with no matching row clears the
            // editor and resets the current ID to -1.
            CurrentUniqueIDUttagenUtdelning = targetUniqueID;
            RecreateUttagenUtdelning();
        }

        public void RecreateUttagenUtdelning()
        {
            // Finds the current row by UniqueID rather than by index, so sorting the list view
            // does not change which row is edited.
            for (int idx = 0; idx < MyMainDataTableUttagenUtdelning.Rows.Count; ++idx)
            {
                DataRow dr1 = MyMainDataTableUttagenUtdelning.Rows[idx];
                if ((int)dr1["UniqueID"] == CurrentUniqueIDUttagenUtdelning)
                {
                    RecreateUttagenUtdelning(dr1);
                    return;
                }
            }
            ResetValuesUttagenUtdelning();
        }

        public void RecreateUttagenUtdelning(DataRow dr)
        {
            // Columns 1–3 are InkomstAr, DatumUtdelning and MittUtdelningsbelopp, in the order
            // CreateNewRowUttagenUtdelning fills them.
            tbInkomstArUttagenUtdelning.Text = dr[1].ToString();
            tbDatumUttagenUtdelning.Text = dr[2].ToString();
            // A stored amount of 0 shows as an empty box, so a new row looks blank rather than
            // showing a zero.
            if (dr[3] != null && dr[3].ToString() != "0")
            {
                tbBeloppUttagenUtdelning.Text = dr[3].ToString();
            }
            else
            {
                tbBeloppUttagenUtdelning.Text = "";
            }

            // The editor starts at the income-year box after a row is loaded.
            tbInkomstArUttagenUtdelning.Focus();
        }

        public void ResetValuesUttagenUtdelning()
        {
            // Clears the three editor boxes.
            tbInkomstArUttagenUtdelning.Text = "";
            tbDatumUttagenUtdelning.Text = "";
            tbBeloppUttagenUtdelning.Text = "";
            // -1 matches no UniqueID, so the next store creates a new row.
            CurrentUniqueIDUttagenUtdelning = -1;
            // Puts the cursor back in the income-year box for the next entry.
            tbInkomstArUttagenUtdelning.Focus();
        }

        private bool IsValidUtdelningYear(string yearIn)
        {
            //Kolla intervallet 1991-Aktuellt SkatteAret
            int year;
            // Empty text fails without a message, so a cleared box is simply rejected.
            if (yearIn.Length == 0)
                return false;
            int manuyear = 0;
            if (cb_Forenklad.IsChecked == true)
            {
                if (manuellIngangInkomstAr.Length >= 4)
                    manuyear = int.TryParse(manuellIngangInkomstAr.Substring(0, 4), out manuyear) == true ? manuyear : 0;
            }
            else
            {
                if (tb_DateForvarvForsta.Text.Length >= 4)
                    manuyear = int.TryParse(tb_DateForvarvForsta.Text.Substring(0, 4), out manuyear) == true ? manuyear : 0;
            }

            // The checks run in this order: below 1991, then no start year, then before the start
            // year. Text that is not a number passes all of them. Example: with a start year of
            // 1995, 1993 is rejected with the 1995 message, while 1990 gets the 1991 message
            // first.
            if (int.TryParse(yearIn, out year))
            {

                if (year < 1991)
                {
                    QuickMessage.Show("Du har angett ett felaktigt årtal, måste vara 1991 eller nyare");
                    return false;
                }
                else if (manuyear == 0)
                {
                    QuickMessage.Show("Du har inte angett ett datum när första aktierna köptes, datumet ska anges på sidan, \"Uppgifter för kvalificerade andelar i fåmansbolag\" alternativt på sidan \"Manuell registrering av startvärden\" om du använder dig av manuella värden");
                    return false;
                }
                else if (year < manuyear)
                {
                    QuickMessage.Show("Du har angett ett för tidigt årtal, måste vara " + manuyear + " eller nyare");
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Saves the editor on focus loss. The date is checked against the allowed years and must
        /// fall in the entered income year; an empty income year is filled from the date. Then the
        /// row with the current UniqueID is updated, or a new row is appended when none matches and
        /// an income year exists.
        /// </summary>
        public void StoreCurrentUttagenUtdelning(object sender, RoutedEventArgs e)
        {
            // Wired to the editor boxes' focus loss. sender selects which checks run; a
            // non-TextBox sender skips the checks and goes straight to the store.
            TextBox t = sender as TextBox;
            if (t != null)
            {
                //Kolla om rutan är tom (om det finns data har vi redan kollat)
                if (t.Name == "tbBeloppUttagenUtdelning")
                {
                    if (t.Text == "" || t.Text != "")
                    {
                        if (tbInkomstArUttagenUtdelning.Text == "")
                            return;
                    }
                }
                // The date is turned into a year by removing dashes and passing the text to
                // Date.ConvertDateToYear, then checked with IsValidUtdelningYear. A rejected date
                // clears the box and stores nothing.
                if (t.Name == "tbDatumUttagenUtdelning")
                {
                    string dateText = t.Text;
                    if (dateText != "")
                    {
                        dateText = Date.ConvertDateToYear(dateText.Replace("-", ""));
                        if (!IsValidUtdelningYear(dateText))
                        {
                            t.Text = "";
                            return;
                        }
                        int utdelningIntDate = 0;
                        int inklArIntDate = 0;

                        string inkomsArText = tbInkomstArUttagenUtdelning.Text;
                        if (inkomsArText != "")
                        {
                            // Both years must parse for the mismatch test. Example: with income
                            // year 2005 and a date in 2006 the date is cleared. Text that is not a
                            // number skips this test.
                            if (int.TryParse(dateText, out utdelningIntDate) && int.TryParse(inkomsArText, out inklArIntDate) && utdelningIntDate != inklArIntDate)
                            {
                                QuickMessage.Show("Du har angett ett felaktigt datum, datumet ska infalla under inkomståret.",  QuickMessage.Image.INFORMATION);
                                t.Text = "";
                                return;
                            }
                        }
                        else
                            tbInkomstArUttagenUtdelning.Text = Date.ConvertDateToYear(t.Text.Replace("-", ""));
                    }
                }

                // A rejected income year is cleared and nothing is stored.
                if (t.Name == "tbInkomstArUttagenUtdelning" && !IsValidUtdelningYear(t.Text))
                {
                    t.Text = "";
                    return;
                }
            }

            // Writes the editor into the current row when its UniqueID exists. Otherwise a new row
            // is created, but only when an income year is present.
            for (int idx = 0; idx < MyMainDataTableUttagenUtdelning.Rows.Count; ++idx)
            {
                DataRow dr1 = MyMainDataTableUttagenUtdelning.Rows[idx];
                if ((int)dr1["UniqueID"] == CurrentUniqueIDUttagenUtdelning)
                {
                    SetValuesUttagenUtdelning(dr1);
                    return;
                }
            }

            //Kolla om behov ny rad--------------------
            if (tbInkomstArUttagenUtdelning.Text == "")
                return;
            // Creating the row makes it current and appends it at the end, so the last row is the
            // one that receives the editor values.
            CreateNewRowUttagenUtdelning();
            SetValuesUttagenUtdelning(MyMainDataTableUttagenUtdelning.Rows[MyMainDataTableUttagenUtdelning.Rows.Count - 1]);

            //Updatera ListView
            UpdateListViewTextUttagenUtdelning();
        }




        /// <summary>
        /// Appends an empty row numbered one past the last row's number, with a new UniqueID, and
        /// makes it current. The row is accepted at once, so it counts as unchanged.
        /// </summary>
        public void CreateNewRowUttagenUtdelning()
        {
            // The row number is the last row's number plus one, read from the last row in table
            // order. Example: last row 7 gives 8, even if earlier numbers have gaps.
            if (MyMainDataTableUttagenUtdelning.Rows.Count > 0)
            {
                DataRow dr = MyMainDataTableUttagenUtdelning.NewRow();
                // Columns by index: 0 number, 1 income year, 2 date, 3 amount, 4 UniqueID.
                dr[0] = long.Parse(MyMainDataTableUttagenUtdelning.Rows[MyMainDataTableUttagenUtdelning.Rows.Count - 1][0].ToString()) + 1;
                dr[1] = "";
                dr[2] = "";
                dr[3] = 0;
                dr[4] = CreateNewUniqueIDUttagenUtdelning().ToString();
                MyMainDataTableUttagenUtdelning.Rows.Add(dr);
                CurrentUniqueIDUttagenUtdelning = ((int)dr[4]);
            }
            else
            {
                DataRow newDr = MyMainDataTableUttagenUtdelning.NewRow();
                newDr[0] = 1;
                newDr[1] = "";
                newDr[2] = "";
                newDr[3] = 0;
                newDr[4] = CreateNewUniqueIDUttagenUtdelning();
                MyMainDataTableUttagenUtdelning.Rows.Add(newDr);
                CurrentUniqueIDUttagenUtdelning = (int)newDr[4];
            }
            MyMainDataTableUttagenUtdelning.Rows[MyMainDataTableUttagenUtdelning.Rows.Count - 1].AcceptChanges();
            UpdateListViewTextUttagenUtdelning();
        }

        public void SetValuesUttagenUtdelning(DataRow dr)
        {
            // The values are copied from the editor boxes as text; the amount is parsed below.
            dr[1] = tbInkomstArUttagenUtdelning.Text;
            dr[2] = tbDatumUttagenUtdelning.Text;
            // An empty amount becomes 0. Other text goes through Double.Parse with the current
            // culture and throws FormatException when it is not a number.
            dr[3] = tbBeloppUttagenUtdelning.Text == "" ? 0 : Double.Parse(tbBeloppUttagenUtdelning.Text);
            UpdateListViewTextUttagenUtdelning();
            // Marks the document as changed so the edit is treated as unsaved.
            MainCore.IsDirty = true;
        }

        public void UpdateListViewTextUttagenUtdelning()
        {
            // Before the item containers exist, no refresh is attempted.
            if (UttagenUtdelningListView.ItemContainerGenerator.Status != GeneratorStatus.ContainersGenerated)
                return;
            UttagenUtdelningListView.Items.Refresh();
        }

        public void ClickedNyUttagenUtdelning(object sender, RoutedEventArgs e)
        {
            // A new entry starts with an empty editor and ID -1; the row is only created when a
            // value is stored.
            ResetValuesUttagenUtdelning();
        }

        public void ClickedTaBortUttagenUtdelning(object sender, RoutedEventArgs e)
        {
            // The deletion asks for confirmation first.
            DeleteSelectedUttagenUtdelning();
        }

        GridViewColumnHeader headerClickedUttagenUtdelning = new GridViewColumnHeader();
        /// <summary>
        /// The header texts that can be sorted; a clicked column's Header must match one of these
        /// exactly.
        /// </summary>
        ArrayList headerArrayUttagenUtdelning = new ArrayList(new string[] { "Inkomstår", "Datum för utdelning", "Mitt utdelningsbelopp" });

        private void GridViewColumnHeaderClickedUttagenUtdelning(object sender, RoutedEventArgs e)
        {
            // Only clicks that reach a GridViewColumnHeader with a column are handled; others fall
            // through with the header null.
            headerClickedUttagenUtdelning = e.OriginalSource as GridViewColumnHeader;

            if (headerClickedUttagenUtdelning != null && headerClickedUttagenUtdelning.Column != null)
            {
                string header = headerClickedUttagenUtdelning.Column.Header as string;
                if (headerClickedUttagenUtdelning != null && headerArrayUttagenUtdelning.IndexOf(header, 0) > -1)
                {
                    ListSortDirection direction;
                    // A first click on a new header sorts descending. A repeat click on the same
                    // header flips the previous direction.
                    if (headerClickedUttagenUtdelning != lastHeaderClickedUttagenUtdelning)
                        direction = ListSortDirection.Descending;
                    else
                    {
                        if (lastDirectionUttagenUtdelning == ListSortDirection.Ascending)
                            direction = ListSortDirection.Descending;
                        else
                            direction = ListSortDirection.Ascending;
                    }

                    SortUttagenUtdelning(header, direction);

                    // The arrow template shows the new direction, and the previously clicked
                    // header loses its arrow.
                    if (direction == ListSortDirection.Ascending)
                    {
                        headerClickedUttagenUtdelning.Column.HeaderTemplate =
                          Resources["HeaderTemplateArrowUp"] as DataTemplate;
                    }
                    else
                    {
                        headerClickedUttagenUtdelning.Column.HeaderTemplate =
                          Resources["HeaderTemplateArrowDown"] as DataTemplate;
                    }


                    if (lastHeaderClickedUttagenUtdelning != null && lastHeaderClickedUttagenUtdelning != headerClickedUttagenUtdelning)
                    {
                        lastHeaderClickedUttagenUtdelning.Column.HeaderTemplate = null;
                    }

                    lastHeaderClickedUttagenUtdelning = headerClickedUttagenUtdelning;
                    lastDirectionUttagenUtdelning = direction;
                }
            }
        }

        /// <summary>
        /// Sorting goes through the default collection view, so the table's row order is unchanged
        /// and UniqueID lookups are unaffected. The first row is selected afterwards.
        /// </summary>
        private void SortUttagenUtdelning(string columnToSort, ListSortDirection direction)
        {
            // Each header text maps to a column name: Inkomstår to InkomstAr, Datum för utdelning
            // to DatumUtdelning, Mitt utdelningsbelopp to MittUtdelningsbelopp. Both sort columns
            // are text, so they sort as strings.
            ICollectionView dataView = System.Windows.Data.CollectionViewSource.GetDefaultView(UttagenUtdelningListView.ItemsSource);

            if (dataView != null)
            {
                dataView.SortDescriptions.Clear();
                SortDescription sd = new SortDescription();
                if (columnToSort == "Inkomstår")
                {
                    sd = new SortDescription("InkomstAr", direction);
                }
                else if (columnToSort == "Datum för utdelning")
                {
                    sd = new SortDescription("DatumUtdelning", direction);
                }
                else if (columnToSort == "Mitt utdelningsbelopp")
                {
                    sd = new SortDescription("MittUtdelningsbelopp", direction);
                }
                dataView.SortDescriptions.Add(sd);
                dataView.Refresh();
            }
            // Selects the first item of the sorted view.
            UttagenUtdelningListView.SelectedIndex = 0;
        }

        /// <summary>
        /// Removes the selected row by UniqueID after a Yes. If the removed row was being edited,
        /// the editor is cleared so a later store does not write into another row.
        /// </summary>
        public void DeleteSelectedUttagenUtdelning()
        {
            // With nothing selected, no question is asked and nothing is removed.
            if (UttagenUtdelningListView.SelectedItems.Count == 0)
                return;
            if (QuickMessage.Show("Är du säker att du vill ta bort den markerade raden?", "", QuickMessage.Type.YESNO, QuickMessage.Image.QUESTION, false, "") == QuickMessage.ReturnValue.YES)
            {
                // The selected row is matched by UniqueID rather than by index, because the list
                // view can be sorted differently from the table.
                DataRowView dr = (DataRowView)UttagenUtdelningListView.SelectedItem;
                for (int idx = 0; idx < MyMainDataTableUttagenUtdelning.Rows.Count; ++idx)
                {
                    if ((int)MyMainDataTableUttagenUtdelning.Rows[idx]["UniqueID"] == (int)dr["UniqueID"])
                    {
                        MyMainDataTableUttagenUtdelning.Rows.RemoveAt(idx);
                        idx--;
                        break;
                    }
                }
                UpdateListViewTextUttagenUtdelning();

                bool found = false;
                for (int idx = 0; idx < MyMainDataTableUttagenUtdelning.Rows.Count; ++idx)
                {
                    if ((int)MyMainDataTableUttagenUtdelning.Rows[idx]["UniqueID"] == CurrentUniqueIDUttagenUtdelning)
                    {
                        found = true;
                        break;
                    }
                }
                if (found == false)
                {
                    ResetValuesUttagenUtdelning();
                }

                // Marks the document as changed only when a deletion was confirmed.
                MainCore.IsDirty = true;
            }
        }

        #endregion
        #region PageEK functions

        /// <summary>
        /// Working equity table from the company's FaabBesk93. The update methods recompute it and
        /// the grid displays it.
        /// </summary>
        private DataTable MyMainDataTableBesk93 = null;
        /// <summary>
        /// Copy taken when PageEK loads; On_Cancel puts it back.
        /// </summary>
        private DataTable copyOfMyDataTableBesk93 = null;

        /// <summary>
        /// Recomputes every row except 1993. When year matches a row's InkomstAr, korr is first
        /// stored as that row's Korrigering. Rows are processed in table order, and each capital
        /// basis uses the previous year's already updated row. Example: 1994 basis 200000 with a
        /// 50000 correction gives 1995 basis 150000.
        /// </summary>
        public void UpdateDataTable(string korr = "", string year = "")
        {
            if (MyMainDataTableBesk93 != null)
            {
                for (int idx = 0; idx < MyMainDataTableBesk93.Rows.Count; ++idx)
                {
                    DataRow dr = MyMainDataTableBesk93.Rows[idx];

                    if (dr["InkomstAr"].ToString() != "1993")
                    {
                        double newKorr = 0;
                        int ar = 0;
                        if (year != "" && dr["InkomstAr"].ToString() == year)
                        {
                            // Correction text that is not a number is stored as 0.
                            dr["Korrigering"] = double.TryParse(korr, out newKorr) == true ? newKorr : 0;
                            MainCore.IsDirty = true;
                        }
                        dr[2] = GetKapUnderlagEK93(MyMainDataTableBesk93, dr);
                        // With hand-entered counts, the grid's own MittAntalAktier and
                        // TotaltAntalAktier values are kept; otherwise they are recomputed from
                        // the change history.
                        if (cBoxEKManuellAktier.IsChecked == false)
                        {
                            dr[4] = int.TryParse(dr[1].ToString(), out ar) == true ? GetMittAntalAktier(ar) : 0;
                            dr[5] = int.TryParse(dr[1].ToString(), out ar) == true ? GetTotalaAntalAktier(ar) : 0;
                        }
                        double andel = 1;

                        if ((double)dr[5] != 0)
                        {
                            andel = (double)dr[4] / (double)dr[5];
                        }
                        dr[6] = CTMath.PosValue((double)dr[2] - (double)dr[3]) * andel;
                    }
                }
            }
        }

        /// <summary>
        /// Same recalculation as UpdateDataTable, except the typed value goes into MittAntalAktier.
        /// Unless cBoxEKManuellAktier is checked, the recount further down replaces it in the same
        /// pass.
        /// </summary>
        public void UpdateDataTableMittAntal(string korr = "", string year = "")
        {
            if (MyMainDataTableBesk93 != null)
            {
                for (int idx = 0; idx < MyMainDataTableBesk93.Rows.Count; ++idx)
                {
                    DataRow dr = MyMainDataTableBesk93.Rows[idx];

                    if (dr["InkomstAr"].ToString() != "1993")
                    {
                        double newKorr = 0;
                        int ar = 0;
                        if (year != "" && dr["InkomstAr"].ToString() == year)
                        {
                            dr["MittAntalAktier"] = double.TryParse(korr, out newKorr) == true ? newKorr : 0;
                            MainCore.IsDirty = true;
                        }
                        dr[2] = GetKapUnderlagEK93(MyMainDataTableBesk93, dr);
                        if (cBoxEKManuellAktier.IsChecked == false)
                        {
                            dr[4] = int.TryParse(dr[1].ToString(), out ar) == true ? GetMittAntalAktier(ar) : 0;
                            dr[5] = int.TryParse(dr[1].ToString(), out ar) == true ? GetTotalaAntalAktier(ar) : 0;
                        }
                        double andel = 1;

                        if ((double)dr[5] != 0)
                        {
                            andel = (double)dr[4] / (double)dr[5];
                        }
                        dr[6] = CTMath.PosValue((double)dr[2] - (double)dr[3]) * andel;
                    }
                }
            }
        }


        /// <summary>
        /// Same recalculation as UpdateDataTable, except the typed value goes into
        /// TotaltAntalAktier. Unless counts are manual, the recount below replaces it in the same
        /// pass.
        /// </summary>
        public void UpdateDataTableTotaltAntal(string korr = "", string year = "")
        {
            if (MyMainDataTableBesk93 != null)
            {
                for (int idx = 0; idx < MyMainDataTableBesk93.Rows.Count; ++idx)
                {
                    DataRow dr = MyMainDataTableBesk93.Rows[idx];

                    if (dr["InkomstAr"].ToString() != "1993")
                    {
                        double newKorr = 0;
                        int ar = 0;
                        if (year != "" && dr["InkomstAr"].ToString() == year)
                        {
                            dr["TotaltAntalAktier"] = double.TryParse(korr, out newKorr) == true ? newKorr : 0;
                            MainCore.IsDirty = true;
                        }
                        dr[2] = GetKapUnderlagEK93(MyMainDataTableBesk93, dr);
                        if (cBoxEKManuellAktier.IsChecked == false)
                        {
                            dr[4] = int.TryParse(dr[1].ToString(), out ar) == true ? GetMittAntalAktier(ar) : 0;
                            dr[5] = int.TryParse(dr[1].ToString(), out ar) == true ? GetTotalaAntalAktier(ar) : 0;
                        }
                        double andel = 1;

                        if ((double)dr[5] != 0)
                        {
                            andel = (double)dr[4] / (double)dr[5];
                        }
                        dr[6] = CTMath.PosValue((double)dr[2] - (double)dr[3]) * andel;
                    }
                }
            }
        }


        /// <summary>
        /// Counts the user's shares for an income year from the FaabForandring history. Köp rows
        /// after 1991 are skipped, and so are gift/inheritance and Nyemission rows. From 2009 on,
        /// rows from earlier years count. Up to 2008, rows up to and including the year count, but
        /// rows in that same year count only if dated before the year's first dividend.
        /// </summary>
        private double GetMittAntalAktier(int year)
        {
            double retVal = 0;

            DataTable ChangeDataTable = null;
            DataTable udDataTable = null;
            if (ftg != null)
            {
                ChangeDataTable = ftg.TableModel.GetTable("FaabForandring");
                udDataTable = ftg.TableModel.GetTable("FaabUttagenUtdelning");
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                ChangeDataTable = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
                udDataTable = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUttagenUtdelning");
            }

            //Sortera datatable på inköpsdatum
            DataView view = ChangeDataTable.DefaultView;
            // Setting Sort on DefaultView leaves that sort on the table's default view after the
            // method returns. ToTable makes a separate sorted table for the loops below.
            view.Sort = "Datum ASC";
            ChangeDataTable = view.ToTable();

            DataView udView = udDataTable.DefaultView;
            udView.Sort = "DatumUtdelning ASC";
            udDataTable = udView.ToTable();

            int udDate = 0;
            // Finds the first dividend, in date order, whose income year is this year and whose
            // date parses. Example: 2005-05-15 gives udDate 20050515. If no row qualifies, udDate
            // is 0.
            if (year <= 2008)
            {
                int udYear = 0;
                for (int idx = 0; idx < udDataTable.Rows.Count; ++idx)
                {
                    if (udDataTable.Rows[idx] != null)
                    {
                        DataRow dr = udDataTable.Rows[idx];
                        if (dr[1] != null && dr[1].ToString() != "" &&
                            int.TryParse(dr[1].ToString(), out udYear) && udYear == year &&
                            dr[2] != null && dr[2].ToString() != "" &&
                            int.TryParse(dr[2].ToString().Replace("-", ""), out udDate))
                        {
                            break;
                        }
                    }
                }
            }

            for (int idx = 0; idx < ChangeDataTable.Rows.Count; ++idx)
            {
                if (ChangeDataTable.Rows[idx] != null)
                {
                    DataRow dr = ChangeDataTable.Rows[idx];
                    if (dr["Datum"] != null && dr["Datum"].ToString() != "")
                    {
                        string dateConvert = Date.ConvertDateToYear(dr["Datum"].ToString().Replace("-", ""));
                        int ar = 0;
                        string textInkKod = dr["Händelse"].ToString();
                        if (int.TryParse(dateConvert, out ar))
                        {
                            // Köp rows dated 1991 or earlier are counted; later purchases are
                            // skipped here.
                            if (ar > 1991 && textInkKod == "Köp")
                            {
                                continue;
                            }
                            else if (textInkKod == "Gåva/arv (+)" ||
                                     textInkKod == "Gåva/arv (-)" ||
                                     textInkKod == "Nyemission")
                            {
                                continue;
                            }

                            if (year >= 2009)
                            {
                                if ((ar < year) && dr["Antal"] != null)
                                {
                                    retVal = retVal + (double)dr["Antal"];
                                }
                            }
                            else
                            {
                                if ((ar <= year) && dr["Antal"] != null)
                                {
                                    // Same-year example: with udDate 20050515, a row dated
                                    // 20050301 counts and one dated 20050601 does not. Without a
                                    // dividend that year, every row of the year counts.
                                    if (ar == year && udDate != 0)
                                    {
                                        string dateConvert1 = dr["Datum"].ToString().Replace("-", "");
                                        int convDate = 0;
                                        if ((int.TryParse(dateConvert1, out convDate)) && convDate < udDate)
                                        {
                                            retVal = retVal + (double)dr["Antal"];
                                        }
                                    }
                                    else
                                        retVal = retVal + (double)dr["Antal"];
                                }


                            }
                        }
                    }
                }
            }
            // The sum goes through CTMath.PosValue before it is returned.
            return CTMath.PosValue(retVal);
        }

        /// <summary>
        /// Total shares in the company for an income year. It starts from the total-count box and
        /// adds AntalIBolaget of Fondemission rows, with the same year and dividend-date rules as
        /// GetMittAntalAktier. Example: total 1000 plus a Fondemission in 2000 with AntalIBolaget
        /// 500 gives 1500 for 2010.
        /// </summary>
        private double GetTotalaAntalAktier(int year)
        {
            double retVal = 0;

            // Each call also rewrites the total-count box from the first-page or manual total,
            // unless counts are manual.
            if (cb_Forenklad.IsChecked == true)
            {
                if (cBoxEKManuellAktier.IsChecked == false)
                {
                    tBoxEKTotAntal.Text = manuellIngangTotaltAntalaktier;
                }
            }
            else
            {
                if (cBoxEKManuellAktier.IsChecked == false)
                {
                    tBoxEKTotAntal.Text = tb_AntalTotaltVidForvarv.Text;
                }
            }

            // A total-count box that cannot be parsed starts the sum at 0.
            if (!double.TryParse(tBoxEKTotAntal.Text, out retVal))
                retVal = 0;

            DataTable ChangeDataTable = null;
            DataTable udDataTable = null;
            if (ftg != null)
            {
                ChangeDataTable = ftg.TableModel.GetTable("FaabForandring");
                udDataTable = ftg.TableModel.GetTable("FaabUttagenUtdelning");
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                ChangeDataTable = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
                udDataTable = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUttagenUtdelning");
            }

            //Sortera datatable på inköpsdatum
            DataView view = ChangeDataTable.DefaultView;
            view.Sort = "Datum ASC";
            ChangeDataTable = view.ToTable();

            DataView udView = udDataTable.DefaultView;
            udView.Sort = "DatumUtdelning ASC";
            udDataTable = udView.ToTable();

            int udDate = 0;
            if (year <= 2008)
            {
                int udYear = 0;
                for (int idx = 0; idx < udDataTable.Rows.Count; ++idx)
                {
                    if (udDataTable.Rows[idx] != null)
                    {
                        DataRow dr = udDataTable.Rows[idx];
                        if (dr[1] != null && dr[1].ToString() != "" &&
                            int.TryParse(dr[1].ToString(), out udYear) && udYear == year &&
                            dr[2] != null && dr[2].ToString() != "" &&
                            int.TryParse(dr[2].ToString().Replace("-", ""), out udDate))
                        {
                            break;
                        }
                    }
                }
            }

            for (int idx = 0; idx < ChangeDataTable.Rows.Count; ++idx)
            {

                if (ChangeDataTable.Rows[idx] != null)
                {
                    DataRow dr = ChangeDataTable.Rows[idx];
                    if (dr["Datum"] != null && dr["Datum"].ToString() != "")
                    {
                        string dateConvert = Date.ConvertDateToYear(dr["Datum"].ToString().Replace("-", ""));
                        int ar = 0;
                        string textKod = dr["Händelse"].ToString();
                        if (int.TryParse(dateConvert, out ar) && textKod == "Fondemission")
                        {

                            if (year >= 2009)
                            {
                                if ((ar < year) && dr["Antal"] != null)
                                {
                                    retVal = retVal + (double)dr["AntalIBolaget"];

                                }
                            }
                            else
                            {
                                if ((ar <= year) && dr["Antal"] != null)
                                {
                                    if (ar == year && udDate != 0)
                                    {
                                        string dateConvert1 = dr["Datum"].ToString().Replace("-", "");
                                        int convDate = 0;
                                        if ((int.TryParse(dateConvert1, out convDate)) && convDate < udDate)
                                        {
                                            retVal = retVal + (double)dr["AntalIBolaget"];
                                        }
                                    }
                                    else
                                        retVal = retVal + (double)dr["AntalIBolaget"];
                                }
                            }
                        }
                    }
                }
            }

            return CTMath.PosValue(retVal);
        }

        private double GetTotaltAntalAktierFaststallande()
        {
            double retVal = 0;

            DataTable ChangeDataTable = null;
            DataTable udDataTable = null;
            if (ftg != null)
            {
                ChangeDataTable = ftg.TableModel.GetTable("FaabForandring");
                udDataTable = ftg.TableModel.GetTable("FaabUttagenUtdelning");
            }
            else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB != null)
            {
                ChangeDataTable = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
                udDataTable = WinSkattMainClass.WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUttagenUtdelning");
            }

            //Sortera datatable på inköpsdatum
            DataView view = ChangeDataTable.DefaultView;
            view.Sort = "Datum ASC";
            ChangeDataTable = view.ToTable();

            DataView udView = udDataTable.DefaultView;
            udView.Sort = "DatumUtdelning ASC";
            udDataTable = udView.ToTable();

            int udDate = 0;
            int udYear = 0;
            for (int idx = 0; idx < udDataTable.Rows.Count; ++idx)
            {
                if (udDataTable.Rows[idx] != null)
                {
                    DataRow dr = udDataTable.Rows[idx];
                    if (dr[1] != null && dr[1].ToString() != "" &&
                        int.TryParse(dr[1].ToString(), out udYear) && udYear <= 1991 &&
                        dr[2] != null && dr[2].ToString() != "" &&
                        int.TryParse(dr[2].ToString().Replace("-", ""), out udDate))
                    {
                        break;
                    }
                }
            }
            for (int idx = 0; idx < ChangeDataTable.Rows.Count; ++idx)
            {
                if (ChangeDataTable.Rows[idx] != null)
                {
                    DataRow dr = ChangeDataTable.Rows[idx];
                    if (dr["Datum"] != null && dr["Datum"].ToString() != "")
                    {
                        string dateConvert = Date.ConvertDateToYear(dr["Datum"].ToString().Replace("-", ""));
                        int ar = 0;
                        if (int.TryParse(dateConvert, out ar) && ar <= 1991)
                        {
                            if ((ar <= 1991) && dr["Antal"] != null)
                            {
                                if (udDate != 0)
                                {
                                    string dateConvert1 = dr["Datum"].ToString().Replace("-", "");
                                    int convDate = 0;
                                    if ((int.TryParse(dateConvert1, out convDate)) && convDate < udDate)
                                    {
                                        retVal = retVal + (double)dr["Antal"];
                                    }
                                }
                                else
                                    retVal = retVal + (double)dr["Antal"];
                            }

                        }
                    }
                }
            }
            return retVal;
        }

        private void SetDefaultValues(DataRow dr)
        {
            // Zeros every numeric column and empties InkomstAr. Callers then set the row number
            // and year.
            dr[0] = 0;
            dr["InkomstAr"] = "";
            dr["Kapitalunderlag"] = 0;
            dr["Korrigering"] = 0;
            dr["MittAntalAktier"] = 0;
            dr["TotaltAntalAktier"] = 0;
            dr["MinAndel"] = 0;
        }

        /// <summary>
        /// Returns the previous year's Kapitalunderlag minus that year's Korrigering, passed
        /// through CTMath.PosValue. Income year 1994 takes its base from tBoxEKUnderlag instead,
        /// but still subtracts the 1993 row's correction. A row with no predecessor starts from 0,
        /// and an InkomstAr that cannot be parsed returns 0.
        /// </summary>
        private double GetKapUnderlagEK93(DataTable dt, DataRow dRow)
        {
            int year = 0;
            double summa = 0;
            double korr = 0;
            if (int.TryParse(dRow["InkomstAr"].ToString(), out year))
            {
                for (int index = 0; index < dt.Rows.Count; ++index)
                {
                    DataRow dr = dt.Rows[index];
                    int tempYear = 0;
                    if (int.TryParse(dr["InkomstAr"].ToString(), out tempYear) && tempYear == (year - 1))
                    {
                        summa = (double)dr["Kapitalunderlag"];
                        korr = (double)dr["Korrigering"];
                        break;
                    }
                }
                if (year == 1994)
                {
                    summa = 0;
                    // Text in the equity-basis box that is not a number leaves summa at 0, since
                    // TryParse sets its out value to 0 when it fails.
                    double.TryParse(tBoxEKUnderlag.Text, out summa);
                    return CTMath.PosValue(summa - korr);
                }
                else
                    return CTMath.PosValue(summa - korr);
            }
            return 0;
        }

        private void BeskEgetTextGotFocus(object sender, RoutedEventArgs e)
        {
            TextBox t = sender as TextBox;
            if (t == null) return;
            string text = t.Text;
            // Spaces are removed, the text is left-aligned and all of it is selected, so a
            // formatted number can be typed over.
            text = text.Replace(" ", "");

            t.Text = text;
            t.TextAlignment = System.Windows.TextAlignment.Left;

            t.SelectAll();
        }

        private void BeskEgetTextLostFocus(object sender, RoutedEventArgs e)
        {
            TextBox t = sender as TextBox;
            string year = "";
            // Only the correction box carries its row's income year in ToolTip. For other boxes
            // year stays empty, so UpdateDataTable only recalculates and does not store the text.
            if (t.Name == "tbBeskEgetKorrigering")
            {
                year = t.ToolTip.ToString();
            }

            UpdateDataTable(t.Text, year);
        }

        private void cBoxEKManuellAktier_Checked(object sender, RoutedEventArgs e)
        {
            // Turning manual counts off copies the total from the first page or the manual total
            // back into the box. The recalculation then overwrites the grid counts.
            if (cBoxEKManuellAktier.IsChecked == false)
            {
                if (cb_Forenklad.IsChecked == true)
                {
                    tBoxEKTotAntal.Text = manuellIngangTotaltAntalaktier;
                }
                else
                {
                    tBoxEKTotAntal.Text = tb_AntalTotaltVidForvarv.Text;
                }
            }
            UpdateDataTable("", "");
        }

        public void DataGridElement_InitializedEK(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Removing each handler before adding it keeps a single subscription even if a text
            // box is initialised more than once.
            if (sender.GetType() == typeof(TextBox))
            {
                TextBox tbox = sender as TextBox;
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDataGridTextboxEvents(tbox);
                tbox.LostFocus -= new RoutedEventHandler(DataGridTextBox_LostFocusEK);
                tbox.LostFocus += new RoutedEventHandler(DataGridTextBox_LostFocusEK);
                tbox.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocusEK);
                tbox.GotFocus += new RoutedEventHandler(DataGridTextBox_GotFocusEK);
            }
        }

        public void DataGridElement_UnloadedEK(object sender, RoutedEventArgs e)
        {
            // Detaches the same handlers when the text box is unloaded, matching
            // DataGridElement_InitializedEK.
            if (sender.GetType() == typeof(TextBox))
            {
                TextBox tbox = sender as TextBox;
                WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDataGridTextboxEvents(tbox);
                tbox.LostFocus -= new RoutedEventHandler(DataGridTextBox_LostFocusEK);
                tbox.GotFocus -= new RoutedEventHandler(DataGridTextBox_GotFocusEK);
            }
        }

        private void DataGridTextBox_GotFocusEK(object sender, RoutedEventArgs e)
        {
            // The text box's DataContext is its row view, so focusing a cell selects that row in
            // the grid.
            BeskEgetDataGrid.SelectedItem = (sender as TextBox).DataContext;
        }

        private void DataGridTextBox_LostFocusEK(object sender, RoutedEventArgs e)
        {
            TextBox t = sender as TextBox;

            if (t != null)
            {
                string year = "";
                // The two count boxes carry their row's income year in ToolTip. The matching
                // update method stores the typed count for that year and recalculates all rows.
                if (t.Name == "tbBeskEgetMittAntal")
                {
                    year = t.ToolTip.ToString();
                    UpdateDataTableMittAntal(t.Text, year);
                    return;
                }
                else if (t.Name == "tbBeskEgetTotaltAntal")
                {
                    year = t.ToolTip.ToString();
                    UpdateDataTableTotaltAntal(t.Text, year);
                }
            }
        }



        /// <summary>
        /// Accepts only eight digits without dashes, in year-month-day order. The year must be
        /// above 999, the month 1–12 and the day from 1 to that month's length by
        /// DateTime.DaysInMonth. Example: month 02 with day 29 passes for year 2024, where
        /// DaysInMonth gives 29, and fails for 2023, where it gives 28.
        /// </summary>
        public static bool GetIsDateValidFormat(string date)
        {
            int value;
            if (date.Length == 8 && !date.Contains("-") && int.TryParse(date, out value))
            {
                string str = date.Substring(0, 4);
                int intYear = int.Parse(str);
                // A sign or leading zeros can make the first four characters parse to 999 or less,
                // and such text is rejected here.
                if (intYear > 999)
                {
                    string str1 = date.Substring(4, 2);
                    intYear = int.Parse(str1);
                    if (intYear > 0 && intYear <= 12)
                    {
                        string str2 = date.Substring(6, 2);
                        int maxDayInMonth = DateTime.DaysInMonth(int.Parse(str), int.Parse(str1));
                        intYear = int.Parse(str2);
                        if (intYear > 0 && intYear <= maxDayInMonth)
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }
        #endregion
    }
}
