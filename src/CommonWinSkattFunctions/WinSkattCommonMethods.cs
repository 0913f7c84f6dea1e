namespace CommonWinSkattFunctions
{
    /// <summary>
    /// Control numbers of the fields of the debiting plan P_DEBABHB (form 846, one page):
    /// P_DEBABHB_n is field n of page 846000; P905 ... P375 are fields of the tax calculations it reads.
    /// </summary>
    public static class WinSkattCommonMethods
    {
        public const long P_DEBABHB_9 = 846000009;
        public const long P_DEBABHB_10 = 846000010;
        public const long P_DEBABHB_11 = 846000011;
        public const long P_DEBABHB_12 = 846000012;
        public const long P_DEBABHB_13 = 846000013;
        public const long P_DEBABHB_14 = 846000014;
        public const long P_DEBABHB_25 = 846000025;
        public const long P_DEBABHB_27 = 846000027;
        public const long P_DEBABHB_28 = 846000028;
        public const long P_DEBABHB_30 = 846000030;
        public const long P_DEBABHB_60 = 846000060;
        public const long P_DEBABHB_70 = 846000070;
        public const long P_DEBABHB_71 = 846000071;
        public const long P_DEBABHB_72 = 846000072;
        public const long P_DEBABHB_73 = 846000073;
        public const long P_DEBABHB_74 = 846000074;
        public const long P_DEBABHB_75 = 846000075;
        public const long P_DEBABHB_76 = 846000076;
        public const long P_DEBABHB_77 = 846000077;
        public const long P_DEBABHB_78 = 846000078;
        public const long P_DEBABHB_79 = 846000079;
        public const long P_DEBABHB_80 = 846000080;
        public const long P_DEBABHB_81 = 846000081;
        public const long P_DEBABHB_90 = 846000090;
        public const long P_DEBABHB_91 = 846000091;

        // Client basic data (form 3): field 13 is the main form box (P_FTGSBASUPPG_1_13, HUVUDBLANKETT).
        public static class P_Information
        {
            public const long P_KLIENT_13 = 3000013;
        }

        // Skatteberakning opens this plan (846) with the multiple after '-' in the chosen form 905010003.
        public static class P905
        {
            public const long FormNo = 905;
            public const long P_K_IARBEG_SET = 905010003;
            // The final tax, the supplementary payments and the tax base that the calculation writes.
            public const long ResultatEfterSkatt = 905005018;
            public const long P_SF_BETALNING = 905010051;
            public const long P_UEJBEHALLENINKOMST = 905000001;
            // Free numbers of the form's block: no code in the tree writes these boxes, so they read as empty.
            public const long P_KPARAGRAF179 = 905005962;
            public const long InkomstEnligtSKD = 905005964;
        }

        // Skatteberakning opens this plan (846) with the multiple after '-' in the chosen form 915010003.
        public static class P915
        {
            public const long FormNo = 915;
            public const long P_K_IARBEG_SET = 915010003;
            // The final tax, the supplementary payments and the tax base that the calculation writes.
            public const long ResultatEfterSkatt = 915005018;
            public const long P_SF_BETALNING = 915010051;
            public const long P_UEJBEHALLENINKOMST = 915000001;
            // Free numbers of the form's block: no code in the tree writes these boxes, so they read as empty.
            public const long P_KPARAGRAF179 = 915005962;
            public const long InkomstEnligtSKD = 915005964;
        }

        // Skatteberakning opens this plan (846) with the multiple after '-' in the chosen form 920010003.
        public static class P920
        {
            public const long FormNo = 920;
            public const long P_K_IARBEG_SET = 920010003;
            // The final tax, the supplementary payments and the tax base that the calculation writes.
            public const long ResultatEfterSkatt = 920005018;
            public const long P_SF_BETALNING = 920010051;
            public const long P_UEJBEHALLENINKOMST = 920000001;
            // Free numbers of the form's block: no code in the tree writes these boxes, so they read as empty.
            public const long P_KPARAGRAF179 = 920005962;
            public const long InkomstEnligtSKD = 920005964;
        }

        // Skatteberakning opens this plan (846) with the multiple after '-' in the chosen form 925010003.
        public static class P925
        {
            public const long FormNo = 925;
            public const long P_K_IARBEG_SET = 925010003;
            // The final tax, the supplementary payments and the tax base that the calculation writes.
            public const long ResultatEfterSkatt = 925005018;
            public const long P_SF_BETALNING = 925010051;
            public const long P_UEJBEHALLENINKOMST = 925000001;
            // Free numbers of the form's block: no code in the tree writes these boxes, so they read as empty.
            public const long P_KPARAGRAF179 = 925005962;
            public const long InkomstEnligtSKD = 925005964;
        }

        // Chosen form 370000003 as above; the bases of Skatteberakning: 24.26 % on 370000015, 15 % on 011, 30 % on 010.
        public static class P370
        {
            public const long FormNo = 370;
            public const long P_K_IARBEG_SET = 370000003;
            public const long pslfinkomst = 370000015;
            public const long pslf15kapunderlag = 370000011;
            public const long pslf30kapunderlag = 370000010;
            // The final tax that the calculation writes.
            public const long pslfat1 = 370000201;
        }

        // Chosen form 375000003 as above; the bases of Skatteberakning: 24.26 % on 375000015, 15 % on 011, 30 % on 010.
        public static class P375
        {
            public const long FormNo = 375;
            public const long P_K_IARBEG_SET = 375000003;
            public const long pslfinkomst = 375000015;
            public const long pslf15kapunderlag = 375000011;
            public const long pslf30kapunderlag = 375000010;
            // The final tax that the calculation writes.
            public const long pslfat1 = 375000201;
        }
    }
}
