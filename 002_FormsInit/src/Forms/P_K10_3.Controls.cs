using CoreCommonTypes;

namespace Forms
{
    public partial class P_K10_3
    {
        private const int RET_OK = ReturnCode.OK;

        private static class C
        {
            // K10 (205), page 3: the sold shares 205010001 that P_K10.UpdatePage3 keeps when typed in (warning manager: "sålda aktier")
            public const long ID_Am_avyttrat_antal_andelar = 205010001;
        }
    }
}
