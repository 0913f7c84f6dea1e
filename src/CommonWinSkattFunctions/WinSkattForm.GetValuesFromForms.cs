/*
 * Fills the summary form that belongs to a page number with values read or computed from source
 * forms such as 102, 135, 182, 190 or 214. Pages 1 and 2 fill forms 900 and 910, pages 3 and 4
 * fill 905 and 915, and pages 5 and 6 fill 920 and 925. Each page first checks that its target
 * form exists. It then reads a marker text field on that target to choose between copying from a
 * source form here and calling the GetValuesFrom… or GetBSValuesFromForms helpers with a text key.
 * Pages come in pairs whose code is nearly the same apart from target field numbers, every write
 * goes to multiple number 1, and several written fields are read back later in the same call, so
 * statement order matters.
 */
using CoreCommonTypes;
using CoreFormModel;
using CoreMainForm;

namespace CommonWinSkattFunctions
{
	public partial class WinSkattForm : MainForm
	{

		/// <summary>
		/// Assigns values and sets flags on (non-Add-On) forms, based on the specified page number.
		/// </summary>
		/// <param name="pageNo">Page number, 1 to 6.</param>
		public void GetValuesFromForms(long pageNo)
		{
			// Any page outside 1 to 6 returns with nothing written; the switch below has no
			// default, so this guard and the case labels cover the same range.
			if (pageNo < 1 || pageNo > 6) return; // Skipp the page

			// Each case tests FormExist on its target form first, so a page whose target form is
			// absent writes nothing and calls no helper.
			switch (pageNo)
			{
				case 1:
					// Page 1 targets form 900. The direct path needs both the text "INK1" in
					// 900010037 and an existing form 102; if either test fails, the else branch
					// fills 900 through the helpers with key "SB".
					if (FormExist(900, 1))
					{
						if (GetXField(900010037, 1) == "INK1" && FormExist(102, 1))
						{
							// skbetbo and skbetboL are used only inside the main-form-102 block,
							// while ptjprosa collects small values from form 535 multiples.
							double skbetbo = 0;
							double skbetboL = 0;
							double ptjprosa = 0;
							// The 535 walk runs only when the first 535 multiple is linked to form
							// 102 multiple 1; later multiples are not tested for a link, and the
							// walk stops when GetNextMultNoInForm yields 0.
							if (FormModel.IsLinkedTo(535, GetFirstMultNoInForm(535), 102, 1))
							{
								for (long mno = GetFirstMultNoInForm(535); mno != 0; mno = GetNextMultNoInForm(535, mno))
								{
									// Reads every third field from 535000004 to 535000025, that is
									// 004, 007, 010, 013, 016, 019, 022 and 025, eight fields per
									// multiple.
									for (long fno = 535000004; fno <= 535000025; fno += 3)
									{
										// Only values below 1000 are added, so 1200 is skipped
										// while 400 and negative values are summed; two multiples
										// holding 400 and 250 in field 004 and nothing else give
										// ptjprosa = 650.
										if (GetField(fno, mno) < 1000)
										{
											ptjprosa += GetField(fno, mno);
										}
									}
								}
							}
							// ptjprosa goes to 900000124 unless flag 900000141 equals exactly 1.0,
							// in which case the field keeps what it held.
							if (GetField(900000141, 1) != 1.0)
							{
								SetField(900000124, ptjprosa, 1);
							}
							// Everything below needs form 102 as the main form; otherwise the only
							// field this direct path can change is 900000124.
							if (GetMainForm() == 102) // INK1
							{
								SetField(900000093, false, 1);
								// The two fixed default texts are written only when 900000112 is
								// empty, so entered text is kept, and 900000113 is overwritten
								// together with it whenever 900000112 is empty.
								if (GetXField(900000112, 1).Length == 0)
								{
									// Om förfallodagaren inte har ifyllts så sätts dessa
									SetField(900000112, "20181215", 1);
									SetField(900000113, "20190313", 1);
								}
								// 900005034 is written only if 102 is linked to 266 or 265;
								// otherwise this call leaves it as it was.
								if (IsLinked(102, 266) || IsLinked(102, 265))
								{
									SetField(900005034, GetField(102000908, 1), 1);
								}
								// The three fields of form 102 are summed first and the total is
								// passed to CTMath.RoundDown with 1 as its first argument.
								SetField(900000027, CTMath.RoundDown(1, GetField(102000706, 1) + GetField(102000723, 1) + GetField(102000742, 1)), 1);
								if (IsLinked(102, 535))
								{
									SetField(900005032, GetField(102000925, 1), 1);
								}
								SetField(900000010, GetField(102000029, 1), 1);
								// GetOneOfTwoValues is given two neighbouring field numbers of
								// form 102; the same pairs recur throughout, and the 020/021 pair
								// also feeds Ginkovs and 900010103.
								SetField(900000012, GetOneOfTwoValues(102000020, 102000021, 1), 1);
								SetField(900000017, GetField(102000960, 1), 1);
								// Ginkovs adds six paired values and field 102000029; the same
								// seven terms are also written one by one to 900010101 through
								// 900010107 below, so 900000135 equals their sum.
								double Ginkovs = 0;
								Ginkovs = GetOneOfTwoValues(102000010, 102000011, 1);
								Ginkovs += GetOneOfTwoValues(102000012, 102000013, 1);
								Ginkovs += GetOneOfTwoValues(102000020, 102000021, 1);
								Ginkovs += GetOneOfTwoValues(102000022, 102000023, 1);
								Ginkovs += GetOneOfTwoValues(102000024, 102000025, 1);
								Ginkovs += GetOneOfTwoValues(102000027, 102000028, 1);
								Ginkovs += GetField(102000029, 1);

								SetField(900000135, Ginkovs, 1);

								SetField(900000136, GetField(102000014, 1), 1);
								SetField(900000137, GetField(102000016, 1), 1);
								SetField(900000138, GetField(102000017, 1), 1);
								SetField(900000139, GetField(102000018, 1), 1);

								// 900000018 holds 102005028 + 102005029 and 900000021 repeats only
								// 102005029; the same sum reappears in the 900000158 and skbetboL
								// computations.
								SetField(900000018, GetField(102005028, 1) + GetField(102005029, 1), 1);
								SetField(900000019, GetField(102005034, 1) + GetField(102005035, 1), 1);
								SetField(900000021, GetField(102005029, 1), 1);
								SetField(900000106, CTMath.PosValue(GetField(102005039, 1) - GetField(102005040, 1)), 1);
								SetField(900000020, GetField(102005080, 1) + GetField(102000033, 1), 1);

								SetField(900010101, GetOneOfTwoValues(102000010, 102000011, 1), 1);
								SetField(900010102, GetOneOfTwoValues(102000012, 102000013, 1), 1);
								SetField(900010103, GetOneOfTwoValues(102000020, 102000021, 1), 1);
								SetField(900010104, GetOneOfTwoValues(102000022, 102000023, 1), 1);
								SetField(900010105, GetOneOfTwoValues(102000024, 102000025, 1), 1);
								SetField(900010106, GetOneOfTwoValues(102000027, 102000028, 1), 1);
								SetField(900010107, GetField(102000029, 1), 1);

								// 102000049 is scaled by 0.7333333333333333 and added to
								// 102000961; for example 102000049 = 1500 gives 1100, so with
								// 102000961 = 200 the field becomes 1300.
								SetField(900000022, GetField(102000961, 1) + GetField(102000049, 1) * 0.7333333333333333, 1);
								SetField(900000190, GetField(102000068, 1), 1);
								SetField(900000100, GetOneOfTwoValues(102000022, 102000023, 1), 1);
								SetField(900000061, CTMath.PosValue(GetField(102005043, 1)), 1);
								SetField(900000074, CTMath.PosValue(GetField(102005058, 1)), 1);
								// 900000071 and 900000034 receive the same total, taken from form
								// 187 fields 187000023/187005072 and form 196 fields
								// 196000011/196000048, computed twice. 900000071 must be written
								// before the 900000158 and skbetboL statements, since both read it
								// back.
								SetField(900000071, SumSpecialFieldsOnAllMultiples(102, 187, 187000023, 187005072, "", 0) + SumSpecialFieldsOnAllMultiples(102, 196, 196000011, 196000048, "", 0), 1);
								SetField(900000034, SumSpecialFieldsOnAllMultiples(102, 187, 187000023, 187005072, "", 0) + SumSpecialFieldsOnAllMultiples(102, 196, 196000011, 196000048, "", 0), 1);
								// 900000158 is one CTMath.PosValue over a long sum: 102005028,
								// 102005029, 102000929 and 102000928, plus two paired values
								// reduced by 102000946 and 102000947, minus MaxValue(0, 102000014
								// − 11000) and MaxValue(0, 102000018 − 5000), minus 102000016,
								// 102000017 and 102000033, minus a bracket of 102005080, 900000120
								// and CTMath.MinValue of 900000071 and the 5028/5029 sum. For
								// example, 102000014 = 13000 subtracts CTMath.MaxValue(0, 2000).
								SetField(900000158, CTMath.PosValue(GetField(102005028, 1) + GetField(102005029, 1) + GetField(102000929, 1) + GetField(102000928, 1)
									+ CTMath.PosValue(GetOneOfTwoValues(102000027, 102000028, 1) - GetField(102000946, 1))
									+ CTMath.PosValue(GetOneOfTwoValues(102000024, 102000025, 1) - GetField(102000947, 1))
									- CTMath.MaxValue(0, GetField(102000014, 1) - 11000)
									- GetField(102000016, 1)
									- GetField(102000017, 1)
									- CTMath.MaxValue(0, GetField(102000018, 1) - 5000)
									- GetField(102000033, 1)
									- (GetField(102005080, 1) + GetField(900000120, 1) + CTMath.MinValue(GetField(900000071, 1), GetField(102005028, 1) + GetField(102005029, 1)))), 1);

								// skbetbo subtracts one PosValue term from another: the paired
								// 010/011 value less 102000981, and 102000016 + 102000018 less the
								// paired 012/013 value and 5000. With 4000, 3000 and 1000 for
								// those fields the second inner sum is 4000 + 3000 − 1000 − 5000 =
								// 1000. The raw difference goes through PosValue again when stored
								// in 900000123.
								skbetbo = CTMath.PosValue(GetOneOfTwoValues(102000010, 102000011, 1) - GetField(102000981, 1)) - CTMath.PosValue(GetField(102000016, 1) + GetField(102000018, 1) - GetOneOfTwoValues(102000012, 102000013, 1) - 5000);
								SetField(900000123, CTMath.PosValue(skbetbo), 1);
								SetField(900000169, GetField(102000981, 1), 1);
								// skbetboL is CTMath.MaxValue of the 102005028 + 102005029 sum and
								// the 900000071 written above; 900000126 adds the paired 027/028
								// value through PosValue.
								skbetboL = CTMath.MaxValue(GetField(102005028, 1) + GetField(102005029, 1), GetField(900000071, 1));
								SetField(900000126, skbetboL + CTMath.PosValue(GetOneOfTwoValues(102000027, 102000028, 1)), 1);

								SetField(900000025, GetField(102005042, 1), 1);
								SetField(900000052, GetField(102000080, 1), 1);
								SetField(900000082, GetField(102000083, 1), 1);
								SetField(900000054, GetField(102000089, 1), 1);
								SetField(900000051, GetField(102005125, 1), 1);
								SetField(900000055, GetField(102005120, 1), 1);
								SetField(900000056, GetField(102005123, 1), 1);
								SetField(900000073, GetField(102005129, 1), 1);
								SetField(900000072, GetField(102005132, 1), 1);
								SetField(900000171, GetField(102005134, 1), 1);
								SetField(900000170, GetField(102005136, 1), 1);
								// 900000132 and 900000107 are reset to 0 and 1 first, so when no
								// condition below matches they end with these values.
								SetField(900000132, 0, 1);
								SetField(900000107, 1, 1);
								// With 102000092 non-zero, 900000132 takes that value only if
								// 102000035 is "X", and 900000107 becomes 0 if 102000931 is "X",
								// else 1; 102000930 is not looked at in this branch.
								if (GetField(102000092, 1) != 0)
								{
									if (GetXField(102000035, 1) == "X")
									{
										SetField(900000132, GetField(102000092, 1), 1);
									}
									if (GetXField(102000931, 1) == "X")
									{
										SetField(900000107, 0, 1);
									}
									else
									{
										SetField(900000107, 1, 1);
									}
								}
								else
								{
									// With 102000092 zero, the 930 and 931 tests run one after the
									// other, so when both are "X" the 931 block runs last:
									// 900000132 ends as 102000083 (if 102000035 is "X") and
									// 900000107 as 0. With only 930 marked they end as 102000080
									// and 1.
									if (GetXField(102000930, 1) == "X")
									{
										if (GetXField(102000035, 1) == "X")
										{
											SetField(900000132, GetField(102000080, 1), 1);
										}
										SetField(900000107, 1, 1);
									}
									if (GetXField(102000931, 1) == "X")
									{
										if (GetXField(102000035, 1) == "X")
										{
											SetField(900000132, GetField(102000083, 1), 1);
										}
										SetField(900000107, 0, 1);
									}
								}
								// The remaining statements copy single fields or paired values of
								// form 102 straight across; only 900000060 and 900000028 add two
								// terms.
								SetField(900000024, GetOneOfTwoValues(102000027, 102000028, 1), 1);
								SetField(900000026, GetField(102005041, 1), 1);
								SetField(900000060, GetOneOfTwoValues(102000091, 102000063, 1) + GetField(102005059, 1), 1);
								SetField(900000095, GetOneOfTwoValues(102000061, 102000062, 1), 1);
								SetField(900000028, GetOneOfTwoValues(102000010, 102000011, 1) + GetOneOfTwoValues(102000012, 102000013, 1), 1);
								SetField(900005151, GetOneOfTwoValues(102000030, 102000031, 1), 1);
								SetField(900000148, GetOneOfTwoValues(102000040, 102000041, 1), 1);
								SetField(900000149, GetField(102000046, 1), 1);
								SetField(900000150, GetOneOfTwoValues(102000050, 102000051, 1), 1);
								SetField(900000152, GetOneOfTwoValues(102000042, 102000043, 1), 1);
								SetField(900000153, GetOneOfTwoValues(102000057, 102000058, 1), 1);
								SetField(900000154, GetField(102005070, 1), 1);
								SetField(900000155, GetField(102005071, 1), 1);
								SetField(900000156, GetOneOfTwoValues(102000047, 102000048, 1), 1);
								SetField(900000157, GetOneOfTwoValues(102000064, 102000065, 1), 1);
								SetField(900000172, GetField(102000049, 1), 1);
								SetField(900000173, GetField(102000052, 1), 1);
								SetField(900000174, GetField(102000066, 1), 1);
								SetField(900000175, GetField(102000067, 1), 1);
								SetField(900000159, GetField(102000998, 1), 1);
								SetField(900010089, GetField(102000045, 1), 1);
								// Lbrutto sums 196010048 over every multiple of form 196 and
								// 185000085 over every multiple of form 185, with no link test
								// against 102, unlike the 535 walk; if GetFirstMultNoInForm
								// returns 0 for both forms, 900000075 is set to 0.
								double Lbrutto = 0;
								for (long mn = GetFirstMultNoInForm(196); mn != 0; mn = GetNextMultNoInForm(196, mn))
								{
									Lbrutto += GetField(196010048, mn);
								}
								for (long mn = GetFirstMultNoInForm(185); mn != 0; mn = GetNextMultNoInForm(185, mn))
								{
									Lbrutto += GetField(185000085, mn);
								}
								SetField(900000075, Lbrutto, 1);
							}
						}
						else
						{
							// Page 1 fallback: InitializeValues runs first and the four
							// GetValuesFrom helpers follow, all with key "SB"; this branch also
							// runs when 900010037 is "INK1" but form 102 is absent.
							InitializeValues("SB");
							GetValuesFrom4301("SB");
							GetValuesFrom4302("SB");
							GetValuesFrom4620("SB");
							GetValuesFrom4314toSB("SB");
						}
					}
					break;
				case 2:
					// Page 2 repeats page 1 for target form 910 with marker 910010037 and fallback
					// key "SBNE"; the differences are noted where they occur.
					if (FormExist(910, 1))
					{
						if (GetXField(910010037, 1) == "INK1" && FormExist(102, 1))
						{
							// skbetboDBNE gets no value here and is assigned before its only reads
							// inside the main-form block.
							double skbetboDBNE;
							double skbetboDBNEL = 0;
							double ptjprosa;
							ptjprosa = 0;
							// The same 535 walk as page 1: eight fields per multiple, and values
							// of 1000 or more are skipped.
							if (FormModel.IsLinkedTo(535, GetFirstMultNoInForm(535), 102, 1))
							{
								for (long mno = GetFirstMultNoInForm(535); mno != 0; mno = GetNextMultNoInForm(535, mno))
								{
									for (long fno = 535000004; fno <= 535000025; fno += 3)
									{
										if (GetField(fno, mno) < 1000)
											ptjprosa = ptjprosa + GetField(fno, mno);
									}
								}
							}
							if (GetField(910000141, 1) != 1.0)
								SetField(910000124, ptjprosa, 1);

							if (GetMainForm() == 102)
							{
								SetField(910000093, false, 1);
								// As on page 1, the fixed texts are written only when 910000112 is
								// empty.
								if (GetXField(910000112, 1).Length == 0)
								{
									// Om förfallodagaren inte har ifyllts så sätts dessa
									SetField(910000112, "20191215", 1);
									SetField(910000113, "20200313", 1);
								}
								if (IsLinked(102, 266) || IsLinked(102, 265))
								{
									SetField(910005034, GetField(102000908, 1), 1);
								}
								SetField(910000027, CTMath.RoundDown(1, GetField(102000706, 1) + GetField(102000723, 1) + GetField(102000742, 1)), 1);
								if (IsLinked(102, 535))
								{
									SetField(910005032, GetField(102000925, 1), 1);
								}
								SetField(910000010, GetField(102000029, 1), 1);
								SetField(910000012, GetOneOfTwoValues(102000020, 102000021, 1), 1);
								// DGavdrag is 0 and DGoverskott is CTMath.MaxValue(0,
								// PosValue(102000014 − 11000)); DGminsta, their CTMath.MinValue,
								// is added to 102000960 for 910000017, where page 1 copies
								// 102000960 alone.
								double DGavdrag = 0;
								double DGoverskott = CTMath.MaxValue(0, CTMath.PosValue(GetField(102000014, 1) - 11000));
								double DGminsta = CTMath.MinValue(DGavdrag, DGoverskott);
								SetField(910000017, GetField(102000960, 1) + DGminsta, 1);
								double DGinkovs = 0;
								DGinkovs = GetOneOfTwoValues(102000010, 102000011, 1);
								DGinkovs += GetOneOfTwoValues(102000012, 102000013, 1);
								DGinkovs += GetOneOfTwoValues(102000020, 102000021, 1);
								DGinkovs += GetOneOfTwoValues(102000022, 102000023, 1);
								DGinkovs += GetOneOfTwoValues(102000024, 102000025, 1);
								DGinkovs += GetOneOfTwoValues(102000027, 102000028, 1);
								DGinkovs += GetField(102000029, 1);

								SetField(910000135, DGinkovs, 1);
								SetField(910000136, GetField(102000014, 1), 1);
								SetField(910000137, GetField(102000016, 1), 1);
								SetField(910000138, GetField(102000017, 1), 1);
								SetField(910000139, GetField(102000018, 1), 1);

								// No 910 counterpart of 900000021 is written on this page.
								SetField(910000018, GetField(102005028, 1) + GetField(102005029, 1), 1);
								SetField(910000019, GetField(102005034, 1) + GetField(102005035, 1), 1);
								SetField(910000106, CTMath.PosValue(GetField(102005039, 1) - GetField(102005040, 1)), 1);
								SetField(910000020, GetField(102005080, 1) + GetField(102000033, 1), 1);

								SetField(910010101, GetOneOfTwoValues(102000010, 102000011, 1), 1);
								SetField(910010102, GetOneOfTwoValues(102000012, 102000013, 1), 1);
								SetField(910010103, GetOneOfTwoValues(102000020, 102000021, 1), 1);
								SetField(910010104, GetOneOfTwoValues(102000022, 102000023, 1), 1);
								SetField(910010105, GetOneOfTwoValues(102000024, 102000025, 1), 1);
								SetField(910010106, GetOneOfTwoValues(102000027, 102000028, 1), 1);
								SetField(910010107, GetField(102000029, 1), 1);

								// The same 0.7333333333333333 scaling of 102000049 as page 1.
								SetField(910000022, GetField(102000961, 1) + GetField(102000049, 1) * 0.7333333333333333, 1);
								SetField(910000190, GetField(102000068, 1), 1);
								SetField(910000100, GetOneOfTwoValues(102000022, 102000023, 1), 1);
								SetField(910000061, CTMath.PosValue(GetField(102005043, 1)), 1);
								SetField(910000074, CTMath.PosValue(GetField(102005058, 1)), 1);
								SetField(910000071, SumSpecialFieldsOnAllMultiples(102, 187, 187000023, 187005072, "", 0) + SumSpecialFieldsOnAllMultiples(102, 196, 196000011, 196000048, "", 0), 1);
								SetField(910000034, SumSpecialFieldsOnAllMultiples(102, 187, 187000023, 187005072, "", 0) + SumSpecialFieldsOnAllMultiples(102, 196, 196000011, 196000048, "", 0), 1);
								// 910000158 is a shorter sum than 900000158: 102000929 and the two
								// paired values less 102000946 and 102000947 are left out, and the
								// whole of 910000071 is subtracted instead of the smaller of it
								// and the 5028/5029 sum.
								SetField(910000158, CTMath.PosValue(GetField(102005028, 1) + GetField(102005029, 1) + GetField(102000928, 1)
									- CTMath.MaxValue(0, GetField(102000014, 1) - 11000)
									- GetField(102000016, 1)
									- GetField(102000017, 1)
									- CTMath.MaxValue(0, GetField(102000018, 1) - 5000)
									- GetField(102000033, 1)
									- (GetField(102005080, 1) + GetField(910000120, 1) + GetField(910000071, 1))), 1);

								// Unlike page 1, 102000018 is not in the second term, and the
								// whole difference goes through CTMath.RoundDown with 100 as first
								// argument before PosValue is applied for 910000123.
								skbetboDBNE = CTMath.RoundDown(100, CTMath.PosValue(GetOneOfTwoValues(102000010, 102000011, 1) - GetField(102000981, 1)) - CTMath.PosValue(GetField(102000016, 1) - GetOneOfTwoValues(102000012, 102000013, 1) - 5000));
								SetField(910000123, CTMath.PosValue(skbetboDBNE), 1);
								SetField(910000169, GetField(102000981, 1), 1);
								skbetboDBNEL = CTMath.MaxValue(GetField(102005028, 1) + GetField(102005029, 1), GetField(910000071, 1));
								SetField(910000126, skbetboDBNEL + CTMath.PosValue(GetOneOfTwoValues(102000027, 102000028, 1)), 1);

								SetField(910000025, GetField(102005042, 1), 1);
								SetField(910000052, GetField(102000080, 1), 1);
								SetField(910000082, GetField(102000083, 1), 1);
								SetField(910000054, GetField(102000089, 1), 1);
								SetField(910000051, GetField(102005125, 1), 1);
								SetField(910000055, GetField(102005120, 1), 1);
								SetField(910000056, GetField(102005123, 1), 1);
								SetField(910000073, GetField(102005129, 1), 1);
								SetField(910000072, GetField(102005132, 1), 1);
								SetField(910000171, GetField(102005134, 1), 1);
								SetField(910000170, GetField(102005136, 1), 1);
								// The same flag rules as page 1 for 910000132 and 910000107; under
								// a zero 102000092 with both 930 and 931 marked "X", the 931 block
								// decides.
								SetField(910000132, 0, 1);
								SetField(910000107, 1, 1);
								if (GetField(102000092, 1) != 0)
								{
									if (GetXField(102000035, 1) == "X")
									{
										SetField(910000132, GetField(102000092, 1), 1);
									}
									if (GetXField(102000931, 1) == "X")
									{
										SetField(910000107, 0, 1);
									}
									else
									{
										SetField(910000107, 1, 1);
									}
								}
								else
								{
									if (GetXField(102000930, 1) == "X")
									{
										if (GetXField(102000035, 1) == "X")
										{
											SetField(910000132, GetField(102000080, 1), 1);
										}
										SetField(910000107, 1, 1);
									}
									if (GetXField(102000931, 1) == "X")
									{
										if (GetXField(102000035, 1) == "X")
										{
											SetField(910000132, GetField(102000083, 1), 1);
										}
										SetField(910000107, 0, 1);
									}
								}
								SetField(910000024, GetOneOfTwoValues(102000027, 102000028, 1), 1);
								SetField(910000026, GetField(102005041, 1), 1);
								SetField(910000060, GetOneOfTwoValues(102000091, 102000063, 1) + GetField(102005059, 1), 1);
								SetField(910000095, GetOneOfTwoValues(102000061, 102000062, 1), 1);
								SetField(910000028, GetOneOfTwoValues(102000010, 102000011, 1) + GetOneOfTwoValues(102000012, 102000013, 1), 1);
								SetField(910005151, GetOneOfTwoValues(102000030, 102000031, 1), 1);
								SetField(910000148, GetOneOfTwoValues(102000040, 102000041, 1), 1);
								SetField(910000149, GetField(102000046, 1), 1);
								SetField(910000150, GetOneOfTwoValues(102000050, 102000051, 1), 1);
								SetField(910000152, GetOneOfTwoValues(102000042, 102000043, 1), 1);
								SetField(910000153, GetOneOfTwoValues(102000057, 102000058, 1), 1);
								SetField(910000154, GetField(102005070, 1), 1);
								SetField(910000155, GetField(102005071, 1), 1);
								SetField(910000156, GetOneOfTwoValues(102000047, 102000048, 1), 1);
								SetField(910000157, GetOneOfTwoValues(102000064, 102000065, 1), 1);
								SetField(910000172, GetField(102000049, 1), 1);
								SetField(910000173, GetField(102000052, 1), 1);
								SetField(910000174, GetField(102000066, 1), 1);
								SetField(910000175, GetField(102000067, 1), 1);
								SetField(910000159, GetField(102000998, 1), 1);
								// Page 2 has no Lbrutto step, so no 910 counterpart of 900000075
								// is written.
								SetField(910010089, GetField(102000045, 1), 1);
							}
						}
						else
						{
							// Page 2 fallback: the same helper order as page 1, with key "SBNE".
							InitializeValues("SBNE");
							GetValuesFrom4301("SBNE");
							GetValuesFrom4302("SBNE");
							GetValuesFrom4620("SBNE");
							GetValuesFrom4314toSB("SBNE");
						}
					}
					break;
				case 3:
					// Page 3 targets form 905 with marker 905010003 = "INK2". Form 135 is tried
					// before 182, so when both exist only 135 is read; when neither exists or the
					// marker differs, GetBSValuesFromForms("BS") fills the form.
					if (FormExist(905, 1))
					{
						if (GetXField(905010003, 1) == "INK2" && FormExist(135, 1))
						{
							// 905000012 and 905000011 are set to 0 on each direct copy, whichever
							// source form is used.
							SetField(905000012, 0, 1);
							SetField(905000011, 0, 1);
							// UREDA5 is 135000021 − 135000031 clamped at 0, so 5000 − 7000 stores
							// 0 and 7000 − 5000 stores 2000.
							double UREDA5 = GetField(135000021, 1) - GetField(135000031, 1);
							if (UREDA5 < 0)
							{
								UREDA5 = 0;
							}
							SetField(905000020, UREDA5, 1);
							SetField(905000003, GetField(135000023, 1), 1);
							SetField(905000002, GetField(135000024, 1), 1);
							// With form 135 as the source, 905000004 and 905000005 are zeroed; the
							// 182 branch copies 182000025 and 182000026 there instead.
							SetField(905000004, 0, 1);
							SetField(905000005, 0, 1);
							// The sign of UREDVA1 = 135000012 − 135000013 selects CTMath.RoundUp
							// or RoundDown, each with 10 as first argument; zero takes the
							// RoundDown path.
							double UREDVA1 = GetField(135000012, 1) - GetField(135000013, 1);
							if (UREDVA1 < 0)
							{
								SetField(905000001, CTMath.RoundUp(10, UREDVA1), 1);
							}
							else
							{
								SetField(905000001, CTMath.RoundDown(10, UREDVA1), 1);
							}
							// The rest is a direct field map whose source offsets match the 182
							// branch and page 4, so a change to one list needs the same change in
							// the others.
							SetField(905000040, GetField(135000072, 1), 1);
							SetField(905000041, GetField(135000074, 1), 1);
							SetField(905000042, GetField(135000064, 1), 1);
							SetField(905000049, GetField(135000065, 1), 1);
							SetField(905000043, GetField(135000052, 1), 1);
							SetField(905000044, GetField(135000062, 1), 1);
							SetField(905000045, GetField(135000077, 1), 1);
							SetField(905000046, GetField(135000082, 1), 1);
							SetField(905000047, GetField(135000086, 1), 1);
							SetField(905000048, GetField(135000088, 1), 1);
						}
						else if (GetXField(905010003, 1) == "INK2" && FormExist(182, 1))
						{
							SetField(905000012, 0, 1);
							SetField(905000011, 0, 1);
							// The same clamp at 0 as the 135 branch, applied to 182000021 −
							// 182000031.
							double UREDA5 = GetField(182000021, 1) - GetField(182000031, 1);
							if (UREDA5 < 0)
							{
								UREDA5 = 0;
							}
							SetField(905000020, UREDA5, 1);
							SetField(905000003, GetField(182000023, 1), 1);
							SetField(905000002, GetField(182000024, 1), 1);
							// The two fields zeroed in the 135 branch are copied here from
							// 182000025 and 182000026.
							SetField(905000004, GetField(182000025, 1), 1);
							SetField(905000005, GetField(182000026, 1), 1);
							// The same sign-dependent rounding as the 135 branch.
							double UREDVA1 = GetField(182000012, 1) - GetField(182000013, 1);
							if (UREDVA1 < 0)
							{
								SetField(905000001, CTMath.RoundUp(10, UREDVA1), 1);
							}
							else
							{
								SetField(905000001, CTMath.RoundDown(10, UREDVA1), 1);
							}
							SetField(905000040, GetField(182000072, 1), 1);
							SetField(905000041, GetField(182000074, 1), 1);
							SetField(905000042, GetField(182000064, 1), 1);
							SetField(905000049, GetField(182000065, 1), 1);
							SetField(905000043, GetField(182000052, 1), 1);
							SetField(905000044, GetField(182000062, 1), 1);
							SetField(905000045, GetField(182000077, 1), 1);
							SetField(905000046, GetField(182000082, 1), 1);
							SetField(905000047, GetField(182000086, 1), 1);
							SetField(905000048, GetField(182000088, 1), 1);
						}
						else
						{
							// Page 3 fallback with key "BS".
							GetBSValuesFromForms("BS");
						}
					}
					break;
				case 4:
					// Page 4 mirrors page 3 for target 915 and marker 915010003, with form 135
					// tried before 182 and GetBSValuesFromForms("BSNY") as fallback.
					if (FormExist(915, 1))
					{
						if (GetXField(915010003, 1) == "INK2" && FormExist(135, 1))
						{
							GetXField(135000007, 1);
							SetField(915000012, 0, 1);
							SetField(915000011, 0, 1);
							// The same clamp at 0 as page 3.
							double UREDA5 = GetField(135000021, 1) - GetField(135000031, 1);
							if (UREDA5 < 0)
							{
								UREDA5 = 0;
							}
							SetField(915000020, UREDA5, 1);
							SetField(915000003, GetField(135000023, 1), 1);
							SetField(915000002, GetField(135000024, 1), 1);
							// Zeroed when form 135 is the source, as on page 3.
							SetField(915000004, 0, 1);
							SetField(915000005, 0, 1);
							// The same sign-dependent rounding to 10 as page 3.
							double UREDVA1 = GetField(135000012, 1) - GetField(135000013, 1);
							if (UREDVA1 < 0)
							{
								SetField(915000001, CTMath.RoundUp(10, UREDVA1), 1);
							}
							else
							{
								SetField(915000001, CTMath.RoundDown(10, UREDVA1), 1);
							}
							SetField(915000040, GetField(135000072, 1), 1);
							SetField(915000041, GetField(135000074, 1), 1);
							SetField(915000042, GetField(135000064, 1), 1);
							SetField(915000049, GetField(135000065, 1), 1);
							SetField(915000043, GetField(135000052, 1), 1);
							SetField(915000044, GetField(135000062, 1), 1);
							SetField(915000045, GetField(135000077, 1), 1);
							SetField(915000046, GetField(135000082, 1), 1);
							SetField(915000047, GetField(135000086, 1), 1);
							SetField(915000048, GetField(135000088, 1), 1);
						}
						else if (GetXField(915010003, 1) == "INK2" && FormExist(182, 1))
						{
							GetXField(182000007, 1);
							SetField(915000012, 0, 1);
							SetField(915000011, 0, 1);
							double UREDA5 = GetField(182000021, 1) - GetField(182000031, 1);
							if (UREDA5 < 0)
							{
								UREDA5 = 0;
							}
							SetField(915000020, UREDA5, 1);
							SetField(915000003, GetField(182000023, 1), 1);
							SetField(915000002, GetField(182000024, 1), 1);
							// Copied from form 182, as on page 3.
							SetField(915000004, GetField(182000025, 1), 1);
							SetField(915000005, GetField(182000026, 1), 1);
							// The same sign-dependent rounding as the 135 branch of this page.
							double UREDVA1 = GetField(182000012, 1) - GetField(182000013, 1);
							if (UREDVA1 < 0)
							{
								SetField(915000001, CTMath.RoundUp(10, UREDVA1), 1);
							}
							else
							{
								SetField(915000001, CTMath.RoundDown(10, UREDVA1), 1);
							}
							SetField(915000040, GetField(182000072, 1), 1);
							SetField(915000041, GetField(182000074, 1), 1);
							SetField(915000042, GetField(182000064, 1), 1);
							SetField(915000049, GetField(182000065, 1), 1);
							SetField(915000043, GetField(182000052, 1), 1);
							SetField(915000044, GetField(182000062, 1), 1);
							SetField(915000045, GetField(182000077, 1), 1);
							SetField(915000046, GetField(182000082, 1), 1);
							SetField(915000047, GetField(182000086, 1), 1);
							SetField(915000048, GetField(182000088, 1), 1);
						}
						else
						{
							// Page 4 fallback with key "BSNY".
							GetBSValuesFromForms("BSNY");
						}
					}
					break;
				case 5:
					// Page 5 targets form 920 with marker 920010003 = "INK3", trying form 190
					// before 214; otherwise GetValuesFrom4620toSS and then GetValuesFrom4313toSS
					// run with key "SS".
					if (FormExist(920, 1))
					{
						if (GetXField(920010003, 1) == "INK3" && FormExist(190, 1))
						{
							// datumFB decides which of 920000012 and 920000020 receives the net
							// sum.
							string datumFB = GetXField(190000010, 1);
							// Both targets are zeroed first, so after the copy one of them holds
							// netSum and the other is 0.
							SetField(920000012, 0, 1); // reset
							SetField(920000020, 0, 1); // reset

							// netSum is 190000036 − 190000043 clamped at 0.
							double netSum = GetField(190000036, 1) - GetField(190000043, 1);
							if (netSum < 0)
							{
								netSum = 0;
							}

							// An empty datumFB sends netSum to 920000020. Otherwise its first four
							// characters are parsed by FormatString.StringToLong and compared with
							// 1997: text starting "1995" picks 920000012, text starting "2003"
							// picks 920000020. Substring(0, 4) needs at least four characters.
							if (datumFB.Length != 0 && FormatString.StringToLong(datumFB.Substring(0, 4)) < 1997)
							{
								SetField(920000012, netSum, 1);
							}
							else
							{
								SetField(920000020, netSum, 1);
							}

							SetField(920000002, GetField(190000039, 1), 1);
							SetField(920000003, GetField(190000037, 1), 1);
							// With form 190 as the source these two fields are zeroed; the 214
							// branch copies 214000040 and 214000041.
							SetField(920000004, 0, 1);
							SetField(920000005, 0, 1);
							// 920000001 is a plain copy, with no rounding, unlike the 001 fields
							// on pages 3 and 4.
							SetField(920000001, GetField(190000031, 1), 1);
							SetField(920000040, GetField(190000150, 1), 1);
							SetField(920000041, GetField(190000160, 1), 1);
							SetField(920000042, GetField(190000146, 1), 1);
							SetField(920000049, GetField(190000147, 1), 1);
							SetField(920000043, GetField(190000140, 1), 1);
							SetField(920000044, GetField(190000144, 1), 1);
							SetField(920000045, GetField(190000094, 1), 1);
							SetField(920000046, GetField(190000104, 1), 1);
							SetField(920000047, GetField(190000112, 1), 1);
							SetField(920000048, GetField(190000170, 1), 1);
						}
						else if (GetXField(920010003, 1) == "INK3" && FormExist(214, 1))
						{
							// The same steps as the 190 branch, reading form 214.
							string datumFB = GetXField(214000010, 1);
							SetField(920000012, 0, 1); // reset
							SetField(920000020, 0, 1); // reset

							double netSum = GetField(214000036, 1) - GetField(214000043, 1);
							if (netSum < 0)
							{
								netSum = 0;
							}

							// The same date test as the 190 branch, on 214000010.
							if (datumFB.Length != 0 && FormatString.StringToLong(datumFB.Substring(0, 4)) < 1997)
							{
								SetField(920000012, netSum, 1);
							}
							else
							{
								SetField(920000020, netSum, 1);
							}

							SetField(920000002, GetField(214000039, 1), 1);
							SetField(920000003, GetField(214000037, 1), 1);
							// Copied from form 214 where the 190 branch writes 0.
							SetField(920000004, GetField(214000040, 1), 1);
							SetField(920000005, GetField(214000041, 1), 1);
							SetField(920000001, GetField(214000031, 1), 1);
							SetField(920000040, GetField(214000150, 1), 1);
							SetField(920000041, GetField(214000160, 1), 1);
							SetField(920000042, GetField(214000146, 1), 1);
							SetField(920000049, GetField(214000147, 1), 1);
							SetField(920000043, GetField(214000140, 1), 1);
							SetField(920000044, GetField(214000144, 1), 1);
							SetField(920000045, GetField(214000094, 1), 1);
							SetField(920000046, GetField(214000104, 1), 1);
							SetField(920000047, GetField(214000112, 1), 1);
							SetField(920000048, GetField(214000170, 1), 1);
						}
						else
						{
							// Page 5 fallback with key "SS".
							GetValuesFrom4620toSS("SS");
							GetValuesFrom4313toSS("SS");
						}
					}
					break;
				case 6:
					// Page 6 mirrors page 5 for target 925 and marker 925010003, with form 190
					// tried before 214 and key "SSNY" for the fallback.
					if (FormExist(925, 1))
					{
						if (GetXField(925010003, 1) == "INK3" && FormExist(190, 1))
						{
							string datumFB = GetXField(190000010, 1);
							// Both targets are zeroed first so that only the chosen one holds
							// netSum.
							SetField(925000012, 0, 1); // reset
							SetField(925000020, 0, 1); // reset

							double netSum = GetField(190000036, 1) - GetField(190000043, 1);
							if (netSum < 0)
							{
								netSum = 0;
							}

							// The same split as page 5: empty text or a leading number of 1997 or
							// more picks 925000020.
							if (datumFB.Length != 0 && FormatString.StringToLong(datumFB.Substring(0, 4)) < 1997)
							{
								SetField(925000012, netSum, 1);
							}
							else
							{
								SetField(925000020, netSum, 1);
							}

							SetField(925000002, GetField(190000039, 1), 1);
							SetField(925000003, GetField(190000037, 1), 1);
							// Zeroed when form 190 is the source, as on page 5.
							SetField(925000004, 0, 1);
							SetField(925000005, 0, 1);
							SetField(925000001, GetField(190000031, 1), 1);
							SetField(925000040, GetField(190000150, 1), 1);
							SetField(925000041, GetField(190000160, 1), 1);
							SetField(925000042, GetField(190000146, 1), 1);
							SetField(925000049, GetField(190000147, 1), 1);
							SetField(925000043, GetField(190000140, 1), 1);
							SetField(925000044, GetField(190000144, 1), 1);
							SetField(925000045, GetField(190000094, 1), 1);
							SetField(925000046, GetField(190000104, 1), 1);
							SetField(925000047, GetField(190000112, 1), 1);
							SetField(925000048, GetField(190000170, 1), 1);
						}
						else if (GetXField(925010003, 1) == "INK3" && FormExist(214, 1))
						{
							// The same steps as the 190 branch, reading form 214.
							string datumFB = GetXField(214000010, 1);
							SetField(925000012, 0, 1); // reset
							SetField(925000020, 0, 1); // reset

							double netSum = GetField(214000036, 1) - GetField(214000043, 1);
							if (netSum < 0)
							{
								netSum = 0;
							}

							if (datumFB.Length != 0 && FormatString.StringToLong(datumFB.Substring(0, 4)) < 1997)
							{
								SetField(925000012, netSum, 1);
							}
							else
							{
								SetField(925000020, netSum, 1);
							}

							SetField(925000002, GetField(214000039, 1), 1);
							SetField(925000003, GetField(214000037, 1), 1);
							// Copied from form 214, as on page 5.
							SetField(925000004, GetField(214000040, 1), 1);
							SetField(925000005, GetField(214000041, 1), 1);
							SetField(925000001, GetField(214000031, 1), 1);
							SetField(925000040, GetField(214000150, 1), 1);
							SetField(925000041, GetField(214000160, 1), 1);
							SetField(925000042, GetField(214000146, 1), 1);
							SetField(925000049, GetField(214000147, 1), 1);
							SetField(925000043, GetField(214000140, 1), 1);
							SetField(925000044, GetField(214000144, 1), 1);
							SetField(925000045, GetField(214000094, 1), 1);
							SetField(925000046, GetField(214000104, 1), 1);
							SetField(925000047, GetField(214000112, 1), 1);
							SetField(925000048, GetField(214000170, 1), 1);
						}
						else
						{
							// Page 6 fallback with key "SSNY".
							GetValuesFrom4620toSS("SSNY");
							GetValuesFrom4313toSS("SSNY");
						}
					}
					break;
			}
		}
	}
}
