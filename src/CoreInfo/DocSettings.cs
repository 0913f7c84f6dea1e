/*
 * Declares an abstract settings base whose only member is a reset hook, and two static classes of
 * string constants used as shared names and status values across apps. Because every member is
 * const, its value is compiled into each caller, so changing a value means rebuilding the code
 * that uses it. C# string equality is case-sensitive, so each key has to be used exactly as it is
 * declared.
 */
using System;
namespace CoreInfo {
    /// <summary>
    /// SerializableAttribute is not inherited, so every concrete settings subclass needs its own
    /// [Serializable] mark to be serializable.
    /// </summary>
    [Serializable]
	public abstract class DocSettings
	{
		/// <summary>
		/// Each derived settings type supplies its own reset logic; the base class holds no state
		/// of its own to clear.
		/// </summary>
		public abstract void ResetDocSettings();
	}
	
	// This class should contain constants that are valid in all apps. Declarations made in this
	// class should be a union of all possible constants that can exist in apps needing it
	public static class AppDataConstants
	{
        /// <summary>
        /// This holds the same string as BasInfoConstants.PersonalNo, so a key built from either
        /// class compares equal. Id, Comments, NoterasIWinKlient and ExtraText1 to ExtraText3
        /// overlap between the two classes in the same way.
        /// </summary>
        public const string PersonalNo = "PersonalNo";
		//Kontroll av program, utifall uppdaterad blankett bakas med gammalt program
		public const string ProgramName = "ProgramName";
		public const string DatumEjPaborjad = "DatumEjPaborjad";
		public const string DatumPaborjad = "DatumPaborjad";
		public const string DatumFardig = "DatumFardig";
		public const string DatumLamnadTillSKM = "DatumLamnadTillSKM";
	    public const string DatumHosKlient = "DatumHosKlient";
	    public const string DatumUnderskriven = "DatumUnderskriven";
	    public const string DatumSRULamnad = "DatumSRULamnad";
	    public const string LamnasViaSRU = "LamnasViaSRU";
	    public const string SRULamnad = "SRULamnad";
		public const string Status = "Status";
		/// <summary>
		/// Status codes are text, not integers, so they only match by exact text: "08" is not equal
		/// to StatusLamnadTillSKM. AppData.ResetAppData uses this value as the starting status.
		/// </summary>
		public const string StatusEjPaborjad = "32";
		public const string StatusFardig = "1";
		public const string StatusPaborjad = "0";
		public const string StatusLamnadTillPRV = "256";
		public const string StatusLamnadTillSKM = "8";
		public const string StatusHosKlient = "2";
		public const string StatusUnderskriven = "4";
		/// <summary>
		/// This constant has the same name as the nested AppData.Rakenskapsar class, but it is only
		/// a key string. Inside this class the name means the constant.
		/// </summary>
		public const string Rakenskapsar = "Rakenskapsar";
        public const string Comments = "Comments";
        public const string Handlaggare = "Handlaggare";
        public const string FilNamn = "FilNamn";
        public const string NoterasIWinKlient = "NoterasIWinKlient";
	    //Basinfo
        public const string Kommun = "Kommun";
		public const string MedlemISvenskaKyrkan = "MedlemISvenskaKyrkan";
		public const string EgenKommunalSkatt = "EgenKommunalSkatt";
        public const string EgenForsamlingsSkatt = "EgenForsamlingsSkatt";
		public const string Forsamling = "Forsamling";
		public const string LfkKod = "LfkKod";
		public const string KommunSkatt = "KommunSkatt";
		public const string ForsamlSkatt = "ForsamlSkatt";
		public const string BegravSkatt = "BegravSkatt";
		public const string ProgramText = "ProgramText";
		public const string ProgramPath = "ProgramPath";
        public const string Fordelningsnyckel = "Fordelningsnyckel";
        public const string Id = "Id";
        public const string Deklarationsombud = "Deklarationsombud";
        public const string MainForm = "MainForm";
        public const string OKToExport = "OKToExport";
        //FB
	    public const string OrgNo = "OrgNo";
        public const string ForetagsNamn = "ForetagsNamn";
	    public const string DatumKontrollerad = "DatumKontrollerad";
        public const string AvsnittIndelningFile = "AvsnittIndelningFile";
        /// <summary>
        /// This differs from AvsnittIndelningFile only by its lower-case prefix, so the two are
        /// separate keys.
        /// </summary>
        public const string wyAvsnittIndelningFile = "wyAvsnittIndelningFile";
        //Framework specific:
        public const string KontoPlan = "KontoPlan";
        public const string ExportedSRUDate = "ExportedSRUDate";
	    public const string Anstand = "Anstand"; //list av Ar
        public const string AnstandsDatumEnligtPlan = "AnstandsDatumEnligtPlan";
        public const string AnstandsDatumIndividuellt = "AnstandsDatumIndividuellt";
	    public const string ForegaendeRakenskapsar = "ForegaendeRakenskapsar";
		
		/// <summary>
		/// AppDataConstants has three text and three numeric extra slots, while BasInfoConstants
		/// has fifteen of each. Code that takes an extra slot from here is limited to 1 to 3.
		/// </summary>
		public const string ExtraText1 = "ExtraText1";
		public const string ExtraText2 = "ExtraText2";
		public const string ExtraText3 = "ExtraText3";
		public const string ExtraNum1 = "ExtraNum1";
		public const string ExtraNum2 = "ExtraNum2";
		public const string ExtraNum3 = "ExtraNum3";
	}

	// This class should contain constants that will not be found in all apps.
	public static class BasInfoConstants {
		public const string PersonalNo = "PersonalNo";
        public const string Name = "Name";
        public const string StreetAddress = "StreetAddress";
        public const string ZipCode = "ZipCode";
        public const string City = "City";
        public const string TelephoneNo = "TelephoneNo";
        public const string TelephoneNoArb = "TelephoneNoArb";
        public const string CustomNo = "CustomNo";
        public const string Id = "Id";
        public const string Arkiverad = "Arkiverad";
        public const string NoterasIWinKlient = "NoterasIWinKlient";
		public const string Country = "Country";
		public const string Civilstand = "Civilstand";
		public const string Sate = "Sate";
		public const string NoAdressFormat = "NoAdressFormat";
		public const string Comments = "Comments";
		public const string Losenord = "Losenord";
		public const string String1 = "String1";
		public const string String2 = "String2";
		public const string String3 = "String3";
		public const string Locked = "Locked";
		public const string LockedBy = "LockedBy";
		/// <summary>
		/// From here on, the values are lower case even though the member names start with a
		/// capital. Since comparison is case-sensitive, "Branch" would not match Branch, which
		/// holds "branch".
		/// </summary>
		public const string Beskrivningavverksamhet = "beskrivningavverksamhet";
		public const string Branch = "branch";
		public const string Speciellalagar = "speciellalagar";
		public const string Ovrigviktiginfo = "ovrigviktiginfo";
		public const string Foretagetsregdatum = "foretagetsregdatum";
		public const string Uppdragsavtalunderskrivet = "uppdragsavtalunderskrivet";
		public const string Evreviderat = "evreviderat";
		public const string Infoomverksamhetenkommentar = "infoomverksamhetenkommentar";
		
		/// <summary>
		/// The extra slots keep their capitalised values, unlike the lower-case keys just above, so
		/// both casing styles appear within this class.
		/// </summary>
		public const string ExtraText1 = "ExtraText1";
		public const string ExtraText2 = "ExtraText2";
		public const string ExtraText3 = "ExtraText3";
		public const string ExtraText4 = "ExtraText4";
		public const string ExtraText5 = "ExtraText5";
		public const string ExtraText6 = "ExtraText6";
		public const string ExtraText7 = "ExtraText7";
		public const string ExtraText8 = "ExtraText8";
		public const string ExtraText9 = "ExtraText9";
		public const string ExtraText10 = "ExtraText10";
		public const string ExtraText11 = "ExtraText11";
		public const string ExtraText12 = "ExtraText12";
		public const string ExtraText13 = "ExtraText13";
		public const string ExtraText14 = "ExtraText14";
		public const string ExtraText15 = "ExtraText15";
		public const string ExtraNum1 = "ExtraNum1";
		public const string ExtraNum2 = "ExtraNum2";
		public const string ExtraNum3 = "ExtraNum3";
		public const string ExtraNum4 = "ExtraNum4";
		public const string ExtraNum5 = "ExtraNum5";
		public const string ExtraNum6 = "ExtraNum6";
		public const string ExtraNum7 = "ExtraNum7";
		public const string ExtraNum8 = "ExtraNum8";
		public const string ExtraNum9 = "ExtraNum9";
		public const string ExtraNum10 = "ExtraNum10";
		public const string ExtraNum11 = "ExtraNum11";
		public const string ExtraNum12 = "ExtraNum12";
		public const string ExtraNum13 = "ExtraNum13";
		public const string ExtraNum14 = "ExtraNum14";
		public const string ExtraNum15 = "ExtraNum15";
	}
}
