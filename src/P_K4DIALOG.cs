/*
 * Fills and totals fields of the form-226 worksheet from other sheets in the same form set. Rows
 * on linked form-228 sheets are searched in blocks of eight cells for an entry matching a row
 * here. The matching entry's value, or 20% of a local field if that is larger, is written back.
 * Form-270 and form-546 links supply fixed cells that UpdatePage1 and UpdatePage2 add into page
 * totals. UpdateAnskaffVarde ends in UpdateSumFields, which calls UpdatePage1, so one call also
 * refreshes the page-1 totals.
 */
using System;
using CoreCommonTypes;
using CoreFormModel;
using CommonWinSkattFunctions;

public class P_K4DIALOG : WinSkattFormWorksheet
{
	public P_K4DIALOG(long pageNo, long multNo) : 
		base(pageNo, multNo)
	{
	}

	/// <summary>
	/// Returns true once a matching 228 row is found and its value written. Each candidate row has
	/// its base cell at 8, 16, …, 176 in the first block: id at base-7, date at base-6, number at
	/// base-4, value at base-2. A row matches only if id and date are equal and the number is
	/// negative with absolute value equal to the number on this sheet.
	/// </summary>
	public bool GetAverageValue(long noFld, long idFld, long dateFld, long fsgFld, long fieldNoToSet = 0)
	{
		bool result = false;
		long asbValuesMultNo = GetFirstMultNoInForm(228L);
		if (asbValuesMultNo != 0)
		{
			long noCellAsb = 228000008L;
			long noCellAsbLast = 228000176L;
			double invoiceNo = GetField(noFld);
			string invoiceId = GetXField(idFld);
			string invoiceDate = GetXField(dateFld);
			// With no target given, the result goes to the field right after fsgFld.
			if (fieldNoToSet == 0)
			{
				fieldNoToSet = fsgFld + 1;
			}
			// A zero number or an empty id or date returns false without scanning any sheet.
			if (invoiceNo == 0.0 || invoiceId.Length == 0 || invoiceDate.Length == 0)
			{
				return result;
			}
			// Walks every 228 sheet in turn; sheets not linked to this one are skipped but still
			// advance the walk, and the first match ends the search.
			while (true)
			{
				noCellAsb = 228000008L;
				noCellAsbLast = 228000176L;
				if (FormModel.IsLinkedTo(228L, asbValuesMultNo, 226L, GetMultNo()))
				{
					while (noCellAsb <= noCellAsbLast && !result)
					{
						string id = GetXField(noCellAsb - 7, asbValuesMultNo);
						string date = GetXField(noCellAsb - 6, asbValuesMultNo);
						double no = GetField(noCellAsb - 4, asbValuesMultNo);
						if (id == invoiceId && date == invoiceDate && no < 0.0 && CTMath.AbsValue(no) == invoiceNo)
						{
							result = true;
							// Example: row value -300 and fsgFld 1000 give max(300, 200) = 300.
							SetField(fieldNoToSet, CTMath.MaxValue(CTMath.AbsValue(GetField(noCellAsb - 2, asbValuesMultNo)), GetField(fsgFld) * 0.2));
						}
						noCellAsb += 8L;
					}
					if (!result)
					{
						// The second block of rows, with base cells 5008 to 5216 in the same
						// eight-cell layout.
						noCellAsb = 228005008L;
						noCellAsbLast = 228005216L;
						while (noCellAsb <= noCellAsbLast && !result)
						{
							string id2 = GetXField(noCellAsb - 7, asbValuesMultNo);
							string date2 = GetXField(noCellAsb - 6, asbValuesMultNo);
							double no2 = GetField(noCellAsb - 4, asbValuesMultNo);
							if (id2 == invoiceId && date2 == invoiceDate && no2 < 0.0 && CTMath.AbsValue(no2) == invoiceNo)
							{
								result = true;
								SetField(fieldNoToSet, CTMath.MaxValue(CTMath.AbsValue(GetField(noCellAsb - 2, asbValuesMultNo)), GetField(fsgFld) * 0.2));
							}
							noCellAsb += 8L;
						}
					}
				}
				asbValuesMultNo = GetNextMultNoInForm(228L, asbValuesMultNo);
				if (asbValuesMultNo == 0 || result)
				{
					break;
				}
			}
		}
		return result;
	}

	/// <summary>
	/// The three fields are cleared and disabled first, so without a 270 link they end up zero with
	/// an empty label.
	/// </summary>
	public void GetValuesFromBSA()
	{
		SetZeroField(new long[3] { 226000154L, 226000155L, 226000156L });
		EnableControls(false, new long[3] { 226000154L, 226000155L, 226000156L });
		if (IsLinked(226L, 270L))
		{
			SetField(226000154L, "Enligt egen beräkningsbilaga BSA");
			SetField(226000155L, CTMath.RoundDown(GetLinkValue(226L, 270L, 270000013L)));
			SetField(226000156L, CTMath.RoundDown(GetLinkValue(226L, 270L, 270000014L)));
		}
		else
		{
			SetField(226000154L, "");
		}
	}

	public void GetValuesFromBARtoPage2()
	{
		long barValuesMultNo = GetFirstMultNoInForm(546L);
		double field1 = 0.0;
		double field2 = 0.0;
		double field3 = 0.0;
		double field4 = 0.0;
		// With no 546 sheet the method returns before touching anything, so the page-2 fields keep
		// their previous values.
		if (GetFirstMultNoInForm(546L) <= 0)
		{
			return;
		}
		// Only the first BAR sheet's link decides the branch, but when it is linked every BAR sheet
		// linked to this form is summed.
		if (FormModel.IsLinkedTo(546L, barValuesMultNo, 226L, GetMultNo()))
		{
			for (barValuesMultNo = GetFirstMultNoInForm(546L); barValuesMultNo != 0; barValuesMultNo = GetNextMultNoInForm(546L, barValuesMultNo))
			{
				if (!FormModel.IsLinkedTo(546L, barValuesMultNo, 226L, GetMultNo()))
				{
					continue;
				}
				field1 += GetField(546000263L, barValuesMultNo);
				field2 += GetField(546000264L, barValuesMultNo);
				field3 += GetField(546000265L, barValuesMultNo);
				field4 += GetField(546000266L, barValuesMultNo);
			}
			SetField(226005155L, field1);
			SetField(226005156L, field2);
			SetField(226005157L, field3);
			SetField(226005158L, field4);
			SetField(226005154L, "Beräkning enligt BAR");
		}
		else
		{
			SetZeroField(new long[4] { 226005155L, 226005156L, 226005157L, 226005158L });
			SetField(226005154L, "");
		}
	}

	/// <summary>
	/// Each row here spans seven cells from 226000008 while below 226000086, giving 12 rows: number
	/// at base, id at base+1, amount at base+2, result at base+3. Form-228 rows span eight cells
	/// from 228000001: id at base, action at base+2, number at base+3, value at base+5.
	/// </summary>
	public void UpdateAnskaffVarde()
	{
		long asbValuesMultNo = GetFirstMultNoInForm(228L);
		if (asbValuesMultNo != 0)
		{
			long valueNumNoCell = 226000008L;
			long noCellAsb = 228000001L;
			long invoiceNo = 0L;
			long asbInvoiceNo = 0L;
			bool reasonForSaleSet = false;
			while (valueNumNoCell < 226000086)
			{
				asbValuesMultNo = GetFirstMultNoInForm(228L);
				// The number is truncated to a whole value before comparison.
				invoiceNo = (long)GetField(valueNumNoCell);
				string invoiceId = GetXField(valueNumNoCell + 1);
				reasonForSaleSet = false;
				while (asbValuesMultNo != 0 && !reasonForSaleSet)
				{
					noCellAsb = 228000001L;
					if (FormModel.IsLinkedTo(228L, asbValuesMultNo, 226L, GetMultNo()))
					{
						while (noCellAsb < 228000170 && !reasonForSaleSet)
						{
							asbInvoiceNo = (long)GetField(noCellAsb + 3, asbValuesMultNo);
							string asbId = GetXField(noCellAsb, asbValuesMultNo);
							// Unlike GetAverageValue, the action must read FÖRS in any case, and
							// the 228 number may have either sign.
							if (GetXField(noCellAsb + 2, asbValuesMultNo).ToUpper() == "FÖRS" && invoiceNo == CTMath.AbsValue(asbInvoiceNo) && invoiceId == asbId)
							{
								SetField(valueNumNoCell + 3, CTMath.MaxValue(CTMath.AbsValue(GetField(noCellAsb + 5, asbValuesMultNo)), GetField(valueNumNoCell + 2) * 0.2));
								reasonForSaleSet = true;
							}
							noCellAsb += 8L;
						}
						if (!reasonForSaleSet)
						{
							noCellAsb = 228005001L;
							while (noCellAsb < 228005210 && !reasonForSaleSet)
							{
								asbInvoiceNo = (long)GetField(noCellAsb + 3, asbValuesMultNo);
								string asbId2 = GetXField(noCellAsb, asbValuesMultNo);
								if (GetXField(noCellAsb + 2, asbValuesMultNo).ToUpper() == "FÖRS" && invoiceNo == CTMath.AbsValue(asbInvoiceNo) && invoiceId == asbId2)
								{
									SetField(valueNumNoCell + 3, CTMath.MaxValue(CTMath.AbsValue(GetField(noCellAsb + 5, asbValuesMultNo)), GetField(valueNumNoCell + 2) * 0.2));
									reasonForSaleSet = true;
								}
								noCellAsb += 8L;
							}
						}
					}
					asbValuesMultNo = GetNextMultNoInForm(228L, asbValuesMultNo);
				}
				valueNumNoCell += 7L;
			}
		}
		// Runs even when no 228 sheet exists, so the sums are always recomputed.
		UpdateSumFields();
	}

	public void UpdatePage1()
	{
		SetField(226000208L, GetLoopValues(226000010L, 226000087L, 7L));
		SetField(226000209L, GetLoopValues(226000011L, 226000088L, 7L));
		SetField(226000210L, GetLoopValues(226000013L, 226000090L, 7L));
		SetField(226000211L, GetLoopValues(226000014L, 226000091L, 7L));
		// Combines the page-1 total with field 322 and the value GetValuesFromBSA placed in
		// 226000155.
		SetField(226000330L, GetField(226000210L) + GetField(226000322L) + GetField(226000155L));
		SetField(226000331L, GetField(226000211L) + GetField(226000156L));
	}

	public void UpdatePage2()
	{
		// The first four totals add the sums that GetValuesFromBARtoPage2 wrote to 226005155–158.
		SetField(226005260L, GetLoopValues(226005172L, 226005221L, 7L) + GetField(226005155L));
		SetField(226005261L, GetLoopValues(226005173L, 226005222L, 7L) + GetField(226005156L));
		SetField(226005266L, GetLoopValues(226005174L, 226005223L, 7L) + GetField(226005157L));
		SetField(226005267L, GetLoopValues(226005175L, 226005224L, 7L) + GetField(226005158L));
		SetField(226005360L, GetLoopValues(226005281L, 226005330L, 7L));
		SetField(226005361L, GetLoopValues(226005282L, 226005331L, 7L));
		SetField(226005420L, GetLoopValues(226005283L, 226005332L, 7L));
		SetField(226005423L, GetLoopValues(226005284L, 226005333L, 7L));
	}

	public void UpdateSumFields()
	{
		long value = 0L;
		// Twelve rows at bases 10, 17, …, 87; rows whose base cell is zero are skipped and keep
		// their old results.
		for (long fieldToSet = 226000010L; fieldToSet <= 226000087; fieldToSet += 7L)
		{
			value = 0L;
			if (GetField(fieldToSet) != 0.0)
			{
				// Example: 500 and 320 put 180 in base+3 and zero in base+4; 200 and 320 put 120
				// in base+4. A difference of zero goes to base+4.
				value = (long)GetField(fieldToSet) - (long)GetField(fieldToSet + 1);
				if (value > 0)
				{
					SetField(fieldToSet + 3, CTMath.AbsValue(value));
					SetField(fieldToSet + 4, 0);
				}
				else
				{
					SetField(fieldToSet + 4, CTMath.AbsValue(value));
					SetField(fieldToSet + 3, 0);
				}
			}
		}
		UpdatePage1();
	}

	public static bool ValidAction(string s)
	{
		// A null string throws here; the empty string passes, and any code outside the two lists
		// returns false.
		s = s.ToUpper();
		if (s == "K" || s == "KÖP" || s == "F" || s == "FÖRS" || s == "FÖ")
		{
			return true;
		}
		if (s == "IB" || s == "SPLIT" || s == "S" || s == "N" || s == "F" || s.Length == 0)
		{
			return true;
		}
		return false;
	}
}
