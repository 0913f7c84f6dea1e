/*
 * Gives page 1 of form 2199 named box identifiers and a local success code. The ids are constants
 * in the nested class C, so page code can write C.ID_... instead of bare numbers. Every id carries
 * the 110 prefix followed by a six-digit box number; for example, 110000116 is box 116.
 */
using CoreCommonTypes;

namespace Forms
{
    public partial class P_2199_1
    {
        /// <summary>
        /// Being const, this takes the value of ReturnCode.OK when compiled, so page methods can
        /// return RET_OK by its short name.
        /// </summary>
        private const int RET_OK = ReturnCode.OK;

        /// <summary>
        /// Holds only constants and, being private and nested, can be reached only from code of
        /// P_2199_1 in any of its partial files.
        /// </summary>
        private static class C
        {
            // 2199 (110), page 1: beslutad_andel/allvert are the 110000033/110000042 that P_1 sums into 7.3 (102000046), the two results with a 7.3 link; 110000101-129 and 110000901/902 are free numbers, as no other code names these boxes
            public const long ID_beslutad_andel = 110000033;
            public const long ID_allvert = 110000042;
            public const long ID_bostadsratt = 110000101;
            public const long ID_fritidshus = 110000102;
            public const long ID_alstergard_och_jaktratt = 110000103;
            public const long ID_ratt_till_fangst_och_fiske = 110000104;
            public const long ID_ovrigt = 110000105;
            public const long ID_avyttring = 110000106;
            public const long ID_ej_avyttring = 110000107;
            public const long ID_uppgift_vilket_ar_aterlamnat = 110000108;
            public const long ID_intaktsbelopp_medlemskap = 110000109;
            public const long ID_intakt = 110000110;
            public const long ID_intakt_fran_2199_2 = 110000111;
            public const long ID_intaktsbelopp_aktier_i_fastighet = 110000112;
            public const long ID_forsaljningsvarde = 110000113;
            public const long ID_andel_i_overskott = 110000114;
            public const long ID_ovrigt_allvert = 110000115;
            /// <summary>
            /// ID_summa (116) and ID_sum (127) are separate boxes with near-identical names, so
            /// keep them apart when wiring sums.
            /// </summary>
            public const long ID_summa = 110000116;
            public const long ID_kommunalt_foretagarstod = 110000117;
            public const long ID_intaktsbelopp_for_alstergard = 110000118;
            public const long ID_natt_forpaktningstid = 110000119;
            public const long ID_landskapa_ich_djurskodsel = 110000120;
            public const long ID_arealen = 110000121;
            public const long ID_forening_forsamling = 110000122;
            public const long ID_frivillig_hjalporganisation = 110000123;
            public const long ID_trossamfund = 110000124;
            public const long ID_annan_samfallighet = 110000125;
            public const long ID_justeratt_forsaljningsvarde = 110000126;
            public const long ID_sum = 110000127;
            public const long ID_intakt_fran_2199_3 = 110000128;
            public const long ID_ovrigt_andel_i_allvert = 110000129;
            public const long ID_OpenB1 = 110000901;
            public const long ID_Open2B = 110000902;
        }
    }
}
