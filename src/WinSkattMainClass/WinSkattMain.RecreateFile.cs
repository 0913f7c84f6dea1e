/*
 * Rolls an opened tax file forward into a new fiscal year and also handles closing the application
 * and the main window's status bar and context panel. RecreateFilePostProcessing runs the year
 * change on the instance's models, or on models passed in for a silent previous-year conversion.
 * It advances the fiscal year through CreateNewRakenskapsar, prunes and migrates forms, and clears
 * calculation-help amounts through YearConvertBerakningshjalp. It then resets status, dates and
 * municipal tax rates and ends with a period conversion. The remaining methods find context panel
 * buttons by name or label, set their visibility, and keep the zoom slider, file name text and
 * footnote separators in step.
 */
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using ActiproSoftware.Windows.Controls.Ribbon.Controls.Primitives;
using CommonWinSkattFunctions;
using CoreBotManager;
using CoreCommonTypes;
using CoreFileSerializer;
using CoreFormModel;
using CoreHelpManager;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CorePrintEngine;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using CoreWarningManager;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Data;
using System.Printing;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using WinSkatt;
using WinSkattDialogs;
using WinSkattInfo;
using System.Linq;
using WinSkattMainClass;
using System.Windows.Controls.Primitives;
using Button = ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;
using PopupButton = ActiproSoftware.Windows.Controls.Ribbon.Controls.PopupButton;
using Menu = ActiproSoftware.Windows.Controls.Ribbon.Controls.Menu;
using RibbonStackPanel = ActiproSoftware.Windows.Controls.Ribbon.Controls.StackPanel;
using StackPanel = System.Windows.Controls.StackPanel;
using Separator = System.Windows.Controls.Separator;

namespace WinSkattMainClass
{
    public partial class WinSkattMain : MainCore
    {

        #region Function details
        /// <summary>
        /// The year-change block runs only when the current file name ends in ".sk6" or silent
        /// conversion is requested, and the final period conversion runs in every case. In silent
        /// mode the passed-in models replace the instance ones, and the interactive steps are
        /// skipped: clearing the file name, rebuilding tabs, StatusInitialized, IsDirty and the
        /// date stamp.
        /// </summary>
        public void RecreateFilePostProcessing(bool prevYearSilentFileConversion = false, BasInfo basInfo = null, AppData appData = null, TableModel tablemodel = null, FormModel formModel = null)
        {
            // Read before the file name is cleared further down, because the clearing would
            // otherwise hide the extension.
            bool recreateSk6FromSie = Instance.FileName.EndsWith(".sk6");
            BasInfo tmpBasInfo = Instance.BasInfo;
            // Each argument overrides the instance value only when the silent flag is set and the
            // argument is non-null, so passing models without the flag has no effect.
            if (prevYearSilentFileConversion && basInfo != null)
            {
                tmpBasInfo = basInfo;
            }
            AppData tmpAppData = Instance.AppData;
            if (prevYearSilentFileConversion && appData != null)
            {
                tmpAppData = appData;
            }
            TableModel tmpTableModel = Instance.TableModel;
            if (prevYearSilentFileConversion && tablemodel != null)
            {
                tmpTableModel = tablemodel;

            }
            FormModel tmpFormModel = FormModel;
            if (prevYearSilentFileConversion && formModel != null)
            {
                tmpFormModel = formModel;
            }
            if (recreateSk6FromSie || prevYearSilentFileConversion)
            {
                if (!prevYearSilentFileConversion)
                {
                    Instance.FileName = "";
                }
                //Quick and dirty to remove SRU after import
                tmpTableModel.GetTable("SruKontroll").Clear();
                // Given an explicit AppData, the fiscal year is advanced on that object; otherwise
                // CreateNewRakenskapsar falls back to Instance.AppData.
                if (prevYearSilentFileConversion && appData != null)
                {
                    Instance.CreateNewRakenskapsar(tmpAppData);
                }
                else
                {
                    Instance.CreateNewRakenskapsar();
                }
                // revisorsintygIncluded records whether form 900 is present so its fields can be
                // reset after the loop. numberOfOmkostnader counts the form 249 entries found with
                // data, which decides the row they are copied into on form 614.
                bool revisorsintygIncluded = false;
                int numberOfOmkostnader = 0;
                //Remove all forms that are no longer applicable
                for (int i = 0; i < tmpFormModel.Formlist.Count; i++)
                {
                    Form form = tmpFormModel.Formlist[i] as Form;
                    if (form.FormNo == 187)
                    {
                        double ifrs = Instance.AnyForm.GetField(187005079, form.MultNo, tmpFormModel);
                        double ackAgarandel = Instance.AnyForm.GetField(187005032, form.MultNo, tmpFormModel);
                        // Form 187 is dropped when its first field equals 1 and its second is
                        // positive; the two matching fields on form 102, if that form exists, are
                        // set to 0.
                        if (ifrs == 1 && ackAgarandel > 0)
                        {
                            tmpFormModel.Formlist.RemoveAt(i);
                            i = i - 1;
                            if(tmpFormModel.GetForm(102,1) != null)
                            {
                                Instance.AnyForm.SetField(102005032, 0, 1, tmpFormModel);
                                Instance.AnyForm.SetField(102005037, 0, 1, tmpFormModel);
                            }
                  
                        }
                    }
                    // When the main form is 102, each form 240 is linked to the first form 102
                    // unless a link already exists.
                    if (form.FormNo == 240 && AnyForm.GetMainForm(tmpFormModel) == 102)
                    {
                        Form form102 = tmpFormModel.GetForm(102, 1);
                        if (!form.IsLinkedTo(form102))
                        {
                            form.AddLink(form102);
                        }
                    }
                    if (form.FormNo == 270 || form.FormNo == 272)
                    {
                        if (form.HasLink())
                        {
                            // Link has the form "number-enclosure", so "270-2" splits into form
                            // number 270 and enclosure 2, and the series is looked up from the
                            // form number. If no such enclosure exists in the model, every link is
                            // removed.
                            string[] s = form.Link.Split('-');
                            Form tmpForm = tmpFormModel.GetFormEnclNoInternal(s[1].StringToLong(), ApplicationInfo.FormInfo.GetSerie(s[0].StringToLong()), s[0].StringToLong());
                            if (tmpForm == null)
                            {
                                form.RemoveAllLinks();
                            }
                        }
                    }
                    // Every form visited is marked unfinished, including forms that are removed
                    // later in the same pass.
                    form.Finished = false;
                    if (form.FormNo == 900)
                    {
                        revisorsintygIncluded = true;
                    }
                    // Series 3 forms are removed except form 900, which is kept and reset after
                    // the loop; form 800 is removed in every case.
                    if (ApplicationInfo.FormInfo.GetSerie(form.FormNo) == 3 && form.FormNo != 900)
                    {
                        tmpFormModel.Formlist.RemoveAt(i);
                        i = i - 1;
                    }
                    else if (form.FormNo == 800)
                    {
                        tmpFormModel.Formlist.RemoveAt(i);
                        i = i - 1;
                    }

                    //The following forms are no longer available and will be removed when opening older files
                    if (form.FormNo == 591)
                    {
                        string inkAr = ((WinSkattFormWorksheet)Instance.CreateTemplateForm(form.GetFirstPageNo(), form.MultNo)).GetXField(591000020);
                        // The year text is parsed as an integer and compared with 2017 − 3 = 2014,
                        // so a value of 2013 removes the form and 2014 keeps it. An empty value
                        // keeps the form, and non-numeric text makes int.Parse throw.
                        if (inkAr != "" && (int.Parse(inkAr) < int.Parse("2017") - 3))
                        {
                            tmpFormModel.Formlist.RemoveAt(i);
                            i--;
                        }
                    }
                    // Form 249 is always removed, but when any of its four values is set, those
                    // values are first copied into the next free row of form 614, which is created
                    // when missing.
                    if (form.FormNo == 249)
                    {
                        WinSkattFormWorksheet wsForm = (WinSkattFormWorksheet)Instance.CreateTemplateForm(form.GetFirstPageNo(), form.MultNo);
                        string period = wsForm.GetXField(249000030);
                        string regnr = wsForm.GetXField(249000031);
                        double belopp = wsForm.GetField(249000043);
                        double antal = wsForm.GetField(249000042);
                        if (period != "" || regnr != "" || belopp != 0 || antal != 0)
                        {
                            Form form614 = null;
                            if (tmpFormModel.GetForm(614, 1) == null)
                            {
                                form614 = Instance.CreateForm(614, 1);
                            }
                            else
                            {
                                form614 = tmpFormModel.GetForm(614, 1);
                            }
                            WinSkattFormWorksheet ws614 = (WinSkattFormWorksheet)Instance.CreateTemplateForm(form614.GetFirstPageNo(), 1);
                            // Rows are 10 field numbers apart and only ten fit. The third entry
                            // with data (count 2) writes 614000040, 614000041, 614000042 and
                            // 614000044, while an eleventh is counted but not copied.
                            if(numberOfOmkostnader < 10)
                            {
                                ws614.SetField(614000020 + numberOfOmkostnader * 10, period);
                                ws614.SetField(614000021 + numberOfOmkostnader * 10, regnr);
                                ws614.SetField(614000022 + numberOfOmkostnader * 10, belopp);
                                ws614.SetField(614000024 + numberOfOmkostnader * 10, antal);
                            }
                            numberOfOmkostnader++;
                        }
                        tmpFormModel.Formlist.RemoveAt(i);
                        i--;
                    }
                }
                // Points BerakningshjalpObject at the chosen model's table for the duration of the
                // conversion, then resets the override to null so later calls use their default
                // table again.
                BerakningshjalpObject.OverrideDataTable(tmpTableModel.GetTable("Berakningshjalp"));
                YearConvertBerakningshjalp(tmpFormModel);
                BerakningshjalpObject.OverrideDataTable(null);
                if (!prevYearSilentFileConversion)
                {
                    RecreateTabItemsToWorksheet();
                }

                if (prevYearSilentFileConversion)
                {
                    // Silent conversion sets status "32" and leaves the start date empty, while
                    // interactive recreation sets status "0" and stamps today's date.
                    tmpAppData.Status = "32";
                    ((WinSkattAppData)tmpAppData).DatumPoborjad = String.Empty; //set empty since the pagar does not have date 
                }
                else
                {
                    tmpAppData.Status = "0";
                    ((WinSkattAppData)tmpAppData).DatumPoborjad = DateTime.Today.Date.ToShortDateString(); // Sätt datumet för när du börjar skriva ut blanketten
                }
                ((WinSkattAppData)tmpAppData).DatumFardig = String.Empty;
                ((WinSkattAppData)tmpAppData).DatumTillSKM = String.Empty;
                ((WinSkattAppData)tmpAppData).DatumUnderskriven = String.Empty;
                ((WinSkattAppData)tmpAppData).DatumHosKlient = String.Empty;
                //Rensa info i appdata & formulär//Resten av body rensas i FileConversion.cs
                //Sätt bara till IngetConverterat om deklaranten är aktiebolag
                if (((tmpBasInfo.PersonNo != "" && (GetTypeOfDeclaration(tmpBasInfo.PersonNo) != DeclarationType.P1)) || (AnyForm.GetMainForm(tmpFormModel) != 0 && AnyForm.GetMainForm(tmpFormModel)!= 102))) //(Redan tidigare konverterat?) = Nej
                {
                    // Among the deferral statuses, only ENLIGTPLAN is reset to INGET, and only
                    // under the condition above; the deferral dates below are cleared in every
                    // case.
                    if (((WinSkattAppData)tmpAppData).StatusAnstand == WinSkattAppData.AnstandStatus.ENLIGTPLAN)
                    {
                        ((WinSkattAppData)tmpAppData).StatusAnstand = WinSkattAppData.AnstandStatus.INGET;
                    }  
                }
                ((WinSkattAppData)tmpAppData).DatumAnstandEnligtPlan = String.Empty;
                ((WinSkattAppData)tmpAppData).DatumAnstandIndividuellt = String.Empty;
                ((WinSkattAppData)tmpAppData).DatumAnstandSokt = String.Empty;
                ((WinSkattAppData)tmpAppData).SRULamnad = false;
                ((WinSkattAppData)tmpAppData).DatumSRULamnad = String.Empty;
                if (!prevYearSilentFileConversion)
                {
                    StatusInitialized(null, null);
                }
                // Rates are recalculated only for files that do not use their own municipal tax.
                // The LKF code is validated first, and the search fills the KommunSkatt values
                // read below.
                if (!(((WinSkattAppData)tmpAppData).UseEgenKommunalSkatt))
                {
                    string prevCommun = ((WinSkattAppData)tmpAppData).Kommun;
                    ((WinSkattAppData)tmpAppData).LkfKod =  Instance.AnyForm.CheckValidLkfKod(((WinSkattAppData)tmpAppData).LkfKod);
                    // A failed lookup only warns, and only when the main form is 102. The rates
                    // are still computed from whatever KommunSkatt holds afterwards.
                    if (KommunSkatt.SearchDataTable(prevCommun, "", ((WinSkattAppData)tmpAppData).LkfKod,true) == false&& Instance.AnyForm.GetMainForm() == 102)
                    {
                        _ = QuickMessage.Show("LKF-kod kan inte hämtas från Basuppgifterna för inkomstår 2017 Det kan bero på att församlingen delats upp i flera. Du måste välja ny kommun och församling.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                    }
                    // The municipal part is the total rate minus the church and burial fees. For
                    // example, 32.50 - 1.00 - 0.25 = 31.25. The church fee applies only if
                    // tmpAppData, the file being converted, marks membership.
                    double kA = KommunSkatt.Skattesats.StringToDouble();
                    double chA = KommunSkatt.KyrkoAvgift.StringToDouble();
                    double bA = KommunSkatt.Begravningsavgift.StringToDouble();
                    ((WinSkattAppData)tmpAppData).KommunSkatt = kA - chA - bA;
                    ((WinSkattAppData)tmpAppData).ForsamlingsSkatt = ((WinSkattAppData)tmpAppData).MedlemISvenskaKyrkan ? chA : 0;
                    ((WinSkattAppData)tmpAppData).BegravningsSkatt = bA;
                    ((WinSkattAppData)tmpAppData).Forsamling = KommunSkatt.Forsamling;
                }
                // Form 900 survived the series 3 pruning. Four of its text fields are cleared, and
                // its field 900000031 is set to 1 when the year of death equals 2017.
                if (revisorsintygIncluded)
                {
                    Form form = tmpFormModel.GetForm(900, 1);
                    Field fieldHandelser = form.GetPage(900000).GetField(900000031);
                    if (tmpBasInfo.DodsAr == Double.Parse("2017"))
                    {
                        form.GetPage(900000).GetField(900000031).GetCurrent().Value = 1;
                    }
                    form.GetPage(900000).GetField(900000112).GetCurrent().Text = String.Empty;
                    form.GetPage(900000).GetField(900000110).GetCurrent().Text = String.Empty;
                    form.GetPage(900000).GetField(900000185).GetCurrent().Text = String.Empty;
                    form.GetPage(900000).GetField(900000113).GetCurrent().Text = String.Empty;
                }
                ((WinSkattAppData)tmpAppData).StartYearBJA = String.Empty;
                ((WinSkattAppData)tmpAppData).StartYearBR = String.Empty;
            // The file is flagged dirty only in interactive mode and only when the year-change
            // block ran.
            if (!prevYearSilentFileConversion)
            {
                IsDirty = true;
                }
            }
            // When the period lookup for the converted fiscal year gives "P4", data is converted
            // from P1 to P4; otherwise from P4 to P1. Silent mode passes its own models so the
            // conversion does not touch the instance.
            if (GetPeriod(((WinSkattAppData)tmpAppData).RakenAr,tmpBasInfo.PersonNo,true) == "P4")
            {
                if (prevYearSilentFileConversion)
                {
                    HandleConversionBetweenPeriods("P1", "P4", tmpFormModel, tmpTableModel);
                }
                else
                {
                    HandleConversionBetweenPeriods("P1", "P4");
                }
               
            }
            else
            {
                if (prevYearSilentFileConversion)
                {
                    HandleConversionBetweenPeriods("P4", "P1", tmpFormModel, tmpTableModel);
                }
                else
                {
                    HandleConversionBetweenPeriods("P4", "P1");
                }
            }
        }

        /// <summary>
        /// For each calculation-help row, columns 1 to 4 are parsed as Int64 to load the entry.
        /// Entries whose form number and multiple are no longer in the form list are removed, and
        /// the others have every amount and the sum blanked and are saved.
        /// </summary>
        private void YearConvertBerakningshjalp(FormModel formModel = null)
            {
            FormModel tmpFormModel = FormModel;
            if (formModel != null)
            {
                tmpFormModel = formModel;
            }
            DataTable berakningshjalpTable = BerakningshjalpObject.GetDataTable();
            for (int i = 0; i < berakningshjalpTable.Rows.Count; i++)
            {
                DataRow row = berakningshjalpTable.Rows[i];
                BerakningshjalpObject tmpBerakningshjalp = BerakningshjalpObject.GetBerakningshjalp(Int64.Parse(row[1].ToString()), Int64.Parse(row[2].ToString()), Int64.Parse(row[3].ToString()), Int64.Parse(row[4].ToString()), null);
                bool found = false;
                for (int i1 = 0; i1 < tmpFormModel.Formlist.Count; i1++)
                {
                    Form tmpForm = tmpFormModel.Formlist[i1] as Form;
                    if (tmpForm.FormNo == tmpBerakningshjalp.FormNo && tmpForm.MultNo == tmpBerakningshjalp.MultNo)
                    {
                        found = true;
                        break;
                    }
                }
                if (!found)
                {
                    BerakningshjalpObject.RemoveBerakningshjalp(tmpBerakningshjalp);
                    // After a removal the scan restarts at row 0, because i becomes -1 before the
                    // loop increments it. Rows already blanked are then blanked and saved again.
                    i = -1;
                }
                else
                {
                    for (int i1 = 0; i1 < tmpBerakningshjalp.BeloppRowList.Count; i1++)
                    {
                        tmpBerakningshjalp.BeloppRowList[i1].Belopp = "";
                    }
                    tmpBerakningshjalp.Summa = "";
                    BerakningshjalpObject.SaveBerakningshjalp(tmpBerakningshjalp, null);
                }
            }
        }
        /// <summary>
        /// RakenAr holds "start-end". The new start is the old end plus one day from AddXNoOfDays,
        /// and the new end is the old end with its first four characters, the year, raised by one.
        /// For example, an old end of "20171231" gives the new end "20181231".
        /// </summary>
        public void CreateNewRakenskapsar(AppData appData = null)
        {

            string newAr = "";
            string oldAr = "";
            //Ändra räkenskapsår?
            if (appData != null && appData.RakenAr != null && appData.RakenAr != "")
            {

                oldAr = appData.RakenAr.Split('-')[1];
                newAr += oldAr.AddXNoOfDays(1) + "-";
                newAr += (int.Parse(oldAr.Substring(0, 4)) + 1) + oldAr.Substring(4);

                appData.RakenAr = newAr;
            }
            else if (Instance.AppData.RakenAr != null && Instance.AppData.RakenAr != "")
            {

                oldAr = Instance.AppData.RakenAr.Split('-')[1];
                newAr += oldAr.AddXNoOfDays(1) + "-";
                newAr += (int.Parse(oldAr.Substring(0, 4)) + 1) + oldAr.Substring(4);

                Instance.AppData.RakenAr = newAr;
            }

        }

        /// <summary>
        /// Shuts down in this order: delete temp files, trim tables, save settings, disconnect the
        /// print driver if one is connected, close preview dialogs and detach the power-mode
        /// handler.
        /// </summary>
        public void Quit()
        {
            DeleteTempFolder();
            TableModel.TrimAllTables();
            SaveAppSettings();
            if (PrintHelper.PrintDriverInterface != null)
            {
                PrintHelper.DriverDisconnect();
            }
            CloseAllDialogs();
            SystemEvents.PowerModeChanged -= MainWindow.SystemEvents_PowerModeChanged;
        }

        public void CloseAllDialogs()
        {
            PreviewDialog tmpPrevDialog;
            // The increment "i++, i--" leaves i at 0, so each pass takes the first remaining
            // dialog, removes it from the list and closes it, until the list is empty. Null
            // entries are removed without a Close call.
            for (var i = 0; i < Instance.PreviewDlgList.Count; i++, i--)
            {
                tmpPrevDialog = Instance.PreviewDlgList[i];
                Instance.PreviewDlgList.RemoveAt(i);
                if (tmpPrevDialog != null) tmpPrevDialog.Close();
            }
        }

        public override void ShowScaleSlider(bool show)
        {
            // Each of the nine controls is looked up by name on the first call and cached in its
            // field, so later calls skip FindName.
            if (tmpTextBlockCompanyNameRakenAr == null)
                tmpTextBlockCompanyNameRakenAr = MainWindow.FindName("companyNameAndRakenArText") as TextBlock;
            if (tmpStatusBarItemDatabase == null)
                tmpStatusBarItemDatabase = MainWindow.FindName("sbiDatabase") as System.Windows.Controls.Primitives.StatusBarItem;
            if (tmpStatusBarItem == null)
                tmpStatusBarItem = MainWindow.FindName("sbiZoom") as System.Windows.Controls.Primitives.StatusBarItem;
            if (tmpScaleSliderForm == null)
                tmpScaleSliderForm = MainWindow.FindName("scaleSliderForm") as System.Windows.Controls.Slider;
            if (tmpWorksheetAppearancePopupButton == null)
                tmpWorksheetAppearancePopupButton = MainWindow.FindName("rpbWorksheetAppearancePopupButton") as PopupButton;
            if (tmpScaleSliderFormZoomInButton == null)
                tmpScaleSliderFormZoomInButton = MainWindow.FindName("scaleSliderFormZoomInButton") as RepeatButton;
            if (tmpScaleSliderFormZoomOutButton == null)
                tmpScaleSliderFormZoomOutButton = MainWindow.FindName("scaleSliderFormZoomOutButton") as RepeatButton;
            if (tmpScaleSliderInfoText == null)
                tmpScaleSliderInfoText = MainWindow.FindName("tbScaleSliderInfoText") as TextBlock;
            if (tmpScaleSliderPercentText == null)
                tmpScaleSliderPercentText = MainWindow.FindName("tbScaleSliderPercentText") as TextBlock;
            if (show)
            {
                tmpScaleSliderForm.Visibility = Visibility.Visible;
                // With no active form, the appearance button keeps whatever visibility it had
                // before; page 1000 hides it.
                if (ActiveForm != null)
                {
                    if (ActiveForm.PageNo != 1000) // Ej Signeringsidan
                    {
                        tmpWorksheetAppearancePopupButton.Visibility = Visibility.Visible;
                    }
                    else
                    {
                        tmpWorksheetAppearancePopupButton.Visibility = Visibility.Collapsed;
                    }
                }
                tmpScaleSliderFormZoomInButton.Visibility = Visibility.Visible;
                tmpScaleSliderFormZoomOutButton.Visibility = Visibility.Visible;
                tmpScaleSliderInfoText.Visibility = Visibility.Visible;
                tmpScaleSliderPercentText.Visibility = Visibility.Visible;
                tmpStatusBarItem.Visibility = Visibility.Visible;
                tmpStatusBarItemDatabase.Visibility = Visibility.Visible;
                tmpTextBlockCompanyNameRakenAr.Visibility = Visibility.Visible;
                // Refreshes the name and file texts and the footnote separators, which happens
                // only when the slider is shown.
                UpdateFootNoteText();
            }
            else
            {
                tmpScaleSliderForm.Visibility = Visibility.Collapsed;
                tmpWorksheetAppearancePopupButton.Visibility = Visibility.Collapsed;
                tmpScaleSliderFormZoomInButton.Visibility = Visibility.Collapsed;
                tmpScaleSliderFormZoomOutButton.Visibility = Visibility.Collapsed;
                tmpScaleSliderInfoText.Visibility = Visibility.Collapsed;
                tmpScaleSliderPercentText.Visibility = Visibility.Collapsed;
                tmpStatusBarItem.Visibility = Visibility.Collapsed;
                tmpStatusBarItemDatabase.Visibility = Visibility.Collapsed;
                tmpTextBlockCompanyNameRakenAr.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// The start page is shown unless the settings guide has turned it off ("openinternetpage" "0").
        /// </summary>
        public override bool ShowInternetPage()
        {
            // Any value other than "0", an empty one included, leaves the start page enabled.
            return GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar").Read("openinternetpage") != "0";
        }

        /// <summary>
        /// Rebuilds the name and fiscal year text, then joins it with the status output and strips
        /// spaces, tabs and carriage returns. The FootNoteSeparator controls are shown only if some
        /// text remains, so a blank name and year (just a tab) alone would collapse them.
        /// </summary>
        public void UpdateFootNoteText()
        {
            UpdateCompanyNameAndRakenArText();
            string temp = "";
            temp += MainWindow.companyNameAndRakenArText.Text;
            temp += MainWindow.SB_Output.Text;
            temp = temp.Replace(" ", "");
            temp = temp.Replace("\t", "");
            temp = temp.Replace("\r", "");
            List<Separator> tmpList = new List<Separator>();
            int i = 0;
            Separator tmpSep;
            // Separators are found by consecutive names FootNoteSeparator0, FootNoteSeparator1 and
            // so on, and the first missing number ends the search.
            while ((tmpSep = MainWindow.FindName("FootNoteSeparator" + i) as Separator) != null)
            {
                tmpList.Add(tmpSep);
                i++;
            }
            Visibility tmpVis = Visibility.Visible;
            if (temp != "")
            {
                tmpVis = Visibility.Visible;
            }
            else
            {
                tmpVis = Visibility.Collapsed;
            }
            for (int j = 0; j < tmpList.Count; j++)
            {
                tmpList[j].Visibility = tmpVis;
            }
            tmpList.Clear();
        }

        public void UpdateCompanyNameAndRakenArText()
        {
            // The tab separates the name from the fiscal year; UpdateFootNoteText strips it again
            // when it tests for emptiness.
            MainWindow.companyNameAndRakenArText.Text = BasInfo.Name + "\t" + AppData.RakenAr;
            TextBlock temp = MainWindow.FindName("TBFileName") as TextBlock;
            temp.Text = FileName;
            MainCore.UpdateFootNoteTextVisibility(temp);
        }

        /// <summary>
        /// Sets the visibility of one named button on the context panel.
        /// </summary>
        public void UpdateContextPanelButtonVisibility(string control, bool show)
        {
            UpdateContextPanelButtonsVisibility(new[] { control }, new[] { show });
        }

        /// <summary>
        /// controls and show are parallel arrays, with show[k] applied to controls[k]. Only the
        /// exact types Button and PopupButton are matched, at the top level of each WrapPanel and
        /// inside a PopupButton's Menu, and every child of the panel is cast to WrapPanel.
        /// </summary>
        public void UpdateContextPanelButtonsVisibility(string[] controls, bool[] show)
        {
            RibbonStackPanel rspContextPanel = MainWindow.FindName("rspContextPanel") as RibbonStackPanel;
            int count = rspContextPanel.Children.Count;
            int nrOfControls = controls.Length;
            int counter = 0;
            bool breakloop = false;
            for (int i1 = 0; i1 < count && !breakloop; i1++)
            {
                WrapPanel wp = rspContextPanel.Children[i1] as WrapPanel;
                for (int j1 = wp.Children.Count, j = 0; j < j1 && !breakloop; j++)
                {
                    object o = wp.Children[j];
                    if (o.GetType() == (typeof(Button)))
                    {
                        Button button = o as Button;
                        // An unnamed button ends the name loop after comparing with the first
                        // entry only.
                        for (int k = 0; k < nrOfControls; k++)
                        {
                            if (button.Name == controls[k].ToString())
                            {
                                if (show[k] == true)
                                {
                                    button.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    button.Visibility = Visibility.Collapsed;
                                }
                                counter = counter + 1;
                                break;
                            }
                            if (button.Name.Length == 0)
                            {
                                break;
                            }
                        }
                    }
                    else if (o.GetType() == (typeof(PopupButton)))
                    {
                        PopupButton popupButton = o as PopupButton;
                        if (popupButton.PopupContent != null)
                        {
                            if (popupButton.PopupContent.GetType() == typeof(Menu))
                            {
                                Menu menu = popupButton.PopupContent as Menu;
                                for (int i = 0; i < menu.Items.Count; i++)
                                {
                                    if (menu.Items[i].GetType() == typeof(Button))
                                    {
                                        Button button = menu.Items[i] as Button;
                                        for (int k = 0; k < nrOfControls; k++)
                                        {
                                            if (button.Name == controls[k].ToString())
                                            {
                                                if (show[k] == true)
                                                {
                                                    button.Visibility = Visibility.Visible;
                                                }
                                                else
                                                {
                                                    button.Visibility = Visibility.Collapsed;
                                                }
                                                counter = counter + 1;
                                                break;
                                            }
                                            if (button.Name.Length == 0)
                                            {
                                                break;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        for (int k = 0; k < nrOfControls; k++)
                        {
                            if (popupButton.Name == controls[k].ToString())
                            {
                                if (show[k] == true)
                                {
                                    popupButton.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    popupButton.Visibility = Visibility.Collapsed;
                                }
                                counter = counter + 1;
                                break;
                            }
                            if (popupButton.Name.Length == 0)
                            {
                                break;
                            }
                        }
                    }
                    // counter counts matches rather than distinct names, and the whole search
                    // stops once it reaches the number of names given. A name found both in a menu
                    // and at top level therefore counts twice.
                    if (counter == nrOfControls)
                    {
                        breakloop = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the first Button or PopupButton whose Label matches, either directly in a
        /// WrapPanel or one level inside a StackPanel, or null if none matches.
        /// </summary>
        public object GetContextPanelItemFromLabel(string label, bool mustBeVisible = true)
        {
            RibbonStackPanel rspContextPanel = MainWindow.FindName("rspContextPanel") as RibbonStackPanel;
            foreach (object i in rspContextPanel.Children)
            {
                WrapPanel wp = i as WrapPanel;
                foreach (object j in wp.Children)
                {
                    // With mustBeVisible, only the WrapPanel child itself must be visible; buttons
                    // inside a visible StackPanel are matched whatever their own visibility.
                    if (mustBeVisible == false || (j is UIElement && ((UIElement)j).Visibility == Visibility.Visible))
                    {
                        if (j.GetType() == (typeof(StackPanel)))
                        {
                            foreach (object k in (j as StackPanel).Children)
                            {
                                if (k.GetType() == typeof(Button))
                                {
                                    if ((k as Button).Label != label) continue;
                                    return k;
                                }
                                else if (k.GetType() == typeof(PopupButton))
                                {
                                    if ((k as PopupButton).Label != label) continue;
                                    return k;
                                }
                            }
                        }
                        else if (j.GetType() == (typeof(Button)))
                        {
                            if ((j as Button).Label != label) continue;
                            return j;
                        }
                        else if (j.GetType() == (typeof(PopupButton)))
                        {
                            if ((j as PopupButton).Label != label) continue;
                            return j;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a Button or PopupButton by Name, with no visibility check. A name ending in "..."
        /// also matches by prefix, so "btnExport..." finds "btnExportAll". Names shorter than three
        /// characters make the Substring call throw.
        /// </summary>
        public object GetContextPanelItem(string name)
        {
            string production = "";
            if (name.Substring(name.Length - 3) == "...")
            {
                production = name.Substring(0, name.Length - 3);
            }
            RibbonStackPanel rspContextPanel = MainWindow.FindName("rspContextPanel") as RibbonStackPanel;
            foreach (object i in rspContextPanel.Children)
            {
                WrapPanel wp = i as WrapPanel;
                foreach (object j in wp.Children)
                {
                    if (j.GetType() == (typeof(StackPanel)))
                    {
                        foreach (object k in (j as StackPanel).Children)
                        {
                            if (k.GetType() == typeof(Button))
                            {
                                Button tmpButton = k as Button;
                                if (tmpButton.Name != name && (production == "" || tmpButton.Name.Length < production.Length ||
                                    tmpButton.Name.Substring(0, production.Length) != production)) continue;
                                return k;
                            }
                            else if (k.GetType() == typeof(PopupButton))
                            {
                                PopupButton tmpButton = k as PopupButton;
                                if (tmpButton.Name == name || (production != "" && tmpButton.Name.Length >= production.Length &&
                                    tmpButton.Name.Substring(0, production.Length) == production))
                                    return k;
                            }
                        }
                    }
                    else if (j.GetType() == (typeof(Button)))
                    {
                        Button tmpButton = j as Button;
                        if (tmpButton.Name != name && (production == "" || tmpButton.Name.Length < production.Length ||
                            tmpButton.Name.Substring(0, production.Length) != production)) continue;
                        return j;
                    }
                    else if (j.GetType() == (typeof(PopupButton)))
                    {
                        PopupButton tmpButton = j as PopupButton;
                        if (tmpButton.Name == name || (production != "" && tmpButton.Name.Length >= production.Length &&
                            tmpButton.Name.Substring(0, production.Length) == production))
                            return j;
                    }
                }
            }
            return null;
        }
        #endregion
    }

}
