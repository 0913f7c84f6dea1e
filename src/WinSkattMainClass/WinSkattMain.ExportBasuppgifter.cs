using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CommonWinSkattFunctions;
using CoreBotManager;
using CoreCloudManager;
using CoreCommonTypes;
using CoreDataBase;
using CoreFileSerializer;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CorePrintEngine;
using CoreSharedResources.Dialogs;
using CoreUtilities;
using CoreWarningManager;
using WinSkatt;
using WinSkatt.Guides;
using WinSkatt.Guides.NyFåab;
using WinSkatt.Guides.VerktygInstallningar;
using WinSkattFaab;
using WinSkattDialogs;
using WinSkattInfo;
using Button = ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;
using Cursors = System.Windows.Input.Cursors;
using Slider = System.Windows.Controls.Slider;

namespace WinSkattMainClass
{
    public partial class WinSkattMain : MainCore
    {
        /// <summary>
        /// Handles the Fåab ribbon buttons. Without a Fåab licence, the demo check runs before any
        /// form opens.
        /// </summary>
        internal void ShowFormFaab(object sender, RoutedEventArgs e)
        {
            //GÖR EN KONTROLL AV LIVENSEN (INNAB NÅGOT AV VÅRDEPAPPRENA KAN ÖPPNAS)
            if (!Instance.LicenseFaab)
            {
                var wim = new ModifyRegistry();
                TimeSpan dt;

                //  Kolla registret om det stodd nån nyckel. Om det inte fanns visa upp en dialog som informerar om att det är en demo
                // med möjlighet att starta demotiden
                if (Instance.GetRegistry(@"Software\BL\winsystem\internet\key_f").Read("") == null)
                {
                    if (
                        QuickMessage.Show("I din licens ingår inte Fåab. Vill du starta denna del som en demo i 30 dagar?",
                            "", QuickMessage.Type.OKCancel, QuickMessage.Image.Information, false) ==
                        QuickMessage.ReturnValue.OK)
                    {
                        CheckIsDemoVardePapperOrFAABExpired(true, out dt);
                    }
                    else return; // avslut let
                }
                else //Om viss nyckel fanns låter innan ove kontrolleras demotiden av Vp eller FAAB
                {
                    // When the key exists, an expired demo blocks all Fåab forms.
                    if (CheckIsDemoVardePapperOrFAABExpired(true, out dt))
                    {
                        QuickMessage.Show("Demotiden har gått ut. För att kunna arbeta vidare kan du göra en beställning. Du kan kontakta oss på telefon 0123-45 67 89 eller maila på order@vendor.example");
                        return;
                    }
                }
            }

            // Totals are recalculated before a form opens so it shows current figures.
            WinSkattFaab.WinSkattFaab.Sum();

            // sender is expected to be a ribbon Button. Any other sender leaves rb null.
            var rb = sender as Button;

            if (rb.Name == "rbUtdelningFAAB")
                ShowForm(772, Instance.ActiveForetagFAAB.MultNo);
            if (rb.Name == "rbUtdelningFramtidaFAAB")
                ShowForm(775, Instance.ActiveForetagFAAB.MultNo);
            if (rb.Name == "rbKapitalFAAB")
                ShowForm(786, Instance.ActiveForetagFAAB.MultNo);
            // At most one name matches, so the separate ifs above and this else-if chain open one
            // form at most.
            if (rb.Name == "rbKapitalvinstFramtidaFAAB")
                ShowForm(787, Instance.ActiveForetagFAAB.MultNo);
            else if (rb.Name == "rbAnskaffningFAAB")
            {
                ShowDialog(773, 1);
                if (ActiveForm != null)
                {
                    // Form number 1 is never refreshed here.
                    if (ActiveForm.FormNo != 1)
                    {
                        ActiveForm.PreProcessForm();
                        ActiveForm.UpdateCtrls();
                    }
                }
            }
            else if (rb.Name == "rbAnskaffningIndexFAAB")
            {
                FAABIndexUppraknat.Open(false);
                if (ActiveForm != null)
                {
                    if (ActiveForm.FormNo != 1)
                    {
                        ActiveForm.PreProcessForm();
                        ActiveForm.UpdateCtrls();
                    }
                }
                    
            }
            else if (rb.Name == "rbIngaendeVardenFAAB")
            {
                FAABManuellRegistrering.Open(false);
                if (ActiveForm != null)
                {
                    if (ActiveForm.FormNo != 1)
                    {
                        ActiveForm.PreProcessForm();
                        ActiveForm.UpdateCtrls();
                    }
                }
            }
            else if (rb.Name == "rbUttagnaUtdFAAB" || rb.Name == "rbLoneunderlagFAAB" ||
                     rb.Name == "rbBeskEgetKapFAAB" || rb.Name == "rbSubstansFAAB" || rb.Name == "rbUTDUttagenUtdelning")
            {
                GuideFaab = new GuideNyFåab(Instance.MainWindow);
                GuideFaab.Icon = new BitmapImage(new Uri("pack://application:,,,/FenraRex.ico"));

                Instance.GuideFaab = GuideFaab;
                Instance.ThemeManager.SetTheme(_wgFaab);

                if (rb.Name == "rbUttagnaUtdFAAB" || rb.Name == "rbUTDUttagenUtdelning")
                    _wgFaab.initGuide(Instance.ActiveForetagFAAB, "PageUttagenUtdelning");
                else if (rb.Name == "rbLoneunderlagFAAB")
                    _wgFaab.initGuide(Instance.ActiveForetagFAAB, "PageLöneunderlag");
                else if (rb.Name == "rbBeskEgetKapFAAB")
                    _wgFaab.initGuide(Instance.ActiveForetagFAAB, "PageEK");
                else if (rb.Name == "rbSubstansFAAB")
                    _wgFaab.initGuide(Instance.ActiveForetagFAAB, "PageSubstans");

                _wgFaab.ShowDialog();

                // Values are copied back only when the guide was finished. Closing it early leaves
                // ftg unchanged.
                if (_wgFaab.finished)
                {
                    _wgFaab.ftg.Namn = _wgFaab.tb_Name.Text;
                    _wgFaab.ftg.OrgNr = _wgFaab.tb_Org.Text;
                    _wgFaab.ftg.KopDatumAktier = _wgFaab.tb_DateForvarvForsta.Text;
                    _wgFaab.ftg.KopArAntalAktier = _wgFaab.tb_AntalForvarv.Text;
                    _wgFaab.ftg.KopArAntalAktierTotalt = _wgFaab.tb_AntalTotaltVidForvarv.Text;
                    _wgFaab.ftg.Anskaffningskostnad = _wgFaab.tb_Anskaffningskostnad.Text;

                    // The manual entry values are copied only when the simplified option is
                    // checked. Unchecking it clears the flag but keeps the values stored earlier.
                    if (_wgFaab.cb_Forenklad.IsChecked == true)
                    {
                        _wgFaab.ftg.ManuellIngang = true;
                        _wgFaab.ftg.ManuellIngangInkomstAr = _wgFaab.manuellIngangInkomstAr;
                        _wgFaab.ftg.ManuellIngangDittAntalAktier = _wgFaab.manuellIngangDittAntalaktier;
                        _wgFaab.ftg.ManuellIngangTotaltAntalAktier = _wgFaab.manuellIngangTotaltAntalaktier;
                        _wgFaab.ftg.ManuellIngangOmkostnadsbelopp = _wgFaab.manuellIngangOmkostnadsbelopp;
                        _wgFaab.ftg.ManuellIngangUtdelningsutrymme = _wgFaab.manuellIngangUtdelningsutrymme;
                        _wgFaab.ftg.ManuellIngangSkillnadsbelopp = _wgFaab.manuellIngangSkillnadsbelopp;

                    }
                    else
                    {
                        _wgFaab.ftg.ManuellIngang = false;
                    }

                    _wgFaab.ftg.Substansunderlag = _wgFaab.tbSubstansunderlag.Text; //för att spara novalues 
                    _wgFaab.ftg.AlternativtFVarde = _wgFaab.tbSubstansAlternativtFVarde.Text; //för att spara novalues 
                    _wgFaab.ftg.KapUnderlagForeKorr = _wgFaab.tBoxEKUnderlag.Text; 
                    _wgFaab.ftg.EK93ManuellAktier = _wgFaab.cBoxEKManuellAktier.IsChecked.Value; 
                    
                    // Totals are recalculated again so the open form reflects what the guide just
                    // stored.
                    WinSkattFaab.WinSkattFaab.Sum();
                    if (ActiveForm != null)
                    {
                        if (ActiveForm.FormNo != 1)
                        {
                            ActiveForm.PreProcessForm();
                            ActiveForm.UpdateCtrls();
                        }
                    } 
                }
            }
            // The early returns above leave the event unhandled.
            e.Handled = true;

        }

        public void ExportAllBasuppgifter()
        {
            var reg = new ModifyRegistry();
            reg.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
            reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";
            var dataFolder = reg.Read("data");
            string dFilePath = dataFolder + @"\Basuppgifter\exportList.dek7e";


            // ExportBasUppgifter opens the export file in append mode. The folder is removed first
            // so each run starts from an empty exportList.dek7e.
            if (Directory.Exists(dataFolder + @"\Basuppgifter"))
            {
                Directory.Delete(dataFolder + @"\Basuppgifter", true);
            }
            try
            {
                Directory.CreateDirectory(dataFolder + @"\Basuppgifter");
            }
            catch (Exception)
            {
                // A CreateDirectory failure is reported as an invalid drive and ends the export
                // before anything is written.
                QuickMessage.Show("Ogiltig enhet " + dataFolder, QuickMessage.Image.Warning);
                LoadingDlg.ForceClose();
                Mouse.SetCursor(Cursors.Arrow);
                return;
            }

            if (WinSkattCloudManager.Instance.IsConnected())
            {
                // The cloud path writes dFilePath itself. If it returns false, the method leaves
                // without the transform or the completion message.
                if (!WinSkattCloudManager.Instance.ExportBasUppgifterCloud(dFilePath))
                    return;
            }
            else
            {
                string[] files = Directory.GetFiles(dataFolder);
                LoadingDlg.Open(100, false, "Exporterar...");
                // The progress total counts every file in the folder, but only .sk7 files advance
                // count, so the bar need not reach the total.
                LoadingDlg.NumberOfElements = files.Length;
                int count = 0;

                foreach (var fileName in files)
                {
                    if (fileName.EndsWith(".sk7"))
                    {
                        var temp = FileSerializer.Deserialize(fileName, true);
                        if (temp != null)
                        {
                            var basinfo = new BasInfo();
                            // The saved list holds BasInfo at index 0 and WinSkattAppData at index
                            // 2.
                            basinfo.FromSaveList(temp[0] as List<object>);

                            var appdata = new WinSkattAppData();
                            appdata.FromSaveList(temp[2] as List<object>);


                            if (basinfo != null && appdata != null)
                            {
                                // count is raised before ExportBasUppgifter runs. A person skipped
                                // for an invalid personal number still counts, so the message
                                // below appears only when no .sk7 file could be read.
                                LoadingDlg.SetCurrentElement(count++);
                                // A false result means ExportBasUppgifter hit an exception and has
                                // already shown the error and closed the dialog. The rest of the
                                // folder is then not exported.
                                if (!ExportBasUppgifter(dFilePath, basinfo, appdata))
                                    return;
                            }
                        }
                    }
                }

                if (count == 0)
                {
                    LoadingDlg.ForceClose();
                    Mouse.SetCursor(Cursors.Arrow);
                    QuickMessage.Show("Inga filer att exportera!", "Export basuppgifter", QuickMessage.Type.OK,
                        QuickMessage.Image.Stop);
                    return;
                }
            }
            //Kryptering
            try
            {
                // The file is read with the same ISO-8859-15 encoding that ExportBasUppgifter
                // appends with.
                using (var str = new StreamReader(dFilePath, Encoding.GetEncoding("ISO-8859-15")))
                {
                    string s = str.ReadToEnd();
                    str.Close();

                    var strbld = new StringBuilder();
                    string key = "k";

                    int keylen = key.Length;
                    int j = 0;
                    // Each character is XORed with the key character at j, and j wraps back to 0
                    // at the key length. With the one-character key "k", j is always 0. For
                    // example, 'b' (0x62) ^ 'k' (0x6B) gives 0x09.
                    for (int i = 0; i < s.Length; j = ((++j < keylen) ? j : 0), i++)
                    {
                        var cur = s[i];
                        char changed = (char)(s[i] ^ key[j]);

                        // These characters are left as they are. 'f' ^ 'k' is '\r' and 'a' ^ 'k'
                        // is '\n', so skipping them keeps new line breaks out of the output. 'k'
                        // would become '\0'. ' ' and 'K' map onto each other, and so do '"' and
                        // 'I', so both members of each pair are skipped. That way, running the
                        // same loop over the output restores these characters.
                        if (s[i] =='f' || s[i] == 'k' || s[i] == 'K' || s[i] == ' ' || s[i] == 'a' || s[i] == '"' || s[i] == 'q' || s[i] == 'w' || s[i]=='I' || s[i] > 127)
                        {
                            strbld.Append(cur);
                            continue;
                        }

                        // Line breaks pass through, so each exported person still ends up on its
                        // own line after the transform.
                        if (s[i] == '\r' || s[i] == '\n')
                        {
                            strbld.Append(cur);
                            continue;
                        }
                        strbld.Append(changed);
                    }
                    using (StreamWriter sw = new StreamWriter(dFilePath, false, Encoding.GetEncoding("windows-1252")))
                    {
                        sw.Write(strbld);
                        sw.Close();
                    }
                }

                LoadingDlg.ForceClose();
                Mouse.SetCursor(Cursors.Arrow);

                // The folder used is stored under the unnamed default value of the data subkey.
                reg.Write("", dataFolder);
                QuickMessage.Show("Exporten av basuppgifter är klar!", "Export");
            }
            catch (Exception)
            {
                LoadingDlg.ForceClose();
                Mouse.SetCursor(Cursors.Arrow);
                QuickMessage.Show("Fel vid export av basuppgifter!", "Export");
            }
        }

        /// <summary>
        /// Appends one ';'-separated line per person. It returns true even when the person is
        /// skipped, and false only after an exception, once the error has been shown and the dialog
        /// closed. A null BasInfo, or an AppData that is not WinSkattAppData, ends up in that
        /// catch.
        /// </summary>
        public bool ExportBasUppgifter(string filNamn="", BasInfo BasInfo=null, AppData AppData=null)
        {
            bool ret = true;

            try
            {
                if (!Instance.AnyForm.ValidatePersonNumber(BasInfo.PersonNo))
                    return ret;
                
                // Only an 11-character PersonNo is written, even if ValidatePersonNumber accepts
                // other forms.
                if (BasInfo.PersonNo.Length != 11)
                {
                    return ret;
                }
                
                string delimiter = ";";
                // An empty field is written as "Null;" so every line keeps the same number of
                // columns. The write order below is the column order a reader depends on.
                string valueNull = "Null" + delimiter;

                // With an empty file name, nothing is written and true is returned.
                if (filNamn != "")
                {
                    // The caller restores the arrow cursor after the whole export.
                    Mouse.SetCursor(Cursors.Wait);

                    using (var str = new StreamWriter(filNamn, true, Encoding.GetEncoding("ISO-8859-15")))
                    {
                        str.Write((BasInfo.Name != "" ? BasInfo.Name + delimiter : valueNull));
                        str.Write((BasInfo.PersonNo != "" ? BasInfo.PersonNo + delimiter : valueNull));
                        str.Write((BasInfo.StreetAdress != "" ? BasInfo.StreetAdress + delimiter : valueNull));
                        str.Write((BasInfo.COadress != "" ? BasInfo.COadress + delimiter : valueNull));
                        str.Write((BasInfo.ZipCode != "" ? BasInfo.ZipCode + delimiter : valueNull));
                        str.Write((BasInfo.City != "" ? BasInfo.City + delimiter : valueNull));
                        str.Write((BasInfo.TelephoneNo != "" ? BasInfo.TelephoneNo + delimiter : valueNull));
                        str.Write((BasInfo.TelephoneNoArb != "" ? BasInfo.TelephoneNoArb + delimiter : valueNull));
                        str.Write((BasInfo.CustomNo != "" ? BasInfo.CustomNo + delimiter : valueNull));
                        str.Write((BasInfo.Country != "" ? BasInfo.Country + delimiter : valueNull));
                        str.Write((BasInfo.Sate != "" ? BasInfo.Sate + delimiter : valueNull));
                        str.Write((BasInfo.Signatory != "" ? BasInfo.Signatory + delimiter : valueNull));
                        // A DodsAr of 0 is exported as Null.
                        str.Write((BasInfo.DodsAr != 0 ? BasInfo.DodsAr + delimiter : valueNull));
                        // Newlines in comments become '¤' so a person stays on one line. This also
                        // changes BasInfo.Comments itself.
                        if (BasInfo.Comments.Contains("\n"))
                            BasInfo.Comments = BasInfo.Comments.Replace('\n', '¤');
                        str.Write((BasInfo.Comments != "" ? BasInfo.Comments + delimiter : valueNull));
                        var skattAppData = (WinSkattAppData)AppData;
                        str.Write((skattAppData.MedlemISvenskaKyrkan ? "1" + delimiter : "0" + delimiter));
                        str.Write((skattAppData.UseEgenKommunalSkatt ? "1" + delimiter : "0" + delimiter));
                        str.Write((skattAppData.LkfKod != "" ? skattAppData.LkfKod + delimiter : valueNull));
                        str.Write((skattAppData.Forsamling != "" ? skattAppData.Forsamling + delimiter : valueNull));
                        str.Write((skattAppData.Kommun != "" ? skattAppData.Kommun + delimiter : valueNull));
                        str.Write((skattAppData.KommunSkatt != 0 ? skattAppData.KommunSkatt + delimiter : valueNull));
                        str.Write(
                            (skattAppData.ForsamlingsSkatt != 0 ? skattAppData.ForsamlingsSkatt + delimiter : valueNull));
                        str.Write((skattAppData.BegravningsSkatt != 0 ? skattAppData.BegravningsSkatt + delimiter : valueNull));
                        string statInd = "0";
                        // The deferral status is written as 0 when it is neither of the two named
                        // states, 1 for ENLIGTPLAN and 2 for INDIVIDUELLT.
                        if (skattAppData.StatusAnstand == WinSkattAppData.AnstandStatus.ENLIGTPLAN)
                            statInd = "1";
                        else if (skattAppData.StatusAnstand == WinSkattAppData.AnstandStatus.INDIVIDUELLT)
                            statInd = "2";
                        str.Write((statInd + delimiter));
                        str.Write((skattAppData.DatumAnstandEnligtPlan != "" ? skattAppData.DatumAnstandEnligtPlan + delimiter : valueNull));
                        str.Write((skattAppData.DatumAnstandIndividuellt != "" ? skattAppData.DatumAnstandIndividuellt + delimiter : valueNull));
                        str.Write((skattAppData.LamnasViaSRU ? "1" + delimiter : "0" + delimiter));
                        str.Write((skattAppData.SRULamnad ? "1" + delimiter : "0" + delimiter));
                        str.Write((skattAppData.DatumSRULamnad != "" ? skattAppData.DatumSRULamnad + delimiter : valueNull));
                        str.Write((AppData.Status != "" ? AppData.Status + delimiter : valueNull));
                        str.Write((AppData.DatumPoborjad != "" ? AppData.DatumPoborjad + delimiter : valueNull));
                        str.Write((AppData.DatumFardig != "" ? AppData.DatumFardig + delimiter : valueNull));
                        str.Write((skattAppData.DatumHosKlient != "" ? skattAppData.DatumHosKlient + delimiter : valueNull));
                        str.Write((skattAppData.DatumUnderskriven != "" ? skattAppData.DatumUnderskriven + delimiter : valueNull));
                        str.Write((AppData.DatumTillSKM != "" ? AppData.DatumTillSKM + delimiter : valueNull));
                        str.Write((AppData.RakenAr != "" ? AppData.RakenAr + delimiter : valueNull));
                        str.Write((AppData.FRakenAr != "" ? AppData.FRakenAr + delimiter : valueNull));
                        str.Write((AppData.Handlaggare != "" ? AppData.Handlaggare + delimiter : valueNull));
                        str.Write((AppData.HandlaggareNamn != "" ? AppData.HandlaggareNamn + delimiter : valueNull));
                        str.Write((AppData.FilNamn != "" ? AppData.FilNamn + delimiter : valueNull));
                        // Files saved by these program versions are always exported with NotWK as
                        // 1, whatever AppData holds.
                        if (BasInfo.ProgramVersion == "2013.10.101" || BasInfo.ProgramVersion == "2013.10.102" || BasInfo.ProgramVersion == "2013.11.101")
                            str.Write("1" + delimiter);
                        else
                            str.Write((AppData.NotWK ? "1" + delimiter : "0" + delimiter));
 
                        str.Write((skattAppData.Deklarationsombud ? "1" + delimiter : "0" + delimiter));
                        
                        str.Write(Environment.NewLine);
                        str.Close();
                    }
                }
            }
            catch
            {
                QuickMessage.Show("Fel vid export av basuppgifter!", "Fel", QuickMessage.Type.OK);
                Mouse.SetCursor(Cursors.Arrow);
                LoadingDlg.ForceClose();
                return false;
            }
            return ret;
        }

        public void SendFile()
        {
            // Spara dolun med allt
            var saveList = Instance.GetSaveList(false);
            ModifyRegistry reg = new ModifyRegistry();
            reg.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
            reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";

            string tempdir = base.GetTemporaryFileDirectory();

            // When the document has no file name, the attachment name comes from the configured
            // naming pattern, with "Företag" used when that pattern yields nothing.
            if (base.FileName.Length == 0)
            {
                reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\filNamn\filNamnTyp";
                string s = Instance.GetFileName(reg.Read("filNamnTyp"), null, null, null, null);
                if (s.Length == 0)
                    tempdir += @"\Företag";
                else
                {
                    s = ReplaceInvalidCharsFilename(s);

                    tempdir = tempdir + @"\" + s;
                }
            }
            else
            {
                var s = base.FileName.Split('\\');
                // Only the last path part is kept and ".sk7" is stripped, so the line below leaves
                // exactly one extension. For example, "C:\x\Kund.sk7" becomes tempdir\Kund.sk7.
                tempdir = tempdir + @"\" + s[s.Length - 1].Replace(".sk7", "");
            }

            tempdir = tempdir + ".sk7";

            // The attachment is built from the current in-memory state, not from the file on disk.
            FileSerializer.Serialize(tempdir, saveList);
            var attachList = new List<string>();
            attachList.Add(tempdir);
            MapiMail.Send("BL Skatt 2017.7.103 Dokument", "", null, attachList);
        }

        public static ModifyRegistry GetRegistry()
        {
            return new ModifyRegistry
            {
                BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser,
                SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\installningar"
            };
        }

        private void SaveAppSettings()
        {
            ModifyRegistry reg = base.GetRegistry(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar");
            

            Slider sliderZoomBlankett = MainWindow.FindName("scaleSliderForm") as Slider;
            // The slider value is stored as text in the current culture's number format.
            reg.Write("zoomBlankett", sliderZoomBlankett.Value.ToString());
     
        }

        public void GuideInstallningar(object sender, RoutedEventArgs e)
        {

            _wgInstallningar = new GuideInstallningar();

            _wgInstallningar.Icon = new BitmapImage(new Uri("pack://application:,,,/FenraRex.ico"));
            Instance.ThemeManager.SetTheme(_wgInstallningar);
            _wgInstallningar.ShowDialog();


        }

        #region Open
        public bool Open(object sender, RoutedEventArgs e)
        {
            var opened = false;
            var reg = new ModifyRegistry();
            reg.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
            reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";

            string filter = "Deklarationsfiler (*.sk7)|*.sk7|Alla filer (*.*)|*.*";
            string filterhfk = "Deklarationsfiler (*.sk6)|*.sk6|Alla filer (*.*)|*.*";

            // The "from previous year" button and a hyperlink tagged "OpenPrev" both switch to the
            // previous year's data folder and the .sk6 filter.
            if ((sender.GetType() == typeof(Button)) &&
                (((sender as Button).Label.ToString() == "Öppna från föregående år")))
            {
                reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2016\mappar\data";
                filter = filterhfk;
            }

            if (sender.GetType() == typeof(Hyperlink) &&
               (sender as Hyperlink).Tag.ToString() == "OpenPrev")
            {
                reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2016\mappar\data";
                filter = filterhfk;
            }

            OpenFileDialog OpenFileDialog1 = new OpenFileDialog();
            var initData = reg.Read("data");
            var specFolderPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments); 
            // When the stored folder is missing, empty or gone, the dialog starts in the shared
            // Documents folder.
            if (initData != null && initData.Length != 0 && Directory.Exists(initData))
            {
                OpenFileDialog1.InitialDirectory = initData;
            }
            else
            {
                OpenFileDialog1.InitialDirectory = specFolderPath;
            }
            OpenFileDialog1.Filter = filter;
            OpenFileDialog1.FilterIndex = 1;
            OpenFileDialog1.RestoreDirectory = true;

            if (OpenFileDialog1.ShowDialog() == DialogResult.OK)
            {
                // A nonzero result from ReCreateDocument counts as a successful open.
                if (ReCreateDocument(OpenFileDialog1.FileName, true, null) != 0)
                {
                    opened = true;
                }
                else
                {
                    opened = false;
                }
            }

            return opened;
        }
        #endregion
    }
}
