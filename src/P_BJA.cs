/*
 * Runs a chained yearly calculation over 23 pages of one worksheet. Each page is a block of
 * control ids equal to the page number times 1000 plus an item number, and consecutive pages sit
 * 5000 ids apart, from 630000xxx to 630110xxx. SumAll computes the first page; then, unless
 * IsFarProcess is set, each UpdatePageN computes its page and calls the next one. Because of this
 * chain, a page's result in item 027 is written before the following page reads it as its opening
 * amount, which it does when its item 009 box is set. UpdateVerksamhet copies one entered value to
 * the same item on later pages. SetStartYear turns a stored start year into a first page, hides
 * the tabs of earlier pages and labels the rest with consecutive years, while GetValueFromForm
 * reopens the start-year dialog and marks the start page for focus.
 */
using System;

/// <summary>
/// Worksheet class that reads and writes every value through the base GetField, GetXField and
/// SetField calls, always passing null as the last argument.
/// </summary>
public class P_BJA : CommonWinSkattFunctions.WinSkattFormWorksheet
{
/// <summary>
/// Set to true only by GetValueFromForm after the start-year dialog closes without Cancel.
/// SetStartYear reads it so the start page's tab takes focus even when the tab selected before did
/// not lie before that page.
/// </summary>
private Boolean jumpToPage;
/// <summary>
/// Hands the page and multiple numbers straight to the base worksheet; nothing else is set up when
/// the object is built.
/// </summary>
public P_BJA(long pageNo, long multNo): base(pageNo, multNo)
{
}
/// <summary>
/// This override and the two after it run the base behaviour unchanged and then report 0.
/// </summary>
public override Int32 PreProcessForm()
{
base.PreProcessForm();
return 0;
}
public override Int32 PostProcessForm()
{
base.PostProcessForm();
return 0;
}
public override Int32 ProcessControl(long controlNo)
{
base.ProcessControl(controlNo);
return 0;
}
/// <summary>
/// Handles a right-button press on a control by sending its id to the base button-click handler,
/// then reports 0.
/// </summary>
public override Int32 ProcessRightMouseButtonDown(long controlNo,long choice)
{
base.ProcessButtonClicked(controlNo);
return 0;
}
/// <summary>
/// Spreads one entered value to the same item on this page and every later page. For example, a
/// start id of 630000002 writes to 630000002, 630005002 and so on up to 630110002, which is 23
/// writes in all. A start id above 630110002 writes nothing.
/// </summary>
public void UpdateVerksamhet(long controlNo)
{
String value;
// Reads the value once as text before the loop, so every page receives the same string, including
// the control the value came from.
value = this.GetXField(controlNo, null);
// The 5000 step moves one page forward while keeping the item number, and the bound is the
// item-002 id on the last page, 630110002.
for( ; controlNo <= 630110002; controlNo += 5000)
{
base.SetField(controlNo, value, null);
}
}
/// <summary>
/// Recomputes page 1 (ids 630000xxx) and, through the chain of UpdatePage calls, every later page.
/// Page 1 has no carry-in from an earlier page, so it works only on the amounts entered on it.
/// </summary>
public override void SumAll()
{
// Page 1's item 022 starts from 010, adds 012, 013, 016 and 020, and subtracts 011, 014, 015, 017,
// 019 and 021. Item 018 does not enter this sum. Example: 010 = 5000 and 011 = 1000 with the rest
// 0 gives 4000.
base.SetField(630000022, (this.GetField(630000010, null) - this.GetField(630000011, null)) + this.GetField(630000012, null) + this.GetField(630000013, null) - this.GetField(630000014, null) - this.GetField(630000015, null) + this.GetField(630000016, null) - this.GetField(630000017, null) - this.GetField(630000019, null) + this.GetField(630000020, null) - this.GetField(630000021, null), null);
// Item 024 is 28 percent of item 023, rounded down. Example: 023 = 1234 gives 345.52, stored as
// 345.
base.SetField(630000024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630000023, null) * 0.28), null);
// The page result 027 is 022 minus 023 plus 024. With the numbers above and 023 = 1000 (so 024 =
// 280), this gives 4000 - 1000 + 280 = 3280. UpdatePage2 reads this value.
base.SetField(630000027, (this.GetField(630000022, null) - this.GetField(630000023, null)) + this.GetField(630000024, null), null);
// When IsFarProcess is set, only page 1 is refreshed here and later pages keep their previous
// values.
if (! this.IsFarProcess)
UpdatePage2();
}
/// <summary>
/// Computes page 2 (ids 630005xxx) from page 1's result, then passes control on to page 3. The
/// steps are: write the name into item 001; if box 009 is set, carry page 1's item 027 into 010 or
/// 011; net the entry items into 022; take percentages of 023 and 025; combine everything into 027.
/// Every later UpdatePage method repeats these steps on its own block, which is why the call order
/// must follow page order.
/// </summary>
public void UpdatePage2()
{
// Writes the name held in the application's BasInfo into item 001. Every page in the chain does
// this on each pass, so all 23 pages show the current name.
base.SetField(630005001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
// Item 009 on this page decides whether the opening amounts are taken from the previous page or
// left as typed.
Boolean DS = this.IsXSet(630005009);
// Passes the box state as both flags for items 010 and 011. Their read-only state therefore
// follows the box every time the page is recomputed, not only when the box changes.
this.SetReadOnlyOnControls(DS, DS, new long[] { 630005010,630005011});
// When the box is clear, this block is skipped and 010 and 011 keep whatever was entered by hand.
if (DS)
{
// Splits the previous page's signed result across two non-negative items. Example: 3280 gives 010
// = 3280 and 011 = 0, while -1200 gives 010 = 0 and 011 = 1200. In both cases 010 minus 011 equals
// the carried value.
Int64 Value = (Int64) this.GetField(630000027, null);
if (Value >= 0)
{
base.SetField(630005010, Value, null);
base.SetField(630005011, 0, null);
}
else
{
base.SetField(630005010, 0, null);
base.SetField(630005011, -Value, null);
}
}
// From page 2 on, item 018 is added to the sum and 019 subtracted; apart from that the terms match
// page 1. Example: 010 = 3280, 018 = 500 and 019 = 200 with the rest 0 gives 3580.
base.SetField(630005022, (this.GetField(630005010, null) - this.GetField(630005011, null)) + this.GetField(630005012, null) + this.GetField(630005013, null) - this.GetField(630005014, null) - this.GetField(630005015, null) + this.GetField(630005016, null) - this.GetField(630005017, null) + this.GetField(630005018, null) - this.GetField(630005019, null) + this.GetField(630005020, null) - this.GetField(630005021, null), null);
// Item 024 is 28 percent of 023, rounded down, just as on page 1.
base.SetField(630005024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630005023, null) * 0.28), null);
// Item 026 is derived from 025 in the same way. 025 itself is added to 027 while 026 is
// subtracted, so the result rises by the remaining 72 percent of 025.
base.SetField(630005026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630005025, null) * 0.28), null);
// Page result: 022 - 023 + 024 + 025 - 026. Example: 022 = 3580, 023 = 1000 (so 024 = 280) and 025
// = 1000 (so 026 = 280) gives 3580.
base.SetField(630005027, ((this.GetField(630005022, null) - this.GetField(630005023, null)) + this.GetField(630005024, null) + this.GetField(630005025, null)) - this.GetField(630005026, null), null);
// Page 3 reads the 027 just written, so it has to run after this line.
if (! this.IsFarProcess)
UpdatePage3();
}
/// <summary>
/// Page 3 block, ids 630010xxx. It carries in page 2's 630005027 when box 630010009 is set, uses
/// the page-2 formulas and rates, and then calls page 4.
/// </summary>
public void UpdatePage3()
{
base.SetField(630010001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630010009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630010010,630010011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630005027, null);
if (Value >= 0)
{
base.SetField(630010010, Value, null);
base.SetField(630010011, 0, null);
}
else
{
base.SetField(630010010, 0, null);
base.SetField(630010011, -Value, null);
}
}
base.SetField(630010022, (this.GetField(630010010, null) - this.GetField(630010011, null)) + this.GetField(630010012, null) + this.GetField(630010013, null) - this.GetField(630010014, null) - this.GetField(630010015, null) + this.GetField(630010016, null) - this.GetField(630010017, null) + this.GetField(630010018, null) - this.GetField(630010019, null) + this.GetField(630010020, null) - this.GetField(630010021, null), null);
base.SetField(630010024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630010023, null) * 0.28), null);
base.SetField(630010026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630010025, null) * 0.28), null);
base.SetField(630010027, ((this.GetField(630010022, null) - this.GetField(630010023, null)) + this.GetField(630010024, null) + this.GetField(630010025, null)) - this.GetField(630010026, null), null);
if (! this.IsFarProcess)
UpdatePage4();
}
/// <summary>
/// Page 4 block, ids 630015xxx, carrying in 630010027 from page 3 with the same formulas.
/// </summary>
public void UpdatePage4()
{
base.SetField(630015001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630015009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630015010,630015011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630010027, null);
if (Value >= 0)
{
base.SetField(630015010, Value, null);
base.SetField(630015011, 0, null);
}
else
{
base.SetField(630015010, 0, null);
base.SetField(630015011, -Value, null);
}
}
base.SetField(630015022, (this.GetField(630015010, null) - this.GetField(630015011, null)) + this.GetField(630015012, null) + this.GetField(630015013, null) - this.GetField(630015014, null) - this.GetField(630015015, null) + this.GetField(630015016, null) - this.GetField(630015017, null) + this.GetField(630015018, null) - this.GetField(630015019, null) + this.GetField(630015020, null) - this.GetField(630015021, null), null);
base.SetField(630015024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630015023, null) * 0.28), null);
base.SetField(630015026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630015025, null) * 0.28), null);
base.SetField(630015027, ((this.GetField(630015022, null) - this.GetField(630015023, null)) + this.GetField(630015024, null) + this.GetField(630015025, null)) - this.GetField(630015026, null), null);
if (! this.IsFarProcess)
UpdatePage5();
}
/// <summary>
/// Page 5 block, ids 630020xxx, carrying in 630015027 from page 4.
/// </summary>
public void UpdatePage5()
{
base.SetField(630020001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630020009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630020010,630020011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630015027, null);
if (Value >= 0)
{
base.SetField(630020010, Value, null);
base.SetField(630020011, 0, null);
}
else
{
base.SetField(630020010, 0, null);
base.SetField(630020011, -Value, null);
}
}
base.SetField(630020022, (this.GetField(630020010, null) - this.GetField(630020011, null)) + this.GetField(630020012, null) + this.GetField(630020013, null) - this.GetField(630020014, null) - this.GetField(630020015, null) + this.GetField(630020016, null) - this.GetField(630020017, null) + this.GetField(630020018, null) - this.GetField(630020019, null) + this.GetField(630020020, null) - this.GetField(630020021, null), null);
base.SetField(630020024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630020023, null) * 0.28), null);
base.SetField(630020026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630020025, null) * 0.28), null);
base.SetField(630020027, ((this.GetField(630020022, null) - this.GetField(630020023, null)) + this.GetField(630020024, null) + this.GetField(630020025, null)) - this.GetField(630020026, null), null);
if (! this.IsFarProcess)
UpdatePage6();
}
/// <summary>
/// Page 6 block, ids 630025xxx, carrying in 630020027 from page 5.
/// </summary>
public void UpdatePage6()
{
base.SetField(630025001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630025009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630025010,630025011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630020027, null);
if (Value >= 0)
{
base.SetField(630025010, Value, null);
base.SetField(630025011, 0, null);
}
else
{
base.SetField(630025010, 0, null);
base.SetField(630025011, -Value, null);
}
}
base.SetField(630025022, (this.GetField(630025010, null) - this.GetField(630025011, null)) + this.GetField(630025012, null) + this.GetField(630025013, null) - this.GetField(630025014, null) - this.GetField(630025015, null) + this.GetField(630025016, null) - this.GetField(630025017, null) + this.GetField(630025018, null) - this.GetField(630025019, null) + this.GetField(630025020, null) - this.GetField(630025021, null), null);
base.SetField(630025024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630025023, null) * 0.28), null);
base.SetField(630025026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630025025, null) * 0.28), null);
base.SetField(630025027, ((this.GetField(630025022, null) - this.GetField(630025023, null)) + this.GetField(630025024, null) + this.GetField(630025025, null)) - this.GetField(630025026, null), null);
if (! this.IsFarProcess)
UpdatePage7();
}
/// <summary>
/// Page 7 block, ids 630030xxx, carrying in 630025027 from page 6.
/// </summary>
public void UpdatePage7()
{
base.SetField(630030001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630030009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630030010,630030011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630025027, null);
if (Value >= 0)
{
base.SetField(630030010, Value, null);
base.SetField(630030011, 0, null);
}
else
{
base.SetField(630030010, 0, null);
base.SetField(630030011, -Value, null);
}
}
base.SetField(630030022, (this.GetField(630030010, null) - this.GetField(630030011, null)) + this.GetField(630030012, null) + this.GetField(630030013, null) - this.GetField(630030014, null) - this.GetField(630030015, null) + this.GetField(630030016, null) - this.GetField(630030017, null) + this.GetField(630030018, null) - this.GetField(630030019, null) + this.GetField(630030020, null) - this.GetField(630030021, null), null);
base.SetField(630030024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630030023, null) * 0.28), null);
base.SetField(630030026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630030025, null) * 0.28), null);
base.SetField(630030027, ((this.GetField(630030022, null) - this.GetField(630030023, null)) + this.GetField(630030024, null) + this.GetField(630030025, null)) - this.GetField(630030026, null), null);
if (! this.IsFarProcess)
UpdatePage8();
}
/// <summary>
/// Page 8 block, ids 630035xxx, carrying in 630030027 from page 7. It is the last page whose sum in
/// 022 still includes item 016.
/// </summary>
public void UpdatePage8()
{
base.SetField(630035001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630035009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630035010,630035011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630030027, null);
if (Value >= 0)
{
base.SetField(630035010, Value, null);
base.SetField(630035011, 0, null);
}
else
{
base.SetField(630035010, 0, null);
base.SetField(630035011, -Value, null);
}
}
base.SetField(630035022, (this.GetField(630035010, null) - this.GetField(630035011, null)) + this.GetField(630035012, null) + this.GetField(630035013, null) - this.GetField(630035014, null) - this.GetField(630035015, null) + this.GetField(630035016, null) - this.GetField(630035017, null) + this.GetField(630035018, null) - this.GetField(630035019, null) + this.GetField(630035020, null) - this.GetField(630035021, null), null);
base.SetField(630035024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630035023, null) * 0.28), null);
base.SetField(630035026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630035025, null) * 0.28), null);
base.SetField(630035027, ((this.GetField(630035022, null) - this.GetField(630035023, null)) + this.GetField(630035024, null) + this.GetField(630035025, null)) - this.GetField(630035026, null), null);
if (! this.IsFarProcess)
UpdatePage9();
}
/// <summary>
/// Page 9 block, ids 630040xxx, carrying in 630035027 from page 8.
/// </summary>
public void UpdatePage9()
{
base.SetField(630040001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630040009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630040010,630040011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630035027, null);
if (Value >= 0)
{
base.SetField(630040010, Value, null);
base.SetField(630040011, 0, null);
}
else
{
base.SetField(630040010, 0, null);
base.SetField(630040011, -Value, null);
}
}
// From page 9 onward, item 016 no longer enters 022. A value typed into 016 on these pages does
// not change the result.
base.SetField(630040022, (this.GetField(630040010, null) - this.GetField(630040011, null)) + this.GetField(630040012, null) + this.GetField(630040013, null) - this.GetField(630040014, null) - this.GetField(630040015, null) - this.GetField(630040017, null) + this.GetField(630040018, null) - this.GetField(630040019, null) + this.GetField(630040020, null) - this.GetField(630040021, null), null);
base.SetField(630040024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630040023, null) * 0.28), null);
base.SetField(630040026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630040025, null) * 0.28), null);
base.SetField(630040027, ((this.GetField(630040022, null) - this.GetField(630040023, null)) + this.GetField(630040024, null) + this.GetField(630040025, null)) - this.GetField(630040026, null), null);
if (! this.IsFarProcess)
UpdatePage10();
}
/// <summary>
/// Page 10 block, ids 630045xxx, carrying in 630040027; the sum leaves out 016 as on page 9.
/// </summary>
public void UpdatePage10()
{
base.SetField(630045001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630045009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630045010,630045011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630040027, null);
if (Value >= 0)
{
base.SetField(630045010, Value, null);
base.SetField(630045011, 0, null);
}
else
{
base.SetField(630045010, 0, null);
base.SetField(630045011, -Value, null);
}
}
base.SetField(630045022, (this.GetField(630045010, null) - this.GetField(630045011, null)) + this.GetField(630045012, null) + this.GetField(630045013, null) - this.GetField(630045014, null) - this.GetField(630045015, null) - this.GetField(630045017, null) + this.GetField(630045018, null) - this.GetField(630045019, null) + this.GetField(630045020, null) - this.GetField(630045021, null), null);
base.SetField(630045024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630045023, null) * 0.28), null);
base.SetField(630045026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630045025, null) * 0.28), null);
base.SetField(630045027, ((this.GetField(630045022, null) - this.GetField(630045023, null)) + this.GetField(630045024, null) + this.GetField(630045025, null)) - this.GetField(630045026, null), null);
if (! this.IsFarProcess)
UpdatePage11();
}
/// <summary>
/// Page 11 block, ids 630050xxx, carrying in 630045027 from page 10.
/// </summary>
public void UpdatePage11()
{
base.SetField(630050001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630050009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630050010,630050011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630045027, null);
if (Value >= 0)
{
base.SetField(630050010, Value, null);
base.SetField(630050011, 0, null);
}
else
{
base.SetField(630050010, 0, null);
base.SetField(630050011, -Value, null);
}
}
base.SetField(630050022, (this.GetField(630050010, null) - this.GetField(630050011, null)) + this.GetField(630050012, null) + this.GetField(630050013, null) - this.GetField(630050014, null) - this.GetField(630050015, null) - this.GetField(630050017, null) + this.GetField(630050018, null) - this.GetField(630050019, null) + this.GetField(630050020, null) - this.GetField(630050021, null), null);
base.SetField(630050024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630050023, null) * 0.28), null);
base.SetField(630050026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630050025, null) * 0.28), null);
base.SetField(630050027, ((this.GetField(630050022, null) - this.GetField(630050023, null)) + this.GetField(630050024, null) + this.GetField(630050025, null)) - this.GetField(630050026, null), null);
if (! this.IsFarProcess)
UpdatePage12();
}
/// <summary>
/// Page 12 block, ids 630055xxx, carrying in 630050027 from page 11.
/// </summary>
public void UpdatePage12()
{
base.SetField(630055001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630055009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630055010,630055011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630050027, null);
if (Value >= 0)
{
base.SetField(630055010, Value, null);
base.SetField(630055011, 0, null);
}
else
{
base.SetField(630055010, 0, null);
base.SetField(630055011, -Value, null);
}
}
base.SetField(630055022, (this.GetField(630055010, null) - this.GetField(630055011, null)) + this.GetField(630055012, null) + this.GetField(630055013, null) - this.GetField(630055014, null) - this.GetField(630055015, null) - this.GetField(630055017, null) + this.GetField(630055018, null) - this.GetField(630055019, null) + this.GetField(630055020, null) - this.GetField(630055021, null), null);
base.SetField(630055024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630055023, null) * 0.28), null);
base.SetField(630055026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630055025, null) * 0.28), null);
base.SetField(630055027, ((this.GetField(630055022, null) - this.GetField(630055023, null)) + this.GetField(630055024, null) + this.GetField(630055025, null)) - this.GetField(630055026, null), null);
if (! this.IsFarProcess)
UpdatePage13();
}
/// <summary>
/// Page 13 block, ids 630060xxx, carrying in 630055027 from page 12.
/// </summary>
public void UpdatePage13()
{
base.SetField(630060001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630060009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630060010,630060011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630055027, null);
if (Value >= 0)
{
base.SetField(630060010, Value, null);
base.SetField(630060011, 0, null);
}
else
{
base.SetField(630060010, 0, null);
base.SetField(630060011, -Value, null);
}
}
base.SetField(630060022, (this.GetField(630060010, null) - this.GetField(630060011, null)) + this.GetField(630060012, null) + this.GetField(630060013, null) - this.GetField(630060014, null) - this.GetField(630060015, null) - this.GetField(630060017, null) + this.GetField(630060018, null) - this.GetField(630060019, null) + this.GetField(630060020, null) - this.GetField(630060021, null), null);
base.SetField(630060024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630060023, null) * 0.28), null);
base.SetField(630060026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630060025, null) * 0.28), null);
base.SetField(630060027, ((this.GetField(630060022, null) - this.GetField(630060023, null)) + this.GetField(630060024, null) + this.GetField(630060025, null)) - this.GetField(630060026, null), null);
if (! this.IsFarProcess)
UpdatePage14();
}
/// <summary>
/// Page 14 block, ids 630065xxx, carrying in 630060027 from page 13.
/// </summary>
public void UpdatePage14()
{
base.SetField(630065001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630065009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630065010,630065011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630060027, null);
if (Value >= 0)
{
base.SetField(630065010, Value, null);
base.SetField(630065011, 0, null);
}
else
{
base.SetField(630065010, 0, null);
base.SetField(630065011, -Value, null);
}
}
base.SetField(630065022, (this.GetField(630065010, null) - this.GetField(630065011, null)) + this.GetField(630065012, null) + this.GetField(630065013, null) - this.GetField(630065014, null) - this.GetField(630065015, null) - this.GetField(630065017, null) + this.GetField(630065018, null) - this.GetField(630065019, null) + this.GetField(630065020, null) - this.GetField(630065021, null), null);
base.SetField(630065024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630065023, null) * 0.28), null);
base.SetField(630065026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630065025, null) * 0.28), null);
base.SetField(630065027, ((this.GetField(630065022, null) - this.GetField(630065023, null)) + this.GetField(630065024, null) + this.GetField(630065025, null)) - this.GetField(630065026, null), null);
if (! this.IsFarProcess)
UpdatePage15();
}
/// <summary>
/// Page 15 block, ids 630070xxx, carrying in 630065027. It is the last page that uses the 28
/// percent rate.
/// </summary>
public void UpdatePage15()
{
base.SetField(630070001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630070009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630070010,630070011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630065027, null);
if (Value >= 0)
{
base.SetField(630070010, Value, null);
base.SetField(630070011, 0, null);
}
else
{
base.SetField(630070010, 0, null);
base.SetField(630070011, -Value, null);
}
}
base.SetField(630070022, (this.GetField(630070010, null) - this.GetField(630070011, null)) + this.GetField(630070012, null) + this.GetField(630070013, null) - this.GetField(630070014, null) - this.GetField(630070015, null) - this.GetField(630070017, null) + this.GetField(630070018, null) - this.GetField(630070019, null) + this.GetField(630070020, null) - this.GetField(630070021, null), null);
base.SetField(630070024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630070023, null) * 0.28), null);
base.SetField(630070026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630070025, null) * 0.28), null);
base.SetField(630070027, ((this.GetField(630070022, null) - this.GetField(630070023, null)) + this.GetField(630070024, null) + this.GetField(630070025, null)) - this.GetField(630070026, null), null);
if (! this.IsFarProcess)
UpdatePage16();
}
/// <summary>
/// Page 16 block, ids 630075xxx, carrying in 630070027 from page 15. Both the rate and the result
/// formula change here.
/// </summary>
public void UpdatePage16()
{
base.SetField(630075001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630075009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630075010,630075011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630070027, null);
if (Value >= 0)
{
base.SetField(630075010, Value, null);
base.SetField(630075011, 0, null);
}
else
{
base.SetField(630075010, 0, null);
base.SetField(630075011, -Value, null);
}
}
base.SetField(630075022, (this.GetField(630075010, null) - this.GetField(630075011, null)) + this.GetField(630075012, null) + this.GetField(630075013, null) - this.GetField(630075014, null) - this.GetField(630075015, null) - this.GetField(630075017, null) + this.GetField(630075018, null) - this.GetField(630075019, null) + this.GetField(630075020, null) - this.GetField(630075021, null), null);
// From page 16 through page 19 the rate is 0.263 instead of 0.28. Example: 023 = 1000 gives 263,
// and 023 = 1234 gives 324.542, stored as 324.
base.SetField(630075024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630075023, null) * 0.263), null);
base.SetField(630075026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630075025, null) * 0.263), null);
// On this page the result also subtracts item 028. Example: with 022 = 3580, 023 = 1000, 024 =
// 263, 025 = 026 = 0 and 028 = 100, the result is 2743.
base.SetField(630075027, (((this.GetField(630075022, null) - this.GetField(630075023, null)) + this.GetField(630075024, null) + this.GetField(630075025, null)) - this.GetField(630075026, null)) - this.GetField(630075028, null), null);
if (! this.IsFarProcess)
UpdatePage17();
}
/// <summary>
/// Page 17 block, ids 630080xxx, carrying in 630075027 from page 16, with the 0.263 rate.
/// </summary>
public void UpdatePage17()
{
base.SetField(630080001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630080009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630080010,630080011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630075027, null);
if (Value >= 0)
{
base.SetField(630080010, Value, null);
base.SetField(630080011, 0, null);
}
else
{
base.SetField(630080010, 0, null);
base.SetField(630080011, -Value, null);
}
}
base.SetField(630080022, (this.GetField(630080010, null) - this.GetField(630080011, null)) + this.GetField(630080012, null) + this.GetField(630080013, null) - this.GetField(630080014, null) - this.GetField(630080015, null) - this.GetField(630080017, null) + this.GetField(630080018, null) - this.GetField(630080019, null) + this.GetField(630080020, null) - this.GetField(630080021, null), null);
base.SetField(630080024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630080023, null) * 0.263), null);
base.SetField(630080026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630080025, null) * 0.263), null);
// Item 028 is not part of this page's result; the formula returns to the five-term form.
base.SetField(630080027, ((this.GetField(630080022, null) - this.GetField(630080023, null)) + this.GetField(630080024, null) + this.GetField(630080025, null)) - this.GetField(630080026, null), null);
if (! this.IsFarProcess)
UpdatePage18();
}
/// <summary>
/// Page 18 block, ids 630085xxx, carrying in 630080027 from page 17.
/// </summary>
public void UpdatePage18()
{
base.SetField(630085001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630085009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630085010,630085011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630080027, null);
if (Value >= 0)
{
base.SetField(630085010, Value, null);
base.SetField(630085011, 0, null);
}
else
{
base.SetField(630085010, 0, null);
base.SetField(630085011, -Value, null);
}
}
base.SetField(630085022, (this.GetField(630085010, null) - this.GetField(630085011, null)) + this.GetField(630085012, null) + this.GetField(630085013, null) - this.GetField(630085014, null) - this.GetField(630085015, null) - this.GetField(630085017, null) + this.GetField(630085018, null) - this.GetField(630085019, null) + this.GetField(630085020, null) - this.GetField(630085021, null), null);
base.SetField(630085024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630085023, null) * 0.263), null);
base.SetField(630085026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630085025, null) * 0.263), null);
base.SetField(630085027, ((this.GetField(630085022, null) - this.GetField(630085023, null)) + this.GetField(630085024, null) + this.GetField(630085025, null)) - this.GetField(630085026, null), null);
if (! this.IsFarProcess)
UpdatePage19();
}
/// <summary>
/// Page 19 block, ids 630090xxx, carrying in 630085027. It is the last page at 0.263.
/// </summary>
public void UpdatePage19()
{
base.SetField(630090001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630090009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630090010,630090011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630085027, null);
if (Value >= 0)
{
base.SetField(630090010, Value, null);
base.SetField(630090011, 0, null);
}
else
{
base.SetField(630090010, 0, null);
base.SetField(630090011, -Value, null);
}
}
base.SetField(630090022, (this.GetField(630090010, null) - this.GetField(630090011, null)) + this.GetField(630090012, null) + this.GetField(630090013, null) - this.GetField(630090014, null) - this.GetField(630090015, null) - this.GetField(630090017, null) + this.GetField(630090018, null) - this.GetField(630090019, null) + this.GetField(630090020, null) - this.GetField(630090021, null), null);
base.SetField(630090024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630090023, null) * 0.263), null);
base.SetField(630090026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630090025, null) * 0.263), null);
base.SetField(630090027, ((this.GetField(630090022, null) - this.GetField(630090023, null)) + this.GetField(630090024, null) + this.GetField(630090025, null)) - this.GetField(630090026, null), null);
if (! this.IsFarProcess)
UpdatePage20();
}
/// <summary>
/// Page 20 block, ids 630095xxx, carrying in 630090027 from page 19.
/// </summary>
public void UpdatePage20()
{
base.SetField(630095001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630095009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630095010,630095011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630090027, null);
if (Value >= 0)
{
base.SetField(630095010, Value, null);
base.SetField(630095011, 0, null);
}
else
{
base.SetField(630095010, 0, null);
base.SetField(630095011, -Value, null);
}
}
base.SetField(630095022, (this.GetField(630095010, null) - this.GetField(630095011, null)) + this.GetField(630095012, null) + this.GetField(630095013, null) - this.GetField(630095014, null) - this.GetField(630095015, null) - this.GetField(630095017, null) + this.GetField(630095018, null) - this.GetField(630095019, null) + this.GetField(630095020, null) - this.GetField(630095021, null), null);
// From page 20 through page 23 the rate is 0.22. Example: 023 = 1000 gives 220, and 023 = 1234
// gives 271.48, stored as 271.
base.SetField(630095024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630095023, null) * 0.22), null);
base.SetField(630095026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630095025, null) * 0.22), null);
// As on page 16, item 028 is subtracted from this page's result; the pages between and after use
// the five-term form.
base.SetField(630095027, (((this.GetField(630095022, null) - this.GetField(630095023, null)) + this.GetField(630095024, null) + this.GetField(630095025, null)) - this.GetField(630095026, null)) - this.GetField(630095028, null), null);
if (! this.IsFarProcess)
UpdatePage21();
}
/// <summary>
/// Page 21 block, ids 630100xxx, carrying in 630095027 from page 20, with the 0.22 rate.
/// </summary>
public void UpdatePage21()
{
base.SetField(630100001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630100009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630100010,630100011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630095027, null);
if (Value >= 0)
{
base.SetField(630100010, Value, null);
base.SetField(630100011, 0, null);
}
else
{
base.SetField(630100010, 0, null);
base.SetField(630100011, -Value, null);
}
}
base.SetField(630100022, (this.GetField(630100010, null) - this.GetField(630100011, null)) + this.GetField(630100012, null) + this.GetField(630100013, null) - this.GetField(630100014, null) - this.GetField(630100015, null) - this.GetField(630100017, null) + this.GetField(630100018, null) - this.GetField(630100019, null) + this.GetField(630100020, null) - this.GetField(630100021, null), null);
base.SetField(630100024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630100023, null) * 0.22), null);
base.SetField(630100026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630100025, null) * 0.22), null);
base.SetField(630100027, ((this.GetField(630100022, null) - this.GetField(630100023, null)) + this.GetField(630100024, null) + this.GetField(630100025, null)) - this.GetField(630100026, null), null);
if (! this.IsFarProcess)
UpdatePage22();
}
/// <summary>
/// Page 22 block, ids 630105xxx, carrying in 630100027 from page 21.
/// </summary>
public void UpdatePage22()
{
base.SetField(630105001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630105009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630105010,630105011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630100027, null);
if (Value >= 0)
{
base.SetField(630105010, Value, null);
base.SetField(630105011, 0, null);
}
else
{
base.SetField(630105010, 0, null);
base.SetField(630105011, -Value, null);
}
}
base.SetField(630105022, (this.GetField(630105010, null) - this.GetField(630105011, null)) + this.GetField(630105012, null) + this.GetField(630105013, null) - this.GetField(630105014, null) - this.GetField(630105015, null) - this.GetField(630105017, null) + this.GetField(630105018, null) - this.GetField(630105019, null) + this.GetField(630105020, null) - this.GetField(630105021, null), null);
base.SetField(630105024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630105023, null) * 0.22), null);
base.SetField(630105026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630105025, null) * 0.22), null);
base.SetField(630105027, ((this.GetField(630105022, null) - this.GetField(630105023, null)) + this.GetField(630105024, null) + this.GetField(630105025, null)) - this.GetField(630105026, null), null);
if (! this.IsFarProcess)
UpdatePage23();
}
/// <summary>
/// Last page, ids 630110xxx, carrying in 630105027 from page 22. It ends the chain, so it calls no
/// further page.
/// </summary>
public void UpdatePage23()
{
base.SetField(630110001, WinSkattMainClass.WinSkattMain.Instance.BasInfo.@Name, null);
Boolean DS = this.IsXSet(630110009);
this.SetReadOnlyOnControls(DS, DS, new long[] { 630110010,630110011});
if (DS)
{
Int64 Value = (Int64) this.GetField(630105027, null);
if (Value >= 0)
{
base.SetField(630110010, Value, null);
base.SetField(630110011, 0, null);
}
else
{
base.SetField(630110010, 0, null);
base.SetField(630110011, -Value, null);
}
}
base.SetField(630110022, (this.GetField(630110010, null) - this.GetField(630110011, null)) + this.GetField(630110012, null) + this.GetField(630110013, null) - this.GetField(630110014, null) - this.GetField(630110015, null) - this.GetField(630110017, null) + this.GetField(630110018, null) - this.GetField(630110019, null) + this.GetField(630110020, null) - this.GetField(630110021, null), null);
base.SetField(630110024, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630110023, null) * 0.22), null);
base.SetField(630110026, CoreCommonTypes.CTMath.RoundDown((Double) this.GetField(630110025, null) * 0.22), null);
base.SetField(630110027, ((this.GetField(630110022, null) - this.GetField(630110023, null)) + this.GetField(630110024, null) + this.GetField(630110025, null)) - this.GetField(630110026, null), null);
}
/// <summary>
/// Maps the stored start year to the first page to show, writes that page into the caller's
/// variable, and then rebuilds the visibility, focus and headers of the sub-tabs under the root
/// tab.
/// </summary>
public void SetStartYear(ref long page)
{
// If no start year is stored yet, the StartAr dialog is opened first so the user can enter one.
// The value is read again on the next line.
if (((WinSkattInfo.WinSkattAppData) WinSkattMainClass.WinSkattMain.Instance.AppData).StartYearBJA.Length == 0)
WinSkattDialogs.StartAr.Open();
String regYear = ((WinSkattInfo.WinSkattAppData) WinSkattMainClass.WinSkattMain.Instance.AppData).StartYearBJA;
// If the year is still empty, for example because the dialog did not store one, 1995 is used,
// which selects the first page.
if (regYear.Length == 0)
regYear = "1995";
// The year offset from 1995 picks a page 5 apart per year: 0 gives 630000, and 2003 gives offset
// 8, so page 630040. Offsets outside 0 to 22 match no case and leave page at the caller's value.
switch (CoreCommonTypes.FormatString.StringToLong(regYear) - 1995) {
case 0: page = 630000; break;
case 1: page = 630005; break;
case 2: page = 630010; break;
case 3: page = 630015; break;
case 4: page = 630020; break;
case 5: page = 630025; break;
case 6: page = 630030; break;
case 7: page = 630035; break;
case 8: page = 630040; break;
case 9: page = 630045; break;
case 10: page = 630050; break;
case 11: page = 630055; break;
case 12: page = 630060; break;
case 13: page = 630065; break;
case 14: page = 630070; break;
case 15: page = 630075; break;
case 16: page = 630080; break;
case 17: page = 630085; break;
case 18: page = 630090; break;
case 19: page = 630095; break;
case 20: page = 630100; break;
case 21: page = 630105; break;
case 22: page = 630110; break;
}
// The current sub-tab is read before any visibility changes, so the focus test below compares
// against the tab that was selected on entry.
var rootTab=WinSkattMainClass.WinSkattMain.Instance.GetRootTabItem();
var oldSubTab=WinSkattMainClass.WinSkattMain.Instance.GetSubTabItem();
// The sub-tabs are taken as the items of the TabControl held in the root tab's content.
System.Windows.Controls.TabControl content=rootTab.Content as System.Windows.Controls.TabControl;

// Counts only the tabs that stay visible, so the first visible tab gets count 0 and the ones after
// it get 1, 2 and so on.
int count=0;
foreach (System.Windows.Controls.TabItem ti in content.Items)
{
  // Each tab's Tag holds its page number as text. Tabs for pages before the start page are
  // collapsed.
  if (Int64.Parse(ti.Tag.ToString())<page)
  {
    ti.Visibility = System.Windows.Visibility.Collapsed;
  }
  else
  {
    // Collapsed tabs at or after the start page are shown again. This matters when an earlier
    // start year is chosen after a later one.
    if (ti.Visibility == System.Windows.Visibility.Collapsed)
    {
      ti.Visibility = System.Windows.Visibility.Visible;
    }
    // The start page's tab receives focus when the previously selected tab lay before the start
    // page, which would otherwise leave a hidden tab selected, or when jumpToPage is set.
    if ((Int64.Parse(ti.Tag.ToString()) == page && Int64.Parse(oldSubTab.Tag.ToString()) < page) || jumpToPage && Int64.Parse(ti.Tag.ToString()) == page)
    {
      ti.Focus();
    }
    // The first visible tab carries the start-year label. For example, regYear "2003" gives "Tax.
    // 2003", with any spaces in the stored year removed.
    if (count==0)
    {
      ti.Header = "Tax. " + regYear.Replace(" ", "");
    } else
    {
      // Later visible tabs are labelled start year plus their position. With 2003, the second and
      // third visible tabs read 2004 and 2005. These labels follow item order, whatever the tabs'
      // Tag values are.
      ti.Header = CoreCommonTypes.FormatString.LongToString(CoreCommonTypes.FormatString.StringToLong(regYear) + count);
    }
    count++;
  }
}
}
/// <summary>
/// Reopens the StartAr dialog whenever a value is requested from the form, whatever index is
/// passed.
/// </summary>
public override void GetValueFromForm(Int64 index)
{
WinSkattDialogs.StartAr.Open();
// When the dialog is cancelled, nothing else happens: jumpToPage stays as it was and
// pre-processing is not run again.
if (! WinSkattDialogs.StartAr.Cancel)
{
// Marks that the start page's tab must take focus the next time SetStartYear runs, even if the
// selected tab was not before it.
jumpToPage = true;
// Runs pre-processing again after the start year may have changed. In this class that step only
// calls the base PreProcessForm.
PreProcessForm();
}
}
}
