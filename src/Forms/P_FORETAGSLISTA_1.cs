/*
 * Shows the companies in WinSkattMain.Instance.ForetagListFAAB in a single-selection grid and runs
 * the ribbon actions that create, select, edit and delete them. PreProcessForm fills a name label,
 * clears GuideFaab, builds the grid and then sets the context-panel buttons. That order matters
 * because UpdateContextPanels reads MyMainDataGrid.CurrentItem, which InitializeDataGrid sets up.
 * The grid's ObservableCollection holds the same ForetagFAAB objects as the shared list, so
 * formatting done while building the grid changes the shared objects too. Static helpers copy
 * company rows between that list and the FAAB table, keyed by the person number.
 */
namespace Forms
{
  using CommonWinSkattFunctions;
  using CoreCommonTypes;
  using CoreDataBase;
  using CoreSharedResources.Dialogs;
  using System;
  using System.Collections.Generic;
  using System.Collections.ObjectModel;
  using System.Data;
  using System.Windows.Controls;
  using WinSkatt;
  using WinSkattFaab;
  using WinSkattMainClass;

  public class P_FORETAGSLISTA_1 : WinSkattGeneralFormWorksheet
  {
    #region field

    private DataGrid myMainDataGrid;
    private ObservableCollection<ForetagFAAB> foretagFAABCollection;
    private DataRowView myMainDataGrid_SavedCurrentItem;
    /// <summary>
    /// postProcessStarted is set by PostProcessForm and reset at the start of PreProcessForm;
    /// preProcessDone is false while PreProcessForm runs and true once it finishes.
    /// </summary>
    public bool postProcessStarted;
    public bool preProcessDone;

    #endregion field

    private int selectedIndex = -1;
    #region Public Fields

    public bool DataGridTextBoxCallbackEnabled = true;

    #endregion Public Fields
    #region Constructors

    public P_FORETAGSLISTA_1(long pageNo, long multNo)
      : base(pageNo, multNo)
    {
    }

    #endregion Constructors

    #region Public Methods

    /// <summary>
    /// Returns 0 after the grid and panel buttons are ready; the flags let other code tell which
    /// processing phase the form is in.
    /// </summary>
    public override int PreProcessForm()
    {
      base.PreProcessForm();
      this.preProcessDone = false;
      this.postProcessStarted = false;
      TextBlock textBlock = base.GetControlObject(771000001, null) as TextBlock;
      textBlock.Text = WinSkattMain.Instance.BasInfo.Name;

      // Entering the company list drops any guide state belonging to a previously opened company.
      WinSkattMain.Instance.GuideFaab = null;
      this.InitializeDataGrid();
      this.Canvas.UpdateLayout();

      this.UpdateContextPanels();
      this.MyMainDataGrid.UpdateLayout();

      this.preProcessDone = true;
      return 0;
    }

    #region Post processing

    /// <summary>
    /// Only records that post-processing has begun, after the base class has done its part.
    /// </summary>
    public override int PostProcessForm()
    {
      base.PostProcessForm();

      this.postProcessStarted = true;
      return 0;
    }

    #endregion Post processing

    #region Control processing

    /// <summary>
    /// Control changes are left entirely to the base class; the form always reports 0.
    /// </summary>
    public override int ProcessControl(long controlNo)
    {
      base.ProcessControl(controlNo);
      return 0;
    }

    public override int ProcessButtonClicked(long controlNo)
    {
      base.ProcessButtonClicked(controlNo);
      return 0;
    }

    /// <summary>
    /// For each company in the shared list, gets a row from GetFaabList, overwrites every FAAB
    /// column from the company's properties and passes the row to DataBase.SetFaabList. Nothing is
    /// written when the person number is empty.
    /// </summary>
    private void SaveFaabListToDatabase()
    {
      string personalNo = WinSkattMain.Instance.BasInfo.PersonNo;
      if (personalNo == "")
      {
        return;
      }

      for (int f = 0; f < WinSkattMain.Instance.ForetagListFAAB.Count; f++)
      {
        // The lookup depends only on personalNo, so every pass fetches the row for the same
        // person, not a row specific to company f.
        DataRow faab_row = P_FORETAGSLISTA_1.GetFaabList(personalNo);
        ForetagFAAB foretag = new ForetagFAAB();
        foretag = WinSkattMain.Instance.ForetagListFAAB[f];
        faab_row["PersonalNo"] = personalNo;
        faab_row["FtgNamn"] = foretag.Namn;
        faab_row["PersonalNoFtg"] = foretag.OrgNr;
        faab_row["DatumAktier"] = foretag.KopDatumAktier;
        faab_row["AntalAktier"] = foretag.KopArAntalAktier;
        faab_row["TotAntalAktier"] = foretag.KopArAntalAktierTotalt;
        faab_row["AnskVarde"] = foretag.Anskaffningskostnad;
        faab_row["Regel"] = foretag.Regel;
        faab_row["Kommentar"] = foretag.Kommentar;
        faab_row["ManuellIngang"] = foretag.ManuellIngang;
        faab_row["ManuellIngangInkomstAr"] = foretag.ManuellIngangInkomstAr;
        faab_row["ManuellIngangOmkBelopp"] = foretag.ManuellIngangOmkostnadsbelopp;
        faab_row["ManuellIngangUtdUtrymme"] = foretag.ManuellIngangUtdelningsutrymme;
        faab_row["ManuellIngangSkillnadsBelopp"] = foretag.ManuellIngangSkillnadsbelopp;
        faab_row["AktivtFtg"] = foretag.IsActiveftg;
        DataBase.SetFaabList(faab_row);
      }
    }

    /// <summary>
    /// Returns the single FAAB row stored for personalNo when exactly one exists. With zero rows it
    /// returns a new detached row filled with defaults. With two or more it returns a new detached
    /// row whose columns were never set. Any failure shows a message and returns null.
    /// </summary>
    public static DataRow GetFaabList(string personalNo)
    {
      try
      {
        DataSet ds = new DataSet();
        // Single quotes are doubled inside the SQL literal, so a value with an apostrophe such as
        // O'Neil becomes O''Neil. A null personalNo is queried as an empty string.
        string sql = "Select * from FAAB WHERE  FAAB.PersonalNo = '" + (personalNo ?? "").Replace("'", "''") + "'";

        IDbConnection conn = DataBase.GetGenericConnection(DataBase.GetDataBaseType());

        if (conn == null)
        {
          // A missing connection is routed into the catch block below, so the user sees the same
          // database message.
          throw new Exception();
        }
        DataBase.GetGenericDataAdapter((bool)DataBase.GetDataBaseType(), sql, conn).Fill(ds);

        // DataAdapter.Fill names its first result table "Table". NewRow is created here so one row
        // object serves both branches; it is never added to the table.
        DataRow dr_defaultvalue = ds.Tables["Table"].NewRow();

        if (ds.Tables["Table"].Rows.Count == 0)
        {
          dr_defaultvalue["PersonalNo"] = personalNo;
          dr_defaultvalue["FtgNamn"] = "";
          dr_defaultvalue["PersonalNoFtg"] = "";
          dr_defaultvalue["DatumAktier"] = "";
          dr_defaultvalue["AntalAktier"] = "";
          dr_defaultvalue["TotAntalAktier"] = "";
          dr_defaultvalue["AnskVarde"] = "";
          dr_defaultvalue["Regel"] = 32;
          dr_defaultvalue["Kommentar"] = "";
          dr_defaultvalue["ManuellIngang"] = false;
          dr_defaultvalue["ManuellIngangInkomstAr"] = 0;
          dr_defaultvalue["ManuellIngangOmkBelopp"] = "";
          dr_defaultvalue["ManuellIngangUtdUtrymme"] = "";
          dr_defaultvalue["ManuellIngangSkillnadsBelopp"] = "";
          dr_defaultvalue["AktivtFtg"] = false;
        }
        conn.Close();

        // Exactly one match gives the stored row; anything else gives the new row, which only has
        // defaults when the query found nothing.
        if (ds.Tables["Table"].Rows.Count == 1)
        {
          return ds.Tables["Table"].Rows[0];
        }
        else
        {
          return dr_defaultvalue;
        }
      }
      catch (Exception)
      {
        // Callers get null here and must check for it before indexing the row.
        QuickMessage.Show("Fel i kommunikationen med databasen.  Kontrollera att Klient är korrekt installerad!");
        return null;
      }
    }

    #endregion Control processing

    /// <summary>
    /// First shows only the "Ny" button. When the grid has a current item, "Valj", "Redigera" and
    /// "TaBort" are shown as well. The print button stays hidden in both cases.
    /// </summary>
    public void UpdateContextPanels()
    {
      string[] panelObject = new string[]
      {
        "rbForetagsListaNy",
        "rbForetagsListaValj",
        "rbForetagsListaRedigera",
        "rbForetagsListaTaBort",
        "rpbForetagsListaSkrivUt"
      };

      bool[] panelsShowFaab = new bool[]
      {
        true,
        false,
        false,
        false,
        false
      };

      WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(panelObject, panelsShowFaab);
      if (MyMainDataGrid.CurrentItem != null)
      {
        string[] panelObject1 = new string[]
        {
          "rbForetagsListaNy",
          "rbForetagsListaValj",
          "rbForetagsListaRedigera",
          "rbForetagsListaTaBort",
          "rpbForetagsListaSkrivUt"
        };

        bool[] panelsShowFaab11 = new bool[]
        {
          true,
          true,
          true,
          true,
          false
        };

        WinSkattMain.Instance.UpdateContextPanelButtonsVisibility(panelObject1, panelsShowFaab11);
      }
    }

    public void ChangedRow()
    {
    }

    /// <summary>
    /// Passing null asks the main window to open the editor for a new company.
    /// </summary>
    public void ForetagsListaNy()
    {
      WinSkattMain.Instance.NewRedigeraForetagFAAB(null);
    }

    /// <summary>
    /// Clears IsActiveftg on every company in the shared list and then sets it on the selected one,
    /// so at most one is flagged active. It then makes that company the active one, rebuilds the
    /// FAAB menu and opens form 772 for its MultNo. Nothing happens without a selection.
    /// </summary>
    public void ForetagsListaValj()
    {
      if (this.MyMainDataGrid.SelectedItem != null)
      {
        // Grid items are ForetagFAAB because InitializeDataGrid binds ItemsSource to
        // ForetagFAABCollection.
        ForetagFAAB foretag = this.MyMainDataGrid.SelectedItem as ForetagFAAB;
        bool forceftg = foretag.IsActiveftg;

        for (int f = 0; f < WinSkattMain.Instance.ForetagListFAAB.Count; f++)
        {
          WinSkattMain.Instance.ForetagListFAAB[f].IsActiveftg = false;
        }
        foretag.IsActiveftg = true;

        WinSkattMain.Instance.ActiveForetagFAAB = foretag;
        WinSkattMainWindow.InitFaabMenuChoices(WinSkattMain.Instance.ActiveForetagFAAB);
        WinSkattMain.Instance.ShowForm(772L, WinSkattMain.Instance.ActiveForetagFAAB.MultNo);
      }
    }

    /// <summary>
    /// Makes the selected company the active one for the menu but leaves every IsActiveftg flag
    /// unchanged, then opens it in the editor.
    /// </summary>
    public void ForetagsListaRedigera()
    {
      if (this.MyMainDataGrid.SelectedItem != null)
      {
        ForetagFAAB foretag = this.MyMainDataGrid.SelectedItem as ForetagFAAB;
        bool forceftg = foretag.IsActiveftg;

        WinSkattMain.Instance.ActiveForetagFAAB = foretag;
        WinSkattMainWindow.InitFaabMenuChoices(WinSkattMain.Instance.ActiveForetagFAAB);
        WinSkattMain.Instance.NewRedigeraForetagFAAB(foretag);
      }
    }

    /// <summary>
    /// After a Yes confirmation, deletes the company's forms 774, 772 and 775, and 785 if it
    /// exists. It then removes the company from the shared list and rebuilds the grid.
    /// </summary>
    public void ForetagsListaTaBort()
    {
      if (this.MyMainDataGrid.SelectedItem != null)
      {
        ForetagFAAB foretag = this.MyMainDataGrid.SelectedItem as ForetagFAAB;
        QuickMessage.ReturnValue ans = QuickMessage.Show("Är du säker på att du vill ta bort företaget " + foretag.Namn + " ?", "Företagslista", QuickMessage.Type.YesNo, QuickMessage.Image.Question, false, "");
        if (ans == QuickMessage.ReturnValue.Yes)
        {
          WinSkattMain.Instance.DeleteFormFAAB(774L, foretag.MultNo);
          WinSkattMain.Instance.DeleteFormFAAB(772L, foretag.MultNo);
          WinSkattMain.Instance.DeleteFormFAAB(775L, foretag.MultNo);

          // Form 785 is checked first; the other three are deleted without a check.
          if (WinSkattMain.Instance.AnyForm.FormExist(785L, foretag.MultNo))
          {
            WinSkattMain.Instance.DeleteFormFAAB(785L, foretag.MultNo);
          }

          WinSkattMain.Instance.ForetagListFAAB.Remove(foretag);

          // The grid shows its own collection, so removing from the shared list does not update it
          // until the collection is rebuilt.
          this.InitializeDataGrid();
          // The removed object still carries its IsActiveftg flag, so deleting the flagged
          // company, or the last one, clears the active company and the menu.
          if ((WinSkattMain.Instance.ForetagListFAAB.Count == 0) || foretag.IsActiveftg)
          {
            WinSkattMain.Instance.ActiveForetagFAAB = null;
            WinSkattMainWindow.InitFaabMenuChoices(null);
          }
        }
      }
    }

    /// <summary>
    /// Returns early when NotWK is false or the person number is empty. The shared list is cleared
    /// only when the table has rows, so an empty result keeps the companies already in memory.
    /// </summary>
    public static void ForetagsListaAddFromDatabase()
    {
      if ((!WinSkattMain.Instance.AppData.NotWK) || (WinSkattMain.Instance.BasInfo.PersonNo == ""))
      {
        return;
      }

      System.Data.DataTable faabTable = DataBase.GetFaabList(WinSkattMain.Instance.BasInfo.PersonNo);

      if (faabTable.Rows.Count > 0)
      {
        WinSkattMain.Instance.ForetagListFAAB.Clear();
      }

      for (int f = 0; f < faabTable.Rows.Count; f++)
      {
        ForetagFAAB foretag = new ForetagFAAB();
        DataRow faab_row = faabTable.Rows[f];
        foretag.OrgNr = faab_row["PersonalNo"].ToString();
        foretag.Namn = faab_row["FtgNamn"].ToString();
        foretag.OrgNr = faab_row["PersonalNoFtg"].ToString();
        foretag.KopDatumAktier = faab_row["DatumAktier"].ToString();
        foretag.KopArAntalAktier = faab_row["AntalAktier"].ToString();
        foretag.KopArAntalAktierTotalt = faab_row["TotAntalAktier"].ToString();
        foretag.Anskaffningskostnad = faab_row["AnskVarde"].ToString();
        foretag.Regel = faab_row["Regel"].ToString();
        foretag.Kommentar = faab_row["Kommentar"].ToString();
        // Only the text "1" yields true; any other text, including the empty string from DBNull,
        // yields false.
        foretag.ManuellIngang = (faab_row["ManuellIngang"].ToString() == "1") ? true : false;
        foretag.ManuellIngangInkomstAr = faab_row["ManuellIngangInkomstAr"].ToString();
        foretag.ManuellIngangOmkostnadsbelopp = faab_row["ManuellIngangOmkBelopp"].ToString();
        foretag.ManuellIngangUtdelningsutrymme = faab_row["ManuellIngangUtdUtrymme"].ToString();
        foretag.ManuellIngangSkillnadsbelopp = faab_row["ManuellIngangSkillnadsBelopp"].ToString();
        foretag.IsActiveftg = (faab_row["AktivtFtg"].ToString() == "1") ? true : false;

        WinSkattMain.Instance.ForetagListFAAB.Add(foretag);
      }
    }

    /// <summary>
    /// Finds the grid by the name "dataGrid" and fills a new collection with the shared company
    /// objects. Their share counts are reformatted in place: manual entries take their counts from
    /// the ManuellIngang fields, the others reformat their own values. The index of the active
    /// company is remembered so it can be selected again.
    /// </summary>
    public void InitializeDataGrid()
    {
      this.MyMainDataGrid = this.Canvas.FindName("dataGrid") as DataGrid;

      MyMainDataGrid.UpdateLayout();

      this.ForetagFAABCollection = new ObservableCollection<ForetagFAAB>();

      int hitt = -1;
      for (int f = 0; f < WinSkattMain.Instance.ForetagListFAAB.Count; f++)
      {
        ForetagFAAB foretag = new ForetagFAAB();
        foretag = WinSkattMain.Instance.ForetagListFAAB[f];

        if (foretag.ManuellIngang)
        {
          // Spaces are removed before ThousandSeparator, so text formatted on an earlier call is
          // reformatted from plain digits, e.g. "12 500" becomes "12500" first.
          foretag.KopArAntalAktier = FormatString.ThousandSeparator(foretag.ManuellIngangDittAntalAktier.Replace(" ", ""));
          foretag.KopArAntalAktierTotalt = FormatString.ThousandSeparator(foretag.ManuellIngangTotaltAntalAktier.Replace(" ", ""));
        }
        else
        {
          foretag.KopArAntalAktier = FormatString.ThousandSeparator(foretag.KopArAntalAktier.Replace(" ", ""));
          foretag.KopArAntalAktierTotalt = FormatString.ThousandSeparator(foretag.KopArAntalAktierTotalt.Replace(" ", ""));
        }
        foretag.AntalAktierNu = FormatString.ThousandSeparator(foretag.AntalAktierNu.Replace(" ", ""));
        foretag.Regel = foretag.Regel;

        this.ForetagFAABCollection.Add(foretag);
        // If more than one item matched, hitt would hold the last matching index; it stays -1 when
        // there is no active company.
        if ((WinSkattMain.Instance.ActiveForetagFAAB != null) && (foretag == WinSkattMain.Instance.ActiveForetagFAAB))
        {
          hitt = f;
        }

      }

      this.MyMainDataGrid.ItemsSource = ForetagFAABCollection;
      this.MyMainDataGrid.SelectionMode = DataGridSelectionMode.Single;

      // Without a match the grid keeps its default selection.
      if (hitt != -1)
      {
        this.MyMainDataGrid.SelectedIndex = hitt;
      }

      MyMainDataGrid.UpdateLayout();
    }

    /// <summary>
    /// Clears only DataContext; ItemsSource, set by InitializeDataGrid, is left in place.
    /// </summary>
    public void Reinitialize()
    {
      this.MyMainDataGrid.DataContext = null;
      this.MyMainDataGrid.UpdateLayout();
      this.MyMainDataGrid.UpdateLayout();
    }

    #endregion Public Methods

    #region properties
    public DataRowView MyMainDataGrid_SavedCurrentItem
    {
      get { return myMainDataGrid_SavedCurrentItem; }
      set { myMainDataGrid_SavedCurrentItem = value; }
    }

    public ObservableCollection<ForetagFAAB> ForetagFAABCollection
    {
      get { return foretagFAABCollection; }
      set { foretagFAABCollection = value; }
    }

    public DataGrid MyMainDataGrid
    {
      get { return myMainDataGrid; }
      set { myMainDataGrid = value; }
    }

    #endregion properties
  }
}
