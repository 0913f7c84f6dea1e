using CoreCommonTypes;

namespace Forms
{
    public partial class P_K12_1
    {
        private const int RET_OK = ReturnCode.OK;

        private static class C
        {
            // K12 (206), page 1: 206000016 is the one automatic field of P_K12 (from 206000010) and goes to the main form; barcodes stand at field 799 of each page; TAR (the tax year) is the free number 206000960, as no other code names that box
            public const long ID_Barcode = 206000799;
            public const long ID_De_invald_automatik = 206000016;
            public const long ID_TAR = 206000960;
        }
    }
}
