/*
 * Gives named values to control numbers of four forms, so code can write a member, cast to long,
 * in place of a raw number. Each value is the form number times 1,000,000, plus 5000 for a second
 * page, plus the box number: R5_C1_Avdrag_vid_korttidsarbete_2_7 is 337 × 1,000,000 + 5000 + 7 =
 * 337005007. Members exist only for the boxes in use, so box numbers skip.
 */
namespace Forms
{
    /// <summary>
    /// Control numbers of the boxes of forms 4805, 4318, 4350 and 4813: the number after the last
    /// underscore is the field (from P_4805NY_1, the same code with 4400000NN for _NN; 335000900
    /// in the warning manager is 4318's box 900).
    /// </summary>
    public enum RutanR : long
    {
        // 4805, form 430
        R5C1_Uppgifter_om_fysisk_person_15 = 430000015,
        /// <summary>
        /// The numbers jump (15, 26, 28 and so on) because only these boxes have members; a box
        /// without one has no name in this enum.
        /// </summary>
        R5C1_Uppgifter_om_fysisk_person_26 = 430000026,
        R5C1_Uppgifter_om_fysisk_person_28 = 430000028,
        R5C1_Uppgifter_om_fysisk_person_29 = 430000029,
        R5C1_Uppgifter_om_fysisk_person_30 = 430000030,
        R5C1_Uppgifter_om_fysisk_person_35 = 430000035,
        R5C1_Uppgifter_om_fysisk_person_40 = 430000040,
        R5C1_Uppgifter_om_fysisk_person_41 = 430000041,
        R5C1_Uppgifter_om_fysisk_person_42 = 430000042,
        R5C1_Uppgifter_om_fysisk_person_43 = 430000043,
        R5C1_Uppgifter_om_fysisk_person_44 = 430000044,
        R5C1_Uppgifter_om_fysisk_person_46 = 430000046,
        R5C1_Uppgifter_om_fysisk_person_60 = 430000060,
        R5C1_Uppgifter_om_fysisk_person_61 = 430000061,
        R5C1_Uppgifter_om_fysisk_person_62 = 430000062,
        R5C1_Uppgifter_om_fysisk_person_70 = 430000070,
        R5C1_Uppgifter_om_fysisk_person_71 = 430000071,
        R5C1_Uppgifter_om_fysisk_person_72 = 430000072,
        R5C1_Uppgifter_om_fysisk_person_87 = 430000087,

        // 4318, form 335
        R5C1_SkattereduktionR6C1_1 = 335000001,
        R5C1_SkattereduktionR6C1_2 = 335000002,
        R5C1_SkattereduktionR6C1_4 = 335000004,
        R5C1_SkattereduktionR6C1_5 = 335000005,
        R5C1_SkattereduktionR6C1_6 = 335000006,
        R5C1_SkattereduktionR6C1_7 = 335000007,
        R5C1_SkattereduktionR6C1_8 = 335000008,
        R5C1_SkattereduktionR6C1_9 = 335000009,
        R5C1_SkattereduktionR6C1_10 = 335000010,
        R5C1_SkattereduktionR6C1_11 = 335000011,
        R5C1_SkattereduktionR6C1_16 = 335000016,
        R5C1_SkattereduktionR6C1_22 = 335000022,
        R5C1_SkattereduktionR6C1_35 = 335000035,
        /// <summary>
        /// Casting a number that matches no member to RutanR still compiles and runs;
        /// Enum.IsDefined tells whether a value has a name here.
        /// </summary>
        R5C1_SkattereduktionR6C1_900 = 335000900,

        // 4350, form 337 (_2_ = second page, 337005)
        R5_C1_Avdrag_vid_korttidsarbete_40 = 337000040,
        R5_C1_Avdrag_vid_korttidsarbete_41 = 337000041,
        R5_C1_Avdrag_vid_korttidsarbete_42 = 337000042,
        R5_C1_Avdrag_vid_korttidsarbete_43 = 337000043,
        R5_C1_Avdrag_vid_korttidsarbete_50 = 337000050,
        R5_C1_Avdrag_vid_korttidsarbete_51 = 337000051,
        /// <summary>
        /// The second page starts here: the name keeps the box number after _2_ and the value adds
        /// 5000, so _2_5 is 337005005, not 337000005.
        /// </summary>
        R5_C1_Avdrag_vid_korttidsarbete_2_5 = 337005005,
        R5_C1_Avdrag_vid_korttidsarbete_2_6 = 337005006,
        R5_C1_Avdrag_vid_korttidsarbete_2_7 = 337005007,
        R5_C1_Avdrag_vid_korttidsarbete_2_8 = 337005008,

        // 4813, form 380
        R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_5 = 380000005,
        /// <summary>
        /// These names contain the letter ä; C# accepts it in identifiers, but the source must be
        /// saved in an encoding that keeps it.
        /// </summary>
        R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_6 = 380000006,
        R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_11 = 380000011,
        R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_12 = 380000012,
        R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_13 = 380000013,
        R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_15 = 380000015,
        R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_16 = 380000016,
        R5C2_Lämnad_genom_Uppgifter_om_befintligt_ROT_B_17 = 380000017,
    }
}
