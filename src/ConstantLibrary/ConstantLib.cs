/*
 * Holds compile-time constants shared across the program: display names, two type codes, a file
 * name, and a set of backslash-separated paths. Each path and the file name embed the year string,
 * so each year's values sit under their own path.
 */
namespace ConstantLibrary
{
    public class ConstantLib
    {
        /// <summary>
        /// currYearStr must be kept equal to currYear by hand, because the paths and file name
        /// below are built from currYearStr only. Being const, these values are copied into callers
        /// at compile time, so other assemblies must be rebuilt after a change.
        /// </summary>
        public const int currYear = 2017;
        public const string currYearStr = "2017";
        public const string WINAME = "Winportfölj";
        public const string WINBOKNAME = "Winbokslut";
        public const string KLIENTNAME = "BL Klient Besk ";
        /// <summary>
        /// These two type codes are strings, not ints.
        /// </summary>
        public const string DATABASE_ACCESS = "1";
        public const string DATABASE_SQL = "2";
        public const string DATABASEPATH = @"Software\BL\BL Klient\BL Klient Besk " + currYearStr + @"\mappar\data";
        public const string DATABASETYPE = @"Software\BL\BL Klient\BL Klient Besk " + currYearStr + @"\databas\typ";
        public const string DATABASESQLSERVERDATABASENAME = @"Software\BL\BL Klient\BL Klient Besk " + currYearStr + @"\databas\namn";
        public const string DATABASESSERVER = @"Software\BL\BL Klient\BL Klient Besk " + currYearStr + @"\databas\server";
        public const string DATABASELOSENORD = @"Software\BL\BL Klient\BL Klient Besk " + currYearStr + @"\databas\losenord";
        public const string DATABASEANVANDARNAMN = @"Software\BL\BL Klient\BL Klient Besk " + currYearStr + @"\databas\anvandarnamn";
        /// <summary>
        /// This file name gets the same year suffix as the paths above.
        /// </summary>
        public const string DATABASENAME = "db" + currYearStr + ".mdb";
        public const string DEFAULTHANDLAGGARE = @"Software\BL\BL Klient\BL Klient Besk " + currYearStr + @"\basuppgifter\defaulthandlaggare";
    }
}
