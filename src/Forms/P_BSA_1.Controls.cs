/*
 * Names the control numbers of form 270, page 1, as public constants on the partial class P_BSA_1,
 * so code can use these names in place of raw numbers. Each name ends in the last four digits of
 * its value: CONTROL_N0097 is 270000097. Numbers without a name, such as 270000005, have no
 * constant here.
 */
namespace Forms
{
    public partial class P_BSA_1
    {
        // Form 270, page 1: P_BILAGEHANTERARE clears 270000004, 010-015 ... 097, the very fields this page writes.
        public const long CONTROL_N0004 = 270000004;
        public const long CONTROL_N0006 = 270000006;
        public const long CONTROL_N0010 = 270000010;
        public const long CONTROL_N0011 = 270000011;
        public const long CONTROL_N0012 = 270000012;
        public const long CONTROL_N0013 = 270000013;
        public const long CONTROL_N0014 = 270000014;
        public const long CONTROL_N0015 = 270000015;
        public const long CONTROL_N0020 = 270000020;
        public const long CONTROL_N0021 = 270000021;
        public const long CONTROL_N0030 = 270000030;
        public const long CONTROL_N0031 = 270000031;
        public const long CONTROL_N0040 = 270000040;
        public const long CONTROL_N0041 = 270000041;
        public const long CONTROL_N0051 = 270000051;
        public const long CONTROL_N0061 = 270000061;
        public const long CONTROL_N0071 = 270000071;
        public const long CONTROL_N0081 = 270000081;
        public const long CONTROL_N0091 = 270000091;
        public const long CONTROL_N0095 = 270000095;
        public const long CONTROL_N0096 = 270000096;
        public const long CONTROL_N0097 = 270000097;
        /// <summary>
        /// Public const values are copied into the code that uses them at compile time, so changing
        /// a number means rebuilding those callers.
        /// </summary>
        public const long CONTROL_N0900 = 270000900;
    }
}
