using ObdeLin;

namespace Forms
{
	/// <summary>
	/// Class for the form P2011_2.
	/// </summary>
	public class P_2011_2 : P_2011
	{
		public P_2011_2( long pageNo, long multNo ) : base( pageNo, multNo )
		{}

		public override int PreProcessForm()
		{
			base.PreProcessForm();

			UpdatePage2();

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
				UpdatePage2();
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
