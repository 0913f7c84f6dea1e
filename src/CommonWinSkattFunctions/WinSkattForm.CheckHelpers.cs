/*
 * Helpers on the shared form class that total field values across the multiples (instances) of
 * forms, re-run calculations on linked forms, and copy values from one form into another.
 * Multiples are walked with GetFirstMultNoInForm and GetNextMultNoInForm, and a multiple number of
 * 0 ends each walk. Links between father and child multiples come from FormModel.IsLinkedTo.
 * Recalculation sets up a temporary worksheet, runs FarPreProcessForm and then FarSumAll, and
 * frees it with CleanTemporary. The copy methods pick a source form and multiple, sometimes by
 * asking the user, and then write fixed pairs of target and source fields.
 */
using CoreCommonTypes;
using System;
using System.Collections.Generic;
using CoreFormModel;
using System.IO;
using System.Windows;
using CoreSharedResources.Dialogs;
using CoreUtilities;


using WinSkatt;
using WinSkattMainClass;
using CoreFileSerializer;


namespace CommonWinSkattFunctions
{
    public partial class WinSkattForm : CoreMainForm.MainForm
    {
        #region Hjälpmetoder för checkfunktioner
        /// <summary>
        /// returnerar summan av alla fält (controlNo) i multipler (formNo) som angivit sig från faderformuläret fatherFormNo.
        /// Funktionen jämför CheckControlNo med chkStr enligt action.
        /// </summary>
        /// <remarks>action 0, 800 och 1 betyder '', '<>' och '=' resp. Kan lätt utökas genom att lägga till i switchen samt kontrollerna innan denna funktion anropas</remarks>
        public Double SumSpecialFieldsOnAllMultiples(long fatherFormNo, long formNo, long CheckControlNo, long ControlNo, string chkStr, long action)
        {
            // The result is built by two nested walks. The outer walk goes over the father form's
            // multiples. For each one, the inner walk goes over every multiple of formNo and adds
            // ControlNo only for multiples linked to that father multiple and passing the action
            // test on CheckControlNo.
            Double sum = 0;
            // The walk ends when the next multiple number returned is 0. If the father form has no
            // multiples, nothing is summed and the method returns 0.
            var fatherMultNo = GetFirstMultNoInForm(fatherFormNo);
            while (fatherMultNo != 0)
            {
                // A father multiple number with no form in FormModel is skipped. The next number
                // must still be fetched before continuing, or the loop would never end.
                if (FormModel.GetForm(fatherFormNo, fatherMultNo) == null)
                {
                    fatherMultNo = GetNextMultNoInForm(fatherFormNo, fatherMultNo);
                    continue;
                }
                // The child walk restarts from the first multiple for each father multiple. A
                // child multiple linked to several father multiples is therefore counted once for
                // each of them.
                var multno = GetFirstMultNoInForm(formNo);
                while (multno != 0)
                {
                    if (!FormModel.IsLinkedTo(formNo, multno, fatherFormNo, fatherMultNo)) //Summera endast sådana blanketter
                    {                        //som är länkade till en multipel i en faderblankett.
                        multno = GetNextMultNoInForm(formNo, multno);
                        continue;
                    }
                    // This check runs only once a linked child multiple is reached. It returns 0
                    // and discards any partial sum already gathered. With no linked multiples, no
                    // warning appears.
                    if (IsNumericFld(CheckControlNo, multno))
                    {
                        QuickMessage.Show("En eller fler av parametrarna till sumSpecialFieldsOnAllMultiples är numerisk.", QuickMessage.Image.Warning);

                        return 0;
                    }
                    // Actions 2, 4, 40 and 80 need a non-empty check text and compare it as a
                    // number against chkStr using >, <, >= and <=. Actions 8, 10 and 20 also
                    // accept an empty check text. Action 1 is an exact text match.
                    switch (action)
                    {
                        case 0:
                            // Action 0 adds only when the check field is empty. Action 800 further
                            // down is its opposite and adds only when the field is non-empty.
                            if (GetXField(CheckControlNo, multno).Length==0)
                                sum+= GetField(ControlNo, multno);
                            break;
                        case 1:
                            if ( GetXField(CheckControlNo, multno) == chkStr)
                                sum+=GetField(ControlNo, multno);
                            break;
                        case 2:
                            // Example for action 2: chkStr "100" with a check field of "150" gives
                            // 150 > 100, so the field is added. A check field of "100" is not
                            // added; action 40 would add it.
                            if (GetXField(CheckControlNo, multno).Length != 0 && FormatString.StringToDouble(GetXField(CheckControlNo, multno)) > FormatString.StringToDouble(chkStr))
                                sum += GetField(ControlNo, multno);
                            break;
                        case 4:
                            if (GetXField(CheckControlNo, multno).Length != 0 && FormatString.StringToDouble(GetXField(CheckControlNo, multno)) < FormatString.StringToDouble(chkStr))
                                sum += GetField(ControlNo, multno);
                            break;
                        case 8:
                            // Action 8 adds when the check field is empty or equals chkStr as
                            // text. For example, with chkStr "A", both "" and "A" are added and
                            // "B" is not.
                            if (GetXField(CheckControlNo, multno).Length == 0 || GetXField(CheckControlNo, multno) == chkStr)
                                sum += GetField(ControlNo, multno);
                            break;
                        case 10:
                            // For actions 10 and 20 an empty check field counts as a match, so it
                            // is added without being parsed as a number.
                            if (GetXField(CheckControlNo, multno).Length == 0 || FormatString.StringToDouble(GetXField(CheckControlNo, multno)) > FormatString.StringToDouble(chkStr))
                                sum += GetField(ControlNo, multno);
                            break;
                        case 20:
                            if ((GetXField(CheckControlNo, multno).Length != 0 && FormatString.StringToDouble(GetXField(CheckControlNo, multno)) < FormatString.StringToDouble(chkStr)) ||
                               GetXField(CheckControlNo, multno).Length == 0)
                                sum += GetField(ControlNo, multno);
                            break;
                        case 40:
                            if (GetXField(CheckControlNo, multno).Length != 0 && FormatString.StringToDouble(GetXField(CheckControlNo, multno)) >= FormatString.StringToDouble(chkStr))
                                sum += GetField(ControlNo, multno);
                            break;
                        case 80:
                            if (GetXField(CheckControlNo, multno).Length != 0 && FormatString.StringToDouble(GetXField(CheckControlNo, multno)) <= FormatString.StringToDouble(chkStr))
                                sum += GetField(ControlNo, multno);
                            break;
                        case 800:
                            if (GetXField(CheckControlNo, multno).Length != 0)
                                sum += GetField(ControlNo, multno);
                            break;
                        // Any action code not listed adds nothing, so an unknown code makes the
                        // whole method return 0.
                        default:
                            break;
                    }

                    multno = GetNextMultNoInForm(formNo, multno);
                }
                fatherMultNo = GetNextMultNoInForm(fatherFormNo, fatherMultNo);
            }

            return sum;
        }

        /// <summary>
        /// Summerar alla fält med värdet controlNo i fältet över alla multiplar
        /// </summary>
        public Double SumFieldsOnAllMultiples(long controlNo)
        {
            // The form is derived from the control number. Every multiple of that form is summed
            // with no link filtering, so a form with no multiples gives 0.
            var sum = (double)0;
            var formNo = ControlNoToFormNo(controlNo);
            var multno = GetFirstMultNoInForm(formNo);
            while (multno != 0)
            {
                sum += GetField(controlNo, multno);
                multno = GetNextMultNoInForm(formNo, multno);
            };
            return sum;
        }

        /// <summary>
        /// childformNo sätts sist i blanketten i varje multipel av fatherFormNo. Är sumChidForm true så summeras de blanketteter som angivit sig från
        /// childFormNo.
        /// </summary>
        public void SumLinkedForms(long fatherFormNo, long childFormNo, 
            bool sumChildForm = false)
        {
            // When sumChildForm is false, the method walks the father's multiples and recalculates
            // each father multiple that this form's current multiple of childFormNo is linked to.
            // When it is true, it walks the child's multiples and recalculates each one linked to
            // this form's current multiple of fatherFormNo.
            if (!sumChildForm)
            {
                var multno = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(fatherFormNo);
                while (multno != 0)
                {
                    // GetMultNo() is this form's own multiple. It is tested as the child end of
                    // the link against each father multiple in turn.
                    if (FormModel.IsLinkedTo(childFormNo, GetMultNo(), fatherFormNo, multno))
                    {
                        CoreFormModel.Form g = FormModel.GetForm(fatherFormNo, multno);
                        // The temporary worksheet is built from the father multiple's first page.
                        // It must be passed to CleanTemporary once its calculations have run.
                        var multForm = WinSkattFormWorksheet.SetupTemporary
                            (g.GetFirstPageNo(), g.MultNo);

                        multForm.FarPreProcessForm();
                        // For form 102 only preprocessing runs on the first page. The full sum
                        // runs on the last page in the block below.
                        if (fatherFormNo != 102)
                            multForm.FarSumAll();

                        //det blir ingen korrekt inkomstberäkning om inte detta görs
                        //NE
                        WinSkattFormWorksheet.CleanTemporary(multForm);
                        // Forms 102 and 187 get a second pass on their last page through a
                        // template form. The pass runs preprocessing and then summing, in that
                        // order, as on the first page.
                        if (fatherFormNo == 102 ||
                            fatherFormNo == 187)
                        {
                            multForm = (WinSkattFormWorksheet)WinSkattMainClass.WinSkattMain.Instance.CreateTemplateForm(g.GetLastPageNo(), g.MultNo);
                            multForm.FarPreProcessForm();
                            multForm.FarSumAll();
                            WinSkattFormWorksheet.CleanTemporary(multForm);
                        }



                    }
                    multno = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(fatherFormNo, multno);
                }
            }
            else
            {
                // Here the roles are reversed. Every child multiple linked to this form's current
                // multiple is recalculated from its first page.
                var multno = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetFirstMultNoInForm(childFormNo);
                while (multno != 0)
                {
                    if (FormModel.IsLinkedTo(childFormNo, multno, fatherFormNo, GetMultNo()))
                    {
                        CoreFormModel.Form g = FormModel.GetForm(childFormNo, multno);
                        var multForm = WinSkattFormWorksheet.SetupTemporary
                            (g.GetFirstPageNo(), g.MultNo);
                        multForm.FarPreProcessForm();
                        multForm.FarSumAll();

                        WinSkattFormWorksheet.CleanTemporary(multForm);

                    }
                    multno = WinSkattMainClass.WinSkattMain.Instance.AnyForm.GetNextMultNoInForm(childFormNo, multno);
                }
            }
        }

        public void GetValuesFromNENEA()
        {
            // A value of 0 means no source form was chosen and makes the method return without
            // writing anything. 187 and 188 are the two possible sources.
            long fromFormNo = 0;
            // This defaults to the first multiple of 188 and is only used when 188 is the chosen
            // source.
            long multNo188 = GetFirstMultNoInForm(188);
            if (FormExist(187, 0) && FormExist(188, 0))
            {
                // When both source forms exist, the user chooses. OK selects 187 and any other
                // answer selects 188.
                if (QuickMessage.Show("Du har skapat både en NE och en NEA. 2150 kan hämta från någon av dessa blanketter. Vill du hämta från NE?", "",
                    QuickMessage.Type.OkCancel, QuickMessage.Image.Question) == QuickMessage.ReturnValue.Ok)
                {
                    fromFormNo = 187;
                }
                else
                {
                    fromFormNo = 188;
                }
            }
            else if (FormExist(187, 0) && !FormExist(188, 0))
            {
                fromFormNo = 187;
            }
            else if (!FormExist(187, 0) && FormExist(188, 0))
            {
                fromFormNo = 188;
            }

            if (fromFormNo == 0)
                return;
            // A next multiple other than 0 means 188 has more than one multiple, so the user is
            // asked which one to use.
            if (fromFormNo == 188 &&
                GetNextMultNoInForm(188, multNo188) != 0)  //ask if there are more than one
            {
                var form1Text = "Välj vilken NEA att hämta från";
                WinSkattDialogs.AskForMultiple.Open(fromFormNo, form1Text);
                // If the dialog is cancelled, the copy still goes ahead from the first multiple of
                // 188.
                if (!WinSkattDialogs.AskForMultiple.Cancel)
                {
                    multNo188 = WinSkattDialogs.AskForMultiple.GetMultNo();
                }
            }

            if (fromFormNo == 187)
            {
                // The target field 354000009 is cleared first. Then the two text fields are copied
                // and flagged as changed by the user, and then the numeric fields follow.
                SetField(354000009, "");
                SetField(354000012, GetXField(187000012, 1));
                SetUserChangedField(354000012, true);
                SetField(354000013, GetXField(187000013, 1));
                SetUserChangedField(354000013, true);

                // Source 187 is always read from multiple 1. The 188 branch below copies the same
                // field suffixes from the chosen multiple.
                SetField(354000030, GetField(187000030, 1));
                SetField(354000031, GetField(187000031, 1));
                SetField(354000032, GetField(187000032, 1));
                SetField(354000033, GetField(187000033, 1));
                SetField(354000034, GetField(187000034, 1));
                SetField(354000040, GetField(187000040, 1));
                SetField(354000041, GetField(187000041, 1));
                SetField(354000042, GetField(187000042, 1));
                SetField(354000043, GetField(187000043, 1));
                SetField(354000050, GetField(187000050, 1));
                SetField(354000051, GetField(187000051, 1));
                SetField(354000052, GetField(187000052, 1));
                SetField(354000053, GetField(187000053, 1));
                SetField(354000060, GetField(187000060, 1));
                SetField(354000061, GetField(187000061, 1));
                SetField(354000062, GetField(187000062, 1));
                SetField(354000063, GetField(187000063, 1));
                SetField(354000070, GetField(187000070, 1));
                SetField(354000100, GetField(187000100, 1));
                SetField(354000101, GetField(187000101, 1));
                SetField(354000102, GetField(187000102, 1));
                SetField(354000103, GetField(187000103, 1));
                SetField(354000110, GetField(187000110, 1));
                SetField(354000111, GetField(187000111, 1));
            }
            else
            {
                SetField(354000009, "");
                SetField(354000012, GetXField(188000012, multNo188));
                SetUserChangedField(354000012, true);
                SetField(354000013, GetXField(188000013, multNo188));
                SetUserChangedField(354000013, true);

                SetField(354000030, GetField(188000030, multNo188));
                SetField(354000031, GetField(188000031, multNo188));
                SetField(354000032, GetField(188000032, multNo188));
                SetField(354000033, GetField(188000033, multNo188));
                SetField(354000034, GetField(188000034, multNo188));
                SetField(354000040, GetField(188000040, multNo188));
                SetField(354000041, GetField(188000041, multNo188));
                SetField(354000042, GetField(188000042, multNo188));
                SetField(354000043, GetField(188000043, multNo188));
                SetField(354000050, GetField(188000050, multNo188));
                SetField(354000051, GetField(188000051, multNo188));
                SetField(354000052, GetField(188000052, multNo188));
                SetField(354000053, GetField(188000053, multNo188));
                SetField(354000060, GetField(188000060, multNo188));
                SetField(354000061, GetField(188000061, multNo188));
                SetField(354000062, GetField(188000062, multNo188));
                SetField(354000063, GetField(188000063, multNo188));
                SetField(354000070, GetField(188000070, multNo188));
                SetField(354000100, GetField(188000100, multNo188));
                SetField(354000101, GetField(188000101, multNo188));
                SetField(354000102, GetField(188000102, multNo188));
                SetField(354000103, GetField(188000103, multNo188));
                SetField(354000110, GetField(188000110, multNo188));
                SetField(354000111, GetField(188000111, multNo188));
            }

            return;
        }

        public bool DisableRakenField()
        {
            // Returns true as soon as any of the six listed forms has a multiple 1 in FormModel.
            // It returns false only if none of them does.
            List<long> forms = new List<long>();
            forms.Add(135);
            forms.Add(190);
            forms.Add(140);
            forms.Add(182);
            forms.Add(214);
            forms.Add(217);
            for (int i = 0; i < forms.Count; i++)
            {
                // Only multiple 1 is checked, so a form present only under other multiple numbers
                // does not count.
                if (FormModel.GetForm(forms[i], 1) != null)
                    return true;
            }
            return false;
        }

        public void GetValuesFromHB()
        {
            string selectedFileName;

            // With a cloud connection, the cloud dialog supplies the name and the local file
            // dialog is never shown.
            if (WinSkattCloudManager.Instance.IsConnected())
            {
                // These flags are shared state on the cloud dialog. They are set before Open and
                // reset after it, so later uses of the dialog are not left in name-only mode or
                // holding an old selection.
                WinSkattDialogs.CloudHandler.getFileNameOnly = true;
                WinSkattDialogs.CloudHandler.selectedFileName = "";

                WinSkattDialogs.CloudHandler.Open(true);

                if (WinSkattDialogs.CloudHandler.selectedFileName.Length != 0)
                {
                    selectedFileName = WinSkattDialogs.CloudHandler.selectedFileName;

                    SetField(196000942, selectedFileName);
                    SetField(196000940, selectedFileName);

                    GetIncomeFromHB();
                }
                else
                {
                    SetField(196000940, "");
                    SetField(196000942, "");
                }

                // The reset runs whether or not a file was chosen.
                WinSkattDialogs.CloudHandler.getFileNameOnly = false;
                WinSkattDialogs.CloudHandler.selectedFileName = "";

                return;
            }

            //Först läser vi var sk7-filerna finns. det står i registret hos
            //installationen av Skatt.
            var registry = new ModifyRegistry();
            // The starting folder is read from the value "data" under this subkey of the current
            // user's registry hive.
            registry.BaseRegistryKey = Microsoft.Win32.Registry.CurrentUser;
            registry.SubKey = "Software\\BL\\BL Skatt\\BL Skatt besk 2017\\mappar\\data";

            string filter = "Deklarationsfiler (*.sk7)|*.sk7|Alla filer (*.*)|*.*";

            System.Windows.Forms.OpenFileDialog openFileDialog = new System.Windows.Forms.OpenFileDialog();

            string dataMapp = registry.Read("data");
            string docFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);

            // If that value is missing, empty or not an existing directory, the dialog starts in
            // the user's documents folder.
            if (dataMapp != null && dataMapp.Length != 0 && Directory.Exists(dataMapp))
                openFileDialog.InitialDirectory = dataMapp;
            else
                openFileDialog.InitialDirectory = docFolder;

            openFileDialog.Filter = filter;
            openFileDialog.FilterIndex = 1;
            // RestoreDirectory makes the dialog put back the process's current directory when it
            // closes.
            openFileDialog.RestoreDirectory = true;

            if (openFileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                string selectedFile = openFileDialog.FileName;
                SetField(196000942, selectedFile);
                // 196000942 keeps the full path and 196000940 only the last segment after a
                // backslash. For example, "C:\\Data\\a.sk7" gives "a.sk7". In the cloud branch
                // both fields get the same name. Both fields are written before GetIncomeFromHB is
                // called.
                string[] fullFilePath = selectedFile.Split('\\');
                string filename = fullFilePath[fullFilePath.Length - 1];
                SetField(196000940, filename);
                GetIncomeFromHB();
            }
            else
            {
                SetField(196000940, "");
                SetField(196000942, "");
            }
        }

        public void GetValuesFromINK2()
        {
            // The values are written into the active form's multiple, but they are always read
            // from multiple 1 of the source form.
            var multNo = WinSkattMainClass.WinSkattMain.Instance.ActiveForm.MultNo;

            // Period "P4" selects 182 as the source and any other period selects 135. Both
            // branches use the same mapping from source fields to target fields.
            if (WinSkattMainClass.WinSkattMain.Instance.Period == "P4")
            {
                SetField(409000030, GetField(182000012, 1), multNo);
                SetField(409000032, GetField(182000021, 1), multNo);
                SetField(409000033, GetField(182000023, 1), multNo);
                SetField(409000034, GetField(182000024, 1), multNo);
                SetField(409000050, GetField(182000052, 1), multNo);
                SetField(409000051, GetField(182000062, 1), multNo);
                SetField(409000052, GetField(182000065, 1), multNo);
                SetField(409000053, GetField(182000077, 1), multNo);
                SetField(409000054, GetField(182000082, 1), multNo);
                SetField(409000055, GetField(182000086, 1), multNo);
                SetField(409000056, GetField(182000088, 1), multNo);
                SetField(409000057, GetField(182000072, 1), multNo);
                SetField(409000058, GetField(182000074, 1), multNo);
                SetField(409000059, GetField(182000064, 1), multNo);
            }
            else
            {
                SetField(409000030, GetField(135000012, 1), multNo);
                SetField(409000032, GetField(135000021, 1), multNo);
                SetField(409000033, GetField(135000023, 1), multNo);
                SetField(409000034, GetField(135000024, 1), multNo);
                SetField(409000050, GetField(135000052, 1), multNo);
                SetField(409000051, GetField(135000062, 1), multNo);
                SetField(409000052, GetField(135000065, 1), multNo);
                SetField(409000053, GetField(135000077, 1), multNo);
                SetField(409000054, GetField(135000082, 1), multNo);
                SetField(409000055, GetField(135000086, 1), multNo);
                SetField(409000056, GetField(135000088, 1), multNo);
                SetField(409000057, GetField(135000072, 1), multNo);
                SetField(409000058, GetField(135000074, 1), multNo);
                SetField(409000059, GetField(135000064, 1), multNo);
            }
        }

        public bool GetValuesFromK10()
        {
            // Starts with the first K10 multiple. It is replaced only if there are several
            // multiples and the user picks one.
            long itrMultNo = GetFirstMultNoInForm(205);

            // First and last multiple differ only when more than one exists. Cancelling that
            // choice returns false before any field is changed.
            if (itrMultNo != GetLastMultNoInForm(205))  //ask user if there are more than one K10
            {
                WinSkattDialogs.ChooseK10.Open();
                if (!WinSkattDialogs.ChooseK10.Cancel)
                    itrMultNo = WinSkattDialogs.ChooseK10.GetMultNo();
                else
                    return false;
            }

            // The numeric targets are set to null and the text targets to "" first, so nothing
            // stays from an earlier fetch.
            SetField(784000020, null);
            SetField(784000021, null);
            SetField(784000022, null);
            SetField(784000023, null);

            SetField(784000010, "");
            SetField(784000011, "");

            // The value for 784000020 is chosen by which X field is set on the K10. 205000007 is
            // tested first, so it wins if both are set, and it takes 205000025. Otherwise
            // 205000008 takes 205005055.
            if (IsXSet(205000007, itrMultNo))
                SetField(784000020, GetField(205000025, itrMultNo));
            else if (IsXSet(205000008, itrMultNo))
                SetField(784000020, GetField(205005055, itrMultNo));
            else
            {
                QuickMessage.Show("Du har på blankett K10 inte valt vilken regel du vill tillämpa.\nVi har hämtat det högsta värdet av sidan 1 och 2.\nDu bör kontrollera detta!");
                // With neither X field set, the warning tells the user that the highest of the two
                // page values was taken. For example, 40000 and 55000 give 55000.
                SetField(784000020, CTMath.MaxValue(GetField(205000025, itrMultNo), GetField(205005055, itrMultNo)));
            }
            SetField(784000021, GetField(205000905, itrMultNo));
            SetField(784000022, GetField(205000011, itrMultNo));
            // The difference 205000306 minus 205010021 is passed through CTMath.PosValue before it
            // is stored.
            SetField(784000023, CTMath.PosValue((GetField(205000306, itrMultNo) - GetField(205010021, itrMultNo))));

            // The two text fields are copied last, after the earlier reset.
            SetField(784000010, GetXField(205000005, itrMultNo));
            SetField(784000011, GetXField(205000003, itrMultNo));

            // True tells the caller that the fields were filled. The only false path is a
            // cancelled choice of multiple.
            return true;
        }
        #endregion
    }
}
