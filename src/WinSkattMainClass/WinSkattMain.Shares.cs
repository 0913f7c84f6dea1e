/*
 * Manages FAAB companies, share holdings and saved declaration files for the main window.
 * NewRedigeraForetagFAAB runs a modal guide to create or edit a company. A new company gets three
 * forms that share one multNo, and they are removed again if the guide is cancelled. The holding
 * and price queries read the Depa and Transaktioner tables, and MakeK4Table uses them to build one
 * result row per sale. GetObjectsFromFile and SaveObjectsToFile read and write a file's model
 * objects in a fixed positional order. CheckExportSruElda uses that pair to recompute an SRU
 * export flag for every local file, and CheckExport SRU_Cloud does the same for cloud file
 * properties.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreEventManager;
using CoreFileSerializer;
using CoreFormModel;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using CoreUtilities;
using DocumentSettings;
using static Forms.P_BILAGEHANTERARE;
using Microsoft.Win32;
using WinSkatt;
using WinSkatt.Guides.NyFåab;
using WinSkattDialogs;
using WinSkattFaab;
using WinSkattInfo;
using static WinSkattMainClass.WinSkattMain;
using WorksheetInit;
using Clipboard = System.Windows.Forms.Clipboard;
using TextBox = System.Windows.Controls.TextBox;

namespace WinSkattMainClass
{
	public partial class WinSkattMain : MainCore
	{
		#region GlobalMethods
		//metoder 

		public void NewRedigeraForetagFAAB(ForetagFAAB ftg)
		{
			// Stays 0 when an existing company is edited, because only a new company gets forms
			// created here.
			var multno = (long) 0;
			if (ftg == null)
			{
				// The license check runs only for a new company when the Fåab license is missing.
				// With no stored registry value the user is offered a demo: Yes starts the check
				// with its result ignored, and No leaves. With a stored value, an expired demo
				// shows a message and leaves before any form is created.
				if (!Instance.LicenseFaab)
				{
					var Modreg = new ModifyRegistry();
					var strLicEnd = Instance.GetRegistry(@"Software\BL\winsystem\internet\key_f").Read("");
					TimeSpan TimeDiff;
					if (strLicEnd == null)
					{
						var res = QuickMessage.Show("I din licens ingår inte Fåab. Vill du starta denna del som en demo i 30 dagar?", "", QuickMessage.Type.YesNo);
						if (res == QuickMessage.ReturnValue.Yes)
							CheckIsDemoVardePapperOrFAABExpired(true, out TimeDiff);
						else
							return;
					}
					else
					{
						if (CheckIsDemoVardePapperOrFAABExpired(true, out TimeDiff))
						{
							QuickMessage.Show("Demotiden har gått ut. För att kunna arbeta vidare kan du göra en beställning. Du kan kontakta oss på telefon 000-000 00 00 eller maila på order@vendor.example");
							return;
						}
					}
				}

				// The next multNo is one above the highest used for form 774, e.g. 2 gives 3. All
				// three forms get the same number so they belong to one company.
				multno = Instance.AnyForm.GetLastMultNoInForm(774) + 1;

				CreateForm(774, multno);
				CreateForm(772, multno);
				CreateForm(775, multno);
			}

			// The guide is published on Instance while it is open, and Instance.GuideFaab is
			// cleared again on both the finished and cancelled paths.
			GuideFaab = new GuideNyFåab(Instance.MainWindow);
			GuideFaab.Icon = new BitmapImage(
				new Uri("pack://application:,,,/FenraRex.ico", UriKind.RelativeOrAbsolute));
			Instance.GuideFaab = GuideFaab;
			Instance.ThemeManager.SetTheme(_wgFaab);
			_wgFaab.initGuide(ftg, "");
			_wgFaab.ShowDialog();

			if (_wgFaab.finished)
			{
				Instance.IsDirty = true;
				// Placeholder texts left in the guide are cleared so they are not stored as real
				// organisation numbers or dates.
				if (_wgFaab.tb_Org.Text == "XXXXXX-XXXX") _wgFaab.tb_Org.Text = "";

				var TempBoxArv = _wgFaab.tb_DateForvarvForsta;
				if (TempBoxArv.Text == "ÅÅÅÅ-MM-DD") TempBoxArv.Text = "";

				// Every company is deactivated first, so the one created or edited below becomes
				// the only active one.
				foreach (var str in Instance.ForetagListFAAB)
				{
					str.IsActiveftg = false;
				}

				// A new company is the guide's own ftg object. It is filled from the guide's
				// fields, tagged with the new multno, added to the list and made
				// ActiveForetagFAAB.
				if (ftg == null)
				{
					_wgFaab.ftg.Namn = _wgFaab.tb_Name.Text;
					_wgFaab.ftg.OrgNr = _wgFaab.tb_Org.Text;
					_wgFaab.ftg.KopDatumAktier = _wgFaab.tb_DateForvarvForsta.Text;
					_wgFaab.ftg.KopArAntalAktier = _wgFaab.tb_AntalForvarv.Text;
					_wgFaab.ftg.KopArAntalAktierTotalt = _wgFaab.tb_AntalTotaltVidForvarv.Text;
					_wgFaab.ftg.Anskaffningskostnad = _wgFaab.tb_Anskaffningskostnad.Text;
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
					else _wgFaab.ftg.ManuellIngang = (false);

					_wgFaab.ftg.Substansunderlag = _wgFaab.tbSubstansunderlag.Text;
					_wgFaab.ftg.AlternativtFVarde = _wgFaab.tbSubstansAlternativtFVarde.Text;
					_wgFaab.ftg.KapUnderlagForeKorr = _wgFaab.tBoxEKUnderlag.Text;
					// The cast from bool? throws if the checkbox is left in its indeterminate
					// state.
					_wgFaab.ftg.EK93ManuellAktier = (bool) _wgFaab.cBoxEKManuellAktier.IsChecked;
					_wgFaab.ftg.IsActiveftg = true;
					_wgFaab.ftg.MultNo = multno;
					Instance.ForetagListFAAB.Add(_wgFaab.ftg);
					Instance.ActiveForetagFAAB = _wgFaab.ftg;
				}
				else
				{
					// An existing company is updated in place. ActiveForetagFAAB is not reassigned
					// here, so the company shown below is whatever is already active.
					ftg.Namn = _wgFaab.tb_Name.Text;
					ftg.OrgNr = _wgFaab.tb_Org.Text;
					ftg.KopDatumAktier = _wgFaab.tb_DateForvarvForsta.Text;
					ftg.KopArAntalAktier = _wgFaab.tb_AntalForvarv.Text;
					ftg.KopArAntalAktierTotalt = _wgFaab.tb_AntalTotaltVidForvarv.Text;
					ftg.Anskaffningskostnad = _wgFaab.tb_Anskaffningskostnad.Text;
					if (_wgFaab.cb_Forenklad.IsChecked == true)
					{
						ftg.ManuellIngang = true;
						ftg.ManuellIngangInkomstAr = _wgFaab.manuellIngangInkomstAr;
						ftg.ManuellIngangDittAntalAktier = _wgFaab.manuellIngangDittAntalaktier;
						ftg.ManuellIngangTotaltAntalAktier = _wgFaab.manuellIngangTotaltAntalaktier;
						ftg.ManuellIngangOmkostnadsbelopp = _wgFaab.manuellIngangOmkostnadsbelopp;
						ftg.ManuellIngangUtdelningsutrymme = _wgFaab.manuellIngangUtdelningsutrymme;
						ftg.ManuellIngangSkillnadsbelopp = _wgFaab.manuellIngangSkillnadsbelopp;
					}
					else ftg.ManuellIngang = (false);

					ftg.Substansunderlag = _wgFaab.tbSubstansunderlag.Text;
					ftg.AlternativtFVarde = _wgFaab.tbSubstansAlternativtFVarde.Text;
					ftg.KapUnderlagForeKorr = _wgFaab.tBoxEKUnderlag.Text;
					ftg.EK93ManuellAktier = (bool) _wgFaab.cBoxEKManuellAktier.IsChecked;
					ftg.IsActiveftg = true;

					// Keeps the acquisition row of the company's transactions in step with the
					// edited quantity. The row matches when its date in column 2 (dashes removed)
					// and its amount in column 5 agree with the entered values, and then its
					// quantity in column 3 is overwritten.
					var dtTrans = ftg.TableModel.GetTable("FaabForandring");
					for (var i = 0; i < dtTrans.Rows.Count; i++)
					{
						var row = dtTrans.Rows[i];
						if (ftg.ManuellIngang)
						{
							// In the simplified mode the acquisition date is the income year's
							// first of January, e.g. year 2015 gives "20150101", which matches a
							// stored "2015-01-01". Spaces are removed from the amount, so "10 000"
							// matches "10000".
							if (row[2] != null && row[2].ToString().Replace("-", "") == ftg.ManuellIngangInkomstAr + "0101")
								if (row[5] != null && row[5].ToString() == ftg.ManuellIngangOmkostnadsbelopp.Replace(" ", ""))
									row[3] = ftg.ManuellIngangDittAntalAktier;
						}
						else
						{
							if (row[2] != null && row[2].ToString().Replace("-", "") == ftg.KopDatumAktier.Replace("-", ""))
								if (row[5] != null && row[5].ToString() == ftg.Anskaffningskostnad.Replace(" ", ""))
									row[3] = ftg.KopArAntalAktier;
						}
					}
				}
				// Opens form 772 of the active company and rebuilds the FAAB menu for it.
				Instance.ShowForm(772, Instance.ActiveForetagFAAB.MultNo);
				WinSkattMainWindow.InitFaabMenuChoices(Instance.ActiveForetagFAAB);
				Instance.GuideFaab = null;

			}
			else
			{
				// Cancelling removes the three forms and their tabs created above for multno.
				Instance.GuideFaab = null;

				DeleteFormFAAB(774, multno);
				DeleteTabItemToWorksheet(774, multno);
				DeleteFormFAAB(772, multno);
				DeleteTabItemToWorksheet(772, multno);
				DeleteFormFAAB(775, multno);
				DeleteTabItemToWorksheet(775, multno);
			}
		}

		/// <summary>
		/// Takes one FAAB form of a company (774, 772, 775 or 785, told apart by multNo) out of
		/// the document; the tab, if any, is removed by the caller.
		/// </summary>
		public void DeleteFormFAAB(long formNo, long multNo)
		{
			FormModel.DeleteForm(formNo, multNo);
			IsDirty = true;
		}

		/// <summary>
		/// silent and deletingMultiple are ignored; the form is removed from FormModel and the
		/// document is marked dirty, exactly as in DeleteFormFAAB.
		/// </summary>
		public override void DeleteForm(long formNo, long multNo, bool silent = false, bool deletingMultiple = false)
		{
			FormModel.DeleteForm(formNo, multNo);
			IsDirty = true;
		}

		public override void CreateTabItemToWorksheet(long formNo, long multNo)
		{
			// A form without a tab control (the dialog forms, such as 3 and 226) gets no tab.
			if (ApplicationInfo.FormInfo.GetTabCtrl_ID(formNo) != "")
				CreateTabItemToWorksheet(formNo, multNo, ApplicationInfo.FormInfo.GetTabCtrl_ID(formNo));
		}

		/// <summary>
		/// Forms without a tab control have no tab to remove, matching the rule used when tabs are
		/// created.
		/// </summary>
		public override void DeleteTabItemToWorksheet(long formNo, long multNo, bool deletingMultiple = false)
		{
			if (ApplicationInfo.FormInfo.GetTabCtrl_ID(formNo) != "")
				DeleteTabItemToWorksheet(formNo, multNo, ApplicationInfo.FormInfo.GetTabCtrl_ID(formNo));
		}

		/// <summary>
		/// Returns one "column0_column1" string per Depa row, e.g. "Depå1_50", sorted with the
		/// culture-aware string comparison. The Depa table is created first if it is missing.
		/// </summary>
		public List<string> GetDepaer()
		{
			var dtDepa = Instance.TableModel.GetTable("Depa");
			if (dtDepa == null)
			{
				CreateDepaer();
				dtDepa = Instance.TableModel.GetTable("Depa");
			}

			var lstDepaer = new List<string>();
			lstDepaer.Clear();

			for (var row = 0; row < dtDepa.Rows.Count; row++)
				lstDepaer.Add(dtDepa.Rows[row][0] + "_" + dtDepa.Rows[row][1]);

			// Nu kallar vi den anonyma metoden
			lstDepaer.Sort((object1, object2) =>
			{
				var number1 = object1;
				var number2 = object2;

				return number1.CompareTo(number2);
			});
			return lstDepaer;
		}

		/// <summary>
		/// Looks up the row whose Depa column matches name and returns its first column, or "" when
		/// nothing matches or the filter cannot be evaluated. Single quotes are doubled so a name
		/// like "Kalle's" keeps the filter expression valid.
		/// </summary>
		public string GetProcFordelning(string name)
		{
			string filter = "Depa LIKE '" + name.Replace("'", "''") + "'";

			DataTable dtDepa = Instance.TableModel.GetTable("Depa");

			DataRow[] rows = null;
			try
			{
				rows = dtDepa.Select(filter, "");
			}
			catch
			{
				return "";
			}

			foreach (DataRow dr in rows)
			{
				return dr[0].ToString();
			}
			return "";
		}

		/// <summary>
		/// Computes a holding by walking the matching transactions in date and time order.
		/// Quantities in column 6 are added when the type in column 4 contains Köp, Split, IB,
		/// Avknoppning, N or Fondemission, and subtracted otherwise. The total is rounded to four
		/// decimals after each step.
		/// </summary>
		public double GetNoOfShares(string Namn, string Depa, string GUID = "", string DateTime = "")
		{
			var filter = "Namn LIKE '" + Namn.Replace("'", "''") + "' AND Depa LIKE '" + GetDepaWithOutProcentSign(Depa).Replace("'", "''") + "'";
			// The "Visa alla depåer" choice drops the depå condition, so the holding is summed
			// over every depå.
			if (Depa.Contains("Visa alla depåer"))
				filter = "Namn LIKE '" + Namn.Replace("'", "''") + "'";
			var sortOrder = "Datum ASC, Tid ASC";

			// Creating the securities tables when Vardepapper is missing ensures that
			// Transaktioner exists before it is queried.
			if (Instance.TableModel.GetTable("Vardepapper") == null)
				Instance.CreateVardePapperTables();
			var dtTrans = Instance.TableModel.GetTable("Transaktioner");

			DataRow[] rows = null;
			var result = 0.0;

			try
			{
				rows = dtTrans.Select(filter, sortOrder);
			}
			catch
			{
				return result;
			}


			foreach (var dr in rows)
			{
				// With no DateTime, the walk stops at the transaction whose column 0 equals GUID,
				// giving the holding just before that transaction.
				if (dr[0].ToString() == GUID && DateTime == "")
					return result;

				// A dot is turned into a comma before parsing, so "1.5" is read as 1,5 in Swedish
				// number format.
				var val = FormatString.StringToDouble(dr[6].ToString().Replace(".", ","));
				if (DateTime != "")
				{
					// Date and time are joined as digits, e.g. "2017-03-05" and "14:30" give
					// 201703051430. DateTime must reduce to the same digit form once dashes and
					// colons are removed, or long.Parse throws.
					var date = long.Parse(dr[3].ToString().Replace("-", "") + dr[10].ToString().Replace(":", ""));
					var transDate = long.Parse(DateTime.Replace("-", "").Replace(":", ""));
					// With a DateTime, the walk stops at the first transaction at or after that
					// moment. The GUID's own row is skipped so it does not count towards its own
					// holding.
					if (date >= transDate)
						return CTMath.PosValue(result);
					if (dr[0].ToString() != GUID)
					{
						if (dr[4].ToString().Contains("Köp") || dr[4].ToString().Contains("Split") ||
						    dr[4].ToString().Contains("IB") || dr[4].ToString().Contains("Avknoppning") ||
						    dr[4].ToString().Contains("N") || dr[4].ToString().Contains("Fondemission"))
						{
							result += val;
							result = CTMath.RoundDecimals(4, result);
						}
						else
						{
							result -= val;
							result = CTMath.RoundDecimals(4, result);
						}
					}
				}
				else
				{
					if (dr[4].ToString().Contains("Köp") || dr[4].ToString().Contains("Split") ||
					    dr[4].ToString().Contains("IB") || dr[4].ToString().Contains("Avknoppning") ||
					    dr[4].ToString().Contains("N") || dr[4].ToString().Contains("Fondemission"))
					{
						result += val;
						result = CTMath.RoundDecimals(4, result);
					}
					else
					{
						result -= val;
						result = CTMath.RoundDecimals(4, result);
					}
				}
			}

			return
				CTMath.PosValue(
					FormatString.StringToDouble(
						FormatString.SetNoOfDecimals(FormatString.DoubleToString(result), 4)));
		}

		/// <summary>
		/// Returns the value of the first transaction with this GUID: (price × quantity − expenses)
		/// from columns 5, 6 and 7, or 0 if there is none. Example: 100 × 10 − 50 = 950.
		/// </summary>
		public double GetFprisForShare(string GUID, bool useFordelning = false)
		{
			var filter = "GUID LIKE '" + GUID.Replace("'", "''") + "'";

			if (Instance.TableModel.GetTable("Vardepapper") == null)
				Instance.CreateVardePapperTables();
			var dtTrans = Instance.TableModel.GetTable("Transaktioner");
			var rows = dtTrans.Select(filter, "");

			foreach (var row in rows)
			{
				var fraction = 1.0;
				if (useFordelning)
				{
					// The depå's share is read as a percentage of column 9's depå. A share that is
					// not positive or cannot be parsed counts as 100 %, so "50" turns 950 into
					// 475.
					double.TryParse(GetProcFordelning(row[9].ToString()), out fraction);
					fraction = fraction / 100 > 0 ? fraction / 100 : 1;
				}

				var val = 0.0;
				var quantity = 0.0;
				var exp = 0.0;
				double.TryParse(row[5].ToString(), out val);
				double.TryParse(row[6].ToString(), out quantity);
				double.TryParse(row[7].ToString(), out exp);

				return (val*quantity - exp)*fraction;
			}
			return 0;
		}

		/// <summary>
		/// Builds the K4 table with one row per "Sälj" transaction. Every column is a string, so
		/// the numeric values written below are stored as their text.
		/// </summary>
		public static DataTable MakeK4Table()
		{
			var dtVal = Specifikation.GetAllSortedTransactions("");
			var dtRes = new DataTable("K4");

			var arrColumnNames = new[]
			{
				"Datum", "Antal", "Beteckning", "Fpris", "Omkbelopp", "Vinst", "Forlust", "Typ"
			};
			var arrColumnTypes = new object[]
			{
				typeof (string), typeof (string), typeof (string),
				typeof (string), typeof (string), typeof (string),
				typeof (string), typeof (string)
			};

			for (var i = 0; i < arrColumnTypes.Length; i++)
				dtRes.Columns.Add(arrColumnNames[i], (Type) arrColumnTypes[i]);
			dtRes.AcceptChanges();

			for (var i = 0; i < dtVal.Rows.Count; i++)
			{
				var row = dtVal.Rows[i];
				if (row[1].ToString() != "Sälj")
					continue;

				var r = dtRes.NewRow();
				var fpris = Instance.GetFprisForShare(row[8].ToString(), true);
				// The result is the sale value minus the absolute value of column 5. Example: 475
				// and "-400" give 75, stored as a gain with the loss set to 0; a negative result
				// goes to the loss column instead.
				var vinstforlust = fpris - Math.Abs(FormatString.StringToDouble(row[5].ToString()));
				r[0] = row[0].ToString();
				// Dashes are removed from the quantity, which drops a minus sign on sold
				// quantities.
				r[1] = row[2].ToString().Replace("-", "");
				r[2] = row[9].ToString();
				r[3] = fpris;
				r[4] = row[5].ToString();
				if (vinstforlust > 0)
				{
					r[5] = vinstforlust;
					r[6] = 0;
				}
				if (vinstforlust < 0)
				{
					r[5] = 0;
					r[6] = vinstforlust;
				}
				if (vinstforlust == 0)
				{
					r[5] = 0;
					r[6] = 0;
				}

				// The K4 part is chosen from the type in column 10: C or D when WinSkattForm says
				// so, otherwise A.
				if (WinSkattForm.IsToSetOnK4PartC(row[10].ToString()))
					r[7] = "C";
				else if (WinSkattForm.IsToSetOnK4PartD(row[10].ToString()))
					r[7] = "D";
				else
					r[7] = "A";

				dtRes.Rows.Add(r);
			}

			dtRes.AcceptChanges();
			return dtRes;
		}

		/// <summary>
		/// Strips the last space-separated token from a depå name that contains "%", e.g. "Depå1
		/// 50%" gives "Depå1". Names without a space or a "%", and "Visa alla depåer", are returned
		/// unchanged.
		/// </summary>
		public static string GetDepaWithOutProcentSign(string depa)
		{
			var list = depa.Split(' ');
			if (list.Length > 1 && depa.Contains("%") && depa != "Visa alla depåer")
				depa = depa.Replace(list[list.Length - 1], "").Trim();

			return depa;
		}

		/// <summary>
		/// Accepts only .sk7 and .sk6 names. The load list comes from the cloud when it is
		/// connected, otherwise from the local file, and is then passed through GetLoadList.
		/// Returns false, with list possibly null, when any step yields nothing.
		/// </summary>
		public bool ImportFile(string fileName, ref List<object> list)
		{
			if (!fileName.EndsWith(".sk7") && !fileName.EndsWith(".sk6"))
			{
				QuickMessage.Show(
					"Deklarationsfilen verkar vara sparad i en nyare version av programmet. Den går inte att öppna i detta program.",
					"Fel vid öppnande av fil");
				return false;
			}
			if (WinSkattCloudManager.Instance.IsConnected())
			{
				list = WinSkattCloudManager.Instance.GetLoadListFromCloud(fileName, ".sk7");
			}
			else
			{
				list = FileSerializer.Deserialize(fileName);
				var success = true;
				if (success) success = list != null;
				if (!success)
				{
					QuickMessage.Show(
						"Filen verkar inte vara en deklarationsfil eller så har något gått fel när filen har sparats.",
						"Fel vid öppnande av fil");
					return false;
				}
			}

			if (list != null) list = GetLoadList(list, false);
			if (list == null) return false;

			return true;
		}

		public override void ResetLastFormLoaded()
		{
			GeneralFunctions.LastFormOnLoaded = null;
		}


		/// <summary>
		/// For every .sk7 file in the data folder named in the registry, this recomputes
		/// ContainsFormForExportSRU and saves the file again. A file that fails to load or save is
		/// skipped silently, so one bad file does not stop the rest.
		/// </summary>
		public void CheckExportSruElda(bool showLoadDlg, bool firstInk1Version = false)
		{
			if (WinSkattCloudManager.Instance.IsConnected())
			{
				CheckExportSRU_Cloud(showLoadDlg, firstInk1Version);
				return;
			}

			var localDataFiles = Directory.GetFiles(new ModifyRegistry
			{
				BaseRegistryKey = Registry.CurrentUser,
				SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data"
			}.Read("data")
				);

			if (showLoadDlg) LoadingDlg.Open(localDataFiles.Length, false, "Kontrollerar filer");

			var cnt = 1;
			foreach (var file in localDataFiles)
			{
				if (showLoadDlg) LoadingDlg.SetCurrentElement(cnt);
				cnt++;

				if (file.EndsWith(".sk7"))
					try
					{
						var fInfo = new FileInfo(file);
						var created = fInfo.LastWriteTime;
						var basInfo = new BasInfo();
						var formModel = new FormModel();
						var appData = new WinSkattAppData();
						var docSettings = new WinSkattDocSettings();
						var tableModel = new TableModel();
						var foretagFaabList = new List<ForetagFAAB>();
						var tmpDekObjects = new List<DeklarationObjects>();
						if (GetObjectsFromFile(file, ref basInfo, ref formModel, ref appData, ref docSettings, ref tableModel,
							ref foretagFaabList, ref tmpDekObjects))
						{
							if (formModel.Formlist.Count == 0)
							{
								appData.ContainsFormForExportSRU = false;
							}
							else
							{
								appData.ContainsFormForExportSRU = false;
								// The flag is set when form 102 exists without 103, in which case
								// 103 is created with the next internal enclosure number of its
								// series and saved with the file. It is also set for
								// firstInk1Version when both forms exist.
								if (formModel.GetFirstMultNo(103) == 0 && formModel.GetFirstMultNo(102) != 0)
								{
									var lastEnclNoInt = formModel.GetLastEnclNoInternal(ApplicationInfo.FormInfo.GetSerie(103));
									formModel.CreateForm(103, 1, lastEnclNoInt + 1, -1, "",
										ApplicationInfo.FormInfo.GetSerie(103), formModel.Type);
									appData.ContainsFormForExportSRU = true;
								}
								else if (firstInk1Version && formModel.GetFirstMultNo(102) != 0 && formModel.GetFirstMultNo(103) != 0)
								{
									appData.ContainsFormForExportSRU = true;
								}

								// Otherwise the flag is set by the first exportable form whose
								// control 950 is valid and holds 1.
								if (!appData.ContainsFormForExportSRU)
									for (var i = 0; i < formModel.Formlist.Count; i++)
									{
										var tmpForm = formModel.Formlist[i] as Form;
										if (!OkToExportViaSRUELDA(tmpForm.FormNo)) continue;
										if (!Instance.AnyForm.GetIsFieldValid(MainForm.MakeControlNo(tmpForm.FormNo*1000, 950), tmpForm.MultNo,
											formModel)) continue;
										if (Instance.AnyForm.GetField(MainForm.MakeControlNo(tmpForm.FormNo*1000, 950), tmpForm.MultNo, formModel) != 1)
											continue;

										appData.ContainsFormForExportSRU = true;
										break;
									}
							}

							SaveObjectsToFile(file, basInfo, formModel, appData, docSettings, tableModel, foretagFaabList,
								tmpDekObjects);
							// Restores the original modification time so the rewrite does not look
							// like a user edit.
							fInfo.LastWriteTime = created;
						}
					}
					catch
					{
					}
			}
			if (showLoadDlg) LoadingDlg.ForceClose();
		}

		/// <summary>
		/// Applies the same flag rules as CheckExportSruElda to every cloud file, but writes the
		/// outcome as "0" or "1" into the file's properties. A form 103 created here exists only in
		/// memory and is not saved back.
		/// </summary>
		public void CheckExportSRU_Cloud(bool showLoadDlg, bool firstInk1Version)
		{
			Mouse.SetCursor(Cursors.Wait);

			var dirInfo = WinSkattCloudManager.Instance.GetAllFenraRexFiles(true);

			if (showLoadDlg) LoadingDlg.Open(dirInfo.Count, false, "Kontrollerar filer");

			var cnt = 0;
			for (var i = 0; i < dirInfo.Count; i++)
			{
				LoadingDlg.SetCurrentElement(cnt++);
				var properties = dirInfo[i].properties;
				var loadList = WinSkattCloudManager.Instance.GetLoadListFromCloud(dirInfo[i].name, ".sk7", true);
				if (loadList != null)
				{
					var formModel = new FormModel();
					formModel.FromSaveList(loadList[1] as List<object>);
					if (formModel.Formlist.Count == 0)
					{
						properties["containsFormForExportSRU"] = "0";
					}
					else
					{
						properties["containsFormForExportSRU"] = "0";
						if (formModel.GetFirstMultNo(103) == 0 && formModel.GetFirstMultNo(102) != 0)
						{
							var lastEnclNoInt = formModel.GetLastEnclNoInternal(ApplicationInfo.FormInfo.GetSerie(103));
							formModel.CreateForm(103, 1, lastEnclNoInt + 1, -1, "",
								ApplicationInfo.FormInfo.GetSerie(103), formModel.Type);
							properties["containsFormForExportSRU"] = "1";
						}
						else if (firstInk1Version && formModel.GetFirstMultNo(102) != 0 && formModel.GetFirstMultNo(103) != 0)
						{
							properties["containsFormForExportSRU"] = "1";
						}

						object containsFormForExportSRU;
						properties.TryGetValue("containsFormForExportSRU", out containsFormForExportSRU);
						if (containsFormForExportSRU.ToString() == "0")
							for (var y = 0; y < formModel.Formlist.Count; y++)
							{
								var tmpForm = formModel.Formlist[y] as Form;
								if (!OkToExportViaSRUELDA(tmpForm.FormNo)) continue;
								if (
									!Instance.AnyForm.GetIsFieldValid(MainForm.MakeControlNo(tmpForm.FormNo*1000, 950), tmpForm.MultNo, formModel))
									continue;
								if (
									Instance.AnyForm.GetField(MainForm.MakeControlNo(tmpForm.FormNo*1000, 950), tmpForm.MultNo, formModel) != 1)
									continue;

								properties["containsFormForExportSRU"] = "1";
								break;
							}
					}
					WinSkattCloudManager.Instance.SetFileProperties_internal(dirInfo[i].name, properties);
				}
			}
			Mouse.SetCursor(Cursors.Arrow);
		}

		/// <summary>
		/// Fills the ref arguments from a saved file by position: 0–4 hold the fixed models, 5 the
		/// companies and 6 the declaration objects, and both of those are optional. With
		/// doConversion the list from GetLoadList already holds the objects. Without it, each entry
		/// is a save list loaded into the instances passed in, so those must not be null.
		/// </summary>
		public bool GetObjectsFromFile(string fileName, ref BasInfo tmpBasInfo, ref FormModel tmpFormModel,
			ref WinSkattAppData tmpAppData, ref WinSkattDocSettings tmpDocSettings, ref TableModel tmpTableModel,
			ref List<ForetagFAAB> tmpForetagFaabList, ref List<DeklarationObjects> tmpDekObjects, bool doConversion = false)
		{
			List<object> loadList = null;

			loadList = FileSerializer.Deserialize(fileName);

			if (loadList != null & doConversion) loadList = GetLoadList(loadList);
			if (loadList == null)
				return false;

			if (doConversion)
			{
				tmpBasInfo = loadList[0] as BasInfo;
				tmpFormModel = loadList[1] as FormModel;
				tmpAppData = loadList[2] as WinSkattAppData;
				tmpDocSettings = loadList[3] as WinSkattDocSettings;
				tmpTableModel = loadList[4] as TableModel;
				if (loadList.Count > 5) tmpForetagFaabList = loadList[5] as List<ForetagFAAB>;
				if (loadList.Count == 7) tmpDekObjects = loadList[6] as List<DeklarationObjects>;
			}
			else
			{
				tmpBasInfo.FromSaveList(loadList[0] as List<object>);
				tmpFormModel.FromSaveList(loadList[1] as List<object>);
				tmpAppData.FromSaveList(loadList[2] as List<object>);
				tmpDocSettings.FromSaveList(loadList[3] as List<object>);
				tmpTableModel.FromSaveList(loadList[4] as List<object>);


				if (loadList.Count > 5)
				{
					var ftgList = loadList[5] as List<object>;
					for (var i = 0; i < ftgList.Count; i++)
					{
						var tmpF = new ForetagFAAB();
						tmpF.FromSaveList(ftgList[i] as List<object>);
						tmpForetagFaabList.Add(tmpF);
					}
				}

				if (loadList.Count > 6)
				{
					var dekList = loadList[6] as List<object>;
					for (var i = 0; i < dekList.Count; i++)
					{
						var tmpD = new DeklarationObjects();
						tmpD.FromSaveList(dekList[i] as List<object>);
						tmpDekObjects.Add(tmpD);
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Writes the objects in the same positional order that GetObjectsFromFile reads. The
		/// companies and the declaration objects are each wrapped between "~&lt;~" and "~&gt;~"
		/// markers inside their list.
		/// </summary>
		public void SaveObjectsToFile(string fileName, BasInfo tmpBasInfo, FormModel tmpFormModel,
			WinSkattAppData tmpAppData, WinSkattDocSettings tmpDocSettings, TableModel tmpTableModel,
			List<ForetagFAAB> tmpForetagFaabList, List<DeklarationObjects> tmpDekObjects)
		{
			var saveList = new List<object>();

			saveList.Add(tmpBasInfo.GetAsSaveList());
			saveList.Add(tmpFormModel.GetAsSaveList());
			saveList.Add(tmpAppData.GetAsSaveList());
			saveList.Add(tmpDocSettings.GetAsSaveList());
			saveList.Add(tmpTableModel.GetAsSaveList());

			var pList = new List<object>();
			// With no companies the markers and an empty list are added as three separate
			// top-level items, so the saved list has nine entries instead of seven.
			if (tmpForetagFaabList.Count == 0)
			{
				saveList.Add("~<~");
				saveList.Add(pList);
				saveList.Add("~>~");
			}
			else
			{
				pList.Add("~<~");
				for (var i = 0; i < tmpForetagFaabList.Count; i++)
					pList.Add(tmpForetagFaabList[i].GetAsSaveList());

				pList.Add("~>~");
				saveList.Add(pList);
			}

			var pList2 = new List<object>();
			pList2.Add("~<~");
			for (var i = 0; i < tmpDekObjects.Count; i++)
				pList2.Add(tmpDekObjects[i].GetAsSaveList());
			pList2.Add("~>~");
			saveList.Add(pList2);

			FileSerializer.Serialize(fileName, saveList);
		}

		#endregion

		#region Other Init Calls
		/// <summary>
		/// Returns true only for the form numbers listed. Only those forms are checked for control
		/// 950 when the SRU export flag is recomputed.
		/// </summary>
		public bool OkToExportViaSRUELDA(long formNo)
		{
			var result = false;
			switch (formNo)
			{
				case 137:
				case 136:
				case 203:
				case 202:
				case 204:
				case 191:
				case 141:
				case 209:
				case 196:
				case 197:
				case 250:
				case 186:
				case 189:
				case 205:
				case 207:
				case 145:
				case 187:
				case 188:
				case 235:
				case 220:
				case 240:
				case 221:
				case 225:
				case 180:
				case 195:
				case 115:
				case 120:
				case 210:
				case 213:
				case 212:
				case 215:
				case 194:
				case 241:
				case 242:
				case 222:
				case 245:
				case 206:
				case 227:
				case 216:
				case 183:
				case 219:
				case 218:
				case 223:
				case 249:
				case 103:
				case 386:
					result = true;
					break;
			}

			return result;
		}

		#endregion
	}
}
