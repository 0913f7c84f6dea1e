using System;
using System.Collections.Generic;
using System.Data;
using CommonWinSkattFunctions;
using CoreDataBase;
using CoreMainForm;
using CoreUtilities;

namespace Forms
{
    public class P_FTGSBASUPPG_1 : WinSkattGeneralFormWorksheet
    {
        public static bool Cancel;

        private double KommmunSkatt = 0;

        private double Kyrkoavgift = 0;

        private double BegravningsSkatt = 0;

        private const int Offset = 35;

        private bool IsValueUpdated;
        private string InitialStatus;
        private MainForm mainForm;
        private static bool dbConnected;

        #region Variabler i forms.
        private System.Windows.Controls.ComboBox CBOXHANDINITIALER;
        private System.Windows.Controls.Button BTNNYHAND;
        private System.Windows.Controls.Button BTNIMPORT;
        private System.Windows.Controls.Canvas MainCanvas;
        private System.Windows.Controls.Canvas BasCanvas;
        private System.Windows.Controls.Canvas FysikerCanvas;
        private System.Windows.Shapes.Rectangle Rect;
        private System.Windows.Controls.TextBox TXTHANDINITIALER;
        private System.Windows.Controls.TextBox ORGNUMMER;
        private System.Windows.Controls.TextBox SATE;
        private System.Windows.Controls.TextBox RAKEN;
        private System.Windows.Controls.TextBox HUVUDBLANKETT;
        private System.Windows.Controls.TextBox KOMMUN;
        private System.Windows.Controls.TextBox TOTAL_SKATT;
        private System.Windows.Controls.TextBox KOMMUNALSKATT;
        private System.Windows.Controls.TextBox KYRKOAVGIFT;
        private System.Windows.Controls.TextBox BEGRAVNINGSAVGIFT;
        private System.Windows.Controls.TextBox TELBOST;
        private System.Windows.Controls.TextBox TELARB;
        private System.Windows.Controls.RichTextBox KOMMENTAR;
        private System.Windows.Controls.StackPanel STACKPANELSATE;
        private System.Windows.Controls.TextBlock labelSate;
        private System.Windows.Controls.TextBlock labelCivil;
        private System.Windows.Controls.TextBlock ANSTANDSOKT;
        private System.Windows.Controls.TextBox ANSTAND1;
        private System.Windows.Controls.TextBox ANSTAND2;
        private System.Windows.Controls.TextBox ANSTAND_INDIVIDUELLT;
        private System.Windows.Controls.CheckBox ANSTAND_INDIVIDUELLT_CB;
        #endregion Variabler i forms.

        private string handlaggareTel;
        private string handlaggareMail;
        private bool isBLKlientBeskInstalled;
        private System.Windows.Controls.CheckBox cBoxkommunicera;

        #region Constructor

        public P_FTGSBASUPPG_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
            InitialStatus = "";
            mainForm = new MainForm();
            handlaggareTel = "";
            handlaggareMail = "";
            isBLKlientBeskInstalled = DataBase.GetDataBaseType() != null;
        }

        #endregion Constructor

        #region Load/Save

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            if (WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog != null)
            {
                cBoxkommunicera = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_904") as System.Windows.Controls.CheckBox;
            }
            else
            {
                cBoxkommunicera = new System.Windows.Controls.CheckBox();
                cBoxkommunicera.IsEnabled = true;
            }
            // The far-process path only fills the fields and checks for database differences. No
            // controls are looked up, so nothing here may touch UI fields.
            if (IsFarProcess)
            {
                GetBasuppgifter();
                if (DataBase.GetGenericConnection(DataBase.GetDataBaseType()) != null && WinSkattMainClass.WinSkattMain.Instance.AppData.NotWK)
                {
                    System.Data.DataRow basInfoRow = DataBase.GetBasInfo(GetXField(3000004));
                    System.Data.DataRow winSkattAppRow = DataBase.GetAppData(GetXField(3000004), "winskatt");
                    WinSkattMainClass.WinSkattMain.Instance.DifferenceBasuppgifter = WinSkattDialogs.BasUppgDifference.Open(basInfoRow, winSkattAppRow, false, false);
                }
                return 0;
            }
            WinSkattMainClass.WinSkattMain.Instance.DialogWindow.Height = 500;
            SetupControls();

            GetBasuppgifter();
            // dbConnected is static, so it is reset on every open. A dialog opened without a
            // connection must not keep the previous value.
            dbConnected = false;
            if (DataBase.GetGenericConnection(DataBase.GetDataBaseType()) != null)
            {
                dbConnected = true;
                EnableControl(3000904, true);
                WinSkattMainClass.WinSkattMain.Instance.ClientLockedExternally = DataBase.IsClientLocked(GetXField(3000004), false);
            }
            else
            {
                EnableControl(3000900, false);
                EnableControl(3000901, false);
                EnableControl(3000904, false);
                // Without a connection, the mode checkbox shows the stored setting but cannot be
                // changed.
                CheckBoxSetStatus(3000904, WinSkattMainClass.WinSkattMain.Instance.AppData.NotWK);
                if (!isBLKlientBeskInstalled)
                {
                    EnableControl(3000904, true);
                    cBoxkommunicera.IsEnabled = false;
                }
            }

            if (ValidatePersonNumber(GetXField(3000004)))
            {
                CoreSharedResources.ApplicationRoot.BasInfo.IsOrgNoValid = true;
            }
            else
            {
                CoreSharedResources.ApplicationRoot.BasInfo.IsOrgNoValid = false;
            }
            if (dbConnected)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.AppData.NotWK)
                {
                    SetField(3000904, 1);
                    BTNNYHAND.Visibility = System.Windows.Visibility.Visible;
                    BTNIMPORT.Visibility = System.Windows.Visibility.Visible;
                    CBOXHANDINITIALER.Visibility = System.Windows.Visibility.Visible;
                    TXTHANDINITIALER.Visibility = System.Windows.Visibility.Hidden;
                    GetHandlaggareFromDb(WinSkattMainClass.WinSkattMain.Instance.AppData.Handlaggare);

                    if (DataBase.IsClientLocked(GetXField(3000004), false))
                    {
                        // A client locked by someone else makes every field read-only, and
                        // ClientLockedExternally is set. Because of that flag, OK and Avbryt skip
                        // the unlock and SetBasuppgifter skips writing to the database.
                        if (BTNNYHAND.IsEnabled)
                        {
                            DisableAllFields(true);
                            WinSkattMainClass.WinSkattMain.Instance.ClientLockedExternally = true;
                            string lockedbyusername = DataBase.GetLockedByUserName(GetXField(3000004));
                            string message = @"Klienten är låst av " + lockedbyusername + " för redigering. Försök igen senare.";
                            if (lockedbyusername == "")
                            {
                                message = @"Klienten är låst för redigering. Försök igen senare.";
                            }
                            CoreSharedResources.Dialogs.QuickMessage.Show(message);
                        }
                    }
                    else
                    {
                        DisableAllFields(false);
                        EnableControl(3000003, false);

                        WinSkattMainClass.WinSkattMain.Instance.ClientLockedExternally = false;
                        SetStatus(WinSkattMainClass.WinSkattMain.Instance.AppData.Status);
                        // The lock is taken only when this dialog finds the client unlocked. If
                        // the lock fails, dbConnected is cleared and the dialog drops back to
                        // local editing. Save and Avbryt then never unlock a client whose lock
                        // this dialog does not hold.
                        if (DataBase.LockClient(GetXField(3000004)))
                        {
                            GetDifference();
                        }
                        else
                        {
                            dbConnected = false;
                            BTNNYHAND.Visibility = System.Windows.Visibility.Hidden;
                            BTNIMPORT.Visibility = System.Windows.Visibility.Hidden;
                            CBOXHANDINITIALER.Visibility = System.Windows.Visibility.Hidden;
                            TXTHANDINITIALER.Visibility = System.Windows.Visibility.Visible;
                            EnableControl(3000003, true);
                            EnableControl(3000900, false);
                            EnableControl(3000901, false);
                            EnableControl(3000904, false);
                            CheckBoxSetStatus(3000904, false);
                        }
                        UpdateCtrls();
                    }
                }
            }
            else
            {
                if (WinSkattMainClass.WinSkattMain.Instance.AppData.NotWK)
                {
                    SetField(3000904, 1);
                }
                else
                {
                    SetField(3000904, 0);
                }

                // The comment field holds at most 252 characters. RichTextBoxSetMaxLength uses the
                // same limit, so longer stored text is cut to fit before it is shown.
                string comments = WinSkattMainClass.WinSkattMain.Instance.BasInfo.Comments;
                if (comments.Length > 252)
                {
                    comments = comments.Substring(0, 252);
                }
                SetField(3000500, comments);
            }
            Initialize();
            SetFocus(WinSkattMainClass.WinSkattMain.Instance.FocusField);
            WinSkattMainClass.WinSkattMain.Instance.FocusField = "";
            if (WinSkattMainClass.WinSkattMain.Instance.AppData.NotWK)
            {
                EnableControl(3000026, false);
            }
            // When no application date is set, it is taken from the deferral client list for this
            // number.
            if (GetXField(3000026) == "" && GetXField(3000004) != "")
            {
                SetField(3000026, GetAnstandSoktDatum(GetXField(3000004)));
            }
            UpdateCtrls();
            // This must run after every field has been filled, so that SetBasuppgifter only
            // reports a status the user actually changed.
            InitialStatus = GetStatusBS();
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        #endregion Load/Save

        #region Control Event Handling

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 3000002: // Handläggare, INTE initialer
                    if (GetField(3000904) != 1)
                    {
                        WinSkattMainClass.WinSkattMain.Instance.AppData.Handlaggare = GetXField(3000002);
                    }
                    else
                    {
                        if (GetXField(3000002) == "")
                        {
                            WinSkattMainClass.WinSkattMain.Instance.AppData.Handlaggare = "";
                            WinSkattMainClass.WinSkattMain.Instance.AppData.HandlaggareNamn = "";
                            SetField(3000003, "");
                        }
                        else
                        {
                            GetHandlaggareFromDb(GetXField(3000002));
                        }
                    }
                    break;

                case 3000004: // Org nr
                    if (!CoreSharedResources.ApplicationRoot.BasInfo.IsOrgNoValid)
                    {
                        FilterByOrgNr();
                        ORGNUMMER.Focus();
                    }
                    else
                    {
                        FilterByOrgNr();
                        if (WinSkattMainClass.WinSkattMain.Instance.FileName != "" && !WinSkattMainClass.WinSkattMain.Instance.FileName.Contains(GetXField(3000004)))
                        {
                            ModifyRegistry regFilnamn = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\installningar");
                            regFilnamn.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\filNamn\\filNamnTyp";
                            if (regFilnamn.Read("filNamnTyp") == "1" || regFilnamn.Read("filNamnTyp") == "2" || regFilnamn.Read("filNamnTyp") == "4" || regFilnamn.Read("filNamnTyp") == "5")
                            {
                                CoreSharedResources.Dialogs.QuickMessage.Show("Obs! Filnamnet har det gamla organisationsnumret trots ändringen.", "Ändrat organisationsnummer");
                            }
                        }
                        // A private licence sets the limit to 0, so the registry list is only kept
                        // in step for non-private licences that have a limit.
                        int WinSkattLicenseLimit = WinSkattMainClass.WinSkattMain.Instance.LicenseLimit;
                        if (WinSkattMainClass.WinSkattMain.Instance.LicensePrivat)
                        {
                            WinSkattLicenseLimit = 0;
                        }
                        if (WinSkattLicenseLimit != 0)
                        {
                            ModifyRegistry reg = WinSkattMainClass.WinSkattMain.Instance.GetRegistry("Software\\MyDesktopGUIManager\\");
                            string strVal = reg.Read("data besk 2017");
                            if (strVal == null)
                            {
                                reg.Write("data besk 2017", "");
                            }
                            string oldnr = WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo;
                            string newnr = GetXField(3000004);
                            // The hint text "XXXXXX-XXXX" counts as an empty number here, the same
                            // way SetBasuppgifter treats it.
                            if (newnr == "XXXXXX-XXXX") newnr = "";
                            strVal = reg.Read("data besk 2017");
                            strVal = WinSkattMainClass.WinSkattMain.SimpleDecrypt(strVal);

                            string delim = "¤-*-¤";
                            // The stored list is encrypted. Once decrypted, each entry is followed
                            // by the delimiter, so the last piece of the split is always empty and
                            // is skipped. For example, "a¤-*-¤b¤-*-¤" splits into "a", "b" and "",
                            // which gives the list a, b. A string with no delimiter at all gives
                            // an empty list, and then nothing is rewritten.
                            string[] tmp = strVal.Split(new string[] { delim }, StringSplitOptions.None);
                            System.Collections.Generic.List<string> nrList = new System.Collections.Generic.List<string>();

                            if (strVal.Contains(delim))
                            {
                                for (int i = 0; i < tmp.Length - 1; i++)
                                {
                                    nrList.Add(tmp[i]);
                                }
                            }

                            // Only the first entry equal to the old number is replaced, because
                            // IndexOf returns the first match. Each entry is written back with its
                            // trailing delimiter, so later reads of this list keep the same
                            // format.
                            if (nrList.Contains(oldnr))
                            {
                                int p = nrList.IndexOf(oldnr);
                                nrList[p] = newnr;
                                strVal = "";

                                for (int i = 0; i < nrList.Count; i++)
                                {
                                    strVal = strVal + nrList[i] + delim;
                                }
                                reg.Write("data besk 2017", WinSkattMainClass.WinSkattMain.SimpleEncrypt(strVal));
                            }
                            nrList.Clear();
                        }
                    }
                    break;

                case 3000008: // Postnr
                    string postFolder = WinSkattMainClass.WinSkattMain.Instance.ApplicationPath;
                    postFolder = postFolder + @"\Resources\Other\postnr.pg1";

                    if (GetXField(3000008) != "")
                    {
                        SetField(3000009, CoreCommonTypes.Date.GetPostAdress(GetXField(3000008).Replace(" ", ""), postFolder));
                    }
                    // A five-digit postcode is shown as three digits, a space and two digits. For
                    // example, "12345" becomes "123 45". The lookup above strips spaces first, so
                    // both forms find the same post town.
                    if (GetXField(3000008).Length == 5)
                    {
                        // Postnr angett utan mellanslag
                        SetField(3000008, GetXField(3000008).Insert(3, " "));
                    }
                    break;

                case 3000014: // Räkenskapsår
                    CheckRYear(controlNo);
                    // Kolla om avslutningsåret är något som vi klarar av
                    if (RAKEN.Text.Length == 17)
                    {
                        string year2 = RAKEN.Text.Substring(9, 8);
                        long year = 0L;
                        bool correctYear = Int64.TryParse(year2.Substring(0, 4), out year);
                        // Om räkenskapsåret avslutas i ett år som inte är 2017 kan vi inte hantera det
                        if (correctYear && year != Int64.Parse("2017"))
                        {
                            CoreSharedResources.Dialogs.QuickMessage.Show("Räkenskapsåret avslutas inte under 2017. I denna version kan man endast göra deklarationer för räkenskapsår som avslutats under 2017.", CoreSharedResources.Dialogs.QuickMessage.Image.Question);
                        }
                    }

                    break;

                case 3000017: // G2 Lkf 6 Tecken
                case 3000018:
                case 3000019:
                    {
                        if (controlNo == 3000017)
                        {
                            WinSkattDialogs.KommunSkatt.SearchDataTable("", "", GetXField(controlNo), true, false, false);
                        }
                        else if (controlNo == 3000018)
                        {
                            WinSkattDialogs.KommunSkatt.SearchDataTable("", GetXField(controlNo), "", false, false, true);
                        }
                        else
                        {
                            WinSkattDialogs.KommunSkatt.SearchDataTable(GetXField(controlNo), "", "", false, true, false);
                        }

                        SetField(3000019, WinSkattDialogs.KommunSkatt.Kommun);
                        double tax = CoreCommonTypes.FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.Skattesats);
                        double kyrkoavgift = CoreCommonTypes.FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.KyrkoAvgift);
                        double begravning = CoreCommonTypes.FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.Begravningsavgift);
                        // The looked-up tax rate includes the church and burial fees, so the
                        // municipal part is what remains after subtracting them. For example,
                        // 32,50 - 1,20 - 0,25 = 31,05. Each value passes through FormatValue, so
                        // it is rounded to three decimals before it is stored.
                        KommmunSkatt = CoreCommonTypes.FormatString.StringToDouble(FormatValue(tax - kyrkoavgift - begravning));
                        Kyrkoavgift = CoreCommonTypes.FormatString.StringToDouble(FormatValue(kyrkoavgift));
                        BegravningsSkatt = CoreCommonTypes.FormatString.StringToDouble(FormatValue(begravning));
                        SetField(3000017, WinSkattDialogs.KommunSkatt.LKFkod);
                        SetField(3000018, WinSkattDialogs.KommunSkatt.Forsamling);
                        SetField(3000019, WinSkattDialogs.KommunSkatt.Kommun);
                        SetTaxValues();
                    }
                    break;

                case 3000020: // Kommunalskatt
                case 3000021: // Kyrkoavgift
                case 3000022: // Begravningsavgift
                    SetTaxValues();
                    break;

                case 3000664: // Dödsår
                    string dodsAr = GetXField(controlNo);
                    int dodsArNo;
                    // The year must lie between 1900 and 2099 inclusive. An out-of-range or
                    // non-numeric value is cleared before the taxes are recalculated, because that
                    // calculation depends on this year.
                    if (dodsAr != "" && (!int.TryParse(dodsAr, out dodsArNo) || dodsArNo < 1900 || dodsArNo > 2099))
                    {
                        CoreSharedResources.Dialogs.QuickMessage.Show("Felaktigt årtal angivet. Godkända år är 1900-2099");
                        SetField(controlNo, null);
                    }
                    SetTaxValues();
                    break;

                case 3000800: // Inget anstånd
                    SetTaxValues();
                    SetAnstand(WinSkattInfo.WinSkattAppData.AnstandStatus.INGET);
                    break;

                case 3000801: // Anstånd enligt plan
                    SetAnstand(WinSkattInfo.WinSkattAppData.AnstandStatus.ENLIGTPLAN);
                    break;

                case 3000802: // Individuellt anstånd
                    SetAnstand(WinSkattInfo.WinSkattAppData.AnstandStatus.INDIVIDUELLT);
                    break;

                case 3000803:
                    SetStatus("32");
                    break;

                case 3000804:
                    SetStatus("0");
                    break;

                case 3000805:
                    SetStatus("1");
                    break;

                case 3000806:
                    SetStatus("2");
                    break;

                case 3000807:
                    SetStatus("4");
                    break;

                case 3000808:
                    SetStatus("8");
                    break;

                case 3000904: // Ej Winklient/webklient
                    // Switching database mode on reloads the handler and, for a client unlocked
                    // here, checks for differences. Switching it off copies the initials to the
                    // local field and stops communication with the client.
                    if (GetField(3000904) == 1)
                    {
                        BTNNYHAND.Visibility = System.Windows.Visibility.Visible;
                        BTNIMPORT.Visibility = System.Windows.Visibility.Visible;
                        CBOXHANDINITIALER.Visibility = System.Windows.Visibility.Visible;
                        TXTHANDINITIALER.Visibility = System.Windows.Visibility.Hidden;
                        if (GetXField(3000001) != "")
                        {
                            GetHandlaggareFromDb(GetXField(3000001));
                        }
                        else
                        {
                            GetHandlaggareFromDb(WinSkattMainClass.WinSkattMain.Instance.AppData.Handlaggare);
                        }
                        // A client locked elsewhere stays read-only only while the database still
                        // reports the lock.
                        if (WinSkattMainClass.WinSkattMain.Instance.ClientLockedExternally)
                        {
                            if (DataBase.IsClientLocked(GetXField(3000004), true))
                            {
                                DisableAllFields(true);
                            }
                        }
                        else
                        {
                            DisableAllFields(false);
                            GetDifference();
                        }
                        EnableControl(3000003, false);
                        EnableControl(3000026, false);
                    }
                    else
                    {
                        BTNNYHAND.Visibility = System.Windows.Visibility.Hidden;
                        BTNIMPORT.Visibility = System.Windows.Visibility.Hidden;
                        CBOXHANDINITIALER.Visibility = System.Windows.Visibility.Hidden;
                        TXTHANDINITIALER.Visibility = System.Windows.Visibility.Visible;
                        EnableControl(3000003, true);
                        DisableAllFields(false);
                        EnableControl(3000026, true);
                        SetField(3000001, GetXField(3000002));
                        WinSkattMainClass.WinSkattMain.Instance.SetCommunicationWithKlient(GetXField(3000004), "0");
                    }
                    break;

                case 3000905: // Egen kommunal skatt
                    if (GetXField(3000905) == "X")
                    {
                        EnableControls(true, 3000020, 3000021, 3000022);
                    }
                    else
                    {
                        EnableControls(false, 3000020, 3000021, 3000022);
                    }
                    SetTaxValues();
                    break;

                case 3000908: // Medlem i Svenska kyrkan
                    // The stored rates are looked up again only for church members without a
                    // custom tax, so that the church fee is filled in.
                    if (GetXField(3000908) == "X" && GetXField(3000905) == "")
                    {
                        WinSkattDialogs.KommunSkatt.SearchDataTable("", "", GetXField(3000017), true, false, false);
                        double tax = CoreCommonTypes.FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.Skattesats);
                        double kyrkoavgift = CoreCommonTypes.FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.KyrkoAvgift);
                        double begravning = CoreCommonTypes.FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.Begravningsavgift);
                        KommmunSkatt = CoreCommonTypes.FormatString.StringToDouble(FormatValue(tax - kyrkoavgift - begravning));
                        Kyrkoavgift = CoreCommonTypes.FormatString.StringToDouble(FormatValue(kyrkoavgift));
                        BegravningsSkatt = CoreCommonTypes.FormatString.StringToDouble(FormatValue(begravning));
                    }
                    SetTaxValues();
                    break;
            }
            GetDifference();
            IsValueUpdated = true;
            return 0;
        }

        public override int ProcessButtonClicked(long controlNo)
        {
            base.ProcessButtonClicked(controlNo);

            switch (controlNo)
            {
                case 3000666:
                    // Grunddatadialogen
                    double orgDodsar = WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr;

                    // The tax calculation for main form 102 is created first if form 900 is
                    // missing, because the fields set below live in that form.
                    if (!WinSkattMainClass.WinSkattMain.Instance.AnyForm.FormExist(900, 1))
                    {
                        SkatteberakningMain.Skatteberakning.CreateBerakning(102);
                    }

                    if (GetXField(3000664) == "2017")
                    {
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931010121, 0, 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931010120, 1, 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931010118, 0, 1);
                        WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetField(931010119, 0, 1);
                        WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr = CoreCommonTypes.FormatString.StringToDouble(GetXField(3000664));
                    }

                    SkatteberakningDialogs.Grunddata grunddata = new SkatteberakningDialogs.Grunddata(WinSkattMainClass.WinSkattMain.Instance.DialogWindow);
                    grunddata.Initialize(1);
                    grunddata.ShowDialog();
                    if (!SkatteberakningDialogs.Grunddata.Cancel)
                    {
                        grunddata.ProcessDialog();
                        // Radio13 in the dialog means the year of death is 2017. Choosing it
                        // writes that year back into this form.
                        if ((bool)grunddata.Radio13.IsChecked)
                        {
                            SetField(3000664, Double.Parse("2017"));
                            UpdateCtrls();
                        }
                        SkatteberakningMain.Skatteberakning.CreateBerakning(102);
                    }
                    WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr = orgDodsar;
                    break;

                case 3000667:
                    // Exportera till csv
                    ExportPersonuppgifter();
                    break;

                case 3000898: // Avbryt
                    Cancel = true;
                    // The unlock follows the same rule as Save: only when connected and the lock
                    // was not held by someone else.
                    if (dbConnected && !WinSkattMainClass.WinSkattMain.Instance.ClientLockedExternally)
                    {
                        DataBase.UnLockClient(GetXField(3000004));
                    }
                    CloseDialog(Canvas);
                    break;

                case 3000899: // OK
                    Cancel = false;

                    SetBasuppgifter();

                    // Konvertera om perioden har ändrats
                    if (WinSkattMainClass.WinSkattMain.Instance.Period != WinSkattMainClass.WinSkattMain.GetPeriod("", "", false))
                        WinSkattMainClass.WinSkattMain.HandleConversionBetweenPeriods(WinSkattMainClass.WinSkattMain.Instance.Period, WinSkattMainClass.WinSkattMain.GetPeriod("", "", false), null, null);

                    Save();
                    break;

                case 3000900: // Ny handläggare
                    CoreSharedResources.Dialogs.NyhandlaggareDlg newHandlaggareDlg = new CoreSharedResources.Dialogs.NyhandlaggareDlg("", "");
                    newHandlaggareDlg.ShowDialog();
                    if (CoreSharedResources.Dialogs.NyhandlaggareDlg.Initialer != "")
                    {
                        System.Data.DataRow handlaggaredata = DataBase.GetHandlaggare(CoreSharedResources.Dialogs.NyhandlaggareDlg.Initialer);
                        bool update = false;
                        // An empty first column means the handler is new. For existing initials,
                        // the user must confirm, and answering No leaves the whole click without
                        // changes.
                        if (handlaggaredata.ItemArray[0].ToString() != "")
                        {
                            if (CoreSharedResources.Dialogs.QuickMessage.Show(@"Angivna initialer existerar redan i databasen. Vill du uppdatera uppgifterna?", "Handläggare existerar", CoreSharedResources.Dialogs.QuickMessage.Type.YesNo, CoreSharedResources.Dialogs.QuickMessage.Image.Question) == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.No)
                            {
                                return 0;
                            }
                            update = true;
                        }
                        handlaggaredata[0] = CoreSharedResources.Dialogs.NyhandlaggareDlg.Initialer;
                        handlaggaredata[1] = CoreSharedResources.Dialogs.NyhandlaggareDlg.Namn;
                        handlaggaredata[2] = CoreSharedResources.Dialogs.NyhandlaggareDlg.Telefon;
                        handlaggaredata[3] = CoreSharedResources.Dialogs.NyhandlaggareDlg.Epost;
                        DataBase.AddOrUpdateHandlaggare(handlaggaredata, update);

                        string handlaggareInitialer = "";
                        WinSkattMainClass.WinSkattMain.Instance.SetHandlaggare(ref CBOXHANDINITIALER, ref handlaggareInitialer, CoreSharedResources.Dialogs.NyhandlaggareDlg.Initialer);

                        SetField(3000003, CoreSharedResources.Dialogs.NyhandlaggareDlg.Namn);
                        SetField(3000002, CoreSharedResources.Dialogs.NyhandlaggareDlg.Initialer);
                        handlaggareTel = CoreSharedResources.Dialogs.NyhandlaggareDlg.Telefon;
                        handlaggareMail = CoreSharedResources.Dialogs.NyhandlaggareDlg.Epost;

                        UpdateCtrls();
                    }
                    break;

                case 3000901: // Importera om förändras
                    GetDifference(true);
                    UpdateCtrls();
                    break;

                case 3000903: // Läs in kommun
                    // The municipality dialog is opened with the current municipality as its
                    // starting search. Cancelling it leaves the rates unchanged.
                    if (GetXField(3000019).Length != 0)
                        WinSkattDialogs.KommunSkatt.Open(false, GetXField(3000019));
                    else
                        WinSkattDialogs.KommunSkatt.Open(false, "");

                    if (!WinSkattDialogs.KommunSkatt.Cancel)
                    {
                        SetField(3000019, WinSkattDialogs.KommunSkatt.Kommun);

                        double tax = CoreCommonTypes.FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.Skattesats);
                        double kyrkoavgift = CoreCommonTypes.FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.KyrkoAvgift);
                        double begravning = CoreCommonTypes.FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.Begravningsavgift);
                        KommmunSkatt = CoreCommonTypes.FormatString.StringToDouble(FormatValue(tax - kyrkoavgift - begravning));
                        Kyrkoavgift = CoreCommonTypes.FormatString.StringToDouble(FormatValue(kyrkoavgift));
                        BegravningsSkatt = CoreCommonTypes.FormatString.StringToDouble(FormatValue(begravning));
                        SetField(3000017, WinSkattDialogs.KommunSkatt.LKFkod);
                        SetField(3000018, WinSkattDialogs.KommunSkatt.Forsamling);
                        SetField(3000019, WinSkattDialogs.KommunSkatt.Kommun);

                        SetTaxValues();
                    }
                    break;

                default: break;
            }
            IsValueUpdated = true;
            return 0;
        }

        /// <summary>
        /// Hämta datum då anstånd söktes för klienten
        /// </summary>
        /// <param name="orgNr">Orgnr för klienten</param>
        private string GetAnstandSoktDatum(string orgNr)
        {
            string retVal = "";
            bool isConneted = WinSkatt.WinSkattCloudManager.Instance.IsConnected();

            DataTable klientListaAnstandTable = new DataTable("DEKL");

            // Skapa nödvändiga kolumner
            string[] columnNames = new string[] {"Orgnr","Namn","Status","AnståndSöktDatum","Handläggare","SokAnstand","Kundnr",
            "LamnasViaSRU","LamnasEl","Anstand","FilNamn","Apinyckel"};

            object[] columnTypes = new object[] {typeof(string),typeof(string),typeof(string),typeof(string),typeof(string),
            typeof(bool),typeof(string),typeof(string),typeof(string),typeof(string),typeof(string),typeof(string)};

            for (int i = 0; i < columnTypes.Length; i++)
            {
                klientListaAnstandTable.Columns.Add(columnNames[i], (Type)columnTypes[i]);
            }
            DataColumn[] keys = new DataColumn[1];
            keys[0] = klientListaAnstandTable.Columns[0];
            klientListaAnstandTable.PrimaryKey = keys;
            klientListaAnstandTable.AcceptChanges();

            //	 Hämta från db om det inte redan finns laddad tabell
            if (WinSkattMainClass.WinSkattMain.Instance.KlientListaAnstandTable != null && WinSkattMainClass.WinSkattMain.Instance.KlientListaAnstandTable.Rows.Count != 0)
            {
                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.KlientListaAnstandTable.Rows.Count; i++)
                {
                    DataRow row = WinSkattMainClass.WinSkattMain.Instance.KlientListaAnstandTable.Rows[i];
                    klientListaAnstandTable.ImportRow(row);
                }
            }
            else
            {
                string Path = WinSkattMainClass.WinSkattMain.Instance.GetRegValue("Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data", "data");

                //	 Hämta från molnlagring
                if (isConneted)
                {
                    Dictionary<string, object> fileMetaData = WinSkatt.WinSkattCloudManager.Instance.GetFilePropertiesFromCloud(@"klientlistaAnståndCloud.pg");

                    // An empty metadata result means the file is not in cloud storage, and then no
                    // date is found.
                    if (fileMetaData.Count != 0)
                    {
                        if (WinSkatt.WinSkattCloudManager.Instance.DownloadFileFromCloud(@"klientlistaAnståndCloud.pg", Path + @"\klientlistaAnståndCloud.pg", true))
                        {
                            // The downloaded file is decrypted into a temporary XML file so that
                            // ReadXml can load it. Both files are deleted afterwards.
                            System.IO.StreamReader srKlientlista = new System.IO.StreamReader(CoreUtilities.FileUtilities.DecryptFile(Path + @"\klientlistaAnståndCloud.pg"));
                            System.IO.StreamWriter sw2 = new System.IO.StreamWriter(Path + @"\klientlistaTmp.xml", false);
                            string line = srKlientlista.ReadLine();
                            while (line != null)
                            {
                                sw2.WriteLine(line);
                                line = srKlientlista.ReadLine();
                            }
                            srKlientlista.Close();
                            sw2.Close();
                            klientListaAnstandTable.ReadXml(Path + @"\klientlistaTmp.xml");

                            CoreUtilities.FileUtilities.DeleteFile(Path + @"\klientlistaTmp.xml");
                            CoreUtilities.FileUtilities.DeleteFile(Path + @"\klientlistaAnståndCloud.pg");
                        }
                    }
                }
                else
                {	 // Hämta från lokal mapp
                    if (System.IO.File.Exists(Path + @"\klientlistaAnstånd.pg"))
                    {
                        // A locked list is read only after the user has removed the lock.
                        // Declining leaves the date empty.
                        if (CoreUtilities.FileUtilities.IsLockedFile(Path + @"\klientlistaAnstånd.pg"))
                        {
                            if (CoreSharedResources.Dialogs.QuickMessage.Show("Klientlistan som är lagrad i din deklarationsmapp är låst av en annan användare eller så är dokumentet skrivskyddat.\nÄr ingen annan användare inne i dokumentet kan ni ta bort skrivskyddet\nVill ni ta bort skrivskyddet?", "Skrivskyddad fil", CoreSharedResources.Dialogs.QuickMessage.Type.YesNo, CoreSharedResources.Dialogs.QuickMessage.Image.Information) == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes)
                                CoreUtilities.FileUtilities.UnLockFile(Path + @"\klientlistaAnstånd.pg");
                        }
                        if (!CoreUtilities.FileUtilities.IsLockedFile(Path + @"\klientlistaAnstånd.pg"))
                        {
                            System.IO.StreamReader srKlientlista = new System.IO.StreamReader(CoreUtilities.FileUtilities.DecryptFile(Path + @"\klientlistaAnstånd.pg"));
                            System.IO.StreamWriter sw2 = new System.IO.StreamWriter(Path + @"\klientlistaTmp.xml", false);
                            string line = srKlientlista.ReadLine();
                            while (line != null)
                            {
                                sw2.WriteLine(line);
                                line = srKlientlista.ReadLine();
                            }
                            srKlientlista.Close();
                            sw2.Close();
                            klientListaAnstandTable.ReadXml(Path + @"\klientlistaTmp.xml");
                            CoreUtilities.FileUtilities.DeleteFile(Path + @"\klientlistaTmp.xml");
                        }
                    }
                }
            }

            // The first column is the client number and the fourth holds the date. The first match
            // wins, and no match gives "".
            for (int i = 0; i < klientListaAnstandTable.Rows.Count; i++)
            {
                DataRow clientData = klientListaAnstandTable.Rows[i];
                if (orgNr == clientData[0].ToString())
                {
                    return clientData[3].ToString();
                }
            }
            return retVal;
        }

        /// <summary>
        /// Zero gives an empty string instead of "0,000". Every other value is formatted with
        /// exactly three decimals.
        /// </summary>
        private string FormatValue(double value)
        {
            if (value == 0)
                return "";
            return CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(value), 3);
        }

        public void PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            CoreBotManager.CoreBotManager.SilentInstance.HandleKeyboardEvent(e);
            CoreBotManager.CoreBotManager.Instance.HandleKeyboardEvent(e);
        }

        //	 Databas

        public void GetDifference(bool showDiffDlg = false)
        {
            // The comparison runs only in database mode while connected. The sync button is shown
            // only when the local and database data differ.
            if (IsXSet(3000904) && dbConnected)
            {
                System.Data.DataRow basInfoRow = DataBase.GetBasInfo(GetXField(3000004));
                System.Data.DataRow winSkattAppRow = DataBase.GetAppData(GetXField(3000004), "winskatt");
                WinSkattMainClass.WinSkattMain.Instance.DifferenceBasuppgifter = WinSkattDialogs.BasUppgDifference.Open(basInfoRow, winSkattAppRow, showDiffDlg, false);
                if (WinSkattMainClass.WinSkattMain.Instance.DifferenceBasuppgifter)
                {
                    HideSyncButton(false);
                }
                else
                {
                    HideSyncButton(true);
                }
            }
        }

        private void HideSyncButton(bool hide)
        {
            if (hide)
            {
                BTNIMPORT.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                // The red template on the sync button marks differences, and it is applied only
                // while database mode is on.
                if (GetField(3000904) == 1)
                {
                    BTNIMPORT.Template = (System.Windows.Controls.ControlTemplate)WinSkattMainClass.WinSkattMain.Instance.MainWindow.FindResource("NormalRedGlassBtn");
                    BTNIMPORT.Visibility = System.Windows.Visibility.Visible;
                }
            }
        }

        private void SetupControls()
        {
            MainCanvas = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1") as System.Windows.Controls.Canvas;
            Rect = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("rectangle1") as System.Windows.Shapes.Rectangle;
            BasCanvas = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("BasCanvas") as System.Windows.Controls.Canvas;
            FysikerCanvas = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("FysikerCanvas") as System.Windows.Controls.Canvas;
            System.Windows.Controls.Grid BasGrid = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("BasGrid") as System.Windows.Controls.Grid;
            STACKPANELSATE = BasGrid.FindName("KollapsadStack") as System.Windows.Controls.StackPanel;
            TXTHANDINITIALER = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_1") as System.Windows.Controls.TextBox;
            TXTHANDINITIALER.Visibility = System.Windows.Visibility.Visible;
            CBOXHANDINITIALER = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_2") as System.Windows.Controls.ComboBox;
            CBOXHANDINITIALER.IsEditable = false;
            CBOXHANDINITIALER.Visibility = System.Windows.Visibility.Hidden;
            ORGNUMMER = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_4") as System.Windows.Controls.TextBox;
            TELBOST = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_11") as System.Windows.Controls.TextBox;
            TELARB = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_33") as System.Windows.Controls.TextBox;
            HUVUDBLANKETT = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_13") as System.Windows.Controls.TextBox;
            HUVUDBLANKETT.IsEnabled = false;
            RAKEN = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_14") as System.Windows.Controls.TextBox;
            SATE = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_16") as System.Windows.Controls.TextBox;
            KOMMUN = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_18") as System.Windows.Controls.TextBox;
            KOMMUNALSKATT = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_20") as System.Windows.Controls.TextBox;
            KYRKOAVGIFT = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_21") as System.Windows.Controls.TextBox;
            BEGRAVNINGSAVGIFT = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_22") as System.Windows.Controls.TextBox;
            TOTAL_SKATT = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_23") as System.Windows.Controls.TextBox;
            KOMMENTAR = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_500") as System.Windows.Controls.RichTextBox;
            BTNNYHAND = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_900") as System.Windows.Controls.Button;
            BTNNYHAND.Visibility = System.Windows.Visibility.Hidden;
            BTNIMPORT = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_901") as System.Windows.Controls.Button;
            BTNIMPORT.Visibility = System.Windows.Visibility.Hidden;
            labelSate = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("labelSate") as System.Windows.Controls.TextBlock;
            labelCivil = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("labelCivil") as System.Windows.Controls.TextBlock;
            ANSTANDSOKT = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("tbAnstandSokt") as System.Windows.Controls.TextBlock;
            ANSTAND1 = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_24") as System.Windows.Controls.TextBox;
            ANSTAND_INDIVIDUELLT = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_25") as System.Windows.Controls.TextBox;
            ANSTAND2 = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_26") as System.Windows.Controls.TextBox;
            ANSTAND_INDIVIDUELLT_CB = WinSkattMainClass.WinSkattMain.Instance.ActiveFormDialog.Canvas.FindName("P_FTGSBASUPPG_1_802") as System.Windows.Controls.CheckBox;
        }

        private void SetFocus(string fileldToFocus)
        {
            switch (fileldToFocus)
            {
                case "OrgNr":
                    ORGNUMMER.Focus();
                    break;

                case "Kommun":
                    KOMMUN.Focus();
                    break;

                case "BSkatt":
                    BEGRAVNINGSAVGIFT.Focus();
                    break;

                case "Raken":
                    RAKEN.Focus();
                    break;

                case "Comments":
                    KOMMENTAR.Focus();
                    break;

                default:
                    ORGNUMMER.Focus();
                    break;
            }
        }

        /// <summary>
        /// The dialog size and the canvas heights are set together, so the person layout and the
        /// company layout each fit their own height.
        /// </summary>
        private void ShowFysiker(bool show)
        {
            if (show)
            {
                FysikerCanvas.Visibility = System.Windows.Visibility.Visible;
                STACKPANELSATE.Visibility = System.Windows.Visibility.Collapsed;
                WinSkattMainClass.WinSkattMain.Instance.DialogWindow.Width = 830;
                WinSkattMainClass.WinSkattMain.Instance.DialogWindow.Height = 515;
                MainCanvas.Height = 490;
                Rect.Height = 490;
            }
            else
            {
                FysikerCanvas.Visibility = System.Windows.Visibility.Collapsed;
                STACKPANELSATE.Visibility = System.Windows.Visibility.Visible;
                WinSkattMainClass.WinSkattMain.Instance.DialogWindow.Width = 665;
                WinSkattMainClass.WinSkattMain.Instance.DialogWindow.Height = 545;
                MainCanvas.Height = 540;
                Rect.Height = 540;
                ANSTANDSOKT.Visibility = System.Windows.Visibility.Collapsed;
                // The company layout hides the plan-based deferral fields and moves the individual
                // deferral controls up into the free space.
                EnableControl(3000024, false);
                ANSTAND1.Visibility = System.Windows.Visibility.Collapsed;
                EnableControl(3000026, false);
                ANSTAND2.Visibility = System.Windows.Visibility.Collapsed;
                EnableControl(3000801, false);
                System.Windows.Controls.Canvas.SetTop(ANSTAND_INDIVIDUELLT, 228);
                System.Windows.Controls.Canvas.SetTop(ANSTAND_INDIVIDUELLT_CB, 230);
            }
        }

        public void Save()
        {
            if (dbConnected && !WinSkattMainClass.WinSkattMain.Instance.ClientLockedExternally)
            {
                DataBase.UnLockClient(GetXField(3000004));
            }
            CloseDialog(Canvas);
        }
        #endregion Control Event Handling

        #region Blankett Specific
        private void Initialize()
        {
            WinSkattMainClass.WinSkattMain.Instance.SetHintText(ORGNUMMER, @"XXXXXX-XXXX");
            if (GetXField(3000905) == "X")
            {
                KOMMUNALSKATT.IsEnabled = true;
                BEGRAVNINGSAVGIFT.IsEnabled = true;
                KYRKOAVGIFT.IsEnabled = true;
            }
            else
            {
                KOMMUNALSKATT.IsEnabled = false;
                BEGRAVNINGSAVGIFT.IsEnabled = false;
                KYRKOAVGIFT.IsEnabled = false;
            }
            FilterByOrgNr();
        }

        /// <summary>
        /// Exactly one of the three deferral options is left checked. Any value other than the two
        /// named ones means no deferral.
        /// </summary>
        private void SetAnstand(WinSkattInfo.WinSkattAppData.AnstandStatus anstand)
        {
            switch (anstand)
            {
                case WinSkattInfo.WinSkattAppData.AnstandStatus.ENLIGTPLAN:
                    SetField(3000800, false);
                    SetField(3000801, true);
                    SetField(3000802, false);
                    break;

                case WinSkattInfo.WinSkattAppData.AnstandStatus.INDIVIDUELLT:
                    SetField(3000800, false);
                    SetField(3000801, false);
                    SetField(3000802, true);
                    break;

                default:
                    SetField(3000800, 1);
                    SetField(3000801, 0);
                    SetField(3000802, 0);
                    break;
            }
        }

        private WinSkattInfo.WinSkattAppData.AnstandStatus GetAnstand()
        {
            // The three deferral boxes are treated as mutually exclusive. With neither of the
            // first two set, the result is INDIVIDUELLT.
            if (GetField(3000800) == 1)
                return WinSkattInfo.WinSkattAppData.AnstandStatus.INGET;
            else if (GetField(3000801) == 1)
                return WinSkattInfo.WinSkattAppData.AnstandStatus.ENLIGTPLAN;
            else
                return WinSkattInfo.WinSkattAppData.AnstandStatus.INDIVIDUELLT;
        }

        /// <summary>
        /// Hämta datastatus utifrån GUI
        /// </summary>
        private string GetStatus()
        {
            // When none of the first five boxes is checked, the result is "8", even if 3000808
            // itself is unchecked.
            if (GetField(3000803) == 1)
                return "32";
            else if (GetField(3000804) == 1)
                return "0";
            else if (GetField(3000805) == 1)
                return "1";
            else if (GetField(3000806) == 1)
                return "2";
            else if (GetField(3000807) == 1)
                return "4";
            else
                return "8";
        }
        /// <summary>
        /// Hämta BS status utifrån GUI
        /// </summary>
        private string GetStatusBS()
        {
            // This is checked in order, so the first checked box wins. 3000808 comes before
            // 3000907 (SRU), even though GetStatus ignores 3000907.
            if (GetField(3000808) == 1)
                return "DLD";
            else if (GetField(3000907) == 1)
                return "SRU";
            else if (GetField(3000803) == 1)
                return "NST";
            else if (GetField(3000804) == 1)
                return "IPG";
            else if (GetField(3000805) == 1)
                return "DND";
            else if (GetField(3000806) == 1)
                return "CSG";
            else if (GetField(3000807) == 1)
                return "SBC";
            else
                return "";
        }
        /// <summary>
        /// Sätt status i GUI
        /// </summary>
        private void SetStatus(string status)
        {
            // Exactly one status checkbox ends up checked. An unknown status code selects "32",
            // the same as that code.
            switch (status)
            {
                case "32":
                    SetField(3000803, true);
                    SetField(3000804, false);
                    SetField(3000805, false);
                    SetField(3000806, false);
                    SetField(3000807, false);
                    SetField(3000808, false);
                    break;
                case "0":
                    SetField(3000803, false);
                    SetField(3000804, true);
                    SetField(3000805, false);
                    SetField(3000806, false);
                    SetField(3000807, false);
                    SetField(3000808, false);
                    break;
                case "1":
                    SetField(3000803, false);
                    SetField(3000804, false);
                    SetField(3000805, true);
                    SetField(3000806, false);
                    SetField(3000807, false);
                    SetField(3000808, false);
                    break;

                case "2":
                    SetField(3000803, false);
                    SetField(3000804, false);
                    SetField(3000805, false);
                    SetField(3000806, true);
                    SetField(3000807, false);
                    SetField(3000808, false);
                    break;

                case "4":
                    SetField(3000803, false);
                    SetField(3000804, false);
                    SetField(3000805, false);
                    SetField(3000806, false);
                    SetField(3000807, true);
                    SetField(3000808, false);
                    break;

                case "8":
                    SetField(3000803, false);
                    SetField(3000804, false);
                    SetField(3000805, false);
                    SetField(3000806, false);
                    SetField(3000807, false);
                    SetField(3000808, true);
                    break;

                default:
                    SetField(3000803, true);
                    SetField(3000804, false);
                    SetField(3000805, false);
                    SetField(3000806, false);
                    SetField(3000807, false);
                    SetField(3000808, false);
                    break;
            }
        }

        public void GetHandlaggareFromDb(string initialer = "")
        {
            string uppdateraHanlaggareinitialer = "";
            string strHandlaggareNamn = GetXField(3000003);

            // Empty initials mean the handler is taken from the worksheet. An empty combobox
            // selection yields "", and both handler fields are then cleared.
            if (initialer == "")
            {
                // Hämta data utifrån wksheet
                WinSkattMainClass.WinSkattMain.Instance.SetHandlaggare(ref CBOXHANDINITIALER, ref uppdateraHanlaggareinitialer, initialer);
                if (uppdateraHanlaggareinitialer == "") // Tomt CB-index=-1
                {
                    SetField(3000002, "");
                    SetField(3000003, "");
                }
                else
                {
                    SetField(3000002, uppdateraHanlaggareinitialer);
                    if (uppdateraHanlaggareinitialer != "")
                    {
                        System.Data.DataRow tmpHandlaggare = DataBase.GetHandlaggare(uppdateraHanlaggareinitialer);
                        if (tmpHandlaggare != null)
                        {
                            SetField(3000003, tmpHandlaggare.ItemArray[1].ToString());
                        }
                    }
                }
            }
            else
            {
                // Hämta handläggardata från db
                System.Data.DataRow handlaggareData = DataBase.GetHandlaggare(initialer);
                // Initials that are not in the database open the new-handler dialog, prefilled
                // with the current name. Cancelling it keeps the typed initials but clears the
                // name and the selection.
                if (handlaggareData.ItemArray[0].ToString() == "" && initialer != "")
                {
                    // Handläggaren fanns inte i databasen, skapa en ny
                    CoreSharedResources.Dialogs.NyhandlaggareDlg newHandlaggareDlg = new CoreSharedResources.Dialogs.NyhandlaggareDlg(initialer, strHandlaggareNamn);
                    newHandlaggareDlg.ShowDialog();
                    // Användaren ville inte lägga till en ny handläggare. Rensa data
                    if (CoreSharedResources.Dialogs.NyhandlaggareDlg.Initialer == "")
                    {
                        SetField(3000001, "");
                        SetField(3000002, initialer);
                        SetField(3000003, "");
                        WinSkattMainClass.WinSkattMain.Instance.SetHandlaggare(ref CBOXHANDINITIALER, ref uppdateraHanlaggareinitialer, "");
                    }
                    else
                    {
                        initialer = CoreSharedResources.Dialogs.NyhandlaggareDlg.Initialer;
                        WinSkattMainClass.WinSkattMain.Instance.SetHandlaggare(ref CBOXHANDINITIALER, ref uppdateraHanlaggareinitialer, initialer);
                        SetField(3000003, CoreSharedResources.Dialogs.NyhandlaggareDlg.Namn);
                        SetField(3000002, initialer);

                        handlaggareTel = CoreSharedResources.Dialogs.NyhandlaggareDlg.Telefon;
                        handlaggareMail = CoreSharedResources.Dialogs.NyhandlaggareDlg.Epost;
                        bool update = false;
                        bool add = true;

                        // If the initials chosen in the dialog already exist, saving happens only
                        // when the user agrees to update. Declining still shows the new handler in
                        // the form.
                        if (handlaggareData.ItemArray[0].ToString() != "")
                        {
                            if (CoreSharedResources.Dialogs.QuickMessage.Show(@"Angivna initialer existerar redan i databasen. Vill du uppdatera uppgifterna?", "Handläggare existerar", CoreSharedResources.Dialogs.QuickMessage.Type.YesNo, CoreSharedResources.Dialogs.QuickMessage.Image.Question) == CoreSharedResources.Dialogs.QuickMessage.ReturnValue.Yes)
                            {
                                update = true;
                                add = true;
                            }
                            else
                            {
                                add = false;
                            }
                        }
                        if (add && CoreSharedResources.Dialogs.NyhandlaggareDlg.Initialer != "")
                        {
                            handlaggareData[0] = CoreSharedResources.Dialogs.NyhandlaggareDlg.Initialer;
                            handlaggareData[1] = CoreSharedResources.Dialogs.NyhandlaggareDlg.Namn;
                            handlaggareData[2] = CoreSharedResources.Dialogs.NyhandlaggareDlg.Telefon;
                            handlaggareData[3] = CoreSharedResources.Dialogs.NyhandlaggareDlg.Epost;

                            DataBase.AddOrUpdateHandlaggare(handlaggareData, update);
                        }
                        UpdateCtrls();
                        return;
                    }
                }
                else
                {
                    // For a known handler, the combobox is reset first, and then the initials and
                    // the name are taken from the database.
                    uppdateraHanlaggareinitialer = "";
                    WinSkattMainClass.WinSkattMain.Instance.SetHandlaggare(ref CBOXHANDINITIALER, ref uppdateraHanlaggareinitialer, "");
                    if (initialer != "")
                    {
                        uppdateraHanlaggareinitialer = initialer;
                    }
                    SetField(3000002, uppdateraHanlaggareinitialer);
                    System.Data.DataRow tmpHandlaggare = DataBase.GetHandlaggare(uppdateraHanlaggareinitialer);
                    if (tmpHandlaggare != null)
                    {
                        SetField(3000003, tmpHandlaggare.ItemArray[1]);
                    }
                }
            }
        }

        public bool GetCommunicateWithKlient()
        {
            System.Data.DataRow appRow = DataBase.GetAppData(GetXField(3000004), "winskatt");
            if (appRow == null)
            {
                return false;
            }

            // Only the text "0" means no communication. Any other stored value counts as true, and
            // a missing row counts as false.
            if (appRow["NoterasIWinKlient"].ToString() != null)
            {
                if (appRow["NoterasIWinKlient"].ToString() == "0")
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Some fields stay read-only whatever the flag says: the main form field, the total tax
        /// and the deferral application date. 3000904 is never touched, so the user can always
        /// switch modes.
        /// </summary>
        private void DisableAllFields(bool disable)
        {
            for (long i = 3000001; i <= 3000032; i++)
            {
                EnableControl(i, !disable);
            }
            for (long i = 3000802; i <= 3000808; i++)
            {
                EnableControl(i, !disable);
            }
            for (long i = 3000900; i <= 3000909; i++)
            {
                if (i != 3000904)
                {
                    EnableControl(i, !disable);
                }
            }
            EnableControl(3000800, !disable);
            // The plan-based deferral option can be enabled only for physical persons.
            if (WinSkattMainClass.WinSkattMain.Instance.GetIsFysiker(GetXField(3000004)))
            {
                EnableControl(3000801, !disable);
            }
            EnableControl(3000664, !disable);
            EnableControl(3000666, !disable);
            EnableControl(3000033, !disable);
            if (GetXField(3000905) == "X")
            {
                EnableControls(true, 3000020, 3000021, 3000022);
            }
            else
            {
                EnableControls(false, 3000020, 3000021, 3000022);
            }
            EnableControl(3000013, false); // Blankett
            EnableControl(3000017, !disable);
            EnableControl(3000023, false);
            EnableControl(3000026, false);
            EnableControl(3000500, !disable);
        }

        /// <summary>
        /// Set field values from the database connection (WinKlient Database)
        /// </summary>
        public void GetFTGInfoFromDataBase()
        {
            // The database is only read for a valid client number while connected. A missing row
            // or an empty number leaves the form unchanged.
            if (!CoreSharedResources.ApplicationRoot.BasInfo.IsOrgNoValid || !dbConnected)
            {
                return;
            }

            System.Data.DataRow basInfoRow = DataBase.GetBasInfo(GetXField(3000004));
            if (basInfoRow == null || basInfoRow["PersonalNo"].ToString() == "")
            {
                return;
            }

            if (basInfoRow.ItemArray[0].ToString() != "")
            {
                SetField(3000004, basInfoRow["PersonalNo"].ToString());
                SetField(3000005, basInfoRow["Name"].ToString());
                SetField(3000006, basInfoRow["ExtraText8"].ToString());
                SetField(3000007, basInfoRow["StreetAddress"].ToString());
                SetField(3000008, basInfoRow["ZipCode"].ToString());
                SetField(3000009, basInfoRow["City"].ToString());
                SetField(3000010, basInfoRow["Country"].ToString());
                SetField(3000011, basInfoRow["TelephoneNo"].ToString());
                SetField(3000033, basInfoRow["TelephoneNoArb"].ToString());
                SetField(3000012, basInfoRow["CustomNo"].ToString());
                SetField(3000664, (!basInfoRow["Civilstand"].ToString().Equals("") ? basInfoRow["Civilstand"].ToString() : ""));
                SetField(3000016, basInfoRow["Sate"].ToString());
            }

            SetField(3000026, basInfoRow["ExtraText9"]);

            System.Data.DataRow appRow = DataBase.GetAppData(GetXField(3000004), "winskatt");
            if (appRow == null)
            {
                return;
            }
            string tmpStripped = "";

            if (appRow.ItemArray[0].ToString() != "")
            {
                SetField(3000014, appRow["Rakenskapsar"].ToString());
                if (appRow["Handlaggare"].ToString() != "")
                {
                    GetHandlaggareFromDb(appRow["Handlaggare"].ToString());
                }

                SetField(3000905, appRow["EgenKommunalSkatt"].ToString() == "" ? "0" : appRow["EgenKommunalSkatt"]);
                SetField(3000908, appRow["MedlemISvenskaKyrkan"].ToString() == "" ? "0" : appRow["MedlemISvenskaKyrkan"]);

                SetField(3000017, appRow["LfkKod"].ToString());
                SetField(3000018, appRow["Forsamling"].ToString());
                SetField(3000019, appRow["Kommun"].ToString());

                // Empty tax columns are read as "0". The parsed rates also become the current
                // values used when saving.
                SetField(3000020, appRow["KommunSkatt"].ToString() == "" ? "0" : appRow["KommunSkatt"]);
                SetField(3000021, appRow["BegravSkatt"].ToString() == "" ? "0" : appRow["BegravSkatt"]);
                SetField(3000022, appRow["ForsamlSkatt"].ToString() == "" ? "0" : appRow["ForsamlSkatt"]);
                SetField(3000023, GetField(3000020) + GetField(3000021) + GetField(3000022));

                double tmpSkatt = 0;
                double.TryParse(GetXField(3000020), out tmpSkatt);
                ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).KommunSkatt = tmpSkatt;
                tmpSkatt = 0;
                double.TryParse(GetXField(3000021), out tmpSkatt);
                ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).BegravningsSkatt = tmpSkatt;
                tmpSkatt = 0;
                double.TryParse(GetXField(3000022), out tmpSkatt);
                ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).ForsamlingsSkatt = tmpSkatt;
                KommmunSkatt = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).KommunSkatt;
                BegravningsSkatt = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).BegravningsSkatt;
                Kyrkoavgift = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).ForsamlingsSkatt;
                tmpStripped = appRow["Comments"].ToString().Replace("\r", "").Replace("\n", "");
                string comments = appRow["Comments"].ToString();
                // A comment made only of line breaks counts as empty and does not overwrite the
                // comment field.
                if (tmpStripped != "")
                {
                    if (comments.Length > 252)
                    {
                        comments = comments.Substring(0, 252);
                    }
                    SetField(3000500, CoreMain.MainCore.GetFormattedRichTextBoxFromKlient(comments));
                }
                switch (appRow["Anstand"].ToString())
                {
                    case "0": // Inget
                        SetAnstand(WinSkattInfo.WinSkattAppData.AnstandStatus.INGET);
                        break;

                    case "1": // Enligt plan
                        SetAnstand(WinSkattInfo.WinSkattAppData.AnstandStatus.ENLIGTPLAN);
                        break;

                    case "2": // Individuellt
                        SetAnstand(WinSkattInfo.WinSkattAppData.AnstandStatus.INDIVIDUELLT);
                        break;
                }
                switch (appRow["Status"].ToString())
                {
                    case "32":
                        SetStatus("32");
                        break;

                    case "0":
                        SetStatus("0");
                        break;

                    case "1":
                        SetStatus("1");
                        break;

                    case "2":
                        SetStatus("2");
                        break;

                    case "4":
                        SetStatus("4");
                        break;

                    case "8":
                        SetStatus("8");
                        break;
                }
                SetField(3000024, appRow["AnstandsDatumEnligtPlan"]);
                SetField(3000025, appRow["AnstandsDatumIndividuellt"]);
                SetField(3000906, appRow["LamnasViaSRU"].ToString() == @"1" ? 1 : 0);
                SetField(3000907, appRow["SRULamnad"].ToString() == @"1" ? 1 : 0);
                SetField(3000909, appRow["Deklarationsombud"].ToString() == @"1" ? 1 : 0);

                SetField(3000027, appRow["DatumSRULamnad"]);
                SetField(3000028, appRow["DatumPaborjad"]);
                SetField(3000029, appRow["DatumFardig"]);
                SetField(3000030, appRow["DatumHosKlient"]);
                SetField(3000031, appRow["DatumUnderskriven"]);
                SetField(3000032, appRow["DatumLamnadTillSKM"]);
                SetTaxValues();
            }
        }

        /// <summary>
        /// Set values to the database connection (WinKlient Database)
        /// </summary>
        public void SetFTGInfoToDataBase()
        {
            if (!CoreSharedResources.ApplicationRoot.BasInfo.IsOrgNoValid || !dbConnected)
            {
                return;
            }

            WinSkattMainClass.WinSkattMain.Instance.ClientLockedExternally = false;
            System.Data.DataRow BasInfoRow = DataBase.GetBasInfo(GetXField(3000004));
            // Nothing is written without a client number or a matching database row. If SetBasInfo
            // fails, the application data is not written either.
            if (BasInfoRow == null || GetXField(3000004) == "")
            {
                return;
            }

            BasInfoRow["PersonalNo"] = GetXField(3000004);
            BasInfoRow["Name"] = GetXField(3000005);
            BasInfoRow["ExtraText8"] = GetXField(3000006);
            BasInfoRow["StreetAddress"] = GetXField(3000007);

            BasInfoRow["ZipCode"] = GetXField(3000008);
            BasInfoRow["City"] = GetXField(3000009);
            BasInfoRow["Country"] = GetXField(3000010);
            BasInfoRow["TelephoneNo"] = GetXField(3000011);
            BasInfoRow["TelephoneNoArb"] = GetXField(3000033);
            BasInfoRow["CustomNo"] = GetXField(3000012);
            // The year field is stored in the Civilstand column. GetFTGInfoFromDataBase reads it
            // back into the same field.
            BasInfoRow["Civilstand"] = GetXField(3000664) != "" ? int.Parse(GetXField(3000664)) : 0;
            BasInfoRow["Sate"] = GetXField(3000016);

            BasInfoRow["ExtraText2"] = GetXField(3000034);

            // These columns are written back as strings so that they are not left null when the
            // row is saved. ExtraText14 and ExtraText15 turn "0" into an empty value.
            BasInfoRow["ExtraText1"] = BasInfoRow["ExtraText1"].ToString();
            BasInfoRow["ExtraText6"] = BasInfoRow["ExtraText6"].ToString();
            BasInfoRow["ExtraText7"] = BasInfoRow["ExtraText7"].ToString();
            BasInfoRow["ExtraText9"] = BasInfoRow["ExtraText9"].ToString();
            BasInfoRow["ExtraText10"] = BasInfoRow["ExtraText10"].ToString();
            BasInfoRow["ExtraText11"] = BasInfoRow["ExtraText11"].ToString();
            BasInfoRow["ExtraText12"] = BasInfoRow["ExtraText12"].ToString();
            BasInfoRow["ExtraText14"] = BasInfoRow["ExtraText14"].ToString() == "0" ? "" : BasInfoRow["ExtraText14"].ToString();
            BasInfoRow["ExtraText15"] = BasInfoRow["ExtraText15"].ToString() == "0" ? "" : BasInfoRow["ExtraText15"].ToString();

            BasInfoRow["Comments"] = BasInfoRow["Comments"].ToString();
            BasInfoRow["beskrivningavverksamhet"] = BasInfoRow["beskrivningavverksamhet"].ToString();
            BasInfoRow["branch"] = BasInfoRow["branch"].ToString();
            BasInfoRow["speciellalagar"] = BasInfoRow["speciellalagar"].ToString();
            BasInfoRow["ovrigviktiginfo"] = BasInfoRow["ovrigviktiginfo"].ToString();
            BasInfoRow["foretagetsregdatum"] = BasInfoRow["foretagetsregdatum"].ToString();
            BasInfoRow["uppdragsavtalunderskrivet"] = BasInfoRow["uppdragsavtalunderskrivet"].ToString();
            BasInfoRow["evreviderat"] = BasInfoRow["evreviderat"].ToString();
            BasInfoRow["infoomverksamhetenkommentar"] = BasInfoRow["infoomverksamhetenkommentar"].ToString();
            if (!DataBase.SetBasInfo(BasInfoRow))
            {
                return;
            }

            System.Data.DataRow appRow = DataBase.GetAppData(GetXField(3000004), "winskatt");

            appRow["PersonalNo"] = GetXField(3000004);

            appRow["Rakenskapsar"] = GetXField(3000014);
            appRow["ProgramName"] = "winskatt";
            appRow["Handlaggare"] = GetXField(3000002);// Handlaggare initialer;

            // The handler row is saved only when initials are set, and it is updated rather than
            // added when it already exists in the database.
            System.Data.DataRow handlaggareInfo = DataBase.GetHandlaggare(GetXField(3000002));
            bool update = false;
            if (handlaggareInfo.ItemArray[0].ToString() != "")
            {
                update = true;
            }
            handlaggareInfo[0] = GetXField(3000002);
            handlaggareInfo[1] = GetXField(3000003);
            handlaggareInfo[2] = handlaggareTel;
            handlaggareInfo[3] = handlaggareMail;
            if (handlaggareInfo[0].ToString() != "")
            {
                DataBase.AddOrUpdateHandlaggare(handlaggareInfo, update);
            }

            if (WinSkattMainClass.WinSkattMain.Instance.AppData.NotWK)
            {
                appRow["NoterasIWinKlient"] = "1";
            }
            else
            {
                appRow["NoterasIWinKlient"] = "0";
            }
            appRow["FilNamn"] = WinSkattMainClass.WinSkattMain.Instance.FileName;
            appRow["MedlemISvenskaKyrkan"] = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).MedlemISvenskaKyrkan;
            appRow["EgenKommunalSkatt"] = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).UseEgenKommunalSkatt;
            appRow["LfkKod"] = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).LkfKod;
            appRow["Forsamling"] = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).Forsamling;
            appRow["Kommun"] = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).Kommun;
            appRow["KommunSkatt"] = KommmunSkatt;
            appRow["BegravSkatt"] = BegravningsSkatt;
            appRow["ForsamlSkatt"] = Kyrkoavgift;
            appRow["Anstand"] = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).StatusAnstand;
            appRow["AnstandsDatumEnligtPlan"] = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandEnligtPlan;
            appRow["AnstandsDatumIndividuellt"] = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandIndividuellt;
            appRow["LamnasViaSRU"] = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).LamnasViaSRU;
            appRow["SRULamnad"] = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).SRULamnad;
            appRow["Deklarationsombud"] = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).Deklarationsombud;

            appRow["DatumSRULamnad"] = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumSRULamnad;
            appRow["Status"] = GetStatus();
            appRow["DatumPaborjad"] = GetXField(3000028);
            appRow["DatumFardig"] = GetXField(3000029);
            appRow["DatumHosKlient"] = GetXField(3000030);
            appRow["DatumUnderskriven"] = GetXField(3000031);
            appRow["DatumLamnadTillSKM"] = GetXField(3000032);
            appRow["MainForm"] = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetMainFormString();
            appRow["Comments"] = CoreMain.MainCore.FormatRichTextBoxForKlient(GetXField(3000500), null);

            DataBase.SetAppData(appRow);
        }

        /// <summary>
        /// Hämta och visa relevant information
        /// </summary>
        private void FilterByOrgNr()
        {
            long MainForm = GetMainForm();
            // This check only runs when the main form is INK1 and the number is not treated as a
            // physical person. Together, the two year conditions accept any non-zero year below
            // 2017. For example, both 2010 and 2015 set harUppgifterOmBeskattningsar, and then no
            // warning appears for these numbers.
            if (!WinSkattMainClass.WinSkattMain.Instance.GetIsFysiker(GetXField(3000004)) && GetXField(3000004) != "" && GetXField(3000013) == "INK1" && GetXField(3000013) != "")
            {
                double kommande = CoreCommonTypes.FormatString.StringToDouble(GetXField(3000664, 1));
                double antaget = Double.Parse("2017");
                bool harUppgifterOmBeskattningsar = false;
                string orgnr = GetXField(3000004);
                if ((kommande != 0 && kommande > antaget - 4 && kommande < antaget)
                    || (kommande != 0 && kommande <= antaget - 4 && kommande < antaget))
                    harUppgifterOmBeskattningsar = true;
                if (!harUppgifterOmBeskattningsar)
                {
                    // A warning here returns early, so the form-type switch below is skipped for
                    // this number.
                    if (!orgnr.StartsWith("302") && !orgnr.StartsWith("102"))
                    {
                        CoreSharedResources.Dialogs.QuickMessage.Show("Du har INK1 som huvudblankett men angivit ett annat person-/organisationsnummer!", CoreSharedResources.Dialogs.QuickMessage.Image.Question);
                        return;
                    }
                }
            }

            // The declaration type of the number and the main form number both decide the layout.
            // Main forms 135/182 give INK2, 190/214 give INK3 and 140/217 give INK4. All of these
            // hide the person section.
            if ((WinSkattMainClass.WinSkattMain.GetTypeOfDeclaration(GetXField(3000004)) != WinSkattMainClass.WinSkattMain.DeclarationType.P1 &&
                WinSkattMainClass.WinSkattMain.GetTypeOfDeclaration(GetXField(3000004)) != WinSkattMainClass.WinSkattMain.DeclarationType.None) ||
                MainForm == 135 || MainForm == 182 || MainForm == 190 || MainForm == 214 || MainForm == 140 || MainForm == 217)
            {
                ShowFysiker(false);
                if (WinSkattMainClass.WinSkattMain.GetTypeOfDeclaration(GetXField(3000004)) == WinSkattMainClass.WinSkattMain.DeclarationType.P2
                    || MainForm == 135 || MainForm == 182)
                {
                    SetField(3000013, "INK2");
                }
                if (WinSkattMainClass.WinSkattMain.GetTypeOfDeclaration(GetXField(3000004)) == WinSkattMainClass.WinSkattMain.DeclarationType.P3
                    || MainForm == 190 || MainForm == 214)
                {
                    SetField(3000013, "INK3");
                }
                if (WinSkattMainClass.WinSkattMain.GetTypeOfDeclaration(GetXField(3000004)) == WinSkattMainClass.WinSkattMain.DeclarationType.P4
                    || MainForm == 140 || MainForm == 217)
                {
                    SetField(3000013, "INK4");
                }
            }
            else if (WinSkattMainClass.WinSkattMain.GetTypeOfDeclaration(GetXField(3000004)) == WinSkattMainClass.WinSkattMain.DeclarationType.P1 || MainForm == 102)
            {
                ShowFysiker(true);
                SetField(3000013, "INK1");
            }
            else
            {
                ShowFysiker(true);
            }
        }

        /// <summary>
        /// The main form field is cleared only when no main form has been chosen.
        /// </summary>
        private void ResetFilter()
        {
            ShowFysiker(true);
            if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetMainForm() == 0)
            {
                SetField(3000013, "");
            }
        }

        public override void GetBasuppgifter()
        {
            SetField(3000004, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);
            SetField(3000005, WinSkattMainClass.WinSkattMain.Instance.BasInfo.Name);
            SetField(3000006, WinSkattMainClass.WinSkattMain.Instance.BasInfo.COadress);
            SetField(3000007, WinSkattMainClass.WinSkattMain.Instance.BasInfo.StreetAdress);
            SetField(3000008, WinSkattMainClass.WinSkattMain.Instance.BasInfo.ZipCode);
            SetField(3000009, WinSkattMainClass.WinSkattMain.Instance.BasInfo.City);
            SetField(3000010, WinSkattMainClass.WinSkattMain.Instance.BasInfo.Country);
            SetField(3000011, WinSkattMainClass.WinSkattMain.Instance.BasInfo.TelephoneNo);
            SetField(3000033, WinSkattMainClass.WinSkattMain.Instance.BasInfo.TelephoneNoArb);
            SetField(3000012, WinSkattMainClass.WinSkattMain.Instance.BasInfo.CustomNo);
            SetField(3000014, WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr);
            SetField(3000015, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).ClientAPIKey);
            // When form 900 exists, its checkbox 900000031 decides whether the year of death is
            // 2017. Unchecking it clears a stored 2017, but any other year is kept.
            if (FormExist(900, 1))
            {
                if (WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetField(900000031, 1) == 1)
                    WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr = Double.Parse("2017");
                else if (WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr == Double.Parse("2017"))
                    WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr = 0;
            }
            SetField(3000664, (WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr != 0 ? WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr.ToString() : ""));
            SetField(3000016, WinSkattMainClass.WinSkattMain.Instance.BasInfo.Sate);
            SetField(3000034, WinSkattMainClass.WinSkattMain.Instance.BasInfo.Signatory);
            string tmp = WinSkattMainClass.WinSkattMain.Instance.BasInfo.Comments;
            // The text is cut to 252 characters, the same limit the comment box enforces while
            // typing.
            if(tmp.Length > 252)
            {
                tmp = tmp.Substring(0, 252);
            }
            SetField(3000500, CoreMain.MainCore.GetFormattedRichTextBoxFromKlient(tmp));
            SetField(3000908, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).MedlemISvenskaKyrkan);
            SetField(3000905, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).UseEgenKommunalSkatt);
            SetField(3000904, WinSkattMainClass.WinSkattMain.Instance.AppData.NotWK ? "1" : "0");
            if (((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).LkfKod.Length != 0)
                SetField(3000017, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).LkfKod);
            if (((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).Forsamling.Length != 0)
                SetField(3000018, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).Forsamling);
            if (((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).Kommun.Length != 0)
                SetField(3000019, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).Kommun);
            if (IsXSet(3000905))
            {
                KommmunSkatt = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).KommunSkatt;
                Kyrkoavgift = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).ForsamlingsSkatt;
                BegravningsSkatt = ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).BegravningsSkatt;
            }
            else
            {
                string LKF = GetXField(3000019);
                string KMN = GetXField(3000017);
                string FSG = GetXField(3000018);
                // Each search flag is set only for a code that is present, so the lookup uses just
                // the known keys.
                WinSkattDialogs.KommunSkatt.SearchDataTable(LKF, FSG, KMN, KMN.Length != 0, LKF.Length != 0, FSG.Length != 0);
                double tax = CoreCommonTypes.FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.Skattesats);
                double kyrkoavgift = CoreCommonTypes.FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.KyrkoAvgift);
                double begravning = CoreCommonTypes.FormatString.StringToDouble(WinSkattDialogs.KommunSkatt.Begravningsavgift);
                KommmunSkatt = CoreCommonTypes.FormatString.StringToDouble(FormatValue(tax - kyrkoavgift - begravning));
                Kyrkoavgift = CoreCommonTypes.FormatString.StringToDouble(FormatValue(kyrkoavgift));
                BegravningsSkatt = CoreCommonTypes.FormatString.StringToDouble(FormatValue(begravning));
            }
            // Database initials are used only when the client is in database mode and the database
            // type exists. Otherwise the local initials field is used.
            if (WinSkattMainClass.WinSkattMain.Instance.AppData.NotWK && isBLKlientBeskInstalled)
            {
                SetField(3000002, WinSkattMainClass.WinSkattMain.Instance.AppData.Handlaggare);
            }
            SetField(3000001, WinSkattMainClass.WinSkattMain.Instance.AppData.Handlaggare);

            SetField(3000003, WinSkattMainClass.WinSkattMain.Instance.AppData.HandlaggareNamn);
            SetField(3000664, (int)WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr != 0 ? WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr.ToString() : "");
            if (KOMMUNALSKATT != null)
            {
                KOMMUNALSKATT.Text = CoreCommonTypes.FormatString.DoubleToString(KommmunSkatt);
                KYRKOAVGIFT.Text = CoreCommonTypes.FormatString.DoubleToString(Kyrkoavgift);
                BEGRAVNINGSAVGIFT.Text = CoreCommonTypes.FormatString.DoubleToString(BegravningsSkatt);
            }
            SetTaxValues();
            SetAnstand(((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).StatusAnstand);
            SetStatus(WinSkattMainClass.WinSkattMain.Instance.AppData.Status);
            SetField(3000906, (((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).LamnasViaSRU ? 1 : 0));
            SetField(3000907, (((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).SRULamnad ? 1 : 0));
            SetField(3000909, (((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).Deklarationsombud ? 1 : 0));

            string year = "";
            string month = "";
            string day = "";
            SetField(3000024, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandEnligtPlan);
            // Dates are stored as eight digits, "YYYYMMDD", and shown with hyphens. For example,
            // "20170315" is shown as "2017-03-15". Any other length is shown unchanged.
            if (((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandEnligtPlan.Length == 8)
            {
                CoreCommonTypes.Date.SplitDates(((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandEnligtPlan, ref year, ref month, ref day);
                SetField(3000024, year + "-" + month + "-" + day);
            }
            SetField(3000025, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandIndividuellt);
            if (((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandIndividuellt.Length == 8)
            {
                CoreCommonTypes.Date.SplitDates(((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandIndividuellt, ref year, ref month, ref day);
                SetField(3000025, year + "-" + month + "-" + day);
            }
            SetField(3000026, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandSokt);
            if (((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandSokt.Length == 8)
            {
                CoreCommonTypes.Date.SplitDates(((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandSokt, ref year, ref month, ref day);
                SetField(3000026, year + "-" + month + "-" + day);
            }
            SetField(3000027, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumSRULamnad);
            if (((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumSRULamnad.Length == 8)
            {
                CoreCommonTypes.Date.SplitDates(((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumSRULamnad, ref year, ref month, ref day);
                SetField(3000027, year + "-" + month + "-" + day);
            }
            SetField(3000028, WinSkattMainClass.WinSkattMain.Instance.AppData.DatumPoborjad);
            if (WinSkattMainClass.WinSkattMain.Instance.AppData.DatumPoborjad.Length == 8)
            {
                CoreCommonTypes.Date.SplitDates(WinSkattMainClass.WinSkattMain.Instance.AppData.DatumPoborjad, ref year, ref month, ref day);
                SetField(3000028, year + "-" + month + "-" + day);
            }
            SetField(3000029, WinSkattMainClass.WinSkattMain.Instance.AppData.DatumFardig);
            if (WinSkattMainClass.WinSkattMain.Instance.AppData.DatumFardig.Length == 8)
            {
                CoreCommonTypes.Date.SplitDates(WinSkattMainClass.WinSkattMain.Instance.AppData.DatumFardig, ref year, ref month, ref day);
                SetField(3000029, year + "-" + month + "-" + day);
            }
            SetField(3000030, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumHosKlient);
            if (((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumHosKlient.Length == 8)
            {
                CoreCommonTypes.Date.SplitDates(((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumHosKlient, ref year, ref month, ref day);
                SetField(3000030, year + "-" + month + "-" + day);
            }
            SetField(3000031, ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumUnderskriven);
            if (((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumUnderskriven.Length == 8)
            {
                CoreCommonTypes.Date.SplitDates(((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumUnderskriven, ref year, ref month, ref day);
                SetField(3000031, year + "-" + month + "-" + day);
            }
            SetField(3000032, WinSkattMainClass.WinSkattMain.Instance.AppData.DatumTillSKM);
            if (WinSkattMainClass.WinSkattMain.Instance.AppData.DatumTillSKM.Length == 8)
            {
                CoreCommonTypes.Date.SplitDates(WinSkattMainClass.WinSkattMain.Instance.AppData.DatumTillSKM, ref year, ref month, ref day);
                SetField(3000032, year + "-" + month + "-" + day);
            }
        }

        private void ExportPersonuppgifter()
        {
            try
            {
                string fileName = "";
                System.Windows.Forms.SaveFileDialog sfdExport = new System.Windows.Forms.SaveFileDialog();
                ModifyRegistry exportReg = new ModifyRegistry();
                exportReg.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
                exportReg.SubKey = @"Software\BL\BL Skatt\BL Skatt besk 2017\mappar\data";
                string folder = exportReg.Read("data");
                sfdExport.InitialDirectory = folder;
                sfdExport.Filter = "(*.csv)|*.csv";
                sfdExport.DefaultExt = "csv";
                sfdExport.FilterIndex = 1;
                sfdExport.FileName = WinSkattMainClass.WinSkattMain.Instance.BasInfo.Name + " " + WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo + " personuppgifter";
                sfdExport.RestoreDirectory = true;
                System.Windows.Forms.DialogResult dlgResult = sfdExport.ShowDialog();

                // Any result other than OK leaves fileName empty, so nothing is written.
                if (dlgResult == System.Windows.Forms.DialogResult.OK)
                {
                    fileName = sfdExport.FileName;
                }
                else if (dlgResult == System.Windows.Forms.DialogResult.Cancel)
                {
                    return;
                }
                if (fileName != "")
                {
                    System.Windows.Input.Mouse.SetCursor(System.Windows.Input.Cursors.Wait);
                    // The file is written with ISO-8859-15 and semicolons. The seat and signatory
                    // columns are added only for numbers that are not physical persons.
                    System.IO.StreamWriter wrt = new System.IO.StreamWriter(fileName, false, System.Text.Encoding.GetEncoding("ISO-8859-15"));
                    wrt.Write("Person/orgnummer;Namn;C/o;Postadress;Postnr;Postort;Land;Tfn (bost);Tfn (arb);Kundnummer;LKF-kod;");
                    if (!WinSkattMainClass.WinSkattMain.Instance.GetIsFysiker(GetXField(3000004)))
                    {
                        wrt.Write("Säte;Behörig firmatecknare");
                    }
                    wrt.Write(System.Environment.NewLine);
                    wrt.Write(GetXField(3000004) + ";");
                    wrt.Write(GetXField(3000005) + ";");
                    wrt.Write(GetXField(3000006) + ";");
                    wrt.Write(GetXField(3000007) + ";");
                    wrt.Write(GetXField(3000008) + ";");
                    wrt.Write(GetXField(3000009) + ";");
                    wrt.Write(GetXField(3000010) + ";");
                    wrt.Write(GetXField(3000011) + ";");
                    wrt.Write(GetXField(3000033) + ";");
                    wrt.Write(GetXField(3000012) + ";");
                    wrt.Write(GetXField(3000017) + ";");
                    if (!WinSkattMainClass.WinSkattMain.Instance.GetIsFysiker(GetXField(3000004)))
                    {
                        wrt.Write(GetXField(3000016) + ";");
                        wrt.Write(GetXField(3000034));
                    }
                    wrt.Close();
                    CoreSharedResources.Dialogs.QuickMessage.Show("Export av personuppgifter klar!", "Export klar", CoreSharedResources.Dialogs.QuickMessage.Type.Ok);
                }
            }
            catch
            {
                CoreSharedResources.Dialogs.QuickMessage.Show("Fel vid export av personuppgifter!", "Fel", CoreSharedResources.Dialogs.QuickMessage.Type.Ok);
            }
        }

        private void SetBasuppgifter()
        {
            // The field values are copied to the shared client state before any database write,
            // because SetFTGInfoToDataBase reads many values from there.
            WinSkattMainClass.WinSkattMain.Instance.AppData.NotWK = IsXSet(3000904) ? true : false;

            if (GetXField(3000004) == "XXXXXX-XXXX")
            {
                WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo = "";
            }
            else
            {
                WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo = GetXField(3000004);
            }
            WinSkattMainClass.WinSkattMain.Instance.BasInfo.Name = GetXField(3000005);
            WinSkattMainClass.WinSkattMain.Instance.BasInfo.COadress = GetXField(3000006);
            WinSkattMainClass.WinSkattMain.Instance.BasInfo.StreetAdress = GetXField(3000007);
            WinSkattMainClass.WinSkattMain.Instance.BasInfo.ZipCode = GetXField(3000008);
            WinSkattMainClass.WinSkattMain.Instance.BasInfo.City = GetXField(3000009);
            WinSkattMainClass.WinSkattMain.Instance.BasInfo.Country = GetXField(3000010);
            WinSkattMainClass.WinSkattMain.Instance.BasInfo.TelephoneNo = GetXField(3000011);
            WinSkattMainClass.WinSkattMain.Instance.BasInfo.TelephoneNoArb = GetXField(3000033);
            WinSkattMainClass.WinSkattMain.Instance.BasInfo.CustomNo = GetXField(3000012);
            WinSkattMainClass.WinSkattMain.Instance.BasInfo.Sate = GetXField(3000016);
            WinSkattMainClass.WinSkattMain.Instance.BasInfo.Signatory = GetXField(3000034);
            WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr = GetXField(3000014);
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).ClientAPIKey = GetXField(3000015);
            // The year is parsed as an integer. Empty text gives 0, which means no year.
            WinSkattMainClass.WinSkattMain.Instance.BasInfo.DodsAr = (GetXField(3000664) != "" ? int.Parse(GetXField(3000664)) : 0);
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).MedlemISvenskaKyrkan = GetXField(3000908) == "X" ? true : false;
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).UseEgenKommunalSkatt = GetXField(3000905) == "X" ? true : false;
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).LkfKod = GetXField(3000017);
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).Forsamling = GetXField(3000018);
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).Kommun = GetXField(3000019);
            // The tax values are taken from the text boxes, after converting dots to commas and
            // padding to three decimals.
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).KommunSkatt = Double.Parse(CoreCommonTypes.FormatString.SetNoOfDecimals(KOMMUNALSKATT.Text.Replace('.', ','), 3));
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).ForsamlingsSkatt = Double.Parse(CoreCommonTypes.FormatString.SetNoOfDecimals(KYRKOAVGIFT.Text.Replace('.', ','), 3));
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).BegravningsSkatt = Double.Parse(CoreCommonTypes.FormatString.SetNoOfDecimals(BEGRAVNINGSAVGIFT.Text.Replace('.', ','), 3));
            if (WinSkattMainClass.WinSkattMain.Instance.AppData.NotWK && isBLKlientBeskInstalled)
            {
                WinSkattMainClass.WinSkattMain.Instance.AppData.Handlaggare = GetXField(3000002);
            }
            else
            {
                WinSkattMainClass.WinSkattMain.Instance.AppData.Handlaggare = GetXField(3000001);
            }
            WinSkattMainClass.WinSkattMain.Instance.AppData.HandlaggareNamn = GetXField(3000003);
            WinSkattMainClass.WinSkattMain.Instance.AppData.FilNamn = WinSkattMainClass.WinSkattMain.Instance.FileName;
            WinSkattMainClass.WinSkattMain.Instance.BasInfo.Comments = GetXField(3000500);
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).StatusAnstand = GetAnstand();
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).LamnasViaSRU = GetField(3000906) == 1 ? true : false;
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).SRULamnad = GetField(3000907) == 1 ? true : false;
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).Deklarationsombud = GetField(3000909) == 1 ? true : false;
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandEnligtPlan = GetXField(3000024);
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandIndividuellt = GetXField(3000025);
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandSokt = GetXField(3000026);
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumSRULamnad = GetXField(3000027);
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumAnstandSokt = GetXField(3000026);
            WinSkattMainClass.WinSkattMain.Instance.AppData.Status = GetStatus();
            WinSkattMainClass.WinSkattMain.Instance.AppData.DatumPoborjad = GetXField(3000028);
            WinSkattMainClass.WinSkattMain.Instance.AppData.DatumFardig = GetXField(3000029);
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumHosKlient = GetXField(3000030);
            ((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).DatumUnderskriven = GetXField(3000031);
            WinSkattMainClass.WinSkattMain.Instance.AppData.DatumTillSKM = GetXField(3000032);
            WinSkattMainClass.WinSkattMain.GetTypeOfDeclaration(GetXField(3000004));
            // Client data is written to the shared database only for clients handled there
            // (NotWK). The lock is released in either case, so other users can open the client.
            if (dbConnected && !WinSkattMainClass.WinSkattMain.Instance.ClientLockedExternally)
            {
                if (WinSkattMainClass.WinSkattMain.Instance.AppData.NotWK)
                {
                    SetFTGInfoToDataBase();
                }
                DataBase.UnLockClient(GetXField(3000004));
                WinSkattMainClass.WinSkattMain.Instance.DifferenceBasuppgifter = false;
            }
            // The status is sent to the reporting service only when an API key exists, the client
            // is not locked elsewhere, and the status differs from InitialStatus, which was
            // captured at the end of PreProcessForm. Clearing every status gives "", which sends
            // nothing.
            string antagenStatus = GetStatusBS();
            if (((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).ClientAPIKey != "" && !WinSkattMainClass.WinSkattMain.Instance.ClientLockedExternally && antagenStatus != InitialStatus)
            {
                WebServices webServicesManager = new WebServices();
                string tmpDatum = "";
                if (antagenStatus != "")
                {
                    // "2017-12-31" is the fallback when no fiscal year is entered. Otherwise the
                    // end date after the hyphen is used. For example, "20170101-20171231" yields
                    // "20171231", which is then hyphenated.
                    tmpDatum = "2017-12-31";
                    if (WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Length != 0)
                    {
                        tmpDatum = CoreCommonTypes.Date.DateWithHyphen(WinSkattMainClass.WinSkattMain.Instance.AppData.RakenAr.Split('-')[1]);
                    }
                    webServicesManager.UpdateStatusByraStod(((WinSkattInfo.WinSkattAppData)WinSkattMainClass.WinSkattMain.Instance.AppData).ClientAPIKey, "UPPI", tmpDatum, antagenStatus);
                }
            }

            #region Uppdatera sammanställningssidor vid ändringar i grundinformationsformen
            // After any edit, every form in series 1 is recalculated so that summary pages show
            // the new details.
            if (IsValueUpdated)
            {
                for (int i = 0; i < WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist.Count; i++)
                {
                    CoreFormModel.Form tmpForm = WinSkattMainClass.WinSkattMain.Instance.FormModel.Formlist[i] as CoreFormModel.Form;
                    if (tmpForm.SerieNo == 1)
                    {
                        WinSkattFormWorksheet tmpOtherForms = (WinSkattFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.CreateTemplateForm(tmpForm.GetFirstPageNo(), tmpForm.MultNo); // Förutsäter att formen finns
                        tmpOtherForms.FarPreProcessForm();
                        tmpOtherForms.FarSumAll();
                    }
                }
            }

            // The visible form is refreshed according to its kind. Without an active form, form 1
            // is shown instead.
            if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm != null && IsValueUpdated)
            {
                WinSkattMainClass.WinSkattMain.Instance.IsDirty = true;
                WinSkattMainClass.WinSkattMain.Instance.StatusInitialized(null, null);
                if (CoreInfo.ApplicationInfo.FormInfo.GetSerie(WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo) == 1)
                {
                    ((WinSkattFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.ActiveForm).UpdateCtrls();
                }
                else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == 1)
                {
                    if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.PageNo == 1000)
                    {
                        GeneralFormsInit.P_BILAGEHANTERARE_1_Init.GetActiveForm().SetPersonNameAndNr();
                        GeneralFormsInit.P_BILAGEHANTERARE_1_Init.GetActiveForm().UpdateCommentTreeView();
                        GeneralFormsInit.P_BILAGEHANTERARE_1_Init.GetActiveForm().CreateDeklarationskontroll();
                    }
                }
                else if (WinSkattMainClass.WinSkattMain.Instance.ActiveForm.FormNo == 801)
                {
                    WinSkattGeneralFormWorksheet otherForms = (WinSkattGeneralFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.ActiveForm;
                    otherForms.PreProcessForm();
                    otherForms.UpdateCtrls();
                }
            }
            else if (IsValueUpdated)
            {
                WinSkattMainClass.WinSkattMain.Instance.IsDirty = true;
                WinSkattMainClass.WinSkattMain.Instance.ShowForm(1, 1);
            }
            else
            {
                WinSkattMainClass.WinSkattMain.Instance.ShowForm(1, 1);
            }
            #endregion

            // Values are pushed to an open tax calculation dialog in pairs, one pair for each main
            // form type: INK1 uses 1 and 2, INK2 uses 3 and 4, and INK3 uses 5 and 6.
            if (WinSkattMainClass.WinSkattMain.Instance.SkatteberakningDialogOpen)
            {
                // Pushvärden till ev körande skatteberäkning
                if (GetXField(3000013) == "INK1")
                {
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetValuesToSB(1);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetValuesToSB(2);
                }
                else if (GetXField(3000013) == "INK2")
                {
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetValuesToSB(3);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetValuesToSB(4);
                }
                else if (GetXField(3000013) == "INK3")
                {
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetValuesToSB(5);
                    WinSkattMainClass.WinSkattMain.Instance.AnyForm.SetValuesToSB(6);
                }
                SkatteberakningMain.Skatteberakning.UpdateBerakning = true;
            }
            WinSkattMainClass.WinSkattMain.Instance.SetInitialTimersIfDirty();
            WinSkattMainClass.WinSkattMain.Instance.ShowScaleSlider(true);
        }

        /// <summary>
        /// Sätt och visa korrekt skatt
        /// </summary>
        private void SetTaxValues()
        {
            // The controls exist only after SetupControls. During the far-process path this method
            // returns without touching anything.
            if (KOMMUNALSKATT == null || KOMMUNALSKATT == null || BEGRAVNINGSAVGIFT == null)
                return;

            double kommunalSkatt = KommmunSkatt;
            double forsamlingsSkatt = Kyrkoavgift;
            double begravningsSkatt = BegravningsSkatt;

            bool dodOrArbeteBeforeTaxYear = DodsArBeforeCurrentBeskattningsar();
            // With a custom tax, the values typed in the text boxes win over the stored rates.
            // Dots are turned into commas before parsing, so "1.2" reads as 1,2.
            if (GetXField(3000905) == "X")
            {
                EnableControls(true, 3000020, 3000021, 3000022);
                kommunalSkatt = Double.Parse(CoreCommonTypes.FormatString.SetNoOfDecimals(KOMMUNALSKATT.Text.Replace('.', ','), 3));
                forsamlingsSkatt = Double.Parse(CoreCommonTypes.FormatString.SetNoOfDecimals(KYRKOAVGIFT.Text.Replace('.', ','), 3));
                begravningsSkatt = Double.Parse(CoreCommonTypes.FormatString.SetNoOfDecimals(BEGRAVNINGSAVGIFT.Text.Replace('.', ','), 3));

                // In this case the fee fields stay locked even with a custom tax, because their
                // values are forced to zero further down.
                if (dodOrArbeteBeforeTaxYear)
                {
                    EnableControls(false, 3000021, 3000022);
                }
            }
            else
            {
                EnableControls(false, 3000020, 3000021, 3000022);
            }
            // A non-member always gets a church fee of zero, and the total is the municipal tax
            // plus the burial fee. For example, 31,05 + 0,25 = 31,30.
            if (GetXField(3000908) == "X") // Medlem i Svenska kyrkan
            {
                KOMMUNALSKATT.Text = CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(kommunalSkatt), 3);
                KYRKOAVGIFT.Text = CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(forsamlingsSkatt), 3);
                BEGRAVNINGSAVGIFT.Text = CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(begravningsSkatt), 3);
                TOTAL_SKATT.Text = CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(kommunalSkatt + forsamlingsSkatt + begravningsSkatt), 3);
                SetField(3000020, CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(kommunalSkatt), 3));
                SetField(3000021, CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(forsamlingsSkatt), 3));
                SetField(3000022, CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(begravningsSkatt), 3));
                SetField(3000023, CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(kommunalSkatt + forsamlingsSkatt + begravningsSkatt), 3));
            }
            else
            {
                KOMMUNALSKATT.Text = CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(kommunalSkatt), 3);
                KYRKOAVGIFT.Text = "0,000";
                BEGRAVNINGSAVGIFT.Text = CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(begravningsSkatt), 3);
                TOTAL_SKATT.Text = CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(kommunalSkatt + begravningsSkatt), 3);
                SetField(3000020, CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(kommunalSkatt), 3));
                SetField(3000021, "0,000");
                SetField(3000022, CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(begravningsSkatt), 3));
                SetField(3000023, CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(kommunalSkatt + begravningsSkatt), 3));
            }

            // This step runs last, so it overrides the church-member branch above. With a year
            // before the tax year, only the municipal tax counts, and both fees are shown as zero
            // whatever was entered.
            if (dodOrArbeteBeforeTaxYear)
            {
                KOMMUNALSKATT.Text = CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(kommunalSkatt), 3);
                KYRKOAVGIFT.Text = @"0,000";
                BEGRAVNINGSAVGIFT.Text = @"0,000";
                TOTAL_SKATT.Text = CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(kommunalSkatt), 3);
                SetField(3000020, CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(kommunalSkatt), 3));
                SetField(3000021, "0,000");
                SetField(3000022, "0,000");
                SetField(3000023, CoreCommonTypes.FormatString.SetNoOfDecimals(CoreCommonTypes.FormatString.DoubleToString(kommunalSkatt), 3));
            }
            UpdateCtrls();
        }

        /// <summary>
        /// Döde eller började arbetet tidigare år än beskattningsåret
        /// </summary>
        private bool DodsArBeforeCurrentBeskattningsar()
        {
            int tmpInt = 0;
            int.TryParse(GetXField(3000664), out tmpInt);
            // Only a year from 1900 up to 2016 counts as "before the tax year". For example, 2015
            // gives true, while 2017, an empty field or non-numeric text gives tmpInt 0 and so
            // false.
            if ((tmpInt < Int32.Parse("2017")) && tmpInt > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The date must be exactly eight digits with no hyphen, a year above 999, a month from 1
        /// to 12, and a day within that month. For example, "20170228" is valid, while "20170229"
        /// and "2017-02-28" are not.
        /// </summary>
        public static bool GetIsDateValidFormat(string date)
        {
            int tmp;

            if (date.Length == 8 && !date.Contains(@"-") && Int32.TryParse(date, out tmp))
            {
                string year = date.Substring(0, 4);
                int compareValue = Int32.Parse(year);
                if (compareValue > 999)
                {
                    string month = date.Substring(4, 2);
                    compareValue = Int32.Parse(month);
                    if (compareValue > 0 && compareValue <= 12)
                    {
                        string day = date.Substring(6, 2);
                        // DaysInMonth handles leap years, so the 29th of February is accepted only
                        // in leap years.
                        int dayinmonth = DateTime.DaysInMonth(Int32.Parse(year), Int32.Parse(month));
                        compareValue = Int32.Parse(day);
                        if (compareValue > 0 && compareValue <= dayinmonth)
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        public void RichTextBoxSetMaxLength(object sender, System.Windows.Input.KeyEventArgs e)
        {
            MainForm.RichTextBox_SetMaxLength(sender, e, 252);
        }

        #endregion Blankett Specific
    }
}
