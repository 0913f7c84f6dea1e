/*
 * Computes a chain of yearly tax worksheet pages held in one form, and decides which of the form's
 * tabs are shown. SetStartYear reads a start year from application data, asking through the
 * StartAr dialog when it is empty. It maps that year to a page number from 586000 to 586110 in
 * steps of five, collapses every tab whose numeric Tag is below that page, and labels the rest
 * with consecutive years. SumAll runs UpdatePage1 to UpdatePage23 in order. Each page reads and
 * writes numbered fields whose number is the page number times 1000 plus an item number, and from
 * page 2 on a page copies inputs and the last result from the page before it when its 925 box is
 * set. The four processing overrides only call a base method and return 0.
 */
using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows;

using ActiproSoftware.Windows.Controls.Navigation;

using WinSkattInfo;
using WinSkattConstants;
using WinSkattMainClass;
using CommonWinSkattFunctions;
using CoreCommonTypes;

public partial class P_BR : WinSkattFormWorksheet
{
	/// <summary>
	/// Set to true by GetValueFromForm after the user confirms a start year. While true,
	/// SetStartYear gives focus to the start page's tab even when the current sub tab already lies
	/// at or beyond that page.
	/// </summary>
	private bool jumpToPage;
	
	/// <summary>
	/// Passes pageNo and multNo unchanged to the base worksheet. This class adds no setup of its
	/// own, so jumpToPage starts out false.
	/// </summary>
	public P_BR(Int64 pageNo, Int64 multNo) 
		: base(pageNo,multNo)
	{
	}

	/***********************************************************
	*	Pre processing of Questions
	************************************************************/ 	
	public override int PreProcessForm()
	{
		// Question setup is left entirely to the base worksheet; this override only adds the fixed
		// return value 0.
		base.PreProcessForm();
		
		return 0;
	}	
	
	/***********************************************************
	*	Get values from form
	************************************************************/ 	
	public override int PostProcessForm()
	{
		// Reading values back from the form is done by the base worksheet alone, and the result
		// here is always 0.
		base.PostProcessForm();
		
		return 0;
	}	
	
	/***********************************************************
	*	Form internal control process
	************************************************************/ 	
	public override int ProcessControl(Int64 controlNo)
	{
		// Control handling goes to the base with the same control number; nothing in this override
		// depends on which control fired.
		base.ProcessControl(controlNo);
		
		return 0;
	}
	/***********************************************************
	*	Right mouse button process
	************************************************************/ 	
	public override int ProcessRightMouseButtonDown(Int64 controlNo,Int64 choice)
	{
		base.ProcessButtonClicked(controlNo);
		
		return 0;
	}
	#region own methods
	/***********************************************************
	*	SetStart year
	************************************************************/
	public void SetStartYear(ref long page)
	{
		// AppData is cast to WinSkattAppData to reach StartYearBR. An empty start year means none
		// has been chosen yet, so the StartAr dialog is opened before the year is read.
		if (((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).StartYearBR.Length==0)
		{
			WinSkattDialogs.StartAr.Open();
		}
		// Read again after the possible dialog, so whatever StartYearBR holds by then is the value
		// used below.
		string startYear = ((WinSkattInfo.WinSkattAppData)WinSkattMain.Instance.AppData).StartYearBR;
		if (startYear.Length==0)
		{
			// Falls back to 1995 when the year is still empty, which maps to offset 0 and the
			// first page, 586000.
			startYear = "1995";
		}
		// The offset from 1995 picks the first visible page, with page = 586000 + 5 × offset for
		// offsets 0 to 22. For example, start year 2003 gives offset 8 and page 586040. Any other
		// offset, such as a year before 1995 or after 2017, falls to the default and leaves page
		// at whatever the caller passed in by ref.
		switch (FormatString.StringToLong(startYear) - 1995)
		{
			case 0:
				page = 586000;
				break;
			case 1:
				page = 586005;
				break;
			case 2:
				page = 586010;
				break;
			case 3:
				page = 586015;
				break;
			case 4:
				page = 586020;
				break;
			case 5:
				page = 586025;
				break;
			case 6:
				page = 586030;
				break;
			case 7:
				page = 586035;
				break;
			case 8:
				page = 586040;
				break;
			case 9:
				page = 586045;
				break;
			case 10:
				page = 586050;
				break;
			case 11:
				page = 586055;
				break;
			case 12:
				page = 586060;
				break;
			case 13:
				page = 586065;
				break;
			case 14:
				page = 586070;
				break;
			case 15:
				page = 586075;
				break;
			case 16:
				page = 586080;
				break;
			case 17:
				page = 586085;
				break;
			case 18:
				page = 586090;
				break;
			case 19:
				page = 586095;
				break;
			case 20:
				page = 586100;
				break;
			case 21:
				page = 586105;
				break;
			case 22:
				// Offset 22, start year 2017, maps to 586110. That is the page UpdatePage23 fills
				// and the highest page number this switch produces.
				page = 586110;
				break;
			default: break;
		}
		// The root tab holds one tab per year. The sub tab's Tag is read only in the focus test
		// below, to tell whether the current position lies before the start page.
		TabItem newTab = WinSkattMain.Instance.GetRootTabItem();
		TabItem subTab = WinSkattMain.Instance.GetSubTabItem();
		// The root tab's content must be a TabControl; otherwise the as cast yields null and the
		// foreach below throws NullReferenceException.
		TabControl tabControl = newTab.Content as TabControl;

		// Counts only the tabs that stay visible, so the first visible tab gets index 0 and each
		// later one is labelled one year further on.
		int index = 0;

		foreach (TabItem tabItem in tabControl.Items)
		  {
				// Each tab's Tag must hold a page number as text, since long.Parse throws
				// FormatException otherwise. Tabs before the start page are collapsed rather than
				// removed, so a later call with an earlier year can show them again.
				if (long.Parse(tabItem.Tag.ToString())<page)
				{
					tabItem.Visibility = Visibility.Collapsed;
				}
				else
				{
					// Shows tabs that an earlier call collapsed. For example, a previous start
					// year 2005 hid pages up to 586045; choosing 2000 now makes 586025 and later
					// tabs visible again.
					if (tabItem.Visibility == Visibility.Collapsed)
						tabItem.Visibility = Visibility.Visible;
					// The start page's tab takes focus in two cases. Either the current sub tab's
					// Tag is below the start page, so the user sits on a page that has just been
					// hidden, or jumpToPage is set after a new year was picked. In all other cases
					// focus stays where it is.
					if (((long.Parse(tabItem.Tag.ToString()) == page) && (long.Parse(subTab.Tag.ToString()) <page)) || ((jumpToPage) && (long.Parse(tabItem.Tag.ToString()) == page)))
						tabItem.Focus();
					// Spaces are removed from the year only in the first header. For example,
					// start year 2000 gives headers Tax. 2000, 2001, 2002 and so on across the
					// visible tabs, each built by adding index to the numeric year.
					if (index==0)
						tabItem.Header = "Tax. " + startYear.Replace(" ","");
					else
						tabItem.Header = FormatString.LongToString(FormatString.StringToLong(startYear) + index);
					// Incremented only in the visible branch, so collapsed tabs never shift the
					// year numbering.
					index ++;
				}
		  }

	}
	/***********************************************************
	*	Select start year
	************************************************************/
	public override void GetValueFromForm(Int64 index)
	{
		// Asks for a new start year through the StartAr dialog. A cancelled dialog leaves both the
		// flag and the form as they were.
		WinSkattDialogs.StartAr.Open();
		if (!WinSkattDialogs.StartAr.Cancel)
		{
			// Set before the form is prepared again, so a later SetStartYear call moves focus to
			// the newly chosen start page.
			this.jumpToPage = true;
			// Re-runs this class's PreProcessForm, which passes straight to the base worksheet.
			this.PreProcessForm();
		}
	}

	/***********************************************************
	*	Sum all pages
	************************************************************/
	public override void SumAll()
	{
		// Pages must be updated in ascending order. When page N+1 has its 925 box set, it copies
		// check boxes, amounts and the final result from page N. Calling them out of order would
		// copy page N's values from before it was recomputed.
		this.UpdatePage1();
		this.UpdatePage2();
		this.UpdatePage3();
		this.UpdatePage4();
		this.UpdatePage5();
		this.UpdatePage6();
		this.UpdatePage7();
		this.UpdatePage8();
		this.UpdatePage9();
		this.UpdatePage10();
		this.UpdatePage11();
		this.UpdatePage12();
		this.UpdatePage13();
		this.UpdatePage14();
		this.UpdatePage15();
		this.UpdatePage16();
		this.UpdatePage17();
		this.UpdatePage18();
		this.UpdatePage19();
		this.UpdatePage20();
		this.UpdatePage21();
		this.UpdatePage22();
		// UpdatePage23 runs last; no method in this class reads its results back.
		this.UpdatePage23();
	}
	
	/// <summary>
	/// Computes the first page, 586000. Unlike later pages it has no carry-over box and no split of
	/// the tax into 034 and 035. Its result 033 is what page 2 copies into 586005025 when page 2's
	/// 925 box is set.
	/// </summary>
	public void UpdatePage1()
	{
		// Scales amounts to the accounting period; it stays 1 unless box 004 is set.
		double periodConversion;

		// 052 holds the PosValue of 050 minus 051. It is one of the two candidates compared into
		// 012 below.
		this.SetField(586000052,CTMath.PosValue(this.GetField(586000050) - this.GetField(586000051)));

		// At most one percentage is chosen: 045 wins over 046, 046 over 047 and 047 over 048. If
		// none of the four boxes is set, 054 is not written and keeps whatever it held before.
		if (this.IsXSet(586000045))
			this.SetField(586000054,54);
		else if (this.IsXSet(586000046))
			this.SetField(586000054,48);
		else if (this.IsXSet(586000047))
			this.SetField(586000054,64);
		else if (this.IsXSet(586000048))
			this.SetField(586000054,39);
		// 055 is 053 times the percentage in 054. For example, 053 = 1000 with box 046 set gives
		// 054 = 48 and 055 = 1000 × 48 / 100 = 480.
		this.SetField(586000055,this.GetField(586000053) * (this.GetField(586000054) / 100));
		// 059 adds 056 to 055 and subtracts 057 and 058. For example, 480 + 100 − 50 − 30 = 500.
		this.SetField(586000059,(this.GetField(586000055) + this.GetField(586000056) - this.GetField(586000057) - this.GetField(586000058)));
	
		// 012 takes the MaxValue of 052 and 059. It must be set before 023, because 012 lies
		// inside the 010 to 014 range that the next sum reads.
		this.SetField(586000012,CTMath.MaxValue(this.GetField(586000052),this.GetField(586000059)));
	
		// 023 takes GetLoopValues over fields 010 to 014, minus GetLoopValues over 015 to 020,
		// plus 021 and minus 022, all for the current multNo instance.
		this.SetField(586000023,(
					this.GetLoopValues(586000010,586000014,1,this.GetMultNo()) -
					this.GetLoopValues(586000015,586000020,1,this.GetMultNo()) +
					this.GetField(586000021) -
					this.GetField(586000022)));

		// 030 mirrors 023, so the rate step below works from a single field.
		this.SetField(586000030,this.GetField(586000023));

		periodConversion = 1;
		// GetAccountYearLength is given the X field 005 only when box 004 is set.
		if (this.IsXSet(586000004)) 
			periodConversion =Date.GetAccountYearLength(this.GetXField(586000005));
		// The 50000 limit is tested on the period-scaled amount, and 031 is computed from the same
		// scaled amount. For example, 030 = 100000 with periodConversion 1 gives 031 = 100000 ×
		// 0.1056 = 10560, while 030 = 40000 gives 0.
		if ((this.GetField(586000030)*periodConversion)>=50000)
			this.SetField(586000031,this.GetField(586000030)*periodConversion*(0.1056));
		else
			this.SetField(586000031,0);
		
		// 033 is 031 less 032. Page 2 copies this value as its 025 when its carry-over box is set.
		this.SetField(586000033,(
					this.GetField(586000031) -
					this.GetField(586000032)));

	}

	/// <summary>
	/// Computes page 586005 from its own fields, optionally seeded from page 1. Compared with page
	/// 1, it adds a second band for negative amounts and splits the final tax by sign into 034 and
	/// 035.
	/// </summary>
	public void UpdatePage2()
	{
		double periodConversion;

		// 001 is filled from the basic info name on every run, replacing any value held on this
		// page.
		this.SetField(586005001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Box 925 turns on carry-over from page 1. The four check boxes are cleared, the first one
		// set on page 1 is marked, and amounts 050, 053 and 057 are copied over.
		if (this.IsXSet(586005925))
		{
			// Clearing all four first means a box left from before cannot stay set next to the
			// copied one. If page 1 has none set, all four end up empty.
			this.SetField(586005045,"");
			this.SetField(586005046,"");
			this.SetField(586005047,"");
			this.SetField(586005048,"");
			if (this.IsXSet(586000045))
				this.SetField(586005045,"X");
			else if (this.IsXSet(586000046))
				this.SetField(586005046,"X");
			else if (this.IsXSet(586000047))
				this.SetField(586005047,"X");
			else if (this.IsXSet(586000048))
				this.SetField(586005048,"X");
			// Only 050, 053 and 057 are carried; 051, 056 and 058 keep this page's own values.
			this.SetField(586005050,this.GetField(586000050));
			this.SetField(586005053,this.GetField(586000053));
			this.SetField(586005057,this.GetField(586000057));
		}
		
		// 052 and the percentage chain below repeat page 1's steps on the 586005 fields, so a
		// carried 050, 053 or 057 feeds straight into them.
		this.SetField(586005052,CTMath.PosValue(this.GetField(586005050) - this.GetField(586005051)));

		if (this.IsXSet(586005045))
			this.SetField(586005054,54);
		else if (this.IsXSet(586005046))
			this.SetField(586005054,48);
		else if (this.IsXSet(586005047))
			this.SetField(586005054,64);
		else if (this.IsXSet(586005048))
			this.SetField(586005054,39);
		this.SetField(586005055,this.GetField(586005053) * (this.GetField(586005054) / 100));
		this.SetField(586005059,(this.GetField(586005055) + this.GetField(586005056) - this.GetField(586005057) - this.GetField(586005058)));
	
		this.SetField(586005012,CTMath.MaxValue(this.GetField(586005052),this.GetField(586005059)));
		// Carry-over also brings page 1's result 033 in as 025. Without box 925, 025 keeps
		// whatever was entered on this page.
		if (this.IsXSet(586005925))
		{
			this.SetField(586005025,this.GetField(586000033));
		}
		// 026 extends page 1's sum. After 021 and 022 it also subtracts 023, adds 024 and adds the
		// carried or entered 025.
		this.SetField(586005026,(
					this.GetLoopValues(586005010,586005014,1,this.GetMultNo()) -
					this.GetLoopValues(586005015,586005020,1,this.GetMultNo()) +
					this.GetField(586005021) -
					this.GetField(586005022) -
					this.GetField(586005023) +
					this.GetField(586005024) +
					this.GetField(586005025)));

		// 030 mirrors 026 for the two band tests.
		this.SetField(586005030,this.GetField(586005026));

		// Box 004 and X field 005 control periodConversion here, as on page 1.
		if (this.IsXSet(586005004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586005005));
		if ((this.GetField(586005030)*periodConversion)>=50000)
			this.SetField(586005031, this.GetField(586005030)*(0.1386));
		else
			this.SetField(586005031,0);
		// A second band covers negative amounts. When the scaled amount is −50000 or lower, 032
		// gets the AbsNegValue of 030 × 0.1186; for example, 030 = −60000 with periodConversion 1
		// passes −7116. Amounts strictly between the two limits leave both 031 and 032 at 0.
		if ((this.GetField(586005030)*periodConversion)<=-50000)
			this.SetField(586005032, CTMath.AbsNegValue(this.GetField(586005030)*(0.1186)));
		else
			this.SetField(586005032,0);

		// 033 repeats 025, so the previous page's result enters the tax total.
		this.SetField(586005033,this.GetField(586005025));

		// Each term is cast to Int64 before adding, and the cast truncates toward zero. For
		// example, 031 = 100.6, 032 = 0 and 033 = 50.6 give 100 + 0 + 50 = 150.
		Int64 tax = (
					(Int64)this.GetField(586005031) -
					(Int64)this.GetField(586005032) +
					(Int64)this.GetField(586005033));

		// The signed tax is split across two fields: 034 gets its PosValue and 035 its
		// AbsNegValue.
		this.SetField(586005034,CTMath.PosValue(tax));
		this.SetField(586005035,CTMath.AbsNegValue(tax));

		// 037 is 034 less 036. Page 3 copies it into its own 025 when page 3's 925 box is set.
		this.SetField(586005037,(
					this.GetField(586005034) -
					this.GetField(586005036)));
	}
	/// <summary>
	/// Computes page 586010 with the same steps as page 2, but seeded from page 2's fields and
	/// using its own pair of rates.
	/// </summary>
	public void UpdatePage3()
	{
		double periodConversion;
			

		this.SetField(586010001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// The carry-over source is page 2: its boxes 586005045 to 586005048 and its amounts 050,
		// 053 and 057.
		if (this.IsXSet(586010925))
		{
			this.SetField(586010045,"");
			this.SetField(586010046,"");
			this.SetField(586010047,"");
			this.SetField(586010048,"");
			// The else-if chain marks at most one box here even if page 2 has several set; the
			// lowest-numbered set box wins.
			if (this.IsXSet(586005045))
				this.SetField(586010045,"X");
			else if (this.IsXSet(586005046))
				this.SetField(586010046,"X");
			else if (this.IsXSet(586005047))
				this.SetField(586010047,"X");
			else if (this.IsXSet(586005048))
				this.SetField(586010048,"X");
			this.SetField(586010050,this.GetField(586005050));
			this.SetField(586010053,this.GetField(586005053));
			this.SetField(586010057,this.GetField(586005057));
		}
		
		this.SetField(586010052,CTMath.PosValue(this.GetField(586010050) - this.GetField(586010051)));

		if (this.IsXSet(586010045))
			this.SetField(586010054,54);
		else if (this.IsXSet(586010046))
			this.SetField(586010054,48);
		else if (this.IsXSet(586010047))
			this.SetField(586010054,64);
		else if (this.IsXSet(586010048))
			this.SetField(586010054,39);
		// Worked example with box 045 carried: 053 = 2000 gives 054 = 54 and 055 = 2000 × 54 / 100
		// = 1080.
		this.SetField(586010055,this.GetField(586010053) * (this.GetField(586010054) / 100));
		this.SetField(586010059,(this.GetField(586010055) + this.GetField(586010056) - this.GetField(586010057) - this.GetField(586010058)));
	
		this.SetField(586010012,CTMath.MaxValue(this.GetField(586010052),this.GetField(586010059)));
		if (this.IsXSet(586010925))
		{
			// 025 receives page 2's 037 when box 925 is set.
			this.SetField(586010025,this.GetField(586005037));
		}
		this.SetField(586010026,(
					this.GetLoopValues(586010010,586010014,1,this.GetMultNo()) -
					this.GetLoopValues(586010015,586010020,1,this.GetMultNo()) +
					this.GetField(586010021) -
					this.GetField(586010022) -
					this.GetField(586010023) +
					this.GetField(586010024) +
					this.GetField(586010025)));

		this.SetField(586010030,this.GetField(586010026));

		if (this.IsXSet(586010004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586010005));
		// Here both the test and the product use the scaled amount. For example, 030 = 80000 with
		// periodConversion 0.5 scales to 40000, which is under the limit, so 031 = 0. With
		// periodConversion 1 it gives 80000 × 0.1188 = 9504.
		if ((this.GetField(586010030)*periodConversion)>=50000)
			this.SetField(586010031, this.GetField(586010030)*periodConversion*(0.1188));
		else
			this.SetField(586010031,0);
		// Negative amounts of −50000 or lower after scaling use rate 0.0988. For example, −70000 ×
		// 1 × 0.0988 = −6916 is passed to AbsNegValue.
		if ((this.GetField(586010030)*periodConversion)<=-50000)
			this.SetField(586010032, CTMath.AbsNegValue(this.GetField(586010030)*periodConversion*(0.0988)));
		else
			this.SetField(586010032,0);

		this.SetField(586010033,this.GetField(586010025));

		// Truncates term by term, as on page 2, before the sign split.
		Int64 tax = (
					(Int64)this.GetField(586010031) -
					(Int64)this.GetField(586010032) +
					(Int64)this.GetField(586010033));

		this.SetField(586010034,CTMath.PosValue(tax));
		this.SetField(586010035,CTMath.AbsNegValue(tax));

		// 037 is page 3's result, which page 4's carry-over reads.
		this.SetField(586010037,(
					this.GetField(586010034) -
					this.GetField(586010036)));

	}
	/// <summary>
	/// Computes page 586015. From this page on, the taxable amount is built in a local variable and
	/// stored by sign in 026 or 027 before the rate tests.
	/// </summary>
	public void UpdatePage4()
	{
		double periodConversion;
			

		this.SetField(586015001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 3: boxes 586010045 to 586010048 and amounts 050, 053 and 057.
		if (this.IsXSet(586015925))
		{
			this.SetField(586015045,"");
			this.SetField(586015046,"");
			this.SetField(586015047,"");
			this.SetField(586015048,"");
			if (this.IsXSet(586010045))
				this.SetField(586015045,"X");
			else if (this.IsXSet(586010046))
				this.SetField(586015046,"X");
			else if (this.IsXSet(586010047))
				this.SetField(586015047,"X");
			else if (this.IsXSet(586010048))
				this.SetField(586015048,"X");
			this.SetField(586015050,this.GetField(586010050));
			this.SetField(586015053,this.GetField(586010053));
			this.SetField(586015057,this.GetField(586010057));
		}
		
		this.SetField(586015052,CTMath.PosValue(this.GetField(586015050) - this.GetField(586015051)));

		if (this.IsXSet(586015045))
			this.SetField(586015054,54);
		else if (this.IsXSet(586015046))
			this.SetField(586015054,48);
		else if (this.IsXSet(586015047))
			this.SetField(586015054,64);
		else if (this.IsXSet(586015048))
			this.SetField(586015054,39);
		this.SetField(586015055,this.GetField(586015053) * (this.GetField(586015054) / 100));
		this.SetField(586015059,(this.GetField(586015055) + this.GetField(586015056) - this.GetField(586015057) - this.GetField(586015058)));
	
		this.SetField(586015012,CTMath.MaxValue(this.GetField(586015052),this.GetField(586015059)));
		if (this.IsXSet(586015925))
		{
			// 025 becomes page 3's result 037 when box 925 is set.
			this.SetField(586015025,this.GetField(586010037));
		}
		// Compared with page 3's 026, the second loop ends at 019 and the single fields shift down
		// by one: 020 is added, 021 and 022 are subtracted, and 023, 024 and 025 are added. The
		// Int64 cast truncates the whole sum toward zero.
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586015010,586015014,1,this.GetMultNo()) -
					this.GetLoopValues(586015015,586015019,1,this.GetMultNo()) +
					this.GetField(586015020) -
					this.GetField(586015021) -
					this.GetField(586015022) +
					this.GetField(586015023) +
					this.GetField(586015024) +
					this.GetField(586015025));
		// Zero counts as non-negative: a sum of 0 is written to 026 and 027 is emptied.
		if (taxableIncome>=0)
		{
			this.SetField(586015026,taxableIncome);
			this.EmptyOneField(586015027,this.GetMultNo());
		}
		else
		{
			// For example, a sum of −20000 is stored in 027 and 026 is emptied, so only one field
			// of the pair holds the amount.
			this.SetField(586015027,taxableIncome);
			this.EmptyOneField(586015026,this.GetMultNo());
		}
		// 030 adds the pair back together into the signed total that the rate tests use.
		this.SetField(586015030,this.GetField(586015026) + this.GetField(586015027));

		if (this.IsXSet(586015004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586015005));
		// For example, 030 = 150000 with periodConversion 1 gives 031 = 150000 × 0.1002 = 15030.
		if ((this.GetField(586015030)*periodConversion)>=50000)
			this.SetField(586015031, this.GetField(586015030)*periodConversion*(0.1002));
		else
			this.SetField(586015031,0);
		if ((this.GetField(586015030)*periodConversion)<=-50000)
			this.SetField(586015032, CTMath.AbsNegValue(this.GetField(586015030)*periodConversion*(0.0802)));
		else
			this.SetField(586015032,0);

		this.SetField(586015033,this.GetField(586015025));

		// Same per-term truncation as pages 2 and 3.
		Int64 tax = (
					(Int64)this.GetField(586015031) -
					(Int64)this.GetField(586015032) +
					(Int64)this.GetField(586015033));

		this.SetField(586015034,CTMath.PosValue(tax));
		this.SetField(586015035,CTMath.AbsNegValue(tax));

		// 037 is page 4's result, read by page 5 as its 025.
		this.SetField(586015037,(
					this.GetField(586015034) -
					this.GetField(586015036)));

	}
	/// <summary>
	/// Computes page 586020 like page 4, but keeps the recombined amount in a local variable
	/// instead of writing it to 030.
	/// </summary>
	public void UpdatePage5()
	{
		double periodConversion;
			

		this.SetField(586020001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		if (this.IsXSet(586020925))
		{
			this.SetField(586020045,"");
			this.SetField(586020046,"");
			this.SetField(586020047,"");
			this.SetField(586020048,"");
			if (this.IsXSet(586015045))
				this.SetField(586020045,"X");
			else if (this.IsXSet(586015046))
				this.SetField(586020046,"X");
			else if (this.IsXSet(586015047))
				this.SetField(586020047,"X");
			else if (this.IsXSet(586015048))
				this.SetField(586020048,"X");
			this.SetField(586020050,this.GetField(586015050));
			this.SetField(586020053,this.GetField(586015053));
			this.SetField(586020057,this.GetField(586015057));
		}
		
		this.SetField(586020052,CTMath.PosValue(this.GetField(586020050) - this.GetField(586020051)));

		if (this.IsXSet(586020045))
			this.SetField(586020054,54);
		else if (this.IsXSet(586020046))
			this.SetField(586020054,48);
		else if (this.IsXSet(586020047))
			this.SetField(586020054,64);
		else if (this.IsXSet(586020048))
			this.SetField(586020054,39);
		this.SetField(586020055,this.GetField(586020053) * (this.GetField(586020054) / 100));
		this.SetField(586020059,(this.GetField(586020055) + this.GetField(586020056) - this.GetField(586020057) - this.GetField(586020058)));
	
		this.SetField(586020012,CTMath.MaxValue(this.GetField(586020052),this.GetField(586020059)));
		if (this.IsXSet(586020925))
		{
			// 025 becomes page 4's 037 under carry-over.
			this.SetField(586020025,this.GetField(586015037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586020010,586020014,1,this.GetMultNo()) -
					this.GetLoopValues(586020015,586020019,1,this.GetMultNo()) +
					this.GetField(586020020) -
					this.GetField(586020021) -
					this.GetField(586020022) +
					this.GetField(586020023) +
					this.GetField(586020024) +
					this.GetField(586020025));
		if (taxableIncome>=0)
		{
			this.SetField(586020026,taxableIncome);
			this.EmptyOneField(586020027,this.GetMultNo());
		}
		else
		{
			this.SetField(586020027,taxableIncome);
			this.EmptyOneField(586020026,this.GetMultNo());
		}
		// taxableIncomeEntered reads 026 and 027 back after they were written above, so it follows
		// the stored fields rather than the local taxableIncome.
		Int64 taxableIncomeEntered = (Int64)this.GetField(586020026) + (Int64)this.GetField(586020027);

		if (this.IsXSet(586020004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586020005));
		// For example, taxableIncomeEntered 200000 with periodConversion 1 gives 031 = 200000 ×
		// 0.1117 = 22340.
		if ((taxableIncomeEntered*periodConversion)>=50000)
			this.SetField(586020031, taxableIncomeEntered*periodConversion*(0.1117));
		else
			this.SetField(586020031,0);
		// Negative band: −80000 × 1 × 0.0717 = −5736 is passed to AbsNegValue for 032.
		if ((taxableIncomeEntered*periodConversion)<=-50000)
			this.SetField(586020032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0717)));
		else
			this.SetField(586020032,0);

		this.SetField(586020033,this.GetField(586020025));

		Int64 tax = (
					(Int64)this.GetField(586020031) -
					(Int64)this.GetField(586020032) +
					(Int64)this.GetField(586020033));

		this.SetField(586020034,CTMath.PosValue(tax));
		this.SetField(586020035,CTMath.AbsNegValue(tax));

		// 037 feeds page 6's carry-over.
		this.SetField(586020037,(
					this.GetField(586020034) -
					this.GetField(586020036)));

	}
	/// <summary>
	/// Computes page 586025 from page 5's results. From this page on, the tax is cast once after
	/// summing rather than term by term.
	/// </summary>
	public void UpdatePage6()
	{
		double periodConversion;
			

		this.SetField(586025001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		if (this.IsXSet(586025925))
		{
			this.SetField(586025045,"");
			this.SetField(586025046,"");
			this.SetField(586025047,"");
			this.SetField(586025048,"");
			if (this.IsXSet(586020045))
				this.SetField(586025045,"X");
			else if (this.IsXSet(586020046))
				this.SetField(586025046,"X");
			else if (this.IsXSet(586020047))
				this.SetField(586025047,"X");
			else if (this.IsXSet(586020048))
				this.SetField(586025048,"X");
			this.SetField(586025050,this.GetField(586020050));
			this.SetField(586025053,this.GetField(586020053));
			this.SetField(586025057,this.GetField(586020057));
		}
		
		this.SetField(586025052,CTMath.PosValue(this.GetField(586025050) - this.GetField(586025051)));

		if (this.IsXSet(586025045))
			this.SetField(586025054,54);
		else if (this.IsXSet(586025046))
			this.SetField(586025054,48);
		else if (this.IsXSet(586025047))
			this.SetField(586025054,64);
		else if (this.IsXSet(586025048))
			this.SetField(586025054,39);
		this.SetField(586025055,this.GetField(586025053) * (this.GetField(586025054) / 100));
		this.SetField(586025059,(this.GetField(586025055) + this.GetField(586025056) - this.GetField(586025057) - this.GetField(586025058)));
	
		this.SetField(586025012,CTMath.MaxValue(this.GetField(586025052),this.GetField(586025059)));
		if (this.IsXSet(586025925))
		{
			// 025 is page 5's 037 when box 925 is set.
			this.SetField(586025025,this.GetField(586020037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586025010,586025014,1,this.GetMultNo()) -
					this.GetLoopValues(586025015,586025019,1,this.GetMultNo()) +
					this.GetField(586025020) -
					this.GetField(586025021) -
					this.GetField(586025022) +
					this.GetField(586025023) +
					this.GetField(586025024) +
					this.GetField(586025025));
		if (taxableIncome>=0)
		{
			this.SetField(586025026,taxableIncome);
			this.EmptyOneField(586025027,this.GetMultNo());
		}
		else
		{
			this.SetField(586025027,taxableIncome);
			this.EmptyOneField(586025026,this.GetMultNo());
		}
		// Each of the two fields is cast to Int64 before they are added.
		Int64 taxableIncomeEntered = (Int64)this.GetField(586025026) + (Int64)this.GetField(586025027);

		if (this.IsXSet(586025004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586025005));
		// For example, 100000 × 1 × 0.0938 = 9380 goes into 031.
		if ((taxableIncomeEntered*periodConversion)>=50000)
			this.SetField(586025031, taxableIncomeEntered*periodConversion*(0.0938));
		else
			this.SetField(586025031,0);
		if ((taxableIncomeEntered*periodConversion)<=-50000)
			this.SetField(586025032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0538)));
		else
			this.SetField(586025032,0);

		this.SetField(586025033,this.GetField(586025025));

		// The whole sum is truncated once. With the earlier values 100.6, 0 and 50.6, the total
		// 151.2 becomes 151, one more than term-by-term truncation gives.
		Int64 tax = (Int64)(
					this.GetField(586025031) -
					this.GetField(586025032) +
					this.GetField(586025033));

		this.SetField(586025034,CTMath.PosValue(tax));
		this.SetField(586025035,CTMath.AbsNegValue(tax));

		// 037 feeds page 7's 025.
		this.SetField(586025037,(
					this.GetField(586025034) -
					this.GetField(586025036)));

	}
	/// <summary>
	/// Computes page 586030, seeded from page 6 when box 925 is set.
	/// </summary>
	public void UpdatePage7()
	{
		double periodConversion;
			

		this.SetField(586030001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		if (this.IsXSet(586030925))
		{
			this.SetField(586030045,"");
			this.SetField(586030046,"");
			this.SetField(586030047,"");
			this.SetField(586030048,"");
			if (this.IsXSet(586025045))
				this.SetField(586030045,"X");
			else if (this.IsXSet(586025046))
				this.SetField(586030046,"X");
			else if (this.IsXSet(586025047))
				this.SetField(586030047,"X");
			else if (this.IsXSet(586025048))
				this.SetField(586030048,"X");
			this.SetField(586030050,this.GetField(586025050));
			this.SetField(586030053,this.GetField(586025053));
			this.SetField(586030057,this.GetField(586025057));
		}
		
		this.SetField(586030052,CTMath.PosValue(this.GetField(586030050) - this.GetField(586030051)));

		if (this.IsXSet(586030045))
			this.SetField(586030054,54);
		else if (this.IsXSet(586030046))
			this.SetField(586030054,48);
		else if (this.IsXSet(586030047))
			this.SetField(586030054,64);
		else if (this.IsXSet(586030048))
			this.SetField(586030054,39);
		this.SetField(586030055,this.GetField(586030053) * (this.GetField(586030054) / 100));
		this.SetField(586030059,(this.GetField(586030055) + this.GetField(586030056) - this.GetField(586030057) - this.GetField(586030058)));
	
		this.SetField(586030012,CTMath.MaxValue(this.GetField(586030052),this.GetField(586030059)));
		if (this.IsXSet(586030925))
		{
			// 025 receives page 6's result 037.
			this.SetField(586030025,this.GetField(586025037));
		}
		// The second GetLoopValues still covers 015 to 019 here; from page 8 on, that part becomes
		// an explicit SumFields list.
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586030010,586030014,1,this.GetMultNo()) -
					this.GetLoopValues(586030015,586030019,1,this.GetMultNo()) +
					this.GetField(586030020) -
					this.GetField(586030021) -
					this.GetField(586030022) +
					this.GetField(586030023) +
					this.GetField(586030024) +
					this.GetField(586030025));
		if (taxableIncome>=0)
		{
			this.SetField(586030026,taxableIncome);
			this.EmptyOneField(586030027,this.GetMultNo());
		}
		else
		{
			this.SetField(586030027,taxableIncome);
			this.EmptyOneField(586030026,this.GetMultNo());
		}
		// On this page the two fields are added first and the sum is cast once, unlike the
		// per-field casts on page 5 and on pages 8 onward.
		Int64 taxableIncomeEntered = (Int64)(this.GetField(586030026) + this.GetField(586030027));

		if (this.IsXSet(586030004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586030005));
		// With taxableIncomeEntered 100000 and periodConversion 1, 031 becomes 100000 × 0.1057 =
		// 10570.
		if (taxableIncomeEntered>=50000)
			this.SetField(586030031, taxableIncomeEntered*periodConversion*(0.1057));
		else
			this.SetField(586030031,0);
		// Negative rate 0.0657: −60000 × 1 × 0.0657 = −3942 is passed to AbsNegValue.
		if (taxableIncomeEntered<=-50000)
			this.SetField(586030032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0657)));
		else
			this.SetField(586030032,0);

		this.SetField(586030033,this.GetField(586030025));

		Int64 tax = (Int64)(
					this.GetField(586030031) -
					this.GetField(586030032) +
					this.GetField(586030033));

		this.SetField(586030034,CTMath.PosValue(tax));
		this.SetField(586030035,CTMath.AbsNegValue(tax));

		// 037 is page 7's result, read by page 8's carry-over.
		this.SetField(586030037,(
					this.GetField(586030034) -
					this.GetField(586030036)));

	}
	/// <summary>
	/// Computes page 586035. It is the first page that subtracts SumFields over a fixed list of
	/// fields instead of a second GetLoopValues range.
	/// </summary>
	public void UpdatePage8()
	{
		double periodConversion;
			

		this.SetField(586035001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		if (this.IsXSet(586035925))
		{
			this.SetField(586035045,"");
			this.SetField(586035046,"");
			this.SetField(586035047,"");
			this.SetField(586035048,"");
			if (this.IsXSet(586030045))
				this.SetField(586035045,"X");
			else if (this.IsXSet(586030046))
				this.SetField(586035046,"X");
			else if (this.IsXSet(586030047))
				this.SetField(586035047,"X");
			else if (this.IsXSet(586030048))
				this.SetField(586035048,"X");
			this.SetField(586035050,this.GetField(586030050));
			this.SetField(586035053,this.GetField(586030053));
			this.SetField(586035057,this.GetField(586030057));
		}
		
		this.SetField(586035052,CTMath.PosValue(this.GetField(586035050) - this.GetField(586035051)));

		if (this.IsXSet(586035045))
			this.SetField(586035054,54);
		else if (this.IsXSet(586035046))
			this.SetField(586035054,48);
		else if (this.IsXSet(586035047))
			this.SetField(586035054,64);
		else if (this.IsXSet(586035048))
			this.SetField(586035054,39);
		this.SetField(586035055,this.GetField(586035053) * (this.GetField(586035054) / 100));
		this.SetField(586035059,(this.GetField(586035055) + this.GetField(586035056) - this.GetField(586035057) - this.GetField(586035058)));
	
		this.SetField(586035012,CTMath.MaxValue(this.GetField(586035052),this.GetField(586035059)));
		if (this.IsXSet(586035925))
		{
			// 025 is page 7's 037 when box 925 is set.
			this.SetField(586035025,this.GetField(586030037));
		}
		// SumFields takes the four listed fields 015, 016, 017 and 019; 018 is not among them.
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586035010,586035014,1,this.GetMultNo()) -
					this.SumFields(586035015,586035016,586035017,586035019) +
					this.GetField(586035020) -
					this.GetField(586035021) -
					this.GetField(586035022) +
					this.GetField(586035023) +
					this.GetField(586035024) +
					this.GetField(586035025));
		if (taxableIncome>=0)
		{
			this.SetField(586035026,taxableIncome);
			this.EmptyOneField(586035027,this.GetMultNo());
		}
		else
		{
			this.SetField(586035027,taxableIncome);
			this.EmptyOneField(586035026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586035026) + (Int64)this.GetField(586035027);

		if (this.IsXSet(586035004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586035005));
		// For example, 120000 × 1 × 0.1006 = 12072 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586035031, taxableIncomeEntered*periodConversion*(0.1006));
		else
			this.SetField(586035031,0);
		if (taxableIncomeEntered<=-50000)
			this.SetField(586035032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0606)));
		else
			this.SetField(586035032,0);

		this.SetField(586035033,this.GetField(586035025));

		Int64 tax = (Int64)(
					this.GetField(586035031) -
					this.GetField(586035032) +
					this.GetField(586035033));

		this.SetField(586035034,CTMath.PosValue(tax));
		this.SetField(586035035,CTMath.AbsNegValue(tax));

		// 037 feeds page 9's 025.
		this.SetField(586035037,(
					this.GetField(586035034) -
					this.GetField(586035036)));

	}
	/// <summary>
	/// Computes page 586040 with the same steps as page 8, seeded from page 8, using rates 0.0994
	/// and 0.0594.
	/// </summary>
	public void UpdatePage9()
	{
		double periodConversion;
			

		this.SetField(586040001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		if (this.IsXSet(586040925))
		{
			this.SetField(586040045,"");
			this.SetField(586040046,"");
			this.SetField(586040047,"");
			this.SetField(586040048,"");
			if (this.IsXSet(586035045))
				this.SetField(586040045,"X");
			else if (this.IsXSet(586035046))
				this.SetField(586040046,"X");
			else if (this.IsXSet(586035047))
				this.SetField(586040047,"X");
			else if (this.IsXSet(586035048))
				this.SetField(586040048,"X");
			this.SetField(586040050,this.GetField(586035050));
			this.SetField(586040053,this.GetField(586035053));
			this.SetField(586040057,this.GetField(586035057));
		}
		
		this.SetField(586040052,CTMath.PosValue(this.GetField(586040050) - this.GetField(586040051)));

		if (this.IsXSet(586040045))
			this.SetField(586040054,54);
		else if (this.IsXSet(586040046))
			this.SetField(586040054,48);
		else if (this.IsXSet(586040047))
			this.SetField(586040054,64);
		else if (this.IsXSet(586040048))
			this.SetField(586040054,39);
		this.SetField(586040055,this.GetField(586040053) * (this.GetField(586040054) / 100));
		this.SetField(586040059,(this.GetField(586040055) + this.GetField(586040056) - this.GetField(586040057) - this.GetField(586040058)));
	
		this.SetField(586040012,CTMath.MaxValue(this.GetField(586040052),this.GetField(586040059)));
		if (this.IsXSet(586040925))
		{
			// 025 is page 8's 037.
			this.SetField(586040025,this.GetField(586035037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586040010,586040014,1,this.GetMultNo()) -
					this.SumFields(586040015,586040016,586040017,586040019) +
					this.GetField(586040020) -
					this.GetField(586040021) -
					this.GetField(586040022) +
					this.GetField(586040023) +
					this.GetField(586040024) +
					this.GetField(586040025));
		if (taxableIncome>=0)
		{
			this.SetField(586040026,taxableIncome);
			this.EmptyOneField(586040027,this.GetMultNo());
		}
		else
		{
			this.SetField(586040027,taxableIncome);
			this.EmptyOneField(586040026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586040026) + (Int64)this.GetField(586040027);

		if (this.IsXSet(586040004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586040005));
		// For example, 60000 × 1 × 0.0994 = 5964, while 49999 gives 0.
		if (taxableIncomeEntered>=50000)
			this.SetField(586040031, taxableIncomeEntered*periodConversion*(0.0994));
		else
			this.SetField(586040031,0);
		// Exactly −50000 falls inside the negative band: −50000 × 1 × 0.0594 = −2970.
		if (taxableIncomeEntered<=-50000)
			this.SetField(586040032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0594)));
		else
			this.SetField(586040032,0);

		this.SetField(586040033,this.GetField(586040025));

		Int64 tax = (Int64)(
					this.GetField(586040031) -
					this.GetField(586040032) +
					this.GetField(586040033));

		this.SetField(586040034,CTMath.PosValue(tax));
		this.SetField(586040035,CTMath.AbsNegValue(tax));

		this.SetField(586040037,(
					this.GetField(586040034) -
					this.GetField(586040036)));

	}
	/// <summary>
	/// Computes page 586045, seeded from page 9, with rates 0.0985 and 0.0585.
	/// </summary>
	public void UpdatePage10()
	{
		double periodConversion;


		this.SetField(586045001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 9: boxes 586040045 to 586040048 and amounts 050, 053 and 057.
		if (this.IsXSet(586045925))
		{
			this.SetField(586045045,"");
			this.SetField(586045046,"");
			this.SetField(586045047,"");
			this.SetField(586045048,"");
			if (this.IsXSet(586040045))
				this.SetField(586045045,"X");
			else if (this.IsXSet(586040046))
				this.SetField(586045046,"X");
			else if (this.IsXSet(586040047))
				this.SetField(586045047,"X");
			else if (this.IsXSet(586040048))
				this.SetField(586045048,"X");
			this.SetField(586045050,this.GetField(586040050));
			this.SetField(586045053,this.GetField(586040053));
			this.SetField(586045057,this.GetField(586040057));
		}
		
		this.SetField(586045052,CTMath.PosValue(this.GetField(586045050) - this.GetField(586045051)));

		if (this.IsXSet(586045045))
			this.SetField(586045054,54);
		else if (this.IsXSet(586045046))
			this.SetField(586045054,48);
		else if (this.IsXSet(586045047))
			this.SetField(586045054,64);
		else if (this.IsXSet(586045048))
			this.SetField(586045054,39);
		this.SetField(586045055,this.GetField(586045053) * (this.GetField(586045054) / 100));
		this.SetField(586045059,(this.GetField(586045055) + this.GetField(586045056) - this.GetField(586045057) - this.GetField(586045058)));
	
		this.SetField(586045012,CTMath.MaxValue(this.GetField(586045052),this.GetField(586045059)));
		if (this.IsXSet(586045925))
		{
			// 025 is page 9's result 037.
			this.SetField(586045025,this.GetField(586040037));
		}
		// The cast truncates toward zero: a sum of 1234.9 is stored as 1234 and −1234.9 as −1234.
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586045010,586045014,1,this.GetMultNo()) -
					this.SumFields(586045015,586045016,586045017,586045019) +
					this.GetField(586045020) -
					this.GetField(586045021) -
					this.GetField(586045022) +
					this.GetField(586045023) +
					this.GetField(586045024) +
					this.GetField(586045025));
		// A sum of exactly 0 lands in 026, and 027 is emptied for the current multNo.
		if (taxableIncome>=0)
		{
			this.SetField(586045026,taxableIncome);
			this.EmptyOneField(586045027,this.GetMultNo());
		}
		else
		{
			this.SetField(586045027,taxableIncome);
			this.EmptyOneField(586045026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586045026) + (Int64)this.GetField(586045027);

		if (this.IsXSet(586045004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586045005));
		// For example, 250000 × 1 × 0.0985 = 24625 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586045031, taxableIncomeEntered*periodConversion*(0.0985));
		else
			this.SetField(586045031,0);
		if (taxableIncomeEntered<=-50000)
			this.SetField(586045032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0585)));
		else
			this.SetField(586045032,0);

		this.SetField(586045033,this.GetField(586045025));

		Int64 tax = (Int64)(
					this.GetField(586045031) -
					this.GetField(586045032) +
					this.GetField(586045033));

		this.SetField(586045034,CTMath.PosValue(tax));
		this.SetField(586045035,CTMath.AbsNegValue(tax));

		// 037 is read by page 11's carry-over.
		this.SetField(586045037,(
					this.GetField(586045034) -
					this.GetField(586045036)));

	}
	/// <summary>
	/// Computes page 586050, seeded from page 10, with rates 0.0971 and 0.0571.
	/// </summary>
	public void UpdatePage11()
	{
		double periodConversion;

		this.SetField(586050001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 10's boxes and amounts.
		if (this.IsXSet(586050925))
		{
			this.SetField(586050045,"");
			this.SetField(586050046,"");
			this.SetField(586050047,"");
			this.SetField(586050048,"");
			if (this.IsXSet(586045045))
				this.SetField(586050045,"X");
			else if (this.IsXSet(586045046))
				this.SetField(586050046,"X");
			else if (this.IsXSet(586045047))
				this.SetField(586050047,"X");
			else if (this.IsXSet(586045048))
				this.SetField(586050048,"X");
			this.SetField(586050050,this.GetField(586045050));
			this.SetField(586050053,this.GetField(586045053));
			this.SetField(586050057,this.GetField(586045057));
		}
		
		this.SetField(586050052,CTMath.PosValue(this.GetField(586050050) - this.GetField(586050051)));

		if (this.IsXSet(586050045))
			this.SetField(586050054,54);
		else if (this.IsXSet(586050046))
			this.SetField(586050054,48);
		else if (this.IsXSet(586050047))
			this.SetField(586050054,64);
		else if (this.IsXSet(586050048))
			this.SetField(586050054,39);
		this.SetField(586050055,this.GetField(586050053) * (this.GetField(586050054) / 100));
		this.SetField(586050059,(this.GetField(586050055) + this.GetField(586050056) - this.GetField(586050057) - this.GetField(586050058)));
	
		this.SetField(586050012,CTMath.MaxValue(this.GetField(586050052),this.GetField(586050059)));
		if (this.IsXSet(586050925))
		{
			// 025 is page 10's 037.
			this.SetField(586050025,this.GetField(586045037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586050010,586050014,1,this.GetMultNo()) -
					this.SumFields(586050015,586050016,586050017,586050019) +
					this.GetField(586050020) -
					this.GetField(586050021) -
					this.GetField(586050022) +
					this.GetField(586050023) +
					this.GetField(586050024) +
					this.GetField(586050025));
		if (taxableIncome>=0)
		{
			this.SetField(586050026,taxableIncome);
			this.EmptyOneField(586050027,this.GetMultNo());
		}
		else
		{
			this.SetField(586050027,taxableIncome);
			this.EmptyOneField(586050026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586050026) + (Int64)this.GetField(586050027);

		if (this.IsXSet(586050004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586050005));
		// Exactly 50000 qualifies: 50000 × 1 × 0.0971 = 4855.
		if (taxableIncomeEntered>=50000)
			this.SetField(586050031, taxableIncomeEntered*periodConversion*(0.0971));
		else
			this.SetField(586050031,0);
		// Negative band: −90000 × 1 × 0.0571 = −5139 is passed to AbsNegValue.
		if (taxableIncomeEntered<=-50000)
			this.SetField(586050032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0571)));
		else
			this.SetField(586050032,0);

		this.SetField(586050033,this.GetField(586050025));

		Int64 tax = (Int64)(
					this.GetField(586050031) -
					this.GetField(586050032) +
					this.GetField(586050033));

		this.SetField(586050034,CTMath.PosValue(tax));
		this.SetField(586050035,CTMath.AbsNegValue(tax));

		// 037 feeds page 12.
		this.SetField(586050037,(
					this.GetField(586050034) -
					this.GetField(586050036)));

	}
	/// <summary>
	/// Computes page 586055, seeded from page 11, with rates 0.0895 and 0.0495.
	/// </summary>
	public void UpdatePage12()
	{
		double periodConversion;


		this.SetField(586055001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 11, enabled by box 586055925.
		if (this.IsXSet(586055925))
		{
			this.SetField(586055045,"");
			this.SetField(586055046,"");
			this.SetField(586055047,"");
			this.SetField(586055048,"");
			if (this.IsXSet(586050045))
				this.SetField(586055045,"X");
			else if (this.IsXSet(586050046))
				this.SetField(586055046,"X");
			else if (this.IsXSet(586050047))
				this.SetField(586055047,"X");
			else if (this.IsXSet(586050048))
				this.SetField(586055048,"X");
			this.SetField(586055050,this.GetField(586050050));
			this.SetField(586055053,this.GetField(586050053));
			this.SetField(586055057,this.GetField(586050057));
		}
		
		this.SetField(586055052,CTMath.PosValue(this.GetField(586055050) - this.GetField(586055051)));

		// For example, box 047 alone gives 054 = 64, so 053 = 500 yields 055 = 320.
		if (this.IsXSet(586055045))
			this.SetField(586055054,54);
		else if (this.IsXSet(586055046))
			this.SetField(586055054,48);
		else if (this.IsXSet(586055047))
			this.SetField(586055054,64);
		else if (this.IsXSet(586055048))
			this.SetField(586055054,39);
		this.SetField(586055055,this.GetField(586055053) * (this.GetField(586055054) / 100));
		this.SetField(586055059,(this.GetField(586055055) + this.GetField(586055056) - this.GetField(586055057) - this.GetField(586055058)));
	
		this.SetField(586055012,CTMath.MaxValue(this.GetField(586055052),this.GetField(586055059)));
		if (this.IsXSet(586055925))
		{
			// 025 is page 11's 037.
			this.SetField(586055025,this.GetField(586050037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586055010,586055014,1,this.GetMultNo()) -
					this.SumFields(586055015,586055016,586055017,586055019) +
					this.GetField(586055020) -
					this.GetField(586055021) -
					this.GetField(586055022) +
					this.GetField(586055023) +
					this.GetField(586055024) +
					this.GetField(586055025));
		if (taxableIncome>=0)
		{
			this.SetField(586055026,taxableIncome);
			this.EmptyOneField(586055027,this.GetMultNo());
		}
		else
		{
			this.SetField(586055027,taxableIncome);
			this.EmptyOneField(586055026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586055026) + (Int64)this.GetField(586055027);

		if (this.IsXSet(586055004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586055005));
		// For example, 80000 × 1 × 0.0895 = 7160 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586055031, taxableIncomeEntered*periodConversion*(0.0895));
		else
			this.SetField(586055031,0);
		if (taxableIncomeEntered<=-50000)
			this.SetField(586055032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0495)));
		else
			this.SetField(586055032,0);

		this.SetField(586055033,this.GetField(586055025));

		Int64 tax = (Int64)(
					this.GetField(586055031) -
					this.GetField(586055032) +
					this.GetField(586055033));

		this.SetField(586055034,CTMath.PosValue(tax));
		this.SetField(586055035,CTMath.AbsNegValue(tax));

		// 037 feeds page 13's carry-over.
		this.SetField(586055037,(
					this.GetField(586055034) -
					this.GetField(586055036)));

	}
	/// <summary>
	/// Computes page 586060, seeded from page 12, with rates 0.0826 and 0.0426.
	/// </summary>
	public void UpdatePage13()
	{
		double periodConversion;


		this.SetField(586060001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 12's boxes and amounts.
		if (this.IsXSet(586060925))
		{
			this.SetField(586060045,"");
			this.SetField(586060046,"");
			this.SetField(586060047,"");
			this.SetField(586060048,"");
			if (this.IsXSet(586055045))
				this.SetField(586060045,"X");
			else if (this.IsXSet(586055046))
				this.SetField(586060046,"X");
			else if (this.IsXSet(586055047))
				this.SetField(586060047,"X");
			else if (this.IsXSet(586055048))
				this.SetField(586060048,"X");
			this.SetField(586060050,this.GetField(586055050));
			this.SetField(586060053,this.GetField(586055053));
			this.SetField(586060057,this.GetField(586055057));
		}
		
		// For example, 050 = 3000 and 051 = 1000 pass 2000 to PosValue for 052.
		this.SetField(586060052,CTMath.PosValue(this.GetField(586060050) - this.GetField(586060051)));

		if (this.IsXSet(586060045))
			this.SetField(586060054,54);
		else if (this.IsXSet(586060046))
			this.SetField(586060054,48);
		else if (this.IsXSet(586060047))
			this.SetField(586060054,64);
		else if (this.IsXSet(586060048))
			this.SetField(586060054,39);
		this.SetField(586060055,this.GetField(586060053) * (this.GetField(586060054) / 100));
		this.SetField(586060059,(this.GetField(586060055) + this.GetField(586060056) - this.GetField(586060057) - this.GetField(586060058)));
	
		this.SetField(586060012,CTMath.MaxValue(this.GetField(586060052),this.GetField(586060059)));
		if (this.IsXSet(586060925))
		{
			// 025 is page 12's 037.
			this.SetField(586060025,this.GetField(586055037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586060010,586060014,1,this.GetMultNo()) -
					this.SumFields(586060015,586060016,586060017,586060019) +
					this.GetField(586060020) -
					this.GetField(586060021) -
					this.GetField(586060022) +
					this.GetField(586060023) +
					this.GetField(586060024) +
					this.GetField(586060025));
		if (taxableIncome>=0)
		{
			this.SetField(586060026,taxableIncome);
			this.EmptyOneField(586060027,this.GetMultNo());
		}
		else
		{
			this.SetField(586060027,taxableIncome);
			this.EmptyOneField(586060026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586060026) + (Int64)this.GetField(586060027);

		if (this.IsXSet(586060004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586060005));
		// For example, 100000 × 1 × 0.0826 = 8260 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586060031, taxableIncomeEntered*periodConversion*(0.0826));
		else
			this.SetField(586060031,0);
		// Negative band: −100000 × 1 × 0.0426 = −4260 is passed to AbsNegValue.
		if (taxableIncomeEntered<=-50000)
			this.SetField(586060032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0426)));
		else
			this.SetField(586060032,0);

		this.SetField(586060033,this.GetField(586060025));

		Int64 tax = (Int64)(
					this.GetField(586060031) -
					this.GetField(586060032) +
					this.GetField(586060033));

		this.SetField(586060034,CTMath.PosValue(tax));
		this.SetField(586060035,CTMath.AbsNegValue(tax));

		// 037 feeds page 14.
		this.SetField(586060037,(
					this.GetField(586060034) -
					this.GetField(586060036)));

	}
	/// <summary>
	/// Computes page 586065, seeded from page 13, with rates 0.0854 and 0.0454.
	/// </summary>
	public void UpdatePage14()
	{
		double periodConversion;

		this.SetField(586065001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 13, enabled by box 586065925.
		if (this.IsXSet(586065925))
		{
			this.SetField(586065045,"");
			this.SetField(586065046,"");
			this.SetField(586065047,"");
			this.SetField(586065048,"");
			if (this.IsXSet(586060045))
				this.SetField(586065045,"X");
			else if (this.IsXSet(586060046))
				this.SetField(586065046,"X");
			else if (this.IsXSet(586060047))
				this.SetField(586065047,"X");
			else if (this.IsXSet(586060048))
				this.SetField(586065048,"X");
			this.SetField(586065050,this.GetField(586060050));
			this.SetField(586065053,this.GetField(586060053));
			this.SetField(586065057,this.GetField(586060057));
		}
		
		this.SetField(586065052,CTMath.PosValue(this.GetField(586065050) - this.GetField(586065051)));

		if (this.IsXSet(586065045))
			this.SetField(586065054,54);
		else if (this.IsXSet(586065046))
			this.SetField(586065054,48);
		else if (this.IsXSet(586065047))
			this.SetField(586065054,64);
		else if (this.IsXSet(586065048))
			this.SetField(586065054,39);
		this.SetField(586065055,this.GetField(586065053) * (this.GetField(586065054) / 100));
		// For example, 055 = 800, 056 = 200, 057 = 100 and 058 = 50 give 059 = 850.
		this.SetField(586065059,(this.GetField(586065055) + this.GetField(586065056) - this.GetField(586065057) - this.GetField(586065058)));
	
		this.SetField(586065012,CTMath.MaxValue(this.GetField(586065052),this.GetField(586065059)));
		if (this.IsXSet(586065925))
		{
			// 025 is page 13's 037.
			this.SetField(586065025,this.GetField(586060037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586065010,586065014,1,this.GetMultNo()) -
					this.SumFields(586065015,586065016,586065017,586065019) +
					this.GetField(586065020) -
					this.GetField(586065021) -
					this.GetField(586065022) +
					this.GetField(586065023) +
					this.GetField(586065024) +
					this.GetField(586065025));
		if (taxableIncome>=0)
		{
			this.SetField(586065026,taxableIncome);
			this.EmptyOneField(586065027,this.GetMultNo());
		}
		else
		{
			this.SetField(586065027,taxableIncome);
			this.EmptyOneField(586065026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586065026) + (Int64)this.GetField(586065027);

		if (this.IsXSet(586065004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586065005));
		// For example, 200000 × 1 × 0.0854 = 17080 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586065031, taxableIncomeEntered*periodConversion*(0.0854));
		else
			this.SetField(586065031,0);
		if (taxableIncomeEntered<=-50000)
			this.SetField(586065032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0454)));
		else
			this.SetField(586065032,0);

		this.SetField(586065033,this.GetField(586065025));

		Int64 tax = (Int64)(
					this.GetField(586065031) -
					this.GetField(586065032) +
					this.GetField(586065033));

		this.SetField(586065034,CTMath.PosValue(tax));
		this.SetField(586065035,CTMath.AbsNegValue(tax));

		// 037 feeds page 15's carry-over.
		this.SetField(586065037,(
					this.GetField(586065034) -
					this.GetField(586065036)));
	}
	/// <summary>
	/// Computes page 586070, seeded from page 14, with rates 0.0916 and 0.0516.
	/// </summary>
	public void UpdatePage15()
	{
		double periodConversion;


		this.SetField(586070001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 14's boxes and amounts.
		if (this.IsXSet(586070925))
		{
			this.SetField(586070045,"");
			this.SetField(586070046,"");
			this.SetField(586070047,"");
			this.SetField(586070048,"");
			if (this.IsXSet(586065045))
				this.SetField(586070045,"X");
			else if (this.IsXSet(586065046))
				this.SetField(586070046,"X");
			else if (this.IsXSet(586065047))
				this.SetField(586070047,"X");
			else if (this.IsXSet(586065048))
				this.SetField(586070048,"X");
			this.SetField(586070050,this.GetField(586065050));
			this.SetField(586070053,this.GetField(586065053));
			this.SetField(586070057,this.GetField(586065057));
		}
		
		this.SetField(586070052,CTMath.PosValue(this.GetField(586070050) - this.GetField(586070051)));

		if (this.IsXSet(586070045))
			this.SetField(586070054,54);
		else if (this.IsXSet(586070046))
			this.SetField(586070054,48);
		else if (this.IsXSet(586070047))
			this.SetField(586070054,64);
		else if (this.IsXSet(586070048))
			this.SetField(586070054,39);
		this.SetField(586070055,this.GetField(586070053) * (this.GetField(586070054) / 100));
		this.SetField(586070059,(this.GetField(586070055) + this.GetField(586070056) - this.GetField(586070057) - this.GetField(586070058)));
	
		this.SetField(586070012,CTMath.MaxValue(this.GetField(586070052),this.GetField(586070059)));
		if (this.IsXSet(586070925))
		{
			// 025 is page 14's 037.
			this.SetField(586070025,this.GetField(586065037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586070010,586070014,1,this.GetMultNo()) -
					this.SumFields(586070015,586070016,586070017,586070019) +
					this.GetField(586070020) -
					this.GetField(586070021) -
					this.GetField(586070022) +
					this.GetField(586070023) +
					this.GetField(586070024) +
					this.GetField(586070025));
		if (taxableIncome>=0)
		{
			this.SetField(586070026,taxableIncome);
			this.EmptyOneField(586070027,this.GetMultNo());
		}
		else
		{
			this.SetField(586070027,taxableIncome);
			this.EmptyOneField(586070026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586070026) + (Int64)this.GetField(586070027);

		if (this.IsXSet(586070004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586070005));
		// For example, 75000 × 1 × 0.0916 = 6870 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586070031, taxableIncomeEntered*periodConversion*(0.0916));
		else
			this.SetField(586070031,0);
		if (taxableIncomeEntered<=-50000)
			this.SetField(586070032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0516)));
		else
			this.SetField(586070032,0);

		this.SetField(586070033,this.GetField(586070025));

		Int64 tax = (Int64)(
					this.GetField(586070031) -
					this.GetField(586070032) +
					this.GetField(586070033));

		this.SetField(586070034,CTMath.PosValue(tax));
		this.SetField(586070035,CTMath.AbsNegValue(tax));

		// 037 feeds page 16.
		this.SetField(586070037,(
					this.GetField(586070034) -
					this.GetField(586070036)));

	}
	/// <summary>
	/// Computes page 586075, seeded from page 15, with rates 0.0789 and 0.0389.
	/// </summary>
	public void UpdatePage16()
	{
		double periodConversion;


		this.SetField(586075001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 15, enabled by box 586075925.
		if (this.IsXSet(586075925))
		{
			this.SetField(586075045,"");
			this.SetField(586075046,"");
			this.SetField(586075047,"");
			this.SetField(586075048,"");
			if (this.IsXSet(586070045))
				this.SetField(586075045,"X");
			else if (this.IsXSet(586070046))
				this.SetField(586075046,"X");
			else if (this.IsXSet(586070047))
				this.SetField(586075047,"X");
			else if (this.IsXSet(586070048))
				this.SetField(586075048,"X");
			this.SetField(586075050,this.GetField(586070050));
			this.SetField(586075053,this.GetField(586070053));
			this.SetField(586075057,this.GetField(586070057));
		}
		
		this.SetField(586075052,CTMath.PosValue(this.GetField(586075050) - this.GetField(586075051)));

		if (this.IsXSet(586075045))
			this.SetField(586075054,54);
		else if (this.IsXSet(586075046))
			this.SetField(586075054,48);
		else if (this.IsXSet(586075047))
			this.SetField(586075054,64);
		else if (this.IsXSet(586075048))
			this.SetField(586075054,39);
		this.SetField(586075055,this.GetField(586075053) * (this.GetField(586075054) / 100));
		this.SetField(586075059,(this.GetField(586075055) + this.GetField(586075056) - this.GetField(586075057) - this.GetField(586075058)));
	
		this.SetField(586075012,CTMath.MaxValue(this.GetField(586075052),this.GetField(586075059)));
		if (this.IsXSet(586075925))
		{
			// 025 is page 15's 037.
			this.SetField(586075025,this.GetField(586070037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586075010,586075014,1,this.GetMultNo()) -
					this.SumFields(586075015,586075016,586075017,586075019) +
					this.GetField(586075020) -
					this.GetField(586075021) -
					this.GetField(586075022) +
					this.GetField(586075023) +
					this.GetField(586075024) +
					this.GetField(586075025));
		if (taxableIncome>=0)
		{
			this.SetField(586075026,taxableIncome);
			this.EmptyOneField(586075027,this.GetMultNo());
		}
		else
		{
			this.SetField(586075027,taxableIncome);
			this.EmptyOneField(586075026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586075026) + (Int64)this.GetField(586075027);

		if (this.IsXSet(586075004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586075005));
		// For example, 100000 × 1 × 0.0789 = 7890 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586075031, taxableIncomeEntered*periodConversion*(0.0789));
		else
			this.SetField(586075031,0);
		if (taxableIncomeEntered<=-50000)
			this.SetField(586075032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0389)));
		else
			this.SetField(586075032,0);

		this.SetField(586075033,this.GetField(586075025));

		Int64 tax = (Int64)(
					this.GetField(586075031) -
					this.GetField(586075032) +
					this.GetField(586075033));

		this.SetField(586075034,CTMath.PosValue(tax));
		this.SetField(586075035,CTMath.AbsNegValue(tax));

		// For example, 034 = 5000 and 036 = 1200 give 037 = 3800, which page 17 can carry.
		this.SetField(586075037,(
					this.GetField(586075034) -
					this.GetField(586075036)));
	}
	/// <summary>
	/// Computes page 586080, seeded from page 16, with rates 0.0820 and 0.0420.
	/// </summary>
	public void UpdatePage17()
	{
		double periodConversion;


		this.SetField(586080001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 16's boxes and amounts.
		if (this.IsXSet(586080925))
		{
			this.SetField(586080045,"");
			this.SetField(586080046,"");
			this.SetField(586080047,"");
			this.SetField(586080048,"");
			if (this.IsXSet(586075045))
				this.SetField(586080045,"X");
			else if (this.IsXSet(586075046))
				this.SetField(586080046,"X");
			else if (this.IsXSet(586075047))
				this.SetField(586080047,"X");
			else if (this.IsXSet(586075048))
				this.SetField(586080048,"X");
			this.SetField(586080050,this.GetField(586075050));
			this.SetField(586080053,this.GetField(586075053));
			this.SetField(586080057,this.GetField(586075057));
		}
		
		this.SetField(586080052,CTMath.PosValue(this.GetField(586080050) - this.GetField(586080051)));

		if (this.IsXSet(586080045))
			this.SetField(586080054,54);
		else if (this.IsXSet(586080046))
			this.SetField(586080054,48);
		else if (this.IsXSet(586080047))
			this.SetField(586080054,64);
		else if (this.IsXSet(586080048))
			this.SetField(586080054,39);
		this.SetField(586080055,this.GetField(586080053) * (this.GetField(586080054) / 100));
		this.SetField(586080059,(this.GetField(586080055) + this.GetField(586080056) - this.GetField(586080057) - this.GetField(586080058)));
	
		this.SetField(586080012,CTMath.MaxValue(this.GetField(586080052),this.GetField(586080059)));
		if (this.IsXSet(586080925))
		{
			// 025 is page 16's 037.
			this.SetField(586080025,this.GetField(586075037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586080010,586080014,1,this.GetMultNo()) -
					this.SumFields(586080015,586080016,586080017,586080019) +
					this.GetField(586080020) -
					this.GetField(586080021) -
					this.GetField(586080022) +
					this.GetField(586080023) +
					this.GetField(586080024) +
					this.GetField(586080025));
		if (taxableIncome>=0)
		{
			this.SetField(586080026,taxableIncome);
			this.EmptyOneField(586080027,this.GetMultNo());
		}
		else
		{
			this.SetField(586080027,taxableIncome);
			this.EmptyOneField(586080026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586080026) + (Int64)this.GetField(586080027);

		if (this.IsXSet(586080004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586080005));
		// For example, 150000 × 1 × 0.0820 = 12300 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586080031, taxableIncomeEntered*periodConversion*(0.0820));
		else
			this.SetField(586080031,0);
		if (taxableIncomeEntered<=-50000)
			this.SetField(586080032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0420)));
		else
			this.SetField(586080032,0);

		this.SetField(586080033,this.GetField(586080025));

		Int64 tax = (Int64)(
					this.GetField(586080031) -
					this.GetField(586080032) +
					this.GetField(586080033));

		this.SetField(586080034,CTMath.PosValue(tax));
		this.SetField(586080035,CTMath.AbsNegValue(tax));

		// 037 feeds page 18.
		this.SetField(586080037,(
					this.GetField(586080034) -
					this.GetField(586080036)));
	}
	/// <summary>
	/// Computes page 586085, seeded from page 17, with rates 0.0784 and 0.0384.
	/// </summary>
	public void UpdatePage18()
	{
		double periodConversion;


		this.SetField(586085001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 17, enabled by box 586085925.
		if (this.IsXSet(586085925))
		{
			this.SetField(586085045,"");
			this.SetField(586085046,"");
			this.SetField(586085047,"");
			this.SetField(586085048,"");
			if (this.IsXSet(586080045))
				this.SetField(586085045,"X");
			else if (this.IsXSet(586080046))
				this.SetField(586085046,"X");
			else if (this.IsXSet(586080047))
				this.SetField(586085047,"X");
			else if (this.IsXSet(586080048))
				this.SetField(586085048,"X");
			this.SetField(586085050,this.GetField(586080050));
			this.SetField(586085053,this.GetField(586080053));
			this.SetField(586085057,this.GetField(586080057));
		}
		
		this.SetField(586085052,CTMath.PosValue(this.GetField(586085050) - this.GetField(586085051)));

		if (this.IsXSet(586085045))
			this.SetField(586085054,54);
		else if (this.IsXSet(586085046))
			this.SetField(586085054,48);
		else if (this.IsXSet(586085047))
			this.SetField(586085054,64);
		else if (this.IsXSet(586085048))
			this.SetField(586085054,39);
		this.SetField(586085055,this.GetField(586085053) * (this.GetField(586085054) / 100));
		this.SetField(586085059,(this.GetField(586085055) + this.GetField(586085056) - this.GetField(586085057) - this.GetField(586085058)));
	
		this.SetField(586085012,CTMath.MaxValue(this.GetField(586085052),this.GetField(586085059)));
		if (this.IsXSet(586085925))
		{
			// 025 is page 17's 037.
			this.SetField(586085025,this.GetField(586080037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586085010,586085014,1,this.GetMultNo()) -
					this.SumFields(586085015,586085016,586085017,586085019) +
					this.GetField(586085020) -
					this.GetField(586085021) -
					this.GetField(586085022) +
					this.GetField(586085023) +
					this.GetField(586085024) +
					this.GetField(586085025));
		if (taxableIncome>=0)
		{
			this.SetField(586085026,taxableIncome);
			this.EmptyOneField(586085027,this.GetMultNo());
		}
		else
		{
			this.SetField(586085027,taxableIncome);
			this.EmptyOneField(586085026,this.GetMultNo());
		}
		// The two sign fields are read back and added to give the signed amount used below.
		Int64 taxableIncomeEntered = (Int64)this.GetField(586085026) + (Int64)this.GetField(586085027);


		if (this.IsXSet(586085004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586085005));
		// For example, 100000 × 1 × 0.0784 = 7840 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586085031, taxableIncomeEntered*periodConversion*(0.0784));
		else
			this.SetField(586085031,0);
		if (taxableIncomeEntered<=-50000)
			this.SetField(586085032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0384)));
		else
			this.SetField(586085032,0);

		this.SetField(586085033,this.GetField(586085025));

		Int64 tax = (Int64)(
					this.GetField(586085031) -
					this.GetField(586085032) +
					this.GetField(586085033));

		this.SetField(586085034,CTMath.PosValue(tax));
		this.SetField(586085035,CTMath.AbsNegValue(tax));

		// 037 feeds page 19's carry-over.
		this.SetField(586085037,(
					this.GetField(586085034) -
					this.GetField(586085036)));

	}
	/// <summary>
	/// Computes page 586090, seeded from page 18, with rates 0.0715 and 0.0265.
	/// </summary>
	public void UpdatePage19()
	{
		double periodConversion;


		this.SetField(586090001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 18's boxes and amounts.
		if (this.IsXSet(586090925))
		{
			this.SetField(586090045,"");
			this.SetField(586090046,"");
			this.SetField(586090047,"");
			this.SetField(586090048,"");
			if (this.IsXSet(586085045))
				this.SetField(586090045,"X");
			else if (this.IsXSet(586085046))
				this.SetField(586090046,"X");
			else if (this.IsXSet(586085047))
				this.SetField(586090047,"X");
			else if (this.IsXSet(586085048))
				this.SetField(586090048,"X");
			this.SetField(586090050,this.GetField(586085050));
			this.SetField(586090053,this.GetField(586085053));
			this.SetField(586090057,this.GetField(586085057));
		}
		
		this.SetField(586090052,CTMath.PosValue(this.GetField(586090050) - this.GetField(586090051)));

		if (this.IsXSet(586090045))
			this.SetField(586090054,54);
		else if (this.IsXSet(586090046))
			this.SetField(586090054,48);
		else if (this.IsXSet(586090047))
			this.SetField(586090054,64);
		else if (this.IsXSet(586090048))
			this.SetField(586090054,39);
		this.SetField(586090055,this.GetField(586090053) * (this.GetField(586090054) / 100));
		this.SetField(586090059,(this.GetField(586090055) + this.GetField(586090056) - this.GetField(586090057) - this.GetField(586090058)));
	
		this.SetField(586090012,CTMath.MaxValue(this.GetField(586090052),this.GetField(586090059)));
		if (this.IsXSet(586090925))
		{
			// 025 is page 18's 037.
			this.SetField(586090025,this.GetField(586085037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586090010,586090014,1,this.GetMultNo()) -
					this.SumFields(586090015,586090016,586090017,586090019) +
					this.GetField(586090020) -
					this.GetField(586090021) -
					this.GetField(586090022) +
					this.GetField(586090023) +
					this.GetField(586090024) +
					this.GetField(586090025));
		if (taxableIncome>=0)
		{
			this.SetField(586090026,taxableIncome);
			this.EmptyOneField(586090027,this.GetMultNo());
		}
		else
		{
			this.SetField(586090027,taxableIncome);
			this.EmptyOneField(586090026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586090026) + (Int64)this.GetField(586090027);

		if (this.IsXSet(586090004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586090005));
		// For example, 100000 × 1 × 0.0715 = 7150 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586090031, taxableIncomeEntered*periodConversion*(0.0715));
		else
			this.SetField(586090031,0);
		// Negative band: −100000 × 1 × 0.0265 = −2650 is passed to AbsNegValue.
		if (taxableIncomeEntered<=-50000)
			this.SetField(586090032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0265)));
		else
			this.SetField(586090032,0);

		this.SetField(586090033,this.GetField(586090025));

		Int64 tax = (Int64)(
					this.GetField(586090031) -
					this.GetField(586090032) +
					this.GetField(586090033));

		this.SetField(586090034,CTMath.PosValue(tax));
		this.SetField(586090035,CTMath.AbsNegValue(tax));

		// 037 feeds page 20.
		this.SetField(586090037,(
					this.GetField(586090034) -
					this.GetField(586090036)));
	}
	/// <summary>
	/// Computes page 586095, seeded from page 19, with rates 0.0699 and 0.0249.
	/// </summary>
	public void UpdatePage20()
	{
		double periodConversion;


		this.SetField(586095001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 19, enabled by box 586095925.
		if (this.IsXSet(586095925))
		{
			this.SetField(586095045,"");
			this.SetField(586095046,"");
			this.SetField(586095047,"");
			this.SetField(586095048,"");
			if (this.IsXSet(586090045))
				this.SetField(586095045,"X");
			else if (this.IsXSet(586090046))
				this.SetField(586095046,"X");
			else if (this.IsXSet(586090047))
				this.SetField(586095047,"X");
			else if (this.IsXSet(586090048))
				this.SetField(586095048,"X");
			this.SetField(586095050,this.GetField(586090050));
			this.SetField(586095053,this.GetField(586090053));
			this.SetField(586095057,this.GetField(586090057));
		}
		
		this.SetField(586095052,CTMath.PosValue(this.GetField(586095050) - this.GetField(586095051)));

		if (this.IsXSet(586095045))
			this.SetField(586095054,54);
		else if (this.IsXSet(586095046))
			this.SetField(586095054,48);
		else if (this.IsXSet(586095047))
			this.SetField(586095054,64);
		else if (this.IsXSet(586095048))
			this.SetField(586095054,39);
		this.SetField(586095055,this.GetField(586095053) * (this.GetField(586095054) / 100));
		this.SetField(586095059,(this.GetField(586095055) + this.GetField(586095056) - this.GetField(586095057) - this.GetField(586095058)));
	
		this.SetField(586095012,CTMath.MaxValue(this.GetField(586095052),this.GetField(586095059)));
		if (this.IsXSet(586095925))
		{
			// 025 is page 19's 037.
			this.SetField(586095025,this.GetField(586090037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586095010,586095014,1,this.GetMultNo()) -
					this.SumFields(586095015,586095016,586095017,586095019) +
					this.GetField(586095020) -
					this.GetField(586095021) -
					this.GetField(586095022) +
					this.GetField(586095023) +
					this.GetField(586095024) +
					this.GetField(586095025));
		if (taxableIncome>=0)
		{
			this.SetField(586095026,taxableIncome);
			this.EmptyOneField(586095027,this.GetMultNo());
		}
		else
		{
			this.SetField(586095027,taxableIncome);
			this.EmptyOneField(586095026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586095026) + (Int64)this.GetField(586095027);

		if (this.IsXSet(586095004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586095005));
		// For example, 200000 × 1 × 0.0699 = 13980 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586095031, taxableIncomeEntered*periodConversion*(0.0699));
		else
			this.SetField(586095031,0);
		if (taxableIncomeEntered<=-50000)
			this.SetField(586095032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0249)));
		else
			this.SetField(586095032,0);

		this.SetField(586095033,this.GetField(586095025));

		Int64 tax = (Int64)(
					this.GetField(586095031) -
					this.GetField(586095032) +
					this.GetField(586095033));

		this.SetField(586095034,CTMath.PosValue(tax));
		this.SetField(586095035,CTMath.AbsNegValue(tax));

		// 037 feeds page 21's carry-over.
		this.SetField(586095037,(
					this.GetField(586095034) -
					this.GetField(586095036)));
	}
	/// <summary>
	/// Computes page 586100, seeded from page 20, with rates 0.0809 and 0.0309.
	/// </summary>
	public void UpdatePage21()
	{
		double periodConversion;


		this.SetField(586100001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 20's boxes and amounts.
		if (this.IsXSet(586100925))
		{
			this.SetField(586100045,"");
			this.SetField(586100046,"");
			this.SetField(586100047,"");
			this.SetField(586100048,"");
			if (this.IsXSet(586095045))
				this.SetField(586100045,"X");
			else if (this.IsXSet(586095046))
				this.SetField(586100046,"X");
			else if (this.IsXSet(586095047))
				this.SetField(586100047,"X");
			else if (this.IsXSet(586095048))
				this.SetField(586100048,"X");
			this.SetField(586100050,this.GetField(586095050));
			this.SetField(586100053,this.GetField(586095053));
			this.SetField(586100057,this.GetField(586095057));
		}
		
		this.SetField(586100052,CTMath.PosValue(this.GetField(586100050) - this.GetField(586100051)));

		if (this.IsXSet(586100045))
			this.SetField(586100054,54);
		else if (this.IsXSet(586100046))
			this.SetField(586100054,48);
		else if (this.IsXSet(586100047))
			this.SetField(586100054,64);
		else if (this.IsXSet(586100048))
			this.SetField(586100054,39);
		this.SetField(586100055,this.GetField(586100053) * (this.GetField(586100054) / 100));
		this.SetField(586100059,(this.GetField(586100055) + this.GetField(586100056) - this.GetField(586100057) - this.GetField(586100058)));
	
		this.SetField(586100012,CTMath.MaxValue(this.GetField(586100052),this.GetField(586100059)));
		if (this.IsXSet(586100925))
		{
			// 025 is page 20's 037.
			this.SetField(586100025,this.GetField(586095037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586100010,586100014,1,this.GetMultNo()) -
					this.SumFields(586100015,586100016,586100017,586100019) +
					this.GetField(586100020) -
					this.GetField(586100021) -
					this.GetField(586100022) +
					this.GetField(586100023) +
					this.GetField(586100024) +
					this.GetField(586100025));
		if (taxableIncome>=0)
		{
			this.SetField(586100026,taxableIncome);
			this.EmptyOneField(586100027,this.GetMultNo());
		}
		else
		{
			this.SetField(586100027,taxableIncome);
			this.EmptyOneField(586100026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586100026) + (Int64)this.GetField(586100027);

		if (this.IsXSet(586100004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586100005));
		// For example, 100000 × 1 × 0.0809 = 8090 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586100031, taxableIncomeEntered*periodConversion*(0.0809));
		else
			this.SetField(586100031,0);
		if (taxableIncomeEntered<=-50000)
			this.SetField(586100032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0309)));
		else
			this.SetField(586100032,0);

		this.SetField(586100033,this.GetField(586100025));

		Int64 tax = (Int64)(
					this.GetField(586100031) -
					this.GetField(586100032) +
					this.GetField(586100033));

		this.SetField(586100034,CTMath.PosValue(tax));
		this.SetField(586100035,CTMath.AbsNegValue(tax));

		// 037 feeds page 22.
		this.SetField(586100037,(
					this.GetField(586100034) -
					this.GetField(586100036)));
	}
	/// <summary>
	/// Computes page 586105, seeded from page 21, with rates 0.069 and 0.019.
	/// </summary>
	public void UpdatePage22()
	{
		double periodConversion;

		this.SetField(586105001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 21, enabled by box 586105925.
		if (this.IsXSet(586105925))
		{
			this.SetField(586105045,"");
			this.SetField(586105046,"");
			this.SetField(586105047,"");
			this.SetField(586105048,"");
			if (this.IsXSet(586100045))
				this.SetField(586105045,"X");
			else if (this.IsXSet(586100046))
				this.SetField(586105046,"X");
			else if (this.IsXSet(586100047))
				this.SetField(586105047,"X");
			else if (this.IsXSet(586100048))
				this.SetField(586105048,"X");
			this.SetField(586105050,this.GetField(586100050));
			this.SetField(586105053,this.GetField(586100053));
			this.SetField(586105057,this.GetField(586100057));
		}
		
		this.SetField(586105052,CTMath.PosValue(this.GetField(586105050) - this.GetField(586105051)));

		if (this.IsXSet(586105045))
			this.SetField(586105054,54);
		else if (this.IsXSet(586105046))
			this.SetField(586105054,48);
		else if (this.IsXSet(586105047))
			this.SetField(586105054,64);
		else if (this.IsXSet(586105048))
			this.SetField(586105054,39);
		this.SetField(586105055,this.GetField(586105053) * (this.GetField(586105054) / 100));
		this.SetField(586105059,(this.GetField(586105055) + this.GetField(586105056) - this.GetField(586105057) - this.GetField(586105058)));
	
		this.SetField(586105012,CTMath.MaxValue(this.GetField(586105052),this.GetField(586105059)));
		if (this.IsXSet(586105925))
		{
			// 025 is page 21's 037.
			this.SetField(586105025,this.GetField(586100037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586105010,586105014,1,this.GetMultNo()) -
					this.SumFields(586105015,586105016,586105017,586105019) +
					this.GetField(586105020) -
					this.GetField(586105021) -
					this.GetField(586105022) +
					this.GetField(586105023) +
					this.GetField(586105024) +
					this.GetField(586105025));
		if (taxableIncome>=0)
		{
			this.SetField(586105026,taxableIncome);
			this.EmptyOneField(586105027,this.GetMultNo());
		}
		else
		{
			this.SetField(586105027,taxableIncome);
			this.EmptyOneField(586105026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586105026) + (Int64)this.GetField(586105027);

		if (this.IsXSet(586105004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586105005));
		// For example, 100000 × 1 × 0.069 = 6900 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586105031, taxableIncomeEntered*periodConversion*(0.069));
		else
			this.SetField(586105031,0);
		// Negative band: −100000 × 1 × 0.019 = −1900 is passed to AbsNegValue.
		if (taxableIncomeEntered<=-50000)
			this.SetField(586105032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.019)));
		else
			this.SetField(586105032,0);

		this.SetField(586105033,this.GetField(586105025));

		Int64 tax = (Int64)(
					this.GetField(586105031) -
					this.GetField(586105032) +
					this.GetField(586105033));

		this.SetField(586105034,CTMath.PosValue(tax));
		this.SetField(586105035,CTMath.AbsNegValue(tax));

		// 037 feeds page 23's carry-over.
		this.SetField(586105037,(
					this.GetField(586105034) -
					this.GetField(586105036)));

	}
	/// <summary>
	/// Computes page 586110, the page reached by start-year offset 22, seeded from page 22 with
	/// rates 0.0665 and 0.0165.
	/// </summary>
	public void UpdatePage23()
	{
		double periodConversion;
			

		this.SetField(586110001, WinSkattMain.Instance.BasInfo.Name);

		periodConversion = 1;
		// Carry-over from page 22's boxes and amounts.
		if (this.IsXSet(586110925))
		{
			this.SetField(586110045,"");
			this.SetField(586110046,"");
			this.SetField(586110047,"");
			this.SetField(586110048,"");
			if (this.IsXSet(586105045))
				this.SetField(586110045,"X");
			else if (this.IsXSet(586105046))
				this.SetField(586110046,"X");
			else if (this.IsXSet(586105047))
				this.SetField(586110047,"X");
			else if (this.IsXSet(586105048))
				this.SetField(586110048,"X");
			this.SetField(586110050,this.GetField(586105050));
			this.SetField(586110053,this.GetField(586105053));
			this.SetField(586110057,this.GetField(586105057));
		}
		
		this.SetField(586110052,CTMath.PosValue(this.GetField(586110050) - this.GetField(586110051)));

		if (this.IsXSet(586110045))
			this.SetField(586110054,54);
		else if (this.IsXSet(586110046))
			this.SetField(586110054,48);
		else if (this.IsXSet(586110047))
			this.SetField(586110054,64);
		else if (this.IsXSet(586110048))
			this.SetField(586110054,39);
		this.SetField(586110055,this.GetField(586110053) * (this.GetField(586110054) / 100));
		this.SetField(586110059,(this.GetField(586110055) + this.GetField(586110056) - this.GetField(586110057) - this.GetField(586110058)));
	
		this.SetField(586110012,CTMath.MaxValue(this.GetField(586110052),this.GetField(586110059)));
		if (this.IsXSet(586110925))
		{
			// 025 is page 22's 037.
			this.SetField(586110025,this.GetField(586105037));
		}
		Int64 taxableIncome =(Int64)(
					this.GetLoopValues(586110010,586110014,1,this.GetMultNo()) -
					this.SumFields(586110015,586110016,586110017,586110019) +
					this.GetField(586110020) -
					this.GetField(586110021) -
					this.GetField(586110022) +
					this.GetField(586110023) +
					this.GetField(586110024) +
					this.GetField(586110025));
		if (taxableIncome>=0)
		{
			this.SetField(586110026,taxableIncome);
			this.EmptyOneField(586110027,this.GetMultNo());
		}
		else
		{
			this.SetField(586110027,taxableIncome);
			this.EmptyOneField(586110026,this.GetMultNo());
		}
		Int64 taxableIncomeEntered = (Int64)this.GetField(586110026) + (Int64)this.GetField(586110027);

		if (this.IsXSet(586110004)) 
			periodConversion = Date.GetAccountYearLength(this.GetXField(586110005));
		// For example, 100000 × 1 × 0.0665 = 6650 goes into 031.
		if (taxableIncomeEntered>=50000)
			this.SetField(586110031, taxableIncomeEntered*periodConversion*(0.0665));
		else
			this.SetField(586110031,0);
		// Negative band: −100000 × 1 × 0.0165 = −1650 is passed to AbsNegValue.
		if (taxableIncomeEntered<=-50000)
			this.SetField(586110032, CTMath.AbsNegValue(taxableIncomeEntered*periodConversion*(0.0165)));
		else
			this.SetField(586110032,0);

		this.SetField(586110033,this.GetField(586110025));

		Int64 tax = (Int64)(
					this.GetField(586110031) -
					this.GetField(586110032) +
					this.GetField(586110033));

		this.SetField(586110034,CTMath.PosValue(tax));
		this.SetField(586110035,CTMath.AbsNegValue(tax));

		// 037 is the last result in the chain; no UpdatePage method in this class copies it
		// further.
		this.SetField(586110037,(
					this.GetField(586110034) -
					this.GetField(586110036)));

	}
	#endregion
}
