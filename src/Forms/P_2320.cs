/*
 * Seven worksheet page classes, each derived from WinSkattFormWorksheet and built the same way.
 * Load and save run only the base steps. Each ProcessControl runs CheckPersonNumber, after the
 * base handling, for exactly one control of its own form. Every right-button press is forwarded to
 * the base ProcessButtonClicked handler. The classes share no state, and each uses only its own
 * form's control numbers.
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
using CommonWinSkattFunctions;

namespace Forms
{
    #region Worksheets

	/// <summary>
	/// Class for the form 2320_1.
	/// </summary>
	public class P_2320_1 : WinSkattFormWorksheet
	{
		/// <summary>
		/// Passes the page and multiple number straight to the worksheet base; nothing else is set
		/// up here or in the other six constructors.
		/// </summary>
		public P_2320_1( long pageNo, long multNo ) : base( pageNo, multNo )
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

            // Only 421000006 is checked; any other control gets just the base handling.
            if ( controlNo == 421000006 )
            {
                CheckPersonNumber( controlNo );
            }

			return 0;
		}

        /// <summary>
        /// The choice argument is not passed on, so every right-button press is handled as a plain
        /// button click by the base.
        /// </summary>
        public override int ProcessRightMouseButtonDown( long controlNo, long choice )
        {
            base.ProcessButtonClicked( controlNo );

            return 0;
        }
	}

	/// <summary>
	/// Class for the form KU10_1.
	/// </summary>
	public class P_KU10_1 : WinSkattFormWorksheet
	{
		public P_KU10_1( long pageNo, long multNo ) : base( pageNo, multNo )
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

            // The person-number check follows the base handling of the same control, and only
            // 424000007 gets it.
            if ( controlNo == 424000007 )
            {
                CheckPersonNumber( controlNo );
            }

			return 0;
		}

        /// <summary>
        /// Handled like the other worksheets: the press goes to base.ProcessButtonClicked without
        /// the choice value.
        /// </summary>
        public override int ProcessRightMouseButtonDown( long controlNo, long choice )
        {
            base.ProcessButtonClicked( controlNo );

            return 0;
        }
	}

	/// <summary>
	/// Class for the form KU20_1.
	/// </summary>
	public class P_KU20_1 : WinSkattFormWorksheet
	{
		public P_KU20_1( long pageNo, long multNo ) : base( pageNo, multNo )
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

            // Only 420000006 gets the person-number check; the return value is 0 whether or not it
            // runs.
            if ( controlNo == 420000006 )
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

	/// <summary>
	/// Class for the form KU25_1.
	/// </summary>
	public class P_KU25_1 : WinSkattFormWorksheet
	{
		public P_KU25_1( long pageNo, long multNo ) : base( pageNo, multNo )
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

            // Only 426000006 gets the person-number check, after base.ProcessControl.
            if ( controlNo == 426000006 )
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

	/// <summary>
	/// Class for the form KU28_1.
	/// </summary>
	public class P_KU28_1 : WinSkattFormWorksheet
	{
		/// <summary>
		/// Same construction as the other worksheet pages, with nothing beyond the base.
		/// </summary>
		public P_KU28_1( long pageNo, long multNo ) : base( pageNo, multNo )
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

            // Only 427000006 gets the person-number check; other controls get only the base
            // handling.
            if ( controlNo == 427000006 )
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

	/// <summary>
	/// Class for the form KU31_1.
	/// </summary>
	public class P_KU31_1 : WinSkattFormWorksheet
	{
		public P_KU31_1( long pageNo, long multNo ) : base( pageNo, multNo )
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

            // Only 423000007 gets the person-number check, after base.ProcessControl.
            if ( controlNo == 423000007 )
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

	/// <summary>
	/// Class for the form KUSAM_1.
	/// </summary>
	public class P_KUSAM_1 : WinSkattFormWorksheet
	{
		public P_KUSAM_1( long pageNo, long multNo ) : base( pageNo, multNo )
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

            // Only 422000004 gets the person-number check; other controls get only the base
            // handling.
            if ( controlNo == 422000004 )
            {
                CheckPersonNumber( controlNo );
            }

			return 0;
		}

        /// <summary>
        /// The choice value is not used here, as on the other six worksheets.
        /// </summary>
        public override int ProcessRightMouseButtonDown( long controlNo, long choice )
        {
            base.ProcessButtonClicked( controlNo );

            return 0;
        }
	}

    #endregion Worksheets
}
