/*
 * Worksheet page that, on load, copies the name, a combined address line, the person number and
 * the telephone number from WinSkattMain.Instance.BasInfo into four fields, and handles three
 * check boxes as one group. The other handlers defer to WinSkattFormWorksheet, and right presses
 * are routed to the ordinary button-click handler.
 */
namespace Forms
{
    public class P_2600_1 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_2600_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        public override int PreProcessForm()
        {
            base.PreProcessForm();

            SetField(384000020L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.Name);
            // The address field gets the street, a comma and a space, then the zip code, a space
            // and the city. When StreetAdress is empty, the street and the comma are left out, so
            // the line does not begin with a separator.
            if (WinSkattMainClass.WinSkattMain.Instance.BasInfo.StreetAdress.Length > 0)
            {
                SetField(384000021L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.StreetAdress + ", " + WinSkattMainClass.WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMainClass.WinSkattMain.Instance.BasInfo.City);
            }
            else
            {
                SetField(384000021L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.ZipCode + " " + WinSkattMainClass.WinSkattMain.Instance.BasInfo.City);
            }
            SetField(384000022L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.PersonNo);
            SetField(384000023L, WinSkattMainClass.WinSkattMain.Instance.BasInfo.TelephoneNo);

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
                case 384000030L:
                case 384000031L:
                case 384000032L:
                    // Whichever of the three check boxes was processed, ToggleCheckBoxStatusX
                    // receives that control together with the full group of three.
                    ToggleCheckBoxStatusX(controlNo, new long[] { 384000030, 384000031, 384000032 });
                    break;

                default:
                    break;
            }
            return 0;
        }

        public override int ProcessRightMouseButtonDown(long controlNo, long choice)
        {

            // The choice argument is ignored, so a right press is handled exactly like a button
            // click on the same control.
            ProcessButtonClicked(controlNo);

            return 0;
        }
    }
}
