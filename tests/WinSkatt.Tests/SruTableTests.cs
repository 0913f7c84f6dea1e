using System.Collections;
using System.IO;
using CoreImportExport.SIE;
using CoreUtilities;
using Xunit;

namespace WinSkatt.Tests
{
    public class SruTableTests
    {
        // SieImport.CreateImportArray opens the table through ApplicationRoot, which does not load under
        // Mono (a WPF field): the shipped table is decrypted by the program's own DecryptFile and its
        // lines handed to SieImport as that reader keeps them.
        static SieImport LoadShippedTable(string name)
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(SruTableTests).Assembly.Location), "Resources", "SRU", "_" + name + ".pg1");
            var sieImport = new SieImport { sruArray = new ArrayList() };
            using (var reader = new StreamReader(FileUtilities.DecryptFile(path)))
                for (string line = reader.ReadLine(); line != null; line = reader.ReadLine())
                    sieImport.sruArray.Add(line);
            return sieImport;
        }

        // SieParser does not load under Mono (its parser shows QuickMessage): the codes an SIE file's
        // #SRU lines give are looked up directly, as SieImport.CreateDataList does.
        // INK2R of P4 (183) and of P1-P3 (136) carry the same codes on the same boxes.
        [Theory]
        [InlineData("R2P4", 183)]
        [InlineData("R2", 136)]
        public void Ink2rCodesReachTheirBoxesSignedForTheSieImport(string name, int formNo)
        {
            var sieImport = LoadShippedTable(name);

            // Assets keep the balance's sign; equity and income are credit balances, turned by "-".
            Assert.Equal("P_" + name + "_1_43", sieImport.SruNoToConrolNoString(7281));
            Assert.Equal("-P_" + name + "_1_60", sieImport.SruNoToConrolNoString(7301));
            Assert.Equal("-P_" + name + "_2_10", sieImport.SruNoToConrolNoString(7410));
            Assert.Equal("P_" + name + "_2_17", sieImport.SruNoToConrolNoString(7513));
            Assert.Equal(formNo, new FormInformation.FormInfo().GetWorksheetNo("P_" + name));
        }

        [Fact]
        public void TheSruImportTableMapsTheSameCodesUnsigned()
        {
            var sieImport = LoadShippedTable("R2P4_k");

            Assert.Equal("P_R2P4_1_60", sieImport.SruNoToConrolNoString(7301));
            Assert.Equal("P_R2P4_2_55", sieImport.SruNoToConrolNoString(7450));
            Assert.Equal("0", sieImport.SruNoToConrolNoString(7650));
        }

        // SRUImport4DU writes whatever lands in a 4DU box into the next empty identity box: only the
        // identity 8100 is mapped, to the first row's identity box.
        [Fact]
        public void The4duImportTableMapsOnlyTheIdentity()
        {
            var sieImport = LoadShippedTable("4DUP4_k");

            Assert.Equal("P_4DUP4_1_40", sieImport.SruNoToConrolNoString(8100));
            Assert.Equal("0", sieImport.SruNoToConrolNoString(8101));
            Assert.Equal("P_4DU_1_40", LoadShippedTable("4DU_k").SruNoToConrolNoString(8100));
        }

        // SruParser hands #IDENTITET 0501011234 on as the numbers 50101 and 1234.
        [Fact]
        public void AnIdentityBornInTheTwoThousandsKeepsItsLeadingZero()
        {
            var sieImport = new SieImport();
            sieImport.SetPersonNo(50101, 1234);

            Assert.Equal("050101-1234", sieImport.personNo);
        }
    }
}
