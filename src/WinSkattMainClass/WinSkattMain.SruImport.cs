/*
 * Imports account balances and SRU data into the open declaration, and copies chosen forms from
 * another declaration file. SIE account balances are summed into paired opening and closing fields
 * by account range, with the 2xxx ranges sign-flipped. Non-zero balances on the listed unmatched
 * accounts are queued in _checkSIE. SRU import finds the file and parses it into a SieImport
 * holder, then writes each control value onto its form, creating missing forms first and filling
 * slots on a few forms. It ends by converting periods when needed and recalculating every series-1
 * form. Copying from another file renumbers and relinks each chosen form before adding it, and the
 * FAAB helpers append preset rows to the active company's tables.
 */
using System.Windows.Shell;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CoreTableModel;
using CoreSharedResources.Dialogs;
using CoreHelpManager;
using CoreFormModel;
using CoreFormMode;
using CoreFileSerializer;
using CoreWarningManager;
using CommonWinSkattFunctions;
using System.Resources;
using CoreSharedResources.Dialogs;
using CoreUtilities;
using CoreCloudManager;
using CorePrintEngine;
using CoreImportExport.SIE;
using WinSkattDialogs;
using System.Windows.Interop;
using System.Windows;
using CoreBotManager;
using CoreEventManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using ActiproSoftware.Windows.Themes;
using System.Windows.Media.Imaging;
using System.IO;


namespace WinSkattMainClass
{

    /// <summary>
    /// Klass som redigerar deklarationer.
    /// </summary>
    public partial class WinSkattMain : MainCore
    {
        /// <summary>
        /// Mappar kontonumrena till resp. EUBAS99-konto.
        /// </summary>
        /// <param name="KontoNo"></param>
        /// <param name="UB"></param>
        /// <param name="IB"></param>
        public void ImportSieToBN6EUBAS99(long KontoNo, string KontoName, double UB, double IB)
        {
            // Each range test excludes both ends, so this group covers 1900 through 1919. The
            // ranges below do not overlap, so at most one group takes an account, and its early
            // return skips the report check at the end. Example: account 1910 with IB 200 and UB
            // 350 adds 200 to the opening sum and 350 to the closing sum.
            if (KontoNo > 1899 && KontoNo < 1920)
            {
                EU99IBkonto1900_1919 = EU99IBkonto1900_1919 + IB;
                EU99UBkonto1900_1919 = EU99UBkonto1900_1919 + UB;
                return;
            }
            // 1920 up to 1969 is a separate group from 1900–1919. Accounts 1970–1972 match no
            // group, so they are reported in the list at the end.
            if (KontoNo > 1919 && KontoNo < 1970)
            {
                EU99IBkonto1920_1969 = EU99IBkonto1920_1969 + IB;
                EU99UBkonto1920_1969 = EU99UBkonto1920_1969 + UB;
                return;
            }
            if (KontoNo > 1499 && KontoNo < 1600)
            {
                EU99IBkonto1500_1599 = EU99IBkonto1500_1599 + IB;
                EU99UBkonto1500_1599 = EU99UBkonto1500_1599 + UB;
                return;
            }
            if (KontoNo > 1699 && KontoNo < 1800)
            {
                EU99IBkonto1700_1799 = EU99IBkonto1700_1799 + IB;
                EU99UBkonto1700_1799 = EU99UBkonto1700_1799 + UB;
                return;
            }
            // Two separate ranges share one pair of sums; 1650–1659, between them, has its own
            // group below.
            if (((KontoNo > 1599 && KontoNo < 1650) || (KontoNo > 1659 && KontoNo < 1690)))
            {
                EU99IBkonto1600_1649__1660_1689 = EU99IBkonto1600_1649__1660_1689 + IB;
                EU99UBkonto1600_1649__1660_1689 = EU99UBkonto1600_1649__1660_1689 + UB;
                return;
            }
            if (KontoNo > 1649 && KontoNo < 1660)
            {
                EU99IBkonto1650_1659 = EU99IBkonto1650_1659 + IB;
                EU99UBkonto1650_1659 = EU99UBkonto1650_1659 + UB;
                return;
            }
            if (KontoNo > 1689 && KontoNo < 1700)
            {
                EU99IBkonto1690_1699 = EU99IBkonto1690_1699 + IB;
                EU99UBkonto1690_1699 = EU99UBkonto1690_1699 + UB;
                return;
            }
            if (KontoNo > 1399 && KontoNo < 1500)
            {
                EU99IBkonto1400_1499 = EU99IBkonto1400_1499 + IB;
                EU99UBkonto1400_1499 = EU99UBkonto1400_1499 + UB;
                return;
            }
            if (KontoNo > 1973 && KontoNo < 1980)
            {
                EU99IBkonto1974_1979 = EU99IBkonto1974_1979 + IB;
                EU99UBkonto1974_1979 = EU99UBkonto1974_1979 + UB;
                return;
            }
            // 1973 keeps its own pair of sums, apart from the 1974–1979 group above.
            if (KontoNo == 1973)
            {
                EU99IBkonto1973 = EU99IBkonto1973 + IB;
                EU99UBkonto1973 = EU99UBkonto1973 + UB;
                return;
            }
            // Three ranges of the 13xx series share one pair of sums; the gaps 1300–1309 and
            // 1360–1379 belong to no group and fall to the report list.
            if (((KontoNo > 1309 && KontoNo < 1320) || (KontoNo > 1329 && KontoNo < 1340) || (KontoNo > 1349 && KontoNo < 1360)))
            {
                EU99IBkonto1310_1319__1330_1339__1350_1359 = EU99IBkonto1310_1319__1330_1339__1350_1359 + IB;
                EU99UBkonto1310_1319__1330_1339__1350_1359 = EU99UBkonto1310_1319__1330_1339__1350_1359 + UB;
                return;
            }
            if (((KontoNo > 1319 && KontoNo < 1330) || (KontoNo > 1339 && KontoNo < 1350) || (KontoNo > 1379 && KontoNo < 1400)))
            {
                EU99IBkonto1320_1329__1340_1349__1380_1399 = EU99IBkonto1320_1329__1340_1349__1380_1399 + IB;
                EU99UBkonto1320_1329__1340_1349__1380_1399 = EU99UBkonto1320_1329__1340_1349__1380_1399 + UB;
                return;
            }
            if (KontoNo > 999 && KontoNo < 1100)
            {
                EU99IBkonto1000_1099 = EU99IBkonto1000_1099 + IB;
                EU99UBkonto1000_1099 = EU99UBkonto1000_1099 + UB;
                return;
            }
            if (KontoNo > 1199 && KontoNo < 1300)
            {
                EU99IBkonto1200_1299 = EU99IBkonto1200_1299 + IB;
                EU99UBkonto1200_1299 = EU99UBkonto1200_1299 + UB;
                return;
            }
            // From here on, 2xxx accounts are added negated, so a credit balance stored as a
            // negative amount ends up positive. Example: account 2440 with IB -1000 and UB -1500
            // raises the opening sum by 1000 and the closing sum by 1500.
            if (KontoNo > 2399 && KontoNo < 2500)
            {
                EU99IBkonto2400_2499 = EU99IBkonto2400_2499 + -IB;
                EU99UBkonto2400_2499 = EU99UBkonto2400_2499 + -UB;
                return;
            }
            if (((KontoNo > 2899 && KontoNo < 2910) || (KontoNo > 2959 && KontoNo < 3000)))
            {
                EU99IBkonto2900_2909__2960_2999 = EU99IBkonto2900_2909__2960_2999 + -IB;
                EU99UBkonto2900_2909__2960_2999 = EU99UBkonto2900_2909__2960_2999 + -UB;
                return;
            }
            if (KontoNo > 2909 && KontoNo < 2960)
            {
                EU99IBkonto2910_2959 = EU99IBkonto2910_2959 + -IB;
                EU99UBkonto2910_2959 = EU99UBkonto2910_2959 + -UB;
                return;
            }
            if (KontoNo > 2599 && KontoNo < 2660)
            {
                EU99IBkonto2600_2659 = EU99IBkonto2600_2659 + -IB;
                EU99UBkonto2600_2659 = EU99UBkonto2600_2659 + -UB;
                return;
            }
            // Three ranges share one pair of sums; 2520–2599 and 2720–2729 are outside it and
            // reach the report list.
            if (((KontoNo > 2499 && KontoNo < 2520) || (KontoNo > 2659 && KontoNo < 2700) || (KontoNo > 2729 && KontoNo < 2900)))
            {
                EU99IBkonto2500_2519__2660_2699__2730_2899 = EU99IBkonto2500_2519__2660_2699__2730_2899 + -IB;
                EU99UBkonto2500_2519__2660_2699__2730_2899 = EU99UBkonto2500_2519__2660_2699__2730_2899 + -UB;
                return;
            }
            if (KontoNo > 2699 && KontoNo < 2720)
            {
                EU99IBkonto2700_2719 = EU99IBkonto2700_2719 + -IB;
                EU99UBkonto2700_2719 = EU99UBkonto2700_2719 + -UB;
                return;
            }
            if (KontoNo > 2299 && KontoNo < 2400)
            {
                EU99IBkonto2300_2399 = EU99IBkonto2300_2399 + -IB;
                EU99UBkonto2300_2399 = EU99UBkonto2300_2399 + -UB;
                return;
            }
            if (KontoNo > 2149 && KontoNo < 2160)
            {
                EU99IBkonto2150_2159 = EU99IBkonto2150_2159 + -IB;
                EU99UBkonto2150_2159 = EU99UBkonto2150_2159 + -UB;
                return;
            }
            if (KontoNo > 2159 && KontoNo < 2180)
            {
                EU99IBkonto2160_2179 = EU99IBkonto2160_2179 + -IB;
                EU99UBkonto2160_2179 = EU99UBkonto2160_2179 + -UB;
                return;
            }
            // 2197 has its own sums. The group below stops at 2196 and skips 2185, and 2198 is in
            // neither, so 2185 and 2198 go to the report list.
            if (KontoNo == 2197)
            {
                EU99IBkonto2197 = EU99IBkonto2197 + -IB;
                EU99UBkonto2197 = EU99UBkonto2197 + -UB;
                return;
            }
            if (((KontoNo > 2179 && KontoNo < 2185) || (KontoNo > 2185 && KontoNo < 2197) || KontoNo == 2199))
            {
                EU99IBkonto2180_2196__2199 = EU99IBkonto2180_2196__2199 + -IB;
                EU99UBkonto2180_2196__2199 = EU99UBkonto2180_2196__2199 + -UB;
                return;
            }
            // These accounts are reported rather than summed. The bounds are inclusive, so edge
            // values such as 999, 1100, 1199, 1300, 1800, 2100 and 2200 are reported as well.
            if ((((KontoNo > 0 && KontoNo <= 999) || (KontoNo >= 1100 && KontoNo <= 1199) || (KontoNo >= 1300 && KontoNo <= 1309) || (KontoNo >= 1360 && KontoNo <= 1379) || (KontoNo >= 1800 && KontoNo <= 1899) || (KontoNo >= 1970 && KontoNo <= 1999) || (KontoNo >= 2100 && KontoNo <= 2149) || KontoNo == 2198 || (KontoNo >= 2200 && KontoNo <= 2299) || (KontoNo >= 2520 && KontoNo <= 2599) || (KontoNo >= 2670 && KontoNo <= 2699) || (KontoNo >= 2720 && KontoNo <= 2729) || KontoNo == 2185)))
            {
                // Only a non-zero balance is reported. Accounts outside both the groups and this
                // list, such as 2000–2099 or 3000 and above, are dropped with nothing recorded.
                if (IB != 0.0 || UB != 0.0)
                    this.WriteMsgToForm(KontoNo, KontoName, UB, IB);
            }
        }

        /// <summary>
        /// Queues one report line for an account that matched no group. The fields are joined with
        /// ¤ in the order number, name, opening, closing, although the parameters take the closing
        /// balance first; the doubles become text with current-culture formatting. Setting
        /// showCHKSIE marks that the collected list has entries.
        /// </summary>
        public void WriteMsgToForm(long KontoNo, string KontoName, double UB, double IB)
        {
            string msg = "";
            msg = KontoNo + "¤" + KontoName + "¤" + IB + "¤" + UB;
            this._checkSIE.Add(msg);
            this.showCHKSIE = true;
        }

        /// <summary>
        /// Metoden räknar om alla blanketter i serie 1.
        /// </summary>
        public void UpdateAllForms()
        {
            // Walks every form in the model but recalculates only forms in series 1. For each one,
            // a worksheet is built from the form's first page number and multiple number, and
            // pre-processing runs before summing.
            for (int i = 0; i < WinSkattMain.Instance.FormModel.Formlist.Count; i++)
            {
                Form f = WinSkattMain.Instance.FormModel.Formlist[i] as Form;
                if (f.SerieNo == 1)
                {
                    WinSkattFormWorksheet wsf = (WinSkattFormWorksheet)WinSkattMain.Instance.CreateTemplateForm(f.GetFirstPageNo(), f.MultNo);
                    wsf.FarPreProcessForm();
                    wsf.FarSumAll();
                }
            }
        }

        /// <summary>
        /// Importerar blankett/er från annan deklaration
        /// </summary>
        /// <param name="e"></param>
        public void ImportFranAnnanDeklaration(RoutedEventArgs e)
        {
            // Sets up the file guide before it runs: icon, the main window's current theme, the
            // registry keys handed to it for folder and settings, and the extension of the files
            // it lists.
            WinSkatt.Guides.ImportFranFil.GuideImportFranFil importFranFil = new WinSkatt.Guides.ImportFranFil.GuideImportFranFil();
            importFranFil.Icon = new BitmapImage(new Uri(@"pack://application:,,,/FenraRex.ico"));

            ActiproSoftware.Windows.Themes.ThemeManager.SetTheme(importFranFil, WinSkattMain.Instance.MainWindow._selectedTheme);
            importFranFil.regKeyInne = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
            importFranFil.regKeySettings = "Software\\" + "BL" + "\\" + "BL Skatt" + "\\" + "BL Skatt besk 2017" + "\\" + "installningar";

            importFranFil.extensionInne = ".sk7";
            // InitGuide runs the guide; afterwards openPath and the list's selected items show
            // what the user picked.
            importFranFil.InitGuide(e);
            // Nothing is imported unless a path was chosen and at least one form is selected.
            if (importFranFil.openPath != "" && importFranFil.FileListViewBlanketter.SelectedItems != null && importFranFil.FileListViewBlanketter.SelectedItems.Count != 0)
            {
                List<object> objectList = new List<object>();
                bool connected = WinSkatt.WinSkattCloudManager.Instance.IsConnected();
                if (connected)
                {
                    // When connected, the load list comes from the cloud and the local ImportFile
                    // call is skipped. If the cloud returns null, objectList stays null and
                    // nothing is imported.
                    objectList = WinSkatt.WinSkattCloudManager.Instance.GetLoadListFromCloud(importFranFil.openPath, ".sk7", true);
                    if (objectList != null)
                        objectList = WinSkattMain.Instance.GetLoadList(objectList, false);
                }
                // When connected, success means the cloud list is non-null; otherwise ImportFile
                // fills objectList through ref and its return value decides. The loaded form model
                // is read from position 1 of that list.
                if ((connected == true ? objectList != null : this.ImportFile(importFranFil.openPath, ref objectList) == true))
                {
                    FormModel formModel = objectList[1] as FormModel;
                    for (int i = 0; i < importFranFil.FileListViewBlanketter.SelectedItems.Count; i++)
                    {
                        WinSkatt.Guides.ImportFranFil.Blankett blankett = importFranFil.FileListViewBlanketter.SelectedItems[i] as WinSkatt.Guides.ImportFranFil.Blankett;
                        // A form may be imported only if its internal name, "P_" plus the visual
                        // name of its worksheet, appears in ListBilagorInMenues; any other form
                        // gets the error message at the end of the loop body.
                        string internName = "P_" + ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(blankett.formNo));
                        if (WinSkattMain.Instance.ListBilagorInMenues.Contains(internName))
                        {
                            Form f = formModel.GetForm(blankett.formNo, blankett.multNo);
                            if (ApplicationInfo.FormInfo.IsMultiple(blankett.formNo) == true)
                            {
                                // Om blanketten finns multipel - bestäm att den nya blanketten skall vara sist
                                f.MultNo = WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(blankett.formNo) + 1;
                            }
                            else
                            {
                                // Har vi redan med en huvudblankett?
                                if (this.AnyForm.GetMainForm(null) != 0 && ApplicationInfo.FormInfo.IsMainForm(blankett.formNo))
                                {
                                    // A main form is refused when the declaration already has one,
                                    // and the loop moves on to the next selection.
                                    QuickMessage.Show("Huvudblankett finns redan i deklarationen, import kan ej göras av huvudblankett " + blankett.BlankettNamn, "", QuickMessage.Type.OK, QuickMessage.Image.WARNING);
                                    continue;
                                }
                                // The existence check and deletion below use the form number
                                // mapped to the current period: P4 maps to the P4 number, and any
                                // other period maps to the P1 number.
                                long formNoOrg = blankett.formNo;
                                if (WinSkattMain.Instance.Period == "P4")
                                {
                                    formNoOrg = ApplicationInfo.FormInfo.GetPeriodFormNo(formNoOrg, "P4");
                                }
                                else
                                {
                                    formNoOrg = ApplicationInfo.FormInfo.GetPeriodFormNo(formNoOrg, "P1");
                                }
                                // Har vi redan med denna blankett?
                                if (this.AnyForm.FormExist(formNoOrg, blankett.multNo))
                                {
                                    // If the user declines, the existing form stays and the
                                    // imported copy is skipped.
                                    if (QuickMessage.Show("Blankett " + blankett.blankettNamn + " finns redan vill du ersätta den befintliga blanketten i BL Skatt?", "", QuickMessage.Type.YES_NO, QuickMessage.Image.QUESTION, true, "NEJ") == QuickMessage.ReturnValue.YES)
                                    {
                                        // The old form is removed from the model and from its
                                        // worksheet tab before the imported copy is added.
                                        this.DeleteForm(formNoOrg, blankett.multNo);
                                        this.DeleteTabItemToWorksheet(formNoOrg, blankett.multNo);
                                    }
                                    else
                                    {
                                        continue;
                                    }
                                }
                            }
                            // The imported form gets the next internal enclosure number in its
                            // series, for example 5 when the highest in that series is 4, and an
                            // external number of -1. Its links from the source file are cleared
                            // and replaced by at most one link to its father form here.
                            long EKIntern = WinSkattMain.Instance.FormModel.GetLastEnclNoInternal(f.SerieNo) + 1;
                            long EKExtern = -1;
                            f.EnclNoInternal = EKIntern;
                            f.EnclNoExternal = EKExtern;
                            f.RemoveAllLinks();
                            long mainform = this.AnyForm.GetMainForm(null);
                            long refFormNo = blankett.formNo;

                            // GetFatherFormNo rewrites refFormNo through ref, relative to the
                            // current main form, and the first multiple of that form becomes the
                            // father. When the father is found, the link is its form number and
                            // internal enclosure number joined by a dash, for example form 10 with
                            // enclosure 1 gives "10-1".
                            ApplicationInfo.FormInfo.GetFatherFormNo(ref refFormNo, mainform);
                            long mult = base.FormModel.GetFirstMultNo(refFormNo);
                            Form fatherform = base.FormModel.GetForm(refFormNo, mult);
                            if (fatherform != null)
                            {
                                f.Link = fatherform.FormNo.ToString() + "-" + fatherform.EnclNoInternal.ToString();
                            }
                            // Marks the file as changed, then adds the form to the model before
                            // creating its GUI under the form's own multiple number.
                            MainCore.IsInFile = true;
                            this.IsDirty = true;
                            WinSkattMain.Instance.FormModel.Formlist.Add(f);
                            WinSkattMain.Instance.CreateGUIForm(blankett.formNo, 0L, 0L, f.MultNo, -1);
                            continue;
                        }
                        QuickMessage.Show("Blankett " + blankett.BlankettNamn + " är inte tillåten.", "Fel", QuickMessage.Type.OK, QuickMessage.Image.ERROR);
                    }
                    // After all selections, period data is converted into P4 when the current
                    // period is P4, and otherwise from P4 into the current period.
                    if (WinSkattMain.Instance.Period == "P4")
                        HandleConversionBetweenPeriods("P1", "P4");
                    else
                        HandleConversionBetweenPeriods("P4", WinSkattMain.Instance.Period);
                }
            }
        }

        /// <summary>
        /// Statusrapport för valda deklarationsfiler
        /// </summary>
        /// <param name="e"></param>
        public void StatusDeklarationer(RoutedEventArgs e)
        {
            WinSkattDialogs.StatusDekl.Open();
        }


        #region FAAB

        /// <summary>
        /// Skapa en rad i FAAB-utdelninstabellen med armi data som skall användas som påfyllning/skapande vid byte av FAAB
        /// </summary>
        /// <param name="rowCount">radId</param>
        /// <param name="inkAr">inkomstår som skall användas</param>
        /// <param name="belopp">belopp som skall användas</param>
        private void CreateRowUtdelningFAAB(int rowCount, string inkAr, double belopp)
        {
            // Appends one row to the active company's FaabUttagenUtdelning table. The row id goes
            // in both the first and the last column, and the third column stays an empty string.
            DataTable dt = WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUttagenUtdelning");
            DataRow row = dt.NewRow();
            row[0] = rowCount;
            row[1] = inkAr;
            row[2] = "";
            row[3] = belopp;
            row[4] = rowCount;
            dt.Rows.Add(row);
        }

        /// <summary>
        /// Skapa en rad i FAAB-forändringstabellen med armi data som skall användas som påfyllning/skapande vid byte av FAAB
        /// </summary>
        /// <param name="rowCount">radId</param>
        /// <param name="inkAr">inkomstår som skall användas</param>
        /// <param name="belopp">belopp som skall användas</param>
        /// <returns>true om en rad skapades, false om inte</returns>
        private bool CreateRowAnskaffningFAAB(int rowCount, string inkAr, double belopp, int antal = 0, bool manuellt = false)
        {
            // A zero amount adds no row and returns false. The second column records the kind: a
            // positive amount is a purchase, or a manual value when manuellt is set, and a
            // negative amount gets Förs. The date column is the income-year text with 0701
            // appended.
            DataTable dt = WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabForandring");
            if (belopp != 0.0)
            {
                DataRow row = dt.NewRow();
                row[0] = rowCount;
                if (belopp > 0)
                {
                    if (manuellt)
                    {
                        row[1] = "Manuellt värde";
                    }
                    else
                    {
                        row[1] = "Köp";
                    }
                }
                else
                    row[1] = "Förs";
                row[2] = inkAr + "0701";
                row[3] = antal;
                row[4] = "";
                row[5] = belopp;
                row[6] = 0;
                row[7] = rowCount;
                dt.Rows.Add(row);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Skapa en rad i FAAB-beskattningstabellen med armi data som skall användas som påfyllning/skapande vid byte av FAAB 
        /// </summary>
        /// <param name="rowCount">radId</param>
        /// <param name="inkAr">inkomstår som skall användas</param>
        /// <param name="underlag">FAABunderlag som skall användas</param>
        /// <param name="korrigering">FAABkorrigering som skall användas</param>
        private void CreateRowBesk93(int rowCount, string inkAr, double underlag, double korrigering)
        {
            // Appends a row holding the row id, year, base and correction, with the three
            // remaining columns set to zero.
            DataTable dt = WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabBesk93");
            DataRow row = dt.NewRow();
            row[0] = rowCount;
            row[1] = inkAr;
            row[2] = underlag;
            row[3] = korrigering;
            row[4] = 0;
            row[5] = 0;
            row[6] = 0;
            dt.Rows.Add(row);
        }

        /// <summary>
        /// Skapa en rad i FAAB-beräknintstabellen med armi data som skall användas som påfyllning/skapande vid byte av FAAB
        /// </summary>
        /// <param name="inkAr">inkomstår som skall användas</param>
        /// <param name="anvandEjSchablon">Anger om schablon ej skall användas.</param>
        private void CreateRowFaabUtdelningsBerakning(string inkAr, string anvandEjSchablon)
        {
            // Appends a calculation row for the year in which every numeric column starts at zero.
            // Only column 1 (the year) and column 14 (the flag text) carry data, and column 25 is
            // an empty string. The table needs at least 28 columns, or the indexer throws.
            DataTable dt = WinSkattMain.Instance.ActiveForetagFAAB.TableModel.GetTable("FaabUtdelningsBerakning");
            DataRow row = dt.NewRow();
            row[0] = 0;
            row[1] = inkAr;
            row[2] = 0;
            row[3] = 0;
            row[4] = 0;
            row[5] = 0;
            row[6] = 0;
            row[7] = 0;
            row[8] = 0;
            row[9] = 0;
            row[10] = 0;
            row[11] = 0;
            row[12] = 0;
            row[13] = 0;
            row[14] = anvandEjSchablon;
            row[15] = 0;
            row[16] = 0;
            row[17] = 0;
            row[18] = 0;
            row[19] = 0;
            row[20] = 0;
            row[21] = 0;
            row[22] = 0;
            row[23] = 0;
            row[24] = 0;
            row[25] = "";
            row[26] = 0;
            row[27] = 0;
            dt.Rows.Add(row);
        }

        /// <summary>
        /// Sätter armi start värden i aktuellt FAAB
        /// </summary>
        /// <param name="year"></param>
        /// <param name="belopp"></param>
        /// <param name="mittAntal"></param>
        /// <param name="totaltAntal"></param>
        private void SetStartValuesFAAB(string year, double belopp, double mittAntal = 0, double totaltAntal = 0)
        {

            // The purchase date is the given year with -07-01 appended, and the cost is stored as
            // text. A zero count leaves the existing value untouched instead of writing "0".
            WinSkattMain.instance.ActiveForetagFAAB.KopDatumAktier = year + "-07-01";
            WinSkattMain.instance.ActiveForetagFAAB.Anskaffningskostnad = belopp.ToString();
            if (mittAntal != 0)
            {
                WinSkattMain.instance.ActiveForetagFAAB.KopArAntalAktier = mittAntal.ToString();
            }
            if (totaltAntal != 0)
            {
                WinSkattMain.instance.ActiveForetagFAAB.KopArAntalAktierTotalt = totaltAntal.ToString();
            }
        }

        #endregion FAAB



        #region Import av sru-fil
        /// <summary>
        /// Importerar SRU-data.
        /// </summary>
        /// <param name="e"></param>
        /// <param name="checkOrgno"></param>
        /// <returns></returns>
        public bool ImportSRU(RoutedEventArgs e, bool checkOrgno = false)
        {
            //Tar reda på  sökväg till SRUfil i registret.
            string openSruPath = GetRegistry(@"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\bibliotekSRUImport").Read("importsrupath");
            // A missing or empty saved folder falls back to a second registry key.
            if ((openSruPath == null) || (openSruPath.Length == 0))
            {
                openSruPath = base.GetRegistry(@"Software\BL\BL Skatt\BL Skatt besk 2016\basuppgifterSRU\bibliotekEtjanst").Read("bibliotekEtjanst");
            }

            // A folder that does not exist falls back to the shared documents folder and then to
            // C:\. A null path also ends at C:\, because Directory.Exists returns false for null.
            if (openSruPath != null && !Directory.Exists(openSruPath))
                openSruPath = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonDocuments);
            if (!Directory.Exists(openSruPath))
                openSruPath = @"C:\";

            // The dialog gets the main window's theme and the registry keys passed to it for its
            // folder and settings.
            WinSkattDialogs.ImportSRU importSRU = new WinSkattDialogs.ImportSRU();
            ActiproSoftware.Windows.Themes.ThemeManager.SetTheme(importSRU, WinSkattMain.Instance.MainWindow._selectedTheme);
            importSRU.regKeyInne = @"Software\BL\BL Skatt\BL Skatt besk 2017\basuppgifterSRU\bibliotekSRUImport";
            importSRU.regKeySettings = "Software\\" + "BL" + "\\" + "BL Skatt" + "\\" + "BL Skatt besk 2017" + "\\" + "installningar";
            importSRU.InitGuide(openSruPath, e, checkOrgno);

            // The import runs only when a path was chosen and oppna is set. True is returned once
            // the import has run, whatever the overload below returns; checkOrgno only reaches the
            // dialog.
            if (importSRU.openPath != "" && importSRU.oppna == true)
            {
                this.ImportSRU(importSRU.openPath, importSRU.orgNoToOpen, importSRU.nameToOpen, false);
                return true;
            }
            return false;
        }

        public bool ImportSRU(string filePath, string orgNo, string name, bool isImportBLB = false)
        {
            // Looks for blanketter.sru in the folder under six spellings of its case; for example,
            // a folder holding BLANKETTER.SRU is matched on the third try. If none exists,
            // filePath itself is used as the file.
            string path = filePath + @"\blanketter.sru";
            if (!File.Exists(path))
                path = filePath + @"\blanketter.SRU";
            if (!File.Exists(path))
                path = filePath + @"\BLANKETTER.SRU";
            if (!File.Exists(path))
                path = filePath + @"\BLANKETTER.sru";
            if (!File.Exists(path))
                path = filePath + @"\Blanketter.sru";
            if (!File.Exists(path))
                path = filePath + @"\Blanketter.SRU";
            if (!File.Exists(path))
                path = filePath;

            CoreImportExport.SIE.SieImport sieImporter;
            bool importSucceede = false;
            sieImporter = new CoreImportExport.SIE.SieImport();
            // The parser fills sieImporter. Only when Compile returns true are the non-empty name
            // and person number copied to BasInfo and the rows imported. The method returns
            // whether compiling succeeded.
            var parser = new CoreImportExport.SRU.SruParser(sieImporter, path, orgNo, name, true, isImportBLB);
            if (true == parser.Compile("2016", true))
            {
                if (sieImporter.name.Length != 0)
                    WinSkattMain.Instance.BasInfo.Name = sieImporter.name;
                if (sieImporter.personNo.Length != 0)
                    WinSkattMain.Instance.BasInfo.PersonNo = sieImporter.personNo;

                StartSRUImport(sieImporter, isImportBLB);
                importSucceede = true;
            }
            sieImporter = null;
            return importSucceede;
        }

        /// <summary>
        /// Startar import av SRU-data.
        /// </summary>
        public void StartSRUImport(CoreImportExport.SIE.SieImport sieImport, bool isImportBLB = false)
        {

            DataSRU dataSRU;
            // A null dataList imports nothing, but the period check and recalculation below still
            // run.
            for (int j = 0; sieImport.dataList != null && j < sieImport.dataList.Count; ++j)
            {
                dataSRU = (DataSRU)sieImport.dataList[j];



                double value;
                // Values are rounded only when the import's doRound flag asks for it.
                if (sieImport.doRound)
                    value = CoreCommonTypes.CTMath.Round(dataSRU.value);
                else
                    value = dataSRU.value;

                string minus = dataSRU.controlNo;

                // A leading minus on the control number marks a negative entry: the value is
                // negated, the text gets a minus prefix, and every dash is removed from the
                // control number. Example: control "-P_X_1" with text "500" is passed on as
                // control "P_X_1" with text "-500", and FullImport writes that text to the field.
                if (minus.StartsWith("-"))
                {
                    value = -(value);
                    dataSRU.text = "-" + dataSRU.text;
                    dataSRU.controlNo = dataSRU.controlNo.Replace("-", "");
                }

                FullImport(dataSRU.controlNo, dataSRU.multNo, value, dataSRU.text);
            }
            // GetPeriod receives the parsed year and person number, and its last argument is the
            // inverse of isImportBLB.
            string period = GetPeriod(sieImport.year, sieImport.personNo, !isImportBLB);

            // Har vi fått in upplysningar till blankett P4 så gör konvertering till P4
            if (period == "P4")
            {
                HandleConversionBetweenPeriods("P1", "P4");
            }

            // Räkna all och rita om
            UpdateAllForms();
        }

        /// <summary>
        /// Utför själva SRU-importen.
        /// </summary>
        /// <returns> 1 som indikerar positivt returvärde</returns>
        public int FullImport(string controlNo, long multNo, double value, string text)
        {

            // A control number of "0" is skipped. Any other is split on underscores, resolved to a
            // numeric control number, and from that to its form number.
            if (controlNo != "0")
            {
                string[] splitExt = null;
                splitExt = controlNo.Split('_');

                long conNoIn = WinSkattMain.Instance.AnyForm.GetControlNo(splitExt);
                long formNo = MainForm.ControlNoToFormNo(conNoIn);

                // Kolla för speciella
                if (formNo == 145 || formNo == 221) // 4DU eller 4DB
                {
                    // These forms go to a slot-filling routine that chooses its own multiple, so
                    // the multNo passed in is not used there.
                    SRUImport4DU(controlNo, multNo, value, text);
                    return 1;
                }
                else if (formNo == 196) // N3A pers.data bilaga
                {
                    SRUImportN3A(controlNo, multNo, value, text);
                    return 1;
                }


                // A missing form is created in the model first and then in the GUI, so the field
                // write below can find it.
                if (AnyForm.FormExist(formNo, multNo) == false)
                {
                    WinSkattMain.Instance.CreateForm(formNo, multNo);

                    WinSkattMain.Instance.CreateGUIForm(formNo, 0, 0, multNo, -1);
                }
                if (controlNo != "0" && AnyForm.FormExist(formNo, multNo))
                {
                    splitExt = controlNo.Split('_');
                    // The field is written from the text, not from value, and the method returns 1
                    // on every path.
                    anyForm.SetField(conNoIn, text, multNo);
                }


            }

            return 1;
        }

        /// <summary>
        /// Typ av import för 4DU/4DB där personnr skall läggas i nästa ledigaställe.
        /// </summary>
        /// <param name="controlNo"></param>
        /// <param name="multNo"></param>
        /// <param name="value"></param>
        private void SRUImport4DU(string controlNo, long multNo, double value, string text)
        {
            // The caller's multNo is replaced. The first existing multiple is looked up, and 0
            // means the form does not exist yet, so multiple 1 is created.
            string[] splitExt = null;
            splitExt = controlNo.Split('_');

            long conNoIn = WinSkattMain.Instance.AnyForm.GetControlNo(splitExt);
            long formNo = MainForm.ControlNoToFormNo(conNoIn);
            multNo = WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(formNo);
            if (multNo == 0)
            {
                WinSkattMain.Instance.CreateForm(formNo, 1);

                WinSkattMain.Instance.CreateGUIForm(formNo, 0, 0, 1, -1);
                multNo = 1;
            }
            else
            if (formNo == 145)
            {
                //multNo kan alltid bli ändrad om vi får signalerat nytt i flödet.
                multNo = WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(formNo);
                // The last multiple counts as full when its field at the last slot code is filled,
                // and a new form is then created at the first free multiple. The slot loop below
                // ends at that same code, so filling the last slot makes the next entry start a
                // new form.
                if (anyForm.GetXField(145000190, multNo) != "")
                {
                    //Om blanketten är klar, skapa ny..
                    multNo = WinSkattMain.Instance.AnyForm.GetFirstFreeMultNoInForm(formNo);
                    WinSkattMain.Instance.CreateForm(formNo, multNo);

                    WinSkattMain.Instance.CreateGUIForm(formNo, 0, 0, multNo, -1);
                }
            }
            else
            if (formNo == 221)
            {
                //multNo kan alltid bli ändrad om vi får signalerat nytt i flödet.
                multNo = WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(formNo);
                // Same rule as for the other form, checked on this form's last slot code.
                if (anyForm.GetXField(221000190, multNo) != "")
                {
                    //Om blanketten är klar, skapa ny..
                    multNo = WinSkattMain.Instance.AnyForm.GetFirstFreeMultNoInForm(formNo);
                    WinSkattMain.Instance.CreateForm(formNo, multNo);

                    WinSkattMain.Instance.CreateGUIForm(formNo, 0, 0, multNo, -1);
                }
            }
            if (formNo == 221)
            {
                if (AnyForm.FormExist(formNo, multNo))
                {
                    // Slots run in steps of 10 from the ...040 code to the ...190 code, 16 in all,
                    // and the text goes into the first empty one. A 12-character text loses its
                    // first two characters before it is formatted as a person number. When every
                    // slot is filled, nothing is written.
                    for (long foretagCode = 221000040; foretagCode < 221000200; foretagCode += 10)
                    {
                        if (WinSkattMain.Instance.AnyForm.GetXField(foretagCode, multNo) == "")
                        {
                            if (text.Length == 12)
                                text = CoreCommonTypes.FormatString.FormatPersonNumber(text.Substring(2));
                            anyForm.SetField(foretagCode, text, multNo);
                            break;
                        }
                    }
                    return;
                }
            }
            else if (AnyForm.FormExist(formNo, multNo))
            {
                // Same first-empty-slot filling, over this form's own slot codes.
                for (long foretagCode = 145000040; foretagCode < 145000200; foretagCode += 10)
                {
                    if (WinSkattMain.Instance.AnyForm.GetXField(foretagCode, multNo) == "")
                    {
                        if (text.Length == 12)
                            text = CoreCommonTypes.FormatString.FormatPersonNumber(text.Substring(2));
                        anyForm.SetField(foretagCode, text, multNo);
                        break;
                    }
                }
            }
        }
        private void SRUImportN3A(string controlNo, long multNo, double value, string text)
        {
            string[] splitExt = null;
            splitExt = controlNo.Split('_');

            long conNoIn = WinSkattMain.Instance.AnyForm.GetControlNo(splitExt);
            long formNo = MainForm.ControlNoToFormNo(conNoIn);

            // Unlike the slot forms above, this form is created at the given multiple when it is
            // missing.
            if (AnyForm.FormExist(formNo, multNo) == false)
            {
                WinSkattMain.Instance.CreateForm(formNo, multNo);

                WinSkattMain.Instance.CreateGUIForm(formNo, 0, 0, multNo, -1);
            }

            if (AnyForm.FormExist(formNo, multNo))
            {
                // The control number is resolved again from the parts, and the text is written to
                // that field.
                splitExt = controlNo.Split('_');
                conNoIn = WinSkattMain.Instance.AnyForm.GetControlNo(splitExt);
                //Inkomsttagare
                anyForm.SetField(conNoIn, text, multNo);

                // Three specific controls also copy the same text into one further fixed field
                // each; every other control writes only its own field.
                if (controlNo == "P_N3A_2_19")
                {
                    anyForm.SetField(196010020, text, multNo);
                }
                  
                if (controlNo == "P_N3A_2_20")
                {
                    anyForm.SetField(196010021, text, multNo);
                }
                   
                if (controlNo == "P_N3A_2_25")
                {
                    anyForm.SetField(196005040, text, multNo);
                }
                    
            }
        }
        #endregion

        #region Export av SRU-fil
        /// <summary>
        /// Exporterar SRU-information.
        /// </summary>
        public void ExportSRU()
        {
            // Only opens the export dialog.
            WinSkattDialogs.ExportSRU.Open();
        }
        #endregion
    }
}
