/*
 * Holds shared constants: sentinel defaults (-1, empty string, the NULL enum members, null), two
 * numeric factors, a comment length limit, the interval label strings and settings key names.
 * GetInternInterval and GetExternInterval turn an interval label into milliseconds. Both return 0
 * for the "Ingen kopiering" label and for any string they do not recognise.
 */
using System.Windows;

namespace CoreSharedConstants
{
	public static class Constants
	{
		public const int		EP_FontSize					= -1;
		public const int		EP_Width					= -1;
		public const int		EP_Height					= -1;
		public const BL_TextAlignment	EP_TextAlignment			= BL_TextAlignment.NULL;
		public const BL_HorizontalAlignment	EP_HorizontalAlignment		= BL_HorizontalAlignment.NULL;
		public const BL_VerticalAlignment	EP_VerticalAlignment		= BL_VerticalAlignment.NULL;
		public const string	EP_ForegroundColor			= "";
		public const string	EP_FontName					= "";
		public const BL_FontStyle	EP_FontStyle				= BL_FontStyle.NULL;
		public const int		EP_FontWeight				= -1;
		/// <summary>
		/// A const of a reference type such as TextDecorationCollection can only be null in C#.
		/// </summary>
		public const TextDecorationCollection EP_TextDecoration	= null;
		public const BL_TextWrapping TextWrapping				= BL_TextWrapping.NULL;
		public const string	EP_BackgroundColor			= "";
		public const double	BILAVDRAG_KR_MIL			= 18.5;
		public const double	LONESKATT_PROCENT_2426		= 0.2426;
		public const int	KLIENTCOMMENTMAXLENGTH		= 252;

		/// <summary>
		/// Labels matched by GetInternInterval. INGENKOPIERINGINTERN and INGENKOPIERINGEXTERN have
		/// the same text, so either one gives 0 in both methods.
		/// </summary>
		public const string	INGENKOPIERINGINTERN		= "Ingen kopiering";
		public const string	FEM_MINUTER					= "5 minuter";
		public const string	FEMTON_MINUTER				= "15 minuter";
		public const string	TRETTIO_MINUTER				= "30 minuter";
		public const string	EN_TIMME					= "1 timme";
		public const string	FYRA_TIMMAR					= "4 timmar";

		public const string	INGENKOPIERINGEXTERN		= "Ingen kopiering";
		public const string	ÅTTA_TIMMAR					= "8 timmar";
		public const string	ETT_DYGN					= "1 dygn";
		public const string	TVÅ_DYGN					= "2 dygn";

		public const string	BACKUPFILEONCLOSE			= "backupFileOnClose";
		public const string	BACKUPALLFILESONCLOSE		= "backupAllFilesOnClose";
		public const string	TIMEINTERVALINTERN			= "timeIntervalIntern";
		public const string	TIMEINTERVALEXTERN			= "timeIntervalExtern";
		public const string	NOOFCOPIESINTERN			= "noOfCopiesIntern";
		public const string	NOOFCOPIESEXTERN			= "noOfCopiesExtern";
		public const string	AUTOBACKUP					= "autobackup";


		/// <summary>
		/// Returns milliseconds. For example, "15 minuter" gives 15 * 60000 = 900000. ÅTTA_TIMMAR
		/// is matched here as well, so "8 timmar" gives 28800000 instead of falling through to 0.
		/// </summary>
		public static double GetInternInterval (string interval)
		{
			double HOUR = 60*60*1000;
			double MIN = 60*1000;
			switch (interval)
			{
				// The default case shares the first case's return, so null or unknown text gives
				// 0.
				default:
				case INGENKOPIERINGINTERN:	return 0;
				case FEM_MINUTER:		return 5*MIN;
				case FEMTON_MINUTER:		return 15*MIN;
				case TRETTIO_MINUTER:		return 30*MIN;
				case EN_TIMME:			return 1*HOUR;
				case FYRA_TIMMAR:		return 4*HOUR;
				case ÅTTA_TIMMAR:		return 8*HOUR;
			}
		}

		/// <summary>
		/// For example, "2 dygn" gives 48 * 3600000 = 172800000 ms. Intern-only labels such as "1
		/// timme" fall to default and give 0.
		/// </summary>
		public static double GetExternInterval (string interval)
		{
			double HOUR = 60*60*1000;
			switch (interval)
			{
				default:
				case INGENKOPIERINGEXTERN:	return 0;
				case ÅTTA_TIMMAR:		return 8*HOUR;
				case ETT_DYGN:			return 24*HOUR;
				case TVÅ_DYGN:			return 48*HOUR;
			}
		}
	}
}
