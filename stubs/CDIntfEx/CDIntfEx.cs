// Stand-in for the CDIntfEx COM interface of a PDF converter printer driver. It is NOT a driver: no printer is
// installed or enabled and no file is made. It keeps the settings it is given so the printing code runs;
// EnablePrinter reports failure (non-zero) and GetGeneratedFilename returns "" (no file generated).
namespace CDIntfEx
{
    public enum FileNameOptionType { acNoPropmpt = 1 }
    public enum PrinterOrientation { acPortrait = 1 }
    public enum acPrintResolution { acResolution300 = 300 }
    public enum acPaperSize { acA4LT = 9 }
    public enum acImageOptions { acImageDisabled = 0 }
    public enum acPrinterConfigOptions { acPrinterConfigGlobal = 1 }

    public class CDIntfEx
    {
        public string PrinterName { get; private set; }
        public int FileNameOptionsEx { get; set; }
        public string DefaultFileName { get; set; }
        public string DefaultDirectory { get; set; }
        public bool FontEmbedding { get; set; }
        public int HorizontalMargin { get; set; }
        public int VerticalMargin { get; set; }
        public int ImageOptions { get; set; }
        public int Orientation { get; set; }
        public int PaperSize { get; set; }
        public int Resolution { get; set; }

        public void DriverInit(string printerName) => PrinterName = printerName;
        public void PDFDriverInit(string printerName) => PrinterName = printerName;
        public void DriverEnd() => PrinterName = null;

        /// <summary>Always fails (1): there is no driver to enable.</summary>
        public int EnablePrinter(string licensedTo, string activationCode) => 1;

        public void SetPrinterParamInt(string name, int value) { }
        public void SetPrinterConfig(acPrinterConfigOptions options) { }
        public void SetDefaultConfig() { }
        public void SetDefaultPrinter() { }
        public void RestoreDefaultPrinter() { }

        /// <summary>The file the driver made from the last job: always "" (none).</summary>
        public string GetGeneratedFilename() => "";
    }
}
