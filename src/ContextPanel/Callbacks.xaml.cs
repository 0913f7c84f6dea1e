/*
 * Routed event handlers for ribbon controls declared in a XAML resource dictionary, each turning a
 * click, load or popup event into calls on the WinSkattMain.Instance singleton, usually on its
 * ActiveForm, or on static dialog classes. A common sequence is: change data, then call
 * PreProcessForm to recompute the form and UpdateCtrls to refresh its controls, sometimes in the
 * opposite order. Per-form toggle state lives in AppData as entries keyed by form number, mult
 * number and a key string, where a missing entry means off. Column visibility for the securities
 * list lives in WinSkattAppData as widths, where 0 means hidden. Handlers pick their action from
 * the sender's Name, Tag or Uid, the main form number, or the active page number.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows;
using System.Windows.Controls;
using CommonWinSkattFunctions;
using CoreInfo;
using CoreMainForm;
using FormsInit;
using GeneralFormsInit;
using SkatteberakningDialogs;
using SkatteberakningMain;
using VardepapperInit;
using WinSkattDialogs;
using WinSkattFaab;
using WinSkattInfo;
using WinSkattMainClass;
using QuickMessage = CoreSharedResources.Dialogs.QuickMessage;
using RibbonButton = ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;
using RibbonCheckBox = ActiproSoftware.Windows.Controls.Ribbon.Controls.CheckBox;
using RibbonMenu = ActiproSoftware.Windows.Controls.Ribbon.Controls.Menu;
using RibbonPopupButton = ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton;

namespace ContextPanel 
{
    public partial class Callbacks : System.Windows.ResourceDictionary
    {
        /// <summary>
        /// Does nothing when no form is active; otherwise it looks up the model form by the active
        /// form's FormNo and MultNo and passes it to the event manager, which holds the undo
        /// history.
        /// </summary>
        private void Undo(object sender, RoutedEventArgs e)
        {
            if (WinSkattMain.Instance.ActiveForm != null)
            {
                WinSkattEventManager.WinSkattEventManager.Instance.Undo(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo));
            }
        }

        /// <summary>
        /// Mirror of Undo: same null guard and same form lookup, but steps forward through the
        /// event manager's history.
        /// </summary>
        private void Redo(object sender, RoutedEventArgs e)
        {
            if (WinSkattMain.Instance.ActiveForm != null)
            {
                WinSkattEventManager.WinSkattEventManager.Instance.Redo(WinSkattMain.Instance.FormModel.GetForm(WinSkattMain.Instance.ActiveForm.FormNo, WinSkattMain.Instance.ActiveForm.MultNo));
            }
        }

        private void PrintCurrentForm(object sender, RoutedEventArgs e)
        {
            // Second argument true here; PrintCurrentFormPDF makes the same call with it false,
            // which is the only difference between the two buttons.
            WinSkattMain.Instance.PrintCurrentForm(true, true, false, true, 0L);
        }

        private void PrintCurrentFormPDF(object sender, RoutedEventArgs e)
        {
            WinSkattMain.Instance.PrintCurrentForm(true, false, false, true, 0L);
        }

        private void ExportByraAnst(object sender, RoutedEventArgs e)
        {
            WinSkattMain.Instance.ExportbyraAnstand();
        }

        private void ListaByraAnst(object sender, RoutedEventArgs e)
        {
            // The dialog decides for itself whether it should appear.
            KlientlistaAnstand dialog = new KlientlistaAnstand();
            // When DoShow is false the dialog is never shown; clearing Owner detaches it from its
            // owner window instead.
            if (dialog.DoShow)
            {
                dialog.ShowDialog();
            }
            else
            {
                dialog.Owner = null;
            }
        }

        private void RegDatumByraAnst(object sender, RoutedEventArgs e)
        {
            WinSkattMain.Instance.RegDatumByraAnst();
        }

        private void ImportSIE(object sender, RoutedEventArgs e)
        {
            // The && short-circuits, so ActiveForm.FormNo is read only after the guide reports
            // success. Form 1 is skipped; any other active form is cast to WinSkattFormWorksheet,
            // so it must be one. SumAll runs before UpdateCtrls so the refreshed controls show the
            // new sums.
            if (WinSkattMain.Instance.OnGuideSIEClick(sender, e) && WinSkattMain.Instance.ActiveForm.FormNo != 1L)
            {
                ((WinSkattFormWorksheet)WinSkattMain.Instance.ActiveForm).SumAll();
                ((WinSkattFormWorksheet)WinSkattMain.Instance.ActiveForm).UpdateCtrls();
            }
        }

        private void ShowSRU(object sender, RoutedEventArgs e)
        {
            // The active form must be a WinSkattFormWorksheet, or the cast throws
            // InvalidCastException.
            WinSkattFormWorksheet worksheet = (WinSkattFormWorksheet)WinSkattMain.Instance.ActiveForm;
            // Form and mult numbers are read before ShowForm, because ShowForm replaces
            // ActiveForm; reading them afterwards would give form 800's own numbers.
            long formNo = worksheet.FormNo;
            long multNo = worksheet.MultNo;
            // After this call ActiveForm is form 800, mult 1. The two SetField calls store the
            // original form and mult in fields 800000004 and 800000005, which SruKontrollGoToForm
            // reads back to return to that form.
            WinSkattMain.Instance.ShowForm(800L, 1L);
            ((WinSkattFormWorksheet)WinSkattMain.Instance.ActiveForm).SetField(800000004L, formNo, 1L, null);
            ((WinSkattFormWorksheet)WinSkattMain.Instance.ActiveForm).SetField(800000005L, multNo, 1L, null);
        }

        private void ShowBook(object sender, RoutedEventArgs e)
        {
            try
            {
                // The file path is built from the sender's Tag; for example, Tag "K4" gives
                // ApplicationPath\Resources\PDF\K4.pdf. Process.Start opens it with the program
                // registered for .pdf. Any exception, including a missing file or a sender without
                // a Tag, is caught and dropped, so the click has no effect.
                Process.Start(WinSkattMain.Instance.ApplicationPath + "\\Resources\\PDF\\" + (sender as FrameworkElement).Tag.ToString() + ".pdf");
            }
            catch
            {
            }
        }

        private void GetSkatteKontorAdress(object sender, RoutedEventArgs e)
        {
            WinSkattMain.Instance.ActiveForm.GetAdress();
        }

        private void GetAktieKurser(object sender, RoutedEventArgs e)
        {
            // Senders that are not ribbon buttons are ignored.
            RibbonButton button = sender as RibbonButton;
            if (button == null)
            {
                return;
            }
            // Passes true when the button name contains "Historiska". The form is reprocessed only
            // when the fetch returns true.
            if (WinSkattMain.Instance.GetAktieKurser(button.Name.Contains("Historiska")))
            {
                WinSkattMain.Instance.ActiveForm.PreProcessForm();
            }
        }

        private void SetMarknadsvarde(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            // Which dialog opens depends on the button name, checked in this order:
            // "Marknadsvarde", "AndraVardepapper", "TaBortVardepapper".
            if (button.Name.Contains("Marknadsvarde"))
            {
                // The depot name comes from field 750000003 on form 1 of any form, after the
                // percent sign is removed.
                string depa = WinSkattMain.GetDepaWithOutProcentSign(WinSkattMain.Instance.AnyForm.GetXField(750000003L, 1L, null));
                double procent = 1d;
                // TryParse writes 0 to procent when parsing fails, so the initial 1 does not
                // survive a failed parse.
                double.TryParse(WinSkattMain.Instance.GetProcFordelning(depa), out procent);
                // Turns a percentage into a fraction, with 1 as the fallback. For example, "25"
                // gives 0.25. "0", a negative value or unparsable text gives 0 or less after
                // dividing, so procent becomes 1.
                procent = procent / 100d > 0d ? procent / 100d : 1d;
                // The static dialog properties are assigned before Open, which shows the dialog.
                MarknadsvardeDlg.Procent = procent;
                MarknadsvardeDlg.Depa = depa;
                MarknadsvardeDlg.Open();
            }
            else if (button.Name.Contains("AndraVardepapper"))
            {
                AndraVardepapper.Open();
            }
            else if (button.Name.Contains("TaBortVardepapper"))
            {
                TaBortVardepapper.Open();
            }
            // Runs after every branch, and also when the button name matched none of them.
            WinSkattMain.Instance.ActiveForm.PreProcessForm();
        }

        private void Print(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            // Runs before any output branch, so the list view's GridView column widths are saved
            // for all three outputs and also when no name matches. The active form's canvas must
            // contain a ListView named "VardepapperListView".
            WinSkattForm.SetColumnWidthToReg((WinSkattMain.Instance.ActiveForm.Canvas.FindName("VardepapperListView") as ListView).View as GridView);
            // Names are tested in the order PDF, Excel, VardePapperSkrivUt; the first match wins
            // and returns.
            if (button.Name.Contains("PDF"))
            {
                WinSkattMain.Instance.PrintReportAsPDF("Innehav", null);
                return;
            }
            if (button.Name.Contains("Excel"))
            {
                WinSkattMain.Instance.PrintReportToExcel("Innehav", null);
                return;
            }
            if (button.Name.Contains("VardePapperSkrivUt"))
            {
                PreviewDialog.Show("Innehav");
            }
        }

        private void ShowZero(object sender, RoutedEventArgs e)
        {
            // IsChecked.Value assumes the check box is not in the indeterminate (null) state.
            RibbonCheckBox checkBox = sender as RibbonCheckBox;
            long formNo = WinSkattMain.Instance.ActiveForm.FormNo;
            long multNo = WinSkattMain.Instance.ActiveForm.MultNo;
            // Checking stores an "rbDoljNoll" entry with value true for this form and mult.
            // Unchecking removes the entry instead of storing false, so a missing entry means
            // unchecked.
            if (checkBox.IsChecked.Value)
            {
                WinSkattMain.Instance.AppData.AddContextButtonStatus = new object[] { formNo, multNo, "rbDoljNoll", true };
            }
            else
            {
                WinSkattMain.Instance.AppData.RemoveContextButtonStatus(formNo, multNo, "rbDoljNoll");
            }
            // The form is reprocessed so the list reflects the new setting.
            WinSkattMain.Instance.ActiveForm.PreProcessForm();
        }

        private void Depaer(object sender, RoutedEventArgs e)
        {
            // The form is reprocessed whether or not the depot dialog was cancelled.
            DepaDlg.Open();
            WinSkattMain.Instance.ActiveForm.PreProcessForm();
        }

        private void KopSaljAktier(object sender, RoutedEventArgs e)
        {
            // The static dialog settings must be assigned before Open: a "Köp" transaction in the
            // "Värdepappersdepå" depot with buttons enabled.
            AktierKopSaljDlg.WindowTitle = "Registrera transaktion";
            AktierKopSaljDlg.DisableButtons = false;
            AktierKopSaljDlg.TransaktionsTyp = "Köp";
            AktierKopSaljDlg.Depa = "Värdepappersdepå";
            AktierKopSaljDlg.Open();
            // Cancel is a static flag read after the dialog closes; the form is reprocessed only
            // when the user did not cancel.
            if (!AktierKopSaljDlg.Cancel)
            {
                WinSkattMain.Instance.ActiveForm.PreProcessForm();
            }
        }

        private void K4Totalt_Clicked(object sender, RoutedEventArgs e)
        {
            PreviewDialog.Show("K4Total");
        }

        private void OpenPreliminarDialog(object sender, RoutedEventArgs e)
        {
            // The main form number selects the base number, dialog class and step argument. 102
            // uses PreliminarskattINK1 with step 1. 135 or 182 uses base 135, step 3. 190 or 214
            // uses base 190, step 5. 140 or 217 uses base 140, step 7. Any other number falls
            // through with no action.
            switch (WinSkattMain.Instance.AnyForm.GetMainForm(null))
            {
                case 102L:
                    {
                        // The calculation is built before the dialog opens. After a confirmed
                        // dialog it is either flagged for update, when the calculation dialog is
                        // already open, or built again.
                        Skatteberakning.CreateBerakning(102L);
                        PreliminarskattINK1 dialog = new PreliminarskattINK1(null);
                        dialog.Initialize(1);
                        dialog.ShowDialog();
                        // Cancel is static on the dialog class, so it is read on the type after
                        // ShowDialog returns.
                        if (!PreliminarskattINK1.Cancel)
                        {
                            dialog.ProcessDialog(1);
                            if (WinSkattMain.Instance.SkatteberakningDialogOpen)
                            {
                                Skatteberakning.UpdateBerakning = true;
                                Skatteberakning.UpdateDialogBerakning = true;
                            }
                            else
                            {
                                Skatteberakning.CreateBerakning(102L);
                            }
                        }
                        break;
                    }
                case 135L:
                case 182L:
                    {
                        // Main forms 182 and 135 share this branch, and both build the calculation
                        // with 135.
                        Skatteberakning.CreateBerakning(135L);
                        PreliminarSkatt dialog = new PreliminarSkatt(null);
                        dialog.Initialize(3);
                        dialog.ShowDialog();
                        if (!PreliminarSkatt.Cancel)
                        {
                            dialog.ProcessDialog(3);
                            if (WinSkattMain.Instance.SkatteberakningDialogOpen)
                            {
                                Skatteberakning.UpdateBerakning = true;
                                Skatteberakning.UpdateDialogBerakning = true;
                            }
                            else
                            {
                                Skatteberakning.CreateBerakning(135L);
                            }
                        }
                        break;
                    }
                case 190L:
                case 214L:
                    {
                        // Main forms 214 and 190 share this branch, and both build the calculation
                        // with 190.
                        Skatteberakning.CreateBerakning(190L);
                        PreliminarSkatt dialog = new PreliminarSkatt(null);
                        dialog.Initialize(5);
                        dialog.ShowDialog();
                        if (!PreliminarSkatt.Cancel)
                        {
                            dialog.ProcessDialog(5);
                            if (WinSkattMain.Instance.SkatteberakningDialogOpen)
                            {
                                Skatteberakning.UpdateBerakning = true;
                                Skatteberakning.UpdateDialogBerakning = true;
                            }
                            else
                            {
                                Skatteberakning.CreateBerakning(190L);
                            }
                        }
                        break;
                    }
                case 140L:
                case 217L:
                    {
                        // Main forms 217 and 140 share this branch. Unlike the other branches,
                        // only UpdateBerakning is set when the calculation dialog is open;
                        // UpdateDialogBerakning is left as it was.
                        Skatteberakning.CreateBerakning(140L);
                        PreliminarSkatt dialog = new PreliminarSkatt(null);
                        dialog.Initialize(7);
                        dialog.ShowDialog();
                        if (!PreliminarSkatt.Cancel)
                        {
                            dialog.ProcessDialog(7);
                            if (WinSkattMain.Instance.SkatteberakningDialogOpen)
                            {
                                Skatteberakning.UpdateBerakning = true;
                            }
                            else
                            {
                                Skatteberakning.CreateBerakning(140L);
                            }
                        }
                        break;
                    }
            }
            // Set for every main form number, including ones that matched no case, so the event
            // stops routing here.
            e.Handled = true;
        }

        private void OpenJobbSkatteAvdragDialog(object sender, RoutedEventArgs e)
        {
            // Controls are refreshed and the form is reprocessed only when the dialog was not
            // cancelled.
            JobbSkatteAvdrag.Open(false, false, -1);
            if (!JobbSkatteAvdrag.Cancel)
            {
                WinSkattMain.Instance.ActiveForm.UpdateCtrls();
                WinSkattMain.Instance.ActiveForm.PreProcessForm();
            }
        }

        private void GrunddataK10_Click(object sender, RoutedEventArgs e)
        {
            WinSkattMain.Instance.ActiveForm.GrunddataK10();
        }

        private void GetValuesFromNE_NEA_Click(object sender, RoutedEventArgs e)
        {
            // Order used here: copy values in, recompute the form, then refresh the controls with
            // the recomputed values.
            WinSkattMain.Instance.ActiveForm.GetValuesFromNENEA();
            WinSkattMain.Instance.ActiveForm.PreProcessForm();
            WinSkattMain.Instance.ActiveForm.UpdateCtrls();
        }

        private void RBBil_Opened(object sender, RoutedEventArgs e)
        {
            // The popup content must be a RibbonMenu whose first five items are RibbonButtons with
            // a worksheet name as Tag; items after index 4 are not touched.
            RibbonMenu menu = (sender as RibbonPopupButton).PopupContent as RibbonMenu;
            string worksheetName = ApplicationInfo.FormInfo.GetWorksheetName(WinSkattMain.Instance.ActiveForm.FormNo);
            for (int i = 0; i < 5; i++)
            {
                RibbonButton button = menu.Items[i] as RibbonButton;
                // The button pointing at the worksheet already shown is disabled and the other
                // four are enabled. For example, if the active form's worksheet name equals a
                // button's Tag, only that button is disabled.
                button.IsEnabled = button.Tag.ToString() != worksheetName;
            }
        }

        private void RBBil_Click(object sender, RoutedEventArgs e)
        {
            // The Tag holds a worksheet name. It is turned into a form number, and mult 1 of that
            // form is shown.
            string worksheetName = (sender as RibbonButton).Tag.ToString();
            long formNo = ApplicationInfo.FormInfo.GetWorksheetNo(worksheetName);
            WinSkattMain.Instance.ShowForm(formNo, 1L);
        }

        private void RestoreUserinfo(object sender, RoutedEventArgs e)
        {
            // Only an explicit No aborts; any other return value continues with the reset.
            if (QuickMessage.Show("Vill du återställa texterna till programmets ursprungsförslag?", "", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "") == QuickMessage.ReturnValue.No)
            {
                return;
            }
            // Works on the first mult of form 125. If that form does not exist, no field is reset
            // but the active form is still refreshed below.
            long multNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(125L);
            CoreFormModel.Form form = WinSkattMain.Instance.AnyForm.FormModel.GetForm(125L, multNo);
            if (form != null)
            {
                CoreFormModel.Page page = form.GetPage(form.GetFirstPageNo());
                // Only these four fields are reset, and only if they are on the form's first page.
                // A field not found there returns null and is skipped.
                long[] fieldIds = { 125000040L, 125000050L, 125000060L, 125000070L };
                foreach (long fieldId in fieldIds)
                {
                    CoreFormModel.Field field = page.GetField(fieldId);
                    if (field != null)
                    {
                        // Each field's current value is replaced by its default text, and written
                        // through SetField on the same mult.
                        string text = field.GetCurrent().DefaultText;
                        WinSkattMain.Instance.AnyForm.SetField(fieldId, text, multNo, null);
                    }
                }
            }
            WinSkattMain.Instance.ActiveForm.UpdateCtrls();
        }

        private void CreateMult(object sender, RoutedEventArgs e)
        {
            WinSkattMain.Instance.CreateMult();
            // Handled is set so the click does not route further after the new mult is created.
            e.Handled = true;
        }

        private void DeleteMult(object sender, RoutedEventArgs e)
        {
            // Uses a Yes/No/Cancel box; anything other than Yes, including Cancel or closing the
            // box, keeps the form.
            if (QuickMessage.Show("Är du säker på att du vill ta bort blanketten?", "Är du säker på att du vill ta bort blanketten?", QuickMessage.Type.YesNoCancel, QuickMessage.Image.Question, false, "") != QuickMessage.ReturnValue.Yes)
            {
                return;
            }
            WinSkattMain.Instance.DeleteMult();
            // An open calculation dialog is only flagged here; it picks up the layout change
            // through Update_Layout.
            if (WinSkattMain.Instance.SkatteberakningDialogOpen)
            {
                Skatteberakning.Update_Layout = true;
            }
            e.Handled = true;
        }

        private void ImportFaab(object sender, RoutedEventArgs e)
        {
            FAABForetagsLista.Open();
            // The selected company is read from the static ftg field, and only when the list
            // dialog was not cancelled.
            if (!FAABForetagsLista.Cancel)
            {
                WinSkattMain.Instance.ImportToK10FromFAAB(FAABForetagsLista.ftg);
            }
        }

        private void ImportTransPortfolj(object sender, RoutedEventArgs e)
        {
            // Delegates to the active portfolio form and passes the original sender along.
            P_AKTUELLPORTFOLJ_1_Init.GetActiveForm().ImportTransPortfolj(sender);
        }

        private void ImportTransaktioner(object sender, RoutedEventArgs e)
        {
            // Any answer other than Yes leaves the existing transactions untouched.
            if (QuickMessage.Show("Om det finns transaktioner registrerade på blanketten kommer dessa att ersättas av dem du importerar från Värdepappersmodulen. Vill du fortsätta?", "Import transaktioner", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "") != QuickMessage.ReturnValue.Yes)
            {
                return;
            }
            // Selects all depots before the transactions are rebuilt.
            Specifikation.Depa = "All";
            // The K4 delete warning is turned off while transactions are replaced and turned back
            // on at the end of the method.
            WinSkattMain.Instance.ShowDeleteWarningK4 = false;
            // The mult is captured before MakeFromTransactions because only an import into mult 1
            // reprocesses the active form in place.
            long multNo = WinSkattMain.Instance.ActiveForm.MultNo;
            ((WinSkattFormWorksheet)WinSkattMain.Instance.ActiveForm).MakeFromTransactions();
            if (multNo == 1L)
            {
                WinSkattMain.Instance.ActiveForm.PreProcessForm();
                // Form 225 additionally sums its linked forms into form 102.
                if (WinSkattMain.Instance.ActiveForm.FormNo == 225L)
                {
                    WinSkattMain.Instance.ActiveForm.SumLinkedForms(102L, 225L, true);
                }
                WinSkattMain.Instance.ActiveForm.UpdateCtrls();
            }
            // Mult 1 of the active form's number is always shown at the end, whichever mult the
            // import started from.
            WinSkattMain.Instance.ShowForm(WinSkattMain.Instance.ActiveForm.FormNo, 1L);
            WinSkattMain.Instance.ShowDeleteWarningK4 = true;
        }

        private void ImportBAT(object sender, RoutedEventArgs e)
        {
            // A first mult of 0 means form 272 does not exist, so the user is told and nothing is
            // imported.
            long batMultNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(272L);
            if (batMultNo == 0L)
            {
                QuickMessage.Show("BAT existerar inte. Inget kan importeras.", "Import BAT", QuickMessage.Type.OK, QuickMessage.Image.Information, false, "");
                return;
            }
            // Any answer other than Yes cancels the import.
            if (QuickMessage.Show("Om det finns transaktioner registrerade på blanketten kommer dessa att ersättas av dem du importerar från BAT. Vill du fortsätta?", "Import BAT", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "") != QuickMessage.ReturnValue.Yes)
            {
                return;
            }
            // The K4 delete warning is suppressed only for the duration of this import.
            WinSkattMain.Instance.ShowDeleteWarningK4 = false;
            long multNo = WinSkattMain.Instance.ActiveForm.MultNo;
            ((WinSkattFormWorksheet)WinSkattMain.Instance.CreateTemplateForm(272000L, batMultNo)).MakeK4FromBAT();
            // An import that started on mult 1 refreshes the active form in place; otherwise form
            // 225, mult 1 is shown.
            if (multNo == 1L)
            {
                WinSkattMain.Instance.ActiveForm.PreProcessForm();
                WinSkattMain.Instance.ActiveForm.UpdateCtrls();
            }
            else
            {
                WinSkattMain.Instance.ShowForm(225L, 1L);
            }
            WinSkattMain.Instance.ShowDeleteWarningK4 = true;
        }

        public void Vardepapper_Show_Initialize_Menu(object sender, RoutedEventArgs e)
        {
            // Syncs the menu items with stored state each time this handler runs. Check boxes
            // reflect the column widths in WinSkattAppData, and radio buttons reflect the
            // "rbHamtaVardenFranBilaga" entries.
            RibbonMenu menu = (sender as RibbonPopupButton).PopupContent as RibbonMenu;
            // The column names must match both the check box Tags and the case labels below,
            // because the position found from a Tag indexes back into this list.
            List<string> columns = new List<string>();
            columns.Add("Beteckning");
            columns.Add("Aktuellt antal");
            columns.Add("Anskaffningspris");
            columns.Add("Marknadsvärde");
            columns.Add("Kursdatum");
            columns.Add("Förändring (kr)");
            columns.Add("Förändring (%)");
            columns.Add("Snitt ansk.");
            long formNo = WinSkattMain.Instance.ActiveForm.FormNo;
            long multNo = WinSkattMain.Instance.ActiveForm.MultNo;
            // Items that are neither CheckBox nor RadioButton are skipped.
            for (int i = 0; i < menu.Items.Count; i++)
            {
                CheckBox checkBox = menu.Items[i] as CheckBox;
                RadioButton radioButton = menu.Items[i] as RadioButton;
                if (checkBox != null)
                {
                    int position = WinSkattForm.GetColumnPosition(columns, checkBox.Tag.ToString());
                    WinSkattAppData appData = (WinSkattAppData)WinSkattMain.Instance.AppData;
                    double width = 0d;
                    switch (columns[position])
                    {
                        case "Beteckning":
                            width = appData.Beteckning;
                            break;
                        case "Aktuellt antal":
                            width = appData.Aktuellt_Antal;
                            break;
                        case "Anskaffningspris":
                            width = appData.Anskaffningspris;
                            break;
                        case "Marknadsvärde":
                            width = appData.Marknadsvarde;
                            break;
                        case "Kursdatum":
                            width = appData.Kursdatum;
                            break;
                        case "Förändring (kr)":
                            width = appData.Forandring_Kr;
                            break;
                        case "Förändring (%)":
                            width = appData.Forandring_Procent;
                            break;
                        case "Snitt ansk.":
                            width = appData.Genomsnitt_Ansk;
                            break;
                    }
                    // A stored width above 0 means the column is visible.
                    // Vardepapper_UpdateColumnVisiblity writes 0 when a column is hidden, so the
                    // two handlers agree on this rule.
                    checkBox.IsChecked = width > 0d;
                }
                else if (radioButton != null)
                {
                    // The radio button's Tag is parsed as a long item number and used as the key
                    // for the stored status.
                    radioButton.IsChecked = WinSkattMain.Instance.AppData.GetContextPopupButtonStatus(formNo, multNo, "rbHamtaVardenFranBilaga", long.Parse(radioButton.Tag.ToString()));
                }
            }
            columns.Clear();
        }

        public void VardepapperResetColumns_ButtonClicked(object sender, RoutedEventArgs e)
        {
            // Column settings are reset first, and the portfolio form then applies the resulting
            // visibility.
            WinSkattMain.Instance.ResetColumns();
            P_AKTUELLPORTFOLJ_1_Init.GetActiveForm().UpdateColumnVisibility();
        }

        public void K4DatumButtonLoaded(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            // Reads the form and mult from WinSkattMain.Instance itself, while K4DatumClicked
            // reads them from ActiveForm.
            long formNo = WinSkattMain.Instance.FormNo;
            long multNo = WinSkattMain.Instance.MultNo;
            // The label offers the opposite of the current state. With no "rbK4Datum" entry it
            // offers hiding; with the entry it offers showing. K4DatumClicked sets the same pairs
            // of texts, so the two stay consistent.
            if (!WinSkattMain.Instance.AppData.GetContextButtonStatus(formNo, multNo, "rbK4Datum"))
            {
                button.Label = "Dölj datumruta";
                button.ToolTip = "Om du väljer detta alternativ så sker ej hämtning från blankett 2198";
                return;
            }
            button.Label = "Visa datumruta";
            button.ToolTip = "Möjliggör hämtning från blankett 2198";
        }

        public void K4DatumClicked(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            long formNo = WinSkattMain.Instance.ActiveForm.FormNo;
            long multNo = WinSkattMain.Instance.ActiveForm.MultNo;
            // Toggles the setting. A missing entry is added as true and the label switches to the
            // show text; an existing entry is removed and the label switches back to the hide
            // text.
            if (!WinSkattMain.Instance.AppData.GetContextButtonStatus(formNo, multNo, "rbK4Datum"))
            {
                WinSkattMain.Instance.AppData.AddContextButtonStatus = new object[] { formNo, multNo, "rbK4Datum", true };
                button.Label = "Visa datumruta";
                button.ToolTip = "Möjliggör hämtning från blankett 2198";
                return;
            }
            WinSkattMain.Instance.AppData.RemoveContextButtonStatus(formNo, multNo, "rbK4Datum");
            button.Label = "Dölj datumruta";
            button.ToolTip = "Om du väljer detta alternativ så sker ej hämtning från blankett 2198";
        }

        public void Vardepapper_UpdateColumnVisiblity(object sender, RoutedEventArgs e)
        {
            // The sender is either a column check box or a source radio button. The menu is found
            // through its Parent, which must be a RibbonMenu.
            CheckBox checkBox = sender as CheckBox;
            RadioButton radioButton = sender as RadioButton;
            RibbonMenu menu = null;
            if (checkBox != null)
            {
                menu = checkBox.Parent as RibbonMenu;
            }
            else if (radioButton != null)
            {
                menu = radioButton.Parent as RibbonMenu;
            }

            if (checkBox != null)
            {
                // Check boxes are matched by position: menu items 1 to 8 map to the eight columns
                // in the same order as the list in Vardepapper_Show_Initialize_Menu. A check box
                // at any other index changes nothing. Checking stores the column's default width,
                // for example 125 for Beteckning or 70 for Kursdatum. Unchecking stores 0, which
                // marks the column hidden.
                if ((menu.Items[1] as CheckBox) == checkBox)
                {
                    ((WinSkattAppData)WinSkattMain.Instance.AppData).Beteckning = checkBox.IsChecked.Value ? 125d : 0d;
                }
                else if ((menu.Items[2] as CheckBox) == checkBox)
                {
                    ((WinSkattAppData)WinSkattMain.Instance.AppData).Aktuellt_Antal = checkBox.IsChecked.Value ? 75d : 0d;
                }
                else if ((menu.Items[3] as CheckBox) == checkBox)
                {
                    ((WinSkattAppData)WinSkattMain.Instance.AppData).Anskaffningspris = checkBox.IsChecked.Value ? 85d : 0d;
                }
                else if ((menu.Items[4] as CheckBox) == checkBox)
                {
                    ((WinSkattAppData)WinSkattMain.Instance.AppData).Marknadsvarde = checkBox.IsChecked.Value ? 85d : 0d;
                }
                else if ((menu.Items[5] as CheckBox) == checkBox)
                {
                    ((WinSkattAppData)WinSkattMain.Instance.AppData).Kursdatum = checkBox.IsChecked.Value ? 70d : 0d;
                }
                else if ((menu.Items[6] as CheckBox) == checkBox)
                {
                    ((WinSkattAppData)WinSkattMain.Instance.AppData).Forandring_Kr = checkBox.IsChecked.Value ? 85d : 0d;
                }
                else if ((menu.Items[7] as CheckBox) == checkBox)
                {
                    ((WinSkattAppData)WinSkattMain.Instance.AppData).Forandring_Procent = checkBox.IsChecked.Value ? 80d : 0d;
                }
                else if ((menu.Items[8] as CheckBox) == checkBox)
                {
                    ((WinSkattAppData)WinSkattMain.Instance.AppData).Genomsnitt_Ansk = checkBox.IsChecked.Value ? 75d : 0d;
                }
            }
            else if (radioButton != null)
            {
                // For a radio button, the selected item's entry is added with true.
                long formNo = WinSkattMain.Instance.ActiveForm.FormNo;
                long multNo = WinSkattMain.Instance.ActiveForm.MultNo;
                long selectedNo = long.Parse(radioButton.Tag.ToString());
                WinSkattMain.Instance.AppData.AddContextPopupButtonStatus = new object[] { formNo, multNo, "rbHamtaVardenFranBilaga", selectedNo, true };
                // Then the entry of every other radio item is removed, so at most one source stays
                // selected for this form and mult.
                for (int i = 0; i < menu.Items.Count; i++)
                {
                    RadioButton item = menu.Items[i] as RadioButton;
                    if (item != null)
                    {
                        long itemNo = long.Parse(item.Tag.ToString());
                        if (itemNo != selectedNo)
                        {
                            WinSkattMain.Instance.AppData.RemoveContextPopupButtonStatus(formNo, multNo, "rbHamtaVardenFranBilaga", itemNo);
                        }
                    }
                }
            }
            // Visibility is applied and the list view is rebuilt, so the change shows right away.
            P_AKTUELLPORTFOLJ_1_Init.GetActiveForm().UpdateColumnVisibility();
            (WinSkattMain.Instance.ActiveForm as Forms.P_AKTUELLPORTFOLJ_1).InitializeVardepapperListView();
            // The popup is set open again and refocused, so the menu is left open after each
            // toggle.
            RibbonPopupButton popupButton = menu.Parent as RibbonPopupButton;
            popupButton.IsPopupOpen = true;
            popupButton.Focus();
        }

        public void SruKontrollUpdateRow(object sender, RoutedEventArgs e)
        {
            // The three SRU check handlers only delegate to the active SRU check form.
            P_SRUKONTROLL_1_Init.GetActiveForm().UseCurrentRowsSRURapport();
        }

        public void SruKontrollUpdateAll(object sender, RoutedEventArgs e)
        {
            P_SRUKONTROLL_1_Init.GetActiveForm().UseAllSRURapports();
        }

        public void SruKontrollUpdateForm(object sender, RoutedEventArgs e)
        {
            P_SRUKONTROLL_1_Init.GetActiveForm().SruKontrollUpdateForm();
        }

        public void ForetagsListaNy(object sender, RoutedEventArgs e)
        {
            // The four company list handlers only delegate to the active company list form.
            P_FORETAGSLISTA_1_Init.GetActiveForm().ForetagsListaNy();
        }

        public void ForetagsListaValj(object sender, RoutedEventArgs e)
        {
            P_FORETAGSLISTA_1_Init.GetActiveForm().ForetagsListaValj();
        }

        public void ForetagsListaRedigera(object sender, RoutedEventArgs e)
        {
            P_FORETAGSLISTA_1_Init.GetActiveForm().ForetagsListaRedigera();
        }

        public void ForetagsListaTaBort(object sender, RoutedEventArgs e)
        {
            P_FORETAGSLISTA_1_Init.GetActiveForm().ForetagsListaTaBort();
        }

        public void SruKontrollGoToForm(object sender, RoutedEventArgs e)
        {
            // A formNo of 0 means no target; the default mult is 1.
            long formNo = 0L;
            long multNo = 1L;
            // Main form 102 goes back to the form and mult stored by ShowSRU in fields 800000004
            // and 800000005. The casts unbox, so those fields must hold boxed long values. Each
            // other listed main form maps to a fixed form at mult 1, for example 214 to 194. Any
            // other main form leaves formNo at 0 and nothing is shown.
            switch (WinSkattMain.Instance.AnyForm.GetMainForm(null))
            {
                case 102L:
                    formNo = (long)WinSkattMain.Instance.AnyForm.GetField(800000004L, 1L, null);
                    multNo = (long)WinSkattMain.Instance.AnyForm.GetField(800000005L, 1L, null);
                    break;
                case 135L:
                    formNo = 136L;
                    break;
                case 182L:
                    formNo = 183L;
                    break;
                case 190L:
                    formNo = 191L;
                    break;
                case 214L:
                    formNo = 194L;
                    break;
                case 140L:
                    formNo = 141L;
                    break;
                case 217L:
                    formNo = 219L;
                    break;
            }
            if (formNo != 0L)
            {
                WinSkattMain.Instance.ShowForm(formNo, multNo);
            }
        }

        public void ShowPreviewDlg(object sender, RoutedEventArgs e)
        {
            // The report name is the button's Uid with tabs and spaces removed; for example, "K4
            // Total\t" becomes "K4Total".
            string reportName = (sender as RibbonButton).Uid;
            reportName = reportName.Replace("\t", "").Replace(" ", "");
            // When form 775 or 785 is active, the report name is replaced with a fixed name,
            // whatever the Uid says.
            if (WinSkattMain.Instance.ActiveForm != null && WinSkattMain.Instance.ActiveForm.FormNo == 775L)
            {
                reportName = "UTD2";
            }
            else if (WinSkattMain.Instance.ActiveForm != null && WinSkattMain.Instance.ActiveForm.FormNo == 785L)
            {
                reportName = "UTD2005";
            }
            PreviewDialog.Show(reportName);
        }

        public void ShowFormFaab(object sender, RoutedEventArgs e)
        {
            WinSkattMain.Instance.ShowFormFaab(sender, e);
        }

        private void FormManager_ContextButtonPressed(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            // The active page number selects which of four handler forms receives the command:
            // 1000, 1005, 1010 or 1015 map to handler forms 1 to 4. Other page numbers run no
            // command.
            long pageNo = WinSkattMain.Instance.ActiveForm.PageNo;
            if (pageNo == 1000L)
            {
                // Passes the button's Uid as the command, plus the Button that is the first child
                // of the StackPanel header of the element clicked last. That element's Header must
                // be a StackPanel whose first child is a Button.
                P_BILAGEHANTERARE_1_Init.GetActiveForm().HandleMenuItemPressed(button.Uid, (Button)((StackPanel)P_BILAGEHANTERARE_1_Init.GetActiveForm().LastClickedElement.Header).Children[0]);
            }
            else if (pageNo == 1005L)
            {
                P_BILAGEHANTERARE_2_Init.GetActiveForm().HandleMenuItemPressed(button.Uid, (Button)((StackPanel)P_BILAGEHANTERARE_2_Init.GetActiveForm().LastClickedElement.Header).Children[0]);
            }
            else if (pageNo == 1010L)
            {
                P_BILAGEHANTERARE_3_Init.GetActiveForm().HandleMenuItemPressed(button.Uid, (Button)((StackPanel)P_BILAGEHANTERARE_3_Init.GetActiveForm().LastClickedElement.Header).Children[0]);
            }
            else if (pageNo == 1015L)
            {
                P_BILAGEHANTERARE_4_Init.GetActiveForm().HandleMenuItemPressed(button.Uid, (Button)((StackPanel)P_BILAGEHANTERARE_4_Init.GetActiveForm().LastClickedElement.Header).Children[0]);
            }
            e.Handled = true;
            // Marks the document as changed for every page number, including ones that ran no
            // command.
            CoreMain.MainCore.IsDirty = true;
        }

        private void FormManager_Print_Marked(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            bool toPrinter = true;
            // Only the exact name "rbFormManager_Print_Marked_PDF" turns off printer output.
            if (button.Name == "rbFormManager_Print_Marked_PDF")
            {
                toPrinter = false;
            }
            // Dispatches by page number in the same way as FormManager_ContextButtonPressed.
            long pageNo = WinSkattMain.Instance.ActiveForm.PageNo;
            if (pageNo == 1000L)
            {
                P_BILAGEHANTERARE_1_Init.GetActiveForm().PrintMarkedForms(toPrinter);
            }
            else if (pageNo == 1005L)
            {
                P_BILAGEHANTERARE_2_Init.GetActiveForm().PrintMarkedForms(toPrinter);
            }
            else if (pageNo == 1010L)
            {
                P_BILAGEHANTERARE_3_Init.GetActiveForm().PrintMarkedForms(toPrinter);
            }
            else if (pageNo == 1015L)
            {
                P_BILAGEHANTERARE_4_Init.GetActiveForm().PrintMarkedForms(toPrinter);
            }
            e.Handled = true;
        }

        private void FormManager_Print_All(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            bool toPrinter = true;
            // Only the exact name "rbFormManager_Print_All_PDF" turns off printer output.
            if (button.Name == "rbFormManager_Print_All_PDF")
            {
                toPrinter = false;
            }
            long pageNo = WinSkattMain.Instance.ActiveForm.PageNo;
            if (pageNo == 1000L)
            {
                P_BILAGEHANTERARE_1_Init.GetActiveForm().PrintAllForms(toPrinter);
            }
            else if (pageNo == 1005L)
            {
                P_BILAGEHANTERARE_2_Init.GetActiveForm().PrintAllForms(toPrinter);
            }
            else if (pageNo == 1010L)
            {
                P_BILAGEHANTERARE_3_Init.GetActiveForm().PrintAllForms(toPrinter);
            }
            else if (pageNo == 1015L)
            {
                P_BILAGEHANTERARE_4_Init.GetActiveForm().PrintAllForms(toPrinter);
            }
            e.Handled = true;
        }

        private void FormManager_Print_Selected(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            bool toPrinter = true;
            // Only the exact name "rbFormManager_Print_Selected_PDF" turns off printer output.
            if (button.Name == "rbFormManager_Print_Selected_PDF")
            {
                toPrinter = false;
            }
            long pageNo = WinSkattMain.Instance.ActiveForm.PageNo;
            if (pageNo == 1000L)
            {
                P_BILAGEHANTERARE_1_Init.GetActiveForm().PrintSelectedForms(toPrinter);
            }
            else if (pageNo == 1005L)
            {
                P_BILAGEHANTERARE_2_Init.GetActiveForm().PrintSelectedForms(toPrinter);
            }
            else if (pageNo == 1010L)
            {
                P_BILAGEHANTERARE_3_Init.GetActiveForm().PrintSelectedForms(toPrinter);
            }
            else if (pageNo == 1015L)
            {
                P_BILAGEHANTERARE_4_Init.GetActiveForm().PrintSelectedForms(toPrinter);
            }
            e.Handled = true;
        }

        private void ContextPopupButtonGetValueFromForm(object sender, RoutedEventArgs e)
        {
            RibbonPopupButton popupButton = sender as RibbonPopupButton;
            // ContextPopupButtonGetValueFromFormItemClicked sets Uid to "Ignore" while it reopens
            // and refocuses the popup, so this handler returns early if raised then, and the
            // existing menu stays in place.
            if (popupButton.Uid == "Ignore")
            {
                return;
            }
            RibbonMenu menu = new RibbonMenu();
            long formNo = WinSkattMain.Instance.ActiveForm.FormNo;
            long multNo = WinSkattMain.Instance.ActiveForm.MultNo;
            // Items are numbered from 1 in the order returned by the active worksheet. The number
            // is stored in Tag as a boxed long and serves as the AppData key.
            long itemNo = 1L;
            string[] items = ((WinSkattFormWorksheet)WinSkattMain.Instance.ActiveForm).GetContextButtonPopupItems();
            // Tag "R" builds radio buttons, for a single choice. Any other Tag, including null,
            // builds check boxes, for several choices.
            if (popupButton.Tag != null && popupButton.Tag.ToString() == "R")
            {
                foreach (string item in items)
                {
                    RadioButton radioButton = new RadioButton();
                    radioButton.Content = item;
                    radioButton.Tag = itemNo;
                    radioButton.IsChecked = WinSkattMain.Instance.AppData.GetContextPopupButtonStatus(formNo, multNo, "rbHamtaVardenFranBilaga", itemNo);
                    radioButton.Click += ContextPopupButtonGetValueFromFormItemClicked;
                    menu.Items.Add(radioButton);
                    menu.UpdateLayout();
                    itemNo++;
                }
            }
            else
            {
                foreach (string item in items)
                {
                    CheckBox checkBox = new CheckBox();
                    checkBox.Content = item;
                    checkBox.Tag = itemNo;
                    checkBox.IsChecked = WinSkattMain.Instance.AppData.GetContextPopupButtonStatus(formNo, multNo, "rbHamtaVardenFranBilaga", itemNo);
                    checkBox.Click += ContextPopupButtonGetValueFromFormItemClicked;
                    menu.Items.Add(checkBox);
                    menu.UpdateLayout();
                    itemNo++;
                }
            }
            // The menu is rebuilt and replaces the previous popup content each time this runs
            // without the "Ignore" Uid.
            popupButton.PopupContent = menu;
        }

        private void ContextPopupButtonGetValueFromFormItemClicked(object sender, RoutedEventArgs e)
        {
            CheckBox checkBox = sender as CheckBox;
            RadioButton radioButton = sender as RadioButton;
            RibbonPopupButton popupButton;
            if (checkBox != null)
            {
                // The popup button is reached through the item's parent menu and that menu's
                // parent.
                popupButton = (checkBox.Parent as RibbonMenu).Parent as RibbonPopupButton;
            }
            else
            {
                popupButton = (radioButton.Parent as RibbonMenu).Parent as RibbonPopupButton;
            }
            long formNo = WinSkattMain.Instance.ActiveForm.FormNo;
            long multNo = WinSkattMain.Instance.ActiveForm.MultNo;
            long itemNo;
            bool keepOpen = true;
            if (checkBox != null)
            {
                // The (long) unboxing works because ContextPopupButtonGetValueFromForm stores
                // itemNo as a long in Tag.
                itemNo = (long)checkBox.Tag;
                // A check box adds or removes only its own entry, and the popup stays open so
                // further items can be toggled.
                if (checkBox.IsChecked.Value)
                {
                    WinSkattMain.Instance.AppData.AddContextPopupButtonStatus = new object[] { formNo, multNo, "rbHamtaVardenFranBilaga", itemNo, true };
                }
                else
                {
                    WinSkattMain.Instance.AppData.RemoveContextPopupButtonStatus(formNo, multNo, "rbHamtaVardenFranBilaga", itemNo);
                }
            }
            else
            {
                // A radio choice closes the popup after it is handled.
                keepOpen = false;
                itemNo = (long)radioButton.Tag;
                WinSkattMain.Instance.AppData.AddContextPopupButtonStatus = new object[] { formNo, multNo, "rbHamtaVardenFranBilaga", itemNo, true };
                RibbonMenu menu = radioButton.Parent as RibbonMenu;
                for (int i = 0; i < menu.Items.Count; i++)
                {
                    // Every item is cast to RadioButton; this holds because a menu built for Tag
                    // "R" contains only radio buttons.
                    long otherNo = (long)((RadioButton)menu.Items[i]).Tag;
                    if (otherNo != itemNo)
                    {
                        WinSkattMain.Instance.AppData.RemoveContextPopupButtonStatus(formNo, multNo, "rbHamtaVardenFranBilaga", otherNo);
                    }
                }
            }
            ((WinSkattFormWorksheet)WinSkattMain.Instance.ActiveForm).GetValueFromForm(itemNo);
            ((WinSkattFormWorksheet)WinSkattMain.Instance.ActiveForm).UpdateCtrls();
            // Uid is set to "Ignore" only while the popup is reopened and focused, so
            // ContextPopupButtonGetValueFromForm returns early in that window and does not rebuild
            // the menu under the click. It is cleared afterwards.
            popupButton.Uid = "Ignore";
            popupButton.IsPopupOpen = keepOpen;
            popupButton.Focus();
            popupButton.Uid = "";
        }

        private void Get_From_FR(object sender, RoutedEventArgs e)
        {
            // The "rbShowList" button opens the share list; every other button fetches values with
            // item 0 and refreshes the active worksheet.
            if ((sender as RibbonButton).Name == "rbShowList")
            {
                Aktielista.Open(true);
            }
            else
            {
                ((WinSkattFormWorksheet)WinSkattMain.Instance.ActiveForm).GetValueFromForm(0L);
                ((WinSkattFormWorksheet)WinSkattMain.Instance.ActiveForm).UpdateCtrls();
            }
            e.Handled = true;
        }

        private void SendTOForm(object sender, RoutedEventArgs e)
        {
            RibbonButton button = sender as RibbonButton;
            if (button == null)
            {
                return;
            }
            // The button's Tag names the target form and is forwarded as a string to the tax
            // analysis form.
            string target = button.Tag.ToString();
            P_SKATTEANALYS_1_Init.GetActiveForm().SendValuesToForm(target);
            e.Handled = true;
        }

        private void GetValuesFromHB(object sender, RoutedEventArgs e)
        {
            WinSkattMain.Instance.ActiveForm.GetValuesFromHB();
            WinSkattMain.Instance.ActiveForm.UpdateCtrls();
            e.Handled = true;
        }

        private void GetValuesFromINK2(object sender, RoutedEventArgs e)
        {
            // Here controls are refreshed before the form is reprocessed, the reverse of the order
            // in GetValuesFromNE_NEA_Click.
            WinSkattMain.Instance.ActiveForm.GetValuesFromINK2();
            WinSkattMain.Instance.ActiveForm.UpdateCtrls();
            WinSkattMain.Instance.ActiveForm.PreProcessForm();
            e.Handled = true;
        }

        private void GetValuesFromINK1(object sender, RoutedEventArgs e)
        {
            WinSkattMain.Instance.ActiveForm.GetValuesFromINK1();
            WinSkattMain.Instance.ActiveForm.UpdateCtrls();
            WinSkattMain.Instance.ActiveForm.PreProcessForm();
            e.Handled = true;
        }

        private void GetValuesFromK10(object sender, RoutedEventArgs e)
        {
            // The form is reprocessed and refreshed only when the fetch reports success.
            if (WinSkattMain.Instance.ActiveForm.GetValuesFromK10())
            {
                WinSkattMain.Instance.ActiveForm.PreProcessForm();
                WinSkattMain.Instance.ActiveForm.UpdateCtrls();
            }
            e.Handled = true;
        }

        private void GotoUTD(object sender, RoutedEventArgs e)
        {
            if (WinSkattMain.Instance.ActiveForm != null)
            {
                RibbonButton button = sender as RibbonButton;
                // For "rbGoToUTD", the company whose MultNo equals the active form's mult is
                // marked active and stored as ActiveForetagFAAB, and all others are marked
                // inactive. If none matches, ActiveForetagFAAB keeps its previous value. The FAAB
                // menu is then rebuilt for that company.
                if (button.Name == "rbGoToUTD")
                {
                    for (int i = 0; i < WinSkattMain.Instance.ForetagListFAAB.Count; i++)
                    {
                        ForetagFAAB foretag = WinSkattMain.Instance.ForetagListFAAB[i];
                        if (foretag.MultNo != WinSkattMain.Instance.ActiveForm.MultNo)
                        {
                            foretag.IsActiveftg = false;
                        }
                        else
                        {
                            foretag.IsActiveftg = true;
                            WinSkattMain.Instance.ActiveForetagFAAB = foretag;
                        }
                    }
                    WinSkatt.WinSkattMainWindow.InitFaabMenuChoices(WinSkattMain.Instance.ActiveForetagFAAB);
                }
                // This test is separate from the one above. "rbGoToUTD2005" opens form 785, and
                // any other name, including "rbGoToUTD", opens form 772, each at the active
                // company's mult.
                if (button.Name == "rbGoToUTD2005")
                {
                    WinSkattMain.Instance.ShowForm(785L, WinSkattMain.Instance.ActiveForetagFAAB.MultNo);
                }
                else
                {
                    WinSkattMain.Instance.ShowForm(772L, WinSkattMain.Instance.ActiveForetagFAAB.MultNo);
                }
            }
            // Set even when no form is active and nothing was shown.
            e.Handled = true;
        }

        private void ChangeStartYear(object sender, RoutedEventArgs e)
        {
            ((WinSkattFormWorksheet)WinSkattMain.Instance.ActiveForm).GetValueFromForm(0L);
            WinSkattMain.Instance.ActiveForm.UpdateCtrls();
            e.Handled = true;
        }

        private void SkrivUtPopupButtonPreviewClick(object sender, RoutedEventArgs e)
        {
            // Reads the printer name stored under the value "Skrivare" in the settings registry
            // key.
            string printer = WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar").Read("Skrivare");
            RibbonMenu menu = (sender as RibbonPopupButton).PopupContent as RibbonMenu;
            (menu.Items[0] as RibbonButton).Label = "Snabbutskrift till " + printer;
        }

        private void Anteckningar_Delete(object sender, RoutedEventArgs e)
        {
            // Any answer other than Yes, including Cancel, keeps the notes.
            if (QuickMessage.Show("Är du säker på att du vill ta bort anteckningarna?", "Är du säker på att du vill ta bort anteckningarna?", QuickMessage.Type.YesNoCancel, QuickMessage.Image.Question, false, "") != QuickMessage.ReturnValue.Yes)
            {
                return;
            }
            // Form 801, mult 1 is deleted, and form 1, mult 1 is then shown in its place.
            WinSkattMain.Instance.DeleteForm(801L, 1L, false, false);
            WinSkattMain.Instance.ShowForm(1L, 1L);
        }
    }
}
