/*
 * Page handler for form P2010_1, built on P_2010. On load it sets show-zero on control 350000005
 * and runs UpdatePage1. After each control change the base handling runs first, then
 * CheckPersonNumber for eight listed controls. Right-button presses go to the base button-click
 * handler.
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
	/// Class for the form P2010_1.
	/// </summary>
	public class P_2010_1 : P_2010
	{
		/// <summary>
		/// Default constructor.
		/// </summary>
		/// <param name="pageNo"></param>
		/// <param name="multNo"></param>
		public P_2010_1( long pageNo, long multNo ) : base( pageNo, multNo )
		{}

		public override int PreProcessForm()
		{
			base.PreProcessForm();

            base.SetShowZero(true, 350000005);

            UpdatePage1();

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

			// Only these eight controls get the extra person-number check. Every other control
			// gets just the base handling.
			if ( controlNo == 350000002 || controlNo == 350000021 ||
				controlNo == 350000024 || controlNo == 350000031 ||
				controlNo == 350000034 || controlNo == 350000037 ||
				controlNo == 350000040 || controlNo == 350000043 )
            {
                CheckPersonNumber( controlNo );
            }

			return 0;
		}

        public override int ProcessRightMouseButtonDown( long controlNo, long choice )
        {
            // Every right-button press, whatever its choice value, is handled as a plain button
            // click by the base, and the method returns 0.
            base.ProcessButtonClicked( controlNo );

            return 0;
        }
	}
}
