/*
 * Runs the Aktiebolag_New calculation for the Skatteberakning window and keeps two form records,
 * 915 and 937, in step with it. AktiebolagNYSummering makes sure both forms exist, optionally
 * pulls input values from form 937 into form 915, loads form 915 into an Aktiebolag_Indata_New
 * object, calls Compute, and writes the Indata and Utdata results back into form 915. It then
 * fills the window's text boxes, check boxes, labels and the ABNYChooseBilaga combo box from those
 * stored fields. Next it copies the mirrored fields from form 915 back into form 937, and
 * refreshes the active form when that form is 846 with the matching MultNo. All field access goes
 * through WinSkattMain.Instance.AnyForm, so the form fields are the state shared with the rest of
 * the program, and the window's typeOfdebitering field decides which block of form 937 fields is
 * read and written.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Forms;
using System.Windows.Documents.Serialization;
using System.Printing;
using System.Data;
using CoreMainForm;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using WinSkattMainClass;
namespace SkatteberakningMain
{
	/// <summary>
	/// Skatteberakning.xaml
	/// </summary>
	public partial class Skatteberakning : System.Windows.Window
	{
		#region Aktiebolag NEW! Laddar uppgifterna från den valda deklarationen
		/// <summary>
		/// aChoice is passed on to the calculator as AB.choice, and the value 2 also skips the
		/// import from form 937, so form 915 is computed from its own stored values. Whichever
		/// branch runs, the call ends with forms 915 and 937 agreeing on the mirrored fields and
		/// the window showing the results of this computation.
		/// </summary>
		private void AktiebolagNYSummering(long aChoice)
		{
			// Data is the calculator's input, and the ki and utl fields read back after Compute
			// make it part of the output too; UData receives the remaining results.
			Aktiebolag_Indata_New Data = new Aktiebolag_Indata_New();
			Aktiebolag_Utdata_New UData = new Aktiebolag_Utdata_New();
			// Both objects are handed to AB at construction, so the values assigned to Data below
			// are the ones Compute sees when it runs.
			Aktiebolag_New AB = new Aktiebolag_New(Data, UData);
			// Form 915 copy 1 is created and seeded only once; on later calls its stored values,
			// including any the user changed, are kept. The trailing 1 in every field call here is
			// the same copy number passed to FormExist and CreateForm.
			if (!WinSkattMain.Instance.AnyForm.FormExist(915, 1))
			{
				// The seeding right after CreateForm gives the fields read into Data and tested
				// below a known starting number on the first run.
				WinSkattMain.Instance.CreateForm(915, 1);
				// Setting 915010002 to 0 here forces the form 937 block below to run on this same
				// call, because that block's condition also tests this field for 0.
				WinSkattMain.Instance.AnyForm.SetField(915010002, 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(915000002, 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(915000003, 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(915000004, 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(915000005, 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(915000012, 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(915000020, 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(915000001, 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(915000015, 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(915005118, 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(915000099, 0, 1);
				// Seeds 915010052 from the default held by a freshly built Aktiebolag_Indata_New;
				// later calls read the stored field back into Data.BOLAGSSKATT_PROCENT, so a
				// changed value in the field takes precedence over that default.
				WinSkattMain.Instance.AnyForm.SetField(915010052, Data.BOLAGSSKATT_PROCENT, 1);
				// Starting 915000026 at 1 makes Data.manuelTransfer true and leaves
				// Aktiebolag_ManuelltNY checked after the first run.
				WinSkattMain.Instance.AnyForm.SetField(915000026, 1, 1);
				// SetRecommendedFromActiveForm is only called when the combo box has a selection;
				// otherwise 915010003 keeps what a new form holds, and the selection loop further
				// down falls back to the first item if that text matches nothing.
				if (ABNYChooseBilaga.SelectedItem != null)
				{
					WinSkattMain.Instance.AnyForm.SetField(915010003, SetRecommendedFromActiveForm(), 1);
				}
			}
			// Runs when form 937 is missing or when 915010002 is still 0, which is the case right
			// after form 915 was created; setting 915010002 to 1 inside the block stops it from
			// running again while form 937 exists.
			if (!WinSkattMain.Instance.AnyForm.FormExist(937, 1) || WinSkattMain.Instance.AnyForm.GetField(915010002, 1) == 0)
			{
				WinSkattMain.Instance.CreateForm(937, 1);
				WinSkattMain.Instance.AnyForm.SetField(915010002, 1, 1);
				// 937005111 and 937005112 are set as opposites from 915000099: with 915000099 at
				// 0, 937005111 becomes 1 and 937005112 becomes 0. 937005111 later decides whether
				// Aktiebolag_RantaNY is editable.
				WinSkattMain.Instance.AnyForm.SetField(937005111, WinSkattMain.Instance.AnyForm.GetField(915000099, 1) == 0 ? 1 : 0, 1);
				WinSkattMain.Instance.AnyForm.SetField(937005112, WinSkattMain.Instance.AnyForm.GetField(915000099, 1) == 1 ? 1 : 0, 1);
			}
			// Unless aChoice is 2, values from form 937 overwrite the matching form 915 fields
			// before the calculation, so edits made on form 937 reach the calculator. For example,
			// if 937000007 holds 120000, 915000001 becomes 120000 and is then loaded into
			// Data.underlagBolagsSkatt.
			if (aChoice != 2)
			{
				WinSkattMain.Instance.AnyForm.SetField(915000001, WinSkattMain.Instance.AnyForm.GetField(937000007, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000002, WinSkattMain.Instance.AnyForm.GetField(937000015, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000003, WinSkattMain.Instance.AnyForm.GetField(937000017, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000004, WinSkattMain.Instance.AnyForm.GetField(937000018, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000005, WinSkattMain.Instance.AnyForm.GetField(937000019, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000020, WinSkattMain.Instance.AnyForm.GetField(937000034, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000040, WinSkattMain.Instance.AnyForm.GetField(937000002, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000041, WinSkattMain.Instance.AnyForm.GetField(937000009, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000042, WinSkattMain.Instance.AnyForm.GetField(937000003, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000049, WinSkattMain.Instance.AnyForm.GetField(937000014, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000043, WinSkattMain.Instance.AnyForm.GetField(937000004, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000044, WinSkattMain.Instance.AnyForm.GetField(937000005, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000045, WinSkattMain.Instance.AnyForm.GetField(937000016, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000046, WinSkattMain.Instance.AnyForm.GetField(937000006, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000047, WinSkattMain.Instance.AnyForm.GetField(937000008, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000048, WinSkattMain.Instance.AnyForm.GetField(937000012, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000096, WinSkattMain.Instance.AnyForm.GetField(937005002, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000097, WinSkattMain.Instance.AnyForm.GetField(937005004, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000098, WinSkattMain.Instance.AnyForm.GetField(937005007, 1), 1);
				// 915000099 is taken from 937005112, the half of the pair that is 1 when 915000099
				// was 1 at initialisation; Data.kiRantaAutoCalculate is later true only when this
				// field is exactly 1.
				WinSkattMain.Instance.AnyForm.SetField(915000099, WinSkattMain.Instance.AnyForm.GetField(937005112, 1), 1);
				// These four fields hold text, so they are read with GetXField rather than
				// GetField, and the text is stored as it is.
				WinSkattMain.Instance.AnyForm.SetField(915000110, WinSkattMain.Instance.AnyForm.GetXField(937005001, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000111, WinSkattMain.Instance.AnyForm.GetXField(937005003, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000112, WinSkattMain.Instance.AnyForm.GetXField(937005005, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000113, WinSkattMain.Instance.AnyForm.GetXField(937005006, 1), 1);
				// The 915000114 to 915000131 range is filled from one of two blocks on form 937,
				// chosen by typeOfdebitering; the write-back at the end of the method makes the
				// same choice, so each block only exchanges values with its own range.
				if (typeOfdebitering == DebiteringsForteckning.DebiteringNextYear)
				{
					// In this block the targets follow the sources in ascending order except the
					// last one: 915000131 comes from 937010021, which sits between 937010020 and
					// 937010022.
					WinSkattMain.Instance.AnyForm.SetField(915000114, WinSkattMain.Instance.AnyForm.GetField(937010020, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000115, WinSkattMain.Instance.AnyForm.GetField(937010022, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000116, WinSkattMain.Instance.AnyForm.GetField(937010023, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000117, WinSkattMain.Instance.AnyForm.GetField(937010024, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000118, WinSkattMain.Instance.AnyForm.GetField(937010025, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000119, WinSkattMain.Instance.AnyForm.GetField(937010026, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000120, WinSkattMain.Instance.AnyForm.GetField(937010027, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000121, WinSkattMain.Instance.AnyForm.GetField(937010028, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000122, WinSkattMain.Instance.AnyForm.GetField(937010029, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000123, WinSkattMain.Instance.AnyForm.GetField(937010030, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000124, WinSkattMain.Instance.AnyForm.GetField(937010031, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000125, WinSkattMain.Instance.AnyForm.GetField(937010032, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000126, WinSkattMain.Instance.AnyForm.GetField(937010033, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000127, WinSkattMain.Instance.AnyForm.GetField(937010034, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000128, WinSkattMain.Instance.AnyForm.GetField(937010035, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000129, WinSkattMain.Instance.AnyForm.GetField(937010036, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000130, WinSkattMain.Instance.AnyForm.GetField(937010037, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000131, WinSkattMain.Instance.AnyForm.GetField(937010021, 1), 1);
				}
				else
				{
					// Any typeOfdebitering other than DebiteringNextYear uses the 937010001 to
					// 937010018 block, mapped one to one in ascending order onto 915000114 to
					// 915000131.
					WinSkattMain.Instance.AnyForm.SetField(915000114, WinSkattMain.Instance.AnyForm.GetField(937010001, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000115, WinSkattMain.Instance.AnyForm.GetField(937010002, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000116, WinSkattMain.Instance.AnyForm.GetField(937010003, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000117, WinSkattMain.Instance.AnyForm.GetField(937010004, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000118, WinSkattMain.Instance.AnyForm.GetField(937010005, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000119, WinSkattMain.Instance.AnyForm.GetField(937010006, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000120, WinSkattMain.Instance.AnyForm.GetField(937010007, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000121, WinSkattMain.Instance.AnyForm.GetField(937010008, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000122, WinSkattMain.Instance.AnyForm.GetField(937010009, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000123, WinSkattMain.Instance.AnyForm.GetField(937010010, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000124, WinSkattMain.Instance.AnyForm.GetField(937010011, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000125, WinSkattMain.Instance.AnyForm.GetField(937010012, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000126, WinSkattMain.Instance.AnyForm.GetField(937010013, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000127, WinSkattMain.Instance.AnyForm.GetField(937010014, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000128, WinSkattMain.Instance.AnyForm.GetField(937010015, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000129, WinSkattMain.Instance.AnyForm.GetField(937010016, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000130, WinSkattMain.Instance.AnyForm.GetField(937010017, 1), 1);
					WinSkattMain.Instance.AnyForm.SetField(915000131, WinSkattMain.Instance.AnyForm.GetField(937010018, 1), 1);
				}
				// These five fields are copied for both typeOfdebitering cases, after the branch
				// has filled the utl range.
				WinSkattMain.Instance.AnyForm.SetField(915000016, WinSkattMain.Instance.AnyForm.GetField(937015022, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000017, WinSkattMain.Instance.AnyForm.GetField(937015023, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915010050, WinSkattMain.Instance.AnyForm.GetField(937015028, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000015, WinSkattMain.Instance.AnyForm.GetField(937020014, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(915000027, WinSkattMain.Instance.AnyForm.GetField(937020100, 1), 1);
			}
			// Data is always loaded from form 915, whether or not the import above ran. Some
			// fields read here, such as 915000013, 915000014, 915000018, 915000019, 915000102 and
			// 915000185, are not copied from form 937 in this method and only change through form
			// 915 itself or the write-back after Compute.
			Data.underlagBolagsSkatt = WinSkattMain.Instance.AnyForm.GetField(915000001, 1);
			Data.underlagAvkastningsSkatt270 = WinSkattMain.Instance.AnyForm.GetField(915000002, 1);
			Data.underlagAvkastningsSkatt150 = WinSkattMain.Instance.AnyForm.GetField(915000003, 1);
			Data.underlagAvkastningsSkatt300_NY = WinSkattMain.Instance.AnyForm.GetField(915000005, 1);
			Data.underlagAvkastningsSkatt150_NY = WinSkattMain.Instance.AnyForm.GetField(915000004, 1);
			Data.underlagPensionskostnader1789 = WinSkattMain.Instance.AnyForm.GetField(915000012, 1);
			Data.namn = WinSkattMain.Instance.AnyForm.GetXField(915000013, 1);
			Data.pNr = WinSkattMain.Instance.AnyForm.GetXField(915000014, 1);
			// 915000015 is read as input and shown unchanged in Aktiebolag_SkatteavdragNY; no
			// result is written into it after Compute.
			Data.preliminarSkatt = WinSkattMain.Instance.AnyForm.GetField(915000015, 1);
			Data.betaltSenastFeb10 = WinSkattMain.Instance.AnyForm.GetField(915000016, 1);
			Data.betaltSenastMaj03 = WinSkattMain.Instance.AnyForm.GetField(915000017, 1);
			Data.betaltSenastJun30 = WinSkattMain.Instance.AnyForm.GetField(915000018, 1);
			Data.kiRanta = WinSkattMain.Instance.AnyForm.GetField(915000019, 1);
			Data.underlagPensionskostnader2426 = WinSkattMain.Instance.AnyForm.GetField(915000020, 1);
			// Data.saldoPaSkattekonto comes from 915010050, which the import fills from 937015028
			// and the write-back returns there.
			Data.saldoPaSkattekonto = WinSkattMain.Instance.AnyForm.GetField(915010050, 1);
			Data.smahusFullAvgift = WinSkattMain.Instance.AnyForm.GetField(915000040, 1);
			Data.smahusHalvAvgift = WinSkattMain.Instance.AnyForm.GetField(915000041, 1);
			Data.tomtSmahusHusUnderUppforande = WinSkattMain.Instance.AnyForm.GetField(915000042, 1);
			Data.tomtHyreshusUnderUppforande = WinSkattMain.Instance.AnyForm.GetField(915000049, 1);
			Data.hyreshusFullAvgift = WinSkattMain.Instance.AnyForm.GetField(915000043, 1);
			Data.hyreshusHalvAvgift = WinSkattMain.Instance.AnyForm.GetField(915000044, 1);
			Data.lokalerNy = WinSkattMain.Instance.AnyForm.GetField(915000045, 1);
			Data.industriNy = WinSkattMain.Instance.AnyForm.GetField(915000046, 1);
			Data.vattenkraftNy = WinSkattMain.Instance.AnyForm.GetField(915000047, 1);
			Data.vindkraftverkNy = WinSkattMain.Instance.AnyForm.GetField(915000048, 1);
			// Only the exact value 1 counts as true; 0 or any other number gives false.
			Data.manuelTransfer = WinSkattMain.Instance.AnyForm.GetField(915000026, 1) == 1 ? true : false;
			Data.forseningsAvgift = WinSkattMain.Instance.AnyForm.GetField(915000102, 1);
			// Read back from the stored field rather than left at the object's default, so the
			// value seeded at creation or changed since is what Compute uses.
			Data.BOLAGSSKATT_PROCENT = WinSkattMain.Instance.AnyForm.GetField(915010052, 1);
			Data.kiRantaBasRanta = WinSkattMain.Instance.AnyForm.GetField(915000096, 1);
			Data.kiRantaBasRantaAndrat = WinSkattMain.Instance.AnyForm.GetField(915000097, 1);
			Data.kiRantaBeraknad = WinSkattMain.Instance.AnyForm.GetField(915000098, 1);
			Data.kiRantaAutoCalculate = WinSkattMain.Instance.AnyForm.GetField(915000099, 1) == 1 ? true : false;
			Data.kiRantaBasRantaDatum = WinSkattMain.Instance.AnyForm.GetXField(915000110, 1);
			Data.kiRantaBasRantaDatumAndrat = WinSkattMain.Instance.AnyForm.GetXField(915000111, 1);
			Data.kiRantaBeslutsDatum = WinSkattMain.Instance.AnyForm.GetXField(915000112, 1);
			Data.kiRantaBetalningDatum = WinSkattMain.Instance.AnyForm.GetXField(915000113, 1);
			// 915000185 is read here and written back after Compute, but it takes no part in the
			// copy to or from form 937.
			Data.kiRantaKomplDatum2 = WinSkattMain.Instance.AnyForm.GetXField(915000185, 1);
			Data.utlSummaSkatt = WinSkattMain.Instance.AnyForm.GetField(915000114, 1);
			Data.utlStInkSkatt = WinSkattMain.Instance.AnyForm.GetField(915000115, 1);
			Data.utlAvkastskatt = WinSkattMain.Instance.AnyForm.GetField(915000116, 1);
			Data.utlSummaStInkSkatt = WinSkattMain.Instance.AnyForm.GetField(915000117, 1);
			Data.utlInkomst = WinSkattMain.Instance.AnyForm.GetField(915000118, 1);
			Data.utlTotInkomstForeAvdrag = WinSkattMain.Instance.AnyForm.GetField(915000119, 1);
			Data.utlSummaSparrbelopp = WinSkattMain.Instance.AnyForm.GetField(915000120, 1);
			Data.utlSkattAltSparrBelopp = WinSkattMain.Instance.AnyForm.GetField(915000121, 1);
			Data.utlSvenskSkattForeAvdrag = WinSkattMain.Instance.AnyForm.GetField(915000122, 1);
			Data.utlSvenskSkattEfterAvdrag = WinSkattMain.Instance.AnyForm.GetField(915000123, 1);
			Data.utlAvgarSkatteminskning = WinSkattMain.Instance.AnyForm.GetField(915000124, 1);
			Data.utlAterstar = WinSkattMain.Instance.AnyForm.GetField(915000125, 1);
			Data.utlSkatt = WinSkattMain.Instance.AnyForm.GetField(915000126, 1);
			Data.utlSkattCarryForward = WinSkattMain.Instance.AnyForm.GetField(915000127, 1);
			Data.utlSkattInkomstAr = WinSkattMain.Instance.AnyForm.GetField(915000128, 1);
			Data.utlSkatteMinskningCarryForward = WinSkattMain.Instance.AnyForm.GetField(915000129, 1);
			Data.utlSvenskSkattEfterAvrakning = WinSkattMain.Instance.AnyForm.GetField(915000130, 1);
			Data.utlManuellInmatning = WinSkattMain.Instance.AnyForm.GetField(915000131, 1);
			// 915000027 is the input; the result of the same name goes to 915000028, so input and
			// result stay in separate fields and the next run starts from the input again.
			Data.reduktionMikroEl = WinSkattMain.Instance.AnyForm.GetField(915000027, 1);
			// choice is set before Compute so that the calculation runs with the aChoice passed to
			// this method.
			AB.choice = aChoice;
			// After Compute, results are taken from two places: the ki and utl fields of Data,
			// written back to their own input fields in form 915, and the fields of UData, which
			// go mostly to the 915005xxx range.
			AB.Compute();
			// Writing these Data fields back means the next call, and the copy to form 937 further
			// down, start from the values Compute left; a field Compute does not change is simply
			// stored again unchanged.
			WinSkattMain.Instance.AnyForm.SetField(915000019, Data.kiRanta, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000096, Data.kiRantaBasRanta, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000097, Data.kiRantaBasRantaAndrat, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000098, Data.kiRantaBeraknad, 1);
			// The auto flag goes back as 1 or 0, so after the first calculation 915000099 holds
			// only those two values.
			WinSkattMain.Instance.AnyForm.SetField(915000099, Data.kiRantaAutoCalculate ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000110, Data.kiRantaBasRantaDatum, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000111, Data.kiRantaBasRantaDatumAndrat, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000112, Data.kiRantaBeslutsDatum, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000113, Data.kiRantaBetalningDatum, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000185, Data.kiRantaKomplDatum2, 1);
			// The utl results overwrite the same 915000114 to 915000131 fields they were read
			// from, so this range acts as both input and output of the calculation.
			WinSkattMain.Instance.AnyForm.SetField(915000114, Data.utlSummaSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000115, Data.utlStInkSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000116, Data.utlAvkastskatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000117, Data.utlSummaStInkSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000118, Data.utlInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000119, Data.utlTotInkomstForeAvdrag, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000120, Data.utlSummaSparrbelopp, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000121, Data.utlSkattAltSparrBelopp, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000122, Data.utlSvenskSkattForeAvdrag, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000123, Data.utlSvenskSkattEfterAvdrag, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000124, Data.utlAvgarSkatteminskning, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000125, Data.utlAterstar, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000126, Data.utlSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000127, Data.utlSkattCarryForward, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000128, Data.utlSkattInkomstAr, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000129, Data.utlSkatteMinskningCarryForward, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000130, Data.utlSvenskSkattEfterAvrakning, 1);
			WinSkattMain.Instance.AnyForm.SetField(915000131, Data.utlManuellInmatning, 1);
			// UData results are stored field by field; a result not written here is not kept
			// anywhere once the method returns.
			WinSkattMain.Instance.AnyForm.SetField(915005001, UData.InkomstKap, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005002, UData.SkattepliktigInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005003, UData.TaxeradInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005004, UData.TaxeradForvarvsInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005005, UData.UnderlagGd, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005006, UData.GrundAvdragsTak, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005007, UData.StatligSkattKap, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005008, UData.statligInkomstSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005009, UData.KommunalSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005010, UData.FastighetsSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005011, UData.avkastningsSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005013, UData.expansionsmedelsSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005014, UData.allmanSjukforsakringsavgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005015, UData.pensionsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005016, UData.pensionsAvgift75Procent, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005017, UData.summaSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005018, UData.slutligSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005019, UData.preliminarSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005020, UData.overskottEllerKvarSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005021, UData.overskottsRantaEllerKvarSkatteAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005022, UData.attBetalaEllerAttAterfa, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005023, UData.summaFyllnadsinbetalningar, 1);
			// Boolean results are stored as 1 or 0 and are read back later through
			// FormatString.DoubleToBool for the labels.
			WinSkattMain.Instance.AnyForm.SetField(915005024, UData.kvarSkatt ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005025, UData.kvarSkattAvgift ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005026, UData.attBetala ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005027, UData.sparrBelopp, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005028, UData.avdragNyckelperson, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005029, UData.slutligKommskatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005036, UData.sjukforsakringsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005037, UData.arbetsSkadeAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005038, UData.arbetsmarknadsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005039, UData.loneAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005040, UData.egenAvgifter, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005041, UData.loneSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005042, UData.efterlevandeAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005043, UData.aldersAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005044, UData.foraldraForsakringsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005045, UData.egenAvgiftsProcentAndrat ? 1 : 0, 1);
			// 915005046 is written as 0 on every call, regardless of what Compute produced.
			WinSkattMain.Instance.AnyForm.SetField(915005046, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005047, UData.currentSjukforsakringsProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005048, UData.currentArbetsSkadeProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005049, UData.currentLoneAvgiftsProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005050, UData.currentArbetsmarknadsAvgiftsProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005051, UData.currentEfterlevandeAvgiftProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005052, UData.currentAldersAvgiftProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005053, UData.currentForaldraForsakringsAvgiftProcent, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005054, UData.currentSjukforsakringsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005055, UData.currentArbetsSkadeAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005056, UData.currentArbetsmarknadsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005057, UData.currentLoneAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005058, UData.currentEfterlevandeAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005059, UData.currentAldersAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005060, UData.currentForaldraForsakringsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005061, UData.takReduktion, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005062, UData.maxReduktion, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005063, UData.skatteReduktion, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005064, UData.kvatAttUtnytja, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005065, UData.reduktionKapital, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005066, UData.reduktionRiskKapital, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005068, UData.reduktionFastighetsSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005069, UData.reduktionForvarvsInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005070, UData.reduktionPensionsAvgift, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005072, UData.grundAvdrag, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005073, UData.sarskiltAvdrag, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005074, UData.nedsattPension, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005075, UData.totaltSarskiltAvdrag, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005076, UData.vanligtGrundAvdragAnvands ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005077, UData.totalInkomstAttFordela, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005078, UData.antalFordelningsAr, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005079, UData.viktadInkomstAttFordela, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005080, UData.beSkattningsbarInkomstEjAttFordela, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005081, UData.genomsnittligInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005082, UData.skattPaInkomstUtanAckInk, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005083, UData.skattPerArPaAckInk, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005084, UData.skattPaAckInk, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005085, UData.skatteMinskningMedAckInk, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005086, UData.sSkattMedAckInk, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005087, UData.totalStatligSkattPaInkomst, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005088, UData.ackInkAnvands ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005090, UData.statligSkattForeNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005091, UData.kapSkattForeNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005092, UData.summaSkattForeNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005094, UData.maxStatligNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005095, UData.maxKapitalNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005096, UData.summaMaxNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005098, UData.faktiskStatligNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005099, UData.faktiskKapNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005100, UData.summaFaktiskNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005102, UData.statligSkattEfterNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005103, UData.kapSkattEfterNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005104, UData.summaSkattEfterNedS, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005105, UData.miskningSkattBegrRegel, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005106, UData.begransningsRegelnAnvands ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005107, UData.utlStFastSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005108, UData.utlStInkSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005109, UData.utlStKomSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005110, UData.utlStKapSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005111, UData.utlSparrBelopp, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005112, UData.utlExempSkatt, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005113, UData.utlSkattAnvands ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005114, UData.kiRantaIsIntakt ? 1 : 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005117, UData.summaTaxUnderlag, 1);
			// UData.bolagsSkatt lands in 915005118, the field seeded with 0 when form 915 was
			// created and shown in Aktiebolag_BolagsskattNY below.
			WinSkattMain.Instance.AnyForm.SetField(915005118, UData.bolagsSkatt, 1);
			// The range 915005119 to 915005131 is cleared to 0 on every call, so values left there
			// from an earlier run do not survive a calculation.
			WinSkattMain.Instance.AnyForm.SetField(915005119, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005120, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005121, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005122, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005123, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005124, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005125, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005126, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005127, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005128, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005129, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005130, 0, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005131, 0, 1);
			// summaFyllnadsinbetalningar is stored twice, in 915005023 and in 915010051;
			// Aktiebolag_KompletteringbetalningNY reads the second, and neither field is copied to
			// form 937.
			WinSkattMain.Instance.AnyForm.SetField(915010051, UData.summaFyllnadsinbetalningar, 1);
			// 915000028 holds a result inside the 915000xxx range; it is copied to 937020101 at
			// the end, while its input 915000027 goes to 937020100.
			WinSkattMain.Instance.AnyForm.SetField(915000028, UData.reduktionMikroEl, 1);
			WinSkattMain.Instance.AnyForm.SetField(915005030, UData.maxReduktionMikroEl, 1);
			// UData.bolagsSkattBeforeAvrakning goes to 915005132, just past the cleared range, so
			// the clearing does not touch it.
			WinSkattMain.Instance.AnyForm.SetField(915005132, UData.bolagsSkattBeforeAvrakning, 1);
			// The text boxes read values back from form 915 instead of from UData, so they show
			// exactly what was stored; 915000015 and 915000102 are inputs rather than results and
			// are shown as loaded.
			Aktiebolag_BolagsskattNY.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(915005118, 1));
			Aktiebolag_AvkastningsskattNY.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(915005011, 1));
			Aktiebolag_LoneskattNY.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(915005041, 1));
			Aktiebolag_FastighetsskattNY.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(915005010, 1));
			Aktiebolag_Summa_skatterNY.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(915005017, 1));
			Aktiebolag_SkatteavdragNY.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(915000015, 1));
			Aktiebolag_KompletteringbetalningNY.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(915010051, 1));
			Aktiebolag_ForseningsavgiftNY.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(915000102, 1));
			Aktiebolag_OverskjutandeskattNY.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(915005020, 1));
			// The interest amount is shown without its sign through CTMath.AbsValue; for example a
			// stored -350 is displayed as 350.
			Aktiebolag_RantaNY.Text = WinSkattForm.FormatInput(CTMath.AbsValue(WinSkattMain.Instance.AnyForm.GetField(915000019, 1)), true);
			// The second FormatInput argument is passed as true only for the interest, the amount
			// in 915005022 and the value in 915005030.
			Aktiebolag_ATT_aterfa_betalaNY.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(915005022, 1), true);
			// This box shows 915005030, stored from UData.maxReduktionMikroEl, not the
			// reduktionMikroEl result kept in 915000028.
			Aktiebolag_SkattereduktionNY.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(915005030, 1), true);
			Aktiebolag_Slutlig_skattNY.Text = WinSkattForm.FormatInput(WinSkattMain.Instance.AnyForm.GetField(915005018, 1));
			// The comment box is cleared before the new paragraph is added, so repeated calls do
			// not stack old text; its content comes from the text field 915005140, which this
			// method never writes.
			AktiebolagNY_Kommentarer.Document.Blocks.Clear();
			AktiebolagNY_Kommentarer.Document.Blocks.Add(new Paragraph(new Run(WinSkattMain.Instance.AnyForm.GetXField(915005140, 1))));
			// 915005139 is also only read here, so the check box reflects whatever the form
			// already stores.
			AktiebolagNY_Visa_pa_utskrift.IsChecked = FormatString.DoubleToBool(WinSkattMain.Instance.AnyForm.GetField(915005139, 1));
			// The labels switch on the 1/0 flags stored from UData.kvarSkatt and UData.attBetala
			// earlier in this call.
			Overskjutande_KvarSkattNY.Text = (FormatString.DoubleToBool(WinSkattMain.Instance.AnyForm.GetField(915005024, 1)) ? "Kvarskatt" : "Överskjutande skatt");
			AttFa_AttBetalaBlockNY.Text = (FormatString.DoubleToBool(WinSkattMain.Instance.AnyForm.GetField(915005026, 1)) ? "Att betala" : "Att återfå");
			// Both boxes come from 915000026: 1 checks Aktiebolag_ManuelltNY, 0 checks
			// Aktiebolag_AutoNY, and any other value leaves both unchecked.
			Aktiebolag_ManuelltNY.IsChecked = WinSkattMain.Instance.AnyForm.GetField(915000026, 1) == 1 ? true : false;
			Aktiebolag_AutoNY.IsChecked = WinSkattMain.Instance.AnyForm.GetField(915000026, 1) == 0 ? true : false;
			// The interest box is editable only while 937005111 is 1; that field is only set when
			// form 937 is initialised above.
			Aktiebolag_RantaNY.IsEnabled = WinSkattMain.Instance.AnyForm.GetField(937005111, 1) == 1 ? true : false;
			// The combo box is synced to the stored recommendation text by comparing it with each
			// item's Content.ToString(); every item must be a ComboBoxItem or the cast throws
			// InvalidCastException.
			string recommended = WinSkattMain.Instance.AnyForm.GetXField(915010003, 1);
			bool found = false;
			for (int i = 0; i < ABNYChooseBilaga.Items.Count; i++)
			{
				if (recommended == ((System.Windows.Controls.ComboBoxItem)ABNYChooseBilaga.Items[i]).Content.ToString())
				{
					// The break keeps the first matching index when several items carry the same
					// text.
					ABNYChooseBilaga.SelectedIndex = i;
					found = true;
					break;
				}
			}
			// With no match the first item is selected; an empty list leaves the selection as it
			// was.
			if (!found && ABNYChooseBilaga.Items.Count > 0)
				ABNYChooseBilaga.SelectedIndex = 0;
			// From here form 915 is copied back into form 937 using the same pairs as the import,
			// so both forms agree after every call, including when aChoice is 2 and no import took
			// place.
			WinSkattMain.Instance.AnyForm.SetField(937000007, WinSkattMain.Instance.AnyForm.GetField(915000001, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000015, WinSkattMain.Instance.AnyForm.GetField(915000002, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000017, WinSkattMain.Instance.AnyForm.GetField(915000003, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000018, WinSkattMain.Instance.AnyForm.GetField(915000004, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000019, WinSkattMain.Instance.AnyForm.GetField(915000005, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000034, WinSkattMain.Instance.AnyForm.GetField(915000020, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000002, WinSkattMain.Instance.AnyForm.GetField(915000040, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000009, WinSkattMain.Instance.AnyForm.GetField(915000041, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000003, WinSkattMain.Instance.AnyForm.GetField(915000042, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000014, WinSkattMain.Instance.AnyForm.GetField(915000049, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000004, WinSkattMain.Instance.AnyForm.GetField(915000043, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000005, WinSkattMain.Instance.AnyForm.GetField(915000044, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000008, WinSkattMain.Instance.AnyForm.GetField(915000047, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000016, WinSkattMain.Instance.AnyForm.GetField(915000045, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000006, WinSkattMain.Instance.AnyForm.GetField(915000046, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937000012, WinSkattMain.Instance.AnyForm.GetField(915000048, 1), 1);
			// Only 937005112 is updated from 915000099 here; 937005111 keeps the value set when
			// form 937 was initialised, which is what decides whether the interest box is enabled.
			WinSkattMain.Instance.AnyForm.SetField(937005112, WinSkattMain.Instance.AnyForm.GetField(915000099, 1), 1);
			// Text fields are read with GetXField and stored as text, mirroring how they were
			// imported.
			WinSkattMain.Instance.AnyForm.SetField(937005001, WinSkattMain.Instance.AnyForm.GetXField(915000110, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937005002, WinSkattMain.Instance.AnyForm.GetField(915000096, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937005003, WinSkattMain.Instance.AnyForm.GetXField(915000111, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937005004, WinSkattMain.Instance.AnyForm.GetField(915000097, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937005005, WinSkattMain.Instance.AnyForm.GetXField(915000112, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937005006, WinSkattMain.Instance.AnyForm.GetXField(915000113, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937005007, WinSkattMain.Instance.AnyForm.GetField(915000098, 1), 1);
			// Uses the same typeOfdebitering test as the import, so the utl results return to the
			// block they came from; the next-year block again pairs 915000131 with 937010021.
			if (typeOfdebitering == DebiteringsForteckning.DebiteringNextYear)
			{
				WinSkattMain.Instance.AnyForm.SetField(937010020, WinSkattMain.Instance.AnyForm.GetField(915000114, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010022, WinSkattMain.Instance.AnyForm.GetField(915000115, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010023, WinSkattMain.Instance.AnyForm.GetField(915000116, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010024, WinSkattMain.Instance.AnyForm.GetField(915000117, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010025, WinSkattMain.Instance.AnyForm.GetField(915000118, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010026, WinSkattMain.Instance.AnyForm.GetField(915000119, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010027, WinSkattMain.Instance.AnyForm.GetField(915000120, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010028, WinSkattMain.Instance.AnyForm.GetField(915000121, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010029, WinSkattMain.Instance.AnyForm.GetField(915000122, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010030, WinSkattMain.Instance.AnyForm.GetField(915000123, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010031, WinSkattMain.Instance.AnyForm.GetField(915000124, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010032, WinSkattMain.Instance.AnyForm.GetField(915000125, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010033, WinSkattMain.Instance.AnyForm.GetField(915000126, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010034, WinSkattMain.Instance.AnyForm.GetField(915000127, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010035, WinSkattMain.Instance.AnyForm.GetField(915000128, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010036, WinSkattMain.Instance.AnyForm.GetField(915000129, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010037, WinSkattMain.Instance.AnyForm.GetField(915000130, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010021, WinSkattMain.Instance.AnyForm.GetField(915000131, 1), 1);
			}
			else
			{
				// The other block maps 915000114 to 915000131 onto 937010001 to 937010018 in
				// ascending order.
				WinSkattMain.Instance.AnyForm.SetField(937010001, WinSkattMain.Instance.AnyForm.GetField(915000114, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010002, WinSkattMain.Instance.AnyForm.GetField(915000115, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010003, WinSkattMain.Instance.AnyForm.GetField(915000116, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010004, WinSkattMain.Instance.AnyForm.GetField(915000117, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010005, WinSkattMain.Instance.AnyForm.GetField(915000118, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010006, WinSkattMain.Instance.AnyForm.GetField(915000119, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010007, WinSkattMain.Instance.AnyForm.GetField(915000120, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010008, WinSkattMain.Instance.AnyForm.GetField(915000121, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010009, WinSkattMain.Instance.AnyForm.GetField(915000122, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010010, WinSkattMain.Instance.AnyForm.GetField(915000123, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010011, WinSkattMain.Instance.AnyForm.GetField(915000124, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010012, WinSkattMain.Instance.AnyForm.GetField(915000125, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010013, WinSkattMain.Instance.AnyForm.GetField(915000126, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010014, WinSkattMain.Instance.AnyForm.GetField(915000127, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010015, WinSkattMain.Instance.AnyForm.GetField(915000128, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010016, WinSkattMain.Instance.AnyForm.GetField(915000129, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010017, WinSkattMain.Instance.AnyForm.GetField(915000130, 1), 1);
				WinSkattMain.Instance.AnyForm.SetField(937010018, WinSkattMain.Instance.AnyForm.GetField(915000131, 1), 1);
			}
			// These fields go back for both cases, matching the five copied in before the
			// calculation.
			WinSkattMain.Instance.AnyForm.SetField(937015022, WinSkattMain.Instance.AnyForm.GetField(915000016, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937015023, WinSkattMain.Instance.AnyForm.GetField(915000017, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937015028, WinSkattMain.Instance.AnyForm.GetField(915010050, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937020014, WinSkattMain.Instance.AnyForm.GetField(915000015, 1), 1);
			WinSkattMain.Instance.AnyForm.SetField(937020100, WinSkattMain.Instance.AnyForm.GetField(915000027, 1), 1);
			// 937020101 receives the result in 915000028; nothing in this method reads it back
			// into form 915.
			WinSkattMain.Instance.AnyForm.SetField(937020101, WinSkattMain.Instance.AnyForm.GetField(915000028, 1), 1);
			// Dropping these local references does not end use of the objects early; AB still
			// holds them until the method returns.
			UData = null;
			Data = null;

			// 915010003 is read again after the combo box sync and split at hyphens. For example
			// "ABC-3" gives recommendedForm[0] "ABC" and multno 3, while text with no hyphen keeps
			// multno at 1; parts after the second are ignored.
			string[] recommendedForm = WinSkattMain.Instance.AnyForm.GetXField(915010003, 1).Split('-');
			long multno = 1;
			// Int64.Parse throws FormatException when the part after the first hyphen is not a
			// whole number, so the stored text must keep that shape.
			if (recommendedForm.Length > 1)
				multno = Int64.Parse(recommendedForm[1]);

			// The null check on ActiveForm is evaluated first, so with no active form nothing is
			// refreshed. Otherwise the refresh happens only when the form is 846, its MultNo
			// equals multno and the first part of the recommendation does not contain INK2.
			if (WinSkattMain.Instance.ActiveForm != null && WinSkattMain.Instance.ActiveForm.FormNo == 846 && multno == WinSkattMain.Instance.ActiveForm.MultNo && !recommendedForm[0].Contains("INK2"))
			{
				// PreProcessForm runs before UpdateCtrls so that the controls are updated after
				// the form has been processed against the newly stored fields.
				WinSkattMain.Instance.ActiveForm.PreProcessForm();
				WinSkattMain.Instance.ActiveForm.UpdateCtrls();
			}
		}
		#endregion
	}
}
