/*
 * Page handler for form P2011_1, built on P_2011. Load and save run only the base steps. A change
 * to 360000018, 360000021 or 360000026 runs CheckPersonNumber after the base handling, and
 * right-button presses go to the base click handler.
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
	/// Class for the form P2011_1.
	/// </summary>
	public class P_2011_1 : P_2011
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="pageNo"></param>
		/// <param name="multNo"></param>
		public P_2011_1( long pageNo, long multNo ) : base( pageNo, multNo )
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

			// Other controls get only the base handling, and the method returns 0 in every case.
			if ( controlNo == 360000018 || controlNo == 360000021 ||
				controlNo == 360000026 )
			{
                CheckPersonNumber( controlNo );
			}

			return 0;
		}

		public override int ProcessRightMouseButtonDown( long controlNo, long choice )
		{
			base.ProcessButtonClicked( controlNo );

			return 0;
		}
	}
}
