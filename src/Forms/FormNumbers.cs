namespace Forms
{
    /// <summary>
    /// N4 form numbers of FormInfo that P_BAA_1 reads: in period P4 the N4 of that period (P_N4P4, 242),
    /// in the other periods P_N4 (250).
    /// </summary>
    public enum FormNumbers : long
    {
        P_N4_1 = 242,
        P_N4_2 = 250
    }

    /// <summary>
    /// N4 boxes (P_N4P4, 242) that P_BAA_1 adds into 545000302.
    /// </summary>
    public static class P_N4
    {
        // Free numbers in 242's page-1 block, as no other code names these boxes.
        public enum FieldNumbers : long
        {
            KVQ3Innskutet = 242000960,
            KVQ4Innskutet = 242000961
        }
    }

    /// <summary>
    /// N4 boxes (P_N4, 250) that P_BAA_1 adds into 545000302.
    /// </summary>
    public static class P_N4_2
    {
        // Free numbers in 250's page-1 block, as no other code names these boxes.
        public enum FieldNumbers : long
        {
            KVQ3Innskutet = 250000960,
            KVQ4Innskutet = 250000961
        }
    }
}
