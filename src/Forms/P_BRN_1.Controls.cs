/*
 * Names every control of page 1 of form 589 as a public constant whose suffix equals the last four
 * digits of its id. So CONTROL_N0152 is 589000152: the form's 589 prefix, then box 000152.
 */
namespace Forms
{
    public partial class P_BRN_1
    {
        // Form 589, page 1: N0052/0151/0152/0201 are the 589000052/151/152/201 that P_1.GetValuesFromBrn reads.
        public const long CONTROL_N0005 = 589000005;
        /// <summary>
        /// Boxes 011 to 037 come in groups of four: xx1 and xx2, then xx6 and xx7.
        /// </summary>
        public const long CONTROL_N0011 = 589000011;
        public const long CONTROL_N0012 = 589000012;
        public const long CONTROL_N0016 = 589000016;
        public const long CONTROL_N0017 = 589000017;
        public const long CONTROL_N0021 = 589000021;
        public const long CONTROL_N0022 = 589000022;
        public const long CONTROL_N0026 = 589000026;
        public const long CONTROL_N0027 = 589000027;
        public const long CONTROL_N0031 = 589000031;
        public const long CONTROL_N0032 = 589000032;
        public const long CONTROL_N0036 = 589000036;
        public const long CONTROL_N0037 = 589000037;
        public const long CONTROL_N0051 = 589000051;
        public const long CONTROL_N0052 = 589000052;
        /// <summary>
        /// Boxes 061 to 086 step by 5, one box per step.
        /// </summary>
        public const long CONTROL_N0061 = 589000061;
        public const long CONTROL_N0066 = 589000066;
        public const long CONTROL_N0071 = 589000071;
        public const long CONTROL_N0076 = 589000076;
        public const long CONTROL_N0081 = 589000081;
        public const long CONTROL_N0086 = 589000086;
        /// <summary>
        /// Box 101 stands alone, with no box 001 below it.
        /// </summary>
        public const long CONTROL_N0101 = 589000101;
        /// <summary>
        /// From here the lower layout repeats 100 higher: 111-137 mirror 011-037, 151/152 mirror
        /// 051/052, and 161-186 mirror 061-086. So CONTROL_N0116 is CONTROL_N0016 plus 100.
        /// </summary>
        public const long CONTROL_N0111 = 589000111;
        public const long CONTROL_N0112 = 589000112;
        public const long CONTROL_N0116 = 589000116;
        public const long CONTROL_N0117 = 589000117;
        public const long CONTROL_N0121 = 589000121;
        public const long CONTROL_N0122 = 589000122;
        public const long CONTROL_N0126 = 589000126;
        public const long CONTROL_N0127 = 589000127;
        public const long CONTROL_N0131 = 589000131;
        public const long CONTROL_N0132 = 589000132;
        public const long CONTROL_N0136 = 589000136;
        public const long CONTROL_N0137 = 589000137;
        public const long CONTROL_N0151 = 589000151;
        public const long CONTROL_N0152 = 589000152;
        public const long CONTROL_N0161 = 589000161;
        public const long CONTROL_N0166 = 589000166;
        public const long CONTROL_N0171 = 589000171;
        public const long CONTROL_N0176 = 589000176;
        public const long CONTROL_N0181 = 589000181;
        public const long CONTROL_N0186 = 589000186;
        /// <summary>
        /// Boxes 201 and 210 to 212 have no counterpart 100 lower.
        /// </summary>
        public const long CONTROL_N0201 = 589000201;
        public const long CONTROL_N0210 = 589000210;
        public const long CONTROL_N0211 = 589000211;
        public const long CONTROL_N0212 = 589000212;
    }
}
