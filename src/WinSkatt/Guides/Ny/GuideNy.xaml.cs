using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Wizard;
using CoreImportExport.SIE;
using CoreSharedResources.Dialogs;
using CoreUtilities;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows;
using System.Windows.Input;
using WinSkatt.Guides.SIE;
using WinSkattMainClass;

namespace WinSkatt.Guides.Ny
{
    /// <summary>
    /// New declaration wizard: the person or organisation number, name and fiscal year, an
    /// optional SIE file to build the declaration from, and the appendices to create with it.
    /// The caller (ShowGuideNy) creates the forms from what is chosen here once finished is set.
    /// </summary>
    public partial class GuideNy : RibbonWindow
    {
        private readonly WinSkattMainWindow mainWindow;

        public bool finished = false;
        /// <summary>
        /// The SIE page lists the SIE folder only when this is set.
        /// </summary>
        public bool OkToLoadPageImportSie = true;
        public GuideSieImport GuideSieImportSelectedRow = null;
        public SieKontoImport sieKontoImport = null;

        public GuideNy(WinSkattMainWindow mainWindow)
        {
            this.mainWindow = mainWindow;
            InitializeComponent();
        }

        public bool isFysiker => cB_Fysiker.IsChecked == true;
        public bool isDelagareEnskild => cB_DelagareEnskild.IsChecked == true;
        public bool isBPBF => cB_BPBF.IsChecked == true;

        /// <summary>
        /// The form the SIE values go to for a physical person: NE for a sole trader, else none.
        /// </summary>
        public long GetFormNo => isDelagareEnskild ? 187 : 0;

        /// <summary>
        /// startPage names the page to open on; variablesFromBS (from Byråstöd) holds fiscal
        /// year, name, org number, key, user name and initials, in that order.
        /// </summary>
        public void initGuide(string startPage, List<string> variablesFromBS)
        {
            if (variablesFromBS != null && variablesFromBS.Count >= 3)
            {
                tBoxInnevarandeRakenAr.Text = variablesFromBS[0];
                tBoxNamn.Text = variablesFromBS[1];
                tBoxOrgnr.Text = variablesFromBS[2];
            }
            if (variablesFromBS != null && variablesFromBS.Count >= 6)
            {
                ((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).ClientAPIKey = variablesFromBS[3];
                WinSkattMain.Instance.AppData.HandlaggareNamn = variablesFromBS[4];
                WinSkattMain.Instance.AppData.Handlaggare = variablesFromBS[5];
            }
            if (startPage != "" && FindName(startPage) is WizardPage page)
            {
                wizard.SelectedPage = page;
            }
        }

        private void WindowLoaded(object sender, RoutedEventArgs e)
        {
            CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
        }

        private void WindowInitialized(object sender, EventArgs e)
        {
            if (mainWindow.OwnedWindows.Count == 0)
            {
                Owner = mainWindow;
            }
            else
            {
                this.Owner = mainWindow.OwnedWindows[mainWindow.OwnedWindows.Count - 1];
            }
        }

        private void TextBox_KeyDown(object sender, KeyEventArgs e)
        {
            GeneralGuideFunctions.TextBox_KeyDown(sender, e);
        }

        /// <summary>
        /// The number and the fiscal year must be given before going on; the SIE page is passed
        /// over unless a SIE file was asked for.
        /// </summary>
        private void Page1Val_Unselecting(object sender, WizardSelectedPageChangeEventArgs e)
        {
            if ((e.SelectionFlags & WizardPageSelectionFlags.ForwardProgress) == 0)
                return;
            OkToLoadPageImportSie = rB_Sie.IsChecked == true;
            if (tBoxOrgnr.Text.Trim().Length == 0 || tBoxInnevarandeRakenAr.Text.Trim().Length == 0)
            {
                QuickMessage.Show("Ange person-/organisationsnummer och räkenskapsår.", "Ny deklaration", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                e.Handled = true;
                return;
            }
            if (rB_Sie.IsChecked != true && e.NewSelectedPage == PageImportSie)
            {
                e.Handled = true;
                wizard.SelectedPage = PageBilagor;
            }
        }

        /// <summary>
        /// Lists the SIE files of the SIE folder with the org number, name and fiscal year of
        /// their #ORGNR, #FNAMN and #RAR 0 lines.
        /// </summary>
        private void PageImportSie_Selecting(object sender, WizardSelectedPageChangeEventArgs e)
        {
            if (!OkToLoadPageImportSie)
                return;
            ModifyRegistry reg = new ModifyRegistry();
            reg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\sie";
            string folder = reg.Read("sie");
            List<GuideSieImport> rows = new List<GuideSieImport>();
            if (folder != null && Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*.s*"))
                {
                    GuideSieImport row = new GuideSieImport { Filnamn = Path.GetFileName(file), FilePath = file, Fildatum = File.GetLastWriteTime(file).ToShortDateString() };
                    foreach (string line in File.ReadLines(file, Encoding.GetEncoding(437)))
                    {
                        if (line.StartsWith("#ORGNR "))
                            row.Orgnr = line.Substring(7).Trim().Trim('"');
                        else if (line.StartsWith("#FNAMN "))
                            row.Namn = line.Substring(7).Trim().Trim('"');
                        else if (line.StartsWith("#RAR 0 "))
                            row.Räkenår = line.Substring(7).Trim().Replace(' ', '-');
                        else if (line.StartsWith("#KPTYP "))
                            row.KontoplanTyp = line.Substring(7).Trim();
                        else if (line.StartsWith("#VER") || line.StartsWith("#IB") || line.StartsWith("#UB"))
                            break;
                    }
                    rows.Add(row);
                }
            }
            FileListViewSie.ItemsSource = rows;
        }

        /// <summary>
        /// Puts the number, name and fiscal year into the new declaration.
        /// </summary>
        public void SetFTGInfo()
        {
            WinSkattMain.Instance.BasInfo.PersonNo = tBoxOrgnr.Text.Trim();
            WinSkattMain.Instance.BasInfo.Name = tBoxNamn.Text.Trim();
            WinSkattMain.Instance.AppData.RakenAr = tBoxInnevarandeRakenAr.Text.Trim();
        }

        private void CloseWizard(object sender, RoutedEventArgs e)
        {
            GuideSieImportSelectedRow = rB_Sie.IsChecked == true ? FileListViewSie.SelectedItem as GuideSieImport : null;
            // A company's chosen SIE file is read as account data, which ShowGuideNy imports.
            if (GuideSieImportSelectedRow != null && !isFysiker)
            {
                sieKontoImport = new SieKontoImport();
                if (!new SieKontoParser(sieKontoImport, GuideSieImportSelectedRow.FilePath, true).Compile(false))
                    sieKontoImport = null;
            }
            finished = true;
            Close();
        }
    }
}
