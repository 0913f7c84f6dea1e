/*
 * Customizes a page form built on P_K2. On preprocessing it fills two fields: a worksheet barcode
 * and the person number from the shared WinSkattMain instance. It then sets three hyperlink texts
 * and runs SumAll. Control changes are dispatched by control number to checkbox pair toggles,
 * total recalculation, sums pushed to linked form 102, and input checks that show stop messages.
 * Each override calls a base method first and returns 0.
 */
using CoreFormModel;
using CoreMainForm;
using CoreSharedResources.Dialogs;
using CoreUtilities;
using WinSkattMainClass;

namespace Forms
{
    public class P_K2_2 : P_K2
    {
        public P_K2_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        {

        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            base.SetField(240005799, CoreInfo.ApplicationInfo.FormInfo.GetWorkSheetBarCode(240, "2"), null);

            base.SetField(240005005, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo, null);

            base.SetHyperlinkText(240005900, "7.5");
            base.SetHyperlinkText(240005901, "7.5");
            base.SetHyperlinkText(240005902, "7.5");

            // Totals are recomputed once on opening, after the barcode and person number fields
            // are filled.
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
                case 240005040:
                case 240005041:
                    // The two boxes act as a pair, so the helper gets the clicked control plus
                    // both members of the pair.
                    ToggleCheckBoxStatusX(controlNo, 240005040, 240005041);
                    break;
                case 240005050:
                case 240005051:
                    ToggleCheckBoxStatus(controlNo, 240005050, 240005051);
                    // After this pair changes, sums are also pushed from form 240 to linked form
                    // 102.
                    SumLinkedForms(102, 240, false);
                    break;
                case 240005020:
                case 240005021:
                case 240005031:
                    // Only 240005021 is marked as user-changed before recalculating, while
                    // 240005020 and 240005031 just trigger SumAll.
                    if (controlNo == 240005021) SetUserChangedField(240005021, true);
                    SumAll();
                    break;
                case 240005010:
                case 240005032:
                    SumAll();
                    SumLinkedForms(102, 240, false);
                    break;
                case 240005070:
                case 240005080:
                case 240005090:
                case 240005100:
                    // The value is read for this page's own multiple number, so each copy checks
                    // its own entry. A bad number only shows a message and the value stays.
                    if (!ValidatePersonNumber(GetXField(controlNo, GetMultNo()))) QuickMessage.Show("Felaktigt personnummer.", QuickMessage.Image.stop);
                    break;
                case 240005072:
                case 240005082:
                case 240005092:
                case 240005102:
                    // All four share fields are summed whichever one changed. For example, 60 + 30
                    // + 20 + 0 = 110 shows the warning, while exactly 100 passes.
                    if (GetField(240005072) + GetField(240005082) + GetField(240005092) + GetField(240005102) > 100)
                        QuickMessage.Show("Ägarandelen överstiger 100 %.", QuickMessage.Image.stop);
                    break;
                case 240005034:
                case 240005062:
                    CheckPersonNumber(controlNo, 0);
                    break;
            }

            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);

            switch (controlNo)
            {
                case 240005900:
                case 240005901:
                case 240005902:
                    // All three links open form 102, passing the field number converted from
                    // control 102000047.
                    WinSkattMain.Instance.ShowForm(102, 0, MainForm.ControlNoToFieldNo(102000047), 1);
                    break;
            }

            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);

            return 0;
        }
    }
}
