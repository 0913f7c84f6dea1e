/*
 * Names the control ids of page 1 of form 185 as public constants. All of them share the 185000
 * prefix, while page 2 of the same form uses 185005, and the 9xx ids sit apart from the numbered
 * boxes.
 */
namespace Forms
{
    public partial class P_BRE_1
    {
        // Form 185, page 1: P_BRE does with 185000003/901 and 185000060/902 what this page does with N0003/N0901 and N0060/N0902.
        public const long CONTROL_N0003 = 185000003;
        public const long CONTROL_N0030 = 185000030;
        public const long CONTROL_N0035 = 185000035;
        public const long CONTROL_N0060 = 185000060;
        public const long CONTROL_N0085 = 185000085;
        public const long CONTROL_N0086 = 185000086;
        public const long CONTROL_N0087 = 185000087;
        public const long CONTROL_N0088 = 185000088;
        public const long CONTROL_N0901 = 185000901;
        public const long CONTROL_N0902 = 185000902;
        public const long CONTROL_N0903 = 185000903;
    }
}
