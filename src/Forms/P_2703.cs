/*
 * Base class for the P_2703 worksheet pages. Each UpdatePageN method passes fixed lists of input
 * field numbers to SumFields and stores every result with SetField under its own total field.
 * SumAll runs the updates for pages two to six. The page subclasses call only their own
 * UpdatePageN, on load and when one of its inputs is processed, so each list here must stay in
 * step with the case labels in the matching subclass.
 */
namespace Forms
{
    public class P_2703 : CommonWinSkattFunctions.WinSkattFormWorksheet
    {
        public P_2703(long pageNo, long multNo)
            : base(pageNo, multNo)
        {
        }

        /// <summary>
        /// No total is used as an input to any other total, so the order of these five calls does
        /// not change the results.
        /// </summary>
        public override void SumAll()
        {
            UpdatePage2();
            UpdatePage3();
            UpdatePage4();
            UpdatePage5();
            UpdatePage6();
        }

        public void UpdatePage2()
        {
            // The calls come in pairs that total the same rows in two parallel series of fields,
            // one ending in 4 and one in 6. For example, 382005074 is the sum of 382005014,
            // 382005024, 382005034 and 382005044.
            SetField(382005074L, SumFields(new long[] { 382005014L, 382005024L, 382005034L, 382005044L }));

            SetField(382005076L, SumFields(new long[] { 382005016L, 382005026L, 382005036L, 382005046L }));

            SetField(382005174L, SumFields(new long[] { 382005104L, 382005114L, 382005124L, 382005134L }));

            SetField(382005176L, SumFields(new long[] { 382005106L, 382005116L, 382005126L, 382005136L }));
        }

        public void UpdatePage3()
        {
            // The first block has eight inputs in each series, and the second block below has
            // five.
            SetField(382010124L, SumFields(new long[] { 382010014L, 382010024L, 382010034L, 382010044L, 382010054L, 382010064L, 382010074L, 382010084L }));
            SetField(382010126L, SumFields(new long[] { 382010016L, 382010026L, 382010036L, 382010046L, 382010056L, 382010066L, 382010076L, 382010086L }));

            SetField(382010284L, SumFields(new long[] { 382010204L, 382010214L, 382010224L, 382010234L, 382010244L }));
            SetField(382010286L, SumFields(new long[] { 382010206L, 382010216L, 382010226L, 382010236L, 382010246L }));
        }

        public void UpdatePage4()
        {
            // On this page the parallel series end in 3 and 5, with three blocks of five, four and
            // three inputs.
            SetField(382015093L, SumFields(new long[] { 382015013L, 382015023L, 382015033L, 382015043L, 382015053L }));
            SetField(382015095L, SumFields(new long[] { 382015015L, 382015025L, 382015035L, 382015045L, 382015055L }));

            SetField(382015173L, SumFields(new long[] { 382015103L, 382015113L, 382015123L, 382015133L }));
            SetField(382015175L, SumFields(new long[] { 382015105L, 382015115L, 382015125L, 382015135L }));

            SetField(382015263L, SumFields(new long[] { 382015203L, 382015213L, 382015223L }));
            SetField(382015265L, SumFields(new long[] { 382015205L, 382015215L, 382015225L }));
        }

        public void UpdatePage5()
        {
            SetField(382020074L, SumFields(new long[] { 382020014L, 382020024L, 382020034L, 382020044L }));
            SetField(382020076L, SumFields(new long[] { 382020016L, 382020026L, 382020036L, 382020046L }));

            // This total has no parallel series: it is a single sum of three inputs, and 382020361
            // below is built the same way.
            SetField(382020161L, SumFields(new long[] { 382020101L, 382020111L, 382020121L }));

            SetField(382020274L, SumFields(new long[] { 382020204L, 382020214L, 382020224L, 382020234L }));
            SetField(382020276L, SumFields(new long[] { 382020206L, 382020216L, 382020226L, 382020236L }));

            SetField(382020361L, SumFields(new long[] { 382020301L, 382020311L, 382020321L }));
        }

        public void UpdatePage6()
        {
            // Page six has only two totals, each of two inputs.
            SetField(382025054L, SumFields(new long[] { 382025014L, 382025024L }));
            SetField(382025114L, SumFields(new long[] { 382025074L, 382025084L }));
        }
   }
}
