/*
 * Maps a numeric page number to a newly built form object from the Forms namespace, as part of the
 * partial WinSkattMain class that derives from CoreMain.MainCore. CreateTemplateForm switches on
 * pageNo and constructs the single class listed for that number, passing it pageNo and multNo. It
 * then sets FormNo, MultNo and PageNo on the result and returns it. FormNo does not come from the
 * caller; it is looked up from pageNo through CoreMainForm.MainForm.PageNoToFormNo. A page number
 * that matches no case returns null. Within a multi-page family the numbers rise in steps of 5
 * from a base ending in 000, so page k sits at base + (k - 1) * 5.
 */
using System;

using System.Windows;
using System.Windows.Markup;
using System.Windows.Controls;

using CommonWinSkattFunctions;

namespace WinSkattMainClass {
    public partial class WinSkattMain : CoreMain.MainCore {

        /// <summary>
        /// Used to create a new template form
        /// </summary>
        public CommonWinSkattFunctions.WinSkattForm CreateTemplateForm(Int64 pageNo, Int64 multNo) {
            // Starting at null is how an unlisted page number is detected. The switch has no
            // default section, so when pageNo matches none of the labels nothing assigns myForm.
            // The property block after the switch is then skipped and the method returns null, so
            // every caller must check for null. For example, pageNo 1020 falls between the last
            // label of the first family (1015) and the next label (3000), and yields null.
            CommonWinSkattFunctions.WinSkattForm myForm = null;

            // pageNo is a 64-bit value and every label carries the L suffix, so each label has the
            // same type as the switch argument. Matching never depends on the order of the
            // sections. C# does not allow two sections with the same label, so a new page number
            // must not reuse an existing one. Each section ends with break because C# does not let
            // control fall from one section into the next.
            switch (pageNo) {

                // Page 1 of a four-page family whose labels are 1000, 1005, 1010 and 1015. This
                // follows base + (k - 1) * 5 with base 1000. Every matched case builds a new
                // instance on each call; nothing in this method caches or reuses a form between
                // calls.
                case 1000L: // Bilagehanterare
                    myForm = new Forms.P_BILAGEHANTERARE_1(pageNo, multNo);
                break;

                // Page 2 of the family above: 1000 + 1 * 5 = 1005. The pageNo and multNo given to
                // the constructor are written again to the form's properties after the switch, so
                // the stored values do not depend on what the constructor does with them.
                case 1005L:
                    myForm = new Forms.P_BILAGEHANTERARE_2(pageNo, multNo);
                break;

                // Page 3: 1000 + 2 * 5 = 1010. Each case only passes both arguments to a
                // constructor. Any page-specific setup therefore lives in the form class itself,
                // not in this method.
                case 1010L:
                    myForm = new Forms.P_BILAGEHANTERARE_3(pageNo, multNo);
                break;

                // Page 4, at 1000 + 3 * 5 = 1015, is the last label of this family. A request for
                // a fifth page at 1020 finds no case and returns null rather than reusing an
                // earlier page class.
                case 1015L:
                    myForm = new Forms.P_BILAGEHANTERARE_4(pageNo, multNo);
                break;

                // A form with a single page uses only its base number, here 3000. The labels are
                // not contiguous: every number between 1015 and 3000, and between 3000 and 102000,
                // matches nothing and returns null.
                case 3000L:
                    myForm = new Forms.P_FTGSBASUPPG_1(pageNo, multNo);
                break;

                // 102000 and 102005 form a two-page pair. Page 2 is base + 1 * 5, and the class
                // suffix _1 or _2 gives the page index k used in that formula.
                case 102000L:
                    myForm = new Forms.P_1_1(pageNo, multNo);
                break;

                case 102005L:
                    myForm = new Forms.P_1_2(pageNo, multNo);
                break;

                // A second pair with the same layout, one thousand higher at 103000 and 103005.
                // The step of 5 is counted from each family's own base, not from a shared origin,
                // so 103005 is page 2 of this family and has nothing to do with 102005.
                case 103000L:
                    myForm = new Forms.P_1M_1(pageNo, multNo);
                break;

                case 103005L:
                    myForm = new Forms.P_1M_2(pageNo, multNo);
                break;

                // Only exact label matches select a class. There is no rounding or range test, so
                // 110001 is not treated as 110000 and returns null. From here on, many single-page
                // forms each take one base ending in 000, such as 110000, 115000 and 120000.
                case 110000L:
                    myForm = new Forms.P_2199_1(pageNo, multNo);
                break;

                case 115000L:
                    myForm = new Forms.P_K7_1(pageNo, multNo);
                break;

                case 120000L:
                    myForm = new Forms.P_K15A_1(pageNo, multNo);
                break;

                case 125000L:
                    myForm = new Forms.P_ANVANDARINFO_1(pageNo, multNo);
                break;

                // Several bases in this region are 1000 apart. That leaves 200 slots of step 5
                // under each base before the next one (136000 + 199 * 5 = 136995), while no family
                // in this method uses an offset larger than 120.
                case 135000L:
                    myForm = new Forms.P_2_1(pageNo, multNo);
                break;

                // Two-page family: 136000 is page 1 and 136005 = 136000 + 1 * 5 is page 2. The
                // page count varies between families, so the set of valid numbers for a family is
                // exactly the labels listed for it.
                case 136000L:
                    myForm = new Forms.P_R2_1(pageNo, multNo);
                break;

                case 136005L:
                    myForm = new Forms.P_R2_2(pageNo, multNo);
                break;

                case 137000L:
                    myForm = new Forms.P_2S_1(pageNo, multNo);
                break;

                // 140000 and 141000 are separate bases with different classes. 141005 is page 2 of
                // the 141000 family, not an offset from 140000, because every label in this method
                // lies at most 120 above its own thousand boundary.
                case 140000L:
                    myForm = new Forms.P_4_1(pageNo, multNo);
                break;

                case 141000L:
                    myForm = new Forms.P_R4_1(pageNo, multNo);
                break;

                case 141005L:
                    myForm = new Forms.P_R4_2(pageNo, multNo);
                break;

                case 142000L:
                    myForm = new Forms.P_FOLJEBREVREKO_1(pageNo, multNo);
                break;

                case 143000L:
                    myForm = new Forms.P_CHECKLISTAINK1_1(pageNo, multNo);
                break;

                case 144000L:
                    myForm = new Forms.P_CHECKLISTAINK2_1(pageNo, multNo);
                break;

                // multNo is passed unchanged to every constructor. This method neither checks its
                // value nor uses it to choose the class, so two calls with the same pageNo and
                // different multNo build the same class and differ only in the multNo they carry.
                case 145000L:
                    myForm = new Forms.P_4DU_1(pageNo, multNo);
                break;

                case 146000L:
                    myForm = new Forms.P_CHECKLISTAINK3_1(pageNo, multNo);
                break;

                case 147000L:
                    myForm = new Forms.P_CHECKLISTAINK4_1(pageNo, multNo);
                break;

                // The labels appear in ascending pageNo order throughout the switch, which makes
                // it easy to see where a new number belongs. The jump from 147000 to 170000 shows
                // that numbers in between, such as 150000, return null.
                case 170000L:
                    myForm = new Forms.P_ARSMOMS_1(pageNo, multNo);
                break;

                // 180000 and 180005 are the two pages of one family. The next base, 181000, starts
                // a different two-page family whose second page is 181005, again base + 1 * 5.
                case 180000L:
                    myForm = new Forms.P_K5_1(pageNo, multNo);
                break;

                case 180005L:
                    myForm = new Forms.P_K5_2(pageNo, multNo);
                break;

                case 181000L:
                    myForm = new Forms.P_2197_1(pageNo, multNo);
                break;

                case 181005L:
                    myForm = new Forms.P_2197_2(pageNo, multNo);
                break;

                case 182000L:
                    myForm = new Forms.P_2P4_1(pageNo, multNo);
                break;

                case 183000L:
                    myForm = new Forms.P_R2P4_1(pageNo, multNo);
                break;

                case 183005L:
                    myForm = new Forms.P_R2P4_2(pageNo, multNo);
                break;

                // Three-page family at 184000, 184005 and 184010. The third page is 184000 + 2 * 5
                // = 184010; a fourth page at 184015 has no label and returns null.
                case 184000L:
                    myForm = new Forms.P_2196_1(pageNo, multNo);
                break;

                case 184005L:
                    myForm = new Forms.P_2196_2(pageNo, multNo);
                break;

                case 184010L:
                    myForm = new Forms.P_2196_3(pageNo, multNo);
                break;

                // 185000/185005 and the pairs that follow keep the same rule: the label with the
                // 005 ending is always page 2 of the base just below it.
                case 185000L:
                    myForm = new Forms.P_BRE_1(pageNo, multNo);
                break;

                case 185005L:
                    myForm = new Forms.P_BRE_2(pageNo, multNo);
                break;

                case 186000L:
                    myForm = new Forms.P_N7_1(pageNo, multNo);
                break;

                case 187000L:
                    myForm = new Forms.P_NE_1(pageNo, multNo);
                break;

                case 187005L:
                    myForm = new Forms.P_NE_2(pageNo, multNo);
                break;

                case 188000L:
                    myForm = new Forms.P_NEA_1(pageNo, multNo);
                break;

                case 188005L:
                    myForm = new Forms.P_NEA_2(pageNo, multNo);
                break;

                case 189000L:
                    myForm = new Forms.P_N8_1(pageNo, multNo);
                break;

                case 190000L:
                    myForm = new Forms.P_3_1(pageNo, multNo);
                break;

                case 191000L:
                    myForm = new Forms.P_R3_1(pageNo, multNo);
                break;

                case 191005L:
                    myForm = new Forms.P_R3_2(pageNo, multNo);
                break;

                case 192000L:
                    myForm = new Forms.P_R22_1(pageNo, multNo);
                break;

                case 193000L:
                    myForm = new Forms.P_BERAKNINGSHJALP_1(pageNo, multNo);
                break;

                case 194000L:
                    myForm = new Forms.P_R3P4_1(pageNo, multNo);
                break;

                case 194005L:
                    myForm = new Forms.P_R3P4_2(pageNo, multNo);
                break;

                case 195000L:
                    myForm = new Forms.P_K6_1(pageNo, multNo);
                break;

                case 195005L:
                    myForm = new Forms.P_K6_2(pageNo, multNo);
                break;

                // Four-page family ending at 196000 + 3 * 5 = 196015. 196020 is not listed, so
                // asking for a fifth page returns null.
                case 196000L:
                    myForm = new Forms.P_N3A_1(pageNo, multNo);
                break;

                case 196005L:
                    myForm = new Forms.P_N3A_2(pageNo, multNo);
                break;

                case 196010L:
                    myForm = new Forms.P_N3A_3(pageNo, multNo);
                break;

                case 196015L:
                    myForm = new Forms.P_N3A_4(pageNo, multNo);
                break;

                // 197000 starts an unrelated single-page form directly after the four-page family
                // above. Families stay apart as long as each stays below the next base.
                case 197000L:
                    myForm = new Forms.P_N3B_1(pageNo, multNo);
                break;

                case 198000L:
                    myForm = new Forms.P_2191_1(pageNo, multNo);
                break;

                case 199000L:
                    myForm = new Forms.P_2192_1(pageNo, multNo);
                break;

                case 200000L:
                    myForm = new Forms.P_EGEN_1(pageNo, multNo);
                break;

                case 201000L:
                    myForm = new Forms.P_EGEN2_1(pageNo, multNo);
                break;

                case 202000L:
                    myForm = new Forms.P_3S_1(pageNo, multNo);
                break;

                case 203000L:
                    myForm = new Forms.P_3K_1(pageNo, multNo);
                break;

                case 204000L:
                    myForm = new Forms.P_3SU_1(pageNo, multNo);
                break;

                case 204005L:
                    myForm = new Forms.P_3SU_2(pageNo, multNo);
                break;

                // Four pages at 205000, 205005, 205010 and 205015. The inverse of the layout rule
                // gives the page index: for 205010, (205010 - 205000) / 5 + 1 = 3, which matches
                // the class suffix _3.
                case 205000L:
                    myForm = new Forms.P_K10_1(pageNo, multNo);
                break;

                case 205005L:
                    myForm = new Forms.P_K10_2(pageNo, multNo);
                break;

                case 205010L:
                    myForm = new Forms.P_K10_3(pageNo, multNo);
                break;

                case 205015L:
                    myForm = new Forms.P_K10_4(pageNo, multNo);
                break;

                case 206000L:
                    myForm = new Forms.P_K12_1(pageNo, multNo);
                break;

                case 206005L:
                    myForm = new Forms.P_K12_2(pageNo, multNo);
                break;

                // Pair at 207000 and 207005. P_K10A_2 sits at 207005 because k = 2 gives 207000 +
                // (2 - 1) * 5.
                case 207000L:
                    myForm = new Forms.P_K10A_1(pageNo, multNo);
                break;

                case 207005L:
                    myForm = new Forms.P_K10A_2(pageNo, multNo);
                break;

                case 208000L:
                    myForm = new Forms.P_2110B_1(pageNo, multNo);
                break;

                case 208005L:
                    myForm = new Forms.P_2110B_2(pageNo, multNo);
                break;

                case 209000L:
                    myForm = new Forms.P_4S_1(pageNo, multNo);
                break;

                case 210000L:
                    myForm = new Forms.P_K15B_1(pageNo, multNo);
                break;

                // Another four-page family, 211000 through 211015, laid out like the 205000 family
                // six thousand lower.
                case 211000L:
                    myForm = new Forms.P_K10M_1(pageNo, multNo);
                break;

                case 211005L:
                    myForm = new Forms.P_K10M_2(pageNo, multNo);
                break;

                case 211010L:
                    myForm = new Forms.P_K10M_3(pageNo, multNo);
                break;

                case 211015L:
                    myForm = new Forms.P_K10M_4(pageNo, multNo);
                break;

                case 212000L:
                    myForm = new Forms.P_3SP4_1(pageNo, multNo);
                break;

                case 213000L:
                    myForm = new Forms.P_3KP4_1(pageNo, multNo);
                break;

                case 214000L:
                    myForm = new Forms.P_3P4_1(pageNo, multNo);
                break;

                case 215000L:
                    myForm = new Forms.P_3SUP4_1(pageNo, multNo);
                break;

                case 215005L:
                    myForm = new Forms.P_3SUP4_2(pageNo, multNo);
                break;

                case 216000L:
                    myForm = new Forms.P_2SP4_1(pageNo, multNo);
                break;

                case 217000L:
                    myForm = new Forms.P_4P4_1(pageNo, multNo);
                break;

                case 218000L:
                    myForm = new Forms.P_4SP4_1(pageNo, multNo);
                break;

                case 219000L:
                    myForm = new Forms.P_R4P4_1(pageNo, multNo);
                break;

                case 219005L:
                    myForm = new Forms.P_R4P4_2(pageNo, multNo);
                break;

                // Pair at 220000 and 220005. Adding a third page would mean a new label at 220010,
                // which is currently unused and therefore returns null.
                case 220000L:
                    myForm = new Forms.P_T2_1(pageNo, multNo);
                break;

                case 220005L:
                    myForm = new Forms.P_T2_2(pageNo, multNo);
                break;

                case 221000L:
                    myForm = new Forms.P_4DUP4_1(pageNo, multNo);
                break;

                case 222000L:
                    myForm = new Forms.P_N7P4_1(pageNo, multNo);
                break;

                case 223000L:
                    myForm = new Forms.P_N8P4_1(pageNo, multNo);
                break;

                // 225000 follows 223000 directly. 224000 has no label, so it returns null even
                // though its neighbours on both sides are mapped.
                case 225000L:
                    myForm = new Forms.P_K4_1(pageNo, multNo);
                break;

                case 225005L:
                    myForm = new Forms.P_K4_2(pageNo, multNo);
                break;

                // Pair at 226000 and 226005, one thousand above the 225000 pair. The two families
                // have separate classes and no labels in common.
                case 226000L:
                    myForm = new Forms.P_K4DIALOG_1(pageNo, multNo);
                break;

                case 226005L:
                    myForm = new Forms.P_K4DIALOG_2(pageNo, multNo);
                break;

                case 227000L:
                    myForm = new Forms.P_K13_1(pageNo, multNo);
                break;

                case 227005L:
                    myForm = new Forms.P_K13_2(pageNo, multNo);
                break;

                case 228000L:
                    myForm = new Forms.P_2198_1(pageNo, multNo);
                break;

                case 228005L:
                    myForm = new Forms.P_2198_2(pageNo, multNo);
                break;

                // 235000 is single and follows the 228000 pair, so every number from 228010 up to
                // 234999 matches nothing.
                case 235000L:
                    myForm = new Forms.P_T1_1(pageNo, multNo);
                break;

                case 240000L:
                    myForm = new Forms.P_K2_1(pageNo, multNo);
                break;

                case 240005L:
                    myForm = new Forms.P_K2_2(pageNo, multNo);
                break;

                case 241000L:
                    myForm = new Forms.P_N3BP4_1(pageNo, multNo);
                break;

                case 242000L:
                    myForm = new Forms.P_N4P4_1(pageNo, multNo);
                break;

                case 245000L:
                    myForm = new Forms.P_K8_1(pageNo, multNo);
                break;

                case 249000L:
                    myForm = new Forms.P_K11_1(pageNo, multNo);
                break;

                case 250000L:
                    myForm = new Forms.P_N4_1(pageNo, multNo);
                break;

                // Four pages at 265000 to 265015, by the same base + (k - 1) * 5 rule: page 4 is
                // 265000 + 15.
                case 265000L:
                    myForm = new Forms.P_FR_1(pageNo, multNo);
                break;

                case 265005L:
                    myForm = new Forms.P_FR_2(pageNo, multNo);
                break;

                case 265010L:
                    myForm = new Forms.P_FR_3(pageNo, multNo);
                break;

                case 265015L:
                    myForm = new Forms.P_FR_4(pageNo, multNo);
                break;

                case 266000L:
                    myForm = new Forms.P_RU_1(pageNo, multNo);
                break;

                case 266005L:
                    myForm = new Forms.P_RU_2(pageNo, multNo);
                break;

                case 270000L:
                    myForm = new Forms.P_BSA_1(pageNo, multNo);
                break;

                case 272000L:
                    myForm = new Forms.P_BAT_1(pageNo, multNo);
                break;

                // From here the bases are spaced unevenly (330000, 335000, 337000, 338000,
                // 339000). The page rule still applies within each family: 337005 is page 2 of the
                // 337000 family.
                case 330000L:
                    myForm = new Forms.P_1233_1(pageNo, multNo);
                break;

                case 335000L:
                    myForm = new Forms.P_4318_1(pageNo, multNo);
                break;

                case 337000L:
                    myForm = new Forms.P_4350_1(pageNo, multNo);
                break;

                case 337005L:
                    myForm = new Forms.P_4350_2(pageNo, multNo);
                break;

                case 338000L:
                    myForm = new Forms.P_4311_1(pageNo, multNo);
                break;

                case 339000L:
                    myForm = new Forms.P_6891_1(pageNo, multNo);
                break;

                // Four-page family from 350000 to 350015. The 360000 family below has the same
                // layout, ten thousand higher.
                case 350000L:
                    myForm = new Forms.P_2010_1(pageNo, multNo);
                break;

                case 350005L:
                    myForm = new Forms.P_2010_2(pageNo, multNo);
                break;

                case 350010L:
                    myForm = new Forms.P_2010_3(pageNo, multNo);
                break;

                case 350015L:
                    myForm = new Forms.P_2010_4(pageNo, multNo);
                break;

                case 354000L:
                    myForm = new Forms.P_2150_1(pageNo, multNo);
                break;

                // Pages 1 to 4 at 360000, 360005, 360010 and 360015. For 360015, (360015 - 360000)
                // / 5 + 1 = 4.
                case 360000L:
                    myForm = new Forms.P_2011_1(pageNo, multNo);
                break;

                case 360005L:
                    myForm = new Forms.P_2011_2(pageNo, multNo);
                break;

                case 360010L:
                    myForm = new Forms.P_2011_3(pageNo, multNo);
                break;

                case 360015L:
                    myForm = new Forms.P_2011_4(pageNo, multNo);
                break;

                case 370000L:
                    myForm = new Forms.P_SHCU_1(pageNo, multNo);
                break;

                case 375000L:
                    myForm = new Forms.P_SHNE_1(pageNo, multNo);
                break;

                case 380000L:
                    myForm = new Forms.P_4813_1(pageNo, multNo);
                break;

                case 381000L:
                    myForm = new Forms.P_2705_1(pageNo, multNo);
                break;

                // Seven-page family: the last label is 382000 + 6 * 5 = 382030, for P_2703_7.
                case 382000L:
                    myForm = new Forms.P_2703_1(pageNo, multNo);
                break;

                case 382005L:
                    myForm = new Forms.P_2703_2(pageNo, multNo);
                break;

                case 382010L:
                    myForm = new Forms.P_2703_3(pageNo, multNo);
                break;

                case 382015L:
                    myForm = new Forms.P_2703_4(pageNo, multNo);
                break;

                case 382020L:
                    myForm = new Forms.P_2703_5(pageNo, multNo);
                break;

                case 382025L:
                    myForm = new Forms.P_2703_6(pageNo, multNo);
                break;

                case 382030L:
                    myForm = new Forms.P_2703_7(pageNo, multNo);
                break;

                // Six-page family from 383000 to 383025, where the last page is 383000 + 5 * 5.
                case 383000L:
                    myForm = new Forms.P_2707_1(pageNo, multNo);
                break;

                case 383005L:
                    myForm = new Forms.P_2707_2(pageNo, multNo);
                break;

                case 383010L:
                    myForm = new Forms.P_2707_3(pageNo, multNo);
                break;

                case 383015L:
                    myForm = new Forms.P_2707_4(pageNo, multNo);
                break;

                case 383020L:
                    myForm = new Forms.P_2707_5(pageNo, multNo);
                break;

                case 383025L:
                    myForm = new Forms.P_2707_6(pageNo, multNo);
                break;

                case 384000L:
                    myForm = new Forms.P_2600_1(pageNo, multNo);
                break;

                case 385000L:
                    myForm = new Forms.P_2604_1(pageNo, multNo);
                break;

                case 386000L:
                    myForm = new Forms.P_FRI_1(pageNo, multNo);
                break;

                case 387000L:
                    myForm = new Forms.P_5319_1(pageNo, multNo);
                break;

                case 400000L:
                    myForm = new Forms.P_4305_1(pageNo, multNo);
                break;

                case 409000L:
                    myForm = new Forms.P_4313_1(pageNo, multNo);
                break;

                case 410000L:
                    myForm = new Forms.P_4314_1(pageNo, multNo);
                break;

                case 410005L:
                    myForm = new Forms.P_4314_2(pageNo, multNo);
                break;

                case 411000L:
                    myForm = new Forms.P_4302_1(pageNo, multNo);
                break;

                case 411005L:
                    myForm = new Forms.P_4302_2(pageNo, multNo);
                break;

                case 412000L:
                    myForm = new Forms.P_4620_1(pageNo, multNo);
                break;

                case 412005L:
                    myForm = new Forms.P_4620_2(pageNo, multNo);
                break;

                case 414000L:
                    myForm = new Forms.P_4315_1(pageNo, multNo);
                break;

                case 415000L:
                    myForm = new Forms.P_4301_1(pageNo, multNo);
                break;

                case 416000L:
                    myForm = new Forms.P_4893_1(pageNo, multNo);
                break;

                case 417000L:
                    myForm = new Forms.P_4303_1(pageNo, multNo);
                break;

                // 420000 through 427000 are single-page bases, but 425000 is absent and returns
                // null.
                case 420000L:
                    myForm = new Forms.P_KU20_1(pageNo, multNo);
                break;

                case 421000L:
                    myForm = new Forms.P_2320_1(pageNo, multNo);
                break;

                case 422000L:
                    myForm = new Forms.P_KUSAM_1(pageNo, multNo);
                break;

                case 423000L:
                    myForm = new Forms.P_KU31_1(pageNo, multNo);
                break;

                case 424000L:
                    myForm = new Forms.P_KU10_1(pageNo, multNo);
                break;

                case 426000L:
                    myForm = new Forms.P_KU25_1(pageNo, multNo);
                break;

                case 427000L:
                    myForm = new Forms.P_KU28_1(pageNo, multNo);
                break;

                case 429000L:
                    myForm = new Forms.P_4804_1(pageNo, multNo);
                break;

                case 430000L:
                    myForm = new Forms.P_4805_1(pageNo, multNo);
                break;

                case 435000L:
                    myForm = new Forms.P_4639_1(pageNo, multNo);
                break;

                case 435005L:
                    myForm = new Forms.P_4639_2(pageNo, multNo);
                break;

                case 440000L:
                    myForm = new Forms.P_4805NY_1(pageNo, multNo);
                break;

                case 450000L:
                    myForm = new Forms.P_4809_1(pageNo, multNo);
                break;

                // 500000 is a single base. The next ones, 501000 and 505000, are separate forms,
                // not later pages of it, because pages of one family step by 5, not by 1000.
                case 500000L:
                    myForm = new Forms.P_1200_1(pageNo, multNo);
                break;

                case 501000L:
                    myForm = new Forms.P_1200R_1(pageNo, multNo);
                break;

                case 505000L:
                    myForm = new Forms.P_1212_1(pageNo, multNo);
                break;

                case 510000L:
                    myForm = new Forms.P_1110J_1(pageNo, multNo);
                break;

                case 515000L:
                    myForm = new Forms.P_1110R_1(pageNo, multNo);
                break;

                case 525000L:
                    myForm = new Forms.P_1150_1(pageNo, multNo);
                break;

                case 525005L:
                    myForm = new Forms.P_1150_2(pageNo, multNo);
                break;

                case 526000L:
                    myForm = new Forms.P_1200F_1(pageNo, multNo);
                break;

                case 527000L:
                    myForm = new Forms.P_1200IF_1(pageNo, multNo);
                break;

                case 530000L:
                    myForm = new Forms.P_BJB_1(pageNo, multNo);
                break;

                case 530005L:
                    myForm = new Forms.P_BJB_2(pageNo, multNo);
                break;

                case 535000L:
                    myForm = new Forms.P_KL_1(pageNo, multNo);
                break;

                case 540000L:
                    myForm = new Forms.P_SB1_1(pageNo, multNo);
                break;

                case 542000L:
                    myForm = new Forms.P_SB2_1(pageNo, multNo);
                break;

                case 545000L:
                    myForm = new Forms.P_BAA_1(pageNo, multNo);
                break;

                case 545005L:
                    myForm = new Forms.P_BAA_2(pageNo, multNo);
                break;

                case 546000L:
                    myForm = new Forms.P_BAR_1(pageNo, multNo);
                break;

                case 547000L:
                    myForm = new Forms.P_BAAB_1(pageNo, multNo);
                break;

                case 547005L:
                    myForm = new Forms.P_BAAB_2(pageNo, multNo);
                break;

                case 548000L:
                    myForm = new Forms.P_BAAHB_1(pageNo, multNo);
                break;

                case 548005L:
                    myForm = new Forms.P_BAAHB_2(pageNo, multNo);
                break;

                case 555000L:
                    myForm = new Forms.P_BSK_1(pageNo, multNo);
                break;

                case 560000L:
                    myForm = new Forms.P_BUFS_1(pageNo, multNo);
                break;

                case 565000L:
                    myForm = new Forms.P_BUFH_1(pageNo, multNo);
                break;

                case 570000L:
                    myForm = new Forms.P_BUFL_1(pageNo, multNo);
                break;

                case 575000L:
                    myForm = new Forms.P_BUFI_1(pageNo, multNo);
                break;

                case 585000L:
                    myForm = new Forms.P_BN6_1(pageNo, multNo);
                break;

                case 585005L:
                    myForm = new Forms.P_BN6_2(pageNo, multNo);
                break;

                // Twenty-three-page family from 586000 to 586110. The last label is 586000 + 22 *
                // 5 = 586110, for P_BR_23.
                case 586000L:
                    myForm = new Forms.P_BR_1(pageNo, multNo);
                break;

                case 586005L:
                    myForm = new Forms.P_BR_2(pageNo, multNo);
                break;

                case 586010L:
                    myForm = new Forms.P_BR_3(pageNo, multNo);
                break;

                case 586015L:
                    myForm = new Forms.P_BR_4(pageNo, multNo);
                break;

                case 586020L:
                    myForm = new Forms.P_BR_5(pageNo, multNo);
                break;

                case 586025L:
                    myForm = new Forms.P_BR_6(pageNo, multNo);
                break;

                case 586030L:
                    myForm = new Forms.P_BR_7(pageNo, multNo);
                break;

                case 586035L:
                    myForm = new Forms.P_BR_8(pageNo, multNo);
                break;

                case 586040L:
                    myForm = new Forms.P_BR_9(pageNo, multNo);
                break;

                case 586045L:
                    myForm = new Forms.P_BR_10(pageNo, multNo);
                break;

                case 586050L:
                    myForm = new Forms.P_BR_11(pageNo, multNo);
                break;

                case 586055L:
                    myForm = new Forms.P_BR_12(pageNo, multNo);
                break;

                case 586060L:
                    myForm = new Forms.P_BR_13(pageNo, multNo);
                break;

                case 586065L:
                    myForm = new Forms.P_BR_14(pageNo, multNo);
                break;

                case 586070L:
                    myForm = new Forms.P_BR_15(pageNo, multNo);
                break;

                case 586075L:
                    myForm = new Forms.P_BR_16(pageNo, multNo);
                break;

                case 586080L:
                    myForm = new Forms.P_BR_17(pageNo, multNo);
                break;

                case 586085L:
                    myForm = new Forms.P_BR_18(pageNo, multNo);
                break;

                case 586090L:
                    myForm = new Forms.P_BR_19(pageNo, multNo);
                break;

                case 586095L:
                    myForm = new Forms.P_BR_20(pageNo, multNo);
                break;

                // 586100 is page 21: (586100 - 586000) / 5 + 1 = 21. The same inverse formula
                // finds the page index for any label in a family.
                case 586100L:
                    myForm = new Forms.P_BR_21(pageNo, multNo);
                break;

                case 586105L:
                    myForm = new Forms.P_BR_22(pageNo, multNo);
                break;

                case 586110L:
                    myForm = new Forms.P_BR_23(pageNo, multNo);
                break;

                case 589000L:
                    myForm = new Forms.P_BRN_1(pageNo, multNo);
                break;

                case 590000L:
                    myForm = new Forms.P_FN6_1(pageNo, multNo);
                break;

                case 591000L:
                    myForm = new Forms.P_BSLUT_1(pageNo, multNo);
                break;

                // Three-page family at 595000, 595005 and 595010. Its class names lack the P_
                // prefix used elsewhere, but they are built and returned exactly like the other
                // cases.
                case 595000L:
                    myForm = new Forms.QUADETIX_1(pageNo, multNo);
                break;

                case 595005L:
                    myForm = new Forms.QUADETIX_2(pageNo, multNo);
                break;

                case 595010L:
                    myForm = new Forms.QUADETIX_3(pageNo, multNo);
                break;

                case 604000L:
                    myForm = new Forms.P_BPBF_1(pageNo, multNo);
                break;

                case 613000L:
                    myForm = new Forms.P_BFU_1(pageNo, multNo);
                break;

                case 614000L:
                    myForm = new Forms.P_BIA_1(pageNo, multNo);
                break;

                case 616000L:
                    myForm = new Forms.P_BPJ_1(pageNo, multNo);
                break;

                case 616005L:
                    myForm = new Forms.P_BPJ_2(pageNo, multNo);
                break;

                case 618000L:
                    myForm = new Forms.P_BPR_1(pageNo, multNo);
                break;

                case 620000L:
                    myForm = new Forms.P_BK10_1(pageNo, multNo);
                break;

                case 620005L:
                    myForm = new Forms.P_BK10_2(pageNo, multNo);
                break;

                // Another twenty-three-page family, from 630000 to 630110, laid out in the same
                // way as the 586000 family.
                case 630000L:
                    myForm = new Forms.P_BJA_1(pageNo, multNo);
                break;

                case 630005L:
                    myForm = new Forms.P_BJA_2(pageNo, multNo);
                break;

                case 630010L:
                    myForm = new Forms.P_BJA_3(pageNo, multNo);
                break;

                case 630015L:
                    myForm = new Forms.P_BJA_4(pageNo, multNo);
                break;

                case 630020L:
                    myForm = new Forms.P_BJA_5(pageNo, multNo);
                break;

                case 630025L:
                    myForm = new Forms.P_BJA_6(pageNo, multNo);
                break;

                case 630030L:
                    myForm = new Forms.P_BJA_7(pageNo, multNo);
                break;

                case 630035L:
                    myForm = new Forms.P_BJA_8(pageNo, multNo);
                break;

                case 630040L:
                    myForm = new Forms.P_BJA_9(pageNo, multNo);
                break;

                case 630045L:
                    myForm = new Forms.P_BJA_10(pageNo, multNo);
                break;

                case 630050L:
                    myForm = new Forms.P_BJA_11(pageNo, multNo);
                break;

                case 630055L:
                    myForm = new Forms.P_BJA_12(pageNo, multNo);
                break;

                case 630060L:
                    myForm = new Forms.P_BJA_13(pageNo, multNo);
                break;

                case 630065L:
                    myForm = new Forms.P_BJA_14(pageNo, multNo);
                break;

                case 630070L:
                    myForm = new Forms.P_BJA_15(pageNo, multNo);
                break;

                case 630075L:
                    myForm = new Forms.P_BJA_16(pageNo, multNo);
                break;

                case 630080L:
                    myForm = new Forms.P_BJA_17(pageNo, multNo);
                break;

                case 630085L:
                    myForm = new Forms.P_BJA_18(pageNo, multNo);
                break;

                case 630090L:
                    myForm = new Forms.P_BJA_19(pageNo, multNo);
                break;

                case 630095L:
                    myForm = new Forms.P_BJA_20(pageNo, multNo);
                break;

                // 630100 gives (630100 - 630000) / 5 + 1 = 21, matching P_BJA_21.
                case 630100L:
                    myForm = new Forms.P_BJA_21(pageNo, multNo);
                break;

                case 630105L:
                    myForm = new Forms.P_BJA_22(pageNo, multNo);
                break;

                case 630110L:
                    myForm = new Forms.P_BJA_23(pageNo, multNo);
                break;

                case 647000L:
                    myForm = new Forms.P_BNE_1(pageNo, multNo);
                break;

                case 650000L:
                    myForm = new Forms.P_BPN_1(pageNo, multNo);
                break;

                case 660000L:
                    myForm = new Forms.P_BBLS_1(pageNo, multNo);
                break;

                case 660005L:
                    myForm = new Forms.P_BBLS_2(pageNo, multNo);
                break;

                case 661000L:
                    myForm = new Forms.P_BN_1(pageNo, multNo);
                break;

                // 700000, 710000 and 730000 are single bases ten or twenty thousand apart, so
                // 720000 returns null.
                case 700000L:
                    myForm = new Forms.P_BBF_1(pageNo, multNo);
                break;

                case 710000L:
                    myForm = new Forms.P_BDF_1(pageNo, multNo);
                break;

                case 730000L:
                    myForm = new Forms.P_BPF_1(pageNo, multNo);
                break;

                case 750000L:
                    myForm = new Forms.P_AKTUELLPORTFOLJ_1(pageNo, multNo);
                break;

                case 759000L:
                    myForm = new Forms.P_SKATTEANALYS_1(pageNo, multNo);
                break;

                case 770000L:
                    myForm = new Forms.P_LONEKRAV_1(pageNo, multNo);
                break;

                case 771000L:
                    myForm = new Forms.P_FORETAGSLISTA_1(pageNo, multNo);
                break;

                case 772000L:
                    myForm = new Forms.P_UTD_1(pageNo, multNo);
                break;

                case 773000L:
                    myForm = new Forms.P_FAABFORANDRING_1(pageNo, multNo);
                break;

                case 774000L:
                    // Start of the largest family in this method, with twenty-five pages. A pageNo
                    // of 774125 or higher within this range goes past its last label and returns
                    // null.
                    myForm = new Forms.P_LON_1(pageNo, multNo);
                break;

                case 774005L:
                    myForm = new Forms.P_LON_2(pageNo, multNo);
                break;

                // P_LON_1 to P_LON_25 continue the step-of-5 rule. Page 25 is 774000 + 24 * 5 =
                // 774120.
                case 774010L:
                    myForm = new Forms.P_LON_3(pageNo, multNo);
                break;

                case 774015L:
                    myForm = new Forms.P_LON_4(pageNo, multNo);
                break;

                case 774020L:
                    myForm = new Forms.P_LON_5(pageNo, multNo);
                break;

                case 774025L:
                    myForm = new Forms.P_LON_6(pageNo, multNo);
                break;

                case 774030L:
                    myForm = new Forms.P_LON_7(pageNo, multNo);
                break;

                case 774035L:
                    myForm = new Forms.P_LON_8(pageNo, multNo);
                break;

                case 774040L:
                    myForm = new Forms.P_LON_9(pageNo, multNo);
                break;

                case 774045L:
                    myForm = new Forms.P_LON_10(pageNo, multNo);
                break;

                case 774050L:
                    myForm = new Forms.P_LON_11(pageNo, multNo);
                break;

                case 774055L:
                    myForm = new Forms.P_LON_12(pageNo, multNo);
                break;

                case 774060L:
                    myForm = new Forms.P_LON_13(pageNo, multNo);
                break;

                case 774065L:
                    myForm = new Forms.P_LON_14(pageNo, multNo);
                break;

                case 774070L:
                    myForm = new Forms.P_LON_15(pageNo, multNo);
                break;

                case 774075L:
                    myForm = new Forms.P_LON_16(pageNo, multNo);
                break;

                case 774080L:
                    myForm = new Forms.P_LON_17(pageNo, multNo);
                break;

                case 774085L:
                    myForm = new Forms.P_LON_18(pageNo, multNo);
                break;

                case 774090L:
                    myForm = new Forms.P_LON_19(pageNo, multNo);
                break;

                case 774095L:
                    myForm = new Forms.P_LON_20(pageNo, multNo);
                break;

                case 774100L:
                    myForm = new Forms.P_LON_21(pageNo, multNo);
                break;

                case 774105L:
                    myForm = new Forms.P_LON_22(pageNo, multNo);
                break;

                case 774110L:
                    myForm = new Forms.P_LON_23(pageNo, multNo);
                break;

                case 774115L:
                    myForm = new Forms.P_LON_24(pageNo, multNo);
                break;
                case 774120L:
                    myForm = new Forms.P_LON_25(pageNo, multNo);
                break;

                // 775000 follows the 774000 family directly, so 774125 through 774999 match
                // nothing.
                case 775000L:
                    myForm = new Forms.P_UTD2_1(pageNo, multNo);
                break;

                case 780000L:
                    myForm = new Forms.P_UTDELUTRYMME_1(pageNo, multNo);
                break;

                // Page 2 of the 780000 pair. A second pair at 784000 and 784005 follows below with
                // its own classes.
                case 780005L:
                    myForm = new Forms.P_UTDELUTRYMME_2(pageNo, multNo);
                break;

                case 784000L:
                    myForm = new Forms.P_UTDELUTRYMME2_1(pageNo, multNo);
                break;

                case 784005L:
                    myForm = new Forms.P_UTDELUTRYMME2_2(pageNo, multNo);
                break;

                case 785000L:
                    myForm = new Forms.P_UTD2005_1(pageNo, multNo);
                break;

                case 786000L:
                    myForm = new Forms.P_KAPITALVINSTFAAB_1(pageNo, multNo);
                break;

                case 787000L:
                    myForm = new Forms.P_KAPITALVINSTFAABNY_1(pageNo, multNo);
                break;

                case 788000L:
                    myForm = new Forms.P_UTSKRKAPVINSTFAAB_1(pageNo, multNo);
                break;

                case 789000L:
                    myForm = new Forms.P_UTSKRKAPVINSTFAABNY_1(pageNo, multNo);
                break;

                // 800000, 801000 and 802000 are consecutive single-page bases one thousand apart.
                case 800000L:
                    myForm = new Forms.P_SRUKONTROLL_1(pageNo, multNo);
                break;

                case 801000L:
                    myForm = new Forms.P_ANTECKNINGAR_1(pageNo, multNo);
                break;

                case 802000L:
                    myForm = new Forms.P_CHKSIE_1(pageNo, multNo);
                break;

                case 820000L:
                    myForm = new Forms.P_BSU_1(pageNo, multNo);
                break;

                case 830000L:
                    myForm = new Forms.P_BPFAB_1(pageNo, multNo);
                break;

                case 840000L:
                    myForm = new Forms.P_DEBFYS_1(pageNo, multNo);
                break;

                case 846000L:
                    myForm = new Forms.P_DEBABHB_1(pageNo, multNo);
                break;

                case 850000L:
                    myForm = new Forms.P_KORJOURNALSPEC_1(pageNo, multNo);
                break;

                case 855000L:
                    myForm = new Forms.P_DRIVMEDELSFORMAN_1(pageNo, multNo);
                break;

                case 860000L:
                    myForm = new Forms.P_KORJOURNALSAM_1(pageNo, multNo);
                break;

                case 865000L:
                    myForm = new Forms.P_KORJOURNALSPECMIL_1(pageNo, multNo);
                break;

                // Six three-page families follow, at 900000, 905000, 910000, 915000, 920000 and
                // 925000, each 5000 apart and each ending at base + 10.
                case 900000L:
                    myForm = new Forms.P_SBCU_1(pageNo, multNo);
                break;

                case 900005L:
                    myForm = new Forms.P_SBCU_2(pageNo, multNo);
                break;

                case 900010L:
                    myForm = new Forms.P_SBCU_3(pageNo, multNo);
                break;

                case 905000L:
                    myForm = new Forms.P_BSCU_1(pageNo, multNo);
                break;

                case 905005L:
                    myForm = new Forms.P_BSCU_2(pageNo, multNo);
                break;

                case 905010L:
                    myForm = new Forms.P_BSCU_3(pageNo, multNo);
                break;

                case 910000L:
                    myForm = new Forms.P_SBNE_1(pageNo, multNo);
                break;

                case 910005L:
                    myForm = new Forms.P_SBNE_2(pageNo, multNo);
                break;

                case 910010L:
                    myForm = new Forms.P_SBNE_3(pageNo, multNo);
                break;

                case 915000L:
                    myForm = new Forms.P_BSNE_1(pageNo, multNo);
                break;

                case 915005L:
                    myForm = new Forms.P_BSNE_2(pageNo, multNo);
                break;

                case 915010L:
                    myForm = new Forms.P_BSNE_3(pageNo, multNo);
                break;

                case 920000L:
                    myForm = new Forms.P_SSCU_1(pageNo, multNo);
                break;

                case 920005L:
                    myForm = new Forms.P_SSCU_2(pageNo, multNo);
                break;

                case 920010L:
                    myForm = new Forms.P_SSCU_3(pageNo, multNo);
                break;

                case 925000L:
                    myForm = new Forms.P_SSNE_1(pageNo, multNo);
                break;

                case 925005L:
                    myForm = new Forms.P_SSNE_2(pageNo, multNo);
                break;

                case 925010L:
                    myForm = new Forms.P_SSNE_3(pageNo, multNo);
                break;

                // Eight-page family: the last label is 931000 + 7 * 5 = 931035.
                case 931000L:
                    myForm = new Forms.P_SBD_1(pageNo, multNo);
                break;

                case 931005L:
                    myForm = new Forms.P_SBD_2(pageNo, multNo);
                break;

                case 931010L:
                    myForm = new Forms.P_SBD_3(pageNo, multNo);
                break;

                case 931015L:
                    myForm = new Forms.P_SBD_4(pageNo, multNo);
                break;

                case 931020L:
                    myForm = new Forms.P_SBD_5(pageNo, multNo);
                break;

                case 931025L:
                    myForm = new Forms.P_SBD_6(pageNo, multNo);
                break;

                case 931030L:
                    myForm = new Forms.P_SBD_7(pageNo, multNo);
                break;

                case 931035L:
                    myForm = new Forms.P_SBD_8(pageNo, multNo);
                break;

                // A second eight-page family, 933000 to 933035, two thousand above the 931000
                // family.
                case 933000L:
                    myForm = new Forms.P_SBNYD_1(pageNo, multNo);
                break;

                case 933005L:
                    myForm = new Forms.P_SBNYD_2(pageNo, multNo);
                break;

                case 933010L:
                    myForm = new Forms.P_SBNYD_3(pageNo, multNo);
                break;

                case 933015L:
                    myForm = new Forms.P_SBNYD_4(pageNo, multNo);
                break;

                case 933020L:
                    myForm = new Forms.P_SBNYD_5(pageNo, multNo);
                break;

                case 933025L:
                    myForm = new Forms.P_SBNYD_6(pageNo, multNo);
                break;

                case 933030L:
                    myForm = new Forms.P_SBNYD_7(pageNo, multNo);
                break;

                case 933035L:
                    myForm = new Forms.P_SBNYD_8(pageNo, multNo);
                break;

                // Four five-page families follow, at 935000, 937000, 939000 and 941000. They are
                // two thousand apart and each ends at base + 20, so for example 935025 returns
                // null.
                case 935000L:
                    myForm = new Forms.P_BSD_1(pageNo, multNo);
                break;

                case 935005L:
                    myForm = new Forms.P_BSD_2(pageNo, multNo);
                break;

                case 935010L:
                    myForm = new Forms.P_BSD_3(pageNo, multNo);
                break;

                case 935015L:
                    myForm = new Forms.P_BSD_4(pageNo, multNo);
                break;

                case 935020L:
                    myForm = new Forms.P_BSD_5(pageNo, multNo);
                break;

                case 937000L:
                    myForm = new Forms.P_BSNYD_1(pageNo, multNo);
                break;

                case 937005L:
                    myForm = new Forms.P_BSNYD_2(pageNo, multNo);
                break;

                case 937010L:
                    myForm = new Forms.P_BSNYD_3(pageNo, multNo);
                break;

                case 937015L:
                    myForm = new Forms.P_BSNYD_4(pageNo, multNo);
                break;

                case 937020L:
                    myForm = new Forms.P_BSNYD_5(pageNo, multNo);
                break;

                case 939000L:
                    myForm = new Forms.P_SSD_1(pageNo, multNo);
                break;

                case 939005L:
                    myForm = new Forms.P_SSD_2(pageNo, multNo);
                break;

                case 939010L:
                    myForm = new Forms.P_SSD_3(pageNo, multNo);
                break;

                case 939015L:
                    myForm = new Forms.P_SSD_4(pageNo, multNo);
                break;

                case 939020L:
                    myForm = new Forms.P_SSD_5(pageNo, multNo);
                break;

                case 941000L:
                    myForm = new Forms.P_SSNYD_1(pageNo, multNo);
                break;

                case 941005L:
                    myForm = new Forms.P_SSNYD_2(pageNo, multNo);
                break;

                case 941010L:
                    myForm = new Forms.P_SSNYD_3(pageNo, multNo);
                break;

                case 941015L:
                    myForm = new Forms.P_SSNYD_4(pageNo, multNo);
                break;

                case 941020L:
                    myForm = new Forms.P_SSNYD_5(pageNo, multNo);
                break;

                // 956000 and 957000 are single bases one thousand apart, each with its own class.
                case 956000L:
                    myForm = new Forms.P_ACK_1(pageNo, multNo);
                break;

                case 957000L:
                    myForm = new Forms.P_ACKNY_1(pageNo, multNo);
                break;

                // Pair at 970000 and 970005: 970000 + (2 - 1) * 5 gives page 2.
                case 970000L:
                    myForm = new Forms.P_BSKA_1(pageNo, multNo);
                break;

                case 970005L:
                    myForm = new Forms.P_BSKA_2(pageNo, multNo);
                break;

                case 987000L:
                    myForm = new Forms.P_SBKAPITAL_1(pageNo, multNo);
                break;

                case 988000L:
                    myForm = new Forms.P_BRFAVG_1(pageNo, multNo);
                break;

                // 989000 is the highest label, so any larger pageNo returns null.
                case 989000L:
                    myForm = new Forms.P_SLUTLIGSKATT_1(pageNo, multNo);
                break;
            }

            // This block runs only when a case matched. For an unlisted page number the lookup
            // below is never called and null is returned unchanged.
            if (myForm != null) {
                // FormNo is derived from pageNo rather than taken from the caller, so the form
                // number always follows the page-number mapping kept in CoreMainForm.MainForm. It
                // is set only after the constructor has returned, so code inside the constructor
                // cannot see this value.
                myForm.FormNo = CoreMainForm.MainForm.PageNoToFormNo(pageNo);
                // multNo is assigned again even though the constructor received it, so the
                // property holds the caller's value whatever the constructor did with it.
                myForm.MultNo = multNo;
                // PageNo is likewise reassigned after construction, so it always equals the pageNo
                // that selected the class.
                myForm.PageNo = pageNo;
            }
            // Returns either the new form with its three properties set, or null when pageNo
            // matched no case.
            return myForm;
        }
    }
}
