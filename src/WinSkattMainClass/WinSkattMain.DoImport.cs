/*
 * Imports a parsed SIE file into one form instance, and optionally into form 647 and through
 * DoImportToBN6, returning a success flag. DoImport first checks that the target form number fits
 * the currently open main form and asks before overwriting existing instances. It then shows and
 * clears the target form while keeping a few fields, fills it through CreateImportArray,
 * CreateDataList and ImportValues, runs a second account pass with SieKontoParser, and may post a
 * rounding difference to an SRU code chosen in the settings. Last, it refreshes all forms and, for
 * three declaration kinds, resets base and application data and refills them from the SIE header.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using CommonWinSkattFunctions;
using CoreCommonTypes;
using CoreImportExport.SIE;
using CoreInfo;
using CoreMain;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreUtilities;
using WinSkattDialogs;
using WinSkattInfo;

namespace WinSkattMainClass
{
    public partial class WinSkattMain : MainCore
    {
        /// <summary>
        /// Returns true if import was performed, false if not.
        /// </summary>
        public bool DoImport(SieImport sieImport, String filePath, Int64 formNo, Boolean importIsArsbokslut, Boolean importBas96, Boolean importToBN6, Boolean importToBNE)
        {

            // Built with (0,0) and used only to ask GetMainForm which main form is open, so the
            // switch below can reject a SIE file meant for another declaration.
            WinSkattForm winSkattForm = new WinSkattForm(0,0);
            // Both check lists are replaced with empty lists on every call, so nothing collected
            // by an earlier import carries over.
            _checkSRU = new ArrayList();
            _checkSIE = new ArrayList();
            String deklaration = "";
            // Instance number of the target form; it stays 1 unless the multiple-instance prompt
            // below picks another, and it is reused later for form 647.
            Int64 multNo = 1;
            // Stays true unless a rounding difference cannot be placed; every early exit returns
            // false directly instead.
            Boolean importOk = true;

            //Fråga om den lästa filen gäller programmets deklaration.
            if (sieImport.personNo.Length == 0)
            {
                // A file without a person number can still be imported, but only if the user
                // answers Yes; any other answer cancels with false.
                if (QuickMessage.Show("SIE-filen saknar personnummer. \nVill du fortsätta importen?", "BL Skatt 2017.7.103", QuickMessage.Type.YesNo, QuickMessage.Image.Question) != QuickMessage.ReturnValue.Yes)
                {
                    return false;
                }
            }

            // kolla först om den aktuella formen skall importeras till är samma form som öppnas upp nu.
            switch (formNo)
            {
                // Form number 0 skips the main-form check and the multiple prompt; with formNo 0,
                // ShowForm below is also skipped because it needs formNo > 1.
                case 0:
                    break;
                // Each accepted form number is paired with a set of main forms it may be imported
                // into; GetMainForm returning 0 is accepted in every case, and any other main form
                // shows a warning naming the declaration and returns false.
                case 136:
                case 183:
                {
                    // The declaration name is kept because, after a successful import, it decides
                    // whether base and application data are reset and refilled from the SIE
                    // header.
                    deklaration = "Bolagsdeklaration";
                    if ((winSkattForm.GetMainForm()) == 0 ||
                        (winSkattForm.GetMainForm()) == 135 ||
                        (winSkattForm.GetMainForm()) == 182)
                        break;

                    QuickMessage.Show("Du måste byta till " + deklaration + " för att importera denna SIE fil.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                    return false;
                }
                case 191:
                case 194:
                {
                    deklaration = "Stiftelsedeklaration";
                    if ((winSkattForm.GetMainForm()) == 0 ||
                        (winSkattForm.GetMainForm()) == 190 ||
                        (winSkattForm.GetMainForm()) == 214)
                        break;

                    QuickMessage.Show("Du måste byta till " + deklaration + " för att importera denna SIE fil.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                    return false;
                }
                case 141:
                case 219:
                {
                    deklaration = "Handelsbolagsdeklaration";
                    if ((winSkattForm.GetMainForm()) == 0 ||
                        (winSkattForm.GetMainForm()) == 140 ||
                        (winSkattForm.GetMainForm()) == 217)
                        break;

                    QuickMessage.Show("Du måste byta till " + deklaration + " för att importera denna SIE fil.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                    return false;
                }
                // For 187 only the main-form check is done, so multNo stays 1.
                case 187:
                {
                    deklaration = "Inkomstdeklaration 1";
                    if ((winSkattForm.GetMainForm()) == 0 ||
                        (winSkattForm.GetMainForm()) == 102)
                        break;

                    QuickMessage.Show("Du måste byta till " + deklaration + " för att importera denna SIE fil.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                    return false;
                }
                case 188:
                    {
                        deklaration = "Inkomstdeklaration 1";
                        // Same check as the other cases, written with inverted conditions: it
                        // rejects unless the main form is 0 or 102.
                        if ((winSkattForm.GetMainForm()) != 0 &&
                            (winSkattForm.GetMainForm()) != 102)
                        {
                            QuickMessage.Show("Du måste byta till " + deklaration + " för att importera denna SIE fil.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                            return false;
                        }

                        // Fråga om blanketten tillåter multipler och i så fall om något nummer skall anges.
                        if (Instance.FormModel != null)
                        {
                            // The user is asked for an instance only when GetFirstMultNo is
                            // nonzero and differs from GetLastMultNo; if the dialog is cancelled,
                            // multNo keeps its default of 1 and the import goes on.
                            if (Instance.FormModel.GetFirstMultNo(formNo) != 0)
                            {
                                if (Instance.FormModel.GetFirstMultNo(formNo) != Instance.FormModel.GetLastMultNo(formNo))
                                {
                                    AskForMultiple.Open(formNo, "Importera till befintlig NEA");
                                    if (!AskForMultiple.Cancel)
                                    {
                                        multNo = AskForMultiple.GetMultNo();
                                    }
                                }
                            }
                        }
                        break;
                    }
                // Any form number not listed above, including 1, is refused with a warning and
                // false.
                default:
                    {
                        QuickMessage.Show("BL Skatt 2017.7.103 kan inte avgöra till vilken blankett denna SIE fil ska importeras.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning);
                        return false;
                    }
            }

            winSkattForm = null;

            // Fråga om en deklarationsfil redan är laddad.
            if (Instance.FormModel != null)
            {
                // When the form already has an instance, the user must agree to overwrite it; any
                // answer but Yes cancels the import.
                if (Instance.FormModel.GetFirstMultNo(formNo) != 0)
                {
                    if (QuickMessage.Show("Vill du skriva över befintlig " + ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(formNo)) + "? I annat fall avbryts importen.", "SIE-import", QuickMessage.Type.YesNo, QuickMessage.Image.JustQuestion) !=
                        QuickMessage.ReturnValue.Yes)
                    {
                        return false;
                    }
                    // NEA kolla om BNE finns
                    if (formNo == 187 || formNo == 188)
                    {
                        // Walks every instance of form 647 with GetFirstMultNoInForm and
                        // GetNextMultNoInForm until 0 is returned. If any is linked to the target
                        // form and instance, an info message is shown once and the scan stops; the
                        // import itself still continues.
                        for (Int64 i = Instance.AnyForm.GetFirstMultNoInForm(647); i != 0; i = Instance.AnyForm.GetNextMultNoInForm(647, i))
                        {
                            if (Instance.FormModel.IsLinkedTo(647, i, formNo, multNo))
                            {
                                QuickMessage.Show("Du har kopplat en BNE bilaga till NE/NEA. Import av resultaträkningen ej  möjlig.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Info);
                                break;
                            }
                        }
                    }
                }
            }

            // Before importing to form 647 the user is also asked to confirm overwriting an
            // existing instance; declining cancels the whole import, including the part already
            // asked about above.
            if ((Instance.FormModel != null) & importToBNE)
            {
                if (Instance.FormModel.GetFirstMultNo(647) != 0)
                {
                    if (QuickMessage.Show("Vill du skriva över befintlig BNE? I annat fall avbryts importen.", "SIE-import", QuickMessage.Type.YesNo, QuickMessage.Image.JustQuestion) !=
                            QuickMessage.ReturnValue.Yes)
                            return false;
                }
            }

            // Visa formuläret i programmet innan import.
            if (formNo > 1 && multNo > 0)
            {
                // The form is made visible before values are written, so the user sees the
                // instance being filled.
                ShowForm(formNo, multNo);
            }

            // Rensa formuläret innan import
            if (FormModel.GetForm(formNo, multNo) != null)
            {
                switch (formNo)
                {
                    // A few fields are read first, both pages are cleared, and the saved values
                    // are written back. The order matters, because reading after ClearFields would
                    // only return the cleared values.
                    case 136:
                    {
                        String vclass = Instance.AnyForm.GetXField(136000052, 1);
                        Double bransch = Instance.AnyForm.GetField(136000888, 1);
                        Double branschkod = Instance.AnyForm.GetField(136000950, 1);
                        String efrakogsal = Instance.AnyForm.GetXField(136000989, 1);
                        String start = Instance.AnyForm.GetXField(136005003, 1);

                        FormModel.GetForm(formNo, multNo).GetPage(136000).ClearFields();
                        FormModel.GetForm(formNo, multNo).GetPage(136005).ClearFields();

                        Instance.AnyForm.SetField(136000052, vclass, 1);
                        Instance.AnyForm.SetField(136000888, bransch, 1);
                        Instance.AnyForm.SetField(136000950, branschkod, 1);
                        Instance.AnyForm.SetField(136000989, efrakogsal, 1);
                        Instance.AnyForm.SetField(136005003, start, 1);
                        break;
                    }
                    case 183:
                    {
                        String vclass = Instance.AnyForm.GetXField(183000052, 1);
                        Double bransch = Instance.AnyForm.GetField(183000888, 1);
                        Double branschkod = Instance.AnyForm.GetField(183000950, 1);
                        String efrkogsal = Instance.AnyForm.GetXField(183000989, 1);
                        String start = Instance.AnyForm.GetXField(183005003, 1);

                        FormModel.GetForm(formNo, multNo).GetPage(183000).ClearFields();
                        FormModel.GetForm(formNo, multNo).GetPage(183005).ClearFields();

                        Instance.AnyForm.SetField(183000052, vclass, 1);
                        Instance.AnyForm.SetField(183000888, bransch, 1);
                        Instance.AnyForm.SetField(183000950, branschkod, 1);
                        Instance.AnyForm.SetField(183000989, efrkogsal, 1);
                        Instance.AnyForm.SetField(183005003, start, 1);
                        break;
                    }
                    // Here the two saved fields are restored after the first page is cleared and
                    // before the second page is cleared; only these two values survive the
                    // clearing.
                    case 191:
                    {
                        Double branschkod = Instance.AnyForm.GetField(191000950, 1);
                        String efrkogsal = Instance.AnyForm.GetXField(191000989, 1);

                        FormModel.GetForm(formNo, multNo).GetPage(191000).ClearFields();

                        Instance.AnyForm.SetField(191000989, efrkogsal, 1);
                        Instance.AnyForm.SetField(191000950, branschkod, 1);

                        FormModel.GetForm(formNo, multNo).GetPage(191005).ClearFields();

                        break;
                    }
                    case 194:
                    {
                        Double branschkod = Instance.AnyForm.GetField(194000950, 1);
                        String efrkogsal = Instance.AnyForm.GetXField(194000989, 1);

                        FormModel.GetForm(formNo, multNo).GetPage(194000).ClearFields();

                        Instance.AnyForm.SetField(194000989, efrkogsal, 1);
                        Instance.AnyForm.SetField(194000950, branschkod, 1);

                        FormModel.GetForm(formNo, multNo).GetPage(194005).ClearFields();

                        break;
                    }
                    case 141:
                    {
                        Double branschkod = Instance.AnyForm.GetField(141000950, 1);
                        String efrkogsal = Instance.AnyForm.GetXField(141000989, 1);

                        FormModel.GetForm(formNo, multNo).GetPage(141000).ClearFields();

                        Instance.AnyForm.SetField(141000989, efrkogsal, 1);
                        Instance.AnyForm.SetField(141000950, branschkod, 1);

                        FormModel.GetForm(formNo, multNo).GetPage(141005).ClearFields();

                        break;
                    }
                    case 219:
                    {
                        Double branschkod = Instance.AnyForm.GetField(219000950, 1);
                        String efrkogsal = Instance.AnyForm.GetXField(219000989, 1);

                        FormModel.GetForm(formNo, multNo).GetPage(219000).ClearFields();

                        Instance.AnyForm.SetField(219000989, efrkogsal, 1);
                        Instance.AnyForm.SetField(219000950, branschkod, 1);

                        FormModel.GetForm(formNo, multNo).GetPage(219005).ClearFields();

                        break;
                    }
                    // Form 187 is not cleared page by page. Instead a fixed list of fields is set
                    // to 0.0 on the chosen instance, and field 187000025 gets "X" when the file is
                    // flagged as an annual closing.
                    case 187:
                    {
                        if (importIsArsbokslut)
                            Instance.AnyForm.SetField(187000025, "X", multNo);

                        Instance.AnyForm.SetField(187000030, 0.0, multNo);
                        Instance.AnyForm.SetField(187000031, 0.0, multNo);
                        Instance.AnyForm.SetField(187000032, 0.0, multNo);
                        Instance.AnyForm.SetField(187000033, 0.0, multNo);
                        Instance.AnyForm.SetField(187000034, 0.0, multNo);
                        Instance.AnyForm.SetField(187000040, 0.0, multNo);
                        Instance.AnyForm.SetField(187000041, 0.0, multNo);
                        Instance.AnyForm.SetField(187000042, 0.0, multNo);
                        Instance.AnyForm.SetField(187000043, 0.0, multNo);
                        Instance.AnyForm.SetField(187000050, 0.0, multNo);
                        Instance.AnyForm.SetField(187000051, 0.0, multNo);
                        Instance.AnyForm.SetField(187000052, 0.0, multNo);
                        Instance.AnyForm.SetField(187000053, 0.0, multNo);
                        Instance.AnyForm.SetField(187000060, 0.0, multNo);
                        Instance.AnyForm.SetField(187000061, 0.0, multNo);
                        Instance.AnyForm.SetField(187000062, 0.0, multNo);
                        Instance.AnyForm.SetField(187000063, 0.0, multNo);
                        Instance.AnyForm.SetField(187000070, 0.0, multNo);
                        Instance.AnyForm.SetField(187000080, 0.0, multNo);
                        Instance.AnyForm.SetField(187000090, 0.0, multNo);
                        Instance.AnyForm.SetField(187000100, 0.0, multNo);
                        Instance.AnyForm.SetField(187000101, 0.0, multNo);
                        Instance.AnyForm.SetField(187000102, 0.0, multNo);
                        Instance.AnyForm.SetField(187000103, 0.0, multNo);
                        Instance.AnyForm.SetField(187000110, 0.0, multNo);
                        Instance.AnyForm.SetField(187000111, 0.0, multNo);
                        Instance.AnyForm.SetField(187000120, 0.0, multNo);

                        break;
                    }
                    case 188:
                    {
                        // The "X" flag is written to field 187000025, not to a 188 field, and only
                        // when instance 1 of form 187 exists and the file is flagged as an annual
                        // closing.
                        if (Instance.AnyForm.FormExist(187, 1) && importIsArsbokslut)
                            Instance.AnyForm.SetField(187000025, "X", multNo);

                        Instance.AnyForm.SetField(188000030, 0.0, multNo);
                        Instance.AnyForm.SetField(188000031, 0.0, multNo);
                        Instance.AnyForm.SetField(188000032, 0.0, multNo);
                        Instance.AnyForm.SetField(188000033, 0.0, multNo);
                        Instance.AnyForm.SetField(188000034, 0.0, multNo);
                        Instance.AnyForm.SetField(188000040, 0.0, multNo);
                        Instance.AnyForm.SetField(188000041, 0.0, multNo);
                        Instance.AnyForm.SetField(188000042, 0.0, multNo);
                        Instance.AnyForm.SetField(188000043, 0.0, multNo);
                        Instance.AnyForm.SetField(188000050, 0.0, multNo);
                        Instance.AnyForm.SetField(188000051, 0.0, multNo);
                        Instance.AnyForm.SetField(188000052, 0.0, multNo);
                        Instance.AnyForm.SetField(188000053, 0.0, multNo);
                        Instance.AnyForm.SetField(188000060, 0.0, multNo);
                        Instance.AnyForm.SetField(188000061, 0.0, multNo);
                        Instance.AnyForm.SetField(188000062, 0.0, multNo);
                        Instance.AnyForm.SetField(188000063, 0.0, multNo);
                        Instance.AnyForm.SetField(188000070, 0.0, multNo);
                        Instance.AnyForm.SetField(188000080, 0.0, multNo);
                        Instance.AnyForm.SetField(188000090, 0.0, multNo);
                        Instance.AnyForm.SetField(188000100, 0.0, multNo);
                        Instance.AnyForm.SetField(188000101, 0.0, multNo);
                        Instance.AnyForm.SetField(188000102, 0.0, multNo);
                        Instance.AnyForm.SetField(188000103, 0.0, multNo);
                        Instance.AnyForm.SetField(188000110, 0.0, multNo);
                        Instance.AnyForm.SetField(188000111, 0.0, multNo);
                        Instance.AnyForm.SetField(188000120, 0.0, multNo);
                        break;
                    }
                }

                // The import array is looked up by the form's visual sheet name; for 183, 194 and
                // 219 the suffix "P4" is appended, so those forms use a differently named sheet.
                String sheetName = ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(formNo));
                if (formNo == 183 || formNo == 194 || formNo == 219)
                {
                    sheetName = sheetName + "P4";
                }
                // Both steps must succeed, and && ensures CreateDataList runs only after
                // CreateImportArray succeeded; if either fails, no values are written and no
                // rounding is done, yet importOk stays true.
                if (CreateImportArray(sieImport, sheetName, ApplicationRoot.ApplicationPath)
                    && sieImport.CreateDataList())
                {
                    // The instance and form number are recorded on the import object before
                    // ImportValues writes the values.
                    sieImport.multNo = multNo;
                    sieImport.formNo = formNo.ToString();

                    ImportValues(sieImport, formNo, multNo);

                    // This covers every form number the first switch accepts except 0.
                    if (formNo == 136 ||
                        formNo == 183 ||
                        formNo == 191 ||
                        formNo == 194 ||
                        formNo == 141 ||
                        formNo == 219 ||
                        formNo == 187 ||
                        formNo == 188)
                    {
                        SieKontoImport sieKontoImport = new SieKontoImport();
                        // The same file is parsed a second time at account level; only when
                        // Compile(false) succeeds is the parsed name stored in fName and the
                        // account values passed to ImportKontoValue.
                        SieKontoParser sieKontoParser = new SieKontoParser(sieKontoImport, filePath, true);
                        if (sieKontoParser.Compile(false))
                        {
                            fName = sieKontoImport.name;
                            ImportKontoValue(sieKontoImport, sieImport);
                        }
                        sieKontoParser = null;
                    }

                    // Justera avrundning
                    if (formNo == 141)
                    {
                        // A negative value in this field is clamped to 0 before the rounding check
                        // below reads the totals.
                        if (Instance.AnyForm.GetField(141000052, multNo) < 0)
                            Instance.AnyForm.SetField(141000052, 0, multNo);
                    }
                    else if (formNo == 219)
                    {
                        if (Instance.AnyForm.GetField(219000052, multNo) < 0)
                            Instance.AnyForm.SetField(219000052, 0, multNo);
                    }
                    // Rounding handling covers these six forms only; 191 and 194 never get a
                    // rounding adjustment or a balance warning.
                    if (formNo == 136 || formNo == 183 || formNo == 141 || formNo == 219 || formNo == 187 || formNo == 188)
                    {
                        Int64 avrundaControlNo = 0;
                        Int64 avrundaControlNoInt = 0;
                        Int64 avrundaControlNoEget = 0;
                        Int64 avrundaUtdelning = 0;
                        Double avrundaTillIt = 0;
                        Double avrundaFrankDiff = 0;
                        Double differens = 0;
                        Double avrundaOmMellan = 0;
                        String avrundaSRU = "";

                        ModifyRegistry reg = GetRegistry();
                        // "cbavrundasie" works as an on/off switch (nonzero means enabled) and
                        // "tbavrundasie" as the largest difference that may be rounded away.
                        avrundaUtdelning = FormatString.StringToLong(reg.Read("cbavrundasie"));
                        avrundaOmMellan = FormatString.StringToDouble(reg.Read("tbavrundasie"));
                        String[] itAv;
                        String[] skiljetAv = new String[] { ";" };

                        if (formNo == 136)
                        {
                            avrundaControlNoEget = 136000048;
                            avrundaControlNoInt = 136000098;
                            avrundaSRU = reg.Read("cbchooser2value");
                            // The stored setting is split on ";" with empty parts dropped, and the
                            // trimmed second part is the SRU code; for example "abc; 1234" gives
                            // "1234", while a value with no second part gives "", which later
                            // triggers the missing-code message.
                            itAv = avrundaSRU.Split(skiljetAv, StringSplitOptions.RemoveEmptyEntries);
                            avrundaSRU = itAv.Length > 1 ? itAv[1].Trim() : "";
                        }
                        else if (formNo == 183)
                        {
                            avrundaControlNoEget = 183000048;
                            avrundaControlNoInt = 183000098;
                            avrundaSRU = reg.Read("cbchooser2value");
                            itAv = avrundaSRU.Split(skiljetAv, StringSplitOptions.RemoveEmptyEntries);
                            avrundaSRU = itAv.Length > 1 ? itAv[1].Trim() : "";
                        }
                        else if (formNo == 141)
                        {
                            avrundaControlNoEget = 141000048;
                            avrundaControlNoInt = 141000088;
                            avrundaSRU = reg.Read("cbchooser4value");
                            itAv = avrundaSRU.Split(skiljetAv, StringSplitOptions.RemoveEmptyEntries);
                            avrundaSRU = itAv.Length > 1 ? itAv[1].Trim() : "";
                        }
                        else if (formNo == 219)
                        {
                            avrundaControlNoEget = 219000048;
                            avrundaControlNoInt = 219000088;
                            avrundaSRU = reg.Read("cbchooser4value");
                            itAv = avrundaSRU.Split(skiljetAv, StringSplitOptions.RemoveEmptyEntries);
                            avrundaSRU = itAv.Length > 1 ? itAv[1].Trim() : "";
                        }
                        else if (formNo == 187)
                        {
                            avrundaControlNoEget = 187000044;
                            avrundaControlNoInt = 187000104;
                            avrundaSRU = reg.Read("cbchooseneneavalue");
                            itAv = avrundaSRU.Split(skiljetAv, StringSplitOptions.RemoveEmptyEntries);
                            avrundaSRU = itAv.Length > 1 ? itAv[1].Trim() : "";
                        }
                        else if (formNo == 188)
                        {
                            avrundaControlNoEget = 188000044;
                            avrundaControlNoInt = 188000104;
                            avrundaSRU = reg.Read("cbchooseneneavalue");
                            itAv = avrundaSRU.Split(skiljetAv, StringSplitOptions.RemoveEmptyEntries);
                            avrundaSRU = itAv.Length > 1 ? itAv[1].Trim() : "";
                        }

                        // avrundaFrankDiff is the absolute gap between the two totals, while
                        // differens keeps the sign (first total minus second); for example, totals
                        // 1000 and 1003 give avrundaFrankDiff 3 and differens -3.
                        if (Instance.AnyForm.GetField(avrundaControlNoEget, multNo) > Instance.AnyForm.GetField(avrundaControlNoInt, multNo))
                            avrundaFrankDiff = (Instance.AnyForm.GetField(avrundaControlNoEget, multNo) - Instance.AnyForm.GetField(avrundaControlNoInt, multNo));
                        else
                            avrundaFrankDiff = (Instance.AnyForm.GetField(avrundaControlNoInt, multNo) - Instance.AnyForm.GetField(avrundaControlNoEget, multNo));

                        differens = (Instance.AnyForm.GetField(avrundaControlNoEget, multNo) - Instance.AnyForm.GetField(avrundaControlNoInt, multNo));

                        // The gap is moved to the SRU field only when rounding is enabled and the
                        // gap is within the tolerance; with tolerance 5 the gap of 3 is moved,
                        // with tolerance 2 it is not.
                        if (avrundaUtdelning != 0 && avrundaFrankDiff <= avrundaOmMellan)
                        {
                            if (avrundaSRU != "")
                            {
                                // The SRU code is mapped to a control number and its absolute
                                // value is used; avrundaUtdelning now holds the SRU code instead
                                // of the on/off setting.
                                avrundaControlNo = CTMath.AbsValue(sieImport.SruNoToConrolNo(FormatString.StringToLong(avrundaSRU)));
                                avrundaUtdelning = FormatString.StringToLong(avrundaSRU);
                                Double avrundaOriginal = Instance.AnyForm.GetField(avrundaControlNo, multNo);

                                // Overall, codes below 7300 receive original − differens and codes
                                // from 7300 up receive original + differens. With differens -3 and
                                // an original value of 50, a code below 7300 gets 53 and a higher
                                // code gets 47.
                                if (differens < 0)
                                {
                                    if (avrundaUtdelning < 7300)
                                    {
                                        avrundaTillIt = (Double)(avrundaOriginal + CTMath.AbsValue(differens));
                                    }
                                    else
                                    {
                                        avrundaTillIt = (Double)(avrundaOriginal - CTMath.AbsValue(differens));
                                    }
                                }
                                else
                                {
                                    if (avrundaUtdelning < 7300)
                                    {
                                        avrundaTillIt = (Double)(avrundaOriginal - differens);
                                    }
                                    else
                                    {
                                        avrundaTillIt = (Double)(avrundaOriginal + differens);
                                    }
                                }
                                // The adjusted amount is written through FullImport, passing both
                                // the number and its string form.
                                FullImport(Instance.AnyForm.GetControlNo(avrundaControlNo), multNo, avrundaTillIt, avrundaTillIt.ToString());
                            }
                            else
                            {
                                // Without an SRU code the difference cannot be placed. The message
                                // points to the settings page for the SIE import and marks the
                                // import as failed, which skips UpdateAllForms and the header
                                // refill unless the form 647 import later sets importOk back to
                                // true.
                                QuickMessage.Show("Ni har glömt att ange SRU kod för att placera avrundningsdifferens.\nGå till Verktyg->Inställningar->Övriga Inställningar->Sie-import och justera. ", "BL Skatt 2017.7.103");
                                importOk = false;
                            }
                        }
                        else
                        {
                            // Reached when rounding is disabled or the gap exceeds the tolerance.
                            // The import counts as successful, and only 136, 183, 187 and 188 warn
                            // if the two totals differ; 141 and 219 get no warning.
                            importOk = true;

                            if (formNo == 136)
                            {
                                if (Instance.AnyForm.GetField(136000048, multNo) !=
                                    Instance.AnyForm.GetField(136000098, multNo))
                                {
                                    QuickMessage.Show("Tillgångar och summa skulder och eget kapital är inte lika stora.", "BL Skatt 2017.7.103");
                                }
                            }
                            else if (formNo == 183)
                            {
                                if (Instance.AnyForm.GetField(183000048, multNo) !=
                                    Instance.AnyForm.GetField(183000098, multNo))
                                {
                                    QuickMessage.Show("Tillgångar och summa skulder och eget kapital är inte lika stora.", "BL Skatt 2017.7.103");
                                }
                            }
                            else if (formNo == 187)
                            {
                                if (Instance.AnyForm.GetField(187000044, multNo) !=
                                    Instance.AnyForm.GetField(187000104, multNo))
                                {
                                    QuickMessage.Show("Tillgångar och summa skulder och eget kapital är inte lika stora.", "BL Skatt 2017.7.103");
                                }
                            }
                            else if (formNo == 188)
                            {
                                if (Instance.AnyForm.GetField(188000044, multNo) !=
                                    Instance.AnyForm.GetField(188000104, multNo))
                                {
                                    QuickMessage.Show("Tillgångar och summa skulder och eget kapital är inte lika stora.", "BL Skatt 2017.7.103");
                                }
                            }
                        }
                    }
                }
            }

            if (importToBN6)
            {
                // The BN6 import runs whatever the outcome above, and deklaration is then replaced
                // by ApplicationRoot.FormName, so the header refill below depends on that name
                // instead of the case chosen earlier.
                DoImportToBN6(filePath, 1, importBas96);
                deklaration = ApplicationRoot.FormName;
            }

            if (formNo == 1 && importToBNE && !importToBN6)
                showCHKSRU = false;

            // Importera till BNE för privatperson.
            if (importToBNE)
            {
                // From here on, formNo refers to form 647; multNo keeps its earlier value unless
                // form 647 has more than one instance and the user picks one.
                formNo = 647;

                // Fråga om blanketten tillåter multipler och i så fall om något nummer skall anges.
                if (Instance.FormModel != null)
                    if (Instance.FormModel.GetFirstMultNo(formNo) != 0)
                        if (Instance.FormModel.GetFirstMultNo(formNo) != Instance.FormModel.GetLastMultNo(formNo))
                        {
                            AskForMultiple.Open(formNo, "Importera till befintlig BNE");
                            if (!AskForMultiple.Cancel)
                                multNo = AskForMultiple.GetMultNo();
                        }

                // Visa formuläret i programmet innan import. 
                if (formNo > 1 && multNo > 0)
                    ShowForm(formNo, multNo);

                // Rensa formuläret innan import
                if (FormModel.GetForm(formNo, multNo) != null)
                {
                    // Rensa alla fält innan import görs på det aktuella formuläret
                    for (Int64 i = 647000010; i <= 647000120; i++)
                    {
                        // Undantag för fälten
                        if (i == 647000012 ||
                            i == 647000014 ||
                            i == 647000022 ||
                            i == 647000032 ||
                            i == 647000041 ||
                            i == 647000063 ||
                            i == 647000065 ||
                            i == 647000094 ||
                            i == 647000105 ||
                            i == 647000111)
                            continue;

                        if (AnyForm.GetIsFieldValid(i, multNo))
                            AnyForm.SetField(i, null, multNo);
                    }

                    String sheetName = ApplicationInfo.FormInfo.GetVisualFormName(ApplicationInfo.FormInfo.GetWorksheetName(formNo));
                    // The same fill steps as for the main form, but without the account pass or
                    // rounding; success here sets importOk to true even if rounding failed
                    // earlier.
                    if (CreateImportArray(sieImport, sheetName, ApplicationPath)
                        && sieImport.CreateDataList())
                    {
                        sieImport.multNo = multNo;
                        sieImport.formNo = formNo.ToString();

                        ImportValues(sieImport, formNo, multNo);
                        importOk = true;
                    }
                }
            }

            // Shown when the class field showCHKSRU is set; the message tells the user they will
            // be taken to the SRU check.
            if (showCHKSRU)
                QuickMessage.Show(
                    "Något värde saknar eller har felaktig SRU-kod. Du kommer nu till SRU-kontrollen så du kan åtgärda detta.", "BL Skatt 2017.7.103", QuickMessage.Type.OK, QuickMessage.Image.Warning);

            // Only a successful import refreshes all forms, possibly updates header data and sets
            // SieImported on the application data; the method returns importOk either way.
            if (importOk)
            {
                UpdateAllForms();

                if (deklaration == "Bolagsdeklaration" ||
                    deklaration == "Stiftelsedeklaration" ||
                    deklaration == "Handelsbolagsdeklaration")
                {
                    // A person number of at least two characters that is not "-" and that differs
                    // from the stored one clears the base info before the new values are copied
                    // in.
                    if (sieImport.personNo.Length > 1 && sieImport.personNo != "-")
                        if (BasInfo.PersonNo != sieImport.personNo)
                            BasInfo.ResetBasInfo();

                    // Handler, status, start date, NotWK and the fiscal year list are saved before
                    // ResetAppData and restored after it, so only the other application data is
                    // reset.
                    List<CoreInfo.AppData.Rakenskapsar> tmpArList = Instance.AppData.RakenArList;
                    var tmpHandlaggare = AppData.Handlaggare;
                    var tmpHandlaggareNamn = AppData.HandlaggareNamn;
                    var tmpStatus = AppData.Status;
                    var tmpDatumPoborjad = AppData.DatumPoborjad;
                    var tmpNotWK = AppData.NotWK;
                    AppData.ResetAppData();
                    AppData.Handlaggare = tmpHandlaggare;
                    AppData.HandlaggareNamn = tmpHandlaggareNamn;
                    AppData.Status = tmpStatus;
                    AppData.DatumPoborjad = tmpDatumPoborjad;
                    AppData.NotWK = tmpNotWK;
                    AppData.RakenArList = tmpArList;

                    // Header fields are copied only when non-empty, so a field the SIE file leaves
                    // blank keeps whatever value base info holds after the reset.
                    if (sieImport.personNo.Length > 1 && sieImport.personNo != "-")
                        BasInfo.PersonNo = sieImport.personNo;
                    if (sieImport.name.Length > 0)
                        BasInfo.Name = sieImport.name;
                    if (sieImport.street.Length > 0)
                        BasInfo.StreetAdress = sieImport.street;
                    if (sieImport.zipCode.Length > 0)
                        BasInfo.ZipCode = sieImport.zipCode;
                    if (sieImport.city.Length > 0)
                        BasInfo.City = sieImport.city;
                    if (sieImport.telephoneNo.Length > 0)
                        BasInfo.TelephoneNo = sieImport.telephoneNo;

                    // A year of "0-0" is treated as not set, and the stored fiscal year is left
                    // unchanged.
                    if (sieImport.year.Length > 0 && sieImport.year != "0-0")
                        AppData.RakenAr = sieImport.year;

                    if (sieImport.lastYear.Length > 0 && sieImport.lastYear != "0-0")
                        AppData.FRakenAr = sieImport.lastYear;
                }
                ((WinSkattAppData)AppData).SieImported = true;
            }

            // False is returned only through an early cancel or a rounding failure that no form
            // 647 import overrides; any other path returns true.
            return importOk;
        }
    }
}
