using CoreCommonTypes;

namespace Forms
{
    public partial class P_K10_1
    {
        private const int RET_OK = ReturnCode.OK;

        private static class C
        {
            // K10 (205), page 1: OpenL1/OpenA2 as P_2191_1's copy of this page's EnableControls(false, 205000902, 205000903); K_delagare_nr the 205000015 that the warning manager expects to hold 205000901; Th, Ad_summa, UpphovT1, Th2938, Ag_korrigerat_arligt_avgiftsbelopp, Ae_ak_utd_fonden, Sj_kapitalandelslan, Ad_aktier_av_serie are the free numbers 205000960-967, as no other code names these boxes
            public const long ID_OpenL1 = 205000902;
            public const long ID_OpenA2 = 205000903;
            public const long ID_K_delagare_nr = 205000015;
            public const long ID_Th = 205000960;
            public const long ID_Ad_summa = 205000961;
            public const long ID_UpphovT1 = 205000962;
            public const long ID_Th2938 = 205000963;
            public const long ID_Ag_korrigerat_arligt_avgiftsbelopp = 205000964;
            public const long ID_Ae_ak_utd_fonden = 205000965;
            public const long ID_Sj_kapitalandelslan = 205000966;
            public const long ID_Ad_aktier_av_serie = 205000967;
        }
    }
}
