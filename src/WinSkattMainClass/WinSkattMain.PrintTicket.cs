/*
 * Builds printable WPF documents from forms and reports and fits the printer ticket to the user's
 * stored print settings. Print renders each Form into its own FixedDocument through
 * CorePrintEngine, may reorder A3 pages with GetSortedFixedDocument, applies the stored settings,
 * sets the static XpsPrintHelper.printChoice and passes the list to another Print overload.
 * GetModifiedPrintTicket clones the queue's user ticket, then ChangePrintTicketSetting sets paper
 * size, duplex, orientation and input bin on it. GetInputBins and ModifyPrintTicket read and edit
 * the Print Schema XML behind capabilities and tickets. PrintReportAsPDF and PrintReportToExcel
 * send a named report to PDF or to an .xlsx file.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using WinSkattInfo;
using CorePrintEngine;
using System.Printing;
using System.Windows.Controls.Primitives;
using CoreFormModel;
using CoreUtilities;
using CoreTableModel;
using System.Windows.Xps.Packaging;
using System.Xml;
using System.Windows.Documents.Serialization;
using System.Windows.Media.Media3D;
using System.IO;
using PrintPageInfo = CorePrintEngine.WPFContent.PrintPageInfo;
using ValidationResult = System.Printing.ValidationResult;
using Microsoft.Win32;
using CoreCloudManager;
using System.Web.Script.Serialization;
using System.Windows.Media.TextFormatting;
using System.Windows.Interop;
using System.Windows.Media.Effects;

namespace WinSkattMainClass
{
    public partial class WinSkattMain : CoreMain.MainCore
    {
        #region Public Methods


        /// <summary>
        /// Returns a new document with reordered pages, or the input instance unchanged. Reordering
        /// needs three things: the printer-settings flag or a nonzero A3_Duplex, the Skriv_ut_pa_A3
        /// setting, and a first page tagged as A3. The loop reads pages 3, 0, 2 and 1, so the input
        /// needs at least four pages, and only those four reach the result.
        /// </summary>
        public FixedDocument GetSortedFixedDocument(FixedDocument tmpFixedDocument)
        {
            WinSkattMain.CPrintSettingsManager.PageDetailsObject pageDetailsObject = WinSkattMain.CPrintSettingsManager.GetPageDetails();
            WinSkattMain.CPrintSettingsManager.MinorVariablesObject minorVariablesObject = WinSkattMain.CPrintSettingsManager.GetMinorVariables();
            if (minorVariablesObject.Anvand_skrivarens_installningar || pageDetailsObject.A3_Duplex != 0)
            {
                FixedDocument fixedDocument = new FixedDocument();
                // The first page's PrintPageInfo tag decides whether the whole document counts as
                // A3.
                FixedPage child = tmpFixedDocument.Pages[0].Child;
                PrintPageInfo tag = child.Tag as PrintPageInfo;
                if (minorVariablesObject.Skriv_ut_pa_A3 && tag.IsA3)
                {
                    // The index moves 3 → 0 → 2 → 1 and the loop breaks after page 1 is copied.
                    // With pages numbered from 1, the new order is 4, 1, 3, 2.
                    int index = 3;
                    while (true)
                    {
                        PageContent pageContent = new PageContent();
                        child = new FixedPage();
                        // The new page takes its size from the preview dialog's DataInformation,
                        // not from the source page.
                        child.Width = WinSkattDialogs.PreviewDialog.DataInformation.PageSizeX;
                        child.Height = WinSkattDialogs.PreviewDialog.DataInformation.PageSizeY;
                        child.Cursor = System.Windows.Input.Cursors.Arrow;
                        ((System.Windows.Markup.IAddChild)pageContent).AddChild(child);
                        fixedDocument.Pages.Add(pageContent);
                        FixedPage fixedPage = tmpFixedDocument.Pages[index].Child;
                        Canvas canvas = fixedPage.Children[0] as Canvas;
                        tag = fixedPage.Tag as PrintPageInfo;
                        // A WPF element can have only one parent, so the canvas is detached before
                        // it is added to the new page. This leaves the source page empty.
                        fixedPage.Children.Clear();
                        child.Children.Add(canvas);
                        child.Tag = tag;
                        // Layout is refreshed and the canvas is pinned to the top-left corner of
                        // its new page.
                        canvas.UpdateLayout();
                        FixedPage.SetLeft(canvas, 0.0);
                        FixedPage.SetTop(canvas, 0.0);
                        if (index == 3)
                        {
                            index = 0;
                        }
                        else if (index == 0)
                        {
                            index = 2;
                        }
                        else if (index == 2)
                        {
                            index = 1;
                        }
                        else if (index == 1)
                        {
                            break;
                        }
                    }
                    return fixedDocument;
                }
            }
            return tmpFixedDocument;
        }
        /// <summary>
        /// Renders each form as a separate document, then prints or previews them all in one call.
        /// An empty list returns before any settings are read.
        /// </summary>
        public void Print(List<Form> forms, bool printToPaper = true, bool showDialog = true, bool isDebugInfoRequired = false)
        {
            if (forms.Count == 0) { return; }

            WinSkattMain.CPrintSettingsManager.MinorVariablesObject minorVariablesObject = WinSkattMain.CPrintSettingsManager.GetMinorVariables();
            WinSkattMain.CPrintSettingsManager.TeckenSnittObject teckenSnittVariables = WinSkattMain.CPrintSettingsManager.GetTeckenSnittVariables();
            WinSkattMain.CPrintSettingsManager.FootNoteVariables footNoteVariables = WinSkattMain.CPrintSettingsManager.GetFootNoteVariables();

            string foljebrevLogoPath = footNoteVariables.logoPath;

            // The follow-letter logo path is passed on only when the foljebrev setting is on.
            // Otherwise it is cleared.
            if (!footNoteVariables.foljebrev)
            {
                foljebrevLogoPath = "";
            }

            #region Bokföringsavtalet

            string startYearBJA = ((WinSkattInfo.WinSkattAppData)Instance.AppData).StartYearBJA;
            string startYearBR = ((WinSkattInfo.WinSkattAppData)Instance.AppData).StartYearBR;
            string lonPageToPrint = ((WinSkattInfo.WinSkattAppData)Instance.AppData).LonPageToPrint;
            string lonPageToPrintPlusOne = "";

            // The stored page number is parsed as an integer, so a non-numeric value throws here.
            // For example, "3" gives "4" as the next page.
            if (lonPageToPrint != "")
            {
                lonPageToPrintPlusOne = (int.Parse(lonPageToPrint) + 1).ToString();
            }
            // This list is created on first need and is never reset inside the loop. Entries added
            // for one form are therefore also passed to every later form.
            List<string> otherListeners = null;

            #endregion

            List<FixedDocument> printDocuments = new List<FixedDocument>();
            for (var i = 0; i < forms.Count; i++)
            {
                #region Bokföringsavtalet



                #region Bokföringsavtalet::BJA

                // Runs only for form 630 when it has other than exactly one page and a BJA start
                // year is set. The entry is "FormNo¤MultNo¤dataYear¤NoOfPages". For example, a
                // start year of "2015" gives dataYear 20.
                if (forms[i].PageList.Count != 1 && forms[i].FormNo == 630 && startYearBJA != "" ) // Bokföringsavtal, blankett 1 (första året)
                {
                    if (otherListeners == null)
                    {
                        otherListeners = new List<string>();
                    }
                    int dataYear = int.Parse(startYearBJA) - 1995; // när man skriver ut blankett har man redan gjort inläsning med 1995 som index
                    otherListeners.Add(forms[i].FormNo.ToString() + "¤" +
                                       forms[i].MultNo.ToString() + "¤" +
                                       dataYear.ToString() + "¤" +
                                       forms[i].NoOfPages
                                       );
                }
                #endregion

                #region Bokföringsavtalet::BR

                // Same entry format as above, for form 586 with the BR start year.
                if (forms[i].PageList.Count != 1 && forms[i].FormNo == 586 && startYearBR != "") // Bokföringsavtal, blankett 1 (första året)
                {
                    if (otherListeners == null)
                    {
                        otherListeners = new List<string>();
                    }
                    int dataYear = int.Parse(startYearBR) - 1995; // när man skriver ut blankett har man redan gjort inläsning med 1995 som index
                    otherListeners.Add(forms[i].FormNo.ToString() + "¤" +
                                       forms[i].MultNo.ToString() + "¤" +
                                       dataYear.ToString() + "¤" +
                                       forms[i].NoOfPages
                                       );
                }
                #endregion

                #region Löneuppgifter

                // For form 774, the entry carries the stored page and the page after it. With
                // MultNo 1 and page "3", the entry is "774¤1¤3¤4".
                if (forms[i].PageList.Count != 1 && forms[i].FormNo == 774 && lonPageToPrint != "")
                {
                    if (otherListeners == null)
                    {
                        otherListeners = new List<string>();
                    }
                    otherListeners.Add(forms[i].FormNo.ToString() + "¤" +
                                       forms[i].MultNo.ToString() + "¤" +
                                       lonPageToPrint + "¤" +
                                       lonPageToPrintPlusOne
                                       );

                }
                #endregion

                #endregion





                //THIS BREAKS IN TO INDIVIDUAL FORMS (MORE THAN ONE PAGE e.g. RETURN)
                List<Form> singleForm = new List<Form>();
                singleForm.Add(forms[i]);

                // Renders the single form using the stored color format, bold/italic/size font
                // choices, the logo path and the listener entries collected so far.
                FixedDocument pdv = CorePrintEngine.WPFContent.CreateDocumentWithPages(this.FormModel, MainWindow, singleForm, CPrintSettingsManager.GetColorFormat(), isDebugInfoRequired, Visibility.Visible, false, false, false, teckenSnittVariables.isFetStil, teckenSnittVariables.isKursiv, teckenSnittVariables.textSize, foljebrevLogoPath, otherListeners);
                printDocuments.Add(pdv);
                // Exactly one document is added on each pass, so printDocuments[i] belongs to
                // forms[i]. Page sorting is skipped in simplified mode. Demo text and the
                // "btnPrint" settings are applied after sorting.
                if (!minorVariablesObject.ForenkladUtskrift) { printDocuments[i] = GetSortedFixedDocument(printDocuments[i]); }
                WinSkattDialogs.PreviewDialog.InitializeDemoText(printDocuments[i]);
                printDocuments[i] = CPrintSettingsManager.ApplySettings(printDocuments[i], "btnPrint", minorVariablesObject.ForenkladUtskrift);
            }

            // printChoice is a static field on XpsPrintHelper, so it is set before the overload is
            // called.
            if (printToPaper)
            {
                CorePrintEngine.XpsPrintHelper.printChoice = PrintChoice.Print;
            }
            else
            {
                CorePrintEngine.XpsPrintHelper.printChoice = PrintChoice.Preview;
            }

            Print(printDocuments, showDialog);
        }

        /// <summary>
        /// Changes aTicket in place through ref. It returns without any change if the queue's
        /// capabilities can't be read or are null. The A3 branch runs when A3 printing is enabled
        /// and the first page is tagged A3; otherwise the A4 branch runs. Both branches set paper
        /// size, then stop if the printer's own settings are chosen, then set duplex, orientation
        /// and input bin from the A3_ or A4_ values.
        /// </summary>
        private void ChangePrintTicketSetting(PrintQueue queue, FixedDocument fd, ref System.Printing.PrintTicket aTicket)
        {

            PrintCapabilities prntCaps = null;
            try
            {
                prntCaps = queue.GetPrintCapabilities();
            }
            catch (Exception)
            {
                return;
            }

            if (prntCaps == null) { return; }

            WinSkattMain.CPrintSettingsManager.PageDetailsObject PageDetailsVariables = WinSkattMain.CPrintSettingsManager.GetPageDetails();
            WinSkattMain.CPrintSettingsManager.MinorVariablesObject minorVariablesObject = WinSkattMain.CPrintSettingsManager.GetMinorVariables();

            PrintPageInfo printPageInfo = fd.Pages[0].Child.Tag as PrintPageInfo;

            

            // A4 is the default. The A3 branch switches to ISOA3 only if the printer lists it, so
            // an A3 document on a printer without A3 still requests A4.
            System.Printing.PageMediaSizeName pageSizeName = System.Printing.PageMediaSizeName.ISOA4;

            


            if (minorVariablesObject.Skriv_ut_pa_A3 && printPageInfo != null && printPageInfo.IsA3)
            {
                // The ticket built here is a delta that is merged onto aTicket. It is reused for
                // the orientation request below, so that merge also asks for the page size again.
                PrintTicket aPrintTicket = new PrintTicket();
                foreach (System.Printing.PageMediaSize pageMediaSize in prntCaps.PageMediaSizeCapability)
                {
                    if (pageMediaSize.PageMediaSizeName == System.Printing.PageMediaSizeName.ISOA3)
                    {
                        pageSizeName = System.Printing.PageMediaSizeName.ISOA3;
                        break;
                    }
                }

                aPrintTicket.PageMediaSize = new System.Printing.PageMediaSize(pageSizeName);
                try //because the queue could override our suggestion.
                {
                    // The queue may substitute another value when it merges. aTicket is replaced
                    // only if the validated ticket kept the requested size; otherwise it stays as
                    // it was.
                    ValidationResult pageMediaSizeValidation = queue.MergeAndValidatePrintTicket(aTicket, aPrintTicket);
                    if (pageMediaSizeValidation.ValidatedPrintTicket.PageMediaSize.PageMediaSizeName == pageSizeName)
                    {
                        aTicket = pageMediaSizeValidation.ValidatedPrintTicket;
                    }
                }
                catch
                {
                    QuickMessage.Show("Fel vid inställning av A3 som papperstorlek. Utskrift görs med skrivarens standardinställning.");
                }

                // When the printer's own settings are chosen, only the paper size is applied.
                if (minorVariablesObject.Anvand_skrivarens_installningar) { return; }

                // Only the two two-sided values of A3_Duplex change the setting. Any other value
                // stays one-sided.
                Duplexing duplexSetting = Duplexing.OneSided;
                if (PageDetailsVariables.A3_Duplex == CPrintSettingsManager.PageDetailsObject.Duplex.Dubbelsidig_pa_langsida)
                {
                    duplexSetting = Duplexing.TwoSidedLongEdge;
                }
                else if (PageDetailsVariables.A3_Duplex == CPrintSettingsManager.PageDetailsObject.Duplex.Dubbelsidig_pa_kortsida)
                {
                    duplexSetting = Duplexing.TwoSidedShortEdge;
                }


                // && binds tighter than ||. One-sided is forced when the page is pre-printed
                // (IsFortryckt), or when the document has exactly one page, whether or not page
                // info exists.
                if (printPageInfo != null && printPageInfo.IsFortryckt || fd.Pages.Count == 1)
                {
                    duplexSetting = Duplexing.OneSided;
                }

                // Duplexing is set directly on aTicket without going through queue validation.
                aTicket.Duplexing = duplexSetting;


                PageOrientation orient = PageOrientation.Portrait;
                if (PageDetailsVariables.A3_Orientering == CPrintSettingsManager.PageDetailsObject.Orientering.Liggande)
                {
                    orient = PageOrientation.Landscape;
                }

                // Orientation is requested only if the printer lists it. The result is kept only
                // if validation preserves it.
                if (prntCaps.PageOrientationCapability.Contains(orient))
                {
                    aPrintTicket.PageOrientation = orient;
                    try //because the queue could override our suggestion.
                    {
                        ValidationResult pageorientationValidation = queue.MergeAndValidatePrintTicket(aTicket, aPrintTicket);
                        if (pageorientationValidation.ValidatedPrintTicket.PageOrientation == orient)
                        {
                            aTicket = pageorientationValidation.ValidatedPrintTicket;
                        }
                    }
                    catch
                    {
                        QuickMessage.Show("Fel vid inställning av A3 orientering. Utskrift görs med skrivarens standardinställning.");
                    }

                }

                // Picks the entry at position A3_Fack, counting from 0, in the dictionary's
                // enumeration order. With three bins and A3_Fack = 2, the third entry's option
                // name is used. With A3_Fack = 5, nothing is chosen and inputBin stays empty.
                int i = 0;
                string inputBin = "";
                bool isPageBin = false;

                Dictionary<string, string> inputBinDictionary = GetInputBins(queue, ref isPageBin);
                foreach (KeyValuePair<string, string> inputBinObject in inputBinDictionary)
                {
                    if (i == PageDetailsVariables.A3_Fack)
                    {
                        inputBin = inputBinObject.Value;
                    }
                    i++;
                }
                // A bin is set only when the printer reports more than one. The feature name
                // matches the one GetInputBins found: job-level unless it fell back to page-level.
                if (inputBin != "" && inputBinDictionary.Count > 1)
                {
                    // The bin is written into a clone through XML. The result replaces aTicket
                    // without queue validation.
                    PrintTicket newPrintTicket = aTicket.Clone();
                    if (!isPageBin)
                    {
                        aTicket = ModifyPrintTicket(newPrintTicket, "psk:JobInputBin", inputBin);
                    }
                    else
                    {
                        aTicket = ModifyPrintTicket(newPrintTicket, "psk:PageInputBin", inputBin);
                    }

                }

            }
            else //A4
            {
                // Same sequence as the A3 branch, with the A4_ settings. Here pre-printed and
                // single-page documents are not forced to one-sided.
                PrintTicket aPrintTicketA4 = new PrintTicket();
                aPrintTicketA4.PageMediaSize = new System.Printing.PageMediaSize(pageSizeName);


                try //because the queue could override our suggestion.
                {
                    ValidationResult pageMediaSizeValidation = queue.MergeAndValidatePrintTicket(aTicket, aPrintTicketA4);
                    if (pageMediaSizeValidation.ValidatedPrintTicket.PageMediaSize.PageMediaSizeName == pageSizeName)
                    {
                        aTicket = pageMediaSizeValidation.ValidatedPrintTicket;
                    }
                }
                catch
                {
                    QuickMessage.Show("Fel vid inställning av A4 som papperstorlek. Utskrift görs med skrivarens standardinställning.");
                }

                if (minorVariablesObject.Anvand_skrivarens_installningar) { return; }

                Duplexing duplexSetting = Duplexing.OneSided;
                if (PageDetailsVariables.A4_Duplex == CPrintSettingsManager.PageDetailsObject.Duplex.Dubbelsidig_pa_langsida)
                {
                    duplexSetting = Duplexing.TwoSidedLongEdge;
                }
                else if (PageDetailsVariables.A4_Duplex == CPrintSettingsManager.PageDetailsObject.Duplex.Dubbelsidig_pa_kortsida)
                {
                    duplexSetting = Duplexing.TwoSidedShortEdge;
                }

                aTicket.Duplexing = duplexSetting;


                PageOrientation orient = PageOrientation.Portrait;
                if (PageDetailsVariables.A4_Orientering == CPrintSettingsManager.PageDetailsObject.Orientering.Liggande)
                {
                    orient = PageOrientation.Landscape;
                }
                if (prntCaps.PageOrientationCapability.Contains(orient))
                {

                    aPrintTicketA4.PageOrientation = orient;
                    try //because the queue could override our suggestion.
                    {
                        ValidationResult pageorientationValidation = queue.MergeAndValidatePrintTicket(aTicket, aPrintTicketA4);
                        if (pageorientationValidation.ValidatedPrintTicket.PageOrientation == orient)
                        {
                            aTicket = pageorientationValidation.ValidatedPrintTicket;
                        }
                    }
                    catch
                    {
                        QuickMessage.Show("Fel vid inställning av A4 orientering. Utskrift görs med skrivarens standardinställning.");
                    }
                }

                int i = 0;
                string inputBin = "";
                bool isPageBin = false;
                Dictionary<string, string> inputBinDictionary = GetInputBins(queue, ref isPageBin);
                foreach (KeyValuePair<string, string> inputBinObject in inputBinDictionary)
                {
                    if (i == PageDetailsVariables.A4_Fack)
                    {
                        inputBin = inputBinObject.Value;
                    }
                    i++;
                }
                if (inputBin != "" && inputBinDictionary.Count > 1)
                {
                    PrintTicket newPrintTicket = aTicket.Clone();
                    if (!isPageBin)
                    {
                        aTicket = ModifyPrintTicket(newPrintTicket, "psk:JobInputBin", inputBin);
                    }
                    else
                    {
                        aTicket = ModifyPrintTicket(newPrintTicket, "psk:PageInputBin", inputBin);
                    }

                }
            }



        }
        /// <summary>
        /// Maps each input-bin option's display text (its last child's inner text) to its option
        /// name attribute. Duplicate display texts keep the first option. Options without a name
        /// attribute are skipped.
        /// </summary>
        public static Dictionary<string, string> GetInputBins(PrintQueue printQueue, ref bool isPageBin)
        {
            Dictionary<string, string> inputBins = new Dictionary<String, string>();

            System.IO.MemoryStream capabilityStream = printQueue.GetPrintCapabilitiesAsXml();
            XmlDocument doc = new XmlDocument();
            // With no resolver, external references in the XML are not fetched while loading.
            doc.XmlResolver = null;
            doc.Load(capabilityStream);
            XmlNamespaceManager manager = new XmlNamespaceManager(doc.NameTable);
            // The root element's prefix and namespace are registered so that the psf: prefix in
            // the XPath queries can resolve.
            manager.AddNamespace(doc.DocumentElement.Prefix, doc.DocumentElement.NamespaceURI);
            XmlNodeList jobInputBins = doc.SelectNodes("//psf:Feature[@name='psk:JobInputBin']/psf:Option", manager);
            // If the printer has no job-level bins, page-level bins are read instead and isPageBin
            // is set to true. It is never set back to false here, so callers initialize it to
            // false.
            if (jobInputBins.Count == 0)
            {
                jobInputBins = doc.SelectNodes("//psf:Feature[@name='psk:PageInputBin']/psf:Option", manager);
                isPageBin = true;
            }
            foreach (XmlNode node in jobInputBins)
            {
                if (!inputBins.ContainsKey(node.LastChild.InnerText))
                {
                    if (node.Attributes["name"] != null)
                    {
                        inputBins.Add(node.LastChild.InnerText, node.Attributes["name"].Value);
                    }
                }
            }

            return inputBins;
        }

        /// <summary>
        /// Serializes the ticket to XML, changes the name attribute of the first Option under the
        /// named Feature, and builds a new ticket from the result. If the feature is absent, an
        /// unchanged copy is returned. A null ticket throws ArgumentNullException.
        /// </summary>
        public static PrintTicket ModifyPrintTicket(PrintTicket ticket, string featureName, string newValue)
        {
            if (ticket == null)
            {
                throw new ArgumentNullException("ticket");
            }
            // Load into XML
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.XmlResolver = null;
            xmlDoc.Load(ticket.GetXmlStream());
            XmlNamespaceManager manager = new XmlNamespaceManager(xmlDoc.NameTable);
            manager.AddNamespace(xmlDoc.DocumentElement.Prefix, xmlDoc.DocumentElement.NamespaceURI);

            // modify XML by selecting node by path
            string xPath = string.Format("//psf:Feature[@name='{0}']/psf:Option", featureName);
            // featureName is placed directly into the XPath, so it must be a full prefixed feature
            // name such as "psk:JobInputBin".
            XmlNode node = xmlDoc.SelectSingleNode(xPath, manager);
            if (node != null)
            {
                node.Attributes["name"].Value = newValue;
            }

            // Save XML to a MemoryStream
            MemoryStream printTicketStream = new MemoryStream();
            // The stream is rewound after saving so the PrintTicket constructor reads from the
            // start.
            xmlDoc.Save(printTicketStream);
            // rewind stream
            printTicketStream.Position = 0;

            // Create new PrintTicket and return it
            return new PrintTicket(printTicketStream);
        }

        /// <summary>
        /// Clones the queue's user ticket so the queue's own ticket is not changed, then applies
        /// the stored settings. It returns false only if reading that ticket throws
        /// PrintQueueException, after logging it and warning the user. It returns true even when
        /// ChangePrintTicketSetting leaves the ticket unchanged.
        /// </summary>
        private bool GetModifiedPrintTicket(PrintQueue queue, FixedDocument fd, ref PrintTicket aTicket)
        {
            try
            {
                aTicket = queue.UserPrintTicket.Clone();
            }
            catch (PrintQueueException e)
            {
                LogException(e);
                QuickMessage.Show("Fel vid kontroll av standardskrivare för programmet, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", QuickMessage.Type.Ok, QuickMessage.Image.Warning, false, "");
                return false;
            }
            ChangePrintTicketSetting(queue, fd, ref aTicket);
            return true;
        }
        /// <summary>
        /// Builds the report and prints it as PDF. userData is stored on the static PreviewDialog
        /// field before GetFixedDocument is called, so the report is built with it. The cursor is
        /// reset before printing starts.
        /// </summary>
        public void PrintReportAsPDF(string report, object userData = null)
        {
            Mouse.SetCursor(Cursors.Wait);

            List<FixedDocument> printDocuments = new List<FixedDocument>();

            WinSkattDialogs.PreviewDialog.printDialogUserData = userData;
            printDocuments.Add(WinSkattDialogs.PreviewDialog.GetFixedDocument(report));

            CorePrintEngine.XpsPrintHelper.printChoice = PrintChoice.PDF;
            Mouse.SetCursor(Cursors.Arrow);
            Print(printDocuments, true);
        }
        /// <summary>
        /// Exports a report to an .xlsx file the user chooses. The default file name comes from a
        /// value stored in the current user's registry key; if that gives an empty name, "Företag"
        /// is used, otherwise invalid filename characters are replaced.
        /// </summary>
        public void PrintReportToExcel(string report, object userData = null)
        {
            CoreUtilities.ModifyRegistry modReg = new CoreUtilities.ModifyRegistry();
            modReg.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;

            string path = "";
            string filter = "Document Files(*.xlsx)|*.xlsx";
            modReg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\filNamn\\filNamnTyp";

            string defaultFileName = GetFileName(modReg.Read("filNamnTyp"));
            if (defaultFileName == "")
            {
                defaultFileName = "Företag";
            }
            else
            {
                defaultFileName = ReplaceInvalidCharsFilename(defaultFileName);
            }

            System.Windows.Forms.SaveFileDialog dialog = new System.Windows.Forms.SaveFileDialog();
            // path is empty at this point, so the dialog starts in the user's Personal folder.
            if (path != null && path.Length > 0)
            {
                dialog.InitialDirectory = path;
            }
            else
            {

                dialog.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            }
            dialog.RestoreDirectory = true;
            dialog.Filter = filter;
            dialog.FileName = defaultFileName;
            if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    string newPath = dialog.FileName;
                    // The extension is added if missing, so "Rapport" becomes "Rapport.xlsx".
                    if (!newPath.EndsWith(".xlsx")) { newPath = newPath + ".xlsx"; }
                    WinSkattDialogs.PreviewDialog.printDialogUserData = userData;
                    WinSkattExcelExport.WinSkattExcelExport.Instance.Export(WinSkattDialogs.PreviewDialog.GetFixedDocument(report), newPath);
                }
                catch
                {
                    QuickMessage.Show("Tyvärr har någonting gått fel vid utskriften.\nKontrollera att filen inte redan är öppen.", "Fel", QuickMessage.Type.Ok, QuickMessage.Image.Warning, false, "");
                }
            }
        }

        #endregion
    }
}
