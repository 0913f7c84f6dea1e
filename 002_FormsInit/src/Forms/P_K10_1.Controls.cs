using CoreCommonTypes;

namespace Forms
{
    public partial class P_K10_1
    {
        private const int RET_OK = ReturnCode.OK;

        private static class C
        {
            // K10 (205), page 1: OpenL1/OpenA2 as P_2191_1's copy of this page's EnableControls(false, 205000902, 205000903); K_delagare_nr the 205000015 that the warning manager expects to hold 205000901
            public const long ID_OpenL1 = 205000902;
            public const long ID_OpenA2 = 205000903;
            public const long ID_K_delagare_nr = 205000015;
        }
    }
}
