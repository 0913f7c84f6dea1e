using System.Xml.Linq;
using CommonWinSkattFunctions;
using CoreWarningManager;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Printing;

using CoreMainForm;
using CoreFileSerializer;

using CoreCommonTypes;
using CoreSharedResources.Dialogs;
using CoreFormModel;
using WinSkattMainClass;

using CoreInfo;
using CoreTableModel;





namespace Forms
{
    /// <summary>
    /// Preprinted form implements IForm.ProcessControl, IForm.PostProcessForm and IForm.PreProcessForm, which are methods
    /// that are called as the user changes the contents in the form.
    /// IForm.ProcessControl is called after the contents in a PreProcessControl control has been modified by the user (ie. onblur).
    /// A control is "PreProcessControl" if IsPreProcessControl() returns true. Normally, it's an editable control with links to 
    /// other controls and/or forms. IForm.PostProcessForm is called if the user has modified some contents in any PreProcessControl control in 
    /// any FormControl.
    /// IForm.ProcessRightMouseButtonDown is connected to a right mouse click event (Ctrl Shift LeftButton).
    /// IForm.PreProcessForm is called when the form is loaded into the table model, but AFTER IForm.ProcessControl and IForm.PostProcessPreprinted 
    /// has been called, with all  PreProcessControl controls temporarily marked as "not changed" and all mandatory fields temporarily 
    /// marked as "not have to be filled in". This means that all calculations and error checking on individual fields etc. should 
    /// be placed in IForm.ProcessControl. All calculations involving more than one field and error checking on more than one field etc.
    /// should be placed in IForm.PostProcessPreprinted. IForm.PreProcessForm can beused to make necessary change/modifications in tables,
    /// compare values with values in tables, make sure that "no change" really means "no change" etc, all of which may be difficult to do in 
    /// IForm.PostProcessForm, since PostProcessPreprinted is only called as the user has made some changes.
    /// 
    /// Of course it is acceptable only to use IForm.ProcessControl, as the Preprinted form will be updated through the data binding interfaces in
    /// FRExFormControl. This means that in most cases ProcessControl is all that is needed. It's simpler and easier to work with and yields pretty much
    /// the same result as using all three.
    /// </summary>
    public class P_BBF_1 : WinSkattFormWorksheet
    {


        /// <summary>
        /// Constructor used when instance is created.
        /// </summary>
        public P_BBF_1(long pageNo, long multNo) : base(pageNo, multNo)
        {
        }


        /// <summary>
        /// Called by WinSkattFormWorksheet just before an actual worksheet is printed or exited.
        /// Should be overridden (if needed) in the derived class which hides the actual worksheet.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // When neither Plug-In box is ticked, the first box is ticked by default, for each of
            // the two cars.
            if (EmptyField(700000007, GetMultNo()) && EmptyField(700000008, GetMultNo()))
            {
                SetField(700000007, "X");
            }

            if (EmptyField(700000049, GetMultNo()) && EmptyField(700000050, GetMultNo()))
            {
                SetField(700000049, "X");
            }

            SumAll();
            return 0;
        }

        /// <summary>
        /// Called by WinSkattFormWorksheet just after an actual worksheet is printed or exited.
        /// Should be overridden (if needed) in the derived class which hides the actual worksheet.
        /// </summary>
        public override int PostProcessForm()
        {
            base.PostProcessForm();
            return 0;
        }


        /// <summary>
        /// Called by WinSkattFormWorksheet just after the contents in a control has been changed and tabbed out from, only if the control is a PreProcessControl.
        /// </summary>
        /// <param name="controlNo">The control that has been changed and a PreProcessControl.</param>
        public override int ProcessControl(long controlNo)
        {

            base.ProcessControl(controlNo);

            // Fields 700000041 and 700000083 are the same field for the first and second car. A
            // value above 10000 only triggers a warning; it is still kept.
            if (controlNo == 700000041 || controlNo == 700000083)
            {
                if (GetField(controlNo) > 10000)
                {
                    QuickMessage.Show("OBS! Maxbelopp 16.000.- eller fr.om. 2018, 10.000.-", QuickMessage.Image.Exclamation);
                }
            }

            switch (controlNo)
            {
                case 700000001:
                    GetBilmodell(1);
                    UpdateCar(1);
                    break;

                case 700000007: //Plug-In
                case 700000008:
                    // The two boxes are treated as a pair: ticking one goes through
                    // ToggleCheckBoxStatusX with both numbers before the car is recalculated.
                    ToggleCheckBoxStatusX(controlNo, new[] { 700000007L, 700000008L });
                    UpdateCar(1);
                    break;

                case 700000003:
                case 700000005:
                case 700000010:
                case 700000026:
                case 700000029: //Antal månader
                case 700000032:
                case 700000035:
                case 700000038:
                case 700000041:
                    UpdateCar(1);
                    break;

                case 700000043:
                    GetBilmodell(2);
                    UpdateCar(2);
                    break;

                case 700000049: //Plug-In
                case 700000050:
                    ToggleCheckBoxStatusX(controlNo, new[] { 700000049L, 700000050L });
                    UpdateCar(2);
                    break;

                case 700000045:
                case 700000047:
                case 700000052:
                case 700000068:
                case 700000071:
                case 700000074:
                case 700000077:
                case 700000080:
                case 700000083:
                case 700000084:
                    UpdateCar(2);
                    break;

            }

            return 0;
        }

        /// <summary>
        /// Called by WinSkattFormWorksheet when the right mouse button is clicked.
        /// </summary>
        /// <param name="controlNo">The control number (given as FieldNo + constant) uniquely defining the field in which the user has clicked.</param>
        /// <param name="choice">The position (x, or 0xy or 0xyz) in the popup menu the user has clicked.</param>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // A right-click goes straight to the base button handler, so the car-list dialog below
            // is not opened.
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        /// <summary>
        /// Called when a button in the form is clicked.
        /// </summary>
        /// <param name="controlNo"></param>
        public override int ProcessButtonClicked(long controlNo)
        {
            base.ProcessButtonClicked(controlNo);

            if (controlNo == 700000001 || controlNo == 700000043)
            {
                // Both cars are recalculated after the dialog closes, unless it was cancelled.
                WinSkattDialogs.Billista.Open(controlNo);
                if (WinSkattDialogs.Billista.Cancel == false)
                {
                    UpdateCar(1);
                    UpdateCar(2);
                    UpdateCtrls();
                }
            }
            return 0;
        }


        /// <summary>
        /// A procedure to summarize all fields.
        /// </summary>
        public override void SumAll()
        {
            UpdateCar(1);
            UpdateCar(2);
        }


        public void GetBilmodell(int carCalculation)
        {
        }

        public void UpdateCar(int carCalculation)
        {
            // Car 2 uses the same field layout as car 1, shifted by adder = 42 (for example,
            // 700000001 becomes 700000043).
            int adder = 0;
            long basePrice = 44800;
            long basePriceYear = CoreCommonTypes.FormatString.StringToLong("2017");
            double fringePercent = 0.0027;
            // The rate used is whatever CTMath.MaxValue returns for 0.0027 and 0.005, not the
            // first literal on its own.
            fringePercent = CTMath.MaxValue(fringePercent, 0.005);
            double rateLastYear = 0.317;

            if (carCalculation == 1)
            {
                if (GetXField(700000008) == "X") //Plug-In
                {
                    basePrice = 45500;
                    basePriceYear = CoreCommonTypes.FormatString.StringToLong("2018");
                    fringePercent = 0.0049;
                    rateLastYear = 0.317;
                    fringePercent = CTMath.MaxValue(fringePercent, 0.005);
                }
            }

            if (carCalculation == 2)
            {
                adder = 42;
                if (GetXField(700000050) == "X") //Plug-In
                {
                    basePrice = 45500;
                    basePriceYear = CoreCommonTypes.FormatString.StringToLong("2018");
                    fringePercent = 0.0049;
                    rateLastYear = 0.317;
                    fringePercent = CTMath.MaxValue(fringePercent, 0.005);

                }
            }
            string prodYear = GetXField(700000002 + adder);
            // Only the last four characters of the year field are read. A value shorter than four
            // characters gives year 0.
            string prodYearSubstr = "0";
            int sl = prodYear.Length;
            if (sl >= 4)
                prodYearSubstr = prodYear.Substring(sl - 4, 4);

            long prodYearNo = CoreCommonTypes.FormatString.StringToLong(prodYearSubstr);
            double price75PBB = basePrice * 7.5;
            // Field 5 is copied to field 6, and field 6 is then added to the price in field 3.
            SetField(700000006 + adder, GetField(700000005 + adder));
            double fringePrice;
            if (GetField(700000003 + adder) != 0)
            {
                double yearPrice = GetField(700000003 + adder) + GetField(700000006 + adder);
                // When box 10 is ticked and the car is more than five years older than
                // basePriceYear, the price is raised to at least four times the base. For example,
                // 4 * 44800 = 179200.
                if (yearPrice < basePrice * 4 && prodYearNo < (basePriceYear - 5) && IsXSet(700000010 + adder))
                {
                    yearPrice = basePrice * 4;
                }
                SetField(700000009 + adder, yearPrice);
            }
            else
            {
                SetZeroField(700000009 + adder);
            }
            fringePrice = GetField(700000009 + adder);
            SetField(700000085 + adder, rateLastYear * 100);
            SetReadOnlyOnControl(700000085 + adder, true, true);
            // For example, 44800 * 0.317 = 14201.6, which is truncated to 14201.
            SetField(700000012 + adder, CTMath.TruncValue(basePrice * rateLastYear));
            if (fringePrice > 0)
            {
                double taxableFringe = fringePercent * 0.75 * fringePrice;
                SetField(700000015 + adder, taxableFringe);
                if (fringePrice > price75PBB)
                {
                    // This works out to price75PBB * 0.09: 9% up to 7.5 times the base (7.5 *
                    // 44800 = 336000), and 20% on the part above it. A price of 400000 gives 30240
                    // and 12800.
                    SetField(700000018 + adder, ((fringePrice - (fringePrice - price75PBB)) * 0.09));
                    SetField(700000021 + adder, ((fringePrice - price75PBB) * 0.2));
                }
                else
                {
                    SetField(700000018 + adder, (fringePrice * 0.09));
                    SetZeroField(700000021 + adder);
                }
                double yearSum;
                yearSum = GetField(700000012 + adder, GetMultNo()) + GetField(700000015 + adder, GetMultNo()) + GetField(700000018 + adder, GetMultNo()) + GetField(700000021 + adder, GetMultNo());

                SetField(700000024 + adder, CTMath.RoundDown(100, GetField(700000012 + adder, GetMultNo()) + GetField(700000015 + adder, GetMultNo()) + GetField(700000018 + adder, GetMultNo()) + GetField(700000021 + adder, GetMultNo())), GetMultNo());
                // When field 26 is 3000 or more, a quarter of the yearly sum goes into field 27.
                if (GetField(700000026 + adder, GetMultNo()) >= 3000)
                {
                    SetField(700000027 + adder, 0.25 * yearSum, GetMultNo());
                }
                else
                {
                    SetZeroField(700000027 + adder);
                }
                SetZeroField(700000030 + adder);
                // Only a month count from 1 to 11 reduces the value, by (12 - months) / 12 of the
                // yearly sum less field 27. For example, 9 months removes 3/12. A count of 0, or
                // of 12 or more, leaves field 30 at 0.
                if (GetField(700000029 + adder) > 0 && GetField(700000029 + adder) < 12)
                {
                    if (GetField(700000027 + adder) == 0)
                    {
                        SetField(700000030 + adder, CTMath.Round(yearSum) * (12 - GetField(700000029 + adder)) / 12);
                    }
                    else
                    {
                        SetField(700000030 + adder, CTMath.Round(yearSum - GetField(700000027 + adder)) * (12 - GetField(700000029 + adder)) / 12);
                    }
                }
                SetField(700000033 + adder, GetField(700000032 + adder, GetMultNo()), GetMultNo());
                SetField(700000036 + adder, GetField(700000035 + adder, GetMultNo()), GetMultNo());
                SetField(700000039 + adder, GetField(700000038 + adder, GetMultNo()) * 1.2, GetMultNo());
                // The result is rounded down by CTMath.RoundDown with 100, in the same way as
                // field 24.
                SetField(700000042 + adder, CTMath.RoundDown(100, yearSum - GetField(700000027 + adder, GetMultNo()) - GetField(700000030 + adder, GetMultNo()) + GetField(700000033 + adder, GetMultNo()) - GetField(700000036 + adder, GetMultNo()) + GetField(700000039 + adder, GetMultNo()) - GetField(700000041 + adder, GetMultNo())), GetMultNo());
            }
            else
            {
                // Without a price, every computed field is cleared, so values from an earlier
                // price do not linger.
                SetZeroField(700000015 + adder);
                SetZeroField(700000018 + adder);
                SetZeroField(700000021 + adder);
                SetZeroField(700000024 + adder);
                SetZeroField(700000027 + adder);
                SetZeroField(700000030 + adder);
                SetZeroField(700000033 + adder);
                SetZeroField(700000036 + adder);
                SetZeroField(700000039 + adder);
                SetZeroField(700000042 + adder);
            }
        }

    }
}
