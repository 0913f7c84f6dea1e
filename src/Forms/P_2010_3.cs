using ObdeLin;

namespace Forms
{
	/// <summary>
	/// Class for the form P2010_3.
	/// </summary>
	public class P_2010_3 : P_2010
	{
		public P_2010_3( long pageNo, long multNo ) : base( pageNo, multNo )
		{}

		public override int PreProcessForm()
		{
			base.PreProcessForm();

			UpdatePage3();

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

			// Every control of this page feeds the page sums.
			if ( controlNo / 1000 == PageNo )
			{
				UpdatePage3();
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
