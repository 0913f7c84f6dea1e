using CommonWinSkattFunctions;
using CoreWarningManager;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Printing;

using CoreMainForm;
using CoreFileSerializer;

using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using CoreFormModel;
using WinSkattMainClass;



namespace Forms
{
	/// <summary>
	/// Preprinted form implements IForm.ProcessControl, IForm.PostProcessForm and IForm.PreProcessForm, which are methods
	/// that are called as the user changes the contents in the form.
	/// IForm.ProcessControl is called after the contents in a PreProcessControl control has been modified by the user (ie. onblur).
	/// A control is "PreProcessControl" if IsPreProcessControl() returns true. Normally, it's an editable control with links to 
	/// other controls and/or forms. IForm.PostProcessForm is called if the user has modified some contents in any PreProcessControl control in 
	/// any FormControl.
	/// IForm.ProcessRightMouseButtonDown is connected to a right mouse click event (Ctrl Shift LeftButton).
	/// IForm.PreProcessForm is called when the form is loaded into the table model, but AFTER IForm.ProcessControl and IForm.PostProcessPreprinted 
	/// has been called, with all  PreProcessControl controls temporarily marked as "not changed" and all mandatory fields temporarily 
	/// marked as "not have to be filled in". This means that all calculations and error checking on individual fields etc. should 
	/// be placed in IForm.ProcessControl. All calculations involving more than one field and error checking on more than one field etc.
	/// should be placed in IForm.PostProcessPreprinted. IForm.PreProcessForm can beused to make necessary change/modifications in tables,
	/// compare values with values in tables, make sure that "no change" really means "no change" etc, all of which may be difficult to do in 
	/// IForm.PostProcessForm, since PostProcessPreprinted is only called as the user has made some changes.
	/// 
	/// Of course it is acceptable only to use IForm.ProcessControl, as the Preprinted form will be updated through the data binding interfaces in
	/// FRExFormControl. This means that in most cases ProcessControl is all that is needed. It's simpler and easier to work with and yields pretty much
	/// the same result as using all three.
	/// </summary>
	public class P_BAT_1 : WinSkattFormWorksheet
	{
		
		
		/// <summary>
		/// Constructor used when instance is created.
		/// </summary>
		public P_BAT_1(long pageNo, long multNo) : base(pageNo, multNo)
		{
		}


		/// <summary>
		/// Called by WinSkattFormWorksheet just before an actual worksheet is printed or exited.
		/// Should be overridden (if needed) in the derived class which hides the actual worksheet.
		/// </summary>
		public override int PreProcessForm()
		{
			// Runs the base handling first; the worksheet-specific defaults and totals below come
			// after it.
			base.PreProcessForm();

			// Defaults field 272000005 to "2017" only when it is empty, so a year the user has
			// typed in is never overwritten.
			if (IsAnythingInField(272000005, 0))
			{
			}
			else
			{
				SetField(272000005, "2017");
			}

			// Rebuilds every row from the first, because each row's holding and cost are carried
			// forward from the row above.
			SumAll();
			return 0;
		}

		/// <summary>
		/// Called by WinSkattFormWorksheet just after an actual worksheet is printed or exited.
		/// Should be overridden (if needed) in the derived class which hides the actual worksheet.
		/// </summary>
		public override int PostProcessForm()
		{
			base.PostProcessForm();
			return 0;
		}


		/// <summary>
		/// Called by WinSkattFormWorksheet just after the contents in a control has been changed and tabbed out from, only if the control is a PreProcessControl.
		/// </summary>
		/// <param name="controlNo">The control that has been changed and a PreProcessControl.</param>
		public override int ProcessControl(long controlNo)
		{

			base.ProcessControl(controlNo);
			long i; // index 0..n
			long fieldNo;

			// Field numbers 10..227 are the ledger rows, ten fields per row. The last digit is the
			// column: 0 date, 1 action, 2 quantity, 3 holding, 4 amount, 6 total cost, 7 average
			// cost.
			fieldNo = CoreMainForm.MainForm.ControlNoToFieldNo(controlNo);
			if (fieldNo >= 10 && fieldNo <= 227)
			{
				// Columns 5, 8 and 9 match no case below, so editing them leaves the running
				// totals untouched.
				i = fieldNo % 10;

				switch (i)
				{
					case 0: //Date
						CheckDate(controlNo);
						break;
					case 1:
						// "FÖ" in any case is rewritten to "Förs" before validation. Both
						// spellings are accepted by ValidAction and IsSold.
						if (GetXField(controlNo).ToUpper(System.Globalization.CultureInfo.InvariantCulture) == "FÖ")
						{
							SetField(controlNo, "Förs");
						}
						// An invalid action shows the message and skips the recalculation, so the
						// totals keep their previous values.
						if (!ValidAction(GetXField(controlNo)))
						{
							CoreSharedResources.Dialogs.QuickMessage.Show("Felaktig händelse", CoreSharedResources.Dialogs.QuickMessage.Image.Exclamation);
							break;
						}

						// Each offset lands on column 7 of the same row, which is the key
						// ProcessOneRow and UpdateOneRow work from. For example, column 1 plus 6
						// gives column 7.
						ProcessOneRow(controlNo + 6);
						break;
					case 2:
						ProcessOneRow(controlNo + 5);
						break;
					case 3:
						ProcessOneRow(controlNo + 4);
						break;
					case 4:
						ProcessOneRow(controlNo + 3);
						break;
					case 6:
						ProcessOneRow(controlNo + 1);
						break;
					case 7: //kr
						ProcessOneRow(controlNo);
						break;
				}
			}
			// After any edit, form 272 is summed into form 270, but only when form 270 exists.
			if (FormExist(270, 0))
			{
				SumLinkedForms(270, 272, false);
			}
			return 0;
		}

		/// <summary>
		/// Called by WinSkattFormWorksheet when the right mouse button is clicked.
		/// </summary>
		/// <param name="controlNo">The control number (given as FieldNo + constant) uniquely defining the field in which the user has clicked.</param>
		/// <param name="choice">The position (x, or 0xy or 0xyz) in the popup menu the user has clicked.</param>
		public override int ProcessRightMouseButtonDown(long controlNo, long choice)
		{
			// Right-clicks are first routed through the button handler; the shared popup handling
			// is skipped for control 0.
			ProcessButtonClicked(controlNo);
			if (controlNo != 0)
			{
				WinSkattFormWorksheet.ProcessRightMouseButtonDown_External(controlNo, choice, this);
			}
			return 0;
		}

		/// <summary>
		/// A procedure to summarize all fields.
		/// </summary>
		public override void SumAll()
		{
			long controlNo;

			// Steps through column 7 of every row, from the first row (272000017) to the last
			// (272000227).
			for (controlNo = 272000017; controlNo <= 272000227; controlNo += 10)
			{
				ProcessOneRow(controlNo);
			}
		}

		/// <summary>
		/// Recalculates the given row and every row after it. A change in one row shifts the
		/// carried totals of all later rows. controlNo must be a column-7 number.
		/// </summary>
		public void ProcessOneRow(long controlNo)
		{
			double lastTotalNo = 0.0;
			double lastTotalKr = 0.0;
			long firstControlNo = 272000017;
			long lastControlNo = 272000227;
			// Except on the first row, the carried values come from the previous row: controlNo -
			// 14 is its holding (column 3) and controlNo - 11 is its total cost (column 6).
			if (controlNo > firstControlNo)
			{
				lastTotalNo = GetField(controlNo - 14);
				lastTotalKr = GetField(controlNo - 11);
			}
			UpdateOneRow(controlNo, lastTotalNo, lastTotalKr);

			if (controlNo < lastControlNo)
			{
				controlNo += 10;
				for (; controlNo < lastControlNo; controlNo += 10)
				{
					lastTotalNo = GetField(controlNo - 14);
					lastTotalKr = GetField(controlNo - 11);
					UpdateOneRow(controlNo, lastTotalNo, lastTotalKr);
				}
			}
			// The loop stops short of the last row, so the last row is updated here with the same
			// carried values.
			if (controlNo == lastControlNo)
			{
				lastTotalNo = GetField(controlNo - 14);
				lastTotalKr = GetField(controlNo - 11);
				UpdateOneRow(controlNo, lastTotalNo, lastTotalKr);
			}
		}

		/// <summary>
		/// A row counts as a sale only if its action is blank or one of the sale codes, its
		/// quantity is negative, and the holding before it is positive. The first row is never a
		/// sale.
		/// </summary>
		public bool IsSold(long controlNo, double lastTotalNo)
		{
			if (controlNo == 272000017) return false;
			string s = GetXField((controlNo - 6)).ToUpper();
			if (s == "FÖRS" || s == "FÖ" || s == "F" || s.Length == 0)
			{
				//Försäljning
				if (GetField(controlNo - 5) < 0 && lastTotalNo > 0)
				{
					return true;
				}
			}
			return false;
		}
		public void UpdateOneRow(long controlNo, double lastTotalNo, double lastTotalKr)
		{
			// The first row is the opening balance. Its own holding (column 3) and amount (column
			// 4) seed the totals instead of values carried from a previous row.
			if (controlNo == 272000017)
			{
				lastTotalNo = GetField(controlNo - 4);
				lastTotalKr = GetField(controlNo - 3);
				SetField(controlNo - 1, CTMath.PosValue(lastTotalKr));
				if (GetField(controlNo - 4) > 0)
				{
					SetField(controlNo, CTMath.PosValue(GetField(controlNo - 1) / GetField(controlNo - 4)));
				}
				else
				{
					SetField(controlNo, 0);
				}
				return;
			}

			//Om det finns något i datum, händelse eller antal så skall vi göra något
			if (IsAnythingInFields(GetMultNo(), new long[] {controlNo - 7, controlNo - 6, controlNo - 5}))
			{
				double currentTotalNo = lastTotalNo + GetField(controlNo - 5);
				SetField(controlNo - 4, CTMath.PosValue(currentTotalNo));

				// On a sale, the amount is replaced by the average cost times the negative
				// quantity. For example, 100 shares costing 5000 and selling 40 gives 5000 / 100 *
				// -40 = -2000. The new total is then 3000 for 60 shares, an average of 50.
				if (IsSold(controlNo, lastTotalNo))
				{
					SetField(controlNo - 3, CTMath.RoundDown(lastTotalKr / lastTotalNo * GetField(controlNo - 5)));
				}

				SetField(controlNo - 1, CTMath.PosValue(lastTotalKr + GetField(controlNo - 3)));
				// The holding is checked before dividing, so a zero or negative holding gives an
				// average of 0 rather than a division by zero.
				if (GetField(controlNo - 4) > 0)
				{
					SetField(controlNo, CTMath.PosValue(GetField(controlNo - 1) / GetField(controlNo - 4)));
				}
				else
				{
					SetField(controlNo, 0);
				}
			}
			else
			{
				//annars nollställer vi raden
				SetField(controlNo - 4, 0);
				SetField(controlNo, 0);
				SetField(controlNo - 1, 0);
			}
		}

		/// <summary>
		/// Accepted action codes are compared case-insensitively, and an empty action is also
		/// valid.
		/// </summary>
		public bool ValidAction(string s)
		{
			s = s.ToUpper(System.Globalization.CultureInfo.InvariantCulture);
			if (s == "KÖP" || s == "K" || s == "FÖRS" || s == "F" ||
			    s == "FÖ" || s == "IB" ||
			    s == "SPLIT" || s == "S" ||
			    s == "N" ||
			    s == "OS" || s == "G" ||
			    s == "ARV" || s == "GÅVA" || s.Length == 0)
			{
				return true;
			}
			return false;
		}

		public override void MakeK4FromBAT()
		{
			// Removes every existing copy of form 225 before rebuilding it, so repeated runs do
			// not add duplicate sales. Only tabs for copies after the first are removed, because
			// copy 1 is created again straight away.
			long multNoK4 = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(225);
			while (multNoK4 != 0)
			{
				WinSkattMainClass.WinSkattMain.Instance.DeleteForm(225, multNoK4, false, false);
				if (multNoK4 > 1)
					WinSkattMainClass.WinSkattMain.Instance.DeleteTabItemToWorksheet(225, multNoK4,false);
			    multNoK4 = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetLastMultNoInForm(225);
			}
			multNoK4 = 1;
			WinSkattMainClass.WinSkattMain.Instance.CreateForm(225, multNoK4, false);
			long multOffsetCtrlNo = 225000008;
			long multOffsetCtrlNoMax = 225000064;
			// Reading starts at the date column of the row at 272000020 and ends with the row at
			// 272000220. The opening-balance row is never read.
			long ctrlNoSrc = 272000020;
			long ctrlNoSrcMax = 272000020 + 200;
			long count = 0;

			for (long multBAT = GetFirstMultNoInForm(272); multBAT != 0; multBAT = GetNextMultNoInForm(272, multBAT))
			{
				for (long fieldNo = ctrlNoSrc; fieldNo <= ctrlNoSrcMax; fieldNo += 10)
				{
					// Only sales whose date falls within the tax year are copied to the form.
					if (!WinSkattMainClass.WinSkattMain.IsWitinRakenYear(GetXField(fieldNo,multBAT)))
						continue;

					string s = GetXField(fieldNo + 1, multBAT).ToUpper(System.Globalization.CultureInfo.InvariantCulture);
					if ((s == "FÖRS")||(s == "F")||(s == "FÖ"))
					{
						double antalOmsatta = GetField(fieldNo + 5, multBAT);
						// Column 5 holds the amount received and column 4 the cost of the sale,
						// which is negative. Their difference goes to the gain field when positive
						// and to the loss field when negative. For example, 12000 received on a
						// cost of -9000 puts 3000 into the gain field.
						double epaDiff = antalOmsatta - Math.Abs(GetField(fieldNo + 4, multBAT));

						SetField(multOffsetCtrlNo, Math.Abs(GetField(fieldNo + 2, multBAT)), multNoK4);
						SetField(multOffsetCtrlNo + 1, this.GetXField(272000004, multBAT), multNoK4);
						SetField(multOffsetCtrlNo + 2, antalOmsatta, multNoK4);
						SetField(multOffsetCtrlNo + 3, Math.Abs(GetField(fieldNo + 4, multBAT)), multNoK4);
						if (epaDiff > 0)
						{
							SetField(multOffsetCtrlNo + 5, Math.Abs(epaDiff), multNoK4);
							SetField(multOffsetCtrlNo + 6, 0, multNoK4);
						}
						if (epaDiff < 0)
						{
							SetField(multOffsetCtrlNo + 5, 0, multNoK4);
							SetField(multOffsetCtrlNo + 6, Math.Abs(epaDiff), multNoK4);
						}
						if (epaDiff == 0)
						{
							SetField(multOffsetCtrlNo + 5, 0, multNoK4);
							SetField(multOffsetCtrlNo + 6, 0, multNoK4);
						}
						long extraIdX = Math.Abs(CoreMainForm.MainForm.ControlNoToFieldNo(multOffsetCtrlNo) / 7) - 1 + 225000160;
						SetField(extraIdX, CoreCommonTypes.Date.DateWithHyphen(GetXField(fieldNo, multBAT)), multNoK4);
						++count;
						// Each copy of form 225 holds nine sales, at offsets 8, 15 and so on up to
						// 64. When the ninth slot is used, a new copy with its own tab and date is
						// started and filling begins again at slot 8.
						if (multOffsetCtrlNo == multOffsetCtrlNoMax)
						{
							multOffsetCtrlNo = 225000008;
							++multNoK4;
							WinSkattMainClass.WinSkattMain.Instance.CreateForm(225, multNoK4);
							WinSkattMainClass.WinSkattMain.Instance.CreateTabItemToWorksheet(225, multNoK4);
							SetField(225000004, System.DateTime.Now.ToShortDateString(), multNoK4);
							count = 0;
						}
						else
							multOffsetCtrlNo += 7;
					}
				}
			}
		}
	}
}
