/*
 * Fills in a worksheet page that derives from P_K12. When the page opens it sets a barcode field
 * and a person-number field. It then reacts to edits on particular controls: it checks a person
 * number, checks a percentage, or toggles one of two checkbox pairs. Most edits end with the
 * inherited UpdatePage2 so the page is recalculated.
 */
using CoreCommonTypes;
using CoreFormModel;
using CoreInfo;
using CoreMainForm;
using CoreTableModel;
using CoreSharedResources;
using CommonWinSkattFunctions;
using WinSkattMainClass;

namespace Forms
{
    public class P_K12_2 : P_K12
    {
        public P_K12_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        { }

        #region Methods

        /// <summary>
        /// The base setup runs first. The two field writes come next, and UpdatePage2 runs last, so
        /// the recalculation happens after both values are written.
        /// </summary>
        public override int PreProcessForm()
        {
            base.PreProcessForm();

            // Set barcode
            SetField(206005799L, ApplicationInfo.FormInfo.GetWorkSheetBarCode(206L, "2"));

            // Orginis number
            SetField(206005004L, WinSkattMain.Instance.BasInfo.PersonNo);

            UpdatePage2();

            return 0;
        }

        public override int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        /// <summary>
        /// The base handler runs for every control. The switch only adds work for the listed
        /// controls, and any other control gets the base handling alone. Every branch except the
        /// person-number check on 206005002 ends in UpdatePage2.
        /// </summary>
        public override int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            switch (controlNo)
            {
                case 206005002L:
                    CheckPersonNumber(controlNo, 0);
                    break;
                case 206005030L:
                case 206005031L:
                    // The clicked box is passed together with its partner in the pair
                    // 206005030/206005031 to ToggleCheckBoxStatusX, and the page is then
                    // recalculated.
                    base.ToggleCheckBoxStatusX(controlNo, new long[] { 206005030L, 206005031L });
                    UpdatePage2();
                    break;
                case 206005032L:
                    base.CheckPercent(controlNo, 0);
                    UpdatePage2();
                    break;
                case 206005040L:
                case 206005041L:
                case 206005042L:
                case 206005043L:
                case 206005044L:
                case 206005045L:
                case 206005046L:
                case 206005049L:
                case 206005056L:
                case 206005057L:
                    UpdatePage2();
                    break;
                case 206005060L:
                case 206005061L:
                    // This pair uses ToggleCheckBoxStatus, not the X variant used for
                    // 206005030/206005031.
                    base.ToggleCheckBoxStatus(controlNo, new long[] { 206005060L, 206005061L });
                    UpdatePage2();
                    break;
                case 206005062L:
                case 206005063L:
                    UpdatePage2();
                    break;
            }

            return 0;
        }

        /// <summary>
        /// A right-click on this page is handled by the base class's button-click handler.
        /// </summary>
        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            base.ProcessButtonClicked(controlNo);
            return 0;
        }

        public override int ProcessLeftButtonClicked(long controlNo)
        {
            base.ProcessLeftButtonClicked(controlNo);
            return 0;
        }

        #endregion
    }
}
