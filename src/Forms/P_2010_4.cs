/*
 * Page handler for form P2010_4, built on P_2010. PreProcessForm sets the text of five hyperlink
 * controls. It builds a two-item popup menu on 350015906, worded by whether forms 115 and 245
 * exist, and registers a popup on 350015012. Changes to the listed input controls rerun
 * UpdatePage4. Left clicks on the four single links and right-button choices on the combined link
 * share the same steps: pick the form number from the link text, choose a multNo, then open the
 * form with WinSkattMain.Instance.ShowForm. Control 350015012 can also copy in the value of field
 * 350010053 through its menu.
 */
using System;
using CoreCommonTypes;
using CoreInfo;
using CoreMainForm;
using CoreFormModel;
using CoreFormMode;
using CoreFileSerializer;
using CoreImportExport;
using CorePrintEngine;
using CoreUtilities;
using CoreConversionManager;
using CoreCloudManager;
using CoreBotManager;
using CoreHelpManager;
using CoreEventManager;
using WinSkattMainClass;
using ObdeLin;

namespace Forms
{
	/// <summary>
	/// Class for the form P2010_4.
	/// </summary>
	public class P_2010_4 : P_2010
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="pageNo"></param>
		/// <param name="multNo"></param>
		public P_2010_4( long pageNo, long multNo ) : base( pageNo, multNo )
		{}

		public override int PreProcessForm()
		{
			base.PreProcessForm();

            base.SetHyperlinkText( 350015900, "N4" );
			base.SetHyperlinkText( 350015901, "N3B" );
			base.SetHyperlinkText( 350015902, "N8" );

			base.SetHyperlinkText( 350015905, "BAA" );

			// KU13 /KU14
			base.SetHyperlinkText( 350015906, "K7/K8");

			string text1;
			string text2;

			// Each menu label has two wordings, chosen by FormExist for the target form at the
			// time the page is loaded.
			if ( !base.FormExist( 115, 0 ) )
				text1 = "Skapa ny bilaga K7";
			else
				text1 = "Gå till bilaga K7";

			if ( !base.FormExist( 245, 0 ) )
                text2 = "Skapa ny bilaga K8";
			else
				text2 = "Gå till bilaga K8";

			// Item order matters: ProcessRightMouseButtonDown treats choice 1 as this first entry
			// and as the first part of the "K7/K8" link text.
			base.InitializePopupMenu( 0, 0, ToArray<string>( text1, text2 ), true, 350015906 );

			// Beräknat värde attention
			base.InitializePopupMenu( 350015012 );

			return 0;
		}   

		public override int PostProcessForm()
		{
			base.PostProcessForm();
			return 0;
		}

		public override int ProcessControl( long controlNo )
		{
			base.ProcessControl( controlNo );

			// The offsets map to controls as follows: 0–4 is 350015010–350015014, 10–18 is
			// 350015020–350015028, 20–26 is 350015030–350015036, 30–37 is 350015040–350015047, and
			// 50–55 is 350015060–350015065. Any other control skips UpdatePage4.
			switch( controlNo - 350015010 )
			{
				case 0 :
				case 1 :
				case 2 :
				case 3:
				case 4:

				case 10 :
				case 11 :
				case 12:
				case 13:
				case 14:
				case 15:
				case 16:
				case 17:
				case 18:

				case 20:
				case 21:
				case 22:
				case 23:
				case 24:
				case 25:
				case 26:

				case 30:
				case 31:
				case 32:
				case 33:
				case 34:
				case 35:
				case 36:
				case 37:

				case 50:
				case 51:
				case 52:
				case 53:
				case 54:
				case 55:
                {
					UpdatePage4();
					break;
                }
			}

			return 0;
		}

		public override int ProcessLeftButtonClicked( long controlNo )
		{
			base.ProcessLeftButtonClicked( controlNo );

			// Länkningar
			if ( controlNo == 350015900 || controlNo == 350015901 || controlNo == 350015902 || controlNo == 350015905 )
			{
				// Get the fieldNo to start at
				string str = base.GetHyperlinkText( controlNo );
				long fieldNo = 0;

				// Offsets 0, 1 and 2 are 350015900–350015902; their start field depends on whether
				// Period equals "P4". Offset 5 is 350015905, which has one fixed start field.
				switch ( controlNo - 350015900 )
				{
					case 0 : 

						if ( WinSkattMain.Instance.Period == "P4" )
							fieldNo = 242000015;
						else
							fieldNo = 250000015;

						break;

					case 1 : 

						if ( WinSkattMain.Instance.Period == "P4" )
							fieldNo = 241000003;
						else
							fieldNo = 197000003;

						break;

					case 2 : 

						if ( WinSkattMain.Instance.Period == "P4" )
							fieldNo = 223000020;
						else
							fieldNo = 189000020;

						break;

					case 5 :
					
						fieldNo = 545000008;

						break;
				}

				// Get the formNo
				long formNo = GetFormNoFromHyperlinkText( str );

				// Show the first free one as default
				long multNo = base.GetFirstFreeMultNoInForm( formNo ); // default

				// Get the form
				Form thisForm = FormModel.GetForm( base.FormNo, base.MultNo );

				// If the form isn't the main form then we should set the multNo of the link if it exist
				if ( base.FormExist( formNo ) && !ApplicationInfo.FormInfo.IsMainForm( formNo ) )
				{
					// A form already linked to this one takes precedence. Otherwise, for a
					// multiple form, a first free multNo above 1 is replaced by
					// GetFirstMultNoInForm. For example, a first free multNo of 3 with no linked
					// form opens the first existing copy instead.
					if ( FormModel.GetFirstFormLinkedToForm( formNo, thisForm ) != null )
						multNo = FormModel.GetFirstFormLinkedToForm( formNo, thisForm ).MultNo;
					else if ( ApplicationInfo.FormInfo.IsMultiple( formNo ) && multNo > 1 )
						multNo = base.GetFirstMultNoInForm( formNo );
				}

				WinSkattMain.Instance.ShowForm( formNo, 0, MainForm.ControlNoToFieldNo( fieldNo ), multNo );
			}

			return 0;
		}

		public override int ProcessRightMouseButtonDown( long controlNo, long choice )
		{
			base.ProcessButtonClicked( controlNo );
			
			// KU13 /KU14
			if ( controlNo == 350015906)
			{
				string str = base.GetHyperlinkText( controlNo );
				long fieldNo = 0;

				// The text set in PreProcessForm is "K7/K8", so the split yields "K7" at index 0
				// and "K8" at index 1.
				string[] button = str.Split( '/' );

				// Choice 1 opens the first part at field 115000050. Any other choice value opens
				// the second part at 245000012.
				if ( choice == 1 )
				{
					fieldNo = 115000050;
					str = button[0];
				}
				else
				{
					fieldNo = 245000012;
					str = button[1];
				}

				// Get the formNo
				long formNo = GetFormNoFromHyperlinkText( str );

				// Show the first free one as default
				long multNo = base.GetFirstFreeMultNoInForm( formNo ); // default

				// Get the form
				Form thisForm = FormModel.GetForm( base.FormNo, base.MultNo );

				// If the form isn't the main form then we should set the multNo of the link if it exist
				if ( base.FormExist( formNo ) && !ApplicationInfo.FormInfo.IsMainForm( formNo ) )
				{
					// These are the same target-selection steps as in ProcessLeftButtonClicked, so
					// the two copies must stay in step.
					if ( FormModel.GetFirstFormLinkedToForm( formNo, thisForm ) != null )
						multNo = FormModel.GetFirstFormLinkedToForm( formNo, thisForm ).MultNo;
					else if ( ApplicationInfo.FormInfo.IsMultiple( formNo ) && multNo > 1 )
						multNo = base.GetFirstMultNoInForm( formNo );
				}

				WinSkattMain.Instance.ShowForm( formNo, 0, MainForm.ControlNoToFieldNo( fieldNo ), multNo );
			}

			if( controlNo == 350015012 )
			{
                // A zero in 350010053 leaves the control unchanged, which matches the menu text
                // for that case. A nonzero value is copied in, and UpdatePage4 recalculates the
                // page.
                if ( base.GetField( 350010053 ) != 0 )
                {
                    base.SetField( controlNo, base.GetField( 350010053 ) );

                    UpdatePage4();
                }
			}

			return 0;
		}	

		public override string[] ProcessDynamicContextPopUpMenuItems( long controlNo )
		{
			// Returns null for every control except 350015012. That control always gets a single
			// item: a fixed message when 350010053 is zero, otherwise a label followed by the
			// value.
			string[] strArr = null;

			if( controlNo == 350015012 )
			{
                if ( base.GetField( 350010053 ) == 0)
                {
                    strArr = new string[] { "Finns inget värde att hämta." };
                }
                else
                {
                    strArr = new string[] { "Skattekostnad: " + base.GetField( 350010053 ).ToString() };
                }
			}

			return strArr;
		}
	}
}
