namespace FormsInit
{
    /// <summary>
    /// Page numbers (the sub tab tags) of the page templates that test the tag by name: the
    /// worksheet number of FormInfo * 1000 + 5 for each page after the first.
    /// </summary>
    public enum FormNames : long
    {
        P_BIA_1 = 614000,
        P_BJB_1 = 530000,
        P_BJB_2 = 530005,
        P_BK10_1 = 620000,
        P_BK10_2 = 620005,
        P_BN6_1 = 585000,
        QUADETIX_1 = 595000,
        QUADETIX_2 = 595005,
        QUADETIX_3 = 595010
    }
}
