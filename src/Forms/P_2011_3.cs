/*
 * Page handler for form P2011_3, built on P_2011. It reruns UpdatePage3 after the base handling
 * whenever one of the listed input controls changes.
 */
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
using ObdeLin;

namespace Forms
{
	/// <summary>
	/// Class for the form P2011_3.
	/// </summary>
	public class P_2011_3 : P_2011
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="pageNo"></param>
		/// <param name="multNo"></param>
		public P_2011_3( long pageNo, long multNo ) : base( pageNo, multNo )
		{}

		public override int PreProcessForm()
		{
			base.PreProcessForm();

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

			// Offsets 0–7 cover 360010010–360010017, and offsets 15–23 cover 360010025–360010033.
			switch( controlNo - 360010010 )
			{
				case 0 :
				case 1 :
				case 2 :
				case 3:
				case 4:
				case 5:
				case 6:
				case 7:

				case 15 :
				case 16 :
				case 17:
				case 18:
				case 19:
				case 20:
				case 21:
				case 22:
				case 23:

				{
					UpdatePage3();
					break;
				}
			}

			// This second range starts at 360010051, above every control of the first switch, so a
			// control triggers UpdatePage3 at most once. Offsets 29–33 are 360010080–360010084.
			switch( controlNo - 360010051 )
			{
				case 0 :
				case 1 :
				case 4 :
				case 5 :
				case 6 :
				case 9 :
				case 10 :
				case 11 :
				case 12 :
				case 13 :
				case 14 :
				case 19 :

				case 29 :
				case 30 :
				case 31 :
				case 32 :
				case 33 :
				{
					UpdatePage3();
					break;
				}
			}

			return 0;
		}

		public override int ProcessRightMouseButtonDown( long controlNo, long choice )
		{
			// Right-button presses, whatever their choice value, go to the base click handler.
			base.ProcessButtonClicked( controlNo );

			return 0;
		}
	}
}
