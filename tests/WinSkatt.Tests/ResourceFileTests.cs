using System.IO;
using CoreCommonTypes;
using Xunit;

namespace WinSkatt.Tests
{
    /// <summary>
    /// The data files shipped under Resources (copied beside the program, and so beside the tests),
    /// read back by the program's own readers.
    /// </summary>
    public class ResourceFileTests
    {
        [Fact]
        public void PostTownIsFoundFromPostcodeInTheShippedTable()
        {
            string path = Path.Combine(Path.GetDirectoryName(typeof(ResourceFileTests).Assembly.Location), "Resources", "Other", "postnr.pg1");

            Assert.Equal("SOLNA", Date.GetPostAdress("17194", path));
            Assert.Equal("JÖNKÖPING", Date.GetPostAdress("55189", path));
            Assert.Equal("", Date.GetPostAdress("99999", path));
        }
    }
}
