/*
 * Adds several operations to the main application class. They decide which forms may be exported
 * together over SRU/ELDA, copy company data from a ForetagFAAB object into the K10 form, and track
 * a demo expiry date in the registry. They also filter the depot list against transaction rows,
 * ask the user about declaration-control messages, and batch-convert the .sk6 files in a folder
 * into .sk7 files. The methods work through the shared Instance singleton, its active form and its
 * registry helpers, and each reads its inputs from the model, the registry or the file system when
 * called.
 */
#region Usings
using System;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Windows;
using Microsoft.Win32;
using ActiproSoftware.Windows.Controls.Ribbon;
using ActiproSoftware.Windows.Controls.Ribbon.Controls;
using CommonWinSkattFunctions;
using CoreCloudManager;
using CoreCommonTypes;
using CoreConversionManager;
using CoreDataBase;
using CoreEventManager;
using CoreFileSerializer;
using CoreFormModel;
using CoreHelpManager;
using CoreImportExport;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CorePrintEngine;
using CoreSharedResources.Dialogs;
using CoreSharedResources;
using CoreTableModel;
using CoreUtilities;
using CoreWarningManager;
using DocumentSettings;
using static Forms.P_BILAGEHANTERARE;
using WinSkatt;
using WinSkattDialogs;
using WinSkattExportSRU;
using WinSkattFaab;
using WinSkattInfo;
using static WinSkattMainClass.WinSkattMain;
#endregion Usings
namespace WinSkattMainClass
{
  /// <summary>
  /// Handles multiple document management, overall control of main appli-
  /// cation and creates global shared objects. 
  /// </summary>
  public partial class WinSkattMain : MainCore
  {
#region Export SRU/ELDA

    /// <summary>
    /// Checks if an SRU file can be exported for the given form.
    /// </summary>
    /// <param name="formNo"></param>
    /// <returns></returns>
    public bool OkCombinationToExportViaSRUELDA(long formNo)
    {
      // Form 102 is accepted before any other check, so it skips both OkToExportViaSRUELDA and the
      // main-form table below.
      if (formNo == 102)
        return true;

      // A form that fails this general check is rejected whatever the main form is.
      if (!OkToExportViaSRUELDA(formNo))
        return false;

      // The rest is a whitelist keyed on the document's main form, where each case lists the form
      // numbers allowed with it. For example, with main form 135, form 186 returns true but form
      // 205 falls through to false. Form 386 appears under every listed main form except 0.
      switch (WinSkattMain.Instance.AnyForm.GetMainForm())
      {
        // A main form of 0 allows only 205 and 207.
        case 0:
          switch (formNo)
          {
            case 205:
            case 207:
              return true;
          }
          return false;

        case 102:
          switch (formNo)
          {
            case 103:
            case 115:
            case 120:
            case 180:
            case 187:
            case 188:
            case 195:
            case 196:
            case 205:
            case 206:
            case 207:
            case 210:
            case 220:
            case 222:
            case 223:
            case 225:
            case 227:
            case 235:
            case 240:
            case 242:
            case 245:
            case 249:
            case 386:
              return true;
          }
          return false;

        case 135:
          switch (formNo)
          {
            case 136:
            case 137:
            case 186:
            case 189:
            case 197:
            case 250:
            case 386:
              return true;
          }
          return false;

        case 140:
          switch (formNo)
          {
            case 141:
            case 145:
            case 186:
            case 197:
            case 209:
            case 386:
              return true;
          }
          return false;

        case 182:
          switch (formNo)
          {
            case 183:
            case 216:
            case 222:
            case 223:
            case 241:
            case 242:
            case 386:
              return true;
          }
          return false;

        case 190:
          switch (formNo)
          {
            case 186:
            case 189:
            case 191:
            case 197:
            case 202:
            case 203:
            case 204:
            case 250:
            case 386:
              return true;
          }
          return false;

        case 214:
          switch (formNo)
          {
            case 194:
            case 212:
            case 213:
            case 215:
            case 222:
            case 223:
            case 241:
            case 242:
            case 386:
              return true;
          }
          return false;

        case 217:
          switch (formNo)
          {
            case 218:
            case 219:
            case 221:
            case 222:
            case 241:
            case 386:
              return true;
          }
          return false;
      }
      // Any main form not listed above allows no combination.
      return false;
    }
#endregion Export SRU/ELDA


#region  FÅAB

    /// <summary>
    /// Imports the values of the kapitaluppgifter currently marked fåabs foretag to the K10.
    /// </summary>
    public void ImportToK10FromFAAB(ForetagFAAB foretagFAAB)
    {
      // Nothing happens without an active form. K10 values are written to that form under its
      // MultNo, while FÅAB values are read under foretagFAAB.MultNo.
      if (Instance.ActiveForm != null)
      {
        // Read before any prompt; its rows are scanned further down to find the two year rows used
        // for page 3.
        DataTable  utdelningTable = foretagFAAB.TableModel.GetTable("FaabUtdelningsBerakning");
        bool hasNyOrFondEmission = false;
        bool hasForsaljning= false;
        // Scans the company's change events: column 1 holds the event type and column 2 a date
        // whose first four characters are compared with a year. A matching sale later triggers a
        // manual-entry notice. A matching emission, gift/inheritance or unconditional contribution
        // event triggers a warning that the import does not handle it.
        DataTable DTfaabForandring = foretagFAAB.TableModel.GetTable("FaabForandring");
        for (int p = 0; p < DTfaabForandring.Rows.Count; p++)
        {            
          DataRow dr = DTfaabForandring.Rows[p];
          // Lowercased so the comparisons below match regardless of letter case.
          string typ = dr[1].ToString().ToLower();
          string datum = dr[2].ToString();
          // A ten-character date is cut to its first four characters, while a value of four
          // characters or fewer is ignored entirely.
          if (datum.Length > 4)
          {
            datum = datum.Substring(0, 4);

            if (typ == "förs" && datum == "2017")
            {
              hasForsaljning = true;
            }
            else if (typ == "fondemission" || typ == "nyemission" 
              || typ.Contains("gåva/arv") || typ == "ovillk.aktieägartillskott")
            {
              if(datum == "2017")
              { 
                hasNyOrFondEmission = true;
              }
            }
          }
        }
        // These hold the values that must survive the page clearing below; they stay empty or zero
        // unless set by the prompts.
        long multNo = Instance.ActiveForm.MultNo;
        string orgNr ="";
        string orgNr1 = "";
        string orgNr2 = "";
        string orgNr3 = "";
        double ansUtdelningTjänstebeskattat = 0;
        bool isUpdate = false;
       
        // Answering No leaves the K10 untouched and ends the method; everything below runs only
        // after the user agrees to overwrite.
        if(QuickMessage.Show ("Vill du skriva över befintliga K10? Annars avbryts importen.",
                              "Import från Fåab",
                              QuickMessage.Type.Yes_No, QuickMessage.Image.Question, false) ==
                              QuickMessage.ReturnValue.Yes )
        {
          string newOrgnr = foretagFAAB.OrgNr;
          // The current organisation number is read before clearing, so it can be written back
          // when the user keeps it.
          orgNr = Instance.ActiveForm.GetXField (205000006, multNo);
          if (orgNr != newOrgnr)
          {
            // An empty FÅAB number never replaces the K10 one, and only an explicit Yes sets
            // isUpdate.
            if (newOrgnr == "")
            {
              QuickMessage.Show("Organisationsnummer saknas i Fåab, organisationsnummer lämnas kvar på K10");
            }
            else if (QuickMessage.Show ("Organisationsnummer skiljer mellan K10 och Fåab? Vill du läsa in organistionsnummer från Fåab?",
                                        "Import från Fåab", QuickMessage.Type.Yes_No, QuickMessage.Image.Question, false) ==
                                        QuickMessage.ReturnValue.Yes)
            {
              isUpdate = true;
            }
          }
          // If any of the three page 4 organisation number fields holds text, the user may keep
          // them. Otherwise orgNr1 to orgNr3 stay empty and those fields end up cleared.
          if (Instance.ActiveForm.GetXField (205015020, multNo) != "" ||
              Instance.ActiveForm.GetXField (205015021, multNo) != "" ||
              Instance.ActiveForm.GetXField (205015022, multNo) != "")
          {
            if (QuickMessage.Show ("Vill du behålla organisationsnumren på sidan 4 då löneuttag gjorts i dotterföretag?",
                                   "Import från Fåab",
                                   QuickMessage.Type.Yes_No, QuickMessage.Image.Question, false) ==
                                   QuickMessage.ReturnValue.Yes)
            {
              orgNr1 = Instance.ActiveForm.GetXField (205015020, multNo);
              orgNr2 = Instance.ActiveForm.GetXField (205015021, multNo);
              orgNr3 = Instance.ActiveForm.GetXField (205015022, multNo);
            }
          }
          // A non-empty field 205000090 is read as a number so it survives the clear; when it is
          // empty, the field is later written as 0.
          if (Instance.ActiveForm.GetXField(205000090, multNo) !="")
          {
            QuickMessage.Show ("Du har angett under Grunddata att " +
                               "det finns utdelning som tjänstebeskattats " +
                               "hos närstående. Kontrollera att beloppet stämmer.");
            ansUtdelningTjänstebeskattat = Instance.ActiveForm.GetField (205000090, multNo);
          }
          
          // Saved before the first page is cleared and written back right after, so this value
          // outlives the reset.
          double equity = Instance.AnyForm.GetField (205000950, multNo);
        
          // Cleare all data on the K10 form.            
          base.FormModel.GetForm (205, multNo).GetPage (205000).ClearFields ();
          Instance.AnyForm.SetField (205000950, equity, multNo);

          base.FormModel.GetForm (205, multNo).GetPage (205005).ClearFields ();
          base.FormModel.GetForm (205, multNo).GetPage (205010).ClearFields ();
          base.FormModel.GetForm (205, multNo).GetPage (205015).ClearFields ();

          // Restored only after all four pages are cleared, so no later clear can erase it.
          Instance.ActiveForm.SetField (205000090, ansUtdelningTjänstebeskattat, multNo);
          // Written back only when the user chose to keep them; otherwise these fields are already
          // empty.
          if (orgNr1 != "" || orgNr2 != "" || orgNr3 != "")
          {
            Instance.ActiveForm.SetField (205015020, orgNr1, multNo);
            Instance.ActiveForm.SetField (205015021, orgNr2, multNo);
            Instance.ActiveForm.SetField (205015022, orgNr3, multNo);
          }          
          // Regel "F" and "H" set different checkbox combinations, and any other value changes no
          // checkbox here.
          if (foretagFAAB.Regel == "F")
          {
            Instance.ActiveForm.CheckBoxSetStatus (205000920, true);
            Instance.ActiveForm.CheckBoxSetStatus (205000007, true);
            Instance.ActiveForm.CheckBoxSetStatus (205000008, false);
          }
          else if (foretagFAAB.Regel == "H")
          {
            Instance.ActiveForm.CheckBoxSetStatus (205000920, true);
            Instance.ActiveForm.CheckBoxSetStatus (205000921, true);
            Instance.ActiveForm.CheckBoxSetStatus (205000007, false);
            Instance.ActiveForm.CheckBoxSetStatus (205000008, true);

          }
          
          // The name always comes from FÅAB. The organisation number comes from FÅAB only when
          // isUpdate is set; otherwise the number read before clearing is written back.
          Instance.ActiveForm.SetField (205000005, foretagFAAB.Namn, multNo);
          if (isUpdate)
          {
            Instance.ActiveForm.SetField (205000006, foretagFAAB.OrgNr, multNo);
          }
          else
          {
            Instance.ActiveForm.SetField(205000006, orgNr, multNo);
          }

          #region hanterar Fåabs sida 3
          // Finds the rows of the dividend table whose column 1 parses as each of the two years. A
          // later row with the same year replaces an earlier one.
          DataRow row2017 = null;
          DataRow row2018 = null;
          bool hasSida3data = false;
          for (int i = 0; i < utdelningTable.Rows.Count; i++)
          { 
            DataRow r = utdelningTable.Rows[i];  
            int year = 0;
            // Rows whose year column is null or not an integer are skipped.
            if (r[1] != null && int.TryParse(r[1].ToString(), out year))  
            {
              if (year == int.Parse("2017"))
              {
                row2017 = r;
              }
              if (year == int.Parse("2018"))
              {
                row2018 = r;
                hasSida3data = true;
              }
            }
            
          }
          // Page 3 data is taken to exist only if a 2018 row was found. The 2017 row is also
          // required, since most page 3 values are read from it.
          if(hasSida3data == true && row2017 != null)
          { 
            Instance.ActiveForm.CheckBoxSetStatus(205000917, true);
            Instance.ActiveForm.CheckBoxSetStatus(205005918 ,true);

            // Column 15 of the earlier-year row and of the later-year row fill two separate
            // fields.
            Instance.ActiveForm.SetField (205000907, row2017[15], multNo);
            Instance.ActiveForm.SetField(205000905, row2018[15], multNo);

            Instance.ActiveForm.SetField (205000010, row2017[15], multNo); //kapital ing år
            Instance.ActiveForm.SetField (205000011, row2017[16], multNo); //kapital utg år
            Instance.ActiveForm.SetField (205000306, row2017[3], multNo); //Totala utdelningar
            Instance.ActiveForm.SetField (205000015, row2017[2], multNo); //Ägarens-andel 
            Instance.ActiveForm.SetField (205000020, row2017[8], multNo); //ägarens andel av totalt kapitalbelopp

            // The FÅAB value is copied as text only when it is neither empty nor "0".
            if (Instance.AnyForm.GetXField (774115152, foretagFAAB.MultNo) != "" &&
              Instance.AnyForm.GetXField (774115152, foretagFAAB.MultNo) != "0")
            {
              Instance.ActiveForm.SetField (205015002, Instance.AnyForm.GetXField (774115152, foretagFAAB.MultNo), multNo);
            }
            // Presence is tested on one FÅAB field, while the numeric value copied comes from
            // another, 774115070.
            if (Instance.AnyForm.GetXField (774115004, foretagFAAB.MultNo) != "")
            {
              Instance.ActiveForm.SetField (205015003, Instance.AnyForm.GetField (774115070, foretagFAAB.MultNo), multNo);
            }
            // Stores 1 when FÅAB field 774115003 has text and 0 otherwise.
            Instance.ActiveForm.SetField
              (205015004,
              Instance.AnyForm.GetXField (774115003, foretagFAAB.MultNo) != ""
              ? 1 : 0, multNo);


            // The remaining page 3 fields are copied one to one from FÅAB values read under
            // foretagFAAB.MultNo.
            Instance.ActiveForm.SetField (205015010, Instance.AnyForm.GetField (774115039, foretagFAAB.MultNo), multNo);
            Instance.ActiveForm.SetField (205015011, Instance.AnyForm.GetField (774115050, foretagFAAB.MultNo), multNo);
            // Stores the difference of two FÅAB values after passing it through CTMath.PosValue.
            Instance.ActiveForm.SetField (205015120, CTMath.PosValue (Instance.AnyForm.GetField (774115052, foretagFAAB.MultNo) - Instance.AnyForm.GetField (774115002, foretagFAAB.MultNo)), multNo);
            Instance.ActiveForm.SetField (205015124, Instance.AnyForm.GetField (774115011, foretagFAAB.MultNo), multNo);

            Instance.ActiveForm.SetField (205015141, Instance.AnyForm.GetField (774115015, foretagFAAB.MultNo), multNo);
            Instance.ActiveForm.SetField (205015142, Instance.AnyForm.GetField (774115016, foretagFAAB.MultNo), multNo);

            Instance.ActiveForm.SetField (205015150, Instance.AnyForm.GetField (774115131, foretagFAAB.MultNo), multNo);
            Instance.ActiveForm.SetField (205015151, Instance.AnyForm.GetField (774115132, foretagFAAB.MultNo), multNo);
            Instance.ActiveForm.SetField (205015157, Instance.AnyForm.GetField (774115136, foretagFAAB.MultNo), multNo);
            Instance.ActiveForm.SetField (205015158, Instance.AnyForm.GetField (774115137, foretagFAAB.MultNo), multNo);

            // The sale notice can only appear when page 3 was imported.
            if (hasForsaljning)
            {
              QuickMessage.Show("Kapitalvinstberäkningen på sidan 3 måste fyllas i manuellt.");
            }
          }
          #endregion hanterar sida 3
          // This warning is shown whether or not page 3 data was found.
          if (hasNyOrFondEmission)
          { 
            QuickMessage.Show("Du har i Fåab använt dig av någon av händelserna för fondemission,\nnyemission, gåva/arv, ovillk.aktieägartillskott. Importen har ännu inte anpassats för dessa händelser.\nVar vänlig kontrollera dina värden på blankett K10 och under knappen\nGrunddata ovanför blanketten.");
          }
          // Runs last so that the derived K10 values and the controls reflect everything written
          // above.
          Instance.ActiveForm.GrunddataK10 ();
          Instance.ActiveForm.PreProcessForm ();
          Instance.ActiveForm.UpdateCtrls ();
        }        
      }
    }
#endregion FÅAB
    
    /// <summary>
    /// Opens a dialog and upgrades to pro or gives choices for early access functions.
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    public void ShowLicense(object sender, RoutedEventArgs e)
    {
      // The dialog is modal, so the license GUI and the window title are refreshed only after it
      // closes.
      Licensuppgifter licenseDlg = new Licensuppgifter();
      licenseDlg.ShowDialog();
      WinSkattMainWindow.HandleLicenseGUI();
      UpdateApplicationTitle(base.FileName);      
    }
    /// <summary>
    /// Checks if the registry for Värdepapper and FÅAB is expired. 
    /// If this is the first time it will create the key.
    /// </summary>
    /// <param name="isFaab"></param>
    /// <returns></returns>
    public bool CheckIsDemoVardePapperOrFAABExpired(bool isFaab, out TimeSpan timeLeft)
    {
      // This instance is replaced in both branches by the key that GetRegistry returns.
      ModifyRegistry myRegistry = new ModifyRegistry();
      string dmodecoded = null;

      // Each module keeps its own expiry entry under a separate key.
      if ( isFaab)
      {
        myRegistry = Instance.GetRegistry("Software\\BL\\winsystem\\internet\\key_f");
        dmodecoded = myRegistry.Read("");
      }
      else
      {
        myRegistry = Instance.GetRegistry("Software\\BL\\winsystem\\internet\\key_v");
        dmodecoded = myRegistry.Read("");
      }
      string[] sp;
      DateTime d1;
      DateTime today;
      // No stored value means first use. An expiry 30 days ahead is written through SimpleEncrypt,
      // the demo is reported as not expired, and timeLeft is about 30 days.
      if (dmodecoded == null)//första gången
      {        
        DateTime date = DateTime.Now.AddDays (30);
        string str = date.ToShortDateString();
        timeLeft = date.Subtract(DateTime.Now);
        myRegistry.Write("", WinSkattMain.SimpleEncrypt(str));
        return false;
      }
      else
      {
        // The decoded value is split on '-' and read as year, month and day. timeLeft is the
        // difference from now, so it shrinks toward zero as that day approaches.
        dmodecoded = WinSkattMain.SimpleDecrypt(dmodecoded);
        sp = dmodecoded.Split('-');
        d1 = new DateTime(int.Parse(sp[0]), int.Parse(sp[1]), int.Parse(sp[2]));
        today = DateTime.Now;
        timeLeft = d1.Subtract(today);
        bool returnvalue = false;
        // A stored day already in the past gives a negative TotalDays; the method then returns
        // true and shows no message.
        if (timeLeft.TotalDays < 0)
        {
          returnvalue = true;
        }
        // Countdown notices are shown only for FÅAB, and nothing is shown when more than 30 days
        // are left.
        if (returnvalue == false && isFaab != false)
        {
          string message4Fåab = "Licenstiden för demo av modulen Fåab går ut om ";

          // In the last day the text gives hours, left out when zero, and then minutes. For
          // example, 2 hours 5 minutes gives "2 timmar och 5 minuter."; the singular form is used
          // for any count not above 1.
          if (timeLeft.TotalDays <= 1)
          {
            if (timeLeft.Hours > 0)
            {
              message4Fåab += timeLeft.Hours.ToString();

              if (timeLeft.Hours > 1)
              {
                message4Fåab += " timmar";
              }
              else
              {
                message4Fåab += " timma";
              }

              message4Fåab += " och ";
            }
            message4Fåab += timeLeft.Minutes.ToString();

            if (timeLeft.Minutes > 1)
            {
              message4Fåab += " minuter.";
            }
            else
            {
              message4Fåab += " minut.";
            }

            QuickMessage.Show(message4Fåab, QuickMessage.Image.Info);
          }
          else if (timeLeft.TotalDays <= 10)
          {
            // Within 10 days the text gives days and hours: 5 days 3 hours gives "5 dagar och 3
            // timmar.". This notice is shown with an identifier, unlike the last-day one.
            message4Fåab += timeLeft.Days.ToString();

            if (timeLeft.Days > 1)
            {
              message4Fåab += " dagar";
            }
            else
            {
              message4Fåab += " dag";
            }

            message4Fåab += " och ";
            message4Fåab += timeLeft.Hours.ToString();

            if (timeLeft.Hours > 1)
            {
              message4Fåab += " timmar.";
            }
            else
            {
              message4Fåab += " timma.";
            }

            string id = "demo10fåab";
            QuickMessage.Show(message4Fåab, "", QuickMessage.Type.OK, QuickMessage.Image.Info, true, id);
          }
          else if (timeLeft.TotalDays <= 30)
          {
            // Same text as the 10-day case, shown under a different identifier for more than 10
            // and up to 30 days.
            message4Fåab += timeLeft.Days.ToString();

            if (timeLeft.Days > 1)
            {
              message4Fåab += " dagar";
            }
            else
            {
              message4Fåab += " dag";
            }

            message4Fåab += " och ";
            message4Fåab += timeLeft.Hours.ToString();

            if (timeLeft.Hours > 1)
            {
              message4Fåab += " timmar.";
            }
            else
            {
              message4Fåab += " timma.";
            }
            string id = "demo30fåab";
            QuickMessage.Show(message4Fåab, "", QuickMessage.Type.OK, QuickMessage.Image.Info, true, id);
          }
        }
        return returnvalue;
      }
    }

    /// <summary>
    /// Checks if an 'äremål' have any 'Värdepapper'.
    /// </summary>
    /// <returns></returns>
    public bool HasVardePapper()
    {

      // The depot list is filtered in place. Each entry is turned into the name used in column 9
      // of the Transaktioner table, and entries with no matching transaction are removed.
      List<string> sa = Instance.GetDepaer();
      for (int i = 0; i < sa.Count; i++)
      {
        // An entry "50_Depå" becomes "Depå 50%", an entry "_Depå" becomes "Depå", and an empty
        // entry leaves s empty.
        string[] h = sa[i].Split('_');
        string s = string.Empty;

        if (sa[i] != "")
        {
          if (h[0] != "")
          {
            s = h[1] + " " + h[0] + "%";
          }
          else
          {
            s = h[1];
          }
        }

        DataTable Tabelltransaktion = TableModel.GetTable("Transaktioner");
        bool has = false;
        if (Tabelltransaktion != null)
        {
          for (int d = 0; d < Tabelltransaktion.Rows.Count; d++)
          {
            if (Tabelltransaktion.Rows[d][9].ToString() == s)
            {
              has = true;
              break;
            }
          }
          // Removing an entry shifts the next one into index i, so i is stepped back to avoid
          // skipping it.
          if (!has)
          {
            sa.RemoveAt(i);
            i--;
          }
        }
        else
        {
          // Without a transaction table no depot counts, and clearing ends the loop because Count
          // becomes 0.
          sa.Clear();
        }
      }

      // True only when at least one depot has transactions and form 750 with MultNo 1 exists.
      Form f750 = base.FormModel.GetForm(750, 1);
      return (!(sa.Count == 0 || f750 == null));
    }

    /// <summary>
    /// Checks that everything is ok from an error/warning perspective. Warns the user with a message and
    /// tries to show the deklarations control if there are errors, warnings or tips.
    /// </summary>
    /// <param name="isSaving"></param>
    /// <param name="isPrint"></param>
    /// <param name="isExit"></param>
    public bool ShowDeklarationControl(bool isSaving, bool isPrint, bool isExit)
    {
      // Nothing is checked while no form is active or while form 1 is the active form; both cases
      // return false.
      if (ActiveForm != null && ActiveForm.FormNo != 1)
      {
        ModifyRegistry MyRegistry = GetRegistry();
        // Each message category counts only when its registry flag is "1".
        bool showError = MyRegistry.Read("cbshowerrors") == "1" ? true : false;
        bool showWarnings = MyRegistry.Read("cbshowwarnings") == "1" ? true : false;
        bool showTips = MyRegistry.Read("cbshowtips") == "1" ? true : false;

        bool error = false;
        List<WinSkattWarningManager.WinSkattWarningManager.FormMessage> formMessageList = new List<WinSkattWarningManager.WinSkattWarningManager.FormMessage>();
        formMessageList = WinSkattWarningManager.WinSkattWarningManager.Instance.GetFormMessageList;

        // Messages are examined only when the flag for the current operation is set. Several of
        // isSaving, isPrint and isExit may be true, and any one matching flag is enough.
        if (((isSaving && MyRegistry.Read("cbcontrolbeforesaveing") == "1") ||
             (isPrint && MyRegistry.Read("cbcontrolbeforeprint") == "1") ||
             (isExit && MyRegistry.Read("cbcontrolbeforeexit") == "1"))
            )
        {
          for (int i = 0; i < formMessageList.Count; i++)
          {
            // The loop stops at the first message whose type is enabled, so the rest of the list
            // is not inspected.
            if ((formMessageList[i].type == "Fel" & showError) ||
                (formMessageList[i].type == "Tips" & showTips) ||
                (formMessageList[i].type == "Varning" & showWarnings))
            {
              error = true; ;
            }

            if (error)
              break;
          }
        }
        // The prompt appears only when such a message exists. Answering Yes shows form 1 and
        // returns true; any other answer returns false.
        if (error &&
            QuickMessage.Show ("Det finns anmärkningar i Deklarationskontrollen, " +
                               "vill du se dem nu?", "", QuickMessage.Type.Yes_No, QuickMessage.Image.Question, false) ==
                               QuickMessage.ReturnValue.Yes)
        {
          ShowForm(1, 1);
          return true;
        }
      }
      return false;
    }

    /// <summary>
    /// Converts all the files in the given folder from 2016 to 2017.
    /// If the folder is not given, it will use the same
    /// folder as the 2016 ones.
    /// </summary>
    /// <returns></returns>
    public bool ConvertAll(string folder)
    {
      // Returns true only if at least one file was written. A source or target folder that is
      // missing or does not exist returns false before any work is done.
      bool hasConverted = false;
      ModifyRegistry modifyRegistry = new ModifyRegistry();
      string folderFrom = folder;
      
      // An empty folder argument takes the source folder from the data setting under the
      // earlier-year registry key.
      if(folder == "")
      {
        modifyRegistry.BaseRegistryKey = Registry.CurrentUser;
        modifyRegistry.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2016\mappar\data";
        folderFrom = modifyRegistry.Read("data");
        if(folderFrom == "" || folderFrom == null || !Directory.Exists(folderFrom))
        {          
          return false;
        }
      }
      // The target folder is read from the data setting under the later-year key.
      modifyRegistry.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";
      string folderTo = modifyRegistry.Read("data");
      if (folderTo == "" || folderTo == null || !Directory.Exists(folderTo))
      {
        return false;
      }
      FileMetadataStore fileMetadataStore = null;
      // When this setting is on, person number, name and customer number come from a metadata
      // store for the source folder instead of from deserializing each file.
      bool useMetadataFile = WinSkattMain.Instance.GetRegistry(@"Software\BL\BL Skatt\BL Skatt besk 2017\installningar").Read("usemetadatafile") == "1";
      if (useMetadataFile)
      {
        deklarationFileMetaDataReader mdReader = new deklarationFileMetaDataReader();
        fileMetadataStore = new FileMetadataStore(folderFrom, ".sk6".Replace(".", ""), mdReader, false);
      }
      DirectoryInfo di = new DirectoryInfo(folderFrom);
      FileInfo[] rgFiles = di.GetFiles();

      modifyRegistry.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\filNamn\filNamnTyp";
      // The naming pattern for the new files is read once and used for every file.
      string fileNameNameType = modifyRegistry.Read("filNamnTyp");

      LoadingDlg.Open (rgFiles.Length, false, "Konverterar filer. Var god vänta.");
      int elementCounter = 0;
      string fileFrom = "";
      List<object> metaData = new List<object>();
      string pNo = "";
      string mName = "";
      string company = "";
      string fileNameTo = "";

      

      // These objects are created once and reset before each file rather than recreated. The table
      // model is the exception and is created fresh for each file.
      BasInfo basInfo = new BasInfo();
      FormModel formModel = new FormModel();
      WinSkattAppData winSkattAppData = new WinSkattAppData();
      WinSkattDocSettings winSkattDocSettings = new WinSkattDocSettings();
      List<ForetagFAAB> faabForetagList = new List<ForetagFAAB> ();
      List<DeklarationObjects> deklarationList = new List<DeklarationObjects> ();

      foreach(FileInfo fi in rgFiles)
      {
        // Every file advances the progress counter, but only .sk6 files are converted.
        fileFrom = fi.DirectoryName + @"\" + fi.Name;
        ++elementCounter;
        if(fi.Name.EndsWith(".sk6"))
        { 
          if(useMetadataFile)
          {
            // Metadata entries 1 to 3 are taken as person number, name and customer number.
            metaData = ((deklarationFileMetadata)fileMetadataStore.GetFileInfo(fileFrom, true)).GetInfo();
            pNo = metaData[1].ToString();
            mName = metaData[2].ToString();
            company = metaData[3].ToString();                 
          }
          else
          {
            // The first deserialized object is used as the basic-info list, which is searched by
            // field name.
            metaData = FileSerializer.Deserialize(fileFrom, false, true)[0] as List<object>;
            pNo = BasInfo.GetValueByName("_personNo", metaData);
            mName = BasInfo.GetValueByName("_name", metaData) ;
            company = BasInfo.GetValueByName("_customNo", metaData) ;            
          }
          fileNameTo = Instance.GetFileName(fileNameNameType, 
                                            company,
                                            mName, pNo);
          // Characters not allowed in file names are replaced before the target path is built.
          fileNameTo = ReplaceInvalidCharsFilename(fileNameTo); 

          // An existing target file is never overwritten; the source file is skipped instead.
          if (File.Exists(folderTo + @"\" + fileNameTo + ".sk7"))
            continue;

          basInfo.ResetBasInfo();
          formModel.ResetModel();
          winSkattAppData.ResetAppData();
          winSkattDocSettings.ResetDocSettings();
          TableModel tableModel = new TableModel();
          faabForetagList.Clear();
          deklarationList.Clear();
          try
          {
            // A file that fails to load, either by a false result or by an exception, is skipped
            // and does not count as converted.
            if (!Instance.GetObjectsFromFile(fileFrom,
                                             ref basInfo,
                                             ref formModel,
                                             ref winSkattAppData,
                                             ref winSkattDocSettings,
                                             ref tableModel,
                                             ref faabForetagList,
                                             ref deklarationList,
                                             true))
            {
              continue;
            }
          }
          catch
          {
            continue;
          }

          // The loaded objects are post-processed before they are written out as the .sk7 file.
          RecreateFilePostProcessing (
                                      true,
                                      basInfo,
                                      winSkattAppData,
                                      tableModel,
                                      formModel);

          Instance.SaveObjectsToFile (folderTo + @"\" + fileNameTo + ".sk7",
                                      basInfo,
                                      formModel,
                                      winSkattAppData,
                                      winSkattDocSettings,
                                      tableModel,
                                      faabForetagList,
                                      deklarationList);

          // For each saved file, a metadata store is opened for the target folder and the new
          // file's metadata is added to it.
          if (useMetadataFile)
          {
            FileInfo fi_SK7 = new FileInfo(folderTo + @"\" + fileNameTo + ".sk7");
            deklarationFileMetaDataReader mdReader = new deklarationFileMetaDataReader();
            FileMetadataStore fileMetadataStore_SK7 = new FileMetadataStore(folderTo, ".sk7".Replace(".", ""), mdReader, true);
            fileMetadataStore_SK7.AddUpdateFileInfo(mdReader.CreateMetadataFromFile(fi_SK7.FullName), true);
          }

          hasConverted = true;
          // The dialog text shows the name of the most recently converted file.
          LoadingDlg.SetText (fi.Name);
        }
        // Files that reach a continue above skip this progress update, so the displayed counter
        // can jump.
        if (LoadingDlg.IsOpen ())
        {
          LoadingDlg.SetCurrentElement (elementCounter);
        }
      }
      LoadingDlg.ForceClose ();
      return hasConverted;

    }
  }
}
