namespace CommonWinSkattFunctions
{
    /// <summary>
    /// Control numbers of the fields of the debiting plan P_DEBABHB (form 846, one page):
    /// P_DEBABHB_n is field n of page 846000.
    /// </summary>
    public static class WinSkattCommonMethods
    {
        public const long P_DEBABHB_9 = 846000009;
        public const long P_DEBABHB_10 = 846000010;
        public const long P_DEBABHB_11 = 846000011;
        public const long P_DEBABHB_12 = 846000012;
        public const long P_DEBABHB_13 = 846000013;
        public const long P_DEBABHB_14 = 846000014;
        public const long P_DEBABHB_25 = 846000025;
        public const long P_DEBABHB_27 = 846000027;
        public const long P_DEBABHB_28 = 846000028;
        public const long P_DEBABHB_30 = 846000030;
        public const long P_DEBABHB_60 = 846000060;
        public const long P_DEBABHB_70 = 846000070;
        public const long P_DEBABHB_71 = 846000071;
        public const long P_DEBABHB_72 = 846000072;
        public const long P_DEBABHB_73 = 846000073;
        public const long P_DEBABHB_74 = 846000074;
        public const long P_DEBABHB_75 = 846000075;
        public const long P_DEBABHB_76 = 846000076;
        public const long P_DEBABHB_77 = 846000077;
        public const long P_DEBABHB_78 = 846000078;
        public const long P_DEBABHB_79 = 846000079;
        public const long P_DEBABHB_80 = 846000080;
        public const long P_DEBABHB_81 = 846000081;
        public const long P_DEBABHB_90 = 846000090;
        public const long P_DEBABHB_91 = 846000091;
    }
}
