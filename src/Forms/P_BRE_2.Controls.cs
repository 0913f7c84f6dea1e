namespace Forms
{
    public partial class P_BRE_2
    {
        // Form 185, page 2: P_BRE ticks 185005001-004 and sets the rate 185005021 as this page does with N0001-N0004 and N0021.
        public const long CONTROL_N0001 = 185005001;
        public const long CONTROL_N0002 = 185005002;
        public const long CONTROL_N0003 = 185005003;
        public const long CONTROL_N0004 = 185005004;
        public const long CONTROL_N0021 = 185005021;
        public const long CONTROL_N0039 = 185005039;
        public const long CONTROL_N0901 = 185005901;
    }
}
