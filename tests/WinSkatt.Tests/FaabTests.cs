/*
 * Tests two things in WinSkattFaab: the rules that depend on income year, and a company that is
 * saved and read back. The first test fixes the index factors and form field numbers expected for
 * given years. The second test converts a ForetagFAAB to its save list, writes it to text with
 * FileSerializer.Write and parses it with FileSerializer.Load. It then builds a new company from
 * the first loaded entry and checks that every property set at the start came back.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using CoreFileSerializer;
using WinSkattFaab;
using Xunit;

namespace WinSkatt.Tests
{
    public class FaabTests
    {
        [Fact]
        public void YearRulesForIndexAndFieldNumbers()
        {
            // Called with a string that is not a year, GetIndex is expected to give the factor 1,
            // the same as for 2005.
            Assert.Equal(1, WinSkattFaab.WinSkattFaab.GetIndex("x"));
            Assert.Equal(5.04, WinSkattFaab.WinSkattFaab.GetIndex(1960));
            Assert.Equal(2.08, WinSkattFaab.WinSkattFaab.GetIndex(1980));
            Assert.Equal(1.0, WinSkattFaab.WinSkattFaab.GetIndex(2005));
            Assert.Equal(774080014, WinSkattFaab.WinSkattFaab.GetFieldNoLoneunderlagFTGUtrymme(2009));
            // For 1992 the expected field number is 0, while 2009 gives a real number.
            Assert.Equal(0, WinSkattFaab.WinSkattFaab.GetFieldNoLoneunderlagFTGUtrymme(1992));
            Assert.Equal(774090150, WinSkattFaab.WinSkattFaab.GetFieldNoLoneunderlagMittUtrymmeNarstaendeCheck(2011));
            // The check field gives 0 for 2010 but a number for 2011.
            Assert.Equal(0, WinSkattFaab.WinSkattFaab.GetFieldNoLoneunderlagMittUtrymmeNarstaendeCheck(2010));
        }

        [Fact]
        public void CompanyIsSavedAndReadBack()
        {
            var ftg = new ForetagFAAB { Namn = "Test AB", OrgNr = "556000-0000", ManuellIngang = true, ManuellIngangInkomstAr = "2015", MultNo = 3, EK93ManuellAktier = true };
            var writer = new StringWriter();
            FileSerializer.Write(writer, ftg.GetAsSaveList());
            var root = new List<object>();
            // The written text is read back through a UTF-8 stream, and the first item Load puts
            // in root is the company's save list.
            using (var reader = new StreamReader(new MemoryStream(Encoding.UTF8.GetBytes(writer.ToString()))))
                FileSerializer.Load(reader, root, root);

            var back = new ForetagFAAB();
            back.FromSaveList((List<object>)root[0]);

            Assert.Equal("Test AB", back.Namn);
            Assert.Equal("556000-0000", back.OrgNr);
            Assert.True(back.ManuellIngang);
            Assert.Equal("2015", back.ManuellIngangInkomstAr);
            Assert.Equal(3, back.MultNo);
            Assert.True(back.EK93ManuellAktier);
            // Loading is expected to rebuild the table model too, including the
            // FaabUtdelningsBerakning table.
            Assert.NotNull(back.TableModel.GetTable("FaabUtdelningsBerakning"));
        }
    }
}
