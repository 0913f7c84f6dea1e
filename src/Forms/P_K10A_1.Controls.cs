using CoreCommonTypes;

namespace Forms
{
    public partial class P_K10A_1
    {
        private const int RET_OK = ReturnCode.OK;

        private static class C
        {
            // K10A (207), page 1: the barcodes stand at field 799 of each page, as P_K10 writes 205000799/205005799; TAXATION_YEAR, PERSON_NO (207000960/961) and OpenF4/OpenA2 (207000902/903) are free numbers, as no other code names these boxes
            public const long ID_OVER1_LINE1_BARCODE = 207000799;
            public const long ID_OVER2_LINE1_BARCODE = 207005799;
            public const long ID_TAXATION_YEAR = 207000960;
            public const long ID_PERSON_NO = 207000961;
            public const long ID_OpenF4 = 207000902;
            public const long ID_OpenA2 = 207000903;
        }
    }
}
