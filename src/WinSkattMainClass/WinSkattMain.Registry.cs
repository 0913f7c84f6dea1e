/*
 * Seeds the Windows registry settings tree for the 2017 edition and then sets one in-memory flag
 * from what was stored. Most values go through ModifyRegistry.SetDefaultKeyInRegistry, which is
 * handed the current-year key, a counterpart key elsewhere in the tree, a value name and a
 * fallback value. A few first-run values are instead written directly, and only when Read returns
 * null. The program version is rewritten on every call. One ModifyRegistry instance, reg, is
 * reused and its SubKey is retargeted partway through, so it is reassigned to the settings key
 * before the later reads. The local default printer supplies one fallback, and the method ends by
 * deciding autoBackupEnabled from the stored internal backup interval.
 */
using ObdeLin;
using CoreFileSerializer;
using CoreInfo;
using CoreUtilities;
using System;
using System.Printing;

namespace WinSkattMainClass
{
    public partial class WinSkattMain : CoreMain.MainCore
    {
        /// <summary>
        /// Runs top to bottom with no early exit. Steps that check for a missing value before
        /// writing leave existing user values untouched, so calling it again on an already
        /// populated tree changes only the program version and any margin values stored as "0.0".
        /// It also rewrites any value that was missing and is re-supplied through
        /// SetDefaultKeyInRegistry. It has no return value. Its only effect outside the registry is
        /// the autoBackupEnabled assignment at the end.
        /// </summary>
        public void CreateRegistry()
        {
            // These four settings have no older-key counterpart. Each is written with its literal
            // default only when Read yields null, so a value the user already changed, including
            // one set to an empty string, is kept.
            ModifyRegistry reg = GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
            if (reg.Read("snabbStartExpanded") == null)
                reg.Write("snabbStartExpanded", "1");
            if (reg.Read("OpenFileSavedColumn") == null)
                reg.Write("OpenFileSavedColumn", "Företag-Ascending");
            if (reg.Read("ImportSRUSavedColumn") == null)
                reg.Write("ImportSRUSavedColumn", "Företag-Ascending");
            if (reg.Read("openinternetpage") == null)
                reg.Write("openinternetpage", "1");

            // Retargets the same reg object instead of creating a new one. From here on, reg reads
            // and writes the programversion key until it is reassigned further down. Any Read
            // added after this point that expects the settings key would silently hit the wrong
            // key.
            reg.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\programversion";
            // Unconditional, unlike the surrounding writes. The stored version therefore always
            // reflects the running build's PROGRAM_VERSION constant after startup, even if an
            // older value was present.
            reg.Write("programversion", WinSkattConstants.Constants.PROGRAM_VERSION);
            // The program folder, which opening a file from the command line changes to.
            ModifyRegistry program = GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\program");
            // Only fills the folder when it is absent. The value is the directory part of the WPF
            // resource assembly's location, so for an assembly at C:\Prog\App.exe it stores
            // C:\Prog. A folder already recorded, for example one changed by a command-line open,
            // is not overwritten.
            if (program.Read("program") == null)
                program.Write("program", System.IO.Path.GetDirectoryName(System.Windows.Application.ResourceAssembly.Location));

            // Every SetDefaultKeyInRegistry call in this method follows the same shape: first the
            // 2017 key the value belongs in, then a matching key from the 2016 tree (or another
            // shared key), then the value name and a literal fallback. Keep new entries in that
            // order, because swapping the first two keys would direct the call at the older tree
            // instead.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfo"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\anvandarinfo"), "auto_transfer", "X");
            // The folje values hold the default paragraphs of a cover letter as Swedish prose,
            // stored as one registry string each. folje1 through folje4 carry text, while folje5
            // and anteckning fall back to empty strings.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfo"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\anvandarinfo"), "folje1", "Deklarationen är gjord utifrån de uppgifter som du har lämnat till oss. Deklarationsuppgifterna kan vara felaktiga/feltolkade eller missade och vi ber dig därför att gå igenom deklarationen och kontrollera att uppgifterna stämmer innan du skriver under den. Om deklarationen innehåller fel/brister eller oklarheter ber vi att du omgående kontaktar oss. Felaktig eller ofullständig deklaration kan ge skattetillägg med upp till 40 % av den skatt som belöper på felet. Vi vill uppmärksamma dig på att du är ansvarig för innehållet i deklarationen.");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfo"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\anvandarinfo"), "folje2", "Originalblanketten skrivs under och återsänds eller lämnas till oss snarast.");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfo"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\anvandarinfo"), "folje3", "När vi har mottagit den undertecknade originalblanketten ansvarar vi för att deklarationen lämnas i tid till Skatteverket.");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfo"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\anvandarinfo"), "folje4", "Kopian behåller du. Tveka inte att kontakta oss om du har frågor kring deklarationen eller om något är oklart.");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfo"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\anvandarinfo"), "folje5", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfo"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\anvandarinfo"), "anteckning", "");

            // This group pairs the 2017 anvandarinfogenerell key with a key under
            // Software\BL\winsystem rather than with a 2016 key. The counterpart for these contact
            // fields is therefore a location outside the BL Skatt tree, and every fallback here is
            // an empty string.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell"), GetRegistry("Software\\BL\\winsystem\\anvandarinfogenerell"), "adress", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell"), GetRegistry("Software\\BL\\winsystem\\anvandarinfogenerell"), "epost", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell"), GetRegistry("Software\\BL\\winsystem\\anvandarinfogenerell"), "fax", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell"), GetRegistry("Software\\BL\\winsystem\\anvandarinfogenerell"), "foretagsnamn", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell"), GetRegistry("Software\\BL\\winsystem\\anvandarinfogenerell"), "kundnummer", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell"), GetRegistry("Software\\BL\\winsystem\\anvandarinfogenerell"), "mobil", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell"), GetRegistry("Software\\BL\\winsystem\\anvandarinfogenerell"), "namn", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell"), GetRegistry("Software\\BL\\winsystem\\anvandarinfogenerell"), "ort", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell"), GetRegistry("Software\\BL\\winsystem\\anvandarinfogenerell"), "postnr", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\anvandarinfogenerell"), GetRegistry("Software\\BL\\winsystem\\anvandarinfogenerell"), "telefon", "");

            // The file-name type has its own nested subkey, filNamn\filNamnTyp, whose value shares
            // that name. Its fallback is the string "4".
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\filNamn\\filNamnTyp"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\filNamn\\filNamnTyp"), "filNamnTyp", "4");

            // From here the print layout values live in the installningar key. Margins are stored
            // as numeric text such as "0", not as registry numbers.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "ColorFormat", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "YMarginsPaper", "0");
            // Points reg back at the settings key after its SubKey was moved to programversion
            // above. The margin clean-ups below and the reads near the end of the method all
            // depend on this reassignment.
            reg = GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
            // Normalises a stored "0.0" to "0" right after the fallback step, so both spellings of
            // zero end up identical. Only that exact text is rewritten; a value like "0.5" or
            // "1.0" is left alone. The same check-and-rewrite pattern repeats for each of the six
            // margin values.
            if (reg.Read("YMarginsPaper") == "0.0")
                reg.Write("YMarginsPaper", "0");

            // Same pattern for the SKV vertical margin. The fallback is applied first so that,
            // when the value exists, the following Read sees whatever ended up stored.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "YMarginsSKV", "0");
            if (reg.Read("YMarginsSKV") == "0.0")
                reg.Write("YMarginsSKV", "0");

            // Horizontal margins are split into odd and even page values for both paper and SKV
            // output. That gives four further pairs of fallback and "0.0" normalisation.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "XMarginsPaperOdd", "0");
            if (reg.Read("XMarginsPaperOdd") == "0.0")
                reg.Write("XMarginsPaperOdd", "0");

            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "XMarginsPaperEven", "0");
            if (reg.Read("XMarginsPaperEven") == "0.0")
                reg.Write("XMarginsPaperEven", "0");

            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "XMarginsSKVOdd", "0");
            if (reg.Read("XMarginsSKVOdd") == "0.0")
                reg.Write("XMarginsSKVOdd", "0");

            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "XMarginsSKVEven", "0");
            if (reg.Read("XMarginsSKVEven") == "0.0")
                reg.Write("XMarginsSKVEven", "0");

            // Boolean print options are stored as the strings "True" and "False". Other flags in
            // this method use "0" and "1", so new values should follow the style their key already
            // uses.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "Foresla_sida_istallet_for_blankett_pa_utskriftsmenyn", "False");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "Skriv_ut_pa_A3", "False");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "Anvand_skrivarens_installningar", "False");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "Manual_duplex", "False");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "KombineraSetDuplex", "False");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "ForenkladUtskrift", "False");
            // Orientation, duplex and tray settings exist once for A4 and once for A3, each with
            // the fallback string "0".
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "A4_Orientering", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "A4_Duplex", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "A4_Fack", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "A3_Orientering", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "A3_Duplex", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "A3_Fack", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "_fetstil", "False");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "_kursiv", "False");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "_textstorlek", "0");
            // alignment falls back to "2", while the header and footer switches that follow use
            // "True" and "False" text.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "alignment", "2");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "showVersion", "True");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "showDate", "True");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "showClock", "False");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "showPageNr", "True");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "showLogotyp", "False");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "skatteberakning", "True");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "foljebrev", "True");
            // The logo path and the three footnote lines fall back to empty strings.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "logoPath", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "footNotetext1", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "footNotetext2", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "footNotetext3", "");

            // The external-backup-on-exit flag lives in its own mappar\backupextern subkey. It is
            // not stored in installningar.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\backupextern"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\mappar\\backupextern"), "backupexternallonexit", "0");

            // Backup behaviour on close is stored as "0" or "1" text in the settings key.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "backupFileOnClose", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "backupAllFilesOnClose", "0");
            // The backup intervals are stored as display text, not as numbers. The internal
            // interval's fallback is "5 minuter". The external one's fallback, "Ingen kopiering",
            // is the exact text the final autoBackupEnabled check compares against.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "timeIntervalIntern", "5 minuter");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "timeIntervalExtern", "Ingen kopiering");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry(""), "noOfCopiesIntern", "2");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "noOfCopiesExtern", "1");
            // Theme index and the per-area zoom factors for menu, form, right panel, left panel
            // and dialog all fall back to the string "1", except themeIndex, which uses "0".
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "themeIndex", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "zoomMeny", "1");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "zoomBlankett", "1");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "zoomHögerPanel", "1");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "zoomVänsterPanel", "1");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "zoomDialog", "1");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "silentbotmanager", "1");

            // Same first-run pattern as the top of the method, using reg, which again points at
            // installningar. The update check is switched on only when no value exists yet.
            if (reg.Read("checkforupdates") == null)
                reg.Write("checkforupdates", "1");
            // Starts empty so that a failure to reach the print server still leaves a defined
            // fallback for the Skrivare value.
            String printer = "";
            try
            {
                // Asks the local print server for its default print queue. Only
                // PrintServerException is caught below, so that failure leaves printer empty and
                // execution continues. Any other exception type leaves the method at this point.
                PrintQueue defaultPrinter = new LocalPrintServer().DefaultPrintQueue;

                // A null FullName collapses to an empty string, so the later call always receives
                // a non-null fallback.
                printer = defaultPrinter.FullName != null ? defaultPrinter.FullName : "";
            }
            catch (PrintServerException)
            {

            }            
            // The printer name found above, or an empty string, is only the fallback value. This
            // call is still made in both outcomes of the printer lookup.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "Skrivare", printer);


            // Each SRU base detail has its own subkey under basuppgifterSRU, and the value name
            // inside does not always match the subkey name. For example, postnummer holds postnr,
            // postort holds ort, gatuadress holds gata and email holds epost, so readers must use
            // the inner names.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\organisationsnummer"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\basuppgifterSRU\\organisationsnummer"), "organisationsnummer", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\foretag"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\basuppgifterSRU\\foretag"), "foretag", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\postnummer"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\basuppgifterSRU\\postnummer"), "postnr", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\postort"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\basuppgifterSRU\\postort"), "ort", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\gatuadress"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\basuppgifterSRU\\gatuadress"), "gata", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\avdelning"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\basuppgifterSRU\\avdelning"), "avdelning", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\namn"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\basuppgifterSRU\\namn"), "namn", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\email"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\basuppgifterSRU\\email"), "epost", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\telefon"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\basuppgifterSRU\\telefon"), "telefon", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\basuppgifterSRU\\fax"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\basuppgifterSRU\\fax"), "fax", "");


            // The cb values store check-box states as "0" or "1". The defaults switch on checks
            // before printing and before exit, plus error and warning display and automatic tax
            // calculation.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbcontrolbeforeprint", "1");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbcontrolbeforesaveing", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbcontrolbeforeexit", "1");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbshowerrors", "1");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbshowwarnings", "1");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbshowtips", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbautomcalculatetax", "1");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbtomformogenhet", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbuseaktielist", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbgetaktieutdelning", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbannualja", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbannualnej", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbannual2ja", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbannual2nej", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbwarnifdiffhigher", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbavrundasie", "0");
            // tb values are text-box contents and fall back to empty strings.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "tbwarnifhigher", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "tbavrundasie", "");
            // These chooser values are composite strings with two parts separated by a semicolon,
            // stored as given.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbchooser2value", "0;7201");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbchooser4value", "0;7201");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "cbchooseneneavalue", "0;7200");

            // Status flags for the finished, open, save and SRU export states, stored as "0" or
            // "1".
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "statusKlar", "1");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "statusOppna", "1");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "statusSpara", "0");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "statusExportSRU", "0");
            // The saved cloud login values all fall back to empty strings.
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "SaveCloudLogin", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "SaveCloudLoginAuto", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "SavedCloudLoginAccount", "");
            ModifyRegistry.SetDefaultKeyInRegistry(GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar"), GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2016\\installningar"), "SavedCloudLoginLosenord", "");



            // Compares the stored internal interval with the exact text "Ingen kopiering". Only
            // that text disables automatic backup. Any other value, including "5 minuter", a
            // differently spelled label or a null read, sets autoBackupEnabled to true. The read
            // uses reg, so it depends on the earlier reassignment to installningar.
            if (reg.Read("timeIntervalIntern") == "Ingen kopiering")
                autoBackupEnabled = false;
            else
                autoBackupEnabled = true;
        }

    }
}
