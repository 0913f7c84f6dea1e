/*
 * Keeps a grid of 36 rows, starting at control 613000012 and advancing by 10, in which the column
 * ending in 4 is derived as 30 % of the column ending in 2. Every path through ProcessControl ends
 * in SumAll. SumAll walks all instances of form 613, writes running totals into
 * 613000812–613000814, and then has forms 266 and 265 sum from 613 when they exist. The hyperlink
 * control 613000900 shows an instance of form 265, reusing an existing one where the rules allow,
 * and makes it the only form linked to this one.
 */
using CommonWinSkattFunctions;
using CoreMainForm;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using ActiproSoftware.Windows.Controls.Ribbon;
using System.Windows;
using CoreDataBase;
using CoreFormModel;
using CoreCommonTypes;
using WinSkattMainClass;

namespace Forms
{
    public class P_BFU_1 : WinSkattFormWorksheet
    {
        public P_BFU_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();
            // Totals are recomputed before the hyperlink text is set, so an opened page already
            // shows sums across the instances of form 613.
            SumAll();
            SetHyperlinkText(613000900, "FR");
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
            long field = MainForm.ControlNoToFieldNo(controlNo);
            // Only fields below 364 belong to the row grid, and the last digit selects the column;
            // digits other than 0, 2, 3 and 9 fall through to a plain SumAll that returns 0.
            if (field < 364)
            {
                switch (field%10)
                {
                    case 0:
                        GetAktiekurs(controlNo);
                        SumAll();
                        return 1;
                    case 9:
                        // A field ending in 9 looks up the control nine numbers earlier, the same
                        // row's column ending in 0.
                        GetAktiekurs(controlNo-9);
                        SumAll();
                        return 1;
                    case 2:
                        // The product is stored unrounded, for example 1000 gives 300, whereas
                        // SetPrelSkatt passes it through CTMath.RoundDown.
                        SetField(controlNo+2, GetField(controlNo)*0.3);
                        SumAll();
                        return 1;
                    case 3:
                        SumAll();
                        return 1;
                }
            }
            SumAll();
            return 0;
        }
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            if (controlNo == 613000900)
            {
                long aktiebilagaNo = 265000001;
                long aktiebilagaFormNo = 265;
                // By default the instance number comes from GetFirstFreeMultNoInForm; it is
                // replaced below only under the conditions tested next.
                long aktiebilagaMultNo = GetFirstFreeMultNoInForm(aktiebilagaFormNo);
                Form form = FormModel.GetForm(FormNo, MultNo);

                // An existing instance is reused only when instance 0 of form 265 exists and 265
                // is not a main form: an instance already linked to this form takes priority, and
                // otherwise, for a multiple form whose free number is above 1, the first existing
                // instance is used.
                if (FormExist(aktiebilagaFormNo, 0) && CoreInfo.ApplicationInfo.FormInfo.IsMainForm(aktiebilagaFormNo) == false)
                {
                    if (FormModel.GetFirstFormLinkedToForm(aktiebilagaFormNo, form) != null)
                        aktiebilagaMultNo = FormModel.GetFirstFormLinkedToForm(aktiebilagaFormNo, form).MultNo;
                    else if (CoreInfo.ApplicationInfo.FormInfo.IsMultiple(aktiebilagaFormNo) && aktiebilagaMultNo > 1)
                        aktiebilagaMultNo = GetFirstMultNoInForm(aktiebilagaFormNo);
                }


                WinSkattMain.Instance.ShowForm(aktiebilagaFormNo, 0, MainForm.ControlNoToFieldNo(aktiebilagaNo), aktiebilagaMultNo);

                // After form 265 is shown, all of this form's links are removed and a single link
                // to the chosen instance is added.
                Form form1 = FormModel.GetForm(FormNo, MultNo);
                form1.RemoveAllLinks();
                form1.AddLink(FormModel.GetForm(aktiebilagaFormNo, aktiebilagaMultNo));

            }
            return 0;
        }

        public void GetAktiekurs(long controlNo)
        {
            GetAktiekurs(controlNo, true);
        }

        public void GetAktiekurs(long controlNo, bool quiet)
        {
        }

        public override void SetPrelSkatt()
        {
            // Covers column 2 of all 36 rows, from 613000012 to 613000362; a row whose amount is
            // zero or negative keeps its current column-4 value, and 1234 gives 370.2 before
            // rounding down.
            for (long i = 613000012; i <= 613000362; i += 10)
            {
                if (GetField(i) > 0)
                {
                        SetField(i + 2, CTMath.RoundDown(GetField(i) * 0.3));                       
                }
            }
            SumAll();
        }

        public override void SumAll()
        {


            long form613 = GetFirstMultNoInForm(613);
            double summaAktier = 0;
            double summaUtdelning = 0;
            double summaPrelSkatt = 0;

            // The totals are never reset between instances, so each instance receives the running
            // total of itself and every instance visited before it, and only the last one holds
            // the full sum; a first number of 0 skips the loop.
            while (form613 != 0)
            {

                summaAktier = summaAktier + GetLoopValues(613000012, 613000362, 10, form613, 0);
                summaUtdelning = summaUtdelning + GetLoopValues(613000013, 613000363, 10, form613, 0);
                summaPrelSkatt = summaPrelSkatt + GetLoopValues(613000014, 613000364, 10, form613, 0);

                SetField(613000812, summaAktier, form613);
                SetField(613000813, summaUtdelning, form613);
                SetField(613000814, summaPrelSkatt, form613);

                form613 = GetNextMultNoInForm(613, form613);

            }

            // Each linked form is asked to sum from 613 only when its instance 0 exists.
            if (FormExist(266, 0))
            {
                SumLinkedForms(266, 613, false);
            }

            if (FormExist(265, 0))
            {
                SumLinkedForms(265, 613, false);
            }
        }
    }
}
