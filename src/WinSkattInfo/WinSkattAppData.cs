/*
 * Extends AppData with further settings (declaration type, rates, round-off keys, status dates,
 * display flags and a set of numeric settings) and moves them to and from a nested list of objects
 * for file storage. The constructor calls ResetAppData, which resets the base state first and then
 * sets this class's own defaults. GetAsSaveList writes "name=value" strings between "~<~" and
 * "~>~" markers, followed by three marked sub-lists. FromSaveList looks the same names up one by
 * one and rebuilds the three lists. SetWinSkattAppDataFromImport sets single properties from
 * import pairs keyed by "AppData." names.
 */
using CoreInfo;
using System;
using System.Collections.Generic;
using System.Globalization;
using Constants = CoreFileSerializer.FileSerializer.Constants;

namespace WinSkattInfo
{
  /// <summary>
  /// Serializable allows binary serialisation of instances, and XmlInclude registers the AppData
  /// type with XmlSerializer so it is known when this class is written or read as XML. The
  /// save-list methods below are a separate, hand-written format that does not depend on either
  /// attribute.
  /// </summary>
  [Serializable]
  [System.Xml.Serialization.XmlInclude(typeof(CoreInfo.AppData))]
  public class WinSkattAppData : AppData
  {
    /// <summary>
    /// Starts as an empty string rather than null, and ResetAppData sets it back to "", so
    /// appending it to "_sruIndelningMall=" never needs a null check.
    /// </summary>
    private String _sruIndelningMall = "";
    private bool _isForenklatArsbokslut;
    private bool _sieImported;
    private bool _isRoundOffWarning;
    /// <summary>
    /// Kept as a plain int with no range check; it is saved with ToString and read back with
    /// Int32.Parse.
    /// </summary>
    private int _typeOfDeclaration;
    private int _roundOffSum;
    /// <summary>
    /// Both round-off key indexes start at -1, the same value ResetAppData assigns, and are saved
    /// and restored as plain integers.
    /// </summary>
    private int _roundOffKey1Index = -1;
    private int _roundOffKey2Index = -1;
    private string _lonPageToPrint = "";
    /// <summary>
    /// Not set by ResetAppData and not part of the save list, so it stays null until a caller
    /// assigns a list through FormsInitialized.
    /// </summary>
    private List<string> _formsInitialized;
    private string _startYearBR = "";
    private string _startYearBJA = "";
    /// <summary>
    /// These eight doubles get fixed starting values in ResetAppData and are each written and read
    /// as one "name=value" entry.
    /// </summary>
    private double _beteckning;
    private double _aktuellt_antal;
    private double _anskaffningspris;
    private double _marknadsvarde;
    private double _kursdatum;
    private double _forandring_kr;
    private double _forandring_procent;
    private double _genomsnitt_ansk;
    private string _forsamling;
    private string _lkfKod;
    private string _kommun;
    /// <summary>
    /// Saved and loaded like the other doubles, but ResetAppData does not assign it, so a reset
    /// keeps its current value.
    /// </summary>
    private double _civilstand;
    private double _kommunSkatt;
    private double _begravningsSkatt;
    private double _forsamlingsSkatt;
    private bool _medlemISvenskaKyrkan;
    private bool _useEgenKommunalSkatt;
    private bool _sruLamnad;
    private bool _lamnasViaSRU;
    private bool _deklarationsombud;
    /// <summary>
    /// Stored in the save list as the enum's integer value rather than its name.
    /// </summary>
    private AnstandStatus _statusAnstand;
    private string _datumAnstandEnligtPlan;
    private string _datumAnstandIndividuellt;
    private string _datumSRULamnad;
    private string _datumAnstandSokt;
    private string _datumHosKlient;
    private string _datumUnderskriven;
    private bool _showBorsDlg;
    private bool _showVardepapper;
    /// <summary>
    /// Neither reset nor saved; it holds whatever the caller last assigned, or null.
    /// </summary>
    private String _mainForm;

    private bool _showFaab;
    private bool _containsFormForExportSRU;
    /// <summary>
    /// Starts as "" and is saved and restored like the other string fields.
    /// </summary>
    private string _clientAPIKey = "";

    // Enums
    public enum AnstandStatus
    {
      /// <summary>
      /// Values follow declaration order, 0, 1 and 2. Both the save list and the import store the
      /// integer, so reordering or inserting members changes how existing data is read.
      /// </summary>
      INGET,
      ENLIGTPLAN,
      INDIVIDUELLT
    }

    /////////////////////////////////////////////////////
    // CTOR

    public WinSkattAppData()
    {
      // Every new instance starts from the same values a later reset gives.
      ResetAppData();
    }

    /// <summary>
    /// Reset (some) of the appdata variables
    /// </summary>
    public void ResetAppData()
    {
      // The base class resets its own state first; the assignments that follow then set this
      // class's defaults through its properties.
      base.ResetAppData();

      // Two flags default to true here, IsForenklatArsbokslut and MedlemISvenskaKyrkan; every
      // other flag in this block starts as false.
      IsForenklatArsbokslut = true;
      SieImported  = false;
      SruIndelningMall = "";
      TypeOfDeclaration = 0;
      Kommun = "";
      Forsamling = "";
      LkfKod = "";
      KommunSkatt = 0;
      ForsamlingsSkatt = 0;
      BegravningsSkatt = 0;
      MedlemISvenskaKyrkan = true;
      UseEgenKommunalSkatt = false;
      // Round-off state returns to no warning, sum 0 and both key indexes -1, matching the field
      // initialisers.
      RoundOffKey1Index = -1;
      RoundOffKey2Index = -1;
      IsRoundOffWarning = false;
      RoundOffSum = 0;
      StatusAnstand = AnstandStatus.INGET;
      LamnasViaSRU = false;
      Deklarationsombud = false;
      ContainsFormForExportSRU = false;
      SRULamnad = false;
      DatumAnstandEnligtPlan = "";
      DatumAnstandIndividuellt = "";
      DatumSRULamnad = "";
      DatumAnstandSokt = "";
      DatumHosKlient = "";
      DatumUnderskriven = "";
      // The three display flags default to on, so a reset data object shows them until a user or a
      // loaded file turns them off.
      ShowBorsDlg = true;
      ShowVardepapper = true;
      ShowFaab = true;
      LonPageToPrint = "";
      StartYearBR = "";
      StartYearBJA = "";

      // Fixed starting values for the eight numeric settings. Only Genomsnitt_Ansk starts at 0,
      // and a loaded file overrides any of them that it contains.
      Beteckning = 125;
      Aktuellt_Antal = 75;
      Anskaffningspris = 85;
      Marknadsvarde = 85;
      Kursdatum = 70;
      Forandring_Kr = 85;
      Forandring_Procent = 80;
      Genomsnitt_Ansk = 0;
      ClientAPIKey = "";
    }

    #region Methods
    /// <summary>
    /// Applies one imported name/value pair to the matching property. Names not listed fall through
    /// the switch and are ignored, so an import can carry other keys without error. Parse failures
    /// are not caught and reach the caller.
    /// </summary>
    public void SetWinSkattAppDataFromImport(string obj, string value)
    {
      switch (obj)
      {
        // A flag becomes true only for the exact string "1"; "0", "true", "yes" or an empty value
        // all give false.
        case "AppData.SveKyrkan": MedlemISvenskaKyrkan = value == "1"; break;
        case "AppData.LamnasViaSRU": LamnasViaSRU = value == "1"; break;
        // int.Parse accepts only a whole number: "1" gives ENLIGTPLAN, while "x" throws
        // FormatException. A number outside 0 to 2 is cast without a check and stored as it is.
        case "AppData.StatusAnstand": StatusAnstand = ((AnstandStatus)int.Parse(value)); break;
        case "AppData.Kommun": Kommun = value; break;
        case "AppData.Forsamling": Forsamling = value; break;
        case "AppData.LfkKod": LkfKod = value; break;
        // Swaps ',' for '.' and parses with the invariant culture, so the import can send "32.12"
        // or "32,12" and the rate is read the same whatever the current culture is.
        case "AppData.KommunSkatt": KommunSkatt = Double.Parse(value.Replace(',', '.'), CultureInfo.InvariantCulture); break;
        // Same decimal handling as KommunSkatt: a comma in the import is turned into a dot before
        // Double.Parse with the invariant culture.
        case "AppData.ForsamlingsSkatt": ForsamlingsSkatt = Double.Parse(value.Replace(',', '.'), CultureInfo.InvariantCulture); break;
        // Same decimal handling as KommunSkatt: a comma in the import is turned into a dot before
        // Double.Parse with the invariant culture.
        case "AppData.BegravSkatt": BegravningsSkatt = Double.Parse(value.Replace(',', '.'), CultureInfo.InvariantCulture); break;
        case "AppData.EgenKommunalSkatt": UseEgenKommunalSkatt = value == "1"; break;
        case "AppData.NotWK": NotWK = value == "1"; break;
      }
    }
    
    /// <summary>
    /// Builds the save form of this object. It opens with "~&lt;~", then adds one "name=value"
    /// string per field, then three labelled, marker-wrapped sub-lists, and closes with "~&gt;~".
    /// For example, with one fiscal year and no context entries, the tail is "_rakenArList=",
    /// "~&lt;~", a list holding that year's own list, "~&gt;~", then "_contextButtonStatusList=",
    /// "~&lt;~", an empty list, "~&gt;~", and so on.
    /// </summary>
    public List<Object> GetAsSaveList()
    {
      List<Object> saveList = new List<object>();
      saveList.Add("~<~"); // Start of AppData

      // AppData
      saveList.Add("_handlaggare=" + _handlaggare);
      saveList.Add("_handlaggareNamn=" + _handlaggareNamn);
      saveList.Add("_formMode=" + _formMode);
      // Most flags go through Constants.BoolToString, and FromSaveList reads them back with
      // Constants.StringToBool.
      saveList.Add("_isForenklatArsbokslut=" + Constants.BoolToString(_isForenklatArsbokslut));
      saveList.Add("_sieImported=" + Constants.BoolToString(_sieImported));
      saveList.Add("_notWK=" + Constants.BoolToString(_notWK));
      saveList.Add("_lastWorksheet=" + _lastWorksheet);
      saveList.Add("_sruIndelningMall=" + _sruIndelningMall);

      saveList.Add("_typeOfDeclaration=" + _typeOfDeclaration.ToString());
      saveList.Add("_forsamling=" + _forsamling);
      saveList.Add("_lkfKod="      + _lkfKod);
      saveList.Add("_kommun="      + _kommun);
      saveList.Add("_civilstand="  + _civilstand);
      // Doubles are written with ToString() in the current culture, and FromSaveList parses them
      // with Double.Parse in the current culture. Unlike the import path, no comma-to-dot swap is
      // done here.
      saveList.Add("_kommunSkatt=" + _kommunSkatt.ToString());
      saveList.Add("_begravningsSkatt=" + _begravningsSkatt.ToString());
      saveList.Add("_forsamlingsSkatt=" + _forsamlingsSkatt.ToString());

      saveList.Add("_medlemISvenskaKyrkan=" + Constants.BoolToString(_medlemISvenskaKyrkan));
      saveList.Add("_useEgenKommunalSkatt=" + Constants.BoolToString(_useEgenKommunalSkatt));

      saveList.Add("_isRoundOffWarning=" + Constants.BoolToString(_isRoundOffWarning));
      saveList.Add("_roundOffSum=" + _roundOffSum.ToString());
      saveList.Add("_roundOffKey1Index=" + _roundOffKey1Index.ToString());
      saveList.Add("_roundOffKey2Index=" + _roundOffKey2Index.ToString());

      saveList.Add("_startYearBR=" + StartYearBR);
      saveList.Add("_startYearBJA=" + StartYearBJA);

      // The enum is cast to int first, so INDIVIDUELLT is written as "_statusAnstand=2".
      saveList.Add("_statusAnstand=" + ((int)_statusAnstand).ToString());
      saveList.Add("_sruLamnad=" + Constants.BoolToString(_sruLamnad));
      saveList.Add("_lamnasViaSRU=" + Constants.BoolToString(_lamnasViaSRU));
      saveList.Add("_deklarationsombud=" + Constants.BoolToString(_deklarationsombud));

      saveList.Add("_datumAnstandEnligtPlan=" + _datumAnstandEnligtPlan);
      saveList.Add("_datumAnstandIndividuellt=" + _datumAnstandIndividuellt);
      saveList.Add("_datumSRULamnad=" + _datumSRULamnad);
      saveList.Add("_datumAnstandSokt=" + _datumAnstandSokt);

      saveList.Add("_status=" + _status);
      saveList.Add("_datumPoborjad=" + _datumPoborjad);
      saveList.Add("_datumFardig=" + _datumFardig);
      saveList.Add("_datumHosKlient=" + _datumHosKlient);
      saveList.Add("_datumUnderskriven=" + _datumUnderskriven);
      saveList.Add("_datumTillSKM=" + _datumTillSKM);
      // These two flags and _showFaab below are written with bool.ToString, which gives "True" or
      // "False". The other flags go through Constants.BoolToString.
      saveList.Add("_showBorsDlg=" + _showBorsDlg.ToString());
      saveList.Add("_showVardepapper=" + _showVardepapper.ToString());

      saveList.Add("_filNamn=" + _filNamn);

      saveList.Add("_showFaab=" + _showFaab.ToString());
      saveList.Add("_containsFormForExportSRU=" + Constants.BoolToString(_containsFormForExportSRU));
      saveList.Add("_lonPageToPrint=" + _lonPageToPrint);

      saveList.Add("_beteckning=" + _beteckning.ToString());
      saveList.Add("_aktuellt_antal=" + _aktuellt_antal.ToString());
      saveList.Add("_anskaffningspris=" + _anskaffningspris.ToString());
      saveList.Add("_marknadsvarde=" + _marknadsvarde.ToString());
      saveList.Add("_kursdatum=" + _kursdatum.ToString());
      saveList.Add("_forandring_kr=" + _forandring_kr.ToString());
      saveList.Add("_forandring_procent=" + _forandring_procent.ToString());
      saveList.Add("_genomsnitt_ansk=" + _genomsnitt_ansk.ToString());

      saveList.Add("_clientAPIKey=" + _clientAPIKey);

      // Redovisningsår
      saveList.Add("_rakenArList=");

      saveList.Add("~<~"); // Start of RakenArList
      // One inner list per fiscal year is collected here and added to saveList as a single element
      // between the markers.
      List<Object> saveListFast = new List<object>();
      for (int i = 0; i < _rakenArList.Count; i++)
      {
        // Each fiscal year serialises itself.
        saveListFast.Add(_rakenArList[i].GetAsSaveList());
      }
      saveList.Add(saveListFast);
      saveList.Add("~>~"); // End of RakenArList

      saveList.Add("_contextButtonStatusList=");

      saveList.Add("~<~"); // Start of ContextConfig
      saveListFast = new List<object>();
      for (int i = 0; i < _contextButtonStatusList.Count; i++)
      {
        List<Object> saveListContextConf = new List<object>();
        saveListContextConf.Add("~<~"); // Start of ContextConfigItem

        // Each entry must be an object[] holding a long, a long, a string and a bool, in that
        // order; any other types make these casts throw InvalidCastException. For example, {3L,
        // 7L, "x", true} becomes "~<~", "3", "7", "x", the BoolToString form of true, and "~>~".
        object[] cbs = (object[])_contextButtonStatusList[i];
        long configValue1 = (long)cbs[0];
        long configValue2 = (long)cbs[1];
        String configValue3 = (String)cbs[2];
        bool configValue4 = (bool)cbs[3];

          saveListContextConf.Add(configValue1.ToString());
          saveListContextConf.Add(configValue2.ToString());
          saveListContextConf.Add(configValue3);
          saveListContextConf.Add(Constants.BoolToString(configValue4));

        saveListContextConf.Add("~>~"); // End of ContextConfigItem
        saveListFast.Add(saveListContextConf);
      }
      saveList.Add(saveListFast);
      saveList.Add("~>~"); // End of ContextConfig

      saveList.Add("_contextPopupButtonStatusList=");

      saveList.Add("~<~"); // Start of ContextPopupConfig
      saveListFast = new List<object>();
      for (int i = 0; i < _contextPopupButtonStatusList.Count; i++)
      {
        List<Object> saveListContextPopupConf = new List<object>();
        saveListContextPopupConf.Add("~<~"); // Start of ContextConfigItem

        // Popup entries have five slots: a long, a long, a string, a long and a bool. Only the
        // last slot goes through BoolToString; the longs use ToString.
        object[] cbs = (object[])_contextPopupButtonStatusList[i];
        long configValue1 = (long)cbs[0];
        long configValue2 = (long)cbs[1];
        String configValue3 = (String)cbs[2];
        long configValue4 = (long)cbs[3];
        bool configValue5 = (bool)cbs[4];

          saveListContextPopupConf.Add(configValue1.ToString());
          saveListContextPopupConf.Add(configValue2.ToString());
          saveListContextPopupConf.Add(configValue3);
          saveListContextPopupConf.Add(configValue4.ToString());
          saveListContextPopupConf.Add(Constants.BoolToString(configValue5));

        saveListContextPopupConf.Add("~>~"); // End of ContextConfigItem
        saveListFast.Add(saveListContextPopupConf);
      }
      saveList.Add(saveListFast);
      saveList.Add("~>~"); // End of ContextPopupConfig

      // Closes the "~<~" opened at the start, so the whole object forms one balanced block that
      // can be nested in a larger save list.
      saveList.Add("~>~"); // End of AppData

      return saveList;
    }

    /// <summary>
    /// Restores the fields written by GetAsSaveList. Each name is looked up separately, so entry
    /// order does not matter. When GetValueByName returns null the field keeps its current value,
    /// so a file without newer names leaves their defaults alone. A parse exception stops the
    /// method partway, leaving the fields before it already changed.
    /// </summary>
    public void FromSaveList(List<Object> saveList)
    {
      string value = "";
      // AppData
      value = GetValueByName("_handlaggare", saveList);
      if (value != null) _handlaggare = value;

      value = GetValueByName("_handlaggareNamn", saveList);
      if (value != null) _handlaggareNamn = value;

      value = GetValueByName("_formMode", saveList);
      if (value != null) _formMode = value;

      value = GetValueByName("_isForenklatArsbokslut", saveList);
      // Uses StringToBool to match the BoolToString form that GetAsSaveList writes for this flag.
      if (value != null) _isForenklatArsbokslut = Constants.StringToBool(value);

      value = GetValueByName("_sieImported", saveList);
      if (value != null) _sieImported = Constants.StringToBool(value);

      value = GetValueByName("_notWK", saveList);
      if (value != null) _notWK = Constants.StringToBool(value);

      value = GetValueByName("_lastWorksheet", saveList);
      if (value != null) _lastWorksheet = value;

      value = GetValueByName("_sruIndelningMall", saveList);
      if (value != null) _sruIndelningMall = value;

      value = GetValueByName("_typeOfDeclaration", saveList);
      // Int32.Parse throws FormatException on an empty or non-numeric value; the same applies to
      // the round-off integers below.
      if (value != null) _typeOfDeclaration = Int32.Parse(value);

      value = GetValueByName("_forsamling", saveList);
      if (value != null) _forsamling = value;

      value = GetValueByName("_lkfKod", saveList);
      if (value != null) _lkfKod = value;

      value = GetValueByName("_kommun", saveList);
      if (value != null) _kommun = value;

      value = GetValueByName("_civilstand", saveList);
      // Double.Parse uses the current culture here, the same culture ToString used when saving.
      if (value != null) _civilstand = Double.Parse(value);

      value = GetValueByName("_kommunSkatt", saveList);
      if (value != null) _kommunSkatt = Double.Parse(value);

      value = GetValueByName("_begravningsSkatt", saveList);
      if (value != null) _begravningsSkatt = Double.Parse(value);

      value = GetValueByName("_forsamlingsSkatt", saveList);
      if (value != null) _forsamlingsSkatt = Double.Parse(value);

      value = GetValueByName("_medlemISvenskaKyrkan", saveList);
      if (value != null) _medlemISvenskaKyrkan = Constants.StringToBool(value);

      value = GetValueByName("_useEgenKommunalSkatt", saveList);
      if (value != null) _useEgenKommunalSkatt = Constants.StringToBool(value);

      value = GetValueByName("_isRoundOffWarning", saveList);
      if (value != null) _isRoundOffWarning = Constants.StringToBool(value);

      value = GetValueByName("_roundOffSum", saveList);
      if (value != null) _roundOffSum = Int32.Parse(value);

      value = GetValueByName("_roundOffKey1Index", saveList);
      if (value != null) _roundOffKey1Index = Int32.Parse(value);

      value = GetValueByName("_roundOffKey2Index", saveList);
      if (value != null) _roundOffKey2Index = Int32.Parse(value);

      value = GetValueByName("_startYearBR", saveList);
      if (value != null) _startYearBR = value;

      value = GetValueByName("_startYearBJA", saveList);
      if (value != null) _startYearBJA = value;

      value = GetValueByName("_statusAnstand", saveList);
      // Reads back the integer written from the enum; the cast does not check that it names a
      // defined member.
      if (value != null) _statusAnstand = ((AnstandStatus)Int32.Parse(value));

      value = GetValueByName("_sruLamnad", saveList);
      if (value != null) _sruLamnad = Constants.StringToBool(value);

      value = GetValueByName("_lamnasViaSRU", saveList);
      if (value != null) _lamnasViaSRU = Constants.StringToBool(value);

      value = GetValueByName("_deklarationsombud", saveList);
      if (value != null) _deklarationsombud = Constants.StringToBool(value);

      value = GetValueByName("_datumAnstandEnligtPlan", saveList);
      if (value != null) _datumAnstandEnligtPlan = value;

      value = GetValueByName("_datumAnstandIndividuellt", saveList);
      if (value != null) _datumAnstandIndividuellt = value;

      value = GetValueByName("_datumSRULamnad", saveList);
      if (value != null) _datumSRULamnad = value;

      value = GetValueByName("_datumAnstandSokt", saveList);
      if (value != null) _datumAnstandSokt = value;

      value = GetValueByName("_status", saveList);
      if (value != null) _status = value;

      value = GetValueByName("_datumPoborjad", saveList);
      if (value != null) _datumPoborjad = value;

      value = GetValueByName("_datumFardig", saveList);
      if (value != null) _datumFardig = value;

      value = GetValueByName("_datumHosKlient", saveList);
      if (value != null) _datumHosKlient = value;

      value = GetValueByName("_datumUnderskriven", saveList);
      if (value != null) _datumUnderskriven = value;

      value = GetValueByName("_datumTillSKM", saveList);
      if (value != null) _datumTillSKM = value;

      value = GetValueByName("_showBorsDlg", saveList);
      // These three display flags were saved with bool.ToString and are read here with
      // StringToBool.
      if (value != null) _showBorsDlg = Constants.StringToBool(value);

      value = GetValueByName("_showVardepapper", saveList);
      if (value != null) _showVardepapper = Constants.StringToBool(value);

      value = GetValueByName("_filNamn", saveList);
      if (value != null) _filNamn = value;

      value = GetValueByName("_showFaab", saveList);
      if (value != null) _showFaab = Constants.StringToBool(value);

      value = GetValueByName("_containsFormForExportSRU", saveList);
      if (value != null) _containsFormForExportSRU = Constants.StringToBool(value);

      value = GetValueByName("_lonPageToPrint", saveList);
      if (value != null) _lonPageToPrint = value;

      value = GetValueByName("_beteckning", saveList);
      if (value != null) _beteckning = Double.Parse(value);

      value = GetValueByName("_aktuellt_antal", saveList);
      if (value != null) _aktuellt_antal = Double.Parse(value);

      value = GetValueByName("_anskaffningspris", saveList);
      if (value != null) _anskaffningspris = Double.Parse(value);

      value = GetValueByName("_marknadsvarde", saveList);
      if (value != null) _marknadsvarde = Double.Parse(value);

      value = GetValueByName("_kursdatum", saveList);
      if (value != null) _kursdatum = Double.Parse(value);

      value = GetValueByName("_forandring_kr", saveList);
      if (value != null) _forandring_kr = Double.Parse(value);

      value = GetValueByName("_forandring_procent", saveList);
      if (value != null) _forandring_procent = Double.Parse(value);

      value = GetValueByName("_genomsnitt_ansk", saveList);
      if (value != null) _genomsnitt_ansk = Double.Parse(value);

      value = GetValueByName("_clientAPIKey", saveList);
      if (value != null) _clientAPIKey = value;

      // The existing fiscal years are cleared before the saved ones are added, so after loading
      // the list holds exactly the years in the file, in file order.
      List<Object> saveListFast = GetListByName("_rakenArList", saveList);
      _rakenArList.Clear();
      for (int i = 0; i < saveListFast.Count; i++)
      {
        Rakenskapsar ra = new Rakenskapsar();
        // Each element must be a List<Object>; the year restores itself from its own list,
        // mirroring its GetAsSaveList.
        ra.FromSaveList((List<Object>)saveListFast[i]);
        _rakenArList.Add(ra);
      }

      // Each saved item is read by position, 0 to 3, parsed back to long, long, string and bool,
      // and stored as an object[] with the same layout GetAsSaveList casts. A loaded list can
      // therefore be saved again unchanged.
      saveListFast = GetListByName("_contextButtonStatusList", saveList);
      for (int i = 0; i < saveListFast.Count; i++)
      {
        List<Object> saveListContextConf = (List<Object>)saveListFast[i];
        long configValue1 = Int64.Parse((String)saveListContextConf[0]);
        long configValue2 = Int64.Parse((String)saveListContextConf[1]);
        String configValue3 = (String)saveListContextConf[2];
        bool configValue4 = Constants.StringToBool((String)saveListContextConf[3]);
        

        object[] configArray = new object[] { configValue1, configValue2, configValue3, configValue4 };
        _contextButtonStatusList.Add(configArray);
      }

      saveListFast = GetListByName("_contextPopupButtonStatusList", saveList);
      for (int i = 0; i < saveListFast.Count; i++)
      {
        // Same scheme as the button list, but with five positions: long, long, string, long, bool.
        List<Object> saveListContextPopupConf = (List<Object>)saveListFast[i];
        long configValue1 = Int64.Parse((String)saveListContextPopupConf[0]);
        long configValue2 = Int64.Parse((String)saveListContextPopupConf[1]);
        String configValue3 = (String)saveListContextPopupConf[2];
        long configValue4 = Int64.Parse((String)saveListContextPopupConf[3]);
        bool configValue5 = Constants.StringToBool((String)saveListContextPopupConf[4]);

        object[] configArray = new object[] { configValue1, configValue2, configValue3, configValue4, configValue5 };
        _contextPopupButtonStatusList.Add(configArray);
      }

      
    }
    #endregion

    #region Properties
    /// <summary>
    /// The properties below read and write their fields directly with no validation. ResetAppData
    /// and the import go through them, while the two save-list methods use the fields.
    /// </summary>
    public Boolean IsForenklatArsbokslut
    {
      get { return _isForenklatArsbokslut; }
      set { _isForenklatArsbokslut = value; }
    }

    public Boolean SieImported
    {
      get { return _sieImported; }
      set { _sieImported = value; }
    }

    public Boolean IsRoundOffWarning
    {
      get { return _isRoundOffWarning; }
      set { _isRoundOffWarning = value; }
    }

    public Boolean MedlemISvenskaKyrkan
    {
      get { return _medlemISvenskaKyrkan; }
      set { _medlemISvenskaKyrkan = value; }
    }

    public Boolean UseEgenKommunalSkatt
    {
      get { return _useEgenKommunalSkatt; }
      set { _useEgenKommunalSkatt = value; }
    }

    public int TypeOfDeclaration
    {
      get { return _typeOfDeclaration; }
      set { _typeOfDeclaration = value; }
    }

    public int RoundOffSum
    {
      get { return _roundOffSum; }
      set { _roundOffSum = value; }
    }

    public int RoundOffKey1Index
    {
      get { return _roundOffKey1Index; }
      set { _roundOffKey1Index = value; }
    }

    public int RoundOffKey2Index
    {
      get { return _roundOffKey2Index; }
      set { _roundOffKey2Index = value; }
    }

    public double Civilstand
    {
      get { return _civilstand; }
      set { _civilstand = value; }
    }

    public double ForsamlingsSkatt
    {
      get { return _forsamlingsSkatt; }
      set { _forsamlingsSkatt = value; }
    }

    public double KommunSkatt
    {
      get { return _kommunSkatt; }
      set { _kommunSkatt = value; }
    }

    public double BegravningsSkatt
    {
      get { return _begravningsSkatt; }
      set { _begravningsSkatt = value; }
    }

    public string Forsamling
    {
      get { return _forsamling; }
      set { _forsamling = value; }
    }

    public string LkfKod
    {
      get { return _lkfKod; }
      set { _lkfKod = value; }
    }

    public string Kommun
    {
      get { return _kommun; }
      set { _kommun = value; }
    }

    /// <summary>
    /// Returns the stored list reference itself, so a caller that adds to it changes the list held
    /// here.
    /// </summary>
    public List<string> FormsInitialized
    {
      get { return _formsInitialized; }
      set { _formsInitialized = value; }
    }

    public String SruIndelningMall
    {
      get { return _sruIndelningMall; }
      set { _sruIndelningMall = value; }
    }

    public Boolean SRULamnad
    {
      get { return _sruLamnad; }
      set { _sruLamnad = value; }
    }

    public Boolean LamnasViaSRU
    {
      get { return _lamnasViaSRU; }
      set { _lamnasViaSRU = value; }
    }

    public Boolean Deklarationsombud
    {
      get { return _deklarationsombud; }
      set { _deklarationsombud = value; }
    }

    public AnstandStatus StatusAnstand
    {
      get { return _statusAnstand; }
      set { _statusAnstand = value; }
    }

    public String DatumAnstandEnligtPlan
    {
      get { return _datumAnstandEnligtPlan; }
      set { _datumAnstandEnligtPlan = value; }
    }

    public String DatumAnstandIndividuellt
    {
      get { return _datumAnstandIndividuellt; }
      set { _datumAnstandIndividuellt = value; }
    }

    public String DatumSRULamnad
    {
      get { return _datumSRULamnad; }
      set { _datumSRULamnad = value; }
    }

    public String DatumAnstandSokt
    {
      get { return _datumAnstandSokt; }
      set { _datumAnstandSokt = value; }
    }

    public String DatumHosKlient
    {
      get { return _datumHosKlient; }
      set { _datumHosKlient = value; }
    }

    public String DatumUnderskriven
    {
      get { return _datumUnderskriven; }
      set { _datumUnderskriven = value; }
    }

    /// <summary>
    /// Backed by _datumTillSKM, a field not declared in this class; it is still written and read by
    /// the save-list methods.
    /// </summary>
    public String DatumTillSKM
    {
      get { return _datumTillSKM; }
      set { _datumTillSKM = value; }
    }

    public Boolean ShowBorsDlg
    {
      get { return _showBorsDlg; }
      set { _showBorsDlg = value; }
    }

    public Boolean ShowVardepapper
    {
      get { return _showVardepapper; }
      set { _showVardepapper = value; }
    }

    public string StartYearBR
    {
      get { return _startYearBR; }
      set { _startYearBR = value; }
    }

    public string StartYearBJA
    {
      get { return _startYearBJA; }
      set { _startYearBJA = value; }
    }

    public Boolean ShowFaab
    {
      get { return _showFaab; }
      set { _showFaab = value; }
    }

    public Boolean ContainsFormForExportSRU
    {
      get { return _containsFormForExportSRU; }
      set { _containsFormForExportSRU = value; }
    }

    /// <summary>
    /// Not touched by ResetAppData or the save list, so it holds only what a caller has set during
    /// the session.
    /// </summary>
    public String MainForm
    {
      get { return _mainForm; }
      set { _mainForm = value; }
    }

    public String LonPageToPrint
    {
      get { return _lonPageToPrint; }
      set { _lonPageToPrint = value; }
    }



    public double Beteckning
    {
      get { return _beteckning; }
      set { _beteckning = value; }
    }

    public double Aktuellt_Antal
    {
      get { return _aktuellt_antal; }
      set { _aktuellt_antal = value; }
    }

    public double Anskaffningspris
    {
      get { return _anskaffningspris; }
      set { _anskaffningspris = value; }
    }

    public double Marknadsvarde
    {
      get { return _marknadsvarde; }
      set { _marknadsvarde = value; }
    }

    public double Kursdatum
    {
      get { return _kursdatum; }
      set { _kursdatum = value; }
    }

    public double Forandring_Kr
    {
      get { return _forandring_kr; }
      set { _forandring_kr = value; }
    }

    public double Forandring_Procent
    {
      get { return _forandring_procent; }
      set { _forandring_procent = value; }
    }

    public double Genomsnitt_Ansk
    {
      get { return _genomsnitt_ansk; }
      set { _genomsnitt_ansk = value; }
    }

    /// <summary>
    /// Included in the save list under "_clientAPIKey" and reset to "" by ResetAppData.
    /// </summary>
    public string ClientAPIKey
    {
      get { return _clientAPIKey; }
      set { _clientAPIKey = value; }
    }
    #endregion
  }
}
