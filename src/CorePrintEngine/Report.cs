using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using System.IO;
using System.Printing;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Documents.Serialization;
using System.Windows.Xps;
using CDIntfEx;
using CoreFormModel;
using CoreInfo;
using CoreSharedResources.Dialogs;
using CoreUtilities;

namespace CorePrintEngine
{
    /// <summary>
    /// Klass som används om man vill ha alla utskrifter med en rikare layout struktur
    /// här kan man göra layout med tabeller, olika font styles, etc
    /// </summary>
  public class Report
    {
        private bool showName = false; //kolumn för namn, projektnamn etc
        private bool showOrgNr = false; //org eller obj nr

        private List<Column> columns;
        /// <summary>
        /// Extra rows placed at the top of the table; they can also serve as page headers on every
        /// page.
        /// </summary>
        private List<string> userData; // Lägg in egna kolumner på toppen i tabellen, exvis en checkrad eller rader som ska sammanfoogas, Kan användas separat som sidrubriker på alla sidor

        // Konstruktorn
        public Report()
        {
        }

        public bool ShowName
        {
            get { return showName; }
            set { showName = value; }
        }

        public bool ShowOrgNr
        {
            get { return showOrgNr; }
            set { showOrgNr = value; }
        }

        public List<Column> Columns
        {
            get { return columns; }
            set { columns = value; }
        }

        public List<string> UserData
        {
            get { return userData; }
            set { userData = value; }
        }
    } 
 


    public class Column
    {
        private string rubrik; // Rubrik Kolumn
        private double bredd; // Bredd of Kolumn
        private TextAlignment textAlignment; // Textjustering för kolumn
        private FontWeight fontWeight; // Teckenvikt för kolumn

        // Kontruktorn
        public Column()
        {
        }

        public string Rubrik
        {
            get { return rubrik; }
            set { rubrik = value; }
        }

        public double Bredd
        {
            get { return bredd; }
            set { bredd = value; }
        }

        public TextAlignment TextAlignment
        {
            get { return textAlignment; }
            set { textAlignment = value; }
        }

        public FontWeight FontWeight
        {
            get { return fontWeight; }
            set { fontWeight = value; }
        }
    } 



    /// <summary>
    /// This is used to notify pdfdispatch of async progress.
    /// </summary>
    public class AsyncPrintEventArgs : EventArgs
    {
        //Used to notify the PrintDispatch of progress
        private string _status;
        private bool _completed;
        public string Status { get { return _status; } }

        public bool Completed { get { return _completed; } }

        public AsyncPrintEventArgs(string status, bool completed)
        {
            _completed = completed;
            _status = status;
        }
    }

    public enum PrintChoice
    {
        PDF,
        RTF,
        EXCEL,
        PAPER,
        XPS,
        PDFMAIL,
        Popup,
        Printer = PAPER,
        Print = PAPER,
        Default = PAPER,
        Preview = PDF,
        Pdf = PDF,
        Excel = EXCEL,
        Xps = XPS
    }


    /// <summary>
    /// XpsPrintHelper Class. Handles the conversion and printing of the paginator to XPS.
    /// </summary>
    public partial class XpsPrintHelper
    {
        private int _batchProgress = 0;
        private string _contentDir;
        private VisualsToXpsDocument _activeVtoXPSD;
        private XpsDocumentWriter _xpsdwActive;
        /// <summary>
        /// Stays null when the converter component could not be created; every converter method
        /// checks for that and falls back to doing nothing or returning failure.
        /// </summary>
        private CDIntfEx.CDIntfEx cdi = null;
        private string _optionalData = null;

        /// <summary>
        /// Static, so one output choice is shared by every XpsPrintHelper instance and must be set
        /// before PrintDocument is called.
        /// </summary>
        public static PrintChoice printChoice;

        /// <summary>
        /// Construktor för PrintHelper. Skapar en printerdriver som blir addad till systemdrivaren.
        /// </summary>
        public XpsPrintHelper()
        {
            try
            {
                // Construction failure is swallowed so paper and XPS printing still work without
                // the converter installed.
                cdi = new CDIntfEx.CDIntfEx();
                
            }
            catch (Exception)
            {
            }
            
        }

        /// <summary>
        /// Method to set the path for the content directory in the application, pased to the WPFContent class to enable modular loading.
        /// </summary>
        /// <param name="contentPath">The path obtained from the main App.FindResource("ContentDir") class</param>
        public void SetContentPath(string contentPath)
        {
            //Handle navigation data before printing 
            WPFContent.SetContentDir(contentPath);
            // Content directory is passed on to WPFContent before printing so content can be
            // loaded from it.
            _contentDir = contentPath; 
        }

        public bool DriverInit()
        {
            if (null != cdi)
            {
                // Returns true once the driver init call is made, without checking its result.
                cdi.DriverInit(ConverterDeclarations.PrinterName);
                return true;
            }
            else
                return false;
        }

        public int InstallPrinter()
        {
            int msg = 0;
            if (null != cdi)
            {
                try
                {
                    cdi.PDFDriverInit(ConverterDeclarations.PrinterName);

                    // 1 only when both the PDF driver init and EnablePrinter succeed
                    // (EnablePrinter returns 0); any exception or missing converter yields 0.
                    if (0 == cdi.EnablePrinter(ConverterDeclarations.LicensedTo, ConverterDeclarations.ActivationCode))
                        msg = 1; //EnablePrinter lyckas

                    return msg;
                }
                catch
                {
                    return 0;
                }
            }
            else return 0;
        }

        public void DriverDisconnect()
        {
            if (null != cdi)
            {
                cdi.DriverEnd();
            }
        }

        /// <summary>
        /// Returns a printdialog to be used in all printers and print methods
        /// </summary>
        /// <returns></returns>
        public PrintDialog GetPrintDialog()
        {
            PrintDialog pd = null;
            PrintDialog printdialog = new PrintDialog();
            // Null is returned when the user cancels, so callers must check before using the
            // dialog.
            if (printdialog.ShowDialog() == true)
                pd = printdialog;

            return pd;
        }

        /// <summary>
        /// Print method för FixedDocumentSequence !DEPRICATED!
        /// </summary>
        /// <param name="precalculatedDocument"></param>
        /// <param name="pq"></param>
        /// <param name="fileName"></param>
        public void PrintDocument(FixedDocumentSequence precalculatedDocument, PrintQueue pq, string fileName)
        {
            FixedDocumentSequence _fixedDoc = null;
            // A null document returns without any message.
            if (precalculatedDocument != null)
                _fixedDoc = precalculatedDocument;
            else
                return;

            // XPS output is written straight to a file and needs no printer or converter.
            if (printChoice == PrintChoice.XPS)
            {
                // No print, just write
                this.PrintSingleFixedContentDocumentToXPS(_fixedDoc, fileName);
                return;
            }
            else if (printChoice != PrintChoice.PAPER)
            {

                if (!this.InitializeConverter())
                {
                    QuickMessage.Show("Utskrift misslyckades, Skrivaren för PDF och RTF har inte installerats på ett riktigt sätt. Prova att installera om programmet och säkerställ att du har rättigheter att lägga till skrivare");
                    return;
                }

                /**
                 * Specify settings for the converter.
                 */
                cdi.FileNameOptionsEx = (int)CDIntfEx.FileNameOptionType.acNoPropmpt; //Specifies if user is prompted for file name.
                // Converter settings are applied in order: prompt option and params first, then
                // the global config is committed, then the format-specific file options override
                // the prompt option.
                cdi.SetPrinterParamInt("Excel MultiSheets", 0);

                cdi.SetPrinterConfig(acPrinterConfigOptions.acPrinterConfigGlobal);

                if (printChoice == PrintChoice.RTF)
                {
                    // The option value is a sum of flags, so every added term has to be a distinct
                    // bit; adding the same flag twice would carry into a different bit. This
                    // assignment replaces the acNoPropmpt value set above.
                    cdi.FileNameOptionsEx = 3 + (ConverterDeclarations.FullEmbed + (int)ConverterDeclarations.RTFExport + ConverterDeclarations.MultilingualSupport); //First option is to set filename options.
                    cdi.SetPrinterParamInt("RTF Format", 2);
                }
                else if (printChoice == PrintChoice.PDF || printChoice == PrintChoice.PDFMAIL)
                {
                    //Embed fonts,    No MSGUI boxes,     Multilingual support.
                    cdi.FileNameOptionsEx = 3 + ConverterDeclarations.FullEmbed + ConverterDeclarations.MultilingualSupport;
                }

                cdi.DefaultFileName = fileName;

                // Progress dialog is sized by the number of referenced documents, matching the one
                // WriteAsync per reference below.
                LoadingDlg.Open(_fixedDoc.References.Count, false, "Utskrift");
                LoadingDlg.SetText("Konverterar sidor");
                // Conversion goes through the default queue rather than pq, because
                // InitializeConverter just made the converter printer the system default.
                this.PrintSingleFixedContentDocumentAsync(this.GetPrintXpsDocumentWriter(LocalPrintServer.GetDefaultPrintQueue()), _fixedDoc);
            }
            else
            {
                // print to default printer
                this.PrintSingleFixedContentDocumentAsync(this.GetPrintXpsDocumentWriter(pq), _fixedDoc);
            }
        }

        /// <summary>
        /// Print method för FixedDocument
        /// </summary>
        /// <param name="precalculatedDocument"></param>
        /// <param name="pq"></param>
        /// <param name="fileName"></param>
        public void PrintDocument(FixedDocument precalculatedDocument, PrintQueue pq, string fileName, bool aSyncPrint = false)
        {
            FixedDocument _fixedDoc = null;
            if (precalculatedDocument != null)
                _fixedDoc = precalculatedDocument;
            else
                return;

            if (printChoice == PrintChoice.XPS)
            {
                // No print, just write
                this.PrintSingleFixedContentDocumentToXPS(_fixedDoc, fileName);
                return;
            }
            else if (printChoice != PrintChoice.PAPER)
            {

                if(!this.InitializeConverter())
                {
                    QuickMessage.Show("Utskrift misslyckades, Skrivaren för PDF och RTF har inte installerats på ett riktigt sätt. Prova att installera om programmet och säkerställ att du har rättigheter att lägga till skrivare");
                    return;
                }
                
                /**
                 * Specify settings for the converter.
                 */
                cdi.FileNameOptionsEx = (int)CDIntfEx.FileNameOptionType.acNoPropmpt; //Specifies if user is prompted for file name.
                cdi.SetPrinterParamInt("Excel MultiSheets", 0);

                cdi.SetPrinterConfig(acPrinterConfigOptions.acPrinterConfigGlobal);

                if (printChoice == PrintChoice.RTF)
                {
                    cdi.FileNameOptionsEx = 3 + (ConverterDeclarations.FullEmbed + (int)ConverterDeclarations.RTFExport + ConverterDeclarations.MultilingualSupport); //First option is to set filename options.
                    cdi.SetPrinterParamInt("RTF Format", 2);
                }
                else if(printChoice == PrintChoice.PDF || printChoice == PrintChoice.PDFMAIL)
                {
                    //Embed fonts,    No MSGUI boxes,     Multilingual support
                    cdi.FileNameOptionsEx = 3 + ConverterDeclarations.FullEmbed + ConverterDeclarations.MultilingualSupport;
                }

                cdi.DefaultFileName = fileName;

                // Dialog is sized in pages; the progress handler compares e.Number against its
                // current element to advance it.
                LoadingDlg.Open(_fixedDoc.Pages.Count, false, "Utskrift");
                LoadingDlg.SetText("Konverterar sidor");
                this.PrintSingleFixedContentDocumentAsync(this.GetPrintXpsDocumentWriter(LocalPrintServer.GetDefaultPrintQueue()), _fixedDoc);
            }
            else
            {
                // print to default printer
                if (aSyncPrint == true)
                    this.PrintSingleFixedContentDocumentAsync(this.GetPrintXpsDocumentWriter(pq), _fixedDoc);
                else
                    this.PrintSingleFixedContentDocument(this.GetPrintXpsDocumentWriter(pq), _fixedDoc);
            }
        }

        /// <summary>
        /// Print method för FixedDocument som skickar med option som lägger mail innehåll i ett drag'n'drop fönster.
        /// </summary>
        /// <param name="precalculatedDocument"></param>
        /// <param name="pd"></param>
        /// <param name="fileName"></param>
        public void PrintDocument(FixedDocument precalculatedDocument, PrintDialog pd, string fileName, string optionalData = null)
        {
            _optionalData = optionalData;

            FixedDocument _fixedDoc = null;
            if (precalculatedDocument != null)
                _fixedDoc = precalculatedDocument;
            else
                return;

            if (printChoice == PrintChoice.XPS)
            {
                // No print, just write
                this.PrintSingleFixedContentDocumentToXPS(_fixedDoc, fileName);
                return;
            }
            else if (printChoice != PrintChoice.PAPER)
            {
                if(!this.InitializeConverter())
                {
                    QuickMessage.Show("Utskrift misslyckades, Skrivaren för PDF och RTF har inte installerats på ett riktigt sätt. Prova att installera om programmet och säkerställ att du har rättigheter att lägga till skrivare");
                    return;
                }

                /**
                 * Specify settings for the converter.
                 */
                cdi.FileNameOptionsEx = (int)CDIntfEx.FileNameOptionType.acNoPropmpt; //Specifies if user is prompted for file name.
                cdi.SetPrinterParamInt("Excel MultiSheets", 0);

                cdi.SetPrinterConfig(acPrinterConfigOptions.acPrinterConfigGlobal);

                if (printChoice == PrintChoice.RTF)
                {
                    cdi.FileNameOptionsEx = 3 + (ConverterDeclarations.FullEmbed + (int)ConverterDeclarations.RTFExport + ConverterDeclarations.MultilingualSupport); //First option is to set filename options.
                    cdi.SetPrinterParamInt("RTF Format", 2);
                }
                else if (printChoice == PrintChoice.PDF || printChoice == PrintChoice.PDFMAIL)
                {
                    //Embed fonts,    No MSGUI boxes,     Multilingual support
                    cdi.FileNameOptionsEx = 3 + ConverterDeclarations.EmbedFonts + ConverterDeclarations.MultilingualSupport;
                }

                cdi.DefaultFileName = fileName;

                PrintQueue pq = LocalPrintServer.GetDefaultPrintQueue();
                // Conversion only proceeds when the default queue is the converter printer, as set
                // by InitializeConverter through SetDefaultPrinter; otherwise the paper default
                // would receive the job. A non-matching queue for RTF returns silently with no
                // message.
                if (pq.FullName.StartsWith("EldaTia"))
                {
                    LoadingDlg.Open(_fixedDoc.Pages.Count, false, "Utskrift");
                    LoadingDlg.SetText("Konverterar sidor");
                    this.PrintSingleFixedContentDocumentAsync(this.GetPrintXpsDocumentWriter(LocalPrintServer.GetDefaultPrintQueue()), _fixedDoc);
                }
                else if (printChoice == PrintChoice.PDF || printChoice == PrintChoice.PDFMAIL)
                {
                    QuickMessage.Show("Utskrift till" + pq.FullName + "PDF misslyckades. Starta om programmet och prova att skriva till PDF igen. Om felet kvarstår kontakta programleverantören.");
                }
            }
            else
            {
                // print to default printer
                this.PrintSingleFixedContentDocumentAsync(this.GetPrintXpsDocumentWriter(pd.PrintQueue), _fixedDoc);
            }
        }

        ///<summary>
        /// Method used to write content to an xps file.
        ///</summary>
        ///<param name="fd">The fixed document to write</param>
        ///<param name="fileName">The filename to use</param>
		private void PrintSingleFixedContentDocumentToXPS(FixedDocument fd, string fileName)
        {
            SerializerProvider serializerProvider = new SerializerProvider();
            SerializerDescriptor descriptor = null;

            foreach (SerializerDescriptor item in serializerProvider.InstalledSerializers)
            {
                // The first loadable serializer whose default extension ends the file name is
                // used, so the extension picks the output format.
                if (item.IsLoadable && fileName.EndsWith(item.DefaultFileExtension))
                {
                    descriptor = item;
                    break;
                }
            }

            // With no matching serializer nothing is written and no error is reported.
            if (descriptor != null)
            {
                // The file is created or overwritten; if Write throws, the stream is not closed.
                Stream writeStream = System.IO.File.Create(fileName);
                SerializerWriter writer = serializerProvider.CreateSerializerWriter(descriptor, writeStream);
                writer.Write((fd as IDocumentPaginatorSource).DocumentPaginator, null);
                writeStream.Close();


                try
                {
                    // The written file is opened with its associated application.
                    System.Diagnostics.Process.Start(fileName);
                }
                catch
                {
                    //Don't care if this fails.
                }
            }
        }

        private void PrintSingleFixedContentDocumentToXPS(FixedDocumentSequence fd, string fileName)
        {
            SerializerProvider serializerProvider = new SerializerProvider();
            SerializerDescriptor descriptor = null;

            foreach (SerializerDescriptor item in serializerProvider.InstalledSerializers)
            {
                if (item.IsLoadable && fileName.EndsWith(item.DefaultFileExtension))
                {
                    descriptor = item;
                    break;
                }
            }

            if (descriptor != null)
            {
                Stream writeStream = System.IO.File.Create(fileName);
                SerializerWriter writer = serializerProvider.CreateSerializerWriter(descriptor, writeStream);
                writer.Write((fd as IDocumentPaginatorSource).DocumentPaginator, null);
                writeStream.Close();


                try
                {
                    System.Diagnostics.Process.Start(fileName);
                }
                catch
                {
                    //Don't care if this fails.
                }
            }
        }

        private void PrintSingleFixedContentDocumentWritingProgressChanged(object sender, WritingProgressChangedEventArgs e)
        {
            try
            {
                // WritingProgressChanged numbers rise while pages are written; a number not above
                // the current element is taken as the final notification, so the bar is filled and
                // the finished text shown.
                if (e.Number > LoadingDlg.GetCurrentElement())
                {
                    LoadingDlg.SetCurrentElement(e.Number);
                    LoadingDlg.SetText("Konverterar sida " + e.Number.ToString());
                }
                else
                {
                    LoadingDlg.SetCurrentElement(LoadingDlg.GetNumberOfElements());
                    LoadingDlg.SetText("Konvertering klar, startar applikation");
                }
            }
            catch
            {
            }
        }

        private void PrintSingleFixedContentDocumentWritingProgressCanceled(object sender, WritingCancelledEventArgs e)
        {
            try
            {
                // If sender is not an XpsDocumentWriter, _write is null and the resulting
                // exception is swallowed here.
                XpsDocumentWriter _write = sender as XpsDocumentWriter;
                _write.CancelAsync();
            }
            catch
            {
                //Don't care.
            }
        }

        /// <summary>
        /// Starts an application with the converted file
        /// </summary>
        private void StartApplication()
        {
            // An empty generated filename means the converter produced no file, so nothing is
            // opened, but the printer is still restored below.
            if (this.cdi.GetGeneratedFilename() != "")
            {
                try
                {
                    Process.Start(cdi.GetGeneratedFilename());
                    
                }
                catch { }//Lots of cases why this can fail. Don't care.
            }

            // Restoring runs whether or not the open succeeded, so the user's real default printer
            // comes back after every converted job.
            this.cdi.RestoreDefaultPrinter();
            // Resets the option back to acNoPropmpt after the format-specific flags used for this
            // job.
            this.cdi.FileNameOptionsEx = (int)FileNameOptionType.acNoPropmpt;//This is just to set it back to default so no dialog will be shown every time.
        }

        /// <summary>
        /// Sends the converted pdf-file as a mail attachment
        /// </summary>
        private void SendAsMail()
        {
            if (this.cdi.GetGeneratedFilename() != "")
            {
                try
                {
                    //Attachment
                    List<string> l_attachment = new List<string>();
                    l_attachment.Add((string)this.cdi.GetGeneratedFilename());

                    // With optional data given, it is used as the mail subject; otherwise the
                    // subject falls back to the generated file's name without its directory.
                    if (null != this._optionalData) //If we want to create a new mail with attachment
                        MapiMail.Send(this._optionalData, "", null, l_attachment);
                    else
                        MapiMail.Send(Path.GetFileName((string)this.cdi.GetGeneratedFilename()), "", null, l_attachment);
                }
                catch { }//Lots of cases why this can fail. Don't care.
            }

            // The default printer and file option are restored even when no file was generated or
            // the mail send failed.
            this.cdi.RestoreDefaultPrinter();
            this.cdi.FileNameOptionsEx = (int)FileNameOptionType.acNoPropmpt;//This is just to set it back to default so no dialog will be shown every time.
        }

        /// <summary>
        /// Initialize the converter
        /// </summary>
        private bool InitializeConverter()
        {   
            if (null != cdi)
            {
                // The result of EnablePrinter is ignored here; only a null converter makes
                // initialisation fail.
                cdi.EnablePrinter(ConverterDeclarations.LicensedTo, ConverterDeclarations.ActivationCode);

                cdi.Orientation = (int)CDIntfEx.PrinterOrientation.acPortrait;
                cdi.Resolution = (int)CDIntfEx.acPrintResolution.acResolution300;
                cdi.PaperSize = (int)CDIntfEx.acPaperSize.acA4LT;
                cdi.ImageOptions = (int)CDIntfEx.acImageOptions.acImageDisabled;
                cdi.HorizontalMargin = 0;
                cdi.VerticalMargin = 0;
                cdi.FontEmbedding = true;
                // Converted files default to the user's Documents folder.
                cdi.DefaultDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

                // Called after the individual properties so the assigned page setup is stored as
                // the default configuration.
                cdi.SetDefaultConfig();
                // Makes the converter the system default printer; StartApplication and SendAsMail
                // undo this with RestoreDefaultPrinter.
                cdi.SetDefaultPrinter();
                return true;
            }
            else
                return false;
        }

        private void PrintSingleFixedContentDocumentAsync(XpsDocumentWriter xpsdw, FixedDocumentSequence fd)
        {
            // Kept so CancelAsync can reach the writer of the most recent async job; before any
            // async print has started the field is null and CancelAsync throws.
            _xpsdwActive = xpsdw;

            //Kind of a hack to support multiple pages per docseq
            foreach (DocumentReference reference in fd.References)
            {
                FixedDocument doc = reference.GetDocument(false);
                // Each referenced document is queued as its own WriteAsync call on one writer, so
                // progress and completion events fire per document rather than once for the whole
                // sequence.
                xpsdw.WriteAsync(doc, doc.PrintTicket);
            }
        }

        /// <summary>
        /// Converter jobs report progress to the loading dialog and, when written, open or mail
        /// the converted file; paper jobs only report completion.
        /// </summary>
        private void PrintSingleFixedContentDocumentAsync(XpsDocumentWriter xpsdw, FixedDocument fd)
        {
            _xpsdwActive = xpsdw;

            if (printChoice == PrintChoice.PAPER)
                xpsdw.WritingCompleted += new WritingCompletedEventHandler(AsyncPrintCompleted);
            else
            {
                xpsdw.WritingProgressChanged += new WritingProgressChangedEventHandler(PrintSingleFixedContentDocumentWritingProgressChanged);
                xpsdw.WritingCancelled += new WritingCancelledEventHandler(PrintSingleFixedContentDocumentWritingProgressCanceled);

                if (printChoice == PrintChoice.PDFMAIL)
                    xpsdw.WritingCompleted += new WritingCompletedEventHandler(AsyncPrintCompletedToFileMail);
                else
                    xpsdw.WritingCompleted += new WritingCompletedEventHandler(AsyncPrintCompletedToFile);
            }

            xpsdw.WriteAsync(fd, fd.PrintTicket as PrintTicket);
        }

        /// <summary>
        /// Writes the document to the writer's queue and returns when it is spooled.
        /// </summary>
        private void PrintSingleFixedContentDocument(XpsDocumentWriter xpsdw, FixedDocument fd)
        {
            xpsdw.Write(fd, fd.PrintTicket as PrintTicket);
        }

        public void CancelAsync()
        {
            _xpsdwActive.CancelAsync();
        }

        private void AsyncPrintCompleted(object sender, WritingCompletedEventArgs e)
        {
            string status = null;
            if (e.Cancelled)
                status = "Canceled";
            else if (e.Error != null)
                status = "Error";
            else
                status = "Asynchronous Print Completed";

            if (null != OnAsyncPrintChange)
            {
                AsyncPrintEventArgs args = new AsyncPrintEventArgs(status, true);
                OnAsyncPrintChange.Invoke(this, args);
            }
        }

        private void AsyncPrintCompletedToFile(object sender, WritingCompletedEventArgs e)
        {
            string status = null;
            if (e.Cancelled)
                status = "Canceled";
            else if (e.Error != null)
                status = "Error";
            else
                status = "Asynchronous Print Completed";

            if (null != OnAsyncPrintChange)
            {
                AsyncPrintEventArgs args = new AsyncPrintEventArgs(status, true);
                OnAsyncPrintChange.Invoke(this, args);
            }

            // Close the statusDialog
            LoadingDlg.ForceClose();
            // Opening the file comes after closing the dialog, so the progress window does not
            // stay over the launched application.
            this.StartApplication();
        }

        private void AsyncPrintCompletedToFileMail(object sender, WritingCompletedEventArgs e)
        {
            string status = null;
            if (e.Cancelled)
                status = "Canceled";
            else if (e.Error != null)
                status = "Error";
            else
                status = "Asynchronous Print Completed";

            if (null != OnAsyncPrintChange)
            {
                AsyncPrintEventArgs args = new AsyncPrintEventArgs(status, true);
                OnAsyncPrintChange.Invoke(this, args);
            }

            // Close the statusDialog
            LoadingDlg.ForceClose();
            // The mail is sent regardless of e.Cancelled or e.Error; an empty generated filename
            // is the only guard.
            this.SendAsMail();
        }

        private void AsyncPrintingProgress(object sender, WritingProgressChangedEventArgs e)
        {
            //If the expected levels are completed, stop writing to the batch
            this._batchProgress++;

            if (null != OnAsyncPrintChange)
            {
                AsyncPrintEventArgs args = new AsyncPrintEventArgs(string.Format("{0} - {1}", e.WritingLevel.ToString(), e.Number.ToString()), false);
                OnAsyncPrintChange.Invoke(this, args);
            }

            // On the third progress notification the active batch writer is ended; with no batch
            // writer active this does nothing.
            if (null != _activeVtoXPSD && this._batchProgress == 3)
                _activeVtoXPSD.EndBatchWrite();
        }

        /// <summary>
        /// Completed is true only from the completion handlers; progress notifications pass false
        /// with a "level - number" status.
        /// </summary>
        internal delegate void AsyncPrintChangeHandler(object printHelper, AsyncPrintEventArgs asyncInformation);
        internal event AsyncPrintChangeHandler OnAsyncPrintChange;

        #region Printing Methods


        /// <summary>
        /// Returns a Writer that prints
        /// </summary>
        /// <param name="pq"></param>
        /// <returns></returns>
        private XpsDocumentWriter GetPrintXpsDocumentWriter(PrintQueue pq)
        {
            return PrintQueue.CreateXpsDocumentWriter(pq);
        }

        #endregion

        public CDIntfEx.CDIntfEx PrintDriverInterface { 
            get { return cdi; }
            set { cdi = value; }
        }
    }
}
