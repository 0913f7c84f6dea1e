/*
 * Edits the application's folder, backup, file-name, printing and miscellaneous settings in a
 * multi-page wizard window. It reads the current values from the current user's registry and from
 * the print settings manager, and writes them back page by page. Pages load their controls in a
 * Selecting handler and save in an Unselecting handler that acts only when the user moves forward
 * with Next; leaving the miscellaneous page any other way restores its controls from snapshots.
 * Most methods share one registry helper and repoint its SubKey just before reading or writing, so
 * each read depends on the most recent SubKey set before it. Three entry methods open the wizard
 * on one page and set forceClose, so Next on that page jumps to the finished page and ends the
 * wizard.
 */
namespace WinSkatt.Guides.VerktygInstallningar
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Configuration.Assemblies;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Printing;
	using System.Windows;
	using System.Windows.Controls;
	using System.Windows.Interop;
	using System.Windows.Input;
	using ActiproSoftware.Windows.Controls.Ribbon;
	using ActiproSoftware.Windows.Controls.Wizard;
	using ScreenTip = ActiproSoftware.Windows.Controls.Ribbon.Controls.ScreenTip;
	using static CorePrintEngine.WPFContent;
	using WinSkatt.Guides;
	using WinSkattMainClass;
	using CoreMainForm;
	using CoreSharedResources.Dialogs;
	using System.IO;

	using CoreUtilities;

	public partial class GuideInstallningar : ActiproSoftware.Windows.Controls.Ribbon.RibbonWindow
	{
		public string pathToFiles = "";

		public string pathToTemplatesBokslut = "";

		public string pathToTemplatesAR = "";

		public string pathToSIE = "";

		public string pathToPDF = "";

		public string pathToInternFolder = "";

		public string pathToExternFolder = "";

		public string pathToExternFolderAll = "";

		public string backupExternAllOnExit = "";

		public string pathToLicens = "";

		public string fileNameType = "";

		/// <summary>
		/// Shared registry helper rooted at the current user's hive. Almost every method sets
		/// SubKey right before Read or Write because the previous caller may have left it pointing
		/// at another key, and a read under the wrong key looks the value name up there instead.
		/// </summary>
		private ModifyRegistry reg;

		public bool foreslaBilaga;

		public bool utskriftNollor;

		public bool skapaBalansResultatHeltal;

		public bool visaSkuldposter;

		public bool fargUtskrift;

		public bool finished;

		public bool recreateAnnualReport;

		/// <summary>
		/// Snapshot of the six declaration-check checkboxes in a fixed order: print, save, exit,
		/// errors, warnings, tips. PageOvriga_Unselecting restores the checkboxes by these indexes
		/// when the page is left without saving, so the Add order must match the restore order.
		/// </summary>
		private List<bool?> DeklarationCheckBoxes = new List<bool?>();

		/// <summary>
		/// Same snapshot scheme for the eight form-setting checkboxes, indexed 0 to 7. The order is
		/// automatic tax, empty wealth, share list, dividend, then the two Ja/Nej pairs.
		/// </summary>
		private List<bool?> BlankettSettingsCheckBoxes = new List<bool?>();

		/// <summary>
		/// Snapshot of the four status checkboxes in the order Klar, Oppna, Spara, ExportSRU.
		/// </summary>
		private List<bool?> StatusCheckBoxes = new List<bool?>();

		/// <summary>
		/// Seven strings in fixed positions. Positions 0 and 1 hold "1"/"0" for the warn-if-higher
		/// and round-SIE checkboxes, and 2 and 3 hold their text box values. Positions 4 to 6 hold
		/// the selected indexes of the R2, R4 and NENEA rounding combos as decimal text, which
		/// WindowLoaded and the restore branch parse back with int.Parse.
		/// </summary>
		private List<string> SIESettings = new List<string>();

		/// <summary>
		/// The five sliders are the main window's own slider objects, found by name. The guide's
		/// sliders bind to them through DataContext, so moving one rescales the main window at
		/// once. Each OriginalValue field holds the value at construction for PageOvriga_Cancel to
		/// put back.
		/// </summary>
		private Slider sl1;

		private double sl1OriginalValue;

		private Slider sl2;

		private double sl2OriginalValue;

		private Slider sl3;

		private double sl3OriginalValue;

		private Slider sl4;

		private double sl4OriginalValue;

		private Slider sl5;

		private double sl5OriginalValue;

		/// <summary>
		/// Theme index current when the theme combo was first filled; PageOvriga_Cancel puts it
		/// back.
		/// </summary>
		private int selectedIndexThemeOrig;

		/// <summary>
		/// Values of the crash-report, open-web-page and update-check checkboxes as last loaded or
		/// saved. PageOvriga_Unselecting restores the checkboxes from them when the page is left
		/// without Next.
		/// </summary>
		private bool silentBotManagerOriginalValue;

		private bool showInternetPageOriginalValue;

		private bool checkForUpdatesOriginalValue;

		public System.Collections.ArrayList nyckelArrayBR;

		public System.Collections.ArrayList nyckelArrayRR;

		public System.Collections.ArrayList nyckelArrayBRLongName;

		public System.Collections.ArrayList nyckelArrayRRLongName;

		/// <summary>
		/// Set by the three Init entry methods so that the single page they open finishes the
		/// wizard on Next. The Unselecting handler that acts on it clears it again.
		/// </summary>
		private bool forceClose;

		/// <summary>
		/// Makes InitializeSkrivareCombo build the printer list once per window, even though the
		/// print page's Selecting handler calls it on every visit; otherwise the combo would
		/// collect duplicate entries.
		/// </summary>
		private bool printersAdded;

		/// <summary>
		/// Static, so it is shared by every instance. It is set true in WindowLoaded and false in
		/// WindowUnloaded.
		/// </summary>
		public static bool isDialogOpen;

		/// <summary>
		/// Order matters here. InitializeComponent must create the named controls before anything
		/// touches them. InitOvrigaInstallningar fills SIESettings, which WindowLoaded later reads
		/// by index to select the rounding combo entries. GetValuesFromRegistry then fills the
		/// folder, backup and file-name controls.
		/// </summary>
		public GuideInstallningar()
		{
			InitializeComponent();
			reg = new ModifyRegistry();
			reg.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
			InitDokumentInstallningar();
			InitOvrigaInstallningar();
			GetValuesFromRegistry();
			// While the cloud manager reports a connection, the backup-all checkbox cannot be
			// changed here; its checked state is still loaded from the registry.
			if (WinSkattCloudManager.Instance.IsConnected())
			{
				checkBoxBackupAll.IsEnabled = false;
			}
			// Any "(EXTENSION)" placeholder in the four file-name option labels is replaced with
			// ".sk7", so the label shows the real file name format.
			checkBoxPersonnummer8.Content = checkBoxPersonnummer8.Content.ToString().Replace("(EXTENSION)", ".sk7");
			checkBoxPersonnummer10.Content = checkBoxPersonnummer10.Content.ToString().Replace("(EXTENSION)", ".sk7");
			checkBoxKundnummer.Content = checkBoxKundnummer.Content.ToString().Replace("(EXTENSION)", ".sk7");
			checkBoxTaxeringsar.Content = checkBoxTaxeringsar.Content.ToString().Replace("(EXTENSION)", ".sk7");
			// forceClose starts false. The Init entry methods can only run on the constructed
			// instance, and they turn it on.
			forceClose = false;
		}

		/// <summary>
		/// Opens the wizard directly on the folder page with Back hidden. Because forceClose is
		/// set, PageMapp_Unselecting saves and then finishes the wizard as soon as the user presses
		/// Next.
		/// </summary>
		public void InitMappinstallningar()
		{
			WizardCommands.GoToPage.Execute("PageMapp",this.wizard);
			wizard.SelectedPage.BackButtonVisible = false;
			forceClose = true;
		}

		/// <summary>
		/// Same entry pattern for the backup page, finished by PageSakerhet_Unselecting.
		/// </summary>
		public void initBackup()
		{
			WizardCommands.GoToPage.Execute("PageSakerhet", this.wizard);
			wizard.SelectedPage.BackButtonVisible = false;
			forceClose = true;
		}

		/// <summary>
		/// Same entry pattern for the print page, finished by PageUtskrift_Unselecting.
		/// </summary>
		public void InitUtskrift()
		{
			WizardCommands.GoToPage.Execute("PageUtskrift", this.wizard);
			wizard.SelectedPage.BackButtonVisible = false;
			forceClose = true;
		}

		/// <summary>
		/// Runs after the constructor, so SIESettings is already filled. It loads the three
		/// rounding combos from text files in the application's Resources\Textfiles folder, then
		/// selects the saved indexes, which could not hold earlier while the combos were empty.
		/// </summary>
		private void WindowLoaded(object sender, RoutedEventArgs e)
		{
			CoreSharedResources.Dialogs.CoreDialogFunctions.DialogInitializeManager.Add(this);
			
			// Hooks the shared dialog text box events for the two numeric text boxes;
			// WindowUnloaded removes them with the matching Clear calls.
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(tbWarnIfHigher);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetupDialogTextboxEvents(tbAvrundaSIE);

			List<string> paths = new List<string>();
			bool result = true;
			// A one-element separator array lets the string overload of Split be used with
			// RemoveEmptyEntries.
			string[] split = new string[1];
			split[0] = "¤";
			string mainPath = WinSkattMainClass.WinSkattMain.Instance.ApplicationPath;

			// The period value chooses the file set. Any period other than "P4" uses RoundR2 and
			// RoundR4, and "P4" uses the P4 variants; both sets share the same NENEA file. The
			// list order must stay R2, R4, NENEA because the loop maps index 0, 1, 2 to those
			// combos.
			if (WinSkattMainClass.WinSkattMain.GetPeriod("", "", false) != "P4")
			{
				string R2path = mainPath + "\\Resources\\Textfiles\\RoundR2.txt";
				paths.Add(R2path);
				string R4path = mainPath + "\\Resources\\Textfiles\\RoundR4.txt";
				paths.Add(R4path);
				string NENEApath = mainPath + "\\Resources\\Textfiles\\RoundNENEA.txt";
				paths.Add(NENEApath);
			}
			else
			{
				string R2path = mainPath + "\\Resources\\Textfiles\\RoundR2P4.txt";
				paths.Add(R2path);
				string R4path = mainPath + "\\Resources\\Textfiles\\RoundR4P4.txt";
				paths.Add(R4path);
				string NENEApath = mainPath + "\\Resources\\Textfiles\\RoundNENEA.txt";
				paths.Add(NENEApath);
			}

			// Only IOException is caught. A missing or unreadable file shows the exception text
			// and skips selecting the saved indexes. Other exceptions, such as one from a line
			// without a separator, leave this method.
			try {

				string line = null;
				StreamReader file;
				for (int idx = 0; idx < paths.Count; idx++)
				{
					ComboBox comboBox = null;
					result = true;
					if (idx == 0)
					{
						comboBox = cbChooseR2Value;
					}
					if (idx == 1)
					{
						comboBox = cbChooseR4Value;
					}
					if (idx == 2)
					{
						comboBox = cbChooseNENEAValue;
					}
					// The second argument turns on byte-order-mark detection, so a file saved with
					// a UTF-8 or UTF-16 BOM is read in that encoding.
					file = new StreamReader(paths[idx],true);
				
					// Reading stops at end of file or at the first empty line, so any lines after
					// a blank one are ignored.
					while (result)
					{
						
						line = file.ReadLine();
						if (line != null && line != "")
						{
							// Each line must hold at least two parts separated by "¤". The first,
							// trimmed, is the text shown in the combo, and the second is kept in
							// Tag, which PageOvriga_Unselecting stores next to the index. For
							// example, the line "A ¤ B" gives Content "A" and Tag "B".
							string[] word = line.Split(split, StringSplitOptions.RemoveEmptyEntries);
							
							ComboBoxItem newItem = new ComboBoxItem();
							newItem.Content = word[0].Trim();
							newItem.Tag = word[1].Trim();
							comboBox.Items.Add(newItem);
						}
						else 
						{
							result = false;
						}
					}
					file.Close();
					
				}
				file = null;
				// Indexes 4 to 6 of SIESettings, filled from the registry in
				// InitOvrigaInstallningar, select the saved rounding choices now that the combos
				// have items.
				cbChooseR2Value.SelectedIndex = int.Parse(SIESettings[4]);
				cbChooseR4Value.SelectedIndex = int.Parse(SIESettings[5]);
				cbChooseNENEAValue.SelectedIndex = int.Parse(SIESettings[6]);
				
			}
			catch (IOException io)
			{
				CoreSharedResources.Dialogs.QuickMessage.Show(io.ToString());
			}

			// Set last, so it is not set to true if anything above throws an exception other than
			// IOException.
			isDialogOpen = true;
		}

		/// <summary>
		/// Sets the dialog's owner before it is shown. With no owned windows the owner is the main
		/// window. Otherwise it is the last entry in the main window's OwnedWindows, so this dialog
		/// sits above a dialog that is already open.
		/// </summary>
		void WindowInitialized(object sender, EventArgs e)
		{
			if(WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count == 0)
			{
				this.Owner= WinSkattMainClass.WinSkattMain.Instance.MainWindow;
			}
			else
			{
				this.Owner = WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows[WinSkattMainClass.WinSkattMain.Instance.MainWindow.OwnedWindows.Count - 1];
			}
		}

		/// <summary>
		/// Mirror of WindowLoaded. It clears the static flag and unhooks the text box events, then
		/// runs PreProcessForm on the active form when that form has number 202.
		/// </summary>
		private void WindowUnloaded(object sender, RoutedEventArgs e)
		{
			isDialogOpen = false;
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(tbWarnIfHigher);
			WinSkattMainClass.WinSkattMain.Instance.AnyForm.ClearDialogTextboxEvents(tbAvrundaSIE);

			CoreMainForm.MainForm activeForm = WinSkattMainClass.WinSkattMain.Instance.ActiveForm;
			if (activeForm != null && activeForm.FormNo == 202L)
			{
				activeForm.PreProcessForm();
			}
		}

		/// <summary>
		/// Fills the folder, backup, interval and file-name controls from the registry. A missing
		/// or empty path falls back to a default under the public documents folder (or C:\SIE, or
		/// common application data) and is stored in the field. The text box shows a path over 65
		/// characters shortened by GetShortName, and the tooltip shows it in full. It runs from the
		/// constructor and from several Selecting handlers, so unsaved edits are replaced by the
		/// stored values. It also writes defaults for missing backup settings.
		/// </summary>
		private void GetValuesFromRegistry()
		{
			// Base for most defaults: the public documents folder plus a fixed folder name.
			string odDPath = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments) + "\\" + @"BL Skatt";
			reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";
			// A null read becomes "", so the length test below takes the default branch for both a
			// missing and an empty value.
			pathToFiles = reg.Read("data") != null ? reg.Read("data") : "";
			if (pathToFiles != null && pathToFiles.Length > 0)
			{
				// Only the displayed text is shortened; pathToFiles keeps the full path, which is
				// what gets saved.
				if (pathToFiles.Length > 65)
				{
					tBoxPathDeklarationsfiler.Text = GetShortName(pathToFiles);
				}
				else
				{
					tBoxPathDeklarationsfiler.Text = pathToFiles;
				}
			}
			else
			{
				// The default goes into the field too. A later forward save through
				// SetPathToRegistry then stores it and creates the folder even if the user never
				// picks one.
				tBoxPathDeklarationsfiler.Text = odDPath + "\\" + "BL Skatt besk 2017 Dokument";
				pathToFiles = tBoxPathDeklarationsfiler.Text;
			}
			ScreenTip screenTip = new ScreenTip();
			screenTip.Description = pathToFiles;
			tBoxPathDeklarationsfiler.ToolTip = screenTip;

			reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\sie";
			// Unlike the data path, a missing SIE value stays null here and is handled by the null
			// check below.
			pathToSIE = reg.Read("sie");
			if (pathToSIE != null && pathToSIE.Length > 0)
			{
				if (pathToSIE.Length > 65)
				{
					tBoxPathSiefiler.Text = GetShortName(pathToSIE);
				}
				else
				{
					tBoxPathSiefiler.Text = pathToSIE;
				}
			}
			else
			{
				tBoxPathSiefiler.Text = "C:\\SIE";
				pathToSIE = tBoxPathSiefiler.Text;
			}
			screenTip = new ScreenTip();
			screenTip.Description = pathToSIE;
			tBoxPathSiefiler.ToolTip = screenTip;

			reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\pdf";
			pathToPDF = reg.Read("pdf");
			if (pathToPDF != null && pathToPDF.Length > 0)
			{
				if (pathToPDF.Length > 65)
				{
					tBoxPathPdffiler.Text = GetShortName(pathToPDF);					
				}
				else
				{
					tBoxPathPdffiler.Text = pathToPDF;
				}
			}
			else
			{
				tBoxPathPdffiler.Text = odDPath + "\\" + "BL Skatt besk 2017 Dokument\\PDF dokument";
				pathToPDF = tBoxPathPdffiler.Text;
			}
			screenTip = new ScreenTip();
			screenTip.Description = pathToPDF;
			tBoxPathPdffiler.ToolTip = screenTip;

			// Intern säkerhetskopiering
			try
			{
				// This block and the next are wrapped in catch-all handlers. An exception while
				// reading or showing a backup path leaves that control as it was, and the method
				// continues with the rest.
				reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\backupintern";
				pathToInternFolder = reg.Read("backupintern") != null ? reg.Read("backupintern") : "";
				if (pathToInternFolder != null && pathToInternFolder.Length > 0)
				{
					if (pathToInternFolder.Length > 65)
					{
						tBoxPathInternFolder.Text = GetShortName(pathToInternFolder);
					}
					else
					{
						tBoxPathInternFolder.Text = pathToInternFolder;
					}
					// Doubled backslashes are collapsed for display only; the field keeps the
					// stored form.
					tBoxPathInternFolder.Text = tBoxPathInternFolder.Text.Replace("\\\\", "\\");
				}
				else
				{
					tBoxPathInternFolder.Text = odDPath + "\\" + "BL Skatt besk 2017 Dokument\\Intern Säkerhetskopiering";
					pathToInternFolder = tBoxPathInternFolder.Text;
				}
				screenTip = new ScreenTip();
				screenTip.Description = pathToInternFolder;
				tBoxPathInternFolder.ToolTip = screenTip;
			}
			catch(Exception) {}

			// Extern säkerhetskopiering
			try
			{
				reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\backupextern";
				pathToExternFolder = reg.Read("backupextern") != null ? reg.Read("backupextern") : "";
				if (pathToExternFolder != null && pathToExternFolder.Length > 0)
				{
					if (pathToExternFolder.Length > 65)
					{
						tBoxPathExternFolder.Text = GetShortName(pathToExternFolder);
					}
					else
					{
						tBoxPathExternFolder.Text = pathToExternFolder;
					}
					tBoxPathExternFolder.Text = tBoxPathExternFolder.Text.Replace("\\\\", "\\");
				}
				else
				{
					tBoxPathExternFolder.Text = odDPath + "\\" + "BL Skatt besk 2017 Dokument\\Extern Säkerhetskopiering";
					pathToExternFolder = tBoxPathExternFolder.Text;
				}
				screenTip = new ScreenTip();
				screenTip.Description = pathToExternFolder;
				tBoxPathExternFolder.ToolTip = screenTip;
			}
			catch(Exception) {}

			// Extern säkerhetskopiering Alla
			pathToExternFolderAll = reg.Read("backupexternall") != null ? reg.Read("backupexternall") : "";
			// pathToExternFolderAll is read without changing SubKey, so it comes from the
			// backupextern key set in the block above. That is also where SetPathToRegistry option
			// 5 and btnPathExternFolderAll_Click write it.
			if (pathToExternFolderAll != null && pathToExternFolderAll.Length > 0)
			{
				if (pathToExternFolderAll.Length > 65)
				{
					tBoxPathExternFolderAll.Text = GetShortName(pathToExternFolderAll);
				}
				else
				{
					tBoxPathExternFolderAll.Text = pathToExternFolderAll;
				}
				tBoxPathExternFolderAll.Text = tBoxPathExternFolderAll.Text.Replace("\\\\", "\\");
			}
			else
			{
				tBoxPathExternFolderAll.Text = odDPath + "\\" + "BL Skatt besk 2017 Dokument\\Daglig Säkerhetskopiering alla";
				pathToExternFolderAll = tBoxPathExternFolderAll.Text;
			}
			screenTip = new ScreenTip();
			screenTip.Description = pathToExternFolderAll;
			tBoxPathExternFolderAll.ToolTip = screenTip;

			// The checkbox is set here from the on-exit flag, then set again below from
			// backupAllFilesOnClose under the installningar key; the later value is the one shown.
			checkBoxBackupAll.IsChecked = reg.Read("backupexternallonexit") == "1" ? true : false;
			ScreenTip toolTip = new ScreenTip();
			toolTip.Description = "Säkerhetskopieringen av alla filer dagligen kommer att ske när programmet avslutas.";
			checkBoxBackupAll.ToolTip = toolTip;

			//Intervall Intern och extern
			coBoxTimeIntervalIntern.Items.Clear();
			// Both interval combos are cleared and rebuilt on every call, so repeated page visits
			// add no duplicate items. Index 0 is "Ingen kopiering" in both.
			coBoxTimeIntervalExtern.Items.Clear();

			// Internal copy intervals, at indexes 0 to 6: none, 5, 15 and 30 minutes, then 1, 4
			// and 8 hours.
			ComboBoxItem intervalItem = new ComboBoxItem();
			intervalItem.Content = "Ingen kopiering";
			coBoxTimeIntervalIntern.Items.Add(intervalItem);

			intervalItem = new ComboBoxItem();
			intervalItem.Content = "5 minuter";
			coBoxTimeIntervalIntern.Items.Add(intervalItem);

			intervalItem = new ComboBoxItem();
			intervalItem.Content = "15 minuter";
			coBoxTimeIntervalIntern.Items.Add(intervalItem);

			intervalItem = new ComboBoxItem();
			intervalItem.Content = "30 minuter";
			coBoxTimeIntervalIntern.Items.Add(intervalItem);

			intervalItem = new ComboBoxItem();
			intervalItem.Content = "1 timme";
			coBoxTimeIntervalIntern.Items.Add(intervalItem);

			intervalItem = new ComboBoxItem();
			intervalItem.Content = "4 timmar";
			coBoxTimeIntervalIntern.Items.Add(intervalItem);

			intervalItem = new ComboBoxItem();
			intervalItem.Content = "8 timmar";
			coBoxTimeIntervalIntern.Items.Add(intervalItem);

			coBoxTimeIntervalIntern.IsEnabled = true;
			LabelInterval.IsEnabled = true;

			// External copy intervals, at indexes 0 to 3: none, 8 hours, then 1 and 2 days.
			intervalItem = new ComboBoxItem();
			intervalItem.Content = "Ingen kopiering";
			coBoxTimeIntervalExtern.Items.Add(intervalItem);

			intervalItem = new ComboBoxItem();
			intervalItem.Content = "8 timmar";
			coBoxTimeIntervalExtern.Items.Add(intervalItem);

			intervalItem = new ComboBoxItem();
			intervalItem.Content = "1 dygn";
			coBoxTimeIntervalExtern.Items.Add(intervalItem);

			intervalItem = new ComboBoxItem();
			intervalItem.Content = "2 dygn";
			coBoxTimeIntervalExtern.Items.Add(intervalItem);

			coBoxTimeIntervalExtern.IsEnabled = true;
			LabelIntervalExtern.IsEnabled = true;

			// A backup setting with no stored value is created now with its default: unchecked, or
			// the combo's first item. After the first visit the registry holds every value.
			reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\installningar";
			if (reg.Read("backupFileOnClose") == null)
			{
				chBox_Copy.IsChecked = false;
				reg.Write("backupFileOnClose", "0");
			}
			else
			{
				chBox_Copy.IsChecked = reg.Read("backupFileOnClose") == "1" ? true : false;
			}

			if (reg.Read("backupAllFilesOnClose") == null)
			{
				checkBoxBackupAll.IsChecked = false;
				reg.Write("backupAllFilesOnClose", "0");
			}
			else
			{
				checkBoxBackupAll.IsChecked = reg.Read("backupAllFilesOnClose") == "1" ? true : false;
			}

			// Intervals and copy counts are stored as display text, not as an index, and restored
			// by setting Text. The item texts above must therefore stay identical to what was
			// written earlier.
			if (reg.Read("timeIntervalIntern") == null)
			{
				coBoxTimeIntervalIntern.SelectedIndex = 0;
				reg.Write("timeIntervalIntern", coBoxTimeIntervalIntern.Text);
			}
			else
			{
				coBoxTimeIntervalIntern.Text = reg.Read("timeIntervalIntern");
			}

			if (reg.Read("timeIntervalExtern") == null)
			{
				coBoxTimeIntervalExtern.SelectedIndex = 0;
				reg.Write("timeIntervalExtern", coBoxTimeIntervalExtern.Text);
			}
			else
			{
				coBoxTimeIntervalExtern.Text = reg.Read("timeIntervalExtern");
			}

			if (reg.Read("noOfCopiesIntern") == null)
			{
				coBoxNoOfCopiesIntern.SelectedIndex = 0;
				reg.Write("noOfCopiesIntern", coBoxNoOfCopiesIntern.Text);
			}
			else
			{
				coBoxNoOfCopiesIntern.Text = reg.Read("noOfCopiesIntern");
			}

			if (reg.Read("noOfCopiesExtern") == null)
			{
				coBoxNoOfCopiesExtern.SelectedIndex = 0;
				reg.Write("noOfCopiesExtern", coBoxNoOfCopiesExtern.Text);
			}
			else
			{
				coBoxNoOfCopiesExtern.Text = reg.Read("noOfCopiesExtern");
			}

			reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\filNamn\filNamnTyp";
			fileNameType = reg.Read("filNamnTyp") != null ? reg.Read("filNamnTyp") : "";
			// Each stored type code checks exactly one option. Empty or "0" is Personnummer8, "1"
			// Personnummer10, "2" Taxeringsar, "3" Kundnummer and "4" LongNameTaxYear. Any other
			// value, including "5", selects LongNameYear. PageFilnamn_Unselecting writes the same
			// codes.
			if (fileNameType.Length == 0 || fileNameType == "0")
			{
				checkBoxPersonnummer8.IsChecked = true;
				checkBoxPersonnummer10.IsChecked = false;
				checkBoxTaxeringsar.IsChecked = false;
				checkBoxKundnummer.IsChecked = false;
				checkBoxLongNameTaxYear.IsChecked = false;
				checkBoxLongNameYear.IsChecked = false;
			}
			else if (fileNameType == "1")
			{
				checkBoxPersonnummer8.IsChecked = false;
				checkBoxPersonnummer10.IsChecked = true;
				checkBoxTaxeringsar.IsChecked = false;
				checkBoxKundnummer.IsChecked = false;
				checkBoxLongNameTaxYear.IsChecked = false;
				checkBoxLongNameYear.IsChecked = false;
			}
			else if (fileNameType == "2")
			{
				checkBoxPersonnummer8.IsChecked = false;
				checkBoxPersonnummer10.IsChecked = false;
				checkBoxTaxeringsar.IsChecked = true;
				checkBoxKundnummer.IsChecked = false;
				checkBoxLongNameTaxYear.IsChecked = false;
				checkBoxLongNameYear.IsChecked = false;
			}
			else if (fileNameType == "3")
			{
				checkBoxPersonnummer8.IsChecked = false;
				checkBoxPersonnummer10.IsChecked = false;
				checkBoxTaxeringsar.IsChecked = false;
				checkBoxKundnummer.IsChecked = true;
				checkBoxLongNameTaxYear.IsChecked = false;
				checkBoxLongNameYear.IsChecked = false;
			}
			else if (fileNameType == "4")
			{
				checkBoxPersonnummer8.IsChecked = false;
				checkBoxPersonnummer10.IsChecked = false;
				checkBoxTaxeringsar.IsChecked = false;
				checkBoxKundnummer.IsChecked = false;
				checkBoxLongNameTaxYear.IsChecked = true;
				checkBoxLongNameYear.IsChecked = false;
			}
			else // 5
			{
				checkBoxPersonnummer8.IsChecked = false;
				checkBoxPersonnummer10.IsChecked = false;
				checkBoxTaxeringsar.IsChecked = false;
				checkBoxKundnummer.IsChecked = false;
				checkBoxLongNameTaxYear.IsChecked = false;
				checkBoxLongNameYear.IsChecked = true;
			}

			// Licens
			reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\licens";
			// A missing or empty licence path falls back to a folder under the common application
			// data directory rather than the documents folder.
			pathToLicens = reg.Read("licens");
			if (pathToLicens != null && pathToLicens != "")
			{
				if (pathToLicens.Length > 65)
				{
					tbLicens.Text = GetShortName(pathToLicens);
				}
				else
				{
					tbLicens.Text = pathToLicens;
				}
			}
			else
			{
				tbLicens.Text = System.Environment.GetFolderPath(System.Environment.SpecialFolder.CommonApplicationData) + @"\BLS\BLSlicens2017";
				pathToLicens = tbLicens.Text;
			}			
			screenTip = new ScreenTip();
			screenTip.Description = pathToLicens;
			tbLicens.ToolTip = screenTip;
		}

		/// <summary>
		/// Fills cbSkrivare with the available printers and selects the saved printer, falling back
		/// to the system default. On first use it stores the default printer's name as the saved
		/// printer. An exception from the print server is logged and reported, and printersAdded
		/// stays false, so the next visit to the print page tries again.
		/// </summary>
		private void InitializeSkrivareCombo()
		{
			if (printersAdded == false)
			{
				try
				{
					PrintServer printServer = new PrintServer();
					PrintQueue defaultPrintQueue = new LocalPrintServer().DefaultPrintQueue;
					string standardPrinter = defaultPrintQueue.FullName != null ? defaultPrintQueue.FullName : "";
					string savedPrinter = "";
					ModifyRegistry savedPrinterRegistry = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
					// The default is written only when no printer is saved and a default exists,
					// so a printer chosen earlier is kept.
					if(savedPrinterRegistry.Read("Skrivare") == null && standardPrinter != "")
					{
						savedPrinterRegistry.Write("Skrivare", standardPrinter);
					}
					savedPrinter = savedPrinterRegistry.Read("Skrivare");
					bool printerFound = false;
					// Both local queues and connections to shared printers are listed; a queue
					// that is unavailable, on an unknown server or in error is skipped.
					foreach (PrintQueue printer in printServer.GetPrintQueues(new EnumeratedPrintQueueTypes[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections }))
					{
						try
						{
							//only list local or networked printers that are available
							if (printer == null || printer.IsNotAvailable || printer.IsServerUnknown || printer.IsInError)
							{
								continue;
							}
							//only exclude virtual printers...not all possible printers
							if (!printer.FullName.ToString().Contains("dokument konverterare") && !printer.FullName.ToString().Contains("Amyuni"))
							{
								// Queues whose names contain either of the two excluded substrings
								// are left out. Every other listed queue is added by full name.
								cbSkrivare.Items.Add(printer.FullName);
								// Setting SelectedItem raises cbSkrivare_SelectionChanged, which
								// does nothing more here because the name equals the saved
								// printer.
								if (printer.FullName == savedPrinter)
								{
									cbSkrivare.SelectedItem = printer.FullName;
									printerFound = true;
								}
							}
						}
						catch
						{
							// Ignore misbehaving printers that throw an exception (e.g. resetting printer)
						}
					}
					// If the saved printer was not found, the system default is selected instead,
					// unless it is one of the excluded queues. When that name is in the list, it
					// differs from the saved one, so cbSkrivare_SelectionChanged resets the trays
					// and saves it as the new printer.
					if(printerFound == false && cbSkrivare.Items.Count > 0 && standardPrinter != "" && !standardPrinter.Contains("dokument konverterare") && !standardPrinter.Contains("Amyuni"))
					{
						cbSkrivare.SelectedItem = standardPrinter;
					}
					printersAdded = true;
				}
				catch (Exception exc)
				{
					WinSkattMainClass.WinSkattMain.LogException(exc);
					QuickMessage.Show("Fel vid kontroll av standardskrivare för programmet, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", QuickMessage.Type.Ok, QuickMessage.Image.Error);
				}
			}
		}

		/// <summary>
		/// When the newly selected printer name differs from the stored one, it keeps A4 and A3
		/// orientation and duplex but resets both tray indexes to 0. EnablePrintSettings refills
		/// the tray combos from the new printer's bins, so an old index could name a different bin.
		/// It then saves the new name.
		/// </summary>
		private void cbSkrivare_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			string savedPrinter = "";
			ModifyRegistry savedPrinterRegistry = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
			savedPrinter = savedPrinterRegistry.Read("Skrivare");
			var comboBox = sender as ComboBox;
			if(comboBox.SelectedItem.ToString() != savedPrinter)
			{
				WinSkattMainClass.WinSkattMain.CPrintSettingsManager.PageDetailsObject pageDetails = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetPageDetails();
				WinSkattMainClass.WinSkattMain.CPrintSettingsManager.SetPageDetails(new WinSkattMainClass.WinSkattMain.CPrintSettingsManager.PageDetailsObject(
					(int)pageDetails.A4_Orientering, (int)pageDetails.A4_Duplex, 0, (int)pageDetails.A3_Orientering, (int)pageDetails.A3_Duplex, 0));
				// Refills the tray combos from the new printer and reapplies the enabled states,
				// honouring the use-printer-settings checkbox.
				EnablePrintSettings(Anvand_skrivarens_installningar.IsChecked.Value);
				savedPrinterRegistry.Write("Skrivare", comboBox.SelectedItem.ToString());
			}
		}

		/// <summary>
		/// Sets which A4 and A3 tray, duplex and orientation controls are enabled for the selected
		/// printer. It enables all six, finds the queue by name and reads its capabilities. The A3
		/// controls stay enabled only if the printer lists ISO A3 and A3 printing is checked. It
		/// can refill both tray combos from the input bins, and finally disables all six when the
		/// printer's own settings are used.
		/// </summary>
		private void EnablePrintSettings(bool usePrinterSettings, bool addItems = true)
		{
			A4_Duplex.IsEnabled = true;
			A4_Fack.IsEnabled = true;
			A4_Orientering.IsEnabled = true;
			A3_Duplex.IsEnabled = true;
			A3_Fack.IsEnabled = true;
			A3_Orientering.IsEnabled = true;
			// With no printer selected, the six controls stay enabled and the method stops after
			// the message.
			if (cbSkrivare.SelectedItem == null)
			{
				QuickMessage.Show("Ingen skrivare är vald");
				return;
			}
			PrintQueue printerQueue = null;
			try
			{
				PrintServer printServer = new PrintServer();
				// The queue is found by comparing each full name with the selected text, and
				// printers that throw are skipped. If none matches, printerQueue stays null and
				// the capability and tray steps below do nothing.
				foreach (PrintQueue printer in printServer.GetPrintQueues(new EnumeratedPrintQueueTypes[] { EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections }))
				{
					try
					{
						if (printer.FullName == cbSkrivare.SelectedItem.ToString())
						{
							printerQueue = printer;
							break;
						}
					}
					catch
					{
						// Ignore misbehaving printers that throw an exception (e.g. resetting printer)
					}
				}
			}
			catch (Exception exc)
			{
				WinSkattMainClass.WinSkattMain.LogException(exc);
				QuickMessage.Show("Fel vid kontroll av standardskrivare för programmet, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", QuickMessage.Type.Ok, QuickMessage.Image.Error);
			}
			PrintCapabilities capabilities = null;

			try
			{
				if (printerQueue != null)
				{
					capabilities = printerQueue.GetPrintCapabilities();
				}
			}
			catch
			{
				// A driver that cannot report capabilities switches the dialog to the printer's
				// own settings, in both the checkbox and the local flag, so the final block
				// disables all six controls.
				QuickMessage.Show("Programmet kan inte hämta egenskaper för den valda skrivaren, det kan bero på en felaktig skrivardrivrutin.\nDu kan ändå skriva ut från programmet men du kommer inte kunna sätta Duplex, A3 m.m. i programmet utan får använda skrivarens inställningar");
				Anvand_skrivarens_installningar.IsChecked = true;
				usePrinterSettings = true;
				capabilities = null;
			}

			if (capabilities != null)
			{
				bool foundA3 = false;
				foreach (PageMediaSize size in capabilities.PageMediaSizeCapability)
				{
					if (size.PageMediaSizeName == PageMediaSizeName.ISOA3)
					{
						foundA3 = true;
						break;
					}
				}
				// Printer support for A3 is not enough on its own; the A3 option must also be
				// checked.
				if(!Skriv_ut_pa_A3.IsChecked.Value)
				{
					foundA3 = false;
				}
				A3_Duplex.IsEnabled = foundA3;
				A3_Fack.IsEnabled = foundA3;
				A3_Orientering.IsEnabled = foundA3;
				// addItems is false when only the use-printer-settings checkbox changed, so the
				// current tray items and selections are kept.
				if(addItems)
				{
					A3_Fack.Items.Clear();
					A4_Fack.Items.Clear();
					bool duplexAll = false;
					// Each bin's Key is added to both tray combos in the same order, so a tray
					// index means the same bin for A4 and A3. duplexAll is filled by reference but
					// not read here.
					var inputBins = WinSkattMainClass.WinSkattMain.GetInputBins(printerQueue, ref duplexAll);
					foreach (var bin in inputBins)
					{
						A3_Fack.Items.Add(bin.Key);
						A4_Fack.Items.Add(bin.Key);
					}
				}
			}

			// Applied last, so it overrides the enabling above in every case.
			if (usePrinterSettings)
			{
				A3_Duplex.IsEnabled = false;
				A3_Fack.IsEnabled = false;
				A3_Orientering.IsEnabled = false;
				A4_Duplex.IsEnabled = false;
				A4_Fack.IsEnabled = false;
				A4_Orientering.IsEnabled = false;
			}
		}

		private void OppnaInternetSidanChecked(object sender, EventArgs e)
		{
		}

		private void SkickaKrashfilerChecked(object sender, EventArgs e)
		{
		}

		/// <summary>
		/// Loads the document page's rounding options from the application data object. An index of
		/// -1 means none is stored, and the combo keeps its current selection.
		/// </summary>
		private void GetValuesFromAppData()
		{
			if (WinSkattMainClass.WinSkattMain.Instance != null)
			{
				cbAvrundaAutomatiskt.IsChecked = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).IsRoundOffWarning;
				tbAvrundaAutomatisktDiff.Text = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).RoundOffSum.ToString();
				int index = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).RoundOffKey1Index;
				if (index != -1)
				{
					comboBRubrikRR.SelectedIndex = index;
				}
				index = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).RoundOffKey2Index;
				if (index != -1)
				{
					comboBRubrikBR.SelectedIndex = index;
				}
			}
		}

		private void TextBox_KeyDown(object sender, KeyEventArgs e)
		{
			GeneralGuideFunctions.TextBox_KeyDown(sender, e);
		}

		/// <summary>
		/// Records that the wizard was completed and marks this routed event handled.
		/// </summary>
		private void PageFinished_Finish(object sender, RoutedEventArgs e)
		{
			finished = true;
			e.Handled = true;
		}

		/// <summary>
		/// After the wizard finishes, the active form with number 142 is processed again and its
		/// controls are updated.
		/// </summary>
		private void wizard_Finish(object sender, RoutedEventArgs e)
		{
			CoreMainForm.MainForm activeForm = WinSkattMainClass.WinSkattMain.Instance.ActiveForm;
			if (activeForm != null && activeForm.FormNo == 142L)
			{
				activeForm.PreProcessForm();
				WinSkattMainClass.WinSkattMain.Instance.ActiveForm.UpdateCtrls();
			}
		}

		/// <summary>
		/// Loads the miscellaneous page. It binds the five zoom sliders to the main window's
		/// sliders and records their values. It reads the on/off settings, where "1" is checked and
		/// anything else, including a missing value, is unchecked. It fills the snapshot lists that
		/// PageOvriga_Unselecting restores from. It runs in the constructor, before the window
		/// loads.
		/// </summary>
		private void InitOvrigaInstallningar()
		{
			// If the main window has no element with one of these names, as yields null and
			// reading Value throws, so the names must match those in the main window.
			sl1 = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("scaleSliderForm") as Slider;
			scaleSliderGuideForm.DataContext = sl1;
			sl1OriginalValue = sl1.Value;
			sl2 = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("scaleSliderMenu") as Slider;
			scaleSliderGuideMenu.DataContext = sl2;
			sl2OriginalValue = sl2.Value;
			sl3 = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("scaleSliderRightNavPane") as Slider;
			scaleSliderGuideRightNavPane.DataContext = sl3;
			sl3OriginalValue = sl3.Value;
			sl4 = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("scaleSliderGuideDialoger") as Slider;
			scaleSliderGuideDialoger.DataContext = sl4;
			sl4OriginalValue = sl4.Value;
			sl5 = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("scaleSliderLeftNavPane") as Slider;
			scaleSliderGuideLeftNavPane.DataContext = sl5;
			sl5OriginalValue = sl5.Value;

			// This local reg hides the field of the same name for the rest of the method. The
			// crash-report flag comes from the key returned by GetRegistryForSkickaKrashfil; the
			// following flags come from the installningar key.
			ModifyRegistry reg = CoreMain.MainCore.Instance.GetRegistryForSkickaKrashfil();
			cbSkickaKrashfiler.IsChecked = reg.Read("silentbotmanager") == "1";
			reg = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
			cbOppnaInternetSidan.IsChecked = reg.Read("openinternetpage") == "1";
			cbCheckForUpdates.IsChecked = reg.Read("checkforupdates") == "1";
			cbUseMetadataFile.IsChecked = reg.Read("usemetadatafile") == "1";
			// Originals used to roll the three checkboxes back if the page is left without saving.
			silentBotManagerOriginalValue = cbSkickaKrashfiler.IsChecked.Value;
			showInternetPageOriginalValue = cbOppnaInternetSidan.IsChecked.Value;
			checkForUpdatesOriginalValue = cbCheckForUpdates.IsChecked.Value;

			cbKontrollBeforePrint.IsChecked = reg.Read("cbcontrolbeforeprint") == "1" ? true : false;
			cbKontrollBeforeSaving.IsChecked = reg.Read("cbcontrolbeforesaveing") == "1" ? true : false;
			cbKontrollBeforeExit.IsChecked = reg.Read("cbcontrolbeforeexit") == "1" ? true : false;
			cbVisaFel.IsChecked = reg.Read("cbshowerrors") == "1" ? true : false;
			cbVisaVarningar.IsChecked = reg.Read("cbshowwarnings") == "1" ? true : false;
			cbVisaTips.IsChecked = reg.Read("cbshowtips") == "1" ? true : false;
			// Snapshot taken in the same order that PageOvriga_Unselecting restores by index.
			DeklarationCheckBoxes.Add(cbKontrollBeforePrint.IsChecked);
			DeklarationCheckBoxes.Add(cbKontrollBeforeSaving.IsChecked);
			DeklarationCheckBoxes.Add(cbKontrollBeforeExit.IsChecked);
			DeklarationCheckBoxes.Add(cbVisaFel.IsChecked);
			DeklarationCheckBoxes.Add(cbVisaVarningar.IsChecked);
			DeklarationCheckBoxes.Add(cbVisaTips.IsChecked);

			cbWarnIfDiffHigher.IsChecked = reg.Read("cbwarnifdiffhigher") == "1" ? true : false;
			cbAvrundaSIE.IsChecked = reg.Read("cbavrundasie") == "1" ? true : false;
			tbWarnIfHigher.Text = reg.Read("tbwarnifhigher");
			tbAvrundaSIE.Text = reg.Read("tbavrundasie");
			// The stored value is "index;tag". Only the index is used, and a missing value throws
			// because Read returns null. The rounding combos are filled in WindowLoaded, which
			// runs after this, so the index set here on the still empty combo does not hold; the
			// saved index is kept in SIESettings and WindowLoaded applies it once the combos are filled.
			string[] split = reg.Read("cbchooser2value").Split(';');
			cbChooseR2Value.SelectedIndex = int.Parse(split[0]);
			split = reg.Read("cbchooser4value").Split(';');
			cbChooseR4Value.SelectedIndex = int.Parse(split[0]);
			split = reg.Read("cbchooseneneavalue").Split(';');
			cbChooseNENEAValue.SelectedIndex = int.Parse(split[0]);
			// Built in the SIESettings layout. Index 6 comes from split, which at this point holds
			// the NENEA value read just above.
			SIESettings.Add((cbWarnIfDiffHigher.IsChecked == true) ? "1" : "0");
			SIESettings.Add((cbAvrundaSIE.IsChecked == true) ? "1" : "0");
			SIESettings.Add(tbWarnIfHigher.Text);
			SIESettings.Add(tbAvrundaSIE.Text);
			SIESettings.Add(reg.Read("cbchooser2value").Split(';')[0]);
			SIESettings.Add(reg.Read("cbchooser4value").Split(';')[0]);
			SIESettings.Add(split[0]);

			cbAutomCalculateTax.IsChecked = reg.Read("cbautomcalculatetax") == "1" ? true : false;
			cbTomFormogenhet.IsChecked = reg.Read("cbtomformogenhet") == "1" ? true : false;
			cbUseAktielist.IsChecked = reg.Read("cbuseaktielist") == "1" ? true : false;
			cbGetaktieutdelning.IsChecked = reg.Read("cbgetaktieutdelning") == "1" ? true : false;
			cbAnnualJa.IsChecked = reg.Read("cbannualja") == "1" ? true : false;
			cbAnnualNej.IsChecked = reg.Read("cbannualnej") == "1" ? true : false;
			cbAnnual2Ja.IsChecked = reg.Read("cbannual2ja") == "1" ? true : false;
			cbAnnual2Nej.IsChecked = reg.Read("cbannual2nej") == "1" ? true : false;
			// The dividend option only applies with the share list: it is disabled and unchecked
			// when the share list is off, matching PageOvrigaCheckbox_Clicked.
			cbGetaktieutdelning.IsEnabled = cbUseAktielist.IsChecked.Value;
			if(!cbUseAktielist.IsChecked.Value)
			{
				cbGetaktieutdelning.IsChecked = false;
			}
			BlankettSettingsCheckBoxes.Add(cbAutomCalculateTax.IsChecked);
			BlankettSettingsCheckBoxes.Add(cbTomFormogenhet.IsChecked);
			BlankettSettingsCheckBoxes.Add(cbUseAktielist.IsChecked);
			BlankettSettingsCheckBoxes.Add(cbGetaktieutdelning.IsChecked);
			BlankettSettingsCheckBoxes.Add(cbAnnualJa.IsChecked);
			BlankettSettingsCheckBoxes.Add(cbAnnualNej.IsChecked);
			BlankettSettingsCheckBoxes.Add(cbAnnual2Ja.IsChecked);
			BlankettSettingsCheckBoxes.Add(cbAnnual2Nej.IsChecked);

			cbStatusKlar.IsChecked = reg.Read("statusKlar") == "1" ? true : false;
			cbStatusOppna.IsChecked = reg.Read("statusOppna") == "1" ? true : false;
			cbStatusSpara.IsChecked = reg.Read("statusSpara") == "1" ? true : false;
			cbStatusExportSRU.IsChecked = reg.Read("statusExportSRU") == "1" ? true : false;
			StatusCheckBoxes.Add(cbStatusKlar.IsChecked);
			StatusCheckBoxes.Add(cbStatusOppna.IsChecked);
			StatusCheckBoxes.Add(cbStatusSpara.IsChecked);
			StatusCheckBoxes.Add(cbStatusExportSRU.IsChecked);
		}

		private static void InitDokumentInstallningar()
		{

		}

		/// <summary>
		/// Saves the folder page when leaving it with Next. It first compares the stored document
		/// folder with pathToFiles, before SetPathToRegistry overwrites it, and points the open
		/// document's FileName at the new folder. It then writes the licence path and creates that
		/// folder if needed. Finally it stores the data, SIE and PDF paths, creating any missing
		/// folders.
		/// </summary>
		private void PageMapp_Unselecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
			// The flags' text must be exactly "ForwardProgress, NextPageCommand", so any other
			// navigation saves nothing.
			if (e.SelectionFlags.ToString() == "ForwardProgress, NextPageCommand")
			{
				reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";
				if (reg.Read("data") != pathToFiles)
				{
					if (WinSkattMainClass.WinSkattMain.Instance != null)
					{
						string dokPath = WinSkattMainClass.WinSkattMain.Instance.FileName;
						if (dokPath.Length != 0)
						{
							// Example: FileName "D:\Old\kund.sk7" gives dokPath "D:\Old". If
							// pathToFiles is "E:\New" and that folder exists, FileName becomes
							// "E:\New\kund.sk7". Replace changes every occurrence of dokPath in
							// the name.
							dokPath = dokPath.Remove(dokPath.LastIndexOf('\\'));
							if (Directory.Exists(pathToFiles))
							{
								if (pathToFiles != dokPath)
								{
									WinSkattMainClass.WinSkattMain.Instance.FileName = WinSkattMainClass.WinSkattMain.Instance.FileName.Replace(dokPath, pathToFiles);
								}
							}
						}
					}
				}

				// The licence path is written here, and its folder created, separately from
				// SetPathToRegistry, which has no case for it.
				string theRegKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\licens";
				reg.SubKey = theRegKey;
				reg.Write("licens", pathToLicens);
				if (!Directory.Exists(pathToLicens))
				{
					try
					{
						Directory.CreateDirectory(pathToLicens);
					}
					catch (Exception exc)
					{
						WinSkattMainClass.WinSkattMain.LogException(exc);
						CoreSharedResources.Dialogs.QuickMessage.Show("Kunde ej skapa mappen för licensfilen, det kan bero på att du inte har tillräckliga rättigheter. En loggfil över felet har skapats, kontakta programleverantören");
					}
				}
				// SetPathToRegistry option codes: 0 is data, 3 is SIE and 8 is PDF.
				SetPathToRegistry(pathToFiles, 0);
				SetPathToRegistry(pathToSIE, 3);
				SetPathToRegistry(pathToPDF, 8);
				// When the wizard was opened through InitMappinstallningar, it jumps to the
				// finished page and finishes after saving, then clears the flag so this happens
				// once.
				if (forceClose)
				{
					WizardCommands.GoToPage.Execute("PageFinished", this);
					wizard.ExecuteFinish();
					forceClose = false;
				}
			}
		}

		/// <summary>
		/// Reloads from the registry on entry, replacing unsaved edits.
		/// </summary>
		private void PageMapp_Selecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
			GetValuesFromRegistry();
		}

		/// <summary>
		/// Lets the user pick the document folder. The value "0" under the isAdmin switch blocks
		/// the change; any other value, or none, allows it. A folder that does not exist is
		/// replaced in the field by the public documents folder before the dialog opens, and stays
		/// so if the dialog is cancelled. The registry is written only when the page is left with
		/// Next.
		/// </summary>
		private void btnPathToFiles_Click(object sender, RoutedEventArgs e)
		{
			// The permission switch is the value read with an empty name under this key.
			reg.SubKey = @"Software\BL\winsystem\besk2017\isAdmin\enableDataMappWS";
			if (reg.Read("") == "0")
			{
				CoreSharedResources.Dialogs.QuickMessage.Show("Du har inte rättigheter att genomföra denna ändring!");
				return;
			}
			if (!Directory.Exists(pathToFiles))
			{
				pathToFiles = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
			}
			// A cancelled dialog returns "", so the field and text box keep their values.
			string path = OpenFileDlg(pathToFiles);
			if (path.Length != 0)
			{
				pathToFiles = path;
				if (path.Length > 65)
				{
					path = GetShortName(path);
				}
				tBoxPathDeklarationsfiler.Text = path;
			}
		}

		/// <summary>
		/// Shortens a long path for display. It keeps the root up to its first backslash, inserts
		/// "...", and keeps everything from the first backslash at or after one third of the
		/// length. For a 90-character path starting "C:\" with a backslash at index 33, spot1 is 2
		/// and spot2 is 33. The result is "C:\", then "...", then the last 57 characters: 63 in
		/// all. If no backslash is in the first three characters, spot1 is -1 and the result starts
		/// with "...". Callers pass only paths over 65 characters.
		/// </summary>
		private static string GetShortName(string path)
		{
			int spot1 = path.IndexOf("\\", 0, 3);
			int spot2 = path.IndexOf("\\", path.Length / 3);
			return path.Substring(0, spot1 + 1) +
						"..." +
						path.Remove(0, spot2);
		}

		/// <summary>
		/// Shows a folder picker starting at path. It returns the chosen folder, or "" when the
		/// dialog is not confirmed with OK.
		/// </summary>
		private static string OpenFileDlg(string path)
		{
			System.Windows.Forms.FolderBrowserDialog dialog = new System.Windows.Forms.FolderBrowserDialog();
			dialog.SelectedPath = path;
			if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				return dialog.SelectedPath;
			}
			return "";
		}

		/// <summary>
		/// Same permission check, start folder and display rules as btnPathToFiles_Click, for the
		/// SIE folder under its own isAdmin switch.
		/// </summary>
		private void btnPathToSIE_Click(object sender, RoutedEventArgs e)
		{
			reg.SubKey = @"Software\BL\winsystem\besk2017\isAdmin\enableSIEMappWS";
			if (reg.Read("") == "0")
			{
				CoreSharedResources.Dialogs.QuickMessage.Show("Du har inte rättigheter att genomföra denna ändring!");
				return;
			}
			if (!Directory.Exists(pathToSIE))
			{
				pathToSIE = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
			}
			string path = OpenFileDlg(pathToSIE);
			if (path.Length != 0)
			{
				pathToSIE = path;
				if (path.Length > 65)
				{
					path = GetShortName(path);
				}
				tBoxPathSiefiler.Text = path;
			}
		}

		/// <summary>
		/// Same pattern for the PDF folder; the displayed text also has doubled backslashes
		/// collapsed.
		/// </summary>
		private void btnPathToPDF_Click(object sender, RoutedEventArgs e)
		{
			reg.SubKey = @"Software\BL\winsystem\besk2017\isAdmin\enablePDFPrintWS";
			if (reg.Read("") == "0")
			{
				CoreSharedResources.Dialogs.QuickMessage.Show("Du har inte rättigheter att genomföra denna ändring!");
				return;
			}
			if (!Directory.Exists(pathToPDF))
			{
				pathToPDF = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
			}
			string path = OpenFileDlg(pathToPDF);
			if (path.Length != 0)
			{
				pathToPDF = path;
				if (path.Length > 65)
				{
					path = GetShortName(path);
				}
				tBoxPathPdffiler.Text = path.Replace("\\\\", "\\");
			}
		}

		/// <summary>
		/// Picks the internal backup folder. Unlike the other folder buttons, it completes and
		/// saves a folder outside the document folder at once. "Intern Säkerhetskopiering" is
		/// appended unless the path already contains it, the folder is created with a message if
		/// missing, and the path is written to the registry. A folder inside the document folder is
		/// only shown here, and PageSakerhet_Unselecting saves it later.
		/// </summary>
		private void btnPathInternFolder_Click(object sender, RoutedEventArgs e)
		{
			reg.SubKey = @"Software\BL\winsystem\besk2017\isAdmin\enableBackupMapparWS";
			if (reg.Read("") == "0")
			{
				CoreSharedResources.Dialogs.QuickMessage.Show("Du har inte rättigheter att genomföra denna ändring!");
				return;
			}
			if (!Directory.Exists(pathToInternFolder))
			{
				pathToInternFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
			}
			string path = OpenFileDlg(pathToInternFolder);
			// Reloads pathToFiles from the stored document folder, falling back to the field when
			// nothing is stored. The test below, and the field itself, then use the saved value
			// rather than any unsaved pick on the folder page.
			reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";
			pathToFiles = reg.Read("data") ?? pathToFiles;
			// The test is a substring check on the whole path. With document folder "D:\Dok",
			// choosing "D:\Backup" gives "D:\Backup\Intern Säkerhetskopiering", while
			// "D:\Dok\Kopior" is kept as chosen. A cancelled dialog gives "" and skips this block.
			if (!path.Contains(pathToFiles) && path != "")
			{
				if (!path.Contains("Intern Säkerhetskopiering"))
				{
					path = path + @"\Intern Säkerhetskopiering";
				}
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
					CoreSharedResources.Dialogs.QuickMessage.Show("Mappen " + path + " har skapats.");
				}
				reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\backupintern";
				reg.Write("backupintern", path);
			}
			// After either branch, a non-empty path becomes the field that
			// PageSakerhet_Unselecting saves, and its shortened form is shown.
			if (path.Length != 0)
			{
				pathToInternFolder = path;
				if (path.Length > 65)
				{
					path = GetShortName(path);
				}
				tBoxPathInternFolder.Text = path.Replace("\\\\", "\\");
			}
		}

		/// <summary>
		/// Same steps as btnPathInternFolder_Click for the external backup folder, with the
		/// subfolder "Extern Säkerhetskopiering" and its own registry key.
		/// </summary>
		private void btnPathExternFolder_Click(object sender, RoutedEventArgs e)
		{
			reg.SubKey = @"Software\BL\winsystem\besk2017\isAdmin\enableBackupMapparWS";
			if (reg.Read("") == "0")
			{
				CoreSharedResources.Dialogs.QuickMessage.Show("Du har inte rättigheter att genomföra denna ändring!");
				return;
			}
			if (!Directory.Exists(pathToExternFolder))
			{
				pathToExternFolder = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
			}
			string path = OpenFileDlg(pathToExternFolder);
			reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";
			pathToFiles = reg.Read("data") ?? pathToFiles;
			if (!path.Contains(pathToFiles) && path != "")
			{
				if (!path.Contains("Extern Säkerhetskopiering"))
				{
					path = path + @"\Extern Säkerhetskopiering";
				}
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
					CoreSharedResources.Dialogs.QuickMessage.Show("Mappen " + path + " har skapats.");
				}
				reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\backupextern";
				reg.Write("backupextern", path);
			}
			if (path.Length != 0)
			{
				pathToExternFolder = path;
				if (path.Length > 65)
				{
					path = GetShortName(path);
				}
				tBoxPathExternFolder.Text = path.Replace("\\\\", "\\");
			}
		}

		/// <summary>
		/// Same steps for the daily backup-all folder. The subfolder is "Daglig säkerhetskopiering
		/// alla", and the value is written as backupexternall under the backupextern key, where
		/// GetValuesFromRegistry reads it.
		/// </summary>
		private void btnPathExternFolderAll_Click(object sender, RoutedEventArgs e)
		{
			reg.SubKey = @"Software\BL\winsystem\besk2017\isAdmin\enableBackupMapparWS";
			if (reg.Read("") == "0")
			{
				CoreSharedResources.Dialogs.QuickMessage.Show("Du har inte rättigheter att genomföra denna ändring!");
				return;
			}
			if (!Directory.Exists(pathToExternFolderAll))
			{
				pathToExternFolderAll = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
			}
			string path = OpenFileDlg(pathToExternFolderAll);
			reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";
			pathToFiles = reg.Read("data") ?? pathToFiles;
			if (!path.Contains(pathToFiles) && path != "")
			{
				if (!path.Contains("Daglig säkerhetskopiering alla"))
				{
					path = path + @"\Daglig säkerhetskopiering alla";
				}
				if (!Directory.Exists(path))
				{
					Directory.CreateDirectory(path);
					CoreSharedResources.Dialogs.QuickMessage.Show("Mappen " + path + " har skapats.");
				}
				reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\backupextern";
				reg.Write("backupexternall", path);
			}
			if (path.Length != 0)
			{
				pathToExternFolderAll = path;
				if (path.Length > 65)
				{
					path = GetShortName(path);
				}
				tBoxPathExternFolderAll.Text = path.Replace("\\\\", "\\");
			}
		}

		private void CheckBoxBackupOnExitClicked(object sender, RoutedEventArgs e)
		{
		}

		private void NoOfCopiesChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private void SetIntervalChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		/// <summary>
		/// Writes one stored setting chosen by option code. For folder codes it creates the folder
		/// if missing, logging and reporting a failure instead of throwing. Codes: 0 documents, 2
		/// internal backup, 3 SIE, 4 external backup, 5 backup-all path plus its on-exit flag, 8
		/// PDF, and 9 the backup checkboxes, intervals and copy counts. Code 9 ignores path.
		/// </summary>
		private void SetPathToRegistry(string path, int option)
		{
			string regKey = "";
			if (option == 0)
			{
				regKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";
				reg.SubKey = regKey;
				reg.Write("data", path);
				if (!Directory.Exists(path))
				{
					try
					{
						Directory.CreateDirectory(path);
					}
					catch (Exception exc)
					{
						WinSkattMainClass.WinSkattMain.LogException(exc);
						CoreSharedResources.Dialogs.QuickMessage.Show("Kunde ej skapa dokumentmappen, det kan bero på att du inte har tillräckliga rättigheter. En loggfil över felet har skapats, kontakta programleverantören");
					}
				}
			}
			else if (option == 2) // backupintern
			{
				regKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\backupintern";
				reg.SubKey = regKey;
				reg.Write("backupintern", path);
				if (!Directory.Exists(path))
				{
					try
					{
						Directory.CreateDirectory(path);
					}
					catch (Exception exc)
					{
						WinSkattMainClass.WinSkattMain.LogException(exc);
						CoreSharedResources.Dialogs.QuickMessage.Show("Kunde ej skapa mappen för intern säkerhetskopiering, det kan bero på att du inte har tillräckliga rättigheter. En loggfil över felet har skapats, kontakta programleverantören");
					}
				}
			}
			else if (option == 3) // Sie
			{
				regKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\sie";
				reg.SubKey = regKey;
				reg.Write("sie", path);
				if (!Directory.Exists(path))
				{
					try
					{
						Directory.CreateDirectory(path);
					}
					catch (Exception exc)
					{
						WinSkattMainClass.WinSkattMain.LogException(exc);
						CoreSharedResources.Dialogs.QuickMessage.Show("Kunde ej skapa mappen för SIE-filer, det kan bero på att du inte har tillräckliga rättigheter. En loggfil över felet har skapats, kontakta programleverantören");
					}
				}
			}
			else if (option == 4) // backupextern
			{
				regKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\backupextern";
				reg.SubKey = regKey;
				reg.Write("backupextern", path);
				if (!Directory.Exists(path))
				{
					try
					{
						Directory.CreateDirectory(path);
					}
					catch (Exception exc)
					{
						WinSkattMainClass.WinSkattMain.LogException(exc);
						CoreSharedResources.Dialogs.QuickMessage.Show("Kunde ej skapa mappen för extern säkerhetskopiering, det kan bero på att du inte har tillräckliga rättigheter. En loggfil över felet har skapats, kontakta programleverantören");
					}
				}
			}
			else if (option == 5) // backupexternall
			{
				// Code 5 stores the path and the on-exit flag under the backupextern key without
				// creating the folder.
				regKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\backupextern";
				reg.SubKey = regKey;
				reg.Write("backupexternall", path);
				if (checkBoxBackupAll.IsChecked.Value)
				{
					reg.Write("backupexternallonexit", "1");
				}
				else
				{
					reg.Write("backupexternallonexit", "0");
				}
			}
			else if (option == 8) // Pdf
			{
				regKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\pdf";
				reg.SubKey = regKey;
				reg.Write("pdf", path);
				if (!Directory.Exists(path))
				{
					try
					{
						Directory.CreateDirectory(path);
					}
					catch (Exception exc)
					{
						WinSkattMainClass.WinSkattMain.LogException(exc);
						CoreSharedResources.Dialogs.QuickMessage.Show("Kunde ej skapa mappen för PDF-dokument, det kan bero på att du inte har tillräckliga rättigheter. En loggfil över felet har skapats, kontakta programleverantören");
					}
				}
			}
			else if (option == 9) // Intervall Intern och Extern
			{
				// Code 9 saves the backup page's checkboxes as "1"/"0" and its combos as display
				// text, which GetValuesFromRegistry restores through Text.
				reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\installningar";
				if (chBox_Copy.IsChecked.Value)
				{
					reg.Write("backupFileOnClose", "1");
				}
				else
				{
					reg.Write("backupFileOnClose", "0");
				}
				if (checkBoxBackupAll.IsChecked.Value)
				{
					reg.Write("backupAllFilesOnClose", "1");
				}
				else
				{
					reg.Write("backupAllFilesOnClose", "0");
				}
				reg.Write("timeIntervalIntern", coBoxTimeIntervalIntern.Text);
				reg.Write("noOfCopiesIntern", coBoxNoOfCopiesIntern.Text);
				reg.Write("timeIntervalExtern", coBoxTimeIntervalExtern.Text);
				reg.Write("noOfCopiesExtern", coBoxNoOfCopiesExtern.Text);
				// Automatic backup is on unless the internal interval is index 0, "Ingen
				// kopiering". For example, "15 minuter" at index 2 turns it on.
				WinSkattMainClass.WinSkattMain.Instance.AutoBackupEnabled = (coBoxTimeIntervalIntern.SelectedIndex == 0) ? false : true;
			}
		}

		/// <summary>
		/// Picks the licence folder. A folder that does not exist is first replaced in the field by
		/// the public documents folder. The chosen path must pass CheckPathToProgram or nothing
		/// more changes, and a cancelled dialog also leaves the field alone. PageMapp_Unselecting
		/// saves the path and creates the folder.
		/// </summary>
		private void LicensClicked(object sender, RoutedEventArgs e)
		{
			if (!Directory.Exists(pathToLicens))
			{
				pathToLicens = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments);
			}
			string path = OpenFileDlg(pathToLicens);
			if (!WinSkattMainClass.WinSkattMain.Instance.CheckPathToProgram(path))
			{
				return;
			}
			if (path != "")
			{
				pathToLicens = path;
				if (path.Length > 65)
				{
					path = GetShortName(path);
				}
				tbLicens.Text = path;
			}
		}

		/// <summary>
		/// Saves the backup page on Next: the three folder paths first, then the checkboxes,
		/// intervals and copy counts. It finishes the wizard if it was opened through initBackup.
		/// </summary>
		private void PageSakerhet_Unselecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
			if (e.SelectionFlags.ToString() == "ForwardProgress, NextPageCommand")
			{
				SetPathToRegistry(pathToInternFolder, 2); // backupintern
				SetPathToRegistry(pathToExternFolder, 4); // backupextern
				SetPathToRegistry(pathToExternFolderAll, 5); // backupexternall
				SetPathToRegistry("", 7);
				SetPathToRegistry("", 9); // Intervall
				if (forceClose)
				{
					WizardCommands.GoToPage.Execute("PageFinished", this);
					wizard.ExecuteFinish();
					forceClose = false;
				}
			}
		}

		/// <summary>
		/// Reloads the backup controls from the registry, replacing unsaved edits.
		/// </summary>
		private void PageSakerhet_Selecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
			GetValuesFromRegistry();
		}

		/// <summary>
		/// When the permission switch reads "0", it shows a message and disables the six file-name
		/// options. They still show the stored choice because GetValuesFromRegistry runs
		/// afterwards, and nothing in this window enables them again.
		/// </summary>
		private void PageFilnamn_Selecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
			reg.SubKey = @"Software\BL\winsystem\besk2017\isAdmin\enableChangeFilnamnAndTypWS";
			if (reg.Read("") == "0")
			{
				QuickMessage.Show("Du har inte rättigheter att ändra filnamnsinställning!");
				checkBoxPersonnummer8.IsEnabled = false;
				checkBoxPersonnummer10.IsEnabled = false;
				checkBoxTaxeringsar.IsEnabled = false;
				checkBoxKundnummer.IsEnabled = false;
				checkBoxLongNameTaxYear.IsEnabled = false ;
				checkBoxLongNameYear.IsEnabled = false;
			}
			GetValuesFromRegistry();
		}

		/// <summary>
		/// Writes the code of the first checked option, in the order shown; with none checked it
		/// writes "5". The codes match the mapping in GetValuesFromRegistry.
		/// </summary>
		private void PageFilnamn_Unselecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
			if (e.SelectionFlags.ToString() == "ForwardProgress, NextPageCommand")
			{
				reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\filNamn\filNamnTyp";
				if (checkBoxPersonnummer8.IsChecked.Value)
				{
					reg.Write("filNamnTyp", "0");
				}
				else if (checkBoxPersonnummer10.IsChecked.Value)
				{
					reg.Write("filNamnTyp", "1");
				}
				else if (checkBoxTaxeringsar.IsChecked.Value)
				{
					reg.Write("filNamnTyp", "2");
				}
				else if (checkBoxKundnummer.IsChecked.Value)
				{
					reg.Write("filNamnTyp", "3");
				}
				else if (checkBoxLongNameTaxYear.IsChecked.Value)
				{
					reg.Write("filNamnTyp", "4");
				}
				else // checkBoxLongNameYear
				{
					reg.Write("filNamnTyp", "5");
				}			
			}
		}

		/// <summary>
		/// Loads the print page from the print settings manager: colour format, margins, options,
		/// printer list, tray states, page details, font and footer. A wait cursor is shown during
		/// the printer queries and reset at the end.
		/// </summary>
		private void PageUtskrift_Selecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
			System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Wait);

			if (WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetColorFormat() == ColorFormat.Grayscale)
			{
				radioButtonColorFormat_Grayscale.IsChecked = true;
			}
			else if (WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetColorFormat() == ColorFormat.OnlyBlackOrWhite)
			{
				radioButtonColorFormat_OnlyBlackOrWhite.IsChecked = true;
			}
			else if (WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetColorFormat() == ColorFormat.Color)
			{
				radioButtonColorFormat_Color.IsChecked = true;
			}
			WinSkattMainClass.WinSkattMain.CPrintSettingsManager.MarginsObject marginsObject = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetMargins();
			YMarginsPaper.Value = marginsObject.YMarginsPaper;
			YMarginsSKV.Value = marginsObject.YMarginsSKV;
			XMarginsPaperOdd.Value = marginsObject.XMarginsPaperOdd;
			XMarginsPaperEven.Value = marginsObject.XMarginsPaperEven;
			XMarginsSKVOdd.Value = marginsObject.XMarginsSKVOdd;
			XMarginsSKVEven.Value = marginsObject.XMarginsSKVEven;
			WinSkattMainClass.WinSkattMain.CPrintSettingsManager.MinorVariablesObject minorVariablesObject = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetMinorVariables();
			Foresla_sida_istallet_for_blankett_pa_utskriftsmenyn.IsChecked = minorVariablesObject.Foresla_sida_istallet_for_blankett_pa_utskriftsmenyn;
			Skriv_ut_pa_A3.IsChecked = minorVariablesObject.Skriv_ut_pa_A3;
			Anvand_skrivarens_installningar.IsChecked = minorVariablesObject.Anvand_skrivarens_installningar;
			Manual_duplex.IsChecked = minorVariablesObject.Manual_duplex;
			KombineraSetDuplex.IsChecked = minorVariablesObject.KombineraSetDuplex;
			ForenkladUtskrift.IsChecked = minorVariablesObject.ForenkladUtskrift;

			// The printer combo and tray lists must be filled before the page details below,
			// because those indexes are checked against the item counts. With simplified printing
			// checked, EnablePrintSettings is skipped and the tray lists are not refilled.
			InitializeSkrivareCombo();
			if (ForenkladUtskrift.IsChecked.Value == false)
			{
				EnablePrintSettings(Anvand_skrivarens_installningar.IsChecked.Value);
			}
			WinSkattMainClass.WinSkattMain.CPrintSettingsManager.PageDetailsObject pageDetailsObject = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetPageDetails();

			// A stored index is used only if the combo has that many items; otherwise it falls
			// back to portrait, single-sided or tray 0. A stored A4 tray 3 on a printer with two
			// bins gives 2 < 4, so tray 0 is selected. A stored orientation 1 with two items gives
			// 2 < 2, which is false, so 1 is kept.
			A4_Orientering.SelectedIndex = A4_Orientering.Items.Count < ((int)pageDetailsObject.A4_Orientering) + 1 ? (int)WinSkattMainClass.WinSkattMain.CPrintSettingsManager.PageDetailsObject.Orientering.Staende : (int)pageDetailsObject.A4_Orientering;
			A4_Duplex.SelectedIndex = A4_Duplex.Items.Count < ((int)pageDetailsObject.A4_Duplex) + 1 ? (int)WinSkattMainClass.WinSkattMain.CPrintSettingsManager.PageDetailsObject.Duplex.Enkelsidig : (int)pageDetailsObject.A4_Duplex;
			A4_Fack.SelectedIndex = A4_Fack.Items.Count < pageDetailsObject.A4_Fack + 1 ? 0 : pageDetailsObject.A4_Fack;
			A3_Orientering.SelectedIndex = A3_Orientering.Items.Count < ((int)pageDetailsObject.A3_Orientering) + 1 ? (int)WinSkattMainClass.WinSkattMain.CPrintSettingsManager.PageDetailsObject.Orientering.Staende : (int)pageDetailsObject.A3_Orientering;
			A3_Duplex.SelectedIndex = A3_Duplex.Items.Count < ((int)pageDetailsObject.A3_Duplex) + 1 ? (int)WinSkattMainClass.WinSkattMain.CPrintSettingsManager.PageDetailsObject.Duplex.Enkelsidig : (int)pageDetailsObject.A3_Duplex;
			A3_Fack.SelectedIndex = A3_Fack.Items.Count < pageDetailsObject.A3_Fack + 1 ? 0 : pageDetailsObject.A3_Fack;
			WinSkattMainClass.WinSkattMain.CPrintSettingsManager.TeckenSnittObject teckenSnittObject = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetTeckenSnittVariables();
			FetCheckBox.IsChecked = teckenSnittObject.isFetStil;
			KursivCheckBox.IsChecked = teckenSnittObject.isKursiv;
			// Text size codes 0 to 3 select the 11 to 14 radio buttons; any other code selects 11.
			switch (teckenSnittObject.textSize)
			{
				case 0:
					{
						Size11RadionButton.IsChecked = true;
						Size12RadionButton.IsChecked = false;
						Size13RadionButton.IsChecked = false;
						Size14RadionButton.IsChecked = false;
						break;
					}
				case 1:
					{
						Size11RadionButton.IsChecked = false;
						Size12RadionButton.IsChecked = true;
						Size13RadionButton.IsChecked = false;
						Size14RadionButton.IsChecked = false;
						break;
					}
				case 2:
					{
						Size11RadionButton.IsChecked = false;
						Size12RadionButton.IsChecked = false;
						Size13RadionButton.IsChecked = true;
						Size14RadionButton.IsChecked = false;
						break;
					}
				case 3:
					{
						Size11RadionButton.IsChecked = false;
						Size12RadionButton.IsChecked = false;
						Size13RadionButton.IsChecked = false;
						Size14RadionButton.IsChecked = true;
						break;
					}
				default:
					{
						Size11RadionButton.IsChecked = true;
						Size12RadionButton.IsChecked = false;
						Size13RadionButton.IsChecked = false;
						Size14RadionButton.IsChecked = false;
						break;
					}
			}
			WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables footNoteVariables = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.GetFootNoteVariables();
			progNameCheckBox.IsChecked = footNoteVariables.showVersion;
			datumCheckBox.IsChecked = footNoteVariables.showDate;
			klockslagCheckBox.IsChecked = footNoteVariables.showClock;
			pagenrCheckBox.IsChecked = footNoteVariables.showPageNr;
			logotypCheckBox.IsChecked = footNoteVariables.showLogotyp;
			skatteberakningCheckBox.IsChecked = footNoteVariables.skatteberakning;
			foljebrevCheckBox.IsChecked = footNoteVariables.foljebrev;
			logoFilePath.Text = footNoteVariables.logoPath;
			Text1.Text = footNoteVariables.text1;
			Text2.Text = footNoteVariables.text2;
			Text3.Text = footNoteVariables.text3;
			// Alignment Ingen matches no case and leaves the three radio buttons as they were.
			switch (footNoteVariables.alignment)
			{
				case WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.CenterStall:
					{
						centerRadioButton.IsChecked = true;
						leftRadioButton.IsChecked = false;
						rightRadioButton.IsChecked = false;
						break;
					}
				case WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Hogerstall:
					{
						centerRadioButton.IsChecked = false;
						leftRadioButton.IsChecked = false;
						rightRadioButton.IsChecked = true;
						break;
					}
				case WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Vansterstall:
					{
						centerRadioButton.IsChecked = false;
						leftRadioButton.IsChecked = true;
						rightRadioButton.IsChecked = false;
						break;
					}
			}
			// With the logo option off, the choose button is disabled and the shown logo path
			// cleared, so saving stores an empty path.
			if (logotypCheckBox.IsChecked.Value)
			{
				chooseLogoButton.IsEnabled = true;
			}
			else
			{
				chooseLogoButton.IsEnabled = false;
				logoFilePath.Text = "";
			}
			System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Arrow);
		}

		/// <summary>
		/// Saves the print page on Next: printer name, colour format, margins, options, page
		/// details by combo index, font and footer. It then finishes the wizard if it was opened
		/// through InitUtskrift.
		/// </summary>
		private void PageUtskrift_Unselecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
			if (e.SelectionFlags.ToString() == "ForwardProgress, NextPageCommand")
			{
				reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\installningar";
				if(cbSkrivare.SelectedItem != null)
				{
					reg.Write("Skrivare", cbSkrivare.SelectedItem.ToString());
				}
				if (radioButtonColorFormat_Grayscale.IsChecked.Value)
				{
					WinSkattMainClass.WinSkattMain.CPrintSettingsManager.SetColorFormat(ColorFormat.Grayscale);
				}
				else if (radioButtonColorFormat_OnlyBlackOrWhite.IsChecked.Value)
				{
					WinSkattMainClass.WinSkattMain.CPrintSettingsManager.SetColorFormat(ColorFormat.OnlyBlackOrWhite);
				}
				else if (radioButtonColorFormat_Color.IsChecked.Value)
				{
					WinSkattMainClass.WinSkattMain.CPrintSettingsManager.SetColorFormat(ColorFormat.Color);
				}
				// The margin controls' nullable Value is read with .Value, so each must hold a
				// number when saving.
				WinSkattMainClass.WinSkattMain.CPrintSettingsManager.SetMargins(new WinSkattMainClass.WinSkattMain.CPrintSettingsManager.MarginsObject(YMarginsPaper.Value.Value, YMarginsSKV.Value.Value, XMarginsPaperOdd.Value.Value, XMarginsPaperEven.Value.Value, XMarginsSKVOdd.Value.Value, XMarginsSKVEven.Value.Value));
				WinSkattMainClass.WinSkattMain.CPrintSettingsManager.SetMinorVariables(new WinSkattMainClass.WinSkattMain.CPrintSettingsManager.MinorVariablesObject(Foresla_sida_istallet_for_blankett_pa_utskriftsmenyn.IsChecked.Value, Skriv_ut_pa_A3.IsChecked.Value, Anvand_skrivarens_installningar.IsChecked.Value, Manual_duplex.IsChecked.Value, KombineraSetDuplex.IsChecked.Value, ForenkladUtskrift.IsChecked.Value));
				WinSkattMainClass.WinSkattMain.CPrintSettingsManager.SetPageDetails(new WinSkattMainClass.WinSkattMain.CPrintSettingsManager.PageDetailsObject(A4_Orientering.SelectedIndex, A4_Duplex.SelectedIndex, A4_Fack.SelectedIndex, A3_Orientering.SelectedIndex, A3_Duplex.SelectedIndex, A3_Fack.SelectedIndex));
				// Reverse of the mapping in PageUtskrift_Selecting: size 12 gives 1, 13 gives 2,
				// 14 gives 3, and anything else gives 0.
				int teckenSnittIndex = 0;
				if (Size12RadionButton.IsChecked == true)
				{
					teckenSnittIndex = 1;
				}
				else if (Size13RadionButton.IsChecked == true)
				{
					teckenSnittIndex = 2;
				}
				else if (Size14RadionButton.IsChecked == true)
				{
					teckenSnittIndex = 3;
				}
				WinSkattMainClass.WinSkattMain.CPrintSettingsManager.SetTeckenSnittVariables(new WinSkattMainClass.WinSkattMain.CPrintSettingsManager.TeckenSnittObject((bool)FetCheckBox.IsChecked, (bool)KursivCheckBox.IsChecked, teckenSnittIndex));
				// Starts at Ingen. The checks run centre, left, right, so if more than one is
				// checked the last wins; with none checked it stays Ingen.
				WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment alignment = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Ingen;
				if (centerRadioButton.IsChecked == true)
				{
					alignment = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.CenterStall;
				}
				if (leftRadioButton.IsChecked == true)
				{
					alignment = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Vansterstall;
				}
				if (rightRadioButton.IsChecked == true)
				{
					alignment = WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables.TextAlignment.Hogerstall;
				}
				WinSkattMainClass.WinSkattMain.CPrintSettingsManager.SetFootNoteVariables(new WinSkattMainClass.WinSkattMain.CPrintSettingsManager.FootNoteVariables(alignment, (bool)progNameCheckBox.IsChecked, (bool)datumCheckBox.IsChecked, (bool)klockslagCheckBox.IsChecked, (bool)pagenrCheckBox.IsChecked, (bool)logotypCheckBox.IsChecked, (bool)skatteberakningCheckBox.IsChecked, (bool)foljebrevCheckBox.IsChecked, logoFilePath.Text, Text1.Text.Trim(), Text2.Text.Trim(), Text3.Text.Trim()));

				if (forceClose)
				{
					WizardCommands.GoToPage.Execute("PageFinished", this);
					wizard.ExecuteFinish();
					forceClose = false;
				}
			}
		}

		/// <summary>
		/// Only toggles the enabled state; passing false for addItems keeps the current tray items
		/// and selections.
		/// </summary>
		private void Anvand_skrivarens_installningar_Clicked(object sender, RoutedEventArgs e)
		{
			EnablePrintSettings(Anvand_skrivarens_installningar.IsChecked == true, false);
		}

		/// <summary>
		/// The three colour radio buttons are kept mutually exclusive by hand: checking one
		/// unchecks the other two.
		/// </summary>
		private void radioButtonColorFormat_Grayscale_Checked(object sender, RoutedEventArgs e)
		{
			if (radioButtonColorFormat_Grayscale.IsChecked == true)
			{
				radioButtonColorFormat_OnlyBlackOrWhite.IsChecked = false;
				radioButtonColorFormat_Color.IsChecked = false;
			}
		}

		private void radioButtonColorFormat_OnlyBlackOrWhite_Checked(object sender, RoutedEventArgs e)
		{
			if (radioButtonColorFormat_OnlyBlackOrWhite.IsChecked == true)
			{
				radioButtonColorFormat_Grayscale.IsChecked = false;
				radioButtonColorFormat_Color.IsChecked = false;
			}
		}

		private void radioButtonColorFormat_Color_Checked(object sender, RoutedEventArgs e)
		{
			if (radioButtonColorFormat_Color.IsChecked == true)
			{
				radioButtonColorFormat_Grayscale.IsChecked = false;
				radioButtonColorFormat_OnlyBlackOrWhite.IsChecked = false;
			}
		}

		/// <summary>
		/// Lets the user choose a logo image file. The filter has one entry per installed image
		/// encoder plus "All Files". A confirmed choice goes into the logo path box and is saved
		/// with the footer settings on Next.
		/// </summary>
		private void LogoChoosePath(object sender, RoutedEventArgs e)
		{
			object settingsLink = sender;
			if (!(settingsLink is Button))
			{
				return;
			}
			string startSearchFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			System.Windows.Forms.OpenFileDialog oFD = new System.Windows.Forms.OpenFileDialog();
			oFD.InitialDirectory = startSearchFolder;
			oFD.RestoreDirectory = true;
			oFD.Title = "Välj logotyp";
			oFD.Filter = "";

			#region Create filter
			ImageCodecInfo[] info = ImageCodecInfo.GetImageEncoders();
			string tempString = string.Empty;
			foreach (ImageCodecInfo ici in info)
			{
				// The codec name loses its first eight characters and "Codec" becomes "Filer". For
				// example, "Built-in BMP Codec" becomes " BMP Codec", then "BMP Filer" after the
				// replace and trim.
				string temp = ici.CodecName.Substring(8).Replace("Codec", "Filer").Trim();
				// Each entry is "name (extensions)|extensions", joined to the previous ones by
				// "|", which gives the description and pattern pairs the dialog's filter expects.
				oFD.Filter = String.Format("{0}{1}{2} ({3})|{3}", oFD.Filter, tempString, temp, ici.FilenameExtension);
				tempString = "|";
			}
			oFD.Filter = String.Format("{0}{1}{2} ({3})|{3}", oFD.Filter, tempString, "All Files", "*.*");
			oFD.DefaultExt = ".png";
			#endregion

			if (oFD.ShowDialog() == System.Windows.Forms.DialogResult.OK)
			{
				string searchLink = oFD.FileName;
				logoFilePath.Text = searchLink;
			}
		}

		/// <summary>
		/// Handler for the logo checkbox: unchecking disables the choose button and clears the
		/// path, and checking enables the button.
		/// </summary>
		private void CheckBox_Clicked(object sender, RoutedEventArgs e)
		{
			CheckBox logotyp = sender as CheckBox;
			if (logotyp == null)
			{
				return;
			}
			if (logotyp.IsChecked.Value)
			{
				chooseLogoButton.IsEnabled = true;
			}
			else
			{
				chooseLogoButton.IsEnabled = false;
				logoFilePath.Text = "";
			}
		}

		/// <summary>
		/// Fills the theme combo on the first visit only. Tag "skip" makes
		/// PageOvrigaTema_SelectionChanged ignore selection changes while items are added. It is
		/// cleared before the current theme is selected, and that index is kept for
		/// PageOvriga_Cancel.
		/// </summary>
		private void PageOvriga_Selecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
			if (PageOvrigaTema.Items.Count == 0)
			{
				PageOvrigaTema.Tag = "skip";
				for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.ThemeManager.AvailableThemes.Count; i++)
				{
					ComboBoxItem newItem = new ComboBoxItem();
					newItem.Content = WinSkattMainClass.WinSkattMain.Instance.ThemeManager.AvailableThemes[i];
					PageOvrigaTema.Items.Add(newItem);
				}
				PageOvrigaTema.Tag = null;
				selectedIndexThemeOrig = WinSkattMainClass.WinSkattMain.Instance.ThemeManager.CurrentTheme;
				PageOvrigaTema.SelectedIndex = WinSkattMainClass.WinSkattMain.Instance.ThemeManager.CurrentTheme;
			}
		}

		/// <summary>
		/// On Next, applies the chosen theme to the main window, stores the theme index and the
		/// five zoom values, and writes each checkbox as "1"/"0" and each text as is. It refreshes
		/// the originals and snapshots so a later rollback returns to what was just saved. Any
		/// other exit restores the checkboxes, SIE fields and rounding combos from those snapshots.
		/// </summary>
		private void PageOvriga_Unselecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
			if (e.SelectionFlags.ToString() == "ForwardProgress, NextPageCommand")
			{
				WinSkattMainClass.WinSkattMain.Instance.ThemeManager.CurrentTheme = PageOvrigaTema.SelectedIndex;
				WinSkattMainClass.WinSkattMain.Instance.ThemeManager.SetTheme(WinSkattMainClass.WinSkattMain.Instance.MainWindow);
				// These locals hide the slider fields but find the same main-window sliders by
				// name.
				Slider sl2 = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("scaleSliderMenu") as Slider;
				Slider sl1 = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("scaleSliderForm") as Slider;
				Slider sl3 = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("scaleSliderRightNavPane") as Slider;
				Slider sl5 = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("scaleSliderLeftNavPane") as Slider;
				Slider sl4 = WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindName("scaleSliderGuideDialoger") as Slider;

				reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\installningar";
				reg.Write("themeIndex", PageOvrigaTema.SelectedIndex.ToString());
				reg.Write("zoomMeny", sl2.Value.ToString());
				reg.Write("zoomBlankett", sl1.Value.ToString());
				reg.Write("zoomHögerPanel", sl3.Value.ToString());
				reg.Write("zoomVänsterPanel", sl5.Value.ToString());
				reg.Write("zoomDialog", sl4.Value.ToString());


				if (cbOppnaInternetSidan.IsChecked == true)
				{
					reg.Write("openinternetpage", "1");
				}
				else
				{
					reg.Write("openinternetpage", "0");
				}
				// From here on, settings go through the crash-report registry helper rather than
				// the installningar key used just above.
				ModifyRegistry botReg = CoreMain.MainCore.Instance.GetRegistryForSkickaKrashfil();
				if (cbSkickaKrashfiler.IsChecked == true)
				{
					botReg.Write("silentbotmanager", "1");
				}
				else
				{
					botReg.Write("silentbotmanager", "0");
				}
				if (cbCheckForUpdates.IsChecked == true)
				{
					botReg.Write("checkforupdates", "1");
				}
				else
				{
					botReg.Write("checkforupdates", "0");
				}
				if (cbUseMetadataFile.IsChecked == true)
				{
					botReg.Write("usemetadatafile", "1");
				}
				else
				{
					botReg.Write("usemetadatafile", "0");
				}
				silentBotManagerOriginalValue = cbSkickaKrashfiler.IsChecked.Value;
				showInternetPageOriginalValue = cbOppnaInternetSidan.IsChecked.Value;
				checkForUpdatesOriginalValue = cbCheckForUpdates.IsChecked.Value;

				if (cbKontrollBeforePrint.IsChecked == true)
				{
					botReg.Write("cbcontrolbeforeprint", "1");
				}
				else
				{
					botReg.Write("cbcontrolbeforeprint", "0");
				}
				if (cbKontrollBeforeSaving.IsChecked == true)
				{
					botReg.Write("cbcontrolbeforesaveing", "1");
				}
				else
				{
					botReg.Write("cbcontrolbeforesaveing", "0");
				}
				if (cbKontrollBeforeExit.IsChecked == true)
				{
					botReg.Write("cbcontrolbeforeexit", "1");
				}
				else
				{
					botReg.Write("cbcontrolbeforeexit", "0");
				}
				if (cbVisaFel.IsChecked == true)
				{
					botReg.Write("cbshowerrors", "1");
				}
				else
				{
					botReg.Write("cbshowerrors", "0");
				}
				if (cbVisaVarningar.IsChecked == true)
				{
					botReg.Write("cbshowwarnings", "1");
				}
				else
				{
					botReg.Write("cbshowwarnings", "0");
				}
				if (cbVisaTips.IsChecked == true)
				{
					botReg.Write("cbshowtips", "1");
				}
				else
				{
					botReg.Write("cbshowtips", "0");
				}
				DeklarationCheckBoxes.Clear();
				DeklarationCheckBoxes.Add(cbKontrollBeforePrint.IsChecked);
				DeklarationCheckBoxes.Add(cbKontrollBeforeSaving.IsChecked);
				DeklarationCheckBoxes.Add(cbKontrollBeforeExit.IsChecked);
				DeklarationCheckBoxes.Add(cbVisaFel.IsChecked);
				DeklarationCheckBoxes.Add(cbVisaVarningar.IsChecked);
				DeklarationCheckBoxes.Add(cbVisaTips.IsChecked);

				if (cbWarnIfDiffHigher.IsChecked == true)
				{
					botReg.Write("cbwarnifdiffhigher", "1");
				}
				else
				{
					botReg.Write("cbwarnifdiffhigher", "0");
				}
				if (cbAvrundaSIE.IsChecked == true)
				{
					botReg.Write("cbavrundasie", "1");
				}
				else
				{
					botReg.Write("cbavrundasie", "0");
				}
				botReg.Write("tbwarnifhigher", tbWarnIfHigher.Text);
				botReg.Write("tbavrundasie", tbAvrundaSIE.Text);
				// Each rounding choice is stored as "index;tag", and InitOvrigaInstallningar reads
				// back only the index. The tag is taken from the selected item, so each combo must
				// have a selection when saving.
				ComboBoxItem c2 = cbChooseR2Value.SelectedItem as ComboBoxItem;
				botReg.Write("cbchooser2value", cbChooseR2Value.SelectedIndex + ";" + (c2.Tag).ToString());
				ComboBoxItem c4 = cbChooseR4Value.SelectedItem as ComboBoxItem;
				botReg.Write("cbchooser4value", cbChooseR4Value.SelectedIndex + ";" + (c4.Tag).ToString());
				ComboBoxItem c5 = cbChooseNENEAValue.SelectedItem as ComboBoxItem;
				botReg.Write("cbchooseneneavalue", cbChooseNENEAValue.SelectedIndex + ";" + (c5.Tag).ToString());
				// Rebuilt in the same seven-position layout that WindowLoaded and the restore
				// branch below read.
				SIESettings.Clear();
				SIESettings.Add((cbWarnIfDiffHigher.IsChecked == true) ? "1" : "0");
				SIESettings.Add((cbAvrundaSIE.IsChecked == true) ? "1" : "0");
				SIESettings.Add(tbWarnIfHigher.Text);
				SIESettings.Add(tbAvrundaSIE.Text);
				SIESettings.Add(cbChooseR2Value.SelectedIndex.ToString());
				SIESettings.Add(cbChooseR4Value.SelectedIndex.ToString());
				SIESettings.Add(cbChooseNENEAValue.SelectedIndex.ToString());

				if (cbAutomCalculateTax.IsChecked == true)
				{
					botReg.Write("cbautomcalculatetax", "1");
				}
				else
				{
					botReg.Write("cbautomcalculatetax", "0");
				}
				if (cbTomFormogenhet.IsChecked == true)
				{
					botReg.Write("cbtomformogenhet", "1");
				}
				else
				{
					botReg.Write("cbtomformogenhet", "0");
				}
				if (cbUseAktielist.IsChecked == true)
				{
					botReg.Write("cbuseaktielist", "1");
				}
				else
				{
					botReg.Write("cbuseaktielist", "0");
				}
				if (cbGetaktieutdelning.IsChecked == true)
				{
					botReg.Write("cbgetaktieutdelning", "1");
				}
				else
				{
					botReg.Write("cbgetaktieutdelning", "0");
				}
				if (cbAnnualJa.IsChecked == true)
				{
					botReg.Write("cbannualja", "1");
				}
				else
				{
					botReg.Write("cbannualja", "0");
				}
				if (cbAnnualNej.IsChecked == true)
				{
					botReg.Write("cbannualnej", "1");
				}
				else
				{
					botReg.Write("cbannualnej", "0");
				}
				if (cbAnnual2Ja.IsChecked == true)
				{
					botReg.Write("cbannual2ja", "1");
				}
				else
				{
					botReg.Write("cbannual2ja", "0");
				}
				if (cbAnnual2Nej.IsChecked == true)
				{
					botReg.Write("cbannual2nej", "1");
				}
				else
				{
					botReg.Write("cbannual2nej", "0");
				}
				BlankettSettingsCheckBoxes.Clear();
				BlankettSettingsCheckBoxes.Add(cbAutomCalculateTax.IsChecked);
				BlankettSettingsCheckBoxes.Add(cbTomFormogenhet.IsChecked);
				BlankettSettingsCheckBoxes.Add(cbUseAktielist.IsChecked);
				BlankettSettingsCheckBoxes.Add(cbGetaktieutdelning.IsChecked);
				BlankettSettingsCheckBoxes.Add(cbAnnualJa.IsChecked);
				BlankettSettingsCheckBoxes.Add(cbAnnualNej.IsChecked);
				BlankettSettingsCheckBoxes.Add(cbAnnual2Ja.IsChecked);
				BlankettSettingsCheckBoxes.Add(cbAnnual2Nej.IsChecked);

				if (cbStatusKlar.IsChecked == true)
				{
					botReg.Write("statusKlar", "1");
				}
				else
				{
					botReg.Write("statusKlar", "0");
				}
				if (cbStatusOppna.IsChecked == true)
				{
					botReg.Write("statusOppna", "1");
				}
				else
				{
					botReg.Write("statusOppna", "0");
				}
				if (cbStatusSpara.IsChecked == true)
				{
					botReg.Write("statusSpara", "1");
				}
				else
				{
					botReg.Write("statusSpara", "0");
				}
				if (cbStatusExportSRU.IsChecked == true)
				{
					botReg.Write("statusExportSRU", "1");
				}
				else
				{
					botReg.Write("statusExportSRU", "0");
				}
				StatusCheckBoxes.Clear();
				StatusCheckBoxes.Add(cbStatusKlar.IsChecked);
				StatusCheckBoxes.Add(cbStatusOppna.IsChecked);
				StatusCheckBoxes.Add(cbStatusSpara.IsChecked);
				StatusCheckBoxes.Add(cbStatusExportSRU.IsChecked);
			}
			else
			{
				// Restore branch: values go back to those last loaded or saved, using the index
				// order the snapshots were built with.
				cbOppnaInternetSidan.IsChecked = showInternetPageOriginalValue;
				cbSkickaKrashfiler.IsChecked = silentBotManagerOriginalValue;
				cbCheckForUpdates.IsChecked = checkForUpdatesOriginalValue;

				cbKontrollBeforePrint.IsChecked = DeklarationCheckBoxes[0];
				cbKontrollBeforeSaving.IsChecked = DeklarationCheckBoxes[1];
				cbKontrollBeforeExit.IsChecked = DeklarationCheckBoxes[2];
				cbVisaFel.IsChecked = DeklarationCheckBoxes[3];
				cbVisaVarningar.IsChecked = DeklarationCheckBoxes[4];
				cbVisaTips.IsChecked = DeklarationCheckBoxes[5];

				cbWarnIfDiffHigher.IsChecked = (SIESettings[0] == "1") ? true : false;
				cbAvrundaSIE.IsChecked = (SIESettings[1] == "1") ? true : false;
				tbWarnIfHigher.Text = SIESettings[2];
				tbAvrundaSIE.Text = SIESettings[3];
				cbChooseR2Value.SelectedIndex = int.Parse(SIESettings[4]);
				cbChooseR4Value.SelectedIndex = int.Parse(SIESettings[5]);
				cbChooseNENEAValue.SelectedIndex = int.Parse(SIESettings[6]);

				cbAutomCalculateTax.IsChecked = BlankettSettingsCheckBoxes[0];
				cbTomFormogenhet.IsChecked = BlankettSettingsCheckBoxes[1];
				cbUseAktielist.IsChecked = BlankettSettingsCheckBoxes[2];
				cbGetaktieutdelning.IsChecked = BlankettSettingsCheckBoxes[3];
				cbAnnualJa.IsChecked = BlankettSettingsCheckBoxes[4];
				cbAnnualNej.IsChecked = BlankettSettingsCheckBoxes[5];
				cbAnnual2Ja.IsChecked = BlankettSettingsCheckBoxes[6];
				cbAnnual2Nej.IsChecked = BlankettSettingsCheckBoxes[7];

				cbStatusKlar.IsChecked = StatusCheckBoxes[0];
				cbStatusOppna.IsChecked = StatusCheckBoxes[1];
				cbStatusSpara.IsChecked = StatusCheckBoxes[2];
				cbStatusExportSRU.IsChecked = StatusCheckBoxes[3];

				// Sliders are canceled in PageOvriga_Cancel
			}
		}

		/// <summary>
		/// Puts back the theme index recorded when the theme combo was filled and the five slider
		/// values captured at construction. Because the sliders belong to the main window, its zoom
		/// returns too.
		/// </summary>
		private void PageOvriga_Cancel(object sender, RoutedEventArgs e)
		{
			WinSkattMainClass.WinSkattMain.Instance.ThemeManager.CurrentTheme = selectedIndexThemeOrig;
			WinSkattMainClass.WinSkattMain.Instance.ThemeManager.SetTheme(WinSkattMainClass.WinSkattMain.Instance.MainWindow);
			sl1.Value = sl1OriginalValue;
			sl2.Value = sl2OriginalValue;
			sl3.Value = sl3OriginalValue;
			sl4.Value = sl4OriginalValue;
			sl5.Value = sl5OriginalValue;
		}

		/// <summary>
		/// Previews a theme choice at once. It stores the choice as current and applies it to this
		/// window, if it already has a native handle, and to the main window. It does nothing while
		/// no form is active or while the combo's Tag is "skip".
		/// </summary>
		private void PageOvrigaTema_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			e.Handled = true;
			if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm == null)
			{
				return;
			}
			if ((sender as System.Windows.Controls.ComboBox).Tag != null && (sender as System.Windows.Controls.ComboBox).Tag.ToString() == "skip")
			{
				return;
			}
			WinSkattMainClass.WinSkattMain.Instance.ThemeManager.CurrentTheme = PageOvrigaTema.SelectedIndex;
			// The handle is zero until the window's native window exists, so the dialog itself is
			// themed only after that.
			WindowInteropHelper interopHelper = new WindowInteropHelper(this);
			if (interopHelper.Handle.ToInt32() != 0)
			{
				WinSkattMainClass.WinSkattMain.Instance.ThemeManager.SetTheme(this);
			}
			WinSkattMainClass.WinSkattMain.Instance.ThemeManager.SetTheme(WinSkattMainClass.WinSkattMain.Instance.MainWindow);
		}

		/// <summary>
		/// Keeps each Ja/Nej pair exclusive: checking one unchecks its partner, and unchecking
		/// leaves both unchecked. Unchecking the share list disables and clears the dividend
		/// option; checking it enables the option again.
		/// </summary>
		private void PageOvrigaCheckbox_Clicked(object sender, RoutedEventArgs e)
		{
			CheckBox cb = sender as CheckBox;
			if (cb == null)
			{
				return;
			}
			switch (cb.Name)
			{
				case "cbAnnualJa":
				if (cb.IsChecked.Value)
				{
					cbAnnualNej.IsChecked = !cb.IsChecked;
				}
				break;
				case "cbAnnualNej":
				if (cb.IsChecked.Value)
				{
					cbAnnualJa.IsChecked = !cb.IsChecked;
				}
					break;
				case "cbAnnual2Ja":
				if (cb.IsChecked.Value)
				{
					cbAnnual2Nej.IsChecked = !cb.IsChecked;
				}
					break;
				case "cbAnnual2Nej":
				if (cb.IsChecked.Value)
				{
					cbAnnual2Ja.IsChecked = !cb.IsChecked;
				}
					break;
				case "cbUseAktielist":
				cbGetaktieutdelning.IsEnabled = cbUseAktielist.IsChecked.Value;
				if(!cbUseAktielist.IsChecked.Value)
				{
					cbGetaktieutdelning.IsChecked = false;
				}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Reloads the registry-backed controls on entry to the general document page.
		/// </summary>
		private void PageDokumentGenerella_Selecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
			GetValuesFromRegistry();
		}

		/// <summary>
		/// On Next, stores the two annual report display options from their checkboxes under the
		/// installningar key.
		/// </summary>
		private void PageDokumentGenerella_Unselecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
			if (e.SelectionFlags.ToString() == "ForwardProgress, NextPageCommand")
			{
				reg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\installningar";
				reg.Write("AnnualReportShowNameAndOrgNrOnRightSide", cbNamnOrgNoVisasAutomatiskt.IsChecked.Value);
				reg.Write("AnnualReportShortDateResultatNotes", cbEnkeltDatumformat.IsChecked.Value);
			}
		}

		/// <summary>
		/// Loads the rounding options from the application data object on entry.
		/// </summary>
		private void PageDokumentDokument_Selecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
			GetValuesFromAppData();
		}

		private void PageDokumentDokument_Unselecting(object sender, WizardSelectedPageChangeEventArgs e)
		{
		}

		/// <summary>
		/// Warns on every change that leaves non-empty text that is not a whole number, such as
		/// "12a" or "1,5", but keeps the text. "-5" and "100" pass, and empty text is allowed.
		/// </summary>
		private void TextChangedAvrundaAutomatisktDiff(object sender, TextChangedEventArgs e)
		{
			if (tbAvrundaAutomatisktDiff.Text.Length != 0)
			{
				int result;
				if (!int.TryParse(tbAvrundaAutomatisktDiff.Text, out result))
				{
					CoreSharedResources.Dialogs.QuickMessage.Show("Du måste ange ett heltal!", "Felaktig inmatning", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
				}
			}
		}
	}
}
