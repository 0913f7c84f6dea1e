/*
 * Sends a list of prepared fixed documents either to a printer or to a file, and also handles
 * opening saved declaration files, the window title and a per-machine cap on how many organisation
 * numbers a limited license may save. Print chooses between three paths: a dialog-driven print of
 * one merged document, a batched print to the program's stored printer that groups documents by
 * their page tags, and a save-to-file export. Merge is the shared step that moves pages from later
 * documents onto the first. The license checks share one registry value holding a
 * separator-delimited list of organisation numbers, scrambled with SimpleEncrypt and read back
 * with SimpleDecrypt, so the two must stay exact inverses. UpdateLimitedVersionUI reuses
 * CanCreateNewLimitedVersion to disable rbNy once the cap is reached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Packaging;
using System.Linq;
using System.Printing;
using System.Runtime.CompilerServices;
using System.Security.Principal;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Markup;
using Microsoft.Win32;
using System.Windows.Media;
using CoreCommonTypes;
using CoreConversionManager;
using CoreFileSerializer;
using CoreImportExport;
using CoreInfo;
using CorePrintEngine;
using static CorePrintEngine.WPFContent;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using CoreUtilities;
using CoreWarningManager;
using CoreBotManager;
using static WinSkattMainClass.WinSkattMain;
using CoreSharedResources;
using WinSkattFaab;
using WinSkattDialogs;

namespace WinSkattMainClass
{
    public partial class WinSkattMain : CoreMain.MainCore
    {
        #region Printing

        /// <summary>
        /// Returns true when the documents were printed or exported, and also when the simplified
        /// print dialog is cancelled. Returns false on a failed print ticket, a missing or
        /// unavailable printer, a failed export or a cancelled save dialog. The printer branches
        /// run only when printChoice is Printer; every other choice falls through to the file
        /// export at the end, as does a simplified print to a queue whose name contains "BL
        /// Information". The documents in precalculatedDocument are changed in place: merging
        /// empties later documents' pages and may append blank pages.
        /// </summary>
        public bool Print(List<FixedDocument> precalculatedDocument, bool showDialog = true)
        {
            PrintHelper.SetContentPath(_contentDir);

            // The print settings read once here steer every branch below, through
            // ForenkladUtskrift, Manual_duplex, KombineraSetDuplex and Skriv_ut_pa_A3.
            WinSkattMain.CPrintSettingsManager.MinorVariablesObject mvo = WinSkattMain.CPrintSettingsManager.GetMinorVariables();

            // ForenkladUtskrift selects the simplified path, where the user picks printer and page
            // range in a standard print dialog; otherwise the program prints straight to the
            // printer stored in the registry.
            if (XpsPrintHelper.printChoice == PrintChoice.Printer)
            {
                if (mvo.ForenkladUtskrift == true)
                {
                    System.Windows.Controls.PrintDialog dlg = new System.Windows.Controls.PrintDialog();
                    dlg.UserPageRangeEnabled = true;
                    if (dlg.ShowDialog() == true)
                    {
                        // We print here


                        FixedDocument fd = new FixedDocument();
                        // All documents are chained onto the first, so fd ends up being
                        // precalculatedDocument[0] holding every page; for example, three
                        // documents of 2, 1 and 3 pages give one 6-page document.
                        for (int j = 0; j < precalculatedDocument.Count; j++)
                        {
                            if (j == 0)
                            {
                                fd = precalculatedDocument[j];
                            }
                            else
                            {
                                fd = Merge(fd, precalculatedDocument[j]);
                            }
                        }

                        if (dlg.PageRangeSelection == PageRangeSelection.UserPages)
                        {
                            // For a user page range the merged paginator is wrapped so that only
                            // the chosen pages are sent.
                            DocumentPaginator paginator = new WinSkattDialogs.PreviewDialog.UserDocumentPaginator(fd.DocumentPaginator, dlg.PageRange);
                            dlg.PrintDocument(paginator, "Skriv ut");
                            return true;
                        }
                        else
                        {
                            // A queue whose full name contains "BL Information" is not printed to;
                            // the choice switches to PDF and execution falls out of the printer
                            // branch into the file export below.
                            if (dlg.PrintQueue.FullName.Contains("BL Information"))
                            {
                                // The documents are already merged into fd (the later ones emptied),
                                // so the file export below takes fd alone.
                                precalculatedDocument = new List<FixedDocument> { fd };
                                XpsPrintHelper.printChoice = PrintChoice.PDF;
                            }
                            else
                            {
                                dlg.PrintDocument(fd.DocumentPaginator, "Skriv ut");
                                return true;
                            }
                        }

                    }
                    else
                    {
                        // A cancelled dialog still reports success.
                        return true;
                    }
                }
                else
                {
                    // The Windows default queue name is used only to seed the registry: it is
                    // written to "Skrivare" just when no value is stored yet, so after the first
                    // run the stored printer wins even if the Windows default changes.
                    PrintQueue localQueue = new LocalPrintServer().DefaultPrintQueue;
                    string standardSkrivareSoFar = "";
                    if (localQueue.FullName != null)
                    {
                        standardSkrivareSoFar = localQueue.FullName;
                    }
                    string standardSkrivareSoFarinstllningar = "";
                    CoreUtilities.ModifyRegistry regInst60 = Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
                    if (regInst60.Read("Skrivare") == null && standardSkrivareSoFar != "")
                    {
                        regInst60.Write("Skrivare", standardSkrivareSoFar);
                    }
                    standardSkrivareSoFarinstllningar = regInst60.Read("Skrivare");

                    PrintQueue localPrintQueue = null;
                    try
                    {
                        PrintServer localPrintServer = new PrintServer();
                        // Searches local and connected queues for an exact FullName match with the
                        // stored printer; a queue whose name cannot be read is skipped, and the
                        // last match wins. When nothing matches, localPrintQueue stays null and
                        // the availability check below shows the "not available" message.
                        foreach (PrintQueue p in localPrintServer.GetPrintQueues(new[] {
                        EnumeratedPrintQueueTypes.Local, EnumeratedPrintQueueTypes.Connections }))
                        {
                            try
                            {
                                if (p.FullName == standardSkrivareSoFarinstllningar)
                                {
                                    localPrintQueue = p;
                                }
                            }
                            catch { }
                        }
                    }
                    catch (Exception e)
                    {
                        LogException(e);
                        CoreSharedResources.Dialogs.QuickMessage.Show("Fel vid kontroll av standardskrivare för programmet, loggfil över felet har skapats. Kontakta programvaruleverantören!", "Fel", CoreSharedResources.Dialogs.QuickMessage.Type.Ok, CoreSharedResources.Dialogs.QuickMessage.Image.Warning);
                        return false;
                    }

                    // A queue that is unavailable, on an unknown server or in error ends the print
                    // with false and a message, without sending anything.
                    if (localPrintQueue != null && localPrintQueue.IsNotAvailable == false && localPrintQueue.IsServerUnknown == false && localPrintQueue.IsInError == false)
                    {
                        FixedDocument fd = null;
                        PrintTicket modifiedPrintTicket = null;
                        // printList holds "first:second" ranges of indexes into
                        // precalculatedDocument, one per print job, and tickets and pTrue are kept
                        // parallel to it. pTrue marks jobs where the user is asked to load a form
                        // before printing. first is the start of the next range, so a document
                        // that adds no range is picked up by a later one.
                        ArrayList printList = new ArrayList();
                        ArrayList tickets = new ArrayList();
                        ArrayList pTrue = new ArrayList();
                        int first = 0;
                        int second = 0;
                        // Kolla x antal sidor framåt för 

                        for (int i = 0; i < precalculatedDocument.Count; i++)
                        {
                            // Each document's type is read from the Tag of its first page;
                            // untagged documents give a null tag and go to the plain branches.
                            fd = precalculatedDocument[i];
                            PrintPageInfo currentTag = fd.Pages[0].Child.Tag as PrintPageInfo;
                            PrintPageInfo nextTag = null;

                            if (precalculatedDocument.Count > 1 && i < precalculatedDocument.Count - 1)
                            {
                                nextTag = precalculatedDocument[i + 1].Pages[0].Child.Tag as PrintPageInfo;
                            }

                            // Preprinted forms get ranges of their own. With automatic duplex on
                            // page 1 of a two-page form, pages i and i+1 form one range and i++
                            // skips the second; for example, i=3 gives "3:4" and the loop goes on
                            // at 5. One-sided tickets and one-page forms give a single-document
                            // range such as "3:3".
                            if (currentTag != null && currentTag.IsFortryckt)
                            {
                                // A false result from GetModifiedPrintTicket ends the whole print
                                // with false; nothing has been sent yet, since printing only
                                // starts after this loop.
                                if (!GetModifiedPrintTicket(localPrintQueue, fd, ref modifiedPrintTicket))
                                {
                                    return false;
                                }
                                if (!mvo.Manual_duplex)
                                {
                                    if ((modifiedPrintTicket.Duplexing != Duplexing.OneSided && currentTag.PageNo == 1 && Instance.GetFormNoOfPages(currentTag.FormNo) == 2))
                                    {
                                        first = i;
                                        second = i + 1;
                                        printList.Add(first.ToString() + ":" + second.ToString());
                                        tickets.Add(modifiedPrintTicket);
                                        first = second + 1;
                                        i++;
                                        pTrue.Add(true);
                                    }
                                    else
                                    {
                                        if (modifiedPrintTicket.Duplexing == Duplexing.OneSided || (modifiedPrintTicket.Duplexing != Duplexing.OneSided && currentTag.PageNo == 1 && (Instance.GetFormNoOfPages(currentTag.FormNo) == 1)))
                                        {
                                            first = i;
                                            second = i;
                                            printList.Add(first.ToString() + ":" + second.ToString());
                                            tickets.Add(modifiedPrintTicket);
                                            first = second + 1;
                                            pTrue.Add(true);
                                        }
                                        else
                                        {
                                            // On a duplex ticket, a page that is not page 1 of a
                                            // one- or two-page form adds a range only when it is
                                            // the last document; earlier ones add nothing here and
                                            // leave first unchanged.
                                            if (i == (precalculatedDocument.Count - 1))
                                            {
                                                if (!GetModifiedPrintTicket(localPrintQueue, fd, ref modifiedPrintTicket))
                                                {
                                                    return false;
                                                }
                                                second = i;
                                                printList.Add(first.ToString() + ":" + second.ToString());
                                                tickets.Add(modifiedPrintTicket);
                                                first = second + 1;
                                                pTrue.Add(false);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // With manual duplex, each preprinted document closes the
                                    // range from first up to itself, flagged so the user is
                                    // prompted to load the form.
                                    if (!GetModifiedPrintTicket(localPrintQueue, fd, ref modifiedPrintTicket))
                                    {
                                        return false;
                                    }
                                    second = i;
                                    printList.Add(first.ToString() + ":" + second.ToString());
                                    tickets.Add(modifiedPrintTicket);
                                    first = second + 1;
                                    pTrue.Add(true);
                                }
                            }
                            else if (currentTag != null && nextTag != null && !nextTag.IsFortryckt)
                            {
                                //Skriv ut dokument tillsammans
                                Boolean current_a3 = (currentTag.IsA3 == false ? true : false);
                                // current_a3 and next_a3 are true when the page is not A3, so they
                                // are equal exactly when both documents share the same A3 status.
                                Boolean next_a3 = (nextTag.IsA3 == false ? true : false);
                                if (!GetModifiedPrintTicket(localPrintQueue, fd, ref modifiedPrintTicket))
                                {
                                    return false;
                                }
                                // With KombineraSetDuplex on a duplex ticket and an odd page count
                                // in the form, a blank page is appended and the document is left
                                // for a later range, keeping its page count even. AddEmptyPage
                                // changes the same FixedDocument object held in the list, so the
                                // blank page travels with it when merged.
                                if (mvo.KombineraSetDuplex && (Instance.GetFormNoOfPages(currentTag.FormNo) % 2 == 1))
                                {
                                    if (modifiedPrintTicket.Duplexing != Duplexing.OneSided)
                                    {
                                        //Duplex and not oneSided or this will be printed oneSided in software
                                        // We need to add Empty page i.e. this will be on 4-side
                                        AddEmptyPage(ref fd);
                                        continue;
                                    }
                                }

                                // The range stays open when A3 printing is off or both documents
                                // share A3 status, and the form also has an even page count or the
                                // ticket is one-sided. Otherwise the range closes here at i, for
                                // example an A4 document followed by an A3 one with Skriv_ut_pa_A3
                                // on.
                                if (!mvo.Skriv_ut_pa_A3 || (current_a3 == next_a3))
                                {
                                    if (Instance.GetFormNoOfPages(currentTag.FormNo) % 2 != 1 ||
                                   modifiedPrintTicket.Duplexing == Duplexing.OneSided)
                                    {
                                        continue;
                                    }
                                }

                                second = i;
                                printList.Add(first.ToString() + ":" + second.ToString());
                                tickets.Add(modifiedPrintTicket);
                                first = second + 1;
                                pTrue.Add(false);
                            }
                            else if (currentTag == null && nextTag == null)
                            {
                                // An untagged document followed by an untagged one, or by nothing,
                                // closes the range at itself, so it prints as its own job unless
                                // an earlier document left the range open.
                                if (!GetModifiedPrintTicket(localPrintQueue, fd, ref modifiedPrintTicket))
                                {
                                    return false;
                                }
                                second = i;
                                printList.Add(first.ToString() + ":" + second.ToString());
                                tickets.Add(modifiedPrintTicket);
                                first = second + 1;
                                pTrue.Add(false);
                            }
                            else if ((currentTag == null && nextTag != null) || (currentTag != null && nextTag == null) || i == (precalculatedDocument.Count - 1))
                            {
                                //Skriv ut dokument som en bunt, endast apn och ev e.tillagg har sidbrytning
                                if (!GetModifiedPrintTicket(localPrintQueue, fd, ref modifiedPrintTicket))
                                {
                                    return false;
                                }
                                // Between a tagged and an untagged document, KombineraSetDuplex on
                                // a duplex ticket gives a one-page document a blank back page and
                                // leaves the range open. In this branch the last document always
                                // closes the range.
                                if (mvo.KombineraSetDuplex && (i != (precalculatedDocument.Count - 1)))
                                {
                                    if (modifiedPrintTicket.Duplexing != Duplexing.OneSided)
                                    {
                                        //Duplex and not oneSided or this will be printed oneSided in software
                                        // We need to add Empty page i.e. this will be on 4-side
                                        if (fd.Pages.Count == 1)
                                        {
                                            AddEmptyPage(ref fd);
                                        }
                                        continue;
                                    }
                                }
                                second = i;
                                printList.Add(first.ToString() + ":" + second.ToString());
                                tickets.Add(modifiedPrintTicket);
                                first = second + 1;
                                pTrue.Add(false);
                            }
                            else if (currentTag != null && nextTag != null && nextTag.IsFortryckt)
                            {
                                // nästa sida är tryckt separat
                                if (!GetModifiedPrintTicket(localPrintQueue, fd, ref modifiedPrintTicket))
                                {
                                    return false;
                                }
                                // A tagged document followed by a preprinted one closes its range,
                                // so the preprinted form starts a job of its own.
                                second = i;
                                printList.Add(first.ToString() + ":" + second.ToString());
                                tickets.Add(modifiedPrintTicket);
                                first = second + 1;
                                pTrue.Add(false);
                            }
                        }

                        // Write it out!
                        for (int i = 0; i < printList.Count; i++)
                        {
                            // Each range is merged into a single document:
                            // precalculatedDocument[fromPage] receives the pages of every document
                            // up to toPage; for example, "2:4" appends documents 3 and 4 onto
                            // document 2.
                            string[] seperators = { ":" };
                            int fromPage = 0;
                            int toPage = 0;
                            string[] pageRange = printList[i].ToString().Split(seperators, StringSplitOptions.RemoveEmptyEntries);

                            fromPage = int.Parse(pageRange[0].Trim());
                            toPage = int.Parse(pageRange[1].Trim());
                            bool doubleCheck = (bool)pTrue[i];
                            PrintTicket newPt = tickets[i] as PrintTicket;
                            for (int j = fromPage; j < precalculatedDocument.Count; j++)
                            {
                                if (j == fromPage)
                                {
                                    fd = precalculatedDocument[j];
                                }
                                if (j > fromPage && j <= toPage)
                                {
                                    fd = Merge(fd, precalculatedDocument[j]);
                                }
                                if (j > toPage)
                                {
                                    break;
                                }
                            }

                            // Before a flagged job, the user is told which form and page to load,
                            // taken from the first page's tag. The visual names "1M" and "K10M"
                            // are shown with the M removed, as "1" and "K10".
                            if (doubleCheck)
                            {
                                PrintPageInfo fdt = fd.Pages[0].Child.Tag as PrintPageInfo;
                                //check load sheets
                                string vft = CoreInfo.ApplicationInfo.FormInfo.GetVisualFormName(CoreInfo.ApplicationInfo.FormInfo.GetWorksheetName(fdt.FormNo));
                                if (vft == "1M" || vft == "K10M")
                                {
                                    vft = vft.Replace("M", "");
                                }
                                QuickMessage.Show("Ladda skrivaren med blankett " + vft + " sida " + fdt.PageNo);
                            }
                            try
                            {
                                fd.PrintTicket = newPt;
                                if (doubleCheck || WinSkattMain.Instance.IsDotNetFrameWork45)
                                {
                                    this.PrintHelper.PrintDocument(fd, localPrintQueue, "", false);
                                }
                                else
                                {
                                    this.PrintHelper.PrintDocument(fd, localPrintQueue, "", true);
                                }
                            }
                            catch (Exception er)
                            {
                                // An error in one job is logged and shown, but the loop carries on
                                // with the remaining jobs and the method still returns true.
                                LogException(er);
                                QuickMessage.Show("Tyvärr har någonting gått fel vid utskriften, loggfil över felet har skapats.\nKontakta programvaruleverantören!", "Fel", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
                            }
                        }

                        return true;
                    }
                    else
                    {
                        QuickMessage.Show("Skrivaren som är vald i Vekta Skatt är inte tillgänglig eller befinner sig i ett feltillstånd", "Fel", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
                        return false;
                    }
                }
            }


            // On the export path, the save filter defaults to RTF and is replaced for PDF, EXCEL
            // and XPS. Only PDF reads a remembered folder from the registry; when none is stored,
            // the dialog opens in the shared Documents folder.
            ModifyRegistry regInst = new ModifyRegistry();
            regInst.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
            string registryFilePath = "";
            string fileNameTyp = "Document Files(*.rtf)|*.rtf";
            if (XpsPrintHelper.printChoice == PrintChoice.PDF)
            {
                regInst.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\pdf";
                registryFilePath = regInst.Read("pdf");
                fileNameTyp = "Document Files(*.pdf)|*.pdf";
            }
            if (XpsPrintHelper.printChoice == PrintChoice.EXCEL)
            {
                fileNameTyp = "Document Files(*.xlsx)|*.xlsx";
            }
            if (XpsPrintHelper.printChoice == PrintChoice.XPS)
            {
                fileNameTyp = "XPS Files(*.xps)|*.xps";
            }
            regInst.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\filNamn\\filNamnTyp";
            // The suggested name is built by GetFileName from the filNamnTyp registry value. An
            // empty result falls back to "Företag"; otherwise characters invalid in file names are
            // replaced.
            string filename = Instance.GetFileName(regInst.Read("filNamnTyp"), null, null, null, null);
            if (filename.Length == 0)
            {
                filename = "Företag";
            }
            else
            {
                filename = ReplaceInvalidCharsFilename(filename);
            }
            System.Windows.Forms.SaveFileDialog psd = new System.Windows.Forms.SaveFileDialog();
            if (registryFilePath != null && registryFilePath.Length != 0)
            {
                psd.InitialDirectory = registryFilePath;
            }
            else
            {
                psd.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.CommonDocuments); ;
            }
            psd.RestoreDirectory = true;
            psd.Filter = fileNameTyp;
            psd.FileName = filename;
            if (psd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    FixedDocument fd = null;
                    // All documents are merged onto the first, as in the simplified path, so the
                    // export writes every page in one file.
                    for (int i = 0; i < precalculatedDocument.Count; i++)
                    {
                        if (fd == null)
                        {
                            fd = precalculatedDocument[i];
                        }
                        else
                        {
                            fd = Merge(fd, precalculatedDocument[i]);
                        }
                    }
                    string tempFilename = psd.FileName;
                    // The expected extension is appended when missing, compared case-sensitively,
                    // so "a.PDF" becomes "a.PDF.pdf"; the RTF choice gets no extension added.
                    if (XpsPrintHelper.printChoice == PrintChoice.PDF)
                    {
                        if (tempFilename.EndsWith(".pdf") == false)
                        {
                            tempFilename += ".pdf";
                        }
                    }
                    else if (XpsPrintHelper.printChoice == PrintChoice.XPS)
                    {
                        if (tempFilename.EndsWith(".xps") == false)
                        {
                            tempFilename += ".xps";
                        }
                    }
                    else
                    {
                        if (XpsPrintHelper.printChoice == PrintChoice.EXCEL && tempFilename.EndsWith(".xlsx") == false)
                        {
                            tempFilename += ".xlsx";
                        }
                    }
                    this.PrintHelper.PrintDocument(fd, null, tempFilename, null);
                    return true;
                }
                catch (Exception e)
                {
                    LogException(e);
                    QuickMessage.Show("Tyvärr har någonting gått fel vid utskriften, loggfil över felet har skapats.\nKontakta programvaruleverantören!", "Fel", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
                    return false;
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Appends one blank white page to the end of fd, with a canvas the same size as the page;
        /// Print uses it to pad documents when duplex combining is on. Neither the canvas nor the
        /// page carries a PrintPageInfo tag. Because the page is only added at the end, reading the
        /// tag from the first page is unaffected.
        /// </summary>
        private void AddEmptyPage(ref FixedDocument fd)
        {
            PageContent newPage = new PageContent();
            FixedPage newFixedPage = new FixedPage();

            Canvas x = new Canvas();
            x.Width = 793.76;
            x.Height = 1122.56;
            x.Background = Brushes.White;
            x.Tag = null;
            FixedPage.SetLeft(x, 0);
            FixedPage.SetTop(x, 0);
            newFixedPage.Width = 793.76;
            newFixedPage.Height = 1122.56;
            newFixedPage.Cursor = Cursors.Arrow;
            newFixedPage.Children.Add(x);
            ((IAddChild)newPage).AddChild(newFixedPage);
            fd.Pages.Add(newPage);
        }

        /// <summary>
        /// Appends doc2's pages to doc1 and returns doc1 itself, so the first document grows in
        /// place; a null doc2 leaves doc1 unchanged. Each page is rebuilt with the old width,
        /// height and tag, keeping only the first child of the old FixedPage cast to Canvas. doc2
        /// is left with pages whose content has been removed.
        /// </summary>
        public FixedDocument Merge(FixedDocument doc1, FixedDocument doc2)
        {
            List<PageContent> pages = new List<PageContent>();
            if (doc2 == null)
            {
                return doc1;
            }

            for (int l = 0; l < doc2.Pages.Count; l++)
            {
                FixedPage nextFixedPage = doc2.Pages[l].Child;
                PrintPageInfo ppi = nextFixedPage.Tag as PrintPageInfo;
                Canvas x = (nextFixedPage.Children[0]) as Canvas;
                // Clearing the old page first frees the canvas, since a WPF element can have only
                // one parent and adding it while still attached would throw.
                nextFixedPage.Children.Clear();
                FixedPage newFixedPage = new FixedPage();
                newFixedPage.Width = nextFixedPage.Width;
                newFixedPage.Height = nextFixedPage.Height;
                newFixedPage.Tag = ppi;
                newFixedPage.Children.Add(x);
                PageContent newPage = new PageContent();
                ((IAddChild)newPage).AddChild(newFixedPage);
                pages.Add(newPage);
            }
            for (int l = 0; l < pages.Count; l++)
            {
                doc1.Pages.Add(pages[l]);
            }
            return doc1;
        }

        #endregion
        #region Recreate Document
        //////////////////////////////////////////////////////////////////////////
        public long ReCreateDocument(string openFile, bool changeFileName = true, List<object> overrideLoadList = null)
        {
            // Returns 1 when a .sk7 or .sk6 file was rebuilt. Returns 0 when the file is already
            // open, stays locked, is refused by Close, fails to rebuild, or has another extension.
            // For other extensions, Close has already run, and the title, registry and timers are
            // still updated before 0 is returned.
            if (WinSkattMain.Instance.FileName.Length != 0 && WinSkattMain.Instance.FileName == openFile)
            {
                QuickMessage.Show("Filen är redan öppnad.", "Filen är redan öppnad.", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
                return 0;
            }

            // A locked file is offered for unlocking unless it is a .sk6 file; declining returns
            // 0.
            if (CoreUtilities.FileUtilities.IsLockedFile(openFile) && !openFile.EndsWith(".sk6"))
            {
                if (QuickMessage.Show("Filen verkar användas och är låst. Om den ej används kan du ta bort\nskrivskyddet för att kunna arbeta med filen.\n\nVill du ta bort skrivskyddet?", "Skrivskyddad fil", QuickMessage.Type.YesNo, QuickMessage.Image.Question) == QuickMessage.ReturnValue.Yes)
                {
                    CoreUtilities.FileUtilities.UnLockFile(openFile);
                }
                else
                {
                    return 0;
                }
            }
            // A load list passed in is used as is and is cleared at the end like a deserialized
            // one, so the caller's list is emptied too.
            List<object> loadList = null;
            if (overrideLoadList != null)
                loadList = overrideLoadList;
            else
                loadList = CoreFileSerializer.FileSerializer.Deserialize(openFile, true);

            // Only a true result from Close lets the file be rebuilt; otherwise the list is
            // cleared and 0 is returned.
            if (Close(openFile, false, !changeFileName, loadList))
            {
                CoreSharedResources.Dialogs.LoadingDlg.Open(100, false, "Öppnar fil...");

                // Extensions are compared case-insensitively here, unlike the .sk6 lock check
                // above.
                bool result = (openFile.EndsWith(".sk7", StringComparison.OrdinalIgnoreCase) || openFile.EndsWith(".sk6", StringComparison.OrdinalIgnoreCase));

                long ret = 0;
                if (result)
                {
                    if (RecreateDocument(openFile, loadList, changeFileName) == true)
                    {
                        // Item 5 of the load list, when present, holds the company list. The first
                        // company marked active becomes ActiveForetagFAAB; if none is marked, the
                        // previous active company is kept. Item 6 is read only when the list has
                        // exactly seven items.
                        if (loadList.Count > 5)
                        {
                            instance.ForetagListFAAB = loadList[5] as List<ForetagFAAB>;
                            for (int i = 0; i < instance.ForetagListFAAB.Count; i++)
                            {
                                if (instance.ForetagListFAAB[i].IsActiveftg)
                                {
                                    instance.ActiveForetagFAAB = instance.ForetagListFAAB[i];
                                    break;
                                }
                            }
                        }
                        if (loadList.Count == 7)
                        {
                            Forms.P_BILAGEHANTERARE.DeklarationStatus = loadList[6] as List<Forms.P_BILAGEHANTERARE.DeklarationObjects>;
                        }

                        ret = 1;
                        CoreInfo.ApplicationInfo.ORGNR = Instance.BasInfo.PersonNo;
                    }
                    else
                    {
                        CoreSharedResources.Dialogs.LoadingDlg.ForceClose();
                        return 0;
                    }
                }

                // The title is refreshed only when the file name changes. The short name is the
                // text after the last backslash; for example, C:\Data\ab.sk7 gives ab.sk7.
                if (changeFileName)
                {
                    string[] tempArr = openFile.Split('\\');
                    string shortFileName = tempArr[tempArr.Length - 1];

                    UpdateApplicationTitle(shortFileName);
                }
                UpdateRegistry();
                NewInternTimer();
                NewExternTimer();
                CoreMain.MainCore.IsInFile = true;


                IsDirty = false;

                if (loadList != null)
                {
                    loadList.Clear();
                    loadList = null;
                }

                CoreSharedResources.Dialogs.LoadingDlg.ForceClose();

                return ret;
            }

            loadList.Clear();
            loadList = null;
            CoreSharedResources.Dialogs.LoadingDlg.ForceClose();

            return 0;
        }


        #endregion
        #region Dll Methods
        /// <summary>
        /// Initierar skrivardrivrutinerna
        /// </summary>
        public void InitPrinterDriver()
        {
            // When DriverInit returns false or throws, the fallback registers cdintf.dll from the
            // program folder stored in the registry, skipping this step if no folder is stored. It
            // then makes a new helper if the driver interface is null and tries to install the
            // printer. A result of 0 from InstallPrinter is reported to the user as a failed
            // install.
            PrintHelper = new XpsPrintHelper();

            try
            {
                if (!PrintHelper.DriverInit())
                {
                    // Turns a false result into an exception so both kinds of failure take the
                    // same catch path.
                    throw new Exception();
                }
            }
            catch
            {
                CoreUtilities.ModifyRegistry regInst = new CoreUtilities.ModifyRegistry();
                regInst.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
                regInst.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\program";
                string programPath = regInst.Read("program");
                if (programPath != null)
                {
                    string path = programPath + "\\cdintf.dll";
                    WinSkatt.WinSkattMainWindow.RegisterDLL(path);
                }

                if (PrintHelper.PrintDriverInterface == null)
                {
                    PrintHelper = new XpsPrintHelper();
                }

                if (PrintHelper.InstallPrinter() == 0)
                {
                    QuickMessage.Show("Installationen av Vekta Datas dokumentkonverterare har misslyckats, det kan bero på att du inte har rättigheter att lägga till skrivare. Du kan inte skriva ut till PDF eller RTF (Word)", "Fel installation av skrivare", QuickMessage.Type.Ok, QuickMessage.Image.Warning);
                }
            }
        }

        #endregion
        #region Application Title

        /// <summary>
        /// Gives " Kundnr " followed by the license UID, a space and the license name; the prefix
        /// is left out when the UID is empty.
        /// </summary>
        private string GetKundNrKundnamnString()
        {
            return (Instance.LicenseUID != "" ? " Kundnr " : "") + Instance.LicenseUID + " " + Instance.LicenseName;
        }

        /// <summary>
        /// Demo licenses and limits of 10 or 20 get their own version texts; any other license uses
        /// PROGRAM_VERSION. The customer part is added only when getKundNrName is true and a
        /// license UID exists; for example, UID "123" and name "N" add " Kundnr 123 N".
        /// </summary>
        public string GetFullProgramVersionString(bool getKundNrName = true)
        {
            string kundNrKundnamn = (Instance.LicenseUID != "" && getKundNrName ? GetKundNrKundnamnString() : "");
            if (Instance.LicenseDemo)
            {
                return "2017.7.103 Demo" + kundNrKundnamn;
            }
            else if (Instance.licenseLimit == 10)
            {
                return "2017.7.103 Företag 10" + kundNrKundnamn;
            }
            else if (Instance.licenseLimit == 20)
            {
                return "2017.7.103 Företag 20" + kundNrKundnamn;
            }
            return WinSkattConstants.Constants.PROGRAM_VERSION + kundNrKundnamn;
        }

        /// <summary>
        /// Uses the text after the last backslash of FileName; a FileName without backslashes is
        /// passed whole.
        /// </summary>
        public void UpdateApplicationTitle()
        {
            string[] tempArr = FileName.Split('\\');
            string shortFileName = tempArr[tempArr.Length - 1];

            UpdateApplicationTitle(shortFileName);
        }

        /// <summary>
        /// The title does not depend on fileName; the name only decides whether the foot note text
        /// is refreshed, which is skipped for an empty name.
        /// </summary>
        public void UpdateApplicationTitle(string fileName)
        {
            MainWindow.ApplicationName = "Vekta Skatt - Besk " + GetFullProgramVersionString();

            if (fileName != "")
            {
                UpdateFootNoteText();
            }
        }


        #endregion
        #region File Logic/Limit Version

        /// <summary>
        /// Replaces the one character at index with newChar, which may be longer or empty and then
        /// changes the string length. index must lie inside the string, or Remove throws.
        /// </summary>
        public static string SetStringChar(string str, int index, string newChar)
        {
            str = str.Remove(index, 1);
            str = str.Insert(index, newChar);

            return str;
        }
        /// <summary>
        /// Shifts each character up by 170 plus its index, one step at a time, where a step from
        /// 255 wraps to 0. For characters up to 255 this adds modulo 256; for example, 100 at index
        /// 0 becomes 14 (100 + 170 = 270, less 256). The length never changes.
        /// </summary>
        public static string SimpleEncrypt(string stringToEncrypt)
        {
            for (int i = 0; i < stringToEncrypt.Length; ++i)
            {
                for (int tempProt = 0; tempProt < 170 + i; ++tempProt)
                {
                    if (stringToEncrypt[i] == 255)
                    {
                        stringToEncrypt = SetStringChar(stringToEncrypt, i, ((char)0).ToString());
                    }
                    else
                    {
                        stringToEncrypt = SetStringChar(stringToEncrypt, i, ((char)(stringToEncrypt[i] + 1)).ToString());
                    }
                }
            }
            return stringToEncrypt;
        }

        /// <summary>
        /// Reverses SimpleEncrypt with the same number of single steps downwards, 0 wrapping to
        /// 255, so 14 at index 0 goes back to 100. Because each shift depends on the position, the
        /// stored text must be decrypted as a whole, not in parts.
        /// </summary>
        public static string SimpleDecrypt(string stringToDecrypt)
        {
            for (int i = 0; i < stringToDecrypt.Length; ++i)
            {
                for (int tempProt = 0; tempProt < 170 + i; ++tempProt)
                {
                    if (stringToDecrypt[i] == 0)
                    {
                        stringToDecrypt = SetStringChar(stringToDecrypt, i, ((char)255).ToString());
                    }
                    else
                    {
                        stringToDecrypt = SetStringChar(stringToDecrypt, i, ((char)(stringToDecrypt[i] - 1)).ToString());
                    }
                }
            }
            return stringToDecrypt;
        }

        /// <summary>
        /// Metoden anropas när en fil öppnas.
        /// Om licensen är begränsad kollas registret efter vilka
        /// organisationsnummer som redan finns upplagda.
        /// OM organisationsnumret inte redan finns med i registret och maxvärdet
        /// har blivit uppnått då spärras denna funktion, MAX+1 spärras, MAX duger
        /// </summary>
        /// <param name="orgNo">organisationsnumret i filen som öppnas</param>
        /// <returns>Boolean för att tillåta eller ej tillåta att öppna filen</returns>
        public bool TryOpenLimitedVersion(string orgNo)
        {
            // A private license counts as unlimited, as does a limit of 0. Otherwise opening is
            // refused only for a number not yet stored when limit + 1 entries already exist; for
            // example, with a limit of 10, 11 stored numbers block any new one. The number is not
            // added here.
            int usedLicenseLimit = Instance.LicenseLimit;
            if (Instance.LicensePrivat)
            {
                usedLicenseLimit = 0;
            }
            // Obegränsad
            if (usedLicenseLimit == 0)
            {
                return true;
            }

            // Begränsad
            CoreUtilities.ModifyRegistry createReg = Instance.GetRegistry("Software\\MyDesktopGUIManager\\");
            // Creating the value on first use gives the read below something to decrypt; with no
            // separator in the data, the list stays empty.
            if (createReg.Read("data besk 2017") == null)
            {
                createReg.Write("data besk 2017", "");
            }
            string data = SimpleDecrypt(createReg.Read("data besk 2017"));
            string key = "¤-*-¤";
            // Each stored number is followed by the separator, so the split ends with a trailing
            // piece that the loop drops; for example, "A¤-*-¤B¤-*-¤" splits into "A", "B" and "",
            // keeping A and B.
            string[] arrayOrgNo = data.Split(new string[] { key }, StringSplitOptions.None);
            List<string> allOrgNo = new List<string>();
            if (data.Contains(key))
            {
                for (int i = 0; i < arrayOrgNo.Length - 1; i++)
                {
                    allOrgNo.Add(arrayOrgNo[i]);
                }
            }

            // Överskrider gränsen
            if (!allOrgNo.Contains(orgNo) && allOrgNo.Count >= usedLicenseLimit + 1)
            {
                QuickMessage.Show("Filen du försöker att öppna gör att du överskrider det maximala antalet som din licens tillåter, dvs. " + usedLicenseLimit.ToString() + " st.", QuickMessage.Image.Stop);
                return false;
            }

            // Tillåten
            allOrgNo.Clear();

            return true;
        }

        /// <summary>
        /// Reads the same stored list as TryOpenLimitedVersion but ignores which company is open:
        /// creating a new file is refused as soon as limit + 1 numbers are stored, for example 11
        /// with a limit of 10.
        /// </summary>
        public bool CanCreateNewLimitedVersion()
        {
            int usedLicenseLimit = Instance.LicenseLimit;
            if (Instance.LicensePrivat)
            {
                usedLicenseLimit = 0;
            }
            // Obegränsad
            if (usedLicenseLimit == 0)
            {
                return true;
            }

            // Begränsad
            CoreUtilities.ModifyRegistry createReg = Instance.GetRegistry("Software\\MyDesktopGUIManager\\");
            if (createReg.Read("data besk 2017") == null)
            {
                createReg.Write("data besk 2017", "");
            }
            string data = SimpleDecrypt(createReg.Read("data besk 2017"));
            string key = "¤-*-¤";
            string[] arrayOrgNo = data.Split(new string[] { key }, StringSplitOptions.None);
            List<string> allOrgNo = new List<string>();
            if (data.Contains(key))
            {
                for (int i = 0; i < arrayOrgNo.Length - 1; i++)
                {
                    allOrgNo.Add(arrayOrgNo[i]);
                }
            }

            // Överskrider gränsen
            if (allOrgNo.Count >= usedLicenseLimit + 1)
            {
                allOrgNo.Clear();
                return false;
            }

            // Tillåten
            allOrgNo.Clear();

            return true;
        }

        /// <summary>
        /// Denna metod anropas när man först använder "Spara" på ett nyaupplagt företag.
        /// Funktionen kollar om programmet har rätt licens och har kollat i registret hur många upplagda
        /// företag som finns för den instansen av programmet
        /// OM orgnr finns i registret enligt ovan skall metoden returnera true
        /// ANNARS em det finns för mycket företag upplagda för det maximala värdet i licensen skall programmet returnera false och
        /// ge besked om att man redan sparat för många orgnr
        /// </summary>
        /// <returns> boolean som returnerar huruvida man skall spara eller ej</returns>
        public bool TryAddLimitedVersion()
        {
            // Reads and decrypts the same list as the open check and looks up the current
            // BasInfo.PersonNo; a number already stored passes without a question.
            int usedLicenseLimit = Instance.LicenseLimit;
            if (Instance.LicensePrivat)
            {
                usedLicenseLimit = 0;
            }

            // Obegränsad
            if (usedLicenseLimit == 0)
            {
                return true;
            }

            CoreUtilities.ModifyRegistry createReg = Instance.GetRegistry("Software\\MyDesktopGUIManager\\");
            string data = createReg.Read("data besk 2017");
            if (data == null)
            {
                createReg.Write("data besk 2017", "");
            }

            string orgNo = BasInfo.PersonNo;

            data = createReg.Read("data besk 2017");
            data = SimpleDecrypt(data);
            string key = "¤-*-¤";
            string[] arrayOrgNo = data.Split(new string[] { key }, StringSplitOptions.None);
            List<string> allOrgNo = new List<string>();
            if (data.Contains(key))
            {
                for (int i = 0; i < arrayOrgNo.Length - 1; i++)
                {
                    allOrgNo.Add(arrayOrgNo[i]);
                }
            }

            if (!allOrgNo.Contains(orgNo))
            {
                // A new number is refused when limit + 1 are already stored, and the current file
                // name is then cleared both in the cloud manager and on the instance.
                if (allOrgNo.Count >= usedLicenseLimit + 1)
                {
                    WinSkatt.WinSkattCloudManager.Instance.SetFileName("");
                    Instance.FileName = "";
                    QuickMessage.Show("Du har redan sparat det maximala antalet deklarationsfiler som din licens tillåter, dvs. " + usedLicenseLimit.ToString() + " st.", QuickMessage.Image.Stop);
                    allOrgNo.Clear();
                    return false;
                }

                // The count shown is one lower when exactly 10 or 20 are stored, so with 10 stored
                // the dialog says 9.
                int showStored = allOrgNo.Count;
                if (showStored == 10 || showStored == 20)
                {
                    showStored--;
                }

                // Only Yes stores the number; No and Cancel both return false. The whole list is
                // rebuilt with a separator after each number, encrypted, written back, and rbNy is
                // rechecked; for example, with a limit of 10, adding the 11th number disables it.
                if (QuickMessage.Show("Hittills har du sparat " + showStored.ToString() + " deklarationsfiler.\nDin licens tillåter " + usedLicenseLimit + " st.\nÄr du säker på att du vill spara denna deklarationsfil?", "", QuickMessage.Type.YesNoCancel, QuickMessage.Image.Question) == QuickMessage.ReturnValue.Yes)
                {
                    allOrgNo.Add(orgNo);
                    data = "";
                    for (int i = 0; i < allOrgNo.Count; i++)
                    {
                        data += allOrgNo[i];
                        data += key;
                    }
                    createReg.Write("data besk 2017", SimpleEncrypt(data));
                    Instance.UpdateLimitedVersionUI();
                    allOrgNo.Clear();
                    return true;
                }
                else
                {
                    allOrgNo.Clear();
                    return false;
                }
            }
            allOrgNo.Clear();
            return true;
        }

        /// <summary>
        /// Only disables rbNy, with the reason as its tooltip and the screen tip texts cleared;
        /// nothing here enables it again. SetShowOnDisabled lets the tooltip appear even though the
        /// button is disabled.
        /// </summary>
        public void UpdateLimitedVersionUI()
        {
            int usedLicenseLimit = Instance.LicenseLimit;
            if (Instance.LicensePrivat)
            {
                usedLicenseLimit = 0;
            }
            if (!Instance.CanCreateNewLimitedVersion())
            {
                string message = "Du har redan sparat det maximala antalet företag som din licens tillåter, dvs. " + usedLicenseLimit.ToString() + " st. Du kan därför inte skapa nya filer.";

                var rb = MainWindow.rbNy;
                rb.IsEnabled = false;
                rb.ToolTip = message;
                rb.ScreenTipHeader = null;
                rb.ScreenTipFooter = null;
                rb.ScreenTipDescription = null;

                ToolTipService.SetShowOnDisabled(MainWindow.rbNy, true);
            }
        }

        /// <summary>
        /// Takes the organisation number from the PersonNo of the BasInfo expected as the first
        /// item of the load list, and applies the open limit to it.
        /// </summary>
        public override bool CanBeOpened(List<object> openList)
        {
            string orgNo = (openList[0] as BasInfo).PersonNo;
            return TryOpenLimitedVersion(orgNo);
        }

        #endregion
    }
}
