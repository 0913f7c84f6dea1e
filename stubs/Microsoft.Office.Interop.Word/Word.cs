// Stand-in for the Microsoft Word COM interop (Microsoft.Office.Interop.Word): only the interfaces, members and
// enum values the program calls. There is no Word behind it: creating an Application fails as COM does when
// Word is not installed (class not registered).
using System.Runtime.InteropServices;

namespace Microsoft.Office.Interop.Word
{
    public enum WdFieldType { wdFieldNumPages = 26, wdFieldPage = 33 }
    public enum WdLineSpacing { wdLineSpaceSingle = 0 }
    public enum WdParagraphAlignment { wdAlignParagraphLeft = 0 }
    public enum WdSaveOptions { wdDoNotSaveChanges = 0 }
    public enum WdSeekView { wdSeekCurrentPageFooter = 10 }

    public interface _Application
    {
        Documents Documents { get; }
        Window ActiveWindow { get; }
        bool Visible { get; set; }
        void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument);
    }

    /// <summary>Word itself. Not available: the constructor throws the COM error "class not registered".</summary>
    public class Application : _Application
    {
        public Application()
        {
            throw new COMException("Microsoft Word is not available (stand-in for the Word interop).", unchecked((int)0x80040154));
        }

        /// <summary>
        /// Word's Application gives its Documents collection and its active window here, and Quit
        /// closes Word; in this stub they give null and Quit does nothing. None of them can run,
        /// because the constructor throws first, and so does any subclass constructor, since it
        /// must call it.
        /// </summary>
        public Documents Documents => null;
        public Window ActiveWindow => null;
        public bool Visible { get; set; }
        public void Quit(ref object SaveChanges, ref object OriginalFormat, ref object RouteDocument) { }
    }

    public interface Documents
    {
        _Document Add(ref object Template, ref object NewTemplate, ref object DocumentType, ref object Visible);
    }

    public interface _Document
    {
        Window ActiveWindow { get; }
        Range Range(ref object Start, ref object End);
        void SaveAs(ref object FileName, ref object FileFormat, ref object LockComments, ref object Password,
            ref object AddToRecentFiles, ref object WritePassword, ref object ReadOnlyRecommended, ref object EmbedTrueTypeFonts,
            ref object SaveNativePictureFormat, ref object SaveFormsData, ref object SaveAsAOCELetter, ref object Encoding,
            ref object InsertLineBreaks, ref object AllowSubstitutions, ref object LineEnding, ref object AddBiDiMarks);
    }

    public interface Window
    {
        Selection Selection { get; }
        Pane ActivePane { get; }
    }

    public interface Pane
    {
        View View { get; }
        Selection Selection { get; }
    }

    public interface View
    {
        WdSeekView SeekView { get; set; }
    }

    public interface Selection
    {
        ParagraphFormat ParagraphFormat { get; }
        PageSetup PageSetup { get; }
        Font Font { get; }
        Fields Fields { get; }
        Range Range { get; }
        Paragraphs Paragraphs { get; }
        void TypeText(string Text);
    }

    public interface Range
    {
        int End { get; }
        Font Font { get; }
        string Text { get; set; }
        int Italic { get; set; }
        Paragraphs Paragraphs { get; }
        ParagraphFormat ParagraphFormat { get; }
        void SetRange(int Start, int End);
        void InsertParagraphAfter();
        void InsertBreak();
    }

    public interface Font
    {
        string Name { get; set; }
        float Size { get; set; }
        int Bold { get; set; }
    }

    public interface Paragraphs
    {
        WdParagraphAlignment Alignment { get; set; }
        float LineSpacing { get; set; }
    }

    public interface ParagraphFormat
    {
        WdLineSpacing LineSpacingRule { get; set; }
        float SpaceAfter { get; set; }
        TabStops TabStops { get; }
    }

    public interface TabStops
    {
        void ClearAll();
    }

    public interface PageSetup
    {
        float HeaderDistance { get; set; }
        float TopMargin { get; set; }
        float BottomMargin { get; set; }
    }

    public interface Fields
    {
        Field Add(Range Range, ref object Type, ref object Text, ref object PreserveFormatting);
    }

    public interface Field { }

    public interface Hyperlink { }
}
