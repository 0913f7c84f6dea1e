using CoreCommonTypes;

namespace Forms
{
    public partial class P_K10_3
    {
        private const int RET_OK = ReturnCode.OK;

        private static class C
        {
            // K10 (205), page 3: the sold shares 205010001 that P_K10.UpdatePage3 keeps when typed in (warning manager: "sålda aktier"); OpenL1/OpenA2/OpenS1 are the free numbers 205010903-905, as no other code names these boxes (205010902 is P_K10's)
            public const long ID_Am_avyttrat_antal_andelar = 205010001;
            public const long ID_OpenL1 = 205010903;
            public const long ID_OpenA2 = 205010904;
            public const long ID_OpenS1 = 205010905;
        }
    }
}
