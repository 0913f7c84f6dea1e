using System;
using System.Linq;

namespace CorePrintEngine
{
    /// <summary>
    /// Holds the printer's identity, the event and escape codes, and the option bits. The ushort
    /// bits fill the low 16 bits and the uint bits start at 0x00010000, so both sets can be ORed
    /// into one 32-bit settings value without overlapping.
    /// </summary>
    class ConverterDeclarations
    {
        /// <summary>
        /// Name of Converter
        /// </summary>
        public static string PrinterName = "Norrsken dokument konverterare 5.5";

        /// <summary>
        /// License Code of Converter Activation
        /// </summary>
        public static string ActivationCode = "YOUR_ACTIVATION_CODE";

        /// <summary>
        /// License Name of user account
        /// </summary>
        public static string LicensedTo = "Norrsken Data AB";

        //fwDocumentEvent constant values
        public static ushort DOCUMENTEVENT_STARTDOCPRE = 5;
        public static ushort DOCUMENTEVENT_STARTDOCPOST = 19;
        public static ushort DOCUMENTEVENT_STARTPAGE = 6;
        public static ushort DOCUMENTEVENT_ENDPAGE = 7;
        public static ushort DOCUMENTEVENT_ENDDOCPOST = 18;
        public static ushort DOCUMENTEVENT_ENABLEDPRE = 21;

        // fwEscape constant values
        public static ushort ESCAPE_SETBOOKMARK = 250;
        public static ushort ESCAPE_SETHYPERLINK = 252;

        // fwConverterEvent constant values
        public static ushort DOCUMENTEVENT_SUCCESS = 1;
        public static ushort DOCUMENTEVENT_UNSUPPORTED = 0;
        /// <summary>
        /// This is Int16 because -1 cannot be held in a ushort. Comparing a result with it needs a
        /// signed type.
        /// </summary>
        public static Int16 DOCUMENTEVENT_FAILURE = -1;
        /// <summary>
        /// fwConverterSettings constant values
        /// </summary>
        public static ushort NoPrompt = 0x0001;
        /// <summary>
        /// Each ushort flag here is meant to be tested with a bitwise AND, so the values are ORed
        /// together rather than added.
        /// </summary>
        public static ushort UseFileName = 0x0002;
        public static ushort Concatenate = 0x0004;
        public static ushort DisableCompression = 0x0008;
        public static ushort EmbedFonts = 0x0010;
        public static ushort BroadcastMessages = 0x0020;
        public static ushort PrintWatermark = 0x0040;
        public static ushort MultilingualSupport = 0x0080;
        public static ushort EncryptDocument = 0x0100;
        public static ushort FullEmbed = 0x0200;
        public static ushort UseTcpIpServer = 0x0400;
        public static ushort SendByEmail = 0x0800;
        public static ushort ConfirmOverwrite = 0x1000;
        public static ushort	AddDateTime = 0x2000;
        public static ushort AddIdNumber = 0x3000;
        public static ushort LinearizeForWeb = 0x8000;

        public static uint	PostProcessing = 0x00010000;
        /// <summary>
        /// The three JPEG levels share bits 17 and 18, so read them with the 0x00060000 mask and
        /// compare the result. For example, High (0x00060000) also passes a plain AND test for Low
        /// and for Medium.
        /// </summary>
        public static uint	JPegLevelLow = 0x00020000;			// Very low JPeg compression
        public static uint	JPegLevelMedium = 0x00040000;		// Low JPeg compression
        public static uint	JPegLevelHigh = 0x00060000;			// Normal JPeg compression
        public static uint	Colors2GrayScale = 0x00080000;		// Convert color to GrayScale 
        public static uint	ConvertHyperlinks = 0x00100000;		// Convert Hyperlinks when converting to html or pdf
        public static uint	EmbedStandardFonts = 0x00200000;
        public static uint	EmbedLicensedFonts = 0x00400000;
        public static uint	Color256Compression = 0x00800000;	// Compress text and other objects
        public static uint	EmbedSimulatedFonts = 0x01000000;	// Embed simulated fonts if True type fonts are not found
        public static uint	SendToCreator = 0x02000000;			// Send file to creator for processing and quality control
        public static uint	HTMLExport = 0x04000000;	// Convert from PCL to HTML
        public static uint	RTFExport = 0x08000000;		// Convert from PCL to RTF
        public static uint	JPEGExport = 0x10000000;	// Convert from PCL to JPEG
        public static uint	CCITTCompression = 0x20000000;	// CCITT compression used during PCL/Raw to PDF conversion
        public static uint 	EncryptDocument128 = 0x40000000;
        /// <summary>
        /// 0x80000000 is the top bit and does not fit in a signed int, which is why these fields
        /// are uint.
        /// </summary>
        public static uint 	AutoCompression = 0x80000000; // Auto compress as image PDF/TIFF when PCL is too big  

    }
}
