using CoreCommonTypes;

namespace Forms
{
    public partial class P_K10_2
    {
        private const int RET_OK = ReturnCode.OK;

        private static class C
        {
            // K10 (205): P_K10 copies 205000020 to 205005050/060 when 205005007 is ticked and keeps a typed 205005050, as this page does the other way; 205000030 = 205000020; OpenL1/OpenA2 (205005903/904) and Beskattningsbart_lagenhetsandel_av_taxvardeandrintressen (205005960) are free numbers, as no other code names these boxes (205005902 is the warning manager's)
            public const long ID_Au_ja32 = 205005007;
            public const long ID_Tax_ok = 205005050;
            public const long ID_Taxeringsvarde_ok = 205005060;
            public const long ID_Ad_arligen_forvarvat = 205000020;
            public const long ID_Ad_ingangsvarde = 205000030;
            public const long ID_OpenL1 = 205005903;
            public const long ID_OpenA2 = 205005904;
            public const long ID_Beskattningsbart_lagenhetsandel_av_taxvardeandrintressen = 205005960;
        }
    }
}
