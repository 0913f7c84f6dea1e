/*
 * Sets up the main window's ribbon, context panel and navigation bars for the form identified by
 * formNo and multNo, as the MainCore override of UpdateGUI. A large switch on formNo picks, for
 * each form number or group of numbers, a ribbon tab to focus and a named context panel, relabels
 * the panel, and then shows or hides individual buttons by name. Several cases decide visibility
 * from stored data: which forms exist, the SruKontroll table, the active FAAB company record and
 * the declaration type. After the switch, rules that apply to every form hide create and delete
 * buttons, rearrange the navigation panes and bars, select the form in the tree view and refresh
 * undo and redo. Form number 0 is the no-form case and resets the panel to its default instead.
 */
using ActiproSoftware.Windows.Controls.Navigation;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using CoreInfo;
using CoreMain;
using CoreUtilities;
using CoreWarningManager;
using static CoreFileSerializer.FileSerializer;
using System.Data;
using System.Windows;

namespace WinSkattMainClass
{
    public partial class WinSkattMain : MainCore
    {
        /// <summary>
        /// Rebuilds the GUI for one form; formNo 0 means no form is open, and any number not listed
        /// in the switch falls through to the generic forms panel. Nearly every case follows the
        /// same order: focus a ribbon tab with SetFocusOnPanel, add the panel returned by GetPanel,
        /// call UpdateContextPanelLabel, then toggle buttons by name, so the toggles come after the
        /// panel they name has been added.
        /// </summary>
        public override void UpdateGUI(long formNo, long multNo)
        {
            // The scale slider is shown for every form number, including 0, before any branching.
            ShowScaleSlider(true);
            // The activity ribbon is only made visible here for a real form; for formNo 0 its
            // visibility is left as it was.
            if (formNo != 0L)
            {
                (MainWindow.FindName("ribbonAktivitetspanel") as Ribbon).Visibility = Visibility.Visible;
            }
            switch (formNo)
            {
                // No form: the context panel is reset and the default layout applied, and no tab
                // focus, label or button change from the other cases happens.
                case 0L:
                    {
                        ResetContextPanel();
                        UpdateGUIDefault();
                        break;
                    }
                case 1L:
                    {
                        // Cases that pass a single name to GetPanel pick one panel for the form;
                        // cases sharing a case label group share the same panel and differ only in
                        // the buttons toggled afterwards.
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_BILAGEHANTERARE_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // This button is only switched on here; no other case in the switch turns
                        // it on.
                        this.UpdateContextPanelButtonVisibility("rbContextImportSIE2", true);
                        break;
                    }
                case 800L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_SRUKONTROLL_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        break;
                    }
                case 801L:
                    {
                        this.SetFocusOnPanel("rtBasuppgifter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_ANTECKNINGAR_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        break;
                    }
                // The six form numbers here share the same panel, and only form 125 additionally
                // gets the restore button.
                case 125L:
                case 142L:
                case 143L:
                case 144L:
                case 146L:
                case 147L:
                    {
                        this.SetFocusOnPanel("rtReko");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Reko_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        if (formNo == 125L)
                        {
                            this.UpdateContextPanelButtonVisibility("rbRestoreUserinfo", true);
                        }
                        break;
                    }
                case 354L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_2150_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        break;
                    }
                case 205L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_2"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // The button is shown and its label then replaced with a fixed text, so
                        // the label seen for this form is always the one written here.
                        this.UpdateContextPanelButtonVisibility("rbPreliminarSkatt2", true);
                        (this.GetContextPanelItem("rbPreliminarSkatt2") as Button).Label = "Prel. sk besk 2017";
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationK10", true);
                        // The rbfoab button is hidden only when the FAAB company list is empty;
                        // with one or more entries this case leaves it in whatever state the panel
                        // had.
                        if (Instance.ForetagListFAAB.Count == 0)
                        {
                            this.UpdateContextPanelButtonVisibility("rbfoab", false);
                        }
                        break;
                    }
                // Forms 225, 546 and 547 share panel 3; form 225 turns five buttons on and returns
                // early, while 546 and 547 turn three of those off and leave
                // rbInkomstDeklarationK4 and rbtotal untouched.
                case 225L:
                case 546L:
                case 547L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_3"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        if (formNo == 225L)
                        {
                            this.UpdateContextPanelButtonVisibility("rbpofo", true);
                            this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationK4", true);
                            this.UpdateContextPanelButtonVisibility("rbbat", true);
                            this.UpdateContextPanelButtonVisibility("rbK4Datum", true);
                            (this.GetContextPanelItem("rbK4Datum") as Button).IsEnabled = true;
                            this.UpdateContextPanelButtonVisibility("rbtotal", true);
                            break;
                        }
                        this.UpdateContextPanelButtonVisibility("rbpofo", false);
                        this.UpdateContextPanelButtonVisibility("rbbat", false);
                        this.UpdateContextPanelButtonVisibility("rbK4Datum", false);
                        break;
                    }
                // Form 545 uses the same panel as 225, 546 and 547 but shows rbpofo while hiding
                // rbbat and rbK4Datum.
                case 545L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_3"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbpofo", true);
                        this.UpdateContextPanelButtonVisibility("rbbat", false);
                        this.UpdateContextPanelButtonVisibility("rbK4Datum", false);
                        break;
                    }
                case 102L:
                case 135L:
                case 140L:
                case 182L:
                case 190L:
                case 214L:
                case 217L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // The SIE import button is hidden when form 203 exists with multNo 1, or
                        // when form 604 exists at the multNo GetFirstMultNoInForm returns for it;
                        // it is shown only when neither holds.
                        if (Instance.AnyForm.FormExist(203L, 1L) || Instance.AnyForm.FormExist(604L, Instance.AnyForm.GetFirstMultNoInForm(604L)))
                        {
                            this.UpdateContextPanelButtonVisibility("rbContextImportSIE", false);
                        }
                        else
                        {
                            this.UpdateContextPanelButtonVisibility("rbContextImportSIE", true);
                        }
                        this.UpdateContextPanelButtonVisibility("rbPreliminarSkatt", true);
                        // The label is first set to the general text and, for form 102 only,
                        // overwritten below, so the order of these two assignments decides which
                        // text form 102 ends with.
                        Button preliminarSkatt = this.GetContextPanelItem("rbPreliminarSkatt") as Button;
                        preliminarSkatt.Label = "Prel. sk besk 2017";
                        if (formNo == 102L)
                        {
                            this.UpdateContextPanelButtonVisibility("rbJobbSkatteAvdrag", true);
                            this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationInk1", true);
                            preliminarSkatt.Label = "Prel. sk ink.år 2017";
                        }
                        // The three branches are exclusive: at most one of the
                        // rbInkomstDeklaration, rbInkomstDeklaration2 and rbInkomstDeklarationInk4
                        // buttons is shown, and forms 102 and 217's partners outside these pairs
                        // get none of them.
                        if (formNo == 135L || formNo == 182L)
                        {
                            this.UpdateContextPanelButtonVisibility("rbInkomstDeklaration", true);
                        }
                        else if (formNo == 190L || formNo == 214L)
                        {
                            this.UpdateContextPanelButtonVisibility("rbInkomstDeklaration2", true);
                        }
                        else if (formNo == 140L || formNo == 217L)
                        {
                            this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationInk4", true);
                        }
                        break;
                    }
                case 136L:
                case 141L:
                case 183L:
                case 187L:
                case 188L:
                case 191L:
                case 194L:
                case 219L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // The SruKontroll button is shown only when the SruKontroll table holds a
                        // row for exactly this form and multNo.
                        bool sruKontrollExists = false;
                        DataTable sruKontroll = TableModel.GetTable("SruKontroll");
                        for (int i = 0; i < sruKontroll.Rows.Count; i++)
                        {
                            DataRow row = sruKontroll.Rows[i];
                            // Columns 6 and 7 are compared as strings to formNo and multNo, so for
                            // form 187 with multNo 2 a row needs the texts 187 and 2 there; the
                            // loop stops at the first match, and an empty table leaves the flag
                            // false and the button hidden.
                            if (row[6].ToString() == formNo.ToString() && row[7].ToString() == multNo.ToString())
                            {
                                sruKontrollExists = true;
                                break;
                            }
                        }
                        // Names and flags are given in matching order: SIE import is always shown
                        // for these forms, while rbSruKontroll follows the result of the table
                        // scan.
                        this.UpdateContextPanelButtonsVisibility(new[]
                        {
                            "rbContextImportSIE",
                            "rbSruKontroll"
                        }, new[]
                        {
                            true,
                            sruKontrollExists
                        });
                        if (formNo == 136L || formNo == 183L)
                        {
                            this.UpdateContextPanelButtonVisibility("rbInkomstDeklaration", true);
                        }
                        else if (formNo == 191L || formNo == 194L)
                        {
                            this.UpdateContextPanelButtonVisibility("rbInkomstDeklaration2", true);
                        }
                        // Form 187 also gets the rbPreliminarSkatt button, which is shown and
                        // relabelled here just as in the 102 group.
                        if (formNo == 187L)
                        {
                            this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationNE", true);
                            this.UpdateContextPanelButtonVisibility("rbPreliminarSkatt", true);
                            (this.GetContextPanelItem("rbPreliminarSkatt") as Button).Label = "Prel. sk besk 2017";
                        }
                        // This check is separate from the if-else chain above, since forms 141 and
                        // 219 match neither pair in it.
                        if (formNo == 141L || formNo == 219L)
                        {
                            this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationInk4", true);
                        }
                        break;
                    }
                case 137L:
                case 185L:
                case 216L:
                case 585L:
                case 647L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbContextImportSIE", true);
                        // Only forms 137 and 216 get the extra buttons; 185, 585 and 647 get the
                        // panel, label and SIE import only.
                        if (formNo == 137L || formNo == 216L)
                        {
                            this.UpdateContextPanelButtonVisibility("rbInkomstDeklaration", true);
                            // The fetch-from-attachment button depends on the declaration type:
                            // shown for P1, hidden for any other value, so it is set in both
                            // directions each time.
                            if (this.GetTypeOfDeclaration() == DeclarationType.P1)
                            {
                                this.UpdateContextPanelButtonVisibility("rbHamtaVardenFranBilaga", true);
                            }
                            else
                            {
                                this.UpdateContextPanelButtonVisibility("rbHamtaVardenFranBilaga", false);
                            }
                        }
                        break;
                    }
                case 196L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbPreliminarSkatt", true);
                        (this.GetContextPanelItem("rbPreliminarSkatt") as Button).Label = "Prel. sk besk 2017";
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationN3A", true);
                        this.UpdateContextPanelButtonVisibility("rbGetValuesFromHB", true);
                        // Opening form 196 deletes form 759 with multNo 1 if it exists, and
                        // removes its worksheet tab, every time this case runs; it is a data
                        // change, not only a display change.
                        if (AnyForm.FormExist(759L, 1L))
                        {
                            FormModel.DeleteForm(759L, 1L);
                            DeleteTabItemToWorksheet(759L, 1L, false);
                        }
                        break;
                    }
                // Form 750 focuses its own ribbon tab and panel and toggles no buttons.
                case 750L:
                    {
                        this.SetFocusOnPanel("rtVärdepapper");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_Vardepapper"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        break;
                    }
                case 771L:
                    {
                        this.SetFocusOnPanel("rtFaab");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_FORETAGSLISTA_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        break;
                    }
                case 772L:
                case 775L:
                case 785L:
                    {
                        this.SetFocusOnPanel("rtFaab");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_UTD_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // Form 785 shows the UTD 2006 button and returns at once, before any check
                        // of the active company.
                        if (formNo == 785L)
                        {
                            this.UpdateContextPanelButtonVisibility("rbGoToUTD2006", true);
                            break;
                        }
                        // With no active FAAB company the case ends here, and rbGoToUTD2005 is
                        // neither shown nor hidden.
                        if (Instance.ActiveForetagFAAB == null)
                        {
                            break;
                        }
                        // rbGoToUTD2005 is shown only when the relevant year parses as an integer
                        // below 2006; any parse failure keeps showUtd2005 false and hides it.
                        bool showUtd2005 = false;
                        int year = 0;
                        // For manual entry the year comes from ManuellIngangInkomstAr, so the text
                        // 2005 shows the button and 2006 or a non-number hides it.
                        if (Instance.ActiveForetagFAAB.ManuellIngang)
                        {
                            if (int.TryParse(Instance.ActiveForetagFAAB.ManuellIngangInkomstAr, out year) && year < 2006)
                            {
                                showUtd2005 = true;
                            }
                        }
                        else if (Instance.ActiveForetagFAAB.KopDatumAktier.Length > 4 && int.TryParse(Instance.ActiveForetagFAAB.KopDatumAktier.Substring(0, 4), out year) && year < 2006)
                        {
                            showUtd2005 = true;
                        }
                        // The result is written in both directions, so a value left from an
                        // earlier form does not carry over.
                        this.UpdateContextPanelButtonVisibility("rbGoToUTD2005", showUtd2005);
                        break;
                    }
                case 770L:
                case 774L:
                case 780L:
                case 784L:
                case 786L:
                case 787L:
                    {
                        this.SetFocusOnPanel("rtFaab");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // For form 784 the K10 button needs both a P1 declaration and form 205
                        // existing with multNo 0; failing either hides it.
                        if (formNo == 784L)
                        {
                            if (this.GetTypeOfDeclaration() == DeclarationType.P1 && AnyForm.FormExist(205L, 0L))
                            {
                                this.UpdateContextPanelButtonVisibility("rbGetValuesFromK10", true);
                            }
                            else
                            {
                                this.UpdateContextPanelButtonVisibility("rbGetValuesFromK10", false);
                            }
                        }
                        // Forms 786 and 787 show the print button and hide create and delete; the
                        // other four forms in this group only get the panel and label.
                        if (formNo == 786L || formNo == 787L)
                        {
                            this.UpdateContextPanelButtonVisibility("rpbSkattebilagorSkrivUt", true);
                            this.UpdateContextPanelButtonVisibility("rbSkapaNy", false);
                            this.UpdateContextPanelButtonVisibility("rbTaBort", false);
                        }
                        break;
                    }
                case 265L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // Form 265 shows both its attachment and list buttons unconditionally.
                        this.UpdateContextPanelButtonVisibility("rbHamtaVardenFranBilaga", true);
                        this.UpdateContextPanelButtonVisibility("rbShowList", true);
                        break;
                    }
                case 700L:
                case 850L:
                case 855L:
                case 860L:
                case 865L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_BilForms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbBil", true);
                        // All five forms in this group show rbBil, and only 850 and 865 also show
                        // the second attachment button.
                        if (formNo == 850L || formNo == 865L)
                        {
                            this.UpdateContextPanelButtonVisibility("rbHamtaVardenFranBilaga2", true);
                        }
                        break;
                    }
                case 145L:
                case 209L:
                case 218L:
                case 221L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // These four forms share the Ink4 button with 140, 217, 141 and 219 in
                        // other groups.
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationInk4", true);
                        break;
                    }
                case 380L:
                case 422L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // Forms 380 and 422 only add the address button to the generic panel.
                        this.UpdateContextPanelButtonVisibility("rbGetAdress", true);
                        break;
                    }
                case 409L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // The INK2 button is offered when form 135 or form 182 exists with multNo
                        // 1; otherwise it is left untouched.
                        if (AnyForm.FormExist(135L, 1L) || AnyForm.FormExist(182L, 1L))
                        {
                            this.UpdateContextPanelButtonVisibility("rbGetValuesFromINK2", true);
                        }
                        break;
                    }
                case 410L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // The INK1 button is offered only when form 102 exists with multNo 1.
                        if (AnyForm.FormExist(102L, 1L))
                        {
                            this.UpdateContextPanelButtonVisibility("rbGetValuesFromINK1", true);
                        }
                        break;
                    }
                case 759L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_SKATTEANALYS_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // Form 759 uses its own panel, and the third attachment button appears
                        // only when form 187 exists at its first multNo.
                        if (AnyForm.FormExist(187L, AnyForm.GetFirstMultNoInForm(187L)))
                        {
                            this.UpdateContextPanelButtonVisibility("rbHamtaVardenFranBilaga3", true);
                        }
                        break;
                    }
                case 586L:
                case 630L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // Forms 586 and 630 get the start-year button.
                        this.UpdateContextPanelButtonVisibility("rbChangeStartYear", true);
                        break;
                    }
                case 840L:
                case 846L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // Create and delete are hidden for forms 840 and 846 regardless of the
                        // after-switch rules below.
                        this.UpdateContextPanelButtonVisibility("rbSkapaNy", false);
                        this.UpdateContextPanelButtonVisibility("rbTaBort", false);
                        break;
                    }
                case 115L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // From here on, most cases add the generic panel and show one or two
                        // form-specific buttons unconditionally.
                        this.UpdateContextPanelButtonVisibility("rbForsaljningK7", true);
                        break;
                    }
                case 202L:
                case 203L:
                case 204L:
                case 212L:
                case 213L:
                case 215L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // These six form numbers all show rbInkomstDeklaration2, which elsewhere
                        // is shown only for 190, 214, 191 and 194.
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklaration2", true);
                        break;
                    }
                case 245L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbForsaljningK8", true);
                        break;
                    }
                case 197L:
                case 241L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbAndelIHandelsbolag", true);
                        break;
                    }
                case 186L:
                case 222L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbOvertagande", true);
                        break;
                    }
                case 189L:
                case 223L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbSkogs", true);
                        break;
                    }
                case 266L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // The FR button on form 266 depends on form 265 existing at its first
                        // multNo.
                        if (AnyForm.FormExist(265L, AnyForm.GetFirstMultNoInForm(265L)))
                        {
                            this.UpdateContextPanelButtonVisibility("rbGetFR", true);
                        }
                        break;
                    }
                case 802L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // Form 802 hides both SIE import and create, and shows nothing extra.
                        this.UpdateContextPanelButtonVisibility("rbContextImportSIE", false);
                        this.UpdateContextPanelButtonVisibility("rbSkapaNy", false);
                        break;
                    }
                case 184L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbUpplyssningar2196", true);
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklaration2196", true);
                        break;
                    }
                case 110L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklaration2199", true);
                        break;
                    }
                case 240L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationK2", true);
                        this.UpdateContextPanelButtonVisibility("rbUpplyssningarK2", true);
                        break;
                    }
                case 180L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationK5", true);
                        this.UpdateContextPanelButtonVisibility("rbUpplyssningarK5", true);
                        break;
                    }
                case 195L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationK6", true);
                        this.UpdateContextPanelButtonVisibility("rbUpplyssningarK6", true);
                        break;
                    }
                case 249L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbUpplyssningarK11", true);
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationK11", true);
                        break;
                    }
                case 450L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbUpplyssningar4809", true);
                        break;
                    }
                case 206L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationK12", true);
                        break;
                    }
                case 227L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationK13", true);
                        break;
                    }
                case 120L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationK15A", true);
                        break;
                    }
                case 210L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationK15B", true);
                        break;
                    }
                case 235L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationT1", true);
                        break;
                    }
                case 220L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbInkomstDeklarationT2", true);
                        break;
                    }
                case 400L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbInformation4305", true);
                        break;
                    }
                case 384L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // Form 384 hides create before showing its information button.
                        this.UpdateContextPanelButtonVisibility("rbSkapaNy", false);
                        this.UpdateContextPanelButtonVisibility("rbUpplyssningar2600", true);
                        break;
                    }
                case 385L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        // Form 385 hides create and shows three buttons for export, list and date
                        // registration.
                        this.UpdateContextPanelButtonVisibility("rbSkapaNy", false);
                        this.UpdateContextPanelButtonVisibility("rbByraanstandExport", true);
                        this.UpdateContextPanelButtonVisibility("rbByraanstandLista", true);
                        this.UpdateContextPanelButtonVisibility("rbByraanstandRegistreraDatum", true);
                        break;
                    }
                case 382L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbUpplysningar2703", true);
                        break;
                    }
                case 387L:
                    {
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        this.UpdateContextPanelButtonVisibility("rbUpplyssningar5319", true);
                        break;
                    }
                default:
                    {
                        // Any form number not listed above gets the generic panel and label, with
                        // no button changes.
                        this.SetFocusOnPanel("rtBlanketter");
                        this.AddContextPanel(this.GetPanel(new[]
                        {
                            "rsp_Forms_contextPanel_1"
                        }));
                        this.UpdateContextPanelLabel(formNo, multNo);
                        break;
                    }
            }

            // Create buttons are hidden when the form is not multiple and its series is 1, or when
            // the form is 759: a multiple form of series 1 keeps them, as does a single form of
            // series 2, while 759 always loses them.
            if (!CoreInfo.ApplicationInfo.FormInfo.IsMultiple(formNo) || formNo == 759L)
            {
                if (CoreInfo.ApplicationInfo.FormInfo.GetSerie(formNo) == 1L || formNo == 759L)
                {
                    this.UpdateContextPanelButtonVisibility("rbSkapaNy", false);
                    this.UpdateContextPanelButtonVisibility("rbSkapaNy3", false);
                    this.UpdateContextPanelButtonVisibility("rbSkapaNySkatteanalys", false);
                }
            }

            // Main forms never offer delete, whatever the case above did with rbTaBort.
            if (CoreInfo.ApplicationInfo.FormInfo.IsMainForm(formNo))
            {
                this.UpdateContextPanelButtonVisibility("rbTaBort", false);
            }
            // The navigation layout below is applied only when a real form is shown; formNo 0
            // leaves the panes and bars as UpdateGUIDefault set them.
            if (formNo != 0L)
            {
                (MainWindow.FindName("nnpArbetsgang") as NavigationPane).Visibility = Visibility.Hidden;
                (MainWindow.FindName("nnpShortCut") as NavigationPane).Visibility = Visibility.Hidden;

                // The right bar is made visible and collapsed each time a form is shown.
                NavigationBar navigationBar = MainWindow.FindName("nnbRight") as NavigationBar;
                navigationBar.Visibility = Visibility.Visible;
                navigationBar.IsMinimized = true;

                NavigationBar navigationBar2 = MainWindow.FindName("nnbLeft") as NavigationBar;
                // The left bar's collapsed state comes from the stored snabbStartExpanded setting:
                // the text 0 collapses it, and any other value read leaves it expanded.
                ModifyRegistry modifyRegistry = GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
                navigationBar2.IsMinimized = (modifyRegistry.Read("snabbStartExpanded") == "0");
                // The updateExpander flag is raised right after the left bar's collapsed state is
                // changed.
                updateExpander = true;

                SetAppButtonControls(true);
            }
            // rbBil is hidden for every form outside the bil group, so it is visible only for 700,
            // 850, 855, 860 and 865, which show it in their case.
            if (formNo != 700L && formNo != 860L && formNo != 850L && formNo != 855L && formNo != 865L)
            {
                this.UpdateContextPanelButtonVisibility("rbBil", false);
            }
            // The tree view selection and the undo and redo buttons are refreshed last, after the
            // ribbon and panels are in their final state, and this runs for formNo 0 as well.
            UpdateTreeViewItemSelected(formNo);

            ((WinSkattEventManager.WinSkattEventManager)WinSkattEventManager.WinSkattEventManager.Instance).UpdateUndoRedoButtons();
        }
    }
}
