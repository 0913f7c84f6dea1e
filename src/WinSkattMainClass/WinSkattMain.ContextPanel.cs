/*
 * Builds and labels the ribbon's context panel, keeps the side tree views' selection in step with
 * the open form, prints the active form, and runs the interval backup timers and temporary saves.
 * Panel content goes from GetPanel, which lifts WrapPanels out of control templates, into
 * AddContextPanel, which fills the rspContextPanel StackPanel. UpdateContextPanelButtonLabel later
 * rewrites print-button labels inside those same WrapPanels. PrintCurrentForm collects one or all
 * instances of the active form, may trim it to one page or swap in a temporary substitute form,
 * passes the list to PrintForms and then puts the trimmed page list back. The internal and
 * external backup timers are shared fields that are created, paused, restarted and disposed here,
 * and their Elapsed handlers only raise the saveInternBackup and saveExternBackup flags.
 */
using ActiproSoftware.Windows.Controls.Navigation;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreDataBase;
using CoreFileSerializer;
using CoreFormModel;
using CoreHelpManager;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CorePrintEngine;
using CoreSharedConstants;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreUtilities;
using CoreWarningManager;
using PrintChoice = CorePrintEngine.PrintChoice;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using WinSkattDialogs;
using Microsoft.Win32;
using System.Windows.Threading;
using System.Windows.Forms;
using StackPanel = ActiproSoftware.Windows.Controls.Ribbon.Controls.StackPanel;
using Form = CoreFormModel.Form;
using Page = CoreFormModel.Page;
using TreeView = System.Windows.Controls.TreeView;
using Menu = ActiproSoftware.Windows.Controls.Ribbon.Controls.Menu;
using Button = ActiproSoftware.Windows.Controls.Ribbon.Controls.Button;
using WrapPanel = System.Windows.Controls.WrapPanel;
using Path = System.IO.Path;
using System.Windows.Shapes;
using System.Linq;
using WinSkatt;

namespace WinSkattMainClass
{
    public partial class WinSkattMain : MainCore
    {
        /// <summary>
        /// Kontrollera om formulär formNo är länkat från mult multNo i 2198.        
        /// </summary>
        public bool IsConnectedTo2198(long formNo, long multNo)
        {
            // Walks the instances of form 228 in order, starting from the first multiple number
            // and stopping when the next-number call returns 0. It answers true as soon as one
            // instance links to the given form instance. With no instance of form 228 the loop
            // never runs and the result is false.
            long multNo2198 = AnyForm.GetFirstMultNoInForm(228);
            while (multNo2198 != 0)
            {
                if (FormModel.IsLinkedTo(228, multNo2198, formNo, multNo))
                {
                    return true;
                }
                multNo2198 = AnyForm.GetNextMultNoInForm(228, multNo2198);
            }
            return false;
        }
     

        public void ResetContextPanel()
        {
            // The cast assumes the named element exists and is the ribbon StackPanel; otherwise cp
            // is null and Clear throws.
            var cp = MainWindow.FindName("rspContextPanel") as ActiproSoftware.Windows.Controls.Ribbon.Controls.StackPanel;
            cp.Children.Clear();
        }

        /// <summary>
        /// Restores the default shell layout: scale slider and application button controls shown,
        /// activity ribbon visible and no padding on the left navigation bar.
        /// </summary>
        public void UpdateGUIDefault()
        {
            ShowScaleSlider(true);
            SetAppButtonControls(true);
            var ribbon = MainWindow.FindName("ribbonAktivitetspanel") as ActiproSoftware.Windows.Controls.Ribbon.Ribbon;
            ribbon.Visibility = System.Windows.Visibility.Visible;                       
            var leftNavBar = MainWindow.FindName("nnbLeft") as NavigationBar;
            leftNavBar.Padding = new Thickness(0,0,0, 0);
        }

        /// <summary>
        /// Update treeViewItem selected dependant on what form is selected and opened              
        /// </summary>
        public void UpdateTreeViewItemSelected(long formNo)
        {
            // Form number 0 means no open form here, so nothing in the tree views is touched.
            if (formNo == 0)
            {
                return;
            }
            var leftNavBar = MainWindow.FindName("nnbLeft") as NavigationBar;
            // Only navigation bar pages 1 and 2 carry tree views; for any other selected page the
            // selection is left as it is.
            if (leftNavBar.SelectedIndex == 1)
            {
                TreeView treeView1 = MainWindow.FindName("tvContent1") as TreeView;
                UpdateTreeViewItemSelected(formNo, treeView1);
            }
            else if (leftNavBar.SelectedIndex == 2)
            {
                TreeView treeView2 = MainWindow.FindName("tvContent2") as TreeView;
                UpdateTreeViewItemSelected(formNo, treeView2);
            }
        }

        /// <summary>
        /// Entry point of the recursion over one tree view; the top-level items are only descended
        /// into and are never compared to the form themselves.
        /// </summary>
        public void UpdateTreeViewItemSelected(long formNo, TreeView treeView)
        {
            foreach (TreeViewItem treeViewItem in treeView.Items)
            {
                UpdateTreeViewItemSelected(formNo, treeViewItem);
            }
        }

        /// <summary>
        /// Recurses into items that have children and compares only leaf items, so a branch node is
        /// never selected or deselected by this walk. Every entry in Items must be a TreeViewItem,
        /// since the foreach casts each one.
        /// </summary>
        public void UpdateTreeViewItemSelected(long formNo, TreeViewItem treeViewItem1)
        {
            foreach (TreeViewItem treeViewItem2 in treeViewItem1.Items)
            {
                if (treeViewItem2.Items.Count > 0)
                {
                    UpdateTreeViewItemSelected(formNo, treeViewItem2);
                }
                else
                {
                    UpdateItemSelected(formNo, treeViewItem2);
                }
            }
        }

        /// <summary>
        /// A leaf is selected when its Tag text equals the worksheet name of formNo and deselected
        /// otherwise, so after the walk only matching leaves stay selected. Leaves with a null Tag
        /// keep whatever state they had.
        /// </summary>
        public static void UpdateItemSelected(long formNo, TreeViewItem treeViewItem)
        {
            if (treeViewItem.Tag != null)
            {
                if (treeViewItem.Tag.ToString() == ApplicationInfo.FormInfo.GetWorksheetName(formNo))
                {
                    treeViewItem.IsSelected = true;
                }
                else
                {
                    treeViewItem.IsSelected = false;
                }
            }
        }

        /// <summary>
        /// listoperationer            
        /// </summary>
        /// <param name="ctrlList"></param>
        /// <returns></returns>
        public List<object> GetPanel(string[] ctrlList)
        {
            // Collects WrapPanels from each named ControlTemplate resource, in the order the keys
            // are given, ready for AddContextPanel.
            List<object> panelItems = new List<object>();

            foreach (var stack in ctrlList)
            {
                // A fresh copy of the template content is built on every call. The resource must
                // be a ControlTemplate whose root is a Canvas, or the cast yields null and the
                // loop throws.
                var stackTmp = (MainWindow.FindResource(stack) as ControlTemplate).LoadContent() as Canvas;

                // This loop iterates over the stackTmp Canvas
                for (int e = 0; e < stackTmp.Children.Count; e++)
                {
                    // Only WrapPanels are added from the selected canvas
                    if (stackTmp.Children[e].GetType() == typeof(System.Windows.Controls.WrapPanel))
                    {
                        System.Windows.Controls.WrapPanel tmpWp = stackTmp.Children[e] as System.Windows.Controls.WrapPanel;
                        panelItems.Add(tmpWp);
                    }
                }
                // The WrapPanels are detached from the temporary Canvas because a WPF element can
                // have only one parent; without this, adding them to the context panel later would
                // fail.
                stackTmp.Children.Clear();
            }
            return panelItems;
        }

        public void AddContextPanel(List<object> panels)
        {
            // Replaces the whole panel content. Only WrapPanel entries are added, which
            // UpdateContextPanelButtonLabel relies on when it casts every child back to WrapPanel.
            var cP = MainWindow.FindName("rspContextPanel") as ActiproSoftware.Windows.Controls.Ribbon.Controls.StackPanel;
            cP.Children.Clear();

            foreach (var panel in panels)
            {
                // Kolla om objektet är en wrap panel
                if (panel.GetType() == typeof(System.Windows.Controls.WrapPanel))
                {
                    // The exact-type check skips subclasses of WrapPanel and any other object in
                    // the list without raising an error.
                    var newWp = panel as System.Windows.Controls.WrapPanel;

                    cP.Children.Add(newWp);
                }
            }
        }

        public void UpdateContextPanelLabel(string label)
        {
            var rc = MainWindow.FindName("rgContextPanel") as ActiproSoftware.Windows.Controls.Ribbon.Controls.Group;
            // The free-text label is applied only while the active form is form number 1; for any
            // other form, or no active form, the call does nothing.
            if (ActiveForm != null && ActiveForm.FormNo == 1)
            {
                rc.Label = label;
            }
        }

        public override void UpdateContextPanelLabel(long formNo, long multNo)
        {
            //Ändra label (namnet) i högsta fliken visas formNo 
            var label = MainWindow.FindName("rgContextPanel") as ActiproSoftware.Windows.Controls.Ribbon.Controls.Group;

            // Och funktionsmeny tabben            
            var tabLabel = Instance.MainWindow.FindName("rtContextPanel") as ActiproSoftware.Windows.Controls.Ribbon.Controls.Tab;

            // With no form, the group label is emptied and the tab falls back to the plain
            // "Funktion" text.
            if (formNo == 0)
            {
                label.Label = "";
                tabLabel.Label = "Funktion";
                return;
            }

            // For forms in series 1 the label carries the instance's position among all instances
            // of the form.
            if ((int)ApplicationInfo.FormInfo.GetSerie(formNo) == 1)
            {
                // i counts instances up to and including multNo, giving a 1-based position.
                // Example: instances 5, 9 and 12 with multNo 9 give i = 2 and the label "Name -
                // 2". If multNo is not found, i ends as the instance count; with no instances it
                // stays 0.
                long i = 0;
                for (long srcMultNo = FormModel.GetFirstMultNo(formNo); srcMultNo != 0; srcMultNo = FormModel.GetNextMultNo(formNo, srcMultNo))
                {
                    ++i;
                    if (srcMultNo == multNo)
                    {
                        break;
                    }
                }
                
                var name = ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(formNo));
                // The first instance shows the plain visual name without a number.
                label.Label = i == 1 ? name : name + " - " + i.ToString();
                tabLabel.Label = "Funktion - " + label.Label;
            }
            else
            {
                // Other series take their context panel name straight from form info, with no
                // instance number.
                label.Label = ApplicationInfo.FormInfo.GetGeneralFormContextPanelName(formNo);
                tabLabel.Label = "Funktion - " + label.Label;
            }
        }

        /// <summary>
        /// Update button label in PopupButton at the right of the ribbonbanner dependant on what forms are selected in the sidemenu            
        /// </summary>
        public void UpdateContextPanelButtonLabel(List<Form> forms)
        {
            // Builds "Skriv ut" followed by up to four visual form names separated by commas, with
            // no comma after the last one. Example: three forms A, B, C give "Skriv ut A, B, C".
            // With five or more forms the fourth name's trailing comma is cut once and "...."
            // appended, giving "Skriv ut A, B, C, D....". With no forms the label stays "Skriv
            // ut".
            var btnLabel = "Skriv ut";
            bool alreadySet = true;
            // Dynamiskt ändra textsträngen som visar de utvalda formulären som ska skrivas ut
            for (int i = 0; i < forms.Count; i++)
            {
                if (i == forms.Count - 1 && i < 4)
                {
                    btnLabel = btnLabel + " " + ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(forms[i].FormNo));
                }
                else if (i < 4)
                {
                    btnLabel = btnLabel + " " + ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(forms[i].FormNo)) + ",";
                }

                // alreadySet lets this trim run only on the fifth form; later forms add nothing to
                // the label.
                if (i > 3 && alreadySet)
                {
                    btnLabel = btnLabel.Remove(btnLabel.Length - 1);
                    btnLabel += "....";
                    alreadySet = false;
                }
            }
            var cP = MainWindow.FindName("rspContextPanel") as ActiproSoftware.Windows.Controls.Ribbon.Controls.StackPanel;

            // Se om någon av panelerna är en av de i sidomenyn och byt ut deras textsträng mot den nya dynamiska btnLabel
            // Denna loop går igenom de olika wrapPanels som finns i högra gruppen "gContextPanel" i B_0.
            // Namnet på gruppen är rgContextPanel i MainWindow.xaml . I dessa wrappanels ligger i sin tur knapparna (Buttons och Popupbuttons)
            // med respektive gruppers kommandon (som till exempel skriv ut, visa redigering m.m.). vi vill komma åt knapparnas umgivande wrappanels
            // och kolla om dessa har namnet rbFormManager_Print_Selected. Denna knapp har kommandot för att skriva ut markerade formulär och var namnet
            // wrappanelen den ligger i finns.
            for (int g = 0, cPC = cP.Children.Count; g < cPC; ++g) //g står för huvudgrupparna som finns i context panelen (Skriv ut, Visa, Importera/Exportera m.fl.)
            {
                // Each child is expected to be a WrapPanel, which holds when the panel was filled
                // through AddContextPanel; any other child gives null here and the inner loop
                // throws.
                var tmp = cP.Children[g] as WrapPanel;
                for (int i = 0, wpC = tmp.Children.Count; i < wpC; ++i) //i står för grupporna som finns i huvudgrupperna (Skriv ut, utskriftsformat, Förhandsgranska, m.fl.)
                {
                    var item = tmp.Children[i];

                    // Only exact PopupButton instances whose popup content is exactly a Menu are
                    // searched.
                    if (item.GetType() == typeof(PopupButton))
                    {
                        var popUpBtn = item as PopupButton;
                        //Kolla om menyn någon av rbFormManager_Print_Selected-knapparna finns (Den som ska skriva ut markerade formulär)
                        if (popUpBtn.PopupContent != null)
                            if (popUpBtn.PopupContent.GetType() == typeof(Menu))
                            {
                                var popUpContent = popUpBtn.PopupContent as Menu;
                                // Menu items that are not exact Buttons are skipped without ending
                                // the scan.
                                for (int iPop = 0; iPop < popUpContent.Items.Count; iPop++)
                                    if (popUpContent.Items[iPop].GetType() == typeof(Button))
                                    {
                                        var popUpContentBtn = popUpContent.Items[iPop] as Button;                                        
                                        // De respektive knapparnas labels läggs in i rbFormManager_Print_Selected nedan om de finns
                                        if (popUpContentBtn.Name == "rbFormManager_Print_Selected")
                                        {
                                            popUpContentBtn.Label = btnLabel;
                                        }
                                        else if (popUpContentBtn.Name == "rbFormManager_Print_Selected_PDF")
                                        {
                                            // The PDF button gets the same text plus " till PDF",
                                            // so both print buttons describe the same selection.
                                            popUpContentBtn.Label = btnLabel + " till PDF";
                                        }
                                        else if (popUpContentBtn.Name.Length == 0)
                                        {
                                            // A menu button with an empty name ends the scan of
                                            // that menu only; the outer loops go on with the next
                                            // control.
                                            break;
                                        }
                                    }
                            }
                    }
                }
            }
        }

        public void PrintCurrentForm(bool printMults, long currentPage)
        {
            // Prints to paper with the print dialog shown and without temporary substitute forms.
            PrintCurrentForm(printMults, true, true, false, currentPage);
        }

        //pageNo is used to print a single selected page
        public void PrintCurrentForm(bool printMults, bool printToPaper, bool showDialog, bool tmpVar_UseTmpFunction = false
            , long currentPage = 0)
        {
            // forms is the print list; pages keeps a copy of the current form's page list so a
            // single-page print can be undone afterwards.
            List<Form> forms = new List<Form>();
            List<Page> pages = new List<Page>();
            bool printCurrMult = true;
            Form form = null;
            if (printMults)
            {
                long firstMultNo = FormModel.GetFirstMultNo(Instance.ActiveForm.FormNo);
                long lastMultNo = FormModel.GetLastMultNo(Instance.ActiveForm.FormNo);
                // The choice dialog appears only when the active form has more than one instance;
                // with one instance only the current one is printed.
                if (firstMultNo != lastMultNo)
                {
                    PrintMultDlg dlg = new PrintMultDlg();
                    dlg.SetNames(ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(Instance.ActiveForm.FormNo)));

                    // The dialog is owned by the newest window owned by the main window, or by the
                    // main window itself when it owns none, so it opens above any dialog already
                    // open.
                    if (ApplicationRoot.MainWindow.OwnedWindows.Count == 0)
                    {
                        dlg.Owner = ApplicationRoot.MainWindow;
                    }
                    else
                    {
                        dlg.Owner = ApplicationRoot.MainWindow.OwnedWindows[ApplicationRoot.MainWindow.OwnedWindows.Count - 1];
                    }

                    dlg.ShowDialog();

                    // The choice is read from the static printChoice field after the modal dialog
                    // closes. 2 cancels, 1 prints every instance, and any other value falls
                    // through to printing only the current instance.
                    if (PrintMultDlg.printChoice == 2)
                    {
                        return;
                    }

                    if (PrintMultDlg.printChoice == 1)
                    {
                        //Se till att förformen skrivs ut
                        for (long repMultNo = Instance.ActiveForm.GetFirstMultNoInForm(Instance.ActiveForm.FormNo); repMultNo != 0;
                            repMultNo = Instance.ActiveForm.GetNextMultNoInForm(Instance.ActiveForm.FormNo, repMultNo))
                        {
                            forms.Add(Instance.FormModel.GetForm(Instance.ActiveForm.FormNo, repMultNo));
                        }
                        // Clearing printCurrMult also skips the page snapshot and the page restore
                        // at the end, because the current form's page list is not trimmed.
                        printCurrMult = false;
                    }
                }
            }

            if (printCurrMult)
            {
                // Forms 786 and 787 skip this preprocessing before printing.
                if (Instance.ActiveForm.FormNo != 786 && Instance.ActiveForm.FormNo != 787)
                {
                    Instance.ActiveForm.FarPreProcessForm();
                }
                //Ifall vi vill använda en temporary form istället för den permanenta måste setupn göras innan sidorna sparas undan.
                form = Instance.FormModel.GetForm(Instance.ActiveForm.FormNo, Instance.ActiveForm.MultNo);
                //spara undan sidlistan
                for (int g = 0; g < form.PageList.Count; ++g)
                {
                    pages.Add(form.PageList[g] as Page);
                }

                // currentPage 0 means the whole form. Otherwise the page list is cut down to the
                // requested page, and each page put back in the list is counted in NoOfPages.
                if (currentPage != 0)
                {
                    //Lägg bara in den sidan som användaren vill skriva ut.
                    var formTmp = form.GetPage(currentPage);
                    form.DeletePages();
                    form.PageList.Add(formTmp);
                    ++form.NoOfPages;
                }

                forms.Add(form);
            }

            ApplicationInfo.FormInfo.GetSerie(Instance.ActiveForm.FormNo);
            // Only the first form in the list numbered 102, 205, 786 or 787 is replaced, at the
            // same index, because each branch ends with break.
            if (tmpVar_UseTmpFunction)
            {
                for (int i = 0, c = forms.Count; i < c; ++i)
                {
                    if (forms[i].FormNo == 102)
                    {
                        //Ifall val har gjorts replace formen i listan för utskrift med en temporär 103-01
                        Form temp = Instance.CreateForm(103, 1);
                        // This temporary worksheet is built from page number 103 * 1000 = 103000
                        // and runs both pre- and post-processing. The other branches take the
                        // created form's first page number and run only pre-processing. Each
                        // temporary worksheet is handed to CleanTemporary before the list is
                        // changed.
                        WinSkattFormWorksheet tmpWorksheet = WinSkattFormWorksheet.SetupTemporary(new WinSkattFormWorksheet(((103 * 1000)), 1));
                        tmpWorksheet.PreProcessForm();
                        tmpWorksheet.PostProcessForm();
                        WinSkattFormWorksheet.CleanTemporary(tmpWorksheet);

                        forms.RemoveAt(i);
                        forms.Insert(i, temp);
                        break;
                    }
                    else if (forms[i].FormNo == 205)
                    {
                        //Ifall val har gjorts replace formen i listan för utskrift med en temporär 211
                        Form temp = Instance.CreateForm(211, forms[i].MultNo);
                        WinSkattFormWorksheet tmpWorksheet = WinSkattFormWorksheet.SetupTemporary(new WinSkattFormWorksheet(temp.GetFirstPageNo(), temp.MultNo));
                        tmpWorksheet.PreProcessForm();
                        WinSkattFormWorksheet.CleanTemporary(tmpWorksheet);

                        forms.RemoveAt(i);
                        forms.Insert(i, temp);
                        break;
                    }
                    else if (forms[i].FormNo == 786) //INK4 S14
                    {
                        //Ifall val har gjorts replace formen i listan för utskrift med en temporär 788
                        Form temp = Instance.CreateForm(788, forms[i].MultNo);
                        WinSkattFormWorksheet tmpWorksheet = WinSkattFormWorksheet.SetupTemporary(new WinSkattFormWorksheet(temp.GetFirstPageNo(), temp.MultNo));
                        tmpWorksheet.PreProcessForm();
                        WinSkattFormWorksheet.CleanTemporary(tmpWorksheet);

                        forms.RemoveAt(i);
                        forms.Insert(i, temp);
                        break;
                    }
                    else if (forms[i].FormNo == 787) //INK4 S22
                    {
                        //Ifall val har gjorts replace formen i listan för utskrift med en temporär 789
                        Form temp = Instance.CreateForm(789, forms[i].MultNo);
                        WinSkattFormWorksheet tmpWorksheet = WinSkattFormWorksheet.SetupTemporary(new WinSkattFormWorksheet(temp.GetFirstPageNo(), temp.MultNo));
                        tmpWorksheet.PreProcessForm();
                        WinSkattFormWorksheet.CleanTemporary(tmpWorksheet);

                        forms.RemoveAt(i);
                        forms.Insert(i, temp);
                        break;
                    }
                }
            }

            // The debug-info argument comes from the class-wide showDebugInfo field, not from a
            // parameter of this method.
            PrintForms(forms, printToPaper, showDialog, MainCore.showDebugInfo);
            forms.Clear();
            
            // The page list is rebuilt from the saved copy, so the form keeps its full pages after
            // a single-page print. This runs only when the current instance was added to the list.
            if (printCurrMult)
            {
                form.DeletePages();
                for (int a = 0; a < pages.Count; ++a)
                {
                    form.PageList.Add(pages[a]);
                    ++form.NoOfPages;
                }
                pages.Clear();
            }
        }

        //Used for printing multiple forms.
        public void PrintForms(List<Form> forms, bool printToPaper = true, bool showDialog = true, bool isDebugInfoRequired = false)
        {
            // The static print choice on XpsPrintHelper is set to Popup before every print, so a
            // value left by another caller does not carry over.
            XpsPrintHelper.printChoice = PrintChoice.Popup;
            Instance.Print(forms, printToPaper, showDialog, isDebugInfoRequired);
        }

        /// <summary>
        /// Loads a fresh copy of the form's template named after its worksheet name plus "_1" and
        /// asks a yes/no question; No returns before any field is written. For each entry N in
        /// undoList, the value of element "&lt;name&gt;_N" is written to the field built from the
        /// first page's number and N, and UpdateCtrls then refreshes the form's controls.
        /// </summary>
        public void Restore(Form tmpForm)
        {
            var serieName = ApplicationInfo.FormInfo.GetWorksheetName(tmpForm.FormNo);
            var name = serieName + "_1";
            Canvas prElements = (MainWindow.FindResource(name) as ControlTemplate).LoadContent() as Canvas;

            List<int> undoList = new List<int>();
            if (QuickMessage.Show("", "", QuickMessage.Type.Yesno, QuickMessage.Image.Question, false, "") == QuickMessage.ReturnValue.No)
            {
                undoList.Clear();
                return;
            }
            for (int i = 0; i < undoList.Count; ++i)
            {
                object tmp = Page.GetValue(prElements.FindName(name + "_" + undoList[i].ToString()));
                ActiveForm.SetField(MainForm.MakeControlNo((tmpForm.PageList[0] as Page).PageNo, undoList[i]), tmp);
            }

            undoList.Clear();

            ActiveForm.UpdateCtrls();
        }

        bool GetInternBackupPath()
        {
            // Reads the internal backup folder from the current user's registry. Returns false
            // with a warning when the value is missing or empty, or when the folder does not
            // exist, and true otherwise.
            bool retVal = true;
            ModifyRegistry reg = new ModifyRegistry();
            reg.BaseRegistryKey = Registry.CurrentUser;
            string valueName = "backupintern";
            reg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupintern";
            if (reg.Read(valueName) == null || reg.Read(valueName).Length == 0)
            {
                // Dispatcher.Invoke runs the message box on the UI thread and waits for it, so the
                // check can also be made from a non-UI thread.
                Instance.MainWindow.Dispatcher.Invoke(new MethodInvoker(() =>
                    {
                        QuickMessage.Show("Det finns ingen sökväg till mappen för Intern Säkerhetskopiering. \nGå till Verktyg / Mappinställningar och registrera en sökväg.", "Säkerhetskopiering", QuickMessage.Type.Ok, QuickMessage.Image.Warning, false, "");
                    }));

                retVal = false;
            }
            else if (Directory.Exists(reg.Read(valueName)) == false)
            {
                Instance.MainWindow.Dispatcher.Invoke(new MethodInvoker(() =>
                    {
                        QuickMessage.Show("Mappen som är angiven för Intern Säkerhetskopiering går ej att nå. Kontrollera dina inställningar genom att \ngå till Verktyg / Mappinställningar och registrera/kontrollera sökvägen.", "Säkerhetskopiering", QuickMessage.Type.Ok, QuickMessage.Image.Warning, false, "");
                    }));
                retVal = false;
            }
            return retVal;
        }

        public void NewInternTimer()
        {
            ModifyRegistry modReg = GetRegistry();
            modReg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar";
            // The setting "Ingen kopiering" turns interval backup off, so no timer is created or
            // replaced and an existing one is left as it is.
            if (modReg.Read("timeIntervalIntern") != "Ingen kopiering")
            {               
                // The value goes straight into the System.Timers.Timer constructor, so
                // GetInternInterval must return milliseconds.
                double tmp = Constants.GetInternInterval(modReg.Read("timeIntervalIntern"));
                // The old timer is detached from InternTimer and stopped before being replaced, so
                // it cannot raise the flag again alongside the new one.
                if (timerIntern != null)
                {
                    timerIntern.Elapsed -= new System.Timers.ElapsedEventHandler(InternTimer);
                    timerIntern.Enabled = false;
                    timerIntern.Stop();
                }
                timerIntern = new System.Timers.Timer(tmp);
                timerIntern.Elapsed += new ElapsedEventHandler(InternTimer);
                timerIntern.Enabled = true;
            }
        }

        public void SchemalagdBackup(object sender, RoutedEventArgs e)
        {
            // Both timers are stopped while the dialog is open. They are restarted afterwards if a
            // backup-on-close setting is "1" or an interval backup is set.
            PauseTimer();
            PauseTimerExtern();
            ScheduledBackupDlg dlg = new ScheduledBackupDlg();
            // The dialog is given the file extension and the registry keys for the data folder and
            // the external backup folder.
            dlg.ProgramExtension = ".sk7";
            dlg.RegDataPath = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
            dlg.SavePath = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupextern";
            dlg.ShowDialog();

            ModifyRegistry modReg = GetRegistry();
            modReg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar";
            if (modReg.Read("backupFileOnClose") == "1" || modReg.Read("backupAllFilesOnClose") == "1"
                || modReg.Read("timeIntervalIntern") != "Ingen kopiering" || modReg.Read("timeIntervalExtern") != "Ingen kopiering")
            {
                // An empty argument restarts or creates both timers; StartTimer checks each
                // interval setting again on its own.
                StartTimer("");
            }
        }

        public void NewExternTimer()
        {
            ModifyRegistry modReg = GetRegistry();
            modReg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar";
            if (modReg.Read("timeIntervalExtern") != "Ingen kopiering")
            {
                double tmp = Constants.GetExternInterval(modReg.Read("timeIntervalExtern"));
                
                // As with the internal timer, the old one is detached and stopped first so only
                // one timer sets saveExternBackup.
                if (timerExtern != null)
                {
                    timerExtern.Elapsed -= new System.Timers.ElapsedEventHandler(ExternTimer);
                    timerExtern.Enabled = false;
                    timerExtern.Stop();
                }
                timerExtern = new System.Timers.Timer(tmp);
				timerExtern.Elapsed += new ElapsedEventHandler(ExternTimer);
                timerExtern.Enabled = true;

                // After the timer is replaced, the next due time of the external backup is written
                // to the registry.
                SetNewExternalTime();
            }
        }

        public void StartTimer(string timer = "")
        {
            ModifyRegistry modReg = GetRegistry();
            modReg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar";
            // "intern" or "extern" selects one timer and an empty string selects both; any other
            // text does nothing.
            if (timer == "intern" || timer == "")
            {
                if (timerIntern != null)
                {
                    // An existing timer is re-enabled with the interval read again from the
                    // registry; when its setting is "Ingen kopiering" it stays stopped.
                    if (modReg.Read("timeIntervalIntern") != "Ingen kopiering")
                    {
                        double tmp = Constants.GetInternInterval(modReg.Read("timeIntervalIntern"));
                        timerIntern.Enabled = true;
                        timerIntern.Interval = tmp;
                    }
                }
                else
                {
                    // A missing timer is created through NewInternTimer, which again skips
                    // creation for "Ingen kopiering".
                    NewInternTimer();
                }
            }
            if (timer == "extern" || timer == "")
            {
                if (timerExtern != null)
                {
                    if (modReg.Read("timeIntervalExtern") != "Ingen kopiering")
                    {
                        double tmp = Constants.GetExternInterval(modReg.Read("timeIntervalExtern"));
                        timerExtern.Enabled = true;
                        timerExtern.Interval = tmp;
                    }
                }
                else
                {
                    NewExternTimer();
                }
            }
        }

        public void KillTimer(string val)
        {
            // Uses the same selector as StartTimer: "intern", "extern" or empty for both. val must
            // not be null because of the Length check. Disposed timers are set to null so
            // StartTimer builds new ones later.
            if (val == "intern" || val.Length == 0)
            {
                if (timerIntern != null)
                {
                    timerIntern.Close();
                    timerIntern.Dispose();
                    timerIntern = null;
                }
            }
            if (val == "extern" || val.Length == 0)
            {
                if (timerExtern != null)
                {
                    timerExtern.Close();
                    timerExtern.Dispose();
                    timerExtern = null;
                }
            }
        }

        public void PauseTimer()
        {
            // Stop keeps the timer object, unlike KillTimer, so StartTimer can resume it by
            // setting Enabled.
            if (timerIntern != null)
            {
                timerIntern.Stop();
            }
        }

        public void PauseTimerExtern()
        {
            if (timerExtern != null)
            {
                timerExtern.Stop();
            }
        }

        /// <summary>
        /// System.Timers raises Elapsed on a thread-pool thread, and this handler only sets the
        /// shared saveInternBackup flag.
        /// </summary>
        private void InternTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            saveInternBackup = true;
        }

        /// <summary>
        /// Like InternTimer, it only sets the shared saveExternBackup flag.
        /// </summary>
        private void ExternTimer(object sender, System.Timers.ElapsedEventArgs e)
        {
            saveExternBackup = true;
        }

        public void SetNewExternalTime()
        {
            ModifyRegistry modReg = new ModifyRegistry();
            modReg.BaseRegistryKey = Registry.CurrentUser;
            modReg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\externinterval";
            DateTime nextTime = new DateTime();
            // ScheduledBackupIntervalExtern 0 adds 8 hours, 1 adds one day and 2 adds two days to
            // the current time. Any other value leaves nextTime at DateTime's default value, which
            // is then written as is.
            if (BasInfo.ScheduledBackupIntervalExtern == 0)
            {
                nextTime = DateTime.Now.AddHours(8.0);
            }
            if (BasInfo.ScheduledBackupIntervalExtern == 1)
            {
                nextTime = DateTime.Now.AddDays(1.0);
            }
            if (BasInfo.ScheduledBackupIntervalExtern == 2)
            {
                nextTime = DateTime.Now.AddDays(2.0);
            }
            // The time is stored as text in the current culture's format, so reading it back
            // depends on the same culture.
            modReg.Write("externinterval", nextTime.ToString());
        }

        public string SaveTempFile(bool showLoadingDialog)
        {
            // Serializes the current save list to a .sk7 file in the temporary folder and returns
            // its full path.
            List<object> list = GetSaveList(showLoadingDialog);            
            ModifyRegistry modReg = new ModifyRegistry();
            modReg.BaseRegistryKey = Registry.CurrentUser;
            modReg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";
            string savePath = GetTemporaryFileDirectory();
            string tmpPath = "";
            // An unsaved file is named from the configured file-name type. Characters not allowed
            // in file names are removed, and an empty name falls back to "Företag".
            if (FileName.Length == 0)
            {
                modReg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\filNamn\\filNamnTyp";
                tmpPath = Instance.GetFileName(modReg.Read("filNamnTyp"));
                if (tmpPath.Length == 0)
                {
                    savePath = savePath + "\\Företag";
                }
                else
                {
                    tmpPath = ReplaceInvalidCharsFilename(tmpPath);
                    savePath = savePath + "\\" + tmpPath;
                }
            }
            else
            {
                // A saved file keeps its own name. For FileName "C:\data\Bolag.sk7" the last path
                // segment is "Bolag.sk7", ".sk7" is removed and added back below, giving
                // "<temp>\Bolag.sk7".
                string[] tmp = FileName.Split(Path.DirectorySeparatorChar);
                savePath = savePath + "\\" + tmp[tmp.Length - 1].Replace(".sk7", "");
            }
            savePath = savePath + ".sk7";
            FileSerializer.Serialize(savePath, list);
            return savePath;
        }

        public static string ReplaceInvalidCharsFilename(string fileName)
        {
            // Builds a regex character class from every character Path.GetInvalidFileNameChars
            // returns, escaped, and removes each match. Example on Windows: "A/B:C" becomes "ABC".
            var regexString = String.Format(CultureInfo.CurrentCulture, "[{0}]", Regex.Escape(new string(Path.GetInvalidFileNameChars())));
            var regex = new Regex(regexString, RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.CultureInvariant);
            return regex.Replace(fileName, String.Empty);
        }

        public void BackupToUSB(object sender, RoutedEventArgs e)
        {
            bool forms = FormModel.Formlist.Count > 0; //Finns det sidor?
            // Saving is required only when forms exist and the file is unsaved or has changes;
            // with no forms the dialog opens directly.
            if ((FileName.Length == 0 || IsDirty) & forms)
            {
                QuickMessage.ReturnValue result = QuickMessage.Show("Aktuell fil måste sparas innan den kan säkerhetskopieras. Vill du göra det nu?", "Säkerhetskopiering",QuickMessage.Type.Yesno, QuickMessage.Image.Question);
                if (result == QuickMessage.ReturnValue.Yes)
                {
                    // Saves to the cloud when connected, otherwise locally; a save that fails or
                    // is cancelled stops the backup.
                    if (WinSkattCloudManager.Instance.IsConnected())
                    {
                        if (!SaveCloud(result, null, false))
                        {
                            return;
                        }
                    }
                    else
                    {
                        if (!Save(result, null, false))
                        {
                            return;
                        }
                    }
                }
                // Answering No also stops here; after a successful Yes the flow continues to the
                // backup dialog.
                if (result == QuickMessage.ReturnValue.No)
                {
                    return;
                }
            }
            BackupToCDandUSBDlg usbDlg = new BackupToCDandUSBDlg(false);
            // The new-copy button is enabled only when at least one form is loaded.
            if (!forms)
            {
                usbDlg.btnNewCopy.IsEnabled = false;
            }
            else
            {
                usbDlg.btnNewCopy.IsEnabled = true;
            }
            usbDlg.ShowDialog();
        }
    }
}
