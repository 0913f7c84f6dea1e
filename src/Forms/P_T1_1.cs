/*
 * Calculates form 235's amounts. 235000009 less 235000014, after adjustments, gives a base in
 * 235000032, and an allocation in 235000021 is taken from that base at the percentage in 235000070
 * unless the user typed it. The remainder plus 235000010 is split into a positive part (235000022)
 * and a negative part (235000033), and form 102 is recalculated when either part changes. Two link
 * controls open form 102 at given fields and are enabled only when GetMainForm returns 102.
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
using CoreTableModel;
using CoreWarningManager;
using WinSkattMainClass;
using System.Windows;

namespace Forms
{
    public class P_T1_1 : WinSkattFormWorksheet
    {
        public P_T1_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // The barcode and the year are written on every open, even when the user edited the
            // year.
            SetField(235000799, ApplicationInfo.FormInfo.GetWorkSheetBarCode(235, "1"));
            SetBeskattningsAr(235000004);
            // The link texts and targets apply only when the main form is 102; otherwise both
            // links are disabled.
            if (((GetMainForm(null))) == 102)
            {
                EnableControls(true, 235000901);
                SetHyperlinkText(235000901, "1.6");
                EnableControls(true, 235000902);
                SetHyperlinkText(235000902, "2.3");
            }
            else
            {
                EnableControls(false, 235000901, 235000902);
            }
            SumAll();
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
                case 235000009:
                case 235000010:
                case 235000014:
                case 235000015:
                case 235000017:
                case 235000021:
                case 235000031:
                    SumAll();
                    break;
                case 235000070:
                    CheckPercent(controlNo);
                    // A negative percentage drops its user flag, so it is no longer treated as
                    // typed when SumAll runs.
                    if (GetField(235000070) < 0) SetUserChangedField(235000070, false);
                    SumAll();
                    break;
            }
            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            if (controlNo == 235000901) 
                WinSkattMain.Instance.ShowForm(102, 0,MainForm.ControlNoToFieldNo(102000027), 1);
            if (controlNo == 235000902) 
                WinSkattMain.Instance.ShowForm(102, 0, MainForm.ControlNoToFieldNo(102000994), 1);   
                        
            return 0;
        }

        public override void SumAll()
        {
            double oldDenUnderskott = 0;
            double oldDenAterforing = 0;
            double gammalForlust = 0;
            double denUnderskog = 0;
            oldDenUnderskott = GetField(235000022);
            oldDenAterforing = GetField(235000033);
            // Example: 009 = 50000 and 014 = 20000 give 30000, which goes through CTMath.PosValue
            // into 015 and through CTMath.AbsNegValue into 023. 023 is then copied to 030.
            gammalForlust = GetField(235000009) - GetField(235000014);
            SetField(235000015, CTMath.PosValue(gammalForlust));
            SetField(235000023, CTMath.AbsNegValue(gammalForlust));
            SetField(235000030, GetField(235000023));
            SetField(235000016, CTMath.PosValue(GetField(235000015)));
            // The base 032 is 016 less 030, plus 017, less 031.
            SetField(235000032, (GetField(235000016) - GetField(235000030)) + GetField(235000017) - GetField(235000031));
            SetDefaultEgenavgiftsProcentAktiv(235000070, true);
            // A typed 021 larger in absolute size than the base loses its user flag and is
            // recomputed below.
            if (CTMath.AbsValue(GetField(235000021)) > CTMath.AbsValue(GetField(235000032))){SetUserChangedField(235000021, false);}
            // A base under 1000 forces 021 to 0 even when it was typed. Otherwise an automatic 021
            // is computed: for example, 032 = 80000 with 070 = 25 gives 20000.
            if (GetField(235000032) < 1000)
            {
                SetField(235000021, 0);
            }
            else if ((!IsUserChangedField(235000021)) && (GetField(235000032) >= 1000))
            {
                SetField(235000021, CTMath.TruncValue(GetField(235000032) * GetField(235000070) / 100));
            }
            // The result is the base less the allocation, plus 010.
            denUnderskog = (GetField(235000032) - GetField(235000021)) + GetField(235000010);
            SetField(235000022, CTMath.PosValue(denUnderskog));
            SetField(235000033, CTMath.AbsNegValue(denUnderskog));
            // Form 102 is recalculated only when one of the two outputs changed.
            if ((oldDenUnderskott != GetField(235000022)) || (oldDenAterforing != GetField(235000033)))
            {
                SumLinkedForms(102, 235);
            }
        }

    }
}
