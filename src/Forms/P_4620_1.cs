/*
 * First page of form 412. It fills identity and address from the main program's basic info and
 * keeps groups of check boxes and a free-text alternative consistent. It also holds three activity
 * percentages to at most 100 in total. Every control change ends in P_4620.SumAll, so the totals
 * and the form 414 link are refreshed after any edit.
 */
using CommonWinSkattFunctions;
using CoreBotManager;
using CoreCloudManager;
using CoreCommonTypes;
using CoreConversionManager;
using CoreDataBase;
using CoreEventManager;
using CoreFileSerializer;
using CoreFormModel;
using CoreFormMode;
using CoreHelpManager;
using CoreImportExport;
using CoreInfo;
using CoreMain;
using CoreMainForm;
using CorePrintEngine;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using CoreTableModel;
using CoreWarningManager;
using WinSkattMainClass;
using System.Windows;

namespace Forms
{
    public class P_4620_1 : P_4620
    {
        public P_4620_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // The person number is written on every open, while name and address are filled only
            // until the user edits them.
            SetField(412000021, WinSkattMain.Instance.BasInfo.PersonNo);
            if (!IsUserChangedField(412000020))
            {
                SetField(412000020, WinSkattMain.Instance.BasInfo.Name);
            }
            if (!IsUserChangedField(412000040))
            {
                // With no street, the address starts at the zip code, giving "zip city" instead of
                // a leading comma.
                if (WinSkattMain.Instance.BasInfo.StreetAdress.Length != 0)
                {
                    SetField(412000040, WinSkattMain.Instance.BasInfo.StreetAdress + ", " + WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City);
                }
                else
                {
                    SetField(412000040, WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMain.Instance.BasInfo.City);
                }
            }
            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }

        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 412000022:
                case 412000023:
                case 412000024:
                case 412000025:
                    ToggleCheckBoxStatusX(controlNo, 412000022, 412000023, 412000024, 412000025);
                    // Checking one of the four boxes clears the free-text field 412000026, and
                    // entering text there clears all four boxes, so only one of the two kinds of
                    // answer stays filled.
                    if (IsXSet(controlNo))
                    {
                        SetZeroField(412000026);
                    }

                    break;
                case 412000026:
                    if (GetXField(412000026).Length != 0)
                    {
                        SetZeroField(412000022, 412000023, 412000024, 412000025);
                    }

                    break;
                case 412000027:
                case 412000028:
                case 412000029:
                    ToggleCheckBoxStatusX(controlNo, 412000027, 412000028, 412000029);
                    break;
                case 412000043:
                case 412000044:
                    ToggleCheckBoxStatusX(controlNo, 412000043, 412000044);
                    break;
                case 412000052:
                    // The check uses the current values of all three fields, auto-filled ones
                    // included. Example: after 60 in 052 auto-filled 062 with 40 and 072 with 0,
                    // typing 70 into 052 gives 110, so 052 is set to 0 and the other two keep 40
                    // and 0.
                    if ((GetField(412000052) + GetField(412000062) + GetField(412000072)) > 100)
                    {
                        QuickMessage.Show("Summan av total verksamhet kan bli max 100 procent");
                        SetField(412000052, 0);
                    }
                    else
                    {
                        // 062 follows 052 only while the user hasn't touched it, and 072 always
                        // takes the rest. Example: 052 = 60 gives 062 = 40 and 072 = 0; with 062
                        // typed as 30, 072 becomes 10.
                        if (!IsUserChangedField(412000062))
                        {
                            SetField(412000062, CTMath.PosValue(100 - GetField(412000052)));
                        }
                        SetField(412000072, CTMath.PosValue(100 - (GetField(412000052) + GetField(412000062))));
                    }
                    break;
                case 412000062:
                    if ((GetField(412000052) + GetField(412000062) + GetField(412000072)) > 100)
                    {
                        QuickMessage.Show("Summan av total verksamhet kan bli max 100 procent");
                        SetField(412000062, 0);
                    }
                    else
                    {
                        // A valid 062 recomputes 072 as the remainder and leaves 052 unchanged.
                        SetField(412000072, CTMath.PosValue(100 - (GetField(412000052) + GetField(412000062))));
                    }
                    break;
                case 412000072:
                    // 072 is only checked against the limit, and nothing is derived from it.
                    if ((GetField(412000052) + GetField(412000062) + GetField(412000072)) > 100)
                    {
                        QuickMessage.Show("Summan av total verksamhet kan bli max 100 procent");
                        SetField(412000072, 0);
                    }
                    break;
                case 412000030:
                case 412000091:
                case 412000101:
                case 412000111:
                    CheckPersonNumber(controlNo);
                    break;
            }
            // SumAll runs for every control, including ones not listed above.
            SumAll();
            return 0;
        }

    }
}
