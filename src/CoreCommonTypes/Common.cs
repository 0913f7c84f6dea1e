namespace CoreCommonTypes
{
    /// <summary>
    /// Named constants for the numbers and signs the dialogs use: column and list indexes, the
    /// '_' between a depå's percentage and its name ("50_Depå"), and the signs a depå name may
    /// not hold.
    /// </summary>
    public static class Common
    {
        public const int IntVar0 = 0;
        public const int IntVar1 = 1;
        public const int IntVar2 = 2;
        public const int IntVar9 = 9;
        public const int IntVar32 = 32;
        public const int IntVar100 = 100;

        public const char Char95 = '_';
        public const string PercentSign = "%";
        public const string Plus = "+";
        public const string QuestionMark = "?";
        public const string Hash = "#";
        public const string Apostrofe = "'";
        public const string Less = "<";
        public const string Greater = ">";
        public const string Slash = "/";
    }
}
