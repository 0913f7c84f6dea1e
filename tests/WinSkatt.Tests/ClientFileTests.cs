using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading;
using CoreFileSerializer;
using CoreInfo;
using Xunit;

namespace WinSkatt.Tests
{
    public class ClientFileTests
    {
        public ClientFileTests()
        {
            Thread.CurrentThread.CurrentCulture = new CultureInfo("sv-SE");
        }

        [Fact]
        public void SavedBasInfoReadsBackToTheSameValues()
        {
            var basInfo = new BasInfo { PersonNo = "19121212-1212", Name = "Test Testsson", Comments = "rad 1\nrad 2", IsKoncern = true, InternBackupNoOfCopies = 3 };

            // Block 0 of the save list (GetSaveList starts with the BasInfo block).
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".sk7");
            FileSerializer.Serialize(file, new List<object> { basInfo.GetAsSaveList() });
            List<object> loaded = FileSerializer.Deserialize(file, false);
            File.Delete(file);

            var readBasInfo = new BasInfo();
            readBasInfo.FromSaveList((List<object>)loaded[0]);
            Assert.Equal("19121212-1212", readBasInfo.PersonNo);
            Assert.Equal("Test Testsson", readBasInfo.Name);
            Assert.Equal("rad 1\nrad 2", readBasInfo.Comments);
            Assert.True(readBasInfo.IsKoncern);
            Assert.Equal(3, readBasInfo.InternBackupNoOfCopies);
        }
    }
}
