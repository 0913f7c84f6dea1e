/*
 * Holds the compile-time constants for a yearly tax program: version strings, file extensions,
 * folder names, rates and amounts per tax year, registry key paths, and short status codes.
 * Everything is const except GetVersionIndex in the nested Versions class, which turns a version
 * string into its position in the declared release order. Most registry paths are built by const
 * string concatenation on REGPATH or PREVYEARREGPATH, so changing one root moves every key derived
 * from it. Several yearly values are repeated as separate literals, and these have to be kept
 * consistent by hand when the year changes.
 */
namespace WinSkattConstants {
  using System;

  /// <summary>
  /// Constant variables.
  /// </summary>
  static class Constants {
    public const string APPNAME = "BL Skatt";
    public const string PROG_NAME = "winskatt"; // Obs! Måste vara gemener!
    /// <summary>
    /// Format : YYYY.Y.XXX. Y = Årets skatt, XXX = Löpnr för support
    /// </summary>
    public const string PROGRAM_VERSION = "2017.7.103";
    /// <summary>
    /// Concatenation of two consts is itself a const, so this name always carries the current
    /// PROGRAM_VERSION without any runtime formatting.
    /// </summary>
    public const string PROGRAM_NAME = "BL Skatt " + PROGRAM_VERSION;
    /// <summary>
    /// Ändra med varje år.
    /// </summary>
    public class Versions {
      /// <summary>
      /// Each constant's identifier is its value with dots turned into underscores, and the
      /// constants are declared in release order. GetVersionIndex relies on that order: the
      /// position here is the index it returns.
      /// </summary>
      public const string v2013_1_101 = "2013.1.101";
      public const string v2013_2_101 = "2013.2.101";
      public const string v2013_2_102 = "2013.2.102";
      public const string v2013_3_101 = "2013.3.101";
      public const string v2013_3_102 = "2013.3.102";
      public const string v2013_3_103 = "2013.3.103";
      public const string v2013_3_104 = "2013.3.104";
      public const string v2013_4_101 = "2013.4.101";
      public const string v2013_4_102 = "2013.4.102";
      public const string v2013_4_103 = "2013.4.103";
      public const string v2013_5_101 = "2013.5.101";
      public const string v2013_5_102 = "2013.5.102";
      public const string v2013_5_103 = "2013.5.103";
      public const string v2013_5_104 = "2013.5.104";
      public const string v2013_5_105 = "2013.5.105";
      public const string v2013_5_106 = "2013.5.106";
      public const string v2013_5_107 = "2013.5.107";
      public const string v2013_10_101 = "2013.10.101";
      public const string v2013_10_102 = "2013.10.102";
      public const string v2013_11_101 = "2013.11.101";
      public const string v2013_11_102 = "2013.11.102";
      public const string v2013_11_103 = "2013.11.103";
      public const string v2013_12_101 = "2013.12.101";
      public const string v2013_12_102 = "2013.12.102";
      public const string v2013_12_103 = "2013.12.103";
      public const string v2013_13_101 = "2013.13.101";
      public const string v2013_13_102 = "2013.13.102";
      public const string v2013_13_103 = "2013.13.103";
      public const string v2013_13_104 = "2013.13.104";
      public const string v2013_13_105 = "2013.13.105";
      public const string v2013_13_106 = "2013.13.106";
      public const string v2014_1_101 = "2014.1.101";
      public const string v2014_2_101 = "2014.2.101";
      public const string v2014_2_102 = "2014.2.102";
      public const string v2014_3_101 = "2014.3.101";
      public const string v2014_4_101 = "2014.4.101";
      public const string v2014_4_102 = "2014.4.102";
      public const string v2014_5_101 = "2014.5.101";
      public const string v2014_5_102 = "2014.5.102";
      public const string v2014_5_103 = "2014.5.103";
      public const string v2014_5_104 = "2014.5.104";
      public const string v2014_5_105 = "2014.5.105";
      public const string v2015_1_101 = "2015.1.101";
      public const string v2015_2_101 = "2015.2.101";
      public const string v2015_3_101 = "2015.3.101";
      public const string v2015_4_101 = "2015.4.101";
      public const string v2015_5_101 = "2015.5.101";
      public const string v2015_5_102 = "2015.5.102";
      public const string v2015_5_103 = "2015.5.103";
      public const string v2016_1_101 = "2016.1.101";
      public const string v2016_1_102 = "2016.1.102";
      public const string v2016_2_101 = "2016.2.101";
      public const string v2016_3_101 = "2016.3.101";
      public const string v2016_3_102 = "2016.3.102";
      public const string v2016_4_101 = "2016.4.101";
      public const string v2016_5_101 = "2016.5.101";
      public const string v2016_5_102 = "2016.5.102";
      public const string v2017_1_101 = "2017.1.101";
      public const string v2017_2_101 = "2017.2.101";
      public const string v2017_3_101 = "2017.3.101";
      public const string v2017_4_101 = "2017.4.101";
      public const string v2017_4_102 = "2017.4.102";
      public const string v2017_5_101 = "2017.5.101";
      public const string v2017_6_101 = "2017.6.101";
      public const string v2017_7_101 = "2017.7.101";
      public const string v2017_7_102 = "2017.7.102";
      public const string v2017_7_103 = "2017.7.103";
      /// <summary>
      /// Matches the number of version constants above, 31 + 11 + 7 + 8 + 10 = 67, which are
      /// indices 0 to 66 in GetVersionIndex. It is not computed, so adding a version means raising
      /// it by hand.
      /// </summary>
      public const int numVersions = 67;

      /// <summary>
      /// Returns the release-order position of a known version string, from 0 for the first
      /// constant to 66 for the current program version. Comparing these indices gives the correct
      /// order where plain string comparison does not: "2013.10.101" sorts before "2013.2.101" as
      /// text, but its index is 17 against 1. Any unknown string, including null (== on strings
      /// compares by value and is simply false for null), reaches the else branch and throws
      /// instead of returning a value.
      /// </summary>
      public static int GetVersionIndex(string version) {
        int index = 65535;

        // The branches are tested top to bottom and every constant value is distinct, so at most
        // one branch matches. The final branch compares against PROGRAM_VERSION instead of
        // v2017_7_103. The two are equal today, so that string gets 66; once PROGRAM_VERSION
        // changes, the old value no longer matches any branch unless a branch for it is added.
        if (version == v2013_1_101) index = 0;
        else if (version == v2013_2_101) index = 1;
        else if (version == v2013_2_102) index = 2;
        else if (version == v2013_3_101) index = 3;
        else if (version == v2013_3_102) index = 4;
        else if (version == v2013_3_103) index = 5;
        else if (version == v2013_3_104) index = 6;
        else if (version == v2013_4_101) index = 7;
        else if (version == v2013_4_102) index = 8;
        else if (version == v2013_4_103) index = 9;
        else if (version == v2013_5_101) index = 10;
        else if (version == v2013_5_102) index = 11;
        else if (version == v2013_5_103) index = 12;
        else if (version == v2013_5_104) index = 13;
        else if (version == v2013_5_105) index = 14;
        else if (version == v2013_5_106) index = 15;
        else if (version == v2013_5_107) index = 16;
        else if (version == v2013_10_101) index = 17;
        else if (version == v2013_10_102) index = 18;
        else if (version == v2013_11_101) index = 19;
        else if (version == v2013_11_102) index = 20;
        else if (version == v2013_11_103) index = 21;
        else if (version == v2013_12_101) index = 22;
        else if (version == v2013_12_102) index = 23;
        else if (version == v2013_12_103) index = 24;
        else if (version == v2013_13_101) index = 25;
        else if (version == v2013_13_102) index = 26;
        else if (version == v2013_13_103) index = 27;
        else if (version == v2013_13_104) index = 28;
        else if (version == v2013_13_105) index = 29;
        else if (version == v2013_13_106) index = 30;
        else if (version == v2014_1_101) index = 31;
        else if (version == v2014_2_101) index = 32;
        else if (version == v2014_2_102) index = 33;
        else if (version == v2014_3_101) index = 34;
        else if (version == v2014_4_101) index = 35;
        else if (version == v2014_4_102) index = 36;
        else if (version == v2014_5_101) index = 37;
        else if (version == v2014_5_102) index = 38;
        else if (version == v2014_5_103) index = 39;
        else if (version == v2014_5_104) index = 40;
        else if (version == v2014_5_105) index = 41;
        else if (version == v2015_1_101) index = 42;
        else if (version == v2015_2_101) index = 43;
        else if (version == v2015_3_101) index = 44;
        else if (version == v2015_4_101) index = 45;
        else if (version == v2015_5_101) index = 46;
        else if (version == v2015_5_102) index = 47;
        else if (version == v2015_5_103) index = 48;
        else if (version == v2016_1_101) index = 49;
        else if (version == v2016_1_102) index = 50;
        else if (version == v2016_2_101) index = 51;
        else if (version == v2016_3_101) index = 52;
        else if (version == v2016_3_102) index = 53;
        else if (version == v2016_4_101) index = 54;
        else if (version == v2016_5_101) index = 55;
        else if (version == v2016_5_102) index = 56;
        else if (version == v2017_1_101) index = 57;
        else if (version == v2017_2_101) index = 58;
        else if (version == v2017_3_101) index = 59;
        else if (version == v2017_4_101) index = 60;
        else if (version == v2017_4_102) index = 61;
        else if (version == v2017_5_101) index = 62;
        else if (version == v2017_6_101) index = 63;
        else if (version == v2017_7_101) index = 64;
        else if (version == v2017_7_102) index = 65;
        else if (version == PROGRAM_VERSION) index = 66;     
        else {
          // Callers get a NotSupportedException rather than a sentinel index, so code that uses
          // the result as an array index or for ordering never sees an out-of-range number.
          throw new NotSupportedException("GetVersionIndex tried to handle an invalid version.");
        }
        // Reached only after a branch has matched, so index is then between 0 and 66.
        return index;
      }
    }

    /// <summary>
    /// Both extensions include the leading dot, so they can be appended directly to a base file
    /// name. They differ only in the digit that separates the current year's files from the
    /// previous year's.
    /// </summary>
    public const string PROGRAMEXTSTRING      = ".sk7";
    public const string PROGRAMEXTSTRINGPREYEAR = ".sk6";
    /// <summary>
    /// Ändra med varje år.
    /// </summary>
    public const string CLOUDBASEFOLDER       = "BL Skatt 2017";
    /// <summary>
    /// A plain subfolder name with no path separators. It can therefore be joined under
    /// CLOUDBASEFOLDER or PREVIOUS_CLOUDBASEFOLDER alike.
    /// </summary>
    public const string CLOUDDEKFOLDER        = "Skattefiler";
    /// <summary>
    /// Ändra med varje år.
    /// </summary>
    public const string PREVIOUS_CLOUDBASEFOLDER       = "BL Skatt 2016";
    /// <summary>
    /// The \n escapes split this value into three separate lines when it is shown as multi-line
    /// text.
    /// </summary>
    public const string SELVIDOR_SEND_ADRESS    = "Exempelföretaget AB\nBox 1\n000 00 Exempelort";
    public const string SELVIDOR_SUPPORT_TELEPHONE = "0000-00 00 04";
    public const string SELVIDOR_SUPPORT_EMAIL  = "support@skatteprogram.example";
    public const string SELVIDOR_SALE_TELEPHONE = "0000-00 00 00";
    public const string SELVIDOR_FAX            = "0000-00 00 01";
    public const string SELVIDOR_ADMIN_TELEPHONE = "0000-00 00 09";

    /// <summary>
    /// Given without a scheme prefix, so any code that opens it as a link has to add one.
    /// </summary>
    public const string SELVIDOR_WEBPAGE = "www.skatteprogram.example";

    /// <summary>
    /// Ändra med varje år.
    /// </summary>
    public const string PREV_BESKATTNINGS_AR_STR = "2016";
    /// <summary>
    /// These three year strings step by one in order, previous, current, next. They are kept as
    /// strings, not numbers.
    /// </summary>
    public const string CURRENT_BESKATTNINGS_AR_STR = "2017";
    /// <summary>
    /// Ändra med varje år.
    /// </summary>
    public const string NEXT_BESKATTNINGS_AR_STR = "2018";
    /// <summary>
    /// Ändra med varje år, skriv in i format today <= YYYYMMDD <= today.
    /// </summary>
    public const string FULL_YEAR            = "20170101-20171231";
    /// <summary>
    /// Fixed period code, independent of the yearly strings above.
    /// </summary>
    public const string CURRENT_PERIOD = "P1";
    /// <summary>
    /// Ändra med varje schablonjustering och skicka ut respektive versions/datum till BL Skatt.
    /// </summary>
    public const double SLR                   = 0.0027; 
    /// <summary>
    /// Derived values written out by hand: 0.0127 is SLR + 0.01, 0.0527 is SLR + 0.05 and 0.0627 is
    /// SLR + 0.06 (the long tails are double rounding). Because they are literals, changing SLR
    /// does not update them.
    /// </summary>
    public const double SLR_PLUSS_1           = 0.0127; 
    public const double SLR_PLUSS_5           = 0.052700000000000004; 
    public const double SLR_PLUSS_6           = 0.06269999999999999;
    /// <summary>
    /// Denna värden ändras efterhand som vi går mot nästa år. Skicka även ut uppdatering till de som har Besk XXXX - True or false
    /// </summary>
    public const double SLR_NEXT_YEAR         = 0.0049; 
    /// <summary>
    /// Rates are stored as fractions, not percentages, so 0.30 here means thirty percent when
    /// multiplied with an amount.
    /// </summary>
    public const double PFOND_PERCENT         = 0.30;
    /// <summary>
    /// The NY_ rate is a separate constant with the same value as the one above it, so each can be
    /// changed independently.
    /// </summary>
    public const double HEL_SMAHUS_FASTIGHETSSKATT_PROCENT = 0.01;
    public const double NY_HEL_SMAHUS_FASTIGHETSSKATT_PROCENT = 0.01;

    /// <summary>
    /// Each HALV_ rate is exactly half of its HEL_ counterpart: 0.0075 / 2 = 0.00375 and 0.003 / 2
    /// = 0.0015. The NY_ copies repeat the same pairs, so changing one rate needs its half and its
    /// NY_ copies checked too.
    /// </summary>
    public const double HEL_SMAHUS_FASTIGHETSAVGIFT_PROCENT = 0.0075;
    public const double HALV_SMAHUS_FASTIGHETSAVGIFT_PROCENT = 0.00375;
    public const double NY_HEL_SMAHUS_FASTIGHETSAVGIFT_PROCENT = 0.0075;
    public const double NY_HALV_SMAHUS_FASTIGHETSAVGIFT_PROCENT = 0.00375;
    public const double HEL_HYRES_FASTIGHETSAVGIFT_PROCENT = 0.003;
    public const double HALV_HYRES_FASTIGHETSAVGIFT_PROCENT = 0.0015;
    public const double NY_HEL_HYRES_FASTIGHETSAVGIFT_PROCENT = 0.003;
    public const double NY_HALV_HYRES_FASTIGHETSAVGIFT_PROCENT = 0.0015;

    /// <summary>
    /// Its NY_ twin below holds the same 0.01 as a separate literal.
    /// </summary>
    public const double TOMTSMAHUS = 0.01;

        public const double NY_TOMTSMAHUS = 0.01;

    /// <summary>
    /// Its NY_ twin below holds the same 0.004 as a separate literal.
    /// </summary>
    public const double TOMTHYRESHUSUNDERUPPFORANDE = 0.004;

    public const double NY_TOMTHYRESHUSUNDERUPPFORANDE = 0.004;
    /// <summary>
    /// The same fraction convention applies here: 0.005 is half a percent and 0.022 is 2.2 percent.
    /// </summary>
    public const double FASTIGHETSSKATT_LOKALER_PROCENT = 0.01;
    public const double FASTIGHETSSKATT_INDUSTRI_PROCENT = 0.005;
    public const double FASTIGHETSSKATT_VATTENKRAFT_PROCENT = 0.022;
    public const double FASTIGHETSSKATT_VINDKRAFTVERK_PROCENT = 0.002;
    public const double NY_FASTIGHETSSKATT_VATTENKRAFT_PROCENT = 0.022;
    /// <summary>
    /// Three distinct values, 0, 1 and 2, ordered previous &lt; this &lt; next, so a selector can
    /// be compared numerically as well as tested for equality.
    /// </summary>
    public const          long   IS_PREV_YEAR = 0;
    public const          long   IS_THIS_YEAR = 1;
    public const          long   IS_NEXT_YEAR = 2;
    /// <summary>
    /// One rate per year under the TAX_ naming up to 2013, then BESK_ names from 2013 on, so 2013
    /// appears under both names with different values.
    /// </summary>
    public const          double WF_STATSLANERANTA_TAX_1998 = 0.0617;
    public const          double WF_STATSLANERANTA_TAX_1999 = 0.0438;
    public const          double WF_STATSLANERANTA_TAX_2000 = 0.0557;
    public const          double WF_STATSLANERANTA_TAX_2001 = 0.0506;
    public const          double WF_STATSLANERANTA_TAX_2002 = 0.0494;
    public const          double WF_STATSLANERANTA_TAX_2003 = 0.0485;
    public const          double WF_STATSLANERANTA_TAX_2004 = 0.0471;
    public const          double WF_STATSLANERANTA_TAX_2005 = 0.0395;
    public const          double WF_STATSLANERANTA_TAX_2006 = 0.0326;
    public const          double WF_STATSLANERANTA_TAX_2007 = 0.0354;
    public const          double WF_STATSLANERANTA_TAX_2008 = 0.0416;
    public const          double WF_STATSLANERANTA_TAX_2009 = 0.0289;
    public const          double WF_STATSLANERANTA_TAX_2010 = 0.0320;
    public const          double WF_STATSLANERANTA_TAX_2011 = 0.0284;
    public const          double WF_STATSLANERANTA_TAX_2012 = 0.0165;
    public const          double WF_STATSLANERANTA_TAX_2013 = 0.0149;
    public const          double WF_STATSLANERANTA_BESK_2013 = 0.0209;
    public const          double WF_STATSLANERANTA_BESK_2014 = 0.0090;
    public const          double WF_STATSLANERANTA_BESK_2015 = 0.0065;
    /// <summary>
    /// Equals SLR (0.0027), and BESK_2017 below equals SLR_NEXT_YEAR (0.0049). These are separate
    /// literals that are not linked to each other.
    /// </summary>
    public const          double WF_STATSLANERANTA_BESK_2016 = 0.0027;
    public const          double WF_STATSLANERANTA_BESK_2017 = 0.0049;

    /// <summary>
    /// The names switch from BASBELOPP_ to INKOMSTBASBELOPP_ at 2005, so no single name prefix
    /// covers the whole year range.
    /// </summary>
    public const long BASBELOPP_1993       = 34400;
    public const long BASBELOPP_1994       = 35200;
    public const long BASBELOPP_1995       = 35700;
    public const long BASBELOPP_1996       = 36200;
    public const long BASBELOPP_1997       = 36300;
    public const long BASBELOPP_1998       = 36400;
    public const long BASBELOPP_1999       = 36400;
    public const long BASBELOPP_2000       = 36600;
    public const long BASBELOPP_2001       = 36900;
    public const long BASBELOPP_2002       = 37900;
    public const long BASBELOPP_2003       = 38600;
    public const long BASBELOPP_2004       = 39300;
    public const long INKOMSTBASBELOPP_2005       = 43300;
    public const long INKOMSTBASBELOPP_2006       = 44500;
    public const long INKOMSTBASBELOPP_2007       = 45900;
    public const long INKOMSTBASBELOPP_2008       = 48000;
    public const long INKOMSTBASBELOPP_2009       = 50900;
    public const long INKOMSTBASBELOPP_2010       = 51100;
    public const long INKOMSTBASBELOPP_2011       = 52100;
    public const long INKOMSTBASBELOPP_2012       = 54600;
    public const long INKOMSTBASBELOPP_2013 = 56600;
    public const long INKOMSTBASBELOPP_2014 = 56900;
    public const long INKOMSTBASBELOPP_2015 = 58100;
    public const long INKOMSTBASBELOPP_2016 = 59300;
    public const long INKOMSTBASBELOPP_2017 = 61500;
    public const long INKOMSTBASBELOPP_2018 = 62500;

    /// Ändra med varje år.

    public const long BASBELOPP_PREV_YEAR = 44300;
    /// <summary>
    /// The three values rise by 500 and then 700 from previous to next year. Nothing in this file
    /// ties them to the per-year table.
    /// </summary>
    public const long BASBELOPP_THIS_YEAR       = 44800; // Detta värde kan behöva ändras efterhand som skatteregler för nästa år kommer ut
    public const long BASBELOPP_NEXT_YEAR       = 45500;
    /// <summary>
    /// Ändra med varje schablonjustering och skicka ut respektive versions/datum till BL Skatt.
    /// </summary>
    public const double BILAVDRAG_KR_MIL = 18.50;
    public const long   BILAVDRAGSGOLV_THIS_YEAR = 11000;
    /// <summary>
    /// Denna värden ändras efterhand som vi går mot nästa år. Skicka även ut uppdatering till de som har Besk XXXX - True or false
    /// </summary>
    public const long   BILAVDRAGSGOLV_NEXT_YEAR = 11000;
    /// <summary>
    /// Separate per-mil amounts for the two fuel types. They are paired with a floor that has THIS
    /// and NEXT year variants.
    /// </summary>
    public const double TJBILAVDRAG_KR_MIL_BENSIN = 9.50;
    public const double TJBILAVDRAG_KR_MIL_DISEL = 6.50;
    public const long   TJANSTOVRIGAGOLV_THIS_YEAR = 5000;
    public const long   TJANSTOVRIGAGOLV_NEXT_YEAR = 5000;
    /// <summary>
    /// These three equal INKOMSTBASBELOPP_2016, _2017 and _2018 (59300, 61500, 62500), but they are
    /// independent literals, so a change to one table does not reach the other.
    /// </summary>
    public const long INKOMSTBASBELOPP_PREV_YEAR   = 59300;
    public const long INKOMSTBASBELOPP_THIS_YEAR   = 61500; // Denna ändras så småningom i Besk ÅÅÅÅ's Preliminär skatt - T.Ex. Brytpunkt
    public const long INKOMSTBASBELOPP_NEXT_YEAR   = 62500; // Denna ändras så småningom i Besk ÅÅÅÅ's Preliminär skatt - T.Ex. Brytpunkt
    /// <summary>
    /// Each break point has THIS_YEAR and NEXT_YEAR variants. The pensioner pair has only THIS_YEAR
    /// constants, so next-year code cannot pick up a pensioner value from here.
    /// </summary>
    public const long BRYTPUNKT_INKL_GRUNDAVDRAG_THIS_YEAR = 452100;
    public const long BRYTPUNKT_INKL_GRUNDAVDRAG_NEXT_YEAR = 468700;
    public const long BRYTPUNKT_HIGH_INKL_GRUNDAVDRAG_THIS_YEAR = 651700;
    public const long BRYTPUNKT_HIGH_INKL_GRUNDAVDRAG_NEXT_YEAR = 675700;
    public const long BRYTPUNKT_PENSIONAR_INKL_GRUNDAVDRAG_THIS_YEAR = 478100;
    public const long BRYTPUNKT_PENSIONAR_HIGH_INKL_GRUNDAVDRAG_THIS_YEAR = 670600;
    /// <summary>
    /// Whole kronor amounts as long, with no fractional part.
    /// </summary>
    public const long GRUNDFASTIGHETSAVGIFT = 6000;
    public const long GRUNDFASTIGHETSAVGIFTLAGENHET = 1027;
    /// <summary>
    /// Year values kept as strings, one apart between THIS and NEXT. Comparing them numerically
    /// requires parsing first.
    /// </summary>
    public const string PENSIONARSAR_THIS_YEAR      = "1952";
    public const string PENSIONARSAR_NEXT_YEAR      = "1953";
    public const long   GRUNDSPARRBELOPPFASTIGHETSAVGIFT      = 2800;
    /// <summary>
    /// Fixed amounts that carry their year in the name. They are not part of the THIS/NEXT
    /// rollover.
    /// </summary>
    public const long GRUND_PBB_2008                          = 41000;
    public const long GRUND_IBB_2008                          = 48000;
    /// <summary>
    /// Each name ends with the four digits of its own value (0.2426 to 2426), so a changed value
    /// would leave a misleading name.
    /// </summary>
    public const double LONESKATT_PROCENT_2426                = 0.2426;
    public const double LONESKATT_PROCENT_2242                = 0.2242;
    public const double LONESKATT_PROCENT_2139                = 0.2139;
    public const double LONESKATT_PROCENT_1789                = 0.1789;
    /// <summary>
    /// The suffix encodes the value in tenths of a percent, for example 270 for 0.27.
    /// </summary>
    public const double AVKASTNINGS_PROCENT_300               = 0.30;
    public const double AVKASTNINGS_PROCENT_270               = 0.27; 
    public const double AVKASTNINGS_PROCENT_150               = 0.15;
    /// <summary>
    /// Stored as a string like the PENSIONARSAR_ values, not as a number.
    /// </summary>
    public const string PENSION_GAMLA_SYSTEMET                = "1937";
    public const string DODSBO_TIDIGARE                       = "Dödsbo 2012 eller tidigare";
    /// <summary>
    /// Two fixed display strings that differ only in the year they mention. Both exist, so code can
    /// choose between them.
    /// </summary>
    public const string DODSBO_TIDIGARE_NEW                  = "Dödsbo 2013 eller tidigare";
    /// <summary>
    /// Ändra med varje år
    /// </summary>
    public const string REGPATH               =  "Software\\BL\\BL Skatt\\BL Skatt besk 2017";
    /// <summary>
    /// Ändra med varje år
    /// </summary>
    public const string PREVYEARREGPATH       =  "Software\\BL\\BL Skatt\\BL Skatt besk 2016";
    /// <summary>
    /// Unlike every other path here, this one ends with a backslash. Anything appended to it must
    /// not start with another separator.
    /// </summary>
    public const string HIDDENREGPATH         =  "Software\\MyDesktopGUIManager\\"; 
    /// <summary>
    /// Marked as shared: it sits under the current-year REGPATH and has no previous-year twin.
    /// </summary>
    public const string GRIDVIEWCOLUMNS       =  REGPATH + "\\gridviewcolumns"; // gemensam

    /// <summary>
    /// The doubled backslashes are C# escapes, so the resulting key is REGPATH followed by
    /// \mappar\program. Every path built this way moves automatically when REGPATH changes.
    /// </summary>
    public const string PROGRAMPATH           =  REGPATH + "\\mappar\\program"; 
    public const string DATAPATH              =  REGPATH + "\\mappar\\data";  
    /// <summary>
    /// Each PREVYEAR constant in this block repeats the current-year subkey under PREVYEARREGPATH,
    /// so the two keys of a pair differ only in their root.
    /// </summary>
    public const string PREVYEARDATAPATH      =  PREVYEARREGPATH + "\\mappar\\data";  
    public const string BASSRU_ORGNR          =  REGPATH + "\\basuppgifterSRU\\organisationsnummer";
    public const string PREVYEARBASSRU_ORGNR  =  PREVYEARREGPATH + "\\basuppgifterSRU\\organisationsnummer";

    public const string BASSRU_FTG            =  REGPATH + "\\basuppgifterSRU\\foretag";
    public const string PREVYEARBASSRU_FTG    =  PREVYEARREGPATH + "\\basuppgifterSRU\\foretag";
    public const string BASSRU_GATA           =  REGPATH + "\\basuppgifterSRU\\gatuadress";
    public const string PREVYEARBASSRU_GATA   =  PREVYEARREGPATH + "\\basuppgifterSRU\\gatuadress";
    public const string BASSRU_POSTNR         =  REGPATH + "\\basuppgifterSRU\\postnummer";
    public const string PREVYEARBASSRU_POSTNR =  PREVYEARREGPATH + "\\basuppgifterSRU\\postnummer";
    public const string BASSRU_POSTORT        =  REGPATH +  "\\basuppgifterSRU\\postort";
    public const string PREVYEARBASSRU_POSTORT=  PREVYEARREGPATH +  "\\basuppgifterSRU\\postort";
    public const string BASSRU_AVD            =  REGPATH + "\\basuppgifterSRU\\avdelning";
    public const string PREVYEARBASSRU_AVD    =  PREVYEARREGPATH + "\\basuppgifterSRU\\avdelning";
    public const string BASSRU_NAMN           =  REGPATH + "\\basuppgifterSRU\\namn"; 
    public const string PREVYEARBASSRU_NAMN   =  PREVYEARREGPATH + "\\basuppgifterSRU\\namn"; 
    public const string BASSRU_EMAIL          =  REGPATH + "\\basuppgifterSRU\\email";
    public const string PREVYEARBASSRU_EMAIL  =  PREVYEARREGPATH + "\\basuppgifterSRU\\email";
    public const string BASSRU_TELEFON        =  REGPATH + "\\basuppgifterSRU\\telefon";
    public const string PREVYEARBASSRU_TELEFON=  PREVYEARREGPATH + "\\basuppgifterSRU\\telefon";
    public const string BASSRU_FAX            =  REGPATH + "\\basuppgifterSRU\\fax";
    public const string PREVYEARBASSRU_FAX    =  PREVYEARREGPATH + "\\basuppgifterSRU\\fax";
    /// <summary>
    /// Unlike most keys here, this subkey has no PREVYEAR twin.
    /// </summary>
    public const string BASSRU_ENHET          =  REGPATH + "\\basuppgifterSRU\\enhet";
    public const string BASSRU_EXPORTDATUM    =  REGPATH + "\\basuppgifterSRU\\exportDatum";
    public const string PREVYEARBASSRU_EXPORTDATUM =  PREVYEARREGPATH + "\\basuppgifterSRU\\exportDatum";
    public const string BASSRU_PATH_ETJANST    =  REGPATH + "\\basuppgifterSRU\\bibliotekEtjanst";
    public const string PREVYEARBASSRU_PATH_ETJANST    =  PREVYEARREGPATH + "\\basuppgifterSRU\\bibliotekEtjanst";
    /// <summary>
    /// This subkey has no PREVYEAR twin either.
    /// </summary>
    public const string BASSRU_FIRSTTIME_SRUELDA    =  REGPATH + "\\basuppgifterSRU\\forstaSRUELDAversionen";
    /// <summary>
    /// The firm details live in their own subkey group, separate from basuppgifterSRU, under the
    /// same REGPATH root.
    /// </summary>
    public const string BYRAUPPGIFT_NAMN      =  REGPATH + "\\byrauppgifter\\namn";
    public const string BYRAUPPGIFT_ORGNR     =  REGPATH + "\\byrauppgifter\\organisationsnummer";
    public const string BYRAUPPGIFT_TELEFON   =  REGPATH + "\\byrauppgifter\\telefon";
    public const string BYRAUPPGIFT_ADRESS    =  REGPATH + "\\byrauppgifter\\adress";
    public const string BYRAUPPGIFT_POSTNR    =  REGPATH + "\\byrauppgifter\\postnummer";
    public const string BYRAUPPGIFT_POSTORT   =  REGPATH + "\\byrauppgifter\\postort";
    public const string BYRAUPPGIFT_KONTAKT   =  REGPATH + "\\byrauppgifter\\kontaktperson";
    /// <summary>
    /// This group uses the subkey skattekontor. Its PREV twins follow below.
    /// </summary>
    public const string SKADRADB_NAMN   =  REGPATH + "\\skattekontor\\namn";
    public const string SKADRADB_ADRESS   =  REGPATH + "\\skattekontor\\adress";
    public const string SKADRADB_POSTADRESS   =  REGPATH + "\\skattekontor\\postadress";
    public const string SKADRADB_ID    =  REGPATH + "\\skattekontor\\id";

    /// <summary>
    /// The same relative subkeys as the current-year firm and office entries, rooted at
    /// PREVYEARREGPATH instead.
    /// </summary>
    public const string PREVBYRAUPPGIFT_NAMN      =  PREVYEARREGPATH + "\\byrauppgifter\\namn";
    public const string PREVBYRAUPPGIFT_ORGNR     =  PREVYEARREGPATH + "\\byrauppgifter\\organisationsnummer";
    public const string PREVBYRAUPPGIFT_TELEFON   =  PREVYEARREGPATH + "\\byrauppgifter\\telefon";
    public const string PREVBYRAUPPGIFT_ADRESS    =  PREVYEARREGPATH + "\\byrauppgifter\\adress";
    public const string PREVBYRAUPPGIFT_POSTNR    =  PREVYEARREGPATH + "\\byrauppgifter\\postnummer";
    public const string PREVBYRAUPPGIFT_POSTORT   =  PREVYEARREGPATH + "\\byrauppgifter\\postort";
    public const string PREVBYRAUPPGIFT_KONTAKT   =  PREVYEARREGPATH + "\\byrauppgifter\\kontaktperson";
    public const string PREVSKADRADB_NAMN   =  PREVYEARREGPATH + "\\skattekontor\\namn";
    public const string PREVSKADRADB_ADRESS   =  PREVYEARREGPATH + "\\skattekontor\\adress";
    public const string PREVSKADRADB_POSTADRESS   =  PREVYEARREGPATH + "\\skattekontor\\postadress";
    public const string PREVSKADRADB_ID    =  PREVYEARREGPATH + "\\skattekontor\\id";

    /// <summary>
    /// This subkey sits under basuppgifterSRU even though its name suggests it belongs with the
    /// folder keys under mappar.
    /// </summary>
    public const string IMPORTSRUPATH         =  REGPATH + "\\basuppgifterSRU\\bibliotekSRUImport";
    public const string SIEPATH               =  REGPATH + "\\mappar\\sie";
    public const string PDFPATH               =  REGPATH + "\\mappar\\pdf";
    public const string LICENSPATH            =  REGPATH + "\\mappar\\licens";
    public const string SOKUNDERPATH          =  REGPATH + "\\mappar\\sokUnderMappar";
    /// <summary>
    /// The file-name format has only a current-year key; the file-name type also has a PREVYEAR
    /// twin.
    /// </summary>
    public const string FILNAMNFORMAT         =  REGPATH + "\\filNamn\\filNamnFormat";
    public const string FILNAMNTYP            =  REGPATH + "\\filNamn\\filNamnTyp";
    public const string FILNAMNTYPPREVYEAR            =  PREVYEARREGPATH + "\\filNamn\\filNamnTyp";
    /// <summary>
    /// All print options share the utskrift subkey under REGPATH.
    /// </summary>
    public const string ANGEBLANKETTSOMFORSLAG =  REGPATH + "\\utskrift\\angeBlankettSomForslag";
    public const string UTSKRIFTNOLLOR         =  REGPATH + "\\utskrift\\utskriftNollor";
    public const string TVADECIMALER           =  REGPATH + "\\utskrift\\tvaDecimaler";
    public const string REVERSESIGN            =  REGPATH + "\\utskrift\\reverseSign";
    public const string REVERSESIGN_RR         =  REGPATH + "\\utskrift\\reverseSignRR";
    public const string SKRIVUTMEDFARGWO       =  REGPATH + "\\utskrift\\skrivUtMedFargWO"; // Grafisk utskrift i svart/vitt eller färg
    /// <summary>
    /// The backup folder settings live under mappar, and only the external one has a previous-year
    /// twin.
    /// </summary>
    public const string BACKUPINTERN           =  REGPATH + "\\mappar\\backupintern";
    public const string BACKUPEXTERN           =  REGPATH + "\\mappar\\backupextern";
    public const string PREVYEARBACKUPEXTERN = PREVYEARREGPATH + "\\mappar\\backupextern";
    public const string EXTERNINTERVAL         =  REGPATH + "\\mappar\\externinterval";
    /// <summary>
    /// Plain folder names, not registry paths. Only the top backup folder name carries the year, so
    /// it needs a yearly edit while the three inner names do not.
    /// </summary>
    public const string BACKUPFOLDER           =  "BL Skatt besk 2017 Backup";
    public const string BACKUPINTERNFOLDER     =  "Intern Säkerhetskopiering";
    public const string BACKUPEXTERNFOLDER     =  "Extern Säkerhetskopiering";
    public const string BACKUPEXTERNALLFOLDER     =  "Daglig säkerhetskopiering alla";
    /// <summary>
    /// The settings key and its previous-year twin follow the same REGPATH / PREVYEARREGPATH
    /// pattern.
    /// </summary>
    public const string SETTINGS               =  REGPATH + "\\installningar";
    public const string PREVYEARSETTINGS = PREVYEARREGPATH + "\\installningar";
    /// <summary>
    /// Sits under REGPATH, so the stored version setting is kept separately for each year.
    /// </summary>
    public const string PROGVERSION            =  REGPATH + "\\programversion";
    public const string ANVANDARINFOGENERELL   =  REGPATH + "\\anvandarinfogenerell";
    /// <summary>
    /// Breaks the PREVYEAR pattern: it is a fixed key outside both year roots, so changing
    /// PREVYEARREGPATH does not move it.
    /// </summary>
    public const string PREVYEARANVANDARINFOGENERELL   = "Software\\BL\\winsystem\\anvandarinfogenerell";

    /// <summary>
    /// The per-user info key has a previous-year twin built the usual way.
    /// </summary>
    public const string ANVANDARINFO           =  REGPATH + "\\anvandarinfo";
    public const string PREVYEARANVANDARINFO   = PREVYEARREGPATH + "\\anvandarinfo";
    // Sparas hos kund
    public const string FILELIST               =  REGPATH + "\\filLista";
    // Mappen där basuppgifterna arkiveras
    public const string MAPPBASUPPGIFTER       =  "Basuppgifter";

    /// <summary>
    /// Adminsettings
    /// </summary>
    public const string ENABLECHANGEFILNAMNANDTYPWS = "Software\\BL\\winsystem\\besk2017\\isAdmin\\enableChangeFilnamnAndTypWS";
    /// <summary>
    /// These admin keys are absolute paths with the year written into the literal. Updating REGPATH
    /// does not change them; they have to be edited on their own.
    /// </summary>
    public const string ENABLEDATAMAPPWS          = "Software\\BL\\winsystem\\besk2017\\isAdmin\\enableDataMappWS";
    public const string ENABLEPDFPRINTWS          = "Software\\BL\\winsystem\\besk2017\\isAdmin\\enablePDFPrintWS";
    public const string ENABLESIEMAPPWS           = "Software\\BL\\winsystem\\besk2017\\isAdmin\\enableSIEMappWS";
    public const string ENABLEBACKUPMAPPARWS      = "Software\\BL\\winsystem\\besk2017\\isAdmin\\enableBackupMapparWS";
    /// <summary>
    /// Fixed keys with no year component, so they are shared across yearly installs.
    /// </summary>
    public const string SKATTEVERKETADRESS        = "Software\\BL\\winsystem\\internet\\skatteverketAdress";
    public const string KEY_F                     = "Software\\BL\\winsystem\\internet\\key_f";
    public const string KEY_V                     = "Software\\BL\\winsystem\\internet\\key_v";
    /// <summary>
    /// Four-letter service codes. Each of the three values is distinct.
    /// </summary>
    public const string BS_TJANSTEKOD_INKDEKL     = "UPPI";
    public const string BS_TJANSTEKOD_K10         = "UPPB";
    public const string BS_TJANSTEKOD_LONEKRAV    = "BERA";
    /// <summary>
    /// Seven status codes, each three letters and each distinct, so a stored status maps back to
    /// exactly one constant.
    /// </summary>
    public const string BS_STATUS_EJPABORJAD      = "NST";
    public const string BS_STATUS_PAGAENDE        = "IPG";
    public const string BS_STATUS_FARDIG          = "DND";
    public const string BS_STATUS_HOSKLIENT       = "CSG";
    public const string BS_STATUS_UNDERSKRIVEN    = "SBC";
    public const string BS_STATUS_SRUEXPORTERAD   = "SRU";
    public const string BS_STATUS_INLAMNAD        = "DLD";

  }
}
