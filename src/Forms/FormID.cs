namespace Forms
{
    // Form numbers that P_1110_1/P_1150 sum into; P_1110J_1 runs the same chains with the numbers (P4: 216, 212, 218; else 137, 202, 209; then 187, 188).
    public static class NE_1 { public const long FormID = 187; }
    public static class NEA_1 { public const long FormID = 188; }
    public static class NE_3 { public const long FormID = 216; }
    public static class NE_7 { public const long FormID = 212; }
    public static class NE_9 { public const long FormID = 218; }
    public static class N_7 { public const long FormID = 137; }
    public static class N_PI { public const long FormID = 202; }
    public static class NE_SAMF { public const long FormID = 209; }
}
