using CommonWinSkattFunctions;

namespace Forms
{
    /// <summary>
    /// This page only passes events through to the base worksheet, like the P_SBNYD pages.
    /// </summary>
    public class P_BSNYD_1 : WinSkattFormWorksheet
    {
        public P_BSNYD_1(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        override public int PreProcessForm()
        {
            base.PreProcessForm();

            return 0;
        }

        override public int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        override public int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            return 0;
        }

        override public int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // A right click is handled as a button click.
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// This page only passes events through to the base worksheet, like the P_SBNYD pages.
    /// </summary>
    public class P_BSNYD_2 : WinSkattFormWorksheet
    {
        public P_BSNYD_2(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        override public int PreProcessForm()
        {
            base.PreProcessForm();

            return 0;
        }

        override public int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        override public int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            return 0;
        }

        override public int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // A right click is handled as a button click.
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// This page only passes events through to the base worksheet, like the P_SBNYD pages.
    /// </summary>
    public class P_BSNYD_3 : WinSkattFormWorksheet
    {
        public P_BSNYD_3(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        override public int PreProcessForm()
        {
            base.PreProcessForm();

            return 0;
        }

        override public int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        override public int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            return 0;
        }

        override public int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // A right click is handled as a button click.
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// This page only passes events through to the base worksheet, like the P_SBNYD pages.
    /// </summary>
    public class P_BSNYD_4 : WinSkattFormWorksheet
    {
        public P_BSNYD_4(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        override public int PreProcessForm()
        {
            base.PreProcessForm();

            return 0;
        }

        override public int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        override public int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            return 0;
        }

        override public int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // A right click is handled as a button click.
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }

    /// <summary>
    /// This page only passes events through to the base worksheet, like the P_SBNYD pages.
    /// </summary>
    public class P_BSNYD_5 : WinSkattFormWorksheet
    {
        public P_BSNYD_5(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        override public int PreProcessForm()
        {
            base.PreProcessForm();

            return 0;
        }

        override public int PostProcessForm()
        {
            base.PostProcessForm();

            return 0;
        }

        override public int ProcessControl(long controlNo)
        {
            base.ProcessControl(controlNo);

            return 0;
        }

        override public int ProcessRightMouseButtonDown(long controlNo, long choice)
        {
            // A right click is handled as a button click.
            base.ProcessButtonClicked(controlNo);
            return 0;
        }
    }
}
