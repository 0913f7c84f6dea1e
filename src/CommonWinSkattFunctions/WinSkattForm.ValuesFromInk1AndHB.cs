/*
 * Copies declaration data between forms and reads other declaration files to fill the active form.
 * GetValuesFromINK1 clears a target form instance and refills it from instance 1 of form 102, from
 * forms 187, 196 and 900, and then runs Spec's dialog processing on it. GetIncomeFromHB opens the
 * file named in field 196000942, locally or on the cloud, and sums worksheet rows whose key
 * matches field 196000002. GetPNoFromFile returns a file's person number only if its declaration
 * type matches. The K4 helpers classify a security type string or look for transactions of those
 * types in the "Transaktioner" table.
 */
using CoreBotManager;
using CoreCommonTypes;
using CoreConversionManager;
using CoreDataBase;
using CoreEventManager;
using CoreFileSerializer;
using CoreFormModel;
using CoreFormMode;
using CoreHelpManager;
using CoreImportExport;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CorePrintEngine;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using CoreUtilities;
using CoreWarningManager;
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Web.UI.WebControls;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using WinSkatt;
using WinSkattDialogs;
using WinSkattMainClass;
using DataGrid = System.Windows.Controls.DataGrid;
using KeyEventArgs = System.Windows.Input.KeyEventArgs;
using TabControl = System.Windows.Controls.TabControl;
using TextBox = System.Windows.Controls.TextBox;

namespace CommonWinSkattFunctions
{
	public partial class WinSkattForm : MainForm
	{
		public void GetValuesFromINK1()
		{
			// The notice is shown before any field is touched, so the user sees it even when
			// nothing is found to copy.
			QuickMessage.Show("Vid hämtningen så förs inga uppgifter över beträffande schablonintäkter och skattereduktioner för Rot-/rutarbete. " +
				"Inte heller beträffande inkomst från utländsk arbetsgivare samt uppgifter för sjömän.", "Deklarationsprogram 2017.7.103",
				QuickMessage.Type.OK, QuickMessage.Image.Information, false, "");

			// Every write below goes to this instance of the active form, while every read comes
			// from instance 1 of the source forms.
			long multNo = WinSkattMain.Instance.ActiveForm.MultNo;
			// Both ranges are emptied first, but only fields that GetIsFieldValid accepts for
			// multNo. A field left unset by the copying below therefore ends up empty rather than
			// keeping a value from an earlier fetch.
			for (long index = 410000020; index <= 410000132; ++index)
				if (GetIsFieldValid(index, multNo)) SetField(index, null, multNo);

			for (long index = 410005040; index <= 410005211; ++index)
				if (GetIsFieldValid(index, multNo)) SetField(index, null, multNo);

			// These eight fields are cleared without a validity check and are refilled in the
			// Tilläggsuppgifter block further down.
			SetField(410005923, null, multNo);
			SetField(410005924, null, multNo);
			SetField(410005926, null, multNo);
			SetField(410005927, null, multNo);
			SetField(410005920, null, multNo);
			SetField(410005921, null, multNo);
			SetField(410005922, null, multNo);
			SetField(410005925, null, multNo);

			SetField(410000020, GetField(102005028, 1), multNo);
			SetField(410000021, GetField(102005029, 1), multNo);
			SetField(410000023, GetField(102005034, 1), multNo);
			SetField(410000024, GetField(102005035, 1), multNo);
			SetField(410000025, GetField(102005042, 1), multNo);
			SetField(410000026, GetField(102005041, 1), multNo);
			SetField(410000027, GetField(102005043, 1), multNo);
			SetField(410000028, GetField(102005058, 1), multNo);
			SetField(410000029, GetField(102005059, 1), multNo);
			SetField(410000080, GetField(102005080, 1), multNo);

			SetField(410005190, GetField(102005120, 1), multNo);
			SetField(410005191, GetField(102005123, 1), multNo);
			SetField(410005192, GetField(102005125, 1), multNo);
			SetField(410005193, GetField(102005129, 1), multNo);
			SetField(410005194, GetField(102005132, 1), multNo);
			SetField(410005195, GetField(102005134, 1), multNo);
			SetField(410005196, GetField(102005136, 1), multNo);
			SetField(410005197, GetField(102000080, 1), multNo);
			SetField(410005198, GetField(102000083, 1), multNo);
			SetField(410005199, GetField(102000089, 1), multNo);

			// Each such pair prefers the first source field when it holds a value or an explicitly
			// shown zero, and otherwise falls back to the second. For example, if 102000062 is 0
			// and not marked to show zero, 410005210 gets the value of 102000061 instead.
			if (GetField(102000062, 1) != 0 || IsShowZero(102000062, 1))
				SetField(410005210, GetField(102000062, 1), multNo);
			else
				SetField(410005210, GetField(102000061, 1), multNo);

			if (GetField(102000063, 1) != 0 || IsShowZero(102000063, 1))
				SetField(410005211, GetField(102000063, 1), multNo);
			else
				SetField(410005211, GetField(102000091, 1), multNo);

			SetField(410000040, GetField(102005039, 1), multNo);
			SetField(410000041, GetField(102005040, 1), multNo);

			// Only the first instance of form 187 counts, while every instance of form 196 is
			// added. An instance contributes only if its X field is not set and its check field is
			// non-zero.
			long mult = GetFirstMultNoInForm(187);
			double incomeSum = 0;
			if (FormExist(187, mult) && !IsXSet(187000023, mult) && GetField(187005075, mult) != 0)
				incomeSum = GetField(187005072, mult);
			mult = GetFirstMultNoInForm(196);
			// GetNextMultNoInForm returns 0 after the last instance, which ends the loop. If no
			// form 196 exists, mult is 0 at once and only the form 187 amount remains.
			while (mult != 0)
			{
				if (FormExist(196, mult) && !IsXSet(196000011, mult) && GetField(196000049, mult) != 0)
					incomeSum += GetField(196000048, mult);
				mult = GetNextMultNoInForm(196, mult);
			}
			SetField(410000022, incomeSum, multNo);
			// 410000101 gets 102000928 as it is, and 410000104 gets the preferred base field minus
			// that same amount. For example, a base of 50000 and 12000 in 102000928 gives 38000.
			double amount = GetField(102000928, 1);
			SetField(410000101, amount, multNo);
			if (GetField(102000011, 1) != 0 || IsShowZero(102000011, 1))
				amount = GetField(102000011, 1) - amount;
			else
				amount = GetField(102000010, 1) - amount;
			SetField(410000104, amount, multNo);

			// Two prefer-or-fall-back values are added together, so each half can come from a
			// different source field.
			double sum = 0;
			if (GetField(102000021, 1) != 0 || IsShowZero(102000021, 1))
				sum = GetField(102000021, 1);
			else
				sum = GetField(102000020, 1);
			if (GetField(102000023, 1) != 0 || IsShowZero(102000023, 1))
				sum += GetField(102000023, 1);
			else
				sum += GetField(102000022, 1);
			SetField(410000102, sum, multNo);

			if (GetField(102000013, 1) != 0 || IsShowZero(102000013, 1))
				SetField(410000105, GetField(102000013, 1), multNo);
			else
				SetField(410000105, GetField(102000012, 1), multNo);

			if (GetField(102000028, 1) != 0 || IsShowZero(102000028, 1))
				SetField(410005040, GetField(102000028, 1), multNo);
			else
				SetField(410005040, GetField(102000027, 1), multNo);

			SetField(410005041, GetField(102000029, 1), multNo);

			if (GetField(102000025, 1) != 0 || IsShowZero(102000025, 1))
				SetField(410005042, GetField(102000025, 1), multNo);
			else
				SetField(410005042, GetField(102000024, 1), multNo);

			if (GetField(102000041, 1) != 0 || IsShowZero(102000041, 1))
				SetField(410005070, GetField(102000041, 1), multNo);
			else
				SetField(410005070, GetField(102000040, 1), multNo);

			// Field 102005071 is added whichever of the two base fields is chosen.
			if (GetField(102000051, 1) != 0 || IsShowZero(102000051, 1))
				SetField(410005075, GetField(102000051, 1) + GetField(102005071, 1), multNo);
			else
				SetField(410005075, GetField(102000050, 1) + GetField(102005071, 1), multNo);

			SetField(410005060, GetField(102000033, 1), multNo);
			SetField(410005050, GetField(102000014, 1), multNo);
			SetField(410005051, GetField(102000016, 1), multNo);
			SetField(410005052, GetField(102000017, 1), multNo);
			SetField(410005053, GetField(102000018, 1), multNo);
			SetField(410005073, GetField(102000046, 1), multNo);

			SetField(410005071, GetField(102005070, 1), multNo);

			SetField(410000080, GetField(102005080, 1), multNo);

			// Tilläggsuppgifter
			SetField(410005923, GetField(102000049, 1), multNo);
			SetField(410005924, GetField(102000052, 1), multNo);

			SetField(410005926, GetField(102000066, 1), multNo);
			SetField(410005927, GetField(102000067, 1), multNo);

			if (GetField(102000043, 1) != 0 || IsShowZero(102000043, 1))
				SetField(410005920, GetField(102000043, 1), multNo);
			else
				SetField(410005920, GetField(102000042, 1), multNo);

			if (GetField(102000058, 1) != 0 || IsShowZero(102000058 , 1))
				SetField(410005921, GetField(102000058, 1), multNo);
			else
				SetField(410005921, GetField(102000057, 1), multNo);

			if (GetField(102000048, 1) != 0 || IsShowZero(102000048, 1))
				SetField(410005922, GetField(102000048, 1), multNo);
			else
				SetField(410005922, GetField(102000047, 1), multNo);
			if (GetField(102000065, 1) != 0 || IsShowZero(102000065, 1))
				SetField(410005925, GetField(102000065, 1), multNo);
			else
				SetField(410005925, GetField(102000064, 1), multNo);

			SetField(410005078, GetField(102000068, 1), multNo);

			// When form 900 has a non-zero 900005047, 410000106 is not written, so it keeps the
			// empty value given to it by the first clearing loop. The user is told to fill it in
			// by hand.
			if (FormExist(900, 1))
			{
				if (GetField(900005047, 1) == 0)
					SetField(410000106, GetField(900005033, 1) + GetField(900005035, 1), multNo);
				else
					QuickMessage.Show("Du har fyllt i övrig preliminär skatt i dialogen \"Prel. skatt besk. 2017\" . " +
					"Då sker ingen hämtning till fält 01 \"Avdragen A-skatt\". Du får manuellt fylla i fält 01 \"Avdragen A-skatt\"", QuickMessage.Image.Information);
			}

			// Spec pre- and post-processing run last, on the same instance, after all fields are
			// in place.
			Spec spec = new Spec();
			spec.PreProcessDialog(multNo);
			spec.PostProcessDialog();
		}

		public void GetIncomeFromHB()
		{
			// An empty file name ends the method at once, leaving every field as it was.
			string fileName = GetXField(196000942);
			if (fileName.Length == 0)
				return;
			string companyKey = GetXField(196000002);
			List<object> objectList = new List<object>();
			bool fileExists = false;
			// When a cloud connection exists, only the cloud is checked and the local disk is
			// ignored.
			if (WinSkattCloudManager.Instance.IsConnected())
			{
				if (WinSkattCloudManager.Instance.HasFileOnCloud(fileName))
					fileExists = true;
			}
			else if (File.Exists(fileName))
				fileExists = true;
			// ImportFile fills objectList. The code expects the BasInfo at index 0 and the
			// FormModel at index 1.
			if (fileExists && WinSkattMain.Instance.ImportFile(fileName, ref objectList))
			{
				BasInfo basInfo = objectList[0] as BasInfo;
				FormModel formModel = objectList[1] as FormModel;
				// The name is copied only into an empty field, but the person number is always
				// overwritten.
				if (EmptyField(196000003, 0))
					SetField(196000003, basInfo.Name);
				SetField(196000004, basInfo.PersonNo);
				long worksheetMult = formModel.GetFirstMultNo(145);
				long otherWorksheetMult = formModel.GetFirstMultNo(221);
				// A form 221 worksheet, if present, takes precedence over form 145.
				CoreFormModel.Form form = formModel.GetForm(145, worksheetMult);
				if (otherWorksheetMult != 0)
					form = formModel.GetForm(221, otherWorksheetMult);
				// With no worksheet in the file, field 196000940 is cleared and both amount fields
				// are left editable.
				if (form == null)
				{
					SetField(196000940, "");
					SetReadOnlyOnControls(false, false, 196000013, 196000014);
				}
				else
				{
					WinSkattFormWorksheet formWorksheet = WinSkattMain.Instance.CreateTemplateForm(form.GetFirstPageNo(), form.MultNo) as WinSkattFormWorksheet;
					// Amounts are summed only when 196000902 or 196000903 is set. Each row starts
					// every 10 field numbers from 040 to 260, with the key in the row field and
					// four amounts at offsets +1 to +4.
					if (IsXSet(196000902) || IsXSet(196000903))
					{
						double firstAmount = 0;
						double secondAmount = 0;
						double thirdAmount = 0;
						double fourthAmount = 0;
						bool found = false;
						// Instances of form 221 are scanned one at a time until one holds a
						// matching key. Every matching row within that instance is summed, and the
						// loop then stops at the next pass. Later instances are not read.
						while (otherWorksheetMult != 0)
						{
							if (!found)
							{
								for (long index = 221000040; index <= 221000260; index += 10)
								{
									if (formWorksheet.GetXField(index, otherWorksheetMult, formModel) == companyKey)
									{
										firstAmount += GetField(index + 1, otherWorksheetMult, formModel);
										secondAmount += GetField(index + 2, otherWorksheetMult, formModel);
										thirdAmount += GetField(index + 3, otherWorksheetMult, formModel);
										fourthAmount += GetField(index + 4, otherWorksheetMult, formModel);
										found = true;
									}
								}
								otherWorksheetMult = formModel.GetNextMultNo(221, otherWorksheetMult);
								continue;
							}
							break;
						}
						// Form 145 is scanned only if no form 221 instance matched, and scanning
						// stops after the first instance with a match.
						while (worksheetMult != 0 && !found)
						{
							for (long index = 145000040; index <= 145000260; index += 10)
							{
								if (formWorksheet.GetXField(index, worksheetMult, formModel) == companyKey)
								{
									firstAmount += GetField(index + 1, worksheetMult, formModel);
									secondAmount += GetField(index + 2, worksheetMult, formModel);
									thirdAmount += GetField(index + 3, worksheetMult, formModel);
									fourthAmount += GetField(index + 4, worksheetMult, formModel);
									found = true;
								}
							}
							worksheetMult = formModel.GetNextMultNo(145, worksheetMult);
						}
						// With 196000902 set, the first two sums are written and locked read-only,
						// and ProcessControl runs on 196000013. Otherwise the two fields are made
						// editable.
						if (IsXSet(196000902))
						{
							SetField(196000013, firstAmount);
							SetField(196000014, secondAmount);
							SetReadOnlyOnControls(true, true, 196000013, 196000014);
							ProcessControl(196000013);
						}
						else
							SetReadOnlyOnControls(false, false, 196000013, 196000014);
						// Unless 196000903 is set, the method stops here and the third and fourth
						// sums are not written.
						if (!IsXSet(196000903))
							return;
						// The third and fourth sums are each increased by a value already present
						// on the current form before being stored.
						double totalThirdAmount = thirdAmount + GetField(196000059);
						fourthAmount += GetField(196000058);
						SetField(196010023, totalThirdAmount);
						SetField(196010025, fourthAmount);
						ProcessControl(196010023);
					}
					else
						SetReadOnlyOnControls(false, false, 196000013, 196000014);
				}
			}
			else
			{
				// A missing file or a failed import clears both the file name and 196000940, so
				// the link is dropped.
				SetField(196000940, "");
				SetField(196000942, "");
				SetReadOnlyOnControls(false, false, 196000013, 196000014);
			}
		}

		/// <summary>
		/// The method returns the person number, or an empty string whenever the file is missing,
		/// unreadable or of another declaration type.
		/// </summary>
		public string GetPNoFromFile(string fileName, WinSkattMain.DeclarationType type)
		{
			List<object> objectList = new List<object>();
			if (WinSkattCloudManager.Instance.IsConnected())
			{
				if (WinSkattCloudManager.Instance.HasFileOnCloud(fileName))
				{
					// On the cloud only .sk7 is accepted, whereas a local file may also be .sk6.
					if (fileName.EndsWith(".sk7"))
					{
						objectList = WinSkattCloudManager.Instance.GetLoadListFromCloud(fileName, ".sk7", false);
						BasInfo basInfo = new BasInfo();
						// Element 0 of the load list is itself a list, which BasInfo reads its
						// fields from.
						basInfo.FromSaveList(objectList[0] as List<object>);
						string personNo = basInfo.PersonNo;
						if (WinSkattMain.GetTypeOfDeclaration(personNo) == type)
							return personNo;
						return "";
					}
					else
					{
						QuickMessage.Show("Deklarationsfilen verkar vara sparad i en nyare version av programmet. Den går inte att öppna i detta program.", "Fel vid öppnande av fil",
							QuickMessage.Type.OK, QuickMessage.Image.Error, false, "");
						return "";
					}
				}
				else
					return "";
			}
			else if (File.Exists(fileName))
			{
				if (fileName.EndsWith(".sk7") || fileName.EndsWith(".sk6"))
				{
					objectList = FileSerializer.Deserialize(fileName, true, false);
					// A null result from Deserialize is treated as an unreadable file and reported
					// to the user.
					bool isLoaded = true;
					if (isLoaded)
						isLoaded = objectList != null;
					if (!isLoaded)
					{
						QuickMessage.Show("Filen verkar inte vara en deklarationsfil eller så har något gått fel när filen har sparats.", "Fel vid öppnande av fil",
							QuickMessage.Type.OK, QuickMessage.Image.Error, false, "");
						return "";
					}
					else
					{
						BasInfo basInfo = new BasInfo();
						basInfo.FromSaveList(objectList[0] as List<object>);
						string personNo = basInfo.PersonNo;
						if (WinSkattMain.GetTypeOfDeclaration(personNo) == type)
							return personNo;
						return "";
					}
				}
				else
				{
					QuickMessage.Show("Deklarationsfilen verkar vara sparad i en nyare version av programmet. Den går inte att öppna i detta program.", "Fel vid öppnande av fil",
						QuickMessage.Type.OK, QuickMessage.Image.Error, false, "");
					return "";
				}
			}
			else
				return "";
		}

		public List<long> SaveTabItem_GetFormNosToIgnore()
		{
			// A new empty list is returned on each call, so no form numbers are ignored.
			return new List<long>();
		}


		/// <summary>
		/// The type strings must match exactly, with case, spaces and punctuation as written.
		/// TransK4PartCExist tests the same two strings.
		/// </summary>
		public static bool IsToSetOnK4PartC(string aType)
		{
			if (aType == "Räntefonder" || aType == "Marknadsnot. obl. m.m")
				return true;
			return false;
		}

		/// <summary>
		/// These are the same four strings that TransK4PartDExist filters on.
		/// </summary>
		public static bool IsToSetOnK4PartD(string aType)
		{
			if (aType == "Konvertibelt skuldebrev (ej mark.not)" || aType == "Aktieindexobl.(ej mark.not)" || aType == "Premieobligationer" || aType == "Övriga värdepapper")
				return true;
			return false;
		}

		public bool TransK4PartCExist()
		{
			// The patterns contain no wildcards, so each LIKE matches the whole value.
			string expression = "Värdetyp LIKE 'Räntefonder' OR Värdetyp LIKE 'Marknadsnot. obl. m.m'";
			DataTable table = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
			// Any exception from the lookup or the Select, for example a missing table or column,
			// is caught and reported as false.
			try
			{
				if (table.Select(expression, "").Length != 0)
					return true;
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public bool TransK4PartDExist()
		{
			// The four types match IsToSetOnK4PartD. Any failure during the filter again yields
			// false.
			string expression = "Värdetyp LIKE 'Konvertibelt skuldebrev (ej mark.not)' OR Värdetyp LIKE 'Premieobligationer' OR " +
				"Värdetyp LIKE 'Aktieindexobl.(ej mark.not)' OR Värdetyp LIKE 'Övriga värdepapper'";
			DataTable table = WinSkattMain.Instance.TableModel.GetTable("Transaktioner");
			try
			{
				if (table.Select(expression, "").Length != 0)
					return true;
				return false;
			}
			catch (Exception)
			{
				return false;
			}
		}
	}
}
