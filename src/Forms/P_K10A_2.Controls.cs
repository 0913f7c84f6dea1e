using CoreCommonTypes;

namespace Forms
{
    public partial class P_K10A_2
    {
        private const int RET_OK = ReturnCode.OK;

        private static class C
        {
            // K10A (207), page 2: the barcode stands at field 799, as P_K10 writes 205005799; PERSON_NO_COPY, SCB_KOD (207005960/961) and OpenD9/OpenF4/OpenA2 (207005902-904) are free numbers, as no other code names these boxes
            public const long ID_OVER2_LINE2_BARCODE = 207005799;
            public const long ID_PERSON_NO_COPY = 207005960;
            public const long ID_SCB_KOD = 207005961;
            public const long ID_OpenD9 = 207005902;
            public const long ID_OpenF4 = 207005903;
            public const long ID_OpenA2 = 207005904;
        }
    }
}
