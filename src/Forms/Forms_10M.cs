/*
 * Defines worksheet page classes that plug into the WinSkattFormWorksheet event hooks and return 0
 * from each hook. P_K10M_1 rebuilds its form-211 fields from the form-205 instance that has the
 * same MultNo: it copies a fixed set of values, stamps four worksheet barcodes, clears two
 * alternative field blocks, and then refills only one block, chosen by marks 211000007 and
 * 211000008. P_K10M_2 to P_K10M_4 only pass every event on to the base class. P_K11_1 caps the
 * investment deduction it is given, feeds form 249 into form 102 through SumLinkedForms, and opens
 * form 102 at a fixed field when one of its link controls is clicked.
 */
using System.Windows.Controls;
using System.Windows;
using System.Windows.Ink;
using ActiproSoftware.Windows.Controls.Navigation;
using ActiproSoftware.Windows;

using CoreConversionManager;
using CoreCommonTypes;
using CoreUtilities;
using CoreInfo;
using CoreImportExport;
using CorePrintEngine;
using CommonWinSkattFunctions;
using CoreFormModel;
using CoreMainForm;
using CoreSharedResources;
using CoreSharedResources.Dialogs;
using Dialogs = CoreSharedResources.Dialogs;
using static CoreInfo.ApplicationInfo;
using WinSkattMainClass;

namespace Forms
{
    /// <summary>
    /// First worksheet page, whose fields are derived from form 205 each time the page is
    /// pre-processed.
    /// </summary>
    public class P_K10M_1 : WinSkattFormWorksheet
    {
        public P_K10M_1(long pageNo, long multNo) : base(pageNo, multNo) {}
        /// <summary>
        /// The base pre-processing runs first, then SumAll. Because of this, the copied values are
        /// rebuilt from form 205 every time the page is prepared, and anything typed directly into
        /// those fields is replaced.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            SumAll();
            return 0;
        }
        public override int PostProcessForm() // After the form is processed
        {
            base.PostProcessForm();
            return 0;
        }
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            return 0;
        }
        /// <summary>
        /// A right-button press is passed to the base ProcessButtonClicked with only the control
        /// number. The choice argument is not used.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
        /// <summary>
        /// Runs in this order: copy the values that are always needed, overwrite the four barcode
        /// fields, clear both alternative blocks, then copy one block. The reset must come before
        /// the conditional copies, because if it ran after them it would wipe the block that was
        /// just filled.
        /// </summary>
        public override void SumAll()
        {
            // The copies below read form 205 at this page's own instance number, so the data comes
            // from the matching instance when a form has several.
            long tempMultNo = MultNo;

        // Copy field values and barcodes
            // GetXField is used for mark-style fields and GetField for values. Keep the same
            // getter as the source field when adding rows, since IsXSet below tests 211000007 and
            // 211000008.
            SetField(211000001, GetXField(205000001, tempMultNo));
            SetField(211000002, GetXField(205000002, tempMultNo));
            SetField(211000003, GetXField(205000003, tempMultNo));
            SetField(211000004, GetXField(205000004, tempMultNo));
            SetField(211000005, GetXField(205000005, tempMultNo));
            SetField(211000006, GetXField(205000006, tempMultNo));
            SetField(211000007, GetField(205000007, tempMultNo));
            SetField(211000008, GetField(205000008, tempMultNo));
            SetField(211000010, GetField(205000010, tempMultNo));
            SetField(211000011, GetField(205000011, tempMultNo));
            SetField(211000920, GetField(205000920, tempMultNo));
            SetField(211000921, GetField(205000921, tempMultNo));
            SetField(211000799, GetXField(205000799, tempMultNo));
            SetField(211005005, GetXField(205005005, tempMultNo));
            SetField(211005799, GetXField(205005799, tempMultNo));

            SetField(211010001, GetField(205010001, tempMultNo));
            SetField(211010002, GetXField(205010002, tempMultNo));
            SetField(211010005, GetXField(205010005, tempMultNo));
            SetField(211010010, GetField(205010010, tempMultNo));
            SetField(211010011, GetField(205010011, tempMultNo));
            SetField(211010012, GetField(205010012, tempMultNo));
            SetField(211010013, GetField(205010013, tempMultNo));
            SetField(211010014, GetField(205010014, tempMultNo));
            SetField(211010020, GetField(205010020, tempMultNo));
            SetField(211010021, GetField(205010021, tempMultNo));
            SetField(211010022, GetField(205010022, tempMultNo));
            SetField(211010023, GetField(205010023, tempMultNo));
            SetField(211010024, GetField(205010024, tempMultNo));
            SetField(211010030, GetField(205010030, tempMultNo));
            SetField(211010032, GetField(205010032, tempMultNo));
            SetField(211010033, GetField(205010033, tempMultNo));
            SetField(211010040, GetField(205010040, tempMultNo));
            SetField(211010041, GetField(205010041, tempMultNo));
            SetField(211010042, GetField(205010042, tempMultNo));
            SetField(211010050, GetXField(205010050, tempMultNo));
            SetField(211010130, GetXField(205010130, tempMultNo));
            SetField(211010131, GetXField(205010131, tempMultNo));
            SetField(211010799, GetXField(205010799, tempMultNo));

            SetField(211015005, GetXField(205015005, tempMultNo));
            SetField(211015002, GetXField(205015002, tempMultNo));
            SetField(211015010, GetField(205015010, tempMultNo));
            SetField(211015011, GetField(205015011, tempMultNo));
            SetField(211015013, GetField(205015013, tempMultNo));
            SetField(211015020, GetXField(205015020, tempMultNo));
            SetField(211015021, GetXField(205015021, tempMultNo));
            SetField(211015022, GetXField(205015022, tempMultNo));
            SetField(211015120, GetField(205015120, tempMultNo));
            SetField(211015124, GetField(205015124, tempMultNo));
            SetField(211015125, GetField(205015125, tempMultNo));
            SetField(211015131, GetField(205015131, tempMultNo));
            SetField(211015143, GetField(205015143, tempMultNo));
            SetField(211015150, GetField(205015150, tempMultNo));
            SetField(211015151, GetField(205015151, tempMultNo));
            SetField(211015152, GetField(205015152, tempMultNo));
            SetField(211015153, GetField(205015153, tempMultNo));
            SetField(211015159, GetField(205015159, tempMultNo));
            SetField(211015160, GetField(205015160, tempMultNo));
            SetField(211015799, GetXField(205015799, tempMultNo));
            // These assignments come after the copies of 211000799, 211005799, 211010799 and
            // 211015799 earlier in this method, so the barcode values from FormInfo are the ones
            // left in those four fields.
            SetField(211000799, FormInfo.GetWorkSheetBarCode(211, "1"));
            SetField(211005799, FormInfo.GetWorkSheetBarCode(211, "2"));
            SetField(211010799, FormInfo.GetWorkSheetBarCode(211, "3"));
            SetField(211015799, FormInfo.GetWorkSheetBarCode(211, "4"));

            // Clears every field of both alternative blocks, so a block that the current marks do
            // not select keeps no value from an earlier run.
            ResetValues();

            // This condition reduces to "211000007 set or 211000008 not set". The branch below it
            // is the exact complement, so exactly one block is copied. Examples: with both marks
            // set, or with neither set, this first block is copied. With only 211000008 set, the
            // second block is copied.
            if (IsXSet(211000007) || (!IsXSet(211000007) && !IsXSet(211000008)))
                {

            SetField(211000012, GetField(205000012, tempMultNo));
            SetField(211000013, GetField(205000013, tempMultNo));
            SetField(211000014, GetField(205000014, tempMultNo));
            SetField(211000018, GetField(205000018, tempMultNo));
            SetField(211000019, GetField(205000019, tempMultNo));
            SetField(211000020, GetField(205000020, tempMultNo));
            SetField(211000021, GetField(205000021, tempMultNo));
            SetField(211000022, GetField(205000022, tempMultNo));
            SetField(211000023, GetField(205000023, tempMultNo));
            SetField(211000024, GetField(205000024, tempMultNo));
            SetField(211000025, GetField(205000025, tempMultNo));
            SetField(211000030, GetField(205000030, tempMultNo));
            SetField(211000031, GetField(205000031, tempMultNo));
            SetField(211000033, GetField(205000033, tempMultNo));
            SetField(211000040, GetField(205000040, tempMultNo));
            SetField(211000041, GetField(205000041, tempMultNo));
            SetField(211000035, GetField(205000035, tempMultNo));

                }

            // Reached only when 211000008 is set and 211000007 is not. In that case the first
            // block stays cleared by ResetValues.
            if (!IsXSet(211000007) && (IsXSet(211000008)))
            {

            SetField(211005001, GetField(205005001, tempMultNo));
            SetField(211005002, GetField(205005002, tempMultNo));
            SetField(211005003, GetField(205005003, tempMultNo));
            SetField(211005004, GetField(205005004, tempMultNo));
            SetField(211005009, GetField(205005009, tempMultNo));
            SetField(211005010, GetField(205005010, tempMultNo));
            SetField(211005050, GetField(205005050, tempMultNo));
            SetField(211005051, GetField(205005051, tempMultNo));
            SetField(211005052, GetField(205005052, tempMultNo));
            SetField(211005053, GetField(205005053, tempMultNo));
            SetField(211005054, GetField(205005054, tempMultNo));
            SetField(211005055, GetField(205005055, tempMultNo));
            SetField(211005060, GetField(205005060, tempMultNo));
            SetField(211005061, GetField(205005061, tempMultNo));
            SetField(211005063, GetField(205005063, tempMultNo));
            SetField(211005070, GetField(205005070, tempMultNo));
            SetField(211005071, GetField(205005071, tempMultNo));
            SetField(211005064, GetField(205005064, tempMultNo));

            }
        }
        /// <summary>
        /// Sets each target field of both conditional blocks in SumAll to null. Keep this list in
        /// step with those two blocks: a field added to a block but not here would keep a stale
        /// value after the marks change.
        /// </summary>
        private void ResetValues()
            {
            SetField(211000012, null);
            SetField(211000013, null);
            SetField(211000014, null);
            SetField(211000018, null);
            SetField(211000019, null);
            SetField(211000020, null);
            SetField(211000021, null);
            SetField(211000022, null);
            SetField(211000023, null);
            SetField(211000024, null);
            SetField(211000025, null);
            SetField(211000030, null);
            SetField(211000031, null);
            SetField(211000033, null);
            SetField(211000040, null);
            SetField(211000041, null);
            SetField(211000035, null);

            SetField(211005001, null);
            SetField(211005002, null);
            SetField(211005003, null);
            SetField(211005004, null);
            SetField(211005009, null);
            SetField(211005010, null);
            SetField(211005050, null);
            SetField(211005051, null);
            SetField(211005052, null);
            SetField(211005053, null);
            SetField(211005054, null);
            SetField(211005055, null);
            SetField(211005060, null);
            SetField(211005061, null);
            SetField(211005063, null);
            SetField(211005070, null);
            SetField(211005071, null);
            SetField(211005064, null);
            
            }
    }

    /// <summary>
    /// Passes each event straight to the base worksheet. As in the other pages, a right-button
    /// press is routed to ProcessButtonClicked.
    /// </summary>
    public class P_K10M_2: WinSkattFormWorksheet
    {
        public P_K10M_2(long pageNo, long multNo) : base(pageNo, multNo) {}
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            return 0;
        }
        public override int PostProcessForm() // After the form is processed
        {
            base.PostProcessForm();
            return 0;
        }
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            return 0;
        }
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
    /// <summary>
    /// Same pass-through behaviour as P_K10M_2, with no page-specific logic.
    /// </summary>
    public class P_K10M_3: WinSkattFormWorksheet
    {
        public P_K10M_3(long pageNo, long multNo) : base(pageNo, multNo) {}
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            return 0;
        }
        public override int PostProcessForm() // After the form is processed
        {
            base.PostProcessForm();
            return 0;
        }
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            return 0;
        }
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
    /// <summary>
    /// Same pass-through behaviour as P_K10M_2, with no page-specific logic.
    /// </summary>
    public class P_K10M_4: WinSkattFormWorksheet
    {
        public P_K10M_4(long pageNo, long multNo) : base(pageNo, multNo) {}
        public override int PreProcessForm()
        {
            base.PreProcessForm();
            return 0;
        }
        public override int PostProcessForm() // After the form is processed
        {
            base.PostProcessForm();
            return 0;
        }
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            return 0;
        }
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
    /// <summary>
    /// Worksheet page with field numbers in the 249 range. It limits the deduction that is
    /// requested, feeds its values into form 102, and links to form 102.
    /// </summary>
    public class P_K11_1 : WinSkattFormWorksheet
    {
        public P_K11_1(long pageNo, long multNo) : base(pageNo, multNo) {}
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetBeskattningsAr(249000010, false);
            // SumAll is overridden further down in this class with an empty body, so this call
            // performs no summing on this page.
            SumAll();   // summer all fields

            // Each link control gets a label here. The click handling for controls 249000900 to
            // 249000904 is in ProcessLeftButtonClicked.
            SetHyperlinkText(249000900, "8.7"); // Ange W till Av outnyttj.invdrag
            SetHyperlinkText(249000901, "7.4"); // Ange W till Erhållna nedsättningar av intäkter
            SetHyperlinkText(249000902, "7.4"); // Ange W till Erhållna bidrag
            SetHyperlinkText(249000903, "7.4"); // Ange W till Erhållna undsättningsbidrag
            SetHyperlinkText(249000904, "7.4"); // Ange W till Erhållna nedsättningar av intäkter

            return 0;
        }
        public override int PostProcessForm() // After the form is processed
        {
            base.PostProcessForm();
            return 0;
        }
        /// <summary>
        /// The base handler runs first. The switch then reacts only to the control that was just
        /// edited, and every other control falls through to the default case.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);
            switch (controlNo)
            {
                case 249000031: //Personnr
                    CheckPersonNumber(controlNo, 0);
                    break;
                case 249000040: //investaravdragsgrundande utgifter max 1300000
                    // The cap in 249000041 is half of the entered amount, but never more than
                    // 650000. For example, 1000000 gives 500000, while 1500000 gives 750000, which
                    // is limited to 650000.
                    SetField(249000041, CTMath.MinValue(GetField(controlNo) * 0.5, 650000));
                    break;

                case 249000042: //investeraavdr som sökes
                    // The amount that is requested is checked against the cap already computed
                    // from 249000040. The message shows the cap, and the field is then lowered to
                    // it, so no value above the cap is passed on.
                    if (GetField(controlNo) > GetField(249000041))
                        {
                        Dialogs.QuickMessage.Show("Investeravdraget får maximalt uppgå till " + GetField(249000041) + " kr enligt 1.2 ovan","");
                        SetField(controlNo, GetField(249000041));
                        }
                    // This runs whether or not the value was clamped, so form 102 always receives
                    // the final amount.
                    SumLinkedForms(102, 249);
                    break;

                case 249000050: //Outnyttjat investeringsavdrag KR01
                case 249000060: //Erhållna nedsättningar av intäkter
                case 249000070: //Erhållna bidrag
                case 249000080: //Erhållna undsättningsbidrag
                    // These four inputs have no local rule. Each edit only sends form 249 values
                    // into form 102 again.
                    SumLinkedForms(102, 249);
                    break;

                default:
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
        /// <summary>
        /// After base handling, only the five link controls 249000900 to 249000904 trigger
        /// navigation. Any other control just returns 0.
        /// </summary>
        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            
            if (controlNo >= 249000900 && controlNo <= 249000904)
                {
                long linkTo = 0;
                // Control 249000900 opens form 102 at field 102000068. The other four links,
                // 249000901 to 249000904, all open it at 102000042.
                if (controlNo == 249000900)
                    linkTo = 102000068;
                else
                    linkTo = 102000042;

                // The target control number is converted with MainForm.ControlNoToFieldNo before
                // ShowForm opens form 102.
                WinSkattMain.Instance.ShowForm(102, 0, MainForm.ControlNoToFieldNo(linkTo), 1);
                }
            return 0;
        }

        /// <summary>
        /// Returns null for every control, whatever control number it is given.
        /// </summary>
        public override string[] ProcessDynamicContextPopUpMenuItems(long controlNo)
        {
            return null;
        }

        /// <summary>
        /// Intentionally empty override. It replaces the base SumAll for this page, so the call in
        /// PreProcessForm reaches this body.
        /// </summary>
        public override void SumAll()
        {
        }
    }
}
