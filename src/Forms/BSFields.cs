/*
 * Collects the long control numbers of individual fields and the form numbers that the page
 * classes refer to, as named constants. The constants are grouped by form and page and sorted
 * ascending. Each value can be taken apart by integer division: controlNo / 1000000 gives the
 * form, (controlNo / 1000) % 1000 gives the page part, and controlNo % 1000 gives the field.
 */
namespace Forms
{
    /// <summary>
    /// Control numbers of the fields that the generated page classes in AppGen.cs use. F + the
    /// control number: form * 1000000 + page-in-form * 1000 + field (pages step by 5), so
    /// F187005050 is form 187, second page, field 50.
    /// </summary>
    public static class BSFields
    {
        /// <summary>
        /// For F185000092: 185000092 / 1000000 = 185, the page part is 0 (the first page) and the
        /// field is 92.
        /// </summary>
        public const long F185000050 = 185000050;
        public const long F185000092 = 185000092;
        /// <summary>
        /// The first-page fields of form 187 run from 187000012 up to 187000902, all with page part
        /// 000.
        /// </summary>
        public const long F187000012 = 187000012;
        public const long F187000013 = 187000013;
        public const long F187000014 = 187000014;
        public const long F187000023 = 187000023;
        public const long F187000025 = 187000025;
        public const long F187000026 = 187000026;
        public const long F187000030 = 187000030;
        public const long F187000031 = 187000031;
        public const long F187000032 = 187000032;
        public const long F187000033 = 187000033;
        public const long F187000034 = 187000034;
        public const long F187000040 = 187000040;
        public const long F187000041 = 187000041;
        public const long F187000042 = 187000042;
        public const long F187000043 = 187000043;
        public const long F187000050 = 187000050;
        public const long F187000051 = 187000051;
        public const long F187000052 = 187000052;
        public const long F187000053 = 187000053;
        public const long F187000060 = 187000060;
        public const long F187000061 = 187000061;
        public const long F187000062 = 187000062;
        public const long F187000063 = 187000063;
        public const long F187000069 = 187000069;
        public const long F187000070 = 187000070;
        public const long F187000080 = 187000080;
        public const long F187000090 = 187000090;
        public const long F187000100 = 187000100;
        public const long F187000101 = 187000101;
        public const long F187000102 = 187000102;
        public const long F187000103 = 187000103;
        public const long F187000110 = 187000110;
        public const long F187000111 = 187000111;
        public const long F187000120 = 187000120;
        public const long F187000130 = 187000130;
        public const long F187000131 = 187000131;
        /// <summary>
        /// Field parts reach three digits: 187000799 is form 187, page part 0, field 799, and the
        /// field part cannot exceed 999 without spilling into the page part.
        /// </summary>
        public const long F187000799 = 187000799;
        public const long F187000901 = 187000901;
        public const long F187000902 = 187000902;
        /// <summary>
        /// Page part 005 starts form 187's second page: 187005001 / 1000000 = 187, (187005001 /
        /// 1000) % 1000 = 5, field 1.
        /// </summary>
        public const long F187005001 = 187005001;
        public const long F187005002 = 187005002;
        public const long F187005003 = 187005003;
        public const long F187005011 = 187005011;
        public const long F187005012 = 187005012;
        public const long F187005013 = 187005013;
        public const long F187005014 = 187005014;
        public const long F187005019 = 187005019;
        public const long F187005020 = 187005020;
        public const long F187005030 = 187005030;
        public const long F187005031 = 187005031;
        public const long F187005032 = 187005032;
        public const long F187005033 = 187005033;
        public const long F187005034 = 187005034;
        public const long F187005035 = 187005035;
        public const long F187005036 = 187005036;
        public const long F187005037 = 187005037;
        public const long F187005038 = 187005038;
        public const long F187005040 = 187005040;
        public const long F187005041 = 187005041;
        public const long F187005042 = 187005042;
        public const long F187005043 = 187005043;
        public const long F187005050 = 187005050;
        public const long F187005051 = 187005051;
        public const long F187005060 = 187005060;
        public const long F187005061 = 187005061;
        public const long F187005062 = 187005062;
        public const long F187005063 = 187005063;
        public const long F187005064 = 187005064;
        public const long F187005065 = 187005065;
        public const long F187005066 = 187005066;
        public const long F187005070 = 187005070;
        public const long F187005071 = 187005071;
        public const long F187005072 = 187005072;
        public const long F187005073 = 187005073;
        public const long F187005074 = 187005074;
        public const long F187005079 = 187005079;
        /// <summary>
        /// The second page's fields likewise climb to three digits, up to 187005990, which gives
        /// field 990.
        /// </summary>
        public const long F187005799 = 187005799;
        public const long F187005900 = 187005900;
        public const long F187005901 = 187005901;
        public const long F187005904 = 187005904;
        public const long F187005905 = 187005905;
        public const long F187005906 = 187005906;
        public const long F187005907 = 187005907;
        public const long F187005910 = 187005910;
        public const long F187005911 = 187005911;
        public const long F187005912 = 187005912;
        public const long F187005913 = 187005913;
        public const long F187005919 = 187005919;
        public const long F187005990 = 187005990;
        /// <summary>
        /// Form 411 contributes only first-page fields, 411000001 to 411000029.
        /// </summary>
        public const long F411000001 = 411000001;
        public const long F411000002 = 411000002;
        public const long F411000003 = 411000003;
        public const long F411000004 = 411000004;
        public const long F411000005 = 411000005;
        public const long F411000022 = 411000022;
        public const long F411000023 = 411000023;
        public const long F411000024 = 411000024;
        public const long F411000029 = 411000029;
        /// <summary>
        /// Form 415's numbers follow the same pattern: 415000050 is form 415, page part 0, field
        /// 50.
        /// </summary>
        public const long F415000001 = 415000001;
        public const long F415000002 = 415000002;
        public const long F415000003 = 415000003;
        public const long F415000004 = 415000004;
        public const long F415000005 = 415000005;
        public const long F415000006 = 415000006;
        public const long F415000050 = 415000050;
    }

    /// <summary>
    /// Form numbers (the worksheet numbers of FormInfo) that AppGen.cs names; F + the number.
    /// </summary>
    public enum BSForms : long
    {
        /// <summary>
        /// The long underlying type keeps form numbers in the same arithmetic as control numbers:
        /// (long)BSForms.F187 * 1000000 = 187000000, the base that every F187 constant above adds
        /// its page part and field to.
        /// </summary>
        F102 = 102,
        F185 = 185,
        F187 = 187,
        F265 = 265,
        F330 = 330,
        F500 = 500,
        F505 = 505,
        /// <summary>
        /// Entries are listed in ascending form number, and only F185 and F187 share a form number
        /// with the control constants above.
        /// </summary>
        F510 = 510,
        F515 = 515,
        F525 = 525,
        F526 = 526,
        F730 = 730
    }
}
